// Stand-in for the analyzer platform's swept analysis tools (Agilent.SA.GPSA; PeakSearch in Agilent.SA.Types): the frequency counter (FreqCount),
// peak searches on a trace (PeakSearch, ParamPeakSearch), user traces kept from the sweep (UserTraceHandler) and
// the audio demodulation listener (AnalogDemodListen, which has no audio on the stand-in device).
// FreqCount counts on the file signal of the sweep settings (DataSourceType File): the strongest signal near the
// asked frequency, the file taken at the RF where the run placed it (Agilent.Physics.InputSignal).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Agilent.Physics;
using Agilent.SA.Types;
using Keysight.NativeMemory.Arrays;

namespace Agilent.SA.GPSA
{
    /// <summary>Raised when a frequency count has finished.</summary>
    public delegate void CountComplete();

    /// <summary>Frequency counter: measures the frequency and level of the strongest signal near a frequency.</summary>
    public class FreqCount : IDisposable
    {
        private const int CountPoints = 4001;
        private readonly SweepParms m_parms;

        public FreqCount(PhysicsRequestFactory factory, SweepParms parms, Hashtable platformDatabase, object arrayManagerObserver)
        {
            m_parms = parms ?? new SweepParms();
        }

        public event CountComplete PhysicsFreqCntComplete;

        /// <summary>Counted frequency in Hz.</summary>
        public double CounterResult { get; private set; }
        /// <summary>Level of the counted signal in dBm.</summary>
        public double PeakPower { get; private set; }

        /// <summary>
        /// Counts near freq over gateTime seconds (the window searched is 10 / gateTime wide, at least 100 kHz);
        /// completes on its own thread. Without a file signal the counter reads freq at -200 dBm.
        /// </summary>
        public void Execute(double freq, double gateTime)
        {
            var worker = new Thread(() => Count(freq, gateTime)) { IsBackground = true, Name = "FreqCount" };
            worker.Start();
        }

