namespace Agilent.SA.MAC.IbspEnums {
    /// <summary>
    /// Specifies the averaging mode.
    /// </summary>
    public enum AverageModeSelection {
        /// <summary>
        /// Exponential is zero and Repeat one, as in the other Bluetooth averaging mode enums.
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
        /// Sixteen is the offset from a basic rate packet number to its EDR counterpart.
        /// </summary>
        Xtension = 16,
    }

    /// <summary>
    /// Specifies the measurement error status.
    /// </summary>
    public enum ErrorStatus {
        /// <summary>
        /// Codes 13 to 15 add capture, centre frequency and acquisition time faults to the shared
        /// list of 0 to 12.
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
    /// Specifies the measurement method.
    /// </summary>
    public enum MeasureMethod {
        /// <summary>
        /// FFT is zero and therefore the default method.
        /// </summary>
        FFT = 0,
        IQ = 1,
        Sweep = 2,
    }

    /// <summary>
    /// Specifies the packet type.
    /// </summary>
    public enum PacketType {
        /// <summary>
        /// Same numbering as the other Bluetooth PacketType enums; EDR values are the base number
        /// plus 16.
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
        /// <summary>
        /// 32 is the low energy extension offset, so ULPReference is 33.
        /// </summary>
        Xtension = 32,
    }
}
