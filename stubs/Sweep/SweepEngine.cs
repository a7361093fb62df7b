// Stand-in for the analyzer platform's swept acquisition engine (Agilent.SA.GPSA.SweepEngine): takes the sweep
// settings (Inputs), sweeps on its own thread and raises Completed with one trace in dBm per detector. With a File
// source (DataSourceType File, DataSourceParam the path) each bucket is the power of the file's signal at the bucket's
// frequency; otherwise the stand-in device sees only thermal noise. The file sits at one RF for the run, shared with
// every capture and sweep engine (Agilent.Physics.InputSignal); a sweep tuned elsewhere sees it shifted.
using System;
using System.Threading;
using Agilent.Common.MemoryManager;
using Agilent.SA.Types;

namespace Agilent.SA.GPSA
{
    /// <summary>One swept trace: the bucket levels in dBm, how many are valid and the sweep time.</summary>
    public class SweepData
    {
        public SweepData()
        {
            Y = new double[0];
        }

        public double[] Y { get; set; }
        public int NumValidPoints { get; set; }
        public double SweepTime { get; set; }
    }

    public interface ISweepEngine
    {
        SweepParms Inputs { get; }
        object InputsBlock { get; }
        SweepData[] Data { get; }
        double[] ChannelPower { get; }
        ArraySegmentEx<float> NoiseFactors { get; }
        IAmpcorHandler AmpcorHandler { get; set; }
        IMPAdapterAmpcorHandler MPAdapterAmpcorHandler { get; set; }
        IAmpcorGroupHandler[] AmpcorGroupHandler { get; set; }
        bool AlwaysReallocOnResize { get; set; }
        bool AllowFft { get; set; }
    }

    public class SweepEngine : ISweepEngine, IDisposable
    {
        private const int MaxTraces = 3;
        private const double ThermalNoiseDbmPerHz = -174.0;

        private readonly object m_lock = new object();
        private readonly SweepData[] m_data;
        private Thread m_worker;
        private volatile bool m_aborted;
        private int m_maxDataAmount;

        // The stand-in instrument has one sweeper: sweeps run one at a time, in the order they were started (as the
        // physics queue runs them), each to its completion.
        private static readonly object s_turnLock = new object();
        private static long s_nextTurn;
        private static long s_servingTurn;

        public SweepEngine(Agilent.Physics.PhysicsRequestFactory factory, object owner, object arrayManagerObserver,
            object resourceLock, int maxDataAmount)
        {
            Factory = factory;
            Inputs = new SweepParms();
            m_maxDataAmount = maxDataAmount > 0 ? maxDataAmount : 100001;
            m_data = new SweepData[MaxTraces];
            for (int i = 0; i < MaxTraces; i++)
            {
                m_data[i] = new SweepData();
            }
            NoiseFactors = new ArraySegmentEx<float>();
            // The engine owns its correction sets; measurements copy theirs in (SetTo).
            AmpcorHandler = new AmpcorHandler(Agilent.SA.Utils.AmpcorPhysicsUtil.AmpcorDefaultNumber);
            MPAdapterAmpcorHandler = new MPAdapterAmpcorHandler(16);
            // Ten device groups of nine tables, as the measurements keep theirs.
            AmpcorGroupHandler = new IAmpcorGroupHandler[10];
            for (int i = 0; i < AmpcorGroupHandler.Length; i++)
            {
                AmpcorGroupHandler[i] = new AmpcorGroupHandler(9);
            }
            Enabled = true;
            AllowFft = true;
            UpdateSweepingState = true;
            FftConfigType = FftConfigType.Normal;
        }

        public event EventHandler Changed;
        public event EventHandler Completed;
        public event EventHandler Triggered;
        public event EventHandler WaitForTrigger;
        public event AcquisitionErrorHandler AcquisitionError;
        public event EventHandler Overload;
        public event EventHandler RFPreselOverload;
        public event EventHandler UsbPreampOverload;

