using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using Agilent.SA;						// for Alert
using Agilent.SA.GpsaTypes;			// for Alert codes
using Agilent.SA.Utils;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Class to levarage the properties of a downlink zone
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class WiMaxOfdmaDownlinkZone : WiMaxOfdmaZone
    {
        /// <summary>
        /// The defaults give 1024 FFT and all six subchannel groups, so a PUSC zone starts with 6*3
        /// + 4*3 = 30 subchannels.
        /// </summary>
        WiMaxVsaOFDMAFftSize m_eFftSize = WiMaxVsaOFDMAFftSize.vsaOFDMAFftSize1024;
        int m_nSubchGrpBitMask = 0x3f;

        /// <summary>
        /// Sets the FFT size
        /// </summary>
        public WiMaxVsaOFDMAFftSize FftSize
        {
            set
            {
                m_eFftSize = value;
                // The subchannel count is recomputed whenever a setting it depends on changes, so
                // it never falls behind. Only FftSize, SubchGroupBitMask and ZoneType feed the
                // count.
                m_nNumSubchannels = GetMaxNumSubch();
            }
        }

        /// <summary>
        /// This will allow more control in setting the subchannel usage in the zones
        /// The bitmask uses 6 bits in total where the least siginificant bits represents
        /// subchannel group 0 and the MSB represents subchannel group 5.
        /// </summary>
        public int SubchGroupBitMask
        {
            set
            {
                // Only the low six bits are read. Higher bits have no effect on the count.
                m_nSubchGrpBitMask = value;
                m_nNumSubchannels = GetMaxNumSubch();
            }
        }

        ///////////////////////////////////////////////////////////////////////////////
        // Downlink-specific zone properties

        private int m_nPRBSId;
        private WiMaxVsaOFDMADownlinkZoneType m_eType;
        private bool m_bUseAllSubchannels;
        private bool m_bIdCellCpl;
        private bool m_bDedicatedPilots;
        private WiMaxVsaOFDMADownlinkStcType m_eStcType;
        private WiMaxVsaOFDMADownlinkStcMatrix m_eStcMatrix;
        private WiMaxOfdmaDownlinkZoneCollection m_ParentCollection;

        /// <summary>
        /// Represents the PRBS value within a given zone
        /// </summary>
        public int PrbsId
        {
            get
            {
                return m_nPRBSId;
            }
            set
            {
                m_nPRBSId = value;
            }
        }
        /// <summary>
        /// Represents the different Zone types of downlink within an OFDMA stream.
        /// </summary>
        public WiMaxVsaOFDMADownlinkZoneType ZoneType
        {
            get
            {
                return m_eType;
            }
            set
            {
                m_eType = value;
                // Band usage is enabled exactly when the zone is AMC, and disabled again when it
                // changes to any other type.
                PutUseBands = m_eType == WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypeAMC;
                m_nNumSubchannels = GetMaxNumSubch();
            }
        }
        /// <summary>
        /// This flag tells us if we should use all the subchannels on the given pair for the zone
        /// </summary>
        public bool UseAllSubchannels
        {
            get
            {
                return m_bUseAllSubchannels;
            }
            set
            {
                m_bUseAllSubchannels = value;
            }
        }
        /// <summary>
        /// This tells us whether we use the idcell coupling flag for a given zone.
        /// </summary>
        public bool IdCellCouple
        {
            get
            {
                return m_bIdCellCpl;
            }
            set
            {
                m_bIdCellCpl = value;
            }
        }
        /// <summary>
        /// sets the pointer to the collection that holds the zones
        /// </summary>
        public WiMaxOfdmaDownlinkZoneCollection ParentCollection
        {
            get
            {
                return m_ParentCollection;
            }
            set
            {
                m_ParentCollection = value;
            }
        }

        /// <summary>
        /// tells us if there are dedicated pilots
        /// </summary>
        public bool DedicatedPilots
        {
            get
            {
                return m_bDedicatedPilots;
            }
            set
            {
                m_bDedicatedPilots = value;
            }
        }

        /// <summary>
        /// sets the type of stc encoding 
        /// </summary>
        public WiMaxVsaOFDMADownlinkStcType StcType
        {
            get
            {
                return m_eStcType;
            }
            set
            {
                m_eStcType = value;
            }
        }

        /// <summary>
        /// sets the stc matrix, A,B or C
        /// </summary>
        public WiMaxVsaOFDMADownlinkStcMatrix StcMatrix
        {
            get
            {
                return m_eStcMatrix;
            }
            set
            {
                m_eStcMatrix = value;
            }
        }


        /// <summary>
        /// Sets the zone to the default preset Mobile WiMAX profile
        /// </summary>
        /// <param name="eProfile">the profile of the IEEE standard</param>
        public void Preset(WiMaxVsaOFDMAProfile eProfile)
        {
            // These values match the DLZ defaults in WiMaxConstants; keep both in step.
            AmcType = WiMaxVsaOFDMAAmcType.Type2_3;
            Gap = 0;
            PermBase = 0;
            IdCellCouple = true;
            SymbolOffset = 1;
            SymbolLength = 20;
            Name = "<unnamed>";
            PrbsId = 1;
            UseAllSubchannels = false;
            ZoneType = WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypePUSC;
            WrapType = WiMaxVsaOFDMAWrapType.vsaOFDMAWrapTypeSym;
            DedicatedPilots = false;
            StcType = WiMaxVsaOFDMADownlinkStcType.None;
            StcMatrix = WiMaxVsaOFDMADownlinkStcMatrix.MatrixA;
            // Reset runs before the FCH burst is added, so the zone ends up holding just this one
            // burst.
            Reset();

            // This burst matches the FCH checks in WiMaxOfdmaDownlinkBurst.ComputeExtents and the
            // DLB defaults in WiMaxConstants.
            WiMaxOfdmaDownlinkBurst burst = new WiMaxOfdmaDownlinkBurst();
            burst.Index = 1;
            burst.AllocType = WiMaxVsaOFDMABurstAllocType.vsaOFDMABurstAllocTypeRect;
            burst.BoostLevel = 0;
            burst.ColorIndex = 80;
            burst.DataModFormat = WiMaxVsaOFDMADataToneModFmt.QPSK;
            burst.Name = "<FCH>";
            burst.SubchInterval = 4;
            burst.SubchOffset = 0;
            burst.SymInterval = 2;
            burst.SymOffset = 0;
            burst.DownlinkBurstType = WiMaxVsaOFDMADownlinkBurstType.vsaOFDMADownlinkBurstTypeFCH;
            Add(burst);
            // Update comes last so that slot length and STC follow the zone type set above.
            Update();
        }

        /// <summary>
        /// Updates the zone if there is a change in one of tehe properties
        /// </summary>
        public override void Update()
        {
            // This is the number of symbols in one slot: 1 for FUSC/OFUSC, from the AMC type for
            // AMC, and 2 for PUSC and any other type.
            switch (m_eType)
            {
                case WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypeOFUSC:
                case WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypeFUSC:
                    m_nSymbolsPerSlot = 1;
                    break;
                case WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypeAMC:
                    m_nSymbolsPerSlot = GetAmcSlotLen(m_eAmcType);
                    break;
                default:
                    m_nSymbolsPerSlot = 2;
                    break;
            }

            // STC is kept only for PUSC; every other type has it forced to None before the base
            // update runs.
            if (m_eType != WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypePUSC)
                m_eStcType = WiMaxVsaOFDMADownlinkStcType.None;

            base.Update();
        }

        /// <summary>
        /// Gets the AMC length for a slot which ranges from 2 to 6.
        /// </summary>
        /// <param name="eAmc">the type of the AMC</param>
        /// <returns>the size of the AMC symbol.</returns>
        private int GetAmcSlotLen(WiMaxVsaOFDMAAmcType eAmc)
        {
            // Any AMC type not listed falls back to 3, the same as Type2_3.
            int nLen = 0;
            switch (eAmc)
            {
                case WiMaxVsaOFDMAAmcType.Type4_2:
                    nLen = 2;
                    break;
                case WiMaxVsaOFDMAAmcType.Type1_6:
                    nLen = 6;
                    break;
                case WiMaxVsaOFDMAAmcType.Type3_2:
                    nLen = 2;
                    break;
                case WiMaxVsaOFDMAAmcType.Type2_3:
                    nLen = 3;
                    break;
                default:
                    nLen = 3;
                    break;
            }
            return nLen;

        }

        ///   <summary>
        ///   Compute the maximun number of subchannels for the given zone in the downlink
        ///   </summary>
        /// <returns>The maximum number of subchannels in the downlink</returns>
        public override int GetMaxNumSubch()
        {
            // The -1 is never used, because only the AMC branches divide by it. A value of 0
            // becomes 1 so the AMC division cannot fault.
            int numBinsPerSubch = (m_eType == WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypeAMC ? GetAmcBinsPerSubch() : -1);
            if (numBinsPerSubch == 0)
                numBinsPerSubch = 1;

            int numSubch = 0;
            int k = 0, l = 0;

            // k counts the active groups in the first subset (bits 0, 2, 4) and l those in the
            // second (bits 1, 3, 5). Types other than PUSC leave both at 0.
            if (m_eType == WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypePUSC)
            {
                if (!m_bUseAllSubchannels)
                {
                    // first subset of subchannels
                    k += (m_nSubchGrpBitMask & 0x01) == 0 ? 0 : 1;
                    k += (m_nSubchGrpBitMask & 0x04) == 0 ? 0 : 1;
                    k += (m_nSubchGrpBitMask & 0x10) == 0 ? 0 : 1;
                    // second subset of subchannels
                    l += (m_nSubchGrpBitMask & 0x02) == 0 ? 0 : 1;
                    l += (m_nSubchGrpBitMask & 0x08) == 0 ? 0 : 1;
                    l += (m_nSubchGrpBitMask & 0x20) == 0 ? 0 : 1;
                }
                else
                    k = l = 3;
            }

            // An FFT size not listed here returns 0.
            switch (m_eFftSize)
            {
                case WiMaxVsaOFDMAFftSize.vsaOFDMAFftSize2048:
                    switch (m_eType)
                    {
                        case WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypeOFUSC:
                        case WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypeFUSC:
                            numSubch = 32;
                            break;
                        case WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypeAMC:
                            numSubch = (6 * 32) / numBinsPerSubch;
                            break;
                        default:
                            // PUSC with all groups: 12*3 + 8*3 = 60. Any type not named, apart
                            // from PUSC, gets 0 because k and l stay 0.
                            numSubch = 12 * k + 8 * l;
                            break;
                    }
                    break;
                case WiMaxVsaOFDMAFftSize.vsaOFDMAFftSize1024:
                    switch (m_eType)
                    {
                        case WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypeOFUSC:
                        case WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypeFUSC:
                            numSubch = 16;
                            break;
                        case WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypeAMC:
                            numSubch = (6 * 16) / numBinsPerSubch;
                            break;
                        default:
                            numSubch = 6 * k + 4 * l;
                            break;
                    }
                    break;
                case WiMaxVsaOFDMAFftSize.vsaOFDMAFftSize512:
                    switch (m_eType)
                    {
                        case WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypeOFUSC:
                        case WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypeFUSC:
                            numSubch = 8;
                            break;
                        case WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypeAMC:
                            numSubch = (6 * 8) / numBinsPerSubch;
                            break;
                        default:
                            // At 512 only the first subset counts; all groups give 5*3 = 15.
                            numSubch = 5 * k;
                            break;
                    }
                    break;
                case WiMaxVsaOFDMAFftSize.vsaOFDMAFftSize128:
                    switch (m_eType)
                    {
                        case WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypeOFUSC:
                        case WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypeFUSC:
                            numSubch = 2;
                            break;
                        case WiMaxVsaOFDMADownlinkZoneType.vsaOFDMADownlinkZoneTypeAMC:
                            numSubch = (6 * 2) / numBinsPerSubch;
                            break;
                        default:
                            // At 128 each active first-subset group adds one subchannel; all
                            // groups give 3.
                            numSubch = k;
                            break;
                    }
                    break;
            }
            return numSubch;
        }
    }
}
