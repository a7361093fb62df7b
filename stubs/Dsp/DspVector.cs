// Stand-in for the analyzer's DSP vector library (Agilent.SA.BackusDsp.DspVector): real maths on managed
// float or double data, complex data interleaved re,im; FFTs through MathNet.Numerics.
using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.Common.MemoryManager;
using Keysight.NativeMemory.Arrays;
using MathNet.Numerics;
using MathNet.Numerics.IntegralTransforms;
using NComplex = System.Numerics.Complex;

namespace Agilent.SA.BackusDsp
{
    /// <summary>
    /// A vector of Points real or complex values over a caller's array or segment (worked on in place, grown when
    /// too small) or over its own segment. Forward FFTs scale by 1/N, N the points before any zero padding (a window
    /// normalised over the data then reads a tone at its level whatever the padding); a real forward FFT gives N/2
    /// complex bins.
    /// Binary_/Unary_/Stat_ methods put their result in this vector.
    /// </summary>
    public class DspVector : IDisposable
    {
        Store m_store;
        bool m_double;
        int m_points;
        bool m_complex;
        int m_unpaddedPoints;   // points of data before Inplace_ZeroPad2 appended zeros; 0 when none are appended

        public DspVector() : this(typeof(float))
        {
        }

        public DspVector(Type type)
        {
            m_double = type == typeof(double);
            Delta = 1.0;
        }

        public DspVector(float[] data) : this(data, false, data.Length) { }
        public DspVector(float[] data, bool isComplex, int points) : this(data, isComplex, points, 1.0) { }
        public DspVector(float[] data, bool isComplex, int points, double delta) : this(typeof(float))
        {
            SetData(data, isComplex, points);
            Delta = delta;
        }

        public DspVector(NativeArray<float> data) : this(data, false, data.Length) { }
        public DspVector(NativeArray<float> data, bool isComplex, int points) : this(typeof(float))
        {
            SetData(data, isComplex, points);
        }

        public DspVector(double[] data) : this(data, false, data.Length) { }
        public DspVector(double[] data, bool isComplex, int points) : this(data, isComplex, points, 1.0) { }
        public DspVector(double[] data, bool isComplex, int points, double delta) : this(typeof(double))
        {
            SetData(data, isComplex, points);
            Delta = delta;
        }

        public DspVector(ArraySegmentEx<float> data) : this(data, false, data.Length) { }
        public DspVector(ArraySegmentEx<float> data, bool isComplex, int points) : this(data, isComplex, points, 1.0) { }
        public DspVector(ArraySegmentEx<float> data, bool isComplex, int points, double delta) : this(typeof(float))
        {
            SetData(data, isComplex, points);
            Delta = delta;
        }

        public DspVector(ArraySegmentEx<double> data) : this(data, false, data.Length) { }
        public DspVector(ArraySegmentEx<double> data, bool isComplex, int points) : this(data, isComplex, points, 1.0) { }
        public DspVector(ArraySegmentEx<double> data, bool isComplex, int points, double delta) : this(typeof(double))
        {
            SetData(data, isComplex, points);
            Delta = delta;
        }

        /// <summary>Whether window shapes are kept between calls (they are always recomputed here).</summary>
        public static bool IsCache { get; set; }

        #region Storage

        abstract class Store
        {
            public abstract int Length { get; }
            public abstract double this[int i] { get; set; }
            public abstract void Ensure(int n);
            public abstract Array Data { get; }
        }

        sealed class FloatArray : Store
        {
            public float[] A;
            public FloatArray(float[] a) { A = a; }
            public override int Length => A.Length;
            public override double this[int i] { get { return A[i]; } set { A[i] = (float)value; } }
            public override void Ensure(int n) { if (A.Length < n) Array.Resize(ref A, n); }
            public override Array Data => A;
        }

        sealed class DoubleArray : Store
        {
            public double[] A;
            public DoubleArray(double[] a) { A = a; }
            public override int Length => A.Length;
            public override double this[int i] { get { return A[i]; } set { A[i] = value; } }
            public override void Ensure(int n) { if (A.Length < n) Array.Resize(ref A, n); }
            public override Array Data => A;
        }

        sealed class FloatSegment : Store
        {
            public readonly ArraySegmentEx<float> S;
            public FloatSegment(ArraySegmentEx<float> s) { S = s; }
            public override int Length => S.Length;
            public override double this[int i] { get { return S[i]; } set { S[i] = (float)value; } }
            public override void Ensure(int n) { if (S.Length < n) S.Resize(n); }
            public override Array Data => S.InnerLowerBound == 0 ? S.InnerArray() : S.StdArray;
        }

        sealed class DoubleSegment : Store
        {
            public readonly ArraySegmentEx<double> S;
            public DoubleSegment(ArraySegmentEx<double> s) { S = s; }
            public override int Length => S.Length;
            public override double this[int i] { get { return S[i]; } set { S[i] = value; } }
            public override void Ensure(int n) { if (S.Length < n) S.Resize(n); }
            public override Array Data => S.InnerLowerBound == 0 ? S.InnerArray() : S.StdArray;
        }

        sealed class NativeFloat : Store
        {
            public readonly NativeArray<float> N;
            public NativeFloat(NativeArray<float> n) { N = n; }
            public override int Length => N.Length;
            public override double this[int i] { get { return N[i]; } set { N[i] = (float)value; } }
            public override void Ensure(int n) { if (N.Length < n) N.Resize(n); }
            public override Array Data => N.Data;
        }

        Store Storage
        {
            get
            {
                if (m_store == null)
                {
                    m_store = m_double ? new DoubleSegment(new ArraySegmentEx<double>())
                                       : new FloatSegment(new ArraySegmentEx<float>());
                }
                return m_store;
            }
        }

        int Width => m_complex ? 2 : 1;

        /// <summary>The values of the vector (Points, or 2*Points when complex), as doubles.</summary>
        double[] Read()
        {
            int n = m_points * Width;
            double[] v = new double[n];
            if (n == 0) return v;
            Store s = Storage;
            s.Ensure(Offset + n);
            for (int i = 0; i < n; i++) v[i] = s[Offset + i];
            return v;
        }

        /// <summary>Puts values back as the vector's data: points values (pairs when complex).</summary>
        void Write(double[] v, int points, bool complex)
        {
            int n = points * (complex ? 2 : 1);
            Store s = Storage;
            s.Ensure(Offset + n);
            for (int i = 0; i < n; i++) s[Offset + i] = v[i];
            m_points = points;
            m_complex = complex;
            m_unpaddedPoints = 0;
        }

        void Write(double[] v, bool complex)
        {
            Write(v, complex ? v.Length / 2 : v.Length, complex);
        }

        static NComplex[] ToComplex(double[] v, bool complex)
        {
            int n = complex ? v.Length / 2 : v.Length;
            NComplex[] c = new NComplex[n];
            for (int i = 0; i < n; i++) c[i] = complex ? new NComplex(v[2 * i], v[2 * i + 1]) : new NComplex(v[i], 0);
            return c;
        }

        static double[] FromComplex(NComplex[] c)
        {
            double[] v = new double[c.Length * 2];
            for (int i = 0; i < c.Length; i++)
            {
                v[2 * i] = c[i].Real;
                v[2 * i + 1] = c[i].Imaginary;
            }
            return v;
        }

        NComplex[] ReadComplex() => ToComplex(Read(), m_complex);

        static double[] Of(DspVector v) => v.Read();

        #endregion

        #region Properties

        public int Points
        {
            get { return m_points; }
            set
            {
                m_points = Math.Max(0, value);
                m_unpaddedPoints = 0;
                Storage.Ensure(Offset + m_points * Width);
            }
        }

        /// <summary>Points the storage holds.</summary>
        public int MaxPoints
        {
            get { return m_store == null ? 0 : Math.Max(0, m_store.Length - Offset) / Width; }
            set { Storage.Ensure(Offset + value * Width); }
        }

        /// <summary>Number of stored values (2 per complex point).</summary>
        public int Count
        {
            get { return m_points * Width; }
            set { Points = value / Width; }
        }

