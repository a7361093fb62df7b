/*
 * Four results by query name; ObwPassFail (0) carries the same Fail name that most other enums
 * here give their overall pass/fail.
 */
namespace Agilent.SA.MAC
{
    /// <summary>
    /// Enumeration of All the ListSequencerObwResults
    /// </summary>
    public enum ListSequencerObwResults
    {
        [QueryNameAttribute("Fail")]
        ObwPassFail,

        [QueryNameAttribute("Obw")]
        OccupiedBandwidth,

        [QueryNameAttribute("TransmitFreqErr")]
        TransmitFreqError,

        [QueryNameAttribute("XdBBw")]
        XdBBandwidth,
    }
}
