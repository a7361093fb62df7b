/*
 * Turns one pass of raw LTE TDD demodulator results, read from a Hashtable, into running averages
 * that are kept in CalcEngineOutputData across measurement passes. Setup must run first: it takes
 * the sample interval from the handler and reinitializes the demodulator when the derived sampling
 * rate changes. AverageResults then maps the demodulator error to status bits, folds each value
 * into the average stored from the previous pass, rebases the peak EVM symbol and subcarrier
 * indices, and for uplink adds in-band emission and spectral flatness results. The -999 sentinel
 * or NaN marks a missing result, and a NaN in the stored average stays NaN until a first pass
 * restarts it.
 */
namespace Agilent.SA.MAC.Msr
{
    using System;
    using System.Collections;
    using Agilent.SA.Physics;
    using Agilent.SA.Physics.Interop;
    using Bebop;
    using Error = Agilent.SA.MAC.Msr.ErrorStatusBits;

    /// <summary>
	/// Calc engine for BEBOP LTE. 
	/// </summary>
	public class BebopCalcEngineLteTdd : BebopCalcEngine
    {
        /// <summary>
        /// Sentinel for integer results that were not produced, such as the in-band emission slot
        /// or RB when the signal is downlink or the vectors are missing.
        /// </summary>
        private const int INVALID_RESULT_INTVALUE = -999;
        /// <summary>
        /// Sentinel value that the demodulator can report for a result; the averaging helpers treat
        /// it the same as NaN.
        /// </summary>
        private const double INVALID_RESULT_VALUE = -999.0;
        /// <summary>
        /// Impedance used to build the power offset in AverageResults; changing it shifts every
        /// power result except RSRQ.
        /// </summary>
        private const double IMPEDANCE = 50;
        /// <summary>
        /// Highest RB index of the carrier, set from outside; AverageResults uses it only to center
        /// the peak EVM subcarrier index.
        /// </summary>
        private int _maxRbIndex;

        /// <summary>
		/// Gets or sets max num of RB in the carrier. This can be considered as base I/F just for compatibility. 
		/// </summary>
		public int MaxRbIndex
        {
            get
            {
                return _maxRbIndex;
            }
            set
            {
                _maxRbIndex = value;
            }
        }

        /// <summary>
		/// Initializes a new instance of the BebopCalcEngineLteTdd class with default settings. 
		/// </summary>
		public BebopCalcEngineLteTdd()
            : base()
        {
        }

        /// <summary>
		/// Initializes a new instance of the BebopCalcEngineLteTdd class for the clone processing. 
		/// </summary>
		/// <param name="original">Original instance which need to be cloned</param>
		protected BebopCalcEngineLteTdd(BebopCalcEngineLteTdd original)
            : base(original)
        {
            // Copied here after the base copy, so a clone keeps the sample interval, capture
            // margin and trigger source that the pre-demod start time calculation depends on.
            this.MaxRbIndex = original.MaxRbIndex;
            this.SampleInterval = original.SampleInterval;
            this.CaptureMargin = original.CaptureMargin;
            this.TriggerSource = original.TriggerSource;
        }

        internal override void Setup(IMacEngine handler)
        {
            base.Setup(handler);

            // The unboxing cast requires the handler to supply SampleInterval as a double. A value
            // of zero or less skips the block, so the stored sampling frequency stays as it was.
            this.SampleInterval = (double)(handler.Variables["SampleInterval"].Value);
            if (this.SampleInterval > 0)
            {
                double ofdmSamplingFreq = 1.0 / this.SampleInterval;

                // The comparison is exact. For example, an interval of 1e-7 s gives 1e7 Hz, and
                // the demodulator is forced to reinitialize only when that value differs from the
                // stored parameter, so repeated Setup calls with the same interval cost nothing.
                if ((double)ParameterData["fofdmSmpFreq"] != ofdmSamplingFreq)
                {
                    this.ParameterData["fofdmSmpFreq"] = ofdmSamplingFreq;
                    this.BebopHandler.ForceInitialization();
                }
            }
        }