        /// <summary>Index of the vector's first value in its storage.</summary>
        public int Offset { get; set; }

        /// <summary>Spacing of the points: the sample interval, or the bin width after an FFT.</summary>
        public double Delta { get; set; }

        public bool IsComplex
        {
            get { return m_complex; }
            set
            {
                m_complex = value;
                if (m_points > 0) Storage.Ensure(Offset + m_points * Width);
            }
        }

        public bool IsArraySegment => m_store is FloatSegment || m_store is DoubleSegment;

        public ArraySegmentEx<float> ArraySegmentFloat
        {
            get
            {
                if (m_store == null && !m_double) return ((FloatSegment)Storage).S;
                return (m_store as FloatSegment)?.S;
            }
        }

        public ArraySegmentEx<double> ArraySegmentDouble
        {
            get
            {
                if (m_store == null && m_double) return ((DoubleSegment)Storage).S;
                return (m_store as DoubleSegment)?.S;
            }
        }

        /// <summary>The native array the data is in, when bound to one.</summary>
        public NativeArray<float> NativeArrayFloat => (m_store as NativeFloat)?.N;

        /// <summary>The array that holds the data (a segment's backing array).</summary>
        public Array Data => m_store?.Data;

        #endregion

        #region Data

        void Bind(Store s, bool isDouble, bool isComplex, int points)
        {
            m_store = s;
            m_double = isDouble;
            m_complex = isComplex;
            Offset = 0;
            m_points = points;
            m_unpaddedPoints = 0;
        }

        public void SetData(ArraySegmentEx<double> data) { SetData(data, false, data.Length); }
        public void SetData(ArraySegmentEx<double> data, bool isComplex) { SetData(data, isComplex, isComplex ? data.Length / 2 : data.Length); }
        public void SetData(ArraySegmentEx<double> data, bool isComplex, int points) { Bind(new DoubleSegment(data), true, isComplex, points); }
        public void SetData(ArraySegmentEx<float> data) { SetData(data, false, data.Length); }
        public void SetData(ArraySegmentEx<float> data, bool isComplex) { SetData(data, isComplex, isComplex ? data.Length / 2 : data.Length); }
        public void SetData(ArraySegmentEx<float> data, bool isComplex, int points) { Bind(new FloatSegment(data), false, isComplex, points); }
        public void SetData(float[] data) { SetData(data, false, data.Length); }
        public void SetData(float[] data, bool isComplex) { SetData(data, isComplex, isComplex ? data.Length / 2 : data.Length); }
        public void SetData(float[] data, bool isComplex, int points) { Bind(new FloatArray(data), false, isComplex, points); }
        public void SetData(NativeArray<float> data) { SetData(data, false, data.Length); }
        public void SetData(NativeArray<float> data, bool isComplex) { SetData(data, isComplex, isComplex ? data.Length / 2 : data.Length); }
        public void SetData(NativeArray<float> data, bool isComplex, int points) { Bind(new NativeFloat(data), false, isComplex, points); }
        public void SetData(double[] data) { SetData(data, false, data.Length); }
        public void SetData(double[] data, bool isComplex) { SetData(data, isComplex, isComplex ? data.Length / 2 : data.Length); }
        public void SetData(double[] data, bool isComplex, int points) { Bind(new DoubleArray(data), true, isComplex, points); }

        /// <summary>Changes the element type (float or double); the values are copied into own storage.</summary>
        public void ConvertTo(Type type)
        {
            bool toDouble = type == typeof(double);
            if (toDouble == m_double && m_store != null) return;
            double[] v = m_store == null ? new double[0] : Read();
            int points = m_points;
            m_store = null;
            m_double = toDouble;
            Offset = 0;
            Write(v, points, m_complex);
        }

        /// <summary>Drops the data and the storage.</summary>
        public void Clear()
        {
            m_store = null;
            m_points = 0;
            Offset = 0;
        }

        public void ClearBuffers()
        {
            Clear();
        }

        public void Dispose()
        {
            Clear();
        }

        #endregion

        #region Element-wise

        void Map(Func<double, double> f)
        {
            double[] v = Read();
            for (int i = 0; i < v.Length; i++) v[i] = f(v[i]);
            Write(v, m_points, m_complex);
        }

        void MapComplex(Func<NComplex, NComplex> f)
        {
            NComplex[] c = ReadComplex();
            for (int i = 0; i < c.Length; i++) c[i] = f(c[i]);
            Write(FromComplex(c), true);
        }

        void MapToReal(Func<NComplex, double> f)
        {
            NComplex[] c = ReadComplex();
            double[] v = new double[c.Length];
            for (int i = 0; i < c.Length; i++) v[i] = f(c[i]);
            Write(v, false);
        }

        /// <summary>Real data: f on each value; complex data: g on each point.</summary>
        void Apply(Func<double, double> f, Func<NComplex, NComplex> g)
        {
            if (m_complex) MapComplex(g); else Map(f);
        }

        public void Inplace_Abs() { if (m_complex) MapToReal(c => c.Magnitude); else Map(Math.Abs); }
        public void Inplace_ArcCosine() { Apply(Math.Acos, NComplex.Acos); }
        public void Inplace_ArcSine() { Apply(Math.Asin, NComplex.Asin); }
        public void Inplace_ArcTangent() { Apply(Math.Atan, NComplex.Atan); }
        public void Inplace_BesselI0() { Map(SpecialFunctions.BesselI0); }
        public void Inplace_BesselJ0() { Map(x => SpecialFunctions.BesselJ(0, x)); }
        public void Inplace_BesselJ1() { Map(x => SpecialFunctions.BesselJ(1, x)); }
        public void Inplace_BesselY0() { Map(x => SpecialFunctions.BesselY(0, x)); }
        public void Inplace_BesselY1() { Map(x => SpecialFunctions.BesselY(1, x)); }
        public void Inplace_Conjugate() { if (m_complex) MapComplex(NComplex.Conjugate); }
        public void Inplace_Cosine() { Apply(Math.Cos, NComplex.Cos); }
        public void Inplace_HyperbolicCosine() { Apply(Math.Cosh, NComplex.Cosh); }
        public void Inplace_Sine() { Apply(Math.Sin, NComplex.Sin); }
        public void Inplace_HyperbolicSine() { Apply(Math.Sinh, NComplex.Sinh); }
        public void Inplace_Tangent() { Apply(Math.Tan, NComplex.Tan); }
        public void Inplace_HyperbolicTangent() { Apply(Math.Tanh, NComplex.Tanh); }
        public void Inplace_Exp() { Apply(Math.Exp, NComplex.Exp); }
        public void Inplace_Exp10() { Apply(x => Math.Pow(10, x), c => NComplex.Pow(10, c)); }
        public void Inplace_Log() { Apply(Math.Log, NComplex.Log); }
        public void Inplace_Log10() { Apply(Math.Log10, NComplex.Log10); }
        public void Inplace_Gamma() { Map(SpecialFunctions.Gamma); }
        public void Inplace_LogGamma() { Map(SpecialFunctions.GammaLn); }
        public void Inplace_ErrorFunction() { Map(SpecialFunctions.Erf); }
        public void Inplace_CompErrorFunction() { Map(SpecialFunctions.Erfc); }
        public void Inplace_Negate() { Map(x => -x); }
        public void Inplace_Offset(double offset) { Apply(x => x + offset, c => c + offset); }
        public void Inplace_Reciprocal() { Apply(x => 1.0 / x, c => 1.0 / c); }
        public void Inplace_Scale(double scale) { Map(x => x * scale); }
        public void Inplace_ComplexScale(double rscale, double iscale)
        {
            NComplex k = new NComplex(rscale, iscale);
            MapComplex(c => c * k);
        }
        public void Inplace_Square() { Apply(x => x * x, c => c * c); }
        public void Inplace_SquareRoot() { Apply(Math.Sqrt, NComplex.Sqrt); }
        public void Inplace_Sinc() { Map(x => x == 0 ? 1.0 : Math.Sin(Math.PI * x) / (Math.PI * x)); }
        public void Inplace_TimesI() { MapComplex(c => c * NComplex.ImaginaryOne); }
        public void Inplace_Zero() { Map(x => 0.0); }

