/*
 * Lists Bluetooth EVM results in which only one member carries a query name and the overall
 * pass/fail does not come first. Values follow position: measured results run from MaxDriftRes (0)
 * to ULPNumGroupsRes (36), and pass/fail members run from AvgPowerPassFail (37) to OverallPassFail
 * (56).
 */
namespace Agilent.SA.MAC
{
    public enum ListSequencerBluetoothEVMResults
    {
        MaxDriftRes,
        MaxDriftRateRes,
        ICFTCarrierFreqRes,
        AvgPowerRes,
        PeakPowerRes,
        DeltaF1MinRes,
        DeltaF1MaxRes,
        DeltaF1AvgRes,
        DeltaF1NumMeasRes,
        DeltaF2MinRes,
        DeltaF2MaxRes,
        DeltaF2AvgRes,
        DeltaF2NumMeasRes,
        DeltaF2NumPassesRes,
        DeltaF2PassesRes,
        DeltaF2F1RatioRes,
        BerRes,
        ErrorBitsRes,
        ModulationRes,
        PacketTypeRes,
        RadioFormatRes,
        PayloadLengthRes,
        EDRBitsPerSymbolRes,
        EDRGFSKPowerRes,
        EDRDPSKPowerRes,
        EDRRelPowerRes,
        EDRFreqOffsetWiRes,
        EDRFreqOffsetWoRes,
        EDRFreqOffsetWiplusWoRes,
        EDRMaxRmsDEVMRes,
        EDRMaxPeakDEVMRes,
        EDRNinetyNinthPercentileDEVMRes,
        /// <summary>
        /// DEVM99Rate, on EDRNinetyNinthPercentileDEVMRateRes (32), is the only query name in this
        /// enum; every other member carries none.
        /// </summary>
        [QueryName("DEVM99Rate")]
        EDRNinetyNinthPercentileDEVMRateRes,
        BlocksIteratedRes,
        EDRGuardIntervalRes,
        ULPMaxGroupFreqRes,
        ULPNumGroupsRes,
        AvgPowerPassFail,
        PeakPowerPassFail,
        ICFTPassFail,
        DF1AvgPassFail,
        DF2MaxPassFail,
        DF2DF1RatioPassFail,
        ModCharPassFail,
        CarrierDriftPassFail,
        DriftRatePassFail,
        RelPowerPassFail,
        RelPowerUpperPassFail,
        RelPowerLowerPassFail,
        FDriftModCharPassFail,
        FreqOffsetWIPassFail,
        FreqOffsetWOPassFail,
        TotalFreqPassFail,
        PeakDevmPassFail,
        RmsDevmPassFail,
        Pcnt99DevmPassFail,
        OverallPassFail,
        /// <summary>
        /// MaxFreqOffsetRes (57) and DeltaF1F0Res (58) sit after the pass/fail block, and appending
        /// further members here keeps every earlier value unchanged.
        /// </summary>
        MaxFreqOffsetRes,
        DeltaF1F0Res
    }
}
