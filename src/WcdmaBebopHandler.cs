/*
 * Drives WCDMA demodulation measurements through a Bebop measurement interface. User settings and
 * published results live in m_Variables under the keys in NameStrings. Each Apply method fetches
 * the current measurement's parameter table, overwrites it from m_Variables according to
 * RadioLink, and calls setParameterData and then init. Each analysis method loads the interleaved
 * I/Q capture, runs initFPU and go, and copies the returned output tables back into m_Variables.
 * Output tables bind ManagedVectors to ArraySegmentEx buffers reserved in OnAllocateArraySegments,
 * and the composite run keeps one table per slot, with index 0 covering the whole capture. Each
 * task calls SetAnalysisMode before its Apply method; without sync mode the tasks run on an
 * EngineThread that Execute(command) signals, and AbortTask raises m_aborted.
 */
using System;
//----------------------------------------
// DO NOT REMOVE THIS LINE, CHANGE 'Namespace' value ONLY
namespace Agilent.SA.MAC {
    using System.Collections;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using Bebop;
    using Agilent.Common.MemoryManager;
    using Agilent.SA.Dsp;
    using Agilent.SA.GpsaTypes;
    using Agilent.SAPhysics.Interfaces;
    using Agilent.SA.InstInterfaces;
    using Agilent.SA.Physics;
    using Agilent.SA.Instrument.Shared;
    using System.Diagnostics;
    using Agilent.SA.Types;
    //----------------------------------------

    /// <summary>
    /// This class handles the current user's guidelines of HostMac pattern.
    /// </summary>
    public class WcdmaBebopHandler : BebopHandlerBase {

        /// <summary>
        /// Keys shared by m_Variables and the Bebop parameter and output tables.
        /// TakeTracesBySlotOffset writes every key of a slot table straight into m_Variables[key],
        /// so each key that ConstructOutputDataSlot adds must also be registered in
        /// ConstructVariables under exactly the same spelling and case.
        /// </summary>
        public class NameStrings {
            public const string Parameters = "Parameters";
            public const string Traces = "Traces";
            public const string Data = "Data";
            public const string AcquisitionPoints = "AcquisitionPoints";
            public const string TestModelId = "TestModelId";
            /// <summary>
            /// The key starts with "3gpp" because it is the same literal that
            /// ApplyCompositeAnalysis and the other Apply methods write into the parameter tables,
            /// so the variable name and the Bebop parameter name stay identical.
            /// </summary>
            public const string DownlinkPrimaryScramblingCodeNumber = "3gppDownlinkPrimaryScramblingCodeNumber";
            public const string UplinkLongScramblingCodeNumber = "3gppUplinkLongScramblingCodeNumber";
            /// <summary>
            /// The Apply methods forward this flag only on the downlink path of the composite and
            /// capture-through setups; the channel and SyncEVM setups do not send it.
            /// </summary>
            public const string ScramblerAutoDetectionFlag = "scramblerAutoDetectionFlag";
            public const string HSDPAConstellationVersion = "HSDPAConstellationVersion";
            public const string IorQBurst = "IorQBurst";
            public const string ActiveFlagUserEntryV = "activeFlagUserEntryV";
            public const string ActiveIDMode = "activeIDMode";
            public const string ActiveIDPowerThresholdInDB = "activeIDPowerThresholdInDB";
            public const string Alpha = "alpha";
            public const string SkipRxFilter = "skipRxFilter";
            public const string AnalysisMode = "analysisMode";
            public const string CalculateEVMWithoutHeadAndTail = "calculateEVMWithoutHeadAndTail";
            public const string ChannelAnalysisPhaseOffset = "channelAnalysisPhaseOffset"; // Added for WCDMA BOP ILP
            public const string CodeLevelForPkCDE = "codeLevelForPkCDE";
            public const string CodeWordLength = "codeWordLength";
            public const string CompensateIQImpairments = "compensateIQImpairments";
            public const string DemodAnalysisCodeIndex = "demodAnalysisCodeIndex";
            public const string DemodAnalysisCodeLevel = "demodAnalysisCodeLevel";
            public const string DemodAnalysisIQPart = "demodAnalysisIQPart";
            public const string DemodAnalysisPCGInterval = "demodAnalysisPCGInterval";
            public const string DemodAnalysisPCGOffset = "demodAnalysisPCGOffset";
            public const string DerivedSpecFlag = "derivedSpecFlag"; // Added for WCDMA BOP ILP
            public const string DesiredSlotIndex = "desiredSlotIndex";
            public const string DisableFrequencyCompensation = "disableFrequencyCompensation";
            public const string DisablePhaseCompensation = "disablePhaseCompensation";
            public const string DoPreFrequencyEstimationFlag = "doPreFrequencyEstimationFlag";
            public const string DisableSlotBySlotFreqCompen = "disableSlotBySlotFreqCompen"; // Added for WCDMA BOP ILP
            public const string EnableDemodOnlyMode = "enableDemodOnlyMode";
            public const string EnableHSDPAFeatures = "enableHSDPAFeatures";
            public const string EnableEHSPAFeatures = "enableEHSPAFeatures";
            public const string EnableMultiChannelTimingCompensation = "enableMultiChannelTimingCompensation";
            public const string EstimateIQImpairments = "estimateIQImpairments";
            public const string EvmIncludingIQOffset = "evmIncludingIQOffset";
            public const string HSDPCCHBurst = "HSDPCCHBurst";
            public const string IqVectorRatio = "iqVectorRatio";
            public const string LeastSignificantBitFirst = "leastSignificantBitFirst"; // Added for WCDMA BOP ILP
            public const string MAryModemPhaseOffset = "mAryModemPhaseOffset"; // Added for WCDMA BOP ILP
            public const string MaximumCodeLevel = "maximumCodeLevel";
            public const string MinimumCodeLevelDownlink = "minimumCodeLevelDownlink";
            public const string MinimumCodeLevelUplink = "minimumCodeLevelUplink";
            public const string ModFormatIDMode = "modFormatIDMode";
            public const string ModFormatUserEntryV = "modFormatUserEntryV";
            public const string ModFormatIDModeChannel = "modFormatIDModeChannel";
            /// <summary>
            /// Unlike most keys this one is never sent to Bebop under its own name;
            /// ApplyChannelAnalysis and ApplyCaptureThroughAnalysis place its enum value into a
            /// single slot of a 1020-entry mod format vector.
            /// </summary>
            public const string ModFormatUserEntryValue = "ModFormatUserEntryValue";
            public const string MultiCarrierFilter = "multiCarrierFilter";
            public const string PnOffset = "pnOffset";
            public const string PowerBurst = "powerBurst";
            public const string PreambleSignature = "preambleSignature";
            public const string SamplingFrequency = "samplingFrequency";
            public const string SignalChipRate = "signalChipRate";
            public const string SpectralInversion = "spectralInversion";
            public const string StateCodeWordBitV = "stateCodeWordBitV";
            /// <summary>
            /// Holds the code word length that goes with the bit vector stored under
            /// StateCodeWordBitV; the two are registered as a pair.
            /// </summary>
            public const string StateCodeWordBitVCwl = "stateCodeWordBitVCwl";
            public const string SuppressSCHFlag = "suppressSCHFlag";
            public const string SymbolBasedSyncCodeIndex = "symbolBasedSyncCodeIndex";
            public const string SymbolBasedSyncCodeLevel = "symbolBasedSyncCodeLevel";
            /// <summary>
            /// No variable is registered under this key; the Apply methods write the
            /// "syncModeSelection" parameter from the Downlink or Uplink variant below, depending
            /// on RadioLink.
            /// </summary>
            public const string SyncModeSelection = "syncModeSelection";
            public const string SyncModeSelectionDownlink = "syncModeSelectionDownlink";
            public const string SyncModeSelectionUplink = "syncModeSelectionUplink";
            public const string SyncSlotFormat = "syncSlotFormat";
            public const string SyncWithInvertedSCH = "syncWithInvertedSCH";
            public const string TDPCHDetectionMode = "tDPCHDetectionMode";
            public const string TDPCHUserEntryValue = "tDPCHUserEntryValue";
            public const string TotalNumSlots = "totalNumSlots";
            public const string TxDiversityMode = "txDiversityMode";
            public const string UseClientCodeWords = "useClientCodeWords"; // Added for WCDMA BOP ILP
            public const string UseMultiChannelEstimator = "useMultiChannelEstimator";
            public const string SCCPCHCodeLevel = "SCCPCHCodeLevel";
            public const string SCCPCHCodeIndex = "SCCPCHCodeIndex";
            /// <summary>
            /// ApplyCompositeAnalysis forwards this value only for a downlink capture using CPICH
            /// or CPICH2 sync flow; every other setup path writes a fixed 1 instead.
            /// </summary>
            public const string SyncConfig = "syncConfig";
            /// <summary>
            /// Registered for the UI, but the Apply methods in this class write a fixed 4 to
            /// "adaptiveSyncConfig" instead of reading this variable.
            /// </summary>
            public const string AdaptiveSyncConfig = "adaptiveSyncConfig";
            public const string FineTimingFlag = "fineTimingFlag";
            public const string DisableTimingCompensation = "disableTimingCompensation";

            /// <summary>
            /// Keys from here on name results. They match the keys that ConstructOutputDataSlot,
            /// ConstructOutputDataCau and ConstructOutputDataCdm put into the output tables, which
            /// is how results move from those tables into m_Variables.
            /// </summary>
            public const string ActiveChannelListV = "activeChannelListV";
            public const string ActiveChannelTauV = "activeChannelTauV";
            public const string ActiveChannelThetaV = "activeChannelThetaV";
            public const string BurstedChannelFlag = "burstedChannelFlag";
            public const string BurstedChannelFlagI = "burstedChannelFlagI";
            public const string BurstedChannelFlagQ = "burstedChannelFlagQ";
            /// <summary>
            /// ChannelAnalysis and CaptureThroughAnalysis fill this from the Data of a
            /// ManagedBitVector and fill the Cwl key below from the same object's CodeWordLength.
            /// </summary>
            public const string ChannelAnalysisDemodulatedSymbolBV = "channelAnalysisDemodulatedSymbolBV";
            public const string ChannelAnalysisDemodulatedSymbolBVCwl = "channelAnalysisDemodulatedSymbolBVCwl";
            public const string ChannelAnalysisDespreadSymbolPowerV = "channelAnalysisDespreadSymbolPowerV";
            public const string ChannelAnalysisDespreadSymbolV = "channelAnalysisDespreadSymbolV";
            public const string ChannelAnalysisModFormat = "channelAnalysisModFormat";
            public const string DescrambledChipV = "descrambledChipV";
            public const string DetectedPreambleSignature = "detectedPreambleSignature";
            public const string FirstPcgIndex = "firstPcgIndex";
            public const string GlobalDecisionPointV = "globalDecisionPointV";
            public const string GlobalEVMPointsPerDecision = "globalEVMPointsPerDecision";
            public const string GlobalEVMV = "globalEVMV";
            public const string GlobalErrorV = "globalErrorV";
            public const string GlobalGainImbalance = "globalGainImbalance";
            public const string GlobalIQOffset = "globalIQOffset";
            public const string GlobalMagnitudeErrorV = "globalMagnitudeErrorV";
            public const string GlobalPeakEVM = "globalPeakEVM";
            public const string GlobalPeakEVMIndex = "globalPeakEVMIndex";
            public const string GlobalPeakMagErrorIndex = "globalPeakMagErrorIndex";
            public const string GlobalPeakMagnitudeError = "globalPeakMagnitudeError";
            public const string GlobalPeakPhaseError = "globalPeakPhaseError";
            public const string GlobalPeakPhaseErrorIndex = "globalPeakPhaseErrorIndex";
            public const string GlobalPhaseErrorV = "globalPhaseErrorV";
            public const string GlobalPhaseOffsetInDegs = "globalPhaseOffsetInDegs";
            public const string GlobalQuadratureError = "globalQuadratureError";
            public const string GlobalReferenceV = "globalReferenceV";
            public const string GlobalRho = "globalRho";
            public const string GlobalRmsEVM = "globalRmsEVM";
            public const string GlobalRmsFrequencyError = "globalRmsFrequencyError";
            public const string GlobalRmsMagnitudeError = "globalRmsMagnitudeError";
            public const string GlobalRmsPhaseError = "globalRmsPhaseError";
            public const string ModFormatListV = "modFormatListV";
            public const string NormalizedCDEV = "normalizedCDEV";
            public const string NormalizedCDPV = "normalizedCDPV";
            public const string RelativeCDEV = "relativeCDEV";
            /// <summary>
            /// Normalized sync channel powers come only from the downlink branch of
            /// CaptureThroughAnalysis or from a slot table copied by TakeTracesBySlotOffset.
            /// </summary>
            public const string NormalizedPSCHPowerInDB = "normalizedPSCHPowerInDB";
            public const string NormalizedSSCHPowerInDB = "normalizedSSCHPowerInDB";
            public const string NumActiveChannels = "numActiveChannels";
            public const string PeakActiveCdeCodeIndex = "peakActiveCdeCodeIndex";
            public const string PeakActiveCdeCodeLevel = "peakActiveCdeCodeLevel";
            public const string PeakActiveCdeIQPart = "peakActiveCdeIQPart";
            public const string PeakActiveCdeValue = "peakActiveCdeValue";
            public const string PeakCdeCodeIndex = "peakCdeCodeIndex";
            public const string PeakCdeCodeLevel = "peakCdeCodeLevel";
            public const string PeakCdeIQPart = "peakCdeIQPart";
            public const string PeakCdeValue = "peakCdeValue";
            public const string PschIsInverted = "pschIsInverted";
            public const string ScrambledChipV = "scrambledChipV";
            public const string SschIsInverted = "sschIsInverted";
            public const string SyncSlotFormatUsed = "syncSlotFormatUsed";
            public const string SymbolDecisionPointV = "symbolDecisionPointV";
            public const string SymbolEVMV = "symbolEVMV";
            public const string SymbolErrorV = "symbolErrorV";
            public const string SymbolMagnitudeErrorV = "symbolMagnitudeErrorV";
            public const string SymbolPeakEVM = "symbolPeakEVM";
            public const string SymbolPeakEVMIndex = "symbolPeakEVMIndex";
            public const string SymbolPeakMagErrorIndex = "symbolPeakMagErrorIndex";
            public const string SymbolPeakMagnitudeError = "symbolPeakMagnitudeError";
            public const string SymbolPeakPhaseError = "symbolPeakPhaseError";
            public const string SymbolPeakPhaseErrorIndex = "symbolPeakPhaseErrorIndex";
            public const string SymbolPhaseErrorV = "symbolPhaseErrorV";
            public const string SymbolPowerOnOffBV = "symbolPowerOnOffBV";
            public const string SymbolPowerOnOffBVCwl = "symbolPowerOnOffBVCwl";
            public const string SymbolReferenceV = "symbolReferenceV";
            public const string SymbolRho = "symbolRho";
            public const string SymbolRmsEVM = "symbolRmsEVM";
            public const string SymbolRmsMagnitudeError = "symbolRmsMagnitudeError";
            public const string SymbolRmsPhaseError = "symbolRmsPhaseError";
            /// <summary>
            /// Filled by CaptureThroughAnalysis from the CDM output table and by
            /// TakeTracesBySlotOffset from the selected slot table.
            /// </summary>
            public const string SyncFrequencyErrorInHz = "syncFrequencyErrorInHz";
            public const string TDPCHConfidenceLevelInPercent = "tDPCHConfidenceLevelInPercent";
            public const string TDPCHNumPilotBits = "tDPCHNumPilotBits";
            public const string TDPCHStatus = "tDPCHStatus";
            public const string TDPCHValue = "tDPCHValue";
            public const string TimeOffset = "timeOffset";
            /// <summary>
            /// Both power results get ImpedanceCompensationInDBm added after they are copied, in
            /// CaptureThroughAnalysis and in TakeTracesBySlotOffset.
            /// </summary>
            public const string TotalPowerFullLengthInDBm = "totalPowerFullLengthInDBm";
            public const string TotalPowerInThisSlotInDBm = "totalPowerInThisSlotInDBm";
            public const string UnnormalizedCDEV = "unnormalizedCDEV";
            public const string UnnormalizedCDPV = "unnormalizedCDPV";
            /// <summary>
            /// The unnormalized PSCH and SSCH powers are compensated by ImpedanceCompensationInDBm
            /// only on the downlink path.
            /// </summary>
            public const string UnnormalizedPSCHPowerInDBm = "unnormalizedPSCHPowerInDBm";
            public const string UnnormalizedSSCHPowerInDBm = "unnormalizedSSCHPowerInDBm";
            /// <summary>
            /// Added to every slot table and to the SyncEVM table by the Construct methods, so it
            /// must exist in m_Variables for TakeTracesBySlotOffset.
            /// </summary>
            public const string SyncConfigUsed = "syncConfigUsed";
            public const string IOffset = "IOffset";
            public const string QOffset = "QOffset";
            /// <summary>
            /// The string differs from the constant's name because it must equal the key
            /// "3gppDownlinkPrimaryScramblingCodeNoDetected" that ConstructOutputDataSlot adds and
            /// CaptureThroughAnalysis reads.
            /// </summary>
            public const string DownlinkScramblingCodeDetected = "3gppDownlinkPrimaryScramblingCodeNoDetected";
            public const string TracesSlot = "Bebop Result Traces by Slot";

            /// <summary>
            /// Currently, not all Bebop DSP Managers detects the sampling frequency of input data.
            /// Therefore, user should set correct sampling frequency if automatic detection is not supported.
            /// Sampling frequency will be used for both masurement clock domain and span clock domain
            /// after decimation by FIR filter (128 taps) in DSP
            /// </summary>
            public const string HwMinimumRecordLengthInSamples = "hwMinimumRecordLengthInSamples";
        }

        #region Internal Status variables
        /// <summary>
        /// The two slot limits share one factor with the symbol limits below: 45 × 1536 = 69120 for
        /// full mode and 240 × 1536 = 368640 for long mode.
        /// </summary>
        private const int NUM_OF_MAX_SLOTS_FULL_MODE = 45;// Maximum number of slots for full mode
        private const int NUM_OF_MAX_SLOTS_LONG_MODE = 240;// Maximum number of slots for long mode
        private const int MAX_SYMBOL_POINTS_SLOT = 1280;
        private const int MAX_SYMBOL_POINTS_FULL_MODE = 69120;
        /// <summary>
        /// OnAllocateArraySegments reserves the long-mode sizes, so every symbol buffer can hold
        /// the largest capture without growing.
        /// </summary>
        private const int MAX_SYMBOL_POINTS_LONG_MODE = 368640;
        private const int MAX_CHIP_POINTS_SLOT = 46080;
        private const int MAX_CHIP_POINTS_FRAME = 46080;
        /// <summary>
        /// MAX_CHIP_POINTS_LONG_MODE is twice MAX_SYMBOL_POINTS_LONG_MODE (2 × 368640 = 737280);
        /// the decision-point, reference, error and despread buffers are reserved at this larger
        /// size.
        /// </summary>
        private const int MAX_CHIP_POINTS_LONG_MODE = 737280;
        // constants
        
        protected bool m_isSyncMode;
        /// <summary>
        /// The Enabled setter holds this lock while calling PrepareResources or ReleaseResources,
        /// so two threads toggling Enabled cannot interleave the two.
        /// </summary>
        protected object m_lock = new object(); // this object is used for locking

        /// <summary>
        /// Created only when the handler is not in sync mode; it stays null otherwise, and
        /// Execute() and AbortTask test m_isSyncMode before touching it.
        /// </summary>
        protected EngineThread m_thread;
        //-----------------------
        // Results
        protected int[] m_errorCompositeAnalysisInSlot;
        /// <summary>
        /// Each holds the value of BebopInterface.reportError() from the last run of the matching
        /// analysis.
        /// </summary>
        protected int m_errorChannelAnalysis;
        protected int m_errorIFSpanAnalysis;
        protected int m_errorCaptureThroughAnalysis;
        //-----------------------
        //----------------------
        // Input data
        protected Hashtable m_inputData = new Hashtable();
        /// <summary>
        /// Parameter tables, one per measurement. Each Apply method refills its table through
        /// getParameterData and then overwrites the entries it controls before handing it back with
        /// setParameterData.
        /// </summary>
        protected Hashtable m_parameterDataCde = new Hashtable();
        protected Hashtable m_parameterDataIFS = new Hashtable();
        protected Hashtable m_parameterDataCau = new Hashtable();
        protected Hashtable m_parameterDataCdm = new Hashtable();

        /// <summary>
        /// Maps an int slot index (0 to m_maxTotalNumSlots) to that slot's output Hashtable; index
        /// 0 is the global slot that spans the capture.
        /// </summary>
        protected Hashtable m_outputDataSlot = new Hashtable();
        /// <summary>
        /// Output tables for channel analysis, capture-through analysis and IF span. The CAU and
        /// CDM tables bind their symbol vectors to the same preallocated buffers, so running one
        /// analysis overwrites the vectors published by the other.
        /// </summary>
        protected Hashtable m_outputDataCau = new Hashtable();
        protected Hashtable m_outputDataCdm = new Hashtable();
        protected Hashtable m_outputDataIFS = new Hashtable();
        protected Hashtable m_parameterDataSyncEVM = new Hashtable();
        protected Hashtable m_outputDataSyncEVM = new Hashtable();
        /// <summary>
        /// Refilled by getHWSetupData at the start of every Apply method and, for some of them,
        /// again after init.
        /// </summary>
        protected Hashtable m_hwSetupData = new Hashtable();
        /// <summary>
        /// Compared against "WCDMADownlink" in every branch; any other value, not only
        /// "WCDMAUplink", takes the uplink branches, while the code-level clamp in the channel and
        /// capture-through setups runs only for the exact string "WCDMAUplink".
        /// </summary>
        protected string m_radioLink;
        /// <summary>
        /// Sizes the per-slot buffers, the slot tables and the per-slot error array; all of them
        /// hold m_maxTotalNumSlots + 1 entries.
        /// </summary>
        protected int m_maxTotalNumSlots;
        /// <summary>
        /// Overwritten by each interface call in turn, so it reflects only the most recent call of
        /// a sequence.
        /// </summary>
        protected bool m_noError;
        /// <summary>
        /// Reused for every input load; its Data points at the Data variable, and its Length counts
        /// floats, twice the acquisition points.
        /// </summary>
        protected ManagedVector m_inputDataVector = new ManagedVector();

        // These arrays are preallocated to avoid unnecessary memory allocation -- since I/Q interleaved in capture length:
        protected ArraySegmentEx<float> m_symbolEVMV = new ArraySegmentEx<float>(); //height changed to 2 times the size due to I/Q interleaved
        protected ArraySegmentEx<float> m_symbolMagnitudeErrorV = new ArraySegmentEx<float>();
        protected ArraySegmentEx<float> m_symbolPhaseErrorV = new ArraySegmentEx<float>();
        protected ArraySegmentEx<float> m_symbolDecisionPointV = new ArraySegmentEx<float>(); //height changed to 2 times the size due to I/Q interleaved
        protected ArraySegmentEx<float> m_symbolReferenceV = new ArraySegmentEx<float>(); //height changed to 2 times the size due to I/Q interleaved
        protected ArraySegmentEx<float> m_symbolErrorV = new ArraySegmentEx<float>();
        protected ArraySegmentEx<float> m_channelAnalysisDespreadSymbolPowerV = new ArraySegmentEx<float>();
        protected ArraySegmentEx<float> m_channelAnalysisDespreadSymbolV = new ArraySegmentEx<float>();
        /// <summary>
        /// Shared by the CDM output table and by the slot-0 table, which is the only slot table
        /// that carries a capture-length descrambled chip trace.
        /// </summary>
        protected ArraySegmentEx<float> m_descrambledChipV = new ArraySegmentEx<float>();

        /// <summary>
        /// SyncEVM buffers, reserved at 12288 floats each and bound to the SyncEVM output table.
        /// </summary>
        protected ArraySegmentEx<float> m_syncEvmGlobalEVMV = new ArraySegmentEx<float>();
        protected ArraySegmentEx<float> m_syncEvmGlobalMagnitudeErrorV = new ArraySegmentEx<float>();
        protected ArraySegmentEx<float> m_syncEvmGlobalPhaseErrorV = new ArraySegmentEx<float>();
        protected ArraySegmentEx<float> m_syncEvmGlobalDecisionPointV = new ArraySegmentEx<float>();
        protected ArraySegmentEx<float> m_syncEvmGlobalErrorV = new ArraySegmentEx<float>();
        protected ArraySegmentEx<float> m_syncEvmGlobalReferenceV = new ArraySegmentEx<float>();

        /// <summary>
        /// Set once the per-slot arrays below have been created, so later calls to
        /// OnAllocateArraySegments reuse the same ArraySegmentEx objects that the slot tables'
        /// ManagedVectors already reference.
        /// </summary>
        protected bool IsArraysOfArraySegmentsCreated;
        /// <summary>
        /// One buffer per slot index; ConstructOutputDataSlot reads entry slotIndex, so each array
        /// needs at least m_maxTotalNumSlots + 1 entries before AddElementsOutputData runs.
        /// </summary>
        protected ArraySegmentEx<float>[] m_globalEVMV;
        protected ArraySegmentEx<float>[] m_globalMagnitudeErrorV;
        protected ArraySegmentEx<float>[] m_globalPhaseErrorV;
        protected ArraySegmentEx<float>[] m_globalDecisionPointV;
        protected ArraySegmentEx<float>[] m_globalErrorV;
        protected ArraySegmentEx<float>[] m_globalReferenceV;
        protected ArraySegmentEx<float>[] m_normalizedCDPV;
        protected ArraySegmentEx<float>[] m_normalizedCDEV;
        protected ArraySegmentEx<float>[] m_relativeCDEV;
        protected ArraySegmentEx<float>[] m_unnormalizedCDPV;
        protected ArraySegmentEx<float>[] m_unnormalizedCDEV;

