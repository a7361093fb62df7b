using System;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// MAC engine base class. All MAC engines - pre/post select and measurement engines - must inherit from this class.
    /// </summary>
    public abstract class MacEngineBase : Instrument.Shared.DisposableMarshalByRefBase, IMacEngine
    {
        /// <summary>
        /// This property gets and sets the class that contains all the setting used by a particular MAC engine. Each MAC engine
        /// must have its own class for storing needed settings.
        /// </summary>
        protected IVariables m_Variables;

        /// <summary>
        /// This property gets and sets the name of the current MAC engine.
        /// </summary>
        protected string m_Name;

        /// <summary>
        /// This field is to enable and disable MAC engines from the list of executed MAC engines.
        /// </summary>
        protected bool m_Enabled;

        /// <summary>
        /// This is a flag to indicate the MAC Engine execution has been aborted.
        /// </summary>
        protected volatile bool m_Aborted;

        /// <summary>
        /// Kept in a field so that Dispose can unsubscribe the same delegate instance that the
        /// constructor added.
        /// </summary>
        private EventHandler m_allocateArraySegmentsEventHandler;

        /// <summary>
        /// This flag is private to this class. Once set, a second Dispose does nothing, and
        /// PrepareResources and ReleaseResources throw ObjectDisposedException.
        /// </summary>
        private bool m_disposed;

        // Each MAC engine is assigned a unique identifier. This default is the next available value from diagnostic class.
        protected int m_Id = Diagnostics.NextID;

        // This is a parallel chain of responsibility for memory (like the Observer and Subject paradigms).
        protected IArrayManagerObserverImpl m_arrManObserver;

        /// <summary>
        /// Abort holds this lock so that setting the aborted flag and running AbortTask happen as
        /// one step with respect to other Abort calls.
        /// </summary>
        protected object el = new object();

        /// <summary>
        /// This method does general initialization of a MAC engine. This initialization is done only one time. It may
        /// include such things as creating settings classes, accessing hard drive files, etc.
        /// </summary>
        /// <param name="handler"></param>
        public virtual void Initialize(IMac handler) { }

        /// <summary>
        /// This method actually executes the Mac Engine itself.
        /// </summary>
        public virtual void Execute() { }

        /// <summary>
        /// This method performs single-per execution MAC engine setup. This method is called after Initialize and each time during execute after the end of the last iteration.
        /// </summary>
        public virtual void Setup() { }

        /// <summary>
        /// This method constructs a settings class.
        /// </summary>
        protected abstract void ConstructVariables();


        /// <summary>
        /// This constructor calls the static Diagnostics that generates unique identifiers for a MAC engine. It also calls a method to create any 
        /// variables the MAC engine needs in its operation.
        /// </summary>
        protected MacEngineBase()
        {
            // CreateVariables runs before ConstructVariables, so a derived ConstructVariables
            // already finds a Variables instance in m_Variables unless CreateVariables is
            // overridden. Both are virtual calls made from the base constructor, so overrides run
            // before any derived constructor body.
            CreateVariables();
            ConstructVariables();
            m_arrManObserver = new ArrayManagerObserver();
            // The array manager observer exists from construction onward, so allocation and
            // parent-chaining calls can be made as soon as the engine is created.
            m_allocateArraySegmentsEventHandler = OnAllocateArraySegments;
            m_arrManObserver.AllocateArraySegments += m_allocateArraySegmentsEventHandler;
        }

        /// <summary>
        /// Dispose of MAC SA engine
        /// </summary>
        /// <param name="disposing">True if resources are to be released by calling Dispose.  False if resources are to be released by the finalizer.</param>
        protected override void Dispose(bool disposing)
        {
            // Repeated Dispose calls return here, so the observer is unsubscribed and disposed
            // only once.
            if (m_disposed)
                return;

            // The observer is unsubscribed and disposed only on the explicit Dispose path. On the
            // finalizer path the reference is simply dropped.
            if (disposing && m_arrManObserver != null)
            {
                m_arrManObserver.AllocateArraySegments -= m_allocateArraySegmentsEventHandler;
                m_arrManObserver.Dispose();
            }

            m_arrManObserver = null;

            base.Dispose(disposing);

            m_disposed = true;
        }

        #region IMac Members

        /// <summary>
        /// Event indicates a MAC Engine has completed execution
        /// </summary>
        public event EventHandler Completed;

        /// <summary>
        /// Event indicates that a MAC Engine has been aborted
        /// </summary>
        public event EventHandler Aborted;

        /// <summary>
        /// Event indicates that a measurement data is triggered
        /// </summary>
        public event EventHandler Triggered;

        /// <summary>
        /// Event indicates preparation of acquisition is ready and waiting for trigger
        /// </summary>
        public event EventHandler WaitForTrigger;

        /// <summary>
        /// This property gets or sets the MAC engine settings.
        /// </summary>
        public IVariables Variables
        {
            get { return m_Variables; }
            // The setter goes through the virtual SetVariables. In the base class that ignores any
            // value that is not a Variables instance.
            set { SetVariables(value); }
        }

        /// <summary>
        /// This property controls the unique ID that Diagnostic assign to all MacEngineBases.
        /// </summary>
        public int ID
        {
            get { return m_Id; }
            // The default comes from Diagnostics.NextID. MeasServer.Add overwrites it with its own
            // server-local id.
            set { m_Id = value; }
        }

        /// <summary>
        /// This is a flag for whether or not a measurement is synchronized. Almost all measurements are synchrinized.
        /// </summary>
        public virtual bool IsSynchronized
        {
            // The base class reports false. MacSyncWrapper reports true.
            get { return false; }
        }

        #endregion

        #region INamedComponent Members

        /// <summary>
        /// This property allows a user to type in a MAC engine name.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set
            {
                // Keeps the settings name in step with the engine name. If the settings name
                // equals the old engine name or is empty, it takes the new name. Otherwise every
                // occurrence of the old name inside it is replaced. For example, old name "Meas1"
                // with settings name "Meas1 Trace" and new name "Meas2" gives "Meas2 Trace".
                if (m_Variables is INamedComponent)
                {
                    INamedComponent namedComponent = m_Variables as INamedComponent;
                    if (namedComponent.Name == m_Name)
                        namedComponent.Name = value;
                    else if (string.IsNullOrEmpty(namedComponent.Name))
                        namedComponent.Name = value;
                    else if (!string.IsNullOrEmpty(m_Name) && namedComponent.Name.Contains(m_Name))
                        namedComponent.Name = namedComponent.Name.Replace(m_Name, value);
                }
                // The engine name changes even when m_Variables does not implement
                // INamedComponent.
                m_Name = value;
            }
        }
        #endregion

        /// <summary>
        /// This the virtual version of Enable. A MAC engine may override this so that additional control over Enabling a MAC engine may be had.
        /// </summary>
        public virtual bool Enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>
        /// This thread safe method aborts a MAC engine.
        /// </summary>
        public void Abort()
        {
            // m_Aborted is volatile, so readers that do not take this lock still see the new
            // value. The lock only serialises concurrent Abort calls.
            lock (el)
            {
                m_Aborted = true;
                AbortTask();
            }
        }

        /// <summary>
        /// Prepare hardware for current Macroutine.
        /// </summary>
        public virtual void PrepareResources()
        {
            // The base implementation only performs the disposal check, so overrides that call
            // base get that check too.
            if (m_disposed)
                throw new ObjectDisposedException("MacEngineBase");
        }

        /// <summary>
        /// Release measurement based hardware resources of current Macroutine.
        /// </summary>
        public virtual void ReleaseResources()
        {
            if (m_disposed)
                throw new ObjectDisposedException("MacEngineBase");
        }

        /// <summary>
        /// MAC engines must implement a constructor that builds a settings class.
        /// </summary>
        protected virtual void CreateVariables()
        {
            m_Variables = new Variables();
        }

        /// <summary>
        /// This method safely saves a settings class.
        /// </summary>
        /// <param name="value">A MAC engine settings class.</param>
        protected virtual void SetVariables(IVariables value)
        {
            // Only instances of the concrete Variables class are stored. Any other implementation
            // leaves m_Variables unchanged and raises a debug assert.
            if (value is Variables)
                m_Variables = value as Variables;
            else
                Utils.AssertUtil.DebugAssert("MacEngineBase.SetVariables())", false,
                    string.Format("Cannot cast value (type={0}) to Variables, ignoring set", value.GetType().Name));
        }

        /// <summary>
        /// If a MAC engine has options to be enabled or disabled prior to being executed, this is the Enabling methodolgy.
        /// </summary>
        /// <param name="val">This value can be true to initiate execution of the MAC engine, or false to remove it from the list of MAC engines need to be executed.</param>
        protected virtual void EnablePropertiesTask(bool val)
        {
            // Only the flag changes here. Side effects such as stopping a worker thread belong to
            // overrides of the Enabled property.
            m_Enabled = val;
        }

        /// <summary>
        /// This method aborts a MAC engine.
        /// </summary>
        protected virtual void AbortTask() { }

        /// <summary>
        /// This method invokes an event when a MAC engine has completed executing.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="args"></param>
        public void SafeInvokeCompletedEvent(object source, EventArgs args)
        {
            // Goes through EventHelper, so a throwing subscriber is reported and skipped instead
            // of propagating into the engine.
            EventHelper.SafeInvokeEvent(Completed, source, args);
        }

        /// <summary>
        /// This method invokes an event when the MAC engine has been aborted.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="args"></param>
        protected void SafeInvokeAbortedEvent(object source, EventArgs args)
        {
            EventHelper.SafeInvokeEvent(Aborted, source, args);
        }

        /// <summary>
        /// This method invokes an event when measurement data triggered.
        /// </summary>
        protected void SafeInvokeTriggeredEvent(object source, EventArgs args)
        {
            EventHelper.SafeInvokeEvent(Triggered, source, args);
        }

        /// <summary>
        /// This method invokes an event when prepartion of acquisition is done and now waiting for trigger.
        /// </summary>
        protected void SafeInvokeWaitForTriggerEvent(object source, EventArgs args)
        {
            EventHelper.SafeInvokeEvent(WaitForTrigger, source, args);
        }
        #region IArrayManager Interface

        /// <summary>
        /// This gets called when parent chain needs to tell us to allocate segments (again).  No Init() anymore.
        /// </summary>
        protected virtual void OnAllocateArraySegments(object sender, EventArgs args)
        {
        }

        /// <summary>
        /// Alloc a segment from ArrayManager that we are connected to (our _currentParentArrManObserver)
        /// This allocs segment of the same size as _array.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="segmentToAllocate"></param>
        /// <param name="maxLength"></param>
        /// <returns></returns>
        protected ArraySegmentEx<T> AllocSegment<T>(ArraySegmentEx<T> segmentToAllocate, int maxLength)
        {
            // Allocation is delegated to the observer, so the memory comes from whichever array
            // manager the observer chain is connected to.
            return m_arrManObserver.AllocSegment(segmentToAllocate, maxLength);
        }

        /// <summary>
        /// Alloc a segment from ArrayManager that we are connected to (our _currentParentArrManObserver)
        /// This allocs segment of the same size as _array.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="segmentToAllocate"></param>
        /// <param name="maxLength"></param>
        /// <returns></returns>
        protected IArraySegmentExWrapper<T> AllocSegment<T>(IArraySegmentExWrapper<T> segmentToAllocate, int maxLength)
        {
            return m_arrManObserver.AllocSegment(segmentToAllocate, maxLength);
        }

        public IArrayManagerObserverImpl ArrayManagerObserver
        {
            get { return m_arrManObserver; }
        }

        public ArrayManager<T> GetArrayManager<T>()
        {
            return m_arrManObserver.GetArrayManager<T>();
        }

        public void SetArrayManager<T>(ArrayManager<T> localArrManWhenDisconnected)
        {
            m_arrManObserver.SetArrayManager(localArrManWhenDisconnected);
        }

        /// <summary>
        /// Links this engine's observer under a parent observer, so later allocations follow the
        /// parent's array manager.
        /// </summary>
        public void AddParentArrayManagerObserver(IArrayManagerObserver parentArrManObserver)
        {
            (m_arrManObserver as IArrayManager).AddParentArrayManagerObserver(parentArrManObserver);
        }

        public void RemoveParentArrayManagerObserver(IArrayManagerObserver parentArrManObserver)
        {
            m_arrManObserver.RemoveParentArrayManagerObserver(parentArrManObserver);
        }

        #endregion IArrayManager Interface

        #region IArrayManagerMac Interface

        /// <summary>
        /// The Mac-suffixed members forward to the plain ones and add no behaviour of their own.
        /// </summary>
        public ArrayManager<T> GetArrayManagerMac<T>()
        {
            return GetArrayManager<T>();
        }

        public void SetArrayManagerMac<T>(ArrayManager<T> localArrManWhenDisconnected)
        {
            SetArrayManager(localArrManWhenDisconnected);
        }

        #endregion IArrayManagerMac Interface

    }
}
