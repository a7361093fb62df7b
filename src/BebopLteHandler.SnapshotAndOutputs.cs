/*
 * Freezes the LTE analysis settings into a keyed snapshot, passes the captured complex samples to
 * the Bebop interface, reconciles which optional result vectors exist in the output dictionary,
 * and scores uplink in-band emissions against their limits. UpdateSnapshot writes property values
 * into m_parameterDataSnapshot under string keys. The link direction (1 for downlink, any other
 * value for uplink) and the TDD flag choose which groups of keys are written. SetInputData fills
 * the shared m_inputVector from m_Variables and hands it over unless m_aborted is set.
 * ApplyBebopOutputs adds placeholder vectors to m_outputData or removes entries from it, depending
 * on direction and the current measurement, while CalcInBandEmissionsResult is static and works
 * only on the vectors and numbers passed in.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;  //needed for unmanaged DLL support
using System.Windows.Forms;

using Agilent.SA.Dsp;

namespace Agilent.SA.MAC
{
    #region BebopLteHandler

    public partial class BebopLteHandler : BebopHandlerBase, IDisposable
    {
        /// <summary>
        /// Updates the snapshot of input data for the current acquisition.
        /// </summary>
        private void UpdateSnapshot()
        {
            // update non-list parameters here
            // update data source once here so that it won't be changed if it get changed during burst meas.
            m_parameterDataSnapshot["fofdmSmpFreq"] = FofdmSmpFreq;
            // These cell and bandwidth settings are written on every call, whatever the link
            // direction or duplex mode.
            m_parameterDataSnapshot["lteLinkDirection"] = LteLinkDirection;
            m_parameterDataSnapshot["lteTransmissionBW"] = LteTransmissionBW;
            m_parameterDataSnapshot["lteSyncType"] = LteSyncType;
            m_parameterDataSnapshot["lteCellId"] = LteCellId;
            m_parameterDataSnapshot["lteCellIdMode"] = LteCellIdMode;

            // Interval and offset are stored in both slot and symbol forms; this method passes
            // both through without choosing between them.
            m_parameterDataSnapshot["lteMeasIntInSlots"] = LteMeasIntInSlots;
            m_parameterDataSnapshot["lteMeasIntInSymbols"] = LteMeasIntInSymbols;
            m_parameterDataSnapshot["lteMeasOffsetInSlots"] = LteMeasOffsetInSlots;
            m_parameterDataSnapshot["lteMeasOffsetInSymbols"] = LteMeasOffsetInSymbols;
            m_parameterDataSnapshot["lteResLenInSlots"] = LteResLenInSlots;
            m_parameterDataSnapshot["lteAnalysisBoundary"] = LteAnalysisBoundary;

            m_parameterDataSnapshot["lteRbAutoDetectMode"] = LteRbAutoDetectMode;
            m_parameterDataSnapshot["lteAutoDetectPowerLevels"] = LteAutoDetectPowerLevels;
            m_parameterDataSnapshot["lteAutoDetectPowerLevelsInPwrMode"] = LteAutoDetectPowerLevelsInPwrMode;
            // The key name here differs from the property that supplies it, so whatever reads
            // "ltePwrBstAuto" gets the control-channel level auto-detect setting; renaming either
            // side must keep that pairing.
            m_parameterDataSnapshot["ltePwrBstAuto"] = LteAutoDetectCtrlChannelLevels;

            m_parameterDataSnapshot["lteEVMIncludeInactive"] = LteEVMIncludeInactive;
            
            // Data-burst analysis and these EVM inclusion flags are stored for both directions,
            // unlike the downlink-only EVM flags further down.
            m_parameterDataSnapshot["lteUseDataBurstAnalysis"] = LteUseDataBurstAnalysis;
            m_parameterDataSnapshot["lteUseMcFilt"] = LteUseMcFilt;
            m_parameterDataSnapshot["lteEVMIncludePXSCH"] = LteEVMIncludePXSCH;
            m_parameterDataSnapshot["lteEVMIncludePXCCH"] = LteEVMIncludePXCCH;
            m_parameterDataSnapshot["lteEVMIncludeRS"] = LteEVMIncludeRS;

            // list parameters
            CopyParamData("lteDataBurstEnabledV");
            // List-valued parameters are copied by passing their key name to CopyParamData rather
            // than by assigning a property, so the string alone ties the entry to its source and
            // to its consumers.
            CopyParamData("lteDataBurstScaleFactorV");
            CopyParamData("lteDataBurstLengthV");
            CopyParamData("lteDataBurstRBV");
            CopyParamData("lteDataBurstSlotV");
            CopyParamData("lteDataBurstModFormatV");
            CopyParamData("lteDataBurstUserAllocV");

            // LteM specific parameters
            m_parameterDataSnapshot["lteMTCAnalysis"] = LteEmtcAnalysis;
            m_parameterDataSnapshot["lteCEMode"] = LteCeMode;
            m_parameterDataSnapshot["lteAbsoluteSubframeNumber"] = LteEmtcAbsSubframeNum;
            m_parameterDataSnapshot["evmIncludeMPDCCH"] = LteMpdcchEvmIncluded;

            //Control Channel parameters
            if (LteLinkDirection == 1) //Downlink
            {
                // Only downlink writes the MPDCCH start symbol, its list parameters, antenna port
                // and PBCH repetition flag; this method removes no keys, so it does not clear
                // entries written by an earlier run in the other direction.
                m_parameterDataSnapshot["lteMPDCCHStartSymbol"] = LteMpdcchStartSymbolNum;
                m_parameterDataSnapshot["ltePDSCHNabs"] = LtePdschTxSpan;

                CopyParamData("lteMPDCCHActiveFlagV");
                CopyParamData("lteMPDCCHNarrowbandV");
                CopyParamData("lteMPDCCHNumPRBPairsV");
                CopyParamData("lteMPDCCHTransmissionTypeV");
                CopyParamData("lteMPDCCHRBAssignmentV");
                CopyParamData("lteMPDCCHDMRSScramblingSeqInitV");

                m_parameterDataSnapshot["lteMPDCCHAntennaPortNumber"] = LteMpdcchAntennaPortNumber;
                m_parameterDataSnapshot["ltePBCHRepetitionActive"] = LtePbchRepetitionActive;
            }
            else //Uplink
            {
                // Uplink stores its transmission span under its own key, so the downlink and
                // uplink spans never share an entry.
                m_parameterDataSnapshot["ltePUSCHNabs"] = LtePuschTxSpan;
            }

            // Same condition as the test above; any value other than 1, not only 2, takes the
            // uplink branch.
            if (LteLinkDirection == 1) //DL
            {
                m_parameterDataSnapshot["lteRaRntiRangeMinVal"] = LteRaRntiRangeMinVal;
                m_parameterDataSnapshot["lteRaRntiRangeMaxVal"] = LteRaRntiRangeMaxVal;
                m_parameterDataSnapshot["lteTpcRntiRangeMinVal"] = LteTpcRntiRangeMinVal;
                m_parameterDataSnapshot["lteTpcRntiRangeMaxVal"] = LteTpcRntiRangeMaxVal;

                m_parameterDataSnapshot["ltePilotPRS"] = LtePilotPRS;  //from PN menu but also used for Synchronization

                m_parameterDataSnapshot["lteNumTxAntenna"] = LteNumTxAntenna;
                m_parameterDataSnapshot["lteAntennaPort"] = LteAntennaPort;
                m_parameterDataSnapshot["lteUseAntenna"] = LteUseAntenna;

                m_parameterDataSnapshot["lteIncludeInactivePaths"] = LteIncludeInactivePaths;
                m_parameterDataSnapshot["lteAntennaDetThresholdDb"] = LteAntennaDetThresholdDb;
                m_parameterDataSnapshot["lteSyncSigAntennaPort"] = LteSyncSigAntennaPort;

                m_parameterDataSnapshot["ltePDSCHCellSpecificRatio"] = LtePDSCHCellSpecificRatio;
                m_parameterDataSnapshot["lteDciDetectInclude"] = LteDciDetectInclude;

                m_parameterDataSnapshot["ltePBCHBitVectorSelect"] = LtePBCHBitVectorSelect;
                m_parameterDataSnapshot["ltePCFICHBitVectorSelect"] = LtePCFICHBitVectorSelect;
                m_parameterDataSnapshot["ltePDCCHBitVectorSelect"] = LtePDCCHBitVectorSelect;
                m_parameterDataSnapshot["ltePDSCHBitVectorSelect"] = LtePDSCHBitVectorSelect;

                m_parameterDataSnapshot["lteMIMODecoding"] = LteMIMODecoding;
                m_parameterDataSnapshot["lteMIMOAnalysis"] = LteMIMOAnalysis;
                m_parameterDataSnapshot["lteNormalizeEqChanFreqResp"] = LteNormalizeEqChanFreqResp;

                m_parameterDataSnapshot["lteEVMIncludePSCH"] = LteEVMIncludePSCH;
                m_parameterDataSnapshot["lteEVMIncludeSSCH"] = LteEVMIncludeSSCH;
                m_parameterDataSnapshot["lteEVMIncludePBCH"] = LteEVMIncludePBCH;
                m_parameterDataSnapshot["lteEVMIncludePCFICH"] = LteEVMIncludePCFICH;
                m_parameterDataSnapshot["lteEVMIncludePHICH"] = LteEVMIncludePHICH;

                m_parameterDataSnapshot["ltePSCHScaleFactor"] = LtePSCHScaleFactor;
                m_parameterDataSnapshot["lteSSCHScaleFactor"] = LteSSCHScaleFactor;
                m_parameterDataSnapshot["ltePBCHScaleFactor"] = LtePBCHScaleFactor;
                m_parameterDataSnapshot["ltePCFICHScaleFactor"] = LtePCFICHScaleFactor;
                m_parameterDataSnapshot["lteDLRSScaleFactor"] = LteDLRSScaleFactor;

                m_parameterDataSnapshot["ltePDCCHScaleFactor"] = LtePDCCHScaleFactor;
                m_parameterDataSnapshot["ltePDCCHScaleFactorIncr"] = LtePDCCHScaleFactorIncr;
                m_parameterDataSnapshot["ltePDCCHAllocAutoDetect"] = LtePDCCHAllocAutoDetect;
                m_parameterDataSnapshot["ltePdcchAllocConst"] = LtePdcchAllocConst;
                CopyParamData("ltePDCCHSymbolsPerSlotV");

                m_parameterDataSnapshot["ltePHICHScaleFactor"] = LtePHICHScaleFactor;
                m_parameterDataSnapshot["ltePHICHScaleFactorIncr"] = LtePHICHScaleFactorIncr;
                m_parameterDataSnapshot["ltePHICHDespread"] = LtePHICHDespread;
                m_parameterDataSnapshot["ltePhichAlloc"] = LtePhichAlloc;
                m_parameterDataSnapshot["ltePhichDurationMode"] = LtePhichDurationMode;
                m_parameterDataSnapshot["ltepowerBoostRoundingFlag"] = LtepowerBoostRoundingFlag;

                m_parameterDataSnapshot["lteUsePerAntennaEPRE"] = LteUsePerAntennaEPRE;

                m_parameterDataSnapshot["ltePositioningRsActive"] = LtePositioningRsActive;
                m_parameterDataSnapshot["lteEvmIncludePositioningRs"] = LteEvmIncludePositioningRs;
                m_parameterDataSnapshot["ltePositioningRsScaleFactor"] = LtePositioningRsScaleFactor;
                m_parameterDataSnapshot["ltePositioningRsBandwidth"] = LtePositioningRsBandwidth;
                m_parameterDataSnapshot["ltePositioningRsConfigIndex"] = LtePositioningRsConfigIndex;
                m_parameterDataSnapshot["ltePositioningRsNumSubframes"] = LtePositioningRsNumSubframes;

                m_parameterDataSnapshot["lteMbsfnActive"] = LteMbsfnActive;
                m_parameterDataSnapshot["lteMbsfnAreaId"] = LteMbsfnAreaId;
                m_parameterDataSnapshot["lteNonMbsfnRegionLength"] = LteNonMbsfnRegionLength;
                m_parameterDataSnapshot["lteMbsfnRSScaleFactor"] = LteMbsfnRSScaleFactor;
                m_parameterDataSnapshot["lteEvmIncludeMBSFNRS"] = LteEvmIncludeMBSFNRS;
                m_parameterDataSnapshot["lteEvmIncludePMCH"] = LteEvmIncludePMCH;
                m_parameterDataSnapshot["lteAntennaElementSpacing"] = LteAntennaElementSpacing;
                m_parameterDataSnapshot["lteNumElementsPerAntennaGroup"] = LteNumElementsPerAntennaGroup;

                m_parameterDataSnapshot["lteUseUESpecificRS"] = LteUseUESpecificRS;
                m_parameterDataSnapshot["lteCellRSCompForUERS"] = LteCellRSCompForUERS;

                CopyParamData("lteDataBurstPrecodingV");
                CopyParamData("lteDataBurstNumLayersV");
                CopyParamData("lteDataBurstCodewordsV");
                CopyParamData("lteDataBurstCDDV");
                CopyParamData("lteDataBurstCodebookIdxV");
                CopyParamData("lteDataBurstScaleFactorCW1V");
                CopyParamData("lteDataBurstModFormatCW1V");

                CopyParamData("lteDataBurstCW0EnabledV");
                CopyParamData("lteDataBurstCW1EnabledV");
                CopyParamData("lteDataBurstLayer1EnabledV");
                CopyParamData("lteDataBurstLayer2EnabledV");
                CopyParamData("lteDataBurstLayer3EnabledV");

                CopyParamData("lteMbsfnSfConfigV");

                CopyParamData("ltePmchActiveV");
                CopyParamData("ltePmchScaleFactorV");
                CopyParamData("ltePmchModTypeV");

                CopyParamData("lteUserRNTIV");
                CopyParamData("lteUserSpecificRSActiveV");
                CopyParamData("lteUserSpecificRSIncludeV");
                CopyParamData("lteDataBurstScaleFactorUESpecificRSV");
                CopyParamData("lteUserSpecificRSAntennaPortIndexV");
                CopyParamData("lteUserNscidV");

                // PRACH is forced off for downlink, and the uplink branch forces
                // lteUseSecondFrameAlloc off; because each branch also writes the other's key,
                // both keys always hold a value that fits the current direction.
                m_parameterDataSnapshot["ltePRACHActive"] = false;
                m_parameterDataSnapshot["lteUseSecondFrameAlloc"] = LteUseSecondFrameAlloc;
            }
            else //Uplink
            {
                m_parameterDataSnapshot["lteULHalfSubcarShift"] = LteULHalfSubcarShift;
                m_parameterDataSnapshot["ltePuschDftSwap"] = LtePuschDftSwap;

                m_parameterDataSnapshot["lteEqMethod"] = LteEqMethod;
                m_parameterDataSnapshot["lteUlSelectedUser"] = LteUlSelectedUser;
                m_parameterDataSnapshot["ltePUSCHBitVectorSelect"] = LtePUSCHBitVectorSelect;

                m_parameterDataSnapshot["lteEVMIncludePUCCHRS"] = LteEVMIncludePUCCHRS;
                m_parameterDataSnapshot["lteEVMIncludePRACH"] = LteEVMIncludePRACH;
                m_parameterDataSnapshot["lteEVMIncludeSRS"] = LteEVMIncludeSRS;
                m_parameterDataSnapshot["lteULUserEvmExcludeTranTime"] = LteULUserEvmExcludeTranTime;
                

                // The scalar ltePRACHActive set here and the list ltePRACHActiveV copied below are
                // separate keys and are both stored.
                m_parameterDataSnapshot["ltePUSCHActive"] = LtePUSCHActive;
                m_parameterDataSnapshot["ltePUCCHActive"] = LtePUCCHActive;
                m_parameterDataSnapshot["ltePRACHActive"] = LtePRACHActive;
                m_parameterDataSnapshot["lteSRSActive"] = LteSRSActive;
                m_parameterDataSnapshot["lteComputeMagPhaseErr"] = LteComputeMagPhaseErr;

                // The per-user, PUSCH, PUCCH, SRS and PRACH list groups are all copied whenever
                // the link is uplink, whether or not the matching channel flag above is on.
                CopyParamData("lteULUserCellIDV");
                CopyParamData("lteULUserRntiV");
                CopyParamData("lteULUserSystemFrameNumberV");
                CopyParamData("lteULUserGrpHopV");
                CopyParamData("lteULUserSeqHopV");

                CopyParamData("ltePUSCHUseChannelParamsV");
                CopyParamData("ltePUSCHnDMRS1V");
                CopyParamData("ltePUSCHnDMRS2V");
                CopyParamData("ltePUSCHDeltaSSV");
                CopyParamData("ltePUSCHFreqHoppingV");
                CopyParamData("ltePUSCHFreqHoppingOffsetV");
                CopyParamData("ltePUSCHFreqHoppingNsbV");
                CopyParamData("ltePUSCHSyncSlotModeV");
                CopyParamData("ltePUSCHSyncSlotV");
                CopyParamData("lteDataBurstActiveV");
                CopyParamData("ltePUSCHDmrsAlphaV");
                CopyParamData("ltePUSCHDmrsGroupNumberV");
                CopyParamData("ltePUSCHDmrsSeqNumberV");
                CopyParamData("ltePUSCHDmrsScaleFactorV");
                CopyParamData("ltePUSCHMirroringV");

                CopyParamData("ltePUCCHUseChannelParamsV");
                CopyParamData("ltePUCCHNRB2V");
                CopyParamData("ltePUCCHNCS1V");
                CopyParamData("ltePUCCHDeltaShiftV");
                CopyParamData("ltePUCCHN1V");
                CopyParamData("ltePUCCHN2V");
                CopyParamData("ltePUCCHSyncSlotModeV");
                CopyParamData("ltePUCCHSyncSlotV");
                CopyParamData("ltePUCCHEnabledV");
                CopyParamData("ltePUCCHActiveV");
                CopyParamData("ltePUCCHLengthV");
                CopyParamData("ltePUCCHRBV");
                CopyParamData("ltePUCCHSlotV");
                CopyParamData("ltePUCCHFormatV");
                CopyParamData("ltePUCCHAlphaV");
                CopyParamData("ltePUCCHOSIdxV");
                CopyParamData("ltePUCCHDmrsAlphaV");
                CopyParamData("ltePUCCHDmrsOSIdxV");
                CopyParamData("ltePUCCHDmrsGroupNumberV");
                CopyParamData("ltePUCCHUserAllocV");
                CopyParamData("ltePUCCHScaleFactorV");
                CopyParamData("ltePUCCHDmrsScaleFactorV");
                CopyParamData("lteAutoDetectPUCCHV");

                CopyParamData("lteSRSActiveV");
                CopyParamData("lteSRSSyncSlotModeV");
                CopyParamData("lteSRSSyncSlotV");
                CopyParamData("lteSRSCyclicShiftV");
                CopyParamData("lteSRSBandwidthConfigV");
                CopyParamData("lteSRSBandwidthV");
                CopyParamData("lteSRSSubcarOffsetV");
                CopyParamData("lteSRSHoppingBandwidthV");
                CopyParamData("lteSRSFreqDomainPositionV");
                CopyParamData("lteSRSSubframeConfigV");
                CopyParamData("lteSRSScaleFactorV");
                CopyParamData("lteSRSConfigurationIndexV");

                CopyParamData("ltePRACHActiveV");
                CopyParamData("ltePRACHFirstRBV");
                CopyParamData("ltePRACHConfigIdxV");
                CopyParamData("ltePRACHLogicalRootSeqIdxV");
                CopyParamData("ltePRACHCyclicShiftSetV");
                CopyParamData("ltePRACHCyclicShiftConfigV");
                CopyParamData("ltePRACHPreambleIDV");
                CopyParamData("ltePRACHScaleFactorV");

                // Sync mode, manual sync, resampling and soft-demapper settings are written only
                // for uplink.
                m_parameterDataSnapshot["lteSyncMode"] = LteSyncMode;
                m_parameterDataSnapshot["lteManualSyncIndex"] = LteManualSyncIndex;
                m_parameterDataSnapshot["lteManualSyncFreqOffset"] = LteManualSyncFreqOffset;
                m_parameterDataSnapshot["lteResamplingRate"] = LteResamplingRate;
                m_parameterDataSnapshot["lteEnableSoftDemapper"] = LteEnableSoftDemapper;

                // Counterpart of the downlink branch forcing ltePRACHActive to false.
                m_parameterDataSnapshot["lteUseSecondFrameAlloc"] = false;
            }

            // From here on the settings apply to both directions again.
            m_parameterDataSnapshot["lteCpLengthMode"] = LteCpLengthMode;
            m_parameterDataSnapshot["lteExtendFreqLockRange"] = LteExtendFreqLockRange;

            m_parameterDataSnapshot["fofdmEqTraining"] = FofdmEqTraining;
            m_parameterDataSnapshot["lteEqTrainingMovingAvg"] = LteEqTrainingMovingAvg;
            m_parameterDataSnapshot["lteEqTrainingMovingAvgLength"] = LteEqTrainingMovingAvgLength;
            m_parameterDataSnapshot["lteSymTimeAdjMode"] = LteSymTimeAdjMode;
            m_parameterDataSnapshot["fofdmSymTimeAdj"] = FofdmSymTimeAdj;

            m_parameterDataSnapshot["lteEvmWindowLengthMode"] = LteEvmWindowLengthMode;
            m_parameterDataSnapshot["lteEvmWindowLengthSamp"] = LteEvmWindowLengthSamp;
            m_parameterDataSnapshot["ltePowerBoostNormalize"] = LtePowerBoostNormalize;

            m_parameterDataSnapshot["lteEVMMinimization"] = LteEVMMinimization;
            m_parameterDataSnapshot["lteEVMMinimizationAmp"] = LteEVMMinimizationAmp;
            m_parameterDataSnapshot["lteEVMMinimizationTiming"] = LteEVMMinimizationTiming;
            m_parameterDataSnapshot["lteEVMMinimizationFreq"] = LteEVMMinimizationFreq;
            m_parameterDataSnapshot["lteEVMMinimizationIQOffset"] = LteEVMMinimizationIQOffset;
            m_parameterDataSnapshot["lteEVMMinimizationIQImb"] = LteEVMMinimizationIQImb;
            m_parameterDataSnapshot["lteIqImbEstReceiverMode"] = LteIqImbEstReceiverMode;

            m_parameterDataSnapshot["lteReportEvmInDb"] = LteReportEvmInDb;

            m_parameterDataSnapshot["fofdmMirrorFreq"] = FofdmMirrorFreq;  //for PcFreq in case of Uplink

            // The TDD frame-allocation keys are written only under TDD; for FDD this method
            // neither writes nor removes them.
            if (m_isTDD)
            {
                m_parameterDataSnapshot["lteTDDLinkAllocation"] = LteTDDLinkAllocation;
                m_parameterDataSnapshot["lteTDDSpeSubframe"] = LteTDDSpeSubframe;
                m_parameterDataSnapshot["lteOppDirectionPresent"] = LteOppDirectionPresent;

                if (LteLinkDirection == 1) //DL
                {
                    m_parameterDataSnapshot["ltePhichMiDefinition"] = LtePhichMiDefinition;

                    // The downlink second-frame burst lists are copied only under TDD, while
                    // lteUseSecondFrameAlloc itself is written for downlink in every duplex mode.
                    CopyParamData("lteDataBurstSlotSecondFrameV");
                    CopyParamData("lteDataBurstActiveSecondFrameV");
                    CopyParamData("lteDataBurstLengthSecondFrameV");
                    CopyParamData("lteDataBurstEnabledSecondFrameV");
                    CopyParamData("lteDataBurstModFormatSecondFrameV");
                    CopyParamData("lteDataBurstScaleFactorSecondFrameV");
                    CopyParamData("lteDataBurstRBSecondFrameV");

                    CopyParamData("lteDataBurstUserAllocSecondFrameV");
                    CopyParamData("lteDataBurstScaleFactorUESpecificRSSecondFrameV");
                }
                else //Uplink
                {
                    // Uplink TDD adds four more PRACH and SRS lists.
                    CopyParamData("ltePRACHSyncResourceV");
                    CopyParamData("lteSRSMaxUpPtsV");
                    CopyParamData("lteSRSNraS1V");
                    CopyParamData("lteSRSNraS6V");
                }
            }

            // The hardware-acceleration mode is written only when HardbopEnable is true. After it
            // is turned off, the flag is written as false and the last mode remains in the snapshot.
            if (HardbopEnable)
            {
                m_parameterDataSnapshot["HardbopEnable"] = HardbopEnable;
                m_parameterDataSnapshot["lteHwAccMode"] = LteHwAccMode;
            }
            else
            {
                m_parameterDataSnapshot["HardbopEnable"] = false;
            }
        }

        /// <summary>
        /// Converts V input data to affinity for bebop.
        /// </summary>
        protected void SetInputData()
        {
            // The three fields of the shared m_inputVector are overwritten on every call, so it
            // describes only the latest acquisition.
            m_inputVector.Data = m_Variables["InputData"].Value;
            m_inputVector.Type = "Complex";
            // Length counts scalar values, two per complex sample: 1024 acquisition points give a
            // Length of 2048.
            m_inputVector.Length = (int)m_Variables["AcquisitionPoints"].Value * 2;
            var boxedInput = (object)m_inputVector;//box it manually to prevent the below unnecessary boxing to occur a second time
            // When the acquisition was aborted the vector is still filled but nothing is sent, and
            // m_noError keeps its previous value.
            if (!m_aborted)
            {
                // m_noError takes the result of setInputData for the input named
                // "variableSampledV".
                m_noError = BebopInterface.setInputData("variableSampledV", boxedInput);
            }
        }

        /// <summary>
        /// Applies the acquisition results from bebop back to the MeasScience class/app.
        /// </summary>
        protected virtual void ApplyBebopOutputs()
        {
            // Downlink drops the per-slot 2D equalizer entry, while uplink keeps any existing one.
            if (LteLinkDirection == 1)    //DL
            {
                RemoveEntryIfExist(m_outputData, "lteEqFreqPerSlotV2D");
            }
            else
            {
                // An existing uplink entry is left untouched; only a missing one is replaced with
                // an empty 2D vector, so the key is present after every uplink call.
                if (!m_outputData.ContainsKey("lteEqFreqPerSlotV2D"))
                {
                    var lteEqFreqPerSlotV2D = new Bebop.Managed2DVector();
                    // A zero-length float array with Length 0 marks an empty result rather than a
                    // null one.
                    lteEqFreqPerSlotV2D.Data = new float[0];
                    lteEqFreqPerSlotV2D.Length = 0;

                    m_outputData["lteEqFreqPerSlotV2D"] = lteEqFreqPerSlotV2D;
                }
            }

            // The four per-RB vectors are kept only for uplink EVM; any other direction or
            // measurement removes them, so after this method they are absent from m_outputData in
            // those cases.
            if (LteLinkDirection == 2 && m_currentMeas == LteMeasType.EVM)  //2 = Uplink.  Currently only the EVM measurement computes UL InbandTestLimit
            {
                AddManagedVectorIfNotExist(m_outputData, "ltePwrPerRBLayer0V");
                AddManagedVectorIfNotExist(m_outputData, "lteInbandEmissionsTestLimitPerRBLayer0V");
                AddManagedVectorIfNotExist(m_outputData, "lteChanTypePerRBLayer0V");
                AddManagedVectorIfNotExist(m_outputData, "lteSpectrumFlatnessTestLimitV");
            }
            else
            {
                RemoveEntryIfExist(m_outputData, "ltePwrPerRBLayer0V");
                RemoveEntryIfExist(m_outputData, "lteInbandEmissionsTestLimitPerRBLayer0V");
                RemoveEntryIfExist(m_outputData, "lteChanTypePerRBLayer0V");
                RemoveEntryIfExist(m_outputData, "lteSpectrumFlatnessTestLimitV");
            }
        }

        #region UL Test result
        /// <summary>
        /// Decides pass or fail for uplink in-band emissions and reports the margin in dB with the
        /// slot and RB where it occurs. All three vectors are read as a slot-major grid of numRBs
        /// values per slot, each starting at its own DataStartIndex, and only cells that
        /// IsUlInactive accepts take part. On pass the margin is the smallest limit-to-emission
        /// ratio, negated; on fail it is the largest emission-to-limit ratio.
        /// </summary>
        internal static bool CalcInBandEmissionsResult(Bebop.ManagedVector eInBandEmissionsV, Bebop.ManagedVector eInBandLimitsV,
            Bebop.ManagedVector eChanTypeV, int transmissionBW, bool prachActive, bool isTdd, int measOffsetInSlots, int analysisStartSlotIdx,
            out double marginInDB, out int marginAtSlot, out int marginAtRB)
        {
            // A missing vector yields the invalid result: NaN margin, -999 for both positions, and
            // false.
            if (eInBandEmissionsV == null || eInBandLimitsV == null || eChanTypeV == null)
            {
                marginInDB = double.NaN;
                marginAtSlot = -999;
                marginAtRB = -999;

                return false;
            }

            // A Data payload that is not a float array makes the cast yield null, which the next
            // check turns into the same invalid result.
            var emissionsData = eInBandEmissionsV.Data as float[];
            var limitsData = eInBandLimitsV.Data as float[];
            var chanTypeData = eChanTypeV.Data as float[];

            // The emissions vector's Length sets the grid size; the limits and channel-type
            // vectors must have exactly the same Length.
            int vSize = eInBandEmissionsV.Length;

            if (emissionsData == null || limitsData == null || chanTypeData == null || eInBandLimitsV.Length != vSize || eChanTypeV.Length != vSize)
            {
                marginInDB = double.NaN;
                marginAtSlot = -999;
                marginAtRB = -999;

                return false;
            }

            // numSlots uses integer division, so a trailing partial slot is ignored: if NumberOfRB
            // returns 100, a Length of 310 gives 3 slots and 10 values go unread.
            int numRBs = NumberOfRB(transmissionBW);
            int numSlots = vSize / numRBs;

            // Each vector may start at a different index within its array, so every lookup adds
            // its own offset.
            int eInBandEmissionsOffset = eInBandEmissionsV.DataStartIndex;
            int eInBandLimitsOffset = eInBandLimitsV.DataStartIndex;
            int eChanTypeOffset = eChanTypeV.DataStartIndex;

            int measureOffsetInSlot = measOffsetInSlots;
            int analysisStartSlotNum = analysisStartSlotIdx;

            bool pass = true;

            // The outputs start at 0; if no cell has both a positive limit and a positive
            // emission, the method reports 0 dB at slot 0, RB 0.
            marginInDB = 0;
            marginAtRB = 0;
            marginAtSlot = 0;

            for (int i = 0; i < numSlots; i++)
            {
                for (int j = 0; j < numRBs; j++)
                {
                    // Cell (i, j) is element i*numRBs + j: with 50 RBs, slot 2, RB 7 is element
                    // 107 past each vector's start. The channel type is stored as a float and
                    // truncated to int before the test.
                    if (IsUlInactive((int)chanTypeData[eChanTypeOffset + i * numRBs + j]))    //0=sounding RS, 1=inactive regions
                    {
                        //if limit > 0 and actual emission > limit
                        if (limitsData[eInBandLimitsOffset + i * numRBs + j] > 0 && emissionsData[eInBandEmissionsOffset + i * numRBs + j] > limitsData[eInBandLimitsOffset + i * numRBs + j])
                        {
                            // One exceedance is enough to fail; a cell whose limit is 0 or below
                            // can never fail. The break leaves the RB loop, and the check after it
                            // leaves the slot loop.
                            pass = false;
                            break;
                        }
                    }
                }

                if (!pass) break;
            }

            // Both branches rescan the whole grid, since the first scan stops at the first failure
            // and tracks no margin.
            if (pass)
            {
                //if the test is passed, then find the min margin.  
                //note the margin data could be inf because the limit could be 0
                //or when the actual emission is 0
                for (int i = 0; i < numSlots; i++)
                {
                    for (int j = 0; j < numRBs; j++)
                    {
                        if (IsUlInactive((int)chanTypeData[eChanTypeOffset + i * numRBs + j]))    //0=sounding RS, 1=inactive regions
                        {
                            var limit = limitsData[eInBandLimitsOffset + i * numRBs + j];
                            var emission = emissionsData[eInBandEmissionsOffset + i * numRBs + j];

                            // Cells with a zero limit or zero emission are skipped, so neither a
                            // zero denominator nor the log of zero enters the margin.
                            if (limit > 0 && emission > 0)  //limit could be 0 if inband emissions are minimum, actual emission could be 0.  
                            {
                                // A margin within 1e-14 of zero counts as not yet set, so the
                                // first qualifying cell seeds the margin and its position; a cell
                                // whose own ratio is exactly 1 (0 dB) also leaves it unset, and
                                // the next qualifying cell replaces it.
                                if (Math.Abs(marginInDB) < 1e-14)
                                {
                                    // Example: a limit of 0.001 and an emission of 0.0001 give
                                    // 10*log10(10) = 10 dB of headroom.
                                    marginInDB = 10 * Math.Log10(limit / emission);
                                    marginAtRB = j;
                                    // The grid index is shifted to an absolute slot: grid slot 3
                                    // with an analysis start of 2 and a measurement offset of 10
                                    // is reported as slot 15.
                                    marginAtSlot = i + analysisStartSlotNum + measureOffsetInSlot;
                                }
                                else
                                {
                                    // Keeping the smallest limit/emission ratio finds the cell
                                    // closest to its limit.
                                    if ((10 * Math.Log10(limit / emission)) < marginInDB)
                                    {
                                        marginInDB = 10 * Math.Log10(limit / emission);
                                        marginAtRB = j;
                                        marginAtSlot = i + analysisStartSlotNum + measureOffsetInSlot;
                                    }
                                }
                            }
                        }
                    }
                }

                // Headroom is reported as a negative number, so the 10 dB example above is
                // returned as -10 dB; a passing result therefore always has a margin of zero or
                // below.
                marginInDB = -marginInDB;   //per specification
            }
            else   //if a test fails, then find the max margin (largest over limit)
            {
                for (int i = 0; i < numSlots; i++)
                {
                    for (int j = 0; j < numRBs; j++)
                    {
                        if (IsUlInactive((int)chanTypeData[eChanTypeOffset + i * numRBs + j]))    //0=sounding RS, 1=inactive regions
                        {
                            var limit = limitsData[eInBandLimitsOffset + i * numRBs + j];
                            var emission = emissionsData[eInBandEmissionsOffset + i * numRBs + j];

                            //note the margin value could still be 0 even in this case if limit == 0.
                            if (limit > 0 && emission > 0)  //limit could be 0 if inband emissions are minimum, actual emission could be 0.  
                            {
                                // Same seeding rule as the passing branch, with the ratio inverted
                                // so that exceeding the limit gives a positive value.
                                if (Math.Abs(marginInDB) < 1e-14)
                                {
                                    // Example: an emission of 0.002 over a limit of 0.001 gives
                                    // about 3.01 dB over the limit.
                                    marginInDB = 10 * Math.Log10(emission / limit);
                                    marginAtRB = j;
                                    marginAtSlot = i + analysisStartSlotNum + measureOffsetInSlot;
                                }
                                else
                                {
                                    // Keeping the largest ratio reports the worst exceedance,
                                    // which may be at a different cell than the one that stopped
                                    // the first scan.
                                    if ((10 * Math.Log10(emission / limit)) > marginInDB)
                                    {
                                        marginInDB = 10 * Math.Log10(emission / limit);
                                        marginAtRB = j;
                                        marginAtSlot = i + analysisStartSlotNum + measureOffsetInSlot;
                                    }
                                }
                            }
                        }   //end if IsUlInactive
                    }   //end RB loop
                }   //end slot loop
            }

            // The return value is decided only by the first scan; the margin scans never change
            // it.
            return pass;
        }
        #endregion
    }

    #endregion
}
