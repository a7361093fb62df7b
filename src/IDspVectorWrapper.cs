/*
 * Declares the contract for a disposable object that holds a DspVector and exposes it as a mutable
 * sample buffer with a large set of vector operations. Data goes in through the SetData overloads,
 * which take double or float values either as plain arrays or as ArraySegmentEx views, optionally
 * with a complex flag and a point count. It comes back out through Data or the typed segment
 * properties. Operations are grouped by name prefix, and many take other IDspVectorWrapper
 * instances as operands, so callers work with several wrappers rather than raw arrays. Apart from
 * Inplace_Limit, Misc_Compare and Misc_Version, every operation returns void, so any result has to
 * be read back from wrapper state.
 */
using System;
using Agilent.Common.MemoryManager;
using Agilent.SA.BackusDsp;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Wrapper for the DspVector class.
    /// </summary>
    public interface IDspVectorWrapper : IDisposable
    {
        /// <summary>
        /// The underlying vector is settable as well as readable, so an implementation may replace
        /// it outright rather than only refill it.
        /// </summary>
        DspVector DspVec { get; set; }
        /// <summary>
        /// Points and MaxPoints are separate settable values, which lets the live length differ
        /// from a larger capacity.
        /// </summary>
        int Points { get; set; }
        int MaxPoints { get; set; }
        /// <summary>
        /// Count and Offset are both settable alongside Points, so a consumer reading Data cannot
        /// assume the live samples start at index zero or fill the whole array.
        /// </summary>
        int Count { get; set; }
        int Offset { get; set; }
        double Delta { get; set; }
        /// <summary>
        /// IsComplex is settable independently of the data, so changing it without matching the
        /// sample layout leaves the two out of step.
        /// </summary>
        bool IsComplex { get; set; }

        /// <summary>
        /// Only a getter is declared, so this flag reflects how the data was last supplied and
        /// cannot be forced by a caller.
        /// </summary>
        bool IsArraySegment { get; }
        ArraySegmentEx<double> ArraySegmentDouble { get; }
        ArraySegmentEx<float> ArraySegmentFloat { get; }
        /// <summary>
        /// Data is typed as Array rather than a generic array, so the element type (float or
        /// double) must be checked before use.
        /// </summary>
        Array Data { get; }

        /// <summary>
        /// Takes a runtime Type instead of a generic parameter, so the target element type is
        /// chosen at run time.
        /// </summary>
        void ConvertTo(Type type);
        /// <summary>
        /// ClearBuffers and Clear are declared separately, so a caller needing both effects must
        /// not assume one implies the other.
        /// </summary>
        void ClearBuffers();
        void Clear();

        #region SetData
        /// <summary>
        /// The double and float overload groups mirror each other: data alone, data with a complex
        /// flag, and data with a complex flag and an explicit point count.
        /// </summary>
        void SetData(ArraySegmentEx<double> data);

        void SetData(ArraySegmentEx<double> data, bool isComplex);

        /// <summary>
        /// The points argument lets a caller state the live length separately from the supplied
        /// buffer's size.
        /// </summary>
        void SetData(ArraySegmentEx<double> data, bool isComplex, int points);

        void SetData(ArraySegmentEx<float> data);

        void SetData(ArraySegmentEx<float> data, bool isComplex);

        void SetData(ArraySegmentEx<float> data, bool isComplex, int points);

        /// <summary>
        /// Plain-array overloads sit beside the ArraySegmentEx ones, so callers holding a whole
        /// array need not wrap it in a segment first.
        /// </summary>
        void SetData(float[] data);

        void SetData(float[] data, bool isComplex);

        void SetData(float[] data, bool isComplex, int points);

        void SetData(double[] data);

        void SetData(double[] data, bool isComplex);

        void SetData(double[] data, bool isComplex, int points);
        #endregion

        #region Dsp Binary Vector Functions
        /// <summary>
        /// Every Binary operation takes exactly two wrapper operands and returns nothing.
        /// </summary>
        void Binary_Add(IDspVectorWrapper source1, IDspVectorWrapper source2);

        void Binary_ConjugateMultiply(IDspVectorWrapper source1, IDspVectorWrapper source2);

        void Binary_Divide(IDspVectorWrapper source1, IDspVectorWrapper source2);

        void Binary_Interleave(IDspVectorWrapper source1, IDspVectorWrapper source2);

        void Binary_Max(IDspVectorWrapper source1, IDspVectorWrapper source2);

        void Binary_Min(IDspVectorWrapper source1, IDspVectorWrapper source2);

        void Binary_Multiply(IDspVectorWrapper source1, IDspVectorWrapper source2);

        void Binary_PolyMultiply(IDspVectorWrapper source1, IDspVectorWrapper source2);

        void Binary_RealImagToComplex(IDspVectorWrapper source1, IDspVectorWrapper source2);

        void Binary_Subtract(IDspVectorWrapper source1, IDspVectorWrapper source2);

        void Binary_DotProduct(IDspVectorWrapper source1, IDspVectorWrapper source2);

        /// <summary>
        /// Binary_AverageAdd is the only Binary operation with a numeric weighting argument, the
        /// double scale.
        /// </summary>
        void Binary_AverageAdd(IDspVectorWrapper source1, IDspVectorWrapper source2, double scale);

        /// <summary>
        /// Besides its two vectors, the spline takes a left and a right boundary value, each with
        /// its own CubicSplineType.
        /// </summary>
        void Binary_CubicSpline2D(IDspVectorWrapper source1, IDspVectorWrapper source2, double left, double right, CubicSplineType ltype, CubicSplineType rtype);
        #endregion

        #region Dsp Create Vector Functions
        /// <summary>
        /// Most Create operations take only scalar or enum parameters and no source wrapper; the
        /// two resample-cosine variants below are the exceptions.
        /// </summary>
        void Create_ComplexExponential(double frequency, double phase);

        void Create_Cosine(double frequency, double phase);

        void Create_Fir(FirFilterType shape, double f0, double extra);

        void Create_Fir2(Fir2FilterType shape);

        void Create_Line(double slope, double intercept);

        void Create_Random(RandType type);

        void Create_Resample(ResampleType type);

        /// <summary>
        /// Unlike the other Create operations, these two take a source wrapper.
        /// </summary>
        void Create_ResampleCosine(IDspVectorWrapper source);

        void Create_ResamplePowerCosine(IDspVectorWrapper source);
        #endregion

        #region Dsp Digital Filter Functions
        /// <summary>
        /// Every DigFilter operation takes a state wrapper as its last argument, so the same state
        /// object can be passed again on a later call.
        /// </summary>
        void DigFilter_Decimate(IDspVectorWrapper source, int deci, IDspVectorWrapper state);

        void DigFilter_Fir(IDspVectorWrapper source, IDspVectorWrapper coef, IDspVectorWrapper state);

        void DigFilter_HwFilter(IDspVectorWrapper source, HwFilterType type, IDspVectorWrapper state);

        void DigFilter_Resample(IDspVectorWrapper source, ResampleLookupType flags, IDspVectorWrapper coef, double ratio, IDspVectorWrapper state);

        void DigFilter_Resample2(IDspVectorWrapper source, ResampleLookupType flags, ResampleType type, double ratio, IDspVectorWrapper state);

        void DigFilter_SymFir(IDspVectorWrapper source, IDspVectorWrapper coef, bool odd, bool anti, IDspVectorWrapper state);

        void DigFilter_SymFirDecimate(IDspVectorWrapper source, IDspVectorWrapper coef, bool odd, bool anti, int deci, IDspVectorWrapper state);
        #endregion

        #region Dsp HighLevel Vector Functions
        /// <summary>
        /// Takes a caller-supplied tmp wrapper, so scratch storage belongs to the caller rather
        /// than to the operation.
        /// </summary>
        void HighLevel_Average(IDspVectorWrapper source, IDspVectorWrapper tmp, AverageType type, int count, int total, double weight, double exp_count);

        void HighLevel_Correlate(IDspVectorWrapper source1, IDspVectorWrapper source2, IDspVectorWrapper tmp, int pts, bool zoom);

        /// <summary>
        /// Combines FFT length, ratio, window and DFT control in one call, unlike the separate
        /// Inplace_FFT and Inplace_Window steps.
        /// </summary>
        void HighLevel_FFT(IDspVectorWrapper source, int fft_len, double fft_ratio, WindowType wnd, DftControlType control);

        /// <summary>
        /// Coefficients and state are passed as dedicated DspResampleCoef and DspResampleState
        /// types rather than as wrappers.
        /// </summary>
        void HighLevel_Resample(IDspVectorWrapper source1, IDspVectorWrapper tmp, DspResampleCoef coef, DspResampleState state);
        #endregion

        #region Dsp Inplace Vector Functions

        /// <summary>
        /// The Inplace operations take no source wrapper, so the only vector data they can act on
        /// is this instance's own.
        /// </summary>
        void Inplace_Abs();

        void Inplace_ArcCosine();

        void Inplace_AddCosine(AddCosType flags, double freq, double amp, double phase);

        void Inplace_Analytic();

        void Inplace_ArcSine();

        void Inplace_ArcTangent();

        void Inplace_BesselI0();

        void Inplace_BesselJ0();

        void Inplace_BesselJ1();

        void Inplace_BesselY0();

        void Inplace_BesselY1();

        void Inplace_BitReverse();

        void Inplace_BitReverseScale();

        void Inplace_Conjugate();

        void Inplace_Cosine();

        void Inplace_HyperbolicCosine();

        void Inplace_ComplexScale(double rscale, double iscale);

        void Inplace_Decibels(double scale);

        void Inplace_DCT(DctType flags);

        void Inplace_DFT(DirectionType direction);

        void Inplace_Differentiate();

        void Inplace_Edge(EdgeType flags, double level);

        void Inplace_ErrorFunction();

        void Inplace_CompErrorFunction();

        void Inplace_Exp();

        void Inplace_Exp10();

        void Inplace_FFT(DirectionType direction);

        void Inplace_Gamma();

        void Inplace_Hilbert();

        void Inplace_Imaginary();

        void Inplace_Integrate();

        void Inplace_InverseRealDFT(bool odd);

        void Inplace_LogGamma();

        /// <summary>
        /// Inplace_Limit is the only Inplace operation with a return value, a bool.
        /// </summary>
        bool Inplace_Limit(double min, double max);

        void Inplace_Log();

        void Inplace_Log10();

        void Inplace_Magnitude();

        void Inplace_MagnitudeSquared();

        void Inplace_Negate();

        void Inplace_Offset(double offset);

        void Inplace_Reconstruct(bool odd);

        void Inplace_PolyDifferentiate();

        void Inplace_Phase();

        void Inplace_PolyRoots();

        void Inplace_PolarToRect();

        void Inplace_PolyZerosToCoefs();

        void Inplace_RealDFT();

        void Inplace_Real();

        void Inplace_Reciprocal();

        void Inplace_Reverse();

        void Inplace_RealToComplex();

        void Inplace_RectToPolar();

        void Inplace_Scale(double scale);

        void Inplace_Shuffle();

        void Inplace_Sine();

        void Inplace_Sinc();

        void Inplace_HyperbolicSine();

        void Inplace_Sort();

        void Inplace_SquareRoot();

        void Inplace_Square();

        void Inplace_SwapHalves();

        void Inplace_SwapHalves2();

        void Inplace_Tangent();

        void Inplace_HyperbolicTangent();

        void Inplace_TimesI();

        void Inplace_Unwrap();

        void Inplace_UnwrapWindow(int wnd_len);

        /// <summary>
        /// Inplace_UnZeroPad and Inplace_ZeroPad2 both take a target point count and a ZeroPadType,
        /// while Inplace_ZeroPad takes the count alone.
        /// </summary>
        void Inplace_UnZeroPad(int new_points, ZeroPadType flags);

        void Inplace_Window(WindowType window, WindowCorrType scale_type);

        void Inplace_Window2(WindowType window, WindowCorrType scale_type, double len);

        void Inplace_WindowCosine(IDspVectorWrapper coef);

        void Inplace_WindowFir(WindowType window, double deltaf);

        void Inplace_WindowGauss(double stddev, WindowCorrType scale_type);

        void Inplace_WindowKaiser(double a, WindowCorrType scale_type);

        void Inplace_WindowSinc(double limit, double p, WindowCorrType scale_type);

        void Inplace_WindowTukey(double alpha, WindowCorrType scale_type);

        void Inplace_Zero();

        void Inplace_ZeroInterleave();

        void Inplace_ZeroPad(int new_points);

        void Inplace_ZeroPad2(int new_points, ZeroPadType flags);
        #endregion

        #region Dsp Misc Vector Functions
        void Misc_Append(IDspVectorWrapper source);

        /// <summary>
        /// Misc_Compare returns an int and takes a delta, so the comparison is made against a
        /// supplied delta rather than by exact equality.
        /// </summary>
        int Misc_Compare(IDspVectorWrapper source, double delta);

        void Misc_Copy(IDspVectorWrapper source);

        /// <summary>
        /// Takes four vector wrappers (new x, x, y and y2d) plus InterpType flags, so all inputs
        /// must be prepared as wrappers before the call.
        /// </summary>
        void Misc_Interpolate(IDspVectorWrapper new_x, IDspVectorWrapper x, IDspVectorWrapper y, IDspVectorWrapper y2d, InterpType flags);

        /// <summary>
        /// Misc_Version takes no arguments and returns an int.
        /// </summary>
        int Misc_Version();
        #endregion

        #region Dsp Stat Vector Functions
        /// <summary>
        /// Every Stat operation takes a source wrapper and returns nothing, so any statistic has to
        /// be read from wrapper state afterwards.
        /// </summary>
        void Stat_Excess(IDspVectorWrapper source);

        void Stat_GeometricMean(IDspVectorWrapper source);

        void Stat_Histogram(IDspVectorWrapper source, double start, double delta, int points);

        void Stat_HarmonicMean(IDspVectorWrapper source);

        void Stat_LinearRegression(IDspVectorWrapper source);

        void Stat_LinearRegression2(IDspVectorWrapper source);

        void Stat_MagSquareSum(IDspVectorWrapper source);

        void Stat_Max(IDspVectorWrapper source);

        void Stat_Median(IDspVectorWrapper source);

        void Stat_Mean(IDspVectorWrapper source);

        void Stat_Min(IDspVectorWrapper source);

        void Stat_PolyComplexSolve(IDspVectorWrapper source, double guess_re, double guess_im);

        /// <summary>
        /// Stat_Peak also takes PeakType flags and an int loc.
        /// </summary>
        void Stat_Peak(IDspVectorWrapper source, PeakType flags, int loc);

        void Stat_PolyEvaluate(IDspVectorWrapper source, double x);

        void Stat_PopStdDev(IDspVectorWrapper source);

        void Stat_PopVariance(IDspVectorWrapper source);

        void Stat_PolyRoots(IDspVectorWrapper source);

        void Stat_PolySolve(IDspVectorWrapper source, double guess);

        void Stat_RMS(IDspVectorWrapper source);

        void Stat_SampleStdDev(IDspVectorWrapper source);

        void Stat_SampleVariance(IDspVectorWrapper source);

        void Stat_Skew(IDspVectorWrapper source);

        void Stat_Sum(IDspVectorWrapper source);
        #endregion

        #region Dsp Unary Vector Functions
        void Unary_Mag(IDspVectorWrapper source);

        void Unary_SquareRoot(IDspVectorWrapper source);

        /// <summary>
        /// Besides the source, Unary_SubVector takes a start index and a point count.
        /// </summary>
        void Unary_SubVector(IDspVectorWrapper source, int start, int pts);
        #endregion
    }
}
