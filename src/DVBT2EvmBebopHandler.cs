/*
 * Runs DVB-T2 EVM, MER, decode and sync analysis on a native engine reached through
 * BebopInterface, and turns framework settings and raw I/Q samples into scalar and vector results.
 * Settings and results are kept in the base class's m_Variables table under the keys in
 * NameStrings. Apply copies the settings into m_parameterData, chooses the measurement and
 * initializes the engine. EvmAnalysis passes the samples in, runs the engine, fills m_outputData
 * and moves it into m_Variables with one table swap. Setup and Execute do nothing until Enabled
 * has been set true, which also allocates the result segments. Execute runs ExecuteTask inline in
 * sync mode, or on an EngineThread otherwise.
 */
namespace Agilent.SA.MAC
{
    using System;
    using System.Diagnostics;
    using Agilent.SA.InstInterfaces;
    using Bebop;
    using System.ComponentModel;
    using Agilent.Common.MemoryManager;
    using System.Collections;

    /// <summary>
    /// This mac handler provides communications between SA .NET and the Bebop VSA native engine.
    /// </summary>
    public class DVBT2EvmBebopHandler : BebopHandlerBase, IDisposable
    {
        /// <summary>
        /// Max. result points size of the trace  
        /// </summary>
        public const int MAX_RESULT_POINTS = 2450000;
        /// <summary>
        /// Max. result points per symbol points size of the trace
        /// All the symbols use this number, not 1217
        /// </summary>
        public const int MAX_L1RESULT_POINTS = 27841;

        /// <summary>
        /// Max. PLP number
        /// </summary>
        public const int MAX_PLPNum = 256;

        /// <summary>
        /// Max. carrier number, 6913--8mhz; 27841--1.7Mhz FFT_size = 32k
        /// </summary>
        private const int MAX_CARRIER_NUM_USED = 27841;

        /// <summary>
        /// Max. fft size, FFT_size = 32k
        /// </summary>
        private const int MAX_CARRIER_NUM = 32768;

        /// <summary>
        /// Fixed by the constructor and never changed afterwards. When true, Execute runs
        /// ExecuteTask on the calling thread and no EngineThread exists. When false, the analysis
        /// runs on m_thread, and AbortTask also aborts that thread after asking the engine to stop.
        /// </summary>
        protected bool m_isSyncMode;
        /// <summary>
        /// Created only by the constructor and only when not in sync mode, so it is null for a
        /// sync-mode handler. Dispose releases it when disposing explicitly and always sets the
        /// field back to null.
        /// </summary>
        protected EngineThread m_thread;

        /// <summary>
        /// Engine error code read by EvmAnalysis after each go() attempt. The value 6000 is the one
        /// code treated specially: it sets DynamicDecodeError and ends the run before any output is
        /// fetched.
        /// </summary>
        protected int m_error;
        /// <summary>
        /// Error code read from the engine right after init() at the end of Apply. EvmAnalysis
        /// calls go() only while this is zero, so a failed init stops the engine from running on
        /// later executes until Apply runs again and init succeeds.
        /// </summary>
        protected int m_initError;
        /// <summary>
        /// Backing field of GoDecode. Apply tests it before GoSync, so when both flags are true the
        /// DECODE measurement is chosen and FrameLen is forced to 0.0.
        /// </summary>
        protected bool m_goDecodeFlow;
        /// <summary>
        /// Backing field of GoSync. It only takes effect when GoDecode is false; then Apply selects
        /// SYNC and passes the FrameLen setting from m_Variables to the engine.
        /// </summary>
        protected bool m_goSyncFlow;
        /// <summary>
        /// Rewritten by every EvmAnalysis run: true when the engine reported 6000, false for any
        /// other code.
        /// </summary>
        protected bool m_DynamicDecodeError;
        /// <summary>
        /// Copy of the StaticScheduling decision made in Apply. It stays false until Apply has run
        /// once and then keeps the value from the most recent Apply.
        /// </summary>
        protected bool m_staticFlag;
        /// <summary>
        /// Receives the boolean result of engine calls in Apply, EvmAnalysis and SetInputData; each
        /// call overwrites it, so it only reflects the most recent call.
        /// </summary>
        protected bool m_noError;
        
        /// <summary>
        /// Hidden from property browsers. Derived classes reach the engine thread here, which is
        /// null when the handler was built in sync mode.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        protected EngineThread BebopHandlerThread
        {
            get
            {
                return m_thread;
            }
        }

        /// <summary>
        /// Raw i/q data passed to the bebop engine.
        /// </summary>
        /// <value></value>
        [CategoryAttribute("DVBT2 Bebop Handler Parameters")]
        public ArraySegmentEx<float> Data
        {
            set 
            {
                // Stored untyped in m_Variables. SetInputData reads the value from there and
                // describes it to the engine as complex data with two floats per point, so the
                // buffer must be set before Execute runs.
                m_Variables[NameStrings.Data].Value = value;
            }
            get
            {
                // The getter unboxes whatever m_Variables holds under this key. Anything stored
                // there by another route must also be an ArraySegmentEx<float>.
                return (ArraySegmentEx<float>)m_Variables[NameStrings.Data].Value;
            } 
        }

        /// <summary>
        /// getter setter of accumulated data length 
        /// </summary>
        [CategoryAttribute("DVBT2 Bebop Handler Parameters")]
        public int AcquisitionPoints
        {
            set
            {
                // Counts complex points, not floats. SetInputData passes twice this value as the
                // vector length; for example, the default 20000 gives a 40000-float input.
                m_Variables[NameStrings.AcquisitionPoints].Value = value;
            }
            get
            {
                // The (int) unboxing cast requires the stored value to be a boxed int. A double or
                // long stored under this key would make the getter throw InvalidCastException.
                return (int)m_Variables[NameStrings.AcquisitionPoints].Value;
            }
        }

        /// <summary>
        /// Re-apply the parameters before the next analysis.
        /// </summary>
        [CategoryAttribute("CMMB Bebop Handler Parameters")]
        public bool IsRestart
        {
            set
            {
                // Setting this true makes the next ExecuteTask call Apply before analysing.
                // ExecuteTask sets it back to false after every run, and SetupTask sets it true
                // again.
                m_isRestarted = value;
            }
            get
            {
                return m_isRestarted;
            }
        }

        /// <summary>
        /// Sampling frequency
        /// </summary>
        [CategoryAttribute("DigitalVideo Demod Handler Parameters")]
        public float SamplingFrequency
        {
            set
            {
                // Like every setting, this reaches the engine only when Apply copies it into
                // m_parameterData. Changing it between runs has no effect until a restart is
                // pending.
                m_Variables[NameStrings.SamplingFrequency].Value = value;
            }
            get
            {
                // The default from ConstructVariables is the float 15.0e6f, which matches this
                // unboxing cast. A value stored as double under this key would make the getter
                // throw.
                return (float)m_Variables[NameStrings.SamplingFrequency].Value;
            }
        }

        /// <summary>
        /// Read only by Apply. A change takes effect on the engine after the next restart, through
        /// SetupTask or IsRestart.
        /// </summary>
        [CategoryAttribute("CMMB Bebop Handler Parameters")]
        public bool GoDecode
        {
            set
            {
                m_goDecodeFlow = value;
            }
            get
            {
                return m_goDecodeFlow;
            }
        }

        /// <summary>
        /// Ignored while GoDecode is true. When neither flag is set, Apply uses the EVM
        /// measurement.
        /// </summary>
        [CategoryAttribute("CMMB Bebop Handler Parameters")]
        public bool GoSync
        {
            set
            {
                m_goSyncFlow = value;
            }
            get
            {
                return m_goSyncFlow;
            }
        }

        /// <summary>
        /// Set on every EvmAnalysis run from the engine error code. When it is true, the run ended
        /// before output was copied, so m_Variables still holds the previous results.
        /// </summary>
        [CategoryAttribute("CMMB Bebop Handler Output")]
        public bool DynamicDecodeError
        {
            set
            {
                m_DynamicDecodeError = value;
            }
            get
            {
                return m_DynamicDecodeError;
            }
        }

        /// <summary>
        /// flag to determine it is static or not
        /// </summary>
        public bool StaticFlag
        {
            // Read-only. Apply writes it from the StaticScheduling value it has just worked out,
            // so it is false until Apply first runs.
            get
            {
                return m_staticFlag;
            }
        }

        // for input data and parameter data
        protected object m_lock = new Object();                     // Lock object for enabling / disabling
        /// <summary>
        /// Starts true so that the very first ExecuteTask always calls Apply before analysing.
        /// </summary>
        protected bool m_isRestarted = true;                       // Flag to re-apply the parameters
        /// <summary>
        /// Apply clears it, lets the engine fill it through getParameterData, overwrites the keys
        /// the handler controls, and sends it back with setParameterData. Keys that Apply does not
        /// set keep the engine's values.
        /// </summary>
        protected Hashtable m_parameterData = new Hashtable();          // Parameters for the analysis method     
        /// <summary>
        /// ConstructOutputData builds it with default scalars and vector wrappers over the result
        /// segment fields. getOutputData fills it after each run, and ApplyBebopResultTable moves
        /// its contents into m_Variables.
        /// </summary>
        protected Hashtable m_outputData = new Hashtable();             // Result for the EVM analysis

        // for input data and parameter data
        protected ManagedVector m_inputDataVector = new ManagedVector();   // Raw data of evm analysis
        
        /// <summary>
        /// Reusable wrappers for the per-PLP setting arrays. On each Apply the Data of each wrapper
        /// is pointed at the matching m_Variables entry, which is null unless set, and the wrapper
        /// itself is placed in m_parameterData.
        /// </summary>
        protected ManagedVector m_PLPMod_MV = new ManagedVector();
        protected ManagedVector m_PLPRotation_MV  = new ManagedVector();

        protected ManagedVector m_PLPNumBlocks_MV  = new ManagedVector();

        protected ManagedVector m_PLPNumBlocksMax_MV  = new ManagedVector();

        protected ManagedVector m_PLPShortFEC_MV  = new ManagedVector();

        protected ManagedVector m_TimeILLength_MV  = new ManagedVector();

        protected ManagedVector m_PLPType_MV  = new ManagedVector();

        protected ManagedVector m_PLPStart_MV  = new ManagedVector();

        protected ManagedVector m_PLPCodeRate_MV  = new ManagedVector();

