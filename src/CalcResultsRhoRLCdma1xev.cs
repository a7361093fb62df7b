/*
 * Turns normalized code-domain power and error data for a 1xEV-DO reverse link into per-code
 * result arrays and an active-channel table, all stored in calcData. Execute runs
 * SubProcPowerAndError. It counts the listed active channels, builds a four-int status record per
 * channel with CreateActiveChannelStatus, and then takes one of two paths. When no channel is
 * listed, it fills every result with NaN. Otherwise it calls one of the two GenOvsfData methods,
 * chosen by code order, and then CalcActiveChannelResults. Both GenOvsfData methods first mark
 * every code at one level inactive, then overwrite the positions each active channel spans. All
 * inputs and outputs are named calcData entries, read at the start and written back at the end.
 */
using System;
using System.Diagnostics;
using Agilent.Common.MemoryManager;

using Agilent.SA.Types;
using Agilent.SA;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// 1XEV-DO Rho/Rile: Calculate Results Calculator
    /// </summary>
	internal class CalcResultsRhoRLCdma1xev
	{
        /// <summary>
        /// Public entry point of the calculator. It has no return value; every result lands in the
        /// named calcData entries that SubProcPowerAndError and its callees write.
        /// </summary>
        public static void Execute(IVariables calcData)
        {
            SubProcPowerAndError(calcData);
        }

        /// <summary>
        /// Fills the five per-code result arrays and the active-channel list. Either path leaves
        /// every one of these entries set, because the empty case writes NaN placeholders instead
        /// of leaving stale data behind.
        /// </summary>
        private static void SubProcPowerAndError(IVariables calcData)
        {
            // Zero dB offset, passed unchanged to every volt-squared-to-dB conversion in the
            // GenOvsfData methods.
            double dbOffset = 0;

            EVDO.CodeOrder codeOrder = (EVDO.CodeOrder)calcData["CodeOrder"].Value;
            bool iqcombined = (bool)(calcData["IQCombined"].Value);
            int maximumCodeLevel = (int)(calcData["maximumCodeLevel"].Value);
            int minimumCodeLevel = (int)(calcData["minimumCodeLevel"].Value);

            int numCodes = (int)Math.Pow(2, maximumCodeLevel);
            // This count comes from the length of activeChannelListV. The numActiveChannels value
            // read two lines below is a separate calcData entry; the GenOvsfData loops and the
            // error-versus-minus-999 choice use that entry, not this count.
            int activeChannelNumber = GetActiveChannelNumber(calcData);
            // Built before the empty check so that the same status array, including its PN
            // promotions and level remaps, drives both the per-code overlay and the channel table.
            int[] activeChannelsStatus = CreateActiveChannelStatus(minimumCodeLevel, maximumCodeLevel, calcData);
            int numActiveChannels = (int)(calcData["numActiveChannels"].Value);

            ArraySegmentEx<float> cdpVectorData1, cdeVectorData1;

            // With no listed channels, every per-code entry becomes NaN and the list holds a
            // single seven-value NaN record. The method then returns before touching the
            // normalized CDP/CDE data.
            if (activeChannelNumber == 0)
            {
                int numCols = iqcombined ? 1 : 2;

                double[] CodeDomainPowerV = (double[])(calcData["CalculatingCodeDomainPowerVr"].Value);
                // Passed by ref, so the helper may hand back a different array; that is why the
                // arrays are stored back into calcData after filling.
                Utilities.AllocateArray(ref CodeDomainPowerV, numCodes * numCols);

                double[] CodeDomainErrorV = (double[])(calcData["CalculatingCodeDomainErrorVr"].Value);
                Utilities.AllocateArray(ref CodeDomainErrorV, numCodes * numCols);

                double[] SymbolRateV = (double[])(calcData["CalculatingSymbolRateVr"].Value);
                Utilities.AllocateArray(ref SymbolRateV, numCodes * numCols);

                double[] SymbolWidthV = (double[])(calcData["CalculatingSymbolWidthVr"].Value);
                Utilities.AllocateArray(ref SymbolWidthV, numCodes * numCols);

                double[] ActiveStateV = (double[])(calcData["CalculatingActiveStateVr"].Value);
                Utilities.AllocateArray(ref ActiveStateV, numCodes * numCols);

                // Every slot of all five arrays is set to NaN, so nothing from a previous run
                // survives.
                for (int i = 0; i < numCodes * numCols; i++)
                {
                    CodeDomainPowerV[i] = double.NaN;
                    CodeDomainErrorV[i] = double.NaN;
                    SymbolRateV[i] = double.NaN;
                    SymbolWidthV[i] = double.NaN;
                    ActiveStateV[i] = double.NaN;
                }

                calcData["CalculatingCodeDomainPowerVr"].Value = CodeDomainPowerV;
                calcData["CalculatingCodeDomainErrorVr"].Value = CodeDomainErrorV;
                calcData["CalculatingSymbolRateVr"].Value = SymbolRateV;
                calcData["CalculatingSymbolWidthVr"].Value = SymbolWidthV;
                calcData["CalculatingActiveStateVr"].Value = ActiveStateV;

                double[] activeChannelListPower = (double[])(calcData["CalculatingActiveChannelListVr"].Value);
                // Seven slots match one record of the layout CalcActiveChannelResults writes:
                // level, number, PN, power, error, time, phase.
                Utilities.AllocateArray(ref activeChannelListPower, 7);

                for (int i = 0; i < 7; i++)
                {
                    activeChannelListPower[i] = double.NaN;
                }

                calcData["CalculatingActiveChannelListVr"].Value = activeChannelListPower;
                // Returning here skips both GenOvsfData methods and CalcActiveChannelResults.
                return;
            }

            // The "as" casts yield null rather than throwing if the entries hold another type.
            cdpVectorData1 = calcData["normalizedCDPV"].Value as ArraySegmentEx<float>;
            cdeVectorData1 = calcData["normalizedCDEV"].Value as ArraySegmentEx<float>;

            // BitReverse builds the arrays at the deepest level and then reorders them; any other
            // code order uses the level-clamped path with no reordering.
            if (codeOrder == EVDO.CodeOrder.BitReverse)
            {
                GenOvsfDataCompositeOn(maximumCodeLevel, minimumCodeLevel, numActiveChannels, activeChannelsStatus, cdpVectorData1, cdeVectorData1, calcData, dbOffset, iqcombined);
            }
            else
            {
                GenOvsfDataCompositeOff(maximumCodeLevel, minimumCodeLevel, numActiveChannels, activeChannelsStatus, cdpVectorData1, cdeVectorData1, calcData, dbOffset, iqcombined);
            }

            // Runs after the per-code arrays are written and reads the same status array, so the
            // list shows the remapped level and number and any PN promotion.
            CalcActiveChannelResults(activeChannelNumber, activeChannelsStatus, calcData);
        }

        /// <summary>
        /// Bit-reversed path. Every code at baseCodeLevel starts as an inactive entry. Each active
        /// channel's power and error, read at its own level, are then copied over all base-level
        /// indexes that channel spans. Finally all five arrays are reordered with BitReversedouble.
        /// </summary>
        private static void GenOvsfDataCompositeOn(int baseCodeLevel, int minCodeLevel, int numActiveChannels, int[] activeChannelsList, ArraySegmentEx<float> cdpVectorData, ArraySegmentEx<float> cdeVectorData, IVariables calcData, double dbOffset, bool iqcombined)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "GenOvsfDataCompositeOn", "ProcUplink");

            int noOfCols = iqcombined ? 1 : 2;
            // Default symbol rate and a width of 1 for codes not covered by an active channel;
            // every base-level code spans exactly one position.
            double symbolRateBase = EVDOMacUitilities.SpreadingCodeLevelToSymbolRate(baseCodeLevel); // in kHz
            int intSymbolWidthBase = 1;

            int numCodes = (int)Math.Pow(2, baseCodeLevel);

            double defaultActiveState = 0; //grey
            // GetLevelOffset gives a code count; doubling it turns that into an index into the
            // interleaved I/Q pairs of the normalized data.
            int baseOffset = 2 * EVDOMacUitilities.GetLevelOffset(minCodeLevel, baseCodeLevel);

            double[] CodeDomainPowerV = (double[])(calcData["CalculatingCodeDomainPowerVr"].Value);
            Utilities.AllocateArray(ref CodeDomainPowerV, numCodes * noOfCols);

            double[] CodeDomainErrorV = (double[])(calcData["CalculatingCodeDomainErrorVr"].Value);
            Utilities.AllocateArray(ref CodeDomainErrorV, numCodes * noOfCols);

            double[] SymbolRateV = (double[])(calcData["CalculatingSymbolRateVr"].Value);
            Utilities.AllocateArray(ref SymbolRateV, numCodes * noOfCols);

            double[] SymbolWidthV = (double[])(calcData["CalculatingSymbolWidthVr"].Value);
            Utilities.AllocateArray(ref SymbolWidthV, numCodes * noOfCols);

            double[] ActiveStateV = (double[])(calcData["CalculatingActiveStateVr"].Value);
            Utilities.AllocateArray(ref ActiveStateV, numCodes * noOfCols);

            // Fetched once and reused for every conversion in both loops.
            double voltsSqToDbm = ActiveInput.GetVoltsSqToDbm();

            for (int m = 0; m < numCodes; m++)
            {
                double voltsp = cdpVectorData[baseOffset + 2 * m];
                double voltsq = cdpVectorData[baseOffset + 2 * m + 1];
                double voltspq = voltsp + voltsq;
               
                double dbp = Utilities.TranslateVoltSqrToDb(voltsp, true, dbOffset, voltsSqToDbm);
                double dbq = Utilities.TranslateVoltSqrToDb(voltsq, true, dbOffset, voltsSqToDbm);
                double dbpq = Utilities.TranslateVoltSqrToDb(voltspq, true, dbOffset, voltsSqToDbm);

                double dbpErr, dbqErr, dbpqErr, errvoltsp, errvoltsq, errvv;
                // Error values are read only when the numActiveChannels entry is positive.
                if (numActiveChannels > 0)
                {
                    errvoltsp = cdeVectorData[baseOffset + 2 * m];
                    errvoltsq = cdeVectorData[baseOffset + 2 * m + 1];
                    errvv = errvoltsp + errvoltsq;
                
                    dbpErr = Utilities.TranslateVoltSqrToDb(errvoltsp, true, dbOffset, voltsSqToDbm);
                    dbqErr = Utilities.TranslateVoltSqrToDb(errvoltsq, true, dbOffset, voltsSqToDbm);
                    dbpqErr = Utilities.TranslateVoltSqrToDb(errvv, true, dbOffset, voltsSqToDbm);
                }
                else
                {
                    // With no active channels counted, errors get the fixed value -999 instead of
                    // a converted reading.
                    dbpErr = -999;
                    dbqErr = -999;
                    dbpqErr = -999;
                }

                if (iqcombined)
                {
                    CodeDomainPowerV[m] = dbpq;
                    CodeDomainErrorV[m] = dbpqErr;
                    SymbolRateV[m] = symbolRateBase;
                    SymbolWidthV[m] = intSymbolWidthBase;
                    ActiveStateV[m] = defaultActiveState;
                }
                else
                {
                    CodeDomainPowerV[2 * m] = dbp;
                    CodeDomainPowerV[2 * m + 1] = dbq;
                    CodeDomainErrorV[2 * m] = dbpErr;
                    CodeDomainErrorV[2 * m + 1] = dbqErr;
                    SymbolRateV[2 * m] = symbolRateBase;
                    SymbolRateV[2 * m + 1] = symbolRateBase;
                    SymbolWidthV[2 * m] = intSymbolWidthBase;
                    SymbolWidthV[2 * m + 1] = intSymbolWidthBase;
                    ActiveStateV[2 * m] = defaultActiveState;
                    ActiveStateV[2 * m + 1] = defaultActiveState; 
                }
            }

            // Overlay pass: each active channel overwrites the default entries at every base-level
            // index it spans.
            for (int n = 0; n < numActiveChannels; n++)
            {
                // Status records are four ints wide: level, number, PN, modulation type. Only the
                // first three are used here.
                int active_code_level = activeChannelsList[n * 4];
                int active_code_number = activeChannelsList[n * 4 + 1];
                int active_pn = activeChannelsList[n * 4 + 2];

                // let underlyingcode formulate by using active code's symbol rate, symbol width and active code number
                double symbolRateDpdch = EVDOMacUitilities.SpreadingCodeLevelToSymbolRate(active_code_level);
                int symbolWidth = EVDOMacUitilities.GetSymbolWidth(baseCodeLevel, active_code_level);
                // Number of codes at the channel's own level, used as the stride between the
                // positions it covers.
                int activeNumCodes = (int)Math.Pow(2, active_code_level);

                double iActiveState = 0;
                double qActiveState = 0;
                double iqActiveState = 0;

                if (active_pn == 0)
                {
                    iActiveState = 1;
                    iqActiveState = 1;
                }
                else if (active_pn == 1)
                {
                    qActiveState = 1;
                    iqActiveState = 1;
                }
                else
                {
                    iActiveState = 1;
                    qActiveState = 1;
                    iqActiveState = 1;
                }
                
                // From the above, we could know that the active code on Ich/Qch channel appeared
                // as Ich or Qch or combined of them. 
                // At this moment, we could have base code in data array.
                int activeChoffset = 2 * EVDOMacUitilities.GetLevelOffset(minCodeLevel, active_code_level);

                double Ip = 0, Qp = 0, Ipq = 0;
                double Iperr = 0, Qperr = 0, Ipqerr = 0; // Error component

                #region
                double Ipllp = cdpVectorData[activeChoffset + 2 * active_code_number + 0];
                Iperr = cdeVectorData[activeChoffset + 2 * active_code_number + 0];
                Qp = Utilities.TranslateVoltSqrToDb(Ipllp, true, dbOffset, voltsSqToDbm);
                Qperr = Utilities.TranslateVoltSqrToDb(Iperr, true, dbOffset, voltsSqToDbm);
                
                double Qpllq = cdpVectorData[activeChoffset + 2 * active_code_number + 1];
                double Qperrq = cdeVectorData[activeChoffset + 2 * active_code_number + 1];
                // The Q-column power is converted into Ip and the Q-column error into Iqerr; the Q
                // column receives these.
                Ip = Utilities.TranslateVoltSqrToDb(Qpllq, true, dbOffset, voltsSqToDbm);
                double Iqerr = Utilities.TranslateVoltSqrToDb(Qperrq, true, dbOffset, voltsSqToDbm);
               
                // Combined I+Q power and error are summed in volts squared before conversion, as
                // in the base pass.
                double voltspq = Ipllp + Qpllq;
                double pqerrv = Iperr + Qperrq;
                Ipq = Utilities.TranslateVoltSqrToDb(voltspq, true, dbOffset, voltsSqToDbm);
                Ipqerr = Utilities.TranslateVoltSqrToDb(pqerrv, true, dbOffset, voltsSqToDbm);
                #endregion

                // Add this underlying code to data array to present it.
                double activeSymbolRate = symbolRateDpdch;
                // Writes the channel at symbolWidth positions spaced activeNumCodes apart. For
                // example, level 2 (4 codes), code number 1 and a symbolWidth of 4 give indexes 1,
                // 5, 9 and 13.
                for (int m = 0; m < symbolWidth; m++)
                {
                    int activeCodeIndex = m * activeNumCodes + active_code_number;

                    // In split mode only the columns the PN selects are overwritten. PN 0 touches
                    // I, PN 1 touches Q, and anything else touches both, so the other column keeps
                    // its base-level default.
                    if (!iqcombined)
                    {
                        if (active_pn == 0)
                        {
                            CodeDomainPowerV[2 * activeCodeIndex] = Qp;
                            CodeDomainErrorV[2 * activeCodeIndex] = Qperr;
                            SymbolRateV[2 * activeCodeIndex] = activeSymbolRate;
                            SymbolWidthV[2 * activeCodeIndex] = symbolWidth;
                            ActiveStateV[2 * activeCodeIndex] = iActiveState;
                        }
                        else if (active_pn == 1)
                        {
                            CodeDomainPowerV[2 * activeCodeIndex + 1] = Ip;
                            CodeDomainErrorV[2 * activeCodeIndex + 1] = Iqerr;
                            SymbolRateV[2 * activeCodeIndex + 1] = activeSymbolRate;
                            SymbolWidthV[2 * activeCodeIndex + 1] = symbolWidth;
                            ActiveStateV[2 * activeCodeIndex + 1] = qActiveState;
                        }
                        else
                        {
                            CodeDomainPowerV[2 * activeCodeIndex] = Qp;
                            CodeDomainErrorV[2 * activeCodeIndex] = Qperr;
                            SymbolRateV[2 * activeCodeIndex] = activeSymbolRate;
                            SymbolWidthV[2 * activeCodeIndex] = symbolWidth;
                            ActiveStateV[2 * activeCodeIndex] = iActiveState;

                            CodeDomainPowerV[2 * activeCodeIndex + 1] = Ip;
                            CodeDomainErrorV[2 * activeCodeIndex + 1] = Iqerr;
                            SymbolRateV[2 * activeCodeIndex + 1] = activeSymbolRate;
                            SymbolWidthV[2 * activeCodeIndex + 1] = symbolWidth;
                            ActiveStateV[2 * activeCodeIndex + 1] = qActiveState;
                        }
                    }
                    else
                    {
                        // In combined mode a single entry per position receives the summed I+Q
                        // values and the combined active state.
                        CodeDomainPowerV[activeCodeIndex] = Ipq;
                        CodeDomainErrorV[activeCodeIndex] = Ipqerr;
                        SymbolRateV[activeCodeIndex] = activeSymbolRate;
                        SymbolWidthV[activeCodeIndex] = symbolWidth;
                        ActiveStateV[activeCodeIndex] = iqActiveState;
                    }
                }
            }

            // convert shuffle data
            CodeDomainPowerV = EVDOMacUitilities.BitReversedouble(CodeDomainPowerV, 1, iqcombined);
            // Power and the four other arrays all pass through BitReversedouble with the same
            // arguments, so entry k still describes the same code in every array.
            CodeDomainErrorV = EVDOMacUitilities.BitReversedouble(CodeDomainErrorV, 1, iqcombined);
            ActiveStateV = EVDOMacUitilities.BitReversedouble(ActiveStateV, 1, iqcombined);
            SymbolWidthV = EVDOMacUitilities.BitReversedouble(SymbolWidthV, 1, iqcombined);
            SymbolRateV = EVDOMacUitilities.BitReversedouble(SymbolRateV, 1, iqcombined);

            // Written back because the arrays may have been replaced by the allocation helper or
            // the reordering.
            calcData["CalculatingCodeDomainPowerVr"].Value = CodeDomainPowerV;
            calcData["CalculatingCodeDomainErrorVr"].Value = CodeDomainErrorV;
            calcData["CalculatingSymbolRateVr"].Value = SymbolRateV;
            calcData["CalculatingSymbolWidthVr"].Value = SymbolWidthV;
            calcData["CalculatingActiveStateVr"].Value = ActiveStateV;
        }

        /// <summary>
        /// Path for codes that are not bit-reversed. Power and error come only from one level,
        /// maximumCodeLevel capped at 8. Active channels then overwrite only symbol rate, active
        /// state and width, so their power and error stay at that level's values. No reordering is
        /// applied.
        /// </summary>
        private static void GenOvsfDataCompositeOff(int baseCodeLevel, int minCodeLevel, int numActiveChannels, int[] activeChannelsList, ArraySegmentEx<float> cdpVectorData, ArraySegmentEx<float> cdeVectorData, IVariables calcData, double dbOffset, bool iqcombined)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "GenOvsfDataCompositeOff", "ProcUplink");

            int noOfCols = iqcombined ? 1 : 2;

            int maxLperSF = (int)(calcData["maximumCodeLevel"].Value);
            // Caps the level used for reading at 8, which is 256 codes. The arrays are still sized
            // from the uncapped baseCodeLevel.
            if (maxLperSF > 8)
            {
                maxLperSF = 8;
            }
            // Number of codes read from the normalized data, at most 256 because of the cap.
            int numCodes = (int)Math.Pow(2, maxLperSF);
            double maxLevelSymbolRate = EVDOMacUitilities.SpreadingCodeLevelToSymbolRate(maxLperSF); // in kHz
            // Width reported for every default entry, taken from the distance between
            // baseCodeLevel and the capped level.
            int maxLevelSymbolWidth = EVDOMacUitilities.GetSymbolWidth(baseCodeLevel, maxLperSF);
            // Array length per column, from the uncapped base level.
            int codeCol = (int)Math.Pow(2, baseCodeLevel);
            // Doubled for the interleaved I/Q pairs, as in the bit-reversed path.
            int offset = 2 * EVDOMacUitilities.GetLevelOffset(minCodeLevel, maxLperSF);

            double[] CodeDomainPowerV = (double[])(calcData["CalculatingCodeDomainPowerVr"].Value);
            Utilities.AllocateArray(ref CodeDomainPowerV, codeCol * noOfCols);

            double[] CodeDomainErrorV = (double[])(calcData["CalculatingCodeDomainErrorVr"].Value);
            Utilities.AllocateArray(ref CodeDomainErrorV, codeCol * noOfCols);

            double[] SymbolRateV = (double[])(calcData["CalculatingSymbolRateVr"].Value);
            Utilities.AllocateArray(ref SymbolRateV, codeCol * noOfCols);

            double[] SymbolWidthV = (double[])(calcData["CalculatingSymbolWidthVr"].Value);
            Utilities.AllocateArray(ref SymbolWidthV, codeCol * noOfCols);

            double[] ActiveStateV = (double[])(calcData["CalculatingActiveStateVr"].Value);
            Utilities.AllocateArray(ref ActiveStateV, codeCol * noOfCols);

            double voltsSqToDbm = ActiveInput.GetVoltsSqToDbm();
            // Each code at the capped level yields I, Q and combined power and error in dB. Errors
            // are -999 when the numActiveChannels entry is zero.
            for (int symbolCounter = 0; symbolCounter < numCodes; symbolCounter++)
            {
                double voltsp = cdpVectorData[offset + 2 * symbolCounter + 0];
                double voltsq = cdpVectorData[offset + 2 * symbolCounter + 1];
                double voltspq = voltsp + voltsq;

                double dp = Utilities.TranslateVoltSqrToDb(voltsp, true, dbOffset, voltsSqToDbm);
                double dq = Utilities.TranslateVoltSqrToDb(voltsq, true, dbOffset, voltsSqToDbm);
                double dpq = Utilities.TranslateVoltSqrToDb(voltspq, true, dbOffset, voltsSqToDbm);

                double dpErr, dqErr, dpqErr;
                double errvoltsp, errvoltsq, errvv;

                // Same rule as the bit-reversed path: error data is read only when the
                // numActiveChannels entry is positive.
                if (numActiveChannels > 0)
                {
                    errvoltsp = cdeVectorData[offset + 2 * symbolCounter + 0];
                    errvoltsq = cdeVectorData[offset + 2 * symbolCounter + 1];
                    errvv = errvoltsp + errvoltsq;
                    dpErr = Utilities.TranslateVoltSqrToDb(errvoltsp, true, dbOffset, voltsSqToDbm);
                    dqErr = Utilities.TranslateVoltSqrToDb(errvoltsq, true, dbOffset, voltsSqToDbm);
                    dpqErr = Utilities.TranslateVoltSqrToDb(errvv, true, dbOffset, voltsSqToDbm);
                }
                else
                {
                    dpErr = -999;
                    dqErr = -999;
                    dpqErr = -999;
                }

                double symbolRate = maxLevelSymbolRate;
                double activeState = 0;
                for (int i = 0; i < maxLevelSymbolWidth; i++)
                {
                    if (iqcombined)
                    {
                        CodeDomainPowerV[symbolCounter] = dpq;
                        CodeDomainErrorV[symbolCounter] = dpqErr;
                        SymbolRateV[symbolCounter] = symbolRate;
                        SymbolWidthV[symbolCounter] = maxLevelSymbolWidth;
                        ActiveStateV[symbolCounter] = activeState;
                    }
                    else
                    {
                        CodeDomainPowerV[2 * symbolCounter] = dp;
                        CodeDomainPowerV[2 * symbolCounter + 1] = dq;
                        CodeDomainErrorV[2 * symbolCounter] = dpErr;
                        CodeDomainErrorV[2 * symbolCounter + 1] = dqErr;
                        SymbolRateV[2 * symbolCounter] = symbolRate;
                        SymbolRateV[2 * symbolCounter + 1] = symbolRate;
                        SymbolWidthV[2 * symbolCounter] = maxLevelSymbolWidth;
                        SymbolWidthV[2 * symbolCounter + 1] = maxLevelSymbolWidth;
                        ActiveStateV[2 * symbolCounter] = activeState;
                        ActiveStateV[2 * symbolCounter + 1] = activeState;
                    }
                }
            }

            // Overlay pass for active channels. It sets rate, state 1 and width, and leaves power
            // and error as the capped-level pass wrote them.
            for (int i = 0; i < numActiveChannels; i++)
            {
                int activeCodeLevel = activeChannelsList[i * 4 + 0];
                int activeCodeNumber = activeChannelsList[i * 4 + 1];
                int activePN = activeChannelsList[i * 4 + 2];

                int symbolWidth = EVDOMacUitilities.GetSymbolWidth(baseCodeLevel, activeCodeLevel);
                int codeNumber = (int)Math.Pow(2, activeCodeLevel);
                double symbolRate = EVDOMacUitilities.SpreadingCodeLevelToSymbolRate(activeCodeLevel);
                double activeState = 1;
                int IqOffset = (activePN == 0) ? 0 : 1; // Q channel is on.
                // In combined mode there is one column, so the offset is forced to 0.
                IqOffset =(iqcombined) ? 0: IqOffset;   

                for (int j = 0; j < symbolWidth; j++)
                {
                    // Same spacing as the bit-reversed path. Code number 3 at level 3 (8 codes)
                    // with a width of 2 gives columns 3 and 11.
                    int col = j * codeNumber + activeCodeNumber;
                    if (iqcombined)
                    {
                        SymbolRateV[noOfCols * col + IqOffset] = symbolRate;
                        ActiveStateV[noOfCols * col + IqOffset] = activeState;
                        SymbolWidthV[noOfCols * col + IqOffset] = symbolWidth;
                    }
                    else
                    {
                        // In split mode, PN 0 marks only I, PN 1 only Q, and any other PN marks
                        // both columns.
                        if (activePN == 0)
                        {
                            SymbolRateV[noOfCols * col] = symbolRate;
                            ActiveStateV[noOfCols * col] = activeState;
                            SymbolWidthV[noOfCols * col] = symbolWidth;
                        }
                        else if (activePN == 1)
                        {
                            SymbolRateV[noOfCols * col + 1] = symbolRate;
                            ActiveStateV[noOfCols * col + 1] = activeState;
                            SymbolWidthV[noOfCols * col + 1] = symbolWidth;
                        }
                        else
                        {
                            SymbolRateV[noOfCols * col] = symbolRate;
                            ActiveStateV[noOfCols * col] = activeState;
                            SymbolWidthV[noOfCols * col] = symbolWidth;
                            SymbolRateV[noOfCols * col + 1] = symbolRate;
                            ActiveStateV[noOfCols * col + 1] = activeState;
                            SymbolWidthV[noOfCols * col + 1] = symbolWidth;
                        }
                    }
                }
            }

            // Stored without the BitReversedouble reordering the other path applies, so entries
            // stay in natural code order.
            calcData["CalculatingCodeDomainPowerVr"].Value = CodeDomainPowerV;
            calcData["CalculatingCodeDomainErrorVr"].Value = CodeDomainErrorV;
            calcData["CalculatingSymbolRateVr"].Value = SymbolRateV;
            calcData["CalculatingSymbolWidthVr"].Value = SymbolWidthV;
            calcData["CalculatingActiveStateVr"].Value = ActiveStateV;
        }

        /// <summary>
        /// Returns the channel's float phase from activeChannelThetaV, widened to double, when the
        /// flag is set; otherwise it returns NaN.
        /// </summary>
        private static double GetActiveCodePhaseOffset(int index, bool needChByChPhase, IVariables calcData)
        {
            double Phase = 0;
            if (needChByChPhase)
            {
                float[] activeChannelPhase = (float[])(calcData["activeChannelThetaV"].Value);
                Phase = activeChannelPhase[index];
            }
            else
            {
                Phase = double.NaN;
            }
            return Phase;
        }

        /// <summary>
        /// Returns the channel's float timing from activeChannelTauV when the flag is set;
        /// otherwise it returns NaN.
        /// </summary>
        private static double GetActiveCodeTimeOffset(int index, bool needChByChTiming, IVariables calcData)
        {
            double Time = 0;
            if (needChByChTiming)
            {
                float[] activeChannelTau = (float[])(calcData["activeChannelTauV"].Value);
                Time = activeChannelTau[index];
            }
            else
            {
                Time = double.NaN;
            }
            return Time;
        }

        /// <summary>
        /// Looks up one code's power or error in dB at a given level. requestCdp chooses between
        /// the normalized CDP and CDE data, and axis chooses I, Q or their sum.
        /// </summary>
        private static double GetSlotCdpOrCde(bool requestCdp, int depth, int index, int axis, IVariables calcData)
        {
            double power = 0;

            int minimumCodeLevel = (int)(calcData["minimumCodeLevel"].Value);
            // Code offset of the requested level, counted from minimumCodeLevel, as in the
            // GenOvsfData methods.
            int offset = EVDOMacUitilities.GetLevelOffset(minimumCodeLevel, depth);

            int interleavedOffset = 2 * offset;
            ArraySegmentEx<float> powerData;
            if (requestCdp)
            {
                powerData = calcData["normalizedCDPV"].Value as ArraySegmentEx<float>;
            }
            else
            {
                powerData = calcData["normalizedCDEV"].Value as ArraySegmentEx<float>;
            }

            // Empty data gives NaN rather than an index error.
            if (powerData.Length == 0)
            {
                power = double.NaN;
            }
            else
            {
                // axis 0 reads I, 1 reads Q, and 2 adds the two volt-squared values. Any other
                // axis gives NaN.
                switch (axis)
                {
                    case 0:
                        power = powerData[interleavedOffset + 2 * index];
                        break;
                    case 1:
                        power = powerData[interleavedOffset + 2 * index + 1];
                        break;
                    case 2:
                        power = powerData[interleavedOffset + 2 * index] + powerData[interleavedOffset + 2 * index + 1];
                        break;
                    default:
                        power = double.NaN;
                        break;
                }
            }
            // NaN passes through unconverted. Otherwise this uses the three-argument conversion
            // with a zero offset and no voltsSqToDbm factor, unlike the GenOvsfData methods.
            power = (double.IsNaN(power) == true) ? double.NaN : Utilities.TranslateVoltSqrToDb(power, true, 0);
            return power;
        }

        /// <summary>
        /// Builds the active-channel table: seven doubles per channel, in the order written below.
        /// </summary>
        private static void CalcActiveChannelResults(int activeChannelNumber, int[] activeChannelsStatus, IVariables calcData)
        {
            double[] activeChannelListPower = (double[])(calcData["CalculatingActiveChannelListVr"].Value);
 
            // The existing array is reused only when its length is exactly seven times the channel
            // count; otherwise a fresh one replaces it.
            if (activeChannelListPower == null || activeChannelListPower.Length != (7 * activeChannelNumber))
                activeChannelListPower = new double[7 * activeChannelNumber];

            // This one flag gates both the timing and the phase columns.
            bool usedChByChPhase = (bool)calcData["useMultiChannelEstimator"].Value;

            for (int i = 0; i < activeChannelNumber; i++)
            {
                int activeCodeLevel = activeChannelsStatus[i * 4];
                int activeCodeNumber = activeChannelsStatus[i * 4 + 1];
                int activePN = activeChannelsStatus[i * 4 + 2];  

                activeChannelListPower[i * 7] = activeCodeLevel;
                activeChannelListPower[i * 7 + 1] = activeCodeNumber;
                activeChannelListPower[i * 7 + 2] = activePN;
                // The channel's PN is passed as the axis, so PN 0 reads I, PN 1 reads Q and the
                // promoted PN 2 reads the I+Q sum.
                activeChannelListPower[i * 7 + 3] = GetSlotCdpOrCde(true, activeCodeLevel, activeCodeNumber, activePN, calcData);
                activeChannelListPower[i * 7 + 4] = GetSlotCdpOrCde(false, activeCodeLevel, activeCodeNumber, activePN, calcData);
                // Timing and phase are indexed by the channel's position in the list, not by its
                // code number.
                activeChannelListPower[i * 7 + 5] = GetActiveCodeTimeOffset(i, usedChByChPhase, calcData);
                activeChannelListPower[i * 7 + 6] = GetActiveCodePhaseOffset(i, usedChByChPhase, calcData);
            }

            calcData["CalculatingActiveChannelListVr"].Value = activeChannelListPower;
        }

        public static int GetActiveChannelNumber(IVariables calcData)
        {
            float[] activeChannelNumberV = (float[])calcData["activeChannelListV"].Value;
            // Each listed channel takes three floats, so the count is the length divided by 3; any
            // leftover floats are dropped.
            return activeChannelNumberV.Length / 3; //codeLevel codeNumber modLeg
        }

        /// <summary>
        /// For each active code channel on channel list, please refer as following:
        /// ActiveChannelStatus[i,0] = code level
        /// ActiveChannelStatus[i,1] = code number
        /// ActiveChannelStatus[i,2] = PN, 0 for I, 1 for Q, 2 for IQ
        /// ActiveChannelStatus[i,3] = modulation type
        /// </summary>
        public static int[] CreateActiveChannelStatus(int minCodeL, int maxCodeL, IVariables calcData)
        {
            // The result is a fixed 512-record buffer; records past the listed channels stay zero.
            // Modulation is looked up with the original level and number before the later remaps
            // change them.
            int i;   // channel counter.

            float[] activeChannelListV = (float[])calcData["activeChannelListV"].Value;
            // Computed from the list length here rather than read from calcData.
            int numActiveChannel = activeChannelListV.Length / 3;  // get active channel number, remember to change the dimension if any change in datadef.xml
            float[] modFormatListV = (float[])calcData["modFormatListV"].Value;

            // Room for 512 four-int records; a list longer than that would run past the end of the
            // array.
            const int kActiveChannelStatusSize = 512 * 4;
            int[] activeChannelsStatus = new int[kActiveChannelStatusSize];
            //Initialize the array from the measured data. 
            for (i = 0; i < numActiveChannel; i++)
            {
                // initialize the active channels status. This array status only for active code channel check.
                activeChannelsStatus[i * 4 + 0] = (int)activeChannelListV[i * 3]; //code level
                activeChannelsStatus[i * 4 + 1] = (int)activeChannelListV[i * 3 + 1]; //code number
                activeChannelsStatus[i * 4 + 2] = (int)activeChannelListV[i * 3 + 2]; //PN I or Q

                int codeLevel = activeChannelsStatus[i * 4 + 0];
                int codeNumber = activeChannelsStatus[i * 4 + 1];

                int currentActiveChannelLeg = 0;
                // Sums the code counts of every level from minCodeL up to the channel's level to
                // find where that level starts. For example, minCodeL 2 and level 4 give 4+8 = 12
                // codes.
                for (int levelIndex = minCodeL; levelIndex < codeLevel; levelIndex++)
                {
                    int codeChannel = (int)Math.Pow(2, levelIndex);
                    currentActiveChannelLeg += codeChannel;
                }
                currentActiveChannelLeg *= 2;

                int IOffset = currentActiveChannelLeg + 2 * codeNumber;
                int QOffset = currentActiveChannelLeg + 2 * codeNumber + 1;

                int IModType = (int)modFormatListV[IOffset];  //I
                int QModType = (int)modFormatListV[QOffset];  // Q

                int PN = activeChannelsStatus[i * 4 + 2];  // PN
                switch (PN)
                {
                    case 0:
                        activeChannelsStatus[i * 4 + 3] = IModType;
                        if ((IModType == (int)EVDO.SlotModulationType.MOD_20) ||
                            (IModType == (int)EVDO.SlotModulationType.MODUN_20))
                            activeChannelsStatus[i * 4 + 2] = 2; // BPSK I&&Q on same code due to HWSWE
                        break;

                    case 1:
                        activeChannelsStatus[i * 4 + 3] = QModType;
                        break;

                    case 2:
                        activeChannelsStatus[i * 4 + 3] = IModType;
                        break;
                    // Any other PN leaves the modulation type at zero.
                    default:
                        break;
                }
            }

            // With maximum level 4, level-4 codes 4 and 12 are the two positions that level-3 code
            // 4 spans under this file's spacing rule.
            if (maxCodeL == 4) // only one reverse channel shall be assigned.
            {
                bool IisOn = false;
                int lastOnI = 0;
                bool QisOn = false;
                int lastOnQ = 0;
                for (i = 0; i < numActiveChannel; i++)
                {
                    int ActiveCodeLevel = activeChannelsStatus[i * 4 + 0];
                    int ActiveCodeNumber = activeChannelsStatus[i * 4 + 1];
                    int actPN = activeChannelsStatus[i * 4 + 2];
                    // Both checks require PN 0. The index kept is the last matching record in list
                    // order.
                    if ((ActiveCodeLevel == 4) && (ActiveCodeNumber == 4) && (actPN == 0))
                    {
                        IisOn = true;
                        lastOnI = i;
                    }
                    else if ((ActiveCodeLevel == 4) && (ActiveCodeNumber == 12) && (actPN == 0))
                    {
                        QisOn = true;
                        lastOnQ = i;
                    }
                }
                // Only when exactly one of the pair is present is that record moved up to level 3,
                // code 4. If both or neither are present, nothing changes.
                if (IisOn == true && QisOn == false)
                {
                    activeChannelsStatus[lastOnI * 4 + 0] = 3;
                    activeChannelsStatus[lastOnI * 4 + 1] = 4;

                }
                else if (IisOn == false && QisOn == true)
                {
                    activeChannelsStatus[lastOnQ * 4 + 0] = 3;
                    activeChannelsStatus[lastOnQ * 4 + 1] = 4;
                }
            }
            else
            {
                // For any other maximum level, three pairs of level-5 codes are checked: 0/16,
                // 8/24 and 4/20. Each pair is the two level-5 positions of one level-4 code.
                bool acknowIisOn = false;
                int acknowlastOnI = 0;
                bool acknowQisOn = false;
                int acknowlastOnQ = 0;

                bool drcLisOn = false;
                int drcLlastOnI = 0;
                bool drcLQisOn = false;
                int drcLlastOnQ = 0;

                bool drcLcoverIisOn = false;
                int drcLcoverlastOnI = 0;
                bool drcLcoverQisOn = false;
                int drcLcoverlastOnQ = 0;

                for (i = 0; i < numActiveChannel; i++)
                {
                    int ActiveCodeLevel = activeChannelsStatus[i * 4 + 0];
                    int ActiveCodeNumber = activeChannelsStatus[i * 4 + 1];
                    int actPN = activeChannelsStatus[i * 4 + 2];

                    // The checks are independent ifs. A record can match at most one, since the
                    // code numbers differ.
                    if ((ActiveCodeLevel == 5) && (ActiveCodeNumber == 0) && (actPN == 0))
                    {
                        acknowIisOn = true;
                        acknowlastOnI = i;
                    }
                    if ((ActiveCodeLevel == 5) && (ActiveCodeNumber == 16) && (actPN == 0))
                    {
                        acknowQisOn = true;
                        acknowlastOnQ = i;
                    }
                    // The 8/24 pair is matched on PN 1; the other two pairs are matched on PN 0.
                    if ((ActiveCodeLevel == 5) && (ActiveCodeNumber == 8) && (actPN == 1))
                    {
                        drcLisOn = true;
                        drcLlastOnI = i;
                    }
                    if ((ActiveCodeLevel == 5) && (ActiveCodeNumber == 24) && (actPN == 1))
                    {
                        drcLQisOn = true;
                        drcLlastOnQ = i;
                    }
                    if ((ActiveCodeLevel == 5) && (ActiveCodeNumber == 4) && (actPN == 0))
                    {
                        drcLcoverIisOn = true;
                        drcLcoverlastOnI = i;
                    }
                    if ((ActiveCodeLevel == 5) && (ActiveCodeNumber == 20) && (actPN == 0))
                    {
                        drcLcoverQisOn = true;
                        drcLcoverlastOnQ = i;
                    }
                }
                // A lone code 0 or 16 becomes level 4, code 0. When both or neither are present,
                // the records stay as they are.
                if (acknowIisOn == true && acknowQisOn == false)
                {
                    activeChannelsStatus[acknowlastOnI * 4 + 0] = 4;
                    activeChannelsStatus[acknowlastOnI * 4 + 1] = 0;
                }
                else if (acknowIisOn == false && acknowQisOn == true)
                {
                    activeChannelsStatus[acknowlastOnQ * 4 + 0] = 4;
                    activeChannelsStatus[acknowlastOnQ * 4 + 1] = 0;
                }

                // A lone code 8 or 24 becomes level 4, code 8.
                if (drcLisOn == true && drcLQisOn == false)
                {
                    activeChannelsStatus[drcLlastOnI * 4 + 0] = 4;
                    activeChannelsStatus[drcLlastOnI * 4 + 1] = 8;
                }
                else if (drcLisOn == false && drcLQisOn == true)
                {
                    activeChannelsStatus[drcLlastOnQ * 4 + 0] = 4;
                    activeChannelsStatus[drcLlastOnQ * 4 + 1] = 8;
                }

                // A lone code 4 or 20 becomes level 4, code 4.
                if (drcLcoverIisOn == true && drcLcoverQisOn == false)
                {
                    activeChannelsStatus[drcLcoverlastOnI * 4 + 0] = 4;
                    activeChannelsStatus[drcLcoverlastOnI * 4 + 1] = 4;
                }
                else if (drcLcoverIisOn == false && drcLcoverQisOn == true)
                {
                    activeChannelsStatus[drcLcoverlastOnQ * 4 + 0] = 4;
                    activeChannelsStatus[drcLcoverlastOnQ * 4 + 1] = 4;
                }
            }
            
            // The caller gets the whole 512-record buffer; only the first records, one per listed
            // channel, carry data.
            return activeChannelsStatus;
        }
	}
}
