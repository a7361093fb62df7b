/*
 * Numbers the basic EVM results from 0 to 10, each with one QueryNameAttribute. The symbol-level
 * members keep lowercase names identical to their query strings.
 */
namespace Agilent.SA.MAC
{

    public enum ListSequencerBasicEvmResults
    {
        [QueryNameAttribute("Fail")]
        Overall_PassFail = 0,
        [QueryNameAttribute("FreqErr")]
        FreqError = 1,
        [QueryNameAttribute("FreqDeviation")]
        FreqDeviation = 2,
        [QueryNameAttribute("SymbolRateErr")]
        SymbolRateError = 3,
        [QueryNameAttribute("symbolPeakEVM")]
        symbolPeakEVM = 4,
        [QueryNameAttribute("symbolRmsEVM")]
        symbolRmsEVM = 5,
        [QueryNameAttribute("symbolOffsetPeakEVM")]
        symbolOffsetPeakEVM = 6,
        [QueryNameAttribute("symbolOffsetRmsEVM")]
        symbolOffsetRmsEVM = 7,
        /// <summary>
        /// The limit flags 8 to 10 pair with results 1, 3 and 7, and each query name adds LimitFail
        /// to that result's query name.
        /// </summary>
        [QueryNameAttribute("FreqErrLimitFail")]
        FreqError_Limit_PassFail = 8,
        [QueryNameAttribute("SymbolRateErrLimitFail")]
        SymbolRateError_Limit_PassFail = 9,
        [QueryNameAttribute("symbolOffsetRmsEVMLimitFail")]
        symbolOffsetRmsEVM_Limit_PassFail = 10,
    }

}
