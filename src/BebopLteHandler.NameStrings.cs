/*
 * Defines the string keys that name every input setting and result handled under this handler, as
 * public const string fields of the nested NameStrings class. The class has no methods and no
 * state, so nothing here depends on call order or on shared data. C# copies a const value into
 * every assembly that compiles against it, so a changed value reaches another assembly only after
 * that assembly is rebuilt. The order and grouping of the fields mean nothing to the compiler. A
 * few pairs of constants share one value, so a lookup by value sees a single entry for both names.
 */
using Agilent.SA.Types;
using Keysight.NativeMemory.Arrays;
namespace Agilent.SA.MAC
{
    public partial class BebopLteHandler
    {
        public partial class NameStrings
        {
            // Handler Name string
            public const string BebopLteHandlerClassName = "BebopLteFddHandler";

            // InterefaceNames (input) StringArray
            public const string InputData = "InputData";
            /// <summary>
            /// These values are the exact key strings exchanged with the demodulator. Renaming a C#
            /// constant is harmless, but changing a string stops it from matching the key the other
            /// side reads or writes.
            /// </summary>
            public const string TimeScaleFactor = "DemodLTETimeScaleFactor";
            /// <summary>
            /// ActualIFBW does not use the lte or fofdm prefix and starts with an uppercase letter.
            /// InputData above and AcquisitionPoints at the end of the inputs are the same in this
            /// respect, so each of the three must be copied as it stands.
            /// </summary>
            public const string ActualIFBW = "ActualIFBW";
            /// <summary>
            /// Keys in this class start with either "fofdm" or "lte" and use mixed casing. Copy
            /// each spelling exactly as shown, because a key built by rule may not match.
            /// </summary>
            public const string FofdmSmpFreq = "fofdmSmpFreq";
            /// <summary>
            /// lteTransmissionBW has a detected per-frame counterpart further down,
            /// lteDetTransmissionBWPerFrameV, with the same stem. Renaming the stem in one key does
            /// not rename it in the other.
            /// </summary>
            public const string LteTransmissionBW = "lteTransmissionBW";
            /// <summary>
            /// lteLinkDirection, lteCpLengthMode and lteDuplexMode are scalar keys with no V
            /// suffix. Of the three, only lteCpLengthMode has a detected counterpart in this class,
            /// lteDetCpLengthMode among the results.
            /// </summary>
            public const string LteLinkDirection = "lteLinkDirection";
            public const string LteCpLengthMode = "lteCpLengthMode";
            public const string LteDuplexMode = "lteDuplexMode";
            /// <summary>
            /// Keys ending in "V" mark per-element vector values. The "SecondFrame" keys further
            /// down parallel the first-frame data burst vectors, so keep the two sets in step when
            /// either set grows.
            /// </summary>
            public const string LteUseSecondFrameAlloc = "lteUseSecondFrameAlloc";
            /// <summary>
            /// lteTDDLinkAllocation and lteTDDSpeSubframe spell TDD in uppercase, while
            /// ltePUXCHTddAckNackFbackMode spells it Tdd. Copy the casing of each value rather than
            /// making it uniform.
            /// </summary>
            public const string LteTDDLinkAllocation = "lteTDDLinkAllocation";
            public const string LteTDDSpeSubframe = "lteTDDSpeSubframe";
            public const string LteOppDirectionPresent = "lteOppDirectionPresent";
            public const string LtePUXCHTddAckNackFbackMode = "ltePUXCHTddAckNackFbackMode";
            /// <summary>
            /// lteCellIdMode and lteCellId are separate keys. The detected results
            /// lteDetCellIdSector, lteDetCellIdGroup and lteDetCellId further down have no Mode key
            /// of their own, and lteSchedulingCellId is yet another separate key.
            /// </summary>
            public const string LteCellIdMode = "lteCellIdMode";
            public const string LteCellId = "lteCellId";
            /// <summary>
            /// Each RNTI range is a pair of Min and Max keys, so a change to one key usually needs
            /// the matching change to the other.
            /// </summary>
            public const string LteRaRntiRangeMinVal = "lteRaRntiRangeMinVal";
            public const string LteRaRntiRangeMaxVal = "lteRaRntiRangeMaxVal";
            public const string LteTpcRntiRangeMinVal = "lteTpcRntiRangeMinVal";
            public const string LteTpcRntiRangeMaxVal = "lteTpcRntiRangeMaxVal";
            /// <summary>
            /// There is one key for each layer count from 1 to 4. Adding a layer count means adding
            /// a key here.
            /// </summary>
            public const string LteDciFmt2PuschPmiReport1Layer = "lteDciFmt2PuschPmiReport1Layer";
            public const string LteDciFmt2PuschPmiReport2Layer = "lteDciFmt2PuschPmiReport2Layer";
            public const string LteDciFmt2PuschPmiReport3Layer = "lteDciFmt2PuschPmiReport3Layer";
            public const string LteDciFmt2PuschPmiReport4Layer = "lteDciFmt2PuschPmiReport4Layer";
            /// <summary>
            /// The PUSCH keys come as InfoSize and OffsetIndex pairs for HarqAck, Ri and CqiPmi,
            /// six keys in all. The PUCCH keys that follow have InfoSize only, for HarqAck and
            /// CqiPmi.
            /// </summary>
            public const string LtePuschHarqAckInfoSize = "ltePuschHarqAckInfoSize";
            public const string LtePuschHarqAckOffsetIndex = "ltePuschHarqAckOffsetIndex";
            public const string LtePuschRiInfoSize = "ltePuschRiInfoSize";
            public const string LtePuschRiOffsetIndex = "ltePuschRiOffsetIndex";
            public const string LtePuschCqiPmiInfoSize = "ltePuschCqiPmiInfoSize";
            public const string LtePuschCqiPmiOffsetIndex = "ltePuschCqiPmiOffsetIndex";
            /// <summary>
            /// No PUCCH OffsetIndex key exists among the inputs, and no SR size input key exists
            /// either. lteDetPucchSrInfoSizeV does appear among the detected results.
            /// </summary>
            public const string LtePucchHarqAckInfoSize = "ltePucchHarqAckInfoSize";
            public const string LtePucchCqiPmiInfoSize = "ltePucchCqiPmiInfoSize";
            /// <summary>
            /// These constants start with a lowercase letter, unlike the size keys above. Each one
            /// pairs with the info size key of the same stem, and that pairing is by the key text.
            /// </summary>
            public const string ltePuschHarqAckInfoSizeAuto = "ltePuschHarqAckInfoSizeAuto";
            /// <summary>
            /// There are five Auto keys, one for each InfoSize key above. The three OffsetIndex
            /// keys have no Auto partner.
            /// </summary>
            public const string ltePuschRiInfoSizeAuto = "ltePuschRiInfoSizeAuto";
            public const string ltePuschCqiPmiInfoSizeAuto = "ltePuschCqiPmiInfoSizeAuto";
            public const string ltePucchHarqAckInfoSizeAuto = "ltePucchHarqAckInfoSizeAuto";
            public const string ltePucchCqiPmiInfoSizeAuto = "ltePucchCqiPmiInfoSizeAuto";
            /// <summary>
            /// ltePilotPRS is a separate key from the positioning keys ltePositioningRsActive and
            /// ltePositioningRsScaleFactor further down. Nothing in this class links them.
            /// </summary>
            public const string LtePilotPRS = "ltePilotPRS";
            public const string LteSyncSigAntennaPort = "lteSyncSigAntennaPort";
            /// <summary>
            /// Scale factor keys exist here for DLRS, PSCH, SSCH, PBCH, PCFICH, PHICH and PDCCH.
            /// Only PHICH and PDCCH also have an Incr key, so an Incr value for any other channel
            /// needs a new key.
            /// </summary>
            public const string LteDLRSScaleFactor = "lteDLRSScaleFactor";
            public const string LtePSCHScaleFactor = "ltePSCHScaleFactor";
            public const string LteSSCHScaleFactor = "lteSSCHScaleFactor";
            public const string LtePBCHScaleFactor = "ltePBCHScaleFactor";
            public const string LtePCFICHScaleFactor = "ltePCFICHScaleFactor";
            public const string LtePHICHScaleFactor = "ltePHICHScaleFactor";
            public const string LtePHICHScaleFactorIncr = "ltePHICHScaleFactorIncr";
            public const string LtePDCCHScaleFactor = "ltePDCCHScaleFactor";
            public const string LtePDCCHScaleFactorIncr = "ltePDCCHScaleFactorIncr";
            public const string LteUseAntenna = "lteUseAntenna";
            public const string LteIncludeInactivePaths = "lteIncludeInactivePaths";
            public const string LteULHalfSubcarShift = "lteULHalfSubcarShift";
            /// <summary>
            /// lteEqTrainingMovingAvg is a separate key from lteEqTrainingMovingAvgLength further
            /// down. The length key sits next to the EVM window keys, not next to this flag.
            /// </summary>
            public const string LteEqTrainingMovingAvg = "lteEqTrainingMovingAvg";
            public const string LteNormalizeEqChanFreqResp = "lteNormalizeEqChanFreqResp";
            /// <summary>
            /// Measurement interval and offset each come in a slot-based and a symbol-based key, so
            /// code that sets one unit needs to treat the other consistently.
            /// </summary>
            public const string LteMeasIntInSlots = "lteMeasIntInSlots";
            public const string LteMeasIntInSymbols = "lteMeasIntInSymbols";
            public const string LteMeasOffsetInSlots = "lteMeasOffsetInSlots";
            public const string LteMeasOffsetInSymbols = "lteMeasOffsetInSymbols";
            public const string LteAnalysisBoundary = "lteAnalysisBoundary";
            /// <summary>
            /// fofdmEqTraining uses the fofdm prefix, while the equalizer keys around it use lte.
            /// The prefix is part of the key and changes from one key to the next in this region.
            /// </summary>
            public const string FofdmEqTraining = "fofdmEqTraining";
            public const string LteEqMethod = "lteEqMethod";
            /// <summary>
            /// Three keys refer to symbol time adjustment: this Mode key, fofdmSymTimeAdj among the
            /// later inputs and lteReportedEvmSymTimeAdj among the results. Each one is its own
            /// entry.
            /// </summary>
            public const string LteSymTimeAdjMode = "lteSymTimeAdjMode";
            /// <summary>
            /// ltePhichDurationMode and ltePhichAlloc have per-frame detected forms,
            /// lteDetPhichDurationModePerFrameV and lteDetPhichAllocPerFrameV, which use the same
            /// stems. A change to a stem here needs the same change there.
            /// </summary>
            public const string LtePhichDurationMode = "ltePhichDurationMode";
            public const string LtePhichAlloc = "ltePhichAlloc";
            public const string LtePhichMiDefinition = "ltePhichMiDefinition";
            /// <summary>
            /// Both the constant name and the value spell power with a lowercase p, unlike
            /// ltePowerBoostNormalize further down. Copy this casing exactly.
            /// </summary>
            public const string LtepowerBoostRoundingFlag = "ltepowerBoostRoundingFlag";
            public const string LteEvmWindowLengthMode = "lteEvmWindowLengthMode";
            public const string LteEvmWindowLengthSamp = "lteEvmWindowLengthSamp";
            public const string LteEqTrainingMovingAvgLength = "lteEqTrainingMovingAvgLength";
            /// <summary>
            /// lteSyncType is one of several sync keys. lteSyncMode, lteManualSyncIndex and
            /// lteManualSyncFreqOffset appear among the later inputs, and lteDLSyncSlot near the
            /// end belongs with them by name even though its constant is spelled LteDlSyncSlot.
            /// </summary>
            public const string LteSyncType = "lteSyncType";
            /// <summary>
            /// lteAntennaPort and lteNumTxAntenna are scalar inputs. The detected per-frame antenna
            /// count, lteDetNumTxAntennaPerFrameV, and the per-antenna result vectors such as
            /// ltePowerPerAntennaV are separate keys further down.
            /// </summary>
            public const string LteAntennaPort = "lteAntennaPort";
            public const string LteNumTxAntenna = "lteNumTxAntenna";
            public const string LteMIMODecoding = "lteMIMODecoding";
            public const string LteAntennaDetThresholdDb = "lteAntennaDetThresholdDb";
            /// <summary>
            /// The PDCCH keys in this run mix two casings: ltePDCCHAllocAutoDetect and
            /// ltePDCCHSymbolsPerSlotV use uppercase, while ltePdcchAllocConst uses mixed case. The
            /// per-slot vector has a detected counterpart, lteDetNumPDCCHSymPerSlotV, whose stem is
            /// spelled differently.
            /// </summary>
            public const string LtePDCCHAllocAutoDetect = "ltePDCCHAllocAutoDetect";
            public const string LtePdcchAllocConst = "ltePdcchAllocConst";
            public const string LtePDCCHSymbolsPerSlotV = "ltePDCCHSymbolsPerSlotV";
            public const string LteRbAutoDetectMode = "lteRbAutoDetectMode";
            public const string LtePuschDftSwap = "ltePuschDftSwap";
            public const string LteReportEvmInDb = "lteReportEvmInDb";
            /// <summary>
            /// ltePowerBoostNormalize is one of several power boost keys. ltePwrBstAuto, which uses
            /// a shortened spelling, sits among the result keys further down.
            /// </summary>
            public const string LtePowerBoostNormalize = "ltePowerBoostNormalize";
            public const string LtePHICHDespread = "ltePHICHDespread";
            public const string LteExtendFreqLockRange = "lteExtendFreqLockRange";
            /// <summary>
            /// lteAutoDetectPowerLevels and lteAutoDetectPowerLevelsInPwrMode further down are two
            /// distinct keys, even though one value starts with the whole of the other.
            /// </summary>
            public const string LteAutoDetectPowerLevels = "lteAutoDetectPowerLevels";
            /// <summary>
            /// The main minimization key is followed by one key per error term. Each term can be
            /// read on its own, so adding a term means adding a key here.
            /// </summary>
            public const string LteEVMMinimization = "lteEVMMinimization";
            /// <summary>
            /// There are five term keys after the main key: Amp, Timing, Freq, IQOffset and IQImb.
            /// </summary>
            public const string LteEVMMinimizationAmp = "lteEVMMinimizationAmp";
            public const string LteEVMMinimizationTiming = "lteEVMMinimizationTiming";
            public const string LteEVMMinimizationFreq = "lteEVMMinimizationFreq";
            public const string LteEVMMinimizationIQOffset = "lteEVMMinimizationIQOffset";
            public const string LteEVMMinimizationIQImb = "lteEVMMinimizationIQImb";
            /// <summary>
            /// lteIqImbEstReceiverMode sits next to the IQImb term but is a separate key. Among the
            /// results, the keys with matching IQ names are fofdmIQGainImb, fofdmIQQuadErr and
            /// fofdmIQTimingSkew, plus their lte V forms.
            /// </summary>
            public const string LteIqImbEstReceiverMode = "lteIqImbEstReceiverMode";
            /// <summary>
            /// The EVM include flags are one key per channel or signal type. A new channel type
            /// needs a flag here and also the matching EVM, power and resource block count result
            /// keys further down.
            /// </summary>
            public const string LteEVMIncludePSCH = "lteEVMIncludePSCH";
            public const string LteEVMIncludeSSCH = "lteEVMIncludeSSCH";
            public const string LteEVMIncludePBCH = "lteEVMIncludePBCH";
            public const string LteEVMIncludePCFICH = "lteEVMIncludePCFICH";
            public const string LteEVMIncludePHICH = "lteEVMIncludePHICH";
            public const string LteEVMIncludeRS = "lteEVMIncludeRS";
            public const string LteEVMIncludePUCCHRS = "lteEVMIncludePUCCHRS";
            /// <summary>
            /// lteEVMIncludePXSCH has no EVM, Power and NumRb result set of its own. The PXSCH EVM
            /// keys among the results are split by modulation: lte3gppPxschQpskEVM, Qam16 and
            /// Qam64, and Qam256 further down.
            /// </summary>
            public const string LteEVMIncludePXSCH = "lteEVMIncludePXSCH";
            public const string LteEVMIncludePXCCH = "lteEVMIncludePXCCH";
            public const string LteEVMIncludePRACH = "lteEVMIncludePRACH";
            public const string LteEVMIncludeSRS = "lteEVMIncludeSRS";
            /// <summary>
            /// lteEVMIncludeInactive pairs with lteInactiveEVM, which has no Power or NumRb partner
            /// among the results. lteIncludeInactivePaths above is a different key.
            /// </summary>
            public const string LteEVMIncludeInactive = "lteEVMIncludeInactive";
            public const string LteULUserEvmExcludeTranTime = "lteULUserEvmExcludeTranTime";
            public const string LtePDSCHCellSpecificRatio = "ltePDSCHCellSpecificRatio";
            /// <summary>
            /// lteDciDetectInclude has two narrower siblings further down, lteDciDetectTMInclude
            /// and lteDciDetectFmt1Fmt1AInclude. Each is a separate key.
            /// </summary>
            public const string LteDciDetectInclude = "lteDciDetectInclude";
            /// <summary>
            /// Bit vector select keys exist here for PBCH, PCFICH, PDCCH and PDSCH. The PUSCH and
            /// PUCCH ones appear later among the uplink keys, and the MPDCCH one near the end,
            /// spelled lteMPDCCHBitVectorSelect.
            /// </summary>
            public const string LtePBCHBitVectorSelect = "ltePBCHBitVectorSelect";
            public const string LtePCFICHBitVectorSelect = "ltePCFICHBitVectorSelect";
            public const string LtePDCCHBitVectorSelect = "ltePDCCHBitVectorSelect";
            public const string LtePDSCHBitVectorSelect = "ltePDSCHBitVectorSelect";
            public const string LteMIMOAnalysis = "lteMIMOAnalysis";
            public const string LteUseDataBurstAnalysis = "lteUseDataBurstAnalysis";
            public const string LteUseMcFilt = "lteUseMcFilt";
            /// <summary>
            /// The data burst keys hold one entry per burst, so vectors read together by burst
            /// index should keep the same length.
            /// </summary>
            public const string LteDataBurstEnabledV = "lteDataBurstEnabledV";
            public const string LteDataBurstScaleFactorV = "lteDataBurstScaleFactorV";
            public const string LteDataBurstLengthV = "lteDataBurstLengthV";
            public const string LteDataBurstRBV = "lteDataBurstRBV";
            public const string LteDataBurstSlotV = "lteDataBurstSlotV";
            public const string LteDataBurstModFormatV = "lteDataBurstModFormatV";
            public const string LteDataBurstUserAllocV = "lteDataBurstUserAllocV";
            /// <summary>
            /// Precoding, NumLayers, Codewords, CDD and CodebookIdx have detected per-user
            /// counterparts in the LteDetected PerUserV keys. Those keys use NumCodewords, not
            /// Codewords, as the stem.
            /// </summary>
            public const string LteDataBurstPrecodingV = "lteDataBurstPrecodingV";
            public const string LteDataBurstNumLayersV = "lteDataBurstNumLayersV";
            public const string LteDataBurstCodewordsV = "lteDataBurstCodewordsV";
            public const string LteDataBurstCDDV = "lteDataBurstCDDV";
            public const string LteDataBurstCodebookIdxV = "lteDataBurstCodebookIdxV";
            /// <summary>
            /// Only codeword 1 has its own ScaleFactor and ModFormat keys in this group. There is
            /// no CW0 form of these two, but both CW0 and CW1 have an Enabled key.
            /// </summary>
            public const string LteDataBurstScaleFactorCW1V = "lteDataBurstScaleFactorCW1V";
            public const string LteDataBurstModFormatCW1V = "lteDataBurstModFormatCW1V";
            public const string LteDataBurstCW0EnabledV = "lteDataBurstCW0EnabledV";
            public const string LteDataBurstCW1EnabledV = "lteDataBurstCW1EnabledV";
            /// <summary>
            /// Layer enable keys run only from 1 to 3 in this group.
            /// </summary>
            public const string LteDataBurstLayer1EnabledV = "lteDataBurstLayer1EnabledV";
            /// <summary>
            /// Layer numbering starts at 1 here and in the PMI report keys above. The per-user
            /// result keys and the layer symbol keys start at Layer0, so the same layer has
            /// different numbers on the input and result sides.
            /// </summary>
            public const string LteDataBurstLayer2EnabledV = "lteDataBurstLayer2EnabledV";
            public const string LteDataBurstLayer3EnabledV = "lteDataBurstLayer3EnabledV";
            public const string LteUsePerAntennaEPRE = "lteUsePerAntennaEPRE";
            /// <summary>
            /// The positioning inputs spell the stem Rs, while the result keys ltePositioningRSEVM,
            /// Power and NumRb spell it RS. The EVM flag here is lteEvmIncludePositioningRs, with
            /// Evm in mixed case, unlike the lteEVMInclude flags above.
            /// </summary>
            public const string LtePositioningRsActive = "ltePositioningRsActive";
            public const string LteEvmIncludePositioningRs = "lteEvmIncludePositioningRs";
            public const string LtePositioningRsScaleFactor = "ltePositioningRsScaleFactor";
            public const string LtePositioningRsBandwidth = "ltePositioningRsBandwidth";
            public const string LtePositioningRsConfigIndex = "ltePositioningRsConfigIndex";
            public const string LtePositioningRsNumSubframes = "ltePositioningRsNumSubframes";
            /// <summary>
            /// The MBSFN inputs spell the stem Mbsfn, but the EVM flag and the result keys use
            /// MBSFN in uppercase, as in lteEvmIncludeMBSFNRS and lteMBSFNRSEVM. Each value must be
            /// copied with its own casing.
            /// </summary>
            public const string LteMbsfnActive = "lteMbsfnActive";
            public const string LteMbsfnAreaId = "lteMbsfnAreaId";
            public const string LteNonMbsfnRegionLength = "lteNonMbsfnRegionLength";
            public const string LteMbsfnRSScaleFactor = "lteMbsfnRSScaleFactor";
            public const string LteEvmIncludeMBSFNRS = "lteEvmIncludeMBSFNRS";
            public const string LteMbsfnSfConfigV = "lteMbsfnSfConfigV";
            /// <summary>
            /// The PMCH activity and modulation vectors have detected forms, lteDetPmchActiveV and
            /// lteDetPmchModTypeV, plus a scalar ltePMCHDetectedModType among the channel results.
            /// The stem is spelled Pmch in some of these keys and PMCH in others.
            /// </summary>
            public const string LteEvmIncludePMCH = "lteEvmIncludePMCH";
            public const string LtePmchActiveV = "ltePmchActiveV";
            public const string LtePmchScaleFactorV = "ltePmchScaleFactorV";
            public const string LtePmchModTypeV = "ltePmchModTypeV";
            public const string LteChannelCondition = "lteChannelCondition";
            /// <summary>
            /// lteFreqCenter is a separate key from lteCarrierFreqCenter and lteCarrierFreqOffset
            /// further down.
            /// </summary>
            public const string LteFreqCenter = "lteFreqCenter";
            public const string LteFreqULLow = "lteFreqULLow";
            public const string LteFreqULHigh = "lteFreqULHigh";
            public const string LteAntennaElementSpacing = "lteAntennaElementSpacing";
            public const string LteNumElementsPerAntennaGroup = "lteNumElementsPerAntennaGroup";
            /// <summary>
            /// lteUlSelectedUser writes Ul in mixed case, while the per-user uplink keys below use
            /// UL, as in lteULUserRntiV.
            /// </summary>
            public const string LteUlSelectedUser = "lteUlSelectedUser";
            public const string LtePUSCHBitVectorSelect = "ltePUSCHBitVectorSelect";
            public const string LtePUCCHBitVectorSelect = "ltePUCCHBitVectorSelect";
            /// <summary>
            /// lteDataBurstActiveV sits apart from the per-burst vectors above. Like them, it has a
            /// second-frame partner, lteDataBurstActiveSecondFrameV.
            /// </summary>
            public const string LteDataBurstActiveV = "lteDataBurstActiveV";
            /// <summary>
            /// The uplink per-user keys follow a fixed pattern: one vector per user, indexed by the
            /// same user position.
            /// </summary>
            public const string LteULUserCellIDV = "lteULUserCellIDV";
            /// <summary>
            /// The per-user uplink identity keys are cell ID, RNTI, system frame number and the two
            /// hop flags. lteULUserRntiV is a different key from lteUserRNTIV and lteRntiPerUserV
            /// further down, which differ in stem and casing.
            /// </summary>
            public const string LteULUserRntiV = "lteULUserRntiV";
            public const string LteULUserSystemFrameNumberV = "lteULUserSystemFrameNumberV";
            public const string LteULUserGrpHopV = "lteULUserGrpHopV";
            public const string LteULUserSeqHopV = "lteULUserSeqHopV";
            /// <summary>
            /// The PUSCH per-user keys open with a UseChannelParams flag, as the PUCCH group below
            /// does. Four more PUSCH per-user keys appear far below: ltePUSCHUseCSFieldIndexV,
            /// ltePUSCHCSFieldIndexV, ltePUSCHDmrsLayerV and ltePUSCHDMRSOCCV.
            /// </summary>
            public const string LtePUSCHUseChannelParamsV = "ltePUSCHUseChannelParamsV";
            public const string LtePUSCHnDMRS1V = "ltePUSCHnDMRS1V";
            public const string LtePUSCHnDMRS2V = "ltePUSCHnDMRS2V";
            public const string LtePUSCHDeltaSSV = "ltePUSCHDeltaSSV";
            public const string LtePUSCHFreqHoppingV = "ltePUSCHFreqHoppingV";
            public const string LtePUSCHFreqHoppingOffsetV = "ltePUSCHFreqHoppingOffsetV";
            public const string LtePUSCHFreqHoppingNsbV = "ltePUSCHFreqHoppingNsbV";
            /// <summary>
            /// PUSCH, PUCCH and SRS each have a SyncSlotMode vector and a SyncSlot vector. PRACH
            /// has ltePRACHSyncResourceV instead.
            /// </summary>
            public const string LtePUSCHSyncSlotModeV = "ltePUSCHSyncSlotModeV";
            public const string LtePUSCHSyncSlotV = "ltePUSCHSyncSlotV";
            /// <summary>
            /// The DMRS keys here use Dmrs in mixed case, while the nDMRS keys above and
            /// ltePUSCHDMRSOCCV further down use DMRS in uppercase.
            /// </summary>
            public const string LtePUSCHDmrsAlphaV = "ltePUSCHDmrsAlphaV";
            public const string LtePUSCHDmrsGroupNumberV = "ltePUSCHDmrsGroupNumberV";
            public const string LtePUSCHDmrsSeqNumberV = "ltePUSCHDmrsSeqNumberV";
            public const string LtePUSCHDmrsScaleFactorV = "ltePUSCHDmrsScaleFactorV";
            /// <summary>
            /// ltePUSCHMirroringV and ltePuschMirrorV among the results differ in both stem and
            /// casing, so they are two keys.
            /// </summary>
            public const string LtePUSCHMirroringV = "ltePUSCHMirroringV";
            public const string LtePUCCHUseChannelParamsV = "ltePUCCHUseChannelParamsV";
            /// <summary>
            /// NRB2, NCS1, DeltaShift, N1, N2 and N3 are per-user PUCCH vectors. Among the per-slot
            /// detected results, only N1 and N3 have keys, ltedetPucchN1PerSlotV and
            /// ltedetPucchN3PerSlotV.
            /// </summary>
            public const string LtePUCCHNRB2V = "ltePUCCHNRB2V";
            public const string LtePUCCHNCS1V = "ltePUCCHNCS1V";
            public const string LtePUCCHDeltaShiftV = "ltePUCCHDeltaShiftV";
            public const string LtePUCCHN1V = "ltePUCCHN1V";
            public const string LtePUCCHN2V = "ltePUCCHN2V";
            public const string LtePUCCHN3V = "ltePUCCHN3V";
            public const string LtePUCCHSyncSlotModeV = "ltePUCCHSyncSlotModeV";
            public const string LtePUCCHSyncSlotV = "ltePUCCHSyncSlotV";
            /// <summary>
            /// The Enabled, Length, RB and Slot vectors have the same stems as the data burst
            /// vectors, with ltePUCCH in place of lteDataBurst. PUCCH uses Format where the bursts
            /// use ModFormat, and it has its own user allocation vector, ltePUCCHUserAllocV.
            /// </summary>
            public const string LtePUCCHEnabledV = "ltePUCCHEnabledV";
            public const string LtePUCCHLengthV = "ltePUCCHLengthV";
            public const string LtePUCCHRBV = "ltePUCCHRBV";
            public const string LtePUCCHSlotV = "ltePUCCHSlotV";
            public const string LtePUCCHFormatV = "ltePUCCHFormatV";
            /// <summary>
            /// The PUCCH alpha and OSIdx vectors each come in a data form and a Dmrs form. Only the
            /// Dmrs side has a group number key, and PUCCH has no sequence number key, unlike
            /// PUSCH.
            /// </summary>
            public const string LtePUCCHAlphaV = "ltePUCCHAlphaV";
            public const string LtePUCCHOSIdxV = "ltePUCCHOSIdxV";
            public const string LtePUCCHDmrsAlphaV = "ltePUCCHDmrsAlphaV";
            public const string LtePUCCHDmrsOSIdxV = "ltePUCCHDmrsOSIdxV";
            public const string LtePUCCHDmrsGroupNumberV = "ltePUCCHDmrsGroupNumberV";
            public const string LtePUCCHUserAllocV = "ltePUCCHUserAllocV";
            /// <summary>
            /// ltePUCCHActiveV is a per-user vector, while ltePUCCHActive two lines below is a
            /// scalar. PRACH and SRS have the same scalar and V pairing, but PUSCH has only the
            /// scalar ltePUSCHActive.
            /// </summary>
            public const string LtePUCCHActiveV = "ltePUCCHActiveV";
            public const string LtePUSCHActive = "ltePUSCHActive";
            public const string LtePUCCHActive = "ltePUCCHActive";
            public const string LtePRACHActive = "ltePRACHActive";
            public const string LteSRSActive = "lteSRSActive";
            public const string LteComputeMagPhaseErr = "lteComputeMagPhaseErr";
            public const string LtePUCCHScaleFactorV = "ltePUCCHScaleFactorV";
            public const string LtePUCCHDmrsScaleFactorV = "ltePUCCHDmrsScaleFactorV";
            public const string LteAutoDetectPUCCHV = "lteAutoDetectPUCCHV";
            public const string LtePRACHActiveV = "ltePRACHActiveV";
            public const string LtePRACHFirstRBV = "ltePRACHFirstRBV";
            public const string LtePRACHConfigIdxV = "ltePRACHConfigIdxV";
            public const string LtePRACHLogicalRootSeqIdxV = "ltePRACHLogicalRootSeqIdxV";
            public const string LtePRACHCyclicShiftSetV = "ltePRACHCyclicShiftSetV";
            public const string LtePRACHCyclicShiftConfigV = "ltePRACHCyclicShiftConfigV";
            public const string LtePRACHPreambleIDV = "ltePRACHPreambleIDV";
            public const string LtePRACHScaleFactorV = "ltePRACHScaleFactorV";
            public const string LtePRACHSyncResourceV = "ltePRACHSyncResourceV";
            /// <summary>
            /// lteSRSActiveV is the per-user form of the scalar lteSRSActive above.
            /// lteSRSBandwidthV is a different key from lteSRSBandwidthConfigV and
            /// lteSRSHoppingBandwidthV.
            /// </summary>
            public const string LteSRSActiveV = "lteSRSActiveV";
            public const string LteSRSSyncSlotModeV = "lteSRSSyncSlotModeV";
            public const string LteSRSSyncSlotV = "lteSRSSyncSlotV";
            public const string LteSRSCyclicShiftV = "lteSRSCyclicShiftV";
            public const string LteSRSBandwidthConfigV = "lteSRSBandwidthConfigV";
            public const string LteSRSBandwidthV = "lteSRSBandwidthV";
            public const string LteSRSSubcarOffsetV = "lteSRSSubcarOffsetV";
            public const string LteSRSHoppingBandwidthV = "lteSRSHoppingBandwidthV";
            public const string LteSRSFreqDomainPositionV = "lteSRSFreqDomainPositionV";
            public const string LteSRSSubframeConfigV = "lteSRSSubframeConfigV";
            public const string LteSRSScaleFactorV = "lteSRSScaleFactorV";
            public const string LteSRSConfigurationIndexV = "lteSRSConfigurationIndexV";
            public const string LteSRSMaxUpPtsV = "lteSRSMaxUpPtsV";
            public const string LteSRSNraS1V = "lteSRSNraS1V";
            public const string LteSRSNraS6V = "lteSRSNraS6V";
            /// <summary>
            /// Eight second-frame vectors appear here, for Slot, Active, Length, Enabled,
            /// ModFormat, ScaleFactor, RB and UserAlloc, plus a ninth a few lines down for the
            /// UE-specific RS scale factor. The precoding, layer and codeword vectors have no
            /// second-frame form.
            /// </summary>
            public const string LteDataBurstSlotSecondFrameV = "lteDataBurstSlotSecondFrameV";
            public const string LteDataBurstActiveSecondFrameV = "lteDataBurstActiveSecondFrameV";
            public const string LteDataBurstLengthSecondFrameV = "lteDataBurstLengthSecondFrameV";
            public const string LteDataBurstEnabledSecondFrameV = "lteDataBurstEnabledSecondFrameV";
            public const string LteDataBurstModFormatSecondFrameV = "lteDataBurstModFormatSecondFrameV";
            public const string LteDataBurstScaleFactorSecondFrameV = "lteDataBurstScaleFactorSecondFrameV";
            public const string LteDataBurstRBSecondFrameV = "lteDataBurstRBSecondFrameV";
            public const string LteDataBurstUserAllocSecondFrameV = "lteDataBurstUserAllocSecondFrameV";
            /// <summary>
            /// lteCellRSCompForUERS has a result partner further down, lteCellRSCompDoneForUERS.
            /// The two keys differ only by the word Done.
            /// </summary>
            public const string LteUseUESpecificRS = "lteUseUESpecificRS";
            public const string LteCellRSCompForUERS = "lteCellRSCompForUERS";
            /// <summary>
            /// The UE-specific RS input vectors spell the stem UserSpecificRS, while the scale
            /// factor key and many result keys spell it UESpecificRS. The antenna port index and
            /// nscid inputs have detected forms, lteDetUserSpecificRSAntennaPortIndexV and
            /// lteDetNscidV.
            /// </summary>
            public const string LteUserSpecificRSActiveV = "lteUserSpecificRSActiveV";
            public const string LteUserSpecificRSIncludeV = "lteUserSpecificRSIncludeV";
            public const string LteUserSpecificRSAntennaPortIndexV = "lteUserSpecificRSAntennaPortIndexV";
            public const string LteUserNscidV = "lteUserNscidV";
            public const string LteDataBurstScaleFactorUESpecificRSV = "lteDataBurstScaleFactorUESpecificRSV";
            public const string LteUserRNTIV = "lteUserRNTIV";
            public const string LteDataBurstScaleFactorUESpecificRSSecondFrameV = "lteDataBurstScaleFactorUESpecificRSSecondFrameV";
            /// <summary>
            /// lteResLenInSlots has a detected counterpart among the results, lteDetResLenInSlots.
            /// </summary>
            public const string LteResLenInSlots = "lteResLenInSlots";
            public const string FofdmMirrorFreq = "fofdmMirrorFreq";
            public const string FofdmSymTimeAdj = "fofdmSymTimeAdj";
            public const string LteSyncMode = "lteSyncMode";
            public const string LteManualSyncIndex = "lteManualSyncIndex";
            public const string LteManualSyncFreqOffset = "lteManualSyncFreqOffset";
            public const string LteResamplingRate = "lteResamplingRate";
            /// <summary>
            /// lteEnableSoftDemapper is an input flag. The only soft-symbol result key in this
            /// class is lteDecodedSymSoftCW0V, and it has no CW1 form.
            /// </summary>
            public const string LteEnableSoftDemapper = "lteEnableSoftDemapper";
            /// <summary>
            /// This is the last input key. Output keys follow below.
            /// </summary>
            public const string AcquisitionPoints = "AcquisitionPoints";

