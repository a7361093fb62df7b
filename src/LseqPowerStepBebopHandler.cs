/*
 * Runs an engine measurement named "NEXTBOP_CDE" over a captured uplink signal and spreads its
 * results across slots. Settings live in m_Variables. On the first run after Initialize, after
 * PrepareResources, or after a half-slot pass, ApplyCompositeAnalysis copies all of them into the
 * m_parameterDataCde table and initialises the engine; other runs re-send only the slot count and
 * sampling frequency, and only when those changed. ExecuteTaskCdpMeasure then calls
 * AnalyzeComposite or AnalyzeCompositeHalfslot, which run the engine once per slot or half slot,
 * store each error code and read the outputs into a per-slot hashtable. Those outputs are copied
 * into per-slot Variables and then into the top-level result variables. Initialize(string) must
 * run before any analysis, because it builds the per-slot output tables, trace sets and error
 * array, all sized by the slot capacity given to the constructor.
 */
using Agilent.Common.MemoryManager;
using Agilent.Physics;
using Agilent.SA.BackusDsp;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;
using Bebop;
using System;
using System.ComponentModel;
using System.Diagnostics;
 
namespace Agilent.SA.MAC
{
    /// <summary>
    /// Per-slot storage (m_outputDataSlot, m_TracesSlot, m_globalPhaseErrorV and
    /// m_errorCompositeAnalysisInSlot) is indexed from 0 to m_maxTotalNumSlots - 1, so every index
    /// produced by the analysis loops must stay below that capacity.
    /// </summary>
    class LseqPowerStepBebopHandler : LseqBebopHandlerBase    {
        #region Enum Based Properties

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
            DETECTION_FAILED = 92
        }

        /// <summary>
        /// Stored in the activeIDMode variable and forwarded to the engine as activeIDMode. Only
        /// USER_ENTRY changes what ApplyCompositeAnalysis sends, by also passing the user's
        /// per-channel flags.
        /// </summary>
        public enum ActiveIDModeType
        {
            FULL_AUTO = 0,
            SEMI_AUTO = 1,
            MANUAL_THRESHOLD = 2,
            USER_ENTRY = 9
        }

        /// <summary>
        /// ApplyCompositeAnalysis converts FULL_AUTO to its integer value and sends it as
        /// modFormatIDMode.
        /// </summary>
        public enum ModFormatIDModeType
        {
            FULL_AUTO = 0,
            SEMI_AUTO = 1,
            USER_ENTRY = 9
        }

        /// <summary>
        /// Cast to int and sent as analysisMode. The SyncStartSlot value is sent as
        /// desiredSlotIndex in both modes.
        /// </summary>
        public enum AnalysisModeEnum
        {
            FREE_RUN = 0,
            DESIRED_SLOT = 1
        }

        /// <summary>
        /// The default for syncModeSelectionUplink is DPCCH_SYNC. The chosen value is sent to the
        /// engine as the integer syncModeSelection.
        /// </summary>
        public enum NextBopSyncModeUplinkType
        {
            DPCCH_SYNC = 0,
            PRACH_PREAMBLE_SYNC = 1,
            PRACH_MESSAGE_SYNC = 2,
            PRACH_CHIP_PVT = 3,
            DPCCH_SYNC_SLOT_FORMAT_AUTO = 5
        }
        public enum CDMA3gppUpSyncType
        {
            DPCCH_SYNC = 0,
            PRACH_PREAMBLE_SYNC = 1,
            PRACH_MESSAGE_SYNC = 2
        }

        public enum FilterModeType
        {
            FULL_MODE = 0,
            FAST_MODE = 1,
            LONG_MODE = 2
        }
        #endregion
        /// <summary>
        /// True when the handler was built for synchronous use. In that case no EngineThread is
        /// created and AbortTask does not touch the thread.
        /// </summary>
        bool m_isSyncMode;
        /// <summary>
        /// Worker thread, created only in asynchronous mode. It is null in sync mode and after
        /// Dispose.
        /// </summary>
        EngineThread m_thread;

        /// <summary>
        /// Engine error code for each analysed index, taken from reportError after every go. In
        /// half-slot mode the index is slot * 2 + half.
        /// </summary>
        protected int[] m_errorCompositeAnalysisInSlot;

        /// <summary>
        /// Capacity fixed at construction. It sizes the error array, the per-slot output tables,
        /// the slot trace sets and the phase-error segments.
        /// </summary>
        private int m_maxTotalNumSlots;
        /// <summary>
        /// When true, the next ExecuteTaskCdpMeasure sends the full parameter set. Initialize,
        /// PrepareResources and every half-slot analysis set it; a full apply clears it.
        /// </summary>
        protected bool m_applyCompositeAnalysisNeeded;

