/*
 * Gathers the shared vocabulary of a cdma2000 demodulation layer as string keys, numeric constants
 * and enumerations, with no executable code. NameStrings holds the literal keys for settings,
 * results and events, grouped by its own comments into channel names, return value names, event
 * strings and miscellany. Constants holds chip, slot and timing figures with defaults and size
 * limits, and several of these can be derived from one another. The enums give explicit integer
 * values to modes, modulation formats, channel types and BebopError status codes, so reordering
 * members never changes a value.
 */
using System.Collections.Generic;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Has no members of its own and only nests the key, constant and enum types, so every use is
    /// written as Cdma2kDemodCommon.NameStrings.X, Cdma2kDemodCommon.Constants.Y or
    /// Cdma2kDemodCommon.SomeEnum.Z.
    /// </summary>
    public class Cdma2kDemodCommon
    {
        /// <summary>
        /// Each constant's string value, not its identifier, is the key. Renaming an identifier
        /// only affects source that names it, but editing a value changes the key text everywhere
        /// it is used. The values follow no single casing rule, so copy each one exactly rather
        /// than deriving it from the identifier.
        /// </summary>
        public class NameStrings
        {
            // Chammel names
            // Cdma2k
            public const string DemodExecutionMode = "DemodExecutionMode";
            /// <summary>
            /// Shares its name with DemodFlowModeType below: SLOT_BY_SLOT is 0 and
            /// THROUGH_CAPTURE_INTERVAL is 1.
            /// </summary>
            public const string DemodFlowMode = "DemodFlowMode";

            /// <summary>
            /// Shares its name with InitializeModeType below, whose members are CONSTRUCTION (0)
            /// and RADIO_DEV_CHANGED (1).
            /// </summary>
            public const string InitializeMode = "InitializeMode";
            public const string PhysicsServerLocation = "PhysicsServerLocation";
            /// <summary>
            /// The value ends in upper-case BBIQ although the identifier ends in Bbiq. The numeric
            /// default of 50.0 is in Constants.DEFAULT_STD_IMPEDANCE_FOR_BBIQ.
            /// </summary>
            public const string StdImpedanceForBbiq = "StdImpedanceForBBIQ";
            public const string EvmSlotIndex = "evmSlotIndex";
            public const string SkipSynchronization = "skipSynchronization";

            /// <summary>
            /// Distinct from ModFormatUserEntryV further down ("modFormatUserEntryV"); the two keys
            /// differ in both suffix and first-letter case.
            /// </summary>
            public const string ModFormatUserEntryValue = "ModFormatUserEntryValue";

            public const string ActiveFlagUserEntryV = "activeFlagUserEntryV";

            /// <summary>
            /// Shares its name with ActiveIDModeType below. The threshold key on the next line is
            /// the one its existing comment ties to MANUAL_THRESHOLD.
            /// </summary>
            public const string ActiveIDMode = "activeIDMode";
            public const string ActiveIDPowerThresholdInDB = "activeIDPowerThresholdInDB";

            public const string Alpha = "alpha";
            public const string SkipRxFilter = "skipRxFilter";
            /// <summary>
            /// From here the identifiers are aligned in columns, but the values keep their own
            /// lower-camel spelling.
            /// </summary>
            public const string CodeLevelForPkCDE           = "codeLevelForPkCDE";
            public const string CodeWordLength              = "codeWordLength";
            public const string CompensateIQImpairments     = "compensateIQImpairments";
            public const string DemodAnalysisCodeIndex      = "demodAnalysisCodeIndex";
            public const string DemodAnalysisCodeLevel      = "demodAnalysisCodeLevel";
            public const string DemodAnalysisIQPart         = "demodAnalysisIQPart";
            public const string DemodAnalysisPCGInterval    = "demodAnalysisPCGInterval";
            public const string DemodAnalysisPCGOffset      = "demodAnalysisPCGOffset";
            public const string DesiredSlotIndex            = "desiredSlotIndex";
            public const string DisableFrequencyCompensation    = "disableFrequencyCompensation";
            public const string DisablePhaseCompensation    = "disablePhaseCompensation";
            public const string EnableDemodOnlyMode         = "enableDemodOnlyMode";
            public const string EnableOneXEVDVFeatures      = "enableOneXEVDVFeatures";
            public const string EnableIS95Features          = "enableIS95Features";
            public const string EnableMultiChannelTimingCompensation                    = "enableMultiChannelTimingCompensation";
            public const string EstimateIQImpairments       = "estimateIQImpairments";
            public const string EstimateC2kTimeOffset       = "estimateC2kTimeOffset";
            public const string EvmIncludingIQOffset        = "evmIncludingIQOffset";
            public const string IqVectorRatio               = "iqVectorRatio";
            public const string LeastSignificantBitFirst    = "leastSignificantBitFirst";
            /// <summary>
            /// The two Maximum keys start with an upper-case M while the Minimum keys on the
            /// following lines start with a lower-case m; keep that difference when matching text.
            /// </summary>
            public const string MaximumCodeLevelDownlink    = "MaximumCodeLevelDownlink";
            public const string MaximumCodeLevelUplink      = "MaximumCodeLevelUplink";
            public const string MinimumCodeLevelDownlink    = "minimumCodeLevelDownlink";
            public const string MinimumCodeLevelUplink      = "minimumCodeLevelUplink";
            /// <summary>
            /// Shares its name with ModFormatIDModeType below. ModFormatIDModeChannel two lines
            /// down is a separate key.
            /// </summary>
            public const string ModFormatIDMode             = "modFormatIDMode";
            public const string ModFormatUserEntryV         = "modFormatUserEntryV";
            public const string ModFormatIDModeChannel      = "modFormatIDModeChannel";
            /// <summary>
            /// Constants.PN_OFFSET_UNIT_TIME is 52.083 µs per step, so an offset of 10 steps
            /// corresponds to about 520.8 µs.
            /// </summary>
            public const string PnOffset                    = "pnOffset";
            public const string QofFunction                 = "qofFunction";
            public const string SamplingFrequency           = "samplingFrequency";
            public const string SignalChipRate              = "signalChipRate";
            public const string SpectralInversion           = "spectralInversion";
            /// <summary>
            /// The Cwl variant on the next line is a separate key. The same pairing appears for
            /// ChannelAnalysisDemodulatedSymbolBV and SymbolPowerOnOffBV.
            /// </summary>
            public const string StateCodeWordBitV           = "stateCodeWordBitV";
            public const string StateCodeWordBitVCwl        = "stateCodeWordBitVCwl";
            public const string LongCodeMaskBitV            = "longCodeMaskBitV";
            /// <summary>
            /// Shares its name with the downlink sync enums below, NextBopSyncModeDownlinkType and
            /// C2kSyncModeDownlinkType, which both use 0 and 3.
            /// </summary>
            public const string SyncModeSelectionDownlink   = "syncModeSelectionDownlink";
            public const string TotalNumSlots               = "totalNumSlots";
            public const string UseClientCodeWords          = "useClientCodeWords";
            public const string UseMultiChannelEstimator    = "useMultiChannelEstimator";
            public const string ActiveChannelListV          = "activeChannelListV";
            public const string ActiveChannelTauV           = "activeChannelTauV";
            public const string ActiveChannelThetaV         = "activeChannelThetaV";
            public const string BurstedChannelFlag          = "burstedChannelFlag";
            public const string BurstedChannelFlagI         = "burstedChannelFlagI";
            public const string BurstedChannelFlagQ         = "burstedChannelFlagQ";
            public const string ChannelAnalysisDemodulatedSymbolBV = "channelAnalysisDemodulatedSymbolBV";
            /// <summary>
            /// Unlike its partner on the previous line, this value starts with an upper-case C.
            /// </summary>
            public const string ChannelAnalysisDemodulatedSymbolBVCwl = "ChannelAnalysisDemodulatedSymbolBVCwl";
            public const string ChannelAnalysisDespreadSymbolPowerV = "channelAnalysisDespreadSymbolPowerV";
            public const string ChannelAnalysisDespreadSymbolV = "channelAnalysisDespreadSymbolV";
            public const string ChannelAnalysisModFormat    = "channelAnalysisModFormat";
            public const string DescrambledChipV            = "descrambledChipV";
            public const string FirstPcgIndex               = "firstPcgIndex";
            public const string GlobalDecisionPointV        = "globalDecisionPointV";
            public const string GlobalEVMV                  = "globalEVMV";
            public const string GlobalIQOffset              = "globalIQOffset";
            public const string GlobalMagnitudeErrorV       = "globalMagnitudeErrorV";
            public const string GlobalPeakEVM               = "globalPeakEVM";
            public const string GlobalPhaseErrorV           = "globalPhaseErrorV";
            public const string GlobalRho                   = "globalRho";
            public const string GlobalRmsEVM                = "globalRmsEVM";
            public const string GlobalRmsFrequencyError     = "globalRmsFrequencyError";
            public const string GlobalRmsMagnitudeError     = "globalRmsMagnitudeError";
            public const string GlobalRmsPhaseError         = "globalRmsPhaseError";
            public const string NormalizedCDEV              = "normalizedCDEV";
            public const string NormalizedCDPV              = "normalizedCDPV";
            public const string NumActiveChannels           = "numActiveChannels";
            public const string PeakActiveCdeCodeIndex      = "peakActiveCdeCodeIndex";
            public const string PeakActiveCdeCodeLevel      = "peakActiveCdeCodeLevel";
            public const string PeakActiveCdeIQPart         = "peakActiveCdeIQPart";
            public const string PeakActiveCdeValue          = "peakActiveCdeValue";
            public const string PeakCdeCodeIndex            = "peakCdeCodeIndex";
            public const string PeakCdeCodeLevel            = "peakCdeCodeLevel";
            public const string PeakCdeIQPart               = "peakCdeIQPart";
            public const string PeakCdeValue                = "peakCdeValue";
            public const string PschIsInverted              = "pschIsInverted";
            public const string ScrambledChipV              = "scrambledChipV";
            public const string SschIsInverted              = "sschIsInverted";
            public const string SymbolDecisionPointV        = "symbolDecisionPointV";
            public const string SymbolEVMV                  = "symbolEVMV";
            public const string SymbolErrorV                = "symbolErrorV";
            public const string SymbolMagnitudeErrorV       = "symbolMagnitudeErrorV";
            public const string SymbolPeakEVM               = "symbolPeakEVM";
            public const string SymbolPhaseErrorV           = "symbolPhaseErrorV";
            public const string SymbolPowerOnOffBV          = "symbolPowerOnOffBV";
            public const string SymbolPowerOnOffBVCwl       = "symbolPowerOnOffBVCwl";
            public const string SymbolReferenceV            = "symbolReferenceV";
            public const string SymbolRmsEVM                = "symbolRmsEVM";
            public const string SymbolRmsMagnitudeError     = "symbolRmsMagnitudeError";
            public const string SymbolRmsPhaseError         = "symbolRmsPhaseError";
            /// <summary>
            /// Distinct from TimeOffsetSr ("TimeOffsetSr") in the return value group.
            /// </summary>
            public const string TimeOffset                  = "timeOffset";
            public const string TotalPowerInThisSlotInDBm   = "totalPowerInThisSlotInDBm";
            public const string UnnormalizedCDEV            = "unnormalizedCDEV";
            public const string UnnormalizedCDPV            = "unnormalizedCDPV";
            /// <summary>
            /// These five keys start with upper-case letters, unlike most channel keys above.
            /// CodeOrder shares its name with CodeOrderType below.
            /// </summary>
            public const string Composite                   = "Composite";
            public const string MeasType                    = "MeasType";
            public const string CodeOrder                   = "CodeOrder";
            /// <summary>
            /// Numeric defaults for the downlink and uplink base levels are
            /// Constants.DEFAULT_BASE_CODE_LEVEL_DOWNLINK (6) and DEFAULT_BASE_CODE_LEVEL_UPLINK
            /// (5).
            /// </summary>
            public const string BaseCodeLevelDownlink       = "BaseCodeLevelDownlink";
            public const string BaseCodeLevelUplink         = "BaseCodeLevelUplink";


            // return Value Names
            public const string ActualAcquisitionPointsSr   = "ActualAcquisitionPointsSr";
            /// <summary>
            /// In this group and the next, each value is identical in spelling and case to its
            /// identifier, with one exception noted below.
            /// </summary>
            public const string SampleRateSr                = "SampleRateSr";
            public const string IFBWSr                      = "IFBWSr";
            public const string IqRawDataVr                 = "IqRawDataVr";
            public const string CodeDomainPowerVr           = "CodeDomainPowerVr";
            public const string CodeDomainErrorVr           = "CodeDomainErrorVr";
            public const string SymbolRateVr                = "SymbolRateVr";
            public const string SymbolWidthVr               = "SymbolWidthVr";
            public const string ActiveStateVr               = "ActiveStateVr";
            public const string SymbolEvmVr                 = "SymbolEvmVr";
            public const string SymbolMagErrorVr            = "SymbolMagErrorVr";
            public const string SymbolPhaseErrorVr          = "SymbolPhaseErrorVr";
            public const string CorrectedIqVr               = "CorrectedIqVr";
            public const string CorrectedIqDispVr           = "CorrectedIqDispVr";
            public const string SymbolPowerVr               = "SymbolPowerVr";
            public const string SymbolPowerDispVr           = "SymbolPowerDispVr";
            public const string ChipPowerVr                 = "ChipPowerVr";
            public const string DemodBitsAllVr              = "DemodBitsAllVr";
            public const string DemodBitsVr                 = "DemodBitsVr";
            public const string DemodBitsIorQVr             = "DemodBitsIorQVr";
            public const string DemodBitsPackedVr           = "DemodBitsPackedVr";
            /// <summary>
            /// Distinct from ModSchemeSr in the next group. Also distinct from the ModFormat keys
            /// above.
            /// </summary>
            public const string ModSchemeSlotVr             = "ModSchemeSlotVr";

            // WCDMA.BC
            public const string TimeOffsetSr                = "TimeOffsetSr";
            public const string SymbolEvmRmsSr              = "SymbolEvmRmsSr";
            /// <summary>
            /// The value is spelled "SymboEvmPeakSr", without the l that the identifier has. Any
            /// text match against this result must use that exact spelling.
            /// </summary>
            public const string SymbolEvmPeakSr             = "SymboEvmPeakSr";
            public const string SymbolMagErrorSr            = "SymbolMagErrorSr";
            public const string SymbolPhaseErrorSr          = "SymbolPhaseErrorSr";
            public const string TotalPowerByChipSr          = "TotalPowerByChipSr";
            public const string AvgChanPowerSr              = "AvgChanPowerSr";
            public const string TotalPowerByCdpSr           = "TotalPowerByCdpSr";
            public const string TotalActivePowerSr          = "TotalActivePowerSr";
            public const string PilotPowerSr                = "PilotPowerSr";
            public const string MaxActivePowerSr            = "MaxActivePowerSr";
            public const string AvgActivePowerSr            = "AvgActivePowerSr";
            public const string MaxInactivePowerSr          = "MaxInactivePowerSr";
            public const string AvgInactivePowerSr          = "AvgInactivePowerSr";
            public const string NumOfActiveChannelsSr       = "NumOfActiveChannelsSr";
            public const string PSchPowerSr                 = "PSchPowerSr";
            public const string SSchPowerSr                 = "SSchPowerSr";

            /// <summary>
            /// These eight keys split the power statistics above into I-channel and Q-channel forms
            /// with the same Avg/Max and Active/Inactive naming.
            /// </summary>
            public const string IChanAvgActivePowerSr       = "IChanAvgActivePowerSr";
            public const string QChanAvgActivePowerSr       = "QChanAvgActivePowerSr";
            public const string IChanMaxActivePowerSr       = "IChanMaxActivePowerSr";
            public const string QChanMaxActivePowerSr       = "QChanMaxActivePowerSr";
            public const string IChanMaxInactivePowerSr     = "IChanMaxInactivePowerSr";
            public const string QChanMaxInactivePowerSr     = "QChanMaxInactivePowerSr";
            public const string IChanAvgInactivePowerSr     = "IChanAvgInactivePowerSr";
            public const string QChanAvgInactivePowerSr     = "QChanAvgInactivePowerSr";
            public const string ModSchemeSr                 = "ModSchemeSr";
            public const string FirstSlotNumSr              = "FirstSlotNumSr";
            /// <summary>
            /// A separate key from FirstSlotNumSr on the previous line.
            /// </summary>
            public const string FirstSlotNumChSr            = "FirstSlotNumChSr";

            public const string ChannelCdeSr                = "ChannelCdeSr";
            public const string NumPilotBitsSr              = "NumPilotBitsSr";

            // Event strings
            public const string ErrorCompositeAnalysisInSlot    = "ErrorCompositeAnalysisInSlot";
            /// <summary>
            /// These are plain string constants; nothing here ties them to an exception type or
            /// numeric code such as BebopError.
            /// </summary>
            public const string ErrorCompositeAnalysis          = "ErrorCompositeAnalysis";
            public const string ErrorChannelAnalysis            = "ErrorChannelAnalysis";
            public const string ErrorCaptureThroughAnalysis     = "ErrorCaptureThroughAnalysis";

            // Misc
            public const string IsPassOnPostProcess             = "IsPassOnPostProcess";


            public const string Data                        = "Data";
            public const string AcquisitionPoints           = "AcquisitionPoints";
            public const string IsActive                    = "IsActive";
            public const string RunSCHProjection            = "RunSCHProjection";
            /// <summary>
            /// This value and the next contain spaces, so it cannot be used where a key must be a
            /// single identifier-like word.
            /// </summary>
            public const string SttdMode                    = "STTD Mode";
            public const string SttdDiffResultValid         = "STTD Diff Result Valid";
            public const string TriggerInterpolatorTimeSr   = "TriggerInterpolatorTimeSr";
            /// <summary>
            /// The trailing space after "Rc2" is part of the key, and a match without it will not
            /// find it.
            /// </summary>
            public const string Rc1Rc2State = "Rc1 & Rc2 ";
            public const string LongCodeMaskMs              = "LongCodeMaskMs";
            /// <summary>
            /// The identifier ends in Vr but the value ends in V. The value is the same text
            /// "ActiveChannelInfoV" with no r.
            /// </summary>
            public const string ActiveChannelInfoVr         = "ActiveChannelInfoV";

            public const string AnalysisMode                = "analysisMode";
            /// <summary>
            /// Distinct from FdPreFrequencyEstimationFlag below, whose value is
            /// "preFrequencyEstimationFlag" without the do prefix.
            /// </summary>
            public const string DoPreFrequencyEstimationFlag   = "doPreFrequencyEstimationFlag";

            /// <summary>
            /// Has no Downlink/Uplink suffix and starts with a lower-case m, so it is a different
            /// key from MaximumCodeLevelDownlink and MaximumCodeLevelUplink.
            /// </summary>
            public const string MaximumCodeLevel            = "maximumCodeLevel";
            public const string MinimumCodeLevel            = "minimumCodeLevel";
            public const string MultiCarrierFilter          = "multiCarrierFilter";
            public const string PreambleSignature           = "preambleSignature";
            public const string SuppressSCHFlag             = "suppressSCHFlag";
            public const string SyncSlotFormat              = "syncSlotFormat";
            public const string SyncWithInvertedSCH         = "syncWithInvertedSCH";
            public const string CompositeOffCodeLevel       = "CompositeOffCodeLevel";
            public const string EnableHSDPAFeatures         = "enableHSDPAFeatures";
            /// <summary>
            /// Contains spaces, like the STTD keys above.
            /// </summary>
            public const string ActiveChannelListAdjusted   = "Active Channel List Adjusted";

            // for C2K
            public const string C2KGlobalDecisionV              = "C2KGlobalDecisionV";
            public const string C2KGlobalEVMV                   = "C2KGlobalEVMV";
            public const string C2KGlobalPhaseErrorV            = "C2KGlobalPhaseErrorV";
            public const string C2KGlobalMagErrorV              = "C2KGlobalMagErrorV";

            // for Flavor
            public const string FlexModulationFormat        = "FlexModulationFormat";
            public const string MeasFilterType              = "MeasFilterType";
            public const string RefFilterType               = "RefFilterType";
         
            public const string Parameters                  = "Parameters";
            public const string Traces                      = "Traces";
            public const string IorQBurst                   = "IorQBurst";
            /// <summary>
            /// Starts with a lower-case letter, unlike its Parameters/Traces/IorQBurst neighbours.
            /// </summary>
            public const string ChannelAnalysisPhaseOffset  = "channelAnalysisPhaseOffset";
            public const string PowerBurst                  = "powerBurst";

            public const string SymbolBasedSyncCodeIndex    = "symbolBasedSyncCodeIndex";
            public const string SymbolBasedSyncCodeLevel    = "symbolBasedSyncCodeLevel";
            public const string SyncModeSelectionUplink     = "syncModeSelectionUplink";
            /// <summary>
            /// Has no Downlink/Uplink suffix, so it is a separate key from
            /// syncModeSelectionDownlink and syncModeSelectionUplink.
            /// </summary>
            public const string SyncModeSelection           = "syncModeSelection";
            public const string TxDiversityMode             = "txDiversityMode";

            /// <summary>
            /// ResultLengthInSymbol, SamplesPerSymbol and StandardSetup below each have an Fd twin
            /// that differs only by a lower-case first letter.
            /// </summary>
            public const string HwMinimumRecordLengthInSamples  = "hwMinimumRecordLengthInSamples";
            public const string ResultLengthInSymbol            = "ResultLengthInSymbol";
            public const string SamplesPerSymbol                = "SamplesPerSymbol";
            public const string StandardSetup                   = "StandardSetup";

            /// <summary>
            /// Distinct from CompensateIQImpairments ("compensateIQImpairments") above.
            /// </summary>
            public const string FdCompensateIQOffset        = "compensateIQOffset";
            public const string FdFlexModulationFormat      = "flexModulationFormat";
            public const string FdMeasFilterType            = "measFilterType";
            /// <summary>
            /// Both Fd flag keys drop parts of the related keys: this one has no do prefix, and
            /// FdSpectralInversionFlag adds Flag to the spectralInversion key.
            /// </summary>
            public const string FdPreFrequencyEstimationFlag      = "preFrequencyEstimationFlag";
            public const string FdRefFilterType             = "refFilterType";
            public const string FdResultLengthInSymbol      = "resultLengthInSymbol";
            public const string FdSamplesPerSymbol          = "samplesPerSymbol";
            public const string FdSpectralInversionFlag     = "spectralInversionFlag";
            public const string FdStandardSetup             = "standardSetup";
            public const string FdSymbolRate                = "symbolRate";
            /// <summary>
            /// Distinct from GlobalRho ("globalRho"). Likewise FdSymbolIQOffset and
            /// FdSymbolRmsFrequencyError differ from their Global forms.
            /// </summary>
            public const string FdSymbolRho                 = "symbolRho";
            public const string FdSymbolIQOffset            = "symbolIQOffset";
            public const string FdSymbolRmsFrequencyError   = "symbolRmsFrequencyError";
        }

        /// <summary>
        /// All fields are const, so their values are copied into each assembly that uses them; a
        /// change here reaches only code rebuilt against this one. The file's own comments split
        /// them into cdma2k, fine grid and flacilis groups.
        /// </summary>
        public class Constants
        {
            /// <summary>
            /// At PCG_INTERVAL_IN_SEC of 1/800 s, 32 PCGs span 32 × 1.25 ms = 40 ms.
            /// </summary>
            public const int NUM_OF_MAX_PCG = 32;
            /// <summary>
            /// This value is 128, which is 2 to the 7th, while the code level defaults below lie
            /// between 1 and 7. Check how a caller reads it before comparing it with those levels.
            /// </summary>
            public const int MAX_CODE_LEVEL = 128;
            public const int DEFAULT_CODEWORD_LENGTH                = 2;
            public const int SLOT_INDEX_CAPTURE_THROUGH_TRACE      = 0;
            /// <summary>
            /// Same 50.0 as DEFAULT_STD_IMPEDANCE_FOR_BBIQ further down, but the two are separate
            /// constants and can diverge if one is edited.
            /// </summary>
            public const double STD_IMPEDANCE_CONVERT_VAL           = 50.0;
            /// <summary>
            /// The downlink pilot and sync channels share level 6 and sit at code indices 0 and 32.
            /// That matches the well-known cdma2000 forward pilot and sync Walsh assignments of 0
            /// and 32 out of 64.
            /// </summary>
            public const int PILOT_CHANNEL_CODE_LEVEL               = 6;
            public const int PILOT_CHANNEL_CODE_INDEX               = 0;
            public const int SYNC_CHANNEL_CODE_LEVEL                = 6;
            public const int SYNC_CHANNEL_CODE_INDEX                = 32;
            /// <summary>
            /// Uplink pilot level 5 equals both DEFAULT_BASE_CODE_LEVEL_UPLINK and
            /// DEFAULT_MAX_CODE_LEVEL_UPLINK.
            /// </summary>
            public const int PILOT_CHANNEL_CODE_LEVEL_UPLINK        = 5;

            /// <summary>
            /// The activity flags are doubles, so a flag vector holds 1.0 or 0.0 rather than bools
            /// and must be compared against these values.
            /// </summary>
            public const double    CODE_CHANNEL_ACTIVE              = 1.0;      // MEAS_USE_CCC_codechannel_ACTIVE
            public const double    CODE_CHANNEL_INACTIVE            = 0.0;		/* MEAS_USE_CCC_codechannel_INACTIVE */

            /// <summary>
            /// The same number, -999, as DemodModSchemeType.MOD_SCHEME_NOT_SPECIFIED, although that
            /// one is an enum value and this one is a double.
            /// </summary>
            public const double INVALID_RESULT_VALUE                = -999.0;       // for double
            /// <summary>
            /// Equals 512 × PN_OFFSET_UNIT_TIME: 512 × 52.0833 µs = 26666.67 µs.
            /// MAX_TIME_OFFSET_IN_USEC_RHO below is the same figure rounded to seven decimals.
            /// </summary>
            public const double MAX_TIME_OFFSET_IN_USEC             = 26666.666666666668;

            // cdma2k related
            public const double PN_OFFSET_UNIT_TIME                = 52.083333333333336;

            // fine grid related
            public const double INTERNAL_PRE_TRIGGER_VALUE                  = 50e-06;
            /// <summary>
            /// 1536 chips is one PCG interval at DEFAULT_CHIP_RATE: 1.25 ms × 1.2288e6 chips/s =
            /// 1536.
            /// </summary>
            public const int NUM_OF_CHIPS_IN_SLOT                           = 1536;
            /// <summary>
            /// With DEFAULT_TOTAL_NUM_SLOTS of 5, adding these 4 margin slots gives 9 slots, or 9 ×
            /// 1536 = 13824 chips.
            /// </summary>
            public const int NUM_OF_MERGIN_SLOTS_FOR_BEBOP                  = 4;
            public const int DEFAULT_TOTAL_NUM_SLOTS                        = 5;
            public const double DEFAULT_SAMPLING_RATE                       = 3.75e06;
            public const double DEFAULT_IFBW                                = 1.5e06;
            /// <summary>
            /// The downlink defaults keep min ≤ base ≤ max as 2 ≤ 6 ≤ 7. The uplink defaults give 1
            /// ≤ 5 ≤ 5, so the uplink base and maximum coincide.
            /// </summary>
            public const int DEFAULT_BASE_CODE_LEVEL_DOWNLINK               = 6;
            public const int DEFAULT_BASE_CODE_LEVEL_UPLINK                 = 5;
            public const int DEFAULT_MAX_CODE_LEVEL_DOWNLINK                = 7;
            public const int DEFAULT_MAX_CODE_LEVEL_UPLINK                  = 5;
            public const int DEFAULT_MIN_CODE_LEVEL_DOWNLINK                = 2;
            public const int DEFAULT_MIN_CODE_LEVEL_UPLINK                  = 1;
            public const double DEFAULT_STD_IMPEDANCE_FOR_BBIQ              = 50.0;
            /// <summary>
            /// 1/800 s is 1.25 ms. FRAME_INTERVAL_IN_SEC and SLOT_INTERVAL_IN_SEC below hold the
            /// same value.
            /// </summary>
            public const double PCG_INTERVAL_IN_SEC                         = 1.0 / 800;
            public const int VIDEO_DECIMATION_VALUE                         = 2;
            public const int MAX_ACQ_POINTS                                 = 700000;
            /// <summary>
            /// MAX_CHIP_POINTS (60000) is twice MAX_TRACE_POINTS (30000), the same factor as
            /// VIDEO_DECIMATION_VALUE.
            /// </summary>
            public const int MAX_TRACE_POINTS                               = 30000;
            public const int MAX_CHIP_POINTS                                = 60000;

            // flacilis related
            public const int NUM_OF_SLOTS_IN_FLAME                      = 1;
            /// <summary>
            /// Seven margin slots here against NUM_OF_MERGIN_SLOTS_FOR_BEBOP's four in the fine
            /// grid group.
            /// </summary>
            public const int NUM_OF_MERGIN_SLOTS                        = 7;
            /// <summary>
            /// The Rho maximum and the default capture both cover 8 slots. DEFAULT_ACQUISITION_TIME
            /// of 10 ms matches them, since 10 ms / 1.25 ms = 8.
            /// </summary>
            public const int NUM_OF_MAX_SLOTS_RHO                       = 8;
            public const int DEFAULT_TOTAL_NUM_SLOTS_RHO                = 1;
            public const int DEFAULT_NUM_OF_CAPTURE_SLOTS               = 8;
            public const double DEFAULT_CHIP_RATE                       = 1.2288e06; // Hz
            public const double DEFAULT_NORMALIZED_SAMPLING_RATE        = 12.207031250000;
            /// <summary>
            /// 150000 lies between MAX_ACQ_POINTS_RHO (100000) and MAX_ACQ_POINTS (700000), so
            /// whether it is within range depends on which limit a caller checks.
            /// </summary>
            public const int DEFAULT_ACQUISITION_POINTS                 =150000;
            public const double DEFAULT_CENTER_FREQUENCY                = 1e09;
            public const double DEFAULT_PREFILTER_BW                    = 7e06;
            /// <summary>
            /// The flacilis maximum of 7 matches the downlink default maximum, but its minimum of 1
            /// matches the uplink default minimum rather than the downlink's 2.
            /// </summary>
            public const int DEFAULT_MAX_CODE_LEVEL                     = 7;
            public const int DEFAULT_MIN_CODE_LEVEL                     = 1;
            public const int DEFAULT_COMPOSITE_OFF_CODE_LEVEL           = 7;
            /// <summary>
            /// 16 differs from PILOT_CHANNEL_CODE_INDEX (0), so the two pilot indices are not
            /// interchangeable.
            /// </summary>
            public const int DEFAULT_PICH_CODE_INDEX                    = 16;
            public const double FRAME_INTERVAL_IN_SEC                   = 1.0 / 800;
            public const double SLOT_INTERVAL_IN_SEC                    = 1.0 / 800;
            public const double DEFAULT_ACQUISITION_TIME                = 10e-03;
            public const int MAX_ACQ_POINTS_RHO                         = 100000;
            /// <summary>
            /// As a double this differs from MAX_TIME_OFFSET_IN_USEC in the last digits, so an
            /// exact equality test between the two fails.
            /// </summary>
            public const double MAX_TIME_OFFSET_IN_USEC_RHO             = 26666.6666667;
            public const int NUM_OF_MAX_SLOTS_FULL_MODE                 = 1;  // for HSDPA
        }

        /// <summary>
        /// Each of the enums below assigns every value explicitly, so inserting or reordering
        /// members never shifts existing numbers. An int cast to any of them is accepted even when
        /// no member has that value.
        /// </summary>
        public enum DemodExecutionModeType
        {
            DEMOD_RESTARTING         = 0,
            DEMOD_POSTPROCESS_ONLY  = 1
        }
        public enum DemodFlowModeType
        {
            SLOT_BY_SLOT                 = 0,
            THROUGH_CAPTURE_INTERVAL    = 1
        }
        /// <summary>
        /// Five cases numbered 0 to 4 with no gaps.
        /// </summary>
        public enum DemodPostProcessType
        {
            NO_POSTPROCESS                              =   0,
            COMPOSITE_ANALYSIS_REQUIRED                 =   1,
            CHANNEL_ANALYSIS_ONLY                       =   2,
            CHANNEL_ANALYSIS_AND_SLOT_OFFSET_UPDATE     =   3,
            CALC_RESULTS_ONLY                           =   4
        }
        /// <summary>
        /// I, Q and both-parts selections as 0, 1 and 2.
        /// </summary>
        public enum DemodIQPartType
        {
            DEMOD_I_PART    = 0,
            DEMOD_Q_PART    = 1,
            DEMOD_IQ_PART   = 2
        }
        public enum InitializeModeType
        {
            CONSTRUCTION            =   0,
            RADIO_DEV_CHANGED       =   1
        }
        /// <summary>
        /// USER_ENTRY jumps from 1 to 9, leaving 2 to 8 unnamed. ActiveIDModeType uses the same 0,
        /// 1 and 9 numbers plus a 2.
        /// </summary>
        public enum ModFormatIDModeType
        {
            FULL_AUTO   = 0,
            SEMI_AUTO   = 1,
            USER_ENTRY  = 9
        }
        public enum ActiveIDModeType
        {
            FULL_AUTO           = 0,
            SEMI_AUTO           = 1,
            /// <summary>
            /// USER_ENTERED shares the value 2 with MANUAL_THRESHOLD. A switch cannot list both as
            /// case labels, and Enum.ToString for 2 may return either name.
            /// </summary>
            MANUAL_THRESHOLD    = 2,
            USER_ENTRY          = 9,
            // The mode whose threshold the user enters (activeIDPowerThresholdInDB).
            USER_ENTERED        = MANUAL_THRESHOLD
        }
        /// <summary>
        /// No member has the value 1. QPSK here is 0, while NextBopModFormatType.QPSK is 20, so
        /// convert between the two by name, not by casting the number.
        /// </summary>
        public enum DemodModSchemeType
        {
            QPSK                       = 0,
            QAM16                      = 2,
            BPSK_I                     = 3,
            /// <summary>
            /// Numerically equal to Constants.INVALID_RESULT_VALUE.
            /// </summary>
            MOD_SCHEME_NOT_SPECIFIED   = -999

        }
        /// <summary>
        /// A nonzero code does not always mean failure. Values 1 to 8 are NO_ERROR variants that
        /// report a pilot type or a count of slots found, so a test of "code != BEBOP_NO_ERROR"
        /// treats those successes as errors.
        /// </summary>
        public enum BebopError
        {
            BEBOP_NO_ERROR = 0,
            BEBOP_NO_ERROR_DOWNLINK_PILOT = 1,
            BEBOP_NO_ERROR_UPLINK_PILOT = 2,
            /// <summary>
            /// ONE through SIX SLOT_FOUND run from 3 to 8, so the slot count is the value minus 2.
            /// </summary>
            BEBOP_NO_ERROR_ONE_SLOT_FOUND = 3,
            BEBOP_NO_ERROR_TWO_SLOT_FOUND = 4,
            BEBOP_NO_ERROR_THREE_SLOT_FOUND = 5,
            BEBOP_NO_ERROR_FOUR_SLOT_FOUND = 6,
            BEBOP_NO_ERROR_FIVE_SLOT_FOUND = 7,
            BEBOP_NO_ERROR_SIX_SLOT_FOUND = 8,
            /// <summary>
            /// True error codes begin at 9 and run contiguously to 23 for the general group.
            /// </summary>
            BEBOP_ERROR_ONLY_UPLINKSLOT_NOT_FOUND = 9,
            BEBOP_ERROR_INPUT_VECTOR_TOO_SHORT = 10,   // ERR_ENT_PARM_NOT_ENOUGH_DATA
            BEBOP_ERROR_NO_ACTIVE_CHANNEL_FOUND = 11,
            BEBOP_ERROR_NO_PILOT_BURST_FOUND = 12,
            BEBOP_ERROR_NOT_AN_ACTIVE_SLOT = 13,
            BEBOP_ERROR_NO_FULL_SUB_FRAME_FOUND = 14,
            BEBOP_ERROR_MEMORY_FAILURE = 15,
            BEBOP_ERROR_NO_SYNC_CODE_FOUND = 16,
            BEBOP_ERROR_PARM = 17,
            BEBOP_ERROR_GENERIC = 18,
            BEBOP_ERROR_MORE_THAN_ONE_MIDAMBLE_SHIFT_DETECTED = 19,
            BEBOP_ERROR_FREQUENCY_REFERENCE_PILOT_BUSRT_NOT_ACTIVE = 20,
            BEBOP_ERROR_PLL_FAILURE = 21,
            BEBOP_ERROR_ZERO_DATA_LENGTH = 22,
            BEBOP_ERROR_INCOMPLETE_BURST = 23,
            /// <summary>
            /// Further codes are grouped in blocks of a thousand by the name after BEBOP_: GSM from
            /// 1000, EDGE from 2000, WLAN from 3000 and GELATO from 4000.
            /// </summary>
            BEBOP_GSM_ERROR_RC_NO_BURST = 1000,
            BEBOP_GSM_ERROR_RC_SYNC_NOT_FOUND = 1001,
            BEBOP_GSM_ERROR_RC_BURST_TOO_SHORT = 1002,
            BEBOP_GSM_ERROR_RC_NO_BURST_IN_SPECIFIED_TIMESLOT = 1003,
            BEBOP_GSM_ERROR_RC_SIGNAL_TOO_NOISY = 1004,
            BEBOP_EDGE_ERROR_AM_TSC_NOT_FOUND = 2000,
            BEBOP_EDGE_ERROR_PM_TSC_NOT_FOUND = 2001,
            BEBOP_EDGE_ERROR_AMPM_TSC_NOT_FOUND = 2002,
            BEBOP_EDGE_EEROR_AMPM_TSC_INDEX_INCONSISTENT = 2003,
            BEBOP_WLAN_EEROR_NO_BURST_FOUND = 3000,
            BEBOP_WLAN_EEROR_NO_SDF_FOUND = 3001,
            BEBOP_WLAN_EEROR_INVALID_MOD_FMT = 3002,
            BEBOP_WLAN_EEROR_DATA_TOO_SHORT = 3003,
            BEBOP_WLAN_ERROR_MEAS_OFFSET_TOO_LARGE = 3004,
            BEBOP_GELATO_WARNING_NOT_SUFFICIENT_DATA = 4000,
            /// <summary>
            /// One above the highest named code, 4000.
            /// </summary>
            BEBOP_LAST_ERROR = 4001
        }
        public enum CodeOrderType
        {
            HADMRD      =   0,
            BREVerse    =   1
        }
        /// <summary>
        /// Values 0 to 7 carry the BASE_ prefix and 8 to 15 the R_ prefix, each group ending with
        /// an UNKNOWN member. A test of value &lt; 8 separates the two prefixes.
        /// </summary>
        public enum Cdma2kChannelType
        {
            BASE_PICH   = 0,
            BASE_TDPICH = 1,
            BASE_SYNCH  = 2,
            BASE_PCH    = 3,
            BASE_QPCH1  = 4,
            BASE_QPCH2  = 5,
            BASE_QPCH3  = 6,
            BASE_UNKNOWN= 7,
            R_PICH      = 8,
            R_EACH      = 9,
            R_CCCH      = 10,
            R_DCCH      = 11,
            R_FCH       = 12,
            R_SCH1      = 13,
            R_SCH2      = 14,
            R_UNKNOWN   = 15,
        }
        /// <summary>
        /// Uses the same 0 and 3 as C2kSyncModeDownlinkType below, so casting one to the other
        /// through int keeps the pairing of PICH with F_PICH and DPICH with TXDIV_FPICH.
        /// </summary>
        public enum NextBopSyncModeDownlinkType
        {
            PICH    = 0,
            DPICH   = 3,
        }

        public enum C2kSyncModeDownlinkType
        {
            F_PICH   = 0,
            TXDIV_FPICH = 3,
        }
        /// <summary>
        /// Values are grouped by decade: 0 to 2 for unspecified, none and default, the 10s for BPSK
        /// forms, the 20s for QPSK and PSK8, and the 30s for QAM forms. The 90s hold TBD and
        /// DETECTION_FAILED.
        /// </summary>
        public enum NextBopModFormatType
        {
            NOT_SPECIFIED   =   0,
            NONE            =   1,
            DEFAULT         =   2,
            BPSK_I          =   11,
            BPSK_Q          =   12,
            BPSK_PLUS45     =   13,
            BPSK_MINUS45    =   14,
            QPSK            =   20,
            QPSK_PLUS45     =   21,
            PSK8            =   22,
            QAM8            =   30,
            QAM8_PLUS45    =   31,
            QAM16           =   32,
            TBD             =   90,
            /// <summary>
            /// DETECTION_FAILED is 92, distinct from NOT_SPECIFIED (0), so a failed detection can
            /// be told apart from a format never given.
            /// </summary>
            DETECTION_FAILED=   92
        }
        /// <summary>
        /// Two choices numbered 0 and 1.
        /// </summary>
        public enum MeasResultsType
        {
            ABOSLUTE = 0,
            RELATIVE = 1
        }
    }
}
