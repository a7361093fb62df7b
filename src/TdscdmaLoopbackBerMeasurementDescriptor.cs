/*
 * Runs a TD-SCDMA loopback bit-error-rate measurement for a mobile-station radio and turns the
 * engine's bit counts into a percentage. Prepare fixes the sampling and IF bandwidth needs and
 * reads whether the CRC flag and TFCI word are shown. SetupMeasEngine copies many named variables
 * into the engine and derives a subframe count from the analysis interval.
 * CollectResultsFromMeasEngine takes counts only when integrity is clean, and CalculateAverages
 * pools counts across descriptors into one rate. Prepare has to run before results are read,
 * because the Matched_PatternID show/hide choice comes from it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Agilent.SA.Dsp;
using Agilent.SA.Types;
using Agilent.SA.MAC.Sequencer.MeasurementEngines;
using Agilent.TMFrameworkInternal;

namespace Agilent.SA.MAC
{
    public class TdscdmaLoopbackBerMeasurementDescriptor : MeasurementDescriptorNotThreadSafe
    {
        /// <summary>
        /// Divisor that turns AnalysisInterval into a whole number of subframes in SetupMeasEngine.
        /// </summary>
        private const double TDSCDMA_LBER_SUBFRAME_LENGTH_INSECOND = 0.005;//5ms
        private const double TDSCDMA_LBER_ACQUSITION_MARGIN = -10e-6;
        private const int TDSCDMA_BEBOP_LBER_SUBFRAM_NUMER = 5;

        private double mFrequency;

        /// <summary>
        /// Failed bits as a percentage of total bits; NaN means no rate exists and formats as "---
        /// %".
        /// </summary>
        private float mBER;
        private int mTotalBits;
        private int mFailedBits;
        /// <summary>
        /// Holds 10 or 20 after a clean collection, 0 after a clear or when integrity flags are
        /// set, and -1 after averaging. It is added to mTFCIWordOutput to form Matched_PatternID.
        /// </summary>
        private int mDTCHCRCFlag;
        private int mTFCIWordOutput;
        /// <summary>
        /// Assigned only in Prepare; until then it is false, and Matched_PatternID reports -1.
        /// </summary>
        private bool mShowTFCIAndCRCFlag;

        public TdscdmaLoopbackBerMeasurementDescriptor(IAnalysisStepCompletion analysisStep, IVariables macVariables, double frequency, double triggerDelay)
            : base(ListSequencerMeasBitMap.TDSCDMA_LOOPBACK_BER_RESULTS, analysisStep, macVariables, MeasRadioDeviceSupported.MS_ONLY)
        {
            // The trigger delay is passed to the engine factory and is not kept on this
            // descriptor.
            mMeasEngine = TdscdmaLoopbackBerMeasEngine.CreateInstance(mMeasurementName, triggerDelay);

            mFrequency = frequency;

            DoClearMeasurementResults();
        }

        /// <summary>
        /// Leaves mShowTFCIAndCRCFlag untouched, so the setting read in Prepare survives a clear.
        /// </summary>
        private void DoClearMeasurementResults()
        {
            mBER = float.NaN;
            mTotalBits = 0;
            mFailedBits = 0;
            mDTCHCRCFlag = 0;
            mTFCIWordOutput = 0;
        }
        
        public override void Prepare(ListSequencerRadioStandard radioStandard, out double minRequiredSampleInterval, out double minRequiredIFBW, out double maxRequiredIFBWNoise)
        {
            minRequiredSampleInterval = 5.333333333333333e-7;
            minRequiredIFBW = 1.5e6;
            maxRequiredIFBWNoise = minRequiredIFBW;
            // Unboxed straight to bool, so a stored value of another type throws
            // InvalidCastException.
            mShowTFCIAndCRCFlag = (bool)m_Variables["Advanced Tdscdma LBER Show CRC Flag and TFCI Word"].Value;
        }

        protected override void CollectResultsFromMeasEngine()
        {
            TdscdmaLoopbackBerMeasEngine tdscdmaLoopbackBerMeasEngine = (TdscdmaLoopbackBerMeasEngine)mMeasEngine;
            // The check below tests the merged flags, so a flag raised earlier in the run also
            // blocks the counts, not only one from the engine.
            mMeasurementIntegrity |= tdscdmaLoopbackBerMeasEngine.Integrity;

            // Counts are taken only on a clean integrity result. On any integrity flag the counts
            // and flags are zeroed and BER is NaN, which shows as "--- %".
            if (mMeasurementIntegrity == IntegrityResult.INTEGRITY_OK)
            {
                // Example: CRC flag true and TFCI word 3 give Matched_PatternID 10 + 3 = 13; false
                // gives 20 + 3 = 23.
                mDTCHCRCFlag = (tdscdmaLoopbackBerMeasEngine.DTCHCRCFlag == true) ? 10 : 20;
                mTFCIWordOutput = tdscdmaLoopbackBerMeasEngine.TFCIWordOutput;

                mTotalBits = tdscdmaLoopbackBerMeasEngine.TotalBits;
                mFailedBits = tdscdmaLoopbackBerMeasEngine.FailedBits;

                // With zero total bits mBER keeps its previous value (NaN after a clear) instead
                // of dividing by zero. Example: 12 failed of 4800 gives 100 × 12 / 4800 = 0.25 %.
                if (mTotalBits != 0)
                {
                    mBER = (100.0f * mFailedBits) / mTotalBits;
                }
            }
            else
            {
                mTotalBits = 0;
                mFailedBits = 0;
                mBER = float.NaN;
                mDTCHCRCFlag = 0;
                mTFCIWordOutput = 0;
            }
        }

        internal override void ClearMeasurementResults()
        {
            DoClearMeasurementResults();
        }

        /// <summary>
        /// Values go through EngineeringFormatter with the A4 format. Only BER has a NaN
        /// placeholder; the integer counts always format as numbers, 0 when nothing was collected.
        /// </summary>
        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
       
            string result = null;
            IFormatProvider format = EngineeringFormatter.Default;

            switch ((ListSequencerLoopbackBerResults)resultNumber)
            {
                case ListSequencerLoopbackBerResults.BER:
                    result = (float.IsNaN(mBER))
                        ? "--- %"
                        : string.Format(format, "{0:A4}%", mBER);
                    break;
                case ListSequencerLoopbackBerResults.Total_Bits:
                 
                    result = string.Format(format, "{0:A4}", mTotalBits);
                    break;
                case ListSequencerLoopbackBerResults.Failed_Bits:
                    
                    result = string.Format(format, "{0:A4}", mFailedBits);
                    break;
                case ListSequencerLoopbackBerResults.Matched_PatternID:
                    // With the flag off, -1 is reported instead of the stored sum.
                    if (mShowTFCIAndCRCFlag)
                    {
                        result = string.Format(format, "{0:A4}", mDTCHCRCFlag+mTFCIWordOutput);
                    }else
                    {
                        result = string.Format(format, "{0:A4}", -1);
                    }
                    break;
                default:
                    throw new ApplicationException(
                        string.Format(CultureInfo.InvariantCulture,
                        "Unexpected TdscdmaLoopbackBer value {0}", resultNumber));
            }
            return result;
        }

        /// <summary>
        /// Integer counts are widened to double, and BER is returned as NaN when no rate exists.
        /// </summary>
        public override double GetMeasurementResult(int resultNumber, object extension = null)
        {
            double result = double.NaN;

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
                    if (mShowTFCIAndCRCFlag)
                    {
                        result = mDTCHCRCFlag + mTFCIWordOutput;
                    }else
                    {
                        result = -1;
                    }
                    break;
                default:
                    throw new ApplicationException(
                        string.Format(CultureInfo.InvariantCulture,
                        "Unexpected TdscdmaLoopbackBerResultSelection value {0}", resultNumber));
            }
            return result;
        }

        /// <summary>
        /// Pools raw counts instead of averaging per-run percentages, so runs with more bits weigh
        /// more. Example: 2 of 1000 (0.2 %) and 30 of 3000 (1 %) pool to 32 of 4000 = 0.8 %, not
        /// the mean of 0.6 %.
        /// </summary>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            // Reset first, so this descriptor's own counts are included only if it is in the list.
            mTotalBits = 0;
            mFailedBits = 0;
            // The foreach casts each element, so a list holding any other descriptor type throws
            // InvalidCastException.
            foreach (TdscdmaLoopbackBerMeasurementDescriptor measurement in measurements)
            {
                mTotalBits += measurement.mTotalBits;
                mFailedBits += measurement.mFailedBits;
            }

            // If all runs had zero bits, mBER keeps its previous value.
            if (mTotalBits != 0)
            {
                mBER = (100.0f * mFailedBits) / mTotalBits;
            }

            // Both become -1, so an averaged result reads Matched_PatternID -2 when the show flag
            // is on.
            mDTCHCRCFlag = -1;
            mTFCIWordOutput = -1;
        }

        /// <summary>
        /// Only a mobile-station device is configured. Any other device gets the measurement-error
        /// flag and returns false without touching the engine.
        /// </summary>
        protected override bool SetupMeasEngine()
        {
            bool bOK = true;

            RadioDevice radioDevice = RadioDevice;

            if (radioDevice == RadioDevice.MS)
            {
                // The "as" cast gives null if mMeasEngine is a different engine type.
                var blerEngine = mMeasEngine as TdscdmaLoopbackBerMeasEngine;
                // Each value is cast directly from the variable store; the cast type must match
                // the stored value's type, or InvalidCastException is thrown.
                blerEngine.DisableFilterDelayTruncation = (bool)m_Variables["DisableFilterDelayTruncation"].Value;
                blerEngine.Alpha = (float)m_Variables["Alpha"].Value;
                blerEngine.SignalChipRate = (float)m_Variables["SignalChipRate"].Value;
                blerEngine.SpectralInversion = (bool)m_Variables["SpectralInversion"].Value;
                blerEngine.Enable8PSKFeatures = (bool)m_Variables["Enable8PSKFeatures"].Value;
                blerEngine.EnableHSDPAFeatures = (bool)m_Variables["EnableHSDPAFeatures"].Value;

                blerEngine.ModFormatIDMode = (int)m_Variables["ModFormatIDMode"].Value;
                blerEngine.ModFormatUserEntryV = (int[])m_Variables["ModFormatUserEntryV"].Value;

                blerEngine.MBDFlag = (bool)m_Variables["MBDFlag"].Value;

                // Counts whole subframes in the interval, at least one. Example: 0.012 s gives
                // floor(2.4) = 2; 0.003 s gives 0, which is raised to 1.
                int calNum = (int)Math.Floor(AnalysisInterval / TDSCDMA_LBER_SUBFRAME_LENGTH_INSECOND);
                if (calNum < 1)
                {
                    calNum = 1;
                }
                blerEngine.TdscdmaSubFrameNumberUnderTest = calNum;

                blerEngine.TdscdmaSubFrameUnderTest = (int)m_Variables["TdscdmaSubFrameUnderTest"].Value;
                blerEngine.TdscdmaSlotUnderTest = (string)m_Variables["TdscdmaSlotUnderTest"].Value;
                blerEngine.TdscdmaMaxUserNum0 = (int)m_Variables["TdscdmaMaxUserNum0"].Value;
                blerEngine.TdscdmaMaxUserNum1 = (int)m_Variables["TdscdmaMaxUserNum1"].Value;
                blerEngine.TdscdmaMaxUserNum2 = (int)m_Variables["TdscdmaMaxUserNum2"].Value;
                blerEngine.TdscdmaMaxUserNum3 = (int)m_Variables["TdscdmaMaxUserNum3"].Value;
                blerEngine.TdscdmaMaxUserNum4 = (int)m_Variables["TdscdmaMaxUserNum4"].Value;
                blerEngine.TdscdmaMaxUserNum5 = (int)m_Variables["TdscdmaMaxUserNum5"].Value;
                blerEngine.TdscdmaMaxUserNum6 = (int)m_Variables["TdscdmaMaxUserNum6"].Value;
                blerEngine.TdscdmaMaxUserNum = (int)m_Variables["TdscdmaMaxUserNum"].Value;
                blerEngine.TdscdmaRelativeTimingReference = (int)m_Variables["TdscdmaRelativeTimingReference"].Value;
                blerEngine.ActiveIDThresholdSettingMode = (int)m_Variables["ActiveIDThresholdSettingMode"].Value;
                blerEngine.ActiveIDPowerThreshold = (float)m_Variables["ActiveIDPowerThreshold"].Value;
                blerEngine.TdscdmaScrambleCodeID = (int)m_Variables["TdscdmaScrambleCodeID"].Value;
                blerEngine.TdscdmaBaseMidAmbleID = (int)m_Variables["TdscdmaBaseMidAmbleID"].Value;
                blerEngine.PhaseRotateEstimateFlag = (bool)m_Variables["phaseRotateEstimateFlag"].Value;
                blerEngine.FrequencyReference = (int)m_Variables["FrequencyReference"].Value;
                blerEngine.UpDnSwitchPoint = (int)m_Variables["UpDnSwitchPoint"].Value;
                blerEngine.TdscdmaDLPilotID = (int)m_Variables["TdscdmaDLPilotID"].Value;
                blerEngine.EvmIncludingIQOffset = (bool)m_Variables["EvmIncludingIQOffset"].Value;
                blerEngine.UseMultiChannelEstimator = (bool)m_Variables["UseMultiChannelEstimator"].Value;
                blerEngine.ActiveIDMode = (int)m_Variables["ActiveIDMode"].Value;
                blerEngine.ActiveStatusV = (int[])m_Variables["ActiveStatusV"].Value;
                blerEngine.MidambleShiftPowerMode = (int)m_Variables["MidambleShiftPowerMode"].Value;
                blerEngine.MidambleShiftsCodeChannelEntryV = (int[])m_Variables["MidambleShiftsCodeChannelEntryV"].Value;
                blerEngine.PhaseRotateCodeChannelEntryV = (float[])m_Variables["PhaseRotateCodeChannelEntryV"].Value;
                blerEngine.TdscdmaMidAmbleDerivationDirection = (bool)m_Variables["TdscdmaMidAmbleDerivationDirection"].Value;
                blerEngine.TdscdmaSubFrameBoundaryStart = (int)m_Variables["TdscdmaSubFrameBoundaryStart"].Value;
                blerEngine.TdscdmaSubFrameOffset = (int)m_Variables["TdscdmaSubFrameOffset"].Value;
                blerEngine.TdscdmaSOADLPilotID = (int)m_Variables["TdscdmaSOADLPilotID"].Value;
                blerEngine.TdscdmaULPilotID = (int)m_Variables["TdscdmaULPilotID"].Value;
                blerEngine.ActiveSlotThresholdIndB = (float)m_Variables["ActiveSlotThresholdIndB"].Value;
                blerEngine.NoPilot = (bool)m_Variables["NoPilot"].Value;
                blerEngine.TDSCDMAMultiCarrierFilterOn = (bool)m_Variables["TdscdmaMultiCarrierFilterOn"].Value;
                blerEngine.MidambleShiftMode = (int)m_Variables["MidambleShiftMode"].Value;
                blerEngine.MidambleShiftsUserEntryV = (int[])m_Variables["MidambleShiftsUserEntryV"].Value;
                blerEngine.FrameTriggerOn = (bool)m_Variables["FrameTriggerOn"].Value;
                blerEngine.FrameTriggerDelayInSeconds = (float)m_Variables["FrameTriggerDelayInSeconds"].Value;
                blerEngine.CarrierFreqShiftFlag = (bool)m_Variables["CarrierFreqShiftFlag"].Value;
                blerEngine.CarrierFreqOffset = (float)m_Variables["CarrierFreqOffset"].Value;
                blerEngine.AnalysisSubFrame = (int)m_Variables["AnalysisSubFrame"].Value;
                blerEngine.Normalize = (bool)m_Variables["Normalize"].Value;
                blerEngine.SpreadCodeLen = (int)m_Variables["SpreadCodeLen"].Value;
                blerEngine.CodeChannel = (int)m_Variables["CodeChannel"].Value;

                blerEngine.DemodAnalysisCodeIndex = (int)m_Variables["DemodAnalysisCodeIndex"].Value;
                blerEngine.DemodAnalysisCodeLevel = (int)m_Variables["DemodAnalysisCodeLevel"].Value;
                blerEngine.singleCodeRMC = (bool)m_Variables["singleCodeRMC"].Value;
                blerEngine.mediator = (string)m_Variables["mediator"].Value;

                blerEngine.berAnalysisCodeLevel = (int)m_Variables["berAnalysisCodeLevel"].Value;
                blerEngine.berAnalysisCodeIndex0 = (int)m_Variables["berAnalysisCodeIndex0"].Value;
                blerEngine.berAnalysisCodeIndex1 = (int)m_Variables["berAnalysisCodeIndex1"].Value;
                
                // Keys do not always match property names: "TFCI" feeds TFCIWord, and
                // "DTCHBitsInformation" feeds ReferenceDTCHBitsPattern.
                blerEngine.TFCIWord = (int)m_Variables["TFCI"].Value;
                blerEngine.tdscdmaAutoDetectionTFCI = (bool)m_Variables["tdscdmaAutoDetectionTFCI"].Value;
                blerEngine.ReferenceDTCHBitsPattern = (bool[])m_Variables["DTCHBitsInformation"].Value;
                bOK = true;
            }
            else
            {
                mMeasurementIntegrity |= IntegrityResult.MEAS_MEASUREMENT_ERROR;
                bOK = false;
            }

            return bOK;
        }
        /// <summary>
        /// No limits are evaluated: status is set to not available and false is returned on every
        /// call.
        /// </summary>
        public override bool CalculatePassFailTestResults()
        {
            mMeasOverallPassFail = (double)PassFailStatus.PASSFAIL_NOT_AVAILABLE;
            return false;
        }
       
    }
}
