/*
 * Helper members of the OFDMA EVM handler that turn zone, FFT size and AMC settings into bin
 * ranges and bin counts, map OPUSC index values to cell IDs and segments, and move Bebop results
 * into the handler's variables. ApplyBebopResultTable rebuilds m_BebopResultTable through
 * ExtractResultObject and only then hands it to m_Variables, while PutBebopVectorIntoVariable
 * writes one float vector straight into a variable. ResizeBebopParameterArrays keeps each burst
 * and pair parameter array the same length as its managed vector, so both can be refilled together
 * after it reports a change.
 */
using System;
using System.Collections;
using System.Linq;
using Agilent.Common.MemoryManager;
using Agilent.SA.BackusDsp;
using Agilent.SA.Types;
using Bebop;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Wraps the call to Bebop.
    /// </summary>
    public partial class BebopOfdmaEvmHandler : BebopHandlerBase
    {
        /// <summary>
        /// Gets the minimum and maximum bin index for the given FFT size and downlink zone.
        /// </summary>
        /// <param name="nMin">out variable for minimum number.</param>
        /// <param name="nMax">out variable for maximum number.</param>
        /// <param name="eFft">FFT enum.</param>
        /// <param name="eDlZone">DL zone enum.</param>
        private void GetMinMaxBin(out int nMin, out int nMax, WiMaxVsaOFDMAFftSize eFft, WiMaxVsaOFDMADownlinkZoneType eDlZone)
        {
            // Holds the bin count chosen from the zone and FFT size; the symmetric index range is
            // derived from it after the switch.
            int nBin = 0;

            switch (eDlZone)
            {
                // AMC and OFUSC downlink zones share one set of counts. Any FFT size other than
                // 128, 512 or 2048 takes each inner default.
                case WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypeAMC:
                case WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypeOFUSC:

                    switch (eFft)
                    {
                        case WiMaxVsaOFDMAFftSize.vsaOFDMAFftSize128:
                            nBin = 109;
                            break;
                        case WiMaxVsaOFDMAFftSize.vsaOFDMAFftSize512:
                            nBin = 433;
                            break;
                        case WiMaxVsaOFDMAFftSize.vsaOFDMAFftSize2048:
                            nBin = 1729;
                            break;
                        default:
                            nBin = 865;
                            break;
                    }
                    break;
                // FUSC has its own counts.
                case WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypeFUSC:

                    switch (eFft)
                    {
                        case WiMaxVsaOFDMAFftSize.vsaOFDMAFftSize128:
                            nBin = 107;
                            break;
                        case WiMaxVsaOFDMAFftSize.vsaOFDMAFftSize512:
                            nBin = 427;
                            break;
                        case WiMaxVsaOFDMAFftSize.vsaOFDMAFftSize2048:
                            nBin = 1703;
                            break;
                        default:
                            nBin = 851;
                            break;
                    }
                    break;
                // PUSC and any unlisted downlink zone share this set.
                case WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypePUSC:
                default:

                    switch (eFft)
                    {
                        case WiMaxVsaOFDMAFftSize.vsaOFDMAFftSize128:
                            nBin = 85;
                            break;
                        case WiMaxVsaOFDMAFftSize.vsaOFDMAFftSize512:
                            nBin = 421;
                            break;
                        case WiMaxVsaOFDMAFftSize.vsaOFDMAFftSize2048:
                            nBin = 1681;
                            break;
                        default:
                            nBin = 841;
                            break;
                    }
                    break;
            }

            // An odd count splits evenly around bin zero. For example, 433 gives nMin = -(432)/2 =
            // -216 and nMax = 216, which is 433 indices including zero.
            if ((nBin % 2) == 1)
            {
                nMin = -(nBin - 1) / 2;
                nMax = (nBin - 1) / 2;
            }
            else
            {
                nMin = -(nBin / 2 + 1);
                nMax = nBin / 2;
            }
        }

        /// <summary>
        /// Gets the minimum and maximum bin index for the given FFT size and uplink zone.
        /// </summary>
        /// <param name="nMin">out variable for minimum number.</param>
        /// <param name="nMax">out variable for maximum number.</param>
        /// <param name="eFft">FFT enum.</param>
        /// <param name="eUlZone">UL zone enum.</param>
        private void GetMinMaxBin(out int nMin, out int nMax, WiMaxVsaOFDMAFftSize eFft, WiMaxVsaOFDMAUplinkZoneType eUlZone)
        {
            int nBin = 0;

            // Uplink AMC and any unlisted uplink zone use the first set of counts. PUSC and OPUSC
            // use the second set, which matches the downlink AMC/OFUSC values.
            switch (eUlZone)
            {
                case WiMaxVsaOFDMAUplinkZoneType.vsaOFDMAUplinkZoneTypeAMC:
                default:
                    {
                        switch (eFft)
                        {
                            case WiMaxVsaOFDMAFftSize.vsaOFDMAFftSize128:
                                nBin = 97;
                                break;
                            case WiMaxVsaOFDMAFftSize.vsaOFDMAFftSize512:
                                nBin = 409;
                                break;
                            case WiMaxVsaOFDMAFftSize.vsaOFDMAFftSize2048:
                                nBin = 1681;
                                break;
                            default:
                                nBin = 841;
                                break;
                        }
                        break;
                    }
                case WiMaxVsaOFDMAUplinkZoneType.vsaOFDMAUplinkZoneTypePUSC:
                case WiMaxVsaOFDMAUplinkZoneType.vsaOFDMAUplinkZoneTypeOPUSC:

                    switch (eFft)
                    {
                        case WiMaxVsaOFDMAFftSize.vsaOFDMAFftSize128:
                            nBin = 109;
                            break;
                        case WiMaxVsaOFDMAFftSize.vsaOFDMAFftSize512:
                            nBin = 433;
                            break;
                        case WiMaxVsaOFDMAFftSize.vsaOFDMAFftSize2048:
                            nBin = 1729;
                            break;
                        default:
                            nBin = 865;
                            break;
                    }
                    break;
            }

            // Same range rule as the downlink overload. For example, 97 bins for a 128 FFT in AMC
            // gives -48 to 48.
            if ((nBin % 2) == 1)
            {
                nMin = -(nBin - 1) / 2;
                nMax = (nBin - 1) / 2;
            }
            else
            {
                nMin = -(nBin / 2 + 1);
                nMax = nBin / 2;
            }
        }

        /// <summary>
        /// Maps an AMC type to a bin count per subchannel. Type2_3 and any unlisted type give 2.
        /// </summary>
        private int GetAmcBinsPerSubch(WiMaxVsaOFDMAAmcType eAmc)
        {
            int nBins = 0;

            switch (eAmc)
            {
                case WiMaxVsaOFDMAAmcType.Type4_2:
                    nBins = 4;
                    break;
                case WiMaxVsaOFDMAAmcType.Type1_6:
                    nBins = 1;
                    break;
                case WiMaxVsaOFDMAAmcType.Type3_2:
                    nBins = 3;
                    break;
                case WiMaxVsaOFDMAAmcType.Type2_3:
                default:
                    nBins = 2;
                    break;
            }
            return nBins;
        }

        /// <summary>
        /// for OFDMA(OPUSC), returns the cell id of the index.
        /// </summary>
        /// <param name="pIndex">Modulation type index.</param>
        /// <returns>the index modulo the maximum burst number.</returns>
        public static int GetIdCell(int pIndex)
        {
            // C# % keeps the sign of the dividend, so a negative index yields a zero or negative
            // cell ID.
            return (pIndex % MaxBurstNumber);
        }

        /// <summary>
        /// for OFDMA(OPUSC), returns the segment of the index.
        /// </summary>
        /// <param name="pIndex">Modulation type index.</param>
        /// <returns>the segment number.</returns>
        public static int GetSegment(int pIndex)
        {
            // Indices below 3 * MaxBurstNumber map to a segment by whole blocks of MaxBurstNumber.
            // Index values at or past that limit cycle 0, 1, 2 by their offset from 96.
            int nSegment = 0;

            // first 96 indices
            if (pIndex < (3 * MaxBurstNumber))
            {
                nSegment = pIndex / MaxBurstNumber;
            }
            else
            {
                // For example, 100 gives (100 - 96) % 3 = 1 when it lies past the block range.
                nSegment = (pIndex - 96) % 3;
            }
            return nSegment;
        }

        /// <summary>
        /// Puts bebop singleton vector into the corresponding variables.
        /// </summary>
        /// <param name="key">string key.</param>
        /// <param name="bebopResults">Hashtable of the bebop results.</param>
        private void PutBebopVectorIntoVariable(string key, Hashtable bebopResults)
        {
            // Only a ManagedVector whose Data is a float[] is copied. A missing key (the null
            // lookup fails the type test), a non-vector value, or any other Data type such as
            // double[] or ArraySegmentEx<float> leaves the variable holding an empty float array.
            if (bebopResults[key] is ManagedVector)
            {
                var data = ((ManagedVector)bebopResults[key]).Data;
                if (data is float[])
                {
                    m_Variables[key].Value = ((ManagedVector)bebopResults[key]).Data;
                }
                else
                {
                    m_Variables[key].Value = new float[0];
                }
            }
            else
            {
                // Default for single value
                m_Variables[key].Value = new float[0];
            }
        }

        /// <summary>
        /// Applies a new result table to the variable collection for bebop variables.
        /// </summary>
        /// <param name="bebopResults">hash table of the results from Bebop.</param>
        private void ApplyBebopResultTable(Hashtable bebopResults)
        {
            // Initializes the result table
            if (m_BebopResultTable == null)
            {
                // The table is created once and then reused. It must be emptied first because
                // ExtractResultObject uses Hashtable.Add, which throws on a key that is already
                // present.
                m_BebopResultTable = new Hashtable();
            }
            else
            {
                m_BebopResultTable.Clear();
            }

            //ArraySegmentEx<T>, bool[], double[] to results
            foreach (string key in bebopResults.Keys)
            {
                object objResult = bebopResults[key];
                // Each key is converted independently. A key whose value has an unsupported Data
                // type adds nothing, so it is simply absent from the new table.
                ExtractResultObject(objResult, key);
            }
            // Assigned only after every key is extracted, so the variables see the complete new
            // table.
            m_Variables.Table = m_BebopResultTable;
        }

        /// <summary>
        /// Extract the object result for comparison.
        /// </summary>
        /// <param name="target">Target object.</param>
        /// <param name="key">String key.</param>
        private void ExtractResultObject(object target, string key)
        {
            // ManagedVector entries keep float[], double[] or ArraySegmentEx<float> data. Any
            // other Data type is skipped.
            if (target is ManagedVector)
            {
                var data = ((ManagedVector)target).Data;
                if (data is float[] || data is double[])
                {
                    m_BebopResultTable.Add(key, ((ManagedVector)target).Data);
                }
                else if (data is ArraySegmentEx<float>)
                {
                    m_BebopResultTable.Add(key, (ArraySegmentEx<float>)((ManagedVector)target).Data);
                }
            }
            else if (target is ManagedBitVector)
            {
                // ManagedBitVector entries keep bool[], int[] or ArraySegmentEx<bool> data. Any
                // other Data type is skipped.
                var data = ((ManagedBitVector)target).Data;
                if (data is bool[] || data is int[])
                {
                    m_BebopResultTable.Add(key, ((ManagedBitVector)target).Data);
                }
                else if (data is ArraySegmentEx<bool>)
                {
                    m_BebopResultTable.Add(key, ((ManagedBitVector)target).Data);
                }
            }
            else if (target is Array)
            {
                // For an array result only element 0 is unwrapped, recursively and under the same
                // key, so later elements are dropped. An empty array makes GetValue(0) throw
                // IndexOutOfRangeException.
                var array = target as Array;
                ExtractResultObject(array.GetValue(0), key);
            }
            else
            {
                // Scalars and any other object, including null, are stored as they are; Hashtable
                // accepts null values.
                m_BebopResultTable.Add(key, target);
            }
        }

        #region Bebop Result table getter functions for type casting

        /// <summary>
        /// Converts a boxed result to double. A null or non-double value (for example, a boxed
        /// float or int) and NaN both become Double.Epsilon, the smallest positive double rather
        /// than zero. Infinities pass through unchanged.
        /// </summary>
        private double GetBebopResultDouble(object obj)
        {
            if ((!(obj is double)))
                return Double.Epsilon;

            var value = (double)obj;

            if (double.IsNaN(value))
                value = Double.Epsilon;

            return value;
        }
        #endregion

        // Create a single vector with a float value of 0
        private void InitializeManagedVector(ManagedVector mVec)
        {
            // A new float[1] holds a single 0.0 element.
            mVec.Data = new float[1];
            mVec.Type = "Real";
        }

        // Create a vector out of the array segment
        private void InitializeManagedVector(ManagedVector mVec, ArraySegmentEx<float> arraySegment)
        {
            // Data refers to the given segment rather than a copy made here.
            mVec.Data = arraySegment;
            mVec.Type = "Real";
        }

        // Resize the burst parameter arrays and vectors, returns true if any was resized
        private bool ResizeBebopParameterArrays(int nBurstCount, int nPairCount)
        {
            // Set when any array is resized. Type is reassigned to "Real" on every call whether or
            // not that vector's length changes.
            bool bResized= false;

            m_vBLen.Type = "Real";
            // A vector's Length is updated only together with its array, so a vector whose length
            // already differs while its array matches is left as it is.
            if (m_LenArray.Length != nBurstCount)
            {
                m_LenArray.Resize(nBurstCount);
                m_vBLen.Length = nBurstCount;
                bResized = true;
            }
            m_vBBoosting.Type = "Real";
            if (m_BoostingArray.Length != nBurstCount)
            {
                m_BoostingArray.Resize(nBurstCount);
                m_vBBoosting.Length = nBurstCount;
                bResized = true;
            }

            m_vBModFmt.Type = "Real";
            if (m_ModFmtArray.Length != nBurstCount)
            {
                m_ModFmtArray.Resize(nBurstCount);
                m_vBModFmt.Length = nBurstCount;
                bResized = true;
            }

            m_vBSym.Type = "Real";
            // The symbol and subchannel arrays follow nPairCount; the six other arrays follow
            // nBurstCount. For example, arrays of length 2 with nBurstCount 3 and nPairCount 5 are
            // all resized and the method returns true.
            if (m_SymArray.Length != nPairCount)
            {
                m_SymArray.Resize(nPairCount);
                m_vBSym.Length = nPairCount;
                bResized = true;
            }

            m_vBSubch.Type = "Real";
            if (m_SubchArray.Length != nPairCount)
            {
                m_SubchArray.Resize(nPairCount);
                m_vBSubch.Length = nPairCount;
                bResized = true;
            }

            m_vBType.Type = "Real";
            if (m_TypeArray.Length != nBurstCount)
            {
                m_TypeArray.Resize(nBurstCount);
                m_vBType.Length = nBurstCount;
                bResized = true;
            }
            m_vBStcMode.Type = "Real";
            if (m_UlStcModeArray.Length != nBurstCount)
            {
                m_UlStcModeArray.Resize(nBurstCount);
                m_vBStcMode.Length = nBurstCount;
                bResized = true;
            }

            m_vBPilotPattern.Type = "Real";
            if (m_UlPilotPatternArray.Length != nBurstCount)
            {
                m_UlPilotPatternArray.Resize(nBurstCount);
                m_vBPilotPattern.Length = nBurstCount;
                bResized = true;
            }

            return bResized;
        }

        /// <summary>
        /// Returns a managed vector from the array segment.
        /// </summary>
        /// <param name="array">array segment to save the result into.</param>
        /// <returns>result vector.</returns>
        private ManagedVector CreateResultVector(ArraySegmentEx<float> array)
        {
            // Unlike InitializeManagedVector, this leaves Type at whatever a new ManagedVector
            // holds.
            ManagedVector result = new ManagedVector();
            result.Data = array;
            return result;
        }

        /// <summary>
        /// Returns a managed bit vector from the boolean array segment.
        /// </summary>
        /// <param name="array">array segment to save the result into.</param>
        /// <returns>result bit vector.</returns>
        private ManagedBitVector CreateResultBitVector(ArraySegmentEx<bool> array)
        {
            // The bit vector wraps the segment directly; no Type is set.
            ManagedBitVector result = new ManagedBitVector();
            result.Data = array;
            return result;
        }
    }
}
