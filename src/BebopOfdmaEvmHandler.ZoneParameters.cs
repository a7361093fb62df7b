/*
 * Translates one WiMAX OFDMA downlink or uplink zone into analysis-engine parameters and mirrors
 * the results into the shared m_Variables table. SubmitZoneParameters first calls
 * SubmitAllocations, which computes zone-dependent values, builds per-burst symbol/subchannel
 * vectors through either the plain or the AMC band path, pushes them to m_BebopParameters and
 * clamps the zone's length and offset. PreBebopCompute then derives search-filter and
 * resource-length settings, partly from zone values SubmitAllocations stored. Every step returns a
 * changed flag, ORed together so the caller can tell whether any engine parameter actually
 * changed. The m_* vectors and lists are class state reused and overwritten on each call.
 */
using System;
using System.Collections;
using Agilent.Common.MemoryManager;
using Agilent.SA.Utils;
using Bebop;


namespace Agilent.SA.MAC
{
    public partial class BebopOfdmaEvmHandler : BebopHandlerBase, IDisposable
    {

        /// <summary>
        /// Downlink path: pushes allocations first, then zone-wide values (cell ID, PRBS ID,
        /// subchannel use, STC settings, sync mode), returning true if any tracked parameter
        /// changed.
        /// </summary>
        private bool SubmitZoneParameters(WiMaxOfdmaDownlinkZone oDZ, bool isBase)
        {

            // First submit all of the allocations.
            bool changedParams = SubmitAllocations(oDZ, isBase);

            // When IdCellCouple is set, the zone follows the cell ID already held in m_Variables
            // instead of its own PermBase; the chosen value is written back to m_Variables at the
            // end.
            int permBaseToUse = oDZ.IdCellCouple ? (int)m_Variables["wmanOfdmaCellID"].Value : oDZ.PermBase;

            bool useAllSubchannels = oDZ.UseAllSubchannels;
            bool useSubCarrGroupBitMask = (bool)m_Variables["wmanOfdmaUseDataBurstAnalysis"].Value;
            // The mask from m_Variables is used only when the zone does not use all subchannels
            // and data-burst analysis is on; otherwise the fixed default is sent.
            int subCarrGroupBitMask = (useAllSubchannels || !useSubCarrGroupBitMask)
                ? 0x0000003F : (int)m_Variables["wmanOfdmaSubCarGroupBitMask"].Value;

            changedParams |= ApplyBebopParameter(m_BebopParameters, "wmanOfdmaZoneCellID", permBaseToUse);
            changedParams |= ApplyBebopParameter(m_BebopParameters, "wmanOfdmaZonePRBSID", oDZ.PrbsId);
            changedParams |= ApplyBebopParameter(m_BebopParameters, "wmanOfdmaZoneUseAllSubchannels", oDZ.UseAllSubchannels);
            changedParams |= ApplyBebopParameter(m_BebopParameters, "wmanOfdmaSubCarGroupBitMask", subCarrGroupBitMask);
            changedParams |= ApplyBebopParameter(m_BebopParameters, "ofdmaZoneDedicatedPilots", oDZ.DedicatedPilots);
            WiMaxVsaOFDMADownlinkStcType appliedStcType = oDZ.StcType;
            // The first zone (Index 0) always has its STC type forced to None before it reaches
            // the engine, whatever the zone object holds.
            if (oDZ.Index == 0)
            {
                appliedStcType = WiMaxVsaOFDMADownlinkStcType.None;
            }
            changedParams |= ApplyBebopParameter(m_BebopParameters, "ofdmaZoneStcType", appliedStcType);
            changedParams |= ApplyBebopParameter(m_BebopParameters, "ofdmaZoneStcMatrix", oDZ.StcMatrix);

            WiMaxVsaOFDMADefinition definition = (WiMaxVsaOFDMADefinition)m_Variables["Definition"].Value;
            bool isAutoDetectionActive = (bool)m_Variables["IsAutoDetectionActive"].Value;
            // Despite the name, isStcHidden is true when an STC type other than None is applied;
            // with autodetection off that selects the AcorrOnPmblFail sync mode, and every other
            // case uses Pmbl.
            bool isStcHidden = appliedStcType != WiMaxVsaOFDMADownlinkStcType.None;
            if (isAutoDetectionActive == false && isStcHidden == true)
            {
                ApplyBebopParameter(m_BebopParameters, "ofdmaDLSyncMode", WiMaxVsaOFDMADownlinkSyncType.vsaOFDMADownlinkSyncTypeAcorrOnPmblFail);
            }
            else
            {
                ApplyBebopParameter(m_BebopParameters, "ofdmaDLSyncMode", WiMaxVsaOFDMADownlinkSyncType.vsaOFDMADownlinkSyncTypePmbl);
            }
            // Stored after the engine call so later readers of m_Variables see the cell ID
            // actually sent, including one taken from the coupled cell ID.
            m_Variables["wmanOfdmaZoneCellID"].Value = permBaseToUse;

            return changedParams;
        }
        /// <summary>
        /// Uplink path: allocations first, then the zone's PermBase as cell ID; subchannel rotation
        /// is sent only for PUSC zones, so other zone types leave the previous rotation setting
        /// untouched.
        /// </summary>
        private bool SubmitZoneParameters(WiMaxOfdmaUplinkZone oUZ, bool isBase)
        {
            bool changedParams = false;

            // First submit all of the allocations.
            changedParams = SubmitAllocations(oUZ, isBase);

            // Unlike the downlink overload, there is no cell-ID coupling here; PermBase is always
            // used directly.
            changedParams |= ApplyBebopParameter(m_BebopParameters, "wmanOfdmaZoneCellID", oUZ.PermBase);

            if (oUZ.ZoneType == WiMaxVsaOFDMAUplinkZoneType.vsaOFDMAUplinkZoneTypePUSC)
            {
                changedParams |= ApplyBebopParameter(m_BebopParameters, "ofdmaZoneUseSubchRotation", oUZ.UseSubchRotation);
            }

            m_Variables["wmanOfdmaZoneCellID"].Value = oUZ.PermBase;

            return changedParams;

        }