        public void Inplace_Magnitude() { if (m_complex) MapToReal(c => c.Magnitude); else Map(Math.Abs); }
        public void Inplace_MagnitudeSquared() { if (m_complex) MapToReal(c => c.Real * c.Real + c.Imaginary * c.Imaginary); else Map(x => x * x); }
        public void Inplace_Phase() { if (m_complex) MapToReal(c => c.Phase); else Map(x => x < 0 ? Math.PI : 0.0); }
        public void Inplace_Real() { if (m_complex) MapToReal(c => c.Real); }
        public void Inplace_Imaginary() { if (m_complex) MapToReal(c => c.Imaginary); else Map(x => 0.0); }

        /// <summary>scale*log10(x): 10 for power, 20 for magnitudes. Complex data is taken as its magnitude squared first.</summary>
        public void Inplace_Decibels(double scale)
        {
            if (m_complex) Inplace_MagnitudeSquared();
            Map(x => scale * Math.Log10(x));
        }

        /// <summary>Clamps to [min, max]; true when a value was changed.</summary>
        public bool Inplace_Limit(double min, double max)
        {
            bool changed = false;
            Map(x =>
            {
                double y = Math.Min(max, Math.Max(min, x));
                changed |= y != x;
                return y;
            });
            return changed;
        }

        /// <summary>Complex (magnitude, phase) pairs to (re, im).</summary>
        public void Inplace_PolarToRect() { MapComplex(c => NComplex.FromPolarCoordinates(c.Real, c.Imaginary)); }

        /// <summary>Complex (re, im) to (magnitude, phase) pairs.</summary>
        public void Inplace_RectToPolar() { MapComplex(c => new NComplex(c.Magnitude, c.Phase)); }

        public void Inplace_RealToComplex()
        {
            if (m_complex) return;
            double[] v = Read();
            double[] c = new double[v.Length * 2];
            for (int i = 0; i < v.Length; i++) c[2 * i] = v[i];
            Write(c, v.Length, true);
        }

        #endregion

        #region Reordering

        double[][] ReadPoints()
        {
            double[] v = Read();
            int w = Width;
            double[][] p = new double[m_points][];
            for (int i = 0; i < m_points; i++)
            {
                p[i] = new double[w];
                Array.Copy(v, i * w, p[i], 0, w);
            }
            return p;
        }

        void WritePoints(double[][] p)
        {
            int w = Width;
            double[] v = new double[p.Length * w];
            for (int i = 0; i < p.Length; i++) Array.Copy(p[i], 0, v, i * w, w);
            Write(v, p.Length, m_complex);
        }

        public void Inplace_Reverse()
        {
            double[][] p = ReadPoints();
            Array.Reverse(p);
            WritePoints(p);
        }

        /// <summary>Moves the second half of the points in front of the first (zero frequency to the middle).</summary>
        public void Inplace_SwapHalves()
        {
            double[][] p = ReadPoints();
            int n = p.Length, h = (n + 1) / 2;
            WritePoints(p.Skip(h).Concat(p.Take(h)).ToArray());
        }

        /// <summary>Undoes Inplace_SwapHalves (the middle back to index 0).</summary>
        public void Inplace_SwapHalves2()
        {
            double[][] p = ReadPoints();
            int n = p.Length, h = n / 2;
            WritePoints(p.Skip(h).Concat(p.Take(h)).ToArray());
        }

        static int BitReverse(int i, int bits)
        {
            int r = 0;
            for (int b = 0; b < bits; b++) { r = (r << 1) | (i & 1); i >>= 1; }
            return r;
        }

        public void Inplace_BitReverse()
        {
            double[][] p = ReadPoints();
            int bits = 0;
            while ((1 << bits) < p.Length) bits++;
            double[][] q = new double[p.Length][];
            for (int i = 0; i < p.Length; i++) q[i] = p[BitReverse(i, bits) % p.Length];
            WritePoints(q);
        }

        public void Inplace_BitReverseScale()
        {
            Inplace_BitReverse();
            if (m_points > 0) Inplace_Scale(1.0 / m_points);
        }

        /// <summary>Random order of the points.</summary>
        public void Inplace_Shuffle()
        {
            double[][] p = ReadPoints();
            Random r = new Random();
            for (int i = p.Length - 1; i > 0; i--)
            {
                int j = r.Next(i + 1);
                double[] t = p[i]; p[i] = p[j]; p[j] = t;
            }
            WritePoints(p);
        }

        /// <summary>Ascending order (complex points by magnitude).</summary>
        public void Inplace_Sort()
        {
            double[][] p = ReadPoints();
            WritePoints(p.OrderBy(x => x.Length == 2 ? Math.Sqrt(x[0] * x[0] + x[1] * x[1]) : x[0]).ToArray());
        }

        /// <summary>Puts a zero after each value: real data becomes complex with zero imaginary parts.</summary>
        public void Inplace_ZeroInterleave()
        {
            double[] v = Read();
            double[] z = new double[v.Length * 2];
            for (int i = 0; i < v.Length; i++) z[2 * i] = v[i];
            Write(z, m_complex ? m_points * 2 : m_points, true);
        }

        public void Inplace_ZeroPad(int new_points)
        {
            Inplace_ZeroPad2(new_points, ZeroPadType.ZeroPadAppend);
        }

        /// <summary>
        /// Zeros added up to new_points points (fewer points keep only the first new_points): after the data, or half
        /// before it with the ifov2 flag (the ORFS conductors' 258: their callers take the data from the middle of the
        /// inverse transform). Zeros plainly appended are no data: the forward transform still scales by the data's
        /// points (spectra read as unpadded, as the Bluetooth and WiMAX bin sums take them). With any other padding flag
        /// the zeros belong to the record, which the transform scales by its full length (the ORFS conductors transform
        /// such spectra back to the signal).
        /// </summary>
        public void Inplace_ZeroPad2(int new_points, ZeroPadType flags = ZeroPadType.ZeroPadAppend)
        {
            double[] v = Read();
            int data = m_unpaddedPoints > 0 ? m_unpaddedPoints : m_points;
            int front = (flags & (ZeroPadType)_ZeroPadType.ifov2) != 0 ? Math.Max(0, new_points - m_points) / 2 * Width : 0;
            Array.Resize(ref v, new_points * Width);
            Array.Copy(v, 0, v, front, v.Length - front);
            Array.Clear(v, 0, front);
            Write(v, new_points, m_complex);
            if (new_points > data) m_unpaddedPoints = flags == ZeroPadType.ZeroPadAppend ? data : 0;
        }

        public void Inplace_UnZeroPad(int new_points, ZeroPadType flags)
        {
            if (new_points < m_points) Points = new_points;
        }

        #endregion

        #region Windows

        void ApplyWindow(double[] w, WindowCorrType corr)
        {
            double k = DspWindows.Correction(w, corr);
            double[] v = Read();
            int wd = Width;
            for (int i = 0; i < m_points; i++)
            {
                double g = i < w.Length ? w[i] * k : 0.0;
                for (int j = 0; j < wd; j++) v[i * wd + j] *= g;
            }
            Write(v, m_points, m_complex);
        }

        static double[] Window(int n, Func<double, double> shape)
        {
            double[] w = new double[Math.Max(0, n)];
            for (int i = 0; i < w.Length; i++) w[i] = shape((double)i / n);
            return w;
        }

        public void Inplace_Window(WindowType window, WindowCorrType scale_type)
        {
            ApplyWindow(DspWindows.Create(window, m_points), scale_type);
        }

        /// <summary>A window len points long over the start of the vector; points after it are zeroed.</summary>
        public void Inplace_Window2(WindowType window, WindowCorrType scale_type, double len)
        {
            ApplyWindow(DspWindows.Create(window, (int)Math.Round(len)), scale_type);
        }

        public void Inplace_WindowKaiser(double a, WindowCorrType scale_type)
        {
            ApplyWindow(Window(m_points, x => DspWindows.Kaiser(x, a)), scale_type);
        }

