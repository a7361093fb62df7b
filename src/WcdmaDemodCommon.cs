/*
 * Shared WCDMA demodulation definitions: string keys naming parameters, inputs and results,
 * numeric constants for the frame, slot, chip and OVSF code-level layout, enums whose integer
 * values carry modes and status codes, and static helpers. The helpers convert between code level,
 * symbol rate, symbol width and symbols per slot. They also locate entries in a flattened OVSF
 * power vector, wrap time offsets into one frame and shift dBm values between impedances.
 * GetLevelOffset supplies the start index that GetValueFromOvsfVector reads from. SetupEqualizer
 * calls ConvertEqChFreqResponse first and writes channel-filter settings onto the acquisition
 * handler only when that conversion succeeds; otherwise it turns the channel filter off.
 */
#region Import statements

using Agilent.Common.MemoryManager;
using Agilent.Physics;
using Agilent.SA.Instrument.Configurations;
using Agilent.SA.Instrument.Interfaces.IOs;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.Instrument13xx;
using Agilent.SA.InstInterfaces;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Utils;
using SA = Agilent.SA;
using System;
using System.Collections;
using System.Collections.Generic;
using ChannelFilterShapeEnum = Agilent.SA.MAC.PhysicsEnums.ChannelFilterShapeEnum;


#endregion

namespace Agilent.SA.MAC
{
    #region Measurement Declarations

    /// <summary>
    /// Holds only constants, nested types and static methods, so it carries no per-instance state
    /// and every helper result depends only on its arguments, plus the platform and service calls
    /// in the equalizer and impedance helpers.
    /// </summary>
    public class WcdmaDemodCommon
    {
        #region Constants

        #region Name Strings
        /// <summary>
        /// Lookups match the string values, not the constant names, so renaming a constant is
        /// harmless but editing a value changes the key every user sends or reads. Several values
        /// differ in casing or prefix from their names, so copy the value, not the name, when
        /// matching external keys.
        /// </summary>
        public class NameStrings
        {
            //UCS constants
            public const string DemodExecutionMode = "DemodExecutionMode";
            public const string DemodFlowMode = "DemodFlowMode";
            public const string IsPassOnPostProcess = "IsPassOnPostProcess";
            public const string InitializeMode = "InitializeMode";
            public const string UpdatedParameterName = "UpdatedParameterName";

            //AUX constants
            public const string PhysicsServerLocation = "PhysicsServerLocation";
            public const string ADCAutoRangeMode = "ADCAutoRangeMode";
            public const string ActualIFBW = "ActualIFBW";
            public const string TimeCorrections = "TimeCorrections";
            public const string PreSelectorOffset = "PreSelectorOffset";
            public const string StdImpedanceForBbiq = "StdImpedanceForBBIQ";
            public const string ImpedanceCompensationInDBm = "ImpedanceCompensationInDBm";

            //Parameters
            public const string EvmSlotIndex = "evmSlotIndex";
            public const string SkipSynchronization = "skipSynchronization";
            public const string TestModelId = "TestModelId";
            public const string ModFormatUserEntryValue = "ModFormatUserEntryValue";
            /// <summary>
            /// The value starts with a digit, which a C# identifier cannot, so the constant name
            /// drops the leading "3gpp" that the key itself keeps.
            /// </summary>
            public const string DownlinkPrimaryScramblingCodeNumber = "3gppDownlinkPrimaryScramblingCodeNumber";
            public const string UplinkLongScramblingCodeNumber = "3gppUplinkLongScramblingCodeNumber";
            public const string ScramblerAutoDetectionFlag = "scramblerAutoDetectionFlag";
            public const string HSDPAConstellationVersion = "HSDPAConstellationVersion";
            public const string IorQBurst = "IorQBurst";
            public const string ActiveFlagUserEntryV = "activeFlagUserEntryV";
            public const string ActiveIDMode = "activeIDMode";
            public const string ActiveIDPowerThresholdInDB = "activeIDPowerThresholdInDB";
            public const string Alpha = "alpha";
            public const string SkipRxFilter = "skipRxFilter";
            public const string AnalysisMode = "analysisMode";
            public const string CalculateEVMWithoutHeadAndTail = "calculateEVMWithoutHeadAndTail";
            public const string ChannelAnalysisPhaseOffset = "channelAnalysisPhaseOffset";
            public const string CodeLevelForPkCDE = "codeLevelForPkCDE";
            public const string CodeWordLength = "codeWordLength";
            public const string CompensateIQImpairments = "compensateIQImpairments";
            public const string DemodAnalysisCodeIndex = "demodAnalysisCodeIndex";
            public const string DemodAnalysisCodeLevel = "demodAnalysisCodeLevel";
            public const string DemodAnalysisIQPart = "demodAnalysisIQPart";
            public const string DemodAnalysisPCGInterval = "demodAnalysisPCGInterval";
            public const string DemodAnalysisPCGOffset = "demodAnalysisPCGOffset";
            public const string DerivedSpecFlag = "derivedSpecFlag";
            public const string DesiredSlotIndex = "desiredSlotIndex";
            public const string DisableFrequencyCompensation = "disableFrequencyCompensation";
            public const string DisablePhaseCompensation = "disablePhaseCompensation";
            public const string DisableSlotBySlotFreqCompen = "disableSlotBySlotFreqCompen";
            public const string DoPreFrequencyEstimationFlag = "doPreFrequencyEstimationFlag";

            public const string EnableDemodOnlyMode = "enableDemodOnlyMode";
            public const string EnableHSDPAFeatures = "enableHSDPAFeatures";
            public const string EnableEHSPAFeatures = "enableEHSPAFeatures";

            public const string EnableMultiChannelTimingCompensation = "enableMultiChannelTimingCompensation";
            public const string EstimateIQImpairments = "estimateIQImpairments";
            public const string EvmIncludingIQOffset = "evmIncludingIQOffset";
            public const string HSDPCCHBurst = "HSDPCCHBurst";
            public const string IqVectorRatio = "iqVectorRatio";
            public const string LeastSignificantBitFirst = "leastSignificantBitFirst";
            public const string MAryModemPhaseOffset = "mAryModemPhaseOffset";
            public const string MaximumCodeLevel = "maximumCodeLevel";
            public const string MinimumCodeLevelDownlink = "minimumCodeLevelDownlink";
            public const string MinimumCodeLevelUplink = "minimumCodeLevelUplink";
            public const string ModFormatIDMode = "modFormatIDMode";
            public const string ModFormatUserEntryV = "modFormatUserEntryV";
            public const string ModFormatIDModeChannel = "modFormatIDModeChannel";
            public const string MultiCarrierFilter = "multiCarrierFilter";
            public const string PnOffset = "pnOffset";
            public const string PowerBurst = "powerBurst";
            public const string PreambleSignature = "preambleSignature";
            public const string SamplingFrequency = "samplingFrequency";
            public const string SignalChipRate = "signalChipRate";
            public const string SpectralInversion = "spectralInversion";
            public const string StateCodeWordBitV = "stateCodeWordBitV";
            public const string StateCodeWordBitVCwl = "stateCodeWordBitVCwl";
            public const string SuppressSCHFlag = "suppressSCHFlag";
            public const string SymbolBasedSyncCodeIndex = "symbolBasedSyncCodeIndex";
            public const string SymbolBasedSyncCodeLevel = "symbolBasedSyncCodeLevel";
            public const string SyncModeSelectionDownlink = "syncModeSelectionDownlink";
            public const string SyncModeSelectionUplink = "syncModeSelectionUplink";
            public const string SyncSlotFormat = "syncSlotFormat";
            public const string SyncWithInvertedSCH = "syncWithInvertedSCH";
            public const string TDPCHDetectionMode = "tDPCHDetectionMode";
            public const string TDPCHUserEntryValue = "tDPCHUserEntryValue";
            public const string TotalNumSlots = "totalNumSlots";
            public const string TxDiversityMode = "txDiversityMode";
            public const string UseClientCodeWords = "useClientCodeWords";
            public const string UseMultiChannelEstimator = "useMultiChannelEstimator";