            // Output names used for both V and !V
            public const string FofdmMeasIntOut = "fofdmMeasIntOut";
            /// <summary>
            /// Many output keys below pair with input keys of the same stem. An example is
            /// lteDetCellId, the detected value, with lteCellId, the configured value.
            /// </summary>
            public const string FofdmFreqErr = "fofdmFreqErr";
            public const string FofdmIQOffset = "fofdmIQOffset";
            public const string FofdmIOffset = "fofdmIOffset";
            public const string FofdmQOffset = "fofdmQOffset";
            public const string FofdmSyncCorr = "fofdmSyncCorr";
            public const string FofdmCPE = "fofdmCPE";
            public const string FofdmSymClkErr = "fofdmSymClkErr";
            public const string FofdmIQGainImb = "fofdmIQGainImb";
            public const string FofdmIQQuadErr = "fofdmIQQuadErr";
            public const string FofdmIQTimingSkew = "fofdmIQTimingSkew";
            public const string FofdmEVM = "fofdmEVM";
            public const string FofdmEVMPk = "fofdmEVMPk";
            public const string FofdmEVMPkIdx = "fofdmEVMPkIdx";
            public const string FofdmEVMSubcarPkIdx = "fofdmEVMSubcarPkIdx";
            public const string FofdmDataEVM = "fofdmDataEVM";
            public const string FofdmPilotEVM = "fofdmPilotEVM";
            /// <summary>
            /// These three per-modulation EVM keys have a fourth, lte3gppPxschQam256EVM, placed
            /// after lteEnableHOM further down. A list built from this run alone misses it.
            /// </summary>
            public const string Lte3gppPxschQpskEVM = "lte3gppPxschQpskEVM";
            public const string Lte3gppPxschQam16EVM = "lte3gppPxschQam16EVM";
            public const string Lte3gppPxschQam64EVM = "lte3gppPxschQam64EVM";
            /// <summary>
            /// lteDetCpLengthMode is the detected form of the lteCpLengthMode input.
            /// </summary>
            public const string LteDetCpLengthMode = "lteDetCpLengthMode";
            public const string LteReportedEvmSymTimeAdj = "lteReportedEvmSymTimeAdj";
            /// <summary>
            /// lteAnalysisStartSlotIdx ends in Idx, while lteNextAnalysisStartIndex and
            /// lteFirstSlotIndex further down spell Index in full. Each spelling is part of its
            /// key.
            /// </summary>
            public const string LteAnalysisStartSlotIdx = "lteAnalysisStartSlotIdx";
            /// <summary>
            /// The detected cell identity comes as three keys: sector, group and the combined cell
            /// ID.
            /// </summary>
            public const string LteDetCellIdSector = "lteDetCellIdSector";
            public const string LteDetCellIdGroup = "lteDetCellIdGroup";
            public const string LteDetCellId = "lteDetCellId";
            public const string LteDetResLenInSlots = "lteDetResLenInSlots";
            /// <summary>
            /// lteRSTP, lteOSTP, lteRSRP, lteRSRQ and lteRSSI are scalars with no V form in this
            /// class.
            /// </summary>
            public const string LteRSTP = "lteRSTP";
            public const string LteOSTP = "lteOSTP";
            public const string LteRSRP = "lteRSRP";
            public const string LteRSRQ = "lteRSRQ";
            public const string LteRSSI = "lteRSSI";
            public const string LtePowerInTimeDomain = "ltePowerInTimeDomain";
            /// <summary>
            /// lteEqFreqPerSlotV2D is a different key from lteEqChanFreqPerSlotV2D further down.
            /// The two names differ only by Chan.
            /// </summary>
            public const string LteEqFreqPerSlotV2D = "lteEqFreqPerSlotV2D";
            public const string LteRefPower = "lteRefPower";
            /// <summary>
            /// Each channel result comes as a set of EVM, Power and NumRb keys. Consumers that read
            /// all three expect every member of the set to be present.
            /// </summary>
            public const string LtePSCHEVM = "ltePSCHEVM";
            public const string LtePSCHPower = "ltePSCHPower";
            public const string LtePSCHNumRb = "ltePSCHNumRb";
            public const string LteSSCHEVM = "lteSSCHEVM";
            public const string LteSSCHPower = "lteSSCHPower";
            public const string LteSSCHNumRb = "lteSSCHNumRb";
            public const string LtePBCHEVM = "ltePBCHEVM";
            public const string LtePBCHPower = "ltePBCHPower";
            public const string LtePBCHNumRb = "ltePBCHNumRb";
            public const string LtePCFICHEVM = "ltePCFICHEVM";
            public const string LtePCFICHPower = "ltePCFICHPower";
            public const string LtePCFICHNumRb = "ltePCFICHNumRb";
            public const string LtePHICHEVM = "ltePHICHEVM";
            public const string LtePHICHPower = "ltePHICHPower";
            public const string LtePHICHNumRb = "ltePHICHNumRb";
            /// <summary>
            /// The downlink control result set is keyed PXCCH, which matches the lteEVMIncludePXCCH
            /// flag.
            /// </summary>
            public const string LtePXCCHEVM = "ltePXCCHEVM";
            public const string LtePXCCHPower = "ltePXCCHPower";
            public const string LtePXCCHNumRb = "ltePXCCHNumRb";
            /// <summary>
            /// The PUCCH result set here is keyed PUCCHRS, which matches lteEVMIncludePUCCHRS. This
            /// group has no plain PUCCH set with the EVM, Power and NumRb pattern.
            /// </summary>
            public const string LtePUCCHRSEVM = "ltePUCCHRSEVM";
            public const string LtePUCCHRSPower = "ltePUCCHRSPower";
            public const string LtePUCCHRSNumRb = "ltePUCCHRSNumRb";
            public const string LtePRACHEVM = "ltePRACHEVM";
            public const string LtePRACHPower = "ltePRACHPower";
            public const string LtePRACHNumRb = "ltePRACHNumRb";
            public const string LtePositioningRSEVM = "ltePositioningRSEVM";
            public const string LtePositioningRSPower = "ltePositioningRSPower";
            public const string LtePositioningRSNumRb = "ltePositioningRSNumRb";
            public const string LteMBSFNRSEVM = "lteMBSFNRSEVM";
            public const string LteMBSFNRSPower = "lteMBSFNRSPower";
            public const string LteMBSFNRSNumRb = "lteMBSFNRSNumRb";
            public const string LtePMCHEVM = "ltePMCHEVM";
            public const string LtePMCHPower = "ltePMCHPower";
            public const string LtePMCHNumRb = "ltePMCHNumRb";
            public const string LtePMCHDetectedModType = "ltePMCHDetectedModType";
            /// <summary>
            /// The CSI-RS result set has its flag, lteEVMIncludeCSIRS, far below next to
            /// lteCSIActive rather than with the other include flags.
            /// </summary>
            public const string LteCSIRSEVM = "lteCSIRSEVM";
            public const string LteCSIRSPower = "lteCSIRSPower";
            public const string LteCSIRSNumRb = "lteCSIRSNumRb";
            /// <summary>
            /// The reference signal group has lteRSPower and lteRSNumRb but no lteRSEVM key. The
            /// nearest RS EVM key is lteRSEvmPerAntennaV among the per-antenna results.
            /// </summary>
            public const string LteRSPower = "lteRSPower";
            public const string LteRSNumRb = "lteRSNumRb";
            public const string LteInactiveEVM = "lteInactiveEVM";
            public const string LteSRSEVM = "lteSRSEVM";
            public const string LteSRSPower = "lteSRSPower";
            public const string LteSRSNumRb = "lteSRSNumRb";
            /// <summary>
            /// The per-user result keys have one vector for all users plus one vector for each
            /// layer from 0 to 7. Adding a layer means adding a key in all four families: EVM,
            /// NumRb, Power and ModFormat.
            /// </summary>
            public const string LteEvmPerUserV = "lteEvmPerUserV";
            public const string LteEvmPerUserLayer0V = "lteEvmPerUserLayer0V";
            public const string LteEvmPerUserLayer1V = "lteEvmPerUserLayer1V";
            public const string LteEvmPerUserLayer2V = "lteEvmPerUserLayer2V";
            public const string LteEvmPerUserLayer3V = "lteEvmPerUserLayer3V";
            public const string LteEvmPerUserLayer4V = "lteEvmPerUserLayer4V";
            public const string LteEvmPerUserLayer5V = "lteEvmPerUserLayer5V";
            public const string LteEvmPerUserLayer6V = "lteEvmPerUserLayer6V";
            public const string LteEvmPerUserLayer7V = "lteEvmPerUserLayer7V";
            /// <summary>
            /// Each family has nine keys: the vector for all users plus eight layer vectors. The
            /// four families therefore hold 36 keys in all.
            /// </summary>
            public const string LteNumRbPerUserV = "lteNumRbPerUserV";
            public const string LteNumRbPerUserLayer0V = "lteNumRbPerUserLayer0V";
            public const string LteNumRbPerUserLayer1V = "lteNumRbPerUserLayer1V";
            public const string LteNumRbPerUserLayer2V = "lteNumRbPerUserLayer2V";
            public const string LteNumRbPerUserLayer3V = "lteNumRbPerUserLayer3V";
            public const string LteNumRbPerUserLayer4V = "lteNumRbPerUserLayer4V";
            public const string LteNumRbPerUserLayer5V = "lteNumRbPerUserLayer5V";
            public const string LteNumRbPerUserLayer6V = "lteNumRbPerUserLayer6V";
            public const string LteNumRbPerUserLayer7V = "lteNumRbPerUserLayer7V";
            public const string LtePowerPerUserV = "ltePowerPerUserV";
            public const string LtePowerPerUserLayer0V = "ltePowerPerUserLayer0V";
            public const string LtePowerPerUserLayer1V = "ltePowerPerUserLayer1V";
            public const string LtePowerPerUserLayer2V = "ltePowerPerUserLayer2V";
            public const string LtePowerPerUserLayer3V = "ltePowerPerUserLayer3V";
            public const string LtePowerPerUserLayer4V = "ltePowerPerUserLayer4V";
            public const string LtePowerPerUserLayer5V = "ltePowerPerUserLayer5V";
            public const string LtePowerPerUserLayer6V = "ltePowerPerUserLayer6V";
            public const string LtePowerPerUserLayer7V = "ltePowerPerUserLayer7V";
            public const string LteModFormatPerUserV = "lteModFormatPerUserV";
            public const string LteModFormatPerUserLayer0V = "lteModFormatPerUserLayer0V";
            public const string LteModFormatPerUserLayer1V = "lteModFormatPerUserLayer1V";
            public const string LteModFormatPerUserLayer2V = "lteModFormatPerUserLayer2V";
            public const string LteModFormatPerUserLayer3V = "lteModFormatPerUserLayer3V";
            public const string LteModFormatPerUserLayer4V = "lteModFormatPerUserLayer4V";
            public const string LteModFormatPerUserLayer5V = "lteModFormatPerUserLayer5V";
            public const string LteModFormatPerUserLayer6V = "lteModFormatPerUserLayer6V";
            public const string LteModFormatPerUserLayer7V = "lteModFormatPerUserLayer7V";
            /// <summary>
            /// The UE-specific RS result keys use Pwr where the per-user keys above use Power, as
            /// in ltePwrPerUESpecificRSV.
            /// </summary>
            public const string LteEvmPerUESpecificRSV = "lteEvmPerUESpecificRSV";
            public const string LtePwrPerUESpecificRSV = "ltePwrPerUESpecificRSV";
            public const string LteNumRbPerUESpecificRSV = "lteNumRbPerUESpecificRSV";
            /// <summary>
            /// Only layer 0 has per-RB power, test limit and channel type keys here. The per-RB EVM
            /// key further down, lteEvmPerRBLayer0V, is also layer 0 only.
            /// </summary>
            public const string LtePwrPerRBLayer0V = "ltePwrPerRBLayer0V";
            public const string LteInbandEmissionsTestLimitPerRBLayer0V = "lteInbandEmissionsTestLimitPerRBLayer0V";
            public const string LteChanTypePerRBLayer0V = "lteChanTypePerRBLayer0V";
            /// <summary>
            /// lteSpectrumFlatnessTestLimitV has no layer suffix, unlike the per-RB test limit key
            /// above it.
            /// </summary>
            public const string LteSpectrumFlatnessTestLimitV = "lteSpectrumFlatnessTestLimitV";
            /// <summary>
            /// Each pass/fail result comes with Margin, Slot and RB or SC keys that locate the
            /// worst point. These keys start with an uppercase letter and have no "lte" prefix.
            /// </summary>
            public const string InBandEmissionPassFail = "InBandEmissionPassFail";
            public const string InBandEmissionMargin = "InBandEmissionMargin";
            public const string InBandEmissionSlot = "InBandEmissionSlot";
            public const string InBandEmissionRB = "InBandEmissionRB";
            /// <summary>
            /// The pass/fail group spells the word Spectral, while the flatness result keys a few
            /// lines below and lteSpectrumFlatnessTestLimitV spell it Spectrum. Copy each value
            /// exactly.
            /// </summary>
            public const string SpectralFlatnessPassFail = "SpectralFlatnessPassFail";
            public const string SpectralFlatnessMargin = "SpectralFlatnessMargin";
            public const string SpectralFlatnessSlot = "SpectralFlatnessSlot";
            public const string SpectralFlatnessSC = "SpectralFlatnessSC";
            /// <summary>
            /// Four of the averaged keys use InBandEmissions with an s, and the three after them
            /// use InBandEmission without it. Copy each value exactly.
            /// </summary>
            public const string InBandEmissionsMinPwrMarginIndexAvg = "InBandEmissionsMinPwrMarginIndexAvg";
            public const string InBandEmissionsAllocatedRbpowerAvg = "InBandEmissionsAllocatedRbpowerAvg";
            public const string InBandEmissionsPwrPerRbAvg = "InBandEmissionsPwrPerRbAvg";
            public const string InBandEmissionsPwrMarginPerRbAvg = "InBandEmissionsPwrMarginPerRbAvg";
            public const string InBandEmissionGeneralAvg = "InBandEmissionGeneralAvg";
            public const string InBandEmissionIqImageAvg = "InBandEmissionIqImageAvg";
            public const string InBandEmissionCarrierAvg = "InBandEmissionCarrierAvg";
            public const string NumRbPerSlot = "NumRbPerSlot";
            public const string SpectrumFlatnessRippleResults = "SpectrumFlatnessRippleResults";
            public const string SpectrumFlatnessEqFreqResults = "SpectrumFlatnessEqFreqResults";
            public const string SpectrumFlatnessEqFreqPerSlogAvg = "SpectrumFlatnessEqFreqPerSlogAvg";
            /// <summary>
            /// The CSI and carrier keys from here to lteNumCarriers sit among the result keys, but
            /// their place in the class has no effect on their values. The CSI activity flag is
            /// lteCSIActive and its EVM flag is lteEVMIncludeCSIRS, while the result set above uses
            /// lteCSIRS as its stem.
            /// </summary>
            public const string LteCSIActive = "lteCSIActive";
            public const string LteEVMIncludeCSIRS = "lteEVMIncludeCSIRS";
            public const string LteDlCsiScaleFactor = "lteDlCsiScaleFactor";
            public const string LteCsiNumAntennaPorts = "lteCsiNumAntennaPorts";
            public const string LteCsiNonZeroPowerConfigIndex = "lteCsiNonZeroPowerConfigIndex";
            public const string LteCsiNonZeroPowerSubframeConfigIndex = "lteCsiNonZeroPowerSubframeConfigIndex";
            public const string LtePwrBstAuto = "ltePwrBstAuto";
            public const string LteAutoDetectPowerLevelsInPwrMode = "lteAutoDetectPowerLevelsInPwrMode";
            /// <summary>
            /// lteServCellIndex, lteCifPresence and lteSchedulingCellId are scalar keys.
            /// lteSchedulingCellId is separate from lteCellId and lteDetCellId.
            /// </summary>
            public const string LteServCellIndex = "lteServCellIndex";
            public const string LteCifPresence = "lteCifPresence";
            public const string LteSchedulingCellId = "lteSchedulingCellId";
            public const string LtePdschStart = "ltePdschStart";
            public const string LteCarrierFreqOffset = "lteCarrierFreqOffset";
            public const string LteNumCarriers = "lteNumCarriers";
            /// <summary>
            /// lteRntiPerUserV and LteDetectedRNTIPerUserV a few lines below differ in both casing
            /// and stem, so they are separate entries.
            /// </summary>
            public const string LteRntiPerUserV = "lteRntiPerUserV";
            public const string LteDetActivePerUESpecificRSV = "lteDetActivePerUESpecificRSV";
            /// <summary>
            /// These detected per-user and per-allocation keys start with "Lte" in uppercase. Other
            /// detected keys start with "lteDet", so do not make the casing uniform.
            /// </summary>
            public const string LteDetectedRNTIPerUserV = "LteDetectedRNTIPerUserV";
            public const string LteDetectedPrecodingPerUserV = "LteDetectedPrecodingPerUserV";
            public const string LteDetectedNumLayersPerUserV = "LteDetectedNumLayersPerUserV";
            public const string LteDetectedNumCodewordsPerUserV = "LteDetectedNumCodewordsPerUserV";
            public const string LteDetectedCDDPerUserV = "LteDetectedCDDPerUserV";
            public const string LteDetectedCodebookIdxPerUserV = "LteDetectedCodebookIdxPerUserV";
            public const string LteDetectedCW0EnabledPerUserV = "LteDetectedCW0EnabledPerUserV";
            public const string LteDetectedCW1EnabledPerUserV = "LteDetectedCW1EnabledPerUserV";
            public const string LteDetectedNumAllocsPerUserV = "LteDetectedNumAllocsPerUserV";
            /// <summary>
            /// The per-allocation vectors are indexed by allocation. The number of allocations for
            /// each user comes from LteDetectedNumAllocsPerUserV.
            /// </summary>
            public const string LteDetectedRbStartPerAllocV = "LteDetectedRbStartPerAllocV";
            /// <summary>
            /// Each allocation's RB and slot come as Start and End pairs. The RB pair is separate
            /// from ltedetRbStartEndPerSlotV, which is a single key per slot rather than two.
            /// </summary>
            public const string LteDetectedRbEndPerAllocV = "LteDetectedRbEndPerAllocV";
            public const string LteDetectedSlotStartPerAllocV = "LteDetectedSlotStartPerAllocV";
            public const string LteDetectedSlotEndPerAllocV = "LteDetectedSlotEndPerAllocV";
            /// <summary>
            /// Modulation type and power each come in an untagged form and a CW1 form. The CW1 tag
            /// sits before ModType but after Power, as in LteDetectedCW1ModTypePerAllocV and
            /// LteDetectedPowerCW1PerAllocV.
            /// </summary>
            public const string LteDetectedModTypePerAllocV = "LteDetectedModTypePerAllocV";
            public const string LteDetectedCW1ModTypePerAllocV = "LteDetectedCW1ModTypePerAllocV";
            public const string LteDetectedPowerPerAllocV = "LteDetectedPowerPerAllocV";
            public const string LteDetectedPowerCW1PerAllocV = "LteDetectedPowerCW1PerAllocV";
            public const string LteDetectedFrameIndexPerAllocV = "LteDetectedFrameIndexPerAllocV";
            /// <summary>
            /// The detected UE-specific RS keys here use UserSpecificRS, like the inputs, while
            /// lteDetActivePerUESpecificRSV just above uses UESpecificRS.
            /// </summary>
            public const string LteDetUserSpecificRSPowerV = "lteDetUserSpecificRSPowerV";
            public const string LteDetUserSpecificRSAntennaPortIndexV = "lteDetUserSpecificRSAntennaPortIndexV";
            public const string LteDetNumSymsPerSlotV = "lteDetNumSymsPerSlotV";
            public const string LteDetNscidV = "lteDetNscidV";
            /// <summary>
            /// ltedetPucchFormatPerSlotV starts with ltedet in lowercase, like the per-slot
            /// detected keys further down and unlike the lteDet keys beside it.
            /// </summary>
            public const string LtedetPucchFormatPerSlotV = "ltedetPucchFormatPerSlotV";
            public const string LteDetPmchModTypeV = "lteDetPmchModTypeV";
            public const string LteDetPmchActiveV = "lteDetPmchActiveV";

