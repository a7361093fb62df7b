// Stand-in for the analyzer platform's FFT sweep processor (Agilent.SA.GPSA FftSweepProcessor): turns IQ (interleaved
// float I,Q in volts into 50 ohm) into spectrum traces in dBm, with the window, RBW, span and points of an FftSweepSpec.
// The traces are the stand-in trace class Agilent.SA.Types.Spectrum (stubs/Sweep/Spectrum.cs).
using System;
using Agilent.SA.BackusDsp;
using Agilent.SA.Types;
using MathNet.Numerics.IntegralTransforms;

namespace Agilent.SA.GPSA
{
    using Complex = System.Numerics.Complex;

    public class FftSweepProcessor : IDisposable
    {
        private const double LoadOhms = 50.0;
        private const double FloorDbm = -300.0;

        private FftSweepSpec m_spec;
        private Spectrum[] m_traces;
        private double[] m_window;
        private Complex[] m_buffer;
        private double[] m_binPower;
        private double[][] m_average;

        public FftSweepProcessor(object arrManObserver) : this(arrManObserver, false)
        {
        }

        public FftSweepProcessor(object arrManObserver, bool simulate)
        {
        }

        public void AddParentArrayManagerObserver(object parentArrManObserver)
        {
        }

        /// <summary>Takes the plan and the traces the spectra go to (each over the plan's span, its own points).</summary>
        public void Setup(FftSweepSpec spec, Spectrum[] traces)
        {
            m_spec = spec;
            m_traces = traces ?? new Spectrum[0];
            m_window = null;
            int n = Math.Max(1, spec.fftLength);
            if (m_buffer == null || m_buffer.Length != n)
            {
                m_buffer = new Complex[n];
                m_binPower = new double[n];
            }
            m_average = new double[m_traces.Length][];
        }

        /// <summary>
        /// Spectrum of count floats (count/2 IQ pairs) from iq[offset]: the mean power of windows of spec.inpLength
        /// samples (half overlapped), each zero padded to spec.fftLength. The buckets of chunk (1-based, of
        /// spec.fftPerSpan across the span) get their detector's value in dBm, averaged as pass number pass (1
        /// starts anew) by the plan's average type, and no lower than floorDbm.
        /// </summary>
        public void Execute(float[] iq, int offset, int count, int chunk, int pass, double floorDbm)
        {
            if (m_spec == null || iq == null || offset < 0)
            {
                return;
            }
            FftSweepSpec s = m_spec;
            int n = m_binPower.Length;
            double binWidth = s.binWidth > 0 ? s.binWidth : s.sampleRate / n;
            int samples = Math.Max(0, Math.Min(count, iq.Length - offset)) / 2;
            if (samples == 0 || !(binWidth > 0))
            {
                return;
            }
            BinPowers(iq, offset, samples);
            int chunks = Math.Max(1, s.fftPerSpan);
            int c = Math.Min(Math.Max(chunk, 1), chunks);
            double chunkSpan = s.span / chunks;
            double chunkCentre = -s.span / 2.0 + (c - 0.5) * chunkSpan;
            FftInterpolator.DetectorKind kind = FftInterpolator.Kind(s.detector);

            for (int t = 0; t < m_traces.Length; t++)
            {
                Spectrum trace = m_traces[t];
                double[] y = trace != null ? trace.Y : null;
                if (y == null || y.Length == 0)
                {
                    continue;
                }
                int points = y.Length;
                if (m_average[t] == null || m_average[t].Length != points)
                {
                    m_average[t] = new double[points];
                }
                double step = points > 1 ? s.span / (points - 1) : 0.0;
                double half = Math.Abs(step) / 2.0 / binWidth;
                for (int b = 0; b < points; b++)
                {
                    double f = points > 1 ? -s.span / 2.0 + b * step : 0.0;
                    if (chunks > 1 && Math.Abs(f - chunkCentre) > chunkSpan / 2.0 * (1 + 1e-9))
                    {
                        continue;
                    }
                    double x = (f - chunkCentre) / binWidth + n / 2;
                    double p = Detect(x, half, kind);
                    double v = Average(m_average[t][b], p, pass, s.averageType);
                    m_average[t][b] = v;
                    double dbm = ToDbm(Unaverage(v, s.averageType));
                    y[b] = Math.Max(dbm, floorDbm);
                }
                trace.NumValidPoints = points;
            }
        }

