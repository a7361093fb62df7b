/*
 * Declares four plain enums: measure method, averaging type, averaging mode and error status. Each
 * is numbered explicitly, starting at zero with no gaps.
 */
namespace Agilent.SA.MAC.WlanIbspEnums
{
    #region MeasureMethod
    /// <summary>
    /// Measure Method: FFT / IQ / Sweep
    /// </summary>
    public enum MeasureMethod
    {
        /// <summary>
        /// FFT is zero, so a MeasureMethod field left at its default reads as FFT.
        /// </summary>
        FFT = 0,
        IQ = 1,
        Sweep = 2
    }
    #endregion

    #region AverageType 
    /// <summary>
    /// AverageType.
    /// </summary>
    public enum AverageTypeSelection
    {
        /// <summary>
        /// NonAverage is zero and so is the default of this type.
        /// </summary>
        NonAverage = 0,
        Average = 1,
        MaxHold = 2,
        MinHold = 3,
        RmsAveraging = 4
    }
    #endregion

    #region AverageMode
    /// <summary>
    /// AverageMode.
    /// </summary>
    public enum AverageModeSelection
    {
        Exponential = 0,
        Repeat = 1
    }
    #endregion

    #region ErrorStatus
    /// <summary>
    /// Error Status.
    /// </summary>
    public enum ErrorStatus
    {
        /// <summary>
        /// NoError is zero and the default. Every other member names a failure, up to
        /// AcqTimeTooShort at 15.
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
        AcqTimeTooShort = 15
    }
    #endregion

}
