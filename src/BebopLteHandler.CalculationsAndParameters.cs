/*
 * Computes in-band emission and spectrum flatness figures from vectors of per-RB and
 * per-subcarrier values, and moves parameter arrays between the m_Variables store and Hashtable
 * entries. The calculation methods are static and share no state. Each one converts linear values
 * to dB and writes margins, maxima and pass/fail flags into out parameters or into ArraySegmentEx
 * buffers it resizes itself. They size their loops from a bandwidth index through NumberOfRB or
 * NumberOfSubcarrier, which use the same index-to-RB table. The instance helpers copy float arrays
 * from m_Variables into a snapshot table or into ManagedVector entries, reusing an existing entry
 * where one is present. The properties at the end each read and write one m_Variables entry under
 * a fixed key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Agilent.SA.Utils;
using Bebop;

namespace Agilent.SA.MAC
{
    #region BebopLteHandler

    /// <summary>
    /// Wrapper class for Bebop LTE Analysis Library.  This is the proper interface to use when communicating with the Bebop Library to perform the requested measurements.
    /// </summary>
    public partial class BebopLteHandler : BebopHandlerBase, IDisposable
    {
        #region Public Calculation Methods

        /// <summary>
        /// Calculate In-Band Emission numeric results expanding result: In-Band Emission Margin, In-Band Emission, Minimum In-Band Emission RB Index, Number of RB in a slot, In-Band Emission Per RB
        /// </summary>
        /// <param name="avgInBandEmissionsV"></param>
        /// <param name="avgInBandLimitsV"></param>
        /// <param name="activeNumPerRBLayerV"></param>
        /// <param name="transmissionBW"></param>
        /// <param name="minPwrMarginIndexAvg"></param>
        /// <param name="allocatedRbPowerAverage"></param>
        /// <param name="pwrPerRbAvg"></param>
        /// <param name="pwrMarginPerRbAvg"></param>
        /// <param name="numRbPerSlot"></param>
        /// <param name="inBandEmissionGeneral"></param>
        /// <param name="inBandEmissionIqImage"></param>
        /// <param name="inBandEmissionCarrier"></param>
        internal static void CalcInbandEmissionsExpandingResult(ManagedVector avgInBandEmissionsV,
            ManagedVector avgInBandLimitsV,
            ManagedVector activeNumPerRBLayerV,
            int transmissionBW,
            out double minPwrMarginIndexAvg,
            out double allocatedRbPowerAverage,
            Agilent.Common.MemoryManager.ArraySegmentEx<float> pwrPerRbAvg,
            Agilent.Common.MemoryManager.ArraySegmentEx<float> pwrMarginPerRbAvg,
            out int numRbPerSlot,
            out double inBandEmissionGeneral,
            out double inBandEmissionIqImage,
            out double inBandEmissionCarrier)
        {
            // Every dB value below is 10·log10 of the linear input plus this fixed offset of about
            // 13.01 dB. Emissions and limits get the same offset, so it cancels in every margin
            // and difference computed here. It shows up only in the absolute powers written to
            // pwrPerRbAvg and allocatedRbPowerAverage.
            double toDbmConstPara = 10.0 * Math.Log10(20.0);                       
            // These sentinels are what the caller gets back when avgInBandEmissionsV is null.
            // minPwrMarginIndexAvg also stays NaN when no RB has a zero entry in
            // activeNumPerRBLayerV, because only such empty RBs get a margin.
            minPwrMarginIndexAvg = double.NaN;  
            allocatedRbPowerAverage = double.NaN;  
            inBandEmissionGeneral = double.NaN; 
            inBandEmissionIqImage = double.NaN; 
            inBandEmissionCarrier = double.NaN;   
            numRbPerSlot = -999;           
            int midPointRB = -999;   
            bool isEvenRB = true;  

            if (avgInBandEmissionsV != null)
            {
                // The limits and activity vectors must be non-null float vectors with at least
                // rbCounts entries, as must the emissions vector, since all three are indexed per
                // RB without further checks.
                float[] inBandEmArray = (float[])avgInBandEmissionsV.Data;
                float[] inBandLimitsArray = (float[])avgInBandLimitsV.Data;
                float[] activeNumPerRBLayerArray = (float[])activeNumPerRBLayerV.Data;
                numRbPerSlot = NumberOfRB(transmissionBW);

                AssertUtil.DebugAssert("LTE-FDD slots out of range", numRbPerSlot <= BebopLteHandler.MAX_NUMBER_OF_RB_PER_SLOT);

                // record the minimum power margin (initial to max value)
                double tempMarginInDb = Double.MaxValue;
                // Only RBs covered by both the bandwidth and the limits vector are processed. For
                // example, index 4 gives 50 RBs, and a 40-entry limits vector cuts that to 40.
                int rbCounts = Math.Min(inBandLimitsArray.Length, numRbPerSlot);
                // define the mid point depending on the even or odd number of RB's.  Each entry is one RB
                if (rbCounts % 2 == 0)
                {
                    // For an even count the flag is set false and the centre falls between two
                    // RBs. 50 RBs give midPointRB 24, so RBs 24 and 25 straddle the centre.
                    isEvenRB = false;
                    midPointRB = rbCounts/2-1;
                }
                else
                {
                    // For an odd count the flag is true and the centre is one RB. 25 RBs give
                    // midPointRB 12.
                    isEvenRB = true;
                    midPointRB = rbCounts/2;
                }

                // index tags: -1 out of band, 0 in band, 1 IQ image, 2 carrier
                int[] idxType = new Int32[rbCounts];
                // Every RB starts untagged. Only empty RBs ever receive a tag, so occupied RBs
                // stay at -1 and are skipped when the per-tag maxima are taken after the main
                // loop.
                for (int i = 0; i < rbCounts; i++ )
                {
                    idxType[i] = -1;
                }

                int anotherPointRB;
                double rbCount;
                double inBandEmissionDBm;
                double activePwrDbm;
                double inBandLimitDbm;
                double tempPwrMargin;
                float inBandEmission;
                double inBandLimit;
                double maxActivePwrDbm;
                double maxActivePwrDbmLinear;
                double maxActvIqImgPwrDbm;
                double maxActvCarrierPwrDbm;

                anotherPointRB = 0; 
                rbCount = 0.0;
                // Both output segments are sized to rbCounts before the loop writes exactly one
                // entry per RB into each.
                pwrPerRbAvg.Resize(rbCounts);
                pwrMarginPerRbAvg.Resize(rbCounts);
                maxActivePwrDbm = double.NaN;
                maxActivePwrDbmLinear = 0.0;
                for (int rbIdx = 0; rbIdx < rbCounts; rbIdx++)
                {
                    // A zero linear emission gives negative infinity in dB, and that value flows
                    // on into the margin and the per-tag maxima.
                    inBandEmission = inBandEmArray[rbIdx];
                    inBandEmissionDBm = 10.0 * Math.Log10(inBandEmission) + toDbmConstPara;
                    pwrPerRbAvg[rbIdx] = (float)inBandEmissionDBm;

                    inBandLimit = inBandLimitsArray[rbIdx];
                    inBandLimitDbm = 10.0 * Math.Log10(inBandLimit) + toDbmConstPara;

                    // Occupied RBs keep NaN in pwrMarginPerRbAvg; a margin is computed only for
                    // empty RBs.
                    tempPwrMargin = double.NaN;
                    if (activeNumPerRBLayerArray[rbIdx] == 0)
                    {
                        // A positive margin means the emission is under the limit, e.g. a limit of
                        // -20 dBm and an emission of -35 dBm give 15 dB. The strict comparison
                        // keeps the first RB index on ties, and that index is returned as a
                        // double.
                        tempPwrMargin = inBandLimitDbm - inBandEmissionDBm;

                        if (tempMarginInDb > tempPwrMargin)
                        {
                            tempMarginInDb = tempPwrMargin;
                            minPwrMarginIndexAvg = rbIdx;
                        }

                        //Fill in the index tag array.
                        if (idxType[rbIdx] == -1)
                        {
                            idxType[rbIdx] = 0;
                        }

                        // Odd count: the single centre RB, when empty, is tagged as carrier,
                        // replacing any general or image tag.
                        if (rbIdx == midPointRB && isEvenRB == true)
                        {
                            idxType[rbIdx] = 2;   
                        }

                        // Even count: when RB 25 of 50 is reached, it is tagged carrier and so is
                        // RB 24 if that one is empty. This happens only inside RB 25's own empty
                        // branch. If RB 25 is occupied, RB 24 keeps its general or image tag even
                        // when it is empty.
                        if (rbIdx == midPointRB + 1 && isEvenRB == false)
                        {
                            if (activeNumPerRBLayerArray[rbIdx-1] == 0)
                            {
                                idxType[rbIdx - 1] = 2;
                            }
                            idxType[rbIdx] = 2;                   
                        }
                    }
                    else
                    {
                        // This assignment runs for every occupied RB. After the loop the value is
                        // therefore the limit in dB of the last occupied RB in index order, not a
                        // maximum over RBs.
                        if (maxActivePwrDbm != inBandLimitDbm)
                        {
                            maxActivePwrDbm = inBandLimitDbm;
                        }

                        if (maxActivePwrDbmLinear < activeNumPerRBLayerArray[rbIdx])
                        {
                            maxActivePwrDbmLinear = activeNumPerRBLayerArray[rbIdx];
                        }

                        //RB power image must be in pair
                        if (isEvenRB == true)
                        {
                            // Odd-count mirror about the centre RB: with 25 RBs and mid 12, RB 3
                            // maps to RB 21.
                            anotherPointRB = 2 * midPointRB - rbIdx;
                        }
                        else
                        {
                            // Even-count mirror about the gap between the centre pair: with 50 RBs
                            // and mid 24, RB 3 maps to RB 46 (49 − 3).
                            anotherPointRB = 2 * midPointRB + 1 - rbIdx;
                        }
                        // The mirror is tagged as IQ image only when it is empty. This can
                        // overwrite a general tag on a lower-index mirror, and a carrier tag
                        // applied later to the same RB replaces it.
                        if (activeNumPerRBLayerArray[anotherPointRB] == 0)
                        {
                            idxType[anotherPointRB] = 1;
                        }
                        // rbCount counts occupied RBs and is used for the total-power figure after
                        // the loop.
                        rbCount = rbCount + 1.0;
                    }
                    pwrMarginPerRbAvg[rbIdx] = (float)tempPwrMargin;    
                }
                
                // allocatedRbPowerAverage is the limit-derived level of the last occupied RB, or
                // NaN when no RB is occupied.
                allocatedRbPowerAverage = maxActivePwrDbm;        

                // Scales the single-RB level to all occupied RBs, e.g. -10 dBm with 4 occupied RBs
                // gives -10 + 6.02 = -3.98 dBm. With no occupied RB, log10(0) is negative infinity
                // and the NaN level keeps the sum NaN.
                maxActivePwrDbm = allocatedRbPowerAverage + 10.0 * Math.Log10(rbCount);
                // Each maximum starts at negative infinity, so a tag with no RBs gives negative
                // infinity in its result, or NaN when the reference level is NaN.
                maxActvIqImgPwrDbm = double.NegativeInfinity;
                maxActvCarrierPwrDbm = double.NegativeInfinity;
                double inBandPwr = double.NegativeInfinity;
                double gain = 0.0;

                for (int rbIdx = 0; rbIdx < rbCounts; rbIdx++)
                {
                    // Second pass over the dB powers already stored in pwrPerRbAvg, keeping the
                    // largest value for each tag.
                    gain = pwrPerRbAvg[rbIdx];
                    if (idxType[rbIdx] == 0)
                    {
                        if (inBandPwr < gain)
                        {
                            inBandPwr = gain;
                        }
                    }
                    else if (idxType[rbIdx] == 1)
                    {
                        if (maxActvIqImgPwrDbm < gain)
                        {
                            maxActvIqImgPwrDbm = gain;
                        }
                    }
                    else if (idxType[rbIdx] == 2)
                    {
                        if (maxActvCarrierPwrDbm < gain)
                        {
                            maxActvCarrierPwrDbm = gain;
                        }
                    }
                }
                // The general and IQ-image results are taken relative to the single-RB level. The
                // carrier result is taken relative to the total over all occupied RBs.
                inBandEmissionGeneral = inBandPwr - allocatedRbPowerAverage;
                inBandEmissionIqImage = maxActvIqImgPwrDbm - allocatedRbPowerAverage;
                inBandEmissionCarrier = maxActvCarrierPwrDbm - maxActivePwrDbm;
            }
        }

        /// <summary>
        /// Process EqEFreq and SpectrumFlatness average trace results.
        /// </summary>
        /// <param name="eEqPerSlotV"></param>
        /// <param name="eSpectrumFlatnessLimitsV"></param>
        /// <param name="transmissionBW"></param>
        /// <param name="measOffsetInSlots"></param>
        /// <param name="analysisStartSlotIdx"></param>
        /// <param name="marginInDB"></param>
        /// <param name="marginAtSlot"></param>
        /// <param name="marginAtSC"></param>
        /// <returns></returns>
        internal static bool CalcSpectrumFlatnessResult(Managed2DVector eEqPerSlotV,
            ManagedVector eSpectrumFlatnessLimitsV,
            int transmissionBW,
            int measOffsetInSlots,
            int analysisStartSlotIdx,
            out double marginInDB,
            out int marginAtSlot,
            out int marginAtSC)
        {
            // Missing inputs or an empty equalizer vector return false, as a limit failure does.
            // In that case the outputs hold NaN and -999 instead of a measured margin.
            if (eEqPerSlotV == null || eSpectrumFlatnessLimitsV == null || eEqPerSlotV.Length < 1)
            {
                marginInDB = Double.NaN;
                marginAtSlot = -999;
                marginAtSC = -999;
                return false;
            }

            // The limits hold six floats per slot, starting at DataStartIndex. Entry 1 is the
            // first region's limit and entry 2 its end subcarrier; entries 3 and 4 are the same
            // for the second region; entry 5 is the limit for the rest. Entry 0 is not read here.
            // An end value of -1 extends that region to the last subcarrier.
            var limitDataHandle = eSpectrumFlatnessLimitsV.Data as float[];
            
            float[] dataArray = eEqPerSlotV.Data as float[];
            // Length counts complex points, and Data holds interleaved I/Q pairs from
            // DataStartIndex on, so one magnitude is produced per point.
            float[] dataArrayPower = new float[eEqPerSlotV.Length];
            
            var baseIndex = eEqPerSlotV.DataStartIndex;
            for (int i = 0; i < dataArrayPower.Length; i++)
            {
                double iValue = dataArray[baseIndex++];
                double qValue = dataArray[baseIndex++];

                // This is a magnitude, not a power, which is why the margins below use 20·log10.
                dataArrayPower[i] = (float)(Math.Sqrt(iValue * iValue + qValue * qValue));
            }

            // Index 4 gives 600 subcarriers, so 3000 points make 5 slots. Points past the last
            // whole slot are ignored by the integer division.
            var numberOfSubcarr = NumberOfSubcarrier(transmissionBW);
            var numOfRbPerSlot = numberOfSubcarr / 12;
            var numOfSlot = dataArrayPower.Length / numberOfSubcarr;

            var measurementOffset = measOffsetInSlots;
            var startingSlot = analysisStartSlotIdx;
            bool passFlag = true;
            
            // This first pass only decides pass or fail. Any magnitude above its region's limit
            // fails, and the two breaks stop both loops at the first failure.
            for (int k = 0; k < numOfSlot; k++)
            {
                var slotIdx = eSpectrumFlatnessLimitsV.DataStartIndex + 6 * k;
                for (int n = 0; n < numberOfSubcarr; n++)
                {
                    // Region choice per subcarrier n: with entries 2 and 4 set to 100 and 500 and
                    // 600 subcarriers, subcarriers 0–99 use limit 1, 100–499 use limit 3, and
                    // 500–599 use limit 5.
                    if (n < limitDataHandle[slotIdx + 2]
                        || limitDataHandle[slotIdx + 2] == -1f)
                    {
                        if (dataArrayPower[k * numberOfSubcarr + n] > limitDataHandle[slotIdx + 1])
                        {
                            passFlag = false;
                        }
                    }
                    else if (n < limitDataHandle[slotIdx + 4] || limitDataHandle[slotIdx + 4] == -1f)
                    {
                        if (dataArrayPower[k * numberOfSubcarr + n] > limitDataHandle[slotIdx + 3])
                        {
                            passFlag = false;
                        }
                    }
                    else
                    {
                        if (dataArrayPower[k * numberOfSubcarr + n] > limitDataHandle[slotIdx + 5])
                        {
                            passFlag = false;
                        }
                    }
                    if (!passFlag)
                    {
                        break;
                    }
                }
                if (!passFlag)
                {
                    break;
                }
            }

            // Zero also serves as the unset marker for the running extreme in the passes below.
            marginInDB = 0.0d;
            marginAtSC = 0;
            marginAtSlot = 0;
            
            // On a pass, the search keeps the smallest headroom 20·log10(limit/magnitude) over
            // every subcarrier of every slot.
            if (passFlag)  //Find Pass Fail Margin.
            {
                for (int k = 0; k < numOfSlot; k++)
                {
                    var slotIdx = eSpectrumFlatnessLimitsV.DataStartIndex + 6 * k;
                    for (int n = 0; n < numberOfSubcarr; n++)
                    {
                        if (n < limitDataHandle[slotIdx + 2]
                            || limitDataHandle[slotIdx + 2] == -1f)
                        {
                            // A near-zero current margin counts as unset, so the first subcarrier
                            // in the first region seeds the running value. The second and third
                            // regions only compare against the current value.
                            if (Math.Abs(marginInDB) < 1e-14)
                            {
                                marginInDB = 20d * Math.Log10(limitDataHandle[slotIdx + 1] / dataArrayPower[k * numberOfSubcarr + n]);
                                // marginAtSC is measured from the centre: with 600 subcarriers, n
                                // = 0 gives -300 and n = 300 gives 0. marginAtSlot adds the start
                                // slot and offset to the local index, e.g. k 2, start 3 and offset
                                // 1 give 6.
                                marginAtSC = n - numberOfSubcarr / 2;
                                marginAtSlot = k + startingSlot + measurementOffset;
                            }
                            else
                            {
                                if (20d * Math.Log10(limitDataHandle[slotIdx + 1] / dataArrayPower[k * numberOfSubcarr + n]) < marginInDB)
                                {
                                    marginInDB = 20d * Math.Log10(limitDataHandle[slotIdx + 1] / dataArrayPower[k * numberOfSubcarr + n]);
                                    marginAtSC = n - numberOfSubcarr / 2;
                                    marginAtSlot = k + startingSlot + measurementOffset;
                                }
                            }
                        }
                        else if (n < limitDataHandle[slotIdx + 4] || limitDataHandle[slotIdx + 4] == -1f)
                        {
                            if (20d * Math.Log10(limitDataHandle[slotIdx + 3] / dataArrayPower[k * numberOfSubcarr + n]) < marginInDB)
                            {
                                marginInDB = 20d * Math.Log10(limitDataHandle[slotIdx + 3] / dataArrayPower[k * numberOfSubcarr + n]);
                                marginAtSC = n - numberOfSubcarr / 2;
                                marginAtSlot = k + startingSlot + measurementOffset;
                            }
                        }
                        else
                        {
                            if (20d * Math.Log10(limitDataHandle[slotIdx + 5] / dataArrayPower[k * numberOfSubcarr + n]) < marginInDB)
                            {
                                marginInDB = 20d * Math.Log10(limitDataHandle[slotIdx + 5] / dataArrayPower[k * numberOfSubcarr + n]);
                                marginAtSC = n - numberOfSubcarr / 2;
                                marginAtSlot = k + startingSlot + measurementOffset;
                            }
                        }
                    }
                }
                // Negation reports the headroom as a value at or below zero, e.g. a worst
                // magnitude of 0.5 under a limit of 1.0 gives 6.02 dB headroom, reported as -6.02.
                marginInDB = -1.0 * marginInDB;
            }
            else  //Find Pass Fail Margin.
            {
                // On a fail, the search keeps the largest excess 20·log10(magnitude/limit) and
                // leaves it positive, e.g. a magnitude of 2.0 over a limit of 1.0 gives 6.02 dB.
                // All subcarriers are searched again, not only those up to the first failure.
                for (int k = 0; k < numOfSlot; k++)
                {
                    var slotIdx = eSpectrumFlatnessLimitsV.DataStartIndex + 6 * k;
                    for (int n = 0; n < numberOfSubcarr; n++)
                    {
                        if (n < limitDataHandle[slotIdx + 2]
                            || limitDataHandle[slotIdx + 2] == -1f)
                        {
                            if (Math.Abs(marginInDB) < 1e-14)
                            {
                                marginInDB = 20d * Math.Log10(dataArrayPower[k * numberOfSubcarr + n] / limitDataHandle[slotIdx + 1]);
                                marginAtSC = n - numberOfSubcarr / 2;
                                marginAtSlot = k + startingSlot + measurementOffset;
                            }
                            else
                            {
                                if (20d * Math.Log10(dataArrayPower[k * numberOfSubcarr + n] / limitDataHandle[slotIdx + 1]) > marginInDB)
                                {
                                    marginInDB = 20d * Math.Log10(dataArrayPower[k * numberOfSubcarr + n] / limitDataHandle[slotIdx + 1]);
                                    marginAtSC = n - numberOfSubcarr / 2;
                                    marginAtSlot = k + startingSlot + measurementOffset;
                                }
                            }
                        }
                        else if (n < limitDataHandle[slotIdx + 4] || limitDataHandle[slotIdx + 4] == -1f)
                        {
                            if (20d * Math.Log10(dataArrayPower[k * numberOfSubcarr + n] / limitDataHandle[slotIdx + 3]) > marginInDB)
                            {
                                marginInDB = 20d * Math.Log10(dataArrayPower[k * numberOfSubcarr + n] / limitDataHandle[slotIdx + 3]);
                                marginAtSC = n - numberOfSubcarr / 2;
                                marginAtSlot = k + startingSlot + measurementOffset;
                            }
                        }
                        else
                        {
                            if (20d * Math.Log10(dataArrayPower[k * numberOfSubcarr + n] / limitDataHandle[slotIdx + 5]) > marginInDB)
                            {
                                marginInDB = 20d * Math.Log10(dataArrayPower[k * numberOfSubcarr + n] / limitDataHandle[slotIdx + 5]);
                                marginAtSC = n - numberOfSubcarr / 2;
                                marginAtSlot = k + startingSlot + measurementOffset;
                            }
                        }
                    }
                }
            }
            dataArrayPower = null;
            return passFlag;
        }

        /// <summary>
        /// Calculate Spectrum Flatness Ripple Result.
        /// </summary>
        /// <param name="aveEqFreqVector"></param>
        /// <param name="aveRippleVector"></param>
        /// <param name="transmissionBW"></param>
        /// <param name="rippleResults"></param>
        /// <param name="EqFreqResults"></param>
        /// <param name="EqFreqPerSlotAvg"></param>
        /// <returns></returns>
        internal static void CalcSpectrumFlatnessRippleResult(ManagedVector aveEqFreqVector,
            ManagedVector aveRippleVector, 
            int transmissionBW,
            Agilent.Common.MemoryManager.ArraySegmentEx<float> rippleResults,
            Agilent.Common.MemoryManager.ArraySegmentEx<float> EqFreqResults, 
            Agilent.Common.MemoryManager.ArraySegmentEx<float> EqFreqPerSlotAvg)
        {
            // When aveEqFreqVector is null, EqFreqPerSlotAvg is left untouched. Otherwise it is
            // resized to one entry per I/Q pair.
            if (aveEqFreqVector != null)
            {
                float[] aveEqFreqDataArray = (float[])aveEqFreqVector.Data;
                AssertUtil.DebugAssert("LTE-FDD subcarriers out of range", aveEqFreqDataArray.Length / 2 <= BebopLteHandler.MAX_NUMBER_OF_SUBCARRIER_PER_SLOT);
                EqFreqPerSlotAvg.Resize(aveEqFreqDataArray.Length / 2);
                for (int i = 0; i < aveEqFreqDataArray.Length / 2; i++)
                {
                    float iValue = aveEqFreqDataArray[2 * i];
                    float qValue = aveEqFreqDataArray[2 * i + 1];
                    float power = iValue * iValue + qValue * qValue;

                    // This is power in dB from I² + Q², hence 10·log10; a zero pair gives negative
                    // infinity.
                    EqFreqPerSlotAvg[i] = (float)(10.0 * Math.Log10(power));
                }
            }
            float[] rippleResultLocalDataArray;
            float rippleLowerPart = float.NaN;
            float rippleLowerPartLimit = float.NaN;
            float rippleUpperPart = float.NaN;
            float rippleUpperPartLimit = float.NaN;
            float lowerPart = float.NaN;
            float lowerPartLimit = float.NaN;
            float upperPart = float.NaN;
            float upperPartLimit = float.NaN;

            // The pass/fail fields use -1 when there is no data. They keep -1 if the ripple vector
            // is present but empty, while the value fields stay NaN in that case.
            float passFailLowLimitLocal = -1f;
            float passFailHighLimitLocal = -1f;
            float lowerBdryLocalD = -1f;
            float higherBdryLocalD = -1f;
            // get number of subcarriers
            var subcarrNum = NumberOfSubcarrier(transmissionBW);

            if (aveRippleVector != null)
            {
                rippleResultLocalDataArray = (float[])aveRippleVector.Data;
                if (rippleResultLocalDataArray.Length != 0)
                {
                    // Entries 8 to 13 are not read here; the assertion only requires the vector to
                    // reach entry 13.
                    AssertUtil.DebugAssert("LTE-FDD averaged Ripple out of range", aveRippleVector.Length >= 14);
                    // float 0 to 7 order is: ripple lower part, lower pass fail, ripple lower part limit, upper pass fail, ripple upper part, lower boundary pass fail, ripple upper part limit, upper boundary pass fail
                    rippleLowerPart = ConverResultFromBebop(rippleResultLocalDataArray[0]);
                    passFailLowLimitLocal = ConvertPassFailFromBebop(rippleResultLocalDataArray[1]);
                    rippleLowerPartLimit = ConverResultFromBebop(rippleResultLocalDataArray[2]);
                    passFailHighLimitLocal = ConvertPassFailFromBebop(rippleResultLocalDataArray[3]);
                    rippleUpperPart = ConverResultFromBebop(rippleResultLocalDataArray[4]);
                    lowerBdryLocalD = ConvertPassFailFromBebop(rippleResultLocalDataArray[5]);
                    rippleUpperPartLimit = ConverResultFromBebop(rippleResultLocalDataArray[6]);
                    higherBdryLocalD = ConvertPassFailFromBebop(rippleResultLocalDataArray[7]);

                    //float 14 to 17 lower part magnitude,  lower part mag limit, upper part magnitude, upper part mag limit
                    if (aveRippleVector.Length >= 18)
                    {
                        // These four fields are filled only when the vector has at least 18
                        // entries; otherwise they stay NaN. They are converted with 10·log10,
                        // unlike the 20·log10 used for magnitudes in CalcSpectrumFlatnessResult.
                        lowerPart = (float)(10.0 * Math.Log10(rippleResultLocalDataArray[14]));
                        lowerPartLimit = (float)(10.0 * Math.Log10(rippleResultLocalDataArray[15]));
                        upperPart = (float)(10.0 * Math.Log10(rippleResultLocalDataArray[16]));
                        upperPartLimit = (float)(10.0 * Math.Log10(rippleResultLocalDataArray[17]));
                    }
                }
            }
            else
            {
                // -999 reaches the outputs only here, when no ripple vector exists at all. When
                // the same value comes in from the vector data, it has already been turned into
                // NaN.
                rippleLowerPart = -999f;
                rippleLowerPartLimit = -999f;
                rippleUpperPart = -999f;
                rippleUpperPartLimit = -999f;
                lowerPart = -999f;
                lowerPartLimit =-999f;
                upperPart = -999f;
                upperPartLimit = -999f;

                passFailLowLimitLocal = -1f;
                passFailHighLimitLocal = -1f;
                lowerBdryLocalD = -1f;
                higherBdryLocalD = -1f;            
            }
            // set back results
            rippleResults.Resize(8);    // data to HMI
            // rippleResults holds the four ripple values in their own order, followed by the four
            // magnitude fields in dB.
            rippleResults[0] = rippleLowerPart;
            rippleResults[1] = rippleLowerPartLimit;
            rippleResults[2] = rippleUpperPart;
            rippleResults[3] = rippleUpperPartLimit;
            rippleResults[4] = lowerPart;
            rippleResults[5] = lowerPartLimit;
            rippleResults[6] = upperPart;
            rippleResults[7] = upperPartLimit;

            // EqFreqResults alternates flag and value: the flags come from ripple entries 1, 3, 5
            // and 7, each followed by the ripple lower part, lower-part limit, upper part and
            // upper-part limit in turn.
            EqFreqResults.Resize(9);    // data to HMI
            // convert to limit result to overall limit pass fail
            EqFreqResults[0] = passFailLowLimitLocal;
            EqFreqResults[1] = rippleLowerPart;
            EqFreqResults[2] = passFailHighLimitLocal;
            EqFreqResults[3] = rippleLowerPartLimit;
            EqFreqResults[4] = lowerBdryLocalD;
            EqFreqResults[5] = rippleUpperPart;
            EqFreqResults[6] = higherBdryLocalD;
            EqFreqResults[7] = rippleUpperPartLimit;
            // The last entry carries the subcarrier count for the bandwidth index, e.g. 600 for
            // index 4.
            EqFreqResults[8] = (float)subcarrNum;        
            return;
        }

        private static float ConverResultFromBebop(float bebopValue)
        {
            // The float comparison is exact, so only precisely -999 or 999 become NaN. Every other
            // value, NaN included, passes through unchanged.
            if(bebopValue == -999.0f || bebopValue == 999.0f)
            {
                return float.NaN;
            }
            return bebopValue;
        }

        private static float ConvertPassFailFromBebop(float bebopValue)
        {
            // 1 becomes 0, 0 becomes -1, and any other input, NaN included, becomes 1, so the
            // initial -1 is always overwritten.
            float inBandEmissionPassFail = -1f;
            if (bebopValue == 1f)
            {
                inBandEmissionPassFail = 0f;
            }
            else if (bebopValue == 0f)
            {
                inBandEmissionPassFail = -1f;
            }
            else
            {
                inBandEmissionPassFail = 1f;
            }
            return inBandEmissionPassFail;
        }

        private static int NumberOfSubcarrier(int transmissionBWIndex)
        {
            // Any index outside 1..6, 12 and 48 falls back to the maximum RB count, as in
            // NumberOfRB.
            int numOfRb = MAX_NUMBER_OF_RB_PER_SLOT;
            switch (transmissionBWIndex)
            {
                case 1:        //1.4m
                    numOfRb = 6;
                    break;
                case 2:        //3
                    numOfRb = 15;
                    break;
                case 3:        //5
                    numOfRb = 25;
                    break;
                case 4:        //10
                    numOfRb = 50;
                    break;
                case 5:        //15
                    numOfRb = 75;
                    break;
                case 6:        //20
                    numOfRb = MAX_NUMBER_OF_RB_PER_SLOT;
                    break;
                case 12:       //Special 2MHz
                    numOfRb = 12;
                    break;
                case 48:       //Special 8MHz
                    numOfRb = 48;
                    break;
            }
            // Twelve subcarriers per RB, e.g. index 3 gives 25 × 12 = 300.
            return numOfRb * 12;
        }

        private static int NumberOfRB(int transmissionBWIndex)
        {
            // Same table as NumberOfSubcarrier without the ×12. Indices outside 1–6, 12 and 48
            // return MAX_NUMBER_OF_RB_PER_SLOT.
            int numOfRb = MAX_NUMBER_OF_RB_PER_SLOT;
            switch (transmissionBWIndex)
            {
                case 1:        //1.4m
                    numOfRb = 6;
                    break;
                case 2:        //3
                    numOfRb = 15;
                    break;
                case 3:        //5
                    numOfRb = 25;
                    break;
                case 4:        //10
                    numOfRb = 50;
                    break;
                case 5:        //15
                    numOfRb = 75;
                    break;
                case 6:        //20
                    numOfRb = MAX_NUMBER_OF_RB_PER_SLOT;
                    break;
                case 12:       //Special 2MHz
                    numOfRb = 12;
                    break;
                case 48:       //Special 8MHz
                    numOfRb = 48;
                    break;
            }
            return numOfRb;
        }

        private static bool IsUlInactive(int chanType)
        {
            // True for 20, 22 and 32, and for every value above 301; 301 itself and all other
            // values give false.
            bool isUlInactive = false;
            switch(chanType)
            {
                case 20:
                case 22:
                case 32:
                    isUlInactive = true;
                    break;
                default:
                    if (chanType > 301)
                    {
                        isUlInactive = true;
                    }
                    break;
            }
            return isUlInactive;
        }
        #endregion

        #region Private Data Handler Methods

        private void CopyParamData(string key)
        {
            // Both the m_Variables entry and the snapshot entry under key must already hold float
            // arrays. A key missing from the snapshot Hashtable yields null, which fails at the
            // Length read.
            float[] paramDataHandle = (float[])m_Variables[key].Value;
            float[] snapshotParamDataHandle = (float[])m_parameterDataSnapshot[key];
            // The snapshot array is reused and overwritten in place when the lengths match. It is
            // replaced by a new array of the right size only when the length changes.
            if (paramDataHandle.Length != snapshotParamDataHandle.Length)
            {
                snapshotParamDataHandle = new float[paramDataHandle.Length];
                m_parameterDataSnapshot[key] = snapshotParamDataHandle;
            }
            Array.Copy(paramDataHandle, snapshotParamDataHandle, paramDataHandle.Length);
        }

        private void SetManagedVector(Hashtable table, string name, bool createVectorIfNotExist = true)
        {
            // lenMismatch stays true only when no non-null entry exists under name; a length
            // difference in an existing vector is handled in place below.
            bool lenMismatch = true;
            //Try to get the same size vector then set directly
            if (table.ContainsKey(name) && table[name] != null)
            {
                lenMismatch = false;
                // An existing ManagedVector is refilled rather than replaced, so anything holding
                // that vector object sees the new data. Its buffer is reallocated only when the
                // length differs.
                if (table[name].GetType() == typeof(ManagedVector))
                {
                    ManagedVector vec = (ManagedVector)table[name];
                    float[] dataPoints = (float[])m_Variables[name].Value;
                    if (vec.Length != dataPoints.Length)   //sizes don't match, need new array
                    {
                        vec.Data = new float[dataPoints.Length];
                        vec.Length = dataPoints.Length;
                    }
                    Array.Copy(dataPoints, (float[])vec.Data, dataPoints.Length);
                    // DataStartIndex is reset because the copied data always begins at element 0.
                    vec.DataStartIndex = 0;
                }
                else if (table[name].GetType() == m_Variables[name].Value.GetType())    //non managedvector type
                {
                    // Any other entry is replaced by the variable's value, but only when the
                    // runtime types match exactly. On a mismatch the entry stays as it was and,
                    // because lenMismatch is false, no vector is created either.
                    table[name] = m_Variables[name].Value;
                }

            }

            //No same size vector, set with new vector
            if (lenMismatch && createVectorIfNotExist)
            {
                // A missing or null entry gets a new vector holding a copy of the data. When
                // createVectorIfNotExist is false, the table is left as it was.
                ManagedVector managedVec = new ManagedVector();
                float[] dataPoints = (float[])m_Variables[name].Value;
                managedVec.Data = new float[dataPoints.Length];
                managedVec.Length = dataPoints.Length;
                Array.Copy(dataPoints, (float[])managedVec.Data, dataPoints.Length);
                managedVec.DataStartIndex = 0;
                table[name] = managedVec;
            }
        }
        private void SetManagedVector(Hashtable table, string nameSrc, string nameDest, bool createVectorIfNotExist)
        {
            // Works like the single-name overload, but reads m_Variables[nameSrc] and writes
            // table[nameDest]; here createVectorIfNotExist has no default.
            bool lenMismatch = true;

            //Try to get the same size vector then set directly
            if (table.ContainsKey(nameDest) && table[nameDest] != null)
            {
                lenMismatch = false;
                if (table[nameDest].GetType() == typeof(ManagedVector))
                {
                    ManagedVector vec = (ManagedVector)table[nameDest];
                    float[] dataPoints = (float[])m_Variables[nameSrc].Value;
                    if (vec.Length != dataPoints.Length)   //sizes don't match, need new array
                    {
                        vec.Data = new float[dataPoints.Length];
                        vec.Length = dataPoints.Length;
                    }
                    Array.Copy(dataPoints, (float[])vec.Data, dataPoints.Length);
                    vec.DataStartIndex = 0;
                }
                else if (table[nameDest].GetType() == m_Variables[nameSrc].Value.GetType())    //non managedvector type
                {
                    // The type match is checked between the destination entry and the source
                    // variable's value, so renamed copies follow the same exact-type rule.
                    table[nameDest] = m_Variables[nameSrc].Value;
                }
            }

            //No same size vector, set with new vector
            if (lenMismatch && createVectorIfNotExist)
            {
                ManagedVector managedVec = new ManagedVector();
                float[] dataPoints = (float[])m_Variables[nameSrc].Value;
                managedVec.Data = new float[dataPoints.Length];
                managedVec.Length = dataPoints.Length;
                Array.Copy(dataPoints, (float[])managedVec.Data, dataPoints.Length);
                managedVec.DataStartIndex = 0;
                table[nameDest] = managedVec;
            }
        }

        private void AddManagedVectorIfNotExist(Hashtable table, string name)
        {
            // An empty vector is added only for an absent key. A key already present, even one
            // holding null, is left unchanged.
            if (!table.ContainsKey(name))
            {
                ManagedVector managedVec = new ManagedVector();
                managedVec.Data = new float[0];
                managedVec.Length = 0;
                table[name] = managedVec;
            }
        }
        private void RemoveEntryIfExist(Hashtable table, string name)
        {
            // Removes the entry under name when the key is present; other entries are unaffected.
            if (table.ContainsKey(name))
            {
                table.Remove(name);
            }
        }

        public static void ReadVectorData(string pathAndName, float[] vectorData)
        {
            // Tokens are split on spaces, tabs, line breaks and commas, with empty tokens dropped.
            // They are stored in file order starting at index 0, so the array must hold at least
            // as many entries as there are tokens. Entries past the last token keep their earlier
            // values.
            StreamReader hFile = new StreamReader(pathAndName);
            char[] separator = new char[] { ' ', '\t', '\r', '\n', ',' };
            int idx = 0;
            string line;
            while ((line = hFile.ReadLine()) != null)
            {
                string[] dataArray = line.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                foreach (string item in dataArray)
                {
                    // Each token is parsed with float.Parse using the current culture's number
                    // format; a token it cannot read throws and stops the fill part-way.
                    vectorData[idx++] = float.Parse(item);
                }
            }
            hFile.Close();
        }
        public static void ReadVectorData(string pathAndName, double[] vectorData)
        {
            // Reads with the same tokenizing and ordering rules as the float overload, but parses
            // each token with double.Parse.
            StreamReader hFile = new StreamReader(pathAndName);
            char[] separator = new char[] { ' ', '\t', '\r', '\n', ',' };
            int idx = 0;
            string line;
            while ((line = hFile.ReadLine()) != null)
            {
                string[] dataArray = line.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                foreach (string item in dataArray)
                {
                    vectorData[idx++] = double.Parse(item);
                }
            }
            hFile.Close();
        }
        #endregion



        #region Result Access Properties

        [System.ComponentModel.CategoryAttribute("DataValid")]
        public bool BebopNoError
        {
            get
            {
                // Read-only view of m_noError; the Category attribute places it under DataValid in
                // a property grid.
                return m_noError;
            }
        }

        #endregion

        #region Input Access Properties

        /// <summary>
        /// Each property from here on maps to one m_Variables entry under a fixed key string,
        /// casting the stored value on get and storing the given value on set with no range check.
        /// The shared category groups them under one heading in a property grid.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public double FofdmSmpFreq
        {
            get
            {
                return ((double)m_Variables["fofdmSmpFreq"].Value);
            }
            set
            {
                m_Variables["fofdmSmpFreq"].Value = value;
            }
        }

        /// <summary>
        /// When this value serves as the bandwidth index for NumberOfRB or NumberOfSubcarrier,
        /// values outside 1–6, 12 and 48 fall back to the maximum RB count.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteTransmissionBW
        {
            get
            {
                return ((int)m_Variables["lteTransmissionBW"].Value);
            }
            set
            {
                m_Variables["lteTransmissionBW"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteLinkDirection
        {
            get
            {
                return ((int)m_Variables["lteLinkDirection"].Value);
            }
            set
            {
                m_Variables["lteLinkDirection"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteCpLengthMode
        {
            get
            {
                return ((int)m_Variables["lteCpLengthMode"].Value);
            }
            set
            {
                m_Variables["lteCpLengthMode"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteUseSecondFrameAlloc
        {
            get
            {
                return ((bool)m_Variables["lteUseSecondFrameAlloc"].Value);
            }
            set
            {
                m_Variables["lteUseSecondFrameAlloc"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteTDDLinkAllocation
        {
            get
            {
                return ((int)m_Variables["lteTDDLinkAllocation"].Value);
            }
            set
            {
                m_Variables["lteTDDLinkAllocation"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteTDDSpeSubframe
        {
            get
            {
                return ((int)m_Variables["lteTDDSpeSubframe"].Value);
            }
            set
            {
                m_Variables["lteTDDSpeSubframe"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteCellIdMode
        {
            get
            {
                return ((int)m_Variables["lteCellIdMode"].Value);
            }
            set
            {
                m_Variables["lteCellIdMode"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteCellId
        {
            get
            {
                return ((int)m_Variables["lteCellId"].Value);
            }
            set
            {
                m_Variables["lteCellId"].Value = value;
            }
        }

        /// <summary>
        /// The minimum and maximum are stored under separate keys and set independently; neither
        /// setter compares one with the other.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteRaRntiRangeMinVal
        {
            get
            {
                return ((int)m_Variables["lteRaRntiRangeMinVal"].Value);
            }
            set
            {
                m_Variables["lteRaRntiRangeMinVal"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteRaRntiRangeMaxVal
        {
            get
            {
                return ((int)m_Variables["lteRaRntiRangeMaxVal"].Value);
            }
            set
            {
                m_Variables["lteRaRntiRangeMaxVal"].Value = value;
            }
        }


        /// <summary>
        /// Stored under separate keys, like LteRaRntiRangeMinVal and LteRaRntiRangeMaxVal, with the
        /// same independent setters.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteTpcRntiRangeMinVal
        {
            get
            {
                return ((int)m_Variables["lteTpcRntiRangeMinVal"].Value);
            }
            set
            {
                m_Variables["lteTpcRntiRangeMinVal"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteTpcRntiRangeMaxVal
        {
            get
            {
                return ((int)m_Variables["lteTpcRntiRangeMaxVal"].Value);
            }
            set
            {
                m_Variables["lteTpcRntiRangeMaxVal"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LtePilotPRS
        {
            get
            {
                return ((int)m_Variables["ltePilotPRS"].Value);
            }
            set
            {
                m_Variables["ltePilotPRS"].Value = value;
            }
        }






        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteSyncSigAntennaPort
        {
            get
            {
                return ((int)m_Variables["lteSyncSigAntennaPort"].Value);
            }
            set
            {
                m_Variables["lteSyncSigAntennaPort"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public double LteDLRSScaleFactor
        {
            get
            {
                return ((double)m_Variables["lteDLRSScaleFactor"].Value);
            }
            set
            {
                m_Variables["lteDLRSScaleFactor"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public double LtePSCHScaleFactor
        {
            get
            {
                return ((double)m_Variables["ltePSCHScaleFactor"].Value);
            }
            set
            {
                m_Variables["ltePSCHScaleFactor"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public double LteSSCHScaleFactor
        {
            get
            {
                return ((double)m_Variables["lteSSCHScaleFactor"].Value);
            }
            set
            {
                m_Variables["lteSSCHScaleFactor"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public double LtePBCHScaleFactor
        {
            get
            {
                return ((double)m_Variables["ltePBCHScaleFactor"].Value);
            }
            set
            {
                m_Variables["ltePBCHScaleFactor"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public double LtePCFICHScaleFactor
        {
            get
            {
                return ((double)m_Variables["ltePCFICHScaleFactor"].Value);
            }
            set
            {
                m_Variables["ltePCFICHScaleFactor"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public double LtePHICHScaleFactor
        {
            get
            {
                return ((double)m_Variables["ltePHICHScaleFactor"].Value);
            }
            set
            {
                m_Variables["ltePHICHScaleFactor"].Value = value;
            }
        }

        /// <summary>
        /// Stored under its own key, so setting it leaves LtePHICHScaleFactor unchanged, and the
        /// reverse holds too.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public double LtePHICHScaleFactorIncr
        {
            get
            {
                return ((double)m_Variables["ltePHICHScaleFactorIncr"].Value);
            }
            set
            {
                m_Variables["ltePHICHScaleFactorIncr"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public double LtePDCCHScaleFactor
        {
            get
            {
                return ((double)m_Variables["ltePDCCHScaleFactor"].Value);
            }
            set
            {
                m_Variables["ltePDCCHScaleFactor"].Value = value;
            }
        }
        /// <summary>
        /// Stored under its own key, independent of LtePDCCHScaleFactor.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public double LtePDCCHScaleFactorIncr
        {
            get
            {
                return ((double)m_Variables["ltePDCCHScaleFactorIncr"].Value);
            }
            set
            {
                m_Variables["ltePDCCHScaleFactorIncr"].Value = value;
            }
        }

	
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteUseAntenna
        {
            get
            {
                return ((bool)m_Variables["lteUseAntenna"].Value);
            }
            set
            {
                m_Variables["lteUseAntenna"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteIncludeInactivePaths
        {
            get
            {
                return ((bool)m_Variables["lteIncludeInactivePaths"].Value);
            }
            set
            {
                m_Variables["lteIncludeInactivePaths"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteULHalfSubcarShift
        {
            get
            {
                return ((bool)m_Variables["lteULHalfSubcarShift"].Value);
            }
            set
            {
                m_Variables["lteULHalfSubcarShift"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteEqTrainingMovingAvg
        {
            get
            {
                return ((bool)m_Variables["lteEqTrainingMovingAvg"].Value);
            }
            set
            {
                m_Variables["lteEqTrainingMovingAvg"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteNormalizeEqChanFreqResp
        {
            get
            {
                return ((bool)m_Variables["lteNormalizeEqChanFreqResp"].Value);
            }
            set
            {
                m_Variables["lteNormalizeEqChanFreqResp"].Value = value;
            }
        }
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteMeasIntInSlots
        {
            get
            {
                return ((int)m_Variables["lteMeasIntInSlots"].Value);
            }
            set
            {
                m_Variables["lteMeasIntInSlots"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteMeasIntInSymbols
        {
            get
            {
                return ((int)m_Variables["lteMeasIntInSymbols"].Value);
            }
            set
            {
                m_Variables["lteMeasIntInSymbols"].Value = value;
            }
        }

        /// <summary>
        /// If passed as measOffsetInSlots to CalcSpectrumFlatnessResult, this value shifts every
        /// reported marginAtSlot by its own amount.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteMeasOffsetInSlots
        {
            get
            {
                return ((int)m_Variables["lteMeasOffsetInSlots"].Value);
            }
            set
            {
                m_Variables["lteMeasOffsetInSlots"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteMeasOffsetInSymbols
        {
            get
            {
                return ((int)m_Variables["lteMeasOffsetInSymbols"].Value);
            }
            set
            {
                m_Variables["lteMeasOffsetInSymbols"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteAnalysisBoundary
        {
            get
            {
                return ((int)m_Variables["lteAnalysisBoundary"].Value);
            }
            set
            {
                m_Variables["lteAnalysisBoundary"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int FofdmEqTraining
        {
            get
            {
                return ((int)m_Variables["fofdmEqTraining"].Value);
            }
            set
            {
                m_Variables["fofdmEqTraining"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteEqMethod
        {
            get
            {
                return ((int)m_Variables["lteEqMethod"].Value);
            }
            set
            {
                m_Variables["lteEqMethod"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteSymTimeAdjMode
        {
            get
            {
                return ((int)m_Variables["lteSymTimeAdjMode"].Value);
            }
            set
            {
                m_Variables["lteSymTimeAdjMode"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LtePhichDurationMode
        {
            get
            {
                return ((int)m_Variables["ltePhichDurationMode"].Value);
            }
            set
            {
                m_Variables["ltePhichDurationMode"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LtePhichAlloc
        {
            get
            {
                return ((int)m_Variables["ltePhichAlloc"].Value);
            }
            set
            {
                m_Variables["ltePhichAlloc"].Value = value;
            }
        }


        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LtePhichMiDefinition
        {
            get
            {
                return ((int)m_Variables["ltePhichMiDefinition"].Value);
            }
            set
            {
                m_Variables["ltePhichMiDefinition"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LtepowerBoostRoundingFlag
        {
            get
            {
                return ((bool)m_Variables["ltepowerBoostRoundingFlag"].Value);
            }
            set
            {
                m_Variables["ltepowerBoostRoundingFlag"].Value = value;
            }
        }

        #endregion
    }
    #endregion
}
