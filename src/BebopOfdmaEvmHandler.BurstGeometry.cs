/*
 * Maps each burst of an OFDMA downlink or uplink zone onto a grid of symbol-by-subchannel cells
 * and collects the cells each burst owns. CalcAllocationsDL and CalcAllocationsUL resize and clear
 * the shared grids m_gridV and m_gridAllV, setting every cell to -1. They then send bursts in a
 * fixed order through ParseGeometry, which picks a rectangular, symbol-wise or slot-wise walker.
 * Walkers stamp burst indices into free cells, append (symbol, subchannel, burst) triples to
 * parallel lists and return true on any error, which callers OR into bCollision. The remaining
 * methods derive per-burst, modulation and zone settings for m_Variables and the m_vB vectors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Agilent.Common.MemoryManager;
using Agilent.SA.InstrumentBase;
using Bebop;

namespace Agilent.SA.MAC
{
	public partial class BebopOfdmaEvmHandler : BebopHandlerBase, IDisposable
	{
        #region Calculations
        /// <summary>
        /// Rebuilds the downlink occupancy for one zone. The ref arrays are reallocated only when
        /// their length no longer matches, so callers must keep the returned references. Bursts are
        /// placed in a fixed order: the first FCH burst, then the first DLMAP burst, then every
        /// normal burst. Earlier types therefore claim grid cells first, and a later burst landing
        /// on them is reported through bCollision instead of overwriting them. Active slots in
        /// pairCountV, dataModFmtV and boostingV follow this placement order, not the zone's list
        /// order.
        /// </summary>
        void CalcAllocationsDL(WiMaxOfdmaDownlinkZone oZ, ref int[] pairCountV, ref WiMaxVsaOFDMADataToneModFmt[] dataModFmtV, ref float[] boostingV, ArrayList symList, ArrayList subchList, ArrayList burstNumber, ref int[] pairCountAllV, ArrayList symListAll, ArrayList subchListAll, ArrayList burstNumberAll, ref bool bCollision)
        {
            bCollision = false;

            // SymbolsPerSlot serves as the alignment step here, and symTotal is one past the last
            // symbol of the frame.
            int symInterval = oZ.SymbolLength;
            int subchPerBand = oZ.SymbolsPerSlot;
            int symTotal = oZ.LastSymInFrame + 1;

            // Trims symTotal so that the symbols after SymbolOffset form whole slots. Example:
            // LastSymInFrame 46, SymbolOffset 2 and SymbolsPerSlot 2 give symTotal 47 and 45
            // symbols after the offset. 45 / 2 * 2 = 44, so symTotal becomes 44 + 2 = 46.
            if ((symTotal - oZ.SymbolOffset) % subchPerBand != 0)
            {
                symTotal = (symTotal - oZ.SymbolOffset) / subchPerBand * subchPerBand + oZ.SymbolOffset;
            }

            // A zone whose length, counted from SymbolOffset, runs past the trimmed frame end is
            // flagged before any burst is placed. Later steps only OR more results into the flag,
            // so it stays set.
            if (symInterval + oZ.SymbolOffset > symTotal)
            {
                bCollision = true;
            }

            int subchInZone = oZ.NumSubchannels;
            // Cells are indexed as symbol * subchInZone + subchannel, so the grid holds
            // SymbolLength rows of NumSubchannels cells each.
            int gridSize = subchInZone * symInterval;

            // Check burst number
            int maxNumSymsPerBurst = 0;
            int burstNumber1 = oZ.NumBursts;

            // A non-positive NumBursts is treated as one burst, so the all-burst count array is
            // never empty.
            if (burstNumber1 <= 0)
            {
                burstNumber1 = 1;
            }
            int activeBurstNum = 0;
            // Active bursts are counted only among the first NumBursts entries. When the zone
            // holds fewer entries than NumBursts, every declared burst is assumed active.
            if (oZ.Count >= burstNumber1)
            {
                for (int i = 0; i < burstNumber1; i++)
                {
                    WiMaxOfdmaDownlinkBurst burst = (WiMaxOfdmaDownlinkBurst)oZ[i];
                    if (burst.Active)
                    {
                        activeBurstNum++;
                    }
                }
            }
            else
            {
                activeBurstNum = burstNumber1;
            }

            // m_burstIndexV maps each active slot to the burst's position in the zone list. Like
            // the ref arrays below, it is reallocated only when its size changes and is otherwise
            // reused across calls.
            if (m_burstIndexV == null || m_burstIndexV.Length != activeBurstNum)
            {
                m_burstIndexV = new int[activeBurstNum];
            }

            if (pairCountV == null || pairCountV.Length != activeBurstNum)
            {
                pairCountV = new int[activeBurstNum];
            }

            if (dataModFmtV == null || dataModFmtV.Length != activeBurstNum)
            {
                dataModFmtV = new WiMaxVsaOFDMADataToneModFmt[activeBurstNum];
            }

            if (boostingV == null || boostingV.Length != activeBurstNum)
            {
                boostingV = new float[activeBurstNum];
            }

            // Slots that no walker writes must read as zero instead of keeping counts from an
            // earlier call.
            for (int i = 0; i < activeBurstNum; i++)
            {
                pairCountV.SetValue(0, i);
            }

            symList.Clear();
            subchList.Clear();
            burstNumber.Clear();

            if (m_gridV == null || m_gridV.Length != gridSize)
            {
                m_gridV = new int[gridSize];
            }

            // -1 marks a free cell. Walkers write the owning burst's index and treat any
            // non-negative value as occupied.
            for (int i = 0; i < gridSize; i++)
            {
                m_gridV.SetValue(-1, i);
            }

            // The all-burst counts are sized by the declared burst count and indexed by zone list
            // position, not by active slot.
            if (pairCountAllV == null || pairCountAllV.Length != burstNumber1)
            {
                pairCountAllV = new int[burstNumber1];
            }

            for (int i = 0; i < burstNumber1; i++)
            {
                pairCountAllV.SetValue(0, i);
            }

            symListAll.Clear();
            subchListAll.Clear();
            burstNumberAll.Clear();

            // m_gridAllV records every burst whether active or not. This is the grid the walkers
            // test for overlap.
            if (m_gridAllV == null || m_gridAllV.Length != gridSize)
            {
                m_gridAllV = new int[gridSize];
            }

            for (int i = 0; i < gridSize; i++)
            {
                m_gridAllV.SetValue(-1, i);
            }

            // Parse FCH and DLMAP
            int activeBurstIndex = 0;

            // These lists are scratch buffers that the walker appends to before they are copied
            // into the caller's lists. They are cleared first so cells from an earlier call are
            // not appended again.
            m_FchSymV.Clear();
            m_FchSubchV.Clear();
            m_FchBurstNumber.Clear();
            m_FchSymAllV.Clear();
            m_FchSubchAllV.Clear();
            m_FchBurstNumberAll.Clear();

            // Only the first FCH burst found is placed; the loop breaks after it.
            for (int i = 0; i < oZ.Count; i++)
            {
                WiMaxOfdmaDownlinkBurst dlBurst = (WiMaxOfdmaDownlinkBurst)oZ[i];
                dlBurst.Index = i;
                if (dlBurst.DownlinkBurstType == WiMaxVsaOFDMADownlinkBurstType.vsaOFDMADownlinkBurstTypeFCH)
                {
                    // Placement is skipped when the burst's list position or the current active
                    // slot falls outside the count arrays.
                    if (pairCountAllV.Length > i && pairCountV.Length > activeBurstIndex)
                    {
                        // The trailing arguments fill subchInZone, symsInZone, symsInGap and
                        // maxNumSyms in that order. So the zone length becomes symsInZone,
                        // maxNumSymsPerBurst (0) becomes symsInGap, and symTotal becomes
                        // maxNumSyms.
                        bCollision = bCollision | ParseGeometry(dlBurst.Active, false, dlBurst, oZ, m_gridV, m_FchSymV, m_FchSubchV, m_FchBurstNumber, pairCountV, dataModFmtV, boostingV, activeBurstIndex,
                            m_gridAllV, m_FchSymAllV, m_FchSubchAllV, m_FchBurstNumberAll, pairCountAllV, i, null,
                            subchInZone, symInterval, maxNumSymsPerBurst, symTotal);

                        symListAll.AddRange(m_FchSymAllV);
                        subchListAll.AddRange(m_FchSubchAllV);
                        burstNumberAll.AddRange(m_FchBurstNumberAll);

                        // Only an active FCH adds to the active lists and takes the next active
                        // slot. An inactive one still fills the all-burst lists and m_gridAllV.
                        if (dlBurst.Active)
                        {
                            symList.AddRange(m_FchSymV);
                            subchList.AddRange(m_FchSubchV);
                            burstNumber.AddRange(m_FchBurstNumber);
                            if (m_burstIndexV.Length > activeBurstIndex)
                            {
                                m_burstIndexV[activeBurstIndex] = dlBurst.Index;
                            }
                            activeBurstIndex++;
                        }
                    }

                    // Apart from any placement error, the FCH also counts as a collision unless
                    // its all-burst cell count is exactly 8 or 2.
                    bCollision = bCollision | (pairCountAllV[i] != 8 && pairCountAllV[i] != 2);
                    break;
                }

            }

            // The DLMAP scratch lists are cleared for the same reason as the FCH lists.
            m_DlmapSymV.Clear();
            m_DlmapSubchV.Clear();
            m_DlmapBurstNumber.Clear();
            m_DlmapSymAllV.Clear();
            m_DlmapSubchAllV.Clear();
            m_DlmapBurstNumberAll.Clear();

            for (int i = 0; i < oZ.Count; i++)
            {
                WiMaxOfdmaDownlinkBurst dlBurst = (WiMaxOfdmaDownlinkBurst)oZ[i];
                dlBurst.Index = i;
                if (dlBurst.DownlinkBurstType == WiMaxVsaOFDMADownlinkBurstType.vsaOFDMADownlinkBurstTypeDLMAP)
                {
                    // The DLMAP is expected to use wrapped allocation. It goes straight to the
                    // slot-wise walker, bypassing ParseGeometry's choice based on wrap type.
                    Agilent.SA.Utils.AssertUtil.DebugAssert(Name, dlBurst.AllocType == WiMaxVsaOFDMABurstAllocType.vsaOFDMABurstAllocTypeWrap);

                    // Unlike the FCH loop, an out-of-range position here ends the DLMAP search
                    // without placing anything.
                    if (pairCountAllV.Length <= i || pairCountV.Length <= activeBurstIndex)
                    {
                        break;
                    }

                    // subchInZone is passed both as the zone width and as subchPerBand, so the
                    // whole zone forms one band. SymbolsPerSlot sets the slot height, and symTotal
                    // is the maxNumSyms limit.
                    bCollision = bCollision | ParseGeometryWrappedV(dlBurst.Active, dlBurst, m_gridV, m_DlmapSymV, m_DlmapSubchV, m_DlmapBurstNumber, pairCountV, dataModFmtV, boostingV, activeBurstIndex,
                        m_gridAllV, m_DlmapSymAllV, m_DlmapSubchAllV, m_DlmapBurstNumberAll, pairCountAllV, i,
                        subchInZone, symInterval, maxNumSymsPerBurst, subchInZone, oZ.SymbolsPerSlot, symTotal);
                    symListAll.AddRange(m_DlmapSymAllV);
                    subchListAll.AddRange(m_DlmapSubchAllV);
                    burstNumberAll.AddRange(m_DlmapBurstNumberAll);
                    if (dlBurst.Active)
                    {
                        symList.AddRange(m_DlmapSymV);
                        subchList.AddRange(m_DlmapSubchV);
                        burstNumber.AddRange(m_DlmapBurstNumber);
                        if (m_burstIndexV.Length > activeBurstIndex)
                        {
                            m_burstIndexV[activeBurstIndex] = dlBurst.Index;
                        }
                        activeBurstIndex++;
                    }

                    break;
                }
            }



            // Normal bursts write straight into the caller's lists in zone list order, after the
            // FCH and DLMAP have claimed their cells.
            for (int i = 0; i < oZ.Count; i++)
            {
                WiMaxOfdmaDownlinkBurst dlBurst = (WiMaxOfdmaDownlinkBurst)oZ[i];
                dlBurst.Index = i;
                if (dlBurst.DownlinkBurstType == WiMaxVsaOFDMADownlinkBurstType.vsaOFDMADownlinkBurstTypeNormal)
                {
                    // An inactive burst is still parsed at the current active slot and writes a
                    // zero count there. The next active burst overwrites that slot, because
                    // activeBurstIndex is not advanced.
                    bCollision = bCollision | ParseGeometry(dlBurst.Active, false, dlBurst, oZ, m_gridV, symList, subchList, burstNumber, pairCountV, dataModFmtV, boostingV, activeBurstIndex,
                        m_gridAllV, symListAll, subchListAll, burstNumberAll, pairCountAllV, i, null,
                        subchInZone, symInterval, maxNumSymsPerBurst, symTotal);
                    if (dlBurst.Active)
                    {
                        if (m_burstIndexV.Length > activeBurstIndex)
                        {
                            m_burstIndexV[activeBurstIndex] = dlBurst.Index;
                        }
                        activeBurstIndex++;
                    }
                }
            }

        }

        /// <summary>
        /// Uplink counterpart of CalcAllocationsDL, with the same sizing, reset and output layout.
        /// Placement runs in two passes: CDMA, PAPR and FFB bursts first, then normal bursts. The
        /// first pass records the special bursts' indices so that, for some definitions, normal
        /// bursts may step over cells those bursts already hold.
        /// </summary>
        void CalcAllocationsUL(WiMaxOfdmaUplinkZone oZ, ref int[] pairCountV, ref WiMaxVsaOFDMADataToneModFmt[] dataModFmtV, ref float[] boostingV, ArrayList symList, ArrayList subchList, ArrayList burstNumber, ref int[] pairCountAllV, ArrayList symListAll, ArrayList subchListAll, ArrayList burstNumberAll, ref bool bCollision)
        {
            bCollision = false;

            int symInterval = oZ.SymbolLength;
            int subchPerBand = oZ.SymbolsPerSlot;
            int symTotal = oZ.LastSymInFrame + 1;

            // Same slot trimming as the downlink path. Example: symTotal 20, SymbolOffset 1 and
            // slot height 3 leave 19 symbols, trimmed to 18, so symTotal becomes 19.
            if ((symTotal - oZ.SymbolOffset) % subchPerBand != 0)
            {
                symTotal = (symTotal - oZ.SymbolOffset) / subchPerBand * subchPerBand + oZ.SymbolOffset;
            }

            if (symInterval + oZ.SymbolOffset > symTotal)
            {
                bCollision = true;
            }

            int subchInZone = oZ.NumSubchannels;

            // Check burst number
            int maxNumSymsPerBurst = 0;
            int burstNumber1 = oZ.NumBursts;

            if (burstNumber1 <= 0)
            {
                burstNumber1 = 1;
            }

            int burstNumberActive = 0;
            if (oZ.Count >= burstNumber1)
            {
                for (int i = 0; i < burstNumber1; i++)
                {
                    WiMaxOfdmaBurst burst = (WiMaxOfdmaBurst)oZ[i];
                    if (burst.Active)
                    {
                        burstNumberActive++;
                    }
                }
            }
            else
            {
                burstNumberActive = burstNumber1;
            }

            if (m_burstIndexV == null || m_burstIndexV.Length != burstNumberActive)
            {
                m_burstIndexV = new int[burstNumberActive];
            }

            // Collects the zone indices of the CDMA, PAPR and FFB bursts to use as the exclusion
            // set.
            ArrayList burstList = new ArrayList();

            if (pairCountV == null || pairCountV.Length != burstNumberActive)
            {
                pairCountV = new int[burstNumberActive];
            }

            if (dataModFmtV == null || dataModFmtV.Length != burstNumberActive)
            {
                dataModFmtV = new WiMaxVsaOFDMADataToneModFmt[burstNumberActive];
            }

            if (boostingV == null || boostingV.Length != burstNumberActive)
            {
                boostingV = new float[burstNumberActive];
            }

            for (int i = 0; i < burstNumberActive; i++)
            {
                pairCountV.SetValue(0, i);
            }

            symList.Clear();
            subchList.Clear();
            burstNumber.Clear();

            // Unlike the downlink path, the grid size is computed here, after the per-active
            // arrays are prepared. The layout is the same: symbol * subchInZone + subchannel.
            int gridSize = subchInZone * symInterval;
            if (m_gridV == null || m_gridV.Length != gridSize)
            {
                m_gridV = new int[gridSize];
            }

            for (int i = 0; i < gridSize; i++)
            {
                m_gridV.SetValue(-1, i);
            }

            if (pairCountAllV == null || pairCountAllV.Length != burstNumber1)
            {
                pairCountAllV = new int[burstNumber1];
            }

            for (int i = 0; i < burstNumber1; i++)
            {
                pairCountAllV.SetValue(0, i);
            }

            symListAll.Clear();
            subchListAll.Clear();
            burstNumberAll.Clear();

            if (m_gridAllV == null || m_gridAllV.Length != gridSize)
            {
                m_gridAllV = new int[gridSize];
            }

            for (int i = 0; i < gridSize; i++)
            {
                m_gridAllV.SetValue(-1, i);
            }

            int activeBurstIndex = 0;

            // First pass: each CDMA, PAPR or FFB burst, in list order, with no exclusion set, so
            // any overlap among them is an error.
            for (int i = 0; i < oZ.Count; i++)
            {
                WiMaxOfdmaUplinkBurst ulBurst = (WiMaxOfdmaUplinkBurst)oZ[i];
                ulBurst.Index = i;
                if (ulBurst.UplinkBurstType == WiMaxVsaOFDMAUplinkBurstType.vsaOFDMAUplinkBurstTypeCDMA || ulBurst.UplinkBurstType == WiMaxVsaOFDMAUplinkBurstType.vsaOFDMAUplinkBurstTypePAPR || ulBurst.UplinkBurstType == WiMaxVsaOFDMAUplinkBurstType.vsaOFDMAUplinkBurstTypeFFB)
                {
                    bCollision = bCollision | ParseGeometry(ulBurst.Active, false, ulBurst, oZ, m_gridV, symList, subchList, burstNumber, pairCountV, dataModFmtV, boostingV, activeBurstIndex,
                        m_gridAllV, symListAll, subchListAll, burstNumberAll, pairCountAllV, i, null,
                        subchInZone, symInterval, maxNumSymsPerBurst, symTotal);

                    // Inserting at the front leaves the list in reverse order. The walker only
                    // tests membership with IndexOf, so the order has no effect.
                    burstList.Insert(0, ulBurst.Index);

                    if (ulBurst.Active)
                    {
                        if (m_burstIndexV.Length > activeBurstIndex)
                        {
                            m_burstIndexV[activeBurstIndex] = ulBurst.Index;
                        }
                        activeBurstIndex++;
                    }
                }
            }

            for (int i = 0; i < oZ.Count; i++)
            {
                WiMaxOfdmaUplinkBurst ulBurst = (WiMaxOfdmaUplinkBurst)oZ[i];
                ulBurst.Index = i;
                if (ulBurst.UplinkBurstType == WiMaxVsaOFDMAUplinkBurstType.vsaOFDMAUplinkBurstTypeNormal)
                {
                    // The Definition variable decides whether special-burst cells may be skipped.
                    // MapFile and Auto pass burstList, while Manual passes null, so every overlap
                    // counts as a collision. Only the symbol-wise wrapped walker uses the set. For
                    // any other Definition value nothing is placed for this burst, yet an active
                    // burst still takes an active slot below.
                    switch ((WiMaxVsaOFDMADefinition)(m_Variables["Definition"].Value))
                    {
                        case WiMaxVsaOFDMADefinition.vsaOFDMADefinitionMapFile:
                        case WiMaxVsaOFDMADefinition.vsaOFDMADefinitionAuto:
                            bCollision = bCollision | ParseGeometry(ulBurst.Active, false, ulBurst, oZ, m_gridV, symList, subchList, burstNumber, pairCountV, dataModFmtV, boostingV, activeBurstIndex,
                                m_gridAllV, symListAll, subchListAll, burstNumberAll, pairCountAllV, i, burstList,
                                subchInZone, symInterval, maxNumSymsPerBurst, symTotal);
                            break;

                        case WiMaxVsaOFDMADefinition.vsaOFDMADefinitionManual:
                            bCollision = bCollision | ParseGeometry(ulBurst.Active, false, ulBurst, oZ, m_gridV, symList, subchList, burstNumber, pairCountV, dataModFmtV, boostingV, activeBurstIndex,
                                m_gridAllV, symListAll, subchListAll, burstNumberAll, pairCountAllV, i, null,
                                subchInZone, symInterval, maxNumSymsPerBurst, symTotal);
                            break;
                    }

                    // The active slot advances for every active normal burst, whichever branch
                    // ran.
                    if (ulBurst.Active)
                    {
                        if (m_burstIndexV.Length > activeBurstIndex)
                        {
                            m_burstIndexV[activeBurstIndex] = ulBurst.Index;
                        }
                        activeBurstIndex++;
                    }

                }
            }

        }

        /// <summary>
        /// Chooses the walker from the burst's allocation type and the zone's wrap type. Wrapped
        /// bursts in a symbol-wrap zone, except the DLMAP, go symbol by symbol through
        /// ParseGeometryWrapped. Other wrapped bursts go slot by slot through
        /// ParseGeometryWrappedV, using the zone's full subchannel count as the band width, and
        /// anything else is treated as a rectangle. Only the symbol-wise walker uses
        /// exclusionBurstSet, and only the rectangle walker uses isException.
        /// </summary>
        bool ParseGeometry(bool isActive, bool isException, WiMaxOfdmaBurst oB, WiMaxOfdmaZone oZ, int[] gridV, ArrayList symV, ArrayList subchV, ArrayList burstNumber, int[] pairCountV, WiMaxVsaOFDMADataToneModFmt[] dataModFmtV, float[] boostingV, int totalPairsIndex, int[] gridAllV, ArrayList symAllV, ArrayList subchAllV, ArrayList burstNumberAll, int[] totalPairsAll, int totalPairsAllIndex, ArrayList exclusionBurstSet, int subchInZone, int symsInZone, int symsInGap, int maxNumSyms)
        {
            if (oB.AllocType == WiMaxVsaOFDMABurstAllocType.vsaOFDMABurstAllocTypeWrap)
            {
                if (oZ.WrapType == WiMaxVsaOFDMAWrapType.vsaOFDMAWrapTypeSym && oB.DownlinkBurstType != WiMaxVsaOFDMADownlinkBurstType.vsaOFDMADownlinkBurstTypeDLMAP)
                {
                    return ParseGeometryWrapped(isActive, oB, gridV, symV, subchV, burstNumber, pairCountV, dataModFmtV, boostingV, totalPairsIndex, gridAllV, symAllV, subchAllV, burstNumberAll, totalPairsAll, totalPairsAllIndex, exclusionBurstSet,
                        subchInZone, symsInZone, symsInGap, maxNumSyms);
                }
                else
                {
                    return ParseGeometryWrappedV(isActive, oB, gridV, symV, subchV, burstNumber, pairCountV, dataModFmtV, boostingV, totalPairsIndex, gridAllV, symAllV, subchAllV, burstNumberAll, totalPairsAll, totalPairsAllIndex,
                        subchInZone, symsInZone, symsInGap, oZ.NumSubchannels, oZ.SymbolsPerSlot, maxNumSyms);
                }
            }
            else
            {
                //Contract to be Rect
                Agilent.SA.Utils.AssertUtil.DebugAssert(Name, oB.AllocType == WiMaxVsaOFDMABurstAllocType.vsaOFDMABurstAllocTypeRect);
                return ParseGeometryRect(isActive, isException, oB, gridV, symV, subchV, burstNumber, pairCountV, dataModFmtV, boostingV, totalPairsIndex, gridAllV, symAllV, subchAllV, burstNumberAll, totalPairsAll, totalPairsAllIndex,
                    subchInZone, symsInZone, maxNumSyms);
            }
        }

        /// <summary>
        /// Fills SymInterval symbols from SymOffset by SubchInterval subchannels from SubchOffset,
        /// after snapping the symbol range to whole slots. A cell is claimed only if it is free in
        /// gridAllV, and gridV is written only for active bursts. Returns true on misalignment,
        /// out-of-range cells or overlap; the valid cells are still placed.
        /// </summary>
        bool ParseGeometryRect(bool isActive, bool isException, WiMaxOfdmaBurst oB, int[] gridV, ArrayList symV, ArrayList subchV, ArrayList burstNumber, int[] pairCountV, WiMaxVsaOFDMADataToneModFmt[] dataModFmtV, float[] boostingV, int totalPairsIndex, int[] gridAllV, ArrayList symAllV, ArrayList subchAllV, ArrayList burstNumberAll, int[] totalPairsAll, int totalPairsAllIndex, int subchInZone, int symsInZone, int maxNumSyms)
        {
            bool addBurstError = false;
            int allpairCount = 0;
            int pairCount = 0;

            Agilent.SA.Utils.AssertUtil.DebugAssert(Name, gridV.Length == symsInZone * subchInZone);
            Agilent.SA.Utils.AssertUtil.DebugAssert(Name, gridV.Length == gridAllV.Length);

            // A larger maxNumSyms raises the symbol limit. Cells past the real grid are still
            // rejected by the length check on gridAllV below.
            if (maxNumSyms > symsInZone)
            {
                symsInZone = maxNumSyms;
            }

            // Without a parent zone the slot height is 1, which makes every offset aligned.
            int slotLen = 1;
            if (oB.Parent != null)
            {
                slotLen = oB.Parent.SymbolsPerSlot;
            }

            int symStart = oB.SymOffset;
            // Non-CDMA bursts must start on a slot boundary; a misaligned start is rounded up and
            // flagged. Example: SymOffset 4 with slot height 3 gives 4 % 3 = 1, so symStart
            // becomes (4 / 3 + 1) * 3 = 6.
            if (oB.UplinkBurstType != WiMaxVsaOFDMAUplinkBurstType.vsaOFDMAUplinkBurstTypeCDMA && symStart % slotLen != 0)
            {
                addBurstError = true;
                symStart = (oB.SymOffset / slotLen + 1) * slotLen;
            }

            // The end is rounded down in the same way. Example: SymOffset 4 and SymInterval 4 give
            // an end of 8, rounded to 6, so with start 6 no symbol is placed.
            int symEnd = oB.SymOffset + oB.SymInterval;
            if (oB.UplinkBurstType != WiMaxVsaOFDMAUplinkBurstType.vsaOFDMAUplinkBurstTypeCDMA && symEnd % slotLen != 0)
            {
                addBurstError = true;
                symEnd = (symEnd) / slotLen * slotLen;
            }

            // Out-of-range symbols and subchannels are flagged and skipped. The loop keeps going
            // so the in-range part of the burst is still placed.
            for (int symN = symStart; symN < symEnd; symN++)
            {
                if (symN >= symsInZone)
                {
                    addBurstError = true;
                    continue;
                }

                // The index of the burst's first subchannel in this symbol row. It is advanced in
                // step with subN.
                int grid = symN * subchInZone + oB.SubchOffset;
                if (grid < 0)
                {
                    addBurstError = true;
                    continue;
                }
                for (int subN = oB.SubchOffset; subN < oB.SubchOffset + oB.SubchInterval; subN++)
                {
                    if (subN >= subchInZone)
                    {
                        addBurstError = true;
                        continue;
                    }

                    // A cell already owned by any burst, active or not, makes this burst report an
                    // error and leaves the earlier owner in place.
                    if (gridAllV.Length > grid && gridAllV[grid] < 0)
                    {
                        gridAllV[grid] = oB.Index;

                        // For an exception burst the cell is reserved in gridAllV but left out of
                        // the all-burst lists and count. The active lists may then hold cells that
                        // the all-burst lists lack.
                        if (!isException)
                        {
                            symAllV.Add(symN);
                            subchAllV.Add(subN);
                            burstNumberAll.Add(oB.Index);
                            allpairCount++;
                        }

                        if (isActive)
                        {
                            gridV[grid] = oB.Index;

                            symV.Add(symN);
                            subchV.Add(subN);
                            burstNumber.Add(oB.Index);
                            pairCount++;
                        }

                    }
                    else
                    {
                        addBurstError = true;
                    }

                    // Keeps grid equal to symN * subchInZone + subN for the next subchannel.
                    grid++;
                }
            }

            // Per-burst results are written only when the slot index fits. An inactive burst also
            // writes here, with a zero count.
            if (pairCountV.Length > totalPairsIndex)
            {
                pairCountV.SetValue(pairCount, totalPairsIndex);

                dataModFmtV[totalPairsIndex] = oB.DataModFormat;
                boostingV[totalPairsIndex] = (float)oB.BoostLevel;
            }

            // The all-burst count is stored at the burst's zone list position.
            if (totalPairsAll.Length > totalPairsAllIndex)
            {
                totalPairsAll.SetValue(allpairCount, totalPairsAllIndex);
            }

            return addBurstError;
        }

        /// <summary>
        /// Places SymInterval cells by walking forward in time along one subchannel. At symsInZone
        /// it moves to the next subchannel and restarts at symbol symsInGap. Example: symsInZone 4,
        /// symsInGap 0, start symbol 2, subchannel 1 and SymInterval 5 give cells (2,1), (3,1),
        /// (0,2), (1,2), (2,2).
        /// </summary>
        bool ParseGeometryWrapped(bool isActive, WiMaxOfdmaBurst oB, int[] gridV, ArrayList symV, ArrayList subchV, ArrayList burstNumber, int[] pairCountV, WiMaxVsaOFDMADataToneModFmt[] dataModFmtV, float[] boostingV, int totalPairsIndex, int[] gridAllV, ArrayList symAllV, ArrayList subchAllV, ArrayList burstNumberAll, int[] totalPairsAll, int totalPairsAllIndex, ArrayList exclusionBurstSet, int subchInZone, int symsInZone, int symsInGap, int maxNumSyms)
        {
            bool addBurstError = false;
            int pairCount = 0;
            int allpairCount = 0;

            Agilent.SA.Utils.AssertUtil.DebugAssert(Name, gridV.Length == symsInZone * subchInZone);
            Agilent.SA.Utils.AssertUtil.DebugAssert(Name, gridAllV.Length == gridV.Length);

            int subchN = oB.SubchOffset;
            Agilent.SA.Utils.AssertUtil.DebugAssert(Name, subchN >= 0);
            // A start position past the zone is clamped to its edge and flagged.
            if (subchN >= subchInZone)
            {
                subchN = subchInZone;
                addBurstError = true;
            }

            int symN = oB.SymOffset;
            Agilent.SA.Utils.AssertUtil.DebugAssert(Name, symN >= 0);
            if (symN >= symsInZone)
            {
                symN = symsInZone;
                addBurstError = true;
            }

            // Each iteration consumes one of the SymInterval cells. Out-of-range, past-maxNumSyms
            // and conflicting cells are consumed with an error. A cell owned by a burst in
            // exclusionBurstSet is stepped over without being consumed.
            for (int i = 0; i < oB.SymInterval; i++)
            {
                int grid = symN * subchInZone + subchN;
                if (gridAllV.Length <= grid || grid < 0)
                {
                    addBurstError = true;
                }
                else if (symN >= maxNumSyms)
                {
                    addBurstError = true;
                }
                else if (gridAllV[grid] < 0)
                {
                    gridAllV[grid] = oB.Index;
                    allpairCount++;

                    symAllV.Add(symN);
                    subchAllV.Add(subchN);
                    burstNumberAll.Add(oB.Index);

                    if (isActive)
                    {
                        gridV[grid] = oB.Index;
                        pairCount++;
                        symV.Add(symN);
                        subchV.Add(subchN);
                        burstNumber.Add(oB.Index);

                    }
                }
                else
                {
                    // With no exclusion set, any overlap is an error.
                    if (exclusionBurstSet == null)
                    {
                        addBurstError = true;
                    }
                    //Some data are exception burst and others are not exception burst
                    else if (exclusionBurstSet.IndexOf(gridAllV[grid]) == -1)
                    {
                        addBurstError = true;
                    }
                    else
                    {
                        // Undoes the loop increment so the skipped cell does not count toward
                        // SymInterval. The position still advances below, so the walk moves on.
                        i--;
                    }
                }

                // Wraps to the next subchannel at the zone's symbol limit, resuming at symsInGap.
                symN++;
                if (symN >= symsInZone)
                {
                    subchN++;
                    symN = symsInGap;
                }
            }

            if (pairCountV.Length > totalPairsIndex)
            {
                pairCountV.SetValue(pairCount, totalPairsIndex);

                dataModFmtV[totalPairsIndex] = oB.DataModFormat;
                boostingV[totalPairsIndex] = (float)oB.BoostLevel;
            }

            if (totalPairsAll.Length > totalPairsAllIndex)
            {
                totalPairsAll.SetValue(allpairCount, totalPairsAllIndex);
            }

            return addBurstError;
        }

        /// <summary>
        /// Places a wrapped burst slot by slot, where each slot is slotLen consecutive symbols on
        /// one subchannel. The walk advances through subchannels within a band of subchPerBand,
        /// then moves one slot later in time. After the zone's last slot it returns to slot
        /// symsInGap / slotLen in the next band. Only SymInterval / slotLen whole slots are placed,
        /// so any remainder symbols are dropped.
        /// </summary>
        bool ParseGeometryWrappedV(bool isActive, WiMaxOfdmaBurst oB, int[] gridV, ArrayList symV, ArrayList subchV, ArrayList burstNumber, int[] pairCountV, WiMaxVsaOFDMADataToneModFmt[] dataModFmtV, float[] boostingV, int totalPairsIndex, int[] gridAllV, ArrayList symAllV, ArrayList subchAllV, ArrayList burstNumberAll, int[] totalPairsAll, int totalPairsAllIndex,
            int subchInZone, int symsInZone, int symsInGap, int subchPerBand, int slotLen, int maxNumSyms)
        {
            bool addBurstError = false;

            // Example: SymInterval 8, slotLen 2, SubchOffset 0 and subchPerBand 30 give 4 slots.
            // With SymOffset 1, symSlot is 0, so the slots start at symbol 0 on subchannels 0, 1,
            // 2 and 3.
            int symRanges = oB.SymInterval / slotLen;
            int subN = oB.SubchOffset / subchPerBand;
            int subchMod = oB.SubchOffset % subchPerBand;
            int symSlot = oB.SymOffset / slotLen;
            int symSlotPerZone = symsInZone / slotLen;
            int subBands = subchInZone / subchPerBand;
            // Set once the bands run out. The next slot is then flagged and the walk stops.
            bool toEnd = false;

            int subchN = oB.SubchOffset;
            int symN = oB.SymOffset;
            int pairCount = 0;
            int allpairCount = 0;

            for (int r = 0; r < symRanges; r++)
            {
                // The position is rebuilt on each slot from the band, the offset within the band
                // and the slot in time.
                subchN = subN * subchPerBand + subchMod;
                symN = symSlot * slotLen;
                if (toEnd)
                {
                    addBurstError = true;
                    break;
                }

                for (int s = 0; s < slotLen; s++)
                {
                    int grid = (symN + s) * subchInZone + subchN;
                    if (gridAllV.Length <= grid || grid < 0)
                    {
                        addBurstError = true;
                        continue;
                    }

                    // Ignore ranges out of zone
                    if (symN >= maxNumSyms || subchN >= subchPerBand)
                    {
                        addBurstError = true;
                        continue;
                    }

                    if (gridAllV[grid] < 0)
                    {
                        gridAllV[grid] = oB.Index;
                        allpairCount++;

                        symAllV.Add(symN + s);
                        subchAllV.Add(subchN);
                        burstNumberAll.Add(oB.Index);

                        if (isActive)
                        {
                            gridV[grid] = oB.Index;
                            pairCount++;

                            symV.Add(symN + s);
                            subchV.Add(subchN);
                            burstNumber.Add(oB.Index);
                        }

                    }
                    else
                    {
                        addBurstError = true;
                    }
                }

                // Moves to the next subchannel in the band. Past the band's end it moves one slot
                // later, and past the zone's last slot it moves to the next band.
                subchMod++;
                if (subchMod >= subchPerBand)
                {
                    subchMod = 0;
                    symSlot++;
                    if (symSlot >= symSlotPerZone)
                    {
                        symSlot = symsInGap / slotLen;
                        subN++;

                        if (subN >= subBands)
                        {
                            toEnd = true;
                        }
                    }
                }
            }

            if (pairCountV.Length > totalPairsIndex)
            {
                pairCountV.SetValue(pairCount, totalPairsIndex);

                dataModFmtV[totalPairsIndex] = oB.DataModFormat;
                boostingV[totalPairsIndex] = (float)oB.BoostLevel;
            }

            if (totalPairsAll.Length > totalPairsAllIndex)
            {
                totalPairsAll.SetValue(allpairCount, totalPairsAllIndex);
            }

            return addBurstError;
        }

        
        /// <summary>
        /// Compares each active burst's type, STC mode and pilot pattern with the cached arrays and
        /// updates any that differ. Returns true if at least one changed. With isBase every entry
        /// is reset to 0. Otherwise each burst is cast to an uplink burst, so the zone must hold
        /// uplink bursts. The arrays are indexed by active position and must have room for every
        /// active burst.
        /// </summary>
        bool CalcBurstTypeParameter(WiMaxOfdmaZone oZ, bool isBase)
        {
            bool isChanged = false;

            int blkIndex = 0;
            foreach (WiMaxOfdmaBurst burst in oZ)
            {
                if (burst.Active)
                {

                    if (isBase)
                    {
                        if (m_TypeArray[blkIndex] != 0)
                        {
                            isChanged = true;
                            m_TypeArray[blkIndex] = 0;
                        }

                        if (m_UlStcModeArray[blkIndex] != 0)
                        {
                            isChanged = true;
                            m_UlStcModeArray[blkIndex] = 0;
                        }

                        if (m_UlPilotPatternArray[blkIndex] != 0)
                        {
                            isChanged = true;
                            m_UlPilotPatternArray[blkIndex] = 0;
                        }
                    }
                    else
                    {
                        if (m_TypeArray[blkIndex] != (int)((WiMaxOfdmaUplinkBurst)burst).UplinkBurstType)
                        {
                            isChanged = true;
                            m_TypeArray[blkIndex] = (int)((WiMaxOfdmaUplinkBurst)burst).UplinkBurstType;
                        }

                        if (m_UlStcModeArray[blkIndex] != (int)((WiMaxOfdmaUplinkBurst)burst).StcMode)
                        {
                            isChanged = true;
                            m_UlStcModeArray[blkIndex] = (int)((WiMaxOfdmaUplinkBurst)burst).StcMode;
                        }

                        if (m_UlPilotPatternArray[blkIndex] != (int)((WiMaxOfdmaUplinkBurst)burst).PilotPattern)
                        {
                            isChanged = true;
                            m_UlPilotPatternArray[blkIndex] = (int)((WiMaxOfdmaUplinkBurst)burst).PilotPattern;
                        }
                    }

                    blkIndex++;
                }
            }


            // The arrays are handed to the vectors on every call, whether or not anything changed.
            m_vBType.Data = m_TypeArray;
            m_vBStcMode.Data = m_UlStcModeArray;
            m_vBPilotPattern.Data = m_UlPilotPatternArray;

            return isChanged;
        }

        /// <summary>
        /// Converts the modulation variable to an integer code: 1 for QPSK, 2 for QAM16 and 3 for
        /// QAM64, with any other format also giving 1. The changed flag from ApplyBebopParameter is
        /// returned unchanged.
        /// </summary>
        private bool SetModFmtInBebop(Hashtable parameters)
        {
            bool fChanged = false;
            WiMaxVsaOFDMADataToneModFmt modFmt = (WiMaxVsaOFDMADataToneModFmt)(m_Variables["fofdmDataModFmt"].Value);
            int value = 0;
            switch (modFmt)
            {
                case WiMaxVsaOFDMADataToneModFmt.QAM16:
                    value = 2;
                    break;
                case WiMaxVsaOFDMADataToneModFmt.QAM64:
                    value = 3;
                    break;
                case WiMaxVsaOFDMADataToneModFmt.QPSK:
                default:
                    value = 1;
                    break;
            }

            fChanged = ApplyBebopParameter(parameters, "fofdmDataModFmt", value);

            return fChanged;
        }

        /// <summary>
        /// Derives downlink zone settings: the zone type code, the subcarrier range from the FFT
        /// size and zone type, and the maximum subchannel count. The count is also written back to
        /// the zone, where the allocation grid later reads NumSubchannels. Slot length is set to 1.
        /// isChanged is never assigned, so every path returns false.
        /// </summary>
        bool ComputeZoneDepParms(WiMaxOfdmaDownlinkZone oZ)
        {
            bool isChanged = false;
            int varZoneType = 1;
            // The codes are PUSC 1, AMC 2, FUSC 3 and OFUSC 4. An unknown type calls DebugAssert
            // and keeps code 1.
            switch (oZ.ZoneType)
            {
                case WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypePUSC:
                    varZoneType = 1;
                    break;
                case WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypeFUSC:
                    varZoneType = 3;
                    break;
                case WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypeOFUSC:
                    varZoneType = 4;
                    break;
                case WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypeAMC:
                    varZoneType = 2;
                    break;
                default:
                    Agilent.SA.Utils.AssertUtil.DebugAssert(Name, false, "Unknown DL zone type.");
                    break;
            }

            int subcarIntervalVar;
            int firstIdxVar;
            int lastIdxVar;

            WiMaxVsaOFDMAFftSize oFftSize = (WiMaxVsaOFDMAFftSize)(m_Variables["wmanOfdmaFFTLength"].Value);
            int zoneNumberOfSubchannels = oZ.GetMaxNumSubch();
            GetMinMaxBin(out firstIdxVar, out lastIdxVar, oFftSize, oZ.ZoneType);
            // The bin range is inclusive at both ends: first 10 and last 20 give an interval of
            // 11.
            subcarIntervalVar = lastIdxVar - firstIdxVar + 1;

            m_Variables["SlotLen"].Value = 1;
            m_Variables["wmanOfdmaSubcarrierInterval"].Value = subcarIntervalVar;
            m_Variables["wmanOfdmaSubcarIndx"].Value = firstIdxVar;
            m_Variables["ZoneSubcarMax"].Value = lastIdxVar;
            m_Variables["wmanOfdmaZoneType"].Value = varZoneType;
            m_Variables["Zone Number of Subchannels"].Value = zoneNumberOfSubchannels;
            oZ.NumSubchannels = zoneNumberOfSubchannels;

            return isChanged;
        }
        
        /// <summary>
        /// Uplink counterpart with codes PUSC 1, AMC 2 and OPUSC 5, and a slot length of 3. The
        /// subchannel count is stored on the zone before the bin range is read. The same inclusive
        /// interval rule applies, and nothing is returned.
        /// </summary>
        void ComputeZoneDepParms(WiMaxOfdmaUplinkZone oZ)
        {
            int varZoneType = 1;
            switch (oZ.ZoneType)
            {
                case WiMaxVsaOFDMAUplinkZoneType.vsaOFDMAUplinkZoneTypePUSC:
                    varZoneType = 1;
                    break;
                case WiMaxVsaOFDMAUplinkZoneType.vsaOFDMAUplinkZoneTypeAMC:
                    varZoneType = 2;
                    break;
                case WiMaxVsaOFDMAUplinkZoneType.vsaOFDMAUplinkZoneTypeOPUSC:
                    varZoneType = 5;
                    break;
                default:
                    Agilent.SA.Utils.AssertUtil.DebugAssert(Name, false, "Unknown UL zone type.");
                    break;
            }

            int subcarIntervalVar;
            int firstIdxVar;
            int lastIdxVar;

            WiMaxVsaOFDMAFftSize oFftSize = (WiMaxVsaOFDMAFftSize)(m_Variables["wmanOfdmaFFTLength"].Value);
            int zoneNumberOfSubchannels = oZ.GetMaxNumSubch();
            oZ.NumSubchannels = zoneNumberOfSubchannels;
            GetMinMaxBin(out firstIdxVar, out lastIdxVar, oFftSize, oZ.ZoneType);
            subcarIntervalVar = lastIdxVar - firstIdxVar + 1;

            m_Variables["SlotLen"].Value = 3;
            m_Variables["wmanOfdmaSubcarrierInterval"].Value = subcarIntervalVar;
            m_Variables["wmanOfdmaSubcarIndx"].Value = firstIdxVar;
            m_Variables["ZoneSubcarMax"].Value = lastIdxVar;
            m_Variables["wmanOfdmaZoneType"].Value = varZoneType;
            m_Variables["Zone Number of Subchannels"].Value = zoneNumberOfSubchannels;
        }

		#endregion
    }
}