        /// <summary>
        /// Per-PLP result segments. PrepareResources sizes them to MAX_PLPNum (256). Initialize
        /// registers them in m_Variables, and ConstructOutputData uses them as the Data of the
        /// PLPStartOutV and PLPNumBlocksOutV output vectors.
        /// </summary>
        private ArraySegmentEx<float> m_PLPStartOutV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_PLPNumBlocksOutV_AS = new ArraySegmentEx<float>();

        /// <summary>
        /// 1. Common variables
        /// </summary>
        private ArraySegmentEx<float> m_DataEVMV_AS = new ArraySegmentEx<float>();
        /// <summary>
        /// PrepareResources allocates these result segments and ResetTracesAndScalarResults resizes
        /// them to zero. Most are also registered in m_Variables by Initialize and wrapped by
        /// ConstructOutputData as the Data of an output ManagedVector under the matching
        /// NameStrings key.
        /// </summary>
        private ArraySegmentEx<float> m_DataMERV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_DataMagErrV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_DataPErrV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_PeakDataEVMV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_PeakDataMERV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_PeakDataMagErrV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_PeakDataPErrV_AS = new ArraySegmentEx<float>();
        /// <summary>
        /// The measured, reference and error segments are sized for two floats per result point,
        /// and the data-type segment for one float per point.
        /// </summary>
        private ArraySegmentEx<float> m_MeasuredV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_ReferenceV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_ErrorV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_DataTypeV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_MeasFECDataV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_RefFECDataV_AS = new ArraySegmentEx<float>();
        /// <summary>
        /// The L1 and per-subcarrier segments are sized from MAX_L1RESULT_POINTS and not from
        /// MAX_RESULT_POINTS.
        /// </summary>
        private ArraySegmentEx<float> m_MeasL1DataV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_RefL1DataV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_EVMPerSubV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_MERPerSubV_AS = new ArraySegmentEx<float>();
        /// <summary>
        /// The second channel frequency and impulse pair is handled in exactly the same way as the
        /// first pair in every method: allocation, output wrapping, registration and reset.
        /// </summary>
        private ArraySegmentEx<float> m_ChanFreqV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_ChanImpV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_ChanFreq2V_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_ChanImp2V_AS = new ArraySegmentEx<float>();

         /// <summary>
        /// This is the hashtable that is actually assigned to MM variable
        /// after decoding is done. I have this so that even if a decode is
        /// occurring. a sync can occur (during the decoding) and the hashtable
        /// can be rebuilt, and not reset prior to when MM expects them reset.
        /// </summary>
        private Hashtable m_BebopResultTable = new Hashtable();

        /// <summary>
        /// Shared key names for m_Variables, m_parameterData and m_outputData. The string values,
        /// not the field names, are what the tables are keyed by, so renaming a field is harmless
        /// but changing a string changes which entry is read or written.
        /// </summary>
        public class NameStrings
        {
            // Vector string for setting bebop engine
            public const string VariableSampledV = "variableSampledV";

            /// Receiver Mode Input Parameters
            public static readonly string Data = "Data";
            /// <summary>
            /// Data, AcquisitionPoints and DecodeTS0 are not copied into m_parameterData by Apply.
            /// Data and AcquisitionPoints reach the engine together through SetInputData as one
            /// vector named by VariableSampledV.
            /// </summary>
            public static readonly string AcquisitionPoints = "AcquisitionPoints";
            public static readonly string DecodeTS0 = "DecodeTS0";
            public static readonly string T2Mode = "dvb2MISO";                     //0-SISO; 1-MISO
            public static readonly string SamplingFrequency = "dvb2SmpFreq";
            public static readonly string SystemBandwidth = "dvb2SystemBandwidth";
            public static readonly string MirrorFreq = "dvb2mirrorFreq";
            public static readonly string SymTimeAdj = "dvb2SymTimeAdj";
            public static readonly string GuardInterval = "dvb2GI";
            public static readonly string FFTSize = "dvb2FFTSize";
            public static readonly string L1PostSize = "dvb2L1PostSize";
            public static readonly string L1PostInfoSize = "dvb2L1PostInfoSize";
            public static readonly string PilotPattern = "dvb2PilotPattern";
            public static readonly string ExtCarrier = "dvb2ExtCarrier";
            public static readonly string TR = "dvb2TR";
            public static readonly string TrkAmp = "dvb2TrkAmp";
            public static readonly string TrkPhase = "dvb2TrkPhase";
            public static readonly string TrkTiming = "dvb2TrkTiming";
            public static readonly string EqTraining = "dvb2eqTraining";
            public static readonly string AntiAliasFilter = "dvb2antiAliasFilt";
            public static readonly string L1PostMod = "dvb2L1PostMod";
            public static readonly string NumDataSymbols = "dvb2NumDataSymbols";
            public static readonly string L1PostScrambled = "dvb2L1PostScrambled";
            public static readonly string NumSlices = "dvb2NumSlices";
            public static readonly string NumPLPs = "dvb2NumPLPs";
            public static readonly string SubSliceInterval = "dvb2SliceInterval";
            public static readonly string StaticScheduling = "dvb2StaticScheduling";

            /// <summary>
            /// Per-PLP setting arrays. Apply sends each one wrapped in its own reused ManagedVector
            /// field rather than as a raw value.
            /// </summary>
            public static readonly string PLPMod = "dvb2PLPMod";
            public static readonly string PLPRotation = "dvb2PLPRotation";
            public static readonly string PLPNumBlocks = "dvb2PLPNumBlocks";
            public static readonly string PLPNumBlocksMax = "dvb2PLPNumBlocksMax";
            public static readonly string PLPShortFEC = "dvb2PLPShortFEC";
            public static readonly string TimeILLength = "dvb2TimeILLength";
            public static readonly string PLPType = "dvb2PLPType";
            public static readonly string PLPStart = "dvb2PLPStart";
            public static readonly string PLPCodeRate = "dvb2PLPCod";

            /// <summary>
            /// Trigger and clock settings sent by Apply. FrameLen is handled differently per
            /// measurement; the others are copied unconditionally.
            /// </summary>
            public static readonly string TriggerDtc = "dvb2TriggerDtc";
            public static readonly string FrameLen = "dvb2FrameLen";
            public static readonly string TriggerAdvSmp = "dvb2TriggerAdvSmp";
            public static readonly string ClockRate = "dvb2systemSamplingFreq";

            //Variables need to initialize bebop interface 
            public static readonly string T2Version2SetBebop = "dvb2Version";                  // version
            /// <summary>
            /// AutoDetectFlag and L1PostStaticFlagVector are never sent to the engine by Apply.
            /// They only feed the StaticScheduling decision, whereas the version value is both sent
            /// and used in that decision.
            /// </summary>
            public static readonly string AutoDetectFlag2SetBebop = "AutoDetectFlag";
            public static readonly string L1PostStaticFlag2SetBebop = "L1PostStaticFlagVector";
            /// <summary>
            /// BER and LDPC settings are copied on every Apply. Apply overwrites
            /// NumDataSymbolsKnownFlag from the chosen measurement before sending it, so any value
            /// the framework stores under that key is replaced.
            /// </summary>
            public static readonly string BERFlag = "dvb2BER";
            public static readonly string PLPIndexForBER = "dvb2PLPIdxForBER";
            public static readonly string LDPCMaxIterNum = "dvb2LDPCMaxIterNum";
            public static readonly string NumDataSymbolsKnownFlag = "dvb2NumDataSymbolsKnown";
            public static readonly string BaseProfileAnalysis = "dvb2BaseProfileAnalysis";

            /// Receiver Mode Output Parameters 
            public static readonly string L1PreCRC = "DVB2L1PreCRC";
            /// <summary>
            /// Decode outputs. L1Pre and L1Post come back as ManagedBitVector entries, and
            /// ExtractResultObject keeps their data only when it is a bool[] or int[].
            /// </summary>
            public static readonly string L1PostCRC = "DVB2L1PostCRC";
            public static readonly string P1Check = "DVB2P1Check";
            public static readonly string ClockErrFromDecode = "DVB2ClockError";
            public static readonly string S1Value = "DVB2S1Value";
            public static readonly string S2Value = "DVB2S2Value";
            public static readonly string L1Pre = "DVB2L1Pre";
            public static readonly string L1Post = "DVB2L1Post";

            /// Output of the output data 
            public static readonly string SubSliceIntervalOut = "dvb2SliceIntervalOut";
            /// <summary>
            /// These two result vectors are backed by the MAX_PLPNum-sized segments, one value per
            /// PLP.
            /// </summary>
            public static readonly string PLPStartOutV = "dvb2PLPStartOut";
            public static readonly string PLPNumBlocksOutV = "dvb2PLPNumBlocksOut";
            public static readonly string FreError = "dvb2FreError";

            /// Raw data
            public static readonly string MeasV = "dvb2MeasV";
            public static readonly string RefV = "dvb2RefV";
            public static readonly string DataTypeV = "dvb2DataTypeV";
            public static readonly string MeasFECDataV = "dvb2MeasFECDataV";
            public static readonly string RefFECDataV = "dvb2RefFECDataV";
            public static readonly string MeasL1DataV = "dvb2MeasL1DataV";
            public static readonly string RefL1DataV = "dvb2RefL1DataV";
            public static readonly string EVMPerSubV = "dvb2EVMPerSubV";
            public static readonly string MERPerSubV = "dvb2MERPerSubV";
            public static readonly string ChanFreqV = "dvb2ChanFreqV";
            public static readonly string ChanImpV = "dvb2ChanImpV";
            public static readonly string ChanFreq2V = "dvb2ChanFreq2V";
            public static readonly string ChanImp2V = "dvb2ChanImp2V";

            /// <summary>
            /// 1. Common variables
            /// </summary>
            public static readonly string EVM = "dvb2EVM";
            /// <summary>
            /// Each peak result has a matching position key, such as dvb2PeakEVMIdx, that holds an
            /// int index next to the float peak value.
            /// </summary>
            public static readonly string EVMPk = "dvb2PeakEVM";
            public static readonly string EVMPkPos = "dvb2PeakEVMIdx";
            public static readonly string MER = "dvb2MER";
            public static readonly string MERPk = "dvb2PeakMER";
            public static readonly string MERPkPos = "dvb2PeakMERIdx";
            public static readonly string MagErr = "dvb2MagE";
            public static readonly string MagErrPk = "dvb2PeakMagE";
            public static readonly string MagErrPkPos = "dvb2PeakMagEIdx";
            public static readonly string PErr = "dvb2PhaseE";
            public static readonly string PErrPk = "dvb2PeakPhaseE";
            public static readonly string PErrPkPos = "dvb2PeakPhaseEIdx";
            public static readonly string FreqErr = "dvb2FreqErr";
            public static readonly string AIdB = "dvb2AI";
            public static readonly string QE = "dvb2QE";
            public static readonly string TimingSkew = "dvb2TimingSkew";
            public static readonly string ClockErr = "dvb2ClockErrInHz";

