/*
 * Forwards each operation of IDspVectorWrapper to one held BackusDsp.DspVector. Every operation
 * method and every property other than DspVec is a single call or member access on m_dspVec.
 * Arguments pass through unchanged and return values come back as they are. Methods that take
 * other IDspVectorWrapper instances unwrap them through their DspVec property, so the underlying
 * library works only with raw DspVector objects. The wrapper adds no checks and keeps no state
 * beyond the held reference, and disposal disposes that vector and then clears the reference.
 */
using System;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// This class will act as wrapper class around DSPVector.
    /// </summary>
    /// <remarks>
    /// All the class in BASE MAC are residing in C#. Hence we want wrapper class around 
    /// DSPVector class to avoid namespace conflict in BASE MAC classes.
    /// </remarks>
    public class DspVectorWrapper : IDspVectorWrapper, IDisposable
    {
        #region MemberVariables

        /// <summary>
        /// The one vector that every forwarded member reads or calls into. It is null if null was
        /// passed to the constructor or assigned through DspVec, and Dispose(bool) sets it to null
        /// on both the Dispose and the finalizer paths; any forwarded member then throws
        /// NullReferenceException.
        /// </summary>
        BackusDsp.DspVector m_dspVec;

        #endregion

        #region Constructors

        /// <summary>
        /// Stores the given vector as is, with no null check and no copy. Because Dispose()
        /// disposes that same instance, the wrapper ends up owning its disposal, and the caller
        /// must not keep using the vector after disposing the wrapper.
        /// </summary>
        public DspVectorWrapper(BackusDsp.DspVector mDspVec)
        {
            m_dspVec = mDspVec;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gives other wrappers access to the held vector: each method below that takes an
        /// IDspVectorWrapper argument reads that argument's DspVec and passes the raw vector on.
        /// </summary>
        public BackusDsp.DspVector DspVec
        {
            get { return m_dspVec; }
            // Assigning only swaps the reference. The vector held before is not disposed here, and
            // a later Dispose() disposes whichever vector is held at that moment.
            set { m_dspVec = value; }
        }

        #endregion

        #region Methods


        /// <summary>
        /// The Type argument is forwarded untouched; which target types are accepted is decided
        /// inside DspVector.ConvertTo, since the wrapper checks nothing.
        /// </summary>
        public void ConvertTo(Type type)
        {
            m_dspVec.ConvertTo(type);
        }

        /// <summary>
        /// ClearBuffers and Clear map to two separate DspVector methods. Neither affects the
        /// wrapper itself, which has nothing to reset besides the reference.
        /// </summary>
        public void ClearBuffers()
        {
            m_dspVec.ClearBuffers();
        }

        public void Clear()
        {
            m_dspVec.Clear();
        }

        /// <summary>
        /// The twelve SetData overloads cover ArraySegmentEx&lt;Double&gt;,
        /// ArraySegmentEx&lt;Single&gt;, Single[] and Double[] inputs, each in three forms: data
        /// alone, data with isComplex, and data with isComplex and a point count. The matching
        /// DspVector.SetData overload is chosen at compile time from the static argument type.
        /// </summary>
        public void SetData(ArraySegmentEx<Double> data)
        {
            m_dspVec.SetData(data);
        }

        public void SetData(ArraySegmentEx<Double> data, bool isComplex)
        {
            m_dspVec.SetData(data, isComplex);
        }

        /// <summary>
        /// points is forwarded as given; the wrapper does not compare it with the length of data
        /// before the call.
        /// </summary>
        public void SetData(ArraySegmentEx<Double> data, bool isComplex, Int32 points)
        {
            m_dspVec.SetData(data, isComplex, points);
        }

        /// <summary>
        /// Single-precision segments go to the Single overload of DspVector.SetData; no conversion
        /// to Double happens in the wrapper.
        /// </summary>
        public void SetData(ArraySegmentEx<Single> data)
        {
            m_dspVec.SetData(data);
        }

        public void SetData(ArraySegmentEx<Single> data, bool isComplex)
        {
            m_dspVec.SetData(data, isComplex);
        }

        public void SetData(ArraySegmentEx<Single> data, bool isComplex, Int32 points)
        {
            m_dspVec.SetData(data, isComplex, points);
        }

        /// <summary>
        /// Whole arrays are accepted directly; the wrapper builds no ArraySegmentEx around them.
        /// </summary>
        public void SetData(Single[] data)
        {
            m_dspVec.SetData(data);
        }


        public void SetData(Single[] data, bool isComplex)
        {
            m_dspVec.SetData(data, isComplex);
        }

        public void SetData(Single[] data, bool isComplex, Int32 points)
        {
            m_dspVec.SetData(data, isComplex, points);
        }

        /// <summary>
        /// The Double[] forms mirror the Single[] forms above, differing only in the element type
        /// handed to DspVector.
        /// </summary>
        public void SetData(Double[] data)
        {
            m_dspVec.SetData(data);
        }


        public void SetData(Double[] data, bool isComplex)
        {
            m_dspVec.SetData(data, isComplex);
        }

        public void SetData(Double[] data, bool isComplex, Int32 points)
        {
            m_dspVec.SetData(data, isComplex, points);
        }

        /// <summary>
        /// Each Binary_ method calls the operation on this wrapper's vector with source1.DspVec and
        /// source2.DspVec in that order. Operand order is therefore kept for operations where it
        /// matters, such as Binary_Subtract and Binary_Divide. A null source wrapper throws
        /// NullReferenceException here, before DspVector is reached.
        /// </summary>
        public void Binary_Add(IDspVectorWrapper source1,
            IDspVectorWrapper source2)
        {
            m_dspVec.Binary_Add(source1.DspVec, source2.DspVec);
        }

        /// <summary>
        /// Swapping source1 and source2 changes the result, because a conjugate multiply conjugates
        /// only one of its two operands.
        /// </summary>
        public void Binary_ConjugateMultiply(IDspVectorWrapper source1,
            IDspVectorWrapper source2)
        {
            m_dspVec.Binary_ConjugateMultiply(source1.DspVec,
                source2.DspVec);
        }

        /// <summary>
        /// Division order is source1 then source2, exactly as passed; the wrapper does not guard
        /// against zero divisors.
        /// </summary>
        public void Binary_Divide(IDspVectorWrapper source1,
            IDspVectorWrapper source2)
        {
            m_dspVec.Binary_Divide(source1.DspVec, source2.DspVec);
        }

        public void Binary_Interleave(IDspVectorWrapper source1,
            IDspVectorWrapper source2)
        {
            m_dspVec.Binary_Interleave(source1.DspVec, source2.DspVec);
        }

        public void Binary_Max(IDspVectorWrapper source1,
            IDspVectorWrapper source2)
        {
            m_dspVec.Binary_Max(source1.DspVec, source2.DspVec);
        }

        public void Binary_Min(IDspVectorWrapper source1,
            IDspVectorWrapper source2)
        {
            m_dspVec.Binary_Min(source1.DspVec, source2.DspVec);
        }

        public void Binary_Multiply(IDspVectorWrapper source1,
            IDspVectorWrapper source2)
        {
            m_dspVec.Binary_Multiply(source1.DspVec, source2.DspVec);
        }

        public void Binary_PolyMultiply(IDspVectorWrapper source1,
            IDspVectorWrapper source2)
        {
            m_dspVec.Binary_PolyMultiply(source1.DspVec,
                source2.DspVec);
        }

        /// <summary>
        /// The two sources are forwarded positionally; the wrapper does not inspect or reorder
        /// them.
        /// </summary>
        public void Binary_RealImagToComplex(IDspVectorWrapper source1,
            IDspVectorWrapper source2)
        {
            m_dspVec.Binary_RealImagToComplex(source1.DspVec,
                source2.DspVec);
        }

        public void Binary_Subtract(IDspVectorWrapper source1,
            IDspVectorWrapper source2)
        {
            m_dspVec.Binary_Subtract(source1.DspVec, source2.DspVec);
        }
        public void Binary_DotProduct(IDspVectorWrapper source1,
            IDspVectorWrapper source2)
        {
            m_dspVec.Binary_DotProduct(source1.DspVec, source2.DspVec);
        }
        /// <summary>
        /// scale is a plain Double forwarded after the two unwrapped sources.
        /// </summary>
        public void Binary_AverageAdd(IDspVectorWrapper source1,
            IDspVectorWrapper source2,
            System.Double scale)
        {
            m_dspVec.Binary_AverageAdd(source1.DspVec, source2.DspVec, scale);
        }
        /// <summary>
        /// The two Double values and the two CubicSplineType values are forwarded in their declared
        /// order, left before right.
        /// </summary>
        public void Binary_CubicSpline2D(IDspVectorWrapper source1,
            IDspVectorWrapper source2, System.Double left, System.Double right,
            BackusDsp.CubicSplineType ltype, BackusDsp.CubicSplineType rtype)
        {
            m_dspVec.Binary_CubicSpline2D(source1.DspVec, source2.DspVec, left, right,
            ltype, rtype);
        }
        /// <summary>
        /// Create_ methods are invoked on this vector with only scalar or enum arguments. The
        /// exceptions are the two Resample*Cosine variants further down, which unwrap a source
        /// wrapper.
        /// </summary>
        public void Create_ComplexExponential(
            System.Double frequency,
            System.Double phase)
        {
            m_dspVec.Create_ComplexExponential(frequency, phase);
        }
        public void Create_Cosine(System.Double frequency, System.Double phase)
        {
            m_dspVec.Create_Cosine(frequency, phase);
        }
        /// <summary>
        /// shape, f0 and extra keep their order; the meaning of extra for each FirFilterType is
        /// defined by DspVector.
        /// </summary>
        public void Create_Fir(BackusDsp.FirFilterType shape,
            System.Double f0,
            System.Double extra)
        {
            m_dspVec.Create_Fir(shape, f0, extra);
        }
        public void Create_Fir2(BackusDsp.Fir2FilterType shape)
        {
            m_dspVec.Create_Fir2(shape);
        }
        public void Create_Line(System.Double slope, System.Double intercept)
        {
            m_dspVec.Create_Line(slope, intercept);
        }
        /// <summary>
        /// The RandType enum is passed straight through; the wrapper holds no seed or generator of
        /// its own.
        /// </summary>
        public void Create_Random(BackusDsp.RandType type)
        {
            m_dspVec.Create_Random(type);
        }
        public void Create_Resample(BackusDsp.ResampleType type)
        {
            m_dspVec.Create_Resample(type);
        }

        /// <summary>
        /// The source wrapper is unwrapped through DspVec, so a null source throws before the
        /// library is called.
        /// </summary>
        public void Create_ResampleCosine(IDspVectorWrapper source)
        {
            m_dspVec.Create_ResampleCosine(source.DspVec);
        }

        public void Create_ResamplePowerCosine(IDspVectorWrapper source)
        {
            m_dspVec.Create_ResamplePowerCosine(source.DspVec);
        }

        /// <summary>
        /// Each DigFilter_ method passes its state wrapper as the DspVector that the wrapper holds.
        /// No new state object is created here, so reusing the same state wrapper across calls
        /// hands DspVector the same instance each time.
        /// </summary>
        public void DigFilter_Decimate(IDspVectorWrapper source,
            System.Int32 deci, IDspVectorWrapper state)
        {
            m_dspVec.DigFilter_Decimate(source.DspVec, deci, state.DspVec);
        }
        /// <summary>
        /// Argument order is source, coefficient vector, then state, each unwrapped.
        /// </summary>
        public void DigFilter_Fir(IDspVectorWrapper source, IDspVectorWrapper coef,
            IDspVectorWrapper state)
        {
            m_dspVec.DigFilter_Fir(source.DspVec, coef.DspVec, state.DspVec);
        }
        /// <summary>
        /// The hardware filter type is an enum forwarded unchanged between the unwrapped source and
        /// state.
        /// </summary>
        public void DigFilter_HwFilter(IDspVectorWrapper source,
            BackusDsp.HwFilterType type,
            IDspVectorWrapper state)
        {
            m_dspVec.DigFilter_HwFilter(source.DspVec, type, state.DspVec);
        }
        /// <summary>
        /// The lookup flags, coefficient vector and Double ratio are forwarded in order with the
        /// unwrapped source and state.
        /// </summary>
        public void DigFilter_Resample(IDspVectorWrapper source,
            BackusDsp.ResampleLookupType flags,
            IDspVectorWrapper coef,
            System.Double ratio,
            IDspVectorWrapper state)
        {
            m_dspVec.DigFilter_Resample(source.DspVec, flags, coef.DspVec, ratio,
                 state.DspVec);
        }
        /// <summary>
        /// Takes a ResampleType where DigFilter_Resample takes a coefficient wrapper; the remaining
        /// arguments match.
        /// </summary>
        public void DigFilter_Resample2(IDspVectorWrapper source,
            BackusDsp.ResampleLookupType flags,
            BackusDsp.ResampleType type,
            System.Double ratio,
            IDspVectorWrapper state)
        {
            m_dspVec.DigFilter_Resample2(source.DspVec, flags, type, ratio,
                state.DspVec);
        }
        /// <summary>
        /// odd and anti are forwarded as given with the unwrapped source, coefficients and state.
        /// </summary>
        public void DigFilter_SymFir(IDspVectorWrapper source,
            IDspVectorWrapper coef,
            System.Boolean odd, System.Boolean anti, IDspVectorWrapper state)
        {
            m_dspVec.DigFilter_SymFir(source.DspVec, coef.DspVec, odd, anti,
                state.DspVec);
        }

        /// <summary>
        /// Adds a decimation factor deci to the DigFilter_SymFir arguments; the wrapper does not
        /// check it for zero or negative values.
        /// </summary>
        public void DigFilter_SymFirDecimate(IDspVectorWrapper source,
            IDspVectorWrapper coef,
           System.Boolean odd, System.Boolean anti, System.Int32 deci,
           IDspVectorWrapper state)
        {
            m_dspVec.DigFilter_SymFirDecimate(source.DspVec, coef.DspVec,
                odd, anti, deci, state.DspVec);
        }
        /// <summary>
        /// tmp is unwrapped like source. count, total, weight and exp_count go through unchanged,
        /// so any relation between count and total is left to DspVector.
        /// </summary>
        public void HighLevel_Average(IDspVectorWrapper source,
            IDspVectorWrapper tmp, BackusDsp.AverageType type,
            System.Int32 count, System.Int32 total,
            System.Double weight, System.Double exp_count)
        {
            m_dspVec.HighLevel_Average(source.DspVec, tmp.DspVec, type, count,
                total, weight, exp_count);
        }
        /// <summary>
        /// Both sources and tmp are unwrapped; pts and zoom are forwarded as given.
        /// </summary>
        public void HighLevel_Correlate(IDspVectorWrapper source1,
            IDspVectorWrapper source2, IDspVectorWrapper tmp,
            System.Int32 pts, System.Boolean zoom)
        {
            m_dspVec.HighLevel_Correlate(source1.DspVec, source2.DspVec,
                tmp.DspVec, pts, zoom);
        }
        /// <summary>
        /// fft_len and fft_ratio reach the library without any range or power-of-two check in the
        /// wrapper.
        /// </summary>
        public void HighLevel_FFT(IDspVectorWrapper source,
            System.Int32 fft_len, System.Double fft_ratio,
            BackusDsp.WindowType wnd,
            BackusDsp.DftControlType control)
        {
            m_dspVec.HighLevel_FFT(source.DspVec, fft_len, fft_ratio, wnd,
                control);
        }
        /// <summary>
        /// Unlike the DigFilter_ methods, coef and state here are raw BackusDsp.DspResampleCoef and
        /// DspResampleState objects rather than wrappers, so they pass through without unwrapping
        /// and may be reused by the caller directly.
        /// </summary>
        public void HighLevel_Resample(IDspVectorWrapper source1,
            IDspVectorWrapper tmp, BackusDsp.DspResampleCoef coef,
            BackusDsp.DspResampleState state)
        {
            m_dspVec.HighLevel_Resample(source1.DspVec, tmp.DspVec, coef, state);
        }
        /// <summary>
        /// Inplace_ methods are called on this wrapper's vector with at most scalar or enum
        /// arguments. Inplace_WindowCosine, which unwraps a coefficient wrapper, is the one
        /// exception.
        /// </summary>
        public void Inplace_Abs()
        {
            m_dspVec.Inplace_Abs();
        }
        public void Inplace_ArcCosine()
        {
            m_dspVec.Inplace_ArcCosine();
        }
        /// <summary>
        /// flags, freq, amp and phase are forwarded in that order.
        /// </summary>
        public void Inplace_AddCosine(BackusDsp.AddCosType flags,
            System.Double freq,
           System.Double amp, System.Double phase)
        {
            m_dspVec.Inplace_AddCosine(flags, freq, amp, phase);
        }
        public void Inplace_Analytic()
        {
            m_dspVec.Inplace_Analytic();
        }
        public void Inplace_ArcSine()
        {
            m_dspVec.Inplace_ArcSine();
        }
        public void Inplace_ArcTangent()
        {
            m_dspVec.Inplace_ArcTangent();
        }
        public void Inplace_BesselI0()
        {
            m_dspVec.Inplace_BesselI0();
        }
        public void Inplace_BesselJ0()
        {
            m_dspVec.Inplace_BesselJ0();
        }
        public void Inplace_BesselJ1()
        {
            m_dspVec.Inplace_BesselJ1();
        }
        public void Inplace_BesselY0()
        {
            m_dspVec.Inplace_BesselY0();
        }
        public void Inplace_BesselY1()
        {
            m_dspVec.Inplace_BesselY1();
        }
        public void Inplace_BitReverse()
        {
            m_dspVec.Inplace_BitReverse();
        }
        public void Inplace_BitReverseScale()
        {
            m_dspVec.Inplace_BitReverseScale();
        }
        public void Inplace_Conjugate()
        {
            m_dspVec.Inplace_Conjugate();
        }
        public void Inplace_Cosine()
        {
            m_dspVec.Inplace_Cosine();
        }
        public void Inplace_HyperbolicCosine()
        {
            m_dspVec.Inplace_HyperbolicCosine();
        }
        /// <summary>
        /// rscale and iscale are forwarded in that order.
        /// </summary>
        public void Inplace_ComplexScale(System.Double rscale,
            System.Double iscale)
        {
            m_dspVec.Inplace_ComplexScale(rscale, iscale);
        }
        /// <summary>
        /// scale is forwarded unchanged; the wrapper does not filter zero or negative samples.
        /// </summary>
        public void Inplace_Decibels(System.Double scale)
        {
            m_dspVec.Inplace_Decibels(scale);
        }
        public void Inplace_DCT(BackusDsp.DctType flags)
        {
            m_dspVec.Inplace_DCT(flags);
        }
        /// <summary>
        /// Inplace_DFT and Inplace_FFT below both take a DirectionType and differ only in which
        /// DspVector method they call.
        /// </summary>
        public void Inplace_DFT(BackusDsp.DirectionType direction)
        {
            m_dspVec.Inplace_DFT(direction);
        }
        public void Inplace_Differentiate()
        {
            m_dspVec.Inplace_Differentiate();
        }
        public void Inplace_Edge(BackusDsp.EdgeType flags, System.Double level)
        {
            m_dspVec.Inplace_Edge(flags, level);
        }
        public void Inplace_ErrorFunction()
        {
            m_dspVec.Inplace_ErrorFunction();
        }
        public void Inplace_CompErrorFunction()
        {
            m_dspVec.Inplace_CompErrorFunction();
        }
        public void Inplace_Exp()
        {
            m_dspVec.Inplace_Exp();
        }
        public void Inplace_Exp10()
        {
            m_dspVec.Inplace_Exp10();
        }
        public void Inplace_FFT(BackusDsp.DirectionType direction)
        {
            m_dspVec.Inplace_FFT(direction);
        }
        public void Inplace_Gamma()
        {
            m_dspVec.Inplace_Gamma();
        }
        public void Inplace_Hilbert()
        {
            m_dspVec.Inplace_Hilbert();
        }
        public void Inplace_Imaginary()
        {
            m_dspVec.Inplace_Imaginary();
        }
        public void Inplace_Integrate()
        {
            m_dspVec.Inplace_Integrate();
        }
        /// <summary>
        /// The odd flag is forwarded as given, as it is for Inplace_Reconstruct.
        /// </summary>
        public void Inplace_InverseRealDFT(System.Boolean odd)
        {
            m_dspVec.Inplace_InverseRealDFT(odd);
        }
        public void Inplace_LogGamma()
        {
            m_dspVec.Inplace_LogGamma();
        }
        /// <summary>
        /// This is the only Inplace_ method with a result. The Boolean from DspVector.Inplace_Limit
        /// is returned unchanged, and min and max are not checked against each other first.
        /// </summary>
        public System.Boolean Inplace_Limit(System.Double min, System.Double max)
        {
            return m_dspVec.Inplace_Limit(min, max);
        }
        public void Inplace_Log()
        {
            m_dspVec.Inplace_Log();
        }
        public void Inplace_Log10()
        {
            m_dspVec.Inplace_Log10();
        }
        public void Inplace_Magnitude()
        {
            m_dspVec.Inplace_Magnitude();
        }
        public void Inplace_MagnitudeSquared()
        {
            m_dspVec.Inplace_MagnitudeSquared();
        }
        public void Inplace_Negate()
        {
            m_dspVec.Inplace_Negate();
        }
        /// <summary>
        /// offset is forwarded unchanged; the wrapper adds nothing itself.
        /// </summary>
        public void Inplace_Offset(System.Double offset)
        {
            m_dspVec.Inplace_Offset(offset);
        }
        public void Inplace_Reconstruct(System.Boolean odd)
        {
            m_dspVec.Inplace_Reconstruct(odd);
        }
        public void Inplace_PolyDifferentiate()
        {
            m_dspVec.Inplace_PolyDifferentiate();
        }
        public void Inplace_Phase()
        {
            m_dspVec.Inplace_Phase();
        }
        public void Inplace_PolyRoots()
        {
            m_dspVec.Inplace_PolyRoots();
        }
        public void Inplace_PolarToRect()
        {
            m_dspVec.Inplace_PolarToRect();
        }
        public void Inplace_PolyZerosToCoefs()
        {
            m_dspVec.Inplace_PolyZerosToCoefs();
        }
        public void Inplace_RealDFT()
        {
            m_dspVec.Inplace_RealDFT();
        }
        public void Inplace_Real()
        {
            m_dspVec.Inplace_Real();
        }
        public void Inplace_Reciprocal()
        {
            m_dspVec.Inplace_Reciprocal();
        }
        public void Inplace_Reverse()
        {
            m_dspVec.Inplace_Reverse();
        }

        public void Inplace_RealToComplex()
        {
            m_dspVec.Inplace_RealToComplex();
        }

        public void Inplace_RectToPolar()
        {
            m_dspVec.Inplace_RectToPolar();
        }
    
        /// <summary>
        /// scale is forwarded unchanged; a scale of zero is not treated specially here.
        /// </summary>
        public void Inplace_Scale(System.Double scale)
        {
            m_dspVec.Inplace_Scale(scale);
        }
        public void Inplace_Shuffle()
        {
            m_dspVec.Inplace_Shuffle();
        }
        public void Inplace_Sine()
        {
            m_dspVec.Inplace_Sine();
        }
        public void Inplace_Sinc()
        {
            m_dspVec.Inplace_Sinc();
        }
        public void Inplace_HyperbolicSine()
        {
            m_dspVec.Inplace_HyperbolicSine();
        }
        public void Inplace_Sort()
        {
            m_dspVec.Inplace_Sort();
        }
        public void Inplace_SquareRoot()
        {
            m_dspVec.Inplace_SquareRoot();
        }
        public void Inplace_Square()
        {
            m_dspVec.Inplace_Square();
        }
        public void Inplace_SwapHalves()
        {
            m_dspVec.Inplace_SwapHalves();
        }
        public void Inplace_SwapHalves2()
        {
            m_dspVec.Inplace_SwapHalves2();
        }
        public void Inplace_Tangent()
        {
            m_dspVec.Inplace_Tangent();
        }
        public void Inplace_HyperbolicTangent()
        {
            m_dspVec.Inplace_HyperbolicTangent();
        }
    
        public void Inplace_TimesI()
        {
            m_dspVec.Inplace_TimesI();
        }
        public void Inplace_Unwrap()
        {
            m_dspVec.Inplace_Unwrap();
        }
        /// <summary>
        /// wnd_len is forwarded as given.
        /// </summary>
        public void Inplace_UnwrapWindow(System.Int32 wnd_len)
        {
            m_dspVec.Inplace_UnwrapWindow(wnd_len);
        }
        /// <summary>
        /// new_points and flags pass through in that order, as they do for Inplace_ZeroPad2 below.
        /// </summary>
        public void Inplace_UnZeroPad(System.Int32 new_points,
            BackusDsp.ZeroPadType flags)
        {
            m_dspVec.Inplace_UnZeroPad(new_points, flags);
        }
        /// <summary>
        /// Both enum values go through unchanged; Inplace_Window2 adds a Double len after them.
        /// </summary>
        public void Inplace_Window(BackusDsp.WindowType window,
            BackusDsp.WindowCorrType scale_type)
        {
            m_dspVec.Inplace_Window(window, scale_type);
        }
        public void Inplace_Window2(BackusDsp.WindowType window,
            BackusDsp.WindowCorrType scale_type,
           System.Double len)
        {
            m_dspVec.Inplace_Window2(window, scale_type, len);
        }
        /// <summary>
        /// The coefficient wrapper is unwrapped, so a null coef throws NullReferenceException here.
        /// </summary>
        public void Inplace_WindowCosine(IDspVectorWrapper coef)
        {
            m_dspVec.Inplace_WindowCosine(coef.DspVec);
        }
        public void Inplace_WindowFir(BackusDsp.WindowType window,
            System.Double deltaf)
        {
            m_dspVec.Inplace_WindowFir(window, deltaf);
        }
        /// <summary>
        /// The Gauss, Kaiser, Sinc and Tukey variants each forward their shape parameters first and
        /// the WindowCorrType last.
        /// </summary>
        public void Inplace_WindowGauss(System.Double stddev,
            BackusDsp.WindowCorrType scale_type)
        {
            m_dspVec.Inplace_WindowGauss(stddev, scale_type);
        }
        public void Inplace_WindowKaiser(System.Double a,
            BackusDsp.WindowCorrType scale_type)
        {
            m_dspVec.Inplace_WindowKaiser(a, scale_type);
        }
        public void Inplace_WindowSinc(System.Double limit, System.Double p,
            BackusDsp.WindowCorrType scale_type)
        {
            m_dspVec.Inplace_WindowSinc(limit, p, scale_type);
        }
        public void Inplace_WindowTukey(System.Double alpha,
            BackusDsp.WindowCorrType scale_type)
        {
            m_dspVec.Inplace_WindowTukey(alpha, scale_type);
        }
        public void Inplace_Zero()
        {
            m_dspVec.Inplace_Zero();
        }
        public void Inplace_ZeroInterleave()
        {
            m_dspVec.Inplace_ZeroInterleave();
        }
        /// <summary>
        /// new_points is forwarded without comparison to the current Points or MaxPoints.
        /// </summary>
        public void Inplace_ZeroPad(System.Int32 new_points)
        {
            m_dspVec.Inplace_ZeroPad(new_points);
        }
        public void Inplace_ZeroPad2(System.Int32 new_points,
            BackusDsp.ZeroPadType flags)
        {
            m_dspVec.Inplace_ZeroPad2(new_points, flags);
        }
        /// <summary>
        /// source is unwrapped and passed to the held vector's Misc_Append.
        /// </summary>
        public void Misc_Append(IDspVectorWrapper source)
        {
            m_dspVec.Misc_Append(source.DspVec);
        }
        /// <summary>
        /// The Int32 result of DspVector.Misc_Compare is returned as is, with delta forwarded
        /// unchanged.
        /// </summary>
        public System.Int32 Misc_Compare(IDspVectorWrapper source,
            System.Double delta)
        {
            return m_dspVec.Misc_Compare(source.DspVec, delta);
        }
        public void Misc_Copy(IDspVectorWrapper source)
        {
            m_dspVec.Misc_Copy(source.DspVec);
        }
        /// <summary>
        /// All four vector arguments are unwrapped, so any one of them being null throws before the
        /// library call.
        /// </summary>
        public void Misc_Interpolate(IDspVectorWrapper new_x,
            IDspVectorWrapper x,
           IDspVectorWrapper y, IDspVectorWrapper y2d,
           BackusDsp.InterpType flags)
        {
            m_dspVec.Misc_Interpolate(new_x.DspVec, x.DspVec, y.DspVec, y2d.DspVec,
                flags);
        }
        /// <summary>
        /// Although no vector data is involved, this still needs a non-null held vector, because
        /// the call goes through m_dspVec.
        /// </summary>
        public System.Int32 Misc_Version()
        {
            return m_dspVec.Misc_Version();
        }
        /// <summary>
        /// Stat_ methods are called on this vector with the source's vector as argument. Each
        /// returns void, so the wrapper hands nothing back from them.
        /// </summary>
        public void Stat_Excess(IDspVectorWrapper source)
        {
            m_dspVec.Stat_Excess(source.DspVec);
        }
        public void Stat_GeometricMean(IDspVectorWrapper source)
        {
            m_dspVec.Stat_GeometricMean(source.DspVec);
        }
        /// <summary>
        /// start, delta and points are forwarded in that order after the unwrapped source.
        /// </summary>
        public void Stat_Histogram(IDspVectorWrapper source,
            System.Double start, System.Double delta,
           System.Int32 points)
        {
            m_dspVec.Stat_Histogram(source.DspVec, start, delta, points);
        }
        public void Stat_HarmonicMean(IDspVectorWrapper source)
        {
            m_dspVec.Stat_HarmonicMean(source.DspVec);
        }
        public void Stat_LinearRegression(IDspVectorWrapper source)
        {
            m_dspVec.Stat_LinearRegression(source.DspVec);
        }
        public void Stat_LinearRegression2(IDspVectorWrapper source)
        {
            m_dspVec.Stat_LinearRegression2(source.DspVec);
        }
        public void Stat_MagSquareSum(IDspVectorWrapper source)
        {
            m_dspVec.Stat_MagSquareSum(source.DspVec);
        }
        public void Stat_Max(IDspVectorWrapper source)
        {
            m_dspVec.Stat_Max(source.DspVec);
        }
        public void Stat_Median(IDspVectorWrapper source)
        {
            m_dspVec.Stat_Median(source.DspVec);
        }
        public void Stat_Mean(IDspVectorWrapper source)
        {
            m_dspVec.Stat_Mean(source.DspVec);
        }
        public void Stat_Min(IDspVectorWrapper source)
        {
            m_dspVec.Stat_Min(source.DspVec);
        }
        /// <summary>
        /// The real and imaginary parts of the guess are forwarded as two separate Doubles.
        /// </summary>
        public void Stat_PolyComplexSolve(IDspVectorWrapper source,
            System.Double guess_re,
            System.Double guess_im)
        {
            m_dspVec.Stat_PolyComplexSolve(source.DspVec, guess_re, guess_im);
        }
        /// <summary>
        /// loc is passed by value, so this method cannot return a changed value through it.
        /// </summary>
        public void Stat_Peak(IDspVectorWrapper source,
            BackusDsp.PeakType flags, System.Int32 loc)
        {
            m_dspVec.Stat_Peak(source.DspVec, flags, loc);
        }
        /// <summary>
        /// x is forwarded unchanged after the unwrapped source.
        /// </summary>
        public void Stat_PolyEvaluate(IDspVectorWrapper source,
            System.Double x)
        {
            m_dspVec.Stat_PolyEvaluate(source.DspVec, x);
        }
        public void Stat_PopStdDev(IDspVectorWrapper source)
        {
            m_dspVec.Stat_PopStdDev(source.DspVec);
        }
        public void Stat_PopVariance(IDspVectorWrapper source)
        {
            m_dspVec.Stat_PopVariance(source.DspVec);
        }
        public void Stat_PolyRoots(IDspVectorWrapper source)
        {
            m_dspVec.Stat_PolyRoots(source.DspVec);
        }
        /// <summary>
        /// guess is forwarded unchanged after the unwrapped source.
        /// </summary>
        public void Stat_PolySolve(IDspVectorWrapper source,
         System.Double guess)
        {
            m_dspVec.Stat_PolySolve(source.DspVec, guess);
        }
        public void Stat_RMS(IDspVectorWrapper source)
        {
            m_dspVec.Stat_RMS(source.DspVec);
        }
        public void Stat_SampleStdDev(IDspVectorWrapper source)
        {
            m_dspVec.Stat_SampleStdDev(source.DspVec);
        }
        public void Stat_SampleVariance(IDspVectorWrapper source)
        {
            m_dspVec.Stat_SampleVariance(source.DspVec);
        }
        public void Stat_Skew(IDspVectorWrapper source)
        {
            m_dspVec.Stat_Skew(source.DspVec);
        }
        public void Stat_Sum(IDspVectorWrapper source)
        {
            m_dspVec.Stat_Sum(source.DspVec);
        }
        /// <summary>
        /// Unary_ methods unwrap a single source, as the Stat_ methods do.
        /// </summary>
        public void Unary_Mag(IDspVectorWrapper source)
        {
            m_dspVec.Unary_Mag(source.DspVec);
        }
        public void Unary_SquareRoot(IDspVectorWrapper source)
        {
            m_dspVec.Unary_SquareRoot(source.DspVec);
        }
        /// <summary>
        /// start and pts are forwarded without checking them against the source length.
        /// </summary>
        public void Unary_SubVector(IDspVectorWrapper source, System.Int32 start,
            System.Int32 pts)
        {
            m_dspVec.Unary_SubVector(source.DspVec, start, pts);
        }

        #endregion

        #region Destructor

        /// <summary>
        /// Destructor
        /// </summary>
        ~DspVectorWrapper()
        {
            // Runs only if Dispose() was never called, because Dispose() suppresses finalization.
            // Passing false leaves the held DspVector undisposed, since during finalization that
            // object may already have been finalized itself; only the reference is cleared.
            Dispose(false);
        }

        #endregion

        #region Implementing IDisposable members

        /// <summary>
        /// Dispose method implementation
        /// </summary>
        public void Dispose()
        {
            // The held vector is disposed before finalization is suppressed. If m_dspVec.Dispose
            // throws, SuppressFinalize is skipped and the finalizer still runs later, taking the
            // false path.
            Dispose(true);
            GC.SuppressFinalize(this);

        }


        /// <summary>
        /// Dispose method implementation when called from consumers of this class.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the explicit Dispose() path disposes the held vector.
            if (disposing)
            {
                // The null check makes a second Dispose() harmless, because the first call already
                // left m_dspVec null.
                if (m_dspVec != null)
                {
                    m_dspVec.Dispose();
                }
            }

            // Cleared on both paths, so DspVec returns null afterwards.
            m_dspVec = null;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Each property below reads or writes the DspVector property of the same name directly,
        /// with no cached copy. A value read here therefore reflects the vector's current state,
        /// including changes made through another reference to the same vector.
        /// </summary>
        public System.Int32 Points
        {
            get { return m_dspVec.Points; }
            // Points is set without comparing it to MaxPoints; any such rule is left to DspVector.
            set { m_dspVec.Points = value; }
        }

        public Int32 MaxPoints
        {
            get { return m_dspVec.MaxPoints; }
            set { m_dspVec.MaxPoints = value; }
        }

        public System.Int32 Count
        {
            get { return m_dspVec.Count; }
            set { m_dspVec.Count = value; }
        }

        public Int32 Offset
        {
            get { return m_dspVec.Offset; }
            set { m_dspVec.Offset = value; }
        }

        public Double Delta
        {
            get { return m_dspVec.Delta; }
            set { m_dspVec.Delta = value; }
        }

        /// <summary>
        /// Setting IsComplex changes only the flag on the held vector; the wrapper neither moves
        /// nor converts data.
        /// </summary>
        public Boolean IsComplex
        {
            get { return m_dspVec.IsComplex; }
            set { m_dspVec.IsComplex = value; }
        }

        /// <summary>
        /// IsArraySegment, ArraySegmentDouble, ArraySegmentFloat and Data have getters only.
        /// Through the wrapper, data goes in only through SetData.
        /// </summary>
        public Boolean IsArraySegment
        {
            get { return m_dspVec.IsArraySegment; }
        }

        public ArraySegmentEx<Double> ArraySegmentDouble
        {
            get { return m_dspVec.ArraySegmentDouble; }
        }

        public ArraySegmentEx<Single> ArraySegmentFloat
        {
            get { return m_dspVec.ArraySegmentFloat; }
        }

        /// <summary>
        /// Typed as System.Array, so the element type depends on what the held vector currently
        /// stores.
        /// </summary>
        public Array Data
        {
            get { return m_dspVec.Data; }
        }

        #endregion
    }
}