        /// <summary>
		/// Averages the results of BEBOP
		/// </summary>
		/// <param name="bebopOutputData">BEBOP results before averaging</param>
		/// <param name="averageCount">Number of averaging</param>
		protected override void AverageResults(Hashtable bebopOutputData, int averageCount)
        {
            // averageCount counts earlier passes, so 0 gives 1, which marks a first pass and makes
            // every helper ignore the stored value. A negative count is clamped to 1 and also
            // restarts the averages.
            int thisAvgCnt = averageCount + 1;
            if (thisAvgCnt <= 0)
            {
                thisAvgCnt = 1;
            }

            // Error Status
            Error thisError = Error.NoError;
            int bebopError = this.BebopHandler.Error;
            double syncCorr = (double)bebopOutputData["fofdmSyncCorr"];
            // A correlation below 0.4 with no demodulator error is still treated as a sync
            // failure. It then maps to SyncError in the switch below.
            if ((syncCorr < 0.4d) && (bebopError == (int)BebopError.None))
            {
                bebopError = (int)BebopError.FrameOffsetNotAvailable;
            }

            switch (bebopError)
            {
                case (int)BebopError.None:
                    thisError = Error.NoError;
                    break;
                case (int)BebopError.FrameOffsetNotAvailable:
                    thisError = Error.SyncError;
                    break;
                case (int)MsrError.Overload:
                case (int)BebopError.InvalidWaveform:
                default:
                    thisError = Error.DemodError;
                    break;
            }

            // The bits are ORed in and never cleared here, so an error from any pass stays set in
            // ErrorStatus.
            this.ErrorStatus |= thisError;

            double evmAll = (double)bebopOutputData["fofdmEVM"];
            this.AveragingLinearSub("fofdmEVM", this.CalcEngineOutputData, evmAll, thisAvgCnt);

            // EVM Peak symbol and subcarrier
            if (evmAll == INVALID_RESULT_VALUE || double.IsNaN(evmAll))
            {
                this.CalcEngineOutputData["lteReportedEvmSymTimeAdj"] = double.NaN;
            }
            else
            {
                int evmSymTimeAdj = (int)bebopOutputData["lteReportedEvmSymTimeAdj"];
                // The stored index is the reported value minus 2. It is written as NaN when the
                // overall EVM is invalid, so a stale index is not shown.
                this.CalcEngineOutputData["lteReportedEvmSymTimeAdj"] = evmSymTimeAdj - 2;
            }

            bool isDL = (int)this.ParameterData["lteLinkDirection"] == (int)LinkDirection.Downlink;
            // Both helpers run before the peak-EVM block and write their own output keys as side
            // effects. The CP length chooses the number of symbols per slot, and the sync type
            // chooses the subcarrier offset.
            int postProcessSyncType = this.DoPostProcessSyncType(isDL);
            int postResCPlength = this.DoPostProcessCPLength(bebopOutputData);

            double newPeakEVM = (double)bebopOutputData["fofdmEVMPk"];
            double currPeakEVM = 0.0;
            // The stored peak is read only on later passes. On a first pass it is 0, so any valid
            // new peak replaces it. On later passes the peak is a max-hold rather than an average.
            if (thisAvgCnt > 1)
            {
                currPeakEVM = (double)this.CalcEngineOutputData["fofdmEVMPk"];
            }

            // When any operand is invalid, all three peak values become NaN together, and that NaN
            // then blocks updates on later passes until a first pass starts again.
            if (newPeakEVM == INVALID_RESULT_VALUE || double.IsNaN(newPeakEVM) || double.IsNaN(currPeakEVM))
            {
                this.CalcEngineOutputData["fofdmEVMPk"] = double.NaN;
                this.CalcEngineOutputData["fofdmEVMPkIdx"] = double.NaN;
                this.CalcEngineOutputData["fofdmEVMSubcarPkIdx"] = double.NaN;
            }
            else if (currPeakEVM <= newPeakEVM)
            {
                // Update
                this.CalcEngineOutputData["fofdmEVMPk"] = newPeakEVM;

                // BEBOP Pkidx = GUI symIdx
                // =(MeasOffsetSlots + AnalysisStartSlot) * 14 + MeasOffsetSymbols + GUI symIdx
                int numSymbPerSlot = (postResCPlength == (int)LteCyclicPrefixLengthMode.Extended) ? 6 : 7;
                // Example with normal CP (7 symbols per slot): slot offset 2, symbol offset 3,
                // analysis start slot 1 and a reported index of 5 give 2*7+3 + 1*7 + 5 = 29. Any
                // CP result other than Extended, including the invalid sentinel, uses 7.
                int symForfset = (int)this.ParameterData["lteMeasOffsetInSlots"];
                int symSlotOffset = numSymbPerSlot * (int)bebopOutputData["lteAnalysisStartSlotIdx"];
                symForfset = (symForfset * numSymbPerSlot) + (int)this.ParameterData["lteMeasOffsetInSymbols"];

                // Integer arithmetic gives half of the carrier's subcarriers: a MaxRbIndex of 49
                // gives 50*12/2 = 300. Under Psss this is multiplied by 12, giving 3600, before it
                // is subtracted from the reported subcarrier index.
                int subcarForfset = (this._maxRbIndex + 1) * 12 / 2;
                if (postProcessSyncType == (int)LteSyncType.Psss)
                {
                    subcarForfset = subcarForfset * 12;
                }

                int tmpVal1 = symForfset + symSlotOffset + (int)bebopOutputData["fofdmEVMPkIdx"];
                this.CalcEngineOutputData["fofdmEVMPkIdx"] = tmpVal1;
                int tmpVal2 = (int)bebopOutputData["fofdmEVMSubcarPkIdx"] - subcarForfset;
                this.CalcEngineOutputData["fofdmEVMSubcarPkIdx"] = tmpVal2;
            }

            // EVM
            this.AveragingLinearSub("fofdmDataEVM", this.CalcEngineOutputData, bebopOutputData, thisAvgCnt);
            this.AveragingLinearSub("lte3gppPxschQpskEVM", this.CalcEngineOutputData, bebopOutputData, thisAvgCnt);
            this.AveragingLinearSub("lte3gppPxschQam16EVM", this.CalcEngineOutputData, bebopOutputData, thisAvgCnt);
            this.AveragingLinearSub("lte3gppPxschQam64EVM", this.CalcEngineOutputData, bebopOutputData, thisAvgCnt);
            // The 256QAM EVM is averaged only when the demodulator supplies it. The other EVM keys
            // must be present, or the unboxing cast in the helper fails.
            if (bebopOutputData.ContainsKey("lte3gppPxschQam256EVM"))
            {
                this.AveragingLinearSub("lte3gppPxschQam256EVM", this.CalcEngineOutputData, bebopOutputData, thisAvgCnt);
            }

            this.AveragingLinearSub("fofdmPilotEVM", this.CalcEngineOutputData, bebopOutputData, thisAvgCnt);

            // Power Measurement
            double powOffs = (-10.0d) * Math.Log10(IMPEDANCE) + 30.0d;

            if (isDL == true)
            {
                this.AveragingPowerSub("lteRSTP", this.CalcEngineOutputData, bebopOutputData, powOffs, thisAvgCnt);
                this.AveragingPowerSub("lteOSTP", this.CalcEngineOutputData, bebopOutputData, powOffs, thisAvgCnt);
                this.AveragingPowerSub("lteRSRP", this.CalcEngineOutputData, bebopOutputData, powOffs, thisAvgCnt);
                this.AveragingPowerSub("lteRSSI", this.CalcEngineOutputData, bebopOutputData, powOffs, thisAvgCnt);
                // RSRQ is averaged the same way but with a zero offset, so it keeps the
                // demodulator's dB scale.
                this.AveragingPowerSub("lteRSRQ", this.CalcEngineOutputData, bebopOutputData, 0, thisAvgCnt);

                // Packs the cell ID group and sector into one number, group + (sector-1)/10. For
                // example, group 5 with sector 2 gives 5.1.
                this.CalcEngineOutputData["lteDetCellIdGroup"] = (int)(bebopOutputData["lteDetCellIdGroup"]) + ((((int)bebopOutputData["lteDetCellIdSector"]) - 1.0) / 10.0);
                this.CalcEngineOutputData["lteDetCellId"] = (int)(bebopOutputData["lteDetCellId"]);
                this.CalcEngineOutputData["ltePilotPRS"] = (int)(this.ParameterData["ltePilotPRS"]);
            }
            else
            {
                // Downlink-only results are set to NaN for uplink, so values from an earlier
                // downlink run do not remain in the output table.
                this.CalcEngineOutputData["lteRSTP"] = double.NaN;
                this.CalcEngineOutputData["lteOSTP"] = double.NaN;
                this.CalcEngineOutputData["lteRSRP"] = double.NaN;
                this.CalcEngineOutputData["lteRSSI"] = double.NaN;
                this.CalcEngineOutputData["lteRSRQ"] = double.NaN;
                this.CalcEngineOutputData["lteDetCellIdGroup"] = double.NaN;
                this.CalcEngineOutputData["lteDetCellId"] = double.NaN;
                this.CalcEngineOutputData["ltePilotPRS"] = double.NaN;
            }

            this.AveragingLinearSub("fofdmFreqErr", this.CalcEngineOutputData, bebopOutputData, thisAvgCnt);

            // Frame Offset
            double newSync = syncCorr;
            double currSync = 0.0;
            if (thisAvgCnt > 1)
            {
                currSync = (double)this.CalcEngineOutputData["fofdmSyncCorr"];
            }

            // An invalid new value or a NaN stored average makes the result NaN directly.
            // Otherwise the correlation is scaled by 100 before averaging, so the stored value is
            // on a 0–100 scale, while the 0.4 error threshold above uses the raw value.
            if (newSync == INVALID_RESULT_VALUE || double.IsNaN(newSync) || double.IsNaN(currSync))
            {
                this.CalcEngineOutputData["fofdmSyncCorr"] = double.NaN;
            }
            else
            {
                newSync = newSync * 100;
                this.AveragingLinearSub("fofdmSyncCorr", this.CalcEngineOutputData, newSync, thisAvgCnt);
            }

            // IEEE80211a Results
            this.AveragingLinearSub("fofdmCPE", this.CalcEngineOutputData, bebopOutputData, thisAvgCnt);
            this.AveragingLinearSub("fofdmSymClkErr", this.CalcEngineOutputData, bebopOutputData, thisAvgCnt);

            double trig2Demod = (double)bebopOutputData["fofdmPreDemodStart"];
            if (trig2Demod == INVALID_RESULT_VALUE || double.IsNaN(trig2Demod))
            {
                this.CalcEngineOutputData["fofdmPreDemodStart"] = double.NaN;
            }
            else
            {
                // Converts the sample count to time with the sample interval, then removes the
                // trigger interpolator time. For example, 1000 samples at 1e-7 s with 5e-6 s
                // interpolator time give 9.5e-5 s. A capture margin is subtracted as well when the
                // trigger source is nonzero.
                trig2Demod = trig2Demod * this.SampleInterval - this.TriggerInterpolatorTime;
                if (this.TriggerSource != 0) // not free run
                {
                    trig2Demod = trig2Demod - this.CaptureMargin;
                }

                this.AveragingLinearSub("fofdmPreDemodStart", this.CalcEngineOutputData, trig2Demod, thisAvgCnt);
            }

            var iqAvg = (double)bebopOutputData["fofdmIQOffset"];
            var iAvg = (double)bebopOutputData["fofdmIOffset"];
            var qAvg = (double)bebopOutputData["fofdmQOffset"];
            double oldiqAvg = 0.0;
            double oldiAvg = 0.0;
            double oldqAvg = 0.0;
            // The stored values are read only on later passes. On a first pass the zeros are
            // multiplied by thisAvgCnt-1 = 0, so only the new values count.
            if (thisAvgCnt > 1)
            {
                oldiqAvg = (double)this.CalcEngineOutputData["fofdmIQOffset"];
                oldiAvg = (double)this.CalcEngineOutputData["fofdmIOffset"];
                oldqAvg = (double)this.CalcEngineOutputData["fofdmQOffset"];
            }

            // I/Q offset Averaging
            if (iqAvg <= 0 || double.IsNaN(iqAvg) || double.IsNaN(oldiqAvg))
            {
                this.CalcEngineOutputData["fofdmIQOffset"] = double.NaN;
                this.CalcEngineOutputData["fofdmIOffset"] = double.NaN;
                this.CalcEngineOutputData["fofdmQOffset"] = double.NaN;
            }
            else
            {
                double oldiqPow = Math.Pow(10.0, oldiqAvg / 10.0);
                double avgiqPow = (oldiqPow * (thisAvgCnt - 1) + iqAvg) / thisAvgCnt;
                this.CalcEngineOutputData["fofdmIQOffset"] = 10.0 * Math.Log10(avgiqPow);

                double oldiVal = oldiAvg;
                double avgiVal = (oldiVal * (thisAvgCnt - 1) + iAvg) / thisAvgCnt;
                this.CalcEngineOutputData["fofdmIOffset"] = avgiVal;

                double oldqVal = oldqAvg;
                double avgqVal = (oldqVal * (thisAvgCnt - 1) + qAvg) / thisAvgCnt;
                this.CalcEngineOutputData["fofdmQOffset"] = avgqVal;
            }

            double gainImb = (double)bebopOutputData["fofdmIQGainImb"];
            double oldGainImb = 0.0;
            if (thisAvgCnt > 1)
            {
                oldGainImb = (double)this.CalcEngineOutputData["fofdmIQGainImb"];
            }

            // Gain Imbalance averaging
            if (gainImb <= 0 || double.IsNaN(gainImb) || double.IsNaN(oldGainImb))
            {
                this.CalcEngineOutputData["fofdmIQGainImb"] = double.NaN;
            }
            else
            {
                // Gain imbalance uses the 20*log10 amplitude scale. For example, a stored 0 dB
                // becomes 1.0, averaged with a new 1.1 at count 2 gives 1.05, which is stored as
                // about 0.42 dB. A new value of zero or less gives NaN.
                double oldGainPow = Math.Pow(10.0, oldGainImb / 20.0);
                double avgPow = (oldGainPow * (thisAvgCnt - 1) + gainImb) / thisAvgCnt;
                this.CalcEngineOutputData["fofdmIQGainImb"] = 20.0 * Math.Log10(avgPow);
            }

            this.AveragingLinearSub("fofdmIQQuadErr", this.CalcEngineOutputData, bebopOutputData, thisAvgCnt);
            this.AveragingLinearSub("fofdmIQTimingSkew", this.CalcEngineOutputData, bebopOutputData, thisAvgCnt);

            // Measured Power
            double newPwr = INVALID_RESULT_VALUE;
            newPwr = (double)bebopOutputData["ltePowerInTimeDomain"];

            // Note conversion unit is dbm
            double maxPower = double.NaN;
            // This uses thisAvgCnt for both the first-pass test and the divisor, like the other
            // results.
            if (thisAvgCnt <= 1) /* first time */
            {
                // On a first pass a positive power is converted to dB and shifted by powOffs. A
                // power of zero or less, or NaN, leaves the result at NaN.
                if (newPwr > 0 && !double.IsNaN(newPwr))
                {
                    maxPower = (Math.Log10(newPwr) * 10) + powOffs;
                }
            }
            else
            {
                double oldVal = (double)this.CalcEngineOutputData["ltePowerInTimeDomain"];
                if ((newPwr > 0) && !double.IsNaN(newPwr) && !double.IsNaN(oldVal))
                {
                    // On later passes the stored dB value is turned back into linear power, the
                    // new linear power is scaled by 20, and the count-weighted mean is stored
                    // again in dB. No powOffs is added on this path.
                    double thisAvgpow = Math.Pow(10.0, (oldVal / 10.0));
                    newPwr = 20.0 * newPwr;

                    maxPower = ((thisAvgpow * (thisAvgCnt - 1)) + newPwr) / thisAvgCnt;

                    maxPower = (Math.Log10(maxPower) * 10);
                }
            }

            this.CalcEngineOutputData["ltePowerInTimeDomain"] = maxPower;

            // SA200-162 LTE IBE and SpecFlat
            int post_InBandEmissionPassFail = INVALID_RESULT_INTVALUE;
            double post_InBandEmissionMargin = double.NaN;
            int post_InBandEmissionSlot = INVALID_RESULT_INTVALUE;
            int post_InBandEmissionRB = INVALID_RESULT_INTVALUE;
            double post_InBandGeneralAvg = double.NaN;
            double post_InBandIqImageAvg = double.NaN;
            double post_InBandCarrierAvg = double.NaN;
            int post_SpectralFlatnessPassFail = INVALID_RESULT_INTVALUE;
            double post_SpectralFlatnessMargin = double.NaN;
            int post_SpectralFlatnessSlot = INVALID_RESULT_INTVALUE;
            int post_SpectralFlatnessSC = INVALID_RESULT_INTVALUE;
            int post_NumRbPerSlot = INVALID_RESULT_INTVALUE;
            double post_InBandAllocatedPwr = 0.0;
            double post_InBandAllocatedPwrAvg = 0.0;

            // Actual data can be gotten with correct case only
            if (isDL == false)
            {
                // Uplink measurment only
                // Note)
                // A warning of "Cannot convert native type to ArgumentReference" is recorded inside GS when this executed in DL case.

                // Get raw data from GS: This is an array whose dimension is the num of allocated RB. 
                // In case of SISO, 1 slot is 0.5ms. 2 slots are analyzed.
                ManagedVector pwrPerRB = bebopOutputData["lteInbandEmissionsPwrPerRBLayer0V"] as ManagedVector;
                ManagedVector pwrLimitPerRB = bebopOutputData["lteInbandEmissionsTestLimitPerRBLayer0V"] as ManagedVector;
                ManagedVector allochannelPerRB = bebopOutputData["lteChanTypePerRBLayer0V"] as ManagedVector;
                bool isPrachActive = (bool)(this.ParameterData["ltePRACHActive"]);

                // A missing key or a non-vector value leaves the reference null through the "as"
                // cast, so the calculation is skipped and the defaults above remain. The pass flag
                // becomes MeasureResult Pass or Fail, and the margin, slot and RB come back
                // through out parameters.
                if (pwrPerRB != null && pwrLimitPerRB != null && allochannelPerRB != null)
                {
                    // Calculation (RB per slot other than PRACH allocated and average power per RB other than PRACH allocated are given as ByRef)
                    bool isPassLte = BebopLteHandler.CalcInBandEmissionsResult(
                                                                            pwrPerRB,
                                                                            pwrLimitPerRB,
                                                                            allochannelPerRB,
                                                                            (int)(this.ParameterData["lteTransmissionBW"]),
                                                                            isPrachActive,
                                                                            true,
                                                                            (int)(this.ParameterData["lteMeasOffsetInSlots"]),
                                                                            (int)bebopOutputData["lteAnalysisStartSlotIdx"],
                                                                            out post_InBandEmissionMargin,
                                                                            out post_InBandEmissionSlot,
                                                                            out post_InBandEmissionRB);
                    post_InBandEmissionPassFail = (isPassLte == true) ? (int)MeasureResult.Pass : (int)MeasureResult.Fail;
                }

                ManagedVector pwrPerRBAve = bebopOutputData["lteAveInbandEmissionsPwrPerRBLayer0V"] as ManagedVector;
                ManagedVector pwrLimitPerRBAve = bebopOutputData["lteAveInbandEmissionsTestLimitPerRBLayer0V"] as ManagedVector;
                ManagedVector activenumPerRBAve = bebopOutputData["lteActiveNumPerRBLayer0V"] as ManagedVector;

                // This calculation fills the caller-owned LtePwrPerRbAvg and LtePwrMarginPerRbAvg
                // collections in place as well as its out values. Those same objects are published
                // later in this method.
                if (pwrPerRBAve != null && pwrLimitPerRBAve != null && activenumPerRBAve != null)
                {
                    // Calculation
                    BebopLteHandler.CalcInbandEmissionsExpandingResult(
                                                                        pwrPerRBAve,
                                                                        pwrLimitPerRBAve,
                                                                        activenumPerRBAve,
                                                                        (int)(this.ParameterData["lteTransmissionBW"]),
                                                                        out post_InBandAllocatedPwrAvg,
                                                                        out post_InBandAllocatedPwr,
                                                                        this.LtePwrPerRbAvg,
                                                                        this.LtePwrMarginPerRbAvg,
                                                                        out post_NumRbPerSlot,
                                                                        out post_InBandGeneralAvg,
                                                                        out post_InBandIqImageAvg,
                                                                        out post_InBandCarrierAvg);
                }

                // Spectral flatness and ripple are computed only when PRACH is inactive. With
                // PRACH active they keep their -999/NaN defaults.
                if (isPrachActive == false)
                {
                    ManagedVector eqFlatRbPerDivLimit = bebopOutputData["lteSpectrumFlatnessTestLimitV"] as ManagedVector;
                    Managed2DVector eqFlatFreq = bebopOutputData["lteEqFreqPerSlotV2D"] as Managed2DVector;

                    if (eqFlatFreq != null && eqFlatRbPerDivLimit != null)
                    {
                        bool ifSpecFlatPass = BebopLteHandler.CalcSpectrumFlatnessResult(
                                                                                        eqFlatFreq,
                                                                                        eqFlatRbPerDivLimit,
                                                                                        (int)(this.ParameterData["lteTransmissionBW"]),
                                                                                        (int)(this.ParameterData["lteMeasOffsetInSlots"]),
                                                                                        (int)bebopOutputData["lteAnalysisStartSlotIdx"],
                                                                                        out post_SpectralFlatnessMargin,
                                                                                        out post_SpectralFlatnessSlot,
                                                                                        out post_SpectralFlatnessSC);
                        post_SpectralFlatnessPassFail = (ifSpecFlatPass == true) ? (int)MeasureResult.Pass : (int)MeasureResult.Fail;
                    }

                    ManagedVector freqRipple = bebopOutputData["fofdmEqFreqV"] as ManagedVector;
                    ManagedVector equKFftAve = bebopOutputData["lteAveragedSpectrumRippleV"] as ManagedVector;

                    if (freqRipple != null && equKFftAve != null)
                    {
                        // This call writes into the three engine-owned collections passed to it,
                        // which are published below as references, not as copies.
                        BebopLteHandler.CalcSpectrumFlatnessRippleResult(
                                                                        freqRipple,
                                                                        equKFftAve,
                                                                        (int)(this.ParameterData["lteTransmissionBW"]),
                                                                        this.LteSpecFlatRippleResults,
                                                                        this.LteSpecFlatEqFreqResults,
                                                                        this.LteEqFreqPerSlotAvg);
                    }
                }
            }

            // Every post-processed key is written on every pass whatever the link direction, so
            // downstream readers always find the keys, carrying either real results or the
            // sentinel and NaN defaults.
            this.CalcEngineOutputData["InBandEmissionPassFail"] = post_InBandEmissionPassFail;
            this.CalcEngineOutputData["InBandEmissionMargin"] = post_InBandEmissionMargin;
            this.CalcEngineOutputData["InBandEmissionSlot"] = post_InBandEmissionSlot;
            this.CalcEngineOutputData["InBandEmissionRB"] = post_InBandEmissionRB;
            this.CalcEngineOutputData["SpectralFlatnessPassFail"] = post_SpectralFlatnessPassFail;
            this.CalcEngineOutputData["SpectralFlatnessMargin"] = post_SpectralFlatnessMargin;
            this.CalcEngineOutputData["SpectralFlatnessSlot"] = post_SpectralFlatnessSlot;
            this.CalcEngineOutputData["SpectralFlatnessSC"] = post_SpectralFlatnessSC;
            this.CalcEngineOutputData["InBandEmissionsMinPwrMarginIndexAvg"] = post_InBandAllocatedPwrAvg;
            this.CalcEngineOutputData["InBandEmissionsAllocatedRbpowerAvg"] = post_InBandAllocatedPwr;
            this.CalcEngineOutputData["InBandEmissionsPwrPerRbAvg"] = this.LtePwrPerRbAvg;
            this.CalcEngineOutputData["InBandEmissionsPwrMarginPerRbAvg"] = this.LtePwrMarginPerRbAvg;
            this.CalcEngineOutputData["InBandEmissionGeneralAvg"] = post_InBandGeneralAvg;
            this.CalcEngineOutputData["InBandEmissionIqImageAvg"] = post_InBandIqImageAvg;
            this.CalcEngineOutputData["InBandEmissionCarrierAvg"] = post_InBandCarrierAvg;
            this.CalcEngineOutputData["NumRbPerSlot"] = post_NumRbPerSlot;
            this.CalcEngineOutputData["SpectrumFlatnessRippleResults"] = this.LteSpecFlatRippleResults;
            this.CalcEngineOutputData["SpectrumFlatnessEqFreqResults"] = this.LteSpecFlatEqFreqResults;
            this.CalcEngineOutputData["SpectrumFlatnessEqFreqPerSlogAvg"] = this.LteEqFreqPerSlotAvg;
        }