        public void Inplace_WindowTukey(double alpha, WindowCorrType scale_type)
        {
            ApplyWindow(Window(m_points, x => DspWindows.Tukey(x, alpha)), scale_type);
        }

        /// <summary>Gaussian window; stddev as a fraction of the vector length.</summary>
        public void Inplace_WindowGauss(double stddev, WindowCorrType scale_type)
        {
            ApplyWindow(Window(m_points, x => DspWindows.Gauss(x, stddev)), scale_type);
        }

        /// <summary>Sinc window: sinc(limit*t)^p over t in [-1, 1).</summary>
        public void Inplace_WindowSinc(double limit, double p, WindowCorrType scale_type)
        {
            ApplyWindow(Window(m_points, x =>
            {
                double t = Math.PI * limit * (2 * x - 1);
                return Math.Pow(t == 0 ? 1.0 : Math.Sin(t) / t, p);
            }), scale_type);
        }

        /// <summary>Window from cosine-sum coefficients held in coef (a0 - a1 cos + a2 cos2 ...).</summary>
        public void Inplace_WindowCosine(DspVector coef)
        {
            double[] a = Of(coef);
            ApplyWindow(Window(m_points, x =>
            {
                double s = 0;
                for (int k = 0; k < a.Length; k++) s += ((k & 1) == 0 ? 1 : -1) * a[k] * Math.Cos(2 * Math.PI * k * x);
                return s;
            }), WindowCorrType.None);
        }

        /// <summary>Symmetric window over FIR taps (no correction).</summary>
        public void Inplace_WindowFir(WindowType window, double deltaf)
        {
            int n = m_points;
            ApplyWindow(Window(n, x => DspWindows.Shape(window, n > 1 ? x * n / (n - 1) : 0.5)), WindowCorrType.None);
        }

        /// <summary>Equivalent noise bandwidth in bins of a window of the given length.</summary>
        public static double Misc_WindowEnbw(WindowType window, int points)
        {
            return DspWindows.Enbw(DspWindows.Create(window, Math.Max(points, 2)));
        }

        public static double Misc_WindowEnbw(WindowType window, double points)
        {
            return Misc_WindowEnbw(window, (int)Math.Round(points));
        }

        #endregion

        #region Transforms

        /// <summary>
        /// In-place FFT. Forward: X[k] = (1/L) sum x[n] e^(-j2pi kn/N), L the points before zeros were appended (N when
        /// none are); a real vector of N points gives the N/2 bins from DC. Inverse: no scaling. Delta becomes
        /// 1/(N*Delta).
        /// </summary>
        public void Inplace_FFT(DirectionType direction)
        {
            int n = m_points;
            if (n == 0) return;
            bool real = !m_complex;
            int scale = m_unpaddedPoints > 0 ? m_unpaddedPoints : n;
            NComplex[] c = ReadComplex();
            if (direction == DirectionType.Forward)
            {
                Fourier.Forward(c, FourierOptions.NoScaling);
                for (int i = 0; i < n; i++) c[i] /= scale;
                if (real) Array.Resize(ref c, n / 2);
            }
            else
            {
                Fourier.Inverse(c, FourierOptions.NoScaling);
            }
            Write(FromComplex(c), true);
            Delta = 1.0 / (n * Delta);
        }

        /// <summary>Same transform for any length.</summary>
        public void Inplace_DFT(DirectionType direction)
        {
            Inplace_FFT(direction);
        }

        /// <summary>Forward transform of real data: N/2 complex bins from DC.</summary>
        public void Inplace_RealDFT()
        {
            if (m_complex) Inplace_Real();
            Inplace_FFT(DirectionType.Forward);
        }

        /// <summary>Inverse of Inplace_RealDFT: N/2 bins (hermitian) back to 2*N/2 (+1 if odd) real points.</summary>
        public void Inplace_InverseRealDFT(bool odd)
        {
            NComplex[] h = ReadComplex();
            int n = h.Length * 2 + (odd ? 1 : 0);
            NComplex[] full = new NComplex[n];
            for (int k = 0; k < h.Length; k++)
            {
                full[k] = h[k];
                if (k > 0) full[n - k] = NComplex.Conjugate(h[k]);
            }
            Fourier.Inverse(full, FourierOptions.NoScaling);
            Write(full.Select(c => c.Real).ToArray(), false);
            Delta = 1.0 / (n * Delta);
        }

        /// <summary>Hermitian half spectrum (re, im) to full complex spectrum.</summary>
        public void Inplace_Reconstruct(bool odd)
        {
            NComplex[] h = ReadComplex();
            int n = h.Length * 2 + (odd ? 1 : 0);
            NComplex[] full = new NComplex[n];
            for (int k = 0; k < h.Length; k++)
            {
                full[k] = h[k];
                if (k > 0) full[n - k] = NComplex.Conjugate(h[k]);
            }
            Write(FromComplex(full), true);
        }

        /// <summary>Real signal to its analytic signal x + j*hilbert(x).</summary>
        public void Inplace_Analytic()
        {
            if (m_complex) Inplace_Real();
            int n = m_points;
            NComplex[] c = ReadComplex();
            Fourier.Forward(c, FourierOptions.NoScaling);
            for (int k = 1; k < n; k++)
            {
                if (k < (n + 1) / 2) c[k] *= 2;
                else if (!(n % 2 == 0 && k == n / 2)) c[k] = 0;
            }
            Fourier.Inverse(c, FourierOptions.NoScaling);
            for (int i = 0; i < n; i++) c[i] /= n;
            Write(FromComplex(c), true);
        }

        /// <summary>Hilbert transform of real data (the imaginary part of the analytic signal).</summary>
        public void Inplace_Hilbert()
        {
            Inplace_Analytic();
            Inplace_Imaginary();
        }

        /// <summary>DCT-II (forward, orthonormal) or its inverse.</summary>
        public void Inplace_DCT(DctType flags)
        {
            double[] x = Read();
            int n = x.Length;
            double[] y = new double[n];
            for (int k = 0; k < n; k++)
            {
                double s = 0;
                for (int i = 0; i < n; i++)
                {
                    s += flags == DctType.Forward
                        ? x[i] * Math.Cos(Math.PI * (i + 0.5) * k / n)
                        : x[i] * Math.Cos(Math.PI * (k + 0.5) * i / n) * (i == 0 ? Math.Sqrt(1.0 / n) : Math.Sqrt(2.0 / n));
                }
                y[k] = flags == DctType.Forward ? s * (k == 0 ? Math.Sqrt(1.0 / n) : Math.Sqrt(2.0 / n)) : s;
            }
            Write(y, m_points, m_complex);
        }

        #endregion

        #region Calculus and phase

        public void Inplace_Differentiate()
        {
            double[][] p = ReadPoints();
            double[][] q = new double[p.Length][];
            for (int i = 0; i < p.Length; i++)
            {
                q[i] = new double[p[i].Length];
                int a = Math.Max(0, i - 1), b = Math.Min(p.Length - 1, i + 1);
                for (int j = 0; j < q[i].Length; j++) q[i][j] = b > a ? (p[b][j] - p[a][j]) / ((b - a) * Delta) : 0.0;
            }
            WritePoints(q);
        }

        /// <summary>Running trapezoidal integral.</summary>
        public void Inplace_Integrate()
        {
            double[][] p = ReadPoints();
            double[][] q = new double[p.Length][];
            for (int i = 0; i < p.Length; i++)
            {
                q[i] = new double[p[i].Length];
                for (int j = 0; j < q[i].Length; j++) q[i][j] = i == 0 ? 0.0 : q[i - 1][j] + 0.5 * (p[i][j] + p[i - 1][j]) * Delta;
            }
            WritePoints(q);
        }

        /// <summary>Removes 2*pi jumps from a phase trace (radians).</summary>
        public void Inplace_Unwrap()
        {
            double[] v = Read();
            double shift = 0;
            for (int i = 1; i < v.Length; i++)
            {
                double d = v[i] + shift - v[i - 1];
                shift -= 2 * Math.PI * Math.Round(d / (2 * Math.PI));
                v[i] += shift;
            }
            Write(v, m_points, m_complex);
        }

