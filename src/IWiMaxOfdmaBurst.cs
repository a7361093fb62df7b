using System;
using System.ComponentModel;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// One OFDMA burst within a zone. The offset and interval values, in symbols and subchannels,
    /// place the burst in that zone.
    /// </summary>
    public interface IWiMaxOfdmaBurst
    {
        /// <summary>
        /// Determines if this is an active burst
        /// </summary>
        bool Active { get; set; }

        /// <summary>
        /// Burst Allocation type
        /// </summary>
        WiMaxVsaOFDMABurstAllocType AllocType { get; set; }

        /// <summary>
        /// Boost level
        /// </summary>
        double BoostLevel { get; set; }
        

        /// <summary>
        /// Preset burst colors
        /// </summary>
        int ColorIndex { get; set; }

        /// <summary>
        /// The data modulation format together with its code rate.
        /// </summary>
        WiMaxVsaOFDMADataToneModFmtWithCR DataModFormatWithCR { get; set; }

        /// <summary>
        /// Adjusted to 1-based index for the user.
        /// </summary>
        int Index { get; set; }

        /// <summary>
        /// When true, the burst wraps vertically across the subchannels of its zone.
        /// </summary>
        bool IsVertWrapped { get; set; }

        /// <summary>
        /// Name of this instance
        /// </summary>
        string Name { get; set; }


        /// <summary>
        /// The first subchannel of the burst within its zone.
        /// </summary>
        int SubchOffset { get; set; }

        /// <summary>
        /// The first symbol of the burst within its zone.
        /// </summary>
        int SymOffset { get; set; }

        /// <summary>
        /// How many symbols the burst spans.
        /// </summary>
        int SymInterval { get; set; }


        /// <summary>
        /// How many subchannels the burst spans.
        /// </summary>
        int SubchInterval { get; set; }


        /// <summary>
        /// The data modulation format without the code rate.
        /// </summary>
        WiMaxVsaOFDMADataToneModFmt DataModFormat { get; set; }

        /// <summary>
        /// Used only for downlink zones.
        /// </summary>
        [Category("Downlink Only")]
        WiMaxVsaOFDMADownlinkBurstType DownlinkBurstType { get; set; }

        /// <summary>
        /// Used only for uplink zones.
        /// </summary>
        [Category("Uplink Only")]
        WiMaxVsaOFDMAUplinkBurstType UplinkBurstType { get; set; }

        

        /// <summary>
        /// The list of non-normal uplink bursts.
        /// </summary>
        [Category("Uplink Only")]
        WiMaxOfdmaUplinkBurst[] NonNormalBurstList { get; set; }

        
        /// <summary>
        /// The zone that owns this burst. It is the context the extent calculations run in.
        /// </summary>
        IWiMaxOfdmaZone Parent { get; set; }


        /// <summary>
        /// Updates the symbol range and the total pair count through ref parameters. Callers start
        /// nMinSym, nMaxSym and nTotalPairs from their running values.
        /// </summary>
        void ComputeExtents(int zoneLength, int zoneNumSubch, int zoneGap, ref int nMinSym, ref int nMaxSym, ref int nTotalPairs);
        /// <summary>
        /// The AMC variant of ComputeExtents. The AMC type, the wrap type and binsPerBand shape the
        /// extents it reports.
        /// </summary>
        void ComputeExtentsAMC(int zoneLength, int zoneNumSubch, int zoneGap, WiMaxVsaOFDMAAmcType eAmcType, WiMaxVsaOFDMAWrapType eWrapType, int binsPerBand, ref int nMinSym, ref int nMaxSym, ref int nTotalPairs);
    }
}