        /// <summary>
        /// Fills the allocation vectors for a zone and submits them. A null zone or one with
        /// SymbolLength of zero or less skips all work, marks the zone as collided and returns
        /// false. isBase selects the downlink or uplink cast, so passing the wrong zone type with
        /// it throws InvalidCastException.
        /// </summary>
        private bool SubmitAllocations(WiMaxOfdmaZone oZ, bool isBase)
        {
            bool changedParams = false;
            bool ZoneCollided = false;

            if (null != oZ && oZ.SymbolLength > 0)
            {
                // Zone-dependent values must be computed before the allocation passes, which read
                // them through the zone object.
                if (isBase)
                    // Compute other zone dependent items
                    ComputeZoneDepParms((WiMaxOfdmaDownlinkZone)oZ);
                else
                    ComputeZoneDepParms((WiMaxOfdmaUplinkZone)oZ);

                // UseBands picks the AMC path, which expands band pairs into engine cells; the
                // plain path copies pairs one to one.
                bool useBands = oZ.UseBands;

                if (useBands)
                {
                    CalcAllocationsAMC(
                        isBase, oZ, ref m_pairCountV,
                        ref m_dataModFmtV, ref m_boostingV,
                        m_symList, m_subchList, m_burstNumber,
                        ref m_pairCountAllV, m_symListAll,
                        m_subchListAll, m_burstNumberAll,
                        ref ZoneCollided
                        );

                    // CalcAllocParametersAMC takes the vectors by ref to match CalcAllocationsAMC,
                    // which may have reallocated them when the active burst count changed.
                    changedParams |= CalcAllocParametersAMC(
                        isBase, oZ, ref m_pairCountV,
                        ref m_dataModFmtV, ref m_boostingV,
                        m_symList, m_subchList
                        );
                }
                else
                {
                    CalcAllocations(
                        isBase, oZ, ref m_pairCountV,
                        ref m_dataModFmtV, ref m_boostingV,
                        m_symList, m_subchList, m_burstNumber,
                        ref m_pairCountAllV, m_symListAll,
                        m_subchListAll, m_burstNumberAll,
                        ref ZoneCollided
                        );

                    changedParams |= CalcAllocParameters(
                        isBase, oZ,
                        m_pairCountV, m_dataModFmtV,
                        m_boostingV, m_symList, m_subchList);
                }

                // Burst type values are computed for every zone regardless of which allocation
                // path ran.
                changedParams |= CalcBurstTypeParameter(oZ, isBase);

                // The vector parameters are pushed only when at least one active symbol/subchannel
                // pair exists; with none, ActiveBurstExist is set false and the engine keeps its
                // previous vectors.
                if (m_symList.Count > 0 && m_subchList.Count > 0)
                {
                    m_Variables["ActiveBurstExist"].Value = true;
                    ApplyBebopParameter(m_BebopParameters, "wmanOfdmaDataBurstLengthV", m_vBLen);
                    ApplyBebopParameter(m_BebopParameters, "wmanOfdmaDataBurstBoostingV", m_vBBoosting);
                    ApplyBebopParameter(m_BebopParameters, "wmanOfdmaDataBurstManualModFmtV", m_vBModFmt);
                    ApplyBebopParameter(m_BebopParameters, "ofdmaBurstTypeV", m_vBType);
                    ApplyBebopParameter(m_BebopParameters, "wmanOfdmaDataBurstSymbolV", m_vBSym);
                    ApplyBebopParameter(m_BebopParameters, "wmanOfdmaDataBurstSubchV", m_vBSubch);
                    ApplyBebopParameter(m_BebopParameters, "ofdmaBurstStcModeV", m_vBStcMode);
                    ApplyBebopParameter(m_BebopParameters, "ofdmaBurstPilotPatternV", m_vBPilotPattern);
                }
                else
                {
                    m_Variables["ActiveBurstExist"].Value = false;
                }

                // The display lists cover all bursts, active or not; ToArray gives consumers a
                // snapshot independent of the lists, which are cleared and refilled on the next
                // call.
                m_Variables["SubchList"].Value = m_subchListAll.ToArray();
                m_Variables["SymList"].Value = m_symListAll.ToArray();
                m_Variables["BurstNumberList"].Value = m_burstNumberAll.ToArray();
                m_Variables["ActiveBurstIndex"].Value = m_burstIndexV;

                // pairCountAllV is the per-burst pair count for all bursts, matching the All lists
                // above rather than the active-only engine vectors.
                m_Variables["wmanOfdmaDataBurstLengthV"].Value = m_pairCountAllV;
                m_Variables["wmanOfdmaDataBurstManualModFmtV"].Value = m_vBModFmt.Data;
                m_Variables["ofdmaBurstTypeV"].Value = m_vBType.Data;
                m_Variables["wmanOfdmaDataBurstSubchV"].Value = m_subchListAll.ToArray();
                m_Variables["wmanOfdmaDataBurstSymbolV"].Value = m_symListAll.ToArray();

                Int32 lastSym = oZ.LastSymInFrame;
                Int32 symLen = oZ.SymbolLength;
                Int32 symOffset = oZ.SymbolOffset;
                Int32 symsPerSlot = oZ.SymbolsPerSlot;
                // Autodetection only applies to downlink zones; uplink zones always take the
                // clamping branch below.
                bool applyAutodetection = (bool)m_Variables["IsAutoDetectionActive"].Value && isBase;

                if (applyAutodetection)
                {
                    double dblMxgSmpFreq = (double)m_Variables["fofdmSmpFreq"].Value;
                    int subCarInterval = (int)m_Variables["wmanOfdmaSubcarrierInterval"].Value;
                    // The FFT length variable holds a power-of-two exponent, so a stored 10 gives
                    // fftLen 1024.
                    int fftLen = 1 << (int)m_Variables["wmanOfdmaFFTLength"].Value;
                    double dblBW = (double)m_Variables["wmanBW"].Value;
                    double dblBwRatio = (double)m_Variables["wmanBWRatio"].Value;
                    // Symbol time is (1 + guard interval) divided by this rate. For example
                    // 11.2e6/1024 = 10937.5, and a guard of 0.125 gives 1.125/10937.5 ≈ 1.0286e-4.
                    double dblInSmpRate = dblBW * dblBwRatio / fftLen;
                    double dblSymTime = (1.0 + (double)m_Variables["fofdmGuardInt"].Value) / dblInSmpRate;
                    double ulFrameLength = (double)m_Variables["WMANOFDMA Frame Length"].Value; 
                    symOffset = 1;
                    // With autodetection the zone starts at symbol 1 and spans the whole frame,
                    // rounded up: a 5e-3 frame over 1.0286e-4 per symbol is 48.6, so symLen
                    // becomes 49.
                    symLen = (int)Math.Ceiling(ulFrameLength / dblSymTime);
                }
                else
                {
                    // Example: lastSym 47, symsPerSlot 2 and an offset of 50 exceed 47-2-1 = 44,
                    // so the offset is pulled back to 44.
                    if (symOffset > lastSym - symsPerSlot - 1)	// Zone start + min zone length must be less than the lastSymInFrame minus the preamble length.
                    {
                        symOffset = (lastSym - symsPerSlot) - 1;
                    }
                    // Continuing: symLen 10 with offset 44 ends at 54, past 47, so symLen becomes
                    // 47-44+1 = 4.
                    if (symLen + symOffset > lastSym)	// Zone end must be less than lastSym+1.
                    {
                        symLen = lastSym - symOffset + 1;
                    }
                    // Rounds down to a whole number of slots by integer division: symLen 5 with 2
                    // symbols per slot becomes 4. The three clamps run in this order, so the
                    // length is cut to the frame before being cut to slots.
                    if ((symLen % symsPerSlot) != 0)		// Symbol length must be integral mulitple of symbols per slot.
                    {
                        symLen = (symLen / symsPerSlot) * symsPerSlot;
                    }


                }

                // The clamped or autodetected values are what the engine receives and what
                // PreBebopCompute later reads back from m_Variables.
                changedParams |= ApplyBebopParameter(m_BebopParameters, "wmanOfdmaZoneLenghtInSymb", symLen);
                changedParams |= ApplyBebopParameter(m_BebopParameters, "wmanOfdmaZoneOffsetInSymb", symOffset);

                m_Variables["wmanOfdmaZoneLenghtInSymb"].Value = symLen;
                m_Variables["wmanOfdmaZoneOffsetInSymb"].Value = symOffset;

                changedParams |= ApplyBebopParameter(m_BebopParameters, "wmanOfdmaZoneType",
                    (int)m_Variables["wmanOfdmaZoneType"].Value
                    );

            }
            else
            {
                // An empty or missing zone is reported as collided so the display flags it, though
                // no parameters change.
                ZoneCollided = true;
            }

            // Written on every path, so the flag always reflects the latest submission, including
            // the one set by the allocation passes.
            m_Variables["Zone Collided"].Value = ZoneCollided;

            return changedParams;
        } // SubmitAllocations(WiMaxOfdmaZone oZ)

