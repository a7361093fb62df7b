/*
 * Computes the mean power of interleaved I/Q float pairs and converts it to dBm with the active
 * input's volts-squared conversion. For example, pairs (0.1, 0) and (0, 0.1) give a mean of 0.01,
 * which is −20 dB before that conversion is added. A trailing unpaired float is ignored.
 */
using System;
using Agilent.Common.MemoryManager;
using Agilent.SA.MAC;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    internal class BasicPowerMeasEngine : MeasEngineBase
    {
        private Double mPowerResult;

        internal BasicPowerMeasEngine(String name) : base(name)
        {
        }

        #region MeasEngineBase Implementation
        public override void RunCalculation(ArraySegmentEx<float> iqSamples, Double sampleInterval, MeasurementDescriptorBase measDescriptor)
        {
            double powerMeanSquare = 0.0;
            int IqDataLength = iqSamples.Length / 2;
            int re = 0;
            int im = re + 1;
            for (int i = 0; i < IqDataLength; i++)
            {
                powerMeanSquare += iqSamples[re] * iqSamples[re] + iqSamples[im] * iqSamples[im];
                re += 2;
                im += 2;
            }
            // With fewer than two samples the pair count is 0, the division gives NaN, and the
            // result is NaN.
            double powerInVoltSq = powerMeanSquare / IqDataLength;

            mPowerResult = 10.0 * Math.Log10(powerInVoltSq) + ActiveInput.GetVoltsSqToDbm();
        }
        #endregion

        #region  Property
        internal Double AveragePower
        {
            get { return mPowerResult; }
        }

        #endregion
    }
}
