namespace Agilent.SA.MAC.BTEnums {
    using Keysight.Ccl.Api.UI;

    /// <summary>
    /// Specifies the active measurement as a bit mask.
    /// </summary>
    public enum Active_Meas {
        /// <summary>
        /// Values are powers of two so several measurements can be combined in one mask, e.g. OPOW
        /// | BER = 17.
        /// </summary>
        NONE = 0,
        OPOW = 1,
        CFDR = 2,
        MCHAR_DF1 = 4,
        MCHAR_DF2 = 8,
        BER = 16,
    }

    /// <summary>
    /// Specifies the burst synchronization type.
    /// </summary>
    public enum BurstSyncType {
        Preamble = 0,
        RFAmptd = 1,
        None = 2,
        // BluetoothEngine's name for preamble sync: its burst window runs from the preamble that IQ detection finds.
        IQDetection = Preamble,
    }

    /// <summary>
    /// Packet type as detected in the header.
    /// </summary>
    internal enum DetectedPacketType {
        /// <summary>
        /// These numbers follow the header field, where the same code can mean a different packet
        /// than in PacketTypeEnum, e.g. 4 is BT_2DH1 here but DH1 there.
        /// </summary>
        BT_NULL = 0,
        BT_POLL = 1,
        BT_FHS = 2,
        BT_DM1 = 3,
        BT_2DH1 = 4,
        BT_UNDEFINED = 5,
        BT_2EV3 = 6,
        BT_3EV3 = 7,
        BT_3DH1 = 8,
        BT_AUX1 = 9,
        BT_2DH3 = 10,
        BT_3DH3 = 11,
        BT_2EV5 = 12,
        BT_3EV5 = 13,
        BT_2DH5 = 14,
        BT_3DH5 = 15,
    }

    /// <summary>
    /// EDR packet type extension offset.
    /// </summary>
    public enum EDRPacket {
        Xtension = 16,
    }

    /// <summary>
    /// Specifies the measurement error status.
    /// </summary>
    public enum ErrorStatus {
        NoError = 0,
        PowerBurstNotFound = 1,
        PreambleNotFound = 2,
        InvalidPacketType = 3,
        UnexpectedPacketType = 4,
        UnexpectedPayloadLength = 5,
        PayloadDataStartNotCaptured = 6,
        PayloadDataEndNotCaptured = 7,
        PayloadDataTooShort = 8,
        UnexpectedPayloadDataPattern = 9,
        EDRSyncNotFound = 10,
        PowerBurstFallingEdgeEndNotCaptured = 11,
        InvalidParameters = 12,
    }

    /// <summary>
    /// Specifies the low energy coding scheme.
    /// </summary>
    public enum LECodingScheme {
        /// <summary>
        /// The names carry the symbols per bit of the coding scheme as their values; -1 marks no
        /// valid scheme.
        /// </summary>
        S2 = 2,
        S8 = 8,
        Invalid = -1,
    }