            /// <summary>
            /// fofdmMeasV is a vector result. IsFofdmMeasVEnable near the end contains its name in
            /// its own value, but the two strings are separate entries.
            /// </summary>
            public const string FofdmMeasV = "fofdmMeasV";
            /// <summary>
            /// Only layer 0 has an IDFT measurement key and a channel type key here. The decoded
            /// symbol keys, by contrast, run from lteSymLayer0BV to lteSymLayer7BV.
            /// </summary>
            public const string LteMeasIdftLayer0V = "lteMeasIdftLayer0V";
            public const string LteChanTypeLayer0V = "lteChanTypeLayer0V";
            public const string FofdmStatePosV = "fofdmStatePosV";
            /// <summary>
            /// The pre-demod start and point count are fofdm scalars here, in a plain and an Inst
            /// form. The pre-demod time and spectrum vectors and their FFT settings appear later
            /// under the ltePreDemod prefix.
            /// </summary>
            public const string FofdmPreDemodStart = "fofdmPreDemodStart";
            public const string FofdmPreDemodStartInst = "fofdmPreDemodStartInst";
            public const string FofdmPreDemodPts = "fofdmPreDemodPts";
            /// <summary>
            /// lteRefIdftV and fofdmRefV are two reference keys with different prefixes.
            /// fofdmErrVectV sits with them, and its time and spectrum RMS forms,
            /// fofdmRmsErrVectTimeV and fofdmRmsErrVectSpectrumV, appear further down.
            /// </summary>
            public const string LteRefIdftV = "lteRefIdftV";
            public const string FofdmRefV = "fofdmRefV";
            public const string FofdmErrVectV = "fofdmErrVectV";
            /// <summary>
            /// lteSymLayer0BV is the first of eight layer symbol keys; layers 1 to 7 appear far
            /// below. The BV suffix, which lteDecodedSymCW0BV and lteDecodedSymCW1BV also use, is
            /// part of each value.
            /// </summary>
            public const string LteSymLayer0BV = "lteSymLayer0BV";
            /// <summary>
            /// Codelen, channel type and the BV symbol vectors each come in CW0 and CW1 forms. The
            /// maximum decoded symbols per subframe also has CW0 and CW1 scalars.
            /// </summary>
            public const string LteDecodedCodelenCW0V = "lteDecodedCodelenCW0V";
            public const string LteEvmPerRBLayer0V = "lteEvmPerRBLayer0V";
            public const string LteDecodedChanTypeCW0V = "lteDecodedChanTypeCW0V";
            public const string LteMaxNumDecodedSymsPerSFCW0 = "lteMaxNumDecodedSymsPerSFCW0";
            public const string LteMaxNumDecodedSymsPerSFCW1 = "lteMaxNumDecodedSymsPerSFCW1";
            public const string LteEqChanFreqDiffV = "lteEqChanFreqDiffV";
            /// <summary>
            /// The per-slot frequency error and IQ offset vectors share their stems with the scalar
            /// results fofdmFreqErr and fofdmIQOffset.
            /// </summary>
            public const string LteFreqErrPerSlotV = "lteFreqErrPerSlotV";
            public const string LteIQOffsetPerSlotV = "lteIQOffsetPerSlotV";


