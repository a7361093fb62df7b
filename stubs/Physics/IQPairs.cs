// Stand-in for the analyzer's IQ acquisition requests (Agilent.SAPhysics.IQPairs and the RF settings they share with
// the APD request): the request keeps what the MAC sets; PreviewSettings() answers the actual values; Process()
// delivers the IQ file's signal (DataSourceLocationType File, DataSourceLocation the path) as tuned, filtered and
// sampled by the settings (IqFileSource.Capture), from where its level trigger fires, on its own thread.
using System;
using Agilent.Physics;
using Agilent.Physics.DataSource;

namespace Agilent.Physics
{
    /// <summary>External mixer setup carried with a request.</summary>
    public class MixerSetup
    {
        public IFTypes IFType { get; set; }
        public double HarmonicNumber { get; set; }
        public double ConversionLoss { get; set; }

        public void DeepCopy(MixerSetup other)
        {
            if (other == null)
            {
                return;
            }
            IFType = other.IFType;
            HarmonicNumber = other.HarmonicNumber;
            ConversionLoss = other.ConversionLoss;
        }
    }

    public class HWAccListIQInfo
    {
        public double Time { get; set; }
        public double Frequency { get; set; }
        public double GateRecovery { get; set; }
        public ListGateSource GateSource { get; set; }
        public double EAtten { get; set; }
    }

    /// <summary>Settings of an RF acquisition (IQ pairs, APD), with the acquisition plan and the file source.</summary>
    public abstract class RfAcquisitionRequest : FileSourceRequest
    {
        private readonly MixerSetup m_mixerSetup = new MixerSetup();

        public MixerSetup MixerSetup { get { return m_mixerSetup; } }

