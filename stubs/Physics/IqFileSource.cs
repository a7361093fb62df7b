// Stand-in for the analyzer's signal path: the signal comes from the project's IQ text file (line 1 the sample
// interval in seconds, then one "I<tab or comma>Q" pair a line, in volts; a single value a line is read as
// interleaved I,Q). The file is the signal at the input, at one RF for a run (InputSignal); a capture sees it through
// its own tuning, IF bandwidth and sample rate. Shared by the stand-in requests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using MathNet.Numerics.IntegralTransforms;
using Complex = System.Numerics.Complex;

namespace Agilent.Physics
{
    /// <summary>The samples of an IQ file: interleaved I,Q floats in volts and the sample interval.</summary>
    public sealed class IqFileData
    {
        public string Path { get; internal set; }
        public double SampleInterval { get; internal set; }
        public float[] Samples { get; internal set; }
        public int Points { get { return Samples.Length / 2; } }
    }

    public static class IqFileSource
    {
        /// <summary>Reads an IQ text file. Returns null and an error text when it is missing or unreadable.</summary>
        public static IqFileData Read(string path, out string error)
        {
            error = null;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                error = "IQ file not found";
                return null;
            }
            try
            {
                string[] lines = File.ReadAllLines(path);
                int first = 0;
                while (first < lines.Length && lines[first].Trim().Length == 0)
                {
                    first++;
                }
                if (first >= lines.Length)
                {
                    error = "IQ file is empty";
                    return null;
                }
                double interval = double.Parse(lines[first].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
                if (!(interval > 0) || double.IsInfinity(interval))
                {
                    error = "IQ file has no valid sample interval";
                    return null;
                }
                var values = new List<float>();
                char[] separators = { '\t', ',', ';', ' ' };
                for (int i = first + 1; i < lines.Length; i++)
                {
                    string line = lines[i].Trim();
                    if (line.Length == 0)
                    {
                        continue;
                    }
                    foreach (string part in line.Split(separators, StringSplitOptions.RemoveEmptyEntries))
                    {
                        values.Add((float)double.Parse(part, NumberStyles.Float, CultureInfo.InvariantCulture));
                    }
                }
                if (values.Count % 2 != 0)
                {
                    values.Add(0f);
                }
                if (values.Count == 0)
                {
                    error = "IQ file holds no samples";
                    return null;
                }
                return new IqFileData { Path = path, SampleInterval = interval, Samples = values.ToArray() };
            }
            catch (Exception ex)
            {
                error = "IQ file unreadable: " + ex.Message;
                return null;
            }
        }

        /// <summary>The file's samples repeated to fill the given number of IQ points (interleaved I,Q), from its point
        /// first on.</summary>
        public static float[] Fill(IqFileData data, int points, int first = 0)
        {
            var result = new float[Math.Max(0, points) * 2];
            int n = data.Samples.Length;
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = data.Samples[(2 * first + i) % n];
            }
            return result;
        }

        /// <summary>The file's samples repeated (baseband and audio inputs: not tuned), or zeros when no file is set.</summary>
        public static float[] Acquire(IqFileData data, int points)
        {
            return data != null ? Fill(data, points) : new float[points * 2];
        }