            public const string SyncConfig = "syncConfig";
            public const string AdaptiveSyncConfig = "adaptiveSyncConfig";
            public const string FineTimingFlag = "fineTimingFlag";

            public const string SCCPCHCodeLevel = "SCCPCHCodeLevel";
            public const string SCCPCHCodeIndex = "SCCPCHCodeIndex";

            // Measurement result.
            public const string ActiveChannelListV = "activeChannelListV";
            public const string ActiveChannelTauV = "activeChannelTauV";
            public const string ActiveChannelThetaV = "activeChannelThetaV";
            public const string BurstedChannelFlag = "burstedChannelFlag";
            public const string BurstedChannelFlagI = "burstedChannelFlagI";
            public const string BurstedChannelFlagQ = "burstedChannelFlagQ";
            public const string ChannelAnalysisDemodulatedSymbolBV = "channelAnalysisDemodulatedSymbolBV";
            public const string ChannelAnalysisDemodulatedSymbolBVCwl = "channelAnalysisDemodulatedSymbolBVCwl";
            public const string ChannelAnalysisDespreadSymbolPowerV = "channelAnalysisDespreadSymbolPowerV";
            public const string ChannelAnalysisDespreadSymbolV = "channelAnalysisDespreadSymbolV";
            public const string ChannelAnalysisModFormat = "channelAnalysisModFormat";
            public const string DescrambledChipV = "descrambledChipV";
            public const string DetectedPreambleSignature = "detectedPreambleSignature";
            public const string FirstPcgIndex = "firstPcgIndex";
            public const string GlobalDecisionPointV = "globalDecisionPointV";
            public const string GlobalEVMPointsPerDecision = "globalEVMPointsPerDecision";
            public const string GlobalEVMV = "globalEVMV";
            public const string GlobalErrorV = "globalErrorV";
            public const string GlobalGainImbalance = "globalGainImbalance";
            public const string GlobalIQOffset = "globalIQOffset";
            public const string GlobalMagnitudeErrorV = "globalMagnitudeErrorV";
            public const string GlobalPeakEVM = "globalPeakEVM";
            public const string GlobalPeakEVMIndex = "globalPeakEVMIndex";
            public const string GlobalPeakMagErrorIndex = "globalPeakMagErrorIndex";
            public const string GlobalPeakMagnitudeError = "globalPeakMagnitudeError";
            public const string GlobalPeakPhaseError = "globalPeakPhaseError";
            public const string GlobalPeakPhaseErrorIndex = "globalPeakPhaseErrorIndex";
            public const string GlobalPhaseErrorV = "globalPhaseErrorV";
            public const string GlobalPhaseOffsetInDegs = "globalPhaseOffsetInDegs";
            public const string GlobalQuadratureError = "globalQuadratureError";
            public const string GlobalReferenceV = "globalReferenceV";
            public const string GlobalRho = "globalRho";
            public const string GlobalRmsEVM = "globalRmsEVM";
            public const string GlobalRmsFrequencyError = "globalRmsFrequencyError";
            public const string GlobalRmsMagnitudeError = "globalRmsMagnitudeError";
            public const string GlobalRmsPhaseError = "globalRmsPhaseError";
            public const string ModFormatListV = "modFormatListV";
            public const string NormalizedCDEV = "normalizedCDEV";
            public const string NormalizedCDPV = "normalizedCDPV";
            public const string RelativeCDEV = "relativeCDEV";
            public const string NormalizedPSCHPowerInDB = "normalizedPSCHPowerInDB";
            public const string NormalizedSSCHPowerInDB = "normalizedSSCHPowerInDB";
            public const string NumActiveChannels = "numActiveChannels";
            public const string PeakActiveCdeCodeIndex = "peakActiveCdeCodeIndex";
            public const string PeakActiveCdeCodeLevel = "peakActiveCdeCodeLevel";
            public const string PeakActiveCdeIQPart = "peakActiveCdeIQPart";
            public const string PeakActiveCdeValue = "peakActiveCdeValue";
            public const string PeakCdeCodeIndex = "peakCdeCodeIndex";
            public const string PeakCdeCodeLevel = "peakCdeCodeLevel";
            public const string PeakCdeIQPart = "peakCdeIQPart";
            public const string PeakCdeValue = "peakCdeValue";
            public const string PschIsInverted = "pschIsInverted";
            public const string ScrambledChipV = "scrambledChipV";
            public const string SschIsInverted = "sschIsInverted";
            public const string SyncSlotFormatUsed = "syncSlotFormatUsed";
            public const string SymbolDecisionPointV = "symbolDecisionPointV";
            public const string SymbolEVMV = "symbolEVMV";
            public const string SymbolErrorV = "symbolErrorV";
            public const string SymbolMagnitudeErrorV = "symbolMagnitudeErrorV";
            public const string SymbolPeakEVM = "symbolPeakEVM";
            public const string SymbolPeakEVMIndex = "symbolPeakEVMIndex";
            public const string SymbolPeakMagErrorIndex = "symbolPeakMagErrorIndex";
            public const string SymbolPeakMagnitudeError = "symbolPeakMagnitudeError";
            public const string SymbolPeakPhaseError = "symbolPeakPhaseError";
            public const string SymbolPeakPhaseErrorIndex = "symbolPeakPhaseErrorIndex";
            public const string SymbolPhaseErrorV = "symbolPhaseErrorV";
            public const string SymbolPowerOnOffBV = "symbolPowerOnOffBV";
            public const string SymbolPowerOnOffBVCwl = "symbolPowerOnOffBVCwl";
            public const string SymbolReferenceV = "symbolReferenceV";
            public const string SymbolRho = "symbolRho";
            public const string SymbolRmsEVM = "symbolRmsEVM";
            public const string SymbolRmsMagnitudeError = "symbolRmsMagnitudeError";
            public const string SymbolRmsPhaseError = "symbolRmsPhaseError";
            public const string SyncFrequencyErrorInHz = "syncFrequencyErrorInHz";
            public const string TDPCHConfidenceLevelInPercent = "tDPCHConfidenceLevelInPercent";
            public const string TDPCHNumPilotBits = "tDPCHNumPilotBits";
            public const string TDPCHStatus = "tDPCHStatus";
            public const string TDPCHValue = "tDPCHValue";
            public const string TimeOffset = "timeOffset";
            public const string TotalPowerFullLengthInDBm = "totalPowerFullLengthInDBm";
            public const string TotalPowerInThisSlotInDBm = "totalPowerInThisSlotInDBm";
            public const string UnnormalizedCDEV = "unnormalizedCDEV";
            public const string UnnormalizedCDPV = "unnormalizedCDPV";
            public const string UnnormalizedPSCHPowerInDBm = "unnormalizedPSCHPowerInDBm";
            public const string UnnormalizedSSCHPowerInDBm = "unnormalizedSSCHPowerInDBm";

