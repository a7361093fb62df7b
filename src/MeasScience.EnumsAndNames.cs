/*
 * Declares shared constants and plain data shapes for a measurement layer. These are numeric
 * result codes laid out in bands, severity and validity levels, and a large table of string keys
 * for measurement parameters and results. There are also two internal structs that carry sweep
 * settings with a per-region list, a group of demodulation enums, a modulation-and-coding enum and
 * a parameterless delegate. No member here runs any logic: each enum fixes integers and each key
 * fixes a string that other code matches against. Other code matches on those integers and strings
 * rather than on member names. So changing a value, reordering an implicitly numbered member or
 * editing a key's text changes behaviour wherever that value is compared, stored or exchanged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Agilent.SA;
using Agilent.SA.GPSA;
using Agilent.SA.GPSA.Sem;
using Agilent.SA.MAC.AverageEnums;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Physics;
using Agilent.SA.Types;
using Keysight.NativeMemory.Arrays;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// MAC error will be based on SF-MAC-023
    /// </summary>
    public enum TdBebopReturnErrors
    {
        /// <summary>
        /// Values 0 through 8 all carry NO_ERROR in their names, and 9 is the first name containing
        /// ERROR. A check that treats only zero as success would therefore classify the pilot and
        /// slot-count codes as failures. Members 0 to 9 have explicit numbers, which anchor the
        /// implicit block that follows.
        /// </summary>
        BEBOP_RESULT_NO_ERROR = 0,
        BEBOP_NO_ERROR_DOWNLINK_PILOT = 1,
        BEBOP_NO_ERROR_UPLINK_PILOT = 2,
        /// <summary>
        /// The slot-found codes run from ONE at 3 to SIX at 8, so the slot count in the name equals
        /// the value minus 2. For example, FOUR_SLOT_FOUND is 6, and 6 − 2 = 4.
        /// </summary>
        BEBOP_NO_ERROR_ONE_SLOT_FOUND = 3,
        BEBOP_NO_ERROR_TWO_SLOT_FOUND = 4,
        BEBOP_NO_ERROR_THREE_SLOT_FOUND = 5,
        BEBOP_NO_ERROR_FOUR_SLOT_FOUND = 6,
        BEBOP_NO_ERROR_FIVE_SLOT_FOUND = 7,
        BEBOP_NO_ERROR_SIX_SLOT_FOUND = 8,
        BEBOP_ERROR_ONLY_UPLINKSLOT_NOT_FOUND = 9,
        /// <summary>
        /// From here each member takes the previous value plus one: INPUT_VECTOR_TOO_SHORT is 10,
        /// NO_ACTIVE_CHANNEL_FOUND is 11, and so on. Inserting or removing a member anywhere in
        /// this block shifts every later value in it, which changes the meaning of any code already
        /// stored or exchanged as a number.
        /// </summary>
        BEBOP_ERROR_INPUT_VECTOR_TOO_SHORT,
        BEBOP_ERROR_NO_ACTIVE_CHANNEL_FOUND,
        BEBOP_ERROR_NO_PILOT_BURST_FOUND,
        BEBOP_ERROR_NOT_AN_ACTIVE_SLOT,
        BEBOP_ERROR_SUB_FRAME_INDEX_OUT_OF_BOUND,
        BEBOP_ERROR_NO_FULL_SUB_FRAME_FOUND,
        BEBOP_ERROR_MEMORY_FAILURE,
        BEBOP_ERROR_NO_SYNC_CODE_FOUND,
        /// <summary>
        /// By the implicit count, PARM is 18 and GENERIC is 19. Their numbers depend on every
        /// member above them in the block, not on their own line.
        /// </summary>
        BEBOP_ERROR_PARM,
        BEBOP_ERROR_GENERIC,
        BEBOP_ERROR_MORE_THAN_ONE_MIDAMBLE_SHIFT_DETECTED,
        BEBOP_ERROR_FREQUENCY_REFERENCE_PILOT_BUSRT_NOT_ACTIVE,
        BEBOP_ERROR_PLL_FAILURE,
        BEBOP_ERROR_ZERO_DATA_LENGTH,
        BEBOP_ERROR_INCOMPLETE_BURST,
        /// <summary>
        /// NOT_IMPLEMENTED is the last implicit member, at 25. The next member restarts the count
        /// at an explicit 10000, so 26 through 9999 have no name. A member added right here would
        /// get 26 without disturbing the 10000 band.
        /// </summary>
        BEBOP_ERROR_NOT_IMPLEMENTED,
        // Physics Server related 10k range
        BEBOP_RESULT_SET_MEDIATOR_FAIL = 10000,
        /// <summary>
        /// SET_FACADE_FAIL through SET_INPUT_FAIL continue implicitly from 10000, giving 10001 to
        /// 10006. A range test such as value &gt;= 10000 &amp;&amp; value &lt; 20000 groups all
        /// seven members of this band.
        /// </summary>
        BEBOP_RESULT_SET_FACADE_FAIL,
        BEBOP_RESULT_GET_PARA_FAIL,
        BEBOP_RESULT_SET_PARA_FAIL,
        BEBOP_RESULT_INIT_FAIL,
        BEBOP_RESULT_GET_OUTPUT_FAIL,
        /// <summary>
        /// SET_INPUT_FAIL is 10006, so a new member placed after it would get 10007 and stay inside
        /// the same band. The next explicit value, 20000, starts a new band whatever is added here.
        /// </summary>
        BEBOP_RESULT_SET_INPUT_FAIL,
        // Result Generatorr related 20k range
        CALCULATE_RESULT_PILOT_FOR_TIME_REF_NOT_ACTIVE = 20000,
        // Other errors 30k range
        UNKNOWN_ERROR = 30000,
    };
    /// <summary>
    /// MAC measurement level
    /// </summary>
    public enum TdErrorLevel
    {
        /// <summary>
        /// Error
        /// </summary>
        ERROR = 0,
        /// <summary>
        /// Warning
        /// </summary>
        WARNING,
        /// <summary>
        /// Info
        /// </summary>
        INFO
    };

    /// <summary>
    /// Three choices numbered 0, 1 and 2 in declaration order. default(TxpMeasMethod) is
    /// AboveThresholdLvl because it holds 0, so an unassigned field or a zero read back from
    /// storage selects it.
    /// </summary>
    public enum TxpMeasMethod
    {
        AboveThresholdLvl = 0,
        MeasuredBurstWidth,
        SingleTimeSlot
    };

    /// <summary>
    /// Static holder of const string keys for parameters and results. Because each member is const,
    /// its text is copied into every consuming assembly at build time. Editing a value here
    /// therefore reaches another assembly only after that assembly is rebuilt. A member's name and
    /// its string sometimes differ, so a text search for a key must use the string, not the member
    /// name.
    /// </summary>
    public static class Names
    {
        /// <summary>
        /// These four keys contain spaces, so AverageState holds Average State, with the space as
        /// part of the key. Most keys further down have no spaces.
        /// </summary>
        public const string AverageState = "Average State";
        public const string AverageCounter = "Average Counter";
        public const string AverageType = "Average Type";
        public const string AverageNumber = "Average Number";
        public const string NoiseFactors = "NoiseFactors";
        /// <summary>
        /// AmpcorHandler and AmpcorHandlerIQ are separate strings. The MPAdapter members just below
        /// repeat the handler and IDs names with an MPAdapter prefix, giving each variant its own
        /// key text.
        /// </summary>
        public const string AmpcorHandler = "AmpcorHandler";
        public const string AmpcorHandlerIQ = "AmpcorHandlerIQ";
        public const string AmpcorGroupHandler = "AmpcorGroupHandler";
        public const string AmpcorIDs = "AmpcorIDs";
        public const string MPAdapterAmpcorHandler = "MPAdapterAmpcorHandler";
        public const string MPAdapterAmpcorHandlerIQ = "MPAdapterAmpcorHandlerIQ";
        public const string MPAdapterAmpcorIDs = "MPAdapterAmpcorIDs";
        public const string AcquisitionPoints = "AcquisitionPoints";
        public const string AcquisitionTime = "AcquisitionTime";
        public const string ADCDirect = "ADCDirect";
        public const string ADCDither = "ADCDither";
        public const string LoDither = "LoDither";
        public const string LoMixingMode = "LoMixingMode";
        /// <summary>
        /// AnalogOut, AuxIFFreq and AuxIFOut are also spaced strings: Analog Out, Aux IF Freq and
        /// Aux IF Out.
        /// </summary>
        public const string AnalogOut = "Analog Out";
        public const string ArbIFOutFreq = "ArbIFOutFreq";
        public const string AutoRfRangeMode = "AutoRfRangeMode";
        public const string AutoAttenuator = "AutoAttenuator";
        public const string AuxIFFreq = "Aux IF Freq";
        public const string AuxIFOut = "Aux IF Out";
        public const string BBAuxChannelCenterFrequency = "BBAuxChannelCenterFrequency";
        public const string BBAuxChannelBandwidth = "BBAuxChannelBandwidth";
        public const string BBCenterFrequency = "BBCenterFrequency";
        public const string BBGainRangeI = "BBGainRangeI";
        public const string BBGainRangeQ = "BBGainRangeQ";
        /// <summary>
        /// CenterFrequency, BBCenterFrequency above and RFCenterFrequency further down are three
        /// distinct keys. Nothing in this class relates their values to one another.
        /// </summary>
        public const string CenterFrequency = "CenterFrequency";
        public const string Segment2Frequency = "Segment2Frequency";
        public const string ChannelFilterAlpha = "ChannelFilterAlpha";
        public const string ChannelFilterBandwidth = "ChannelFilterBandwidth";
        public const string ChannelFilterBandwidthRatio = "ChannelFilterBandwidthRatio";
        public const string ChannelFilterShape = "ChannelFilterShape";
        public const string ChannelFilterMode = "ChannelFilterMode";
        public const string ChannelFilterDelay = "ChannelFilterDelay";
        public const string ChannelFilterTapCount = "ChannelFilterTapCount";
        public const string ChannelFilterTaps = "ChannelFilterTaps";
        public const string ClippingLevel = "ClippingLevel";
        public const string DBFS = "DBFS";
        public const string DataFormat = "DataFormat";
        public const string DataSourceLocation = "DataSourceLocation";
        public const string DataSourceLocationType = "DataSourceLocationType";
        public const string DataSourceSimulationType = "DataSourceSimulationType";
        public const string DCCoupled = "DCCoupled";
        public const string ElecAttBypass = "ElecAttBypass";
        public const string ElecAttenuation = "ElecAttenuation";
        public const string EmcStandard = "EmcStandard";
        public const string UncompensatedRBW = "UncompensatedRBW";
        public const string ExtendIfFlatness = "ExtendIfFlatness";
        public const string ExternalAtten = "ExternalAtten";
        public const string ExternalReferenceFreqLockBW = "ExternalReferenceFreqLockBW";
        public const string ExternalReferenceFrequency = "ExternalReferenceFrequency";
        public const string FilterShape = "FilterShape";
        public const string ForceFrameTrigSync = "ForceFrameTrigSync";
        /// <summary>
        /// FrameTrigPeriod and FrameTrigSync abbreviate the member name but hold the full words
        /// FrameTriggerPeriod and FrameTriggerSync. The FrameTrig keys after them keep the short
        /// form in their strings.
        /// </summary>
        public const string FrameTrigPeriod = "FrameTriggerPeriod";
        public const string FrameTrigSync = "FrameTriggerSync";
        public const string FrameTrigSyncGlichMaskHi = "FrameTrigSyncGlichMaskHi";
        public const string FrameTrigSyncGlichMaskLo = "FrameTrigSyncGlichMaskLo";
        public const string FrameTrigSyncRfBurstBandwidth = "FrameTrigSyncRfBurstBandwidth";
        public const string FrameTrigOffsetOnce = "FrameTrigOffsetOnce";
        public const string FrequencyMaskTriggerSetup = "FrequencyMaskTriggerSetup";
        public const string TriggerTimeQualificationCriterion = "TriggerTimeQualificationCriterion";
        public const string TriggerTimeQualifyDuration1 = "TriggerTimeQualifyDuration1";
        public const string TriggerTimeQualifyDuration2 = "TriggerTimeQualifyDuration2";
        public const string FrequencyReferenceSource = "FrequencyReferenceSource";
        public const string GateState = "GateState";
        public const string GateLengthFftForced = "GateLengthFftForced";
        public const string NeedZeroSpanTrace = "NeedZeroSpanTrace";
        public const string ZeroSpanAvailable = "ZeroSpanAvailable";
        public const string ZeroSpanSweepTime = "ZeroSpanSweepTime";
        public const string ZeroSpanStartTime = "ZeroSpanStartTime";
        public const string GateMethod = "GateMethod";
        public const string GateSource = "GateSource";
        public const string GateControl = "GateControl";
        public const string GatePolarity = "GatePolarity";
        public const string GateDelay = "GateDelay";
        public const string GateDelayCompensation = "GateDelayCompensation";
        public const string GateDuration = "GateDuration";
        public const string GateLevel = "GateLevel";
        public const string IFBW = "IFBW";
        public const string IFGain = "IFGain";
        public const string IFType = "IFType";
        public const string IFWideMax = "IFWideMax";
        public const string ListSequenceAcquisitionInfo = "ListSequenceAcquisitionInfo";
        /// <summary>
        /// IFAutomation holds IFTypeAuto, so the stored key does not contain the word Automation at
        /// all.
        /// </summary>
        public const string IFAutomation = "IFTypeAuto";
        public const string IFPathSelectionScheme = "IFPathSelectionScheme";
        public const string ImageShiftMixing = "ImageShiftMixing";
        public const string ImageShiftMixingLock = "ImageShiftMixingLock";
        public const string ImageShiftType = "ImageShiftType";
        public const string ImageProtect = "ImageProtect";
        /// <summary>
        /// ActiveTraceTypes is plural as a member, but its key text is the singular
        /// ActiveTraceType.
        /// </summary>
        public const string ActiveTraceTypes = "ActiveTraceType";
        public const string LOMode = "LOMode";
        public const string LowBandSwitchBypass = "LowBandSwitchBypass";
        /// <summary>
        /// FeGain and FeGainMode store the expanded FrontEndGain and FrontEndGainMode.
        /// </summary>
        public const string FeGain = "FrontEndGain";
        public const string FeGainMode = "FrontEndGainMode";
        public const string MechAttenuation = "MechAttenuation";
        /// <summary>
        /// MechAttBypass stores MechAttenBypass. That string differs from the member name and from
        /// the pattern of ElecAttBypass above.
        /// </summary>
        public const string MechAttBypass = "MechAttenBypass";
        public const string SecondInputAttenuation = "SecondInputAttenuation";
        public const string UpdateMechAttenInExtMixing = "UpdateMechAttenInExtMixing";
        public const string RFInputPowerRange = "RFInputPowerRange";
        public const string ApplyAmplCorrections = "ApplyAmplCorrections";
        public const string ApplyMPAdapterAmplCorrections = "ApplyMPAdapterAmplCorrections";
        public const string MaxDataAmount = "MaxDataAmount";
        public const string MaximumSweepRateInHzPerSec = "MaximumSweepRateInHzPerSec";
        public const string AutoSweepTimeSec = "AutoSweepTimeSec";
        public const string MaxMixerLevel = "MaxMixerLevel";
        /// <summary>
        /// NoiseCorrections holds the spaced Noise Corrections, while NoiseCorrectionOn and the
        /// other noise keys beside it are unspaced. These are therefore separate keys.
        /// </summary>
        public const string NoiseCorrections = "Noise Corrections";
        public const string NoiseCorrectionsAdaptive = "NoiseCorrectionsAdaptive";
        public const string NoiseCorrectionLimit = "NoiseCorrectionLimit";
        public const string NoiseCorrectionOn = "NoiseCorrectionOn";
        public const string NumAcquisitions = "NumAcquisitions";
        public const string PhaseNoiseOpt = "PhaseNoiseOpt";
        public const string PhysicsServerLocation = "PhysicsServerLocation";
        public const string PlatformDatabase = "PlatformDatabase";
        public const string PreAmpMode = "PreAmpMode";
        public const string PredictSettings = "PredictSettings";
        public const string PreFilterBW = "PreFilterBW";
        public const string PreFilterEnable = "PreFilterEnable";
        public const string ReferenceLevel = "ReferenceLevel";
        public const string ResourceLock = "ResourceLock";
        public const string RecycleData = "RecycleData";
        public const string RFCenterFrequency = "RFCenterFrequency";
        public const string RFGain = "RFGain";
        public const string RFIOLoss = "RFIOLoss";
        public const string RFInputImpedance = "RFInputImpedance";
        public const string SampleTime = "SampleTime";
        public const string SampleRate = "SampleRate";
        public const string ScalePerDiv = "ScalePerDiv";
        public const string SignalIdActive = "SignalIdActive";
        public const string SignalInput = "SignalInput";
        public const string SkipPhysicsCompleteADCOverload = "SkipPhysicsCompleteADCOverload";
        public const string StripChartMode = "StripChartMode";
        public const string SuppressRegions = "SuppressRegions";
        public const string SuppressRegionsState = "SuppressRegionsState";
        public const string EMIDetInitialSettlingMode = "EMIDetInitialSettlingMode";
        public const string IFMixACPFilter = "IFMixACPFilter";
        public const string PreSelectorOffset = "PreSelectorOffset";
        public const string TimeCorrections = "TimeCorrections";
        public const string Trigger1Out = "Trigger1Out";
        public const string Trigger1OutPolarity = "Trigger1OutPolarity";
        public const string Trigger2Out = "Trigger2Out";
        public const string Trigger2OutPolarity = "Trigger2OutPolarity";
        public const string TriggerDelay = "TriggerDelay";
        public const string TriggerDelayPoints = "TriggerDelayPoints";
        public const string TriggerDelayState = "TriggerDelayState";
        public const string TraceTimeUsesTriggerDelay = "TraceTimeUsesTriggerDelay";
        public const string TrigGlitchMaskToFrameTrigSyncGlitchMask = "TrigGlitchMaskToFrameTrigSyncGlitchMask";
        public const string TriggerGlitchMaskLo = "TriggerGlitchMaskLo";
        public const string TriggerGlitchMaskHi = "TriggerGlitchMaskHi";
        public const string TriggerHoldoff = "TriggerHoldoff";
        public const string TriggerHoldoffMode = "TriggerHoldoffMode";
        public const string TriggerHoldoffType = "TriggerHoldoffType";
        public const string TriggerLevel = "TriggerLevel";
        public const string TriggerSlope = "TriggerSlope";
        public const string TriggerSource = "TriggerSource";
        public const string TriggerType = "TriggerSource";
        public const string TriggerTimeout = "TriggerTimeout";
        public const string ZeroSpanTrigDelayCompensation = "ZeroSpanTrigDelayCompensation";
        public const string PxiBackplaneTriggerLine = "PxiBackplaneTriggerLine";
        public const string UsePreSelector = "UsePreSelector";
        public const string RfPreselStepMode = "RfPreselStepMode";
        public const string VideoDecimation = "VideoDecimation";
        public const string VideoDecimationMode = "VideoDecimationMode";

        // Advanced Trigger parameters supported in MAC
        public const string TriggerInterpolatorTime = "TriggerInterpolatorTime";

        // Hardware Acceleration List parameters
        public const string HWAccListIqConfig = "HWAccListIqConfig";
        public const string HWAccListSweepConfig = "HWAccListSweepConfig";

        public const string GateRecoveryMode = "GateRecoveryMode";
        public const string GateRecovery = "GateRecovery";
        /// <summary>
        /// UpdateSweepingState stores the shorter UpdateSweepState.
        /// </summary>
        public const string UpdateSweepingState = "UpdateSweepState";

        // Measparam that passed down to physics level measurement
        public const string OutputDataType = "OutputDataType";

        // -----------------------------
        // Measparams Local to MAC layer
        public const string SignalPathOptimizationMode = "SignalPathOptimizationMode";
        /// <summary>
        /// SequencedInput and ExtRefLockBwType sit in the block the surrounding comment marks as
        /// local to this layer. That grouping is by position only, since every member of this class
        /// is equally public.
        /// </summary>
        public const string SequencedInput = "SequencedInput";
        public const string ExtRefLockBwType = "ExtRefLockBwType";

        // -------------------------
        // Calculated Value Measparams
        public const string ActualAcquisitionPoints = "ActualAcquisitionPoints";
        /// <summary>
        /// The Actual keys pair by name with AcquisitionPoints, AcquisitionTime, IFBW, IFType and
        /// PreFilterBW defined earlier. Each is its own string, distinct from the setting key it
        /// echoes.
        /// </summary>
        public const string ActualAcqTime = "ActualAcqTime";
        public const string ActualIFBW = "ActualIFBW";
        public const string ActualIFType = "ActualIFType";
        public const string ActualPreFilterBW = "ActualPreFilterBW";
        public const string AuxTriggerDelay = "AuxTriggerDelay";
        /// <summary>
        /// Data, Data2 and Data3, and the ExData and FloatEx sets below, are numbered in parallel,
        /// like the VideoBW, DetectorMode and VbwAvgType sets later on. The first member of each
        /// set carries no numeral.
        /// </summary>
        public const string Data = "Data";
        public const string Data2 = "Data2";
        public const string Data3 = "Data3";
        public const string ExData = "ExData";
        public const string ExData2 = "ExData2";
        public const string ExData3 = "ExData3";
        public const string DataFloat = "DataFloat";
        public const string ExDataFloat = "ExDataFloat";
        public const string NativeDataFloat = "NativeDataFloat";
        public const string DataFloatEx = "DataFloatEx";
        public const string Data2FloatEx = "Data2FloatEx";
        public const string Data3FloatEx = "Data3FloatEx";
        /// <summary>
        /// Errors and ErrorsAndWarnings are different keys even though one string begins with the
        /// other. A prefix match on Errors would hit both.
        /// </summary>
        public const string Errors = "Errors";
        public const string SampleInterval = "SampleInterval";
        public const string ArbitrarySampleRate = "ArbitrarySampleRate";
        public const string ErrorsAndWarnings = "ErrorsAndWarnings";
        public const string StatusBits = "StatusBits";
        public const string MechanicalAttenuatorBypassUsed = "MechanicalAttenuatorBypassUsed";
        public const string ADCOverRange = "ADCOverRange";

        public const string MinAcqRecovery = "MinAcqRecovery";

        /// <summary>
        /// The PwrAcc keys repeat, by name, the acquisition result keys ActualIFBW, SampleInterval,
        /// ActualAcqTime and MinAcqRecovery with a PwrAcc marker. They are separate strings.
        /// </summary>
        public const string ActualPwrAccIFBW = "ActualPwrAccIFBW";
        public const string ActualPwrAccSampleInterval = "ActualPwrAccSampleInterval";
        public const string ActualPwrAccTime = "ActualPwrAccTime";
        public const string MinPwrAccRecovery = "MinPwrAccRecovery";

        public const string NoiseFloor = "NoiseFloor";

        /// <summary>
        /// Only Data, DataFloat and ExData have a RemoteList form. Data2, Data3 and the FloatEx
        /// keys have none.
        /// </summary>
        public const string DataRemoteList = "DataRemoteList";

        public const string DataFloatRemoteList = "DataFloatRemoteList";
        public const string ExDataRemoteList = "ExDataRemoteList";

        public const string DataAmount = "DataAmount";

        public const string ResolutionBW = "ResolutionBW";
        public const string ResolutionBWType = "ResolutionBWType";

        public const string VideoBW = "VideoBW";
        public const string VideoBW2 = "VideoBW2";
        public const string VideoBW3 = "VideoBW3";

        public const string Span = "Span";
        public const string SweepAllowFft = "SweepAllowFft";
        public const string SweepFftConfigType = "SweepFftConfigType";
        public const string SweepMode = "SweepMode";
        public const string SweepModeAuto = "SweepModeAuto";
        public const string SweepModeAutoRule = "SweepModeAutoRule";
        public const string SweepTime = "SweepTime";
        public const string SweepTimeAutoRule = "SweepTimeAutoRule";

        /// <summary>
        /// FftWidth, UpdateInterval and FftOverlapRatio are separate from the FFT length and window
        /// keys declared further down.
        /// </summary>
        public const string FftWidth = "FftWidth";
        public const string UpdateInterval = "UpdateInterval";
        public const string FftOverlapRatio = "FftOverlapRatio";
        public const string ActualSweepTime = "ActualSweepTime";

        public const string SimultaneousTraces = "SimultaneousTraces";

        /// <summary>
        /// DetectorMode has no numeral while its siblings carry 2 and 3. NumDetectors is a separate
        /// key, and nothing here ties its value to how many detector keys are in use.
        /// </summary>
        public const string DetectorMode = "DetectorMode";
        public const string Detector2Mode = "Detector2Mode";
        public const string Detector3Mode = "Detector3Mode";
        public const string IFFFTDetectorMode = "IFFFTDetectorMode";
        public const string NumDetectors = "NumDetectors";

        /// <summary>
        /// VbwAvgTypeAuto has no numbered forms, unlike VbwAvgType2 and VbwAvgType3.
        /// </summary>
        public const string VbwAvgType = "VbwAvgType";
        public const string VbwAvgType2 = "VbwAvgType2";
        public const string VbwAvgType3 = "VbwAvgType3";
        public const string VbwAvgTypeAuto = "VbwAvgTypeAuto";
        public const string NumValidBuckets = "NumValidBuckets";

        public const string ChannelPower = "ChannelPower";

        public const string SelectedAutorangeMode = "SelectedAutorangeMode";
        public const string SelectedDitherState = "SelectedDitherState";

        public const string TriggerTime = "TriggerTime";

        public const string IfDithering = "IfDithering";
        public const string ImageProtection = "ImageProtection";
        public const string AutoTrigger = "AutoTrigger";
        public const string AutoTriggerTime = "AutoTriggerTime";
        public const string BypassElecAttenuation = "BypassElecAttenuation";

        public const string IfHighGain = "IfHighGain";
        public const string IfGainAuto = "IfGainAuto";

        /// <summary>
        /// IfGainState and IFGainOffset differ in capitalisation of If in both member and string,
        /// so a case-sensitive search must try both spellings.
        /// </summary>
        public const string IfGainState = "IfGainState";
        public const string IFGainOffset = "IFGainOffset";

        public const string IncludeSpectrumTrace = "IncludeSpectrumTrace";

        public const string AmplitudeAdjustment = "AmplitudeAdjustment";

        /// <summary>
        /// GateHoldoff, GateHoldoffAuto and GateHoldoffType sit apart from the Gate keys declared
        /// earlier but share their Gate prefix.
        /// </summary>
        public const string GateHoldoff = "GateHoldoff";
        public const string GateHoldoffAuto = "GateHoldoffAuto";
        public const string GateHoldoffType = "GateHoldoffType";

        public const string LowNoiseTuning = "LowNoiseTuning";
		public const string BandLimitExtension = "BandLimitExtension";

        public const string RbwMode = "RbwMode";

        public const string MeasurementMethod = "MeasurementMethod";
        public const string ChannelInfo = "ChannelInfo";

        public const string RfBurstTriggerLevelType = "RfBurstTriggerLevelType";
        public const string RfBurstTriggerBandwidth = "RfBurstTriggerBandwidth";
        public const string UseTriggerGlitchMask = "UseTriggerGlitchMask";
        public const string UseArraySegmentEx = "UseArraySegmentEx";
        public const string PipelinedAcqEnabled = "PipelinedAcqEnabled";
        public const string DataFormatSwept = "DataFormatSwept";

        /// <summary>
        /// The three TV trigger keys are spaced strings beginning with TV, for example TV Trigger
        /// Line.
        /// </summary>
        public const string TvTriggerLine = "TV Trigger Line";
        public const string TvTriggerField = "TV Trigger Field";
        public const string TvTriggerStandard = "TV Trigger Standard";

        public const string MinCurRfEnvPwr = "MinCurRfEnvPwr";
        public const string MaxCurRfEnvPwr = "MaxCurRfEnvPwr";
        public const string MaxCurIQPwr = "MaxCurIQPwr";
        public const string MeanCurPwr = "MeanCurPwr";
        public const string MeanAvgPwr = "MeanAvgPwr";
        public const string PeakToMeanRatio = "PeakToMeanRatio";
        /// <summary>
        /// FreqConversion holds Freq Conversion Type, which adds a word the member name lacks.
        /// </summary>
        public const string FreqConversion = "Freq Conversion Type";

        public const string I_Volts_Trace = "I_Volts_Trace";
        public const string Q_Volts_Trace = "Q_Volts_Trace";
        public const string IQ_Volts_Trace = "IQ_Volts_Trace";
        public const string IQ_MagSqr_Trace = "IQ_MagSqr_Trace";
        public const string IQ_MagSqrLog_Trace = "IQ_MagSqrLog_Trace";
        public const string IQ_dBm_Avg = "IQ_dBm_Avg";

        public const string PreSelExist = "PreSelExist";

        // Fast Capture parameters
        public const string FastCaptureActivated = "FastCaptureActivated";
        /// <summary>
        /// FastCaptureDataFormat is distinct from the general DataFormat and DataFormatSwept keys.
        /// </summary>
        public const string FastCaptureLength = "FastCaptureLength";
        public const string FastCaptureDataFormat = "FastCaptureDataFormat";
        public const string DataSource = "DataSource";
        public const string IQAcquisitionTable = "IQAcquisitionTable";
        public const string CaptureBufferOffset = "CaptureBufferOffset";

        // Segmented Capture parameters
        public const string SegmentedCaptureActivated = "SegmentedCaptureActivated";
        /// <summary>
        /// SegmentPreTrigger, SegmentPostTrigger and SegmentLength each have a Points twin, so
        /// there are two keys per quantity. The shown code does not link the members of a pair.
        /// </summary>
        public const string SegmentCount = "SegmentCount";
        public const string SegmentTimeout = "SegmentTimeout";
        public const string SegmentPreTrigger = "SegmentPreTrigger";
        public const string SegmentPreTriggerPoints = "SegmentPreTriggerPoints";
        public const string SegmentPostTrigger = "SegmentPostTrigger";
        public const string SegmentPostTriggerPoints = "SegmentPostTriggerPoints";
        public const string SegmentTrigger = "SegmentTrigger";
        public const string SegmentTriggerLevel = "SegmentTriggerLevel";
        public const string SegmentTriggerSlope = "SegmentTriggerSlope";
        public const string FixedSegmentLength = "FixedSegmentLength";
        public const string SegmentLength = "SegmentLength";
        public const string SegmentLengthPoints = "SegmentLengthPoints";
        public const string FastSegmentRearm = "FastSegmentRearm";

        // Bebop calcuration and correction
        public const string BebopServer = "BebopServer";

        // FFT parameters 
        public const string Used_Span = "Used_Span";
        /// <summary>
        /// Used_Span here, like Used_WindowLengthInPoints and Used_FftLengthInPoints, keeps the
        /// underscore inside its string.
        /// </summary>
        public const string WindowShape = "WindowShape";
        public const string WindowData = "WindowData";
        public const string WindowLengthInPoints = "WindowLengthInPoints";
        public const string Used_WindowLengthInPoints = "Used_WindowLengthInPoints";
        public const string WindowDelay = "WindowDelay";
        public const string FftLengthInPoints = "FftLengthInPoints";
        public const string Used_FftLengthInPoints = "Used_FftLengthInPoints";
        public const string FftLengthInPointsMaximum = "FftLengthInPointsMaximum";
        /// <summary>
        /// FftPointsFull and FftPointsUsed store FftDataFull and FftDataUsed, so the word Points
        /// does not appear in either key.
        /// </summary>
        public const string FftPointsFull = "FftDataFull";
        public const string FftPointsUsed = "FftDataUsed";
        public const string ENBW = "ENBW";
        public const string WindowZeroPadRatio = "WindowZeroPadRatio";

        public const string MaxFftPwr = "MaxFftPwr";
        public const string MaxIQPwr = "MaxIQPwr";

        public const string AllowFftManualSweepTime = "AllowFftManualSweepTime";

        public const string AvailableFftData_Volts_Trace = "AvailableFftData_Volts_Trace";
        public const string FftData_Volts_Trace = "FftData_Volts_Trace";
        public const string FftData_MagSqr_Trace = "FftData_MagSqr_Trace";
        public const string FftData_MagSqrLog_Trace = "FftData_MagSqrLog_Trace";
        public const string Phase_Rad_Trace = "Phase_Rad_Trace";

        // Hardware Averaging
        public const string HwAveraging = "HwAveraging";
        /// <summary>
        /// AccumulationMode, AccumulationCount and AccumulationPeriod follow the HwAveraging key in
        /// the same group.
        /// </summary>
        public const string AccumulationMode = "AccumulationMode";
        public const string AccumulationCount = "AccumulationCount";
        public const string AccumulationPeriod = "AccumulationPeriod";

        // Preselector related parameters
        public const string RFPresel_BandLock = "RFPreselBandLock";
        /// <summary>
        /// The RFPresel_ members drop the underscore in their strings; for example,
        /// RFPresel_CalPath holds RFPreselCalPath.
        /// </summary>
        public const string RFPresel_CalPath = "RFPreselCalPath";
        public const string RFPresel_DDSFrequency = "RFPreselDDSFrequency";
        public const string RFPresel_TuningFrequency = "RFPreselTuningFrequency";

        // Multiport Adapter related parameters
        public const string MPAdapterGlobalInputPort = "Multiport Adapter GlobalInputPort";
        /// <summary>
        /// Both multiport adapter keys begin with the spaced Multiport Adapter. The earlier
        /// MPAdapter keys use a short unspaced prefix instead.
        /// </summary>
        public const string MultiportAdapterUsed = "Multiport Adapter Used";

        public const string NoiseBwRatio = "NoiseBwRatio";
        public const string ObwPercentagePwr = "ObwPercentagePwr";
        public const string Xdb = "Xdb";

        public const string LSEQSequenceDescriptor = "LSEQSequenceDescriptor";

        /// <summary>
        /// InputClippingValue is a spaced string, separate from the unspaced ClippingLevel key
        /// declared earlier.
        /// </summary>
        public const string InputClippingValue = "Input Clipping Value";

        public const string Histogram = "Histogram";
        public const string Offset = "Offset";
        public const string Shift = "Shift";

        public const string MeasurementTime = "MeasurementTime";
        public const string CenterAmptd = "CenterAmptd";

        public const string SingleCapture = "SingleCapture";

        public const string SetupOnly = "SetupOnly";

        public const string LISNType = "LISNType";
        public const string UserPortLine = "UserPortLine";
        public const string LISNPEarth = "LISNPEarth";
        public const string HighPassFilterMode = "HighPassFilterMode";
        public const string IobCustomOutput = "IobCustomOutput";

        // Analog Demod parameters
        public const string AD_AudioEnable = "Analog Demod Audio Enable";
        /// <summary>
        /// Each analog demod key starts with Analog Demod and a space. AD_RBW3dB places 3dB before
        /// RBW, as in Analog Demod 3dB RBW.
        /// </summary>
        public const string AD_RBW3dB = "Analog Demod 3dB RBW";
        public const string AD_DemodType = "Analog Demod Demod Type";
        public const string AD_Continuous = "Analog Demod Continuous Mode";
        public const string AD_DeEmphasisEnable = "Analog Demod DeEmphasis Enable";
        public const string AD_DeEmphasis = "Analog Demod DeEmphasis";

        // for Spurious invalid scenarios
        public const string EqualizerOn = "EqualizerOn";
        public const string MirrorSpectrumOn = "MirrorSpectrumOn";

        // LTE tdd modulation analysis related parameters
        public const string ReceiverMode = "receiverMode";
        /// <summary>
        /// ReceiverMode and LteIqImbEstReceiverMode are the only keys here whose strings begin with
        /// a lowercase letter, although their member names are capitalised.
        /// </summary>
        public const string LteIqImbEstReceiverMode = "lteIqImbEstReceiverMode";
        }

    /// <summary>
    /// Four levels numbered 0 to 3, named from most to least severe, so a smaller value is a worse
    /// level. default(Severity) is CriticalError, which means an unassigned field reads as the most
    /// severe level.
    /// </summary>
    public enum Severity
    {
        CriticalError = 0, /// i.e.: NoParent
        SevereError, /// i.e.: Out of memory, Autopool not initialized
        MediumError, /// i.e.: ADC overload, frame trigger sync timeout, division by zero
        Warning /// i.e.: TrigHoldoff Truncated, TrigDelayPoints Truncated, RBW override by the system.
    }

    // This is a helper for the IMacMeasurement which holds the settings for each Acquisition.
    internal struct SemSweepParameter
    {
        /// <summary>
        /// All fields are public and this is a value type. Assigning it copies every number and
        /// enum but only the reference held in RegionSettings, so two copies share one list and a
        /// region added through either shows in both. default(SemSweepParameter) leaves
        /// RegionSettings null.
        /// </summary>
        public double CenterFrequency;
        public double Span;
        public double SweepTime;
        public bool SweepTimeState;
        public int DataAmount;
        public double ResolutionBW;
        public Sem.FilterType ResolutionBWType;
        public Types.AcquisitionTech AcqTech;
        public PhysicsEnums.DetectorMode DetMode;
        public double VideoBW;
        /// <summary>
        /// VbwAvgType and AverageType below use two different enums that share the simple name
        /// AverageType. The fully qualified type names are what keep the two apart.
        /// </summary>
        public Agilent.SA.GPSA.AverageType VbwAvgType;
        public bool VbwAvgTypeAuto;
        public double MechAttenuation;
        public double MinPosOffsetFreq;
        public PhysicsEnums.LOMode LoMode;
        public Agilent.SA.MAC.AverageEnums.AverageType AverageType;
        public List<RegionSetting> RegionSettings;
    };

    // This calls contains all the settings and results for each region of the spectrum being swept.
    internal struct SemSweepParameters
    {
        /// <summary>
        /// Carries a subset of SemSweepParameter's scalar fields plus a list. Copying it shares
        /// that list, and default leaves it null. The list names are crossed between the two
        /// structs: here the singular RegionSetting holds EachRegionSetting items, while
        /// SemSweepParameter's plural RegionSettings holds RegionSetting items.
        /// </summary>
        public double CenterFrequency;
        public double Span;
        public double ResolutionBW;
        public Sem.FilterType ResolutionBWType;
        public double VideoBW;
        public List<EachRegionSetting> RegionSetting;
    };

    /// <summary>
    /// Valid is 0, so default(Validity) and any unassigned field read as Valid. The other five
    /// members run from 1 to 5 in declaration order.
    /// </summary>
    public enum Validity
    {
        Valid = 0,
        BWLimited,
        FilterNotApplied,
        InsufficientData,
        InsufficientMemory,
        InaccurateSINADResult
    }

    /// <summary>
    /// Some names here reappear from Validity with different numbers. Casting
    /// ParamsValidity.InsufficientMemory (2) through int gives Validity.FilterNotApplied.
    /// Validity.InsufficientMemory (4) has no member here. Converting between the two enums by name
    /// keeps the meaning.
    /// </summary>
    public enum ParamsValidity
    {
        Valid = 0,
        BandpassFilterNotApplied,
        InsufficientMemory
    }

    /// <summary>
    /// Numbering starts at 1, so default(StepPropertyType), which is 0, matches no member.
    /// Enum.IsDefined returns false for it, and ToString gives "0". BaseSetting and BaseResult are
    /// 1 and 2; Setting and Result are 3 and 4.
    /// </summary>
    internal enum StepPropertyType
    {
        BaseSetting = 1,
        BaseResult,
        Setting,
        Result,
    }

    /// <summary>
    /// By implicit numbering PatternA is 0 and PatternB is 1, so default selects PatternA.
    /// </summary>
    public enum WiMAXVSAOFDMAUplinkPilotPattern
    {
        // The pilots are placed in specified subcarriers (tones)
        //PUSC - zones
        PatternA,

        // The pilots are placed at a constant offset (offset unspecified)
        // from every 4th tone
        // FULL USC or AMCs - zones
        PatternB,
    }

    // ---------------------------------------------------------

    public enum WiMaxVsaDigDemodFOFDMSubcarSel
    {
        vsaDigDemodFOFDMSubcarSelAll = 0,
        vsaDigDemodFOFDMSubcarSelOne = 1,
        vsaDigDemodFOFDMSubcarSelPilots = 2,
        /// <summary>
        /// Def shares the value 0 with the All member, making it a second name for the same value.
        /// Comparisons cannot tell the two apart, and converting 0 back to a name may yield either
        /// one.
        /// </summary>
        vsaDigDemodFOFDMSubcarSelDef = 0
    }

    // ---------------------------------------------------------

    public enum WiMaxVsaDigDemodFOFDMBurstInfoSel
    {
        vsaDigDemodFOFDMBurstInfoSelAuto = 0,
        vsaDigDemodFOFDMBurstInfoSelMan = 1,
        vsaDigDemodFOFDMBurstInfoSelDecode = 2,
        /// <summary>
        /// As in the enum above, Def is 0 and therefore identical to the Auto member. The values 1
        /// and 2 are Man and Decode.
        /// </summary>
        vsaDigDemodFOFDMBurstInfoSelDef = 0
    }

    // ---------------------------------------------------------

    public enum WiMaxVsaDigDemodFOFDMEqTraining
    {
        vsaDigDemodFOFDMEqTrainingChanEst = 0,
        vsaDigDemodFOFDMEqTrainingChanEstData = 1,

        /// vsaDigDemodFOFDMEqTrainingChanEstPilots is same as vsaDigDemodFOFDMEqTrainingChanEst
        /// which uses only preamble
        vsaDigDemodFOFDMEqTrainingChanEstPilots = 2,
        /// <summary>
        /// Def is 1, the same value as ChanEstData. default of this enum is 0, ChanEst, so unlike
        /// the two enums above, an unassigned field does not hold Def. ChanEstPilots keeps its own
        /// value 2, separate from ChanEst's 0 when compared numerically.
        /// </summary>
        Def = 1
    }

    // ---------------------------------------------------------

    public enum WiMaxVsaDigDemodFOFDMHdrStat
    {
        /// <summary>
        /// Six states run from None at 0 to OK at 5. default therefore gives None, and only 5
        /// carries OK in its name.
        /// </summary>
        vsaDigDemodFOFDMHdrStatNone = 0,
        vsaDigDemodFOFDMHdrStatUnk = 1,
        vsaDigDemodFOFDMHdrStatNotFound = 2,
        vsaDigDemodFOFDMHdrStatErrBits = 3,
        vsaDigDemodFOFDMHdrStatErrCRC = 4,
        vsaDigDemodFOFDMHdrStatOK = 5
    }

    /// <summary>
    /// Any method with no parameters and a void return fits this delegate, including a lambda such
    /// as () =&gt; { }. It returns nothing, so a caller learns of failure only through exceptions
    /// or other shared effects. Invoking an unassigned, null instance throws
    /// NullReferenceException.
    /// </summary>
    public delegate void RunMeasurementWorkingItemDelegate();

    /// mcdict: Describes the modulation and coding type (MCS) of the data in the burst.
    /// Defined in WMAN Working Group Draft, dated 2-18-05, to be used in WRAN application 
    /// only. This table is the same for 10MHz, 20MHz and 25MHz bandwidth. The way to interpret
    /// the table: mcdict = CTCuwMod + CTCuwType + CTCuwRate. 
    public enum UcdMcs   /// WiMax Wran Rev0 Table 153
    {
        /// <summary>
        /// Every member has an explicit value, so reordering lines changes no number. Each family
        /// sits in a contiguous range of values.
        /// </summary>
        UMcsQpskCc1_2 = 0,          // QPSK Convolutional 1/2
        UMcsQpskCc3_4 = 1,          // QPSK Convolutional 3/4
        UMcsQam16Cc1_2 = 2,         // 16QAM Convolutional 1/2
        UMcsQam16Cc3_4 = 3,         // 16QAM Convolutional 3/4
        UMcsQam64Cc1_2 = 4,         // 64QAM Convolutional 1/2
        UMcsQam64Cc2_3 = 5,         // 64QAM Convolutional 2/3
        UMcsQam64Cc3_4 = 6,         // 64QAM Convolutional 3/4
        UMcsQpskBtc1_2 = 7,         // QPSK Block Turbo code 1/2
        UMcsQpskBtc3_4 = 8,         // QPSK Block Turbo code 3/4
        UMcsQam16Btc3_5 = 9,        // 16QAM Block Turbo code 3/5
        UMcsQam16Btc4_5 = 10,       // 16QAM Block Turbo code 4/5
        UMcsQam64Btc5_8 = 11,       // 64QAM Block Turbo code 5/8
        UMcsQam64Btc4_5 = 12,       // 64QAM Block Turbo code 4/5

        UMcsQpskCtc1_2 = 13,        // QPSK CTC 1/2
        /// <summary>
        /// Value 14 is skipped: QpskCtc1_2 is 13 and QpskCtc3_4 is 15. (UcdMcs)14 is therefore an
        /// unnamed value, Enum.IsDefined reports false for it, and a loop over the CTC range 13 to
        /// 21 meets one gap.
        /// </summary>
        UMcsQpskCtc3_4 = 15,        // QPSK CTC 3/4
        UMcsQam16Ctc1_2 = 16,       // 16QAM CTC 1/2
        UMcsQam16Ctc3_4 = 17,       // 16QAM CTC 3/4
        UMcsQam64Ctc1_2 = 18,       // 64QAM CTC 1/2
        UMcsQam64Ctc2_3 = 19,       // 64QAM CTC 2/3
        UMcsQam64Ctc3_4 = 20,       // 64QAM CTC 3/4
        UMcsQam64Ctc5_6 = 21,       // 64QAM CTC 5/6

        /// <summary>
        /// Zero tail convolutional codes fill 22 to 28, one per value with no gap, following the
        /// CTC block that ends at 21.
        /// </summary>
        UMcsQpskZtcc1_2 = 22,       // QPSK Zero tail convolutional code 1/2
        UMcsQpskZtcc3_4 = 23,       // QPSK Zero tail convolutional 3/4
        UMcsQam16Ztcc1_2 = 24,      // 16QAM Zero tail convolutional 1/2
        UMcsQam16Ztcc3_4 = 25,      // 16QAM Zero tail convolutional 3/4
        UMcsQam64Ztcc1_2 = 26,      // 64QAM Zero tail convolutional 1/2
        UMcsQam64Ztcc2_3 = 27,      // 64QAM Zero tail convolutional 2/3
        UMcsQam64Ztcc3_4 = 28,      // 64QAM Zero tail convolutional 3/4

        /// <summary>
        /// LDPC rates 2/3 and 3/4 come in A and B forms. The A forms sit at 30–31, 33–34 and 36–37,
        /// and the B forms at 38 to 43, while rate 1/2 has one form per modulation.
        /// </summary>
        UMcsQpskLdpc1_2 = 29,       // QPSK LDPC 1/2
        UMcsQpskLdpc2_3_A = 30,     // QPSK LDPC 2/3-A
        UMcsQpskLdpc3_4_A = 31,     // QPSK LDPC 3/4-A
        UMcsQam16Ldpc1_2 = 32,      // 16QAM LDPC 1/2
        UMcsQam16Ldpc2_3_A = 33,    // 16QAM LDPC 2/3-A
        UMcsQam16Ldpc3_4_A = 34,    // 16QAM LDPC 3/4-A
        UMcsQam64Ldpc1_2 = 35,      // 64QAM LDPC 1/2
        UMcsQam64Ldpc2_3_A = 36,    // 64QAM LDPC 2/3-A
        UMcsQam64Ldpc3_4_A = 37,    // 64QAM LDPC 3/4-A
        UMcsQpskLdpc2_3_B = 38,     // QPSK LDPC 2/3-B
        UMcsQpskLdpc3_4_B = 39,     // QPSK LDPC 3/4-B
        UMcsQam16Ldpc2_3_B = 40,    // 16QAM LDPC 2/3-B
        UMcsQam16Ldpc3_4_B = 41,    // 16QAM LDPC 3/4-B
        UMcsQam64Ldpc2_3_B = 42,    // 64QAM LDPC 2/3-B
        UMcsQam64Ldpc3_4_B = 43,    // 64QAM LDPC 3/4-B

        /// <summary>
        /// This block holds six members, 44 to 49. It has no 64QAM 1/2 and no QPSK or 16QAM 2/3, so
        /// it is not a full grid of modulation and rate.
        /// </summary>
        UMcsQpskCcwoi1_2 = 44,      // QPSK Convolutional 1/2 without IR (Formerly called Concatenated)
        UMcsQpskCcwoi3_4 = 45,      // QPSK Convolutional 3/4 without IR
        UMcsQam16Ccwoi1_2 = 46,     // 16QAM Convolutional 1/2 without IR
        UMcsQam16Ccwoi3_4 = 47,     // 16QAM Convolutional 3/4 without IR
        UMcsQam64Ccwoi2_3 = 48,     // 64QAM Convolutional 2/3 without IR
        UMcsQam64Ccwoi3_4 = 49,     // 64QAM Convolutional 3/4 without IR

        /// <summary>
        /// The 5/6 LDPC rates sit apart from the other LDPC members, at 50 to 52 after the block
        /// ending at 49. A range test that groups LDPC must therefore cover both 29–43 and 50–52.
        /// </summary>
        UMcsQpskLdpc5_6 = 50,       // QPSK LDPC 5/6     
        UMcsQam16Ldpc5_6 = 51,      // 16QAM LDPC 5/6
        UMcsQam64Ldpc5_6 = 52,      // 64QAM LDPC 5/6
    };
}