        /// <summary>
        /// Derives frame-search and resource-length settings from m_Variables and applies them to
        /// the given parameter table. Zone offset and length come from values SubmitAllocations
        /// stores, so this reflects the clamped zone only when that ran first.
        /// </summary>
        private bool PreBebopCompute(Hashtable parameters)
        {
            bool changedParams = false;
            WiMaxVsaOFDMAStandards wmanOFDMAstd = (WiMaxVsaOFDMAStandards)m_Variables["wmanStd"].Value;
            double dblMxgSmpFreq = (double)m_Variables["fofdmSmpFreq"].Value;

            int subCarInterval = (int)m_Variables["wmanOfdmaSubcarrierInterval"].Value;
            int fftLen = 1 << (int)m_Variables["wmanOfdmaFFTLength"].Value;
            double dblBW = (double)m_Variables["wmanBW"].Value;
            double dblBwRatio = (double)m_Variables["wmanBWRatio"].Value;
            double dblInSmpRate = dblBW * dblBwRatio / fftLen;
            double dblSymTime = (1.0 + (double)m_Variables["fofdmGuardInt"].Value) / dblInSmpRate;
            double ulFrameLength = (double)m_Variables["WMANOFDMA Frame Length"].Value; ;
            int ulFrameOffset = (int)m_Variables["WMANOFDMA Frame Offset"].Value;

            // Fixed value used below as the search filter width, rounded to an integer.
            double dblMinLockSigToNoise = 11; // dB

            // Compute filter characteristics
            double dblSearchFilterIncr = CalcFiltIncr(dblMxgSmpFreq, dblInSmpRate);
            double dblMinTime = CalcMinOff(dblMxgSmpFreq, dblSymTime, dblSearchFilterIncr);
            double dblMaxTime = CalcMaxOff(dblMxgSmpFreq, dblSymTime, dblSearchFilterIncr);
            // Frame length times sample frequency gives the search interval in samples; the offset
            // scales that by the integer frame offset, so offset 2 means two frame lengths.
            double dblSearchInterval = ulFrameLength * dblMxgSmpFreq;
            double dblSearchOffset = ulFrameLength * dblMxgSmpFreq * ulFrameOffset;

            // setup bebop params
            changedParams |= ApplyBebopParameter(parameters, "wmanOfdmaSearchFiltWidth", (int)(dblMinLockSigToNoise + 0.5));
            // Each real value is rounded to the nearest integer by adding 0.5 and truncating,
            // which rounds half up for the non-negative values computed here.
            changedParams |= ApplyBebopParameter(parameters, "wmanOfdmaSearchFiltIncr", (int)(dblSearchFilterIncr + 0.5));
            changedParams |= ApplyBebopParameter(parameters, "wmanOfdmaSearchOnMinSamples", (int)(dblMaxTime + 0.5));
            changedParams |= ApplyBebopParameter(parameters, "wmanOfdmaSearchOffMinSamples", (int)(dblMinTime + 0.5));
            changedParams |= ApplyBebopParameter(parameters, "wmanOfdmaSearchInterval", (int)(dblSearchInterval + 0.5));
            changedParams |= ApplyBebopParameter(parameters, "wmanOfdmaSearchOffset", (int)(dblSearchOffset + 0.5));
            changedParams |= ApplyBebopParameter(parameters, "wmanOfdmaSearchOnThreshScale", 2.0f);

            // resLen covers everything from symbol 0 to the end of the zone: offset 44 with length
            // 4 gives 48. The initial values are overwritten by the reads that follow.
            int zoneOffset = 0, zoneLen = 1, resLen = 1;
            zoneOffset = (int)m_Variables["wmanOfdmaZoneOffsetInSymb"].Value;
            zoneLen = (int)m_Variables["wmanOfdmaZoneLenghtInSymb"].Value;
            resLen = zoneLen + zoneOffset;
            changedParams |= ApplyBebopParameter(parameters, "fofdmResLen", resLen);
            changedParams |= ApplyBebopParameter(parameters, "fofdmResLenMax", resLen);
            changedParams |= ApplyBebopParameter(parameters, "fofdmResLenSel", 0);

            // The D3 PRBS is enabled for every standard except 802.16e.
            bool useD3Prbs = (wmanOFDMAstd != WiMaxVsaOFDMAStandards.vsaOFDMASta80216e);
            changedParams |= ApplyBebopParameter(parameters, "wmanOfdmaUseD3Prbs", useD3Prbs);
            changedParams |= ApplyBebopParameter(parameters, "wmanOfdmaULSyncMode", 2);

            return changedParams;
        }