        public Agilent.Physics.PhysicsRequestFactory Factory { get; private set; }
        public SweepParms Inputs { get; private set; }
        public object InputsBlock { get { return Inputs; } }
        public SweepData[] Data { get { return m_data; } }
        public double[] ChannelPower { get; private set; }
        public ArraySegmentEx<float> NoiseFactors { get; private set; }
        public IAmpcorHandler AmpcorHandler { get; set; }
        public IMPAdapterAmpcorHandler MPAdapterAmpcorHandler { get; set; }
        public IAmpcorGroupHandler[] AmpcorGroupHandler { get; set; }
        public bool AlwaysReallocOnResize { get; set; }
        public bool AllowFft { get; set; }
        public bool AllowFftManualSweepTime { get; set; }
        public FftConfigType FftConfigType { get; set; }
        public bool UpdateSweepingState { get; set; }
        public bool SkipPhysicsCompleteADCOverload { get; set; }
        public bool PipelinedAcqEnabled { get; set; }
        public bool UseFastPower { get; set; }
        public bool Enabled { get; set; }
        public bool IsDisposed { get; private set; }

        public int MaxDataAmount
        {
            get { return m_maxDataAmount; }
            set { m_maxDataAmount = value; }
        }

        /// <summary>The widest IF bandwidth usable at a centre frequency; the stand-in has no shifted-IF limits.</summary>
        public static double SnapToValidWBDifShiftedIfBwRange(double centerFrequency, double ifBandwidth, object platformConfig)
        {
            return ifBandwidth;
        }

        /// <summary>Checks the settings; the sweep itself starts at Execute.</summary>
        public void Setup()
        {
            if (Inputs.DataAmount < 1 || Inputs.DataAmount > m_maxDataAmount)
            {
                throw new ArgumentOutOfRangeException("DataAmount", Inputs.DataAmount,
                    "DataAmount must be between 1 and " + m_maxDataAmount);
            }
        }

        /// <summary>The settings the sweep would run with, without sweeping.</summary>
        public object PreviewSettings()
        {
            var args = new Agilent.SAPhysics.SweptBuckets.CompleteEventArgs();
            double sweepTime = EffectiveSweepTime(null);
            args.ActualSweepTime = sweepTime;
            args.AutoSweepTimeSec = sweepTime;
            args.MaximumSweepRateInHzPerSec = sweepTime > 0.0 ? Math.Abs(Inputs.Span) / sweepTime : double.NaN;
            return args;
        }

        /// <summary>Starts one sweep on the engine's thread; Completed follows when it is done.</summary>
        public void Execute()
        {
            lock (m_lock)
            {
                if (!Enabled || IsDisposed)
                {
                    return;
                }
                m_aborted = false;
                SweepParms settings = Inputs.Clone();
                long turn;
                lock (s_turnLock)
                {
                    turn = s_nextTurn++;
                }
                m_worker = new Thread(() => SweepInTurn(settings, turn)) { IsBackground = true, Name = "SweepEngine" };
                m_worker.Start();
            }
        }

        public void Abort()
        {
            m_aborted = true;
        }

        /// <summary>Waits for the sweep in progress (for callers that need it).</summary>
        public bool WaitForCompletion(int milliseconds)
        {
            Thread t = m_worker;
            return t == null || t.Join(milliseconds);
        }

        public void Dispose()
        {
            m_aborted = true;
            IsDisposed = true;
        }

        private void SweepInTurn(SweepParms settings, long turn)
        {
            lock (s_turnLock)
            {
                while (s_servingTurn != turn)
                {
                    Monitor.Wait(s_turnLock);
                }
            }
            try
            {
                Sweep(settings);
            }
            finally
            {
                lock (s_turnLock)
                {
                    s_servingTurn++;
                    Monitor.PulseAll(s_turnLock);
                }
            }
        }

