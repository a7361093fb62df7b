namespace Agilent.SA.MAC.Common {
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Result of an EVM measurement.
    /// </summary>
    public interface IEvmMacResult {
        /// <summary>
        /// Each list entry is an untyped Hashtable, so callers must know the keys and cast the
        /// values.
        /// </summary>
        List<Hashtable> BebopOutputList {
            get;
        }

        /// <summary>
        /// Settable, so the status table may be replaced as a whole, not only changed in place.
        /// </summary>
        Hashtable StatusBits {
            get;
            set;
        }
    }
}
