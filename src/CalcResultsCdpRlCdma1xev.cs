using System;
using Agilent.Common.MemoryManager;
using System.Diagnostics;
namespace Agilent.SA.MAC
{
    /// <summary>
    /// This class implements EVDO Demod's SubProc Calculations. 
    /// </summary>
    public class CalcResultsCdpRlCdma1xev
    {
        /// <summary>
        /// This method creates local variables.
        /// </summary>
        /// <param name="calcEnvironment">calculation environment</param>
        public static void CreateEnvironment(System.Collections.Hashtable calcEnvironment)
        {
            // Keys are plain strings that OnAllocateArraySegments, PrepareResources,
            // ReleaseResources, SubProcSpvt and UpdateActiveChannelStatus look up by the same
            // text. Hashtable.Add throws ArgumentException on a key that is already present, so
            // this runs once per environment table.
            calcEnvironment.Add("symbolPowerMagSqr", new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
            calcEnvironment.Add("chipPowerMagSqr", new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
            calcEnvironment.Add("activeChannelListTmp", new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
            // The array-valued entries start at length zero and are keyed through the NameInternal
            // constants; the sub-steps later pass them to Utilities.AllocateArray by reference,
            // with a slot count or an active-state length.
            calcEnvironment.Add(NameInternal.ActiveStateDataTemp, new double[0]);
            calcEnvironment.Add(NameInternal.SlotBitLength, new int[0]);
            calcEnvironment.Add(NameInternal.TotalslotBitLength, new int[0]);
            calcEnvironment.Add(NameInternal.WordcodeLength, new int[0]);
            calcEnvironment.Add(NameInternal.FinialSlotBitLength, new double[0]);
            calcEnvironment.Add(NameInternal.FinialSlotModType, new double[0]);
        }

        /// <summary>
        /// This method allocates computer memory to the working jagged array.
        /// </summary>
        /// <param name="calcEnvironment">calculation environment</param>
        /// <param name="arrManObserver">array manager</param>
        /// <param name="maxSymbolPointsLongMode">max length of symbol points array</param>
        /// <param name="maxChipPointsLongMode">max length of chip points array</param>
        /// <param name="maxActiveChannelList">max length of active channel array</param>
        public static void OnAllocateArraySegments(System.Collections.Hashtable calcEnvironment, IArrayManagerObserverImpl arrManObserver, int maxSymbolPointsLongMode, int maxChipPointsLongMode, int maxActiveChannelList)
        {
            // The as casts yield null if an entry is absent or is not a float segment, so
            // CreateEnvironment must have run on the same table first. These sizes are upper
            // bounds: SubProcSpvt resizes the symbol segment to slots times symbols per slot and
            // the chip segment to slots times 1024.
            arrManObserver.AllocSegment<float>(calcEnvironment["symbolPowerMagSqr"] as ArraySegmentEx<float>,
                maxSymbolPointsLongMode);
            arrManObserver.AllocSegment<float>(calcEnvironment["chipPowerMagSqr"] as ArraySegmentEx<float>,
                maxChipPointsLongMode);
            // Four floats per channel, because UpdateActiveChannelStatus widens each three-value
            // row (level, index, modulation type) with a fourth column; a limit of 10 channels
            // reserves 40 floats.
            arrManObserver.AllocSegment<float>(calcEnvironment["activeChannelListTmp"] as ArraySegmentEx<float>,
                4 * maxActiveChannelList);
        }

        /// <summary>
        /// This method resizes array.
        /// </summary>
        /// <param name="calcEnvironment">calculation environment</param>
        public static void PrepareResources(System.Collections.Hashtable calcEnvironment)
        {
            ((ArraySegmentEx<float>)calcEnvironment["symbolPowerMagSqr"]).Resize(0);
            ((ArraySegmentEx<float>)calcEnvironment["chipPowerMagSqr"]).Resize(0);
            ((ArraySegmentEx<float>)calcEnvironment["activeChannelListTmp"]).Resize(0);
        }

        /// <summary>
        /// cleanup environment
        /// </summary>
        public static void ReleaseResources(System.Collections.Hashtable calcEnvironment)
        {
            ((ArraySegmentEx<float>)calcEnvironment["symbolPowerMagSqr"]).Resize(0);
            ((ArraySegmentEx<float>)calcEnvironment["chipPowerMagSqr"]).Resize(0);
            ((ArraySegmentEx<float>)calcEnvironment["activeChannelListTmp"]).Resize(0);
        }
        /// <summary>
        /// SubProc Calculations.
        /// </summary>
        /// <param name="radioLink">The radioLink string used to select calculations per link direction</param>
        /// <param name="totalNumSlots">The total number of slots used in the main acquisition</param>
        /// <param name="calcData">The Measurement's variables, which contain both configuration
        /// and results variables (the results variables are modified by this method)</param>
        public static void Execute(string radioLink, int totalNumSlots, IVariables calcData, System.Collections.Hashtable
            calcEnvironment)
        {
            // Power and error runs first because it rewrites the active channel list and fills the
            // code-domain vectors that its metrics step reads. The EVM step reads only analysis
            // results. Power over time and bit demodulation each use scratch from calcEnvironment,
            // and both choose their slot window from demodAnalysisPCGOffset and
            // demodAnalysisPCGInterval.
            SubProcPowerAndError(calcData, calcEnvironment);
            SubProcChannelEvm(calcData);
            SubProcSpvt(calcData, calcEnvironment);
            SubProcDemodBits(calcData, calcEnvironment);
        }

        /// <summary>
        /// SubProcPowerAndError
        /// </summary>
        /// <param name="calcData"></param>
        private static void SubProcPowerAndError(IVariables calcData, System.Collections.Hashtable
            calcEnvironment)
        {
            // With the reference impedance equal to 50, the ratio is 1 and Log10(1) is 0, so
            // powerRefOffsetd is 0 dB and the dB conversions get no extra shift.
            double referenceImpedanceOhms = 50.0;
            double powerRefOffsetd = 10 * Utilities.Log10(referenceImpedanceOhms / 50.0);

            Boolean isRelative;
            Cdp1xEvdoReverselink.RLMeasType measType = (Cdp1xEvdoReverselink.RLMeasType)calcData["MeasType"].Value;
            Agilent.SA.MAC.EVDO.CodeOrder codeOrder = (Agilent.SA.MAC.EVDO.CodeOrder)calcData["CodeOrder"].Value;
            bool iqcombined = (bool)calcData["IQCombined"].Value;
            int baseCodeLevelUplink = (int)calcData["BaseCodeLevelUplink"].Value;
            int minCodeLevel = (int)calcData["minimumCodeLevel"].Value;
            // baseCodeLevelUplink is passed as UpdateActiveChannelStatus's maxCodeL, which selects
            // the level-4 or level-5 merge rules. The list is edited in place before any of it is
            // read below.
            UpdateActiveChannelStatus(minCodeLevel, baseCodeLevelUplink, calcData, calcEnvironment);
            // Read after the update, so this is the same segment with merged levels and indices
            // already applied. Each row is three floats: level, index and modulation type.
            ArraySegmentEx<float> activeChannelsList = (ArraySegmentEx<float>)calcData["activeChannelListV"].Value;
            // The channel count comes from numActiveChannels in calcData, not from the list
            // length. The loops below read that many rows from the list.
            int activeChannelListSize = (int)calcData["numActiveChannels"].Value;
            calcData["NumOfActiveChannelsSr"].Value = activeChannelListSize;
            ArraySegmentEx<float> chit_cdp = null;
            ArraySegmentEx<float> chit_cde = null;

            // Relative mode picks the normalized code-domain power and error vectors and passes
            // isRelative true to each dB conversion. Every other measurement type uses the
            // unnormalized vectors.
            if (measType == Cdp1xEvdoReverselink.RLMeasType.Rel)
            {
                isRelative = true;
                chit_cdp = calcData["normalizedCDPV"].Value as ArraySegmentEx<float>;
                chit_cde = calcData["normalizedCDEV"].Value as ArraySegmentEx<float>;
            }
            else
            {
                isRelative = false;
                chit_cdp = calcData["unnormalizedCDPV"].Value as ArraySegmentEx<float>;
                chit_cde = calcData["unnormalizedCDEV"].Value as ArraySegmentEx<float>;
            }

            // Both generators fill CodeDomainPowerVr, CodeDomainErrorVr, SymbolRateVr,
            // SymbolWidthVr and ActiveStateVr. The BitReverse one builds them at the base code
            // level and then reorders them with BitReversedouble; the other starts from
            // maximumCodeLevel and keeps natural order.
            if (codeOrder == Agilent.SA.MAC.EVDO.CodeOrder.BitReverse)
                GenOvsfDataCompositeOn(isRelative, baseCodeLevelUplink, minCodeLevel, activeChannelListSize, activeChannelsList,
                    chit_cdp, chit_cde, calcData, powerRefOffsetd, iqcombined);
            else
                GenOvsfDataCompositeOff(isRelative, baseCodeLevelUplink, minCodeLevel, activeChannelListSize, activeChannelsList,
                    chit_cdp, chit_cde, calcData, powerRefOffsetd, iqcombined);

            // Code Domain Metrics
            GetCodeDomainMetrics(
                isRelative,
                baseCodeLevelUplink,
                minCodeLevel,
                activeChannelListSize,
                activeChannelsList,
                chit_cdp,
                chit_cde,
                calcData,
                calcEnvironment,
                powerRefOffsetd,
                true, iqcombined);

        }
        /// <summary>
        /// Publishes the symbol EVM, magnitude error and phase error results under their result
        /// keys. It also builds two normalized constellation arrays from the decision points:
        /// CorrectedIqVr, scaled so the largest point reaches a fixed size, and CorrectedIqDispVr
        /// at 90% of that scale. demodAnalysisIQPart picks I, Q or both.
        /// </summary>
        private static void SubProcChannelEvm(IVariables calcData)
        {
            // Get IQ part
            string iqPartStr = (string)calcData["demodAnalysisIQPart"].Value;
            // Symbol RMS and Peak EVM
            double symbolRmsEVMd = (double)calcData["symbolRmsEVM"].Value;
            double symbolPeakEVMd = (double)calcData["symbolPeakEVM"].Value;
            // Symbol RMS Magnitude and Phase error
            double symbolRmsMagErrorVd = (double)calcData["symbolRmsMagnitudeError"].Value;
            double symbolRmsPhaseErrorVd = (double)calcData["symbolRmsPhaseError"].Value;

            // Symbol (All) EVM, MagError, and Phase Error (IQ Part)
            ArraySegmentEx<float> symbolEvmV = (ArraySegmentEx<float>)calcData["symbolEVMV"].Value;
            ArraySegmentEx<float> symbolEvmVr = (ArraySegmentEx<float>)calcData["SymbolEvmVr"].Value;
            // Debug.Assert fires only in debug builds. In release builds a null source is handled
            // by the check below, and the result segment keeps whatever it held.
            System.Diagnostics.Debug.Assert(symbolEvmV != null && symbolEvmVr != null);
            if (symbolEvmV != null)
            {
                // CopyTo writes into the segment already held under SymbolEvmVr, so the same
                // object is stored back under that key at the end of this method.
                symbolEvmV.CopyTo(symbolEvmVr);
            }
            ArraySegmentEx<float> symbolMagnitudeErrorV = (ArraySegmentEx<float>)calcData["symbolMagnitudeErrorV"].Value;
            ArraySegmentEx<float> symbolMagErrorVr = (ArraySegmentEx<float>)calcData["SymbolMagErrorVr"].Value;
            System.Diagnostics.Debug.Assert(symbolMagnitudeErrorV != null && symbolMagErrorVr != null);
            if (symbolMagnitudeErrorV != null)
            {
                symbolMagnitudeErrorV.CopyTo(symbolMagErrorVr);
            }
            ArraySegmentEx<float> symbolPhaseErrorV = (ArraySegmentEx<float>)calcData["symbolPhaseErrorV"].Value;
            ArraySegmentEx<float> symbolPhaseErrorVr = (ArraySegmentEx<float>)calcData["SymbolPhaseErrorVr"].Value;
            if (iqPartStr == "IQ_PART")
            {
                if (symbolPhaseErrorV != null)
                {
                    symbolPhaseErrorV.CopyTo(symbolPhaseErrorVr);
                }
            }
            else
            {
                symbolPhaseErrorVr.Resize(0);
            }

            ArraySegmentEx<float> symbolReferenceV = (ArraySegmentEx<float>)calcData["symbolReferenceV"].Value;
            ArraySegmentEx<float> symbolDecisionPointV = (ArraySegmentEx<float>)calcData["symbolDecisionPointV"].Value;
            ArraySegmentEx<float> correctedIqVr = (ArraySegmentEx<float>)calcData["CorrectedIqVr"].Value;
            ArraySegmentEx<float> correctedIqDispVr = (ArraySegmentEx<float>)calcData["CorrectedIqDispVr"].Value;
            // If either input is null, the corrected IQ arrays stay as they were, and only the
            // scalars and error vectors below are updated.
            if (symbolReferenceV != null && symbolDecisionPointV != null)
            {
                int referenceArrayLen = symbolReferenceV.Length; // 2*n
                int decisionPointArrayLen = symbolDecisionPointV.Length; // 2*n
                int symbols = referenceArrayLen / 2;

                // double.MinValue seeds the peak search so the first value replaces it. If there
                // are no symbols the seed survives; under IQ_PART, Math.Pow of that negative
                // number with exponent 0.5 then gives NaN.
                double maxSymbol = double.MinValue;
                double decisionMagnitudeScale = double.MinValue;
                double decisionMagnitudeScaleForDisp;
                // For IQ the peak is taken over squared magnitudes I*I + Q*Q, and its square root
                // is the largest magnitude. The scale maps that peak to √2: a peak magnitude of
                // 0.5 gives a scale of 2.828, so the point (0.5, 0) becomes (1.414, 0). A zero
                // peak makes the double division yield infinity rather than throw.
                if (iqPartStr == "IQ_PART")
                {
                    for (int i = 0; i < symbols; i++)
                    {
                        double magV = symbolDecisionPointV[2 * i];
                        double magQ = symbolDecisionPointV[2 * i + 1];
                        double mag = magV * magV + magQ * magQ;
                        if (maxSymbol < mag)
                        {
                            maxSymbol = mag;
                        }
                    }
                    decisionMagnitudeScale = Math.Pow(maxSymbol, 0.5);
                    // Same example at display scale: 2.828 × 0.9 ≈ 2.546, so the peak point lands
                    // at about 1.273.
                    decisionMagnitudeScaleForDisp = Math.Pow(2, 0.5) / decisionMagnitudeScale * 0.9; // 90% of max, as per T.S.
                    decisionMagnitudeScale = Math.Pow(2, 0.5) / decisionMagnitudeScale;
                }

                else if (iqPartStr == "I_PART")
                {
                    for (int i = 0; i < symbols; i++)
                    {
                        double mag = symbolDecisionPointV[2 * i];
                        if (decisionMagnitudeScale < mag)
                        {
                            decisionMagnitudeScale = mag;
                        }
                    }
                    decisionMagnitudeScaleForDisp = 1.0 / decisionMagnitudeScale * 0.9; // 90% of max, as per T.S.
                    decisionMagnitudeScale = 1.0 / decisionMagnitudeScale;
                }
                else
                {
                    // Any setting other than IQ_PART or I_PART, including Q_PART, scans the odd
                    // (Q) values the same way.
                    for (int i = 0; i < symbols; i++)
                    {
                        double mag = symbolDecisionPointV[2 * i + 1];
                        if (decisionMagnitudeScale < mag)
                        {
                            decisionMagnitudeScale = mag;
                        }
                    }
                    decisionMagnitudeScaleForDisp = 1.0 / decisionMagnitudeScale * 0.9; // 90% of max, as per T.S.
                    decisionMagnitudeScale = 1.0 / decisionMagnitudeScale;
                }
                // The outputs are sized from the decision-point array, and the symbol count is
                // recomputed from it. The peak search above used half the reference array's length
                // instead.
                correctedIqVr.Resize(decisionPointArrayLen);
                correctedIqDispVr.Resize(decisionPointArrayLen);
                symbols = decisionPointArrayLen / 2;
                if (iqPartStr == "IQ_PART")
                {
                    // Each I/Q pair is multiplied by both scales, and the float casts narrow the
                    // double products.
                    for (int i = 0; i < symbols; i++)
                    {
                        float desVoltage = symbolDecisionPointV[2 * i];
                        float desCurrent = symbolDecisionPointV[2 * i + 1];
                        float correctedVoltage = (float)(desVoltage * decisionMagnitudeScale);
                        float correctedCurrent = (float)(desCurrent * decisionMagnitudeScale);
                        float correctedVoltageForDisp = (float)(desVoltage * decisionMagnitudeScaleForDisp);
                        float correctedCurrentForDisp = (float)(desCurrent * decisionMagnitudeScaleForDisp);

                        correctedIqVr[2 * i] = correctedVoltage;
                        correctedIqVr[2 * i + 1] = correctedCurrent;
                        correctedIqDispVr[2 * i] = correctedVoltageForDisp;
                        correctedIqDispVr[2 * i + 1] = correctedCurrentForDisp;
                    }
                }
                else if (iqPartStr == "I_PART")
                {
                    for (int i = 0; i < symbols; i++)
                    {
                        float desVoltage = symbolDecisionPointV[2 * i];
                        float correctedVoltage = (float)(desVoltage * decisionMagnitudeScale);
                        float correctedCurrent = 0.0f;
                        float correctedVoltageForDisp = (float)(desVoltage * decisionMagnitudeScaleForDisp);
                        float correctedCurrentForDisp = 0.0f;
                        correctedIqVr[2 * i] = correctedVoltage;
                        correctedIqVr[2 * i + 1] = correctedCurrent;
                        correctedIqDispVr[2 * i] = correctedVoltageForDisp;
                        correctedIqDispVr[2 * i + 1] = correctedCurrentForDisp;

                    }
                }
                else
                {
                    for (int i = 0; i < symbols; i++)
                    {
                        float desVoltage = symbolDecisionPointV[2 * i + 1];
                        float correctedVoltage = 0.0f;
                        float correctedCurrent = (float)(desVoltage * decisionMagnitudeScale);
                        float correctedVoltageForDisp = 0.0f;
                        float correctedCurrentForDisp = (float)(desVoltage * decisionMagnitudeScaleForDisp);

                        correctedIqVr[2 * i] = correctedVoltage;
                        correctedIqVr[2 * i + 1] = correctedCurrent;
                        correctedIqDispVr[2 * i] = correctedVoltageForDisp;
                        correctedIqDispVr[2 * i + 1] = correctedCurrentForDisp;
                    }
                }
            }

            // The scalar results are copies of the analysis scalars; the vector results are the
            // same segment objects filled above, stored back. The key SymboEvmPeakSr is spelled as
            // it stands and must match wherever it is read.
            calcData["SymbolEvmRmsSr"].Value = symbolRmsEVMd;
            calcData["SymboEvmPeakSr"].Value = symbolPeakEVMd;
            calcData["SymbolMagErrorSr"].Value = symbolRmsMagErrorVd;
            calcData["SymbolPhaseErrorSr"].Value = symbolRmsPhaseErrorVd;
            calcData["SymbolEvmVr"].Value = symbolEvmVr;
            calcData["SymbolMagErrorVr"].Value = symbolMagErrorVr;
            calcData["SymbolPhaseErrorVr"].Value = symbolPhaseErrorVr;
            calcData["CorrectedIqVr"].Value = correctedIqVr;
            calcData["CorrectedIqDispVr"].Value = correctedIqDispVr;

        }
        /// <summary>
        /// Builds power-over-time results for the analyzed channel. It gives per-symbol power in dB
        /// from despread symbol powers and per-chip power in dB from descrambled chips. It also
        /// averages channel power over PCGInterval slots starting at slot PCGOffset, and in
        /// relative mode reports that average against the chip-domain average.
        /// </summary>
        private static void SubProcSpvt(IVariables calcData,  System.Collections.Hashtable
            calcEnvironment)
        {
            double referenceImpedanceOhms = 50.0;
            // Traced: 50 × 1 × 0.001 × 2 = 0.1, its square root ≈ 0.316, Log10 of that is −0.5,
            // and times −20 that gives +10 dB. This offset is added to every per-symbol and
            // per-chip dB value below. The second offset is −10 × Log10(50/50) = 0 dB.
            double powerRefOffsetd = -20 * Utilities.Log10(Math.Pow(referenceImpedanceOhms * 1 * 0.001 * 2, 0.5));
            double powerRefOffsetdAvgChanPower = -10 * Utilities.Log10(referenceImpedanceOhms / 50.0);

            // calc the output of the symbolPowerVr = psd[chan][symbol] times averageChanPower_dB
            // calc the output of the "AvgChanPowerSr" = psd[chan] averaged over slot

            int codeLevel = (int)calcData["demodAnalysisCodeLevel"].Value;
            int PCGOffset = (int)calcData["demodAnalysisPCGOffset"].Value;
            int PCGInterval = (int)calcData["demodAnalysisPCGInterval"].Value;
            float chipRate_fl = (float)calcData["signalChipRate"].Value;   // signalSymbolRateVal
            // chipsPerSymbol is the chip rate divided by the symbol rate for the demod code level,
            // truncated to an integer. If the ratio were 16, a 1024-chip slot would hold 64
            // symbols. A symbol rate above the chip rate makes chipsPerSymbol 0, and the integer
            // division below then throws DivideByZeroException.
            double symbolRate = EVDOMacUitilities.SpreadingCodeLevelToSymbolRate(codeLevel);
            int chipsPerSymbol = (int)(chipRate_fl/symbolRate);
            int numChipsPerSlot = 1024;
            int numSymbolsPerSlot = numChipsPerSlot / chipsPerSymbol;
            int totalNumSlots = (int)calcData["totalNumSlots"].Value;
            string iqPart = (string)calcData["demodAnalysisIQPart"].Value;
            Cdp1xEvdoReverselink.RLMeasType measType = (Cdp1xEvdoReverselink.RLMeasType)calcData["MeasType"].Value;

            // Symbol Power calculations

            // calc the symPower[sym] for demod chan[codeIndex][codeLevel]
            int slotMeasOffset = 0;
            ArraySegmentEx<float> despreadSymbol = (ArraySegmentEx<float>)calcData["channelAnalysisDespreadSymbolPowerV"].Value;

            int numSymbols = totalNumSlots * numSymbolsPerSlot;

            ArraySegmentEx<float> symbolPower_sqr = (ArraySegmentEx<float>)calcEnvironment["symbolPowerMagSqr"];
            // Resized within the capacity reserved by OnAllocateArraySegments; the same scratch
            // segment is reused on each run.
            symbolPower_sqr.Resize(numSymbols);

            if (iqPart == "IQ_PART")
                for (int i = 0; i < numSymbols; i++)
                {
                    symbolPower_sqr[i] = despreadSymbol[2 * i] + despreadSymbol[2 * i + 1];
                }
            else if (iqPart == "I_PART")
                for (int i = 0; i < numSymbols; i++)
                {
                    symbolPower_sqr[i] = despreadSymbol[2 * i];
                }
            else
                for (int i = 0; i < numSymbols; i++)
                {
                    symbolPower_sqr[i] = despreadSymbol[2 * i + 1];
                }

            ArraySegmentEx<float> descrambledChip = (ArraySegmentEx<float>)calcData["descrambledChipV"].Value;

            // calc the powerTmpFloat[] in complex for demod chan[0], reported as "Channel Power" in Chip domain (BchipData[])
            int chanIndex = 1;  // this measurement is only for Rch1
            // With chanIndex 1 this is totalNumSlots × 1024 chips. The chip array must hold twice
            // that many floats as I/Q pairs.
            int numChipsInMemory = totalNumSlots * numChipsPerSlot * chanIndex;

            ArraySegmentEx<float> chipPower_sqr = (ArraySegmentEx<float>)calcEnvironment["chipPowerMagSqr"];
            chipPower_sqr.Resize(numChipsInMemory);

            // powerTmpFloat[] = numChipsInMemory*2 x 1
            // Power(watts) = 0.5*descrambledChipV[2*i]^2 + 0.5*descrambledChipV[2*i+1]^2
            // We need magnitude-square here (2x watts) to match the Squared-Voltage scaling in sqrTmpArray[].
            for (int i = 0; i < numChipsInMemory; i++)
            {
                chipPower_sqr[i] = descrambledChip[2 * i] * descrambledChip[2 * i] + descrambledChip[2 * i + 1] * descrambledChip[2 * i + 1];
            }
            // get chan[chanIndex]'s [PCGOffset,PCGOffset+PCGInterval) counter
            int startIndex = (numChipsPerSlot * PCGOffset + numChipsPerSlot * slotMeasOffset / numSymbolsPerSlot) * chanIndex;
            int endIndex = (startIndex + numChipsPerSlot * PCGInterval)* chanIndex - 1;
            int measlength = endIndex - startIndex+1;
            double averageChanPower_volt_sqr = 0.0; // this is the average Voltage-squared over the entire measlength.

            // averageChanVoltPsd is the Power Average in linear voltage ^ 2 (volt-squared, or watts) of this slot
            for (int i = startIndex; i <= endIndex; i++)
            {
                averageChanPower_volt_sqr += (double)chipPower_sqr[i];
            }

            // Arithmetic mean over the window. A PCGInterval of 0 gives a measlength of 0, and
            // 0.0/0 yields NaN in double arithmetic.
            averageChanPower_volt_sqr = averageChanPower_volt_sqr / measlength;

            // The offset argument is the negated 0 dB offset, so the mean is converted without
            // shift.
            double averageCDEPower_dB = Utilities.TranslateVoltSqrToDb(averageChanPower_volt_sqr, false, -powerRefOffsetdAvgChanPower);

            // The symbol window mirrors the chip window: with 64 symbols per slot, PCGOffset 2 and
            // PCGInterval 3, it spans symbols 128 to 319, 192 in all.
            int startSym = numSymbolsPerSlot * PCGOffset + slotMeasOffset;    // symbookStart
            int endSym   = startSym + numSymbolsPerSlot * PCGInterval - 1;               // symbolEnd
            int symbolMeasLength = endSym - startSym + 1;               // symbookLength
            double avgPower_volt_sqr = 0;

            for (int i = startSym; i <= endSym; i++)
            {
                avgPower_volt_sqr += (double)symbolPower_sqr[i];
            }
            avgPower_volt_sqr = avgPower_volt_sqr / symbolMeasLength;
            double avgPower_dB = Utilities.TranslateVoltSqrToDb(avgPower_volt_sqr, false, -powerRefOffsetdAvgChanPower);

            // In relative mode the symbol-domain average is reported against the chip-domain
            // average over the same slots; a −13 dB symbol average and a −10 dB chip average
            // report −3 dB. Absolute mode reports the symbol average as it is.
            if (measType == Cdp1xEvdoReverselink.RLMeasType.Rel)
            {
                avgPower_dB = avgPower_dB - averageCDEPower_dB;  // only for normalized measurements
            }
            ArraySegmentEx<float> symbolPowerSeg = (ArraySegmentEx<float>)calcData["SymbolPowerVr"].Value;
            symbolPowerSeg.Resize(numSymbols);
            for (int i = 0; i < numSymbols; i++)
            {
                // Each value is 10 × Log10 of its squared magnitude plus the +10 dB offset. The
                // averages above use the linear values, so these dB arrays do not feed them.
                symbolPowerSeg[i] = (float)(10.0 * Utilities.Log10(symbolPower_sqr[i]) + powerRefOffsetd);
            }

            ArraySegmentEx<float> chipPowerSeg = (ArraySegmentEx<float>)calcData["ChipPowerVr"].Value;
            chipPowerSeg.Resize(numChipsInMemory);
            for (int i = 0; i < numChipsInMemory; i++)
            {
                chipPowerSeg[i] = (float)(10.0 * Utilities.Log10(chipPower_sqr[i]) + powerRefOffsetd);
            }

            calcData["AvgChanPowerSr"].Value = avgPower_dB;
            calcData["SymbolPowerVr"].Value = symbolPowerSeg;
            calcData["ChipPowerVr"].Value = chipPowerSeg;

            // The table already refers to these same segments, so the keys keep pointing at the
            // buffers just resized.
            calcEnvironment["chipPowerMagSqr"] = chipPower_sqr;
            calcEnvironment["symbolPowerMagSqr"] = symbolPower_sqr;
        }


        /// <summary>
        /// SubProcCheckCRCDemodBits
        /// </summary>
        /// <param name="calcData"></param>
        private static void SubProcDemodBits(IVariables calcData, System.Collections.Hashtable
             calcEnvironment)
        {
            // Demodulated bits arrive as booleans: QPSKchannelAnalysisDemodulatedSymbolBV serves
            // slots whose scheme code is 0 or 1, and PSK8channelAnalysisDemodulatedSymbolBV serves
            // every other code. Three outputs are built: DemodBitsVr with the bits of the analysis
            // window, DemodBitsPackedVr with those bits grouped into words, and DemodBitsAllVr
            // with every slot of the capture.
            bool[] QPSKDemodSyms = (bool[])calcData["QPSKchannelAnalysisDemodulatedSymbolBV"].Value;
            bool[] PSKDemodSyms = (bool[])calcData["PSK8channelAnalysisDemodulatedSymbolBV"].Value;
            string iqPart = (string)calcData["demodAnalysisIQPart"].Value;
            ArraySegmentEx<float> ModSchemeSlot = (ArraySegmentEx<float>)calcData["ModSchemeSlotVr"].Value;
            ArraySegmentEx<float> ActiveState = (ArraySegmentEx<float>)calcData["ActiveFlagSlotVr"].Value;
            int totalNumSlots = (int)calcData["totalNumSlots"].Value;
            int demodPCGInterval = (int)calcData["demodAnalysisPCGInterval"].Value;
            int PCGOffset = (int)calcData["demodAnalysisPCGOffset"].Value;
            int codeLevel = (int)calcData["demodAnalysisCodeLevel"].Value;
            // codeIndex holds 2^codeLevel, for example 16 at level 4, and 1024 / codeIndex is the
            // number of symbols per slot at that level, here 64.
            int codeIndex = (int)Math.Pow(2, codeLevel);

            // Sized so that ModSchemeSlot[i] is valid for every slot index read below.
            ModSchemeSlot.Resize(totalNumSlots);
            ArraySegmentEx<float> DemodBitsVr = (ArraySegmentEx<float>)calcData["DemodBitsVr"].Value;
            ArraySegmentEx<float> DemodBitsPackedVr = (ArraySegmentEx<float>)calcData["DemodBitsPackedVr"].Value;
            ArraySegmentEx<float> DemodBitsAllVr = (ArraySegmentEx<float>)calcData["DemodBitsAllVr"].Value;
            int[] SlotBitLengthTemp = (int[])calcEnvironment[NameInternal.SlotBitLength];
            // The local is passed by reference for sizing, and it is that local the code below
            // indexes.
            Utilities.AllocateArray(ref SlotBitLengthTemp, totalNumSlots);
            int[] TotalslotBitLengthTemp = (int[])calcEnvironment[NameInternal.TotalslotBitLength];
            Utilities.AllocateArray(ref TotalslotBitLengthTemp, totalNumSlots);
            int[] WordCodeLengthTemp = (int[])calcEnvironment[NameInternal.WordcodeLength];
            Utilities.AllocateArray(ref WordCodeLengthTemp, totalNumSlots);
            int packedWordIndex = 0;
            // ModSchemeSr reports the scheme code of the first analyzed slot, PCGOffset, not of
            // slot 0.
            calcData["ModSchemeSr"].Value = (int)ModSchemeSlot[PCGOffset];
            for (int i = 0; i < totalNumSlots; i++)
            {
                // Per-slot bit counts at 64 symbols per slot: scheme 0 gives 128 bits in 2-bit
                // words with both axes, or 64 bits in 1-bit words for I_PART or Q_PART. Scheme 1
                // gives 128 bits in 2-bit words, scheme 2 gives 192 in 3-bit words, and scheme 3
                // gives 256 in 4-bit words. TotalslotBitLength ignores the IQ part setting, and a
                // code outside 0–3 writes nothing for that slot.
                switch ((int)ModSchemeSlot[i])
                {
                    case 0:
                        //QPSK + 4dBPN,QPSK
                        if (iqPart == "I_PART")
                        { SlotBitLengthTemp[i] = 1024 / codeIndex; WordCodeLengthTemp[i] = 1; }
                        else if (iqPart == "Q_PART")
                        { SlotBitLengthTemp[i] = 1024 / codeIndex; WordCodeLengthTemp[i] = 1; }
                        else
                        { SlotBitLengthTemp[i] = 1024 / codeIndex * 2; WordCodeLengthTemp[i] = 2; }
                        TotalslotBitLengthTemp[i] = 1024 / codeIndex * 2;
                        break;
                    case 1:
                        //4PSK + +4dBPN
                        //4PSK
                        //8PSK
                        //8PSK + -4dBPN
                        SlotBitLengthTemp[i] = 1024 / codeIndex * 2;
                        TotalslotBitLengthTemp[i] = 1024 / codeIndex * 2;
                        WordCodeLengthTemp[i] = 2;
                        break;
                    case 2:
                        SlotBitLengthTemp[i] = 1024 / codeIndex * 3;
                        TotalslotBitLengthTemp[i] = 1024 / codeIndex * 3;
                        WordCodeLengthTemp[i] = 3;
                        break;
                    case 3:
                        SlotBitLengthTemp[i] = 1024 / codeIndex * 4;
                        TotalslotBitLengthTemp[i] = 1024 / codeIndex * 4;
                        WordCodeLengthTemp[i] = 4;
                        break;
                    default:
                        break;
                }
            }
            // packedLength is the window's bit count, alltLength its word count, and allLength the
            // bit count of the whole capture; together they size the three outputs.
            int packedLength = 0;
            int allLength = 0;
            int alltLength = 0;
            double[] FinialSlotBitLengthTemp = (double[])calcEnvironment[NameInternal.FinialSlotBitLength];
            Utilities.AllocateArray(ref FinialSlotBitLengthTemp, demodPCGInterval);
            double[] FinialSlotModTypeTemp = (double[])calcEnvironment[NameInternal.FinialSlotModType];
            Utilities.AllocateArray(ref FinialSlotModTypeTemp, demodPCGInterval);
            // Worked example: three window slots, all scheme 1 at 64 symbols, give packedLength 3
            // × 128 = 384 and alltLength 3 × 64 = 192. FinialSlotBitLengthTemp keeps each window
            // slot's bit count for ChanDemodBitLength.
            for (int i = 0; i < demodPCGInterval; i++)
            {
                packedLength += SlotBitLengthTemp[i + PCGOffset];
                alltLength += SlotBitLengthTemp[i + PCGOffset] / WordCodeLengthTemp[i + PCGOffset];
                FinialSlotBitLengthTemp[i] = SlotBitLengthTemp[i + PCGOffset];
                FinialSlotModTypeTemp[i] = ModSchemeSlot[i + PCGOffset];
            }
            for (int i = 0; i < totalNumSlots; i++)
            {
                allLength += TotalslotBitLengthTemp[i];
            }
            int bitOffset = 0;
            int startIndex = 0;
            for (int i = 0; i < PCGOffset; i++)
            {
                startIndex += SlotBitLengthTemp[i];
            }
            DemodBitsVr.Resize(packedLength);
            DemodBitsPackedVr.Resize(alltLength);
            for (int i = 0; i < demodPCGInterval; i++)
            {
                // The source position assumes that each earlier slot holds as many bits as this
                // one. With 128 total bits per slot, PCGOffset 2 and i = 1, it is 128 × 3 = 384.
                startIndex = TotalslotBitLengthTemp[i + PCGOffset] * PCGOffset + TotalslotBitLengthTemp[i + PCGOffset] * i;
                // Inactive slots get −1 for every bit, so they can be told apart from the 0 and 1
                // values of active slots.
                if ((int)ActiveState[i + PCGOffset] == 1)
                {
                    for (int j = 0; j < SlotBitLengthTemp[i + PCGOffset]; j++)
                    {
                        if (ModSchemeSlot[i + PCGOffset] == 0f)//in slot QPSK
                        {
                            if (iqPart == "I_PART") //real
                            {
                                DemodBitsVr[bitOffset + j] = (((QPSKDemodSyms[startIndex + 2 * j]) == true) ? (float)1 : (float)0);
                            }

                            else if (iqPart == "Q_PART")
                            {
                                DemodBitsVr[bitOffset + j] = (((QPSKDemodSyms[startIndex + 2 * j + 1]) == true) ? (float)1 : (float)0);
                            }

                            else
                            {
                                DemodBitsVr[bitOffset + j] = (((QPSKDemodSyms[startIndex + j]) == true) ? (float)1 : (float)0);
                            }
                        }
                        else if (ModSchemeSlot[i + PCGOffset] == 1f)
                        {
                            // Scheme 1 reads QPSK bits consecutively, and every other scheme code
                            // reads the 8PSK array consecutively.
                            DemodBitsVr[bitOffset + j] = (((QPSKDemodSyms[startIndex + j]) == true) ? (float)1 : (float)0);
                        }
                        else
                        {
                            DemodBitsVr[bitOffset + j] = (((PSKDemodSyms[startIndex + j]) == true) ? (float)1 : (float)0);
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < SlotBitLengthTemp[i + PCGOffset]; j++)
                    {
                        DemodBitsVr[bitOffset + j] = -1;
                    }
                }
                // A second pass over the same source bits builds the packed words. It runs for
                // inactive slots too, reading their actual bits but marking each word.
                int demodBit = 0;
                int packedWord = 0;
                startIndex = 0;
                startIndex = TotalslotBitLengthTemp[i + PCGOffset] * PCGOffset + TotalslotBitLengthTemp[i + PCGOffset] * i;
                for (int j = 0; j < SlotBitLengthTemp[i + PCGOffset]; j++)
                {
                    if (ModSchemeSlot[i + PCGOffset] == 0f)//in slot QPSK
                    {
                        if (iqPart == "I_PART") //real
                        {
                            demodBit = (QPSKDemodSyms[startIndex + 2 * j] == true) ? 1 : 0;
                        }
                        else if (iqPart == "Q_PART")
                        {
                            demodBit = (QPSKDemodSyms[startIndex + 2 * j + 1] == true) ? 1 : 0;
                        }
                        else
                        {
                            demodBit = (QPSKDemodSyms[startIndex + j] == true) ? 1 : 0;
                        }
                    }
                    else if (ModSchemeSlot[i + PCGOffset] == 1f)//4PSK No 4
                    {
                        demodBit = (QPSKDemodSyms[startIndex + j] == true) ? 1 : 0;
                    }

                    else//8PSK , including 2,3
                    {
                        demodBit = (PSKDemodSyms[startIndex + j] == true) ? 1 : 0;
                    }

                    // At the first bit of each word the accumulator is reseeded: 1 when the slot
                    // flag is 0, otherwise 0. Each bit then shifts the seed up, so an inactive
                    // word carries an extra high bit. With 2-bit words and bits 1 then 0, an
                    // active slot stores 2 and an inactive one stores 4 + 2 = 6.
                    if ((j % WordCodeLengthTemp[i + PCGOffset]) == 0)
                    {
                        if (ActiveState[i + PCGOffset] == 0f)
                        {
                            packedWord = 1;
                        }
                        else
                        {
                            packedWord = 0;
                        }
                    }
                    packedWord = packedWord << 1;
                    packedWord += demodBit;
                    // The word is stored once its last bit is in. packedWordIndex runs across slots, so
                    // the packed words follow on from one slot to the next.
                    if ((j % WordCodeLengthTemp[i + PCGOffset]) == WordCodeLengthTemp[i + PCGOffset] - 1)
                    {
                        DemodBitsPackedVr[packedWordIndex] = packedWord;
                        packedWordIndex = packedWordIndex + 1;
                    }
                }
                // bitOffset advances by this slot's window bit count, so DemodBitsVr lays the
                // window slots end to end.
                bitOffset = bitOffset + SlotBitLengthTemp[i + PCGOffset];
            }
            // The full-capture pass resets both counters and, unlike the window pass, ignores the
            // IQ part setting. Each slot contributes its TotalslotBitLength bits, read
            // consecutively from position TotalslotBitLength × slot.
            bitOffset = 0;
            startIndex = 0;
            DemodBitsAllVr.Resize(allLength);
            for (int i = 0; i < totalNumSlots; i++)
            {
                startIndex = TotalslotBitLengthTemp[i] * i;
                if ((int)ActiveState[i] == 1)
                {
                    for (int j = 0; j < TotalslotBitLengthTemp[i]; j++)
                    {
                        // Scheme codes 0 and 1 read the QPSK array, and any other code reads the
                        // 8PSK array.
                        if (ModSchemeSlot[i] == 0f || ModSchemeSlot[i] == 1f)//in slot QPSK
                        {
                            DemodBitsAllVr[bitOffset + j] = (((QPSKDemodSyms[startIndex + j]) == true) ? (float)1 : (float)0);
                        }
                        else
                        {
                            DemodBitsAllVr[bitOffset + j] = (((PSKDemodSyms[startIndex + j]) == true) ? (float)1 : (float)0);
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < TotalslotBitLengthTemp[i]; j++)
                    {
                        DemodBitsAllVr[bitOffset + j] = -1;
                    }
                }
                bitOffset = bitOffset + TotalslotBitLengthTemp[i];
            }
            // ChanDemodBitLength receives one bit count per window slot as doubles, for example
            // {128, 128, 128} for the three-slot example above.
            calcData["ChanDemodBitLength"].Value = FinialSlotBitLengthTemp;
        }


        /// <summary>
        /// GenOvsfDataCompositeOn
        /// </summary>
        /// <param name="isRelative"></param>
        /// <param name="baseCodeLevel"></param>
        /// <param name="minCodeLevel"></param>
        /// <param name="numActiveChannels"></param>
        /// <param name="activeChannelsList"></param>
        /// <param name="cdpVectorData"></param>
        /// <param name="cdeVectorData"></param>
        /// <param name="calcData"></param>
        /// <param name="dbOffset"></param>
        /// <param name="iqcombined"></param>
        private static void GenOvsfDataCompositeOn(bool isRelative, int baseCodeLevel,
        int minCodeLevel, int numActiveChannels, ArraySegmentEx<float> activeChannelsList,
        ArraySegmentEx<float> cdpVectorData, ArraySegmentEx<float> cdeVectorData,
        IVariables calcData, double dbOffset, bool iqcombined)
        {
            // Builds code-domain tables at the base code level. First each base-level code gets
            // its measured power and error in dB with state 0. Then each active channel overwrites
            // the base-level entries it spans with power, error, rate, width and state taken at
            // its own level. Last, each table is reordered by BitReversedouble.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "GenOvsfDataCompositeOn", "ProcUplink");
            int ArrayMult = iqcombined ? 1 : 2;
            // Baseline - Chan[128] entries
            double symbolRate_d = EVDOMacUitilities.SpreadingCodeLevelToSymbolRate(baseCodeLevel);
            int symbolWidth_i = 1;
            int levelLength_i = (int)Math.Pow(2, baseCodeLevel);
            double activeState_d = 0;
            // Find level offset factor in power waveform data
            int powerOffset_i = 2 * EVDOMacUitilities.GetLevelOffset(minCodeLevel, baseCodeLevel);

            // Allocate Baseline Arrays

            double[] codeDomainPower = (double[])(calcData["CodeDomainPowerVr"].Value);
            // Each array is passed by reference for sizing, and the locals, not the arrays first
            // read, are stored back into calcData at the end of this method.
            Utilities.AllocateArray(ref codeDomainPower, levelLength_i * ArrayMult);
            double[] codeDomainError = (double[])(calcData["CodeDomainErrorVr"].Value);
            Utilities.AllocateArray(ref codeDomainError, levelLength_i * ArrayMult);
            double[] symbolRate_v = (double[])(calcData["SymbolRateVr"].Value);
            Utilities.AllocateArray(ref symbolRate_v, levelLength_i * ArrayMult);
            double[] symbolWidth_v = (double[])(calcData["SymbolWidthVr"].Value);
            Utilities.AllocateArray(ref symbolWidth_v, levelLength_i * ArrayMult);
            double[] activeState = (double[])(calcData["ActiveStateVr"].Value);
            Utilities.AllocateArray(ref activeState, levelLength_i * ArrayMult);


            // configPower is passed to each TranslateVoltSqrToDb call here as a fourth argument,
            // whereas GetCodeDomainMetrics uses the three-argument form.
            double configPower = ActiveInput.GetVoltsSqToDbm();
            for (int i = 0; i < levelLength_i; ++i)
            {
                double Re_P = cdpVectorData[powerOffset_i + 2 * i]; // Re(I ch power)
                double Im_P = cdpVectorData[powerOffset_i + 2 * i + 1]; // Im(Q ch power)
                double Cx_P = Re_P + Im_P;
                double Re_P_dB = Utilities.TranslateVoltSqrToDb(Re_P, isRelative, dbOffset, configPower);
                double Im_P_dB = Utilities.TranslateVoltSqrToDb(Im_P, isRelative, dbOffset, configPower);
                double Cx_P_dB = Utilities.TranslateVoltSqrToDb(Cx_P, isRelative, dbOffset, configPower);

                double Re_E, Im_E, Error, Re_E_dB, Im_E_dB, Error_dB;

                // Without active channels the error entries are set to −999 instead of converted
                // error values.
                if (numActiveChannels > 0)
                // plotError = 1
                {
                    Re_E = cdeVectorData[powerOffset_i + 2 * i];
                    Im_E = cdeVectorData[powerOffset_i + 2 * i + 1];
                    Error = Re_E + Im_E;
                    Re_E_dB = Utilities.TranslateVoltSqrToDb(Re_E, isRelative, dbOffset, configPower);
                    Im_E_dB = Utilities.TranslateVoltSqrToDb(Im_E, isRelative, dbOffset, configPower);
                    Error_dB = Utilities.TranslateVoltSqrToDb(Error, isRelative, dbOffset, configPower);
                }
                else
                {
                    Re_E_dB = -999;
                    Im_E_dB = -999;
                    Error_dB = -999;
                }

                if (!iqcombined)
                {
                    codeDomainPower[2 * i] = Re_P_dB;
                    codeDomainPower[2 * i + 1] = Im_P_dB;
                    codeDomainError[2 * i] = Re_E_dB;
                    codeDomainError[2 * i + 1] = Im_E_dB;

                    symbolRate_v[2 * i] = symbolRate_d;
                    symbolRate_v[2 * i + 1] = symbolRate_d;

                    symbolWidth_v[2 * i] = symbolWidth_i;
                    symbolWidth_v[2 * i + 1] = symbolWidth_i;
                    // activeState_d stays 0 in this pass, marking every base-level code inactive
                    // until the channel loop sets it.
                    activeState_d = 0;
                    activeState[2 * i] = activeState_d;
                    activeState[2 * i + 1] = activeState_d;
                }
                else
                {
                    codeDomainPower[i] = Cx_P_dB;
                    codeDomainError[i] = Error_dB;

                    symbolRate_v[i] = symbolRate_d;
                    symbolWidth_v[i] = symbolWidth_i;
                    activeState[i] = activeState_d;
                }
            }
            // For all active channels
            for (int i = 0; i < numActiveChannels; ++i)
            {
                // Rows are (level, index, modulation type) as left by UpdateActiveChannelStatus;
                // type 0 uses I, type 1 uses Q, and type 2 uses both.
                int tempLevel = (int)activeChannelsList[i * 3];
                int tempIndex = (int)activeChannelsList[i * 3 + 1];
                int tempModType = (int)activeChannelsList[i * 3 + 2];
                int dataIndex = tempModType == 0 ? 0 : 1;
                dataIndex = iqcombined ? 0 : dataIndex;

                // levelOffset = 2 * 2^minCodeLevel + 2 * 2^minCodeLevel+1 + ... + 2 * 2^(K-1)
                //             = 2 * 2^K - 2 * 2^(minCodeLevel)
                //             = 2 * 2^tempLevel - 2 * 2^(minCodeLevel)
                double symRate = EVDOMacUitilities.SpreadingCodeLevelToSymbolRate(tempLevel);
                // symbolWidth is the number of base-level entries the channel spans, and
                // chanLevelLength is the number of codes at the channel's own level.
                int symbolWidth = EVDOMacUitilities.GetSymbolWidth(baseCodeLevel, tempLevel);
                int chanLevelLength = (int)Math.Pow(2, tempLevel);
                // powerOffset_i now points at the channel's own level block, so the power and
                // error read below are those measured at that level.
                powerOffset_i = 2 * EVDOMacUitilities.GetLevelOffset(minCodeLevel, tempLevel);
                double re_p, im_p, re_e, im_e, re_p_dB, re_e_dB, im_p_dB, im_e_dB, cx_p_dB, cx_e_dB;
                double modFormat = 0;
                double tempRe_VSym = 0;
                double tempIm_VSym = 0;
                double tempCx_VSym = 0;

                if (tempModType == 0)
                {
                    modFormat = 1;
                    tempCx_VSym = 1;
                }
                else if (tempModType == 1)
                {
                    tempIm_VSym = 1;
                    tempCx_VSym = 1;
                }
                else
                {
                    modFormat = 1;
                    tempIm_VSym = 1;
                    tempCx_VSym = 1;
                }
                re_p = cdpVectorData[powerOffset_i + 2 * tempIndex];
                re_p_dB = Utilities.TranslateVoltSqrToDb(re_p, isRelative, dbOffset, configPower);
                re_e = cdeVectorData[powerOffset_i + 2 * tempIndex];
                re_e_dB = Utilities.TranslateVoltSqrToDb(re_e, isRelative, dbOffset, configPower);
                im_p = cdpVectorData[powerOffset_i + 2 * tempIndex + 1];
                im_p_dB = Utilities.TranslateVoltSqrToDb(im_p, isRelative, dbOffset, configPower);
                im_e = cdeVectorData[powerOffset_i + 2 * tempIndex + 1];
                im_e_dB = Utilities.TranslateVoltSqrToDb(im_e, isRelative, dbOffset, configPower);
                cx_e_dB = Utilities.TranslateVoltSqrToDb((re_e + im_e), isRelative, dbOffset, configPower);
                cx_p_dB = Utilities.TranslateVoltSqrToDb((re_p + im_p), isRelative, dbOffset, configPower);
                double symbolRateTmp = symRate;
                for (int k = 0; k < symbolWidth; ++k)
                {
                    // A channel at a lower level repeats every chanLevelLength entries. At level 2
                    // (4 codes), index 1 and a width of 4, it fills base-level entries 1, 5, 9 and
                    // 13, copying its one level value into each.
                    int levelIndex = k * chanLevelLength + tempIndex;
                    if (!iqcombined)
                    {
                        if (tempModType == 0)
                        {
                            codeDomainPower[2 * levelIndex] = re_p_dB;
                            codeDomainError[2 * levelIndex] = re_e_dB;
                            symbolRate_v[2 * levelIndex] = symbolRateTmp;
                            symbolWidth_v[2 * levelIndex] = symbolWidth;
                            activeState[2 * levelIndex] = modFormat;
                        }
                        else if (tempModType == 1)
                        {
                            codeDomainPower[2 * levelIndex + 1] = im_p_dB;
                            codeDomainError[2 * levelIndex + 1] = im_e_dB;
                            symbolRate_v[2 * levelIndex + 1] = symbolRateTmp;
                            symbolWidth_v[2 * levelIndex + 1] = symbolWidth;
                            activeState[2 * levelIndex + 1] = tempIm_VSym;
                        }
                        else
                        {
                            codeDomainPower[2 * levelIndex] = re_p_dB;
                            codeDomainError[2 * levelIndex] = re_e_dB;
                            symbolRate_v[2 * levelIndex] = symbolRateTmp;
                            symbolWidth_v[2 * levelIndex] = symbolWidth;
                            activeState[2 * levelIndex] = modFormat;

                            codeDomainPower[2 * levelIndex + 1] = im_p_dB;
                            codeDomainError[2 * levelIndex + 1] = im_e_dB;
                            symbolRate_v[2 * levelIndex + 1] = symbolRateTmp;
                            symbolWidth_v[2 * levelIndex + 1] = symbolWidth;
                            activeState[2 * levelIndex + 1] = tempIm_VSym;
                        }
                    }
                    else
                    {
                        codeDomainPower[levelIndex] = cx_p_dB;
                        codeDomainError[levelIndex] = cx_e_dB;
                        symbolRate_v[levelIndex] = symbolRateTmp;
                        symbolWidth_v[levelIndex] = symbolWidth;
                        activeState[levelIndex] = tempCx_VSym;
                    }
                }
            }
            // Reordering happens only after all channels are placed, so the index arithmetic above
            // works in natural order. The returned arrays replace the locals before they are
            // stored.
            codeDomainPower = EVDOMacUitilities.BitReversedouble(codeDomainPower, 1, iqcombined);
            codeDomainError = EVDOMacUitilities.BitReversedouble(codeDomainError, 1, iqcombined);
            activeState = EVDOMacUitilities.BitReversedouble(activeState, 1, iqcombined);
            symbolWidth_v = EVDOMacUitilities.BitReversedouble(symbolWidth_v, 1, iqcombined);
            symbolRate_v = EVDOMacUitilities.BitReversedouble(symbolRate_v, 1, iqcombined);

            calcData["CodeDomainPowerVr"].Value = codeDomainPower;
            calcData["CodeDomainErrorVr"].Value = codeDomainError;
            calcData["SymbolRateVr"].Value = symbolRate_v;
            calcData["SymbolWidthVr"].Value = symbolWidth_v;
            calcData["ActiveStateVr"].Value = activeState;
        }
        /// <summary>
        /// GenOvsfDataCompositeOff
        /// </summary>
        /// <param name="isRelative"></param>
        /// <param name="baseCodeLevel"></param>
        /// <param name="minCodeLevel"></param>
        /// <param name="numActiveChannels"></param>
        /// <param name="activeChannelsList"></param>
        /// <param name="cdpVectorData"></param>
        /// <param name="cdeVectorData"></param>
        /// <param name="calcData"></param>
        /// <param name="dbOffset"></param>
        /// <param name="iqcombined"></param>
        private static void GenOvsfDataCompositeOff(bool isRelative, int baseCodeLevel,
            int minCodeLevel, int numActiveChannels, ArraySegmentEx<float> activeChannelsList,
            ArraySegmentEx<float> cdpVectorData, ArraySegmentEx<float> cdeVectorData,
            IVariables calcData, double dbOffset, bool iqcombined)
        {
            // Fills the same five tables without reordering. The baseline pass reads power and
            // error at maximumCodeLevel; active channels then set only rate, width and state, so
            // their power and error entries keep the baseline values.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "GenOvsfDataCompositeOff", "ProcUplink");
            int ArrayMult = iqcombined ? 1 : 2;
            // Find maximum code - limited to 8
            int maxCodeLevel = (int)(calcData["maximumCodeLevel"].Value);
            // The level is capped at 8, so at most 256 codes are read per axis.
            if (maxCodeLevel > 8)
            {
                maxCodeLevel = 8;
            }

            // maxLevelLength entries are written into tables sized from baseLevelLength, so
            // maximumCodeLevel must not exceed baseCodeLevel.
            int maxLevelLength = (int)Math.Pow(2, maxCodeLevel);

            // Symbol rate for max user
            double maxSymbolRate = EVDOMacUitilities.SpreadingCodeLevelToSymbolRate(maxCodeLevel);
            int maxSymbolWidth = EVDOMacUitilities.GetSymbolWidth(baseCodeLevel, maxCodeLevel);

            // Baseline - Chan[128] entries
            int baseLevelLength = (int)Math.Pow(2, baseCodeLevel);

            // Find level offset factor in power waveform data
            int powerOffset = 2 * EVDOMacUitilities.GetLevelOffset(minCodeLevel, maxCodeLevel);

            // Allocate Baseline Arrays
            double[] codeDomainPower = (double[])(calcData["CodeDomainPowerVr"].Value);
            Utilities.AllocateArray(ref codeDomainPower, baseLevelLength * ArrayMult);
            double[] codeDomainError = (double[])(calcData["CodeDomainErrorVr"].Value);
            Utilities.AllocateArray(ref codeDomainError, baseLevelLength * ArrayMult);
            double[] symbolRate_v = (double[])(calcData["SymbolRateVr"].Value);
            Utilities.AllocateArray(ref symbolRate_v, baseLevelLength * ArrayMult);
            double[] symbolWidth_v = (double[])(calcData["SymbolWidthVr"].Value);
            Utilities.AllocateArray(ref symbolWidth_v, baseLevelLength * ArrayMult);
            double[] activeState = (double[])(calcData["ActiveStateVr"].Value);
            Utilities.AllocateArray(ref activeState, baseLevelLength * ArrayMult);

            // set to dBm
            double configPower = ActiveInput.GetVoltsSqToDbm();
            // Each of the 2^maxCodeLevel codes gets its power and error in dB; entries at or above
            // maxLevelLength are not written by this pass.
            for (int i = 0; i < maxLevelLength; ++i)
            {
                double Re_P = cdpVectorData[powerOffset + 2 * i]; // Re(I ch power)
                double Im_P = cdpVectorData[powerOffset + 2 * i + 1]; // Im(Q ch power)
                double Cx_P = Re_P + Im_P;
                double Re_P_dB = Utilities.TranslateVoltSqrToDb(Re_P, isRelative, dbOffset, configPower);
                double Im_P_dB = Utilities.TranslateVoltSqrToDb(Im_P, isRelative, dbOffset, configPower);
                double Cx_P_dB = Utilities.TranslateVoltSqrToDb(Cx_P, isRelative, dbOffset, configPower);

                double Re_E, Im_E, Error, Re_E_dB, Im_E_dB, Error_dB;

                // As in the bit-reversed generator, the error entries are −999 when there are no
                // active channels.
                if (numActiveChannels > 0) // plotError = 1
                {
                    Re_E = cdeVectorData[powerOffset + 2 * i];
                    Im_E = cdeVectorData[powerOffset + 2 * i + 1];
                    Error = Re_E + Im_E;

                    Re_E_dB = Utilities.TranslateVoltSqrToDb(Re_E, isRelative, dbOffset, configPower);
                    Im_E_dB = Utilities.TranslateVoltSqrToDb(Im_E, isRelative, dbOffset, configPower);
                    Error_dB = Utilities.TranslateVoltSqrToDb(Error, isRelative, dbOffset, configPower);
                }
                else
                {
                    Re_E_dB = -999;
                    Im_E_dB = -999;
                    Error_dB = -999;
                }

                // Baseline entries get the rate and width of maximumCodeLevel and state 0.
                double symRate_dH = maxSymbolRate;
                double activeState_d = 0;
                for (int k = 0; k < maxSymbolWidth; ++k)
                {
                    if (iqcombined)
                    {
                        codeDomainPower[i] = Cx_P_dB;
                        codeDomainError[i] = Error_dB;
                        symbolRate_v[i] = symRate_dH;
                        symbolWidth_v[i] = maxSymbolWidth;
                        activeState[i] = activeState_d;
                    }
                    else
                    {
                        codeDomainPower[2 * i] = Re_P_dB;
                        codeDomainPower[2 * i + 1] = Im_P_dB;
                        codeDomainError[2 * i] = Re_E_dB;
                        codeDomainError[2 * i + 1] = Im_E_dB;

                        symbolRate_v[2 * i] = symRate_dH;
                        symbolRate_v[2 * i + 1] = symRate_dH;
                        symbolWidth_v[2 * i] = maxSymbolWidth;
                        symbolWidth_v[2 * i + 1] = maxSymbolWidth;
                        activeState[2 * i] = activeState_d;
                        activeState[2 * i + 1] = activeState_d;
                    }
                }
            }
            // For all active channels
            for (int i = 0; i < numActiveChannels; ++i)
            {
                int tempLevel = (int)activeChannelsList[i * 3];
                int tempIndex = (int)activeChannelsList[i * 3 + 1];
                int tempModType = (int)activeChannelsList[i * 3 + 2];

                // levelOffset = 2 * 2^minCodeLevel + 2 * 2^minCodeLevel+1 + ... + 2 * 2^(K-1)
                //             = 2 * 2^K - 2 * 2^(minCodeLevel)
                //             = 2 * 2^tempLevel - 2 * 2^(minCodeLevel)

                double symRate = EVDOMacUitilities.SpreadingCodeLevelToSymbolRate(tempLevel);
                int symbolWidth = EVDOMacUitilities.GetSymbolWidth(baseCodeLevel, tempLevel);
                int chanLevelLength = (int)Math.Pow(2, tempLevel);
                double symRate_dH = symRate;
                double activeStateHigh = 1;
                int dataIndex = tempModType == 0 ? 0 : 1;
                dataIndex = iqcombined ? 0 : dataIndex;
                // Same spread as in the bit-reversed generator: the channel covers base-level
                // entries k × chanLevelLength + tempIndex.
                for (int k = 0; k < symbolWidth; ++k)
                {
                    int levelIndex = k * chanLevelLength + tempIndex;
                    if (iqcombined)
                    {
                        // In combined mode ArrayMult is 1 and dataIndex is 0, so these writes land
                        // on entry levelIndex.
                        symbolRate_v[ArrayMult * levelIndex + dataIndex] = symRate_dH;
                        activeState[ArrayMult * levelIndex + dataIndex] = activeStateHigh;
                        symbolWidth_v[ArrayMult * levelIndex + dataIndex] = symbolWidth;
                    }
                    else
                    {
                        if (tempModType == 0)
                        {
                            symbolRate_v[2 * levelIndex] = symRate_dH;
                            activeState[2 * levelIndex] = activeStateHigh;
                            symbolWidth_v[2 * levelIndex] = symbolWidth;
                        }
                        else if (tempModType == 1)
                        {
                            symbolRate_v[2 * levelIndex + 1] = symRate_dH;
                            activeState[2 * levelIndex + 1] = activeStateHigh;
                            symbolWidth_v[2 * levelIndex + 1] = symbolWidth;
                        }
                        else
                        {
                            symbolRate_v[2 * levelIndex] = symRate_dH;
                            activeState[2 * levelIndex] = activeStateHigh;
                            symbolWidth_v[2 * levelIndex] = symbolWidth;
                            symbolRate_v[2 * levelIndex + 1] = symRate_dH;
                            activeState[2 * levelIndex + 1] = activeStateHigh;
                            symbolWidth_v[2 * levelIndex + 1] = symbolWidth;
                        }
                    }
                }
            }

            calcData["CodeDomainPowerVr"].Value = codeDomainPower;
            calcData["CodeDomainErrorVr"].Value = codeDomainError;
            calcData["SymbolRateVr"].Value = symbolRate_v;
            calcData["SymbolWidthVr"].Value = symbolWidth_v;
            calcData["ActiveStateVr"].Value = activeState;
        }



        // handle composite mode
        private static double GetChannelCdxData(int codeLevel, int codeIndex,
            ArraySegmentEx<float> cdxVectorData, int minCodeLevel)
        {
            // levelOffset = 2 * 2^minCodeLevel + 2 * 2^minCodeLevel+1 + ... + 2 * 2^(K-1)
            //             = 2 * 2^K - 2 * 2^(minCodeLevel)
            //             = 2 * 2^codeLevel - 2 * 2^(minCodeLevel)
            int levelOffset = EVDOMacUitilities.GetLevelOffset(minCodeLevel, codeLevel);
            // Reads the I (even) element of the code at codeIndex inside the codeLevel block; the
            // Q element at the next odd position is not included.
            return cdxVectorData[2 * (levelOffset + codeIndex)];
        }


        /// <summary>
        /// UpdateActiveChannelStatus
        /// </summary>
        /// <param name="minCodeL"></param>
        /// <param name="maxCodeL"></param>
        /// <param name="calcData"></param>
        private static void UpdateActiveChannelStatus(int minCodeL, int maxCodeL, IVariables calcData,
            System.Collections.Hashtable calcEnvironment)
        {
            // Rewrites activeChannelListV in place. Each row gets a fourth column from
            // modFormatListV, type-0 rows can become type 2, and a lone member of certain code
            // pairs is moved one level down. The first three columns are then copied back, and the
            // row count does not change.
            int i;
            // Both locals refer to the same segment: one is read and the other written at the end,
            // so the edit shows through activeChannelListV in every later step.
            ArraySegmentEx<float> tempactchanmod = (ArraySegmentEx<float>)calcData["activeChannelListV"].Value;
            ArraySegmentEx<float> tempactchan = (ArraySegmentEx<float>)calcData["activeChannelListV"].Value;
            int rows = tempactchanmod.Length / 3;
            ArraySegmentEx<float> anWmlMod = (ArraySegmentEx<float>)calcData["modFormatListV"].Value;
            ArraySegmentEx<float> tempactchanmodtmp = (ArraySegmentEx<float>)calcEnvironment["activeChannelListTmp"];
            // Scratch segment from calcEnvironment, four floats per row, within the 4 ×
            // maxActiveChannelList capacity reserved by OnAllocateArraySegments.
            tempactchanmodtmp.Resize(rows * 4);

            for (i = 0; i < rows; ++i)
            {
                tempactchanmodtmp[4 * i] = tempactchanmod[3 * i];
                tempactchanmodtmp[4 * i + 1] = tempactchanmod[3 * i + 1];
                tempactchanmodtmp[4 * i + 2] = tempactchanmod[3 * i + 2];
                int tempLevel = (int)tempactchanmodtmp[4 * i];
                int tempIndex = (int)tempactchanmodtmp[4 * i + 1];
                int tst = 0;

                // tst is the sum of 2^j for levels from minCodeL to tempLevel − 1, that is, the
                // code count of the lower-level blocks. With minCodeL 2 and level 4, tst = 4 + 8 =
                // 12 and the offset is 24, so index 5 reads modFormatListV positions 34 and 35.
                for (int j = minCodeL; j < tempLevel; ++j)
                {
                    tst += (int)Math.Pow(2, j);
                }
                int tempoffset = 2 * tst;
                int tempPos = tempoffset + 2 * tempIndex;
                int tempPos1 = tempoffset + 2 * tempIndex + 1;
                int tempModI = (int)anWmlMod[tempPos];
                int tempModQ = (int)anWmlMod[tempPos1];
                int tempModType = (int)tempactchanmodtmp[4 * i + 2];
                switch (tempModType)
                {
                    case 0:
                        tempactchanmodtmp[4 * i + 3] = (float)tempModI;
                        if (tempModI == 20 || tempModI == 22)
                        {
                            tempactchanmodtmp[4 * i + 2] = (float)2;
                        }
                        break;
                    case 1:
                        tempactchanmodtmp[4 * i + 3] = (float)tempModQ;
                        break;
                    case 2:
                        tempactchanmodtmp[4 * i + 3] = (float)tempModI;
                        break;
                    default:
                        break;
                }
            }
            // maxCodeL is the base code level from the caller. At level 4, the type-0 level-4 rows
            // at indices 4 and 12 form a pair. When exactly one of them is present, that row moves
            // to level 3, index 4. When both or neither are present nothing changes, and among
            // duplicates the last matching row is the one moved.
            if (maxCodeL == 4)
            {
                Boolean FlagWalThre = false;
                int WalThre_No = 0;
                Boolean FlagWalThreMinus = false;
                int WalThreMinus_No = 0;
                for (int kk = 0; kk < rows; kk++)
                {
                    int chanLevel = (int)tempactchanmodtmp[4 * kk];
                    int chanIndex = (int)tempactchanmodtmp[4 * kk + 1];
                    int modType = (int)tempactchanmodtmp[4 * kk + 2];
                    if (chanLevel == 4 && chanIndex == 4 && modType == 0)
                    {
                        FlagWalThre = true;
                        WalThre_No = kk;
                    }
                    else if (chanLevel == 4 && chanIndex == 12 && modType == 0)
                    {
                        FlagWalThreMinus = true;
                        WalThreMinus_No = kk;
                    }
                }
                if (FlagWalThre == true && FlagWalThreMinus == false)
                {
                    tempactchanmodtmp[4 * WalThre_No] = 3;
                    tempactchanmodtmp[4 * WalThre_No + 1] = 4;
                }
                else if (FlagWalThre == false & FlagWalThreMinus == true)
                {
                    tempactchanmodtmp[4 * WalThreMinus_No] = 3;
                    tempactchanmodtmp[4 * WalThreMinus_No + 1] = 4;
                }
            }
            else
            {
                // For any other base level, three level-5 pairs are checked: indices 0 and 16 with
                // type 0, 8 and 24 with type 1, and 4 and 20 with type 0. A lone member moves to
                // level 4, taking the lower index of its pair (0, 8 or 4). Each pair is handled
                // independently.
                Boolean FlagWal0 = false;
                int WalThre0_No = 0;
                Boolean FlagWal0Minus = false;
                int WalThre0Minus_No = 0;

                Boolean FlagWal1 = false;
                int WalThre1_No = 0;
                Boolean FlagWal1Minus = false;
                int WalThre1Minus_No = 0;

                Boolean FlagWal01 = false;
                int WalThre01_No = 0;
                Boolean FlagWal01Minus = false;
                int WalThre01Minus_No = 0;

                for (int kk = 0; kk < rows; kk++)
                {
                    int chanLevel = (int)tempactchanmodtmp[4 * kk];
                    int chanIndex = (int)tempactchanmodtmp[4 * kk + 1];
                    int modType = (int)tempactchanmodtmp[4 * kk + 2];
                    if (chanLevel == 5 && chanIndex == 0 && modType == 0)
                    {
                        FlagWal0 = true;
                        WalThre0_No = kk;
                    }
                    if (chanLevel == 5 && chanIndex == 16 && modType == 0)
                    {
                        FlagWal0Minus = true;
                        WalThre0Minus_No = kk;
                    }
                    if (chanLevel == 5 && chanIndex == 8 && modType == 1)
                    {
                        FlagWal1 = true;
                        WalThre1_No = kk;
                    }
                    if (chanLevel == 5 && chanIndex == 24 && modType == 1)
                    {
                        FlagWal1Minus = true;
                        WalThre1Minus_No = kk;
                    }
                    if (chanLevel == 5 && chanIndex == 4 && modType == 0)
                    {
                        FlagWal01 = true;
                        WalThre01_No = kk;
                    }
                    if (chanLevel == 5 && chanIndex == 20 && modType == 0)
                    {
                        FlagWal01Minus = true;
                        WalThre01Minus_No = kk;
                    }
                }
                if (FlagWal0 == true && FlagWal0Minus == false)
                {
                    tempactchanmodtmp[4 * WalThre0_No] = 4;
                    tempactchanmodtmp[4 * WalThre0_No + 1] = 0;
                }
                else if (FlagWal0 == false & FlagWal0Minus == true)
                {
                    tempactchanmodtmp[4 * WalThre0Minus_No] = 4;
                    tempactchanmodtmp[4 * WalThre0Minus_No + 1] = 0;
                }
                if (FlagWal1 == true && FlagWal1Minus == false)
                {
                    tempactchanmodtmp[4 * WalThre1_No] = 4;
                    tempactchanmodtmp[4 * WalThre1_No + 1] = 8;
                }
                else if (FlagWal1 == false & FlagWal1Minus == true)
                {
                    tempactchanmodtmp[4 * WalThre1Minus_No] = 4;
                    tempactchanmodtmp[4 * WalThre1Minus_No + 1] = 8;
                }

                if (FlagWal01 == true && FlagWal01Minus == false)
                {
                    tempactchanmodtmp[4 * WalThre01_No] = 4;
                    tempactchanmodtmp[4 * WalThre01_No + 1] = 4;
                }
                else if (FlagWal01 == false & FlagWal01Minus == true)
                {
                    tempactchanmodtmp[4 * WalThre01Minus_No] = 4;
                    tempactchanmodtmp[4 * WalThre01Minus_No + 1] = 4;
                }
            }
            // Only the first three columns return to the shared list; the fourth column stays in
            // the scratch segment.
            for (i = 0; i < rows; ++i)
            {
                tempactchan[3 * i] = tempactchanmodtmp[4 * i];
                tempactchan[3 * i + 1] = tempactchanmodtmp[4 * i + 1];
                tempactchan[3 * i + 2] = tempactchanmodtmp[4 * i + 2];
            }
        }
        /// <summary>
        /// GetCodeDomainMetrics
        /// </summary>
        /// <param name="isRelative"></param>
        /// <param name="baseCodeLevel"></param>
        /// <param name="minCodeLevel"></param>
        /// <param name="numActiveChannels"></param>
        /// <param name="activeChannelsList"></param>
        /// <param name="cdpVectorData"></param>
        /// <param name="cdeVectorData"></param>
        /// <param name="calcData"></param>
        /// <param name="calcEnvironment"></param>
        /// <param name="dbOffset"></param>
        /// <param name="isComposite"></param>
        private static void GetCodeDomainMetrics(bool isRelative,
            int baseCodeLevel,
            int minCodeLevel, int numActiveChannels,
            ArraySegmentEx<float> activeChannelsList,
            ArraySegmentEx<float> cdpVectorData, ArraySegmentEx<float> cdeVectorData,
            IVariables calcData, System.Collections.Hashtable
                calcEnvironment, double dbOffset, bool isComposite, bool iscombined)
        {
            // Computes the summary scalars: total slot power and full-length power by chip, total,
            // average and peak power over active channels per axis, and average and peak power
            // over inactive base-level codes. It also gives the error power of the demodulated
            // channel and the power of level 4, code 0. A value of −999 remains wherever nothing
            // is counted.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "GenCodeDomainMetrics", "ProcUplink");

            float totalPowerSlotInDbm = (float)calcData["totalPowerInThisSlotInDBm"].Value;
            // dBm to linear: ten raised to (dBm − 30)/10, then × 50 × 2. At 0 dBm this gives 0.001
            // × 100 = 0.1 before the volts-squared to dB conversion with dbOffset.
            double totalPowerSlotInVoltSqr = Math.Pow(10, (totalPowerSlotInDbm - 30) / 10.0);
            double totalSlotAveragePower_chip = totalPowerSlotInVoltSqr * 50.0 * 2.0;
            calcData["TotalSlotPowerByChipSr"].Value = Utilities.TranslateVoltSqrToDb(totalSlotAveragePower_chip, false, dbOffset);
            float totalPowerInDbm = (float)calcData["totalPowerFullLengthInDBm"].Value;
            // The dBm value is turned into the same linear scale as the slot power before the
            // volts-squared to dB conversion.
            double totalAveragePower_chip = Math.Pow(10, (totalPowerInDbm - 30) / 10.0) * 50.0 * 2.0;
            calcData["TotalPowerByChipSr"].Value = Utilities.TranslateVoltSqrToDb(totalAveragePower_chip, false, dbOffset);

            calcData["numActiveChannels"].Value = numActiveChannels;

            // −999 is reported when there are no active channels or the call is not composite; the
            // caller in this class passes true.
            double totalActiveChannelP = -999;
            double iAvgActiveCdpP = -999;
            double qAvgActiveCdpP = -999;
            double iMaxActiveCdpP = -999;
            double qMaxActiveCdpP = -999;

            if (numActiveChannels > 0 & isComposite)
            {
                double totalActiveChannelPLin = 0;
                double iAvgActiveCdpPLin = 0;
                double qAvgActiveCdpPLin = 0;
                double iMaxActiveCdpPLin = double.MinValue;
                double qMaxActiveCdpPLin = double.MinValue;
                int iCount = 0;
                int qCount = 0;
                for (int i = 0; i < numActiveChannels; ++i)
                {
                    int tempLevel = (int)activeChannelsList[i * 3];
                    int tempIndex = (int)activeChannelsList[i * 3 + 1];
                    int tempModType = (int)activeChannelsList[i * 3 + 2];

                    int powerOffset = 2 * EVDOMacUitilities.GetLevelOffset(minCodeLevel, tempLevel);
                    if (tempModType == 0)
                    {
                        double Re_P = cdpVectorData[powerOffset + 2 * tempIndex];
                        totalActiveChannelPLin += Re_P;
                    }
                    else if (tempModType == 1)
                    {
                        double Im_P = cdpVectorData[powerOffset + 2 * tempIndex + 1];
                        totalActiveChannelPLin += Im_P;
                    }
                    else
                    {
                        double Cx_P = cdpVectorData[powerOffset + 2 * tempIndex + 1] + cdpVectorData[powerOffset + 2 * tempIndex];
                        totalActiveChannelPLin += Cx_P;
                    }

                    // The per-axis statistics count type 2 on both axes, so rows of types 0, 1 and
                    // 2 give iCount 2 and qCount 2. Averages are taken in linear units before
                    // conversion.
                    if (tempModType == 0 || tempModType == 2)
                    {
                        double Re_P = cdpVectorData[powerOffset + 2 * tempIndex];
                        iAvgActiveCdpPLin += Re_P;
                        iMaxActiveCdpPLin = Math.Max(iMaxActiveCdpPLin, Re_P);
                        iCount += 1;
                    }
                    if (tempModType == 1 || tempModType == 2)
                    {
                        double Im_P = cdpVectorData[powerOffset + 2 * tempIndex + 1];
                        qAvgActiveCdpPLin += Im_P;
                        qMaxActiveCdpPLin = Math.Max(qMaxActiveCdpPLin, Im_P);
                        qCount += 1;
                    }
                }
                totalActiveChannelP = Utilities.TranslateVoltSqrToDb(totalActiveChannelPLin, isRelative, dbOffset);
                if (iCount != 0)
                {
                    iAvgActiveCdpP = Utilities.TranslateVoltSqrToDb((iAvgActiveCdpPLin / iCount), isRelative, dbOffset);
                    iMaxActiveCdpP = Utilities.TranslateVoltSqrToDb(iMaxActiveCdpPLin, isRelative, dbOffset);
                }
                if (qCount != 0)
                {
                    qAvgActiveCdpP = Utilities.TranslateVoltSqrToDb((qAvgActiveCdpPLin / qCount), isRelative, dbOffset);
                    qMaxActiveCdpP = Utilities.TranslateVoltSqrToDb(qMaxActiveCdpPLin, isRelative, dbOffset);
                }
            }
            calcData["TotalActivePowerSr"].Value = totalActiveChannelP;
            calcData["IChanAvgActivePowerSr"].Value = iAvgActiveCdpP;
            calcData["QChanAvgActivePowerSr"].Value = qAvgActiveCdpP;
            calcData["IChanMaxActivePowerSr"].Value = iMaxActiveCdpP;
            calcData["QChanMaxActivePowerSr"].Value = qMaxActiveCdpP;
            double iAvgInactiveCdpP = -999;
            double qAvgInactiveCdpP = -999;
            double iMaxInactiveCdpP = -999;
            double qMaxInactiveCdpP = -999;
            // Named symbolWidth, but it holds 2^baseCodeLevel, the number of base-level codes
            // scanned for inactive power.
            int symbolWidth = (int)Math.Pow(2, baseCodeLevel);
            double[] activeState = (double[])calcData["ActiveStateVr"].Value;
            // ActiveStateVr is copied into scratch so that the reordering below leaves the
            // published vector as it is.
            double[] activeStateTemp = (double[])calcEnvironment[NameInternal.ActiveStateDataTemp];
            Utilities.AllocateArray(ref activeStateTemp, activeState.Length);
            for (int i = 0; i < activeState.Length; i++)
            {
                activeStateTemp[i] = activeState[i];
            }
            // In BitReverse order the copy gets the same BitReversedouble call the generator
            // applied to ActiveStateVr. The loop below reads it at the same index it uses for
            // cdpVectorData.
            if ((Agilent.SA.MAC.EVDO.CodeOrder)calcData["CodeOrder"].Value == Agilent.SA.MAC.EVDO.CodeOrder.BitReverse)
            {
                activeStateTemp = EVDOMacUitilities.BitReversedouble(activeStateTemp, 1, iscombined);
            }
            double iAvgInactCdpPLin = 0;
            double qAvgInactCdpPLin = 0;
            double iMaxInactCdpPLin = double.MinValue;
            double qMaxInactCdpPLin = double.MinValue;

            int iInactCount = 0;
            int qInactCount = 0;

            int ArrayMult = iscombined ? 1 : 2;
            int inactPowerOffset = 2 * EVDOMacUitilities.GetLevelOffset(minCodeLevel, baseCodeLevel);
            for (int i = 0; i < symbolWidth; ++i)
            {
                double iActiveState = activeStateTemp[ArrayMult * i];
                // A code counts as inactive on an axis when its state there is 0, or every code
                // counts when isComposite is false; its linear power feeds the average and the
                // peak.
                if (iActiveState == 0 || isComposite == false)
                {
                    double Re_P = cdpVectorData[inactPowerOffset + 2 * i];
                    iAvgInactCdpPLin += Re_P;
                    iMaxInactCdpPLin = Math.Max(iMaxInactCdpPLin, Re_P);
                    iInactCount += 1;
                }
                double qActiveState = activeStateTemp[ArrayMult * i + (ArrayMult - 1)];
                if (qActiveState == 0 || isComposite == false)
                {
                    double Im_P = cdpVectorData[inactPowerOffset + 2 * i + 1];
                    qAvgInactCdpPLin += Im_P;
                    qMaxInactCdpPLin = Math.Max(qMaxInactCdpPLin, Im_P);
                    qInactCount += 1;
                }
            }
            // If no code was inactive on an axis, its average and peak stay at −999.
            if (iInactCount != 0)
            {
                iAvgInactiveCdpP = Utilities.TranslateVoltSqrToDb((iAvgInactCdpPLin / iInactCount), isRelative, dbOffset);
                iMaxInactiveCdpP = Utilities.TranslateVoltSqrToDb(iMaxInactCdpPLin, isRelative, dbOffset);
            }
            if (qInactCount != 0)
            {
                qAvgInactiveCdpP = Utilities.TranslateVoltSqrToDb((qAvgInactCdpPLin / qInactCount), isRelative, dbOffset);
                qMaxInactiveCdpP = Utilities.TranslateVoltSqrToDb(qMaxInactCdpPLin, isRelative, dbOffset);
            }
            calcData["IChanAvgInactivePowerSr"].Value = iAvgInactiveCdpP;
            calcData["QChanAvgInactivePowerSr"].Value = qAvgInactiveCdpP;
            calcData["IChanMaxInactivePowerSr"].Value = iMaxInactiveCdpP;
            calcData["QChanMaxInactivePowerSr"].Value = qMaxInactiveCdpP;

            // channel CDE (chan[Code Level][Code Index])
            int demodCodeLevel = (int)calcData["demodAnalysisCodeLevel"].Value;
            // The level is capped at 8 and the index at 255, which bounds the cde offset read
            // below.
            if (demodCodeLevel > 8)
            {
                demodCodeLevel = 8;
            }
            int demodCodeIndex = (int)calcData["demodAnalysisCodeIndex"].Value;
            if (demodCodeIndex > 255)
            {
                demodCodeIndex = 255;
            }
            String iqPart = (String)calcData["demodAnalysisIQPart"].Value;

            // errorOffset is the start of the demod level's block in cdeVectorData. I_PART reads
            // the code's even element, Q_PART the odd one, and any other setting their sum.
            int errorOffset = 2 * EVDOMacUitilities.GetLevelOffset(minCodeLevel, demodCodeLevel);
            double channelCdeP_dB;
            if (numActiveChannels > 0)
            {
                double re_E, im_E;
                if (iqPart == "I_PART")
                {
                    re_E = cdeVectorData[errorOffset + 2 * demodCodeIndex];
                    channelCdeP_dB = Utilities.TranslateVoltSqrToDb(re_E, isRelative, dbOffset);
                }
                else if (iqPart == "Q_PART")
                {
                    im_E = cdeVectorData[errorOffset + 2 * demodCodeIndex + 1];
                    channelCdeP_dB = Utilities.TranslateVoltSqrToDb(im_E, isRelative, dbOffset);
                }
                else
                {
                    re_E = cdeVectorData[errorOffset + 2 * demodCodeIndex];
                    im_E = cdeVectorData[errorOffset + 2 * demodCodeIndex + 1];
                    channelCdeP_dB = Utilities.TranslateVoltSqrToDb(re_E + im_E, isRelative, dbOffset);
                }
            }
            else
            {
                channelCdeP_dB = -999;
            }

            calcData["ChannelCdeSr"].Value = channelCdeP_dB;
            int firstSlotNum = (int)calcData["firstPcgIndex"].Value;
            calcData["FirstSlotNumSr"].Value = firstSlotNum;
            double pilotPower = GetChannelCdxData(4, 0, cdpVectorData, minCodeLevel);
            calcData["PilotPowerSr"].Value = Utilities.TranslateVoltSqrToDb(pilotPower, isRelative, dbOffset);
        }

        /// <summary>
        /// Key strings for the array-valued environment entries, shared by CreateEnvironment and by
        /// the sub-steps that look them up, so both sides use the same text.
        /// </summary>
        private class NameInternal
        {
            public const string ActiveStateDataTemp = "ActiveStateDataTemp";
            public const string SlotBitLength = "SlotBitLength";
            public const string TotalslotBitLength = "TotalslotBitLength";
            public const string WordcodeLength = "WordcodeLength";
            public const string FinialSlotBitLength = "FinialSlotBitLength";
            public const string FinialSlotModType = "FinialSlotModType";

        }
    }
}
