/*
 * Maps error numbers to ItemInformation entries loaded per category, through one lazily created
 * instance. The static constructor registers Reset with StaticResetHandler, so a static reset
 * discards the instance, and the next GetInstance call builds an empty one.
 */
using System;
using System.Collections;
using Agilent.SA.InstInterfaces;

namespace Agilent.SA.MAC
{
    #region Error Table

    public class ErrorsAndWarningsTable
    {
        private static ErrorsAndWarningsTable m_ewTable;

        static ErrorsAndWarningsTable()
        {
            StaticResetHandler.Register(typeof (ErrorsAndWarningsTable), Reset);
        }

        /// <summary>
        /// m_errorInfoTable holds the ErrorInfo accepted for each category; m_errorTable holds
        /// every item, keyed by its number plus the category's integer value.
        /// </summary>
        private Hashtable m_errorInfoTable = new Hashtable();
        private Hashtable m_errorTable = new Hashtable();
        private object m_lockValue = new object();

        private ErrorsAndWarningsTable()
        {
        }

        public static ErrorsAndWarningsTable GetInstance()
        {
            if (m_ewTable == null)
            {
                m_ewTable = new ErrorsAndWarningsTable();
            }
            return m_ewTable;
        }

        /// <summary>
        /// Expects the combined number, not the item's own number; returns null when nothing is
        /// stored under it.
        /// </summary>
        public ItemInformation GetItemInformation(int number)
        {
            if (m_errorTable.ContainsKey(number))
            {
                return (ItemInformation) m_errorTable[number];
            }
            return null;
        }

        /// <summary>
        /// The first ErrorInfo for a category is accepted. A later one replaces it only when its
        /// Version is lower than the stored Version; its items then overwrite entries with the same
        /// combined numbers, while older entries missing from the new list remain.
        /// </summary>
        public void AddItemsToReferenceTable(ErrorInfo info, Category category)
        {
            lock (m_lockValue)
            {
                if (!m_errorInfoTable.ContainsKey(category))
                {
                    m_errorInfoTable.Add(category, info);
                    AddErrorsToTable(info, category);
                    return;
                }
                ErrorInfo originalInfo = (ErrorInfo) m_errorInfoTable[category];
                if (originalInfo.Version > info.Version)
                {
                    m_errorInfoTable[category] = info;
                    AddErrorsToTable(info, category);
                }
            }
        }

        private void AddErrorsToTable(ErrorInfo info, Category category)
        {
            foreach (ItemInformation item in info.ErrorList)
            {
                // E.g. if a category's value were 2000, item 5 would be stored under 2005; equal
                // sums from different categories overwrite each other.
                int errorNumber = item.Number + (int) category;
                if (m_errorTable.ContainsKey(errorNumber))
                {
                    m_errorTable[errorNumber] = item;
                }
                else
                {
                    m_errorTable.Add(errorNumber, item);
                }
            }
        }

        private static void Reset()
        {
            m_ewTable = null;
        }
    }

    #endregion
}