        private void Sweep(SweepParms settings)
        {
            try
            {
                WaitForTrigger?.Invoke(this, EventArgs.Empty);
                Triggered?.Invoke(this, EventArgs.Empty);

                FileSignal signal = null;
                double placed = settings.CenterFrequency;
                if (settings.DataSourceType == SweepSpec.DataSourceType.File)
                {
                    try
                    {
                        signal = FileSignal.Load(settings.DataSourceParam);
                        placed = Agilent.Physics.InputSignal.Place(settings.DataSourceParam, settings.CenterFrequency);
                    }
                    catch (Exception ex)
                    {
                        var error = FileSignal.LoadError(settings.DataSourceParam, ex);
                        AcquisitionError?.Invoke(this, new AcquisitionErrorsEventArgs(new[] { error }));
                    }
                }

                int points = Math.Max(1, settings.DataAmount);
                double sweepTime = EffectiveSweepTime(signal, settings);
                Detector[] detectors = { settings.Detector1, settings.Detector2, settings.Detector3 };
                int traces = Math.Max(1, Math.Min(MaxTraces, settings.SimultaneousTraces));
                for (int t = 0; t < traces; t++)
                {
                    double[] y = signal != null
                        ? signal.Trace(settings.Span, settings.ResolutionBW, points, sweepTime, ToBucketDetector(detectors[t]),
                            settings.CenterFrequency - placed)
                        : NoiseFloor(settings, points);
                    if (m_aborted)
                    {
                        return;
                    }
                    lock (m_lock)
                    {
                        m_data[t].Y = y;
                        m_data[t].NumValidPoints = y.Length;
                        m_data[t].SweepTime = sweepTime;
                    }
                }
                if (UseFastPower)
                {
                    var channels = settings.Channels;
                    if (signal != null && channels != null && channels.Length > 0)
                    {
                        // Each channel's power: the file's spectrum over its bandwidth at its offset.
                        var powers = new double[channels.Length];
                        for (int c = 0; c < channels.Length; c++)
                        {
                            powers[c] = signal.BandPower(channels[c].OffsetFrequency + settings.CenterFrequency - placed,
                                channels[c].Bandwidth);
                        }
                        ChannelPower = powers;
                    }
                    else
                    {
                        ChannelPower = new[] { TotalPower(m_data[0].Y) };
                    }
                }
                if (!m_aborted)
                {
                    Completed?.Invoke(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                var error = new Agilent.Physics.PhysicsInformation(Agilent.Physics.PhysicsInformation.DataError,
                    "Sweep failed", ex.Message);
                AcquisitionError?.Invoke(this, new AcquisitionErrorsEventArgs(new[] { error }));
            }
        }

        private double EffectiveSweepTime(FileSignal signal)
        {
            return EffectiveSweepTime(signal, Inputs);
        }

        private static double EffectiveSweepTime(FileSignal signal, SweepParms settings)
        {
            if (settings.SweepTime > 0.0)
            {
                return settings.SweepTime;
            }
            if (signal != null)
            {
                return signal.Length * signal.SampleInterval;
            }
            // About 2.5 / RBW^2 seconds per Hz of span, as a swept analyzer needs, at least 1 ms.
            double rbw = settings.ResolutionBW > 0.0 ? settings.ResolutionBW : 1.0e6;
            return Math.Max(1.0e-3, 2.5 * Math.Abs(settings.Span) / (rbw * rbw));
        }

        /// <summary>Thermal noise (kTB at the RBW) in each bucket: what a device without a signal shows.</summary>
        private static double[] NoiseFloor(SweepParms settings, int points)
        {
            double rbw = settings.ResolutionBW > 0.0 ? settings.ResolutionBW : 1.0e6;
            double level = ThermalNoiseDbmPerHz + 10.0 * Math.Log10(rbw);
            var y = new double[points];
            for (int i = 0; i < points; i++)
            {
                y[i] = level;
            }
            return y;
        }

        private static double TotalPower(double[] dbm)
        {
            double watts = 0.0;
            foreach (double v in dbm)
            {
                watts += Math.Pow(10.0, v / 10.0) / 1000.0;
            }
            return FileSignal.ToDbm(watts);
        }

        private static BucketDetector ToBucketDetector(Detector detector)
        {
            switch (detector)
            {
                case Detector.NegativePeak:
                case Detector.Neg:
                case Detector.Neg_Peak:
                case Detector.Negative:
                    return BucketDetector.NegativePeak;
                case Detector.Average:
                case Detector.Av:
                case Detector.AVG_POWER_MODE:
                case Detector.RmsAverage:
                case Detector.EmiAverage:
                case Detector.EmiAv:
                case Detector.EmiRms:
                case Detector.CcEmiAverage:
                case Detector.LogPwrAvg:
                case Detector.PowerAverage:
                case Detector.RootMeanSquare:
                    return BucketDetector.Average;
                case Detector.Sample:
                case Detector.Sample2:
                case Detector.Smp:
                    return BucketDetector.Sample;
                default:
                    return BucketDetector.Peak;
            }
        }
    }
}