        private void AveragingLinearSub(string key, Hashtable outputTable, Hashtable inputTable, int averageCount)
        {
            // The key is both the input key and the output key. The unboxing cast requires a
            // double to be stored under it.
            double newValue = (double)inputTable[key];
            this.AveragingLinearSub(key, outputTable, newValue, averageCount);
        }

        /// <summary>
        /// Keeps a running mean: ((old*(n-1))+new)/n. For example, an old value of 2.0 at n=3 with
        /// a new value of 5.0 gives (4+5)/3 = 3.0. On a first pass (n&lt;=1) the stored value is
        /// ignored. A sentinel or NaN new value, or a NaN stored value, writes NaN.
        /// </summary>
        private void AveragingLinearSub(string key, Hashtable outputTable, double newValue, int averageCount)
        {
            double resultAvg = double.NaN;

            if (averageCount <= 1)
            {
                if ((newValue != INVALID_RESULT_VALUE) && (!double.IsNaN(newValue)))
                {
                    resultAvg = newValue;
                }
            }
            else
            {
                double oldValue = (double)outputTable[key];
                if ((newValue != INVALID_RESULT_VALUE) && (!double.IsNaN(newValue)) && (!double.IsNaN(oldValue)))
                {
                    resultAvg = ((oldValue * (averageCount - 1)) + newValue) / averageCount;
                }
            }

            outputTable[key] = resultAvg;
        }

