namespace Agilent.SA.MAC.IbemEnums {
    /// <summary>
    /// Specifies the averaging mode.
    /// </summary>
    public enum AverageModeSelection {
        /// <summary>
        /// Same numbers as the BTAcpEnums averaging mode, but a distinct type, so converting
        /// between them needs a cast.
        /// </summary>
        Exponential = 0,
        Repeat = 1,
    }

    /// <summary>
    /// Specifies the averaging type.
    /// </summary>
    public enum AverageTypeSelection {
        /// <summary>
        /// NonAverage is zero, so a default value means no averaging.
        /// </summary>
        NonAverage = 0,
        Average = 1,
        MaxHold = 2,
        MinHold = 3,
    }

    /// <summary>
    /// Specifies the detector type.
    /// </summary>
    public enum DetectType {
        Average = 0,
        MaxHold = 1,
    }

    /// <summary>
    /// EDR packet type extension offset.
    /// </summary>
    public enum EDRPacket {
        /// <summary>
        /// Sixteen is the offset from a basic rate packet number to its EDR counterpart, e.g. DH3
        /// 11 + 16 = EDR2DH3 27.
        /// </summary>
        Xtension = 16,
    }

    /// <summary>
    /// Specifies the measurement error status.
    /// </summary>
    public enum ErrorStatus {
        /// <summary>
        /// This list stops at 12, while BTAcpEnums and IbspEnums also define 13 to 15.
        /// </summary>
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
    /// Specifies the packet type.
    /// </summary>
    public enum PacketType {
        /// <summary>
        /// These are the same numbers as BTAcpEnums.PacketType; keep them equal if values are cast
        /// across namespaces.
        /// </summary>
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
        EDR2DH1 = 20,
        EDR2DH3 = 26,
        EDR2DH5 = 30,
        EDR3DH1 = 24,
        EDR3DH3 = 27,
        EDR3DH5 = 31,
        ULPReference = 33,
    }

    /// <summary>
    /// Low energy packet type extension offset.
    /// </summary>
    public enum ULPPacket {
        Xtension = 32,
    }
}
