/*
 * Defines a spectrum measurement descriptor that reads span, bandwidths, filter shape and detector
 * from channel variables. It derives the acquisition bandwidth and sample interval from the span
 * and passes the sweep parameters to its spectrum engine. It owns a 3001-point float trace, filled
 * with NaN when constructed or cleared, which it hands out by reference as its array result. Its
 * scalar, formatted and pass/fail results are fixed values, whatever result number the caller
 * passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Agilent.SAPhysics.Interfaces12;
using Agilent.SA.Types;
using Agilent.TMFrameworkInternal;
using Agilent.SA.GPSA;
using Agilent.SA.MAC;

using Root = Keysight.Ccl.Api;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// SpectrumMeasurementDescriptor declaration
    /// </summary>
    public class SpectrumMeasurementDescriptor : VariableRBWSpectralMeasDescriptorBase
    {
        ListSequencerRadioStandard mRadioStandard;

        /// <summary>
        /// Trace storage allocated with 3001 points in the constructor; every point is NaN after a
        /// clear.
        /// </summary>
        private float[] m_SpectrumTrace;

        /// <summary>
        /// SpectrumTrace
        /// </summary>
        public float[] SpectrumTrace
        {
            get { return m_SpectrumTrace; }
            // Replaces the array reference; later clears walk the new array's own Length, so an
            // array of a different size is accepted.
            set { m_SpectrumTrace = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SpectrumMeasurementDescriptor(IAnalysisStepCompletion analysisStep, IVariables macVariables, Hashtable platformConfig, IAcquisition acquisition, double frequency)
            : base((ListSequencerMeasBitMap)MeasKeys.Spectrum, analysisStep, macVariables, frequency)
        {
            // SetupMeasEngine casts mMeasEngine back to SpectrumMeasEngine, so the engine created
            // here must be of that type.
            this.mMeasEngine = SpectrumMeasEngine.CreateInstance(mMeasurementName, platformConfig);
            mRadioStandard = acquisition.RadioStandard;
            
            // The array must exist before the clear below, which walks its Length.
            m_SpectrumTrace = new float[3001];
            DoClearMeasurementResults();
        }

        /// <summary>
        /// Prepare
        /// </summary>
        public override void Prepare(ListSequencerRadioStandard radioStandard, out double minRequiredSampleInterval, out double minRequiredIFBW, out double maxRequiredIFBWNoise)
        {
            mSpan = (double)m_Variables["ChanSpan"].Value;
            mResolutionBW = (double)m_Variables["ChanResBw"].Value;
            mVideoBW = (double)m_Variables["ChanVideoBw"].Value;
            mNoiseBWRatio = (double)m_Variables["ChanNoiseBwRatio"].Value;
            String rbwShape = (String)m_Variables["ChanFilterType"].Value;
            // Enum.Parse needs the stored text to match an RbwShape name exactly and throws
            // ArgumentException otherwise; each cast above requires the variable's value to unbox
            // to that exact type.
            mRbwShape = (RbwShape)(Enum.Parse(typeof(RbwShape), rbwShape));
            mDetector = (Detector)m_Variables["ChannelDetector"].Value;

            // The out values this call sets are replaced next by span-based ones; SetupMeasEngine
            // later passes mSweepParams to the engine.
            CreateDirectiveAndSweepParams(out minRequiredSampleInterval, out minRequiredIFBW);

            minRequiredIFBW = mSpan;
            // Samples at 1.25 times the span: a 100 MHz span gives 1 / 125e6, an 8 ns interval.
            minRequiredSampleInterval = 1 / (minRequiredIFBW * 1.25);
            maxRequiredIFBWNoise = minRequiredIFBW;

            // The noise bandwidth is capped at the maximum IF bandwidth for mFrequency, while the
            // minimum IF bandwidth stays equal to the span.
            double maxIFBW = SampleRateConstants.GetMaxIFBW(mFrequency);
            if (maxRequiredIFBWNoise > maxIFBW)
                maxRequiredIFBWNoise = maxIFBW;
        }

        /// <summary>
        /// SetupMeasEngine
        /// </summary>
        protected override bool SetupMeasEngine()
        {
            bool requiresMeasurement = true;

            SpectrumMeasEngine measEngine = (SpectrumMeasEngine)this.mMeasEngine;
            measEngine.SweepParams = mSweepParams;
            // Always true, so a measurement is requested every time.
            return requiresMeasurement;
        }

        /// <summary>
        /// GetFormattedMeasurementResult
        /// </summary>
        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            // Returns the same text for every resultNumber; extension is not read.
            string resultString = "DONE";
            return resultString;
        }

        /// <summary>
        /// GetMeasurementResult
        /// </summary>
        public override double GetMeasurementResult(int resultNumber, object extension = null)
        {
            double returnDoubleResult = 1;
            return returnDoubleResult;
        }

        /// <summary>
        /// GetMeasurementResultArray
        /// </summary>
        public override float[] GetMeasurementResultArray(int resultNumber)
        {
            // Returns the stored array itself, not a copy, so the caller sees later clears and its
            // writes change the stored points.
            return m_SpectrumTrace;
        }
        /// <summary>
        /// CalculateAverages
        /// </summary>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
        }

        /// <summary>
        /// ClearMeasurementResults
        /// </summary>
        internal override void ClearMeasurementResults()
        {
            DoClearMeasurementResults();
        }
        private void DoClearMeasurementResults()
        {

            for (int i = 0; i < m_SpectrumTrace.Length; i++)
            {
                // NaN rather than zero, so a point that was never filled cannot be mistaken for a
                // real 0 reading.
                m_SpectrumTrace[i] = float.NaN;
            }
        }
        /// <summary>
        /// CollectResultsFromMeasEngine
        /// </summary>
        protected override void CollectResultsFromMeasEngine()
        {
        }
       

        /// <summary>
        /// CalculatePassFailTestResults
        /// </summary>
        public override bool CalculatePassFailTestResults()
        {
            bool passFail = true;
           
            return passFail;
        }
    }
}
