/*
 * Base for handlers that drive the Bebop demodulation engine for forward-link demodulation. It
 * picks the engine measurement from an analysis-mode string, publishes an error ID into the shared
 * variables when the engine refuses, and disposes its worker thread once.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Agilent.SA.Dsp;
using Agilent.SA.Instrument;
using Agilent.SA.InstInterfaces;

namespace Agilent.SA.MAC
{
    public abstract class FwdDemodBebopHandlerBase : BebopHandlerBase
    {
        protected string m_radioLink;

        protected Hashtable m_hwSetupData = new Hashtable();
        protected Hashtable m_inputData = new Hashtable();

        protected bool m_noError;
        protected EngineThread m_thread;

        protected object m_lock = new Object();
        private bool m_disposed = false;

        /// <summary>
        /// The parameterless path fixes the radio link to EVDODownlink; the server overload below
        /// leaves it null unless a subclass assigns it.
        /// </summary>
        protected FwdDemodBebopHandlerBase()
        {
            m_radioLink = "EVDODownlink";
        }

        protected FwdDemodBebopHandlerBase(IBebopServer bs)
            : base(bs)
        { ; }

        /// <summary>
        /// Repeat calls return at once. The thread is disposed only on an explicit dispose, but its
        /// reference is dropped either way, and the flag is set only after the base has run.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            if (disposing && m_thread != null)
            {
                m_thread.Dispose();
            }
            m_thread = null;

            base.Dispose(disposing);

            m_disposed = true;
        }

        #region IBebopHandler's public methods

        /// <summary>
        /// Any string other than the two named modes, null included, selects NEXTBOP_CDM; m_noError
        /// keeps the outcome of the latest call.
        /// </summary>
        public void SetAnalysisMode(string analysisMode)
        {
            if (analysisMode == "CompositeAnalysis")
            {
                m_noError = BebopInterface.setMeasurement("NEXTBOP_CDE");
            }
            else if (analysisMode == "ChannelAnalysis")
            {
                m_noError = BebopInterface.setMeasurement("NEXTBOP_CAU");
            }
            else
            {
                m_noError = BebopInterface.setMeasurement("NEXTBOP_CDM");
            }

            // On a refused measurement the internal error ID goes into the shared variables, then
            // reportError is called and a trace line written.
            if (!m_noError)
            {
                m_Variables["Bebop Error ID"].Value = (int)ErrorManager.BebopError.BebopInternalError;
                int error = BebopInterface.reportError();
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo,
                    "SetAnalysisMode Fail",
                    "BebopRhoCdma1xevHandler");
            }
        }

        #endregion //IBebopHandler's public methods
    }
}