            //for BBIQ
            public const string IOffset = "IOffset";
            public const string QOffset = "QOffset";

            /// <summary>
            /// Same naming rule as the other "3gpp" keys: the identifier omits the digit-led prefix
            /// that the stored key keeps.
            /// </summary>
            public const string DownlinkPrimaryScramblingCodeNoDetected = "3gppDownlinkPrimaryScramblingCodeNoDetected";
            public const string Composite = "Composite";
            public const string MeasType = "MeasType";
            public const string BaseCodeLevelDownlink = "BaseCodeLevelDownlink";
            public const string BaseCodeLevelUplink = "BaseCodeLevelUplink";
            public const string CompositeOffCodeLevel = "CompositeOffCodeLevel";
            public const string DemodBitsPackMode = "DemodBitsPackMode";
            public const string PichCodeIndex = "PichCodeIndex";
            public const string UplinkDpchConfig = "UplinkDpchConfig";
            public const string MichCodeEnable = "MichCodeEnable";
            public const string MichCodeIndex = "MichCodeIndex";
            public const string HsupaChannelDecodeRequired = "HsupaChannelDecodeRequired";

            /// <summary>
            /// Keys from here on end in Sr or Vr; that suffix is part of the key text and must stay
            /// when a new entry is added to match existing ones.
            /// </summary>
            public const string ActualAcquisitionPointsSr = "ActualAcquisitionPointsSr";
            public const string SampleRateSr = "SampleRateSr";
            public const string IFBWSr = "IFBWSr";
            public const string IqRawDataVr = "IqRawDataVr";
            public const string CodeDomainPowerVr = "CodeDomainPowerVr";
            public const string CodeDomainErrorVr = "CodeDomainErrorVr";
            public const string SymbolRateVr = "SymbolRateVr";
            public const string SymbolWidthVr = "SymbolWidthVr";
            public const string ActiveStateVr = "ActiveStateVr";
            public const string SymbolEvmVr = "SymbolEvmVr";
            public const string SymbolMagErrorVr = "SymbolMagErrorVr";
            public const string SymbolPhaseErrorVr = "SymbolPhaseErrorVr";
            public const string CorrectedIqVr = "CorrectedIqVr";
            public const string CorrectedIqDispVr = "CorrectedIqDispVr";
            public const string SymbolPowerVr = "SymbolPowerVr";
            public const string SymbolPowerDispVr = "SymbolPowerDispVr";
            public const string ChipPowerVr = "ChipPowerVr";
            public const string DemodBitsAllVr = "DemodBitsAllVr";
            public const string DemodBitsVr = "DemodBitsVr";
            public const string DemodBitsIorQVr = "DemodBitsIorQVr";
            public const string DemodBitsPackedVr = "DemodBitsPackedVr";
            public const string ModSchemeSlotVr = "ModSchemeSlotVr";
            public const string SlotHarqCqiVr = "SlotHarqCqiVr";
            public const string SymbolEvmRmsSr = "SymbolEvmRmsSr";
            public const string SymbolEvmPeakSr = "SymboEvmPeakSr";
            public const string SymbolMagErrorSr = "SymbolMagErrorSr";
            public const string SymbolPhaseErrorSr = "SymbolPhaseErrorSr";
            public const string TotalPowerByChipSr = "TotalPowerByChipSr";
            public const string AvgChanPowerSr = "AvgChanPowerSr";
            public const string TDpchSr = "tDPCHSr";
            public const string TotalPowerByCdpSr = "TotalPowerByCdpSr";
            public const string TotalActivePowerSr = "TotalActivePowerSr";
            public const string PilotPowerSr = "PilotPowerSr";
            public const string MaxActivePowerSr = "MaxActivePowerSr";
            public const string AvgActivePowerSr = "AvgActivePowerSr";
            public const string MaxInactivePowerSr = "MaxInactivePowerSr";
            public const string AvgInactivePowerSr = "AvgInactivePowerSr";
            public const string NumOfActiveChannelsSr = "NumOfActiveChannelsSr";
            public const string PSchPowerSr = "PSchPowerSr";
            public const string SSchPowerSr = "SSchPowerSr";
            public const string DpcchPowerSr = "DpcchPowerSr";
            public const string DpcchBetaNominalSr = "DpcchBetaNominalSr";
            public const string DpcchBetaMeasuredSr = "DpcchBetaMeasuredSr";
            public const string DpdchBetaNominalSr = "DpdchBetaNominalSr";
            public const string DpdchBeta1MeasuredSr = "DpdchBeta1MeasuredSr";
            public const string DpdchBeta2MeasuredSr = "DpdchBeta2MeasuredSr";
            public const string DpdchBeta3MeasuredSr = "DpdchBeta3MeasuredSr";
            public const string DpdchBeta4MeasuredSr = "DpdchBeta4MeasuredSr";
            public const string DpdchBeta5MeasuredSr = "DpdchBeta5MeasuredSr";
            public const string DpdchBeta6MeasuredSr = "DpdchBeta6MeasuredSr";
            public const string IChanAvgActivePowerSr = "IChanAvgActivePowerSr";
            public const string QChanAvgActivePowerSr = "QChanAvgActivePowerSr";
            public const string IChanMaxActivePowerSr = "IChanMaxActivePowerSr";
            public const string QChanMaxActivePowerSr = "QChanMaxActivePowerSr";
            public const string IChanMaxInactivePowerSr = "IChanMaxInactivePowerSr";
            public const string QChanMaxInactivePowerSr = "QChanMaxInactivePowerSr";
            public const string IChanAvgInactivePowerSr = "IChanAvgInactivePowerSr";
            public const string QChanAvgInactivePowerSr = "QChanAvgInactivePowerSr";
            public const string HsDpcchBetaNominalSr = "HsDpcchBetaNominalSr";
            public const string HsDpcchBetaMeasuredSr = "HsDpcchBetaMeasuredSr";
            public const string ModSchemeSr = "ModSchemeSr";
            public const string ModSchemeIQSr = "ModSchemeIQSr";
            public const string FirstSlotNumSr = "FirstSlotNumSr";
            public const string FirstSlotNumChSr = "FirstSlotNumChSr";
            public const string ChannelCdeSr = "ChannelCdeSr";
            public const string ChannelTypeSr = "ChannelTypeSr";
            public const string NumPilotBitsSr = "NumPilotBitsSr";
            public const string PreambleSignatureSr = "PreambleSignatureSr";
            public const string HsDpcchCodeLevelSr = "HsDpcchCodeLevelSr";
            public const string HsDpcchCodeNumberSr = "HsDpcchCodeNumberSr";
            public const string HsDpcchCodeIqPhaseSr = "HsDpcchCodeIqPhaseSr";
            public const string DpcchSlotFormatSr = "DpcchSlotFormatSr";
            public const string EDpcchBetaNominalSr = "EDpcchBetaNominalSr";
            public const string EDpcchBetaMeasuredSr = "EDpcchBetaMeasuredSr";
            public const string EDpdchBeta1IMeasuredSr = "EDpdchBeta1IMeasuredSr";
            public const string EDpdchBeta1QMeasuredSr = "EDpdchBeta1QMeasuredSr";
            public const string EDpdchBeta2IMeasuredSr = "EDpdchBeta2IMeasuredSr";
            public const string EDpdchBeta2QMeasuredSr = "EDpdchBeta2QMeasuredSr";
            public const string MeasOffsetSlotIndexSr = "MeasOffsetSlotIndexSr";
            public const string Dpdch1CodeLevelSr = "Dpdch1CodeLevelSr";
            public const string Dpdch1CodeNumberSr = "Dpdch1CodeNumberSr";
            public const string Dpdch2CodeLevelSr = "Dpdch2CodeLevelSr";
            public const string Dpdch2CodeNumberSr = "Dpdch2CodeNumberSr";
            public const string Dpdch3CodeLevelSr = "Dpdch3CodeLevelSr";
            public const string Dpdch3CodeNumberSr = "Dpdch3CodeNumberSr";
            public const string Dpdch4CodeLevelSr = "Dpdch4CodeLevelSr";
            public const string Dpdch4CodeNumberSr = "Dpdch4CodeNumberSr";
            public const string Dpdch5CodeLevelSr = "Dpdch5CodeLevelSr";
            public const string Dpdch5CodeNumberSr = "Dpdch5CodeNumberSr";
            public const string Dpdch6CodeLevelSr = "Dpdch6CodeLevelSr";
            public const string Dpdch6CodeNumberSr = "Dpdch6CodeNumberSr";
            public const string EDpdch1ICodeLevelSr = "EDpdch1ICodeLevelSr";
            public const string EDpdch1ICodeNumberSr = "EDpdch1ICodeNumberSr";
            public const string EDpdch1QCodeLevelSr = "EDpdch1QCodeLevelSr";
            public const string EDpdch1QCodeNumberSr = "EDpdch1QCodeNumberSr";
            public const string EDpdch2ICodeLevelSr = "EDpdch2ICodeLevelSr";
            public const string EDpdch2ICodeNumberSr = "EDpdch2ICodeNumberSr";
            public const string EDpdch2QCodeLevelSr = "EDpdch2QCodeLevelSr";
            public const string EDpdch2QCodeNumberSr = "EDpdch2QCodeNumberSr";
            public const string THsDpcchSr = "THsDpcchSr";