        /// <summary>
        /// The samples of a capture tuned to centre (interleaved I,Q), or zeros when no file is set: the file's signal
        /// (repeating) where it sits (InputSignal), shifted by its distance from centre, through an IF filter of the
        /// plan's bandwidth (nothing outside it passes) and resampled to the plan's sample interval, from start seconds
        /// into the file on.
        /// </summary>
        public static float[] Capture(IqFileData data, double centre, AcquisitionPlan plan, double start = 0)
        {
            if (data == null)
            {
                return new float[Math.Max(0, plan.Points) * 2];
            }
            double shift = InputSignal.Place(data.Path, centre) - centre;
            double fileRate = 1.0 / data.SampleInterval;
            double rate = 1.0 / plan.SampleInterval;
            // A file holds what an IF of 0.8 x its rate passes: a capture at its rate and RF, as wide, passes it as it is.
            double first = start * fileRate;
            if (shift == 0 && Math.Abs(rate / fileRate - 1) < 1e-9 && plan.IFBandwidth >= 0.8 * fileRate * (1 - 1e-9)
                && Math.Abs(first - Math.Round(first)) < 1e-6)
            {
                return Fill(data, plan.Points, (int)(((long)Math.Round(first) % data.Points + data.Points) % data.Points));
            }
            // The file as one period of a band-limited signal: its spectrum through the file's own band and the IF
            // filter (each flat, then a cosine edge), on a grid Oversampling times finer than the file's samples.
            int n = data.Points;
            var spectrum = new Complex[n];
            for (int i = 0; i < n; i++)
            {
                spectrum[i] = new Complex(data.Samples[2 * i], data.Samples[2 * i + 1]);
            }
            Fourier.Forward(spectrum, FourierOptions.NoScaling);
            int length = n * Oversampling;
            var grid = new Complex[length];
            double pass = plan.IFBandwidth / 2;
            double stop = Math.Min(rate / 2, 1.25 * pass);
            for (int k = 0; k < n; k++)
            {
                int signedBin = k < (n + 1) / 2 ? k : k - n;
                double f = signedBin * fileRate / n;
                double gain = Edge(Math.Abs(f), 0.4 * fileRate, 0.5 * fileRate) * Edge(Math.Abs(f + shift), pass, stop);
                if (gain > 0)
                {
                    grid[signedBin >= 0 ? signedBin : length + signedBin] = spectrum[k] * (gain / n);
                }
            }
            Fourier.Inverse(grid, FourierOptions.NoScaling);
            var re = new double[length];
            var im = new double[length];
            for (int i = 0; i < length; i++)
            {
                re[i] = grid[i].Real;
                im[i] = grid[i].Imaginary;
            }
            // Each output sample read off the grid through a windowed sinc (exact on grid points), then moved by the
            // shift. Read off the grid, the output repeats with the file when a period of it holds whole samples.
            var result = new float[Math.Max(0, plan.Points) * 2];
            double step = Oversampling * fileRate / rate;
            double perPeriod = n * rate / fileRate;
            int period = Math.Abs(perPeriod - Math.Round(perPeriod)) < 1e-9 ? (int)Math.Round(perPeriod) : int.MaxValue;
            var weights = new double[2 * KernelHalfWidth];
            var onGridRe = new double[Math.Min(period, plan.Points)];
            var onGridIm = new double[onGridRe.Length];
            for (int m = 0; m < plan.Points; m++)
            {
                double turn = shift * m / rate % 1.0;
                double c = Math.Cos(2 * Math.PI * turn);
                double sn = Math.Sin(2 * Math.PI * turn);
                if (m < period)
                {
                    double at = (m + start * rate) * step;
                    long whole = (long)Math.Floor(at);
                    Kernel(at - whole, weights);
                    int index = (int)(((whole + 1 - KernelHalfWidth) % length + length) % length);
                    for (int j = 0; j < weights.Length; j++, index = index + 1 == length ? 0 : index + 1)
                    {
                        onGridRe[m] += re[index] * weights[j];
                        onGridIm[m] += im[index] * weights[j];
                    }
                }
                double vr = onGridRe[m % onGridRe.Length], vi = onGridIm[m % onGridRe.Length];
                result[2 * m] = (float)(vr * c - vi * sn);
                result[2 * m + 1] = (float)(vr * sn + vi * c);
            }
            return result;
        }

        private const int Oversampling = 4;
        private const int KernelHalfWidth = 8;
        private const int KernelPhases = 4096;
        private const double KernelBeta = 16;
        private static double[] s_kernel;

        /// <summary>1 up to pass, 0 from stop, a raised-cosine edge between.</summary>
        private static double Edge(double x, double pass, double stop)
        {
            if (x <= pass)
            {
                return 1;
            }
            return x >= stop ? 0 : 0.5 + 0.5 * Math.Cos(Math.PI * (x - pass) / (stop - pass));
        }

        /// <summary>
        /// Weights of the grid points whole + 1 - KernelHalfWidth ... whole + KernelHalfWidth for a point fraction past
        /// whole: a Kaiser-windowed sinc, tabled at KernelPhases fractions and interpolated between them.
        /// </summary>
        private static void Kernel(double fraction, double[] weights)
        {
            if (s_kernel == null)
            {
                var table = new double[(KernelPhases + 1) * weights.Length];
                for (int p = 0; p <= KernelPhases; p++)
                {
                    for (int j = 0; j < weights.Length; j++)
                    {
                        double x = j + 1 - KernelHalfWidth - (double)p / KernelPhases;
                        table[p * weights.Length + j] = x == 0 ? 1
                            : Math.Sin(Math.PI * x) / (Math.PI * x)
                                * Agilent.SA.BackusDsp.DspWindows.Kaiser((x / KernelHalfWidth + 1) / 2, KernelBeta);
                    }
                }
                s_kernel = table;
            }
            double phase = fraction * KernelPhases;
            int below = Math.Min((int)phase, KernelPhases - 1);
            double part = phase - below;
            for (int j = 0; j < weights.Length; j++)
            {
                weights[j] = s_kernel[below * weights.Length + j] * (1 - part)
                    + s_kernel[(below + 1) * weights.Length + j] * part;
            }
        }

