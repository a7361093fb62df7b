// Stand-in for the analyzer program's message service (Agilent.SA.InstInterfaces.IMessageService): errors and
// advisories a measurement posts to the user. The stand-in keeps them in a list and writes them to the trace.
using System.Collections.Generic;
using Agilent.SA.Types;

namespace Agilent.SA.InstInterfaces
{
    public interface IMessageService
    {
        void PostErrorMsg(int errorNumber, string message);
        void PostAdvisoryMsg(string message);
        void PostPopupAdvisoryMsg(string message);
        void ClearPopupAdvisoryMsg();
        void SetStatusBit(StatusBit bit);
        void ClearStatusBit(StatusBit bit);
    }

    public class MessageService : IMessageService
    {
        private readonly List<string> m_messages = new List<string>();
        private readonly HashSet<StatusBit> m_statusBits = new HashSet<StatusBit>();

        /// <summary>Whether the instrument status bit is raised.</summary>
        public bool IsStatusBitSet(StatusBit bit)
        {
            lock (m_statusBits)
            {
                return m_statusBits.Contains(bit);
            }
        }

        public void SetStatusBit(StatusBit bit)
        {
            lock (m_statusBits)
            {
                m_statusBits.Add(bit);
            }
        }

        public void ClearStatusBit(StatusBit bit)
        {
            lock (m_statusBits)
            {
                m_statusBits.Remove(bit);
            }
        }

        /// <summary>Every message posted so far, errors as "number: text".</summary>
        public IList<string> Messages
        {
            get
            {
                lock (m_messages)
                {
                    return m_messages.ToArray();
                }
            }
        }

        /// <summary>The popup advisory on show, or null.</summary>
        public string PopupAdvisory { get; private set; }

        public void PostErrorMsg(int errorNumber, string message)
        {
            Add(errorNumber + ": " + message);
        }

        public void PostAdvisoryMsg(string message)
        {
            Add(message);
        }

        public void PostPopupAdvisoryMsg(string message)
        {
            PopupAdvisory = message;
            Add(message);
        }

        public void ClearPopupAdvisoryMsg()
        {
            PopupAdvisory = null;
        }

        private void Add(string message)
        {
            lock (m_messages)
            {
                m_messages.Add(message);
            }
            System.Diagnostics.Trace.WriteLine(message, "MessageService");
        }
    }
}
