/*
 * Error conditions as one bit each, so a status ORs several: 10 is AdcOverRange plus DemodError.
 */
namespace Agilent.SA.MAC.Msr {
    using System;

    /// <summary>
    /// Error status bits.
    /// </summary>
    [Flags]
    public enum ErrorStatusBits {
        NoError = 0,
        SettingConflict = 1,
        AdcOverRange = 2,
        SyncError = 4,
        DemodError = 8,
        BurstNotFound = 16,
    }
}