        /// <summary>
        /// Private 1020-entry copies handed to Bebop as the Data of parameter ManagedVectors;
        /// ReleaseResources drops them and the Apply methods obtain them again through
        /// Utilities.AllocateArray.
        /// </summary>
        private float[] m_activeFlagUserEntryVector;
        private float[] m_modFormatUserEntryVector;
        private float[] m_modFormatUserEntryVectorChannel;
        private float[] m_testModelEntryVector;
        protected int m_errorIqImpairEst;
        #endregion

        #region Constructors
        /// <summary>
        /// Sync mode runs work inline on the caller's thread; otherwise each task is registered on
        /// a named EngineThread and runs when its name is signalled.
        /// </summary>
        public WcdmaBebopHandler(bool isSync, IBebopServer bebopServer)
            : base(bebopServer) {

            m_isSyncMode = isSync;
            // Downlink is the default link until Initialize(string, int) replaces it with the
            // mediator name.
            m_radioLink = "WCDMADownlink";

            // The registered names are what Execute(string) builds by prefixing "Execute" to the
            // command, so a new task needs both an entry here and a matching command string.
            if (!isSync) {
                m_thread = new EngineThread(ToString());
                // "Execute" maps to ExecuteTask, which only writes trace lines.
                m_thread.AddMethod("Execute", new EngineThread.EventDelegate(ExecuteTask));
                m_thread.AddMethod("ExecuteCdpMeasure", new EngineThread.EventDelegate(ExecuteTaskCdpMeasure));
                m_thread.AddMethod("ExecuteCdpUpdate", new EngineThread.EventDelegate(ExecuteTaskCdpUpdate));
                m_thread.AddMethod("ExecuteChannelUpdate", new EngineThread.EventDelegate(ExecuteTaskChannelUpdate));
                m_thread.AddMethod("ExecuteChannelAndSlotOffsetUpdate", new EngineThread.EventDelegate(ExecuteTaskChannelAndSlotOffsetUpdate));
                m_thread.AddMethod("ExecuteSlotOffsetUpdate", new EngineThread.EventDelegate(ExecuteTaskSlotOffsetUpdate));
                m_thread.AddMethod("ExecuteDemodSymbol", new EngineThread.EventDelegate(ExecuteTaskDemodSymbol));
                m_thread.AddMethod("ExecuteDemodSymbolUpdate", new EngineThread.EventDelegate(ExecuteTaskDemodSymbolUpdate));
                m_thread.AddMethod("ExecuteCompositeAnalysis", new EngineThread.EventDelegate(ExecuteTaskCompositeAnalysis));
            }
        }
        #endregion

        #region Parameter Properties
        /// <summary>
        /// Set by Initialize(string, int) to the mediator name, so the same string both selects the
        /// Bebop mediator and picks the downlink or uplink branch in the Apply methods.
        /// </summary>
        [Category("Wcdma Demod Handler Parameters")]
        public string RadioLink {
            get { return m_radioLink; }
            set { m_radioLink = value; }
        }

        /// <summary>
        /// Interleaved I/Q samples. Analyses that reload input pass this buffer to Bebop with a
        /// Length of twice AcquisitionPoints.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public ArraySegmentEx<float> Data {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.Data].Value; }
            set { m_Variables[NameStrings.Data].Value = value; }
        }