            public const string LteFrameTriggerOn = "lteFrameTriggerOn";
            public const string LteFirstSlotIndex = "lteFirstSlotIndex";

            /// <summary>
            /// lteDetAntennaV heads the per-antenna results. Power, timing, phase, frequency,
            /// symbol clock, RS EVM and CPE each have a PerAntennaV key, and CPE also has a V2D
            /// form that two constants name.
            /// </summary>
            public const string LteDetAntennaV = "lteDetAntennaV";
            public const string LtePowerPerAntennaV = "ltePowerPerAntennaV";
            public const string LteTimingOffsetPerAntennaV = "lteTimingOffsetPerAntennaV";
            public const string LtePhaseOffsetPerAntennaV = "ltePhaseOffsetPerAntennaV";
            public const string LteFreqOffsetPerAntennaV = "lteFreqOffsetPerAntennaV";
            public const string LteSymClkOffsetPerAntennaV = "lteSymClkOffsetPerAntennaV";
            public const string LteRSEvmPerAntennaV = "lteRSEvmPerAntennaV";
            public const string LteCpePerAntennaV = "lteCpePerAntennaV";
            /// <summary>
            /// The IQ impairment vectors lteIQGainImbV, lteIQQuadErrV and lteIQTimingSkewV share
            /// stems with the fofdm scalar results and have no PerAntenna tag in their names.
            /// </summary>
            public const string LteIQGainImbV = "lteIQGainImbV";
            public const string LteIQQuadErrV = "lteIQQuadErrV";
            public const string LteIQTimingSkewV = "lteIQTimingSkewV";

