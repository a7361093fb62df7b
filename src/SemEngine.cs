using System;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Finds the peak power and its index within a range of the spectrum emission mask trace.
    /// </summary>
    [MacEngine("Spectrum Emission Mask Measurement Class", "Measurement")]
    public class SemEngine : IMac, IDisposable
    {
        private const double TRACE_RES = 0.01;
        private const double TRACE_MAX_XdB = 50.0;
        private const int TRACE_SIZE = (int)((TRACE_MAX_XdB / TRACE_RES) + 1.0);
        private EngineThread m_thread;
        private bool m_Enabled = false;
        private readonly bool m_sync;
        private double[] m_CurrentTrace;
        private ArraySegmentEx<float> m_currentTraceArraySegmentFloat;
        private int m_CalculateLength;
        private int m_StartOffset;  //First point of the trace for which peak power is to be found.
        private int m_PeakIndex;    //Index in the trace for the peak power
        private double m_PeakPower; //Peak power of the trace
        private object m_AbortLock = new Object();


        #region Constructor/Destructor
        public SemEngine(bool sync)
        {
            m_sync = sync;
            if (!m_sync)
            {
                // The worker thread exists only in async mode, so m_thread stays null in sync
                // mode. Abort and Dispose check for that.
                m_thread = new EngineThread(this.ToString());
                m_thread.AddMethod("Execute", new EngineThread.EventDelegate(ExecuteTask));
            }
            // Before the first run the power reads 0.0, not the -999 used for an empty range.
            m_PeakIndex = 0;
            m_PeakPower = 0.0;
        }
        #region Properties
        public double[] CurrentTrace { set { m_CurrentTrace = value; } }
        public ArraySegmentEx<float> CurrentTraceArraySegmentFloat { set { m_currentTraceArraySegmentFloat = value; } }
        public int CalculateLength { set { m_CalculateLength = value; } }
        public int StartOffset { set { m_StartOffset = value; } } 
        public int PeakIndex { get { return m_PeakIndex; } }
        public double PeakResPower { get { return m_PeakPower; } }
        #endregion Properties

        ~SemEngine()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases all the memory used by the object's managed and unmanaged data.
        /// </summary>
        /// <param name="disposing">If true, this call came from the public Dispose method; 
        /// otherwise, it came from the class destructor.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_thread != null)
                {
                    m_thread.Dispose();
                }
            }
            // The finalizer path does not dispose the thread, because it may already have been
            // finalized.
            m_thread = null;
        }
        #endregion Constructor/Destructor

        #region Public Events
        public event EventHandler Completed;
        public event EventHandler Aborted;
        #region Public Methods
        public void Abort()
        {
            // Aborted is raised even in sync mode, where there is no thread to stop.
            lock (m_AbortLock)
            {
                if (m_thread != null)
                {
                    m_thread.SafeAbort();
                }
                if (Aborted != null)
                {
                    EventHelper.SafeInvokeEvent(Aborted, this, EventArgs.Empty);
                }
            }
        }

        public bool Enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
                m_Enabled = value;
            }
        }

        public void Execute()
        {
            if (m_sync)
            {
                ExecuteTask();
            }
            else
            {
                // In async mode this returns at once, and results are valid only after Completed.
                m_thread.SignalEvent("Execute");
            }
        }

        public void Setup()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "> Setup", "SemEngine");
        }
        private void ExecuteTask()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "> ExecuteTask", "SemEngine");
            // Completed is raised only after the peak fields are written, so handlers can read
            // PeakIndex and PeakResPower.
            CalculateSem();
            if (Completed != null)
            {
                EventHelper.SafeInvokeEvent(Completed, this, EventArgs.Empty);
            }
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "< ExecuteTask exiting", "SemEngine");

        }

        private void CalculateSem()
        {
            #region Algorithm Steps
            //1) Find peak within start and stop range, specified by span and offset
            //2) The global peak and its index is needed to identify the carrier position as it appears in the display trace.
            #endregion Algorithm Steps

            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "> CalculateSem", "SemEngine");
            //Step 1 - Find peak within the given range:
            m_PeakIndex = 0;
            // Sentinel below any expected level. If the range is empty (length zero or negative,
            // or the offset at or past the segment end), the peak stays at -999 with index 0, and
            // a point is only taken if it exceeds -999.
            m_PeakPower = -999.0;

            //Compare values in m_CurrentTrace and find the address of max value
            //The comparison should only be performed for the range given, specified by start offset and length of the trace for comparison
            int stopIndex = m_CalculateLength + m_StartOffset;
            // Only the stop is clamped to the segment length. For example, offset 900 with length
            // 200 on a 1000-point segment scans points 900 to 999.
            if (stopIndex > m_currentTraceArraySegmentFloat.Length)
            {
                stopIndex = m_currentTraceArraySegmentFloat.Length;
            }
            for (int i = m_StartOffset; i < stopIndex; i++)
            {
                // The strict comparison keeps the first index when several points share the peak
                // value.
                if (m_PeakPower < m_currentTraceArraySegmentFloat[i])
                {
                    m_PeakPower = m_currentTraceArraySegmentFloat[i];
                    m_PeakIndex = i;
                }
            }

            //Trace outputs to help debug
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, m_PeakIndex, "PeakIndex");
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, m_PeakPower, "PeakPower");
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceVerbose, "< CalculateSem exiting", "SemEngine");
        }


        #endregion Public Methods
        #endregion Public Events
    }
}
