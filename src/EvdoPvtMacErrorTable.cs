/*
 * Maps integer MAC error codes to records that hold a message, a severity level and a status bit.
 * The constructor fills a hashtable whose keys match the ErrorNumber values. GetErrorInfo returns
 * the stored record for a known code. For any other code it returns a new record built from the
 * unknown-error template, with the code appended to the message.
 */
namespace Agilent.SA.MAC {
    using System.Collections;
    using Agilent.SA.Types;

    public class EvdoPvtMacErrorInfo {
        private readonly int m_id;
        private string m_error;
        private readonly EvdoPvtErrorLevel m_level;
        private readonly StatusBit m_status_id;

        public EvdoPvtMacErrorInfo(int id, EvdoPvtErrorLevel level, string error, StatusBit status_id) {
            m_id = id;
            m_error = error;
            m_level = level;
            m_status_id = status_id;
        }
        
        public int Id =>
            m_id;

        /// <summary>
        /// Unlike the other members this is settable, so GetErrorInfo can append the unmatched code
        /// to a copy's message.
        /// </summary>
        public string Error { get { return m_error; } set { m_error = value; } }
        
        public EvdoPvtErrorLevel Level =>
            m_level;

        public StatusBit StatusId =>
            m_status_id;
    }

    public class EvdoPvtMacErrorTable {
        /// <summary>The codes of the table below.</summary>
        public enum ErrorNumber {
            PVT_ERROR_NO_ACTIVE_SLOT_FOUND = 0,
            PVT_ERROR_NO_IDLE_SLOT_FOUND = 1,
            PVT_ERROR_NO_BURST_FOUND = 2,
        }

        private Hashtable m_ErrorTable = new Hashtable();
        /// <summary>
        /// Template for codes not in the table, with id 30000 and a null status bit. GetErrorInfo
        /// only copies it and never returns it.
        /// </summary>
        private EvdoPvtMacErrorInfo m_UnknownError;
        
        public EvdoPvtMacErrorTable() {
            m_UnknownError = new EvdoPvtMacErrorInfo(30000, EvdoPvtErrorLevel.ERROR, "Unknown Bebop error: ", null);

            // Add all errors to hash table.
            m_ErrorTable.Add(0, new EvdoPvtMacErrorInfo(0, EvdoPvtErrorLevel.ERROR, "No active slot found", StatusQuestionableIntegritySignal.SlotError));
            m_ErrorTable.Add(1, new EvdoPvtMacErrorInfo(1, EvdoPvtErrorLevel.ERROR, "No idle slot found", StatusQuestionableIntegritySignal.SlotError));
            m_ErrorTable.Add(2, new EvdoPvtMacErrorInfo(2, EvdoPvtErrorLevel.ERROR, "", StatusQuestionableIntegritySignal.BurstNotFound));
        }

        public EvdoPvtMacErrorInfo GetErrorInfo(int index) {
            if (m_ErrorTable.ContainsKey(index)) {
                return (EvdoPvtMacErrorInfo)m_ErrorTable[index];
            }
            // A copy is made so that appending the code does not change the shared template's
            // message. For example, index 7 yields Error "Unknown Bebop error: 7" with Id 30000.
            EvdoPvtMacErrorInfo err = new EvdoPvtMacErrorInfo(m_UnknownError.Id, m_UnknownError.Level, m_UnknownError.Error, m_UnknownError.StatusId);
            err.Error += index;
            return err;
        }
    }
}
