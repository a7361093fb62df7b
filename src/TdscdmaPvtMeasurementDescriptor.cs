/*
 * Runs a TD-SCDMA power-versus-time measurement as one descriptor in a list sequencer.
 * SetupMeasEngine copies named settings into the engine. CollectResultsFromMeasEngine copies the
 * engine's numbers and traces into fields. The getters report those fields as text, numbers or
 * arrays, with NaN or -1 shown as "---". When acquisitions cooperate over a range,
 * SaveCooperatedRangeResults builds one combined magnitude-squared trace from the Primary part and
 * then the Excurate part. CompleteCooperation, or CalculateAverages when several descriptors are
 * averaged, hands that trace to the engine for the final calculations and then releases it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Agilent.SA.Utils;
using Agilent.SA.Types;
using Agilent.SA.MAC;
using Agilent.SA.MAC.Sequencer.MeasurementEngines;
using Agilent.Common.MemoryManager;
using Agilent.SA.MAC.Sequencer;
using AverageType = Agilent.SA.GPSA.AverageType;


namespace Agilent.SA.MAC
{
    /// <summary>
    /// Measures the following TDSCDMA Tx parameters:
    ///     1. Burst width
    ///     2. Burst start time
    ///     3. Mean, maximum and minimum power
    ///     4. Ramp up and ramp down time
    ///     5. Off power before and after the slot
    /// </summary>
    public class TdscdmaPvtMeasurementDescriptor : MeasurementDescriptorNotThreadSafe
    {
        #region private fields

        private const double LIMIT_LEVEL = 2.511886E-16; //power of -156.
        private const float GUSSIAN_FILTER_FIX = 1.0785742f;

        /// <summary>
        /// Maximum display points for wave plotting, transmitted to remote.
        /// </summary>
        private const Int32 MAX_DISPLAY_POINTS = 20000;

        /// <summary>
        /// Number of acquisition points for 5 ms.
        /// </summary>
        private const Int32 MAX_ACQ_POINTS = 500000;

        #endregion

        /// <summary>
        /// Declares support for range cooperation with at most two cooperating acquisitions,
        /// creates the matching engine under this measurement's name, and resets the results to
        /// their "not available" values.
        /// </summary>
        public TdscdmaPvtMeasurementDescriptor(
            IAnalysisStepCompletion analysisStep,
            IVariables macVariables) :
            base(ListSequencerMeasBitMap.TdscdmaPvt, analysisStep, macVariables, MeasRadioDeviceSupported.BOTH)
        {
            // Range cooperation is the mode that SaveCooperatedRangeResults handles: a Primary
            // acquisition and an Excurate acquisition merged into one trace.
            mSupportedCooperationMethod = CooperationMethod.RANGE;
            mMaxCooperatedCount = 2;

            // Other methods cast mMeasEngine to TdscdmaPvtMeasEngine, so this must stay that
            // engine type.
            mMeasEngine = TdscdmaPvtMeasEngine.CreateInstance(mMeasurementName);
            DoClearMeasurementResults();
        }

        #region public properties

        public double ActualSampleInterval
        {
            get { return mActualSampleInterval; }
            set { mActualSampleInterval = value; }
        }

        public double DecimatedAcquisitionTime
        {
            get { return mDecimatedAcquisitionTime; }
            set { mDecimatedAcquisitionTime = value; }
        }

        /// <summary>
        /// The backing field is a double so that clearing can store NaN in it; the getter casts
        /// that double to Int32.
        /// </summary>
        public Int32 DecimatedAcquisitionPoints
        {
            get { return (Int32)mDecimatedAcquisitionPoints; }
            set { mDecimatedAcquisitionPoints = value; }
        }

        public double DecimatedSampleInterval
        {
            get { return mDecimatedSampleInterval; }
            set { mDecimatedSampleInterval = value; }
        }

        public double BurstStartTime
        {
            get { return mBurstStartTime; }
            set { mBurstStartTime = value; }
        }
        public double MaxBurstStartTime
        {
            get { return mMaxBurstStartTime; }//for paging and demo 
            set { mMaxBurstStartTime = value; }
        }

        public double MeanPower
        {
            get { return mMeanPower; }
            set { mMeanPower = value; }
        }

        public double RampUpTime
        {
            get { return mRampUpTime; }
            set { mRampUpTime = value; }
        }

        public double RampDownTime
        {
            get { return mRampDownTime; }
            set { mRampDownTime = value; }
        }

        /// <summary>
        /// Exposes the merged trace buffer; it is null except between SaveCooperatedRangeResults
        /// (or the first pass of CalculateAverages) and the next ClearMergedTrace.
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


        #endregion

        /// <summary>
        /// Resets every result to a sentinel the getters read as unavailable: NaN for doubles, -1
        /// for pass/fail, 0 and false for counts and flags, and one-element NaN arrays for traces.
        /// Using a one-element array instead of null means GetMeasurementResultArray still returns
        /// an array. All of this happens only for a Primary descriptor; for any other cooperation
        /// type the call changes nothing.
        /// </summary>
        private void DoClearMeasurementResults()
        {
            if (CooperationType == ListSequencerCooperationType.Primary)
            { // for pagination purpose. Don't clear.
                mMeasOverallPassFail = -1;
                mActualSampleInterval = double.NaN;
                mActualNumOfSamples = 0;
                mDecimatedAcquisitionTime = double.NaN;
                mDecimatedAcquisitionPoints = double.NaN;
                mDecimatedSampleInterval = double.NaN;
                mBurstStartTime = double.NaN;
                mMaxBurstStartTime = double.NaN;
                mMeanPower = double.NaN;
                mRampUpTime = double.NaN;
                mRampDownTime = double.NaN;
                mIqdBm = new float[1] { float.NaN };
                mUpperLimit = new float[1] { float.NaN };
                mSlotFound = false;
                mNumOfSlotsFound = 0;
                mSlotStartTime = double.NaN;
                mSlotWidthTime = double.NaN;
                mMaxPower = double.NaN;
                mMinPower = double.NaN;
                mOffPower = double.NaN;
                mOffPowerBefore = double.NaN;
                mNeg50dBmPower = double.NaN;
                mOffPowerAfter = double.NaN;
            }
        }


        /// <summary>
        /// Gets results from the measurement engine.
        /// </summary>
        protected override void CollectResultsFromMeasEngine()
        {
            // The constructor created this engine, so the hard cast holds.
            TdscdmaPvtMeasEngine tdPvtEngine = (TdscdmaPvtMeasEngine)mMeasEngine;

            // Integrity flags are ORed in, so flags raised earlier in the same measurement are
            // kept and not overwritten.
            mMeasurementIntegrity |= tdPvtEngine.Integrity;

            // Without a detected slot, the results are cleared, a sync error is flagged, and
            // nothing else is copied, so the display shows "---".
            if (!tdPvtEngine.SlotFound)
            {
                DoClearMeasurementResults();
                mMeasurementIntegrity |= IntegrityResult.MEAS_SYNC_ERROR;
                return;
            }

            mMeasOverallPassFail = tdPvtEngine.PassFailOverall;

            mActualSampleInterval = tdPvtEngine.ActualSampleInterval;
            mActualNumOfSamples = tdPvtEngine.ActualAcquisitionPoints;
            mDecimatedAcquisitionTime = tdPvtEngine.DecimatedAcquisitionTime;
            mDecimatedAcquisitionPoints = tdPvtEngine.DecimatedAcquisitionPoints;
            mDecimatedSampleInterval = tdPvtEngine.DecimatedSampleInterval;
            mBurstStartTime = tdPvtEngine.BurstStartTime;
            // The maximum starts out equal to this acquisition's start time; CalculateAverages
            // later replaces it with the max-hold over all averaged acquisitions.
            mMaxBurstStartTime = tdPvtEngine.BurstStartTime; // for paging and demo
            mMeanPower = tdPvtEngine.MeanPower;
            mRampUpTime = tdPvtEngine.RampUpTime;
            mRampDownTime = tdPvtEngine.RampDownTime;
            // The trace arrays are copied only on a Primary descriptor, so a secondary descriptor
            // keeps whatever arrays it already held.
            if (CooperationType == ListSequencerCooperationType.Primary)
            { // for pagination purpose. Don't clear.
                if (tdPvtEngine.IqdBm != null && tdPvtEngine.IqdBm.Length > 0)
                {
                    // The existing buffer is reused when its length matches the engine trace;
                    // otherwise a new one of the engine's length is allocated. The values are then
                    // copied into the descriptor's own array, so later changes to the engine array
                    // do not reach it.
                    if (mIqdBm == null || (mIqdBm != null && mIqdBm.Length != tdPvtEngine.IqdBm.Length))
                    {
                        mIqdBm = new float[tdPvtEngine.IqdBm.Length];
                    }
                    for (int i = 0; i < tdPvtEngine.IqdBm.Length; i++)
                    {
                        mIqdBm[i] = tdPvtEngine.IqdBm[i];
                    }
                }
                else
                {
                    // A null or empty engine trace is stored as a single NaN, the same shape that
                    // clearing produces.
                    mIqdBm = new float[1] { float.NaN };
                }
                if (tdPvtEngine.UpperLimit != null && tdPvtEngine.UpperLimit.Length > 0)
                {
                    if (mUpperLimit == null || (mUpperLimit != null && mUpperLimit.Length != tdPvtEngine.UpperLimit.Length))
                    {
                        mUpperLimit = new float[tdPvtEngine.UpperLimit.Length];
                    }
                    for (int i = 0; i < tdPvtEngine.UpperLimit.Length; i++)
                    {
                        mUpperLimit[i] = tdPvtEngine.UpperLimit[i];
                    }
                }
                else
                {
                    mUpperLimit = new float[1] { float.NaN };
                }
            }
            // This is always true here, because the early return above handles the case with no
            // slot.
            mSlotFound = tdPvtEngine.SlotFound;
            mNumOfSlotsFound = tdPvtEngine.NumOfSlotsFound;
            mSlotStartTime = tdPvtEngine.SlotStartTime;
            mSlotWidthTime = tdPvtEngine.SlotWidthTime;
            mMaxPower = tdPvtEngine.MaxPower;
            mMinPower = tdPvtEngine.MinPower;
            mOffPower = tdPvtEngine.OffPower;
            mOffPowerBefore = tdPvtEngine.OffPowerBefore;
            mNeg50dBmPower = tdPvtEngine.Neg50dBmPower;
            mOffPowerAfter = tdPvtEngine.OffPowerAfter;
        }


        /// <summary>
        /// Uses the same Primary-only reset as the constructor and the no-slot path.
        /// </summary>
        internal override void ClearMeasurementResults()
        {
            DoClearMeasurementResults();
        }


        /// <summary>
        /// Formats numbers appropriately for display.
        /// </summary>
        /// <param name="resultNumber">ListSequencerTdPvtResults value</param>
        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            string formattedResult = null;
            // The "A4" format specifier used below is interpreted by this engineering format
            // provider, not by standard .NET numeric formatting.
            IFormatProvider fpe = Agilent.TMFrameworkInternal.EngineeringFormatter.Default;

            switch ((ListSequencerTdPvtResults)resultNumber)
            {
                case (ListSequencerTdPvtResults.Overall_PassFail):
                    // -1 is the cleared sentinel and shows "---"; 0 shows "Pass"; any other value
                    // shows "Fail".
                    formattedResult = (mMeasOverallPassFail == -1) ? "---" : ((0 == mMeasOverallPassFail) ? "Pass" : "Fail"); // Overall_PassFail
                    break;

                // Burst width is reported from the slot width field; no separate burst width value
                // is kept.
                case (ListSequencerTdPvtResults.BurstWidth):
                    formattedResult = NotAvailable(mSlotWidthTime) ?
                        "--- s" :
                        String.Format(fpe, "{0:A4}s", mSlotWidthTime);
                    break;

                case (ListSequencerTdPvtResults.BurstStartTime):
                    formattedResult = NotAvailable(mBurstStartTime) ?
                        "--- s" :
                        String.Format(fpe, "{0:A4}s", mBurstStartTime);
                    break;
                case (ListSequencerTdPvtResults.MaxBurstStartTime):
                    formattedResult = NotAvailable(mMaxBurstStartTime) ?
                        "--- s" :
                        String.Format(fpe, "{0:A4}s", mMaxBurstStartTime);
                    break;
                case (ListSequencerTdPvtResults.MeanPower):
                    formattedResult = NotAvailable(mMeanPower) ?
                        "--- dBm" :
                        String.Format(fpe, "{0:A4}dBm", mMeanPower);
                    break;
                case (ListSequencerTdPvtResults.RampUpTime):
                    formattedResult = NotAvailable(mRampUpTime) ?
                        "--- s" :
                        String.Format(fpe, "{0:A4}s", mRampUpTime);
                    break;
                case (ListSequencerTdPvtResults.RampDownTime):
                    formattedResult = NotAvailable(mRampDownTime) ?
                        "--- s" :
                        String.Format(fpe, "{0:A4}s", mRampDownTime);
                    break;
                case (ListSequencerTdPvtResults.OffPower):
                    formattedResult = NotAvailable(mOffPower) ?
                        "--- dBm" :
                        String.Format(fpe, "{0:A4}dBm", mOffPower);
                    break;
                case (ListSequencerTdPvtResults.MaxPower):
                    formattedResult = NotAvailable(mMaxPower) ?
                        "--- dBm" :
                        String.Format(fpe, "{0:A4}dBm", mMaxPower);
                    break;
                case (ListSequencerTdPvtResults.MinPower):
                    formattedResult = NotAvailable(mMinPower) ?
                        "--- dBm" :
                        String.Format(fpe, "{0:A4}dBm", mMinPower);
                    break;
                case (ListSequencerTdPvtResults.ActualSampleInterval):
                    formattedResult = NotAvailable(mActualSampleInterval) ?
                        "--- s" :
                        String.Format(fpe, "{0:A4}s", mActualSampleInterval);
                    break;
                case (ListSequencerTdPvtResults.OffPowerBefore):
                    formattedResult = NotAvailable(mOffPowerBefore) ?
                        "--- dBm" :
                        String.Format(fpe, "{0:A4}dBm", mOffPowerBefore);
                    break;
                case (ListSequencerTdPvtResults.Neg50dBmPower):
                    formattedResult = NotAvailable(mNeg50dBmPower) ?
                        "--- dBm" :
                        String.Format(fpe, "{0:A4}dBm", mNeg50dBmPower);
                    break;
                case (ListSequencerTdPvtResults.OffPowerAfter):
                    formattedResult = NotAvailable(mOffPowerAfter) ?
                        "--- dBm" :
                        String.Format(fpe, "{0:A4}dBm", mOffPowerAfter);
                    break;
                // The sample count is an int whose cleared value is 0; NotAvailable decides
                // whether that shows as "---".
                case (ListSequencerTdPvtResults.ActualNumOfSamples):
                    formattedResult = NotAvailable(mActualNumOfSamples) ?
                        "---" :
                        String.Format(fpe, "{0:A4}", mActualNumOfSamples);
                    break;
                // Any number not listed throws, including EnvelopedBm and UpperLimit, which only
                // GetMeasurementResultArray serves.
                default:
                    throw new ApplicationException(String.Format(CultureInfo.InvariantCulture,
                                                                 "Unexpected TdPvtResultSelection value {0}",
                                                                 resultNumber));
            }
            return formattedResult;
        }


        /// <summary>
        /// Returns the raw stored values, so a caller gets NaN for a cleared result and -1, 0 or
        /// another code for pass/fail, not the "---" text. Unknown result numbers throw, as in the
        /// formatter.
        /// </summary>
        public override double GetMeasurementResult(int resultNumber, object extension = null)
        {
            double retVal = double.NaN;
            switch ((ListSequencerTdPvtResults)resultNumber)
            {
                case (ListSequencerTdPvtResults.Overall_PassFail):
                    retVal = mMeasOverallPassFail;
                    break;
                case (ListSequencerTdPvtResults.BurstWidth):
                    retVal = mSlotWidthTime;
                    break;
                case (ListSequencerTdPvtResults.BurstStartTime):
                    retVal = mBurstStartTime;
                    break;
                case (ListSequencerTdPvtResults.MaxBurstStartTime):
                    retVal = mMaxBurstStartTime;
                    break;
                case (ListSequencerTdPvtResults.MeanPower):
                    retVal = mMeanPower;
                    break;
                case (ListSequencerTdPvtResults.RampUpTime):
                    retVal = mRampUpTime;
                    break;
                case (ListSequencerTdPvtResults.RampDownTime):
                    retVal = mRampDownTime;
                    break;
                case (ListSequencerTdPvtResults.OffPower):
                    retVal = mOffPower;
                    break;
                case (ListSequencerTdPvtResults.MaxPower):
                    retVal = mMaxPower;
                    break;
                case (ListSequencerTdPvtResults.MinPower):
                    retVal = mMinPower;
                    break;
                case (ListSequencerTdPvtResults.ActualSampleInterval):
                    retVal = mActualSampleInterval;
                    break;
                case (ListSequencerTdPvtResults.ActualNumOfSamples):
                    retVal = mActualNumOfSamples;
                    break;
                case (ListSequencerTdPvtResults.OffPowerBefore):
                    retVal = mOffPowerBefore;
                    break;
                case (ListSequencerTdPvtResults.Neg50dBmPower):
                    retVal = mNeg50dBmPower;
                    break;
                case (ListSequencerTdPvtResults.OffPowerAfter):
                    retVal = mOffPowerAfter;
                    break;
                default:
                    throw new ApplicationException(String.Format(CultureInfo.InvariantCulture,
                                                                 "Unexpected TdPvtResultSelection value {0}",
                                                                 resultNumber));
            }

            return retVal;
        }


        /// <summary>
        /// Returns the field reference itself, not a copy, so the caller sees the descriptor's
        /// current array. Unlike the scalar getters, an unknown number yields null instead of an
        /// exception.
        /// </summary>
        public override float[] GetMeasurementResultArray(int resultNumber)
        {
            float[] retVal = null ;
            switch ((ListSequencerTdPvtResults)resultNumber)
            {
                case (ListSequencerTdPvtResults.EnvelopedBm):
                    retVal = mIqdBm;
                    break;
                case (ListSequencerTdPvtResults.UpperLimit):
                    retVal = mUpperLimit;
                    break;
                default:
                    retVal = null;
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Averages several descriptors into this one. The first element seeds the running burst
        /// width, start time and maximum start time, allocates a combined buffer of its trace
        /// length, and copies its Primary point indices. Each later element is averaged in with the
        /// running count and aligned on its own Primary start point. Every element's merged trace
        /// is released after use. CompleteAveraging then runs the engine calculations on the
        /// combined buffer. CollectResultsFromMeasEngine refreshes the results, and the averaged
        /// timing values are written last so that they win. Every list element must be this
        /// descriptor type, or the foreach cast throws.
        /// </summary>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            int index = 0;
            double sumOfBurstWidth= 0;
            double sumOfBurstStartTime = 0;
            double maxOfMaxBurstStartTime = 0;
            foreach (TdscdmaPvtMeasurementDescriptor tdPvtMeas in measurements)
            {
                index++;
                if (index == 1)
                {
                    // This debug check expects that this descriptor holds no merged buffer when
                    // averaging starts, because a new one is allocated here.
                    AssertUtil.DebugAssert("the buffer in Logical Analysis Step should be null",
                                           (m_combinedMagSqrDataAvg == null));
                    sumOfBurstWidth= tdPvtMeas.mSlotWidthTime;
                    sumOfBurstStartTime = tdPvtMeas.mBurstStartTime;
                    maxOfMaxBurstStartTime = tdPvtMeas.mBurstStartTime;
                    // The buffer length comes from the first element's merged trace, which must
                    // still exist; SaveCooperatedRangeResults creates it and ClearMergedTrace
                    // removes it.
                    m_combinedMagSqrDataAvg = new ArraySegmentEx<float>();
                    AllocSegment(
                        m_combinedMagSqrDataAvg,
                        tdPvtMeas.m_combinedMagSqrDataAvg.Length);
                    // The point indices of the first element become the reference frame that every
                    // later trace is aligned to.
                    mStartPointOfPrimary = tdPvtMeas.mStartPointOfPrimary;
                    mStopPointOfPrimary = tdPvtMeas.mStopPointOfPrimary;
                    mMergeStartPointOfPrimary = tdPvtMeas.mMergeStartPointOfPrimary;
                    mMergeStopPointOfPrimary = tdPvtMeas.mMergeStopPointOfPrimary;

                    // The same DoAverage call used for later passes is run here with a count of 1,
                    // so the first trace seeds the new buffer.
                    for (int i = 0; i < m_combinedMagSqrDataAvg.Length; i++)
                    {
                        m_combinedMagSqrDataAvg[i] = (float)AveragingRemove.DoAverage(
                                                        tdPvtMeas.m_combinedMagSqrDataAvg[i],
                                                        m_combinedMagSqrDataAvg[i], index,
                                                        AveragingMethod.Linear);
                    }
                }
                else
                {
                    // Running linear averages with the current element count as the weight; index
                    // counts elements from 1.
                    sumOfBurstWidth = AveragingRemove.DoAverage(
                        tdPvtMeas.mSlotWidthTime,
                        sumOfBurstWidth,
                        index, AveragingMethod.Linear);
                    sumOfBurstStartTime = AveragingRemove.DoAverage(
                        tdPvtMeas.mBurstStartTime,
                        sumOfBurstStartTime,
                        index, AveragingMethod.Linear);
                    // Max-hold is taken against the running maxOfMaxBurstStartTime, so each pass
                    // compares with the maximum found so far.
                    maxOfMaxBurstStartTime = AveragingRemove.DoAverage(
                        maxOfMaxBurstStartTime,
                        tdPvtMeas.mMaxBurstStartTime,
                        index, AveragingMethod.MaxHold); // for paging and demo
                    // Walks backward from just before each trace's Primary start, so that points
                    // at equal distance from their own start are averaged together. Example: with
                    // starts 100 and 120, numPoints is 100, i runs 1..100, and this writes indices
                    // 99..0 while reading 119..20.
                    int numPoints = Math.Min(mStartPointOfPrimary, tdPvtMeas.mStartPointOfPrimary);
                    for (int i = 1; i <= numPoints; i++)
                    {
                        m_combinedMagSqrDataAvg[mStartPointOfPrimary - i] = (float)AveragingRemove.DoAverage(
                            tdPvtMeas.m_combinedMagSqrDataAvg[tdPvtMeas.mStartPointOfPrimary - i],
                            m_combinedMagSqrDataAvg[mStartPointOfPrimary - i],
                            index,
                            AveragingMethod.Linear);
                    }

                    // Averages from the primary start onward, shifting the other trace's index by
                    // the difference in starts. The upper bound stops where either trace ends, so
                    // that the shifted read stays inside the other trace. Example: with starts 100
                    // and 120 and a length of 1000, i runs 100..979 and reads 120..999.
                    numPoints = Math.Min(m_combinedMagSqrDataAvg.Length,
                        tdPvtMeas.m_combinedMagSqrDataAvg.Length - tdPvtMeas.mStartPointOfPrimary + mStartPointOfPrimary);
                    for (int i = mStartPointOfPrimary; i < numPoints; i++)
                    {
                        m_combinedMagSqrDataAvg[i] = (float)AveragingRemove.DoAverage(
                            tdPvtMeas.m_combinedMagSqrDataAvg[i - mStartPointOfPrimary + tdPvtMeas.mStartPointOfPrimary],
                            m_combinedMagSqrDataAvg[i],
                            index,
                            AveragingMethod.Linear);
                    }
                }

                //need to clear it since it can't be used anymore.
                tdPvtMeas.ClearMergedTrace();
            }

            // Must follow the loop, because it hands the fully averaged buffer to the engine and
            // then releases it.
            CompleteAveraging();

            //for paging
            CollectResultsFromMeasEngine();
            // Assigned after CollectResultsFromMeasEngine so that the engine's single-acquisition
            // values do not replace the averages; these three lines run even when no slot was
            // found there.
            mSlotWidthTime = sumOfBurstWidth;
            mBurstStartTime = sumOfBurstStartTime;
            mMaxBurstStartTime = maxOfMaxBurstStartTime;
        }

        /// <summary>
        /// Copies each named sequencer variable into the matching engine property. Each Value is
        /// unboxed with an exact cast, so a variable stored as a different type throws
        /// InvalidCastException. The name strings must match the registered names character for
        /// character, spelling included. It returns true on every path.
        /// </summary>
        protected override bool SetupMeasEngine()
        {
            bool ret = true;
            RadioDevice radioDevice = RadioDevice;
            TdscdmaPvtMeasEngine engine = mMeasEngine as TdscdmaPvtMeasEngine;

            engine.PointsInResultTrace = (int)m_Variables[PvTTdscdma.NameStrings.PointsInResultTrace].Value;
            engine.RrcFilterIsUsed = (bool)m_Variables[PvTTdscdma.NameStrings.RRCFilterIsUsed].Value;
            engine.NoiseFloor = (double)m_Variables[PvTTdscdma.NameStrings.NoiseFloor].Value;
            engine.StartSlot = (int)m_Variables[PvTTdscdma.NameStrings.StartSlot].Value;
            engine.SlotNum = (int)m_Variables[PvTTdscdma.NameStrings.SlotNum].Value;
            engine.ExpectSlotStartTime = (Double[])m_Variables[PvTTdscdma.NameStrings.ExpectSlotStartTime].Value;
            engine.ExpectSlotWidthTime = (Double[])m_Variables[PvTTdscdma.NameStrings.ExpectSlotWidthTime].Value;
            engine.BebopDemod = (bool)m_Variables["TDSCDMA PVT BebopDemod"].Value;
            engine.Decimation = (bool)m_Variables["TDSCDMA PVT Decimation"].Value;
            engine.MomentumCriterion = (bool)m_Variables["TDSCDMA PVT 8960 Criterion"].Value;
            // Tells the engine whether it is working as Primary or in another cooperation role for
            // this acquisition.
            engine.CooperationType = CooperationType;
            // LimitMask & LimitTestOnOff setting
            engine.MaskSelection =  (LimitMaskType)m_Variables["TDSCDMA PVT MaskSelection"].Value;
            engine.LimitTestOnOff = (bool)m_Variables["TDSCDMA PVT LimitTestOnOff"].Value;
            engine.CustomLowMaskAbs = (double[])m_Variables["TDSCDMA PVT Custom Lower Absolute Mask"].Value;
            engine.CustomLowMaskRel = (double[])m_Variables["TDSCDMA PVT Custom Lower Ralative Mask"].Value;
            engine.CustomLowMaskTime = (double[])m_Variables["TDSCDMA PVT Custom Lower Mask Time"].Value;
            engine.CustomLowMaskPoints = (int)m_Variables["TDSCDMA PVT Custom Lower Mask Points"].Value;
            engine.CustomUpMaskAbs = (double[])m_Variables["TDSCDMA PVT Custom Upper Absolute Mask"].Value;
            engine.CustomUpMaskRel = (double[])m_Variables["TDSCDMA PVT Custom Upper Relative Mask"].Value;
            engine.CustomUpMaskTime = (double[])m_Variables["TDSCDMA PVT Custom Upper Mask Time"].Value;
            engine.CustomUpMaskPoints = (int)m_Variables["TDSCDMA PVT Custom Upper Mask Points"].Value;

            //Bursted power and hsdpa power Off setting        
            engine.AverageType = (AverageType)m_Variables["TDSCDMA PVT AverageType"].Value;
            engine.DisableFilterDelayTruncation = (bool)m_Variables["DisableFilterDelayTruncation"].Value;
            engine.Alpha = (float)m_Variables["Alpha"].Value;
            engine.SignalChipRate = (float)m_Variables["SignalChipRate"].Value;
            engine.SpectralInversion = (bool)m_Variables["SpectralInversion"].Value;
            engine.Enable8PSKFeatures = (bool)m_Variables["Enable8PSKFeatures"].Value;
            engine.EnableHSDPAFeatures = (bool)m_Variables["EnableHSDPAFeatures"].Value;
            engine.ModFormatIDMode = (int)m_Variables["ModFormatIDMode"].Value;
            engine.ModFormatUserEntryV = (int[])m_Variables["ModFormatUserEntryV"].Value;
            engine.TdscdmaSubFrameNumberUnderTest = (int)m_Variables["TdscdmaSubFrameNumberUnderTest"].Value;
            engine.TdscdmaSubFrameUnderTest = (int)m_Variables["TdscdmaSubFrameUnderTest"].Value;
            engine.TdscdmaSlotUnderTest = (String)m_Variables["TdscdmaSlotUnderTest"].Value;
            engine.TdscdmaMaxUserNum = (int)m_Variables["TdscdmaMaxUserNum"].Value;
            engine.ActiveIDThresholdSettingMode = (int)m_Variables["ActiveIDThresholdSettingMode"].Value;
            engine.ActiveIDPowerThreshold = (float)m_Variables["ActiveIDPowerThreshold"].Value;
            engine.TdscdmaScrambleCodeID = (int)m_Variables["TdscdmaScrambleCodeID"].Value;
            engine.TdscdmaBaseMidAmbleID = (int)m_Variables["TdscdmaBaseMidAmbleID"].Value;
            engine.PhaseRotateEstimateFlag = (bool)m_Variables["phaseRotateEstimateFlag"].Value;
            engine.FrequencyReference = (int)m_Variables["FrequencyReference"].Value;
            engine.UpDnSwitchPoint = (int)m_Variables["UpDnSwitchPoint"].Value;
            engine.TdscdmaDLPilotID = (int)m_Variables["TdscdmaDLPilotID"].Value;
            engine.EvmIncludingIQOffset = (bool)m_Variables["EvmIncludingIQOffset"].Value;
            engine.UseMultiChannelEstimator = (bool)m_Variables["UseMultiChannelEstimator"].Value;

            engine.ActiveIDMode = (int)m_Variables["ActiveIDMode"].Value;
            engine.ActiveStatusV = (int[])m_Variables["ActiveStatusV"].Value;
            engine.MidambleShiftPowerMode = (int)m_Variables["MidambleShiftPowerMode"].Value;
            engine.MidambleShiftsCodeChannelEntryV = (int[])m_Variables["MidambleShiftsCodeChannelEntryV"].Value;
            engine.PhaseRotateCodeChannelEntryV = (float[])m_Variables["PhaseRotateCodeChannelEntryV"].Value;
            engine.TdscdmaMidAmbleDerivationDirection = (bool)m_Variables["TdscdmaMidAmbleDerivationDirection"].Value;
            engine.TdscdmaSubFrameBoundaryStart = (int)m_Variables["TdscdmaSubFrameBoundaryStart"].Value;
            engine.TdscdmaSubFrameOffset = (int)m_Variables["TdscdmaSubFrameOffset"].Value;
            engine.TdscdmaSOADLPilotID = (int)m_Variables["TdscdmaSOADLPilotID"].Value;
            engine.TdscdmaULPilotID = (int)m_Variables["TdscdmaULPilotID"].Value;
            engine.TdscdmaRelativeTimingReference = (int)m_Variables["TdscdmaRelativeTimingReference"].Value;
            engine.TdscdmaMaxUserNum0 = (int)m_Variables["TdscdmaMaxUserNum0"].Value;
            engine.TdscdmaMaxUserNum1 = (int)m_Variables["TdscdmaMaxUserNum1"].Value;
            engine.TdscdmaMaxUserNum2 = (int)m_Variables["TdscdmaMaxUserNum2"].Value;
            engine.TdscdmaMaxUserNum3 = (int)m_Variables["TdscdmaMaxUserNum3"].Value;
            engine.TdscdmaMaxUserNum4 = (int)m_Variables["TdscdmaMaxUserNum4"].Value;
            engine.TdscdmaMaxUserNum5 = (int)m_Variables["TdscdmaMaxUserNum5"].Value;
            engine.TdscdmaMaxUserNum6 = (int)m_Variables["TdscdmaMaxUserNum6"].Value;
            engine.ActiveSlotThresholdIndB = (float)m_Variables["ActiveSlotThresholdIndB"].Value;
            engine.NoPilot = (bool)m_Variables["NoPilot"].Value;

            engine.MBDFlag = (bool)m_Variables["TDSCDMA PVT MBDFlag"].Value;
            engine.TDSCDMAMultiCarrierFilterOn = (bool)m_Variables["TdscdmaMultiCarrierFilterOn"].Value;
            engine.MidambleShiftMode = (int)m_Variables["MidambleShiftMode"].Value;
            engine.MidambleShiftsUserEntryV = (int[])m_Variables["MidambleShiftsUserEntryV"].Value;

            engine.FrameTriggerOn = (bool)m_Variables["FrameTriggerOn"].Value;
            engine.FrameTriggerDelayInSeconds = (float)m_Variables["FrameTriggerDelayInSeconds"].Value;
            engine.CarrierFreqShiftFlag = (bool)m_Variables["CarrierFreqShiftFlag"].Value;
            engine.CarrierFreqOffset = (float)m_Variables["CarrierFreqOffset"].Value;

            // The trigger source is fixed to Video and does not come from any variable.
            engine.TrigSrc = PhysicsEnums.TriggerSource.Video;

            ret = true;

            return ret;
        }

        /// <summary>
        /// Does nothing for this measurement.
        /// </summary>
        public override void CalculateAmplitudeCorrectedResults(double AcqAmpCorr)
        {
        }


        /// <summary>
        /// Reports fixed requirements whatever the radio standard: a minimum sample interval of
        /// 80/150e6 = about 533.3 ns, and 1.5 MHz for both the minimum IF bandwidth and the maximum
        /// noise IF bandwidth.
        /// </summary>
        public override void Prepare(ListSequencerRadioStandard radioStandard, out double minRequiredSampleInterval, out double minRequiredIFBW, out double maxRequiredIFBWNoise)
        {
            minRequiredSampleInterval = 80.0/150E6;
            minRequiredIFBW = 1.5E6;
            maxRequiredIFBWNoise = minRequiredIFBW;
        }

        /// <summary>
        /// Shrinks the buffer to zero length and clears the KeepAlive flag set in
        /// SaveCooperatedRangeResults before dropping the reference. The engine may hold this same
        /// object through UpdateMergedTrace, so the resize empties its view too. Calling it when
        /// the buffer is already null does nothing.
        /// </summary>
        public void ClearMergedTrace()
        {
            if (m_combinedMagSqrDataAvg != null)
            {
                m_combinedMagSqrDataAvg.Resize(0);
                m_combinedMagSqrDataAvg.KeepAlive = false;
                m_combinedMagSqrDataAvg = null;
            }
        }

        /// <summary>
        /// Only a Primary descriptor is expected here; it drops any buffer left from an earlier run
        /// before new range results are saved.
        /// </summary>
        protected override void PrepareCooperation()
        {
            AssertUtil.DebugAssert("I must be Primary Measurement",
                                   CooperationType == ListSequencerCooperationType.Primary);
            this.ClearMergedTrace();
        }

        /// <summary>
        /// Finishes the merged-trace calculation only when no averaging is in effect. With an
        /// average count other than 1, the buffer is kept for CalculateAverages, which does the
        /// same work through CompleteAveraging.
        /// </summary>
        protected override void CompleteCooperation()
        {
            if (mAnalysisStep.AverageCount == 1)
            {
                TdscdmaPvtMeasEngine engine = mMeasEngine as TdscdmaPvtMeasEngine;

                // When any error bit in the mask is set, the engine calculation is skipped, but
                // the buffer is still released below.
                if ((mMeasurementIntegrity & IntegrityResult.MEAS_ERROR_MASK) != IntegrityResult.INTEGRITY_OK)
                {
                    // do nothing
                }
                else
                {
                    UpdateMergedTrace();
                    (mMeasEngine as TdscdmaPvtMeasEngine).DoCooperatedMeasSpecificCalculations(this);
                }

                ClearMergedTrace();
            }
        }

        /// <summary>
        /// The order matters: the engine receives the buffer reference, computes from it, and only
        /// then does ClearMergedTrace empty that shared object.
        /// </summary>
        private void CompleteAveraging()
        {
            UpdateMergedTrace();
            (mMeasEngine as TdscdmaPvtMeasEngine).DoCooperatedMeasSpecificCalculations(this);
            ClearMergedTrace();
        }

        /// <summary>
        /// Gives the engine the combined buffer and the Primary point indices. Width is stop minus
        /// start, which undoes how SaveCooperatedRangeResults built stop: start 100 and width 500
        /// give stop 600 and then width 500 again.
        /// </summary>
        public void UpdateMergedTrace()
        {
            TdscdmaPvtMeasEngine engine = (TdscdmaPvtMeasEngine)mMeasEngine;
            engine.CombinedMagSqrDataAvg = m_combinedMagSqrDataAvg;
            engine.StartPoint = mStartPointOfPrimary;
            engine.WidthPoints = mStopPointOfPrimary - mStartPointOfPrimary;
            engine.MergeStartPoint = mMergeStartPointOfPrimary;
            engine.MergeStopPoint = mMergeStopPointOfPrimary;
        }

        /// <summary>
        /// Builds the combined trace one cooperating acquisition at a time. The Primary call
        /// records the point indices and allocates the buffer, so it must come before the Excurate
        /// call, which only fills the buffer.
        /// </summary>
        public void SaveCooperatedRangeResults(MeasurementDescriptorBase cooperatedMeas)
        {
            TdscdmaPvtMeasurementDescriptor cooperatedMeasDescriptor = cooperatedMeas as TdscdmaPvtMeasurementDescriptor;
            TdscdmaPvtMeasEngine cooperatedEngine = cooperatedMeasDescriptor.mMeasEngine as TdscdmaPvtMeasEngine;
            Int32 start = cooperatedEngine.StartPoint;
            // Stop is exclusive (start plus width), while mergeStop is used below as an inclusive
            // index.
            Int32 stop = start + cooperatedEngine.WidthPoints;
            Int32 mergeStart = cooperatedEngine.MergeStartPoint;
            Int32 mergeStop = cooperatedEngine.MergeStopPoint;
            //find interesting region.
            if (cooperatedMeas.CooperationType == ListSequencerCooperationType.Primary)
            {
                mStartPointOfPrimary = start;
                mStopPointOfPrimary = stop;
                mMergeStartPointOfPrimary = mergeStart;
                mMergeStopPointOfPrimary = mergeStop;
                // The buffer holds one slot per acquisition point of the Primary acquisition;
                // KeepAlive is set so the buffer is held until ClearMergedTrace turns it off.
                m_combinedMagSqrDataAvg = new ArraySegmentEx<float>();
                AllocSegment(
                    m_combinedMagSqrDataAvg,
                    cooperatedEngine.ActualAcquisitionPoints);
                m_combinedMagSqrDataAvg.Clear();
                m_combinedMagSqrDataAvg.KeepAlive = true;

                // Copies the Primary raw data from mergeStart through mergeStop inclusive, at the
                // same indices it has in the Primary acquisition.
                for (int i = mergeStart; i <= mergeStop; i++)
                {
                    m_combinedMagSqrDataAvg[i] = cooperatedEngine.RawMagSqrData[i];
                }
            }
            else if (cooperatedMeas.CooperationType == ListSequencerCooperationType.Excurate)
            {

                // Fills points before the Primary merge region from the Excurate data, aligned on
                // the two merge start points. Example: with merge starts 50 and 70, i runs 1..50,
                // writing 49..0 and reading 69..20.
                int numPoints = Math.Min(mMergeStartPointOfPrimary, mergeStart);
                for (int i = 1; i <= numPoints; i++)
                {
                    AssertUtil.DebugAssert("",(m_combinedMagSqrDataAvg.Length > 0));
                    m_combinedMagSqrDataAvg[mMergeStartPointOfPrimary - i] =
                        cooperatedEngine.RawMagSqrData[mergeStart - i];
                }

                // Fills points after the Primary merge region, aligned on the two merge stops.
                // Example: with 1000 acquisition points and merge stops 600 and 620, numPoints is
                // 380, i runs 1..379, writing 601..979 and reading 621..999.
                numPoints = cooperatedEngine.ActualAcquisitionPoints - Math.Max(mMergeStopPointOfPrimary, mergeStop);
                for (int i = 1; i < numPoints; i++)
                {
                    m_combinedMagSqrDataAvg[mMergeStopPointOfPrimary + i] =
                        cooperatedEngine.RawMagSqrData[mergeStop + i];
                }
            }
            else
            {
                // Any other cooperation type adds nothing to the trace, and only a debug assertion
                // reports it.
                AssertUtil.DebugAssert("Unknown position",false);
            }
        }

        #region private members
        private double              mActualSampleInterval;
        private double              mDecimatedAcquisitionTime;
        /// <summary>
        /// A double instead of an int so that it can hold NaN as its cleared value.
        /// </summary>
        private double              mDecimatedAcquisitionPoints;
        private double              mDecimatedSampleInterval;
        private double              mBurstStartTime;
        private double              mMaxBurstStartTime; // for paging and demo
        private double              mMeanPower; 
        private double              mRampUpTime;
        private double              mRampDownTime;	
        /// <summary>
        /// The merged magnitude-squared trace, owned by this descriptor between saving range
        /// results and ClearMergedTrace.
        /// </summary>
        private ArraySegmentEx<float> m_combinedMagSqrDataAvg;
        /// <summary>
        /// Filled only on a Primary descriptor; after a reset, or when the engine trace is empty,
        /// it is a single NaN.
        /// </summary>
        private float[]             mIqdBm;
        private float[]             mUpperLimit;
        private bool                mSlotFound;
        private int                 mNumOfSlotsFound;
        private double              mSlotStartTime;
        private double              mSlotWidthTime;
        private double              mMaxPower;
        private double              mMinPower;
        private double              mOffPower;
        private double              mOffPowerBefore;
        private double              mNeg50dBmPower;
        private double              mOffPowerAfter;
        private int                 mActualNumOfSamples;
        /// <summary>
        /// These four indices are set from the Primary acquisition in SaveCooperatedRangeResults
        /// and read across instances in CalculateAverages. The stop point is exclusive, while the
        /// merge stop point is an inclusive index.
        /// </summary>
        public int                  mStartPointOfPrimary;
        public int                  mStopPointOfPrimary;
        public int                  mMergeStartPointOfPrimary;
        public int                  mMergeStopPointOfPrimary;
    #endregion
    }

}
