/*
 * Runs a TD-SCDMA modulation-accuracy calculation on one block of interleaved IQ samples and
 * exposes its results through read-only properties. Before each run, the measurement interface
 * sets the setup properties. RunCalculation then copies them into the shared variable table and
 * the handler, executes the handler, and maps its error ID to an integrity result. When that
 * result is OK, TdscdmaModAccCalcResults derives slot-level values, and the slot time offset is
 * rebased to the trigger. Result getters read the variable table, which the handler fills through
 * variable couplings made once at construction.
 */
using System;
using System.Linq;

using Agilent.Common.MemoryManager;
using Agilent.SA.BackusDsp;
using Agilent.SA.Diagnostics;
using Agilent.SA.Dsp;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.InstInterfaces;
using Agilent.SA.RathMath;
using Agilent.SA.Types;
using Agilent.SA.MAC.Sequencer.MeasurementEngines;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
	// each measurement subclasses an engine. 
    internal class TdscdmaModAccMeasEngine : MeasEngineBase
    {
        /// <summary>
        /// Number of entries in each per-slot result array created in ConstructVariables.
        /// </summary>
        public const int TIMESLOT_NUMBER = 9;
        /// <summary>
        /// Chip position that RunCalculation compares against as the first of three slot-start
        /// candidates. The candidates step by CHIPS_PER_SLOT.
        /// </summary>
        public const int OFFSET_CHIP_TS1 = 1216;
        public const int CHIPS_PER_SLOT = 864;
        /// <summary>
        /// Largest distance, in chips, between the time offset and a slot-start candidate for that
        /// candidate to be subtracted in the frame-boundary path.
        /// </summary>
        public const double OFFSET_CHIP_THRESHOLD = 100.0;
        public const double SUBFRAME_SEC = 0.005;       // duration of subframe is 5ms
        /// <summary>
        /// Modulus used by AdjustTimeOffset to wrap a chip offset into one subframe.
        /// </summary>
        public const double NUM_OF_CHIPS_PER_SUBFRAME = 6400.0;

        /// <summary>
        /// Handler that does the signal processing. The constructor also stores it as
        /// m_BebopHandlerBase, so base-class code and this class share one handler object.
        /// </summary>
        private LseqTdscdmaEvmBebopHandler m_TdModAccBebopHandler;

        /// <summary>
        /// Single shared instance returned by CreateInstance. It is kept for the lifetime of the
        /// process.
        /// </summary>
        static TdscdmaModAccMeasEngine mTdModAccMeasEnginInstance;
        /// <summary>
        /// Derives the Calculated* entries of m_Variables after a successful handler run.
        /// </summary>
        TdscdmaModAccCalcResults m_calcResults;
        /// <summary>
        /// Count of active channels from the last run, or int.MinValue when the integrity check
        /// failed.
        /// </summary>
        int m_numActiveChannels;
        /// <summary>
        /// Time offset of the last run in chips. It is NaN when no trigger-relative offset applies
        /// or CalcResults reported an error, and NegativeInfinity when the integrity check failed.
        /// </summary>
        double m_timeOffset;

        /// <summary>
        /// Creates the engine on the first call and returns that same object on every later call. A
        /// name passed after the first call is ignored.
        /// </summary>
        public static TdscdmaModAccMeasEngine CreateInstance(string name)
        {

            if (mTdModAccMeasEnginInstance == null)
            {
                mTdModAccMeasEnginInstance = new TdscdmaModAccMeasEngine(name);
            }
            return mTdModAccMeasEnginInstance;
        }

        /// <summary>
        /// Private, so instances come only from CreateInstance. Order matters here: the handler
        /// must exist before ConstructRelations couples its variables, and ConstructVariables must
        /// run first so each coupled name is already present in m_Variables.
        /// </summary>
        TdscdmaModAccMeasEngine(string name)
            : base(name)
        {

            // The handler is built around the instrument's shared IBebopServer service, obtained
            // from the service provider.
            Agilent.SA.InstInterfaces.IBebopServer bebopServer = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<Agilent.SA.InstInterfaces.IBebopServer>();

            m_TdModAccBebopHandler = new LseqTdscdmaEvmBebopHandler(bebopServer);

            m_TdModAccBebopHandler.Initialize(null);

            // Registers the base-class observer with the handler's array manager.
            m_TdModAccBebopHandler.AddParentArrayManagerObserver(ArrayManagerObserver);

            m_BebopHandlerBase = m_TdModAccBebopHandler;

            ConstructVariables();
            ConstructRelations();

            // Created after the variable table so CalcResults can read and write the entries added
            // above.
            m_calcResults = new TdscdmaModAccCalcResults();

        }
        /// <summary>
        /// Disables the handler when the engine is finalized.
        /// </summary>
        ~TdscdmaModAccMeasEngine()
        {
            m_TdModAccBebopHandler.Enabled = false;
        }

        #region Construction
        /// <summary>
        /// Fills m_Variables with every name that SetupBebopHandler, CalcResults and the result
        /// getters use. Result entries start at NegativeInfinity or int.MinValue, so reading a
        /// result before any run returns a sentinel rather than a stale number.
        /// </summary>
        void ConstructVariables()
        {
            // Cleared first so calling this again does not add duplicate names.
            m_Variables.Clear();

            // Variables to run measurement
            int[] intDefaultValue = new int[]{};
            float[] floatDefaultValue = new float[]{};
            double[] doubleDefaultValue = new double[]{};

            // Setup entries: SetupBebopHandler overwrites these before every run.
            m_Variables.Add("TdscdmaSubFrameNumberUnderTest", 0);
            m_Variables.Add("PhaseRotateCodeChannelEntryV", floatDefaultValue);
            m_Variables.Add("TdscdmaRelativeTimingReference", 0);
            
            m_Variables.Add("TdscdmaMaxUserNum0", 0);
            m_Variables.Add("TdscdmaMaxUserNum1", 0);
            m_Variables.Add("TdscdmaMaxUserNum2", 0);
            m_Variables.Add("TdscdmaMaxUserNum3", 0);
            m_Variables.Add("TdscdmaMaxUserNum4", 0);
            m_Variables.Add("TdscdmaMaxUserNum5", 0);
            m_Variables.Add("TdscdmaMaxUserNum6", 0);

            m_Variables.Add("MBDFlag", true);

            // Result entries coupled to the handler in ConstructRelations. They stay at these
            // sentinels until the handler produces values.
            m_Variables.Add("GlobalRho", double.NegativeInfinity);
            m_Variables.Add("GlobalRmsEVM", double.NegativeInfinity);
            m_Variables.Add("GlobalPeakEVM", double.NegativeInfinity);
			m_Variables.Add("GlobalPeakEVMSlotAvg", double.NegativeInfinity);
            m_Variables.Add("GlobalRmsMagnitudeError", double.NegativeInfinity);
            m_Variables.Add("GlobalPeakMagnitudeError", double.NegativeInfinity);
            m_Variables.Add("GlobalRmsPhaseError", double.NegativeInfinity);
            m_Variables.Add("GlobalPeakPhaseError", double.NegativeInfinity);
            m_Variables.Add("GlobalRmsFrequencyError", double.NegativeInfinity);

            m_Variables.Add("GlobalIQOffset", double.NegativeInfinity);
            m_Variables.Add("GlobalIqQuadratureSkewInDegs", float.NegativeInfinity);
            m_Variables.Add("GlobalIqGainImbalanceInDb", double.NegativeInfinity);

            m_Variables.Add("PeakCdeValue", double.NegativeInfinity);
            m_Variables.Add("PeakCdeCodeLevel", int.MinValue);
            m_Variables.Add("PeakCdeCodeIndex", int.MinValue);

            m_Variables.Add("PeakActiveCdeValue", double.NegativeInfinity);
            m_Variables.Add("PeakActiveCdeCodeLevel", int.MinValue);
            m_Variables.Add("PeakActiveCdeCodeIndex", int.MinValue);


            // Per-slot vectors coupled to the handler. They start as empty float arrays.
            m_Variables.Add("TdscdmaSubFrameRoughTimingV", floatDefaultValue);
            m_Variables.Add("TdscdmaAbsSubFrameRoughTimingV", floatDefaultValue);

            m_Variables.Add("ActiveSlotIndicatorV", floatDefaultValue);

            m_Variables.Add("SampleRate", 0.0);

            m_Variables.Add("AnalysisSubFrame", 0);
            m_Variables.Add("TdTimeSlot", 0);

            m_Variables.Add("Normalize", true);
            m_Variables.Add("SpreadCodeLen", 16);
            m_Variables.Add("CodeChannel", 0);

            // Per-slot outputs of CalcResults, TIMESLOT_NUMBER entries each. The loops below
            // preset every entry to a sentinel, because new arrays would otherwise hold 0 and 0,
            // which could pass for a real result.
            m_Variables.Add("CalculatedTimeOffsetV", new double[TIMESLOT_NUMBER]);
            m_Variables.Add("CalculatedTimeOffsetAbsV", new double[TIMESLOT_NUMBER]);
            m_Variables.Add("CalculatedActiveSlotFlagV", new int[TIMESLOT_NUMBER]);
            
            // Fetched back from the table so the array that is actually stored there gets filled.
            double[] dArray = (double[])m_Variables["CalculatedTimeOffsetV"].Value;
            for (int slotIndex = 0; slotIndex < TIMESLOT_NUMBER; slotIndex++)
            {
                dArray[slotIndex] = double.NegativeInfinity;
            }

            dArray = (double[])m_Variables["CalculatedTimeOffsetAbsV"].Value;
            for (int slotIndex = 0; slotIndex < TIMESLOT_NUMBER; slotIndex++)
            {
                dArray[slotIndex] = double.NegativeInfinity;
            }

            int[] iArray = (int[])m_Variables["CalculatedActiveSlotFlagV"].Value;
            for (int slotIndex = 0; slotIndex < TIMESLOT_NUMBER; slotIndex++)
            {
                iArray[slotIndex] = int.MinValue;
            }

            // Scalar outputs written by CalcResults. RunCalculation reads CalculatedError and
            // CalculatedSlotTimeOffset, and the code-level getters read the two CdeCodeLevel
            // entries.
            m_Variables.Add("CalculatedDwptsActiveFlag", false);
            m_Variables.Add("CalculatedUpptsActiveFlag", false);
            m_Variables.Add("CalculatedTimeSlotIndex", int.MinValue);
            m_Variables.Add("CalculatedPeakCdeCodeLevel", int.MinValue);
            m_Variables.Add("CalculatedPeakActiveCdeCodeLevel", int.MinValue);
            m_Variables.Add("CalculatedSlotTimeOffset", double.NegativeInfinity);

            // Stays 0 until CalcResults runs. RunCalculation treats 0 as success.
            m_Variables.Add("CalculatedError", 0);

            // Boxed so the entry holds the enum value and not a converted number.
            m_Variables.Add("TriggerSource", (object)ListSequencerTriggerInput.Immediate);
            m_Variables.Add("TriggerDelayState", false);
            m_Variables.Add("TriggerDelay", double.NegativeInfinity);
        }

        /// <summary>
        /// Couples each handler result variable to the entry of the same name in m_Variables, so
        /// output the handler produces is read through this engine's table. Only result names are
        /// coupled; setup values are copied one by one in SetupBebopHandler.
        /// </summary>
        void ConstructRelations()
        {
            Utilities.CoupleVariables(m_TdModAccBebopHandler.Variables, "GlobalRho", m_Variables, "GlobalRho");
            Utilities.CoupleVariables(m_TdModAccBebopHandler.Variables, "GlobalRmsEVM", m_Variables, "GlobalRmsEVM");
            Utilities.CoupleVariables(m_TdModAccBebopHandler.Variables, "GlobalPeakEVM", m_Variables, "GlobalPeakEVM");
            Utilities.CoupleVariables(m_TdModAccBebopHandler.Variables, "GlobalPeakEVMSlotAvg", m_Variables, "GlobalPeakEVMSlotAvg");
            Utilities.CoupleVariables(m_TdModAccBebopHandler.Variables, "GlobalRmsMagnitudeError", m_Variables, "GlobalRmsMagnitudeError");
            Utilities.CoupleVariables(m_TdModAccBebopHandler.Variables, "GlobalPeakMagnitudeError", m_Variables, "GlobalPeakMagnitudeError");
            Utilities.CoupleVariables(m_TdModAccBebopHandler.Variables, "GlobalRmsPhaseError", m_Variables, "GlobalRmsPhaseError");
            Utilities.CoupleVariables(m_TdModAccBebopHandler.Variables, "GlobalPeakPhaseError", m_Variables, "GlobalPeakPhaseError");
            Utilities.CoupleVariables(m_TdModAccBebopHandler.Variables, "GlobalRmsFrequencyError", m_Variables, "GlobalRmsFrequencyError");

            Utilities.CoupleVariables(m_TdModAccBebopHandler.Variables, "GlobalIQOffset", m_Variables, "GlobalIQOffset");
            Utilities.CoupleVariables(m_TdModAccBebopHandler.Variables, "GlobalIqQuadratureSkewInDegs", m_Variables, "GlobalIqQuadratureSkewInDegs");
            Utilities.CoupleVariables(m_TdModAccBebopHandler.Variables, "GlobalIqGainImbalanceInDb", m_Variables, "GlobalIqGainImbalanceInDb");

            Utilities.CoupleVariables(m_TdModAccBebopHandler.Variables, "PeakCdeValue", m_Variables, "PeakCdeValue");
            Utilities.CoupleVariables(m_TdModAccBebopHandler.Variables, "PeakCdeCodeLevel", m_Variables, "PeakCdeCodeLevel");
            Utilities.CoupleVariables(m_TdModAccBebopHandler.Variables, "PeakCdeCodeIndex", m_Variables, "PeakCdeCodeIndex");

            Utilities.CoupleVariables(m_TdModAccBebopHandler.Variables, "PeakActiveCdeValue", m_Variables, "PeakActiveCdeValue");
            Utilities.CoupleVariables(m_TdModAccBebopHandler.Variables, "PeakActiveCdeCodeLevel", m_Variables, "PeakActiveCdeCodeLevel");
            Utilities.CoupleVariables(m_TdModAccBebopHandler.Variables, "PeakActiveCdeCodeIndex", m_Variables, "PeakActiveCdeCodeIndex");

            Utilities.CoupleVariables(m_TdModAccBebopHandler.Variables, "TdscdmaSubFrameRoughTimingV", m_Variables, "TdscdmaSubFrameRoughTimingV");
            Utilities.CoupleVariables(m_TdModAccBebopHandler.Variables, "TdscdmaAbsSubFrameRoughTimingV", m_Variables, "TdscdmaAbsSubFrameRoughTimingV");

            Utilities.CoupleVariables(m_TdModAccBebopHandler.Variables, "ActiveSlotIndicatorV", m_Variables, "ActiveSlotIndicatorV");
        }

        #endregion // Construction	

        /// <summary>
        /// This method is implemented by derived measurements.
        /// Measurement-specific post-processing and validity checks are also done here.
        /// </summary>
        /// <param name="iqSamples">IQ samples</param>
        /// <param name="sampleInterval">Sample interval</param>
        /// <param name="measDescriptor">Measurement descriptor data</param>
        public override void RunCalculation(ArraySegmentEx<float> iqSamples, double sampleInterval, MeasurementDescriptorBase measDescriptor)
        {
            // Must come first: Execute below uses whatever setup this copies into the handler and
            // variable table.
            SetupBebopHandler(); // measurment specific setups of the Handler instance

            m_TdModAccBebopHandler.Data = iqSamples;
            m_TdModAccBebopHandler.AcquisitionPoints = iqSamples.Length / 2;

            // Converts the sample interval to a rate. For example, 1e-6 s gives 1e6 Hz. The
            // handler gets this both as a double and as a float.
            double samplingFrequency = 1.0 / sampleInterval;
            m_TdModAccBebopHandler.SamplingFrequency = samplingFrequency;
            m_TdModAccBebopHandler.SamplingFrequencyLocal = (float)samplingFrequency;
            m_TdModAccBebopHandler.RadioLink = "TDSCDMA";
            m_TdModAccBebopHandler.Execute();

            // Reset for each run, then OR-ed with the mapped handler error, so any nonzero flag
            // from this run makes the result non-OK.
            mIntegrityResult = IntegrityResult.INTEGRITY_OK;
            int bebopErrorId = m_TdModAccBebopHandler.BebopErrorId;
            IntegrityResult bebopResult = BebopErrorToIntegrityResult(bebopErrorId);
            mIntegrityResult |= bebopResult;

            if (mIntegrityResult == IntegrityResult.INTEGRITY_OK)
            {
                // Only runs on a clean handler result. It fills the Calculated* entries, including
                // CalculatedError and CalculatedSlotTimeOffset.
                m_calcResults.CalcResults(m_Variables, this.ContinuousBurstMode);
                int errorCode = (int)m_Variables["CalculatedError"].Value;
                if (errorCode == 0) // CalcResults sets 0 for no error, 20000 for an error
                {
                    // Starts from the slot offset found by CalcResults. The offset stays relative
                    // to the slot unless the trigger is the timing reference.
                    m_timeOffset = (double)m_Variables["CalculatedSlotTimeOffset"].Value;

                    if (this.TdscdmaRelativeTimingReference == (int)TdscdmaModAccCalcResults.TimingRefType.Trigger)
                    {
                        // Offset of the analysis window, in seconds, from the base class. Only the
                        // frame-boundary (MBDFlag) branch uses it.
                        double aofsInSec = AnalysisOffset;

                        // An offset to the trigger is not reported when the time reference is off
                        // or in continuous-burst mode.
                        if (m_TimeRefEnabled == false || this.ContinuousBurstMode == true)
                        {
                            m_timeOffset = double.NaN;
                        }
                        else if (this.MBDFlag == true)
                        {
                            // Converts seconds to chips with SignalChipRate and adds the result to
                            // the chip offset. For example, 1.28e6 chips/s times 1e-6 s adds 1.28
                            // chips.
                            double newAOfs = aofsInSec - this.AnalysisOffsetTruncateCorr;
                            m_timeOffset = m_timeOffset + this.SignalChipRate * (newAOfs + this.TriggerDelay - TriggerInterpolatorTime);

                            // Wraps into one subframe before comparing with the slot starts, so a
                            // raw offset one subframe away still matches a candidate.
                            m_timeOffset = AdjustTimeOffset( m_timeOffset );

                            double offset = 0.0;
                            // Tries three candidates: 1216, 2080 and 2944 chips. The first one
                            // within OFFSET_CHIP_THRESHOLD is subtracted, leaving the offset from
                            // that slot start. For example, 2100 is 884 away from 1216 but only 20
                            // from 2080, so it becomes 20. An offset near none of them is kept as
                            // wrapped.
                            for (int slotIndex = 0; slotIndex < 3; slotIndex++)
                            {
                                offset =  OFFSET_CHIP_TS1 + CHIPS_PER_SLOT*slotIndex;
                                if(System.Math.Abs(m_timeOffset - offset) < OFFSET_CHIP_THRESHOLD)
                                {
                                    m_timeOffset = m_timeOffset - offset;
                                    break;
                                }
                            } 
                        }
                        else
                        {
                            //same with span mode
                            m_timeOffset = m_timeOffset + this.SignalChipRate * (this.TriggerDelay - TriggerInterpolatorTime);
                        }
                    }  

                }
                else
                {
                    // NaN marks that CalcResults ran but reported an error.
                    m_timeOffset = double.NaN;
                }

                // Read from the handler output whenever the integrity check passed, even if
                // CalcResults reported an error.
                m_numActiveChannels = (int)m_TdModAccBebopHandler.OutputData["numberOfActiveChannels"];
            }
            else
            {
                // Sentinels for a run whose handler integrity check failed. These differ from the
                // NaN used for a CalcResults error.
                m_timeOffset = double.NegativeInfinity;
                m_numActiveChannels = int.MinValue;
            }
        }

        /// <summary>
        /// Wraps a chip offset around the nearest multiple of 6400 chips (one subframe). For
        /// example, 7000 becomes 600 and 10000 becomes -2800.
        /// </summary>
        public double AdjustTimeOffset(double timeOffsetInChips)
        {
            double newTimeOffsetInChips = timeOffsetInChips;
            // IEEERemainder subtracts 6400 times the rounded quotient, which already lands the
            // value within ±3200. The checks below fold any value outside that range back by one
            // subframe.
            newTimeOffsetInChips = System.Math.IEEERemainder(newTimeOffsetInChips, NUM_OF_CHIPS_PER_SUBFRAME);
            if (newTimeOffsetInChips < NUM_OF_CHIPS_PER_SUBFRAME * (-0.5))
            {
                newTimeOffsetInChips = newTimeOffsetInChips + NUM_OF_CHIPS_PER_SUBFRAME;
            }
            else if (newTimeOffsetInChips > NUM_OF_CHIPS_PER_SUBFRAME * 0.5)
            {
                newTimeOffsetInChips = newTimeOffsetInChips - NUM_OF_CHIPS_PER_SUBFRAME;
            }

            return newTimeOffsetInChips;
        }

        /// <summary>
        /// Copies the setup properties into the two places the run reads them: the variable table,
        /// used by TdscdmaModAccCalcResults, and the handler's own properties. A property that is
        /// added must be copied here, or the run uses its previous value.
        /// </summary>
        private void SetupBebopHandler()
        {
            // measurement group related setup
            m_Variables["TdscdmaSubFrameNumberUnderTest"].Value = this.TdscdmaSubFrameNumberUnderTest;
            // CalcResults reads the timing reference from the table. RunCalculation reads the
            // property itself.
            m_Variables["TdscdmaRelativeTimingReference"].Value = this.TdscdmaRelativeTimingReference;

            // device related setups
            m_Variables["SampleRate"].Value = (double)this.SignalChipRate;

            // measurement interface-related setup
            m_Variables["AnalysisSubFrame"].Value = this.AnalysisSubFrame;
            m_Variables["TdTimeSlot"].Value = this.TdTimeSlot;
            m_Variables["TriggerSource"].Value = this.TriggerSource;
            // A delay of exactly 0.0 counts as no delay. Any other value, including a negative
            // one, turns the state on.
            m_Variables["TriggerDelayState"].Value = (this.TriggerDelay == 0.0 ? false : true);
            m_Variables["TriggerDelay"].Value = this.TriggerDelay;
            m_Variables["TdscdmaMaxUserNum0"].Value = this.TdscdmaMaxUserNum0;
            m_Variables["TdscdmaMaxUserNum1"].Value = this.TdscdmaMaxUserNum1;
            m_Variables["TdscdmaMaxUserNum2"].Value = this.TdscdmaMaxUserNum2;
            m_Variables["TdscdmaMaxUserNum3"].Value = this.TdscdmaMaxUserNum3;
            m_Variables["TdscdmaMaxUserNum4"].Value = this.TdscdmaMaxUserNum4;
            m_Variables["TdscdmaMaxUserNum5"].Value = this.TdscdmaMaxUserNum5;
            m_Variables["TdscdmaMaxUserNum6"].Value = this.TdscdmaMaxUserNum6;
            m_Variables["Normalize"].Value = this.Normalize;
            m_Variables["SpreadCodeLen"].Value = this.SpreadCodeLen;
            m_Variables["PhaseRotateCodeChannelEntryV"].Value = this.PhaseRotateCodeChannelEntryV;
            m_Variables["CodeChannel"].Value = this.CodeChannel;
            m_Variables["MBDFlag"].Value = this.MBDFlag;

            // Setup Bebop Handler
            m_TdModAccBebopHandler.DisableFilterDelayTruncation = this.DisableFilterDelayTruncation;
            m_TdModAccBebopHandler.Alpha = this.Alpha;
            m_TdModAccBebopHandler.SignalChipRate = this.SignalChipRate;
            m_TdModAccBebopHandler.SpectralInversion = this.SpectralInversion;
            m_TdModAccBebopHandler.Enable8PSKFeatures = this.Enable8PSKFeatures;
            m_TdModAccBebopHandler.EnableHSDPAFeatures = this.EnableHSDPAFeatures;
            m_TdModAccBebopHandler.ModFormatIDMode = this.ModFormatIDMode;
            m_TdModAccBebopHandler.ModFormatUserEntryV = this.ModFormatUserEntryV;

            m_TdModAccBebopHandler.TdscdmaSubFrameNumberUnderTest = this.TdscdmaSubFrameNumberUnderTest;
            m_TdModAccBebopHandler.TdscdmaSubFrameUnderTest = this.TdscdmaSubFrameUnderTest;
            m_TdModAccBebopHandler.TdscdmaSlotUnderTest = this.TdscdmaSlotUnderTest;
            m_TdModAccBebopHandler.TdscdmaMaxUserNum = this.TdscdmaMaxUserNum;
            m_TdModAccBebopHandler.ActiveIDThresholdSettingMode = this.ActiveIDThresholdSettingMode;
            m_TdModAccBebopHandler.ActiveIDPowerThreshold = this.ActiveIDPowerThreshold;
            m_TdModAccBebopHandler.TdscdmaScrambleCodeID = this.TdscdmaScrambleCodeID;
            m_TdModAccBebopHandler.TdscdmaBaseMidAmbleID = this.TdscdmaBaseMidAmbleID;
            m_TdModAccBebopHandler.PhaseRotateEstimateFlag = this.PhaseRotateEstimateFlag;
            m_TdModAccBebopHandler.FrequencyReference = this.FrequencyReference;
            m_TdModAccBebopHandler.UpDnSwitchPoint = this.UpDnSwitchPoint;
            m_TdModAccBebopHandler.TdscdmaDLPilotID = this.TdscdmaDLPilotID;
            m_TdModAccBebopHandler.EvmIncludingIQOffset = this.EvmIncludingIQOffset;
            m_TdModAccBebopHandler.UseMultiChannelEstimator = this.UseMultiChannelEstimator;
            m_TdModAccBebopHandler.ActiveIDMode = this.ActiveIDMode;
            m_TdModAccBebopHandler.ActiveStatusV = this.ActiveStatusV;
            m_TdModAccBebopHandler.MidambleShiftPowerMode = this.MidambleShiftPowerMode;
            m_TdModAccBebopHandler.MidambleShiftsCodeChannelEntryV = this.MidambleShiftsCodeChannelEntryV;
            m_TdModAccBebopHandler.PhaseRotateCodeChannelEntryV = this.PhaseRotateCodeChannelEntryV;
            m_TdModAccBebopHandler.TdscdmaMidAmbleDerivationDirection = this.TdscdmaMidAmbleDerivationDirection;
            m_TdModAccBebopHandler.TdscdmaSubFrameBoundaryStart = this.TdscdmaSubFrameBoundaryStart;
            m_TdModAccBebopHandler.TdscdmaSubFrameOffset = this.TdscdmaSubFrameOffset;
            m_TdModAccBebopHandler.TdscdmaSOADLPilotID = this.TdscdmaSOADLPilotID;
            m_TdModAccBebopHandler.TdscdmaULPilotID = this.TdscdmaULPilotID;
            m_TdModAccBebopHandler.TdscdmaRelativeTimingReference = this.TdscdmaRelativeTimingReference;
            m_TdModAccBebopHandler.TdscdmaMaxUserNum0 = this.TdscdmaMaxUserNum0;
            m_TdModAccBebopHandler.TdscdmaMaxUserNum1 = this.TdscdmaMaxUserNum1;
            m_TdModAccBebopHandler.TdscdmaMaxUserNum2 = this.TdscdmaMaxUserNum2;
            m_TdModAccBebopHandler.TdscdmaMaxUserNum3 = this.TdscdmaMaxUserNum3;
            m_TdModAccBebopHandler.TdscdmaMaxUserNum4 = this.TdscdmaMaxUserNum4;
            m_TdModAccBebopHandler.TdscdmaMaxUserNum5 = this.TdscdmaMaxUserNum5;
            m_TdModAccBebopHandler.TdscdmaMaxUserNum6 = this.TdscdmaMaxUserNum6;
            m_TdModAccBebopHandler.ActiveSlotThresholdIndB = this.ActiveSlotThresholdIndB;
            m_TdModAccBebopHandler.NoPilot = this.NoPilot;
            m_TdModAccBebopHandler.TDSCDMAMultiCarrierFilterOn = this.TDSCDMAMultiCarrierFilterOn;
            m_TdModAccBebopHandler.MidambleShiftMode = this.MidambleShiftMode;
            m_TdModAccBebopHandler.MidambleShiftsUserEntryV = this.MidambleShiftsUserEntryV;

            // Frame-trigger delay is sent to the handler negated and as a float. For example, a
            // 2e-6 s TriggerDelay becomes -2e-6. It is 0 when the trigger is immediate or the
            // frame trigger is off.
            m_TdModAccBebopHandler.FrameTriggerOn = this.FrameTriggerOn;
            if (this.FrameTriggerOn == true)
            {
                if (this.TriggerSource != ListSequencerTriggerInput.Immediate)
                {
                    m_TdModAccBebopHandler.FrameTriggerDelayInSeconds = (float)((-1) * this.TriggerDelay);
                }
                else
                {
                    // should not use Trigger Delay value for immediate
                    m_TdModAccBebopHandler.FrameTriggerDelayInSeconds = 0;
                }
            }
            else
            {
                // Trigger is not used if FrameTriggerOn is false
                m_TdModAccBebopHandler.FrameTriggerDelayInSeconds = 0;
            }
            // Copied last, after the trigger logic. Nothing here depends on that order.
            m_TdModAccBebopHandler.CarrierFreqShiftFlag = this.CarrierFreqShiftFlag;
            m_TdModAccBebopHandler.CarrierFreqOffset = this.CarrierFreqOffset;
            m_TdModAccBebopHandler.MBDFlag = this.MBDFlag;
            m_TdModAccBebopHandler.PreFrequencyFlag = this.PreFrequencyFlag;
            m_TdModAccBebopHandler.ContinuousBurstMode = this.ContinuousBurstMode;

        }

        // Measurement setup parameters to be set from measurement interface.
        #region Measurement/DeviceSetup Properties

        public bool DisableFilterDelayTruncation { get; set; }
        /// <summary>
        /// Setup values with no validation here. Each run sends them to the handler or variable
        /// table as they stand.
        /// </summary>
        public float Alpha { get; set; }
        public float SignalChipRate { get; set; }
        public bool SpectralInversion { get; set; }
        public bool Enable8PSKFeatures { get; set; }
        public bool EnableHSDPAFeatures { get; set; }
        public int ModFormatIDMode { get; set; }
        public int[] ModFormatUserEntryV { get; set; }

        /// <summary>
        /// TD-SCDMA setup values forwarded by SetupBebopHandler. The seven TdscdmaMaxUserNum0 to 6
        /// also go into the variable table.
        /// </summary>
        public int TdscdmaSubFrameNumberUnderTest { get; set; }
        public int TdscdmaSubFrameUnderTest { get; set; }
        public string TdscdmaSlotUnderTest { get; set; }
        public int TdscdmaMaxUserNum { get; set; }
        public int ActiveIDThresholdSettingMode { get; set; }
        public float ActiveIDPowerThreshold { get; set; }
        public int TdscdmaScrambleCodeID { get; set; }
        public int TdscdmaBaseMidAmbleID { get; set; }
        public bool PhaseRotateEstimateFlag { get; set; }
        public int FrequencyReference { get; set; }
        public int UpDnSwitchPoint { get; set; }
        public int TdscdmaDLPilotID { get; set; }
        public bool EvmIncludingIQOffset { get; set; }
        public bool UseMultiChannelEstimator { get; set; }
        public int ActiveIDMode { get; set; }
        public int[] ActiveStatusV { get; set; }
        public int MidambleShiftPowerMode { get; set; }
        public int[] MidambleShiftsCodeChannelEntryV { get; set; }
        public float[] PhaseRotateCodeChannelEntryV { get; set; }
        public bool TdscdmaMidAmbleDerivationDirection { get; set; }
        public int TdscdmaSubFrameBoundaryStart { get; set; }
        public int TdscdmaSubFrameOffset { get; set; }
        public int TdscdmaSOADLPilotID { get; set; }
        public int TdscdmaULPilotID { get; set; }
        /// <summary>
        /// Compared with TimingRefType.Trigger in RunCalculation to decide whether the slot offset
        /// is rebased to the trigger.
        /// </summary>
        public int TdscdmaRelativeTimingReference { get; set; }
        public int TdscdmaMaxUserNum0 { get; set; }
        public int TdscdmaMaxUserNum1 { get; set; }
        public int TdscdmaMaxUserNum2 { get; set; }
        public int TdscdmaMaxUserNum3 { get; set; }
        public int TdscdmaMaxUserNum4 { get; set; }
        public int TdscdmaMaxUserNum5 { get; set; }
        public int TdscdmaMaxUserNum6 { get; set; }
        public float ActiveSlotThresholdIndB { get; set; }
        public bool NoPilot { get; set; }
        public bool TDSCDMAMultiCarrierFilterOn { get; set; }
        public int MidambleShiftMode { get; set; }
        public int[] MidambleShiftsUserEntryV { get; set; }
        public bool FrameTriggerOn { get; set; }
        public float FrameTriggerDelayInSeconds { get; set; }
        public bool CarrierFreqShiftFlag { get; set; }
        public float CarrierFreqOffset { get; set; }

        public int AnalysisSubFrame { get; set; }
        public int TdTimeSlot { get; set; }
        public bool Normalize { get; set; }
        public int SpreadCodeLen { get; set; }
        public int CodeChannel { get; set; }
        /// <summary>
        /// Selects the frame-boundary branch of the trigger-relative offset. It is also sent to the
        /// handler and the variable table.
        /// </summary>
        public bool MBDFlag { get; set; }

        public bool PreFrequencyFlag { get; set; }

        /// <summary>
        /// When true, RunCalculation reports the time offset as NaN. It is also passed to
        /// CalcResults and the handler.
        /// </summary>
        public bool ContinuousBurstMode { get; set; }

        /// <summary>
        /// Seconds subtracted from AnalysisOffset before conversion to chips in the frame-boundary
        /// branch.
        /// </summary>
        public double AnalysisOffsetTruncateCorr { get; set; }
        #endregion // Measurement/DeviceSetup Properties

        #region Results properties

        /// <summary>
        /// Results read from the variable table the handler fills through the couplings. Before a
        /// run they return the NegativeInfinity sentinel.
        /// </summary>
        internal double GlobalRho
        {
            get { return (double)m_Variables["GlobalRho"].Value; }
        }

        internal double GlobalRmsEvm
        {
            get { return (double)m_Variables["GlobalRmsEVM"].Value; }
        }

        internal double GlobalPeakEvm
        {
            get { return (double)m_Variables["GlobalPeakEVM"].Value ; }
        }

        internal double GlobalPeakEvmSlotAvg
        {
            get { return (double)m_Variables["GlobalPeakEVMSlotAvg"].Value; }
        }


        internal double GlobalRmsMagnitudeError
        {
            get { return (double)m_Variables["GlobalRmsMagnitudeError"].Value; }
        }

        internal double GlobalPeakMagnitudeError
        {
            get { return (double)m_Variables["GlobalPeakMagnitudeError"].Value; }
        }

        internal double GlobalRmsPhaseError
        {
            get { return (double)m_Variables["GlobalRmsPhaseError"].Value; }
        }

        internal double GlobalPeakPhaseError
        {
            get { return (double)m_Variables["GlobalPeakPhaseError"].Value; }
        }

        internal double GlobalRmsFrequencyError
        {
            get { return (double)m_Variables["GlobalRmsFrequencyError"].Value; }
        }

        internal double GlobalIqOffset
        {
            get { return (double)m_Variables["GlobalIQOffset"].Value; }
        }

        /// <summary>
        /// Casts the stored object to double.
        /// </summary>
        internal double GlobalIqQuadratureSkewInDegs
        {
            get { return (double)m_Variables["GlobalIqQuadratureSkewInDegs"].Value; }
        }

        internal double GlobalIqGainImbalanceInDB
        {
            get { return (double)m_Variables["GlobalIqGainImbalanceInDb"].Value; }
        }

        internal double PeakCdeValue
        {
            get
            {
                return (double)m_Variables["PeakCdeValue"].Value;
            }
        }

        /// <summary>
        /// Reads the code level derived by CalcResults, not the raw PeakCdeCodeLevel coupled from
        /// the handler.
        /// </summary>
        internal int PeakCdeCodeLevel
        {
            get
            {
                return (int)m_Variables["CalculatedPeakCdeCodeLevel"].Value;
            }
        }

        internal int PeakCdeCodeIndex
        {
            get
            {
                return (int)m_Variables["PeakCdeCodeIndex"].Value;
            }
        }

        internal double PeakActiveCdeValue
        {
            get
            {
                return (double)m_Variables["PeakActiveCdeValue"].Value;
            }
        }

        /// <summary>
        /// Like PeakCdeCodeLevel, this reads the derived Calculated entry rather than the coupled
        /// handler value.
        /// </summary>
        internal int PeakActiveCdeCodeLevel
        {
            get
            {
                return (int)m_Variables["CalculatedPeakActiveCdeCodeLevel"].Value;
            }
        }

        internal int PeakActiveCdeCodeIndex
        {
            get
            {
                return (int)m_Variables["PeakActiveCdeCodeIndex"].Value;
            }
        }

        /// <summary>
        /// Value from the last RunCalculation, or int.MinValue after a failed integrity check. It
        /// is 0 before any run.
        /// </summary>
        internal int NumActiveChannels
        {
            get
            {
                return m_numActiveChannels;
            }
        }
        /// <summary>
        /// Time offset from the last run, in chips. See m_timeOffset for the NaN and
        /// NegativeInfinity cases. It is 0 before any run.
        /// </summary>
        internal double TimeOffset
        {
            get
            {
                return m_timeOffset;
            }
        }

        #endregion // Results properties

    }
}
