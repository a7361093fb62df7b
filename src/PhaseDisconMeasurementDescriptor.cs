/*
 * Sets up a phase-discontinuity measurement engine for a mobile-station radio and holds its
 * per-slot results in eight reused arrays of 90 floats. SetupMeasEngine turns the analysis
 * interval into a capped slot count and copies named variables into the engine.
 * CollectResultsFromMeasEngine then reads the count back, merges the engine's integrity flags and
 * sets every array entry past the valid range to NaN. Results are read either as the single scalar
 * slot count or as whole arrays; the formatted form only gives a placeholder text.
 */
using System.Collections.Generic;
using System.Globalization;

using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    public class PhaseDisconMeasurementDescriptor : MeasurementDescriptorNotThreadSafe
    {
        /// <summary>
        /// Length of each result array. In half-slot mode the slot count is capped at 45 and later
        /// doubled when results are collected, so both modes index at most 90 entries.
        /// </summary>
        public const int NUM_OF_MAX_SLOTS_RESULTS = 90;
        public const double BEBOP_MARGIN_TIME = 0.0008666666666666666; //For Geo3 HW, need some extra time to avoid capture starting in middle of BAND OFF

        /// <summary>
        /// Same object as the base mMeasEngine, held under its concrete type so slot settings can
        /// be written and read without casting each time.
        /// </summary>
        private PhaseDisconMeasEngine mPhaseDisconMeasEngine;
        /// <summary>
        /// A double so NaN can mark "no result"; GetMeasurementResult returns it unchanged for
        /// Number_Of_Slot.
        /// </summary>
        private double m_NumberOfSlots;

        /// <summary>
        /// Allocated once and reused across runs: clearing overwrites entries instead of replacing
        /// the arrays.
        /// </summary>
        private float[] m_absPhaseResults = new float[NUM_OF_MAX_SLOTS_RESULTS];
        private float[] m_phaseDisconResults = new float[NUM_OF_MAX_SLOTS_RESULTS];
        private float[] m_rmsEvmResults = new float[NUM_OF_MAX_SLOTS_RESULTS];
        private float[] m_rmsFreqErrorResults = new float[NUM_OF_MAX_SLOTS_RESULTS];
        private float[] m_rmsPhaseErrorResults = new float[NUM_OF_MAX_SLOTS_RESULTS];
        private float[] m_rmsMagErrorResults = new float[NUM_OF_MAX_SLOTS_RESULTS];
        private float[] m_iqOffsetResults = new float[NUM_OF_MAX_SLOTS_RESULTS];
        private float[] m_slotPowerResults = new float[NUM_OF_MAX_SLOTS_RESULTS];

        /// <summary>
        /// Each property hands out the live array, not a copy, so callers see later clears and
        /// collections in place.
        /// </summary>
        public float[] PhaseDiscon { get { return m_phaseDisconResults; } }
        public float[] Phase { get { return m_absPhaseResults; } }
        public float[] RmsEVM { get { return m_rmsEvmResults; } }
        public float[] RmsMagError { get { return m_rmsMagErrorResults; } }
        public float[] IQOffset { get { return m_iqOffsetResults; } }
        public float[] FreqError { get { return m_rmsFreqErrorResults; } }
        public float[] PhaseError { get { return m_rmsPhaseErrorResults; } }
        public float[] SlotPower { get { return m_slotPowerResults; } }

        public PhaseDisconMeasurementDescriptor(IAnalysisStepCompletion analysisStep, IVariables macVariables, double frequency)
            : base(ListSequencerMeasBitMap.LIST_SEQUENCER_PHASE_DISCON_RESULTS, analysisStep, macVariables, MeasRadioDeviceSupported.MS_ONLY)
        {
            // The engine comes from a factory keyed by the base class's measurement name; the "as"
            // cast yields null if it returns another engine type.
            mMeasEngine = PhaseDisconMeasEngine.CreateInstance(mMeasurementName);
            mPhaseDisconMeasEngine = mMeasEngine as PhaseDisconMeasEngine;
            // Starts every result at NaN so nothing reads as measured before the first run.
            DoClearMeasurementResults();
        }

        #region Common Methods Overridden

        /// <summary>
        /// Resets the count, the overall pass/fail status and all eight arrays; the constructor
        /// calls it directly and ClearMeasurementResults forwards to it.
        /// </summary>
        private void DoClearMeasurementResults()
        {
            m_NumberOfSlots = double.NaN;
            mMeasOverallPassFail = (double)PassFailStatus.PASSFAIL_NOT_AVAILABLE;

            for (int resultNumber = 0; resultNumber < NUM_OF_MAX_SLOTS_RESULTS; resultNumber++)
            {
                m_absPhaseResults[resultNumber] = float.NaN;
                m_phaseDisconResults[resultNumber] = float.NaN;
                m_rmsEvmResults[resultNumber] = float.NaN;
                m_rmsFreqErrorResults[resultNumber] = float.NaN;
                m_rmsPhaseErrorResults[resultNumber] = float.NaN;
                m_rmsMagErrorResults[resultNumber] = float.NaN;
                m_iqOffsetResults[resultNumber] = float.NaN;
                m_slotPowerResults[resultNumber] = float.NaN;
            }
        }

        public override void CalculateAmplitudeCorrectedResults(double AcqAmpCorr)
        {
        }

        /// <summary>
        /// Averaging across runs is not performed; the call only ORs the measurement-error flag
        /// into the integrity result and leaves the arrays as they are.
        /// </summary>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            mMeasurementIntegrity = mMeasurementIntegrity | IntegrityResult.MEAS_MEASUREMENT_ERROR;
        }

        /// <summary>
        /// Returns false with an integrity flag when the device is not a mobile station or the
        /// interval yields no slot; otherwise it copies every setting into the engine and returns
        /// true.
        /// </summary>
        protected override bool SetupMeasEngine()
        {
            bool bOK = true;

            RadioDevice radioDevice = RadioDevice;

            // Truncating cast. For AnalysisInterval 0.01 s: (0.01 - 0.000866667) / 0.000666667 =
            // 13.7, giving 13. An interval at or below the margin truncates to zero or less and
            // leads to the insufficient-data branch.
            int UserEntryTotalNumSlots = (int)((this.AnalysisInterval - BEBOP_MARGIN_TIME) / 6.6666666666666664e-4);
            // Half-slot mode is judged from evmLengthInChips. Here the cap is 45, and because
            // CollectResultsFromMeasEngine doubles the count in this mode, 45 × 2 keeps indices
            // within 90.
            if (UtilPowerStep.IsHalfslotMode((int)m_Variables["evmLengthInChips"].Value))
            {
                if (45 < UserEntryTotalNumSlots) { UserEntryTotalNumSlots = 45; }
            }
            else
            {
                if (NUM_OF_MAX_SLOTS_RESULTS < UserEntryTotalNumSlots) { UserEntryTotalNumSlots = NUM_OF_MAX_SLOTS_RESULTS; }
            }
            
            if (radioDevice == RadioDevice.MS)
            {
                if (UserEntryTotalNumSlots <= 0)
                {
                    mMeasurementIntegrity |= IntegrityResult.MEAS_INSUFFICIENT_DATA;
                    bOK = false;
                }
                else
                {
                    // TotalNumSlots set here is what CollectResultsFromMeasEngine reads back as
                    // the result count.
                    mPhaseDisconMeasEngine.TotalNumSlots                  = UserEntryTotalNumSlots;
                    // Each value is cast directly from the variable store, so a stored value of a
                    // different type than the cast throws InvalidCastException.
                    mPhaseDisconMeasEngine.UplinkLongScramblingCodeNumber = (int)m_Variables["3gppUplinkLongScramblingCodeNumber"].Value;
                    mPhaseDisconMeasEngine.SignalChipRate                 = (float)m_Variables["signalChipRate"].Value;
                    mPhaseDisconMeasEngine.ActiveIDMode                   = (int)m_Variables["activeIDMode"].Value;
                    mPhaseDisconMeasEngine.ActiveFlagUserEntryV           = (float[])m_Variables["activeFlagUserEntryV"].Value;
                    mPhaseDisconMeasEngine.EvmLengthInChips               = (int)m_Variables["evmLengthInChips"].Value;
                    mPhaseDisconMeasEngine.SkipRxFilter                   = (bool)m_Variables["skipRxFilter"].Value;
                    mPhaseDisconMeasEngine.CalculateEVMWithoutHeadAndTail = (bool)m_Variables["calculateEVMWithoutHeadAndTail"].Value;

                    mPhaseDisconMeasEngine.MeasType                       = (PowerStep.MeasTypeEnum)m_Variables["MeasType"].Value;

                    mPhaseDisconMeasEngine.RRCFilterAlpha = (double)m_Variables["RRCFilterAlpha"].Value;

                    mPhaseDisconMeasEngine.SyncStartSlot                  = (int)m_Variables["SyncStartSlot"].Value;
                    mPhaseDisconMeasEngine.SyncStartSlotState             = (bool)m_Variables["SyncStartSlotState"].Value;

                    mPhaseDisconMeasEngine.SlotFormat                     = (PowerStep.SlotFormatEnum)m_Variables["SlotFormat"].Value;
                    mPhaseDisconMeasEngine.SlotOffset                     = (double)m_Variables["SlotOffset"].Value;

                    mPhaseDisconMeasEngine.MeasDelay                   = (double)m_Variables["MeasDelay"].Value;
                    mPhaseDisconMeasEngine.MeasInterval                = (double)m_Variables["MeasInterval"].Value;

                    mPhaseDisconMeasEngine.PCGLength          = (double)m_Variables["PCGLength"].Value;
                    mPhaseDisconMeasEngine.PreambleSignature  = (int)m_Variables["PreambleSignature"].Value;
                    bOK = true;
                }
            }
            else
            {
                mMeasurementIntegrity |= IntegrityResult.MEAS_MEASUREMENT_ERROR;
                bOK = false;
            }

            return bOK;
        }

        /// <summary>
        /// Fixed requirements whatever radioStandard is; the noise IF bandwidth limit equals the
        /// minimum IF bandwidth.
        /// </summary>
        public override void Prepare(ListSequencerRadioStandard radioStandard, out double minRequiredSampleInterval, out double minRequiredIFBW, out double maxRequiredIFBWNoise)
        {
            minRequiredIFBW = 5e6;
            maxRequiredIFBWNoise = minRequiredIFBW;
            minRequiredSampleInterval = 1.6e-7;
        }

        protected override void CollectResultsFromMeasEngine()
        {
            m_NumberOfSlots = mPhaseDisconMeasEngine.TotalNumSlots;

            // The first discontinuity entry is forced to NaN on every collection, whatever it
            // held.
            m_phaseDisconResults[0] = float.NaN;

            // ORed in, so flags raised during setup are kept alongside the engine's.
            mMeasurementIntegrity = mMeasurementIntegrity | mMeasEngine.Integrity;

            // Example: 30 slots in half-slot mode gives IndexMax 60, so entries 60–89 of the seven
            // half-slot arrays become NaN, while slot power resets only 30–89.
            int IndexMax = (int)m_NumberOfSlots;
            if (UtilPowerStep.IsHalfslotMode(mPhaseDisconMeasEngine.EvmLengthInChips))
            {
                IndexMax *= 2;
            }

            // Resets entries past the valid range so values left by an earlier, longer run are not
            // reported; with IndexMax 90 or more the loop does nothing.
            for (int i = IndexMax; i < NUM_OF_MAX_SLOTS_RESULTS; i++)
            {
                m_absPhaseResults[i] = float.NaN;
                m_phaseDisconResults[i] = float.NaN;
                m_rmsEvmResults[i] = float.NaN;
                m_rmsFreqErrorResults[i] = float.NaN;
                m_rmsPhaseErrorResults[i] = float.NaN;
                m_rmsMagErrorResults[i] = float.NaN;
                m_iqOffsetResults[i] = float.NaN;
            }

            // Slot power uses the unscaled count: one entry per slot, even in half-slot mode.
            for (int i = (int)m_NumberOfSlots; i < NUM_OF_MAX_SLOTS_RESULTS; i++)
            {
                m_slotPowerResults[i] = float.NaN;
            }
        }

        internal override void ClearMeasurementResults()
        {
            DoClearMeasurementResults();
        }

        #endregion

        #region Common Public Methods

        /// <summary>
        /// The slot count and the seven array results format only as the fixed text "(Remote
        /// only)". Slot_Power is not among these cases, so it reaches the default and throws like
        /// an unknown value.
        /// </summary>
        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            string formattedResult = null;
             switch ((ListSequencerPhaseDisconResults)resultNumber)
             {
                 case ListSequencerPhaseDisconResults.Number_Of_Slot:
                 case ListSequencerPhaseDisconResults.Phase:
                 case ListSequencerPhaseDisconResults.Phase_Discon:
                 case ListSequencerPhaseDisconResults.RMS_EVM:
                 case ListSequencerPhaseDisconResults.RMS_Mag_Error:
                 case ListSequencerPhaseDisconResults.IQ_Offset:
                 case ListSequencerPhaseDisconResults.Freq_Error:
                 case ListSequencerPhaseDisconResults.Phase_Error:
                     {
                        formattedResult = "(Remote only)";
                     }
                     break;
                 default:
                     {
                         throw new System.ApplicationException(
                             string.Format(CultureInfo.InvariantCulture,
                             "Unexpected PhaseDiscon Results value {0}", resultNumber));
                     }
             }

           return formattedResult;
        }

        /// <summary>
        /// Only Number_Of_Slot has a scalar value; every other result number, the array results
        /// included, throws ApplicationException.
        /// </summary>
        public override double GetMeasurementResult(int resultNumber, object extension = null)
        {
            double result = double.NaN;
            switch ((ListSequencerPhaseDisconResults)resultNumber)
            {
                case ListSequencerPhaseDisconResults.Number_Of_Slot:
                    result = m_NumberOfSlots;
                    break;
                default:
                    {
                        throw new System.ApplicationException(
                            string.Format(CultureInfo.InvariantCulture,
                            "Unexpected PhaseDiscon Results value {0}", resultNumber));
                    }
            }
            return result;
        }

        /// <summary>
        /// Returns the stored array itself for the eight per-slot results, and null instead of
        /// throwing for anything else, Number_Of_Slot included.
        /// </summary>
        public override float[] GetMeasurementResultArray(int resultNumber)
        {
            float[] floatResult = null;
            switch ((ListSequencerPhaseDisconResults)resultNumber)
            {
                case ListSequencerPhaseDisconResults.Phase:
                    floatResult = m_absPhaseResults;
                    break;
                case ListSequencerPhaseDisconResults.Phase_Discon:
                    floatResult = m_phaseDisconResults;
                    break;
                case ListSequencerPhaseDisconResults.RMS_EVM:
                    floatResult = m_rmsEvmResults;
                    break;
                case ListSequencerPhaseDisconResults.RMS_Mag_Error:
                    floatResult = m_rmsMagErrorResults;
                    break;
                case ListSequencerPhaseDisconResults.IQ_Offset:
                    floatResult = m_iqOffsetResults;
                    break;
                case ListSequencerPhaseDisconResults.Freq_Error:
                    floatResult = m_rmsFreqErrorResults;
                    break;
                case ListSequencerPhaseDisconResults.Phase_Error:
                    floatResult = m_rmsPhaseErrorResults;
                    break;
                case ListSequencerPhaseDisconResults.Slot_Power:
                    floatResult = m_slotPowerResults;
                    break;
                default:
                    floatResult = null;
                    break;
            }
            return floatResult;
        }

        #endregion
    }
}
