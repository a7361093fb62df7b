// Stand-in for the analyzer's swept-buckets physics request (Agilent.SAPhysics.SweptBuckets): keeps what the MAC
// sets, previews the actual sweep settings, and on Process() sweeps on its own thread and raises Complete with the
// trace in dBm per bucket over CenterFrequency +/- Span/2. The signal comes from the IQ file named by
// DataSourceLocation when DataSourceLocationType is File (see Agilent.SA.GPSA.FileSignal), where the run placed it
// (Agilent.Physics.InputSignal).
using System;
using Agilent.Physics;
using Agilent.SA.GPSA;

namespace Agilent.SAPhysics.SweptBuckets
{
    public delegate void CompleteEventHandler(object sender, object output);

    public delegate void NewDataEventHandler(object sender, object output);

    /// <summary>Result of a swept-buckets request (or of its preview).</summary>
    [Serializable]
    public class CompleteEventArgs : EventArgs
    {
        private double[] m_data1 = new double[0];
        private PhysicsInformation[] m_resultInformation = new PhysicsInformation[0];

        public double[] Data1
        {
            get { return m_data1; }
            set { m_data1 = value ?? new double[0]; }
        }

        public PhysicsInformation[] ResultInformation
        {
            get { return m_resultInformation; }
            set { m_resultInformation = value ?? new PhysicsInformation[0]; }
        }

        public double ActualSweepTime { get; set; }
        public double AutoSweepTimeSec { get; set; }
        public double MaximumSweepRateInHzPerSec { get; set; }
        public string SelectedAutorangeMode { get; set; }
        public bool SelectedDitherState { get; set; }
        public string TriggerTime { get; set; }
        public bool ADCOverRange { get; set; }

        public void SetData1(double[] data)
        {
            Data1 = data;
        }
    }

    /// <summary>Wraps the request's event handlers; the stand-in raises them on its own thread as they are.</summary>
    public static class EventShim
    {
        public static CompleteEventHandler Create(CompleteEventHandler handler)
        {
            return handler;
        }

        public static NewDataEventHandler Create(NewDataEventHandler handler)
        {
            return handler;
        }
    }

    public class SweptBucketsRequest : FileSourceRequest
    {
        public SweptBucketsRequest()
        {
            CenterFrequency = 1.0e9;
            Span = 10.0e6;
            ResolutionBW = 100.0e3;
            VideoBW1 = 100.0e3;
            DataAmount = 1001;
            SweepTime = 0.0;
            MechAttenuation = 10.0;
            ScalePerDiv = 10.0;
            HWAccListSweepConfig = new HWAccListSweepInfo[0];
        }

        public event CompleteEventHandler Complete;
        public event NewDataEventHandler NewData;
        public event EventHandler Trigger;

        /// <summary>The request's parameters, for recording.</summary>
        public object PhysicsParameters
        {
            get { return this; }
        }

        // Frequency, buckets and bandwidths
        public double CenterFrequency { get; set; }
        public double Span { get; set; }
        public int DataAmount { get; set; }
        public double ResolutionBW { get; set; }
        public RBWType RBWType { get; set; }
        public double VideoBW1 { get; set; }
        public VBWAverageType VBWAverageType1 { get; set; }
        public DetectorMode DetectorMode1 { get; set; }
        public double SweepTime { get; set; }
        public bool SweepAccuracyMode { get; set; }
        public HWAccListSweepInfo[] HWAccListSweepConfig { get; set; }

        // Signal source (DataSourceLocationType, DataSourceLocation: FileSourceRequest)
        public Agilent.Physics.DataSource.SimulationType DataSourceSimulationType { get; set; }

        // Input path
        public double MechAttenuation { get; set; }
        public double ElecAttenuation { get; set; }
        public bool ElecAttBypass { get; set; }
        public double SecondInputAttenuation { get; set; }
        public double AutoFeGain { get; set; }
        public bool AutoFeGainMode { get; set; }
        public PreAmpMode PreAmpMode { get; set; }
        public double IFGain { get; set; }
        public ADCDitherMode ADCDither { get; set; }
        public LOMode LOMode { get; set; }
        public bool UsePreSelector { get; set; }
        public double PreSelectorOffset { get; set; }
        public bool YtfLowNoise { get; set; }
        public bool LowBandSwitchBypass { get; set; }
        public bool NoiseCorrectionOn { get; set; }
        public double NoiseCorrectionLimit { get; set; }
        public bool ImageShiftMixing { get; set; }
        public Agilent.SA.Types.ImageShiftFrequency ImageShiftType { get; set; }
        public Keysight.Physics.ImageProtectMode ImageProtect { get; set; }
        public double RefLevel { get; set; }
        public double ScalePerDiv { get; set; }