            // Addifional Results
            public const string DetectedPrimaryScrambleCodeSr = "DetectedPrimaryScrambleCodeSr";

            //error message
            public const string ErrorCompositeAnalysisInSlot = "ErrorCompositeAnalysisInSlot";
            public const string ErrorChannelAnalysis = "ErrorChannelAnalysis";
            public const string ErrorCaptureThroughAnalysis = "ErrorCaptureThroughAnalysis";

            /// <summary>
            /// Unlike every other entry in this class, this value contains spaces, so it cannot be
            /// rebuilt from an identifier-style name.
            /// </summary>
            public const string ActiveChannelListAdjusted = "Active Channel List Adjusted";
        }
        #endregion Name Strings


        #region Constants

        public const int BEBOP_INT_TRUE = 1;
        public const int BEBOP_INT_FALSE = 0;
        /// <summary>
        /// Status texts for the TDPCH result; callers compare these exact strings, so they must not
        /// be translated or re-cased.
        /// </summary>
        public const string BEBOP_STATUS_TDPCH_TBD = "TBD";
        public const string BEBOP_STATUS_TDPCH_SKIPPED = "SKIPPED";
        public const string BEBOP_STATUS_TDPCH_NOT_FOUND = "NOT_FOUND";
        public const string BEBOP_STATUS_TDPCH_FOUND = "FOUND";
        public const int NUM_OF_MERGIN_SLOTS = 1;
        public const int DEFAULT_CODEWORD_LENGTH = 2;
        public const int SLOT_INDEX_CAPTURE_THROUGH_TRACE = 0;
        /// <summary>
        /// Equal to 2^2 + 2^3 + ... + 2^9 = 1020, which is what GetLevelOffset(2, 10) returns: the
        /// length of a flattened vector holding one value per code for code levels 2 through 9.
        /// </summary>
        public const int OVSF_VECTOR_SPACE_SIZE = 1020;
        public const int DEFAULT_ACQUISITION_POINTS = 1;               // For setting back default point interface

        /// <summary>
        /// Base code levels used as the baseCodeLevel argument of GetSymbolWidth; for example
        /// GetSymbolWidth(9, 4) = 2^5 = 32. They equal MAX_SPREADING_CODE_LEVEL_BS and
        /// MAX_SPREADING_CODE_LEVEL_MS.
        /// </summary>
        public const int WCDMA_DOWN_LINK_BASE_CODE = 9;
        public const int WCDMA_UP_LINK_BASE_CODE = 8;

        /// <summary>
        /// C# resolves constants regardless of declaration order, so this alias of the next
        /// constant compiles and is 512. 512 = 2^9 and 256 = 2^8, matching the downlink and uplink
        /// base code levels.
        /// </summary>
        public const int MAX_CHANNEL = WcdmaDemodCommon.MAX_CHANNEL_FOR_WCDMA_D;
        public const int MAX_CHANNEL_FOR_WCDMA_D = 512;
        public const int MAX_CHANNEL_FOR_WCDMA_U = 256;

        /// <summary>
        /// 38400 chips = 15 slots of 2560 chips, consistent with NUM_OF_SLOTS_IN_FLAME and
        /// NUM_OF_CHIPS_IN_SLOT; at 3.84e6 chips/s this is the 10 ms frame below.
        /// </summary>
        public const double NUM_OF_CHIPS_PER_FRAME = 38400.0;
        public const double SEC_TO_USEC_RATE = 1E+6;
        public const int NUM_OF_CHIPS_IN_SLOT = 2560;
        public const int NUM_OF_CHIPS_IN_PREAMBLE = 4096;
        public const int NUM_OF_SLOTS_IN_FLAME = 15;
        public const int NUM_OF_MERGIN_SLOTS_FOR_BEBOP = 4;
        public const int BASE_OVSF_CODE_RANGE = 512;

        /// <summary>
        /// Code level 4 gives GetSymbolRate(4) = 240000 symbols/s and GetNumberOfSymbolPerSlot(4) =
        /// 160.
        /// </summary>
        public const int CODE_LEVEL_OF_HS_PDSCH = 4;

        public const double FRAME_INTERVAL_IN_SEC = 10000e-6;// 10 msec convert from to sec. From Specification.
        /// <summary>
        /// One fifteenth of FRAME_INTERVAL_IN_SEC: 10 ms / 15 = 666.67 us, also 2560 chips / 3.84e6
        /// chips/s.
        /// </summary>
        public const double SLOT_INTERVAL_IN_SEC = 666.6666666666666e-6;
        public const double TIMEOFFSET_ADJUST_MXA_IN_CHIPS = 9.025;