        /// <summary>Unwraps, judging each jump against the mean step of the last wnd_len points.</summary>
        public void Inplace_UnwrapWindow(int wnd_len)
        {
            double[] v = Read();
            double[] o = (double[])v.Clone();
            for (int i = 1; i < v.Length; i++)
            {
                int a = Math.Max(1, i - wnd_len);
                double slope = 0;
                for (int j = a; j < i; j++) slope += v[j] - v[j - 1];
                slope = i > a ? slope / (i - a) : 0;
                double expect = v[i - 1] + slope;
                v[i] = o[i] - 2 * Math.PI * Math.Round((o[i] - expect) / (2 * Math.PI));
            }
            Write(v, m_points, m_complex);
        }

        /// <summary>Keeps only points at a crossing of level (rising or falling): 1 there, 0 elsewhere.</summary>
        public void Inplace_Edge(EdgeType flags, double level)
        {
            double[] v = Read();
            double[] e = new double[v.Length];
            for (int i = 1; i < v.Length; i++)
            {
                bool rise = v[i - 1] < level && v[i] >= level;
                bool fall = v[i - 1] > level && v[i] <= level;
                e[i] = (flags == EdgeType.Rising ? rise : fall) ? 1.0 : 0.0;
            }
            Write(e, m_points, m_complex);
        }

        #endregion

        #region Polynomials (coefficients in ascending powers)

        public void Inplace_PolyDifferentiate()
        {
            double[] c = Read();
            double[] d = new double[Math.Max(1, c.Length - 1)];
            for (int i = 1; i < c.Length; i++) d[i - 1] = i * c[i];
            Write(d, false);
        }

        /// <summary>Real coefficients to their complex roots.</summary>
        public void Inplace_PolyRoots()
        {
            Write(FromComplex(FindRoots.Polynomial(Read())), true);
        }

        /// <summary>Complex roots to the (complex) coefficients of the monic polynomial with those zeros.</summary>
        public void Inplace_PolyZerosToCoefs()
        {
            NComplex[] z = ReadComplex();
            NComplex[] c = { NComplex.One };
            foreach (NComplex r in z)
            {
                NComplex[] n = new NComplex[c.Length + 1];
                for (int i = 0; i < c.Length; i++)
                {
                    n[i] -= r * c[i];
                    n[i + 1] += c[i];
                }
                c = n;
            }
            Write(FromComplex(c), true);
        }

        #endregion

        #region Binary (result in this vector)

        void Combine(DspVector a, DspVector b, Func<NComplex, NComplex, NComplex> f, Func<double, double, double> g)
        {
            bool complex = a.m_complex || b.m_complex;
            int n = Math.Min(a.m_points, b.m_points);
            if (complex)
            {
                NComplex[] x = a.ReadComplex(), y = b.ReadComplex(), z = new NComplex[n];
                for (int i = 0; i < n; i++) z[i] = f(x[i], y[i]);
                Write(FromComplex(z), true);
            }
            else
            {
                double[] x = Of(a), y = Of(b), z = new double[n];
                for (int i = 0; i < n; i++) z[i] = g(x[i], y[i]);
                Write(z, false);
            }
        }

        public void Binary_Add(DspVector source1, DspVector source2) { Combine(source1, source2, (x, y) => x + y, (x, y) => x + y); }
        public void Binary_Subtract(DspVector source1, DspVector source2) { Combine(source1, source2, (x, y) => x - y, (x, y) => x - y); }
        public void Binary_Multiply(DspVector source1, DspVector source2) { Combine(source1, source2, (x, y) => x * y, (x, y) => x * y); }
        public void Binary_Divide(DspVector source1, DspVector source2) { Combine(source1, source2, (x, y) => x / y, (x, y) => x / y); }
        public void Binary_ConjugateMultiply(DspVector source1, DspVector source2) { Combine(source1, source2, (x, y) => x * NComplex.Conjugate(y), (x, y) => x * y); }
        public void Binary_Max(DspVector source1, DspVector source2) { Combine(source1, source2, (x, y) => x.Magnitude >= y.Magnitude ? x : y, Math.Max); }
        public void Binary_Min(DspVector source1, DspVector source2) { Combine(source1, source2, (x, y) => x.Magnitude <= y.Magnitude ? x : y, Math.Min); }

        /// <summary>this = source1 + scale * (source2 - source1): one step of a running average.</summary>
        public void Binary_AverageAdd(DspVector source1, DspVector source2, double scale)
        {
            Combine(source1, source2, (x, y) => x + scale * (y - x), (x, y) => x + scale * (y - x));
        }

        /// <summary>Real parts from source1, imaginary parts from source2.</summary>
        public void Binary_RealImagToComplex(DspVector source1, DspVector source2)
        {
            double[] re = Of(source1), im = Of(source2);
            int n = Math.Min(re.Length, im.Length);
            double[] z = new double[2 * n];
            for (int i = 0; i < n; i++) { z[2 * i] = re[i]; z[2 * i + 1] = im[i]; }
            Write(z, n, true);
        }

        /// <summary>Alternates the points of source1 and source2.</summary>
        public void Binary_Interleave(DspVector source1, DspVector source2)
        {
            double[][] a = source1.ReadPoints(), b = source2.ReadPoints();
            int n = Math.Min(a.Length, b.Length);
            List<double[]> p = new List<double[]>();
            for (int i = 0; i < n; i++) { p.Add(a[i]); p.Add(b[i]); }
            m_complex = source1.m_complex;
            WritePoints(p.ToArray());
        }

        /// <summary>Product of two polynomials (coefficient convolution).</summary>
        public void Binary_PolyMultiply(DspVector source1, DspVector source2)
        {
            NComplex[] a = source1.ReadComplex(), b = source2.ReadComplex();
            NComplex[] c = new NComplex[Math.Max(0, a.Length + b.Length - 1)];
            for (int i = 0; i < a.Length; i++)
                for (int j = 0; j < b.Length; j++) c[i + j] += a[i] * b[j];
            if (source1.m_complex || source2.m_complex) Write(FromComplex(c), true);
            else Write(c.Select(x => x.Real).ToArray(), false);
        }

        /// <summary>Sum of source1[i] * source2[i] as one point.</summary>
        public void Binary_DotProduct(DspVector source1, DspVector source2)
        {
            NComplex[] a = source1.ReadComplex(), b = source2.ReadComplex();
            NComplex s = 0;
            for (int i = 0; i < Math.Min(a.Length, b.Length); i++) s += a[i] * b[i];
            WriteScalar(s, source1.m_complex || source2.m_complex);
        }

        /// <summary>Second derivatives of the cubic spline through x = source1, y = source2.</summary>
        public void Binary_CubicSpline2D(DspVector source1, DspVector source2, double left, double right, CubicSplineType ltype, CubicSplineType rtype)
        {
            double[] x = Of(source1), y = Of(source2);
            int n = Math.Min(x.Length, y.Length);
            double[] y2 = new double[n], u = new double[n];
            if (ltype == CubicSplineType.FirstDerivative && n > 1)
            {
                y2[0] = -0.5;
                u[0] = (3.0 / (x[1] - x[0])) * ((y[1] - y[0]) / (x[1] - x[0]) - left);
            }
            for (int i = 1; i < n - 1; i++)
            {
                double sig = (x[i] - x[i - 1]) / (x[i + 1] - x[i - 1]);
                double p = sig * y2[i - 1] + 2.0;
                y2[i] = (sig - 1.0) / p;
                u[i] = (y[i + 1] - y[i]) / (x[i + 1] - x[i]) - (y[i] - y[i - 1]) / (x[i] - x[i - 1]);
                u[i] = (6.0 * u[i] / (x[i + 1] - x[i - 1]) - sig * u[i - 1]) / p;
            }
            double qn = 0, un = 0;
            if (rtype == CubicSplineType.FirstDerivative && n > 1)
            {
                qn = 0.5;
                un = (3.0 / (x[n - 1] - x[n - 2])) * (right - (y[n - 1] - y[n - 2]) / (x[n - 1] - x[n - 2]));
            }
            if (n > 1)
            {
                y2[n - 1] = (un - qn * u[n - 2]) / (qn * y2[n - 2] + 1.0);
                for (int k = n - 2; k >= 0; k--) y2[k] = y2[k] * y2[k + 1] + u[k];
            }
            Write(y2, false);
        }

