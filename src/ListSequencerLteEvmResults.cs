/*
 * Maps each LTE EVM result to its query name through the attribute, so a member's name and its
 * query string can differ; for example, EVM carries RmsEvm and IQGainImbalance carries
 * IqImbalance. Values follow position, from Overall_PassFail at 0 to
 * LteTimingOffsetPerAntennaAverage_Array at 53.
 */
namespace Agilent.SA.MAC
{
    /// <summary>
    /// Enumeration of result index's for LTE EVM MAC measurement
    /// </summary>
    public enum ListSequencerLteEvmResults
    {
        [QueryNameAttribute("Fail")]
        Overall_PassFail,

        [QueryNameAttribute("RmsEvm")]
        EVM,

        [QueryNameAttribute("ResSymTimeAdjust")]
        ResSymTimeAdjust,

        [QueryNameAttribute("PeakEvm")] EVMPk,

        [QueryNameAttribute("PeakEvmSymbolIdx")]
        EVMPkIdx,
        [QueryNameAttribute("PeakEvmSubcarrierIdx")]
        EVMSubcarPkIdx,
        [QueryNameAttribute("DataEvm")] DataEVM,
        /// <summary>
        /// Query names that begin with a digit, such as 3gppQpskEvm, are plain strings, so they
        /// need not match the member names, which C# does not allow to start with a digit.
        /// </summary>
        [QueryNameAttribute("3gppQpskEvm")] TgppQpskEVM,
        [QueryNameAttribute("3gppQam16Evm")]
        TgppQam16EVM,
        [QueryNameAttribute("3gppQam64Evm")]
        TgppQam64EVM,

        [QueryNameAttribute("RsEvm")]
        RSEVM,
        [QueryNameAttribute("RsTxPwr")]
        RSTxPower,
        [QueryNameAttribute("OsTxPwr")]
        OSTxPower,
        [QueryNameAttribute("FreqErr")]
        FreqErr,
        [QueryNameAttribute("SyncCorr")]
        SyncCorr,
        [QueryNameAttribute("ResSyncType")]
        ResSyncType,

        [QueryNameAttribute("SymClkErr")]
        SymClkErr,
        [QueryNameAttribute("CommonTrackingErr")]
        CommonTrackingError,
        [QueryNameAttribute("TimeOffset")]
        TimeOffset,
        /// <summary>
        /// IOffset, QOffset and IQOffset (19 to 21) share the second name IandQOffset, so that one
        /// alternate name covers all three members.
        /// </summary>
        [QueryNameAttribute("IOffset", "IandQOffset")]
        IOffset,
        [QueryNameAttribute("QOffset", "IandQOffset")]
        QOffset,
        [QueryNameAttribute("IqOffset", "IandQOffset")]
        IQOffset,
        [QueryNameAttribute("IqImbalance")]
        IQGainImbalance,
        [QueryNameAttribute("IqQuadErr")]
        IQQuadError,
        [QueryNameAttribute("IqTimingSkew")]
        IQTimingSkew,

        [QueryNameAttribute("ResCpLengthMode")]
        ResCpLengthMode,

        [QueryNameAttribute("ResCellIdGroSec")]
        ResCellIdGroSec,
        [QueryNameAttribute("ResCellId")]
        ResCellId,

        [QueryNameAttribute("ResPilotPrs")]
        ResPilotPRS,

        [QueryNameAttribute("RefRxPwr")]
        RefRxPower,
        [QueryNameAttribute("RefRxQuality")]
        RefRxQuality,

        [QueryNameAttribute("MagErr")]
        MagnitudeError,
        [QueryNameAttribute("PhaseErr")]
        PhaseError,

        [QueryNameAttribute("DetectedSlotsNum")]
        DetectedSlotsNum,
        [QueryNameAttribute("NumOfSubCarrierPerSlot")]
        NumOfSubCarrierPerSlot,

        /// <summary>
        /// Each RP result is followed by its own pass/fail member, so the values pair up from 35 to
        /// 42: RP1Avg 35 with RP1Avg_PassFail 36, through RP21Avg 41 with RP21Avg_PassFail 42.
        /// </summary>
        [QueryNameAttribute("Rp1")]
        RP1Avg,
        [QueryNameAttribute("Rp1Fail")]
        RP1Avg_PassFail,
        [QueryNameAttribute("Rp2")]
        RP2Avg,
        [QueryNameAttribute("Rp2Fail")]
        RP2Avg_PassFail,
        [QueryNameAttribute("Rp12")]
        RP12Avg,
        [QueryNameAttribute("Rp12Fail")]
        RP12Avg_PassFail,
        [QueryNameAttribute("Rp21")]
        RP21Avg,
        [QueryNameAttribute("Rp21Fail")]
        RP21Avg_PassFail,

        [QueryNameAttribute("MinEcf1")]
        Min_ECF_1,

        [QueryNameAttribute("MaxEcf1")]
        Max_ECF_1,

        [QueryNameAttribute("MinEcf2")]
        Min_ECF_2,

        [QueryNameAttribute("MaxEcf2")]
        Max_ECF_2,

        /// <summary>
        /// Query names here, such as EqFreq, leave out the Average and _Array parts of the member
        /// names, and renaming a member does not change the string it carries.
        /// </summary>
        [QueryNameAttribute("EqFreq")]
        EqFreqAverage_Array,

        [QueryNameAttribute("NumOfRbPerSlot")]
        NumOfRbPerSlot,

        [QueryNameAttribute("AllocatedRbPwr")]
        AllocatedRbPowerAverage,

        [QueryNameAttribute("PwrMarginPerRb")]
        PwrMarginPerRbAverage_Array,

        [QueryNameAttribute("PwrPerRb")]
        PwrPerRbAverage_Array,

        [QueryNameAttribute("MinPwrMarginIdx")]
        MinPwrMarginIndexAverage,

        /// <summary>
        /// This last member is 53, and a result appended after it keeps all earlier values.
        /// </summary>
        [QueryNameAttribute("TimingOffsetPerAntenna")]
        LteTimingOffsetPerAntennaAverage_Array,
    }
}