        public const double DEFAULT_CHIP_RATE = 3.84e+6; // In specification, it should be 3.84MHz
        public const double DEFAULT_CENTER_FREQUENCY = 1E+9; // in Hz
        /// <summary>
        /// Static readonly rather than const because its value comes from
        /// IoUtils.DetermineHwDefaultFs at type initialization, so it may differ from the 7.5 MHz
        /// passed in and cannot be used where a compile-time constant is required.
        /// </summary>
        public readonly static double DEFAULT_SAMPLING_RATE = IoUtils.DetermineHwDefaultFs(7.5E+6); // in Hz
        /// <summary>
        /// Samples per chip at the defaults; if the sampling rate came back as 7.5e6, this is 7.5e6
        /// / 3.84e6 = 1.953125.
        /// </summary>
        public readonly static double DEFAULT_NORMALIZED_SAMPLING_RATE = DEFAULT_SAMPLING_RATE / DEFAULT_CHIP_RATE;

        public const double DEFAULT_IFBW = 6.0E+6;
        public const double DEFAULT_PREFILTER_BW = 7E+6;


        /// <summary>
        /// Sentinel for "no valid value" in each numeric type;
        /// DemodModSchemeType.MOD_SCHEME_NOT_SPECIFIED reuses the int form, so comparing against
        /// -999 detects both.
        /// </summary>
        public const double INVALID_VALUE_DOUBLE = -999.0;
        public const float INVALID_VALUE_FLOAT = -999.0f;
        public const int INVALID_VALUE_INT = -999;

        public const double BEBOP_REFERENCE_IMPEDANCE = 50.0; // BeBop RMS value assume 50 Ohm system 

        /// <summary>
        /// Code-level limits; the HSUPA minimum of 1 is the only one that reaches GetSymbolRate(1)
        /// = 1920000, while the other minimums stop at level 2 (960000).
        /// </summary>
        public const int MIN_SPREADING_CODE_LEVEL_BS = 2;
        public const int MIN_SPREADING_CODE_LEVEL_MS_HSUPA = 1;
        public const int MIN_SPREADING_CODE_LEVEL_MS = 2;
        public const int MAX_SPREADING_CODE_LEVEL_BS = 9;
        public const int MAX_SPREADING_CODE_LEVEL_MS = 8;
        public const int DEF_SPREADING_CODE_LEVEL_BS = 8;
        public const int DEF_SPREADING_CODE_LEVEL_MS = 8;
        #endregion Constants
        #endregion

        #region Enums
        /// <summary>
        /// Burst handling choice: DISABLED = 0, AUTO_DETECT = 1.
        /// </summary>
        public enum WCDMABurstModeEnum
        {
            DISABLED,
            AUTO_DETECT,
        }

        /// <summary>
        /// Members without an explicit value continue from the previous one, so BEBOP_ERROR_PARM is
        /// 17 and the list runs through BEBOP_ERROR_INCOMPLETE_BURST = 23. The GSM, EDGE, WLAN and
        /// GELATO groups restart at 1000, 2000, 3000 and 4000, and BEBOP_LAST_ERROR is 4001. Values
        /// 0 to 8 are all NO_ERROR variants. Inserting or reordering a member shifts every implicit
        /// value after it, which changes the member an integer cast from a stored code maps to.
        /// </summary>
        public enum BebopError
        {
            BEBOP_NO_ERROR,
            BEBOP_NO_ERROR_DOWNLINK_PILOT,
            BEBOP_NO_ERROR_UPLINK_PILOT,    //2
            BEBOP_NO_ERROR_ONE_SLOT_FOUND,  //3
            BEBOP_NO_ERROR_TWO_SLOT_FOUND,  //4
            BEBOP_NO_ERROR_THREE_SLOT_FOUND,//5
            BEBOP_NO_ERROR_FOUR_SLOT_FOUND, //6
            BEBOP_NO_ERROR_FIVE_SLOT_FOUND, //7
            BEBOP_NO_ERROR_SIX_SLOT_FOUND,  //8

            BEBOP_ERROR_ONLY_UPLINKSLOT_NOT_FOUND,//9
            BEBOP_ERROR_INPUT_VECTOR_TOO_SHORT,//10
            BEBOP_ERROR_NO_ACTIVE_CHANNEL_FOUND,//11

            BEBOP_ERROR_NO_PILOT_BURST_FOUND,//12

            BEBOP_ERROR_NOT_AN_ACTIVE_SLOT,//13

            BEBOP_ERROR_NO_FULL_SUB_FRAME_FOUND,//14

            BEBOP_ERROR_MEMORY_FAILURE,//15

            BEBOP_ERROR_NO_SYNC_CODE_FOUND, //16

            BEBOP_ERROR_PARM,
            BEBOP_ERROR_GENERIC,

            BEBOP_ERROR_MORE_THAN_ONE_MIDAMBLE_SHIFT_DETECTED,

            BEBOP_ERROR_FREQUENCY_REFERENCE_PILOT_BUSRT_NOT_ACTIVE,

            BEBOP_ERROR_PLL_FAILURE,

            BEBOP_ERROR_ZERO_DATA_LENGTH,

            BEBOP_ERROR_INCOMPLETE_BURST,


            BEBOP_GSM_ERROR_RC_NO_BURST = 1000,
            BEBOP_GSM_ERROR_RC_SYNC_NOT_FOUND,
            BEBOP_GSM_ERROR_RC_BURST_TOO_SHORT,
            BEBOP_GSM_ERROR_RC_NO_BURST_IN_SPECIFIED_TIMESLOT,
            BEBOP_GSM_ERROR_RC_SIGNAL_TOO_NOISY,//1004

            BEBOP_EDGE_ERROR_AM_TSC_NOT_FOUND = 2000,
            BEBOP_EDGE_ERROR_PM_TSC_NOT_FOUND,
            BEBOP_EDGE_ERROR_AMPM_TSC_NOT_FOUND,
            BEBOP_EDGE_EEROR_AMPM_TSC_INDEX_INCONSISTENT,


            BEBOP_WLAN_EEROR_NO_BURST_FOUND = 3000,
            BEBOP_WLAN_EEROR_NO_SDF_FOUND,
            BEBOP_WLAN_EEROR_INVALID_MOD_FMT,
            BEBOP_WLAN_EEROR_DATA_TOO_SHORT,
            BEBOP_WLAN_ERROR_MEAS_OFFSET_TOO_LARGE,


            BEBOP_GELATO_WARNING_NOT_SUFFICIENT_DATA = 4000,

            BEBOP_LAST_ERROR,
        };

        /// <summary>
        /// Selects how demodulation walks the capture: per slot, across the whole capture interval,
        /// or in the HSDPA flow.
        /// </summary>
        public enum DemodFlowModeType
        {
            SLOT_BY_SLOT,
            THROUGH_CAPTURE_INTERVAL,
            HSDPA_DEMOD,
        };

