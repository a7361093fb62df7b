using System;
using Agilent.SA.GPSA;
using Agilent.SA.Types;
using System.Collections.Generic;
using AverageMaster = Agilent.SA.MAC.AveragingRemove;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// The measurement descriptor for Basic IQ Data
    /// </summary>
    public class BasicIQDataMeasurementDescriptor : MeasurementDescriptorThreadSafeConstructable
    {
        #region Meas Setup Info - Received from List Variables
        private double mInfoBandwidth;
        private double mMinSampleFreq;
        #endregion Meas Setup Info - Received from List Variables

        #region Measurement Results
        private double mNumIQPairs;
        private float[] mIQdata_I_Amp;
        private float[] mIQdata_Q_Phase;
        private double mActualInfoBandwidth;
        private double mActualSampleInterval;
        private double mActualSampleFrequency;
        private double mAvgAmp;
        private double mPeakAmp;
        #endregion Measurement Results

        /// <summary>
        /// Construct a BasicIQDataMeasurementDescriptor
        /// </summary>
        public BasicIQDataMeasurementDescriptor(IAnalysisStepCompletion analysisStep, IVariables macVariables, double frequency)
            : base((ListSequencerMeasBitMap)MeasurementType.BasicIQData, analysisStep, macVariables, MeasRadioDeviceSupported.BOTH)
        {
            // Arrays of 20000 points are kept only when there is no averaging; otherwise they stay
            // empty and GetMeasurementResultArray returns empty arrays.
            if (mAverageNumber == 1)
            {
                mIQdata_I_Amp = new float[20000];
                mIQdata_Q_Phase = new float[20000];
            }
            else
            {
                mIQdata_I_Amp = new float[0];
                mIQdata_Q_Phase = new float[0];
            }

            // create the measurement engine
            mMeasEngine = new BasicIQDataMeasEngine(mMeasurementName);

            // Fills every result with NaN so that unmeasured values read as NaN rather than zero.
            DoClearMeasurementResults();
        }

        /// <summary>
        /// Dispose of item
        /// </summary>
        protected override void Dispose(bool disposing)
        {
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
        /// Number of I/Q Pairs [NaN]
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double IQPairCount { get { return mNumIQPairs; } }

        /// <summary>
        /// I Data (Amplitude) [NaN]
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public float[] IQData_I_Amp { get { return mIQdata_I_Amp; } }

        /// <summary>
        /// Q Data (Phase) [NaN]
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public float[] IQData_Q_Phase { get { return mIQdata_Q_Phase; } }

        /// <summary>
        /// Actual IF Bandwidth [Hz]
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double InfoBandwidth { get { return mActualInfoBandwidth; } }

        /// <summary>
        /// Sample Interval (1 / Sample Rate) [Sec]
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double SampleInterval { get { return mActualSampleInterval; } }

        /// <summary>
        /// Sample Freq (1 / Sample Interval)  [Hz]
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double SampleFrequency { get { return mActualSampleFrequency; } }

        /// <summary>
        /// Average Amplitude of IQ pairs [dBm]
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double AvgAmp { get { return mAvgAmp; } }

        /// <summary>
        /// Maximum Amplitude of IQ pairs [dBm]
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double PeakAmp { get { return mPeakAmp; } }
        #endregion Measurement Results

        /// <summary>
        /// Clears all measurement results
        /// </summary>
        private void DoClearMeasurementResults()
        {
            // NaN marks a result that is not yet measured.
            mNumIQPairs = Double.NaN;
            mActualInfoBandwidth = Double.NaN;
            mActualSampleInterval = Double.NaN;
            mActualSampleFrequency = Double.NaN;
            for (int i = 0; i < mIQdata_I_Amp.Length; ++i)
            {
                mIQdata_I_Amp[i] = Single.NaN;
                mIQdata_Q_Phase[i] = Single.NaN;
            }
            mAvgAmp = Double.NaN;
            mPeakAmp = Double.NaN;
        }

        /// <summary>
        /// Prepares the measurement. Should be called once before going into Setup(). Input Parameter: nominal value of center frequency in case of needed coupling (e.g. splitPath). Output is the minimum required value of the Sample Interval (= 1/SampleFrequency)
        /// </summary>
        public override void Prepare(ListSequencerRadioStandard radioStandard, out Double minRequiredSampleInterval, out Double minRequiredIFBW, out double maxRequiredIFBWNoise)
        {
            BasicIQDataMeasEngine iqDataMeasEngine = mMeasEngine as BasicIQDataMeasEngine;

            // retrieve information from the MAC Coordinator
            iqDataMeasEngine.BasicIQMeasType = (ListSequencerBasicIQDataMeasType)m_Variables["Basic IQ Data Measurement Type"].Value;

            mInfoBandwidth = (double)m_Variables["Basic IQ Data Digital IF BW"].Value;
            mMinSampleFreq = (double)m_Variables["Basic IQ Data Min Sample Rate"].Value;

            // prepare for execution
            minRequiredSampleInterval = 1.0 / mMinSampleFreq;
            minRequiredIFBW = mInfoBandwidth;
            // The noise bandwidth limit is set equal to the requested info bandwidth.
            maxRequiredIFBWNoise = minRequiredIFBW;
        }

        /// <summary>
        /// Collects the measurment results from the measurement engine and puts them into the mesurement descriptor
        /// </summary>
        protected override void CollectResultsFromMeasEngine()
        {
            // obtain the measurement engine results as type specific to this measurement descriptor type
            BasicIQDataMeasEngine measurementEngine = (BasicIQDataMeasEngine)mMeasEngine;

            // keep track of measurement integrity
            mMeasurementIntegrity |= measurementEngine.Integrity;

            mNumIQPairs = measurementEngine.NumIQPairs;
            mActualInfoBandwidth = measurementEngine.ActualIFBw;
            mActualSampleInterval = measurementEngine.SampleInterval;
            // Derived from the interval, e.g. 1.6e-7 s gives 6.25e6 Hz.
            mActualSampleFrequency = 1.0 / mActualSampleInterval;

            mAvgAmp = measurementEngine.AvgAmp;
            mPeakAmp = measurementEngine.PeakAmp;
        }

        /// <inheritdoc />
        internal override void ClearMeasurementResults()
        {
            mNumIQPairs = Double.NaN;
            mActualInfoBandwidth = Double.NaN;
            mActualSampleInterval = Double.NaN;
            mActualSampleFrequency = Double.NaN;

            mAvgAmp = Double.NaN;
            mPeakAmp = Double.NaN;
        }

        /// <summary>
        /// Returns the formatted measurement result as a string
        /// </summary>
        /// <param name="resultNumber">Identifies measurement result result</param>
        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            // Every known result is reported only as a placeholder string; any other selector
            // throws.
            string resultString = null;
            switch ((ListSequencerBasicIQDataResults)resultNumber)
            {
                case ListSequencerBasicIQDataResults.NumIQPairs:
                case ListSequencerBasicIQDataResults.InfoBandwidth:
                case ListSequencerBasicIQDataResults.SampleInterval:
                case ListSequencerBasicIQDataResults.SampleFrequency:
                case ListSequencerBasicIQDataResults.AvgAmp:
                case ListSequencerBasicIQDataResults.PeakAmp:
                case ListSequencerBasicIQDataResults.IQData_I_Amp:
                case ListSequencerBasicIQDataResults.IQData_Q_Phase:
                    resultString = "(Remote only)";
                    break;

                default:
                    throw new ApplicationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Unexpected BasicIQDataResultSelection value {0}", resultNumber));
            }
            return resultString;
        }

        /// <summary>
        /// Returns the indicated measurement result (called externally)
        /// </summary>
        /// <param name="resultNumber">Identifies which measurement result to return</param>
        public override double GetMeasurementResult(int resultNumber, object extension = null)
        {
            // The IQ arrays are not scalar results; asking for them here throws like an unknown
            // selector.
            double value = Double.NaN;
            switch ((ListSequencerBasicIQDataResults)resultNumber)
            {
                case ListSequencerBasicIQDataResults.NumIQPairs:
                    value = mNumIQPairs;
                    break;
                case ListSequencerBasicIQDataResults.InfoBandwidth:
                    value = mActualInfoBandwidth;
                    break;
                case ListSequencerBasicIQDataResults.SampleInterval:
                    value = mActualSampleInterval;
                    break;
                case ListSequencerBasicIQDataResults.SampleFrequency:
                    value = mActualSampleFrequency;
                    break;
                case ListSequencerBasicIQDataResults.AvgAmp:
                    value = mAvgAmp;
                    break;
                case ListSequencerBasicIQDataResults.PeakAmp:
                    value = mPeakAmp;
                    break;

                default:
                    throw new ApplicationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Unexpected BasicIQDataResultSelection value {0}", resultNumber));
            }

            return value;
        }

        /// <summary>
        /// Returns an array of measurement results
        /// </summary>
        /// <param name="resultNumber">Identifies measurement result array</param>
        /// <returns>measurement result array</returns>
        public override float[] GetMeasurementResultArray(int resultNumber)
        {
            // Null for every selector other than the two IQ arrays.
            switch ((ListSequencerBasicIQDataResults)resultNumber)
            {
                case ListSequencerBasicIQDataResults.IQData_I_Amp:
                    return mIQdata_I_Amp;
                case ListSequencerBasicIQDataResults.IQData_Q_Phase:
                    return mIQdata_Q_Phase;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Calculate the averages of all complete results
        /// </summary>
        /// <param name="measurements">The list of measurements to average</param>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            // The pair count is not averaged and stays NaN afterwards.
            mNumIQPairs = Double.NaN;

            int avgCount = 0;
            foreach (var meas in measurements)
            {
                BasicIQDataMeasurementDescriptor otherMeas = (BasicIQDataMeasurementDescriptor)meas;

                ++avgCount;

                // The bandwidth and sample settings keep the last value, the average amplitude is
                // averaged logarithmically, and the peak amplitude keeps the maximum.
                mActualInfoBandwidth = AverageMaster.DoAverage(otherMeas.mActualInfoBandwidth, mActualInfoBandwidth, avgCount, AveragingMethod.LastValue);
                mActualSampleInterval = AverageMaster.DoAverage(otherMeas.mActualSampleInterval, mActualSampleInterval, avgCount, AveragingMethod.LastValue);
                mActualSampleFrequency = AverageMaster.DoAverage(otherMeas.mActualSampleFrequency, mActualSampleFrequency, avgCount, AveragingMethod.LastValue);

                mAvgAmp = AverageMaster.DoAverage(otherMeas.mAvgAmp, mAvgAmp, avgCount, AveragingMethod.Logarithmic);
                mPeakAmp = AverageMaster.DoAverage(otherMeas.mPeakAmp, mPeakAmp, avgCount, AveragingMethod.MaxHold);
            }
        }

        /// <summary>
        /// Calculate Amplitude Corrected Results (Results affected by Amplitude Correction state)
        /// </summary>
        /// <param name="AcqAmpCorr">Amplitude Correction factor to add to results</param>
        public override void CalculateAmplitudeCorrectedResults(double AcqAmpCorr)
        { /* NO CORRECTED RESULTS */ }

        /// <summary>
        /// Calculate Pass/Fail Test Result
        /// </summary>
        public override bool CalculatePassFailTestResults()
        {
            // -1 means pass/fail does not apply to this measurement.
            mMeasOverallPassFail = -1;  // n/a
            return false;
        }

        /// <summary>
        /// Setup the measurment engine by passing to it all required information, and return immediately if we cannot even setup the 
        /// measurement engine and thus have no need to even proceed
        /// </summary>
        protected override bool SetupMeasEngine()
        {
            bool readyToSetup = true;
            mLimitCheckFail = false;

            BasicIQDataMeasEngine measEngine = mMeasEngine as BasicIQDataMeasEngine;
            // The correction and the impedance are passed to the engine on every setup; setup
            // never refuses, so this always returns true.
            measEngine.AmpCorrction = mAnalysisStep.AcqAmpCorr;
            measEngine.Impedance = (double)m_Variables["Basic IQ Data RF Input Impedance"].Value;

            return readyToSetup;
        }
    }
}
