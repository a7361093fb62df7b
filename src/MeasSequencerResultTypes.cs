/*
 * Enumerations of result identifiers and configuration choices. Each member of the four result
 * enums carries a QueryName attribute whose first string often differs from the member name. Some
 * members add a second string that is shared by a whole group of members. The last two enums carry
 * no attributes. No member sets an explicit value, so each enum numbers its members 0, 1, 2 in
 * declaration order. Inserting, removing or reordering a member therefore changes the numbers of
 * every member after it.
 */
namespace Agilent.SA.MAC
{
    /// <summary>
    /// Result identifiers for a WLAN EVM step. It has 40 members numbered 0 to 39, which mix scalar
    /// values, pass/fail flags and entries whose query strings end in "Trace".
    /// </summary>
    public enum ListSequencerWLANEVMResults
    {
        /// <summary>
        /// FreqErr is the first member, so its value is 0. Counting on from here, UserInfo is 10,
        /// FreqErrPassFail is 11 and AxMode is 39.
        /// </summary>
        [QueryName("FreqErr")]
        FreqErr,
        [QueryName("SymbClkErr")]
        SymbolClockErr,
        [QueryName("ChipClkErr")]
        ChipClockErr,
        [QueryName("IqOffset")]
        IQOffset,
        [QueryName("CarrierSuppression")]
        CarrierSuppression,
        [QueryName("RmsEvm")]
        RMSEVM,
        [QueryName("PeakEvm")]
        PeakEVM,
        [QueryName("Chips1kPeakEvm")]
        Chips1kPeakEVM,
        [QueryName("IqGainImb")]
        IQGainImbalance,
        [QueryName("IqQuadErr")]
        IQQuadErr,
        [QueryName("UserInfo")]
        UserInfo,
        /// <summary>
        /// The pass/fail members take the measured value's query string with "Fail" appended. They
        /// are not grouped beside the values they judge. For example, FreqErr is 0 while
        /// FreqErrPassFail is 11.
        /// </summary>
        [QueryName("FreqErrFail")]
        FreqErrPassFail,
        [QueryName("SymbClkErrFail")]
        SymbolClockErrPassFail,
        [QueryName("ChipClkErrFail")]
        ChipClockErrPassFail,
        [QueryName("IqOffsetFail")]
        IQOffsetPassFail,
        [QueryName("SpectralFlatnessFail")]
        SpectralFlatnessPassFail,
        [QueryName("CarrierSuppressionFail")]
        CarrierSuppressionPassFail,
        [QueryName("RmsEvmFail")]
        RMSEVMPassFail,
        [QueryName("Chips1kPeakEvmFail")]
        Chips1kPeakEVMPassFail,
        /// <summary>
        /// The string "Fail" is also used for Overall_PassFail in the TxPower, WCDMA ModAcc and
        /// MIMO enums. The enums are separate types, so the repeat does not collide within any one
        /// of them.
        /// </summary>
        [QueryName("Fail")]
        Overall_PassFail,
        [QueryName("FlatnessTrace")]
        FlatnessTrace,
        [QueryName("EvmSymbolTrace")]
        EvmSymbolTrace,
        [QueryName("DataRate")]
        DataRate,
        [QueryName("AverageBurstPower")]
        AverageBurstPower,
        [QueryName("PeakBurstPower")]
        PeakBurstPower,
        [QueryName("DataLength")]
        DataLength,
        [QueryName("SymbolLength")]
        SymbolLength,
        /// <summary>
        /// These four members keep the names MaxInBandEmission while their query strings say
        /// PeakUnusedToneErr. A search by one spelling will not find the other.
        /// </summary>
        [QueryName("PeakUnusedToneErrMax")]
        MaxInBandEmissionMax,
        [QueryName("PeakUnusedToneErrAvg")]
        MaxInBandEmissionAvg,
        [QueryName("PeakUnusedToneErrMaxRuIdx")]
        MaxInBandEmissionRuIdx,
        [QueryName("PeakUnusedToneErrMaxSymIdx")]
        MaxInBandEmissionSymbolIdx,
        [QueryName("CPEAvg")]
        CPEAvg,
        [QueryName("CPEMax")]
        CPEMax,
        [QueryName("HESigB1")]
        HESigB1,
        [QueryName("HESigB2")]
        HESigB2,
        [QueryName("CPEDegreeAvg")]
        CPEDegreeAvg,
        [QueryName("CPEDegreeMax")]
        CPEDegreeMax,
        [QueryName("TimeOffset")]
        TimeOffset,
        [QueryName("PEDuration")]
        PEDuration,
        /// <summary>
        /// AxMode is the one member here whose name shares no word with its query string
        /// "HEPPDUType".
        /// </summary>
        [QueryName("HEPPDUType")]
        AxMode,
    }

