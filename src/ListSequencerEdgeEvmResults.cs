namespace Agilent.SA.MAC
{
    /// <summary>
    /// Enumeration of result index's for GSM/EDGE EVM MAC measurement
    /// </summary>
    public enum ListSequencerEdgeEvmResults
    {
        /// <summary>
        /// ResultsOverallSummaryPassFail - overall measurement pass/fail summary
        /// </summary>
        [QueryNameAttribute("Fail")]
        Overall_PassFail,

        /// <summary>
        /// Pass/fail of RMS Error Vector Magnitude (EVM)
        /// </summary>
        [QueryNameAttribute("RmsEvmFail")]
        RmsEvm_PassFail,

        /// <summary>
        /// Pass/fail of PEAK Error Vector Magnitude (EVM)
        /// </summary>
        [QueryNameAttribute("PeakEvmFail")]
        PeakEvm_PassFail,

        /// <summary>
        /// Pass/fail of the 95 percentile RMS Error Vector Magnitude (EVM)
        /// </summary>
        [QueryNameAttribute("NinetyFivePercentileEvmFail")]
        NinetyFivePercentileEVM_PassFail,

        /// <summary>
        /// Pass/fail of I/Q origin offset
        /// </summary>
        [QueryNameAttribute("IqOffsetFail")]
        IQOriginOffset_PassFail,

        /// <summary>
        /// Pass/fail of frequency error
        /// </summary>
        [QueryNameAttribute("FreqErrFail")]
        FrequencyError_PassFail,

        /// <summary>
        /// 95 Percentile EVM of all slots
        /// </summary>
        [QueryNameAttribute("NinetyFivePercentileEvm")]
        NinetyFivePercentileEVM,

        // AVERAGE values

        /// <summary>
        /// Root Mean Square Error Vector Magnitude average for all slots
        /// </summary>
        [QueryNameAttribute("RmsEvm")]
        RmsEvm_Average,

        /// <summary>
        /// Max Root Mean Square Error Vector Magnitude  of all slots
        /// </summary>
        [QueryNameAttribute("RmsEvmMax")]
        Rms_Evm_Max,

        /// <summary>
        /// Peak Error Vector Magnitude average for all slots
        /// </summary>
        [QueryNameAttribute("PeakEvm")]
        PeakEvm_Average,

        /// <summary>
        /// Peak Error Vector Magnitude max of all slots
        /// </summary>
        [QueryNameAttribute("PeakEvmMax")]
        PeakEvm_Max,

        /// <summary>
        /// Peak Error Vector Magnitude Symbol Position across all channels
        /// </summary>
        [QueryNameAttribute("PeakEvmSymbolPos")]
        PeakEvm_SymbolPos,

        /// <summary>
        /// Magnitude Error average for all slots 
        /// </summary>
        [QueryNameAttribute("MagErr")]
        MagError_Average,

        /// <summary>
        /// Magnitude Error max for all slots 
        /// </summary>
        [QueryNameAttribute("MagErrMax")]
        MagError_Max,

        /// <summary>
        /// Phase Error average for all slots 
        /// </summary>
        [QueryNameAttribute("PhaseErr")]
        PhaseError_Average,

        /// <summary>
        /// Phase Error max for all slots 
        /// </summary>
        [QueryNameAttribute("PhaseErrMax")]
        PhaseError_Max,

        /// <summary>
        /// Frequency Error average for all slots 
        /// </summary>
        [QueryNameAttribute("FreqErr")]
        FreqError_Average,

        /// <summary>
        /// Frequency Error max for all slots 
        /// </summary>
        [QueryNameAttribute("FreqErrMax")]
        FreqError_Max,

        /// <summary>
        /// I/Q Origin offset average for all slots 
        /// </summary>
        [QueryNameAttribute("IqOffset")]
        IQOriginOffset,

        /// <summary>
        /// Amplitude Droop average for all slots 
        /// </summary>
        [QueryNameAttribute("AmplitudeDroop")]
        AmplitudeDroopError,

        /// <summary>
        /// T0 offset
        /// </summary>
        [QueryNameAttribute("TriggerToT0")]
        TriggerToT0,

        /// <summary>
        /// Timing Offset
        /// </summary>
        [QueryNameAttribute("TimeOffset")]
        TimingOffset,

        /// <summary>
        /// TSC detected within the list
        /// </summary>
        [QueryNameAttribute("DetectedTsc")]
        DetectedTsc,

        #region New EDGE enums 9.0

        /// <summary>
        /// GMSK, 8PSK
        /// </summary>
        [QueryNameAttribute("DetectedModScheme")]
        DetectedModScheme,

        /// <summary>
        /// Peak Phase Error average for all slots. Used in RVM/RVE.
        /// </summary>
        [QueryNameAttribute("PeakPhaseErr")]
        PeakPhaseError_Average,

        /// <summary>
        /// Peak Phase Error max for all slots. Used in RVM/RVE.
        /// </summary>
        [QueryNameAttribute("PeakPhaseErrMax")]
        PeakPhaseError_Max,

        /// <summary>
        /// IQ Imbalance
        /// </summary>
        [QueryNameAttribute("IqImbalance")]
        IQImbalance,

        #endregion
    }
}
