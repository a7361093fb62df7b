/*
 * Folds one BEBOP update, the bebopOutputData Hashtable, into the running results kept in
 * CalcEngineOutputData, with settings read from ParameterData and many instance vectors holding
 * earlier results or trace buffers. AverageResults first turns averageCount into a weight n. On
 * the carrier that owns post-processing, it then maps the handler's error code into ErrorStatus
 * bits. Scalar results go through running-mean helpers: dB quantities are converted to linear,
 * blended and converted back, and an invalid or NaN sample turns the stored value into NaN for the
 * rest of the run. The method then splits into a downlink and an uplink branch, each publishing
 * the traces and tables whose active flags are set. It ends by publishing raw IQ data and, outside
 * aggregated acquisition, the pre-demod spectrum.
 */
namespace Agilent.SA.MAC.LteAdv
{
    using Agilent.Common.MemoryManager;
    using Agilent.SA.MAC.Msr;
    using System;
    using System.Collections;
    using System.Reflection;

    /// <summary>
    /// This class provides the interface to BEBOP.
    /// </summary>
    public partial class BebopCalcEngineLteAdv : BebopCalcEngine
    {
        /// <summary>
        /// Calculate the average of the results. Implemented by the derived class.
        /// </summary>
        /// <param name="bebopOutputData">the data for current update from BEBOP.</param>
        /// <param name="averageCount"> The average count.</param>
        [Obfuscation(Feature = "controlflow", Exclude = true)]
        protected override void AverageResults(Hashtable bebopOutputData, int averageCount)
        {
            // averageingCount is the weight n of the running mean new = (old*(n-1)+x)/n used by
            // the hand-written averages below. With averageCount 3 it becomes 4, so a stored 2.0
            // and a new 6.0 give (2.0*3+6.0)/4 = 3.0. A zero or negative averageCount gives n = 1,
            // so the old value is multiplied by 0 and the sample is stored as is. Every
            // "averageingCount > 1" guard below relies on this to avoid reading history on the
            // first update.
            int averageingCount;
            if (averageCount > 0)
            {
                // for average linear.
                averageingCount = averageCount + 1;
            }
            else
            {
                averageingCount = 1;
            }

            // err is assigned only inside the error-status block, where every switch path sets it.
            // frameExistFlag is set further down and is read only by the uplink PRACH row-length
            // step.
            ErrorStatusBits err;
            bool frameExistFlag;

            // Read once here because it is used twice. The raw value is compared with 0.4 for the
            // sync error just below, and later it is scaled by 100 before being averaged. The
            // threshold test therefore always sees the unscaled correlation.
            double syncCorrValue = (double)bebopOutputData["fofdmSyncCorr"];
            // Link direction 1 selects the downlink branch. Any other value takes the uplink
            // branch, which sets the downlink-only cell and reference-signal results to NaN.
            bool isDownlink = (int)ParameterData["lteLinkDirection"] == 1;
            int numCarriers = (int)ParameterData["lteNumCarriers"];
            // numCarriers and nonAllocatedCarrier are read only by the override that clears a
            // low-correlation sync error.
            bool nonAllocatedCarrier = (bool)ParameterData["lteNonAllocatedCarrier"];

            // The flag ends up true when acquisition isn't aggregated, or when it is and this
            // engine is the master. So in aggregated acquisition only the master folds the handler
            // error into ErrorStatus. Whatever the name suggests, the flag gates only that error
            // step; all the averaging below runs on every carrier.
            bool doPostProcessOnMasterOnly = false;
            if (AcqInAggregatedBW)
            {
                if (IsMaster)
                {
                    doPostProcessOnMasterOnly = true;
                }
            }
            else
            {
                doPostProcessOnMasterOnly = true;
            }

            // Post Adjustments for LTE
            if (TheBebopHandler != null && doPostProcessOnMasterOnly)
            {
                // Copied into a local so the overrides below change only the status being mapped,
                // not the handler's own error.
                int bebopError = TheBebopHandler.Error;
                // A correlation below 0.4 is promoted to a sync error only when the handler
                // reported no error. An error the handler already set is kept as is, whatever the
                // correlation.
                if ((syncCorrValue < 0.4) && (bebopError == (int)ErrorCode.NoError))
                {
                    bebopError = (int)ErrorCode.SyncError;
                    
                    // Check if NonAllocatedCarrier and all allocated Subcarriers are not decoded - Degradation measurement case
                    // Test case 7.3.6.3 Degradation limits
                    if (numCarriers > 1 && 
                        nonAllocatedCarrier &&
                        AcqInAggregatedBW)
                    {
                        // This override can only undo the sync error raised by the correlation
                        // test just above. An error reported by the handler itself is never
                        // cleared here, even in the degradation case.
                        bebopError = (int)ErrorCode.NoError;
                    }
                }

                // Obtain Bebop error code and translate the code into Agilent.SA.MAC.Msr.ErrorStatusBits
                switch (bebopError)
                {
                    // NoError and SyncError map one to one. Every other code, including the two
                    // named cases and any value outside the enum, becomes DemodError.
                    case (int)ErrorCode.NoError:
                        {
                            err = Agilent.SA.MAC.Msr.ErrorStatusBits.NoError;
                            break;
                        }
                    case (int)ErrorCode.SyncError:
                        {
                            err = Agilent.SA.MAC.Msr.ErrorStatusBits.SyncError;
                            break;
                        }
                    case (int)ErrorCode.DemodLengthError:
                    case (int)ErrorCode.DecimatedRatioError:    
                    default:
                        {
                            err = Agilent.SA.MAC.Msr.ErrorStatusBits.DemodError;
                            break;
                        }
                }
                // The mapped bits are OR-ed into ErrorStatus. Nothing in this method removes a bit
                // set earlier, so even a NoError mapping leaves previous bits as they were.
                this.ErrorStatus |= err;
            }

            // EVM
            double evm = (double)bebopOutputData["fofdmEVM"];
            // The value is passed directly rather than by key because evm is needed again just
            // below for the symbol-time check. Most later calls instead hand the helper the whole
            // table and the key.
            this.AveragingLinearSub("fofdmEVM", CalcEngineOutputData, evm, averageingCount);

            // Without a valid EVM, the symbol-time adjustment isn't read from BEBOP and is set to
            // NaN. This value is never averaged: each update overwrites it.
            if (evm == INVALID_RESULT_VALUE || double.IsNaN(evm))
            {
                CalcEngineOutputData["lteReportedEvmSymTimeAdj"] = double.NaN;
            }
            else
            {
                // Translates from Agilent convention to the Adjust IDFT STP convention.
                int symTimeAdj = (int)bebopOutputData["lteReportedEvmSymTimeAdj"];
                // Stored as an int, while the invalid branch stores a double NaN, so readers of
                // this key can meet either boxed type. Example: BEBOP reports 5, so 3 is stored.
                CalcEngineOutputData["lteReportedEvmSymTimeAdj"] = symTimeAdj - 2;
            }

            // Duplex mode 2 sets frameExistFlag. The uplink branch combines it with the PRACH
            // configuration index to shrink the error-vector row length.
            frameExistFlag = (int)ParameterData["lteDuplexMode"] == 2;
            // Both values are taken before the peak-EVM block because its index arithmetic needs
            // them. cpType 2 also selects the longer symbol duration in the pre-demod fallback.
            int syncType = DoPostProcessSyncType(isDownlink);
            int cpType = DoPostProcessCPLength(bebopOutputData);

            double value;
            double oldValue;

            // Peak EVM is a peak hold, not a mean. The stored peak is replaced only when the new
            // one is at least as large, and its time and subcarrier indices are replaced with it.
            double evmPeak = (double)bebopOutputData["fofdmEVMPk"];
            double oldEvmPeak = 0.0;
            // On the first update oldEvmPeak stays 0.0, so the table isn't read and any
            // non-negative peak is taken.
            if (averageingCount > 1)
            {
                oldEvmPeak = (double)CalcEngineOutputData["fofdmEVMPk"];
            }

            // An invalid new peak or a NaN history sets the peak and both indices to NaN. Because
            // the NaN-history test runs on every later update, that NaN then holds until averaging
            // restarts with n = 1.
            if ((evmPeak == INVALID_RESULT_VALUE || double.IsNaN(evmPeak)) || (double.IsNaN(oldEvmPeak)))
            {
                CalcEngineOutputData["fofdmEVMPk"] = double.NaN;
                CalcEngineOutputData["fofdmEVMPkIdx"] = double.NaN;
                CalcEngineOutputData["fofdmEVMSubcarPkIdx"] = double.NaN;
            }
            else if (oldEvmPeak <= evmPeak)
            {
                // When the stored peak is larger, nothing in this block is written, so the earlier
                // peak and the indices found with it remain.
                CalcEngineOutputData["fofdmEVMPk"] = evmPeak;
                // Six symbols per slot when cpType is 2, seven otherwise. Example with seven: a
                // measurement offset of 2 slots and 1 symbol gives timeOffset 2*7+1 = 15.
                int samplesInSlot = (cpType == 2) ? 6 : 7;
                int timeOffset = (int)ParameterData["lteMeasOffsetInSlots"]
                                    * samplesInSlot + (int)ParameterData["lteMeasOffsetInSymbols"];
                // Integer arithmetic: (MaxRbIndex+1)*NumPuschWordsPerCqi, halved with truncation.
                // For example, MaxRbIndex 99 and NumPuschWordsPerCqi 12 give 1200/2 = 600. When
                // syncType is 5 the offset is multiplied once more by NumPuschWordsPerCqi, giving
                // 7200.
                int subcarOffset = ((MaxRbIndex + 1) * NumPuschWordsPerCqi) / 2;
                if (syncType == 5)
                {
                    subcarOffset *= NumPuschWordsPerCqi;
                }

                // Adds the measurement offset and the analysis start slot, both counted in
                // symbols, to BEBOP's peak index. Continuing the example, a start slot of 4 and a
                // BEBOP index of 5 give 15 + 4*7 + 5 = 48. This reads lteAnalysisStartSlotIdx with
                // a direct cast, not through the null and invalid defaulting done further down.
                int pkIdx = timeOffset + (int)bebopOutputData["lteAnalysisStartSlotIdx"] * samplesInSlot + (int)bebopOutputData["fofdmEVMPkIdx"];
                CalcEngineOutputData["fofdmEVMPkIdx"] = pkIdx;
                // Subtracting the offset moves the reported subcarrier index. With offset 600,
                // BEBOP index 650 becomes 50 and index 100 becomes -500, so indices below the
                // offset come out negative.
                int subcarPkIdx = (int)bebopOutputData["fofdmEVMSubcarPkIdx"] - subcarOffset;
                CalcEngineOutputData["fofdmEVMSubcarPkIdx"] = subcarPkIdx;
            }

            // From here on, most calls pass the table and the key, so AveragingLinearSub reads the
            // new value from bebopOutputData itself. The 3GPP conformance EVMs for each modulation
            // and the pilot EVM all use the same weight n.
            this.AveragingLinearSub("fofdmDataEVM", CalcEngineOutputData, bebopOutputData, averageingCount);
            
            // LTE3GPP 36.521 Conformance test
            this.AveragingLinearSub("lte3gppPxschQpskEVM", CalcEngineOutputData, bebopOutputData, averageingCount);
            this.AveragingLinearSub("lte3gppPxschQam16EVM", CalcEngineOutputData, bebopOutputData, averageingCount);
            this.AveragingLinearSub("lte3gppPxschQam64EVM", CalcEngineOutputData, bebopOutputData, averageingCount);
            this.AveragingLinearSub("lte3gppPxschQam256EVM", CalcEngineOutputData, bebopOutputData, averageingCount);

            this.AveragingLinearSub("fofdmPilotEVM", CalcEngineOutputData, bebopOutputData, averageingCount);

            // LTE RS Power Meas
            double cableLoss = -10 * Math.Log10(IMPEDANCE) + 30;
            // The cableLoss just above is -10*log10(IMPEDANCE)+30 dB. Adding it to 10*log10 of a
            // linear power divides that power by IMPEDANCE and multiplies it by 1000. With an
            // IMPEDANCE of 50 it is 30 - 16.99 = 13.01 dB. The downlink reference-signal power
            // keys below pass it as their offset.
            if (isDownlink)
            {
                // Ref. 3GPP TS 36.214 v8.4.0
                this.AveragingPowerSub("lteRSTP", CalcEngineOutputData, bebopOutputData, cableLoss, averageingCount);

                this.AveragingPowerSub("lteOSTP", CalcEngineOutputData, bebopOutputData, cableLoss, averageingCount);

                this.AveragingPowerSub("lteRSRP", CalcEngineOutputData, bebopOutputData, cableLoss, averageingCount);

                this.AveragingPowerSub("lteRSSI", CalcEngineOutputData, bebopOutputData, cableLoss, averageingCount);

                // RSRQ gets a 0.0 offset, so no impedance or scale correction is added to it.
                this.AveragingPowerSub("lteRSRQ", CalcEngineOutputData, bebopOutputData, 0.0, averageingCount);

                // Packs the sector into the fractional part: group 5 with sector 2 gives 5 +
                // (2-1)/10.0 = 5.1. The 10.0 forces floating division; an int divisor would drop
                // the fraction.
                CalcEngineOutputData["lteDetCellIdGroup"] = (int)bebopOutputData["lteDetCellIdGroup"] + ((int)bebopOutputData["lteDetCellIdSector"] - 1) / 10.0;
                CalcEngineOutputData["lteDetCellId"] = (int)bebopOutputData["lteDetCellId"];
                // Taken from ParameterData, not from BEBOP, so it reflects the configured setting
                // rather than a detection.
                CalcEngineOutputData["ltePilotPRS"] = (int)ParameterData["ltePilotPRS"];
            }
            else
            {
                // The uplink has none of these cell-level results, so each is set to NaN. A
                // display that reads them after switching direction sees NaN rather than stale
                // downlink values.
                CalcEngineOutputData["lteRSTP"] = double.NaN;
                CalcEngineOutputData["lteOSTP"] = double.NaN;
                CalcEngineOutputData["lteRSRP"] = double.NaN;
                CalcEngineOutputData["lteRSSI"] = double.NaN;
                CalcEngineOutputData["lteRSRQ"] = double.NaN;
                CalcEngineOutputData["lteDetCellIdGroup"] = double.NaN;
                CalcEngineOutputData["lteDetCellId"] = double.NaN;
                CalcEngineOutputData["ltePilotPRS"] = double.NaN;
            }

            // Frequency Error
            this.AveragingLinearSub("fofdmFreqErr", CalcEngineOutputData, bebopOutputData, averageingCount);

            // Sync Corr
            oldValue = 0.0;
            // Sync correlation uses the same NaN-latching pattern as peak EVM. The history is read
            // only when n > 1, and a NaN history keeps the result NaN.
            if (averageingCount > 1)
            {
                oldValue = (double)CalcEngineOutputData["fofdmSyncCorr"];
            }

            if ((syncCorrValue == INVALID_RESULT_VALUE || double.IsNaN(syncCorrValue)) || (double.IsNaN(oldValue)))
            {
                CalcEngineOutputData["fofdmSyncCorr"] = double.NaN;
            }
            else
            {
                // Scaled to percent only after the validity check, so for example 0.93 is averaged
                // as 93. The 0.4 threshold near the top was applied to the unscaled value.
                syncCorrValue *= 100;
                this.AveragingLinearSub("fofdmSyncCorr", CalcEngineOutputData, syncCorrValue, averageingCount);
            }

            // CPE
            this.AveragingLinearSub("fofdmCPE", CalcEngineOutputData, bebopOutputData, averageingCount);

            // Sample Clock Error
            this.AveragingLinearSub("fofdmSymClkErr", CalcEngineOutputData, bebopOutputData, averageingCount);

            // Pre-demod results
            double preDemodStartTime = (double)bebopOutputData["fofdmPreDemodStart"];
            // preDemodPoints is needed beyond this block. It is stored with the start time and
            // later handed to CalculateSpectrumResult, so the fallback below also shapes the
            // spectrum.
            double preDemodPoints = (double)bebopOutputData["fofdmPreDemodPts"];
            // Only the exact INVALID_RESULT_VALUE triggers the fallback. A NaN point count passes
            // through unchanged.
            if (preDemodPoints == INVALID_RESULT_VALUE)
            {
                //the BeBop returns an invalid value because it assumes the window to be 1 subframe. But if OBW option enabled, the window could be 10 subframe.
                int measIntInSlots = (int)ParameterData["lteMeasIntInSlots"];
                int measIntInSymbols = (int)ParameterData["lteMeasIntInSymbols"];
                // The fallback rebuilds the window length from the measurement interval. A slot is
                // 0.0005 s and a symbol is that slot divided by 6 or 7, matching the per-slot
                // counts used for peak EVM. Example: with a SampleInterval of 1e-7, 2 slots and 3
                // symbols at seven per slot give 0.001 + 3*7.142857e-5 = 0.00121429 s, about
                // 12142.86 points.
                double symbolDur = (cpType == 2) ? 8.333333333333333e-05 : 7.142857142857143e-05;
                double measIntDuration = measIntInSymbols * symbolDur + measIntInSlots * 0.0005;
                // Not rounded: the point count stays fractional when stored and when passed to the
                // spectrum calculation.
                preDemodPoints = measIntDuration / this.SampleInterval;
            }

            // When the start is invalid, the averaged start becomes NaN but the instantaneous
            // start is still written, as -CaptureMargin. The point count is stored in both
            // branches.
            if (preDemodStartTime == INVALID_RESULT_VALUE || double.IsNaN(preDemodStartTime))
            {
                CalcEngineOutputData["fofdmPreDemodStart"] = double.NaN;
                CalcEngineOutputData["fofdmPreDemodStartInst"] = -1 * this.CaptureMargin;
                CalcEngineOutputData["fofdmPreDemodPts"] = preDemodPoints;
            }
            else
            {
                // Converts BEBOP's start, a sample index, into seconds and removes the trigger
                // interpolation delay. Example: index 2000 at 1e-7 s with a 5e-6 s delay gives
                // 2e-4 - 5e-6 = 1.95e-4 s.
                preDemodStartTime = preDemodStartTime * this.SampleInterval - this.TriggerInterpolatorTime;

                // The instantaneous start is stored before the capture-margin step. For a nonzero
                // TriggerSource it therefore differs from the value fed to the average by
                // CaptureMargin; with TriggerSource 0 the two match.
                CalcEngineOutputData["fofdmPreDemodStartInst"] = preDemodStartTime;
                if (TriggerSource != 0)
                {
                    preDemodStartTime -= this.CaptureMargin;
                }
                // Only the start time is averaged; the point count is overwritten with this
                // update's value.
                CalcEngineOutputData["fofdmPreDemodPts"] = preDemodPoints;
                this.AveragingLinearSub("fofdmPreDemodStart", CalcEngineOutputData, preDemodStartTime, averageingCount);
            }

            // A missing key reads as null from the Hashtable and an INVALID_RESULT_INTVALUE marker
            // becomes 0, so the stored start slot is always a plain int.
            object analysisStartSlotIndx = bebopOutputData["lteAnalysisStartSlotIdx"];
            int analysisStartSlotVal = 0;
            if (analysisStartSlotIndx != null)
            {
                // This is an unboxing cast, so a value boxed as any type other than int throws
                // here.
                analysisStartSlotVal = ((int)(analysisStartSlotIndx));
            }

            if (analysisStartSlotVal != INVALID_RESULT_INTVALUE)
            {
                CalcEngineOutputData["lteAnalysisStartSlotIdx"] = analysisStartSlotVal;
            }
            else
            {
                CalcEngineOutputData["lteAnalysisStartSlotIdx"] = 0;
            }

            double iqOffset = (double)bebopOutputData["fofdmIQOffset"];
            double iOffset = (double)bebopOutputData["fofdmIOffset"];
            double qOffset = (double)bebopOutputData["fofdmQOffset"];
            double oldIqOffset;
            double oldIOffset;
            double oldQOffset;
            oldIqOffset = 0.0;
            oldIOffset = 0.0;
            oldQOffset = 0.0;

            // History is read only when n > 1. On the first update the zero defaults make every
            // mean equal to the new sample.
            if (averageingCount > 1)
            {
                oldIqOffset = (double)CalcEngineOutputData["fofdmIQOffset"];
                oldIOffset = (double)CalcEngineOutputData["fofdmIOffset"];
                oldQOffset = (double)CalcEngineOutputData["fofdmQOffset"];
            }

            if ((iqOffset <= 0) ||
                double.IsNaN(iqOffset) || double.IsNaN(oldIqOffset))
            {
                CalcEngineOutputData["fofdmIQOffset"] = double.NaN;
                CalcEngineOutputData["fofdmIOffset"] = double.NaN;
                CalcEngineOutputData["fofdmQOffset"] = double.NaN;
            }
            else
            {
                // The stored offset is in dB, so it is turned back into a linear value with
                // 10^(x/10) before blending. Example: a stored -30 dB is 0.001; a new 0.003 with n
                // = 2 averages to 0.002, stored as 10*log10(0.002) = -26.99 dB. On the first
                // update, 10^0 = 1 is multiplied by n-1 = 0 and drops out.
                double oldIqFilter = Math.Pow(10, oldIqOffset / 10);
                double iqOffsetAvg = ((oldIqFilter * (averageingCount - 1)) + iqOffset) / averageingCount;
                CalcEngineOutputData["fofdmIQOffset"] = 10 * Math.Log10(iqOffsetAvg);

                double oldIOffsetFilter = oldIOffset;
                double iOffsetAvg = ((oldIOffsetFilter * (averageingCount - 1)) + iOffset) / averageingCount;
                CalcEngineOutputData["fofdmIOffset"] = iOffsetAvg;

                double oldQOffsetFilter = oldQOffset;
                double qOffsetAvg = ((oldQOffsetFilter * (averageingCount - 1)) + qOffset) / averageingCount;
                CalcEngineOutputData["fofdmQOffset"] = qOffsetAvg;
            }

            // Gain imbalance follows the same pattern with amplitude dB. A non-positive or NaN
            // sample, or a NaN history, blanks it.
            double iqGainImb = (double)bebopOutputData["fofdmIQGainImb"];
            double oldIqGainImb;
            oldIqGainImb = 0.0;

            if (averageingCount > 1)
            {
                oldIqGainImb = (double)CalcEngineOutputData["fofdmIQGainImb"];
            }

            if ((iqGainImb <= 0) || double.IsNaN(iqGainImb) || double.IsNaN(oldIqGainImb))
            {
                CalcEngineOutputData["fofdmIQGainImb"] = double.NaN;
            }
            else
            {
                // 20*log10 pairs with 10^(x/20). Example: a stored 0.5 dB is 1.0593; a new 1.1
                // with n = 2 gives 1.0796, stored as about 0.665 dB.
                double oldIqGainImbFilter = Math.Pow(10, oldIqGainImb / 20);
                double iqGainImbAvg = ((oldIqGainImbFilter * (averageingCount - 1)) + iqGainImb) / averageingCount;
                CalcEngineOutputData["fofdmIQGainImb"] = 20 * Math.Log10(iqGainImbAvg);
            }

            // Quadrature error and timing skew are plain running means with no domain conversion
            // in this method.
            this.AveragingLinearSub("fofdmIQQuadErr", CalcEngineOutputData, bebopOutputData, averageingCount);
            this.AveragingLinearSub("fofdmIQTimingSkew", CalcEngineOutputData, bebopOutputData, averageingCount);

            // Starts as NaN, so every path that can't form a valid value leaves NaN in the table.
            double ltePowerInTimeDomain = double.NaN;
            double timeDomainPower = (double)bebopOutputData["ltePowerInTimeDomain"];
            
            // This branch tests the weight used elsewhere, so only the first capture takes the
            // single-shot path with no history.
            if (averageingCount <= 1)
            {
                // A non-positive power has no logarithm, so it gives NaN.
                if (double.IsNaN(timeDomainPower) || (timeDomainPower <= 0))
                {
                    ltePowerInTimeDomain = double.NaN;
                }
                else
                {
                    // Example: a linear 0.001 is -30 dB; adding a cableLoss of 13.01 dB (IMPEDANCE
                    // 50) gives -16.99.
                    ltePowerInTimeDomain = (Math.Log10(timeDomainPower) * 10) + cableLoss;
                }
            }
            else
            {
                // Later updates read back the stored dB value. A NaN there keeps the result NaN
                // for the rest of the run, as with the other averaged results.
                double oldTimeDomainPowerFilter = (double)CalcEngineOutputData["ltePowerInTimeDomain"];

                if (double.IsNaN(timeDomainPower) || (timeDomainPower <= 0) || double.IsNaN(oldTimeDomainPowerFilter))
                {
                    ltePowerInTimeDomain = double.NaN;
                }
                else
                {
                    // The stored dB value goes back to linear, the new sample is multiplied by 20,
                    // the weighted mean is taken, and the mean returns to dB. Example: a stored
                    // -20 dB is 0.01, a new 0.0005 becomes 0.01, and with n = 2 the mean is 0.01,
                    // so -20 dB again.
                    double oldTimeDomainPower = Math.Pow(10, oldTimeDomainPowerFilter / 10);
                    timeDomainPower *= 20;
                    ltePowerInTimeDomain = ((oldTimeDomainPower * (averageingCount - 1)) + timeDomainPower) / averageingCount;
                    ltePowerInTimeDomain = Math.Log10(ltePowerInTimeDomain) * 10;
                }
            }

            // Written on every path, so the table holds this update's value or NaN.
            CalcEngineOutputData["ltePowerInTimeDomain"] = ltePowerInTimeDomain;

            // Obtain spectrum flatness result
            int inBandEmissionPassFail = INVALID_RESULT_INTVALUE;
            // All eight pass/fail results start as invalid markers or NaN and are published below
            // whatever happens. A downlink run, or missing input vectors, therefore publishes
            // those markers.
            double inBandEmissionMargin = double.NaN;
            int inBandEmissionSlot = INVALID_RESULT_INTVALUE;
            int inBandEmissionRB = INVALID_RESULT_INTVALUE;

            int spectralFlatnessPassFail = INVALID_RESULT_INTVALUE;
            double spectralFlatnessMargin = double.NaN;
            int spectralFlatnessSlot = INVALID_RESULT_INTVALUE;
            int spectralFlatnessSC = INVALID_RESULT_INTVALUE;

            // Both tests apply only to the uplink.
            if (!isDownlink)
            {
                // Obtain PRACH activation state
                bool prachActive = (bool)ParameterData["ltePRACHActive"];
                // Obtain InBandEmission result
                if (InBandEmissionV != null && InBandEmissionLimitV != null && ChanTypePerRBLayer0VTemp != null)
                {
                    // Runs only when the emission vector, its limit and the per-RB channel-type
                    // vector all exist; otherwise the invalid markers stay. A true result maps to
                    // 0 and false to 1, and the out parameters fill the margin, slot and RB. The
                    // sixth argument is false here and true in the carrier-aggregation call near
                    // the end.
                    inBandEmissionPassFail = (LteBebopHandler.CalcInBandEmissionsResult(
                        InBandEmissionV,
                        InBandEmissionLimitV,
                        ChanTypePerRBLayer0VTemp,
                        (int)ParameterData["lteTransmissionBW"],
                        prachActive,
                        false,
                        (int)ParameterData["lteMeasOffsetInSlots"],
                        (int)bebopOutputData["lteAnalysisStartSlotIdx"],
                        (int)ParameterData["lteMeasIntInSlots"],
                        out inBandEmissionMargin,
                        out inBandEmissionSlot,
                        out inBandEmissionRB)) ?
                        0 : 1;
                } // End if

                // Obtain Spectrum Flatness result
                if (!prachActive && PerSlotEqChanFreqRespV2D != null && SpectrumFlatnessTestLimitV != null)
                {
                    // Skipped whenever PRACH is active, and when the per-slot response or the
                    // limit vector is null; in those cases the invalid markers remain. As with
                    // in-band emission, true maps to 0 and false to 1.
                    spectralFlatnessPassFail = LteBebopHandler.CalcSpectrumFlatnessResult(
                        PerSlotEqChanFreqRespV2D,
                        PerSlotEqChanFreqRespV2DTemp, 
                        SpectrumFlatnessTestLimitV, 
                        (int)ParameterData["lteTransmissionBW"],
                        (int)ParameterData["lteMeasOffsetInSlots"],
                        (int)bebopOutputData["lteAnalysisStartSlotIdx"],
                        out spectralFlatnessMargin, 
                        out spectralFlatnessSlot, 
                        out spectralFlatnessSC) ? 
                            0 : 1;
                } // End if
            } // End if

            // Published for both directions. Because the tests above run only on the uplink, the
            // downlink always publishes the invalid markers and NaN here.
            CalcEngineOutputData["InBandEmissionPassFail"] = inBandEmissionPassFail;
            CalcEngineOutputData["InBandEmissionMargin"] = inBandEmissionMargin;
            CalcEngineOutputData["InBandEmissionSlot"] = inBandEmissionSlot;
            CalcEngineOutputData["InBandEmissionRB"] = inBandEmissionRB;
            CalcEngineOutputData["SpectralFlatnessPassFail"] = spectralFlatnessPassFail;
            CalcEngineOutputData["SpectralFlatnessMargin"] = spectralFlatnessMargin;
            CalcEngineOutputData["SpectralFlatnessSlot"] = spectralFlatnessSlot;
            CalcEngineOutputData["SpectralFlatnessSC"] = spectralFlatnessSC;

            // Copied as the raw object with no cast, so whatever type BEBOP stored passes through,
            // and a missing key stores null.
            CalcEngineOutputData["fofdmNormFactor"] = bebopOutputData["fofdmNormFactor"];

            // Downlink branch. From here on, each block copies or averages a result only when its
            // display flag is on, and most also check that BEBOP produced the key.
            if (isDownlink)
            {
                if (this.IsChanTypeNeeded &&
                    bebopOutputData.ContainsKey("lteChanTypeLayer0V"))
                {
                    // Fills FofdmModFmt from FofdmModFmtTemp. The RMS error-vector loops below use
                    // FofdmModFmt as the mask that decides which points count, so they depend on
                    // this having run.
                    this.AdjustChanType(FofdmModFmtTemp, FofdmModFmt, FofdmModFmtTemp.Length, false);
                    CalcEngineOutputData["lteChanTypeLayer0V"] = FofdmModFmt;
                }

                if (this.IsConstellationNeeded && bebopOutputData.ContainsKey("fofdmStatePosV"))
                {
                    // ContainsKey guards only against a missing key. A value that isn't a
                    // Bebop.ManagedVector still fails this cast.
                    System.Array statePosV = (((Bebop.ManagedVector)(bebopOutputData["fofdmStatePosV"])).Data);
                    // Two or more values are copied, up to the 672560 cap. A vector of length 0 or
                    // 1 is replaced by two zeros, so a non-null vector always publishes at least
                    // one pair. A null Data leaves FofdmStatePos as it was, yet it is still
                    // published.
                    if ((statePosV != null) && (statePosV.Length > 1))
                    {
                        // 672560 == max number of carriers (20) * max num of words per carrier (1681400) / 50.
                        int dataMaxLength = Math.Min(statePosV.Length, 672560);
                        this.FofdmStatePos.CopyFrom(statePosV, 0, 0, dataMaxLength, true);
                    }
                    else if (statePosV != null)
                    {
                        this.FofdmStatePos.Resize(2);
                        this.FofdmStatePos[0] = 0;
                        this.FofdmStatePos[1] = 0;
                    }

                    CalcEngineOutputData["fofdmStatePosV"] = FofdmStatePos;
                }

                // The IQ measurement and IQ time traces share one published buffer, IqMeas.
                if (IsIqMeasTraceActive || IsIqMeasTimeTraceActive)
                {
                    if (bebopOutputData.ContainsKey("fofdmMeasV"))
                    {
                        // Publishes the instance buffer IqMeas, not the BEBOP vector; the key
                        // serves only as a test that BEBOP produced the trace.
                        CalcEngineOutputData["fofdmMeasV"] = IqMeas;
                    }
                }

                // The reference traces follow the same pattern with IqRef.
                if (IsIqRefTraceActive || IsIqRefTimeTraceActive)
                {
                    if (bebopOutputData.ContainsKey("fofdmRefV"))
                    {
                        CalcEngineOutputData["fofdmRefV"] = IqRef;
                    }
                }

                // Error-vector traces: the shared buffer is scaled by 100 in place, then reduced
                // to RMS-per-point and RMS-per-row traces when those are on.
                if (this.IsErrorVectorSpectrumTraceActive ||
                    this.IsErrorVectorTimeTraceActive ||
                    this.IsRmsErrorVectorSpectrumTraceActive ||
                    this.IsRmsErrorVectorTimeTraceActive)
                {
                    // Avoid Wrong Magnitude in Traces 
                    for (int i = 0; i < ErrorVectorV.Length; i++)
                    {
                        // The scaling changes ErrorVectorV itself, so the published vector and the
                        // RMS values below are all in the scaled units.
                        ErrorVectorV[i] *= 100;
                    }
                    CalcEngineOutputData["fofdmErrVectV"] = ErrorVectorV;

                    // bw selects the points per row. In this branch isDownlink is true, so the
                    // first value of each pair is used, for example 301 at 5 MHz. A bw of 6, or
                    // any unknown value, falls to the 20 MHz row, which uses MaxNumOfSubcarriers.
                    int bw = (int)ParameterData["lteTransmissionBW"];
                    int scNumPerSlot = 0;
                    switch (bw)
                    {
                        case 1:
                            {
                                // 1.4 MHz Transmission BW
                                scNumPerSlot = isDownlink ? 73 : 72;
                                break;
                            }
                        case 2:
                            {
                                // 3 MHz Transmission BW
                                scNumPerSlot = isDownlink ? 181 : 180;
                                break;
                            }
                        case 3:
                            {
                                // 5 MHz Transmission BW
                                scNumPerSlot = isDownlink ? 301 : 300;
                                break;
                            }
                        case 4:
                            {
                                // 10 MHz Transmission BW
                                scNumPerSlot = isDownlink ? 601 : 600;
                                break;
                            }
                        case 5:
                            {
                                // 15 MHz Transmission BW
                                scNumPerSlot = isDownlink ? 901 : 900;
                                break;
                            }
                        case 6:
                        default:
                            {
                                // 20 MHz Transmission BW
                                scNumPerSlot = isDownlink ? MaxNumOfSubcarriers : 1200;
                                break;
                            }
                    }

                    // ErrorVectorV holds I/Q pairs, two floats per point, laid out row by row with
                    // scInd points each. One row therefore takes 2*scInd floats, and slotInd/2 is
                    // the row count. Example: 5 MHz downlink with 301 points and length 8428 gives
                    // slotInd 28, so 14 rows. Integer division drops any partial trailing row.
                    int scInd = scNumPerSlot;
                    int slotInd = ErrorVectorV.Length / scInd;

                    if (this.IsRmsErrorVectorSpectrumTraceActive)
                    {
                        // One entry per point position in a row; each entry is the RMS over all
                        // rows at that position.
                        RmsErrorVectorSpectrumV.Resize(scNumPerSlot);

                        for (int i = 0; i < scInd; i++)
                        {
                            double sumOfSquares = 0;
                            int dataNumber = 0;
                            for (int j = 0; j < slotInd / 2; j++)
                            {
                                if (this.FofdmModFmt[i + (j * scInd)] != 0)
                                {
                                    sumOfSquares = sumOfSquares + (ErrorVectorV[2 * (i + (j * scInd))]
                                        * ErrorVectorV[2 * (i + (j * scInd))])
                                        + (ErrorVectorV[(2 * (i + (j * scInd))) + 1]
                                        * ErrorVectorV[(2 * (i + (j * scInd))) + 1]);

                                    dataNumber++;
                                }
                            }

                            // A column with no counted points gets 0 instead of a division by
                            // zero.
                            if (dataNumber == 0)
                            {
                                RmsErrorVectorSpectrumV[i] = 0;
                            }
                            else
                            {
                                // RMS is sqrt(sum of I²+Q² / count). Example: two counted points
                                // (3,4) and (0,0) give sqrt((25+0)/2) = 3.54.
                                RmsErrorVectorSpectrumV[i] = (float)Math.Sqrt(sumOfSquares / dataNumber);
                            }
                        }
                        CalcEngineOutputData["fofdmErrVectVSpectrumRms"] = RmsErrorVectorSpectrumV;
                    }

                    if (this.IsRmsErrorVectorTimeTraceActive)
                    {
                        // One entry per row, each the RMS across the points of that row, with the
                        // same mask and zero fallback as the per-point trace.
                        this.RmsErrorVectorTimeV.Resize(slotInd / 2);

                        for (int i = 0; i < (slotInd / 2); i++)
                        {
                            double sumOfSquares = 0;
                            int dataNumber = 0;
                            for (int j = 0; j < scInd; j++)
                            {
                                // Here the row is fixed and j walks along it, the transpose of the
                                // walk in the per-point loop.
                                if (this.FofdmModFmt[(i * scInd) + j] != 0)
                                {
                                    sumOfSquares += (ErrorVectorV[2 * ((i * scInd) + j)]
                                        * ErrorVectorV[2 * ((i * scInd) + j)])
                                        + (ErrorVectorV[(2 * ((i * scInd) + j)) + 1]
                                        * ErrorVectorV[(2 * ((i * scInd) + j)) + 1]);
                                    dataNumber++;
                                }
                            }

                            // A row with no counted points gets 0, as in the per-point trace.
                            RmsErrorVectorTimeV[i] = dataNumber == 0 ? 0 : (float)Math.Sqrt(sumOfSquares / dataNumber);
                        }
                        CalcEngineOutputData["fofdmErrVectVTimeRms"] = RmsErrorVectorTimeV;
                    }
                }

                // Frame summary: each channel's EVM and power go through the running mean, while
                // its NumRb goes through AccumulateSub with the same weight instead of the mean
                // helper.
                if (IsFrameSummaryTraceActive)
                {
                    // lteFrameSummaryEvm and value are scratch variables reused for every channel.
                    // Each read is a direct cast, so every key read unconditionally here must
                    // exist while the summary is on.
                    double lteFrameSummaryEvm = 0;

                    // PXCCH
                    lteFrameSummaryEvm = (double)bebopOutputData["ltePXCCHEVM"];
                    this.AveragingLinearSub("ltePXCCHEVM", CalcEngineOutputData, lteFrameSummaryEvm, averageingCount);
                    value = (double)bebopOutputData["ltePXCCHPower"];
                    this.AveragingLinearSub("ltePXCCHPower", CalcEngineOutputData, value, averageingCount);
                    this.AccumulateSub("ltePXCCHNumRb", CalcEngineOutputData, bebopOutputData, averageingCount);

                    // Ref-Symb
                    value = (double)bebopOutputData["lteRefPower"];
                    // Reference power is averaged but, unlike the channel powers, has no NumRb
                    // partner.
                    this.AveragingLinearSub("lteRefPower", CalcEngineOutputData, value, averageingCount);

                    // user evm
                    if (bebopOutputData.ContainsKey("lteEvmPerUserV"))
                    {
                        System.Array evmPerUserV = (((Bebop.ManagedVector)(bebopOutputData["lteEvmPerUserV"])).Data);
                        // Per-user EVM goes through AverageVectorLinear with weight n and
                        // MaxUserNumber as the fourth argument, like the other per-user vectors in
                        // this block.
                        this.AverageVectorLinear(averageingCount, evmPerUserV, EvmPerUserV, MaxUserNumber);
                        CalcEngineOutputData["lteEvmPerUserV"] = EvmPerUserV;
                    }

                    // modfromat per user
                    if (bebopOutputData.ContainsKey("lteModFormatPerUserV"))
                    {
                        System.Array modFormatPerUserV = (((Bebop.ManagedVector)(bebopOutputData["lteModFormatPerUserV"])).Data);
                        // Copied, not averaged: each update replaces the per-user modulation
                        // formats, so they show only the latest capture.
                        this.ModFormatPerUserV.CopyFrom(modFormatPerUserV, 0, 0, modFormatPerUserV.Length, true);
                        CalcEngineOutputData["lteModFormatPerUserV"] = ModFormatPerUserV;
                    }

                    // NumRb per user
                    if (bebopOutputData.ContainsKey("lteNumRbPerUserV"))
                    {
                        System.Array numRbPerUserV = (((Bebop.ManagedVector)(bebopOutputData["lteNumRbPerUserV"])).Data);
                        // RB counts per user use AccumulateVector, matching the scalar
                        // AccumulateSub calls, rather than the linear average.
                        this.AccumulateVector(averageingCount, numRbPerUserV, NumRbPerUserV);
                        CalcEngineOutputData["lteNumRbPerUserV"] = NumRbPerUserV;
                    }

                    // PSCH
                    lteFrameSummaryEvm = (double)bebopOutputData["ltePSCHEVM"];
                    this.AveragingLinearSub("ltePSCHEVM", CalcEngineOutputData, lteFrameSummaryEvm, averageingCount);
                    value = (double)bebopOutputData["ltePSCHPower"];
                    this.AveragingLinearSub("ltePSCHPower", CalcEngineOutputData, value, averageingCount);
                    this.AccumulateSub("ltePSCHNumRb", CalcEngineOutputData, bebopOutputData, averageingCount);

                    // SSCH
                    lteFrameSummaryEvm = (double)bebopOutputData["lteSSCHEVM"];
                    this.AveragingLinearSub("lteSSCHEVM", CalcEngineOutputData, lteFrameSummaryEvm, averageingCount);
                    value = (double)bebopOutputData["lteSSCHPower"];
                    this.AveragingLinearSub("lteSSCHPower", CalcEngineOutputData, value, averageingCount);
                    this.AccumulateSub("lteSSCHNumRb", CalcEngineOutputData, bebopOutputData, averageingCount);

                    // PBCH
                    lteFrameSummaryEvm = (double)bebopOutputData["ltePBCHEVM"];
                    this.AveragingLinearSub("ltePBCHEVM", CalcEngineOutputData, lteFrameSummaryEvm, averageingCount);
                    value = (double)bebopOutputData["ltePBCHPower"];
                    this.AveragingLinearSub("ltePBCHPower", CalcEngineOutputData, value, averageingCount);
                    this.AccumulateSub("ltePBCHNumRb", CalcEngineOutputData, bebopOutputData, averageingCount);

                    // PCFICH
                    lteFrameSummaryEvm = (double)bebopOutputData["ltePCFICHEVM"];
                    this.AveragingLinearSub("ltePCFICHEVM", CalcEngineOutputData, lteFrameSummaryEvm, averageingCount);
                    value = (double)bebopOutputData["ltePCFICHPower"];
                    this.AveragingLinearSub("ltePCFICHPower", CalcEngineOutputData, value, averageingCount);
                    this.AccumulateSub("ltePCFICHNumRb", CalcEngineOutputData, bebopOutputData, averageingCount);

                    // PHICH
                    lteFrameSummaryEvm = (double)bebopOutputData["ltePHICHEVM"];
                    this.AveragingLinearSub("ltePHICHEVM", CalcEngineOutputData, lteFrameSummaryEvm, averageingCount);
                    value = (double)bebopOutputData["ltePHICHPower"];
                    this.AveragingLinearSub("ltePHICHPower", CalcEngineOutputData, value, averageingCount);
                    this.AccumulateSub("ltePHICHNumRb", CalcEngineOutputData, bebopOutputData, averageingCount);

                    // MPDCCH results are read only with MTC analysis on; otherwise their keys
                    // aren't touched and keep earlier values. Unlike the other channels, no NumRb
                    // is accumulated for MPDCCH.
                    bool mTCAnalysis = (bool)ParameterData["lteMTCAnalysis"];
                    if (mTCAnalysis)
                    {
                        // MPDCCH DMRS          
                        lteFrameSummaryEvm = (double)bebopOutputData["lteMPDCCHRSEVM"];
                        this.AveragingLinearSub("lteMPDCCHRSEVM", CalcEngineOutputData, lteFrameSummaryEvm, averageingCount);
                        value = (double)bebopOutputData["lteMPDCCHRSPower"];
                        this.AveragingLinearSub("lteMPDCCHRSPower", CalcEngineOutputData, value, averageingCount);

                        // MPDCCH DATA
                        lteFrameSummaryEvm = (double)bebopOutputData["lteMPDCCHEVM"];
                        this.AveragingLinearSub("lteMPDCCHEVM", CalcEngineOutputData, lteFrameSummaryEvm, averageingCount);
                        value = (double)bebopOutputData["lteMPDCCHPower"];
                        this.AveragingLinearSub("lteMPDCCHPower", CalcEngineOutputData, value, averageingCount);
                    }

                    // RS
                    value = (double)bebopOutputData["lteRSPower"];
                    this.AveragingLinearSub("lteRSPower", CalcEngineOutputData, value, averageingCount);
                    this.AccumulateSub("lteRSNumRb", CalcEngineOutputData, bebopOutputData, averageingCount);

                    // These three flags come from ParameterData and decide which optional
                    // reference-signal results are read. An inactive one leaves its keys untouched
                    // in the table.
                    bool posRSActive = (bool)ParameterData["ltePositioningRsActive"];
                    bool csiRSActive = (bool)ParameterData["lteCSIActive"];
                    bool mbsfnRSActive = (bool)ParameterData["lteMbsfnActive"];

                    // Positioning RS
                    if (posRSActive)
                    {
                        lteFrameSummaryEvm = (double)bebopOutputData["ltePositioningRSEVM"];
                        this.AveragingLinearSub("ltePositioningRSEVM", CalcEngineOutputData, lteFrameSummaryEvm, averageingCount);
                        value = (double)bebopOutputData["ltePositioningRSPower"];
                        this.AveragingLinearSub("ltePositioningRSPower", CalcEngineOutputData, value, averageingCount);
                        this.AccumulateSub("ltePositioningRSNumRb", CalcEngineOutputData, bebopOutputData, averageingCount);
                    }

                    // CSI RS
                    if (csiRSActive)
                    {
                        lteFrameSummaryEvm = (double)bebopOutputData["lteCSIRSEVM"];
                        this.AveragingLinearSub("lteCSIRSEVM", CalcEngineOutputData, lteFrameSummaryEvm, averageingCount);
                        value = (double)bebopOutputData["lteCSIRSPower"];
                        this.AveragingLinearSub("lteCSIRSPower", CalcEngineOutputData, value, averageingCount);
                        this.AccumulateSub("lteCSIRSNumRb", CalcEngineOutputData, bebopOutputData, averageingCount);
                    }

                    // MBSFN-RS and PMCH
                    if (mbsfnRSActive)
                    {
                        lteFrameSummaryEvm = (double)bebopOutputData["lteMBSFNRSEVM"];
                        this.AveragingLinearSub("lteMBSFNRSEVM", CalcEngineOutputData, lteFrameSummaryEvm, averageingCount);
                        value = (double)bebopOutputData["lteMBSFNRSPower"];
                        this.AveragingLinearSub("lteMBSFNRSPower", CalcEngineOutputData, value, averageingCount);
                        this.AccumulateSub("lteMBSFNRSNumRb", CalcEngineOutputData, bebopOutputData, averageingCount);

                        // PMCH
                        lteFrameSummaryEvm = (double)bebopOutputData["ltePMCHEVM"];
                        this.AveragingLinearSub("ltePMCHEVM", CalcEngineOutputData, lteFrameSummaryEvm, averageingCount);
                        value = (double)bebopOutputData["ltePMCHPower"];
                        this.AveragingLinearSub("ltePMCHPower", CalcEngineOutputData, value, averageingCount);
                        this.AccumulateSub("ltePMCHNumRb", CalcEngineOutputData, bebopOutputData, averageingCount);
                    }

                    // rs + data mode demod. evm
                    if (bebopOutputData.ContainsKey("lteEvmPerUESpecificRSV"))
                    {
                        System.Array evmPerUeRSV = (((Bebop.ManagedVector)(bebopOutputData["lteEvmPerUESpecificRSV"])).Data);
                        // UE-specific RS EVM is averaged with the same MaxUserNumber argument as
                        // the per-user vectors.
                        this.AverageVectorLinear(averageingCount, evmPerUeRSV, EvmPerUERSV, MaxUserNumber);
                        CalcEngineOutputData["lteEvmPerUESpecificRSV"] = EvmPerUERSV;
                    }

                    // for deciding the data tab to show or not, UI layer peek the data 
                    if (bebopOutputData.ContainsKey("lteEvmPerUserLayer0V"))
                    {
                        System.Array evmPerUserLayer0V = (((Bebop.ManagedVector)(bebopOutputData["lteEvmPerUserLayer0V"])).Data);
                        this.AverageVectorLinear(averageingCount, evmPerUserLayer0V, EvmPerUserLayer0V, MaxUserNumber);
                        CalcEngineOutputData["lteEvmPerUserLayer0V"] = EvmPerUserLayer0V;
                    }

                    // for deciding the data tab to show or not, UI layer peek the data 
                    if (bebopOutputData.ContainsKey("ltePowerPerUserLayer0V"))
                    {
                        System.Array powerPerUserLayer0V = (((Bebop.ManagedVector)(bebopOutputData["ltePowerPerUserLayer0V"])).Data);
                        this.AverageVectorLinear(averageingCount, powerPerUserLayer0V, PowerPerUserLayer0V, MaxUserNumber);
                        CalcEngineOutputData["ltePowerPerUserLayer0V"] = PowerPerUserLayer0V;
                    }

                    // power per ue rs
                    if (bebopOutputData.ContainsKey("ltePwrPerUESpecificRSV"))
                    {
                        System.Array pwrPerUERSV = (((Bebop.ManagedVector)(bebopOutputData["ltePwrPerUESpecificRSV"])).Data);
                        this.AverageVectorLinear(averageingCount, pwrPerUERSV, PwrPerUESpecificRSV, MaxUserNumber);
                        CalcEngineOutputData["ltePwrPerUESpecificRSV"] = PwrPerUESpecificRSV;
                    }

                    // Mod. per user layer 0
                    if (bebopOutputData.ContainsKey("lteModFormatPerUserLayer0V"))
                    {
                        System.Array modFormatPerUserLayer0V = (((Bebop.ManagedVector)(bebopOutputData["lteModFormatPerUserLayer0V"])).Data);
                        // Layer-0 formats are copied whole, like the per-user formats, so each
                        // update replaces them.
                        this.ModFormatPerUserLayer0V.CopyFrom(modFormatPerUserLayer0V, 0, 0, modFormatPerUserLayer0V.Length, true);
                        CalcEngineOutputData["lteModFormatPerUserLayer0V"] = ModFormatPerUserLayer0V;
                    }

                    // NumRb per user layer 0
                    if (bebopOutputData.ContainsKey("lteNumRbPerUserLayer0V"))
                    {
                        System.Array numRbPerUserLayer0V = (((Bebop.ManagedVector)(bebopOutputData["lteNumRbPerUserLayer0V"])).Data);
                        this.AccumulateVector(averageingCount, numRbPerUserLayer0V, NumRbPerUserLayer0V);
                        CalcEngineOutputData["lteNumRbPerUserLayer0V"] = NumRbPerUserLayer0V;
                    }

                    // rs+data
                    if (bebopOutputData.ContainsKey("lteNumRbPerUESpecificRSV"))
                    {
                        System.Array numRbPerUeRSV = (((Bebop.ManagedVector)(bebopOutputData["lteNumRbPerUESpecificRSV"])).Data);
                        this.AccumulateVector(averageingCount, numRbPerUeRSV, NumRbPerUESpecificRSV);
                        CalcEngineOutputData["lteNumRbPerUESpecificRSV"] = NumRbPerUESpecificRSV;
                    }

                    // Read with a direct cast outside any ContainsKey test, so the key has to be
                    // present whenever the frame summary is on.
                    lteFrameSummaryEvm = (double)bebopOutputData["lteInactiveEVM"];
                    this.AveragingLinearSub("lteInactiveEVM", CalcEngineOutputData, lteFrameSummaryEvm, averageingCount);

                    // Sib1 BR repetitions detected
                    if (bebopOutputData.ContainsKey("lteDetSIB1BRRepetitionNumPerFrameV"))
                    {
                        System.Array tempData = (((Bebop.ManagedVector)(bebopOutputData["lteDetSIB1BRRepetitionNumPerFrameV"])).Data);
                        // The detected repetitions are copied whole and replace the previous
                        // update's values.
                        this.DetSIB1BRRepetitionNumPerFrameV.CopyFrom(tempData, 0, 0, tempData.Length, true);
                        CalcEngineOutputData["lteDetSIB1BRRepetitionNumPerFrameV"] = DetSIB1BRRepetitionNumPerFrameV;
                    } // End if
                }

                // Runs when vectors are kept for manual use or when the frame summary is shown.
                // Per-user power is averaged; the identity vectors after it are copied, latest
                // update only.
                if (this.IsCopyAutoToManualVectorsCached || IsFrameSummaryTraceActive)
                {
                    // power vector
                    if (bebopOutputData.ContainsKey("ltePowerPerUserV"))
                    {
                        System.Array powerPerUserV = (((Bebop.ManagedVector)(bebopOutputData["ltePowerPerUserV"])).Data);
                        // This call passes the same linear weight used for the other per-user
                        // vectors.
                        this.AverageVectorLinear(averageingCount, powerPerUserV, PowerPerUserV, MaxUserNumber);
                        CalcEngineOutputData["ltePowerPerUserV"] = PowerPerUserV;
                    }
                    // for the decoded table
                    if (bebopOutputData.ContainsKey("lteRntiPerUserV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["lteRntiPerUserV"])).Data);
                        // Non-empty data is copied. An empty vector resizes the target to 0, so
                        // entries from an earlier update don't linger. A null Data leaves the
                        // target unchanged. In all three cases the target is published.
                        if ((data != null) && (data.Length > 0))
                        {
                            this.RntiPerUserV.CopyFrom(data, 0, 0, data.Length, true);
                        }
                        else if (data != null)
                        {
                            this.RntiPerUserV.Resize(0);
                        }
                        CalcEngineOutputData["lteRntiPerUserV"] = RntiPerUserV;
                    }
                    if (bebopOutputData.ContainsKey("lteDetActivePerUESpecificRSV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["lteDetActivePerUESpecificRSV"])).Data);
                        if ((data != null) && (data.Length > 0))
                        {
                            this.DetActivePerUESpecificRSV.CopyFrom(data, 0, 0, data.Length, true);
                        }
                        else if (data != null)
                        {
                            this.DetActivePerUESpecificRSV.Resize(0);
                        }
                        CalcEngineOutputData["lteDetActivePerUESpecificRSV"] = DetActivePerUESpecificRSV;
                    }
                    if (bebopOutputData.ContainsKey("LteDetectedNumLayersPerUserV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["LteDetectedNumLayersPerUserV"])).Data);
                        if ((data != null) && (data.Length > 0))
                        {
                            this.DetectedNumLayersPerUserV.CopyFrom(data, 0, 0, data.Length, true);
                        }
                        else if (data != null)
                        {
                            this.DetectedNumLayersPerUserV.Resize(0);
                        }
                        CalcEngineOutputData["LteDetectedNumLayersPerUserV"] = DetectedNumLayersPerUserV;
                    }
                    if (bebopOutputData.ContainsKey("LteDetectedPrecodingPerUserV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["LteDetectedPrecodingPerUserV"])).Data);
                        if ((data != null) && (data.Length > 0))
                        {
                            this.DetectedPrecodingPerUserV.CopyFrom(data, 0, 0, data.Length, true);
                        }
                        else if (data != null)
                        {
                            this.DetectedPrecodingPerUserV.Resize(0);
                        }
                        CalcEngineOutputData["LteDetectedPrecodingPerUserV"] = DetectedPrecodingPerUserV;
                    }
                    if (bebopOutputData.ContainsKey("LteDetectedRNTIPerUserV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["LteDetectedRNTIPerUserV"])).Data);
                        // The extra upper bound means an oversized vector is treated like an empty
                        // one and clears the target.
                        if ((data != null) && (data.Length > 0) && (data.Length <= MaxUserNumber))
                        {    // in order to have the correct size of the data, saw the bebop return a 256 dimension data
                            this.DetectedRNTIPerUserV.CopyFrom(data, 0, 0, data.Length, true);
                        }
                        else if (data != null)
                        {
                            this.DetectedRNTIPerUserV.Resize(0);
                        }
                        CalcEngineOutputData["LteDetectedRNTIPerUserV"] = DetectedRNTIPerUserV;
                    }
                }

                // Any MIMO display needs the inactive-path flag and the detected antennas.
                if (this.IsMimoInfoTableActive || this.IsMimoEqChFreqRespActive || this.IsMimoEqChFreqRespDiffActive || this.IsMimoEqImplsRespActive || this.IsMimoCTEActive)
                {
                    if (bebopOutputData.ContainsKey("lteIncludeInactivePaths"))
                    {
                        bool tempFlag = (bool)bebopOutputData["lteIncludeInactivePaths"];
                        // Kept on the instance as well as in the table, so later code can read the
                        // flag even in an update whose output lacks the key.
                        this.IncludeInactivePaths = tempFlag;
                        CalcEngineOutputData["lteIncludeInactivePaths"] = IncludeInactivePaths;
                    }

                    if (bebopOutputData.ContainsKey("lteDetAntennaV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["lteDetAntennaV"])).Data);
                        // Passes 1 as the weight, unlike the per-antenna vectors below, so the
                        // detected antennas aren't blended by the running count. It also passes
                        // int.MaxValue as the fourth argument, where the per-user vectors use
                        // MaxUserNumber.
                        this.AverageVectorLinear(1, data, DetAntennaV, int.MaxValue);
                        CalcEngineOutputData["lteDetAntennaV"] = DetAntennaV;
                    }
                }

                // MIMO info table: each per-antenna vector present in the output is averaged with
                // weight n and int.MaxValue as the fourth argument. The dB-reporting flag is
                // stored on the instance like the inactive-path flag.
                if (this.IsMimoInfoTableActive)
                {
                    if (bebopOutputData.ContainsKey("lteReportEvmInDb"))
                    {
                        bool tempFlag = (bool)bebopOutputData["lteReportEvmInDb"];
                        this.ReportEvmInDb = tempFlag;
                        CalcEngineOutputData["lteReportEvmInDb"] = ReportEvmInDb;
                    }

                    if (bebopOutputData.ContainsKey("ltePowerPerAntennaV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["ltePowerPerAntennaV"])).Data);
                        this.AverageVectorLinear(averageingCount, data, PowerPerAntennaV, int.MaxValue);
                        CalcEngineOutputData["ltePowerPerAntennaV"] = PowerPerAntennaV;
                    }

                    if (bebopOutputData.ContainsKey("lteTimingOffsetPerAntennaV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["lteTimingOffsetPerAntennaV"])).Data);
                        this.AverageVectorLinear(averageingCount, data, TimingOffsetPerAntennaV, int.MaxValue);
                        CalcEngineOutputData["lteTimingOffsetPerAntennaV"] = TimingOffsetPerAntennaV;
                    }

                    if (bebopOutputData.ContainsKey("ltePhaseOffsetPerAntennaV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["ltePhaseOffsetPerAntennaV"])).Data);
                        this.AverageVectorLinear(averageingCount, data, PhaseOffsetPerAntennaV, int.MaxValue);
                        CalcEngineOutputData["ltePhaseOffsetPerAntennaV"] = PhaseOffsetPerAntennaV;
                    }

                    if (bebopOutputData.ContainsKey("lteFreqOffsetPerAntennaV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["lteFreqOffsetPerAntennaV"])).Data);
                        this.AverageVectorLinear(averageingCount, data, FreqOffsetPerAntennaV, int.MaxValue);
                        CalcEngineOutputData["lteFreqOffsetPerAntennaV"] = FreqOffsetPerAntennaV;
                    }

                    if (bebopOutputData.ContainsKey("lteSymClkOffsetPerAntennaV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["lteSymClkOffsetPerAntennaV"])).Data);
                        this.AverageVectorLinear(averageingCount, data, SymClkOffsetPerAntennaV, int.MaxValue);
                        CalcEngineOutputData["lteSymClkOffsetPerAntennaV"] = SymClkOffsetPerAntennaV;
                    }

                    if (bebopOutputData.ContainsKey("lteRSEvmPerAntennaV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["lteRSEvmPerAntennaV"])).Data);
                        this.AverageVectorLinear(averageingCount, data, RSEvmPerAntennaV, int.MaxValue);
                        CalcEngineOutputData["lteRSEvmPerAntennaV"] = RSEvmPerAntennaV;
                    }

                    if (bebopOutputData.ContainsKey("lteCpePerAntennaV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["lteCpePerAntennaV"])).Data);
                        this.AverageVectorLinear(averageingCount, data, CpePerAntennaV, int.MaxValue);
                        CalcEngineOutputData["lteCpePerAntennaV"] = CpePerAntennaV;
                    }

                    if (bebopOutputData.ContainsKey("lteIQGainImbV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["lteIQGainImbV"])).Data);
                        this.AverageVectorLinear(averageingCount, data, IQGainImbV, int.MaxValue);
                        CalcEngineOutputData["lteIQGainImbV"] = IQGainImbV;
                    }

                    if (bebopOutputData.ContainsKey("lteIQQuadErrV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["lteIQQuadErrV"])).Data);
                        this.AverageVectorLinear(averageingCount, data, IQQuadErrV, int.MaxValue);
                        CalcEngineOutputData["lteIQQuadErrV"] = IQQuadErrV;
                    }

                    if (bebopOutputData.ContainsKey("lteIQTimingSkewV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["lteIQTimingSkewV"])).Data);
                        this.AverageVectorLinear(averageingCount, data, IQTimingSkewV, int.MaxValue);
                        CalcEngineOutputData["lteIQTimingSkewV"] = IQTimingSkewV;
                    }
                }

                if (this.IsMimoEqChFreqRespActive
                    || this.IsMimoEqChFreqRespDiffActive
                    || this.IsMimoEqImplsRespActive
                    || this.IsMimoCTEActive)
                {
                    // Copied raw, with no ContainsKey test, whenever any of the four MIMO response
                    // displays is on.
                    CalcEngineOutputData["lteNumInputChannels"] = bebopOutputData["lteNumInputChannels"];
                }

                if (this.IsMimoEqChFreqRespActive)
                {
                    // This key is cast without a ContainsKey test, so BEBOP must supply a
                    // Bebop.Managed2DVector whenever this display is on. The color vector is then
                    // sized to half the averaged vector's length, and the two other 2D responses
                    // below repeat the same steps.
                    System.Array data = (((Bebop.Managed2DVector)(bebopOutputData["lteChanEstPerAntennaV2D"])).Data);
                    this.AverageVectorLinear(averageingCount, data, ChanEstPerAntennaV2D, int.MaxValue);
                    CalcEngineOutputData["lteChanEstPerAntennaV2D"] = ChanEstPerAntennaV2D;
                    ChanEstPerAntennaV2DColor.Resize(ChanEstPerAntennaV2D.Length / 2);
                    CalcEngineOutputData["lteChanEstPerAntennaV2DColor"] = ChanEstPerAntennaV2DColor;
                }

                if (this.IsMimoEqChFreqRespDiffActive)
                {
                    System.Array data = (((Bebop.Managed2DVector)(bebopOutputData["lteChanEstDiffPerAntennaV2D"])).Data);
                    this.AverageVectorLinear(averageingCount, data, ChanEstDiffPerAntennaV2D, int.MaxValue);
                    CalcEngineOutputData["lteChanEstDiffPerAntennaV2D"] = ChanEstDiffPerAntennaV2D;
                    ChanEstDiffPerAntennaV2DColor.Resize(ChanEstDiffPerAntennaV2D.Length / 2);
                    CalcEngineOutputData["lteChanEstDiffPerAntennaV2DColor"] = ChanEstDiffPerAntennaV2DColor;
                }

                if (this.IsMimoEqImplsRespActive)
                {
                    // The impulse response comes from the instance's instantaneous vector through
                    // ToArray, not from bebopOutputData.
                    System.Array data = ChanEstImpPerAntennaInstV2D.ToArray();
                    this.AverageVectorLinear(averageingCount, data, ChanEstImpPerAntennaV2D, int.MaxValue);
                    CalcEngineOutputData["lteChanEstImpPerAntennaV2D"] = ChanEstImpPerAntennaV2D;
                    ChanEstImpPerAntennaV2DColor.Resize(ChanEstImpPerAntennaV2D.Length / 2);
                    CalcEngineOutputData["lteChanEstImpPerAntennaV2DColor"] = ChanEstImpPerAntennaV2DColor;
                }

                if (this.IsMimoCTEActive)
                {
                    System.Array data = (((Bebop.Managed2DVector)(bebopOutputData["lteCpePerAntennaV2D"])).Data);
                    this.AverageVectorLinear(averageingCount, data, CpePerAntennaV2D, int.MaxValue);
                    CalcEngineOutputData["lteCpePerAntennaV2D"] = CpePerAntennaV2D;
                    CpePerAntennaV2DColor.Resize(CpePerAntennaV2D.Length / 2);
                    CalcEngineOutputData["lteCpePerAntennaV2DColor"] = CpePerAntennaV2DColor;
                }

                if (this.IsEqChanFreqRespActive ||
                    this.IsEqChanFreqRespInstActive ||
                    this.IsPerSlotEqChanFreqRespActive)
                {
                    // This overload takes no fourth argument. The averaged vector, its color
                    // vector and the instantaneous input are all published, so the display can
                    // show either the average or the latest capture.
                    this.AverageVectorLinear(averageingCount, EqChanFreqRespInstV, EqChanFreqRespV);
                    CalcEngineOutputData["fofdmEqChanFreqV"] = this.EqChanFreqRespV;
                    CalcEngineOutputData["fofdmEqChanFreqVColor"] = this.EqChanFreqRespVColor;
                    CalcEngineOutputData["fofdmEqChanFreqVInst"] = this.EqChanFreqRespInstV;
                }

                if (this.IsEqChanFreqRespDiffActive ||
                    this.IsEqChanFreqRespDiffInstActive)
                {
                    // The difference response follows the same pattern as the response above.
                    this.AverageVectorLinear(averageingCount, EqChanFreqRespDiffInstV, EqChanFreqRespDiffV);
                    CalcEngineOutputData["lteEqChanFreqDiffV"] = this.EqChanFreqRespDiffV;
                    CalcEngineOutputData["lteEqChanFreqDiffVColor"] = this.EqChanFreqRespDiffVColor;
                    CalcEngineOutputData["lteEqChanFreqDiffVInst"] = this.EqChanFreqRespDiffInstV;
                }

                // Impulse response, CPE and per-slot frequency error are published from instance
                // vectors as they stand, without averaging here.
                if (this.IsEqImpulseResponseActive)
                {
                    CalcEngineOutputData["fofdmEqImpV"] = this.EqImpulseResponseInstV;
                    CalcEngineOutputData["fofdmEqImpVColor"] = this.EqImpulseResponseVColor;
                }

                if (this.IsCTEActive)
                {
                    CalcEngineOutputData["fofdmCPEV"] = this.CpeV;
                }

                if (this.IsFreqErrPerSlotActive)
                {
                    CalcEngineOutputData["lteFreqErrPerSlotV"] = this.FreqErrPerSlotV;
                }

                if (IsDLRbErrorMagSpectrum1Active ||
                    IsDLRbErrorMagTime1Active ||
                    IsDLRbErrorPowerSpectrum1Active ||
                    IsDLRbErrorPowerTime1Active)
                {
                    // The per-RB displays need the adjusted per-RB channel type and, as
                    // companions, RS and reference power.
                    AdjustChanType(ChanTypePerRBLayer0VTemp, ChanTypePerRBLayer0V, ChanTypePerRBLayer0VTemp.Length, false);
                    CalcEngineOutputData["lteChanTypePerRBLayer0V"] = ChanTypePerRBLayer0V;
                    // With the frame summary active, these three keys were already updated in this
                    // call, so the guard keeps them from being averaged or accumulated twice in
                    // one update.
                    if (!IsFrameSummaryTraceActive)
                    {
                        value = (double)bebopOutputData["lteRSPower"];
                        this.AveragingLinearSub("lteRSPower", CalcEngineOutputData, value, averageingCount);
                        this.AccumulateSub("lteRSNumRb", CalcEngineOutputData, bebopOutputData, averageingCount);
                        value = (double)bebopOutputData["lteRefPower"];
                        this.AveragingLinearSub("lteRefPower", CalcEngineOutputData, value, averageingCount);
                    }
                }

                if (IsDLRbErrorMagSpectrum1Active || IsDLRbErrorMagTime1Active)
                {
                    // Passes 0 as the replacement for invalid entries before the vector is
                    // published.
                    ReplaceInvalidResultWithDefaultValue(RbErrorMagV, 0);
                    this.CalcEngineOutputData["lteEvmPerRBLayer0V"] = this.RbErrorMagV;
                }

                if (IsDLRbErrorPowerSpectrum1Active || IsDLRbErrorPowerTime1Active)
                {
                    ReplaceInvalidResultWithDefaultValue(PwrPerRBLayer0V, 0);
                    this.CalcEngineOutputData["ltePwrPerRBLayer0V"] = this.PwrPerRBLayer0V;
                }

                // Decode info table: six counts are read with direct int casts, so BEBOP must
                // supply them while the table is on. The per-frame and PDCCH vectors go through
                // CheckAndCopyFromBebop, which is given each key and its target vector.
                if (this.IsDlDecodeInfoTableActive)
                {
                    int number = (int)bebopOutputData["lteNumDecodedFrames"];
                    CalcEngineOutputData["lteNumDecodedFrames"] = number;

                    number = (int)bebopOutputData["lteNumDecodedSlots"];
                    CalcEngineOutputData["lteNumDecodedSlots"] = number;

                    number = (int)bebopOutputData["lteMaxDecodedPhich"];
                    CalcEngineOutputData["lteMaxDecodedPhich"] = number;

                    number = (int)bebopOutputData["lteMaxDecodedPdcch"];
                    CalcEngineOutputData["lteMaxDecodedPdcch"] = number;

                    number = (int)bebopOutputData["lteMaxDecodedPhichPerSF"];
                    CalcEngineOutputData["lteMaxDecodedPhichPerSF"] = number;

                    number = (int)bebopOutputData["lteMaxDecodedPdcchPerSF"];
                    CalcEngineOutputData["lteMaxDecodedPdcchPerSF"] = number;

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetNumTxAntennaPerFrameV", DetNumTxAntennaPerFrameV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetTransmissionBWPerFrameV", DetTransmissionBWPerFrameV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPhichAllocPerFrameV", DetPhichAllocPerFrameV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPhichDurationModePerFrameV", DetPhichDurationModePerFrameV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetSystemFrameNumberPerFrameV", DetSystemFrameNumberPerFrameV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetNumPDCCHSymPerSlotV", DetNumPDCCHSymPerSlotV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchRntiV", DetPdcchRntiV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchPayloadLenV", DetPdcchPayloadLenV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchCceAggLevV", DetPdcchCceAggLevV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchCceOffsetV", DetPdcchCceOffsetV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchDciFormatV", DetPdcchDciFormatV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchRbAssignTypeV", DetPdcchRbAssignTypeV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchRbAssignWord0V", DetPdcchRbAssignWord0V);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchRbAssignWord1V", DetPdcchRbAssignWord1V);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchTb1ModCodingV", DetPdcchTb1ModCodingV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchTb1NewDataV", DetPdcchTb1NewDataV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchTb1RedundVerV", DetPdcchTb1RedundVerV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchTb2ModCodingV", DetPdcchTb2ModCodingV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchTb2NewDataV", DetPdcchTb2NewDataV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchTb2RedundVerV", DetPdcchTb2RedundVerV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchHarqProcessV", DetPdcchHarqProcessV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchTPCV", DetPdcchTPCV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchFmt3TPCWord0V", DetPdcchFmt3TPCWord0V);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchFmt3TPCWord1V", DetPdcchFmt3TPCWord1V);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchUlCyclicShiftV", DetPdcchUlCyclicShiftV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchTddAssignIndexV", DetPdcchTddAssignIndexV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchUlCqiRequestV", DetPdcchUlCqiRequestV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchTPMIV", DetPdcchTPMIV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchFmtSpecificFlagV", DetPdcchFmtSpecificFlagV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchNumPrbV", DetPdcchNumPrbV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchTb1TbsV", DetPdcchTb1TbsV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchTb2TbsV", DetPdcchTb2TbsV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchTb1CrcV", DetPdcchTb1CrcV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchTb2CrcV", DetPdcchTb2CrcV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchTb1PwrPaDbV", DetPdcchTb1PwrPaDbV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchTb2PwrPaDbV", DetPdcchTb2PwrPaDbV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchPwrBoostDbV", DetPdcchPwrBoostDbV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchScramblingIdentityV", this.DetPdcchScramblingIDV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchCarrierIndicatorV", this.DetPdcchCarrierIndicatorV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchSrsRequestV", this.DetPdcchSrsRequestV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPdcchResourceAllocTypeV", this.DetPdcchResourceAllocTypeV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPhichAckNackV", this.DetPhichAckNackV);
                }

                // Copies the detected per-user and per-allocation settings for manual use. Each is
                // copied whole and none is averaged, so the latest update replaces the previous
                // one.
                if (this.IsCopyAutoToManualVectorsCached)
                {
                    if (bebopOutputData.ContainsKey("LteDetectedNumCodewordsPerUserV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["LteDetectedNumCodewordsPerUserV"])).Data);
                        this.DetectedNumCodewordsPerUserV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["LteDetectedNumCodewordsPerUserV"] = DetectedNumCodewordsPerUserV;
                    }

                    if (bebopOutputData.ContainsKey("LteDetectedCDDPerUserV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["LteDetectedCDDPerUserV"])).Data);
                        this.DetectedCDDPerUserV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["LteDetectedCDDPerUserV"] = DetectedCDDPerUserV;
                    }

                    if (bebopOutputData.ContainsKey("LteDetectedCodebookIdxPerUserV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["LteDetectedCodebookIdxPerUserV"])).Data);
                        this.DetectedCodebookIdxPerUserV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["LteDetectedCodebookIdxPerUserV"] = DetectedCodebookIdxPerUserV;
                    }

                    if (bebopOutputData.ContainsKey("LteDetectedCW0EnabledPerUserV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["LteDetectedCW0EnabledPerUserV"])).Data);
                        this.DetectedCW0EnabledPerUserV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["LteDetectedCW0EnabledPerUserV"] = DetectedCW0EnabledPerUserV;
                    }

                    if (bebopOutputData.ContainsKey("LteDetectedCW1EnabledPerUserV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["LteDetectedCW1EnabledPerUserV"])).Data);
                        this.DetectedCW1EnabledPerUserV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["LteDetectedCW1EnabledPerUserV"] = DetectedCW1EnabledPerUserV;
                    }

                    if (bebopOutputData.ContainsKey("LteDetectedNumAllocsPerUserV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["LteDetectedNumAllocsPerUserV"])).Data);
                        this.DetectedNumAllocsPerUserV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["LteDetectedNumAllocsPerUserV"] = DetectedNumAllocsPerUserV;
                    }

                    if (bebopOutputData.ContainsKey("LteDetectedRbStartPerAllocV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["LteDetectedRbStartPerAllocV"])).Data);
                        this.DetectedRbStartPerAllocV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["LteDetectedRbStartPerAllocV"] = DetectedRbStartPerAllocV;
                    }

                    if (bebopOutputData.ContainsKey("LteDetectedRbEndPerAllocV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["LteDetectedRbEndPerAllocV"])).Data);
                        this.DetectedRbEndPerAllocV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["LteDetectedRbEndPerAllocV"] = DetectedRbEndPerAllocV;
                    }

                    if (bebopOutputData.ContainsKey("LteDetectedSlotStartPerAllocV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["LteDetectedSlotStartPerAllocV"])).Data);
                        this.DetectedSlotStartPerAllocV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["LteDetectedSlotStartPerAllocV"] = DetectedSlotStartPerAllocV;
                    }

                    if (bebopOutputData.ContainsKey("LteDetectedSlotEndPerAllocV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["LteDetectedSlotEndPerAllocV"])).Data);
                        this.DetectedSlotEndPerAllocV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["LteDetectedSlotEndPerAllocV"] = DetectedSlotEndPerAllocV;
                    }

                    if (bebopOutputData.ContainsKey("LteDetectedModTypePerAllocV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["LteDetectedModTypePerAllocV"])).Data);
                        this.DetectedModTypePerAllocV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["LteDetectedModTypePerAllocV"] = DetectedModTypePerAllocV;
                    }

                    if (bebopOutputData.ContainsKey("LteDetectedCW1ModTypePerAllocV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["LteDetectedCW1ModTypePerAllocV"])).Data);
                        this.DetectedCW1ModTypePerAllocV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["LteDetectedCW1ModTypePerAllocV"] = DetectedCW1ModTypePerAllocV;
                    }

                    if (bebopOutputData.ContainsKey("LteDetectedPowerPerAllocV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["LteDetectedPowerPerAllocV"])).Data);
                        this.DetectedPowerPerAllocV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["LteDetectedPowerPerAllocV"] = DetectedPowerPerAllocV;
                    }

                    if (bebopOutputData.ContainsKey("LteDetectedPowerCW1PerAllocV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["LteDetectedPowerCW1PerAllocV"])).Data);
                        this.DetectedPowerCW1PerAllocV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["LteDetectedPowerCW1PerAllocV"] = DetectedPowerCW1PerAllocV;
                    }

                    if (bebopOutputData.ContainsKey("LteDetectedFrameIndexPerAllocV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["LteDetectedFrameIndexPerAllocV"])).Data);
                        this.DetectedFrameIndexPerAllocV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["LteDetectedFrameIndexPerAllocV"] = DetectedFrameIndexPerAllocV;
                    }

                    // virtual rs info
                    if (bebopOutputData.ContainsKey("lteDetUserSpecificRSPowerV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["lteDetUserSpecificRSPowerV"])).Data);
                        this.DetUserSpecificRSPowerV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["lteDetUserSpecificRSPowerV"] = DetUserSpecificRSPowerV;
                    }

                    if (bebopOutputData.ContainsKey("lteDetUserSpecificRSAntennaPortIndexV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["lteDetUserSpecificRSAntennaPortIndexV"])).Data);
                        this.DetUserSpecificRSAntennaPortIndexV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["lteDetUserSpecificRSAntennaPortIndexV"] = DetUserSpecificRSAntennaPortIndexV;
                    }

                    // nSCID per user rs
                    if (bebopOutputData.ContainsKey("lteDetNscidV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["lteDetNscidV"])).Data);
                        this.DetNscidV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["lteDetNscidV"] = DetNscidV;
                    }

                    if (bebopOutputData.ContainsKey("lteDetPmchActiveV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["lteDetPmchActiveV"])).Data);
                        this.DetPmchActiveV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["lteDetPmchActiveV"] = DetPmchActiveV;
                    }

                    if (bebopOutputData.ContainsKey("lteDetPmchModTypeV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["lteDetPmchModTypeV"])).Data);
                        this.DetPmchModTypeV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["lteDetPmchModTypeV"] = DetPmchModTypeV;
                    }
                }

                // User-specific RS weight tables: the flag and each vector are copied through only
                // when present in the output.
                if (IsUERSWeightsActive)
                {
                    // rs + user specific rs case
                    if (bebopOutputData.ContainsKey("lteCellRSCompDoneForUERS"))
                    {
                        bool tempFlag = (bool)bebopOutputData["lteCellRSCompDoneForUERS"];
                        CalcEngineOutputData["lteCellRSCompDoneForUERS"] = tempFlag;
                    }

                    if (bebopOutputData.ContainsKey("lteNumLayersPerUESpecificRSV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["lteNumLayersPerUESpecificRSV"])).Data);
                        this.NumLayersPerUESpecificRSV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["lteNumLayersPerUESpecificRSV"] = NumLayersPerUESpecificRSV;
                    }

                    if (bebopOutputData.ContainsKey("lteEqPointsPerUESpecificRSLayer0V"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["lteEqPointsPerUESpecificRSLayer0V"])).Data);
                        this.EqPointsPerUESpecificRSLayer0V.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["lteEqPointsPerUESpecificRSLayer0V"] = EqPointsPerUESpecificRSLayer0V;
                    }

                    if (bebopOutputData.ContainsKey("lteLocUESpecificRSLayer0V"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["lteLocUESpecificRSLayer0V"])).Data);
                        this.LocUESpecificRSLayer0V.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["lteLocUESpecificRSLayer0V"] = LocUESpecificRSLayer0V;
                    }

                    if (bebopOutputData.ContainsKey("lteValueUESpecificRSInput0Layer0V"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["lteValueUESpecificRSInput0Layer0V"])).Data);
                        this.ValueUESpecificRSInput0Layer0V.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["lteValueUESpecificRSInput0Layer0V"] = ValueUESpecificRSInput0Layer0V;
                    }

                    if (bebopOutputData.ContainsKey("lteRBEqPointsPerUESpecificRSLayer0V"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["lteRBEqPointsPerUESpecificRSLayer0V"])).Data);
                        this.RBEqPointsPerUESpecificRSLayer0V.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["lteRBEqPointsPerUESpecificRSLayer0V"] = RBEqPointsPerUESpecificRSLayer0V;
                    }

                    if (bebopOutputData.ContainsKey("lteRBLocUESpecificRSLayer0V"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["lteRBLocUESpecificRSLayer0V"])).Data);
                        this.RBLocUESpecificRSLayer0V.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["lteRBLocUESpecificRSLayer0V"] = RBLocUESpecificRSLayer0V;
                    }

                    if (bebopOutputData.ContainsKey("lteRBValueUESpecificRSInput0Layer0V"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["lteRBValueUESpecificRSInput0Layer0V"])).Data);
                        this.RBValueUESpecificRSInput0Layer0V.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["lteRBValueUESpecificRSInput0Layer0V"] = RBValueUESpecificRSInput0Layer0V;
                    }

                    if (bebopOutputData.ContainsKey("lteUserValueUESpecificRSInput0Layer0V"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["lteUserValueUESpecificRSInput0Layer0V"])).Data);
                        this.UserValueUESpecificRSInput0Layer0V.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["lteUserValueUESpecificRSInput0Layer0V"] = UserValueUESpecificRSInput0Layer0V;
                    }
                }

                // Decoded symbol table: channel types are adjusted with true as the last argument,
                // where FofdmModFmt uses false. Code lengths and symbols are published from
                // instance buffers, the key acting only as a presence test.
                if (IsDecodedSymbolTableActive)
                {
                    if (bebopOutputData.ContainsKey("lteMaxNumDecodedSymsPerSFCW0"))
                    {
                        int number = (int)bebopOutputData["lteMaxNumDecodedSymsPerSFCW0"];
                        CalcEngineOutputData["lteMaxNumDecodedSymsPerSFCW0"] = number;
                    }

                    if (bebopOutputData.ContainsKey("lteDecodedChanTypeCW0V"))
                    {
                        this.AdjustChanType(DecodedChanTypeCW0VTemp, DecodedChanTypeCW0V, DecodedChanTypeCW0VTemp.Length, true);
                        CalcEngineOutputData["lteDecodedChanTypeCW0V"] = DecodedChanTypeCW0V;
                    }

                    if (bebopOutputData.ContainsKey("lteDecodedCodelenCW0V"))
                    {
                        CalcEngineOutputData["lteDecodedCodelenCW0V"] = DecodedCodelenCW0V;
                    }

                    if (bebopOutputData.ContainsKey("lteDecodedSymCW0BV"))
                    {
                        CalcEngineOutputData["lteDecodedSymCW0BV"] = DecodedSymCW0BV;
                    }
                }

                // The symbol table also publishes the instance buffer SymLayer0BV, gated on the
                // key.
                if (IsSymbolTableActive)
                {
                    if (bebopOutputData.ContainsKey("lteSymLayer0BV"))
                    {
                        CalcEngineOutputData["lteSymLayer0BV"] = SymLayer0BV;
                    }
                }
            }
            else
            {
                // Uplink branch. PRACH activity decides which key carries the IQ traces and how
                // many points make up an error-vector row.
                bool prachActive = (bool)ParameterData["ltePRACHActive"];
                if (IsChanTypeNeeded &&
                        bebopOutputData.ContainsKey("lteChanTypeLayer0V"))
                {
                    this.AdjustChanType(FofdmModFmtTemp, FofdmModFmt, FofdmModFmtTemp.Length, false);
                    CalcEngineOutputData["lteChanTypeLayer0V"] = FofdmModFmt;
                }

                if (IsIqMeasTraceActive || IsIqMeasTimeTraceActive)
                {
                    // With PRACH active the measured trace goes under fofdmMeasV, otherwise under
                    // lteMeasIdftLayer0V. Either way the value is the IqMeas buffer.
                    string preMethod = prachActive ? "fofdmMeasV" : "lteMeasIdftLayer0V";
                    if (bebopOutputData.ContainsKey(preMethod))
                    {
                        CalcEngineOutputData[preMethod] = IqMeas;
                    }
                }

                // This block runs after the one above. When both write fofdmMeasV, the table
                // therefore ends up holding IqFreqMeas.
                if (IsIqFreqMeasTraceActive)
                {
                    if (bebopOutputData.ContainsKey("fofdmMeasV"))
                    {
                        CalcEngineOutputData["fofdmMeasV"] = IqFreqMeas;
                    }
                }

                if (IsIqFreqRefTraceActive)
                {
                    if (bebopOutputData.ContainsKey("fofdmRefV"))
                    {
                        CalcEngineOutputData["fofdmRefV"] = IqFreqRef;
                    }
                }

                // Same state-position handling as the downlink branch, including the 672560 cap,
                // the two-zero fallback and null leaving the vector unchanged.
                if (IsConstellationNeeded && bebopOutputData.ContainsKey("fofdmStatePosV"))
                {
                    System.Array statePosV = (((Bebop.ManagedVector)(bebopOutputData["fofdmStatePosV"])).Data);
                    if ((statePosV != null) && (statePosV.Length > 1))
                    {
                        // 672560 == max number of carriers (20) * max num of words per carrier (1681400) / 50.
                        int dataMaxLength = Math.Min(statePosV.Length, 672560);
                        this.FofdmStatePos.CopyFrom(statePosV, 0, 0, dataMaxLength, true);
                    }
                    else if (statePosV != null)
                    {
                        this.FofdmStatePos.Resize(2);
                        this.FofdmStatePos[0] = 0;
                        this.FofdmStatePos[1] = 0;
                    }

                    CalcEngineOutputData["fofdmStatePosV"] = FofdmStatePos;
                }

                // The reference trace is published under its key without a ContainsKey test,
                // unlike the measured trace.
                if (IsIqRefTraceActive || IsIqRefTimeTraceActive)
                {
                    string preMethod = prachActive ? "fofdmRefV" : "lteRefIdftV";
                    CalcEngineOutputData[preMethod] = IqRef;
                }

                if (this.IsErrorVectorSpectrumTraceActive ||
                    this.IsErrorVectorTimeTraceActive ||
                    this.IsRmsErrorVectorSpectrumTraceActive ||
                    this.IsRmsErrorVectorTimeTraceActive)
                {
                    // Unlike the downlink branch, the uplink error-vector block also requires
                    // fofdmErrVectV in the output before it scales and reduces anything.
                    if (bebopOutputData.ContainsKey("fofdmErrVectV"))
                    {
                        // Avoid Wrong Magnitude in Traces 
                        for (int i = 0; i < ErrorVectorV.Length; i++)
                        {
                            ErrorVectorV[i] *= 100;
                        }
                        CalcEngineOutputData["fofdmErrVectV"] = ErrorVectorV;

                        // In this branch isDownlink is false, so the second value of each pair is
                        // used, for example 300 at 5 MHz and 1200 for the default row.
                        int bw = (int)ParameterData["lteTransmissionBW"];
                        int numOfSCInSlot = 0;
                        switch (bw)
                        {
                            case 1:
                                {
                                    // 1.4 MHz Transmission BW
                                    numOfSCInSlot = isDownlink ? 73 : 72;
                                    break;
                                }
                            case 2:
                                {
                                    // 3 MHz Transmission BW
                                    numOfSCInSlot = isDownlink ? 181 : 180;
                                    break;
                                }
                            case 3:
                                {
                                    // 5 MHz Transmission BW
                                    numOfSCInSlot = isDownlink ? 301 : 300;
                                    break;
                                }
                            case 4:
                                {
                                    // 10 MHz Transmission BW
                                    numOfSCInSlot = isDownlink ? 601 : 600;
                                    break;
                                }
                            case 5:
                                {
                                    // 15 MHz Transmission BW
                                    numOfSCInSlot = isDownlink ? 901 : 900;
                                    break;
                                }
                            case 6:
                            default:
                                {
                                    // 20 MHz Transmission BW
                                    numOfSCInSlot = isDownlink ? MaxNumOfSubcarriers : 1200;
                                    break;
                                }
                        }

                        // Finds the configuration index of the first PRACH entry marked exactly 1.
                        // It stays 0 when PRACH is off or no entry is marked.
                        float prachConfigIdx = 0;
                        if (prachActive)
                        {
                            // Both vectors come from ParameterData as Bebop.ManagedVector, and
                            // their Data arrays must be float[] for these casts to succeed.
                            float[] prachActiveV = (float[])((Bebop.ManagedVector)ParameterData["ltePRACHActiveV"]).Data;
                            float[] prachConfigIdxV = (float[])((Bebop.ManagedVector)ParameterData["ltePRACHConfigIdxV"]).Data;
                            for (int k = 0; k < prachActiveV.Length; k++)
                            {
                                if (prachActiveV[k] == 1)
                                {
                                    prachConfigIdx = prachConfigIdxV[k];
                                    break;
                                }
                            }
                        }

                        // With PRACH on, the row length is multiplied by NumPuschWordsPerCqi. For
                        // duplex mode 2 with a configuration index above 47, it is also divided by
                        // 6 with truncation. Example with NumPuschWordsPerCqi 12 at the default
                        // width: 1200*12 = 14400, then 2400.
                        if (prachActive)
                        {
                            numOfSCInSlot *= NumPuschWordsPerCqi;
                            if (frameExistFlag && prachConfigIdx > 47)
                            {
                                numOfSCInSlot /= 6;
                            }
                        }

                        int scInd = numOfSCInSlot;
                        // The row count and the two RMS loops then follow the downlink layout,
                        // using numOfSCInSlot points per row.
                        int slotInd = ErrorVectorV.Length / scInd;

                        if (this.IsRmsErrorVectorSpectrumTraceActive)
                        {
                            RmsErrorVectorSpectrumV.Resize(numOfSCInSlot);
                            for (int i = 0; i < scInd; i++)
                            {
                                double sumOfSquares = 0;
                                int dataNumber = 0;
                                for (int j = 0; j < slotInd / 2; j++)
                                {
                                    if (FofdmModFmt[i + (j * scInd)] != 0)
                                    {
                                        sumOfSquares = sumOfSquares + (ErrorVectorV[2 * (i + (j * scInd))] * ErrorVectorV[2 * (i + (j * scInd))])
                                                           + (ErrorVectorV[(2 * (i + (j * scInd))) + 1] * ErrorVectorV[(2 * (i + (j * scInd))) + 1]);

                                        dataNumber++;
                                    }
                                }

                                if (dataNumber == 0)
                                {
                                    RmsErrorVectorSpectrumV[i] = 0;
                                }
                                else
                                {
                                    RmsErrorVectorSpectrumV[i] = (float)Math.Sqrt(sumOfSquares / dataNumber);
                                }
                            }
                            CalcEngineOutputData["fofdmErrVectVSpectrumRms"] = RmsErrorVectorSpectrumV;
                        }

                        if (this.IsRmsErrorVectorTimeTraceActive)
                        {
                            RmsErrorVectorTimeV.Resize(slotInd / 2);
                            for (int i = 0; i < (slotInd / 2); i++)
                            {
                                double sumOfSquares = 0;
                                int dataNumber = 0;
                                for (int j = 0; j < scInd; j++)
                                {
                                    if (FofdmModFmt[(i * scInd) + j] != 0)
                                    {
                                        sumOfSquares = sumOfSquares + (ErrorVectorV[2 * ((i * scInd) + j)] * ErrorVectorV[2 * ((i * scInd) + j)])
                                                       + (ErrorVectorV[(2 * ((i * scInd) + j)) + 1] * ErrorVectorV[(2 * ((i * scInd) + j)) + 1]);
                                        dataNumber++;
                                    }
                                }

                                RmsErrorVectorTimeV[i] = dataNumber == 0 ? 0 : (float)Math.Sqrt(sumOfSquares / dataNumber);
                            }
                            CalcEngineOutputData["fofdmErrVectVTimeRms"] = RmsErrorVectorTimeV;
                        }
                    }
                }

                // Uplink frame summary: PXCCH, PUCCH-RS, SRS and PRACH EVM and power are averaged,
                // and their NumRb values go through AccumulateSub. Every scalar key is cast
                // directly, so each must be present while the summary is on.
                if (IsFrameSummaryTraceActive)
                {
                    double lteFrameSummaryEvm = 0;

                    // PXCCH
                    lteFrameSummaryEvm = (double)bebopOutputData["ltePXCCHEVM"];
                    AveragingLinearSub("ltePXCCHEVM", CalcEngineOutputData, lteFrameSummaryEvm, averageingCount);

                    // PUCCH-RS
                    lteFrameSummaryEvm = (double)bebopOutputData["ltePUCCHRSEVM"];
                    AveragingLinearSub("ltePUCCHRSEVM", CalcEngineOutputData, lteFrameSummaryEvm, averageingCount);

                    // SRS
                    lteFrameSummaryEvm = (double)bebopOutputData["lteSRSEVM"];
                    AveragingLinearSub("lteSRSEVM", CalcEngineOutputData, lteFrameSummaryEvm, averageingCount);

                    // PRACH
                    lteFrameSummaryEvm = (double)bebopOutputData["ltePRACHEVM"];
                    AveragingLinearSub("ltePRACHEVM", CalcEngineOutputData, lteFrameSummaryEvm, averageingCount);

                    value = (double)bebopOutputData["ltePXCCHPower"];
                    AveragingLinearSub("ltePXCCHPower", CalcEngineOutputData, value, averageingCount);
                    value = (double)bebopOutputData["ltePUCCHRSPower"];
                    AveragingLinearSub("ltePUCCHRSPower", CalcEngineOutputData, value, averageingCount);
                    value = (double)bebopOutputData["lteSRSPower"];
                    AveragingLinearSub("lteSRSPower", CalcEngineOutputData, value, averageingCount);
                    value = (double)bebopOutputData["ltePRACHPower"];
                    AveragingLinearSub("ltePRACHPower", CalcEngineOutputData, value, averageingCount);

                    this.AccumulateSub("ltePXCCHNumRb", CalcEngineOutputData, bebopOutputData, averageingCount);
                    this.AccumulateSub("ltePUCCHRSNumRb", CalcEngineOutputData, bebopOutputData, averageingCount);
                    this.AccumulateSub("lteSRSNumRb", CalcEngineOutputData, bebopOutputData, averageingCount);
                    this.AccumulateSub("ltePRACHNumRb", CalcEngineOutputData, bebopOutputData, averageingCount);
                    value = (double)bebopOutputData["lteRefPower"];
                    this.AveragingLinearSub("lteRefPower", CalcEngineOutputData, value, averageingCount);

                    // user evm
                    if (bebopOutputData.ContainsKey("lteEvmPerUserV"))
                    {
                        System.Array evmPerUserV = (((Bebop.ManagedVector)(bebopOutputData["lteEvmPerUserV"])).Data);
                        AverageVectorLinear(averageingCount, evmPerUserV, this.EvmPerUserV, MaxUserNumber);
                        CalcEngineOutputData["lteEvmPerUserV"] = EvmPerUserV;
                    }

                    // modfromat per user
                    if (bebopOutputData.ContainsKey("lteModFormatPerUserV"))
                    {
                        System.Array modFormatPerUserV = (((Bebop.ManagedVector)(bebopOutputData["lteModFormatPerUserV"])).Data);
                        ModFormatPerUserV.CopyFrom(modFormatPerUserV, 0, 0, modFormatPerUserV.Length, true);
                        CalcEngineOutputData["lteModFormatPerUserV"] = ModFormatPerUserV;
                    }

                    // NumRb per user
                    if (bebopOutputData.ContainsKey("lteNumRbPerUserV"))
                    {
                        System.Array numRbPerUserV = (((Bebop.ManagedVector)(bebopOutputData["lteNumRbPerUserV"])).Data);
                        AccumulateVector(averageingCount, numRbPerUserV, NumRbPerUserV);
                        CalcEngineOutputData["lteNumRbPerUserV"] = NumRbPerUserV;
                    }

                    if (bebopOutputData.ContainsKey("ltedetPucchFormatPerSlotV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["ltedetPucchFormatPerSlotV"])).Data);
                        // Same rule as the downlink RNTI vectors: a non-empty vector within
                        // MaxUserNumber is copied, otherwise the target is emptied. The same key
                        // is copied again into detPucchFormatPerSlotV further down, with no length
                        // limit, when vectors are kept for manual use.
                        if ((data != null) && (data.Length > 0) && (data.Length <= MaxUserNumber))
                        {
                            this.DetectedPUCCHFormatPerSlotV.CopyFrom(data, 0, 0, data.Length, true);
                        }
                        else if (data != null)
                        {
                            this.DetectedPUCCHFormatPerSlotV.Resize(0);
                        }
                        CalcEngineOutputData["ltedetPucchFormatPerSlotV"] = DetectedPUCCHFormatPerSlotV;
                    }

                    value = (double)bebopOutputData["lteInactiveEVM"];
                    AveragingLinearSub("lteInactiveEVM", CalcEngineOutputData, value, averageingCount);

                    value = (double)bebopOutputData["lteRSPower"];
                    AveragingLinearSub("lteRSPower", CalcEngineOutputData, value, averageingCount);
                    this.AccumulateSub("lteRSNumRb", CalcEngineOutputData, bebopOutputData, averageingCount);
                }

                // Same weighted average of per-user power as in the downlink branch.
                if ((IsFrameSummaryTraceActive || this.IsCopyAutoToManualVectorsCached))
                {
                    // power vector
                    if (bebopOutputData.ContainsKey("ltePowerPerUserV"))
                    {
                        System.Array powerPerUserV = (((Bebop.ManagedVector)(bebopOutputData["ltePowerPerUserV"])).Data);
                        // This uplink call passes the linear weight, as the downlink call above
                        // does.
                        AverageVectorLinear(averageingCount, powerPerUserV, PowerPerUserV, MaxUserNumber);
                        CalcEngineOutputData["ltePowerPerUserV"] = PowerPerUserV;
                    }
                }

                if (this.IsEqChanFreqRespActive ||
                    this.IsEqChanFreqRespInstActive ||
                    this.IsPerSlotEqChanFreqRespActive)
                {
                    this.AverageVectorLinear(averageingCount, EqChanFreqRespInstV, EqChanFreqRespV);
                    CalcEngineOutputData["fofdmEqChanFreqV"] = this.EqChanFreqRespV;
                    CalcEngineOutputData["fofdmEqChanFreqVColor"] = this.EqChanFreqRespVColor;
                    CalcEngineOutputData["fofdmEqChanFreqVInst"] = this.EqChanFreqRespInstV;
                }

                if (this.IsEqChanFreqRespDiffActive ||
                    this.IsEqChanFreqRespDiffInstActive)
                {
                    this.AverageVectorLinear(averageingCount, EqChanFreqRespDiffInstV, EqChanFreqRespDiffV);
                    CalcEngineOutputData["lteEqChanFreqDiffV"] = this.EqChanFreqRespDiffV;
                    CalcEngineOutputData["lteEqChanFreqDiffVColor"] = this.EqChanFreqRespDiffVColor;
                    CalcEngineOutputData["lteEqChanFreqDiffVInst"] = this.EqChanFreqRespDiffInstV;
                }

                if (this.IsEqImpulseResponseActive)
                {
                    CalcEngineOutputData["fofdmEqImpV"] = this.EqImpulseResponseInstV;
                    CalcEngineOutputData["fofdmEqImpVColor"] = this.EqImpulseResponseVColor;
                }

                // The per-slot response is published as it stands, with its color vector sized to
                // half the data length.
                if (this.IsPerSlotEqChanFreqRespActive)
                {
                    CalcEngineOutputData["lteEqFreqPerSlotV2D"] = this.PerSlotEqChanFreqRespV2D;
                    PerSlotEqChanFreqRespV2DColor.Resize(PerSlotEqChanFreqRespV2D.Length / 2);
                    CalcEngineOutputData["lteEqFreqPerSlotV2DColor"] = this.PerSlotEqChanFreqRespV2DColor;

                    // The flatness limit is published only with the per-slot response display,
                    // while the flatness test near the top reads it whenever it is non-null.
                    CalcEngineOutputData["lteSpectrumFlatnessTestLimitV"] = this.SpectrumFlatnessTestLimitV;
                }

                if (this.IsCTEActive)
                {
                    CalcEngineOutputData["fofdmCPEV"] = this.CpeV;
                }

                if (this.IsFreqErrPerSlotActive)
                {
                    CalcEngineOutputData["lteFreqErrPerSlotV"] = this.FreqErrPerSlotV;
                }

                // Only the uplink branch publishes the per-slot IQ offset.
                if (this.IsIQOffsetPerSlotActive)
                {
                    CalcEngineOutputData["lteIQOffsetPerSlotV"] = this.IQOffsetPerSlotV;
                }
               
                if (IsInBandEmissionActive ||
                    IsULRbErrorMagSpectrum1Active ||
                    IsULRbErrorMagTime1Active ||
                    IsULRbErrorPowerSpectrum1Active ||
                    IsULRbErrorPowerTime1Active)
                {
                    // Two adjustments of the same temp vector: the in-band emission copy passes
                    // true and an extra true, the per-RB copy passes false. The two outputs can
                    // therefore differ.
                    AdjustChanType(ChanTypePerRBLayer0VTemp, ChanTypePerRBLayer0VInbandEmission, ChanTypePerRBLayer0VTemp.Length, true, true);
                    AdjustChanType(ChanTypePerRBLayer0VTemp, ChanTypePerRBLayer0V, ChanTypePerRBLayer0VTemp.Length, false);
                    CalcEngineOutputData["lteChanTypePerRBLayer0VInbandEmission"] = ChanTypePerRBLayer0VInbandEmission;
                    CalcEngineOutputData["lteChanTypePerRBLayer0V"] = ChanTypePerRBLayer0V;
                    // Same double-update guard as in the downlink branch, for RS power, RS NumRb
                    // and reference power.
                    if (!IsFrameSummaryTraceActive)
                    {
                        value = (double)bebopOutputData["lteRSPower"];
                        this.AveragingLinearSub("lteRSPower", CalcEngineOutputData, value, averageingCount);
                        this.AccumulateSub("lteRSNumRb", CalcEngineOutputData, bebopOutputData, averageingCount);
                        value = (double)bebopOutputData["lteRefPower"];
                        this.AveragingLinearSub("lteRefPower", CalcEngineOutputData, value, averageingCount);
                    }
                }

                if (IsULRbErrorMagSpectrum1Active || IsULRbErrorMagTime1Active)
                {
                    ReplaceInvalidResultWithDefaultValue(this.RbErrorMagV, 0);
                    this.CalcEngineOutputData["lteEvmPerRBLayer0V"] = this.RbErrorMagV;
                }

                if (IsInBandEmissionActive)
                {
                    // Passes 0 as the replacement for invalid entries, then publishes. The in-band
                    // emission pass/fail near the top already ran on this vector before this step,
                    // so it saw the values as BEBOP delivered them. The limit and x-axis vectors
                    // are published as they stand.
                    ReplaceInvalidResultWithDefaultValue(this.InBandEmissionV, 0);
                    this.CalcEngineOutputData["lteInbandEmissionsPwrPerRBLayer0V"] = this.InBandEmissionV;

                    this.CalcEngineOutputData["lteInbandEmissionsTestLimitPerRBLayer0V"] = this.InBandEmissionLimitV;
                    this.CalcEngineOutputData["InbandEmissionsArbXV"] = this.InBandEmissionArbXV;
                }

                if (IsULRbErrorPowerSpectrum1Active || IsULRbErrorPowerTime1Active)
                {
                    ReplaceInvalidResultWithDefaultValue(this.PwrPerRBLayer0V, 0);
                    this.CalcEngineOutputData["ltePwrPerRBLayer0V"] = this.PwrPerRBLayer0V;
                }

                // The uplink decode table mirrors the downlink one with PUCCH and PUSCH keys, and
                // its five counts are cast directly.
                if (this.IsUlDecodeInfoTableActive)
                {
                    int number = (int)bebopOutputData["lteNumDecodedFrames"];
                    CalcEngineOutputData["lteNumDecodedFrames"] = number;

                    number = (int)bebopOutputData["lteMaxDecodedPucch"];
                    CalcEngineOutputData["lteMaxDecodedPucch"] = number;

                    number = (int)bebopOutputData["lteMaxDecodedPusch"];
                    CalcEngineOutputData["lteMaxDecodedPusch"] = number;

                    number = (int)bebopOutputData["lteMaxDecodedPucchPerSF"];
                    CalcEngineOutputData["lteMaxDecodedPucchPerSF"] = number;

                    number = (int)bebopOutputData["lteMaxDecodedPuschPerSF"];
                    CalcEngineOutputData["lteMaxDecodedPuschPerSF"] = number;

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPucchRntiV", this.DetPucchRntiV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPucchChanTypeV", this.DetPucchChanTypeV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPucchNumPrbV", this.DetPucchNumPrbV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPucchPwrV", this.DetPucchPwrV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPucchNPucchResourceIndexV", this.DetPucchNPucchResourceIndexV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPucchCrcV", this.DetPucchCrcV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPucchHarqAckInfoV", this.DetPucchHarqAckInfoV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPucchHarqAckInfoSizeV", this.DetPucchHarqAckInfoSizeV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPucchSrInfoV", this.DetPucchSrInfoV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPucchSrInfoSizeV", this.DetPucchSrInfoSizeV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPucchCqiPmiInfoV", this.DetPucchCqiPmiInfoV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPucchCqiPmiInfoSizeV", this.DetPucchCqiPmiInfoSizeV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPuschRntiV", this.DetPuschRntiV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPuschChanTypeV", this.DetPuschChanTypeV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPuschNumPrbV", this.DetPuschNumPrbV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPuschPwrV", this.DetPuschPwrV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPuschUlCyclicShiftV", this.DetPuschUlCyclicShiftV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPuschTb1ModCodingV", this.DetPuschTb1ModCodingV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPuschTb1RedundVerV", this.DetPuschTb1RedundVerV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPuschTb1TbsV", this.DetPuschTb1TbsV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPuschTb1CrcV", this.DetPuschTb1CrcV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPuschHarqAckInfoV", this.DetPuschHarqAckInfoV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPuschHarqAckInfoSizeV", this.DetPuschHarqAckInfoSizeV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPuschHarqAckOffsetIndexV", this.DetPuschHarqAckOffsetIndexV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPuschRiInfoV", this.DetPuschRiInfoV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPuschRiInfoSizeV", this.DetPuschRiInfoSizeV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPuschRiOffsetIndexV", this.DetPuschRiOffsetIndexV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPuschCqiPmiInfoV", this.DetPuschCqiPmiInfoV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPuschCqiPmiInfoSizeV", this.DetPuschCqiPmiInfoSizeV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPuschCqiPmiOffsetIndexV", this.DetPuschCqiPmiOffsetIndexV);

                    this.CheckAndCopyFromBebop(bebopOutputData, "lteDetPuschTddHarqBundScramSeqV", this.DetPuschTddHarqBundScramSeqV);
                }

                // Copies the per-slot detections for manual use, latest update only.
                if (this.IsCopyAutoToManualVectorsCached)
                {
                    if (bebopOutputData.ContainsKey("ltePuschMirrorV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["ltePuschMirrorV"])).Data);
                        this.PuschMirrorV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["ltePuschMirrorV"] = PuschMirrorV;
                    }

                    if (bebopOutputData.ContainsKey("ltedetCurTxNBPerSlotV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["ltedetCurTxNBPerSlotV"])).Data);
                        this.detCurTxNBPerSlotV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["ltedetCurTxNBPerSlotV"] = detCurTxNBPerSlotV;
                    }

                    if (bebopOutputData.ContainsKey("ltedetRbStartEndPerSlotV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["ltedetRbStartEndPerSlotV"])).Data);
                        this.detRbStartEndPerSlotV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["ltedetRbStartEndPerSlotV"] = detRbStartEndPerSlotV;
                    }

                    if (bebopOutputData.ContainsKey("ltedetPuschScalerPerSlotV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["ltedetPuschScalerPerSlotV"])).Data);
                        this.detPuschScalerPerSlotV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["ltedetPuschScalerPerSlotV"] = detPuschScalerPerSlotV;
                    }

                    if (bebopOutputData.ContainsKey("ltedetPuschDmrsScalerPerSlotV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["ltedetPuschDmrsScalerPerSlotV"])).Data);
                        this.detPuschDmrsScalerPerSlotV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["ltedetPuschDmrsScalerPerSlotV"] = detPuschDmrsScalerPerSlotV;
                    }

                    // flag to copyAutoToMan PRB Table.
                    if (bebopOutputData.ContainsKey("lteCopyAutoToManualPRB"))
                    {
                        // The flag is passed straight through to the table.
                        bool tempFlag = (bool)bebopOutputData["lteCopyAutoToManualPRB"];
                        CalcEngineOutputData["lteCopyAutoToManualPRB"] = tempFlag;
                    }

                    // The same key as the frame summary's DetectedPUCCHFormatPerSlotV, copied here
                    // into a separate vector without a length limit.
                    if (bebopOutputData.ContainsKey("ltedetPucchFormatPerSlotV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["ltedetPucchFormatPerSlotV"])).Data);
                        this.detPucchFormatPerSlotV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["ltedetPucchFormatPerSlotV"] = detPucchFormatPerSlotV;
                    }

                    if (bebopOutputData.ContainsKey("ltedetPucchN1PerSlotV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["ltedetPucchN1PerSlotV"])).Data);
                        this.detPucchN1PerSlotV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["ltedetPucchN1PerSlotV"] = detPucchN1PerSlotV;
                    }

                    if (bebopOutputData.ContainsKey("ltedetPucchScalerPerSlotV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["ltedetPucchScalerPerSlotV"])).Data);
                        this.detPucchScalerPerSlotV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["ltedetPucchScalerPerSlotV"] = detPucchScalerPerSlotV;
                    }

                    if (bebopOutputData.ContainsKey("ltedetPucchDmrsScalerPerSlotV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["ltedetPucchDmrsScalerPerSlotV"])).Data);
                        this.detPucchDmrsScalerPerSlotV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["ltedetPucchDmrsScalerPerSlotV"] = detPucchDmrsScalerPerSlotV;
                    }

                    if (bebopOutputData.ContainsKey("ltedetPucchN3PerSlotV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["ltedetPucchN3PerSlotV"])).Data);
                        this.detPucchN3PerSlotV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["ltedetPucchN3PerSlotV"] = detPucchN3PerSlotV;
                    }

                    if (bebopOutputData.ContainsKey("ltedetSrsScalerPerSlotV"))
                    {
                        System.Array data = (((Bebop.ManagedVector)(bebopOutputData["ltedetSrsScalerPerSlotV"])).Data);
                        this.detSrsScalerPerSlotV.CopyFrom(data, 0, 0, data.Length, true);
                        CalcEngineOutputData["ltedetSrsScalerPerSlotV"] = detSrsScalerPerSlotV;
                    }
                }

                if (IsDecodedSymbolTableActive)
                {
                    if (bebopOutputData.ContainsKey("lteMaxNumDecodedSymsPerSFCW0"))
                    {
                        int number = (int)bebopOutputData["lteMaxNumDecodedSymsPerSFCW0"];
                        CalcEngineOutputData["lteMaxNumDecodedSymsPerSFCW0"] = number;
                    }

                    if (bebopOutputData.ContainsKey("lteDecodedChanTypeCW0V"))
                    {
                        this.AdjustChanType(DecodedChanTypeCW0VTemp, DecodedChanTypeCW0V, DecodedChanTypeCW0VTemp.Length, true);
                        CalcEngineOutputData["lteDecodedChanTypeCW0V"] = DecodedChanTypeCW0V;
                    }

                    if (bebopOutputData.ContainsKey("lteDecodedCodelenCW0V"))
                    {
                        CalcEngineOutputData["lteDecodedCodelenCW0V"] = DecodedCodelenCW0V;
                    }

                    if (bebopOutputData.ContainsKey("lteDecodedSymCW0BV"))
                    {
                        CalcEngineOutputData["lteDecodedSymCW0BV"] = DecodedSymCW0BV;
                    }
                }

                if (IsSymbolTableActive)
                {
                    if (bebopOutputData.ContainsKey("lteSymLayer0BV"))
                    {
                        CalcEngineOutputData["lteSymLayer0BV"] = SymLayer0BV;
                    }
                }

                // Carrier-aggregation in-band emission applies when IsAllocated is false. Its four
                // results start as invalid markers, and its vectors are published whether or not
                // the calculation runs.
                if (!IsAllocated)
                {
                    int inBandEmissionPassFailForCA = INVALID_RESULT_INTVALUE;
                    double inBandEmissionMarginForCA = double.NaN;
                    int inBandEmissionSlotForCA = INVALID_RESULT_INTVALUE;
                    int inBandEmissionRBForCA = INVALID_RESULT_INTVALUE;

                    // This test is true throughout the uplink branch, so only a null input vector
                    // skips the calculation.
                    if (!isDownlink)
                    {
                        // Obtain PRACH activation state
                        bool prachActiveFlag = (bool)ParameterData["ltePRACHActive"];
                        // Obtain InBandEmission result
                        if (InbandEmissionsForCAPwrPerRBV != null &&
                            InbandEmissionsForCATestLimitPerRBV != null &&
                            InbandEmissionsForCAChanTypePerRBV != null &&
                            InbandEmissionsForCAFreqPerRBV != null)
                        {
                            // Passes the CA-specific vectors and true where the main call passes
                            // false; as there, true maps to 0 and false to 1.
                            inBandEmissionPassFailForCA = (LteBebopHandler.CalcInBandEmissionsResult(
                                InbandEmissionsForCAPwrPerRBV,
                                InbandEmissionsForCATestLimitPerRBV,
                                InbandEmissionsForCAChanTypePerRBV,
                                (int)ParameterData["lteTransmissionBW"],
                                prachActiveFlag,
                                true,
                                (int)ParameterData["lteMeasOffsetInSlots"],
                                (int)bebopOutputData["lteAnalysisStartSlotIdx"],
                                (int)ParameterData["lteMeasIntInSlots"],
                                out inBandEmissionMarginForCA,
                                out inBandEmissionSlotForCA,
                                out inBandEmissionRBForCA)) ? 
                                0 : 1;
                        } // End if
                    } // End if

                    CalcEngineOutputData["InBandEmissionPassFailForCA"] = inBandEmissionPassFailForCA;
                    CalcEngineOutputData["InBandEmissionMarginForCA"] = inBandEmissionMarginForCA;
                    CalcEngineOutputData["InBandEmissionSlotForCA"] = inBandEmissionSlotForCA;
                    CalcEngineOutputData["InBandEmissionRBForCA"] = inBandEmissionRBForCA;

                    // Published even when they are null, so readers must cope with null entries.
                    CalcEngineOutputData["lteInbandEmissionsForCATestLimitPerRBV"] = this.InbandEmissionsForCATestLimitPerRBV;
                    CalcEngineOutputData["lteInbandEmissionsForCAPwrPerRBV"] = this.InbandEmissionsForCAPwrPerRBV;
                    CalcEngineOutputData["lteInbandEmissionsForCAChanTypePerRBV"] = this.InbandEmissionsForCAChanTypePerRBV;
                    CalcEngineOutputData["lteInbandEmissionsForCAFreqPerRBV"] = this.InbandEmissionsForCAFreqPerRBV;

                    CalcEngineOutputData["InbandEmissionsForCAArbXV"] = this.InbandEmissionsForCAArbXV;
                    CalcEngineOutputData["InbandEmissionsForCAConnectV"] = this.InbandEmissionsForCAConnectV;
                    CalcEngineOutputData["InbandEmissionsForCAUpperLimitXV"] = this.InbandEmissionsForCAUpperLimitXV;
                    CalcEngineOutputData["InbandEmissionsForCAUpperLimitYV"] = this.InbandEmissionsForCAUpperLimitYV;
                }
            }

            // Just keep the result for the master carrier (has the maximum samples) in CA.
            if (this.AcqInAggregatedBW)
            {
                // In aggregated acquisition only the master publishes raw time data, and no
                // spectrum is computed in this method. A non-master leaves ltePreDemodTimeV
                // untouched.
                if (this.IsMaster)
                {
                    // Copy raw iq data from Driver to GUI, if it is needed by the GraphWin
                    if (!this.InRecomputation)
                    {
                        // During recomputation the capture buffer isn't copied again. RawMainTimeV
                        // keeps the data from the earlier pass and is still published.
                        this.RawMainTimeV.CopyFrom(this.Data, 0, 0, this.Data.Length, true);
                    }
                    CalcEngineOutputData["ltePreDemodTimeV"] = this.RawMainTimeV;
                }
            }
            else
            {
                // Copy raw iq data from Driver to GUI, if it is needed by the GraphWin
                if (!this.InRecomputation)
                {
                    // Outside aggregation every engine copies and publishes its own raw data under
                    // the same recomputation rule.
                    this.RawMainTimeV.CopyFrom(this.Data, 0, 0, this.Data.Length, true);
                }
                CalcEngineOutputData["ltePreDemodTimeV"] = this.RawMainTimeV;

                if (this.IsPreDemodSpectrumInstActive || this.IsPreDemodSpectrumActive)
                {
                    // Receives preDemodPoints, possibly rebuilt by the fallback above, so the
                    // window used for the spectrum matches the one stored with the start time.
                    CalculateSpectrumResult(bebopOutputData, preDemodPoints);
                }

                // SpectrumAverage gets the same weight n as the scalar results. Only the averaged
                // SpectrumV is published in this method, so with only the instantaneous flag set
                // the spectrum is calculated but not published here.
                if (this.IsPreDemodSpectrumActive)
                {
                    // average/peak hold spectrum results
                    SpectrumAverage(averageingCount);
                    CalcEngineOutputData["ltePreDemodSpectrumV"] = this.SpectrumV;
                }
            }
        }
    }
}
