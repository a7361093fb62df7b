/*
 * Reuses the base ACP descriptor's processing with its own measurement engine, result arrays sized
 * for 81 channels and 811 trace buckets, and its own mapping from transmit frequency to channel
 * number.
 */
using System;

using Agilent.TMFrameworkInternal;
using Agilent.SA.Types;
using Agilent.SA.MAC.Sequencer.MeasurementEngines;

namespace Agilent.SA.MAC
{	
	public class BtIbemMeasurementDescriptor : BtACPMeasurementDescriptor
	{
		public BtIbemMeasurementDescriptor(ListSequencerMeasBitMap measBitMap, IAnalysisStepCompletion analysisStep, IVariables macVariables, double txFrequency, double centerFrequency)
            : base(measBitMap, analysisStep, macVariables, txFrequency, centerFrequency)
		{
            mMeasEngine = BtIbemMeasEngine.CreateInstance(mMeasurementName);
            mBandPowers = new float[81];
            mBandPowerPassFail = new float[81];
            mSpectrumTrace = new float[811];
            DoClearMeasurementResults();
		}

        /// <summary>
        /// Rounds (mTxFrequency − 2402e6) / 2e6 half up: 2427e6 gives 12.5, which becomes 13.
        /// Results outside 0 to 39 become NaN.
        /// </summary>
        protected override void CalculateTxChannel()
        {
            double tempVar = (mTxFrequency - 2402e6) / 2e6;
            int tempIndex = (int)Math.Floor(tempVar);
            if ((tempVar - tempIndex) >= 0.5)
                tempIndex++;

            if ((tempIndex >= 0) && (tempIndex <= 39))
                mTxChannel = tempIndex;
            else
                mTxChannel = double.NaN;
        }
	}
}
