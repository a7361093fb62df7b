/*
 * Gives each 1xEV-DO modulation accuracy result a fixed integer from 0 to 52 and a
 * QueryNameAttribute string. Values 0 to 13 are pass/fail results, 14 to 40 are full measurements,
 * and 41 to 52 repeat a subset with a HalfSlot prefix on both the member name and the query name.
 * Query names are shortened forms that often differ from member names, so the attribute text, not
 * the member name, is the string tied to each value.
 */
namespace Agilent.SA.MAC
{
    /// <summary>
    /// Values are written out explicitly, so adding or reordering members changes no existing
    /// number, and keeping them contiguous from 0 to 52 takes manual edits.
    /// </summary>
    public enum ListSequencer1xEvdoModAccResults
    {
        /// <summary>
        /// Use this to query Pass Fail and Error Codes
        /// </summary>
        [QueryNameAttribute("Fail")]
        Overall_PassFail = 0,

        /// <summary>
        /// Pass/fail members 1 to 13 each have a query name ending in Fail, with Pwr, Freq and Err
        /// standing for Power, Frequency and Error.
        /// </summary>
        [QueryNameAttribute("RmsEvmFail")]
        RmsEvm_PassFail = 1,

        [QueryNameAttribute("PeakEvmFail")]
        PeakEvm_PassFail = 2,

        [QueryNameAttribute("RhoFail")]
        Rho_PassFail = 3,

        [QueryNameAttribute("PeakCdeFail")]
        PeakCde_PassFail = 4,

        [QueryNameAttribute("FreqErrFail")]
        FrequencyError_PassFail = 5,

        [QueryNameAttribute("PilotOffsetFail")]
        PilotOffset_PassFail = 6,

        [QueryNameAttribute("MaxInactiveChannelCdpFail")]
        MaxInactiveChannelCdp_PassFail = 7,

        /// <summary>
        /// The relative power pass/fail members run Rri, Ack, Drc, Data, Dsc, AuxPilot at 8 to 13,
        /// but the matching averages run Rri, Drc, Ack, Data, AuxPilot, Dsc between 28 and 40. No
        /// fixed offset maps a pass/fail value to its average: Ack is 9 here but 32 there, while
        /// Drc is 10 and 30.
        /// </summary>
        [QueryNameAttribute("RriRelPwrFail")]
        RriRelativePower_PassFail = 8,

        [QueryNameAttribute("AckRelPwrFail")]
        AckRelativePower_PassFail = 9,

        [QueryNameAttribute("DrcRelPwrFail")]
        DrcRelativePower_PassFail = 10,

        [QueryNameAttribute("DataRelPwrFail")]
        DataRelativePower_PassFail = 11,

        [QueryNameAttribute("DscRelPwrFail")]
        DscRelativePower_PassFail = 12,

        [QueryNameAttribute("AuxPilotRelPwrFail")]
        AuxPilotRelativePower_PassFail = 13,

        /// <summary>
        /// From here on the _Average suffix is dropped from query names, so RmsEvm_Average is
        /// queried as RmsEvm.
        /// </summary>
        [QueryNameAttribute("RmsEvm")]
        RmsEvm_Average = 14,

        /// <summary>
        /// Each _PeakHold member takes a query name ending in Max instead, as with PeakCdeMax at 21
        /// and MaxInactiveChannelPwrMax at 25.
        /// </summary>
        [QueryNameAttribute("PeakEvmMax")]
        PeakEvm_PeakHold = 15,

        [QueryNameAttribute("MagErr")]
        MagnitudeError_Average = 16,

        [QueryNameAttribute("PhaseErr")]
        PhaseError_Average = 17,

        [QueryNameAttribute("IqOffset")]
        IQOriginOffset_Average = 18,

        [QueryNameAttribute("FreqErr")]
        FrequencyError_Average = 19,

        [QueryNameAttribute("Rho")]
        Rho_Average = 20,

        [QueryNameAttribute("PeakCdeMax")]
        PeakCde_PeakHold = 21,

        /// <summary>
        /// Unlike its neighbours, this member name carries neither _Average nor _PeakHold.
        /// </summary>
        [QueryNameAttribute("PeakCdeChannelNum")]
        PeakCdeChannelNumber = 22,

