// Stand-in for the analyzer's swept acquisition hardware (Agilent.SA.GPSA): the signal of an IQ text file, seen by a
// sweep. The file is the project's IQ text format: line 1 the sample interval in seconds, then one `I<tab or comma>Q`
// pair a line (or one value a line, I and Q interleaved), in volts into 50 ohm. Its centre is the RF where the run
// placed it (Agilent.Physics.InputSignal); traces are asked for at an offset from it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using MathNet.Numerics.IntegralTransforms;

namespace Agilent.SA.GPSA
{
    using Complex = System.Numerics.Complex;

    /// <summary>How buckets combine the spectrum bins (or samples) that fall inside them.</summary>
    internal enum BucketDetector
    {
        Peak,
        NegativePeak,
        Average,
        Sample,
    }

    /// <summary>An IQ file's samples and its power spectrum, and the swept traces made from them.</summary>
    internal sealed class FileSignal
    {
        private const double LoadOhms = 50.0;
        private const double FloorDbm = -200.0;
        private const int MaxFftLength = 1 << 20;

        private static readonly object s_cacheLock = new object();
        private static readonly Dictionary<string, FileSignal> s_cache = new Dictionary<string, FileSignal>();

        private readonly Complex[] m_samples;
        private double[] m_binPower;   // watts, in fftshift order: bin k is at (k - N/2) * fs / N
        private readonly Dictionary<double, double[]> m_filtered = new Dictionary<double, double[]>();
        private readonly Dictionary<Tuple<double, double>, double[]> m_tuned = new Dictionary<Tuple<double, double>, double[]>();

        private FileSignal(Complex[] samples, double sampleInterval, DateTime stamp)
        {
            m_samples = samples;
            SampleInterval = sampleInterval;
            Stamp = stamp;
        }

        public double SampleInterval { get; private set; }
        public int Length { get { return m_samples.Length; } }
        private DateTime Stamp { get; set; }

        /// <summary>Reads the file (or takes it from the cache while the file is unchanged).</summary>
        public static FileSignal Load(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                throw new FileNotFoundException("IQ file not found", path ?? string.Empty);
            }
            DateTime stamp = File.GetLastWriteTimeUtc(path);
            lock (s_cacheLock)
            {
                FileSignal cached;
                if (s_cache.TryGetValue(path, out cached) && cached.Stamp == stamp)
                {
                    return cached;
                }
            }
            FileSignal signal = Read(path, stamp);
            lock (s_cacheLock)
            {
                s_cache[path] = signal;
            }
            return signal;
        }

        /// <summary>The physics error of a file that Load() could not read.</summary>
        public static Agilent.Physics.PhysicsInformation LoadError(string path, Exception ex)
        {
            return new Agilent.Physics.PhysicsInformation(Agilent.Physics.PhysicsInformation.FileError,
                "Acquisition data file error", (path ?? string.Empty) + ": " + ex.Message);
        }

