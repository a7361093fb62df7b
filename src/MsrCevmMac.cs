/*
 * Runs a series of IQ acquisitions and passes each captured block to calc engines that execute on
 * a fixed number of background pipelines, so acquisition and processing overlap. SetupTask
 * computes how many engine runs to expect. ExecuteTask resets the counters, starts the first
 * acquisition and launches init-only runs of InitCalcEngines. ExecutePostAcqProcess claims a
 * pipeline for the next engine and starts the next acquisition. Each pipeline's completion is
 * forwarded through m_Thread to PostProcessDone, which frees the pipeline, resumes any deferred
 * post-process and counts finished runs until the total is reached. The class also caches the
 * actual acquisition settings per parameter set and can record pipeline busy intervals as a CSV
 * trace.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;
using Agilent.SA.MAC.Common;
using Agilent.SA.MAC.Msr;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.SystemInternal;
using Agilent.SA.Utils;
 
namespace Agilent.SA.MAC
{
    /// <summary>
    /// Measurement engine that schedules acquisition configs and calc engines across pipelines; it
    /// shares counters and pipeline busy flags between ExecutePostAcqProcess, PostProcessDone and
    /// AbortProcess.
    /// </summary>
    public class MsrCevmMac : MacIQMeasBase, IEvmMacResult
    {
        /// <summary>
        /// One busy or idle transition for the diagnostic trace; a PipelineID of AnyPipelineID
        /// marks the acquisition row rather than a pipeline.
        /// </summary>
        private struct DiagTraceInfo
        {
            public long Timestamp { get; set; }
            public int PipelineID { get; set; }
            public bool IsBusy { get; set; }
        }
 
        /// <summary>
        /// Hands out pipelines by flipping a per-pipeline availability flag, where true means free,
        /// and takes them back through ReleasePipeline.
        /// </summary>
        private class PipelineManager
        {
            private bool[] _pipelineState;
            public Pipeline[] Pipelines { get; private set; }
 
            public PipelineManager()
            {
                // Array sizes come from the static _pipelineCount, so every instance has the same
                // number of pipelines, all starting out free.
                Pipelines = new Pipeline[_pipelineCount];
                _pipelineState = new bool[_pipelineCount];
                for(int iPipeline = 0; iPipeline < _pipelineCount; ++iPipeline)
                {
                    Pipelines[iPipeline] = new Pipeline(iPipeline);
                    _pipelineState[iPipeline] = true;
                }
            }
 
            /// <summary>
            /// With AnyPipelineID it claims the lowest-index free pipeline; otherwise it claims
            /// only the requested one. It returns null when nothing suitable is free. Example: with
            /// 2 pipelines and pipeline 0 busy, GetPipeline(-1) returns pipeline 1, while
            /// GetPipeline(0) returns null. Any other id must lie in 0.._pipelineCount-1, or the
            /// array index throws.
            /// </summary>
            public Pipeline GetPipeline(int id)
            {
                if (id == AnyPipelineID)
                {
                    // look for any pipeline state as 'true'
                    for (int iPipeline = 0; iPipeline < _pipelineCount; ++iPipeline)
                    {
                        if (_pipelineState[iPipeline])
                        {
                            _pipelineState[iPipeline] = false;
                            return Pipelines[iPipeline];
                        }
                    }
                }
                else
                {
                    if (_pipelineState[id])
                    {
                        _pipelineState[id] = false;
                        return Pipelines[id];
                    }
                }
                return null;
            }
 
            /// <summary>
            /// Does not check whether the pipeline was claimed, so releasing a pipeline twice
            /// leaves it free.
            /// </summary>
            public void ReleasePipeline(int id)
            {
                _pipelineState[id] = true;
            }
        }
 
        /// <summary>
        /// One worker slot. It owns a float buffer, a handler and a thread-data table, runs its
        /// current engine on a Task and raises Complete when the run ends.
        /// </summary>
        private class Pipeline
        {
            private CalcEngineBase _calcEngine;
            private Task _task;
            public event EventHandler Complete;
 
            public int ID { get; private set; }
            /// <summary>
            /// On a change, the setter detaches the handler from the old engine and binds the new
            /// one to this pipeline's Buffer, BebopHandler and ThreadData, so the engine works only
            /// on resources owned by this pipeline. The new value must be non-null, because its
            /// members are set straight away.
            /// </summary>
            public CalcEngineBase CalcEngine
            {
                get
                {
                    return _calcEngine;
                }
 
                set
                {
                    if (_calcEngine != value)
                    {
                        if (_calcEngine != null) _calcEngine.BebopHandler = null;
 
                        _calcEngine = value;
                        _calcEngine.Data = Buffer;
                        _calcEngine.BebopHandler = BebopHandler;
                        _calcEngine.ThreadData = ThreadData;
                    }
                }
            }
            /// <summary>
            /// The engine from CalcEngines that the current clone was made from, or null when the
            /// engine runs directly. StartPostProcess compares against it so it can reuse an
            /// existing clone.
            /// </summary>
            public CalcEngineBase CalcEngineOriginal { get; set; }
            public ArraySegmentEx<float> Buffer { get; set; }
            public MsrBebopHandler BebopHandler { get; set; }
            public Hashtable ThreadData { get; private set; }
            /// <summary>
            /// Holds the exception from the last run; StartExecution clears it and PostProcessDone
            /// logs it.
            /// </summary>
            public Exception Error { get; private set; }
 
            public Pipeline(int id)
            {
                ID = id;
                ThreadData = new Hashtable();
            }
 
            /// <summary>
            /// Task.Dispose requires the previous task to be finished. PostProcessDone and
            /// AbortTask wait for the task before the pipeline can be claimed and started again.
            /// </summary>
            public void StartExecution()
            {
                Error = null;
                if (_task != null) _task.Dispose();
                _task = new Task(ExecuteTask);
                _task.Start();
            }
 
            public void Abort()
            {
                CalcEngineBase engine = CalcEngine;
                if (engine != null) engine.Abort();
            }
 
            /// <summary>
            /// Needed because Complete is raised from inside the task's finally block, before the
            /// task itself counts as completed.
            /// </summary>
            public void WaitForCompletion()
            {
                if (_task != null && !_task.IsCompleted) _task.Wait();
            }
 
            /// <summary>
            /// Exceptions are stored instead of thrown, so Complete always fires and the completion
            /// count keeps moving. InitOnly is cleared after every run, so an init-only flag
            /// applies to one execution only.
            /// </summary>
            private void ExecuteTask()
            {
                try
                {
                    _calcEngine.Execute();
                }
                catch (Exception ex)
                {
                    Error = ex;
                }
                finally
                {
                    _calcEngine.InitOnly = false;
                    if (Complete != null) Complete.Invoke(this, EventArgs.Empty);
                }
            }
        }
 
        private const string PostProcessDoneLabel = "PostProcessDone";
        private const string AbortProcessLabel = "AbortProcess";
        /// <summary>
        /// Each pipeline buffer and _rawMainTimeV are allocated to twice this many floats, which is
        /// 4194304.
        /// </summary>
        private const int SampleNumberMax = 2097152;
        /// <summary>
        /// Passed to GetPipeline to take any free pipeline. In the diagnostic trace it marks the
        /// acquisition row, which becomes column 0 after adding 1.
        /// </summary>
        public const int AnyPipelineID = -1;
        /// <summary>
        /// Set once by the static constructor and shared by every instance and every per-pipeline
        /// array.
        /// </summary>
        private static readonly int _pipelineCount;
        public event EventHandler ProgressChanged;
 
        public static int PipelineCount { get { return _pipelineCount; } }
 
        /// <summary>
        /// Background task that fills _bebopReferenceTable; the BebopReferenceTable getter waits on
        /// it.
        /// </summary>
        private Task _initTask;
        /// <summary>
        /// Set when an acquisition finished but no pipeline was free. PostProcessDone then calls
        /// ExecutePostAcqProcess again once it has released a pipeline.
        /// </summary>
        private bool _postProcessPending;
        private PipelineManager _pipelineManager;
        private EventHandler _pipelineCompleteEventHandler;
        /// <summary>
        /// Index of the acquisition config that StartAcquisition uses next.
        /// </summary>
        private int _acqConfigCount;
        /// <summary>
        /// Index of the next engine in CalcEngines; it jumps back to _reuseGroupStartIndex while a
        /// reuse group repeats.
        /// </summary>
        private int _calcEngineCount;
        private int _initCalcEngineNumber;
        /// <summary>
        /// Starts at minus the number of init engines, so their init-only completions bring it up
        /// to zero before real runs are counted. Example: with 2 init engines it starts at -2 and
        /// reaches 0 after both finish.
        /// </summary>
        private int _postProcessCompleteCount;
        /// <summary>
        /// Total engine runs expected in one task, summed in SetupTask; completion is signalled
        /// when _postProcessCompleteCount reaches it.
        /// </summary>
        private int _postProcessNumber;
        /// <summary>
        /// Index in CalcEngines of the first engine in the current reuse group, or -1 when no group
        /// is active.
        /// </summary>
        private int _reuseGroupStartIndex;
        /// <summary>
        /// The last config applied to the handler. StartAcquisition skips Apply and Setup when the
        /// same config runs again.
        /// </summary>
        private AcqConfigBase _previousAcqConfig;
        /// <summary>
        /// Maps the string from GetRealSettingCacheKey to the sample rate and IF bandwidth measured
        /// for those parameters.
        /// </summary>
        private Dictionary<string, RealAcqSetting> _realAcqSettingCache;
        /// <summary>
        /// Null means tracing is off; the queue is filled by WriteDiagTrace and drained by
        /// GetDiagTrace.
        /// </summary>
        private Queue<DiagTraceInfo> _diagTraceInfoQueue;
        private bool _disposed;
        private Dictionary<MsrBopConfiguration, Hashtable> _bebopReferenceTable;
 
        public List<Hashtable> BebopInputList { get; private set; }
        public List<Hashtable> BebopOutputList { get; private set; }
        public List<AcqConfigBase> AcqConfigs { get; private set; }
        public List<CalcEngineBase> CalcEngines { get; private set; }
        public CalcEngineBase[] InitCalcEngines { get; private set; }
        public double ProgressPercentage { get; private set; }
 
        /// <summary>
        /// Blocks on the init task first, so callers always see a filled table. If that task
        /// faulted, Wait throws an AggregateException. After the first successful access the task
        /// is disposed and no longer waited on.
        /// </summary>
        public Dictionary<MsrBopConfiguration, Hashtable> BebopReferenceTable
        {
            get
            {
                if (_initTask != null)
                {
                    _initTask.Wait();
                    _initTask.Dispose();
                    _initTask = null;
                }
                return _bebopReferenceTable;
            }
        }
 
        public IBebopServer BebopServer
        {
            get
            {
                return (IBebopServer)m_Variables["BebopServer"].Value;
            }
            set
            {
                m_Variables["BebopServer"].Value = value;
            }
        }
 
        /// <summary>
        /// Requires Initialize to have run, because it sets Enabled on every pipeline's handler
        /// before preparing or releasing resources under the lock.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
 
                foreach (Pipeline pipeline in _pipelineManager.Pipelines)
                {
                    pipeline.BebopHandler.Enabled = value;
                }
 
                lock (this)
                {
                    if (value)
                    {
                        PrepareResources();
                    }
                    else
                    {
                        ReleaseResources();
                    }
                }
            }
        }
 
        /// <summary>
        /// The enabled state is simply whether the queue exists. Enabling creates an empty queue
        /// and disabling discards any recorded entries. ReleaseResources also turns tracing off.
        /// </summary>
        public bool DiagTraceEnabled
        {
            get { return _diagTraceInfoQueue != null; }
            set
            {
                bool wasEnabled = this.DiagTraceEnabled;
                if (value != wasEnabled)
                {
                    if (value)
                    {
                        _diagTraceInfoQueue = new Queue<DiagTraceInfo>();
                    }
                    else
                    {
                        _diagTraceInfoQueue = null;
                    }
                }
            }
        }
 
        /// <summary>
        /// The "MsrCevmMac.PipelineCount" app setting is used when it parses as an int, with no
        /// range check. Otherwise the count is the smaller of ProcessorCount and 2. Example: with
        /// no setting, an 8-core machine gets 2 pipelines and a 1-core machine gets 1.
        /// </summary>
        static MsrCevmMac()
        {
            string configPipelineCount = System.Configuration.ConfigurationManager.AppSettings["MsrCevmMac.PipelineCount"];
            if (string.IsNullOrEmpty(configPipelineCount) || !int.TryParse(configPipelineCount, out _pipelineCount))
                _pipelineCount = Math.Min(Environment.ProcessorCount, 2); // Setting the default maximum of pipeline number to 2.
        }
 
        // Temporary buffer allocated to the whole capture length of IQ data
        private Agilent.Common.MemoryManager.ArraySegmentEx<Single> _rawMainTimeV = new Agilent.Common.MemoryManager.ArraySegmentEx<Single>();
        // Temporary buffer for output of LteEqFreqPerSlot
        private Agilent.Common.MemoryManager.ArraySegmentEx<Single> _lteEqFreqPerSlotV2D = new Agilent.Common.MemoryManager.ArraySegmentEx<Single>();
 
        // Temporary buffer for averaging of LtePwrPerRb
        private Agilent.Common.MemoryManager.ArraySegmentEx<Single> _ltePwrPerRbAvg = new Agilent.Common.MemoryManager.ArraySegmentEx<Single>();
        // Temporary buffer for averaging of LtePwrMarginPerRb
        private Agilent.Common.MemoryManager.ArraySegmentEx<Single> _ltePwrMarginPerRbAvg = new Agilent.Common.MemoryManager.ArraySegmentEx<Single>();
        // Temporary buffer for averaging of LteSpecFlatRipple
        private Agilent.Common.MemoryManager.ArraySegmentEx<Single> _lteSpecFlatRippleResults = new Agilent.Common.MemoryManager.ArraySegmentEx<Single>();
        // Temporary buffer for averaging of LteSpecFlatEqFreq
        private Agilent.Common.MemoryManager.ArraySegmentEx<Single> _lteSpecFlatECFreqResults = new Agilent.Common.MemoryManager.ArraySegmentEx<Single>();
        // Temporary buffer for averaging of LteEqFreqPerSlot
        private Agilent.Common.MemoryManager.ArraySegmentEx<Single> _lteEqFreqPerSlotAvg = new Agilent.Common.MemoryManager.ArraySegmentEx<Single>();
 
 
        /// <summary>
        /// Registers PostProcessDone and AbortProcess under labels with m_Thread, so pipeline
        /// completions and aborts run through its event mechanism rather than on the pipeline
        /// tasks.
        /// </summary>
        public MsrCevmMac()
        {
            BebopInputList = new List<Hashtable>();
            BebopOutputList = new List<Hashtable>();
            AcqConfigs = new List<AcqConfigBase>();
            CalcEngines = new List<CalcEngineBase>();
            InitCalcEngines = new CalcEngineBase[_pipelineCount];
            _pipelineManager = new PipelineManager();
            _realAcqSettingCache = new Dictionary<string, RealAcqSetting>();
 
            m_Thread.AddMethod(PostProcessDoneLabel, new EngineThread.EventDelegateWithArg(PostProcessDone));
            m_Thread.AddMethod(AbortProcessLabel, new EngineThread.EventDelegate(AbortProcess));
        }
 
        protected override void ConstructVariables()
        {
            base.ConstructVariables();
            // BebopServer starts out null and must be assigned before Initialize, which hands it
            // to each pipeline handler and to the reference-table task.
            m_Variables.Add("BebopServer", null);
        }
 
        /// <summary>
        /// Creates one handler per pipeline, bound to the current BebopServer, and subscribes to
        /// each pipeline's completion. It then fills the reference table with a null entry for
        /// every MsrBopConfiguration value and starts a background task that replaces those
        /// entries.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);
 
            DataFormat = DataFormat.Float;
 
            Pipeline[] pipelines = _pipelineManager.Pipelines;
            _pipelineCompleteEventHandler = new EventHandler(OnPipelineComplete);
            for (int iPipeline = 0; iPipeline < pipelines.Length; ++iPipeline)
            {
                pipelines[iPipeline].BebopHandler = new MsrBebopHandler(BebopServer);
                pipelines[iPipeline].BebopHandler.Initialize(null);
                pipelines[iPipeline].Complete += _pipelineCompleteEventHandler;
            }
 
            Array configValues = Enum.GetValues(typeof(MsrBopConfiguration));
            // The table is filled with every key before the background task starts, so that task
            // only assigns values and never adds keys.
            _bebopReferenceTable = new Dictionary<MsrBopConfiguration, Hashtable>(configValues.Length);
            foreach (MsrBopConfiguration output in configValues)
            {
                _bebopReferenceTable.Add(output, null);
            }
 
            _initTask = new Task(InitializeBebopReferenceInputs);
            _initTask.Start();
        }
 
        private void InitializeBebopReferenceInputs()
        {
            ManagedBebopInterfaceWrapper biw = BebopServer.GetInterface();
 
            try
            {
                MsrBopConfiguration[] bopConfigs = _bebopReferenceTable.Keys.ToArray();  // Don't change while 'foreach' loops.
                foreach (MsrBopConfiguration bopConfig in bopConfigs)
                {
                    // Switches the interface to each configuration in turn and reads that
                    // configuration's parameter data into a new Hashtable.
                    MsrBebopHandler.SetBopConfiguration(biw, bopConfig, 1);
 
                    Hashtable bebopReference = new Hashtable();
                    biw.getParameterData(bebopReference, true);
 
                    _bebopReferenceTable[bopConfig] = bebopReference;
                }
            }
            finally
            {
                // The interface goes back to the server even if reading fails. The exception then
                // faults _initTask and comes out of the BebopReferenceTable getter.
                if (biw != null) BebopServer.ReleaseInterface(biw);
            }
        }
 
        /// <summary>
        /// Pipeline buffers are created on first use and sized for the maximum sample count. The
        /// per-result buffers use fixed sizes: 48000 floats for _lteEqFreqPerSlotV2D and 1200 for
        /// _lteEqFreqPerSlotAvg.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);
 
            foreach (Pipeline pipeline in _pipelineManager.Pipelines)
            {
                if (pipeline.Buffer == null) pipeline.Buffer = new ArraySegmentEx<float>();
                AllocSegment(pipeline.Buffer, MsrCevmMac.SampleNumberMax * 2);
            }
 
            AllocSegment(_rawMainTimeV, MsrCevmMac.SampleNumberMax * 2);
 
            AllocSegment(_lteEqFreqPerSlotV2D, 100 * 10 * 2 * 12 * 2);
            AllocSegment(_ltePwrPerRbAvg, 100);
            AllocSegment(_ltePwrMarginPerRbAvg, 100);
            AllocSegment(_lteSpecFlatRippleResults, 8);
            AllocSegment(_lteSpecFlatECFreqResults, 9);
            AllocSegment(_lteEqFreqPerSlotAvg, 100 * 12);
        }
 
        public override void PrepareResources()
        {
            base.PrepareResources();
        }
 
        /// <summary>
        /// Clears the configs, the engines and the init engines, and shrinks every buffer to zero.
        /// After disabling, the configs and engines must be added again before the next run, and
        /// tracing must be turned on again.
        /// </summary>
        public override void ReleaseResources()
        {
            base.ReleaseResources();
 
            Pipeline[] pipelines = _pipelineManager.Pipelines;
 
            AcqConfigs.Clear();
            CalcEngines.Clear();
            for (int iPipeline = 0; iPipeline < _pipelineCount; ++iPipeline)
                InitCalcEngines[iPipeline] = null;
 
            // release memory
            foreach (Pipeline pipeline in pipelines)
            {
                if (pipeline.Buffer != null) pipeline.Buffer.Resize(0);
            }
            _rawMainTimeV.Resize(0);
            _lteEqFreqPerSlotV2D.Resize(0);
            _ltePwrPerRbAvg.Resize(0);
            _ltePwrMarginPerRbAvg.Resize(0);
            _lteSpecFlatRippleResults.Resize(0);
            _lteSpecFlatECFreqResults.Resize(0);
            _lteEqFreqPerSlotAvg.Resize(0);
 
            // diagnostics
            _diagTraceInfoQueue = null;
        }
 
        /// <summary>
        /// Guarded by _disposed so it runs once. Each handler is disabled before it is disposed,
        /// and the completion handler is unsubscribed before the pipeline slot is cleared.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed) return;
            if (disposing)
            {
                if (_pipelineManager != null && _pipelineManager.Pipelines != null)
                {
                    Pipeline[] pipelines = _pipelineManager.Pipelines;
                    for (int iPipeline = 0; iPipeline < pipelines.Length; ++iPipeline)
                    {
                        if (pipelines[iPipeline] != null)
                        {
                            if (pipelines[iPipeline].BebopHandler != null)
                            {
                                pipelines[iPipeline].BebopHandler.Enabled = false;
                                pipelines[iPipeline].BebopHandler.Dispose();
                                pipelines[iPipeline].BebopHandler = null;
                            }
                            pipelines[iPipeline].Complete -= _pipelineCompleteEventHandler;
                            pipelines[iPipeline] = null;
                        }
                    }
                }
            }
            _pipelineManager = null;
            base.Dispose(disposing);
            _disposed = true;
        }
 
        /// <summary>
        /// _postProcessNumber adds up RunNumber for every engine, including engines flagged
        /// ReuseData. Every engine is given the same shared averaging buffers. Raw time and
        /// per-slot buffers are given only to engines that report them active.
        /// </summary>
        protected override void SetupTask()
        {
            base.SetupTask();
 
            _postProcessNumber = 0;
 
            foreach (CalcEngineBase calcEngine in CalcEngines)
            {
                _postProcessNumber += calcEngine.RunNumber;
 
                if (calcEngine.IsRawMainTimeActive) calcEngine.RawMainTimeV = _rawMainTimeV;
 
                if (calcEngine.IsLteEqFreqPerSlotActive) calcEngine.LteEqFreqPerSlotV2D = _lteEqFreqPerSlotV2D;
 
                calcEngine.LtePwrPerRbAvg = _ltePwrPerRbAvg;
                calcEngine.LtePwrMarginPerRbAvg = _ltePwrMarginPerRbAvg;
                calcEngine.LteSpecFlatRippleResults = _lteSpecFlatRippleResults;
                calcEngine.LteSpecFlatEqFreqResults = _lteSpecFlatECFreqResults;
                calcEngine.LteEqFreqPerSlotAvg = _lteEqFreqPerSlotAvg;
            }
 
            _initCalcEngineNumber = 0;
            for (int iPipeline = 0; iPipeline < InitCalcEngines.Length; ++iPipeline)
                if (InitCalcEngines[iPipeline] != null) ++_initCalcEngineNumber;
        }
 
        /// <summary>
        /// Engines are aborted first so their running tasks end early. All tasks are then awaited
        /// before AbortProcess frees the pipelines, so no pipeline can be handed out while its task
        /// is still running.
        /// </summary>
        protected override void AbortTask()
        {
            base.AbortTask();
 
            Pipeline[] pipelines = _pipelineManager.Pipelines;
            for(int iPipeline = 0; iPipeline < pipelines.Length; ++iPipeline)
            {
                pipelines[iPipeline].Abort();
            }
            for(int iPipeline = 0; iPipeline < pipelines.Length; ++iPipeline)
            {
                pipelines[iPipeline].WaitForCompletion();
            }
            m_Thread.SignalEvent(AbortProcessLabel);
        }
 
        /// <summary>
        /// Marks every pipeline free, whatever its state, so the next ExecuteTask starts with all
        /// pipelines available.
        /// </summary>
        private void AbortProcess()
        {
            // release all pipelines
            for (int iPipeline = 0; iPipeline < _pipelineCount; ++iPipeline)
                _pipelineManager.ReleasePipeline(iPipeline);
        }
 
        [Conditional("DEBUG")]
        static private void VerifyThread()
        {   
        }
 
        /// <summary>
        /// The Conditional attribute removes calls to this method from builds that do not define
        /// DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        private void VerifyEngineSettings()
        {
            int totalAcqRunNumber = 0;
            foreach (AcqConfigBase acqConfig in AcqConfigs) totalAcqRunNumber += acqConfig.RunNumber;
 
            int totalPostProcessNumber = 0;
            foreach (CalcEngineBase calcEngine in CalcEngines)
                if (!calcEngine.ReuseData) totalPostProcessNumber += calcEngine.RunNumber;
        }
 
        /// <summary>
        /// With no configs or no engines, the task completes at once. Otherwise the first
        /// acquisition starts before the init engines, so the capture overlaps their init-only
        /// runs, whose completions are absorbed by the negative starting count.
        /// </summary>
        protected override void ExecuteTask()
        {
            ResetDiagTrace();
 
            if (AcqConfigs.Count == 0 || CalcEngines.Count == 0)
            {
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
                return;
            }
 
            _acqConfigCount = 0;
            _calcEngineCount = 0;
            _postProcessCompleteCount = -_initCalcEngineNumber;
            _postProcessPending = false;
 
            _previousAcqConfig = null;
            _reuseGroupStartIndex = -1;
 
            foreach (AcqConfigBase acq in AcqConfigs) acq.RunCount = 0;
            foreach (CalcEngineBase calc in CalcEngines)
            {
                calc.RunCount = 0;
                calc.Reset();
            }
 
            StartAcquisition();
 
            for (int iPipeline = 0; iPipeline < _pipelineCount; ++iPipeline)
            {
                _pipelineManager.Pipelines[iPipeline].BebopHandler.ForceInitialization();
 
                CalcEngineBase calcEngine = InitCalcEngines[iPipeline];
                if (calcEngine != null)
                {
                    Pipeline pipeline = _pipelineManager.GetPipeline(iPipeline);
                    // An engine with more than one run executes as a clone, so the instance in
                    // CalcEngines is not changed. Keeping it as CalcEngineOriginal lets
                    // StartPostProcess reuse the clone if the same engine later lands on this
                    // pipeline.
                    if (calcEngine.RunNumber > 1)
                    {
                        pipeline.CalcEngineOriginal = calcEngine;
                        pipeline.CalcEngine = (calcEngine as ICloneable)?.Clone() as CalcEngineBase;
                    }
                    else
                    {
                        // A single-run init engine is pinned to this pipeline, so its later
                        // post-process claims the same pipeline through GetPipeline.
                        calcEngine.PipelineID = iPipeline;
                        pipeline.CalcEngineOriginal = null;
                        pipeline.CalcEngine = calcEngine;
                    }
                    pipeline.CalcEngine.InitOnly = true;
 
                    WriteDiagTrace(pipeline.ID, true);
                    pipeline.StartExecution();
                }
            }
        }
 
        /// <summary>
        /// Takes the engine at _calcEngineCount and claims its pipeline, either the pinned
        /// PipelineID or any free one. If none is free, it marks the work pending and returns
        /// without changing counters, and PostProcessDone retries later. Engines flagged ReuseData
        /// work on the same captured data, so the loop moves straight on to the next engine without
        /// acquiring. The first engine without ReuseData ends the loop and starts the next
        /// acquisition.
        /// </summary>
        protected override void ExecutePostAcqProcess()
        {
            if (m_Aborted) return;
 
            WriteDiagTrace(AnyPipelineID, false);
 
            CalcEngineBase calcEngine;
            // Run calc engine and wait if the calc engine will reuse the EVM data of previous setting.
            do
            {
                calcEngine = CalcEngines[_calcEngineCount];
 
                Pipeline pipeline = _pipelineManager.GetPipeline(calcEngine.PipelineID);
                if (pipeline == null)
                {
                    _postProcessPending = true;
                    return;
                }
 
                // RunCount goes up only after a pipeline is secured, so a deferred retry does not
                // count the same run twice.
                ++calcEngine.RunCount;
                // Example with [A reuse, B reuse, C not reuse, RunNumber 2]. A sets the group
                // start to 0 and B moves on to 2. C's first run jumps back to 0, so A and B run
                // again on the next capture. C's second run clears the group and moves on to 3.
                if (_reuseGroupStartIndex >= 0) // Within a group of engines which will reuse the EVM data.
                {
                    if (calcEngine.ReuseData) // Still in the reusing group.
                    {
                        ++_calcEngineCount;
                    }
                    else // Reaching the end of the group.
                    {
                        if (calcEngine.RunCount >= calcEngine.RunNumber)
                        {
                            _reuseGroupStartIndex = -1;
                            ++_calcEngineCount;
                        }
                        else
                        {
                            // Reach the end of an acquisition, but still need to reuse the data.
                            _calcEngineCount = _reuseGroupStartIndex;
                        }
                    }
                }
                else
                {
                    if (calcEngine.ReuseData) // The begining of engines which would reuse the EVM data.
                    {
                        _reuseGroupStartIndex = _calcEngineCount;
                        ++_calcEngineCount;
                    }
                    else if (calcEngine.RunCount >= calcEngine.RunNumber) // The run numbers of the engine reach its total number.
                    {
                        ++_calcEngineCount;
                    }
                }
 
                StartPostProcess(pipeline, calcEngine, m_IQAcqHandler);
 
                if (!calcEngine.ReuseData)
                {
                    StartAcquisition();
                }
 
                _postProcessPending = false;
            } while (calcEngine.ReuseData);
        }
 
        /// <summary>
        /// Runs on the pipeline's task and forwards the pipeline to m_Thread as the event argument.
        /// After an abort it forwards nothing.
        /// </summary>
        private void OnPipelineComplete(object sender, EventArgs e)
        {
            if (!m_Aborted)
            {
                m_Thread.SignalEvent(PostProcessDoneLabel, sender);
            }
        }
 
        /// <summary>
        /// A failed run is logged but still counted, so one error does not stall completion. The
        /// pending post-process resumes right after the release and may claim the pipeline that was
        /// just freed. Progress is reported only once the count is positive, so init-only runs
        /// produce no progress. Example: with 4 expected runs, the first real completion reports
        /// 25.
        /// </summary>
        private void PostProcessDone(object pipelineAsObject)
        {
            if (m_Aborted) return;
 
            Pipeline pipeline = pipelineAsObject as Pipeline;
 
            WriteDiagTrace(pipeline.ID, false);
 
            if (pipeline.Error != null)
            {
                MessageLogger.Instance.PublishException("MsrCevmMac.PostProcessDone", pipeline.Error);
            }
 
            pipeline.WaitForCompletion();
            _pipelineManager.ReleasePipeline(pipeline.ID);
 
            if (_postProcessPending) ExecutePostAcqProcess();
 
            ++_postProcessCompleteCount;
            if (_postProcessCompleteCount == _postProcessNumber)
            {
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
            else
            {
                if (_postProcessCompleteCount > 0)
                {
                    ProgressPercentage = ((double)_postProcessCompleteCount / _postProcessNumber) * 100;
                    EventHelper.SafeInvokeEvent(ProgressChanged, this, EventArgs.Empty);
                }
            }
        }
 
        /// <summary>
        /// Multi-run engines get a clone per pipeline, which is made again only when this pipeline
        /// last ran a different original. RunCount is copied to the clone so it sees which run it
        /// is. Single-run engines run directly. Setup receives the acquisition handler before the
        /// task starts.
        /// </summary>
        private void StartPostProcess(Pipeline pipeline, CalcEngineBase calcEngine, IMacEngine handler)
        {
            if (calcEngine.RunNumber > 1)
            {
                if (pipeline.CalcEngineOriginal != calcEngine)
                {
                    pipeline.CalcEngineOriginal = calcEngine;
                    pipeline.CalcEngine = (calcEngine as ICloneable)?.Clone() as CalcEngineBase;
                }
                pipeline.CalcEngine.RunCount = calcEngine.RunCount;
            }
            else
            {
                pipeline.CalcEngineOriginal = null;
                pipeline.CalcEngine = calcEngine;
            }
            pipeline.CalcEngine.Setup(handler);
 
            WriteDiagTrace(pipeline.ID, true);
            pipeline.StartExecution();
        }
 
        /// <summary>
        /// Does nothing once every config is used up. Each config is used RunNumber times in order;
        /// a RunNumber of 0 still gives one use. Apply and Setup run only when the config changes.
        /// Example: a config with RunNumber 3 is applied once and captured three times before the
        /// index moves on.
        /// </summary>
        private void StartAcquisition()
        {
            if (_acqConfigCount < AcqConfigs.Count)
            {
                AcqConfigBase acqConfig = AcqConfigs[_acqConfigCount];
                ++acqConfig.RunCount;
                if (acqConfig.RunCount >= acqConfig.RunNumber) ++_acqConfigCount;
 
                if (_previousAcqConfig != acqConfig)
                {
                    acqConfig.Apply(m_IQAcqHandler);
                    m_IQAcqHandler.Setup();
                    _previousAcqConfig = acqConfig;
                }
 
                WriteDiagTrace(AnyPipelineID, true);
                m_IQAcqHandler.Execute();
            }
        }
 
        /// <summary>
        /// Returns null for an index outside 0.._pipelineCount-1 instead of throwing.
        /// </summary>
        public Hashtable GetThreadData(int pipelineIndex)
        {
            if (pipelineIndex >= 0 && pipelineIndex < MsrCevmMac._pipelineCount)
                return _pipelineManager.Pipelines[pipelineIndex].ThreadData;
            else
                return null;
        }
 
        public double GetSamplingFrequency(IQAcqConfig iqAcqConfig)
        {
            RealAcqSetting result = GetRealSetting(iqAcqConfig);
            return result.ActualSamplingFrequency;
        }
 
        /// <summary>
        /// Creates a cache key that identifies parameters that effect the SampleRate.
        /// Values are read from the handler because the defaults are applied there, not in the acqConfig.
        ///
        /// This code DOES consider these properities for caching.
        ///   IsIFTypeAuto, IFTypeAuto
        ///   ArbitrarySampleRate
        ///   IFBW
        ///   VideoDecimation
        ///   VideoDecimationMode
        ///   DataSourceLocationType
        /// 
        /// This code DOES NOT consider these properities for caching.
        ///   CenterFrequency
        ///   RefLevelOffset
        ///   Attenuation
        ///   LogRefLevel
        ///   LinRefLevelModeAuto
        ///   Path1Auto
        ///   Path3Auto
        /// </summary>
        public RealAcqSetting GetRealSetting(IQAcqConfig iqAcqConfig)
        {
            String cacheKey = GetRealSettingCacheKey(iqAcqConfig);
            // A cached entry is used only when IoUtils.HwRxCFreqAndPwrRangeSettable() returns
            // true. Otherwise the settings are measured again and the cache entry is overwritten.
            if (_realAcqSettingCache.ContainsKey(cacheKey) && IoUtils.HwRxCFreqAndPwrRangeSettable())
                return _realAcqSettingCache[cacheKey];
 
            // Configures the shared acquisition handler with this config and previews it, so the
            // handler holds these settings afterwards.
            base.SetPhysicsIOParams();
            base.SetupParameterForIqAcqHandler();
            iqAcqConfig.Apply(m_IQAcqHandler);
            m_IQAcqHandler.Setup();
 
            m_IQAcqHandler.PreviewSettings();
            // The actual sample rate is the reciprocal of the handler's SampleInterval after the
            // preview.
            Double actualSampleRate = 1.0 / m_IQAcqHandler.SampleInterval;
            Double actualIFBw = m_IQAcqHandler.ActualIFBw;
 
            RealAcqSetting newRealAcqSetting = new RealAcqSetting() { ActualSamplingFrequency = actualSampleRate, ActualIFBW = actualIFBw };
            _realAcqSettingCache[cacheKey] = newRealAcqSetting;
            return newRealAcqSetting;
        }
 
        /// <summary>
        /// Joins the config's IFTypeAuto, ArbitrarySampleRate, IFBW, VideoDecimation and
        /// VideoDecimationMode with this object's DataSourceLocationType, separated by ':'. Configs
        /// that match in all six share one cache entry.
        /// </summary>
        private String GetRealSettingCacheKey(IQAcqConfig iqAcqConfig)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(iqAcqConfig.IFTypeAuto);
            builder.Append(':');
            builder.Append(iqAcqConfig.ArbitrarySampleRate);
            builder.Append(':');
            builder.Append(iqAcqConfig.IFBW);
            builder.Append(':');
            builder.Append(iqAcqConfig.VideoDecimation);
            builder.Append(':');
            builder.Append(iqAcqConfig.VideoDecimationMode);
            builder.Append(':');
            builder.Append(DataSourceLocationType);
            return builder.ToString();
        }
 
        /// <summary>
        /// Seeds the trace with an idle entry for the acquisition row, whose timestamp becomes time
        /// zero in GetDiagTrace.
        /// </summary>
        private void ResetDiagTrace()
        {
            if (_diagTraceInfoQueue != null)
            {
                _diagTraceInfoQueue.Clear();
 
                DiagTraceInfo info = new DiagTraceInfo() { Timestamp = Stopwatch.GetTimestamp(), PipelineID = AnyPipelineID, IsBusy = false };
                _diagTraceInfoQueue.Enqueue(info);
            }
        }
 
        private void WriteDiagTrace(int pipelineID, bool isBusy)
        {
            if (_diagTraceInfoQueue != null)
            {
                DiagTraceInfo info = new DiagTraceInfo() { Timestamp = Stopwatch.GetTimestamp(), PipelineID = pipelineID, IsBusy = isBusy };
                _diagTraceInfoQueue.Enqueue(info);
            }
        }
 
        /// <summary>
        /// Drains the queue, so each call returns the trace only once. Column 0 is acquisition and
        /// columns 1..N are pipelines. Each weight shifts a column's busy level by 0.05 per column
        /// around 1.0; with 2 pipelines the busy values are 0.95, 1.0 and 1.05.
        /// </summary>
        public string GetDiagTrace()
        {
            if (_diagTraceInfoQueue == null || _diagTraceInfoQueue.Count == 0) return string.Empty;
 
            int[] usageArray = new int[_pipelineCount + 1];
            double[] weightArray = new double[_pipelineCount + 1];
            for(int iLine = 0; iLine < _pipelineCount + 1; ++iLine)
            {
                weightArray[iLine] = 1.0 + (iLine - _pipelineCount / 2.0) * 0.05;
            }
 
            StringBuilder builder = new StringBuilder();
            long startTimestamp = _diagTraceInfoQueue.Peek().Timestamp;
            while(_diagTraceInfoQueue.Count > 0)
            {
                DiagTraceInfo info = _diagTraceInfoQueue.Dequeue();
                bool prevBusy = (usageArray[info.PipelineID + 1] == 1);
                // Entries that repeat the current state are skipped. A real change writes two rows
                // with the same time, one before and one after the update, which draws a vertical
                // step.
                if ((prevBusy && !info.IsBusy) || (!prevBusy && info.IsBusy))
                {
                    // Elapsed seconds since the first entry, with six decimals, taken from
                    // Stopwatch ticks.
                    string timeText = ((double)(info.Timestamp - startTimestamp) / Stopwatch.Frequency).ToString("F6");
                    AppendDiagTrace(builder, timeText, usageArray, weightArray);
                    usageArray[info.PipelineID + 1] = info.IsBusy ? 1 : 0;
                    AppendDiagTrace(builder, timeText, usageArray, weightArray);
                }
            }
 
            return builder.ToString();
        }
 
        /// <summary>
        /// Writes the time, then each column's usage times its weight, then the number of busy rows
        /// as the last field.
        /// </summary>
        private static void AppendDiagTrace(StringBuilder builder, string timeText, int[] usageArray, double[] weightArray)
        {
            builder.Append(timeText);
            for(int iLine = 0; iLine < _pipelineCount + 1; ++iLine)
            {
                builder.Append(',');
                builder.Append(usageArray[iLine] * weightArray[iLine]);
            }
            builder.Append(',');
            builder.Append(usageArray.Sum());
            builder.AppendLine();
        }
        
        /// <summary>
        /// Stores data from the first pipeline's handler, or from a null handler when there are no
        /// pipelines. Exceptions are reported through AssertUtil.DebugAssert and not rethrown.
        /// </summary>
        public void StoreBebopAdhXml(string filename)
        {
            Pipeline[] pipelines = this._pipelineManager.Pipelines;
            BebopHandlerBase bebopHandler = null;
            if (pipelines != null) bebopHandler = pipelines[0].BebopHandler;
 
            try
            {
                BebopDebug.StoreAdhXml(bebopHandler, filename, null, null);
            }
            catch (Exception ex)
            {
                AssertUtil.DebugAssert("MsrEvmMac::StoreBebopAdhXml", false, ex.Message, ex.StackTrace, null);
            }
        }
    }
}