        public enum DemodPostProcessType
        {
            NO_POSTPROCESS,                     /*No any post process, CALL THIS TO START THE PROCESS SERVER*/
            COMPOSITE_ANALYSIS_REQUIRED,        /*call composite analysis to set SlotError status. */
            CHANNEL_ANALYSIS_ONLY,              /*Analyze active channels */
            CHANNEL_ANALYSIS_AND_SLOT_OFFSET_UPDATE,    /*Analyze actvie channels and also update sync point. This is only for slot-by-slot demod */
            DEMOD_SYMBOL,                       /*Symbol level demod*/
            CALC_RESULTS_ONLY,                  /*Calculate aggregated measurement such as total power, total EVM etc. */ 
        };

        /// <summary>
        /// Why initialization runs: first construction or a change of radio device.
        /// </summary>
        public enum InitializeModeType
        {
            CONSTRUCTION,
            RADIO_DEV_CHANGED,
        }

        /// <summary>
        /// Values are explicit and not contiguous: QPSK 0, QAM16 2, QAM64 4, then the BPSK/4PAM
        /// combinations numbered 10 through 17. MOD_SCHEME_NOT_SPECIFIED is -999, so a plain range
        /// check against 0..17 excludes it.
        /// </summary>
        public enum DemodModSchemeType
        {
            QPSK = 0,
            QAM16 = 2,
            QAM64 = 4,

            IBPSKOnly = 10,
            QBPSKOnly,
            I4PAMOnly,
            Q4PAMOnly,
            IBPSKQBPSK,
            I4PAMQBPSK,
            IBPSKQ4PAM,
            I4PAMQ4PAM,

            MOD_SCHEME_NOT_SPECIFIED = INVALID_VALUE_INT,
        };

        /// <summary>
        /// I = 0 and Q = 1 match the iqPart offsets used by GetValueFromOvsfVector.
        /// </summary>
        public enum DemodIQPartType
        {
            DEMOD_I_PART,
            DEMOD_Q_PART,
            DEMOD_IQ_PART,      //Both parts are demodulated simultaneously
        };

        /// <summary>
        /// Whether results are reported as absolute values or relative ones.
        /// </summary>
        public enum MeasResultsType
        {
            ABOSLUTE,
            RELATIVE,
        }

        /// <summary>
        /// PERFORMANCE_MEASURE, TRIGGERED and ALIGNED all equal DESIRED_SLOT (1), so a switch
        /// cannot list more than one of them as case labels, and ToString on value 1 may return any
        /// of these names.
        /// </summary>
        public enum AnalysisModeEnum
        {
            FREE_RUN,
            DESIRED_SLOT,
            // CdpWcdma's, CombinedWcdma's and RhoWcdmaMac's names for mode 1, which sets aside a frame of 15 slots as
            // DESIRED_SLOT does in the sequencer; CdpWcdma's capture adds those slots for mode 1.
            PERFORMANCE_MEASURE = DESIRED_SLOT,
            TRIGGERED = DESIRED_SLOT,
            ALIGNED = DESIRED_SLOT,
        };

        /// <summary>
        /// Transmit diversity setting: off, or the +45 degree mode.
        /// </summary>
        public enum WCDMATxDiversityModeType
        {
            DISABLED,
            PLUS45_DEGS,
        };

        /// <summary>
        /// THRESHOLD_THEN_EVM and MANUAL_BASED_EVM are aliases with values 2 and 9, so they compare
        /// equal to MANUAL_THRESHOLD and USER_ENTRY and cannot appear alongside them as switch case
        /// labels.
        /// </summary>
        public enum ActiveIDModeType
        {
            FULL_AUTO,
            SEMI_AUTO,
            MANUAL_THRESHOLD,
            USER_ENTRY = 9,
            // CdpWcdma's names: the power threshold's mode and the user vector's mode.
            THRESHOLD_THEN_EVM = MANUAL_THRESHOLD,
            MANUAL_BASED_EVM = USER_ENTRY
        };

        /// <summary>
        /// USER_ENTRY is 9 here, as in ActiveIDModeType and TDpchIDModeType, so the user-entry
        /// value is the same integer across all three modes.
        /// </summary>
        public enum ModFormatIDModeType
        {
            FULL_AUTO,
            SEMI_AUTO,
            USER_ENTRY = 9
        };

        public enum TDpchIDModeType
        {
            FULL_AUTO,
            USER_ENTRY = 9
        };

        /// <summary>
        /// Same ordering as DemodIQPartType: I = 0, Q = 1, IQ = 2.
        /// </summary>
        public enum IqPhaseType
        {
            I,
            Q,
            IQ,
        };

        /// <summary>
        /// DEMOD_RESTARTING = 0 and DEMOD_POSTPROCESS_ONLY = 1.
        /// </summary>
        public enum DemodExecutionModeType
        {
            DEMOD_RESTARTING,                      //New codewords missing status update.
            DEMOD_POSTPROCESS_ONLY,
        };

        /// <summary>
        /// Bit packing choice for demodulated bits: off, or the single packed layout.
        /// </summary>
        public enum DemodBitsPackModeType
        {
            PACK_OFF,
            PACK_MODE1
        };

        /// <summary>
        /// Implicit values 0 to 3 in declaration order; reordering changes the integer each
        /// configuration maps to.
        /// </summary>
        public enum UplinkDpchConfigType
        {
            UplinkDpchConfig1,
            UplinkDpchConfig2wDpdch,
            UplinkDpchConfig2woDpdch,
            UplinkDpchConfig3
        };

        /// <summary>
        /// Codes here are independent of DemodModSchemeType (QPSK is 20 here but 0 there), so
        /// converting between the two needs an explicit mapping, not a cast. Implicit members
        /// follow their predecessor: BPSK_Q 12, BPSK_PLUS45 13, BPSK_MINUS45 14, QPSK_PLUS45 21,
        /// QAM8_PLUS45 31.
        /// </summary>
        public enum NextBopModFormatType
        {
            NOT_SPECIFIED,
            NONE,
            DEFAULT,
            BPSK_I = 11,
            BPSK_Q,
            BPSK_PLUS45,
            BPSK_MINUS45,
            QPSK = 20,
            QPSK_PLUS45,
            PSK8 = 22,
            QAM8 = 30,
            QAM8_PLUS45,
            QAM16 = 32,
            QAM32 = 33,
            QAM64 = 34,
            QAM128 = 35,
            QAM256 = 36,
            QAM4 = 37,
            PAM4_I = 41,
            PAM4_Q = 42,
            TBD = 90,
            DETECTION_FAILED = 92,
            NOT_EXIST = 99
        };

        /// <summary>
        /// Downlink sync modes numbered 0 to 6 in declaration order.
        /// </summary>
        public enum NextBopSyncModeDownlinkType
        {
            CPICH_SYNCFLOW,
            SCH_SYNCFLOW,
            SYMBOLBASED_SYNCFLOW,
            EMBEDDED_SYNCFLOW,
            CPICH2_SYNCFLOW,
            SCH_TSTD_ANTTENA1,
            SCH_TSTD_ANTTENA2,
        };

        /// <summary>
        /// Uplink sync modes are sparse: 0, 1, 2, 5 and 7, so integers 3, 4 and 6 have no named
        /// member.
        /// </summary>
        public enum NextBopSyncModeUplinkType
        {
            DPCCH_SYNC,
            PRACH_PREAMBLE_SYNC,
            PRACH_MESSAGE_SYNC,
            DPCCH_SYNC_SLOT_FORMAT_AUTO = 5,
            SYMBOLBASED_SYNC = 7
        };


