/*
 * Drives one TDD power-versus-time measurement: it loads the sequencer variables into a shared
 * LteTddPvtMeasEngine, copies the engine's results back, grades them against limits and serves
 * them as numbers, text or a trace array. Runs can work in pairs, one primary and one secondary
 * descriptor, each covering a different sample range of the same acquisition length.
 * SaveCooperatedRangeResults_Ms or _Bts is called with the primary first and then the secondary,
 * and together they build one merged trace in m_combinedMagSqrDataAvg. For a single run,
 * CompleteCooperation passes that buffer to the engine for its cooperated calculation. For
 * averaged runs, CalculateAverages first averages the merged traces of the listed descriptors and
 * then does the same through CompleteAveraging. After each calculation the buffer is released with
 * ClearMergedTrace, so the next cooperation starts from a null buffer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Agilent.SA.Physics.Bpsk;
using Agilent.SA.Physics.Apco;
using Agilent.SA.Physics.Pcde;
using Agilent.SA.Physics.Pcde2;
using Agilent.SA.Physics.NoiseCorrection;
using Agilent.SA.Physics.Utils.Averaging;
using Agilent.SA.Physics.TDScdma;
using Agilent.SA.Physics.Basic;
using Agilent.SA.Utils;
using Agilent.TMFrameworkInternal;
using Agilent.Common.MemoryManager;
using MeasurementEngines = Agilent.SA.MAC.Sequencer.MeasurementEngines;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Descriptor for the LTE_TDD_PVT sequencer bit; it is not thread safe, so one instance must
    /// not be driven from several threads at once.
    /// </summary>
    public class LteTddPvtMeasDescriptor : MeasurementDescriptorNotThreadSafe
    {
        #region member
        private const double LIMIT_LEVEL = 2.511886e-16;
        private const float GUSSIAN_FILTER_FIX = 1.0785742f;
        private const int MAX_DISPLAY_POINTS = 20000;
        private const int MAX_ACQ_POINTS = 500000;
        /// <summary>
        /// Duration of one slot in seconds; SetupMeasEngine multiplies it by the slot count, so 2
        /// slots give an expected burst width of 0.001 s.
        /// </summary>
        public const double SLOT_WIDTH = 0.0005;
        /// <summary>
        /// Tolerance on the burst width a UE measurement finds; with an expected width of 0.001 s,
        /// widths from 0.0008 s to 0.0012 s are accepted.
        /// </summary>
        private const double BURST_WIDTH_MARGIN = 0.000200;  // 0.2 msec
        /// <summary>
        /// Pass/fail flags stored as doubles: -1 means not evaluated, 0 means pass and 1 means
        /// fail, which is the encoding the formatter and GetMeasurementResult use.
        /// </summary>
        private double mPassFailRampUpTime;
        private double mPassFailRampDownTime;
        private double mPassFailOffPowerBefore;
        private double mPassFailOffPowerAfter;
        /// <summary>
        /// Sample indices that bound the primary measurement's span inside the merged trace; they
        /// are set by the SaveCooperatedRangeResults methods and give the burst start, width and
        /// ramp-down point sent to the engine.
        /// </summary>
        private int mStartPointOfPrimary;
        private int mStopPointOfPrimary;
        /// <summary>
        /// Local copy of the expected-burst window; SetupMeasEngine writes it into the engine's
        /// targetBurst and reads it back again on later averaging passes.
        /// </summary>
        private Agilent.SA.MAC.Sequencer.MeasurementEngines.LteTddPvtMeasEngine.BurstSearchElement mMeasTargetBurst;
        #endregion

        #region property
        //Measurement Overall
        public double PassFailRampUpTime
        {
            get { return mPassFailRampUpTime; }
            set { mPassFailRampUpTime = value; }
        }
        public double PassFailRampDownTime
        {
            get { return mPassFailRampDownTime; }
            set { mPassFailRampDownTime = value; }
        }
        public double PassFailOffPowerBefore
        {
            get { return mPassFailOffPowerBefore; }
            set { mPassFailOffPowerBefore = value; }
        }
        public double PassFailOffPowerAfter
        {
            get { return mPassFailOffPowerAfter; }
            set { mPassFailOffPowerAfter = value; }
        }

        #endregion

        /// <summary>
        /// Builds the descriptor for the LTE_TDD_PVT measurement on both radio devices and creates
        /// its engine from the measurement name.
        /// </summary>
        public LteTddPvtMeasDescriptor(IAnalysisStepCompletion analysisStep, IVariables macVariables)
            : base(Agilent.SA.Types.ListSequencerMeasBitMap.LTE_TDD_PVT, analysisStep, macVariables, MeasRadioDeviceSupported.BOTH)
        {
            // Range cooperation with at most two descriptors, which matches the primary/secondary
            // pair that the merge methods handle.
            mSupportedCooperationMethod = CooperationMethod.RANGE;
            mMaxCooperatedCount = 2;
            mMeasEngine = Sequencer.MeasurementEngines.LteTddPvtMeasEngine.CreateInstance(mMeasurementName);

            // InitializeParm must run first, because DoClearMeasurementResults dereferences
            // mMeasTargetBurst, which is created there.
            InitializeParm();
            DoClearMeasurementResults();
        }

        /// <summary>
        /// Sets every pass/fail flag to "not evaluated", sets the primary span to zero and creates
        /// an inactive target-burst record.
        /// </summary>
        private void InitializeParm()
        {
            mPassFailRampUpTime = -1.0;
            mPassFailRampDownTime = -1.0;
            mPassFailOffPowerBefore = -1.0;
            mPassFailOffPowerAfter = -1.0;

            mStartPointOfPrimary = 0;
            mStopPointOfPrimary = 0;
            mMeasTargetBurst = new Sequencer.MeasurementEngines.LteTddPvtMeasEngine.BurstSearchElement();
            mMeasTargetBurst.IsActive = false;
        }

        #region measurement results
        //properties
        public double DecimatedAcquisitionTime
        {
            get { return mDecimatedAcquisitionTime; }
            set { mDecimatedAcquisitionTime = value; }
        }
        public int DecimatedAcquisitionPoints
        {
            // The backing field is a double so that clearing can set it to NaN; the getter
            // truncates toward zero when it converts to int.
            get { return (int)mDecimatedAcquisitionPoints; }
            set { mDecimatedAcquisitionPoints = value; }
        }
        public double DecimatedSampleInterval
        {
            get { return mDecimatedSampleInterval; }
            set { mDecimatedSampleInterval = value; }
        }
        public double LatestDisplayStartTime
        {
            get
            {
                return mLatestDisplayStartTime;
            }
        }
        public double FinalTriggerDelay
        {
            get
            {
                return mFinalTriggerDelay;
            }
        }
        public double TriggerDiffTime
        {
            get { return mTriggerDiffTime; }
            set { mTriggerDiffTime = value; }
        }
        public double MeanPower
        {
            get { return mMeanPower; }
            set { mMeanPower = value; }
        }

        public double RampUpStartTime
        {
            get { return mRampUpStartTime; }
            set { mRampUpStartTime = value; }
        }

        public double RampUpStopTime
        {
            get { return mRampUpStopTime; }
            set { mRampUpStopTime = value; }
        }

        public double RampUpTime
        {
            get { return mRampUpTime; }
            set { mRampUpTime = value; }
        }

        public double RampDownStartTime
        {
            get { return mRampDownStartTime; }
            set { mRampDownStartTime = value; }
        }

        public double RampDownStopTime
        {
            get { return mRampDownStopTime; }
            set { mRampDownStopTime = value; }
        }

        public double RampDownTime
        {
            get { return mRampDownTime; }
            set { mRampDownTime = value; }
        }


        /// <summary>
        /// Merged, and after averaging averaged, trace buffer; it is null whenever no cooperation
        /// or averaging is holding one.
        /// </summary>
        public ArraySegmentEx<float> CombinedMagSqrDataAvg
        {
            get { return m_combinedMagSqrDataAvg; }
            set { m_combinedMagSqrDataAvg = value; }
        }

        public bool SlotFound
        {
            get { return mSlotFound; }
            set { mSlotFound = value; }
        }

        public int NumOfSlotsFound
        {
            get { return mNumOfSlotsFound; }
            set { mNumOfSlotsFound = value; }
        }

        public double SlotStartTime
        {
            get { return mSlotStartTime; }
            set { mSlotStartTime = value; }
        }

        public double SlotWidthTime
        {
            get { return mSlotWidthTime; }
            set { mSlotWidthTime = value; }
        }

        public double SlotPower
        {
            get { return mSlotPower; }
            set { mSlotPower = value; }
        }
        /// <summary>
        /// Result fields copied from the engine by CollectResultsFromMeasEngine and reset to NaN by
        /// DoClearMeasurementResults; a NaN makes the formatted and raw getters report the value as
        /// unavailable.
        /// </summary>
        private double mActualSampleInterval;
        private double mDecimatedAcquisitionTime;
        private double mDecimatedAcquisitionPoints;
        private double mDecimatedSampleInterval;
        private double mLatestDisplayStartTime;
        private double mFinalTriggerDelay;
        private double mTriggerDiffTime;
        private double mMeanPower;
        private double mRampUpStartTime;
        private double mRampUpStopTime;
        private double mRampUpTime;
        private double mRampDownStartTime;
        private double mRampDownStopTime;
        private double mRampDownTime;
        private double mMaxPower;
        private double mMinPower;
        private double mOffPower;
        private double mOffPowerAfter;
        private double mActualNumOfSamples;

        private double mSlotStartTime;
        private double mSlotWidthTime;

        private ArraySegmentEx<float> m_combinedMagSqrDataAvg = null;
        /// <summary>
        /// Copy of the engine's envelope trace, returned by GetMeasurementResultArray; it is filled
        /// only on the primary descriptor.
        /// </summary>
        private float[] mIqdBm;
        private bool mSlotFound;
        private int mNumOfSlotsFound;
        private double mSlotPower;

        #endregion measurement results

        /// <summary>
        /// Resets the pass/fail flags, result values, slot data and target-burst record, and
        /// releases the contents of the merged buffer. It does nothing unless this descriptor is
        /// the primary.
        /// </summary>
        private void DoClearMeasurementResults()
        {
            if (base.CooperationType == Types.ListSequencerCooperationType.PRIMARY)
            {
                //measurement
                this.mMeasOverallPassFail = -1.0;
                mPassFailOffPowerAfter = -1.0;
                mPassFailOffPowerBefore = -1.0;
                mPassFailRampDownTime = -1.0;
                mPassFailRampUpTime = -1.0;

                // Average
                if (m_combinedMagSqrDataAvg != null)
                {
                    // The buffer is emptied and stops being kept alive, but the reference stays
                    // set; ClearMergedTrace is the method that sets it to null.
                    m_combinedMagSqrDataAvg.Clear();
                    m_combinedMagSqrDataAvg.KeepAlive = false;
                }

                mActualSampleInterval = Double.NaN;
                mDecimatedAcquisitionTime = Double.NaN;
                mDecimatedAcquisitionPoints = Double.NaN;
                mDecimatedSampleInterval = Double.NaN;
                mLatestDisplayStartTime = Double.NaN;
                mFinalTriggerDelay = Double.NaN;
                mTriggerDiffTime = Double.NaN;

                mRampUpStartTime = Double.NaN;
                mRampUpStopTime = Double.NaN;
                mRampUpTime = Double.NaN;
                mRampDownStartTime = Double.NaN;
                mRampDownStopTime = Double.NaN;
                mRampDownTime = Double.NaN;
                mMeanPower = Double.NaN;
                mOffPower = Double.NaN;
                mOffPowerAfter = Double.NaN;
                mMaxPower = Double.NaN;
                mMinPower = Double.NaN;
                mActualNumOfSamples = Double.NaN;

                mSlotStartTime = Double.NaN;
                mSlotWidthTime = Double.NaN;

                mSlotFound = false;
                mNumOfSlotsFound = 0;

                mSlotPower = 0.0;

                // Deactivating the burst and setting the expected width to zero means the next run
                // starts its burst search without a stored window.
                mMeasTargetBurst.IsActive = false;
                mMeasTargetBurst.ExpectedBurstWidth = 0.0;
            }
        }

        /// <summary>
        /// Copies the engine's results into this descriptor after a run, and sets the integrity
        /// flags for a missing burst or insufficient off-power data.
        /// </summary>
        protected override void CollectResultsFromMeasEngine()
        {
            Agilent.SA.MAC.Sequencer.MeasurementEngines.LteTddPvtMeasEngine eng = (MeasurementEngines.LteTddPvtMeasEngine)mMeasEngine;
            // While an averaged sequence is still collecting, nothing is copied and the previous
            // values stay in place; CalculateAverages calls this method again after
            // CompleteAveraging sets isAverageComplete.
            if (this.mAnalysisStep.AverageCount > 1 && !eng.isAverageComplete)
            {
                return;
            }

            // The engine's integrity bits are ORed in, so bits set earlier in the run are kept.
            this.mMeasurementIntegrity |= eng.Integrity;
            // Without a found slot the method returns early, so every result value keeps its
            // earlier or cleared state.
            if (!eng.SlotFound)
            {
                mMeasurementIntegrity |= IntegrityResult.MEAS_BURST_NOT_FOUND;
                return;
            }
            // For a UE, a found burst whose width lies outside the expected width
            // ±BURST_WIDTH_MARGIN is treated as not found; for example, an expected 0.001 s with a
            // found 0.0013 s is rejected.
            if ((RadioDevice == Types.RadioDevice.UE) && ((eng.SlotWidthTime > (mMeasTargetBurst.ExpectedBurstWidth + BURST_WIDTH_MARGIN)) || (eng.SlotWidthTime < (mMeasTargetBurst.ExpectedBurstWidth - BURST_WIDTH_MARGIN))))
            {
                mMeasurementIntegrity |= IntegrityResult.MEAS_BURST_NOT_FOUND;
                // Results are cleared, not left stale, so a rejected burst reports "---" instead
                // of numbers from an earlier run.
                DoClearMeasurementResults();
                return;
            }
            // Short off-power regions are flagged, but the results are still copied.
            if (eng.insufficientOffPowerBeforeLength || eng.insufficientOffPowerAfterLength)
            {
                mMeasurementIntegrity |= IntegrityResult.MEAS_INSUFFICIENT_DATA;
            }

            this.mActualSampleInterval = eng.ActualSampleInterval;
            mActualNumOfSamples = eng.ActualAcquisitionPoints;
            this.mDecimatedAcquisitionTime = eng.DecimatedAcquisitionTime;
            this.mDecimatedAcquisitionPoints = eng.DecimatedAcquisitionPoints;
            this.mDecimatedSampleInterval = eng.DecimatedSampleInterval;
            mMaxPower = eng.MaxPower;
            mMinPower = eng.MinPower;
            mOffPower = eng.OffPower;
            mOffPowerAfter = eng.OffPowerAfter;

            mMeanPower = eng.MeanPower;
            mRampUpStartTime = eng.RampUpStartTime;
            mRampUpStopTime = eng.RampUpStopTime;
            mRampUpTime = eng.RampUpTime;
            mRampDownStartTime = eng.RampDownStartTime;
            mRampDownStopTime = eng.RampDownStopTime;
            mRampDownTime = eng.RampDownTime;
            mTriggerDiffTime = eng.TriggerDiffTime;


            // Only the primary keeps the envelope trace, so a secondary's mIqdBm stays unchanged.
            if (base.CooperationType == Types.ListSequencerCooperationType.PRIMARY)
            {
                if (eng.IqdBm != null && eng.IqdBm.Length != 0)
                {
                    // The array is reallocated only when the length changes; otherwise it is
                    // overwritten in place.
                    if (mIqdBm == null || (mIqdBm != null && mIqdBm.Length != eng.IqdBm.Length))
                    {
                        mIqdBm = new float[eng.IqdBm.Length];
                    }
                    for (int i = 0; i < eng.IqdBm.Length; i++)
                    {
                        mIqdBm[i] = eng.IqdBm[i];
                    }
                }
                else
                {
                    // An empty or missing engine trace is reported as a one-element array holding
                    // NaN, not as null.
                    mIqdBm = new float[1] { float.NaN };
                }
            }
            mSlotFound = eng.SlotFound;
            mNumOfSlotsFound = eng.NumOfSlotsFound;
            mSlotStartTime = eng.SlotStartTime;
            // For BTS the burst width is not reported and is shown as unavailable.
            if (RadioDevice == Types.RadioDevice.BTS)
            {
                mSlotWidthTime = Double.NaN;
            }
            else
            {
                mSlotWidthTime = eng.SlotWidthTime;
            }
        }

        internal override void ClearMeasurementResults()
        {
            // Clear & make this Measurement Descriptor status into initial value
            DoClearMeasurementResults();
        }

        /// <summary>
        /// Grades the engine's results against the limits in the variables. A true flag means the
        /// limit was exceeded, so it is stored as 1 ("Fail"), and the method returns true when
        /// anything failed.
        /// </summary>
        public override bool CalculatePassFailTestResults()
        {
            MeasurementEngines.LteTddPvtMeasEngine eng = (MeasurementEngines.LteTddPvtMeasEngine)this.mMeasEngine;
            bool PassFailRampUpTime;
            bool PassFailRampDownTime;
            bool PassFailOffPowerBefore;
            bool PassFailOffPowerAfter;
            bool OverallPassFail;
            // The UE and BTS off-power limits are both read; the radio device picks which one is
            // used below.
            double UEOffPowerLimit = (double)m_Variables["UEOffPowerLimit"].Value;
            double BTSOffPowerLimit = (double)m_Variables["BTSOffPowerLimit"].Value;
            double MaxRampDownTime = (double)m_Variables["MaxRampDownTime"].Value;
            double MaxRampUpTime = (double)m_Variables["MaxRampUpTime"].Value;

            // When no slot was found, every check and the overall result count as failed.
            if (!eng.SlotFound)
            {
                PassFailRampUpTime = true;
                PassFailRampDownTime = true;
                PassFailOffPowerBefore = true;
                PassFailOffPowerAfter = true;
                OverallPassFail = true;
                
            }
            else
            {
                // A check is true, which means it fails, when the measured value is strictly above
                // its limit; a value equal to the limit passes.
                PassFailRampUpTime = MaxRampUpTime < eng.RampUpTime;
                PassFailRampDownTime = MaxRampDownTime < eng.RampDownTime;
                if (this.RadioDevice == Types.RadioDevice.BTS)
                {
                    // BTS off power before and after the burst are compared against the BTS limit.
                    PassFailOffPowerBefore = BTSOffPowerLimit < eng.OffPower;
                    PassFailOffPowerAfter = BTSOffPowerLimit < eng.OffPowerAfter;
                }
                else
                {
                    PassFailOffPowerBefore = UEOffPowerLimit < eng.OffPower;
                    PassFailOffPowerAfter = UEOffPowerLimit < eng.OffPowerAfter;
                }
                // A NaN measurement always fails its check, because a comparison with NaN is false
                // and would otherwise pass.
                if (Double.IsNaN(eng.RampUpTime))
                {
                    PassFailRampUpTime = true;
                }
                if (Double.IsNaN(eng.RampDownTime))
                {
                    PassFailRampDownTime = true;
                }
                if (Double.IsNaN(eng.OffPower))
                {
                    PassFailOffPowerBefore = true;
                }
                if (Double.IsNaN(eng.OffPowerAfter))
                {
                    PassFailOffPowerAfter = true;
                }
                // The overall result fails if any single check fails.
                OverallPassFail = PassFailRampUpTime | PassFailRampDownTime | PassFailOffPowerBefore | PassFailOffPowerAfter;
            }
            mPassFailRampUpTime = Convert.ToDouble(PassFailRampUpTime);
            mPassFailRampDownTime = Convert.ToDouble(PassFailRampDownTime);
            mPassFailOffPowerBefore = Convert.ToDouble(PassFailOffPowerBefore);
            mPassFailOffPowerAfter = Convert.ToDouble(PassFailOffPowerAfter);
            mMeasOverallPassFail = Convert.ToDouble(OverallPassFail);
            return OverallPassFail;
        }

        /// <summary>
        /// Formats one result as text. Pass/fail items map -1 to "---", 0 to "Pass" and anything
        /// else to "Fail". Values judged unavailable by NotAvailable show "---" with their unit,
        /// and the rest use the engineering formatter with units in dBm or s.
        /// </summary>
        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            String result = null;
            IFormatProvider ifp = EngineeringFormatter.Default;

            switch ((ListSequencerLteTddPvtResults)resultNumber)
            {
                case ListSequencerLteTddPvtResults.Overall_PassFail:
                    result = (mMeasOverallPassFail == -1.0) ? "---" : ((0 == mMeasOverallPassFail) ? "Pass" : "Fail");
                    break;
                case ListSequencerLteTddPvtResults.RampUpTimePassFail:
                    result = (mPassFailRampUpTime == -1.0) ? "---" : ((0 == mPassFailRampUpTime) ? "Pass" : "Fail");
                    break;
                case ListSequencerLteTddPvtResults.RampDownTimePassFail:
                    result = (mPassFailRampDownTime == -1.0) ? "---" : ((0 == mPassFailRampDownTime) ? "Pass" : "Fail");
                    break;
                case ListSequencerLteTddPvtResults.OffPowerBeforePassFail:
                    result = (mPassFailOffPowerBefore == -1.0) ? "---" : ((0 == mPassFailOffPowerBefore) ? "Pass" : "Fail");
                    break;
                case ListSequencerLteTddPvtResults.OffPowerAfterPassFail:
                    result = (mPassFailOffPowerAfter == -1.0) ? "---" : ((0 == mPassFailOffPowerAfter) ? "Pass" : "Fail");
                    break;
                case ListSequencerLteTddPvtResults.MeanPower:
                    result = NotAvailable(mMeanPower) ? "--- dBm" : string.Format(ifp, "{0:A4}dBm", mMeanPower);
                    break;
                case ListSequencerLteTddPvtResults.BurstWidth:
                    result = NotAvailable(mSlotWidthTime) ? "--- s" : string.Format(ifp, "{0:A4}s", mSlotWidthTime);
                    break;
                case ListSequencerLteTddPvtResults.TriggerDiffTime:
                    result = NotAvailable(mTriggerDiffTime) ? "--- s" : string.Format(ifp, "{0:A4}s", mTriggerDiffTime);
                    break;
                case ListSequencerLteTddPvtResults.RampUpTime:
                    result = NotAvailable(mRampUpTime) ? "--- s" : string.Format(ifp, "{0:A4}s", mRampUpTime);
                    break;
                case ListSequencerLteTddPvtResults.RampDownTime:
                    result = NotAvailable(mRampDownTime) ? "--- s" : string.Format(ifp, "{0:A4}s", mRampDownTime);
                    break;
                case ListSequencerLteTddPvtResults.OffPower:
                    result = NotAvailable(mOffPower) ? "--- dBm" : string.Format(ifp, "{0:A4}dBm", mOffPower);
                    break;
                case ListSequencerLteTddPvtResults.OffPowerAfter:
                    result = NotAvailable(mOffPowerAfter) ? "--- dBm" : string.Format(ifp, "{0:A4}dBm", mOffPowerAfter);
                    break;
                case ListSequencerLteTddPvtResults.MaxPower:
                    result = NotAvailable(mMaxPower) ? "--- dBm" : string.Format(ifp, "{0:A4}dBm", mMaxPower);
                    break;
                case ListSequencerLteTddPvtResults.MinPower:
                    result = NotAvailable(mMinPower) ? "--- dBm" : string.Format(ifp, "{0:A4}dBm", mMinPower);
                    break;
                case ListSequencerLteTddPvtResults.ActualSampleInterval:
                    result = NotAvailable(mActualSampleInterval) ? "--- s" : string.Format(ifp, "{0:A4}s", mActualSampleInterval);
                    break;
                case ListSequencerLteTddPvtResults.ActualNumOfSamples:
                    // Sample counts are formatted without a unit.
                    result = NotAvailable(mActualNumOfSamples) ? "---" : string.Format(ifp, "{0:A4}", mActualNumOfSamples);
                    break;
                case ListSequencerLteTddPvtResults.TraceSampleInterval:
                    result = NotAvailable(this.mDecimatedSampleInterval) ? "--- s" : string.Format(ifp, "{0:A4}s", this.mDecimatedSampleInterval);
                    break;
                case ListSequencerLteTddPvtResults.TraceNumOfSamples:
                    result = NotAvailable(this.mDecimatedAcquisitionPoints) ? "---" : string.Format(ifp, "{0:A4}", this.mDecimatedAcquisitionPoints);
                    break;

                default:
                    // Any other result number throws, and that includes EnvelopedBm, which only
                    // GetMeasurementResultArray serves.
                    throw new System.ApplicationException(String.Format(System.Globalization.CultureInfo.InvariantCulture, "Unexpected LteTddPvtResultSelection value {0}", resultNumber));

            }
            return result;
        }


        /// <summary>
        /// Returns the raw stored value of one result: pass/fail items as -1, 0 or 1, and
        /// measurements as doubles that may be NaN. Unknown result numbers throw.
        /// </summary>
        public override double GetMeasurementResult(int resultNumber, object extension = null)
        {
            double result = Double.NaN;

            switch ((ListSequencerLteTddPvtResults)resultNumber)
            {
                // measurements results for TL
                // Measurement results
                case ListSequencerLteTddPvtResults.Overall_PassFail:
                    result = this.mMeasOverallPassFail;
                    break;
                case ListSequencerLteTddPvtResults.RampUpTimePassFail:
                    result = this.mPassFailRampUpTime;
                    break;
                case ListSequencerLteTddPvtResults.RampDownTimePassFail:
                    result = this.mPassFailRampDownTime;
                    break;
                case ListSequencerLteTddPvtResults.OffPowerBeforePassFail:
                    result = this.mPassFailOffPowerBefore;
                    break;
                case ListSequencerLteTddPvtResults.OffPowerAfterPassFail:
                    result = this.mPassFailOffPowerAfter;
                    break;
                case ListSequencerLteTddPvtResults.BurstWidth:
                    result = this.mSlotWidthTime;
                    break;
                case ListSequencerLteTddPvtResults.TriggerDiffTime:
                    result = this.mTriggerDiffTime;
                    break;
                case ListSequencerLteTddPvtResults.MeanPower:
                    result = this.mMeanPower;
                    break;
                case ListSequencerLteTddPvtResults.RampUpTime:
                    result = this.mRampUpTime;
                    break;
                case ListSequencerLteTddPvtResults.RampDownTime:
                    result = this.mRampDownTime;
                    break;
                case ListSequencerLteTddPvtResults.OffPower:
                    result = this.mOffPower;
                    break;
                case ListSequencerLteTddPvtResults.OffPowerAfter:
                    result = this.mOffPowerAfter;
                    break;
                case ListSequencerLteTddPvtResults.MaxPower:
                    result = this.mMaxPower;
                    break;
                case ListSequencerLteTddPvtResults.MinPower:
                    result = this.mMinPower;
                    break;
                case ListSequencerLteTddPvtResults.ActualSampleInterval:
                    result = this.mActualSampleInterval;
                    break;
                case ListSequencerLteTddPvtResults.ActualNumOfSamples:
                    result = mActualNumOfSamples;
                    break;
                case ListSequencerLteTddPvtResults.TraceSampleInterval:
                    result = this.mDecimatedSampleInterval;
                    break;
                case ListSequencerLteTddPvtResults.TraceNumOfSamples:
                    result = this.mDecimatedAcquisitionPoints;
                    break;

                default:
                    throw new System.ApplicationException(String.Format(System.Globalization.CultureInfo.InvariantCulture, "Unexpected LteTddPvtResultSelection value {0}", resultNumber));

            }
            return result;
        }


        /// <summary>
        /// Only EnvelopedBm yields an array; every other result number returns null instead of
        /// throwing.
        /// </summary>
        public override Single[] GetMeasurementResultArray(int resultNumber)
        {
            float[] iqArray = null;

            switch ((ListSequencerLteTddPvtResults)resultNumber)
            {
                case ListSequencerLteTddPvtResults.EnvelopedBm:
                    // This returns the field itself, not a copy, so a caller that changes it
                    // changes the descriptor's trace.
                    iqArray = mIqdBm;
                    break;

                default:
                    iqArray = null;
                    break;
            }
            return iqArray;
        }


        /// <summary>
        /// Averages the merged traces of all the listed descriptors into a new buffer owned by this
        /// descriptor. The first entry sets the size, the primary span and the target burst. BTS
        /// traces are averaged index by index; UE traces are aligned on each descriptor's primary
        /// span. The result then goes through CompleteAveraging and CollectResultsFromMeasEngine.
        /// </summary>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            int nAveragePoints = 0;

            // Each list element is cast to LteTddPvtMeasDescriptor, so the list may hold only this
            // descriptor type.
            foreach (LteTddPvtMeasDescriptor meas in measurements)
            {
                nAveragePoints++;
                if (nAveragePoints == 1)
                {
                    this.mMeasTargetBurst.IsActive = meas.mMeasTargetBurst.IsActive;
                    this.mMeasTargetBurst.ExpectedBurstWidth = meas.mMeasTargetBurst.ExpectedBurstWidth;
                    // The receiving buffer must already be released by ClearMergedTrace, because a
                    // new one is allocated here.
                    AssertUtil.DebugAssert("the buffer in Logical Analysis Step should be null", this.m_combinedMagSqrDataAvg == null);
                    this.m_combinedMagSqrDataAvg = new ArraySegmentEx<float>();
                    // The buffer length comes from the first descriptor's trace, and later traces
                    // are indexed against it.
                    this.AllocSegment<float>(this.m_combinedMagSqrDataAvg, meas.m_combinedMagSqrDataAvg.Length);

                    mStartPointOfPrimary = meas.mStartPointOfPrimary;
                    mStopPointOfPrimary = meas.mStopPointOfPrimary;

                    for (int i = 0; i < this.m_combinedMagSqrDataAvg.Length; i++)
                    {
                        // The first trace goes in with a count of 1, which sets up the running
                        // linear average that later entries add to.
                        this.m_combinedMagSqrDataAvg[i] = (float)AveragingRemove.DoAverage(meas.m_combinedMagSqrDataAvg[i], this.m_combinedMagSqrDataAvg[i], nAveragePoints, AveragingMethod.Linear);
                    }
                }
                else
                {
                    // BTS traces have the same layout, so sample i is averaged with sample i of
                    // the other trace.
                    if (this.RadioDevice == Types.RadioDevice.BTS)
                    {
                        for (int i = 0; i < m_combinedMagSqrDataAvg.Length; i++)
                        {
                            m_combinedMagSqrDataAvg[i] = (float)AveragingRemove.DoAverage(m_combinedMagSqrDataAvg[i], meas.m_combinedMagSqrDataAvg[i], nAveragePoints, AveragingMethod.Linear);
                        }
                    }
                    else
                    {
                        // UE traces are aligned on the primary start points; the count is limited
                        // by the smaller start. For example, starts of 100 and 90 average this
                        // trace's indices 99 down to 10 with the other's 89 down to 0.
                        int forEachCount = Math.Min(mStartPointOfPrimary, meas.mStartPointOfPrimary);
                        for (int i = 1; i <= forEachCount; i++)
                        {
                            m_combinedMagSqrDataAvg[mStartPointOfPrimary - i] = (float)AveragingRemove.DoAverage(m_combinedMagSqrDataAvg[mStartPointOfPrimary - i],
                                                                                                                meas.m_combinedMagSqrDataAvg[meas.mStartPointOfPrimary - i],
                                                                                                                nAveragePoints, AveragingMethod.Linear);
                        }
                        // Within the primary span, index i here pairs with the other trace at i -
                        // start + its own start, so starts of 100 and 90 pair index 100 with 90.
                        for (int i = mStartPointOfPrimary; i <= mStopPointOfPrimary; i++)
                        {
                            m_combinedMagSqrDataAvg[i] = (float)AveragingRemove.DoAverage(m_combinedMagSqrDataAvg[i],
                                                                                          meas.m_combinedMagSqrDataAvg[i - mStartPointOfPrimary + meas.mStartPointOfPrimary],
                                                                                          nAveragePoints, AveragingMethod.Linear);
                        }

                        // Samples after the primary stop are aligned on the stop points; the count
                        // is limited by the later stop, and the loop starts at 1 and ends before
                        // forEachCount.
                        forEachCount = m_combinedMagSqrDataAvg.Length - Math.Max(mStopPointOfPrimary, meas.mStopPointOfPrimary);
                        for (int i = 1; i < forEachCount; i++)
                        {
                            m_combinedMagSqrDataAvg[mStopPointOfPrimary + i] = (float)AveragingRemove.DoAverage(m_combinedMagSqrDataAvg[mStopPointOfPrimary + i],
                                                                                                                meas.m_combinedMagSqrDataAvg[meas.mStopPointOfPrimary + i],
                                                                                                                nAveragePoints, AveragingMethod.Linear);
                        }
                    }
                }
                // Each source buffer is released once it has been used.
                meas.ClearMergedTrace();
            }
            // CompleteAveraging must run before CollectResultsFromMeasEngine, because it sets
            // isAverageComplete, and without that the collection returns early.
            CompleteAveraging();
            CollectResultsFromMeasEngine();
        }
    
        /// <summary>
        /// Loads the expected burst window and the measurement variables into the engine before a
        /// run. The window is computed on a single run or on the first averaging pass, and later
        /// passes take it back from the engine so every pass uses the same window.
        /// </summary>
        protected override bool SetupMeasEngine()
        {
            bool bResult = true;

            Agilent.SA.MAC.Sequencer.MeasurementEngines.LteTddPvtMeasEngine eng
                = this.mMeasEngine as Agilent.SA.MAC.Sequencer.MeasurementEngines.LteTddPvtMeasEngine;

            Types.RadioDevice radioDevice = this.RadioDevice;
            int slotNum = (int)m_Variables["TD Slot Num"].Value;

            // expected burst includes calculation of burst searching time
            // (is affected by trigger delay and timing correction)
            mMeasTargetBurst.IsActive = false;
            // The target burst starts each run inactive; CompleteCooperation and CompleteAveraging
            // turn it on once the primary span is known.
            eng.targetBurst.IsActive = mMeasTargetBurst.IsActive;
            if (this.AnalysisStep.AverageCount == 1 || (this.AnalysisStep.AverageCount > 1 && this.AnalysisStep.AverageIndex == 0))
            {
                // The expected burst start is the negated trigger delay minus the analysis offset;
                // for example, a trigger delay of -0.001 s with no offset and a 1 µs sample
                // interval gives 0.001 s and 1000 samples.
                mMeasTargetBurst.ExpectedBurstStart = -TriggerDelay - AnalysisOffset;
                mMeasTargetBurst.ExpectedBurstStartN = (int)(mMeasTargetBurst.ExpectedBurstStart / mRunMeasurementArg.ActualSampleInterval);
                mMeasTargetBurst.ExpectedBurstWidth = slotNum * SLOT_WIDTH;
                // The sample counts are truncated toward zero by the int cast; 2 slots at 1 µs
                // give 0.001 s and 1000 samples.
                mMeasTargetBurst.ExpectedBurstWidthN = (int)(mMeasTargetBurst.ExpectedBurstWidth / mRunMeasurementArg.ActualSampleInterval);
                eng.targetBurst.ExpectedBurstStart = mMeasTargetBurst.ExpectedBurstStart;
                eng.targetBurst.ExpectedBurstStartN = mMeasTargetBurst.ExpectedBurstStartN;
                eng.targetBurst.ExpectedBurstWidth = mMeasTargetBurst.ExpectedBurstWidth;
                eng.targetBurst.ExpectedBurstWidthN = mMeasTargetBurst.ExpectedBurstWidthN;
                // The off-power and averaging flags are reset only at the start of a sequence, so
                // the later passes of an averaged sequence keep them.
                eng.insufficientOffPowerBeforeLength = false;
                eng.insufficientOffPowerAfterLength = false;
                eng.isAverageComplete = false;
            }
            else if (this.AnalysisStep.AverageCount > 1 && this.AnalysisStep.AverageIndex > 0)
            {
                // Later averaging passes copy the window back from the engine, so this descriptor
                // matches what the first pass set.
                mMeasTargetBurst.ExpectedBurstStart = eng.targetBurst.ExpectedBurstStart;
                mMeasTargetBurst.ExpectedBurstStartN = eng.targetBurst.ExpectedBurstStartN;
                mMeasTargetBurst.ExpectedBurstWidth = eng.targetBurst.ExpectedBurstWidth;
                mMeasTargetBurst.ExpectedBurstWidthN = eng.targetBurst.ExpectedBurstWidthN;
            }
            // Provide measurement engine with the desired injected variables state
            eng.OffPowerMeasurementBW = (double)m_Variables["LTE TDD PVT Info BW"].Value;
            eng.StartSlot = (int)m_Variables["TD Start Slot"].Value;
            eng.SlotNum = slotNum;
            eng.RampTimeLength = (double)m_Variables["RampTimeLength"].Value;
            eng.UEOffPowerLimit = (double)m_Variables["UEOffPowerLimit"].Value;
            eng.MaxRampDownTime = (double)m_Variables["MaxRampDownTime"].Value;
            eng.MaxRampUpTime = (double)m_Variables["MaxRampUpTime"].Value;
            eng.RampUpStartLevel = (double)m_Variables["UpStartLevel"].Value;
            eng.RampUpEndLevel = (double)m_Variables["UpEndLevel"].Value;
            eng.RampDownStartLevel = (double)m_Variables["DownStartLevel"].Value;
            eng.RampDownEndLevel = (double)m_Variables["DownEndLevel"].Value;
            eng.RadioDevice = radioDevice;
            // The remaining settings are sent on every pass, whatever the averaging index.
            eng.PointsInResultTrace = (int)m_Variables["PointsInResultTrace"].Value;
            
            bResult = true;
            return bResult;
        }

        public override void CalculateAmplitudeCorrectedResults(double AcqAmpCorr)
        {
            // No need to do anything (amplitude corrections don't affect results in this case)
        }
        /// <summary>
        /// Reports acquisition needs from the measurement bandwidth: the IF bandwidth is the
        /// bandwidth itself, and the sample interval is 1/(1.25·BW), so 1 MHz gives 800 ns.
        /// </summary>
        public override void Prepare(Types.ListSequencerRadioStandard radioStandard, out double minRequiredSampleInterval, out double minRequiredIFBW, out double maxRequiredIFBWNoise)
        {
            minRequiredIFBW = (double)m_Variables["LTE TDD PVT Info BW"].Value;
            minRequiredSampleInterval = 1 / (minRequiredIFBW * 1.25);
            maxRequiredIFBWNoise = minRequiredIFBW;
        }

        /// <summary>
        /// Releases the merged buffer: it shrinks it to zero, stops keeping it alive and drops the
        /// reference. It does nothing when there is no buffer, so calling it twice is harmless.
        /// </summary>
        public void ClearMergedTrace()
        {
            if (this.m_combinedMagSqrDataAvg == null)
            {
                return;
            }
            this.m_combinedMagSqrDataAvg.Resize(0);
            this.m_combinedMagSqrDataAvg.KeepAlive = false;

            this.m_combinedMagSqrDataAvg = null;
        }

        /// <summary>
        /// prepare cooperation
        ///   (maybe clear member variables)        
        /// </summary>
        protected override void PrepareCooperation()
        {            
            // Don't need prepare in the case of Secondary Cooperation
            AssertUtil.DebugAssert("I must be Primary Measurement", base.CooperationType == Types.ListSequencerCooperationType.PRIMARY);

            // Dropping any earlier buffer means the primary branch of SaveCooperatedRangeResults
            // starts a fresh merge.
            this.ClearMergedTrace();
        }

        /// <summary>
        /// called when MeasDesc is ready for secondary measurement
        ///   (need to be ready)
        ///   (need to set primary's variables)
        /// </summary>
        protected override void CompleteCooperation()
        {
            // Only single runs finish here; averaged runs finish through CalculateAverages and
            // CompleteAveraging.
            if (mAnalysisStep.AverageCount == 1)
            {
                MeasurementEngines.LteTddPvtMeasEngine eng = mMeasEngine as MeasurementEngines.LteTddPvtMeasEngine;
                eng.targetBurst.IsActive = true;
                eng.targetBurst.ActualBurstStartN = mStartPointOfPrimary;
                // The engine receives the primary span as a start index, a width (stop - start)
                // and a ramp-down point at the stop index.
                eng.targetBurst.ActualBurstWidthN = mStopPointOfPrimary - mStartPointOfPrimary;
                eng.targetBurst.RampDownPoint = mStopPointOfPrimary;
                // The cooperated calculation runs only when the slot was found and no integrity
                // bit other than burst-not-found is set.
                if ((mMeasurementIntegrity & ~IntegrityResult.MEAS_BURST_NOT_FOUND) == 0 && eng.SlotFound)
                {
                    UpdateMergedTrace();
                    eng.DoCooperatedMeasSpecificCalculations(this);
                }
                // The buffer is released whether or not the calculation ran.
                this.ClearMergedTrace();
            }
        }

        /// <summary>
        /// Marks averaging as complete, gives the engine the primary span and the averaged trace,
        /// runs its cooperated calculation and then releases the buffer.
        /// </summary>
        private void CompleteAveraging()
        {
            MeasurementEngines.LteTddPvtMeasEngine eng = mMeasEngine as MeasurementEngines.LteTddPvtMeasEngine;
            eng.isAverageComplete = true; 
            eng.targetBurst.IsActive = true;
            eng.targetBurst.ActualBurstStartN = mStartPointOfPrimary;
            eng.targetBurst.ActualBurstWidthN = mStopPointOfPrimary - mStartPointOfPrimary;
            eng.targetBurst.RampDownPoint = mStopPointOfPrimary;
            UpdateMergedTrace();
            // Call measurement engine's calculate function here.
            eng.DoCooperatedMeasSpecificCalculations(this);
            this.ClearMergedTrace();
        }

        /// <summary>
        /// Gives the engine the same buffer object and the primary span as a start and a width; the
        /// engine works on this buffer until ClearMergedTrace drops it.
        /// </summary>
        public void UpdateMergedTrace()
        {
            // by cooperated measurement class

            MeasurementEngines.LteTddPvtMeasEngine engPrimary = (MeasurementEngines.LteTddPvtMeasEngine)this.mMeasEngine;
            engPrimary.CombinedMagSqrDataAvg = m_combinedMagSqrDataAvg;

            engPrimary.StartPoint = mStartPointOfPrimary;
            engPrimary.WidthPoints = mStopPointOfPrimary - mStartPointOfPrimary;
        }

        #region To be merged / need change logic
        /// <summary>
        /// Builds the UE merged trace. The primary's call allocates a buffer the length of the
        /// acquisition and copies its span. The secondary's call, which must come afterwards, fills
        /// the samples before and after that span from its own data, aligned on the span edges, and
        /// zero-fills what it cannot cover.
        /// </summary>
        public void SaveCooperatedRangeResults_Ms(MeasurementDescriptorBase cooperatedMeas)
        {
            LteTddPvtMeasDescriptor secondaryMeasDesc = cooperatedMeas as LteTddPvtMeasDescriptor;
            MeasurementEngines.LteTddPvtMeasEngine engSecondary = secondaryMeasDesc.mMeasEngine as MeasurementEngines.LteTddPvtMeasEngine;
            MeasurementEngines.LteTddPvtMeasEngine engPrimary = this.mMeasEngine as MeasurementEngines.LteTddPvtMeasEngine;

            int start = engSecondary.StartPoint;
            // The end index is included in the copy, so a span of WidthPoints covers WidthPoints +
            // 1 samples.
            int end = start + engSecondary.WidthPoints;

            // The engine's active flag is mirrored here before either branch runs.
            mMeasTargetBurst.IsActive = engPrimary.targetBurst.IsActive;

            if (cooperatedMeas.CooperationType == Types.ListSequencerCooperationType.PRIMARY)
            {
                mStartPointOfPrimary = start;
                engPrimary.targetBurst.StartPointOfPrimary = mStartPointOfPrimary;
                mStopPointOfPrimary = end;
                engPrimary.targetBurst.StopPointOfPrimary = mStopPointOfPrimary;
                engPrimary.targetBurst.PrimaryBurstWidthN = end - start;
                // The width in seconds is the point count times the sample interval; for example,
                // 500 points at 1 µs give 0.0005 s.
                engPrimary.targetBurst.PrimaryBurstWidth = engPrimary.targetBurst.PrimaryBurstWidthN * mRunMeasurementArg.ActualSampleInterval;

                ArraySegmentEx<float> mergedMagSqrDataAvg = new ArraySegmentEx<float>();
                // The buffer is kept alive so that it survives until ClearMergedTrace or
                // DoClearMeasurementResults releases it.
                this.AllocSegment<float>(mergedMagSqrDataAvg, engSecondary.ActualAcquisitionPoints);
                mergedMagSqrDataAvg.KeepAlive = true;

                for (int i = start; i <= end; i++)
                {
                    mergedMagSqrDataAvg[i] = engSecondary.RawMagSqrData[i];
                }

                m_combinedMagSqrDataAvg = mergedMagSqrDataAvg;
            }
            else if (cooperatedMeas.CooperationType == Types.ListSequencerCooperationType.SECONDARY)
            {
                // The head is copied backwards from both start points, limited by the smaller one;
                // with a primary start of 100 and a secondary start of 90, indices 99 down to 10
                // receive the secondary's 89 down to 0.
                int forEachCount = Math.Min(mStartPointOfPrimary, start);
                int modifiedPoints = 0;
                for (modifiedPoints = 1; modifiedPoints <= forEachCount; ++modifiedPoints)
                {
                    AssertUtil.DebugAssert("", m_combinedMagSqrDataAvg.Length > 0);
                    m_combinedMagSqrDataAvg[mStartPointOfPrimary - modifiedPoints] = engSecondary.RawMagSqrData[start - modifiedPoints];
                }
                if (mStartPointOfPrimary > start)
                {
                    // After the backward loop, modifiedPoints is one past the count; in the 100/90
                    // example it is 91, so indices 0 through 9 are zeroed.
                    for (int i = 0; i <= (mStartPointOfPrimary - modifiedPoints); i++)
                    {
                        m_combinedMagSqrDataAvg[i] = 0.0F;
                    }

                }
                // The tail is copied forwards from both stop points. With 1000 samples, a primary
                // stop of 600 and a secondary end of 620, indices 601 through 979 receive the
                // secondary's 621 through 999.
                forEachCount = engSecondary.ActualAcquisitionPoints - Math.Max(mStopPointOfPrimary, end);
                for (modifiedPoints = 1; modifiedPoints < forEachCount; ++modifiedPoints)
                {
                    m_combinedMagSqrDataAvg[mStopPointOfPrimary + modifiedPoints] = engSecondary.RawMagSqrData[end + modifiedPoints];
                }
                // Trailing samples not covered by the secondary are zero-filled, but only when the
                // primary stop lies before the secondary stop.
                if (mStopPointOfPrimary < end)
                {
                    for (int i = (mStopPointOfPrimary + modifiedPoints); i <= (engSecondary.ActualAcquisitionPoints - 1); i++)
                    {
                        m_combinedMagSqrDataAvg[i] = 0.0F;
                    }
                }
            }
            else
            {
                AssertUtil.DebugAssert("Unknown position", false);
            }
        }

        /// <summary>
        /// Builds the BTS merged trace. The primary supplies the samples outside its excluded
        /// range, from index 0 through start and from end to the last sample. The secondary's call,
        /// which must come afterwards, fills indices from the primary start up to, but not
        /// including, the primary stop.
        /// </summary>
        public void SaveCooperatedRangeResults_Bts(MeasurementDescriptorBase cooperatedMeas)
        {
            LteTddPvtMeasDescriptor secondaryMeasDesc = cooperatedMeas as LteTddPvtMeasDescriptor;
            MeasurementEngines.LteTddPvtMeasEngine engSecondary = secondaryMeasDesc.mMeasEngine as MeasurementEngines.LteTddPvtMeasEngine;
            MeasurementEngines.LteTddPvtMeasEngine engPrimary = this.mMeasEngine as MeasurementEngines.LteTddPvtMeasEngine;

            // Here the span is taken as ending at the engine's StartPoint and extending
            // WidthPoints samples back before it.
            int start = engSecondary.StartPoint - engSecondary.WidthPoints;
            int end = engSecondary.StartPoint;

            mMeasTargetBurst.IsActive = engPrimary.targetBurst.IsActive;
            if (cooperatedMeas.CooperationType == Types.ListSequencerCooperationType.PRIMARY)
            {
                mStartPointOfPrimary = start;
                engPrimary.targetBurst.StartPointOfPrimary = mStartPointOfPrimary;
                mStopPointOfPrimary = end;
                engPrimary.targetBurst.StopPointOfPrimary = mStopPointOfPrimary;
                // The primary width counts the samples outside the span; for example, 1000 samples
                // minus a 200-sample span give 800.
                engPrimary.targetBurst.PrimaryBurstWidthN = engSecondary.ActualAcquisitionPoints - (end - start);
                engPrimary.targetBurst.PrimaryBurstWidth = engPrimary.targetBurst.PrimaryBurstWidthN * mRunMeasurementArg.ActualSampleInterval;

                ArraySegmentEx<float> mergedMagSqrDataAvg = new ArraySegmentEx<float>();
                this.AllocSegment<float>(mergedMagSqrDataAvg, engSecondary.ActualAcquisitionPoints);
                mergedMagSqrDataAvg.KeepAlive = true;

                // The head copy includes index start, and the secondary's fill later overwrites
                // it.
                for (int i = 0; i <= start; ++i)
                {
                    mergedMagSqrDataAvg[i] = engSecondary.RawMagSqrData[i];
                }

                for (int i = end; i <= (engSecondary.ActualAcquisitionPoints - 1); ++i)
                {
                    mergedMagSqrDataAvg[i] = engSecondary.RawMagSqrData[i];
                }

                m_combinedMagSqrDataAvg = mergedMagSqrDataAvg;
            }
            else if (cooperatedMeas.CooperationType == Types.ListSequencerCooperationType.SECONDARY)
            {
                // The secondary's own samples fill the gap between the primary stop and start,
                // without any alignment offset, because both traces share one index layout.
                int forEachCount = mStopPointOfPrimary;
                for (int i = mStartPointOfPrimary; i <= (forEachCount - 1); ++i)
                {
                    AssertUtil.DebugAssert("", m_combinedMagSqrDataAvg.Length > 0);
                    m_combinedMagSqrDataAvg[i] = engSecondary.RawMagSqrData[i];
                }
                
            }
            else
            {
                AssertUtil.DebugAssert("Unknown position", false);
            }
        }
        #endregion

        #region average                
        #endregion
    }
}
