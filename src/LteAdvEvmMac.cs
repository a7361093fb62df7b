/*
 * Runs an LTE/LTE-Advanced EVM measurement by pairing a sequence of IQ acquisitions with
 * calculation engines that execute on a small fixed pool of worker pipelines. ExecuteTask first
 * starts each configured initialization engine on its pipeline and then starts the first
 * acquisition. ExecutePostAcqProcess hands each finished acquisition to a reserved pipeline and
 * immediately starts the next capture, so capture and computation overlap. Pipeline tasks report
 * back through OnPipelineComplete, which signals PostProcessDone onto m_Thread; there the pipeline
 * is released, any post-process left waiting for a free pipeline is retried, and completions are
 * counted toward progress and the Completed event. StartRecomputation reruns or refetches one
 * carrier's results synchronously from already captured data, and an optional queue records
 * pipeline busy/idle transitions for a CSV-style diagnostic trace.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.MAC.Common;
using Agilent.SA.MAC.LteAdv;
using Agilent.SA.MAC.Msr;
using Agilent.SA.PlatformDatabase;
using Agilent.SA.SystemInternal;
using Agilent.SA.Utils;
using Keysight.SA.Data;

namespace Agilent.SA.MAC
{
    public class LteAdvEvmMac : MacIQMeasBase, IEvmMacResult
    {
        /// <summary>
        /// Event arguments for ProgressChanged; carries the carrier index (the engine's CurrentCC)
        /// whose post-process just finished, so a listener can tell which carrier's results
        /// advanced.
        /// </summary>
        public class ProgressChangedEventArgs : EventArgs
        {
            public int CCIndex { get; private set; }

            public ProgressChangedEventArgs(int ccIndex)
            {
                CCIndex = ccIndex;
            }
        }

        /// <summary>
        /// The constructor registers PostProcessDone and AbortProcess on m_Thread under these
        /// labels, and every SignalEvent call in this class uses the same constants to reach those
        /// handlers.
        /// </summary>
        private const string PostProcessDoneLabel = "PostProcessDone";
        private const string AbortProcessLabel = "AbortProcess";

        /// <summary>
        /// Per-pipeline capture limits in samples. The pipeline buffer is allocated with twice the
        /// chosen limit in floats: 4,194,304 for the single-carrier limit, or 16,777,216 when the
        /// aggregated bandwidth is acquired. Both limits are also passed to each engine's result
        /// allocation.
        /// </summary>
        private const int SampleNumberMax = 2097152;
        private const int SampleNumberMaxAggregated = 8388608;
        private const double SubcarrierSpacing = 15000.0;

        /// <summary>
        /// Number of worker pipelines, fixed for the process by the static constructor.
        /// PipelineManager, InitCalcEngines and every per-pipeline loop are sized from it.
        /// </summary>
        private static readonly int _pipelineCount;

        /// <summary>
        /// Background task that fills _bebopReferenceTable; the BebopReferenceTable getter waits on
        /// it and drops it on first access.
        /// </summary>
        private Task _initTask;

        private bool _disposed;

        /// <summary>
        /// Set when a finished acquisition could not get a free pipeline; PostProcessDone calls
        /// ExecutePostAcqProcess again after it has released one.
        /// </summary>
        private bool _postProcessPending;
        private PipelineManager _pipelineManager;
        /// <summary>
        /// The same delegate instance is subscribed to every pipeline's Complete in Initialize and
        /// removed in Dispose; keeping it in a field lets the unsubscribe match the subscription.
        /// </summary>
        private EventHandler _pipelineCompleteEventHandler;
        /// <summary>
        /// Index of the acquisition config that StartAcquisition uses next; it advances only after
        /// that config has run RunNumber times.
        /// </summary>
        private int _acqConfigCount;
        /// <summary>
        /// Index into CalcEngines of the engine that receives the next finished acquisition in the
        /// non-aggregated path.
        /// </summary>
        private int _calcEngineCount;
        /// <summary>
        /// Number of non-null InitCalcEngines, counted in SetupTask; ExecuteTask uses it to start
        /// _postProcessCompleteCount below zero so that init-only runs are not counted as progress.
        /// </summary>
        private int _initCalcEngineNumber;
        /// <summary>
        /// Completions counted by PostProcessDone. With 2 init engines and 3 expected
        /// post-processes it runs -2, -1, 0, 1, 2, 3, and Completed fires at 3.
        /// </summary>
        private int _postProcessCompleteCount;
        /// <summary>
        /// Total number of post-processes expected for one execution, computed in SetupTask.
        /// </summary>
        private int _postProcessNumber;
        /// <summary>
        /// Start index of a group of engines that share acquisitions. While it is non-negative,
        /// ExecutePostAcqProcess rewinds _calcEngineCount to it until the current engine has run
        /// RunNumber times. ExecuteTask resets it to -1.
        /// </summary>
        private int _reuseGroupStartIndex;

        /// <summary>
        /// Last config applied to the IQ handler. StartAcquisition skips Apply and Setup when the
        /// next config is this same object; ExecuteTask clears it so the first acquisition of a run
        /// always applies its config.
        /// </summary>
        private AcqConfigBase _previousAcqConfig;

        /// <summary>
        /// Results of GetRealSetting, keyed by GetSamplingFrequencyCacheKey.
        /// </summary>
        private Dictionary<string, RealAcqSetting> _samplingFreqCache;

        /// <summary>
        /// Null while diagnostic tracing is off; whether the queue exists is the DiagTraceEnabled
        /// flag itself.
        /// </summary>
        private Queue<DiagTraceInfo> _diagTraceInfoQueue;

        public event EventHandler ProgressChanged;

        /// <summary>
        /// Indexed by each engine's CalcEngineID in ExecuteTask, so it must be assigned and must
        /// cover every engine ID before a run starts.
        /// </summary>
        public bool[] IsNBIoTCarriers { get; set; }

        [DllImport("kernel32.dll")]
        public static extern uint GetCurrentThreadId();

        /// <summary>
        /// Reads the pipeline count from the LteAdvEvmMac.PipelineCount app setting. When the
        /// setting is missing or not an integer, the count falls back to the processor count capped
        /// at 2, so 8 cores give 2 and 1 core gives 1.
        /// </summary>
        static LteAdvEvmMac()
        {
            var configData = ConfigurationManager.AppSettings["LteAdvEvmMac.PipelineCount"];

            if (string.IsNullOrEmpty(configData) || !int.TryParse(configData, out _pipelineCount))
            {
                _pipelineCount = Math.Min(Environment.ProcessorCount, 2);
            }
        }
        /// <summary>
        /// Creates the empty engine and config lists and a PipelineManager with _pipelineCount
        /// pipelines. InRecomputation is assigned last because its setter iterates CalcEngines,
        /// which must already exist.
        /// </summary>
        public LteAdvEvmMac()
        {
            BebopOutputList = new List<Hashtable>();
            AcqConfigs = new List<IQAcqConfigWithAtten>();
            CalcEngines = new List<BebopCalcEngineLteAdv>();

            InitCalcEngines = new BebopCalcEngineLteAdv[_pipelineCount];

            _pipelineManager = new PipelineManager();
            _samplingFreqCache = new Dictionary<string, RealAcqSetting>();

            m_Thread.AddMethod(PostProcessDoneLabel, PostProcessDone);
            m_Thread.AddMethod(AbortProcessLabel, AbortProcess);

            InRecomputation = false;
        }

        public static int PipelineCount
        {
            get { return _pipelineCount; }
        }

        public List<Hashtable> BebopOutputList { get; private set; }

        public List<IQAcqConfigWithAtten> AcqConfigs { get; private set; }

        public List<BebopCalcEngineLteAdv> CalcEngines { get; private set; }

        /// <summary>
        /// Assigned from outside; ReleaseResources and Clear index into it directly.
        /// </summary>
        public BebopCalcEngineLteAdv[] BebopCalcEnginePool { get; set; }

        /// <summary>
        /// One slot per pipeline. A non-null slot i makes ExecuteTask start that engine as an
        /// init-only run on pipeline i.
        /// </summary>
        public BebopCalcEngineLteAdv[] InitCalcEngines { get; private set; }

        /// <summary>
        /// Completed share of the expected post-processes in percent, updated in PostProcessDone
        /// before ProgressChanged is raised.
        /// </summary>
        public double ProgressPercentage { get; private set; }

        private int _recomputeCCNumber;

        /// <summary>
        /// Holds a one-hot carrier mask selecting a single carrier among five: 1, 2, 4, 8 or 16.
        /// Any other value, combinations such as 3 included, is stored and reported as 0, which
        /// means no recomputation.
        /// </summary>
        public int RecomputeCCNumber
        {
            get
            {
                if (_recomputeCCNumber != 1 &&
                    _recomputeCCNumber != 2 &&
                    _recomputeCCNumber != 4 &&
                    _recomputeCCNumber != 8 &&
                    _recomputeCCNumber != 16)
                    return 0;
                return _recomputeCCNumber;
            }
            set
            {
                _recomputeCCNumber = value;
                if (_recomputeCCNumber != 1 &&
                    _recomputeCCNumber != 2 &&
                    _recomputeCCNumber != 4 &&
                    _recomputeCCNumber != 8 &&
                    _recomputeCCNumber != 16)
                    _recomputeCCNumber = 0;
            }
        }

        /// <summary>
        /// Turns the one-hot mask into a carrier index by taking the base-2 logarithm, so 4 gives 2
        /// and 16 gives 4. Returns -1 when no valid mask is set.
        /// </summary>
        public int RecomputationCCIndex
        {
            get
            {
                if (RecomputeCCNumber == 0)
                    return -1;
                return (int)Math.Log(RecomputeCCNumber, 2);
            }
        }

        /// <summary>
        /// Recomputation modes for StartRecomputation, which compares them only by equality. Delay
        /// never reallocates results there, Bebop reallocates only in aggregated mode, and Bebop
        /// and BebopFetch run the engine's full Execute for the requested carrier while the others
        /// only fetch.
        /// </summary>
        public enum RecomputationType
        {
            Delay = 0,
            Update = 1,
            Fetch = 3,
            Bebop = 7,
            BebopFetch = 15
        }

        private bool _inRecomputation = false;
        /// <summary>
        /// Setting this pushes the same flag to every engine currently in CalcEngines; engines
        /// added later keep their own value until it is set again. ExecuteTask resets the engines'
        /// flags directly without changing this field, and DoAllocateResultArraySegments reads it.
        /// </summary>
        public bool InRecomputation
        {
            get
            {
                return _inRecomputation;
            }
            set
            {
                _inRecomputation = value;
                foreach (var ce in CalcEngines)
                    ce.InRecomputation = value;
            }
        }

        private int _totalNumRBs;

        /// <summary>
        /// Bit mask of the carriers currently loaded into pipelines, with bit n set for CurrentCC
        /// n. In aggregated mode it comes only from the CalcEngineList of the first pipeline whose
        /// engine is master; otherwise every pipeline's engine contributes. Engines on carriers 0
        /// and 2 give 1 | 4 = 5.
        /// </summary>
        public int CalculatedCCs
        {
            get
            {
                var mask = 0;

                if (IsAcqInAggregatedBW)
                {
                    foreach (var pipeline in _pipelineManager.Pipelines)
                    {
                        if (pipeline.CalcEngine != null && pipeline.CalcEngine.IsMaster)
                        {
                            foreach (var ce in pipeline.CalcEngine.CalcEngineList)
                            {
                                mask |= (int)Math.Pow(2, ce.CurrentCC);
                            }
                            break;
                        }
                    }
                }
                else
                {
                    foreach (var pipeline in _pipelineManager.Pipelines)
                    {
                        if (pipeline.CalcEngine != null)
                        {
                            mask |= (int)Math.Pow(2, pipeline.CalcEngine.CurrentCC);
                        }
                    }
                }

                return mask;
            }
        }

        /// <summary>
        /// Callback type invoked by OnPipelineComplete with the carrier index. It runs on the
        /// pipeline's worker task, not on m_Thread.
        /// </summary>
        public delegate void TraceUpdateOnChanged(int ccIndex);

        private Dictionary<MsrBopConfiguration, Hashtable> _bebopReferenceTable;

        /// <summary>
        /// The first access blocks until InitializeBebopReferenceInputs has finished, then disposes
        /// and drops the task so later reads return at once. If the fill threw, Wait rethrows it
        /// wrapped in an AggregateException and the task is kept. Returns null before Initialize
        /// has run.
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

        public TraceUpdateOnChanged DoTraceUpdateOnChanged; // to trace updates after last recomputation

        /// <summary>
        /// Stored in m_Variables under the key registered in ConstructVariables. Initialize passes
        /// it to every pipeline's handler and the background fill reads it, so it has to be set
        /// before Initialize is called.
        /// </summary>
        public IBebopServer BebopServer
        {
            get { return (IBebopServer) m_Variables["BebopServer"].Value; }
            set { m_Variables["BebopServer"].Value = value; }
        }

        /// <summary>
        /// Adds the BebopServer slot that the property reads and writes; the slot holds null until
        /// it is assigned.
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();
            m_Variables.Add("BebopServer", null);
        }

        /// <summary>
        /// Enabling or disabling first propagates to every pipeline's handler, then prepares or
        /// releases resources under a lock on this object. Disabling therefore clears allocated
        /// segments, the engine and config lists, the init slots and any diagnostic trace.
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
                foreach (var pipeline in _pipelineManager.Pipelines)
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
        /// Turning tracing on creates an empty queue, and turning it off discards the queue with
        /// every recorded event; assigning the current value again leaves the queue untouched.
        /// </summary>
        public bool DiagTraceEnabled
        {
            get
            {
                return this._diagTraceInfoQueue != null;
            }
            set
            {
                var enabled = this.DiagTraceEnabled;
                if (value != enabled)
                {
                    if (value)
                    {
                        this._diagTraceInfoQueue = new Queue<DiagTraceInfo>();
                    }
                    else
                    {
                        this._diagTraceInfoQueue = null;
                    }
                }
            }
        }

        public bool IsAcqInAggregatedBW { get; set; }

        /// <summary>
        /// Sets float data, gives each pipeline its own handler bound to BebopServer and subscribes
        /// the stored completion delegate, then builds the reference table with one null entry per
        /// MsrBopConfiguration value. All keys exist before the background task starts, so the task
        /// only replaces values and never adds keys.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);

            this.DataFormat = PhysicsEnums.DataFormat.Float;

            var pipelines = this._pipelineManager.Pipelines;
            this._pipelineCompleteEventHandler = this.OnPipelineComplete;
            for (var i = 0; i < pipelines.Length; i++)
            {
                pipelines[i].BebopHandler = new LteBebopHandler(BebopServer);
                pipelines[i].BebopHandler.Initialize(null);
                pipelines[i].Complete += this._pipelineCompleteEventHandler;
            }

            var bopConfigurations = Enum.GetValues(typeof(MsrBopConfiguration));
            _bebopReferenceTable = new Dictionary<MsrBopConfiguration, Hashtable>(bopConfigurations.Length);
            foreach (MsrBopConfiguration bopConfig in bopConfigurations)
            {
                _bebopReferenceTable.Add(bopConfig, null);
            }

            _initTask = new Task(InitializeBebopReferenceInputs);
            _initTask.Start();
        }

        /// <summary>
        /// Runs on the background task. For each bop configuration it switches the server into that
        /// configuration and reads its parameter data into a fresh Hashtable. The interface
        /// obtained from BebopServer is released in finally, even when a configuration fails
        /// partway through.
        /// </summary>
        private void InitializeBebopReferenceInputs()
        {
            var bebopServer = BebopServer.GetInterface();

            try
            {
                // The keys are copied to an array first, because assigning through the indexer
                // while enumerating the dictionary's key collection would invalidate that
                // enumeration.
                var configurations = _bebopReferenceTable.Keys.ToArray();
                foreach (var configuration in configurations)
                {
                    MsrBebopHandler.SetBopConfiguration(bebopServer, configuration, 1);
                    var dataTable = new Hashtable();
                    bebopServer.getParameterData(dataTable, true);
                    _bebopReferenceTable[configuration] = dataTable;
                }
            }
            finally
            {
                if (bebopServer != null)
                {
                    BebopServer.ReleaseInterface(bebopServer);
                }
            }
        }

        public override void PrepareResources()
        {
            base.PrepareResources();
        }

        /// <summary>
        /// Releases the FFT resources of each engine in BebopCalcEnginePool, so that array must be
        /// assigned before this runs. It then clears float segments, the config and engine lists,
        /// and the init slots, and drops the diagnostic queue, which turns tracing off.
        /// </summary>
        public override void ReleaseResources()
        {
            foreach (var ce in this.BebopCalcEnginePool)
            {
                ce.FftConductor.ReleaseResources();
            }
            this.GetArrayManager<float>().ClearSegments();

            AcqConfigs.Clear();
            CalcEngines.Clear();
            for (var i = 0; i < _pipelineCount; ++i)
            {
                InitCalcEngines[i] = null;
            }

            _diagTraceInfoQueue = null;

            base.ReleaseResources();
        }

        /// <summary>
        /// Detaches the handler from the pool engine at index i; the only bounds check is the
        /// array's own.
        /// </summary>
        public void Clear(int i)
        {
            BebopCalcEnginePool[i].BebopHandler = null;
        }

        /// <summary>
        /// For each pipeline: disables and disposes its handler, unsubscribes the stored completion
        /// delegate, and nulls the slot. The manager is dropped even when disposing is false, and
        /// _disposed turns repeated calls into no-ops.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed) return;
            if (disposing && _pipelineManager != null)
            {
                var pipelines = _pipelineManager.Pipelines;
                if (pipelines != null)
                {
                    for (var i = 0; i < pipelines.Length; i++)
                    {
                        if (pipelines[i] != null)
                        {
                            if (pipelines[i].BebopHandler != null)
                            {
                                pipelines[i].BebopHandler.Enabled = false;
                                pipelines[i].BebopHandler.Dispose();
                                pipelines[i].BebopHandler = null;
                            }
                            pipelines[i].Complete -= this._pipelineCompleteEventHandler;
                            pipelines[i] = null;
                        }
                    }
                }
            }
            _pipelineManager = null;

            base.Dispose(disposing);
            _disposed = true;
        }

        /// <summary>
        /// Computes the expected post-process count and the init engine count before ExecuteTask
        /// runs. In aggregated mode the count is the master's RunNumber, taken from the last master
        /// if several exist; otherwise it is the sum of all RunNumbers, for example 2 + 1 + 3 = 6.
        /// </summary>
        protected override void SetupTask()
        {
            base.SetupTask();

            _postProcessNumber = 0;
            if (IsAcqInAggregatedBW)
            {
                // first pass to find the real CA master
                foreach (BebopCalcEngineLteAdv ce in CalcEngines)
                {
                    if (ce.IsMaster)
                        _postProcessNumber = ce.RunNumber; // as master, RunNumber should be num acq per set
                }
            }
            else
            {
                foreach (BebopCalcEngineLteAdv ce in CalcEngines)
                {
                    _postProcessNumber += ce.RunNumber;
                }
            }

            _initCalcEngineNumber = 0;
            for (var i = 0; i < InitCalcEngines.Length; ++i)
            {
                if (InitCalcEngines[i] != null)
                    ++_initCalcEngineNumber;
            }
        }
        /// <summary>
        /// Aborts every pipeline's engine first and only then waits for each one, so the aborts
        /// proceed concurrently instead of one engine at a time. AbortProcess is then signalled
        /// onto m_Thread.
        /// </summary>
        protected override void AbortTask()
        {
            base.AbortTask();
            var pipelines = _pipelineManager.Pipelines;
            for (var i = 0; i < pipelines.Length; ++i)
            {
                pipelines[i].Abort();
            }
            for (var i = 0; i < pipelines.Length; ++i)
            {
                pipelines[i].WaitForCompletion();
            }
            m_Thread.SignalEvent(AbortProcessLabel);
        }

        /// <summary>
        /// Marks every pipeline free again. After an abort, OnPipelineComplete signals nothing and
        /// PostProcessDone returns early, so neither of them releases pipelines.
        /// </summary>
        private void AbortProcess()
        {
            for (var i = 0; i < _pipelineCount; ++i) // release any pipelines that finished before pipeline abortion
            {
                _pipelineManager.ReleasePipeline(i);
            }
        }

        /// <summary>
        /// With no configs or no engines, the task completes immediately. Otherwise it resets
        /// counters, run counts and engine flags, allocates buffers, starts each init engine as an
        /// init-only run on its own pipeline, and starts the first acquisition, which can overlap
        /// those init runs.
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
            // Starting below zero absorbs the completions of the init-only runs; see
            // _postProcessCompleteCount.
            _postProcessCompleteCount = -_initCalcEngineNumber;
            _postProcessPending = false;

            _previousAcqConfig = null;
            _reuseGroupStartIndex = -1;

            foreach (var cfg in AcqConfigs)
            {
                cfg.RunCount = 0;
            }

            foreach (var ce in CalcEngines)
            {
                ce.RunCount = 0;
                ce.Reset();
                ce.InRecomputation = false;
                // IsNBIoTCarriers is indexed by CalcEngineID, so it needs an entry for every
                // engine.
                ce.IsCurrentNBIoT = IsNBIoTCarriers[ce.CalcEngineID];
            }

            DoAllocateArraySegments();

            var pipelines = _pipelineManager.Pipelines;
            // Pipeline i runs InitCalcEngines[i] when that slot is set. An engine with more than
            // one run is cloned and gets PipelineID -1, so its later runs can take any free
            // pipeline; a single-run engine is pinned to pipeline i.
            for (var i = 0; i < _pipelineCount; ++i)
            {
                // ForceInitialization runs on every pipeline's handler, including pipelines that
                // have no init engine.
                pipelines[i].BebopHandler.ForceInitialization();

                var ce = InitCalcEngines[i];
                if (ce != null)
                {
                    // GetPipeline also marks the pipeline busy; PostProcessDone releases it when
                    // the init run finishes.
                    var pipeline = _pipelineManager.GetPipeline(i);
                    AssertUtil.DebugAssert(GetType().Name, pipeline != null, "pipeline is null.", "", null);
                    if (ce.RunNumber > 1)
                    {
                        ce.PipelineID = -1;
                        pipeline.CalcEngineOriginal = ce;
                        pipeline.CalcEngine = ce.Clone() as BebopCalcEngineLteAdv;
                    }
                    else
                    {
                        ce.PipelineID = i;
                        pipeline.CalcEngineOriginal = null;
                        pipeline.CalcEngine = ce;
                    }

                    // InitOnly stays true until Pipeline.ExecuteTask clears it after raising
                    // Complete, so OnPipelineComplete can tell init runs apart from real ones.
                    pipeline.CalcEngine.InitOnly = true;

                    WriteDiagTrace(pipeline.ID, true);
                    pipeline.StartExecution();
                }
            }

            StartAcquisition();
        }

        /// <summary>
        /// Reruns one carrier synchronously on the calling thread from already captured data,
        /// because Pipeline.StartRecomputation calls the engine directly instead of starting a
        /// task. Does nothing when RecomputeCCNumber is not a valid single-carrier mask.
        /// </summary>
        public void StartRecomputation(RecomputationType rt = RecomputationType.Update)
        {
            if (RecomputeCCNumber != 0)
            {
                int ccIndex = RecomputationCCIndex;

                // Result buffers are reallocated for Update, Fetch and BebopFetch, and for Bebop
                // only in aggregated mode; Delay never reallocates here.
                if (rt == RecomputationType.Update ||
                    rt == RecomputationType.Fetch ||
                    rt == RecomputationType.BebopFetch ||
                    (rt == RecomputationType.Bebop && IsAcqInAggregatedBW))
                {
                    DoAllocateResultArraySegments(false /*re-run*/);
                }

                Pipeline pipline = null;
                if (IsAcqInAggregatedBW)
                {
                    pipline = _pipelineManager.Pipelines[0];    // there is always only one CA aggregation engine in CalcEngines (whether it get recomputed or not!).
                }
                else
                {
                    // Reuses the pipeline that already holds this carrier's engine, so that
                    // engine's state stays in place. When no pipeline holds it, pipeline 0 is
                    // loaded with CalcEngines[ccIndex], which relies on CalcEngines being ordered
                    // by carrier index.
                    foreach (var p in _pipelineManager.Pipelines)
                    {
                        if (p.CalcEngine.CurrentCC == ccIndex)
                        {
                            pipline = p;
                            break;
                        }
                    }
                }

                if (pipline == null)
                {
                    pipline = _pipelineManager.Pipelines[0];
                    pipline.SetCalcEngine(CalcEngines[ccIndex]);
                }

                pipline.CalcEngine.Setup(m_IQAcqHandler);
                // A true argument runs the engine's full Execute; false runs only
                // ExecuteFetchBebop.
                if (rt == RecomputationType.Bebop || rt == RecomputationType.BebopFetch)
                    pipline.StartRecomputation(true /*with go to bebop*/);
                else
                    pipline.StartRecomputation(false /*just fetch data*/);

                // done if no individual CC tailor-made recomputation pipelines are needed,
                // otherwise just fetch the rest individual CC's data and post-processing
                if (IsAcqInAggregatedBW)
                    return;

                // For every other carrier, a pipeline that already holds it is only asked to
                // fetch. Otherwise that carrier's engine replaces whatever pipeline 0 held and is
                // set up and fully executed there. The local named found is true exactly when no
                // pipeline matched.
                pipline = null;
                foreach (var ce in CalcEngines)
                {
                    if (ce.CurrentCC != ccIndex)
                    {
                        bool found = true;
                        foreach (var p in _pipelineManager.Pipelines)
                        {
                            if (p.CalcEngine.CurrentCC == ce.CurrentCC)
                            {
                                pipline = p;
                                found = false;
                                break;
                            }
                        }
                        if (found)
                        {
                            pipline = _pipelineManager.Pipelines[0];
                            pipline.SetCalcEngine(ce);
                            pipline.CalcEngine.Setup(m_IQAcqHandler);
                            pipline.StartRecomputation(true /*with go to bebop*/);
                        }
                        else
                        {
                            pipline.StartRecomputation(false /*just fetch data*/);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears and rebuilds all array segments for a new run. KeepAlive on the raw time vectors
        /// and pipeline buffers is turned off before ClearSegments and turned back on at the end,
        /// bracketing the clear. Pipeline buffers are allocated only while their MaxLength is 0;
        /// afterwards they are only resized to zero.
        /// </summary>
        private void DoAllocateArraySegments()
        {
            foreach (var ce in CalcEngines)
            {
                if (ce.RawMainTimeV != null)
                    ce.RawMainTimeV.KeepAlive = false;
            }

            var pipelines = _pipelineManager.Pipelines;
            for (var i = 0; i < pipelines.Length; ++i)
            {
                if (pipelines[i].Buffer != null)
                    pipelines[i].Buffer.KeepAlive = false;
            }
            this.GetArrayManager<float>().ClearSegments();
            this.GetArrayManager<double>().ClearSegments();

            // The capacity follows the current mode, but a buffer that is already allocated keeps
            // its earlier size.
            var maxCapacity = (!IsAcqInAggregatedBW) ? SampleNumberMax : SampleNumberMaxAggregated;

            for (var i = 0; i < pipelines.Length; ++i)
            {
                if (pipelines[i].Buffer == null)
                    pipelines[i].Buffer = new ArraySegmentEx<float>();
                if (pipelines[i].Buffer.MaxLength == 0)
                    AllocSegment(pipelines[i].Buffer, 2 * maxCapacity);
                pipelines[i].Buffer.Resize(0);
                pipelines[i].Buffer.KeepAlive = true;
                // Pipelines without an engine yet get the buffer later through SetCalcEngine.
                if (pipelines[i].CalcEngine != null)
                    pipelines[i].CalcEngine.Data = pipelines[i].Buffer;
            }

            // By allocate in-band emission vectors in advance, we can reuse all allocated big vector during recomputation!
            EstimateCAInbandEmissionV(); // set _totalNumRBs so we can allocate an array for in-band emission in next function call

            DoAllocateResultArraySegments();

            foreach (var ce in CalcEngines)
            {
                if (ce.RawMainTimeV != null)
                    ce.RawMainTimeV.KeepAlive = true;
            }
        }

        /// <summary>
        /// Estimates how many resource blocks an in-band emission vector spanning all carriers
        /// needs. Carriers are sorted by frequency; each contributes its RB count, and the gap
        /// between each adjacent pair adds whole gap RBs. The result goes to _totalNumRBs, which
        /// changes only when there are at least two carriers.
        /// </summary>
        private void EstimateCAInbandEmissionV()
        {
            var numCC = CalcEngines.Count;
            double[] carrierFreqOffset = new double[numCC], carrierFreqCenter = new double[numCC], carrierFreq = new double[numCC];
            var numRBs = new int[numCC];
            // Sort permutation with five entries, covering at most five carriers.
            var inputIdx = new int[] { 0, 1, 2, 3, 4 };
            var txChannelBw_MHz = 0;

            // Extract carrier frequency offsets and center frequencies
            for (int carrierIndex = 0; carrierIndex < numCC; ++carrierIndex)
            {
                var ce = CalcEngines[carrierIndex];
                var data = ce.ParameterData;
                carrierFreqOffset[carrierIndex] = (double)data["lteCarrierFreqOffset"];
                carrierFreqCenter[carrierIndex] = ce.IsCurrentNBIoT ? 0 : (double)data["lteCarrierFreqCenter"]; // NBIoT LTECCFreq is 0
                carrierFreq[carrierIndex] = carrierFreqOffset[carrierIndex] + carrierFreqCenter[carrierIndex];
                // Maps the transmission bandwidth code to an RB count: 1→6, 2→15, 3→25, 4→50,
                // 5→75, 6→100. NB-IoT carriers use code 1, and any other code leaves the count at
                // 0.
                txChannelBw_MHz = ce.IsCurrentNBIoT ? 1 : (int)data["lteTransmissionBW"];
                switch (txChannelBw_MHz)
                {
                    case 1: numRBs[carrierIndex] = 6; break;
                    case 2: numRBs[carrierIndex] = 15; break;
                    case 3: numRBs[carrierIndex] = 25; break;
                    case 4: numRBs[carrierIndex] = 50; break;
                    case 5: numRBs[carrierIndex] = 75; break;
                    case 6: numRBs[carrierIndex] = 100; break;
                }
            }

            // Sort carriers in increasing order
            for (int i = 1; i < numCC; i++)
            {
                for (int j = i; j > 0 && carrierFreq[inputIdx[j]] < carrierFreq[inputIdx[j - 1]]; j--)
                {
                    exchange(inputIdx, j, j - 1);
                }
            }

            double RBW = 180000; // resource block bandwidth in Hz
            int sumLen = 0;

            // Misalignment only occurs if we are between the carriers
            for (int carrierIndex = 0; carrierIndex < numCC; ++carrierIndex)
            {
                if (carrierIndex != 0)
                {
                    int carrierIndexLower = inputIdx[carrierIndex - 1];
                    int carrierIndexHigher = inputIdx[carrierIndex];
                    double fCenterLower, fOffsetLower, fOffsetHigher;
                    int numRBsLower, numRBsHigher;
                    fCenterLower = carrierFreqCenter[carrierIndexLower];
                    fOffsetLower = carrierFreqOffset[carrierIndexLower];
                    fOffsetHigher = carrierFreqOffset[carrierIndexHigher];
                    numRBsLower = numRBs[carrierIndexLower];
                    numRBsHigher = numRBs[carrierIndexHigher];
                    // Both carriers are placed at the lower carrier's center plus their own
                    // offset, spanning half their RB width on each side.
                    double lowerCarrierStart = fCenterLower + fOffsetLower - numRBsLower * RBW / 2;
                    double lowerCarrierEnd = fCenterLower + fOffsetLower + numRBsLower * RBW / 2;
                    double higherCarrierStart = fCenterLower + fOffsetHigher - numRBsHigher * RBW / 2;
                    double higherCarrierEnd = fCenterLower + fOffsetHigher + numRBsHigher * RBW / 2;
                    // Gap in RBs. For two 100-RB carriers with offsets 0 and 19.8 MHz, the lower
                    // ends at 9 MHz and the higher starts at 10.8 MHz, giving a gap of 10 RBs.
                    double misalignment = (higherCarrierStart - lowerCarrierEnd) / RBW;

                    // Truncation followed by round-up above 0.01, so 2.5 becomes 3 and 2.005 stays
                    // 2. Negative gaps (overlap) truncate toward zero and are clamped to 0, so
                    // -3.2 gives 0.
                    int numMisAlignedRBs = (int)misalignment;
                    if (misalignment - numMisAlignedRBs > 0.01) // ignore tiny leaking
                        ++numMisAlignedRBs; // round up
                    if (numMisAlignedRBs < 0)
                    {
                        // allow overlapping between two adjacent carriers
                        numMisAlignedRBs = 0;
                    }

                    // The first pair adds both carriers and later pairs add only the upper one;
                    // the example above gives 100 + 100 + 10 = 210.
                    if (carrierIndex == 1) // for the very first carrier in the list
                        sumLen += numRBsLower + numRBsHigher + numMisAlignedRBs;
                    else
                        sumLen += numRBsHigher + numMisAlignedRBs;

                    _totalNumRBs = sumLen;
                }
            }
        }

        /// <summary>
        /// Swaps two entries; the insertion sort uses it.
        /// </summary>
        public static void exchange(int[] data, int m, int n)
        {
            int tmp = data[m];
            data[m] = data[n];
            data[n] = tmp;
        }

        /// <summary>
        /// Under the shared data lock, asks every engine to allocate result buffers for the current
        /// mode, limits and _totalNumRBs. During recomputation the old float segments are dropped
        /// first and the last argument turns channel-type computation off. init is passed through
        /// unchanged.
        /// </summary>
        private void DoAllocateResultArraySegments(bool init = true)
        {
            lock (Keysight.SA.Data.DataObject.SyncRoot)
            {
                // Remove old segments to clear up space since old result could not be further used.
                if (InRecomputation)
                    this.GetArrayManager<float>().ClearSegments();

                foreach (var ce in CalcEngines)
                {
                    ce.AllocationResultBuffer(this.ArrayManagerObserver, IsAcqInAggregatedBW, 
                        SampleNumberMax, SampleNumberMaxAggregated, _totalNumRBs, init, !InRecomputation /* no computing channel type when recomputing */);
                }
            }
        }

        /// <summary>
        /// Hands the latest acquisition to a calculation engine, and returns early when aborted or
        /// when every engine is done. If no pipeline is free, it sets _postProcessPending and
        /// returns without starting another acquisition; PostProcessDone calls it again once a
        /// pipeline is released.
        /// </summary>
        protected override void ExecutePostAcqProcess()
        {
            if (m_Aborted) return;
            if (_calcEngineCount >= CalcEngines.Count) return;

            WriteDiagTrace(-1, false);

            // Do post-acq-process serially, since the post-acq-process of Bebop engines themselves are also multi-threaded.
            BebopCalcEngineLteAdv ce = null;
            Pipeline pipeline;

            // In aggregated mode one master engine processes every acquisition. _calcEngineCount
            // is not advanced on this path, so further acquisitions stop only when
            // StartAcquisition runs out of configs.
            if (IsAcqInAggregatedBW)
            {
                foreach (BebopCalcEngineLteAdv ceTmp in CalcEngines)
                {
                    if (ceTmp.IsMaster)
                        ce = ceTmp;
                }
                if (ce != null)
                {
                    // reserve a pipeline
                    pipeline = _pipelineManager.GetPipeline(ce.PipelineID);
                    if (pipeline == null)
                    {
                        _postProcessPending = true;
                        return;
                    }

                    // RunCount is incremented only after a pipeline is secured, so a pending retry
                    // does not count the same acquisition twice.
                    ce.RunCount++;

                    StartPostProcess(pipeline, ce, m_IQAcqHandler);
                    // The next capture starts right after work is handed to a pipeline, so
                    // acquisition overlaps computation.
                    StartAcquisition();

                    _postProcessPending = false;

                    return;
                }
            }
            else
            {
                if (_calcEngineCount >= CalcEngines.Count) return;

                // Engines are served in list order, and each gets RunNumber consecutive
                // acquisitions. With A (RunNumber 2) and then B (1), the order is A, A, B and
                // _calcEngineCount goes 0, 1, 2.
                ce = CalcEngines[_calcEngineCount];

                // Try to reserve a pipeline
                pipeline = _pipelineManager.GetPipeline(ce.PipelineID);
                if (pipeline == null)
                {
                    _postProcessPending = true;
                    return;
                }

                ce.RunCount++;

                // Check if reuse is enabled for current calc engine instance and update counters
                if (_reuseGroupStartIndex >= 0)
                {
                    if (ce.RunCount >= ce.RunNumber)
                    {
                        _reuseGroupStartIndex = -1;
                        ++_calcEngineCount;
                    }
                    else
                    {
                        _calcEngineCount = _reuseGroupStartIndex;
                    }
                }
                else if (ce.RunCount >= ce.RunNumber)
                {
                    ++_calcEngineCount;
                }

                StartPostProcess(pipeline, ce, m_IQAcqHandler);
                StartAcquisition();

                _postProcessPending = false;
            }
        }

        /// <summary>
        /// Runs on the pipeline's worker task. For non-init runs whose AverageCount is at most
        /// AverageNumber - 1 (counts up to 9 when averaging 10), it calls the trace update
        /// callback. It then passes the pipeline and carrier index to PostProcessDone on m_Thread.
        /// Nothing is signalled after an abort.
        /// </summary>
        private void OnPipelineComplete(object sender, EventArgs e)
        {
            if (!m_Aborted)
            {
                var pipeline = (Pipeline)sender;
                var calcEngine = pipeline.CalcEngine;

                var index = calcEngine.CurrentCC;
                var initOnly = calcEngine.InitOnly;
                var inAveraging = (calcEngine.AverageCount <= calcEngine.AverageNumber - 1);
                if (!initOnly && DoTraceUpdateOnChanged != null)
                {
                    if (inAveraging == true)
                    {
                        DoTraceUpdateOnChanged.Invoke(index);
                    }
                }

                var completeArgs = new Tuple<object, int>(sender, index);
                m_Thread.SignalEvent(PostProcessDoneLabel, completeArgs);
            }
        }

        /// <summary>
        /// Runs on m_Thread. Logs any engine exception, waits for the pipeline task, releases the
        /// pipeline, retries a pending post-process, and then counts this completion. Completed
        /// fires when the count reaches _postProcessNumber; positive counts below that report
        /// progress, so 1 of 4 gives 25%.
        /// </summary>
        private void PostProcessDone(object PostProcessDoneArgs)
        {
            if (m_Aborted) return;

            var completeArgs = (Tuple<object, int>)PostProcessDoneArgs;

            var pipeline = completeArgs.Item1 as Pipeline;
            var index = completeArgs.Item2;

            WriteDiagTrace(pipeline.ID, false);

            if (pipeline.Error != null)
            {
                MessageLogger.Instance.PublishException("LteAdvEvmMac.PostProcessDone", pipeline.Error);
            }
            // Complete is raised from inside the task, so the task can still be running at this
            // point; waiting here lets StartExecution dispose it safely on the next start.
            pipeline.WaitForCompletion();
            _pipelineManager.ReleasePipeline(pipeline.ID);

            // The retry comes after the release so that the pending acquisition can take the freed
            // pipeline.
            if (_postProcessPending)
                ExecutePostAcqProcess();

            ++_postProcessCompleteCount;
            // Init-only completions only bring the count up from negative to zero and never report
            // progress.
            if (_postProcessCompleteCount == _postProcessNumber) // reaches post-process completion
            {
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
            else if (_postProcessCompleteCount > 0) // skip reporting progress from initial alignment
            {
                this.ProgressPercentage = _postProcessCompleteCount / (double)_postProcessNumber * 100.0;
                // Add a property to indicate which CC it is, then the LTEAdv measurement can know
                EventHelper.SafeInvokeEvent(ProgressChanged, this, new ProgressChangedEventArgs(index));
            }
        }

        /// <summary>
        /// Loads the engine into the pipeline and starts it on a new task. A multi-run engine gets
        /// a clone, reused while the same original stays on this pipeline, with the original's
        /// RunCount copied over; this keeps runs on different pipelines from sharing one instance.
        /// A single-run engine is used directly.
        /// </summary>
        private void StartPostProcess(Pipeline pipeline, BebopCalcEngineLteAdv ce, IMacEngine handler)
        {
            if (ce.RunNumber > 1)
            {
                if (pipeline.CalcEngineOriginal != ce)
                {
                    pipeline.CalcEngineOriginal = ce;
                    pipeline.CalcEngine = ce.Clone() as BebopCalcEngineLteAdv;
                }

                pipeline.CalcEngine.RunCount = ce.RunCount;
            }
            else
            {
                pipeline.CalcEngineOriginal = null;
                pipeline.CalcEngine = ce;
            }

            pipeline.CalcEngine.Setup(handler);

            WriteDiagTrace(pipeline.ID, true);
            pipeline.StartExecution();
        }

        /// <summary>
        /// Starts one acquisition from the current config and counts its run, moving to the next
        /// config after RunNumber runs. The IQ handler is applied and set up only when the config
        /// object changes: with X (RunNumber 2) and then Y, X is applied, X is reused without
        /// setup, and Y is applied. Does nothing once all configs are used.
        /// </summary>
        private void StartAcquisition()
        {
            if (_acqConfigCount < AcqConfigs.Count)
            {
                var cfg = AcqConfigs[_acqConfigCount];
                cfg.RunCount++;
                if (cfg.RunCount >= cfg.RunNumber)
                {
                    ++_acqConfigCount;
                }

                if (_previousAcqConfig != cfg)
                {
                    cfg.Apply(m_IQAcqHandler);
                    m_IQAcqHandler.Setup();
                    _previousAcqConfig = cfg;
                }

                WriteDiagTrace(-1, true);
                m_IQAcqHandler.Execute();
            }
        }

        // not thread safe
        public Hashtable GetThreadData(int pipelineIndex)
        {
            // Returns null for an index outside 0 to _pipelineCount - 1.
            if (pipelineIndex >= 0 && pipelineIndex < _pipelineCount)
                return _pipelineManager.Pipelines[pipelineIndex].ThreadData;
            return null;
        }

        // not thread safe
        public IList<Hashtable> GetThreadDataList(int pipelineIndex)
        {
            if (pipelineIndex >= 0 && pipelineIndex < _pipelineCount)
                return _pipelineManager.Pipelines[pipelineIndex].ThreadDataList;
            return null;
        }

        /// <summary>
        /// Returns the actual sample rate and IF bandwidth for a config; a sample interval of 0.1
        /// µs gives 10 MHz. A cached result is returned only when
        /// IoUtils.HwRxCFreqAndPwrRangeSettable returns true; otherwise the handler is configured
        /// again and the cache entry overwritten. Applying the config leaves it on m_IQAcqHandler
        /// afterwards.
        /// </summary>
        public RealAcqSetting GetRealSetting(IQAcqConfigWithAtten iqAcqConfig)
        {
            var key = GetSamplingFrequencyCacheKey(iqAcqConfig);
            if (_samplingFreqCache.ContainsKey(key) && Agilent.SA.Utils.IoUtils.HwRxCFreqAndPwrRangeSettable())
            {
                return _samplingFreqCache[key];
            }

            SetPhysicsIOParams();
            base.SetupParameterForIqAcqHandler();

            iqAcqConfig.Apply(m_IQAcqHandler);
            m_IQAcqHandler.Setup();
            m_IQAcqHandler.PreviewSettings();

            var actualSampleRate = 1.0 / m_IQAcqHandler.SampleInterval;
            var actualIfBandwidth = m_IQAcqHandler.ActualIFBw;

            var value = new RealAcqSetting()
            {
                ActualSamplingFrequency = actualSampleRate,
                ActualIFBW = actualIfBandwidth
            };

            _samplingFreqCache[key] = value;
            return value;
        }

        /// <summary>
        /// Joins the IF type auto flag, arbitrary sample rate, IF bandwidth, video decimation and
        /// its mode, and the data source location type with ':', so configs that agree in these
        /// fields share one cache entry.
        /// </summary>
        private string GetSamplingFrequencyCacheKey(IQAcqConfigWithAtten iqAcqConfig)
        {
            var builder = new StringBuilder();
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
            builder.Append(this.DataSourceLocationType);
            return builder.ToString();
        }

        /// <summary>
        /// Returns the vector's Data only when it already is a T, with no conversion; null input,
        /// non-vector input or a Data of another type give defValue.
        /// </summary>
        public T ConvertManagedVectorToArray<T>(object o, T defValue)
        {
            var mv = o as Bebop.ManagedVector;
            if (mv != null && mv.Data != null && mv.Data is T)
                return (T)(object)mv.Data;
            return defValue;
        }

        #region [ Debugging support ]

        /// <summary>
        /// Calls to these methods are kept only in builds that define DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        private static void VerifyThread()
        {
        }

        [Conditional("DEBUG")]
        private void VerifyEngineSettings()
        {
            var total = 0;
            foreach (var iqAcqCfg in AcqConfigs)
            {
                total += iqAcqCfg.RunNumber;
            }

            var calcEngineMasterExists = false;
            var totalSub = 0;
            foreach (var ce in CalcEngines)
            {
                if (!ce.AcqInAggregatedBW)
                {
                    totalSub += ce.RunNumber;
                }
                else
                {
                    calcEngineMasterExists = true;
                }
            }

        }

        /// <summary>
        /// Writes the message to the trace listeners together with the native thread id, in decimal
        /// and in hex, and the managed thread name or "&lt;unnamed&gt;".
        /// </summary>
        public static void DebugPrint(string msg)
        {
            var thread = Thread.CurrentThread;
            var threadId = GetCurrentThreadId();
            var threadName = string.IsNullOrEmpty(thread.Name) ? "<unnamed>" : thread.Name;
            Trace.WriteLine(string.Format("Thread: {0}[0x{0:X}, {1}] {2}", threadId, threadName, msg));
        }

        #endregion

        #region [ Cyclical Test Support (internal) ]

        /// <summary>
        /// One worker slot. It owns a reusable sample buffer, a handler, per-thread hashtables and
        /// the engine it runs on a Task. Complete is raised from that task when the engine finishes
        /// or throws.
        /// </summary>
        public class Pipeline
        {
            private BebopCalcEngineLteAdv _bebopCalcEngineLteAdv;
            private Task _task;

            public int ID { get; private set; }
            public BebopCalcEngineLteAdv CalcEngineOriginal { get; set; }
            public ArraySegmentEx<float> Buffer { get; set; }
            internal LteBebopHandler BebopHandler { get; set; }

            public BebopCalcEngineLteAdv CalcEngine
            {
                get
                {
                    return _bebopCalcEngineLteAdv;
                }
                set
                {
                    SetCalcEngine(value);
                }
            }

            /// <summary>
            /// Reads the bound engine, so an engine must be set first.
            /// </summary>
            protected bool IsBebopCalcEngineNBIoT
            {
                get
                {
                    return CalcEngine.IsCurrentNBIoT;
                }
            }

            /// <summary>
            /// Binds an engine to this pipeline by pointing it at the pipeline's buffer, handler
            /// and thread data, then rebuilds its output table from scratch. The table gets the
            /// scalar results that are always present plus entries for each active trace or table,
            /// seeded with 0.0 doubles, 0 integers, pass/fail flags of 1 and null vectors. The
            /// engine's ParameterData must hold lteLinkDirection as a boxed int.
            /// </summary>
            [Obfuscation(Feature = "controlflow", Exclude = true)]
            public void SetCalcEngine(BebopCalcEngineLteAdv value)
            {
                _bebopCalcEngineLteAdv = value;
                _bebopCalcEngineLteAdv.Data = Buffer;
                _bebopCalcEngineLteAdv.BebopHandler = BebopHandler;
                _bebopCalcEngineLteAdv.ThreadData = ThreadData;
                _bebopCalcEngineLteAdv.ThreadDataList = ThreadDataList;
                _bebopCalcEngineLteAdv.CurrentCC = value.CurrentCC;

                // A link direction of 1 selects the multi-user entry sets further down; any other
                // value selects the alternative set.
                var multiUser = ((int)_bebopCalcEngineLteAdv.ParameterData["lteLinkDirection"]) == 1;

                // Cleared first so that switching engines or trace selections leaves no stale
                // keys, and so that the Adds below do not meet keys left from a previous binding.
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Clear();

                // assign each calc engine its predefined set of list of output item names.
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmFreqErr", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmIQOffset", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmIOffset", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmQOffset", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmSyncCorr", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmCPE", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmSymClkErr", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmIQGainImb", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmIQQuadErr", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmIQTimingSkew", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmEVM", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmEVMPk", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmEVMPkIdx", 0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmEVMSubcarPkIdx", 0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmDataEVM", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmPilotEVM", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lte3gppPxschQpskEVM", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lte3gppPxschQam16EVM", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lte3gppPxschQam64EVM", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lte3gppPxschQam256EVM", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetCpLengthMode", 0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteReportedEvmSymTimeAdj", 0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetCellIdGroup", 0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetCellId", 0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteRSTP", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteOSTP", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteRSRP", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteRSRQ", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteRSSI", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmPreDemodStart", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmPreDemodStartInst", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmPreDemodPts", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePilotPRS", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteSyncType", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePowerInTimeDomain", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("InBandEmissionPassFail", 1);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("InBandEmissionMargin", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("InBandEmissionSlot", 0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("InBandEmissionRB", 0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("SpectralFlatnessPassFail", 1);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("SpectralFlatnessMargin", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("SpectralFlatnessSlot", 0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("SpectralFlatnessSC", 0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("InBandEmissionPassFailForCA", 1);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("InBandEmissionMarginForCA", (double)0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("InBandEmissionSlotForCA", 0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("InBandEmissionRBForCA", 0);
                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("CarrierErrorStatus", ErrorStatusBits.NoError);

                _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePreDemodTimeV", null);
                if (_bebopCalcEngineLteAdv.IsPreDemodSpectrumActive)
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePreDemodSpectrumV", null);
                if (_bebopCalcEngineLteAdv.IsPreDemodSpectrumInstActive)
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePreDemodSpectrumInstV", null);

                // Channel type, measured and reference vectors are named by carrier type; NB-IoT
                // engines get the nbiot variants instead of the lte/fofdm ones.
                if (_bebopCalcEngineLteAdv.IsChanTypeNeeded)
                {
                    if (IsBebopCalcEngineNBIoT)
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("nbiotChanTypeLayer0V", null);
                    else
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteChanTypeLayer0V", null);
                }

                if (_bebopCalcEngineLteAdv.IsAllocationTraceActive)
                {
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("LteChanTypeLayer0VShuffle2D", null);
                }

                if (_bebopCalcEngineLteAdv.IsIqMeasTraceActive || _bebopCalcEngineLteAdv.IsIqMeasTimeTraceActive || _bebopCalcEngineLteAdv.IsIqFreqMeasTraceActive)
                {
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmMeasV", null);
                    if (IsBebopCalcEngineNBIoT)
                    {
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("nbiotMeasIdftLayer0V", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("nbiotMeasLayer0V", null);
                    }
                    else
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteMeasIdftLayer0V", null);
                }

                if (_bebopCalcEngineLteAdv.IsDerotatedIqMeasTraceActive || _bebopCalcEngineLteAdv.IsDerotatedIqMeasTimeTraceActive)
                {
                    if (IsBebopCalcEngineNBIoT)
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("nbiotMeasDeRotIdftLayer0V", null);
                }

                if (_bebopCalcEngineLteAdv.IsIqRefTimeTraceActive || _bebopCalcEngineLteAdv.IsIqRefTraceActive || _bebopCalcEngineLteAdv.IsIqFreqRefTraceActive)
                {
                    if (IsBebopCalcEngineNBIoT)
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("nbiotRefV", null);
                    else
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmRefV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteRefIdftV", null);
                }

                if (_bebopCalcEngineLteAdv.IsDerotatedIqRefTimeTraceActive || _bebopCalcEngineLteAdv.IsDerotatedIqRefTraceActive)
                {
                    if (IsBebopCalcEngineNBIoT)
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("nbiotRefDeRotIdftLayer0V", null);
                }

                if (_bebopCalcEngineLteAdv.IsErrorVectorSpectrumTraceActive || _bebopCalcEngineLteAdv.IsErrorVectorTimeTraceActive)
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmErrVectV", null); // complex form

                if (_bebopCalcEngineLteAdv.IsRmsErrorVectorSpectrumTraceActive)
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmRmsErrVectSpectrumV", null);

                if (_bebopCalcEngineLteAdv.IsRmsErrorVectorTimeTraceActive)
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmRmsErrVectTimeV", null);

                // The derotated state positions are added only when a derotated IQ trace is active
                // as well as the constellation.
                if (_bebopCalcEngineLteAdv.IsConstellationNeeded)
                {
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmStatePosV", null);
                    if (_bebopCalcEngineLteAdv.IsDerotatedIqMeasTraceActive || _bebopCalcEngineLteAdv.IsDerotatedIqMeasTimeTraceActive || _bebopCalcEngineLteAdv.IsDerotatedIqRefTraceActive || _bebopCalcEngineLteAdv.IsDerotatedIqRefTimeTraceActive)
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("nbiotDerotatedStatePosV", null);
                }
                if (_bebopCalcEngineLteAdv.IsFrameSummaryTraceActive)
                {
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePSCHEVM", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePSCHPower", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePSCHNumRb", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteSSCHEVM", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteSSCHPower", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteSSCHNumRb", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePBCHEVM", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePBCHPower", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePBCHNumRb", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePCFICHEVM", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePCFICHPower", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePCFICHNumRb", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePHICHEVM", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePHICHPower", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePHICHNumRb", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePXCCHEVM", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePXCCHPower", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePXCCHNumRb", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePUCCHRSEVM", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePUCCHRSPower", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePUCCHRSNumRb", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePRACHEVM", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePRACHPower", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePRACHNumRb", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteSRSEVM", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteSRSPower", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteSRSNumRb", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePositioningRSEVM", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePositioningRSPower", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePositioningRSNumRb", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteMBSFNRSEVM", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteMBSFNRSPower", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteMBSFNRSNumRb", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePMCHEVM", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePMCHPower", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePMCHNumRb", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePMCHDetectedModType", 0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteCSIRSEVM", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteCSIRSPower", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteCSIRSNumRb", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteInactiveEVM", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteRefPower", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteRSNumRb", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteRSPower", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteEvmPerUserV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteEvmPerUESpecificRSV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteEvmPerUserLayer0V", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePwrPerUESpecificRSV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePowerPerUserLayer0V", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteModFormatPerUserV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteModFormatPerUserLayer0V", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteNumRbPerUserV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteNumRbPerUESpecificRSV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteNumRbPerUserLayer0V", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteMPDCCHEVM", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteMPDCCHRSEVM", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteMPDCCHPower", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteMPDCCHRSPower", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetSIB1BRRepetitionNumPerFrameV", null);
                }
                if (_bebopCalcEngineLteAdv.IsMimoInfoTableActive)
                {
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteReportEvmInDb", false);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteIncludeInactivePaths", false);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetAntennaV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePowerPerAntennaV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteTimingOffsetPerAntennaV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePhaseOffsetPerAntennaV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteFreqOffsetPerAntennaV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteSymClkOffsetPerAntennaV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteRSEvmPerAntennaV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteCpePerAntennaV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteIQGainImbV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteIQQuadErrV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteIQTimingSkewV", null);
                }
                if (_bebopCalcEngineLteAdv.IsMimoEqChFreqRespActive || _bebopCalcEngineLteAdv.IsMimoEqChFreqRespDiffActive || _bebopCalcEngineLteAdv.IsMimoEqImplsRespActive || _bebopCalcEngineLteAdv.IsMimoCTEActive)
                {
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteNumInputChannels", (double)0);
                }
                if (_bebopCalcEngineLteAdv.IsMimoEqChFreqRespActive)
                {
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteChanEstPerAntennaV2D", null);
                }
                if (_bebopCalcEngineLteAdv.IsMimoEqChFreqRespDiffActive)
                {
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteChanEstDiffPerAntennaV2D", null);
                }
                if (_bebopCalcEngineLteAdv.IsMimoEqImplsRespActive)
                {
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteChanEstImpPerAntennaV2D", null);
                }
                if (_bebopCalcEngineLteAdv.IsMimoCTEActive)
                {
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteCpePerAntennaV2D", null);
                }
                if (_bebopCalcEngineLteAdv.IsEqChanFreqRespActive || _bebopCalcEngineLteAdv.IsEqChanFreqRespInstActive || _bebopCalcEngineLteAdv.IsPerSlotEqChanFreqRespActive)
                {
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmEqChanFreqV", null);
                }
                if (_bebopCalcEngineLteAdv.IsEqChanFreqRespDiffActive || _bebopCalcEngineLteAdv.IsEqChanFreqRespDiffInstActive)
                {
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteEqChanFreqDiffV", null);
                }
                if (_bebopCalcEngineLteAdv.IsEqImpulseResponseActive)
                {
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmEqImpV", null);
                }
                if (_bebopCalcEngineLteAdv.IsPerSlotEqChanFreqRespActive)
                {
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteEqFreqPerSlotV2D", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteSpectrumFlatnessTestLimitV", null);
                }
                if (_bebopCalcEngineLteAdv.IsCTEActive)
                {
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmCPEV", null);
                }
                if (_bebopCalcEngineLteAdv.IsFreqErrPerSlotActive)
                {
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteFreqErrPerSlotV", null);
                }
                if (_bebopCalcEngineLteAdv.IsIQOffsetPerSlotActive)
                {
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteIQOffsetPerSlotV", null);
                }
                if (_bebopCalcEngineLteAdv.IsInBandEmissionActive ||
                    _bebopCalcEngineLteAdv.IsDLRbErrorPowerSpectrum1Active || _bebopCalcEngineLteAdv.IsDLRbErrorPowerTime1Active ||
                    _bebopCalcEngineLteAdv.IsULRbErrorPowerSpectrum1Active || _bebopCalcEngineLteAdv.IsULRbErrorPowerTime1Active ||
                    _bebopCalcEngineLteAdv.IsDLRbErrorMagSpectrum1Active || _bebopCalcEngineLteAdv.IsULRbErrorMagSpectrum1Active ||
                    _bebopCalcEngineLteAdv.IsDLRbErrorMagTime1Active || _bebopCalcEngineLteAdv.IsULRbErrorMagTime1Active)
                { // we can reuse the bebop common routines to simplify in-band emissions and spectrum flatness computation
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("fofdmNormFactor", null);
                }

                if (_bebopCalcEngineLteAdv.IsInBandEmissionActive ||
                    _bebopCalcEngineLteAdv.IsDLRbErrorPowerSpectrum1Active || _bebopCalcEngineLteAdv.IsDLRbErrorPowerTime1Active ||
                    _bebopCalcEngineLteAdv.IsULRbErrorPowerSpectrum1Active || _bebopCalcEngineLteAdv.IsULRbErrorPowerTime1Active)
                {
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePwrPerRBLayer0V", null);
                }
                if (_bebopCalcEngineLteAdv.IsInBandEmissionActive)
                {
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteInbandEmissionsTestLimitPerRBLayer0V", null);
                }

                if (_bebopCalcEngineLteAdv.IsDLRbErrorMagSpectrum1Active || _bebopCalcEngineLteAdv.IsULRbErrorMagSpectrum1Active ||
                    _bebopCalcEngineLteAdv.IsDLRbErrorMagTime1Active || _bebopCalcEngineLteAdv.IsULRbErrorMagTime1Active)
                {
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteEvmPerRBLayer0V", null);
                }

                if (_bebopCalcEngineLteAdv.IsDlDecodeInfoTableActive)
                {
                    // Both decode tables add lteNumDecodedFrames; removing it first keeps a single
                    // entry when both tables are active.
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Remove("lteNumDecodedFrames");
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteNumDecodedFrames", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetNumTxAntennaPerFrameV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetTransmissionBWPerFrameV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPhichAllocPerFrameV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPhichDurationModePerFrameV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetSystemFrameNumberPerFrameV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteNumDecodedSlots", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetNumPDCCHSymPerSlotV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteMaxDecodedPdcch", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteMaxDecodedPdcchPerSF", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchRntiV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchPayloadLenV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchCceAggLevV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchCceOffsetV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchDciFormatV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchRbAssignTypeV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchRbAssignWord0V", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchRbAssignWord1V", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchTb1ModCodingV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchTb1NewDataV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchTb1RedundVerV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchTb2ModCodingV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchTb2NewDataV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchTb2RedundVerV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchHarqProcessV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchTPCV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchFmt3TPCWord0V", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchFmt3TPCWord1V", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchUlCyclicShiftV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchTddAssignIndexV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchUlCqiRequestV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchTPMIV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchFmtSpecificFlagV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchChanTypeV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchNumPrbV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchTb1TbsV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchTb2TbsV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchTb1CrcV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchTb2CrcV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchTb1PwrPaDbV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchTb2PwrPaDbV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchPwrBoostDbV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchScramblingIdentityV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchCarrierIndicatorV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchSrsRequestV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPdcchResourceAllocTypeV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteMaxDecodedPhich", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteMaxDecodedPhichPerSF", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPhichAckNackV", null);
                }
                if (_bebopCalcEngineLteAdv.IsUlDecodeInfoTableActive)
                {
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Remove("lteNumDecodedFrames");
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteNumDecodedFrames", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteMaxDecodedPucch", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteMaxDecodedPusch", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteMaxDecodedPucchPerSF", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteMaxDecodedPuschPerSF", (double)0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPucchRntiV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPucchChanTypeV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPucchNumPrbV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPucchPwrV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPucchNPucchResourceIndexV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPucchCrcV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPucchHarqAckInfoV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPucchHarqAckInfoSizeV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPucchSrInfoV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPucchSrInfoSizeV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPucchCqiPmiInfoV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPucchCqiPmiInfoSizeV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPuschRntiV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPuschChanTypeV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPuschNumPrbV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPuschPwrV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPuschUlCyclicShiftV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPuschTb1ModCodingV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPuschTb1RedundVerV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPuschTb1TbsV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPuschTb1CrcV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPuschHarqAckInfoV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPuschHarqAckInfoSizeV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPuschHarqAckOffsetIndexV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPuschRiInfoV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPuschRiInfoSizeV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPuschRiOffsetIndexV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPuschCqiPmiInfoV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPuschCqiPmiInfoSizeV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPuschCqiPmiOffsetIndexV", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPuschTddHarqBundScramSeqV", null);
                }

                // Needed when either the auto-to-manual copy is cached or the frame summary is
                // active; the copy-only entries follow in the next block.
                if (_bebopCalcEngineLteAdv.IsCopyAutoToManualVectorsCached || _bebopCalcEngineLteAdv.IsFrameSummaryTraceActive)
                {
                    if (multiUser == true)
                    {
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePowerPerUserV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteRntiPerUserV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("LteDetectedRNTIPerUserV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetActivePerUESpecificRSV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("LteDetectedNumLayersPerUserV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("LteDetectedPrecodingPerUserV", null);
                    }
                    else
                    {
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltedetPucchFormatPerSlotV", null);
                    }
                }

                if (_bebopCalcEngineLteAdv.IsCopyAutoToManualVectorsCached)
                {
                    if (multiUser == true)
                    {
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("LteDetectedNumCodewordsPerUserV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("LteDetectedCDDPerUserV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("LteDetectedCodebookIdxPerUserV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("LteDetectedCW0EnabledPerUserV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("LteDetectedCW1EnabledPerUserV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("LteDetectedNumAllocsPerUserV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("LteDetectedRbStartPerAllocV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("LteDetectedRbEndPerAllocV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("LteDetectedSlotStartPerAllocV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("LteDetectedSlotEndPerAllocV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("LteDetectedModTypePerAllocV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("LteDetectedCW1ModTypePerAllocV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("LteDetectedPowerPerAllocV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("LteDetectedPowerCW1PerAllocV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("LteDetectedFrameIndexPerAllocV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetUserSpecificRSPowerV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetUserSpecificRSAntennaPortIndexV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetNscidV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPmchActiveV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDetPmchModTypeV", null);
                    }
                    else
                    {
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltePuschMirrorV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltedetCurTxNBPerSlotV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltedetRbStartEndPerSlotV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltedetPuschScalerPerSlotV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltedetPuschDmrsScalerPerSlotV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltedetPucchN1PerSlotV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltedetPucchN3PerSlotV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltedetPucchScalerPerSlotV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("ltedetPucchDmrsScalerPerSlotV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteCopyAutoToManualPRB", false);
                    }
                }

                if (_bebopCalcEngineLteAdv.IsUERSWeightsActive)
                {
                    if (multiUser)
                    {
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteNumLayersPerUESpecificRSV", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteEqPointsPerUESpecificRSLayer0V", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteLocUESpecificRSLayer0V", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteValueUESpecificRSInput0Layer0V", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteCellRSCompDoneForUERS", true);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteRBEqPointsPerUESpecificRSLayer0V", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteRBLocUESpecificRSLayer0V", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteRBValueUESpecificRSInput0Layer0V", null);
                        _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteUserValueUESpecificRSInput0Layer0V", null);
                    }
                }
                if (_bebopCalcEngineLteAdv.IsDecodedSymbolTableActive)
                {
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteMaxNumDecodedSymsPerSFCW0", 0);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDecodedChanTypeCW0V", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDecodedCodelenCW0V", null);
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteDecodedSymCW0BV", null);
                }
                if (_bebopCalcEngineLteAdv.IsSymbolTableActive)
                {
                    _bebopCalcEngineLteAdv.CalcEngineOutputData.Add("lteSymLayer0BV", null);
                }
            }

            /// <summary>
            /// The thread data containers are created once and kept for the pipeline's lifetime;
            /// SetCalcEngine hands the same instances to every engine bound here.
            /// </summary>
            public Pipeline(int id)
            {
                ID = id;
                ThreadData = new Hashtable();
                ThreadDataList = new List<Hashtable>();
            }

            public Hashtable ThreadData { get; private set; }
            public List<Hashtable> ThreadDataList { get; private set; }
            public Exception Error { get; private set; }


            public event EventHandler Complete;

            /// <summary>
            /// Clears the previous error and runs the engine on a fresh Task. The old task is
            /// disposed first, which requires it to have finished; PostProcessDone and AbortTask
            /// wait for it before this can be reached again.
            /// </summary>
            public void StartExecution()
            {
                Error = null;
                if (_task != null)
                {
                    _task.Dispose();
                }
                _task = new Task(ExecuteTask);
                _task.Start();
            }
            /// <summary>
            /// Exceptions are stored in Error instead of escaping the task. Complete is raised in
            /// finally, so completion is reported even on failure, and InitOnly is cleared only
            /// after the handlers have run so that they can still read it.
            /// </summary>
            private void ExecuteTask()
            {
                try
                {
                    _bebopCalcEngineLteAdv.Execute();
                }
                catch (Exception e)
                {
                    Error = e;
                }
                finally
                {
                    if (Complete != null)
                    {
                        Complete(this, EventArgs.Empty);
                    }
                    _bebopCalcEngineLteAdv.InitOnly = false;
                }
            }

            /// <summary>
            /// Runs synchronously on the caller's thread with no task, no Complete event and no
            /// Error capture, so exceptions reach the caller.
            /// </summary>
            public void StartRecomputation(bool needBebopGo = true)
            {
                if (needBebopGo)
                {
                    _bebopCalcEngineLteAdv.Execute();
                }
                else
                {
                    _bebopCalcEngineLteAdv.ExecuteFetchBebop();
                }
            }

            /// <summary>
            /// Asks the current engine to stop without waiting; WaitForCompletion does the waiting.
            /// </summary>
            public void Abort()
            {
                if (_bebopCalcEngineLteAdv != null)
                {
                    _bebopCalcEngineLteAdv.Abort();
                }
            }
            /// <summary>
            /// Blocks until the last started task has finished, and returns at once if no task was
            /// started or it is already done.
            /// </summary>
            public void WaitForCompletion()
            {
                if (_task != null && !_task.IsCompleted)
                {
                    _task.Wait();
                }
            }
        }

        /// <summary>
        /// Tracks which pipelines are free with one plain bool per pipeline and no locking.
        /// </summary>
        private class PipelineManager
        {
            private bool[] _pipelineAvailable;

            public Pipeline[] Pipelines { get; private set; }

            public PipelineManager()
            {
                Pipelines = new Pipeline[_pipelineCount];
                _pipelineAvailable = new bool[_pipelineCount];

                for (var i = 0; i < _pipelineCount; ++i)
                {
                    Pipelines[i] = new Pipeline(i);
                    _pipelineAvailable[i] = true;
                }
            }

            /// <summary>
            /// An id of -1 reserves the lowest-indexed free pipeline; any other id reserves exactly
            /// that pipeline. Returns null when the request can't be met, e.g. id 1 while pipeline
            /// 1 is busy, even if pipeline 0 is free.
            /// </summary>
            public Pipeline GetPipeline(int id)
            {
                if (id == -1)
                {
                    for (int i = 0; i < _pipelineCount; ++i)
                    {
                        if (_pipelineAvailable[i])
                        {
                            _pipelineAvailable[i] = false;
                            return Pipelines[i];
                        }
                    }
                }
                else if (_pipelineAvailable[id])
                {
                    _pipelineAvailable[id] = false;
                    return Pipelines[id];
                }

                return null;
            }

            /// <summary>
            /// Marks the pipeline free without any check, so releasing an already free pipeline
            /// changes nothing.
            /// </summary>
            public void ReleasePipeline(int id)
            {
                _pipelineAvailable[id] = true;
            }
        }

        #endregion

        #region [ Internal Diagnostics Support ]

        /// <summary>
        /// One busy/idle transition: the Stopwatch timestamp, the pipeline ID with -1 standing for
        /// acquisition, and whether the slot became busy.
        /// </summary>
        private struct DiagTraceInfo
        {
            public long Timestamp { get; set; }

            public int PipelineID { get; set; }

            public bool IsBusy { get; set; }
        }

        /// <summary>
        /// Starts a new trace with an idle marker for acquisition; its timestamp becomes time zero
        /// in GetDiagTrace.
        /// </summary>
        private void ResetDiagTrace()
        {
            if (this._diagTraceInfoQueue != null)
            {
                this._diagTraceInfoQueue.Clear();

                var diagTraceInfo = new DiagTraceInfo()
                {
                    Timestamp = Stopwatch.GetTimestamp(),
                    PipelineID = -1,
                    IsBusy = false
                };
                this._diagTraceInfoQueue.Enqueue(diagTraceInfo);
            }
        }

        private void WriteDiagTrace(int pipelineID, bool isBusy)
        {
            if (this._diagTraceInfoQueue != null)
            {
                var diagTraceInfo = new DiagTraceInfo()
                {
                    Timestamp = Stopwatch.GetTimestamp(),
                    PipelineID = pipelineID,
                    IsBusy = isBusy
                };
                this._diagTraceInfoQueue.Enqueue(diagTraceInfo);
            }
        }

        /// <summary>
        /// Consumes the queue and renders it as CSV rows: seconds since the first entry, one column
        /// per slot, then the number of busy slots. Slot 0 is acquisition (ID -1) and slots 1 to n
        /// are pipelines. Entries that don't change a slot's state are skipped. Returns an empty
        /// string when tracing is off or nothing is queued, so a second call returns empty.
        /// </summary>
        public string GetDiagTrace()
        {
            if (this._diagTraceInfoQueue == null || this._diagTraceInfoQueue.Count == 0)
                return string.Empty;

            var usageArray = new int[_pipelineCount + 1];
            var weightArray = new double[_pipelineCount + 1];

            for (var i = 0; i < _pipelineCount + 1; ++i)
            {
                // Weights shift each busy column slightly so overlapping lines stay
                // distinguishable; with 2 pipelines they are 0.95, 1.0 and 1.05.
                weightArray[i] = 1.0 + (i - _pipelineCount / 2d) * 0.05;
            }

            var builder = new StringBuilder();

            var startTime = this._diagTraceInfoQueue.Peek().Timestamp;
            while (this._diagTraceInfoQueue.Count > 0)
            {
                var diagTraceInfo = this._diagTraceInfoQueue.Dequeue();
                var pipelineID = diagTraceInfo.PipelineID;
                var isBusy = usageArray[pipelineID + 1] == 1;
                if (isBusy && diagTraceInfo.IsBusy)
                    continue;
                else if (!isBusy && !diagTraceInfo.IsBusy)
                    continue;

                // Ticks divided by Stopwatch.Frequency give seconds, printed with six decimals.
                var timeText = ((double)(diagTraceInfo.Timestamp - startTime) / Stopwatch.Frequency).ToString("F6");

                // A row is emitted before and after the change with the same time, which draws a
                // vertical step.
                AppendDiagTrace(builder, timeText, usageArray, weightArray);
                usageArray[pipelineID + 1] = diagTraceInfo.IsBusy ? 1 : 0;
                AppendDiagTrace(builder, timeText, usageArray, weightArray);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Writes one row: the time, then each slot's busy flag times its weight, then the count of
        /// busy slots.
        /// </summary>
        private static void AppendDiagTrace(StringBuilder builder, string timeText, int[] usageArray, double[] weightArray)
        {
            builder.Append(timeText);
            for (var i = 0; i < _pipelineCount + 1; ++i)
            {
                builder.Append(',');
                builder.Append(usageArray[i] * weightArray[i]);
            }
            builder.Append(',');
            builder.Append(usageArray.Sum());
            builder.AppendLine();
        }
        #endregion

        /// <summary>
        /// Saves through pipeline 0's handler, or a null handler when no pipelines exist. Failures
        /// become a debug assertion instead of propagating.
        /// </summary>
        public void StoreBebopAdhXml(string filename)
        {
            var pipelines = _pipelineManager.Pipelines;
            BebopHandlerBase bebopHandler = null;

            if (pipelines != null)
            {
                bebopHandler = pipelines[0].BebopHandler;
            }

            try
            {
                BebopDebug.StoreAdhXml(bebopHandler, filename);
            }
            catch (Exception ex)
            {
                AssertUtil.DebugAssert("LteAEvmMac::StoreBebopAdhXml", false, ex.Message, ex.StackTrace);
            }
        }
    }
}
