/*
 * Measures Bluetooth EDR differential EVM, block frequency error, guard interval and BER on a
 * captured IQ record by driving an analysis engine through BebopInterface. Enabling the handler
 * reserves result segments from the float array manager and selects the mediator and measurement
 * on the engine. Setup flags a restart, and Execute only signals a worker thread that runs
 * ExecuteTask. ExecuteTask pushes parameters, re-initialising the engine when needed, then passes
 * samples and burst positions, runs the engine and has ParseResults copy its outputs into
 * m_Variables under m_lock. The 99th-percentile pass percentage accumulates across runs through
 * m_totalDEVMLength and the previous percentage until the engine is next initialised.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using Agilent.SA.InstInterfaces;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Inputs are set through the properties, results are read back through the result properties
    /// after OnCompleted, and every value lives in the m_Variables table under a NameStrings key.
    /// </summary>
    public class BebopBTDevmHandler : BebopHandlerBase
    {
        /// <summary>
        /// Passed to setMediator and setMeasurement in both Initialize() and PrepareResources, so
        /// the engine runs the same mediator and facade whichever path set it up.
        /// </summary>
        public static readonly string MediatorName = "BlueTooth";
        public static readonly string FacadeName = "EVM_FACADE";

        /// <summary>
        /// Keys into m_Variables; each one is registered with a default in ConstructVariables, and
        /// the properties below index the table by these strings.
        /// </summary>
        private class NameStrings
        {
            public NameStrings() { }
            public static readonly string DataV = "DataV";
            public static readonly string AcquisitionPoints = "AcquisitionPoints";
            public static readonly string SampleRate = "SampleRate";
            public static readonly string PacketType = "PacketType";
            public static readonly string PreamblePosition = "PreamblePosition";
            public static readonly string BurstEndPosition = "BurstEndPosition";
            public static readonly string NumberOfBlocks = "NumberOfBlocks";
            public static readonly string IQCompensation = "IQCompensation";
            public static readonly string Init99DEVM = "Init99DEVM";
            public static readonly string LimitDQPSK = "LimitDQPSK";
            public static readonly string Limit8DPSK = "Limit8DPSK";
            public static readonly string HeaderFreqOffset = "HeaderFreqOffset";
            public static readonly string MaxPosBlockFreqError = "MaxPosBlockFreqError";
            public static readonly string MaxNegBlockFreqError = "MaxNegBlockFreqError";
            public static readonly string MaxRmsDEVM = "MaxRmsDEVM";
            public static readonly string MaxPeakDEVM = "MaxPeakDEVM";
            public static readonly string NinetyNinthPercentileDEVM = "NinetyNinthPercentileDEVM";
            public static readonly string DEVM99PassPercent = "DEVM99PassPercent";
            public static readonly string GuardInterval = "GuardInterval";
            public static readonly string BlocksIterated = "BlocksIterated";
            public static readonly string BlueToothEdrBER = "BlueToothEdrBER";
            public static readonly string BlockFreqErrorV = "BlockFreqErrorV";
            public static readonly string RmsDEVMV = "RmsDEVMV";
            public static readonly string PeakDEVMV = "PeakDEVMV";
            public static readonly string SymbolDecisionPointV = "symbolDecisionPointV";
        }
        #region Bebop Measurement Parameters to be handled in Executive Layer

        /// <summary>
        /// These constants are re-applied on every ExecuteTask through ApplyParameters, so editing
        /// one here marks the parameters changed once and forces an engine re-init on the next run.
        /// </summary>
        private const Int32 c_BebopSamplesPerSymbol = 1;

        private const float c_BebopSymbolRate = 1e6f;
        private const float c_BebopAlpha = 0.4f;

        private const string cs_BebopMeasFilterType = "ROOT_RAISED_COSINE";
        private const string cs_BebopRefFilterType = "RAISED_COSINE";

        private const bool c_BebopDifferential = true;
        /// <summary>
        /// Sent to the engine as resultLengthInSymbol, the number of symbols in each result block.
        /// </summary>
        private const Int32 c_BebopSymbolsPerBlock = 50;
        private const Boolean c_BebopUseClientCodeWords = false;
        private const Int32 c_BebopSyncMode = 1;

        private const bool c_BebopTimingEstMethod = true;
        private const bool c_BebopSecondTimingEst = true;
        private const bool c_BebopCompensateIQOffset = true;

        private const Int32 c_BebopBlueToothMeasurementType = 16;
        private const Int32 c_BebopBlueToothPNSequenceLength = 9;

        #endregion

        #region Bebop Input/Output Key Definitions
        /// <summary>
        /// Parameter names as the engine reports them from getParameterData; each name used in
        /// ApplyParameters must already be present in m_parameterData, because ApplyBebopParameter
        /// calls Equals on the stored value and a missing Hashtable entry yields null.
        /// </summary>
        private class BebopParamKeys
        {
            public BebopParamKeys() { }
            public static readonly string SamplingFrequency = "samplingFrequency";
            public static readonly string SamplesPerSymbol = "samplesPerSymbol";
            public static readonly string SymbolRate = "symbolRate";
            public static readonly string Alpha = "alpha";
            public static readonly string MeasFilterType = "measFilterType";
            public static readonly string RefFilterType = "refFilterType";
            public static readonly string Differential = "bDifferential";
            public static readonly string IterationNumber = "Iterationnumber";
            public static readonly string ResultLengthInSymbol = "resultLengthInSymbol";
            public static readonly string UseClientCodeWords = "useClientCodeWords";
            public static readonly string FlexModulationFormat = "flexModulationFormat";
            public static readonly string CodeWordLength = "codeWordLength";
            public static readonly string SyncMode = "syncMode";
            public static readonly string TimingEstMethod = "timingEstMethod";
            public static readonly string SecondTimingEst = "secondTimingEst";
            public static readonly string CompensateIQOffset = "compensateIQOffset";
            public static readonly string BlueToothMeasurementType = "BlueToothMeasurementType";
            public static readonly string BlueToothPNSequenceLength = "BlueToothPNSequenceLength";
        }
        /// <summary>
        /// Keys under which SetInputData places the burst positions and the sample vector before
        /// setInputData.
        /// </summary>
        private class BebopInputKeys
        {
            public BebopInputKeys() { }
            public static readonly string P0Position = "p0Position";
            public static readonly string BurstEndPosition = "burstEndPosition";
            public static readonly string VariableSampledV = "variableSampledV";
        }
        /// <summary>
        /// Keys read from m_outputData in ParseResults; each entry's boxed type must match the cast
        /// used there, since unboxing needs the exact type.
        /// </summary>
        private class BebopOutputKeys
        {
            public BebopOutputKeys() { }
            public static readonly string ActualIterationNumber = "actualIteration";
            public static readonly string HeaderFrequencyOffset = "FrequencyOffset_Header";
            public static readonly string BlockFrequencyErrorV = "BlueToothFrequencyError_Vector";
            public static readonly string RmsDEVMV = "BlueToothrmsEVM_Vector";
            public static readonly string SymbolDEVMV = "BlueToothsymbolEVMV_Vector";
            public static readonly string PeakDEVMShortV = "BlueToothpeakEVM_Vector";
            public static readonly string NinetyNinePercentileDEVM = "ninetyNinthPercentileEVM";
            public static readonly string PacketHeadEndIndex = "packetHeadEndIndex";
            public static readonly string PayloadSyncIndex = "payLoadSyncIndex";
            public static readonly string BlocksIterated = "actualIteration";
            public static readonly string SymbolDecisionPointV = "BlueToothnormalizedMeasV_Vector";
            public static readonly string BlueToothEdrBER = "BlueToothEdrBER";
        }
        #endregion

        #region members
        /// <summary>
        /// Worker thread on which ExecuteTask runs when Execute signals its "Execute" event.
        /// </summary>
        protected EngineThread m_thread;
        /// <summary>
        /// Code from reportError after the last non-aborted run; exposed through Error.
        /// </summary>
        protected int m_error;
        /// <summary>
        /// Serialises resource preparation and release, Setup, parameter application and result
        /// parsing, which can run on different threads.
        /// </summary>
        protected object m_lock = new Object();
        protected Hashtable m_inputData = new Hashtable();
        protected Hashtable m_parameterData = new Hashtable();
        protected Hashtable m_outputData = new Hashtable();
        /// <summary>
        /// Set by ApplyParameters when any parameter differs from the engine's current table; a
        /// true value makes ExecuteTask push the table and call init.
        /// </summary>
        protected bool m_paramsChanged;
        /// <summary>
        /// Reused wrapper that hands DataV to the engine as a complex vector.
        /// </summary>
        protected Bebop.ManagedVector m_dataMV = new Bebop.ManagedVector();
        /// <summary>
        /// True after construction and after each Setup, cleared at the end of every ExecuteTask;
        /// it forces setParameterData and init even when no parameter changed.
        /// </summary>
        private bool m_isRestarted = true;

        private bool m_disposed;

        /// <summary>
        /// Result of the last getParameterData call in ApplyParameters.
        /// </summary>
        protected bool m_noError;

        /// <summary>
        /// Count of per-symbol DEVM values accumulated since the last engine init; it weights the
        /// previous DEVM99PassPercent in ComputeDEVM99PassPercent.
        /// </summary>
        private int m_totalDEVMLength;

        /// <summary>
        /// Supplies backing storage for the result segments in PrepareResources.
        /// </summary>
        private ArrayManager<float> m_ArrayMgrFloat;
        #endregion

        #region constructor
        public BebopBTDevmHandler(IBebopServer bebopServer, ArrayManager<float> arrayMgrFloat)
            : base(bebopServer)
        {
            // Registering ExecuteTask under "Execute" is what lets Execute() run the measurement
            // on this thread instead of the caller's.
            m_thread = new EngineThread(this.ToString());
            m_thread.AddMethod("Execute", new EngineThread.EventDelegate(ExecuteTask));
            m_ArrayMgrFloat = arrayMgrFloat;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Empties the three exchange tables; with m_parameterData empty, the next ApplyParameters
        /// fetches a fresh table from the engine before comparing values.
        /// </summary>
        public void ClearBebopInterface()
        {
            m_inputData.Clear();
            m_parameterData.Clear();
            m_outputData.Clear();
        }
        #endregion

        #region properties
        /// <summary>
        /// Samples, which are inputs to the ExecuteTask stage.
        /// </summary>
        [Category("BT Devm Bebop Handler Parameters")]
        public ArraySegmentEx<float> DataV
        {
            get
            {
                // The segment must hold at least AcquisitionPoints complex samples, two floats
                // each, because SetInputData sets the engine vector length to AcquisitionPoints *
                // 2.
                return (ArraySegmentEx<float>)m_Variables[NameStrings.DataV].Value;
            }
            set
            {
                m_Variables[NameStrings.DataV].Value = value;
            }
        }

        [Category("BT Devm Bebop Handler Parameters")]
        public Int32 AcquisitionPoints
        {
            get
            {
                return (Int32)m_Variables[NameStrings.AcquisitionPoints].Value;
            }
            set
            {
                m_Variables[NameStrings.AcquisitionPoints].Value = value;
            }
        }

        [Category("BT Devm Bebop Handler Parameters")]
        public float SampleRate
        {
            get
            {
                // Besides being sent as samplingFrequency, this rate converts the guard interval
                // from samples to seconds in ParseResults.
                return (float)m_Variables[NameStrings.SampleRate].Value;
            }
            set
            {
                m_Variables[NameStrings.SampleRate].Value = value;
            }
        }

        [Category("BT Devm Bebop Handler Parameters")]
        public bool IQCompensation
        {
            get
            {
                return (bool)m_Variables[NameStrings.IQCompensation].Value;
            }
            set
            {
                m_Variables[NameStrings.IQCompensation].Value = value;
            }
        }

        [Category("BT Devm Bebop Handler Parameters")]
        public BTEnums.PacketTypeEnum PacketType
        {
            get
            {
                // Chooses the modulation format and code word length sent to the engine and which
                // DEVM limit ComputeDEVM99PassPercent applies.
                return (BTEnums.PacketTypeEnum)m_Variables[NameStrings.PacketType].Value;
            }
            set
            {
                m_Variables[NameStrings.PacketType].Value = value;
            }
        }

        [Category("BT Devm Bebop Handler Parameters")]
        public Int32 PreamblePosition
        {
            get
            {
                // Forwarded to the engine as p0Position by SetInputData.
                return (Int32)m_Variables[NameStrings.PreamblePosition].Value;
            }
            set
            {
                m_Variables[NameStrings.PreamblePosition].Value = value;
            }
        }

        [Category("BT Devm Bebop Handler Parameters")]
        public Int32 BurstEndPosition
        {
            get
            {
                return (Int32)m_Variables[NameStrings.BurstEndPosition].Value;
            }
            set
            {
                m_Variables[NameStrings.BurstEndPosition].Value = value;
            }
        }

        [Category("BT Devm Bebop Handler Parameters")]
        public int NumberOfBlocks
        {
            get
            {
                return (int)m_Variables[NameStrings.NumberOfBlocks].Value;
            }
            set
            {
                m_Variables[NameStrings.NumberOfBlocks].Value = value;
            }
        }

        [Category("BT Devm Bebop Handler Parameters")]
        public bool Init99DEVM
        {
            get
            {
                // When true and parameters are unchanged, every run re-initialises the engine and
                // restarts the pass-percent accumulation; when false the percentage keeps
                // accumulating across runs.
                return (bool)m_Variables[NameStrings.Init99DEVM].Value;
            }
            set
            {
                m_Variables[NameStrings.Init99DEVM].Value = value;
            }
        }

        [Category("BT Devm Bebop Handler Parameters")]
        public float limitDQPSK
        {
            get
            {
                // Per-symbol DEVM threshold used for PI_OVER4_DQPSK packets; a symbol counts as
                // failing only if its DEVM is strictly greater.
                return (float)m_Variables[NameStrings.LimitDQPSK].Value;
            }
            set
            {
                m_Variables[NameStrings.LimitDQPSK].Value = value;
            }
        }

        [Category("BT Devm Bebop Handler Parameters")]
        public float limit8DPSK
        {
            get
            {
                // Per-symbol DEVM threshold used for every packet type that maps to D8PSK.
                return (float)m_Variables[NameStrings.Limit8DPSK].Value;
            }
            set
            {
                m_Variables[NameStrings.Limit8DPSK].Value = value;
            }
        }

        [Category("BT Devm Bebop Handler Results")]
        public float HeaderFreqOffset
        {
            get
            {
                return (float)m_Variables[NameStrings.HeaderFreqOffset].Value;
            }
        }


        [Category("BT Devm Bebop Handler Results")]
        public float MaxPosBlockFreqError
        {
            get
            {
                // Largest block frequency error of the last run, or NaN when the engine returned
                // an empty or null vector.
                return (float)m_Variables[NameStrings.MaxPosBlockFreqError].Value;
            }
        }


        [Category("BT Devm Bebop Handler Results")]
        public float MaxNegBlockFreqError
        {
            get
            {
                // Smallest, most negative block frequency error of the last run, or NaN for an
                // empty or null vector.
                return (float)m_Variables[NameStrings.MaxNegBlockFreqError].Value;
            }
        }

        [Category("BT Devm Bebop Handler Results")]
        public float MaxRmsDEVM
        {
            get
            {
                return (float)m_Variables[NameStrings.MaxRmsDEVM].Value;
            }
        }

        [Category("BT Devm Bebop Handler Results")]
        public float MaxPeakDEVM
        {
            get
            {
                return (float)m_Variables[NameStrings.MaxPeakDEVM].Value;
            }
        }

        [Category("BT Devm Bebop Handler Results")]
        public float NinetyNinthPercentileDEVM
        {
            get
            {
                return (float)m_Variables[NameStrings.NinetyNinthPercentileDEVM].Value;
            }
        }


        [Category("BT Devm Bebop Handler Results")]
        public float DEVM99PassPercent
        {
            get
            {
                // Held as a percentage from 0 to 100; its current value is read back by
                // ComputeDEVM99PassPercent to reconstruct earlier failures, so it must not be
                // written from outside between runs.
                return (float)m_Variables[NameStrings.DEVM99PassPercent].Value;
            }
        }


        [Category("BT Devm Bebop Handler Results")]
        public float GuardInterval
        {
            get
            {
                // In seconds: the sample gap between header end and payload sync divided by
                // SampleRate, less 1e-6.
                return (float)m_Variables[NameStrings.GuardInterval].Value;
            }
        }

        [Category("BT Devm Bebop Handler Results")]
        public int BlocksIterated
        {
            get
            {
                return (Int32)m_Variables[NameStrings.BlocksIterated].Value;
            }
        }

        [Category("BT Devm Bebop Handler Results")]
        public float BlueToothEdrBER
        {
            get
            {
                return (float)m_Variables[NameStrings.BlueToothEdrBER].Value;
            }
        }

        [Category("BT Devm Bebop Handler Results")]
        public ArraySegmentEx<float> BlockFreqErrorV
        {
            get
            {
                // Capacity of 300 floats is reserved in PrepareResources; ParseResults truncates
                // longer engine results to MaxLength.
                return (ArraySegmentEx<float>)m_Variables[NameStrings.BlockFreqErrorV].Value;
            }
            set
            {
                m_Variables[NameStrings.BlockFreqErrorV].Value = value;
            }
        }

        [Category("BT Devm Bebop Handler Results")]
        public ArraySegmentEx<float> RmsDEVMV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[NameStrings.RmsDEVMV].Value;
            }
            set
            {
                m_Variables[NameStrings.RmsDEVMV].Value = value;
            }
        }

        [Category("BT Devm Bebop Handler Results")]
        public ArraySegmentEx<float> PeakDEVMV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[NameStrings.PeakDEVMV].Value;
            }
            set
            {
                m_Variables[NameStrings.PeakDEVMV].Value = value;
            }
        }

        [Category("BT Devm Bebop Handler Results")]
        public ArraySegmentEx<float> SymbolDecisionPointV
        {
            get
            {
                // Holds two floats per decision point, capped at TransmitAnalysis.MaxIQPoints
                // floats.
                return (ArraySegmentEx<float>)m_Variables[NameStrings.SymbolDecisionPointV].Value;
            }
            set
            {
                m_Variables[NameStrings.SymbolDecisionPointV].Value = value;
            }
        }

        [Category("BT Devm Bebop Handler Results")]
        public Int32 Error
        {
            get { return m_error; }
        }

        /// <summary>
        /// Registers every NameStrings key; vector entries start null and are created in
        /// PrepareResources, so the result vectors are unusable until the handler is enabled.
        /// </summary>
        protected override void ConstructVariables()
        {
            m_Variables.Add(NameStrings.DataV, null);
            m_Variables.Add(NameStrings.AcquisitionPoints, 0);
            m_Variables.Add(NameStrings.SampleRate, 1e7f);
            m_Variables.Add(NameStrings.IQCompensation, true);
            m_Variables.Add(NameStrings.PacketType, BTEnums.PacketTypeEnum.EDR2DH1);
            m_Variables.Add(NameStrings.PreamblePosition, 0);
            m_Variables.Add(NameStrings.BurstEndPosition, 0);
            m_Variables.Add(NameStrings.NumberOfBlocks, 200);
            m_Variables.Add(NameStrings.Init99DEVM, true);
            m_Variables.Add(NameStrings.Limit8DPSK, 0.0f);
            m_Variables.Add(NameStrings.LimitDQPSK, 0.0f);
            m_Variables.Add(NameStrings.HeaderFreqOffset, 0f);
            m_Variables.Add(NameStrings.MaxPosBlockFreqError, 0f);
            m_Variables.Add(NameStrings.MaxNegBlockFreqError, 0f);
            m_Variables.Add(NameStrings.MaxRmsDEVM, 0f);
            m_Variables.Add(NameStrings.MaxPeakDEVM, 0f);
            m_Variables.Add(NameStrings.NinetyNinthPercentileDEVM, 0f);
            m_Variables.Add(NameStrings.DEVM99PassPercent, 1f);
            m_Variables.Add(NameStrings.GuardInterval, 0f);
            m_Variables.Add(NameStrings.BlocksIterated, 0);
            m_Variables.Add(NameStrings.BlueToothEdrBER, 0f);
            m_Variables.Add(NameStrings.BlockFreqErrorV, null);
            m_Variables.Add(NameStrings.RmsDEVMV, null);
            m_Variables.Add(NameStrings.PeakDEVMV, null);
            m_Variables.Add(NameStrings.SymbolDecisionPointV, null);
        }
        #endregion

        #region IMeasurementHandler implementation

        public override bool Enabled
        {
            get
            {
                return m_Enabled;
            }
            // base.Enabled is set before resources change, and the prepare or release runs under
            // m_lock so it cannot interleave with Setup or ParseResults.
            set
            {
                base.Enabled = value;
                lock (m_lock)
                {
                    if (value)
                        PrepareResources();
                    else
                        ReleaseResources();
                }
                m_Enabled = value;
            }
        }

        protected override void AbortTask()
        {
            // m_aborted is set before aborting the thread so that an ExecuteTask already in
            // progress skips its remaining engine stages and goes straight to OnCompleted.
            m_aborted = true;
            if (m_thread != null)
                m_thread.SafeAbort();
        }
        public override void Initialize(IMac obj)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "BebopBTDevmHandler");
        }

        /// <summary>
        /// Does nothing when BebopInterface is null; otherwise it clears the tables so that
        /// parameters are fetched again for the newly selected measurement.
        /// </summary>
        public virtual void Initialize()
        {
            if (BebopInterface != null)
            {
                ClearBebopInterface();

                BebopInterface.setMediator(MediatorName);
                BebopInterface.setMeasurement(FacadeName);
            }
        }

        public override void ReleaseResources()
        {
            // Clearing first makes the next enable fetch engine parameters afresh; ResetResults
            // then restores input and scalar result defaults.
            ClearBebopInterface();
            ResetResults();
            base.ReleaseResources();
        }

        public override void PrepareResources()
        {
            base.PrepareResources();

            // Segments are created only when missing, so repeated enables reuse the same objects
            // that callers may already hold.
            if (BlockFreqErrorV == null)
            {
                BlockFreqErrorV = new ArraySegmentEx<float>();
            }
            if (RmsDEVMV == null)
            {
                RmsDEVMV = new ArraySegmentEx<float>();
            }
            if (PeakDEVMV == null)
            {
                PeakDEVMV = new ArraySegmentEx<float>();
            }
            if (SymbolDecisionPointV == null)
            {
                SymbolDecisionPointV = new ArraySegmentEx<float>();
            }

            // Reserves capacity from the array manager, then Resize(0) makes the vector report
            // empty until ParseResults fills it; MaxLength keeps the reserved size.
            m_ArrayMgrFloat.AllocSegment(BlockFreqErrorV, 300);
            BlockFreqErrorV.Resize(0);

            m_ArrayMgrFloat.AllocSegment(RmsDEVMV, 300);
            RmsDEVMV.Resize(0);

            m_ArrayMgrFloat.AllocSegment(PeakDEVMV, 300);
            PeakDEVMV.Resize(0);

            m_ArrayMgrFloat.AllocSegment(SymbolDecisionPointV, TransmitAnalysis.MaxIQPoints);
            SymbolDecisionPointV.Resize(0);

            // Tables are cleared before the mediator and measurement are selected, so the next
            // ApplyParameters fetches the parameter set of this measurement.
            this.ClearBebopInterface();

            BebopInterface.setMediator(MediatorName);
            BebopInterface.setMeasurement(FacadeName);
        }

        public override void Setup()
        {
            if (!m_Enabled)
                return;

            // Clearing m_aborted re-arms ExecuteTask after an abort, and SetupTask forces a full
            // parameter push and init on the next run.
            lock (m_lock)
            {
                m_aborted = false;
                this.SetupTask();
            }
        }

        /// <summary>
        /// Returns immediately after signalling the worker thread; results are valid only once
        /// OnCompleted has fired.
        /// </summary>
        public override void Execute()
        {
            if (!m_Enabled)
                return;

            if (m_thread != null)
                m_thread.SignalEvent("Execute");
        }
        #endregion

        /// <summary>
        /// Restores inputs and scalar results to their construction defaults; the result vectors,
        /// Init99DEVM and the two limits are left as they are.
        /// </summary>
        protected void ResetResults()
        {
            m_Variables[NameStrings.DataV].Value = null;
            m_Variables[NameStrings.AcquisitionPoints].Value = 0;
            m_Variables[NameStrings.SampleRate].Value = 1e7f;
            m_Variables[NameStrings.IQCompensation].Value = true;
            m_Variables[NameStrings.PacketType].Value = BTEnums.PacketTypeEnum.EDR2DH1;
            m_Variables[NameStrings.PreamblePosition].Value = 0;
            m_Variables[NameStrings.BurstEndPosition].Value = 0;
            m_Variables[NameStrings.NumberOfBlocks].Value = 200;
                       
            m_Variables[NameStrings.HeaderFreqOffset].Value = 0f;

            m_Variables[NameStrings.MaxPosBlockFreqError].Value = 0f;
            m_Variables[NameStrings.MaxNegBlockFreqError].Value = 0f;
            m_Variables[NameStrings.MaxRmsDEVM].Value = 0f;
            m_Variables[NameStrings.MaxPeakDEVM].Value = 0f;
            m_Variables[NameStrings.NinetyNinthPercentileDEVM].Value = 0f;
            // 100 means no earlier failures: ComputeDEVM99PassPercent turns it into (1 - 100/100)
            // * N = 0 carried-over failing symbols.
            m_Variables[NameStrings.DEVM99PassPercent].Value = 100f;
            m_Variables[NameStrings.GuardInterval].Value = 0f;
            m_Variables[NameStrings.BlocksIterated].Value = 0;
            m_Variables[NameStrings.BlueToothEdrBER].Value = 0f;
        }

        protected override void Dispose(bool disposing)
        {
            // m_disposed makes a second call a no-op; the thread is disposed only on the managed
            // path, but its reference is dropped in both cases.
            if (m_disposed)
                return;
            if (disposing)
            {
                if (m_thread != null)
                {
                    m_thread.Dispose();
                }
            }
            m_thread = null;

            base.Dispose(disposing);

            m_disposed = true;
        }

        #region Thread methods
        public void ExecuteTask()
        {
            if (!m_Enabled)
                return;
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "BebopBTDevmHandler");
            // Each stage is ANDed into result, so a failing stage skips the later ones while
            // OnCompleted still runs at the end.
            bool result = true;
            if (!m_aborted)
            {
                ApplyParameters();
                // Parameters are pushed and the engine is initialised after a Setup or any
                // parameter change, and the accumulated symbol count is zeroed to match the fresh
                // engine state.
                if (m_paramsChanged || m_isRestarted)
                {
                    result &= BebopInterface.setParameterData(m_parameterData);
                    result &= BebopInterface.init();
                    m_totalDEVMLength = 0;
                }
                else if (Init99DEVM)
                {
                    result &= BebopInterface.init();
                    m_totalDEVMLength = 0;
                }
                if (result)
                    result &= SetInputData();
            }
            if (!m_aborted)
            {
                if (result)
                    result &= BebopInterface.go();
                // Read whenever the run was not aborted, even if go was skipped because an earlier
                // stage failed.
                m_error = BebopInterface.reportError();
            }
            if (!m_aborted)
            {
                if (result)
                {
                    // Results are parsed only when every previous stage and getOutputData
                    // succeeded; otherwise the result properties keep the values of the previous
                    // run.
                    result &= BebopInterface.getOutputData(m_outputData, true);
                    if (result)
                        ParseResults();
                }
            }
            if (m_aborted)
            {
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "BebopBTDevmHandler");
            }
            // Cleared even after a failed or aborted run, so the next run re-initialises only if
            // parameters change or Init99DEVM is set.
            m_isRestarted = false;
            OnCompleted();
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "BebopBTDevmHandler");
        }
        //Pass data going into Bebop
        private bool SetInputData()
        {
            // Burst positions come straight from the variables and are passed without any range
            // check here.
            m_inputData[BebopInputKeys.P0Position] = (int)m_Variables[NameStrings.PreamblePosition].Value;
            m_inputData[BebopInputKeys.BurstEndPosition] = (int)m_Variables[NameStrings.BurstEndPosition].Value;
            ArraySegmentEx<float> data = m_Variables[NameStrings.DataV].Value as ArraySegmentEx<float>;  // Does not copy
            m_dataMV.Data = data;
            m_dataMV.Type = "Complex";
            int acquisitionPoints = (int)m_Variables[NameStrings.AcquisitionPoints].Value;
            // Two floats per complex point: 1000 acquisition points give a vector length of 2000.
            m_dataMV.Length = acquisitionPoints * 2;
            m_inputData[BebopInputKeys.VariableSampledV] = m_dataMV;
            return BebopInterface.setInputData(m_inputData);
        }
        //Get results back from Bebop
        private void ParseResults()
        {
            // Held for the whole parse so readers taking m_lock never see a mix of old and new
            // results.
            lock (m_lock)
            {
                // The engine must store this entry as a boxed float; unboxing to any other type
                // throws InvalidCastException.
                m_Variables[NameStrings.HeaderFreqOffset].Value = (float)m_outputData[BebopOutputKeys.HeaderFrequencyOffset];

                float[] blockFrequencyErrorV = (float[])((Bebop.ManagedVector)m_outputData[BebopOutputKeys.BlockFrequencyErrorV]).Data;
                float maxPosBlockFreqError = float.NaN;
                float maxNegBlockFreqError = float.NaN;
                // One pass finds both extremes; for [0.5, -1.2, 3.0] the positive maximum is 3.0
                // and the negative maximum is -1.2.
                if (blockFrequencyErrorV != null && blockFrequencyErrorV.Length != 0)
                {
                    maxPosBlockFreqError = blockFrequencyErrorV[0];
                    maxNegBlockFreqError = blockFrequencyErrorV[0];
                    for (int i = 1; i < blockFrequencyErrorV.Length; ++i)
                    {
                        if (maxPosBlockFreqError < blockFrequencyErrorV[i])
                            maxPosBlockFreqError = blockFrequencyErrorV[i];
                        if (maxNegBlockFreqError > blockFrequencyErrorV[i])
                            maxNegBlockFreqError = blockFrequencyErrorV[i];
                    }
                }
                m_Variables[NameStrings.MaxPosBlockFreqError].Value = maxPosBlockFreqError;
                m_Variables[NameStrings.MaxNegBlockFreqError].Value = maxNegBlockFreqError;

                // The engine's reported Length is used for the copy, not the array length; it is
                // clamped to the 300 reserved floats only when it differs from the current length,
                // so 350 values keep only the first 300.
                int resultLength = ((Bebop.ManagedVector)m_outputData[BebopOutputKeys.BlockFrequencyErrorV]).Length;
                // On a null or empty engine vector the previous contents of BlockFreqErrorV are
                // kept.
                if (blockFrequencyErrorV != null && resultLength > 0)
                {
                    if (resultLength != BlockFreqErrorV.Length)
                    {
                        resultLength = Math.Min(resultLength, BlockFreqErrorV.MaxLength);
                        BlockFreqErrorV.Resize(resultLength);
                    }
                    for (int i = 0; i < resultLength; ++i)
                    {
                        BlockFreqErrorV[i] = (float)blockFrequencyErrorV[i];
                    }
                }

                float[] rmsDEVMV = (float[])((Bebop.ManagedVector)m_outputData[BebopOutputKeys.RmsDEVMV]).Data;
                float maxRmsDEVM = float.NaN;
                // NaN marks an empty or null RMS vector, so a caller can tell it apart from a
                // genuine zero.
                if (rmsDEVMV != null && rmsDEVMV.Length != 0)
                {
                    maxRmsDEVM = rmsDEVMV[0];
                    for (int i = 1; i < rmsDEVMV.Length; ++i)
                    {
                        if (maxRmsDEVM < rmsDEVMV[i])
                            maxRmsDEVM = rmsDEVMV[i];
                    }
                }
                m_Variables[NameStrings.MaxRmsDEVM].Value = maxRmsDEVM;

                // Same copy rule as the block frequency errors: resize only on a length change,
                // capped at MaxLength.
                resultLength = ((Bebop.ManagedVector)m_outputData[BebopOutputKeys.RmsDEVMV]).Length;
                if (rmsDEVMV != null && resultLength > 0)
                {
                    if (resultLength != RmsDEVMV.Length)
                    {
                        resultLength = Math.Min(resultLength, RmsDEVMV.MaxLength);
                        RmsDEVMV.Resize(resultLength);
                    }
                    for (int i = 0; i < resultLength; ++i)
                    {
                        RmsDEVMV[i] = (float)rmsDEVMV[i];
                    }
                }


                float[] peakDEVMV = (float[])((Bebop.ManagedVector)m_outputData[BebopOutputKeys.PeakDEVMShortV]).Data;
                float maxPeakDEVM = float.NaN;
                // NaN marks an empty or null peak vector, in the same way as the RMS maximum.
                if (peakDEVMV != null && peakDEVMV.Length != 0)
                {
                    maxPeakDEVM = peakDEVMV[0];
                    for (int i = 1; i < peakDEVMV.Length; ++i)
                    {
                        if (maxPeakDEVM < peakDEVMV[i])
                            maxPeakDEVM = peakDEVMV[i];
                    }
                }
                m_Variables[NameStrings.MaxPeakDEVM].Value = maxPeakDEVM;

                resultLength = ((Bebop.ManagedVector)m_outputData[BebopOutputKeys.PeakDEVMShortV]).Length;
                if (peakDEVMV != null && resultLength > 0)
                {
                    if (resultLength != PeakDEVMV.Length)
                    {
                        resultLength = Math.Min(resultLength, PeakDEVMV.MaxLength);
                        PeakDEVMV.Resize(resultLength);
                    }
                    for (int i = 0; i < resultLength; ++i)
                    {
                        PeakDEVMV[i] = (float)peakDEVMV[i];
                    }
                }

                // The percentage is left unchanged when the engine returns no symbol DEVM values;
                // the whole flattened Data array is then scanned, not just Length entries.
                float[] symbolDevmV = (float[])((Bebop.Managed2DVector)m_outputData[BebopOutputKeys.SymbolDEVMV]).Data;
                resultLength = ((Bebop.Managed2DVector)m_outputData[BebopOutputKeys.SymbolDEVMV]).Length;
                if (resultLength != 0)
                {
                    m_Variables[NameStrings.DEVM99PassPercent].Value = 100.0f * ComputeDEVM99PassPercent(symbolDevmV);
                }

                // This entry is boxed as a double, so it is unboxed as double and then narrowed to
                // float.
                m_Variables[NameStrings.NinetyNinthPercentileDEVM].Value = (float)(double)m_outputData[BebopOutputKeys.NinetyNinePercentileDEVM];

                // Example: sync at sample 1060 and header end at 1000 at 1e7 samples/s gives 60 /
                // 1e7 - 1e-6 = 5e-6 s.
                int guardIntervalInSamples = (Int32)m_outputData[BebopOutputKeys.PayloadSyncIndex] - (Int32)m_outputData[BebopOutputKeys.PacketHeadEndIndex];
                m_Variables[NameStrings.GuardInterval].Value = (guardIntervalInSamples / (float)m_Variables[NameStrings.SampleRate].Value - 1e-6f);


                m_Variables[NameStrings.BlocksIterated].Value = (Int32)m_outputData[BebopOutputKeys.BlocksIterated];

                m_Variables[NameStrings.BlueToothEdrBER].Value = (float)m_outputData[BebopOutputKeys.BlueToothEdrBER];

                float[] normMeasWfInBebop = (float[])((Bebop.Managed2DVector)m_outputData[BebopOutputKeys.SymbolDecisionPointV]).Data;
                // Doubled to count two floats per decision point; the copy is capped by the
                // MaxIQPoints reserved in PrepareResources.
                resultLength = ((Bebop.Managed2DVector)m_outputData[BebopOutputKeys.SymbolDecisionPointV]).Length * 2;
                if (normMeasWfInBebop != null && resultLength > 0)
                {
                    if (resultLength != SymbolDecisionPointV.Length)
                    {
                        resultLength = Math.Min(resultLength, SymbolDecisionPointV.MaxLength);
                        SymbolDecisionPointV.Resize(resultLength);
                    }
                    for (int i = 0; i < resultLength; ++i)
                    {
                        SymbolDecisionPointV[i] = (float)normMeasWfInBebop[i];
                    }
                }
            }
        }

        //Calculate DEVM99PassPercent.
        private float ComputeDEVM99PassPercent(float[] symbolDevmV)
        {
            float limit;

            // DQPSK packets use limitDQPSK, and every packet type mapped to D8PSK uses limit8DPSK.
            string modFormat = GetModFormat(PacketType);
            if (modFormat.Equals("PI_OVER4_DQPSK"))
            {
                limit = limitDQPSK;
            }
            else
            {
                limit = limit8DPSK;
            }

            int totalLength = symbolDevmV.Length;
            int totalMoreThanLimit = 0;

            for (int i = 0; i < totalLength; i++)
            {
                if (symbolDevmV[i] > limit)
                    totalMoreThanLimit++;
            }

            // Rebuilds earlier failures from the previous percentage. Example: 95% over 1000
            // symbols gives 50; with 500 new symbols, 10 of them over the limit, the result is
            // (1500 - 60) / 1500 = 0.96. The int cast truncates partial symbols.
            totalMoreThanLimit += (int)((1.0 - DEVM99PassPercent / 100.0) * m_totalDEVMLength);
            // Updated only after the carry-over, so the old count weights the old percentage; on
            // the first run after init it is zero and the previous percentage has no effect.
            m_totalDEVMLength += totalLength;
            return ((m_totalDEVMLength - totalMoreThanLimit) / (float)m_totalDEVMLength);   // PassPercent is fraction, not percentage
        }
        #endregion

        #region Bebop messaging
        private void SetupTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "BebopBTDevmHandler");
            // Consumed and cleared by the next ExecuteTask.
            m_isRestarted = true;
        }

        private bool ApplyBebopParameter(System.Collections.Hashtable parameters, string key, float src)
        {
            // Equals compares the boxed stored value with src, type included, so a stored int
            // never equals a float src; the overloads keep each constant boxed as its own type to
            // avoid marking a change on every run.
            bool bChanged = !parameters[key].Equals(src);
            if (bChanged)
                parameters[key] = src;
            return bChanged;
        }
        private bool ApplyBebopParameter(System.Collections.Hashtable parameters, string key, int src)
        {
            bool bChanged = !parameters[key].Equals(src);
            if (bChanged)
                parameters[key] = src;
            return bChanged;
        }
        private bool ApplyBebopParameter(System.Collections.Hashtable parameters, string key, bool src)
        {
            bool bChanged = !parameters[key].Equals(src);
            if (bChanged)
                parameters[key] = src;
            return bChanged;
        }
        private bool ApplyBebopParameter(System.Collections.Hashtable parameters, string key, string src)
        {
            bool bChanged = !parameters[key].Equals(src);
            if (bChanged)
                parameters[key] = src;
            return bChanged;
        }

        private void ApplyParameters()
        {
            if (!m_aborted)
            {
                // The table is fetched from the engine only when empty, which happens after
                // construction or any ClearBebopInterface; later runs compare against the values
                // already pushed.
                if (m_parameterData.Count == 0)
                {
                    m_noError = BebopInterface.getParameterData(m_parameterData, true);
                }
                // Non-short-circuit |= ensures that every parameter is compared and updated even
                // after an earlier one has already changed.
                m_paramsChanged = false;
                lock (m_lock)
                {
                    m_paramsChanged |= ApplyBebopParameter(m_parameterData, BebopParamKeys.SamplingFrequency, (float)m_Variables[NameStrings.SampleRate].Value);
                    m_paramsChanged |= ApplyBebopParameter(m_parameterData, BebopParamKeys.SamplesPerSymbol, c_BebopSamplesPerSymbol);
                    m_paramsChanged |= ApplyBebopParameter(m_parameterData, BebopParamKeys.SymbolRate, c_BebopSymbolRate);
                    m_paramsChanged |= ApplyBebopParameter(m_parameterData, BebopParamKeys.Alpha, c_BebopAlpha);
                    m_paramsChanged |= ApplyBebopParameter(m_parameterData, BebopParamKeys.MeasFilterType, cs_BebopMeasFilterType);
                    m_paramsChanged |= ApplyBebopParameter(m_parameterData, BebopParamKeys.RefFilterType, cs_BebopRefFilterType);
                    m_paramsChanged |= ApplyBebopParameter(m_parameterData, BebopParamKeys.Differential, c_BebopDifferential);
                    m_paramsChanged |= ApplyBebopParameter(m_parameterData, BebopParamKeys.ResultLengthInSymbol, c_BebopSymbolsPerBlock);
                    m_paramsChanged |= ApplyBebopParameter(m_parameterData, BebopParamKeys.UseClientCodeWords, c_BebopUseClientCodeWords);
                    m_paramsChanged |= ApplyBebopParameter(m_parameterData, BebopParamKeys.SyncMode, c_BebopSyncMode);
                    m_paramsChanged |= ApplyBebopParameter(m_parameterData, BebopParamKeys.TimingEstMethod, c_BebopTimingEstMethod);
                    m_paramsChanged |= ApplyBebopParameter(m_parameterData, BebopParamKeys.SecondTimingEst, c_BebopSecondTimingEst);
                    m_paramsChanged |= ApplyBebopParameter(m_parameterData, BebopParamKeys.CompensateIQOffset, (bool)m_Variables[NameStrings.IQCompensation].Value);
                    // The modulation format and code word length both follow PacketType, so
                    // changing the packet type marks parameters changed and re-initialises the
                    // engine.
                    m_paramsChanged |= ApplyBebopParameter(m_parameterData, BebopParamKeys.FlexModulationFormat, GetModFormat(PacketType));
                    m_paramsChanged |= ApplyBebopParameter(m_parameterData, BebopParamKeys.CodeWordLength, GetBitsPerSymbol(PacketType));
                    m_paramsChanged |= ApplyBebopParameter(m_parameterData, BebopParamKeys.BlueToothMeasurementType, c_BebopBlueToothMeasurementType);
                    m_paramsChanged |= ApplyBebopParameter(m_parameterData, BebopParamKeys.BlueToothPNSequenceLength, c_BebopBlueToothPNSequenceLength);
                }
            }
        }

        /// <summary>
        /// The five EDR2 packet types map to PI_OVER4_DQPSK and every other value to D8PSK;
        /// ComputeDEVM99PassPercent compares against this exact string.
        /// </summary>
        private string GetModFormat(BTEnums.PacketTypeEnum paketType)
        {
            string s = "PI_OVER4_DQPSK";
            switch (paketType)
            {
                case BTEnums.PacketTypeEnum.EDR2DH1:
                case BTEnums.PacketTypeEnum.EDR2EV3:
                case BTEnums.PacketTypeEnum.EDR2DH3:
                case BTEnums.PacketTypeEnum.EDR2EV5:
                case BTEnums.PacketTypeEnum.EDR2DH5:
                    s = "PI_OVER4_DQPSK";
                    break;
                default:
                    s = "D8PSK";
                    break;
            }
            return s;
        }

        /// <summary>
        /// Matches GetModFormat: 2 bits for the five EDR2 types (DQPSK) and 3 bits for everything
        /// else (8-phase).
        /// </summary>
        private int GetBitsPerSymbol(BTEnums.PacketTypeEnum paketType)
        {
            int nbits = 3;
            switch (paketType)
            {
                case BTEnums.PacketTypeEnum.EDR2DH1:
                case BTEnums.PacketTypeEnum.EDR2EV3:
                case BTEnums.PacketTypeEnum.EDR2DH3:
                case BTEnums.PacketTypeEnum.EDR2EV5:
                case BTEnums.PacketTypeEnum.EDR2DH5:
                    nbits = 2;
                    break;
                default:
                    nbits = 3;
                    break;
            }
            return nbits;
        }
        #endregion
    }
}
