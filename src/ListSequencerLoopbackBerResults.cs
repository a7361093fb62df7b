/*
 * Four loopback results by query name, from Ber at 0 to MatchedPatternId at 3, with no pass/fail
 * member.
 */
namespace Agilent.SA.MAC
{
    public enum ListSequencerLoopbackBerResults
    {
        [QueryNameAttribute("Ber")]
        BER,

        [QueryNameAttribute("TotalBits")]
        Total_Bits,

        [QueryNameAttribute("FailedBits")]
        Failed_Bits,

        [QueryNameAttribute("MatchedPatternId")]
        Matched_PatternID,
    }
}
