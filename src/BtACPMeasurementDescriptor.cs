/*
 * Turns a spectrum trace of 100 kHz power buckets from BtACPMeasEngine into per-channel band
 * powers in dBm over 1 MHz channels, the Tx channel's power, the powers of the channels 1 MHz
 * either side, and per-channel and overall limit verdicts. SetupMeasEngine pushes span, centre
 * frequency and FFT method into the engine. CollectResultsFromMeasEngine copies the engine's trace
 * and calls ExecutePowerMeasurement, which fills mBandPowers, sets mTxRefIndex and finally calls
 * CalculateTxChannel. CalculatePassFailTestResults depends on mTxRefIndex and mBandPowers from
 * that pass, and CalculateAverages reruns ExecutePowerMeasurement on an averaged trace. Settings
 * such as Span and TotalChannel are kept in the shared m_Variables table, while NaN, -1 and -999
 * mark results that are not available.
 */
namespace Agilent.SA.MAC
{
    using System;
    using Agilent.SA.Types;
    using System.Collections.Generic;
    using System.Globalization;
    using Agilent.SA.MAC.Sequencer.MeasurementEngines;
    using Agilent.TMFrameworkInternal;

    public class BtACPMeasurementDescriptor : MeasurementDescriptorNotThreadSafe
    {
        /// <summary>
        /// Only handed to the engine in SetupMeasEngine; channel placement uses the trace start and
        /// stop frequencies instead.
        /// </summary>
        protected double mCenterFreq;

        protected double mTxFrequency;
        /// <summary>
        /// Index into mBandPowers of the channel that holds the Tx frequency, or -999 after a
        /// clear; with -999 every channel is at least 3 away, so pass/fail tests all of them
        /// against FarLimit.
        /// </summary>
        protected int mTxRefIndex;
        /// <summary>
        /// Channel number counted in 1 MHz steps from 2.402 GHz and kept only within 0..78,
        /// otherwise NaN; it is what the TxRefIndex results report.
        /// </summary>
        protected double mTxChannel;
        protected double mTxRefPower;
        protected double mPos1MHzTxPower;
        protected double mNeg1MHzTxPower;
        /// <summary>
        /// Sum of far-limit and near-limit failures from the latest CalculatePassFailTestResults.
        /// </summary>
        protected int mNumOfExceptions;

        /// <summary>
        /// Frequency span of the copied trace as reported by the engine; ExecutePowerMeasurement
        /// uses these to line buckets up with channel boundaries.
        /// </summary>
        protected double mSpecTraceBucketsStartFreq;
        protected double mSpecTraceBucketsStopFreq;

        /// <summary>
        /// Lower edge of the first channel and upper edge of the last one, written by
        /// ExecutePowerMeasurement.
        /// </summary>
        protected double mBandPowersStartFreq;
        protected double mBandPowersStopFreq;

        /// <summary>
        /// One dBm value per channel, indexed from the first whole channel found in the trace.
        /// </summary>
        protected float[] mBandPowers;
        /// <summary>
        /// Per channel: -1 not tested, 0 within its limit, 1 above it.
        /// </summary>
        protected float[] mBandPowerPassFail;
        /// <summary>
        /// Linear bucket powers, 10 buckets of 100 kHz per 1 MHz channel.
        /// </summary>
        protected float[] mSpectrumTrace;

        /// <summary>
        /// Assigning null here makes GetMeasurementResultArray return a one-element array holding
        /// -1.
        /// </summary>
        public float[] BandPowerPassFail
        {
            get { return mBandPowerPassFail; }
            set { mBandPowerPassFail = value; }
        }

        public double TxFrequency
        {
            get { return this.mTxFrequency; }
            set { this.mTxFrequency = value; }
        }

        /// <summary>
        /// Stored in m_Variables; unboxing means the stored value must really be a double or the
        /// getter throws InvalidCastException.
        /// </summary>
        public double Span
        {
            get { return (double) this.m_Variables["Span"].Value; }
            set { this.m_Variables["Span"].Value = value; }
        }

        /// <summary>
        /// Sets how many channels are copied, corrected and tested; at 10 buckets per channel, 79
        /// fills 790 of the 791 trace slots.
        /// </summary>
        public int TotalChannel
        {
            get { return(int)this.m_Variables["TotalChannel"].Value; }
            set { this.m_Variables["TotalChannel"].Value = value; }
        }

