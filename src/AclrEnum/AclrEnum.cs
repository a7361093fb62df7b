namespace Agilent.SA.MAC.AclrEnum {
    /// <summary>
    /// Specifies the ACLR filter type.
    /// </summary>
    public enum FilterType {
        /// <summary>
        /// Values are explicit, so each name keeps its number even if members are reordered.
        /// </summary>
        Gaussian = 0,
        Flattop = 1,
    }

    /// <summary>
    /// Specifies the ACLR measurement method.
    /// </summary>
    public enum MeasurementMethod {
        /// <summary>
        /// The numeric values are fixed, so new methods must take unused numbers rather than shift
        /// these.
        /// </summary>
        IbwSpeed = 0,
        IbwRange = 1,
        RBW = 2,
        FAST = 3,
        IQ = 4,
        FASTPOWER = 5,
    }

    /// <summary>
    /// The ACP strategies' names for the stored trace average types.
    /// </summary>
    public static class AverageType {
        public const Aclr.AverageTypeSelection MaximumHold = Aclr.AverageTypeSelection.MaxHold;
        public const Aclr.AverageTypeSelection RMS = Aclr.AverageTypeSelection.Average;
    }

    /// <summary>
    /// The ACP strategies' names for the average mode whose weight stays at the average number once
    /// the count passes it.
    /// </summary>
    public static class AverageMode {
        public const Aclr.AverageModeSelection RmsVideoVoltage = Aclr.AverageModeSelection.EXP;
        public const Aclr.AverageModeSelection FiniteRepeatFirst = Aclr.AverageModeSelection.EXP;
    }
}