        /// <summary>The physics error of a missing or unreadable data file.</summary>
        public static PhysicsInformation FileError(string path, string error)
        {
            return new PhysicsInformation(PhysicsInformation.FileError, error ?? "IQ file error", path ?? string.Empty);
        }
    }

    /// <summary>A request whose signal comes from its data source: the IQ file when DataSourceLocationType is File.</summary>
    public abstract class FileSourceRequest : PhysicsRequest
    {
        private string m_dataSourceLocation = string.Empty;

        /// <summary>The data file; naming another than the run's starts a new run of it (InputSignal.Named).</summary>
        public string DataSourceLocation
        {
            get { return m_dataSourceLocation; }
            set { m_dataSourceLocation = InputSignal.Named(value); }
        }

        public DataSource.LocationType DataSourceLocationType { get; set; }

        /// <summary>Reads the file when the source is a file: null when it is not; null and an error when it cannot be read.</summary>
        protected IqFileData ReadSource(out PhysicsInformation error)
        {
            error = null;
            if (DataSourceLocationType != DataSource.LocationType.File)
            {
                return null;
            }
            string message;
            IqFileData data = IqFileSource.Read(DataSourceLocation, out message);
            if (data == null)
            {
                error = IqFileSource.FileError(DataSourceLocation, message);
            }
            return data;
        }
    }

    /// <summary>
    /// Actual acquisition values derived from the settings as a device would: the sample interval asked for, else one
    /// that follows the IF bandwidth (rate 1.25 x IFBW), else the file's; the IF bandwidth asked for, at most 0.8 x
    /// the rate; points follow the time when none are asked.
    /// </summary>
    public struct AcquisitionPlan
    {
        public double SampleInterval;
        public int Points;
        public double AcqTime;
        public double IFBandwidth;

        public static AcquisitionPlan Make(double fileInterval, double ifbw, double sampleTime, int points, double time)
        {
            var plan = new AcquisitionPlan();
            double interval = sampleTime > 0 ? sampleTime
                : ifbw > 0 ? 1.0 / (1.25 * ifbw)
                : fileInterval > 0 ? fileInterval : 1.0 / 30e6;
            plan.SampleInterval = interval;
            if (points <= 0)
            {
                points = time > 0 ? (int)Math.Max(1, Math.Round(time / interval)) : 1024;
            }
            plan.Points = points;
            plan.AcqTime = points * interval;
            plan.IFBandwidth = ifbw > 0 ? Math.Min(ifbw, 0.8 / interval) : 0.8 / interval;
            return plan;
        }
    }

    /// <summary>
    /// The file's signal at the analyzer's input sits at one RF for a run, shared by every capture and sweep engine:
    /// the RF the program gives (Start), else the centre frequency of the run's first acquisition of it. A request or
    /// sweep that names another file than the run's as its data source starts a new run of that file.
    /// </summary>
    public static class InputSignal
    {
        private static readonly Dictionary<string, double> s_placed = new Dictionary<string, double>();
        private static string s_current;

        /// <summary>An acquisition path names its data file path: when that is another file than the run's, a new run
        /// of it begins, placed by its next acquisition (a name of no file, such as a default, begins none). Returns
        /// path.</summary>
        public static string Named(string path)
        {
            if (!string.IsNullOrEmpty(path) && System.IO.File.Exists(path))
            {
                string key = Key(path);
                lock (s_placed)
                {
                    if (key != s_current)
                    {
                        s_current = key;
                        s_placed.Remove(s_current);
                    }
                }
            }
            return path;
        }

        /// <summary>Starts a run of the file with its signal at rf (where the generator feeding the input sits), or,
        /// when rf is NaN, where the run's next acquisition of it is tuned.</summary>
        public static void Start(string path, double rf)
        {
            lock (s_placed)
            {
                s_current = Key(path);
                if (double.IsNaN(rf))
                    s_placed.Remove(s_current);
                else
                    s_placed[s_current] = rf;
            }
        }

        /// <summary>The RF at which the file's signal sits in this run, for an acquisition tuned to centre.</summary>
        public static double Place(string path, double centre)
        {
            string key = Key(path);
            lock (s_placed)
            {
                double rf;
                if (!s_placed.TryGetValue(key, out rf))
                {
                    rf = centre;
                    s_placed[key] = rf;
                }
                return rf;
            }
        }

        private static string Key(string path)
        {
            return System.IO.Path.GetFullPath(path);
        }
    }

    /// <summary>The start of a run of the file in the process that acquires it, offered by a serve process beside its
    /// factory: a client's run starts there (InputSignal.Start).</summary>
    public sealed class InputSignalStart : MarshalByRefObject
    {
        public void Start(string path, double rf)
        {
            InputSignal.Start(path, rf);
        }
    }
}