        public AveragingMethod TraceAverageType
        {
            get { return (AveragingMethod)this.m_Variables["TraceAverageType"].Value; }
            set { this.m_Variables["TraceAverageType"].Value = value; }
        }

        public BTAcpEnums.FftMeasureMethod FftMeasMethod
        {
            get { return (BTAcpEnums.FftMeasureMethod)this.m_Variables["FftMeasMethod"].Value; }
            set { this.m_Variables["FftMeasMethod"].Value = value; }
        }

        public bool LimitTestState
        {
            get { return (bool)this.m_Variables["LimitTestState"].Value; }
            set { this.m_Variables["LimitTestState"].Value = value; }
        }
        public double NearLimit
        {
            get { return (double) this.m_Variables["NearLimit"].Value; }
            set { this.m_Variables["NearLimit"].Value = value; }
        }
        public double FarLimit
        {
            get { return (double)this.m_Variables["FarLimit"].Value; }
            set { this.m_Variables["FarLimit"].Value = value; }
        }

        /// <summary>
        /// The base constructor runs first, so mMeasurementName is available to create the engine;
        /// arrays are sized for 79 channels and 791 buckets, then cleared so every result starts as
        /// not available.
        /// </summary>
        public BtACPMeasurementDescriptor(ListSequencerMeasBitMap measBitMap, IAnalysisStepCompletion analysisStep,
                                        IVariables macVariables,
                                        double txFrequency, double centerFrequency)
                          : base(measBitMap, analysisStep, macVariables, MeasRadioDeviceSupported.BOTH)
        {
            this.mMeasEngine = BtACPMeasEngine.CreateInstance(this.mMeasurementName);
            this.mBandPowers = new float[79];
            this.mBandPowerPassFail = new float[79];
            this.mSpectrumTrace = new float[791];

            this.mTxFrequency = txFrequency;
            this.mCenterFreq = centerFrequency;

            this.DoClearMeasurementResults();
        }

        public override void Prepare(ListSequencerRadioStandard radioStandard,
                                        out double minRequiredSampleInterval,
                                        out double minRequiredIFBW,
                                        out double maxRequiredIFBWNoise)
        {
            // Example: Span 80e6 gives 1 / 100e6 = 10 ns as the sample interval and an 80 MHz IF
            // bandwidth; the noise bandwidth limit is the same value, and a Span of 0 yields an
            // infinite interval.
            minRequiredSampleInterval = 1.0 / (this.Span * 1.25);
            minRequiredIFBW = this.Span;
            maxRequiredIFBWNoise = minRequiredIFBW;
        }

        public int TxRefIndex
        {
            get { return this.mTxRefIndex; }
            set { this.mTxRefIndex = value; }
        }
        public double TxRefPower
        {
            get { return this.mTxRefPower; }
            set { this.mTxRefPower = value; }
        }
        public double Pos1MHzTxPower
        {
            get { return this.mPos1MHzTxPower; }
            set { this.mPos1MHzTxPower = value; }
        }
        public double Neg1MHzTxPower
        {
            get { return this.mNeg1MHzTxPower; }
            set { this.mNeg1MHzTxPower = value; }
        }
        public int NumOfExceptions
        {
            get { return this.mNumOfExceptions; }
            set { this.mNumOfExceptions = value; }
        }
        public double BandPowersStartFreq
        {
            get { return this.mBandPowersStartFreq; }
            set { this.mBandPowersStartFreq = value; }
        }
        public double BandPowersStopFreq
        {
            get { return this.mBandPowersStopFreq; }
            set { this.mBandPowersStopFreq = value; }
        }

        protected virtual void DoClearMeasurementResults()
        {
            // Sentinels read by the formatters: NaN shows as "---", and -1 in the pass/fail arrays
            // means untested.
            this.mTxRefIndex = -999;
            this.mTxChannel = double.NaN;
            this.mTxRefPower = double.NaN;
            this.mPos1MHzTxPower = double.NaN;
            this.mNeg1MHzTxPower = double.NaN;
            for (int i = 0; i < this.mBandPowers.Length; i++)
            {
                this.mBandPowers[i] = float.NaN;
            }
            for (int i = 0; i < this.mBandPowerPassFail.Length; i++)
            {
                this.mBandPowerPassFail[i] = -1f;
            }
            // Zeroing the trace matters because later copies may fill fewer slots than the array
            // holds.
            for (int i = 0; i < this.mSpectrumTrace.Length; i++)
            {
                this.mSpectrumTrace[i] = 0;
            }
            // -1 means no verdict, shown as "---".
            this.mMeasOverallPassFail = -1;
        }