        [QueryNameAttribute("NumOfActiveChannels")]
        NumberOfActiveChannels_Average = 23,

        [QueryNameAttribute("PilotOffset")]
        PilotOffset_Average = 24,

        [QueryNameAttribute("MaxInactiveChannelPwrMax")]
        MaxInactiveChannelPower_PeakHold = 25,

        [QueryNameAttribute("PilotPwr")]
        PilotPower_Average = 26,

        [QueryNameAttribute("RriPwr")]
        RriPower_Average = 27,

        /// <summary>
        /// Each relative power average sits right after its absolute power partner, as RriPwr 27
        /// then RriRelPwr 28. TotalPwr and PilotAndRriPwr at 37 and 38 interrupt the pattern, which
        /// resumes with Dsc at 39 and 40.
        /// </summary>
        [QueryNameAttribute("RriRelPwr")]
        RriRelativePower_Average = 28,

        [QueryNameAttribute("DrcPwr")]
        DrcPower_Average = 29,

        [QueryNameAttribute("DrcRelPwr")]
        DrcRelativePower_Average = 30,

        [QueryNameAttribute("AckPwr")]
        AckPower_Average = 31,

        [QueryNameAttribute("AckRelPwr")]
        AckRelativePower_Average = 32,

        [QueryNameAttribute("DataPwr")]
        DataPower_Average = 33,

        [QueryNameAttribute("DataRelPwr")]
        DataRelativePower_Average = 34,

        [QueryNameAttribute("AuxPilotPwr")]
        AuxPilotPower_Average = 35,

        [QueryNameAttribute("AuxPilotRelPwr")]
        AuxPilotRelativePower_Average = 36,

        [QueryNameAttribute("TotalPwr")]
        TotalPower_Average = 37,

        [QueryNameAttribute("PilotAndRriPwr")]
        PilotAndRriPower_Average = 38,

        [QueryNameAttribute("DscPwr")]
        DscPower_Average = 39,

        [QueryNameAttribute("DscRelPwr")]
        DscRelativePower_Average = 40,

        /// <summary>
        /// The half-slot block 41 to 51 follows the same order as 14 to 24, so each half-slot value
        /// equals its full-slot counterpart plus 27; for example RmsEvm 14 maps to HalfSlotRmsEvm
        /// 41, and PilotOffset 24 maps to 51.
        /// </summary>
        [QueryNameAttribute("HalfSlotRmsEvm")]
        HalfSlot_RmsEvm_Average = 41,

        [QueryNameAttribute("HalfSlotPeakEvmMax")]
        HalfSlot_PeakEvm_PeakHold = 42,

        [QueryNameAttribute("HalfSlotMagErr")]
        HalfSlot_MagnitudeError_Average = 43,

        [QueryNameAttribute("HalfSlotPhaseErr")]
        HalfSlot_PhaseError_Average = 44,

        [QueryNameAttribute("HalfSlotIqOffset")]
        HalfSlot_IQOriginOffset_Average = 45,

        [QueryNameAttribute("HalfSlotFreqErr")]
        HalfSlot_FrequencyError_Average = 46,

        [QueryNameAttribute("HalfSlotRho")]
        HalfSlot_Rho_Average = 47,

        [QueryNameAttribute("HalfSlotPeakCdeMax")]
        HalfSlot_PeakCde_PeakHold = 48,

        [QueryNameAttribute("HalfSlotPeakCdeChannelNum")]
        HalfSlot_PeakCdeChannelNumber = 49,

        [QueryNameAttribute("HalfSlotNumOfActiveChannels")]
        HalfSlot_NumberOfActiveChannels_Average = 50,

        [QueryNameAttribute("HalfSlotPilotOffset")]
        HalfSlot_PilotOffset_Average = 51,

        /// <summary>
        /// Half-slot total power breaks the plus 27 rule: full-slot TotalPwr is 37, but this member
        /// is 52, the last value.
        /// </summary>
        [QueryNameAttribute("HalfSlotTotalPwr")]
        HalfSlot_TotalPower_Average = 52,

    }

}
