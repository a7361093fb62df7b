namespace Agilent.SA.MAC.AverageEnums {
    /// <summary>
    /// Specifies the averaging termination mode.
    /// </summary>
    public enum AverageTerm {
        /// <summary>
        /// Repeated is zero, so an uninitialised AverageTerm reads as Repeated.
        /// </summary>
        Repeated = 0,
        Exponential = 1,
    }

    /// <summary>
    /// Specifies the averaging type.
    /// </summary>
    public enum AverageType {
        /// <summary>
        /// Log is zero and therefore the value of a default AverageType.
        /// </summary>
        Log = 0,
        Maximum = 1,
        Minimum = 2,
        Rms = 3,
        Scalar = 4,
    }
}