            public const string LtePuschMirrorV = "ltePuschMirrorV";
            /// <summary>
            /// These per-slot detected keys start with ltedet in lowercase.
            /// ltedetPuschScalerPerSlotV and ltedetPuschDmrsScalerPerSlotV use the word Scaler,
            /// where the inputs use ScaleFactor.
            /// </summary>
            public const string LtedetCurTxNBPerSlotV = "ltedetCurTxNBPerSlotV";
            public const string LtedetRbStartEndPerSlotV = "ltedetRbStartEndPerSlotV";
            public const string LtedetPuschScalerPerSlotV = "ltedetPuschScalerPerSlotV";
            public const string LtedetPuschDmrsScalerPerSlotV = "ltedetPuschDmrsScalerPerSlotV";

            /// <summary>
            /// lteCopyAutoToManualPRB spells PRB in uppercase, unlike the Rb and RB spellings used
            /// elsewhere.
            /// </summary>
            public const string LteCopyAutoToManualPRB = "lteCopyAutoToManualPRB";

            public const string LtedetPucchN1PerSlotV = "ltedetPucchN1PerSlotV";
            public const string LtedetPucchScalerPerSlotV = "ltedetPucchScalerPerSlotV";
            public const string LtedetPucchDmrsScalerPerSlotV = "ltedetPucchDmrsScalerPerSlotV";
            public const string LtedetPucchN3PerSlotV = "ltedetPucchN3PerSlotV";
            public const string LtedetSrsScalerPerSlotV = "ltedetSrsScalerPerSlotV";