        #endregion

        #region Create (fills the current Points)

        public void Create_Line(double slope, double intercept)
        {
            double[] v = new double[m_points];
            for (int i = 0; i < v.Length; i++) v[i] = intercept + slope * i * Delta;
            Write(v, false);
        }

        public void Create_Cosine(double frequency, double phase)
        {
            double[] v = new double[m_points];
            for (int i = 0; i < v.Length; i++) v[i] = Math.Cos(2 * Math.PI * frequency * i * Delta + phase);
            Write(v, false);
        }

        public void Create_ComplexExponential(double frequency, double phase)
        {
            NComplex[] c = new NComplex[m_points];
            for (int i = 0; i < c.Length; i++) c[i] = NComplex.FromPolarCoordinates(1.0, 2 * Math.PI * frequency * i * Delta + phase);
            Write(FromComplex(c), true);
        }

        public void Create_Random(RandType type)
        {
            Random r = new Random();
            double[] v = new double[m_points * Width];
            for (int i = 0; i < v.Length; i++)
            {
                v[i] = type == RandType.Gaussian
                    ? Math.Sqrt(-2 * Math.Log(1 - r.NextDouble())) * Math.Cos(2 * Math.PI * r.NextDouble())
                    : r.NextDouble();
            }
            Write(v, m_points, m_complex);
        }

        /// <summary>Windowed-sinc FIR of Points taps; f0 (and f0+extra for band filters) as a fraction of the sample rate.</summary>
        public void Create_Fir(FirFilterType shape, double f0, double extra)
        {
            int n = m_points;
            double m = (n - 1) / 2.0;
            Func<double, double, double> lp = (fc, t) => t == 0 ? 2 * fc : Math.Sin(2 * Math.PI * fc * t) / (Math.PI * t);
            double[] h = new double[n];
            for (int i = 0; i < n; i++)
            {
                double t = i - m;
                double d = t == 0 ? 1 : 0;
                switch (shape)
                {
                    case FirFilterType.HighPass: h[i] = d - lp(f0, t); break;
                    case FirFilterType.BandPass: h[i] = lp(f0 + extra, t) - lp(f0, t); break;
                    case FirFilterType.BandStop: h[i] = d - (lp(f0 + extra, t) - lp(f0, t)); break;
                    default: h[i] = lp(f0, t); break;
                }
                h[i] *= DspWindows.Shape(WindowType.Hamming, n > 1 ? (double)i / (n - 1) : 0.5);
            }
            Write(h, false);
        }

        /// <summary>FIR of Points taps: Hilbert transformer or differentiator.</summary>
        public void Create_Fir2(Fir2FilterType shape)
        {
            int n = m_points;
            double m = (n - 1) / 2.0;
            double[] h = new double[n];
            for (int i = 0; i < n; i++)
            {
                double t = i - m;
                if (shape == Fir2FilterType.Hilbert) h[i] = t == 0 ? 0 : (1 - Math.Cos(Math.PI * t)) / (Math.PI * t);
                else h[i] = t == 0 ? 0 : Math.Cos(Math.PI * t) / t;
                h[i] *= DspWindows.Shape(WindowType.Hamming, n > 1 ? (double)i / (n - 1) : 0.5);
            }
            Write(h, false);
        }

        /// <summary>Interpolation kernel of Points taps for the resamplers.</summary>
        public void Create_Resample(ResampleType type)
        {
            int n = m_points;
            double[] h = new double[n];
            for (int i = 0; i < n; i++) h[i] = Kernel(type, 2.0 * i / Math.Max(1, n - 1) - 1.0, n);
            Write(h, false);
        }

        public void Create_ResampleCosine(DspVector source)
        {
            Points = source.m_points;
            Create_Resample(ResampleType.Cosine);
        }

        public void Create_ResamplePowerCosine(DspVector source)
        {
            Points = source.m_points;
            Create_Resample(ResampleType.PowerCosine);
        }

        static double Kernel(ResampleType type, double u, int taps)
        {
            double half = Math.Max(1, taps / 2.0);
            double t = u * half;
            double sinc = t == 0 ? 1 : Math.Sin(Math.PI * t) / (Math.PI * t);
            switch (type)
            {
                case ResampleType.Linear: return Math.Max(0, 1 - Math.Abs(t));
                case ResampleType.PowerCosine: return sinc * Math.Pow(Math.Cos(Math.PI * u / 2), 2);
                default: return sinc * Math.Cos(Math.PI * u / 2);
            }
        }

        #endregion

        #region Filters

        /// <summary>
        /// FIR over state (earlier input) followed by source; the output has source's points; state keeps the
        /// last taps-1 input points afterwards.
        /// </summary>
        void Fir(DspVector source, double[] h, DspVector state, int deci)
        {
            bool complex = source.m_complex;
            int w = complex ? 2 : 1;
            int hist = h.Length - 1;
            double[] s = Of(source);
            double[] prev = state != null && state.m_points > 0 ? Of(state) : new double[0];
            double[] x = new double[hist * w + s.Length];
            int have = Math.Min(prev.Length, hist * w);
            Array.Copy(prev, prev.Length - have, x, hist * w - have, have);
            Array.Copy(s, 0, x, hist * w, s.Length);
            int n = source.m_points;
            int outPts = (n + deci - 1) / deci;
            double[] y = new double[outPts * w];
            for (int o = 0; o < outPts; o++)
            {
                int i = o * deci;
                for (int c = 0; c < w; c++)
                {
                    double acc = 0;
                    for (int k = 0; k < h.Length; k++) acc += h[k] * x[(i + hist - k) * w + c];
                    y[o * w + c] = acc;
                }
            }
            if (state != null && hist > 0)
            {
                double[] tail = new double[hist * w];
                Array.Copy(x, x.Length - hist * w, tail, 0, hist * w);
                state.Write(tail, hist, complex);
            }
            Write(y, outPts, complex);
        }

        static double[] Mirror(double[] half, bool odd, bool anti)
        {
            int n = half.Length;
            int len = odd ? 2 * n - 1 : 2 * n;
            double[] h = new double[len];
            for (int i = 0; i < n; i++)
            {
                h[i] = half[i];
                h[len - 1 - i] = anti ? -half[i] : half[i];
            }
            return h;
        }

        public void DigFilter_Fir(DspVector source, DspVector coef, DspVector state)
        {
            Fir(source, Of(coef), state, 1);
        }

        /// <summary>Symmetric FIR from half its taps (the last one is the centre when odd); anti gives odd symmetry.</summary>
        public void DigFilter_SymFir(DspVector source, DspVector coef, bool odd, bool anti, DspVector state)
        {
            Fir(source, Mirror(Of(coef), odd, anti), state, 1);
        }

        public void DigFilter_SymFirDecimate(DspVector source, DspVector coef, bool odd, bool anti, int deci, DspVector state)
        {
            Fir(source, Mirror(Of(coef), odd, anti), state, Math.Max(1, deci));
        }

        /// <summary>Keeps every deci-th point (state not needed).</summary>
        public void DigFilter_Decimate(DspVector source, int deci, DspVector state)
        {
            Fir(source, new double[] { 1.0 }, null, Math.Max(1, deci));
            Delta = source.Delta * Math.Max(1, deci);
        }

        /// <summary>The hardware's own filtering is already in the data: a copy.</summary>
        public void DigFilter_HwFilter(DspVector source, HwFilterType type, DspVector state)
        {
            Misc_Copy(source);
        }

        /// <summary>Resamples source by ratio (output rate / input rate) with the given kernel taps.</summary>
        public void DigFilter_Resample(DspVector source, ResampleLookupType flags, DspVector coef, double ratio, DspVector state)
        {
            Resample(source, ratio, Of(coef));
        }

