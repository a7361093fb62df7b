/*
 * Builds the LTE handler's table of named analysis variables with their defaults, and drives its
 * enable, setup, execute and parameter-initialisation steps. ConstructVariables registers each
 * setting through AddVariableAndDataSnapshot. That helper puts the default into m_Variables, keeps
 * a snapshot value in m_parameterDataSnapshot, and adds the name to the downlink list, the uplink
 * list, both or neither. The entries in the results region and a few working entries go straight
 * into m_Variables with no snapshot. The Enabled setter prepares or releases resources under
 * m_lock, Setup rebuilds the sub-interface and raises m_isRestarted when the measurement or link
 * direction changed, and Execute runs the task unless the handler is disabled or aborted.
 * InitParametersIfNeeded then applies inputs and outputs and refreshes the snapshot when a restart
 * was flagged or IsInitNeeded reports true.
 */
using System.Diagnostics;
using Agilent.SA.BackusDsp;
using Agilent.SA.Dsp;
using Agilent.SAPhysics;
using Agilent.SA.InstrumentAliases;


namespace Agilent.SA.MAC
{
    /// <summary>
    /// MAC handler for LTE
    /// </summary>
    public partial class BebopLteHandler : BebopHandlerBase, System.IDisposable
    {
        #region Constructor
        /// <summary>
        /// Fills m_Variables with the settings and results the handler uses, each under a fixed
        /// string name with its default value. Settings go through AddVariableAndDataSnapshot, so
        /// they also get a snapshot value and a link-direction tag. InputData, AcquisitionPoints
        /// and the results region are added directly and get neither. The C# type of each default
        /// literal becomes the boxed type stored: 1 stores an int and 1.0 a double. Any code that
        /// unboxes an entry must use that same type.
        /// </summary>
        protected override void ConstructVariables()
        {
            // Writes the trace line only when the switch's TraceInfo level is on; the second
            // argument is the trace category.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ConstructVariables", "BebopLteFddHandler");

            #region vars specific for Mod Acc. items
            // Added straight to m_Variables, so it has no snapshot value and is in neither the
            // downlink nor the uplink list; it starts as a one-element float array holding 0.
            m_Variables.Add("InputData", new float[1]);

            // backup: true only downlink, false only uplink, true&true both DL and UL, false&false not backedup
            AddVariableAndDataSnapshot("fofdmSmpFreq", 15360000.0, true, true);

            // Registered with true, true, so the name sits in both direction lists.
            AddVariableAndDataSnapshot("lteLinkDirection", 1, true, true);
            // Seeds the value Setup compares against LteLinkDirection; while the two match and the
            // measurement is unchanged, Setup neither rebuilds the interface nor raises
            // m_isRestarted.
            m_previousLinkDirection = LteLinkDirection;

            // common settings
            AddVariableAndDataSnapshot("lteTransmissionBW", 3, true, true); // lteTransmissionBw
            AddVariableAndDataSnapshot("lteSyncType", 1, true, true);//   // lteSyncTypeMode   //
            AddVariableAndDataSnapshot("lteCellId", 0, true, true); // ltePhysicalLayerCellId
            AddVariableAndDataSnapshot("lteCellIdMode", 1, true, true);//lteCellIdMode comment; reporting?
            // This and lteResLenInSlots default to 20 slots, the same count as the entries in
            // ltePDCCHSymbolsPerSlotV below, while the offset and symbol-count entries start at 0.
            AddVariableAndDataSnapshot("lteMeasIntInSlots", 20, true, true);//   // fofdmDemodSearchLengthS    //
            AddVariableAndDataSnapshot("lteMeasIntInSymbols", 0, true, true);//  // fofdmDemodSearchLengthSym  //
            AddVariableAndDataSnapshot("lteMeasOffsetInSlots", 0, true, true);// fofdmDemodStartS           //
            AddVariableAndDataSnapshot("lteMeasOffsetInSymbols", 0, true, true);// fofdmDemodStartSym       //
            AddVariableAndDataSnapshot("lteResLenInSlots", 20, true, true);//   // fofdmAnalysisLengthS       //
            AddVariableAndDataSnapshot("lteAnalysisBoundary", 1, true, true);//  // fofdmAnalysisLengthtype
            AddVariableAndDataSnapshot("lteRbAutoDetectMode", 2, true, true);// lteRbAutoDetectModeSave comment; reporting?

            // Boolean defaults are stored boxed as bool, so they must be read back as bool, not as
            // an int flag.
            AddVariableAndDataSnapshot("lteAutoDetectPowerLevels", true, true, true);//    // lteAutoDetectPowerLevelsSave
            AddVariableAndDataSnapshot("lteEVMIncludeInactive", false, true, true);//   // lteEvmIncludeInactive

            AddVariableAndDataSnapshot("lteUseDataBurstAnalysis", true, true, true);// lteUseDataBurstAnalysis
            AddVariableAndDataSnapshot("lteUseMcFilt", false, true, true);//           // lteUseMcFilt
            AddVariableAndDataSnapshot("lteEVMIncludePXSCH", true, true, true);//      // lteEvmIncludePxsch
            AddVariableAndDataSnapshot("lteEVMIncludePXCCH", true, true, true);//      // lteEvmIncludePxcch? comment; include PUSCH/PUCCH as well?
            AddVariableAndDataSnapshot("lteEVMIncludeRS", true, true, true);//      // lteEvmIncludeRS
            // new float[1] gives a one-element array holding 0. Each vector here gets its own
            // array, and the snapshot receives a separate copy of it.
            AddVariableAndDataSnapshot("lteDataBurstEnabledV", new float[1], true, true);// lteDataBurstEnabledV
            AddVariableAndDataSnapshot("lteDataBurstScaleFactorV", new float[1], true, true);//// lteDataBurstScaleFactorV
            AddVariableAndDataSnapshot("lteDataBurstLengthV", new float[1], true, true);//   // lteDataBurstLengthV
            AddVariableAndDataSnapshot("lteDataBurstRBV", new float[1], true, true);//   // lteDataBurstRBV
            AddVariableAndDataSnapshot("lteDataBurstSlotV", new float[1], true, true);//   // lteDataBurstSlotV
            AddVariableAndDataSnapshot("lteDataBurstModFormatV", new float[1], true, true);//// lteDataBurstModFormatV
            // The only vector in this region with non-zero defaults: three entries, 1, 2 and 3.
            AddVariableAndDataSnapshot("lteDataBurstUserAllocV", new float[] { 1, 2, 3 }, true, true);//  // lteDataBurstUserAllocV

            #endregion
            #region DL specific
            // DL specific

            AddVariableAndDataSnapshot("lteAutoDetectPowerLevelsInPwrMode", true, true, false);// lteAutoDetectPowerLevelsInPwrMode
            // The flags here are true, false, so these names go only into m_snapshotDownlink; like
            // any name passed to AddVariableAndDataSnapshot, they still get a snapshot entry.
            AddVariableAndDataSnapshot("ltePwrBstAuto", true, true, false);//         // lteUserPowerPerfMode comment; reporting?
            AddVariableAndDataSnapshot("lteRaRntiRangeMinVal", 0, true, false);//      // lteRaRntiRangeMin comment; reporting?
            AddVariableAndDataSnapshot("lteRaRntiRangeMaxVal", 0, true, false);//      // lteRaRntiRangeMax comment; reporting?
            AddVariableAndDataSnapshot("lteTpcRntiRangeMinVal", 0, true, false);//      // lteTpcRntiRangeMin comment; reporting?
            AddVariableAndDataSnapshot("lteTpcRntiRangeMaxVal", 0, true, false);//      // lteTpcRntiRangeMax comment; reporting?
            AddVariableAndDataSnapshot("ltePilotPRS", 1, true, false);//               // ltePilotPRS
            AddVariableAndDataSnapshot("lteNumTxAntenna", 1, true, false);//           // lteNumTxAntenna
            AddVariableAndDataSnapshot("lteAntennaPort", 1, true, false);//            // lteAntenna comment; reporting?
            AddVariableAndDataSnapshot("lteUseAntenna", false, true, false);//         // lteUseAntenna comment; is this working for Dl-ce-configured cell?	
            AddVariableAndDataSnapshot("lteIncludeInactivePaths", false, true, false);

            // Stored as the double -36.0, whereas lteSyncSigAntennaPort below is the int 1; the
            // literal decides which boxed type each entry holds.
            AddVariableAndDataSnapshot("lteAntennaDetThresholdDb", -36.0, true, false);//     // lteAntennaDetThresholdDb comment; reporting?
            AddVariableAndDataSnapshot("lteSyncSigAntennaPort", 1, true, false);//     // lteSyncSigAntennaPort
            // This ratio is registered with the int literal 1, while the scale factors further
            // down use the double 1.0, so the two groups unbox to different types.
            AddVariableAndDataSnapshot("ltePDSCHCellSpecificRatio", 1, true, false);//           // lterhoA comment; reporting?
            AddVariableAndDataSnapshot("lteDciDetectInclude", 1, true, false);//       // lteDciDetectInclude comment; reporting?
            AddVariableAndDataSnapshot("ltePBCHBitVectorSelect", 1, true, false);//    // ltePBCHExpected comment; reporting?
            AddVariableAndDataSnapshot("ltePCFICHBitVectorSelect", 1, true, false);//  // ltePCFICHExpected comment; reporting?
            AddVariableAndDataSnapshot("ltePDCCHBitVectorSelect", 1, true, false);//   // ltePDCCHExpected comment; reporting?
            AddVariableAndDataSnapshot("ltePDSCHBitVectorSelect", 1, true, false);//   // ltePDSCHExpected comment;reporting?
            AddVariableAndDataSnapshot("lteMIMODecoding", 3, true, false);//           // lteChanEst comment; reporting?
            AddVariableAndDataSnapshot("lteMIMOAnalysis", true, true, false);//        // lteMimoAnalysis comment; reporting?

            AddVariableAndDataSnapshot("lteNormalizeEqChanFreqResp", true, true, false);//// lteNormalizeEqChanFreqResp
            AddVariableAndDataSnapshot("lteEVMIncludePSCH", true, true, false);//      // lteEvmIncludePsch
            AddVariableAndDataSnapshot("lteEVMIncludeSSCH", true, true, false);//      // lteEvmIncludeSsch
            AddVariableAndDataSnapshot("lteEVMIncludePBCH", true, true, false);//      // lteEvmIncludePbch
            AddVariableAndDataSnapshot("lteEVMIncludePCFICH", true, true, false);//     // lteEvmIncludePcfich
            AddVariableAndDataSnapshot("lteEVMIncludePHICH", true, true, false);//      // lteEvmIncludePhich
            AddVariableAndDataSnapshot("ltePSCHScaleFactor", 1.0, true, false);//      // lteUserScalePsch
            AddVariableAndDataSnapshot("lteSSCHScaleFactor", 1.0, true, false);//       // lteUserScaleSsch
            AddVariableAndDataSnapshot("ltePBCHScaleFactor", 1.0, true, false);//       // lteUserScalePbch
            AddVariableAndDataSnapshot("ltePCFICHScaleFactor", 1.0, true, false);//     // lteUserScalePcfich
            AddVariableAndDataSnapshot("lteDLRSScaleFactor", 1.0, true, false);//        // lteUserScaleRs
            AddVariableAndDataSnapshot("ltePDCCHScaleFactor", 1.0, true, false);//        // lteUserScalePdcch0
            AddVariableAndDataSnapshot("ltePDCCHScaleFactorIncr", 1.0, true, false);//   // lteUserScalePdcchIncr
            AddVariableAndDataSnapshot("ltePDCCHAllocAutoDetect", true, true, false);//  // ltePdcchAutoDetect
            AddVariableAndDataSnapshot("ltePdcchAllocConst", true, true, false);//  // ltePdcchAllocConst
            // Twenty entries, the same count as the 20-slot defaults above; even indexes hold 3
            // and odd indexes hold 0, so index 0 is 3 and index 19 is 0.
            AddVariableAndDataSnapshot("ltePDCCHSymbolsPerSlotV", // ltePdcchSymPerSlot
                        new float[] { 3, 0, 3, 0, 3, 0, 3, 0, 3, 0, 3, 0, 3, 0, 3, 0, 3, 0, 3, 0 }, true, false);
            AddVariableAndDataSnapshot("ltePHICHScaleFactor", 1.0, true, false);//     // lteUserScalePhich
            AddVariableAndDataSnapshot("ltePHICHScaleFactorIncr", 1.122018456, true, false);//// lteUserScalePhichIncr
            AddVariableAndDataSnapshot("ltePHICHDespread", false, true, false);//      // ltePhichDespread
            AddVariableAndDataSnapshot("ltePhichAlloc", 3, true, false);//             // ltePhichAlloc comment; reporting?
            AddVariableAndDataSnapshot("ltePhichDurationMode", 1, true, false);//     // ltePhichDuration comment; reporting?
            AddVariableAndDataSnapshot("ltepowerBoostRoundingFlag", true, true, false);//     // LteCellSupportsRounding1PowerBoost comment;integer 
            AddVariableAndDataSnapshot("lteDataBurstPrecodingV", new float[1], true, false);//// lteDataBurstPrecodingV
            AddVariableAndDataSnapshot("lteDataBurstNumLayersV", new float[1], true, false);//// lteDataBurstNumLayersV
            AddVariableAndDataSnapshot("lteDataBurstCodewordsV", new float[1], true, false);//// lteDataBurstCodewordsV
            AddVariableAndDataSnapshot("lteDataBurstCDDV", new float[1], true, false);//// lteDataBurstCDDV
            AddVariableAndDataSnapshot("lteDataBurstCodebookIdxV", new float[1], true, false);//// lteDataBurstCodebookIdxV
            AddVariableAndDataSnapshot("lteDataBurstScaleFactorCW1V", new float[1], true, false);//// lteDataBurstScaleFactorCW1V
            AddVariableAndDataSnapshot("lteDataBurstModFormatCW1V", new float[1], true, false);//// lteDataBurstModFormatCW1V
            AddVariableAndDataSnapshot("lteDataBurstCW0EnabledV", new float[1], true, false);//// lteDataBurstCW0EnabledV
            AddVariableAndDataSnapshot("lteDataBurstCW1EnabledV", new float[1], true, false);//// lteDataBurstCW1EnabledV
            AddVariableAndDataSnapshot("lteDataBurstLayer1EnabledV", new float[1], true, false);//// lteDataBurstLayer1EnabledV
            AddVariableAndDataSnapshot("lteDataBurstLayer2EnabledV", new float[1], true, false);//// lteDataBurstLayer2EnabledV
            AddVariableAndDataSnapshot("lteDataBurstLayer3EnabledV", new float[1], true, false);//// lteDataBurstLayer3EnabledV
            AddVariableAndDataSnapshot("lteUseSecondFrameAlloc", false, true, false);//// lteUseSecondFrameAlloc
            AddVariableAndDataSnapshot("lteUsePerAntennaEPRE", false, true, false);//// lteUsePerAntennaEPRE

            // Positioning and MBSFN settings start switched off. Apart from the 1.0 scale factors,
            // the only non-zero defaults in this group are the int 6 for ltePositioningRsBandwidth
            // and the int 1 for lteNonMbsfnRegionLength.
            AddVariableAndDataSnapshot("ltePositioningRsActive", false, true, false);//    // lteUserPrsOn; reporting?
            AddVariableAndDataSnapshot("lteEvmIncludePositioningRs", false, true, false);// might need this comment; reporting?	
            AddVariableAndDataSnapshot("ltePositioningRsScaleFactor", 1.0, true, false);//   // lteUserScalePrs comment; reporting?		
            AddVariableAndDataSnapshot("ltePositioningRsBandwidth", 6, true, false);// lteUserPrsBandwidth comment; reporting?
            AddVariableAndDataSnapshot("ltePositioningRsConfigIndex", 0, true, false);//// lteUserPrsSubframeConfig comment; reporting?
            AddVariableAndDataSnapshot("ltePositioningRsNumSubframes", 0, true, false);//// lteUserPrsDuration comment; reporting?
            AddVariableAndDataSnapshot("lteMbsfnActive", false, true, false);//// lteUserSet comment; reporting?
            AddVariableAndDataSnapshot("lteMbsfnAreaId", 0, true, false);// lteMbsfnAreaId comment; reporting?
            AddVariableAndDataSnapshot("lteNonMbsfnRegionLength", 1, true, false);//// lteNonMbsfnRegionLength comment; reporting?
            AddVariableAndDataSnapshot("lteMbsfnRSScaleFactor", 1.0, true, false);		//lteUserMbmsRsScaleFactor	
            AddVariableAndDataSnapshot("lteEvmIncludeMBSFNRS", false, true, false);//// MAC Variable  lteMbsfnRsIncEvm comment; reporting?
            AddVariableAndDataSnapshot("lteMbsfnSfConfigV", new float[1], true, false);//// lteMbsfnSfConfigV comment; reporting?
            AddVariableAndDataSnapshot("lteEvmIncludePMCH", false, true, false);//// MAC Var name is update.lteMchEvmInclude
            AddVariableAndDataSnapshot("ltePmchActiveV", new float[1], true, false);//// lteMchActiveV? comment; reporting?
            AddVariableAndDataSnapshot("ltePmchScaleFactorV", new float[1], true, false);//     //lteMchScaleFactorV	
            AddVariableAndDataSnapshot("ltePmchModTypeV", new float[1], true, false);//// lteMchModTypeV	

            // A double 0.5 next to the int 4 on the following line; each keeps the boxed type of
            // its literal.
            AddVariableAndDataSnapshot("lteAntennaElementSpacing", .5, true, false);//// lteAntennaElementSpacing comment; reporting?
            AddVariableAndDataSnapshot("lteNumElementsPerAntennaGroup", 4, true, false);// lteNumElementsPerAntennaGroup comment; reporting?
            AddVariableAndDataSnapshot("lteCellRSCompForUERS", false, true, false);// lteCellRSCompForUERS

            // Each of these per-user vectors starts as a single zero. The snapshot keeps its own
            // copy, so writing into the array passed here does not alter the snapshot value.
            AddVariableAndDataSnapshot("lteUserRNTIV", new float[1], true, false);			// lteUserRNTIV = ltedemoduserrnti
            AddVariableAndDataSnapshot("lteUseUESpecificRS", false, true, false);   // lteUseUESpecificRS
            AddVariableAndDataSnapshot("lteUserSpecificRSActiveV", new float[1], true, false);			// lteUserSpecificRSActiveV = lteUserSpecificRSActiveV		
            AddVariableAndDataSnapshot("lteUserSpecificRSIncludeV", new float[1], true, false); //<value_not_defined>			// lteUserSpecificRSIncludeV
            AddVariableAndDataSnapshot("lteDataBurstScaleFactorUESpecificRSV", new float[1], true, false);  //<value_not_defined>			// lteDataBurstScaleFactorUESpecificRSV
            AddVariableAndDataSnapshot("lteUserSpecificRSAntennaPortIndexV", new float[1], true, false); // lteUserSpecificRSAntennaPortIndexV
            AddVariableAndDataSnapshot("lteUserNscidV", new float[1], true, false);// lteUserNscidV

            #endregion
            #region UL specific
            // UL specific
            AddVariableAndDataSnapshot("lteULHalfSubcarShift", true, false, true);// lteULHalfSubcarShift
            // From here the flags are false, true, so these names go only into m_snapshotUplink.
            AddVariableAndDataSnapshot("ltePuschDftSwap", false, false, true);//         // lteUlPuschMirroring
            AddVariableAndDataSnapshot("lteEqMethod", 1, false, true);//                 // lteEq comment; reporting?
            AddVariableAndDataSnapshot("lteUlSelectedUser", 1, false, true);//           // lteUlSelectedUser comment; reporting?
            AddVariableAndDataSnapshot("ltePUSCHBitVectorSelect", 1, false, true);// ltePUSCHExpected comment; reporting?
            AddVariableAndDataSnapshot("lteEVMIncludePUCCHRS", false, false, true);// lteEvmIncludePucchRs comment; reporting?
            AddVariableAndDataSnapshot("lteEVMIncludePRACH", false, false, true);//   // lteEvmIncludePrach comment; reporting?
            AddVariableAndDataSnapshot("lteEVMIncludeSRS", false, false, true);//       // lteEvmIncludeSrsPrach
            AddVariableAndDataSnapshot("lteULUserEvmExcludeTranTime", false, false, true);//// lteULUserEvmExcludeTranTime comment; reporting?

            // user0/user1 param
            AddVariableAndDataSnapshot("ltePUSCHActive", true, false, true);//        // lteUserUlPuschEnable comment; reporting?
            AddVariableAndDataSnapshot("ltePUCCHActive", false, false, true);//       // lteUserPucchEnable comment; reporting?
            AddVariableAndDataSnapshot("ltePRACHActive", false, false, true);//       // lteUserPrachEnable comment; reporting?
            AddVariableAndDataSnapshot("lteSRSActive", false, false, true);//          // lteUserSrsEnable comment; reporting?
            AddVariableAndDataSnapshot("lteComputeMagPhaseErr", false, false, true);//// lteComputeMagPhaseErr comment;int


            // UL  common param

            AddVariableAndDataSnapshot("lteChannelCondition",
                BebopLteHandler.LteChannelConditionType.NORMAL, false, true);//            // lteUeChannelCondition comment; reporting?lteChannelCondition
            // 1950 * Math.Pow(10, 6) is the double 1.95e9, midway between the low and high
            // defaults on the next two lines: (1920e6 + 1980e6) / 2 = 1950e6. The
            // lteChannelCondition default just above is stored boxed as its
            // LteChannelConditionType enum value.
            AddVariableAndDataSnapshot("lteFreqCenter", 1950 * System.Math.Pow(10, 6), false, true);// demodFreq comment; reporting?
            AddVariableAndDataSnapshot("lteFreqULLow", 1920 * System.Math.Pow(10, 6), false, true);// lteUlFreqLow comment; reporting?
            // Math.Pow returns double, so all three frequencies are stored as doubles even though
            // the multipliers are int literals.
            AddVariableAndDataSnapshot("lteFreqULHigh", 1980 * System.Math.Pow(10, 6), false, true);// lteUlFreqHigh

            // Per-user uplink vectors, each starting as one zero; only the uplink list receives
            // these names.
            AddVariableAndDataSnapshot("lteULUserCellIDV", new float[1], false, true);// lterefparam.CellId comment; reporting?
            AddVariableAndDataSnapshot("lteULUserRntiV", new float[1], false, true);// lteDemodUserRnti comment; reporting?
            AddVariableAndDataSnapshot("lteULUserSystemFrameNumberV", new float[1], false, true);// lteUserSfn comment; reporting?
            AddVariableAndDataSnapshot("lteULUserGrpHopV", new float[1], false, true);//  // lteUserGrpHop comment; reporting?
            AddVariableAndDataSnapshot("lteULUserSeqHopV", new float[1], false, true);//  // lteUserSeqHop comment; reporting?
            AddVariableAndDataSnapshot("ltePUSCHUseChannelParamsV", new float[1], false, true);// lteUserPuschUseCh comment; reporting?
            AddVariableAndDataSnapshot("ltePUSCHnDMRS1V", new float[1], false, true);//// lteUserPuschnDMRS1 comment; reporting?
            AddVariableAndDataSnapshot("ltePUSCHnDMRS2V", new float[1], false, true);//// lteUserPuschnDMRS2 comment; reporting?
            AddVariableAndDataSnapshot("ltePUSCHDeltaSSV", new float[1], false, true);// lteUserPuschDeltaSS comment; reporting?
            AddVariableAndDataSnapshot("ltePUSCHFreqHoppingV", new float[1], false, true);// lteUserPuschFH comment; reporting?
            AddVariableAndDataSnapshot("ltePUSCHFreqHoppingOffsetV", new float[1], false, true);// lteUserPuschFHoffset comment; reporting?
            AddVariableAndDataSnapshot("ltePUSCHFreqHoppingNsbV", new float[1], false, true);//// lteUserPuschFHnsb comment; reporting?
            AddVariableAndDataSnapshot("ltePUSCHSyncSlotModeV", new float[1], false, true);//   // lteUserPuschSSslotmode comment; reporting?
            AddVariableAndDataSnapshot("ltePUSCHSyncSlotV", new float[1], false, true);// lteUserPuschSSslot comment; reporting?
            AddVariableAndDataSnapshot("ltePUSCHDmrsAlphaV", new float[1], false, true);//// lteUserPuschDmrsAlpha comment; reporting?
            AddVariableAndDataSnapshot("ltePUSCHDmrsGroupNumberV", new float[1], false, true);// lteUserPuschDmrsGroupNumber comment; reporting?
            AddVariableAndDataSnapshot("ltePUSCHDmrsSeqNumberV", new float[1], false, true);//// lteUserPuschDmrsSeqNumber comment; reporting?
            AddVariableAndDataSnapshot("ltePUSCHDmrsScaleFactorV", new float[1], false, true);//// lteUserPuschDmrsScaleFactor comment; reporting?
            AddVariableAndDataSnapshot("ltePUSCHMirroringV", new float[1], false, true);// lteUlUserMirroring comment; reporting?
            AddVariableAndDataSnapshot("lteDataBurstActiveV", new float[1], false, true);// lteUserDataBurstActiveV comment; reporting?

            AddVariableAndDataSnapshot("ltePUCCHUseChannelParamsV", new float[1], false, true);// lteUserPucchUseCh comment; reporting?
            AddVariableAndDataSnapshot("ltePUCCHNRB2V", new float[1], false, true);//    // lteUserPucchNRB2 comment; reporting?
            AddVariableAndDataSnapshot("ltePUCCHNCS1V", new float[1], false, true);//    // lteUserPucchNCS1 comment; reporting?
            AddVariableAndDataSnapshot("ltePUCCHDeltaShiftV", new float[1], false, true);//    // lteUserPucchDeltaShift comment; reporting?
            AddVariableAndDataSnapshot("ltePUCCHN1V", new float[1], false, true);//      // lteUserPucchN1 comment; reporting?
            AddVariableAndDataSnapshot("ltePUCCHN2V", new float[1], false, true);//      // lteUserPucchN2 comment; reporting?
            AddVariableAndDataSnapshot("ltePUCCHSyncSlotModeV", new float[1], false, true);//    // lteUserPucchSSslotmode comment; reporting?
            AddVariableAndDataSnapshot("ltePUCCHSyncSlotV", new float[1], false, true);// lteUserPucchSSslot comment; reporting?
            AddVariableAndDataSnapshot("ltePUCCHEnabledV", new float[1], false, true);//  // lteUserPucchEnabled comment; reporting?
            AddVariableAndDataSnapshot("ltePUCCHLengthV", new float[1], false, true);//   // lteUserPucchLength comment; reporting?
            AddVariableAndDataSnapshot("ltePUCCHRBV", new float[1], false, true);//       // lteUserPucchRB comment; reporting?
            AddVariableAndDataSnapshot("ltePUCCHSlotV", new float[1], false, true);//     // lteUserPucchSlot comment; reporting?
            AddVariableAndDataSnapshot("ltePUCCHFormatV", new float[1], false, true);//  // lteUserPucchFormat comment; reporting?
            // The same array object is handed to both calls for ltePUCCHAlphaV and
            // ltePUCCHDmrsAlphaV. AddVariableAndDataSnapshot clones it separately for each
            // snapshot entry, so the two snapshot arrays are distinct.
            var defaultValue_ltePUCCH = new float[] { 0 };
            AddVariableAndDataSnapshot("ltePUCCHAlphaV", defaultValue_ltePUCCH, false, true);//  // lteUserPucchAlphaV comment; reporting?
            AddVariableAndDataSnapshot("ltePUCCHDmrsAlphaV", defaultValue_ltePUCCH, false, true);//// lteUserPucchDmrsAlphaV comment; reporting?
            // A second array shared the same way by ltePUCCHOSIdxV and ltePUCCHDmrsOSIdxV; it
            // holds a single 0, as new float[1] would.
            var defaultValue_ltePUCCH2 = new float[] { 0 };
            AddVariableAndDataSnapshot("ltePUCCHOSIdxV", defaultValue_ltePUCCH2, false, true);//// lteUserPucchOsIdxV comment; reporting?
            AddVariableAndDataSnapshot("ltePUCCHDmrsOSIdxV", defaultValue_ltePUCCH2, false, true);// <value_not_known>  //// lteUserPucchDmrsOsIdxV comment; reporting?

            AddVariableAndDataSnapshot("ltePUCCHDmrsGroupNumberV", new float[1], false, true);// lteUserPucchDmrsGroupNumberV comment; reporting?
            AddVariableAndDataSnapshot("ltePUCCHUserAllocV", new float[1], false, true);//// lteUserPucchUserAllocV comment; reporting?
            AddVariableAndDataSnapshot("ltePUCCHActiveV", new float[1], false, true);//  // lteUserPucchActiveV comment; reporting?
            AddVariableAndDataSnapshot("ltePUCCHScaleFactorV", new float[1], false, true);//// lteUserPucchScaleFactorV comment; reporting?
            AddVariableAndDataSnapshot("ltePUCCHDmrsScaleFactorV", new float[1], false, true);//// lteUserPucchScaleFactorV comment; reporting?
            AddVariableAndDataSnapshot("lteAutoDetectPUCCHV", new float[1], false, true);//   // lteAutoDetectPucchV comment; reporting?


            // PRACH
            AddVariableAndDataSnapshot("ltePRACHActiveV", new float[1], false, true); // ltePrachActiveV
            AddVariableAndDataSnapshot("ltePRACHFirstRBV", new float[1], false, true);// ltePrachFirstRBV
            AddVariableAndDataSnapshot("ltePRACHConfigIdxV", new float[1], false, true);//// ltePrachConfigIdxV
            AddVariableAndDataSnapshot("ltePRACHLogicalRootSeqIdxV", new float[1], false, true);//// ltePrachLogicalRootSeqIdxV
            AddVariableAndDataSnapshot("ltePRACHCyclicShiftSetV", new float[1], false, true);//  // ltePrachCyclicShiftSetV
            AddVariableAndDataSnapshot("ltePRACHCyclicShiftConfigV", new float[1], false, true);//// ltePrachCyclicShiftConfigV
            AddVariableAndDataSnapshot("ltePRACHPreambleIDV", new float[1], false, true);// ltePrachPreambleIDV
            AddVariableAndDataSnapshot("ltePRACHScaleFactorV", new float[1], false, true);// ltePrachScaleFactorV

            // SRS
            AddVariableAndDataSnapshot("lteSRSActiveV", new float[1], false, true);//   // lteSrsActiveV comment; reporting?
            AddVariableAndDataSnapshot("lteSRSSyncSlotModeV", new float[1], false, true);// lteSrsSyncSlotModeV comment; reporting?
            AddVariableAndDataSnapshot("lteSRSSyncSlotV", new float[1], false, true);//  // lteSrsSyncSlotV comment; reporting?
            AddVariableAndDataSnapshot("lteSRSCyclicShiftV", new float[1], false, true);// lteSrsCyclicShiftV comment; reporting?
            AddVariableAndDataSnapshot("lteSRSBandwidthConfigV", new float[1], false, true);//// lteSrsBandwidthConfigV comment; reporting?
            AddVariableAndDataSnapshot("lteSRSBandwidthV", new float[1], false, true);//  // lteSrsBandwidthV comment; reporting?
            AddVariableAndDataSnapshot("lteSRSSubcarOffsetV", new float[1], false, true);//// lteSrsSubcarOffsetV comment; reporting?
            AddVariableAndDataSnapshot("lteSRSHoppingBandwidthV", new float[1], false, true);// lteSrsHoppingBandwidthV comment; reporting?
            AddVariableAndDataSnapshot("lteSRSFreqDomainPositionV", new float[1], false, true);// lteSrsFreqDomainPositionV comment; reporting?
            AddVariableAndDataSnapshot("lteSRSSubframeConfigV", new float[1], false, true);//// lteSrsSubframeConfigV comment; reporting?
            AddVariableAndDataSnapshot("lteSRSScaleFactorV", new float[1], false, true);//   // lteSrsScaleFactorV comment; reporting?
            AddVariableAndDataSnapshot("lteSRSConfigurationIndexV", new float[1], false, true);//comment; reporting?
            #endregion
            #region common

            // common 
            AddVariableAndDataSnapshot("lteCpLengthMode", 1, true, true);// lteCpLengthMode comment; reporting?
            // Most names in the common region are registered with true, true, putting them in both
            // lists, but several later ones carry one-sided flags.
            AddVariableAndDataSnapshot("lteExtendFreqLockRange", false, true, true);// lteExtendFreqLockRange comment; reporting?
            AddVariableAndDataSnapshot("fofdmEqTraining", 2, true, true);//           // ltetrainingmode
            AddVariableAndDataSnapshot("lteEqTrainingMovingAvg", true, true, true);// lteEqTrainingMovingAvg comment; reporting?
            AddVariableAndDataSnapshot("lteEqTrainingMovingAvgLength", 19, true, true);// lteEqTrainingMovingAvgLength comment; reporting?
            AddVariableAndDataSnapshot("lteSymTimeAdjMode", 1, true, true);    // symMode
            // Stored as the double -3.125; unboxing it as float or int would throw
            // InvalidCastException.
            AddVariableAndDataSnapshot("fofdmSymTimeAdj", -3.125, true, true); //                 symTimeAdj,
            AddVariableAndDataSnapshot("lteEvmWindowLengthMode", 1, true, true);// lteEvmWindowLengthMode comment; reporting?
            AddVariableAndDataSnapshot("lteEvmWindowLengthSamp", 32, true, true);// lteEvmWindowLengthSamp comment; reporting?
            AddVariableAndDataSnapshot("ltePowerBoostNormalize", true, true, true);// lteCommPowerBoostNormalize comment; reporting?
            // The mode is the int 2, while the four switches that follow are bools.
            // lteEVMMinimizationIQImb is the one switch in that set that starts off.
            AddVariableAndDataSnapshot("lteEVMMinimization", 2, true, true);
            AddVariableAndDataSnapshot("lteEVMMinimizationAmp", true, true, true);
            AddVariableAndDataSnapshot("lteEVMMinimizationTiming", true, true, true);
            AddVariableAndDataSnapshot("lteEVMMinimizationFreq", true, true, true);
            AddVariableAndDataSnapshot("lteEVMMinimizationIQOffset", true, true, true);
            AddVariableAndDataSnapshot("lteEVMMinimizationIQImb", false, true, true);
            AddVariableAndDataSnapshot("lteIqImbEstReceiverMode", false, true, true);//  	// lteIqImbEst
            AddVariableAndDataSnapshot("lteReportEvmInDb", false, true, true);//     // lteEvmInDb comment; reporting?
            AddVariableAndDataSnapshot("fofdmMirrorFreq", false, true, true);// ltedemodmirrorfreq comment; reporting?
            // Added directly, so unlike the settings around it, it has no snapshot value and no
            // direction tag.
            m_Variables.Add("AcquisitionPoints", 0);//       // lteAcqPoints comment; reporting?
            AddVariableAndDataSnapshot("lteMTCAnalysis", false, true, true);
            // Although it sits in the common region, this name and ltePUSCHNabs go only into the
            // uplink list. ltePDSCHNabs and the MPDCCH and PBCH repetition settings below go only
            // into the downlink list, while lteCEMode, lteAbsoluteSubframeNumber and
            // evmIncludeMPDCCH go into both.
            AddVariableAndDataSnapshot("lteULNNBch", 1, false, true);
            AddVariableAndDataSnapshot("ltePUSCHNabs", 2, false, true);
            AddVariableAndDataSnapshot("lteCEMode", 0, true, true);
            AddVariableAndDataSnapshot("lteAbsoluteSubframeNumber", 1, true, true);
            AddVariableAndDataSnapshot("ltePDSCHNabs", 2, true, false);
            AddVariableAndDataSnapshot("evmIncludeMPDCCH", 0, true, true);
            AddVariableAndDataSnapshot("lteMPDCCHStartSymbol", 2, true, false);
            AddVariableAndDataSnapshot("lteMPDCCHActiveFlagV", new float[1], true, false);
            // new float[] { 0.0f } holds the same single zero as new float[1] on the line above;
            // both forms produce a one-element float array.
            AddVariableAndDataSnapshot("lteMPDCCHNarrowbandV", new float[] { 0.0f }, true, false);
            AddVariableAndDataSnapshot("lteMPDCCHNumPRBPairsV", new float[] { 0.0f }, true, false);
            AddVariableAndDataSnapshot("lteMPDCCHTransmissionTypeV", new float[] { 0.0f }, true, false);
            AddVariableAndDataSnapshot("lteMPDCCHRBAssignmentV", new float[] { 0.0f }, true, false);
            AddVariableAndDataSnapshot("lteMPDCCHDMRSScramblingSeqInitV", new float[] { 0.0f }, true, false);
            AddVariableAndDataSnapshot("lteMPDCCHAntennaPortNumber", 4, true, false);
            AddVariableAndDataSnapshot("ltePBCHRepetitionActive", false, true, false);
            #endregion
            #region to get measured results

            // Results
            m_Variables.Add("fofdmMeasIntOut", 0); // demodMeasSizemeasintsym,

            // The entries from here on go straight into m_Variables with 0 or 0.0 defaults. They
            // are outside the snapshot and direction bookkeeping built by
            // AddVariableAndDataSnapshot.
            m_Variables.Add("fofdmFreqErr", 0.0); //                                              ?,
            m_Variables.Add("fofdmIQOffset", 0.0); //                                             ?,
            m_Variables.Add("fofdmIOffset", 0.0); //                                              ?,
            m_Variables.Add("fofdmQOffset", 0.0); //                                              ?,
            m_Variables.Add("fofdmSyncCorr", 0.0); //                           , SynchReliability,
            m_Variables.Add("fofdmCPE", 0.0); //   ,             15565                            ?,
            m_Variables.Add("fofdmSymClkErr", 0.0); //   ,                                          ?,

            m_Variables.Add("fofdmIQGainImb", 0.0); //                                            ?,
            m_Variables.Add("fofdmIQQuadErr", 0.0); //                                            ?,
            m_Variables.Add("fofdmIQTimingSkew", 0.0); //                                         ?,

            m_Variables.Add("fofdmEVM", 0.0); //                                      Result.EVM,
            m_Variables.Add("fofdmEVMPk", 0.0); //                                          EvmPk,
            // The peak indexes start as int 0 while the EVM values around them are double 0.0, so
            // each must be read back with its own type.
            m_Variables.Add("fofdmEVMPkIdx", 0); //                                             idx,
            m_Variables.Add("fofdmEVMSubcarPkIdx", 0); //                                       idx,

            m_Variables.Add("fofdmDataEVM", 0.0); //                                 DataSubCarEvm,
            m_Variables.Add("fofdmPilotEVM", 0.0); //                                PilotCarsEvmRms,

            // Conformance EVM
            m_Variables.Add("lte3gppPxschQpskEVM", 0.0); // lte3gppPxschQpskEVM,
            // The conformance EVM values are doubles starting at 0.0; lteDetCpLengthMode after
            // them is an int.
            m_Variables.Add("lte3gppPxschQam16EVM", 0.0); // lte3gppPxschQam16EVM,
            m_Variables.Add("lte3gppPxschQam64EVM", 0.0); // lte3gppPxschQam64EVM,
            m_Variables.Add("lte3gppPxschQam256EVM", 0.0); // lte3gppPxschQam256EVM
            m_Variables.Add("lteDetCpLengthMode", 0);

            // Unknown lists.
            m_Variables.Add("lteReportedEvmSymTimeAdj", 0);
            m_Variables.Add("lteAnalysisStartSlotIdx", 0);

            // Re-syncs.
            m_Variables.Add("lteDetCellIdSector", 0);
            // The detected cell-ID and length entries start as int 0.
            m_Variables.Add("lteDetCellIdGroup", 0);
            m_Variables.Add("lteDetCellId", 0);
            m_Variables.Add("lteDetResLenInSlots", 0);

            // RSTP outputs
            m_Variables.Add("lteRSTP", 0.0);
            // Every power value in this group starts as double 0.0.
            m_Variables.Add("lteOSTP", 0.0);
            m_Variables.Add("lteRSRP", 0.0);
            m_Variables.Add("lteRSRQ", 0.0);
            m_Variables.Add("lteRSSI", 0.0);
            m_Variables.Add("ltePowerInTimeDomain", 0.0);

            //variables for statistics results
            m_Variables.Add("fofdmPreDemodStart", 0.0);

            // ACLR results
            // ULMilSpecTest
            // ULUserInBandEmission
            m_Variables.Add("InBandEmissionPassFail", 0);
            // The pass/fail flags and the Slot, RB and SC entries start as int 0, and the two
            // margins as double 0.0.
            m_Variables.Add("InBandEmissionMargin", 0.0);
            m_Variables.Add("InBandEmissionSlot", 0);
            m_Variables.Add("InBandEmissionRB", 0);
            m_Variables.Add("SpectralFlatnessPassFail", 0);
            m_Variables.Add("SpectralFlatnessMargin", 0.0);
            m_Variables.Add("SpectralFlatnessSlot", 0);
            m_Variables.Add("SpectralFlatnessSC", 0);
            #endregion
        }