            /// <summary>
            /// The V2D suffix sets these keys apart from the plain V keys. lteChanEstPerAntennaV2D,
            /// lteChanEstDiffPerAntennaV2D and lteChanEstImpPerAntennaV2D differ only by Diff and
            /// Imp.
            /// </summary>
            public const string lteChanEstPerAntennaV2D = "lteChanEstPerAntennaV2D";
            public const string lteChanEstDiffPerAntennaV2D = "lteChanEstDiffPerAntennaV2D";
            public const string lteChanEstImpPerAntennaV2D = "lteChanEstImpPerAntennaV2D";
            public const string lteCpePerAntennaV2D = "lteCpePerAntennaV2D";
            public const string lteNumInputChannels = "lteNumInputChannels";
            /// <summary>
            /// fofdmEqChanFreqV is a different key from fofdmEqFreqV further down. The two names
            /// differ only by Chan.
            /// </summary>
            public const string fofdmEqChanFreqV = "fofdmEqChanFreqV";
            /// <summary>
            /// This value is the same key string as LteEqChanFreqDiffV above, so both constants
            /// refer to one entry.
            /// </summary>
            public const string lteEqChanFreqDiffV = "lteEqChanFreqDiffV";
            public const string fofdmEqImpV = "fofdmEqImpV";
            public const string lteEqChanFreqPerSlotV2D = "lteEqChanFreqPerSlotV2D";
            public const string fofdmNormFactor = "fofdmNormFactor";