        #region Search Params
        /// <summary>
        /// Computes the search filter step as floor(first / (second * 64)) with a floor of 1. For
        /// example 92.16e6 / (10937.5 * 64) = 131.66, giving 131.
        /// </summary>
        private double CalcFiltIncr(double dInSmpRate, double dSubcarSpacing)
        {
            // Math.Floor keeps the step integral so CalcMinOff and CalcMaxOff can round their
            // results down to multiples of it.
            double dResult = Math.Floor(dInSmpRate / (dSubcarSpacing * 64));
            if (dResult < 1.0)
            {
                dResult = 1.0;
            }
            return dResult;
        }
        /// <summary>
        /// Returns 5 percent of one symbol's samples, rounded down to a multiple of the filter step
        /// and never below one step. For example 9480 samples gives 474, 474/131 = 3.6, so 3*131 =
        /// 393.
        /// </summary>
        private double CalcMinOff(double dInSmpRate, double dSymTime, double dPulseFiltIncr)
        {
            double dResult = Math.Floor((0.05 * dInSmpRate * dSymTime) / dPulseFiltIncr) * dPulseFiltIncr;
            if (dResult < dPulseFiltIncr)
            {
                dResult = dPulseFiltIncr;
            }
            return dResult;
        }
        /// <summary>
        /// Same rounding as CalcMinOff at 50 percent of a symbol: 4740/131 = 36.18 gives 36*131 =
        /// 4716, never less than one step.
        /// </summary>
        private double CalcMaxOff(double dInSmpRate, double dSymTime, double dPulseFiltIncr)
        {
            double dResult = Math.Floor((0.5 * dInSmpRate * dSymTime) / dPulseFiltIncr) * dPulseFiltIncr;
            if (dResult < dPulseFiltIncr)
            {
                dResult = dPulseFiltIncr;
            }
            return dResult;
        }
        #endregion

