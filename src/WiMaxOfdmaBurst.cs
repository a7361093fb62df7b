/*
 * Holds a burst's placement in a zone (symbol and subchannel offsets and intervals, allocation
 * type) along with its modulation, boost, colour and type settings. It also works out which symbol
 * range the burst covers and how many subchannel/symbol pairs it uses. WiMaxOfdmaZone.Update calls
 * ComputeExtents or ComputeExtentsAMC on each burst and merges the results into the zone's range.
 * WiMaxOfdmaBurstCollection is the list type that zones derive from. Setting DownlinkBurstType
 * also rewrites IsVertWrapped. NonNormalBurstList holds the cells that WiMaxOfdmaUplinkBurst's
 * override steps around.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using Agilent.SA.Utils;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// Summary description for WiMaxOfdmaBurstCollection.
	/// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class WiMaxOfdmaBurstCollection : ArrayList
    {
        /// <summary>
        /// These attributes let the property-grid collection editor edit the bursts and serialize
        /// the list's contents.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor(typeof(CollectionEditor), typeof(UITypeEditor))]
        public new IWiMaxOfdmaBurst this[int index]
        {
            // The cast means that an item stored through the inherited ArrayList members which is
            // not an IWiMaxOfdmaBurst throws InvalidCastException here.
            get { return (IWiMaxOfdmaBurst)base[index]; }
            set
            {
                // An out-of-range index (negative, or Count or more) appends instead of throwing,
                // so this[-1] = b on a two-item list makes b item 2. This calls ArrayList.Add
                // directly, so a zone's Add override, which sets the burst's Parent, does not run.
                if (index >= base.Count || index < 0)
                    base.Add(value);
                else
                    base[index] = value;
            }
        }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class WiMaxOfdmaBurst : IWiMaxOfdmaBurst
    {
        /// <summary>
        /// Rewritten each time DownlinkBurstType is set.
        /// </summary>
        bool m_bIsVertWrapped;
        private WiMaxVsaOFDMABurstAllocType m_eAllocType;
        private double m_dBoostLevel;
        private int m_nColorIndex;
        int m_nIndex;
        WiMaxVsaOFDMADataToneModFmt m_eModFmt;
        WiMaxVsaOFDMADataToneModFmtWithCR m_eModFmtWithCR;
        string m_sName;
        int m_nSubchOffset;
        int m_nSubchInterval;
        int m_nSymOffset;
        int m_nSymInterval;
        /// <summary>
        /// Set by WiMaxOfdmaZone.Add when the burst joins a zone; null until then.
        /// </summary>
        IWiMaxOfdmaZone m_Parent;
        private bool m_Active = true;

        // for downlink burst only
        protected WiMaxVsaOFDMADownlinkBurstType m_eDownlinkBurstType;

        // for uplink burst only
        protected WiMaxVsaOFDMAUplinkBurstType m_eUplinkBurstType;
        /// <summary>
        /// Starts empty. It is replaced as a whole through NonNormalBurstList and scanned by the
        /// uplink ComputeExtents override.
        /// </summary>
        protected ArrayList m_plNonNormalBurstList = new ArrayList();

        /// <summary>
        /// With both intervals at zero, a new Rect burst gives min 0, max -1 and 0 pairs, so
        /// WiMaxOfdmaZone.Update leaves the zone range unchanged. Fields not set here keep their
        /// default enum values, and Active starts true from its initializer.
        /// </summary>
        public WiMaxOfdmaBurst()
        {
            m_bIsVertWrapped = false;
            m_eAllocType = WiMaxVsaOFDMABurstAllocType.vsaOFDMABurstAllocTypeRect;
            m_dBoostLevel = 0.0;
            m_nColorIndex = 0;
            m_nIndex = 0;
            m_eModFmt = WiMaxVsaOFDMADataToneModFmt.QAM16;
            m_sName = "<unknown>";
            m_nSubchOffset = 0;
            m_nSubchInterval = 0;
            m_nSymOffset = 0;
            m_nSymInterval = 0;
        }

        /// <summary>
        /// This method computes the symbol range occupied by the burst and its number of subchannel/symbol pairs.
        /// If AllocType is vsaOFDMABurstAllocTypeRect, nMinSym = SymOffset, nMaxSym = nMinSym + SymInterval - 1,
        /// nTotalPairs = SubchInterval * SymInterval. If AllocType is vsaOFDMABurstAllocTypeWrap, nMinSym = SymOffset,
        /// nMaxSym = nMinSym + SymInterval - 1 (set to zoneGap .. zoneLength - 1 when it passes the end of the zone),
        /// nTotalPairs = SymInterval.
        /// </summary>
        public virtual void ComputeExtents(int zoneLength, int zoneNumSubch, int zoneGap, ref int nMinSym, ref int nMaxSym, ref int nTotalPairs)
        {
            // This is only a debug assertion; any AllocType other than Rect falls into the wrap
            // branch below.
            AssertUtil.DebugAssert(this.Name, AllocType == WiMaxVsaOFDMABurstAllocType.vsaOFDMABurstAllocTypeWrap || AllocType == WiMaxVsaOFDMABurstAllocType.vsaOFDMABurstAllocTypeRect, "");
            if (AllocType == WiMaxVsaOFDMABurstAllocType.vsaOFDMABurstAllocTypeRect)
            {
                nMinSym = SymOffset;
                nMaxSym = nMinSym + SymInterval - 1;
                // Example: SymOffset 2, SymInterval 6, SubchInterval 3 gives min 2, max 7 and 18
                // pairs.
                nTotalPairs = SubchInterval * SymInterval;
            }
            else
            {
                nMinSym = SymOffset;
                nMaxSym = nMinSym + SymInterval - 1;
	            // Example: zoneLength 12, zoneGap 0, SymOffset 9, SymInterval 10 gives max 18,
	            // which is past 11, so the range becomes 0..11 with 10 pairs. A wrapped burst
	            // counts one pair per unit of SymInterval, whatever SubchInterval is.
	            if (nMaxSym > zoneLength - 1)
	            {	
		            nMaxSym = zoneLength - 1;
		            nMinSym = zoneGap;
	            }
                nTotalPairs = SymInterval;
            }
            return;
        }

        /// <summary>
        /// Compute extent for AMC zone
        /// </summary>
        /// <param name="zoneLength"></param>
        /// <param name="zoneNumSubch"></param>
        /// <param name="zoneGap"></param>
        /// <param name="eAmcType"></param>
        /// <param name="eWrapType"></param>
        /// <param name="binsPerBand"></param>
        /// <param name="nMinSym"></param>
        /// <param name="nMaxSym"></param>
        /// <param name="nTotalPairs"></param>
        public virtual void ComputeExtentsAMC(int zoneLength, int zoneNumSubch, int zoneGap, WiMaxVsaOFDMAAmcType eAmcType,
            WiMaxVsaOFDMAWrapType eWrapType, int binsPerBand, ref int nMinSym, ref int nMaxSym, ref int nTotalPairs)
        {
            // The call in WiMaxOfdmaZone.Update passes 4; the subbands_per_zone divisions below
            // are worked out for that value.
            AssertUtil.DebugAssert(this.Name, (binsPerBand == 4));

            AssertUtil.DebugAssert(this.Name, WiMaxVsaOFDMABurstAllocType.vsaOFDMABurstAllocTypeWrap == AllocType);
            int symPerSubband = 0;
            int subbandsPerSubch = 0;
            int sympreSubch = 0;
            // This table gives symbols per subband and subbands per subchannel, and Type3_2 adds
            // one more to the divisor. Unknown types take the Type2_3 values. The symbol counts
            // match WiMaxOfdmaUplinkZone.GetAmcSlotLen.
            switch (eAmcType)
            {
                case WiMaxVsaOFDMAAmcType.Type4_2:
                    symPerSubband = 2;
                    subbandsPerSubch = 4;
                    break;
                case WiMaxVsaOFDMAAmcType.Type3_2:
                    symPerSubband = 2;
                    subbandsPerSubch = 3;
                    sympreSubch = 1;
                    break;
                case WiMaxVsaOFDMAAmcType.Type1_6:
                    symPerSubband = 6;
                    subbandsPerSubch = 1;
                    break;
                case WiMaxVsaOFDMAAmcType.Type2_3:
                default:
                    symPerSubband = 3;
                    subbandsPerSubch = 2;
                    break;
            }

            int subch_corr = this.SubchOffset * (subbandsPerSubch + sympreSubch);
            // With 4 bins: Type4_2 gives 4/4 = 1, Type3_2 gives 4/(3+1) = 1, Type1_6 gives 4 and
            // Type2_3 gives 2.
            int subbands_per_zone = binsPerBand / (subbandsPerSubch + sympreSubch);
            // Rounds the zone length down to whole subbands: zoneLength 13 with Type2_3 gives 3*4
            // = 12, so the clamps below end at symbol 11.
            int zoneLength_corr = symPerSubband * (zoneLength / symPerSubband);

            nTotalPairs = SymInterval;

            // compute symbol range
            // symbol range does not perfect align with burst due to last symbol bursts may be cut off, but this is OK for search
            if (eWrapType == WiMaxVsaOFDMAWrapType.vsaOFDMAWrapTypeSubch)
            {
                nTotalPairs = SymInterval;
                nMinSym = this.SymOffset;
                int subchOffset_left = this.SubchOffset % subbands_per_zone;
                // Example with Type2_3, SymOffset 0, SymInterval 12, SubchOffset 1: 12/3 = 4 by
                // integer division, the leftover is 1 % 2 = 1, ceil(5/2.0) = 3, and 3*3 = 9, so
                // nMaxSym is 8.
                nMaxSym = SymOffset + (int) (Math.Ceiling(((SymInterval / symPerSubband) + subchOffset_left) / (double) subbands_per_zone) * symPerSubband) - 1;

                // A burst that runs past the rounded-down zone is treated as covering the whole
                // zone from zoneGap.
                if (nMaxSym > (zoneLength_corr - 1))
                {
                    nMinSym = zoneGap;
                    nMaxSym = zoneLength_corr - 1;
                }
            }
            else
            {
                AssertUtil.DebugAssert(this.Name, eWrapType == WiMaxVsaOFDMAWrapType.vsaOFDMAWrapTypeSym);
                nMinSym = this.SymOffset;
                // Symbol wrapping uses the same range as the base wrap case, but it is clamped to
                // the rounded-down zone length.
                nMaxSym = nMinSym + this.SymInterval - 1;
                if (nMaxSym > (zoneLength_corr - 1))
                {
                    nMinSym = zoneGap;
                    nMaxSym = zoneLength_corr - 1;
                }
            }
        }

        public IWiMaxOfdmaZone  Parent
        {
            get { return m_Parent; }
            set { m_Parent = value; }
        }

        public bool  Active
        {
		    get{return m_Active;}
		    set{m_Active = value;}
	    }
    	public WiMaxVsaOFDMABurstAllocType AllocType
	    {
		    get{return m_eAllocType;}
		    set{m_eAllocType= value;}
        	}
	    public double BoostLevel
	    {
		    get{return m_dBoostLevel;}
		    set{m_dBoostLevel = value;}
    	}
	    public int ColorIndex
	    {
		    get{return m_nColorIndex;}
		    set{m_nColorIndex = value;}
    	}
       public WiMaxVsaOFDMADataToneModFmt DataModFormat
	    {
		    get{return m_eModFmt;}
		    set{m_eModFmt = value;}
	    }
        public WiMaxVsaOFDMADataToneModFmtWithCR DataModFormatWithCR
	    {
		    get{return m_eModFmtWithCR;}
		    set{m_eModFmtWithCR = value;}
	    }
	    public int Index
	    {
		    get{return m_nIndex;}
		    set{m_nIndex = value;}
	    }
	    public bool IsVertWrapped
	    {
		    get{return m_bIsVertWrapped;}
		    set{m_bIsVertWrapped = value;}
    	}
    	public string Name
	    {
		    get{return m_sName;}
		    set{m_sName = value;}
    	}
    	public int SubchOffset
	    {
		    get{return m_nSubchOffset;}
		    set{m_nSubchOffset = value;}
	    }
    	public int SubchInterval
	    {
		    get{return m_nSubchInterval;}
		    set{m_nSubchInterval = value;}
	    }
    	public int SymOffset
	    {
		    get{return m_nSymOffset;}
		    set{m_nSymOffset = value;}
	    }
    	public int SymInterval
	    {
		    get{return m_nSymInterval;}
		    set{m_nSymInterval = value;}
	    }

        #region Downlink burst only

        [Category("Downlink Only")]
        public WiMaxVsaOFDMADownlinkBurstType DownlinkBurstType
        {
            get { return m_eDownlinkBurstType; }
            set
            {
                // The order of setting matters: every set forces IsVertWrapped (true for DLMAP,
                // false otherwise), so a different IsVertWrapped must be set afterwards.
                m_eDownlinkBurstType = value;
                if (value == WiMaxVsaOFDMADownlinkBurstType.vsaOFDMADownlinkBurstTypeDLMAP)
                    IsVertWrapped= true;
                else
                    IsVertWrapped = false;
            }
        }
        #endregion  // downlink only

        #region Uplink burst only
        /// <summary>
        /// Uplink burst type
        /// </summary>
        [Category("Uplink Only")]
        public WiMaxVsaOFDMAUplinkBurstType UplinkBurstType
        {
            get { return m_eUplinkBurstType; }
            set { m_eUplinkBurstType = value; }
        }

        [Category("Uplink Only")]
        public WiMaxOfdmaUplinkBurst[] NonNormalBurstList
        {
            get
            {
                // ToArray builds a new array, so changing its elements' order or length does not
                // touch the list. An element that is not a WiMaxOfdmaUplinkBurst makes it throw
                // InvalidCastException.
                return (WiMaxOfdmaUplinkBurst[])m_plNonNormalBurstList.ToArray(typeof(WiMaxOfdmaUplinkBurst));
            }
            set
            {
                // The list is cleared first, so a null value throws from AddRange and leaves the
                // list empty.
                m_plNonNormalBurstList.Clear();
                m_plNonNormalBurstList.AddRange(value);
            }
        }
        #endregion // uplink only
    }
}
