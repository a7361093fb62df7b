/*
 * An uplink zone whose zone type and FFT size decide NumSubchannels through GetMaxNumSubch, and
 * whose AMC type decides SymbolsPerSlot in Update. Set AmcType before ZoneType or FftSize, because
 * only those two setters recompute the subchannel count. Call Update after changing bursts so the
 * zone's extents, active count and slot length are current. Preset rebuilds the zone as a PUSC
 * zone holding one wrapped normal burst.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using Agilent.SA.Utils;

namespace Agilent.SA.MAC
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class WiMaxOfdmaUplinkZone : WiMaxOfdmaZone
    {
        /// <summary>
        /// Keeps its default until ZoneType is set, and UseBands and NumSubchannels are only
        /// derived when the setter runs.
        /// </summary>
        WiMaxVsaOFDMAUplinkZoneType m_eType;
        WiMaxOfdmaUplinkZoneCollection m_ParentCollection;
        #region Public methods

        public WiMaxOfdmaUplinkZoneCollection ParentCollection
        {
            get { return m_ParentCollection; }
            set { m_ParentCollection = value; }
        }

        public WiMaxVsaOFDMAUplinkZoneType ZoneType
        {
            get { return m_eType; }
            set
            {
                // Example: an AMC zone on the default 1024 FFT with Type2_3 gets UseBands true and
                // 96/2 = 48 subchannels; PUSC gets false and 35.
                m_eType = value;
                if (m_eType == WiMaxVsaOFDMAUplinkZoneType.vsaOFDMAUplinkZoneTypeAMC)
                    PutUseBands = true ;
                else
                    PutUseBands = false;
                m_nNumSubchannels = GetMaxNumSubch();
            }
        }
        
        /// <summary>
        /// True unless changed; nothing shown in this zone's calculations reads it.
        /// </summary>
        public bool UseSubchRotation 
        {
            get { return this.m_useSubchRotation; }
            set { m_useSubchRotation = value; }
        }

        /// <summary>
        /// FftSize is write-only here; its value only feeds GetMaxNumSubch.
        /// </summary>
        public WiMaxVsaOFDMAFftSize FftSize
        {
            set
            {
                m_eFftSize = value;

                // The subchannel count is refreshed on every FFT or ZoneType change; changing
                // AmcType afterwards does not refresh it.
                m_nNumSubchannels = GetMaxNumSubch();
            }
        }

        /// <summary>
        /// Preset Uplink zone (used for WiMaxMac.Preset)
        /// </summary>
        public void Preset(WiMaxVsaOFDMAProfile eProfile)
        {
            // Setting ZoneType to PUSC below also sets UseBands false and recomputes
            // NumSubchannels from the current FFT size (35 at the default 1024).
            this.AmcType = WiMaxVsaOFDMAAmcType.Type2_3;
            this.Gap = 0;
            this.PermBase = 1;
            this.SymbolLength = 12;
            this.Name = "<unnamed>";
            this.SymbolOffset = 0;
            this.ZoneType = WiMaxVsaOFDMAUplinkZoneType.vsaOFDMAUplinkZoneTypePUSC;
            this.WrapType = WiMaxVsaOFDMAWrapType.vsaOFDMAWrapTypeSubch;

            // Clears existing bursts so the zone ends up holding only the burst built below.
            this.Reset();
            WiMaxOfdmaUplinkBurst burst = new WiMaxOfdmaUplinkBurst();
            burst.Index = 1;
            burst.AllocType = WiMaxVsaOFDMABurstAllocType.vsaOFDMABurstAllocTypeWrap;
            burst.BoostLevel = 0.0;
            burst.ColorIndex = 1;
            burst.DataModFormat = WiMaxVsaOFDMADataToneModFmt.QAM16;
            burst.Name = "Burst01";
            burst.SubchInterval = 0;
            burst.SubchOffset = 0;
            // Traced through Update: the wrap burst ends at 0+105-1 = 104, which is past symbol 11
            // of the 12-symbol zone, so the zone range becomes 0..11 with 105 pairs.
            burst.SymInterval = 105;
            burst.SymOffset = 0;
            burst.UplinkBurstType = WiMaxVsaOFDMAUplinkBurstType.vsaOFDMAUplinkBurstTypeNormal;

            // Add sets the burst's Parent to this zone.
            this.Add(burst);

            // Update sets SymbolsPerSlot to 3 for PUSC and fills in the zone's extents.
            this.Update();
        }
        public override void Update()
        {
            // PUSC, OPUSC and unknown zone types use 3 symbols per slot; AMC takes the slot length
            // from AmcType.
            switch (this.m_eType)
            {
                case WiMaxVsaOFDMAUplinkZoneType.vsaOFDMAUplinkZoneTypePUSC:        //fallthrough
                case WiMaxVsaOFDMAUplinkZoneType.vsaOFDMAUplinkZoneTypeOPUSC:
                    m_nSymbolsPerSlot = 3;
                    break;
                case WiMaxVsaOFDMAUplinkZoneType.vsaOFDMAUplinkZoneTypeAMC:
                    m_nSymbolsPerSlot = GetAmcSlotLen(this.m_eAmcType);
                    break;
                default:
                    m_nSymbolsPerSlot = 3;
                    break;
            }

            base.Update();
        }

        /// <summary>
        /// Get AMC slot length
        /// </summary>
        /// <param name="eAmc">AMC type</param>
        /// <returns>Slot length of the given AMC type</returns>
        private int GetAmcSlotLen(WiMaxVsaOFDMAAmcType eAmc)
        {
            // These values match symPerSubband in WiMaxOfdmaBurst.ComputeExtentsAMC: Type4_2 and
            // Type3_2 give 2, Type1_6 gives 6, and anything else gives 3.
            int nSlotLen = 0;
            switch (eAmc)
            {
                case WiMaxVsaOFDMAAmcType.Type4_2:
                    nSlotLen = 2;
                    break;
                case WiMaxVsaOFDMAAmcType.Type1_6:
                    nSlotLen = 6;
                    break;
                case WiMaxVsaOFDMAAmcType.Type3_2:
                    nSlotLen = 2;
                    break;
                case WiMaxVsaOFDMAAmcType.Type2_3:  //fallthrough
                default:
                    nSlotLen = 3;
                    break;
            }
            return nSlotLen;
        }
        #endregion  // public methods

        #region Private members

        /// <summary>
        /// NumSubchannels stays 0 on a new zone until ZoneType or FftSize is set, even though this
        /// default exists.
        /// </summary>
        private WiMaxVsaOFDMAFftSize m_eFftSize = WiMaxVsaOFDMAFftSize.vsaOFDMAFftSize1024;
        private bool m_useSubchRotation = true;

        #endregion  // private members
        public override int GetMaxNumSubch()
        {
            int nAmcBandPerSubch = GetAmcBinsPerSubch(); 

            // Non-AMC zones do not use the bin count, so it is marked -1.
            if (this.m_eType != WiMaxVsaOFDMAUplinkZoneType.vsaOFDMAUplinkZoneTypeAMC)
            {
                nAmcBandPerSubch = -1;
            }
            if (nAmcBandPerSubch == 0)
                nAmcBandPerSubch = 1; //avoid divide by zero if dimension not setup correctly.

            int nMaxSubch = 0;

            // Looked up by FFT size and then zone type; unknown zone types get the PUSC count. An
            // FFT size outside the four listed returns 0.
            switch (this.m_eFftSize)
            {
                case WiMaxVsaOFDMAFftSize.vsaOFDMAFftSize2048:
                    switch (this.m_eType)
                    {
                        case WiMaxVsaOFDMAUplinkZoneType.vsaOFDMAUplinkZoneTypePUSC:
                            nMaxSubch = 70;
                            break;
                        case WiMaxVsaOFDMAUplinkZoneType.vsaOFDMAUplinkZoneTypeOPUSC:
                            nMaxSubch = 96;
                            break;
                        case WiMaxVsaOFDMAUplinkZoneType.vsaOFDMAUplinkZoneTypeAMC:
                            // AMC divides the band total by bins per subchannel; for example, 2048
                            // with Type4_2 gives 192/4 = 48.
                            nMaxSubch = 192 / nAmcBandPerSubch;
                            break;
                        default:
                            nMaxSubch = 70;
                            break;
                    }
                    break;
                case WiMaxVsaOFDMAFftSize.vsaOFDMAFftSize1024:
                    switch (this.m_eType)
                    {
                        case WiMaxVsaOFDMAUplinkZoneType.vsaOFDMAUplinkZoneTypePUSC:
                            nMaxSubch = 35;
                            break;
                        case WiMaxVsaOFDMAUplinkZoneType.vsaOFDMAUplinkZoneTypeOPUSC:
                            nMaxSubch = 48;
                            break;
                        case WiMaxVsaOFDMAUplinkZoneType.vsaOFDMAUplinkZoneTypeAMC:
                            // For 1024: Type3_2 gives 96/3 = 32, Type1_6 gives 96 and Type2_3
                            // gives 48.
                            nMaxSubch = 96 / nAmcBandPerSubch;
                            break;
                        default:
                            nMaxSubch = 35;
                            break;
                    }
                    break;
                case WiMaxVsaOFDMAFftSize.vsaOFDMAFftSize512:
                    switch (this.m_eType)
                    {
                        case WiMaxVsaOFDMAUplinkZoneType.vsaOFDMAUplinkZoneTypePUSC:
                            nMaxSubch = 17;
                            break;
                        case WiMaxVsaOFDMAUplinkZoneType.vsaOFDMAUplinkZoneTypeOPUSC:
                            nMaxSubch = 24;
                            break;
                        case WiMaxVsaOFDMAUplinkZoneType.vsaOFDMAUplinkZoneTypeAMC:
                            nMaxSubch = 48 / nAmcBandPerSubch;
                            break;
                        default:
                            nMaxSubch = 17;
                            break;
                    }
                    break;  // 512
                case WiMaxVsaOFDMAFftSize.vsaOFDMAFftSize128:
                    switch (this.m_eType)
                    {
                        case WiMaxVsaOFDMAUplinkZoneType.vsaOFDMAUplinkZoneTypePUSC:
                            nMaxSubch = 4;
                            break;
                        case WiMaxVsaOFDMAUplinkZoneType.vsaOFDMAUplinkZoneTypeOPUSC:
                            nMaxSubch = 6;
                            break;
                        case WiMaxVsaOFDMAUplinkZoneType.vsaOFDMAUplinkZoneTypeAMC:
                            // For 128 with Type2_3: 12/2 = 6 subchannels.
                            nMaxSubch = 12 / nAmcBandPerSubch;
                            break;
                        default:
                            nMaxSubch = 4;
                            break;
                    }
                    break;  // 128
            }

            return nMaxSubch;
        }
    }
}