        /// <summary>
        /// Registers one setting: the default in m_Variables, a snapshot value in
        /// m_parameterDataSnapshot, and the name in m_snapshotDownlink when isDL is true and in
        /// m_snapshotUplink when isUL is true. With both flags false the name joins neither list,
        /// yet the snapshot entry is still made. defaultValue must not be null, since GetType on
        /// null throws NullReferenceException; every call above passes a value.
        /// </summary>
        private void AddVariableAndDataSnapshot(string name, object defaultValue, bool isDL, bool isUL)
        {

            // The caller's default is passed as is; only the snapshot branch below makes a copy.
            m_Variables.Add(name, defaultValue);

            // This is an exact type match, so only float[] is cloned; any other array type, such
            // as double[], would go into the snapshot by reference. Every array default above is
            // float[].
            if (defaultValue.GetType() == typeof(float[]))
            {
                // Allocates a new array of the same length and copies every element, so later
                // writes to the caller's array cannot change the snapshot. A one-element default
                // becomes a fresh one-element array holding the same value.
                float[] objCloneArray = new float[((float[])defaultValue).Length];
                System.Array.Copy((float[])defaultValue, objCloneArray, objCloneArray.Length);
                m_parameterDataSnapshot.Add(name, objCloneArray);
            }
            else
            {
                // The non-array defaults passed above are int, double, bool or the
                // LteChannelConditionType enum, all boxed value types, so the snapshot stores the
                // same boxed object without a copy.
                m_parameterDataSnapshot.Add(name, defaultValue);
            }

            if (isDL)
            {
                m_snapshotDownlink.Add(name);
            }

            // Checked separately from isDL, so true, true adds the name to both lists.
            if (isUL)
            {
                m_snapshotUplink.Add(name);
            }
        }