            public static readonly string P2PilotsEVM = "dvb2P2PilotsEVM";
            public static readonly string L1PreEVM = "dvb2L1PreEVM";
            public static readonly string L1PostEVM = "dvb2L1PostEVM";
            public static readonly string CPEVM = "dvb2CPEVM";
            public static readonly string SPEVM = "dvb2SPEVM";
            public static readonly string FCPilotsEVM = "dvb2FCPilotsEVM";
            public static readonly string OverallDataEVM = "dvb2OverallDataEVM";
            public static readonly string DataEVMV = "dvb2DataEVMV";

            public static readonly string P2PilotsMER = "dvb2P2PilotsMER";
            public static readonly string L1PreMER = "dvb2L1PreMER";
            public static readonly string L1PostMER = "dvb2L1PostMER";
            public static readonly string CPMER = "dvb2CPMER";
            public static readonly string SPMER = "dvb2SPMER";
            public static readonly string FCPilotsMER = "dvb2FCPilotsMER";
            public static readonly string OverallDataMER = "dvb2OverallDataMER";
            public static readonly string DataMERV = "dvb2DataMERV";
            public static readonly string DataMagErrV = "dvb2DataMagEV";
            public static readonly string DataPErrV = "dvb2DataPhaseEV";
            public static readonly string PeakDataEVMV = "dvb2PeakDataEVMV";
            public static readonly string PeakDataMERV = "dvb2PeakDataMERV";
            public static readonly string PeakDataMagErrV = "dvb2PeakDataMagEV";
            public static readonly string PeakDataPErrV = "dvb2PeakDataPhaseEV";

            public static readonly string TriggerDiff = "dvb2TriggerDiff";
            public static readonly string AvgLDPCIterNum = "dvb2LDPCIterNum";

            public static readonly string L1PreAvgLDPCIterNum = "DVB2L1PreIterNum";
            public static readonly string L1PostAvgLDPCIterNum = "DVB2L1PostIterNum";
            /// <summary>
            /// Separate output entry from L1PostAvgLDPCIterNum; the two differ only in the engine
            /// string and are stored and reset independently.
            /// </summary>
            public static readonly string L1PostAvgLDPCIterNum_Dynamic = "dvb2L1PostLDPCIterNum";
            /// <summary>
            /// Error and info counters are stored as ints. This class passes them through unchanged
            /// and does not derive any rates from them.
            /// </summary>
            public static readonly string ErrBitsBeforeLDPC = "dvb2ErrBitsBeforeLDPC";
            public static readonly string InfoBitsBeforeLDPC = "dvb2InfoBitsBeforeLDPC";
            public static readonly string ErrBitsBeforeBCH = "dvb2ErrBitsBeforeBCH";
            public static readonly string InfoBitsBeforeBCH = "dvb2InfoBitsBeforeBCH";
            public static readonly string ErrBitsAfterBCH = "dvb2ErrBitsAfterBCH";
            public static readonly string InfoBitsAfterBCH = "dvb2InfoBitsAfterBCH";
            public static readonly string ErrPackets = "dvb2ErrPackets";
            public static readonly string InfoPackets = "dvb2InfoPackets";
        }

        /// <summary>
        /// The server goes to the base class. The sync choice is fixed for the life of the handler
        /// because m_isSyncMode has no setter.
        /// </summary>
        public DVBT2EvmBebopHandler(bool isSync, IBebopServer bebopServer) : base(bebopServer)
        {
            m_isSyncMode = isSync;

            // Only the asynchronous handler gets an engine thread. In sync mode m_thread stays
            // null, and Execute runs the analysis directly.
            if (!isSync)
            {
                // The thread is named from ToString and registers the single event "Execute",
                // which Execute() signals so that ExecuteTask runs on that thread.
                m_thread = new EngineThread(this.ToString());
                m_thread.AddMethod("Execute", new EngineThread.EventDelegate(ExecuteTask));
            }
        }

        /// <summary>
        /// Leverage variable's objects inside same domain in order to optimize garbage collection
        /// </summary>
        public void ClearBebopInterface()
        {
            // Both tables must be empty before ConstructOutputData runs again, because
            // Hashtable.Add throws ArgumentException for a key already present. Every caller of
            // ConstructOutputData clears first.
            m_parameterData.Clear();
            m_outputData.Clear();
        }
        #region BebopHandlerBase members

        /// <summary>
        /// Registers every setting and result key with its default. The boxed type of each default
        /// fixes what the casts in the properties and in Apply expect. For example,
        /// AcquisitionPoints and NumPLPs are ints, SamplingFrequency is a float, and SymTimeAdj,
        /// FrameLen and TriggerAdvSmp are doubles.
        /// </summary>
        protected override void ConstructVariables()
        {
            // Single-element placeholder arrays; nullFlag is stored as the starting value of L1Pre
            // and L1Post.
            double[] nullDouble = new double[1];
            float[]  nullFloat = new float[1];
            int[]    nullInt   = new int[1];
            bool[]   nullFlag  = new bool[1];

            // Input from Framework for all measurements
            m_Variables.Add(NameStrings.Data, null);                  // ArraySegmentEx<float>
            // The default of 20000 complex points makes SetInputData pass a 40000-float vector.
            m_Variables.Add(NameStrings.AcquisitionPoints, 20000);

            // Input from Framework for Evm Analysis 
            m_Variables.Add(NameStrings.DecodeTS0, false);
            m_Variables.Add(NameStrings.T2Mode, 0);                   // 0-SISO 1-MISO
            m_Variables.Add(NameStrings.SamplingFrequency, 15.0e6f);
            m_Variables.Add(NameStrings.SystemBandwidth, 8.0e6f);
            m_Variables.Add(NameStrings.MirrorFreq, false);           // non-inverted
            m_Variables.Add(NameStrings.SymTimeAdj, -3.125);
            m_Variables.Add(NameStrings.GuardInterval, 3);
            m_Variables.Add(NameStrings.FFTSize, 2048);
            m_Variables.Add(NameStrings.L1PostSize, 752);
            m_Variables.Add(NameStrings.L1PostInfoSize, 318);
            m_Variables.Add(NameStrings.PilotPattern, 0);
            m_Variables.Add(NameStrings.ExtCarrier, false);           // no extended carriers allowed
            m_Variables.Add(NameStrings.TR, false);                   // no tone reservation symbols
            m_Variables.Add(NameStrings.TrkAmp, true);                // do track amplitude
            m_Variables.Add(NameStrings.TrkPhase, true);              // do track phase
            m_Variables.Add(NameStrings.TrkTiming, true);             // do track timing
            m_Variables.Add(NameStrings.EqTraining, false);           // EqTraining not specified
            m_Variables.Add(NameStrings.AntiAliasFilter, false);      //dvb2antiAliasFilt  default FilterOFF
            m_Variables.Add(NameStrings.L1PostMod, 1);                //dvb2L1PostMod for QPSK
            m_Variables.Add(NameStrings.NumDataSymbols, 7);
            m_Variables.Add(NameStrings.L1PostScrambled, false);                  // L1 post isn't scrambled per DVB spec
            m_Variables.Add(NameStrings.NumSlices, 1);                // slice structure isn't used (should it be?)
            m_Variables.Add(NameStrings.NumPLPs, 1);                  // single PLP
            m_Variables.Add(NameStrings.SubSliceInterval, 0);
            m_Variables.Add(NameStrings.StaticScheduling, false);
            // The PLP arrays start as null. Apply still wraps and sends them, so the engine
            // receives vectors whose Data is null unless these keys have been filled in.
            m_Variables.Add(NameStrings.PLPMod, null);
            m_Variables.Add(NameStrings.PLPRotation, null);
            m_Variables.Add(NameStrings.PLPNumBlocks, null);
            m_Variables.Add(NameStrings.PLPNumBlocksMax, null);
            m_Variables.Add(NameStrings.PLPShortFEC, null);
            m_Variables.Add(NameStrings.TimeILLength, null);
            m_Variables.Add(NameStrings.PLPType, null);
            m_Variables.Add(NameStrings.PLPStart, null);
            m_Variables.Add(NameStrings.PLPCodeRate, null);

            m_Variables.Add(NameStrings.TriggerDtc, false);          // no time trigger delta  
            m_Variables.Add(NameStrings.FrameLen, 0.0);      
            m_Variables.Add(NameStrings.TriggerAdvSmp, 500.0);  
            m_Variables.Add(NameStrings.ClockRate, 0.0);

            // With version 1 and both flags true, Apply chooses static scheduling by default,
            // through the auto-detect branch that follows the L1-post static flag.
            m_Variables.Add(NameStrings.T2Version2SetBebop, 1);                  // version
            m_Variables.Add(NameStrings.AutoDetectFlag2SetBebop, true);                  // dvb2AutoDetect = true
            m_Variables.Add(NameStrings.L1PostStaticFlag2SetBebop, true);

            m_Variables.Add(NameStrings.BERFlag, false);
            m_Variables.Add(NameStrings.PLPIndexForBER, 0);
            m_Variables.Add(NameStrings.LDPCMaxIterNum, 20);    //dvb2LDPCMaxIterNum 50->20
            m_Variables.Add(NameStrings.NumDataSymbolsKnownFlag, false);

            m_Variables.Add(NameStrings.BaseProfileAnalysis, true);

            // Results from Bebop engine for Decode Flow
            m_Variables.Add(NameStrings.L1PreCRC, false);
            m_Variables.Add(NameStrings.L1PostCRC, false);
            m_Variables.Add(NameStrings.P1Check, false);
            m_Variables.Add(NameStrings.ClockErrFromDecode, 0.0);
            m_Variables.Add(NameStrings.S1Value, 0);
            m_Variables.Add(NameStrings.S2Value, 0);
            m_Variables.Add(NameStrings.L1Pre, nullFlag);
            m_Variables.Add(NameStrings.L1Post, nullFlag);

            // Results from Bebop engine for output data change
            m_Variables.Add(NameStrings.SubSliceIntervalOut, 0);
            m_Variables.Add(NameStrings.FreError, 0.0);

            /// 1. Common variables 
            m_Variables.Add(NameStrings.EVM, 0.0f);
            m_Variables.Add(NameStrings.EVMPk, 0.0f);
            m_Variables.Add(NameStrings.EVMPkPos, 0);

            m_Variables.Add(NameStrings.MER, 0.0f);
            m_Variables.Add(NameStrings.MERPk, 0.0f);
            m_Variables.Add(NameStrings.MERPkPos, 0);

            m_Variables.Add(NameStrings.MagErr, 0.0f);
            m_Variables.Add(NameStrings.MagErrPk, 0.0f);
            m_Variables.Add(NameStrings.MagErrPkPos, 0);

            m_Variables.Add(NameStrings.PErr, 0.0f);
            m_Variables.Add(NameStrings.PErrPk, 0.0f);
            m_Variables.Add(NameStrings.PErrPkPos, 0);

            m_Variables.Add(NameStrings.FreqErr, 0.0);
            m_Variables.Add(NameStrings.AIdB, 0.0);
            m_Variables.Add(NameStrings.QE, 0.0);
            m_Variables.Add(NameStrings.TimingSkew, 0.0);
            m_Variables.Add(NameStrings.ClockErr, 0.0);

            m_Variables.Add(NameStrings.P2PilotsEVM, 0.0f);
            m_Variables.Add(NameStrings.L1PreEVM, 0.0f);
            m_Variables.Add(NameStrings.L1PostEVM, 0.0f);
            m_Variables.Add(NameStrings.CPEVM, 0.0f);
            m_Variables.Add(NameStrings.SPEVM, 0.0f);
            m_Variables.Add(NameStrings.FCPilotsEVM, 0.0f);
            m_Variables.Add(NameStrings.OverallDataEVM, 0.0f);

            m_Variables.Add(NameStrings.P2PilotsMER, 0.0f);
            m_Variables.Add(NameStrings.L1PreMER, 0.0f);
            m_Variables.Add(NameStrings.L1PostMER, 0.0f);
            m_Variables.Add(NameStrings.CPMER, 0.0f);
            m_Variables.Add(NameStrings.SPMER, 0.0f);
            m_Variables.Add(NameStrings.FCPilotsMER, 0.0f);
            m_Variables.Add(NameStrings.OverallDataMER, 0.0f);

            m_Variables.Add(NameStrings.TriggerDiff, 0.0);
            m_Variables.Add(NameStrings.AvgLDPCIterNum, 0.0f);

            m_Variables.Add(NameStrings.L1PreAvgLDPCIterNum, 0.0f);
            m_Variables.Add(NameStrings.L1PostAvgLDPCIterNum, 0.0f);
            m_Variables.Add(NameStrings.L1PostAvgLDPCIterNum_Dynamic, 0.0f);

            m_Variables.Add(NameStrings.ErrBitsBeforeLDPC, 0);
            m_Variables.Add(NameStrings.InfoBitsBeforeLDPC, 0);
            m_Variables.Add(NameStrings.ErrBitsBeforeBCH, 0);
            m_Variables.Add(NameStrings.InfoBitsBeforeBCH, 0);
            m_Variables.Add(NameStrings.ErrBitsAfterBCH, 0);
            m_Variables.Add(NameStrings.InfoBitsAfterBCH, 0);
            m_Variables.Add(NameStrings.ErrPackets, 0);
            m_Variables.Add(NameStrings.InfoPackets, 0);
        }

