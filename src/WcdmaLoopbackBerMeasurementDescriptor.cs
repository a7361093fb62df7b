using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.SA.Types;
using Agilent.SA.GPSA;
using Agilent.SA.MAC.Sequencer.MeasurementEngines;
using System.Globalization;
using Agilent.Common.MemoryManager;
using Agilent.TMFrameworkInternal;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// WcdmaLoopbackBer Measurement Descriptor
    /// </summary>
    public class WcdmaLoopbackBerMeasurementDescriptor : MeasurementDescriptorNotThreadSafe
    {
        #region Private Member Variables

        private float mBER;
        private int mTotalBits;
        private int mFailedBits;
        private int mDTCHCRCFlag;
        private int mTFCIWordOutput;
        private bool mShowTFCIAndCRCFlag;
        #endregion

        #region Constructors
        /// <summary>
        /// Create an instance of WcdmaLoopbackBerMeasurementDescriptor
        /// </summary>
        /// <param name="analysisStep">analysisStep for this measurement descriptor</param>
        /// <param name="macVariables">variables for this measurement descriptor</param>
        /// <param name="frequency">frequency for this measurement descriptor</param>
        public WcdmaLoopbackBerMeasurementDescriptor(IAnalysisStepCompletion analysisStep, IVariables macVariables, double frequency)
            : base(ListSequencerMeasBitMap.LoopbackBer, analysisStep, macVariables, MeasRadioDeviceSupported.MS_ONLY)
        {
            // Results are cleared at construction, so BER reads as NaN, shown as "--- %", until a
            // measurement completes.
            mMeasEngine = WcdmaLoopbackBerMeasEngine.CreateInstance(mMeasurementName);
            DoClearMeasurementResults();
        }
        #endregion

        #region Public methods

        /// <summary>
        /// This method should be implemented by all spectral measurements.  This method calculates and returns the spectrum
        /// settings that would be required in order to correctly achieve the measurement.
        /// </summary>
        /// <param name="radioStandard">the radio standard for this measurement</param>
        /// <param name="minRequiredSampleInterval">The minimum BACKUS sample rate required to achieve a good measurement.  It is returned in MKS units so typical 100.0e6, 16.6e6, and max 22.4e6</param>
        /// <param name="minRequiredIFBW">The minimum BACKUS IF bandwidth required to achieve a good measurement.  it is returned in Hz.</param>
        /// <param name="maxRequiredIFBWNoise">The maximum BACKUS IF bandwidth required to achieve a good measurement with noise.  it is returned in Hz.</param>
        public override void Prepare(ListSequencerRadioStandard radioStandard, out double minRequiredSampleInterval, out double minRequiredIFBW, out double maxRequiredIFBWNoise)
        {
            // The requirements are fixed values: a 160 ns sample interval and a 5 MHz IF
            // bandwidth, with the noise bandwidth equal to the IF bandwidth.
            minRequiredSampleInterval = 160e-9;
            minRequiredIFBW = 5e6;
            maxRequiredIFBWNoise = minRequiredIFBW;
            // This is read during Prepare, so a change to the variable takes effect only on the
            // next Prepare.
            mShowTFCIAndCRCFlag = (bool)m_Variables["Advanced Wcdma LBER Show CRC Flag and TFCI Word"].Value;
        }

        /// <summary>
        /// Clear Measurement Results.
        /// </summary>
        private void DoClearMeasurementResults()
        {
            // NaN marks BER as not measured, which sets it apart from a real 0% result.
            mBER = Single.NaN;
            mTotalBits = 0;
            mFailedBits = 0;
            mDTCHCRCFlag = 0;
            mTFCIWordOutput = 0;
        }

        /// <summary>
        /// This routine is the portion of CalculateResults that actually accesses the MeasEngine and stores the measurement results in the measurement descriptor.
        /// </summary>
        protected override void CollectResultsFromMeasEngine()
        {
            WcdmaLoopbackBerMeasEngine engine = (WcdmaLoopbackBerMeasEngine)mMeasEngine;
            // Integrity flags are ORed, so any error from an earlier stage or from the engine
            // makes the result not good.
            mMeasurementIntegrity = mMeasurementIntegrity | engine.Integrity;  // Collect any error status from the MeasEngine.
            if (mMeasurementIntegrity == IntegrityResult.INTEGRITY_OK)
            {
                // Measurement essentially happened so put the results in place
                mDTCHCRCFlag = engine.DTCHCRCFlag ? 10 : 20;
                mTFCIWordOutput = engine.TFCIWordOutput;
                mTotalBits = engine.TotalBits;
                mFailedBits = engine.FailedBits;
                // When no bits were counted, BER keeps its previous value, NaN after a clear,
                // which avoids dividing by zero.
                if (mTotalBits != 0)
                {
                    // BER is a percentage. For example, 5 failed bits out of 1000 gives 0.5.
                    mBER = 100.0f * mFailedBits / mTotalBits;
                }
            }
            else
            {
                // Reset results to invalid values
                mDTCHCRCFlag = -1;
                mTFCIWordOutput = -1;
                mTotalBits = 0;
                mFailedBits = 0;
                // A measurement that failed reports BER as NaN, so the text result
                // shows "--- %".
                mBER = Single.NaN;
            }
        }

        /// <summary>
        /// This routine clears the measurement results.  Most measurements already have a routine, DoClearMeasurementResults, that does this.  If that routine
        /// exists then all you need to do here is call DoClearMeasurementResults.  It would be initiated by the Measurement Engine.
        /// </summary>
        internal override void ClearMeasurementResults()
        {
            DoClearMeasurementResults();
        }
        /// <summary>
        /// This routine returns the requested measurement result to the caller, as defined by the <see cref="ListSequencerController"/>, as a text string.
        /// </summary>
        /// <param name="resultNumber">Measurement result to format and return as a string.</param>
        /// <param name="extension">extension used for voicesetting activestateVariableName.</param>
        /// <returns>Requested measurement result, as text string.</returns>
        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            string outputString = null;
            IFormatProvider formatProvider = EngineeringFormatter.Default;

            switch ((ListSequencerLoopbackBerResults)resultNumber)
            {
                case ListSequencerLoopbackBerResults.BER:
                    // Only a NaN BER produces the dashed placeholder.
                    outputString = Single.IsNaN(mBER) ? "--- %" : String.Format(formatProvider, "{0:A4}%", mBER);
                    break;
                case ListSequencerLoopbackBerResults.Total_Bits:
                    outputString = String.Format(formatProvider, "{0:A4}", mTotalBits);
                    break;
                case ListSequencerLoopbackBerResults.Failed_Bits:
                    outputString = String.Format(formatProvider, "{0:A4}", mFailedBits);
                    break;
                case ListSequencerLoopbackBerResults.Matched_PatternID:
                    if(mShowTFCIAndCRCFlag)
                    {
                        // The pattern ID is the CRC code plus the TFCI word. For example, a flag
                        // of 10 and a word of 3 give 13.
                        outputString = String.Format(formatProvider, "{0:A4}", mDTCHCRCFlag + mTFCIWordOutput);
                    }
                    else
                    {
                        // When the option is off, -1 is reported in place of the pattern ID.
                        outputString = String.Format(formatProvider, "{0:A4}", -1);
                    }
                    break;
                default:
                    // Any result number outside the four listed results throws.
                    throw new System.ApplicationException(String.Format(CultureInfo.InvariantCulture, "Unexpected WcdmaLoopbackBer value {0}", resultNumber));
            }
            return outputString;
        }

        /// <summary>
        /// This routine returns the requested numeric measurement result. The measurement result number is assumed to be defined in the list measurement
        /// definition xml file and processed into the numeric measurement controller.
        /// </summary>
        /// <param name="resultNumber">Measurement result to format and return as a double.</param>
        /// <param name="extension">extension used for voicesetting activestateVariableName.</param>
        /// <returns>Requested measurement result.</returns>
        public override double GetMeasurementResult(int resultNumber, object extension = null)
        {
            double result = Double.NaN;

            switch ((ListSequencerLoopbackBerResults)resultNumber)
            {
                case ListSequencerLoopbackBerResults.BER:
                    result = mBER;
                    break;
                case ListSequencerLoopbackBerResults.Total_Bits:
                    result = mTotalBits;
                    break;
                case ListSequencerLoopbackBerResults.Failed_Bits:
                    result = mFailedBits;
                    break;
                case ListSequencerLoopbackBerResults.Matched_PatternID:
                    if(mShowTFCIAndCRCFlag)
                    {
                        result = mDTCHCRCFlag + mTFCIWordOutput;
                    }
                    else
                    {
                        result = -1.0f;
                    }
                    break;
                default:
                    throw new System.ApplicationException(String.Format(CultureInfo.InvariantCulture, "Unexpected WcdmaLoopbackBerResultSelection value {0}", resultNumber));
            }

            return result;
        }

        /// <summary>
        /// This routine is to be used if the Amplitude Accuracy value has been updated and you wish to recalculate amplitude
        /// corrected results.  This method will normally be called by the MeasurementController once the measurement controller
        /// has determined that an amplitude correction is required.  The user will then call methods on the
        /// <see cref="GetFormattedMeasurementResult"/> and <see cref="GetMeasurementResult"/> so that the amplitude corrected
        /// result is what is returned.  Calling <see cref="RunMeasurementAndCalculateResults"/> will NOT update the amplitude correction, it will overwrite it.
        /// </summary>
        public override void CalculateAmplitudeCorrectedResults(double AcqAmpCorr)
        {
            // I don't have any amplitude corrected measurements so I'm doing nothing.
        }

        /// <summary>
        /// This method will calculate the averages based on an external list of measurement descriptors and will store the result
        /// in the base class for the average of all results.  The intention is that once all averages have been accumulated then
        /// <see cref="GetFormattedMeasurementResult"/> and <see cref="GetMeasurementResult"/> can then be called and valid results returned.
        /// </summary>
        /// <param name="measurements">the external list of measurement descriptors to average.  This list is normally kept by the derived <see cref="MeasurementController"/>
        /// class.</param>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            // The totals are re-summed from the list rather than accumulated, so repeated calls do
            // not double count.
            mTotalBits = 0;
            mFailedBits = 0;

            // The foreach casts each element, so the list must hold only WCDMA loopback BER
            // descriptors, or an InvalidCastException is thrown.
            foreach (WcdmaLoopbackBerMeasurementDescriptor measurement in measurements)
            {
                mTotalBits += measurement.mTotalBits;
                mFailedBits += measurement.mFailedBits;
            }

            // The average BER is pooled, total failed bits over total bits, rather than a mean of
            // per-measurement rates. When the total is zero, BER keeps its previous value.
            if (mTotalBits != 0)
            {
                mBER = 100.0f * mFailedBits / mTotalBits;
            }

            //BER Average does not need avg flag value as it is not relevant the way other results may be
            //a screen could legitimately show a single assert result.
            mDTCHCRCFlag = -1;
            mTFCIWordOutput = -1;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// This method is the measurement descriptor specific code that makes the required set of calls to the measurement engine necessary to run the actual measurement.
        /// </summary>
        /// <returns>true if we successfully issued all the required commands to the engine</returns>
        protected override bool SetupMeasEngine()
        {
            bool succeeded = true;
            RadioDevice radioDevice = RadioDevice;

            //Convert the Analysis Interval to # of slot to do by dividing by slot interval (2/3 mS)
            int numSlots = (int)Math.Truncate(AnalysisInterval / (1.0 / 1500));
            WcdmaDemodCommon.AnalysisModeEnum analysisMode = (WcdmaDemodCommon.AnalysisModeEnum)m_Variables["analysisMode"].Value;

            //Increment/decrement 1 slot depending on analysisMode
            if (analysisMode == WcdmaDemodCommon.AnalysisModeEnum.DESIRED_SLOT)
            {
                numSlots -= 15;
            }
            else
            {
                numSlots -= 1;
            }

            // Only mobile-station signals are set up. Any other device marks a measurement error
            // and reports failure.
            if (radioDevice == RadioDevice.MS)
            {
                WcdmaLoopbackBerMeasEngine engine = mMeasEngine as WcdmaLoopbackBerMeasEngine;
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
                // The radio link is fixed to uplink rather than read from a variable.
                engine.RadioLink = "WCDMAUplink";
                engine.SignalChipRate = (float)m_Variables["signalChipRate"].Value;
                engine.SkipRxFilter = (bool)m_Variables["skipRxFilter"].Value;
                engine.SpectralInversion = (bool)m_Variables["spectralInversion"].Value;
                engine.SymbolBasedSyncCodeIndex = (int)m_Variables["symbolBasedSyncCodeIndex"].Value;
                engine.SymbolBasedSyncCodeLevel = (int)m_Variables["symbolBasedSyncCodeLevel"].Value;
                engine.SyncModeSelectionUplink = (int)m_Variables["syncModeSelectionUplink"].Value;
                engine.SyncSlotFormat = (string)m_Variables["syncSlotFormat"].Value;
                engine.SyncWithInvertedSCH = (bool)m_Variables["syncWithInvertedSCH"].Value;
                //Always Set total numslots to PCG interval for LBER.
                engine.TotalNumSlots = (int)m_Variables["demodAnalysisPCGInterval"].Value;
                engine.TxDiversityMode = (int)m_Variables["txDiversityMode"].Value;
                engine.UplinkDpchConfigType = (WcdmaDemodCommon.UplinkDpchConfigType)m_Variables["UplinkDpchConfig"].Value;
                engine.UplinkLongScramblingCodeNumber = (int)m_Variables["3gppUplinkLongScramblingCodeNumber"].Value;
                engine.UseMultiChannelEstimator = (bool)m_Variables["useMultiChannelEstimator"].Value;
                engine.SyncConfig = (int)m_Variables["syncConfig"].Value;
                engine.FineTimingFlag = (bool)m_Variables["fineTimingFlag"].Value;
                engine.SCCPCHCodeIndex = (int)m_Variables["SCCPCHCodeIndex"].Value;
                engine.SCCPCHCodeLevel = (int)m_Variables["SCCPCHCodeLevel"].Value;
                engine.ReferenceDTCHReferencBits = (bool[])m_Variables["DTCHBitsInformation"].Value;
                engine.AutoDetectTFCIFlag = (bool)m_Variables["autoDetectionTFCI"].Value;
                engine.TFCIWordInput = (int)m_Variables["TFCIInput"].Value;
                succeeded = true;
            }
            else
            {
                mMeasurementIntegrity = mMeasurementIntegrity | IntegrityResult.MEAS_MEASUREMENT_ERROR;
                succeeded = false;
            }

            return succeeded;
        }

        /// <summary>
        /// This measurement has no pass/fail test results; the overall pass/fail value is set to -1.
        /// </summary>
        /// <returns>false</returns>
        public override bool CalculatePassFailTestResults()
        {
            // -1 marks that there is no pass/fail verdict for this measurement.
            mMeasOverallPassFail = -1.0;
            return false;
        }
        #endregion
    }
}
