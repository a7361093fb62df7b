using System;
using Agilent.Common.MemoryManager;
using Agilent.SA.Dsp;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    internal class BasicIQDataMeasEngine : MeasEngineBase
    {
        internal const int MAX_IQ_PAIRS = 20000;
        /// <summary>
        /// -156 dBm expressed as a 50 ohm voltage.
        /// </summary>
        private const double LIMIT_LEVEL = 2.511886E-16;  /* For IQ vs. Frequency. 2.511886E-16 is -156 dBm converted by dBm to Volt (50ohm) */
        private const double Vepsilon = 1.120689E-8d;  /* It is 1.0E-16d converted by dBm to Volt (50ohm). -156dBm cannot be defined by limit value. */

        private int mNumIQPairs;
        private double mActualSampleInterval;
        private double mAvgAmp;
        private double mPeakAmp;


        internal ListSequencerBasicIQDataMeasType BasicIQMeasType { get; set; }
        internal double AmpCorrction { get; set; }
        internal double Impedance { get; set; }
        internal int NumIQPairs
        {
            get { return mNumIQPairs; }
        }
        internal double SampleInterval
        {
            get { return mActualSampleInterval; }
        }
        internal double AvgAmp
        {
            get { return mAvgAmp; }
        }
        internal double PeakAmp
        {
            get { return mPeakAmp; }
        }

        public BasicIQDataMeasEngine(string name) : base(name)
        {
        }

        public override void RunCalculation(ArraySegmentEx<float> iqSamples, double sampleInterval, MeasurementDescriptorBase measDescriptor)
        {
            // Process each sample.
            BasicIQDataMeasurementDescriptor basicIqDataMeasDescriptor = (BasicIQDataMeasurementDescriptor)measDescriptor;
            // Arrays belong to the descriptor and are written in place; they must hold at least
            // MAX_IQ_PAIRS entries.
            float[] ampArray = (basicIqDataMeasDescriptor).IQData_I_Amp; // pre-allocated by CMD
            float[] phaseArray = (basicIqDataMeasDescriptor).IQData_Q_Phase; // pre-allocated by CMD

            // NaN stays as the result when the input is rejected below.
            mAvgAmp = Double.NaN;
            mPeakAmp = Double.NaN;

            // Conditions
            if (null == iqSamples)
            {
                mIntegrityResult = IntegrityResult.ACQ_MEMORY_ERROR;
                mNumIQPairs = 0;
                return;
            }
            // Length counts floats, interleaved I,Q, so at least one full pair is required.
            if (iqSamples.Length < 2)   // There must be more than 1 I and Q pairs.
            {
                mIntegrityResult = IntegrityResult.MEAS_INSUFFICIENT_DATA;
                mNumIQPairs = 0;
                return;
            }
            mIntegrityResult = IntegrityResult.INTEGRITY_OK;

            if (basicIqDataMeasDescriptor.AverageNumber == 1)
            {
                // Consider case where iqSamples is longer than MAX_IQ_PAIRS.
                mNumIQPairs = iqSamples.Length / 2;
                // Clamped so writes stay within the pre-allocated result arrays; extra samples are
                // ignored for averages too.
                if (mNumIQPairs > BasicIQDataMeasEngine.MAX_IQ_PAIRS)
                {
                    mNumIQPairs = BasicIQDataMeasEngine.MAX_IQ_PAIRS;
                }
                DoCalculation(this.BasicIQMeasType, iqSamples, mNumIQPairs, ampArray, phaseArray);
            }
            else
            {
                // I/Q measurements with average 
                // Result data is not be acquired from upper layers when I/Q measurements with average is performed.
                // Number of result written to the share memory is zero.
                mNumIQPairs = 0;
                // With averaging no arrays are written, so every pair is used for average and peak
                // without a length limit.
                DoCalculation(this.BasicIQMeasType, iqSamples, iqSamples.Length / 2, null, null);
            }


            // I/Q Measurement computes SampleInterval with sampling in FPGA
            // It is not supposed to change depending on Fullband or Zoom mode
            mActualSampleInterval = sampleInterval;
        }


        private void DoCalculation(ListSequencerBasicIQDataMeasType measType,
                                    ArraySegmentEx<float> iqSamples,
                                    int numIQPairs,
                                    float[] i_ampArray,
                                    float[] q_phaseArray)
        {
            double iValue;
            double qValue;
            double powerValue;
            double volt_sq_to_dbm = ActiveInput.GetVoltsSqToDbm();
            // dB correction to a voltage gain: 6 dB gives about 1.995.
            double multiplicationFactor = Math.Pow(10.0, this.AmpCorrction / 20.0);
            if (this.Impedance != 50.0)
            {
                // Rescales voltages for a non-50 ohm input; 75 ohm divides by about 1.2247.
                double voltageFactor = Math.Sqrt(this.Impedance / 50.0);
                multiplicationFactor = multiplicationFactor / voltageFactor;
            }

            // Averages are built as sums of volts squared and turned into dBm only after the loop.
            mAvgAmp = 0.0;
            mPeakAmp = 0.0;
            for (int index = 0; index < numIQPairs; index++)
            {
                iValue = iqSamples[(2 * index) + 0] + Vepsilon;
                qValue = iqSamples[(2 * index) + 1] + Vepsilon;
                powerValue = (iValue * iValue) + (qValue * qValue);

                if ((null != i_ampArray) && (null != q_phaseArray))
                {
                    if (measType == ListSequencerBasicIQDataMeasType.VoltFreq)
                    {
                        i_ampArray[index] = (float)(iValue * multiplicationFactor);
                        q_phaseArray[index] = (float)(qValue * multiplicationFactor);
                    }
                    else
                    {
                        // Amplitude in dBm includes AmpCorrction as dB, unlike the VoltFreq
                        // branch, which applies it as a voltage factor.
                        i_ampArray[index] = (float)(10.0 * Math.Log10(powerValue) + volt_sq_to_dbm + this.AmpCorrction);
                        q_phaseArray[index] = (float)System.Math.Atan2(qValue, iValue);
                    }
                }

                // Use mAvgAmp as temporary work area to accumulate power data.
                mAvgAmp = mAvgAmp + powerValue;

                // Compare peak amplitude of power vs. current power.
                if (powerValue > mPeakAmp)
                {
                    mPeakAmp = powerValue;
                }
            }

            // for average amplitude,
            mAvgAmp = mAvgAmp / numIQPairs;
            // Mean volts squared in dB plus the volts-squared-to-dBm offset and the correction.
            mAvgAmp = 10.0 * Math.Log10(mAvgAmp) + volt_sq_to_dbm + this.AmpCorrction;

            // for peak amplitude,
            mPeakAmp = 10.0 * Math.Log10(mPeakAmp) + volt_sq_to_dbm + this.AmpCorrction;

            // unwrap the phase data if measType is ListSequencerBasicIQDataMeasType.AmplPhase
            if ((measType == ListSequencerBasicIQDataMeasType.AmplPhase) && (null != q_phaseArray))
            {
                UnWrapPhase(q_phaseArray, numIQPairs);
            }
        }


        /// <summary>
        /// Removes 2*pi jumps between neighbouring samples and shifts the trace so it starts at
        /// zero.
        /// </summary>
        private static void UnWrapPhase(float[] phaseArray, int numIQPairs)
        {
            float compValue = 0.0f;			/* Statistics * Cumulative compensation values of phase */
            int i_end_index = (numIQPairs - 1);
            float topValue = Single.NaN;		/* The first Phase value of this measurement */
            float currentPhaseValue;

            if (numIQPairs > 0)
            {
                topValue = phaseArray[0];
            }

            int i = 0;

            for (i = 0; i < i_end_index; i++)
            {
                // The difference is taken before phaseArray[i] is rewritten, so it compares raw
                // wrapped values.
                double comparedValue = phaseArray[i + 1] - phaseArray[i];// Do compare the Phase's difference with criterions.

                // Compensate! New compensation phase = Present phase value + Cumulative compensation values of phase - topPhase
                currentPhaseValue = phaseArray[i];
                // The shift applied to sample i uses only jumps found before it; the jump into
                // sample i+1 affects later samples.
                phaseArray[i] = currentPhaseValue + (compValue - topValue);

                // The phase is taken the discrimination from the previous phase value to 1 sample , and, when it is the range exceeding 180 degrees(3.1415926535897931), +(plus) 180 degrees,
                // When exceeding -180 degrees(-3.1415926535897931),-(minus) 180 degrees, the cumulative compensation* is*carried out.
                if (Math.PI < comparedValue)
                {
                    compValue -= 6.2831855f;
                }
                else if (comparedValue < (-Math.PI))
                {
                    compValue += 6.2831855f;
                }
            } /* for */
            // Last sample is outside the loop because it has no next sample to compare; for one
            // pair this makes it zero.
            phaseArray[i_end_index] = phaseArray[i_end_index] + (compValue - topValue);
        }
    }
}