            /// <summary>
            /// lteNumDecodedFrames comes before five per-frame detected vectors: antenna count,
            /// bandwidth, PHICH allocation, PHICH duration mode and system frame number.
            /// lteNumDecodedSlots then comes before the per-slot PDCCH symbol count.
            /// </summary>
            public const string LteNumDecodedFrames = "lteNumDecodedFrames";
            public const string LteDetNumTxAntennaPerFrameV = "lteDetNumTxAntennaPerFrameV";
            public const string LteDetTransmissionBWPerFrameV = "lteDetTransmissionBWPerFrameV";
            public const string LteDetPhichAllocPerFrameV = "lteDetPhichAllocPerFrameV";
            public const string LteDetPhichDurationModePerFrameV = "lteDetPhichDurationModePerFrameV";
            /// <summary>
            /// lteDetSystemFrameNumberPerFrameV is separate from the uplink input
            /// lteULUserSystemFrameNumberV.
            /// </summary>
            public const string LteDetSystemFrameNumberPerFrameV = "lteDetSystemFrameNumberPerFrameV";
            public const string LteNumDecodedSlots = "lteNumDecodedSlots";
            public const string LteDetNumPDCCHSymPerSlotV = "lteDetNumPDCCHSymPerSlotV";
            /// <summary>
            /// The PDCCH, PHICH, PUCCH and PUSCH decode results each have a Max key and a PerSF key
            /// that size the vectors below them.
            /// </summary>
            public const string LteMaxDecodedPdcch = "lteMaxDecodedPdcch";
            public const string LteMaxDecodedPdcchPerSF = "lteMaxDecodedPdcchPerSF";
            public const string LteDetPdcchRntiV = "lteDetPdcchRntiV";
            public const string LteDetPdcchPayloadLenV = "lteDetPdcchPayloadLenV";
            public const string LteDetPdcchCceAggLevV = "lteDetPdcchCceAggLevV";
            public const string LteDetPdcchCceOffsetV = "lteDetPdcchCceOffsetV";
            public const string LteDetPdcchDciFormatV = "lteDetPdcchDciFormatV";
            public const string LteDetPdcchRbAssignTypeV = "lteDetPdcchRbAssignTypeV";
            /// <summary>
            /// The RB assignment is split across Word0 and Word1, and the format 3 TPC bits are
            /// split in the same way. Read both words together.
            /// </summary>
            public const string LteDetPdcchRbAssignWord0V = "lteDetPdcchRbAssignWord0V";
            public const string LteDetPdcchRbAssignWord1V = "lteDetPdcchRbAssignWord1V";
            /// <summary>
            /// Transport block fields come in Tb1 and Tb2 forms for ModCoding, NewData, RedundVer,
            /// Tbs, Crc and PwrPaDb. The PUSCH decode results below have Tb1 forms only.
            /// </summary>
            public const string LteDetPdcchTb1ModCodingV = "lteDetPdcchTb1ModCodingV";
            public const string LteDetPdcchTb1NewDataV = "lteDetPdcchTb1NewDataV";
            public const string LteDetPdcchTb1RedundVerV = "lteDetPdcchTb1RedundVerV";
            public const string LteDetPdcchTb2ModCodingV = "lteDetPdcchTb2ModCodingV";
            public const string LteDetPdcchTb2NewDataV = "lteDetPdcchTb2NewDataV";
            public const string LteDetPdcchTb2RedundVerV = "lteDetPdcchTb2RedundVerV";
            public const string LteDetPdcchHarqProcessV = "lteDetPdcchHarqProcessV";
            public const string LteDetPdcchTPCV = "lteDetPdcchTPCV";
            public const string LteDetPdcchFmt3TPCWord0V = "lteDetPdcchFmt3TPCWord0V";
            public const string LteDetPdcchFmt3TPCWord1V = "lteDetPdcchFmt3TPCWord1V";
            public const string LteDetPdcchUlCyclicShiftV = "lteDetPdcchUlCyclicShiftV";
            public const string LteDetPdcchTddAssignIndexV = "lteDetPdcchTddAssignIndexV";
            public const string LteDetPdcchUlCqiRequestV = "lteDetPdcchUlCqiRequestV";
            public const string LteDetPdcchTPMIV = "lteDetPdcchTPMIV";
            public const string LteDetPdcchFmtSpecificFlagV = "lteDetPdcchFmtSpecificFlagV";
            public const string LteDetPdcchChanTypeV = "lteDetPdcchChanTypeV";
            public const string LteDetPdcchNumPrbV = "lteDetPdcchNumPrbV";
            public const string LteDetPdcchTb1TbsV = "lteDetPdcchTb1TbsV";
            public const string LteDetPdcchTb2TbsV = "lteDetPdcchTb2TbsV";
            public const string LteDetPdcchTb1CrcV = "lteDetPdcchTb1CrcV";
            public const string LteDetPdcchTb2CrcV = "lteDetPdcchTb2CrcV";
            public const string LteDetPdcchTb1PwrPaDbV = "lteDetPdcchTb1PwrPaDbV";
            public const string LteDetPdcchTb2PwrPaDbV = "lteDetPdcchTb2PwrPaDbV";
            /// <summary>
            /// lteDetPdcchPwrBoostDbV is separate from the per-Tb PA power keys above it, although
            /// all three end in Db.
            /// </summary>
            public const string LteDetPdcchPwrBoostDbV = "lteDetPdcchPwrBoostDbV";
            public const string LteDetPdcchScramblingIdentityV = "lteDetPdcchScramblingIdentityV";
            public const string LteDetPdcchCarrierIndicatorV = "lteDetPdcchCarrierIndicatorV";
            public const string LteDetPdcchSrsRequestV = "lteDetPdcchSrsRequestV";
            public const string LteDetPdcchResourceAllocTypeV = "lteDetPdcchResourceAllocTypeV";
            /// <summary>
            /// PHICH has a single decoded vector, lteDetPhichAckNackV, next to its Max and PerSF
            /// sizes.
            /// </summary>
            public const string LteMaxDecodedPhich = "lteMaxDecodedPhich";
            public const string LteMaxDecodedPhichPerSF = "lteMaxDecodedPhichPerSF";
            public const string LteDetPhichAckNackV = "lteDetPhichAckNackV";
            /// <summary>
            /// The PUCCH decode results include SR info and size keys that have no counterpart
            /// among the PUSCH decode results. The PUCCH CqiPmi size key is listed separately,
            /// after the PUSCH block.
            /// </summary>
            public const string LteMaxDecodedPucch = "lteMaxDecodedPucch";
            public const string LteMaxDecodedPucchPerSF = "lteMaxDecodedPucchPerSF";
            public const string LteDetPucchRntiV = "lteDetPucchRntiV";
            public const string LteDetPucchChanTypeV = "lteDetPucchChanTypeV";
            public const string LteDetPucchNumPrbV = "lteDetPucchNumPrbV";
            public const string LteDetPucchPwrV = "lteDetPucchPwrV";
            public const string LteDetPucchNPucchResourceIndexV = "lteDetPucchNPucchResourceIndexV";
            public const string LteDetPucchCrcV = "lteDetPucchCrcV";
            public const string LteDetPucchHarqAckInfoV = "lteDetPucchHarqAckInfoV";
            public const string LteDetPucchHarqAckInfoSizeV = "lteDetPucchHarqAckInfoSizeV";
            public const string LteDetPucchSrInfoV = "lteDetPucchSrInfoV";
            public const string LteDetPucchSrInfoSizeV = "lteDetPucchSrInfoSizeV";
            public const string LteDetPucchCqiPmiInfoV = "lteDetPucchCqiPmiInfoV";
            /// <summary>
            /// The PUSCH decode results carry Info, InfoSize and OffsetIndex for each of HarqAck,
            /// Ri and CqiPmi, nine keys in all. They share stems with the six PUSCH size and offset
            /// input keys.
            /// </summary>
            public const string LteMaxDecodedPusch = "lteMaxDecodedPusch";
            public const string LteMaxDecodedPuschPerSF = "lteMaxDecodedPuschPerSF";
            public const string LteDetPuschRntiV = "lteDetPuschRntiV";
            public const string LteDetPuschChanTypeV = "lteDetPuschChanTypeV";
            public const string LteDetPuschNumPrbV = "lteDetPuschNumPrbV";
            public const string LteDetPuschPwrV = "lteDetPuschPwrV";
            public const string LteDetPuschUlCyclicShiftV = "lteDetPuschUlCyclicShiftV";
            public const string LteDetPuschTb1ModCodingV = "lteDetPuschTb1ModCodingV";
            public const string LteDetPuschTb1RedundVerV = "lteDetPuschTb1RedundVerV";
            public const string LteDetPuschTb1TbsV = "lteDetPuschTb1TbsV";
            public const string LteDetPuschTb1CrcV = "lteDetPuschTb1CrcV";
            public const string LteDetPuschHarqAckInfoV = "lteDetPuschHarqAckInfoV";
            public const string LteDetPuschHarqAckInfoSizeV = "lteDetPuschHarqAckInfoSizeV";
            public const string LteDetPuschHarqAckOffsetIndexV = "lteDetPuschHarqAckOffsetIndexV";
            public const string LteDetPuschRiInfoV = "lteDetPuschRiInfoV";
            public const string LteDetPuschRiInfoSizeV = "lteDetPuschRiInfoSizeV";
            public const string LteDetPuschRiOffsetIndexV = "lteDetPuschRiOffsetIndexV";
            public const string LteDetPuschCqiPmiInfoV = "lteDetPuschCqiPmiInfoV";
            public const string LteDetPuschCqiPmiInfoSizeV = "lteDetPuschCqiPmiInfoSizeV";
            public const string LteDetPuschCqiPmiOffsetIndexV = "lteDetPuschCqiPmiOffsetIndexV";
            public const string LteDetPuschTddHarqBundScramSeqV = "lteDetPuschTddHarqBundScramSeqV";

            public const string LteDetPucchCqiPmiInfoSizeV = "lteDetPucchCqiPmiInfoSizeV";

            /// <summary>
            /// The UE-specific RS layer results give layer 0 forms for equalizer points, locations
            /// and values, each also in an RB form. The values come per input from Input0 to
            /// Input7, and only Input0 has RB and User forms.
            /// </summary>
            public const string LteNumLayersPerUESpecificRSV = "lteNumLayersPerUESpecificRSV";
            public const string LteEqPointsPerUESpecificRSLayer0V = "lteEqPointsPerUESpecificRSLayer0V";
            public const string LteRBEqPointsPerUESpecificRSLayer0V = "lteRBEqPointsPerUESpecificRSLayer0V";
            public const string LteLocUESpecificRSLayer0V = "lteLocUESpecificRSLayer0V";
            public const string LteRBLocUESpecificRSLayer0V = "lteRBLocUESpecificRSLayer0V";
            public const string LteValueUESpecificRSInput0Layer0V = "lteValueUESpecificRSInput0Layer0V";
            public const string LteRBValueUESpecificRSInput0Layer0V = "lteRBValueUESpecificRSInput0Layer0V";
            public const string LteUserValueUESpecificRSInput0Layer0V = "lteUserValueUESpecificRSInput0Layer0V";
            public const string LteValueUESpecificRSInput1Layer0V = "lteValueUESpecificRSInput1Layer0V";
            public const string LteValueUESpecificRSInput2Layer0V = "lteValueUESpecificRSInput2Layer0V";
            public const string LteValueUESpecificRSInput3Layer0V = "lteValueUESpecificRSInput3Layer0V";
            public const string LteValueUESpecificRSInput4Layer0V = "lteValueUESpecificRSInput4Layer0V";
            public const string LteValueUESpecificRSInput5Layer0V = "lteValueUESpecificRSInput5Layer0V";
            public const string LteValueUESpecificRSInput6Layer0V = "lteValueUESpecificRSInput6Layer0V";
            public const string LteValueUESpecificRSInput7Layer0V = "lteValueUESpecificRSInput7Layer0V";
            /// <summary>
            /// The weight display keys use UERS, not UESpecificRS, in their stems.
            /// </summary>
            public const string LteUERSWeightsDisplayMode = "lteUERSWeightsDisplayMode";
            public const string LteUERSWeightsDisplayInRealImag = "lteUERSWeightsDisplayInRealImag";
            public const string LteCellRSCompDoneForUERS = "lteCellRSCompDoneForUERS";
            public const string LteDecodedChanTypeCW1V = "lteDecodedChanTypeCW1V";
            public const string LteDecodedCodelenCW1V = "lteDecodedCodelenCW1V";
            public const string LteDecodedSymCW1BV = "lteDecodedSymCW1BV";
            public const string LteSymLayer1BV = "lteSymLayer1BV";
            public const string LteSymLayer2BV = "lteSymLayer2BV";
            public const string LteSymLayer3BV = "lteSymLayer3BV";
            public const string LteSymLayer4BV = "lteSymLayer4BV";
            public const string LteSymLayer5BV = "lteSymLayer5BV";
            public const string LteSymLayer6BV = "lteSymLayer6BV";
            public const string LteSymLayer7BV = "lteSymLayer7BV";
            public const string LteNextAnalysisStartIndex = "lteNextAnalysisStartIndex";
            public const string LteDecodedSymCW0BV = "lteDecodedSymCW0BV";
            public const string LteDecodedSymSoftCW0V = "lteDecodedSymSoftCW0V";
            public const string LteMIMOConditionNumberV = "lteMIMOConditionNumberV";
            /// <summary>
            /// This value is the same key string as lteCpePerAntennaV2D above. The next constant
            /// has the same value as lteChanEstImpPerAntennaV2D.
            /// </summary>
            public const string LteCpePerAntennaV2D = "lteCpePerAntennaV2D";
            public const string LteChanEstImpPerAntennaV2D = "lteChanEstImpPerAntennaV2D";