        protected override void CollectResultsFromMeasEngine()
        {
            BtACPMeasEngine engine = (BtACPMeasEngine)this.mMeasEngine;
            // The engine's integrity flags are merged by bitwise OR, so flags already set on the
            // descriptor are kept.
            this.mMeasurementIntegrity |= engine.Integrity;

            if (this.mMeasurementIntegrity == IntegrityResult.INTEGRITY_OK)
            {
                this.mSpecTraceBucketsStartFreq = engine.SpecTraceBucketsStartFreq;
                this.mSpecTraceBucketsStopFreq = engine.SpecTraceBucketsStopFreq;

                // Bounded by both the engine's data and the channel count; if the engine delivers
                // fewer buckets, the remaining slots keep their earlier values.
                int loop = Math.Min(engine.SpecTraceBucketsVas.Length, this.TotalChannel * 10);

                for (int i = 0; i < loop; i++)
                {
                    this.mSpectrumTrace[i] = engine.SpecTraceBucketsVas[i];
                }

                // Must follow the start and stop frequency copies above, because bucket alignment
                // is computed from them.
                this.ExecutePowerMeasurement(this.mSpectrumTrace);
            }
            else
            {
                // Clear the individual measurements of those are not valid
                this.DoClearMeasurementResults();
            }
        }

        internal override void ClearMeasurementResults()
        {
            this.DoClearMeasurementResults();
        }

        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            string res = null;

            //format for the customized label
            System.IFormatProvider iformatpro = EngineeringFormatter.Default;

            // Only the scalar results below are handled; any other value, including TotalChannel
            // and the array results, throws.
            switch ((ListSequencerBtPowerResults)resultNumber)
            {
                case ListSequencerBtPowerResults.OverallPassFail:
                    // Any value other than -1 or 0 is reported as Fail.
                    res = (this.mMeasOverallPassFail == -1) ? "---" :
                           ((0 == this.mMeasOverallPassFail) ? "Pass" : "Fail");
                    break;
                case ListSequencerBtPowerResults.TxRefIndex:
                    // Formats the 0..78 channel number in mTxChannel, not the array index in
                    // mTxRefIndex.
                    res = Double.IsNaN(this.mTxChannel) ? "---" :
                                        string.Format(iformatpro, "{0}", this.mTxChannel);
                    break;
                case ListSequencerBtPowerResults.TxRefPower:
                    res = Double.IsNaN(this.mTxRefPower) ? "--- dBm" :
                                        string.Format(iformatpro, "{0:A4}dBm", this.mTxRefPower);
                    break;
                case ListSequencerBtPowerResults.Pos1MHzTxPower:
                    res = Double.IsNaN(this.mPos1MHzTxPower) ? "--- dBm" :
                                        string.Format(iformatpro, "{0:A4}dBm", this.mPos1MHzTxPower);
                    break;
                case ListSequencerBtPowerResults.Neg1MHzTxPower:
                    res = Double.IsNaN(this.mNeg1MHzTxPower) ? "--- dBm" :
                                        string.Format(iformatpro, "{0:A4}dBm", this.mNeg1MHzTxPower);
                    break;
                case ListSequencerBtPowerResults.NumOfExceptions:
                    res = Double.IsNaN(this.mNumOfExceptions) ? "---" :
                                        string.Format(iformatpro, "{0}", this.mNumOfExceptions);
                    break;
                default:
                    throw new ApplicationException(String.Format(CultureInfo.InvariantCulture,
                                                                 "Unexpected BtPowerResultSelection value {0}",
                                                                    resultNumber));
            }
            return res;
        }

