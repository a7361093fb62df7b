/*
 * Four transmit-power results by query name: overall, lower-limit and upper-limit pass/fail at 0
 * to 2, then TxPwr at 3.
 */
namespace Agilent.SA.MAC
{
    public enum ListSequencerBasicTxPowerResults
    {
        [QueryNameAttribute("Fail")]
        Overall_PassFail,
        [QueryNameAttribute("LowerLimitFail")]
        LowerLimit_PassFail,
        [QueryNameAttribute("UpperLimitFail")]
        UpperLimit_PassFail,
        [QueryName("TxPwr")]
        TxPower,
    }
}
