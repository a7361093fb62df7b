/*
 * Collects string keys and fixed numbers for shared use, all as compile-time constants with no
 * logic and no state. Two nested holders do the work. One maps readable member names to the exact
 * text of named entries. The other fixes slot timing, capture margins, slot limits and an
 * invalid-result marker. The timing figures agree with one another: 2048 chips per slot over a
 * 1/600 s slot gives 2048 × 600 = 1,228,800 chips per second, and a 16-slot frame lasts 16/600 s,
 * about 26.7 ms, or 32,768 chips.
 */
using System.Collections.Generic;
using Agilent.SA.Types;
using Agilent.Physics;
using Agilent.SA.MAC;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Declares no fields or methods of its own; callers reach the constants as
    /// EvdoDemodCommon.DemodNameStrings.X or EvdoDemodCommon.Constants.X. The 50 µs pre-trigger is
    /// 50e-6 × 1,228,800 = 61.44 chips, or 0.03 of a slot, so it is not a whole number of chips.
    /// Four margin slots hold 4 × 2048 = 8192 chips, about 6.67 ms. The RHO_FL limit of 16 slots
    /// equals one frame, and the RHO_REV limit of 32 equals two frames, 65,536 chips. The marker
    /// −999 is exactly representable as a float, so an equality test against it is exact.
    /// </summary>
    public class EvdoDemodCommon
    {
        #region DemodNameConstants

        /// <summary>
        /// Hosue shared data names
        /// </summary>
        public class DemodNameStrings
        {
            /// <summary>
            /// Hosue shared data constants
            /// </summary>
            public const string CalculatingActiveChannelListVr = "CalculatingActiveChannelListVr";
            /// <summary>
            /// The quoted text of each key, not the member name, is what identifies an entry.
            /// Renaming a member leaves the key unchanged, while editing the quoted text makes a
            /// different key. Because these are const, C# copies the text into every caller at
            /// compile time, so a changed value reaches another assembly only after that assembly
            /// is rebuilt. This key and the four after it store exactly their member names, as does
            /// the one just above.
            /// </summary>
            public const string CalculatingActiveStateVr = "CalculatingActiveStateVr";
            /// <summary>
            /// Four of the Calculating keys at the top have a partner key further down whose name
            /// drops the word Calculating, such as SymbolWidthVr, SymbolRateVr, CodeDomainErrorVr
            /// and CodeDomainPowerVr. CalculatingActiveStateVr pairs with ActiveStateVr in the same
            /// way. The partner's text differs, so each pair is two keys, not one.
            /// CalculatingActiveChannelListVr has no such partner, and CodeDomainIQPowerVr has no
            /// Calculating counterpart.
            /// </summary>
            public const string CalculatingSymbolWidthVr = "CalculatingSymbolWidthVr";
            public const string CalculatingSymbolRateVr = "CalculatingSymbolRateVr";
            public const string CalculatingCodeDomainErrorVr = "CalculatingCodeDomainErrorVr";
            public const string CalculatingCodeDomainPowerVr = "CalculatingCodeDomainPowerVr";
            public const string AcquisitionPoints = "AcquisitionPoints";
            public const string ActiveAutoMan = "ActiveAutoMan";
            public const string ActiveChannelList = "ActiveChannelList";
            /// <summary>
            /// Unlike the joined camel-case keys around it, this key stores words separated by
            /// spaces, "Active Channel List Adjusted". Text without the spaces, or with other
            /// spacing, is a different string.
            /// </summary>
            public const string ActiveChannelListAdjusted = "Active Channel List Adjusted";
            /// <summary>
            /// This member and the next keep lower-case names, and each stores text identical to
            /// its name.
            /// </summary>
            public const string activeChannelListNew = "activeChannelListNew";
            public const string activeChannelListTmp = "activeChannelListTmp";
            /// <summary>
            /// ActiveChannelList, ActiveChannelListV and ActiveChannelListVData are three different
            /// keys. The last two store text beginning with a lower-case a, so text typed from the
            /// member name would not match them character for character.
            /// </summary>
            public const string ActiveChannelListV = "activeChannelListV";
            public const string ActiveChannelListVData = "activeChannelListVData";
            public const string ActiveChannelTauV = "activeChannelTauV";
            public const string ActiveChannelThetaV = "activeChannelThetaV";
            public const string ActiveDataChan = "ActiveDataChan";
            public const string ActiveFlagBV = "activeFlagBV";
            public const string ActiveFlagSlotVr = "ActiveFlagSlotVr";
            public const string ActiveFlagUserEntryV = "activeFlagUserEntryV";
            /// <summary>
            /// ActiveIdThresholdAuto and ActiveIdThresholdLvl spell Id, while ActiveIDMode,
            /// ActiveIDPowerThresholdInDB and ActiveIDThresholdSettingMode spell ID. Each key's
            /// text keeps its own spelling, so the two forms are not interchangeable.
            /// </summary>
            public const string ActiveIDMode = "activeIDMode";
            public const string ActiveIDPowerThresholdInDB = "activeIDPowerThresholdInDB";
            public const string ActiveIdThresholdAuto = "ActiveIdThresholdAuto";
            public const string ActiveIdThresholdLvl = "ActiveIdThresholdLvl";
            public const string ActiveIDThresholdSettingMode = "activeIDThresholdSettingMode";
            public const string ActiveStateData = "ActiveStateData";
            public const string ActiveStateVr = "ActiveStateVr";
            public const string ActualAcquisitionPointsSr = "ActualAcquisitionPointsSr";
            /// <summary>
            /// From here on, many keys store text whose first letter is lower case while the member
            /// name starts upper case: Alpha stores "alpha" and AnalysisMode stores "analysisMode".
            /// For those keys the member name is not a character-for-character copy of the key.
            /// </summary>
            public const string Alpha = "alpha";
            public const string AnalysisMode = "analysisMode";
            /// <summary>
            /// AvgactivePow and AvgActivePowerSr are separate keys with different text. The same
            /// holds for the inactive, maximum and total power pairs below, so one key of a pair
            /// does not stand for the other. The member AvgactivePow keeps a lower-case a, and its
            /// text matches it.
            /// </summary>
            public const string AvgactivePow = "AvgactivePow";
            public const string AvgActivePowerSr = "AvgActivePowerSr";
            public const string AvgChanPowerSr = "AvgChanPowerSr";
            public const string AvgInactivePow = "AvgInactivePow";
            public const string AvgInactivePowerSr = "AvgInactivePowerSr";
            /// <summary>
            /// Downlink and uplink base code levels have separate keys. The same split appears
            /// later for minimum code level and for sync mode selection, each of which also has an
            /// unsplit key with its own text.
            /// </summary>
            public const string BaseCodeLevelDownlink = "BaseCodeLevelDownlink";
            public const string BaseCodeLevelUplink = "BaseCodeLevelUplink";
            /// <summary>
            /// Stores spaced words, "Bebop Error ID", rather than joined text. TracesSlot near the
            /// end of the list is the other key with Bebop in its text, and it also uses spaces.
            /// </summary>
            public const string BebopErrorId = "Bebop Error ID";
            public const string BurstedChannelFlag = "burstedChannelFlag";
            public const string BurstedChannelFlagI = "burstedChannelFlagI";
            public const string BurstedChannelFlagQ = "burstedChannelFlagQ";
            public const string BurstSelection = "burstSelection";
            public const string CalculateEVMWithoutHeadAndTail = "calculateEVMWithoutHeadAndTail";
            public const string CaptureBuffer = "CaptureBuffer";
            public const string CdeDenominatorV = "cdeDenominatorV";
            /// <summary>
            /// The ChanDemodBit keys come as a Length, List and Startp triple. The same triple
            /// recurs for MuxData, PackedChan and PackedMuxData further down, and each of these
            /// twelve keys stores its member name exactly.
            /// </summary>
            public const string ChanDemodBitLength = "ChanDemodBitLength";
            public const string ChanDemodBitList = "ChanDemodBitList";
            public const string ChanDemodBitStartp = "ChanDemodBitStartp";
            /// <summary>
            /// This key has a Cwl variant on the next line and PSK8 and QPSK variants further down.
            /// Those two store "PSK8channel…" and "QPSKchannel…" with a lower-case c, unlike their
            /// member names.
            /// </summary>
            public const string ChannelAnalysisDemodulatedSymbolBV = "channelAnalysisDemodulatedSymbolBV";
            public const string ChannelAnalysisDemodulatedSymbolBVCwl = "channelAnalysisDemodulatedSymbolBVCwl";
            public const string ChannelAnalysisDespreadSymbolPowerV = "channelAnalysisDespreadSymbolPowerV";
            public const string ChannelAnalysisDespreadSymbolV = "channelAnalysisDespreadSymbolV";
            public const string ChannelAnalysisModFormat = "channelAnalysisModFormat";
            public const string ChannelAnalysisPhaseOffset = "channelAnalysisPhaseOffset";
            public const string ChannelCdeSr = "ChannelCdeSr";
            public const string ChannelType = "ChannelType";
            /// <summary>
            /// ChipPower, chipPowerMagSqr, ChipPowerTraceV and ChipPowerVr are four distinct keys.
            /// The member chipPowerMagSqr keeps the lower-case name that its text also has.
            /// </summary>
            public const string ChipPower = "ChipPower";
            public const string chipPowerMagSqr = "chipPowerMagSqr";
            public const string ChipPowerTraceV = "ChipPowerTraceV";
            public const string ChipPowerVr = "ChipPowerVr";
            public const string CodeDomainErrorVr = "CodeDomainErrorVr";
            public const string CodeDomainIQPowerVr = "CodeDomainIQPowerVr";
            public const string CodeDomainPowerVr = "CodeDomainPowerVr";
            public const string CodeLevelForPkCDE = "codeLevelForPkCDE";
            public const string CodeOrder = "CodeOrder";
            public const string CompensateDroop = "compensateDroop";
            public const string Composite = "Composite";
            public const string CompositeOffCodeLevel = "CompositeOffCodeLevel";
            public const string CompositeOn = "CompositeOn";
            public const string CorrectedIqDispVr = "CorrectedIqDispVr";
            public const string CorrectedIqVr = "CorrectedIqVr";
            public const string Data = "Data";
            /// <summary>
            /// The six Data_ members carry an underscore that their text drops:
            /// Data_ICDEForAverageVr stores "DataICDEForAverageVr". The Mac_ group repeats the same
            /// six names, while Pilot_ and Preamble_ have only the ICDE and QCDE pair. In all four
            /// groups the text has no underscore.
            /// </summary>
            public const string Data_ICDEForAverageVr = "DataICDEForAverageVr";
            public const string Data_ICDPActiveForAverageVr = "DataICDPActiveForAverageVr";
            public const string Data_ICDPForAverageVr = "DataICDPForAverageVr";
            public const string Data_QCDEForAverageVr = "DataQCDEForAverageVr";
            public const string Data_QCDPActiveForAverageVr = "DataQCDPActiveForAverageVr";
            public const string Data_QCDPForAverageVr = "DataQCDPForAverageVr";
            /// <summary>
            /// Opens the Data group. Data, Mac, Pilot, Preamble, Overall1 and Overall2 each prefix
            /// the same fourteen key endings: FrequenceErrorSr, TimeOffsetSr and twelve beginning
            /// with Global. Adding an ending to one group and not the others leaves the groups
            /// unequal. In every group, joining the prefix text to the ending reproduces the stored
            /// key exactly, e.g. "Data" + "GlobalEVMV" = "DataGlobalEVMV".
            /// </summary>
            public const string DataActChListV = "DataActChListV";
            /// <summary>
            /// The six CDE/CDP keys are CdeDenominatorSr, CDEV, CDEVRefPower, CdpActiveV, CDPV and
            /// CDPVRefPower. They appear under Data, Mac, Pilot and Preamble, and the Overall1 and
            /// Overall2 groups have none of them. Mixed case such as Cde against CDE is part of
            /// each key's text and must be kept.
            /// </summary>
            public const string DataCdeDenominatorSr = "DataCdeDenominatorSr";
            public const string DataCDEV = "DataCDEV";
            public const string DataCDEVRefPower = "DataCDEVRefPower";
            public const string DataCdpActiveV = "DataCdpActiveV";
            public const string DataCDPV = "DataCDPV";
            public const string DataCDPVRefPower = "DataCDPVRefPower";
            public const string DataFrame = "DataFrame";
            public const string DataFrequenceErrorSr = "DataFrequenceErrorSr";
            public const string DataGlobalDecisionPointV = "DataGlobalDecisionPointV";
            public const string DataGlobalDescrambledDecisionPointV = "DataGlobalDescrambledDecisionPointV";
            public const string DataGlobalEVMV = "DataGlobalEVMV";
            public const string DataGlobalIqOffsetSr = "DataGlobalIqOffsetSr";
            public const string DataGlobalMagErrorSr = "DataGlobalMagErrorSr";
            public const string DataGlobalMagnitudeErrorV = "DataGlobalMagnitudeErrorV";
            public const string DataGlobalPeakEvmSr = "DataGlobalPeakEvmSr";
            public const string DataGlobalPhaseErrorSr = "DataGlobalPhaseErrorSr";
            public const string DataGlobalPhaseErrorV = "DataGlobalPhaseErrorV";
            public const string DataGlobalRhoDenominatorSr = "DataGlobalRhoDenominatorSr";
            public const string DataGlobalRhoNumeratorSr = "DataGlobalRhoNumeratorSr";
            public const string DataGlobalRmsEvmSr = "DataGlobalRmsEvmSr";
            /// <summary>
            /// Iref and Qref CD power keys exist for Data and Mac only; Pilot and Preamble have no
            /// counterparts.
            /// </summary>
            public const string DataIrefCDPowerSr = "DataIrefCDPowerSr";
            /// <summary>
            /// Data records both maximum and minimum active power, each as an Axis, Index, Level
            /// and plain Sr key. Mac instead carries maximum inactive power in the same four forms,
            /// and Pilot and Preamble carry neither.
            /// </summary>
            public const string DataMaxActivePowerAxisSr = "DataMaxActivePowerAxisSr";
            public const string DataMaxActivePowerIndexSr = "DataMaxActivePowerIndexSr";
            public const string DataMaxActivePowerLevelSr = "DataMaxActivePowerLevelSr";
            public const string DataMaxActivePowerSr = "DataMaxActivePowerSr";
            /// <summary>
            /// The MaxChPhaseOffsetInRadSr, MaxChTimingOffsetInNSecSr and NumActiveChSr keys repeat
            /// under Data, Mac, Pilot and Preamble. Each stores its member name unchanged.
            /// </summary>
            public const string DataMaxChPhaseOffsetInRadSr = "DataMaxChPhaseOffsetInRadSr";
            public const string DataMaxChTimingOffsetInNSecSr = "DataMaxChTimingOffsetInNSecSr";
            public const string DataMeasured = "DataMeasured";
            public const string DataMinActivePowerAxisSr = "DataMinActivePowerAxisSr";
            public const string DataMinActivePowerIndexSr = "DataMinActivePowerIndexSr";
            public const string DataMinActivePowerLevelSr = "DataMinActivePowerLevelSr";
            public const string DataMinActivePowerSr = "DataMinActivePowerSr";
            public const string DataModFormatSr = "DataModFormatSr";
            public const string DataModScheme = "DataModScheme";
            public const string DataNumActiveChSr = "DataNumActiveChSr";
            /// <summary>
            /// The Data peak CDE keys are an Axis, a CodeIndex and a CodeLevel key plus the value
            /// key below. Mac matches this set, while Pilot and Preamble name their axis key
            /// without the Sr suffix.
            /// </summary>
            public const string DataPeakCdeAxisSr = "DataPeakCdeAxisSr";
            public const string DataPeakCdeCodeIndexSr = "DataPeakCdeCodeIndexSr";
            public const string DataPeakCdeCodeLevelSr = "DataPeakCdeCodeLevelSr";
            /// <summary>
            /// The member ends in Sr, but the text is just "DataPeakCde". MacPeakCdeSr,
            /// PilotPeakCdeSr and PreamblePeakCdeSr follow the same pattern, so appending Sr to the
            /// text gives a string that none of these keys store.
            /// </summary>
            public const string DataPeakCdeSr = "DataPeakCde";
            public const string DataQrefCDPowerSr = "DataQrefCDPowerSr";
            public const string DataSource = "DataSource";
            /// <summary>
            /// The member suffix does not track the text here. DataSymbolListV stores
            /// "dataSymbolV", while DataSymbolListV1 stores "dataSymbolListV", so the text that
            /// reads like the first member's name belongs to the second.
            /// </summary>
            public const string DataSymbolListV = "dataSymbolV";
            public const string DataSymbolListV1 = "dataSymbolListV";
            public const string DataTimeOffsetSr = "DataTimeOffsetSr";
            public const string DataTotalPowerInDbmSr = "DataTotalPowerInDbmSr";
            public const string DataWithPreambleMeasured = "DataWithPreambleMeasured";
            /// <summary>
            /// DataMeasured and DataWithPreambleMeasured store joined text, while the two Data
            /// results keys store spaced words, "Data wop Results" and "Data wp Results". Every
            /// Results key in the class follows this spacing, including Mac, Pilot, Preamble,
            /// Overall1, Overall2 and the four MCE ones.
            /// </summary>
            public const string DataWopResults = "Data wop Results";
            public const string DataWpResults = "Data wp Results";
            public const string decisionPointTrace = "decisionPointTrace";
            public const string DemodAnalysisCodeIndex = "demodAnalysisCodeIndex";
            public const string DemodAnalysisCodeLevel = "demodAnalysisCodeLevel";
            public const string DemodAnalysisIQPart = "demodAnalysisIQPart";
            public const string DemodAnalysisPCGInterval = "demodAnalysisPCGInterval";
            public const string DemodAnalysisPCGOffset = "demodAnalysisPCGOffset";
            /// <summary>
            /// DemodBitListV stores "demodBitV" and DemodBitListVData stores "demodBitVData". The
            /// word List in the member names has no counterpart in the text.
            /// </summary>
            public const string DemodBitListV = "demodBitV";
            public const string DemodBitListVData = "demodBitVData";
            public const string DemodBitsAllVr = "DemodBitsAllVr";
            public const string DemodBitsIorQVr = "DemodBitsIorQVr";
            public const string DemodBitsPackedVr = "DemodBitsPackedVr";
            public const string DemodBitsPackMode = "DemodBitsPackMode";
            public const string DemodBitsTriState = "DemodBitsTriState";
            public const string DemodBitsVr = "DemodBitsVr";
            public const string DemodExecutionMode = "DemodExecutionMode";
            public const string DemodFlowMode = "DemodFlowMode";
            public const string DerivedSpecFlag = "derivedSpecFlag";
            public const string DescrambledChipV = "descrambledChipV";
            public const string DescrambledIqTrace = "DescrambledIqTrace";
            public const string DescrambledIqTraceForCaptureLengthV = "DescrambledIqTraceForCaptureLengthV";
            public const string DesiredSlotIndex = "desiredSlotIndex";
            public const string DetectedPreambleSignature = "detectedPreambleSignature";
            public const string DisableFilterDelayTruncation = "disableFilterDelayTruncation";
            public const string DisableFrequencyCompensation = "disableFrequencyCompensation";
            public const string DisablePhaseCompensation = "disablePhaseCompensation";
            public const string DisableSlotBySlotFreqCompen = "disableSlotBySlotFreqCompen";
            public const string DisplayChType = "DisplayChType";
            public const string DoPreFrequencyEstimationFlag = "doPreFrequencyEstimationFlag";
            public const string EnableMultiChannelTimingCompensation = "enableMultiChannelTimingCompensation";
            public const string ErrorCompositeAnalysisInSlot = "ErrorCompositeAnalysisInSlot";
            /// <summary>
            /// The text is "EVDODownSubtype", with EVDO in capitals unlike the member name.
            /// EVDOUpSubtype stores its name unchanged, and SubType further down is a separate key.
            /// </summary>
            public const string EvdoDownSubtype = "EVDODownSubtype";
            /// <summary>
            /// EVDOPreambleAutoDetect and EVDOPreambleLength have oneXEV-prefixed counterparts
            /// further down, storing lower-case-first text. A plain PreambleLength key also exists,
            /// and all of these are distinct keys.
            /// </summary>
            public const string EVDOPreambleAutoDetect = "EVDOPreambleAutoDetect";
            /// <summary>
            /// The found index and the found length each have a plain key and a Data-suffixed key,
            /// four keys in all.
            /// </summary>
            public const string EVDOPreambleIndexFound = "EVDOPreambleIndexFound";
            public const string EVDOPreambleIndexFoundData = "EVDOPreambleIndexFoundData";
            public const string EVDOPreambleIQPowerRatioThreshold = "EVDOPreambleIQPowerRatioThreshold";
            public const string EVDOPreambleLength = "EVDOPreambleLength";
            public const string EVDOPreambleLengthFound = "EVDOPreambleLengthFound";
            public const string EVDOPreambleLengthFoundData = "EVDOPreambleLengthFoundData";
            public const string EVDOUpLongCodeMaskBV = "EVDOUpLongCodeMaskBV";
            public const string EVDOUpSubtype = "EVDOUpSubtype";
            public const string EvmIncludingIQOffset = "evmIncludingIQOffset";
            public const string EvmResultIqOffset = "EvmResultIqOffset";
            public const string EvmSlotIndex = "evmSlotIndex";
            public const string FineTimingFlag = "fineTimingFlag";
            public const string FirstPcgIndex = "firstPcgIndex";
            public const string FirstSlotNumChSr = "FirstSlotNumChSr";
            public const string FirstSlotNumSr = "FirstSlotNumSr";
            public const string FrameOffset = "FrameOffset";
            public const string GatedAnalysisFlag = "gatedAnalysisFlag";
            /// <summary>
            /// The unprefixed Global keys store lower-case-first text such as
            /// "globalDecisionPointV", which is not the tail of the prefixed keys above. Joining
            /// "Data" to this text gives "DataglobalDecisionPointV", not the stored
            /// "DataGlobalDecisionPointV".
            /// </summary>
            public const string GlobalDecisionPointV = "globalDecisionPointV";
            public const string GlobalDescrambledDecisionPointV = "globalDescrambledDecisionPointV";
            public const string GlobalErrorV = "globalErrorV";
            public const string GlobalEVMPointsPerDecision = "globalEVMPointsPerDecision";
            public const string GlobalEVMV = "globalEVMV";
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
            public const string GlobalRhoDenominator = "globalRhoDenominator";
            public const string GlobalRhoNumerator = "globalRhoNumerator";
            /// <summary>
            /// Unlike the lower-case-first Global keys around it, this key stores "GlobalRhoSr"
            /// with a capital G. It differs from GlobalRho, which stores "globalRho".
            /// </summary>
            public const string GlobalRhoSr = "GlobalRhoSr";
            public const string GlobalRmsEVM = "globalRmsEVM";
            public const string GlobalRmsFrequencyError = "globalRmsFrequencyError";
            public const string GlobalRmsMagnitudeError = "globalRmsMagnitudeError";
            public const string GlobalRmsPhaseError = "globalRmsPhaseError";
            public const string HalfslotFlag = "halfslotFlag";
            public const string HSDPAConstellationVersion = "HSDPAConstellationVersion";
            public const string HsDpcchBetaMeasuredSr = "HsDpcchBetaMeasuredSr";
            public const string HsDpcchBetaNominalSr = "HsDpcchBetaNominalSr";
            public const string HSDPCCHBurst = "HSDPCCHBurst";
            public const string HsupaChannelDecodeRequired = "HsupaChannelDecodeRequired";
            public const string HwMinimumRecordLengthInSamples = "hwMinimumRecordLengthInSamples";
            public const string IAvgActivePow = "IAvgActivePow";
            public const string IChanAvgActivePowerSr = "IChanAvgActivePowerSr";
            public const string IChanAvgInactivePowerSr = "IChanAvgInactivePowerSr";
            public const string IChanMaxActivePowerSr = "IChanMaxActivePowerSr";
            public const string IChanMaxInactivePowerSr = "IChanMaxInactivePowerSr";
            public const string IFBWSr = "IFBWSr";
            public const string IMaxActivePow = "IMaxActivePow";
            /// <summary>
            /// The text capitalizes the A, "IMaxInActivePow", though the member name writes
            /// Inactive. QMaxInactivePow does the same, while the combined MaxInactivePow keeps a
            /// lower-case a, so the three do not share one spelling.
            /// </summary>
            public const string IMaxInactivePow = "IMaxInActivePow";
            public const string IMinActivePow = "IMinActivePow";
            public const string InitializeMode = "InitializeMode";
            public const string IorQBurst = "IorQBurst";
            public const string IQBranch = "IQBranch";
            public const string IQCombined = "IQCombined";
            public const string IqRawDataVr = "IqRawDataVr";
            public const string IQSymble = "IQSymble";
            public const string IsActiveSlotSr = "IsActiveSlotSr";
            public const string IsActiveSlotVr = "IsActiveSlotVr";
            public const string IsPassOnPostProcess = "IsPassOnPostProcess";
            /// <summary>
            /// The same six names as the Data_ group, with the underscore dropped from the text,
            /// e.g. "MacQCDPForAverageVr".
            /// </summary>
            public const string Mac_ICDEForAverageVr = "MacICDEForAverageVr";
            public const string Mac_ICDPActiveForAverageVr = "MacICDPActiveForAverageVr";
            public const string Mac_ICDPForAverageVr = "MacICDPForAverageVr";
            public const string Mac_QCDEForAverageVr = "MacQCDEForAverageVr";
            public const string Mac_QCDPActiveForAverageVr = "MacQCDPActiveForAverageVr";
            public const string Mac_QCDPForAverageVr = "MacQCDPForAverageVr";
            /// <summary>
            /// Opens the Mac group. It has the same fourteen shared endings and six CDE/CDP keys as
            /// Data, but no Frame, ModFormat or ModScheme keys. It adds MacIndex, MacIndexTrace and
            /// MacPosition, whose text also equals their names.
            /// </summary>
            public const string MacActChListV = "MacActChListV";
            public const string MacCdeDenominatorSr = "MacCdeDenominatorSr";
            public const string MacCDEV = "MacCDEV";
            public const string MacCDEVRefPower = "MacCDEVRefPower";
            public const string MacCdpActiveV = "MacCdpActiveV";
            public const string MacCDPV = "MacCDPV";
            public const string MacCDPVRefPower = "MacCDPVRefPower";
            public const string MacFrequenceErrorSr = "MacFrequenceErrorSr";
            public const string MacGlobalDecisionPointV = "MacGlobalDecisionPointV";
            public const string MacGlobalDescrambledDecisionPointV = "MacGlobalDescrambledDecisionPointV";
            public const string MacGlobalEVMV = "MacGlobalEVMV";
            public const string MacGlobalIqOffsetSr = "MacGlobalIqOffsetSr";
            public const string MacGlobalMagErrorSr = "MacGlobalMagErrorSr";
            public const string MacGlobalMagnitudeErrorV = "MacGlobalMagnitudeErrorV";
            public const string MacGlobalPeakEvmSr = "MacGlobalPeakEvmSr";
            public const string MacGlobalPhaseErrorSr = "MacGlobalPhaseErrorSr";
            public const string MacGlobalPhaseErrorV = "MacGlobalPhaseErrorV";
            public const string MacGlobalRhoDenominatorSr = "MacGlobalRhoDenominatorSr";
            public const string MacGlobalRhoNumeratorSr = "MacGlobalRhoNumeratorSr";
            public const string MacGlobalRmsEvmSr = "MacGlobalRmsEvmSr";
            public const string MacIndex = "MacIndex";
            public const string MacIndexTrace = "MacIndexTrace";
            public const string MacIrefCDPowerSr = "MacIrefCDPowerSr";
            public const string MacMaxChPhaseOffsetInRadSr = "MacMaxChPhaseOffsetInRadSr";
            public const string MacMaxChTimingOffsetInNSecSr = "MacMaxChTimingOffsetInNSecSr";
            public const string MacMaxInactivePowerAxisSr = "MacMaxInactivePowerAxisSr";
            public const string MacMaxInactivePowerIndexSr = "MacMaxInactivePowerIndexSr";
            public const string MacMaxInactivePowerLevelSr = "MacMaxInactivePowerLevelSr";
            public const string MacMaxInactivePowerSr = "MacMaxInactivePowerSr";
            public const string MacMeasured = "MacMeasured";
            public const string MacNumActiveChSr = "MacNumActiveChSr";
            public const string MacPeakCdeAxisSr = "MacPeakCdeAxisSr";
            public const string MacPeakCdeCodeIndexSr = "MacPeakCdeCodeIndexSr";
            public const string MacPeakCdeCodeLevelSr = "MacPeakCdeCodeLevelSr";
            /// <summary>
            /// Stores "MacPeakCde" without the Sr suffix, in the same way as DataPeakCdeSr.
            /// </summary>
            public const string MacPeakCdeSr = "MacPeakCde";
            public const string MacPosition = "MacPosition";
            public const string MacQrefCDPowerSr = "MacQrefCDPowerSr";
            public const string MacResults = "Mac Results";
            public const string MacTimeOffsetSr = "MacTimeOffsetSr";
            public const string MacTotalPowerInDbmSr = "MacTotalPowerInDbmSr";
            public const string MaskFrame = "MaskFrame";
            public const string MaxactivePow = "MaxactivePow";
            public const string MaxActivePowerSr = "MaxActivePowerSr";
            public const string MaximumCodeLevel = "maximumCodeLevel";
            public const string MaxInactivePow = "MaxInactivePow";
            public const string MaxInactivePowerSr = "MaxInactivePowerSr";
            /// <summary>
            /// The four MCE groups, for Data, Mac, Pilot and Preamble, each have a Measured key
            /// storing joined text and a Results key storing spaced words.
            /// </summary>
            public const string MCEDataMeasured = "MCEDataMeasured";
            public const string MCEDataResults = "MCE Data Results";
            public const string MCEMacMeasured = "MCEMacMeasured";
            public const string MCEMacResults = "MCE Mac Results";
            public const string MCEPilotMeasured = "MCEPilotMeasured";
            public const string MCEPilotResults = "MCE Pilot Results";
            public const string MCEPreambleMeasured = "MCEPreambleMeasured";
            public const string MCEPreambleResults = "MCE Preamble Results";
            public const string MeasInterval = "MeasInterval";
            public const string MeasOffset = "MeasOffset";
            public const string MeasSlotTypeActive = "MeasSlotTypeActive";
            public const string MeasType = "MeasType";
            public const string MichCodeEnable = "MichCodeEnable";
            public const string MichCodeIndex = "MichCodeIndex";
            public const string MinActivePow = "MinActivePow";
            /// <summary>
            /// MinimumCodeLevel, its Downlink and Uplink variants and MaximumCodeLevel all store
            /// lower-case-first text.
            /// </summary>
            public const string MinimumCodeLevel = "minimumCodeLevel";
            public const string MinimumCodeLevelDownlink = "minimumCodeLevelDownlink";
            public const string MinimumCodeLevelUplink = "minimumCodeLevelUplink";
            public const string ModFormatIDMode = "modFormatIDMode";
            public const string ModFormatIDModeChannel = "modFormatIDModeChannel";
            public const string ModFormatListV = "modFormatListV";
            public const string ModFormatListVData = "modFormatListVData";
            public const string ModFormatResultList = "ModFormatResultList";
            public const string ModFormatType = "ModFormatType";
            /// <summary>
            /// ModFormatUserEntryV and ModFormatUserEntryValue differ by more than the ending: the
            /// first stores lower-case-first text and the second upper-case-first. They are two
            /// separate keys.
            /// </summary>
            public const string ModFormatUserEntryV = "modFormatUserEntryV";
            public const string ModFormatUserEntryValue = "ModFormatUserEntryValue";
            public const string ModSchemeIQSr = "ModSchemeIQSr";
            public const string ModSchemeSlotVr = "ModSchemeSlotVr";
            public const string ModSchemeSr = "ModSchemeSr";
            public const string MultiCarrierFilter = "multiCarrierFilter";
            public const string MultiChEstimator = "MultiChEstimator";
            public const string MultiChEstimatorTiming = "MultiChEstimatorTiming";
            public const string MuxDataDemodBitLength = "MuxDataDemodBitLength";
            public const string MuxDataDemodBitList = "MuxDataDemodBitList";
            public const string MuxDataDemodBitStartp = "MuxDataDemodBitStartp";
            /// <summary>
            /// NofActiveChannel, NumActiveChannels, NumOfActiveChannels and NumOfActiveChannelsSr
            /// are four distinct keys. The Data, Mac, Pilot and Preamble groups have their own
            /// NumActiveChSr keys besides these.
            /// </summary>
            public const string NofActiveChannel = "NofActiveChannel";
            public const string NormalizedCDEV = "normalizedCDEV";
            public const string NormalizedCDPV = "normalizedCDPV";
            public const string NormalizedPSCHPowerInDB = "normalizedPSCHPowerInDB";
            public const string NormalizedSSCHPowerInDB = "normalizedSSCHPowerInDB";
            public const string NumActiveChannels = "numActiveChannels";
            public const string NumOfActiveChannels = "NumOfActiveChannels";
            public const string NumOfActiveChannelsSr = "NumOfActiveChannelsSr";
            public const string NumOfActiveSlotsSr = "NumOfActiveSlotsSr";
            public const string OneXEVDataMod = "OneXEVDataMod";
            public const string OneXEVPreambleAutoDetect = "oneXEVPreambleAutoDetect";
            public const string OneXEVPreambleLength = "oneXEVPreambleLength";
            /// <summary>
            /// Opens Overall1. Like Overall2 after it, it has the fourteen shared endings and a
            /// spaced Results key, but no CDE/CDP or total-power keys. Overall total power sits
            /// under the separate OverallTotalPowerInDbmSr key.
            /// </summary>
            public const string Overall1FrequenceErrorSr = "Overall1FrequenceErrorSr";
            public const string Overall1GlobalDecisionPointV = "Overall1GlobalDecisionPointV";
            public const string Overall1GlobalDescrambledDecisionPointV = "Overall1GlobalDescrambledDecisionPointV";
            public const string Overall1GlobalEVMV = "Overall1GlobalEVMV";
            public const string Overall1GlobalIqOffsetSr = "Overall1GlobalIqOffsetSr";
            public const string Overall1GlobalMagErrorSr = "Overall1GlobalMagErrorSr";
            public const string Overall1GlobalMagnitudeErrorV = "Overall1GlobalMagnitudeErrorV";
            public const string Overall1GlobalPeakEvmSr = "Overall1GlobalPeakEvmSr";
            public const string Overall1GlobalPhaseErrorSr = "Overall1GlobalPhaseErrorSr";
            public const string Overall1GlobalPhaseErrorV = "Overall1GlobalPhaseErrorV";
            public const string Overall1GlobalRhoDenominatorSr = "Overall1GlobalRhoDenominatorSr";
            public const string Overall1GlobalRhoNumeratorSr = "Overall1GlobalRhoNumeratorSr";
            public const string Overall1GlobalRmsEvmSr = "Overall1GlobalRmsEvmSr";
            public const string Overall1Results = "Overall1 Results";
            public const string Overall1TimeOffsetSr = "Overall1TimeOffsetSr";
            public const string Overall2FrequenceErrorSr = "Overall2FrequenceErrorSr";
            public const string Overall2GlobalDecisionPointV = "Overall2GlobalDecisionPointV";
            public const string Overall2GlobalDescrambledDecisionPointV = "Overall2GlobalDescrambledDecisionPointV";
            public const string Overall2GlobalEVMV = "Overall2GlobalEVMV";
            public const string Overall2GlobalIqOffsetSr = "Overall2GlobalIqOffsetSr";
            public const string Overall2GlobalMagErrorSr = "Overall2GlobalMagErrorSr";
            public const string Overall2GlobalMagnitudeErrorV = "Overall2GlobalMagnitudeErrorV";
            public const string Overall2GlobalPeakEvmSr = "Overall2GlobalPeakEvmSr";
            public const string Overall2GlobalPhaseErrorSr = "Overall2GlobalPhaseErrorSr";
            public const string Overall2GlobalPhaseErrorV = "Overall2GlobalPhaseErrorV";
            public const string Overall2GlobalRhoDenominatorSr = "Overall2GlobalRhoDenominatorSr";
            public const string Overall2GlobalRhoNumeratorSr = "Overall2GlobalRhoNumeratorSr";
            public const string Overall2GlobalRmsEvmSr = "Overall2GlobalRmsEvmSr";
            public const string Overall2Results = "Overall2 Results";
            public const string Overall2TimeOffsetSr = "Overall2TimeOffsetSr";
            public const string OverallMeasured = "OverallMeasured";
            public const string OverallOnOff = "OverallOnOff";
            /// <summary>
            /// OverallPreambleInclude and the later PreambleInclude are separate keys with
            /// different text.
            /// </summary>
            public const string OverallPreambleInclude = "OverallPreambleInclude";
            public const string OverallTotalPowerInDbmSr = "OverallTotalPowerInDbmSr";
            public const string PackedChanDemodBitLength = "PackedChanDemodBitLength";
            public const string PackedChanDemodBitList = "PackedChanDemodBitList";
            public const string PackedChanDemodBitStartp = "PackedChanDemodBitStartp";
            public const string PackedMuxDataDemodBitLength = "PackedMuxDataDemodBitLength";
            public const string PackedMuxDataDemodBitList = "PackedMuxDataDemodBitList";
            public const string PackedMuxDataDemodBitStartp = "PackedMuxDataDemodBitStartp";
            public const string Parameters = "Parameters";
            public const string PassFail = "PassFail";
            /// <summary>
            /// The PeakActiveCde and PeakCde keys each come as CodeIndex, CodeLevel, IQPart and
            /// Value, all storing lower-case-first text. They are distinct from the prefixed peak
            /// keys: "peakCdeValue" is not "DataPeakCde".
            /// </summary>
            public const string PeakActiveCdeCodeIndex = "peakActiveCdeCodeIndex";
            public const string PeakActiveCdeCodeLevel = "peakActiveCdeCodeLevel";
            public const string PeakActiveCdeIQPart = "peakActiveCdeIQPart";
            public const string PeakActiveCdeValue = "peakActiveCdeValue";
            public const string PeakCdeCodeIndex = "peakCdeCodeIndex";
            public const string PeakCdeCodeLevel = "peakCdeCodeLevel";
            public const string PeakCdeIQPart = "peakCdeIQPart";
            public const string PeakCdeValue = "peakCdeValue";
            public const string PichCodeIndex = "PichCodeIndex";
            public const string Pilot_ICDEForAverageVr = "PilotICDEForAverageVr";
            public const string Pilot_QCDEForAverageVr = "PilotQCDEForAverageVr";
            /// <summary>
            /// Opens the Pilot group. It has the fourteen shared endings and six CDE/CDP keys, plus
            /// PilotFirstPcgIndexSr, PilotFrame and PilotPowerSr. Its peak axis key,
            /// PilotPeakCdeAxis, has no Sr suffix in name or text.
            /// </summary>
            public const string PilotActChListV = "PilotActChListV";
            public const string PilotCdeDenominatorSr = "PilotCdeDenominatorSr";
            public const string PilotCDEV = "PilotCDEV";
            public const string PilotCDEVRefPower = "PilotCDEVRefPower";
            public const string PilotCdpActiveV = "PilotCdpActiveV";
            public const string PilotCDPV = "PilotCDPV";
            public const string PilotCDPVRefPower = "PilotCDPVRefPower";
            public const string PilotFirstPcgIndexSr = "PilotFirstPcgIndexSr";
            public const string PilotFrame = "PilotFrame";
            public const string PilotFrequenceErrorSr = "PilotFrequenceErrorSr";
            public const string PilotGlobalDecisionPointV = "PilotGlobalDecisionPointV";
            public const string PilotGlobalDescrambledDecisionPointV = "PilotGlobalDescrambledDecisionPointV";
            public const string PilotGlobalEVMV = "PilotGlobalEVMV";
            public const string PilotGlobalIqOffsetSr = "PilotGlobalIqOffsetSr";
            public const string PilotGlobalMagErrorSr = "PilotGlobalMagErrorSr";
            public const string PilotGlobalMagnitudeErrorV = "PilotGlobalMagnitudeErrorV";
            public const string PilotGlobalPeakEvmSr = "PilotGlobalPeakEvmSr";
            public const string PilotGlobalPhaseErrorSr = "PilotGlobalPhaseErrorSr";
            public const string PilotGlobalPhaseErrorV = "PilotGlobalPhaseErrorV";
            public const string PilotGlobalRhoDenominatorSr = "PilotGlobalRhoDenominatorSr";
            public const string PilotGlobalRhoNumeratorSr = "PilotGlobalRhoNumeratorSr";
            public const string PilotGlobalRmsEvmSr = "PilotGlobalRmsEvmSr";
            public const string PilotMaxChPhaseOffsetInRadSr = "PilotMaxChPhaseOffsetInRadSr";
            public const string PilotMaxChTimingOffsetInNSecSr = "PilotMaxChTimingOffsetInNSecSr";
            public const string PilotMeasured = "PilotMeasured";
            public const string PilotNumActiveChSr = "PilotNumActiveChSr";
            public const string PilotPeakCdeAxis = "PilotPeakCdeAxis";
            public const string PilotPeakCdeCodeIndexSr = "PilotPeakCdeCodeIndexSr";
            public const string PilotPeakCdeCodeLevelSr = "PilotPeakCdeCodeLevelSr";
            public const string PilotPeakCdeSr = "PilotPeakCde";
            public const string PilotPowerSr = "PilotPowerSr";
            public const string PilotResults = "Pilot Results";
            public const string PilotTimeOffsetSr = "PilotTimeOffsetSr";
            public const string PilotTotalPowerInDbmSr = "PilotTotalPowerInDbmSr";
            public const string PnOffset = "pnOffset";
            public const string PowerBurst = "powerBurst";
            public const string Preamble_ICDEForAverageVr = "PreambleICDEForAverageVr";
            public const string Preamble_QCDEForAverageVr = "PreambleQCDEForAverageVr";
            /// <summary>
            /// Opens the Preamble group, with the same shared endings and CDE/CDP keys as Pilot.
            /// Like Pilot, its axis key lacks the Sr suffix.
            /// </summary>
            public const string PreambleActChListV = "PreambleActChListV";
            public const string PreambleCdeDenominatorSr = "PreambleCdeDenominatorSr";
            public const string PreambleCDEV = "PreambleCDEV";
            public const string PreambleCDEVRefPower = "PreambleCDEVRefPower";
            public const string PreambleCdpActiveV = "PreambleCdpActiveV";
            public const string PreambleCDPV = "PreambleCDPV";
            public const string PreambleCDPVRefPower = "PreambleCDPVRefPower";
            public const string PreambleFrequenceErrorSr = "PreambleFrequenceErrorSr";
            public const string PreambleGlobalDecisionPointV = "PreambleGlobalDecisionPointV";
            public const string PreambleGlobalDescrambledDecisionPointV = "PreambleGlobalDescrambledDecisionPointV";
            public const string PreambleGlobalEVMV = "PreambleGlobalEVMV";
            public const string PreambleGlobalIqOffsetSr = "PreambleGlobalIqOffsetSr";
            public const string PreambleGlobalMagErrorSr = "PreambleGlobalMagErrorSr";
            public const string PreambleGlobalMagnitudeErrorV = "PreambleGlobalMagnitudeErrorV";
            public const string PreambleGlobalPeakEvmSr = "PreambleGlobalPeakEvmSr";
            public const string PreambleGlobalPhaseErrorSr = "PreambleGlobalPhaseErrorSr";
            public const string PreambleGlobalPhaseErrorV = "PreambleGlobalPhaseErrorV";
            public const string PreambleGlobalRhoDenominatorSr = "PreambleGlobalRhoDenominatorSr";
            public const string PreambleGlobalRhoNumeratorSr = "PreambleGlobalRhoNumeratorSr";
            public const string PreambleGlobalRmsEvmSr = "PreambleGlobalRmsEvmSr";
            public const string PreambleInclude = "PreambleInclude";
            /// <summary>
            /// PreambleLength, PreambleLengthSr and PreambleLengthTrace store their names
            /// unchanged. PreambleSignature stores lower-case-first "preambleSignature", next to
            /// PreambleSignatureSr and the separate DetectedPreambleSignature key.
            /// </summary>
            public const string PreambleIndexSr = "PreambleIndexSr";
            public const string PreambleLength = "PreambleLength";
            public const string PreambleLengthSr = "PreambleLengthSr";
            public const string PreambleLengthTrace = "PreambleLengthTrace";
            public const string PreambleMaxChPhaseOffsetInRadSr = "PreambleMaxChPhaseOffsetInRadSr";
            public const string PreambleMaxChTimingOffsetInNSecSr = "PreambleMaxChTimingOffsetInNSecSr";
            public const string PreambleMeasured = "PreambleMeasured";
            public const string PreambleNumActiveChSr = "PreambleNumActiveChSr";
            public const string PreamblePeakCdeAxis = "PreamblePeakCdeAxis";
            public const string PreamblePeakCdeCodeIndexSr = "PreamblePeakCdeCodeIndexSr";
            public const string PreamblePeakCdeCodeLevelSr = "PreamblePeakCdeCodeLevelSr";
            public const string PreamblePeakCdeSr = "PreamblePeakCde";
            public const string PreambleResults = "Preamble Results";
            public const string PreambleSignature = "preambleSignature";
            public const string PreambleSignatureSr = "PreambleSignatureSr";
            public const string PreambleTimeOffsetSr = "PreambleTimeOffsetSr";
            public const string PreambleTotalPowerInDbmSr = "PreambleTotalPowerInDbmSr";
            public const string PrintProjectionCDP = "printProjectionCDP";
            public const string PSchPowerSr = "PSchPowerSr";
            public const string PSK8ChannelAnalysisDemodulatedSymbolBV = "PSK8channelAnalysisDemodulatedSymbolBV";
            public const string QAvgActivePow = "QAvgActivePow";
            public const string QChanAvgActivePowerSr = "QChanAvgActivePowerSr";
            public const string QChanAvgInactivePowerSr = "QChanAvgInactivePowerSr";
            public const string QChanMaxActivePowerSr = "QChanMaxActivePowerSr";
            public const string QChanMaxInactivePowerSr = "QChanMaxInactivePowerSr";
            public const string QMaxActivePow = "QMaxActivePow";
            /// <summary>
            /// Stores "QMaxInActivePow" with a capital A, matching the I-branch key rather than the
            /// member name.
            /// </summary>
            public const string QMaxInactivePow = "QMaxInActivePow";
            public const string QMinActivePow = "QMinActivePow";
            public const string QofFunction = "qofFunction";
            public const string QPSKChannelAnalysisDemodulatedSymbolBV = "QPSKchannelAnalysisDemodulatedSymbolBV";
            public const string RadioLink = "RadioLink";
            public const string referenceTrace = "referenceTrace";
            public const string RelativeCDEV = "relativeCDEV";
            public const string RhoIdleSlotThreshold = "RhoIdleSlotThreshold";
            public const string RmsMagDescrambledChipsSr = "RmsMagDescrambledChipsSr";
            public const string RunSCHProjection = "RunSCHProjection";
            public const string SampleRateSr = "SampleRateSr";
            public const string SamplingFrequency = "samplingFrequency";
            public const string ScrambledChipV = "scrambledChipV";
            public const string SignalChipRate = "signalChipRate";
            public const string SkipRxFilter = "skipRxFilter";
            public const string SkipSynchronization = "skipSynchronization";
            public const string SlotActive = "SlotActive";
            public const string SlotHarqCqiVr = "SlotHarqCqiVr";
            public const string SlotMeasured = "SlotMeasured";
            public const string SlotPilotSyncOK = "SlotPilotSyncOK";
            public const string SlotPower = "SlotPower";
            public const string SpectralInversion = "spectralInversion";
            public const string StateCodeWordBitVCwl = "stateCodeWordBitVCwl";
            public const string SubType = "SubType";
            public const string SuppressSCHFlag = "suppressSCHFlag";
            public const string SymbolBasedSyncCodeIndex = "symbolBasedSyncCodeIndex";
            public const string SymbolBasedSyncCodeLevel = "symbolBasedSyncCodeLevel";
            public const string SymbolDecisionPointV = "symbolDecisionPointV";
            public const string SymbolErrorV = "symbolErrorV";
            public const string SymbolEvmPeakSr = "SymboEvmPeakSr";
            public const string SymbolEvmRmsSr = "SymbolEvmRmsSr";
            public const string SymbolEVMV = "symbolEVMV";
            public const string SymbolEvmVr = "SymbolEvmVr";
            public const string SymbolMagErrorSr = "SymbolMagErrorSr";
            public const string SymbolMagErrorVr = "SymbolMagErrorVr";
            public const string SymbolMagnitudeErrorV = "symbolMagnitudeErrorV";
            public const string SymbolPeakEVM = "symbolPeakEVM";
            public const string SymbolPeakEVMIndex = "symbolPeakEVMIndex";
            public const string SymbolPeakMagErrorIndex = "symbolPeakMagErrorIndex";
            public const string SymbolPeakMagnitudeError = "symbolPeakMagnitudeError";
            public const string SymbolPeakPhaseError = "symbolPeakPhaseError";
            public const string SymbolPeakPhaseErrorIndex = "symbolPeakPhaseErrorIndex";
            public const string SymbolPhaseErrorSr = "SymbolPhaseErrorSr";
            public const string SymbolPhaseErrorV = "symbolPhaseErrorV";
            public const string SymbolPhaseErrorVr = "SymbolPhaseErrorVr";
            public const string SymbolPowerDispVr = "SymbolPowerDispVr";
            public const string symbolPowerMagSqr = "symbolPowerMagSqr";
            public const string SymbolPowerOnOffBV = "symbolPowerOnOffBV";
            public const string SymbolPowerOnOffBVCwl = "symbolPowerOnOffBVCwl";
            public const string SymbolPowerVr = "SymbolPowerVr";
            public const string SymbolRateVr = "SymbolRateVr";
            public const string SymbolReferenceV = "symbolReferenceV";
            public const string SymbolRho = "symbolRho";
            public const string SymbolRmsEVM = "symbolRmsEVM";
            public const string SymbolRmsMagnitudeError = "symbolRmsMagnitudeError";
            public const string SymbolRmsPhaseError = "symbolRmsPhaseError";
            public const string SymbolWidthVr = "SymbolWidthVr";
            public const string SyncConfig = "syncConfig";
            public const string SyncConfigUsed = "syncConfigUsed";
            public const string SyncFreqCompensationMode = "syncFreqCompensationMode";
            public const string SyncFrequencyErrorInHz = "syncFrequencyErrorInHz";
            public const string SyncModeSelection = "syncModeSelection";
            public const string SyncModeSelectionDownlink = "syncModeSelectionDownlink";
            public const string SyncModeSelectionUplink = "syncModeSelectionUplink";
            public const string SyncSlotFormat = "syncSlotFormat";
            public const string SyncSlotFormatUsed = "syncSlotFormatUsed";
            public const string SyncWithInvertedSCH = "syncWithInvertedSCH";
            public const string TDPCHConfidenceLevelInPercent = "tDPCHConfidenceLevelInPercent";
            public const string TDPCHDetectionMode = "tDPCHDetectionMode";
            public const string TDPCHNumPilotBits = "tDPCHNumPilotBits";
            /// <summary>
            /// The text capitalizes differently from the member name, "tDPCHSr" against TDpchSr.
            /// THsDpcchSr further on stores its name unchanged, and the other TDPCH keys around
            /// this one store lower-case-first text.
            /// </summary>
            public const string TDpchSr = "tDPCHSr";
            public const string TDPCHStatus = "tDPCHStatus";
            public const string TDPCHUserEntryValue = "tDPCHUserEntryValue";
            public const string TDPCHValue = "tDPCHValue";
            public const string THsDpcchSr = "THsDpcchSr";
            public const string TimeOffset = "timeOffset";
            public const string TimingEstimationNumChipsScalingFactor = "timingEstimationNumChipsScalingFactor";
            public const string TotalActivePow = "TotalActivePow";
            public const string TotalActivePowerSr = "TotalActivePowerSr";
            public const string TotalDemodBitsVr = "TotalDemodBitsVr";
            public const string TotalNumSlots = "totalNumSlots";
            /// <summary>
            /// TotalPower has By-Cdp and By-Chip variants, both for the whole record and for a
            /// slot. Two further keys store lower-case-first text for full-length and this-slot
            /// power, and all seven keys are distinct.
            /// </summary>
            public const string TotalPower = "TotalPower";
            public const string TotalPowerByCdpSr = "TotalPowerByCdpSr";
            public const string TotalPowerByChipSr = "TotalPowerByChipSr";
            public const string TotalPowerFullLengthInDBm = "totalPowerFullLengthInDBm";
            public const string TotalPowerInThisSlotInDBm = "totalPowerInThisSlotInDBm";
            public const string TotalSlotPowerByCdpSr = "TotalSlotPowerByCdpSr";
            public const string TotalSlotPowerByChipSr = "TotalSlotPowerByChipSr";
            public const string Traces = "Traces";
            /// <summary>
            /// Stores spaced words, "Bebop Result Traces by Slot", so it is a different key from
            /// Traces just above, whose text is the single word.
            /// </summary>
            public const string TracesSlot = "Bebop Result Traces by Slot";
            public const string TriggerInterpolatorTimeSr = "TriggerInterpolatorTimeSr";
            public const string TxDiversityMode = "txDiversityMode";
            /// <summary>
            /// Each Unnormalized key has a Normalized counterpart earlier with different text. For
            /// the PSCH and SSCH powers, the text ends in DBm here and in DB there, so the pairs do
            /// not differ only by the prefix.
            /// </summary>
            public const string UnnormalizedCDEV = "unnormalizedCDEV";
            public const string UnnormalizedCDPV = "unnormalizedCDPV";
            public const string UnnormalizedPSCHPowerInDBm = "unnormalizedPSCHPowerInDBm";
            public const string UnnormalizedSSCHPowerInDBm = "unnormalizedSSCHPowerInDBm";
            public const string UpdatedParameterName = "UpdatedParameterName";
            public const string UplinkDpchConfig = "UplinkDpchConfig";
            /// <summary>
            /// The text begins with "3gpp", which the member name leaves out. A key typed from the
            /// member name would therefore miss the first four characters.
            /// </summary>
            public const string UplinkLongScramblingCodeNumber = "3gppUplinkLongScramblingCodeNumber";
            public const string UseDefaultGrayCodeWords = "useDefaultGrayCodeWords";
            public const string UseMultiCarrierFilter = "useMultiCarrierFilter";
            public const string UseMultiChannelEstimator = "useMultiChannelEstimator";
            /// <summary>
            /// Like every member here, this is a const string, so it can serve as a case label in a
            /// switch or as an attribute argument, where non-constant strings are not allowed.
            /// </summary>
            public const string WalshCodeNum = "WalshCodeNum";

        }
        #endregion

        #region Demodconstants

        /// <summary>
        /// Demodulation constant definitions
        /// </summary>
        public class Constants
        {
            /// <summary>
            /// Number of chips in a slot
            /// </summary>
            public const int NUM_OF_CHIPS_IN_SLOT = 2048;

            /// <summary>
            /// Number of max slots in RHO_FL demodulation
            /// </summary>
            public const int NUM_OF_MAX_SLOTS_RHO_FL = 16;

            /// <summary>
            /// Number of slots in a flame
            /// </summary>
            public const int NUM_OF_SLOTS_IN_FLAME = 16;

            /// <summary>
            /// Margin added to captured signal at the beginning and the end
            /// </summary>
            public const int NUM_OF_MERGIN_SLOTS = 4;

            /// <summary>
            /// Internal Pre Trigger Value in Sec
            /// </summary>
            public const double INTERNAL_PRE_TRIGGER_VALUE = 50e-6;

            /// <summary>
            /// Slot length in Sec
            /// </summary>
            public const double SLOT_INTERVAL_IN_SEC = 1.0 / 600.0;

            /// <summary>
            /// Standard Impedance conversion value in Ohms
            /// </summary>
            public const double STD_IMPEDANCE_CONVERT_VAL = 50.0;

            /// <summary>
            /// Number of data cutting off from the beginning and the end. as a result, 1024 - 512*2 = 0
            /// </summary>
            public const int MAX_NUMBER_OF_DATA = 512;

            /// <summary>
            /// This value must be used to initialize final measurement result buffers.
            /// </summary>
            public const float INVALID_RESULT_VALUE = -999.0f;

            /// <summary>
            /// Default length of Codeword
            /// </summary>
            public const int DEFAULT_CODEWORD_LENGTH = 2;

            /// <summary>
            /// Number of max slots in RHO_REv demodulation
            /// </summary>
            public const int NUM_OF_MAX_SLOTS_RHO_REV = 32;

            /// <summary>
            /// Default base code level uplink - Rev A Only
            /// </summary>
            public const int DEFAULT_BASE_CODE_LEVEL_UPLINK = 8;

            /// <summary>
            /// Number of chips for memory storage processed in TauPCG.cs
            /// </summary>
            public const int NUM_ADDITIONAL_TAU_PCG = 5;
        }
        #endregion
    }
}
