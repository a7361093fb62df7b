namespace Agilent.SA.MAC.CaptureBufferEnums {
    /// <summary>
    /// Specifies where the measurement data comes from.
    /// </summary>
    public enum DataSourceType {
        /// <summary>
        /// Inputs is zero and therefore the default source.
        /// </summary>
        Inputs = 0,
        CaptureBuffer = 1,
    }
}
