/*
 * Runs a GSM loopback bit-error-rate measurement for the list sequencer and holds its results. The
 * constructor creates the engine and clears results, Prepare caches display and discard settings
 * and reports sampling needs, and SetupMeasEngine copies demodulation settings into the engine's
 * Bebop handler. After a capture, CollectResultsFromMeasEngine copies the engine's BER, bit counts
 * and pattern ID, or rejects the whole capture as discarded bits when BER is too high. The Get
 * methods read these fields by result index, and CalculateAverages pools bit counts across
 * descriptors to recompute BER, so Prepare must run before collection and formatting because both
 * depend on its cached settings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Agilent.SA.Types;
using Agilent.SA.MAC.Sequencer;
using Agilent.TMFrameworkInternal;
using Agilent.SA.MAC.Sequencer.MeasurementEngines;

namespace Agilent.SA.MAC
{
    // not reentrant
    public class GsmLoopbackBerMeasurementDescriptor : MeasurementDescriptorNotThreadSafe
    {
        /// <summary>
        /// When false, the numeric Matched_PatternID result is NaN; the formatted string does not
        /// check this flag.
        /// </summary>
        private bool mShowMatchedPatternID;
        /// <summary>
        /// When true, the Matched_PatternID result reports the discarded bit count instead of the
        /// pattern ID.
        /// </summary>
        private bool mShowDiscard;
        /// <summary>
        /// Scaled by 100 before it is compared with the engine's BER, which is in percent.
        /// </summary>
        private double mDiscardThreshold;

        #region Measurement Results

        /// <summary>
        /// Bit count of a capture rejected by the threshold; zero for accepted captures.
        /// </summary>
        private int mDiscardedBits;

        /// <summary>
        /// Percent; NaN after clearing, which the formatted result shows as "--- %".
        /// </summary>
        private float mBER;
        private int mTotalBits;
        private int mFailedBits;
        private int mMatchedPatternID;

        #endregion // Measurement Results
        public GsmLoopbackBerMeasurementDescriptor(IAnalysisStepCompletion analysisStep, IVariables macVariables)
            : base(ListSequencerMeasBitMap.GsmLoopbackBerMeas, analysisStep, macVariables, MeasRadioDeviceSupported.MS_ONLY)
        {
            mMeasEngine = GsmLoopbackBerMeasEngien.CreateInstance(mMeasurementName);
            // Calls the private helper so results start as NaN BER and zero counts before any
            // capture.
            this.DoClearMeasurementResults();
        }

        public override void Prepare(ListSequencerRadioStandard radioStandard, out double minRequiredSampleInterval, out double minRequiredIFBW, out double maxRequiredIFBWNoise)
        {
            // These cached settings are read later by CollectResultsFromMeasEngine and both Get
            // methods.
            mShowMatchedPatternID = (bool)m_Variables["Advanced GSM or EDGE LBER Show Matched Pattern ID"].Value;
            mShowDiscard = (bool)m_Variables["Advanced Gsm LBER Show Discard bits"].Value;
            mDiscardThreshold = (double)m_Variables["Advanced Gsm LBER Threashold"].Value;

            // One sample per 1/(510 kHz × 1.25) = 1/637500 s, about 1.57 µs, so the sample rate
            // must reach 1.25 times the 510 kHz bandwidth.
            minRequiredSampleInterval = 1.0 / (51.0E4 * 1.25);
            minRequiredIFBW = 510000.0;
            // The noise bandwidth limit is the same 510 kHz as the required IF bandwidth.
            maxRequiredIFBWNoise = minRequiredIFBW;
        }

        protected override void CollectResultsFromMeasEngine()
        {
            GsmLoopbackBerMeasEngien modMeasEngine = (GsmLoopbackBerMeasEngien)mMeasEngine;

            // OR keeps flags from earlier steps; integrity flags only accumulate here.
            this.mMeasurementIntegrity |= modMeasEngine.Integrity;

            // Set Results to zero if two many errors
            if (modMeasEngine.BER > (mDiscardThreshold * 100))
            {
                // With a threshold of 0.2 the limit is 20%, so an engine BER of 25% zeroes every
                // result and moves the engine's total bit count into mDiscardedBits.
                mBER = 0;
                mTotalBits = 0;
                mFailedBits = 0;
                mMatchedPatternID = 0;
                mDiscardedBits = modMeasEngine.TotalBits;
            }
            // normal condition
            else
            {
                // A BER equal to the limit still counts as normal.
                mBER = modMeasEngine.BER;
                mTotalBits = modMeasEngine.TotalBits;
                mFailedBits = modMeasEngine.FailedBits;
                mMatchedPatternID = modMeasEngine.MatchedPatternID;
                mDiscardedBits = 0;
            }


        }

        internal override void ClearMeasurementResults()
        {
            DoClearMeasurementResults();
        }

        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            string resultString = default(string);

            IFormatProvider formatter = EngineeringFormatter.Default;
            switch ((ListSequencerLoopbackBerResults)resultNumber)
            {
                case ListSequencerLoopbackBerResults.BER:
                    {
                        // Formats the float BER with a trailing percent sign unless it is NaN.
                        resultString = float.IsNaN(mBER) ? "--- %" : string.Format(formatter, "{0:A4}%", mBER);
                        break;
                    }
                case ListSequencerLoopbackBerResults.Total_Bits:
                    {
                        resultString = string.Format(formatter, "{0:A4}", mTotalBits);
                        break;
                    }
                case ListSequencerLoopbackBerResults.Failed_Bits:
                    {
                        resultString = string.Format(formatter, "{0:A4}", mFailedBits);
                        break;
                    }
                case ListSequencerLoopbackBerResults.Matched_PatternID:
                    {
                        // A trailing asterisk marks the value as a discarded bit count rather than
                        // a pattern ID.
                        if (mShowDiscard == true)
                        {
                            resultString = string.Format(formatter, "{0:A4}*", mDiscardedBits);
                        }
                        else
                        {
                            resultString = string.Format(formatter, "{0:A4}", mMatchedPatternID);
                        }
                        break;
                    }
                default:
                    {
                        // Any index outside the four known results throws.
                        throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "Unexpected GSMLoopbackBer value {0}", resultNumber));
                    }
            }
            return resultString;
        }

        public override double GetMeasurementResult(int resultNumber, object extension = null)
        {
            // Stays NaN only where a case below sets NaN; unknown indexes throw before returning.
            double resultValue = Double.NaN;

            switch ((ListSequencerLoopbackBerResults)resultNumber)
            {
                case ListSequencerLoopbackBerResults.BER:
                    {
                        resultValue = mBER;
                        break;
                    }
                case ListSequencerLoopbackBerResults.Total_Bits:
                    {
                        resultValue = mTotalBits;
                        break;
                    }
                case ListSequencerLoopbackBerResults.Failed_Bits:
                    {
                        resultValue = mFailedBits;
                        break;
                    }
                case ListSequencerLoopbackBerResults.Matched_PatternID:
                    {
                        // Hidden pattern IDs return NaN, whatever mShowDiscard holds.
                        if (mShowMatchedPatternID)
                        {
                            if (mShowDiscard == true)
                            {
                                resultValue = mDiscardedBits;
                            }
                            else
                            {
                                resultValue = mMatchedPatternID;
                            }
                        }
                        else
                        {
                            resultValue = Double.NaN;
                        }
                        break;
                    }
                default:
                    {
                        throw new ApplicationException(
                            string.Format(CultureInfo.InvariantCulture, "Unexpected GMSKPferResultSelection value {0}",
                            resultNumber));
                    }
            }
            return resultValue;
        }

        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            // Results are rebuilt from the list; the pattern ID becomes -1 rather than a
            // combination of the captures' IDs.
            mTotalBits = 0;
            mFailedBits = 0;
            mDiscardedBits = 0;
            mMatchedPatternID = -1;

            // The typed foreach casts each element, so a list holding another descriptor type
            // throws InvalidCastException.
            foreach (GsmLoopbackBerMeasurementDescriptor measurement in measurements)
            {
                mTotalBits = mTotalBits + measurement.mTotalBits;
                mFailedBits = mFailedBits + measurement.mFailedBits;
                // Discarded captures add only here, since their total and failed counts were
                // zeroed.
                mDiscardedBits = mDiscardedBits + measurement.mDiscardedBits;
            }
            // BER comes from pooled counts, weighting captures by bits: 3 of 1000 and 1 of 3000
            // give 4/4000 = 0.1%, not the mean of 0.3% and 0.033%. With zero total bits this is
            // float 0/0, giving NaN.
            mBER = 100.0f * mFailedBits / mTotalBits;
        }

        protected override bool SetupMeasEngine()
        {
            bool validConfig = true;
            // Setup is done only for the Bebop device; any other device flags an error and reports
            // an invalid configuration.
            GsmLoopbackBerMeasEngien modMeasEngine = (GsmLoopbackBerMeasEngien)mMeasEngine;


            RadioDevice radioDevice = RadioDevice;

            if (radioDevice == RadioDevice.Bebop)
            {
                // Each value is unboxed to an exact type, so a variable stored with a different
                // type, such as a double for a float setting, throws InvalidCastException.
                modMeasEngine.BebopHandler.FlexModulationFormat = (string)this.m_Variables["flexModulationFormat"].Value;
                modMeasEngine.BebopHandler.SymbolRate = (float)this.m_Variables["symbolRate"].Value;
                modMeasEngine.BebopHandler.IfFrequency = (float)this.m_Variables["ifFrequency"].Value;
                modMeasEngine.BebopHandler.AutoSync = (bool)this.m_Variables["autoSync"].Value;
                modMeasEngine.BebopHandler.CarrierMode = (int)this.m_Variables["carrierMode"].Value;
                modMeasEngine.BebopHandler.SyncMode = (int)this.m_Variables["syncMode"].Value;
                modMeasEngine.BebopHandler.BurstAlignGsmHalfBitOffsetFlag = (bool)this.m_Variables["burstAlignGSMHalfBitOffsetFlag"].Value;
                modMeasEngine.BebopHandler.DemodBitsComputeFlag = (bool)this.m_Variables["demodBitsComputeFlag"].Value;
                modMeasEngine.BebopHandler.IqConstellationComputeFlag = (bool)this.m_Variables["IQConstellationComputeFlag"].Value;
                modMeasEngine.BebopHandler.IqOffsetComputeFlag = (bool)this.m_Variables["IQOffsetComputeFlag"].Value;
                modMeasEngine.BebopHandler.SpectralInversionFlag = (bool)this.m_Variables["spectralInversionFlag"].Value;
                modMeasEngine.BebopHandler.T0OnlyComputeFlag = (bool)this.m_Variables["T0OnlyComputeFlag"].Value;
                modMeasEngine.BebopHandler.TimeSlotOnFlag = (bool)this.m_Variables["timeSlotOnFlag"].Value;
                modMeasEngine.BebopHandler.TimeSlotType = (int)this.m_Variables["timeSlotType"].Value;
                modMeasEngine.BebopHandler.PreTriggerPoints = (int)this.m_Variables["preTriggerPoints"].Value;
                modMeasEngine.BebopHandler.MultiCarrierTolerantFilterOnFlag = (bool)this.m_Variables["multiCarrierTolerantFilterOnFlag"].Value;
                modMeasEngine.BebopHandler.LoopbackMode = (int)this.m_Variables["loopbackMode"].Value;
                // The four bit patterns are given to the handler as boolean arrays.
                modMeasEngine.BebopHandler.BitPatternID1 = (bool[])this.m_Variables["bitPatternID1"].Value;
                modMeasEngine.BebopHandler.BitPatternID2 = (bool[]) this.m_Variables["bitPatternID2"].Value;
                modMeasEngine.BebopHandler.BitPatternID3 = (bool[]) this.m_Variables["bitPatternID3"].Value;
                modMeasEngine.BebopHandler.BitPatternID4 = (bool[]) this.m_Variables["bitPatternID4"].Value;


                validConfig = true;
            }
            else
            {
                // Marks the measurement as failed in integrity while returning false to the
                // caller.
                mMeasurementIntegrity |= IntegrityResult.MEAS_MEASUREMENT_ERROR;
                validConfig = false;
            }
            return validConfig;
        }

        private void DoClearMeasurementResults()
        {
            // -1.0 marks the pass/fail verdict as not yet set.
            mMeasOverallPassFail = -1.0;

            mBER = Single.NaN;
            mTotalBits = 0;
            mFailedBits = 0;
            // Pattern ID clears to 0 here, while CalculateAverages sets -1.
            mMatchedPatternID = 0;
            mDiscardedBits = 0;
        }
    }
}