            /// <summary>
            /// The hb-prefixed keys below belong to the hardware acceleration path that
            /// HardbopEnable switches.
            /// </summary>
            public const string HardbopEnable = "HardbopEnable";
            /// <summary>
            /// The hb constants are named HBLte in C#, but their values start with hbLte. The
            /// resampling frequency comes per channel, ChA and ChB, and the SSCH vectors come for
            /// Sf0 and Sf5.
            /// </summary>
            public const string HBLteDataCaptureAddLength = "hbLteDataCaptureAddLength";
            public const string HBLteSyncSymbolOffset = "hbLteSyncSymbolOffset";
            public const string HBLteResampFreqChA = "hbLteResampFreqChA";
            public const string HBLteResampFreqChB = "hbLteResampFreqChB";
            public const string HBLteSyncV = "hbLteSyncV";
            public const string HBLteSyncVOffset = "hbLteSyncVOffset";
            public const string HBLteSSCHSf0V = "hbLteSSCHSf0V";
            public const string HBLteSSCHSf5V = "hbLteSSCHSf5V";
            public const string HBLteSSSOffset = "hbLteSSSOffset";
            public const string HBLteAlphaShiftV = "hbLteAlphaShiftV";
            /// <summary>
            /// lteHwAccMode sits in this group but uses the lte prefix rather than hb.
            /// </summary>
            public const string LteHwAccMode = "lteHwAccMode";
            /// <summary>
            /// IsFofdmMeasVEnable starts with Is rather than with a prefix, so copy it exactly as
            /// it stands.
            /// </summary>
            public const string IsFofdmMeasVEnable = "IsFofdmMeasVEnable";
            /// <summary>
            /// The constant name and its value differ. Keep the value text exactly as it is.
            /// </summary>
            public const string LteUserEnabledV = "LocalLteUserEnbaledV";

            public const string LtePreDemodTimeV = "ltePreDemodTimeV";
            public const string LtePreDemodSpectrumV = "ltePreDemodSpectrumV";
            public const string LtePreDemodSpectrumInstV = "ltePreDemodSpectrumInstV";
            /// <summary>
            /// The pre-demod FFT setting keys are RBW, bin spacing, FFT points, FFT window points
            /// and ENBW, each a scalar.
            /// </summary>
            public const string LtePreDemodRbw = "ltePreDemodRbw";
            public const string LtePreDemodBinSpacing = "ltePreDemodBinSpacing";
            public const string LtePreDemodFftPoints = "ltePreDemodFftPoints";
            public const string LtePreDemodFftWindowPoints = "ltePreDemodFftWindowPoints";
            public const string LtePreDemodENBW = "ltePreDemodENBW";
            public const string FofdmRmsErrVectTimeV = "fofdmRmsErrVectTimeV";
            public const string FofdmRmsErrVectSpectrumV = "fofdmRmsErrVectSpectrumV";

            public const string LtePUSCHUseCSFieldIndexV = "ltePUSCHUseCSFieldIndexV";
            public const string LtePUSCHCSFieldIndexV = "ltePUSCHCSFieldIndexV";
            public const string LtePUSCHDmrsLayerV = "ltePUSCHDmrsLayerV";
            public const string LtePUSCHDMRSOCCV = "ltePUSCHDMRSOCCV";
            public const string LteEnableLTEAdvDecoder = "lteEnableLTEAdvDecoder";
            public const string LteNonAllocatedCarrier = "lteNonAllocatedCarrier";
            public const string LteCarrierFreqCenter = "lteCarrierFreqCenter";
            public const string LteDciDetectTMInclude = "lteDciDetectTMInclude";
            public const string LteDciDetectFmt1Fmt1AInclude = "lteDciDetectFmt1Fmt1AInclude";
            /// <summary>
            /// lteDciUplinkBW is separate from the transmission bandwidth key lteTransmissionBW.
            /// </summary>
            public const string LteDciUplinkBW = "lteDciUplinkBW";
            /// <summary>
            /// The keys marked ForCA are the carrier aggregation forms of the in-band emission
            /// results above, and they follow the same pattern.
            /// </summary>
            public const string LteInbandEmissionsPwrPerRBLayer0V = "lteInbandEmissionsPwrPerRBLayer0V";
            public const string LteInbandEmissionsForCAPwrPerRBV = "lteInbandEmissionsForCAPwrPerRBV";
            public const string LteInbandEmissionsForCATestLimitPerRBV = "lteInbandEmissionsForCATestLimitPerRBV";
            public const string LteInbandEmissionsForCAFreqPerRBV = "lteInbandEmissionsForCAFreqPerRBV";
            public const string LteInbandEmissionsForCAChanTypePerRBV = "lteInbandEmissionsForCAChanTypePerRBV";
            /// <summary>
            /// The ForCA pass/fail, margin, slot and RB keys match InBandEmissionPassFail and its
            /// three location keys, with ForCA added at the end of each.
            /// </summary>
            public const string InBandEmissionPassFailForCA = "InBandEmissionPassFailForCA";
            public const string InBandEmissionMarginForCA = "InBandEmissionMarginForCA";
            public const string InBandEmissionSlotForCA = "InBandEmissionSlotForCA";
            public const string InBandEmissionRBForCA = "InBandEmissionRBForCA";

            /// <summary>
            /// These five keys spell Inband with a lowercase b, unlike the InBandEmission keys
            /// above. In four of them ForCA sits in the middle of the value, not at the end.
            /// </summary>
            public const string InbandEmissionsArbXV = "InbandEmissionsArbXV";
            public const string InbandEmissionsForCAArbXV = "InbandEmissionsForCAArbXV";
            public const string InbandEmissionsForCAUpperLimitXV = "InbandEmissionsForCAUpperLimitXV";
            public const string InbandEmissionsForCAConnectV = "InbandEmissionsForCAConnectV";
            public const string InbandEmissionsForCAUpperLimitYV = "InbandEmissionsForCAUpperLimitYV";

            public const string FofdmEqFreqV = "fofdmEqFreqV";
            /// <summary>
            /// The averaged keys start with either lteAveraged or lteAve.
            /// lteAveInbandEmissionsPwrPerRBLayer0V and its test limit key share stems with the
            /// layer 0 per-RB keys above.
            /// </summary>
            public const string LteAveragedSpectrumRippleV = "lteAveragedSpectrumRippleV";
            public const string LteAveInbandEmissionsPwrPerRBLayer0V = "lteAveInbandEmissionsPwrPerRBLayer0V";
            public const string LteAveInbandEmissionsTestLimitPerRBLayer0V = "lteAveInbandEmissionsTestLimitPerRBLayer0V";
            public const string LteActiveNumPerRBLayer0V = "lteActiveNumPerRBLayer0V";
            /// <summary>
            /// This constant starts with a lowercase letter, unlike the keys around it.
            /// </summary>
            public const string lteEnableHOM = "lteEnableHOM";
            public const string Lte3gppPxschQam256EVM = "lte3gppPxschQam256EVM";
            /// <summary>
            /// The constant name and its value differ in the case of "DL".
            /// </summary>
            public const string LteDlSyncSlot = "lteDLSyncSlot";

            // for beam form
            public const string LteIqRefGenMode = "lteIQRefGenerationMode";

            // for EMTC
            public const string NBIoTRBIndexV = "nbiotRbIndexV";
            /// <summary>
            /// LteEmtcAnalysis maps to lteMTCAnalysis, without the E, so a search of the values for
            /// Emtc finds nothing.
            /// </summary>
            public const string LteEmtcAnalysis = "lteMTCAnalysis";
            /// <summary>
            /// In this group the constant names do not follow their values. For example,
            /// LteConsecutiveSubframeNum maps to "lteULNNBch". Look up keys by value.
            /// </summary>
            public const string LteConsecutiveSubframeNum = "lteULNNBch";
            /// <summary>
            /// LtePuschTxSpan and LtePdschTxSpan map to ltePUSCHNabs and ltePDSCHNabs. The TxSpan
            /// wording appears only in the constant names.
            /// </summary>
            public const string LtePuschTxSpan = "ltePUSCHNabs";
            public const string LteCeMode = "lteCEMode";
            //EMTC Coverage Enhanced Support
            public const string LteEmtcAbsSubframeNum = "lteAbsoluteSubframeNumber";
            public const string LtePdschTxSpan = "ltePDSCHNabs";
            /// <summary>
            /// The MPDCCH values spell MPDCCH in uppercase, while the constant names use Mpdcch.
            /// Several names also shorten the value, as LteMpdcchTxTypeV does for
            /// lteMPDCCHTransmissionTypeV.
            /// </summary>
            public const string LteMpdcchStartSymbolNum = "lteMPDCCHStartSymbol";
            public const string LteMpdcchBitVectorSel = "lteMPDCCHBitVectorSelect";
            public const string LteMpdcchActiveFlagV = "lteMPDCCHActiveFlagV";
            public const string LteMpdcchNarrowBandV = "lteMPDCCHNarrowbandV";
            public const string LteMpdcchNumPrbPairsV = "lteMPDCCHNumPRBPairsV";
            public const string LteMpdcchTxTypeV = "lteMPDCCHTransmissionTypeV";
            public const string LteMpdcchRbAssignmentV = "lteMPDCCHRBAssignmentV";
            /// <summary>
            /// LteMpdcchRsScramblingSeqInitV says Rs in its name, but its value says DMRS.
            /// </summary>
            public const string LteMpdcchRsScramblingSeqInitV = "lteMPDCCHDMRSScramblingSeqInitV";

            /// <summary>
            /// Unlike the other MPDCCH keys, this value has no "lte" prefix.
            /// </summary>
            public const string LteMpdcchEvmIncluded = "evmIncludeMPDCCH";
            /// <summary>
            /// The MPDCCH EVM and power each come in a data form and an RS form, four keys in all.
            /// Unlike the channel result sets above, MPDCCH has no NumRb key.
            /// </summary>
            public const string LteMpdcchEvm = "lteMPDCCHEVM";
            public const string LteMpdcchRsEvm = "lteMPDCCHRSEVM";
            public const string LteMpdcchPower = "lteMPDCCHPower";
            public const string LteMpdcchRsPower = "lteMPDCCHRSPower";
            public const string LteMpdcchAntennaPortNumber = "lteMPDCCHAntennaPortNumber";

            /// <summary>
            /// ltePBCHRepetitionActive is the only PBCH repetition key here. The detected key that
            /// follows is a per-frame vector, like the lteDet PerFrameV keys above.
            /// </summary>
            public const string LtePbchRepetitionActive = "ltePBCHRepetitionActive";
            public const string LteDetSIB1BRRepetitionNumPerFrameV = "lteDetSIB1BRRepetitionNumPerFrameV";
        };
    }
}
