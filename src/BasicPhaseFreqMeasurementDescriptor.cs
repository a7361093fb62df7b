/*
 * Defines a measurement descriptor for phase error and frequency error that owns its own engine
 * and disposes it. Prepare fixes the sample interval and reads the IF bandwidth and the
 * frequency-error limit settings from named MAC variables. CollectResultsFromMeasEngine copies the
 * engine's scalar results and accumulates its integrity bits, CalculateAverages replaces them with
 * the arithmetic mean across acquisitions, and CalculatePassFailTestResults sets the overall
 * verdict. The verdict is stored as -1.0 (none), 0.0 (pass) or 1.0 (fail), which both result
 * getters report.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    public class BasicPhaseFreqMeasurementDescriptor : MeasurementDescriptorThreadSafeConstructable
    {
        private double mPhaseResult;
        private double mFrequencyResult;
        private bool mFrequencyPassFailOn;
        private double mFrequencyLimitPassFail;
        /// <summary>
        /// Carrier frequency in Hz; the pass/fail check uses it to turn the ppm limit into Hz.
        /// </summary>
        private double mFrequency;

        public BasicPhaseFreqMeasurementDescriptor(IAnalysisStepCompletion analysisStep, IVariables macvariables, double frequency)
            : base(ListSequencerMeasBitMap.MEAS_BASIC_PHASE_FREQ, analysisStep, macvariables, MeasRadioDeviceSupported.BOTH)
        {
            mFrequency = frequency;

            mMeasEngine = new BasicPhaseFreqMeasEngine(mMeasurementName);
            DoClearMeasurementResults();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (mMeasEngine != null)
                {
                    // The engine is disabled before it is disposed; the reference is cleared even
                    // on the finalizer path, where disposing is false.
                    mMeasEngine.Enabled = false;
                    mMeasEngine.Dispose();
                }
            }
            mMeasEngine = null;
            base.Dispose(disposing);
        }

        public override void Prepare(ListSequencerRadioStandard radioStandard, out double minRequiredSampleInterval, out double minRequiredIFBW, out double maxRequiredIFBWNoise)
        {
            // Most measurements just need the default sample rate.
            minRequiredSampleInterval = 8e-07;
            // The IF bandwidth comes from a MAC variable, and the noise bandwidth limit is set to
            // the same value.
            minRequiredIFBW = (double)m_Variables["Basic Phase Error Digital IF BW"].Value;
            maxRequiredIFBWNoise = minRequiredIFBW;
            // The limit state and limit value are cached here for CalculatePassFailTestResults, so
            // a verdict reflects the settings as of the last Prepare.
            mFrequencyPassFailOn = (bool)m_Variables["Basic Freq Error Limit State"].Value;
            mFrequencyLimitPassFail = (double)m_Variables["Basic Freq Error Limit"].Value;
        }

        /// <summary>
        /// The attributes mark these properties as step results that are averaged linearly.
        /// </summary>
        [StepPropertyType(StepPropertyType.Result), ResultAveragingMethod(AveragingMethod.Linear)]
        public double Phase { get { return mPhaseResult; } }

        [StepPropertyType(StepPropertyType.Result), ResultAveragingMethod(AveragingMethod.Linear)]
        public double Frequency { get { return mFrequencyResult; } }

        private void DoClearMeasurementResults()
        {
            //override to set all our measurement results to non-finite
            mPhaseResult = double.NaN;
            mFrequencyResult = double.NaN;
            mMeasOverallPassFail = -1.0;
        }

        protected override void CollectResultsFromMeasEngine()
        {
            BasicPhaseFreqMeasEngine EvalEngine = (BasicPhaseFreqMeasEngine)mMeasEngine;

            // Integrity bits are OR-ed in, so an error from an earlier run is not cleared here.
            mMeasurementIntegrity |= EvalEngine.Integrity;

            // copy over results, if there's an error, the results will be NaN
            mPhaseResult = EvalEngine.Phase;
            mFrequencyResult = EvalEngine.Frequency;            
        }

        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            string Result = null;
            var Formatter = Agilent.TMFrameworkInternal.EngineeringFormatter.Default;

            switch ((ListSequencerBasicPhaseFreqResults)resultNumber)
            {
                case ListSequencerBasicPhaseFreqResults.PhaseError:
                    // Unavailable values format as "---" with the unit kept; otherwise they use
                    // the engineering formatter with the A4 format.
                    Result = NotAvailable(mPhaseResult) ? "--- °" : string.Format(Formatter, "{0:A4}°", mPhaseResult);
                    break;
                case ListSequencerBasicPhaseFreqResults.FreqError:
                    Result = NotAvailable(mFrequencyResult) ? "--- Hz" : string.Format(Formatter, "{0:A4}Hz", mFrequencyResult);
                    break;
                case ListSequencerBasicPhaseFreqResults.Overall_PassFail:
                    // The verdict values come from CalculatePassFailTestResults; -1.0 or any other
                    // value shows as "---".
                    if (mMeasOverallPassFail == 0.0)
                    {
                        Result = "Pass";
                    }
                    else if (mMeasOverallPassFail == 1.0)
                    {
                        Result = "Fail";
                    }
                    else
                    {
                        Result = "---";
                    }
                    break;
                default:
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture,
                                                       "Unexpected BasicPhaseFreqResultSelection value {0}", resultNumber));
            }
            return Result;
        }

        public override double GetMeasurementResult(int resultNumber, object extension = null /* i.e., null if no limit line */)
        {
            // the result returned here should be identical to the formattedresult
            // except it should return NaN when the formatted result gives ---

            double Result = double.NaN;
            switch ((ListSequencerBasicPhaseFreqResults)resultNumber)
            {
                case ListSequencerBasicPhaseFreqResults.PhaseError:
                    Result = mPhaseResult;
                    break;
                case ListSequencerBasicPhaseFreqResults.FreqError:
                    Result = mFrequencyResult;
                    break;
                case ListSequencerBasicPhaseFreqResults.Overall_PassFail:
                    // The raw verdict is returned, so callers see -1.0 when no limit check was
                    // made.
                    Result = mMeasOverallPassFail;
                    break;
                default:
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture,
                                                       "Unexpected BasicPhaseFreqResultSelection value {0}", resultNumber));
            }
            return Result;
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
            // A plain arithmetic mean over every list entry, this instance included, with n taken
            // from the list count; an empty list gives 0/0, which is NaN.
            double PhaseSum = 0;
            double FrequencySum = 0;

            // This averages phase and frequency
            foreach (BasicPhaseFreqMeasurementDescriptor m in measurements)
            {
                PhaseSum += m.mPhaseResult;
                FrequencySum += m.mFrequencyResult;
            }
            int n = measurements.Count;

            mPhaseResult = PhaseSum / n;
            mFrequencyResult = FrequencySum / n;
        }

        public override bool CalculatePassFailTestResults()
        {
            mMeasOverallPassFail = -1.0;

            if (mFrequencyPassFailOn)
            {
                bool fail=false;
                // The limit is in parts per million of the carrier: a 0.1 ppm limit at 1e9 Hz
                // gives 0.1 / 1e6 * 1e9 = 100 Hz, and an error of magnitude 100 Hz or more fails.
                double LimitFreq = mFrequencyLimitPassFail / 1e6 * mFrequency;

                if(Math.Abs(mFrequencyResult) >= LimitFreq)
                {
                    fail = true;
                }
                mMeasOverallPassFail = Convert.ToDouble(fail);
                return fail;
            }
            // if the frequency limit check is off then just return false
            mMeasOverallPassFail = -1.0;
            return false;
        }
    }
}
