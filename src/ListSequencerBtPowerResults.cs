/*
 * Eleven power results without query names; values run by position from OverallPassFail (0) to
 * BandPowerPassFailArray (10).
 */
namespace Agilent.SA.MAC
{
    public enum ListSequencerBtPowerResults
    {
        OverallPassFail,
        TxRefIndex,
        TxRefPower,
        Pos1MHzTxPower,
        Neg1MHzTxPower,
        Pos500kHzTxPower,
        Neg500kHzTxPower,
        NumOfExceptions,
        TotalChannel,
        BandPowersArray,
        BandPowerPassFailArray
    }
}
