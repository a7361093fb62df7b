using System;
using Agilent.SA.Instrument.Shared;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// This is the base class for any measurement MAC. Each measurement MAC class must inherit from MacMeasBase in order
    /// to be recognized by Focus as a MAC engine which can run and provide its own settings panel.
    /// </summary>
    public abstract class MacMeasBase : MacEngineBase, IMacMeasBase
    {
        /// <summary>Providers are not chained here; memory comes through the observer chain.</summary>
        public void AddParentArrayManagerProvider(Agilent.Common.MemoryManager.IArrayManagerProvider parentArrManProvider)
        {
        }

        #region CommMessages (messages that are supported by Meas Engine)

        /// <summary>
        /// This embedded class defines Meas Engine communication messages.
        /// </summary>
        public class Messages
        {
            public const string Execute = "Execute";
            public const string AcqDone = "AcqDone";
            public const string AcqNewData = "AcqNewData";
        }
        #endregion

        /// <summary>
        /// This member stores a reference to the MAC engine thread used to process all instances of a MAC engine except the first one.
        /// </summary>
        protected IEngineThread m_Thread;

        /// <summary>
        /// This flag is separate from the base class's private flag. It is set after base disposal
        /// and makes Setup and Execute throw once disposed.
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// Flag for stepped bucket
        /// </summary> 
        protected bool m_supportSteppedBucket;

        protected Agilent.Common.MemoryManager.ArraySegmentEx<float> initArraySegF = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();

        /// <summary>
        /// This is the MacMeasBase constructor.  Derived classes have to call base constructor first.
        /// </summary>
        protected MacMeasBase()
        {
            // Creates the worker thread.
            m_Thread = new EngineThread(ToString());
            // Calls this task when something signals "Execute".
            m_Thread.AddMethod(Messages.Execute, ExecuteTask);
        }
        /// <summary>
        /// Measurement enabled property. If disabled also stops execution thread
        /// </summary> 
        public override bool Enabled
        {
            get { return base.Enabled; }
            set 
            { 
                base.Enabled = value;
                // Disabling also deletes the worker thread that runs ExecuteTask.
                if (!value)
                    m_Thread.DeleteThread();
            }
        }

        /// <summary>
        /// This method is used to implement stepped bucket on a MAC engine. Currently this method is not being used.
        /// </summary>
        public virtual bool SupportSteppedBucket
        {
            get 
            { 
                return (m_supportSteppedBucket); 
            }
            set   
            { 
                m_supportSteppedBucket = value; 
            }
        }


        /// <summary>
        /// This method performs the following: Calls ConstructVariables (builds the settings class), builds the settings
        /// pages, and creates the free run acquisition. It's entirely up to the measurement in order to implement these
        /// three processes. These three things only happen once after a change is made to a preselect trace.
        /// </summary>
        public override void Setup()
        {
            if (m_disposed)
                throw new ObjectDisposedException("MacMeasBase");

            // A disabled engine skips setup and leaves m_Aborted untouched. An earlier abort
            // therefore keeps blocking Execute until Setup runs while the engine is enabled.
            if (!m_Enabled)
                return;

            SetupTask();
            // The abort flag is cleared only after SetupTask returns, so Setup is what re-arms an
            // aborted engine.
            m_Aborted = false;
        }

        /// <summary>
        /// This method executes the measurement once after a change is made to a preselect trace. This is done by signalling
        /// the thread to call Execute.
        /// </summary>
        public override void Execute()
        {
            if (m_disposed)
                throw new ObjectDisposedException("MacMeasBase");

            if (!m_Enabled)
                return;

            if (m_Aborted)
                return;

            // Does not run the measurement on the caller's thread. It signals the worker, which
            // calls the ExecuteTask registered under Messages.Execute.
            m_Thread.SignalEvent("Execute");
        }

        /// <summary>
        /// Abort this measurement.
        /// </summary>
        protected override void AbortTask()
        {
            // m_Thread is null after Dispose, so an Abort after disposal does nothing here.
            if (m_Thread != null)
            {
                m_Thread.SafeAbort();
            }
        }

        /// <summary>
        /// Dispose of MAC SA engine measurement
        /// </summary>
        /// <param name="disposing">True if resources are to be released by calling Dispose.  False if resources are to be released by the finalizer.</param>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            // The worker thread is disposed before the base class releases the array manager
            // observer.
            if (disposing && m_Thread != null)
            {
                m_Thread.Dispose();
            }

            m_Thread = null;
            base.Dispose(disposing);
            
            m_disposed = true;
        }

        private T GetMacMeasVariables<T>() where T : class, IMacMeasVariables
        {
            // Returns null when the settings object is not of type T.
            return m_Variables as T;
        }

        #region Abstract methods

        /// <summary>
        /// This method is where measurement set up (ie, build the settings page and save trace information.) This method is
        /// abstract - all of the instantiated derived classes must implement this method correctly.
        /// </summary>
        protected abstract void SetupTask();

        /// <summary>
        /// This method defines what the actual execution of the measurement MAC is. This method is listed as abstract, all instantiated derived
        /// classes must implement this method correctly.
        /// </summary>
        protected abstract void ExecuteTask();

        #endregion Abstract methods        
    }
}
