/*
 * Keeps a per-calculation Hashtable environment and drives the W-CDMA result publishing.
 * OnAllocateArraySegments creates the environment when its scratch entry is absent and sizes the
 * scratch segment; PrepareEnvironment and ReleaseEnvironment only empty that segment again.
 * Execute picks the downlink or uplink processor from the link name. Both processors pass their
 * base code level to ProcCommon, which first derives the code-domain results and then the symbol
 * EVM results. Reads go through helpers that fall back to defaults on absent, null or
 * unconvertible values, and writes are dropped for keys the measurement does not declare.
 */
using System;
using System.Collections;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Turns the W-CDMA demodulator outputs held in a measurement's variables (code-domain power and
    /// error vectors, the active channel list, symbol quality values) into the published results:
    /// code-domain traces in dB, active/inactive power statistics, pilot and sync channel powers and
    /// the symbol EVM results. Results are written only where the measurement has the variable.
    /// </summary>
    public class WcdmaCalcResults
    {
        public class NameStrings : WcdmaDemodCommon.NameStrings
        {
            public const string totalNumSlots = TotalNumSlots;
            public const string IsActiveSlotVr = "IsActiveSlotVr";
            public const string NumOfActiveSlotsSr = "NumOfActiveSlotsSr";
        }

        /// <summary>
        /// Keys of the calculation environment Hashtable that CreateEnvironment fills.
        /// </summary>
        private class NameInternal
        {
            public const string SymbolPoints = "SymbolPoints";
            public const string ScratchTrace = "ScratchTrace";
        }

        #region Calculate environment

        public static void CreateEnvironment(Hashtable calcEnvironment)
        {
            // Clearing first matters because Hashtable.Add throws on a key that is already
            // present, so a second call would fail without it.
            calcEnvironment.Clear();
            calcEnvironment.Add(NameInternal.SymbolPoints, 0);
            calcEnvironment.Add(NameInternal.ScratchTrace, new ArraySegmentEx<float>());
        }

        /// <summary>
        /// Gives the scratch trace room for the longest symbol or chip trace the caller produces.
        /// </summary>
        public static void OnAllocateArraySegments(Hashtable calcEnvironment, IArrayManagerObserverImpl arrManObserver,
            int maxSymbolPointsFullMode, int maxSymbolPointsLongMode, int maxChipPointsLongMode)
        {
            // A caller that skipped CreateEnvironment gets a fresh environment here, and
            // CreateEnvironment also discards any other entries the table held.
            if (!calcEnvironment.ContainsKey(NameInternal.ScratchTrace))
            {
                CreateEnvironment(calcEnvironment);
            }
            // The scratch trace must fit the longest of the three traces and hold at least one
            // point. For 2560, 150 and 38400 points it becomes 38400; when all three are zero or
            // negative it becomes 1.
            int maxPoints = Math.Max(1, Math.Max(maxSymbolPointsFullMode, Math.Max(maxSymbolPointsLongMode, maxChipPointsLongMode)));
            calcEnvironment[NameInternal.SymbolPoints] = maxPoints;
            // Room is reserved up front, and the returned segment is resized to zero length so the
            // trace starts empty.
            arrManObserver.AllocSegment((ArraySegmentEx<float>)calcEnvironment[NameInternal.ScratchTrace], maxPoints).Resize(0);
        }

        public static void PrepareEnvironment(Hashtable calcEnvironment)
        {
            // The as cast yields null when the entry is absent or of another type, so an
            // environment that was never created is left alone.
            ArraySegmentEx<float> scratch = calcEnvironment[NameInternal.ScratchTrace] as ArraySegmentEx<float>;
            if (scratch != null)
            {
                scratch.Resize(0);
            }
        }

        public static void ReleaseEnvironment(Hashtable calcEnvironment)
        {
            // Only empties the scratch segment, as PrepareEnvironment does; the entries stay in
            // the table.
            PrepareEnvironment(calcEnvironment);
        }

        #endregion

        #region Main steps

        public static void Execute(string RadioLink, IVariables CalcData, Hashtable CalcEnvironment)
        {
            // Only the exact, case-sensitive string "WCDMADownlink" selects the downlink path; any
            // other value, null included, runs the uplink path.
            if (RadioLink == "WCDMADownlink")
            {
                ProcDownlink.SubProcPowerAndError(CalcData, CalcEnvironment);
                ProcDownlink.SubProcChannelEvm(CalcData, CalcEnvironment);
            }
            else
            {
                ProcUplink.SubProcPowerAndError(CalcData, CalcEnvironment);
                ProcUplink.SubProcChannelEvm(CalcData, CalcEnvironment);
            }
        }

        public static void Execute(string RadioLink, int TotalNumSlots, IVariables CalcData, Hashtable CalcEnvironment)
        {
            // The slot count is not used; this overload behaves exactly like the one without it.
            Execute(RadioLink, CalcData, CalcEnvironment);
        }

        #endregion

        public class ProcDownlink
        {
            public static void SubProcPowerAndError(IVariables CalcData, Hashtable CalcEnvironment)
            {
                // The base code level comes from the measurement's downlink key. It falls back to
                // the downlink default constant when the key is absent, null or not convertible to
                // an int.
                ProcCommon.PowerAndError(CalcData,
                    ProcCommon.GetInt(CalcData, NameStrings.BaseCodeLevelDownlink, WcdmaDemodCommon.WCDMA_DOWN_LINK_BASE_CODE));
            }

            public static void SubProcChannelEvm(IVariables CalcData, Hashtable CalcEnvironment)
            {
                ProcCommon.ChannelEvm(CalcData);
            }
        }

        public class ProcUplink
        {
            public static void SubProcPowerAndError(IVariables CalcData, Hashtable CalcEnvironment)
            {
                // Same as the downlink step but with the uplink key and default; the two
                // processors differ only in this value.
                ProcCommon.PowerAndError(CalcData,
                    ProcCommon.GetInt(CalcData, NameStrings.BaseCodeLevelUplink, WcdmaDemodCommon.WCDMA_UP_LINK_BASE_CODE));
            }

            public static void SubProcChannelEvm(IVariables CalcData, Hashtable CalcEnvironment)
            {
                ProcCommon.ChannelEvm(CalcData);
            }
        }

        protected class ProcCommon
        {
            private const double INVALID = WcdmaDemodCommon.INVALID_VALUE_DOUBLE;

            /// <summary>
            /// The code-domain vectors hold linear power per code at the base spreading level
            /// (relative to total power when normalized). The active channel list is a flat list of
            /// (code level, code index, type) triples; a channel at level L and index k covers the
            /// base-level codes k*2^(base-L) up to (k+1)*2^(base-L)-1.
            /// </summary>
            public static void PowerAndError(IVariables data, int baseCodeLevel)
            {
                // A measurement without a MeasType value is treated as relative. That selects the
                // normalized power and error vectors and the normalized sync channel powers below.
                bool isRelative = GetInt(data, NameStrings.MeasType, (int)WcdmaDemodCommon.MeasResultsType.RELATIVE)
                    == (int)WcdmaDemodCommon.MeasResultsType.RELATIVE;
                float[] cdp = GetFloats(data, isRelative ? NameStrings.NormalizedCDPV : NameStrings.UnnormalizedCDPV);
                float[] cde = GetFloats(data, isRelative ? NameStrings.NormalizedCDEV : NameStrings.UnnormalizedCDEV);
                float[] activeList = GetFloats(data, NameStrings.ActiveChannelListV);
                double totalPowerDbm = GetDouble(data, NameStrings.TotalPowerFullLengthInDBm, INVALID);

                int baseWidth = 1 << baseCodeLevel;
                bool[] active = new bool[baseWidth];
                int numActive = 0;
                // Entries are read in steps of three, and only the level and index are used, so
                // the third value of each triple is ignored. Worked: with a base level of 9 (512
                // codes), level 7 index 3 gives a span of 4 and marks codes 12 to 15.
                for (int i = 0; i + 1 < activeList.Length; i += 3)
                {
                    int level = (int)activeList[i];
                    int index = (int)activeList[i + 1];
                    // Entries with a level above the base level, a negative level or a negative
                    // index are skipped and not counted.
                    if (level < 0 || level > baseCodeLevel || index < 0)
                    {
                        continue;
                    }
                    int span = 1 << (baseCodeLevel - level);
                    // Codes past the end are clipped by c < baseWidth, yet the entry still counts
                    // in numActive. Overlapping or repeated entries also count once each, while
                    // numActiveCodes counts distinct marked codes.
                    for (int c = index * span; c < (index + 1) * span && c < baseWidth; c++)
                    {
                        active[c] = true;
                    }
                    numActive++;
                }

                double[] cdpDb = new double[baseWidth];
                double[] cdeDb = new double[baseWidth];
                double[] activeState = new double[baseWidth];
                double sumAll = 0.0, sumActive = 0.0, sumInactive = 0.0, maxActive = 0.0, maxInactive = 0.0;
                int numActiveCodes = 0;
                for (int c = 0; c < baseWidth; c++)
                {
                    // Negative powers are clamped to zero, and codes past the end of a shorter
                    // vector count as zero power, so every statistic covers exactly
                    // 2^baseCodeLevel codes.
                    double p = c < cdp.Length ? Math.Max(0.0, cdp[c]) : 0.0;
                    cdpDb[c] = ToDb(p, isRelative);
                    cdeDb[c] = ToDb(c < cde.Length ? Math.Max(0.0, cde[c]) : 0.0, isRelative);
                    activeState[c] = active[c] ? 1.0 : 0.0;
                    sumAll += p;
                    if (active[c])
                    {
                        sumActive += p;
                        maxActive = Math.Max(maxActive, p);
                        numActiveCodes++;
                    }
                    else
                    {
                        sumInactive += p;
                        maxInactive = Math.Max(maxInactive, p);
                    }
                }
                int numInactiveCodes = baseWidth - numActiveCodes;

                Set(data, "CodeDomainPowerVr", cdpDb);
                Set(data, "CodeDomainErrorVr", cdeDb);
                Set(data, "ActiveStateVr", activeState);
                Set(data, "NumOfActiveChannelsSr", numActive);
                Set(data, "TotalPowerByChipSr", totalPowerDbm);
                Set(data, "TotalPowerByCdpSr", cdp.Length == 0 ? INVALID : ToDb(sumAll, isRelative));
                // Max active power is the largest single base-level code, not the largest channel:
                // a channel of four codes at 0.01 each gives 0.01 here.
                Set(data, "TotalActivePowerSr", numActiveCodes == 0 ? INVALID : ToDb(sumActive, isRelative));
                Set(data, "MaxActivePowerSr", numActiveCodes == 0 ? INVALID : ToDb(maxActive, isRelative));
                // Average active power and average channel power both divide by the channel count
                // numActive, not by the code count. Worked: a four-code channel at 0.01 per code
                // plus a two-code channel at 0.02 per code gives 0.08 / 2 = 0.04.
                Set(data, "AvgActivePowerSr", numActive == 0 ? INVALID : ToDb(sumActive / numActive, isRelative));
                Set(data, "MaxInactivePowerSr", numInactiveCodes == 0 ? INVALID : ToDb(maxInactive, isRelative));
                // The inactive average divides by the number of unmarked codes, so it is a
                // per-code figure.
                Set(data, "AvgInactivePowerSr", numInactiveCodes == 0 ? INVALID : ToDb(sumInactive / numInactiveCodes, isRelative));
                Set(data, "AvgChanPowerSr", numActive == 0 ? INVALID : ToDb(sumActive / numActive, isRelative));

                // The pilot (CPICH downlink, DPCCH uplink) is code 0 at spreading level 8.
                int pilotSpan = 1 << Math.Max(0, baseCodeLevel - 8);
                double pilot = 0.0;
                // pilotSpan is 2^(base-8), or 1 when the base level is below 8. With a base level
                // of 9 the pilot sums codes 0 and 1, and a shorter vector stops the sum early.
                for (int c = 0; c < pilotSpan && c < cdp.Length; c++)
                {
                    pilot += Math.Max(0.0, cdp[c]);
                }
                Set(data, "PilotPowerSr", cdp.Length == 0 ? INVALID : ToDb(pilot, isRelative));
                // The sync channel powers pass through unchanged from the relative or absolute
                // key, with INVALID when the key is absent.
                Set(data, "PSchPowerSr", GetDouble(data, isRelative ? NameStrings.NormalizedPSCHPowerInDB : NameStrings.UnnormalizedPSCHPowerInDBm, INVALID));
                Set(data, "SSchPowerSr", GetDouble(data, isRelative ? NameStrings.NormalizedSSCHPowerInDB : NameStrings.UnnormalizedSSCHPowerInDBm, INVALID));
                Set(data, "tDPCHSr", GetInt(data, NameStrings.TDPCHValue, WcdmaDemodCommon.INVALID_VALUE_INT));
                Set(data, "PreambleSignatureSr", GetInt(data, NameStrings.DetectedPreambleSignature, WcdmaDemodCommon.INVALID_VALUE_INT));
            }

            /// <summary>
            /// Publishes the symbol quality of the analysed channel: scalars and, where the
            /// measurement holds result segments, the per-symbol traces.
            /// </summary>
            public static void ChannelEvm(IVariables data)
            {
                Set(data, "SymbolEvmRmsSr", GetDouble(data, NameStrings.SymbolRmsEVM, INVALID));
                Set(data, "SymboEvmPeakSr", GetDouble(data, NameStrings.SymbolPeakEVM, INVALID));
                Set(data, "SymbolMagErrorSr", GetDouble(data, NameStrings.SymbolRmsMagnitudeError, INVALID));
                Set(data, "SymbolPhaseErrorSr", GetDouble(data, NameStrings.SymbolRmsPhaseError, INVALID));
                CopyTrace(data, NameStrings.SymbolEVMV, "SymbolEvmVr");
                CopyTrace(data, NameStrings.SymbolMagnitudeErrorV, "SymbolMagErrorVr");
                CopyTrace(data, NameStrings.SymbolPhaseErrorV, "SymbolPhaseErrorVr");
                CopyTrace(data, NameStrings.SymbolDecisionPointV, "CorrectedIqVr");
            }

            private static void CopyTrace(IVariables data, string from, string to)
            {
                // Only measurements that declare the target trace get it, and the target must
                // already hold an ArraySegmentEx<float>, otherwise nothing is written.
                if (!data.Contains(to))
                {
                    return;
                }
                ArraySegmentEx<float> target = data[to].Value as ArraySegmentEx<float>;
                float[] source = GetFloats(data, from);
                if (target != null)
                {
                    // A missing source yields an empty array, so the target is cut to zero length
                    // rather than keeping the previous run's trace.
                    target.Resize(source.Length);
                    target.CopyFrom(source, 0, 0, source.Length);
                }
            }

            private static double ToDb(double linear, bool isRelative)
            {
                return Utilities.TranslateVoltSqrToDb(linear, isRelative, 0.0);
            }

            private static void Set(IVariables data, string key, object value)
            {
                // Writes to keys the measurement does not declare are dropped silently.
                if (data.Contains(key))
                {
                    // A measurement that holds the result as a double gets it as one (RhoWcdmaMac's channel count, tDPCH).
                    data[key].Value = data[key].Value is double ? Convert.ToDouble(value) : value;
                }
            }

            public static int GetInt(IVariables data, string key, int defaultValue)
            {
                // Returns the default for an absent or null value and, in the catch below, for any
                // value Convert cannot turn into an int.
                if (!data.Contains(key) || data[key].Value == null)
                {
                    return defaultValue;
                }
                try
                {
                    // Convert.ToInt32 rounds a double to the nearest integer, with halves going to
                    // even, so 3.6 becomes 4 and 2.5 becomes 2. An out-of-range value throws and
                    // falls back to the default.
                    return Convert.ToInt32(data[key].Value);
                }
                catch (Exception)
                {
                    return defaultValue;
                }
            }

            private static double GetDouble(IVariables data, string key, double defaultValue)
            {
                if (!data.Contains(key) || data[key].Value == null)
                {
                    return defaultValue;
                }
                try
                {
                    return Convert.ToDouble(data[key].Value);
                }
                catch (Exception)
                {
                    return defaultValue;
                }
            }

            private static float[] GetFloats(IVariables data, string key)
            {
                // Accepts a float[] as is, an ArraySegmentEx<float> through ToArray, or a double[]
                // narrowed to float. Any other or absent value gives an empty array, so callers
                // never receive null.
                object value = data.Contains(key) ? data[key].Value : null;
                if (value is float[])
                {
                    return (float[])value;
                }
                if (value is ArraySegmentEx<float>)
                {
                    return ((ArraySegmentEx<float>)value).ToArray();
                }
                if (value is double[])
                {
                    return Array.ConvertAll((double[])value, v => (float)v);
                }
                return new float[0];
            }
        }
    }
}