        #endregion


        #region Static Functions
        /// <summary>
        /// Hard-coded for the 3.84e6 chip rate: the rate is 3840000 / 2^codeLevel, so level 8 gives
        /// 3840000 / 256 = 15000. Any level outside 1..9, including 0 and negatives, falls back to
        /// 15000, the level-8 value, rather than failing.
        /// </summary>
        public static int GetSymbolRate(int codeLevel)
        {
            int symbolRate;

            switch (codeLevel)
            {
                case 1:
                    symbolRate = 1920000;
                    break;
                case 2:
                    symbolRate = 960000;
                    break;
                case 3:
                    symbolRate = 480000;
                    break;
                case 4:
                    symbolRate = 240000;
                    break;
                case 5:
                    symbolRate = 120000;
                    break;
                case 6:
                    symbolRate = 60000;
                    break;
                case 7:
                    symbolRate = 30000;
                    break;
                case 8:
                    symbolRate = 15000;
                    break;
                case 9:
                    symbolRate = 7500;
                    break;
                default:
                    symbolRate = 15000;
                    break;
            }
            return symbolRate;
        }


        /// <summary>
        /// Inverse of GetSymbolRate for the nine exact rates; any other value, even 15001 or
        /// 100000, returns 8. GetCodeLevel(GetSymbolRate(n)) returns n for n in 1..9 and 8 for
        /// every other n.
        /// </summary>
        public static int GetCodeLevel(int symbolRate)
        {
            int codeLevel;

            switch (symbolRate)
            {
                case 7500:
                    codeLevel = 9;
                    break;
                case 15000:
                    codeLevel = 8;
                    break;
                case 30000:
                    codeLevel = 7;
                    break;
                case 60000:
                    codeLevel = 6;
                    break;
                case 120000:
                    codeLevel = 5;
                    break;
                case 240000:
                    codeLevel = 4;
                    break;
                case 480000:
                    codeLevel = 3;
                    break;
                case 960000:
                    codeLevel = 2;
                    break;
                case 1920000:
                    codeLevel = 1;
                    break;
                default:
                    codeLevel = 8;
                    break;
            }
            return codeLevel;
        }


        /**
	 * Return ovsf start index for this code level relative to the minimum code level.
	 * 
	 * @param min_code_level
	 * @param code_level
	 * @return
	 */
        public static int GetLevelOffset(int minCodeLevel, int codeLevel)
        {
            // Code level cl occupies 2^cl consecutive entries, so the start of codeLevel is the
            // sum of 2^cl for cl from minCodeLevel up to codeLevel - 1. With minCodeLevel 2: level
            // 2 starts at 0, level 3 at 4, level 5 at 4 + 8 + 16 = 28. If codeLevel is below
            // minCodeLevel the loop does not run and 0 is returned, the same as the equal case.
            int levelOffset = 0;

            // The base levelOffset is 0.
            if (codeLevel == minCodeLevel)
            {
                levelOffset = 0;
            }
            else
            {
                int codeIndexLength = 0;
                for (int cl = minCodeLevel; cl < codeLevel; cl++)
                {
                    codeIndexLength = (int)System.Math.Pow(2.0, cl);
                    levelOffset += codeIndexLength;
                }
            }
            return levelOffset;
        }

        /**
         * Return symbol width with this code level.
         * 
         * @param base_code_level
         * @param code_level
         * @return
         */
        public static int GetSymbolWidth(int baseCodeLevel, int codeLevel)
        {
            // Chips-per-symbol ratio relative to the base level: base 9 and level 4 give 2^5 = 32,
            // and equal levels give 1. A codeLevel above baseCodeLevel yields a fractional power
            // that the int cast truncates to 0, for example base 8 and level 9 give 0.
            int symbolWidth = (int)System.Math.Pow(2.0, baseCodeLevel - codeLevel);
            return symbolWidth;
        }

        /**
         * Return number of symbols in one slot for the specific code level.
         * @param codeLevel
         * @return
         */
        public static int GetNumberOfSymbolPerSlot(int codeLevel)
        {
            // 2560 chips per slot divided by 2^codeLevel, so level 8 gives 10 and level 1 gives
            // 1280. Levels outside 1..9 return 5, the level-9 count, whereas GetSymbolRate falls
            // back to the level-8 value, so the two helpers disagree for out-of-range input.
            int numberOfSymbolPerSlot;
            if (codeLevel == 1)
            {
                numberOfSymbolPerSlot = 1280;
            }
            else if (codeLevel == 2)
            {
                numberOfSymbolPerSlot = 640;
            }
            else if (codeLevel == 3)
            {
                numberOfSymbolPerSlot = 320;
            }
            else if (codeLevel == 4)
            {
                numberOfSymbolPerSlot = 160;
            }
            else if (codeLevel == 5)
            {
                numberOfSymbolPerSlot = 80;
            }
            else if (codeLevel == 6)
            {
                numberOfSymbolPerSlot = 40;
            }
            else if (codeLevel == 7)
            {
                numberOfSymbolPerSlot = 20;
            }
            else if (codeLevel == 8)
            {
                numberOfSymbolPerSlot = 10;
            }
            else if (codeLevel == 9)
            {
                numberOfSymbolPerSlot = 5;
            }
            else
            {
                numberOfSymbolPerSlot = 5;
            }
            return numberOfSymbolPerSlot;
        }


        public static double AdjustTimeOffset(double timeOffsetInUsec, double chipRate)
        {
            double newTimeOffsetInUsec = timeOffsetInUsec;

            // Despite its name this holds one frame's duration in microseconds: 38400 / 3.84e6 *
            // 1e6 = 10000 us at the default chip rate; a different chip rate scales it.
            double MAX_CHIPS_PER_FRAME = (WcdmaDemodCommon.NUM_OF_CHIPS_PER_FRAME / chipRate) *
                                WcdmaDemodCommon.SEC_TO_USEC_RATE;

            // IEEERemainder rounds the quotient to the nearest integer, so the result falls near
            // the range of plus or minus half a frame, not 0 to a full frame. With a 10000 us
            // frame, 12000 becomes 2000 and 7000 becomes -3000, because 0.7 rounds to 1.
            newTimeOffsetInUsec = System.Math.IEEERemainder(newTimeOffsetInUsec, MAX_CHIPS_PER_FRAME);

            // Folds any result that still lies beyond half a frame back by one frame, keeping the
            // returned offset centred on zero.
            if (newTimeOffsetInUsec < (-1.0 * (MAX_CHIPS_PER_FRAME / 2.0)))
            {
                newTimeOffsetInUsec += MAX_CHIPS_PER_FRAME;
            }
            else if (newTimeOffsetInUsec > (MAX_CHIPS_PER_FRAME / 2.0))
            {
                newTimeOffsetInUsec -= MAX_CHIPS_PER_FRAME;
            }
            return (newTimeOffsetInUsec);
        }

        public static double GetImpedanceCompensationBebopOutputInDbm()
        {
            // Taken from the active input on every call, so the result follows whichever input is
            // active at that moment.
            double retval1 = ActiveInput.GetVoltsSqToDbm();
            // This is exactly 10 dB, so the returned value is the active input's volts-squared to
            // dBm figure less 10 dB.
            double retval2 = 10.0 * System.Math.Log10(10.0);
            double retval3 = retval1 - retval2;

            return (retval3);
        }

