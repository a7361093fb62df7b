/*
 * Computes the pre-demodulation spectrum of the captured I/Q data and hands it to the child calc
 * engines. It also maps channel codes from the demodulator to display type values for LTE and
 * NB-IoT, and holds small helpers for Bebop output. AveragePredemodResults drives the spectrum
 * path: it hands RawMainTimeV to every child, works out the window length, calls
 * CalculateSpectrumResult to run one FFT into InstSpectrumV, then calls SpectrumAverage to fold
 * that into the running SpectrumV, and finally copies the results into each child's output table.
 * AdjustChanType resizes the output segment and picks the LTE or NB-IoT painter; both rebuild the
 * shared ChannelTypeLookUpTable on each call and translate every code through it. ResetOutPutData
 * seeds the Bebop output table with default values.
 */
#region

using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using Agilent.Common.MemoryManager;
using Agilent.SA.BackusDsp;
using Agilent.SA.Instrument;
using Agilent.SA.MAC.FFT;
using Agilent.SA.MAC.Msr;
using Agilent.SA.Types;
using Bebop;

#endregion

namespace Agilent.SA.MAC.LteAdv

    /// <summary>
    /// Added second CalcEngine for the BebopCalcEngines handling Bebop 
    /// stuff.
    /// </summary>
{
    public partial class BebopCalcEngineLteAdv : BebopCalcEngine
    {
        /// <summary>
        /// Spectrum average.
        /// </summary>
        /// <param name="avgCountOneBased"></param>
        public void SpectrumAverage(int avgCountOneBased)
        {

            // The first average takes the instantaneous spectrum as it is, still as interleaved
            // I/Q pairs, so the running result starts from the latest FFT with no mixing. Callers
            // must start a new average with count 1, because later counts assume SpectrumV already
            // holds a previous result.
            if (avgCountOneBased == 1)
            {
                SpectrumV.CopyFrom(InstSpectrumV, 0, 0, InstSpectrumV.Length);
                return;
            }

            // On the second call SpectrumV still holds the complex pairs copied at count 1, so
            // they are first turned into magnitudes in the even slots, with the odd slots zeroed.
            // From then on SpectrumV holds only magnitudes, which the loop below relies on when it
            // squares just the even slot.
            if (avgCountOneBased == 2)
            {
                for (int i = 0; i < InstSpectrumV.Length / 2; i++)
                {
                    var realPart = Math.Sqrt(SpectrumV[2 * i] * SpectrumV[2 * i] + SpectrumV[2 * i + 1] * SpectrumV[2 * i + 1]);
                    SpectrumV[2 * i] = (float)realPart;
                    SpectrumV[2 * i + 1] = 0f;
                }
            }

            // Running power average: new = sqrt(((n - 1) * old² + |inst|²) / n). For n = 3, an old
            // magnitude of 2 (power 4) and an instantaneous pair (3, 4) with power 25 give sqrt((2
            // * 4 + 25) / 3) = sqrt(11), about 3.32. The loop length comes from InstSpectrumV, so
            // SpectrumV must be at least as long.
            for (int i = 0; i < InstSpectrumV.Length / 2; i++)
            {
                double insta = InstSpectrumV[2 * i] * InstSpectrumV[2 * i] + InstSpectrumV[2 * i + 1] * InstSpectrumV[2 * i + 1];
                double accu = SpectrumV[2 * i] * SpectrumV[2 * i];
                var realPart = Math.Sqrt(((avgCountOneBased - 1) * accu + insta) / avgCountOneBased);
                SpectrumV[2 * i] = (float)realPart;
                SpectrumV[2 * i + 1] = 0f;
            }
        }



        /// <summary>
        /// Calculate spectrum, with Bebop result and measurement length provided
        /// </summary>
        /// <param name="bebopOutputData">Bebop output</param>
        /// <param name="preDemodPts">Measurement length</param>
        public void CalculateSpectrumResult(Hashtable bebopOutputData, double preDemodPts)
        {
            var actualSpecMeasPoints = preDemodPts;
            // The start time comes from this engine's own output table, not from the Bebop output
            // passed in. A negative start is clamped to zero so the copy never begins before the
            // capture.
            var specMeasStart = (double)CalcEngineOutputData["fofdmPreDemodStartInst"];
            var specStart = specMeasStart;
            if (specStart < 0)
            {
                specStart = 0.0;
            }

            var sampleInterval = (double)ParameterData["fofdmSmpFreq"];
            var scaledSampleInterval = 1 / sampleInterval;

            // Dividing by the reciprocal of fofdmSmpFreq multiplies the start by that value,
            // turning it into a sample index rounded half up; with a value of 1e6 and a start of
            // 0.5e-3 the index is 500. The point count is rounded the same way.
            int specMeasStartIdx = Convert.ToInt32(Math.Floor(specStart / scaledSampleInterval + 0.5));
            int preDemodMeasPts = Convert.ToInt32(Math.Floor(actualSpecMeasPoints + 0.5));

            // Windows longer than 0x80000 (524288) points are cut to that length, which also caps
            // the FFT length at that power of two.
            if (preDemodMeasPts > 0x80000)
            {
                preDemodMeasPts = 0x80000; // 512K points, to save resources
            }

            // Calculate the next power of 2, above or equal to preDemodMeasPts
            var log2 = (int)Math.Ceiling(Math.Log(preDemodMeasPts, 2)); // smallest power of 2, above outPoints
            // For 30000 points log2 is about 14.87, which rounds up to 15 and gives an FFT of
            // 32768; an exact power such as 16384 keeps its own length.
            int fftLength = (int)Math.Pow(2, log2); // FFT length is outPoints or next power of 2

            double prenbw;
            double rbw;

            // RawMainTimeV holds interleaved I/Q floats. A window of preDemodMeasPts pairs
            // starting at pair specMeasStartIdx therefore fits only if the vector has at least
            // twice their sum in floats.
            if (RawMainTimeV.Length >= (specMeasStartIdx + preDemodMeasPts) * 2)
            {
                // Copies the window out of the capture. The FFT then applies a flat-top window
                // over exactly the measured points and pads zeros after them up to fftLength.
                FftData_InputIq.CopyFrom(RawMainTimeV, specMeasStartIdx * 2, 0, preDemodMeasPts * 2);

                FftConductor.WindowShape = WindowType.FlatTop70dB;
                FftConductor.RawData = FftData_InputIq;
                FftConductor.WindowLengthInPoints = preDemodMeasPts;
                FftConductor.FftLengthInPoints = fftLength;
                FftConductor.ZeroPadMode = ZeroPadType.PadTimeDataEnd;
                FftConductor.WindowCorr = WindowCorrType.AdaptiveAmplitude;

                // InstSpectrumV is replaced with the FFT output, which SpectrumAverage reads next.
                InstSpectrumV = FftConductor.Go();
            }
            else     //hit end, end-around case, LTE exceptional case
            {
                // When the window would run past the capture, it is shortened to the pairs left
                // after the start, less one. With 20000 floats (10000 pairs), start 9000 and 2000
                // requested points, 22000 floats would be needed, so the window becomes 999 points
                // and the FFT 1024.
                var supposedMeasPoints = RawMainTimeV.Length / 2 - specMeasStartIdx - 1;

                //if supposed points is negative, the captured data is incorrect and fall back to zeros
                if (supposedMeasPoints < 1)
                {
                    // A start at or past the end leaves no usable data. One point is kept so the
                    // log and the window length stay valid, giving an FFT length of 2^0 = 1.
                    preDemodMeasPts = 1;
                }
                else
                {
                    preDemodMeasPts = supposedMeasPoints;
                }

                // The FFT length is recomputed because the window length has changed.
                log2 = (int)Math.Ceiling(Math.Log(preDemodMeasPts, 2)); // smallest power of 2, above outPoints
                fftLength = (int)Math.Pow(2, log2); // FFT length is outPoints or next power of 2

                if (supposedMeasPoints < 1)
                {
                    // With no data the input becomes a single zero I/Q pair, matching the
                    // one-point window set above.
                    FftData_InputIq.Resize(2);
                    FftData_InputIq[0] = 0.0f;
                    FftData_InputIq[1] = 0.0f;
                }
                else
                {
                    FftData_InputIq.CopyFrom(RawMainTimeV, specMeasStartIdx * 2, 0, preDemodMeasPts * 2);
                }

                // Same FFT settings as the in-range branch; only the window length and FFT length
                // differ.
                FftConductor.WindowShape = WindowType.FlatTop70dB;
                FftConductor.RawData = FftData_InputIq;
                FftConductor.WindowLengthInPoints = preDemodMeasPts;
                FftConductor.FftLengthInPoints = fftLength;
                FftConductor.WindowCorr = WindowCorrType.AdaptiveAmplitude;
                FftConductor.ZeroPadMode = ZeroPadType.PadTimeDataEnd;

                InstSpectrumV = FftConductor.Go();
            }

            // ENBW is taken from the conductor after the FFT that just ran in either branch.
            prenbw = FftConductor.ENBW;
            // rbw is the fofdmSmpFreq value scaled by TimeScaleFactor. The published resolution
            // divides it by the window length and scales it by ENBW, while the bin spacing divides
            // it by the padded FFT length, so zero padding narrows the bin spacing but not the
            // resolution. With a value of 1e6, a factor of 1, 30000 window points and an FFT of
            // 32768, the bin spacing is about 30.5 and the resolution is 1e6 × ENBW / 30000.
            rbw = sampleInterval * TimeScaleFactor;

            // AveragePredemodResults copies these keys into each child engine, so a key renamed
            // here must be renamed there too.
            CalcEngineOutputData["ltePreDemodSpectrumInstV"] = InstSpectrumV;
            CalcEngineOutputData["ltePreDemodRbw"] = rbw * prenbw / preDemodMeasPts;
            CalcEngineOutputData["ltePreDemodENBW"] = prenbw;
            CalcEngineOutputData["ltePreDemodBinSpacing"] = rbw / fftLength;
            CalcEngineOutputData["ltePreDemodFftPoints"] = fftLength;
            CalcEngineOutputData["ltePreDemodFftWindowPoints"] = preDemodMeasPts;
        }

        /// <summary>
        /// Average result for demodulation.
        /// </summary>
        /// <param name="bebopOutputData">Bebop calengine output.</param>
        /// <param name="averageCount">Avergae count.</param>
        internal void AveragePredemodResults(Hashtable bebopOutputData, int averageCount)
        {
            // averageCount is zero-based while SpectrumAverage takes a one-based count, so 0
            // becomes 1. Any negative count also falls back to 1, which restarts the average.
            var avgIndex = averageCount + 1;
            if (avgIndex <= 0)
            {
                avgIndex = 1;
            }

            // Every child engine receives this engine's capture, both in its output table and as
            // its own RawMainTimeV. This happens before any spectrum work and whether or not the
            // child asks for a spectrum.
            foreach (var iCalcEngine in this.CalcEngineList)
            {
                var customBebopCalcEngineLte = iCalcEngine;

                var calcEngineOutputData = customBebopCalcEngineLte.CalcEngineOutputData;
                calcEngineOutputData["ltePreDemodTimeV"] = this.RawMainTimeV;
                
                customBebopCalcEngineLte.RawMainTimeV = RawMainTimeV;
            }

            // The FFT runs if any child wants either the instantaneous or the averaged spectrum,
            // since averaging needs the instantaneous result too.
            var hasAnySpectrumInst = false;
            foreach (var iCalcEngine in this.CalcEngineList)
            {
                var engine = iCalcEngine;
                if (engine.IsPreDemodSpectrumInstActive)
                {
                    hasAnySpectrumInst = true;
                    break;
                }
            }

            var hasAnySpectrum = false;
            foreach (var iCalcEngine in this.CalcEngineList)
            {
                var engine = iCalcEngine;
                if (engine.IsPreDemodSpectrumActive)
                {
                    hasAnySpectrum = true;
                    break;
                }
            }

            // The CP length code is fetched first because the fallback below needs it to pick the
            // symbol time.
            var postProcessCPLen = this.DoPostProcessCPLength(bebopOutputData);
            var ltePreDemodPts = (double)bebopOutputData["fofdmPreDemodPts"];
            // When Bebop reports no valid pre-demod length, it is rebuilt from the measurement
            // interval. The symbol count is multiplied by a symbol time of 1 ms / 12 when the CP
            // code is 2, otherwise 1 ms / 14, then 0.5 ms is added per slot and the total is
            // divided by SampleInterval. Two slots and three symbols in the 1 ms / 14 case give
            // about 1.214 ms, or about 1214 points at an interval of 1e-6.
            if (ltePreDemodPts == INVALID_RESULT_VALUE)
            {
                var lteMeasIntInSlots = (int)this.ParameterData["lteMeasIntInSlots"];
                var lteMeasIntInSymbols = (int)this.ParameterData["lteMeasIntInSymbols"];

                var combinedTime = postProcessCPLen == 2 ? (1e-3 / 12) : (1e-3 / 14);
                var measureTime = lteMeasIntInSymbols * combinedTime + lteMeasIntInSlots * 0.5e-3;

                ltePreDemodPts = measureTime / this.SampleInterval;
            }

            // The spectrum and the average are computed once, on this engine, and shared with the
            // children. SpectrumV only changes when at least one child wants the averaged
            // spectrum, while avgIndex comes straight from the caller's count.
            if (hasAnySpectrumInst | hasAnySpectrum)
            {
                this.CalculateSpectrumResult(bebopOutputData, ltePreDemodPts);

                if (hasAnySpectrum)
                {
                    //average
                    this.SpectrumAverage(avgIndex);
                    // Published on this engine under its own key; the last loop gives the same
                    // value to the children that asked for it.
                    this.CalcEngineOutputData["ltePreDemodSpectrumV"] = this.SpectrumV;
                }
            }

            // The result keys are read from this engine's table only for children that set one of
            // the flags above. CalculateSpectrumResult has therefore already filled them during
            // this call.
            foreach (var iCalcEngine in this.CalcEngineList)
            {
                var calcEngLte = iCalcEngine;

                var index = calcEngLte.CalcEngineOutputData;

                if (calcEngLte.IsPreDemodSpectrumInstActive || calcEngLte.IsPreDemodSpectrumActive)
                {
                    // Either spectrum flag needs the FFT metadata, so it goes out for both. The
                    // averaged spectrum is added below only for children that asked for it.
                    index["ltePreDemodSpectrumInstV"] = this.InstSpectrumV;
                    index["ltePreDemodRbw"] = this.CalcEngineOutputData["ltePreDemodRbw"];
                    index["ltePreDemodENBW"] = this.CalcEngineOutputData["ltePreDemodENBW"];
                    index["ltePreDemodBinSpacing"] = this.CalcEngineOutputData["ltePreDemodBinSpacing"];
                    index["ltePreDemodFftPoints"] = this.CalcEngineOutputData["ltePreDemodFftPoints"];
                    index["ltePreDemodFftWindowPoints"] = this.CalcEngineOutputData["ltePreDemodFftWindowPoints"];
                }

                if (calcEngLte.IsPreDemodSpectrumActive)
                {
                    index["ltePreDemodSpectrumV"] = this.SpectrumV;
                }
            }
        }

        private void PackAndCopyBitVector(ArraySegmentEx<float> symbols,
            Bebop.ManagedBitVector tempBitVector)
        {
            // Packs groups of CodeWordLength booleans into integer symbol values, most significant
            // bit first; with a length of 4, bits true, true, false, true give 8 + 4 + 1 = 13.
            // Length sets how many symbols are produced and the size the output is resized to, and
            // each symbol consumes the next CodeWordLength entries of the bool data.
            var nBitLen = tempBitVector.CodeWordLength;
            var totalBitLen = tempBitVector.Length;
            var tmpData = tempBitVector.Data;
            var data = tmpData as bool[];

            if (symbols.Length != totalBitLen)
            {
                symbols.Resize(totalBitLen);
            }

            var bitCounter = 0;
            for (var i = 0; i < totalBitLen; i++)
            {
                // Each symbol restarts from zero, while bitCounter carries on across symbols, so
                // the bool data is read as one continuous stream.
                short symbolValue = 0;
                for (var j = nBitLen - 1; j >= 0; j--) // MSB first
                {
                    if (data[bitCounter++])
                    {
                        symbolValue += (short)(1 << j);
                    }
                }

                symbols[i] = symbolValue;
            }
        }

        /// <summary>
        /// Bebop copy.
        /// </summary>
        /// <param name="bebopOutputData"></param>
        /// <param name="bebopKey"></param>
        /// <param name="arraySegment"></param>
        private void CheckAndCopyFromBebop(Hashtable bebopOutputData, string bebopKey, ArraySegmentEx<float> arraySegment)
        {
            // The Bebop entry must be a ManagedVector. Its data is copied in full when non-empty,
            // an empty array empties the segment, and a null array leaves the segment's previous
            // contents in place. In every case the segment is then published in this engine's
            // output table under the same key as the Bebop entry.
            var source = (Array)((ManagedVector)bebopOutputData[bebopKey]).Data;
            if (source != null && source.Length > 0)
            {
                arraySegment.CopyFrom(source, 0, 0, source.Length, true);
            }
            else if (source != null)
            {
                arraySegment.Resize(0);
            }

            this.CalcEngineOutputData[bebopKey] = arraySegment;
        }

        /// <summary>
        /// Adjusts the type of the chan.
        /// </summary>
        /// <param name="arrayResultIqMeas">The array result iq meas.</param>
        /// <param name="iqMeas">The iq meas.</param>
        /// <param name="length">The length.</param>
        /// <param name="enableAll">if set to <c>true</c> [enable all].</param>
        /// <param name="isIBE">if set to <c>true</c> [is ibe].</param>
        public void AdjustChanType(ArraySegmentEx<float> arrayResultIqMeas, ArraySegmentEx<float> iqMeas, int length,
            bool enableAll = false, bool? isIBE = null)
        {
            // The output segment is sized to length before dispatch, so either painter can write
            // every index from 0 to length - 1. Which painter runs depends only on IsCurrentNBIoT.
            if (iqMeas.Length != length)
            {
                iqMeas.Resize(length);
            }

            if (this.IsCurrentNBIoT)
            {
                this.AdjustChanTypeNBIoT(arrayResultIqMeas, iqMeas, length, enableAll, isIBE);
            }
            else
            {
                this.AdjustChanTypeLte(arrayResultIqMeas, iqMeas, length, enableAll, isIBE);
            }
        }

        /// <summary>
        /// Color the chan for LTE.
        /// </summary>
        /// <param name="arrayResultIqMeas">mixed array, which is symbol and channel info.</param>
        /// <param name="iqMeas">mixed array.</param>
        /// <param name="length">length of array.</param>
        /// <param name="enableAll">if set to <c>true</c> [enable all].</param>
        /// <param name="isIBE">if set to <c>true</c> [is ibe].</param>
        public void AdjustChanTypeLte(
            ArraySegmentEx<float> arrayResultIqMeas, 
            ArraySegmentEx<float> iqMeas, 
            int length, 
            bool enableAll, 
            bool? isIBE)
        {
            // Builds a table from the integer channel codes in arrayResultIqMeas to display type
            // values, then rewrites each of the first length entries through it; a value of 0
            // hides the entry. Link direction and RB detect mode decide which parts of the table
            // are filled, and a detect mode above 1 counts as correlation.
            short channelCode = 0;
            bool nIsDownLink = (int)this.ParameterData["lteLinkDirection"] == 1; //0-up, 1-down.
            int rbDetectMode = (int)this.ParameterData["lteRbAutoDetectMode"];
            bool nCorrelationEnabled = rbDetectMode > 1;

            var includePSCH = this.SafeGetParameterOutputData<bool>(this.ParameterData, "lteEVMIncludePSCH");
            var includeSSCH = this.SafeGetParameterOutputData<bool>(this.ParameterData, "lteEVMIncludeSSCH");
            var includePBCH = this.SafeGetParameterOutputData<bool>(this.ParameterData, "lteEVMIncludePBCH");
            var includePCFICH = this.SafeGetParameterOutputData<bool>(this.ParameterData, "lteEVMIncludePCFICH");
            var includePHICH = this.SafeGetParameterOutputData<bool>(this.ParameterData, "lteEVMIncludePHICH");
            var includePositioningRS = this.SafeGetParameterOutputData<bool>(this.ParameterData, "lteEvmIncludePositioningRs");
            var includeMBSFNRS = this.SafeGetParameterOutputData<bool>(this.ParameterData, "lteEvmIncludeMBSFNRS");
            var includePMCH = this.SafeGetParameterOutputData<bool>(this.ParameterData, "lteEvmIncludePMCH");
            var includePUCCHRS = this.SafeGetParameterOutputData<bool>(this.ParameterData, "lteEVMIncludePUCCHRS");
            var includePRACH = this.SafeGetParameterOutputData<bool>(this.ParameterData, "lteEVMIncludePRACH");
            var includeSRS = this.SafeGetParameterOutputData<bool>(this.ParameterData, "lteEVMIncludeSRS");
            var includePXSCH = this.SafeGetParameterOutputData<bool>(this.ParameterData, "lteEVMIncludePXSCH");
            var includeRS = this.SafeGetParameterOutputData<bool>(this.ParameterData, "lteEVMIncludeRS");
            var includePXCCH = this.SafeGetParameterOutputData<bool>(this.ParameterData, "lteEVMIncludePXCCH");
            var includeInactive = this.SafeGetParameterOutputData<bool>(this.ParameterData, "lteEVMIncludeInactive");
            var includeCsiRs = this.SafeGetParameterOutputData<bool>(this.ParameterData, "lteEVMIncludeCSIRS");
            var isMTCAnalysis = this.SafeGetParameterOutputData<bool>(this.ParameterData, "lteMTCAnalysis");
            var includeMpdcch = this.SafeGetParameterOutputData<bool>(this.ParameterData, "evmIncludeMPDCCH");
            // enableAll turns on every channel, with two exceptions: inactive carriers follow
            // isIBE, where null counts as false, and MPDCCH is forced on only during MTC analysis.
            if (enableAll)
            {
                includePSCH = true;
                includeSSCH = true;
                includePBCH = true;
                includePCFICH = true;
                includePHICH = true;
                includePositioningRS = true;
                includeMBSFNRS = true;
                includePMCH = true;
                includePUCCHRS = true;
                includePRACH = true;
                includeSRS = true;
                includePXSCH = true;
                includeRS = true;
                includePXCCH = true;
                includeInactive = isIBE.HasValue && isIBE.Value;
                includeCsiRs = true;
                if (isMTCAnalysis)
                {
                    includeMpdcch = true;
                }
            }

            // With correlation detection the per-burst enable flags come from Bebop's burst
            // vector, otherwise from the non-Bebop user enable list. Their elements must be boxed
            // floats, because GetValue results are unboxed as float below.
            var localSyms2Rb = nCorrelationEnabled
                ? (Array)((ManagedVector)this.ParameterData["lteDataBurstEnabledV"]).Data
                : (Array)NonBebopParameterData["LocalLteUserEnbaledV"];

            localSyms2Rb = (Array)localSyms2Rb.Clone();

            // A missing lteUserSpecificRSIncludeV falls back to an empty vector, which leaves
            // localSyms2Ant null.
            var data = this.SafeGetParameterOutputData<ManagedVector>(
                this.ParameterData, 
                "lteUserSpecificRSIncludeV",
                new ManagedVector { Data = null }).Data;

            Array localSyms2Ant = data == null ? null : (Array)((Array)data).Clone();
            const int LOCAL_PSYNC_POS = 150; //for each slot, including UE local sync signal.
            const int LOCAL_TYPE_RANGE = 249;
            short iaArrayIdx; //antenna index
            short arrayResultIqValue = 0;

            ////This function built a lookup table from array number to return type
            if (ChannelTypeLookUpTable == null)
            {
                ChannelTypeLookUpTable = new Hashtable();
            }

            // The table lives on the instance but is cleared on every call, so no entry carries
            // over between calls or between the LTE and NB-IoT painters that share it.
            this.ChannelTypeLookUpTable.Clear();
            //Start of band (swap guard)
            this.ChannelTypeLookUpTable[(short)20] = includeInactive ? 15f : 0f; //For swaps

            //for end of band and entire sweep above top
            this.ChannelTypeLookUpTable[(short)21] = includeInactive ? 19f : 0f; //For swaps

            //below range (swap guard)
            this.ChannelTypeLookUpTable[(short)22] = includeInactive ? 15f : 0f; //For swaps
            int i;

            //downlink
            if (nIsDownLink)
            {
                // For downlink, codes 23 and 30 and the local sync code 150 are shown only when
                // inactive carriers are included. Code 23 is written again after this branch, so
                // its final value is 15 or 0 in both directions.
                this.ChannelTypeLookUpTable[(short)23] = includeInactive ? 20f : 0f; //For swaps

                this.ChannelTypeLookUpTable[((short)30)] = includeInactive ? 15f : 0f; //For Swaps

                // local sync
                this.ChannelTypeLookUpTable[((short)LOCAL_PSYNC_POS)] = includeInactive ? 15f : 0f; //For Swaps

                // For each index k of the burst list, the nine codes 200+k, 251+k, 301+k and so on
                // up to 601+k get 11 when enableAll is set or element k of localSyms2Ant equals 1,
                // and 0 otherwise. For k = 3 these are 203, 254, 304 and so on up to 604.
                var iArrLen = localSyms2Rb == null ? 0 : localSyms2Rb.Length;
                for (iaArrayIdx = 0; iaArrayIdx < iArrLen; iaArrayIdx++)
                {
                    bool bShowLocalSymbol = enableAll || (float)localSyms2Ant.GetValue(iaArrayIdx) == 1;
                    channelCode = (short)(200 + iaArrayIdx);
                    this.ChannelTypeLookUpTable[channelCode] = bShowLocalSymbol ? 11f : 0f;
                    channelCode = (short)(251 + iaArrayIdx);
                    this.ChannelTypeLookUpTable[channelCode] = bShowLocalSymbol ? 11f : 0f;
                    channelCode = (short)(301 + iaArrayIdx);
                    this.ChannelTypeLookUpTable[channelCode] = bShowLocalSymbol ? 11f : 0f;
                    channelCode = (short)(351 + iaArrayIdx);
                    this.ChannelTypeLookUpTable[channelCode] = bShowLocalSymbol ? 11f : 0f;
                    channelCode = (short)(401 + iaArrayIdx);
                    this.ChannelTypeLookUpTable[channelCode] = bShowLocalSymbol ? 11f : 0f;
                    channelCode = (short)(451 + iaArrayIdx);
                    this.ChannelTypeLookUpTable[channelCode] = bShowLocalSymbol ? 11f : 0f;
                    channelCode = (short)(501 + iaArrayIdx);
                    this.ChannelTypeLookUpTable[channelCode] = bShowLocalSymbol ? 11f : 0f;
                    channelCode = (short)(551 + iaArrayIdx);
                    this.ChannelTypeLookUpTable[channelCode] = bShowLocalSymbol ? 11f : 0f;
                    channelCode = (short)(601 + iaArrayIdx);
                    this.ChannelTypeLookUpTable[channelCode] = bShowLocalSymbol ? 11f : 0f;
                }

                //PBCH
                this.ChannelTypeLookUpTable[((short)4)] = includePBCH ? 6f : 0f; //For Swaps
            }
            else
            {
                //PBCH
                this.ChannelTypeLookUpTable[((short)4)] = includePBCH ? 6f : 0f; //For Swaps
                
                // Uplink hides codes 23, 30 and 150 outright; code 23 is overwritten just below.
                this.ChannelTypeLookUpTable[(short)23] = (float)0;
                this.ChannelTypeLookUpTable[((short)30)] = (float)0;
                this.ChannelTypeLookUpTable[((short)LOCAL_PSYNC_POS)] = (float)0;
            }

            //Channels
            this.ChannelTypeLookUpTable[(short)23] = includeInactive ? 15f : 0f; //For swaps

            // Codes 24 to 29 and 35 get 15 only when inactive carriers are included, otherwise 0.
            this.ChannelTypeLookUpTable[(short)24] = includeInactive ? 15f : 0f; //For swaps
            this.ChannelTypeLookUpTable[(short)25] = includeInactive ? 15f : 0f; //For swaps
            this.ChannelTypeLookUpTable[(short)26] = includeInactive ? 15f : 0f; //For swaps
            this.ChannelTypeLookUpTable[(short)35] = includeInactive ? 15f : 0f; //For swaps
            this.ChannelTypeLookUpTable[(short)27] = includeInactive ? 15f : 0f; //For swaps
            this.ChannelTypeLookUpTable[(short)28] = includeInactive ? 15f : 0f; //For swaps
            this.ChannelTypeLookUpTable[(short)29] = includeInactive ? 15f : 0f; //For swaps

            this.ChannelTypeLookUpTable[(short)28] = includeInactive ? 15f : 0f; //For swaps
            this.ChannelTypeLookUpTable[(short)32] = includeInactive ? 15f : 0f; //For swaps
            this.ChannelTypeLookUpTable[(short)32] = includeInactive ? 15f : 0f; //For swaps
            // Codes 37 and 34 are always hidden, whatever enableAll says.
            this.ChannelTypeLookUpTable[(short)37] = (float)0;
            this.ChannelTypeLookUpTable[(short)34] = (float)0;
            //Reference signals
            this.ChannelTypeLookUpTable[(short)3] = includeRS ? 8f : 0f; //For swaps
            // Codes 3 and 11 to 14 share one include flag and all map to 8.
            this.ChannelTypeLookUpTable[(short)11] = includeRS ? 8f : 0f; //For swaps
            this.ChannelTypeLookUpTable[(short)12] = includeRS ? 8f : 0f; //For swaps
            this.ChannelTypeLookUpTable[(short)13] = includeRS ? 8f : 0f; //For swaps
            this.ChannelTypeLookUpTable[(short)14] = includeRS ? 8f : 0f; //For swaps
            //PUCCH RS
            this.ChannelTypeLookUpTable[((short)8)] = includePUCCHRS ? 3f : 0f; //For Swaps
            //PRACH
            this.ChannelTypeLookUpTable[((short)10)] = includePRACH ? 5f : 0f; //For Swaps
            //SRS
            this.ChannelTypeLookUpTable[((short)9)] = includeSRS ? 6f : 0f; //For Swaps
            //P-SCH
            this.ChannelTypeLookUpTable[((short)1)] = includePSCH ? 3f : 0f; //For Swaps
            //S-SCH
            this.ChannelTypeLookUpTable[((short)2)] = includeSSCH ? 5f : 0f; //For Swaps
            //pcfich
            this.ChannelTypeLookUpTable[((short)5)] = includePCFICH ? 12f : 0f; //For Swaps
            //phich
            this.ChannelTypeLookUpTable[((short)6)] = includePHICH ? 10f : 0f; //For Swaps
            //control channel
            this.ChannelTypeLookUpTable[((short)7)] = includePXCCH ? 7f : 0f; //For Swaps
            //positioning
            this.ChannelTypeLookUpTable[((short)17)] = includePositioningRS ? 4f : 0f; //For Swaps
            //MBSFN ref
            this.ChannelTypeLookUpTable[((short)15)] = includeMBSFNRS ? 13f : 0f; //For Swaps
            //pmch
            this.ChannelTypeLookUpTable[((short)16)] = includePMCH ? 16f : 0f; //For Swaps
            //CSI-RS
            this.ChannelTypeLookUpTable[((short)38)] = includeCsiRs ? 17f : 0f; //For Swaps
            // CSI-RS has two codes, 38 and 800, both mapped to 17 by the same flag. Code 800 lies
            // above 249, so without this entry it would fall to the default of 15.
            this.ChannelTypeLookUpTable[((short)800)] = includeCsiRs ? 17f : 0f; //For Swaps
            this.ChannelTypeLookUpTable[((short)46)] = includeInactive ? 15f : 0f; //For Swaps
            // Code 33 and the notch code 250 always map to 14, whatever the include flags.
            this.ChannelTypeLookUpTable[((short)33)] = ((float)11 + 3);

            //Guard 
            this.ChannelTypeLookUpTable[((short)0)] = (float)0;

            //NOTCH
            this.ChannelTypeLookUpTable[((short)250)] = ((float)11 + 3);

            // MPDCCH codes 708 to 714 are written in both branches. With MPDCCH off they map to 0
            // instead of falling to the default of 15 for codes above 249.
            if (includeMpdcch)
            {
                this.ChannelTypeLookUpTable[(short)714] = (float)34;
                // remapped MPDCCH
                this.ChannelTypeLookUpTable[(short)713] = includeInactive ? 15f : 0f;
                // MPDCCH (distributed)
                this.ChannelTypeLookUpTable[(short)708] = (float)35;
                // remaped MPDCCH (distributed)
                this.ChannelTypeLookUpTable[(short)709] = (float)35;
                // MPDCCH DMRS(distributed)
                this.ChannelTypeLookUpTable[(short)710] = (float)35;
                // remaped MPDCCH DMRS(distributed)
                this.ChannelTypeLookUpTable[(short)711] = (float)35;
                // remaped inactive MPDCCH or DMRS (distributed)
                this.ChannelTypeLookUpTable[(short)712] = includeInactive ? 20f : 0f; // For Swaps
            }
            else
            {
                this.ChannelTypeLookUpTable[(short)714] = (float)0;
                // remapped MPDCCH
                this.ChannelTypeLookUpTable[(short)713] = (float)0;
                // MPDCCH (distributed)
                this.ChannelTypeLookUpTable[(short)708] = (float)0;
                // remaped MPDCCH (distributed)
                this.ChannelTypeLookUpTable[(short)709] = (float)0;
                // MPDCCH DMRS(distributed)
                this.ChannelTypeLookUpTable[(short)710] = (float)0;
                // remaped MPDCCH DMRS(distributed)
                this.ChannelTypeLookUpTable[(short)711] = (float)0;
                // remaped inactive MPDCCH or DMRS (distributed)
                this.ChannelTypeLookUpTable[(short)712] = (float)0;
            }

            // There is one data burst entry per element of the enable list. Uplink with
            // correlation detection uses exactly four, codes 100 to 103, and shows them all.
            var iDataBurstLen = localSyms2Rb == null ? 0 : localSyms2Rb.Length;
            if (nCorrelationEnabled && !nIsDownLink)
            {
                //Always color first four
                iDataBurstLen = 4;
            }

            int iDataBurstIdx;
            for (iDataBurstIdx = 0; iDataBurstIdx < iDataBurstLen; iDataBurstIdx++)
            {
                bool bShowDataBurst = true;

                if (nCorrelationEnabled && !nIsDownLink)
                {
                    bShowDataBurst = true;//We always show the data burst
                }
                else
                {
                    bShowDataBurst = enableAll || (float)localSyms2Rb.GetValue(iDataBurstIdx) == 1;
                }

                channelCode = (short)(100 + (short)iDataBurstIdx);//DataBust array
                // Burst k maps to 33 + k when shown and PXSCH is included, so code 102 becomes 35.
                // Mixing an int arm with a float arm makes the stored value a float.
                this.ChannelTypeLookUpTable[channelCode] = bShowDataBurst && includePXSCH ? 33 + iDataBurstIdx : 0f;
            }

            for (i = 0; i < length; i++)
            {
                // The float code is truncated toward zero and cast to short, so 100.7 becomes key
                // 100. Keys were stored as boxed shorts, and a boxed int with the same value would
                // not match them.
                arrayResultIqValue = (short)(float)arrayResultIqMeas[i];

                if (ChannelTypeLookUpTable.ContainsKey(arrayResultIqValue))
                {
                    // Every value in the table is a boxed float, which this unboxing cast
                    // requires.
                    iqMeas[i] = (float)ChannelTypeLookUpTable[arrayResultIqValue];
                }
                else
                {
                    // Codes missing from the table fall to two defaults: 249 and below become 9,
                    // anything above becomes 15. With 50 bursts, code 180 has no entry and becomes
                    // 9, while an unlisted code such as 700 becomes 15.
                    if (arrayResultIqValue <= LOCAL_TYPE_RANGE)
                    {
                        iqMeas[i] = (float)9;//Default value assigned
                    }
                    else
                    {
                        iqMeas[i] = (float)15;
                    }
                }
            }
        }

        /// <summary>
        /// Color the chan for NB-IoT.
        /// </summary>
        /// <param name="arrayResultIqMeas">mixed array, which is symbol and channel info.</param>
        /// <param name="iqMeas">mixed array.</param>
        /// <param name="length">length of array.</param>
        /// <param name="enableAll">if set to <c>true</c> [enable all].</param>
        /// <param name="isIBE">if set to <c>true</c> [is ibe].</param>
        public void AdjustChanTypeNBIoT(
            ArraySegmentEx<float> arrayResultIqMeas,
            ArraySegmentEx<float> iqMeas,
            int length,
            bool enableAll,
            bool? isIBE)
        {
            // Uses the same table-driven approach as the LTE painter, with NB-IoT codes. Flags
            // come from nbiotEVMIncludeV, and unlisted codes become 9 at or below 1249 and 15
            // above it. The detect mode is nbiotRbAutoDetectMode, where again a value above 1
            // means correlation.
            short channelCode = 0;
            var nIsDownLink = (int)this.ParameterData["lteLinkDirection"] == 1; // 0-up, 1-down.
            var rbDetectMode = (int)this.ParameterData["nbiotRbAutoDetectMode"];
            var nCorrelationEnabled = rbDetectMode > 1;

            var NPBCHEnable = false;
            var NarrowbandMIBEnable = false;

            var prachConfigurationEnable = false;

            var narrowbandSib1Enable = false;
            var narrowbandDciEnable = false;

            var CrsEnable = false;
            var DrsEnable = false;
            // The include flags may arrive as a bare float array or wrapped in a ManagedVector,
            // and both paths decode them the same way. Downlink reads six flags, in the order
            // NPBCH, MIB, PRACH configuration, SIB1, DCI, CRS; uplink reads three: NPBCH, MIB,
            // DRS. A flag is on when within 1e-9 of 1, and an array shorter than needed leaves
            // every flag off.
            if (this.ParameterData["nbiotEVMIncludeV"] is float[])
            {
                var includeFlags = this.ParameterData["nbiotEVMIncludeV"] as float[];
                if (nIsDownLink)
                {
                    if (includeFlags.Length >= 6)
                    {
                        NPBCHEnable = Math.Abs(includeFlags[0] - 1) < 1e-9;
                        NarrowbandMIBEnable = Math.Abs(includeFlags[1] - 1) < 1e-9;
                        prachConfigurationEnable = Math.Abs(includeFlags[2] - 1) < 1e-9;
                        narrowbandSib1Enable = Math.Abs(includeFlags[3] - 1) < 1e-9;
                        narrowbandDciEnable = Math.Abs(includeFlags[4] - 1) < 1e-9;
                        CrsEnable = Math.Abs(includeFlags[5] - 1) < 1e-9;
                    }
                }
                else
                {
                    if (includeFlags.Length >= 3)
                    {
                        NPBCHEnable = Math.Abs(includeFlags[0] - 1) < 1e-9;
                        NarrowbandMIBEnable = Math.Abs(includeFlags[1] - 1) < 1e-9;
                        DrsEnable = Math.Abs(includeFlags[2] - 1) < 1e-9;
                    }
                }
            }
            else if (this.ParameterData["nbiotEVMIncludeV"] is Bebop.ManagedVector)
            {
                var data = this.ParameterData["nbiotEVMIncludeV"] as Bebop.ManagedVector;
                if (data != null && data.Data != null && data.Data is float[])
                {
                    var includeFlags = data.Data as float[];
                    if (nIsDownLink)
                    {
                        if (includeFlags.Length >= 6)
                        {
                            NPBCHEnable = Math.Abs(includeFlags[0] - 1) < 1e-9;
                            NarrowbandMIBEnable = Math.Abs(includeFlags[1] - 1) < 1e-9;
                            prachConfigurationEnable = Math.Abs(includeFlags[2] - 1) < 1e-9;
                            narrowbandSib1Enable = Math.Abs(includeFlags[3] - 1) < 1e-9;
                            narrowbandDciEnable = Math.Abs(includeFlags[4] - 1) < 1e-9;
                            CrsEnable = Math.Abs(includeFlags[5] - 1) < 1e-9;
                        }
                    }
                    else
                    {
                        if (includeFlags.Length >= 3)
                        {
                            NPBCHEnable = Math.Abs(includeFlags[0] - 1) < 1e-9;
                            NarrowbandMIBEnable = Math.Abs(includeFlags[1] - 1) < 1e-9;
                            DrsEnable = Math.Abs(includeFlags[2] - 1) < 1e-9;
                        }
                    }
                }
            }

            var arrayEnableInactive = this.SafeGetParameterOutputData<bool>(this.ParameterData, "lteEVMIncludeInactive");
            // enableAll turns on NPBCH and MIB, sets the downlink-only flags by direction, turns
            // DRS on only for uplink, and makes inactive carriers follow isIBE.
            if (enableAll)
            {
                NPBCHEnable = true;
                NarrowbandMIBEnable = true;

                prachConfigurationEnable = nIsDownLink;

                narrowbandSib1Enable = nIsDownLink;
                narrowbandDciEnable = nIsDownLink;

                CrsEnable = nIsDownLink;
                DrsEnable = !nIsDownLink;
                arrayEnableInactive = isIBE.HasValue && isIBE.Value;
            }

            Array arrayEnableV = null;
            // The per-user enable list may be a ManagedVector or a plain array.
            if (this.ParameterData["nbiotEVMIncludeUserV"] is Bebop.ManagedVector)
            {
                var data = this.ParameterData["nbiotEVMIncludeUserV"] as Bebop.ManagedVector;
                arrayEnableV = (Array)data.Data;
            }
            else
            {
                arrayEnableV = (Array)this.ParameterData["nbiotEVMIncludeUserV"];
            }

            // With correlation detection the burst list is nbiotDataBurstEnabledV cast straight to
            // an array, otherwise it is the user list. Its elements must be boxed floats for the
            // comparison in the RB loop.
            var arrayEnableAccNBLoc = (Array)(nCorrelationEnabled ? (Array)this.ParameterData["nbiotDataBurstEnabledV"] : arrayEnableV).Clone();
            const int LocalPssCyc = 1150; //for each cycle, including UE local PSS and SSS signal.
            const int LocalTypeRange = 1249;
            short iaArrayIdx; //antenna index
            short arrayResultIqValue = 0;

            // This function built a lookup table from array number to return type
            if (this.ChannelTypeLookUpTable == null)
            {
                this.ChannelTypeLookUpTable = new Hashtable();
            }

            // Cleared on every call, as in the LTE painter, so entries written there never reach
            // NB-IoT results.
            this.ChannelTypeLookUpTable.Clear();

            //OFF REs
            this.ChannelTypeLookUpTable[(short)1010] = 0f;

            //For guard 
            this.ChannelTypeLookUpTable[(short)20] = arrayEnableInactive ? 15f : 0f; // for Swaps

            // local PSS SSS enable
            this.ChannelTypeLookUpTable[(short)LocalPssCyc] = arrayEnableInactive ? 15f : 0f; // for Swaps

            //Guard 
            this.ChannelTypeLookUpTable[(short)0] = arrayEnableInactive ? 15f : 0f; // for Swaps

            //Cell ID
            this.ChannelTypeLookUpTable[(short)1003] = NarrowbandMIBEnable ? 8f : 0f; // for Swaps
            // The three codes 1003 to 1005 share the MIB flag and map to 8.
            this.ChannelTypeLookUpTable[(short)1004] = NarrowbandMIBEnable ? 8f : 0f; // for Swaps
            this.ChannelTypeLookUpTable[(short)1005] = NarrowbandMIBEnable ? 8f : 0f; // for Swaps

            //NB-IoT nibs type
            this.ChannelTypeLookUpTable[(short)1001] = prachConfigurationEnable ? 3f : 0f; // for Swaps

            this.ChannelTypeLookUpTable[(short)1002] = narrowbandSib1Enable ? 5f : 0f; // for Swaps

            this.ChannelTypeLookUpTable[(short)1006] = narrowbandDciEnable ? 6f : 0f; // for Swaps

            // Under enableAll, CRS (1007) is on only for downlink and DRS (1008) only for uplink.
            // Codes 1021 and 1022 are always 0.
            this.ChannelTypeLookUpTable[(short)1007] = CrsEnable ? 7f : 0f; // for Swaps

            //DRS
            this.ChannelTypeLookUpTable[(short)1008] = DrsEnable ? 5f : 0f; // for Swaps

            // NPDCCH type displayed in default color
            this.ChannelTypeLookUpTable[(short)1021] = 0f;

            // NPDSCH type displayed in default color
            this.ChannelTypeLookUpTable[(short)1022] = 0f;

            //End of band 
            this.ChannelTypeLookUpTable[(short)21] = arrayEnableInactive ? 15f : 0f; // for Swaps

            //NB-IoT rb type
            var arrLen = arrayEnableAccNBLoc == null ? 0 : arrayEnableAccNBLoc.Length;
            // Uplink with correlation detection colors just one RB entry, code 1100, which is
            // shown whenever NPBCH is included.
            if (nCorrelationEnabled && !nIsDownLink)
            {
                arrLen = 1;
            }

            for (iaArrayIdx = 0; iaArrayIdx < arrLen; iaArrayIdx++)
            {
                bool bEnableAccNBLocOn = true;

                if (nCorrelationEnabled && !nIsDownLink)
                {
                    bEnableAccNBLocOn = true;
                }
                else
                {
                    bEnableAccNBLocOn = enableAll || (float)arrayEnableAccNBLoc.GetValue(iaArrayIdx) == 1;
                }

                channelCode = (short)(1100 + iaArrayIdx);

                // RB k maps to 33 + k only when shown and NPBCHEnable is on, so code 1101 becomes
                // 34. The stored value is a float, as the read below needs.
                this.ChannelTypeLookUpTable[channelCode] = bEnableAccNBLocOn && NPBCHEnable ? 33 + iaArrayIdx : 0f;
            }

            for (int i = 0; i < length; i++)
            {
                // Truncated to a short key, the same way as in the LTE painter.
                arrayResultIqValue = (short)(float)arrayResultIqMeas[i];

                if (this.ChannelTypeLookUpTable.ContainsKey(arrayResultIqValue))
                {
                    iqMeas[i] = (float)this.ChannelTypeLookUpTable[arrayResultIqValue];
                }
                else
                {
                    // With two RB entries, code 1102 has no entry and becomes 9, while 1300
                    // becomes 15.
                    if (arrayResultIqValue <= LocalTypeRange)    //inactive channel
                    {
                        iqMeas[i] = 9f; //This block need non-target channel's color
                    }
                    else                   //Active RB but not covered in array enable case, will be displayed
                    {
                        iqMeas[i] = 15f;
                    }
                }
            }
        }

        /// <summary>
        /// Resets the out put data.
        /// </summary>
        /// <param name="bebopOutputData">The BEBOP output data.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification =
            "Poorly designed code, should be refactored"), SuppressMessage("Microsoft.Maintainability",
            "CA1506:AvoidExcessiveClassCoupling",
            Justification = "Poorly designed code, should be refactored")]
        [Obfuscation(Feature = "controlflow", Exclude = true)]
        internal override void ResetOutPutData(Hashtable bebopOutputData)
        {
            // Clearing first lets every key go in with Add, which throws on a key already present.
            // Values are seeded as double 0.0 rather than int 0 because readers unbox them as
            // double, as AveragePredemodResults does with fofdmPreDemodPts, and a boxed int cannot
            // be unboxed to double. The two peak index keys are seeded as int.
            bebopOutputData.Clear();
            bebopOutputData.Add("fofdmFreqErr", 0.0);
            bebopOutputData.Add("fofdmIQOffset", 0.0);
            bebopOutputData.Add("fofdmSyncCorr", 0.0);
            bebopOutputData.Add("fofdmCPE", 0.0);
            bebopOutputData.Add("fofdmSymClkErr", 0.0);
            bebopOutputData.Add("fofdmIQGainImb", 0.0);
            bebopOutputData.Add("fofdmIQQuadErr", 0.0);
            bebopOutputData.Add("fofdmIQTimingSkew", 0.0);
            bebopOutputData.Add("fofdmEVM", 0.0);
            bebopOutputData.Add("fofdmEVMPk", 0.0);
            bebopOutputData.Add("fofdmEVMPkIdx", 0);
            bebopOutputData.Add("fofdmEVMSubcarPkIdx", 0);
            bebopOutputData.Add("fofdmDataEVM", 0.0);
            bebopOutputData.Add("fofdmPilotEVM", 0.0);
            bebopOutputData.Add("fofdmPreDemodStart", 0.0);
            bebopOutputData.Add("fofdmPreDemodStartInst", 0.0);
            bebopOutputData.Add("fofdmPreDemodPts", 0.0);
            // The normalization factor is the one value not seeded with zero.
            bebopOutputData.Add("fofdmNormFactor", 1.0);
            bebopOutputData.Add("ltePowerInTimeDomain", 0.0);
            // ResetOutPutDataSpecial runs last, on the table already seeded above.
            this.ResetOutPutDataSpecial(bebopOutputData);
        }

    }
}
