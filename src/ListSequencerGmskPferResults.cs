namespace Agilent.SA.MAC
{
    /// <summary>
    /// Pass/fail results occupy 0 to 3 and the averages and maxima start at 4. With 17 members,
    /// DetectedTSC is 16.
    /// </summary>
    public enum ListSequencerGmskPferResults
    {
        /// <summary>
        /// ResultsOverallSummaryPassFail - overall measurement pass/fail summary
        /// </summary>
        [QueryNameAttribute("Fail")]
        Overall_PassFail,

        /// <summary>
        /// Root Mean Square Phase Error
        /// </summary>
        [QueryNameAttribute("RmsPhaseErrFail")]
        RmsPhaseError_PassFail,

        /// <summary>
        /// Peak Phase Error
        /// </summary>
        [QueryNameAttribute("PeakPhaseErrFail")]
        PeakPhaseError_PassFail,

        /// <summary>
        /// Frequency Error
        /// </summary>
        [QueryNameAttribute("FreqErrFail")]
        FrequencyError_PassFail,

        // AVERAGES

        /// <summary>
        /// Root mean square phase error average for all slots
        /// </summary>
        [QueryNameAttribute("RmsPhaseErr")]
        RmsPhaseError_Average,

        /// <summary>
        /// Root mean square phase error max for all slots
        /// </summary>
        [QueryNameAttribute("RmsPhaseErrMax")]
        RmsPhaseError_Max,

        /// <summary>
        /// Peak phase error average for all slots
        /// </summary>
        [QueryNameAttribute("PeakPhaseErr")]
        PeakPhaseError_Average,

        /// <summary>
        /// Peak phase error max for all slots
        /// </summary>
        [QueryNameAttribute("PeakPhaseErrMax")]
        PeakPhaseError_Max,

        /// <summary>
        /// Peak phase error symbol position average for all slots
        /// </summary>
        [QueryNameAttribute("PeakPhaseErrSymbolPos")]
        PeakPhaseError_SymbolPos,

        /// <summary>
        /// Peak phase error symbol position max for all slots
        /// </summary>
        [QueryNameAttribute("PeakPhaseErrSymbolPosMax")]
        PeakPhaseError_SymbolPos_Max,

        /// <summary>
        /// Frequency error average for all slots
        /// </summary>
        [QueryNameAttribute("FreqErr")]
        FrequencyError_Average,

        /// <summary>
        /// Frequency error max for all slots
        /// </summary>
        [QueryNameAttribute("FreqErrMax")]
        FrequencyError_Max,

        /// <summary>
        /// IQ Origin offset average for all slots
        /// </summary>
        [QueryNameAttribute("IqOffset")]
        IQOriginOffset_Average,

        /// <summary>
        /// IQ Origin offset max for all slots
        /// </summary>
        [QueryNameAttribute("IqOffsetMax")]
        IQOriginOffset_Max,

        /// <summary>
        /// T0 offset average
        /// </summary>
        [QueryNameAttribute("T0Offset")]
        T0Offset_Average,

        /// <summary>
        /// T0 offset max
        /// </summary>
        [QueryNameAttribute("T0OffsetMax")]
        T0Offset_Max,

        /// <summary>
        /// TSC detected within the list
        /// </summary>
        [QueryNameAttribute("DetectedTsc")]
        DetectedTSC
    }
}