        public int AcquisitionPoints { get; set; }
        public double AcquisitionTime { get; set; }
        public bool ADCDirect { get; set; }
        public ADCDitherMode ADCDither { get; set; }
        public bool LoDithering { get; set; }
        public global::Agilent.SA.Types.ImageShiftFrequency ImageShiftType { get; set; }
        public AccumulationModeEnum AccumulationMode { get; set; }
        public int AccumulationCount { get; set; }
        public int AccumulationPeriod { get; set; }
        public bool ArbitrarySampleRate { get; set; }
        public bool AutoAttenuator { get; set; }
        public double CenterFrequency { get; set; }
        public double ChannelFilterAlpha { get; set; }
        public double ChannelFilterBandwidth { get; set; }
        public ChannelFilterShapeEnum ChannelFilterShape { get; set; }
        public global::Agilent.SAPhysics.CapturePlayback.ChannelFilterTapMode ChannelFilterMode { get; set; }
        public double ChannelFilterDelay { get; set; }
        public int ChannelFilterTapCount { get; set; }
        public double[] ChannelFilterTaps { get; set; } = new double[0];
        public global::Agilent.Physics.DataSource.SimulationType DataSourceSimulationType { get; set; }
        public bool ElecAttBypass { get; set; }
        public double ElecAttenuation { get; set; }
        public bool ExtendIfFlatness { get; set; }
        public IFTypes IFType { get; set; }
        public double ExternalAtten { get; set; }
        public RBWType FilterShape { get; set; }
        public bool ForceFrameTrigSync { get; set; }
        public double FrameTriggerPeriod { get; set; }
        public double FrameTrigOffsetOnce { get; set; }
        public PeriodTrigSyncSource FrameTriggerSync { get; set; }
        public double IFBW { get; set; }
        public double IFGain { get; set; }
        public int IFGainOffset { get; set; }
        public LOMode LOMode { get; set; }
        public bool YtfLowNoise { get; set; }
        public double AutoFeGain { get; set; }
        public bool AutoFeGainMode { get; set; }
        public object FrontEndSetup { get; set; }
        public SignalInput SignalInput { get; set; }
        public double MechAttenuation { get; set; }
        public bool MechanicalAttenuatorBypass { get; set; }
        public double SecondInputAttenuation { get; set; }
        public PreAmpMode PreAmpMode { get; set; }
        public double PreFilterBW { get; set; }
        public global::Agilent.SAPhysics.IQPairs.PreFilterEnable PreFilterEnable { get; set; }
        public double PreSelectorOffset { get; set; }
        public OffLowMedHigh RecycleData { get; set; }
        public double RFGain { get; set; }
        public double SampleTime { get; set; }
        public OnOff TimeCorrections { get; set; }
        public int TriggerDelayPoints { get; set; }
        public double TriggerDelay { get; set; }
        public double TriggerHoldoff { get; set; }
        public double TriggerGlitchMaskHigh { get; set; }
        public double TriggerGlitchMaskLow { get; set; }
        public double FrameTrigSyncGlitchMaskHigh { get; set; }
        public double FrameTrigSyncGlitchMaskLow { get; set; }
        public bool RelativeWBBurstTrigger { get; set; }
        public double TriggerLevel { get; set; }
        public TriggerSlope TriggerSlope { get; set; }
        public TriggerSource TriggerSource { get; set; }
        public double TriggerTimeout { get; set; }
        public global::Agilent.SAPhysics.FrequencyMaskTrigger.FrequencyMaskTriggerSetup FrequencyMaskTriggerSetup { get; set; } = new global::Agilent.SAPhysics.FrequencyMaskTrigger.FrequencyMaskTriggerSetup();
        public TriggerTimeQualificationCriteria TriggerTimeQualificationCriterion { get; set; }
        public double TriggerTimeQualifyDuration1 { get; set; }
        public double TriggerTimeQualifyDuration2 { get; set; }
        public bool UsePreSelector { get; set; }
        public int VideoDecimation { get; set; }
        public AutoManual VideoDecimationMode { get; set; }
        public HWAccListIQInfo[] HWAccListIQConfig { get; set; } = new HWAccListIQInfo[0];
        public GateRecoveryMode GateRecoveryMode { get; set; }
        public GateMethod GateMethod { get; set; }
        public double GateLevel { get; set; }
        public GateType GateType { get; set; }
        public GateSlope GateSlope { get; set; }
        public double GateDelay { get; set; }
        public GateSource GateSource { get; set; }
        public double GateDuration { get; set; }
        public RFPresel_BandLockEnum RFPresel_BandLock { get; set; }
        public RFPresel_CalPathEnum RFPresel_CalPath { get; set; }
        public double RFPresel_DDSFrequency { get; set; }
        public double RFPresel_FilterTuningFrequency { get; set; }
        public ExternalReferenceLockBWType ExternalReferenceLockBWType { get; set; }
        public bool DeepCapture { get; set; }
        public bool SegmentedCapture { get; set; }
        public SignalPathOptimizationMode SignalPathOptimization { get; set; }
        public string[] ExtAmpCorIDs { get; set; } = new string[0];
        public bool LowBandSwitchBypass { get; set; }
        public global::Agilent.SAPhysics.IQPairs.FeldsparHardbopControl HardbopControl { get; set; }
        public Guid CaptureID { get; set; }
        public CaptureBitPackingEnum CaptureBitPacking { get; set; }
        public double ArbIFOutFreq { get; set; }
        public AuxIFOutType AuxIFOutType { get; set; }
        public bool DCCoupled { get; set; }
        public double ExternalReferenceFrequency { get; set; }
        public FrequencyReferenceType FrequencyReferenceSource { get; set; }
        public TriggerOutType Trigger1Output { get; set; }
        public TriggerOutPolarity Trigger1OutputPolarity { get; set; }
        public TriggerOutType Trigger2Output { get; set; }
        public TriggerOutPolarity Trigger2OutputPolarity { get; set; }
        public TriggerOutType Trigger3Output { get; set; }
        public TriggerOutPolarity Trigger3OutputPolarity { get; set; }
        public TriggerOutType Trigger4Output { get; set; }
        public TriggerOutPolarity Trigger4OutputPolarity { get; set; }
        public bool UseRFPreselector { get; set; }
        public bool UseExternalSwitchBox { get; set; }
        public ExternalSignalInput ExternalRxInSwitch { get; set; }
        public bool ExternalRxPreampOn { get; set; }
        public TriggerOutType PxiTriggerOutput { get; set; }
        public TriggerOutPolarity PxiTriggerOutputPolarity { get; set; }
        public int PxiTriggerOutputIndex { get; set; }
        public bool CustomUserPortEnabled { get; set; }
        public int IOBCustomOutput { get; set; }

        public int SegmentCount { get; set; }
        public double SegmentTimeout { get; set; }
        public double SegmentPreTrigger { get; set; }
        public int SegmentPreTriggerPoints { get; set; }
        public double SegmentPostTrigger { get; set; }
        public int SegmentPostTriggerPoints { get; set; }
        public TriggerSource SegmentTrigger { get; set; }
        public double SegmentTriggerLevel { get; set; }
        public TriggerSlope SegmentTriggerSlope { get; set; }
        public bool FixedSegmentLength { get; set; }
        public double SegmentLength { get; set; }
        public int SegmentLengthPoints { get; set; }
        public bool FastSegmentRearm { get; set; }