        /// <summary>
        /// Averages dB results in the linear power domain. The new value is shifted by powOffs, and
        /// the stored value is assumed to carry that offset already. For example, a stored 10 dBm
        /// (10 mW) and a new value giving 13 dBm (about 19.95 mW) average at n=2 to 14.98 mW, about
        /// 11.75 dBm.
        /// </summary>
        private void AveragingPowerSub(string key, Hashtable outputTable, Hashtable inputTable, double powOffs, int averageCount)
        {
            double resultAvg = double.NaN;
            double newValue = (double)inputTable[key];

            if (averageCount <= 1)
            {
                if ((newValue != INVALID_RESULT_VALUE) && (!double.IsNaN(newValue)))
                {
                    resultAvg = newValue + powOffs;
                }
            }
            else
            {
                double oldValue = (double)outputTable[key];
                if ((newValue != INVALID_RESULT_VALUE) && (!double.IsNaN(newValue)) && (!double.IsNaN(oldValue)))
                {
                    double thisAvgpow = Math.Pow(10.0, oldValue / 10.0);
                    double newPwr = Math.Pow(10.0, (newValue + powOffs) / 10.0);
                    resultAvg = ((thisAvgpow * (averageCount - 1)) + newPwr) / averageCount;

                    resultAvg = Math.Log10(resultAvg) * 10;
                }
            }

            outputTable[key] = resultAvg;
        }