    /// <summary>
    /// Result identifiers for a WLAN transmit power step, with five members numbered 0 to 4. Two of
    /// them are values, followed by an overall flag and one pass/fail flag per value.
    /// </summary>
    public enum ListSequencerWLANTxPowerResults
    {
        [QueryName("ChanPwr")]
        ChannelPower,
        [QueryName("PeakDensityPerMhz")]
        PeakDensityPerMHz,
        [QueryName("Fail")]
        Overall_PassFail,
        [QueryName("ChanPwrFail")]
        channelPower_PassFail,
        [QueryName("PeakDensityPerMhzFail")]
        PeakDensityPerMHz_PassFail,
    }

    /// <summary>
    /// WCDMA CDP enum with a single member, so CDP_IQData is 0 and also the enum's default value.
    /// </summary>
    public enum ListSequencerWcdmaCdpResults
    {
        [QueryName("CdpIqData")]
        CDP_IQData,
    }

    /// <summary>
    /// Result identifiers for a WCDMA modulation accuracy step, with 33 members numbered 0 to 32.
    /// The eight pass/fail members come first, at 0 to 7, and the measured values follow from 8.
    /// </summary>
    public enum ListSequencerWcdmaModAccResults
    {
        [QueryName("Fail")]
        Overall_PassFail,
        [QueryName("RmsEvmFail")]
        RmsEvm_PassFail,
        [QueryName("PeakEvmFail")]
        PeakEvm_PassFail,
        [QueryName("MagErrFail")]
        MagnitudeError_PassFail,
        [QueryName("IqOffsetFail")]
        IQOriginOffset_PassFail,
        [QueryName("FreqErrFail")]
        FrequencyError_PassFail,
        [QueryName("RhoFail")]
        Rho_PassFail,
        [QueryName("PeakCdeFail")]
        PeakCde_PassFail,
        [QueryName("RmsEvm")]
        RmsEvm_Average,
        [QueryName("PeakEvmMax")]
        PeakEvm_PeakHold,
        [QueryName("MagErr")]
        MagnitudeError_Average,
        [QueryName("PhaseErr")]
        PhaseError_Average,
        /// <summary>
        /// These three members are the only ones in this enum given a second string. All three
        /// share "IandQOffset", while their first strings stay distinct.
        /// </summary>
        [QueryName("IOffset", "IandQOffset")]
        IOriginOffset_Average,
        [QueryName("QOffset", "IandQOffset")]
        QOriginOffset_Average,
        [QueryName("IqOffset", "IandQOffset")]
        IQOriginOffset_Average,
        /// <summary>
        /// "FreqErr" here and "TimeOffset" below repeat query strings from the WLAN EVM enum. They
        /// remain distinct because each belongs to its own enum type.
        /// </summary>
        [QueryName("FreqErr")]
        FrequencyError_Average,
        [QueryName("Rho")]
        Rho_Average,
        [QueryName("PeakCdeMax")]
        PeakCde_PeakHold,
        [QueryName("PeakCdeChannelNum")]
        PeakCdeChannelNumber,
        [QueryName("NumOfActiveChannels")]
        NumberOfActiveChannels_Average,
        [QueryName("TimeOffset")]
        TimeOffset_Average,
        [QueryName("CpichPwrOverSlot")]
        CPICHPowerOverSlot_Average,
        [QueryName("TotalPwrOverSlot")]
        TotalPowerOverSlot_Average,
        [QueryName("FirstSlotNum")]
        FirstSlotNumber,
        [QueryName("DpcchSlotFormat")]
        DPCCHSlotFormat,
        [QueryName("PreambleSignature")]
        PreambleSignature,
        /// <summary>
        /// PeakEvm_Average sits at 26, after PreambleSignature, rather than beside PeakEvm_PeakHold
        /// at 9. Moving it would renumber every member that follows.
        /// </summary>
        [QueryName("PeakEvm")]
        PeakEvm_Average,
        /// <summary>
        /// The last five members pair the active code level with peak CDE values and their channel
        /// numbers. Their query strings are abbreviated differently, for example "ChanNum" against
        /// "ChNum".
        /// </summary>
        [QueryName("ActiveCodeLevel")]
        ActiveCodeLevel,
        [QueryName("PeakCdeAtActiveCodeLevelMax")]
        PeakCdeAtActiveCodeLevel_PeakHold,
        [QueryName("PeakCdeChanNumAtActiveCodeLevel")]
        PeakCdeChanNumAtActiveCodeLevel,
        [QueryName("PeakActiveCdeMax")]
        PeakActiveCde_PeakHold,
        [QueryName("PeakActiveCdeChNum")]
        PeakActiveCdeChNum,
        [QueryName("PeakActiveCdeCodeLevel")]
        PeakActiveCdeCodeLevel,
    }

