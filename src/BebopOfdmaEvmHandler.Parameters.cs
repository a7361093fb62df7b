/*
 * Keeps the Bebop engine's parameter table in step with the handler's settings and builds the
 * handler's variables table. The Apply helpers convert a setting into the form the engine takes,
 * such as the FFT size in points or an enum as its integer code. They write it into the Hashtable
 * only when it differs and return whether anything changed. ApplyMapParameters picks the downlink
 * or uplink zone from the variables and passes it to SubmitZoneParameters. InitializeVariables
 * fills a variables table with every setting and result key, each with a default whose boxed type
 * is the one its readers unbox.
 */
using System;
using System.Collections;
using Bebop;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Parameter-table helpers and the variable set of the WiMAX OFDMA Bebop handler.
    /// </summary>
    public partial class BebopOfdmaEvmHandler : BebopHandlerBase, IDisposable
    {
        /// <summary>
        /// Stores src under key when it differs from the engine's current entry (or the key is
        /// absent) and reports whether the table changed.
        /// </summary>
        private bool ApplyBebopParameter<T>(Hashtable parameters, string key, T src)
        {
            // Indexing a Hashtable with a missing key yields null, so an absent key and a key
            // stored as null both fall through to the write below.
            object current = parameters[key];
            // object.Equals on boxed values compares type as well as value. A stored int 1024
            // equals an int src of 1024, so this returns false. A stored long or double 1024 does
            // not match, so the entry is overwritten with the int and true is returned.
            if (current != null && current.Equals(src))
            {
                return false;
            }
            // A null src is stored too. Because the entry is then null, every later call with null
            // writes again and returns true.
            parameters[key] = src;
            return true;
        }

        /// <summary>
        /// The FFT size enum holds log2 of the size; the engine takes the size in points.
        /// </summary>
        private bool ApplyFftLength(Hashtable parameters, string key, WiMaxVsaOFDMAFftSize fftSize)
        {
            // Example: an fftSize whose value is 10 gives 1 << 10 = 1024 points, stored as a boxed
            // int and compared by the rule above.
            return ApplyBebopParameter(parameters, key, 1 << (int)fftSize);
        }

        /// <summary>
        /// The engine takes the subcarrier selection as its integer code.
        /// </summary>
        private bool ApplySubcarSel(Hashtable parameters, string key, WiMaxVsaOFDMASubCarrierSelect select)
        {
            // The cast yields the enum's underlying number, so the table holds an int, not the
            // enum. An int entry equal to that number counts as unchanged.
            return ApplyBebopParameter(parameters, key, (int)select);
        }

        /// <summary>
        /// First subcarrier index of the measured range.
        /// </summary>
        private bool ApplySubcarIndx(Hashtable parameters, string key, int index)
        {
            // The index is stored as given; no range check is made here.
            return ApplyBebopParameter(parameters, key, index);
        }

        /// <summary>
        /// Sends the zone (and its burst allocations) of the analysed link direction.
        /// </summary>
        private bool ApplyMapParameters(bool downlinkAnalysis)
        {
            if (downlinkAnalysis)
            {
                // The direct cast requires the variable to hold a WiMaxOfdmaDownlinkZone or null;
                // any other type throws InvalidCastException.
                var zone = (WiMaxOfdmaDownlinkZone)m_Variables[NameStrings.DLZone].Value;
                // A null zone returns false without calling SubmitZoneParameters. Otherwise that
                // call's result is returned, with true passed on this downlink path.
                return zone != null && SubmitZoneParameters(zone, true);
            }
            var uplinkZone = (WiMaxOfdmaUplinkZone)m_Variables[NameStrings.ULZone].Value;
            // The uplink path mirrors the downlink one, passing false.
            return uplinkZone != null && SubmitZoneParameters(uplinkZone, false);
        }

        /// <summary>
        /// Adds the settings (those of the WMAN OFDMA setup) and the results of the handler,
        /// each with the type its readers unbox.
        /// </summary>
        private static void InitializeVariables(IVariables vars)
        {
            // The WMAN OFDMA setup's parameters are added first; the handler's own inputs and
            // results follow.
            WiMaxSetupWMANOFDMA.SetupParametersInVariables(vars);

            // Inputs only the handler uses
            vars.Add(NameStrings.Data, null);
            // Starts as an empty ManagedVector rather than null, so the sampled data is a vector
            // from the start.
            vars.Add(NameStrings.VariableSampledV, new ManagedVector());
            vars.Add(NameStrings.SmpFreq, 11.2e6);
            vars.Add(NameStrings.EnableFastResampler, false);
            vars.Add(NameStrings.PreambleSyncLengthRatio, 1.0);
            vars.Add(NameStrings.DetectEmptyAllocatedSlots, false);
            vars.Add(NameStrings.ActiveZoneIndex, 0);
            vars.Add(NameStrings.ZoneOffsetInSymb, 0);
            vars.Add(NameStrings.ZoneLengthInSymb, 0);
            vars.Add(NameStrings.TotalSymbolOffset, 0);

            // Scalar results
            foreach (string key in new[] { NameStrings.CPE, NameStrings.EVM, NameStrings.EVMPk, NameStrings.FreqErr,
                NameStrings.IQGainImb, NameStrings.IQOffset, NameStrings.IQQuadErr, NameStrings.IQTimingSkew,
                NameStrings.NormFactor, NameStrings.PreDemodPts, NameStrings.PreDemodStart, NameStrings.SymClkErr,
                NameStrings.SyncCorr, NameStrings.DataEVM, NameStrings.DataEVMPk, NameStrings.UnmodEVM,
                NameStrings.Rssi })
            {
                // Each key gets a boxed double. Readers must unbox it as double, since unboxing a
                // boxed double as int or float throws InvalidCastException. NaN differs from every
                // measured value, zero included.
                vars.Add(key, double.NaN);
            }
            // Sample where the analysed region starts: the record's start until the engine finds one.
            vars.Add(NameStrings.TruncSearchPoints, 0.0);
            foreach (string key in new[] { NameStrings.BitsPerSym, NameStrings.EVMPkIdx, NameStrings.EVMPkSubcarIdx,
                NameStrings.DataEVMPkIdx, NameStrings.DataEVMPkSubcarIdx, NameStrings.PrbsSeed,
                NameStrings.NumDataBursts, NameStrings.IqEstimationPoints })
            {
                // Counts and indices start as boxed int 0. An (int) unbox works; a (double) unbox
                // would throw.
                vars.Add(key, 0);
            }
            foreach (string key in new[] { NameStrings.NonUniquePrbsSeed, NameStrings.PrbsSeedDetected,
                NameStrings.PrbsMismatch, NameStrings.PulseSearchFailed, NameStrings.ZoneCollided,
                NameStrings.ActiveBurstExist, NameStrings.BebopWorkCorrectly })
            {
                // These flags start false.
                vars.Add(key, false);
            }

            // Trace results
            foreach (string key in new[] { NameStrings.CPEV, NameStrings.CarrTypeV, NameStrings.EqChanFreqV,
                NameStrings.EqImpV, NameStrings.ErrVectV, NameStrings.MeasV, NameStrings.PmblFreqErrV,
                NameStrings.RefV, NameStrings.StatePosV, NameStrings.DataEvmPerBurstV, NameStrings.EqChanFreqDiffV,
                NameStrings.DataBurstModFmtV, NameStrings.DataBurstPowerInDBV, NameStrings.DataBurstV,
                NameStrings.EvmPerDataBurstV, NameStrings.BurstTypeV, NameStrings.DataBurstLengthV,
                NameStrings.DataBurstManualModFmtV, NameStrings.DataBurstSubchV, NameStrings.DataBurstSymbolV,
                NameStrings.SubchList, NameStrings.SymList, NameStrings.BurstNumberList })
            {
                // Trace results stay null until a run fills them, so readers must handle null.
                vars.Add(key, null);
            }
            // Unlike the traces above, SymBV starts as an empty bool array.
            vars.Add(NameStrings.SymBV, new bool[0]);

            // Results the MAC couples from the handler (the MAC's own defaults and types)
            foreach (string key in new[] {
                "fofdmPilotEVM", "ofdmaPmblCINR_R1", "ofdmaPmblCINR_R3", "ofdmaPmblEVM", "ofdmaPmblBoosting" })
            {
                // These MAC-coupled results are doubles, so 0.0 rather than 0 keeps their boxed
                // type double.
                vars.Add(key, 0.0);
            }
            foreach (string key in new[] {
                "ofdmaDecDlMapFrameDuration", "ofdmaDecUlMapFrameDuration" })
            {
                // Also stored as a boxed double.
                vars.Add(key, 5e-3);
            }
            foreach (string key in new[] {
                "ofdmaPmblNumErrs", "ofdmaAnalyzedZoneIndex", "ofdmaUsedPermBase", "ofmaUsedPrbsId",
                "ofdmaUsedPermType", "ofdmaUsedAutoPermBase", "ofdmaUsedZoneOffset", "ofdmaUsedZoneLength",
                "ofdmaUsedMeasInt", "ofdmaUsedMeasOffset", "ofdmaFchSubchGroupBitmap", "ofdmaFchDlMapRepType",
                "ofdmaFchDlMapCodingType", "ofdmaDecDlMapCrc", "ofdmaDecDlMapComputedCrc",
                "ofdmaDecDlMapFrameDurationCode", "ofdmaDecDlMapDcdCount", "ofdmaDecDlMapBSID_M",
                "ofdmaDecDlMapBSID_L", "ofdmaDecDlMapDlSubframeNumSyms", "ofdmaDecDlMapNumIes",
                "ofdmaDecDlMapNumZones", "ofdmaDecDlMapNumBurstIes", "ofdmaDecUlMapCrc", "ofdmaDecUlMapComputedCrc",
                "ofdmaDecUlMapFrameDurationCode", "ofdmaDecUlMapDcdCount", "ofdmaDecUlMapBSID_M",
                "ofdmaDecUlMapBSID_L", "ofdmaDecUlMapDlSubframeNumSyms", "ofdmaDecUlMapNumIes",
                "ofdmaDecUlMapNumZones", "ofdmaDecUlMapNumBurstIes", "ofdmaUsedAntenna" })
            {
                // Boxed int 0 for the MAC's integer results. A literal 0.0 here would change the
                // type readers get.
                vars.Add(key, 0);
            }
            foreach (string key in new[] {
                "ofdmaDecDlMapFrameNumber", "ofdmaDecUlMapFrameNumber", "ofdmaUsedAntennas" })
            {
                // Same int type, starting at 1.
                vars.Add(key, 1);
            }
            foreach (string key in new[] {
                "ofdmaUsedAutoConfigZoneDef", "ofdmaFchIsValid", "ofdmaDecDlMapIsValid",
                "ofdmaDecDlMapHasAppendedUlMap", "ofdmaDecDlMapIsCompressed", "ofdmaDecDlMapCrcIsValid",
                "ofdmaDecUlMapIsValid", "ofdmaDecUlMapHasAppendedUlMap", "ofdmaDecUlMapIsCompressed",
                "ofdmaDecUlMapCrcIsValid" })
            {
                // These validity and mode flags start true, unlike the handler's own flags above.
                vars.Add(key, true);
            }
            foreach (string key in new[] {
                "ofdmaDlMapString", "ofdmaUlMapString", "ofdmaAutoBurstNames" })
            {
                // Stored as strings, so readers get a string instance rather than null.
                vars.Add(key, "");
            }
            foreach (string key in new[] {
                "ofdmaDecDlMapZoneTypeV", "ofdmaDecDlMapZoneSymOffsetV", "ofdmaDecDlMapZoneSymIntervalV",
                "ofdmaDecDlMapZoneStcTypeV", "ofdmaDecDlMapZoneStcMatrixV", "ofdmaDecDlMapZonePermBaseV",
                "ofdmaDecDlMapZonePrbsIdV", "ofdmaDecDlMapZoneAmcTypeV", "ofdmaDecDlMapBurstsPerZoneV",
                "ofdmaDecDlMapBurstDiucV", "ofdmaDecDlMapBurstRepCodingV", "ofdmaDecDlMapBurstSymOffsetV",
                "ofdmaDecDlMapBurstSymIntervalV", "ofdmaDecDlMapBurstSubchOffsetV",
                "ofdmaDecDlMapBurstSubchIntervalV", "ofdmaDecDlMapBurstBoostingV",
                "ofdmaDecDlMapBurstNumCidsPerBurstV", "ofdmaDecDlMapBurstCidsV", "ofdmaDecUlMapZoneTypeV",
                "ofdmaDecUlMapZoneSymOffsetV", "ofdmaDecUlMapZoneSymIntervalV", "ofdmaDecUlMapZoneStcTypeV",
                "ofdmaDecUlMapZoneStcMatrixV", "ofdmaDecUlMapZonePermBaseV", "ofdmaDecUlMapZonePrbsIdV",
                "ofdmaDecUlMapZoneAmcTypeV", "ofdmaDecUlMapZoneSlotLenV", "ofdmaDecUlMapZoneNumRegionsV",
                "ofdmaDecUlMapBurstsPerZoneV", "ofdmaDecUlMapBurstUiucV", "ofdmaDecUlMapBurstRepCodingV",
                "ofdmaDecUlMapBurstSymOffsetV", "ofdmaDecUlMapBurstSymIntervalV", "ofdmaDecUlMapBurstSubchOffsetV",
                "ofdmaDecUlMapBurstSubchIntervalV", "ofdmaDecUlMapBurstBoostingV",
                "ofdmaDecUlMapBurstNumCidsPerBurstV", "ofdmaDecUlMapBurstCidsV", "ofdmaUsedBurstStcModeV",
                "ofdmaUsedBurstStcPatternV", "ofdmaDecUlMapRegionFirstBurstIndexV", "ofdmaDecUlMapRegionNumBurstsV",
                "ofdmaDecUlMapRegionSubchIntervalV", "ofdmaDecUlMapRegionSubchOffsetV",
                "ofdmaDecUlMapRegionSymIntervalV", "ofdmaDecUlMapRegionSymOffsetV", "ofdmaDecUlMapRegionUiucV" })
            {
                // The expression is evaluated on each iteration, so each key gets its own empty
                // float[] rather than a shared one.
                vars.Add(key, new float[0]);
            }
            foreach (string key in new[] {
                "ofdmaPwrBurstPilotV", "ofdmaPwrBurstPilotPerScV", "ofdmaPwrBurstDataV", "ofdmaPwrBurstDataPerScV" })
            {
                // The burst power vectors also start as empty float arrays.
                vars.Add(key, new float[0]);
            }
            foreach (string key in new[] {
                "ofdmaFchBitsV", "ofdmaDecDlMapPduBitsV", "ofdmaDecDlMapZoneUseAllScBV",
                "ofdmaDecDlMapZoneDedicatedPilotsBV", "ofdmaDecUlMapPduBitsV", "ofdmaDecUlMapZoneUseAllScBV",
                "ofdmaDecUlMapZoneDecicatedPilotsBV", "ofdmaDecUlMapZoneDisableSubchRotationBV" })
            {
                // The bit and per-zone flag vectors start as empty bool arrays.
                vars.Add(key, new bool[0]);
            }
            // Read as ArraySegmentEx<float> after a run; null until the engine publishes it
            vars.Add("OFDMAunusedDataLocsV", null);
        }
    }
}