        #region Zone Parameters
        /// <summary>
        /// Plain (non-AMC) copy of the burst and allocation vectors into the engine arrays.
        /// Per-burst values are indexed by active-burst position, and symbol/subchannel pairs are
        /// read sequentially in burst order, so pairCountV must sum to no more than symV.Count.
        /// Values are written only when they differ, which drives the returned change flag.
        /// </summary>
        private bool CalcAllocParameters(
            bool isBase,
            WiMaxOfdmaZone oZ,
            int[] pairCountV,
            WiMaxVsaOFDMADataToneModFmt[] dataModFmtV,
            float[] boostingV,
            ArrayList symV,
            ArrayList subchV)
        {
            bool changedParams = false;

            int burstCnt = 0;
            // Only active bursts count, matching the length CalcAllocations gave pairCountV; the
            // debug check below confirms the two agree.
            for (int iBurstCnt = 0; iBurstCnt < oZ.NumBursts; iBurstCnt++)
            {
                WiMaxOfdmaBurst burst = (WiMaxOfdmaBurst)oZ[iBurstCnt];
                if (burst.Active)
                {
                    ++burstCnt;
                }
            }
            int vectorSize = symV.Count;

            AssertUtil.DebugAssert(Name, symV.Count == subchV.Count);
            AssertUtil.DebugAssert(Name, pairCountV.Length == burstCnt);

            // Resizing first guarantees the arrays hold burstCnt burst slots and vectorSize pair
            // slots before indexing; a resize itself counts as a change.
            changedParams = ResizeBebopParameterArrays(burstCnt, vectorSize);

            int allocIndexForBebop = 0;

            // copy the burst generic values
            for (int i = 0; i < burstCnt; i++)
            {
                m_LenArray[i] = pairCountV[i];
                if (m_BoostingArray[i] != boostingV[i])
                {
                    m_BoostingArray[i] = boostingV[i];
                    changedParams = true;
                }
                changedParams |= SetModFmtVector(dataModFmtV[i], i);
            }

            // copy the allocation values
            allocIndexForBebop = 0;
            // allocIndexForBebop walks the flat symbol/subchannel lists: with pair counts {2, 3},
            // burst 0 uses entries 0 and 1 and burst 1 uses entries 2 to 4.
            for (int burstIndex = 0; burstIndex < burstCnt; ++burstIndex)
            {
                for (int pairIndex = 0; pairIndex < pairCountV[burstIndex]; ++pairIndex)
                {
                    if (m_SymArray[allocIndexForBebop] != Convert.ToSingle(symV[allocIndexForBebop]))
                    {
                        m_SymArray[allocIndexForBebop] = Convert.ToSingle(symV[allocIndexForBebop]);
                        changedParams = true;
                    }
                    if (m_SubchArray[allocIndexForBebop] != Convert.ToSingle(subchV[allocIndexForBebop]))
                    {
                        m_SubchArray[allocIndexForBebop] = Convert.ToSingle(subchV[allocIndexForBebop]);
                        changedParams = true;
                    }

                    ++allocIndexForBebop;
                }
            }
            return changedParams;
        }
        /// <summary>
        /// AMC variant: each band pair from the allocation pass is expanded into one or more engine
        /// cells according to the zone's AMC type, so the engine vectors can be longer than the
        /// input lists. Per-burst lengths in m_LenArray count the expanded cells, not the input
        /// pairs.
        /// </summary>
        private bool CalcAllocParametersAMC(
            bool isBase,
            WiMaxOfdmaZone oZ,
            ref int[] pairCountV,
            ref WiMaxVsaOFDMADataToneModFmt[] dataModFmtV,
            ref float[] boostingV,
            ArrayList symV,
            ArrayList subchV)
        {
            bool changedParams = false;

            int burstCnt = 0;
            for (int iBurstCnt = 0; iBurstCnt < oZ.NumBursts; iBurstCnt++)
            {
                WiMaxOfdmaBurst burst = (WiMaxOfdmaBurst)oZ[iBurstCnt];
                if (burst.Active)
                {
                    ++burstCnt;
                }
            }

            // The input pair count is kept separately because the engine arrays are sized from it
            // multiplied by the AMC expansion factor.
            int origVectorSize = symV.Count;

            AssertUtil.DebugAssert(Name, symV.Count == subchV.Count);
            AssertUtil.DebugAssert(Name, pairCountV.Length == burstCnt);
            AssertUtil.DebugAssert(Name, oZ.UseBands);

            WiMaxVsaOFDMAAmcType amcType = oZ.AmcType;
            int newVectorSize = 0;
            // Each AMC band pair expands into several engine cells: one for Type1_6, two for
            // Type2_3, three for Type3_2 and up to six for Type4_2 (Type4_2 writes six per kept
            // pair and none per skipped pair).
            switch (amcType)
            {
                case WiMaxVsaOFDMAAmcType.Type1_6:
                    newVectorSize = origVectorSize;
                    break;
                case WiMaxVsaOFDMAAmcType.Type2_3:
                    newVectorSize = origVectorSize * 2;
                    break;
                case WiMaxVsaOFDMAAmcType.Type3_2:
                    newVectorSize = origVectorSize * 3;
                    break;
                case WiMaxVsaOFDMAAmcType.Type4_2:
                    newVectorSize = origVectorSize * 6;
                    break;
            }
            changedParams |= ResizeBebopParameterArrays(burstCnt, newVectorSize);

            int allocIndexForBebop1 = 0;

            // copy the burst generic values
            for (int ulBurstIndex = 0; ulBurstIndex < oZ.NumBursts; ++ulBurstIndex)
            {
                // Boosting and modulation are taken from the active bursts themselves here rather
                // than from boostingV and dataModFmtV, in the same active-only order used for
                // m_LenArray.
                WiMaxOfdmaBurst burst = (WiMaxOfdmaBurst)oZ[ulBurstIndex];
                if (burst.Active == true)
                {
                    if (m_BoostingArray[allocIndexForBebop1] != (float)burst.BoostLevel)
                    {
                        m_BoostingArray[allocIndexForBebop1] = (float)burst.BoostLevel;
                        changedParams = true;
                    }
                    changedParams |= SetModFmtVector(burst.DataModFormat, allocIndexForBebop1);
                    ++allocIndexForBebop1;
                }
            }

            // copy the allocation values
            int allocIndexForBebop2 = 0;
            // allocIndexForBebop1 indexes the input pairs and allocIndexForBebop2 the expanded
            // engine cells; the second advances by the expansion count of each case.
            allocIndexForBebop1 = 0;
            for (int burstIndex = 0; burstIndex < burstCnt; ++burstIndex)
            {
                int valueAddedCount = 0;
                for (int pairIndex = 0; pairIndex < pairCountV[burstIndex]; ++allocIndexForBebop1, ++pairIndex)
                {
                    // For Type2_3 and Type3_2 the subchannel is multiplied by the expansion factor
                    // and each cell gets the next consecutive subchannel on the same symbol:
                    // subchannel 5 under Type3_2 gives 15, 16 and 17.
                    float symOffset = (int)symV[allocIndexForBebop1];
                    float subchOffset = (int)subchV[allocIndexForBebop1];
                    switch (amcType)
                    {
                        case WiMaxVsaOFDMAAmcType.Type1_6:
                            changedParams |= IsValueChanged(symOffset, m_SymArray, allocIndexForBebop2);
                            changedParams |= IsValueChanged(subchOffset, m_SubchArray, allocIndexForBebop2);
                            ++valueAddedCount;
                            // we'll provide direct memory translation.
                            ++allocIndexForBebop2;
                            break;
                        case WiMaxVsaOFDMAAmcType.Type2_3:
                        default:
                            changedParams |= IsValueChanged(symOffset, m_SymArray, allocIndexForBebop2);
                            changedParams |= IsValueChanged(subchOffset * 2, m_SubchArray, allocIndexForBebop2);
                            changedParams |= IsValueChanged(symOffset, m_SymArray, allocIndexForBebop2 + 1);
                            changedParams |= IsValueChanged(subchOffset * 2 + 1, m_SubchArray, allocIndexForBebop2 + 1);
                            valueAddedCount += 2;
                            allocIndexForBebop2 += 2;
                            break;
                        case WiMaxVsaOFDMAAmcType.Type3_2:
                            changedParams |= IsValueChanged(symOffset, m_SymArray, allocIndexForBebop2);
                            changedParams |= IsValueChanged(subchOffset * 3, m_SubchArray, allocIndexForBebop2);
                            changedParams |= IsValueChanged(symOffset, m_SymArray, allocIndexForBebop2 + 1);
                            changedParams |= IsValueChanged(subchOffset * 3 + 1, m_SubchArray, allocIndexForBebop2 + 1);
                            changedParams |= IsValueChanged(symOffset, m_SymArray, allocIndexForBebop2 + 2);
                            changedParams |= IsValueChanged(subchOffset * 3 + 2, m_SubchArray, allocIndexForBebop2 + 2);
                            valueAddedCount += 3;
                            allocIndexForBebop2 += 3;
                            break;
                        case WiMaxVsaOFDMAAmcType.Type4_2:
                            // Type4_2 skips pairs whose symbol mod 3 is 1. A kept pair fills four
                            // subchannels on its own symbol and two more on a neighbouring symbol:
                            // symbol 3, subchannel 2 gives (3,8..11) plus (4,8) and (4,9).
                            if ((symOffset % 3.0) != 1)
                            {
                                changedParams |= IsValueChanged(symOffset, m_SymArray, allocIndexForBebop2);
                                changedParams |= IsValueChanged(subchOffset * 4, m_SubchArray, allocIndexForBebop2);
                                changedParams |= IsValueChanged(symOffset, m_SymArray, allocIndexForBebop2 + 1);
                                changedParams |= IsValueChanged(subchOffset * 4 + 1, m_SubchArray, allocIndexForBebop2 + 1);
                                changedParams |= IsValueChanged(symOffset, m_SymArray, allocIndexForBebop2 + 2);
                                changedParams |= IsValueChanged(subchOffset * 4 + 2, m_SubchArray, allocIndexForBebop2 + 2);
                                changedParams |= IsValueChanged(symOffset, m_SymArray, allocIndexForBebop2 + 3);
                                changedParams |= IsValueChanged(subchOffset * 4 + 3, m_SubchArray, allocIndexForBebop2 + 3);

                                int denumerator = 1; int offsetDiff = 0;
                                // For symbol mod 3 equal to 2 the neighbour is the previous symbol
                                // and the extra cells use the upper two subchannels: symbol 5,
                                // subchannel 2 gives (5,8..11) plus (4,10) and (4,11).
                                if (symOffset % 3.0 == 2)
                                {
                                    denumerator = -1;
                                    offsetDiff = 2;
                                }
                                changedParams |= IsValueChanged(symOffset + denumerator, m_SymArray, allocIndexForBebop2 + 4);
                                changedParams |= IsValueChanged(subchOffset * 4 + offsetDiff, m_SubchArray, allocIndexForBebop2 + 4);
                                changedParams |= IsValueChanged(symOffset + denumerator, m_SymArray, allocIndexForBebop2 + 5);
                                changedParams |= IsValueChanged(subchOffset * 4 + 1 + offsetDiff, m_SubchArray, allocIndexForBebop2 + 5);
                                valueAddedCount += 6;
                                allocIndexForBebop2 += 6;
                            }
                            break;
                    }
                }
                m_LenArray[burstIndex] = valueAddedCount;
            }

            // When Type4_2 skipped pairs, fewer cells were written than reserved, so the symbol
            // and subchannel vectors are shortened to the count actually filled.
            if (allocIndexForBebop2 != newVectorSize)
            {
                AssertUtil.DebugAssert(Name, allocIndexForBebop2 < newVectorSize);
                m_vBSym.Length = allocIndexForBebop2;
                m_vBSubch.Length = allocIndexForBebop2;
            }

            return changedParams;

        }
        #endregion