        /// <summary>
        /// Construct output data according with hash table
        /// </summary>
        protected void ConstructOutputData(Hashtable outputData)
        {
            /// 1. Common variables 
            ManagedVector V_PLPStartOut_MV = new ManagedVector();
            ManagedVector V_PLPNumBlksOut_MV = new ManagedVector();
            ManagedVector Data_EVM_MV = new ManagedVector();
            ManagedVector Data_MER_MV = new ManagedVector();
            ManagedVector Data_MagErr_MV = new ManagedVector();
            ManagedVector Data_PErr_MV = new ManagedVector();
            ManagedVector PeakData_EVM_MV = new ManagedVector();
            ManagedVector PeakData_MER_MV = new ManagedVector();
            ManagedVector PeakData_MagErr_MV = new ManagedVector();
            ManagedVector PeakData_PErr_MV = new ManagedVector();
            ManagedVector V_MeasuredOut_MV = new ManagedVector();
            ManagedVector V_RefOut_MV = new ManagedVector();
            ManagedVector V_ErrorOut_MV = new ManagedVector();
            ManagedVector V_DataTypeOut_MV = new ManagedVector();
            ManagedVector V_MeasuredFECOut_MV = new ManagedVector();
            ManagedVector V_RefFECOut_MV = new ManagedVector();
            ManagedVector V_MeasuredL1Out_MV = new ManagedVector();
            ManagedVector V_RefL1Out_MV = new ManagedVector();
            ManagedVector V_EVMErrorPerSub_MV = new ManagedVector();
            ManagedVector V_MerErrorPerSub_MV = new ManagedVector();
            ManagedVector V_ChFreq_MV = new ManagedVector();
            ManagedVector V_ChFac_MV = new ManagedVector();
            ManagedVector V_ChFreq2_MV = new ManagedVector();
            ManagedVector V_ChFac2_MV = new ManagedVector();

            // The wrappers take each segment field as it stands at this moment. PrepareResources
            // allocates the segments before it calls this method.
            V_PLPStartOut_MV.Data = m_PLPStartOutV_AS;
            V_PLPNumBlksOut_MV.Data = m_PLPNumBlocksOutV_AS;
            Data_EVM_MV.Data = m_DataEVMV_AS;
            Data_MER_MV.Data = m_DataMERV_AS;
            Data_MagErr_MV.Data = m_DataMagErrV_AS;
            Data_PErr_MV.Data = m_DataPErrV_AS;
            PeakData_EVM_MV.Data = m_PeakDataEVMV_AS;
            PeakData_MER_MV.Data = m_PeakDataMERV_AS;
            PeakData_MagErr_MV.Data = m_PeakDataMagErrV_AS;
            PeakData_PErr_MV.Data = m_PeakDataPErrV_AS;
            V_MeasuredOut_MV.Data = m_MeasuredV_AS;
            V_RefOut_MV.Data = m_ReferenceV_AS;
            V_ErrorOut_MV.Data = m_ErrorV_AS;
            V_DataTypeOut_MV.Data = m_DataTypeV_AS;
            V_MeasuredFECOut_MV.Data = m_MeasFECDataV_AS;
            V_RefFECOut_MV.Data = m_RefFECDataV_AS;
            V_MeasuredL1Out_MV.Data = m_MeasL1DataV_AS;
            V_RefL1Out_MV.Data = m_RefL1DataV_AS;
            V_EVMErrorPerSub_MV.Data = m_EVMPerSubV_AS;
            V_MerErrorPerSub_MV.Data = m_MERPerSubV_AS;
            V_ChFreq_MV.Data = m_ChanFreqV_AS;
            V_ChFac_MV.Data = m_ChanImpV_AS;
            V_ChFreq2_MV.Data = m_ChanFreq2V_AS;
            V_ChFac2_MV.Data = m_ChanImp2V_AS;

            // Scalar placeholders match the result defaults in ConstructVariables. If the engine
            // leaves one of these entries untouched, ExtractResultObject stores it unchanged.
            outputData.Add(NameStrings.L1PreCRC, false);
            outputData.Add(NameStrings.L1PostCRC, false);
            outputData.Add(NameStrings.P1Check, false);
            outputData.Add(NameStrings.ClockErrFromDecode, 0.0);
            outputData.Add(NameStrings.S1Value, 0);
            outputData.Add(NameStrings.S2Value, 0);

            // A fresh bit vector is created on every build. After a run, ExtractResultObject keeps
            // its Data only when that Data is a bool[] or int[].
            outputData.Add(NameStrings.L1Pre, new ManagedBitVector());
            outputData.Add(NameStrings.L1Post, new ManagedBitVector());
            outputData.Add(NameStrings.SubSliceIntervalOut, 0);
            outputData.Add(NameStrings.FreError, 0.0);
            outputData.Add(NameStrings.PLPStartOutV, V_PLPStartOut_MV);
            outputData.Add(NameStrings.PLPNumBlocksOutV, V_PLPNumBlksOut_MV);

            outputData.Add(NameStrings.MeasV, V_MeasuredOut_MV);
            outputData.Add(NameStrings.RefV, V_RefOut_MV);
            outputData.Add(NameStrings.DataTypeV, V_DataTypeOut_MV);
            outputData.Add(NameStrings.MeasFECDataV, V_MeasuredFECOut_MV);
            outputData.Add(NameStrings.RefFECDataV, V_RefFECOut_MV);
            outputData.Add(NameStrings.MeasL1DataV, V_MeasuredL1Out_MV);
            outputData.Add(NameStrings.RefL1DataV, V_RefL1Out_MV);
            outputData.Add(NameStrings.EVMPerSubV, V_EVMErrorPerSub_MV);
            outputData.Add(NameStrings.MERPerSubV, V_MerErrorPerSub_MV);
            outputData.Add(NameStrings.ChanFreqV, V_ChFreq_MV);
            outputData.Add(NameStrings.ChanImpV, V_ChFac_MV);
            outputData.Add(NameStrings.ChanFreq2V, V_ChFreq2_MV);
            outputData.Add(NameStrings.ChanImp2V, V_ChFac2_MV);
            

            /// <summary>
            /// 1. Common variables 
            /// </summary>
            outputData.Add(NameStrings.EVM, 0.0f);
            outputData.Add(NameStrings.EVMPk, 0.0f);
            outputData.Add(NameStrings.EVMPkPos, 0);
            outputData.Add(NameStrings.MER, 0.0f);
            outputData.Add(NameStrings.MERPk, 0.0f);
            outputData.Add(NameStrings.MERPkPos, 0);
            outputData.Add(NameStrings.MagErr, 0.0f);
            outputData.Add(NameStrings.MagErrPk, 0.0f);
            outputData.Add(NameStrings.MagErrPkPos, 0);
            outputData.Add(NameStrings.PErr, 0.0f);
            outputData.Add(NameStrings.PErrPk, 0.0f);
            outputData.Add(NameStrings.PErrPkPos, 0);

            outputData.Add(NameStrings.FreqErr, 0.0);
            outputData.Add(NameStrings.AIdB, 0.0);
            outputData.Add(NameStrings.QE, 0.0);
            outputData.Add(NameStrings.TimingSkew, 0.0);
            outputData.Add(NameStrings.ClockErr, 0.0);

            outputData.Add(NameStrings.P2PilotsEVM, 0.0f);
            outputData.Add(NameStrings.L1PreEVM, 0.0f);
            outputData.Add(NameStrings.L1PostEVM, 0.0f);
            outputData.Add(NameStrings.CPEVM, 0.0f);
            outputData.Add(NameStrings.SPEVM, 0.0f);
            outputData.Add(NameStrings.FCPilotsEVM, 0.0f);
            outputData.Add(NameStrings.OverallDataEVM, 0.0f);
            // DataEVMV is added next to the EVM scalars and the other per-PLP data vectors next to
            // the MER scalars. Insertion order does not matter in a Hashtable.
            outputData.Add(NameStrings.DataEVMV, Data_EVM_MV);

            outputData.Add(NameStrings.P2PilotsMER, 0.0f);
            outputData.Add(NameStrings.L1PreMER, 0.0f);
            outputData.Add(NameStrings.L1PostMER, 0.0f);
            outputData.Add(NameStrings.CPMER, 0.0f);
            outputData.Add(NameStrings.SPMER, 0.0f);
            outputData.Add(NameStrings.FCPilotsMER, 0.0f);
            outputData.Add(NameStrings.OverallDataMER, 0.0f);
            outputData.Add(NameStrings.DataMERV, Data_MER_MV);
            outputData.Add(NameStrings.DataMagErrV, Data_MagErr_MV);
            outputData.Add(NameStrings.DataPErrV, Data_PErr_MV);
            outputData.Add(NameStrings.PeakDataEVMV, PeakData_EVM_MV);
            outputData.Add(NameStrings.PeakDataMERV, PeakData_MER_MV);
            outputData.Add(NameStrings.PeakDataMagErrV, PeakData_MagErr_MV);
            outputData.Add(NameStrings.PeakDataPErrV, PeakData_PErr_MV);

            outputData.Add(NameStrings.TriggerDiff, 0.0);
            outputData.Add(NameStrings.AvgLDPCIterNum, 0.0f);

            outputData.Add(NameStrings.L1PreAvgLDPCIterNum, 0.0f);
            outputData.Add(NameStrings.L1PostAvgLDPCIterNum, 0.0f);
            outputData.Add(NameStrings.L1PostAvgLDPCIterNum_Dynamic, 0.0f);

            outputData.Add(NameStrings.ErrBitsBeforeLDPC, 0);
            outputData.Add(NameStrings.InfoBitsBeforeLDPC, 0);
            outputData.Add(NameStrings.ErrBitsBeforeBCH, 0);
            outputData.Add(NameStrings.InfoBitsBeforeBCH, 0);
            outputData.Add(NameStrings.ErrBitsAfterBCH, 0);
            outputData.Add(NameStrings.InfoBitsAfterBCH, 0);
            outputData.Add(NameStrings.ErrPackets, 0);
            outputData.Add(NameStrings.InfoPackets, 0);
        }

