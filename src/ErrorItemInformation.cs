/*
 * Data types for error catalogues. ErrorInfo pairs a version with a list of entries, and
 * ItemInformation is one read-only entry holding a number, a severity, a message and an optional
 * payload. ErrorsAndWarningsTable reads ErrorList and compares Version when it loads a category.
 */
using System;
using System.Text;
using System.Collections;

namespace Agilent.SA.MAC
{
    #region ErrorInfo Class
    public abstract class ErrorInfo
    {
        private Version m_version;
        /// <summary>
        /// ErrorList returns this same list instance, so entries are added by changing it directly;
        /// the table code casts every element to ItemInformation.
        /// </summary>
        private ArrayList m_table = new ArrayList();

        protected ErrorInfo(Version version)
        {
            m_version = version;
        }
        public ArrayList ErrorList
        {
            get { return m_table; }
        }
        public Version Version
        {
            get { return m_version; }
        }
    }
    #endregion

    #region ItemInformation Class
    public class ItemInformation
    {
        private readonly int m_number;
        private readonly Severity m_severity;
        private readonly string m_message;
        private readonly object m_optional;

        public ItemInformation(int number, Severity severity, string message, object optional)
        {
            m_number = number;
            m_severity = severity;
            m_message = message;
            m_optional = optional;
        }

        #region OVERRIDE Methods
        /// <summary>
        /// Produces the form &lt;Number&gt;n &lt;Severity&gt;name &lt;Message&gt;text; the Optional
        /// value is not included.
        /// </summary>
        public override string ToString()
        {
            StringBuilder b = new StringBuilder();
            b.Append("<Number>");
            b.Append(m_number.ToString());
            b.Append(" <Severity>");
            b.Append(m_severity.ToString());
            b.Append(" <Message>");
            b.Append(m_message);
            return b.ToString();
        }
        #endregion

        public int Number
        {
            get { return m_number; }
        }

        public Severity Severity
        {
            get { return m_severity; }
        }

        public string Message
        {
            get { return m_message; }
        }

        public object Optional
        {
            get { return m_optional; }
        }
    }

    #endregion
}
