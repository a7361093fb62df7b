namespace Agilent.SA.MAC.LteCevm.CoderLTE {
    /// <summary>
    /// Specifies the CRC size.
    /// </summary>
    public enum CRCSizeEnum : uint {
        /// <summary>
        /// The values are indexes, not bit counts: CRC_24_A is 4.
        /// </summary>
        CRC_0 = 0u,
        CRC_8 = 1u,
        CRC_12 = 2u,
        CRC_16 = 3u,
        CRC_24_A = 4u,
        CRC_24_B = 5u,
    }

    /// <summary>
    /// Specifies the channel coding rate.
    /// </summary>
    public enum ChannelCodingRateEnum : uint {
        /// <summary>
        /// Values are indexes starting at zero, not the rate itself.
        /// </summary>
        RATE1 = 0u,
        RATE2 = 1u,
        RATE3 = 2u,
    }

    /// <summary>
    /// Specifies the channel coding type.
    /// </summary>
    public enum ChannelCodingTypeEnum : uint {
        NONE = 0u,
        CONV = 1u,
        TURBO = 2u,
    }

    /// <summary>
    /// Specifies the link direction.
    /// </summary>
    public enum LinkDirectionEnum : uint {
        UP = 0u,
        DOWN = 1u,
    }

    /// <summary>
    /// Specifies the physical channel data type.
    /// </summary>
    public enum PhyChDataTypeEnum : uint {
        RAW_DATA = 0u,
        TRANSPORT_CH = 1u,
    }

    /// <summary>
    /// Specifies the transmission time interval.
    /// </summary>
    public enum TTIEnum : uint {
        /// <summary>
        /// Numbering starts at 1, so zero is not a valid interval and a default value holds none of
        /// these.
        /// </summary>
        TTI_10msec = 1u,
        TTI_20msec = 2u,
        TTI_40msec = 3u,
        TTI_80msec = 4u,
    }

    /// <summary>
    /// Specifies the cyclic prefix.
    /// </summary>
    public enum enum_CP {
        /// <summary>
        /// Normal is zero and therefore the default prefix.
        /// </summary>
        normal = 0,
        extended = 1,
    }

    /// <summary>
    /// Specifies the modulation.
    /// </summary>
    public enum enum_Modulation {
        QPSK = 0,
        QAM16 = 1,
        QAM64 = 2,
    }

    /// <summary>
    /// Specifies the sounding reference signal position.
    /// </summary>
    public enum enum_SRS {
        /// <summary>
        /// None is zero, so a default value means no sounding reference signal.
        /// </summary>
        none = 0,
        first = 1,
        last = 2,
    }
}
