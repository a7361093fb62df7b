/*
 * Turns one capture's NB-IoT demodulation results from a Bebop output table into averaged,
 * reportable values in the calc engine's output table. AverageResults works in four steps: it maps
 * the handler error code and a low sync correlation onto ErrorStatus, stores the pre-demod time
 * data, folds each scalar result into a running average, and then calls AverageResultsTraces. The
 * running averages go through the three averaging delegates the owner assigns, with n =
 * averageCount + 1 as the one-based capture count. Several results read back the previous call's
 * stored value as their earlier average, so the output table carries state from one capture to the
 * next. AverageResultsTraces publishes trace vectors held by the NB-IoT engine, in separate
 * downlink and uplink branches, followed by the pre-demod spectrum.
 */
using Agilent.SA.MAC.LteAdv;
using Bebop;
using System;
using System.Collections;
namespace Agilent.SA.MAC.Msr
{
    /// <summary>
    /// Holds no results of its own. Every output goes into CalcEngine.CalcEngineOutputData, and the
    /// averaging of plain scalars is left to the Action properties. AverageResults invokes those
    /// properties without null checks, so CalcEngine and all three delegates must be assigned
    /// before the first call.
    /// </summary>
    public class BebopCalcEngineNBIoTHelper
    {
        /// <summary>
        /// Integer sentinel for a result that could not be computed. AverageResults stores 0
        /// instead of it for the analysis start slot, and uses it as the default for the in-band
        /// emission integers when they are not produced.
        /// </summary>
        public const int INVALID_RESULT_INTVALUE = -999;
        /// <summary>
        /// Floating-point sentinel. Scalar inputs exactly equal to -999 become NaN outputs instead
        /// of being averaged. In AverageResultsTraces, a pre-demod point count of -999 triggers a
        /// recomputation from the measurement interval.
        /// </summary>
        public const double INVALID_RESULT_VALUE = -999;
        /// <summary>
        /// Engine whose output table, parameters, error status and timing values every method reads
        /// and writes. The earlier averages live in its output table, so swapping the engine
        /// between captures of one average run leaves the next call without the earlier values it
        /// reads back.
        /// </summary>
        public BebopCalcEngine CalcEngine { get; set; }
        /// <summary>
        /// Invoked with a key, the output table, the Bebop output table and the one-based count;
        /// the same key names the result in both tables. Its body is supplied by the owner.
        /// </summary>
        public Action<string, Hashtable, Hashtable, int> AveragingLinearWithHashtable { get; set; }
        /// <summary>
        /// Invoked with a key, a target table, a value the caller has already extracted or
        /// transformed, and the one-based count. It is used where the raw value needs work first,
        /// such as sync correlation scaled to percent or pre-demod start converted to seconds.
        /// </summary>
        public Action<string, Hashtable, double, int> AveragingLinearWithDouble { get; set; }
        /// <summary>
        /// Invoked for downlink power results with an extra dB offset: meanCorrectionDbm for RSTP,
        /// OSTP, RSRP and RSSI, and 0 for RSRQ.
        /// </summary>
        public Action<string, Hashtable, Hashtable, double, int> AveragingPowerDbm { get; set; }

        /// <summary>
        /// Stores only the engine; the three averaging delegates stay null until the owner sets
        /// them.
        /// </summary>
        public BebopCalcEngineNBIoTHelper(BebopCalcEngine ce)
        {
            CalcEngine = ce;
        }

