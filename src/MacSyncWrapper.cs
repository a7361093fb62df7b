using System;
using System.Diagnostics;
using System.Threading;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Makes an engine behave synchronously. Execute blocks until the inner engine raises
    /// Completed, Abort is called, or the timeout expires.
    /// </summary>
    public class MacSyncWrapper : MarshalByRefObject, IMacSyncEngine
    {
        #region IMac Members

        /// <summary>
        /// Sync Wrapper raises Completed event.
        /// </summary>
        public event EventHandler Completed;

        /// <summary>
        /// Implement Empty. Sync Wrapper does not raise Aborted event.
        /// </summary>
        public event EventHandler Aborted
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Implement Empty. Sync Wrapper does not raise WaitForTrigger event.
        /// </summary>
        public event EventHandler WaitForTrigger
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Implement Empty. Sync Wrapper does not raise Triggered event.
        /// </summary>
        public event EventHandler Triggered
        {
            add { }
            remove { }
        }

        #endregion

        #region Member Fields

        /// <summary>
        /// Syncronous MAC engine. This should be a non-thread (Non-ExeuteToken generating) MAC.
        /// </summary>
        private IMacEngine m_engine;

        /// <summary>
        /// m_engine Completed event delegate
        /// </summary>
        private EventHandler m_engineCompletedEventHandler;

        /// <summary>
        /// True if m_engine competed without an abort.
        /// </summary>
        private bool m_isValid = false;

        /// <summary>
        /// True if Execute has been aborted.
        /// </summary>
        private bool m_isAborted = false;

        /// <summary>
        /// True once m_engine has raised Completed for the current Execute.
        /// </summary>
        private bool m_isCompleted = false;

        /// <summary>
        /// m_engine name
        /// </summary>
        private string m_name;

        /// <summary>
        /// Execution timeout
        /// </summary>
        private int m_timeOut = 170000;

        /// <summary>
        /// Lock object
        /// </summary>
        private object m_lockValue = new object();

        /// <summary>
        /// lock object for blocking Execute()
        /// </summary>
        private object m_executionLock = new object();

        /// <summary>
        /// This id is the wrapper's own and is independent of the wrapped engine's ID.
        /// </summary>
        private int m_Id = Diagnostics.NextID;

        #endregion

        #region Constructor/Destructor/Dispose

        /// <summary>
        /// Constructor. Wrap input synchronous engine.
        /// </summary>
        /// <param name="macEngine">Synchronous engine to wrap.</param>
        public MacSyncWrapper(IMac macEngine)
        {
#pragma warning disable 612, 618
            m_engine = (IMacEngine)macEngine;
#pragma warning restore 612, 618
            // Kept in a field so that Dispose can unsubscribe the same delegate instance.
            m_engineCompletedEventHandler = OnMacCompleted;
            m_engine.Completed += m_engineCompletedEventHandler;
            // This is the only initialization the inner engine gets, because the wrapper's own
            // Initialize and Setup do nothing.
            m_engine.Initialize(null);
            m_engine.Enabled = true;
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~MacSyncWrapper()
        {
            Dispose(false);
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose pattern.
        /// </summary>
        /// <param name="disposing">True if called from Dispose, false if called from Finalize.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The wrapper owns the inner engine and disposes it on both the Dispose and the
            // finalizer paths. Setting it to null makes later calls return immediately.
            if (m_engine != null)
            {
                m_engine.Completed -= m_engineCompletedEventHandler;
                m_engine.Enabled = false;
                m_engine.Dispose();
            }
            m_engine = null;
        }

        #endregion

        #region IMacEngine/IMac Members

        /// <summary>
        /// IMacEngine.Initialize(IMac).  No Executetokens are generated (no worker thread made for his engine) so this is all we need
        /// </summary>
        /// <param name="AcqHandler"></param>
        public void Initialize(IMac AcqHandler)
        {
        }

        /// <summary>
        /// IMacEngine.Setup.  No-op.
        /// </summary>
        public void Setup()
        {
        }

        /// <summary>
        /// IMacEngine.Execute.  Signal the engine to run.  Blocks until completed or timeout.  Can be aborted with Abort().
        /// </summary>
        void IMac.Execute()
        {
            Execute();
        }

        /// <summary>
        /// Starts the synchronous engine.  Blocks until completed or timeout.  Can be aborted with Abort().
        /// </summary>
        /// <returns>true if engine completed, false if engine abnormally exited.</returns>
        public bool Execute()
        {
            // m_lockValue serialises whole Execute calls and Timeout changes. m_executionLock
            // guards only the flags and the wait, so Abort and OnMacCompleted can take it while
            // Execute waits.
            lock (m_lockValue)
            {
                bool completed;

                lock (m_executionLock)
                {
                    // All three flags are reset on every run, so results from a previous Execute
                    // never carry over.
                    m_isValid = false;
                    m_isAborted = false;
                    m_isCompleted = false;
                    m_engine.Setup();
                    // A synchronous engine can raise Completed inside Execute on this thread. The
                    // lock is re-entrant, so OnMacCompleted sets m_isCompleted before any Wait,
                    // and checking that flag first avoids waiting out the whole timeout.
                    m_engine.Execute();

                    // note this may toss up right away if m_engine is single-threaded since it uses Token, not Event, mech
                    completed = m_isCompleted || Monitor.Wait(m_executionLock, m_timeOut);
                }

                // completed is false only on timeout; the default of 170000 ms is 2 minutes 50
                // seconds. An Abort pulse ends the wait with completed true.
                if (!completed)
                {
                    // timeout
                    // wake up engine
                    m_engine.Abort();
                    return false;
                }

                // An aborted run returns false without raising Completed, and m_isValid stays
                // false.
                if (m_isAborted != true)
                {
                    m_isValid = true;
                    // Raised while m_lockValue is still held, so an Execute from another thread
                    // waits until these handlers return.
                    EventHelper.SafeInvokeEvent(Completed, this, EventArgs.Empty);
                }
                else
                    return false;
                
                return true;
 
            }
        }

        /// <summary>
        /// Abort the engine.
        /// </summary>
        public void Abort()
        {
            // Takes only m_executionLock. Monitor.Wait inside Execute releases that lock, so Abort
            // can run while Execute is blocked.
            lock (m_executionLock)
            {
                m_isAborted = true;

                m_engine.Abort();
                m_isValid = false;
                // Wakes the waiting Execute, which then sees m_isAborted and returns false.
                Monitor.Pulse(m_executionLock);
            }
        }

        /// <summary>
        /// Execution timeout in miliseconds
        /// </summary>
        public int Timeout
        {
            get
            {
                return m_timeOut;
            }
            set
            {
                // The lock is held for the whole of Execute, so a new timeout takes effect from
                // the next Execute.
                lock (m_lockValue)
                {
                    m_timeOut = value;
                }
            }
        }

        /// <summary>
        /// Lock object. Please use for all thread syncronization.
        /// </summary>
        public object SyncRoot
        {
            get
            {
                return m_lockValue;
            }
        }

        /// <summary>
        /// Property to get to the inner (and synchronous) IMaCEngine.
        /// </summary>
        public IMacEngine WrappedEngine
        {
            get
            {
                return m_engine;
            }
        }

        /// <summary>
        /// Property to get the actual type of the synchronous engine.
        /// </summary>
        public Type WrappedEngineType
        {
            get
            {
                return m_engine.GetType();
            }
        }

        /// <summary>
        /// IMacEngine.Variables
        /// </summary>
        public IVariables Variables
        {
            get
            {
                lock (m_lockValue)
                {
                    return m_engine.Variables;
                }
            }
            // Assignments are ignored; the settings always come from the wrapped engine.
            set { }
        }

        /// <summary>
        /// This property controls the unique ID that Diagnostic assign to all MacEngineBases.
        /// </summary>
        public int ID
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        /// <summary>
        /// IMacEngine.Name
        /// </summary>
        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        /// <summary>
        /// Property to indicate a synchronized engine. Implicitly true.
        /// </summary>
        public bool IsSynchronized
        {
            get { return true; }
        }

        /// <summary>
        /// Property to indicate a engine execution is valid.
        /// </summary>
        public bool IsValid
        {
            get { return m_isValid; }
        }

        /// <summary>
        /// IMacEngine.Enabled.  Always true!
        /// </summary>
        public bool Enabled
        {
            get
            {
                return true;
            }
            // Assignments are ignored; the wrapper always reports itself as enabled.
            set { }
        }
        #endregion



        #region IArrayManagerMac

        protected ArraySegmentEx<T> AllocSegment<T>(ArraySegmentEx<T> segmentToAllocate, int maxLength)
        {
            // An engine not derived from MacEngineBase, or one without an array manager for T,
            // gets the segment back unchanged.
            if (m_engine is MacEngineBase)
            {
                ArrayManager<T> arrman = (m_engine as MacEngineBase).GetArrayManager<T>();
                if (arrman != null)
                    return arrman.AllocSegment(segmentToAllocate, maxLength);
            }
            return segmentToAllocate;
        }

        public void AddParentArrayManagerObserver(IArrayManagerObserver parentArrManObserver)
        {
            (m_engine as MacEngineBase).AddParentArrayManagerObserver(parentArrManObserver);
        }

        #endregion



        /// <summary>
        /// Runs either on the engine's worker thread or re-entrantly on the thread inside Execute.
        /// Pulsing with no waiter is harmless, because Execute checks m_isCompleted before waiting.
        /// </summary>
        private void OnMacCompleted(object sender, EventArgs e)
        {
            // The contents of this particular lock does not really matter
            // because the Monitor.Pulse simply wakes up the thread waiting for 
            // completion so that it can return its results.
            lock (m_executionLock)
            {
                m_isCompleted = true;
                Monitor.Pulse(m_executionLock);
            }
        }

        /// <summary>
        /// This function dumps the ACQ handler settings (for internal debugging use only).
        /// </summary>
        /// <param name="exportFile">true = export settings to file, false = export settings to the console.</param>
        [Conditional("DEBUG")]
        private void DumpAcqHandlerSettings(bool exportFile)
        {
            if (exportFile == false)
            {
                if (Debug.Viewer.PhysicsTable != null)
                {
                    foreach (System.Collections.DictionaryEntry ht in Debug.Viewer.PhysicsTable)
                    {
                        System.Collections.Hashtable sht = ht.Value as System.Collections.Hashtable;
                        if (sht != null)
                        {
                            foreach (System.Collections.DictionaryEntry sdict in sht)
                            {
                                string key = sdict.Key != null ? sdict.Key.ToString() : "null";
                                string val = sdict.Value != null ? sdict.Value.ToString() : "null";
                            }
                        }
                    }
                }
            }
            else
            {
                // Write the file
                string fileName = "C:\\FastACP.log";
                lock (typeof(System.IO.File))
                {
                    // Open the file if it exists, else create the file
                    System.IO.Stream stream;
                    try
                    {
                        stream = System.IO.File.Open(fileName, System.IO.FileMode.Truncate);
                    }
                    catch (Exception ex)
                    {
                        if (ex is System.IO.FileNotFoundException)
                            stream = System.IO.File.Open(fileName, System.IO.FileMode.Create);
                        else
                        {
                            Utils.AssertUtil.DebugAssert("DumpAcqHandlerSettings", false, "Couldn't open the file");
                            throw; // Rethrow it.
                        }
                    }

                    System.IO.StreamWriter sw = new System.IO.StreamWriter(stream);
                    foreach (System.Collections.DictionaryEntry ht in Debug.Viewer.PhysicsTable)
                    {
                        System.Collections.Hashtable sht = ht.Value as System.Collections.Hashtable;
                        foreach (System.Collections.DictionaryEntry sdict in sht)
                        {
                            sw.WriteLine(string.Format("Key = {0} : {1}", sdict.Key.ToString(), sdict.Value.ToString()));
                        }
                    }
                    sw.Close();
                    stream.Close();
                }
            }
        }
    }
}