        ///<summary>
        /// Return the power converted to dBm assuming specific impedance from the power 
        /// assuming specific impedance converted to dBm.
        ///</summary>
        public static float ConvertedPowerInDBm(float inputPowerInDBm, double assumedImpedance, double referenceImpedance)
        {
            float convertedPowerInDBm = 0.0f;

            // Shifts the level by 10*log10(assumed / reference): 0 dBm at 100 ohm against a 50 ohm
            // reference gives about +3.01 dBm, and equal impedances leave the value unchanged. A
            // zero or negative impedance makes Log10 return infinity or NaN, which passes straight
            // into the result.
            convertedPowerInDBm = inputPowerInDBm +
                    Convert.ToSingle(10.0 * System.Math.Log10(assumedImpedance) - 10.0 * System.Math.Log10(referenceImpedance));


            return convertedPowerInDBm;
        }

        
        public static double GetValueFromOvsfVector(bool isBase, ArraySegmentEx<float> ovsfVector, 
                    int levelOffset, int index, int iqPart, bool isLinear = false)
        {
            // The vector is flattened by code level as in GetLevelOffset; levelOffset must come
            // from that method with the same minimum level used to build the vector.
            double retVal;

            if (isBase)
            {
                // Base layout stores one value per code, so with levelOffset 28 and index 3 this
                // reads element 31.
                retVal = ovsfVector[levelOffset + index];
            }
            else
            {
                retVal = ovsfVector[(levelOffset * 2) + (index * 2) + iqPart];
            }

            // Returns the stored linear value as is, skipping the dB conversion and the floor
            // below.
            if (isLinear)
            {
                return retVal;
            }

            // Values below 1e-120, including zero, negatives and NaN (which fails the comparison),
            // return a fixed -120 so Log10 is never applied to a non-positive number.
            if (retVal >= 1.0E-120)
            {
                retVal = 10.0 * System.Math.Log10(retVal);
            }
            else
            {
                retVal = -120.0;
            }
            return retVal;
        }

        /// <summary>
        /// Set parameters needed for equalizer.
        /// </summary>
        /// <param name="isEqualizerOn"></param>
        public static void SetupEqualizer(bool isEqualizerOn, Hashtable platformDatabase, 
            RfAndBbIQAcqHandler acqHandler, LteFreqChResponseConverter lteFreqChResConverter,
            double samplingFrequency, bool isMirror)
        {
            // The equalizer is applied only when the caller asks for it and the platform database
            // reports the hardware capability; otherwise the channel filter is turned off.
            bool useEqualizer = PlatformUtils.IsMEQHardwareCapabilityAvailable(platformDatabase);

            if (isEqualizerOn && useEqualizer)
            {
                // Convert Channel Freqency Response( Complex array scaled in db) to Channel Impulse Response(UnCalibratedIQ Array)
                bool convertSuccess = ConvertEqChFreqResponse(lteFreqChResConverter, samplingFrequency, isMirror);

                // A failed conversion leaves the acquisition settings untouched apart from
                // switching the filter shape to None.
                if (convertSuccess == true)
                {
                    // Setup each Parameters
                    if (ActiveInput.RfIsActive == true)
                    {
                        // IF automation is restricted to the IF path only when the RF input is
                        // active; for other inputs this setting is left as it was.
                        acqHandler.IFTypeAuto = MiscEnums.IFAutomationType.IFPathOnly;
                    }


                    acqHandler.ChanelFilterShape = ChannelFilterShapeEnum.Custom;

                    acqHandler.ChannelFilterMode = ChannelFilterTapMode.Complex;

                    // Reuses the uplink max-channel constant (256) as the tap count, so changing
                    // MAX_CHANNEL_FOR_WCDMA_U also changes the equalizer filter length.
                    acqHandler.ChannelFilterTapCount = MAX_CHANNEL_FOR_WCDMA_U;

                    // Taps come from the converter's result, so ConvertEqChFreqResponse must have
                    // run and succeeded before this point, which the branch above ensures.
                    acqHandler.ChannelFilterTaps = lteFreqChResConverter.FilterImpulseResponse;
                    // Set before the trigger delay adjustment below, which reads this value back.
                    acqHandler.ChannelFilterDelay = 255.0;

                    // Sample Rate setup
                    acqHandler.SampleTime = 1.0 / (double)samplingFrequency;

                    // Set to zero explicitly whenever the custom equalizer filter is installed.
                    acqHandler.IFBW = 0.0;



                    // Decimation Setup
                    acqHandler.VideoDecimationMode = PhysicsEnums.AutoManual.Manual;
                    // Decimation is forced to manual with a factor of 1, so the SampleTime set
                    // above is used without further decimation.
                    acqHandler.VideoDecimation = 1;

                    // Moves the trigger earlier by (255 - time shift) samples. At 7.5e6 Hz with no
                    // time shift that is 255 / 7.5e6 = 34 us. The adjustment is relative to the
                    // current TriggerDelay, so each successful call shifts it again.
                    acqHandler.TriggerDelay = acqHandler.TriggerDelay - ((acqHandler.ChannelFilterDelay - 
                        lteFreqChResConverter.GetTimeShiftAdjustmentInSample()) * acqHandler.SampleTime);

                }
                else
                {
                    acqHandler.ChanelFilterShape = ChannelFilterShapeEnum.None;
                }
            }
            else
            {
                // Reached when the equalizer is off or the hardware lacks the capability; any
                // custom filter shape is cleared.
                acqHandler.ChanelFilterShape = ChannelFilterShapeEnum.None;
            }
        }


        /// <summary>
        /// Convert Channel Freqency Response( Complex array scaled in db) to Channel Impulse Response(UnCalibratedIQ Array)
        /// </summary>
        /// <returns></returns>
        public static bool ConvertEqChFreqResponse(LteFreqChResponseConverter lteFreqChResConverter, 
                                                            double samplingFrequency, bool isMirror)
        {
            // The frequency response comes from the instrument-wide service, not from the caller,
            // so every caller converts the same stored response.
            IEqualizerResponseContainer eqChFreqResponse = InstrumentServiceProvider.GetService<IEqualizerResponseContainer>();


            // Copy response to where Converter can refrence
            lteFreqChResConverter.Link = eqChFreqResponse.Link;
            // Link, point count, target rate and mirror flag must all be set before the data copy
            // and Execute below, since the conversion uses them.
            lteFreqChResConverter.NumberOfPoints = eqChFreqResponse.NumberOfPoints;
            lteFreqChResConverter.TargetSampleRate = (double)samplingFrequency;
            lteFreqChResConverter.IsMirror = isMirror;

            // Copies the stored response into the converter's own buffer, so the converter works
            // on its copy rather than on the shared container.
            eqChFreqResponse.CopyTo(lteFreqChResConverter.EqChFreqResponse);

            // Execute converter
            bool retVal = lteFreqChResConverter.Execute();

            // Returns Execute's success flag unchanged; SetupEqualizer uses it to decide between
            // installing the custom filter and turning filtering off.
            return retVal;
        }

        #endregion
    }

    #endregion
}
