//*****************************************************************************
// File:
//    CMMBEvmBebopHandler.cs
//*****************************************************************************
using System;
using System.IO;
using System.Diagnostics;
using System.Collections;

using Bebop;

using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC {
    /// <summary>
    /// Runs a CMMB EVM or TS0-decode measurement through a Bebop analysis engine and publishes its
    /// results as named variables. Settings live in m_Variables; Apply copies them into the
    /// engine's parameter table and calls init, SetInputData hands over the acquired complex trace,
    /// and EvmAnalysis runs the engine and flattens its output table into m_BebopResultTable, which
    /// then replaces m_Variables.Table. Setup marks the handler restarted, so the next ExecuteTask
    /// calls Apply first and later runs skip it. In async mode Execute signals an EngineThread that
    /// calls ExecuteTask; in sync mode ExecuteTask runs on the caller.
    /// </summary>
    public class CMMBEvmBebopHandler : BebopHandlerBase, IDisposable {
        /// <summary>
        /// Maximum number of result points: 442368 / 2 = 221184. OnAllocateArraySegments doubles it
        /// back to 442368 floats for each of the measured, reference and error traces.
        /// </summary>
        public const int MAX_RESULT_POINTS   = 442368 / 2;
        /// <summary>
        /// Carrier count used to size the channel frequency and impulse response buffers, which are
        /// allocated at MAX_CARRIER_NUM * 2 = 8192 floats each.
        /// </summary>
        public const int MAX_CARRIER_NUM     = 4096;
        /// <summary>
        /// Capacity in floats of the MER-per-carrier and EVM-per-carrier buffers, one value per
        /// used carrier with no doubling.
        /// </summary>
        public const int MAX_CARRIER_NUM_USED = 3077; 
        /// <summary>
        /// Held by the Enabled setter while it prepares or releases resources, so two toggles
        /// cannot interleave their clear-and-rebuild of the Bebop tables.
        /// </summary>
        protected object m_lock = new Object();
        /// <summary>
        /// Fixed by the constructor. When true, no EngineThread exists: Execute calls ExecuteTask
        /// directly, and AbortTask skips the thread abort.
        /// </summary>
        protected bool m_isSyncMode = false;
        /// <summary>
        /// When true, ExecuteTask calls Apply before analysing. It starts true, SetupTask sets it
        /// back to true, and ExecuteTask clears it after each run.
        /// </summary>
        protected bool m_isRestarted = true;

        /// <summary>
        /// Background thread that runs ExecuteTask when signalled. It is created only when the
        /// handler is not in sync mode and is null otherwise.
        /// </summary>
        protected EngineThread m_thread;

        /// <summary>
        /// Parameter table exchanged with the engine. Apply clears it, lets the engine fill it,
        /// overrides selected keys, and then sends it back.
        /// </summary>
        protected Hashtable m_parameterData = new Hashtable();
        /// <summary>
        /// Output table the engine fills on each run. ConstructOutputData seeds it with one entry
        /// per result key, and EvmAnalysis reads it back.
        /// </summary>
        protected Hashtable m_outputData = new Hashtable();
        /// <summary>
        /// Reused on every run to wrap the Data variable as complex input for the engine.
        /// </summary>
        protected ManagedVector m_inputDataVector = new ManagedVector();
        /// <summary>
        /// Reused by Apply to pass the ModFormatsV variable to the engine as a real vector.
        /// </summary>
        protected ManagedVector m_ModFormats_MV = new ManagedVector();

        // trace (ArraySegmentEx) object
        private ArraySegmentEx<float> m_MeasuredV_AS = new ArraySegmentEx<float>();
        /// <summary>
        /// Like the other trace segments below, this buffer is shared three ways:
        /// ConstructOutputData wraps it in an output vector, Initialize registers it in
        /// m_Variables, and OnAllocateArraySegments sizes it.
        /// </summary>
        private ArraySegmentEx<float> m_ReferenceV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_ErrorV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_MERVsCarrier_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_EVMVsCarrier_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_ChanFreq_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_ChanImp_AS = new ArraySegmentEx<float>();

        /// <summary>
        /// Flattened copy of the latest engine outputs, rebuilt by ApplyBebopResultTable on each
        /// run and installed as m_Variables.Table.
        /// </summary>
        private Hashtable m_BebopResultTable = new Hashtable();

        /// <summary>
        /// Error code from BebopInterface.reportError after the latest go call.
        /// </summary>
        protected int m_error;
        /// <summary>
        /// Return value of the most recent BebopInterface call. Each call overwrites the previous
        /// value.
        /// </summary>
        protected bool m_noError;

        #region Public Static Data

        [System.ComponentModel.Browsable(false)]
        protected EngineThread BebopHandlerThread { get { return m_thread; } }

        #region Trace Parameter
        [ System.ComponentModel.Category("CMMB Bebop Handler Parameters") ]
        public ArraySegmentEx<float> Data {
            // Input trace handed to the engine by SetInputData. ConstructVariables registers it as
            // null, so it must be set before a run.
            get { return (ArraySegmentEx<float>)m_Variables["Data"].Value; }
            set { m_Variables["Data"].Value = value; }
        }
        #endregion

        #region Scalar Parameter
        [ System.ComponentModel.Category("CMMB Bebop Handler Parameters") ]
        public int AcquisitionPoints {
            // Number of complex samples in Data. SetInputData passes twice this value to the
            // engine as the input length.
            get { return (int)m_Variables["AcquisitionPoints"].Value; }
            set { m_Variables["AcquisitionPoints"].Value = value; }
        }

        [ System.ComponentModel.Category("CMMB Bebop Handler Parameters") ]
        public bool DecodeTS0 {
            // When true, Apply selects the engine's "decode" measurement and fixes the demodulated
            // symbol count at 53; otherwise it selects "EVM".
            get { return (bool)m_Variables["DecodeTS0"].Value; }
            set { m_Variables["DecodeTS0"].Value = value; }
        }

        [ System.ComponentModel.Category("CMMB Bebop Handler Parameters") ]
        public bool IsRestart {
            // Exposes the restart flag, so a caller can force Apply to run on the next
            // ExecuteTask.
            get { return m_isRestarted; }
            set { m_isRestarted = value; }
        }

        [ System.ComponentModel.Category("CMMB Bebop Handler Parameters") ]
        public int TxID {
            // Read-only transmitter ID, stored under the key "TxIDNum". It is -999 until a result
            // sets it.
            get { return (int)m_Variables["TxIDNum"].Value; }
        }
        #endregion

        /// <summary>
        /// Key strings used both as m_Variables keys and as engine parameter and output names.
        /// Several constants differ from their values, for example TxID maps to "TxIDNum", so
        /// always look the key up here.
        /// </summary>
        public class NameStrings {
            #region Trace Key String
            public const string Data = "Data";

            public const string AcquisitionPoints = "AcquisitionPoints";

            public const string DecodeTS0 = "DecodeTS0";

            public const string VariableSampledV = "variableSampledV";

            
            public const string EqualOn             = "fofdmEqTraining";
            public const string SymTimeAdj          = "fofdmSymTimeAdj";
            public const string MirrorSpectrumFlag  = "mirrorFreq";
            public const string SamplingFrequency   = "samplingFrequency";
            public const string TrackAmp            = "fofdmTrkAmp";
            public const string TrackPhase          = "fofdmTrkPhase";
            public const string TrackTiming         = "fofdmTrkTiming";
            public const string is8MHzMode          = "is8MHzMode";
            public const string NumSlots            = "numSlots";
            public const string NumDemodSymbols = "numSyms";
            public const string isTriggerMode = "isTriggerMode";
            public const string ModFormatsV = "modFormatsV";
            public const string isSlotSync = "isSlotSync";
            public const string ClockAdjust = "clkAdjust";
            public const string isSrmsEVM = "isSrmsEVM";
            public const string antiAliasFiltEn = "antiAliasFiltEn";
            public const string IsLimitFreeRun = "limitFreeRun";
            public const string DetcTrigDelay = "triggerDelayDetc";
            public const string FrequencyError      = "fofdmFreError";
            public const string MeasuredV           = "fofdmMeasV";
            public const string ReferenceV          = "fofdmRefV";
            public const string ErrorV              = "fofdmErrV";
            public const string EVMvsCarrierV = "fofdmEvmPerSubcarrV";
            public const string EVM = "fofdmEVM";
            public const string DataEVM = "fofdmDataEVM";
            public const string ScatPilotEVM = "fofdmScatPilotEVM";
            public const string ContPilotEVM = "fofdmContPilotEVM";
            public const string EVMPeak = "fofdmEVMPk";
            public const string PkEVMSymbolIndex = "fofdmPkEVMSymbolIndex";
            public const string PkEVMSubcarIndex = "fofdmPkEVMSubcarIndex";
            public const string MERvsCarrierV = "fofdmMERPerSubcarrV";
            public const string MER = "fofdmMER";
            public const string DataMER = "fofdmDataMER";
            public const string ScatPilotMER = "fofdmScatPilotMER";
            public const string ContPilotMER = "fofdmContPilotMER";
            public const string MERPeak = "fofdmMERPk";
            public const string PkMERSymbolIndex = "fofdmPkMERSymbolIndex";
            public const string PkMERSubcarIndex = "fofdmPkMERSubcarIndex";
            public const string MagE = "MagE";
            public const string peakMagE = "peakMagE";
            public const string peakMagEIndex = "peakMagEIndex";
            public const string PhaseE = "PhaseE";
            public const string peakPhaseE = "peakPhaseE";
            public const string peakPhaseEIndex = "peakPhaseEIndex";
            public const string ChanFreqV = "fofdmChanFreqV";
            public const string ChanImpV = "fofdmChanImpV";
            public const string AI                  = "fofdmIQGainImb";
            public const string QE                  = "fofdmIQQuadErr";
            public const string TimingSkew          = "fofdmIQTimingSkew";
            public const string ErrPwr              = "ErrPwr";
            public const string RefPwr              = "RefPwr";
            public const string RSCodeRate          = "RSCodeRate";
            public const string ByteInterleaveMode  = "ByteInterleaveMode";
            public const string LDPCCodeRate        = "LDPCCodeRate";
            public const string ModType             = "modMode";
            public const string ScrambMode          = "scramblerMode";
            public const string LCHLen              = "ntimeSlots";
            public const string LCHStart            = "TSStartNum";
            public const string SyncInitialOffset   = "initialOffset";
            public const string SyncCurrentSlot     = "currentSlot";
            public const string IsFrameSync       = "muxFrameSync";
            public const string TriggerDelayCalc  = "triggerDelay";
            public const string TxID  = "TxIDNum";            
            #endregion
        }

        #endregion

        #region Constructors
        /// <summary>
        /// In async mode, the "Execute" event is bound to ExecuteTask on a new EngineThread, and
        /// Execute() raises it. Sync mode creates no thread.
        /// </summary>
        public CMMBEvmBebopHandler(bool isSync, IBebopServer bebopServer) : base(bebopServer) {
            m_isSyncMode = isSync;
            if (!isSync) {
                m_thread = new EngineThread(this.ToString());
                m_thread.AddMethod("Execute", new EngineThread.EventDelegate(ExecuteTask));
            }
        }
        #endregion
        #region Private Functions
        /// <summary>
        /// Empties both engine tables. Because Hashtable.Add throws on an existing key, this must
        /// run before ConstructOutputData refills m_outputData.
        /// </summary>
        public void ClearBebopInterface() {
            m_parameterData.Clear();
            m_outputData.Clear();
        }

        /// <summary>
        /// Registers every variable with its default. All array-valued results share the single
        /// one-element floatArray instance as a placeholder until real results replace them.
        /// </summary>
        protected override void ConstructVariables() {
            float[] floatArray = new float[1];

            m_Variables.Add(NameStrings.Data, null);
            m_Variables.Add(NameStrings.AcquisitionPoints, 20000);
            m_Variables.Add(NameStrings.DecodeTS0, false);
            m_Variables.Add(NameStrings.EqualOn, true);
            m_Variables.Add(NameStrings.SymTimeAdj, -0.3);
            m_Variables.Add(NameStrings.MirrorSpectrumFlag, false);
            m_Variables.Add(NameStrings.SamplingFrequency, 15000000.0);
            m_Variables.Add(NameStrings.TrackAmp, true);
            m_Variables.Add(NameStrings.TrackPhase, true);
            m_Variables.Add(NameStrings.TrackTiming, true);
            m_Variables.Add(NameStrings.is8MHzMode, true);
            m_Variables.Add(NameStrings.NumSlots, 1);
            m_Variables.Add(NameStrings.NumDemodSymbols, 4);
            m_Variables.Add(NameStrings.isTriggerMode, false);
            m_Variables.Add(NameStrings.ModFormatsV, null);
            m_Variables.Add(NameStrings.isSlotSync, false);
            m_Variables.Add(NameStrings.ClockAdjust, 0);
            m_Variables.Add(NameStrings.isSrmsEVM, true);
            m_Variables.Add(NameStrings.antiAliasFiltEn, false);
            m_Variables.Add(NameStrings.IsLimitFreeRun, false);
            m_Variables.Add(NameStrings.DetcTrigDelay, false);
            m_Variables.Add(NameStrings.FrequencyError, 0.0);
            m_Variables.Add(NameStrings.EVM, floatArray);
            m_Variables.Add(NameStrings.DataEVM, floatArray);
            m_Variables.Add(NameStrings.ScatPilotEVM, floatArray);
            m_Variables.Add(NameStrings.ContPilotEVM, floatArray);
            m_Variables.Add(NameStrings.EVMPeak, floatArray);
            m_Variables.Add(NameStrings.PkEVMSymbolIndex, floatArray);
            m_Variables.Add(NameStrings.PkEVMSubcarIndex, floatArray);
            m_Variables.Add(NameStrings.MER, floatArray);
            m_Variables.Add(NameStrings.DataMER, floatArray);
            m_Variables.Add(NameStrings.ScatPilotMER, floatArray);
            m_Variables.Add(NameStrings.ContPilotMER, floatArray);
            m_Variables.Add(NameStrings.MERPeak, floatArray);
            m_Variables.Add(NameStrings.PkMERSymbolIndex, floatArray);
            m_Variables.Add(NameStrings.PkMERSubcarIndex, floatArray);
            m_Variables.Add(NameStrings.MagE, floatArray);
            m_Variables.Add(NameStrings.peakMagE, floatArray);
            m_Variables.Add(NameStrings.peakMagEIndex, floatArray);
            m_Variables.Add(NameStrings.PhaseE, floatArray);
            m_Variables.Add(NameStrings.peakPhaseE, floatArray);
            m_Variables.Add(NameStrings.peakPhaseEIndex, floatArray);            
            m_Variables.Add(NameStrings.AI, 0.0);
            m_Variables.Add(NameStrings.QE, 0.0);
            m_Variables.Add(NameStrings.TimingSkew, 0.0);
            m_Variables.Add(NameStrings.ErrPwr, floatArray);
            m_Variables.Add(NameStrings.RefPwr, floatArray);
            m_Variables.Add(NameStrings.RSCodeRate, floatArray);
            m_Variables.Add(NameStrings.ByteInterleaveMode, floatArray);
            m_Variables.Add(NameStrings.LDPCCodeRate, floatArray);
            m_Variables.Add(NameStrings.ModType, floatArray);
            m_Variables.Add(NameStrings.ScrambMode, floatArray);
            m_Variables.Add(NameStrings.LCHLen, floatArray);
            m_Variables.Add(NameStrings.LCHStart, floatArray);
            m_Variables.Add(NameStrings.SyncInitialOffset, 0);
            m_Variables.Add(NameStrings.SyncCurrentSlot, 0);
            m_Variables.Add(NameStrings.IsFrameSync, false);
            m_Variables.Add(NameStrings.TriggerDelayCalc,  0.0);
            m_Variables.Add(NameStrings.TxID, -999);  // tx id is invalid at default                 
        }

        /// <summary>
        /// Seeds the output table so that every result key exists before the engine runs. The seven
        /// trace entries wrap the handler's own ArraySegmentEx buffers; the other array results get
        /// empty vectors, and scalars start at zero, false or -999. Calling it twice on the same
        /// table without clearing throws, because Hashtable.Add rejects duplicate keys.
        /// </summary>
        protected void ConstructOutputData(Hashtable outputData) {
            ManagedVector MeasuredV_MV = new ManagedVector();
            ManagedVector ReferenceV_MV = new ManagedVector();
            ManagedVector ErrorV_MV = new ManagedVector();
            ManagedVector MERVsCarrier_MV = new ManagedVector();
            ManagedVector EVMVsCarrier_MV = new ManagedVector();
            ManagedVector ChanFreq_MV = new ManagedVector();
            ManagedVector ChanImp_MV = new ManagedVector();

            MeasuredV_MV.Data = m_MeasuredV_AS;
            ReferenceV_MV.Data = m_ReferenceV_AS;
            ErrorV_MV.Data = m_ErrorV_AS;
            MERVsCarrier_MV.Data = m_MERVsCarrier_AS;
            EVMVsCarrier_MV.Data = m_EVMVsCarrier_AS;
            ChanFreq_MV.Data = m_ChanFreq_AS;
            ChanImp_MV.Data = m_ChanImp_AS;

            outputData.Add(NameStrings.FrequencyError, 0.0);
            outputData.Add(NameStrings.MeasuredV, MeasuredV_MV);
            outputData.Add(NameStrings.ReferenceV, ReferenceV_MV);
            outputData.Add(NameStrings.ErrorV, ErrorV_MV);
            outputData.Add(NameStrings.EVMvsCarrierV, EVMVsCarrier_MV);
            outputData.Add(NameStrings.EVM, new ManagedVector());
            outputData.Add(NameStrings.DataEVM, new ManagedVector());
            outputData.Add(NameStrings.ScatPilotEVM, new ManagedVector());
            outputData.Add(NameStrings.ContPilotEVM, new ManagedVector());
            outputData.Add(NameStrings.EVMPeak, new ManagedVector());
            outputData.Add(NameStrings.PkEVMSymbolIndex, new ManagedVector());
            outputData.Add(NameStrings.PkEVMSubcarIndex, new ManagedVector());
            outputData.Add(NameStrings.MERvsCarrierV, MERVsCarrier_MV);
            outputData.Add(NameStrings.MER, new ManagedVector());
            outputData.Add(NameStrings.DataMER, new ManagedVector());
            outputData.Add(NameStrings.ScatPilotMER, new ManagedVector());
            outputData.Add(NameStrings.ContPilotMER, new ManagedVector());
            outputData.Add(NameStrings.MERPeak, new ManagedVector());
            outputData.Add(NameStrings.PkMERSymbolIndex, new ManagedVector());
            outputData.Add(NameStrings.PkMERSubcarIndex, new ManagedVector());
            outputData.Add(NameStrings.MagE, new ManagedVector());
            outputData.Add(NameStrings.peakMagE, new ManagedVector());
            outputData.Add(NameStrings.peakMagEIndex, new ManagedVector());
            outputData.Add(NameStrings.PhaseE, new ManagedVector());
            outputData.Add(NameStrings.peakPhaseE, new ManagedVector());
            outputData.Add(NameStrings.peakPhaseEIndex, new ManagedVector());           
            outputData.Add(NameStrings.ChanFreqV, ChanFreq_MV);
            outputData.Add(NameStrings.ChanImpV, ChanImp_MV);
            outputData.Add(NameStrings.AI, 0.0);
            outputData.Add(NameStrings.QE, 0.0);
            outputData.Add(NameStrings.TimingSkew, 0.0);           
            outputData.Add(NameStrings.ErrPwr, new ManagedVector());
            outputData.Add(NameStrings.RefPwr, new ManagedVector());
            outputData.Add(NameStrings.RSCodeRate, new ManagedVector());
            outputData.Add(NameStrings.ByteInterleaveMode, new ManagedVector());
            outputData.Add(NameStrings.LDPCCodeRate, new ManagedVector());
            outputData.Add(NameStrings.ModType, new ManagedVector());
            outputData.Add(NameStrings.ScrambMode, new ManagedVector());
            outputData.Add(NameStrings.LCHLen, new ManagedVector());
            outputData.Add(NameStrings.LCHStart, new ManagedVector());
            outputData.Add(NameStrings.SyncInitialOffset, 0);
            outputData.Add(NameStrings.SyncCurrentSlot, 0);
            outputData.Add(NameStrings.IsFrameSync, false);
            outputData.Add(NameStrings.TriggerDelayCalc, 0.0);
            outputData.Add(NameStrings.TxID, -999);
        }
        #endregion

        #region Override Public Functions
        /// <summary>
        /// To enable (and prepare for running) or disable this object.
        /// </summary>
        public override bool Enabled {
            get { return m_Enabled; }
            set {
                // The base setter runs first. Then, under m_lock, enabling rebuilds the engine
                // tables and disabling clears them and resets all settings and results. m_Enabled,
                // which the getter returns, is updated last.
                base.Enabled = value;
                lock (m_lock) {
                    if (value) {
                        PrepareResources();
                    }
                    else {
                        ReleaseResources();
                    }
                }
                m_Enabled = value;
            }
        }

        protected override void AbortTask() {
            // The flag is set before the engine abort so that a running EvmAnalysis sees it after
            // go returns and skips reading outputs. The thread abort is skipped in sync mode
            // because no thread exists.
            m_aborted = true;
            BebopInterface.abortMeas();
            if (!m_isSyncMode) {
                m_thread.SafeAbort();
            }
        }

        public override void Initialize(IMac obj) {
            // Only writes a trace message. The handler's setup happens in the parameterless
            // overload.
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "BebopEVMDigitalVideoHandler");
        }

        /// <summary>
        /// Sets up the engine tables and mediator, then publishes the seven trace buffers in
        /// m_Variables under their output key names.
        /// </summary>
        public virtual void Initialize() {           
            InitBebopInterface();
           
            m_Variables.Add(NameStrings.MeasuredV, m_MeasuredV_AS);
            m_Variables.Add(NameStrings.ReferenceV, m_ReferenceV_AS);
            m_Variables.Add(NameStrings.ErrorV, m_ErrorV_AS);
            m_Variables.Add(NameStrings.MERvsCarrierV, m_MERVsCarrier_AS);
            m_Variables.Add(NameStrings.EVMvsCarrierV, m_EVMVsCarrier_AS);
            m_Variables.Add(NameStrings.ChanFreqV, m_ChanFreq_AS);
            m_Variables.Add(NameStrings.ChanImpV, m_ChanImp_AS);
        }

        /// <summary>
        /// Does nothing while BebopInterface is null. Otherwise it rebuilds m_outputData from empty
        /// and selects the "CMMB" mediator.
        /// </summary>
        private void InitBebopInterface() {
            if (BebopInterface != null) {
                ClearBebopInterface();
                ConstructOutputData(m_outputData);

                BebopInterface.setMediator("CMMB");
            }
        }

        /// <summary>
        /// Each segment is allocated at full capacity and then resized to length zero, so traces
        /// start empty but can later grow to 442368, 3077 or 8192 floats without a new allocation.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args) {
            base.OnAllocateArraySegments(sender, args);

            AllocSegment<float>(m_MeasuredV_AS, CMMBEvmBebopHandler.MAX_RESULT_POINTS * 2); 
            m_MeasuredV_AS.Resize(0);
            AllocSegment<float>(m_ReferenceV_AS, CMMBEvmBebopHandler.MAX_RESULT_POINTS * 2);
            m_ReferenceV_AS.Resize(0);
            AllocSegment<float>(m_ErrorV_AS, CMMBEvmBebopHandler.MAX_RESULT_POINTS * 2);
            m_ErrorV_AS.Resize(0);
            AllocSegment<float>(m_MERVsCarrier_AS, CMMBEvmBebopHandler.MAX_CARRIER_NUM_USED);
            m_MERVsCarrier_AS.Resize(0);
            AllocSegment<float>(m_EVMVsCarrier_AS, CMMBEvmBebopHandler.MAX_CARRIER_NUM_USED);
            m_EVMVsCarrier_AS.Resize(0);
            AllocSegment<float>(m_ChanFreq_AS, CMMBEvmBebopHandler.MAX_CARRIER_NUM *2);
            m_ChanFreq_AS.Resize(0);
            AllocSegment<float>(m_ChanImp_AS, CMMBEvmBebopHandler.MAX_CARRIER_NUM *2);
            m_ChanImp_AS.Resize(0);     
        }

        /// <summary>
        /// ConstructOutputData runs here and again inside InitBebopInterface. Each run is preceded
        /// by a clear, so the table ends up with one set of entries, and the mediator is set only
        /// when an interface exists.
        /// </summary>
        public override void PrepareResources() {
            ClearBebopInterface();
            ConstructOutputData(m_outputData);
            InitBebopInterface();
        }

        /// <summary>
        /// Clears the engine tables, then restores settings to their defaults and empties all trace
        /// buffers.
        /// </summary>
        public override void ReleaseResources() {
            ClearBebopInterface();
            ResetTracesAndScalarResults();
        }

        /// <summary>
        /// Disabled handlers ignore Setup. Otherwise the restart flag is set, so the next
        /// ExecuteTask reapplies the parameters.
        /// </summary>
        public override void Setup() {
            if (!m_Enabled) {
                return;
            }

            SetupTask();
            m_aborted = false;
        }

        /// <summary>
        /// Disabled handlers ignore Execute. In async mode this returns right after signalling, and
        /// the analysis finishes later on m_thread.
        /// </summary>
        public override void Execute() {
            if (!m_Enabled) {
                return;
            }

            // In sync mode m_thread is null, so ExecuteTask runs here.
            if (m_isSyncMode) {
                // ExecuteTask runs on the calling thread and is complete when Execute returns.
                ExecuteTask();
                return;
            }
            m_thread.SignalEvent("Execute");
        }

        public void Execute(string command) {
            if (!m_Enabled) {
                return;
            }

            // The event name is "Execute" followed by command, so a command of "X" signals
            // "ExecuteX" on m_thread. The constructor binds only the plain "Execute" name to
            // ExecuteTask.
            string executeString = "Execute" + command;
            m_thread.SignalEvent(executeString);
        }
        #endregion

        /// <summary>
        /// Restores the measurement settings and replaces all scalar and array results with
        /// placeholders. The one-element arrays are shared by many keys, and TxID returns to -999.
        /// It then resizes each trace buffer to zero, keeping its allocation.
        /// </summary>
        protected void ResetTracesAndScalarResults() {
            double[] doubleArray = new double[1];
            float[] floatArray = new float[1];

            m_Variables[NameStrings.EqualOn].Value = true;
            m_Variables[NameStrings.SymTimeAdj].Value = -0.3;
            m_Variables[NameStrings.MirrorSpectrumFlag].Value = false;
            m_Variables[NameStrings.SamplingFrequency].Value = 15000000.0;
            m_Variables[NameStrings.TrackAmp].Value = true;
            m_Variables[NameStrings.TrackPhase].Value = true;
            m_Variables[NameStrings.TrackTiming].Value = true;
            m_Variables[NameStrings.is8MHzMode].Value = true;
            m_Variables[NameStrings.NumSlots].Value = 1;
            m_Variables[NameStrings.NumDemodSymbols].Value = 4;
            m_Variables[NameStrings.isTriggerMode].Value = true;                    
            m_Variables[NameStrings.isSlotSync].Value = false;
            m_Variables[NameStrings.ClockAdjust].Value = 0.0;
            m_Variables[NameStrings.isSrmsEVM].Value = true;
            m_Variables[NameStrings.antiAliasFiltEn].Value = false;
            m_Variables[NameStrings.IsLimitFreeRun].Value = false;
            m_Variables[NameStrings.DetcTrigDelay].Value = false;
            m_Variables[NameStrings.FrequencyError].Value = 0.0;
            m_Variables[NameStrings.EVM].Value = floatArray;
            m_Variables[NameStrings.DataEVM].Value = floatArray;
            m_Variables[NameStrings.ScatPilotEVM].Value = floatArray;
            m_Variables[NameStrings.ContPilotEVM].Value = floatArray;
            m_Variables[NameStrings.EVMPeak].Value = floatArray;
            m_Variables[NameStrings.PkEVMSymbolIndex].Value = floatArray;
            m_Variables[NameStrings.PkEVMSubcarIndex].Value = floatArray;
            m_Variables[NameStrings.MER].Value = floatArray;
            m_Variables[NameStrings.DataMER].Value = floatArray;
            m_Variables[NameStrings.ScatPilotMER].Value = floatArray;
            m_Variables[NameStrings.ContPilotMER].Value = floatArray;
            m_Variables[NameStrings.MERPeak].Value = floatArray;
            m_Variables[NameStrings.PkMERSymbolIndex].Value = floatArray;
            m_Variables[NameStrings.PkMERSubcarIndex].Value = floatArray;
            m_Variables[NameStrings.MagE].Value = floatArray;
            m_Variables[NameStrings.peakMagE].Value = floatArray;
            m_Variables[NameStrings.peakMagEIndex].Value = floatArray;
            m_Variables[NameStrings.PhaseE].Value = floatArray;
            m_Variables[NameStrings.peakPhaseE].Value = floatArray;
            m_Variables[NameStrings.peakPhaseEIndex].Value = floatArray;
            m_Variables[NameStrings.AI].Value = doubleArray;
            m_Variables[NameStrings.QE].Value = doubleArray ;
            m_Variables[NameStrings.TimingSkew].Value = doubleArray;
            m_Variables[NameStrings.ErrPwr].Value = floatArray;
            m_Variables[NameStrings.RefPwr].Value = floatArray;
            m_Variables[NameStrings.RSCodeRate].Value = floatArray;
            m_Variables[NameStrings.ByteInterleaveMode].Value = floatArray;
            m_Variables[NameStrings.LDPCCodeRate].Value = floatArray;
            m_Variables[NameStrings.ModType].Value = floatArray;
            m_Variables[NameStrings.ScrambMode].Value = floatArray;
            m_Variables[NameStrings.LCHLen].Value = floatArray;
            m_Variables[NameStrings.LCHStart].Value = floatArray;
            m_Variables[NameStrings.SyncInitialOffset].Value = 0;
            m_Variables[NameStrings.SyncCurrentSlot].Value = 0;
            m_Variables[NameStrings.IsFrameSync].Value = false;
            m_Variables[NameStrings.TriggerDelayCalc].Value = doubleArray;
            m_Variables[NameStrings.TxID].Value = -999;

            // Resizing to zero keeps the allocation made in OnAllocateArraySegments, so the next
            // run can refill the buffers without allocating again.
            m_MeasuredV_AS.Resize(0);
            m_ReferenceV_AS.Resize(0);
            m_ErrorV_AS.Resize(0);
            m_MERVsCarrier_AS.Resize(0);
            m_EVMVsCarrier_AS.Resize(0);
            m_ChanFreq_AS.Resize(0);
            m_ChanImp_AS.Resize(0);
        }

        /// <summary>
        /// Configures the engine for one measurement. It selects decode or EVM, fetches the
        /// engine's current parameter table, overrides the handler-controlled keys with values from
        /// m_Variables, then sends the table back and calls init. Keys not set here keep the
        /// engine's own values.
        /// </summary>
        public void Apply() {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Apply", "BebopEVMDigitalVideoHandler");

            if (DecodeTS0) {
                m_noError =  BebopInterface.setMeasurement("decode");
            }
            else {
                m_noError = BebopInterface.setMeasurement("EVM");
            }

            m_parameterData.Clear();
            // Fetching first means the table holds every engine parameter, so the overrides below
            // change only the listed keys.
            m_noError = BebopInterface.getParameterData(m_parameterData, true);

            m_parameterData[NameStrings.EqualOn] = m_Variables[NameStrings.EqualOn].Value;
            m_parameterData[NameStrings.SymTimeAdj] = m_Variables[NameStrings.SymTimeAdj].Value;
            m_parameterData[NameStrings.MirrorSpectrumFlag] = m_Variables[NameStrings.MirrorSpectrumFlag].Value;
            m_parameterData[NameStrings.SamplingFrequency] = m_Variables[NameStrings.SamplingFrequency].Value;
            m_parameterData[NameStrings.TrackAmp] = m_Variables[NameStrings.TrackAmp].Value;
            m_parameterData[NameStrings.TrackPhase] = m_Variables[NameStrings.TrackPhase].Value;
            m_parameterData[NameStrings.TrackTiming] = m_Variables[NameStrings.TrackTiming].Value;
            m_parameterData[NameStrings.is8MHzMode] = m_Variables[NameStrings.is8MHzMode].Value;
            m_parameterData[NameStrings.NumSlots] = m_Variables[NameStrings.NumSlots].Value;
            if (DecodeTS0) {
                // Decode mode always demodulates 53 symbols, whatever NumDemodSymbols holds. EVM
                // mode uses the variable, which defaults to 4.
                m_parameterData[NameStrings.NumDemodSymbols] = 53;
            }
            else {
                m_parameterData[NameStrings.NumDemodSymbols] = m_Variables[NameStrings.NumDemodSymbols].Value;
            }                      
            m_parameterData[NameStrings.isTriggerMode] = m_Variables[NameStrings.isTriggerMode].Value;
            m_parameterData[NameStrings.IsLimitFreeRun] = m_Variables[NameStrings.IsLimitFreeRun].Value;

            // Apply expects ModFormatsV to hold an ArraySegmentEx<float>. Its Length becomes the
            // vector length sent to the engine as a real vector.
            m_ModFormats_MV.Data = m_Variables[NameStrings.ModFormatsV].Value;
            m_ModFormats_MV.Type = "Real";
            m_ModFormats_MV.Length = ((ArraySegmentEx<float>)(m_Variables[NameStrings.ModFormatsV].Value)).Length; 
            m_parameterData[NameStrings.ModFormatsV] = m_ModFormats_MV;

            m_parameterData[NameStrings.isSlotSync] = m_Variables[NameStrings.isSlotSync].Value;
            m_parameterData[NameStrings.ClockAdjust] = m_Variables[NameStrings.ClockAdjust].Value;
            m_parameterData[NameStrings.isSrmsEVM] = m_Variables[NameStrings.isSrmsEVM].Value;
            m_parameterData[NameStrings.antiAliasFiltEn] = m_Variables[NameStrings.antiAliasFiltEn].Value;
            m_parameterData[NameStrings.DetcTrigDelay]   = m_Variables[NameStrings.DetcTrigDelay].Value;

            // init runs only after the full parameter table has been sent, so the engine
            // initialises with the overridden values.
            m_noError = BebopInterface.setParameterData(m_parameterData); 
            m_noError = BebopInterface.init();
        }

        #region Disposal Support
        /// <summary>
        /// The thread is disposed only on the disposing path, but m_thread is nulled either way.
        /// Base disposal runs last.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (m_thread != null) {
                    m_thread.Dispose();
                }
            }
            m_thread = null;

            base.Dispose(disposing);
        }
        #endregion

        #region Private Functions

        /// <summary>
        /// Applies the parameters only on the first run after construction, Setup or IsRestart =
        /// true, then analyses and raises completion. Clearing the flag afterwards makes repeated
        /// runs reuse the engine configuration.
        /// </summary>
        public void ExecuteTask() {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "BebopEVMDigitalVideoHandler");

            //set parameter if this is new handler(new session) or state recall
            if (m_isRestarted) {
                Apply();
            }

            EvmAnalysis();
            OnCompleted();
            m_isRestarted = false;

            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "BebopEVMDigitalVideoHandler");
        }

        public void EvmAnalysis() {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "EvmAnalysis Begin", "BebopEVMDigitalVideoHandler");

            // Input is set before go, so the engine analyses the current Data trace.
            SetInputData();

            m_noError = BebopInterface.go();
            m_error = BebopInterface.reportError();
            // After an abort, the output table is not read and m_Variables keeps the previous
            // run's results.
            if (m_aborted) {
                return;
            }

            // The engine fills m_outputData, then ApplyBebopResultTable flattens it and installs
            // it as the variable table.
            m_noError = BebopInterface.getOutputData(m_outputData, true);
            ApplyBebopResultTable(m_outputData);

            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "EvmAnalysis End", "BebopEVMDigitalVideoHandler");
        }

        public virtual void SetInputData() {
            //  setup Trace input data and length
            m_inputDataVector.Data = m_Variables["Data"].Value;
            // Data is passed as complex samples stored as interleaved floats. With the default
            // 20000 acquisition points, the length is 40000.
            m_inputDataVector.Type = "Complex";
            int acqPts = (int)m_Variables["AcquisitionPoints"].Value;
            m_inputDataVector.Length = acqPts * 2;  // /* acquisition trace length = (acquisitionPoints)complex (double)values*/

            // set input data
            object inputData = m_inputDataVector;
            m_noError = BebopInterface.setInputData("variableSampledV", inputData);
        }

        /// <summary>
        /// Rebuilds m_BebopResultTable from scratch on every run, so keys missing from this run's
        /// output do not carry over from an earlier run.
        /// </summary>
        private void ApplyBebopResultTable(Hashtable bebopResults) {
            if (m_BebopResultTable == null) {
                m_BebopResultTable = new Hashtable();
            }
            else {
                m_BebopResultTable.Clear();
            }

            // Each key comes from a Hashtable, so each key reaches ExtractResultObject once and
            // the Add calls cannot collide.
            foreach (string key in bebopResults.Keys) {
                object subBeboobResult = bebopResults[key];
                ExtractResultObject(subBeboobResult, key);
            }

            m_Variables.Table = m_BebopResultTable;
        }

        /// <summary>
        /// Stores one plain value per key. ManagedVector entries contribute their Data. Bit vectors
        /// are kept only when their data is bool[] or int[] and are otherwise left out of the
        /// table. Arrays recurse on element 0, so a double[] of {1.5, 2.0} stores 1.5. Any other
        /// object is stored as is.
        /// </summary>
        private void ExtractResultObject(object target, string key) {
            if (target is ManagedVector) {
                m_BebopResultTable.Add(key, ((ManagedVector)target).Data);
            }
            else if (target is ManagedBitVector) {
                object bitvector = ((ManagedBitVector)target).Data;
                if (bitvector is bool[] || bitvector is int[]) {
                    m_BebopResultTable.Add(key, ((ManagedBitVector)target).Data);
                }
            }
            else if (target is Array) {
                Array t = target as Array;
                ExtractResultObject(t.GetValue(0), key);
            }
            else {
                m_BebopResultTable.Add(key, target);
            }
        }

        /// <summary>
        /// Resets the abort flag and forces the next ExecuteTask to call Apply.
        /// </summary>
        public void SetupTask() {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "EdgeEvmBebopHandler");
            m_aborted = false;
            m_isRestarted = true;
        }

        /// <summary>
        /// Copies a float[] result from m_outputData into a variable. A missing entry, an entry
        /// that is not a ManagedVector, or data that is not float[] all store an empty float array
        /// instead.
        /// </summary>
        private void PutBebopVectorIntoVariable(string variableKey, string bebopString) {
            if (m_outputData[bebopString] != null) {
                if (m_outputData[bebopString] is ManagedVector) {
                    if (((ManagedVector)m_outputData[bebopString]).Data is float[]) {
                        m_Variables[variableKey].Value = ((ManagedVector)m_outputData[bebopString]).Data;
                    }
                    else {
                        m_Variables[variableKey].Value = new float[0];
                    }
                }
                else {
                    m_Variables[variableKey].Value = new float[0];
                }
            }
            else {
                m_Variables[variableKey].Value = new float[0];
            }
        }

        #endregion
    }
}
