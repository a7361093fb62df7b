/*
 * Holds a MAC error's numeric id, message text and severity level, fixed at construction, as event
 * data for handlers.
 */
namespace Agilent.SA.MAC {
    using System;

    public class EvdoMacErrorEventArgs : EventArgs {
        private readonly int m_id;
        private readonly EvdoPvtErrorLevel m_level;
        private readonly string m_error;

        /// <summary>
        /// The message comes before the level here, the reverse of the EvdoPvtMacErrorInfo
        /// constructor.
        /// </summary>
        public EvdoMacErrorEventArgs(int id, string error, EvdoPvtErrorLevel level) {
            m_id = id;
            m_error = error;
            m_level = level;

        }
        public int Id =>
            m_id;

        public string Error =>
            m_error;

        public EvdoPvtErrorLevel Level =>
            m_level;
    }
}