        #endregion

        /// <summary>
        /// Reading returns m_Enabled, which the setter updates only after resources were prepared
        /// or released, so readers see the old value while that work runs.
        /// </summary>
        public override bool Enabled
        {
            get
            {

                return m_Enabled;
            }
            set
            {

                // The base class is told first, outside m_lock, so it already holds the new value
                // while PrepareResources or ReleaseResources runs.
                base.Enabled = value;
                // Only one thread at a time can run the prepare or release step through this
                // setter, and any other block locking m_lock waits for it too.
                lock (m_lock)
                {
                    if (value)
                    {
                        // Runs on every assignment of true, with no check that the value changed,
                        // so enabling twice prepares twice.
                        this.PrepareResources();
                    }
                    else
                    {
                        // Likewise runs on every assignment of false.
                        this.ReleaseResources();
                    }
                }

                // Set after the lock is released. If PrepareResources or ReleaseResources throws,
                // this line is skipped and m_Enabled keeps its old value while base.Enabled
                // already has the new one.
                m_Enabled = value;
            }
        }

        /// <summary>
        /// Sets up the Bebop interface; the IMac argument is not used here. Unlike Setup and
        /// Execute, it does its work even while the handler is disabled.
        /// </summary>
        public override void Initialize(IMac obj)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "BebopLteFddHandler");
            InitBebopInterface();
        }

        /// <summary>
        /// Prepares one run. When the handler is disabled it returns at once, leaving m_aborted and
        /// m_isRestarted as they were. Otherwise it rebuilds the sub-interface if the measurement
        /// or link direction differs from the recorded previous one, then clears m_aborted. This
        /// method does not itself update m_previousMeas or m_previousLinkDirection.
        /// </summary>
        public override void Setup()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "BebopLteFddHandler");

            if (!m_Enabled)
            {
                return;
            }

            // Either change alone triggers the rebuild; the same measurement with a link direction
            // that no longer equals m_previousLinkDirection is enough.
            if (m_currentMeas != m_previousMeas || LteLinkDirection != m_previousLinkDirection)
            {
                this.InitBebopInterfaceSub();
                // Raised after the rebuild, so InitParametersIfNeeded will reapply parameters; if
                // InitBebopInterfaceSub throws, the flag stays as it was.
                m_isRestarted = true;
            }

            // Reached whether or not the rebuild ran, so an abort from an earlier run does not
            // block the next Execute.
            m_aborted = false;
        }

        /// <summary>
        /// Thread entry.  This function will do the main execute.
        /// </summary>
        public override void Execute()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute", "BebopLteFddHandler");

            // Does nothing while disabled or after an abort. Setup clears m_aborted when enabled,
            // so calling Setup before Execute lets an aborted handler run again.
            if (!m_Enabled || m_aborted)
            {
                return;
            }

            // The work itself is in ExecuteTask; the guard above is the only condition checked
            // here.
            this.ExecuteTask();
        }

        /// <summary>
        /// Applies parameters only when needed and reports whether it did. It returns true when
        /// m_isRestarted is set or IsInitNeeded returns true, and otherwise returns false without
        /// calling anything else.
        /// </summary>
        public bool InitParametersIfNeeded()
        {
            bool isExecutedTask = false;

            // Because || short-circuits, IsInitNeeded is not called when m_isRestarted is already
            // true. This method leaves m_isRestarted as it is, so while it remains set each call
            // returns true and repeats the three steps.
            if (m_isRestarted || this.IsInitNeeded())
            {
                // Inputs are applied before outputs, and the snapshot is updated last, after both
                // have been applied.
                this.ApplyBebopInputs();
                this.ApplyBebopOutputs();
                this.UpdateSnapshot();
                isExecutedTask = true;
            }

            return isExecutedTask;
        }

    }
}
