/*
 * WiMaxOfdmaUplinkBurst adds STC mode and pilot pattern to a burst. Its ComputeExtents works out a
 * wrapped burst's symbol range by walking cells and skipping those held by non-normal bursts.
 * WiMaxOfdmaUplinkZoneCollection accepts only uplink zones and points each zone's ParentCollection
 * back at itself as it is stored.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using Agilent.SA.Utils;

namespace Agilent.SA.MAC
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class WiMaxOfdmaUplinkBurst : WiMaxOfdmaBurst
    {
        private WiMaxVsaOFDMAUplinkBurstStcMode m_eStcMode;
        private WiMAXVSAOFDMAUplinkPilotPattern m_ePilotPattern;

        public WiMaxVsaOFDMAUplinkBurstStcMode StcMode
        {
            get { return m_eStcMode; }
            set { m_eStcMode = value; }
        }
        public WiMAXVSAOFDMAUplinkPilotPattern PilotPattern
        {
            get { return m_ePilotPattern; }
            set { m_ePilotPattern = value; }
        }
        public WiMaxOfdmaUplinkBurst()
        {
        }

        /// <summary>
        /// This overrided method calculates the MAX Symbol Index and MIN Symbol Index of the 
        /// "selected" region.
        /// </summary>
        public override void ComputeExtents(int zoneLength, int zoneNumSubch, int zoneGap, ref int nMinSym, ref int nMaxSym, ref int nTotalPairs)
        {
            // non-normal burst
            WiMaxVsaOFDMAUplinkBurstType eULBurstType = this.UplinkBurstType;

            // Only Normal bursts go past this switch. CDMA, PAPR and FFB report 0 pairs and leave
            // min/max as passed, so WiMaxOfdmaZone.Update ignores their range. An unknown type
            // returns with all outputs untouched.
            switch (eULBurstType)
            {
                case WiMaxVsaOFDMAUplinkBurstType.vsaOFDMAUplinkBurstTypeNormal:
                    break;
                case WiMaxVsaOFDMAUplinkBurstType.vsaOFDMAUplinkBurstTypeCDMA:    //FallThrough
                case WiMaxVsaOFDMAUplinkBurstType.vsaOFDMAUplinkBurstTypePAPR:
                case WiMaxVsaOFDMAUplinkBurstType.vsaOFDMAUplinkBurstTypeFFB:
                    nTotalPairs = 0;
                    return;
                default:
                    AssertUtil.DebugAssert(this.Name, false, "Ivalueid ULBurstType");
                    return;
            }

            // Rect bursts use the plain rectangle formula; only wrapped bursts walk the cells
            // below.
            if (AllocType == WiMaxVsaOFDMABurstAllocType.vsaOFDMABurstAllocTypeRect || m_plNonNormalBurstList == null)
            {
                base.ComputeExtents(zoneLength, zoneNumSubch, zoneGap, ref nMinSym, ref nMaxSym, ref nTotalPairs);
                return;
            }

            // complex burst
            int nRemainedSymInterval = this.SymInterval;
            int nRemainedSymOffset = this.SymOffset;
            int nRemainedSubchOffset = this.SubchOffset;
            // These starting values are replaced by the first free cell. If SymInterval is 0 or
            // less, the loop exits at once and min 10000, max -1 are returned.
            int nMaxSym_col_corr = -1;
            int nMinSym_col_corr = 10000;
            // The pair count reported is the requested SymInterval, however many cells are
            // skipped.
            int nTotalPairs_col_corr = nRemainedSymInterval;

            bool bIsEnough = false;
            // Walks cells symbol by symbol within a subchannel, moving to the next subchannel at
            // zoneLength and restarting at zoneGap. Each free cell uses up one unit. The walk
            // stops when SymInterval is used up or the range already spans zoneGap..zoneLength-1.
            while (!bIsEnough)
            {
                if (nRemainedSymInterval <= 0)
                    break;

                bool bIsCollideWithOtherBurst = false;
                foreach (object obj in m_plNonNormalBurstList)
                {
                    // List entries that are not WiMaxOfdmaUplinkBurst are ignored.
                    WiMaxOfdmaUplinkBurst burst = obj as WiMaxOfdmaUplinkBurst;
                    if (burst != null)
                    {
                        int nSymOffset = burst.SymOffset;
                        int nMaxSym_CL = nSymOffset + burst.SymInterval - 1;
                        int nSubchOffset = burst.SubchOffset;
                        int nMaxSubch_CL = nSubchOffset + burst.SubchInterval - 1;
                        // A cell inside any non-normal burst's rectangle is stepped over without
                        // using up the interval. The break means only the first matching burst is
                        // acted on in each pass.
                        if (nRemainedSubchOffset >= nSubchOffset && nRemainedSubchOffset <= nMaxSubch_CL && nRemainedSymOffset >= nSymOffset && nRemainedSymOffset <= nMaxSym_CL)
                        {
                            nRemainedSymOffset++; // move on to next symbol
                            if (nRemainedSymOffset >= zoneLength)
                            {
                                // maxSym, go to next subch
                                nRemainedSymOffset = zoneGap;   // reset symOffset to gap
                                nRemainedSubchOffset++;
                            }
                            bIsCollideWithOtherBurst = true;
                            break;
                        }
                    }
                }

                if (bIsCollideWithOtherBurst == false)
                {
                    // no collide. update to get the exact region occupied by this burst
                    nRemainedSymInterval--;
                    if (nMinSym_col_corr > nRemainedSymOffset)
                        nMinSym_col_corr = nRemainedSymOffset;
                    if (nMaxSym_col_corr < nRemainedSymOffset)
                        nMaxSym_col_corr = nRemainedSymOffset;                

                    nRemainedSymOffset++; // move on to next symbol
                    if (nRemainedSymOffset >= zoneLength)
                    {
                        // maxSym, go to next subch
                        nRemainedSymOffset = zoneGap;   // reset symOffset to gap
                        nRemainedSubchOffset++;
                    }

                    // Example: zoneLength 12, gap 0, SymOffset 10, SymInterval 4, no blockers. The
                    // walk takes cells 10 and 11, then wraps to symbol 0 of the next subchannel.
                    // The range is now 0..11, so it stops with one unit unused and returns min 0,
                    // max 11, pairs 4.
                    if (nMinSym_col_corr <= zoneGap && nMaxSym_col_corr >= (zoneLength - 1))
                        bIsEnough = true;
                }
            }
            nMinSym = nMinSym_col_corr;
            nMaxSym = nMaxSym_col_corr;
            nTotalPairs = nTotalPairs_col_corr;
        }

    }

    [Serializable()]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class WiMaxOfdmaUplinkZoneCollection : ArrayList
    {
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor(typeof(CollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public new WiMaxOfdmaUplinkZone this[int index]
        {
            get
            {
                // An index of Count or more returns null instead of throwing; a negative index
                // still reaches ArrayList and throws.
                WiMaxOfdmaUplinkZone returnItem = null;
                if (base.Count > index)
                {
                    returnItem = (WiMaxOfdmaUplinkZone)base[index];
                }
                return returnItem;
            }
            set
            {
                // ParentCollection is set before the zone is stored, so a null value throws
                // NullReferenceException here. An out-of-range index appends.
                value.ParentCollection = this;
                if (index >= Count || index < 0)
                    base.Add(value);
                else
                    base[index] = value;
            }
        }

        public override int Add(object value)
        {
            // Anything that is not an uplink zone, null included, is rejected with a plain
            // Exception.
            if (value is WiMaxOfdmaUplinkZone)
            {
                WiMaxOfdmaUplinkZone z = (WiMaxOfdmaUplinkZone)value;
                z.ParentCollection = this;
                return base.Add(value);
            }
            else
                throw new Exception("Cannot add any parameters other than WiMaxOfdmaUplinkZone");
        }

        public override void AddRange(System.Collections.ICollection c)
        {
            // The items are copied to an array because ICollection gives no indexed access.
            object[] series = new object[c.Count];
            c.CopyTo(series, 0);

            for (int i = 0; i < c.Count; i++)
            {
                // Items are checked and linked one at a time, and the range is only added after
                // all pass. A bad item throws with nothing added, but zones before it already have
                // ParentCollection pointing here.
                if (series[i] is WiMaxOfdmaUplinkZone)
                {
                    WiMaxOfdmaUplinkZone z = (WiMaxOfdmaUplinkZone)series[i];
                    z.ParentCollection = this;
                }
                else
                    throw new Exception("Cannot add any parameters other than WiMaxOfdmaUplinkZone");
            }
            base.AddRange(c);
        }
    }
}