        #region public Properties
        /// <summary>
        /// Description: 3gppUplinkLongScramblingCodeNumber selector for uplink composite analysis.
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Parameters")]
        public int UplinkLongScramblingCodeNumber
        {
            // Like most getters here, this one unboxes with a direct cast, so the stored object
            // must be an int or an int-based enum; a boxed value of another numeric type makes the
            // cast throw.
            get { return (int)m_Variables["3gppUplinkLongScramblingCodeNumber"].Value; }
            set { m_Variables["3gppUplinkLongScramblingCodeNumber"].Value = value; }
        }
        /// <summary>
        /// Description: Chip rate of optionalSignal
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Parameters")]
        public float SignalChipRate
        {
            // Uses Convert.ToSingle rather than a cast because the default that ConstructVariables
            // stores is the double 3.84e6, which cannot be unboxed as float.
            get { return Convert.ToSingle(m_Variables["signalChipRate"].Value); }
            set { m_Variables["signalChipRate"].Value = value; }
        }
        /// <summary>
        /// Description: Synchronization mode selector for uplink composite analysis.  
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Parameters")]
        public int SyncModeSelectionUplink
        {
            // The default stored value is the boxed NextBopSyncModeUplinkType.DPCCH_SYNC. Unboxing
            // it as int works because that enum's underlying type is int.
            get { return (int)m_Variables["syncModeSelectionUplink"].Value; }
            set { m_Variables["syncModeSelectionUplink"].Value = value; }
        }
        /// <summary>
        /// Description: The downlink slot format in sync slot. This parameter must be specified only if syncModeSelection is NEXTBOP_CDE_CDMA3GPP_DOWNLINKCPICH_SYNC. Valid value is string of integers. 
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Parameters")]
        public string SyncSlotFormat
        {
            // Sent unchanged as the engine's syncSlotFormat string; the default is "0".
            get { return (string)m_Variables["syncSlotFormat"].Value; }
            set { m_Variables["syncSlotFormat"].Value = value; }
        }
        /// <summary>
        /// Description: Number of slots (including slot format). The number of slot in 3GPP spec.
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Parameters")]
        public int TotalNumSlots
        {
            // Sets how many slots the analysis loops walk. ExecuteTaskCdpMeasure compares it with
            // the value last sent to the engine to decide whether ApplyCompositeAnalysisShort must
            // run.
            get { return (int)m_Variables["totalNumSlots"].Value; }
            set { m_Variables["totalNumSlots"].Value = value; }
        }
        /// <summary>
        /// Description: free run or observation of single slot
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Parameters")]
        public AnalysisModeEnum AnalysisMode
        {
            get { return (AnalysisModeEnum) m_Variables["AnalysisMode"].Value; }
            set { m_Variables["AnalysisMode"].Value = value; }
        }
        /// <summary>
        /// Description: PRACH preamble signature index for decoding.
        /// Range: From 0 to 15
        /// Note: This is the 4-bit B3B2B1B0 entry, base 2.
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Parameters")]
        public int PreambleSignature
        {
            // Sent to the engine under the lower-case key preambleSignature.
            get { return (int)m_Variables["PreambleSignature"].Value; }
            set { m_Variables["PreambleSignature"].Value = value; }
        }
        /// <summary>
        /// Description: The alpha value for the Root Raised Cosine (RRC) filter used by the demodulator.
        /// Range: from 0.05 to 0.50
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Parameters")]
        public double RRCFilterAlpha
        {
            // Stored as a double but narrowed to float when sent as the engine's alpha parameter;
            // the default is 0.22.
            get { return (double)m_Variables["RRCFilterAlpha"].Value; }
            set { m_Variables["RRCFilterAlpha"].Value = value; }
        }
        /// <summary>
        /// Description: slotIndex to observe in observation mode. 
        /// Range: From 0 to 149
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Parameters")]
        public int SyncStartSlot
        {
            // Sent as desiredSlotIndex on every full parameter apply, whatever the analysis mode.
            get { return (int)m_Variables["SyncStartSlot"].Value; }
            set { m_Variables["SyncStartSlot"].Value = value; }
        }
        /// <summary>
        /// Description: TRUE if I and Q of the optional signal is inverted.
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Parameters")]
        public bool SpectralInversion
        {
            get { return (bool)m_Variables["spectralInversion"].Value; }
            set { m_Variables["spectralInversion"].Value = value; }
        }
        /// <summary>
        /// Description: Descrambled chip vector where each element, consisting of a complex value, includes despreading. 
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Results")]
        public ArraySegmentEx<float> DescrambledChipV
        {
            // Holds whatever segment RestoreTracesCaptureThrough last stored, which comes only
            // from index 0 of an analysis.
            get { return (ArraySegmentEx<float>)m_Variables["descrambledChipV"].Value; }
        }
        /// <summary>
        /// Description: detected PRACH preamble signature index for decoding.
        /// Range: From 0 to 15
        /// Note: This is the 4-bit B3B2B1B0 entry, base 2.
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Results")]
        public int DetectedPreambleSignature
        {
            // This and the other top-level result getters below hold the values of the last
            // analysed index, because TakeTracesBySlotOffset copies each slot's results over them
            // in turn.
            get { return (int)m_Variables["detectedPreambleSignature"].Value; }
        }
        /// <summary>
        /// Description: Contains the slotFormat that was observed when syncMode is Automatic.
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Results")]
        public int SyncSlotFormatUsed
        {
            get { return (int)m_Variables["syncSlotFormatUsed"].Value; }
        }
        /// <summary>
        /// Description: Index of the first symbol in the first PCG that begins with a symbol boundary.
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Results")]
        public int FirstPcgIndex
        {
            get { return (int)m_Variables["firstPcgIndex"].Value; }
        }
        /// <summary>
        /// Description: Global IQ offset of Error Vector in the observation.
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Results")]
        public double GlobalIQOffset
        {
            get { return (double)m_Variables["globalIQOffset"].Value; }
        }
        /// <summary>
        /// Description: Global phase error vector trace for observation
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Results")]
        public ArraySegmentEx<float> GlobalPhaseErrorV
        {
            // After an analysis, this points at the phase-error data of the last analysed index.
            get { return (ArraySegmentEx<float>)m_Variables["globalPhaseErrorV"].Value; }
        }
        /// <summary>
        /// Description: Phase offset in degs in the observation.
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Results")]
        public double GlobalPhaseOffsetInDegs
        {
            get { return (double)m_Variables["globalPhaseOffsetInDegs"].Value; }
        }
        /// <summary>
        /// Description: EVM value in the observation.
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Results")]
        public double GlobalRmsEvm
        {
            get { return (double)m_Variables["globalRmsEVM"].Value; }
        }
        /// <summary>
        /// Description: Average frequency error in the observation.
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Results")]
        public double GlobalRmsFrequencyError
        {
            get { return (double)m_Variables["globalRmsFrequencyError"].Value; }
        }
        /// <summary>
        /// Description: Average magnitude error in the observation.
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Results")]
        public double GlobalRmsMagnitudeError
        {
            get { return (double)m_Variables["globalRmsMagnitudeError"].Value; }
        }
        /// <summary>
        /// Description: Average phase error in the observation.
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Results")]
        public double GlobalRmsPhaseError
        {
            get { return (double)m_Variables["globalRmsPhaseError"].Value; }
        }
        /// <summary>
        /// Description: Number of channels with power above the active ID threshold.
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Results")]
        public int NumActiveChannels
        {
            get { return (int)m_Variables["numActiveChannels"].Value; }
        }
        /// <summary>
        /// Description: signal frequency error in Hz.  The difference between the tuned frequency is calculated directly by Bebop and returned here in output units.
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Results")]
        public double SyncFrequencyErrorInHz
        {
            get { return (double)m_Variables["syncFrequencyErrorInHz"].Value; }
        }
        /// <summary>
        /// Description: Bebop result for traces. The measurement document data have Bebop result key name such as 'resultName' and this item is the collection of traces by slot.
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Results")]
        public Variables SlotResults
        {
            // Variables keyed by slot index, each holding one slot's copied engine results.
            // ConstructSlotTraces fills it during Initialize.
            get { return (Variables)m_Variables["Bebop Result Traces by Slot"].Value; }
        }
        /// <summary>
        /// Description: User-supplied logical array, one value per active channel, used to set the active channels if activeIdMode is NEXTBOP_CDE_ACTIVE_ID_USER_ENTRY.
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Parameters")]
        public float[] ActiveFlagUserEntryV
        {
            // Read only by ApplyCompositeAnalysis, and only when activeIDMode is USER_ENTRY. The
            // default is a one-element array.
            get { return (float[])m_Variables["activeFlagUserEntryV"].Value; }
            set { m_Variables["activeFlagUserEntryV"].Value = value; }
        }
        /// <summary>
        /// Description: Modulation format ID mode.
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Parameters")]
        public int ActiveIDMode
        {
            // Declared as int, but the default stored value is ActiveIDModeType.FULL_AUTO.
            // ApplyCompositeAnalysis casts whichever is stored to ActiveIDModeType.
            get { return (int)m_Variables["activeIDMode"].Value; }
            set { m_Variables["activeIDMode"].Value = value; }
        }
        /// <summary>
        /// Description: EVM length in chips. if EvmLengthInChips is 1280, only first half slot is analyzed. 
        /// Range: From 0 to 2560
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Parameters")]
        public int EvmLengthInChips
        {
            // Chooses between whole-slot and half-slot analysis through
            // UtilPowerStep.IsHalfslotMode. In half-slot mode it is sent as evmLengthInChips on
            // each half pass.
            get { return (int)m_Variables["evmLengthInChips"].Value; }
            set { m_Variables["evmLengthInChips"].Value = value; }
        }
        /// <summary>
        /// Description: TRUE if RRC filter to be skipped.
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Parameters")]
        public bool SkipRxFilter
        {
            // Forwarded to the engine as skipRxFilter on a full apply.
            get { return (bool)m_Variables["skipRxFilter"].Value; }
            set { m_Variables["skipRxFilter"].Value = value; }
        }
        /// <summary>
        /// Description: TRUE if we calculate the EVM without head and tail length for decreasing effect of RRC fileter.
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Parameters")]
        public bool CalculateEVMWithoutHeadAndTail
        {
            // Forwarded as calculateEVMWithoutHeadAndTail on a full apply; the default is true.
            get { return (bool)m_Variables["calculateEVMWithoutHeadAndTail"].Value; }
            set { m_Variables["calculateEVMWithoutHeadAndTail"].Value = value; }
        }

