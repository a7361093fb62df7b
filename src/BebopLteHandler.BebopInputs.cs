using System;
using System.Collections;
using System.Diagnostics;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// This class is the C# source for calling Bebop LTE demod engine. 
    /// </summary>
    public partial class BebopLteHandler : BebopHandlerBase, IDisposable
    {
#if REPEATED_DECLARATIONS // repeat of members declared in BebopLteHandler.cs, .CalculationsAndParameters.cs, .ChannelParameters.cs and .Results.cs: left out of the build
        // Private variables

        /// <summary>
        /// If M_NOERROR is True, then no error occurred in Bebop.
        /// </summary>
        protected bool m_noError;
        /// <summary>
        /// The mode of duplex.
        /// </summary>
        protected readonly bool m_isTDD;

        private Hashtable m_parameterData;
        /// <summary>
        /// A hashtable defined for output of Bebop processing.
        /// </summary>
        protected Hashtable m_outputData;
        /// <summary>
        /// A hashtable defined for data array of some parameters.
        /// </summary>
        protected Hashtable m_hwSetupData;

        private bool m_isRestarted;

        /// <summary>
        /// Link direction - 0:UL or 1:DL
        /// </summary>
        public int LteLinkDirection { get; set; }

        /// <summary>
        /// EMTC analysis mode. True - EMTC Analysis mode, False - Normal analysis mode (default)
        /// </summary>
        public bool LteEmtcAnalysis { get; set; }

        /// <summary>
        /// Used in PUSCH Transmission span
        /// </summary>
        public int LteConsecutiveSubframeNum { get; set; }

        /// <summary>
        /// PUSCH Transmission span
        /// </summary>
        public int LtePuschTxSpan { get; set; }

        /// <summary>
        /// EMTCMode. 0 = CE Mode A, 1 = CE Mode B
        /// </summary>
        public int LteCeMode { get; set; }

        /// <summary>
        /// EMTC analysis mode, absolute subframe number starting from 0. Only used when lteEmtcAnalysis is true.
        /// </summary>
        public int LteEmtcAbsSubframeNum { get; set; }

        /// <summary>
        /// Indicates whether MPDCCH EVM used to calculates overall EVM, 0: No, 1: MPDCCH CE mode A 2: MPDCCH CE mode B
        /// </summary>
        public int LteMpdcchEvmIncluded { get; set; }

        /// <summary>
        /// PDSCH Transmission span in symbol
        /// </summary>
        public int LtePdschTxSpan { get; set; }

        /// <summary>
        /// MPDCCH start symbol
        /// </summary>
        public int LteMpdcchStartSymbolNum { get; set; }

        /// <summary>
        /// MPDCCH antenna port number
        /// </summary>
        public int LteMpdcchAntennaPortNumber { get; set; }

        /// <summary>
        /// Indicate wether PBCH repetition for MTC or not. If true, PBCH repetition will be checked both in MIB crc24-A and crc24-B
        /// </summary>
        public bool LtePbchRepetitionActive { get; set; }

        /// <summary>
        /// hard channel estimator enable
        /// </summary>
        public bool HardbopEnable { get; set; }

        /// <summary>
        /// fofdm measV optimize
        /// </summary>
        public bool IsFofdmMeasVEnable { get; set; }

#endif
        // Public & Protected methods

        /// <summary>
        /// Initializes the Bebop interface.
        /// </summary>
        public void ApplyBebopInputs()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyBebopInputs", "BebopLteFddHandler");

            //If aborted is true Job is being terminated. OK to ignore input changes
            if ( m_aborted )
                return;

            // The hardware setup table is always fetched as a fresh copy from the engine. The
            // second argument differs on purpose between these two calls.
            m_noError = BebopInterface.getHWSetupData(m_hwSetupData, true); // Always get new copy of hw setup data from bebop core
            // The parameter table is not re-fetched fresh, so a key written on an earlier run
            // keeps its old value unless this method writes it again. That is why several keys
            // below are written in both the downlink and uplink branches. Each call also replaces
            // m_noError, so it holds the status of the latest call only.
            m_noError = BebopInterface.getParameterData(m_parameterData, false); // DON'T always get new copy

            // The engine codes duplex as 1 for FDD and 2 for TDD. m_isTDD is readonly, so this
            // value is fixed for the life of the handler.
            m_parameterData["lteDuplexMode"] = m_isTDD ? 2 : 1;//1:FDD 2:TDD
            m_parameterData["fofdmSmpFreq"] = m_Variables["fofdmSmpFreq"].Value;
            m_parameterData["lteLinkDirection"] = m_Variables["lteLinkDirection"].Value;

            m_parameterData["lteTransmissionBW"] = m_Variables["lteTransmissionBW"].Value;
            m_parameterData["lteSyncType"] = m_Variables["lteSyncType"].Value;

            m_parameterData["lteCellId"] =   m_Variables["lteCellId"].Value;
            m_parameterData["lteCellIdMode"] = m_Variables["lteCellIdMode"].Value;

            m_parameterData["lteMeasIntInSlots"] = m_Variables["lteMeasIntInSlots"].Value;
            m_parameterData["lteMeasIntInSymbols"] = m_Variables["lteMeasIntInSymbols"].Value;
            m_parameterData["lteMeasOffsetInSlots"] = m_Variables["lteMeasOffsetInSlots"].Value;
            m_parameterData["lteMeasOffsetInSymbols"] = m_Variables["lteMeasOffsetInSymbols"].Value;            
            m_parameterData["lteResLenInSlots"] = m_Variables["lteResLenInSlots"].Value;

            m_parameterData["lteAnalysisBoundary"] = m_Variables["lteAnalysisBoundary"].Value;
            
            m_parameterData["lteRbAutoDetectMode"]= m_Variables["lteRbAutoDetectMode"].Value;
            m_parameterData["lteAutoDetectPowerLevels"] = m_Variables["lteAutoDetectPowerLevels"].Value;
            m_parameterData["lteAutoDetectPowerLevelsInPwrMode"] = m_Variables["lteAutoDetectPowerLevelsInPwrMode"].Value;
            m_parameterData["ltePwrBstAuto"] = m_Variables["ltePwrBstAuto"].Value;
            m_parameterData["lteEVMIncludeInactive"] = m_Variables["lteEVMIncludeInactive"].Value;
            m_parameterData["lteUseDataBurstAnalysis"] = m_Variables["lteUseDataBurstAnalysis"].Value;
            m_parameterData["lteUseMcFilt"] = m_Variables["lteUseMcFilt"].Value;
            m_parameterData["lteEVMIncludePXSCH"] = m_Variables["lteEVMIncludePXSCH"].Value;
            m_parameterData["lteEVMIncludeRS"]  = m_Variables["lteEVMIncludeRS"].Value;
            m_parameterData["lteEVMIncludePXCCH"] = m_Variables["lteEVMIncludePXCCH"].Value;

            m_parameterData["lteULHalfSubcarShift"] = m_Variables["lteULHalfSubcarShift"].Value;

            SetManagedVector(m_parameterData, "lteDataBurstEnabledV");
            SetManagedVector(m_parameterData, "lteDataBurstLengthV");
            SetManagedVector(m_parameterData, "lteDataBurstRBV");
            SetManagedVector(m_parameterData, "lteDataBurstSlotV");
            SetManagedVector(m_parameterData, "lteDataBurstScaleFactorV");
            SetManagedVector(m_parameterData, "lteDataBurstModFormatV");
            SetManagedVector(m_parameterData, "lteDataBurstUserAllocV");

            // These eMTC keys are written for both link directions. The engine always receives the
            // current mode, subframe number and MPDCCH EVM choice even when eMTC analysis is off.
            m_parameterData["lteMTCAnalysis"] = LteEmtcAnalysis;
            m_parameterData["lteCEMode"] = LteCeMode;
            m_parameterData["lteAbsoluteSubframeNumber"] = LteEmtcAbsSubframeNum;
            m_parameterData["evmIncludeMPDCCH"] = LteMpdcchEvmIncluded;

            // Only the value 1 means downlink. Any other LteLinkDirection value takes the uplink
            // path, here and in the next two direction checks.
            if (LteLinkDirection == 1)//down link
            {
                //Add new parameters
                m_parameterData["ltePDSCHNabs"] = LtePdschTxSpan;
                m_parameterData["lteMPDCCHStartSymbol"] = LteMpdcchStartSymbolNum;
                SetManagedVector(m_parameterData, "lteMPDCCHDMRSScramblingSeqInitV");
                SetManagedVector(m_parameterData, "lteMPDCCHActiveFlagV");
                SetManagedVector(m_parameterData, "lteMPDCCHNarrowbandV");
                SetManagedVector(m_parameterData, "lteMPDCCHNumPRBPairsV");
                SetManagedVector(m_parameterData, "lteMPDCCHRBAssignmentV");
                m_parameterData["lteMPDCCHAntennaPortNumber"] = LteMpdcchAntennaPortNumber;
                m_parameterData["ltePBCHRepetitionActive"] = LtePbchRepetitionActive;
            }
            else
            {
                // The consecutive subframe count and PUSCH span are written only for uplink. On
                // downlink the table keeps whatever values were last stored for these keys.
                m_parameterData["lteULNNBch"] = LteConsecutiveSubframeNum;
                m_parameterData["ltePUSCHNabs"] = LtePuschTxSpan;
            }

            // This is the same direction test as above. It is kept separate so that the
            // eMTC-specific keys stay grouped apart from the general per-direction settings.
            if (LteLinkDirection == 1) //downlink
            {
                m_parameterData["lteRaRntiRangeMinVal"] = m_Variables["lteRaRntiRangeMinVal"].Value;
                m_parameterData["lteRaRntiRangeMaxVal"] = m_Variables["lteRaRntiRangeMaxVal"].Value;
                m_parameterData["lteTpcRntiRangeMinVal"] = m_Variables["lteTpcRntiRangeMinVal"].Value;
                m_parameterData["lteTpcRntiRangeMaxVal"] = m_Variables["lteTpcRntiRangeMaxVal"].Value;
                m_parameterData["ltePilotPRS"] = m_Variables["ltePilotPRS"].Value;

                m_parameterData["lteNumTxAntenna"] = m_Variables["lteNumTxAntenna"].Value;
                m_parameterData["lteAntennaPort"] = m_Variables["lteAntennaPort"].Value;
                m_parameterData["lteUseAntenna"] = m_Variables["lteUseAntenna"].Value;
                m_parameterData["lteIncludeInactivePaths"] = m_Variables["lteIncludeInactivePaths"].Value;
                m_parameterData["lteAntennaDetThresholdDb"] = m_Variables["lteAntennaDetThresholdDb"].Value;
                m_parameterData["lteSyncSigAntennaPort"] = m_Variables["lteSyncSigAntennaPort"].Value;
                m_parameterData["ltePDSCHCellSpecificRatio"] = m_Variables["ltePDSCHCellSpecificRatio"].Value;

                m_parameterData["lteDciDetectInclude"] = m_Variables["lteDciDetectInclude"].Value;

                m_parameterData["ltePBCHBitVectorSelect"]= m_Variables["ltePBCHBitVectorSelect"].Value;
                m_parameterData["ltePCFICHBitVectorSelect"] = m_Variables["ltePCFICHBitVectorSelect"].Value;
                m_parameterData["ltePDCCHBitVectorSelect"] = m_Variables["ltePDCCHBitVectorSelect"].Value;
                m_parameterData["ltePDSCHBitVectorSelect"]= m_Variables["ltePDSCHBitVectorSelect"].Value;

                m_parameterData["lteMIMODecoding"] = m_Variables["lteMIMODecoding"].Value;
                m_parameterData["lteMIMOAnalysis"] = m_Variables["lteMIMOAnalysis"].Value;
                m_parameterData["lteNormalizeEqChanFreqResp"] = m_Variables["lteNormalizeEqChanFreqResp"].Value;
                
                m_parameterData["lteEVMIncludePSCH"] = m_Variables["lteEVMIncludePSCH"].Value;
                m_parameterData["lteEVMIncludeSSCH"] = m_Variables["lteEVMIncludeSSCH"].Value;
                m_parameterData["lteEVMIncludePBCH"] = m_Variables["lteEVMIncludePBCH"].Value;
                m_parameterData["lteEVMIncludePCFICH"] = m_Variables["lteEVMIncludePCFICH"].Value;
                m_parameterData["lteEVMIncludePHICH"] = m_Variables["lteEVMIncludePHICH"].Value;

                m_parameterData["ltePSCHScaleFactor"]= m_Variables["ltePSCHScaleFactor"].Value;
                m_parameterData["lteSSCHScaleFactor"]= m_Variables["lteSSCHScaleFactor"].Value;
                m_parameterData["ltePBCHScaleFactor"] = m_Variables["ltePBCHScaleFactor"].Value;
                m_parameterData["ltePCFICHScaleFactor"] = m_Variables["ltePCFICHScaleFactor"].Value;
                //add new parameters for lte dl
                m_parameterData["lteDLRSScaleFactor"] = m_Variables["lteDLRSScaleFactor"].Value;
                m_parameterData["ltePDCCHScaleFactor"] = m_Variables["ltePDCCHScaleFactor"].Value;
                m_parameterData["ltePDCCHScaleFactorIncr"] = m_Variables["ltePDCCHScaleFactorIncr"].Value;
                m_parameterData["ltePDCCHAllocAutoDetect"] = m_Variables["ltePDCCHAllocAutoDetect"].Value;
                // TDD downlink overwrites this key with false further down. That later write must
                // stay after this one, or the user value would win for TDD.
                m_parameterData["ltePdcchAllocConst"] = m_Variables["ltePdcchAllocConst"].Value;
                SetManagedVector(m_parameterData, "ltePDCCHSymbolsPerSlotV");
                m_parameterData["ltePHICHScaleFactor"] = m_Variables["ltePHICHScaleFactor"].Value;
                m_parameterData["ltePHICHScaleFactorIncr"] = m_Variables["ltePHICHScaleFactorIncr"].Value;
                m_parameterData["ltePHICHDespread"] = m_Variables["ltePHICHDespread"].Value;
                m_parameterData["ltePhichAlloc"] = m_Variables["ltePhichAlloc"].Value;
                m_parameterData["ltePhichDurationMode"] = m_Variables["ltePhichDurationMode"].Value;

                m_parameterData["ltepowerBoostRoundingFlag"] = m_Variables["ltepowerBoostRoundingFlag"].Value;
                m_parameterData["lteUsePerAntennaEPRE"] = m_Variables["lteUsePerAntennaEPRE"].Value;

                m_parameterData["ltePositioningRsActive"] = m_Variables["ltePositioningRsActive"].Value;
                m_parameterData["lteEvmIncludePositioningRs"] = m_Variables["lteEvmIncludePositioningRs"].Value;
                m_parameterData["ltePositioningRsScaleFactor"] = m_Variables["ltePositioningRsScaleFactor"].Value;
                m_parameterData["ltePositioningRsBandwidth"] = m_Variables["ltePositioningRsBandwidth"].Value;
                m_parameterData["ltePositioningRsConfigIndex"] = m_Variables["ltePositioningRsConfigIndex"].Value;
                m_parameterData["ltePositioningRsNumSubframes"] = m_Variables["ltePositioningRsNumSubframes"].Value;		
                							
                m_parameterData["lteMbsfnActive"] = m_Variables["lteMbsfnActive"].Value;
                m_parameterData["lteMbsfnAreaId"] = m_Variables["lteMbsfnAreaId"].Value;
                m_parameterData["lteNonMbsfnRegionLength"] = m_Variables["lteNonMbsfnRegionLength"].Value;
                m_parameterData["lteMbsfnRSScaleFactor"] = m_Variables["lteMbsfnRSScaleFactor"].Value;
                m_parameterData["lteEvmIncludeMBSFNRS"] = m_Variables["lteEvmIncludeMBSFNRS"].Value;
                m_parameterData["lteEvmIncludePMCH"] = m_Variables["lteEvmIncludePMCH"].Value;

                m_parameterData["lteAntennaElementSpacing"] = m_Variables["lteAntennaElementSpacing"].Value;
                m_parameterData["lteNumElementsPerAntennaGroup"] = m_Variables["lteNumElementsPerAntennaGroup"].Value;

                m_parameterData["lteCellRSCompForUERS"] = m_Variables["lteCellRSCompForUERS"].Value;
                m_parameterData["lteUseUESpecificRS"] = m_Variables["lteUseUESpecificRS"].Value;


                SetManagedVector(m_parameterData, "lteDataBurstPrecodingV");
                SetManagedVector(m_parameterData, "lteDataBurstNumLayersV");
                SetManagedVector(m_parameterData, "lteDataBurstCodewordsV");
                SetManagedVector(m_parameterData, "lteDataBurstCDDV");
                SetManagedVector(m_parameterData, "lteDataBurstCodebookIdxV");
                SetManagedVector(m_parameterData, "lteDataBurstCW0EnabledV");
                SetManagedVector(m_parameterData, "lteDataBurstCW1EnabledV");
                SetManagedVector(m_parameterData, "lteDataBurstLayer1EnabledV");
                SetManagedVector(m_parameterData, "lteDataBurstLayer2EnabledV");
                SetManagedVector(m_parameterData, "lteDataBurstLayer3EnabledV");
                SetManagedVector(m_parameterData, "lteDataBurstScaleFactorCW1V");
                SetManagedVector(m_parameterData, "lteDataBurstModFormatCW1V");

                SetManagedVector(m_parameterData, "lteMbsfnSfConfigV");
                SetManagedVector(m_parameterData, "ltePmchActiveV");
                SetManagedVector(m_parameterData, "ltePmchScaleFactorV");
                SetManagedVector(m_parameterData, "ltePmchModTypeV");
                SetManagedVector(m_parameterData, "lteUserRNTIV");
                SetManagedVector(m_parameterData, "lteUserSpecificRSActiveV");
                SetManagedVector(m_parameterData, "lteUserSpecificRSIncludeV");
                SetManagedVector(m_parameterData, "lteDataBurstScaleFactorUESpecificRSV");
                SetManagedVector(m_parameterData, "lteUserSpecificRSAntennaPortIndexV");
                SetManagedVector(m_parameterData, "lteUserNscidV");
                // PRACH is an uplink-only channel, so downlink forces it off. Writing it
                // explicitly keeps a true value left in the reused table by an uplink run from
                // reaching the engine.
                m_parameterData["ltePRACHActive"] = false;
                // The uplink branch forces this key to false for the same reason, so both branches
                // must keep writing it.
                m_parameterData["lteUseSecondFrameAlloc"] = m_Variables["lteUseSecondFrameAlloc"].Value;
            }
            else  //Uplink
            {
                m_parameterData["ltePuschDftSwap"] = m_Variables["ltePuschDftSwap"].Value;
                m_parameterData["lteEqMethod"] =m_Variables["lteEqMethod"].Value;
                m_parameterData["lteUlSelectedUser"] =m_Variables["lteUlSelectedUser"].Value;
                m_parameterData["ltePUSCHBitVectorSelect"] = m_Variables["ltePUSCHBitVectorSelect"].Value;

                m_parameterData["lteEVMIncludePUCCHRS"] = m_Variables["lteEVMIncludePUCCHRS"].Value;
                m_parameterData["lteEVMIncludePRACH"] = m_Variables["lteEVMIncludePRACH"].Value;
                m_parameterData["lteEVMIncludeSRS"] = m_Variables["lteEVMIncludeSRS"].Value;
                m_parameterData["lteULUserEvmExcludeTranTime"] = m_Variables["lteULUserEvmExcludeTranTime"].Value; 
                
                m_parameterData["ltePUSCHActive"] = m_Variables["ltePUSCHActive"].Value;
                m_parameterData["ltePUCCHActive"] = m_Variables["ltePUCCHActive"].Value;
                m_parameterData["ltePRACHActive"] = m_Variables["ltePRACHActive"].Value;
                m_parameterData["lteSRSActive"] = m_Variables["lteSRSActive"].Value;
                
                // The unboxing casts need Value to be boxed exactly as bool here and int on the
                // next line. Any other boxed type throws InvalidCastException before the engine is
                // configured.
                m_parameterData["lteComputeMagPhaseErr"] = (bool) m_Variables["lteComputeMagPhaseErr"].Value ;
                m_parameterData["lteChannelCondition"] = (int) m_Variables["lteChannelCondition"].Value;
                
                m_parameterData["lteFreqCenter"]=m_Variables["lteFreqCenter"].Value;
                m_parameterData["lteFreqULLow"]=m_Variables["lteFreqULLow"].Value;
                m_parameterData["lteFreqULHigh"]=m_Variables["lteFreqULHigh"].Value;

                SetManagedVector(m_parameterData, "lteULUserCellIDV");
                SetManagedVector(m_parameterData, "lteULUserRntiV");
                SetManagedVector(m_parameterData, "lteULUserSystemFrameNumberV");
                SetManagedVector(m_parameterData, "lteULUserGrpHopV");
                SetManagedVector(m_parameterData, "lteULUserSeqHopV");

                SetManagedVector(m_parameterData, "ltePUSCHUseChannelParamsV");
                SetManagedVector(m_parameterData, "ltePUSCHnDMRS1V");
                SetManagedVector(m_parameterData, "ltePUSCHnDMRS2V");
                SetManagedVector(m_parameterData, "ltePUSCHDeltaSSV");
                SetManagedVector(m_parameterData, "ltePUSCHFreqHoppingV");
                SetManagedVector(m_parameterData, "ltePUSCHFreqHoppingOffsetV");
                SetManagedVector(m_parameterData, "ltePUSCHFreqHoppingNsbV");
                SetManagedVector(m_parameterData, "ltePUSCHSyncSlotModeV");
                SetManagedVector(m_parameterData, "ltePUSCHSyncSlotV");
                SetManagedVector(m_parameterData, "lteDataBurstActiveV");
                SetManagedVector(m_parameterData, "ltePUSCHDmrsAlphaV");
                SetManagedVector(m_parameterData, "ltePUSCHDmrsGroupNumberV");
                SetManagedVector(m_parameterData, "ltePUSCHDmrsSeqNumberV");
                SetManagedVector(m_parameterData, "ltePUSCHDmrsScaleFactorV");
                SetManagedVector(m_parameterData, "ltePUSCHMirroringV");

                SetManagedVector(m_parameterData, "ltePUCCHUseChannelParamsV");
                SetManagedVector(m_parameterData, "ltePUCCHNRB2V");
                SetManagedVector(m_parameterData, "ltePUCCHNCS1V");
                SetManagedVector(m_parameterData, "ltePUCCHDeltaShiftV");
                SetManagedVector(m_parameterData, "ltePUCCHN1V");
                SetManagedVector(m_parameterData, "ltePUCCHN2V");
                SetManagedVector(m_parameterData, "ltePUCCHSyncSlotModeV");
                SetManagedVector(m_parameterData, "ltePUCCHSyncSlotV");
                SetManagedVector(m_parameterData, "ltePUCCHEnabledV");
                SetManagedVector(m_parameterData, "ltePUCCHActiveV");
                SetManagedVector(m_parameterData, "ltePUCCHRBV");
                SetManagedVector(m_parameterData, "ltePUCCHSlotV");
                SetManagedVector(m_parameterData, "ltePUCCHLengthV");
                SetManagedVector(m_parameterData, "ltePUCCHFormatV");
                SetManagedVector(m_parameterData, "ltePUCCHAlphaV");
                SetManagedVector(m_parameterData, "ltePUCCHOSIdxV");
                SetManagedVector(m_parameterData, "ltePUCCHDmrsAlphaV");
                SetManagedVector(m_parameterData, "ltePUCCHDmrsOSIdxV");
                SetManagedVector(m_parameterData, "ltePUCCHDmrsGroupNumberV");
                SetManagedVector(m_parameterData, "ltePUCCHUserAllocV");
                SetManagedVector(m_parameterData, "ltePUCCHScaleFactorV");
                SetManagedVector(m_parameterData, "ltePUCCHDmrsScaleFactorV");
                SetManagedVector(m_parameterData, "lteAutoDetectPUCCHV");
                SetManagedVector(m_parameterData, "lteSRSActiveV");
                SetManagedVector(m_parameterData, "lteSRSSyncSlotModeV");
                SetManagedVector(m_parameterData, "lteSRSSyncSlotV");
                SetManagedVector(m_parameterData, "lteSRSCyclicShiftV");
                SetManagedVector(m_parameterData, "lteSRSBandwidthConfigV");
                SetManagedVector(m_parameterData, "lteSRSBandwidthV");
                SetManagedVector(m_parameterData, "lteSRSSubcarOffsetV");
                SetManagedVector(m_parameterData, "lteSRSHoppingBandwidthV");
                SetManagedVector(m_parameterData, "lteSRSFreqDomainPositionV");
                SetManagedVector(m_parameterData, "lteSRSSubframeConfigV");
                SetManagedVector(m_parameterData, "lteSRSScaleFactorV");
                SetManagedVector(m_parameterData, "lteSRSConfigurationIndexV");
                SetManagedVector(m_parameterData, "ltePRACHActiveV");
                SetManagedVector(m_parameterData, "ltePRACHFirstRBV");
                SetManagedVector(m_parameterData, "ltePRACHConfigIdxV");
                SetManagedVector(m_parameterData, "ltePRACHLogicalRootSeqIdxV");
                SetManagedVector(m_parameterData, "ltePRACHCyclicShiftSetV");
                SetManagedVector(m_parameterData, "ltePRACHCyclicShiftConfigV");
                SetManagedVector(m_parameterData, "ltePRACHPreambleIDV");
                SetManagedVector(m_parameterData, "ltePRACHScaleFactorV");

                m_parameterData["lteSyncMode"] =m_Variables["lteSyncMode"].Value;
                // On uplink this key is always written. On downlink it is written only when
                // HardbopEnable is set, further down.
                m_parameterData["lteManualSyncIndex"] =m_Variables["lteManualSyncIndex"].Value;
                m_parameterData["lteManualSyncFreqOffset"] =m_Variables["lteManualSyncFreqOffset"].Value;

                m_parameterData["lteResamplingRate"]= m_Variables["lteResamplingRate"].Value;

                m_parameterData["lteEnableSoftDemapper"]= m_Variables["lteEnableSoftDemapper"].Value;

                // The second-frame allocation applies only to downlink, so it is forced off here
                // and cannot carry over from a downlink run.
                m_parameterData["lteUseSecondFrameAlloc"] = false;
                
                
            }

            // The settings from here to the TDD block apply to both link directions.
            m_parameterData["lteCpLengthMode"]=m_Variables["lteCpLengthMode"].Value;
            m_parameterData["lteExtendFreqLockRange"]=m_Variables["lteExtendFreqLockRange"].Value;

            m_parameterData["fofdmEqTraining"]=m_Variables["fofdmEqTraining"].Value;
            m_parameterData["lteEqTrainingMovingAvg"] =m_Variables["lteEqTrainingMovingAvg"].Value;
            m_parameterData["lteEqTrainingMovingAvgLength"] =m_Variables["lteEqTrainingMovingAvgLength"].Value;

            m_parameterData["lteSymTimeAdjMode"]=m_Variables["lteSymTimeAdjMode"].Value;
            m_parameterData["fofdmSymTimeAdj"]=m_Variables["fofdmSymTimeAdj"].Value;

            m_parameterData["lteEvmWindowLengthMode"]=m_Variables["lteEvmWindowLengthMode"].Value;
            m_parameterData["lteEvmWindowLengthSamp"]=m_Variables["lteEvmWindowLengthSamp"].Value;
            m_parameterData["ltePowerBoostNormalize"] = m_Variables["ltePowerBoostNormalize"].Value;

            m_parameterData["lteEVMMinimization"] =m_Variables["lteEVMMinimization"].Value;
            m_parameterData["lteEVMMinimizationAmp"] =m_Variables["lteEVMMinimizationAmp"].Value;
            m_parameterData["lteEVMMinimizationTiming"] =m_Variables["lteEVMMinimizationTiming"].Value;
            m_parameterData["lteEVMMinimizationFreq"] =m_Variables["lteEVMMinimizationFreq"].Value;
            m_parameterData["lteEVMMinimizationIQOffset"] =m_Variables["lteEVMMinimizationIQOffset"].Value;
            m_parameterData["lteEVMMinimizationIQImb"] =m_Variables["lteEVMMinimizationIQImb"].Value;
            m_parameterData["lteIqImbEstReceiverMode"] =m_Variables["lteIqImbEstReceiverMode"].Value;

            m_parameterData["lteReportEvmInDb"] =m_Variables["lteReportEvmInDb"].Value;
            m_parameterData["fofdmMirrorFreq"] = m_Variables["fofdmMirrorFreq"].Value;

            // TDD-only keys are written only when m_isTDD is set. For FDD they keep any value
            // already present in the table.
            if (m_isTDD)
		    {
			    m_parameterData["lteTDDLinkAllocation"] =m_Variables["lteTDDLinkAllocation"].Value;
			    m_parameterData["lteTDDSpeSubframe"] =m_Variables["lteTDDSpeSubframe"].Value;
                m_parameterData["lteOppDirectionPresent"] = m_Variables["lteOppDirectionPresent"].Value;
                if (LteLinkDirection == 1) //DL
                {
                    m_parameterData["ltePhichMiDefinition"] = m_Variables["ltePhichMiDefinition"].Value;
                    // This overrides the user's ltePdcchAllocConst from the downlink block, so TDD
                    // downlink always runs with it false.
                    m_parameterData["ltePdcchAllocConst"] = false;
                    // The second-frame burst vectors accompany lteUseSecondFrameAlloc, which only
                    // the downlink branch copies from the user settings.
                    SetManagedVector(m_parameterData, "lteDataBurstSlotSecondFrameV");
                    SetManagedVector(m_parameterData, "lteDataBurstActiveSecondFrameV");
                    SetManagedVector(m_parameterData, "lteDataBurstLengthSecondFrameV");
                    SetManagedVector(m_parameterData, "lteDataBurstEnabledSecondFrameV");
                    SetManagedVector(m_parameterData, "lteDataBurstModFormatSecondFrameV");
                    SetManagedVector(m_parameterData, "lteDataBurstScaleFactorSecondFrameV");
                    SetManagedVector(m_parameterData, "lteDataBurstRBSecondFrameV");
                    SetManagedVector(m_parameterData, "lteDataBurstUserAllocSecondFrameV");
                    SetManagedVector(m_parameterData, "lteDataBurstScaleFactorUESpecificRSSecondFrameV");                     
                }
                else
                {
                    // These uplink TDD vectors cover PRACH and SRS resources that exist only in
                    // TDD frame structures.
                    SetManagedVector(m_parameterData, "ltePRACHSyncResourceV");
                    SetManagedVector(m_parameterData, "lteSRSMaxUpPtsV");
                    SetManagedVector(m_parameterData, "lteSRSNraS1V");  
                    SetManagedVector(m_parameterData, "lteSRSNraS6V"); 
                }

		    }

            // The hardware channel estimator path re-copies lteManualSyncIndex. For uplink this
            // repeats the earlier write with the same value. For downlink it is the only place the
            // key is set.
            if (HardbopEnable)
		    {
                m_parameterData["lteManualSyncIndex"] =m_Variables["lteManualSyncIndex"].Value;
                // The unboxing cast needs lteHwAccMode to be boxed as int, otherwise it throws.
                m_parameterData["lteHwAccMode"] = (int) m_Variables["lteHwAccMode"].Value;
			}
            // m_aborted is tested again because it can change while the table is being filled. An
            // abort at this point skips pushing parameters and starting the engine.
            if ( !m_aborted )
            {
                // Parameters must be pushed before init() so the engine starts with them. Swapping
                // these two calls would start it with the previous set.
                m_noError = BebopInterface.setParameterData( m_parameterData );
                // The speed markers bracket init() and the hardware setup refresh, so the measured
                // span covers exactly those two calls.
                SpeedMarker.Mark("CEVM.MAC.Bebop.Init.Start");
                m_noError = BebopInterface.init();
                // The hardware setup is fetched again after init(), as a fresh copy, because the
                // copy taken at the start predates initialization.
                m_noError = BebopInterface.getHWSetupData( m_hwSetupData, true );// Always get new copy of hw setup data from bebop core
                SpeedMarker.Mark("CEVM.MAC.Bebop.Init.End");
            }


            
        }

        /// <summary>
        /// Initializes the Bebop interface.
        /// </summary>
        protected virtual void InitBebopInterface()
        {
            // With no interface the engine setup is skipped, but the outputs below are still reset
            // and the restart flag is still set.
            if (BebopInterface != null)
                InitBebopInterfaceSub();

            //Reset any output data of Bebop
            m_outputData["fofdmMeasIntOut"] = 0;
            m_outputData["fofdmFreqErr"] = 0.0;
            m_outputData["fofdmIQOffset"] = 0.0;
            m_outputData["fofdmIOffset"] = 0.0;
            m_outputData["fofdmQOffset"] = 0.0;
            m_outputData["fofdmSyncCorr"] = 0.0;
            m_outputData["fofdmCPE"] = 0.0;
            m_outputData["fofdmSymClkErr"] = 0.0;
            m_outputData["fofdmIQGainImb"] = 0.0;
            m_outputData["fofdmIQQuadErr"] = 0.0;
            m_outputData["fofdmIQTimingSkew"] = 0.0;
            m_outputData["fofdmEVM"] = 0.0;
            m_outputData["fofdmEVMPk"] = 0.0;
            // Peak positions are indexes, so these are reset to int zero rather than double.
            m_outputData["fofdmEVMPkIdx"] = 0;
            m_outputData["fofdmEVMSubcarPkIdx"] = 0;
            m_outputData["fofdmDataEVM"] = 0.0;
            m_outputData["fofdmPilotEVM"] = 0.0;
            m_outputData["lte3gppPxschQpskEVM"] = 0.0;
            m_outputData["lte3gppPxschQam16EVM"] = 0.0;
            m_outputData["lte3gppPxschQam64EVM"] = 0.0;
            m_outputData["lte3gppPxschQam256EVM"] = 0.0;
            // Detected values such as CP length mode, cell ID parts and resource length are
            // integer codes or counts and reset to int zero.
            m_outputData["lteDetCpLengthMode"] = 0;
            m_outputData["lteReportedEvmSymTimeAdj"] = 0;
            m_outputData["lteAnalysisStartSlotIdx"] = 0;
            m_outputData["lteDetCellIdSector"] = 0;
            m_outputData["lteDetCellIdGroup"] = 0;
            m_outputData["lteDetCellId"] = 0;
            m_outputData["lteDetResLenInSlots"] = 0;
            m_outputData["lteRSTP"] = 0.0;
            m_outputData["lteOSTP"] = 0.0;
            m_outputData["lteRSRP"] = 0.0;
            m_outputData["lteRSRQ"] = 0.0;
            m_outputData["lteRSSI"] = 0.0;
            m_outputData["ltePowerInTimeDomain"] = 0.0;
            m_outputData["fofdmPreDemodStart"] = 0.0;
            // The measurement vectors are added only when the option is enabled. If they already
            // exist they are kept as they are rather than replaced or cleared.
            if (IsFofdmMeasVEnable)
            {
                AddManagedVectorIfNotExist(m_outputData, "fofdmMeasV");
                AddManagedVectorIfNotExist(m_outputData, "lteMeasIdftLayer0V");
            }

            // The restart flag is set last, after the outputs have been reset, so anything that
            // sees it true also sees cleared results.
            m_isRestarted = true; 
        }


    }
}