        public void DigFilter_Resample2(DspVector source, ResampleLookupType flags, ResampleType type, double ratio, DspVector state)
        {
            double[] k = new double[17];
            for (int i = 0; i < k.Length; i++) k[i] = Kernel(type, 2.0 * i / (k.Length - 1) - 1.0, k.Length);
            Resample(source, ratio, k);
        }

        void Resample(DspVector source, double ratio, double[] kernel)
        {
            bool complex = source.m_complex;
            int w = complex ? 2 : 1;
            double[] x = Of(source);
            int n = source.m_points;
            int outPts = ratio > 0 ? (int)Math.Floor(n * ratio) : 0;
            int taps = Math.Max(2, kernel.Length);
            double half = taps / 2.0;
            double[] y = new double[outPts * w];
            for (int o = 0; o < outPts; o++)
            {
                double pos = o / ratio;
                int i0 = (int)Math.Floor(pos);
                double sum = 0;
                double[] acc = new double[w];
                for (int i = i0 - (int)half + 1; i <= i0 + (int)half; i++)
                {
                    if (i < 0 || i >= n) continue;
                    double u = (i - pos) / half;
                    if (Math.Abs(u) > 1) continue;
                    double g = Lookup(kernel, u);
                    sum += g;
                    for (int c = 0; c < w; c++) acc[c] += g * x[i * w + c];
                }
                for (int c = 0; c < w; c++) y[o * w + c] = sum != 0 ? acc[c] / sum : 0;
            }
            Write(y, outPts, complex);
            Delta = source.Delta / ratio;
        }

        static double Lookup(double[] k, double u)
        {
            double p = (u + 1) / 2 * (k.Length - 1);
            int i = Math.Max(0, Math.Min(k.Length - 2, (int)Math.Floor(p)));
            double f = p - i;
            return k[i] * (1 - f) + k[i + 1] * f;
        }

        #endregion

        #region High level

        /// <summary>Averages source into this vector (count = averages so far including this one).</summary>
        public void HighLevel_Average(DspVector source, DspVector tmp, AverageType type, int count, int total, double weight, double exp_count)
        {
            if (count <= 1 || m_points != source.m_points)
            {
                Misc_Copy(source);
                return;
            }
            double n = type == AverageType.Exponential ? Math.Min(count, Math.Max(1, exp_count)) : count;
            switch (type)
            {
                case AverageType.Maximum: Binary_Max(this, source); break;
                case AverageType.Minimum: Binary_Min(this, source); break;
                case AverageType.Rms:
                    Combine(this, source, (a, b) => NComplex.Sqrt((a * a * (n - 1) + b * b) / n),
                        (a, b) => Math.Sqrt((a * a * (n - 1) + b * b) / n));
                    break;
                default: Binary_AverageAdd(this, source, 1.0 / n); break;
            }
        }

        /// <summary>Cross-correlation r[k] = sum source1[i+k] * conj(source2[i]) for lags 0..pts-1.</summary>
        public void HighLevel_Correlate(DspVector source1, DspVector source2, DspVector tmp, int pts, bool zoom)
        {
            NComplex[] a = source1.ReadComplex(), b = source2.ReadComplex();
            NComplex[] r = new NComplex[Math.Max(0, pts)];
            for (int k = 0; k < r.Length; k++)
                for (int i = 0; i + k < a.Length && i < b.Length; i++) r[k] += a[i + k] * NComplex.Conjugate(b[i]);
            if (source1.m_complex || source2.m_complex) Write(FromComplex(r), true);
            else Write(r.Select(c => c.Real).ToArray(), false);
        }

        /// <summary>
        /// Spectrum of source: fft_len points (zero padded), windowed over fft_len*fft_ratio points with amplitude
        /// correction; Magnitude, Power or Complex output by control.
        /// </summary>
        public void HighLevel_FFT(DspVector source, int fft_len, double fft_ratio, WindowType wnd, DftControlType control)
        {
            Misc_Copy(source);
            int wl = fft_ratio > 0 ? (int)Math.Round(fft_len * Math.Min(1.0, fft_ratio)) : fft_len;
            if (m_points > wl) Points = wl;
            Inplace_Window(wnd, WindowCorrType.Amptd);
            Inplace_ZeroPad2(fft_len);
            Inplace_FFT(DirectionType.Forward);
            if (control == DftControlType.Magnitude) Inplace_Magnitude();
            else if (control == DftControlType.Power) Inplace_MagnitudeSquared();
        }

        public void HighLevel_Resample(DspVector source1, DspVector tmp, DspResampleCoef coef, DspResampleState state)
        {
            double[] k = new double[Math.Max(2, coef.Taps)];
            for (int i = 0; i < k.Length; i++) k[i] = Kernel(ResampleType.Cosine, 2.0 * i / (k.Length - 1) - 1.0, k.Length);
            Resample(source1, coef.Ratio, k);
        }

        /// <summary>Adds amp*cos(2 pi freq t + phase) (complex: amp*exp(j(...))) to the data.</summary>
        public void Inplace_AddCosine(AddCosType flags, double freq, double amp, double phase)
        {
            double[] v = Read();
            for (int i = 0; i < m_points; i++)
            {
                double a = 2 * Math.PI * freq * i * Delta + phase;
                if (m_complex)
                {
                    v[2 * i] += amp * Math.Cos(a);
                    v[2 * i + 1] += amp * Math.Sin(a);
                }
                else
                {
                    v[i] += amp * Math.Cos(a);
                }
            }
            Write(v, m_points, m_complex);
        }

        #endregion

        #region Misc

        public void Misc_Copy(DspVector source)
        {
            double[] v = Of(source);
            Delta = source.Delta;
            Write(v, source.m_points, source.m_complex);
        }

        public void Misc_Append(DspVector source)
        {
            double[] a = Read(), b = Of(source);
            Write(a.Concat(b).ToArray(), m_points + source.m_points, m_complex);
        }

        /// <summary>Index of the first value differing from source by more than delta, or -1 when all match.</summary>
        public int Misc_Compare(DspVector source, double delta)
        {
            double[] a = Read(), b = Of(source);
            if (a.Length != b.Length) return Math.Min(a.Length, b.Length);
            for (int i = 0; i < a.Length; i++)
            {
                if (Math.Abs(a[i] - b[i]) > delta) return i;
            }
            return -1;
        }

        /// <summary>y at new_x from the table (x, y), linear or cubic spline (y2d: second derivatives).</summary>
        public void Misc_Interpolate(DspVector new_x, DspVector x, DspVector y, DspVector y2d, InterpType flags)
        {
            double[] nx = Of(new_x), xs = Of(x), ys = Of(y);
            double[] d2 = flags == InterpType.CubicSpline && y2d != null ? Of(y2d) : null;
            int n = Math.Min(xs.Length, ys.Length);
            double[] r = new double[nx.Length];
            for (int i = 0; i < nx.Length; i++)
            {
                double t = nx[i];
                if (n == 0) { r[i] = 0; continue; }
                if (n == 1) { r[i] = ys[0]; continue; }
                int hi = Array.BinarySearch(xs, 0, n, t);
                if (hi < 0) hi = ~hi;
                hi = Math.Max(1, Math.Min(n - 1, hi));
                int lo = hi - 1;
                double h = xs[hi] - xs[lo];
                double a = (xs[hi] - t) / h, b = (t - xs[lo]) / h;
                r[i] = a * ys[lo] + b * ys[hi];
                if (d2 != null && d2.Length >= n)
                {
                    r[i] += ((a * a * a - a) * d2[lo] + (b * b * b - b) * d2[hi]) * h * h / 6.0;
                }
            }
            Write(r, false);
        }

        public int Misc_Version()
        {
            return 1;
        }

        #endregion

        #region Statistics (one point in this vector)

        void WriteScalar(NComplex v, bool complex)
        {
            if (complex) Write(new[] { v.Real, v.Imaginary }, 1, true);
            else Write(new[] { v.Real }, 1, false);
        }

        void WriteScalar(double v) { Write(new[] { v }, 1, false); }

