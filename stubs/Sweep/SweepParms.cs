// Stand-in for the analyzer platform's sweep settings (Agilent.SA.GPSA.SweepParms): the inputs of a swept
// acquisition. A plain holder of what the MAC sets; the sweep engine reads it.
using System;
using Agilent.SA.Types;

namespace Agilent.SA.GPSA
{
    public class SweepParms
    {
        private string m_dataSourceParam;

        public SweepParms()
        {
            CenterFrequency = 1.0e9;
            Span = 10.0e6;
            ResolutionBW = 100.0e3;
            VideoBW1 = 100.0e3;
            VideoBW2 = 100.0e3;
            VideoBW3 = 100.0e3;
            DataAmount = 1001;
            SimultaneousTraces = 1;
            NumDetectors = 1;
            SweepTime = 0.01;
            AutoTech = true;
            AcquisitionTech = AcquisitionTech.Swept;
            DataSourceType = SweepSpec.DataSourceType.Local;
            DataSourceParam = string.Empty;
            Detector1 = Detector.Peak;
            Detector2 = Detector.Peak;
            Detector3 = Detector.Peak;
            IFFFTDetector = Detector.Peak;
            VbwAvgType1 = AverageType.Auto;
            VbwAvgType2 = AverageType.Auto;
            VbwAvgType3 = AverageType.Off;
            RbwShape = RbwShape.Gaussian;
            SweepTimeRule = SwpTimeAutoRule.Normal;
            AutoTechRule = SwpTypeAutoRule.DynamicRange;
            ActiveTraceTypes = new TraceType[0];
            MechAttenuation = 10.0;
            RefLevel = 0.0;
            ScalePerDiv = 10.0;
            FftPerSpan = 1;
            BandLock = -1;
            LoBandLock = -1;
            UpdateInterval = 0.3;
            Channels = new Agilent.SAPhysics.Power.ChannelInfo[0];
        }

        // Frequency and buckets
        public double CenterFrequency { get; set; }
        public double Span { get; set; }
        public int DataAmount { get; set; }
        public int SimultaneousTraces { get; set; }
        public int NumDetectors { get; set; }
        public double StepSize { get; set; }
        public double PercentOverlap { get; set; }
        public bool BandLimitExtension { get; set; }
        public int BandLock { get; set; }
        public int LoBandLock { get; set; }

        // Bandwidths, detectors and averaging
        public double ResolutionBW { get; set; }
        public RbwShape RbwShape { get; set; }
        public double VideoBW1 { get; set; }
        public double VideoBW2 { get; set; }
        public double VideoBW3 { get; set; }
        public Detector Detector1 { get; set; }
        public Detector Detector2 { get; set; }
        public Detector Detector3 { get; set; }
        public Detector IFFFTDetector { get; set; }
        public AverageType VbwAvgType1 { get; set; }
        public AverageType VbwAvgType2 { get; set; }
        public AverageType VbwAvgType3 { get; set; }
        public TraceType[] ActiveTraceTypes { get; set; }
        public bool AverageState { get; set; }
        public int AverageNumber { get; set; }
        public int AverageCountNoLimit { get; set; }
        public double MeterRBW { get; set; }
        public double MeterRBW3dB { get; set; }
        public int MeterMeasCount { get; set; }
        public bool UsePrefilter { get; set; }
        public bool EMIDetInitialSettlingMode { get; set; }

        // Sweep type and time
        public double SweepTime { get; set; }
        public SwpTimeAutoRule SweepTimeRule { get; set; }
        public bool AutoTech { get; set; }
        public SwpTypeAutoRule AutoTechRule { get; set; }
        public AcquisitionTech AcquisitionTech { get; set; }
        public double FftWidth { get; set; }
        public int FftPerSpan { get; set; }
        public double FftOverlapRatio { get; set; }
        public bool StripChartMode { get; set; }
        public double UpdateInterval { get; set; }
        public bool SetupOnly { get; set; }
        public bool SignalIdActive { get; set; }
        public bool IncludeSpectrum { get; set; }
        public bool AllowChirpSweep { get; set; }
        public OnOffAuto SteppedBucketEnable { get; set; }
        public Agilent.Physics.PowerMeasurementMethod MeasurementMethod { get; set; }
        public Agilent.Physics.PowerResolutionBandwidthMode ResolutionBandwidthMode { get; set; }
        public Agilent.SAPhysics.Power.ChannelInfo[] Channels { get; set; }

        // Signal source
        public SweepSpec.DataSourceType DataSourceType { get; set; }
        /// <summary>The data file (with a File source); naming another than the run's starts a new run of it (InputSignal.Named).</summary>
        public string DataSourceParam
        {
            get { return m_dataSourceParam; }
            set { m_dataSourceParam = Agilent.Physics.InputSignal.Named(value); }
        }
        public SweepSpec.SimulationType SimulationType { get; set; }
        public Agilent.Physics.DataSource.SimulationType PhysicsSimType { get; set; }
        public Guid ResourceLock { get; set; }
        public Agilent.SA.IRFInputPowerRange RFInputPowerRange { get; private set; } = new Agilent.SA.Utils.RFInputPowerRange();
        public object DataStore { get; set; }

        // SA input/output settings
        public Agilent.SA.MAC.ISAInputOutputSettings SAInputOutputs { get; set; } = new Agilent.SA.MAC.PlainSAInputOutputSettings();
        public Agilent.SA.MAC.CopyFromSystemOnSetupType CopyFromSystemOnSetup { get; set; }