        /// <summary>
        /// Description: The errors of each slot
        /// </summary>
        [CategoryAttribute("Lseq PowerStep Handler Results")]
        public int[] ErrorCompositeAnalysisInSlot
        {
            // Returns the live array, so callers see its contents overwritten by the next
            // analysis.
            get { return m_errorCompositeAnalysisInSlot; }
        }
        #endregion
        #region Private Data Members
        /// <summary>
        /// Maps slot index to per-slot Variables. The entries are created once by
        /// ConstructSlotTraces and their values are rewritten in place by each analysis.
        /// </summary>
        private Variables m_TracesSlot = new Variables();
        /// <summary>
        /// Engine parameter table for NEXTBOP_CDE. It stays empty until PrepareResources fills it
        /// from getParameterData, and ReleaseResources empties it again.
        /// </summary>
        private System.Collections.Hashtable m_parameterDataCde = new System.Collections.Hashtable();
        /// <summary>
        /// Emptied together with m_parameterDataCde by ClearBebopInterface.
        /// </summary>
        private System.Collections.Hashtable m_parameterDataPvt = new System.Collections.Hashtable();
        /// <summary>
        /// Maps slot index to the Hashtable that receives getOutputData for that index. Every
        /// AddElementsOutputData call replaces it with fresh tables.
        /// </summary>
        private System.Collections.Hashtable m_outputDataSlot = new System.Collections.Hashtable();
        /// <summary>
        /// Single output table that AddElementsOutputData fills with the same keys as the slot 0
        /// table, including the descrambled chip vector.
        /// </summary>
        private System.Collections.Hashtable m_outputDataPvt = new System.Collections.Hashtable();
        /// <summary>
        /// Segment for the descrambled chips of a whole capture, allocated in
        /// OnAllocateArraySegments. The slot 0 output table and every slot trace set refer to it.
        /// </summary>
        protected ArraySegmentEx<float> m_descrambledChipV = new ArraySegmentEx<float>();
        [Browsable(false)]
        protected EngineThread BebopHandlerThread { get { return m_thread; } }
        /// <summary>
        /// One phase-error segment per slot index, created lazily by AddElementsOutputData. That
        /// method must run before ConstructSlotTraces or OnAllocateArraySegments index this array.
        /// </summary>
        private ArraySegmentEx<float>[] m_globalPhaseErrorV;
        #endregion

