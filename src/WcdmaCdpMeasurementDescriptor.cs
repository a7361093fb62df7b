/*
 * Runs a WCDMA code domain power measurement through a WcdmaCdpMeasEngine and holds its per-code
 * results. SetupMeasEngine picks an uplink (MS) or downlink (BTS) configuration and copies the
 * matching entries of the variable store m_Variables into the engine. CollectResultsFromMeasEngine
 * later reads the engine's integrity, CodeDomainPower and CodeDomainError into one float buffer.
 * That buffer is the only result this descriptor holds: it is returned whole for CDP_IQData,
 * averaged with other descriptors of this type, and reset to NaN by ClearMeasurementResults. No
 * scalar result or pass/fail verdict is produced.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Agilent.SA.MAC.Sequencer.MeasurementEngines;
using Agilent.SA.Types;
using Agilent.SA.Utils;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Implements CodeDomainPower Measurement Descriptor
    /// </summary>
    public class WcdmaCdpMeasurementDescriptor : MeasurementDescriptorNotThreadSafe
    {
        /// <summary>
        /// Size of each half of the result buffer. The buffer holds two halves of this many
        /// entries, and the engine's power array must not be longer than one half.
        /// </summary>
        private const int NUM_OF_WCDMA_CDP_RESULTS = 512;
        /// <summary>
        /// Packed result buffer of 2 * 512 = 1024 floats. Index i holds the power of code i and
        /// index i + 512 holds the error of the same code. NaN marks an entry with no result.
        /// GetMeasurementResultArray hands out this array itself, so callers see later writes to
        /// it.
        /// </summary>
        private float[] mCodeDomainPwrErr;

        /// <summary>
        ///  Constructor for the WcdmaCdpMeasurementDescriptor class
        /// </summary>
        /// <param name="analysisStep"> An IAnalysisStepCompletion object </param>
        /// <param name="macVariables"> An IVariables object </param>
        /// <param name="frequency"> 
        /// The test frequency.
        /// </param>
        public WcdmaCdpMeasurementDescriptor(IAnalysisStepCompletion analysisStep, IVariables macVariables, double frequency)
            : base(ListSequencerMeasBitMap.Wcdma, analysisStep, macVariables, MeasRadioDeviceSupported.BOTH)
        {
            // Allocated once here. Clearing and collecting overwrite entries in place, so
            // references handed out earlier stay valid.
            mCodeDomainPwrErr = new float[2 * NUM_OF_WCDMA_CDP_RESULTS];

            // Stored in the inherited mMeasEngine. CollectResultsFromMeasEngine and
            // SetupMeasEngine cast it back to WcdmaCdpMeasEngine, so it must stay that type.
            mMeasEngine = WcdmaCdpMeasEngine.CreateInstance(mMeasurementName);

            // Fills the new buffer with NaN, so codes the engine never reports read as "no result"
            // instead of zero power.
            DoClearMeasurementResults();
        }

        /// <summary>
        /// Returns fixed requirements and ignores radioStandard. 1.6e-07 s is a 160 ns sample
        /// interval, which is 6.25 MHz, with at least 5 MHz of IF bandwidth. The maximum noise
        /// bandwidth equals that same 5 MHz.
        /// </summary>
        public override void Prepare(ListSequencerRadioStandard radioStandard, out double minRequiredSampleInterval, out double minRequiredIFBW, out double maxRequiredIFBWNoise)
        {
            minRequiredSampleInterval = 1.6e-07;
            minRequiredIFBW = 5e+06;
            maxRequiredIFBWNoise = minRequiredIFBW;
        }

        private void DoClearMeasurementResults()
        {
            // Covers both halves, power and error, so a cleared buffer has no stale values
            // anywhere.
            for (int i = 0; i < this.mCodeDomainPwrErr.Length; i++)
            {
                this.mCodeDomainPwrErr[i] = float.NaN;
            }
        }

        /// <summary>
        /// For internal use.
        /// </summary>
        protected override void CollectResultsFromMeasEngine()
        {
            WcdmaCdpMeasEngine wcdmaCdpMeas = (WcdmaCdpMeasEngine)mMeasEngine;

            // Bitwise OR merges the engine's integrity into the accumulated value. Once a non-OK
            // bit is set, it stays set until something outside this method resets it, and the copy
            // below is skipped.
            this.mMeasurementIntegrity |= wcdmaCdpMeas.Integrity;

            // Checked only as a debug assertion. If the engine returned more than 512 codes, power
            // writes for indices 512 and up would overwrite the error half. Error writes would
            // also run past the end of the 1024-entry array and throw.
            AssertUtil.DebugAssert(
        "MacMeasEngineLibrary",
        wcdmaCdpMeas.CodeDomainPower.Length <= NUM_OF_WCDMA_CDP_RESULTS);

            // Results are copied only when integrity is OK. Otherwise the buffer keeps its
            // existing contents, which are NaN right after a clear.
            if (this.mMeasurementIntegrity == IntegrityResult.INTEGRITY_OK)
            {
                // The loop length comes from CodeDomainPower, so CodeDomainError must be at least
                // as long. For example, if the engine reports 256 codes, indices 0–255 and 512–767
                // are filled. Indices 256–511 and 768–1023 keep their previous values.
                for (int i = 0; i < wcdmaCdpMeas.CodeDomainPower.Length; i++)
                {
                    // Narrows each double to float, so precision beyond float range is lost in the
                    // stored results.
                    this.mCodeDomainPwrErr[i] = (float)wcdmaCdpMeas.CodeDomainPower[i];
                    this.mCodeDomainPwrErr[i + NUM_OF_WCDMA_CDP_RESULTS] = (float)wcdmaCdpMeas.CodeDomainError[i];
                }
            }
        }

        /// <summary>
        /// internal use.
        /// </summary>
        internal override void ClearMeasurementResults()
        {
            this.DoClearMeasurementResults();
        }

        /// <summary>
        /// Provide formatted results for display and export
        /// </summary>
        /// <param name="resultNumber">the result parameter to get the formatted string for.  This
        ///        is specified as the int value of a member of ListSequencerWcdmaCdpResults</param>
        /// <param name="extension">applicationspecific argument.  not currently used</param>
        /// <returns>a formatted string result</returns>
        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            string formattedResult = null;
            // Casting an int to an enum does not validate it, so any number reaches the comparison
            // below. Only CDP_IQData matches.
            ListSequencerWcdmaCdpResults wcdmaresult = (ListSequencerWcdmaCdpResults)resultNumber;
            if (wcdmaresult == ListSequencerWcdmaCdpResults.CDP_IQData)
            {
                // The array result has no text form, so the display only gets this placeholder.
                // The data itself comes from GetMeasurementResultArray.
                formattedResult = "(Remote only)";
            }
            else
            {
                // Every other result number throws. The message reports the raw int that was
                // passed in.
                throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "Unexpected BasicPowerResultSelection value {0}", resultNumber));
            }

            return formattedResult;
        }

        /// <summary>
        /// Get the single value measurement result
        /// </summary>
        /// <param name="resultNumber">the result parameter to get the measurement result for.  This
        ///        is specified as the int value of a member of ListSequencerWcdmaCdpResults</param>
        /// <param name="extension">applicationspecific argument.  not currently used</param>
        /// <returns>always NaN</returns>
        public override double GetMeasurementResult(int resultNumber, object extension = null)
        {
            // Returns NaN for every resultNumber and extension. All data is exposed through the
            // array result.
            return double.NaN;
        }

        /// <summary>
        /// Get the array measurement result
        /// </summary>
        /// <param name="resultNumber">the result parameter to get the measurement result for.  This
        ///        is specified as the int value of a member of ListSequencerWcdmaCdpResults</param>
        /// <returns>The array measurement result</returns>
        public override float[] GetMeasurementResultArray(int resultNumber)
        {
            ListSequencerWcdmaCdpResults wcdmaresult = (ListSequencerWcdmaCdpResults)resultNumber;
            if (wcdmaresult == ListSequencerWcdmaCdpResults.CDP_IQData)
            {
                // Returns the internal buffer by reference, not a copy. The caller sees later
                // collects, clears and averaging, and any writes by the caller change this
                // descriptor's results.
                return this.mCodeDomainPwrErr;
            }

            // Any result number other than CDP_IQData gets null instead of an exception.
            return null;
        }

        /// <summary>
        /// Called after all the measurements have completed running in the datagroup.  Corrects the measurements
        /// public results for any amplitude corrections set up in the datagroup at the end of the waveform window.
        /// </summary>
        /// <param name="AcqAmpCorr">the magnitude of the amplitude correction</param>
        public override void CalculateAmplitudeCorrectedResults(double AcqAmpCorr)
        {
            //Do nothing
        }

        /// <summary>
        /// Average with the input measurements, results available in this MD
        /// </summary>
        /// <param name="measurements">
        /// the other measurement MDs with which this measurement should be averaged
        /// </param>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            // Incremented before each descriptor is processed, so the first descriptor is averaged
            // with a count of 1, the second with 2, and so on.
            int averagesToDate = 0;
            // The typed foreach variable casts each list element. A list holding any other
            // descriptor type throws InvalidCastException when that element is reached.
            foreach (WcdmaCdpMeasurementDescriptor MD in measurements)
            {
                averagesToDate++;
                for (int resultNum = 0; resultNum < MD.mCodeDomainPwrErr.Length; resultNum++)
                {
                    // NaN entries are skipped so a missing result does not overwrite the running
                    // value. The count still advances per descriptor, not per entry. For example,
                    // with three descriptors where the second has NaN at an index, that index is
                    // averaged with counts 1 and then 3.
                    if (!double.IsNaN(MD.mCodeDomainPwrErr[resultNum]))
                    {
                        // Passes the new value, the running value in this buffer and the count to
                        // the shared averaging helper, using the logarithmic method. The float
                        // result replaces the running value in place.
                        this.mCodeDomainPwrErr[resultNum] = (float)AveragingRemove.DoAverage(
                          MD.mCodeDomainPwrErr[resultNum],
                          this.mCodeDomainPwrErr[resultNum],
                          averagesToDate,
                          AveragingMethod.Logarithmic);
                    }
                }
            }
        }

        /// <summary>
        /// internal use.
        /// </summary>
        /// <returns>a boolean result reflecting whether or not setup succeeded</returns>
        protected override bool SetupMeasEngine()
        {
            bool success = true;

            RadioDevice radioDevice = this.RadioDevice;
            // Passed to both setup paths and written to the engine's TotalNumSlots.
            int totalNumSlots = 1;      /* WCDMA supports only 1 slot per measurement */
            WcdmaCdpMeasEngine wcdmaCdpMeasEng = this.mMeasEngine as WcdmaCdpMeasEngine;
            
            // Only MS and BTS are handled. Any other RadioDevice returns false and leaves the
            // engine's settings untouched.
            if (radioDevice == RadioDevice.MS)
            {
                this.SetupMeasEngine_MS(wcdmaCdpMeasEng, totalNumSlots);
            }
            else if (radioDevice == RadioDevice.BTS)
            {
                this.SetupMeasEngine_BTS(wcdmaCdpMeasEng, totalNumSlots);
            }
            else
            {
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Uplink configuration. Each value is looked up by key and unboxed to the engine
        /// property's type. A stored value boxed as a different type, such as a long for an int
        /// property, throws InvalidCastException and stops setup partway through.
        /// </summary>
        private void SetupMeasEngine_MS(WcdmaCdpMeasEngine engine, int totalNumSlots)
        {
            engine.ActiveFlagUserEntryV = (float[])m_Variables["activeFlagUserEntryV"].Value;
            engine.ActiveIDMode = (int)m_Variables["activeIDMode"].Value;
            engine.ActiveIDPowerThresholdInDB = (float)m_Variables["activeIDPowerThresholdInDB"].Value;
            engine.Alpha = (float)m_Variables["alpha"].Value;
            engine.AnalysisMode = (int)m_Variables["analysisMode"].Value;
            engine.CalculateEVMWithoutHeadAndTail = (bool)m_Variables["calculateEVMWithoutHeadAndTail"].Value;
            engine.CodeLevelForPkCDE = (int)m_Variables["codeLevelForPkCDE"].Value;
            engine.CodeWordLength = (int)m_Variables["codeWordLength"].Value;
            engine.CompensateIQImpairments = (bool)m_Variables["compensateIQImpairments"].Value;
            engine.DemodAnalysisCodeIndex = (int)m_Variables["demodAnalysisCodeIndex"].Value;
            engine.DemodAnalysisCodeLevel = (int)m_Variables["demodAnalysisCodeLevel"].Value;
            engine.DemodAnalysisIQPart = (string)m_Variables["demodAnalysisIQPart"].Value;
            engine.DemodAnalysisPCGInterval = (int)m_Variables["demodAnalysisPCGInterval"].Value;
            engine.DemodAnalysisPCGOffset = (int)m_Variables["demodAnalysisPCGOffset"].Value;
            engine.DesiredSlotIndex = (int)m_Variables["desiredSlotIndex"].Value;
            engine.DisableSlotBySlotFreqCompen = (bool)m_Variables["disableSlotBySlotFreqCompen"].Value;
            engine.DoPreFrequencyEstimationFlag = (bool)m_Variables["doPreFrequencyEstimationFlag"].Value;
            engine.EnableDemodOnlyMode = (bool)m_Variables["enableDemodOnlyMode"].Value;
            engine.EnableEHSPAFeatures = (bool)m_Variables["enableEHSPAFeatures"].Value;
            engine.EnableHSDPAFeatures = (bool)m_Variables["enableHSDPAFeatures"].Value;
            engine.EnableMultiChannelTimingCompensation = (bool)m_Variables["enableMultiChannelTimingCompensation"].Value;
            engine.EstimateIQImpairments = (bool)m_Variables["estimateIQImpairments"].Value;
            engine.EvmIncludingIQOffset = (bool)m_Variables["evmIncludingIQOffset"].Value;
            engine.HSDPCCHBurst = (int)m_Variables["HSDPCCHBurst"].Value;
            engine.IqVectorRatio = (float)m_Variables["iqVectorRatio"].Value;
            engine.MaximumCodeLevel = (int)m_Variables["maximumCodeLevel"].Value;
            engine.MeasResultsType = (WcdmaDemodCommon.MeasResultsType)m_Variables["MeasType"].Value;
            engine.MinimumCodeLevelUplink = (int)m_Variables["minimumCodeLevelUplink"].Value;
            engine.ModFormatIDMode = (int)m_Variables["modFormatIDMode"].Value;
            engine.ModFormatUserEntryV = (float[])m_Variables["modFormatUserEntryV"].Value;
            engine.MultiCarrierFilter = (bool)m_Variables["multiCarrierFilter"].Value;
            engine.PreambleSignature = (int)m_Variables["preambleSignature"].Value;
            // The link direction is fixed by this path, not read from the variables.
            engine.RadioLink = "WCDMAUplink";
            engine.SignalChipRate = (float)m_Variables["signalChipRate"].Value;
            engine.SkipRxFilter = (bool)m_Variables["skipRxFilter"].Value;
            engine.SpectralInversion = (bool)m_Variables["spectralInversion"].Value;
            engine.SymbolBasedSyncCodeIndex = (int)m_Variables["symbolBasedSyncCodeIndex"].Value;
            engine.SymbolBasedSyncCodeLevel = (int)m_Variables["symbolBasedSyncCodeLevel"].Value;
            engine.SyncModeSelectionUplink = (int)m_Variables["syncModeSelectionUplink"].Value;
            engine.SyncSlotFormat = (string)m_Variables["syncSlotFormat"].Value;
            engine.SyncWithInvertedSCH = (bool)m_Variables["syncWithInvertedSCH"].Value;
            engine.TotalNumSlots = totalNumSlots;
            engine.TxDiversityMode = (int)m_Variables["txDiversityMode"].Value;
            engine.UplinkDpchConfigType = (WcdmaDemodCommon.UplinkDpchConfigType)m_Variables["UplinkDpchConfig"].Value;
            // Together with the uplink-only keys above (UplinkDpchConfig, syncSlotFormat,
            // preambleSignature, HSDPCCHBurst, minimumCodeLevelUplink, syncModeSelectionUplink),
            // this sets engine state that the BTS path never writes. Values from an earlier setup
            // can therefore persist after switching device.
            engine.UplinkLongScramblingCodeNumber = (int)m_Variables["3gppUplinkLongScramblingCodeNumber"].Value;
            engine.UseMultiChannelEstimator = (bool)m_Variables["useMultiChannelEstimator"].Value;
            engine.SyncConfig = (int)m_Variables["syncConfig"].Value;
            engine.FineTimingFlag = (bool)m_Variables["fineTimingFlag"].Value;
            engine.SCCPCHCodeIndex = (int)m_Variables["SCCPCHCodeIndex"].Value;
            engine.SCCPCHCodeLevel = (int)m_Variables["SCCPCHCodeLevel"].Value;
        }

        /// <summary>
        /// Downlink configuration, using the same unboxing rules as the MS path. It adds downlink
        /// scrambling, MICH/PICH codes, power and I/Q burst selection, SCH suppression and downlink
        /// sync mode. It omits the uplink-only settings.
        /// </summary>
        private void SetupMeasEngine_BTS(WcdmaCdpMeasEngine engine, int totalNumSlots)
        {
            engine.DownlinkPrimaryScramblingCodeNumber = (int)m_Variables["3gppDownlinkPrimaryScramblingCodeNumber"].Value;
            engine.ScramblerAutoDetectionFlag = (bool)m_Variables["scramblerAutoDetectionFlag"].Value;
            engine.IorQBurst = (int)m_Variables["IorQBurst"].Value;
            engine.ActiveFlagUserEntryV = (float[])m_Variables["activeFlagUserEntryV"].Value;
            engine.ActiveIDMode = (int)m_Variables["activeIDMode"].Value;
            engine.ActiveIDPowerThresholdInDB = (float)m_Variables["activeIDPowerThresholdInDB"].Value;
            engine.Alpha = (float)m_Variables["alpha"].Value;
            engine.AnalysisMode = (int)m_Variables["analysisMode"].Value;
            engine.CodeLevelForPkCDE = (int)m_Variables["codeLevelForPkCDE"].Value;
            engine.CodeWordLength = (int)m_Variables["codeWordLength"].Value;
            engine.CompensateIQImpairments = (bool)m_Variables["compensateIQImpairments"].Value;
            engine.DemodAnalysisCodeIndex = (int)m_Variables["demodAnalysisCodeIndex"].Value;
            engine.DemodAnalysisCodeLevel = (int)m_Variables["demodAnalysisCodeLevel"].Value;
            engine.DemodAnalysisIQPart = (string)m_Variables["demodAnalysisIQPart"].Value;
            engine.DemodAnalysisPCGInterval = (int)m_Variables["demodAnalysisPCGInterval"].Value;
            engine.DemodAnalysisPCGOffset = (int)m_Variables["demodAnalysisPCGOffset"].Value;
            engine.DesiredSlotIndex = (int)m_Variables["desiredSlotIndex"].Value;
            engine.DisableSlotBySlotFreqCompen = (bool)m_Variables["disableSlotBySlotFreqCompen"].Value;
            engine.EnableDemodOnlyMode = (bool)m_Variables["enableDemodOnlyMode"].Value;
            engine.EnableEHSPAFeatures = (bool)m_Variables["enableEHSPAFeatures"].Value;
            engine.EnableHSDPAFeatures = (bool)m_Variables["enableHSDPAFeatures"].Value;
            engine.EnableMultiChannelTimingCompensation = (bool)m_Variables["enableMultiChannelTimingCompensation"].Value;
            engine.EstimateIQImpairments = (bool)m_Variables["estimateIQImpairments"].Value;
            engine.EvmIncludingIQOffset = (bool)m_Variables["evmIncludingIQOffset"].Value;
            engine.IqVectorRatio = (float)m_Variables["iqVectorRatio"].Value;
            engine.MaximumCodeLevel = (int)m_Variables["maximumCodeLevel"].Value;
            engine.MeasResultsType = (WcdmaDemodCommon.MeasResultsType)m_Variables["MeasType"].Value;
            engine.MichCodeEnable = (bool)m_Variables["MichCodeEnable"].Value;
            engine.MichCodeIndex = (int)m_Variables["MichCodeIndex"].Value;
            engine.MinimumCodeLevelDownlink = (int)m_Variables["minimumCodeLevelDownlink"].Value;
            engine.ModFormatIDMode = (int)m_Variables["modFormatIDMode"].Value;
            engine.ModFormatIDModeChannel = (int)m_Variables["modFormatIDModeChannel"].Value;
            engine.ModFormatUserEntryV = (float[])m_Variables["modFormatUserEntryV"].Value;
            engine.MultiCarrierFilter = (bool)m_Variables["multiCarrierFilter"].Value;
            engine.PichCodeIndex = (int)m_Variables["PichCodeIndex"].Value;
            engine.PowerBurst = (int)m_Variables["powerBurst"].Value;
            // The downlink direction is fixed here, matching the BTS branch chosen in
            // SetupMeasEngine.
            engine.RadioLink = "WCDMADownlink";
            engine.SignalChipRate = (float)m_Variables["signalChipRate"].Value;
            engine.SkipRxFilter = (bool)m_Variables["skipRxFilter"].Value;
            engine.SpectralInversion = (bool)m_Variables["spectralInversion"].Value;
            engine.SuppressSCHFlag = (bool)m_Variables["suppressSCHFlag"].Value;
            engine.SymbolBasedSyncCodeIndex = (int)m_Variables["symbolBasedSyncCodeIndex"].Value;
            engine.SymbolBasedSyncCodeLevel = (int)m_Variables["symbolBasedSyncCodeLevel"].Value;
            engine.SyncModeSelectionDownlink = (int)m_Variables["syncModeSelectionDownlink"].Value;
            engine.SyncWithInvertedSCH = (bool)m_Variables["syncWithInvertedSCH"].Value;
            engine.TotalNumSlots = totalNumSlots;
            engine.TxDiversityMode = (int)m_Variables["txDiversityMode"].Value;
            engine.UseMultiChannelEstimator = (bool)m_Variables["useMultiChannelEstimator"].Value;
            engine.SyncConfig = (int)m_Variables["syncConfig"].Value;
            engine.FineTimingFlag = (bool)m_Variables["fineTimingFlag"].Value;
            engine.SCCPCHCodeIndex = (int)m_Variables["SCCPCHCodeIndex"].Value;
            engine.SCCPCHCodeLevel = (int)m_Variables["SCCPCHCodeLevel"].Value;
        }

        /// <summary>
        /// internal use.
        /// </summary>
        /// <returns>an indication whether or not the test passes/fails</returns>
        public override bool CalculatePassFailTestResults()
        {
            // no pass/fail test in the demod requirement for now
            this.mMeasOverallPassFail = -1;

            // The overall pass/fail field is set to -1 and the method returns false for every
            // result, including when no result was collected.
            return false;
        }
    }
}
