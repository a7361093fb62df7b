namespace Agilent.SA.MAC.EVDO {
    /// <summary>
    /// Specifies the burst type.
    /// </summary>
    public enum BurstType {
        /// <summary>
        /// The numbers are fixed positions; Overall1 and Overall2 come after the four single burst
        /// types.
        /// </summary>
        Pilot = 0,
        MAC = 1,
        Data = 2,
        Preamble = 3,
        Overall1 = 4,
        Overall2 = 5,
    }

    /// <summary>
    /// Specifies the code order.
    /// </summary>
    public enum CodeOrder {
        /// <summary>
        /// The member name is kept as spelled, since renaming it would break callers.
        /// </summary>
        Hadmard = 0,
        BitReverse = 1,
    }

    /// <summary>
    /// Specifies the demodulation execution mode.
    /// </summary>
    public enum DemodExecutionMode {
        /// <summary>
        /// Restarting is zero and therefore the default execution mode.
        /// </summary>
        DEMOD_RESTARTING = 0,
        DEMOD_POSTPROCESS_ONLY = 1,
    }

    /// <summary>
    /// Specifies the demodulation flow mode.
    /// </summary>
    public enum DemodFlowModeType {
        DESIRED_SLOT = 0,
        THROUGH_CAPTURE_INTERVAL = 1,
    }

    /// <summary>
    /// Specifies the demodulated I/Q part.
    /// </summary>
    public enum DemodIQPartType {
        DemodIPart = 0,
        DemodQPart = 1,
        DemodIqPart = 2,
    }

    /// <summary>
    /// Specifies the demodulation post processing.
    /// </summary>
    public enum DemodPostProcessType {
        /// <summary>
        /// Zero means no post processing, the value of a default field.
        /// </summary>
        NO_POSTPROCESS = 0,
        COMPOSITE_ANALYSIS_REQUIRED = 1,
        CALC_RESULTS_ONLY = 2,
        CALC_RESULTS_AND_SLOT_OFFSET_UPDATE = 3,
        CHANNEL_ANALYSIS_ONLY = 4,
    }

    /// <summary>
    /// Specifies the I/Q branch.
    /// </summary>
    public enum IQBranch {
        IPH = 0,
        QPH = 1,
    }

    /// <summary>
    /// Specifies the result scaling.
    /// </summary>
    public enum MeasResultsType {
        /// <summary>
        /// Values split into relative and absolute pairs, each in a log and a linear form.
        /// </summary>
        RelativeLog = 0,
        RelativeLinear = 1,
        AbsoluteLog = 2,
        AbsoluteLinear = 3,
    }

    /// <summary>
    /// Specifies the measured slot type.
    /// </summary>
    public enum MeasSlotType {
        ACTIVE = 0,
        IDLE = 1,
        ALL = 2,
    }

    /// <summary>
    /// Specifies the modulation format.
    /// </summary>
    public enum ModFormat {
        /// <summary>
        /// Values are grouped by tens: 1x for BPSK, 2x for QPSK and PSK, 3x for QAM, 4x for PAM, 9x
        /// for special states.
        /// </summary>
        NOT_SPECIFIED = 0,
        NONE = 1,
        DEFAULT = 2,
        BPSK_I = 11,
        BPSK_Q = 12,
        BPSK_PLUS45 = 13,
        BPSK_MINUS45 = 14,
        QPSK = 20,
        QPSK_PLUS45 = 21,
        PSK8 = 22,
        QAM8 = 30,
        QAM8_PLUS45 = 31,
        QAM16 = 32,
        QAM32 = 33,
        QAM64 = 34,
        QAM128 = 35,
        QAM256 = 36,
        QAM4 = 37,
        PAM4_I = 41,
        PAM4_Q = 42,
        /// <summary>
        /// 90 and above are not modulations; test for them before treating a value as a format.
        /// </summary>
        TBD = 90,
        DETECTION_FAILED = 92,
        NOT_EXIST = 99,
    }
}

namespace Agilent.SA.MAC.EVDO {
    /// <summary>
    /// Modulation of a reverse-link slot as reported in the modulation format list: the 20 group
    /// (QPSK, see ModFormat) puts one channel on both I and Q of the same code.
    /// </summary>
    public enum SlotModulationType {
        MOD_20 = ModFormat.QPSK,
        MODUN_20 = ModFormat.QPSK_PLUS45,
    }
}
