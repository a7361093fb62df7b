/*
 * Reuses BtAcpInterface unchanged, only forwarding the measurement bit map.
 */
using Agilent.SA.Types;

namespace Agilent.SA.MAC.Sequencer
{
    public class BtIbemInterface : BtAcpInterface
    {
        public BtIbemInterface(ListSequencerMeasBitMap measBitMap) : base(measBitMap) { }
    }
}