        // Input path
        public double MechAttenuation { get; set; }
        public double ElecAttenuation { get; set; }
        public double SecondInputAttenuation { get; set; }
        public int TotalAtten { get; set; }
        public bool BypassElecAttenuation { get; set; }
        public bool BypassMechAttenuation { get; set; }
        public bool BypassLowbandSwitch { get; set; }
        public bool UpdateMechAttenInExtMixing { get; set; }
        public double MaxMixerLevel { get; set; }
        public double RefLevel { get; set; }
        public double ScalePerDiv { get; set; }
        public double RflOffset { get; set; }
        public double ExtAmpGain { get; set; }
        public bool PreampState { get; set; }
        public PreampBand PreampBand { get; set; }
        public Agilent.Physics.PreAmpMode PreampMode { get; set; }
        public double FeGain { get; set; }
        public ManualAutoOff FeGainMode { get; set; }
        public OnOffHighAuto AdcDither { get; set; }
        public bool IfDithering { get; set; }
        public bool IfGainAuto { get; set; }
        public bool IfHighGain { get; set; }
        public int IFGainOffset { get; set; }
        public LowHigh SweptIfGain { get; set; }
        public FftIfGainUI FftIfGain { get; set; }
        public bool IFMixACPFilter { get; set; }
        public PhaseNoiseOpt PhaseNoiseOpt { get; set; }
        public Agilent.Physics.LOMode LoMode { get; set; }
        public Agilent.Physics.SignalPathOptimizationMode SignalPathOptimizationMode { get; set; }
        public bool UsePreselector { get; set; }
        public double PreselectorOffset { get; set; }
        public OnOffAuto YtfLowNoise { get; set; }
        public bool RFPreselStepMode { get; set; }
        public RFPreselBandLock RFPresel_BandLock { get; set; }
        public Agilent.Physics.RFPresel_CalPathEnum RFPresel_CalPath { get; set; }
        public double RFPresel_FilterTuningFrequency { get; set; }
        public double RFPresel_DDSFrequency { get; set; }
        public bool ImageProtection { get; set; }
        public Keysight.Physics.ImageProtectMode ImageProtect { get; set; }

        // Corrections
        public bool ApplyAmplCorrections { get; set; }
        public bool ApplyMPAdapterAmplCorrections { get; set; }
        public bool NoiseCorrections { get; set; }
        public bool NoiseCorrectionsAlt { get; set; }
        public bool NoiseCorrectionsAdaptive { get; set; }
        public bool NoiseCorrectionsEMIMS { get; set; }

        // Trigger
        public TriggerSource TriggerType { get; set; }
        public double TriggerLevel { get; set; }
        public Slope TriggerSlope { get; set; }
        public double TriggerDelay { get; set; }
        public bool TriggerDelayState { get; set; }
        public bool TraceTimeUsesTriggerDelay { get; set; }
        public bool ZeroSpanTrigDelayCompensation { get; set; }
        public double TriggerHoldoff { get; set; }
        public bool TriggerHoldoffState { get; set; }
        public double TriggerGlitchMaskHigh { get; set; }
        public double TriggerGlitchMaskLow { get; set; }
        public bool AutoTrigger { get; set; }
        public double AutoTriggerTime { get; set; }
        public double TriggerTimerPeriod { get; set; }
        public double TriggerTimerOffset { get; set; }
        public PeriodTrigSyncSource TriggerTimerSyncSource { get; set; }
        public bool ForceFrameTrigSync { get; set; }
        public PeriodTrigSyncSource FrameTrigSync { get; set; }
        public double FrameTrigPeriod { get; set; }
        public double FrameTrigOffsetOnce { get; set; }
        public double FrameTrigSyncGlichMaskHi { get; set; }
        public double FrameTrigSyncGlichMaskLo { get; set; }
        public int PxiBackplaneTrigInLine { get; set; }
        public RfBurstTriggerLevelType RfBurstTriggerLevelType { get; set; }
        public RfBurstTriggerBandwidth RfBurstTriggerBandwidth { get; set; }
        public TVTriggerStandard TvTriggerStandard { get; set; }
        public TVTriggerField TvTriggerField { get; set; }
        public int TvTriggerLine { get; set; }

        // Gate
        public bool GateState { get; set; }
        public GateMethod GateMethod { get; set; }
        public GateControl GateControl { get; set; }
        public TriggerSource GateSource { get; set; }
        public Slope GatePolarity { get; set; }
        public double GateDelay { get; set; }
        public double GateLength { get; set; }
        public double GateLevel { get; set; }
        public double GateHoldoff { get; set; }
        public bool GateHoldoffAuto { get; set; }
        public bool GateLengthFftForced { get; set; }
        public GateDelayCompensation GateDelayCompensation { get; set; }

        // Analog demod listening
        public bool AD_AudioEnable { get; set; }
        public bool AD_Continuous { get; set; }
        public double AD_DeEmphasis { get; set; }
        public bool AD_DeEmphasisEnable { get; set; }
        public DemodType AD_DemodType { get; set; }
        public double AD_RBW3dB { get; set; }

        /// <summary>Applies the SA input/output settings to the sweep; the stand-in keeps them as they are.</summary>
        public void ApplySAInputOutputSettings()
        {
        }

        public SweepParms Clone()
        {
            return (SweepParms)MemberwiseClone();
        }
    }
}
