/*
 * Three results by query name: overall pass/fail (0), frequency error (1) and phase error (2).
 */
namespace Agilent.SA.MAC
{
    public enum ListSequencerBasicPhaseFreqResults
    {
        [QueryNameAttribute("Fail")]
        Overall_PassFail,
        [QueryName("FreqErr")]
        FreqError,
        [QueryName("PhaseErr")]
        PhaseError,
    }
}
