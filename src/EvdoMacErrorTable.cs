/*
 * Maps numeric result codes to error records that hold a severity level, message text and an
 * optional status bit. The EvdoMacErrorTable constructor fills a Hashtable keyed by integer id
 * with EvdoMacErrorInfo entries, and GetErrorInfo looks up a code. For a code with no entry it
 * builds a new record from the unknown-error template with the code appended to the message. Found
 * entries are returned as the same stored instances, so setting Error on one changes what later
 * lookups of that code see.
 */
using System.Collections;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
	public class EvdoMacErrorInfo
	{
		private readonly int m_id;
		/// <summary>
		/// The only field that is not readonly, because the Error property can reassign it after
		/// construction.
		/// </summary>
		private string m_error;
		private readonly EvdoErrorLevel m_level;
		/// <summary>
		/// Null for entries that raise no status bit, such as the informational ones.
		/// </summary>
		private readonly StatusBit m_status_id;

		public EvdoMacErrorInfo(int id,EvdoErrorLevel level, string error, StatusBit status_id)
		{
			m_id = id;
			m_error = error;
			m_level = level;
			m_status_id = status_id;
		}

		public int Id
		{
			get { return m_id; }
		}

		public string Error
		{
			get { return m_error; }
			set { m_error = value; }
		}

		public EvdoErrorLevel Level
		{
			get { return m_level; }
		}

		public StatusBit StatusId
		{
			get { return m_status_id; }
		}
	}

	public class EvdoMacErrorTable
	{
		/// <summary>
		/// Template for codes that have no entry. GetErrorInfo only copies its fields and never
		/// returns this instance, so its message stays unchanged.
		/// </summary>
		private EvdoMacErrorInfo m_UnknownError;
		/// <summary>
		/// Keys are boxed ints. Lookups still match because boxed integers compare by value.
		/// </summary>
		private Hashtable m_ErrorTable = new Hashtable();

		public EvdoMacErrorTable()
		{
			// Unlike real entries, this one is not added to the table, so code 30000 itself also
			// resolves through the unknown path.
			m_UnknownError = new EvdoMacErrorInfo(30000, EvdoErrorLevel.ERROR, "Unknown Bebop error: ", null);

			// Codes 1 to 8 are INFO level with a null status bit, so they report progress without
			// flagging a questionable-integrity condition.
			m_ErrorTable.Add(1, new EvdoMacErrorInfo(1, EvdoErrorLevel.INFO, "Downlink pilot found", null));
			m_ErrorTable.Add(2, new EvdoMacErrorInfo(2, EvdoErrorLevel.INFO, "Uplink pilot found", null));
			m_ErrorTable.Add(3, new EvdoMacErrorInfo(3, EvdoErrorLevel.INFO, "One slot found", null));
			m_ErrorTable.Add(4, new EvdoMacErrorInfo(4, EvdoErrorLevel.INFO, "Two slots found", null));
			m_ErrorTable.Add(5, new EvdoMacErrorInfo(5, EvdoErrorLevel.INFO, "Three slots found", null));
			m_ErrorTable.Add(6, new EvdoMacErrorInfo(6, EvdoErrorLevel.INFO, "Four slots found", null));
			m_ErrorTable.Add(7, new EvdoMacErrorInfo(7, EvdoErrorLevel.INFO, "Five slots found", null));
			m_ErrorTable.Add(8, new EvdoMacErrorInfo(8, EvdoErrorLevel.INFO, "Six slots found", null));
			m_ErrorTable.Add(9, new EvdoMacErrorInfo(9, EvdoErrorLevel.WARNING,
				"Sync with midamble fail due to not find uplink slot", StatusQuestionableIntegritySignal.SyncError));
			m_ErrorTable.Add(10, new EvdoMacErrorInfo(10, EvdoErrorLevel.ERROR,
				"Input data vector too short", StatusQuestionableIntegritySignal.DemodError));
			m_ErrorTable.Add(11, new EvdoMacErrorInfo(11, EvdoErrorLevel.WARNING,
				"No active channel", StatusQuestionableIntegritySignal.DemodError));
			m_ErrorTable.Add(12, new EvdoMacErrorInfo(12, EvdoErrorLevel.WARNING,
				"No Pilot burst found", StatusQuestionableIntegritySignal.SyncError)); 
			m_ErrorTable.Add(13, new EvdoMacErrorInfo(13, EvdoErrorLevel.WARNING,
				"Not an active slot", StatusQuestionableIntegritySignal.DemodError));
			// Codes 14, 18 to 20 and 22 have no entry, so they fall through to the unknown-error
			// record.
			m_ErrorTable.Add(15, new EvdoMacErrorInfo(15, EvdoErrorLevel.ERROR,
				"No full subframe found", StatusQuestionableIntegritySignal.DemodError));
			m_ErrorTable.Add(16, new EvdoMacErrorInfo(16, EvdoErrorLevel.ERROR,
				"Shorten capture intvl", StatusQuestionableIntegritySignal.DemodError));
			m_ErrorTable.Add(17, new EvdoMacErrorInfo(17, EvdoErrorLevel.WARNING,
				"No sync code is found in the selected timeslot", StatusQuestionableIntegritySignal.SyncError));
			m_ErrorTable.Add(21, new EvdoMacErrorInfo(21, EvdoErrorLevel.WARNING,
				"Frequency reference pilot burst not active", StatusQuestionableIntegritySignal.SyncError));

			// Errors raised in MAC.
			m_ErrorTable.Add(10000, new EvdoMacErrorInfo(10000, EvdoErrorLevel.ERROR,
				"Set Bebop Mediator failed", StatusQuestionableIntegritySignal.DemodError));
			m_ErrorTable.Add(10001, new EvdoMacErrorInfo(10001, EvdoErrorLevel.ERROR,
				"Set Bebop facade failed", StatusQuestionableIntegritySignal.DemodError));
			m_ErrorTable.Add(10002, new EvdoMacErrorInfo(10002, EvdoErrorLevel.ERROR,
				"Get Bebop parameter failed", StatusQuestionableIntegritySignal.DemodError));
			m_ErrorTable.Add(10003, new EvdoMacErrorInfo(10003, EvdoErrorLevel.ERROR,
				"Set Bebop parameter failed", StatusQuestionableIntegritySignal.DemodError));
			m_ErrorTable.Add(10004, new EvdoMacErrorInfo(10004, EvdoErrorLevel.ERROR,
				"Initialize Bebop failed", StatusQuestionableIntegritySignal.DemodError));
			m_ErrorTable.Add(10005, new EvdoMacErrorInfo(10005, EvdoErrorLevel.ERROR,
				"Get Bebop output failed", StatusQuestionableIntegritySignal.DemodError));
			m_ErrorTable.Add(10006, new EvdoMacErrorInfo(10006, EvdoErrorLevel.ERROR,
				"Set Bebop input failed", StatusQuestionableIntegritySignal.DemodError));

			// Insertion order does not matter in a Hashtable. However, Add throws on a duplicate
			// key, so each id may appear only once in this constructor.
			m_ErrorTable.Add(23, new EvdoMacErrorInfo(23, EvdoErrorLevel.ERROR,
				"Preamble length zero", StatusQuestionableIntegritySignal.SyncError));
			m_ErrorTable.Add(2000, new EvdoMacErrorInfo(2000, EvdoErrorLevel.ERROR,
				"Muxed bits not found", StatusQuestionableIntegritySignal.DemodError));

			// Other errors.
			m_ErrorTable.Add(20000, new EvdoMacErrorInfo(20000, EvdoErrorLevel.WARNING, "Time reference pilot burst not active", StatusQuestionableIntegritySignal.DemodError));
		}

		public EvdoMacErrorInfo GetErrorInfo(int index)
		{
			// The indexer alone would return null for a missing key. This check makes every code
			// yield a usable record instead.
			if (m_ErrorTable.ContainsKey(index))
				return (EvdoMacErrorInfo)m_ErrorTable[index];
			else
			{
				// For example, GetErrorInfo(14) returns a new record with id 30000, level ERROR, a
				// null status bit, and the unknown-error message followed by "14".
				return new EvdoMacErrorInfo(m_UnknownError.Id, m_UnknownError.Level,
					m_UnknownError.Error + index, m_UnknownError.StatusId);
			}
		}
	}

}
