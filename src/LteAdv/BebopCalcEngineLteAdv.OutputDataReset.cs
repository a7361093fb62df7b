using System;
using System.Collections;
using System.Collections.Generic;

using Agilent.SA.GpsaTypes;

namespace Agilent.SA.MAC.LteAdv
{
    /// <summary>
    /// Engineering code for implementing Calculation for LteAdv measurements
    /// </summary>
    public partial class BebopCalcEngineLteAdv : Msr.BebopCalcEngine
    {
        /// <summary>
        /// Resets the output table before each measurement: seeds scalar results with zero or
        /// default values and binds empty vector slots only for the traces and tables that are
        /// active. The table must arrive without the scalar keys added here, because Hashtable.Add
        /// throws ArgumentException on a duplicate key; the vector slots are set with the indexer,
        /// which overwrites, so those keys may already be present.
        /// </summary>
        protected virtual void ResetOutPutDataSpecial(Hashtable bebopOutputData)
        {
            // output parameters
            bebopOutputData.Add("fofdmIOffset", 0.0);             // I offset carrier feed through (i.e. LO feed through)
            bebopOutputData.Add("fofdmQOffset", 0.0);             // Q offset carrier feed through (i.e. LO feed through)

            bebopOutputData.Add("lte3gppPxschQpskEVM", 0.0);             // RMS EVM of the px channel that is modulated with QPSK
            bebopOutputData.Add("lte3gppPxschQam16EVM", 0.0);            // RMS EVM of the px channel that is modulated with 16-QAM
            bebopOutputData.Add("lte3gppPxschQam64EVM", 0.0);            // RMS EVM of the px channel that is modulated with 64-QAM
            bebopOutputData.Add("lte3gppPxschQam256EVM", 0.0);           // RMS EVM of the px channel that is modulated with 256-QAM

            // Detected Cyclic Prefix length mode
            bebopOutputData.Add("lteDetCpLengthMode", 0);

            // Symbols Time Adjustment for EVM calculation reported is in the slot structure
            //After transmission some symbols have different durations than what is specified by the standard.
            //In such cases the analysis symbol timing doesn't match with the transmitted, causing increased EVM.
            //To overcome this the analysis symbol timing is adjusted to match with the transmitted.
            
            bebopOutputData.Add("lteReportedEvmSymTimeAdj", 0);   

            bebopOutputData.Add("lteDetCellIdGroup", 0);             // Detected Cell ID Group
            bebopOutputData.Add("lteDetCellId", 0);                 // Detected Cell ID

            bebopOutputData.Add("lteRSTP", 0.0);                    // Detected Received Signal Total Power (only Common RS symbols are used in the computation)
            bebopOutputData.Add("lteOSTP", 0.0);                    // Detected Received Signal Total Power (all OFDM symbols used in the computation)
            bebopOutputData.Add("lteRSRP", 0.0);                    // Detected Reference Signal Received Power
            bebopOutputData.Add("lteRSRQ", 0.0);                    // Detected Reference Signal Received Quality
            bebopOutputData.Add("lteRSSI", 0.0);                    // Detected Received Signal Strength Indicator
            bebopOutputData.Add("ltePilotPRS", 0.0);                        // Detected Positioning Reference Signal (PRS)
            bebopOutputData.Add("lteSyncType", 0.0);                        // Detected Link Direction Type

            // The pass/fail results start at 1, not 0, so a measurement that never fills them
            // reports whatever 1 means to the reader of this table rather than the zero default
            // the other scalars get.
            bebopOutputData.Add("InBandEmissionPassFail", 1);           // result of the in-band emission test
            //lint -e437
            bebopOutputData.Add("InBandEmissionMargin", 0.0);               // in-band emission margin (negative means pass, positive means fail)
            //lint +e437
            bebopOutputData.Add("InBandEmissionSlot", 0);                       // slot number at which the worst in-band emission margin occurred
            bebopOutputData.Add("InBandEmissionRB", 0);                          // resource block at which the worst in-band emission margin occurred
            
            // Seeded to 1 for the same reason as InBandEmissionPassFail; the margin, slot and
            // subcarrier slots below start at 0.
            bebopOutputData.Add("SpectralFlatnessPassFail", 1);     // result of the spectral flatness test
            //lint -e437
            bebopOutputData.Add("SpectralFlatnessMargin", 0.0);             // spectral flatness margin (negative means pass, positive means fail)
            //lint +e437
            bebopOutputData.Add("SpectralFlatnessSlot", 0);                     // slot number at which the worst spectral flatness margin occurred
            bebopOutputData.Add("SpectralFlatnessSC", 0);                        // subcarrier number at which the worst spectral flatness margin occurred

            bebopOutputData.Add("fofdmMeasIntOut", 0);        // start location in measured bitarray for fFrameSlotMeasData

            bebopOutputData.Add("lteAnalysisStartSlotIdx", 0);                  // Symbol analysis start slot index (mainly for LTE capture data. It should be 0 for all other cases)
            bebopOutputData.Add("lteDetCellIdSector", 0);                           // Detected Cell ID Sector     (detcellid part - detcellidgroup * 3)
            bebopOutputData.Add("lteDetResLenInSlots", 0);                          // Detected Res Cap Len in No of Slots (2 Slots = 1 Subframe)

            // Vector slots keep a backing array but start with Length 0 and zero rows and columns,
            // so a reader sees an empty result until the engine fills it, while the array can be
            // reused from one measurement to the next.
            bebopOutputData["lteEqFreqPerSlotV2D"] = new Bebop.Managed2DVector() {Data = PerSlotEqChanFreqRespV2D, Type = "Real", Rows = 0, Cols = 0, Length = 0, DataStartIndex = 0};         // DL Per Slot Equalizer Channel Freq Response 2D vector
            bebopOutputData["lteChanTypePerRBLayer0V"] = new Bebop.ManagedVector() {Data = ChanTypePerRBLayer0VTemp, Length = 0};        // DL Channel type for each RB for Layer 0
            bebopOutputData["lteInbandEmissionsPwrPerRBLayer0V"] = new Bebop.ManagedVector() {Data = InBandEmissionV, Length = 0}; // DL Inband Emission per RB for Layer 0
            bebopOutputData["ltePwrPerRBLayer0V"] = new Bebop.ManagedVector() {Data = PwrPerRBLayer0V, Length = 0};              // DL Power per RB for Layer 0
            bebopOutputData["lteInbandEmissionsTestLimitPerRBLayer0V"] = new Bebop.ManagedVector() {Data = InBandEmissionLimitV, Length = 0};   // Inband Emissions Test Limit Per RB for Layer 0 
            bebopOutputData["lteSpectrumFlatnessTestLimitV"] = new Bebop.ManagedVector() {Data = SpectrumFlatnessTestLimitV, Length = 0};      // Spectrum Flatness Test Limit  

            // The carrier status starts as NoError; any error bits have to be set later by the
            // calculation itself.
            bebopOutputData.Add("CarrierErrorStatus", Msr.ErrorStatusBits.NoError);

            // The parameter must be present and hold a LinkDirection, because the unboxing cast
            // throws if the key is missing or holds another type. Any value other than Downlink
            // takes the uplink branch.
            bool isDownlink = ((LinkDirection) ParameterData["lteLinkDirection"] == LinkDirection.Downlink);
            if (isDownlink)
            {
                if (IsChanTypeNeeded)
                {
                    // The same key is set again under IsDlDecodeInfoTableActive with the same
                    // backing array; the indexer overwrites, so having both flags set is harmless.
                    bebopOutputData["lteChanTypeLayer0V"] = new Bebop.ManagedVector() {Data = FofdmModFmtTemp, Length = 0}; // Downlink Channel type for each RE for Layer 0
                }
                if (IsIqMeasTraceActive || IsIqMeasTimeTraceActive)
                {
                    bebopOutputData["fofdmMeasV"] = new Bebop.ManagedVector() {Data = IqMeas, Length = 0};            // DL Measured IQ 
                }
                if (IsIqRefTraceActive || IsIqRefTimeTraceActive)
                {
                    bebopOutputData["fofdmRefV"] = new Bebop.ManagedVector() {Data = IqRef, Length = 0};                // DL Reference IQ
                }
                if (IsErrorVectorSpectrumTraceActive || IsErrorVectorTimeTraceActive || IsRmsErrorVectorSpectrumTraceActive || IsRmsErrorVectorTimeTraceActive)
                {
                    bebopOutputData["fofdmErrVectV"] = new Bebop.ManagedVector() {Data = ErrorVectorV, Length = 0};     // DL Error Vector
                }
                if (IsConstellationNeeded)
                {
                    // Constellation, frame summary and decode slots get a fresh zero-length array
                    // instead of a reused buffer, so they hold no data from the last run.
                    bebopOutputData["fofdmStatePosV"] = new Bebop.ManagedVector() {Data = new float[0], Length = 0};    //constellation data
                }
                // The scalars in this block use Add, so none of them may already be in the table.
                // lteRSPower, lteRSNumRb and lteRefPower are also added by the RB error block
                // below, which is why that block runs only when this one does not.
                if (IsFrameSummaryTraceActive)
                {

                    // frame summary data for DownLink
                    bebopOutputData.Add("lteRefPower", 0.0);
                    bebopOutputData.Add("ltePSCHEVM", 0.0);
                    bebopOutputData.Add("ltePSCHPower", 0.0);
                    bebopOutputData.Add("ltePSCHNumRb", 0.0);
                    bebopOutputData.Add("lteSSCHEVM", 0.0);
                    bebopOutputData.Add("lteSSCHPower", 0.0);
                    bebopOutputData.Add("lteSSCHNumRb", 0.0);
                    bebopOutputData.Add("ltePBCHEVM", 0.0);
                    bebopOutputData.Add("ltePBCHPower", 0.0);
                    bebopOutputData.Add("ltePBCHNumRb", 0.0);
                    bebopOutputData.Add("ltePCFICHEVM", 0.0);
                    bebopOutputData.Add("ltePCFICHPower", 0.0);
                    bebopOutputData.Add("ltePCFICHNumRb", 0.0);
                    bebopOutputData.Add("ltePHICHEVM", 0.0);
                    bebopOutputData.Add("ltePHICHPower", 0.0);
                    bebopOutputData.Add("ltePHICHNumRb", 0.0);
                    bebopOutputData.Add("ltePXCCHEVM", 0.0);
                    bebopOutputData.Add("ltePXCCHPower", 0.0);
                    bebopOutputData.Add("ltePXCCHNumRb", 0.0);
                    bebopOutputData.Add("ltePUCCHRSEVM", 0.0);
                    bebopOutputData.Add("ltePUCCHRSPower", 0.0);
                    bebopOutputData.Add("ltePUCCHRSNumRb", 0.0);
                    bebopOutputData.Add("ltePRACHEVM", 0.0);
                    bebopOutputData.Add("ltePRACHPower", 0.0);
                    bebopOutputData.Add("ltePRACHNumRb", 0.0);
                    bebopOutputData.Add("ltePositioningRSEVM", 0.0);
                    bebopOutputData.Add("ltePositioningRSPower", 0.0);
                    bebopOutputData.Add("ltePositioningRSNumRb", 0.0);
                    bebopOutputData.Add("lteMBSFNRSEVM", 0.0);
                    bebopOutputData.Add("lteMBSFNRSPower", 0.0);
                    bebopOutputData.Add("lteMBSFNRSNumRb", 0.0);
                    bebopOutputData.Add("ltePMCHEVM", 0.0);
                    bebopOutputData.Add("ltePMCHPower", 0.0);
                    bebopOutputData.Add("ltePMCHNumRb", 0.0);
                    bebopOutputData.Add("ltePMCHDetectedModType", 0);
                    bebopOutputData.Add("lteCSIRSEVM", 0.0);
                    bebopOutputData.Add("lteCSIRSPower", 0.0);
                    bebopOutputData.Add("lteCSIRSNumRb", 0.0);

                    bebopOutputData.Add("lteInactiveEVM", 0.0);
                    bebopOutputData.Add("lteRSPower", 0.0);
                    bebopOutputData.Add("lteRSNumRb", 0.0);

                    bebopOutputData.Add("lteMPDCCHEVM", 0.0);
                    bebopOutputData.Add("lteMPDCCHRSEVM", 0.0);
                    bebopOutputData.Add("lteMPDCCHPower", 0.0);
                    bebopOutputData.Add("lteMPDCCHRSPower", 0.0);

                    bebopOutputData["lteEvmPerUserV"] = new Bebop.ManagedVector() {Data = new float[0], Length = 0};       // Per UE EVM as used in printing LTE Frame Summary Table
                    bebopOutputData["lteEvmPerUESpecificRSV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // Per UE RS EVM as used in printing LTE Frame Summary Table of TM7 and TM8 for RS EVM as well
                    bebopOutputData["lteEvmPerUserLayer0V"] = new Bebop.ManagedVector() {Data = new float[0], Length = 0}; // Per UE EVM for Layer 0 as used in printing LTE Frame Summary Table
                    // This line writes the same key as the line before it; the indexer overwrites,
                    // so the slot ends up as one empty vector.
                    bebopOutputData["lteEvmPerUserLayer0V"] = new Bebop.ManagedVector() {Data = new float[0], Length = 0}; // Per UE EVM for Layer 0 as used in printing LTE Frame Summary Table
                    bebopOutputData["ltePwrPerUESpecificRSV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // Per UE RS Power as used in printing LTE Frame Summary Table of TM7 and TM8 for RS EVM as well
                    bebopOutputData["ltePowerPerUserLayer0V"] = new Bebop.ManagedVector() {Data = new float[0], Length = 0}; // Per UE Power for Layer 0 as used in printing LTE Frame Summary Table
                    bebopOutputData["lteModFormatPerUserV"] = new Bebop.ManagedVector() {Data = new float[0], Length = 0}; // DL Measured Modulation Format per User as displayed in LTE Frame Summary
                    bebopOutputData["lteModFormatPerUserLayer0V"] = new Bebop.ManagedVector() {Data = new float[0], Length = 0}; // DL Measured Modulation Format per User as displayed in LTE Frame Summary
                    bebopOutputData["lteNumRbPerUserV"] = new Bebop.ManagedVector() {Data = new float[0], Length = 0}; // Number of RBs allocated for each UE, as displayed in LTE Frame Summary
                    bebopOutputData["lteNumRbPerUESpecificRSV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // Number of RBs allocated for UE RS, as displayed in LTE Frame Summary
                    bebopOutputData["lteNumRbPerUserLayer0V"] = new Bebop.ManagedVector() {Data = new float[0], Length = 0}; // Number of RBs allocated for each UE Layer 0, as displayed in LTE Frame Summary
                    bebopOutputData["ltedetPucchFormatPerSlotV"] = new Bebop.ManagedVector() {Data = new float[0], Length = 0}; // DL: Measured PUCCH Format for slot 0..19

                    bebopOutputData["lteDetSIB1BRRepetitionNumPerFrameV"] = new Bebop.ManagedVector() {Data = new float[0], Length = 0}; // Number of SIB1-BR repetitions per frame
                }
                // These per-user slots are also needed when auto-detected values are cached for
                // copying to manual setup, so they are created even without the frame summary
                // trace.
                if (IsFrameSummaryTraceActive || IsCopyAutoToManualVectorsCached)
                {
                    // more frame summary data for DownLink
                    bebopOutputData["ltePowerPerUserV"] = new Bebop.ManagedVector() {Data = new float[0], Length = 0};                // DL Per User Power
                    bebopOutputData["lteRntiPerUserV"] = new Bebop.ManagedVector() {Data = new float[0], Length = 0};                 // DL RNTI Per User
                    bebopOutputData["LteDetectedPrecodingPerUserV"] = new Bebop.ManagedVector() {Data = new float[0], Length = 0};    // Detected Pre Coding Per UE
                    bebopOutputData["LteDetectedNumLayersPerUserV"] = new Bebop.ManagedVector() {Data = new float[0], Length = 0};    // Detected #of Layers Per UE
                    bebopOutputData["lteDetActivePerUESpecificRSV"] = new Bebop.ManagedVector() {Data = new float[0], Length = 0};    // Active Indication Per UE RS
                    bebopOutputData["LteDetectedRNTIPerUserV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 };    // RNTI Per UE determined from UE-RS 
                }
                // Any MIMO view needs the path count and the detected antenna list, so these
                // shared slots are created once for all of them.
                if (IsMimoInfoTableActive || IsMimoEqChFreqRespActive || IsMimoEqChFreqRespDiffActive || IsMimoEqImplsRespActive || IsMimoCTEActive)
                {
                    bebopOutputData["lteIncludeInactivePaths"] = false; // Check to include inactive paths for Equalizer Matrixes
                    bebopOutputData["lteNumInputChannels"] = 0.0; // Total number of input channels (paths)
                    bebopOutputData["lteDetAntennaV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // Antenna detected for each input antenna
                }
                if (IsMimoInfoTableActive)
                {
                    bebopOutputData["lteReportEvmInDb"] = false; // Check to output EVM results in Db
                    bebopOutputData["ltePowerPerAntennaV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // Power measured for each input antenna
                    bebopOutputData["lteTimingOffsetPerAntennaV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // Timing offset per input path
                    bebopOutputData["ltePhaseOffsetPerAntennaV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // Phase offset per input path
                    bebopOutputData["lteFreqOffsetPerAntennaV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // Frequency Offset per input path
                    bebopOutputData["lteSymClkOffsetPerAntennaV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // Symbol clock timing interval offset relative to signal - per input path
                    bebopOutputData["lteRSEvmPerAntennaV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // RS EVM  for each input antenna
                    bebopOutputData["lteCpePerAntennaV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // Common Phase error for each input antenna
                    bebopOutputData["lteIQGainImbV"] = new Bebop.ManagedVector { Data = new float[0], Length = 0 }; // Per antenna IQ GainImbalance measured in signals capture after removing equalizer effects
                    bebopOutputData["lteIQQuadErrV"] = new Bebop.ManagedVector { Data = new float[0], Length = 0 }; // Per antenna IQ QuadratureError measured in signals capture after removing equalizer effects
                    bebopOutputData["lteIQTimingSkewV"] = new Bebop.ManagedVector { Data = new float[0], Length = 0 }; // Per antenna IQ Timing Skew measured in signals capture after removing equalizer effects
                }
                if (IsMimoEqChFreqRespActive)
                {
                    bebopOutputData["lteChanEstPerAntennaV2D"] = new Bebop.Managed2DVector() { Data = new float[0], Type = "Real", Rows = 0, Cols = 0, Length = 0, DataStartIndex = 0 }; // Channel Estimate for each antenna
                }
                if (IsMimoEqChFreqRespDiffActive)
                {
                    bebopOutputData["lteChanEstDiffPerAntennaV2D"] = new Bebop.Managed2DVector() { Data = new float[0], Type = "Real", Rows = 0, Cols = 0, Length = 0, DataStartIndex = 0 }; // Channel Estimate difference spectrum for each antenna
                }
                if (IsMimoEqImplsRespActive)
                {
                    // Unlike the other MIMO 2D slots, the impulse response keeps its backing
                    // array, ChanEstImpPerAntennaInstV2D.
                    bebopOutputData["lteChanEstImpPerAntennaV2D"] = new Bebop.Managed2DVector() { Data = ChanEstImpPerAntennaInstV2D, Type = "Real", Rows = 0, Cols = 0, Length = 0, DataStartIndex = 0 }; // Channel Estimate for each antenna in time domain
                }
                if (IsMimoCTEActive)
                {
                    bebopOutputData["lteCpePerAntennaV2D"] = new Bebop.Managed2DVector() { Data = new float[0], Type = "Real", Rows = 0, Cols = 0, Length = 0, DataStartIndex = 0 }; // Common phase error (post-equalized) for each antenna
                }
                // One equalizer slot, backed by EqChanFreqRespInstV, serves the averaged,
                // instantaneous and per-slot frequency response traces.
                if (IsEqChanFreqRespActive || IsEqChanFreqRespInstActive || IsPerSlotEqChanFreqRespActive)
                {
                    bebopOutputData["fofdmEqChanFreqV"] = new Bebop.ManagedVector() {Data = EqChanFreqRespInstV, Length = 0}; // DL Equalizer Channel Estimate (used to normalize the data symbols)
                }
                if (IsEqChanFreqRespDiffActive || IsEqChanFreqRespDiffInstActive)
                {
                    bebopOutputData["lteEqChanFreqDiffV"] = new Bebop.ManagedVector() {Data = EqChanFreqRespDiffInstV, Length = 0}; // DL Equalizer Channel Estimate amplitude differences between symbols and subcarriers
                }
                if (IsEqImpulseResponseActive)
                {
                    bebopOutputData["fofdmEqImpV"] = new Bebop.ManagedVector() {Data = EqImpulseResponseInstV, Length = 0}; // DL Equalizer Impulse Response
                }
                if (IsCTEActive)
                {
                    bebopOutputData["fofdmCPEV"] = new Bebop.ManagedVector() {Data = CpeV, Length = 0}; // DL Common Phase Error estimate
                }
                if (IsFreqErrPerSlotActive)
                {
                    bebopOutputData["lteFreqErrPerSlotV"] = new Bebop.ManagedVector() {Data = FreqErrPerSlotV, Length = 0}; // DL Frequency Error per Slot
                }
                if (IsDLRbErrorPowerSpectrum1Active || IsDLRbErrorPowerTime1Active || IsDLRbErrorMagSpectrum1Active || IsDLRbErrorMagTime1Active)
                {
                    // These three keys are added here only when the frame summary block did not
                    // already add them; calling Add a second time would throw.
                    if (!IsFrameSummaryTraceActive)
                    {
                        bebopOutputData.Add("lteRSPower", 0.0);
                        bebopOutputData.Add("lteRSNumRb", 0.0);
                        bebopOutputData.Add("lteRefPower", 0.0);
                    }
                }
                if (IsDLRbErrorMagSpectrum1Active || IsDLRbErrorMagTime1Active)
                {
                    bebopOutputData["lteEvmPerRBLayer0V"] = new Bebop.ManagedVector() {Data = RbErrorMagV, Length = 0};  // DL Magnitude Error per RB for Layer 0
                }
                if (IsDlDecodeInfoTableActive)
                {
                    // Remove comes before Add so this key can be reseeded even if it is already in
                    // the table. Remove does nothing when the key is absent. The other decode
                    // scalars are added without this step, so they must not be present.
                    bebopOutputData.Remove("lteNumDecodedFrames");
                    bebopOutputData.Add("lteNumDecodedFrames", 0);
                    bebopOutputData.Add("lteNumDecodedSlots", 0);
                    bebopOutputData.Add("lteMaxDecodedPhich", 0);
                    bebopOutputData.Add("lteMaxDecodedPdcch", 0);
                    bebopOutputData.Add("lteMaxDecodedPhichPerSF", 0);
                    bebopOutputData.Add("lteMaxDecodedPdcchPerSF", 0);

                    // The same key and backing array as the IsChanTypeNeeded slot; set here too so
                    // decode tables get channel types even when that flag is off.
                    bebopOutputData["lteChanTypeLayer0V"] = new Bebop.ManagedVector() {Data = FofdmModFmtTemp, Length = 0}; // DL Channel Type for each RE for all layers.
                    bebopOutputData["lteDetNumTxAntennaPerFrameV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL Number of TX Antenna Ports (determined)
                    bebopOutputData["lteDetTransmissionBWPerFrameV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL Base System Bandwidth
                    bebopOutputData["lteDetPhichAllocPerFrameV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PHICH Allocation
                    bebopOutputData["lteDetPhichDurationModePerFrameV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PHICH Duration Mode
                    bebopOutputData["lteDetSystemFrameNumberPerFrameV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL System Frame Numbers
                    bebopOutputData["lteDetNumPDCCHSymPerSlotV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL Number of PDCCH Symbols per slot
                    bebopOutputData["lteDetPdcchRntiV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH RNTI
                    bebopOutputData["lteDetPdcchPayloadLenV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH Payload Size
                    bebopOutputData["lteDetPdcchCceAggLevV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL Aggregation Level per PDCCH Candidate
                    bebopOutputData["lteDetPdcchCceOffsetV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH CCE Offset
                    bebopOutputData["lteDetPdcchDciFormatV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH DCI Format
                    bebopOutputData["lteDetPdcchRbAssignTypeV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH RB allocation Type
                    bebopOutputData["lteDetPdcchRbAssignWord0V"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH Resource block assignment word 0
                    bebopOutputData["lteDetPdcchRbAssignWord1V"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH Resource block assignment word 1
                    bebopOutputData["lteDetPdcchTb1ModCodingV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH Transport Block 1 Modulation
                    bebopOutputData["lteDetPdcchTb1NewDataV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH Transport Block 1 New Data Indicator
                    bebopOutputData["lteDetPdcchTb1RedundVerV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH Transport Block 1 Redundancy Version
                    bebopOutputData["lteDetPdcchTb2ModCodingV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH Transport Block 2 Modulation
                    bebopOutputData["lteDetPdcchTb2NewDataV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH Transport Block 2 New Data
                    bebopOutputData["lteDetPdcchTb2RedundVerV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH Transport Block 2 Redundancy Version
                    bebopOutputData["lteDetPdcchHarqProcessV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH HARQ Process
                    bebopOutputData["lteDetPdcchTPCV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH Transmit Power Control
                    bebopOutputData["lteDetPdcchFmt3TPCWord0V"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH DCI Format 3 Bit Block
                    bebopOutputData["lteDetPdcchFmt3TPCWord1V"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH DCI Format 3 Bit Block
                    bebopOutputData["lteDetPdcchUlCyclicShiftV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH Uplink DMRS Cyclic Shift
                    bebopOutputData["lteDetPdcchTddAssignIndexV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH TDD Downlink Assignment Index
                    bebopOutputData["lteDetPdcchUlCqiRequestV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH Uplink CQI Request
                    bebopOutputData["lteDetPdcchTPMIV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH Precoding Information
                    bebopOutputData["lteDetPdcchFmtSpecificFlagV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH Format Specific Flag
                    bebopOutputData["lteDetPdcchNumPrbV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH Number of PDSCH Resource Blocks
                    bebopOutputData["lteDetPdcchTb1TbsV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH Transport Block 1 Size
                    bebopOutputData["lteDetPdcchTb2TbsV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH Transport Block 2 Size
                    bebopOutputData["lteDetPdcchTb1CrcV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH Transport Block 1 CRC result
                    bebopOutputData["lteDetPdcchTb2CrcV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH Transport Block 2 CRC result
                    bebopOutputData["lteDetPdcchTb1PwrPaDbV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH Estimated Transport Block 1 PA 
                    bebopOutputData["lteDetPdcchTb2PwrPaDbV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH Estimated Transport Block 2 PA 
                    bebopOutputData["lteDetPdcchPwrBoostDbV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH Transport Block Power Estimates in dB
                    bebopOutputData["lteDetPdcchScramblingIdentityV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH Format 2B Scrambling Identity
                    bebopOutputData["lteDetPdcchCarrierIndicatorV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH Format 2A Carrier Indicator
                    bebopOutputData["lteDetPdcchSrsRequestV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH SRS Request
                    bebopOutputData["lteDetPdcchResourceAllocTypeV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PDCCH Resource allocation header
                    bebopOutputData["lteDetPhichAckNackV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL PHICH ACK/NACK Indication
                }
                if (IsCopyAutoToManualVectorsCached)
                {
                    bebopOutputData["LteDetectedNumCodewordsPerUserV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // Number of CWs detected per user
                    bebopOutputData["LteDetectedCDDPerUserV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL, CDD mode, detected per user
                    bebopOutputData["LteDetectedCodebookIdxPerUserV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL, Codebook PMI per User. Decoded per user
                    bebopOutputData["LteDetectedCW0EnabledPerUserV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL, Indicates if CW0 is enabled based on PDCCHs decoded per user
                    bebopOutputData["LteDetectedCW1EnabledPerUserV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL, Indicates if CW1 is enabled based on PDCCHs decoded per user
                    bebopOutputData["LteDetectedNumAllocsPerUserV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL, Number of detected slot allocations for each user
                    bebopOutputData["LteDetectedRbStartPerAllocV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL, Detected RB start for each (user, slot)pair  
                    bebopOutputData["LteDetectedRbEndPerAllocV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL, Detected RB end for each (user, slot) pair
                    bebopOutputData["LteDetectedSlotStartPerAllocV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL, Detected slot start (by index) for each (user, slot pair)	
                    bebopOutputData["LteDetectedSlotEndPerAllocV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL, Detected slot end (by index) for each (user, slot) pair
                    bebopOutputData["LteDetectedModTypePerAllocV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL, Detected Modulation type for each (user,slot,CW) combination
                    bebopOutputData["LteDetectedCW1ModTypePerAllocV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL, Detected Modulation type for each (user,slot,CW) combination
                    bebopOutputData["LteDetectedPowerPerAllocV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL, Power per (user, slot pair) computed by summing 
                    bebopOutputData["LteDetectedPowerCW1PerAllocV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL, Power per (user, slot, CW1 pair) computed by summing 
                    bebopOutputData["LteDetectedFrameIndexPerAllocV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL, Frame Number per (user, slot) pair
                    bebopOutputData["lteDetUserSpecificRSPowerV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL, RS power per user
                    bebopOutputData["lteDetUserSpecificRSAntennaPortIndexV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL, Detected antenna port per UE used to reconstruct user specific RS in TM 7, 8, 9.
                    bebopOutputData["lteDetNscidV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL, Scrambling Code per (user,slot) pair		
                    bebopOutputData["lteDetPmchActiveV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL, PMCH is active or not
                    bebopOutputData["lteDetPmchModTypeV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL, PMCH modulation type (16QAM or QPSK)
                }
                if (IsUERSWeightsActive)
                {
                    // This flag is seeded to true, unlike the other booleans in this method, which
                    // start false.
                    bebopOutputData.Add("lteCellRSCompDoneForUERS",true);
                    bebopOutputData["lteNumLayersPerUESpecificRSV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // DL, number of layers for each pilot symbol
                    bebopOutputData["lteEqPointsPerUESpecificRSLayer0V"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // Layer 0 Freq Resp NB Vector
                    bebopOutputData["lteLocUESpecificRSLayer0V"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // Layer 0, Location wgrt to physical RB vector
                    bebopOutputData["lteValueUESpecificRSInput0Layer0V"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // Layer 0, Input 0 complex NB vector
                    bebopOutputData["lteRBEqPointsPerUESpecificRSLayer0V"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // Layer 0 Freq Resp RB Vector
                    bebopOutputData["lteRBLocUESpecificRSLayer0V"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // Layer 0 Freq Resp RB Vector
                    bebopOutputData["lteRBValueUESpecificRSInput0Layer0V"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // Layer 0, Input 0 Freq Resp RB Vector
                    bebopOutputData["lteUserValueUESpecificRSInput0Layer0V"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // Layer 0, Input 0 Freq Resp Quartered Vector by Users
                }
                if (IsDecodedSymbolTableActive)
                {
                    // Added with Add, so this key must not already be in the table. The uplink
                    // branch adds the same key, but only one of the two branches runs.
                    bebopOutputData.Add("lteMaxNumDecodedSymsPerSFCW0", 0);

                    bebopOutputData["lteDecodedChanTypeCW0V"] = new Bebop.ManagedVector() { Data = DecodedChanTypeCW0VTemp, Length = 0 }; // DL Decoded Codeword Channel Type 0
                    bebopOutputData["lteDecodedCodelenCW0V"] = new Bebop.ManagedVector() { Data = DecodedCodelenCW0V, Length = 0 }; // DL Decoded Codeword Length 0
                    // Decoded bits are packed and not LSB-first; readers of this slot must unpack
                    // them the same way.
                    bebopOutputData["lteDecodedSymCW0BV"] = new Bebop.ManagedBitVector() { Data = DecodedSymCW0BV, Length = 0, IsLSB = false, IsPacked = true }; // DL Decoded Codeword 0
                }
                if (IsSymbolTableActive)
                {
                    bebopOutputData["lteSymLayer0BV"] = new Bebop.ManagedBitVector() { Data = SymLayer0BV, Length = 0, IsLSB = false, IsPacked = true }; // DL Transmitter Symbols
                }
            }
            else
            {
                // This read happens only on the uplink path, and it throws if ltePRACHActive is
                // missing or is not a bool.
                bool prachActive = (bool) ParameterData["ltePRACHActive"];

                if (IsChanTypeNeeded)
                {
                    bebopOutputData["lteChanTypeLayer0V"] = new Bebop.ManagedVector() {Data = FofdmModFmtTemp, Length = 0}; // UL Channel type for each RE for Layer 0  
                }
                if (IsIqMeasTraceActive || IsIqMeasTimeTraceActive)
                {
                    // With PRACH active, measured IQ goes to the generic fofdmMeasV slot.
                    // Otherwise it goes to the layer 0 IDFT slot. Both slots share the IqMeas
                    // buffer.
                    if(prachActive)
                    {
                        bebopOutputData["fofdmMeasV"] = new Bebop.ManagedVector() {Data = IqMeas, Length = 0}; // UL Measured IQ
                    }
                    else
                    {
                        bebopOutputData["lteMeasIdftLayer0V"] = new Bebop.ManagedVector() { Data = IqMeas, Length = 0 }; // UL Measured IQ for Layer 0
                    }
                }
                if (IsIqRefTraceActive || IsIqRefTimeTraceActive)
                {
                    if(prachActive)
                    {
                        bebopOutputData["fofdmRefV"] = new Bebop.ManagedVector() {Data = IqRef, Length = 0}; // UL Reference IQ
                    }
                    else
                    {
                        bebopOutputData["lteRefIdftV"] = new Bebop.ManagedVector() { Data = IqRef, Length = 0 }; // UL Reference IQ
                    }
                }
                if (IsIqFreqMeasTraceActive)
                {
                    // This can overwrite the fofdmMeasV slot set just above with a
                    // frequency-domain buffer, IqFreqMeas. When both flags are set and PRACH is
                    // active, the frequency-domain slot is the one that stays.
                    bebopOutputData["fofdmMeasV"] = new Bebop.ManagedVector() { Data = IqFreqMeas, Length = 0 }; // UL Measured IQ
                }
                if (IsIqFreqRefTraceActive)
                {
                    // Like fofdmMeasV above, this can replace the fofdmRefV slot with the
                    // IqFreqRef buffer. When both flags are set and PRACH is active, the
                    // frequency-domain slot is the one that stays.
                    bebopOutputData["fofdmRefV"] = new Bebop.ManagedVector() { Data = IqFreqRef, Length = 0 }; // UL Reference IQ
                }
                if (IsErrorVectorSpectrumTraceActive || IsErrorVectorTimeTraceActive || IsRmsErrorVectorTimeTraceActive || IsRmsErrorVectorSpectrumTraceActive)
                {
                    bebopOutputData["fofdmErrVectV"] = new Bebop.ManagedVector() {Data = ErrorVectorV, Length = 0}; // UL Error Vector
                }
                if (IsConstellationNeeded)
                {
                    bebopOutputData["fofdmStatePosV"] = new Bebop.ManagedVector() {Data = new float[0], Length = 0}; // constellation data
                }
                // The uplink frame summary uses Add in the same way as the downlink one, and its
                // three shared keys are guarded the same way in the RB error block below.
                if (IsFrameSummaryTraceActive)
                {
                    // frame summary data for UpLink
                    bebopOutputData.Add("lteRefPower", 0.0);
                    bebopOutputData.Add("ltePXCCHEVM", 0.0);
                    bebopOutputData.Add("ltePXCCHPower", 0.0);
                    bebopOutputData.Add("ltePXCCHNumRb", 0.0);
                    bebopOutputData.Add("ltePUCCHRSEVM", 0.0);
                    bebopOutputData.Add("ltePUCCHRSPower", 0.0);
                    bebopOutputData.Add("ltePUCCHRSNumRb", 0.0);
                    bebopOutputData.Add("ltePRACHEVM", 0.0);
                    bebopOutputData.Add("ltePRACHPower", 0.0);
                    bebopOutputData.Add("ltePRACHNumRb", 0.0);
                    bebopOutputData.Add("lteSRSEVM", 0.0);
                    bebopOutputData.Add("lteSRSPower", 0.0);
                    bebopOutputData.Add("lteSRSNumRb", 0.0);

                    bebopOutputData.Add("lteInactiveEVM", 0.0);
                    bebopOutputData.Add("lteRSPower", 0.0);
                    bebopOutputData.Add("lteRSNumRb", 0.0);

                    bebopOutputData["lteEvmPerUserV"] = new Bebop.ManagedVector() {Data = new float[0], Length = 0}; // UL Measured EVM per User as displayed in LTE Frame Summary
                    bebopOutputData["ltePowerPerUserV"] = new Bebop.ManagedVector() {Data = new float[0], Length = 0}; // UL Measured Power per User as displayed in LTE Frame Summary
                    bebopOutputData["lteModFormatPerUserV"] = new Bebop.ManagedVector() {Data = new float[0], Length = 0}; // UL Measured Modulation Format per User as displayed in LTE Frame Summary
                    bebopOutputData["lteNumRbPerUserV"] = new Bebop.ManagedVector() {Data = new float[0], Length = 0}; // Number of Resource blocks allocated per User, as displayed in LTE Frame Summary
                    bebopOutputData["ltedetPucchFormatPerSlotV"] = new Bebop.ManagedVector() {Data = new float[0], Length = 0}; // UL: Measured PUCCH Format for slot 0..19
                }
                if (IsUlDecodeInfoTableActive)
                {
                    // As on the downlink path, lteNumDecodedFrames is removed before it is added
                    // so it can be reseeded even if already present.
                    bebopOutputData.Remove("lteNumDecodedFrames");
                    bebopOutputData.Add("lteNumDecodedFrames", 0);
                    bebopOutputData.Add("lteMaxDecodedPucch", 0);
                    bebopOutputData.Add("lteMaxDecodedPusch", 0);
                    bebopOutputData.Add("lteMaxDecodedPucchPerSF", 0);
                    bebopOutputData.Add("lteMaxDecodedPuschPerSF", 0);

                    bebopOutputData["lteDetPucchRntiV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUCCH RNTI
                    bebopOutputData["lteDetPucchChanTypeV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUCCH Channel Type 
                    bebopOutputData["lteDetPucchNumPrbV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUCCH Number of Resource Blocks
                    bebopOutputData["lteDetPucchPwrV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUCCH Estimated Transmit Power
                    bebopOutputData["lteDetPucchNPucchResourceIndexV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUCCH Resource Index
                    bebopOutputData["lteDetPucchCrcV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUCCH CRC calculation result
                    bebopOutputData["lteDetPucchHarqAckInfoV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUCCH HARQ ACK Info
                    bebopOutputData["lteDetPucchHarqAckInfoSizeV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUCCH HARQ ACK Info Size
                    bebopOutputData["lteDetPucchSrInfoV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUCCH Scheduling Request
                    bebopOutputData["lteDetPucchSrInfoSizeV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUCCH Scheduling Request Info size
                    bebopOutputData["lteDetPucchCqiPmiInfoV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUCCH CQI and PMI Info
                    bebopOutputData["lteDetPucchCqiPmiInfoSizeV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUCCH CQI and PMI Info Size
                    bebopOutputData["lteDetPuschRntiV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUSCH RNTI
                    bebopOutputData["lteDetPuschChanTypeV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUSCH Channel Type 
                    bebopOutputData["lteDetPuschNumPrbV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUSCH Number of Resource Blocks
                    bebopOutputData["lteDetPuschPwrV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUSCH Estimated Transmit Power
                    bebopOutputData["lteDetPuschUlCyclicShiftV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUSCH DMRS Cyclic Shift
                    bebopOutputData["lteDetPuschTb1ModCodingV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUSCH Transport Block 1 Modulation.
                    bebopOutputData["lteDetPuschTb1RedundVerV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUSCH Transport Block 1 Redundancy Version
                    bebopOutputData["lteDetPuschTb1TbsV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUSCH Transport Block 1 Size
                    bebopOutputData["lteDetPuschTb1CrcV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUSCH Transport Block 1 CRC result
                    bebopOutputData["lteDetPuschHarqAckInfoV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUSCH HARQ ACK Info
                    bebopOutputData["lteDetPuschHarqAckInfoSizeV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUSCH ACK Info Bits 
                    bebopOutputData["lteDetPuschHarqAckOffsetIndexV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUSCH la ack offset index
                    bebopOutputData["lteDetPuschRiInfoV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUSCH RI Info
                    bebopOutputData["lteDetPuschRiInfoSizeV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUSCH RI Info Bits
                    bebopOutputData["lteDetPuschRiOffsetIndexV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUSCH RI offset index
                    bebopOutputData["lteDetPuschCqiPmiInfoV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUSCH CQI and PMI Info
                    bebopOutputData["lteDetPuschCqiPmiInfoSizeV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUSCH Info Bits CQI + PMI
                    bebopOutputData["lteDetPuschCqiPmiOffsetIndexV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUSCH la cqi offset index
                    bebopOutputData["lteDetPuschTddHarqBundScramSeqV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUSCH TDD ACK/NACK bundling
                }
                if (IsEqChanFreqRespActive || IsEqChanFreqRespInstActive || IsPerSlotEqChanFreqRespActive)
                {
                    bebopOutputData["fofdmEqChanFreqV"] = new Bebop.ManagedVector() {Data = EqChanFreqRespInstV, Length = 0}; // UL Equalizer Channel Estimate (used to normalize the data symbols)
                }
                if (IsEqChanFreqRespDiffActive || IsEqChanFreqRespDiffInstActive)
                {
                    bebopOutputData["lteEqChanFreqDiffV"] = new Bebop.ManagedVector() {Data = EqChanFreqRespDiffInstV, Length = 0}; // UL Equalizer Channel Estimate amplitude differences between symbols and subcarriers
                }
                if (IsEqImpulseResponseActive)
                {
                    bebopOutputData["fofdmEqImpV"] = new Bebop.ManagedVector() {Data = EqImpulseResponseInstV, Length = 0}; // UL Equalizer Impulse Response
                }
                if (IsCTEActive)
                {
                    bebopOutputData["fofdmCPEV"] = new Bebop.ManagedVector() {Data = CpeV, Length = 0}; // UL Common Phase Error estimate
                }
                if (IsFreqErrPerSlotActive)
                {
                    bebopOutputData["lteFreqErrPerSlotV"] = new Bebop.ManagedVector() {Data = FreqErrPerSlotV, Length = 0}; // UL Frequency Error per Slot
                }
                if (IsIQOffsetPerSlotActive)
                {
                    bebopOutputData["lteIQOffsetPerSlotV"] = new Bebop.ManagedVector() {Data = IQOffsetPerSlotV, Length = 0}; // UL IQ Offset per Slot
                }
                // In-band emission also needs the RS and reference power scalars on uplink. They
                // are added only when the frame summary has not already added them.
                if (IsInBandEmissionActive || IsULRbErrorPowerSpectrum1Active || IsULRbErrorPowerTime1Active || IsULRbErrorMagSpectrum1Active || IsULRbErrorMagTime1Active)
                {
                    if (!IsFrameSummaryTraceActive)
                    {
                        bebopOutputData.Add("lteRSPower", 0.0);
                        bebopOutputData.Add("lteRSNumRb", 0.0);
                        bebopOutputData.Add("lteRefPower", 0.0);
                    }
                }
                if (IsULRbErrorMagSpectrum1Active || IsULRbErrorMagTime1Active)
                {
                    bebopOutputData["lteEvmPerRBLayer0V"] = new Bebop.ManagedVector() {Data = RbErrorMagV, Length = 0}; // UL Magnitude Error per RB for Layer 0
                }
                if (IsCopyAutoToManualVectorsCached)
                {
                    bebopOutputData["ltePuschMirrorV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUSCH Mirror value used for creating Manual PDSCH
                    bebopOutputData["ltedetCurTxNBPerSlotV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PDSCH Number of Transmitted RBs
                    bebopOutputData["ltedetRbStartEndPerSlotV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PDSCH RB Start and End 
                    bebopOutputData["ltedetPuschScalerPerSlotV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUSCH Scaler used to create manual vector
                    bebopOutputData["ltedetPuschDmrsScalerPerSlotV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUSCH DMRS Scaler used to create manual vector
                    // This overwrites the ltedetPucchFormatPerSlotV slot the frame summary may
                    // already have set; both are empty vectors.
                    bebopOutputData["ltedetPucchFormatPerSlotV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUCCH Format 
                    bebopOutputData["ltedetPucchN1PerSlotV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUCCH N1
                    bebopOutputData["ltedetPucchN3PerSlotV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUCCH N3
                    bebopOutputData["ltedetPucchScalerPerSlotV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUCCH Scaler used to create manual vector
                    bebopOutputData["ltedetPucchDmrsScalerPerSlotV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL PUCCH Scaler used to create manual vector
                    bebopOutputData["ltedetSrsScalerPerSlotV"] = new Bebop.ManagedVector() { Data = new float[0], Length = 0 }; // UL SRS Scaler used to create Manual vector
                    // The copy-to-manual PRB flag starts false every measurement.
                    bebopOutputData["lteCopyAutoToManualPRB"] = false;
                }
                if (IsDecodedSymbolTableActive)
                {
                    bebopOutputData.Add("lteMaxNumDecodedSymsPerSFCW0", 0);

                    bebopOutputData["lteDecodedChanTypeCW0V"] = new Bebop.ManagedVector() { Data = DecodedChanTypeCW0VTemp, Length = 0 }; // UL Decoded Codeword Channel Type 0
                    bebopOutputData["lteDecodedCodelenCW0V"] = new Bebop.ManagedVector() { Data = DecodedCodelenCW0V, Length = 0 }; // UL Decoded Codeword Length 0
                    bebopOutputData["lteDecodedSymCW0BV"] = new Bebop.ManagedBitVector() { Data = DecodedSymCW0BV, Length = 0, IsLSB = false, IsPacked = true }; // UL Decoded Codeword 0
                }
                if (IsSymbolTableActive)
                {
                    bebopOutputData["lteSymLayer0BV"] = new Bebop.ManagedBitVector() { Data = SymLayer0BV, Length = 0, IsLSB = false, IsPacked = true }; // UL Transmitter Symbols for layer 0
                }
                // The carrier-aggregation in-band emission slots are bound only when IsAllocated
                // is false, and only on the uplink path.
                if(!IsAllocated)
                {
                    bebopOutputData["lteInbandEmissionsForCAPwrPerRBV"]       = new Bebop.ManagedVector() { Data = InbandEmissionsForCAPwrPerRBV, Length = 0 };       // Inband Emissions Per RB for CA in UL
                    bebopOutputData["lteInbandEmissionsForCAFreqPerRBV"]      = new Bebop.ManagedVector() { Data = InbandEmissionsForCAFreqPerRBV, Length = 0 };      // Inband Emissions Freq Per RB for CA in UL
                    bebopOutputData["lteInbandEmissionsForCATestLimitPerRBV"] = new Bebop.ManagedVector() { Data = InbandEmissionsForCATestLimitPerRBV, Length = 0 }; // Inband Emissions Test Limit Per RB for CA in UL
                    bebopOutputData["lteInbandEmissionsForCAChanTypePerRBV"]  = new Bebop.ManagedVector() { Data = InbandEmissionsForCAChanTypePerRBV, Length = 0 };  // Inband Emissions Channel Type per RB for CA in UL
                }
            }
        }
    }
}