        public override bool Enabled
        {
            set
            {
                // The base class is updated first; resources are then prepared or released, and
                // the local flag is set last.
                base.Enabled = value;

                // m_lock serializes concurrent Enabled changes, so one thread's PrepareResources
                // and another's ReleaseResources never overlap. Setting true again while already
                // enabled runs PrepareResources again.
                lock(m_lock)
                {
                    if (value == true)
                    {
                        PrepareResources();
                    }
                    else
                    {
                        ReleaseResources();
                    }
                }

                // Assigned after the lock is released, once allocation or release has returned.
                // Setup and Execute test this field, so they keep their previous behaviour until
                // then.
                m_Enabled = value;
            }
            get
            {
                return m_Enabled;
            }
        }

        protected override void AbortTask()
        {
            // m_aborted is set before the engine is asked to stop. EvmAnalysis then skips fetching
            // output once go() returns, unless the engine reported 6000, which returns earlier.
            m_aborted = true;

            // Request to abort bebop measurement
            BebopInterface.abortMeas();                             

            if (!m_isSyncMode)
            {
                // Only the asynchronous handler has a thread to abort; in sync mode m_thread is
                // null.
                m_thread.SafeAbort();
            }
        }

        public override void Initialize(IMac obj)
        {
            // The IMac overload only writes a trace line. The parameterless Initialize does the
            // actual interface and variable setup.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "BebopEVMDigitalVideoHandler");
        }

        /// <summary>
        /// Initialize the bebop interface and register the result segments.
        /// </summary>
        public virtual void Initialize()
        {
            // InitBebopInterface rebuilds m_outputData and sets the mediator, and does nothing
            // when BebopInterface is null. The result segment keys are registered afterwards
            // whether or not an interface exists.
            InitBebopInterface();

            // ConstructVariables does not register these vector keys, so they are present in
            // m_Variables only after this call. m_ErrorV_AS is not among them.
            m_Variables.Add(NameStrings.PLPStartOutV, m_PLPStartOutV_AS);
            m_Variables.Add(NameStrings.PLPNumBlocksOutV, m_PLPNumBlocksOutV_AS);

            m_Variables.Add(NameStrings.DataEVMV, m_DataEVMV_AS);
            m_Variables.Add(NameStrings.DataMERV, m_DataMERV_AS);
            m_Variables.Add(NameStrings.DataMagErrV, m_DataMagErrV_AS);
            m_Variables.Add(NameStrings.DataPErrV, m_DataPErrV_AS);
            m_Variables.Add(NameStrings.PeakDataEVMV, m_PeakDataEVMV_AS);
            m_Variables.Add(NameStrings.PeakDataMERV, m_PeakDataMERV_AS);
            m_Variables.Add(NameStrings.PeakDataMagErrV, m_PeakDataMagErrV_AS);
            m_Variables.Add(NameStrings.PeakDataPErrV, m_PeakDataPErrV_AS);
            m_Variables.Add(NameStrings.MeasV, m_MeasuredV_AS);
            m_Variables.Add(NameStrings.RefV, m_ReferenceV_AS);
            m_Variables.Add(NameStrings.DataTypeV, m_DataTypeV_AS);
            m_Variables.Add(NameStrings.MeasFECDataV, m_MeasFECDataV_AS);
            m_Variables.Add(NameStrings.RefFECDataV, m_RefFECDataV_AS);
            m_Variables.Add(NameStrings.MeasL1DataV, m_MeasL1DataV_AS);
            m_Variables.Add(NameStrings.RefL1DataV, m_RefL1DataV_AS);
            m_Variables.Add(NameStrings.EVMPerSubV, m_EVMPerSubV_AS);
            m_Variables.Add(NameStrings.MERPerSubV, m_MERPerSubV_AS);
            m_Variables.Add(NameStrings.ChanFreqV, m_ChanFreqV_AS);
            m_Variables.Add(NameStrings.ChanImpV, m_ChanImpV_AS);
            m_Variables.Add(NameStrings.ChanFreq2V, m_ChanFreq2V_AS);
            m_Variables.Add(NameStrings.ChanImp2V, m_ChanImp2V_AS);
        }

        private void InitBebopInterface()
        {
            // With no interface, nothing is cleared or rebuilt and m_outputData keeps its current
            // contents.
            if (BebopInterface != null)
            {
                // Cleanup Bebop Interfaces even in critical false cases 
                // It can leverage the switch domain while one component
                // Is still using the variable objects.
                ClearBebopInterface();

                // Construct output data according with variable naming table
                ConstructOutputData(m_outputData);

                // The mediator is set only after both tables have been rebuilt.
                BebopInterface.setMediator("DVB2");
            }
        }

        /// <summary>
        /// Dynamically / incrementally allocate memory.
        /// Useful to avoid the MM run out of memory. if a very large aquisition 
        /// length is used often, you might consider preallocting the 1ms 
        /// length here.  This is typically approx 7.0M.
        /// </summary>
        public override void PrepareResources()
        {
            // The segments are allocated before the output table is rebuilt at the end, so the
            // ManagedVector wrappers built by ConstructOutputData take the freshly allocated
            // segments.
            base.PrepareResources();                        // for state reporting

            // PLP start and number of blocks
            AllocSegment(m_PLPStartOutV_AS, MAX_PLPNum);
            AllocSegment(m_PLPNumBlocksOutV_AS, MAX_PLPNum);

            // Data_EVM, Data_MER, Data_MagErr, Data_PErr
            AllocSegment(m_DataEVMV_AS, MAX_PLPNum);
            // Per-PLP results get MAX_PLPNum = 256 floats, one slot per PLP.
            AllocSegment(m_DataMERV_AS, MAX_PLPNum);
            AllocSegment(m_DataMagErrV_AS, MAX_PLPNum);
            AllocSegment(m_DataPErrV_AS, MAX_PLPNum);

            // PeakData_EVM, PeakData_MER, PeakData_MagErr, PeakData_PErr
            AllocSegment(m_PeakDataEVMV_AS, MAX_PLPNum);
            AllocSegment(m_PeakDataMERV_AS, MAX_PLPNum);
            AllocSegment(m_PeakDataMagErrV_AS, MAX_PLPNum);
            AllocSegment(m_PeakDataPErrV_AS, MAX_PLPNum);

            // V_MeasuredOut, V_RefOut, V_ErrorOut, V_DataTypeOut
            AllocSegment(m_MeasuredV_AS, MAX_RESULT_POINTS * 2);
            // Measured, reference and error segments get MAX_RESULT_POINTS * 2 = 4,900,000 floats
            // each, two per point. The data-type segment needs one float per point, which is
            // 2,450,000.
            AllocSegment(m_ReferenceV_AS, MAX_RESULT_POINTS * 2);
            AllocSegment(m_ErrorV_AS, MAX_RESULT_POINTS * 2);
            AllocSegment(m_DataTypeV_AS, MAX_RESULT_POINTS);

            // V_MeasuredFECOut, V_RefFECOut
            AllocSegment(m_MeasFECDataV_AS, MAX_RESULT_POINTS * 2);
            AllocSegment(m_RefFECDataV_AS, MAX_RESULT_POINTS * 2);

            // V_MeasuredL1Out, V_RefL1Out
            AllocSegment(m_MeasL1DataV_AS, MAX_L1RESULT_POINTS * 2);
            // The L1 measured and reference segments get MAX_L1RESULT_POINTS * 2 = 55,682 floats.
            // The per-subcarrier EVM and MER segments below get 27,841, one per carrier.
            AllocSegment(m_RefL1DataV_AS, MAX_L1RESULT_POINTS * 2);

            // V_EVMErrorPerSub, V_MerErrorPerSub
            AllocSegment(m_EVMPerSubV_AS, MAX_L1RESULT_POINTS);
            AllocSegment(m_MERPerSubV_AS, MAX_L1RESULT_POINTS);

            // V_ChFreq, V_ChFac
            AllocSegment(m_ChanFreqV_AS, MAX_L1RESULT_POINTS * 2);
            AllocSegment(m_ChanImpV_AS, MAX_CARRIER_NUM * 2);           // V_ChFac should equal to fftSize

            // The second frequency-response segment matches the first: 55,682 floats. The
            // impulse-response segments get MAX_CARRIER_NUM * 2 = 65,536 floats.
            AllocSegment(m_ChanFreq2V_AS, MAX_L1RESULT_POINTS * 2);
            AllocSegment(m_ChanImp2V_AS, MAX_CARRIER_NUM * 2);           // V_ChFac2 should equal to fftSize

            // In case "LTE" mac changes into MTEVM and mac according with
            // OFDM and LTE can leverage each other.
            ClearBebopInterface();
            // When BebopInterface is set, InitBebopInterface clears and rebuilds both tables
            // again, so the clear before each build keeps Hashtable.Add from meeting an existing
            // key. Without an interface, the table built here is the one that remains.
            ConstructOutputData(m_outputData);
            InitBebopInterface();
        }