        /// <summary>
        /// averageCount is the zero-based number of captures already averaged, and a negative value
        /// restarts every running average from this capture alone. Results are written to
        /// CalcEngine.CalcEngineOutputData. A scalar key that is unboxed directly from
        /// bebopOutputData must be present, because unboxing a missing entry throws.
        /// </summary>
        public void AverageResults(Hashtable bebopOutputData, int averageCount)
        {
            const double impedance = 50;
            // Converts a power in watts across the 50 ohm input into dBm. -10*log10(50) + 30 is
            // about 13.01 dB, so a linear 1e-3 reports as -30 + 13.01 = -16.99 dBm.
            double meanCorrectionDbm = -10 * Math.Log10(impedance) + 30;   // expected due to input impedance          
            Hashtable dataHashtable = CalcEngine.CalcEngineOutputData;
            // One-based capture count used by every average below. averageCount 0 gives n = 1,
            // which reports the instantaneous value; averageCount 4 gives n = 5, which weights the
            // new capture by 1/5 and the earlier average by 4/5.
            int n = averageCount + 1;
            if (n <= 0) { n = 1; } // if not running, set it to 1        

            ErrorStatusBits errorBit = ErrorStatusBits.NoError;
            // The handler's error code is the starting point, and a nonzero code takes priority
            // over the sync correlation test that follows.
            int bebopError = CalcEngine.BebopHandler.Error;
            double fofdmSyncCorr = (double)bebopOutputData["fofdmSyncCorr"];
            // A correlation below 0.4 becomes code 17 only when the handler reported no error. A
            // correlation of 0.35 with error 0 therefore yields SyncError, while the same
            // correlation with another code keeps that code.
            if (fofdmSyncCorr < 0.4)
            {
                if (0 == bebopError)
                    bebopError = 17;
            }
            // Code 0 maps to NoError and 17 to SyncError. Code 18 and every other code map to
            // DemodError.
            switch (bebopError)
            {
                case 0:
                    errorBit = ErrorStatusBits.NoError;
                    break;
                case 17:
                    errorBit = ErrorStatusBits.SyncError;
                    break;
                case 18:
                    // more_captures_needed - Possibly due to EVM Compensation filter. ignores this error.
                    // So falls to fofdm_demod_error.
                    goto default;
                default:
                    errorBit = ErrorStatusBits.DemodError;
                    break;
            }
            // ORed into the engine status, so bits already set there by other steps are kept.
            CalcEngine.ErrorStatus |= errorBit;
            // Only the NB-IoT engine type holds the captured time data and the aggregation flags.
            // Any other engine only republishes its raw time vector, and only when that trace is
            // active.
            if (CalcEngine is LteAdv.BebopCalcEngineNBIoT)
            {
                // With acquisition in the aggregated bandwidth, the method returns below for both
                // master and non-master engines. In that mode, none of the scalar results and none
                // of the traces from AverageResultsTraces are updated by this call, and only the
                // master publishes the time vector.
                LteAdv.BebopCalcEngineNBIoT ce = (LteAdv.BebopCalcEngineNBIoT)CalcEngine;
                //if it's optimized to acquire in aggregated BW, only the master stores the time data
                if (ce.AcqInAggregatedBW)
                {
                    if (ce.IsMaster)
                    {
                        // During recomputation, Data no longer holds a live capture. RawMainTimeV
                        // therefore keeps the time data of the last live capture and is
                        // republished unchanged.
                        if (!ce.InRecomputation)//live data
                        {
                            ce.RawMainTimeV.CopyFrom(ce.Data, 0, 0, ce.Data.Length);
                        }
                        dataHashtable["ltePreDemodTimeV"] = ce.RawMainTimeV;
                    }
                    return;
                }
                else
                {
                    // Same rule as the master path: live data is copied into RawMainTimeV, and a
                    // recomputation reuses the stored copy.
                    if (!ce.InRecomputation)//live data
                    {
                        ce.RawMainTimeV.CopyFrom(ce.Data, 0, 0, ce.Data.Length);
                    }
                    dataHashtable["ltePreDemodTimeV"] = ce.RawMainTimeV;
                }
            }
            else
            {
                // Published only when the raw main time trace is active and the vector exists;
                // otherwise the key keeps whatever it held before.
                if(CalcEngine.IsRawMainTimeActive && CalcEngine.RawMainTimeV != null)
                    dataHashtable["ltePreDemodTimeV"] = CalcEngine.RawMainTimeV;
            }
            ////////////// Save FOFDM results ////////////////////////
            double fofdmEVM = (double)bebopOutputData["fofdmEVM"];
            // EVM is averaged even when an error bit was set above; the error only marks
            // ErrorStatus and does not stop the averaging.
            AveragingLinearWithDouble("fofdmEVM", dataHashtable, fofdmEVM, n);

            // A link direction value of 1 selects the downlink branches. Uplink-only results, such
            // as in-band emission and the single-tone RU index, are produced only when it is not
            // 1.
            bool isDownlink = (int)this.CalcEngine.ParameterData["nbiotLinkDirection"] == 1;
            double fofdmEVMPk = (double)bebopOutputData["fofdmEVMPk"];
            // fofdmEVMPk is a peak hold, not an average. On the first capture the previous peak is
            // 0, so any non-negative first peak is stored.
            double fofdmEVMPkPrev = 0;
            if (n > 1)
                fofdmEVMPkPrev = (double)dataHashtable["fofdmEVMPk"];

            // One invalid or NaN peak makes the hold NaN. The next call reads that NaN back as the
            // previous peak, so the peak and both index keys stay NaN until n returns to 1.
            if (fofdmEVMPk == INVALID_RESULT_VALUE || double.IsNaN(fofdmEVMPk) || double.IsNaN(fofdmEVMPkPrev))
            {
                dataHashtable["fofdmEVMPk"] = double.NaN;
                dataHashtable["fofdmEVMPkIdx"] = double.NaN;
                dataHashtable["fofdmEVMSubcarPkIdx"] = double.NaN;
            }
            else
            {
                // The peak and its two indices change together, and only when the new peak is at
                // least the held one. For a held peak of 3.2 and a new one of 2.5 nothing is
                // written, so the earlier peak and its indices remain.
                if (fofdmEVMPkPrev <= fofdmEVMPk)
                {
                    dataHashtable["fofdmEVMPk"] = fofdmEVMPk;
                    dataHashtable["fofdmEVMPkIdx"] = (int)bebopOutputData["fofdmEVMPkIdx"];
                    // Offset subtracted from the engine's subcarrier index. It is 6 for downlink
                    // and for uplink in general, and 24 for uplink when subcarrier spacing mode is
                    // 0 or NPRACH is active.
                    int carrierStart = 6;
                    if (!isDownlink)
                    {
                        if ((int)this.CalcEngine.ParameterData["nbiotSubcarSpacingMode"] == 0 ||
                                        (bool)CalcEngine.ParameterData["nbiotNprachActive"])
                        {
                            carrierStart = 24;
                        }
                    }
                    // For example, a raw index of 30 with an offset of 24 is reported as 6.
                    int fofdmEVMSubcarPkIdx = (int)bebopOutputData["fofdmEVMSubcarPkIdx"] - carrierStart;
                    dataHashtable["fofdmEVMSubcarPkIdx"] = fofdmEVMSubcarPkIdx;
                }
            }

            // Data EVM and pilot EVM are averaged straight from the Bebop table under the same
            // keys.
            AveragingLinearWithHashtable("fofdmDataEVM", dataHashtable, bebopOutputData, n);
            AveragingLinearWithHashtable("fofdmPilotEVM", dataHashtable, bebopOutputData, n);

            // Starts as NaN. A non-positive or NaN new power, or a NaN earlier average, therefore
            // publishes NaN.
            double nRMPowerdBm = Double.NaN;
            double fofdmPowerInTimeDomain = (double)bebopOutputData["nbiotPowerInTimeDomain"];//Linear Watt,  proper averaging
            // Like the other results, this uses n: the first capture reports the instantaneous
            // power, and averaging starts from the second.
            if (n <= 1)
            {
                // First capture: the log of a positive linear power plus the impedance correction,
                // so 1e-3 reports as -16.99 dBm.
                if (fofdmPowerInTimeDomain > 0 && !double.IsNaN(fofdmPowerInTimeDomain))
                    nRMPowerdBm = (Math.Log10(fofdmPowerInTimeDomain) * 10 + meanCorrectionDbm);//Convert result from Linear Power to Log Power (dBm)
            }
            else
            {
                // The earlier average is read from ltePowerInTimeDomain, which the end of the
                // previous call copies from nbiotPowerInTimeDomain. It is therefore in dB and is
                // turned back into linear power before weighting.
                double fofdmPowerInTimeDomainPrev = (double)dataHashtable["ltePowerInTimeDomain"];
                if (fofdmPowerInTimeDomain > 0 && !double.IsNaN(fofdmPowerInTimeDomain) && !double.IsNaN(fofdmPowerInTimeDomainPrev))
                {
                    double fofdmPowerInTimeDomainInWatt = Math.Pow(10, fofdmPowerInTimeDomainPrev / 10.0);//ConvertLteResults does a 10xLog10
                    // The new linear sample is multiplied by 20 before it joins the weighted mean.
                    // The mean is then converted with 10*log10 alone, with no meanCorrectionDbm
                    // added.
                    fofdmPowerInTimeDomain = 20.0 * fofdmPowerInTimeDomain;
                    // This is a running mean with weights (n-1)/n and 1/n.
                    nRMPowerdBm = (fofdmPowerInTimeDomainInWatt * (n - 1) + fofdmPowerInTimeDomain) / n;
                    // For n = 2, a previous linear value of 0.01 and a scaled sample of 0.03 give
                    // a mean of 0.02, reported as 10*log10(0.02) = -16.99.
                    nRMPowerdBm = Math.Log10(nRMPowerdBm) * 10; //Convert Linear average to Log (dBm)
                }
            }
            // Stored even when NaN, and mirrored to ltePowerInTimeDomain further down for the next
            // call to read.
            dataHashtable["nbiotPowerInTimeDomain"] = nRMPowerdBm;

            if (isDownlink)
            {
                // Cell identity results are instantaneous, taken from this capture only and never
                // averaged.
                dataHashtable["nbiotDetNcellId"] = (int)bebopOutputData["nbiotDetNcellId"];
                // Group and sector are packed into one number as group + sector/10, so group 5
                // with sector 2 is reported as 5.2.
                dataHashtable["nbiotDetNCellIdGroup"] = ((int)bebopOutputData["nbiotDetNCellIdGroup"]) + ((int)bebopOutputData["nbiotDetNCellIdSector"]) / 10.0;
            }
            else
            {
                // No detected cell identity is produced for uplink, so both keys are NaN.
                dataHashtable["nbiotDetNcellId"] = double.NaN;
                dataHashtable["nbiotDetNCellIdGroup"] = double.NaN;
            }
            // Frequency error is averaged directly from the Bebop table.
            AveragingLinearWithHashtable("fofdmFreqErr", dataHashtable, bebopOutputData, n);

            // The stored value is read back here only so that a NaN from an earlier capture can
            // stop the averaging.
            double fofdmSyncCorrPrev = (n > 1) ? (double)dataHashtable["fofdmSyncCorr"] : 0;

            // An invalid or NaN correlation, or a NaN earlier value, stores NaN. That NaN is read
            // back on the next capture, so the result stays NaN for the rest of the run.
            if (fofdmSyncCorr == INVALID_RESULT_VALUE || double.IsNaN(fofdmSyncCorr) || double.IsNaN(fofdmSyncCorrPrev))
            {
                dataHashtable["fofdmSyncCorr"] = double.NaN;
            }
            else
            {
                // Averaged in percent, so a raw correlation of 0.92 enters the average as 92.
                AveragingLinearWithDouble("fofdmSyncCorr", dataHashtable, fofdmSyncCorr * 100.0, n); //scale to 100 % for reporting
            }

            // Common phase error and symbol clock error are averaged directly, like frequency
            // error.
            AveragingLinearWithHashtable("fofdmCPE", dataHashtable, bebopOutputData, n);
            AveragingLinearWithHashtable("fofdmSymClkErr", dataHashtable, bebopOutputData, n);
            double fofdmPreDemodStart = (double)bebopOutputData["fofdmPreDemodStart"];

            // An invalid or NaN start stores NaN without calling the averaging delegate.
            if (fofdmPreDemodStart == INVALID_RESULT_VALUE || double.IsNaN(fofdmPreDemodStart))
            {
                dataHashtable["fofdmPreDemodStart"] = double.NaN;
            }
            else
            {
                // Converts a sample index into seconds. Index 1000 with a 1e-7 s sample interval
                // and a 2e-6 s interpolator time gives 1e-4 - 2e-6 = 9.8e-5 s.
                fofdmPreDemodStart = fofdmPreDemodStart * CalcEngine.SampleInterval - CalcEngine.TriggerInterpolatorTime;
                // With a trigger source other than 0, CaptureMargin is also subtracted. In the
                // example, a margin of 1e-5 s leaves 8.8e-5 s.
                if (CalcEngine.TriggerSource != 0/*None*/)
                {
                    fofdmPreDemodStart -= CalcEngine.CaptureMargin;
                }

                AveragingLinearWithDouble("fofdmPreDemodStart", dataHashtable, fofdmPreDemodStart, n);
            }

            // DC Offset and I/Q Gain Imbalance report in a different (from E5630A) way
            double fofdmIQOffset = (double)bebopOutputData["fofdmIQOffset"];
            // The stored offset is in dB. On the first capture the 0 becomes 1 W after 10^(0/10),
            // but its weight n - 1 is zero, so it has no effect.
            double fofdmIQOffsetprev = (n > 1) ? (double)dataHashtable["fofdmIQOffset"] : 0;
            // A non-positive linear offset has no logarithm, so NaN is stored instead.
            if (fofdmIQOffset <= 0)
            {
                dataHashtable["fofdmIQOffset"] = double.NaN;
            }
            else
            {
                // Running mean in linear power, published in dB. A previous -20 dB is 0.01; with n
                // = 2 and a new 0.03, the mean is 0.02, stored as -16.99 dB.
                double fofdmIQOffsetPrevInWatt = Math.Pow(10, fofdmIQOffsetprev / 10.0);
                double loweavg = (fofdmIQOffsetPrevInWatt * (n - 1) + fofdmIQOffset) / n;
                dataHashtable["fofdmIQOffset"] = 10.0 * Math.Log10(loweavg);
            }

            double fofdmIQGainImb = (double)bebopOutputData["fofdmIQGainImb"];
            double fofdmIQGainImbprev = (n > 1) ? (double)dataHashtable["fofdmIQGainImb"] : 0;
            // Gain imbalance is handled as an amplitude ratio, so its dB conversions use 20
            // instead of 10. Non-positive or NaN values, or a NaN earlier value, store NaN.
            if (fofdmIQGainImb <= 0 || double.IsNaN(fofdmIQGainImb) || double.IsNaN(fofdmIQGainImbprev))
            {
                dataHashtable["fofdmIQGainImb"] = double.NaN;
            }
            else
            {
                // A previous 0.5 dB becomes 10^(0.5/20) = 1.0593. With n = 2 and a new ratio of
                // 1.0, the mean is 1.0296, stored as 20*log10 = 0.254 dB.
                double fofdmIQGainImbPrevInWatt = Math.Pow(10.0, fofdmIQGainImbprev / 20.0);
                double fofdmIQGainImbAvg = (fofdmIQGainImbPrevInWatt * (n - 1) + fofdmIQGainImb) / n;
                dataHashtable["fofdmIQGainImb"] = 20.0 * Math.Log10(fofdmIQGainImbAvg);
            }
            // quadrature and timing skew
            AveragingLinearWithHashtable("fofdmIQQuadErr", dataHashtable, bebopOutputData, n);
            // Quadrature error and timing skew take no dB conversion, so both go through the plain
            // linear delegate.
            AveragingLinearWithHashtable("fofdmIQTimingSkew", dataHashtable, bebopOutputData, n);

            // power measurement
            if (isDownlink)
            {
                // Downlink powers pass the impedance correction as their dB offset, the same 13.01
                // dB used for time-domain power.
                AveragingPowerDbm("nbiotRSTP", dataHashtable, bebopOutputData, meanCorrectionDbm, n);
                AveragingPowerDbm("nbiotOSTP", dataHashtable, bebopOutputData, meanCorrectionDbm, n);
                AveragingPowerDbm("nbiotRSRP", dataHashtable, bebopOutputData, meanCorrectionDbm, n);
                AveragingPowerDbm("nbiotRSSI", dataHashtable, bebopOutputData, meanCorrectionDbm, n);
                // RSRQ is a ratio of two powers, so it gets no impedance offset.
                AveragingPowerDbm("nbiotRSRQ", dataHashtable, bebopOutputData, 0, n);    //normal averages but in linear
            }
            else
            {
                // No reference-signal powers are produced for uplink, so all five keys are NaN.
                dataHashtable["nbiotRSTP"] = double.NaN;
                dataHashtable["nbiotOSTP"] = double.NaN;
                dataHashtable["nbiotRSRP"] = double.NaN;
                dataHashtable["nbiotRSSI"] = double.NaN;
                dataHashtable["nbiotRSRQ"] = double.NaN;
            }

            // Mirrors the NB-IoT results under LTE key names. The ltePowerInTimeDomain copy is
            // what the power average reads as its earlier value on the next call, so this copy
            // must stay after the power calculation.
            dataHashtable["lteDetCellId"] = dataHashtable["nbiotDetNcellId"];
            dataHashtable["lteDetCellIdGroup"] = dataHashtable["nbiotDetNCellIdGroup"];
            dataHashtable["ltePowerInTimeDomain"] = dataHashtable["nbiotPowerInTimeDomain"];
            dataHashtable["lteRSTP"] = dataHashtable["nbiotRSTP"];
            dataHashtable["lteOSTP"] = dataHashtable["nbiotOSTP"];
            dataHashtable["lteRSRP"] = dataHashtable["nbiotRSRP"];
            dataHashtable["lteRSSI"] = dataHashtable["nbiotRSSI"];
            dataHashtable["lteRSRQ"] = dataHashtable["nbiotRSRQ"];

            // The single-tone resource unit index is reported only for uplink with nbiotNumTones 0
            // or NPRACH active; every other case stores NaN.
            if (!isDownlink &&
                ((int)this.CalcEngine.ParameterData["nbiotNumTones"] == 0 ||
                    (bool)CalcEngine.ParameterData["nbiotNprachActive"]))
            {
                dataHashtable["nbiotSingleToneRUIndex"] = (int)bebopOutputData["nbiotSingleToneRUIndex"];
            }
            else
            {
                dataHashtable["nbiotSingleToneRUIndex"] = double.NaN;
            }

            // A missing key yields null and leaves the index at 0. The -999 sentinel is also
            // stored as 0, so this key never holds the sentinel.
            object analysisStartSlotIdxVar = bebopOutputData["nbiotanalysisStartSlotIdx"];
            int analysisStartSlotIdx = 0;
            if (analysisStartSlotIdxVar != null)
            {
                analysisStartSlotIdx = (int)analysisStartSlotIdxVar;
            }
            if (analysisStartSlotIdx != INVALID_RESULT_INTVALUE)
            {
                dataHashtable["nbiotanalysisStartSlotIdx"] = analysisStartSlotIdx;
            }
            else
            {
                dataHashtable["nbiotanalysisStartSlotIdx"] = 0;
            }
            // The LTE key mirrors the value that was just sanitized.
            dataHashtable["lteAnalysisStartSlotIdx"] = dataHashtable["nbiotanalysisStartSlotIdx"];

            // These defaults survive for downlink, or when a required vector is missing. The
            // integers stay at -999 and the doubles at NaN, except the allocated RB power and the
            // min-margin index, which default to 0.
            int inBandEmissionPassFail = INVALID_RESULT_INTVALUE;
            double inBandEmissionMargin = double.NaN;
            int inBandEmissionSlot = INVALID_RESULT_INTVALUE;
            int inBandEmissionRB = INVALID_RESULT_INTVALUE;
            double inBandEmissionGeneralAvg = double.NaN;
            double inBandEmissionIqImageAvg = double.NaN;
            double inBandEmissionCarrierAvg = double.NaN;
            int numRbPerSlot = INVALID_RESULT_INTVALUE;
            double nbiotAllocatedRbpowerAvg = 0;
            double avgMinPwrMarginRbIndex = 0;
            if (!isDownlink)
            {
                // In-band emission AKA RB EVM
                ManagedVector InBandEmissionv = bebopOutputData["nbiotInbandEmissionsPwrPerToneLayer0V"] as ManagedVector;
                ManagedVector InBandEmissionLimitv = bebopOutputData["nbiotInbandEmissionsTestLimitPerToneLayer0V"] as ManagedVector;
                ManagedVector InBandEmissionHasActiveV = bebopOutputData["nbiotChanTypePerToneLayer0V"] as ManagedVector;
                // All three per-tone vectors must be present. The as cast yields null for a
                // missing or differently typed entry, and that skips the pass/fail calculation.
                if (InBandEmissionv != null &&
                    InBandEmissionLimitv != null &&
                    InBandEmissionHasActiveV != null)
                {
                    // The carrier count passed to the handler is 48 when subcarrier spacing mode
                    // is 0 or NPRACH is active, and 12 otherwise.
                    int carrierCnt = ((int)this.CalcEngine.ParameterData["nbiotSubcarSpacingMode"] == 0 ||
                                    (bool)CalcEngine.ParameterData["nbiotNprachActive"]) ? 48 : 12;
                    bool passFail = BebopLteHandler.CalcInBandEmissionsResult(InBandEmissionv, InBandEmissionLimitv, InBandEmissionHasActiveV,
                        carrierCnt,
                        false,
                        false,
                        (int)this.CalcEngine.ParameterData["nbiotMeasOffsetInSlots"],
                        (int)bebopOutputData["nbiotanalysisStartSlotIdx"],
                        out inBandEmissionMargin,
                        out inBandEmissionSlot, out inBandEmissionRB);
                    // A pass is reported as 0 and a fail as 1; the -999 default remains when the
                    // calculation did not run.
                    inBandEmissionPassFail = passFail ? 0 : 1;
                }
                // The averaged emission result is independent of the pass/fail block above and
                // needs its own three vectors.
                ManagedVector InBandEmissionAvgv = bebopOutputData["nbiotAveInbandEmissionsPwrPerToneLayer0V"] as ManagedVector;
                ManagedVector InBandEmissionAvgLimitv = bebopOutputData["nbiotAveInbandEmissionsTestLimitPerToneLayer0V"] as ManagedVector;
                ManagedVector nbiotActiveNumAvgv = bebopOutputData["nbiotActiveNumPerToneLayer0V"] as ManagedVector;
                if (InBandEmissionAvgv != null &&
                    InBandEmissionAvgLimitv != null &&
                    nbiotActiveNumAvgv != null)
                {
                    int carrierCnt = ((int)this.CalcEngine.ParameterData["nbiotSubcarSpacingMode"] == 0 ||
                                    (bool)CalcEngine.ParameterData["nbiotNprachActive"]) ? 48 : 12;
                    // Besides filling its out values, this call receives the engine's per-RB
                    // average vectors, which are published below in whatever state the call leaves
                    // them.
                    BebopLteHandler.CalcInbandEmissionsExpandingResult(InBandEmissionAvgv, InBandEmissionAvgLimitv,
                        nbiotActiveNumAvgv, carrierCnt,
                        out avgMinPwrMarginRbIndex, out nbiotAllocatedRbpowerAvg,
                        CalcEngine.LtePwrPerRbAvg, CalcEngine.LtePwrMarginPerRbAvg, out numRbPerSlot,
                        out inBandEmissionGeneralAvg, out inBandEmissionIqImageAvg, out inBandEmissionCarrierAvg);
                }
            }
            // Every in-band emission key is written on each call, so a downlink capture replaces
            // earlier uplink values with the defaults.
            dataHashtable["InBandEmissionPassFail"] = inBandEmissionPassFail;
            dataHashtable["InBandEmissionMargin"] = inBandEmissionMargin;
            dataHashtable["InBandEmissionSlot"] = inBandEmissionSlot;
            dataHashtable["InBandEmissionRB"] = inBandEmissionRB;
            dataHashtable["InBandEmissionsMinPwrMarginIndexAvg"] = avgMinPwrMarginRbIndex;
            dataHashtable["InBandEmissionsAllocatedRbpowerAvg"] = nbiotAllocatedRbpowerAvg;
            dataHashtable["InBandEmissionsPwrPerRbAvg"] = CalcEngine.LtePwrPerRbAvg;
            dataHashtable["InBandEmissionsPwrMarginPerRbAvg"] = CalcEngine.LtePwrMarginPerRbAvg;
            dataHashtable["InBandEmissionGeneralAvg"] = inBandEmissionGeneralAvg;
            dataHashtable["InBandEmissionIqImageAvg"] = inBandEmissionIqImageAvg;
            dataHashtable["InBandEmissionCarrierAvg"] = inBandEmissionCarrierAvg;
            dataHashtable["NumRbPerSlot"] = numRbPerSlot;

            // Result processing for Time Domain plots
            AverageResultsTraces(bebopOutputData, n); // n = averageCount + 1;               
        }