        private int DoPostProcessCPLength(Hashtable bebopOutputData)
        {
            // The detected mode is shifted down by one before the range check. Anything outside
            // Normal..Extended becomes the integer sentinel, and its output is NaN. The caller
            // then treats the sentinel like normal CP.
            int postResCPlength = (int)bebopOutputData["lteDetCpLengthMode"] - 1;
            if ((postResCPlength < (int)LteCyclicPrefixLengthMode.Normal) || (postResCPlength > (int)LteCyclicPrefixLengthMode.Extended))
            {
                postResCPlength = INVALID_RESULT_INTVALUE;
                this.CalcEngineOutputData["lteDetCpLengthMode"] = double.NaN;
            }
            else
            {
                this.CalcEngineOutputData["lteDetCpLengthMode"] = postResCPlength;
            }

            return postResCPlength;
        }

        private int DoPostProcessSyncType(bool isDL)
        {
            // For downlink with the Rss sync type, the antenna port is mapped to Rs1, Rs2 or Rs4,
            // and any other port falls to Rs8. For uplink, or for another sync type, the
            // configured value is passed through unchanged.
            int postProcessSyncType = (int)this.ParameterData["lteSyncType"];

            if (isDL == true && postProcessSyncType == (int)LteSyncType.Rss)
            {
                switch ((int)this.ParameterData["lteAntennaPort"])
                {
                    case (int)SamplePropertyLteAntennaPort.Antenna1:
                        postProcessSyncType = (int)LteSyncType.Rs1;
                        break;
                    case (int)SamplePropertyLteAntennaPort.Antenna2:
                        postProcessSyncType = (int)LteSyncType.Rs2;
                        break;
                    case (int)SamplePropertyLteAntennaPort.Antenna4:
                        postProcessSyncType = (int)LteSyncType.Rs4;
                        break;
                    default:
                        postProcessSyncType = (int)LteSyncType.Rs8;
                        break;
                }
            }

            // The resolved sync type is published and also returned, because AverageResults
            // compares it with Psss to scale the subcarrier offset.
            this.CalcEngineOutputData["lteSyncType"] = postProcessSyncType;

            return postProcessSyncType;
        }

        /// <summary>
		/// Gets a cloned instance of this instance
		/// </summary>
		/// <returns>A cloned instance of this instance</returns>
		public override object Clone()
        {
            // The clone goes through the protected copy constructor, so it carries MaxRbIndex and
            // the timing settings along with whatever the base class copies.
            return new BebopCalcEngineLteTdd(this);
        }
    }
}