        /// <summary>
        /// Clears the bebop data and resets the traces and scalar results.
        /// </summary>
        public override void ReleaseResources()
        {
            // Empties m_parameterData and m_outputData first, then returns settings and results to
            // their defaults, and only then lets the base class release.
            ClearBebopInterface();
            ResetTracesAndScalarResults();
            base.ReleaseResources();
        }

        public override void Setup()
        {
            // A disabled handler skips setup entirely, so m_aborted and m_isRestarted keep
            // whatever values they had.
            if (!m_Enabled)
            {
                return;
            }

            SetupTask();
            // SetupTask has already cleared m_aborted; this assignment leaves it false.
            m_aborted = false;
        }

        /// <summary>
        /// mac EVM analysis and decode method
        /// </summary>
        public override void Execute()
        {
            // A disabled handler neither analyses nor calls OnCompleted.
            if (!m_Enabled)
            {
                return;
            }

            // In sync mode the analysis runs here in ExecuteTask. Otherwise this returns at once
            // and the analysis runs on the engine thread in ExecuteTask.
            if (m_isSyncMode)
            {
                ExecuteTask();
                return;
            }
            m_thread.SignalEvent("Execute");
        }

        /// <summary>
        /// Signals the execute event for the given command
        /// </summary>
        /// <param name="command"></param>
        public void Execute(string command)
        {
            if (!m_Enabled)
            {
                return;
            }

            // The event name is "Execute" followed by the command. For example, "Sync" gives
            // "ExecuteSync", and an empty command gives the plain "Execute" event, which is the
            // one the constructor registers.
            string executeString = "Execute" + command;
            m_thread.SignalEvent(executeString);
        }

        #endregion // BebopHandlerBase members

        /// <summary>
        /// Returns the settings and results to the defaults from ConstructVariables. It leaves
        /// Data, AcquisitionPoints, DecodeTS0, the version, auto-detect and L1-post static entries
        /// and the PLP arrays at their current values, and resizes every result segment, including
        /// m_ErrorV_AS, to zero.
        /// </summary>
        protected void ResetTracesAndScalarResults()
        {
            double[] nullDouble = new double[1];
            float[] nullFloat = new float[1];
            int[] nullInt = new int[1];
            bool[] nullFlag = new bool[1];
            
            // Input from Framework for Evm Analysis 
            m_Variables[NameStrings.T2Mode].Value = 0;                   // 0-SISO 1-MISO
            // Each value keeps the boxed type used in ConstructVariables, so the float and int
            // casts in the properties and in Apply still succeed after a reset.
            m_Variables[NameStrings.SamplingFrequency].Value = 15.0e6f;
            m_Variables[NameStrings.SystemBandwidth].Value = 8.0e6f;
            m_Variables[NameStrings.MirrorFreq].Value = false;        // non-inverted
            m_Variables[NameStrings.SymTimeAdj].Value = -3.125;
            m_Variables[NameStrings.GuardInterval].Value = 3;
            m_Variables[NameStrings.FFTSize].Value = 2048;
            m_Variables[NameStrings.L1PostSize].Value = 752;
            m_Variables[NameStrings.L1PostInfoSize].Value = 318;
            m_Variables[NameStrings.PilotPattern].Value = 0;
            m_Variables[NameStrings.ExtCarrier].Value = false;        // no extended carriers allowed
            m_Variables[NameStrings.TR].Value = false;                // no tone reservation symbols
            m_Variables[NameStrings.TrkAmp].Value = true;             // do track amplitude
            m_Variables[NameStrings.TrkPhase].Value = true;           // do track phase
            m_Variables[NameStrings.TrkTiming].Value = true;          // do track timing
            m_Variables[NameStrings.EqTraining].Value = false;        // EqTraining not specified
            m_Variables[NameStrings.AntiAliasFilter].Value = false;   //dvb2antiAliasFilt  default FilterOFF
            m_Variables[NameStrings.L1PostMod].Value = 1;             //dvb2L1PostMod for QPSK
            m_Variables[NameStrings.NumDataSymbols].Value = 7;
            m_Variables[NameStrings.L1PostScrambled].Value = false;               // L1 post isn't scrambled per DVB spec
            m_Variables[NameStrings.NumSlices].Value = 1;             // slice structure isn't used (should it be?)
            m_Variables[NameStrings.NumPLPs].Value = 1;               // single PLP
            m_Variables[NameStrings.SubSliceInterval].Value = 0;
            m_Variables[NameStrings.StaticScheduling].Value = false;

            m_Variables[NameStrings.TriggerDtc].Value = false;        // no time trigger delta  
            m_Variables[NameStrings.FrameLen].Value = 0.0;
            m_Variables[NameStrings.TriggerAdvSmp].Value = 500.0;
            m_Variables[NameStrings.ClockRate].Value = 0.0;

            m_Variables[NameStrings.BERFlag].Value = false;
            m_Variables[NameStrings.PLPIndexForBER].Value = 0;
            m_Variables[NameStrings.LDPCMaxIterNum].Value = 20;  //dvb2LDPCMaxIterNum 50->20
            m_Variables[NameStrings.NumDataSymbolsKnownFlag].Value = false;

            m_Variables[NameStrings.BaseProfileAnalysis].Value = true;

            /// Results from Bebop engine for Decode Flow
            m_Variables[NameStrings.L1PreCRC].Value = false;
            m_Variables[NameStrings.L1PostCRC].Value = false;
            m_Variables[NameStrings.P1Check].Value = false;
            m_Variables[NameStrings.ClockErrFromDecode].Value = 0.0;
            m_Variables[NameStrings.S1Value].Value = 0;
            m_Variables[NameStrings.S2Value].Value = 0;
            // L1Pre and L1Post go back to a new single-element bool array, as in
            // ConstructVariables.
            m_Variables[NameStrings.L1Pre].Value = nullFlag;
            m_Variables[NameStrings.L1Post].Value = nullFlag;

            // Results from Bebop engine for output data change
            m_Variables[NameStrings.SubSliceIntervalOut].Value = 0;
            m_Variables[NameStrings.FreError].Value = 0.0;

            /// <summary>
            /// 1. Common variables 
            /// </summary>
            m_Variables[NameStrings.EVM].Value = 0.0f;
            m_Variables[NameStrings.EVMPk].Value = 0.0f;
            m_Variables[NameStrings.EVMPkPos].Value = 0;

            m_Variables[NameStrings.MER].Value = 0.0f;
            m_Variables[NameStrings.MERPk].Value = 0.0f;
            m_Variables[NameStrings.MERPkPos].Value = 0;

            m_Variables[NameStrings.MagErr].Value = 0.0f;
            m_Variables[NameStrings.MagErrPk].Value = 0.0f;
            m_Variables[NameStrings.MagErrPkPos].Value = 0;

            m_Variables[NameStrings.PErr].Value = 0.0f;
            m_Variables[NameStrings.PErrPk].Value = 0.0f;
            m_Variables[NameStrings.PErrPkPos].Value = 0;

            m_Variables[NameStrings.FreqErr].Value = 0.0;
            m_Variables[NameStrings.AIdB].Value = 0.0;
            m_Variables[NameStrings.QE].Value = 0.0;
            m_Variables[NameStrings.TimingSkew].Value = 0.0;
            m_Variables[NameStrings.ClockErr].Value = 0.0;

            m_Variables[NameStrings.P2PilotsEVM].Value = 0.0f;
            m_Variables[NameStrings.L1PreEVM].Value = 0.0f;
            m_Variables[NameStrings.L1PostEVM].Value = 0.0f;
            m_Variables[NameStrings.CPEVM].Value = 0.0f;
            m_Variables[NameStrings.SPEVM].Value = 0.0f;
            m_Variables[NameStrings.FCPilotsEVM].Value = 0.0f;
            m_Variables[NameStrings.OverallDataEVM].Value = 0.0f;

            m_Variables[NameStrings.P2PilotsMER].Value = 0.0f;
            m_Variables[NameStrings.L1PreMER].Value = 0.0f;
            m_Variables[NameStrings.L1PostMER].Value = 0.0f;
            m_Variables[NameStrings.CPMER].Value = 0.0f;
            m_Variables[NameStrings.SPMER].Value = 0.0f;
            m_Variables[NameStrings.FCPilotsMER].Value = 0.0f;
            m_Variables[NameStrings.OverallDataMER].Value = 0.0f;

            m_Variables[NameStrings.TriggerDiff].Value = 0.0;
            m_Variables[NameStrings.AvgLDPCIterNum].Value = 0.0f;

            m_Variables[NameStrings.L1PreAvgLDPCIterNum].Value = 0.0f;
            m_Variables[NameStrings.L1PostAvgLDPCIterNum].Value = 0.0f;
            m_Variables[NameStrings.L1PostAvgLDPCIterNum_Dynamic].Value = 0.0f;

            m_Variables[NameStrings.ErrBitsBeforeLDPC].Value = 0;
            m_Variables[NameStrings.InfoBitsBeforeLDPC].Value = 0;
            m_Variables[NameStrings.ErrBitsBeforeBCH].Value = 0;
            m_Variables[NameStrings.InfoBitsBeforeBCH].Value = 0;
            m_Variables[NameStrings.ErrBitsAfterBCH].Value = 0;
            m_Variables[NameStrings.InfoBitsAfterBCH].Value = 0;
            m_Variables[NameStrings.ErrPackets].Value = 0;
            m_Variables[NameStrings.InfoPackets].Value = 0;

            // Results from Bebop engine
            /// Start of the PLP
            m_PLPStartOutV_AS.Resize(0);

            /// Number of blocks in the PLP
            m_PLPNumBlocksOutV_AS.Resize(0);

            /// Result of data symbols
            m_DataEVMV_AS.Resize(0);
            // Every result segment is resized to zero, so no values from an earlier run remain in
            // the traces until the next run refills them.
            m_DataMERV_AS.Resize(0);
            m_DataMagErrV_AS.Resize(0);
            m_DataPErrV_AS.Resize(0);
            m_PeakDataEVMV_AS.Resize(0);
            m_PeakDataMERV_AS.Resize(0);
            m_PeakDataMagErrV_AS.Resize(0);
            m_PeakDataPErrV_AS.Resize(0);

            /// Result of measured values
            /// Measured
            m_MeasuredV_AS.Resize(0);

            /// Result of reference values
            /// Reference
            m_ReferenceV_AS.Resize(0);

            /// Result of error of each symbol
            /// Error values of each symbol
            m_ErrorV_AS.Resize(0);

            /// Vector reporting the data type for each structure in V_EVMOut and V_MerOut
            /// The data type for each structure in V_EVMOut(7), and V_MerOut(9)
            m_DataTypeV_AS.Resize(0);

            /// Array of FEC measured points for all PLPs
            /// V_MeasuredFECOut
            m_MeasFECDataV_AS.Resize(0);

            /// Array of FEC reference points for all PLPs
            /// V_RefFECOut
            m_RefFECDataV_AS.Resize(0);

            /// Array of measured L1Pre and L1Post points for this frame
            /// V_MeasuredL1Out
            m_MeasL1DataV_AS.Resize(0);

            /// Array of reference L1Pre and L1Post points for this frame
            /// V_RefL1Out
            m_RefL1DataV_AS.Resize(0);

            /// Array of EVM per subcarrier across entire signal
            /// V_EVMErrorPerSub
            m_EVMPerSubV_AS.Resize(0);

            /// Array of Mer per subcarrier across entire signal
            /// V_MerErrorPerSub
            m_MERPerSubV_AS.Resize(0);

            /// Array of channel frequency across entire signal
            /// V_ChFreq
            m_ChanFreqV_AS.Resize(0);

            /// Array of channel impulse response across entire signal
            /// V_ChFac
            m_ChanImpV_AS.Resize(0);

            m_ChanFreq2V_AS.Resize(0);

            m_ChanImp2V_AS.Resize(0);
        }