        /// <summary>
        /// Publishes trace vectors held by the NB-IoT engine into its output table, one block per
        /// active display flag. Some vectors are averaged from bebopOutputData with
        /// avgCountOneBased, and others are copied or published as the engine holds them. Any other
        /// engine type gets nothing. Link direction is read from lteLinkDirection here, not from
        /// nbiotLinkDirection as in AverageResults.
        /// </summary>
        protected void AverageResultsTraces(Hashtable bebopOutputData, int avgCountOneBased)
        {
            LteAdv.BebopCalcEngineNBIoT ce = this.CalcEngine as LteAdv.BebopCalcEngineNBIoT;
            if (ce == null)
            {
                return;
            }

            bool isDownlink = ((int)ce.ParameterData["lteLinkDirection"] == 1);
            // The NPRACH flag selects 48 rather than 12 carriers per row in both error vector
            // blocks, and chooses the uplink I/Q trace keys.
            bool isPrachActive = ce.SafeGetParameterOutputData<bool>(ce.ParameterData, "nbiotNprachActive");
            ////////////////////////////////////////////////
            // Pre-Demod spectrum
            double preDemodStart = (double)bebopOutputData["fofdmPreDemodStart"];// in sample interval unit, pass to Bebop in same unit, thus no conversion
            double preDemodPts = (double)bebopOutputData["fofdmPreDemodPts"];
            // Only the exact sentinel triggers this. The point count is then derived from the
            // configured measurement interval in slots and symbols.
            if (preDemodPts == INVALID_RESULT_VALUE)
            {
                int slots = (int)ce.ParameterData["nbiotMeasIntInSlots"];
                int symbols = (int)ce.ParameterData["nbiotMeasIntInSymbols"];        // from Table 6.12-1 of LTE TS36.211 3GPP
                // Time duration for DL Symbols include CP
                double SymbolTimeDL = 0.5e-3;
                // Uplink with subcarrier spacing mode 0 uses 2.0e-3 s instead of 0.5e-3 s.
                if (!isDownlink && (int)ce.ParameterData["nbiotSubcarSpacingMode"] == 0)
                {
                    SymbolTimeDL = 2.0e-3;
                }
                // SymbolTimeUL is always one seventh of SymbolTimeDL.
                double SymbolTimeUL = SymbolTimeDL / 7.0;

                // For example, 2 slots and 3 symbols at 0.5e-3 s give 3*7.14e-5 + 2*0.5e-3 =
                // 1.214e-3 s. At a 1e-6 s sample interval that is about 1214 points.
                double interval = symbols * SymbolTimeUL + slots * SymbolTimeDL;
                preDemodPts = interval / ce.SampleInterval;
            }

            // An invalid start stores NaN for the averaged key and -CaptureMargin for the
            // instantaneous key. The point count is published in both cases.
            if (preDemodStart == INVALID_RESULT_VALUE || double.IsNaN(preDemodStart))
            {
                ce.CalcEngineOutputData["fofdmPreDemodStart"] = double.NaN;
                ce.CalcEngineOutputData["fofdmPreDemodStartInst"] = -1.0 * ce.CaptureMargin;
                ce.CalcEngineOutputData["fofdmPreDemodPts"] = preDemodPts;
            }
            else
            {
                // The instantaneous start is converted like the averaged one in AverageResults,
                // but CaptureMargin is not removed. The averaged key written there is left
                // untouched.
                preDemodStart = preDemodStart * ce.SampleInterval - ce.TriggerInterpolatorTime;
                ce.CalcEngineOutputData["fofdmPreDemodStartInst"] = preDemodStart;
                ce.CalcEngineOutputData["fofdmPreDemodPts"] = preDemodPts;
            }

            // The normalisation factor is copied as it is, with no averaging.
            ce.CalcEngineOutputData["fofdmNormFactor"] = bebopOutputData["fofdmNormFactor"];

            // Downlink branch. The uplink branch below repeats much of it, but uses different
            // keys, averages the per-user EVM instead of accumulating it, and adds the in-band
            // emission traces.
            if (isDownlink)
            {
                // AdjustChanType receives FofdmModFmtTemp, FofdmModFmt and the temp length.
                // FofdmModFmt is what the error vector RMS loops below test for nonzero entries,
                // so those loops use whatever it held last when this block is skipped.
                if (ce.IsChanTypeNeeded && bebopOutputData.ContainsKey("nbiotChanTypeLayer0V"))
                {
                    ce.AdjustChanType(ce.FofdmModFmtTemp, ce.FofdmModFmt, ce.FofdmModFmtTemp.Length, false, null);
                    ce.CalcEngineOutputData["nbiotChanTypeLayer0V"] = ce.FofdmModFmt;
                }
                // The key's presence in the Bebop table only gates publication. The vector
                // published is the engine's IqMeas, not the table's entry.
                if (ce.IsIqMeasTraceActive || ce.IsIqMeasTimeTraceActive)
                {
                    if (bebopOutputData.ContainsKey("nbiotMeasLayer0V"))
                    {
                        ce.CalcEngineOutputData["nbiotMeasLayer0V"] = ce.IqMeas;
                    }
                }
                if (ce.IsDerotatedIqMeasTraceActive || ce.IsDerotatedIqMeasTimeTraceActive)
                {
                    // Derotated I/Q Meas in Time does not follow the convention of Spec Trace like all other files. For this, no need
                    // to do Peak search trace data length adjustment
                    if (bebopOutputData.ContainsKey("nbiotMeasDeRotIdftLayer0V"))
                    {
                        // Same rule: a key in the table permits publishing the engine's
                        // DerotatedIqMeas.
                        ce.CalcEngineOutputData["nbiotMeasDeRotIdftLayer0V"] = ce.DerotatedIqMeas;
                    }
                }

                // Up to 672560 elements are copied into FofdmStatePos. A non-null array with fewer
                // than two elements leaves two zero entries. A null array leaves the previous
                // content, which is still published.
                if (ce.IsConstellationNeeded)
                {
                    if (bebopOutputData.ContainsKey("fofdmStatePosV"))
                    {
                        System.Array pos = (System.Array)((ManagedVector)bebopOutputData["fofdmStatePosV"]).Data;
                        if (pos != null && pos.Length > 1)
                        {
                            int length = Math.Min(pos.Length, 672560);
                            ce.FofdmStatePos.CopyFrom(pos, 0, 0, length);
                        }
                        else if (pos != null)
                        {
                            ce.FofdmStatePos.Resize(2);
                            ce.FofdmStatePos[0] = 0;
                            ce.FofdmStatePos[1] = 0;
                        }
                        ce.CalcEngineOutputData["fofdmStatePosV"] = ce.FofdmStatePos;
                    }

                    // The derotated state positions follow the same copy rule, gated by any
                    // derotated I/Q measurement or reference flag.
                    if (ce.IsDerotatedIqMeasTraceActive || ce.IsDerotatedIqMeasTimeTraceActive || ce.IsDerotatedIqRefTraceActive ||
                        ce.IsDerotatedIqRefTimeTraceActive)
                    {
                        if (bebopOutputData.ContainsKey("nbiotDerotatedStatePosV"))
                        {
                            System.Array pos = (System.Array)((ManagedVector)bebopOutputData["nbiotDerotatedStatePosV"]).Data;
                            if (pos != null && pos.Length > 1)
                            {
                                int length = Math.Min(pos.Length, 672560);
                                ce.NBIotDerotatedStatePos.CopyFrom(pos, 0, 0, length);
                            }
                            else if (pos != null)
                            {
                                ce.NBIotDerotatedStatePos.Resize(2);
                                ce.NBIotDerotatedStatePos[0] = 0;
                                ce.NBIotDerotatedStatePos[1] = 0;
                            }
                            ce.CalcEngineOutputData["nbiotDerotatedStatePosV"] = ce.NBIotDerotatedStatePos;
                        }
                    }
                }

                if (ce.IsIqRefTraceActive || ce.IsIqRefTimeTraceActive)
                {
                    if (bebopOutputData.ContainsKey("nbiotRefV"))
                    {
                        // Publishes the engine's IqRef when the table carries the reference key.
                        ce.CalcEngineOutputData["nbiotRefV"] = ce.IqRef;
                    }
                }
                if (ce.IsDerotatedIqRefTraceActive || ce.IsDerotatedIqRefTimeTraceActive)
                {
                    if (bebopOutputData.ContainsKey("nbiotRefDeRotIdftLayer0V"))
                    {
                        ce.CalcEngineOutputData["nbiotRefDeRotIdftLayer0V"] = ce.DerotatedIqRef;
                    }
                }

                // ErrorVectorV is multiplied by 100 in place on the engine's own vector, so the
                // published trace and both RMS traces below hold percent values.
                if (ce.IsErrorVectorSpectrumTraceActive || ce.IsErrorVectorTimeTraceActive ||
                    ce.IsRmsErrorVectorSpectrumTraceActive || ce.IsRmsErrorVectorTimeTraceActive)
                {
                    // Scale to percentage after Accumulator for the above Error Vector Spectrum Traces.
                    for (int i = 0; i < ce.ErrorVectorV.Length; i++)
                        ce.ErrorVectorV[i] *= (float)100.0;

                    ce.CalcEngineOutputData["fofdmErrVectV"] = ce.ErrorVectorV;

                    ////////////////////////////////////////////////

                    // Default is assumsing NBIoT - SC 15kHz
                    int numCarrier = 12;
                    // NPRACH active switches to 48 carriers per row.
                    if (isPrachActive)
                    {
                        numCarrier = 48;
                    }

                    // Each complex point occupies two adjacent entries, at 2k and 2k + 1, so
                    // numSlot counts half-rows. A length of 240 with 12 carriers gives numSlot 20,
                    // which is 10 rows of 12 points; this is why the loops run to numSlot / 2.
                    int numSym = numCarrier;
                    int numSlot = ce.ErrorVectorV.Length / numSym;
                    // For each carrier i, squared magnitudes are summed over every row j whose
                    // FofdmModFmt entry at i + j*numSym is nonzero, divided by that row count, and
                    // square-rooted. Two active rows with magnitudes 3 and 4 give sqrt((9 + 16) /
                    // 2) = 3.54, and a carrier with no active row reports 0.
                    if (ce.IsRmsErrorVectorSpectrumTraceActive)
                    {
                        ce.RmsErrorVectorSpectrumV.Resize(numCarrier);
                        for (int i = 0; i < numSym; i++)
                        {
                            double p = 0;
                            int numSlotWithActiveRb = 0;
                            for (int j = 0; j < numSlot / 2; j++)
                            {
                                if (ce.FofdmModFmt[i + j * numSym] != 0)
                                {
                                    p += ce.ErrorVectorV[2 * (i + j * numSym)] * ce.ErrorVectorV[2 * (i + j * numSym)] +
                                         ce.ErrorVectorV[2 * (i + j * numSym) + 1] * ce.ErrorVectorV[2 * (i + j * numSym) + 1];
                                    numSlotWithActiveRb++;
                                }
                            }
                            if (numSlotWithActiveRb == 0)
                            {
                                ce.RmsErrorVectorSpectrumV[i] = 0.0f;
                            }
                            else
                            {
                                ce.RmsErrorVectorSpectrumV[i] = (float)Math.Sqrt(p / numSlotWithActiveRb);
                            }
                        }
                        ce.CalcEngineOutputData["fofdmErrVectVSpectrumRms"] = ce.RmsErrorVectorSpectrumV;
                    }

                    // Time RMS applies the same rule per row, over that row's carriers, giving
                    // numSlot / 2 values.
                    if (ce.IsRmsErrorVectorTimeTraceActive)
                    {
                        ce.RmsErrorVectorTimeV.Resize(numSlot / 2);
                        for (int i = 0; i < numSlot / 2; i++)
                        {
                            double p = 0;
                            int numSymWithActiveRb = 0;
                            for (int j = 0; j < numSym; j++)
                            {
                                if (ce.FofdmModFmt[i * numSym + j] != 0)
                                {
                                    p += ce.ErrorVectorV[2 * (i * numSym + j)] * ce.ErrorVectorV[2 * (i * numSym + j)] +
                                         ce.ErrorVectorV[2 * (i * numSym + j) + 1] * ce.ErrorVectorV[2 * (i * numSym + j) + 1];
                                    numSymWithActiveRb++;
                                }
                            }
                            if (numSymWithActiveRb == 0)
                            {
                                ce.RmsErrorVectorTimeV[i] = 0.0f;
                            }
                            else
                            {
                                ce.RmsErrorVectorTimeV[i] = (float)Math.Sqrt(p / numSymWithActiveRb);
                            }
                        }
                        ce.CalcEngineOutputData["fofdmErrVectVTimeRms"] = ce.RmsErrorVectorTimeV;
                    }
                }

                // The per-user modulation format is copied, and the RB count and EVM per user are
                // accumulated with AccumulateVector. Then each downlink channel's EVM and power
                // are averaged and its RB count is accumulated with AccumulateSub.
                if (ce.IsFrameSummaryTraceActive)
                {
                    if (bebopOutputData.ContainsKey("nbiotModFormatPerUserV"))
                    {
                        System.Array modPerUser = (System.Array)((ManagedVector)bebopOutputData["nbiotModFormatPerUserV"]).Data;
                        ce.ModFormatPerUserV.CopyFrom(modPerUser, 0, 0, modPerUser.Length);
                        ce.CalcEngineOutputData["nbiotModFormatPerUserV"] = ce.ModFormatPerUserV;
                    }

                    if (bebopOutputData.ContainsKey("nbiotNumRbPerUserV"))
                    {
                        System.Array numRbPerUser = (System.Array)((ManagedVector)bebopOutputData["nbiotNumRbPerUserV"]).Data;
                        ce.AccumulateVector(avgCountOneBased, numRbPerUser, ce.NumRbPerUserV);
                        ce.CalcEngineOutputData["nbiotNumRbPerUserV"] = ce.NumRbPerUserV;
                    }

                    if (bebopOutputData.ContainsKey("nbiotEvmPerUserV"))
                    {
                        System.Array evmPerUser = (System.Array)((ManagedVector)bebopOutputData["nbiotEvmPerUserV"]).Data;
                        ce.AccumulateVector(avgCountOneBased, evmPerUser, ce.EvmPerUserV);
                        ce.CalcEngineOutputData["nbiotEvmPerUserV"] = ce.EvmPerUserV;
                    }

                    // others

                    double numEvm = (double)bebopOutputData["nbiotNpssEVM"];
                    // These scalar keys are unboxed without a check, so they must be in the Bebop
                    // table whenever the frame summary is active.
                    AveragingLinearWithDouble("nbiotNpssEVM", ce.CalcEngineOutputData, numEvm, avgCountOneBased);
                    double numPower = (double)bebopOutputData["nbiotNpssPower"];
                    AveragingLinearWithDouble("nbiotNpssPower", ce.CalcEngineOutputData, numPower, avgCountOneBased);
                    ce.AccumulateSub("nbiotPSCHNumRb", ce.CalcEngineOutputData, bebopOutputData, avgCountOneBased);

                    numEvm = (double)bebopOutputData["nbiotNsssEVM"];
                    AveragingLinearWithDouble("nbiotNsssEVM", ce.CalcEngineOutputData, numEvm, avgCountOneBased);
                    numPower = (double)bebopOutputData["nbiotNsssPower"];
                    AveragingLinearWithDouble("nbiotNsssPower", ce.CalcEngineOutputData, numPower, avgCountOneBased);
                    ce.AccumulateSub("nbiotSSCHNumRb", ce.CalcEngineOutputData, bebopOutputData, avgCountOneBased);

                    numEvm = (double)bebopOutputData["nbiotNpbchEVM"];
                    AveragingLinearWithDouble("nbiotNpbchEVM", ce.CalcEngineOutputData, numEvm, avgCountOneBased);
                    numPower = (double)bebopOutputData["nbiotNpbchPower"];
                    AveragingLinearWithDouble("nbiotNpbchPower", ce.CalcEngineOutputData, numPower, avgCountOneBased);
                    ce.AccumulateSub("nbiotPBCHNumRb", ce.CalcEngineOutputData, bebopOutputData, avgCountOneBased);

                    numEvm = (double)bebopOutputData["nbiotNpdcchEVM"];
                    AveragingLinearWithDouble("nbiotNpdcchEVM", ce.CalcEngineOutputData, numEvm, avgCountOneBased);
                    numPower = (double)bebopOutputData["nbiotNpdcchPower"];
                    AveragingLinearWithDouble("nbiotNpdcchPower", ce.CalcEngineOutputData, numPower, avgCountOneBased);
                    ce.AccumulateSub("nbiotPXCCHNumRb", ce.CalcEngineOutputData, bebopOutputData, avgCountOneBased);

                    numEvm = (double)bebopOutputData["nbiotInactiveEVM"];
                    AveragingLinearWithDouble("nbiotInactiveEVM", ce.CalcEngineOutputData, numEvm, avgCountOneBased);

                    numPower = (double)bebopOutputData["nbiotRSPower"];
                    AveragingLinearWithDouble("nbiotRSPower", ce.CalcEngineOutputData, numPower, avgCountOneBased);
                    numPower = (double)bebopOutputData["nbiotRefPower"];
                    AveragingLinearWithDouble("nbiotRefPower", ce.CalcEngineOutputData, numPower, avgCountOneBased);
                    ce.AccumulateSub("nbiotRSNumRb", ce.CalcEngineOutputData, bebopOutputData, avgCountOneBased);
                }

                // Per-user power is also needed when auto-to-manual vectors are cached, so it is
                // gated separately from the frame summary.
                if (ce.IsFrameSummaryTraceActive || ce.IsCopyAutoToManualVectorsCached)
                {
                    if (bebopOutputData.ContainsKey("nbiotPowerPerUserV"))
                    {
                        System.Array power = (System.Array)((ManagedVector)bebopOutputData["nbiotPowerPerUserV"]).Data;
                        ce.AverageVectorLinear(avgCountOneBased, power, ce.PowerPerUserV, 50, float.NaN);
                        ce.CalcEngineOutputData["nbiotPowerPerUserV"] = ce.PowerPerUserV;
                    }
                }

                if (ce.IsDLRbErrorMagSpectrum1Active ||
                    ce.IsDLRbErrorMagTime1Active ||
                    ce.IsDLRbErrorPowerSpectrum1Active ||
                    ce.IsDLRbErrorPowerTime1Active)
                {
                    ce.AdjustChanType(ce.ChanTypePerRBLayer0VTemp, ce.ChanTypePerRBLayer0V, ce.ChanTypePerRBLayer0VTemp.Length, false, null);
                    ce.CalcEngineOutputData["nbiotChanTypePerRBLayer0V"] = ce.ChanTypePerRBLayer0V;   // Type ESV    
                    // When the frame summary block has already averaged RS and reference power in
                    // this call, they are skipped here, so the same key is not averaged twice with
                    // one count.
                    if (!ce.IsFrameSummaryTraceActive)
                    {
                        double numRsPower = (double)bebopOutputData["nbiotRSPower"];
                        AveragingLinearWithDouble("nbiotRSPower", ce.CalcEngineOutputData, numRsPower, avgCountOneBased);
                        numRsPower = (double)bebopOutputData["nbiotRefPower"];
                        AveragingLinearWithDouble("nbiotRefPower", ce.CalcEngineOutputData, numRsPower, avgCountOneBased);
                    }
                }

                if (ce.IsDLRbErrorMagSpectrum1Active ||
                    ce.IsDLRbErrorMagTime1Active)
                {
                    // ReplaceInvalidResultWithDefaultValue is applied with 0, in place on the
                    // engine's vector, before the vector is published.
                    ce.ReplaceInvalidResultWithDefaultValue(ce.RbErrorMagV, 0);
                    ce.CalcEngineOutputData["nbiotEvmPerRbV"] = ce.RbErrorMagV;   // Type ETv
                }

                if (ce.IsDLRbErrorPowerSpectrum1Active ||
                    ce.IsDLRbErrorPowerTime1Active)
                {
                    ce.ReplaceInvalidResultWithDefaultValue(ce.PwrPerRBLayer0V, 0);
                    ce.CalcEngineOutputData["nbiotPowerPerRbV"] = ce.PwrPerRBLayer0V;// Type PTv
                }
                // For MIMO
                if (ce.IsMimoInfoTableActive || ce.IsMimoEqChFreqRespActive || ce.IsMimoEqChFreqRespDiffActive || ce.IsMimoEqImplsRespActive || ce.IsMimoCTEActive)
                {
                    // The inactive-path flag and the detected antennas are published for every
                    // MIMO view flag, not only for the info table.
                    if (bebopOutputData.ContainsKey("nbiotIncludeInactivePaths"))
                    {
                        ce.NBIoTIncludeInactivePaths = (bool)bebopOutputData["nbiotIncludeInactivePaths"];
                        ce.CalcEngineOutputData["nbiotIncludeInactivePaths"] = ce.NBIoTIncludeInactivePaths;
                    }

                    if (bebopOutputData.ContainsKey("nbiotDetAntennaV"))
                    {
                        System.Array detAntenna = (System.Array)((ManagedVector)bebopOutputData["nbiotDetAntennaV"]).Data;
                        // Detected antennas are averaged with a count of 1, while every
                        // per-antenna vector below uses avgCountOneBased.
                        ce.AverageVectorLinear(1, detAntenna, ce.DetAntennaV, int.MaxValue, float.NaN);
                        ce.CalcEngineOutputData["nbiotDetAntennaV"] = ce.DetAntennaV;//Type DAv
                    }
                }
                if (ce.IsMimoInfoTableActive)
                {
                    if (bebopOutputData.ContainsKey("lteReportEvmInDb"))
                    {
                        ce.ReportEvmInDb = (bool)bebopOutputData["lteReportEvmInDb"];
                        ce.CalcEngineOutputData["lteReportEvmInDb"] = ce.ReportEvmInDb;
                    }
                    if (bebopOutputData.ContainsKey("nbiotPowerPerAntennaV"))
                    {
                        System.Array powerPerAntenna = (System.Array)((ManagedVector)bebopOutputData["nbiotPowerPerAntennaV"]).Data;
                        ce.AverageVectorLinear(avgCountOneBased, powerPerAntenna, ce.PowerPerAntennaV, int.MaxValue, float.NaN);
                        ce.CalcEngineOutputData["nbiotPowerPerAntennaV"] = ce.PowerPerAntennaV;//Type PAv
                    }
                    if (bebopOutputData.ContainsKey("nbiotTimingOffsetPerAntennaV"))
                    {
                        System.Array timingOffsetPerAntenna = (System.Array)((ManagedVector)bebopOutputData["nbiotTimingOffsetPerAntennaV"]).Data;
                        ce.AverageVectorLinear(avgCountOneBased, timingOffsetPerAntenna, ce.TimingOffsetPerAntennaV, int.MaxValue, float.NaN);
                        ce.CalcEngineOutputData["nbiotTimingOffsetPerAntennaV"] = ce.TimingOffsetPerAntennaV;//Type TAv
                    }
                    if (bebopOutputData.ContainsKey("nbiotPhaseOffsetPerAntennaV"))
                    {
                        System.Array phaseOffsetPerAntenna = (System.Array)((ManagedVector)bebopOutputData["nbiotPhaseOffsetPerAntennaV"]).Data;
                        ce.AverageVectorLinear(avgCountOneBased, phaseOffsetPerAntenna, ce.PhaseOffsetPerAntennaV, int.MaxValue, float.NaN);
                        ce.CalcEngineOutputData["nbiotPhaseOffsetPerAntennaV"] = ce.PhaseOffsetPerAntennaV;//Type TAv
                    }
                    if (bebopOutputData.ContainsKey("nbiotFreqOffsetPerAntennaV"))
                    {
                        System.Array freqOffsetPerAntenna = (System.Array)((ManagedVector)bebopOutputData["nbiotFreqOffsetPerAntennaV"]).Data;
                        ce.AverageVectorLinear(avgCountOneBased, freqOffsetPerAntenna, ce.FreqOffsetPerAntennaV, int.MaxValue, float.NaN);
                        ce.CalcEngineOutputData["nbiotFreqOffsetPerAntennaV"] = ce.FreqOffsetPerAntennaV;//Type FAv
                    }
                    if (bebopOutputData.ContainsKey("nbiotSymClkOffsetPerAntennaV"))
                    {
                        System.Array symClkOffsetPerAntenna = (System.Array)((ManagedVector)bebopOutputData["nbiotSymClkOffsetPerAntennaV"]).Data;
                        ce.AverageVectorLinear(avgCountOneBased, symClkOffsetPerAntenna, ce.SymClkOffsetPerAntennaV, int.MaxValue, float.NaN);
                        ce.CalcEngineOutputData["nbiotSymClkOffsetPerAntennaV"] = ce.SymClkOffsetPerAntennaV;//Type CAv
                    }
                    if (bebopOutputData.ContainsKey("nbiotRSEvmPerAntennaV"))
                    {
                        System.Array rsEvmPerAntenna = (System.Array)((ManagedVector)bebopOutputData["nbiotRSEvmPerAntennaV"]).Data;
                        ce.AverageVectorLinear(avgCountOneBased, rsEvmPerAntenna, ce.RSEvmPerAntennaV, int.MaxValue, float.NaN);
                        ce.CalcEngineOutputData["nbiotRSEvmPerAntennaV"] = ce.RSEvmPerAntennaV;//Type RERv
                    }
                    if (bebopOutputData.ContainsKey("nbiotCpePerAntennaV"))
                    {
                        System.Array cpePerAntenna = (System.Array)((ManagedVector)bebopOutputData["nbiotCpePerAntennaV"]).Data;
                        ce.AverageVectorLinear(avgCountOneBased, cpePerAntenna, ce.CpePerAntennaV, int.MaxValue, float.NaN);
                        ce.CalcEngineOutputData["nbiotCpePerAntennaV"] = ce.CpePerAntennaV;//Type CPEv
                    }
                }

                if (ce.IsMimoEqChFreqRespActive)
                {
                    // Taken straight from the table's Managed2DVector, which must be present when
                    // this flag is set.
                    Array tempdata = (Array)((Managed2DVector)bebopOutputData["nbiotChanEstPerAntennaV2D"]).Data;
                    ce.AverageVectorLinear(avgCountOneBased, tempdata, ce.ChanEstPerAntennaV2D, int.MaxValue, float.NaN);
                    ce.CalcEngineOutputData["nbiotChanEstPerAntennaV2D"] = ce.ChanEstPerAntennaV2D;//Type CEv

                    // The colour vector is only resized to half the averaged length; nothing here
                    // fills it.
                    ce.ChanEstPerAntennaV2DColor.Resize(ce.ChanEstPerAntennaV2D.Length / 2);
                    ce.CalcEngineOutputData["nbiotChanEstPerAntennaV2DColor"] = ce.ChanEstPerAntennaV2DColor;// Type CEV (Color)
                }

                if (ce.IsMimoEqChFreqRespDiffActive)
                {
                    Array tempdata = (Array)((Managed2DVector)bebopOutputData["nbiotChanEstDiffPerAntennaV2D"]).Data;
                    ce.AverageVectorLinear(avgCountOneBased, tempdata, ce.ChanEstDiffPerAntennaV2D, int.MaxValue, float.NaN);
                    ce.CalcEngineOutputData["nbiotChanEstDiffPerAntennaV2D"] = ce.ChanEstDiffPerAntennaV2D;//Type CDDv

                    ce.ChanEstDiffPerAntennaV2DColor.Resize(ce.ChanEstDiffPerAntennaV2D.Length / 2);
                    ce.CalcEngineOutputData["nbiotChanEstDiffPerAntennaV2DColor"] = ce.ChanEstDiffPerAntennaV2DColor;//Type CDDV (Color) 
                }
                if (ce.IsMimoEqImplsRespActive)
                {
                    // The impulse response averages the engine's instantaneous vector, copied with
                    // ToArray, rather than an entry from the Bebop table.
                    Array tempdata = ce.ChanEstImpPerAntennaInstV2D.ToArray();
                    ce.AverageVectorLinear(avgCountOneBased, tempdata, ce.ChanEstImpPerAntennaV2D, int.MaxValue, float.NaN);
                    ce.CalcEngineOutputData["nbiotChanEstImpPerAntennaV2D"] = ce.ChanEstImpPerAntennaV2D;//Type CIv

                    ce.ChanEstImpPerAntennaV2DColor.Resize(ce.ChanEstImpPerAntennaV2D.Length / 2);
                    ce.CalcEngineOutputData["nbiotChanEstImpPerAntennaV2DColor"] = ce.ChanEstImpPerAntennaV2DColor;//Type CIDV (Color) 
                }
                if (ce.IsMimoCTEActive)
                {
                    Array tempdata = (Array)((Managed2DVector)bebopOutputData["nbiotCpePerAntennaV2D"]).Data;
                    ce.AverageVectorLinear(avgCountOneBased, tempdata, ce.CpePerAntennaV2D, int.MaxValue, float.NaN);
                    ce.CalcEngineOutputData["nbiotCpePerAntennaV2D"] = ce.CpePerAntennaV2D;//Type CPV
                    ce.CpePerAntennaV2DColor.Resize(ce.CpePerAntennaV2D.Length / 2);
                    ce.CalcEngineOutputData["nbiotCpePerAntennaV2DColor"] = ce.CpePerAntennaV2DColor;//Type CPV (Color)
                }
            }
            else
            {
                // Uplink branch; the channel type handling matches downlink, and FofdmModFmt again
                // drives the RMS loops.
                if (ce.IsChanTypeNeeded && bebopOutputData.ContainsKey("nbiotChanTypeLayer0V"))
                {
                    ce.AdjustChanType(ce.FofdmModFmtTemp, ce.FofdmModFmt, ce.FofdmModFmtTemp.Length, false, null);
                    ce.CalcEngineOutputData["nbiotChanTypeLayer0V"] = ce.FofdmModFmt;
                }

                if (ce.IsIqMeasTraceActive || ce.IsIqMeasTimeTraceActive)
                {
                    // With NPRACH active the measurement trace key is nbiotMeasLayer0V; otherwise
                    // it is nbiotMeasIdftLayer0V. IqMeas is published under whichever key is
                    // chosen.
                    string IqMeasTraceName = isPrachActive ? "nbiotMeasLayer0V" : "nbiotMeasIdftLayer0V";
                    if (bebopOutputData.ContainsKey(IqMeasTraceName))
                    {
                        ce.CalcEngineOutputData[IqMeasTraceName] = ce.IqMeas;
                    }
                }
                if (ce.IsIqRefTraceActive || ce.IsIqRefTimeTraceActive)
                {
                    // The reference trace key follows the same NPRACH choice. It is published
                    // without checking the Bebop table for the key.
                    string IqRefTraceName = isPrachActive ? "nbiotRefV" : "nbiotRefIdftLayer0V";
                    ce.CalcEngineOutputData[IqRefTraceName] = ce.IqRef;
                }
                if (ce.IsDerotatedIqMeasTraceActive || ce.IsDerotatedIqMeasTimeTraceActive)
                {
                    // Derotated I/Q Meas in Time does not follow the convention of Spec Trace like all other files. For this, no need
                    // to do Peak search trace data length adjustment
                    string IqMeasTraceName = "nbiotMeasDeRotIdftLayer0V";
                    if (bebopOutputData.ContainsKey(IqMeasTraceName))
                    {
                        ce.CalcEngineOutputData[IqMeasTraceName] = ce.DerotatedIqMeas;
                    }
                }

                if (ce.IsDerotatedIqRefTraceActive || ce.IsDerotatedIqRefTimeTraceActive)
                {
                    // Derotated I/Q Ref in Time does not follow the convention of Spec Trace like all other files. For this, no need
                    // to do Peak search trace data length adjustment
                    string IqRefTraceName = "nbiotRefDeRotIdftLayer0V";
                    // Published without a key check, unlike the derotated measurement trace just
                    // above.
                    ce.CalcEngineOutputData[IqRefTraceName] = ce.DerotatedIqRef;
                }

                // Constellation handling copies the same way as downlink, including the 672560 cap
                // and the two zero entries for short arrays.
                if (ce.IsConstellationNeeded)
                {
                    if (bebopOutputData.ContainsKey("fofdmStatePosV"))
                    {
                        System.Array pos = (System.Array)((ManagedVector)bebopOutputData["fofdmStatePosV"]).Data;
                        if (pos != null && pos.Length > 1)
                        {
                            int length = Math.Min(pos.Length, 672560);
                            ce.FofdmStatePos.CopyFrom(pos, 0, 0, length);
                        }
                        else if (pos != null)
                        {
                            ce.FofdmStatePos.Resize(2);
                            ce.FofdmStatePos[0] = 0;
                            ce.FofdmStatePos[1] = 0;
                        }
                        ce.CalcEngineOutputData["fofdmStatePosV"] = ce.FofdmStatePos;
                    }

                    if (ce.IsDerotatedIqMeasTraceActive || ce.IsDerotatedIqMeasTimeTraceActive || ce.IsDerotatedIqRefTraceActive ||
                        ce.IsDerotatedIqRefTimeTraceActive)
                    {
                        if (bebopOutputData.ContainsKey("nbiotDerotatedStatePosV"))
                        {
                            System.Array pos = (System.Array)((ManagedVector)bebopOutputData["nbiotDerotatedStatePosV"]).Data;
                            if (pos != null && pos.Length > 1)
                            {
                                int length = Math.Min(pos.Length, 672560);
                                ce.NBIotDerotatedStatePos.CopyFrom(pos, 0, 0, length);
                            }
                            else if (pos != null)
                            {
                                ce.NBIotDerotatedStatePos.Resize(2);
                                ce.NBIotDerotatedStatePos[0] = 0;
                                ce.NBIotDerotatedStatePos[1] = 0;
                            }
                            ce.CalcEngineOutputData["nbiotDerotatedStatePosV"] = ce.NBIotDerotatedStatePos;
                        }
                    }
                }

                // The frequency-domain I/Q traces share keys with the NPRACH time traces above.
                // Because they are written later, they are what remains when both write the same
                // key.
                if (ce.IsIqFreqMeasTraceActive)
                {
                    ce.CalcEngineOutputData["nbiotMeasLayer0V"] = ce.IqFreqMeas;
                }
                if (ce.IsIqFreqRefTraceActive)
                {
                    ce.CalcEngineOutputData["nbiotRefV"] = ce.IqFreqRef;
                }

                if (ce.IsErrorVectorSpectrumTraceActive || ce.IsErrorVectorTimeTraceActive ||
                    ce.IsRmsErrorVectorSpectrumTraceActive || ce.IsRmsErrorVectorTimeTraceActive)
                {
                    // Uplink scales by 100 only when the Bebop table holds fofdmErrVectV. The RMS
                    // block below runs whenever a flag is set and reads ErrorVectorV either way.
                    if (bebopOutputData.ContainsKey("fofdmErrVectV"))
                    {
                        // Scale to percentage after Accumulator for the above Error Vector Spectrum Traces.
                        for (int i = 0; i < ce.ErrorVectorV.Length; i++)
                            ce.ErrorVectorV[i] *= (float)100.0;

                        ce.CalcEngineOutputData["fofdmErrVectV"] = ce.ErrorVectorV;
                    }
                }

                if (ce.IsErrorVectorSpectrumTraceActive || ce.IsErrorVectorTimeTraceActive ||
                    ce.IsRmsErrorVectorSpectrumTraceActive || ce.IsRmsErrorVectorTimeTraceActive)
                {

                    // Same carrier count, row layout and RMS rules as the downlink block.
                    int numCarrier = 12;
                    if (isPrachActive)
                    {
                        numCarrier = 48;
                    }

                    int numSym = numCarrier;
                    int numSlot = ce.ErrorVectorV.Length / numSym;
                    if (ce.IsRmsErrorVectorSpectrumTraceActive)
                    {
                        ce.RmsErrorVectorSpectrumV.Resize(numCarrier);
                        for (int i = 0; i < numSym; i++)
                        {
                            double p = 0;
                            int numSlotWithActiveRb = 0;
                            for (int j = 0; j < numSlot / 2; j++)
                            {
                                if (ce.FofdmModFmt[i + j * numSym] != 0)
                                {
                                    p += ce.ErrorVectorV[2 * (i + j * numSym)] * ce.ErrorVectorV[2 * (i + j * numSym)] +
                                         ce.ErrorVectorV[2 * (i + j * numSym) + 1] * ce.ErrorVectorV[2 * (i + j * numSym) + 1];
                                    numSlotWithActiveRb++;
                                }
                            }
                            if (numSlotWithActiveRb == 0)
                            {
                                ce.RmsErrorVectorSpectrumV[i] = 0.0f;
                            }
                            else
                            {
                                ce.RmsErrorVectorSpectrumV[i] = (float)Math.Sqrt(p / numSlotWithActiveRb);
                            }
                        }
                        ce.CalcEngineOutputData["fofdmErrVectVSpectrumRms"] = ce.RmsErrorVectorSpectrumV;
                    }

                    if (ce.IsRmsErrorVectorTimeTraceActive)
                    {
                        ce.RmsErrorVectorTimeV.Resize(numSlot / 2);
                        for (int i = 0; i < numSlot / 2; i++)
                        {
                            double p = 0;
                            int numSymWithActiveRb = 0;
                            for (int j = 0; j < numSym; j++)
                            {
                                if (ce.FofdmModFmt[i * numSym + j] != 0)
                                {
                                    p += ce.ErrorVectorV[2 * (i * numSym + j)] * ce.ErrorVectorV[2 * (i * numSym + j)] +
                                         ce.ErrorVectorV[2 * (i * numSym + j) + 1] * ce.ErrorVectorV[2 * (i * numSym + j) + 1];
                                    numSymWithActiveRb++;
                                }
                            }
                            if (numSymWithActiveRb == 0)
                            {
                                ce.RmsErrorVectorTimeV[i] = 0.0f;
                            }
                            else
                            {
                                ce.RmsErrorVectorTimeV[i] = (float)Math.Sqrt(p / numSymWithActiveRb);
                            }
                        }
                        ce.CalcEngineOutputData["fofdmErrVectVTimeRms"] = ce.RmsErrorVectorTimeV;
                    }
                }

                // Uplink averages the per-user EVM with AverageVectorLinear, where downlink
                // accumulates it. NPRACH EVM and power are averaged here in place of the downlink
                // channel results.
                if (ce.IsFrameSummaryTraceActive)
                {
                    if (bebopOutputData.ContainsKey("nbiotEvmPerUserV"))
                    {
                        System.Array evm = (System.Array)((ManagedVector)bebopOutputData["nbiotEvmPerUserV"]).Data;
                        ce.AverageVectorLinear(avgCountOneBased, evm, ce.EvmPerUserV, 50, float.NaN);
                        ce.CalcEngineOutputData["nbiotEvmPerUserV"] = ce.EvmPerUserV;
                    }
                    if (bebopOutputData.ContainsKey("nbiotModFormatPerUserV"))
                    {
                        System.Array modPerUser = (System.Array)((ManagedVector)bebopOutputData["nbiotModFormatPerUserV"]).Data;
                        ce.ModFormatPerUserV.CopyFrom(modPerUser, 0, 0, modPerUser.Length);
                        ce.CalcEngineOutputData["nbiotModFormatPerUserV"] = ce.ModFormatPerUserV;
                    }
                    if (bebopOutputData.ContainsKey("nbiotNumRbPerUserV"))
                    {
                        System.Array numRbPerUser = (System.Array)((ManagedVector)bebopOutputData["nbiotNumRbPerUserV"]).Data;
                        ce.AccumulateVector(avgCountOneBased, numRbPerUser, ce.NumRbPerUserV);
                        ce.CalcEngineOutputData["nbiotNumRbPerUserV"] = ce.NumRbPerUserV;
                    }
                    double scalarResult = (double)bebopOutputData["nbiotInactiveEVM"];
                    AveragingLinearWithDouble("nbiotInactiveEVM", ce.CalcEngineOutputData, scalarResult, avgCountOneBased);

                    scalarResult = (double)bebopOutputData["nbiotNprachEVM"];
                    AveragingLinearWithDouble("nbiotNprachEVM", ce.CalcEngineOutputData, scalarResult, avgCountOneBased);

                    scalarResult = (double)bebopOutputData["nbiotRSPower"];
                    AveragingLinearWithDouble("nbiotRSPower", ce.CalcEngineOutputData, scalarResult, avgCountOneBased);

                    scalarResult = (double)bebopOutputData["nbiotRefPower"];
                    AveragingLinearWithDouble("nbiotRefPower", ce.CalcEngineOutputData, scalarResult, avgCountOneBased);

                    scalarResult = (double)bebopOutputData["nbiotNprachPower"];
                    AveragingLinearWithDouble("nbiotNprachPower", ce.CalcEngineOutputData, scalarResult, avgCountOneBased);

                    ce.AccumulateSub("nbiotRSNumRb", ce.CalcEngineOutputData, bebopOutputData, avgCountOneBased);
                    ce.AccumulateSub("nbiotPRACHNumRb", ce.CalcEngineOutputData, bebopOutputData, avgCountOneBased);
                }

                if (ce.IsFrameSummaryTraceActive || ce.IsCopyAutoToManualVectorsCached)
                {
                    if (bebopOutputData.ContainsKey("nbiotPowerPerUserV"))
                    {
                        System.Array power = (System.Array)((ManagedVector)bebopOutputData["nbiotPowerPerUserV"]).Data;
                        ce.AverageVectorLinear(avgCountOneBased, power, ce.PowerPerUserV, 50, float.NaN);
                        ce.CalcEngineOutputData["nbiotPowerPerUserV"] = ce.PowerPerUserV;
                    }
                }

                if (ce.IsULRbErrorMagSpectrum1Active ||
                    ce.IsULRbErrorMagTime1Active ||
                    ce.IsULRbErrorPowerSpectrum1Active ||
                    ce.IsULRbErrorPowerTime1Active)
                {
                    ce.AdjustChanType(ce.ChanTypePerRBLayer0VTemp, ce.ChanTypePerRBLayer0V, ce.ChanTypePerRBLayer0VTemp.Length, false, null);
                    ce.CalcEngineOutputData["nbiotChanTypePerRBLayer0V"] = ce.ChanTypePerRBLayer0V;   // Type ESV    
                    // Here the RS RB count is also accumulated, but only when the frame summary
                    // has not already done it in this call.
                    if (!ce.IsFrameSummaryTraceActive)
                    {
                        double power = (double)bebopOutputData["nbiotRSPower"];
                        AveragingLinearWithDouble("nbiotRSPower", ce.CalcEngineOutputData, power, avgCountOneBased);
                        ce.AccumulateSub("nbiotRSNumRb", ce.CalcEngineOutputData, bebopOutputData, avgCountOneBased);
                        power = (double)bebopOutputData["nbiotRefPower"];
                        AveragingLinearWithDouble("nbiotRefPower", ce.CalcEngineOutputData, power, avgCountOneBased);
                    }
                }

                if (ce.IsULRbErrorMagSpectrum1Active ||
                    ce.IsULRbErrorMagTime1Active)
                {
                    ce.ReplaceInvalidResultWithDefaultValue(ce.RbErrorMagV, 0);
                    ce.CalcEngineOutputData["nbiotEvmPerRbV"] = ce.RbErrorMagV;   // Type ETv
                }

                if (ce.IsULRbErrorPowerSpectrum1Active ||
                    ce.IsULRbErrorPowerTime1Active)
                {
                    ce.ReplaceInvalidResultWithDefaultValue(ce.PwrPerRBLayer0V, 0);
                    ce.CalcEngineOutputData["nbiotPowerPerRbV"] = ce.PwrPerRBLayer0V;// Type PTv
                }

                // Each per-tone array is copied only when it has more than one element, so shorter
                // or null arrays leave the earlier contents in place. All three keys must exist,
                // because the ManagedVector casts are followed by Data access with no null check.
                if (ce.IsInBandEmissionActive)
                {
                    // Inband Emission
                    System.Array PwrPerToneLayer0Array = (System.Array)((ManagedVector)bebopOutputData["nbiotInbandEmissionsPwrPerToneLayer0V"]).Data;
                    System.Array TestLimitPerToneLayer0Array = (System.Array)((ManagedVector)bebopOutputData["nbiotInbandEmissionsTestLimitPerToneLayer0V"]).Data;
                    System.Array chanTypePerTonedLayer0Array = (System.Array)((ManagedVector)bebopOutputData["nbiotChanTypePerToneLayer0V"]).Data;

                    if (PwrPerToneLayer0Array != null && PwrPerToneLayer0Array.Length > 1)
                    {
                        ce.InBandEmissionV.CopyFrom(PwrPerToneLayer0Array, 0, 0, PwrPerToneLayer0Array.Length);
                    }

                    if (TestLimitPerToneLayer0Array != null && TestLimitPerToneLayer0Array.Length > 1)
                    {
                        ce.InBandEmissionLimitV.CopyFrom(TestLimitPerToneLayer0Array, 0, 0, TestLimitPerToneLayer0Array.Length);
                    }
                    //InbandEmission chanType for getting released rb count , format is same as chanTypePerRBLayer0V, so the adjust function can be shared.
                    if (chanTypePerTonedLayer0Array != null && chanTypePerTonedLayer0Array.Length > 1)
                    {
                        // ChanTypePerRBLayer0VTemp is shared with the RB error block above, which
                        // has already used it earlier in this call.
                        ce.ChanTypePerRBLayer0VTemp.CopyFrom(chanTypePerTonedLayer0Array, 0, 0, chanTypePerTonedLayer0Array.Length);
                    }
                    // Same adjustment call with true as the last argument, writing into the
                    // in-band emission channel type vector.
                    ce.AdjustChanType(ce.ChanTypePerRBLayer0VTemp, ce.ChanTypePerRBLayer0VInbandEmission, ce.ChanTypePerRBLayer0VTemp.Length, false, true);
                    ce.CalcEngineOutputData["nbiotChanTypePerRBLayer0VInbandEmission"] = ce.ChanTypePerRBLayer0VInbandEmission;

                    // Only the power vector gets the 0 default; the limit vector is published as
                    // copied.
                    ce.ReplaceInvalidResultWithDefaultValue(ce.InBandEmissionV, 0);
                    ce.CalcEngineOutputData["nbiotInbandEmissionsPwrPerToneLayer0V"] = ce.InBandEmissionV;
                    ce.CalcEngineOutputData["nbiotInbandEmissionsTestLimitPerToneLayer0V"] = ce.InBandEmissionLimitV;
                    // InBandEmissionArbXV is published as the engine holds it; nothing in this
                    // method fills it.
                    ce.CalcEngineOutputData["InbandEmissionsArbXV"] = ce.InBandEmissionArbXV;
                }
            }

            //Pre-Demod spectrum
            if (ce.IsPreDemodSpectrumInstActive || ce.IsPreDemodSpectrumActive)
            {
                // LTE
                ce.CalculateSpectrumResult(bebopOutputData, preDemodPts);
            }
            // CalculateSpectrumResult runs just above when either spectrum flag is set, using
            // preDemodPts, which may be the recomputed count. Averaging and publishing to
            // ltePreDemodSpectrumV happen only for the averaged view.
            if (ce.IsPreDemodSpectrumActive)
            {
                // LTE
                ce.SpectrumAverage(avgCountOneBased);
                ce.CalcEngineOutputData["ltePreDemodSpectrumV"] = ce.SpectrumV;
            }
        }
    }
}
