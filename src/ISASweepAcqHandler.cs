using System;
using System.IO;
using System.Collections;
using System.ComponentModel;

using Agilent.SA.Types;
using Agilent.SA.Dsp;
using Agilent.SA.GPSA;
using Agilent.SA.RathMath;
using Agilent.Common.MemoryManager;
using Agilent.SAPhysics.Hardware;
using Agilent.SAPhysics.Interfaces;
using AscDsp = Agilent.SA.BackusDsp;
using IComplex = Agilent.SA.Complex.IComplex;
using System.Runtime.Remoting;
using Agilent.SAPhysics.LoFrequencySweep;
using Keysight.NativeMemory.Arrays;
using Agilent.Physics;
using Agilent.SA.PlatformDatabase;
using Keysight.Physics;
using Keysight.Physics.Interfaces;
using Agilent.SAPhysics.Power;
using Agilent.SA.MAC.PhysicsEnums;
using DetectorMode = Agilent.SA.MAC.PhysicsEnums.DetectorMode;
using GateSource = Agilent.SA.MAC.PhysicsEnums.GateSource;
using LOMode = Agilent.SA.MAC.PhysicsEnums.LOMode;
using PreAmpMode = Agilent.SA.MAC.PhysicsEnums.PreAmpMode;
using TriggerSlope = Agilent.SA.MAC.PhysicsEnums.TriggerSlope;
using GateControl = Agilent.SA.MAC.PhysicsEnums.GateControl;
using GateMethod = Agilent.SA.MAC.PhysicsEnums.GateMethod;
using PeriodTrigSyncSource = Agilent.SA.MAC.PhysicsEnums.PeriodTrigSyncSource;
using TriggerSource = Agilent.SA.Types.TriggerSource;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Contract for the swept acquisition handler. Properties in the "Parameters" category are
    /// inputs set before Execute. Properties in the "Results" category are filled by a successful
    /// Execute. It merges the MAC, input/output, FFT-config and array-manager contracts into one
    /// surface.
    /// </summary>
    public interface ISASweepAcqHandler : IMacEngine, INamedComponent, IMac, IDisposable, ISAInputOutput, ISweepFftConfig, IArrayManager
    {		
        /// <summary>Applies the handler's input/output settings to the instrument now.</summary>
        void ApplySAInputOutputSettings();

        // Extra "public" parameters for the engine.
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool ADCDither { get; set; }

        /// <summary>
        /// The level of ADC dither. It is kept separate from the boolean ADCDither, and the two
        /// settings can disagree.
        /// </summary>
        OnOffHighAuto ADCDitherLevel { get; set; }
        /// <summary>
        /// Set the center frequency.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double CenterFrequency { get; set; }

        /// <summary>
        /// Turns the ACP filter in the IF mix path on or off.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool IFMixACPFilter { get; set; } 

        /// <summary>
        /// Frequency offset applied to the preselector, in the same units as CenterFrequency.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double PreSelectorOffset { get; set; }

        /// <summary>
        /// When false, the preselector settings below are not used by the acquisition.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool UsePreSelector { get; set; }

        /// <summary>
        /// Selects step mode for the RF preselector. The preselector settings that follow apply
        /// only when a preselector is in use.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool RfPreselStepMode { get; set; }

        /// <summary>
        /// The calibration path used by the RF preselector.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        RFPresel_CalPathEnum RfPresel_CalPath { get; set; }

        /// <summary>
        /// Locks the RF preselector to a band.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        RFPreselBandLock RfPresel_BandLock { get; set; }

        /// <summary>
        /// DDS frequency for the RF preselector, in Hz.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double RFPresel_DDSFrequency { get; set; }

        /// <summary>
        /// The frequency the RF preselector filter is tuned to, in Hz.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double RFPresel_FilterTuningFrequency { get; set; }

        /// <summary>
        /// Per the inline note, -1 means the full data range. Any other value is a count of raw
        /// buckets.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        int DataAmount { get; set; } //specify how many raw data buckets desired, -1 to indicate full data range

        /// <summary>
        /// How many traces are acquired at once. This bounds which of the Data, Data2 and Data3
        /// results carry data.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        int SimultaneousTraces { get; set; }

        /// <summary>
        /// Detector for the first trace. Detector2Mode and Detector3Mode pair with Data2 and Data3.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        DetectorMode DetectorMode { get; set; }

        /// <summary>
        /// Detector for the second simultaneous trace.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        DetectorMode Detector2Mode { get; set; }
        
        /// <summary>
        /// Detector for the third simultaneous trace.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        DetectorMode Detector3Mode { get; set; }

        /// <summary>
        /// Detector applied in IF FFT acquisitions. It is separate from the swept detectors.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        DetectorMode IFFFTDetectorMode { get; set; }

        /// <summary>
        /// The number of active detectors. This is expected to match the detector modes that are
        /// set.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        int NumDetectors { get; set; }

        /// <summary>
        /// VBW averaging type for the first trace. It is overridden when VbwAvgTypeAuto is true.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        AverageType VbwAvgType { get; set; }

        /// <summary>
        /// VBW averaging type for the second trace.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        AverageType VbwAvgType2 { get; set; }
        
        /// <summary>
        /// VBW averaging type for the third trace.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        AverageType VbwAvgType3 { get; set; }
  
        /// <summary>
        /// When true, the handler picks the VBW averaging types itself.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool VbwAvgTypeAuto { get; set; }

        /// <summary>
        /// Reference location for the data. There can be 4 types : File, Window, ErrTerm and I_bin.
        /// </summary>
        [CategoryAttribute( "SASweepAcqHandler Parameters" )]
        string DataSourceLocation { get; set; }

        /// <summary>
        /// Selects how DataSourceLocation is read. It must match the kind of location string
        /// supplied.
        /// </summary>
        [CategoryAttribute( "SASweepAcqHandler Parameters" )]
        LocationType DataSourceLocationType { get; set; }

        /// <summary>
        /// Type of data to use: Normalized Short or Normalized Float. Engine knows how to convert
        /// any internal shorts or floats to the caller's choice.
        /// </summary>
        [CategoryAttribute( "SASweepAcqHandler Parameters" )]
        SimulationType DataSourceSimulationType { get; set; }

        // Session states 
        /// <summary>
        /// Set the span.
        /// </summary>
        [CategoryAttribute( "SASweepAcqHandler Parameters" )]
        double Span { get; set; }

        /// <summary>
        /// Set the resolution bandwidth.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double ResolutionBW { get; set; }

        /// <summary>
        /// Names the RBW filter type that ResolutionBW is interpreted against.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        string ResolutionBWType { get; set; }

        /// <summary>
        /// RBW used by the meter path. It is held apart from the sweep ResolutionBW.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double MeterRBW { get; set; }
		
        /// <summary>
        /// The 3 dB bandwidth of the meter RBW.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double MeterRBW3dB { get; set; }

        /// <summary>
        /// The number of meter measurements to take.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        int MeterMeasCount { get; set; }

        /// <summary>
        /// Turns the prefilter on or off.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool UsePrefilter { get; set; }

        /// <summary>
        /// Set the video bandwidth.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double VideoBW { get; set; }

        /// <summary>
        /// Set the secondary video bandwidth.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double VideoBW2 { get; set; }

        /// <summary>
        /// Set the tertiary video bandwidth.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double VideoBW3 { get; set; }

        /// <summary>
        /// The sweep mode to use. It is overridden when SweepModeAuto is true.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        SweepMode SweepMode { get; set; }

        /// <summary>
        /// When true, SweepMode is chosen by SweepModeAutoRule.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool SweepModeAuto { get; set; }

        /// <summary>
        /// Returns the FFTWidth in Hz;
        /// 
        /// This value is useful if you want to view the actual chunked spectrum.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double FftWidth { get; set; }

        /// <summary>
        /// The rule used to choose the sweep mode automatically.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        SweepModeAutoRule SweepModeAutoRule { get; set; }

        /// <summary>
        /// Set the sweep time in seconds.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double SweepTime { get; set; }

        /// <summary>
        /// The rule used to derive the auto sweep time. The result is reported in AutoSweepTimeSec.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        SweepTimeAutoRule SweepTimeAutoRule { get; set; }

        /// <summary>
        /// Update interval, used for fft and zero span only.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double UpdateInterval { get; set; }

        /// <summary>
        /// The ratio of overlap between 2 FFT records.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double FftOverlapRatio { get; set; }

        /// <summary>
        /// Whether to turn on or off the signal source for the phase noise optimization.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        int PhaseNoiseOpt { get; set; }

        /// <summary>
        /// Whether or not to apply the Amplitude corrections at data handler level.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool ApplyAmplCorrections { get; set; }

        /// <summary>
        /// Controls whether multiport adapter amplitude corrections are applied. It carries no
        /// Category attribute, so property grids do not group it with the rest.
        /// </summary>
        bool ApplyMPAdapterAmplCorrections {get; set;}

        /// <summary>
        /// Whether or not to apply the Noise corrections at data handler.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool NoiseCorrections {get; set;}
        
        /// <summary>
        /// If true, Noise corrections are adaptive, meaning, noise corrections are fixed at frequency-points and are interpolated at dense sweep points
        /// </summary>        
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool NoiseCorrectionsAdaptive { get; set; }

        /// <summary>
        /// Noise Factors for the input data.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]       
        ArraySegmentEx<float> NoiseFactors { get; set; }

        /// <summary>
        /// True or false to indicate whether averaging will be on or off.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool AverageState { get; set; }

        /// <summary>
        /// The number of averages. It takes effect only when AverageState is true.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        int AverageCount { get; set; }

        // sets the waiting hold for an auto trigger
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool AutoTrigger { get; set; }

        /// <summary>
        /// How long to wait, in seconds, before an automatic trigger fires.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double AutoTriggerTime { get; set; }

        /// <summary>
        /// When true, the electronic attenuator is bypassed and ElecAttenuation does not apply.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool BypassElecAttenuation { get; set; }

        /// <summary>
        /// Electronic attenuation, in dB.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double ElecAttenuation { get; set; }

        // 2nd Input Atten for 2Channel test, attenuates input to SUB
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double SecondInputAttenuation { get; set; }

        /// <summary>
        /// Selects high IF gain. It is overridden when IfGainAuto is true.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool IfHighGain { get; set; }

        /// <summary>
        /// When true, the IF gain is chosen automatically.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool IfGainAuto { get; set; }

        /// <summary>
        /// Offset added to the IF gain.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        Int32 IFGainOffset { get; set; }

        /// <summary>
        /// The maximum allowed mixer level.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double MaxMixerLevel { get; set; }

        /// <summary>
        /// The requested LO mode. IUtilitiesWrapper.GetLoMode can resolve a different effective
        /// mode.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        LOMode LoMode { get; set; }

        /// <summary>
        /// Bypasses the low-band switch.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool LowBandSwitchBypass { get;set;}

        /// <summary>
        /// When true, ADC overload reported at physics completion is skipped.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool SkipPhysicsCompleteADCOverload {get;set;}

        /// <summary>
        /// Mechanical attenuation, in dB. It does not apply when BypassMechAttenuation is true.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double MechAttenuation { get; set; }

        /// <summary>
        /// Front-end gain, interpreted according to FeGainMode.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double FeGain { get; set; }

        /// <summary>
        /// Chooses whether the front-end gain is manual, automatic or off.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        ManualAutoOff FeGainMode { get; set; }

        /// <summary>
        /// The mode used to optimize the signal path.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        Agilent.Physics.SignalPathOptimizationMode SignalPathOptimizationMode { get; set; }

        /// <summary>
        /// When true, the mechanical attenuator is bypassed.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool BypassMechAttenuation { get; set; }

        /// <summary>
        /// Sets the preamp mode.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        PreAmpMode PreAmpMode { get; set; }

        /// <summary>
        /// Trigger delay, in seconds. It is applied only when TriggerDelayState is true.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double TriggerDelay { get; set; }

        /// <summary>
        /// The RF input power range setting.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        IRFInputPowerRange RFInputPowerRange { get; set; }

        /// <summary>
        /// Turns the trigger delay on or off.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool TriggerDelayState { get; set; }
        
        /// <summary>
        /// When true, trace time values are taken to include the trigger delay. It has no Category
        /// attribute.
        /// </summary>
        bool TraceTimeUsesTriggerDelay { get; set; }
        
        /// <summary>
        /// The trigger level, for level-type trigger sources.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double TriggerLevel { get; set; }

        /// <summary>
        /// Compensates for trigger delay in zero span.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool ZeroSpanTrigDelayCompensation { get; set; }

        /// <summary>
        /// Chooses how the RF burst trigger level is interpreted.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        RfBurstTriggerLevelType RfBurstTriggerLevelType { get; set; }
        
        /// <summary>
        /// The detection bandwidth for the RF burst trigger.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        RfBurstTriggerBandwidth RFBurstTriggerBandwidth { get; set; }

        /// <summary>
        /// Chooses whether the trigger fires on the rising or falling edge.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        TriggerSlope TriggerSlope { get; set; }

        /// <summary>
        /// Selects the trigger source. Despite the name, the property holds a TriggerSource.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        TriggerSource TriggerType { get; set; }

        /// <summary>
        /// Trigger holdoff time. It is used according to TriggerHoldoffMode and TriggerHoldoffType.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double TriggerHoldoff { get; set; }

        /// <summary>
        /// Turns the trigger holdoff on or off.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool TriggerHoldoffMode { get; set; }

        /// <summary>
        /// Sets how the trigger holdoff is applied.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        TriggerHoldoffType TriggerHoldoffType { get; set; }

        /// <summary>
        /// Forces the frame trigger to synchronize.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool ForceFrameTrigSync { get; set; }

        /// <summary>
        /// The frame trigger period, in seconds.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double FrameTriggerPeriod { get; set; }

        /// <summary>
        /// A one-time offset applied to the frame trigger.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double FrameTrigOffsetOnce { get; set; }

        /// <summary>
        /// The source the periodic frame trigger synchronizes to.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        PeriodTrigSyncSource FrameTriggerSync { get; set; }

        /// <summary>
        /// High glitch-mask time for the frame trigger sync. The name is spelled as it is used
        /// elsewhere.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double FrameTriggerSyncGlichMaskHi { get; set; }

        /// <summary>
        /// Low glitch-mask time for the frame trigger sync.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double FrameTriggerSyncGlichMaskLo { get; set; }

        /// <summary>
        /// The PXI backplane trigger line to use.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        int PxiBackplaneTriggerLine { get; set; }

        /// <summary>
        /// Turns band-limit extension on or off.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool BandLimitExtension {get;set;}

        /// <summary>
        /// Copies the trigger glitch mask onto the frame-sync glitch mask.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool TrigGlitchMaskToFrameTrigSyncGlitchMask { get; set; }

        /// <summary>
        /// The TV line to trigger on. It is used together with TvTriggerField and
        /// TvTriggerStandard.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        int TvTriggerLine { get; set; }

        /// <summary>
        /// The TV field to trigger on.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        TVTriggerField TvTriggerField { get; set; }

        /// <summary>
        /// The TV standard that the TV line number is interpreted under.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        TVTriggerStandard TvTriggerStandard { get; set; }

        /// <summary>
        /// Turns gating on or off. The gate settings that follow apply only when this is true.
        /// </summary>
        [CategoryAttribute( "SASweepAcqHandler Parameters" )]
        bool GateState { get; set; }

        /// <summary>
        /// Forces the gate length used in FFT gating.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool GateLengthFftForced { get; set; }
        
        /// <summary>
        /// The method used for gating.
        /// </summary>
        [CategoryAttribute( "SASweepAcqHandler Parameters" )]
        GateMethod GateMethod { get; set; }

        /// <summary>
        /// The source of the gate signal.
        /// </summary>
        [CategoryAttribute( "SASweepAcqHandler Parameters" )]
        GateSource GateSource { get; set; }

        /// <summary>
        /// Selects how the gate is controlled.
        /// </summary>
        [CategoryAttribute( "SASweepAcqHandler Parameters" )]
        GateControl GateControl { get; set; }

        /// <summary>
        /// The polarity of the gate.
        /// </summary>
        [CategoryAttribute( "SASweepAcqHandler Parameters" )]
        GatePolarity GatePolarity { get; set; }

        /// <summary>
        /// The gate delay, in seconds.
        /// </summary>
        [CategoryAttribute( "SASweepAcqHandler Parameters" )]
        double GateDelay { get; set; }

        /// <summary>
        /// Selects how the gate delay is compensated.
        /// </summary>
        [CategoryAttribute( "SASweepAcqHandler Parameters" )]
        GateDelayCompensation GateDelayCompensation { get; set; }

        /// <summary>
        /// The gate duration, in seconds.
        /// </summary>
        [CategoryAttribute( "SASweepAcqHandler Parameters" )]
        double GateDuration { get; set; }

        /// <summary>
        /// The level for the gate trigger.
        /// </summary>
        [CategoryAttribute( "SASweepAcqHandler Parameters" )]
        double GateLevel { get; set; }

        /// <summary>
        /// The gate holdoff time. It is overridden when GateHoldoffAuto is true.
        /// </summary>
        [CategoryAttribute( "SASweepAcqHandler Parameters" )]
        double GateHoldoff { get; set; }

        /// <summary>
        /// When true, the gate holdoff is chosen automatically.
        /// </summary>
        [CategoryAttribute( "SASweepAcqHandler Parameters" )]
        bool GateHoldoffAuto { get; set; }

        /// <summary>
        /// Identifies the holder of the resource lock. Handlers are expected to share hardware only
        /// under the same Guid.
        /// </summary>
        [CategoryAttribute( "SASweepAcqHandler Parameters" )]
        Guid ResourceLock { get; set; }

        /// <summary>
        /// The reference level, in the display units.
        /// </summary>
        [CategoryAttribute( "SASweepAcqHandler Parameters" )]
        double ReferenceLevel { get; set; }

        /// <summary>
        /// The display scale, per division.
        /// </summary>
        [CategoryAttribute( "SASweepAcqHandler Parameters" )]
        double ScalePerDiv { get; set; }

        /// <summary>
        /// Turns on the signal identification state.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool SignalIdActive { get; set; }

        /// <summary>
        /// Selects the image protection mode. The category string here is spelled differently from
        /// the others, so property grids group this property separately.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parmaeters")]
        ImageProtectMode ImageProtect { get; set; }

        /// <summary>
        /// The trace types that are currently active. It shares the separately spelled category
        /// string.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parmaeters")]
        TraceType[] ActiveTraceTypes { get; set; }

        /// <summary>
        /// An amplitude adjustment applied to the results.
        /// </summary>
        [CategoryAttribute( "SASweepAcqHandler Parameters" )]
        double AmplitudeAdjustment { get; set; }

        /// <summary>
        /// When true, results are delivered through the ArraySegmentEx wrappers rather than the
        /// plain arrays.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool UseArraySegmentEx { get; set; }
        
        /// <summary>
        /// Turns on pipelined acquisition.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool PipelinedAcqEnabled { get; set; }

        /// <summary>
        /// Allows a manual sweep time to be used in FFT mode.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool AllowFftManualSweepTime { get; set; }

        /// <summary>
        /// Set this to FALSE on the client side when it needs to find the Max Sweep Time/Speed capability.  Callers, such as measurements,
        /// can do this BEFORE calling Execute() to query the max sweep speed/time, select params using this cap, then make one call to Execute() to
        /// get valid data.
        /// </summary>
        [Category("SASweepAcqHandler Parameters")]
        bool UpdateSweepingState { get; set; }

        /// <summary>
        /// Set this to TRUE on the client side when it needs to just setup the acquisition only (like for sweep speed calculation)
        /// </summary>
        [Category("SASweepAcqHandler Parameters")]
        bool SetupOnly { get; set; }

        /// <summary>
        /// Actual sweep time, in seconds.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Results")]
        double ActualSweepTime { get; set; }

        /// <summary>
        /// Result trace in dBm as a single-precision array. It is valid after Execute.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Results")]
        SingleArray DataDbm { get; }

        /// <summary>
        /// The dBm result for the second trace.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Results")]
        SingleArray Data2Dbm { get; }

        /// <summary>
        /// The dBm result for the third trace.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Results")]
        SingleArray Data3Dbm { get; }

        /// <summary>
        /// The first trace as a float segment. It is used when UseArraySegmentEx is true.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Results")]
        IArraySegmentExWrapper<float> DataFloatEx { get; }

        /// <summary>
        /// The second trace as a float segment.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Results")]
        IArraySegmentExWrapper<float> Data2FloatEx { get; }

        /// <summary>
        /// The third trace as a float segment.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Results")]
        IArraySegmentExWrapper<float> Data3FloatEx { get; }

        /// <summary>
        /// The first trace as a double-precision segment.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Results")]
        IArraySegmentExWrapper<double> ExData { get; }

        /// <summary>
        /// The second trace as a double-precision segment.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Results")]
        IArraySegmentExWrapper<double> ExData2 { get; }

        /// <summary>
        /// The third trace as a double-precision segment.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Results")]
        IArraySegmentExWrapper<double> ExData3 { get; }

        /// <summary>
        /// The first trace as a plain double array. Only NumValidBuckets entries are meaningful.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Results")]
        double[] Data { get; set; }

        /// <summary>
        /// The second trace as a plain double array.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Results")]
        double[] Data2 { get; set; }

        /// <summary>
        /// The third trace as a plain double array.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Results")]
        double[] Data3 { get; set; }

        /// <summary>
        /// How many buckets in the result arrays hold valid data.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Results")]
        int NumValidBuckets { get; set; }

        /// <summary>
        /// The autorange mode the handler actually selected.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Results")]
        string SelectedAutorangeMode { get; set; }

        /// <summary>
        /// The dither state the handler actually selected.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Results")]
        bool SelectedDitherState { get; set; }

        /// <summary>
        /// When the trigger occurred, held as a string.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Results")]
        string TriggerTime { get; set; }

        /// <summary>
        /// Errors and warnings gathered by the last execution.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Results")]
        Hashtable ErrorsAndWarnings { get; set; }

        /// <summary>
        /// Status bits recorded by the last execution.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Results")]
        Hashtable StatusBits { get; set; }

        /// <summary>
        /// StripChart Mode
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool StripChartMode { get; set; }

        /// <summary>
        /// Turns on the EMI detector's initial settling mode.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool EMIDetInitialSettlingMode { get; set; }

        /// <summary>
        /// Turns on audio demodulation output. The AD_ settings that follow apply only when this is
        /// enabled.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool AD_AudioEnable { get; set; }

        /// <summary>
        /// The 3 dB RBW used for audio demodulation.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double AD_RBW3dB { get; set; }

        /// <summary>
        /// The audio demodulation type.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        Agilent.SA.Types.DemodType AD_DemodType { get; set; }

        /// <summary>
        /// Runs audio demodulation continuously.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool AD_Continuous { get; set; }

        /// <summary>
        /// Turns on de-emphasis for audio demodulation.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool AD_DeEmphasisEnable { get; set; }

        /// <summary>
        /// The de-emphasis value, used when AD_DeEmphasisEnable is true.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        double AD_DeEmphasis { get; set; }

        // End of exposed parameters

        ISweepEngine SweepEngine { get; }

        /// <summary>
        /// Has the info specific for this instrument.
        /// </summary>
        Hashtable PlatformDatabase { get; set; }

        /// <summary>
        /// Returns the maximum of the Hz-Sweep-Speed possible based on RBW or RBW and BW selected
        /// However this needs a successful execute call to obtain the result
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Results")]
        double MaximumSweepRateInHzPerSec { get; set; }

        /// <summary>
        /// Returns the minimum sweep time that analyzer can achieve depending on the RBW and SPAN
        /// However this needs a successful execute call to obtain the result
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Results")]
        double AutoSweepTimeSec { get; set; }

        /// <summary>
        /// The setting for low-noise tuning.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        OnOffAuto LowNoiseTuning { get; set; }

        /// <summary>
        /// When true, the spectrum trace is included alongside the power results.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        bool IncludeSpectrumTrace { get; set; }

        /// <summary>
        /// Selects the RBW mode for power measurements.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        Agilent.Physics.PowerResolutionBandwidthMode RbwMode { get; set; }

        /// <summary>
        /// Selects the power measurement method.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        Agilent.Physics.PowerMeasurementMethod MeasurementMethod { get; set; }

        /// <summary>
        /// Channel definitions. ChannelPower holds one result per channel.
        /// </summary>
        [CategoryAttribute("SASweepAcqhandler Parameters")]
        ChannelInfo[] ChannelInfo { get; set; }

        /// <summary>
        /// Power results for the channels. Each entry lines up by index with ChannelInfo.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Results")]
        double[] ChannelPower { get; set; }

        /// <summary>
        /// Allows to either caputre fast power result as opposed to measured power based on VBW_ = RBW
        /// </summary>
        bool UseFastPower { get; set; }

        /// <summary>
        /// Turns on IF dithering. It is separate from ADC dither.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        Boolean IfDithering { get; set; }

        /// <summary>
        /// Turns image protection on or off. It sits alongside the ImageProtect mode property.
        /// </summary>
        [CategoryAttribute("SASweepAcqHandler Parameters")]
        Boolean ImageProtection { get; set; }
        
        /// <summary>
        /// Raised when the ADC overloads during acquisition.
        /// </summary>
        event EventHandler ADCOverload;
        /// <summary>
        /// Raised when the RF preselector overloads.
        /// </summary>
        event EventHandler RFPreselOverload;
        /// <summary>
        /// Raised when the USB preamp overloads.
        /// </summary>
        event EventHandler UsbPreampOverload;

        /// <summary>
        /// Raised when new data is available.
        /// </summary>
        event EventHandler Newdata; 

        /// <summary>
        /// Prepare before Execute, and release after use. The repeated declaration hides the
        /// inherited member of the same signature.
        /// </summary>
        void PrepareResources();

        /// <summary>
        /// Releases the resources taken by PrepareResources.
        /// </summary>
        void ReleaseResources();

        /// <summary>
        /// Previews the current settings.
        /// </summary>
        void PreviewSettings();



        #region MAC-ARRAYMANAGER Methods

        //The 'getter' first gets the local arrManWhenDisconnected. If that is null, then it gets it from the parent's (IMacInternal) parent's MAC. Then MAC will return it's _localArrManForThisMac. 
        //If that is null then it returns null. Its caller should construct a new ArrayManager. When the 'setter' is called,
        //even if localArrMan == null, it should always save the ArrayManager that is passed into it
        ArrayManager<T> GetArrayManager<T>();

        /// <summary>
        /// Stores the given manager even when it is null. After that, GetArrayManager falls back to
        /// the parent.
        /// </summary>
        void SetArrayManager<T>(ArrayManager<T> localArrManWhenDisconnected);

        /// <summary>
        /// Detaches the parent manager observer before the parent is destroyed.
        /// </summary>
        void RemoveParentArrayManagerObserver(IArrayManagerObserver parentArrManObserver) ;
        
        #endregion


        #region MAC-ARRAYMANAGER Methods

        //The 'getter' first gets the local arrManWhenDisconnected. If that is null, then it gets it from the parent's (IMacInternal) parent's MAC. Then MAC will return it's _localArrManForThisMac. 
        //If that is null then it returns null. Its caller should construct a new ArrayManager. When the 'setter' is called,
        //even if localArrMan == null, it should always save the ArrayManager that is passed into it
        ArrayManager<T> GetArrayManagerMac<T>();

        /// <summary>
        /// Stores the MAC-level manager even when it is null.
        /// </summary>
        void SetArrayManagerMac<T>(ArrayManager<T> localArrManWhenDisconnected);

        #endregion

        /// <summary>
        /// Remoting lifetime members, repeated so that the interface alone is enough to manage a
        /// remote handler.
        /// </summary>
        object GetLifetimeService();

        /// <summary>
        /// Returns the lease object for the remote instance.
        /// </summary>
        object InitializeLifetimeService();

        /// <summary>
        /// Builds the ObjRef used to marshal the handler.
        /// </summary>
        ObjRef CreateObjRef(Type requestedType);
    }
}