        public override double GetMeasurementResult(int resultNumber, object extension = null)
        {
            // Every handled case overwrites this, so NaN only comes back when the stored result
            // itself is NaN.
            double res = double.NaN;

            switch ((ListSequencerBtPowerResults)resultNumber)
            {
                case ListSequencerBtPowerResults.OverallPassFail:
                    res = this.mMeasOverallPassFail;
                    break;
                case ListSequencerBtPowerResults.TxRefIndex:
                    // As in the formatted version, this returns the channel number, not the array
                    // index.
                    res = this.mTxChannel;
                    break;
                case ListSequencerBtPowerResults.TxRefPower:
                    res = this.mTxRefPower;
                    break;
                case ListSequencerBtPowerResults.Pos1MHzTxPower:
                    res = this.mPos1MHzTxPower;
                    break;
                case ListSequencerBtPowerResults.Neg1MHzTxPower:
                    res = this.mNeg1MHzTxPower;
                    break;
                case ListSequencerBtPowerResults.NumOfExceptions:
                    res = this.mNumOfExceptions;
                    break;
                case ListSequencerBtPowerResults.TotalChannel:
                    res = this.TotalChannel;
                    break;
                default:
                    throw new ApplicationException(String.Format(CultureInfo.InvariantCulture,
                                                                 "Unexpected BtResultSelection value {0}",
                                                                    resultNumber));
            }
            return res;
        }

        public override float[] GetMeasurementResultArray(int resultNumber)
        {
            float[] res = null;

            switch ((ListSequencerBtPowerResults)resultNumber)
            {
                case ListSequencerBtPowerResults.BandPowersArray:
                    if (this.mBandPowers != null)
                    {
                        // Returns the descriptor's own array, not a copy, so later measurements
                        // change what the caller holds.
                        res = this.mBandPowers;
                    }
                    else
                    {
                        res = new float[] { float.NaN };
                    }
                    break;
                case ListSequencerBtPowerResults.BandPowerPassFailArray:
                    if (this.mBandPowerPassFail != null)
                    {
                        res = this.mBandPowerPassFail;
                    }
                    else
                    {
                        res = new float[] { -1f };
                    }
                    break;
                default:
                    throw new ApplicationException(String.Format(CultureInfo.InvariantCulture,
                                                                    "Unexpected Bluetooth Acp Bandpowers{0}",
                                                                    resultNumber));
            }

            return res;
        }

        public override void CalculateAmplitudeCorrectedResults(double AcqAmpCorr)
        {
            // AcqAmpCorr is added in dB, so NaN results stay NaN; the trace is left alone, so band
            // powers recomputed from it come out without this correction.
            this.mTxRefPower += AcqAmpCorr;
            this.mPos1MHzTxPower += AcqAmpCorr;
            this.mNeg1MHzTxPower += AcqAmpCorr;

            // Only the first TotalChannel entries are corrected, which matches what
            // ExecutePowerMeasurement and pass/fail use.
            for (int i = 0; i < this.TotalChannel; i++)
            {
                this.mBandPowers[i] += (float)AcqAmpCorr;
            }
        }

        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            int measCount = 0;
            BtACPMeasEngine engine = (BtACPMeasEngine)this.mMeasEngine;

            // Each element is cast to this type, so any other descriptor in the list throws
            // InvalidCastException; measCount is the 1-based position handed to DoAverage.
            foreach (BtACPMeasurementDescriptor meas in measurements)
            {
                measCount++;
                // The three scalar powers are always combined by max hold, whatever
                // TraceAverageType says.
                this.mTxRefPower = AveragingRemove.DoAverage(meas.mTxRefPower, this.mTxRefPower, measCount, AveragingMethod.MaxHold);
                this.mPos1MHzTxPower = AveragingRemove.DoAverage(meas.mPos1MHzTxPower, this.mPos1MHzTxPower, measCount, AveragingMethod.MaxHold);
                this.mNeg1MHzTxPower = AveragingRemove.DoAverage(meas.mNeg1MHzTxPower, this.mNeg1MHzTxPower, measCount, AveragingMethod.MaxHold);
                // Each measurement's own TotalChannel decides how many trace buckets it
                // contributes.
                int NumOfItems = meas.TotalChannel * 10;
                for (int ii = 0; ii < NumOfItems; ii++)
                {
                    // Trace buckets are combined with the user-selected averaging method and
                    // stored back in linear units.
                    this.mSpectrumTrace[ii] = (float)AveragingRemove.DoAverage(meas.mSpectrumTrace[ii], this.mSpectrumTrace[ii], measCount, this.TraceAverageType);
                }
            }

