namespace Agilent.SA.MAC
{
    /// <summary>
    /// Bit flags; several can be set at once, so test with a mask rather than equality.
    /// </summary>
    public enum IntegrityResult
    {
        /// <summary>
        /// Zero means no flag is set; any nonzero value marks at least one problem.
        /// </summary>
        INTEGRITY_OK = 0x0000,
        ACQ_TRIGGER_ERROR           = 0x0001,   /* Trigger error */
        ACQ_INPUT_OVERLOAD          = 0x0002,   /* ADC overflow*/
        ACQ_MEMORY_ERROR            = 0x0004,
        ACQ_FAILURE                 = 0x0008,   /* acquisition failed in current execute */
        CF_OUT_OF_BANDS             = 0x0010,   /* Desired center frequency was out of instrument band */
        ACQ_RESERVED_2              = 0x0020,
        MEAS_BURST_NOT_FOUND        = 0x0040,   /* Burst detector did not find a burst */
        MEAS_SYNC_ERROR             = 0x0080,
        MEAS_SIGNAL_TOO_NOISY       = 0x0100,
        MEAS_INSUFFICIENT_DATA      = 0x0200,
        MEAS_MEASUREMENT_ERROR      = 0x0400,
        MEAS_RESERVED_1             = 0x0800,
        MEAS_RESERVED_2             = 0x1000,
        SEQ_AUTO_RANGE_FAILED       = 0x2000,
        /// <summary>
        /// ACQ_INPUT_OVERLOAD is left out of this mask, so an overload alone does not count as an
        /// acquisition error here.
        /// </summary>
        ACQ_ERROR_MASK              = (ACQ_TRIGGER_ERROR | ACQ_MEMORY_ERROR | ACQ_FAILURE | CF_OUT_OF_BANDS | ACQ_RESERVED_2),
        /// <summary>
        /// SEQ_AUTO_RANGE_FAILED belongs to neither mask and must be tested on its own.
        /// </summary>
        MEAS_ERROR_MASK             = (MEAS_BURST_NOT_FOUND | MEAS_SYNC_ERROR | MEAS_SIGNAL_TOO_NOISY | MEAS_INSUFFICIENT_DATA | MEAS_MEASUREMENT_ERROR | MEAS_RESERVED_1 | MEAS_RESERVED_2),
    }

}