        // Trigger
        public TriggerSource TriggerSource { get; set; }
        public TriggerSlope TriggerSlope { get; set; }
        public double TriggerLevel { get; set; }
        public double TriggerDelay { get; set; }
        public double TriggerHoldoff { get; set; }
        public bool TriggerHoldoffMode { get; set; }
        public double TriggerGlitchMaskHigh { get; set; }
        public double TriggerGlitchMaskLow { get; set; }
        public double FrameTrigOffsetOnce { get; set; }
        public double FrameTrigSyncGlitchMaskHigh { get; set; }
        public double FrameTrigSyncGlitchMaskLow { get; set; }
        public bool RelativeWBBurstTrigger { get; set; }
        public bool CompensateZeroSpanTriggerDelay { get; set; }

        // Gate
        public GateMethod GateMethod { get; set; }
        public GateSource GateSource { get; set; }
        public GateType GateType { get; set; }
        public GateSlope GateSlope { get; set; }
        public double GateDelay { get; set; }
        public double GateDuration { get; set; }
        public double GateLevel { get; set; }
        public double GateHoldOff { get; set; }
        public Agilent.SA.Types.GateHoldOffMode GateHoldOffMode { get; set; }
        public GateCompensationMode GateCompensationMode { get; set; }
        public GateRecoveryMode GateRecoveryMode { get; set; }
        public double GateGlitchMaskHigh { get; set; }
        public double GateGlitchMaskLow { get; set; }

        // SA input/output settings
        public AnalogOutType AnalogOutType { get; set; }
        public double ArbIFOutFreq { get; set; }
        public AuxIFOutType AuxIFOutType { get; set; }
        public bool DCCoupled { get; set; }
        public double ExternalReferenceFrequency { get; set; }
        public ExternalReferenceLockBWType ExternalReferenceLockBWType { get; set; }
        public FrequencyReferenceType FrequencyReferenceSource { get; set; }
        public SignalInput SignalInput { get; set; }
        public TriggerOutType Trigger1Output { get; set; }
        public TriggerOutPolarity Trigger1OutputPolarity { get; set; }
        public TriggerOutType Trigger2Output { get; set; }
        public TriggerOutPolarity Trigger2OutputPolarity { get; set; }
        public bool UseRFPreselector { get; set; }
        public MixerSetup MixerSetup { get; set; }
        public bool UseExternalSwitchBox { get; set; }
        public ExternalSignalInput ExternalRxInSwitch { get; set; }
        public bool ExternalRxPreampOn { get; set; }
        public int IOBCustomOutput { get; set; }

        /// <summary>The actual settings the sweep would run with, without sweeping.</summary>
        public CompleteEventArgs PreviewSettings()
        {
            var args = new CompleteEventArgs();
            double sweepTime = ActualSweepTime(null);
            args.ActualSweepTime = sweepTime;
            args.AutoSweepTimeSec = sweepTime;
            args.MaximumSweepRateInHzPerSec = sweepTime > 0.0 ? Math.Abs(Span) / sweepTime : double.NaN;
            args.SelectedAutorangeMode = "Normal";
            args.SelectedDitherState = ADCDither != ADCDitherMode.Off;
            return args;
        }

        protected override void Run()
        {
            CompleteEventArgs args = PreviewSettings();
            Trigger?.Invoke(this, EventArgs.Empty);
            int points = Math.Max(1, DataAmount);
            FileSignal signal = null;
            if (DataSourceLocationType == Agilent.Physics.DataSource.LocationType.File)
            {
                try
                {
                    signal = FileSignal.Load(DataSourceLocation);
                }
                catch (Exception ex)
                {
                    args.ResultInformation = new[] { FileSignal.LoadError(DataSourceLocation, ex) };
                }
            }
            double sweepTime = ActualSweepTime(signal);
            args.ActualSweepTime = sweepTime;
            args.TriggerTime = DateTime.Now.ToString("o");
            if (signal != null)
            {
                args.Data1 = signal.Trace(Span, ResolutionBW, points, sweepTime, ToBucketDetector(DetectorMode1),
                    CenterFrequency - InputSignal.Place(DataSourceLocation, CenterFrequency));
            }
            else
            {
                double rbw = ResolutionBW > 0.0 ? ResolutionBW : 1.0e6;
                var y = new double[points];
                for (int i = 0; i < points; i++)
                {
                    y[i] = -174.0 + 10.0 * Math.Log10(rbw);
                }
                args.Data1 = y;
            }
            if (!Aborted)
            {
                NewData?.Invoke(this, args);
                Complete?.Invoke(this, args);
            }
        }

        private double ActualSweepTime(FileSignal signal)
        {
            if (SweepTime > 0.0)
            {
                return SweepTime;
            }
            if (signal != null)
            {
                return signal.Length * signal.SampleInterval;
            }
            double rbw = ResolutionBW > 0.0 ? ResolutionBW : 1.0e6;
            return Math.Max(1.0e-3, 2.5 * Math.Abs(Span) / (rbw * rbw));
        }

        private static BucketDetector ToBucketDetector(DetectorMode mode)
        {
            string name = mode.ToString().ToLowerInvariant();
            if (name.Contains("neg"))
            {
                return BucketDetector.NegativePeak;
            }
            if (name.Contains("av") || name.Contains("rms"))
            {
                return BucketDetector.Average;
            }
            if (name.Contains("sample"))
            {
                return BucketDetector.Sample;
            }
            return BucketDetector.Peak;
        }
    }
}