        protected AcquisitionPlan Plan(IqFileData data)
        {
            return AcquisitionPlan.Make(data != null ? data.SampleInterval : 0, IFBW, SampleTime, AcquisitionPoints, AcquisitionTime);
        }

        /// <summary>The actual values of an acquisition by these settings, with the file error if there is one.</summary>
        protected TArgs MakeArgs<TArgs>(AcquisitionPlan plan, PhysicsInformation error) where TArgs : RfAcquisitionEventArgs, new()
        {
            var args = new TArgs
            {
                SampleInterval = plan.SampleInterval,
                ActualAcqTime = plan.AcqTime,
                ActualIFBW = plan.IFBandwidth,
                AcquisitionPoints = plan.Points,
                InputClippingLevel = 1.0,
            };
            if (error != null)
            {
                args.ResultInformation = new[] { error };
            }
            return args;
        }

        /// <summary>The actual values the settings would give, without acquiring.</summary>
        protected TArgs Preview<TArgs>() where TArgs : RfAcquisitionEventArgs, new()
        {
            PhysicsInformation error;
            IqFileData data = ReadSource(out error);
            return MakeArgs<TArgs>(Plan(data), error);
        }

        /// <summary>The samples of an acquisition at CenterFrequency by the plan, or zeros when no file is set.</summary>
        protected float[] Acquire(IqFileData data, AcquisitionPlan plan)
        {
            return IqFileSource.Capture(data, CenterFrequency, plan, data != null ? TriggerStart(data) : 0);
        }

        /// <summary>
        /// Seconds into the (repeating) file where the capture starts: with a level trigger (video, RF burst, video
        /// high-level duration), at the first sample whose power crosses TriggerLevel (dBm) on TriggerSlope, plus
        /// TriggerDelay; otherwise, or when the level is never crossed, at the file's start.
        /// </summary>
        private double TriggerStart(IqFileData data)
        {
            if (TriggerSource != TriggerSource.Video && TriggerSource != TriggerSource.RFBurst
                && TriggerSource != TriggerSource.VideoHighLevelDuration)
            {
                return 0;
            }
            bool falling = TriggerSlope == TriggerSlope.Falling || TriggerSlope == TriggerSlope.Negative;
            double level = Math.Pow(10, TriggerLevel / 10) * 50 / 1000;
            Func<int, bool> above = i => (double)data.Samples[2 * i] * data.Samples[2 * i]
                + (double)data.Samples[2 * i + 1] * data.Samples[2 * i + 1] >= level;
            for (int i = 0; i < data.Points; i++)
            {
                bool now = above(i);
                if (now != above((i + data.Points - 1) % data.Points) && now != falling)
                {
                    return i * data.SampleInterval + TriggerDelay;
                }
            }
            return 0;
        }
    }

    /// <summary>Actual values of an RF acquisition (IQ pairs, APD).</summary>
    public class RfAcquisitionEventArgs : PhysicsResultEventArgs
    {
        public double SampleInterval { get; set; }
        public double ActualAcqTime { get; set; }
        public double ActualIFBW { get; set; }
        public int AcquisitionPoints { get; set; }
        public double InputClippingLevel { get; set; }
        public bool ADCOverRange { get; set; }
    }
}

namespace Agilent.SAPhysics.IQPairs
{
    /// <summary>Actual values and result of an IQ acquisition; Data holds interleaved I,Q volts after Process().</summary>
    public class CompleteEventArgs : RfAcquisitionEventArgs
    {
        public double TriggerInterpolatorTime { get; set; }
        public double DBFS { get; set; }
        public float[] Data { get; set; }
    }

    public class IQPairsRequest : RfAcquisitionRequest
    {
        public DataFormat DataFormat { get; set; }

        /// <summary>Raised on the request's thread when an acquisition has ended (with data or with an error).</summary>
        public event EventHandler<CompleteEventArgs> Complete;

        public CompleteEventArgs PreviewSettings()
        {
            return Preview<CompleteEventArgs>();
        }

        protected override void Run()
        {
            PhysicsInformation error;
            IqFileData data = ReadSource(out error);
            AcquisitionPlan plan = Plan(data);
            CompleteEventArgs args = MakeArgs<CompleteEventArgs>(plan, error);
            if (error != null)
            {
                args.AcquisitionPoints = 0;
                args.ActualAcqTime = 0;
                args.Data = new float[0];
            }
            else
            {
                args.Data = Acquire(data, plan);
            }
            if (!Aborted)
            {
                Complete?.Invoke(this, args);
            }
        }
    }
}

namespace Agilent.SAPhysics.FrequencyMaskTrigger
{
    public class FrequencyMaskTriggerSetup
    {
    }
}