            // Need to update specTraceStartFreq and stopFreq for thisMeas
            this.mSpecTraceBucketsStartFreq = engine.SpecTraceBucketsStartFreq;
            // The frequencies come from this descriptor's engine, so all averaged traces are
            // assumed to share its bucket layout.
            this.mSpecTraceBucketsStopFreq = engine.SpecTraceBucketsStopFreq;
            this.ExecutePowerMeasurement(this.mSpectrumTrace);
        }

        protected override bool SetupMeasEngine()
        {
            bool ret = true;
            BtACPMeasEngine engine = (BtACPMeasEngine)this.mMeasEngine;
            // Without an engine nothing is configured and false is returned.
            if (engine != null)
            {
                engine.ValidSpan = this.Span;
                engine.CenterFrequency = this.mCenterFreq;
                engine.FftMeasMethod = this.FftMeasMethod;
            }
            else
            {
                ret = false;
            }

            return ret;
        }

        public override bool CalculatePassFailTestResults()
        {
            // With limit testing off, the verdict stays -1 and the per-channel array is not
            // touched.
            this.mMeasOverallPassFail = -1;
            if (this.LimitTestState)
            {
                this.mMeasOverallPassFail = 0;

                int numExceedFarlimit = 0;
                int numExceedNearlimit = 0;

                for (int i = 0; i < this.TotalChannel; i++)
                {
                    // Example with mTxRefIndex 39: channels 0..36 and 42..78 are checked against
                    // FarLimit, 37 and 41 against NearLimit, and 38..40 are not checked and keep
                    // their previous values.
                    if (Math.Abs(i - this.mTxRefIndex) >= 3)
                    {
                        if (this.mBandPowers[i] > this.FarLimit)
                        {
                            numExceedFarlimit++;
                            this.mBandPowerPassFail[i] = 1f;
                        }
                        else
                        {
                            this.mBandPowerPassFail[i] = 0f;
                        }
                    }
                    else if (Math.Abs(i - this.mTxRefIndex) == 2)
                    {
                        if (this.mBandPowers[i] > this.NearLimit)
                        {
                            numExceedNearlimit++;
                            this.mBandPowerPassFail[i] = 1f;
                        }
                        else
                        {
                            this.mBandPowerPassFail[i] = 0f;
                        }
                    }
                }

                this.mNumOfExceptions = numExceedFarlimit + numExceedNearlimit;
                // A single near-limit exception fails the test, but far-limit exceptions fail it
                // only when there are more than three.
                if (numExceedFarlimit > 3 || numExceedNearlimit >= 1)
                {
                    this.mMeasOverallPassFail = 1;
                }
            }
            // True means the test failed, not that it passed.
            return (this.mMeasOverallPassFail == 1) ? true : false;
        }

        protected virtual void ExecutePowerMeasurement(float[] input)
        {

            float[] vas = input;
            int specStartIndex = 0;

            // Determine min and max TX channel indexes in the spectrum trace.

            double startRemainder = BTDSPUtils.DivRemainder(this.mSpecTraceBucketsStartFreq, 1e6);
            double firstBucketRemainder = 550e3; // (2.402e9-2.4e9) mod 1MHz + 0.5MHz
            // Example: a remainder of 950 kHz moves the target to 1550 kHz, giving lowStart
            // (1550e3 - 950e3) / 100e3 = 6.
            if (startRemainder > firstBucketRemainder)
                firstBucketRemainder += 1e6; // Need to cover the situation when startRemainder is very close to 1e6

            // Number of 100 kHz buckets to skip before the first whole channel. Example: a start
            // of 2.40005e9 leaves a 50 kHz remainder, so (550e3 - 50e3) / 100e3 = 5 buckets are
            // skipped.
            int lowStart      = (int)((firstBucketRemainder - startRemainder) / 0.1e6); // no (-1), start index from 1
            double leftOver = this.mSpecTraceBucketsStartFreq + lowStart * 0.1e6;

            // Stop Frequency
            double stopRemainder = BTDSPUtils.DivRemainder(this.mSpecTraceBucketsStopFreq, 1e6);
            double lastBucketRemainder = 450e3; // (2.402e9-2.4e9) mod 1MHz - 0.5MHz
            if (stopRemainder < lastBucketRemainder)
                stopRemainder += 1e6; // Need to cover the situation when stopRemainder is very close to 0

            int highStart = input.Length - (int)((stopRemainder - lastBucketRemainder) / 0.1e6) - 1;

            // Example: start 2.40005e9 and stop 2.4805e9 give (80.45e6 + 0.1e6) / 1e6, truncated
            // to 80, which the cap below reduces to (791 - 0 - 5) / 10 = 78.
            int totalChannels = (int)((this.mSpecTraceBucketsStopFreq - this.mSpecTraceBucketsStartFreq + 0.1e6) / 1e6);
            totalChannels = Math.Min(totalChannels, (input.Length - specStartIndex - lowStart) / 10);

            // Continuing the example, leftOver is 2.40055e9 and start becomes 2.401e9, the centre
            // of the first channel.
            double start = leftOver + 0.45e6;
            int    specStop = specStartIndex + lowStart;

            // Edges sit half a channel either side of the centres, here 2.4005e9 to 2.4785e9 for
            // 78 channels.
            this.BandPowersStartFreq = start - 0.5e6;
            this.BandPowersStopFreq = this.BandPowersStartFreq + totalChannels * 1e6;

            // First estimate of the Tx channel index. The loop overwrites it with the channel whose
            // centre lies within half a channel of the Tx frequency.
            this.mTxRefIndex = (int)((this.mTxFrequency-start)/1e6);

            // dB offset that turns a summed squared-volts value into dBm.
            double volts2Dbm = ActiveInput.GetVoltsSqToDbm();
            double bandPower;

            for (int i = 0; i < totalChannels; i++)
            {
                // For each subsequent channel, specStop is advanced by 10
                if (Math.Abs(this.mTxFrequency - start) >= 1.5e6)
                {
                    // Channel centre at least 1.5 MHz from the Tx frequency: only its band power
                    // is stored. Each branch sums the 10 buckets specStop..specStop+9.
                    bandPower = vas[specStop];
                    for (int sample = specStop + 1; sample < specStop + 10; sample++)
                    {
                        bandPower += vas[sample];
                    }
                }
                else if ((this.mTxFrequency - start) >= 0.5e6)
                {
                    // Tx frequency 0.5 to 1.5 MHz above this centre, so this is the channel just
                    // below Tx.
                    bandPower = vas[specStop];
                    for (int sample = specStop + 1; sample < specStop + 10; sample++)
                    {
                        bandPower += vas[sample];
                    }
                    this.Neg1MHzTxPower = (10.0 * Math.Log10(bandPower)) + volts2Dbm;
                }
                else if (Math.Abs(this.mTxFrequency - start) < 0.5e6)
                {
                    // Tx frequency within 0.5 MHz of this centre; an offset of exactly ±0.5 MHz
                    // falls into the neighbouring branches instead.
                    this.mTxRefIndex = i;

                    bandPower = vas[specStop];
                    for (int sample = specStop + 1; sample < specStop + 10; sample++)
                    {
                        bandPower += vas[sample];
                    }
                    this.TxRefPower = (10.0 * Math.Log10(bandPower)) + volts2Dbm;
                }
                else
                {
                    // Left for offsets from -1.5 MHz up to -0.5 MHz, so this is the channel just
                    // above Tx.
                    bandPower = vas[specStop];
                    for (int sample = specStop + 1; sample < specStop + 10; sample++)
                    {
                        bandPower += vas[sample];
                    }
                    this.Pos1MHzTxPower = (10.0 * Math.Log10(bandPower)) + volts2Dbm;
                }

                // A channel whose buckets sum to zero gives negative infinity here.
                this.mBandPowers[i] = (float)(10 * Math.Log10(bandPower) + volts2Dbm);
                start += 1.0 * 1e6;
                specStop += 10;
            }
            // Depends only on mTxFrequency, so it gives the same channel number whatever trace was
            // measured.
            this.CalculateTxChannel();
        }

        protected virtual void CalculateTxChannel()
        {
            // Rounds to the nearest channel with halves rounding up: 2.4415e9 gives 39.5, so 40;
            // 2.441e9 gives 39; 2.401e9 gives -1, which is out of range and becomes NaN.
            double exactChannel = (this.mTxFrequency - 2.402e9) / (1.0 * 1e6);
            int result = (int)Math.Floor(exactChannel);
            if (exactChannel - result >= 0.5)
            {
                result += 1;
            }
            if (result >= 0 && result <= 78)
            {
                this.mTxChannel = result;
            }
            else
            {
                this.mTxChannel = double.NaN;
            }
        }
    }
}
