/*
 * Measures transmitted power for one list-sequencer step and checks it against optional lower and
 * upper limits set relative to an expected power. The constructor creates a power measurement
 * engine and blanks every result. Prepare reads the limit settings from the shared variables, and
 * CollectResultsFromMeasEngine copies the engine's average power. RunMeasurement then adds the
 * acquisition amplitude correction and runs the limit check. CalculateAverages combines the power
 * of several descriptors, and the two Get methods report results by index as numbers or as text,
 * with pass/fail coded 0 for pass, 1 for fail and -1 for not evaluated.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Agilent.SA.MAC;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    public class BasicPowerMeasurementDescriptor : MeasurementDescriptorThreadSafeConstructable
    {
        #region private variables
        //results
        double mPowerResult;
        /// <summary>
        /// Power as delivered by the engine, before amplitude correction; mPowerResult becomes this
        /// value plus the correction when RunMeasurement runs.
        /// </summary>
        double mPowerAcc;
        bool mADCOverRange;
        double mPowerResultAverage;
        double mPowerResultMin;
        double mPowerResultMax;
        //setup
        double mFrequency;
        /// <summary>
        /// Both limits are offsets added to this value: with expected 10 dBm, a lower limit of -2
        /// passes from 8 dBm up and an upper limit of 2 passes up to 12 dBm.
        /// </summary>
        double mExpectedPower;
        bool mPowerLowerPassFailOn;
        bool mPowerUpperPassFailOn;
        double mPowerLowerLimit;
        double mPowerUpperLimit;


        //internal PassFail variables
        double mLowerPassFail;
        /// <summary>
        /// Per-limit flags: 0 pass, 1 fail, and -1 while that limit is switched off or not yet
        /// checked.
        /// </summary>
        double mUpperPassFail;

        /// <summary>
        /// Cleared to NaN along with the other results.
        /// </summary>
        double mPowerAccGap;

        #endregion
        public BasicPowerMeasurementDescriptor(IAnalysisStepCompletion analysisStep, IVariables macVariables, double frequency, double expectedPower)
            : base(ListSequencerMeasBitMap.Basic, analysisStep, macVariables, MeasRadioDeviceSupported.BOTH)
        {
            // Each descriptor owns its own engine, which Dispose disables and releases.
            mMeasEngine = new BasicPowerMeasEngine(mMeasurementName);

            //setup
            mFrequency = frequency;
            mExpectedPower = expectedPower;

            // Starts with NaN and -1 so a step that never runs formats as "---" instead of a stale
            // number.
            DoClearMeasurementResults();
        }

        /// <summary>
        /// clean up the handles allocated from the MeasEngine, powermeter engine 
        /// garbage collection (waiting for long time) does not guarantee the freeing of the unmanaged memory
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The field is nulled on every path, so a second Dispose call does not touch the
            // engine again.
            if (disposing && mMeasEngine != null)
            {
                mMeasEngine.Enabled = false;
                mMeasEngine.Dispose();
            }

            mMeasEngine = null;

            base.Dispose(disposing);
        }

        #region Measurement Results
        /// <summary>
        /// Write-only: it overwrites the raw value, so the next RunMeasurement applies the
        /// amplitude correction to whatever was set here.
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Logarithmic)]
        public double Power { set { mPowerAcc = value; } }

        /// <summary>
        /// When true, RunMeasurement adds ACQ_INPUT_OVERLOAD to the measurement integrity.
        /// </summary>
        public bool ADCOverRange
        {
            get { return mADCOverRange; }
            set { mADCOverRange = value; }
        }

        public double PowerAccGap
        {
            get { return mPowerAccGap; }
            set { mPowerAccGap = value; }
        }
        #endregion
    
        /// <summary>
        /// Clear out the variables supporting the C# properties. 
        /// Not the properties themselves, which are to keep from being
        /// reported in a unexecuted step.
        /// </summary>
        private void DoClearMeasurementResults()
        {
            mPowerResult = Double.NaN;
            mPowerAcc = Double.NaN;
            mADCOverRange = false;
            mPowerResultAverage = Double.NaN;
            mPowerResultMin = Double.NaN;
            mPowerResultMax = Double.NaN;
            mPowerAccGap = Double.NaN;
            
            //internal PassFail variables
            mMeasOverallPassFail = -1d;
            // Pass/fail values are reset to "not evaluated" together with the power results.
            mLowerPassFail = -1d;
            mUpperPassFail = -1d;
        }

        public override void Prepare(ListSequencerRadioStandard radioStandard, out double minRequiredSampleInterval, out double minRequiredIFBW, out double maxRequiredIFBWNoise)
        {
            // The step asks for samples at most 0.8 µs apart and at least 1 MHz IF bandwidth, and
            // sets the noise bandwidth ceiling to that same 1 MHz.
            minRequiredSampleInterval = 0.8E-6;
            minRequiredIFBW = 1e6;
            maxRequiredIFBWNoise =  minRequiredIFBW;

            // The variable values are unboxed with direct casts, so a variable holding another
            // type throws InvalidCastException here.
            mPowerLowerPassFailOn = (bool)this.m_Variables["Basic TxPower Lower Limit State"].Value;
            mPowerUpperPassFailOn = (bool)this.m_Variables["Basic TxPower Upper Limit State"].Value;
            mPowerLowerLimit = (double)this.m_Variables["Basic TxPower Lower Limit"].Value;
            mPowerUpperLimit = (double)this.m_Variables["Basic TxPower Upper Limit"].Value;
        }

        protected override void CollectResultsFromMeasEngine()
        {
            // The constructor always stores a BasicPowerMeasEngine, so this cast only fails if
            // mMeasEngine was replaced.
            BasicPowerMeasEngine meas = (BasicPowerMeasEngine)mMeasEngine;

            //gather the input integrity results
            mMeasurementIntegrity |= meas.Integrity;

            // mPowerResult holds the uncorrected value until CalculateAmplitudeCorrectedResults
            // runs.
            mPowerAcc = meas.AveragePower;
            mPowerResult = mPowerAcc;
        }

        internal override void ClearMeasurementResults()
        {
            DoClearMeasurementResults();
        }

        public override String GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            string measureAsString = null;
            IFormatProvider format = TMFrameworkInternal.EngineeringFormatter.Default;

            switch ((ListSequencerBasicTxPowerResults)resultNumber)
            {
                case ListSequencerBasicTxPowerResults.TxPower:
                    // Unavailable power still carries the unit; otherwise the value is formatted
                    // with the engineering formatter and "dBm" is appended.
                    measureAsString = NotAvailable(mPowerResult) ? "---" + " dBm" : String.Format(format, "{0:A4}dBm", mPowerResult);
                    break;

                case ListSequencerBasicTxPowerResults.Overall_PassFail:
                    // -1 shows "---", 0 shows "Pass", and any other value shows "Fail".
                    measureAsString = mMeasOverallPassFail == -1d ? "---"
                         : 0 == mMeasOverallPassFail ? "Pass" : "Fail";
                    break;

                case ListSequencerBasicTxPowerResults.LowerLimit_PassFail:
                    measureAsString = NotAvailable(mLowerPassFail) ? "---" : 0 == mLowerPassFail ? "Pass" : "Fail";
                    break;

                case ListSequencerBasicTxPowerResults.UpperLimit_PassFail:
                    measureAsString = NotAvailable(mUpperPassFail) ? "---" : 0 == mUpperPassFail ? "Pass" : "Fail";
                    break;

                default:
                    // Any index outside the four known results throws, naming the index.
                    throw new System.ApplicationException(
                        String.Format(CultureInfo.InvariantCulture, "Unexpected BasicPowerResultSelection value {0}", resultNumber));
            }

            return measureAsString;
        }
        /// <summary>
        /// Returns the same quantities as the formatted version, as raw numbers: power in dBm and
        /// pass/fail as -1, 0 or 1.
        /// </summary>
        public override double GetMeasurementResult(int resultNumber, object extension = null)
        {
            double resultValue = Double.NaN;
            IFormatProvider format = TMFrameworkInternal.EngineeringFormatter.Default;

            switch ((ListSequencerBasicTxPowerResults)resultNumber)
            {
                case ListSequencerBasicTxPowerResults.Overall_PassFail:
                    resultValue = mMeasOverallPassFail;
                    break;

                case ListSequencerBasicTxPowerResults.LowerLimit_PassFail:
                    resultValue = mLowerPassFail;
                    break;

                case ListSequencerBasicTxPowerResults.UpperLimit_PassFail:
                    resultValue = mUpperPassFail;
                    break;

                case ListSequencerBasicTxPowerResults.TxPower:
                    resultValue = mPowerResult;
                    break;

                default:
                    throw new ApplicationException(
                        String.Format(CultureInfo.InvariantCulture, "Unexpected BasicPowerResultSelection value {0}", resultNumber));
            }
            return resultValue;
        }

        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            int numAverages = 0;

            mPowerResultAverage = 0;

            // The foreach casts each element, so a list containing another descriptor type throws
            // InvalidCastException; numAverages tells DoAverage how many values have been combined
            // so far.
            foreach (BasicPowerMeasurementDescriptor measurement in measurements)
            {
                numAverages++;
                mPowerResultAverage = AveragingRemove.DoAverage(measurement.mPowerResult, mPowerResultAverage, numAverages, AveragingMethod.Logarithmic);
                mPowerResultMax = AveragingRemove.DoAverage(measurement.mPowerResult, mPowerResultMax, numAverages, AveragingMethod.MaxHold);
                mPowerResultMin = AveragingRemove.DoAverage(measurement.mPowerResult, mPowerResultMin, numAverages, AveragingMethod.MinHold);
            }

            // The averaged power replaces the single result, so the Get methods and the limit
            // check then use the average.
            mPowerResult = mPowerResultAverage;
        }

        /// <summary>
        /// Adds the correction to the raw mPowerAcc, not to mPowerResult, so calling this more than
        /// once does not stack the correction.
        /// </summary>
        public override void CalculateAmplitudeCorrectedResults(double AcqAmpCorr)
        {
            //re-calculate results with the correct amplitude correction
            mPowerResult = mPowerAcc + AcqAmpCorr;        
        }

        public override bool CalculatePassFailTestResults()
        {
            Boolean pass = true;
            Boolean pass1 = true;
            Boolean result = false;
            mMeasOverallPassFail = -1d;

            mUpperPassFail = -1d;
            mLowerPassFail = -1d;
            mMeasOverallPassFail = -1d;

            // Example with expected 10, lower -2 and upper 2 at 12.5 dBm: lower passes (0), upper
            // fails (1), overall is 1 and the method returns true. With both limits off, every
            // flag stays -1 and it returns false.
            if (mPowerLowerPassFailOn && mPowerUpperPassFailOn)
            {
                pass1 = mPowerResult >= (mExpectedPower + mPowerLowerLimit);
                mLowerPassFail = Convert.ToDouble(!pass1);

                pass = mPowerResult <= (mPowerUpperLimit + mExpectedPower);
                mUpperPassFail = Convert.ToDouble(!pass);

                if (pass1 & pass)
                {
                    mMeasOverallPassFail = 0;
                    result = false;
                }
                else
                {
                    mMeasOverallPassFail = 1;
                    result = true;
                }
            }
            else if (!mPowerLowerPassFailOn && mPowerUpperPassFailOn)
            {
                pass = mPowerResult <= (mPowerUpperLimit + mExpectedPower);
                mUpperPassFail = Convert.ToDouble(!pass);
                // With only one limit on, the overall result copies that limit's flag.
                mMeasOverallPassFail = mUpperPassFail;
                result = !pass;

            }
            else if (mPowerLowerPassFailOn && !mPowerUpperPassFailOn)
            {
                pass1 = mPowerResult >= (mExpectedPower + mPowerLowerLimit);
                mLowerPassFail = Convert.ToDouble(!pass1);
                mMeasOverallPassFail = mLowerPassFail;
                result = !pass1;
            }
            // True means a limit failed; RunMeasurement stores this in mLimitCheckFail.
            return result;
        }

        public override void RunMeasurement()
        {
            // A negative average index counts as the first average.
            int averageIndex = mAnalysisStep.AverageIndex >= 0 ? mAnalysisStep.AverageIndex : 0;

            // Aborted runs, or runs past the configured number of averages, skip the calculation
            // but still notify completion.
            if (!m_Aborted && (averageIndex < mAverageNumber))
            {
                mIsCalculated = true;
                // Results are only recalculated for Ok or Improved cooperation; for other types
                // the previous values stay in place.
                if (CooperationType == ListSequencerCooperationType.Ok || CooperationType == ListSequencerCooperationType.Improved)
                {
                    // Mark Integrity as Okay Initially and Calculate Results
                    mMeasurementIntegrity = IntegrityResult.INTEGRITY_OK;

                    // assess overrange
                    if (mADCOverRange)
                    {
                        mMeasurementIntegrity |= IntegrityResult.ACQ_INPUT_OVERLOAD;
                    }
                    CalculateAmplitudeCorrectedResults(mAnalysisStep.AcqAmpCorr);
                    mLimitCheckFail = CalculatePassFailTestResults();
                }
            }
            // Completion is signalled on every path so the analysis step is never left waiting.
            NotifyAnalysisStepCompelted();
        }
    }
}
