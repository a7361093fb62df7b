/*
 * Defines a discrete power-versus-time measurement descriptor that reads its settings from named
 * MAC variables in Prepare and passes them to its engine in SetupMeasEngine. It holds per-step
 * relative power, phase and frequency in fixed 512-entry arrays, reset to NaN on clear, and merges
 * them across acquisitions in CalculateAverages. PostProcess chooses between correcting and
 * limit-checking the results or clearing them, depending on the acquisition error bits in the
 * accumulated integrity. Scalar results are limited to the step count; the arrays are handed out
 * only through GetMeasurementResultArray or the properties, and their formatted text is the fixed
 * "(Remote Only)" marker.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    class BasicDiscretePAvTMeasurementDescriptor : MeasurementDescriptorNotThreadSafe
    {
        /// <summary>
        /// Per-step result buffers, each fixed at 512 entries; a step index must stay below that
        /// size, and entries past mStepCount stay NaN after a clear.
        /// </summary>
        private float[] mRelPower;
        private float[] mRelPhase;
        private float[] mRelFreq;
        /// <summary>
        /// Settings copied from MAC variables by Prepare and later pushed to the engine by
        /// SetupMeasEngine, so they are stale until Prepare has run.
        /// </summary>
        private ListSequencerBasicDiscretePAvTMeasType mBasicPAvTType;
        private int mStepCount;
        private ListSequencerDiscretePAvTFilterType mFilterType;
        private double[] mIntervalCentertime;
        private double[] mIntervalWidth;
        /// <summary>
        /// Carrier frequency captured at construction; nothing else in this class reads it.
        /// </summary>
        private double mFrequency;

        public BasicDiscretePAvTMeasurementDescriptor(IAnalysisStepCompletion analysisStep, IVariables macVariables, double frequency)
            : base(ListSequencerMeasBitMap.MEAS_BASIC_PAVT, analysisStep, macVariables, MeasRadioDeviceSupported.BOTH)
        {
            mFrequency = frequency;
            // The arrays must exist before DoClearMeasurementResults runs below, since that method
            // writes all 512 entries of each one.
            mRelPower = new float[512];
            mRelFreq = new float[512];
            mRelPhase = new float[512];
            // The engine comes from a factory keyed by the measurement name, not from a
            // constructor call.
            mMeasEngine = BasicDiscretePAvTMeasEngine.CreateInstance(mMeasurementName);
            DoClearMeasurementResults();
        }

        public override void Prepare(ListSequencerRadioStandard radioStandard, out double minRequiredSampleInterval, out double minRequiredIFBW, out double maxRequiredIFBWNoise)
        {
            mBasicPAvTType = (ListSequencerBasicDiscretePAvTMeasType)m_Variables["Basic Discrete PAvT Measurement Type"].Value;
            mStepCount = (int)m_Variables["Basic Discrete PAvT Step Count"].Value;
            mIntervalCentertime = (double[])m_Variables["Basic Discrete PAvT Interval Center Time"].Value;
            mIntervalWidth = (double[])m_Variables["Basic Discrete PAvT Interval Width"].Value;
            mFilterType = (ListSequencerDiscretePAvTFilterType)m_Variables["Basic Discrete PAvT Filter Type"].Value;
            // The filter choice fixes the analysis sample rate: the EVM filter needs 7.5e6 Sa/s,
            // and every other filter type uses 6.25e5 Sa/s.
            if (mFilterType == ListSequencerDiscretePAvTFilterType.DISCRETE_PAVT_EVM_35MHz)
            {
                // EVM filter was requested, so provide the needed sample rate
                double analysis_sample_rate = 7.5e6;
                SampleRateConstants.UpdateDefaultDisPAvTSampleRate(analysis_sample_rate);
            }
            else
            {
                double analysis_sample_rate = 6.25e5;
                SampleRateConstants.UpdateDefaultDisPAvTSampleRate(analysis_sample_rate);
            }
            // The interval is the reciprocal of the shared default rate rather than of the local
            // value, so it reflects whatever UpdateDefaultDisPAvTSampleRate left there; a rate of
            // 6.25e5 Sa/s would give 1.6e-6 s.
            minRequiredSampleInterval = 1/SampleRateConstants.DEFAULT_DISCRETE_PAVT_SAMPLE_RATE;
            minRequiredIFBW = SampleRateConstants.DEFAULT_DISCRETE_PAVT_IFBW;
            // The noise bandwidth limit is set equal to the required IF bandwidth.
            maxRequiredIFBWNoise = minRequiredIFBW;
        }

        protected override bool SetupMeasEngine()
        {
            // Copies the values cached by Prepare into the engine, so this must run after Prepare;
            // the amplitude correction is read from the analysis step at this point.
            var EvalEngine = mMeasEngine as BasicDiscretePAvTMeasEngine;
            EvalEngine.StepCount = mStepCount;
            EvalEngine.IntervalCentertime = mIntervalCentertime;
            EvalEngine.IntervalWidth = mIntervalWidth;
            EvalEngine.FilterType = mFilterType;
            EvalEngine.AmpCorrction = mAnalysisStep.AcqAmpCorr;
            EvalEngine.BasicDiscretePAvTMeaseType = mBasicPAvTType;
            return true;
        }

        public float[] RelPower
        {
            get
            {
                return mRelPower;
            }
        }

        public float[] RelFreq
        {
            get
            {
                return mRelFreq;
            }
        }

        public float[] RelPhase
        {
            get
            {
                return mRelPhase;
            }
        }

        private void DoClearMeasurementResults()
        {
            // Clears all 512 entries regardless of the current step count, so unused tail entries
            // also read as NaN.
            for (int i = 0; i < 512; i++)
            {
                mRelPower[i] = (float)double.NaN;
                mRelPhase[i] = (float)double.NaN;
                mRelFreq[i] = (float)double.NaN;      
            }
            // -1.0 marks "no verdict", as distinct from 0.0 and 1.0.
            mMeasOverallPassFail = -1.0;
        }

        protected override void CollectResultsFromMeasEngine()
        {
            BasicDiscretePAvTMeasEngine EvalEngine = (BasicDiscretePAvTMeasEngine)mMeasEngine;
            // Integrity bits are OR-ed in, so an error flagged by any engine run stays set until
            // something else resets mMeasurementIntegrity.
            mMeasurementIntegrity |= EvalEngine.Integrity;
        }

        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null   /* i.e., null if no limit line */)
        {
            string Result = null;

            // Every known result id formats to the same marker text, so front-panel display never
            // shows numbers; unknown ids throw.
            switch ((ListSequencerBasicDiscretePAvTResults)resultNumber)
            {
                case ListSequencerBasicDiscretePAvTResults.NumSteps:
                case ListSequencerBasicDiscretePAvTResults.RelFreq:
                case ListSequencerBasicDiscretePAvTResults.RelPhase:
                case ListSequencerBasicDiscretePAvTResults.RelPower:
                    Result = "(Remote Only)";
                    break;
                default:
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture,
                                                    "Unexpected BasicDiscretePAvTResultSelection value {0}", resultNumber));
            }
            return Result;
        }

        public override double GetMeasurementResult(int resultNumber, object extension = null   /* i.e., null if no limit line */)
        {
            double Result = double.NaN;
            switch ((ListSequencerBasicDiscretePAvTResults)resultNumber)
            {
                // Only the step count is available as a scalar; asking here for the array ids
                // throws like any other unknown id.
                case ListSequencerBasicDiscretePAvTResults.NumSteps:
                    Result = mStepCount;
                    break;
                default:
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture,
                                                    "Unexpected BasicDiscretePAvTResultSelection value {0}", resultNumber));
            }
            return Result;
        }
        
        public override float[] GetMeasurementResultArray(int resultNumber)
        {
            // Returns the live field arrays rather than copies, so later clears or averaging
            // change what a caller already holds; unknown ids give null instead of throwing.
            switch ((ListSequencerBasicDiscretePAvTResults)resultNumber)
            {
                case ListSequencerBasicDiscretePAvTResults.RelFreq:
                    return mRelFreq;
                case ListSequencerBasicDiscretePAvTResults.RelPhase:
                    return mRelPhase;
                case ListSequencerBasicDiscretePAvTResults.RelPower:
                    return mRelPower;
                default:
                    return null;
            }
        }

        protected override void PostProcess()
        {
            // Only the acquisition error bits are tested, so other integrity bits still allow
            // correction and limit checking.
            if ((mMeasurementIntegrity & IntegrityResult.ACQ_ERROR_MASK) == IntegrityResult.INTEGRITY_OK)
            {
                // Apply the amplitude correction to the results
                CalculateAmplitudeCorrectedResults(mAnalysisStep.AcqAmpCorr);

                mLimitCheckFail = CalculatePassFailTestResults();
            }
            else
            {
                // On an error (or not trigger) we clear the results for all the reported results items
                // and propagate the integrity to the measurement item integrity
                IntegrityResult savedIntegrity = mMeasurementIntegrity;
                // The integrity is saved and restored around the clear so that the error remains
                // reported alongside the NaN results.
                ClearMeasurementResults();
                mMeasurementIntegrity = savedIntegrity;
            }
        }

        internal override void ClearMeasurementResults()
        {
            DoClearMeasurementResults();
        }

        /// <summary>
        /// This is NOT the Determiniation of mMeasOVerallPassFail
        /// It is only for the averaging of results for each measurement taken for Acquisition counts
        /// </summary>
        /// <param name="measurements"></param>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            int AvgCount = 0;
            // The foreach casts each element, so every entry in the list must be this descriptor
            // type; AvgCount is the running 1-based position passed to DoAverage.
            foreach (BasicDiscretePAvTMeasurementDescriptor m in measurements)
            {
                // For each measurement in the list, the current instance measurement is already
                // considered as part of the list, so it gets included in the averages.  We just use the
                // index value as the number of parts that gets averaged.
                AvgCount++;

                // Do each of the standard averages on raw results.
                for (int StepNum = 0; StepNum < mStepCount; StepNum++)
                {
                    // Power is merged with the logarithmic method, phase and frequency with the
                    // linear method.
                    mRelPower[StepNum] = (float)AveragingRemove.DoAverage(m.mRelPower[StepNum], mRelPower[StepNum], AvgCount, AveragingMethod.Logarithmic);
                    mRelPhase[StepNum] = (float)AveragingRemove.DoAverage(m.mRelPhase[StepNum], mRelPhase[StepNum], AvgCount, AveragingMethod.Linear);
                    mRelFreq[StepNum] = (float)AveragingRemove.DoAverage(m.mRelFreq[StepNum], mRelFreq[StepNum], AvgCount, AveragingMethod.Linear);

                }

            }
        }

    }
}
