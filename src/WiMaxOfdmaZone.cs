/*
 * Base for a zone, which is itself the list of its bursts, plus the zone's settings. Update asks
 * each burst for its symbol extents and pair count, using the AMC form for wrapped bursts in
 * band-using zones. It then stores the merged range, total pairs and active count. Add links each
 * burst back to the zone through Parent, which the indexer setter and Insert do not do. Subclasses
 * supply GetMaxNumSubch and set SymbolsPerSlot, UseBands and NumSubchannels.
 */
using System;
using System.ComponentModel;
using Agilent.SA.MAC;
using Agilent.SA.Utils;

namespace Agilent.SA.MAC
{
    #region WiMaxUplinkFrame
    /// <summary>
    /// Base class of a zone: a collection of bursts with the zone settings and its occupied region.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class WiMaxOfdmaZone : WiMaxOfdmaBurstCollection, IWiMaxOfdmaZone
    {
        protected bool m_Active = true;
        protected WiMaxVsaOFDMAAmcType m_eAmcType;
        protected int m_nGap;
        protected int m_nIndex;
        protected string m_sName;
        protected int m_nPermBase;
        protected int m_nSymbolLength;
        protected int m_nSymbolOffset;
        protected WiMaxVsaOFDMAWrapType m_eWrapType;
        protected int m_nNumSubchannels;
        protected int m_nSymbolsPerSlot;
        protected bool m_bUseBands;
        /// <summary>
        /// These three hold Update's results and can be overwritten by the Put setters.
        /// </summary>
        protected int m_nMaxSymIdx;
        protected int m_nMinSymIdx;
        protected int m_nTotalPairs;
        /// <summary>
        /// Only stored and returned through LastSymInFrame; no shown calculation reads it.
        /// </summary>
        protected int m_nLastSymInFrame;
        /// <summary>
        /// Counted by Update, so it is stale after burst changes until Update runs again.
        /// </summary>
        protected int m_numActiveBursts;
        protected WiMaxOfdmaZone()
        {
        }
        public abstract int GetMaxNumSubch();

        /// <summary>
        /// Extract data from its children and update itself.
        /// </summary>
        public virtual void Update()
        {
            // Min starts at SymbolLength so that any burst's lower start replaces it; max starts
            // at 0.
            int nTotalPairs = 0;
            int nMaxSymIdx = 0;
            int nMinSymIdx = SymbolLength;
            m_numActiveBursts = 0;

            // iterate this zone and its child to determine the "region of this zone".
            // compress the region of a zone by finding the max_region of its enclosing child.
            for (int i = 0, nCount = this.NumBursts; i < nCount; i++)
            {
                int nTmpTotalPairs = 0;
                int nTmpMinSymIdx = 0;
                int nTmpMaxSymIdx = 0;

                // The indexer casts, so a stored object that is not a burst throws
                // InvalidCastException here.
                IWiMaxOfdmaBurst burst = this[i];
                // Active only affects the count; inactive bursts still add their extents and
                // pairs.
                if (burst.Active)
                {
                    m_numActiveBursts++;
                }

                // The AMC form is used only for wrapped bursts in zones with UseBands set, with 4
                // bins per band. Both calls pass 0 as zoneGap, so an overrunning wrapped burst's
                // range restarts at symbol 0.
                if (this.UseBands && burst.AllocType == WiMaxVsaOFDMABurstAllocType.vsaOFDMABurstAllocTypeWrap)
                {
                    burst.ComputeExtentsAMC(SymbolLength, NumSubchannels, 0, this.AmcType, this.WrapType, 4, ref nTmpMinSymIdx, ref nTmpMaxSymIdx, ref nTmpTotalPairs);
                }
                else
                {
                    burst.ComputeExtents(this.SymbolLength, this.NumSubchannels, 0, ref nTmpMinSymIdx, ref nTmpMaxSymIdx, ref nTmpTotalPairs);
                }


                // find the longes area (height side) within children zones
                if (nTmpTotalPairs > 0)
                {
                    // Only bursts reporting pairs move the range; CDMA, PAPR and FFB uplink bursts
                    // and empty Rect bursts add 0 to the total.
                    if (nTmpMinSymIdx < nMinSymIdx)
                        nMinSymIdx = nTmpMinSymIdx;
                    if (nTmpMaxSymIdx > nMaxSymIdx)
                        nMaxSymIdx = nTmpMaxSymIdx;
                }

                // accumulate the subchannel/symbol pairs of children
                nTotalPairs += nTmpTotalPairs;
            }

            // Example: an empty 12-symbol zone ends with min 12 and max 0, which is reset to 0..0.
            if (nMaxSymIdx == 0)
                nMinSymIdx = 0; // reset to 0 if no valid region in the parent region

            // Read back through MaxSymbolIndex, MinSymbolIndex and TotalSubchSymbolPairs until the
            // next Update or Put setter.
            m_nMaxSymIdx = nMaxSymIdx;
            m_nMinSymIdx = nMinSymIdx;
            m_nTotalPairs = nTotalPairs;
        }

        /// <summary>
        /// Clear all data in this parent (clear all children)
        /// </summary>
        public void Reset()
        {
            Clear();
        }

        /// <summary>
        /// Get bins per subch (how many bins / one vertical subch)
        /// </summary>
        /// <returns></returns>
        public int GetAmcBinsPerSubch()
        {
            // Bins per subchannel; Type3_2 gives 3.
            int nBinsPerSubch = 0;

            // Type4_2 gives 4, Type1_6 gives 1, and Type2_3 or any unknown type gives 2.
            // WiMaxOfdmaUplinkZone.GetMaxNumSubch divides the band total by this value.
            switch (this.m_eAmcType)
            {
                case WiMaxVsaOFDMAAmcType.Type4_2:
                    nBinsPerSubch = 4;
                    break;
                case WiMaxVsaOFDMAAmcType.Type1_6:
                    nBinsPerSubch = 1;
                    break;
                case WiMaxVsaOFDMAAmcType.Type3_2:
                    nBinsPerSubch = 3;
                    break;
                case WiMaxVsaOFDMAAmcType.Type2_3:
                default:
                    nBinsPerSubch = 2;
                    break;
            }
            return nBinsPerSubch;
        }
        /// <summary>
        /// Sets Parent before storing. Objects that are not bursts are still stored, and later fail
        /// the indexer cast.
        /// </summary>
        public override int Add(object value)
        {
            IWiMaxOfdmaBurst burst = value as IWiMaxOfdmaBurst;
            if (burst != null)
            {
                burst.Parent = this;
            }
            return base.Add(value);
        }
        #region IWiMaxOfdmaZone Members

        public bool Active
        {
            get { return m_Active; }
            set { m_Active = value; }
        }

        public WiMaxVsaOFDMAAmcType AmcType
        {
            get { return m_eAmcType; }
            set { m_eAmcType = value; }
        }

        public int Gap
        {
            get { return m_nGap; }
            set { m_nGap = value; }
        }

        public int Index
        {
            get { return m_nIndex; }
            set { m_nIndex = value; }
        }

        public int LastSymInFrame
        {
            get { return m_nLastSymInFrame; }
            set { m_nLastSymInFrame = value; }
        }
        public int NumBursts
        {
            get { return this.Count; }
        }
        /// <summary>
        /// Valid as of the last Update.
        /// </summary>
        public int NumActiveBursts
        {
            get { return this.m_numActiveBursts; }
        }
        public int NumSubchannels
        {
            get { return m_nNumSubchannels; }
            set { m_nNumSubchannels = value; }
        }
        /// <summary>
        /// Read-only here; the subclass Update sets the field.
        /// </summary>
        public int SymbolsPerSlot
        {
            get { return m_nSymbolsPerSlot; }
        }
        /// <summary>
        /// Clears all bursts, the same as Reset().
        /// </summary>
        public void Reset(int nNewSize)
        {
            this.Clear();
        }
        #endregion

        #region IWiMaxOfdmaZone Members


        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        public int PermBase
        {
            get { return m_nPermBase; }
            set { m_nPermBase = value; }
        }

        public int SymbolLength
        {
            get { return m_nSymbolLength; }
            set { m_nSymbolLength = value; }
        }

        public int SymbolOffset
        {
            get { return m_nSymbolOffset; }
            set { m_nSymbolOffset = value; }
        }
        /// <summary>
        /// Written only through PutUseBands, which WiMaxOfdmaUplinkZone.ZoneType sets true for AMC
        /// zones.
        /// </summary>
        public bool UseBands
        {
            get { return m_bUseBands ; }
        }

        public WiMaxVsaOFDMAWrapType WrapType
        {
            get { return this.m_eWrapType; }
            set { m_eWrapType = value; }
        }

        #region internally compressed output parameters

        public int MaxSymbolIndex
        {
            get { return m_nMaxSymIdx; }
        }
        
        public int MinSymbolIndex
        {
            get { return m_nMinSymIdx; }
        }

        public int TotalSubchSymbolPairs
        {
            get { return m_nTotalPairs; }
        }

        /// <summary>
        /// These setters overwrite Update's outputs, and the next Update replaces them again.
        /// </summary>
        public int PutMaxSymbolIndex
        {
            set { m_nMaxSymIdx = value; }
        }

        public int PutMinSymbolIndex
        {
            set {m_nMinSymIdx= value; }
        }
        public int PutTotalSubchSymbolPairs
        {
            set { m_nTotalPairs   = value; }
        }
        public bool PutUseBands
        {
            set { m_bUseBands = value; }
        }
        #endregion
       

        public void Insert(int index, object value)
        {
            // Only WiMaxOfdmaBurst and its subclasses are accepted; anything else, null included,
            // throws ArgumentException. Unlike Add, this does not set the burst's Parent.
            if ((value is WiMaxOfdmaBurst))
            {
                base.Insert(index, value);
            }
            else
            {
                throw new ArgumentException("Insert needs value whose type is WiMaxDataBurst.", "value");
            }
        }
        #endregion
    }
    #endregion  // WiMaxOfdmaZone
}