        #region Set Bebop Memory
        /// <summary>
        /// Writes src into dstArray at index only when Equals reports a difference and returns
        /// whether it wrote, letting callers OR the result into their change flag.
        /// </summary>
        private bool IsValueChanged<T>(T src, ArraySegmentEx<T> dstArray, int index)
        {
            var dst = dstArray[index];
            bool changedParams = (dst.Equals(src) == false) ? true : false;
            if (changedParams)
            {
                dstArray[index] = src;
            }
            return changedParams;
        }

        /// <summary>
        /// Maps a modulation format to the engine's numeric code (QPSK 1, QAM16 2, QAM64 3) at the
        /// given burst slot, returning true only when the stored code changed.
        /// </summary>
        private bool SetModFmtVector(WiMaxVsaOFDMADataToneModFmt mod, int index)

        {
            bool changedParams = false;
            // Formats not listed leave the slot's previous value in place and return false.
            switch (mod)
            {
                case WiMaxVsaOFDMADataToneModFmt.QPSK:// enum -> float へのキャストはバグ．
                    if (m_ModFmtArray[index] != 1)
                    {
                        m_ModFmtArray[index] = 1;
                        changedParams = true;
                    }
                    break;
                case WiMaxVsaOFDMADataToneModFmt.QAM16: // enum -> float へのキャストはバグ．
                    if (m_ModFmtArray[index] != 2)
                    {
                        m_ModFmtArray[index] = 2;
                        changedParams = true;
                    }
                    break;
                case WiMaxVsaOFDMADataToneModFmt.QAM64: // enum -> float へのキャストはバグ．
                    if (m_ModFmtArray[index] != 3)
                    {
                        m_ModFmtArray[index] = 3;
                        changedParams = true;
                    }
                    break;
            }
            return changedParams;
        }
        #endregion