        private static FileSignal Read(string path, DateTime stamp)
        {
            char[] separators = { '\t', ',', ';', ' ' };
            var values = new List<double>();
            bool pairs = false;
            double interval = 0.0;
            bool first = true;
            foreach (string raw in File.ReadLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                if (first)
                {
                    interval = double.Parse(line, NumberStyles.Float, CultureInfo.InvariantCulture);
                    first = false;
                    continue;
                }
                string[] parts = line.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length >= 2)
                {
                    pairs = true;
                    values.Add(double.Parse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture));
                    values.Add(double.Parse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture));
                }
                else
                {
                    values.Add(double.Parse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture));
                }
            }
            if (!(interval > 0.0) || values.Count < 2)
            {
                throw new InvalidDataException("IQ file holds no samples or no sample interval: " + path);
            }
            // Without pairs a line holds one value: I and Q alternate.
            int n = values.Count / 2;
            var samples = new Complex[n];
            for (int i = 0; i < n; i++)
            {
                samples[i] = new Complex(values[2 * i], values[2 * i + 1]);
            }
            return new FileSignal(samples, interval, stamp);
        }

        /// <summary>Power in dBm of a power in watts.</summary>
        public static double ToDbm(double watts)
        {
            if (!(watts > 0.0))
            {
                return FloorDbm;
            }
            return Math.Max(FloorDbm, 10.0 * Math.Log10(watts * 1000.0));
        }

        /// <summary>Power of one sample in watts.</summary>
        private static double SamplePower(Complex v)
        {
            return (v.Real * v.Real + v.Imaginary * v.Imaginary) / LoadOhms;
        }

        /// <summary>
        /// The swept trace in dBm: point i at centre - span/2 + i * span / (points - 1), through a resolution filter of
        /// bandwidth rbw; centre is offset Hz from the file's centre. With span 0 the trace is the power against time over
        /// sweepTime (the file repeats to fill it) of the signal through the resolution filter tuned to that offset.
        /// </summary>
        public double[] Trace(double span, double rbw, int points, double sweepTime, BucketDetector detector,
            double offset = 0.0)
        {
            if (points < 1)
            {
                return new double[0];
            }
            return span == 0.0
                ? ZeroSpanTrace(points, sweepTime, detector, rbw, offset)
                : SpectrumTrace(span, rbw, points, detector, offset);
        }

        private double[] ZeroSpanTrace(int points, double sweepTime, BucketDetector detector, double rbw, double offset)
        {
            var trace = new double[points];
            double[] power = TunedPower(rbw, offset);
            int n = power.Length;
            double duration = sweepTime > 0.0 ? sweepTime : n * SampleInterval;
            double perPoint = duration / points / SampleInterval;  // samples per point
            for (int i = 0; i < points; i++)
            {
                long start = (long)Math.Floor(i * perPoint);
                long stop = Math.Max(start + 1, (long)Math.Floor((i + 1) * perPoint));
                if (detector == BucketDetector.Sample)
                {
                    stop = start + 1;
                }
                trace[i] = ToDbm(Combine(k => power[(int)(k % n)], start, stop, detector));
            }
            return trace;
        }

        private double[] SpectrumTrace(double span, double rbw, int points, BucketDetector detector, double offset)
        {
            int nfft = SpectrumLength;
            double binWidth = 1.0 / (SampleInterval * nfft);
            double[] spectrum = FilteredSpectrum(rbw);
            double quietest = double.MaxValue;
            for (int k = 0; k < nfft; k++)
            {
                quietest = Math.Min(quietest, spectrum[k]);
            }
            double step = points > 1 ? span / (points - 1) : Math.Abs(span);
            var trace = new double[points];
            for (int i = 0; i < points; i++)
            {
                double at = offset + (points > 1 ? -span / 2.0 + i * step : 0.0);
                double lo = at - Math.Abs(step) / 2.0;
                double hi = at + Math.Abs(step) / 2.0;
                // Bins whose centres fall in the bucket; a bucket narrower than a bin takes the nearest bin.
                long first = (long)Math.Ceiling(lo / binWidth) + nfft / 2;
                long last = (long)Math.Floor(hi / binWidth) + nfft / 2;
                if (last < first || detector == BucketDetector.Sample)
                {
                    first = last = (long)Math.Round(at / binWidth) + nfft / 2;
                }
                trace[i] = ToDbm(Combine(k => k >= 0 && k < nfft ? spectrum[k] : quietest, first, last + 1, detector));
            }
            return trace;
        }

        /// <summary>Power in dBm of the spectrum bins whose centres lie within bandwidth of width around offset (Hz from the centre).</summary>
        public double BandPower(double offset, double bandwidth)
        {
            int n = SpectrumLength;
            double binWidth = 1.0 / (SampleInterval * n);
            double[] raw = RawSpectrum();
            double watts = 0.0;
            for (int k = 0; k < n; k++)
            {
                double f = (k - n / 2) * binWidth;
                if (Math.Abs(f - offset) <= bandwidth / 2.0)
                {
                    watts += raw[k];
                }
            }
            return ToDbm(watts);
        }

        private static double Combine(Func<long, double> power, long start, long stop, BucketDetector detector)
        {
            double result = detector == BucketDetector.NegativePeak ? double.MaxValue : 0.0;
            for (long k = start; k < stop; k++)
            {
                double p = power(k);
                switch (detector)
                {
                    case BucketDetector.NegativePeak:
                        result = Math.Min(result, p);
                        break;
                    case BucketDetector.Average:
                        result += p;
                        break;
                    default:
                        result = Math.Max(result, p);
                        break;
                }
            }
            return detector == BucketDetector.Average ? result / Math.Max(1, stop - start) : result;
        }

        private int SpectrumLength
        {
            get { return Math.Min(m_samples.Length, MaxFftLength); }
        }

        /// <summary>
        /// Power spectrum in watts per bin (Hann window, scaled so the bins add up to the signal's power), in fftshift
        /// order: bin k is at (k - N/2) / (N * interval) from the centre.
        /// </summary>
        private double[] RawSpectrum()
        {
            if (m_binPower != null)
            {
                return m_binPower;
            }
            int n = SpectrumLength;
            double[] window = n > 1 ? MathNet.Numerics.Window.Hann(n) : new[] { 1.0 };
            double energy = 0.0;
            var buffer = new Complex[n];
            for (int i = 0; i < n; i++)
            {
                buffer[i] = m_samples[i] * window[i];
                energy += window[i] * window[i];
            }
            Fourier.Forward(buffer, FourierOptions.NoScaling);
            var power = new double[n];
            for (int k = 0; k < n; k++)
            {
                // fftshift: negative frequencies first.
                Complex v = buffer[(k + n - n / 2) % n];
                power[k] = (v.Real * v.Real + v.Imaginary * v.Imaginary) / (n * energy) / LoadOhms;
            }
            m_binPower = power;
            return power;
        }

        /// <summary>
        /// Power in watts of each sample after the Gaussian resolution filter of 3 dB bandwidth rbw (at least 20 bins)
        /// tuned offset Hz from the file's centre, never below the quietest level of the filtered spectrum; rbw 0
        /// (no filter) gives the samples' own power. The filter works on the file as one period (circular).
        /// </summary>
        private double[] TunedPower(double rbw, double offset)
        {
            lock (this)
            {
                int n = SpectrumLength;
                double rate = 1.0 / SampleInterval;
                double binWidth = rate / n;
                double width = rbw > 0.0 ? Math.Max(rbw, 20.0 * binWidth) : double.PositiveInfinity;
                var key = Tuple.Create(width, offset);
                double[] power;
                if (m_tuned.TryGetValue(key, out power))
                {
                    return power;
                }
                power = new double[n];
                if (offset == 0.0 && width >= 10.0 * rate)
                {
                    // The filter is flat over the file's band: the samples pass unchanged.
                    for (int i = 0; i < n; i++)
                    {
                        power[i] = SamplePower(m_samples[i]);
                    }
                }
                else
                {
                    var buffer = new Complex[n];
                    Array.Copy(m_samples, buffer, n);
                    Fourier.Forward(buffer, FourierOptions.NoScaling);
                    for (int k = 0; k < n; k++)
                    {
                        double f = (k < (n + 1) / 2 ? k : k - n) * binWidth;
                        double x = 2.0 * (f - offset) / width;
                        buffer[k] *= Math.Exp(-0.5 * Math.Log(2.0) * x * x) / n;
                    }
                    Fourier.Inverse(buffer, FourierOptions.NoScaling);
                    double quietest = double.MaxValue;
                    foreach (double p in FilteredSpectrum(rbw))
                    {
                        quietest = Math.Min(quietest, p);
                    }
                    for (int i = 0; i < n; i++)
                    {
                        power[i] = Math.Max(SamplePower(buffer[i]), quietest);
                    }
                }
                if (m_tuned.Count > 16)
                {
                    m_tuned.Clear();
                }
                m_tuned[key] = power;
                return power;
            }
        }

        /// <summary>
        /// The spectrum seen through a Gaussian resolution filter of 3 dB bandwidth rbw (at least 20 bins, the finest
        /// the file resolves): a tone reads its power at its frequency, noise its density times the noise bandwidth.
        /// </summary>
        private double[] FilteredSpectrum(double rbw)
        {
            lock (this)
            {
                int n = SpectrumLength;
                double binWidth = 1.0 / (SampleInterval * n);
                double width = Math.Max(rbw, 20.0 * binWidth) / binWidth;   // in bins
                width = Math.Min(width, 1.0e12);
                double[] filtered;
                if (m_filtered.TryGetValue(width, out filtered))
                {
                    return filtered;
                }
                double[] raw = RawSpectrum();
                var data = new Complex[n];
                var kernel = new Complex[n];
                for (int k = 0; k < n; k++)
                {
                    data[k] = raw[k];
                    int m = k <= n / 2 ? k : k - n;   // circular offset in bins
                    double x = 2.0 * m / width;
                    kernel[k] = Math.Exp(-Math.Log(2.0) * x * x);
                }
                Fourier.Forward(data, FourierOptions.NoScaling);
                Fourier.Forward(kernel, FourierOptions.NoScaling);
                for (int k = 0; k < n; k++)
                {
                    data[k] *= kernel[k];
                }
                Fourier.Inverse(data, FourierOptions.NoScaling);
                filtered = new double[n];
                for (int k = 0; k < n; k++)
                {
                    filtered[k] = Math.Max(0.0, data[k].Real / n);
                }
                if (m_filtered.Count > 8)
                {
                    m_filtered.Clear();
                }
                m_filtered[width] = filtered;
                return filtered;
            }
        }
    }
}