        /// <summary>
        /// Count of complex samples in Data; for example 4096 points gives an input vector of 8192
        /// floats.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public int AcquisitionPoints {
            get { return (int)m_Variables[NameStrings.AcquisitionPoints].Value; }
            set { m_Variables[NameStrings.AcquisitionPoints].Value = value; }
        }

        /// <summary>
        /// Sent as "3gppDownlinkPrimaryScramblingCodeNumber" only when RadioLink is
        /// "WCDMADownlink".
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public int DownlinkPrimaryScramblingCodeNumber {
            get { return (int)m_Variables[NameStrings.DownlinkPrimaryScramblingCodeNumber].Value; }
            set { m_Variables[NameStrings.DownlinkPrimaryScramblingCodeNumber].Value = value; }
        }

        public bool ScramblerAutoDetectionFlag {
            get { return (bool)m_Variables[NameStrings.ScramblerAutoDetectionFlag].Value; }
            set { m_Variables[NameStrings.ScramblerAutoDetectionFlag].Value = value; }
        }

        /// <summary>
        /// Sent only on the uplink paths, and always by ApplySyncEVM regardless of RadioLink.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public int UplinkLongScramblingCodeNumber {
            get { return (int)m_Variables[NameStrings.UplinkLongScramblingCodeNumber].Value; }
            set { m_Variables[NameStrings.UplinkLongScramblingCodeNumber].Value = value; }
        }

        /// <summary>
        /// Of the setup methods shown, only ApplySyncEVM forwards this value.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public int HSDPAConstellationVersion {
            get { return (int)m_Variables[NameStrings.HSDPAConstellationVersion].Value; }
            set { m_Variables[NameStrings.HSDPAConstellationVersion].Value = value; }
        }

        /// <summary>
        /// Forwarded on the downlink path of the composite, channel and capture-through setups.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public int IorQBurst {
            get { return (int)m_Variables[NameStrings.IorQBurst].Value; }
            set { m_Variables[NameStrings.IorQBurst].Value = value; }
        }

        /// <summary>
        /// Used only when ActiveIDMode is USER_ENTRY and TestModelId is 0, and only if it holds at
        /// least 1020 entries; the first 1020 are copied.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public float[] ActiveFlagUserEntryV {
            get { return (float[])m_Variables[NameStrings.ActiveFlagUserEntryV].Value; }
            set { m_Variables[NameStrings.ActiveFlagUserEntryV].Value = value; }
        }

        /// <summary>
        /// The default is stored as an ActiveIDModeType enum, so this getter unboxes the enum as
        /// its underlying int.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public int ActiveIDMode {
            get { return (int)m_Variables[NameStrings.ActiveIDMode].Value; }
            set { m_Variables[NameStrings.ActiveIDMode].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public float ActiveIDPowerThresholdInDB {
            get { return (float)m_Variables[NameStrings.ActiveIDPowerThresholdInDB].Value; }
            set { m_Variables[NameStrings.ActiveIDPowerThresholdInDB].Value = value; }
        }

        /// <summary>
        /// Stored as float, so any value assigned through m_Variables must also be a float or this
        /// getter's cast fails.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public float Alpha {
            get { return (float)m_Variables[NameStrings.Alpha].Value; }
            set { m_Variables[NameStrings.Alpha].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public bool SkipRxFilter {
            get { return (bool)m_Variables[NameStrings.SkipRxFilter].Value; }
            set { m_Variables[NameStrings.SkipRxFilter].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public int AnalysisMode {
            get { return (int)m_Variables[NameStrings.AnalysisMode].Value; }
            set { m_Variables[NameStrings.AnalysisMode].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public bool CalculateEVMWithoutHeadAndTail {
            get { return (bool)m_Variables[NameStrings.CalculateEVMWithoutHeadAndTail].Value; }
            set { m_Variables[NameStrings.CalculateEVMWithoutHeadAndTail].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public float ChannelAnalysisPhaseOffset {
            get { return (float)m_Variables[NameStrings.ChannelAnalysisPhaseOffset].Value; }
            set { m_Variables[NameStrings.ChannelAnalysisPhaseOffset].Value = value; }
        }

        /// <summary>
        /// Defaults to 8 and is forwarded by the composite and SyncEVM setups.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public int CodeLevelForPkCDE {
            get { return (int)m_Variables[NameStrings.CodeLevelForPkCDE].Value; }
            set { m_Variables[NameStrings.CodeLevelForPkCDE].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public int CodeWordLength {
            get { return (int)m_Variables[NameStrings.CodeWordLength].Value; }
            set { m_Variables[NameStrings.CodeWordLength].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public bool CompensateIQImpairments {
            get { return (bool)m_Variables[NameStrings.CompensateIQImpairments].Value; }
            set { m_Variables[NameStrings.CompensateIQImpairments].Value = value; }
        }

        /// <summary>
        /// Registered under the literal "receiverMode", which has no NameStrings constant; only
        /// ApplyCompositeAnalysis forwards it.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public bool ReceiverMode {
            get { return (bool)m_Variables["receiverMode"].Value; }
            set { m_Variables["receiverMode"].Value = value; }
        }

        /// <summary>
        /// For a "WCDMAUplink" link the channel and capture-through setups clamp this to at most
        /// 255 before sending it.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public int DemodAnalysisCodeIndex {
            get { return (int)m_Variables[NameStrings.DemodAnalysisCodeIndex].Value; }
            set { m_Variables[NameStrings.DemodAnalysisCodeIndex].Value = value; }
        }

        /// <summary>
        /// For a "WCDMAUplink" link the channel and capture-through setups clamp this to at most 8;
        /// the same value also picks the level offset for the user mod format entry.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public int DemodAnalysisCodeLevel {
            get { return (int)m_Variables[NameStrings.DemodAnalysisCodeLevel].Value; }
            set { m_Variables[NameStrings.DemodAnalysisCodeLevel].Value = value; }
        }

        /// <summary>
        /// Plain strings: "I_PART" and "Q_PART" map to BEBOP_I and BEBOP_Q, and any other value
        /// maps to BEBOP_IQ through ConvertToBebopIQPartString.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public string DemodAnalysisIQPart {
            get { return (string)m_Variables[NameStrings.DemodAnalysisIQPart].Value; }
            set { m_Variables[NameStrings.DemodAnalysisIQPart].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public int DemodAnalysisPCGInterval {
            get { return (int)m_Variables[NameStrings.DemodAnalysisPCGInterval].Value; }
            set { m_Variables[NameStrings.DemodAnalysisPCGInterval].Value = value; }
        }

        /// <summary>
        /// Besides being sent to Bebop, this value selects which slot table TakeTracesBySlotOffset
        /// publishes, so it must lie between 0 and m_maxTotalNumSlots.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public int DemodAnalysisPCGOffset {
            get { return (int)m_Variables[NameStrings.DemodAnalysisPCGOffset].Value; }
            set { m_Variables[NameStrings.DemodAnalysisPCGOffset].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public bool DerivedSpecFlag {
            get { return (bool)m_Variables[NameStrings.DerivedSpecFlag].Value; }
            set { m_Variables[NameStrings.DerivedSpecFlag].Value = value; }
        }

        /// <summary>
        /// Forwarded unchanged by the composite, SyncEVM and capture-through setups.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public int DesiredSlotIndex {
            get { return (int)m_Variables[NameStrings.DesiredSlotIndex].Value; }
            set { m_Variables[NameStrings.DesiredSlotIndex].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public bool DisableFrequencyCompensation {
            get { return (bool)m_Variables[NameStrings.DisableFrequencyCompensation].Value; }
            set { m_Variables[NameStrings.DisableFrequencyCompensation].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public bool DisablePhaseCompensation {
            get { return (bool)m_Variables[NameStrings.DisablePhaseCompensation].Value; }
            set { m_Variables[NameStrings.DisablePhaseCompensation].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public bool DisableSlotBySlotFreqCompen {
            get { return (bool)m_Variables[NameStrings.DisableSlotBySlotFreqCompen].Value; }
            set { m_Variables[NameStrings.DisableSlotBySlotFreqCompen].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public bool DoPreFrequencyEstimationFlag {
            get { return (bool)m_Variables[NameStrings.DoPreFrequencyEstimationFlag].Value; }
            set { m_Variables[NameStrings.DoPreFrequencyEstimationFlag].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public bool EnableDemodOnlyMode {
            get { return (bool)m_Variables[NameStrings.EnableDemodOnlyMode].Value; }
            set { m_Variables[NameStrings.EnableDemodOnlyMode].Value = value; }
        }

        /// <summary>
        /// Gates EnableEHSPAFeatures: every setup sends "enableEHSPAFeatures" as false whenever
        /// this flag is false.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public bool EnableHSDPAFeatures {
            get { return (bool)m_Variables[NameStrings.EnableHSDPAFeatures].Value; }
            set { m_Variables[NameStrings.EnableHSDPAFeatures].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public bool EnableEHSPAFeatures {
            get { return (bool)m_Variables[NameStrings.EnableEHSPAFeatures].Value; }
            set { m_Variables[NameStrings.EnableEHSPAFeatures].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public bool EnableMultiChannelTimingCompensation {
            get { return (bool)m_Variables[NameStrings.EnableMultiChannelTimingCompensation].Value; }
            set { m_Variables[NameStrings.EnableMultiChannelTimingCompensation].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public bool EstimateIQImpairments {
            get { return (bool)m_Variables[NameStrings.EstimateIQImpairments].Value; }
            set { m_Variables[NameStrings.EstimateIQImpairments].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public bool EvmIncludingIQOffset {
            get { return (bool)m_Variables[NameStrings.EvmIncludingIQOffset].Value; }
            set { m_Variables[NameStrings.EvmIncludingIQOffset].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public int HSDPCCHBurst {
            get { return (int)m_Variables[NameStrings.HSDPCCHBurst].Value; }
            set { m_Variables[NameStrings.HSDPCCHBurst].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public float IqVectorRatio {
            get { return (float)m_Variables[NameStrings.IqVectorRatio].Value; }
            set { m_Variables[NameStrings.IqVectorRatio].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public bool LeastSignificantBitFirst {
            get { return (bool)m_Variables[NameStrings.LeastSignificantBitFirst].Value; }
            set { m_Variables[NameStrings.LeastSignificantBitFirst].Value = value; }
        }

        /// <summary>
        /// Stored as a double, unlike the float phase offset above; only ApplySyncEVM forwards it.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public double MAryModemPhaseOffset {
            get { return (double)m_Variables[NameStrings.MAryModemPhaseOffset].Value; }
            set { m_Variables[NameStrings.MAryModemPhaseOffset].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public int MaximumCodeLevel {
            get { return (int)m_Variables[NameStrings.MaximumCodeLevel].Value; }
            set { m_Variables[NameStrings.MaximumCodeLevel].Value = value; }
        }

        /// <summary>
        /// The composite and capture-through setups pick the downlink or uplink minimum level by
        /// RadioLink; the channel setups also use it to place the user mod format entry.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public int MinimumCodeLevelDownlink {
            get { return (int)m_Variables[NameStrings.MinimumCodeLevelDownlink].Value; }
            set { m_Variables[NameStrings.MinimumCodeLevelDownlink].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public int MinimumCodeLevelUplink {
            get { return (int)m_Variables[NameStrings.MinimumCodeLevelUplink].Value; }
            set { m_Variables[NameStrings.MinimumCodeLevelUplink].Value = value; }
        }

        /// <summary>
        /// Read only when a 3GPP test model is selected: 9 forwards ModFormatUserEntryV as the mod
        /// format vector, and any other value is sent as 0.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public int ModFormatIDMode {
            get { return (int)m_Variables[NameStrings.ModFormatIDMode].Value; }
            set { m_Variables[NameStrings.ModFormatIDMode].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public float[] ModFormatUserEntryV {
            get { return (float[])m_Variables[NameStrings.ModFormatUserEntryV].Value; }
            set { m_Variables[NameStrings.ModFormatUserEntryV].Value = value; }
        }

        /// <summary>
        /// One enum value written into a single position of a 1020-entry vector when
        /// ModFormatIDModeChannel is 9; every other position stays 0.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public WcdmaDemodCommon.NextBopModFormatType ModFormatUserEntryValue {
            get { return (WcdmaDemodCommon.NextBopModFormatType)m_Variables[NameStrings.ModFormatUserEntryValue].Value; }
            set { m_Variables[NameStrings.ModFormatUserEntryValue].Value = value; }
        }

        /// <summary>
        /// Forwarded as "modFormatIDMode" by the channel and capture-through setups; the value 9
        /// also triggers building the user mod format vector.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public int ModFormatIDModeChannel {
            get { return (int)m_Variables[NameStrings.ModFormatIDModeChannel].Value; }
            set { m_Variables[NameStrings.ModFormatIDModeChannel].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public bool MultiCarrierFilter {
            get { return (bool)m_Variables[NameStrings.MultiCarrierFilter].Value; }
            set { m_Variables[NameStrings.MultiCarrierFilter].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public int PnOffset {
            get { return (int)m_Variables[NameStrings.PnOffset].Value; }
            set { m_Variables[NameStrings.PnOffset].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public int PowerBurst {
            get { return (int)m_Variables[NameStrings.PowerBurst].Value; }
            set { m_Variables[NameStrings.PowerBurst].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public int PreambleSignature {
            get { return (int)m_Variables[NameStrings.PreambleSignature].Value; }
            set { m_Variables[NameStrings.PreambleSignature].Value = value; }
        }

        /// <summary>
        /// Defaults to 7.5 MHz and is forwarded by the composite, SyncEVM and capture-through
        /// setups.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public double SamplingFrequency {
            get { return (double)m_Variables[NameStrings.SamplingFrequency].Value; }
            set { m_Variables[NameStrings.SamplingFrequency].Value = value; }
        }

        /// <summary>
        /// Defaults to 3.84e6, the WCDMA chip rate, and is stored as a float.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public float SignalChipRate {
            get { return (float)m_Variables[NameStrings.SignalChipRate].Value; }
            set { m_Variables[NameStrings.SignalChipRate].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public bool SpectralInversion {
            get { return (bool)m_Variables[NameStrings.SpectralInversion].Value; }
            set { m_Variables[NameStrings.SpectralInversion].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public bool[] StateCodeWordBitV {
            get { return (bool[])m_Variables[NameStrings.StateCodeWordBitV].Value; }
            set { m_Variables[NameStrings.StateCodeWordBitV].Value = value; }
        }

        /// <summary>
        /// Code word length paired with StateCodeWordBitV; it defaults to 2.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public int StateCodeWordBitVCwl {
            get { return (int)m_Variables[NameStrings.StateCodeWordBitVCwl].Value; }
            set { m_Variables[NameStrings.StateCodeWordBitVCwl].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public bool SuppressSCHFlag {
            get { return (bool)m_Variables[NameStrings.SuppressSCHFlag].Value; }
            set { m_Variables[NameStrings.SuppressSCHFlag].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public int SymbolBasedSyncCodeIndex {
            get { return (int)m_Variables[NameStrings.SymbolBasedSyncCodeIndex].Value; }
            set { m_Variables[NameStrings.SymbolBasedSyncCodeIndex].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public int SymbolBasedSyncCodeLevel {
            get { return (int)m_Variables[NameStrings.SymbolBasedSyncCodeLevel].Value; }
            set { m_Variables[NameStrings.SymbolBasedSyncCodeLevel].Value = value; }
        }

        /// <summary>
        /// Sent as "syncModeSelection" on downlink; the composite setup also compares it with
        /// CPICH_SYNCFLOW and CPICH2_SYNCFLOW to decide whether SyncConfig and FineTimingFlag are
        /// forwarded.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public int SyncModeSelectionDownlink {
            get { return (int)m_Variables[NameStrings.SyncModeSelectionDownlink].Value; }
            set { m_Variables[NameStrings.SyncModeSelectionDownlink].Value = value; }
        }

        /// <summary>
        /// Sent as "syncModeSelection" on uplink and always by ApplySyncEVM.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public int SyncModeSelectionUplink {
            get { return (int)m_Variables[NameStrings.SyncModeSelectionUplink].Value; }
            set { m_Variables[NameStrings.SyncModeSelectionUplink].Value = value; }
        }

        /// <summary>
        /// Kept as a string, "0" by default, and passed through unchanged on the uplink paths.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public string SyncSlotFormat {
            get { return (string)m_Variables[NameStrings.SyncSlotFormat].Value; }
            set { m_Variables[NameStrings.SyncSlotFormat].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public bool SyncWithInvertedSCH {
            get { return (bool)m_Variables[NameStrings.SyncWithInvertedSCH].Value; }
            set { m_Variables[NameStrings.SyncWithInvertedSCH].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public int TDPCHDetectionMode {
            get { return (int)m_Variables[NameStrings.TDPCHDetectionMode].Value; }
            set { m_Variables[NameStrings.TDPCHDetectionMode].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public int TDPCHUserEntryValue {
            get { return (int)m_Variables[NameStrings.TDPCHUserEntryValue].Value; }
            set { m_Variables[NameStrings.TDPCHUserEntryValue].Value = value; }
        }

        /// <summary>
        /// Slots beyond the global one. The setups send this value plus 1, and CompositeAnalysis
        /// runs slots 0 to this value inclusive, so it must not exceed m_maxTotalNumSlots; for
        /// example 16 gives 17 passes.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public int TotalNumSlots {
            get { return (int)m_Variables[NameStrings.TotalNumSlots].Value; }
            set { m_Variables[NameStrings.TotalNumSlots].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public int TxDiversityMode {
            get { return (int)m_Variables[NameStrings.TxDiversityMode].Value; }
            set { m_Variables[NameStrings.TxDiversityMode].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public bool UseClientCodeWords {
            get { return (bool)m_Variables[NameStrings.UseClientCodeWords].Value; }
            set { m_Variables[NameStrings.UseClientCodeWords].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public bool UseMultiChannelEstimator {
            get { return (bool)m_Variables[NameStrings.UseMultiChannelEstimator].Value; }
            set { m_Variables[NameStrings.UseMultiChannelEstimator].Value = value; }
        }

        /// <summary>
        /// Honoured only by ApplyCompositeAnalysis for downlink CPICH or CPICH2 sync flow; the
        /// other setups send a fixed 1.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public int SyncConfig {
            get { return (int)m_Variables[NameStrings.SyncConfig].Value; }
            set { m_Variables[NameStrings.SyncConfig].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public int AdaptiveSyncConfig {
            get { return (int)m_Variables[NameStrings.AdaptiveSyncConfig].Value; }
            set { m_Variables[NameStrings.AdaptiveSyncConfig].Value = value; }
        }

        /// <summary>
        /// The composite setup forwards this only under the same downlink sync modes as SyncConfig,
        /// while ApplySyncEVM forwards it unconditionally.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public bool FineTimingFlag {
            get { return (bool)m_Variables[NameStrings.FineTimingFlag].Value; }
            set { m_Variables[NameStrings.FineTimingFlag].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public bool DisableTimingCompensation {
            get { return (bool)m_Variables[NameStrings.DisableTimingCompensation].Value; }
            set { m_Variables[NameStrings.DisableTimingCompensation].Value = value; }
        }

        /// <summary>
        /// The SCCPCH code index and level are sent only on the downlink paths of the composite and
        /// capture-through setups.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public int SCCPCHCodeIndex {
            get { return (int)m_Variables[NameStrings.SCCPCHCodeIndex].Value; }
            set { m_Variables[NameStrings.SCCPCHCodeIndex].Value = value; }
        }

        [Category("WCDMA Demod Handler Parameters")]
        public int SCCPCHCodeLevel {
            get { return (int)m_Variables[NameStrings.SCCPCHCodeLevel].Value; }
            set { m_Variables[NameStrings.SCCPCHCodeLevel].Value = value; }
        }
        #endregion

        #region Result Properties
        /// <summary>
        /// Result properties read whatever the last analysis or TakeTracesBySlotOffset stored;
        /// until then they return the defaults from ConstructVariables or
        /// ResetTracesAndScalarResults.
        /// </summary>
        [Category("WCDMA Demod Handler Results")]
        public float[] ActiveChannelListV {
            get { return (float[])m_Variables[NameStrings.ActiveChannelListV].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public float[] ActiveChannelTauV {
            get { return (float[])m_Variables[NameStrings.ActiveChannelTauV].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public float[] ActiveChannelThetaV {
            get { return (float[])m_Variables[NameStrings.ActiveChannelThetaV].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public bool BurstedChannelFlag {
            get { return (bool)m_Variables[NameStrings.BurstedChannelFlag].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public bool BurstedChannelFlagI {
            get { return (bool)m_Variables[NameStrings.BurstedChannelFlagI].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public bool BurstedChannelFlagQ {
            get { return (bool)m_Variables[NameStrings.BurstedChannelFlagQ].Value; }
        }

        /// <summary>
        /// The Data of the returned ManagedBitVector; ChannelAnalysisDemodulatedSymbolBVCwl gives
        /// the matching code word length.
        /// </summary>
        [Category("WCDMA Demod Handler Results")]
        public bool[] ChannelAnalysisDemodulatedSymbolBV {
            get { return (bool[])m_Variables[NameStrings.ChannelAnalysisDemodulatedSymbolBV].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public int ChannelAnalysisDemodulatedSymbolBVCwl {
            get { return (int)m_Variables[NameStrings.ChannelAnalysisDemodulatedSymbolBVCwl].Value; }
        }

        /// <summary>
        /// Points into the CAU/CDM shared buffer after an analysis, so a later CAU or CDM run
        /// changes the contents seen through this property.
        /// </summary>
        [Category("WCDMA Demod Handler Results")]
        public ArraySegmentEx<float> ChannelAnalysisDespreadSymbolPowerV {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.ChannelAnalysisDespreadSymbolPowerV].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public ArraySegmentEx<float> ChannelAnalysisDespreadSymbolV {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.ChannelAnalysisDespreadSymbolV].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public int ChannelAnalysisModFormat {
            get { return (int)m_Variables[NameStrings.ChannelAnalysisModFormat].Value; }
        }

        /// <summary>
        /// After a composite run this is the slot-0 trace restored by RestoreTracesCaptureThrough;
        /// after a capture-through run it comes from the CDM table.
        /// </summary>
        [Category("WCDMA Demod Handler Results")]
        public ArraySegmentEx<float> DescrambledChipV {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.DescrambledChipV].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public int DetectedPreambleSignature {
            get { return (int)m_Variables[NameStrings.DetectedPreambleSignature].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public int FirstPcgIndex {
            get { return (int)m_Variables[NameStrings.FirstPcgIndex].Value; }
        }

        /// <summary>
        /// Per-slot global traces come from the slot table chosen by DemodAnalysisPCGOffset when
        /// TakeTracesBySlotOffset runs.
        /// </summary>
        [Category("WCDMA Demod Handler Results")]
        public ArraySegmentEx<float> GlobalDecisionPointV {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.GlobalDecisionPointV].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public int GlobalEVMPointsPerDecision {
            get { return (int)m_Variables[NameStrings.GlobalEVMPointsPerDecision].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public ArraySegmentEx<float> GlobalEVMV {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.GlobalEVMV].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public ArraySegmentEx<float> GlobalErrorV {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.GlobalErrorV].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public double GlobalGainImbalance {
            get { return (double)m_Variables[NameStrings.GlobalGainImbalance].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public double GlobalIQOffset {
            get { return (double)m_Variables[NameStrings.GlobalIQOffset].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public ArraySegmentEx<float> GlobalMagnitudeErrorV {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.GlobalMagnitudeErrorV].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public double GlobalPeakEVM {
            get { return (double)m_Variables[NameStrings.GlobalPeakEVM].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public int GlobalPeakEVMIndex {
            get { return (int)m_Variables[NameStrings.GlobalPeakEVMIndex].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public int GlobalPeakMagErrorIndex {
            get { return (int)m_Variables[NameStrings.GlobalPeakMagErrorIndex].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public double GlobalPeakMagnitudeError {
            get { return (double)m_Variables[NameStrings.GlobalPeakMagnitudeError].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public double GlobalPeakPhaseError {
            get { return (double)m_Variables[NameStrings.GlobalPeakPhaseError].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public int GlobalPeakPhaseErrorIndex {
            get { return (int)m_Variables[NameStrings.GlobalPeakPhaseErrorIndex].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public ArraySegmentEx<float> GlobalPhaseErrorV {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.GlobalPhaseErrorV].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public double GlobalPhaseOffsetInDegs {
            get { return (double)m_Variables[NameStrings.GlobalPhaseOffsetInDegs].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public double GlobalQuadratureError {
            get { return (double)m_Variables[NameStrings.GlobalQuadratureError].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public ArraySegmentEx<float> GlobalReferenceV {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.GlobalReferenceV].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public double GlobalRho {
            get { return (double)m_Variables[NameStrings.GlobalRho].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public double GlobalRmsEVM {
            get { return (double)m_Variables[NameStrings.GlobalRmsEVM].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public double GlobalRmsFrequencyError {
            get { return (double)m_Variables[NameStrings.GlobalRmsFrequencyError].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public double GlobalRmsMagnitudeError {
            get { return (double)m_Variables[NameStrings.GlobalRmsMagnitudeError].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public double GlobalRmsPhaseError {
            get { return (double)m_Variables[NameStrings.GlobalRmsPhaseError].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public float[] ModFormatListV {
            get { return (float[])m_Variables[NameStrings.ModFormatListV].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public ArraySegmentEx<float> NormalizedCDEV {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.NormalizedCDEV].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public ArraySegmentEx<float> NormalizedCDPV {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.NormalizedCDPV].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public ArraySegmentEx<float> RelativeCDEV {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.RelativeCDEV].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public float NormalizedPSCHPowerInDB {
            get { return (float)m_Variables[NameStrings.NormalizedPSCHPowerInDB].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public float NormalizedSSCHPowerInDB {
            get { return (float)m_Variables[NameStrings.NormalizedSSCHPowerInDB].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public int NumActiveChannels {
            get { return (int)m_Variables[NameStrings.NumActiveChannels].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public int PeakActiveCdeCodeIndex {
            get { return (int)m_Variables[NameStrings.PeakActiveCdeCodeIndex].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public int PeakActiveCdeCodeLevel {
            get { return (int)m_Variables[NameStrings.PeakActiveCdeCodeLevel].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public int PeakActiveCdeIQPart {
            get { return (int)m_Variables[NameStrings.PeakActiveCdeIQPart].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public float PeakActiveCdeValue {
            get { return (float)m_Variables[NameStrings.PeakActiveCdeValue].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public int PeakCdeCodeIndex {
            get { return (int)m_Variables[NameStrings.PeakCdeCodeIndex].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public int PeakCdeCodeLevel {
            get { return (int)m_Variables[NameStrings.PeakCdeCodeLevel].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public int PeakCdeIQPart {
            get { return (int)m_Variables[NameStrings.PeakCdeIQPart].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public float PeakCdeValue {
            get { return (float)m_Variables[NameStrings.PeakCdeValue].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public bool PschIsInverted {
            get { return (bool)m_Variables[NameStrings.PschIsInverted].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public bool SschIsInverted {
            get { return (bool)m_Variables[NameStrings.SschIsInverted].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public int SyncSlotFormatUsed {
            get { return (int)m_Variables[NameStrings.SyncSlotFormatUsed].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public ArraySegmentEx<float> SymbolDecisionPointV {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.SymbolDecisionPointV].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public ArraySegmentEx<float> SymbolEVMV {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.SymbolEVMV].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public ArraySegmentEx<float> SymbolErrorV {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.SymbolErrorV].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public ArraySegmentEx<float> SymbolMagnitudeErrorV {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.SymbolMagnitudeErrorV].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public double SymbolPeakEVM {
            get { return (double)m_Variables[NameStrings.SymbolPeakEVM].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public int SymbolPeakEVMIndex {
            get { return (int)m_Variables[NameStrings.SymbolPeakEVMIndex].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public int SymbolPeakMagErrorIndex {
            get { return (int)m_Variables[NameStrings.SymbolPeakMagErrorIndex].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public double SymbolPeakMagnitudeError {
            get { return (double)m_Variables[NameStrings.SymbolPeakMagnitudeError].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public double SymbolPeakPhaseError {
            get { return (double)m_Variables[NameStrings.SymbolPeakPhaseError].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public int SymbolPeakPhaseErrorIndex {
            get { return (int)m_Variables[NameStrings.SymbolPeakPhaseErrorIndex].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public ArraySegmentEx<float> SymbolPhaseErrorV {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.SymbolPhaseErrorV].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public bool[] SymbolPowerOnOffBV {
            get { return (bool[])m_Variables[NameStrings.SymbolPowerOnOffBV].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public int SymbolPowerOnOffBVCwl {
            get { return (int)m_Variables[NameStrings.SymbolPowerOnOffBVCwl].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public ArraySegmentEx<float> SymbolReferenceV {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.SymbolReferenceV].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public double SymbolRho {
            get { return (double)m_Variables[NameStrings.SymbolRho].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public double SymbolRmsEVM {
            get { return (double)m_Variables[NameStrings.SymbolRmsEVM].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public double SymbolRmsMagnitudeError {
            get { return (double)m_Variables[NameStrings.SymbolRmsMagnitudeError].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public double SymbolRmsPhaseError {
            get { return (double)m_Variables[NameStrings.SymbolRmsPhaseError].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public double SyncFrequencyErrorInHz {
            get { return (double)m_Variables[NameStrings.SyncFrequencyErrorInHz].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public double TDPCHConfidenceLevelInPercent {
            get { return (double)m_Variables[NameStrings.TDPCHConfidenceLevelInPercent].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public int TDPCHNumPilotBits {
            get { return (int)m_Variables[NameStrings.TDPCHNumPilotBits].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public string TDPCHStatus {
            get { return (string)m_Variables[NameStrings.TDPCHStatus].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public int TDPCHValue {
            get { return (int)m_Variables[NameStrings.TDPCHValue].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public double TimeOffset {
            get { return (double)m_Variables[NameStrings.TimeOffset].Value; }
        }

        /// <summary>
        /// Already includes ImpedanceCompensationInDBm; the raw value from Bebop is compensated
        /// before it is stored here.
        /// </summary>
        [Category("WCDMA Demod Handler Results")]
        public float TotalPowerFullLengthInDBm {
            get { return (float)m_Variables[NameStrings.TotalPowerFullLengthInDBm].Value; }
        }

        /// <summary>
        /// Set only from a slot table, and compensated the same way as the full-length power.
        /// </summary>
        [Category("WCDMA Demod Handler Results")]
        public float TotalPowerInThisSlotInDBm {
            get { return (float)m_Variables[NameStrings.TotalPowerInThisSlotInDBm].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public ArraySegmentEx<float> UnnormalizedCDEV {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.UnnormalizedCDEV].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public ArraySegmentEx<float> UnnormalizedCDPV {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.UnnormalizedCDPV].Value; }
        }

        /// <summary>
        /// Compensated and refreshed only on the downlink path; on uplink it keeps its previous
        /// value.
        /// </summary>
        [Category("WCDMA Demod Handler Results")]
        public float UnnormalizedPSCHPowerInDBm {
            get { return (float)m_Variables[NameStrings.UnnormalizedPSCHPowerInDBm].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public float UnnormalizedSSCHPowerInDBm {
            get { return (float)m_Variables[NameStrings.UnnormalizedSSCHPowerInDBm].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public double IOffset {
            get { return (double)m_Variables[NameStrings.IOffset].Value; }
        }

        [Category("WCDMA Demod Handler Results")]
        public double QOffset {
            get { return (double)m_Variables[NameStrings.QOffset].Value; }
        }

        /// <summary>
        /// Filled from the CDM table on downlink or from a slot table via TakeTracesBySlotOffset.
        /// </summary>
        [Category("WCDMA Demod Handler Results")]
        public int DownlinkScramblingCodeDetected {
            get { return (int)m_Variables[NameStrings.DownlinkScramblingCodeDetected].Value; }
        }

        /// <summary>
        /// Returns the live table itself, so callers see later analyses overwrite its slot tables.
        /// </summary>
        [Category("WCDMA Demod Handler Results")]
        public Hashtable OutputDataSlot {
            get { return m_outputDataSlot; }
        }

        /// <summary>
        /// The live hardware setup table, refreshed by each Apply method.
        /// </summary>
        [Category("WCDMA Demod Handler HW Setup Data")]
        public Hashtable HwSetupData {
            get { return m_hwSetupData; }
        }

        /// <summary>
        /// Per-slot error codes from the last composite run; index 0 is the global slot, and
        /// SyncEVMAnalysis also writes index 0.
        /// </summary>
        [Category("WCDMA Demod Handler Results")]
        public int[] ErrorCompositeAnalysisInSlot {
            get { return m_errorCompositeAnalysisInSlot; }
        }

        [Category("WCDMA Demod Handler Results")]
        public int ErrorChannelAnalysis {
            get { return m_errorChannelAnalysis; }
        }

        [Category("WCDMA Demod Handler Results")]
        public int ErrorIFSpanAnalysis {
            get { return m_errorIFSpanAnalysis; }
        }

        [Category("WCDMA Demod Handler Results")]
        public int ErrorCaptureThroughAnalysis {
            get { return m_errorCaptureThroughAnalysis; }
        }
        #endregion

        #region Basic Module methods

        [Browsable(false)]
        protected EngineThread BebopHandlerThread { get { return m_thread; } }

        /// <summary>
        /// Empties every parameter and output table so AddElementsOutputData can Add its keys
        /// again; Hashtable.Add throws on a duplicate key, so this must run before that method
        /// refills the same tables.
        /// </summary>
        public virtual void ClearBebopInterface() {
            m_inputData.Clear();
            m_parameterDataCde.Clear();
            m_parameterDataCau.Clear();
            m_parameterDataCdm.Clear();
            m_parameterDataSyncEVM.Clear();

            m_outputDataCau.Clear();
            m_outputDataCdm.Clear();
            m_outputDataIFS.Clear();
            m_outputDataSyncEVM.Clear();

            m_hwSetupData.Clear();

            // Each slot table is cleared before the slot map itself is cleared; the null check
            // covers slots that were never filled.
            for (int i = 0; i < m_maxTotalNumSlots + 1; i++) {
                if (m_outputDataSlot[i] != null) {
                    ((Hashtable)m_outputDataSlot[i]).Clear();
                }
            }

            // The slot map is left empty; AddElementsOutputData or CreateOutputDataTable must
            // rebuild it before any slot is read.
            m_outputDataSlot.Clear();
        }

        /// <summary>
        /// Clear first, then rebuild, so the Add calls in AddElementsOutputData never hit existing
        /// keys.
        /// </summary>
        public void ResetBebopInterface() {
            ClearBebopInterface();
            AddElementsOutputData();
        }

        /// <summary>
        /// Registers every variable with its default. The boxed type of each default fixes the cast
        /// its property getter uses: Alpha is registered as 0.22f, so registering 0.22 as a double
        /// would make the (float) unboxing throw InvalidCastException.
        /// </summary>
        protected override void ConstructVariables() {
            double[] d = new double[1];
            // A single one-element array is shared as the default by several float[] variables, so
            // they start out pointing at the same array instance.
            float[] f = new float[1];
            int[] iarray = new int[1];
            // One-element placeholder shared by the bit-vector defaults.
            bool[] barray = new bool[1];	// Added for Bit(s) Type

            // Assign buffer for default value
            ArrayManager<float> arrayF = new ArrayManager<float>(f);
            // Binds initArraySegF to the one-element buffer, so the trace variables start with a
            // valid segment.
            arrayF.AllocSegment(initArraySegF, f.Length);

            // bug fix: PNA 60176(FIO); 2569(External):
            // To setup default value of WCDMA BOP parameters, values are similar to Bebop UI.
            // As yet, there are no measurement instruments to support to run these WCDMA BOP ILP measurments.

            //-------------------------------------
            // Parameter strings and variables
            //-------------------------------------
            m_Variables.Add(NameStrings.DownlinkPrimaryScramblingCodeNumber, 0);
            m_Variables.Add(NameStrings.UplinkLongScramblingCodeNumber, 0);
            m_Variables.Add(NameStrings.ScramblerAutoDetectionFlag, false);
            m_Variables.Add(NameStrings.HSDPAConstellationVersion, 0);
            m_Variables.Add(NameStrings.IorQBurst, 0);
            m_Variables.Add(NameStrings.ActiveFlagUserEntryV, f);
            // Stored as the enum type; the ActiveIDMode getter and ApplyCompositeAnalysis both
            // unbox it, as int and as ActiveIDModeType.
            m_Variables.Add(NameStrings.ActiveIDMode, WcdmaDemodCommon.ActiveIDModeType.FULL_AUTO);
            // Registered under the literal "TestModelId"; ApplyCompositeAnalysis reads it as an
            // int, where 0 means no model.
            m_Variables.Add("TestModelId", WcdmaTestModelEntry.TestModelIdOf3gpp.NO_MODEL);
            m_Variables.Add(NameStrings.ActiveIDPowerThresholdInDB, 0f);
            m_Variables.Add(NameStrings.Alpha, 0.22f);
            m_Variables.Add(NameStrings.SkipRxFilter, false);
            m_Variables.Add(NameStrings.AnalysisMode, WcdmaDemodCommon.AnalysisModeEnum.FREE_RUN);
            m_Variables.Add(NameStrings.CalculateEVMWithoutHeadAndTail, false);
            m_Variables.Add(NameStrings.ChannelAnalysisPhaseOffset, 0.0f);
            m_Variables.Add(NameStrings.CodeLevelForPkCDE, 8);
            m_Variables.Add(NameStrings.CodeWordLength, 2);
            m_Variables.Add(NameStrings.CompensateIQImpairments, false);
            // Registered by literal, matching the ReceiverMode property.
            m_Variables.Add("receiverMode", false);
            m_Variables.Add(NameStrings.DemodAnalysisCodeIndex, 0);
            m_Variables.Add(NameStrings.DemodAnalysisCodeLevel, 8);
            // Kept as a string and converted by ConvertToBebopIQPartString when sent.
            m_Variables.Add(NameStrings.DemodAnalysisIQPart, "Q_PART");
            m_Variables.Add(NameStrings.DemodAnalysisPCGInterval, 1);
            m_Variables.Add(NameStrings.DemodAnalysisPCGOffset, 0);
            m_Variables.Add(NameStrings.DerivedSpecFlag, false);
            m_Variables.Add(NameStrings.DesiredSlotIndex, 0);
            m_Variables.Add(NameStrings.DisableFrequencyCompensation, false);
            m_Variables.Add(NameStrings.DisablePhaseCompensation, false);
            m_Variables.Add(NameStrings.DisableSlotBySlotFreqCompen, false);
            m_Variables.Add(NameStrings.DoPreFrequencyEstimationFlag, false);
            m_Variables.Add(NameStrings.EnableDemodOnlyMode, false);
            m_Variables.Add(NameStrings.EnableHSDPAFeatures, true);
            m_Variables.Add(NameStrings.EnableEHSPAFeatures, true);
            m_Variables.Add(NameStrings.EnableMultiChannelTimingCompensation, false);
            m_Variables.Add(NameStrings.EstimateIQImpairments, false);
            m_Variables.Add(NameStrings.EvmIncludingIQOffset, true);
            m_Variables.Add(NameStrings.IqVectorRatio, 1.0f);
            m_Variables.Add(NameStrings.HSDPCCHBurst, 0);
            m_Variables.Add(NameStrings.LeastSignificantBitFirst, false);
            m_Variables.Add(NameStrings.MAryModemPhaseOffset, 0.0);
            m_Variables.Add(NameStrings.MaximumCodeLevel, 9);
            m_Variables.Add(NameStrings.MinimumCodeLevelDownlink, 2);
            m_Variables.Add(NameStrings.MinimumCodeLevelUplink, 2);
            m_Variables.Add(NameStrings.ModFormatIDMode, 0);
            m_Variables.Add(NameStrings.ModFormatUserEntryV, f);
            m_Variables.Add(NameStrings.ModFormatUserEntryValue, WcdmaDemodCommon.NextBopModFormatType.QPSK);
            m_Variables.Add(NameStrings.ModFormatIDModeChannel, 0);
            m_Variables.Add(NameStrings.MultiCarrierFilter, true);
            m_Variables.Add(NameStrings.PnOffset, 0);
            m_Variables.Add(NameStrings.PowerBurst, 0);
            m_Variables.Add(NameStrings.PreambleSignature, 0);
            // Stored as a double, matching the SamplingFrequency getter.
            m_Variables.Add(NameStrings.SamplingFrequency, 7.5e6); // sampling frequency is 7.5MHz
            m_Variables.Add(NameStrings.SignalChipRate, 3.84e6f);
            m_Variables.Add(NameStrings.SpectralInversion, false);
            // Bit-vector parameters start from the shared one-element bool array.
            m_Variables.Add(NameStrings.StateCodeWordBitV, barray);
            m_Variables.Add(NameStrings.StateCodeWordBitVCwl, 2);
            m_Variables.Add(NameStrings.SuppressSCHFlag, true);
            m_Variables.Add(NameStrings.SymbolBasedSyncCodeIndex, 0);
            m_Variables.Add(NameStrings.SymbolBasedSyncCodeLevel, 9);
            m_Variables.Add(NameStrings.SyncModeSelectionDownlink, WcdmaDemodCommon.NextBopSyncModeDownlinkType.CPICH_SYNCFLOW);
            m_Variables.Add(NameStrings.SyncModeSelectionUplink, WcdmaDemodCommon.NextBopSyncModeUplinkType.DPCCH_SYNC);
            m_Variables.Add(NameStrings.SyncSlotFormat, "0");
            m_Variables.Add(NameStrings.SyncWithInvertedSCH, true);
            m_Variables.Add(NameStrings.TDPCHDetectionMode, 0);
            m_Variables.Add(NameStrings.TDPCHUserEntryValue, 0);
            // The construction default is 46 slots; ResetTracesAndScalarResults sets 16.
            m_Variables.Add(NameStrings.TotalNumSlots, 46);
            m_Variables.Add(NameStrings.TxDiversityMode, WcdmaDemodCommon.WCDMATxDiversityModeType.DISABLED);
            m_Variables.Add(NameStrings.UseClientCodeWords, false);
            m_Variables.Add(NameStrings.UseMultiChannelEstimator, false);
            m_Variables.Add(NameStrings.SCCPCHCodeIndex, 3);
            m_Variables.Add(NameStrings.SCCPCHCodeLevel, 8);
            m_Variables.Add(NameStrings.SyncConfig, 1);
            m_Variables.Add(NameStrings.AdaptiveSyncConfig, 4);
            m_Variables.Add(NameStrings.FineTimingFlag, false);
            m_Variables.Add(NameStrings.DisableTimingCompensation, false);
            // Registered only by key, with no property.
            m_Variables.Add("StdImpedanceForBBIQ", 50.0);
            // Read with a float cast in CaptureThroughAnalysis and TakeTracesBySlotOffset, so any
            // value assigned must be a float; it is added in dB to every unnormalized power
            // result.
            m_Variables.Add("ImpedanceCompensationInDBm", 0.0f);

            //-------------------------------------
            // Trace strings and variables
            //-------------------------------------
            m_Variables.Add(NameStrings.Data, initArraySegF);
            // Number of complex samples; analyses send twice this many floats.
            m_Variables.Add(NameStrings.AcquisitionPoints, 0);
            m_Variables.Add(NameStrings.ActiveChannelListV, f);
            m_Variables.Add(NameStrings.ActiveChannelTauV, f);
            m_Variables.Add(NameStrings.ActiveChannelThetaV, f);
            m_Variables.Add(NameStrings.BurstedChannelFlag, false);
            m_Variables.Add(NameStrings.BurstedChannelFlagI, false);
            m_Variables.Add(NameStrings.BurstedChannelFlagQ, false);
            m_Variables.Add(NameStrings.ChannelAnalysisDemodulatedSymbolBV, barray);
            m_Variables.Add(NameStrings.ChannelAnalysisDemodulatedSymbolBVCwl, 2);
            m_Variables.Add(NameStrings.ChannelAnalysisDespreadSymbolPowerV, initArraySegF);
            m_Variables.Add(NameStrings.ChannelAnalysisDespreadSymbolV, initArraySegF);
            // The default is an enum, while the getter and Bebop results use int; the getter's
            // unboxing accepts the enum's underlying int.
            m_Variables.Add(NameStrings.ChannelAnalysisModFormat, WcdmaDemodCommon.NextBopModFormatType.QPSK);
            m_Variables.Add(NameStrings.DescrambledChipV, initArraySegF);
            m_Variables.Add(NameStrings.DetectedPreambleSignature, 0);
            m_Variables.Add(NameStrings.FirstPcgIndex, 0);
            m_Variables.Add(NameStrings.GlobalDecisionPointV, initArraySegF);
            // Defaults to 1 point per decision, the same as the SyncEVM and slot table defaults.
            m_Variables.Add(NameStrings.GlobalEVMPointsPerDecision, 1);
            m_Variables.Add(NameStrings.GlobalEVMV, initArraySegF);
            m_Variables.Add(NameStrings.GlobalErrorV, initArraySegF);
            m_Variables.Add(NameStrings.GlobalGainImbalance, 0.0);
            m_Variables.Add(NameStrings.GlobalIQOffset, 0.0);
            m_Variables.Add(NameStrings.GlobalMagnitudeErrorV, initArraySegF);
            m_Variables.Add(NameStrings.GlobalPeakEVM, 0.0);
            m_Variables.Add(NameStrings.GlobalPeakEVMIndex, 0);
            m_Variables.Add(NameStrings.GlobalPeakMagErrorIndex, 0);
            m_Variables.Add(NameStrings.GlobalPeakMagnitudeError, 0.0);
            m_Variables.Add(NameStrings.GlobalPeakPhaseError, 0.0);
            m_Variables.Add(NameStrings.GlobalPeakPhaseErrorIndex, 0);
            m_Variables.Add(NameStrings.GlobalPhaseErrorV, initArraySegF);
            m_Variables.Add(NameStrings.GlobalPhaseOffsetInDegs, 0.0);
            m_Variables.Add(NameStrings.GlobalQuadratureError, 0.0);
            m_Variables.Add(NameStrings.GlobalReferenceV, initArraySegF);
            m_Variables.Add(NameStrings.GlobalRho, 0.0);
            m_Variables.Add(NameStrings.GlobalRmsEVM, 0.0);
            m_Variables.Add(NameStrings.GlobalRmsFrequencyError, 0.0);
            m_Variables.Add(NameStrings.GlobalRmsMagnitudeError, 0.0);
            m_Variables.Add(NameStrings.GlobalRmsPhaseError, 0.0);
            m_Variables.Add(NameStrings.ModFormatListV, f);
            m_Variables.Add(NameStrings.NormalizedCDEV, initArraySegF);
            m_Variables.Add(NameStrings.NormalizedCDPV, initArraySegF);
            m_Variables.Add(NameStrings.RelativeCDEV, initArraySegF);
            m_Variables.Add(NameStrings.NormalizedPSCHPowerInDB, 0.0f);
            m_Variables.Add(NameStrings.NormalizedSSCHPowerInDB, 0.0f);
            m_Variables.Add(NameStrings.NumActiveChannels, 0);
            m_Variables.Add(NameStrings.PeakActiveCdeCodeIndex, 0);
            m_Variables.Add(NameStrings.PeakActiveCdeCodeLevel, 0);
            // Defaults to the enum DEMOD_Q_PART, while the slot tables start this key at the int
            // 1, so its boxed type changes once TakeTracesBySlotOffset copies a slot.
            m_Variables.Add(NameStrings.PeakActiveCdeIQPart, WcdmaDemodCommon.DemodIQPartType.DEMOD_Q_PART);
            m_Variables.Add(NameStrings.PeakActiveCdeValue, 0.0f);
            m_Variables.Add(NameStrings.PeakCdeCodeIndex, 0);
            m_Variables.Add(NameStrings.PeakCdeCodeLevel, 0);
            m_Variables.Add(NameStrings.PeakCdeIQPart, WcdmaDemodCommon.DemodIQPartType.DEMOD_Q_PART);
            m_Variables.Add(NameStrings.PeakCdeValue, 0.0f);
            m_Variables.Add(NameStrings.PschIsInverted, false);
            m_Variables.Add(NameStrings.SschIsInverted, false);
            m_Variables.Add(NameStrings.SyncSlotFormatUsed, 0);
            m_Variables.Add(NameStrings.SymbolDecisionPointV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolEVMV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolErrorV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolMagnitudeErrorV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolPeakEVM, 0.0);
            m_Variables.Add(NameStrings.SymbolPeakEVMIndex, 0);
            m_Variables.Add(NameStrings.SymbolPeakMagErrorIndex, 0);
            m_Variables.Add(NameStrings.SymbolPeakMagnitudeError, 0.0);
            m_Variables.Add(NameStrings.SymbolPeakPhaseError, 0.0);
            m_Variables.Add(NameStrings.SymbolPeakPhaseErrorIndex, 0);
            m_Variables.Add(NameStrings.SymbolPhaseErrorV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolPowerOnOffBV, barray);
            m_Variables.Add(NameStrings.SymbolPowerOnOffBVCwl, 2);
            m_Variables.Add(NameStrings.SymbolReferenceV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolRho, 0.0);
            m_Variables.Add(NameStrings.SymbolRmsEVM, 0.0);
            m_Variables.Add(NameStrings.SymbolRmsMagnitudeError, 0.0);
            m_Variables.Add(NameStrings.SymbolRmsPhaseError, 0.0);
            m_Variables.Add(NameStrings.SyncFrequencyErrorInHz, 0.0);
            m_Variables.Add(NameStrings.TDPCHConfidenceLevelInPercent, 0.0);
            m_Variables.Add(NameStrings.TDPCHNumPilotBits, 0);
            // "TBD" until a channel or capture-through analysis stores the status returned by
            // Bebop.
            m_Variables.Add(NameStrings.TDPCHStatus, "TBD");
            m_Variables.Add(NameStrings.TDPCHValue, 0);
            m_Variables.Add(NameStrings.TimeOffset, 0.0);
            m_Variables.Add(NameStrings.TotalPowerFullLengthInDBm, 0.0f);
            m_Variables.Add(NameStrings.TotalPowerInThisSlotInDBm, 0.0f);
            m_Variables.Add(NameStrings.UnnormalizedCDEV, initArraySegF);
            m_Variables.Add(NameStrings.UnnormalizedCDPV, initArraySegF);
            m_Variables.Add(NameStrings.UnnormalizedPSCHPowerInDBm, 0.0f);
            m_Variables.Add(NameStrings.UnnormalizedSSCHPowerInDBm, 0.0f);
            // Has no result property; it is read only by key after a slot table copies it.
            m_Variables.Add(NameStrings.SyncConfigUsed, 0);
            m_Variables.Add(NameStrings.IOffset, 0.0);
            m_Variables.Add(NameStrings.QOffset, 0.0);
            m_Variables.Add(NameStrings.DownlinkScramblingCodeDetected, 0);
        }

        /// <summary>
        /// Gives every slot index an empty table so ClearBebopInterface finds entries to clear;
        /// AddElementsOutputData replaces them with filled tables.
        /// </summary>
        protected void CreateOutputDataTable() {
            for (int i = 0; i < m_maxTotalNumSlots + 1; i++) {
                m_outputDataSlot[i] = new Hashtable();
            }
        }


       /// <summary>
       /// Rebuilds all output tables. The CDM, CAU, SyncEVM and IFS tables are reused and receive
       /// Add calls, so they must be empty first; the slot tables are created fresh, and only slot
       /// 0 also gets the capture-length descrambled chip trace.
       /// </summary>
       protected virtual void AddElementsOutputData() {
            ConstructOutputDataCdm(m_outputDataCdm);
            for (int i = 0; i < m_maxTotalNumSlots + 1; i++) {
                m_outputDataSlot[i] = new Hashtable();
                // Slot 0 is the global slot, the only one whose analysis covers the whole capture.
                if (i == 0) {
                    ConstructOutputDataSlot((Hashtable)m_outputDataSlot[i], i, true);
                }
                else {
                    ConstructOutputDataSlot((Hashtable)m_outputDataSlot[i], i, false);
                }
            }

            // Built after CDM but bound to the same symbol buffers, so the two tables share
            // storage.
            ConstructOutputDataCau(m_outputDataCau);
            ConstructOutputDataSyncEVM(m_outputDataSyncEVM);
            ConstructOutputDataIFS(m_outputDataIFS);
        }

        /// <summary>
        /// Wraps each preallocated CDM buffer in a fresh ManagedVector so Bebop writes results into
        /// reserved memory instead of allocating per run.
        /// </summary>
        protected void ConstructOutputDataCdm(Hashtable outputData) {
            // These arrays are preallocated to avoid unnecessary memory allocation -- since I/Q interleaved in capture length:
            ManagedVector symbolEVMV = new ManagedVector();
            // One wrapper per buffer; the wrappers are new each time, but their Data points at the
            // long-lived segments.
            ManagedVector symbolMagnitudeErrorV = new ManagedVector();
            ManagedVector symbolPhaseErrorV = new ManagedVector();
            ManagedVector symbolDecisionPointV = new ManagedVector();
            ManagedVector symbolReferenceV = new ManagedVector();
            ManagedVector symbolErrorV = new ManagedVector();
            ManagedVector channelAnalysisDespreadSymbolPowerV = new ManagedVector();
            ManagedVector channelAnalysisDespreadSymbolV = new ManagedVector();
            ManagedVector descrambledChipV = new ManagedVector();

            // Assigning Data is what directs Bebop output into the reserved segment.
            symbolEVMV.Data = m_symbolEVMV;
            symbolMagnitudeErrorV.Data = m_symbolMagnitudeErrorV;
            symbolPhaseErrorV.Data = m_symbolPhaseErrorV;
            symbolDecisionPointV.Data = m_symbolDecisionPointV;
            symbolReferenceV.Data = m_symbolReferenceV;
            symbolErrorV.Data = m_symbolErrorV;
            channelAnalysisDespreadSymbolPowerV.Data = m_channelAnalysisDespreadSymbolPowerV;
            channelAnalysisDespreadSymbolV.Data = m_channelAnalysisDespreadSymbolV;
            descrambledChipV.Data = m_descrambledChipV;

            // Keys must match both the names Bebop returns and the NameStrings used when reading
            // the table back.
            outputData.Add("symbolEVMV", symbolEVMV);
            outputData.Add("symbolMagnitudeErrorV", symbolMagnitudeErrorV);
            outputData.Add("symbolPhaseErrorV", symbolPhaseErrorV);
            outputData.Add("symbolDecisionPointV", symbolDecisionPointV);
            outputData.Add("symbolReferenceV", symbolReferenceV);
            outputData.Add("symbolErrorV", symbolErrorV);
            outputData.Add("channelAnalysisDespreadSymbolPowerV", channelAnalysisDespreadSymbolPowerV);
            outputData.Add("channelAnalysisDespreadSymbolV", channelAnalysisDespreadSymbolV);
            outputData.Add("descrambledChipV", descrambledChipV);

        }

        /// <summary>
        /// Builds the SyncEVM table with vector wrappers over the 12288-float buffers and typed
        /// default scalars.
        /// </summary>
        protected void ConstructOutputDataSyncEVM(Hashtable outputData) {
            ManagedVector globalEVMV = new ManagedVector();
            ManagedVector globalMagnitudeErrorV = new ManagedVector();
            ManagedVector globalPhaseErrorV = new ManagedVector();
            ManagedVector globalDecisionPointV = new ManagedVector();
            ManagedVector globalErrorV = new ManagedVector();
            ManagedVector globalReferenceV = new ManagedVector();

            // SyncEVM only returns one slot's worth of data
            globalEVMV.Data = m_syncEvmGlobalEVMV;
            // Each SyncEVM vector gets its own buffer, separate from the per-slot globals.
            globalMagnitudeErrorV.Data = m_syncEvmGlobalMagnitudeErrorV;
            globalPhaseErrorV.Data = m_syncEvmGlobalPhaseErrorV;
            globalDecisionPointV.Data = m_syncEvmGlobalDecisionPointV;
            globalErrorV.Data = m_syncEvmGlobalErrorV;
            globalReferenceV.Data = m_syncEvmGlobalReferenceV;

            // The scalar defaults set the boxed types (int, double, float) that later reads cast
            // against.
            outputData.Add("detectedPreambleSignature", 0);
            outputData.Add("firstPcgIndex", 0);
            outputData.Add("globalDecisionPointV", globalDecisionPointV);
            outputData.Add("globalEVMPointsPerDecision", 1);
            outputData.Add("globalEVMV", globalEVMV);
            outputData.Add("globalErrorV", globalErrorV);
            outputData.Add("globalGainImbalance", 0.0);
            outputData.Add("globalIQOffset", 0.0);
            outputData.Add("globalMagnitudeErrorV", globalMagnitudeErrorV);
            outputData.Add("globalPeakEVM", 0.0);
            outputData.Add("globalPeakEVMIndex", 0);
            outputData.Add("globalPeakMagErrorIndex", 0);
            outputData.Add("globalPeakMagnitudeError", 0.0);
            outputData.Add("globalPeakPhaseError", 0.0);
            outputData.Add("globalPeakPhaseErrorIndex", 0);
            outputData.Add("globalPhaseErrorV", globalPhaseErrorV);
            outputData.Add("globalPhaseOffsetInDegs", 0.0);
            outputData.Add("globalQuadratureError", 0.0);
            outputData.Add("globalReferenceV", globalReferenceV);
            outputData.Add("globalRho", 0.0);
            outputData.Add("globalRmsEVM", 0.0);
            outputData.Add("globalRmsFrequencyError", 0.0);
            outputData.Add("globalRmsMagnitudeError", 0.0);
            outputData.Add("globalRmsPhaseError", 0.0);
            outputData.Add("syncSlotFormatUsed", 0);
            outputData.Add("syncConfigUsed", 0);
            outputData.Add("syncFrequencyErrorInHz", 0.0);
            outputData.Add("timeOffset", 0.0);
            // Stored as a float, matching the float cast used when compensating it.
            outputData.Add("totalPowerFullLengthInDBm", 0.0f);
            outputData.Add("IOffset", 0.0);
            outputData.Add("QOffset", 0.0);
        }

        /// <summary>
        /// Fills one slot table. It reads m_global*[slotIndex] and the CDP/CDE arrays at the same
        /// index, so those arrays must already have more than slotIndex entries.
        /// </summary>
        protected void ConstructOutputDataSlot(Hashtable outputData, int slotIndex, bool isCaptureLengthTraceRequired) {
            ManagedVector globalEVMV = new ManagedVector();
            ManagedVector globalMagnitudeErrorV = new ManagedVector();
            ManagedVector globalPhaseErrorV = new ManagedVector();
            ManagedVector globalDecisionPointV = new ManagedVector();
            ManagedVector globalErrorV = new ManagedVector();
            ManagedVector globalReferenceV = new ManagedVector();
            ManagedVector normalizedCDPV = new ManagedVector();
            ManagedVector normalizedCDEV = new ManagedVector();
            ManagedVector relativeCDEV = new ManagedVector();
            ManagedVector unnormalizedCDPV = new ManagedVector();
            ManagedVector unnormalizedCDEV = new ManagedVector();

            // Segments per slot index:
            globalEVMV.Data = m_globalEVMV[slotIndex];
            // The slot's own segments, so every slot keeps its traces after the loop moves on.
            globalMagnitudeErrorV.Data = m_globalMagnitudeErrorV[slotIndex];
            globalPhaseErrorV.Data = m_globalPhaseErrorV[slotIndex];
            globalDecisionPointV.Data = m_globalDecisionPointV[slotIndex];
            globalErrorV.Data = m_globalErrorV[slotIndex];
            globalReferenceV.Data = m_globalReferenceV[slotIndex];
            normalizedCDPV.Data = m_normalizedCDPV[slotIndex];
            normalizedCDEV.Data = m_normalizedCDEV[slotIndex];
            relativeCDEV.Data = m_relativeCDEV[slotIndex];
            unnormalizedCDPV.Data = m_unnormalizedCDPV[slotIndex];
            unnormalizedCDEV.Data = m_unnormalizedCDEV[slotIndex];

            // The active channel vectors get fresh, unbound wrappers, so Bebop supplies their
            // storage.
            outputData.Add("activeChannelListV", new ManagedVector());
            outputData.Add("activeChannelTauV", new ManagedVector());
            outputData.Add("activeChannelThetaV", new ManagedVector());
            outputData.Add("detectedPreambleSignature", 0);
            outputData.Add("firstPcgIndex", 0);
            outputData.Add("globalDecisionPointV", globalDecisionPointV);
            // Integer defaults here must stay int because TakeTracesBySlotOffset copies them into
            // int-typed variables read with (int) casts.
            outputData.Add("globalEVMPointsPerDecision", 1);
            outputData.Add("globalEVMV", globalEVMV);
            outputData.Add("globalErrorV", globalErrorV);
            outputData.Add("globalGainImbalance", 0.0);
            outputData.Add("globalIQOffset", 0.0);
            outputData.Add("globalMagnitudeErrorV", globalMagnitudeErrorV);
            outputData.Add("globalPeakEVM", 0.0);
            outputData.Add("globalPeakEVMIndex", 0);
            outputData.Add("globalPeakMagErrorIndex", 0);
            outputData.Add("globalPeakMagnitudeError", 0.0);
            outputData.Add("globalPeakPhaseError", 0.0);
            outputData.Add("globalPeakPhaseErrorIndex", 0);
            outputData.Add("globalPhaseErrorV", globalPhaseErrorV);
            outputData.Add("globalPhaseOffsetInDegs", 0.0);
            outputData.Add("globalQuadratureError", 0.0);
            outputData.Add("globalReferenceV", globalReferenceV);
            outputData.Add("globalRho", 0.0);
            outputData.Add("globalRmsEVM", 0.0);
            outputData.Add("globalRmsFrequencyError", 0.0);
            outputData.Add("globalRmsMagnitudeError", 0.0);
            outputData.Add("globalRmsPhaseError", 0.0);
            outputData.Add("modFormatListV", new ManagedVector());
            outputData.Add("normalizedCDEV", normalizedCDEV);
            outputData.Add("normalizedCDPV", normalizedCDPV);
            outputData.Add("relativeCDEV", relativeCDEV);
            outputData.Add("normalizedPSCHPowerInDB", 0.0f);
            outputData.Add("normalizedSSCHPowerInDB", 0.0f);
            outputData.Add("numActiveChannels", 0);
            outputData.Add("peakActiveCdeCodeIndex", 0);
            outputData.Add("peakActiveCdeCodeLevel", 0);
            // Stored as the int 1 rather than the enum used in ConstructVariables.
            outputData.Add("peakActiveCdeIQPart", 1);
            outputData.Add("peakActiveCdeValue", 0.0f);
            outputData.Add("peakCdeCodeIndex", 0);
            outputData.Add("peakCdeCodeLevel", 0);
            outputData.Add("peakCdeIQPart", 1);
            outputData.Add("peakCdeValue", 0.0f);
            outputData.Add("pschIsInverted", false);
            outputData.Add("sschIsInverted", false);
            outputData.Add("syncSlotFormatUsed", 0);
            outputData.Add("syncConfigUsed", 0);
            outputData.Add("syncFrequencyErrorInHz", 0.0);
            outputData.Add("timeOffset", 0.0);
            // Float defaults are required because TakeTracesBySlotOffset casts these power keys to
            // float before compensating them.
            outputData.Add("totalPowerFullLengthInDBm", 0.0f);
            outputData.Add("totalPowerInThisSlotInDBm", 0.0f);
            outputData.Add("unnormalizedCDEV", unnormalizedCDEV);
            outputData.Add("unnormalizedCDPV", unnormalizedCDPV);
            outputData.Add("unnormalizedPSCHPowerInDBm", 0.0f);
            outputData.Add("unnormalizedSSCHPowerInDBm", 0.0f);
            outputData.Add("IOffset", 0.0);
            outputData.Add("QOffset", 0.0);
            // Uses the detected-code key literal, matching
            // NameStrings.DownlinkScramblingCodeDetected.
            outputData.Add("3gppDownlinkPrimaryScramblingCodeNoDetected", 0);

            // Only the global slot carries the capture-length chip trace; other slot tables lack
            // the key, so RestoreTracesCaptureThrough must be given slot 0's table.
            if (isCaptureLengthTraceRequired) {
                ManagedVector descrambledChipV = new ManagedVector();
                descrambledChipV.Data = m_descrambledChipV;
                outputData.Add("descrambledChipV", descrambledChipV);
            }
        }

        /// <summary>
        /// IF span table with an unbound input vector wrapper and typed scalar defaults.
        /// </summary>
        protected void ConstructOutputDataIFS(Hashtable outputData) {
            ManagedVector variableSampledV = new ManagedVector();

            outputData.Add("IFSpanBW", 0.0);
            outputData.Add("spanSettle", 0);
            outputData.Add("variableSampledV", variableSampledV);
        }

        /// <summary>
        /// Same buffers as ConstructOutputDataCdm minus the descrambled chip trace, so CAU results
        /// overwrite the CDM symbol traces in place.
        /// </summary>
        protected void ConstructOutputDataCau(Hashtable outputData) {
            // These arrays are preallocated to avoid unnecessary memory allocation - since I/Q interleaved in capture length:
            ManagedVector symbolEVMV = new ManagedVector();
            ManagedVector symbolMagnitudeErrorV = new ManagedVector();
            ManagedVector symbolPhaseErrorV = new ManagedVector();
            ManagedVector symbolDecisionPointV = new ManagedVector();
            ManagedVector symbolReferenceV = new ManagedVector();
            ManagedVector symbolErrorV = new ManagedVector();
            ManagedVector channelAnalysisDespreadSymbolPowerV = new ManagedVector();
            ManagedVector channelAnalysisDespreadSymbolV = new ManagedVector();

            symbolEVMV.Data = m_symbolEVMV;
            symbolMagnitudeErrorV.Data = m_symbolMagnitudeErrorV;
            symbolPhaseErrorV.Data = m_symbolPhaseErrorV;
            symbolDecisionPointV.Data = m_symbolDecisionPointV;
            symbolReferenceV.Data = m_symbolReferenceV;
            symbolErrorV.Data = m_symbolErrorV;
            channelAnalysisDespreadSymbolPowerV.Data = m_channelAnalysisDespreadSymbolPowerV;
            channelAnalysisDespreadSymbolV.Data = m_channelAnalysisDespreadSymbolV;

            // Instead of adding a new buffer each time (and causes an alloc) this block uses the buffer previously allocated:
            outputData.Add("symbolEVMV", symbolEVMV);
            // The keys mirror ConstructOutputDataCdm so ChannelAnalysis can read the same
            // NameStrings keys.
            outputData.Add("symbolMagnitudeErrorV", symbolMagnitudeErrorV);
            outputData.Add("symbolPhaseErrorV", symbolPhaseErrorV);
            outputData.Add("symbolDecisionPointV", symbolDecisionPointV);
            outputData.Add("symbolReferenceV", symbolReferenceV);
            outputData.Add("symbolErrorV", symbolErrorV);
            outputData.Add("channelAnalysisDespreadSymbolPowerV", channelAnalysisDespreadSymbolPowerV);
            outputData.Add("channelAnalysisDespreadSymbolV", channelAnalysisDespreadSymbolV);
        }
        #endregion

        /// <summary>
        /// The base setter runs first, then resources are prepared or released under m_lock, and
        /// m_Enabled is assigned afterwards.
        /// </summary>
        public override bool Enabled {
            get {
                return m_Enabled;
            }
            set {
                // Enabling calls PrepareResources, which uses BebopInterface directly, so the
                // interface must exist before the handler is enabled.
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

        #region Methods
        /// <summary>
        /// m_aborted is raised first so an analysis returning from go() sees it and skips reading
        /// outputs; the engine thread is aborted only in async mode, then the running measurement
        /// is aborted.
        /// </summary>
        protected override void AbortTask() {
            m_aborted = true;

            if (!m_isSyncMode) {
                m_thread.SafeAbort();
            }

            // Skipped when no interface is attached, so aborting before setup does not throw here.
            if (BebopInterface != null) {
                BebopInterface.abortMeas();
            }
        }

        /// <summary>
        /// Initializes memory manager
        /// </summary>
        /// <param argName="obj"></param>
        public override void Initialize(IMac obj) {
            // Only writes a trace line; the slot-aware setup happens in Initialize(string, int).
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "BebopCdpWcdmaHandler");
        }

        /// <summary>
        /// Initialize radio device
        /// </summary>
        /// <param name="mediatorName"></param>
        public virtual void Initialize(string mediatorName, int maxTotalNumSlots) {
            // The mediator name doubles as the RadioLink value that every Apply branch compares.
            m_radioLink = mediatorName;
            // Must be set before segment allocation, output tables and the error array are built,
            // since all of them size to this value plus 1.
            m_maxTotalNumSlots = maxTotalNumSlots;

            // Creates placeholder slot tables and the per-slot error array before any interface
            // work.
            CreateOutputDataTable();
            CreateErrorAndWarningTable();

            // Without an interface, table construction and mediator selection are left to
            // PrepareResources.
            if (BebopInterface != null) {
                ClearBebopInterface();
                AddElementsOutputData();
                BebopInterface.setMediator(mediatorName);
            }
        }

        // these buffers should be allocated, enough buffers for all slots -- since we have known capture length:
        protected override void OnAllocateArraySegments(object sender, EventArgs args) {
            // Each AllocSegment reserves capacity and Resize(0) then sets the visible length to 0,
            // so buffers start empty but can grow to the reserved size without new memory.
            base.OnAllocateArraySegments(sender, args);

            // Symbol traces reserve MAX_SYMBOL_POINTS_LONG_MODE floats, the long-mode symbol
            // limit.
            AllocSegment(m_symbolEVMV, MAX_SYMBOL_POINTS_LONG_MODE).Resize(0);
            AllocSegment(m_symbolMagnitudeErrorV, MAX_SYMBOL_POINTS_LONG_MODE).Resize(0);
            AllocSegment(m_symbolPhaseErrorV, MAX_SYMBOL_POINTS_LONG_MODE).Resize(0);
            // These traces reserve the larger chip-length limit of 737280 floats.
            AllocSegment(m_symbolDecisionPointV, MAX_CHIP_POINTS_LONG_MODE).Resize(0);
            AllocSegment(m_symbolReferenceV, MAX_CHIP_POINTS_LONG_MODE).Resize(0);
            AllocSegment(m_symbolErrorV, MAX_CHIP_POINTS_LONG_MODE).Resize(0);
            AllocSegment(m_channelAnalysisDespreadSymbolPowerV, MAX_CHIP_POINTS_LONG_MODE).Resize(0);
            AllocSegment(m_channelAnalysisDespreadSymbolV, MAX_CHIP_POINTS_LONG_MODE).Resize(0);
            // 1474560 is twice MAX_CHIP_POINTS_LONG_MODE.
            AllocSegment(m_descrambledChipV, 1474560).Resize(0);

            // SyncEVM buffers hold 12288 floats each.
            AllocSegment(m_syncEvmGlobalEVMV, 12288).Resize(0);
            AllocSegment(m_syncEvmGlobalMagnitudeErrorV, 12288).Resize(0);
            AllocSegment(m_syncEvmGlobalPhaseErrorV, 12288).Resize(0);
            AllocSegment(m_syncEvmGlobalDecisionPointV, 12288).Resize(0);
            AllocSegment(m_syncEvmGlobalErrorV, 12288).Resize(0);
            AllocSegment(m_syncEvmGlobalReferenceV, 12288).Resize(0);

            // The arrays of segments are created only on the first call, with m_maxTotalNumSlots +
            // 1 entries each.
            if (!IsArraysOfArraySegmentsCreated) {
                m_globalEVMV = new ArraySegmentEx<float>[m_maxTotalNumSlots + 1];
                m_globalMagnitudeErrorV = new ArraySegmentEx<float>[m_maxTotalNumSlots + 1];
                m_globalPhaseErrorV = new ArraySegmentEx<float>[m_maxTotalNumSlots + 1];
                m_globalDecisionPointV = new ArraySegmentEx<float>[m_maxTotalNumSlots + 1];
                m_globalErrorV = new ArraySegmentEx<float>[m_maxTotalNumSlots + 1];
                m_globalReferenceV = new ArraySegmentEx<float>[m_maxTotalNumSlots + 1];
                m_normalizedCDPV = new ArraySegmentEx<float>[m_maxTotalNumSlots + 1];
                m_normalizedCDEV = new ArraySegmentEx<float>[m_maxTotalNumSlots + 1];
                m_relativeCDEV = new ArraySegmentEx<float>[m_maxTotalNumSlots + 1];
                m_unnormalizedCDPV = new ArraySegmentEx<float>[m_maxTotalNumSlots + 1];
                m_unnormalizedCDEV = new ArraySegmentEx<float>[m_maxTotalNumSlots + 1];

                // Each entry gets its own empty segment object, which the loop below allocates.
                for (int ii = 0; ii < (m_maxTotalNumSlots + 1); ii++) {
                    m_globalEVMV[ii] = new ArraySegmentEx<float>();
                    m_globalMagnitudeErrorV[ii] = new ArraySegmentEx<float>();
                    m_globalPhaseErrorV[ii] = new ArraySegmentEx<float>();
                    m_globalDecisionPointV[ii] = new ArraySegmentEx<float>();
                    m_globalErrorV[ii] = new ArraySegmentEx<float>();
                    m_globalReferenceV[ii] = new ArraySegmentEx<float>();
                    m_normalizedCDPV[ii] = new ArraySegmentEx<float>();
                    m_normalizedCDEV[ii] = new ArraySegmentEx<float>();
                    m_relativeCDEV[ii] = new ArraySegmentEx<float>();
                    m_unnormalizedCDPV[ii] = new ArraySegmentEx<float>();
                    m_unnormalizedCDEV[ii] = new ArraySegmentEx<float>();
                }

                IsArraysOfArraySegmentsCreated = true;
            }

            // Runs on every call and re-reserves each slot's segments: 2560 floats for EVM,
            // magnitude and phase traces, 5120 (2 × 2560) for decision, error and reference
            // traces, and 1020 for the code-domain traces.
            for (int jj = 0; jj < (m_maxTotalNumSlots + 1); jj++) {
                AllocSegment(m_globalEVMV[jj], 2560).Resize(0);
                AllocSegment(m_globalMagnitudeErrorV[jj], 2560).Resize(0);
                AllocSegment(m_globalPhaseErrorV[jj], 2560).Resize(0);
                AllocSegment(m_globalDecisionPointV[jj], 5120).Resize(0);
                AllocSegment(m_globalErrorV[jj], 5120).Resize(0);
                AllocSegment(m_globalReferenceV[jj], 5120).Resize(0);
                AllocSegment(m_normalizedCDPV[jj], 1020).Resize(0);
                AllocSegment(m_normalizedCDEV[jj], 1020).Resize(0);
                AllocSegment(m_relativeCDEV[jj], 1020).Resize(0);
                AllocSegment(m_unnormalizedCDPV[jj], 1020).Resize(0);
                AllocSegment(m_unnormalizedCDEV[jj], 1020).Resize(0);
            }
        }

        /// <summary>
        /// Empties the shared buffers, sets each per-slot buffer to one element, then rebuilds the
        /// output tables and reselects the mediator. It indexes the per-slot arrays and
        /// BebopInterface directly, so segment allocation and the interface must both be in place.
        /// </summary>
        public override void PrepareResources() {
            //Resize buffers
            m_symbolEVMV.Resize(0);
            // Resizing to 0 keeps the reserved capacity while dropping results from the previous
            // run.
            m_symbolMagnitudeErrorV.Resize(0);
            m_symbolPhaseErrorV.Resize(0);
            m_symbolDecisionPointV.Resize(0);
            m_symbolReferenceV.Resize(0);
            m_symbolErrorV.Resize(0);
            m_syncEvmGlobalEVMV.Resize(0);
            m_syncEvmGlobalMagnitudeErrorV.Resize(0);
            m_syncEvmGlobalPhaseErrorV.Resize(0);
            m_syncEvmGlobalDecisionPointV.Resize(0);
            m_syncEvmGlobalErrorV.Resize(0);
            m_syncEvmGlobalReferenceV.Resize(0);
            m_channelAnalysisDespreadSymbolPowerV.Resize(0);
            m_channelAnalysisDespreadSymbolV.Resize(0);
            m_descrambledChipV.Resize(0);

            // Per-slot buffers go to length 1 rather than 0, matching the one-element defaults.
            ResizeArraysToOne(m_globalEVMV);
            ResizeArraysToOne(m_globalMagnitudeErrorV);
            ResizeArraysToOne(m_globalPhaseErrorV);
            ResizeArraysToOne(m_globalDecisionPointV);
            ResizeArraysToOne(m_globalErrorV);
            ResizeArraysToOne(m_globalReferenceV);
            ResizeArraysToOne(m_normalizedCDPV);
            ResizeArraysToOne(m_normalizedCDEV);
            ResizeArraysToOne(m_relativeCDEV);
            ResizeArraysToOne(m_unnormalizedCDPV);
            ResizeArraysToOne(m_unnormalizedCDEV);

            // Clear must precede AddElementsOutputData because the reused tables receive Add
            // calls.
            ClearBebopInterface();
            AddElementsOutputData();
            // Reselects the mediator stored in m_radioLink, undoing any switch made by
            // ResetParameterValuesCDEUplink.
            BebopInterface.setMediator(m_radioLink);
        }

        /// <summary>
        /// Clears the tables and restores every variable to its default, then drops the private
        /// user-entry copies.
        /// </summary>
        public override void ReleaseResources() {
            ClearBebopInterface();
            // The reset defaults include a null Data variable.
            ResetTracesAndScalarResults();

            // The Apply methods obtain these arrays again through Utilities.AllocateArray before
            // writing into them.
            m_activeFlagUserEntryVector = null;
            m_modFormatUserEntryVector = null;
            m_modFormatUserEntryVectorChannel = null;
            m_testModelEntryVector = null;

        } // release buffers & free arrays & ...

        #region Execute Methods

        /// <summary>
        /// Execute(), Execute(string command) and Setup() methods are all called from the MAC interface when measurement button is pushed.
        /// </summary>
        public override void Setup() {
            // A disabled handler ignores Setup; SetupTask also clears m_aborted.
            if (!m_Enabled) {
                return;
            }

            SetupTask();

            // Clearing m_aborted lets the next analysis proceed past its abort checks.
            m_aborted = false;
        }

        public override void Execute() {
            // Does nothing while disabled.
            if (!m_Enabled) {
                return;
            }

            // In sync mode the work runs inline; ExecuteTask only writes trace lines.
            if (m_isSyncMode) {
                ExecuteTask();
                return;
            }
            // Queues ExecuteTask on the engine thread.
            m_thread.SignalEvent("Execute"); // Notes: SignalEvent is a method that is defined in the EngineThread class
        }

        /// <summary>
        /// Initializes new user analysis tasks based on command.
        /// </summary>
        /// <param name="command"></param>
        public void Execute(string command) {
            // Ignored while disabled; it uses m_thread directly, which exists only when the
            // handler was built without sync mode.
            if (!m_Enabled) {
                return;
            }

            // For example the command "CdpMeasure" signals "ExecuteCdpMeasure", which the
            // constructor bound to ExecuteTaskCdpMeasure.
            string methodName = $"Execute{command}";
            m_thread.SignalEvent(methodName); // example methodName = "ExecuteDemodSymbol"   
        }
        #endregion

        private void CreateErrorAndWarningTable() {
            // One entry per slot plus the global slot, matching the composite loop's highest
            // index.
            Utilities.AllocateArray(ref m_errorCompositeAnalysisInSlot, m_maxTotalNumSlots + 1);
        }

        /// <summary>
        /// Restores every parameter and result variable to its default, mostly the same values
        /// ConstructVariables registers.
        /// </summary>
        protected void ResetTracesAndScalarResults() {
            double[] d = new double[1];
            // Fresh one-element placeholders shared by the array-valued variables set below.
            float[] f = new float[1];
            int[] iarray = new int[1];
            bool[] barray = new bool[1];	// Array buffer for BIT(s) type

            // Assign buffer for default value
            ArrayManager<float> arrayF = new ArrayManager<float>(f);
            // Rebinds initArraySegF to the new one-element buffer before the traces are pointed at
            // it.
            arrayF.AllocSegment(initArraySegF, f.Length);

            // bug fix: PNA 60176(FIO); 2569(External):
            // To setup default value of WCDMA BOP parameters, values are similar to Bebop UI.
            // As yet, there are no measurement instruments to support to run these WCDMA BOP ILP measurments.

            //-------------------------------------
            // Parameter strings and variables
            //-------------------------------------
            m_Variables[NameStrings.DownlinkPrimaryScramblingCodeNumber].Value = 0;
            // Values are assigned rather than added because the keys already exist after
            // ConstructVariables.
            m_Variables[NameStrings.UplinkLongScramblingCodeNumber].Value = 0;
            m_Variables[NameStrings.ScramblerAutoDetectionFlag].Value = false;
            m_Variables[NameStrings.HSDPAConstellationVersion].Value = 0;
            m_Variables[NameStrings.IorQBurst].Value = 0;
            m_Variables[NameStrings.ActiveFlagUserEntryV].Value = f; // ActiveFlagUserEntryV is a vector valued parameter.  This an instance where using an array is acceptable.
            m_Variables[NameStrings.ActiveIDMode].Value = WcdmaDemodCommon.ActiveIDModeType.FULL_AUTO;
            // Reset to the no-model entry, so ApplyCompositeAnalysis takes the user-entry path if
            // USER_ENTRY is chosen.
            m_Variables["TestModelId"].Value = WcdmaTestModelEntry.TestModelIdOf3gpp.NO_MODEL; 
            m_Variables[NameStrings.ActiveIDPowerThresholdInDB].Value = 0.0f;
            m_Variables[NameStrings.Alpha].Value = 0.22f;
            m_Variables[NameStrings.SkipRxFilter].Value = false;
            m_Variables[NameStrings.AnalysisMode].Value = WcdmaDemodCommon.AnalysisModeEnum.FREE_RUN;
            m_Variables[NameStrings.CalculateEVMWithoutHeadAndTail].Value = false;
            m_Variables[NameStrings.ChannelAnalysisPhaseOffset].Value = 0.0f;
            m_Variables[NameStrings.CodeLevelForPkCDE].Value = 8;
            m_Variables[NameStrings.CodeWordLength].Value = 2;
            m_Variables[NameStrings.CompensateIQImpairments].Value = false;
            m_Variables["receiverMode"].Value = false;
            m_Variables[NameStrings.DemodAnalysisCodeIndex].Value = 0;
            m_Variables[NameStrings.DemodAnalysisCodeLevel].Value = 8;
            m_Variables[NameStrings.DemodAnalysisIQPart].Value = "Q_PART";
            m_Variables[NameStrings.DemodAnalysisPCGInterval].Value = 1;
            m_Variables[NameStrings.DemodAnalysisPCGOffset].Value = 0;
            m_Variables[NameStrings.DerivedSpecFlag].Value = false;
            m_Variables[NameStrings.DesiredSlotIndex].Value = 0;
            m_Variables[NameStrings.DisableFrequencyCompensation].Value = false;
            m_Variables[NameStrings.DisablePhaseCompensation].Value = false;
            m_Variables[NameStrings.DisableSlotBySlotFreqCompen].Value = false;
            m_Variables[NameStrings.DoPreFrequencyEstimationFlag].Value = false;
            m_Variables[NameStrings.EnableDemodOnlyMode].Value = false;
            m_Variables[NameStrings.EnableHSDPAFeatures].Value = true;
            m_Variables[NameStrings.EnableEHSPAFeatures].Value = true;
            m_Variables[NameStrings.EnableMultiChannelTimingCompensation].Value = false;
            m_Variables[NameStrings.EstimateIQImpairments].Value = false;
            m_Variables[NameStrings.EvmIncludingIQOffset].Value = true;
            m_Variables[NameStrings.IqVectorRatio].Value = 1.0f;
            m_Variables[NameStrings.HSDPCCHBurst].Value = 0;
            m_Variables[NameStrings.LeastSignificantBitFirst].Value = false;
            m_Variables[NameStrings.MAryModemPhaseOffset].Value = 0.0;
            m_Variables[NameStrings.MaximumCodeLevel].Value = 9;
            m_Variables[NameStrings.MinimumCodeLevelDownlink].Value = 2;
            m_Variables[NameStrings.MinimumCodeLevelUplink].Value = 2;
            m_Variables[NameStrings.ModFormatIDMode].Value = 0;
            m_Variables[NameStrings.ModFormatUserEntryV].Value = f;
            m_Variables[NameStrings.ModFormatIDModeChannel].Value = 0;
            m_Variables[NameStrings.MultiCarrierFilter].Value = true;
            m_Variables[NameStrings.PnOffset].Value = 0;
            m_Variables[NameStrings.PowerBurst].Value = 0;
            m_Variables[NameStrings.PreambleSignature].Value = 0;
            // Same 7.5 MHz default as at construction.
            m_Variables[NameStrings.SamplingFrequency].Value = 7.5e6; // default Sampling Freq is 7.5MHz
            m_Variables[NameStrings.SignalChipRate].Value = 3.84e6f;
            m_Variables[NameStrings.SpectralInversion].Value = false;
            m_Variables[NameStrings.StateCodeWordBitV].Value = barray;
            m_Variables[NameStrings.StateCodeWordBitVCwl].Value = 2;
            m_Variables[NameStrings.SuppressSCHFlag].Value = true;
            m_Variables[NameStrings.SymbolBasedSyncCodeIndex].Value = 0;
            m_Variables[NameStrings.SymbolBasedSyncCodeLevel].Value = 9;
            m_Variables[NameStrings.SyncModeSelectionDownlink].Value = WcdmaDemodCommon.NextBopSyncModeDownlinkType.CPICH_SYNCFLOW;
            m_Variables[NameStrings.SyncModeSelectionUplink].Value = WcdmaDemodCommon.NextBopSyncModeUplinkType.DPCCH_SYNC;
            m_Variables[NameStrings.SyncSlotFormat].Value = "0";
            m_Variables[NameStrings.SyncWithInvertedSCH].Value = true;
            m_Variables[NameStrings.TDPCHDetectionMode].Value = 0;
            m_Variables[NameStrings.TDPCHUserEntryValue].Value = 0;
            // Reset uses 16 slots, while ConstructVariables registers 46.
            m_Variables[NameStrings.TotalNumSlots].Value = 16; 
            m_Variables[NameStrings.TxDiversityMode].Value = WcdmaDemodCommon.WCDMATxDiversityModeType.DISABLED;
            m_Variables[NameStrings.UseClientCodeWords].Value = false;
            m_Variables[NameStrings.UseMultiChannelEstimator].Value = false;
            m_Variables[NameStrings.SCCPCHCodeIndex].Value = 3;
            m_Variables[NameStrings.SCCPCHCodeLevel].Value = 8;
            m_Variables[NameStrings.SyncConfig].Value = 1;
            m_Variables[NameStrings.AdaptiveSyncConfig].Value = 4;
            m_Variables[NameStrings.FineTimingFlag].Value = false;
            m_Variables[NameStrings.DisableTimingCompensation].Value = false;

            //-------------------------------------
            // Trace strings and variables
            //-------------------------------------
            m_Variables[NameStrings.Data].Value = null; // set data to null.
            // Array results point back at the shared one-element placeholder.
            m_Variables[NameStrings.ActiveChannelListV].Value = f;
            m_Variables[NameStrings.ActiveChannelTauV].Value = f;
            m_Variables[NameStrings.ActiveChannelThetaV].Value = f;
            m_Variables[NameStrings.BurstedChannelFlag].Value = false;
            m_Variables[NameStrings.BurstedChannelFlagI].Value = false;
            m_Variables[NameStrings.BurstedChannelFlagQ].Value = false;
            m_Variables[NameStrings.ChannelAnalysisDemodulatedSymbolBV].Value = barray;
            m_Variables[NameStrings.ChannelAnalysisDemodulatedSymbolBVCwl].Value = 2;
            m_Variables[NameStrings.ChannelAnalysisDespreadSymbolPowerV].Value = initArraySegF;
            m_Variables[NameStrings.ChannelAnalysisDespreadSymbolV].Value = initArraySegF;
            m_Variables[NameStrings.ChannelAnalysisModFormat].Value = WcdmaDemodCommon.NextBopModFormatType.QPSK;
            m_Variables[NameStrings.DescrambledChipV].Value = initArraySegF;
            m_Variables[NameStrings.DetectedPreambleSignature].Value = 0;
            m_Variables[NameStrings.FirstPcgIndex].Value = 0;
            m_Variables[NameStrings.GlobalDecisionPointV].Value = initArraySegF;
            // One point per decision, matching the output table default.
            m_Variables[NameStrings.GlobalEVMPointsPerDecision].Value = 1;
            m_Variables[NameStrings.GlobalEVMV].Value = initArraySegF;
            m_Variables[NameStrings.GlobalErrorV].Value = initArraySegF;
            m_Variables[NameStrings.GlobalGainImbalance].Value = 0.0;
            m_Variables[NameStrings.GlobalIQOffset].Value = 0.0;
            m_Variables[NameStrings.GlobalMagnitudeErrorV].Value = initArraySegF;
            m_Variables[NameStrings.GlobalPeakEVM].Value = 0.0;
            m_Variables[NameStrings.GlobalPeakEVMIndex].Value = 0;
            m_Variables[NameStrings.GlobalPeakMagErrorIndex].Value = 0;
            m_Variables[NameStrings.GlobalPeakMagnitudeError].Value = 0.0;
            m_Variables[NameStrings.GlobalPeakPhaseError].Value = 0.0;
            m_Variables[NameStrings.GlobalPeakPhaseErrorIndex].Value = 0;
            m_Variables[NameStrings.GlobalPhaseErrorV].Value = initArraySegF;
            m_Variables[NameStrings.GlobalPhaseOffsetInDegs].Value = 0.0;
            m_Variables[NameStrings.GlobalQuadratureError].Value = 0.0;
            m_Variables[NameStrings.GlobalReferenceV].Value = initArraySegF;
            m_Variables[NameStrings.GlobalRho].Value = 0.0;
            m_Variables[NameStrings.GlobalRmsEVM].Value = 0.0;
            m_Variables[NameStrings.GlobalRmsFrequencyError].Value = 0.0;
            m_Variables[NameStrings.GlobalRmsMagnitudeError].Value = 0.0;
            m_Variables[NameStrings.GlobalRmsPhaseError].Value = 0.0;
            m_Variables[NameStrings.ModFormatListV].Value = f;
            m_Variables[NameStrings.NormalizedCDEV].Value = initArraySegF;
            m_Variables[NameStrings.NormalizedCDPV].Value = initArraySegF;
            m_Variables[NameStrings.RelativeCDEV].Value = initArraySegF;
            m_Variables[NameStrings.NormalizedPSCHPowerInDB].Value = 0.0f;
            m_Variables[NameStrings.NormalizedSSCHPowerInDB].Value = 0.0f;
            m_Variables[NameStrings.NumActiveChannels].Value = 0;
            m_Variables[NameStrings.PeakActiveCdeCodeIndex].Value = 0;
            m_Variables[NameStrings.PeakActiveCdeCodeLevel].Value = 0;
            // The IQ part results return to the enum default, replacing any int copied from a slot
            // table.
            m_Variables[NameStrings.PeakActiveCdeIQPart].Value = WcdmaDemodCommon.DemodIQPartType.DEMOD_Q_PART;
            m_Variables[NameStrings.PeakActiveCdeValue].Value = 0.0f;
            m_Variables[NameStrings.PeakCdeCodeIndex].Value = 0;
            m_Variables[NameStrings.PeakCdeCodeLevel].Value = 0;
            m_Variables[NameStrings.PeakCdeIQPart].Value = WcdmaDemodCommon.DemodIQPartType.DEMOD_Q_PART;
            m_Variables[NameStrings.PeakCdeValue].Value = 0.0f;
            m_Variables[NameStrings.PschIsInverted].Value = false;
            m_Variables[NameStrings.SschIsInverted].Value = false;
            m_Variables[NameStrings.SyncSlotFormatUsed].Value = 0;
            m_Variables[NameStrings.SymbolDecisionPointV].Value = initArraySegF;
            m_Variables[NameStrings.SymbolEVMV].Value = initArraySegF;
            m_Variables[NameStrings.SymbolErrorV].Value = initArraySegF;
            m_Variables[NameStrings.SymbolMagnitudeErrorV].Value = initArraySegF;
            m_Variables[NameStrings.SymbolPeakEVM].Value = 0.0;
            m_Variables[NameStrings.SymbolPeakEVMIndex].Value = 0;
            m_Variables[NameStrings.SymbolPeakMagErrorIndex].Value = 0;
            m_Variables[NameStrings.SymbolPeakMagnitudeError].Value = 0.0;
            m_Variables[NameStrings.SymbolPeakPhaseError].Value = 0.0;
            m_Variables[NameStrings.SymbolPeakPhaseErrorIndex].Value = 0;
            m_Variables[NameStrings.SymbolPhaseErrorV].Value = initArraySegF;
            m_Variables[NameStrings.SymbolPowerOnOffBV].Value = barray;
            m_Variables[NameStrings.SymbolPowerOnOffBVCwl].Value = 2;
            m_Variables[NameStrings.SymbolReferenceV].Value = initArraySegF;
            m_Variables[NameStrings.SymbolRho].Value = 0.0;
            m_Variables[NameStrings.SymbolRmsEVM].Value = 0.0;
            m_Variables[NameStrings.SymbolRmsMagnitudeError].Value = 0.0;
            m_Variables[NameStrings.SymbolRmsPhaseError].Value = 0.0;
            m_Variables[NameStrings.SyncFrequencyErrorInHz].Value = 0.0;
            m_Variables[NameStrings.TDPCHConfidenceLevelInPercent].Value = 0.0;
            m_Variables[NameStrings.TDPCHNumPilotBits].Value = 0;
            // The status string returns to "TBD".
            m_Variables[NameStrings.TDPCHStatus].Value = "TBD";
            m_Variables[NameStrings.TDPCHValue].Value = 0;
            m_Variables[NameStrings.TimeOffset].Value = 0.0;
            m_Variables[NameStrings.TotalPowerFullLengthInDBm].Value = 0.0f;
            m_Variables[NameStrings.TotalPowerInThisSlotInDBm].Value = 0.0f;
            m_Variables[NameStrings.UnnormalizedCDEV].Value = initArraySegF;
            m_Variables[NameStrings.UnnormalizedCDPV].Value = initArraySegF;
            m_Variables[NameStrings.UnnormalizedPSCHPowerInDBm].Value = 0.0f;
            m_Variables[NameStrings.UnnormalizedSSCHPowerInDBm].Value = 0.0f;
            m_Variables[NameStrings.SyncConfigUsed].Value = 0;
            m_Variables[NameStrings.SyncSlotFormatUsed].Value = 0;
            m_Variables[NameStrings.IOffset].Value = 0.0;
            m_Variables[NameStrings.QOffset].Value = 0.0;
            // The last result reset; it uses the same key the slot table fills.
            m_Variables[NameStrings.DownlinkScramblingCodeDetected].Value = 0;
        }

        /// <summary>
        /// Sets each segment's visible length to 1. Segments whose MaxLength is 0, such as ones
        /// never allocated, are skipped instead of resized.
        /// </summary>
        protected void ResizeArraysToOne(ArraySegmentEx<float>[] arrays) {
            // The array itself must not be null, so this needs OnAllocateArraySegments to have
            // created the per-slot arrays.
            foreach (ArraySegmentEx<float> array in arrays) {
                // Some (also other Array-Backing code) will give an error if attempting to resize past the max length of the segment
                if (array.MaxLength >= 1) {
                    array.Resize(1);
                }
            }
        }

        /// <summary>
        /// Sets radio link for WCDMA
        /// </summary>
        public void SetRadioDevice() {
            // Reapplies the stored mediator, for example after a static reset switched the
            // interface to uplink.
            BebopInterface.setMediator(m_radioLink);
        }

        /// <summary>
        /// Maps an analysis name to a Bebop measurement. Any unmatched name selects NEXTBOP_CDM;
        /// "CaptureThroughAnalysis", used by the demod-symbol tasks, reaches NEXTBOP_CDM this way.
        /// </summary>
        public void SetAnalysisMode (string analysisMode) {
            if (analysisMode == "CompositeAnalysis") {
                // The composite analysis runs NEXTBOP_CDE.
                BebopInterface.setMeasurement("NEXTBOP_CDE");
            } else if (analysisMode == "ChannelAnalysis") {
                BebopInterface.setMeasurement("NEXTBOP_CAU");
            }else if (analysisMode == "SyncEVM") {
                BebopInterface.setMeasurement("NEXTBOP_SYNCEVM");
            }else if (analysisMode == "IFSpan") {
                BebopInterface.setMeasurement("IFSPAN");
            } else {
                // The fallback selects the capture-through measurement.
                BebopInterface.setMeasurement("NEXTBOP_CDM");
            }        
        }

        /// <summary>
        /// Builds the composite (CDE) setup: fetch hardware setup and current parameters, overwrite
        /// them from m_Variables by link, then setParameterData, init and refetch the hardware
        /// setup. SetAnalysisMode("CompositeAnalysis") must come first so the fetched table belongs
        /// to CDE.
        /// </summary>
        public void ApplyCompositeAnalysis() {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyCompositeAnalysis", "BebopCdpWcdmaHandler");

            // Each call replaces m_noError, so only the last call's status remains.
            m_noError = BebopInterface.getHWSetupData(m_hwSetupData, true);
            m_noError = BebopInterface.getParameterData(m_parameterDataCde, true);

            //------------------ Parameters -------------------------------------------
            m_parameterDataCde["enableHSDPAFeatures"] = EnableHSDPAFeatures;
            // EHSPA is forwarded only with HSDPA on; for example HSDPA false with EHSPA true sends
            // false.
            if (EnableHSDPAFeatures == true) {
                m_parameterDataCde["enableEHSPAFeatures"] = EnableEHSPAFeatures;
            }
            else {
                m_parameterDataCde["enableEHSPAFeatures"] = false;
            }

            // Chosen per link and reused by the test-model generation below.
            int minimumCodeLevel;
            // Downlink sends scrambling code, burst, SCH and diversity settings; the uplink branch
            // sends long-code, preamble and slot format settings instead.
            if (RadioLink == "WCDMADownlink") {
                m_parameterDataCde["3gppDownlinkPrimaryScramblingCodeNumber"] = m_Variables[NameStrings.DownlinkPrimaryScramblingCodeNumber].Value;
                m_parameterDataCde["scramblerAutoDetectionFlag"] = m_Variables[NameStrings.ScramblerAutoDetectionFlag].Value;
                m_parameterDataCde["IorQBurst"] = m_Variables[NameStrings.IorQBurst].Value;
                m_parameterDataCde["powerBurst"] = m_Variables[NameStrings.PowerBurst].Value;
                m_parameterDataCde["suppressSCHFlag"] = m_Variables[NameStrings.SuppressSCHFlag].Value;
                // The PSCH and SSCH elimination parameters both follow SuppressSCHFlag.
                m_parameterDataCde["eliminatePSCHForDemodAnalysis"] = m_Variables[NameStrings.SuppressSCHFlag].Value;
                m_parameterDataCde["eliminateSSCHForDemodAnalysis"] = m_Variables[NameStrings.SuppressSCHFlag].Value;
                m_parameterDataCde["syncModeSelection"] = m_Variables[NameStrings.SyncModeSelectionDownlink].Value;
                m_parameterDataCde["syncWithInvertedSCH"] = m_Variables[NameStrings.SyncWithInvertedSCH].Value;
                // The diversity mode is stored as an enum and unboxed as int before sending.
                m_parameterDataCde["txDiversityMode"] = (int)m_Variables[NameStrings.TxDiversityMode].Value;
                minimumCodeLevel = (int)m_Variables[NameStrings.MinimumCodeLevelDownlink].Value;
                m_parameterDataCde["minimumCodeLevel"] = minimumCodeLevel;
                m_parameterDataCde["SCCPCHCodeIndex"] = m_Variables[NameStrings.SCCPCHCodeIndex].Value;
                m_parameterDataCde["SCCPCHCodeLevel"] = m_Variables[NameStrings.SCCPCHCodeLevel].Value;
            }
            else {
                // Uplink leaves the downlink-only parameters at whatever getParameterData
                // returned.
                m_parameterDataCde["3gppUplinkLongScramblingCodeNumber"] = m_Variables[NameStrings.UplinkLongScramblingCodeNumber].Value;
                m_parameterDataCde["calculateEVMWithoutHeadAndTail"] = m_Variables[NameStrings.CalculateEVMWithoutHeadAndTail].Value;
                m_parameterDataCde["doPreFrequencyEstimationFlag"] = m_Variables[NameStrings.DoPreFrequencyEstimationFlag].Value;
                m_parameterDataCde["preambleSignature"] = m_Variables[NameStrings.PreambleSignature].Value;
                m_parameterDataCde["syncSlotFormat"] = m_Variables[NameStrings.SyncSlotFormat].Value;
                m_parameterDataCde["syncModeSelection"] = m_Variables[NameStrings.SyncModeSelectionUplink].Value;
                minimumCodeLevel = (int)m_Variables[NameStrings.MinimumCodeLevelUplink].Value;
                m_parameterDataCde["minimumCodeLevel"] = minimumCodeLevel;
                m_parameterDataCde["HSDPCCHBurst"] = m_Variables[NameStrings.HSDPCCHBurst].Value;
            }

            m_parameterDataCde["symbolBasedSyncCodeIndex"] = m_Variables[NameStrings.SymbolBasedSyncCodeIndex].Value;
            m_parameterDataCde["symbolBasedSyncCodeLevel"] = m_Variables[NameStrings.SymbolBasedSyncCodeLevel].Value;
            m_parameterDataCde["activeIDMode"] = m_Variables[NameStrings.ActiveIDMode].Value;
            // USER_ENTRY takes either a no-model path with user vectors or a 3GPP test model path;
            // every other mode sends modFormatIDMode 0.
            if ((WcdmaDemodCommon.ActiveIDModeType)m_parameterDataCde["activeIDMode"] == WcdmaDemodCommon.ActiveIDModeType.USER_ENTRY) {
                // 0 means no model; any other value is cast to TestModelIdOf3gpp.
                int testModelId = (int)m_Variables["TestModelId"].Value;
                // With no model, the user vectors are used only if they are long enough.
                if (testModelId == 0) {// no model
                    // Read as float arrays; either may be null.
                    float[] activeFlagUserEntryV = (float[])m_Variables[NameStrings.ActiveFlagUserEntryV].Value;
                    float[] modFormatUserEntryV = (float[])m_Variables[NameStrings.ModFormatUserEntryV].Value;
                    // Downlink needs both active flags and mod formats; uplink sends only active
                    // flags.
                    if (RadioLink == "WCDMADownlink") {
                        // If either vector is null or shorter than 1020, nothing is written here
                        // and modFormatIDMode keeps the value getParameterData returned.
                        if (activeFlagUserEntryV != null && activeFlagUserEntryV.Length >= 1020 &&
                            modFormatUserEntryV != null && modFormatUserEntryV.Length >= 1020) {
                            // Private copies of the first 1020 entries; longer user vectors are
                            // truncated to 1020.
                            Utilities.AllocateArray(ref m_activeFlagUserEntryVector, 1020);
                            Utilities.AllocateArray(ref m_modFormatUserEntryVector, 1020);
                            for (int ii = 0; ii < 1020; ii++) {
                                m_activeFlagUserEntryVector[ii] = activeFlagUserEntryV[ii];
                                m_modFormatUserEntryVector[ii] = modFormatUserEntryV[ii];
                            }

                            //This pattern accesses the elements of arrays through a third party ManagedVector class that wraps an array-backing system
                            //This system is costly and should be optimized eventually
                            ManagedVector activeFlagV = (ManagedVector)m_parameterDataCde["activeFlagUserEntryV"];
                            // Reuses the ManagedVector objects already in the parameter table, so
                            // getParameterData must supply ManagedVectors under both keys.
                            ManagedVector modFormatV = (ManagedVector)m_parameterDataCde["modFormatUserEntryV"];
                            activeFlagV.Data = m_activeFlagUserEntryVector;
                            activeFlagV.DataStartIndex = 0;
                            activeFlagV.Length = 1020;
                            modFormatV.Data = m_modFormatUserEntryVector;
                            modFormatV.DataStartIndex = 0;
                            modFormatV.Length = 1020;

                            m_parameterDataCde["activeFlagUserEntryV"] = activeFlagV;
                            // 9 tells Bebop to take mod formats from modFormatUserEntryV.
                            m_parameterDataCde["modFormatIDMode"] = 9;
                            m_parameterDataCde["modFormatUserEntryV"] = modFormatV;
                        }
                    }
                    else {
                        // Uplink sends only the active flags, with modFormatIDMode 0.
                        if (activeFlagUserEntryV != null && activeFlagUserEntryV.Length >= 1020) {
                            Utilities.AllocateArray(ref m_activeFlagUserEntryVector, 1020);
                            for (int ii = 0; ii < 1020; ii++) {
                                m_activeFlagUserEntryVector[ii] = activeFlagUserEntryV[ii];
                            }

                            //This pattern accesses the elements of arrays through a third party ManagedVector class that wraps an array-backing system
                            //This system is costly and should be optimized eventually
                            ManagedVector activeFlagV = (ManagedVector)m_parameterDataCde["activeFlagUserEntryV"];
                            // Only the first 1020 user flags are sent.
                            activeFlagV.Data = m_activeFlagUserEntryVector;
                            activeFlagV.DataStartIndex = 0;
                            activeFlagV.Length = 1020;
                            m_parameterDataCde["activeFlagUserEntryV"] = activeFlagV;
                            // Uplink always uses automatic mod format detection on this path.
                            m_parameterDataCde["modFormatIDMode"] = 0;
                        }
                    }
                }
                else {// test model
                    // The test model vector is generated from the model id and the link's minimum
                    // code level.
                    Utilities.AllocateArray(ref m_testModelEntryVector, 1020);
                    WcdmaTestModelEntry.GenTestModel(
                        (WcdmaTestModelEntry.TestModelIdOf3gpp)testModelId,
                        minimumCodeLevel,
                        ref m_testModelEntryVector);

                    //This pattern accesses the elements of arrays through a third party ManagedVector class that wraps an array-backing system
                    //This system is costly and should be optimized eventually
                    ManagedVector outputVector = (ManagedVector)m_parameterDataCde["activeFlagUserEntryV"];
                    // Bebop reads the generated vector directly through this wrapper.
                    outputVector.Data = m_testModelEntryVector;
                    outputVector.DataStartIndex = 0;
                    outputVector.Length = m_testModelEntryVector.Length;
                    m_parameterDataCde["activeFlagUserEntryV"] = outputVector;
                    // The user's ModFormatIDMode is used here, unlike the no-model path's fixed 9
                    // or 0.
                    int modFormatIDMode = (int)m_Variables[NameStrings.ModFormatIDMode].Value;
                    m_parameterDataCde["modFormatIDMode"] = modFormatIDMode;
                    // Only 9 forwards the user mod format vector; any other value is sent as 0
                    // below.
                    if (modFormatIDMode == 9) {
                        //This pattern accesses the elements of arrays through a third party ManagedVector class that wraps an array-backing system
                        //This system is costly and should be optimized eventually
                        ManagedVector modFormatV = (ManagedVector)m_parameterDataCde["modFormatUserEntryV"];
                        // The user's array is passed directly without a copy and keeps its own
                        // length.
                        float[] modFormatUserEntryV = (float[])(m_Variables[NameStrings.ModFormatUserEntryV].Value);
                        modFormatV.Data = modFormatUserEntryV;
                        modFormatV.DataStartIndex = 0;
                        modFormatV.Length = modFormatUserEntryV.Length;
                        m_parameterDataCde["modFormatUserEntryV"] = modFormatV;

                        // 3GPP generated vector is not used for the modFormatUserEntryV .
                    }
                    else {
                        // Overrides the value set above, so only 9 survives.
                        m_parameterDataCde["modFormatIDMode"] = 0;
                    }
                }
            }
            else {
                // Automatic mode, or any mode other than USER_ENTRY, clears the mod format mode.
                m_parameterDataCde["modFormatIDMode"] = 0;
            }

            // These parameters are sent unchanged for both links.
            m_parameterDataCde["activeIDPowerThresholdInDB"] = m_Variables[NameStrings.ActiveIDPowerThresholdInDB].Value;
            m_parameterDataCde["alpha"] = m_Variables[NameStrings.Alpha].Value;
            m_parameterDataCde["skipRxFilter"] = m_Variables[NameStrings.SkipRxFilter].Value;
            m_parameterDataCde["codeLevelForPkCDE"] = m_Variables[NameStrings.CodeLevelForPkCDE].Value;
            m_parameterDataCde["codeWordLength"] = m_Variables[NameStrings.CodeWordLength].Value;
            m_parameterDataCde["compensateIQImpairments"] = m_Variables[NameStrings.CompensateIQImpairments].Value;
            m_parameterDataCde["receiverMode"] = m_Variables["receiverMode"].Value;
            m_parameterDataCde["enableDemodOnlyMode"] = m_Variables[NameStrings.EnableDemodOnlyMode].Value;
            m_parameterDataCde["enableMultiChannelTimingCompensation"] = m_Variables[NameStrings.EnableMultiChannelTimingCompensation].Value;
            m_parameterDataCde["estimateIQImpairments"] = m_Variables[NameStrings.EstimateIQImpairments].Value;
            m_parameterDataCde["evmIncludingIQOffset"] = m_Variables[NameStrings.EvmIncludingIQOffset].Value;
            m_parameterDataCde["iqVectorRatio"] = m_Variables[NameStrings.IqVectorRatio].Value;
            m_parameterDataCde["maximumCodeLevel"] = m_Variables[NameStrings.MaximumCodeLevel].Value;
            m_parameterDataCde["samplingFrequency"] = m_Variables[NameStrings.SamplingFrequency].Value;
            m_parameterDataCde["signalChipRate"] = m_Variables[NameStrings.SignalChipRate].Value;
            m_parameterDataCde["spectralInversion"] = m_Variables[NameStrings.SpectralInversion].Value;
            // Adds the global slot: 16 user slots send 17.
            m_parameterDataCde["totalNumSlots"] = (int)m_Variables[NameStrings.TotalNumSlots].Value + 1;
            m_parameterDataCde["useMultiChannelEstimator"] = m_Variables[NameStrings.UseMultiChannelEstimator].Value;
            m_parameterDataCde["analysisMode"] = m_Variables[NameStrings.AnalysisMode].Value;
            m_parameterDataCde["desiredSlotIndex"] = m_Variables[NameStrings.DesiredSlotIndex].Value;
            m_parameterDataCde["multiCarrierFilter"] = m_Variables[NameStrings.MultiCarrierFilter].Value;
            m_parameterDataCde["disableSlotBySlotFreqCompen"] = m_Variables[NameStrings.DisableSlotBySlotFreqCompen].Value;
            // Read for both links but consulted only on the downlink path.
            WcdmaDemodCommon.NextBopSyncModeDownlinkType syncModeSelectionDownlink = (WcdmaDemodCommon.NextBopSyncModeDownlinkType)m_Variables[NameStrings.SyncModeSelectionDownlink].Value;
            if (RadioLink == "WCDMADownlink") {
                // The sync config chosen by the user is sent only for CPICH or CPICH2 sync flow on
                // downlink.
                if (syncModeSelectionDownlink == 0 || // CPICH_SYNCFLOW
                    syncModeSelectionDownlink == WcdmaDemodCommon.NextBopSyncModeDownlinkType.CPICH2_SYNCFLOW) {
                    m_parameterDataCde["syncConfig"] = m_Variables[NameStrings.SyncConfig].Value;
                }
                else {
                    // Other downlink sync modes get a fixed 1.
                    m_parameterDataCde["syncConfig"] = 1;
                }
            }
            else {
                // Uplink composite analysis always uses sync config 1.
                m_parameterDataCde["syncConfig"] = 1;
            }

            m_parameterDataCde["adaptiveSyncConfig"] = 4; //   NextBopSyncConfigType.USE_REFERENCE_AND_FAST_ADAPTIVE_WITH_RESET
            if (RadioLink == "WCDMADownlink") {
                // Fine timing follows the same downlink CPICH or CPICH2 rule as the sync config.
                if (syncModeSelectionDownlink == 0 || // CPICH_SYNCFLOW
                    syncModeSelectionDownlink == WcdmaDemodCommon.NextBopSyncModeDownlinkType.CPICH2_SYNCFLOW) {
                    m_parameterDataCde["fineTimingFlag"] = m_Variables[NameStrings.FineTimingFlag].Value;
                }
                else {
                    m_parameterDataCde["fineTimingFlag"] = false;
                }
            }
            else{
                // Uplink always disables fine timing here.
                m_parameterDataCde["fineTimingFlag"] = false;
            }

            // A length of -1 with offset 0 is sent in every setup that sets the EVM span.
            m_parameterDataCde["evmOffsetInChips"] = 0;
            m_parameterDataCde["evmLengthInChips"] = -1;

            // Parameters are committed before init, and the hardware setup is fetched again after
            // init so HwSetupData matches the new configuration.
            m_noError = BebopInterface.setParameterData(m_parameterDataCde);
            m_noError = BebopInterface.init();
            m_noError = BebopInterface.getHWSetupData(m_hwSetupData, true);
        }

        /// <summary>
        /// Builds the SyncEVM setup using uplink parameters regardless of RadioLink, with a fixed
        /// sync config and a single slot; SetAnalysisMode("SyncEVM") must select the measurement
        /// first.
        /// </summary>
        public void ApplySyncEVM() {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplySyncEVM", "BebopWcdmaHandler");

            m_noError = BebopInterface.getHWSetupData(m_hwSetupData, true);
            m_noError = BebopInterface.getParameterData(m_parameterDataSyncEVM, true);

            // Same HSDPA/EHSPA gating as the other setups.
            m_parameterDataSyncEVM["enableHSDPAFeatures"] = EnableHSDPAFeatures;
            if (EnableHSDPAFeatures == true) {
                m_parameterDataSyncEVM["enableEHSPAFeatures"] = EnableEHSPAFeatures;
            }
            else {
                m_parameterDataSyncEVM["enableEHSPAFeatures"] = false;
            }

            // Only uplink keys are written; no downlink scrambling or SCH settings are sent.
            m_parameterDataSyncEVM["3gppUplinkLongScramblingCodeNumber"] = m_Variables[NameStrings.UplinkLongScramblingCodeNumber].Value;
            m_parameterDataSyncEVM["calculateEVMWithoutHeadAndTail"] = m_Variables[NameStrings.CalculateEVMWithoutHeadAndTail].Value;
            m_parameterDataSyncEVM["doPreFrequencyEstimationFlag"] = m_Variables[NameStrings.DoPreFrequencyEstimationFlag].Value;
            m_parameterDataSyncEVM["preambleSignature"] = m_Variables[NameStrings.PreambleSignature].Value;
            m_parameterDataSyncEVM["syncSlotFormat"] = m_Variables[NameStrings.SyncSlotFormat].Value;
            m_parameterDataSyncEVM["syncModeSelection"] = m_Variables[NameStrings.SyncModeSelectionUplink].Value;
            int minimumCodeLevelUplink = (int)m_Variables[NameStrings.MinimumCodeLevelUplink].Value;
            m_parameterDataSyncEVM["minimumCodeLevel"] = minimumCodeLevelUplink;
            m_parameterDataSyncEVM["HSDPCCHBurst"] = m_Variables[NameStrings.HSDPCCHBurst].Value;
            m_parameterDataSyncEVM["activeIDMode"] = m_Variables[NameStrings.ActiveIDMode].Value;
            m_parameterDataSyncEVM["activeIDPowerThresholdInDB"] = m_Variables[NameStrings.ActiveIDPowerThresholdInDB].Value;
            m_parameterDataSyncEVM["symbolBasedSyncCodeIndex"] = m_Variables[NameStrings.SymbolBasedSyncCodeIndex].Value;
            m_parameterDataSyncEVM["symbolBasedSyncCodeLevel"] = m_Variables[NameStrings.SymbolBasedSyncCodeLevel].Value;
            // Mod format detection is fixed to automatic for SyncEVM.
            m_parameterDataSyncEVM["modFormatIDMode"] = 0; // NextBopModFormatEstMode.NextBop_ModFormatEst_AUTO
            m_parameterDataSyncEVM["alpha"] = m_Variables[NameStrings.Alpha].Value;
            m_parameterDataSyncEVM["skipRxFilter"] = m_Variables[NameStrings.SkipRxFilter].Value;
            m_parameterDataSyncEVM["codeWordLength"] = m_Variables[NameStrings.CodeWordLength].Value;
            m_parameterDataSyncEVM["compensateIQImpairments"] = m_Variables[NameStrings.CompensateIQImpairments].Value;
            m_parameterDataSyncEVM["enableDemodOnlyMode"] = m_Variables[NameStrings.EnableDemodOnlyMode].Value;
            m_parameterDataSyncEVM["enableMultiChannelTimingCompensation"] = m_Variables[NameStrings.EnableMultiChannelTimingCompensation].Value;
            m_parameterDataSyncEVM["estimateIQImpairments"] = m_Variables[NameStrings.EstimateIQImpairments].Value;
            m_parameterDataSyncEVM["evmIncludingIQOffset"] = m_Variables[NameStrings.EvmIncludingIQOffset].Value;
            m_parameterDataSyncEVM["iqVectorRatio"] = m_Variables[NameStrings.IqVectorRatio].Value;
            m_parameterDataSyncEVM["maximumCodeLevel"] = m_Variables[NameStrings.MaximumCodeLevel].Value;
            m_parameterDataSyncEVM["samplingFrequency"] = m_Variables[NameStrings.SamplingFrequency].Value;
            m_parameterDataSyncEVM["signalChipRate"] = m_Variables[NameStrings.SignalChipRate].Value;
            m_parameterDataSyncEVM["spectralInversion"] = m_Variables[NameStrings.SpectralInversion].Value;
            // Only one slot, matching the single-slot buffers and error index 0 used by
            // SyncEVMAnalysis.
            m_parameterDataSyncEVM["totalNumSlots"] = 1; // For SyncEVM, totalNumSlots has one fixed value based on main shell requirement.
            m_parameterDataSyncEVM["useMultiChannelEstimator"] = m_Variables[NameStrings.UseMultiChannelEstimator].Value;
            m_parameterDataSyncEVM["analysisMode"] = m_Variables[NameStrings.AnalysisMode].Value;
            m_parameterDataSyncEVM["desiredSlotIndex"] = m_Variables[NameStrings.DesiredSlotIndex].Value;
            m_parameterDataSyncEVM["multiCarrierFilter"] = m_Variables[NameStrings.MultiCarrierFilter].Value;
            m_parameterDataSyncEVM["disableSlotBySlotFreqCompen"] = m_Variables[NameStrings.DisableSlotBySlotFreqCompen].Value;
            WcdmaDemodCommon.NextBopSyncModeDownlinkType syncModeSelectionDownlink = (WcdmaDemodCommon.NextBopSyncModeDownlinkType)m_Variables[NameStrings.SyncModeSelectionDownlink].Value;

            // Sync and adaptive sync configs are fixed rather than read from m_Variables.
            m_parameterDataSyncEVM["syncConfig"] = 1; //   NextBopSyncConfigType.DATAAIDED
            m_parameterDataSyncEVM["adaptiveSyncConfig"] = 4; //   NextBopSyncConfigType.USE_REFERENCE_AND_FAST_ADAPTIVE_WITH_RESET
            // Forwarded directly, without the downlink sync-mode test the composite setup applies.
            m_parameterDataSyncEVM["fineTimingFlag"] = m_Variables[NameStrings.FineTimingFlag].Value;
            // Parameters the composite setup leaves alone are set explicitly here.
            m_parameterDataSyncEVM["HSDPAConstellationVersion"] = m_Variables[NameStrings.HSDPAConstellationVersion].Value;
            m_parameterDataSyncEVM["derivedSpecFlag"] = m_Variables[NameStrings.DerivedSpecFlag].Value;
            m_parameterDataSyncEVM["leastSignificantBitFirst"] = m_Variables[NameStrings.LeastSignificantBitFirst].Value;
            m_parameterDataSyncEVM["mAryModemPhaseOffset"] = m_Variables[NameStrings.MAryModemPhaseOffset].Value;
            m_parameterDataSyncEVM["pnOffset"] = m_Variables[NameStrings.PnOffset].Value;
            m_parameterDataSyncEVM["useClientCodeWords"] = m_Variables[NameStrings.UseClientCodeWords].Value;
            m_parameterDataSyncEVM["codeLevelForPkCDE"] = m_Variables[NameStrings.CodeLevelForPkCDE].Value;
            m_parameterDataSyncEVM["evmOffsetInChips"] = 0;
            m_parameterDataSyncEVM["evmLengthInChips"] = -1;

            // Fixed algorithm settings; the star QAM ratios 2, 3 and 4 match the static uplink
            // reset.
            m_parameterDataSyncEVM["useDefaultGrayCodeWords"] = false;
            m_parameterDataSyncEVM["starQAMSecondVsFirstRatio"] = 2.0f;
            m_parameterDataSyncEVM["starQAMThirdVsFirstRatio"] = 3.0f;
            m_parameterDataSyncEVM["starQAMFourthVsFirstRatio"] = 4.0f;
            m_parameterDataSyncEVM["qofFunction"] = 0;
            m_parameterDataSyncEVM["useOldLongCode"] = false;
            m_parameterDataSyncEVM["bCompensateMIMOChannel"] = false;
            m_parameterDataSyncEVM["bHSPAMIMOModeOn"] = false;
            m_parameterDataSyncEVM["CPM_H_Indices"] = 0;
            m_parameterDataSyncEVM["doChannelAnalysisAfterCDE"] = false;
            m_parameterDataSyncEVM["eFreqOffsetModel"] = 0; //NextBop_UserEntryAlgo_OFF
            m_parameterDataSyncEVM["eTimingDelayModel"] = 0; //NextBop_UserEntryAlgo_OFF
            

            // Commit, init, then refresh the hardware setup, the same order as the composite
            // setup.
            m_noError = BebopInterface.setParameterData(m_parameterDataSyncEVM);
            m_noError = BebopInterface.init();
            m_noError = BebopInterface.getHWSetupData(m_hwSetupData, true);
        }

        /// <summary>
        /// Converts the UI strings: "I_PART" gives "BEBOP_I", "Q_PART" gives "BEBOP_Q", and
        /// anything else, including null, gives "BEBOP_IQ".
        /// </summary>
        public string ConvertToBebopIQPartString(String iqPart) {
            string ret;
            if (iqPart == "I_PART") {
                ret = "BEBOP_I";
            }
            else if (iqPart == "Q_PART") {
                ret = "BEBOP_Q";
            }
            else {
                ret = "BEBOP_IQ";
            }
            return ret;
        }


        /// <summary>
        /// Builds the channel (CAU) setup; unlike the composite setup it does not refetch the
        /// hardware setup after init.
        /// </summary>
        public void ApplyChannelAnalysis() {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyChannelAnalysis", "BebopCdpWcdmaHandler");

            m_noError = BebopInterface.getHWSetupData(m_hwSetupData, true);
            m_noError = BebopInterface.getParameterData(m_parameterDataCau, true);

            // Both levels are read up front because the mod format offset below picks one by link.
            int minimumCodeLevelDownlink = (int)m_Variables[NameStrings.MinimumCodeLevelDownlink].Value;
            int minimumCodeLevelUplink = (int)m_Variables[NameStrings.MinimumCodeLevelUplink].Value;
            // The downlink branch sends scrambling, burst and diversity settings; the uplink
            // branch sends long code, IQ part and HS-DPCCH burst.
            if (RadioLink == "WCDMADownlink") {
                m_parameterDataCau["syncModeSelection"] = m_Variables[NameStrings.SyncModeSelectionDownlink].Value;

                // these parameters are only valid for dpsch.
                m_parameterDataCau["3gppDownlinkPrimaryScramblingCodeNumber"] = m_Variables[NameStrings.DownlinkPrimaryScramblingCodeNumber].Value;
                // Downlink parameters; the uplink branch leaves these at the fetched values.
                m_parameterDataCau["IorQBurst"] = m_Variables[NameStrings.IorQBurst].Value;
                m_parameterDataCau["powerBurst"] = m_Variables[NameStrings.PowerBurst].Value;
                m_parameterDataCau["suppressSCHFlag"] = m_Variables[NameStrings.SuppressSCHFlag].Value;
                m_parameterDataCau["txDiversityMode"] = (int)m_Variables[NameStrings.TxDiversityMode].Value;
                m_parameterDataCau["minimumCodeLevel"] = minimumCodeLevelDownlink;
            }
            else {
                // Uplink uses the uplink sync mode.
                m_parameterDataCau["syncModeSelection"] = m_Variables[NameStrings.SyncModeSelectionUplink].Value;

                // these parameters are only valid for the uplink
                m_parameterDataCau["3gppUplinkLongScramblingCodeNumber"] = m_Variables[NameStrings.UplinkLongScramblingCodeNumber].Value;
                
                // The IQ part is converted to Bebop's string form only for uplink.
                m_parameterDataCau["demodAnalysisIQPart"] = ConvertToBebopIQPartString((String)m_Variables[NameStrings.DemodAnalysisIQPart].Value);

                m_parameterDataCau["minimumCodeLevel"] = minimumCodeLevelUplink;
                m_parameterDataCau["HSDPCCHBurst"] = m_Variables[NameStrings.HSDPCCHBurst].Value;
            }

            // Read from m_Variables directly rather than through the property, with the same EHSPA
            // gating.
            m_parameterDataCau["enableHSDPAFeatures"] = m_Variables[NameStrings.EnableHSDPAFeatures].Value;
            if ((bool)m_Variables[NameStrings.EnableHSDPAFeatures].Value == true) {
                m_parameterDataCau["enableEHSPAFeatures"] = m_Variables[NameStrings.EnableEHSPAFeatures].Value;
            }
            else {
                m_parameterDataCau["enableEHSPAFeatures"] = false;
            }

            // T-DPCH detection settings are sent for both links.
            m_parameterDataCau["tDPCHDetectionMode"] = m_Variables[NameStrings.TDPCHDetectionMode].Value;
            m_parameterDataCau["tDPCHUserEntryValue"] = m_Variables[NameStrings.TDPCHUserEntryValue].Value;
            m_parameterDataCau["channelAnalysisPhaseOffset"] = m_Variables[NameStrings.ChannelAnalysisPhaseOffset].Value;
            m_parameterDataCau["codeWordLength"] = m_Variables[NameStrings.CodeWordLength].Value;
            int demodAnalysisCodeLevel = (int)m_Variables[NameStrings.DemodAnalysisCodeLevel].Value;
            int demodAnalysisCodeIndex = (int)m_Variables[NameStrings.DemodAnalysisCodeIndex].Value;
            // Uplink clamps only from above: level 9 and index 300 become 8 and 255, while
            // negative values pass through unchanged.
            if (RadioLink == "WCDMAUplink") {
                if (demodAnalysisCodeLevel > 8) {
                    demodAnalysisCodeLevel = 8;
                }
                if (demodAnalysisCodeIndex > 255) {
                    demodAnalysisCodeIndex = 255;
                }
            }
            // The clamped values are both sent and used for the mod format offset.
            m_parameterDataCau["demodAnalysisCodeLevel"] = demodAnalysisCodeLevel;
            m_parameterDataCau["demodAnalysisCodeIndex"] = demodAnalysisCodeIndex;
            m_parameterDataCau["demodAnalysisPCGInterval"] = m_Variables[NameStrings.DemodAnalysisPCGInterval].Value;
            m_parameterDataCau["demodAnalysisPCGOffset"] = m_Variables[NameStrings.DemodAnalysisPCGOffset].Value;
            m_parameterDataCau["disableFrequencyCompensation"] = m_Variables[NameStrings.DisableFrequencyCompensation].Value;
            m_parameterDataCau["disablePhaseCompensation"] = m_Variables[NameStrings.DisablePhaseCompensation].Value;
            // Keeps the user's flag; the trailing note concerns its future default.
            m_parameterDataCau["enableDemodOnlyMode"] = m_Variables[NameStrings.EnableDemodOnlyMode].Value; // make it TRUE when PSA starts to support downloadable data mode.
            m_parameterDataCau["iqVectorRatio"] = m_Variables[NameStrings.IqVectorRatio].Value;
            m_parameterDataCau["maximumCodeLevel"] = m_Variables[NameStrings.MaximumCodeLevel].Value;
            m_parameterDataCau["disableSlotBySlotFreqCompen"] = m_Variables[NameStrings.DisableSlotBySlotFreqCompen].Value;
            int modFormatIDModeChannel = (int)m_Variables[NameStrings.ModFormatIDModeChannel].Value;
            m_parameterDataCau["modFormatIDMode"] = modFormatIDModeChannel;
            // Mode 9 builds a 1020-entry vector with one user mod format and zeros elsewhere.
            if (modFormatIDModeChannel == 9) {
                // Ensures the private 1020-entry buffer is available before it is zeroed.
                Utilities.AllocateArray(ref m_modFormatUserEntryVectorChannel, 1020);
                // A method to put PMCH( can be 16QAM)signal on the PCCPCH and vice versa
                for (int i = 0; i < 1020; i++) {
                    // Zeroing clears any entry left from an earlier code selection.
                    m_modFormatUserEntryVectorChannel[i] = 0.0f;
                }
                // The offset for the chosen code level comes from WcdmaDemodCommon.GetLevelOffset;
                // offset plus index must stay within 0 to 1019, or the array write throws
                // IndexOutOfRangeException.
                int minimumCodeLevel = (RadioLink == "WCDMADownlink") ? minimumCodeLevelDownlink : minimumCodeLevelUplink;
                int offset = WcdmaDemodCommon.GetLevelOffset(minimumCodeLevel, demodAnalysisCodeLevel);
                WcdmaDemodCommon.NextBopModFormatType userEntryValue = (WcdmaDemodCommon.NextBopModFormatType)m_Variables[NameStrings.ModFormatUserEntryValue].Value;
                m_modFormatUserEntryVectorChannel[offset + demodAnalysisCodeIndex] = (float)userEntryValue;

                //This pattern accesses the elements of ManagedVector array-backed arrays by way of a third party ManagedVector class.
                //This system is costly, and will need optimization at a later time.
                ManagedVector vector = (ManagedVector)m_parameterDataCau["modFormatUserEntryV"];
                // Reuses the table's ManagedVector, so getParameterData must provide one under
                // "modFormatUserEntryV".
                vector.Data = m_modFormatUserEntryVectorChannel;
                vector.DataStartIndex = 0;
                vector.Length = m_modFormatUserEntryVectorChannel.Length;
                m_parameterDataCau["modFormatUserEntryV"] = vector;
            }

            // Sends the slot count plus the global slot.
            m_parameterDataCau["totalNumSlots"] = (int)m_Variables[NameStrings.TotalNumSlots].Value + 1;
            // Unboxed as bool before sending.
            m_parameterDataCau["disableTimingCompensation"] = (bool)m_Variables[NameStrings.DisableTimingCompensation].Value;

            // Commit and init; the hardware setup is not refreshed afterwards.
            m_noError = BebopInterface.setParameterData(m_parameterDataCau);
            m_noError = BebopInterface.init();
        }

        /// <summary>
        /// Builds the capture-through (CDM) setup, combining composite-style sync parameters with
        /// channel-style demod parameters, and refreshes the hardware setup after init.
        /// </summary>
        public void ApplyCaptureThroughAnalysis() {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyCaptureThroughAnalysis", "BebopCdpWcdmaHandler");

            // SetAnalysisMode("CaptureThroughAnalysis") is expected to have selected NEXTBOP_CDM
            // before this fetch.
            m_noError = BebopInterface.getHWSetupData(m_hwSetupData, true);
            m_noError = BebopInterface.getParameterData(m_parameterDataCdm, true);

            int minimumCodeLevelDownlink = (int)m_Variables[NameStrings.MinimumCodeLevelDownlink].Value;
            int minimumCodeLevelUplink = (int)m_Variables[NameStrings.MinimumCodeLevelUplink].Value;
            if (RadioLink == "WCDMADownlink") {
                // Downlink parameters include auto-detection and SCCPCH settings, as in the
                // composite setup.
                m_parameterDataCdm["3gppDownlinkPrimaryScramblingCodeNumber"] = m_Variables[NameStrings.DownlinkPrimaryScramblingCodeNumber].Value;
                m_parameterDataCdm["scramblerAutoDetectionFlag"] = m_Variables[NameStrings.ScramblerAutoDetectionFlag].Value;
                m_parameterDataCdm["IorQBurst"] = m_Variables[NameStrings.IorQBurst].Value;
                m_parameterDataCdm["suppressSCHFlag"] = m_Variables[NameStrings.SuppressSCHFlag].Value;
                m_parameterDataCdm["syncModeSelection"] = m_Variables[NameStrings.SyncModeSelectionDownlink].Value;
                m_parameterDataCdm["syncWithInvertedSCH"] = m_Variables[NameStrings.SyncWithInvertedSCH].Value;
                m_parameterDataCdm["txDiversityMode"] = (int)m_Variables[NameStrings.TxDiversityMode].Value;
                m_parameterDataCdm["minimumCodeLevel"] = minimumCodeLevelDownlink;
                m_parameterDataCdm["SCCPCHCodeIndex"] = m_Variables[NameStrings.SCCPCHCodeIndex].Value;
                m_parameterDataCdm["SCCPCHCodeLevel"] = m_Variables[NameStrings.SCCPCHCodeLevel].Value;
            }
            else {
                // Uplink sends the IQ part alongside the composite-style uplink parameters.
                m_parameterDataCdm["3gppUplinkLongScramblingCodeNumber"] = m_Variables[NameStrings.UplinkLongScramblingCodeNumber].Value;
                m_parameterDataCdm["demodAnalysisIQPart"] = ConvertToBebopIQPartString((String)m_Variables[NameStrings.DemodAnalysisIQPart].Value);
                m_parameterDataCdm["doPreFrequencyEstimationFlag"] = m_Variables[NameStrings.DoPreFrequencyEstimationFlag].Value;
                m_parameterDataCdm["preambleSignature"] = m_Variables[NameStrings.PreambleSignature].Value;
                m_parameterDataCdm["syncSlotFormat"] = m_Variables[NameStrings.SyncSlotFormat].Value;
                m_parameterDataCdm["syncModeSelection"] = m_Variables[NameStrings.SyncModeSelectionUplink].Value;
                m_parameterDataCdm["minimumCodeLevel"] = minimumCodeLevelUplink;
                m_parameterDataCdm["HSDPCCHBurst"] = m_Variables[NameStrings.HSDPCCHBurst].Value;
            }
            // Symbol-based sync parameters are sent for both links.
            m_parameterDataCdm["symbolBasedSyncCodeIndex"] = m_Variables[NameStrings.SymbolBasedSyncCodeIndex].Value;
            m_parameterDataCdm["symbolBasedSyncCodeLevel"] = m_Variables[NameStrings.SymbolBasedSyncCodeLevel].Value;
            m_parameterDataCdm["enableHSDPAFeatures"] = m_Variables[NameStrings.EnableHSDPAFeatures].Value;
            if ((bool)m_Variables[NameStrings.EnableHSDPAFeatures].Value == true) {
                m_parameterDataCdm["enableEHSPAFeatures"] = m_Variables[NameStrings.EnableEHSPAFeatures].Value;
            }
            else {
                m_parameterDataCdm["enableEHSPAFeatures"] = false;
            }

            m_parameterDataCdm["tDPCHDetectionMode"] = m_Variables[NameStrings.TDPCHDetectionMode].Value;
            m_parameterDataCdm["tDPCHUserEntryValue"] = m_Variables[NameStrings.TDPCHUserEntryValue].Value;
            // Alpha and the receive-filter skip are sent here as in the composite setup.
            m_parameterDataCdm["alpha"] = m_Variables[NameStrings.Alpha].Value;
            m_parameterDataCdm["skipRxFilter"] = m_Variables[NameStrings.SkipRxFilter].Value;
            m_parameterDataCdm["channelAnalysisPhaseOffset"] = m_Variables[NameStrings.ChannelAnalysisPhaseOffset].Value;
            m_parameterDataCdm["codeWordLength"] = m_Variables[NameStrings.CodeWordLength].Value;
            int demodAnalysisCodeLevel = (int)m_Variables[NameStrings.DemodAnalysisCodeLevel].Value;
            int demodAnalysisCodeIndex = (int)m_Variables[NameStrings.DemodAnalysisCodeIndex].Value;
            // The same uplink clamp as ApplyChannelAnalysis.
            if (RadioLink == "WCDMAUplink") {
                if (demodAnalysisCodeLevel > 8) {
                    demodAnalysisCodeLevel = 8;
                }
                if (demodAnalysisCodeIndex > 255) {
                    demodAnalysisCodeIndex = 255;
                }
            }
            m_parameterDataCdm["demodAnalysisCodeLevel"] = demodAnalysisCodeLevel;
            m_parameterDataCdm["demodAnalysisCodeIndex"] = demodAnalysisCodeIndex;
            m_parameterDataCdm["demodAnalysisPCGInterval"] = m_Variables[NameStrings.DemodAnalysisPCGInterval].Value;
            m_parameterDataCdm["demodAnalysisPCGOffset"] = m_Variables[NameStrings.DemodAnalysisPCGOffset].Value;
            m_parameterDataCdm["disableFrequencyCompensation"] = m_Variables[NameStrings.DisableFrequencyCompensation].Value;
            m_parameterDataCdm["disablePhaseCompensation"] = m_Variables[NameStrings.DisablePhaseCompensation].Value;
            m_parameterDataCdm["enableDemodOnlyMode"] = m_Variables[NameStrings.EnableDemodOnlyMode].Value; // make it TRUE when PSA starts to support downloadable data mode.
            m_parameterDataCdm["iqVectorRatio"] = m_Variables[NameStrings.IqVectorRatio].Value;
            m_parameterDataCdm["maximumCodeLevel"] = m_Variables[NameStrings.MaximumCodeLevel].Value;
            int modFormatIDModeChannel = (int)m_Variables[NameStrings.ModFormatIDModeChannel].Value;
            m_parameterDataCdm["modFormatIDMode"] = modFormatIDModeChannel;
            // The same single-entry mod format vector as in ApplyChannelAnalysis.
            if (modFormatIDModeChannel == 9) {
                Utilities.AllocateArray(ref m_modFormatUserEntryVectorChannel, 1020);
                // A method to put PMCH( can be 16QAM)signal on the PCCPCH and vice versa
                for (int i = 0; i < 1020; i++) {
                    // Clears the previous selection's entry.
                    m_modFormatUserEntryVectorChannel[i] = 0.0f;
                }
                int minimumCodeLevel = (RadioLink == "WCDMADownlink") ? minimumCodeLevelDownlink : minimumCodeLevelUplink;
                int offset = WcdmaDemodCommon.GetLevelOffset(minimumCodeLevel, demodAnalysisCodeLevel);
                WcdmaDemodCommon.NextBopModFormatType userEntryValue = (WcdmaDemodCommon.NextBopModFormatType)m_Variables[NameStrings.ModFormatUserEntryValue].Value;
                m_modFormatUserEntryVectorChannel[offset + demodAnalysisCodeIndex] = (float)userEntryValue;

                //This pattern accesses the elements of ManagedVector array-backed arrays by way of a third party ManagedVector class.
                //This system is costly, and will need optimization at a later time.
                ManagedVector vector = (ManagedVector)m_parameterDataCdm["modFormatUserEntryV"];
                // Bebop reads the private 1020-entry buffer through the table's wrapper.
                vector.Data = m_modFormatUserEntryVectorChannel;
                vector.DataStartIndex = 0;
                vector.Length = m_modFormatUserEntryVectorChannel.Length;

                m_parameterDataCdm["modFormatUserEntryV"] = vector;
            }

            // Sync configs are fixed here, without the downlink sync-mode test used by the
            // composite setup.
            m_parameterDataCdm["syncConfig"] = 1;
            m_parameterDataCdm["adaptiveSyncConfig"] = 4;
            // Power burst is sent for both links here, whereas the composite setup sends it only
            // on downlink.
            m_parameterDataCdm["powerBurst"] = m_Variables[NameStrings.PowerBurst].Value;
            m_parameterDataCdm["samplingFrequency"] = m_Variables[NameStrings.SamplingFrequency].Value;
            m_parameterDataCdm["signalChipRate"] = m_Variables[NameStrings.SignalChipRate].Value;
            m_parameterDataCdm["spectralInversion"] = m_Variables[NameStrings.SpectralInversion].Value;
            // Slot count plus the global slot.
            m_parameterDataCdm["totalNumSlots"] = (int)m_Variables[NameStrings.TotalNumSlots].Value + 1;
            m_parameterDataCdm["useMultiChannelEstimator"] = m_Variables[NameStrings.UseMultiChannelEstimator].Value;
            m_parameterDataCdm["analysisMode"] = m_Variables[NameStrings.AnalysisMode].Value;
            m_parameterDataCdm["desiredSlotIndex"] = m_Variables[NameStrings.DesiredSlotIndex].Value;
            m_parameterDataCdm["multiCarrierFilter"] = m_Variables[NameStrings.MultiCarrierFilter].Value;
            m_parameterDataCdm["disableSlotBySlotFreqCompen"] = m_Variables[NameStrings.DisableSlotBySlotFreqCompen].Value;

            // Commit, init, then refresh the hardware setup.
            m_noError = BebopInterface.setParameterData(m_parameterDataCdm);
            m_noError = BebopInterface.init();

            m_noError = BebopInterface.getHWSetupData(m_hwSetupData, true);
        }

        /// <summary>
        /// Disposes the engine thread only on a disposing call, but clears the reference in both
        /// cases before the base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing) {

            if (disposing && m_thread != null) {
                m_thread.Dispose();
            }
            // A null thread leaves later async calls with no queue.
            m_thread = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Writes the begin and end trace lines and nothing else.
        /// </summary>
        public void ExecuteTask() {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "BebopCdpWcdmaHandler");
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "BebopCdpWcdmaHandler");
        }
        
        /// <summary>
        /// Runs the composite analysis with a fresh input load, then channel analysis on the same
        /// loaded capture, and raises OnCompleted once at the end.
        /// </summary>
        public void ExecuteTaskCdpMeasure() {
            SetAnalysisMode("CompositeAnalysis");
            ApplyCompositeAnalysis();
            // true reloads Data into Bebop; channel analysis itself never loads input.
            CompositeAnalysis(true);

            // Channel analysis works on the input the composite step just loaded.
            SetAnalysisMode("ChannelAnalysis");
            ApplyChannelAnalysis();
            ChannelAnalysis();
            OnCompleted();

        }

        /// <summary>
        /// Same as CdpMeasure, but false reuses the input already loaded instead of sending Data
        /// again.
        /// </summary>
        public void ExecuteTaskCdpUpdate() {
            SetAnalysisMode("CompositeAnalysis");
            ApplyCompositeAnalysis();
            CompositeAnalysis(false);

            SetAnalysisMode("ChannelAnalysis");
            ApplyChannelAnalysis();
            ChannelAnalysis();
            OnCompleted();

        }
        
        /// <summary>
        /// Reruns only channel analysis on the input already loaded.
        /// </summary>
        public void ExecuteTaskChannelUpdate() {
            SetAnalysisMode("ChannelAnalysis");
            ApplyChannelAnalysis();
            ChannelAnalysis();
            OnCompleted();
        }

        /// <summary>
        /// Republishes the traces of the slot chosen by DemodAnalysisPCGOffset from stored slot
        /// tables, without rerunning the composite analysis, then reruns channel analysis.
        /// </summary>
        public void ExecuteTaskChannelAndSlotOffsetUpdate() {
            TakeTracesBySlotOffset((int)m_Variables[NameStrings.DemodAnalysisPCGOffset].Value);

            SetAnalysisMode("ChannelAnalysis");
            ApplyChannelAnalysis();
            ChannelAnalysis();
            OnCompleted();
        }

        /// <summary>
        /// Only republishes the selected slot's stored results; no analysis runs and OnCompleted is
        /// not raised.
        /// </summary>
        public void ExecuteTaskSlotOffsetUpdate() {
            TakeTracesBySlotOffset((int)m_Variables[NameStrings.DemodAnalysisPCGOffset].Value);
        }

        /// <summary>
        /// Runs the capture-through analysis with a fresh input load.
        /// </summary>
        public void ExecuteTaskDemodSymbol() {
            SetAnalysisMode("CaptureThroughAnalysis");
            ApplyCaptureThroughAnalysis();
            CaptureThroughAnalysis(true);
            OnCompleted();
        }

        /// <summary>
        /// Capture-through analysis reusing the loaded input.
        /// </summary>
        public void ExecuteTaskDemodSymbolUpdate() {
            SetAnalysisMode("CaptureThroughAnalysis");
            ApplyCaptureThroughAnalysis();
            CaptureThroughAnalysis(false);
            OnCompleted();
        }

        /// <summary>
        /// Composite analysis alone with a fresh input load.
        /// </summary>
        public void ExecuteTaskCompositeAnalysis() {
            SetAnalysisMode("CompositeAnalysis");
            ApplyCompositeAnalysis();
            CompositeAnalysis(true);
            OnCompleted();
        }

        /// <summary>
        /// Runs SyncEVM with a fresh input load; it is not among the names the constructor
        /// registers on the engine thread.
        /// </summary>
        public void ExecuteTaskSyncEVMAnalysis() {
            SetAnalysisMode("SyncEVM");
            ApplySyncEVM();
            SyncEVMAnalysis(true);
            OnCompleted();
        }

        /// <summary>
        /// Loads Data as complex interleaved samples; for example 4096 acquisition points sends
        /// 8192 floats.
        /// </summary>
        public virtual void SetInputData() {

            // The vector points at the variable's object rather than copying it.
            m_inputDataVector.Data = m_Variables[NameStrings.Data].Value;
            m_inputDataVector.Type = "Complex";
            int acquisitionPoints = (int)m_Variables[NameStrings.AcquisitionPoints].Value;
            m_inputDataVector.Length = acquisitionPoints * 2;
            m_noError = BebopInterface.setInputData("variableSampledV", m_inputDataVector);
        }

        /// <summary>
        /// Runs NEXTBOP_CDE once per slot, from the global slot 0 to TotalNumSlots inclusive,
        /// storing each slot's outputs in its own table, then publishes the selected slot and the
        /// slot-0 chip trace.
        /// </summary>
        public virtual void CompositeAnalysis(bool IsCaptureDataChanged) {
            // Execute NEXTBOP_CDE
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTaskCompositeAnalysis Begin", "BebopCdpWcdmaHandler");

            // Input data is set outside of the slot loop since it needs to happen only once
            int totalNumSlots = (int)m_Variables[NameStrings.TotalNumSlots].Value;
            // Input is sent only when the capture changed; otherwise the previously loaded data is
            // reused.
            if (IsCaptureDataChanged) {
                m_inputDataVector.Data = m_Variables[NameStrings.Data].Value;
                m_inputDataVector.Type = "Complex";
                int acquisitionPoints = (int)m_Variables[NameStrings.AcquisitionPoints].Value;
                m_inputDataVector.Length = acquisitionPoints * 2;
                m_noError = BebopInterface.setInputData("variableSampledV", m_inputDataVector);
            }

            // Loop from 0, since it includes the global slot (0):
            for (int ii = 0; ii < (totalNumSlots + 1); ii++) {
                // Only slot 0 synchronizes; later slots set skipSynchronization and reuse that
                // result, so slot 0 must run first.
                if (ii == 0) {
                    // Decode the all slots first
                    m_noError = BebopInterface.setInputData("skipSynchronization", false);
                }
                else {
                    // Speed up demodulation for the rest of slots by disabling the synchronization
                    m_noError = BebopInterface.setInputData("skipSynchronization", true);
                }

                // Selects which slot the next go() evaluates.
                m_noError = BebopInterface.setInputData("evmSlotIndex", ii);
                BebopInterface.initFPU();
                BebopInterface.go();
                // The error code is stored before the abort check, so an aborted slot still
                // records its code.
                m_errorCompositeAnalysisInSlot[ii] = BebopInterface.reportError();
                // Aborting returns before this slot's outputs are read, so later slot tables and
                // the published traces keep their earlier values.
                if (m_aborted) {
                    return;
                }
                //Bebop实现了算法和挂面系统脱钩，直接从接口获取结果即可
                m_noError = BebopInterface.getOutputData((Hashtable)m_outputDataSlot[ii], false);
            }

            // Publishes the slot chosen by DemodAnalysisPCGOffset.
            TakeTracesBySlotOffset((int)m_Variables[NameStrings.DemodAnalysisPCGOffset].Value);

            // we need to get the Descrambled Chip V for the no slot selected capture length trace
            RestoreTracesCaptureThrough((Hashtable)m_outputDataSlot[0]);

            // Runs after the selected slot's traces and the slot-0 chip trace are published.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTaskCompositeAnalysis End", "BebopCdpWcdmaHandler");
        }
        
        public void ChannelAnalysis () {
            // Execute NEXTBOP_CAU
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTaskChannelAnalysisUpdate Begin", "BebopCdpWcdmaHandler");

            // Uses the input and parameters already in place; no input is loaded here.
            BebopInterface.initFPU();
            BebopInterface.go();
            // Stored before the abort check, as in the composite loop.
            m_errorChannelAnalysis = BebopInterface.reportError();
            if (m_aborted) {
                return;
            }
            //Bebop实现了算法和挂面系统脱钩，直接从接口中得输出的结果
            m_noError = BebopInterface.getOutputData(m_outputDataCau, true);

            // The bit vector and its code word length come from the same ManagedBitVector.
            m_Variables[NameStrings.ChannelAnalysisDemodulatedSymbolBV].Value = ((ManagedBitVector)m_outputDataCau[NameStrings.ChannelAnalysisDemodulatedSymbolBV]).Data;
            m_Variables[NameStrings.ChannelAnalysisDemodulatedSymbolBVCwl].Value = ((ManagedBitVector)m_outputDataCau[NameStrings.ChannelAnalysisDemodulatedSymbolBV]).CodeWordLength;			
            // Vector results point at the shared CAU/CDM buffers rather than at copies.
            m_Variables[NameStrings.ChannelAnalysisDespreadSymbolPowerV].Value = ((ManagedVector)m_outputDataCau[NameStrings.ChannelAnalysisDespreadSymbolPowerV]).Data;
            m_Variables[NameStrings.ChannelAnalysisDespreadSymbolV].Value = ((ManagedVector)m_outputDataCau[NameStrings.ChannelAnalysisDespreadSymbolV]).Data;
            // Scalars are copied as boxed; their types must match the casts in the result getters.
            m_Variables[NameStrings.ChannelAnalysisModFormat].Value = m_outputDataCau[NameStrings.ChannelAnalysisModFormat];
            m_Variables[NameStrings.SymbolDecisionPointV].Value = ((ManagedVector)m_outputDataCau[NameStrings.SymbolDecisionPointV]).Data;
            m_Variables[NameStrings.SymbolEVMV].Value = ((ManagedVector)m_outputDataCau[NameStrings.SymbolEVMV]).Data;
            m_Variables[NameStrings.SymbolErrorV].Value = ((ManagedVector)m_outputDataCau[NameStrings.SymbolErrorV]).Data;
            m_Variables[NameStrings.SymbolMagnitudeErrorV].Value = ((ManagedVector)m_outputDataCau[NameStrings.SymbolMagnitudeErrorV]).Data;
            m_Variables[NameStrings.SymbolPhaseErrorV].Value = ((ManagedVector)m_outputDataCau[NameStrings.SymbolPhaseErrorV]).Data;
            m_Variables[NameStrings.SymbolReferenceV].Value = ((ManagedVector)m_outputDataCau[NameStrings.SymbolReferenceV]).Data;
            // The symbol EVM scalars replace any values an earlier capture-through run left.
            m_Variables[NameStrings.SymbolPeakEVM].Value = m_outputDataCau[NameStrings.SymbolPeakEVM];
            m_Variables[NameStrings.SymbolPeakEVMIndex].Value = m_outputDataCau[NameStrings.SymbolPeakEVMIndex];
            m_Variables[NameStrings.SymbolPeakMagErrorIndex].Value = m_outputDataCau[NameStrings.SymbolPeakMagErrorIndex];
            m_Variables[NameStrings.SymbolPeakMagnitudeError].Value = m_outputDataCau[NameStrings.SymbolPeakMagnitudeError];
            m_Variables[NameStrings.SymbolPeakPhaseError].Value = m_outputDataCau[NameStrings.SymbolPeakPhaseError];
            m_Variables[NameStrings.SymbolPeakPhaseErrorIndex].Value = m_outputDataCau[NameStrings.SymbolPeakPhaseErrorIndex];
            m_Variables[NameStrings.SymbolRho].Value = m_outputDataCau[NameStrings.SymbolRho];
            m_Variables[NameStrings.SymbolRmsEVM].Value = m_outputDataCau[NameStrings.SymbolRmsEVM];
            m_Variables[NameStrings.SymbolRmsMagnitudeError].Value = m_outputDataCau[NameStrings.SymbolRmsMagnitudeError];
            m_Variables[NameStrings.SymbolRmsPhaseError].Value = m_outputDataCau[NameStrings.SymbolRmsPhaseError];
            // T-DPCH results are copied for both links.
            m_Variables[NameStrings.TDPCHNumPilotBits].Value = m_outputDataCau[NameStrings.TDPCHNumPilotBits];
            m_Variables[NameStrings.TDPCHStatus].Value = m_outputDataCau[NameStrings.TDPCHStatus];
            m_Variables[NameStrings.TDPCHValue].Value = m_outputDataCau[NameStrings.TDPCHValue];
            m_Variables[NameStrings.TDPCHConfidenceLevelInPercent].Value = m_outputDataCau[NameStrings.TDPCHConfidenceLevelInPercent];
            // Power on/off bits and their code word length come from the same bit vector.
            m_Variables[NameStrings.SymbolPowerOnOffBV].Value = ((ManagedBitVector)m_outputDataCau[NameStrings.SymbolPowerOnOffBV]).Data;
            m_Variables[NameStrings.SymbolPowerOnOffBVCwl].Value = ((ManagedBitVector)m_outputDataCau[NameStrings.SymbolPowerOnOffBV]).CodeWordLength;

            if (RadioLink == "WCDMADownlink") {
                m_Variables[NameStrings.BurstedChannelFlag].Value = m_outputDataCau[NameStrings.BurstedChannelFlag];
            }
            else {
                m_Variables[NameStrings.BurstedChannelFlagI].Value = m_outputDataCau[NameStrings.BurstedChannelFlagI];
                m_Variables[NameStrings.BurstedChannelFlagQ].Value = m_outputDataCau[NameStrings.BurstedChannelFlagQ];
            }

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTaskChannelAnalysis End", "BebopCdpWcdmaHandler");
        }

        /// <summary>
        /// Runs NEXTBOP_CDM once, optionally reloading input, then copies the CDM outputs into
        /// m_Variables, adding ImpedanceCompensationInDBm to every unnormalized power.
        /// </summary>
        public void CaptureThroughAnalysis (bool IsCaptureDataChanged) {
            // Execute NEXTBOP_CDM
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTaskCaptureThroughAnalysis Begin", "BebopCdpWcdmaHandler");

            // Pass common setup in measurements that is necessary once.
            if (IsCaptureDataChanged) {
                // Same complex load as SetInputData, done only when the capture changed.
                m_inputDataVector.Data = m_Variables[NameStrings.Data].Value;
                m_inputDataVector.Type = "Complex";
                int acquisitionPoints = (int)m_Variables[NameStrings.AcquisitionPoints].Value;
                m_inputDataVector.Length = acquisitionPoints * 2;
                m_noError = BebopInterface.setInputData("variableSampledV", m_inputDataVector);
            }

            // A single run covers the whole capture.
            BebopInterface.initFPU();
            BebopInterface.go();
            // Stored before the abort check so an aborted run still reports its code.
            m_errorCaptureThroughAnalysis = BebopInterface.reportError();
            if (m_aborted) {
                return;
            }
            //Bebop实现了算法和挂面系统脱钩，直接从接口中得输出的结果
            m_noError = BebopInterface.getOutputData(m_outputDataCdm, true);

            // The compensation is read once and added to each unnormalized power below.
            float impedanceCompensationInDBm = (float)m_Variables["ImpedanceCompensationInDBm"].Value;

            m_Variables[NameStrings.ChannelAnalysisDemodulatedSymbolBV].Value = ((ManagedBitVector)m_outputDataCdm[NameStrings.ChannelAnalysisDemodulatedSymbolBV]).Data;
            m_Variables[NameStrings.ChannelAnalysisDemodulatedSymbolBVCwl].Value = ((ManagedBitVector)m_outputDataCdm[NameStrings.ChannelAnalysisDemodulatedSymbolBV]).CodeWordLength;
            m_Variables[NameStrings.ChannelAnalysisDespreadSymbolPowerV].Value = ((ManagedVector)m_outputDataCdm[NameStrings.ChannelAnalysisDespreadSymbolPowerV]).Data;
            m_Variables[NameStrings.ChannelAnalysisDespreadSymbolV].Value = ((ManagedVector)m_outputDataCdm[NameStrings.ChannelAnalysisDespreadSymbolV]).Data;
            m_Variables[NameStrings.ChannelAnalysisModFormat].Value = m_outputDataCdm[NameStrings.ChannelAnalysisModFormat];
            // The capture-length chip trace comes from the shared descrambled chip buffer.
            m_Variables[NameStrings.DescrambledChipV].Value = ((ManagedVector)m_outputDataCdm[NameStrings.DescrambledChipV]).Data;
            m_Variables[NameStrings.FirstPcgIndex].Value = m_outputDataCdm[NameStrings.FirstPcgIndex];
            m_Variables[NameStrings.NormalizedCDPV].Value = ((ManagedVector)m_outputDataCdm[NameStrings.NormalizedCDPV]).Data;
            m_Variables[NameStrings.SymbolDecisionPointV].Value = ((ManagedVector)m_outputDataCdm[NameStrings.SymbolDecisionPointV]).Data;
            m_Variables[NameStrings.SymbolEVMV].Value = ((ManagedVector)m_outputDataCdm[NameStrings.SymbolEVMV]).Data;
            m_Variables[NameStrings.SymbolErrorV].Value = ((ManagedVector)m_outputDataCdm[NameStrings.SymbolErrorV]).Data;
            m_Variables[NameStrings.SymbolMagnitudeErrorV].Value = ((ManagedVector)m_outputDataCdm[NameStrings.SymbolMagnitudeErrorV]).Data;
            m_Variables[NameStrings.SymbolPhaseErrorV].Value = ((ManagedVector)m_outputDataCdm[NameStrings.SymbolPhaseErrorV]).Data;
            m_Variables[NameStrings.SymbolReferenceV].Value = ((ManagedVector)m_outputDataCdm[NameStrings.SymbolReferenceV]).Data;
            m_Variables[NameStrings.SymbolPeakEVM].Value = m_outputDataCdm[NameStrings.SymbolPeakEVM];
            m_Variables[NameStrings.SymbolPeakEVMIndex].Value = m_outputDataCdm[NameStrings.SymbolPeakEVMIndex];
            m_Variables[NameStrings.SymbolPeakMagErrorIndex].Value = m_outputDataCdm[NameStrings.SymbolPeakMagErrorIndex];
            m_Variables[NameStrings.SymbolPeakMagnitudeError].Value = m_outputDataCdm[NameStrings.SymbolPeakMagnitudeError];
            m_Variables[NameStrings.SymbolPeakPhaseError].Value = m_outputDataCdm[NameStrings.SymbolPeakPhaseError];
            m_Variables[NameStrings.SymbolPeakPhaseErrorIndex].Value = m_outputDataCdm[NameStrings.SymbolPeakPhaseErrorIndex];
            m_Variables[NameStrings.SymbolRho].Value = m_outputDataCdm[NameStrings.SymbolRho];
            m_Variables[NameStrings.SymbolRmsEVM].Value = m_outputDataCdm[NameStrings.SymbolRmsEVM];
            m_Variables[NameStrings.SymbolRmsMagnitudeError].Value = m_outputDataCdm[NameStrings.SymbolRmsMagnitudeError];
            m_Variables[NameStrings.SymbolRmsPhaseError].Value = m_outputDataCdm[NameStrings.SymbolRmsPhaseError];
            m_Variables[NameStrings.SyncFrequencyErrorInHz].Value = m_outputDataCdm[NameStrings.SyncFrequencyErrorInHz];
            m_Variables[NameStrings.TimeOffset].Value = m_outputDataCdm[NameStrings.TimeOffset];
            // For example a raw -10.0 dBm with a 1.5 dB compensation is stored as -8.5 dBm; the
            // cast requires Bebop to return a float.
            float unnormalizedFullLengthPowerInDBm = (float)m_outputDataCdm["totalPowerFullLengthInDBm"];
            m_Variables[NameStrings.TotalPowerFullLengthInDBm].Value = unnormalizedFullLengthPowerInDBm + impedanceCompensationInDBm;
            // Unnormalized CDP is published here, while the CDE traces are not.
            m_Variables[NameStrings.UnnormalizedCDPV].Value = ((ManagedVector)m_outputDataCdm[NameStrings.UnnormalizedCDPV]).Data;
            m_Variables[NameStrings.TDPCHNumPilotBits].Value = m_outputDataCdm[NameStrings.TDPCHNumPilotBits];
            m_Variables[NameStrings.TDPCHStatus].Value = m_outputDataCdm[NameStrings.TDPCHStatus];
            m_Variables[NameStrings.TDPCHValue].Value = m_outputDataCdm[NameStrings.TDPCHValue];
            m_Variables[NameStrings.TDPCHConfidenceLevelInPercent].Value = m_outputDataCdm[NameStrings.TDPCHConfidenceLevelInPercent];
            m_Variables[NameStrings.SymbolPowerOnOffBV].Value = ((ManagedBitVector)m_outputDataCdm[NameStrings.SymbolPowerOnOffBV]).Data;
            m_Variables[NameStrings.SymbolPowerOnOffBVCwl].Value = ((ManagedBitVector)m_outputDataCdm[NameStrings.SymbolPowerOnOffBV]).CodeWordLength;

            // Downlink publishes SCH powers, inversion flags, burst flag and the detected
            // scrambling code.
            if (RadioLink == "WCDMADownlink") {
                m_Variables[NameStrings.NormalizedPSCHPowerInDB].Value = m_outputDataCdm[NameStrings.NormalizedPSCHPowerInDB];
                m_Variables[NameStrings.NormalizedSSCHPowerInDB].Value = m_outputDataCdm[NameStrings.NormalizedSSCHPowerInDB];

                float unnormalizedPschPowerInDBm = (float)m_outputDataCdm["unnormalizedPSCHPowerInDBm"];
                // Each unnormalized SCH power gets the same compensation.
                m_Variables[NameStrings.UnnormalizedPSCHPowerInDBm].Value = unnormalizedPschPowerInDBm + impedanceCompensationInDBm;
                float unnormalizedSschPowerInDBm = (float)m_outputDataCdm["unnormalizedSSCHPowerInDBm"];
                m_Variables[NameStrings.UnnormalizedSSCHPowerInDBm].Value = unnormalizedSschPowerInDBm + impedanceCompensationInDBm;
                m_Variables[NameStrings.PschIsInverted].Value = m_outputDataCdm[NameStrings.PschIsInverted];
                m_Variables[NameStrings.SschIsInverted].Value = m_outputDataCdm[NameStrings.SschIsInverted];
                m_Variables[NameStrings.BurstedChannelFlag].Value = m_outputDataCdm[NameStrings.BurstedChannelFlag];
                m_Variables[NameStrings.DownlinkScramblingCodeDetected].Value = m_outputDataCdm[NameStrings.DownlinkScramblingCodeDetected];
            }
            else {
                // Uplink publishes preamble, slot format and the I/Q burst flags.
                m_Variables[NameStrings.DetectedPreambleSignature].Value = m_outputDataCdm[NameStrings.DetectedPreambleSignature];
                m_Variables[NameStrings.SyncFrequencyErrorInHz].Value = m_outputDataCdm[NameStrings.SyncFrequencyErrorInHz];
                m_Variables[NameStrings.SyncSlotFormatUsed].Value = m_outputDataCdm[NameStrings.SyncSlotFormatUsed];
                m_Variables[NameStrings.BurstedChannelFlagI].Value = m_outputDataCdm[NameStrings.BurstedChannelFlagI];
                m_Variables[NameStrings.BurstedChannelFlagQ].Value = m_outputDataCdm[NameStrings.BurstedChannelFlagQ];
            }

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTaskCaptureThroughAnalysis End", "BebopCdpWcdmaHandler");
        }

        /// <summary>
        /// Runs NEXTBOP_SYNCEVM once on one slot, optionally reloading input, and leaves the
        /// results in the SyncEVM output table without copying them into m_Variables.
        /// </summary>
        public virtual void SyncEVMAnalysis(bool IsCaptureDataChanged) {
            // Execute NEXTBOP_SYNCEVM
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTaskCompositeAnalysis Begin", "BebopCdpWcdmaHandler");

            // TotalNumSlots is read here, though SyncEVM is set up for a single slot.
            int totalNumSlots = (int)m_Variables[NameStrings.TotalNumSlots].Value;
            if (IsCaptureDataChanged) {
                m_inputDataVector.Data = m_Variables[NameStrings.Data].Value;
                m_inputDataVector.Type = "Complex";
                int acquisitionPoints = (int)m_Variables[NameStrings.AcquisitionPoints].Value;
                m_inputDataVector.Length = acquisitionPoints * 2;
                m_noError = BebopInterface.setInputData("variableSampledV", m_inputDataVector);
            }

            // A single pass, with no per-slot loop.
            BebopInterface.initFPU();
            BebopInterface.go();
            // Here the abort check comes before reportError, so an aborted run leaves the previous
            // error code in place.
            if (m_aborted) {
                return;
            }
            // Written to index 0 because SyncEVM covers one slot.
            m_errorCompositeAnalysisInSlot[0] = BebopInterface.reportError();   // NextBopPCErrorsOut = 0 for only one slot capture
            // The results stay in m_outputDataSyncEVM and its bound 12288-float buffers.
            m_noError = BebopInterface.getOutputData(m_outputDataSyncEVM, false);

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTaskCompositeAnalysis End", "BebopCdpWcdmaHandler");
        }

        public void SetupTask() {
            // Writes a trace line and clears the abort flag.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "BebopCdpWcdmaHandler");
            m_aborted = false;
        }

		/// <summary>
        /// Resets all uplink composite analysis parameters to defaults.
        /// </summary>
        public static void ResetParameterValuesCDEUplink(BebopHandlerBase handlerBase) {
            // Static uplink reset: switches the given handler's interface to WCDMAUplink and
            // NEXTBOP_CDE, writes fixed defaults and calls init. The interface is left on uplink
            // CDE, so a downlink handler must reselect its mediator afterwards, for example
            // through SetRadioDevice or PrepareResources.
            Hashtable hwSetupData = new Hashtable();
            Hashtable parameterData = new Hashtable();

            // Changes the shared interface state of the handler passed in, not of any particular
            // instance of this class.
            handlerBase.BebopInterface.setMediator("WCDMAUplink");
            handlerBase.BebopInterface.setMeasurement("NEXTBOP_CDE");
            // The fetched hardware setup is kept only in a local table and is not returned.
            handlerBase.BebopInterface.getHWSetupData(hwSetupData, true);
            handlerBase.BebopInterface.getParameterData(parameterData, true);

            // Several of these defaults differ from ConstructVariables: maximumCodeLevel 2 versus
            // 9, codeLevelForPkCDE 2 versus 8, symbolBasedSyncCodeLevel 8 versus 9, and
            // evmIncludingIQOffset false versus true.
            parameterData["modFormatIDMode"] = 0;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_modFormatIDMode;
            parameterData["useDefaultGrayCodeWords"] = false;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_useDefaultGrayCodeWords;
            parameterData["preambleSignature"] = 0;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_preambleSignature;
            parameterData["spectralInversion"] = false;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_spectralInversion;
            parameterData["mAryModemPhaseOffset"] = 0.0;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_mAryModemPhaseOffset;
            parameterData["starQAMThirdVsFirstRatio"] = 3.000000f;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_starQAMThirdVsFirstRatio;
            parameterData["evmIncludingIQOffset"] = false;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_evmIncludingIQOffset;
            parameterData["enableDemodOnlyMode"] = false;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_enableDemodOnlyMode;
            parameterData["useMultiChannelEstimator"] = false;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_useMultiChannelEstimator;
            parameterData["skipRxFilter"] = false;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_skipRxFilter;
            parameterData["fineTimingFlag"] = false;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_fineTimingFlag;
            parameterData["qofFunction"] = 0;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_qofFunction;
            parameterData["adaptiveSyncConfig"] = 0;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_adaptiveSyncConfig;
            parameterData["useOldLongCode"] = false;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_useOldLongCode;
            parameterData["3gppUplinkLongScramblingCodeNumber"] = 0;// WcdmaDemodCommon.PSAParameterIndexEnum.Next_bop_u3gppUplinkLongScramblingCodeNumber;
            parameterData["starQAMSecondVsFirstRatio"] = 2.000000f;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_starQAMSecondVsFirstRatio;
            // The same 7.5 MHz sampling frequency as the handler's default.
            parameterData["samplingFrequency"] = 7.5e+06;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_measurementClockFrequency;
            parameterData["evmOffsetInChips"] = 0;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_evmOffsetInChips;
            parameterData["enableMultiChannelTimingCompensation"] = false;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_enableMultiChannelTimingCompensation;
            parameterData["useClientCodeWords"] = false;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_useClientCodeWords;
            parameterData["disableSlotBySlotFreqCompen"] = false;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_disableSlotBySlotFreqCompen;
            parameterData["estimateIQImpairments"] = false;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_estimateIQImpairments;
            parameterData["syncSlotFormat"] = "0";// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_syncSlotFormat;
            parameterData["activeIDPowerThresholdInDB"] = 0.000000f;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_activeIDPowerThresholdInDB;
            parameterData["bCompensateMIMOChannel"] = false;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_bCompensateMIMOChannel;
            parameterData["pnOffset"] = 0;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_pnOffset;
            parameterData["minimumCodeLevel"] = 2;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_minimumCodeLevel;
            parameterData["evmLengthInChips"] = -1;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_evmLengthInChips;
            parameterData["iqVectorRatio"] = 1.000000f;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_iqVectorRatio;
            parameterData["syncModeSelection"] = 0;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_syncModeSelection;
            parameterData["compensateIQImpairments"] = false;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_compensateIQImpairments;
            parameterData["doPreFrequencyEstimationFlag"] = false;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_doPreFrequencyEstimationFlag;
            parameterData["activeIDMode"] = 0;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_activeIDMode;
            parameterData["leastSignificantBitFirst"] = false;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_leastSignificantBitFirst;
            parameterData["signalChipRate"] = 3.840000e+06f;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_signalChipRate;
            parameterData["symbolBasedSyncCodeLevel"] = 8;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_symbolBasedSyncCodeLevel;
            parameterData["HSDPCCHBurst"] = 0;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_HSDPCCHBurst;
            parameterData["analysisMode"] = 0;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_analysisMode;
            parameterData["alpha"] = 0.220000f;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_alpha;
            parameterData["syncConfig"] = 1;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_syncConfig;
            parameterData["codeLevelForPkCDE"] = 2;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_codeLevelForPkCDE;
            parameterData["CPM_H_Indices"] = 0;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_CPM_H_Indices;
            parameterData["enableEHSPAFeatures"] = false;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_enableEHSPAFeatures;
            parameterData["desiredSlotIndex"] = 0;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_desiredSlotIndex;
            parameterData["maximumCodeLevel"] = 2;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_maximumCodeLevel;
            parameterData["derivedSpecFlag"] = false;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_derivedSpecFlag;
            parameterData["doChannelAnalysisAfterCDE"] = false;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_doChannelAnalysisAfterCDE;
            parameterData["bHSPAMIMOModeON"] = false;
            parameterData["codeWordLength"] = 2;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_codeWordLength;
            parameterData["symbolBasedSyncCodeIndex"] = 0;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_symbolBasedSyncCodeIndex;
            parameterData["eFreqOffsetModel"] = 0;// NextBop_UserEntryAlgo_OFF;
            parameterData["calculateEVMWithoutHeadAndTail"] = false;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_calculateEVMWithoutHeadAndTail;
            parameterData["eTimingDelayModel"] = 0;// NextBop_UserEntryAlgo_OFF;
            // A single slot, as in the SyncEVM setup.
            parameterData["totalNumSlots"] = 1;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_totalNumSlots;
            parameterData["starQAMFourthVsFirstRatio"] = 4.000000f;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_starQAMFourthVsFirstRatio;
            parameterData["HSDPAConstellationVersion"] = 0;// WcdmaDemodCommon.PSAParameterIndexEnum.NextBop_HSDPAConstellationVersion;

            // The defaults take effect only after init.
            handlerBase.BebopInterface.setParameterData(parameterData);
            handlerBase.BebopInterface.init();
        }

        /// <summary>
        /// Publishes the capture-length chip trace from the table passed in; only slot 0's table
        /// holds that key, and a table without it makes the cast yield null and the Data access
        /// throw.
        /// </summary>
        private void RestoreTracesCaptureThrough(Hashtable bebopResults) {
            m_Variables["descrambledChipV"].Value = ((ManagedVector)bebopResults["descrambledChipV"]).Data;
        }

        /// <summary>
        /// Copies every entry of one slot table into m_Variables and then applies the impedance
        /// compensation to the four unnormalized powers; for example offset 3 publishes slot 3.
        /// </summary>
        private void TakeTracesBySlotOffset(int slotOffset) {
            // copy corresponding traces to listener's output collection
            float impedanceCompensationInDBm = (float)m_Variables["ImpedanceCompensationInDBm"].Value;

            // The offset must index an existing slot table; a missing slot gives null here and the
            // foreach below throws.
            Hashtable dataByOffset = m_outputDataSlot[slotOffset] as Hashtable;

            // Each value is unwrapped by its exact type; a null value would throw at GetType, and
            // every key must already be registered in m_Variables.
            foreach (string key in dataByOffset.Keys) {
                // if data of Bebop is ManagedVector, use the Data in ManegedVector
                if (dataByOffset[key].GetType() == typeof(ManagedVector)) {
                    // Vectors publish their Data, so the variable references the slot's reserved
                    // segment.
                    m_Variables[key].Value = ((ManagedVector)dataByOffset[key]).Data;
                }
                else if(dataByOffset[key].GetType() == typeof(ManagedBitVector)) {
                    // Only the bits are published; no code word length is copied for bit vectors
                    // here.
                    m_Variables[key].Value = ((ManagedBitVector)dataByOffset[key]).Data;
                }
                else {
                    // Other values are copied as boxed and keep the slot table's boxed type.
                    m_Variables[key].Value = dataByOffset[key];
                }
            }

            // The loop has just restored the raw power from the slot table, so adding the
            // compensation here does not accumulate over repeated calls.
            float unnormalizedFullLengthPowerInDBm = (float)m_Variables["totalPowerFullLengthInDBm"].Value;
            m_Variables["totalPowerFullLengthInDBm"].Value = unnormalizedFullLengthPowerInDBm + impedanceCompensationInDBm;

            // The in-slot power gets the same compensation.
            float unnormalizedTxtPowerInDBm = (float)m_Variables["totalPowerInThisSlotInDBm"].Value;
            m_Variables["totalPowerInThisSlotInDBm"].Value = unnormalizedTxtPowerInDBm + impedanceCompensationInDBm;

            // The SCH powers are compensated only for downlink; on uplink they remain as copied
            // from the table.
            if (RadioLink == "WCDMADownlink") {
                float unnormalizedPschPowerInDBm = (float)m_Variables["unnormalizedPSCHPowerInDBm"].Value;
                m_Variables["unnormalizedPSCHPowerInDBm"].Value = unnormalizedPschPowerInDBm + impedanceCompensationInDBm;
                float unnormalizedSschPowerInDBm = (float)m_Variables["unnormalizedSSCHPowerInDBm"].Value;
                m_Variables["unnormalizedSSCHPowerInDBm"].Value = unnormalizedSschPowerInDBm + impedanceCompensationInDBm;
			}
        }

        #endregion
    }
}
//----------------------------------------