        /// <summary>
        /// isSync decides whether a worker EngineThread is created. maxSlotNum bounds every
        /// per-slot array, including the half-slot layout, which needs two entries per slot.
        /// </summary>
        public LseqPowerStepBebopHandler(bool isSync, IBebopServer bebopServer, int maxSlotNum)
            : base(bebopServer)
        {
            m_isSyncMode = isSync;
            if (!isSync)
            {
                // The thread is named after this handler's ToString value.
                m_thread = new EngineThread(this.ToString());
            }
            m_maxTotalNumSlots = maxSlotNum;

        } // constructor
        
        #region override functions
        /// <summary>
        /// This IMac overload only writes a trace; the setup that analysis relies on happens in
        /// Initialize(string).
        /// </summary>
        public override void Initialize(IMac obj)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "LseqPowerBebopStepHandler");
        }
        /// <summary>
        /// Records the mediator name, then builds per-slot storage in a fixed order: the error
        /// array, then the output tables (which create m_globalPhaseErrorV), and only then the slot
        /// trace sets that reference those segments.
        /// </summary>
        public void Initialize(string mediatorName)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "LseqPowerBebopStepHandler");
            m_radioLink = mediatorName;


            // Forces the first measurement to send the complete parameter set.
            m_applyCompositeAnalysisNeeded = true;
            CreateErrorAndWarningTable();

            AddElementsOutputData();
            ConstructSlotTraces();

            // When an engine interface exists, the mediator is bound and both parameter tables are
            // emptied, so PrepareResources fetches a fresh template.
            if (BebopInterface != null)
            {
                BebopInterface.setMediator(mediatorName);
                ClearBebopInterface();
            } 
        } // Initialize

        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            // The base class allocates its segments first, then this handler allocates its own.
            base.OnAllocateArraySegments(sender, args);

            // Two floats per complex chip, times 2560 chips per slot, times the slot capacity. For
            // a capacity of 60 this is 2 * 60 * 2560 = 307,200 floats.
            AllocSegment<float>(m_descrambledChipV, 2 * m_maxTotalNumSlots * 2560);

            // Each slot's phase-error segment gets 2560 floats. m_globalPhaseErrorV must already
            // exist, so AddElementsOutputData has to run before this.
            for (int i = 0; i < m_maxTotalNumSlots; i++)
            {
                AllocSegment<float>(m_globalPhaseErrorV[i], 2560);
            }
        }

        protected override void ConstructVariables()
        {
            double[] doubleArray = new double[1];
            var floatArray = new float[1];
            var intArray = new int[1];
            var boolArray = new bool[1];

            // initArraySegF is given a one-element segment through an ArrayManager over
            // floatArray. It serves as the initial value of every segment-typed variable below.
            ArrayManager<float> am = new ArrayManager<float>(floatArray);
            am.AllocSegment(initArraySegF, floatArray.Length);

            // Parameter defaults: 60 slots, RRC alpha 0.22, a full 2560-chip EVM length and
            // free-run analysis. Each boxed default must match the cast in its property getter.
            m_Variables.Add("3gppUplinkLongScramblingCodeNumber", 0);
            m_Variables.Add("RRCFilterAlpha", 0.22);
            m_Variables.Add("skipRxFilter", false);
            m_Variables.Add("PreambleSignature", 0);
            m_Variables.Add("samplingFrequency", 7.5e+6);
            m_Variables.Add("signalChipRate", 3.84e+6);
            m_Variables.Add("syncModeSelectionUplink", NextBopSyncModeUplinkType.DPCCH_SYNC);
            m_Variables.Add("syncSlotFormat", "0");
            m_Variables.Add("totalNumSlots", 60);
            m_Variables.Add("AnalysisMode", AnalysisModeEnum.FREE_RUN);
            m_Variables.Add("SyncStartSlot", 0);
            m_Variables.Add("activeFlagUserEntryV", floatArray);
            m_Variables.Add("activeIDMode", ActiveIDModeType.FULL_AUTO);
            m_Variables.Add("evmLengthInChips", 2560);
            m_Variables.Add("calculateEVMWithoutHeadAndTail", true);
            m_Variables.Add("spectralInversion", false);

            m_Variables.Add("Data", initArraySegF);

            //chip trace counts
            m_Variables.Add("AcquisitionPoints", 0);

            //capture through
            m_Variables.Add("descrambledChipV", initArraySegF);
            // chipPvTV is written only by RestoreTracesCaptureThroughG3G.
            m_Variables.Add("chipPvTV", floatArray);
            
            //results
            m_Variables.Add("detectedPreambleSignature", 0);
            // Every slot trace key except descrambledChipV must also exist here, because
            // TakeTracesBySlotOffset assigns through m_Variables[name] for each of them.
            m_Variables.Add("syncSlotFormatUsed", 0);
            m_Variables.Add("firstPcgIndex", 0);
            m_Variables.Add("globalIQOffset", 0.0);
            m_Variables.Add("globalPhaseErrorV", initArraySegF);
            m_Variables.Add("globalPhaseOffsetInDegs", 0.0);
            m_Variables.Add("globalRmsEVM", 0.0);
            m_Variables.Add("globalRmsFrequencyError", 0.0);
            m_Variables.Add("globalRmsMagnitudeError", 0.0);
            m_Variables.Add("globalRmsPhaseError", 0.0);
            m_Variables.Add("numActiveChannels", 0);
            m_Variables.Add("syncFrequencyErrorInHz", 0.0);

            // The slot trace container object itself is registered, so SlotResults exposes the
            // same object that ConstructSlotTraces later fills.
            m_Variables.Add("Bebop Result Traces by Slot", m_TracesSlot);
        }
        private void ConstructSlotTraces()
        {
            // Relies on m_globalPhaseErrorV having been created by AddElementsOutputData, because
            // AddTraceElements indexes it by slot.
            for (int i = 0; i < m_maxTotalNumSlots; i++)
            {
                m_TracesSlot[i] = new Variables();
                AddTraceElements((Variables)m_TracesSlot[i], i);
            }
        }
        /// <summary>
        /// Clears the contents of each slot's Variables but keeps the slot entries themselves.
        /// </summary>
        private void DestructSlotTraces()
        {
            for (int i = 0; i < m_maxTotalNumSlots; i++)
            {
                ((Variables)m_TracesSlot[i]).Clear();
            }
        }
        /// <summary>
        /// Seeds one slot's result set. descrambledChipV refers to the capture-wide segment and
        /// globalPhaseErrorV to this slot's own segment, while the scalar results start at zero.
        /// </summary>
        private void AddTraceElements(Variables traceVariables, int slotIndex)
        {

            //capture through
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
        }

        private void AddElementsOutputData()
        {
            // Only the single table is cleared here; the slot tables are replaced below instead.
            m_outputDataPvt.Clear();
            ManagedVector descrambledChipVec = new ManagedVector();
            ManagedVector globalPhaseErrorVec = new ManagedVector();
            
            descrambledChipVec.Data = m_descrambledChipV;

            // The array is created only once, so running this method again through
            // InitBebopInterface keeps the segments that the slot trace sets and allocations
            // already refer to.
            if (m_globalPhaseErrorV == null)
            {
                m_globalPhaseErrorV = new ArraySegmentEx<float>[m_maxTotalNumSlots].Initialize(() => new ArraySegmentEx<float>());
            }

            // The single table's phase-error vector uses slot 0's segment.
            globalPhaseErrorVec.Data = m_globalPhaseErrorV[0];

            m_outputDataPvt.Add("descrambledChipV", descrambledChipVec);
            m_outputDataPvt.Add("detectedPreambleSignature", 0.0);
            m_outputDataPvt.Add("firstPcgIndex", 0);
            m_outputDataPvt.Add("numActiveChannels", 0);
            m_outputDataPvt.Add("syncFrequencyErrorInHz", 0.0);
            m_outputDataPvt.Add("syncSlotFormatUsed", 0);

            m_outputDataPvt.Add("globalPhaseErrorV", globalPhaseErrorVec);
            m_outputDataPvt.Add("globalPhaseOffsetInDegs", 0.0);
            m_outputDataPvt.Add("globalRmsEVM", 0.0);
            m_outputDataPvt.Add("globalRmsFrequencyError", 0.0);
            m_outputDataPvt.Add("globalRmsPhaseError", 0.0);
            m_outputDataPvt.Add("globalRmsMagnitudeError", 0.0);
            m_outputDataPvt.Add("globalIQOffset", 0.0);


            // Only the slot 0 table gets the descrambled chip vector, because the analysis loops
            // read capture-wide traces only from the first engine run after new input data.
            for (int i = 0; i < m_maxTotalNumSlots; i++)
            {
                m_outputDataSlot[i] = new System.Collections.Hashtable();
                
                if (i == 0)
                {
                    ConstructOutputDataSlot((System.Collections.Hashtable)m_outputDataSlot[i], i, true);
                }
                else
                {
                    ConstructOutputDataSlot((System.Collections.Hashtable)m_outputDataSlot[i], i, false);
                }
            }
        }

        /// <summary>
        /// Fills one slot's output table with the keys that getOutputData returns into.
        /// isCaptureLengthTraceRequired adds the capture-wide descrambled chip vector.
        /// </summary>
        private void ConstructOutputDataSlot(System.Collections.Hashtable outputData, int slotIndex, bool isCaptureLengthTraceRequired)
        {
            ManagedVector globalPhaseErrorVec = new ManagedVector();

            globalPhaseErrorVec.Data = m_globalPhaseErrorV[slotIndex];

            outputData.Add("detectedPreambleSignature", 0.0);
            outputData.Add("firstPcgIndex", 0);
            outputData.Add("numActiveChannels", 0);
            outputData.Add("syncFrequencyErrorInHz", 0.0);
            outputData.Add("syncSlotFormatUsed", 0);

            outputData.Add("globalPhaseErrorV", globalPhaseErrorVec);
            outputData.Add("globalPhaseOffsetInDegs", 0.0);
            outputData.Add("globalRmsEVM", 0.0);
            outputData.Add("globalRmsFrequencyError", 0.0);
            outputData.Add("globalRmsPhaseError", 0.0);
            outputData.Add("globalRmsMagnitudeError", 0.0);
            outputData.Add("globalIQOffset", 0.0);

            if (isCaptureLengthTraceRequired)
            {
                ManagedVector descrambledChipVec = new ManagedVector();
                descrambledChipVec.Data = m_descrambledChipV;

                outputData.Add("descrambledChipV", descrambledChipVec);
            }
        }

        /// <summary>
        /// Rebinds the mediator and rebuilds every output table, then resets the uplink parameter
        /// values through WcdmaBebopHandler.
        /// </summary>
        private void InitBebopInterface()
        {
            if (BebopInterface != null)
            {
                BebopInterface.setMediator(m_radioLink);
                AddElementsOutputData();
                WcdmaBebopHandler.ResetParameterValuesCDEUplink(this);
            }
        }

        /// <summary>
        /// Emptying m_parameterDataCde makes the next PrepareResources fetch a fresh parameter
        /// template from the engine.
        /// </summary>
        private void ClearBebopInterface()
        {
            m_parameterDataCde.Clear();
            m_parameterDataPvt.Clear();
        }

        public override bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                // Both the local flag and the base flag are updated, but only enabling does any
                // further work.
                m_Enabled = value;
                base.Enabled = value;

                // Preparation runs under m_lock, the same lock Setup holds, so the two cannot
                // interleave.
                lock (m_lock)
                {
                    if (value)
                    {
                        PrepareResources();
                    }
                }
            }
        } // Enabled

        protected override void AbortTask()
        {
            // Only the asynchronous handler owns a thread to stop.
            base.AbortTask();
            if (!m_isSyncMode)
                m_thread.SafeAbort();
        }

        public override void PrepareResources()
        {  
            // The template is fetched only when the table is empty, meaning on first use or after
            // ReleaseResources. It must be in place before ApplyCompositeAnalysis, which reads the
            // activeFlagUserEntryV entry from it.
            if (m_parameterDataCde.Count == 0)
            {
                BebopInterface.setMediator(m_radioLink);
                BebopInterface.setMeasurement("NEXTBOP_CDE");
                m_noError = BebopInterface.getParameterData(m_parameterDataCde, true);
            }

            // Every call, including each re-enable, forces a full parameter apply on the next
            // measurement.
            m_applyCompositeAnalysisNeeded = true;
        } // PrepareResources

        public override void ReleaseResources()
        {
            ClearBebopInterface();
        } // ReleaseResources

        /// <summary>
        /// This is to set size of results from engine to hold the size within 1
        /// This is to deal with an error, for example BebopInterface.getOutputData() with Std error... or TestPoint::RetrieveData() throws an exception on size mismatch
        /// </summary>
        private void ResizeArraysToOne(ArraySegmentEx<float>[] arrays)
        {
            // Segments with a MaxLength of 0 are left unchanged; every other segment is shrunk to
            // length 1, whatever its current length.
            foreach (var array in arrays)
            {
                if (array.MaxLength >= 1)
                {
                    array.Resize(1);
                }
            }
        }

        public override void Setup()
        {
            // Clears the abort flag before the locked setup, so an earlier abort does not carry
            // over.
            m_aborted = false;

            lock (m_lock)
            {
                SetupTask();
            }
        } // Setup

        /// <summary>
        /// Does nothing; the measurement runs through ExecuteTaskCdpMeasure.
        /// </summary>
        public override void Execute()
        {
        } // Execute

             

        #endregion

        private void CreateErrorAndWarningTable()
        {
            // Sizes the per-slot error array to the slot capacity; Utilities.AllocateArray
            // receives the field by reference.
            Utilities.AllocateArray(ref m_errorCompositeAnalysisInSlot, m_maxTotalNumSlots);
        }

        private void ApplyCompositeAnalysis()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyCompositeAnalysis", "LseqPowerStepBebopHandler");

            // Copies each user setting into the engine's parameter table under the engine's key
            // names. Some keys differ from the variable names, for example PreambleSignature
            // becomes preambleSignature and RRCFilterAlpha becomes alpha.
            m_parameterDataCde["3gppUplinkLongScramblingCodeNumber"] = m_Variables["3gppUplinkLongScramblingCodeNumber"].Value;
            
            m_parameterDataCde["calculateEVMWithoutHeadAndTail"] = m_Variables["calculateEVMWithoutHeadAndTail"].Value;
            
            m_parameterDataCde["preambleSignature"] = m_Variables["PreambleSignature"].Value;
            m_parameterDataCde["syncSlotFormat"] = m_Variables["syncSlotFormat"].Value;
            
            int syncModeSelectionUplink = (int)m_Variables["syncModeSelectionUplink"].Value;
            m_parameterDataCde["syncModeSelection"] = syncModeSelectionUplink;
            
            m_parameterDataCde["activeIDMode"] = m_Variables["activeIDMode"].Value;
            
            // In USER_ENTRY mode, the ManagedVector already held in the table is reused and given
            // the user's flags as its data.
            if ((ActiveIDModeType)m_parameterDataCde["activeIDMode"] == ActiveIDModeType.USER_ENTRY)
            {
                float[] activeFlags = (float[])m_Variables["activeFlagUserEntryV"].Value;

                ManagedVector activeflag = (ManagedVector)m_parameterDataCde["activeFlagUserEntryV"];
                activeflag.Data = activeFlags;
                m_parameterDataCde["activeFlagUserEntryV"] = activeflag;

                m_parameterDataCde["modFormatIDMode"] = Convert.ToInt32(ModFormatIDModeType.FULL_AUTO);
            }
            else
            {
                m_parameterDataCde["modFormatIDMode"] = Convert.ToInt32(ModFormatIDModeType.FULL_AUTO);
            } // if activeIDMode
            
            // Fixed engine settings with no property: a -45 dB activity threshold, code levels of
            // 8, multi-channel timing compensation and estimator turned off, and EVM that includes
            // the IQ offset.
            m_parameterDataCde["activeIDPowerThresholdInDB"] = -45F;
            
            double rrcFilterAlpha = (double)m_Variables["RRCFilterAlpha"].Value;
            m_parameterDataCde["alpha"] = (float)rrcFilterAlpha;
            m_parameterDataCde["skipRxFilter"] = m_Variables["skipRxFilter"].Value;
            
            m_parameterDataCde["codeLevelForPkCDE"] = 8;
            m_parameterDataCde["enableMultiChannelTimingCompensation"] = false;
            m_parameterDataCde["evmIncludingIQOffset"] = true;
            m_parameterDataCde["maximumCodeLevel"] = 8;
            m_parameterDataCde["samplingFrequency"] = m_Variables["samplingFrequency"].Value;
            m_parameterDataCde["signalChipRate"] = m_Variables["signalChipRate"].Value;
            m_parameterDataCde["spectralInversion"] = m_Variables["spectralInversion"].Value;
            int totalNumSlots = (int)m_Variables["totalNumSlots"].Value;
            m_parameterDataCde["totalNumSlots"] = m_Variables["totalNumSlots"].Value;
            m_parameterDataCde["useMultiChannelEstimator"] = false;




            int analysisMode = (int)m_Variables["AnalysisMode"].Value;
            m_parameterDataCde["analysisMode"] = analysisMode;
            m_parameterDataCde["desiredSlotIndex"] = m_Variables["SyncStartSlot"].Value;
            // Outside half-slot mode the EVM window is pinned to the whole slot, at offset 0 with
            // 2560 chips. In half-slot mode these keys are left for AnalyzeCompositeHalfslot to
            // set on each pass.
            if (!UtilPowerStep.IsHalfslotMode(EvmLengthInChips))
            {
                m_parameterDataCde["evmOffsetInChips"] = 0;
                m_parameterDataCde["evmLengthInChips"] = 2560;
                    
            }

            // The table is sent and the engine is initialised; the status of each call overwrites
            // m_noError.
            m_noError = BebopInterface.setParameterData(m_parameterDataCde);
            m_noError = BebopInterface.init();
        } // ApplyCompositeAnalysis
        /// <summary>
        /// Re-sends only the slot count and sampling frequency on top of the table already held.
        /// Every other previously applied parameter stays as it was.
        /// </summary>
        public void ApplyCompositeAnalysisShort()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyCompositeAnalysis", "LseqPowerStepBebopHandler");

            m_parameterDataCde["totalNumSlots"] = TotalNumSlots;
            m_parameterDataCde["samplingFrequency"] = m_Variables["samplingFrequency"].Value;
            
            m_noError = BebopInterface.setParameterData(m_parameterDataCde);
            m_noError = BebopInterface.init();
        } // ApplyCompositeAnalysis

        protected override void Dispose(bool disposing)
        {
            // The thread is disposed only on explicit disposal, but the reference is dropped in
            // both cases.
            if (disposing)
            {
                if(m_thread != null)
                    m_thread.Dispose();
            }
            m_thread = null;
            base.Dispose(disposing);
        }

        public void ExecuteTaskCdpMeasure()
        {
            // Selects the measurement before any parameter work, so the calls that follow address
            // NEXTBOP_CDE.
            BebopInterface.setMeasurement("NEXTBOP_CDE");

            if (m_applyCompositeAnalysisNeeded)
            {
                ApplyCompositeAnalysis();
                m_applyCompositeAnalysisNeeded = false;
            }
            else
            {
                // Compares the values last sent with the current settings. For example, after a
                // full apply at 7.5e6 Hz and 60 slots, changing TotalNumSlots to 30 triggers the
                // short apply, while an unchanged pair sends nothing. The table value is unboxed
                // as double, so it must have been stored as a double.
                double currentSamplingFrequency = (double)m_parameterDataCde["samplingFrequency"];
                double setSamplingFrequency = Convert.ToDouble(m_Variables["samplingFrequency"].Value);
                int currentTotalNumSlots = (int)m_parameterDataCde["totalNumSlots"];
                int setTotalNumSlots = TotalNumSlots;
                if (setSamplingFrequency != currentSamplingFrequency || currentTotalNumSlots != setTotalNumSlots)
                {
                    ApplyCompositeAnalysisShort();
                }
            }

            // The same EVM-length test used in ApplyCompositeAnalysis picks whole-slot or
            // half-slot analysis. Both are told the capture data changed, so input data is set
            // again.
            if (!UtilPowerStep.IsHalfslotMode(EvmLengthInChips))
            {
                AnalyzeComposite(true);
            }
            else
            {
                AnalyzeCompositeHalfslot(true);
            }
            // Completion is signalled only after every slot has been analysed.
            OnCompleted();
        }

        /// <summary>
        /// Runs the engine once per slot, from 0 to totalNumSlots - 1, so the slot count must not
        /// exceed the slot capacity.
        /// </summary>
        public void AnalyzeComposite(bool IsCaptureDataChanged)
        {

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "AnalyzeComposite Begin", "LseqPowerStepBebopHandler");

            int totalNumSlots = (int)m_Variables["totalNumSlots"].Value;

            if(IsCaptureDataChanged)
            {
                // Input data is set once, before the slot loop.
                SetInputData();
            }

            for (int j = 0; j < totalNumSlots; j++)
            {
                // Only slot 0 runs synchronisation; later slots pass skipSynchronization true, so
                // synchronisation happens once per capture.
                if (j == 0)
                { 
                    m_noError = BebopInterface.setInputData("skipSynchronization", false); 
                }
                else
                {
                    m_noError = BebopInterface.setInputData("skipSynchronization", true);
                }

                m_noError = BebopInterface.setInputData("evmSlotIndex", j);

                BebopInterface.go();

                // The per-slot error code is stored whatever go reported, and the loop always
                // continues to the next slot.
                m_errorCompositeAnalysisInSlot[j] = BebopInterface.reportError();

                // Outputs go into this slot's own table, whose phase-error entry wraps the slot's
                // segment.
                m_noError = BebopInterface.getOutputData((System.Collections.Hashtable)m_outputDataSlot[j], false);

                // only retrieve capture by capture traces after a new capture is performed
                if(j == 0)
                {
                    RestoreTracesCaptureThrough((System.Collections.Hashtable)m_outputDataSlot[j]);
                }
                // Copies the results into the slot's trace set and then into the top-level
                // variables, so after the loop the top-level results show the last slot.
                RestoreTracesBySlotIndex(j, (System.Collections.Hashtable)m_outputDataSlot[j]);

                TakeTracesBySlotOffset(j);
            }

            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "AnalyzeComposite End", "LseqPowerStepBebopHandler");
        }
        
        /// <summary>
        /// Analyses each slot twice, once per half: pass 0 starts at chip offset 0 and pass 1 at
        /// chip offset 1280, both using EvmLengthInChips.
        /// </summary>
        public void AnalyzeCompositeHalfslot(bool IsCaptureDataChanged)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "AnalyzeCompositeHalfslot Begin", "LseqPowerStepBebopHandler");

            int totalNumSlots = (int)m_Variables["totalNumSlots"].Value;
            
            if (IsCaptureDataChanged)
            {
                SetInputData();
            }

            {
                int evmOffsetInChips;
                int numEvmSlotIndexMax;
                // Every slot of the first half runs before any slot of the second half, and the
                // engine is re-initialised with the new EVM window between the two passes.
                for (int halfSlotIndex = 0; halfSlotIndex < 2; halfSlotIndex++)
                {
                    if (halfSlotIndex == 0)
                    {
                        evmOffsetInChips = 0;
                    }
                    else
                    {
                        evmOffsetInChips = 1280;
                    }
                    m_noError = BebopInterface.setParameterData("evmOffsetInChips", evmOffsetInChips);
                    m_noError = BebopInterface.setParameterData("evmLengthInChips", EvmLengthInChips);
                    BebopInterface.init();
                    for (int j = 0; j < totalNumSlots; j++)
                    {
                        // Only the very first run synchronises, so the second pass runs without a
                        // new synchronisation.
                        if (halfSlotIndex == 0 && j == 0)
                        {
                            m_noError = BebopInterface.setInputData("skipSynchronization", false);
                        }
                        else
                        {
                            m_noError = BebopInterface.setInputData("skipSynchronization", true);
                        }

                        m_noError = BebopInterface.setInputData("evmSlotIndex", j);

                        BebopInterface.go();

                        // Interleaves results by half: slot j, half h goes to index 2j + h. For
                        // example, the second half of slot 3 is index 7, and with 60 slots the
                        // indices reach 119, so the slot capacity must be at least twice
                        // TotalNumSlots.
                        numEvmSlotIndexMax = j * 2 + halfSlotIndex;

                        m_errorCompositeAnalysisInSlot[numEvmSlotIndexMax] = BebopInterface.reportError();

                        m_noError = BebopInterface.getOutputData((System.Collections.Hashtable)m_outputDataSlot[numEvmSlotIndexMax], false);

                        // only retrieve capture by capture traces after a new capture is performed
                        if (halfSlotIndex == 0 && j == 0)
                        {
                            // Capture-wide traces are read once, from index 0, because only that
                            // table holds descrambledChipV.
                            RestoreTracesCaptureThrough((System.Collections.Hashtable)m_outputDataSlot[numEvmSlotIndexMax]);
                        }
                        RestoreTracesBySlotIndex(numEvmSlotIndexMax, (System.Collections.Hashtable)m_outputDataSlot[numEvmSlotIndexMax]);

                        // Top-level results are overwritten at each step, ending with the second
                        // half of the last slot.
                        TakeTracesBySlotOffset(numEvmSlotIndexMax);
                    }
                }
            }
            // The EVM window parameters were changed directly on the engine, so the next
            // measurement must re-send the full parameter set.
            m_applyCompositeAnalysisNeeded = true;
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "AnalyzeComposite End", "LseqPowerStepBebopHandler");
        }
        
        public void SetupTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "LseqPowerStepBebopHandler");
        }


        /// <summary>
        /// Reads only descrambledChipV, so the table passed in must hold that key; only the slot 0
        /// table does.
        /// </summary>
        private void RestoreTracesCaptureThrough(System.Collections.Hashtable bebopResults)
        {
            m_Variables["descrambledChipV"].Value = ((ManagedVector)bebopResults["descrambledChipV"]).Data;
        }
        /// <summary>
        /// Reads chipPvTV and the detected signature from a result table into the top-level
        /// variables. The entries must be a ManagedVector whose data is a float[], and an int.
        /// </summary>
        private void RestoreTracesCaptureThroughG3G(System.Collections.Hashtable bebopResults)
        {
            m_Variables["chipPvTV"].Value = (float[])((ManagedVector)bebopResults["chipPvTV"]).Data;
            m_Variables["detectedPreambleSignature"].Value = (int)bebopResults["detectedPreambleSignature"];
        }

        /// <summary>
        /// Copies each scalar, plus the phase-error data, from the engine's output table into the
        /// slot's trace set by key; descrambledChipV is not touched here.
        /// </summary>
        private void RestoreTracesBySlotIndex(int slotIndex, System.Collections.Hashtable bebopResults)
        {
            Variables slotVariables = m_TracesSlot[slotIndex] as Variables;

            slotVariables["detectedPreambleSignature"].Value = bebopResults["detectedPreambleSignature"];
            slotVariables["firstPcgIndex"].Value = bebopResults["firstPcgIndex"];
            slotVariables["numActiveChannels"].Value = bebopResults["numActiveChannels"];
            slotVariables["syncFrequencyErrorInHz"].Value = bebopResults["syncFrequencyErrorInHz"];
            slotVariables["syncSlotFormatUsed"].Value = bebopResults["syncSlotFormatUsed"];

            slotVariables["globalPhaseErrorV"].Value = ((ManagedVector)bebopResults["globalPhaseErrorV"]).Data;
            slotVariables["globalPhaseOffsetInDegs"].Value = bebopResults["globalPhaseOffsetInDegs"];
            slotVariables["globalRmsEVM"].Value = bebopResults["globalRmsEVM"];
            slotVariables["globalRmsFrequencyError"].Value = bebopResults["globalRmsFrequencyError"];
            slotVariables["globalRmsPhaseError"].Value = bebopResults["globalRmsPhaseError"];
            slotVariables["globalRmsMagnitudeError"].Value = bebopResults["globalRmsMagnitudeError"];
            slotVariables["globalIQOffset"].Value = bebopResults["globalIQOffset"];

            m_TracesSlot[slotIndex] = slotVariables;
        }

        private void TakeTracesBySlotOffset(int slotOffset)
        {
            // Copies every key of the slot's trace set except descrambledChipV into the top-level
            // variables, replacing the previous slot's values.
            Variables slotTraceVariable = m_TracesSlot[slotOffset] as Variables;
            
            foreach (string name in slotTraceVariable.Keys)
            {
                if (IsSlotTrace(name))
                {
                    m_Variables[name].Value = slotTraceVariable[name].Value;
                }
            }
        }

        private bool IsSlotTrace(string traceName)
        {
            // descrambledChipV is capture-wide and set only from index 0 by
            // RestoreTracesCaptureThrough, so it is excluded from per-slot copying; every other
            // name counts as a slot trace.
            if (traceName == "descrambledChipV")
            {
                return false;
            }
            return true;//else
        }


    } // LseqPowerStepBebopHandler
}
