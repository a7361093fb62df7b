/*
 * Numbers four discrete power-versus-time result fields from 0 to 3; member names differ from
 * their query strings, as RelPower is queried by Amplitude.
 */
namespace Agilent.SA.MAC
{

    public enum ListSequencerBasicDiscretePAvTResults
    {
        [QueryNameAttribute("NumOfSteps")]
        NumSteps = 0,
        [QueryNameAttribute("Amplitude")]
        RelPower = 1,
        [QueryNameAttribute("Phase")]
        RelPhase = 2,
        [QueryNameAttribute("Freq")]
        RelFreq = 3,
    }

}