    /// <summary>
    /// Result identifiers for a switched MIMO WLAN EVM step, with 89 members numbered 0 to 88.
    /// Every member except Overall_PassFail gives a second string naming its stream group
    /// (Strm1Rslts to Strm4Rslts) or its channel group (Chan1Rslts to Chan4Rslts). That second
    /// string always matches the number in the first string.
    /// </summary>
    public enum ListSequencerWlanSwitchMimoEvmResults
    {
        [QueryName("Fail")]
        Overall_PassFail,
        /// <summary>
        /// The pass/fail block runs from 1 to 20. Streams get only an RMS EVM flag, at 1 to 4.
        /// Channels get RMS EVM, frequency error, IQ offset and symbol clock flags, at 5 to 8, 9 to
        /// 12, 13 to 16 and 17 to 20.
        /// </summary>
        [QueryName("Strm1RmsEvmFail", "Strm1Rslts")]
        Strm1RmsEvmPassFail,
        [QueryName("Strm2RmsEvmFail", "Strm2Rslts")]
        Strm2RmsEvmPassFail,
        [QueryName("Strm3RmsEvmFail", "Strm3Rslts")]
        Strm3RmsEvmPassFail,
        [QueryName("Strm4RmsEvmFail", "Strm4Rslts")]
        Strm4RmsEvmPassFail,
        [QueryName("Chan1RmsEvmFail", "Chan1Rslts")]
        Chan1RmsEvmPassFail,
        [QueryName("Chan2RmsEvmFail", "Chan2Rslts")]
        Chan2RmsEvmPassFail,
        [QueryName("Chan3RmsEvmFail", "Chan3Rslts")]
        Chan3RmsEvmPassFail,
        [QueryName("Chan4RmsEvmFail", "Chan4Rslts")]
        Chan4RmsEvmPassFail,
        [QueryName("Chan1FreqErrFail", "Chan1Rslts")]
        Chan1FreqErrPassFail,
        [QueryName("Chan2FreqErrFail", "Chan2Rslts")]
        Chan2FreqErrPassFail,
        [QueryName("Chan3FreqErrFail", "Chan3Rslts")]
        Chan3FreqErrPassFail,
        [QueryName("Chan4FreqErrFail", "Chan4Rslts")]
        Chan4FreqErrPassFail,
        [QueryName("Chan1IqOffsetFail", "Chan1Rslts")]
        Chan1IqOffsetPassFail,
        [QueryName("Chan2IqOffsetFail", "Chan2Rslts")]
        Chan2IqOffsetPassFail,
        [QueryName("Chan3IqOffsetFail", "Chan3Rslts")]
        Chan3IqOffsetPassFail,
        [QueryName("Chan4IqOffsetFail", "Chan4Rslts")]
        Chan4IqOffsetPassFail,
        [QueryName("Chan1SymbClkErrFail", "Chan1Rslts")]
        Chan1SymbClkErrPassFail,
        [QueryName("Chan2SymbClkErrFail", "Chan2Rslts")]
        Chan2SymbClkErrPassFail,
        [QueryName("Chan3SymbClkErrFail", "Chan3Rslts")]
        Chan3SymbClkErrPassFail,
        [QueryName("Chan4SymbClkErrFail", "Chan4Rslts")]
        Chan4SymbClkErrPassFail,
        /// <summary>
        /// Each stream has five values: RMS, peak, pilot and data EVM, plus CPE. The four streams
        /// fill 21 to 40, so Strm2RmsEvm is 26.
        /// </summary>
        [QueryName("Strm1RmsEvm", "Strm1Rslts")]
        Strm1RmsEvm,
        [QueryName("Strm1PeakEvm", "Strm1Rslts")]
        Strm1PeakEvm,
        [QueryName("Strm1PilotEvm", "Strm1Rslts")]
        Strm1PilotEvm,
        [QueryName("Strm1DataEvm", "Strm1Rslts")]
        Strm1DataEvm,
        [QueryName("Strm1CPE", "Strm1Rslts")]
        Strm1CPE,
        [QueryName("Strm2RmsEvm", "Strm2Rslts")]
        Strm2RmsEvm,
        [QueryName("Strm2PeakEvm", "Strm2Rslts")]
        Strm2PeakEvm,
        [QueryName("Strm2PilotEvm", "Strm2Rslts")]
        Strm2PilotEvm,
        [QueryName("Strm2DataEvm", "Strm2Rslts")]
        Strm2DataEvm,
        [QueryName("Strm2CPE", "Strm2Rslts")]
        Strm2CPE,
        [QueryName("Strm3RmsEvm", "Strm3Rslts")]
        Strm3RmsEvm,
        [QueryName("Strm3PeakEvm", "Strm3Rslts")]
        Strm3PeakEvm,
        [QueryName("Strm3PilotEvm", "Strm3Rslts")]
        Strm3PilotEvm,
        [QueryName("Strm3DataEvm", "Strm3Rslts")]
        Strm3DataEvm,
        [QueryName("Strm3CPE", "Strm3Rslts")]
        Strm3CPE,
        [QueryName("Strm4RmsEvm", "Strm4Rslts")]
        Strm4RmsEvm,
        [QueryName("Strm4PeakEvm", "Strm4Rslts")]
        Strm4PeakEvm,
        [QueryName("Strm4PilotEvm", "Strm4Rslts")]
        Strm4PilotEvm,
        [QueryName("Strm4DataEvm", "Strm4Rslts")]
        Strm4DataEvm,
        [QueryName("Strm4CPE", "Strm4Rslts")]
        Strm4CPE,
        /// <summary>
        /// Each channel has twelve values and the four channels fill 41 to 88. For example,
        /// Chan2RmsEvm is 41 + 12 = 53, and Chan4SyncCorrV closes the enum at 88.
        /// </summary>
        [QueryName("Chan1RmsEvm", "Chan1Rslts")]
        Chan1RmsEvm,
        [QueryName("Chan1PeakEvm", "Chan1Rslts")]
        Chan1PeakEvm,
        [QueryName("Chan1PilotEvm", "Chan1Rslts")]
        Chan1PilotEvm,
        [QueryName("Chan1DataEvm", "Chan1Rslts")]
        Chan1DataEvm,
        /// <summary>
        /// Among the channel values, only the frequency error query string carries a unit suffix,
        /// "Hz". No stream value has a frequency error entry.
        /// </summary>
        [QueryName("Chan1FreqErrHz", "Chan1Rslts")]
        Chan1FreqErrHz,
        [QueryName("Chan1SymbClkErr", "Chan1Rslts")]
        Chan1SymbClkErr,
        [QueryName("Chan1IqGainImb", "Chan1Rslts")]
        Chan1IqGainImb,
        [QueryName("Chan1IqOffset", "Chan1Rslts")]
        Chan1IqOffset,
        [QueryName("Chan1IqQuadErr", "Chan1Rslts")]
        Chan1IqQuadErr,
        [QueryName("Chan1IqTimingSkew", "Chan1Rslts")]
        Chan1IqTimingSkew,
        [QueryName("Chan1CrossPwr", "Chan1Rslts")]
        Chan1CrossPwr,
        [QueryName("Chan1SyncCorrV", "Chan1Rslts")]
        Chan1SyncCorrV,
        [QueryName("Chan2RmsEvm", "Chan2Rslts")]
        Chan2RmsEvm,
        [QueryName("Chan2PeakEvm", "Chan2Rslts")]
        Chan2PeakEvm,
        [QueryName("Chan2PilotEvm", "Chan2Rslts")]
        Chan2PilotEvm,
        [QueryName("Chan2DataEvm", "Chan2Rslts")]
        Chan2DataEvm,
        [QueryName("Chan2FreqErrHz", "Chan2Rslts")]
        Chan2FreqErrHz,
        [QueryName("Chan2SymbClkErr", "Chan2Rslts")]
        Chan2SymbClkErr,
        [QueryName("Chan2IqGainImb", "Chan2Rslts")]
        Chan2IqGainImb,
        [QueryName("Chan2IqOffset", "Chan2Rslts")]
        Chan2IqOffset,
        [QueryName("Chan2IqQuadErr", "Chan2Rslts")]
        Chan2IqQuadErr,
        [QueryName("Chan2IqTimingSkew", "Chan2Rslts")]
        Chan2IqTimingSkew,
        [QueryName("Chan2CrossPwr", "Chan2Rslts")]
        Chan2CrossPwr,
        [QueryName("Chan2SyncCorrV", "Chan2Rslts")]
        Chan2SyncCorrV,
        [QueryName("Chan3RmsEvm", "Chan3Rslts")]
        Chan3RmsEvm,
        [QueryName("Chan3PeakEvm", "Chan3Rslts")]
        Chan3PeakEvm,
        [QueryName("Chan3PilotEvm", "Chan3Rslts")]
        Chan3PilotEvm,
        [QueryName("Chan3DataEvm", "Chan3Rslts")]
        Chan3DataEvm,
        [QueryName("Chan3FreqErrHz", "Chan3Rslts")]
        Chan3FreqErrHz,
        [QueryName("Chan3SymbClkErr", "Chan3Rslts")]
        Chan3SymbClkErr,
        [QueryName("Chan3IqGainImb", "Chan3Rslts")]
        Chan3IqGainImb,
        [QueryName("Chan3IqOffset", "Chan3Rslts")]
        Chan3IqOffset,
        [QueryName("Chan3IqQuadErr", "Chan3Rslts")]
        Chan3IqQuadErr,
        [QueryName("Chan3IqTimingSkew", "Chan3Rslts")]
        Chan3IqTimingSkew,
        [QueryName("Chan3CrossPwr", "Chan3Rslts")]
        Chan3CrossPwr,
        [QueryName("Chan3SyncCorrV", "Chan3Rslts")]
        Chan3SyncCorrV,
        [QueryName("Chan4RmsEvm", "Chan4Rslts")]
        Chan4RmsEvm,
        [QueryName("Chan4PeakEvm", "Chan4Rslts")]
        Chan4PeakEvm,
        [QueryName("Chan4PilotEvm", "Chan4Rslts")]
        Chan4PilotEvm,
        [QueryName("Chan4DataEvm", "Chan4Rslts")]
        Chan4DataEvm,
        [QueryName("Chan4FreqErrHz", "Chan4Rslts")]
        Chan4FreqErrHz,
        [QueryName("Chan4SymbClkErr", "Chan4Rslts")]
        Chan4SymbClkErr,
        [QueryName("Chan4IqGainImb", "Chan4Rslts")]
        Chan4IqGainImb,
        [QueryName("Chan4IqOffset", "Chan4Rslts")]
        Chan4IqOffset,
        [QueryName("Chan4IqQuadErr", "Chan4Rslts")]
        Chan4IqQuadErr,
        [QueryName("Chan4IqTimingSkew", "Chan4Rslts")]
        Chan4IqTimingSkew,
        [QueryName("Chan4CrossPwr", "Chan4Rslts")]
        Chan4CrossPwr,
        [QueryName("Chan4SyncCorrV", "Chan4Rslts")]
        Chan4SyncCorrV,
    }

