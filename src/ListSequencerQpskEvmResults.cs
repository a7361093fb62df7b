/*
 * Names eighteen results, each with one QueryName string, in two runs: seven pass/fail members at
 * values 0–6, then eleven numeric members at 7–17.
 */
using Keysight.Ccl.Api.UI.Scpi;

namespace Agilent.SA.MAC
{
    public enum ListSequencerQpskEvmResults
    {
        [QueryName("Fail")]
        Overall_PassFail,
        [QueryName("RmsEvmFail")]
        RmsEvm_PassFail,
        [QueryName("PeakEvmFail")]
        PeakEvm_PassFail,
        [QueryName("MagErrFail")]
        MagnitudeError_PassFail,
        [QueryName("PhaseErrFail")]
        PhaseError_PassFail,
        [QueryName("FreqErrFail")]
        FrequencyError_PassFail,
        [QueryName("IqOffsetFail")]
        IQOriginOffset_PassFail,

        /// <summary>
        /// Numeric members mostly come in Average/Max pairs. Each average's query string is the
        /// matching pass/fail string without "Fail", so "RmsEvm" at 7 sits beside "RmsEvmFail" at
        /// 1.
        /// </summary>
        [QueryName("RmsEvm")]
        RmsEvm_Average,
        [QueryName("RmsEvmMax")]
        RmsEvm_Max,
        [QueryName("PeakEvm")]
        PeakEvm_Average,
        [QueryName("PeakEvmMax")]
        PeakEvm_Max,
        [QueryName("MagErr")]
        MagnitudeError_Average,
        [QueryName("MagErrMax")]
        MagnitudeError_Max,
        [QueryName("PhaseErr")]
        PhaseError_Average,
        [QueryName("PhaseErrMax")]
        PhaseError_Max,
        [QueryName("FreqErr")]
        FrequencyError_Average,
        [QueryName("FreqErrMax")]
        FrequencyError_Max,
        [QueryName("IqOffset")]
        IQOriginOffset_Average,
    }
}