        /// <summary>
        /// Sets up the bebop interface for the EVM, decode or sync measurement
        /// and applies the acquisition parameters.
        /// </summary>
        public void Apply()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Apply", "DVBT2EVMBebopHandler");


            // GoDecode is tested first, so it wins when both flags are set; with neither flag set
            // the measurement is EVM. DECODE marks the number of data symbols as unknown, while
            // SYNC and EVM mark it as known, and this flag is sent to the engine further down.
            if (GoDecode)
            {
                m_noError = BebopInterface.setMeasurement("DECODE");
                m_Variables[NameStrings.NumDataSymbolsKnownFlag].Value = false;
            }
            else if (GoSync)
            {
                m_noError = BebopInterface.setMeasurement("SYNC");
                m_Variables[NameStrings.NumDataSymbolsKnownFlag].Value = true;
            }
            else
            {
                m_noError = BebopInterface.setMeasurement("EVM");
                m_Variables[NameStrings.NumDataSymbolsKnownFlag].Value = true;
            }


            // The table is cleared and then refilled from the engine's current parameters. Every
            // key this method does not overwrite goes back to the engine with the value the engine
            // reported.
            m_parameterData.Clear();
            m_noError = BebopInterface.getParameterData(m_parameterData, true);

            m_parameterData[NameStrings.TriggerDtc] = m_Variables[NameStrings.TriggerDtc].Value;
            // FrameLen depends on the measurement: 0.0 for DECODE, the m_Variables value for SYNC,
            // and for EVM whatever getParameterData returned, because no branch writes it.
            if (GoDecode)       // Using GoDecode flag and GoSync flag to avoid the unnecessary call by TimingAnalyzer_BebopHandler
            {
                m_parameterData[NameStrings.FrameLen] = 0.0;       // framelen == 0
            }
            else if (GoSync)
            {
                m_parameterData[NameStrings.FrameLen] = m_Variables[NameStrings.FrameLen].Value;
            }
            m_parameterData[NameStrings.TriggerAdvSmp] = m_Variables[NameStrings.TriggerAdvSmp].Value;

            // Each setting is copied by key from m_Variables with its boxed type unchanged. The
            // type stored in m_Variables is therefore the type the engine receives.
            m_parameterData[NameStrings.T2Mode] = m_Variables[NameStrings.T2Mode].Value;                     //0-SISO; 1-MISO
            m_parameterData[NameStrings.SamplingFrequency] = m_Variables[NameStrings.SamplingFrequency].Value;
            m_parameterData[NameStrings.SystemBandwidth] = m_Variables[NameStrings.SystemBandwidth].Value;
            m_parameterData[NameStrings.MirrorFreq] = m_Variables[NameStrings.MirrorFreq].Value;
            m_parameterData[NameStrings.SymTimeAdj] = m_Variables[NameStrings.SymTimeAdj].Value;
            m_parameterData[NameStrings.TrkAmp] = m_Variables[NameStrings.TrkAmp].Value;
            m_parameterData[NameStrings.TrkPhase] = m_Variables[NameStrings.TrkPhase].Value;
            m_parameterData[NameStrings.TrkTiming] = m_Variables[NameStrings.TrkTiming].Value;
            m_parameterData[NameStrings.EqTraining] = m_Variables[NameStrings.EqTraining].Value;
            m_parameterData[NameStrings.AntiAliasFilter] = m_Variables[NameStrings.AntiAliasFilter].Value;

            m_parameterData[NameStrings.ClockRate] = m_Variables[NameStrings.ClockRate].Value;
            m_parameterData[NameStrings.BERFlag] = m_Variables[NameStrings.BERFlag].Value;
            m_parameterData[NameStrings.PLPIndexForBER] = m_Variables[NameStrings.PLPIndexForBER].Value;
            m_parameterData[NameStrings.LDPCMaxIterNum] = m_Variables[NameStrings.LDPCMaxIterNum].Value;
            m_parameterData[NameStrings.NumDataSymbolsKnownFlag] = m_Variables[NameStrings.NumDataSymbolsKnownFlag].Value;
            m_parameterData[NameStrings.BaseProfileAnalysis] = m_Variables[NameStrings.BaseProfileAnalysis].Value;

            m_parameterData[NameStrings.GuardInterval] = m_Variables[NameStrings.GuardInterval].Value;
            m_parameterData[NameStrings.FFTSize] = m_Variables[NameStrings.FFTSize].Value;
            m_parameterData[NameStrings.L1PostSize] = m_Variables[NameStrings.L1PostSize].Value;
            m_parameterData[NameStrings.L1PostInfoSize] = m_Variables[NameStrings.L1PostInfoSize].Value;
            m_parameterData[NameStrings.PilotPattern] = m_Variables[NameStrings.PilotPattern].Value;
            m_parameterData[NameStrings.ExtCarrier] = m_Variables[NameStrings.ExtCarrier].Value;
            m_parameterData[NameStrings.TR] = m_Variables[NameStrings.TR].Value;
            m_parameterData[NameStrings.L1PostMod] = m_Variables[NameStrings.L1PostMod].Value;
            m_parameterData[NameStrings.NumDataSymbols] = m_Variables[NameStrings.NumDataSymbols].Value;
            m_parameterData[NameStrings.L1PostScrambled] = m_Variables[NameStrings.L1PostScrambled].Value;
            m_parameterData[NameStrings.NumSlices] = m_Variables[NameStrings.NumSlices].Value;
            m_parameterData[NameStrings.NumPLPs] = m_Variables[NameStrings.NumPLPs].Value;
            m_parameterData[NameStrings.SubSliceInterval] = m_Variables[NameStrings.SubSliceInterval].Value;
            m_parameterData[NameStrings.T2Version2SetBebop] = m_Variables[NameStrings.T2Version2SetBebop].Value;


            // Works out StaticScheduling. For version 0, a single PLP is static, more than one PLP
            // is static only when auto-detect is off, and a PLP count of zero or less leaves the
            // stored value unchanged. For any other version, the result is static unless
            // auto-detect is on and the L1-post static flag is false.
            if ((int)m_Variables[NameStrings.T2Version2SetBebop].Value == 0)
            {
                if ((int)m_Variables[NameStrings.NumPLPs].Value == 1)
                {
                    m_Variables[NameStrings.StaticScheduling].Value = true;
                }
                else if ((int)m_Variables[NameStrings.NumPLPs].Value > 1)
                {
                    // Version 0 with several PLPs: auto-detect on gives false, off gives true.
                    if ((bool)m_Variables[NameStrings.AutoDetectFlag2SetBebop].Value)
                    {
                        m_Variables[NameStrings.StaticScheduling].Value = false;
                    }
                    else
                    {
                        m_Variables[NameStrings.StaticScheduling].Value = true;
                    }
                }
            }
            else
            {
                // Other versions: with auto-detect on, the L1-post static flag decides; with
                // auto-detect off, scheduling is always static. For example, the defaults (version
                // 1, both flags true) give true.
                if ((bool)m_Variables[NameStrings.AutoDetectFlag2SetBebop].Value)
                {
                    if (!(bool)m_Variables[NameStrings.L1PostStaticFlag2SetBebop].Value)
                    {
                        m_Variables[NameStrings.StaticScheduling].Value = false;
                    }
                    else
                    {
                        m_Variables[NameStrings.StaticScheduling].Value = true;
                    }
                }
                else
                {
                    m_Variables[NameStrings.StaticScheduling].Value = true;
                }
            }
            // The decision is written into m_Variables before it is sent, so StaticFlag and the
            // StaticScheduling entry both show the value used by the last Apply.
            m_staticFlag = (bool)m_Variables[NameStrings.StaticScheduling].Value;