    /// <summary>
    /// A three-way choice with no attributes, so MS_ONLY, BTS_ONLY and BOTH are 0, 1 and 2. BOTH is
    /// a separate value, not a combination of the other two, because the enum has no Flags
    /// attribute.
    /// </summary>
    public enum MeasRadioDeviceSupported
    {
        MS_ONLY,
        BTS_ONLY,
        BOTH,
    }

    /// <summary>
    /// Fourteen configuration choices with no attributes, numbered 0 to 13 in declaration order.
    /// For example, WcdmaDownlinkCde is 3 and EvdoUplink is 10.
    /// </summary>
    public enum MsrBopConfiguration
    {
        /// <summary>
        /// LteEvm is 0, which is also the value a default-initialized field of this type holds.
        /// </summary>
        LteEvm,
        LteHwAccEvm,
        Edge2Evm,
        WcdmaDownlinkCde,
        WcdmaUplinkCde,
        WcdmaUplinkSyncEvm,
        Cdma2kDownlink,
        Cdma2kUplinkC2k,
        Cdma2kUplinkIS95,
        EvdoDownlink,
        EvdoUplink,
        Tdscdma,
        /// <summary>
        /// LteAdvEvm (12) and NBIoTEvm (13) come after Tdscdma rather than beside the other LTE
        /// entries. Moving them up would renumber everything in between.
        /// </summary>
        LteAdvEvm,
        NBIoTEvm
    }
}
