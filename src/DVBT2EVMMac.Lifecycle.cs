/*
 * Sets up and runs a DVB-T2 EVM measurement built on MacIQMeasBase. The constructor fills the
 * keyed m_Variables table with defaults. Initialize creates the Bebop handler, initializes it and
 * the IQ acquisition handler, hooks the Completed event and rebinds the PLP array variables.
 * OnAllocateArraySegments gives each result and PLP buffer its capacity. Setup resets the abort
 * flag and, under m_lock, runs SetupTask, which picks capture length, trigger-detect mode and
 * Bebop decode/sync mode from the trigger period and delay state. Execute only signals an
 * "Execute" event on m_Thread, and ExecuteTask then captures from the inputs or runs the engine on
 * the capture buffer.
 */
namespace Agilent.SA.MAC
{
    using System;
    using System.Collections;
    using Agilent.Common.MemoryManager;
    using System.ComponentModel;
    using System.Diagnostics;
    using Keysight.NativeMemory.Arrays;

    public partial class DVBT2EVMMac : MacIQMeasBase
    {
        #region Public Properties
        #region Result Properties

        /// <summary>
        /// Reads the table entry that ConstructVariables and ResetTracesAndScalarResults point at
        /// m_iqRawDataVr. The cast throws InvalidCastException if that entry is replaced by a value
        /// of another type.
        /// </summary>
        [Category("DVBT2EVMMac Results")]
        public ArraySegmentEx<float> IqRawDataVr => (ArraySegmentEx<float>)m_Variables["IqRawDataVr"].Value;

        /// <summary>
        /// Array of Fault words
        /// </summary>
        [Category("DVBT2EVMMac Status and Errors/Warnings")]
        public int[] ErrorAndWarning => (int[])m_Variables["ErrorAndWarning"].Value;

        #endregion

        #region Settings Properties
        /// <summary>
        /// Defaults to Inputs. ExecuteTask starts a live acquisition through m_IQAcqHandler only
        /// for Inputs and runs RunBebopEngineForCaptureBuffer for any other value.
        /// </summary>
        [Category("DVBT2EVMMac Input/Output")]
        public CaptureBufferEnums.DataSourceType DataSource
        {
            get { return (CaptureBufferEnums.DataSourceType)m_Variables["DataSource"].Value; }
            set { m_Variables["DataSource"].Value = value; }
        }

        [Category("DVBT2EVMMac Input/Output")]
        public Hashtable IQAcquisitionTable
        {
            // Each read first copies the acquisition handler's current table over the m_emptyTable
            // placeholder, so callers never see a stale copy. It throws NullReferenceException if
            // m_IQAcqHandler is null.
            get
            {
                m_Variables["IQAcquisitionTable"].Value = m_IQAcqHandler.Variables.Table;
                return (Hashtable)m_Variables["IQAcquisitionTable"].Value;
            }
        }

        /// <summary>
        /// A plain auto-property, unlike the other settings, so it is not stored in m_Variables.
        /// </summary>
        [Category("DVBT2EVMMac Input/Output")]
        public SingleArray CaptureBuffer { get; set; }
        #endregion

        #endregion

        #region Private Fields
        /// <summary>
        /// Serializes the Enabled toggle, the SetupTask call in Setup, the signal in Execute and
        /// the start of acquisition in ExecuteTask, so they never overlap.
        /// </summary>
        private object m_lock = new object();
        /// <summary>
        /// Placeholder for IQAcquisitionTable until the property getter replaces it with the
        /// handler's table.
        /// </summary>
        private Hashtable m_emptyTable = new Hashtable();

        private bool m_gotTrigPeriod = true;
        private bool m_gotTrigDelay = true;
        private bool m_gotFrameLen = true;
        private bool m_validSettings = true;

        private int m_T2VersionUserSetting = 1;   // 1 for T1 only but keep it for  future

        private bool m_clockRateState = true;

        /// <summary>
        /// The same instance is registered in m_Variables as "IqRawDataVr". OnAllocateArraySegments
        /// gives it a capacity of 8,000,000 and then empties it.
        /// </summary>
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_iqRawDataVr = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();

        /// <summary>
        /// These truncated measured and reference buffers each get a capacity of 458752 in
        /// OnAllocateArraySegments and start empty.
        /// </summary>
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_TruncMeasV = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_TruncRefV = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();

        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_TruncDataTypeV = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();

