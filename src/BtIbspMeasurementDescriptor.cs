/*
 * Computes per-channel band powers from a spectrum trace of 100 kHz buckets and checks them
 * against limits chosen by distance from the reference channel. SetupMeasEngine hands span, center
 * frequency and guard delay to the engine. CollectResultsFromMeasEngine copies the engine's bucket
 * trace into mSpectrumTrace and calls ExecutePowerMeasurement, which groups ten buckets into each
 * 1 MHz channel. It also finds the channel centred on TxFrequency and takes five-bucket averages
 * from the channels 1 MHz on either side. CalculateAverages averages the stored traces of several
 * runs and reruns that pass on the result. CalculatePassFailTestResults then classifies each
 * channel by its distance from the reference channel.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Agilent.TMFrameworkInternal;
using Agilent.SA.Types;
using Agilent.SA.MAC.Sequencer.MeasurementEngines;

namespace Agilent.SA.MAC
{	
	public class BtIbspMeasurementDescriptor : BtACPMeasurementDescriptor
	{
        /// <summary>
        /// Set by ExecutePowerMeasurement from five-bucket averages in the channels 1 MHz above and
        /// below TxFrequency; NaN until then and again after clearing.
        /// </summary>
        private double mPos500kHzTxPower;
        private double mNeg500kHzTxPower;

		/// <summary>
		/// DoClearMeasurementResults fills these arrays, so they are allocated before it runs.
		/// </summary>
		public BtIbspMeasurementDescriptor(ListSequencerMeasBitMap measBitMap, IAnalysisStepCompletion analysisStep, IVariables macVariables, double txFrequency, double centerFrequency)
            : base(measBitMap, analysisStep, macVariables, txFrequency, centerFrequency)
		{
            mMeasEngine = BtIbspMeasEngine.CreateInstance(mMeasurementName);
            mBandPowers = new float[79];
            mBandPowerPassFail = new float[79];
            mSpectrumTrace = new float[791];
            DoClearMeasurementResults();
		}

        /// <summary>
        /// Example: a Span of 80 MHz asks for a 100 MHz sample rate, that is a 10 ns sample
        /// interval, and an 80 MHz IF bandwidth. radioStandard is not used.
        /// </summary>
        public override void Prepare(ListSequencerRadioStandard radioStandard, out double minRequiredSampleInterval, out double minRequiredIFBW, out double maxRequiredIFBWNoise)
        {
            minRequiredSampleInterval = 1.0 / (Span * 1.25);
            minRequiredIFBW = Span;
            maxRequiredIFBWNoise = minRequiredIFBW;
        }

        /// <summary>
        /// Both properties read and write the shared variable table directly, so a value set here
        /// is what SetupMeasEngine and CalculatePassFailTestResults see next. The getters throw
        /// InvalidCastException if the stored value is not a boxed double.
        /// </summary>
        public double RelativeLimit
        {
            get { return (double)m_Variables["RelativeLimit"].Value; }
            set { m_Variables["RelativeLimit"].Value = value; }
        }

        public double TimeGuardDelay
        {
            get { return (double)m_Variables["TimeGuardDelay"].Value; }
            set { m_Variables["TimeGuardDelay"].Value = value; }
        }

        public double Pos500kHzTxPower
        {
            get { return mPos500kHzTxPower; }
            set { mPos500kHzTxPower = value; }
        }

        public double Neg500kHzTxPower
        {
            get { return mNeg500kHzTxPower; }
            set { mNeg500kHzTxPower = value; }
        }

        // Clear the measured results.
        protected override void DoClearMeasurementResults()
        {
            // The spectrum trace is zeroed, band powers become NaN and per-channel verdicts become
            // -1. While mTxRefIndex is -999, every channel index is at least 3 away from it, so
            // pass/fail judges each channel against FarLimit.
            mTxRefIndex = -999;
            mTxChannel = double.NaN;
            mTxRefPower = double.NaN;
            mPos500kHzTxPower = double.NaN;
            mNeg500kHzTxPower = double.NaN;

            // BandPowers
            for (int i = 0; i < mBandPowers.Length; i++)
            {
                mBandPowers[i] = float.NaN;
            }
            for (int i = 0; i < mBandPowerPassFail.Length; i++)
            {
                mBandPowerPassFail[i] = -1;
            }

            // Clear the spectrum trace.
            for (int i = 0; i < mSpectrumTrace.Length; i++)
            {
                mSpectrumTrace[i] = 0;
            }

            mMeasOverallPassFail = -1;
        }

        // Collect Raw Results From Measurement Engine
        protected override void CollectResultsFromMeasEngine()
        {
            BtIbspMeasEngine measEngine = (BtIbspMeasEngine)mMeasEngine;
            // retrieve warnings or errors from MEAS ENGINE
            mMeasurementIntegrity |= measEngine.Integrity;

            // This tests the accumulated mMeasurementIntegrity. A flag already present there
            // clears the results, not only one raised by this engine run.
            if (mMeasurementIntegrity != IntegrityResult.INTEGRITY_OK)
            {
                DoClearMeasurementResults();
                return;
            }

            mSpecTraceBucketsStartFreq = measEngine.SpecTraceBucketsStartFreq;
            mSpecTraceBucketsStopFreq = measEngine.SpecTraceBucketsStopFreq;
            if (measEngine.SpecTraceBucketsVas != null)
            {
                // At most TotalChannel × 10 values are copied, ten buckets per channel. A shorter
                // engine trace leaves the remaining mSpectrumTrace entries as they were.
                int tempVar = (Math.Min(measEngine.SpecTraceBucketsVas.Length, TotalChannel * 10));
                for (int i = 0; i < tempVar; i++)
                {
                    mSpectrumTrace[i] = measEngine.SpecTraceBucketsVas[i];
                }
                // Band powers and the reference and ±500 kHz powers are derived immediately from
                // the trace just copied.
                ExecutePowerMeasurement(mSpectrumTrace);
            }
            else
            {
                // A missing engine trace is handled like an integrity failure: every result is
                // cleared.
                DoClearMeasurementResults();
                return;
            }
        }

        // Clear the test results.
        internal override void ClearMeasurementResults()
        {
            DoClearMeasurementResults();
        }

        // Get the result in string format for display.
        public override string GetFormattedMeasurementResult(int resultNumber, Object extension = null)
        {
            string retVal = null;
            IFormatProvider provider = EngineeringFormatter.Default;

            ListSequencerBtPowerResults index = (ListSequencerBtPowerResults)resultNumber;
            switch (index)
            {
                case ListSequencerBtPowerResults.OverallPassFail:
                    retVal = (mMeasOverallPassFail != -1) ? ((0 == mMeasOverallPassFail) ? "Pass" : "Fail") : "---";
                    break;
                // This case shows mTxChannel, the channel number derived from the transmit
                // frequency, not the band power position held in mTxRefIndex.
                case ListSequencerBtPowerResults.TxRefIndex:
                    retVal = (double.IsNaN(mTxChannel)) ? "---" : string.Format(provider, "{0}", mTxChannel);
                    break;
                case ListSequencerBtPowerResults.TxRefPower:
                    retVal = (double.IsNaN(mTxRefPower)) ? "--- dBm" : string.Format(provider, "{0:A4}dBm", mTxRefPower);
                    break;
                case ListSequencerBtPowerResults.Pos500kHzTxPower:
                    retVal = (double.IsNaN(mPos500kHzTxPower)) ? "--- dBm" : string.Format(provider, "{0:A4}dBm", mPos500kHzTxPower);
                    break;
                case ListSequencerBtPowerResults.Neg500kHzTxPower:
                    retVal = (double.IsNaN(mNeg500kHzTxPower)) ? "--- dBm" : string.Format(provider, "{0:A4}dBm", mNeg500kHzTxPower);
                    break;
                case ListSequencerBtPowerResults.NumOfExceptions:
                    retVal = double.IsNaN(mNumOfExceptions) ? "---" : string.Format(provider, "{0}", mNumOfExceptions); //Display as an integer
                    break;

                // Unknown result request.
                default:
                    throw new System.ApplicationException(
                        string.Format(CultureInfo.InvariantCulture,
                        "Unexpected BtIbspResultSelection value {0}", resultNumber));
            }

            return retVal;
        }

        // Get the test result in double format.
        public override double GetMeasurementResult(int resultNumber, Object extension = null)
        {
            double retVal = double.NaN;
            ListSequencerBtPowerResults index = (ListSequencerBtPowerResults)resultNumber;
            switch (index)
            {
                case ListSequencerBtPowerResults.OverallPassFail:
                    retVal = mMeasOverallPassFail;
                    break;
                case ListSequencerBtPowerResults.TxRefIndex:
                    retVal = mTxChannel;
                    break;
                case ListSequencerBtPowerResults.TxRefPower:
                    retVal = mTxRefPower;
                    break;
                case ListSequencerBtPowerResults.Pos500kHzTxPower:
                    retVal = mPos500kHzTxPower;
                    break;
                case ListSequencerBtPowerResults.Neg500kHzTxPower:
                    retVal = mNeg500kHzTxPower;
                    break;
                case ListSequencerBtPowerResults.NumOfExceptions:
                    retVal = this.mNumOfExceptions;
                    break;
                // TotalChannel is available only as a number. GetFormattedMeasurementResult has no
                // case for it and throws.
                case ListSequencerBtPowerResults.TotalChannel:
                   retVal = TotalChannel;
                    break;

                // Unknown result request.
                default:
                    throw new System.ApplicationException(
                        string.Format(CultureInfo.InvariantCulture,
                        "Unexpected BtResultSelection value {0}", resultNumber));
            }

            return retVal;
        }

        // Add the ACQ amplitude correction.
        public override void CalculateAmplitudeCorrectedResults(double AcqAmpCorr)
        {
            // The correction is added to the dBm values and to the first TotalChannel band powers;
            // NaN entries stay NaN. mSpectrumTrace is left uncorrected, so a later
            // ExecutePowerMeasurement call recomputes the band powers without it.
            mTxRefPower += AcqAmpCorr;
            mPos500kHzTxPower += AcqAmpCorr;
            mNeg500kHzTxPower += AcqAmpCorr;


            for (int channelIndex = 0; channelIndex < TotalChannel; channelIndex++)
            {
                mBandPowers[channelIndex] += (float)AcqAmpCorr;
            }
        }

        /// <summary>
        /// Trace buckets are averaged with TraceAverageType and the three single powers with
        /// MaxHold, with the counter starting at 1. Band powers are not averaged directly; they are
        /// recomputed from the averaged trace at the end. Each list item's TotalChannel bounds its
        /// bucket loop, and the bucket frequency range comes from this instance's engine.
        /// </summary>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            int avgCounter = 0;
            BtIbspMeasEngine measEngine = (BtIbspMeasEngine)mMeasEngine;
            // A list item of any other descriptor type makes the foreach cast throw
            // InvalidCastException.
            foreach (BtIbspMeasurementDescriptor ieMeas in measurements)
            {
                avgCounter++;
                mTxRefPower = AveragingRemove.DoAverage(ieMeas.mTxRefPower, mTxRefPower, avgCounter, AveragingMethod.MaxHold);
                mPos500kHzTxPower = AveragingRemove.DoAverage(ieMeas.mPos500kHzTxPower, mPos500kHzTxPower, avgCounter, AveragingMethod.MaxHold);
                mNeg500kHzTxPower = AveragingRemove.DoAverage(ieMeas.mNeg500kHzTxPower, mNeg500kHzTxPower, avgCounter, AveragingMethod.MaxHold);
                int tempVar = ieMeas.TotalChannel * 10;
                for (int idx = 0; idx < tempVar; idx++)
                {
                    mSpectrumTrace[idx] = (float)AveragingRemove.DoAverage(
                        ieMeas.mSpectrumTrace[idx],
                        mSpectrumTrace[idx],
                        avgCounter,
                        TraceAverageType);
                }
            }

            mSpecTraceBucketsStartFreq = measEngine.SpecTraceBucketsStartFreq;
            mSpecTraceBucketsStopFreq = measEngine.SpecTraceBucketsStopFreq;

            // This pass assigns Pos500kHzTxPower and Neg500kHzTxPower again from the averaged
            // trace whenever the matching channels occur. That replaces the max-hold values from
            // the loop above.
            ExecutePowerMeasurement(mSpectrumTrace);
        }

        // Retrieve the test result array (bandpower or bandpower limit) in float format.
        public override float[] GetMeasurementResultArray(int resultNumber)
        {
            // The stored arrays are returned by reference, so a caller that writes into them
            // changes this descriptor's results. A one-element array holding NaN or -1 is returned
            // only when the field is null.
            float[] retVal = null;
            ListSequencerBtPowerResults index = (ListSequencerBtPowerResults)resultNumber;
            switch (index)
            {
                case ListSequencerBtPowerResults.BandPowersArray:
                    if (mBandPowers != null)
                        retVal = mBandPowers;
                    else
                        retVal = new float[] { float.NaN };
                    break;
                case ListSequencerBtPowerResults.BandPowerPassFailArray:
                    if (mBandPowerPassFail != null)
                        retVal = mBandPowerPassFail;
                    else
                        retVal = new float[] { -1 };
                    break;
                // Unknown result request.
                default:
                    throw new System.ApplicationException(
                        string.Format(CultureInfo.InvariantCulture,
                        "Unexpected Bluetooth IBSP Bandpowers{0}", resultNumber));
            }

            return retVal;
        }

        /// <summary>
        /// Returns false without touching the engine when mMeasEngine is not a BtIbspMeasEngine.
        /// </summary>
        protected override bool SetupMeasEngine()
        {
            bool retVal = true;

            BtIbspMeasEngine measEngine = mMeasEngine as BtIbspMeasEngine;
            if (null != measEngine)
            {
                measEngine.ValidSpan = Span;
                measEngine.CenterFrequency = mCenterFreq;
                measEngine.TimeGuardDelay = TimeGuardDelay;
            }
            else
                retVal = false;

            return retVal;
        }

        /// <summary>
        /// Checks run only when LimitTestState is set; otherwise the overall verdict is -1 and
        /// per-channel verdicts keep their previous values. Channels two away from mTxRefIndex are
        /// tested against NearLimit, and three or more away against FarLimit. Direct neighbours are
        /// tested against RelativeLimit as a difference from the reference channel's power and are
        /// counted with the far-limit failures. The reference channel itself gets no verdict.
        /// Example: with mTxRefIndex 10, channel 12 alone exceeding NearLimit fails the test.
        /// Returns true only for an overall fail.
        /// </summary>
        public override bool CalculatePassFailTestResults()
        {
            mMeasOverallPassFail = -1;
            if (LimitTestState)
            {
                mMeasOverallPassFail = 0;
                int countAboveFarLimit = 0;
                int countAboveNearLimit = 0;

                for (int channelIndex = 0; channelIndex < TotalChannel; channelIndex++)
                {
                    if (Math.Abs(channelIndex - mTxRefIndex) >= 3)
                    {
                        if (mBandPowers[channelIndex] > FarLimit)
                        {
                            countAboveFarLimit++;
                            mBandPowerPassFail[channelIndex] = 1;
                        }
                        else
                        {
                            mBandPowerPassFail[channelIndex] = 0;
                        }
                    }
                    else if (Math.Abs(channelIndex - mTxRefIndex) == 2)
                    {
                        if (mBandPowers[channelIndex] > NearLimit)
                        {
                            countAboveNearLimit++;
                            mBandPowerPassFail[channelIndex] = 1;
                        }
                        else
                        {
                            mBandPowerPassFail[channelIndex] = 0;
                        }
                    }
                    //Calculate Center/Adjacent Channel relative limit
                    else if (Math.Abs(channelIndex - mTxRefIndex) == 1)
                    {
                        if ((mBandPowers[channelIndex] - mBandPowers[mTxRefIndex]) > RelativeLimit)
                        {
                            countAboveFarLimit++;
                            mBandPowerPassFail[channelIndex] = 1;
                        }
                        else
                        {
                            mBandPowerPassFail[channelIndex] = 0;
                        }
                    }
                }
                mNumOfExceptions = countAboveFarLimit + countAboveNearLimit;
                // A single near-limit failure fails the test, while far-limit failures are
                // tolerated up to three.
                if ((countAboveFarLimit > 3) || (countAboveNearLimit >= 1))
                {
                    mMeasOverallPassFail = 1;
                }
            }
            if (mMeasOverallPassFail == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Buckets are 100 kHz wide, ten to a channel. The loop walks channels upward from
        /// startFreq, assigning each channel center on a 1 MHz step and integrating the ten buckets
        /// from center − 450 kHz to center + 450 kHz.
        /// </summary>
        protected override void ExecutePowerMeasurement(float[] input)
        {
            float[] data = input;
            int traceIndex = 0;
            int channelIndex = 0;
            double startFreq = 0.0;
            double stopFreq = 0.0;
            int numBuckets = 0;
            int numBucketsPerChannel = 10;
            double bucketWidth = 100000.0;

            double firstFreqLow = BTDSPUtils.DivRemainder(mSpecTraceBucketsStartFreq, 1e6); //Returns the start freq mod'ed by 1MHz.
            double firstFreqHigh = 550000.0; //550 kHz

            // Example: a trace starting at 2,400,050,000 Hz has a 50 kHz remainder, so F1_index =
            // (550,000 − 50,000) / 100,000 = 5 and startFreq = 2,400,550,000 Hz. A remainder above
            // 550 kHz moves the target into the next MHz.
            if (firstFreqLow > firstFreqHigh)
                firstFreqHigh += 1e6;
            int F1_index = (int)((firstFreqHigh - firstFreqLow) / bucketWidth); // Lowest frequency index.

            startFreq = mSpecTraceBucketsStartFreq + F1_index * bucketWidth;


            double lastFreqLow = BTDSPUtils.DivRemainder(mSpecTraceBucketsStopFreq, 1e6); // Returns the stop freq mod'ed by 1MHz
            double lastFreqHigh = 450000.0; //450 kHz

            BtIbspMeasEngine measEngine = mMeasEngine as BtIbspMeasEngine;
            int numBuckets2;
            // Without an engine trace the method returns before writing any result, so band powers
            // keep their previous values.
            if (measEngine.SpecTraceBucketsVas != null)
            {
                // numBuckets2 counts trace buckets, not channels, capped at ten per channel.
                numBuckets2 = Math.Min(measEngine.SpecTraceBucketsVas.Length, TotalChannel * numBucketsPerChannel);
            }
            else
            {
                return;
            }

            if (lastFreqLow < lastFreqHigh)
                lastFreqLow += 1e6;

            // Example: a stop of 2,478,950,000 Hz has a 950 kHz remainder, giving 5. With
            // numBuckets2 = 790, the last used bucket is 790 − 5 − 1 = 784, at 2,478,450,000 Hz.
            // numBuckets below is then (2,478,450,000 − 2,400,550,000 + 100,000) / 1e6 = 78
            // channels.
            int F2_index =  //Highest Frequency index.
                (int)((lastFreqLow - lastFreqHigh) / bucketWidth);
            F2_index = numBuckets2 - F2_index - 1;
            stopFreq = mSpecTraceBucketsStartFreq + F2_index * bucketWidth;

            // Number of channels, a channel is 1MHz.
            //Number of channels to be integrated over multiple spans (a channel is 1MHz bandwidth).
            numBuckets = (int)((stopFreq - startFreq + bucketWidth) / 1e6);

            // Calculate band powers according to the start frequency.
            double center = startFreq + 450000.0;  // 𝐼𝑛𝑡𝑒𝑔𝑟𝑎𝑡𝑖𝑜𝑛𝑆𝑡𝑎𝑟𝑡𝐹𝑟𝑒𝑞𝑢𝑒𝑛𝑐𝑦  + 450 kHz

            int indexOfWholeChannel = traceIndex + F1_index;

            // With the example above, the first channel is centred at 2,401,000,000 Hz and the
            // header runs from 2,400,500,000 to 2,478,500,000 Hz.
            BandPowersStartFreq = center - 500000.0;	//Starting frequency of the band powers trace (i.e. header freq).
            BandPowersStopFreq = BandPowersStartFreq + numBuckets * 1e6;  //Ending freq of the band powers trace (i.e. header freq).

            // Trace values become dBm as 10·log10(value) plus this offset. A zero bucket sum gives
            // −Infinity, and a negative one gives NaN.
            double voltsSq2dbm = ActiveInput.GetVoltsSqToDbm();

            #region each channel power calculation
            for (int t = 0; t < numBuckets; t++)
            {
                double tmpAvg_X = 0.0;
                // Channels more than 1 MHz from TxFrequency sum all ten buckets. The reference and
                // 1 MHz-below cases use exact floating-point equality, so they occur only when
                // TxFrequency lies on the same whole-MHz grid as the centers. Any other channel
                // within 1 MHz takes the else branch, including the one 1 MHz above.
                if (Math.Abs(TxFrequency - center) > 1e6)
                {
                    tmpAvg_X = ((data[indexOfWholeChannel]));
                    for (int i = indexOfWholeChannel + 1; i < indexOfWholeChannel + numBucketsPerChannel; i++)
                        tmpAvg_X += ((data[i]));
                }
                else if ((TxFrequency - center) == 1e6)
                {
                    tmpAvg_X = ((data[indexOfWholeChannel]));
                    for (int i = indexOfWholeChannel + 1; i < indexOfWholeChannel + 5; i++)
                        tmpAvg_X += ((data[i]));
                    tmpAvg_X = tmpAvg_X / 5;
                    Neg500kHzTxPower = (double)((10 * Math.Log10(tmpAvg_X)) + voltsSq2dbm);
                }
                else if ((TxFrequency - center) == 0)
                {
                    // The reference channel takes the largest of its ten buckets rather than a
                    // sum, and records its loop position t through TxRefIndex.
                    TxRefIndex = t;
                    tmpAvg_X = ((data[indexOfWholeChannel]));
                    for (int i = indexOfWholeChannel + 1; i < indexOfWholeChannel + numBucketsPerChannel; i++)
                        if (data[i] > tmpAvg_X)
                            tmpAvg_X = ((data[i]));
                    TxRefPower = (double)((10 * Math.Log10(tmpAvg_X)) + voltsSq2dbm);
                }
                else
                {
                    // Uses the mean of the upper five buckets, at offsets 5 to 9 within the
                    // channel, and stores it as Pos500kHzTxPower.
                    tmpAvg_X = ((data[indexOfWholeChannel + 5]));
                    for (int k = indexOfWholeChannel + 5 + 1; k < indexOfWholeChannel + numBucketsPerChannel; k++)
                        tmpAvg_X += ((data[k]));
                    tmpAvg_X = tmpAvg_X / 5;
                    Pos500kHzTxPower = (double)(10 * Math.Log10(tmpAvg_X) + voltsSq2dbm);
                }

                // Every channel's value, from whichever branch, is written in dBm. channelIndex
                // and t advance together, so entry t holds channel t.
                mBandPowers[channelIndex] = (float)(10 * Math.Log10(tmpAvg_X) + voltsSq2dbm);

                center += 1e6;

                indexOfWholeChannel += numBucketsPerChannel;
                channelIndex++;
            }
            #endregion

            CalculateTxChannel();
        }

    }
}
