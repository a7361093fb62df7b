namespace Agilent.SA.MAC.BTAcpEnums {
    /// <summary>
    /// Specifies the averaging mode.
    /// </summary>
    public enum AverageModeSelection {
        /// <summary>
        /// Here Exponential is zero and Repeat one, the reverse order of the Repeated/Exponential
        /// pair in AverageEnums, so the two enums cannot be cast into each other.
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
        /// Sixteen is the offset between a basic rate packet number and its EDR counterpart, e.g.
        /// DH1 4 + 16 = EDR2DH1 20 and DH5 15 + 16 = EDR2DH5 31.
        /// </summary>
        Xtension = 16,
    }

    /// <summary>
    /// Specifies the measurement error status.
    /// </summary>
    public enum ErrorStatus {
        /// <summary>
        /// The numbers match the ErrorStatus enums in the other Bluetooth namespaces; only this one
        /// and IbspEnums go on to 15.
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
        InvalidCapture = 13,
        InvalidCF = 14,
        AcqTimeTooShort = 15,
    }

    /// <summary>
    /// Specifies the FFT averaging type.
    /// </summary>
    public enum FftAverageType {
        RmsSquare = 0,
        PeakSquare = 1,
    }

    /// <summary>
    /// Specifies the FFT measurement method.
    /// </summary>
    public enum FftMeasureMethod {
        Normal = 0,
        Fast = 1,
    }

    /// <summary>
    /// Specifies the measurement method.
    /// </summary>
    public enum MeasureMethod {
        FFT = 0,
        IQ = 1,
        Sweep = 2,
    }

    /// <summary>
    /// Specifies the packet type.
    /// </summary>
    public enum PacketType {
        /// <summary>
        /// Invalid is -1 so it never collides with a real packet number; values are not in
        /// ascending order, so keep them explicit.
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
        /// <summary>
        /// EDR numbers are the extension offset of 16 plus a base number, e.g. EDR3DH3 27 = 11 +
        /// 16.
        /// </summary>
        EDR2DH1 = 20,
        EDR2DH3 = 26,
        EDR2DH5 = 30,
        EDR3DH1 = 24,
        EDR3DH3 = 27,
        EDR3DH5 = 31,
        /// <summary>
        /// 33 is the low energy extension offset of 32 plus one.
        /// </summary>
        ULPReference = 33,
    }

    /// <summary>
    /// Low energy packet type extension offset.
    /// </summary>
    public enum ULPPacket {
        Xtension = 32,
    }
}