    /// <summary>
    /// Specifies the packet type.
    /// </summary>
    public enum PacketTypeEnum {
        /// <summary>
        /// The ScpiName and GuiName attributes give the remote command token and the display text;
        /// changing them changes what instrument commands accept.
        /// </summary>
        [ScpiName("INValid")]
        Invalid = -1,
        Null = 0,
        Poll = 1,
        FHS = 2,
        DM1 = 3,
        DM3 = 10,
        DM5 = 14,
        AUX1 = 9,
        DH1 = 4,
        DH3 = 11,
        DH5 = 15,
        HV1 = 5,
        HV2 = 6,
        HV3 = 7,
        DV = 8,
        [GuiName("EDR 2-DH1")]
        [ScpiName("E2DH1")]
        EDR2DH1 = 20,
        [GuiName("EDR 2-DH3")]
        [ScpiName("E2DH3")]
        EDR2DH3 = 26,
        [GuiName("EDR 2-DH5")]
        [ScpiName("E2DH5")]
        EDR2DH5 = 30,
        [GuiName("EDR 3-DH1")]
        [ScpiName("E3DH1")]
        EDR3DH1 = 24,
        [GuiName("EDR 3-DH3")]
        [ScpiName("E3DH3")]
        EDR3DH3 = 27,
        [GuiName("EDR 3-DH5")]
        [ScpiName("E3DH5")]
        EDR3DH5 = 31,
        /// <summary>
        /// EV packets fill the gaps left between the DH numbers in the 20 to 31 range.
        /// </summary>
        [GuiName("EDR 2-EV3")]
        [ScpiName("E2EV3")]
        EDR2EV3 = 22,
        [GuiName("EDR 2-EV5")]
        [ScpiName("E2EV5")]
        EDR2EV5 = 28,
        [GuiName("EDR 3-EV3")]
        [ScpiName("E3EV3")]
        EDR3EV3 = 23,
        [GuiName("EDR 3-EV5")]
        [ScpiName("E3EV5")]
        EDR3EV5 = 29,
        /// <summary>
        /// Low energy types start above the extension offset of 32.
        /// </summary>
        [GuiName("LE 1M Ref")]
        [ScpiName("LREFerence")]
        ULPReference = 33,
        [GuiName("LE 2M Ref")]
        [ScpiName("L2MReference")]
        ULPReference2M = 34,
        [GuiName("LE Coded Ref")]
        [ScpiName("LCReference")]
        ULPRef1MCoded = 35,
        [GuiName("ADV_IDN")]
        [ScpiName("AIDN")]
        ULP_ADV_IDN = 36,
        [GuiName("ADV_DIRECT_IDN")]
        [ScpiName("ADIDn")]
        ULP_ADV_DIRECT_IDN = 37,
        [GuiName("ADV_NONCONN_IDN")]
        [ScpiName("ANIDn")]
        ULP_ADV_NONCONN_IDN = 38,
        [GuiName("ADV_SCAN_IDN")]
        [ScpiName("ASIDn")]
        ULP_ADV_SCAN_IDN = 39,
        [GuiName("SCAN_REQ")]
        [ScpiName("SREQ")]
        ULP_SCAN_REQ = 40,
        [GuiName("SCAN_RSP")]
        [ScpiName("SRSP")]
        ULP_SCAN_RSP = 41,
        [GuiName("CONNECT_REQ")]
        [ScpiName("CREQ")]
        ULP_CONNECT_REQ = 42,
        /// <summary>
        /// 50 stays apart from the real packet numbers so auto detection is never taken for a
        /// packet type.
        /// </summary>
        [GuiName("Auto Detect")]
        [ScpiName("AUTO")]
        AutoDetect = 50,
        /// <summary>The bit every LE packet number carries (the LE packet type extension offset).</summary>
        LEFlag = ULPPacket.Xtension,
    }

    /// <summary>
    /// Specifies the radio format.
    /// </summary>
    public enum RadioFormat {
        /// <summary>
        /// Zero is reserved as Undefined1, so a default RadioFormat is never a real format.
        /// </summary>
        Undefined1 = 0,
        AutoDetect = 1,
        BasicRate = 2,
        EDR = 3,
        LowEnergy = 4,
        Unknown = 5,
    }

    /// <summary>
    /// Low energy packet type extension offset.
    /// </summary>
    public enum ULPPacket {
        Xtension = 32,
    }

    /// <summary>
    /// Specifies the low energy payload pattern.
    /// </summary>
    public enum ULPPayloadType {
        /// <summary>
        /// Unknown is -1 so that it stays outside the valid pattern numbers 0 to 7.
        /// </summary>
        PRBS9 = 0,
        S11110000 = 1,
        S10101010 = 2,
        PRBS15 = 3,
        S11111111 = 4,
        S00000000 = 5,
        S00001111 = 6,
        S01010101 = 7,
        Unknown = -1,
    }
}