        static double[] Real(DspVector s) => s.m_complex ? s.ReadComplex().Select(c => c.Magnitude).ToArray() : Of(s);

        public void Stat_Sum(DspVector source)
        {
            NComplex[] c = source.ReadComplex();
            NComplex s = 0;
            foreach (NComplex v in c) s += v;
            WriteScalar(s, source.m_complex);
        }

        public void Stat_Mean(DspVector source)
        {
            NComplex[] c = source.ReadComplex();
            NComplex s = 0;
            foreach (NComplex v in c) s += v;
            WriteScalar(c.Length > 0 ? s / c.Length : 0, source.m_complex);
        }

        public void Stat_Max(DspVector source) { double[] v = Real(source); WriteScalar(v.Length > 0 ? v.Max() : double.NaN); }
        public void Stat_Min(DspVector source) { double[] v = Real(source); WriteScalar(v.Length > 0 ? v.Min() : double.NaN); }

        public void Stat_Median(DspVector source)
        {
            double[] v = Real(source).OrderBy(x => x).ToArray();
            int n = v.Length;
            WriteScalar(n == 0 ? double.NaN : n % 2 == 1 ? v[n / 2] : 0.5 * (v[n / 2 - 1] + v[n / 2]));
        }

        public void Stat_MagSquareSum(DspVector source)
        {
            WriteScalar(source.ReadComplex().Sum(c => c.Real * c.Real + c.Imaginary * c.Imaginary));
        }

        public void Stat_RMS(DspVector source)
        {
            NComplex[] c = source.ReadComplex();
            WriteScalar(c.Length > 0 ? Math.Sqrt(c.Sum(v => v.Real * v.Real + v.Imaginary * v.Imaginary) / c.Length) : 0);
        }

        static double Moment(double[] v, int k)
        {
            double m = v.Average();
            return v.Sum(x => Math.Pow(x - m, k)) / v.Length;
        }

        public void Stat_PopVariance(DspVector source) { double[] v = Real(source); WriteScalar(v.Length > 0 ? Moment(v, 2) : 0); }
        public void Stat_PopStdDev(DspVector source) { double[] v = Real(source); WriteScalar(v.Length > 0 ? Math.Sqrt(Moment(v, 2)) : 0); }
        public void Stat_SampleVariance(DspVector source) { double[] v = Real(source); WriteScalar(v.Length > 1 ? Moment(v, 2) * v.Length / (v.Length - 1) : 0); }
        public void Stat_SampleStdDev(DspVector source) { double[] v = Real(source); WriteScalar(v.Length > 1 ? Math.Sqrt(Moment(v, 2) * v.Length / (v.Length - 1)) : 0); }
        public void Stat_Skew(DspVector source) { double[] v = Real(source); WriteScalar(v.Length > 0 ? Moment(v, 3) / Math.Pow(Moment(v, 2), 1.5) : 0); }
        public void Stat_Excess(DspVector source) { double[] v = Real(source); WriteScalar(v.Length > 0 ? Moment(v, 4) / Math.Pow(Moment(v, 2), 2) - 3 : 0); }
        public void Stat_GeometricMean(DspVector source) { double[] v = Real(source); WriteScalar(v.Length > 0 ? Math.Exp(v.Average(Math.Log)) : 0); }
        public void Stat_HarmonicMean(DspVector source) { double[] v = Real(source); WriteScalar(v.Length > 0 ? v.Length / v.Sum(x => 1.0 / x) : 0); }

        /// <summary>Counts of source values in points bins of width delta from start.</summary>
        public void Stat_Histogram(DspVector source, double start, double delta, int points)
        {
            double[] h = new double[Math.Max(0, points)];
            foreach (double x in Real(source))
            {
                int b = (int)Math.Floor((x - start) / delta);
                if (b >= 0 && b < h.Length) h[b]++;
            }
            Write(h, false);
            Delta = delta;
        }

        /// <summary>Least-squares line through (i*Delta, source[i]): two points, slope then intercept.</summary>
        public void Stat_LinearRegression(DspVector source)
        {
            double[] y = Real(source);
            double[] x = Enumerable.Range(0, y.Length).Select(i => i * source.Delta).ToArray();
            Fit(x, y);
        }

        /// <summary>Least-squares line through the complex points (x = re, y = im): slope then intercept.</summary>
        public void Stat_LinearRegression2(DspVector source)
        {
            NComplex[] c = source.ReadComplex();
            Fit(c.Select(v => v.Real).ToArray(), c.Select(v => v.Imaginary).ToArray());
        }

        void Fit(double[] x, double[] y)
        {
            int n = x.Length;
            double sx = x.Sum(), sy = y.Sum(), sxx = x.Sum(v => v * v), sxy = 0;
            for (int i = 0; i < n; i++) sxy += x[i] * y[i];
            double d = n * sxx - sx * sx;
            double slope = d != 0 ? (n * sxy - sx * sy) / d : 0;
            double icpt = n > 0 ? (sy - slope * sx) / n : 0;
            Write(new[] { slope, icpt }, 2, false);
        }

        /// <summary>Value at x of the polynomial whose coefficients (ascending) are in source.</summary>
        public void Stat_PolyEvaluate(DspVector source, double x)
        {
            NComplex[] c = source.ReadComplex();
            NComplex s = 0;
            for (int i = c.Length - 1; i >= 0; i--) s = s * x + c[i];
            WriteScalar(s, source.m_complex);
        }

        public void Stat_PolyRoots(DspVector source)
        {
            Write(FromComplex(FindRoots.Polynomial(Of(source))), true);
        }

        /// <summary>One real root near guess (Newton).</summary>
        public void Stat_PolySolve(DspVector source, double guess)
        {
            double[] c = Of(source);
            double x = guess;
            for (int it = 0; it < 100; it++)
            {
                double p = 0, dp = 0;
                for (int i = c.Length - 1; i >= 0; i--) { dp = dp * x + p; p = p * x + c[i]; }
                if (dp == 0) break;
                double step = p / dp;
                x -= step;
                if (Math.Abs(step) < 1e-14 * Math.Max(1, Math.Abs(x))) break;
            }
            WriteScalar(x);
        }

        /// <summary>One complex root near the guess (Newton).</summary>
        public void Stat_PolyComplexSolve(DspVector source, double guess_re, double guess_im)
        {
            NComplex[] c = source.ReadComplex();
            NComplex x = new NComplex(guess_re, guess_im);
            for (int it = 0; it < 100; it++)
            {
                NComplex p = 0, dp = 0;
                for (int i = c.Length - 1; i >= 0; i--) { dp = dp * x + p; p = p * x + c[i]; }
                if (dp == NComplex.Zero) break;
                NComplex step = p / dp;
                x -= step;
                if (step.Magnitude < 1e-14 * Math.Max(1, x.Magnitude)) break;
            }
            WriteScalar(x, true);
        }

        /// <summary>Largest (or smallest) value of source near loc (loc &lt; 0: anywhere): two points, index then value.</summary>
        public void Stat_Peak(DspVector source, PeakType flags, int loc)
        {
            double[] v = Real(source);
            int best = -1;
            for (int i = 0; i < v.Length; i++)
            {
                if (best < 0 || (flags == PeakType.Min ? v[i] < v[best] : v[i] > v[best])) best = i;
            }
            Write(new[] { best, best >= 0 ? v[best] : double.NaN }, 2, false);
        }

        #endregion

        #region Unary (from source into this vector)

        public void Unary_Mag(DspVector source)
        {
            Misc_Copy(source);
            Inplace_Magnitude();
        }

        public void Unary_SquareRoot(DspVector source)
        {
            Misc_Copy(source);
            Inplace_SquareRoot();
        }

        public void Unary_SubVector(DspVector source, int start, int pts)
        {
            double[] v = Of(source);
            int w = source.m_complex ? 2 : 1;
            int n = Math.Max(0, Math.Min(pts, source.m_points - start));
            double[] s = new double[n * w];
            Array.Copy(v, start * w, s, 0, n * w);
            Delta = source.Delta;
            Write(s, n, source.m_complex);
        }

        #endregion
    }
}