        #region Calculate Allocations and Parameters
        /// <summary>
        /// Dispatches the plain allocation pass to the downlink or uplink builder according to
        /// isBase, filling both the active-only vectors and the all-burst display lists.
        /// </summary>
        private void CalcAllocations(
            bool isBase,
            WiMaxOfdmaZone oZorg,
            ref int[] pairCountV,
            ref WiMaxVsaOFDMADataToneModFmt[] dataModFmtV,
            ref float[] boostingV,
            ArrayList symList,
            ArrayList subchList,
            ArrayList burstNumber,
            ref int[] pairCountAllV,
            ArrayList symListAll,
            ArrayList subchListAll,
            ArrayList burstNumberAll,
            ref bool bCollision)
        {
            // The as cast yields null on a type mismatch, which is turned into an exception naming
            // the expected zone direction.
            if (isBase)
            {
                WiMaxOfdmaDownlinkZone oZ;
                oZ = oZorg as WiMaxOfdmaDownlinkZone;
                if (null != oZ)
                    CalcAllocationsDL(oZ, ref pairCountV, ref dataModFmtV, ref boostingV,
                                  symList, subchList, burstNumber,
                                  ref pairCountAllV, symListAll, subchListAll, burstNumberAll,
                                  ref bCollision);
                else
                    throw new Exception("No Downlink Zone in parameters");
            }
            else
            {
                WiMaxOfdmaUplinkZone oZ;
                oZ = oZorg as WiMaxOfdmaUplinkZone;
                if (null != oZ)
                    CalcAllocationsUL(oZ, ref pairCountV, ref dataModFmtV, ref boostingV,
                                  symList, subchList, burstNumber,
                                  ref pairCountAllV, symListAll, subchListAll, burstNumberAll,
                                  ref bCollision);
                else
                    throw new Exception("No Uplink Zone in parameters");
            }
        }
        /// <summary>
        /// AMC allocation pass. Symbol-wrapped zones are delegated to CalcAllocations; others lay
        /// bursts on a subchannel-by-symbol grid, rectangles through ParseGeometry and other alloc
        /// types through ParseGeometryWrappedV with the AMC symbols-per-band count. Active-only
        /// vectors have one slot per active burst, display vectors one per burst.
        /// </summary>
        private void CalcAllocationsAMC(
            bool isBase, WiMaxOfdmaZone oZ,
            ref int[] pairCountV,
            ref WiMaxVsaOFDMADataToneModFmt[] dataModFmtV,
            ref float[] boostingV,
            ArrayList symList,
            ArrayList subchList,
            ArrayList burstNumber,
            ref int[] pairCountAllV,
            ArrayList symListAll,
            ArrayList subchListAll,
            ArrayList burstNumberAll,
            ref bool bCollision)
        {
            WiMaxVsaOFDMAWrapType wrapType = oZ.WrapType;
            if (wrapType == WiMaxVsaOFDMAWrapType.vsaOFDMAWrapTypeSym)
            {
                CalcAllocations(
                    isBase,
                    oZ,
                    ref pairCountV,
                    ref dataModFmtV,
                    ref boostingV,
                    symList,
                    subchList,
                    burstNumber,
                    ref pairCountAllV,
                    symListAll,
                    subchListAll,
                    burstNumberAll,
                    ref bCollision
                    );
                return;
            }

            WiMaxVsaOFDMAAmcType oAmcType = oZ.AmcType;
            // Symbols per AMC band: 4 for Type1_6, 2 for Type2_3 and any unlisted type, 1 for
            // Type3_2 and Type4_2.
            int symPerAmc = 1;
            switch (oAmcType)
            {
                case WiMaxVsaOFDMAAmcType.Type1_6:
                    symPerAmc = 4;
                    break;
                case WiMaxVsaOFDMAAmcType.Type2_3:
                default:
                    symPerAmc = 2;
                    break;
                case WiMaxVsaOFDMAAmcType.Type3_2:
                    symPerAmc = 1;
                    break;
                case WiMaxVsaOFDMAAmcType.Type4_2:
                    symPerAmc = 1;
                    break;
            }

            bCollision = false;

            int symLen = oZ.SymbolLength;
            int symsPerSlot = oZ.SymbolsPerSlot;
            // preamb is the first symbol past the frame, pulled back to the last slot boundary
            // measured from the zone offset.
            int preamb = oZ.LastSymInFrame + 1;
            // Example: lastSym 47 gives 48; with offset 1 and 3 symbols per slot, 47 % 3 = 2, so
            // preamb becomes 15*3 + 1 = 46.
            if ((preamb - oZ.SymbolOffset) % symsPerSlot != 0)
            {
                preamb = ((preamb - oZ.SymbolOffset) / symsPerSlot) * symsPerSlot + oZ.SymbolOffset;
            }

            // A zone reaching past that boundary is flagged as collided before any burst is
            // placed; burst placement can only add to the flag.
            if (symLen + oZ.SymbolOffset > preamb)
            {
                bCollision = true;
            }

            int numSubch = oZ.NumSubchannels;
            int subchStart = 0; // only produce allocations between these limits
            // Each grid holds one cell per subchannel per symbol of the zone, and every cell is
            // reset to -1 below before placement.
            int subchSpan = numSubch * symLen; // grid

            int numBurstsAll = oZ.NumBursts;
            int burstCnt = 0;
            for (int iBurstCnt = 0; iBurstCnt < oZ.NumBursts; iBurstCnt++)
            {
                WiMaxOfdmaBurst burst = (WiMaxOfdmaBurst)oZ[iBurstCnt];
                if (burst.Active)
                {
                    ++burstCnt;
                }
            }
            // Arrays are reallocated only when missing or sized for a different active-burst
            // count; the ref parameters hand any new arrays back to SubmitAllocations' fields.
            if (m_burstIndexV == null || m_burstIndexV.Length != burstCnt)
                m_burstIndexV = new int[burstCnt];

            if (pairCountV == null || pairCountV.Length != burstCnt)
                pairCountV = new int[burstCnt];

            if (dataModFmtV == null || dataModFmtV.Length != burstCnt)
                dataModFmtV = new WiMaxVsaOFDMADataToneModFmt[burstCnt];

            if (boostingV == null || boostingV.Length != burstCnt)
                boostingV = new float[burstCnt];

            // Pair counts are zeroed every time so bursts from a previous call cannot add to this
            // one.
            for (int i = 0; i < burstCnt; ++i)
                pairCountV.SetValue(0, i);

            symList.Clear();
            subchList.Clear();
            burstNumber.Clear();
            if (m_gridV == null || m_gridV.Length != subchSpan)
                m_gridV = new int[subchSpan];
            for (int i = 0; i < subchSpan; ++i)
                m_gridV.SetValue(-1, i);

            // Allocations for Display ArrayLists
            if (pairCountAllV == null || pairCountAllV.Length != numBurstsAll)
                pairCountAllV = new int[numBurstsAll];
            // The display arrays are sized by all bursts, so inactive bursts keep a slot with
            // count zero unless the geometry parsers fill it.
            for (int i = 0; i < numBurstsAll; ++i)
                pairCountAllV.SetValue(0, i);

            symListAll.Clear();
            subchListAll.Clear();
            burstNumberAll.Clear();
            if (m_gridAllV == null || m_gridAllV.Length != subchSpan)
                m_gridAllV = new int[subchSpan];
            for (int i = 0; i < subchSpan; ++i)
                m_gridAllV.SetValue(-1, i);


            // allocIndex advances only for active bursts, so it is the active-only slot for the
            // current burst in pairCountV and the other per-burst vectors.
            int allocIndex = 0;
            for (int ulBurstCount = 0; ulBurstCount < numBurstsAll; ++ulBurstCount)
            {
                WiMaxOfdmaBurst burst = (WiMaxOfdmaBurst)oZ[ulBurstCount];
                if (null != burst)
                {
                    // Rectangular bursts go through ParseGeometry, whose collision result is ORed
                    // in; every other alloc type is placed by ParseGeometryWrappedV.
                    if (burst.AllocType == WiMaxVsaOFDMABurstAllocType.vsaOFDMABurstAllocTypeRect)
                    {
                        bCollision |= ParseGeometry(
                            burst.Active, false, burst, oZ, m_gridV,
                            symList, subchList,
                            burstNumber,
                            pairCountV, dataModFmtV, boostingV,
                            allocIndex,
                            m_gridAllV,
                            symListAll,
                            subchListAll,
                            burstNumberAll,
                            pairCountAllV,
                            ulBurstCount, null, numSubch, symLen, subchStart, preamb
                            );
                    }
                    else
                    {
                        // The first argument is always true here, unlike the rectangular call,
                        // which passes burst.Active.
                        ParseGeometryWrappedV(
                            true, burst, m_gridV,
                            symList, subchList, burstNumber,
                            pairCountV, dataModFmtV, boostingV,
                            allocIndex, m_gridAllV,
                            symListAll, subchListAll, burstNumberAll, pairCountAllV,
                            ulBurstCount,
                            numSubch, symLen, subchStart,
                            symPerAmc,
                            symsPerSlot,
                            preamb
                            );
                    }
                    // m_burstIndexV maps each active slot to the burst's own Index, which
                    // SubmitAllocations publishes as ActiveBurstIndex.
                    if (burst.Active)
                    {
                        if (m_burstIndexV.Length > allocIndex)
                        {
                            m_burstIndexV[allocIndex] = burst.Index;
                        }
                        ++allocIndex;
                    }
                }
            }
        }
        #endregion

    }// public class BebopOfdmaEvmHandler 
}