        /// <summary>Mean bin powers in watts, centred (bin n/2 is DC), scaled so a tone reads its power.</summary>
        private void BinPowers(float[] iq, int offset, int samples)
        {
            int n = m_buffer.Length;
            int length = Math.Min(Math.Max(1, m_spec.inpLength), Math.Min(samples, n));
            if (m_window == null || m_window.Length != length)
            {
                m_window = DspWindows.Create(m_spec.window, length);
            }
            double sum = 0;
            foreach (double w in m_window)
            {
                sum += w;
            }
            double scale = 1.0 / (sum * sum * LoadOhms);
            Array.Clear(m_binPower, 0, n);
            int hop = Math.Max(1, length / 2);
            int windows = 0;
            for (int start = 0; start + length <= samples; start += hop)
            {
                Array.Clear(m_buffer, 0, n);
                for (int i = 0; i < length; i++)
                {
                    int at = offset + 2 * (start + i);
                    m_buffer[i] = new Complex(iq[at] * m_window[i], iq[at + 1] * m_window[i]);
                }
                Fourier.Forward(m_buffer, FourierOptions.NoScaling);
                for (int k = 0; k < n; k++)
                {
                    Complex v = m_buffer[(k + n - n / 2) % n];
                    m_binPower[k] += (v.Real * v.Real + v.Imaginary * v.Imaginary) * scale;
                }
                windows++;
            }
            for (int k = 0; k < n; k++)
            {
                m_binPower[k] /= Math.Max(1, windows);
            }
        }

        /// <summary>Detector over the bins within half of x; a bucket narrower than a bin interpolates at x.</summary>
        private double Detect(double x, double half, FftInterpolator.DetectorKind kind)
        {
            int n = m_binPower.Length;
            int first = Math.Max(0, (int)Math.Ceiling(x - half));
            int last = Math.Min(n - 1, (int)Math.Floor(x + half));
            if (last < first || kind == FftInterpolator.DetectorKind.Sample)
            {
                double xc = Math.Min(Math.Max(x, 0), n - 1);
                int i = Math.Min((int)Math.Floor(xc), n - 2);
                if (i < 0)
                {
                    return m_binPower[0];
                }
                double f = xc - i;
                return m_binPower[i] + f * (m_binPower[i + 1] - m_binPower[i]);
            }
            double result = kind == FftInterpolator.DetectorKind.Average ? 0.0 : m_binPower[first];
            for (int k = first; k <= last; k++)
            {
                double p = m_binPower[k];
                switch (kind)
                {
                    case FftInterpolator.DetectorKind.Average:
                        result += p;
                        break;
                    case FftInterpolator.DetectorKind.NegativePeak:
                        result = Math.Min(result, p);
                        break;
                    default:
                        result = Math.Max(result, p);
                        break;
                }
            }
            return kind == FftInterpolator.DetectorKind.Average ? result / (last - first + 1) : result;
        }

        /// <summary>Running average of pass n in the scale of the average type (dB, volts or watts).</summary>
        private static double Average(double previous, double power, int pass, AverageType type)
        {
            double v;
            switch (type)
            {
                case AverageType.Log:
                    v = ToDbm(power);
                    break;
                case AverageType.Voltage:
                    v = Math.Sqrt(power);
                    break;
                default:
                    v = power;
                    break;
            }
            if (pass <= 1)
            {
                return v;
            }
            switch (type)
            {
                case AverageType.Maximum:
                    return Math.Max(previous, v);
                case AverageType.Minimum:
                    return Math.Min(previous, v);
                default:
                    return previous + (v - previous) / pass;
            }
        }

        private static double Unaverage(double v, AverageType type)
        {
            switch (type)
            {
                case AverageType.Log:
                    return Math.Pow(10, (v - 30) / 10);
                case AverageType.Voltage:
                    return v * v;
                default:
                    return v;
            }
        }

        private static double ToDbm(double watts)
        {
            return watts > 0 ? Math.Max(FloorDbm, 10 * Math.Log10(watts) + 30) : FloorDbm;
        }

        public void Dispose()
        {
            m_buffer = null;
            m_binPower = null;
            m_average = null;
        }
    }
}