        /// <summary>
        /// The FEC data buffers get 2621440 each, and the per-PLP length buffer below gets
        /// MAX_PLPNum.
        /// </summary>
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_TruncMeasFECDataV = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_TruncRefFECDataV = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();

        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_TruncFECDataLenV = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();

        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_TruncMeasL1DataV = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_TruncRefL1DataV = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();

        /// <summary>
        /// Each PLP parameter segment is registered in m_Variables under its NameStrings key.
        /// OnAllocateArraySegments gives it MAX_PLPNum capacity and one default element, to match
        /// the single-PLP default NumPLPs = 1.
        /// </summary>
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_PLPMod_AS = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_PLPRotation_AS = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_PLPNumBlocks_AS = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_PLPNumBlocksMax_AS = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_PLPShortFEC_AS = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_TimeILLength_AS = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_PLPType_AS = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_PLPStart_AS = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_PLPCodeRate_AS = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        #endregion

        #region "Primary Functions"

        // Constructor
        //
        public DVBT2EVMMac() 
            : base()
        {
            // Because ConstructVariables is virtual, this call runs the override below after base
            // construction has finished.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "DVBT2EVMMac", "DVBT2EVMMac");

            ConstructVariables();
        }

        // Local variables and connections
        //
        protected override void ConstructVariables()
        {
            // Clearing first means a repeated call rebuilds the table from scratch instead of
            // keeping earlier entries. The base entries are then added before the ones below.
            m_Variables.Clear();
            base.ConstructVariables();

            double[] doubleArray = { 0.0 };
            float[] floatArray = { 0.0f };
            // intArray becomes the initial ErrorAndWarning value. boolArray is one instance shared
            // by L1Pre and L1Post.
            int[] intArray = { 0 };
            bool[] boolArray = { false };

            // Variables

             m_Variables.Add("ADCAutoRangeMode",
               PhysicsEnums.ADCAutoRangeMode.None);

            // Stays null unless set. Initialize passes BebopServer to the DVBT2EvmBebopHandler
            // constructor.
            m_Variables.Add("BebopServer", null);   //from server
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.T2Mode, 0);         //from server  MAX_T2_MODE 
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.SamplingFrequency, 15e6f);  //from frontend config
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.SystemBandwidth, 8e6f);     //from frontend config
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.MirrorFreq, false); //from frontend config
            // Stored as a double, so readers must unbox it as double.
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.SymTimeAdj, -3.125);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.GuardInterval, 3); //MAX_GUARD_INTERVAL
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.FFTSize, 2048);    //MAX_FFT_SIZE
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.L1PostSize, 752);  //MAX_L1POST_SIZE
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.L1PostInfoSize, 318); //MAX_L1POST_INFO_SIZE
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.PilotPattern, 0); //MAX_PILOT_PATTERN
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.ExtCarrier, false); //from server
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.TR, false);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.TrkAmp, true);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.TrkPhase, true);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.TrkTiming, true);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.EqTraining, false);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.AntiAliasFilter, false); //from frontend config
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.L1PostMod, 1);  //MAX_MOD
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.NumDataSymbols, 7); //MIN_NUM_DATA_SYMBOLS
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.L1PostScrambled, false);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.NumSlices, 1);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.NumPLPs, 1);  //MAX_NUM_PLPS
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.SubSliceInterval, 0);  //MAX_SUBSLICE_INTERVAL
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.StaticScheduling, false);

            // The registered values are the segment objects themselves, so buffer writes show
            // through the table. Initialize stores these same objects again after
            // ConstructRelations.
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.PLPMod, m_PLPMod_AS);  // must also be array, maxsize = MAX_PLP_NUM
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.PLPRotation, m_PLPRotation_AS); // can be array
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.PLPNumBlocks, m_PLPNumBlocks_AS);  // can be array
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.PLPNumBlocksMax, m_PLPNumBlocksMax_AS); // can be array
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.PLPShortFEC, m_PLPShortFEC_AS); // can be array
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.TimeILLength, m_TimeILLength_AS); // can be array
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.PLPType, m_PLPType_AS); // can be array
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.PLPStart, m_PLPStart_AS); // can be array
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.PLPCodeRate, m_PLPCodeRate_AS); // can be array

            // SetupTask writes TriggerDtc in every branch, so this is only the value before the
            // first setup.
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.TriggerDtc, false);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.FrameLen, 0.0);     //CacTrigger
            // Must stay a boxed double, because SetupTask and ExecuteTask unbox it with (double)
            // and an int would throw. It is used as microseconds (×1e-6) in capture length and
            // trigger delay.
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.TriggerAdvSmp, 500.0);

            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.ClockRate, 0.0);
            // SetupTask overwrites this on each setup, from m_L1_Pre_T2Version or
            // T2Version_UserSetting.
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.T2Version2SetBebop, 1);   // 1 or 2 only
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.AutoDetectFlag2SetBebop, true);    // for AutoDetect Key
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.L1PostStaticFlag2SetBebop, true);   // L1postStatic

            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.BERFlag, false); // use user setting
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.PLPIndexForBER, 0);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.LDPCMaxIterNum, 20); // or MAX_LDPC_ITER_IT_NUM
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.BaseProfileAnalysis, true);


            //Output Ports
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.L1PreCRC, false); //other values are 0 and 1
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.L1PostCRC, false);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.P1Check, false);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.ClockErrFromDecode, 0.0);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.S1Value, 0); // to GUI : watch D
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.S2Value, 0); // to GUI : Watch D
            // L1Pre and L1Post begin as the same one-element array, so replace the value rather
            // than mutate it in place.
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.L1Pre, boolArray);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.L1Post, boolArray);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.SubSliceIntervalOut, 0);   // to GUI : watch D
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.PLPStartOutV, null);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.PLPNumBlocksOutV, null);


            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.FreError, 0.0);


            // Vector outputs stay null until results are stored in them.
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.MeasV, null);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.RefV, null);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.DataTypeV, null);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.MeasFECDataV, null);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.RefFECDataV, null);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.MeasL1DataV, null);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.RefL1DataV, null);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.EVMPerSubV, null);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.MERPerSubV, null);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.ChanFreqV, null);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.ChanImpV, null);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.ChanFreq2V, null);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.ChanImp2V, null);

            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.EVM, 0.0f);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.EVMPk, 0.0f);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.EVMPkPos, 0);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.MER, 0.0f);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.MERPk, 0.0f);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.MERPkPos, 0);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.MagErr, 0.0f);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.MagErrPk, 0.0f);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.MagErrPkPos, 0);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.PErr, 0.0f);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.PErrPk, 0.0f);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.PErrPkPos, 0);

            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.FreqErr, 0.0);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.AIdB, 0.0);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.QE, 0.0);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.TimingSkew, 0.0);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.ClockErr, 0.0);

            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.P2PilotsEVM, 0.0f);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.L1PreEVM, 0.0f);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.L1PostEVM, 0.0f);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.CPEVM, 0.0f);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.SPEVM, 0.0f);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.FCPilotsEVM, 0.0f);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.OverallDataEVM, 0.0f);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.DataEVMV, null);

            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.P2PilotsMER, 0.0f);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.L1PreMER, 0.0f);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.L1PostMER, 0.0f);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.CPMER, 0.0f);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.SPMER, 0.0f);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.FCPilotsMER, 0.0f);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.OverallDataMER, 0.0f);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.DataMERV, null);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.DataMagErrV, null);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.DataPErrV, null);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.PeakDataEVMV, null);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.PeakDataMERV, null);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.PeakDataMagErrV, null);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.PeakDataPErrV, null);

            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.TriggerDiff, 0.0);

            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.AvgLDPCIterNum, 0.0f);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.L1PreAvgLDPCIterNum, 0.0f);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.L1PostAvgLDPCIterNum, 0.0f);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.L1PostAvgLDPCIterNum_Dynamic, 0.0f);

            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.ErrBitsBeforeLDPC, 0);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.InfoBitsBeforeLDPC, 0);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.ErrBitsBeforeBCH, 0);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.InfoBitsBeforeBCH, 0);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.ErrBitsAfterBCH, 0);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.InfoBitsAfterBCH, 0);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.ErrPackets, 0);
            m_Variables.Add(DVBT2EvmBebopHandler.NameStrings.InfoPackets, 0);


            // Public visible variables

            m_Variables.Add("IqRawDataVr", m_iqRawDataVr);
            // Entries from here on use literal string keys, unlike the NameStrings keys above.
            m_Variables.Add("AutoTuneFlag", true);
            m_Variables.Add("L1DecodeErrFlag", false);    // for error indication
            m_Variables.Add("ErrorAndWarning", intArray);

            m_Variables.Add("DataSource", CaptureBufferEnums.DataSourceType.Inputs);
            // Replaced by the handler's table the first time IQAcquisitionTable is read.
            m_Variables.Add("IQAcquisitionTable", m_emptyTable);
        }

        // Free resources
        //
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup happens only when disposing. The Completed handler is detached
            // before Dispose so OnBebopDone cannot run on a disposed handler.
            if (disposing)
            {
                // Dispose of named objects
                if (m_Bebop != null)
                {
                    m_Bebop.Completed -= m_BebopCompletedEventHandler;
                    m_Bebop.Enabled = false;
                    m_Bebop.Dispose();
                }
            }
            // Cleared even when disposing is false, so later calls see no handler.
            m_Bebop = null;

            base.Dispose(disposing);
        }

        // Enable
        //
        public override bool Enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
                // Stored first, so Setup and Execute see the new state at once.
                m_Enabled = value;

                // Both child handlers follow the same enabled state, each guarded against null.
                if (m_IQAcqHandler != null)
                {
                    m_IQAcqHandler.Enabled = value;
                }

                if (m_Bebop != null)
                {
                    m_Bebop.Enabled = value;
                }

                // Resource changes run under m_lock, so they never interleave with SetupTask or
                // with ExecuteTask starting an acquisition.
                lock (m_lock)
                {
                    if (value)
                    {
                        // Enable
                        PrepareResources();
                    }
                    else
                    {
                        // Disable
                        ReleaseResources();
                    }
                }
            }
        }

        #endregion

        #region "Call back"
        // Setup
        public override void Setup()
        {
            // When disabled, Setup does nothing and leaves m_Aborted unchanged.
            if (!m_Enabled) return;

            lock (m_lock)
            {
                // Clearing the flag before SetupTask lets a run aborted earlier start again.
                // ExecuteTask skips acquisition while it is true.
                m_Aborted = false;
                SetupTask();
            }
        }

        // Execute
        public override void Execute()
        {
            if (!m_Enabled) return;

            lock (m_lock)
            {
                // Execute does no measuring here. It only signals the thread's "Execute" event
                // while holding the lock.
                m_Thread.SignalEvent("Execute");
            }
        }

        // Abort
        protected override void AbortTask()
        {
            System.Diagnostics.Trace.WriteLine("DigitalVideoEvm.AbortTask() called");

            // Set before the handlers are aborted, so an ExecuteTask that has not yet taken m_lock
            // sees the flag and starts nothing.
            m_Aborted = true;
            if (m_Bebop != null)
                m_Bebop.Abort();
            if (m_IQAcqHandler != null)
                m_IQAcqHandler.Abort();

            base.AbortTask();
        }
        #endregion

        #region "Secondary Functions"
        //
        private void InitializeParams()
        {
            // Thin wrapper called from Initialize. SetupTask calls the same base method again on
            // every setup.
            base.SetupParameterForIqAcqHandler();
        }

        private void ResetTracesAndScalarResults()
        {
            // Rebinds the result entry to the one segment OnAllocateArraySegments sized.
            m_Variables["IqRawDataVr"].Value = m_iqRawDataVr;
        }

        // Setup task
        //
        protected override void SetupTask()
        {
            Trace.WriteLine("DigitalVideoEvmMac.SetupTask() called");
            
            SetPhysicsIOParams();

            // Reset to 500 µs on every setup, so any other value written to this entry earlier is
            // discarded before it is used below.
            m_Variables[DVBT2EvmBebopHandler.NameStrings.TriggerAdvSmp].Value = 500.0;
            AcquisitionPoints = 0;

            bool needAnotherCapture = false;
            // There are three capture modes. With no trigger period yet, the capture is
            // decode-only. With a period but no delay, it uses trigger detect and sync. With both
            // known, it is a measurement capture.
            if (!GotTrigPeriod)
            {
                if (m_useExtTrig)
                {
                    TriggerDtc = false;

                    if (EqTraining)
                        AcquisitionTime = 0.266; // 2 PN + P2, both 1024
                    else
                        AcquisitionTime = 39680 / (double)ClockRate + 1024 / (double)ClockRate + (double)m_Variables[DVBT2EvmBebopHandler.NameStrings.TriggerAdvSmp].Value * 1.0e-6 * 2.0;

                    m_Bebop.GoDecode = true;
                    m_Bebop.GoSync = false;
                }
                else
                {
                    // Without an external trigger, trigger detect is turned on and a fixed 0.266 s
                    // capture is used for decoding.
                    TriggerDtc = true;
                    AcquisitionTime = 0.266;

                    m_Bebop.GoDecode = true;
                    m_Bebop.GoSync = false;
                }
            }
            else if (!GotTrigDelay)
            {
                TriggerDtc = true;
                // A mixed signal always gets a long decode capture with sync off, whatever the
                // ForceDecode setting.
                if (IsMixed)        // dtc capture
                {
                    AcquisitionTime = 0.266;
                    m_Bebop.GoDecode = true;        //true if user selection is auto detect
                    m_Bebop.GoSync = false;         // for mixed signal, extCarrier will not work. so keep it false
                }
                else
                {
                    // With ForceDecode, a fixed 0.266 s capture is used. Otherwise the capture is
                    // one frame plus 3072 samples plus twice the trigger advance. Example: with
                    // FrameLen 0.25, ClockRate 1e7 and TriggerAdvSmp 500, it is 0.25 + 0.0003072 +
                    // 0.001 = 0.2513072 s.
                    if (ForceDecode)
                        AcquisitionTime = 0.266;
                    else
                        AcquisitionTime = FrameLen + 3072 / (double)ClockRate + (double)m_Variables[DVBT2EvmBebopHandler.NameStrings.TriggerAdvSmp].Value * 1.0e-6 * 2.0;

                    // Sync is always requested here, and decoding only when ForceDecode is set.
                    m_Bebop.GoDecode = ForceDecode;
                    m_Bebop.GoSync = true;
                }
            }
            else
            {
                TriggerDtc = false;
                // A measurement capture is used with an external trigger, a non-mixed signal, or a
                // mixed signal that has both base and lite L1 flags. Any other mixed case needs a
                // decode pass first.
                if (m_useExtTrig || !IsMixed || (IsMixed && HasBaseL1Flag && HasLiteL1Flag))
                {
                    AcquisitionTime = FrameLen + 1024 / (double)ClockRate + (double)m_Variables[DVBT2EvmBebopHandler.NameStrings.TriggerAdvSmp].Value * 1.0e-6 * 2.0;
                    m_Bebop.GoDecode = false;
                    m_Bebop.GoSync = false;

                    // The ideal constellation is built only in this measurement branch, where the
                    // Bebop handler neither decodes nor syncs.
                    GenIdealConstellation();
                }
                else
                {
                    if (EqTraining)
                        AcquisitionTime = 0.266; // 2 PN + P2, both 1024
                    else
                        AcquisitionTime = 39680 / (double)ClockRate + 1024 / (double)ClockRate + (double)m_Variables[DVBT2EvmBebopHandler.NameStrings.TriggerAdvSmp].Value * 1.0e-6 * 2.0;

                    m_Bebop.GoDecode = true;
                    m_Bebop.GoSync = false;

                    // Marks the decode-then-measure case, so the trigger delay compensation below
                    // is applied even though GoDecode is true.
                    needAnotherCapture = true;
                }

            }

            // With auto-detect, the T2 version comes from the decoded L1-pre value. Otherwise it
            // comes from the user setting.
            m_Variables[DVBT2EvmBebopHandler.NameStrings.AutoDetectFlag2SetBebop].Value = AutoDetectKeyValue;
            if (AutoDetectKeyValue)
            {
                m_Variables[DVBT2EvmBebopHandler.NameStrings.T2Version2SetBebop].Value = m_L1_Pre_T2Version;
            }
            else
            {
                m_Variables[DVBT2EvmBebopHandler.NameStrings.T2Version2SetBebop].Value = T2Version_UserSetting;
            }

            SetupParameterForIqAcqHandler();

            double dtcTrigDelayInSec = 0.0;
            // it will be double capture if run fast trigger + normal decode 
            if (((m_Bebop.GoDecode == false) && (m_Bebop.GoSync == false)) || needAnotherCapture)
            {
                dtcTrigDelayInSec = m_TrigDelayComp / 1.0E6;
                needAnotherCapture = false;
            }

            // Trigger delay is always enabled on the acquisition handler. The user TriggerDelay is
            // added only when TriggerDelayState is set.
            m_IQAcqHandler.TriggerDelayState = true;
            if (TriggerDelayState)
            {
                // Example: with m_TrigDelayComp 0, TriggerAdvSmp 500 and a user TriggerDelay of
                // 0.001 s, the delay is 0 − 0.0005 + 0.001 = 0.0005 s. Without the user delay it
                // is −0.0005 s.
                m_IQAcqHandler.TriggerDelay = (dtcTrigDelayInSec - (double)m_Variables[DVBT2EvmBebopHandler.NameStrings.TriggerAdvSmp].Value * 1.0E-006) + TriggerDelay;
            }
            else
            {
                m_IQAcqHandler.TriggerDelay = dtcTrigDelayInSec - (double)m_Variables[DVBT2EvmBebopHandler.NameStrings.TriggerAdvSmp].Value * 1.0E-006;
            }

            // The acquisition handler is set up before the Bebop handler. The IO settings are
            // marked clean only after both setups return.
            m_IQAcqHandler.Setup();

            m_Bebop.Setup();
            m_IoSettings.Dirty = false;
        }


        // Execute task
        //
        protected override void ExecuteTask()
        {
            Trace.WriteLine("MacDigitalVideoEvm.ExecuteTask() called");

           // For a measurement capture, the delay is recomputed from the current m_TrigDelayComp
           // before each execute, using the same formula as SetupTask. The decode-then-measure
           // case is not recomputed here.
           if (m_Bebop.GoDecode == false && m_Bebop.GoSync == false)
            {
                double dtcTrigDelayInSec = m_TrigDelayComp / 1.0E6;
                m_IQAcqHandler.TriggerDelayState = true;
                if (TriggerDelayState)
                {
                    m_IQAcqHandler.TriggerDelay = (dtcTrigDelayInSec - (double)m_Variables[DVBT2EvmBebopHandler.NameStrings.TriggerAdvSmp].Value * 1.0E-006) + TriggerDelay;
                }
                else
                {
                    m_IQAcqHandler.TriggerDelay = dtcTrigDelayInSec - (double)m_Variables[DVBT2EvmBebopHandler.NameStrings.TriggerAdvSmp].Value * 1.0E-006;
                }

            }
            
            // The acquisition handler is set up again on every execute, outside m_lock, before the
            // abort check.
            m_IQAcqHandler.Setup ();

            lock (m_lock)
            {
                // Checked under m_lock, so an abort that sets the flag before this point stops
                // either source from starting.
                if (!m_Aborted)
                {
                    if (DataSource == CaptureBufferEnums.DataSourceType.Inputs)
                    {
                        m_IQAcqHandler.Execute();
                    }
                    else
                    {
                        // For any non-Inputs source, the captured buffer goes to the engine
                        // instead of a hardware acquisition.
                        RunBebopEngineForCaptureBuffer();
                    }
                }            
            }
        }
        // Initialize
        //
        public override void Initialize(IMac handler)
        {
            // Allow base to do initialization
            base.Initialize(handler);

            // Construct bebop handler
            if (m_Bebop == null)
                m_Bebop = new DVBT2EvmBebopHandler(true, BebopServer);

            // Chain the parent array manager to DVBT children so that
            // they can allocate segments
            m_Bebop.AddParentArrayManagerObserver(ArrayManagerObserver);

            // The IQ acquisition handler is initialized before the Bebop handler.
            base.m_IQAcqHandler.Initialize(null);

            // Initialize bebop on last because local bebop is in DLL
            // This causes any communication issues to come up before Measurement processes being topped
            // 
            m_Bebop.Initialize();
            // Detaching the previous handler before creating a new one keeps a repeated Initialize
            // from subscribing OnBebopDone twice. Removing a handler that is not attached does
            // nothing.
            m_Bebop.Completed -= m_BebopCompletedEventHandler;

            // Chain up Bebops Completed event
            m_BebopCompletedEventHandler = EventHandlerFactory.Create(new EventHandler(OnBebopDone), true);      // persistent
            m_Bebop.Completed += m_BebopCompletedEventHandler;

            // Runs after both handlers are initialized and the event is hooked.
            InitializeParams();
            ConstructRelations();

            // Rebinds each PLP key to its segment object after ConstructRelations, so these
            // entries point at the buffers that OnAllocateArraySegments sizes.
            m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPMod].Value = m_PLPMod_AS;
            m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPRotation].Value = m_PLPRotation_AS;
            m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPNumBlocks].Value = m_PLPNumBlocks_AS;
            m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPNumBlocksMax].Value = m_PLPNumBlocksMax_AS;
            m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPShortFEC].Value = m_PLPShortFEC_AS;
            m_Variables[DVBT2EvmBebopHandler.NameStrings.TimeILLength].Value = m_TimeILLength_AS;
            m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPType].Value = m_PLPType_AS;
            m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPStart].Value = m_PLPStart_AS;
            m_Variables[DVBT2EvmBebopHandler.NameStrings.PLPCodeRate].Value = m_PLPCodeRate_AS;
            // The raw IQ entry is rebound last, so it too ends pointing at m_iqRawDataVr.
            ResetTracesAndScalarResults();
        }

        // Array segment manager calls back here 
        //
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            // Base segments are allocated before the ones for this class.
            base.OnAllocateArraySegments(sender, args);
            
            // allow double size for 4x over measurement
            AllocSegment(m_iqRawDataVr, 8000000);
            // Each buffer gets its capacity first and is then resized to length 0, so it starts
            // empty until results are written.
            m_iqRawDataVr.Resize(0);

            AllocSegment(m_TruncMeasV, 458752);
            m_TruncMeasV.Resize(0);
            AllocSegment(m_TruncRefV, 458752);
            m_TruncRefV.Resize(0);

            AllocSegment(m_TruncDataTypeV, 229376);
            m_TruncDataTypeV.Resize(0);

            AllocSegment(m_TruncMeasFECDataV, 2621440);
            m_TruncMeasFECDataV.Resize(0);
            AllocSegment(m_TruncRefFECDataV, 2621440);
            m_TruncRefFECDataV.Resize(0);

            // The per-PLP length buffer holds one entry per PLP, up to MAX_PLPNum.
            AllocSegment(m_TruncFECDataLenV, MAX_PLPNum);
            m_TruncFECDataLenV.Resize(0);

            AllocSegment(m_TruncMeasL1DataV, 10280);
            m_TruncMeasL1DataV.Resize(0);
            AllocSegment(m_TruncRefL1DataV, 10280);
            m_TruncRefL1DataV.Resize(0);

            AllocSegment(m_PLPMod_AS, MAX_PLPNum);
            // Each PLP array starts with one element, matching NumPLPs = 1. This one's default is
            // 0.
            m_PLPMod_AS.Resize(1);
            m_PLPMod_AS[0] = 0.0f;

            AllocSegment(m_PLPRotation_AS, MAX_PLPNum);
            m_PLPRotation_AS.Resize(1);
            m_PLPRotation_AS[0] = 0.0f;

            AllocSegment(m_PLPNumBlocks_AS, MAX_PLPNum);
            m_PLPNumBlocks_AS.Resize(1);
            // The block-count defaults of 2.0 here and for PLPNumBlocksMax keep the two arrays
            // consistent for the single default PLP.
            m_PLPNumBlocks_AS[0] = 2.0f;

            AllocSegment(m_PLPNumBlocksMax_AS, MAX_PLPNum);
            m_PLPNumBlocksMax_AS.Resize(1);
            m_PLPNumBlocksMax_AS[0] = 2.0f;

            AllocSegment(m_PLPShortFEC_AS, MAX_PLPNum);
            m_PLPShortFEC_AS.Resize(1);
            // Short FEC, time interleaving length and PLP type all default to 1.0 for the single
            // PLP. Start and code rate default to 0.
            m_PLPShortFEC_AS[0] = 1.0f;

            AllocSegment(m_TimeILLength_AS, MAX_PLPNum);
            m_TimeILLength_AS.Resize(1);
            m_TimeILLength_AS[0] = 1.0f;

            AllocSegment(m_PLPType_AS, MAX_PLPNum);
            m_PLPType_AS.Resize(1);
            m_PLPType_AS[0] = 1.0f;

            AllocSegment(m_PLPStart_AS, MAX_PLPNum);
            m_PLPStart_AS.Resize(1);
            m_PLPStart_AS[0] = 0.0f;

            AllocSegment(m_PLPCodeRate_AS, MAX_PLPNum);
            m_PLPCodeRate_AS.Resize(1);
            m_PLPCodeRate_AS[0] = 0.0f;

        }
        #endregion
    }
}