        private void Count(double freq, double gateTime)
        {
            double result = freq;
            double power = -200.0;
            try
            {
                if (m_parms.DataSourceType == SweepSpec.DataSourceType.File)
                {
                    FileSignal signal = FileSignal.Load(m_parms.DataSourceParam);
                    double window = Math.Max(10.0 / Math.Max(gateTime, 1e-9), 100e3);
                    double centre = InputSignal.Place(m_parms.DataSourceParam, m_parms.CenterFrequency);
                    double offset = freq - centre;
                    double span = 2.0 * Math.Abs(offset) + window;
                    double step = span / (CountPoints - 1);
                    double[] trace = signal.Trace(span, Math.Max(step, 1.0), CountPoints, 0.0, BucketDetector.Peak);
                    double start = centre - span / 2.0;
                    int best = -1;
                    for (int i = 0; i < trace.Length; i++)
                    {
                        double f = start + i * step;
                        if (Math.Abs(f - freq) <= window / 2.0 && (best < 0 || trace[i] > trace[best]))
                        {
                            best = i;
                        }
                    }
                    if (best >= 0)
                    {
                        result = start + best * step;
                        power = trace[best];
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("FreqCount failed: " + ex.Message);
            }
            CounterResult = result;
            PeakPower = power;
            PhysicsFreqCntComplete?.Invoke();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Peak search on a Spectrum, with the threshold and excursion each switched on or off.</summary>
    public class ParamPeakSearch
    {
        public ParamPeakSearch()
        {
            Threshold = -90.0;
            Excursion = 6;
        }

        public bool UseThreshold { get; set; }
        public bool UseExcursion { get; set; }
        public double Threshold { get; set; }
        public double Excursion { get; set; }
        public Spectrum TargetTrace { get; set; }

        /// <summary>Fills peaks with the trace's peaks (X frequency in Hz, Y level), in frequency order.</summary>
        public void GetPeaksXYList(List<XYPair> peaks)
        {
            peaks.Clear();
            Spectrum trace = TargetTrace;
            if (trace == null)
            {
                return;
            }
            peaks.AddRange(PeakSearch.FindPeaks(trace.Y, trace.StartFreq, trace.StopFreq,
                UseExcursion ? Excursion : 0.0, UseThreshold ? Threshold : double.MinValue));
        }
    }

    /// <summary>A trace kept from the sweep.</summary>
    [Serializable]
    public class UserTrace
    {
        public UserTrace()
        {
            Y = new double[0];
        }

        public double[] Y { get; set; }
        public int NumValidPoints { get; set; }
    }

    /// <summary>User traces: on Execute each takes a copy of the sweep trace of the same index.</summary>
    public class UserTraceHandler
    {
        private readonly UserTrace[] m_traces;
        private SweepData[] m_data;

        public UserTraceHandler(int count, SweepData[] data, object unused1, object unused2)
        {
            m_traces = new UserTrace[Math.Max(0, count)];
            for (int i = 0; i < m_traces.Length; i++)
            {
                m_traces[i] = new UserTrace();
            }
            m_data = data;
        }

        public bool Enabled { get; set; }
        public UserTrace[] UserTraces { get { return m_traces; } }

        public void Setup(SweepData[] data)
        {
            m_data = data;
        }

        public void PrepareResources()
        {
        }

        public void ReleaseResources()
        {
        }

        public void OnSweepStart()
        {
        }

        public void OnSweepComplete()
        {
        }

        public void OnAborted()
        {
        }

        public void Execute()
        {
            if (!Enabled || m_data == null)
            {
                return;
            }
            for (int i = 0; i < m_traces.Length && i < m_data.Length; i++)
            {
                if (m_data[i] != null)
                {
                    m_traces[i].Y = (double[])m_data[i].Y.Clone();
                    m_traces[i].NumValidPoints = m_data[i].NumValidPoints;
                }
            }
        }
    }

    /// <summary>Audio demodulation listener: the stand-in device has no audio output, so it only keeps its settings.</summary>
    public class AnalogDemodListen : IDisposable
    {
        public AnalogDemodListen(PhysicsRequestFactory factory)
        {
        }

        public bool Active { get; set; }
        public bool Continuous { get; set; }
        public bool AudioEnable { get; set; }
        public bool AnalogOut { get; set; }
        public bool AnalogOutConflict { get; set; }
        public bool IsEnforced { get; set; }
        public bool UseRFPreselector { get; set; }
        public RfInputPort RfInputPort { get; set; }
        public double CenterFrequency { get; set; }

        public void Execute()
        {
        }

        public void Abort()
        {
        }

        /// <summary>Turns listening off.</summary>
        public void ForceOffState()
        {
            Active = false;
        }

        public void Dispose()
        {
        }
    }
}

namespace Agilent.SA.Types
{
    using Keysight.NativeMemory.Arrays;

    /// <summary>
    /// Peaks of a trace (levels in dBm over StartFrequency..StopFrequency): points above Threshold that rise at
    /// least Excursion dB above the lowest level on each side before a higher point.
    /// </summary>
    public class PeakSearch : IDisposable
    {
        public PeakSearch()
        {
            Threshold = double.MinValue;
        }

        public PeakSearch(Agilent.Common.MemoryManager.ArraySegmentEx<float> trace, double startFrequency, double stopFrequency, double resolutionBandwidth,
            double excursion, double threshold)
        {
            var y = new double[trace == null ? 0 : trace.Length];
            for (int i = 0; i < y.Length; i++)
            {
                y[i] = trace[i];
            }
            Levels = y;
            StartFrequency = startFrequency;
            StopFrequency = stopFrequency;
            ResolutionBandwidth = resolutionBandwidth;
            Excursion = excursion;
            Threshold = threshold;
        }

        public double StartFrequency { get; set; }
        public double StopFrequency { get; set; }
        public double ResolutionBandwidth { get; set; }
        public double Excursion { get; set; }
        public double Threshold { get; set; }

        /// <summary>The trace searched, as a native array.</summary>
        public DoubleArray Trace
        {
            set { Levels = value == null ? new double[0] : value.ToArray(); }
        }

        internal double[] Levels { get; set; }

        /// <summary>The peaks found, X the frequency (Hz) and Y the level, in frequency order.</summary>
        public List<XYPair> GetPeaksXYList()
        {
            return FindPeaks(Levels, StartFrequency, StopFrequency, Excursion, Threshold);
        }

        internal static List<XYPair> FindPeaks(double[] y, double start, double stop, double excursion, double threshold)
        {
            var peaks = new List<XYPair>();
            int n = y == null ? 0 : y.Length;
            double step = n > 1 ? (stop - start) / (n - 1) : 0.0;
            for (int i = 0; i < n; i++)
            {
                if (y[i] < threshold || (i > 0 && y[i - 1] >= y[i]) || (i < n - 1 && y[i + 1] > y[i]))
                {
                    continue;
                }
                if (Falls(y, i, -1, excursion) && Falls(y, i, 1, excursion))
                {
                    peaks.Add(new XYPair(start + i * step, y[i]) { Valid = true });
                }
            }
            return peaks;
        }

        // True when, walking from the peak in one direction, the trace falls excursion dB below it before it
        // rises above it, or reaches the trace's end.
        private static bool Falls(double[] y, int peak, int dir, double excursion)
        {
            double min = y[peak];
            for (int i = peak + dir; i >= 0 && i < y.Length; i += dir)
            {
                if (y[i] > y[peak])
                {
                    break;
                }
                min = Math.Min(min, y[i]);
                if (y[peak] - min >= excursion)
                {
                    return true;
                }
            }
            return y[peak] - min >= excursion || excursion <= 0.0;
        }

        public void Dispose()
        {
        }
    }
}