            m_parameterData[NameStrings.StaticScheduling] = m_Variables[NameStrings.StaticScheduling].Value;

            // Each PLP wrapper is reused across calls. Its Data is pointed at the current array
            // from m_Variables before the wrapper goes into the parameter table.
            m_PLPMod_MV.Data = m_Variables[NameStrings.PLPMod].Value;
            m_parameterData[NameStrings.PLPMod] = m_PLPMod_MV;

            m_PLPRotation_MV.Data = m_Variables[NameStrings.PLPRotation].Value;
            m_parameterData[NameStrings.PLPRotation] = m_PLPRotation_MV;

            m_PLPNumBlocks_MV.Data = m_Variables[NameStrings.PLPNumBlocks].Value;
            m_parameterData[NameStrings.PLPNumBlocks] = m_PLPNumBlocks_MV;

            m_PLPNumBlocksMax_MV.Data = m_Variables[NameStrings.PLPNumBlocksMax].Value;
            m_parameterData[NameStrings.PLPNumBlocksMax] = m_PLPNumBlocksMax_MV;

            m_PLPShortFEC_MV.Data = m_Variables[NameStrings.PLPShortFEC].Value;
            m_parameterData[NameStrings.PLPShortFEC] = m_PLPShortFEC_MV;

            m_TimeILLength_MV.Data = m_Variables[NameStrings.TimeILLength].Value;
            m_parameterData[NameStrings.TimeILLength] = m_TimeILLength_MV;

            m_PLPType_MV.Data = m_Variables[NameStrings.PLPType].Value;
            m_parameterData[NameStrings.PLPType] = m_PLPType_MV;

            m_PLPStart_MV.Data = m_Variables[NameStrings.PLPStart].Value;
            m_parameterData[NameStrings.PLPStart] = m_PLPStart_MV;

            m_PLPCodeRate_MV.Data = m_Variables[NameStrings.PLPCodeRate].Value;
            m_parameterData[NameStrings.PLPCodeRate] = m_PLPCodeRate_MV;

            // All parameters must be in the table before this call, because init() follows
            // directly and works from what has been set.
            m_noError = BebopInterface.setParameterData(m_parameterData);

            // After data set, do initilization
            m_noError = BebopInterface.init();
            // EvmAnalysis calls go() only while this error code is zero, so a nonzero init result
            // blocks analysis until the next Apply.
            m_initError = BebopInterface.reportError();
        }

        protected override void Dispose(bool disposing)
        {
            // The thread is disposed only on an explicit dispose. Otherwise the field is just set
            // to null before the base class disposes.
            if ((disposing == true) && (m_thread != null))
            {
                m_thread.Dispose();
            }

            m_thread = null;
            base.Dispose(disposing);
        }
        
        #region Task methods

        /// <summary>
        /// Runs one analysis: Apply when a restart is pending, then EvmAnalysis, then OnCompleted.
        /// OnCompleted is called even when EvmAnalysis returns early on error 6000 or on abort.
        /// </summary>
        public void ExecuteTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "BebopEVMDigitalVideoHandler");

            if (m_isRestarted)
            {
                Apply();                  // Restart will reset the parameter data from framework and setup bebop interface
            }

            // Cleared after the optional Apply, so later runs reuse the engine setup until
            // SetupTask or IsRestart requests a restart.
            m_isRestarted = false;

            // Reads m_initError from the most recent Apply, so a restart that failed to init
            // affects every run until the next successful Apply.
            EvmAnalysis();

            OnCompleted();

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "BebopEVMDigitalVideoHandler");
        }

        public void EvmAnalysis()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "EvmAnalysis Begin", "BebopEVMDigitalVideoHandler");

            // The input vector is set even when init failed and go() will be skipped.
            SetInputData();

            if (m_initError == 0)
            {
                m_noError = BebopInterface.go();
            }
            // reportError runs whether or not go() was called. After a failed init, m_error takes
            // whatever the engine reports at that point.
            m_error = BebopInterface.reportError();         // report errors in acquisition

            // Only code 6000 stops the run here. Any other nonzero code still goes on to fetch and
            // copy output.
            if (m_error == 6000)
            {
                DynamicDecodeError = true;
                return;
            }
            else
            {
                DynamicDecodeError = false;
            }

            // Checked after the error test, so an aborted run that also reports 6000 still sets
            // DynamicDecodeError. Otherwise an abort skips the output fetch and leaves m_Variables
            // as it was.
            if (m_aborted)
            {
                return;
            }

            // Polulate output data into hash table
            m_noError = BebopInterface.getOutputData(m_outputData, true);

            // The same m_outputData is filled on every run and then turned into
            // m_BebopResultTable, which replaces the m_Variables table.
            ApplyBebopResultTable(this.m_outputData);

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "EvmAnalysis End", "BebopEVMDigitalVideoHandler");
        }

        public virtual void SetInputData()
        {
            // Input data setting
            m_inputDataVector.Data = m_Variables[NameStrings.Data].Value;
            // The length counts floats at two per complex point; for example, 20000 points give a
            // length of 40000.
            m_inputDataVector.Type = "Complex";

            int acqLength = (int)m_Variables[NameStrings.AcquisitionPoints].Value;
            m_inputDataVector.Length = acqLength * 2;

            // Using a temp object, the compiler complains about the generic type
            // on the setInputData call if passing the m_inputDataVector directly.
            object vecObj = m_inputDataVector;
            m_noError = BebopInterface.setInputData(NameStrings.VariableSampledV, vecObj);
        }

        #endregion // task methods

        /// <summary>
        /// Builds m_BebopResultTable from the engine output with at most one entry per output key,
        /// then makes it the m_Variables table in one assignment.
        /// </summary>
        private void ApplyBebopResultTable(Hashtable bebopResults)
        {
            // The field starts as a new Hashtable, so this branch is reached only if the field has
            // been set to null.
            if (m_BebopResultTable == null)
            {
                m_BebopResultTable = new Hashtable();
            }
            else
            {
                m_BebopResultTable.Clear(); // saves garbage collection
            }


            // Keys come from a Hashtable, so each is visited once. Hashtable.Add in
            // ExtractResultObject therefore never meets a duplicate within one pass.
            foreach (string key in bebopResults.Keys)
            {
                object target = bebopResults[key];

                ExtractResultObject(target, key);
            }

            // do this once to the variable instead of the multiple times 
            // above. the bulk transfer should be faster.
            this.m_Variables.Table = m_BebopResultTable;
        }

        /// <summary>
        /// Unwraps one output value. A ManagedVector gives its Data. A ManagedBitVector gives its
        /// Data only when that is a bool[] or int[]; otherwise the key gets no entry. An array is
        /// replaced by its first element and examined again, and any other value is stored as it
        /// is.
        /// </summary>
        private void ExtractResultObject(object target, string key)
        {
            if (target is ManagedVector)
            {
                object data = ((ManagedVector)target).Data;

                m_BebopResultTable.Add(key, ((ManagedVector)target).Data);
            }
            else if (target is ManagedBitVector)
            {
                // supported types include bool[] and int[]
                object data = ((ManagedBitVector)target).Data;

                // Bit-vector data of any other type is dropped, so the key is left out of
                // m_BebopResultTable for this run.
                if ((data is bool[]) || (data is int[]))
                {
                    m_BebopResultTable.Add(key, ((ManagedBitVector)target).Data);
                }
            }
            else if (target is System.Array)
            {
                System.Array array = target as System.Array;
                // Only element 0 is kept, so a one-element array becomes its single value.
                // GetValue(0) on an empty array throws IndexOutOfRangeException.
                ExtractResultObject(array.GetValue(0), key);
            }
            else
            {
                // simple types like the m_outData which are 1 element arrays will
                // be converted to ints and doubles. The MM variable has a been 
                // bulk filled with its own dummy arrays, and this switch naturally
                // preserves those types.
                m_BebopResultTable.Add(key, target);
            }
        }
		
        /// <summary>
        /// Prepare for demod and any other necessary setup for this analyzer.
        /// </summary>
        public void SetupTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "EdgeEvmBebopHandler");

            // Clearing the abort flag lets the next EvmAnalysis fetch output again after an
            // earlier AbortTask.
            m_aborted = false;
            // Forces the next ExecuteTask to call Apply, so settings changed since the last run
            // reach the engine.
            m_isRestarted = true;
        }

        #region CRC64

        /// <summary>
        /// Sets a bebop variable to a decimal, note this will ALWAYS create a dummy array to
        /// pass to bebop if the engine responded with a zero length array. This will still properly
        /// insert zero length arrays... We may even be able to cover the general case wiht just this
        /// one method, but we can address that whe we refactor the bebop interface 
        /// </summary>
        /// <param name="variableKey"></param>
        /// <param name="bebopString"></param>
        private void PutBebopVectorIntoVariable(string variableKey, string bebopString)
        {
            // A missing entry, a non-vector entry, or vector data that is not a float[] all give
            // the variable an empty float array. The variable therefore always ends up holding a
            // float[].
            if ((m_outputData[bebopString] != null) && (m_outputData[bebopString] is ManagedVector))
            {
                object data = ((ManagedVector)m_outputData[bebopString]).Data;

                if (data is float[])
                {
                    // Only float[] data is stored; any other data type falls to the empty-array
                    // branch below.
                    m_Variables[variableKey].Value = ((ManagedVector)m_outputData[bebopString]).Data;
                }
                else
                {
                    m_Variables[variableKey].Value = new float[0]; // empty arrray
                }
            }
            else
            {
                m_Variables[variableKey].Value = new float[0]; // empty arrray
            }
        }

        #endregion
    }
}
