using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

using Agilent.SA;
using Agilent.SA.Types;
using Agilent.SA.GpsaTypes;		
using Agilent.SA.Physics;		
using Agilent.SA.Utils;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Class implemented to define the downlink burst
    /// </summary>
   	[TypeConverter(typeof(ExpandableObjectConverter))]
    public class WiMaxOfdmaDownlinkBurst : WiMaxOfdmaBurst
    {
        /// <summary>
        /// Compute the frame pairs length 
        /// </summary>
        /// <param name="zoneLength">tells use the length of the zone which is important in resolving the zone wrap around </param>
        /// <param name="zoneNumSubch">tells us the number of subchannels in the zone.  This is important in determineing the frame extent when we wrap.</param>
        /// <param name="zoneGap">This number tells us how many frame pair adjacent for zones in the time domain are seperated by when there is a gap between the zones</param>
        /// <param name="nMinSym">the minimum frame pair in the frame pair for the burst</param>
        /// <param name="nMaxSym">The maximum frame pair for the burst</param>
        /// <param name="nTotalPairs">the total number of frame pairs for the burst</param>
        public override void  ComputeExtents(int zoneLength, int zoneNumSubch, int zoneGap, ref int nMinSym, ref int nMaxSym, ref int nTotalPairs)
        {
            // FCH and DL-MAP are checked against fixed layouts; anything that breaks these checks
            // only trips a debug assert and is not corrected.
            switch (DownlinkBurstType)
            {
                case WiMaxVsaOFDMADownlinkBurstType.vsaOFDMADownlinkBurstTypeFCH:
                    // These FCH checks match the burst that Preset adds: SymInterval 2, both
                    // offsets 0, SubchInterval 4.
                    AssertUtil.DebugAssert(Name, SymInterval == 2);					// only valid FCH configuration is 2 symbol slots
                    AssertUtil.DebugAssert(Name, SymOffset == 0);						// and zero offset
                    AssertUtil.DebugAssert(Name, SubchOffset == 0);					// also 0 offset
                    AssertUtil.DebugAssert(Name, SubchInterval == 4 || SubchInterval == 1);	// 4 or 1 can be used
                    AssertUtil.DebugAssert(Name, zoneGap == 0);						// there's no gap for the FCH
                    base.ComputeExtents(zoneLength, zoneNumSubch, zoneGap, ref nMinSym, ref nMaxSym, ref nTotalPairs);
                    break;

                case WiMaxVsaOFDMADownlinkBurstType.vsaOFDMADownlinkBurstTypeDLMAP:
                    AssertUtil.DebugAssert(Name, SymOffset == 0);						// Offset must be zero
                    // Unlike the FCH, the DL-MAP keeps its length in SymInterval and its start
                    // position in SubchOffset, and leaves SubchInterval at 0.
                    AssertUtil.DebugAssert(Name, (SubchOffset == 4) || (SubchOffset == 1));	// offset must be 4 or 1
                    AssertUtil.DebugAssert(Name, SubchInterval == 0);					// interval must be 0
                    AssertUtil.DebugAssert(Name, (SymInterval % 2) == 0);					// multiple of 2 length
                    AssertUtil.DebugAssert(Name, zoneGap == 0);						// there's no gap for the DLMAP
                    // SymOffset is asserted to be 0, so the DL-MAP always starts in the first
                    // pair.
                    nMinSym = SymOffset;							// offset in pairs

                    // SymInterval counts symbols at 2 per pair, so this is the number of
                    // subchannels the DL-MAP takes up. It must be even to avoid losing one.
                    int nDLMAP_Len = SymInterval / 2;							// length of DLMAP
                    // The offset subchannels come first, so they count towards the wrap as well.
                    // zoneNumSubch must not be 0, or the next two lines divide by zero.
                    int nSubchTotal = nDLMAP_Len + SubchOffset;				// total subchans used by DLMAP
                    int nSubchWrapCount = (nSubchTotal / zoneNumSubch) + 1;	// the "+1" accounts for the starting offset pair
                    int nSubchTrailing = nSubchTotal % zoneNumSubch;			// subch wrap used in last frame pair

                    // Each wrap onto a new pair takes 2 more symbols. Example: SymInterval 10,
                    // SubchOffset 4, 30 subchannels gives 5 + 4 = 9, one pair, nMaxSym 0 + 2 - 1 =
                    // 1.
                    nMaxSym = nMinSym + (nSubchWrapCount * 2) - 1;
                    // An exact fit would otherwise count an empty extra pair. Example: 9
                    // subchannels with a total of 9 gives 2 pairs, nMaxSym 3 - 2 = 1.
                    nMaxSym -= (nSubchTrailing == 0) ? 2 : 0;		// for subch wrapping
                    // This is equal to SymInterval; it does not depend on the wrap.
                    nTotalPairs = nDLMAP_Len * 2;								// total frame pairs used by this burst
                    break;

                case WiMaxVsaOFDMADownlinkBurstType.vsaOFDMADownlinkBurstTypeNormal:
                    base.ComputeExtents(zoneLength, zoneNumSubch, zoneGap, ref nMinSym, ref nMaxSym, ref nTotalPairs);
                    break;

                default:
                    AssertUtil.DebugAssert(Name, false, "Unknown DL burst type");
                    break;
            }

        }
    }
}
