/*
 * Drives the Bebop analysis engine for WCDMA uplink power-step measurements and exposes its inputs
 * and results as named entries in m_Variables. Initialize(mediator, maxTotalNumSlots) must run
 * first: it sizes the per-slot buffers and the error table. Enabling the handler then calls
 * PrepareResources, which allocates those buffers, wraps them in ManagedVectors inside
 * preallocated output tables and builds one result set per slot. Each ExecuteTask method selects
 * mediator and measurement, reads the engine's parameters, edits them and calls init(), then runs
 * go() per slot or once. Results flow from the output tables into the per-slot sets in
 * m_TracesSlot, and from there into the flat m_Variables entries.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;
using System.Diagnostics.CodeAnalysis;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Public properties are typed views onto m_Variables entries, so every key a getter reads must
    /// be created in ConstructVariables with a value of a type the getter's cast accepts, or the
    /// getter throws on its first read.
    /// </summary>
    public class BebopPowerStepHandler : BebopHandlerBase
    {
        // Input and Parameter buffers
        #region Private Variables

        private object m_lock = new object();

        // Bebop Results
        // Slot Results + Composite Results
        private Variables m_TracesSlot = new Variables();

        /// <summary>
        /// True means no EngineThread is created; AbortTask checks this flag before touching
        /// m_thread.
        /// </summary>
        private bool m_isSyncMode;
        /// <summary>
        /// Null in sync mode; Dispose checks for null before disposing it.
        /// </summary>
        private EngineThread m_thread;

        /// <summary>
        /// Only cleared in ClearBebopInterface; input values reach the engine by key through
        /// setInputData instead.
        /// </summary>
        private Hashtable m_inputData = new Hashtable();
        /// <summary>
        /// Parameter table for the composite analysis. Like the PvT and G3G tables below it, it is
        /// refilled from getParameterData before each run and then edited, so keys not set here
        /// keep the engine's own values.
        /// </summary>
        private Hashtable m_parameterDataCde = new Hashtable();
        private Hashtable m_parameterDataPvt = new Hashtable();
        private Hashtable m_parameterDataG3G = new Hashtable();
        /// <summary>
        /// Keyed by int slot index; each value is a Hashtable built by ConstructOutputDataSlot.
        /// Only index 0 also carries descrambledChipV.
        /// </summary>
        private Hashtable m_outputDataSlot = new Hashtable();
        /// <summary>
        /// Output table for the single-slot CDE chip PvT run. It is prefilled by
        /// AddElementsOutputData with the shared descrambled-chip buffer and the slot-0 phase-error
        /// buffer.
        /// </summary>
        private Hashtable m_outputDataPvt = new Hashtable();
        /// <summary>
        /// Not prefilled; getOutputData populates it during the G3G chip PvT run.
        /// </summary>
        private Hashtable m_outputDataPvtG3G = new Hashtable();
        private Hashtable m_hwSetupData = new Hashtable();

        /// <summary>
        /// Holds one reportError() code per slot from AnalyzeComposite. It stays null until
        /// Initialize calls CreateErrorAndWarningTable.
        /// </summary>
        protected int[] m_errorCompositeAnalysisInSlot;

        /// <summary>
        /// Mediator name used by InitBebopInterface and by both CDE tasks. Initialize(string, int)
        /// sets the mediator from its own argument instead.
        /// </summary>
        private string m_radioLink;

        /// <summary>
        /// Upper bound for every per-slot array, table and trace set. It stays zero until
        /// Initialize, so loops that use it do nothing before that call.
        /// </summary>
        private int m_maxTotalNumSlots;
        /// <summary>
        /// Per-slot result buffers. Each one is wrapped in a ManagedVector in the output tables, so
        /// the engine's results land in memory allocated by PrepareResources.
        /// </summary>
        private ArraySegmentEx<float>[] m_globalPhaseErrorV;
        private ArraySegmentEx<float>[] m_normalizedCdpV;
        /// <summary>
        /// One buffer shared by the slot-0 output table, m_outputDataPvt and the descrambledChipV
        /// entry of every slot trace set.
        /// </summary>
        private ArraySegmentEx<float> m_descrambledChipV = new ArraySegmentEx<float>();

        /// <summary>
        /// Reused by every analysis. Its Data is pointed at IqRawData and its Type set to "Complex"
        /// whenever the capture data is passed again.
        /// </summary>
        private Bebop.ManagedVector m_inputDataVector = new Bebop.ManagedVector();

        /// <summary>
        /// Overwritten by every engine call that returns a status, so it only holds the status of
        /// the latest such call.
        /// </summary>
        private bool m_noError;

        #endregion Private Variables


        /// <summary>
        /// Returns null when the handler was built in sync mode.
        /// </summary>
        [Browsable( false )]
        protected EngineThread BebopHandlerThread
        {
            get
            {
                return m_thread;
            }
        }
        #region Properties

        /// <summary>
        /// Complex capture samples. The Analyze methods hand them to the engine as
        /// "variableSampledV".
        /// </summary>
        [Category( "Bebop PowerStep Handler Parameters" )]
        public ArraySegmentEx<float> IqRawData
        {
            get { return (ArraySegmentEx<float>)m_Variables[ "IqRawData" ].Value; }
            set { m_Variables[ "IqRawData" ].Value = value; }
        }
        [Category( "Bebop PowerStep Handler Parameters" )]
        public int UplinkLongScramblingCodeNumber
        {
            get { return (int)m_Variables[ "3gppUplinkLongScramblingCodeNumber" ].Value; }
            set { m_Variables[ "3gppUplinkLongScramblingCodeNumber" ].Value = value; }
        }

        [Category( "Bebop PowerStep Handler Parameters" )]
        public double SamplingFrequency
        {
            get { return (double)m_Variables[ "samplingFrequency" ].Value; }
            set { m_Variables[ "samplingFrequency" ].Value = value; }
        }

        /// <summary>
        /// The stored value starts as a boxed double (3.84E6). A direct (float) unbox would throw
        /// on it, so Convert.ToSingle is used instead.
        /// </summary>
        [Category( "Bebop PowerStep Handler Parameters" )]
        public float SignalChipRate
        {
            get { return Convert.ToSingle( m_Variables[ "signalChipRate" ].Value ); }
            set { m_Variables[ "signalChipRate" ].Value = value; }
        }

        /// <summary>
        /// The stored default is a NextBopSyncModeUplinkType value. Unboxing a boxed enum to its
        /// underlying int is allowed, so this cast works on it.
        /// </summary>
        [Category( "Bebop PowerStep Handler Parameters" )]
        public int SyncModeSelectionUplink
        {
            get { return (int)m_Variables[ "syncModeSelectionUplink" ].Value; }
            set { m_Variables[ "syncModeSelectionUplink" ].Value = value; }
        }

        [Category( "Bebop PowerStep Handler Parameters" )]
        public string SyncSlotFormat
        {
            get { return (string)m_Variables[ "syncSlotFormat" ].Value; }
            set { m_Variables[ "syncSlotFormat" ].Value = value; }
        }

        /// <summary>
        /// Sets how many go() runs each composite analysis makes. It must not exceed
        /// m_maxTotalNumSlots, or half of it in half-slot mode, since output tables and trace sets
        /// exist only for those indices.
        /// </summary>
        [Category( "Bebop PowerStep Handler Parameters" )]
        public int TotalNumSlots
        {
            get { return (int)m_Variables[ "totalNumSlots" ].Value; }
            set { m_Variables[ "totalNumSlots" ].Value = value; }
        }

        /// <summary>
        /// Read-only here. ConstructVariables sets it to 0, and the Apply methods pass it to the
        /// engine as "preambleSignature".
        /// </summary>
        [Category( "Bebop PowerStep Handler Parameters" )]
        public int PreambleSignature
        {
            get { return (int)m_Variables[ "PreambleSignature" ].Value; }
        }

        /// <summary>
        /// Sent to the engine as "desiredSlotIndex" by both CDE parameter setups.
        /// </summary>
        [Category( "Bebop PowerStep Handler Parameters" )]
        public int SyncStartSlot
        {
            get { return (int)m_Variables[ "SyncStartSlot" ].Value; }
            set { m_Variables[ "SyncStartSlot" ].Value = value; }
        }

        [Category( "Bebop PowerStep Handler Parameters" )]
        public bool SpectralInversion
        {
            get { return (bool)m_Variables[ "spectralInversion" ].Value; }
            set { m_Variables[ "spectralInversion" ].Value = value; }
        }

        [Category( "Bebop PowerStep Handler Parameters" )]
        public int MinimumCodeLevel
        {
            get { return (int)m_Variables[ "minimumCodeLevel" ].Value; }
            set { m_Variables[ "minimumCodeLevel" ].Value = value; }
        }

        /// <summary>
        /// Replaced by RestoreTracesCaptureThrough from the slot-0 or PvT output only.
        /// TakeTracesBySlotOffset never overwrites it.
        /// </summary>
        [Category( "Bebop PowerStep Handler Results" )]
        public ArraySegmentEx<float> DescrambledChipV
        {
            get { return (ArraySegmentEx<float>)m_Variables[ "descrambledChipV" ].Value; }
        }

        /// <summary>
        /// Written by the G3G path directly and by TakeTracesBySlotOffset from slot results. It
        /// shows whichever ran last.
        /// </summary>
        [Category( "Bebop PowerStep Handler Results" )]
        public int DetectedPreambleSignature
        {
            get { return (int)m_Variables[ "detectedPreambleSignature" ].Value; }
        }

        [Category( "Bebop PowerStep Handler Results" )]
        public int SyncSlotFormatUsed
        {
            get { return (int)m_Variables[ "syncSlotFormatUsed" ].Value; }
        }

        [Category( "Bebop PowerStep Handler Results" )]
        public int FirstPcgIndex
        {
            // Like the other flat results below, this holds the value of the last slot processed,
            // because TakeTracesBySlotOffset overwrites it for each slot in turn.
            get { return (int)m_Variables[ "firstPcgIndex" ].Value; }
        }

        [Category( "Bebop PowerStep Handler Results" )]
        public double GlobalIQOffset
        {
            get { return (double)m_Variables[ "globalIQOffset" ].Value; }
        }

        [Category( "Bebop PowerStep Handler Results" )]
        public ArraySegmentEx<float> GlobalPhaseErrorV
        {
            get { return (ArraySegmentEx<float>)m_Variables[ "globalPhaseErrorV" ].Value; }
        }

        [Category( "Bebop PowerStep Handler Results" )]
        public double GlobalPhaseOffsetInDegs
        {
            get { return (double)m_Variables[ "globalPhaseOffsetInDegs" ].Value; }
        }

        [Category( "Bebop PowerStep Handler Results" )]
        public double GlobalRmsEvm
        {
            get { return (double)m_Variables[ "globalRmsEVM" ].Value; }
        }

        [Category( "Bebop PowerStep Handler Results" )]
        public double GlobalRmsFrequencyError
        {
            get { return (double)m_Variables[ "globalRmsFrequencyError" ].Value; }
        }


        [Category( "Bebop PowerStep Handler Results" )]
        public double GlobalRmsMagnitudeError
        {
            get { return (double)m_Variables[ "globalRmsMagnitudeError" ].Value; }
        }

        [Category( "Bebop PowerStep Handler Results" )]
        public double GlobalRmsPhaseError
        {
            get { return (double)m_Variables[ "globalRmsPhaseError" ].Value; }
        }

        [Category( "Bebop PowerStep Handler Results" )]
        public int NumActiveChannels
        {
            get { return (int)m_Variables[ "numActiveChannels" ].Value; }
        }

        [Category( "Bebop PowerStep Handler Results" )]
        public double SyncFrequencyErrorInHz
        {
            get { return (double)m_Variables[ "syncFrequencyErrorInHz" ].Value; }
        }

        /// <summary>
        /// The m_TracesSlot collection itself, with one Variables set per slot index.
        /// </summary>
        [Category( "Bebop PowerStep Handler Results" )]
        public Variables SlotResults
        {
            get { return (Variables)m_Variables[ "Bebop Result Traces by Slot" ].Value; }
        }

        /// <summary>
        /// Sent to the engine only when activeIDMode equals USER_ENTRY (9); otherwise it is
        /// ignored.
        /// </summary>
        [Category( "Bebop PowerStep Handler Parameters" )]
        public float[] ActiveFlagUserEntryV
        {
            get { return (float[])m_Variables[ "activeFlagUserEntryV" ].Value; }
            set { m_Variables[ "activeFlagUserEntryV" ].Value = value; }
        }

        [Category( "Bebop PowerStep Handler Parameters" )]
        public int ActiveIDMode
        {
            get { return (int)m_Variables[ "activeIDMode" ].Value; }
            set { m_Variables[ "activeIDMode" ].Value = value; }
        }

        /// <summary>
        /// UtilPowerStep.IsHalfslotMode on this value picks the half-slot analysis path. When it
        /// returns false, the engine gets a fixed 2560-chip length no matter what is set here.
        /// </summary>
        [Category( "Bebop PowerStep Handler Parameters" )]
        public int EvmLengthInChips
        {
            get { return (int)m_Variables[ "evmLengthInChips" ].Value; }
            set { m_Variables[ "evmLengthInChips" ].Value = value; }
        }
        
        [Category( "Bebop PowerStep Handler Parameters" )]
        public bool SkipRxFilter
        {
            get { return (bool)m_Variables[ "skipRxFilter" ].Value; }
            set { m_Variables[ "skipRxFilter" ].Value = value; }
        }

        [Category( "Bebop PowerStep Handler Parameters" )]
        public bool CalculateEVMWithoutHeadAndTail
        {
            get { return (bool)m_Variables[ "calculateEVMWithoutHeadAndTail" ].Value; }
            set { m_Variables[ "calculateEVMWithoutHeadAndTail" ].Value = value; }
        }

        /// <summary>
        /// Null until Initialize runs; filled only by AnalyzeComposite.
        /// </summary>
        [Category( "Bebop PowerStep Handler Results" )]
        public int[] ErrorCompositeAnalysisInSlot
        {
            get { return m_errorCompositeAnalysisInSlot; }
        }
        #endregion Properties

        #region Constructors

        /// <summary>
        /// Sync handlers get no EngineThread. Async ones get a thread named after this instance.
        /// </summary>
        public BebopPowerStepHandler( bool isSync, IBebopServer bebopServer ) : base( bebopServer )
        {
            m_isSyncMode = isSync;
            m_radioLink = "WCDMAUplink";
            if ( !isSync )
                m_thread = new EngineThread( this.ToString() );
        }
        #endregion Constructors

        #region Bebop Handler Functions

        #region Initializing Functions


        /// <summary>
        /// Integer values are sent to the engine as they are. The Apply methods compare against
        /// USER_ENTRY (9) to decide whether to send user active flags.
        /// </summary>
        public enum ActiveIDModeType
        {
            FULL_AUTO = 0,
            SEMI_AUTO = 1,
            MANUAL_THRESHOLD = 2,
            USER_ENTRY = 9,
        }

        /// <summary>
        /// Passed to the engine as the int "analysisMode"; the default is FREE_RUN (0).
        /// </summary>
        public enum AnalysisModeEnum
        {
            FREE_RUN = 0,
            DESIRED_SLOT = 1,
        }

        public enum CDMA3gppUpSyncType
        {
            DPCCH_SYNC = 0,
            PRACH_PREAMBLE_SYNC = 1,
            PRACH_MESSAGE_SYNC = 2,
        }

        public enum FilterModeType
        {
            FULL_MODE = 0,
            FAST_MODE = 1,
            LONG_MODE = 2,
        }

        public enum ModFormatIDModeType
        {
            FULL_AUTO = 0,
            SEMI_AUTO = 1,
            USER_ENTRY = 9,
        }

        public enum NextBopModFormatType
        {
            NOT_SPECIFIED = 0,
            NONE = 1,
            DEFAULT = 2,
            BPSK_I = 11,
            BPSK_Q = 12,
            BPSK_PLUS45 = 13,
            BPSK_MINUS45 = 14,
            QPSK = 20,
            QPSK_PLUS45 = 21,
            PSK8 = 22,
            QAM8 = 30,
            QAM8_PLUS45 = 31,
            QAM16 = 32,
            TBD = 90,
            DETECTION_FAILED = 92,
        }

        public enum NextBopSyncModeUplinkType
        {
            DPCCH_SYNC = 0,
            PRACH_PREAMBLE_SYNC = 1,
            PRACH_MESSAGE_SYNC = 2,
            PRACH_CHIP_PVT = 3,
            DPCCH_SYNC_SLOT_FORMAT_AUTO = 5,
        }        

        /// <summary>
        /// Registers every key the properties and result copies use. Array entries start as
        /// one-element placeholders, and one ArrayManager instance is shared by IqRawData,
        /// descrambledChipV, globalPhaseErrorV and normalizedCDPV until results replace them.
        /// </summary>
        protected override void ConstructVariables()
        {
            double[] doubleArr = new double[1];
            float[] floatArr = new float[1];
            int[] intArr = new int[1];
            bool[] boolArr = new bool[1];

            ArrayManager<float> initArraySegF = new ArrayManager<float>( floatArr );
            // Gives the placeholder segment floatArr.Length (1) elements, so the placeholders are
            // not empty.
            initArraySegF.AllocSegment( initArraySegF, floatArr.Length );

            // Set initial values for the member variables 
            m_Variables.Add( "3gppUplinkLongScramblingCodeNumber", 0 );
            m_Variables.Add( "RRCFilterAlpha", 0.22 );
            m_Variables.Add( "skipRxFilter", false );
            m_Variables.Add( "PreambleSignature", 0 );
            // 15E6 / 2 evaluates to 7.5E6, stored as a double, matching the SamplingFrequency
            // getter's (double) cast.
            m_Variables.Add( "samplingFrequency", 15E6 / 2 );
            m_Variables.Add( "signalChipRate", 3.84E6 );
            m_Variables.Add( "syncModeSelectionUplink", NextBopSyncModeUplinkType.DPCCH_SYNC );
            m_Variables.Add( "syncSlotFormat", "0" );
            m_Variables.Add( "totalNumSlots", 60 );
            m_Variables.Add( "AnalysisMode", AnalysisModeEnum.FREE_RUN );
            m_Variables.Add( "SyncStartSlot", 0 );
            m_Variables.Add( "activeFlagUserEntryV", floatArr );
            m_Variables.Add( "activeIDMode", ActiveIDModeType.FULL_AUTO );
            // With this default of 2560, the half-slot check decides the path exactly as it would
            // for a full-slot length.
            m_Variables.Add( "evmLengthInChips", 2560 );
            m_Variables.Add( "calculateEVMWithoutHeadAndTail", true );
            m_Variables.Add( "minimumCodeLevel", 1 );
            m_Variables.Add( "spectralInversion", false );

            // initialize array variables with 1 sample
            m_Variables.Add( "IqRawData", initArraySegF );
            m_Variables.Add( "descrambledChipV", initArraySegF );
            m_Variables.Add( "chipPvTV", floatArr );
            // Bebop Results 
            m_Variables.Add( "detectedPreambleSignature", 0 );
            m_Variables.Add( "syncSlotFormatUsed", 0 );
            m_Variables.Add( "firstPcgIndex", 0 );
            m_Variables.Add( "globalIQOffset", 0.0 );
            m_Variables.Add( "globalPhaseErrorV", initArraySegF );
            m_Variables.Add( "globalPhaseOffsetInDegs", 0.0 );
            m_Variables.Add( "globalRmsEVM", 0.0 );
            m_Variables.Add( "globalRmsFrequencyError", 0.0 );
            m_Variables.Add( "globalRmsMagnitudeError", 0.0 );
            m_Variables.Add( "globalRmsPhaseError", 0.0 );
            m_Variables.Add( "numActiveChannels", 0 );
            m_Variables.Add( "syncFrequencyErrorInHz", 0.0 );
            // Post Compute Results - these traces are needed in this handler since they are
            // required by XML result bindings. Traces enabled by the UI have instead data inside
            // Bebop Result Traces By Slot, which will be used to compute measurements.
            m_Variables.Add( "activeChannelListV", floatArr );
            m_Variables.Add( "normalizedCDPV", initArraySegF );

            // When m_maxTotalNumSlots is still zero this adds no slot sets. PrepareResources then
            // builds them after Initialize has sized the buffers.
            ConstructSlotTraces();

            // Stores a reference, so later per-slot changes to m_TracesSlot are visible through
            // this key.
            m_Variables.Add( "Bebop Result Traces by Slot", m_TracesSlot );
        }

        /// <summary>
        /// Replaces the set at each index with a new one. This needs m_globalPhaseErrorV sized to
        /// at least m_maxTotalNumSlots, because AddTraceElements indexes it by slot.
        /// </summary>
        private void ConstructSlotTraces()
        {
            for (int i = 0; i < m_maxTotalNumSlots; i++)
            {
                m_TracesSlot[i] = new Variables();
                AddTraceElements((Variables)m_TracesSlot[i], i);
            }
        }

        /// <summary>
        /// Empties each slot set but keeps the slot entries, walking indices 0 through Count - 1.
        /// An empty collection returns at once.
        /// </summary>
        private void DestructSlotTraces()
        {
            int numTraces = m_TracesSlot.Count;
            if (numTraces == 0)
                return;

            for (int i = 0; i < numTraces; i++)
            {
                ((Variables)m_TracesSlot[i]).Clear();
            }
        }
        /// <summary>
        /// Creates the per-slot keys with the same names as the flat result keys, so
        /// TakeTracesBySlotOffset can copy them by name. globalPhaseErrorV points at this slot's
        /// own buffer, while descrambledChipV points at the shared buffer.
        /// </summary>
        private void AddTraceElements(Variables traceVariables, int slotIndex)
        {
            double[] doubleArr = new double[1];
            float[] floatArr = new float[1];
            int[] intArr = new int[1];
            bool[] boolArr = new bool[1];

            ArrayManager<float> initArraySegF = new ArrayManager<float>(floatArr);
            initArraySegF.AllocSegment(initArraySegF, floatArr.Length);

            traceVariables.Add("descrambledChipV", m_descrambledChipV);
            traceVariables.Add("detectedPreambleSignature", 0);
            traceVariables.Add("syncSlotFormatUsed", 0);
            traceVariables.Add("firstPcgIndex", 0);
            traceVariables.Add("globalIQOffset", 0.0);
            traceVariables.Add("globalPhaseErrorV", m_globalPhaseErrorV[slotIndex]);
            traceVariables.Add("globalPhaseOffsetInDegs", 0.0);
            traceVariables.Add("globalRmsEVM", 0.0);
            traceVariables.Add("globalRmsFrequencyError", 0.0);
            traceVariables.Add("globalRmsMagnitudeError", 0.0);
            traceVariables.Add("globalRmsPhaseError", 0.0);
            traceVariables.Add("numActiveChannels", 0);
            traceVariables.Add("syncFrequencyErrorInHz", 0.0);
            traceVariables.Add("activeChannelListV", floatArr);
            traceVariables.Add("normalizedCDPV", initArraySegF);
        }

        /// <summary>
        /// Prebuilds every output table around the preallocated buffers so getOutputData has places
        /// to write. It needs both per-slot buffer arrays to be at least m_maxTotalNumSlots long.
        /// </summary>
        private void AddElementsOutputData()
        {
            // Hashtable.Add throws on a duplicate key, so clearing first lets this run again, for
            // example from Initialize and then PrepareResources.
            m_outputDataPvt.Clear();
            Bebop.ManagedVector descrambledChipVector = new Bebop.ManagedVector();
            Bebop.ManagedVector globalPhaseErrorVector = new Bebop.ManagedVector();
            descrambledChipVector.Data = m_descrambledChipV;
            globalPhaseErrorVector.Data = m_globalPhaseErrorV[0];

            m_outputDataPvt.Add("descrambledChipV", descrambledChipVector);
            m_outputDataPvt.Add("detectedPreambleSignature", 0);
            m_outputDataPvt.Add("firstPcgIndex", 0);
            m_outputDataPvt.Add("numActiveChannels", 0);
            m_outputDataPvt.Add("syncFrequencyErrorInHz", 0.0);
            m_outputDataPvt.Add("syncSlotFormatUsed", 0);
            m_outputDataPvt.Add("globalPhaseErrorV", globalPhaseErrorVector);
            m_outputDataPvt.Add("globalPhaseOffsetInDegs", 0.0);
            m_outputDataPvt.Add("globalRmsEVM", 0.0);
            m_outputDataPvt.Add("globalRmsFrequencyError", 0.0);
            m_outputDataPvt.Add("globalRmsPhaseError", 0.0);
            m_outputDataPvt.Add("globalRmsMagnitudeError", 0.0);
            m_outputDataPvt.Add("globalIQOffset", 0.0);

            for (int i = 0; i < m_maxTotalNumSlots; i++)
            {
                // Assigning through the indexer replaces any earlier table for index i, so
                // repeated calls do not hit duplicate keys.
                m_outputDataSlot[i] = new Hashtable();
                if (i == 0)
                    ConstructOutputDataSlot((Hashtable)m_outputDataSlot[i], i, true);
                else
                    ConstructOutputDataSlot((Hashtable)m_outputDataSlot[i], i, false);
            }
        }

        /// <summary>
        /// isCaptureLengthTraceRequired is true only for slot 0. That matches the Analyze methods,
        /// which read descrambledChipV only from index 0.
        /// </summary>
        private void ConstructOutputDataSlot(Hashtable outputData,int slotIndex, bool isCaptureLengthTraceRequired)
        {
            Bebop.ManagedVector globalPhaseErrorVector = new Bebop.ManagedVector();
            Bebop.ManagedVector normalizedCdpVector = new Bebop.ManagedVector();

            globalPhaseErrorVector.Data = m_globalPhaseErrorV[slotIndex];
            normalizedCdpVector.Data = m_normalizedCdpV[slotIndex];

            outputData.Add("detectedPreambleSignature", 0);
            outputData.Add("firstPcgIndex", 0);
            outputData.Add("numActiveChannels", 0);
            outputData.Add("syncFrequencyErrorInHz", 0.0);
            outputData.Add("syncSlotFormatUsed", 0);
            outputData.Add("globalPhaseErrorV", globalPhaseErrorVector);
            outputData.Add("globalPhaseOffsetInDegs", 0.0);
            outputData.Add("globalRmsEVM", 0.0);
            outputData.Add("globalRmsFrequencyError", 0.0);
            outputData.Add("globalRmsPhaseError", 0.0);
            outputData.Add("globalRmsMagnitudeError", 0.0);
            outputData.Add("globalIQOffset", 0.0);
            // An empty vector the engine fills. SetSlotTrace copies it only when an entry exists.
            outputData.Add("activeChannelListV", new Bebop.ManagedVector());
            outputData.Add("normalizedCDPV", normalizedCdpVector);

            if (isCaptureLengthTraceRequired)
            {
                Bebop.ManagedVector descrambledChipVector = new Bebop.ManagedVector();
                descrambledChipVector.Data = m_descrambledChipV;
                outputData.Add("descrambledChipV", descrambledChipVector);
            }
        }

        /// <summary>
        /// Does nothing when there is no engine interface, leaving the output tables untouched.
        /// </summary>
        private void InitBebopInterface()
        {
            if (BebopInterface != null)
            {
                BebopInterface.setMediator(m_radioLink);
                // Create space for the output data, so that no new allocation occurs anymore, when bebop provides the results
                AddElementsOutputData();
            }

        }
        /// <summary>
        /// Empties the inner slot tables before the outer one. The null check covers indices never
        /// created, since a Hashtable returns null for a missing key.
        /// </summary>
        private void ClearBebopInterface()
        {
            m_inputData.Clear();
            m_parameterDataCde.Clear();
            m_parameterDataPvt.Clear();
            m_parameterDataG3G.Clear();
            m_outputDataPvt.Clear();
            m_outputDataPvtG3G.Clear();
            m_hwSetupData.Clear();
            for (int i = 0; i < m_maxTotalNumSlots; i++)
            {
                if (m_outputDataSlot[i] != null)
                    ((Hashtable)m_outputDataSlot[i]).Clear();                
            }
            m_outputDataSlot.Clear();
        }
        #endregion Initializing Functions

        #region Overriden Functions

        /// <summary>
        /// Stores the flag, informs the base class, and then allocates or releases buffers under
        /// m_lock so this cannot overlap Setup.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return m_Enabled;
            }

            set
            {
                m_Enabled = value;
                base.Enabled = value;
                lock ( m_lock )
                {
                    if ( value )
                        this.PrepareResources();
                    else
                        this.ReleaseResources();
                }
            }
        }

        /// <summary>
        /// Only async handlers own a thread to abort; in sync mode m_thread is null.
        /// </summary>
        protected override void AbortTask()
        {
            base.AbortTask();
            if ( !m_isSyncMode )
                m_thread.SafeAbort();
        }

        /// <summary>
        /// Only writes a trace line. Buffer sizing and mediator selection happen in the
        /// Initialize(string, int) overload.
        /// </summary>
        public override void Initialize( IMac obj )
        {
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "Initialize", "BebopPowerStepHandler" );
        }

        /// <summary>
        /// Must run before PrepareResources, because that method, ConstructSlotTraces and
        /// AddElementsOutputData all index the arrays sized here.
        /// </summary>
        public void Initialize( string mediatorName, int maxTotalNumSlots )
        {
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "Initialize", "BebopPowerStepHandler" );
            m_maxTotalNumSlots = maxTotalNumSlots;

            // Each element comes from the factory lambda, which builds a new ArraySegmentEx for
            // every call, so slots do not share phase-error or CDP buffers.
            m_globalPhaseErrorV = new ArraySegmentEx<float>[m_maxTotalNumSlots].Initialize(() => { return new ArraySegmentEx<float>(); });
            m_normalizedCdpV = new ArraySegmentEx<float>[m_maxTotalNumSlots].Initialize(() => { return new ArraySegmentEx<float>(); });

            CreateErrorAndWarningTable();

            // Switches to the given mediator, then drops and rebuilds the output tables for the
            // new slot count.
            if (BebopInterface != null)
            {
                BebopInterface.setMediator(mediatorName);
                ClearBebopInterface();
                AddElementsOutputData();
            }
        }

        /// <summary>
        /// Allocates the result buffers, empties them, and then rebuilds the output tables and slot
        /// sets that reference them. Allocation must come before the Resize calls and before the
        /// tables wrap the buffers.
        /// </summary>
        public override void PrepareResources()
        {
            base.PrepareResources();
            //// The trace data calculated by Bebop is more than double the size of the capture length.
            //// Bebop reszies the segments in a way that there will be extra spectrum analyzer traces for debugging.
            //// If the BebopPowerstepHandler is called first, then the allocated memory will be overwitten by Bebop.
            //// In order to avoid this, we precreate a buffer that has around 2x of the capture length.
            this.AllocSegment(m_descrambledChipV, 2 * m_maxTotalNumSlots * 2560);
            InitializeBebopVector(m_globalPhaseErrorV);
            InitializeBebopVector(m_normalizedCdpV);
            // There is no reliable way at the moment to force Bebop to resize its traces to zero or enforce that no trace are output during
            // measurement execution. We are therefore artificially resizing our buffers to zero, so that measurement always fails until the 
            // traces are again assigned by bebop.
            m_descrambledChipV.Resize(0);
            // Phase-error and CDP buffers are shrunk to one element, not zero; ResizeArraysToOne
            // skips any buffer with no capacity.
            ResizeArraysToOne(m_globalPhaseErrorV);
            ResizeArraysToOne(m_normalizedCdpV);

            // Rebuilds the output tables and slot sets so they wrap the buffers just allocated in
            // this call.
            InitBebopInterface();
            ConstructSlotTraces();
        }

        /// <summary>
        /// Reserves 2560 floats for each slot buffer, then sets its length to zero. Capacity stays
        /// in place for the engine's results, but nothing is visible until they arrive.
        /// </summary>
        private void InitializeBebopVector(ArraySegmentEx<float>[] bebopVector)
        {
            for (int i = 0; i < m_maxTotalNumSlots; i++)
            {
                this.AllocSegment(bebopVector[i], 2560);
                bebopVector[i].Resize(0);
            }
        }

        /// <summary>
        /// Clears the engine tables and slot sets before the base class's release runs, so none of
        /// them still hold the buffers at that point.
        /// </summary>
        public override void ReleaseResources()
        {
            ClearBebopInterface();
            DestructSlotTraces();
            base.ReleaseResources();
        }

        /// <summary>
        /// Arrays with MaxLength 0 are left unchanged; any array with capacity becomes one element
        /// long.
        /// </summary>
        private void ResizeArraysToOne( ArraySegmentEx<float>[] arrays )
        {
            foreach ( var array in arrays )
                if ( array.MaxLength >= 1 )
                    array.Resize( 1 );
        }

        /// <summary>
        /// Clears the abort flag before setup so an earlier abort does not carry over, and runs
        /// SetupTask under the same lock as Enabled.
        /// </summary>
        public override void Setup()
        {
            m_aborted = false;
            lock ( m_lock )
            {
                this.SetupTask();
            }
        }

        /// <summary>
        /// The analyses run through the ExecuteTask methods, which callers invoke directly.
        /// </summary>
        public override void Execute()
        {
            // Intentionally left blank
        }
        #endregion Overriden Functions

        #region Calculation Functions

        /// <summary>
        /// Sizes the per-slot error-code array to m_maxTotalNumSlots for AnalyzeComposite to fill.
        /// </summary>
        private void CreateErrorAndWarningTable()
        {
            Utilities.AllocateArray( ref m_errorCompositeAnalysisInSlot, m_maxTotalNumSlots );
        }

        [SuppressMessage( "Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords" )]
        private void ApplyCompositeAnalysis()
        {
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "ApplyCompositeAnalysis", "BebopPowerStepHandler" );

            #region Get NextBop information on instrument uplink mode

            // This needs to be the first call to Bebop, probably it resets a NextBop internal state
            m_noError = BebopInterface.getHWSetupData( m_hwSetupData, true );
            #endregion

            #region Take and reinit parameter data from Bebop
            // Starting from the engine's current parameters means only the keys assigned below
            // differ from what the engine already holds.
            m_noError = BebopInterface.getParameterData( m_parameterDataCde, true );
            #endregion

            #region Change parameter data according to needs of composite CDE Measurements

            m_parameterDataCde[ "useDefaultGrayCodeWords" ] = false;
            m_parameterDataCde[ "mAryModemPhaseOffset" ] = 0.0;
            m_parameterDataCde[ "starQAMThirdVsFirstRatio" ] = 3.0f;
            m_parameterDataCde[ "enableDemodOnlyMode" ] = false;
            m_parameterDataCde[ "fineTimingFlag" ] = false;
            m_parameterDataCde[ "qofFunction" ] = 0;
            m_parameterDataCde[ "adaptiveSyncConfig" ] = 0;
            m_parameterDataCde[ "useOldLongCode" ] = false;
            m_parameterDataCde[ "starQAMSecondVsFirstRatio" ] = 2.0f;
            m_parameterDataCde[ "useClientCodeWords" ] = false;
            m_parameterDataCde[ "disableSlotBySlotFreqCompen" ] = false;
            m_parameterDataCde[ "estimateIQImpairments" ] = false;
            m_parameterDataCde[ "bCompensateMIMOChannel" ] = false;
            m_parameterDataCde[ "pnOffset" ] = 0;
            m_parameterDataCde[ "iqVectorRatio" ] = 1.0f;
            m_parameterDataCde[ "compensateIQImpairments" ] = false;
            m_parameterDataCde[ "doPreFrequencyEstimationFlag" ] = false;
            m_parameterDataCde[ "leastSignificantBitFirst" ] = false;
            m_parameterDataCde[ "symbolBasedSyncCodeLevel" ] = 8;
            m_parameterDataCde[ "HSDPCCHBurst" ] = 0;
            m_parameterDataCde[ "syncConfig" ] = 1;
            m_parameterDataCde[ "CPM_H_Indices" ] = 0;
            m_parameterDataCde[ "enableEHSPAFeatures" ] = false;
            m_parameterDataCde[ "derivedSpecFlag" ] = false;
            m_parameterDataCde[ "doChannelAnalysisAfterCDE" ] = false;
            m_parameterDataCde[ "bHSPAMIMOModeON" ] = false;
            m_parameterDataCde[ "codeWordLength" ] = 2;
            m_parameterDataCde[ "symbolBasedSyncCodeIndex" ] = 0;
            m_parameterDataCde[ "eFreqOffsetModel" ] = 0;
            m_parameterDataCde[ "eTimingDelayModel" ] = 0;
            m_parameterDataCde[ "starQAMFourthVsFirstRatio" ] = 4.0f;
            m_parameterDataCde[ "HSDPAConstellationVersion" ] = 0;
            // From here on, user settings from m_Variables are forwarded under the engine's key
            // names, for example "PreambleSignature" as "preambleSignature".
            m_parameterDataCde[ "3gppUplinkLongScramblingCodeNumber" ] = m_Variables[ "3gppUplinkLongScramblingCodeNumber" ].Value;
            m_parameterDataCde[ "calculateEVMWithoutHeadAndTail" ] = m_Variables[ "calculateEVMWithoutHeadAndTail" ].Value;
            m_parameterDataCde[ "preambleSignature" ] = m_Variables[ "PreambleSignature" ].Value;
            m_parameterDataCde[ "syncSlotFormat" ] = m_Variables[ "syncSlotFormat" ].Value;
            int syncMode = (int)(m_Variables[ "syncModeSelectionUplink" ].Value);
            m_parameterDataCde[ "syncModeSelection" ] = syncMode;
            m_parameterDataCde[ "activeIDMode" ] = m_Variables[ "activeIDMode" ].Value;
            // Only in USER_ENTRY mode does the engine's existing "activeFlagUserEntryV" vector get
            // the user's flags as its Data; the table fetched above must already hold a
            // ManagedVector under that key.
            if ( (ActiveIDModeType)m_parameterDataCde[ "activeIDMode" ] == ActiveIDModeType.USER_ENTRY )
            {
                float[] userActiveFlags = (float[])( m_Variables[ "activeFlagUserEntryV" ].Value );
                Bebop.ManagedVector flagEntry = (Bebop.ManagedVector)( m_parameterDataCde[ "activeFlagUserEntryV" ] );
                flagEntry.Data = userActiveFlags;
                m_parameterDataCde[ "activeFlagUserEntryV" ] = flagEntry;
                m_parameterDataCde[ "modFormatIDMode" ] = 0; //ENUM: NextBopModFormat
            }
            else
            {
                // Both branches send modFormatIDMode 0; only the active-flag handling differs
                // between them.
                m_parameterDataCde[ "modFormatIDMode" ] = 0; //ENUM: NextBopModFormat
            }
            m_parameterDataCde[ "activeIDPowerThresholdInDB" ] = -45.0f;
            double RrcFilterAlpha = (double)( m_Variables[ "RRCFilterAlpha" ].Value );
            // The stored alpha of 0.22 is a double, and the engine table receives it as a float.
            m_parameterDataCde[ "alpha" ] = (float)RrcFilterAlpha;
            m_parameterDataCde[ "skipRxFilter" ] = m_Variables[ "skipRxFilter" ].Value;
            m_parameterDataCde[ "codeLevelForPkCDE" ] = 8;
            m_parameterDataCde[ "enableMultiChannelTimingCompensation" ] = false;
            m_parameterDataCde[ "evmIncludingIQOffset" ] = true;
            m_parameterDataCde[ "maximumCodeLevel" ] = 8;
            m_parameterDataCde[ "minimumCodeLevel" ] = m_Variables[ "minimumCodeLevel" ].Value;
            m_parameterDataCde[ "samplingFrequency" ] = m_Variables[ "samplingFrequency" ].Value;
            m_parameterDataCde[ "signalChipRate" ] = m_Variables[ "signalChipRate" ].Value;
            m_parameterDataCde[ "spectralInversion" ] = m_Variables[ "spectralInversion" ].Value;
            int totalNumSlots = (int)( m_Variables[ "totalNumSlots" ].Value );
            m_parameterDataCde[ "totalNumSlots" ] = m_Variables[ "totalNumSlots" ].Value;
            m_parameterDataCde[ "useMultiChannelEstimator" ] = false;
            int analysisMode = (int)m_Variables[ "AnalysisMode" ].Value;
            m_parameterDataCde[ "analysisMode" ] = analysisMode;
            m_parameterDataCde[ "desiredSlotIndex" ] = m_Variables[ "SyncStartSlot" ].Value;

            // For full-slot runs the window is fixed at offset 0 and 2560 chips. In half-slot mode
            // these keys stay as fetched, and AnalyzeCompositeHalfslot sets them for each half.
            if ( !UtilPowerStep.IsHalfslotMode( EvmLengthInChips ) )
            {
                m_parameterDataCde[ "evmOffsetInChips" ] = 0;
                m_parameterDataCde[ "evmLengthInChips" ] = 2560;
            }

            #endregion

            // Parameters must be written before init(), which then prepares the engine with them.
            m_noError = BebopInterface.setParameterData( m_parameterDataCde );

            m_noError = BebopInterface.init();
        }

        [SuppressMessage( "Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords" )]
        private void ApplyCDEChipPvTAnalysis()
        {
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "ApplyCDEChipPvTAnalysis", "BebopPowerStepHandler" );

            #region Get NextBop information on instrument uplink mode  
            m_noError = BebopInterface.getHWSetupData( m_hwSetupData, true );
            #endregion

            #region Take and reinit parameter data from Bebop
            m_noError = BebopInterface.getParameterData( m_parameterDataPvt, true );
            #endregion
            #region Change parameter data according to needs of PvT CDE
            m_parameterDataPvt[ "useDefaultGrayCodeWords" ] = false;
            m_parameterDataPvt[ "mAryModemPhaseOffset" ] = 0.0;
            m_parameterDataPvt[ "starQAMThirdVsFirstRatio" ] = 3.0f;
            m_parameterDataPvt[ "enableDemodOnlyMode" ] = false;
            m_parameterDataPvt[ "skipRxFilter" ] = false;
            m_parameterDataPvt[ "fineTimingFlag" ] = false;
            m_parameterDataPvt[ "qofFunction" ] = 0;
            m_parameterDataPvt[ "adaptiveSyncConfig" ] = 0;
            m_parameterDataPvt[ "useOldLongCode" ] = false;
            m_parameterDataPvt[ "starQAMSecondVsFirstRatio" ] = 2.0f;
            m_parameterDataPvt[ "useClientCodeWords" ] = false;
            m_parameterDataPvt[ "disableSlotBySlotFreqCompen" ] = false;
            m_parameterDataPvt[ "estimateIQImpairments" ] = false;
            m_parameterDataPvt[ "bCompensateMIMOChannel" ] = false;
            m_parameterDataPvt[ "pnOffset" ] = 0;
            m_parameterDataPvt[ "minimumCodeLevel" ] = 2;
            m_parameterDataPvt[ "iqVectorRatio" ] = 1.0f;
            m_parameterDataPvt[ "compensateIQImpairments" ] = false;
            m_parameterDataPvt[ "doPreFrequencyEstimationFlag" ] = false;
            m_parameterDataPvt[ "leastSignificantBitFirst" ] = false;
            m_parameterDataPvt[ "symbolBasedSyncCodeLevel" ] = 8;
            m_parameterDataPvt[ "HSDPCCHBurst" ] = 0;
            m_parameterDataPvt[ "syncConfig" ] = 1;
            m_parameterDataPvt[ "CPM_H_Indices" ] = 0;
            m_parameterDataPvt[ "enableEHSPAFeatures" ] = false;
            m_parameterDataPvt[ "derivedSpecFlag" ] = false;
            m_parameterDataPvt[ "doChannelAnalysisAfterCDE" ] = false;
            m_parameterDataPvt[ "bHSPAMIMOModeON" ] = false;
            m_parameterDataPvt[ "codeWordLength" ] = 2;
            m_parameterDataPvt[ "symbolBasedSyncCodeIndex" ] = 0;
            m_parameterDataPvt[ "eFreqOffsetModel" ] = 0;
            m_parameterDataPvt[ "eTimingDelayModel" ] = 0;
            m_parameterDataPvt[ "starQAMFourthVsFirstRatio" ] = 4.0f;
            m_parameterDataPvt[ "HSDPAConstellationVersion" ] = 0;
            m_parameterDataPvt[ "evmOffsetInChips" ] = 0;
            m_parameterDataPvt[ "evmLengthInChips" ] = -1;
            // The user settings forwarded from here on match the composite setup, except
            // skipRxFilter and minimumCodeLevel, which stay fixed above.
            m_parameterDataPvt[ "3gppUplinkLongScramblingCodeNumber" ] = m_Variables[ "3gppUplinkLongScramblingCodeNumber" ].Value;
            m_parameterDataPvt[ "calculateEVMWithoutHeadAndTail" ] = m_Variables[ "calculateEVMWithoutHeadAndTail" ].Value;
            m_parameterDataPvt[ "preambleSignature" ] = m_Variables[ "PreambleSignature" ].Value;
            m_parameterDataPvt[ "syncSlotFormat" ] = m_Variables[ "syncSlotFormat" ].Value;
            int syncMode = (int)m_Variables[ "syncModeSelectionUplink" ].Value;
            m_parameterDataPvt[ "syncModeSelection" ] = syncMode;
            m_parameterDataPvt[ "activeIDMode" ] = m_Variables[ "activeIDMode" ].Value;
            if ( (ActiveIDModeType)m_parameterDataPvt[ "activeIDMode" ] == ActiveIDModeType.USER_ENTRY )
            {
                float[] userActiveFlags = (float[])( m_Variables[ "activeFlagUserEntryV" ].Value );
                Bebop.ManagedVector flagEntry = (Bebop.ManagedVector)( m_parameterDataPvt[ "activeFlagUserEntryV" ] );
                flagEntry.Data = userActiveFlags;
                m_parameterDataPvt[ "activeFlagUserEntryV" ] = flagEntry;
                m_parameterDataPvt[ "modFormatIDMode" ] = 0; //ENUM: NextBopModFormat
            }
            else
            {
                m_parameterDataPvt[ "modFormatIDMode" ] = 0; //ENUM: NextBopModFormat
            }
            m_parameterDataPvt[ "activeIDPowerThresholdInDB" ] = -45.0f;
            double RrcFilterAlpha = (double)( m_Variables[ "RRCFilterAlpha" ].Value );
            m_parameterDataPvt[ "alpha" ] = (float)RrcFilterAlpha;
            m_parameterDataPvt[ "codeLevelForPkCDE" ] = 8;
            m_parameterDataPvt[ "enableMultiChannelTimingCompensation" ] = false;
            m_parameterDataPvt[ "evmIncludingIQOffset" ] = true;
            m_parameterDataPvt[ "maximumCodeLevel" ] = 8;
            m_parameterDataPvt[ "samplingFrequency" ] = m_Variables[ "samplingFrequency" ].Value;
            m_parameterDataPvt[ "signalChipRate" ] = m_Variables[ "signalChipRate" ].Value;
            m_parameterDataPvt[ "spectralInversion" ] = m_Variables[ "spectralInversion" ].Value;
            int totalNumSlots = (int)( m_Variables[ "totalNumSlots" ].Value );
            m_parameterDataPvt[ "totalNumSlots" ] = m_Variables[ "totalNumSlots" ].Value;
            m_parameterDataPvt[ "useMultiChannelEstimator" ] = false;
            int analysisMode = (int)m_Variables[ "AnalysisMode" ].Value;
            m_parameterDataPvt[ "analysisMode" ] = analysisMode;
            m_parameterDataPvt[ "desiredSlotIndex" ] = m_Variables[ "SyncStartSlot" ].Value;
            #endregion

            m_noError = BebopInterface.setParameterData( m_parameterDataPvt );

            m_noError = BebopInterface.init();
        }

        [SuppressMessage( "Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords" )]
        public void ApplyG3GChipPvTAnalysis( int firstPRACHPreambleBurstSampleIndex )
        {
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "ApplySyncEvmAnalysis", "BebopPowerStepHandler" );
            #region Get NextBop information on instrument uplink mode
            m_noError = BebopInterface.getHWSetupData( m_hwSetupData, true );
            #endregion
            #region Take and reinit parameter data from Bebop
            m_noError = BebopInterface.getParameterData( m_parameterDataG3G, true );
            #endregion
            #region Change parameter data according to needs of signal analysis
            m_parameterDataG3G[ "measModeSelection" ] = 0;
            m_parameterDataG3G[ "syncModeSelection" ] = 1;
            // The sample index passed in by ExecuteTaskG3GChipPvT goes to the engine unchanged.
            m_parameterDataG3G[ "timeToPrachPreamble" ] = firstPRACHPreambleBurstSampleIndex;
            m_parameterDataG3G[ "3gppUplinkLongScramblingCodeNumber" ] = (int)m_Variables[ "3gppUplinkLongScramblingCodeNumber" ].Value;
            m_parameterDataG3G[ "signalChipRate" ] = m_Variables[ "signalChipRate" ].Value;
            
            double RrcFilterAlpha = (double)( m_Variables[ "RRCFilterAlpha" ].Value );
            // When the user skips the receive filter, alpha is sent as 1 instead of the stored
            // 0.22.
            bool skipRxFilter = (bool)( m_Variables["skipRxFilter"].Value ); 
            if ( !skipRxFilter )
                m_parameterDataG3G[ "alpha" ] = (float)RrcFilterAlpha;
            else
                m_parameterDataG3G[ "alpha" ] = 1f;

            object samplingFrequency = m_Variables[ "samplingFrequency" ].Value;
            // This table gets the sampling rate as a float; Convert.ToSingle accepts the boxed
            // double.
            m_parameterDataG3G[ "samplingFrequency" ] = Convert.ToSingle(samplingFrequency);
            m_parameterDataG3G[ "preambleSignature" ] = (int)m_Variables[ "PreambleSignature" ].Value;
            // Always true here, whatever SpectralInversion is set to.
            m_parameterDataG3G[ "spectralInversion" ] = true;
            #endregion

            m_noError = BebopInterface.setParameterData( m_parameterDataG3G );

            m_noError = BebopInterface.init();
            // Force Bebop to allocate
            m_noError = BebopInterface.getHWSetupData( m_hwSetupData, true );
        }
        
        /// <summary>
        /// m_thread is null in sync mode, hence the check. The field is nulled on both dispose
        /// paths before the base class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if ( m_thread != null )
                {
                    m_thread.Dispose();
                    
                }
            }
            m_thread = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// The mediator and measurement must be selected before ApplyCompositeAnalysis reads the
        /// parameters, because getParameterData works on the current selection. OnCompleted is
        /// raised only after every slot has been analysed.
        /// </summary>
        public void ExecuteTaskCdpMeasure()
        {            
            BebopInterface.setMediator( m_radioLink );
            BebopInterface.setMeasurement( "NEXTBOP_CDE" );

            ApplyCompositeAnalysis();
            // The same half-slot test as in ApplyCompositeAnalysis, so the parameters written
            // there match the analysis path chosen here.
            if ( !UtilPowerStep.IsHalfslotMode( EvmLengthInChips ) )
            {
                AnalyzeComposite( true );
            }
            else
            {
                AnalyzeCompositeHalfslot( true );
            }
            OnCompleted();
        }

        /// <summary>
        /// Same flow as ExecuteTaskCdpMeasure, but uses the PvT parameter setup and a single slot-0
        /// analysis.
        /// </summary>
        public void ExecuteTaskCDEChipPvT()
        {
            // Set mediator and measurement
            BebopInterface.setMediator( m_radioLink );
            BebopInterface.setMeasurement( "NEXTBOP_CDE" );

            ApplyCDEChipPvTAnalysis();
            AnalyzeCDEChipPvT( true );

            OnCompleted();
        }

        [SuppressMessage( "Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords" )]
        private void AnalyzeComposite( bool IsCaptureDataChanged )
        {
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "AnalyzeComposite Begin", "BebopPowerStepHandler" );

            // for separate error-check per slot
            int totalNumSlots = (int)m_Variables[ "totalNumSlots" ].Value;

            // When false, the engine keeps the samples it received last time.
            if ( IsCaptureDataChanged )
            {
                m_inputDataVector.Data = m_Variables[ "IqRawData" ].Value;
                m_inputDataVector.Type = "Complex";
                object inputData = m_inputDataVector;
                m_noError = BebopInterface.setInputData( "variableSampledV", inputData );
            }

            for ( int i = 0; i < totalNumSlots; i++ )
            {
                if ( i == 0 )
                    m_noError = BebopInterface.setInputData( "skipSynchronization", false );
                else
                    m_noError = BebopInterface.setInputData( "skipSynchronization", true );

                m_noError = BebopInterface.setInputData( "evmSlotIndex", i );

                BebopInterface.go();
                // reportError is read straight after go(), before the outputs are fetched, so each
                // code belongs to this slot's run.
                m_errorCompositeAnalysisInSlot[i] = BebopInterface.reportError();

                m_noError = BebopInterface.getOutputData( (Hashtable)m_outputDataSlot[i], false );

                // Only slot 0's table holds descrambledChipV, so the capture-length trace is
                // copied once.
                if (i == 0)
                {
                    RestoreTracesCaptureThrough((Hashtable)m_outputDataSlot[i]);
                }

                RestoreTracesBySlotIndex(i, (Hashtable)m_outputDataSlot[i]);
                TakeTracesBySlotOffset(i);
            }
            
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "AnalyzeComposite End", "BebopPowerStepHandler" );
        }

        [SuppressMessage( "Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords" )]
        private void AnalyzeCompositeHalfslot(bool IsCaptureDataChanged)
        {
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "AnalyzeCompositeHalfslot Begin", "BebopPowerStepHandler" );

            // for separate error-check per slot
            int totalNumSlots = (int)m_Variables[ "totalNumSlots" ].Value;
            int evmOffset;
            int timeslotIndex;
            if ( IsCaptureDataChanged )
            {
                m_inputDataVector.Data = m_Variables[ "IqRawData" ].Value;
                m_inputDataVector.Type = "Complex";
                object inputData = m_inputDataVector;
                m_noError = BebopInterface.setInputData( "variableSampledV", inputData );
            }
            for ( int halfslotIndex = 0; halfslotIndex < 2; halfslotIndex++ )
            {
                if ( halfslotIndex == 0 )
                    evmOffset = 0;
                else
                    evmOffset = 1280;
                m_noError = BebopInterface.setParameterData( "evmOffsetInChips", evmOffset );
                m_noError = BebopInterface.setParameterData( "evmLengthInChips", EvmLengthInChips );
                // init() must follow the parameter changes so the new offset takes effect before
                // the go() calls for this half.
                BebopInterface.init();
                for ( int slotIndex = 0; slotIndex < totalNumSlots; slotIndex++ )
                {
                    if ( halfslotIndex == 0 && slotIndex == 0 )
                        m_noError = BebopInterface.setInputData("skipSynchronization", false);
                    else
                        m_noError = BebopInterface.setInputData( "skipSynchronization", true );
                    m_noError = BebopInterface.setInputData( "evmSlotIndex", slotIndex );

                    BebopInterface.go();

                    // Interleaves the halves: for slot 4, the first half goes to index 8 and the
                    // second to 9. m_maxTotalNumSlots must therefore be at least 2 ×
                    // totalNumSlots.
                    timeslotIndex = slotIndex * 2 + halfslotIndex;
                    m_noError = BebopInterface.getOutputData( (Hashtable)m_outputDataSlot[timeslotIndex], false );
                    if ( halfslotIndex == 0 && slotIndex == 0 )
                    {
                        RestoreTracesCaptureThrough( (Hashtable)m_outputDataSlot[ timeslotIndex ] );
                    }
                    RestoreTracesBySlotIndex( timeslotIndex, (Hashtable)m_outputDataSlot[ timeslotIndex ] );
                    TakeTracesBySlotOffset( timeslotIndex );
                }
            }
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "AnalyzeComposite End", "BebopPowerStepHandler" );
        }

        [SuppressMessage( "Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords" )]
        private void AnalyzeCDEChipPvT( bool IsCaptureDataChanged )
        {
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "AnalyzeCDEChipPvT Begin", "BebopPowerStepHandler" );
            int slotOffset;
            if ( IsCaptureDataChanged )
            {
                m_inputDataVector.Data = m_Variables[ "IqRawData" ].Value;
                m_inputDataVector.Type = "Complex";
                object inputData = m_inputDataVector;
                m_noError = BebopInterface.setInputData( "variableSampledV", inputData );
            }
            slotOffset = 0;
            BebopInterface.setInputData( "evmSlotIndex", slotOffset );
            BebopInterface.setInputData( "skipSynchronization", false );
            BebopInterface.go();
            // For this single slot application, the getOutputData is only required once
            m_noError = BebopInterface.getOutputData( m_outputDataPvt, false );

            RestoreTracesCaptureThrough(m_outputDataPvt);
            RestoreTracesBySlotIndex(slotOffset, m_outputDataPvt);
            TakeTracesBySlotOffset(slotOffset);
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "AnalyzeCDEChipPvT End", "BebopPowerStepHandler" );
        }

        /// <summary>
        /// Uses a different mediator and measurement from the CDE tasks. Its results are limited to
        /// chipPvTV and detectedPreambleSignature, and the slot trace sets are not touched.
        /// </summary>
        public void ExecuteTaskG3GChipPvT( int firstPRACHPreambleBurstFound )
        {
            BebopInterface.setMediator( "G3GUplink" );
            BebopInterface.setMeasurement( "CHIP_POWER" );

            // Apply #Bebop G3GUplink/G3GSignal/CHIP_POWER configuration
            ApplyG3GChipPvTAnalysis( firstPRACHPreambleBurstFound );
            // Always passes the capture again before running.
            AnalyzeG3GChipPvT( true );
            OnCompleted();
        }

        [SuppressMessage( "Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords" )]
        private void AnalyzeG3GChipPvT( bool IsCaptureDataChanged )
        {
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "AnalyzeG3GChipPvT Begin", "BebopPowerStepHandler" );

            if ( IsCaptureDataChanged )
            {
                m_inputDataVector.Data = m_Variables[ "IqRawData" ].Value;
                m_inputDataVector.Type = "Complex";
                m_noError = BebopInterface.setInputData( "variableSampledV", m_inputDataVector );
            }
            BebopInterface.go();
            // Unlike the CDE runs, the results go into a table that was not prefilled.
            m_noError = BebopInterface.getOutputData( m_outputDataPvtG3G, true );
            RestoreTracesCaptureThroughG3G(m_outputDataPvtG3G);
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "AnalyzeG3GChipPvT End", "BebopPowerStepHandler" );
        }

        #endregion Calculation Functions

        #region Bebop NextBOP Setup Task Functions

        /// <summary>
        /// Only writes a trace line; Setup calls it while holding m_lock.
        /// </summary>
        public void SetupTask()
        {
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "Setup", "BebopPowerStepHandler" );
        }

        /// <summary>
        /// Stores whatever Data object the engine's descrambled-chip vector holds after
        /// getOutputData.
        /// </summary>
        private void RestoreTracesCaptureThrough(Hashtable bebopResults)
        {
            m_Variables["descrambledChipV"].Value = ((Bebop.ManagedVector)bebopResults["descrambledChipV"]).Data;
        }
        private void RestoreTracesCaptureThroughG3G(Hashtable bebopResults)
        {
            // Here Data is cast to float[], whereas the CDE result copies store it uncast.
            m_Variables["chipPvTV"].Value = (float[])((Bebop.ManagedVector)bebopResults["chipPvTV"]).Data;
            m_Variables["detectedPreambleSignature"].Value = (int)bebopResults["detectedPreambleSignature"];
        }
        /// <summary>
        /// Copies scalar results as boxed values and vector results as their Data objects into the
        /// slot's set. Optional vectors go through SetSlotTrace, so a missing entry leaves the
        /// earlier value in place.
        /// </summary>
        private void RestoreTracesBySlotIndex(int slotIndex, Hashtable bebopResults)
        {
            var slotTrace = m_TracesSlot[slotIndex] as Variables;

            slotTrace["detectedPreambleSignature"].Value = bebopResults["detectedPreambleSignature"];
            slotTrace["syncSlotFormatUsed"].Value = bebopResults["syncSlotFormatUsed"];
            slotTrace["firstPcgIndex"].Value = bebopResults["firstPcgIndex"];
            slotTrace["globalIQOffset"].Value = bebopResults["globalIQOffset"];
            slotTrace["globalPhaseErrorV"].Value = ((Bebop.ManagedVector)bebopResults["globalPhaseErrorV"]).Data;
            slotTrace["globalPhaseOffsetInDegs"].Value = bebopResults["globalPhaseOffsetInDegs"];
            slotTrace["globalRmsEVM"].Value = bebopResults["globalRmsEVM"];
            slotTrace["globalRmsFrequencyError"].Value = bebopResults["globalRmsFrequencyError"];
            slotTrace["globalRmsPhaseError"].Value = bebopResults["globalRmsPhaseError"];
            slotTrace["globalRmsMagnitudeError"].Value = bebopResults["globalRmsMagnitudeError"];
            slotTrace["numActiveChannels"].Value = bebopResults["numActiveChannels"];
            slotTrace["syncFrequencyErrorInHz"].Value = bebopResults["syncFrequencyErrorInHz"];
            SetSlotTrace(bebopResults, slotTrace, "activeChannelListV");

            SetSlotTrace(bebopResults, slotTrace, "normalizedCDPV");
            SetSlotTrace(bebopResults, slotTrace, "unnormalizedCDPV");

            m_TracesSlot[slotIndex] = slotTrace;
        }

        /// <summary>
        /// A missing key yields null from the Hashtable, and casting null succeeds, so results the
        /// engine did not return are skipped without error.
        /// </summary>
        private static void SetSlotTrace(Hashtable bebopResults, Variables slotTrace, string key)
        {
            var results = (Bebop.ManagedVector)bebopResults[key];
            if (results != null)
            {
                slotTrace[key].Value = results.Data;
            }
        }
        /// <summary>
        /// Copies every slot entry into the flat m_Variables entry of the same name.
        /// descrambledChipV is skipped because RestoreTracesCaptureThrough sets it separately from
        /// slot 0's output. Every slot key must also exist in m_Variables.
        /// </summary>
        private void TakeTracesBySlotOffset(int slotOffset)
        {
            var slotTrace = (Variables)(m_TracesSlot[slotOffset]);
            foreach (string key in slotTrace.Keys)
            {
                if (key != "descrambledChipV")
                    m_Variables[key].Value = slotTrace[key].Value;
            }
        } 
        #endregion
        #endregion Bebop Handler Functions
    }
}
