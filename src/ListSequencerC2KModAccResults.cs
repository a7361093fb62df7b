/*
 * Lists modulation-accuracy results with their query names. Five pass/fail members and a reserved
 * slot take values 0 to 5, and eleven measured values follow at 6 to 16.
 */
namespace Agilent.SA.MAC
{
    public enum ListSequencerC2KModAccResults
    {
        [QueryNameAttribute("Fail")]
        Overall_PassFail,
        [QueryNameAttribute("RmsEvmFail")]
        RmsEvm_PassFail,
        [QueryNameAttribute("PeakEvmFail")]
        PeakEvm_PassFail,
        [QueryNameAttribute("RhoFail")]
        Rho_PassFail,
        [QueryNameAttribute("PeakCdeFail")]
        PeakCde_PassFail,
        //For Reserved we need value 5 so we can preload the limit 0xFFFF
        Reserved_PassFail,
        /// <summary>
        /// Reserved_PassFail, just above, has no query name. Its value 5 holds only while exactly
        /// five members precede it, so nothing may be inserted ahead of it.
        /// </summary>
        [QueryNameAttribute("RmsEvm")]
        RmsEvm_Average,
        [QueryNameAttribute("PeakEvmMax")]
        PeakEvm_PeakHold,
        [QueryNameAttribute("MagErr")]
        MagnitudeError_Average,
        [QueryNameAttribute("PhaseErr")]
        PhaseError_Average,
        [QueryNameAttribute("IqOffset")]
        IQOriginOffset_Average,
        [QueryNameAttribute("FreqErr")]
        FrequencyError_Average,
        [QueryNameAttribute("Rho")]
        Rho_Average,
        [QueryNameAttribute("PeakCdeMax")]
        PeakCde_PeakHold,
        [QueryNameAttribute("PeakCdeChannelNum")]
        PeakCdeChannelNumber,
        [QueryNameAttribute("NumOfActiveChannels")]
        NumberOfActiveChannels,
        [QueryNameAttribute("TimeOffset")]
        TimeOffset_Average
    }
}
