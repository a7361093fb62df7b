/*
 * Runs a WCDMA code-domain composite analysis through BebopInterface, one engine pass per slot.
 * Settings are kept in m_Variables under string keys and exposed as typed properties.
 * ApplyBebopParametersHastable turns them into the m_parameterDataCde table, which
 * setParameterData and init push to the engine. ExecuteTaskCdpMeasure and
 * ExecuteTaskCompositeAnalysis run when Execute(command) signals the EngineThread. They push the
 * table in full on the first run after Initialize, and afterwards re-send it only when the
 * sampling frequency or slot count changes. CompositeAnalysis then steps through the slots and
 * saves each slot's outputs and error code, and TakeTracesBySlotOffset copies one slot's saved
 * outputs back into m_Variables for the result properties.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using Agilent.Common.MemoryManager;
using Bebop;

namespace Agilent.SA.MAC
{
	public class LseqWcdmaBebopHandler : LseqBebopHandlerBase 
	{
		#region Private constants
		/// <summary>
		/// Slot and point-count limits kept as named values; each point limit is a whole multiple
		/// of a slot count, for example 69120 is 45 times 1536 and 368640 is 240 times 1536.
		/// </summary>
		private const int NUM_OF_MAX_SLOTS_FULL_MODE = 45;
		private const int NUM_OF_MAX_SLOTS_LONG_MODE = 240;
		private const int MAX_SYMBOL_POINTS_SLOT = 1280;
		private const int MAX_SYMBOL_POINTS_FULL_MODE = 69120;
		private const int MAX_SYMBOL_POINTS_LONG_MODE = 368640;

		private const int MAX_CHIP_POINTS_SLOT = 46080;
		private const int MAX_CHIP_POINTS_FRAME = 46080;
		private const int MAX_CHIP_POINTS_LONG_MODE = 737280;
		#endregion
		
		#region Protected's
		/// <summary>
		/// Impedance the engine's power results refer to; TakeTracesBySlotOffset converts powers
		/// from it to the StdImpedanceForBBIQ variable, which ConstructVariables starts at this
		/// same value.
		/// </summary>
		protected const double ReferenceImpedanceInBebop = 50.0;
		/// <summary>
		/// Set once by the constructor. When true, no EngineThread is built, Execute runs
		/// ExecuteTask on the caller's thread, and AbortTask only stops the engine.
		/// </summary>
		protected bool m_isSyncMode; 
		/// <summary>
		/// Worker thread holding the events "Execute", "ExecuteCdpMeasure" and
		/// "ExecuteCompositeAnalysis"; null in sync mode and after Dispose.
		/// </summary>
		protected EngineThread			m_thread;

		/// <summary>
		/// Error code from reportError for each slot index 0 to m_maxTotalNumSlots, allocated by
		/// CreateErrorAndWarningTable and written by CompositeAnalysis.
		/// </summary>
		protected int[]					m_errorCompositeAnalysisInSlot;
		protected	int						m_errorChannelAnalysis;
		protected	int						m_errorCaptureThroughAnalysis;

		/// <summary>
		/// Parameter table handed whole to setParameterData. Entries stay between runs until
		/// ClearBebopInterface empties it, so any key that ApplyBebopParametersHastable does not
		/// rewrite on a pass keeps its earlier value.
		/// </summary>
		protected Hashtable			m_parameterDataCde	= new Hashtable();
		/// <summary>
		/// Maps an int slot index, 0 to m_maxTotalNumSlots, to that slot's output Hashtable;
		/// ConstructOutputDataSlot chooses the keys and getOutputData fills them during
		/// CompositeAnalysis.
		/// </summary>
		protected Hashtable			m_outputDataSlot	= new Hashtable();
		
		/// <summary>
		/// Largest slot count Initialize was given. Every per-slot array and table has
		/// m_maxTotalNumSlots + 1 entries, so TotalNumSlots must not exceed it or CompositeAnalysis
		/// indexes past the end.
		/// </summary>
		protected int m_maxTotalNumSlots;

		/// <summary>
		/// Set true by Initialize; the next composite task sends the full parameter table and
		/// clears it, and later tasks rely on ApplyCompositeAnalysisShort.
		/// </summary>
		protected bool m_applyCompositeAnalysisNeeded;
		
		//vector entries sent to bebop are changed to type float[]
		private float[]     m_activeFlagUserEntryVector;
		/// <summary>
		/// Arrays the handler owns and hands to ManagedVector.Data, so the engine reads these
		/// copied or generated entries rather than the arrays held in m_Variables; ReleaseResources
		/// drops them.
		/// </summary>
		private float[]     m_modFormatUserEntryVector;
		private float[]     m_testModelEntryVector;

		/// <summary>
		/// Set by the first OnAllocateArraySegments so the outer per-slot arrays are built once;
		/// later calls only reallocate the segments inside them.
		/// </summary>
		protected bool IsArraysOfArraySegmentsCreated;
		/// <summary>
		/// Per-slot trace segments, one element per slot index 0 to m_maxTotalNumSlots, each
		/// allocated with a fixed capacity and starting at length zero.
		/// </summary>
		protected ArraySegmentEx<float>[] m_globalEVMV;
		protected ArraySegmentEx<float>[] m_normalizedCDPV;
		protected ArraySegmentEx<float>[] m_normalizedCDEV;
		protected ArraySegmentEx<float>[] m_unnormalizedCDPV;
		protected ArraySegmentEx<float>[] m_unnormalizedCDEV;

		/// <summary>
		/// Hidden from property grids; returns null in sync mode, where no worker thread exists.
		/// </summary>
		[Browsable(false)]
		protected EngineThread BebopHandlerThread
		{
			get { return m_thread; }
		}
		#endregion

		#region Public's
		/// <summary>
		/// Sent only on the downlink path of ApplyBebopParametersHastable; uplink runs send
		/// UplinkLongScramblingCodeNumber instead.
		/// </summary>
		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int DownlinkPrimaryScramblingCodeNumber
		{
			get { return (int)m_Variables["3gppDownlinkPrimaryScramblingCodeNumber"].Value; }
			set { m_Variables["3gppDownlinkPrimaryScramblingCodeNumber"].Value = value; }
		}

		/// <summary>
		/// Sent to the engine only when RadioLink is "WCDMADownlink".
		/// </summary>
		public bool ScramblerAutoDetectionFlag
		{
			get { return (bool)m_Variables["scramblerAutoDetectionFlag"].Value; }
			set { m_Variables["scramblerAutoDetectionFlag"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int IorQBurst
		{
			get { return (int)m_Variables["IorQBurst"].Value; }
			set { m_Variables["IorQBurst"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int MinimumCodeLevelDownlink
		{
			get { return (int)m_Variables["minimumCodeLevelDownlink"].Value; }
			set { m_Variables["minimumCodeLevelDownlink"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public WcdmaDemodCommon.NextBopModFormatType ModFormatUserEntryValue
		{
			get { return (WcdmaDemodCommon.NextBopModFormatType)m_Variables["ModFormatUserEntryValue"].Value; }
			set { m_Variables["ModFormatUserEntryValue"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int ModFormatIDModeChannel
		{
			get { return (int)m_Variables["modFormatIDModeChannel"].Value; }
			set { m_Variables["modFormatIDModeChannel"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int PowerBurst
		{
			get { return (int)m_Variables["powerBurst"].Value; }
			set { m_Variables["powerBurst"].Value = value; }
		}

		/// <summary>
		/// On the downlink path this one flag is sent under three keys: suppressSCHFlag,
		/// eliminatePSCHForDemodAnalysis and eliminateSSCHForDemodAnalysis.
		/// </summary>
		[Category("Lseq WCDMA Demod Handler Parameters")]
		public bool SuppressSCHFlag
		{
			get { return (bool)m_Variables["suppressSCHFlag"].Value; }
			set { m_Variables["suppressSCHFlag"].Value = value; }
		}

		/// <summary>
		/// In USER_ENTRY mode, any value other than NO_MODEL makes ApplyBebopParametersHastable
		/// build the active-channel vector with WcdmaTestModelEntry.GenTestModel instead of using
		/// ActiveFlagUserEntryV.
		/// </summary>
		[Category("Lseq WCDMA Demod Handler Parameters")]
		public WcdmaTestModelEntry.TestModelIdOf3gpp TestModelId
		{
			get { return (WcdmaTestModelEntry.TestModelIdOf3gpp)m_Variables["TestModelId"].Value; }
			set { m_Variables["TestModelId"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int UplinkLongScramblingCodeNumber
		{
			get { return (int)m_Variables["3gppUplinkLongScramblingCodeNumber"].Value; }
			set { m_Variables["3gppUplinkLongScramblingCodeNumber"].Value = value; }
		}

		/// <summary>
		/// Read only in USER_ENTRY mode with no test model; it must hold at least 1020 values, and
		/// only the first 1020 are copied and sent.
		/// </summary>
		[Category("Lseq WCDMA Demod Handler Parameters")]
		public float[] ActiveFlagUserEntryV
		{
			get { return (float[])m_Variables["activeFlagUserEntryV"].Value; }
			set { m_Variables["activeFlagUserEntryV"].Value = value; }
		}

		/// <summary>
		/// ConstructVariables starts this at FULL_AUTO. Only USER_ENTRY lets the user vectors or a
		/// test model reach the engine; every other mode sends modFormatIDMode 0.
		/// </summary>
		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int ActiveIDMode
		{
			get { return (int)m_Variables["activeIDMode"].Value; }
			set { m_Variables["activeIDMode"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public float ActiveIDPowerThresholdInDB
		{
			get { return (float)m_Variables["activeIDPowerThresholdInDB"].Value; }
			set { m_Variables["activeIDPowerThresholdInDB"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public float Alpha
		{
			get { return (float)m_Variables["alpha"].Value; }
			set { m_Variables["alpha"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public bool SkipRxFilter
		{
			get { return (bool)m_Variables["skipRxFilter"].Value; }
			set { m_Variables["skipRxFilter"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int AnalysisMode
		{
			get { return (int)m_Variables["analysisMode"].Value; }
			set { m_Variables["analysisMode"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public bool CalculateEVMWithoutHeadAndTail
		{
			get { return (bool)m_Variables["calculateEVMWithoutHeadAndTail"].Value; }
			set { m_Variables["calculateEVMWithoutHeadAndTail"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int CodeLevelForPkCDE
		{
			get { return (int)m_Variables["codeLevelForPkCDE"].Value; }
			set { m_Variables["codeLevelForPkCDE"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int CodeWordLength
		{
			get { return (int)m_Variables["codeWordLength"].Value; }
			set { m_Variables["codeWordLength"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public bool CompensateIQImpairments
		{
			get { return (bool)m_Variables["compensateIQImpairments"].Value; }
			set { m_Variables["compensateIQImpairments"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int DemodAnalysisCodeIndex
		{
			get { return (int)m_Variables["demodAnalysisCodeIndex"].Value; }
			set { m_Variables["demodAnalysisCodeIndex"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int DemodAnalysisCodeLevel
		{
			get { return (int)m_Variables["demodAnalysisCodeLevel"].Value; }
			set { m_Variables["demodAnalysisCodeLevel"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public string DemodAnalysisIQPart
		{
			get { return (string)m_Variables["demodAnalysisIQPart"].Value; }
			set { m_Variables["demodAnalysisIQPart"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int DemodAnalysisPCGInterval
		{
			get { return (int)m_Variables["demodAnalysisPCGInterval"].Value; }
			set { m_Variables["demodAnalysisPCGInterval"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int DemodAnalysisPCGOffset
		{
			get { return (int)m_Variables["demodAnalysisPCGOffset"].Value; }
			set { m_Variables["demodAnalysisPCGOffset"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int DesiredSlotIndex
		{
			get { return (int)m_Variables["desiredSlotIndex"].Value; }
			set { m_Variables["desiredSlotIndex"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public bool DisableSlotBySlotFreqCompen
		{
			get { return (bool)m_Variables["disableSlotBySlotFreqCompen"].Value; }
			set { m_Variables["disableSlotBySlotFreqCompen"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public bool DoPreFrequencyEstimationFlag
		{
			get { return (bool)m_Variables["doPreFrequencyEstimationFlag"].Value; }
			set { m_Variables["doPreFrequencyEstimationFlag"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public bool EnableDemodOnlyMode
		{
			get { return (bool)m_Variables["enableDemodOnlyMode"].Value; }
			set { m_Variables["enableDemodOnlyMode"].Value = value; }
		}

		/// <summary>
		/// When false, enableEHSPAFeatures is sent as false whatever EnableEHSPAFeatures holds.
		/// </summary>
		[Category("Lseq WCDMA Demod Handler Parameters")]
		public bool EnableHSDPAFeatures
		{
			get { return (bool)m_Variables["enableHSDPAFeatures"].Value; }
			set { m_Variables["enableHSDPAFeatures"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public bool EnableEHSPAFeatures
		{
			get { return (bool)m_Variables["enableEHSPAFeatures"].Value; }
			set { m_Variables["enableEHSPAFeatures"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public bool EnableMultiChannelTimingCompensation
		{
			get { return (bool)m_Variables["enableMultiChannelTimingCompensation"].Value; }
			set { m_Variables["enableMultiChannelTimingCompensation"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public bool EstimateIQImpairments
		{
			get { return (bool)m_Variables["estimateIQImpairments"].Value; }
			set { m_Variables["estimateIQImpairments"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public bool EvmIncludingIQOffset
		{
			get { return (bool)m_Variables["evmIncludingIQOffset"].Value; }
			set { m_Variables["evmIncludingIQOffset"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int HSDPCCHBurst
		{
			get { return (int)m_Variables["HSDPCCHBurst"].Value; }
			set { m_Variables["HSDPCCHBurst"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public float IqVectorRatio
		{
			get { return (float)m_Variables["iqVectorRatio"].Value; }
			set { m_Variables["iqVectorRatio"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int MaximumCodeLevel
		{
			get { return (int)m_Variables["maximumCodeLevel"].Value; }
			set { m_Variables["maximumCodeLevel"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int MinimumCodeLevelUplink
		{
			get { return (int)m_Variables["minimumCodeLevelUplink"].Value; }
			set { m_Variables["minimumCodeLevelUplink"].Value = value; }
		}

		/// <summary>
		/// Used only with a test model: 9 passes ModFormatUserEntryV through unchanged, and any
		/// other value is sent as 0.
		/// </summary>
		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int ModFormatIDMode
		{
			get { return (int)m_Variables["modFormatIDMode"].Value; }
			set { m_Variables["modFormatIDMode"].Value = value; }
		}

		/// <summary>
		/// Downlink user entry copies the first 1020 values; with a test model and ModFormatIDMode
		/// 9 the whole array is handed over as it is.
		/// </summary>
		[Category("Lseq WCDMA Demod Handler Parameters")]
		public float[] ModFormatUserEntryV
		{
			get { return (float[])m_Variables["modFormatUserEntryV"].Value; }
			set { m_Variables["modFormatUserEntryV"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public bool MultiCarrierFilter
		{
			get { return (bool)m_Variables["multiCarrierFilter"].Value; }
			set { m_Variables["multiCarrierFilter"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int PreambleSignature
		{
			get { return (int)m_Variables["preambleSignature"].Value; }
			set { m_Variables["preambleSignature"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public float SignalChipRate
		{
			get { return (float)m_Variables["signalChipRate"].Value; }
			set { m_Variables["signalChipRate"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public bool SpectralInversion
		{
			get { return (bool)m_Variables["spectralInversion"].Value; }
			set { m_Variables["spectralInversion"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int SymbolBasedSyncCodeIndex
		{
			get { return (int)m_Variables["symbolBasedSyncCodeIndex"].Value; }
			set { m_Variables["symbolBasedSyncCodeIndex"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int SymbolBasedSyncCodeLevel
		{
			get { return (int)m_Variables["symbolBasedSyncCodeLevel"].Value; }
			set { m_Variables["symbolBasedSyncCodeLevel"].Value = value; }
		}

		/// <summary>
		/// Also decides, on downlink, whether SyncConfig and FineTimingFlag are sent: only
		/// CPICH_SYNCFLOW or CPICH2_SYNCFLOW let them through.
		/// </summary>
		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int SyncModeSelectionDownlink
		{
			get { return (int)m_Variables["syncModeSelectionDownlink"].Value; }
			set { m_Variables["syncModeSelectionDownlink"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int SyncModeSelectionUplink
		{
			get { return (int)m_Variables["syncModeSelectionUplink"].Value; }
			set { m_Variables["syncModeSelectionUplink"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public string SyncSlotFormat
		{
			get { return (string)m_Variables["syncSlotFormat"].Value; }
			set { m_Variables["syncSlotFormat"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public bool SyncWithInvertedSCH
		{
			get { return (bool)m_Variables["syncWithInvertedSCH"].Value; }
			set { m_Variables["syncWithInvertedSCH"].Value = value; }
		}

		/// <summary>
		/// Number of slots after slot 0. CompositeAnalysis runs slots 0 to TotalNumSlots and the
		/// engine receives TotalNumSlots + 1; for example 15 gives 16 passes, indexes 0 to 15.
		/// </summary>
		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int TotalNumSlots
		{
			get { return (int)m_Variables["totalNumSlots"].Value; }
			set { m_Variables["totalNumSlots"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int TxDiversityMode
		{
			get { return (int)m_Variables["txDiversityMode"].Value; }
			set { m_Variables["txDiversityMode"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public bool UseMultiChannelEstimator
		{
			get { return (bool)m_Variables["useMultiChannelEstimator"].Value; }
			set { m_Variables["useMultiChannelEstimator"].Value = value; }
		}

		/// <summary>
		/// Sent as given only on downlink with a CPICH sync flow; other downlink modes send 1 and
		/// uplink always sends 4.
		/// </summary>
		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int SyncConfig
		{
			get { return (int)m_Variables["syncConfig"].Value; }
			set { m_Variables["syncConfig"].Value = value; }
		}

		/// <summary>
		/// ApplyBebopParametersHastable always sends adaptiveSyncConfig as 0, so this value does
		/// not reach the engine through it.
		/// </summary>
		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int AdaptiveSyncConfig
		{
			get { return (int)m_Variables["adaptiveSyncConfig"].Value; }
			set { m_Variables["adaptiveSyncConfig"].Value = value; }
		}

		/// <summary>
		/// Sent only on downlink with a CPICH sync flow; in every other case false is sent.
		/// </summary>
		[Category("Lseq WCDMA Demod Handler Parameters")]
		public bool FineTimingFlag
		{
			get { return (bool)m_Variables["fineTimingFlag"].Value; }
			set { m_Variables["fineTimingFlag"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int SCCPCHCodeIndex
		{
			get { return (int)m_Variables["SCCPCHCodeIndex"].Value; }
			set { m_Variables["SCCPCHCodeIndex"].Value = value; }
		}

		[Category("Lseq WCDMA Demod Handler Parameters")]
		public int SCCPCHCodeLevel
		{
			get { return (int)m_Variables["SCCPCHCodeLevel"].Value; }
			set { m_Variables["SCCPCHCodeLevel"].Value = value; }
		}

		/// <summary>
		/// Result properties return what TakeTracesBySlotOffset or ResetTracesAndScalarResults last
		/// stored under the key, so they show one slot at a time; vector outputs are stored as the
		/// Data of their ManagedVector or ManagedBitVector.
		/// </summary>
		[Category("Lseq WCDMA Demod Handler Results")]
		public float[] ActiveChannelListV
		{
			get { return (float[])m_Variables["activeChannelListV"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public float[] ActiveChannelTauV
		{
			get { return (float[])m_Variables["activeChannelTauV"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public float[] ActiveChannelThetaV
		{
			get { return (float[])m_Variables["activeChannelThetaV"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public bool BurstedChannelFlag
		{
			get { return (bool)m_Variables["burstedChannelFlag"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public bool BurstedChannelFlagI
		{
			get { return (bool)m_Variables["burstedChannelFlagI"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public bool BurstedChannelFlagQ
		{
			get { return (bool)m_Variables["burstedChannelFlagQ"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public bool[] ChannelAnalysisDemodulatedSymbolBV
		{
			get { return (bool[])m_Variables["channelAnalysisDemodulatedSymbolBV"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public int ChannelAnalysisDemodulatedSymbolBVCwl
		{
			get { return (int)m_Variables["channelAnalysisDemodulatedSymbolBVCwl"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public ArraySegmentEx<float> ChannelAnalysisDespreadSymbolPowerV
		{
			get { return (ArraySegmentEx<float>)m_Variables["channelAnalysisDespreadSymbolPowerV"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public ArraySegmentEx<float> ChannelAnalysisDespreadSymbolV
		{
			get { return (ArraySegmentEx<float>)m_Variables["channelAnalysisDespreadSymbolV"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public int ChannelAnalysisModFormat
		{
			get { return (int)m_Variables["channelAnalysisModFormat"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public ArraySegmentEx<float> DescrambledChipV
		{
			get { return (ArraySegmentEx<float>)m_Variables["descrambledChipV"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public int DetectedPreambleSignature
		{
			get { return (int)m_Variables["detectedPreambleSignature"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public int FirstPcgIndex
		{
			get { return (int)m_Variables["firstPcgIndex"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public ArraySegmentEx<float> GlobalDecisionPointV
		{
			get { return (ArraySegmentEx<float>)m_Variables["globalDecisionPointV"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public int GlobalEVMPointsPerDecision
		{
			get { return (int)m_Variables["globalEVMPointsPerDecision"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public ArraySegmentEx<float> GlobalEVMV
		{
			get { return (ArraySegmentEx<float>)m_Variables["globalEVMV"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public ArraySegmentEx<float> GlobalErrorV
		{
			get { return (ArraySegmentEx<float>)m_Variables["globalErrorV"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public double GlobalGainImbalance
		{
			get { return (double)m_Variables["globalGainImbalance"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public double GlobalIQOffset
		{
			get { return (double)m_Variables["globalIQOffset"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public ArraySegmentEx<float> GlobalMagnitudeErrorV
		{
			get { return (ArraySegmentEx<float>)m_Variables["globalMagnitudeErrorV"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public double GlobalPeakEVM
		{
			get { return (double)m_Variables["globalPeakEVM"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public int GlobalPeakEVMIndex
		{
			get { return (int)m_Variables["globalPeakEVMIndex"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public int GlobalPeakMagErrorIndex
		{
			get { return (int)m_Variables["globalPeakMagErrorIndex"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public double GlobalPeakMagnitudeError
		{
			get { return (double)m_Variables["globalPeakMagnitudeError"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public double GlobalPeakPhaseError
		{
			get { return (double)m_Variables["globalPeakPhaseError"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public int GlobalPeakPhaseErrorIndex
		{
			get { return (int)m_Variables["globalPeakPhaseErrorIndex"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public ArraySegmentEx<float> GlobalPhaseErrorV
		{
			get { return (ArraySegmentEx<float>)m_Variables["globalPhaseErrorV"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public double GlobalPhaseOffsetInDegs
		{
			get { return (double)m_Variables["globalPhaseOffsetInDegs"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public double GlobalQuadratureError
		{
			get { return (double)m_Variables["globalQuadratureError"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public ArraySegmentEx<float> GlobalReferenceV
		{
			get { return (ArraySegmentEx<float>)m_Variables["globalReferenceV"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public double GlobalRho
		{
			get { return (double)m_Variables["globalRho"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public double GlobalRmsEVM
		{
			get { return (double)m_Variables["globalRmsEVM"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public double GlobalRmsFrequencyError
		{
			get { return (double)m_Variables["globalRmsFrequencyError"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public double GlobalRmsMagnitudeError
		{
			get { return (double)m_Variables["globalRmsMagnitudeError"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public double GlobalRmsPhaseError
		{
			get { return (double)m_Variables["globalRmsPhaseError"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public float[] ModFormatListV
		{
			get { return (float[])m_Variables["modFormatListV"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public ArraySegmentEx<float> NormalizedCDEV
		{
			get { return (ArraySegmentEx<float>)m_Variables["normalizedCDEV"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public ArraySegmentEx<float> NormalizedCDPV
		{
			get { return (ArraySegmentEx<float>)m_Variables["normalizedCDPV"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public float NormalizedPSCHPowerInDB
		{
			get { return (float)m_Variables["normalizedPSCHPowerInDB"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public float NormalizedSSCHPowerInDB
		{
			get { return (float)m_Variables["normalizedSSCHPowerInDB"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public int NumActiveChannels
		{
			get { return (int)m_Variables["numActiveChannels"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public int PeakCdeCodeLevel
		{
			get { return (int)m_Variables["peakCdeCodeLevel"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public int PeakCdeIQPart
		{
			get { return (int)m_Variables["peakCdeIQPart"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public float PeakCdeValue
		{
			get { return (float)m_Variables["peakCdeValue"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public bool PschIsInverted
		{
			get { return (bool)m_Variables["pschIsInverted"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public bool SschIsInverted
		{
			get { return (bool)m_Variables["sschIsInverted"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public int SyncSlotFormatUsed
		{
			get { return (int)m_Variables["syncSlotFormatUsed"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public ArraySegmentEx<float> SymbolDecisionPointV
		{
			get { return (ArraySegmentEx<float>)m_Variables["symbolDecisionPointV"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public ArraySegmentEx<float> SymbolEVMV
		{
			get { return (ArraySegmentEx<float>)m_Variables["symbolEVMV"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public ArraySegmentEx<float> SymbolErrorV
		{
			get { return (ArraySegmentEx<float>)m_Variables["symbolErrorV"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public ArraySegmentEx<float> SymbolMagnitudeErrorV
		{
			get { return (ArraySegmentEx<float>)m_Variables["symbolMagnitudeErrorV"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public double SymbolPeakEVM
		{
			get { return (double)m_Variables["symbolPeakEVM"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public int SymbolPeakEVMIndex
		{
			get { return (int)m_Variables["symbolPeakEVMIndex"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public int SymbolPeakMagErrorIndex
		{
			get { return (int)m_Variables["symbolPeakMagErrorIndex"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public double SymbolPeakMagnitudeError
		{
			get { return (double)m_Variables["symbolPeakMagnitudeError"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public double SymbolPeakPhaseError
		{
			get { return (double)m_Variables["symbolPeakPhaseError"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public int SymbolPeakPhaseErrorIndex
		{
			get { return (int)m_Variables["symbolPeakPhaseErrorIndex"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public ArraySegmentEx<float> SymbolPhaseErrorV
		{
			get { return (ArraySegmentEx<float>)m_Variables["symbolPhaseErrorV"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public bool[] SymbolPowerOnOffBV
		{
			get { return (bool[])m_Variables["symbolPowerOnOffBV"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public int SymbolPowerOnOffBVCwl
		{
			get { return (int)m_Variables["symbolPowerOnOffBVCwl"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public ArraySegmentEx<float> SymbolReferenceV
		{
			get { return (ArraySegmentEx<float>)m_Variables["symbolReferenceV"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public double SymbolRho
		{
			get { return (double)m_Variables["symbolRho"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public double SymbolRmsEVM
		{
			get { return (double)m_Variables["symbolRmsEVM"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public double SymbolRmsMagnitudeError
		{
			get { return (double)m_Variables["symbolRmsMagnitudeError"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public double SymbolRmsPhaseError
		{
			get { return (double)m_Variables["symbolRmsPhaseError"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public double SyncFrequencyErrorInHz
		{
			get { return (double)m_Variables["syncFrequencyErrorInHz"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public double TDPCHConfidenceLevelInPercent
		{
			get { return (double)m_Variables["tDPCHConfidenceLevelInPercent"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public int TDPCHNumPilotBits
		{
			get { return (int)m_Variables["tDPCHNumPilotBits"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public string TDPCHStatus
		{
			get { return (string)m_Variables["tDPCHStatus"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public int TDPCHValue
		{
			get { return (int)m_Variables["tDPCHValue"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public double TimeOffset
		{
			get { return (double)m_Variables["timeOffset"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public float TotalPowerFullLengthInDBm
		{
			get { return (float)m_Variables["totalPowerFullLengthInDBm"].Value; }
		}

		/// <summary>
		/// TakeTracesBySlotOffset converts this from ReferenceImpedanceInBebop to the
		/// StdImpedanceForBBIQ reference before storing it.
		/// </summary>
		[Category("Lseq WCDMA Demod Handler Results")]
		public float TotalPowerInThisSlotInDBm
		{
			get { return (float)m_Variables["totalPowerInThisSlotInDBm"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public ArraySegmentEx<float> UnnormalizedCDEV
		{
			get { return (ArraySegmentEx<float>)m_Variables["unnormalizedCDEV"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public ArraySegmentEx<float> UnnormalizedCDPV
		{
			get { return (ArraySegmentEx<float>)m_Variables["unnormalizedCDPV"].Value; }
		}

		/// <summary>
		/// Converted like TotalPowerInThisSlotInDBm, but only when RadioLink is "WCDMADownlink".
		/// </summary>
		[Category("Lseq WCDMA Demod Handler Results")]
		public float UnnormalizedPSCHPowerInDBm
		{
			get { return (float)m_Variables["unnormalizedPSCHPowerInDBm"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public float UnnormalizedSSCHPowerInDBm
		{
			get { return (float)m_Variables["unnormalizedSSCHPowerInDBm"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public double IOffset
		{
			get { return (double)m_Variables["IOffset"].Value; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public double QOffset
		{
			get { return (double)m_Variables["QOffset"].Value; }
		}

		/// <summary>
		/// Returns the live per-slot table, not a copy; ResetBebopInterface and
		/// AddElementsOutputData replace each slot's Hashtable, so references taken earlier go
		/// stale.
		/// </summary>
		[Category("Lseq WCDMA Demod Handler Results")]
		public Hashtable OutputDataSlot
		{
			get { return m_outputDataSlot; }
		}

		/// <summary>
		/// Indexed by slot, with an engine code of 10 stored as 11.
		/// </summary>
		[Category("Lseq WCDMA Demod Handler Results")]
		public int[] ErrorCompositeAnalysisInSlot
		{
			get { return m_errorCompositeAnalysisInSlot; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public int ErrorChannelAnalysis
		{
			get { return m_errorChannelAnalysis; }
		}

		[Category("Lseq WCDMA Demod Handler Results")]
		public int ErrorCaptureThroughAnalysis
		{
			get { return m_errorCaptureThroughAnalysis; }
		}
		#endregion


		#region Construction and Destruction
		/// <summary>
		/// Starts on the downlink mediator name. Only in async mode does it build a worker thread
		/// named after ToString() and bind each event name to the task it runs, which Execute and
		/// Execute(command) later signal.
		/// </summary>
		public LseqWcdmaBebopHandler(bool isSync, Agilent.SA.InstInterfaces.IBebopServer bebopServer):
			base(bebopServer)
		{
			m_isSyncMode = isSync;
			m_radioLink = "WCDMADownlink";

			if(!isSync)
			{
				m_thread = new EngineThread(this.ToString());
				m_thread.AddMethod("Execute", new EngineThread.EventDelegate(this.ExecuteTask));
				m_thread.AddMethod("ExecuteCdpMeasure", new EngineThread.EventDelegate(this.ExecuteTaskCdpMeasure));
				m_thread.AddMethod("ExecuteCompositeAnalysis", new EngineThread.EventDelegate(ExecuteTaskCompositeAnalysis));
			}
		}

		/// <summary>
		/// Empties the parameter table, so the next ApplyBebopParametersHastable rebuilds every
		/// entry and GetParameterVector makes new ManagedVector objects.
		/// </summary>
		public virtual void ClearBebopInterface()
		{
			m_parameterDataCde.Clear();
		}

		/// <summary>
		/// Clears the parameter table, then replaces every slot's output Hashtable with a new one
		/// filled by ConstructOutputDataSlot; m_maxTotalNumSlots must already be set.
		/// </summary>
		public void ResetBebopInterface()
		{
			ClearBebopInterface();
			AddElementsOutputData();  
		}

		/// <summary>
		/// Registers every parameter key with its default. The boxed type chosen here is what the
		/// property getters unbox to, e.g. samplingFrequency is a double 7.5e6 while signalChipRate
		/// is a float 3.84e6f.
		/// </summary>
		protected override void ConstructVariables()
		{
			double[] dummyDouble = new double[1];
			float[]  dummyFloat = new float[1];
			int[]    dummyInt = new int[1];
			bool[]   dummyBool = new bool[1];
			// Wraps the one-element float array and lays initArraySegF over it, so "Data" starts
			// as a one-element segment.
			ArrayManager<float> initArrayF = new ArrayManager<float>(dummyFloat);
			initArrayF.AllocSegment(initArraySegF, dummyFloat.Length);

			m_Variables.Add("3gppUplinkLongScramblingCodeNumber", 0);
			m_Variables.Add("activeFlagUserEntryV", dummyFloat);
			m_Variables.Add("activeIDMode", WcdmaDemodCommon.ActiveIDModeType.FULL_AUTO);
			m_Variables.Add("TestModelId", WcdmaTestModelEntry.TestModelIdOf3gpp.NO_MODEL);
			m_Variables.Add("activeIDPowerThresholdInDB", 0.0f);
			m_Variables.Add("alpha", 0.22f);
			m_Variables.Add("skipRxFilter", false);
			m_Variables.Add("analysisMode", WcdmaDemodCommon.AnalysisModeEnum.FREE_RUN);
			m_Variables.Add("calculateEVMWithoutHeadAndTail", false);
			m_Variables.Add("codeLevelForPkCDE", 8);
			m_Variables.Add("codeWordLength", 2);
			m_Variables.Add("compensateIQImpairments", false);
			m_Variables.Add("demodAnalysisCodeIndex", 0);
			m_Variables.Add("demodAnalysisCodeLevel", 8);
			m_Variables.Add("demodAnalysisIQPart", "Q_PART");
			m_Variables.Add("demodAnalysisPCGInterval", 1);
			m_Variables.Add("demodAnalysisPCGOffset", 0);
			m_Variables.Add("desiredSlotIndex", 0);
			m_Variables.Add("disableSlotBySlotFreqCompen", false);
			m_Variables.Add("doPreFrequencyEstimationFlag", false);
			m_Variables.Add("enableDemodOnlyMode", false);
			m_Variables.Add("enableHSDPAFeatures", true);
      m_Variables.Add("enableEHSPAFeatures", true);
			m_Variables.Add("enableMultiChannelTimingCompensation", false);
			m_Variables.Add("estimateIQImpairments", false);
			m_Variables.Add("evmIncludingIQOffset", true);
			m_Variables.Add("iqVectorRatio", 1.0f);
			m_Variables.Add("HSDPCCHBurst", 0);
			m_Variables.Add("maximumCodeLevel", 9);
			m_Variables.Add("minimumCodeLevelUplink", 2);
			m_Variables.Add("modFormatIDMode", 0);
			m_Variables.Add("modFormatUserEntryV", dummyFloat);
			m_Variables.Add("multiCarrierFilter", true);
			m_Variables.Add("preambleSignature", 0);
			// Has no property of its own here; the composite tasks compare this value with the
			// table to decide on a short re-apply.
			m_Variables.Add("samplingFrequency", 7.5e6);
			m_Variables.Add("signalChipRate", 3.84e6f);
			m_Variables.Add("spectralInversion", false);
			m_Variables.Add("symbolBasedSyncCodeIndex", 0);
			m_Variables.Add("symbolBasedSyncCodeLevel", 9);
			m_Variables.Add("syncModeSelectionDownlink", WcdmaDemodCommon.NextBopSyncModeDownlinkType.CPICH_SYNCFLOW);
			m_Variables.Add("syncModeSelectionUplink", WcdmaDemodCommon.NextBopSyncModeUplinkType.DPCCH_SYNC);
			m_Variables.Add("syncSlotFormat", "0");
			m_Variables.Add("syncWithInvertedSCH", true);
			// ConstructVariables starts the slot count at 46, while ResetTracesAndScalarResults
			// sets it to 16.
			m_Variables.Add("totalNumSlots", 46);
			m_Variables.Add("txDiversityMode", WcdmaDemodCommon.WCDMATxDiversityModeType.DISABLED);
			m_Variables.Add("useMultiChannelEstimator", false);
			m_Variables.Add("SCCPCHCodeIndex", 3);
			m_Variables.Add("SCCPCHCodeLevel", 8);
			m_Variables.Add("syncConfig", 1);
			m_Variables.Add("adaptiveSyncConfig", 4);
			m_Variables.Add("fineTimingFlag", false);

			m_Variables.Add("3gppDownlinkPrimaryScramblingCodeNumber", 0);
			m_Variables.Add("scramblerAutoDetectionFlag", false);
			m_Variables.Add("IorQBurst", 0);
			m_Variables.Add("minimumCodeLevelDownlink", 2);
			m_Variables.Add("ModFormatUserEntryValue", WcdmaDemodCommon.NextBopModFormatType.QPSK);
			m_Variables.Add("modFormatIDModeChannel", 0);
			m_Variables.Add("powerBurst", 0);
			m_Variables.Add("suppressSCHFlag", true);


			// Reference impedance for power conversion, read back as a double in
			// TakeTracesBySlotOffset.
			m_Variables.Add("StdImpedanceForBBIQ", ReferenceImpedanceInBebop);
			m_Variables.Add("Data", initArraySegF);

			m_Variables.Add("AcquisitionPoints", 0);
		}

        /// <summary>
        /// Gives every slot index 0 to m_maxTotalNumSlots an empty Hashtable without calling
        /// ConstructOutputDataSlot.
        /// </summary>
        protected void CreateOutputDataTable()
        {
            for (int slotIndex = 0; slotIndex < m_maxTotalNumSlots + 1; slotIndex++)
            {
                m_outputDataSlot[slotIndex] = new Hashtable();
            }
        }

        /// <summary>
        /// Same loop as CreateOutputDataTable, but each fresh table goes through
        /// ConstructOutputDataSlot, the hook where a derived handler declares that slot's output
        /// keys.
        /// </summary>
        protected virtual void AddElementsOutputData()
		{
			for (int slotIndex = 0; slotIndex < m_maxTotalNumSlots + 1; slotIndex++ )
			{
				m_outputDataSlot[slotIndex] = new Hashtable();
				ConstructOutputDataSlot((Hashtable)m_outputDataSlot[slotIndex], slotIndex);
			}
        }

        /// <summary>
        /// Hook for derived handlers; here it adds nothing, so slot tables stay empty.
        /// </summary>
        protected virtual void ConstructOutputDataSlot(Hashtable outputData, int slotIndex)
		{
		}
		/// <summary>
		/// Adds the three IF-span output entries, with zero starting values and an empty
		/// ManagedVector for the sampled trace.
		/// </summary>
		protected void  ConstructOutputDataIFS(Hashtable outputData)
		{
			ManagedVector variableSampled = new ManagedVector();
			outputData.Add("IFSpanBW", 0.0);
			outputData.Add("spanSettle", 0);
			outputData.Add("variableSampledV", variableSampled);
		}
		
		#endregion Construction and Destruction

		#region Virtual functions
		#region public properties
		/// <summary>
		/// Sets the base flag first, then under m_lock calls PrepareResources when enabling, and
		/// only then records m_Enabled, so Setup and Execute see the handler enabled only after the
		/// mediator is set.
		/// </summary>
		public override bool Enabled
		{
			set
			{
				base.Enabled = value;
                lock (m_lock)
				{
					if(value)
					{
						PrepareResources();
					}
				}
				m_Enabled = value;
			}
            get { return m_Enabled; }
		}
		#endregion public properties

		// Abort the thread
		protected override void AbortTask()
		{
			// Raised first so a running CompositeAnalysis loop returns after its current slot;
			// then the worker is stopped in async mode, and the engine measurement is aborted when
			// an interface exists.
			m_aborted = true;
			if(!m_isSyncMode)
				m_thread.SafeAbort();
			if(BebopInterface!=null)
				BebopInterface.abortMeas();
		}

        /// <summary>
        /// Only traces; the handler is set up by the Initialize(string, int) overload.
        /// </summary>
        public override void Initialize(IMac obj)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "LseqWcdmaBebopHandler");
		}

		/// <summary>
		/// Order matters: the radio link and slot maximum are stored before the error table, trace
		/// arrays and output tables are sized from m_maxTotalNumSlots. Setting
		/// m_applyCompositeAnalysisNeeded forces the next composite task to send the full parameter
		/// table.
		/// </summary>
		public virtual void Initialize(string mediatorName, int maxTotalNumSlots)
		{
			m_radioLink = mediatorName;
			m_maxTotalNumSlots = maxTotalNumSlots;
            
			m_applyCompositeAnalysisNeeded = true;
            
			CreateErrorAndWarningTable();
            
			InitializeArrays();
			
            AddElementsOutputData();
			
            // With an interface present, the parameter table is emptied and the engine switched to
            // the new mediator.
            if(BebopInterface != null)
			{
				ClearBebopInterface();
				BebopInterface.setMediator(mediatorName);
			}
		}

		/// <summary>
		/// Hook for derived handlers; empty here.
		/// </summary>
		protected virtual void InitializeArrays()
		{
		}

		/// <summary>
		/// The outer arrays are built only on the first call, so their length stays at
		/// m_maxTotalNumSlots + 1 as it was then. Every call asks for fresh segments, 2560 floats
		/// for globalEVMV and 1020 for the four code-domain traces, and resizes each to zero so it
		/// reads as empty until filled.
		/// </summary>
		protected override void OnAllocateArraySegments(Object sender, EventArgs args)
		{
			base.OnAllocateArraySegments(sender, args); 

            if(!(IsArraysOfArraySegmentsCreated))
            {
                m_globalEVMV = new ArraySegmentEx<float>[m_maxTotalNumSlots+1 ];
                m_normalizedCDPV = new ArraySegmentEx<float>[m_maxTotalNumSlots+1 ];
                m_normalizedCDEV = new ArraySegmentEx<float>[m_maxTotalNumSlots+1 ];
                m_unnormalizedCDPV = new ArraySegmentEx<float>[m_maxTotalNumSlots+1 ];
                m_unnormalizedCDEV = new ArraySegmentEx<float>[m_maxTotalNumSlots+1 ];
                
                for(int i = 0; i < m_maxTotalNumSlots+1 ; i++)
                {
                    m_globalEVMV[i] = new ArraySegmentEx<float>();
                    m_normalizedCDPV[i] = new ArraySegmentEx<float>();
                    m_normalizedCDEV[i] = new ArraySegmentEx<float>();
                    m_unnormalizedCDPV[i] = new ArraySegmentEx<float>();
                    m_unnormalizedCDEV[i] = new ArraySegmentEx<float>();
                }
                
                IsArraysOfArraySegmentsCreated = true;
            }

			for (int i = 0; i < m_maxTotalNumSlots+1 ; i++)
			{

				// AllocSegment returns the segment it filled, so Resize(0) applies to that same
				// segment.
				this.AllocSegment(m_globalEVMV[i],				2560).Resize(0);
				this.AllocSegment(m_normalizedCDPV[i],			1020).Resize(0);
				this.AllocSegment(m_normalizedCDEV[i],			1020).Resize(0);
				this.AllocSegment(m_unnormalizedCDPV[i],		1020).Resize(0);
				this.AllocSegment(m_unnormalizedCDEV[i],		1020).Resize(0); 
			}
		}

        /// <summary>
        /// Called when the handler is enabled; BebopInterface must be set, since it is used
        /// directly.
        /// </summary>
        public override void PrepareResources()
        {
			ClearBebopInterface();
			BebopInterface.setMediator(m_radioLink);
        }

        /// <summary>
        /// Empties the parameter table and drops the handler-owned vectors;
        /// ApplyBebopParametersHastable allocates them again when user entry or a test model needs
        /// them.
        /// </summary>
        public override void ReleaseResources()
        {
            ClearBebopInterface();

            m_activeFlagUserEntryVector = null;
            m_modFormatUserEntryVector = null;
            m_testModelEntryVector = null;
        }

        
        /// <summary>
        /// Does nothing while disabled; otherwise runs SetupTask and clears the abort flag so a
        /// later CompositeAnalysis runs all slots.
        /// </summary>
        public override void Setup()
		{
			if (!m_Enabled)
				return;

			SetupTask();

			m_aborted = false;
		}

		/// <summary>
		/// In async mode this only signals the worker and returns at once.
		/// </summary>
		public override void Execute()
		{
			if(!m_Enabled)
				return;
			// In sync mode m_thread is never created, so the task runs on the calling thread.
			if(m_isSyncMode)
			{
				// Runs inline on the caller's thread; ExecuteTask only writes trace lines.
				ExecuteTask();
				return;
			}
			m_thread.SignalEvent("Execute");
		}

		/// <summary>
		/// Builds the event name by prefix, e.g. "CdpMeasure" signals "ExecuteCdpMeasure" and runs
		/// ExecuteTaskCdpMeasure on the worker. It uses m_thread directly, so it applies only to
		/// handlers built with isSync false.
		/// </summary>
		public void Execute(string command)
		{
			if(!m_Enabled)
				return;
			string eventName = "Execute" + command;
			m_thread.SignalEvent(eventName);
		}
		#endregion 

		/// <summary>
		/// Sized to m_maxTotalNumSlots + 1 so every slot index CompositeAnalysis writes has a
		/// place.
		/// </summary>
		private void CreateErrorAndWarningTable()
		{
			Utilities.AllocateArray(ref m_errorCompositeAnalysisInSlot, m_maxTotalNumSlots+1);
		}

		/// <summary>
		/// Restores the parameter defaults of ConstructVariables and zeroes the scalar results,
		/// except that the slot count becomes 16 instead of 46. "Data" is set to null.
		/// </summary>
		protected void ResetTracesAndScalarResults()
		{
			double[] dummyDouble = new double[1];
			float[]  dummyFloat = new float[1];
			int[]    dummyInt = new int[1];
			bool[]   dummyBool = new bool[1];
			ArrayManager<float> initArrayF = new ArrayManager<float>(dummyFloat);
			initArrayF.AllocSegment(initArraySegF, dummyFloat.Length);

			m_Variables["3gppDownlinkPrimaryScramblingCodeNumber"].Value = 0;
			m_Variables["3gppUplinkLongScramblingCodeNumber"].Value = 0;
			m_Variables["scramblerAutoDetectionFlag"].Value = false;
			m_Variables["IorQBurst"].Value = 0;
			m_Variables["activeFlagUserEntryV"].Value = dummyFloat;
			m_Variables["activeIDMode"].Value = WcdmaDemodCommon.ActiveIDModeType.FULL_AUTO;
			m_Variables["TestModelId"].Value = WcdmaTestModelEntry.TestModelIdOf3gpp.NO_MODEL;
			m_Variables["activeIDPowerThresholdInDB"].Value = 0.0f;
			m_Variables["alpha"].Value = 0.22f;
			m_Variables["skipRxFilter"].Value = false;
			m_Variables["analysisMode"].Value = WcdmaDemodCommon.AnalysisModeEnum.FREE_RUN;
			m_Variables["calculateEVMWithoutHeadAndTail"].Value = false;
			m_Variables["codeLevelForPkCDE"].Value = 8;
			m_Variables["codeWordLength"].Value = 2;
			m_Variables["compensateIQImpairments"].Value = false;
			m_Variables["demodAnalysisCodeIndex"].Value = 0;
			m_Variables["demodAnalysisCodeLevel"].Value = 8;
			m_Variables["demodAnalysisIQPart"].Value = "Q_PART";
			m_Variables["demodAnalysisPCGInterval"].Value = 1;
			m_Variables["demodAnalysisPCGOffset"].Value = 0;
			m_Variables["desiredSlotIndex"].Value = 0;
			m_Variables["disableSlotBySlotFreqCompen"].Value = false;
			m_Variables["doPreFrequencyEstimationFlag"].Value = false;
			m_Variables["enableDemodOnlyMode"].Value = false;
			m_Variables["enableHSDPAFeatures"].Value = true;
      m_Variables["enableEHSPAFeatures"].Value = true;
			m_Variables["enableMultiChannelTimingCompensation"].Value = false;
			m_Variables["estimateIQImpairments"].Value = false;
			m_Variables["evmIncludingIQOffset"].Value = true;
			m_Variables["iqVectorRatio"].Value = 1.0f;
			m_Variables["HSDPCCHBurst"].Value = 0;
			m_Variables["maximumCodeLevel"].Value = 9;
			m_Variables["minimumCodeLevelDownlink"].Value = 2;
			m_Variables["minimumCodeLevelUplink"].Value = 2;
			m_Variables["modFormatIDMode"].Value = 0;
			m_Variables["modFormatUserEntryV"].Value = dummyFloat;
			m_Variables["modFormatIDModeChannel"].Value = 0;
			m_Variables["multiCarrierFilter"].Value = true;
			m_Variables["powerBurst"].Value = 0;
			m_Variables["preambleSignature"].Value = 0;
			m_Variables["samplingFrequency"].Value = 7.5e6;
			m_Variables["signalChipRate"].Value = 3.84e6f;
			m_Variables["spectralInversion"].Value = false;
			m_Variables["suppressSCHFlag"].Value = true;
			m_Variables["symbolBasedSyncCodeIndex"].Value = 0;
			m_Variables["symbolBasedSyncCodeLevel"].Value = 9;
			m_Variables["syncModeSelectionDownlink"].Value = WcdmaDemodCommon.NextBopSyncModeDownlinkType.CPICH_SYNCFLOW;
			m_Variables["syncModeSelectionUplink"].Value = WcdmaDemodCommon.NextBopSyncModeUplinkType.DPCCH_SYNC;
			m_Variables["syncSlotFormat"].Value = "0";
			m_Variables["syncWithInvertedSCH"].Value = true;
			m_Variables["totalNumSlots"].Value = 16;
			m_Variables["txDiversityMode"].Value = WcdmaDemodCommon.WCDMATxDiversityModeType.DISABLED;
			m_Variables["useMultiChannelEstimator"].Value = false;
			m_Variables["SCCPCHCodeIndex"].Value = 3;
			m_Variables["SCCPCHCodeLevel"].Value = 8;
			m_Variables["syncConfig"].Value = 1;
			m_Variables["adaptiveSyncConfig"].Value = 4;
			m_Variables["fineTimingFlag"].Value = false;


			m_Variables["Data"].Value = null;
			m_Variables["detectedPreambleSignature"].Value = 0;
			m_Variables["firstPcgIndex"].Value = 0;
			m_Variables["globalIQOffset"].Value = 0.0;
			m_Variables["IOffset"].Value = 0.0;
			m_Variables["QOffset"].Value = 0.0;
			m_Variables["globalPeakEVM"].Value = 0.0;
			m_Variables["globalRho"].Value = 0.0;
			m_Variables["globalRmsEVM"].Value = 0.0;
			m_Variables["globalRmsFrequencyError"].Value = 0.0;
			m_Variables["globalRmsMagnitudeError"].Value = 0.0;
			m_Variables["globalRmsPhaseError"].Value = 0.0;
			// After a reset, normalizedCDPV, unnormalizedCDEV and unnormalizedCDPV all share the
			// one-element initArraySegF segment.
			m_Variables["normalizedCDPV"].Value = initArraySegF;
			m_Variables["numActiveChannels"].Value = 0;
			m_Variables["peakCdeValue"].Value = 0.0f;
			m_Variables["syncSlotFormatUsed"].Value = 0;
			m_Variables["timeOffset"].Value = (double)0.0f;
			m_Variables["totalPowerFullLengthInDBm"].Value = 0.0f;
			m_Variables["totalPowerInThisSlotInDBm"].Value = 0.0f;
			m_Variables["unnormalizedCDEV"].Value = initArraySegF;
			m_Variables["unnormalizedCDPV"].Value = initArraySegF;
			m_Variables["unnormalizedPSCHPowerInDBm"].Value = 0.0f;
			m_Variables["unnormalizedSSCHPowerInDBm"].Value = 0.0f;
			m_Variables["syncSlotFormatUsed"].Value = 0;
		}

		/// <summary>
		/// Sets length 1 on each segment that can hold at least one value; segments with no
		/// capacity are left alone.
		/// </summary>
		protected void ResizeArraysToOne(ArraySegmentEx<float>[] arrays)
		{
			foreach (ArraySegmentEx<float> arr in arrays)
			{
				if (arr.MaxLength >= 1)
				{
					arr.Resize(1);
				}
			}
		}

		/// <summary>
		/// Reapplies the stored m_radioLink to the engine without changing it.
		/// </summary>
		public void SetRadioDevice()
		{
			BebopInterface.setMediator(m_radioLink);
		}

		/// <summary>
		/// Updates RadioLink, which ApplyBebopParametersHastable and TakeTracesBySlotOffset test
		/// against "WCDMADownlink", and then the engine mediator.
		/// </summary>
		public void setMediator(string radioLink)
		{
			RadioLink = radioLink;
			BebopInterface.setMediator(radioLink);
		}

		/// <summary>
		/// Maps a mode name to an engine measurement by exact match; any other name, null included,
		/// selects "NEXTBOP_CDM".
		/// </summary>
		public void SetAnalysisMode(string analysisMode)
		{
			if (analysisMode == "CompositeAnalysis")
			{
				BebopInterface.setMeasurement("NEXTBOP_CDE");
				return;
			}
			if (analysisMode == "ChannelAnalysis")
			{
                BebopInterface.setMeasurement("NEXTBOP_CAU");
                return;
			}
            if (analysisMode == "SyncEVM")
            {
                BebopInterface.setMeasurement("NEXTBOP_SYNCEVM");
                return;
            }
			if (analysisMode == "IFSpan")
			{
				BebopInterface.setMeasurement("IFSPAN");
				return;
			}
			BebopInterface.setMeasurement("NEXTBOP_CDM");
		}

		/// <summary>
		/// Builds the full parameter table, sends it and initializes the engine; m_noError is
		/// assigned twice and ends up holding the init result.
		/// </summary>
		public void ApplyCompositeAnalysis()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyCompositeAnalysis", "LseqWcdmaBebopHandler");

			ApplyBebopParametersHastable();

			m_noError = BebopInterface.setParameterData(m_parameterDataCde);

			m_noError = BebopInterface.init();
		}

		/// <summary>
		/// Translates m_Variables into m_parameterDataCde. Link-specific keys come first, chosen by
		/// RadioLink. The active-channel inputs follow, chosen by activeIDMode and TestModelId,
		/// then the shared settings. Several keys get fixed values rather than the user setting, as
		/// noted below.
		/// </summary>
		public virtual void ApplyBebopParametersHastable()
		{
			//enableHSDPAFeatures is for HSPA+ and is on by default
			m_parameterDataCde["enableHSDPAFeatures"] = EnableHSDPAFeatures;
			//enableEHSPAFeatures is for EHSPA and is on by default
			if (EnableHSDPAFeatures == true)
			{
          		// EHSPA is enabled only when HSDPA is; with HSDPA off the engine gets false
          		// whatever EnableEHSPAFeatures holds.
          		m_parameterDataCde["enableEHSPAFeatures"] = EnableEHSPAFeatures;
			}
			else
			{ 
				m_parameterDataCde["enableEHSPAFeatures"] = false;
			}

            // Assigned in both branches below, and the test-model branch passes it to
            // GenTestModel. Any RadioLink other than "WCDMADownlink" takes the uplink branch.
            int minimumCodeLevel;
            if (RadioLink == "WCDMADownlink")
            {
                m_parameterDataCde["3gppDownlinkPrimaryScramblingCodeNumber"] = m_Variables["3gppDownlinkPrimaryScramblingCodeNumber"].Value;
                m_parameterDataCde["scramblerAutoDetectionFlag"] = m_Variables["scramblerAutoDetectionFlag"].Value;
                m_parameterDataCde["IorQBurst"] = m_Variables["IorQBurst"].Value;
                m_parameterDataCde["powerBurst"] = m_Variables["powerBurst"].Value;
                m_parameterDataCde["suppressSCHFlag"] = m_Variables["suppressSCHFlag"].Value;
                // The one suppressSCHFlag value also drives both eliminate flags.
                m_parameterDataCde["eliminatePSCHForDemodAnalysis"] = m_Variables["suppressSCHFlag"].Value;
                m_parameterDataCde["eliminateSSCHForDemodAnalysis"] = m_Variables["suppressSCHFlag"].Value;
                m_parameterDataCde["syncModeSelection"] = m_Variables["syncModeSelectionDownlink"].Value;
                m_parameterDataCde["syncWithInvertedSCH"] = m_Variables["syncWithInvertedSCH"].Value;
                m_parameterDataCde["txDiversityMode"] = m_Variables["txDiversityMode"].Value;
                minimumCodeLevel = (int)m_Variables["minimumCodeLevelDownlink"].Value;
                m_parameterDataCde["minimumCodeLevel"] = minimumCodeLevel;

                m_parameterDataCde["SCCPCHCodeIndex"] = m_Variables["SCCPCHCodeIndex"].Value;
                m_parameterDataCde["SCCPCHCodeLevel"] = m_Variables["SCCPCHCodeLevel"].Value;
            }
            else
            {
                m_parameterDataCde["3gppUplinkLongScramblingCodeNumber"] = m_Variables["3gppUplinkLongScramblingCodeNumber"].Value;
                m_parameterDataCde["calculateEVMWithoutHeadAndTail"] = m_Variables["calculateEVMWithoutHeadAndTail"].Value;
                m_parameterDataCde["doPreFrequencyEstimationFlag"] = m_Variables["doPreFrequencyEstimationFlag"].Value;
                m_parameterDataCde["preambleSignature"] = m_Variables["preambleSignature"].Value;
                m_parameterDataCde["syncSlotFormat"] = m_Variables["syncSlotFormat"].Value;
                m_parameterDataCde["syncModeSelection"] = m_Variables["syncModeSelectionUplink"].Value;
                minimumCodeLevel = (int)m_Variables["minimumCodeLevelUplink"].Value;
                m_parameterDataCde["minimumCodeLevel"] = minimumCodeLevel;
                m_parameterDataCde["HSDPCCHBurst"] = m_Variables["HSDPCCHBurst"].Value;
            }
            
			m_parameterDataCde["symbolBasedSyncCodeIndex"] = m_Variables["symbolBasedSyncCodeIndex"].Value;
			m_parameterDataCde["symbolBasedSyncCodeLevel"] = m_Variables["symbolBasedSyncCodeLevel"].Value;
			m_parameterDataCde["activeIDMode"] = m_Variables["activeIDMode"].Value;

			WcdmaDemodCommon.NextBopSyncModeDownlinkType syncModeSelection;
			// The active-channel inputs are used only in USER_ENTRY mode; every other mode sends
			// modFormatIDMode 0.
			if ((WcdmaDemodCommon.ActiveIDModeType)m_parameterDataCde["activeIDMode"] == WcdmaDemodCommon.ActiveIDModeType.USER_ENTRY)
			{
				WcdmaTestModelEntry.TestModelIdOf3gpp testModelID = (WcdmaTestModelEntry.TestModelIdOf3gpp)m_Variables["TestModelId"].Value;
				if (testModelID == WcdmaTestModelEntry.TestModelIdOf3gpp.NO_MODEL)
				{
					float[] activeFlagUserEntry = (float[])m_Variables["activeFlagUserEntryV"].Value;
					float[] modFormatUserEntry = (float[])m_Variables["modFormatUserEntryV"].Value;

                    if (RadioLink == "WCDMADownlink")
                    {
                        // Both vectors must hold at least 1020 entries. If either is shorter,
                        // nothing from this branch is written, and the table keeps whatever
                        // vectors and modFormatIDMode it held before.
                        if (activeFlagUserEntry != null &&
                            activeFlagUserEntry.Length >= 1024 - 4 &&
                            modFormatUserEntry != null &&
                            modFormatUserEntry.Length >= 1024 - 4)
                        {
                            // Copies the first 1020 entries into handler-owned arrays, so later
                            // changes to the arrays in m_Variables do not alter what is sent.
                            Utilities.AllocateArray(ref m_activeFlagUserEntryVector, 1024 - 4);
                            Utilities.AllocateArray(ref m_modFormatUserEntryVector, 1024 - 4);

                            for (int index = 0; index < 1024 - 4; index++)
                            {
                                m_activeFlagUserEntryVector[index] = activeFlagUserEntry[index];
                                m_modFormatUserEntryVector[index] = modFormatUserEntry[index];
                            }

                            // An entry missing from the parameter table, as after
                            // ClearBebopInterface empties it, is created afresh in it.
                            ManagedVector activeFlagUserEntryV = GetParameterVector("activeFlagUserEntryV");
                            ManagedVector modFormatUserEntryV = GetParameterVector("modFormatUserEntryV");

                            activeFlagUserEntryV.Data = m_activeFlagUserEntryVector;
                            activeFlagUserEntryV.DataStartIndex = 0;
                            activeFlagUserEntryV.Length = 1020;
                            modFormatUserEntryV.Data = m_modFormatUserEntryVector;
                            modFormatUserEntryV.DataStartIndex = 0;
                            modFormatUserEntryV.Length = 1020;

                            m_parameterDataCde["activeFlagUserEntryV"] = activeFlagUserEntryV;
                            // Downlink user entry always sends modFormatIDMode 9 together with the
                            // modulation vector.
                            m_parameterDataCde["modFormatIDMode"] = 9;
                            m_parameterDataCde["modFormatUserEntryV"] = modFormatUserEntryV;
                        }
                    }
                    else
                    {
                        // Uplink sends only the activity vector and modFormatIDMode 0; with fewer
                        // than 1020 entries nothing is written here.
                        if (activeFlagUserEntry != null &&
                            activeFlagUserEntry.Length >= 1024 - 4)
                        {
                            Utilities.AllocateArray(ref m_activeFlagUserEntryVector, 1024 - 4);
 
                            for (int index = 0; index < 1024 - 4; index++)
                            {
                                m_activeFlagUserEntryVector[index] = activeFlagUserEntry[index];
                            }

                            ManagedVector activeFlagUserEntryV = GetParameterVector("activeFlagUserEntryV");
                            
                            activeFlagUserEntryV.Data = m_activeFlagUserEntryVector;
                            activeFlagUserEntryV.DataStartIndex = 0;
                            activeFlagUserEntryV.Length = 1020;

                            m_parameterDataCde["activeFlagUserEntryV"] = activeFlagUserEntryV;
                            m_parameterDataCde["modFormatIDMode"] = 0;
                        }
                    }
				}
				else
				{
					// A test model replaces the user activity vector: GenTestModel fills a
					// 1020-entry handler array for the chosen model and minimumCodeLevel.
					Utilities.AllocateArray(ref m_testModelEntryVector, 1024 - 4);
					WcdmaTestModelEntry.GenTestModel(testModelID, minimumCodeLevel, ref m_testModelEntryVector);

					ManagedVector activeFlagUserEntryV = GetParameterVector("activeFlagUserEntryV");
					activeFlagUserEntryV.Data = m_testModelEntryVector;
					activeFlagUserEntryV.DataStartIndex = 0;
					// The length comes from the array rather than a fixed 1020, so it follows
					// whatever GenTestModel leaves in it.
					activeFlagUserEntryV.Length = m_testModelEntryVector.Length;
					m_parameterDataCde["activeFlagUserEntryV"] = activeFlagUserEntryV;

					int modFormatIDMode = (int)m_Variables["modFormatIDMode"].Value;
					m_parameterDataCde["modFormatIDMode"] = modFormatIDMode;

					// Only mode 9 carries a modulation vector, passed as the m_Variables array
					// itself at its full length; any other mode is sent as 0.
					if (modFormatIDMode == 9)
					{
						ManagedVector modFormatUserEntryV = GetParameterVector("modFormatUserEntryV");
						float[] modFormatUserEntry = (float[])m_Variables["modFormatUserEntryV"].Value;
						modFormatUserEntryV.Data = modFormatUserEntry;
						modFormatUserEntryV.DataStartIndex = 0;
						modFormatUserEntryV.Length = modFormatUserEntry.Length;
						m_parameterDataCde["modFormatUserEntryV"] = modFormatUserEntryV;
					}
					else
					{
						m_parameterDataCde["modFormatIDMode"] = 0;
					}
				}
			}
			else
			{
				m_parameterDataCde["modFormatIDMode"] = 0;
			}

			m_parameterDataCde["activeIDPowerThresholdInDB"]	= m_Variables["activeIDPowerThresholdInDB"].Value;
			m_parameterDataCde["alpha"]	= m_Variables["alpha"].Value;
			m_parameterDataCde["skipRxFilter"]					= m_Variables["skipRxFilter"].Value;
			m_parameterDataCde["codeLevelForPkCDE"]				= m_Variables["codeLevelForPkCDE"].Value;
			m_parameterDataCde["codeWordLength"]				= m_Variables["codeWordLength"].Value;
			m_parameterDataCde["compensateIQImpairments"]		= m_Variables["compensateIQImpairments"].Value;
			m_parameterDataCde["enableDemodOnlyMode"]			= m_Variables["enableDemodOnlyMode"].Value;
			m_parameterDataCde["enableMultiChannelTimingCompensation"] = m_Variables["enableMultiChannelTimingCompensation"].Value;
			m_parameterDataCde["estimateIQImpairments"]			= m_Variables["estimateIQImpairments"].Value;
			m_parameterDataCde["evmIncludingIQOffset"]			= m_Variables["evmIncludingIQOffset"].Value;
			m_parameterDataCde["iqVectorRatio"]					= m_Variables["iqVectorRatio"].Value;
			m_parameterDataCde["maximumCodeLevel"]				= m_Variables["maximumCodeLevel"].Value;
			m_parameterDataCde["samplingFrequency"]				= m_Variables["samplingFrequency"].Value;
			m_parameterDataCde["signalChipRate"]				= m_Variables["signalChipRate"].Value;
			m_parameterDataCde["spectralInversion"]				= m_Variables["spectralInversion"].Value;

			// The engine counts slot 0 as well, so it gets one more than TotalNumSlots; the
			// composite tasks compare against this same +1 value.
			m_parameterDataCde["totalNumSlots"] = (int)m_Variables["totalNumSlots"].Value + 1;

			m_parameterDataCde["useMultiChannelEstimator"]		= m_Variables["useMultiChannelEstimator"].Value;

			//AnalyzeMode and DesiredSlot ****************************************************
			m_parameterDataCde["analysisMode"] = m_Variables["analysisMode"].Value;
			m_parameterDataCde["desiredSlotIndex"] = m_Variables["desiredSlotIndex"].Value;
			//Add the Multicarrier
			m_parameterDataCde["multiCarrierFilter"] = m_Variables["multiCarrierFilter"].Value;
			//End add the Multicarrier
			m_parameterDataCde["disableSlotBySlotFreqCompen"]	= m_Variables["disableSlotBySlotFreqCompen"].Value;

			// Read from the downlink setting for both links; on uplink the branches below ignore
			// it and send fixed values.
			syncModeSelection = (WcdmaDemodCommon.NextBopSyncModeDownlinkType)m_Variables["syncModeSelectionDownlink"].Value;
            if (RadioLink == "WCDMADownlink")
            {
                if (syncModeSelection == (int)WcdmaDemodCommon.NextBopSyncModeDownlinkType.CPICH_SYNCFLOW ||
                    syncModeSelection == WcdmaDemodCommon.NextBopSyncModeDownlinkType.CPICH2_SYNCFLOW)
                {
                    m_parameterDataCde["syncConfig"] = m_Variables["syncConfig"].Value;
                }
                else
                {
                    m_parameterDataCde["syncConfig"] = 1;
                }
            }
            else
            {
                // Uplink always sends syncConfig 4.
                m_parameterDataCde["syncConfig"] = 4;
            }
			// Always 0, whatever AdaptiveSyncConfig holds.
			m_parameterDataCde["adaptiveSyncConfig"] = 0;

            if (RadioLink == "WCDMADownlink")
            {
                if (syncModeSelection == (int)WcdmaDemodCommon.NextBopSyncModeDownlinkType.CPICH_SYNCFLOW ||
                    syncModeSelection == WcdmaDemodCommon.NextBopSyncModeDownlinkType.CPICH2_SYNCFLOW)
                {
                    m_parameterDataCde["fineTimingFlag"] = m_Variables["fineTimingFlag"].Value;
                }
                else
                {
                    m_parameterDataCde["fineTimingFlag"] = false;
                }
            }
            else
            {
                m_parameterDataCde["fineTimingFlag"] = false;
            }

			// The EVM offset and length are always sent as 0 and -1.
			m_parameterDataCde["evmOffsetInChips"] = 0;
			m_parameterDataCde["evmLengthInChips"] = -1;
		}//ApplyBebopParametersHastable

		/// <summary>
		/// Returns the ManagedVector already in the table under the key, so the same object is
		/// reused across passes; if the key is missing or holds another type, a new one is stored
		/// and returned.
		/// </summary>
		private ManagedVector GetParameterVector(string key)
		{
			ManagedVector vector = m_parameterDataCde[key] as ManagedVector;
			if (vector == null)
				m_parameterDataCde[key] = vector = new ManagedVector();
			return vector;
		}

		/// <summary>
		/// Exact matches only: "I_PART" gives "BEBOP_I", "Q_PART" gives "BEBOP_Q", and anything
		/// else, null included, gives "BEBOP_IQ".
		/// </summary>
		public string ConvertToBebopIQPartString(string iqPart)
		{
			string IQPartString;
			if (iqPart == "I_PART")
			{
				IQPartString = "BEBOP_I";
			}
			else if (iqPart == "Q_PART")
			{
				IQPartString = "BEBOP_Q";
			}
			else
			{
				IQPartString = "BEBOP_IQ";
			}
			return IQPartString;
		}

        /// <summary>
        /// The worker is disposed only when bDisposing is true, but the reference is dropped in
        /// both cases before the base class releases the rest.
        /// </summary>
        protected override void Dispose(bool bDisposing)
        {
            if (bDisposing)
            {
                if (m_thread != null)
                    m_thread.Dispose();
            }

            m_thread = null;
            base.Dispose(bDisposing);
        }

        /// <summary>
        /// Only writes begin and end trace lines; this is the task behind Execute() and the
        /// "Execute" event.
        /// </summary>
        public void ExecuteTask()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "LseqWcdmaBebopHandler");
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "LseqWcdmaBebopHandler");
		}
		
		/// <summary>
		/// Selects the measurement, pushes parameters, runs every slot and reports completion. The
		/// first run after Initialize sends the full table; later runs re-send it only when the
		/// sampling frequency or slot count differs from what the table holds.
		/// </summary>
		public void ExecuteTaskCdpMeasure()
		{
			SetBebopMeasurement();

			if (m_applyCompositeAnalysisNeeded)
			{
				ApplyCompositeAnalysis();
				m_applyCompositeAnalysisNeeded = false;
			}
			else
			{
                // The table must already hold both keys from an earlier full apply. For example,
                // with TotalNumSlots 15, a stored totalNumSlots of 16 and an unchanged frequency,
                // nothing is re-sent.
                double samplingFrequency = (double)m_parameterDataCde["samplingFrequency"];
                double x = Convert.ToDouble(m_Variables["samplingFrequency"].Value);
                int totalNumSlots = (int)m_parameterDataCde["totalNumSlots"];
                int y = TotalNumSlots + 1;
                if (x != samplingFrequency || totalNumSlots != y)
				{
					ApplyCompositeAnalysisShort();
				}
			}

			// Passing true makes CompositeAnalysis call SetInputData before the slot loop.
			CompositeAnalysis(true);

			OnCompleted();
		}

		/// <summary>
		/// Same steps as ExecuteTaskCdpMeasure, reached through the "ExecuteCompositeAnalysis"
		/// event.
		/// </summary>
		public void ExecuteTaskCompositeAnalysis()
		{
			SetBebopMeasurement();

			if (m_applyCompositeAnalysisNeeded)
			{
				ApplyCompositeAnalysis();
				m_applyCompositeAnalysisNeeded = false;
			}
			else
			{
                double samplingFrequency = (double)m_parameterDataCde["samplingFrequency"];
                double x = Convert.ToDouble(m_Variables["samplingFrequency"].Value);
                int totalNumSlots = (int)m_parameterDataCde["totalNumSlots"];
                int y = TotalNumSlots + 1;
                if (x != samplingFrequency || totalNumSlots != y)
				{
					ApplyCompositeAnalysisShort();
				}
			}

			CompositeAnalysis(true);

			OnCompleted();
		}

		/// <summary>
		/// Derived handlers can choose another measurement; here it is always the CDE one, through
		/// SetAnalysisMode.
		/// </summary>
		public virtual void SetBebopMeasurement()
		{
			SetAnalysisMode("CompositeAnalysis");
		}

		/// <summary>
		/// Refreshes only the slot count and sampling frequency in the existing table and re-sends
		/// the whole table, so every other entry goes out as last built.
		/// </summary>
		public void ApplyCompositeAnalysisShort()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyCompositeAnalysis", "LseqWcdmaModAccBebopHandler");

			m_parameterDataCde["totalNumSlots"] = TotalNumSlots + 1;
			m_parameterDataCde["samplingFrequency"] = m_Variables["samplingFrequency"].Value;

			m_noError = BebopInterface.setParameterData(m_parameterDataCde);

			m_noError = BebopInterface.init();
		}

		/// <summary>
		/// One engine pass per slot. Slot 0 synchronizes, and later slots change only evmSlotIndex.
		/// For each slot the engine is initialized and run, and its error code is stored before its
		/// outputs are fetched into the slot's table.
		/// </summary>
		public virtual void CompositeAnalysis(bool IsCaptureDataChanged)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTaskCompositeAnalysis Begin", "LseqWcdmaBebopHandler");

			// Read from m_Variables; the loop runs totalNumSlots + 1 times, over indexes 0 to
			// totalNumSlots.
			int totalNumSlots = (int)m_Variables["totalNumSlots"].Value;

			if (IsCaptureDataChanged)
			{
				SetInputData();
			}

			for (int i = 0; i < totalNumSlots + 1; i++)
			{
				// Only the first pass synchronizes; every later slot sets skipSynchronization
				// true.
				if (i == 0)
				{
					m_noError = BebopInterface.setInputData("skipSynchronization",	false);
				}
				else
				{
					m_noError = BebopInterface.setInputData("skipSynchronization",	true);
				}

				m_noError = BebopInterface.setInputData("evmSlotIndex",			i);

				BebopInterface.initFPU();
				
				BebopInterface.go();

				// A reported 10 is recorded as 11; other codes are stored unchanged.
				m_errorCompositeAnalysisInSlot[i] = BebopInterface.reportError();
				if (m_errorCompositeAnalysisInSlot[i] == 10)
				{
					m_errorCompositeAnalysisInSlot[i] = 11;
				}

				// The check follows the error write, so on abort the current slot has its code but
				// its outputs are not fetched, and later slots keep their previous data.
				if(m_aborted)
					return;

				// Fills the slot's own Hashtable, whose keys ConstructOutputDataSlot set up.
				m_noError = BebopInterface.getOutputData((Hashtable)m_outputDataSlot[i], false);
			}

			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTaskCompositeAnalysis End", "LseqWcdmaBebopHandler");
		}

		/// <summary>
		/// Clears the abort flag; Setup clears it again after this returns.
		/// </summary>
		public void SetupTask()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "LseqWcdmaBebopHandler");
			m_aborted = false;
		}

		
		/// <summary>
		/// Static helper for any handler. It switches that handler's interface to the uplink
		/// mediator and the CDE measurement, reads the current parameter set, overwrites the listed
		/// keys with fixed values and reinitializes. The interface is left on "WCDMAUplink", so a
		/// handler for another link sharing it must set its mediator again.
		/// </summary>
		public static void ResetParameterValuesCDEUplink(Agilent.SA.MAC.BebopHandlerBase handlerBase)
		{
			Hashtable parameterData		= new Hashtable();
			Hashtable HWSetupData		= new Hashtable();

			handlerBase.BebopInterface.setMediator("WCDMAUplink");
			handlerBase.BebopInterface.setMeasurement("NEXTBOP_CDE");
			handlerBase.BebopInterface.getHWSetupData(HWSetupData, true);
			handlerBase.BebopInterface.getParameterData(parameterData, true);

			// Keys not listed here keep the values getParameterData returned.
			parameterData["modFormatIDMode"]                    = 0;
			parameterData["useDefaultGrayCodeWords"]            = false;
			parameterData["preambleSignature"]                  = 0;
			parameterData["spectralInversion"]                  = false;
			parameterData["mAryModemPhaseOffset"]               = 0.0;
			parameterData["starQAMThirdVsFirstRatio"]           = 3.0;
			parameterData["evmIncludingIQOffset"]               = false;
			parameterData["enableDemodOnlyMode"]                = false;
			parameterData["useMultiChannelEstimator"]           = false;
			parameterData["skipRxFilter"]                       = false;
			parameterData["fineTimingFlag"]                     = false;
			parameterData["qofFunction"]                        = 0;
			parameterData["adaptiveSyncConfig"]                 = 0;
			parameterData["useOldLongCode"]                     = false;
			parameterData["3gppUplinkLongScramblingCodeNumber"] = 0;
			parameterData["starQAMSecondVsFirstRatio"]          = 2.0;
			parameterData["samplingFrequency"]                  = 7.5e6;
			parameterData["evmOffsetInChips"]                   = 0;
			parameterData["enableMultiChannelTimingCompensation"] = false;
			parameterData["useClientCodeWords"]                 = false;
			parameterData["disableSlotBySlotFreqCompen"]        = false;
			parameterData["estimateIQImpairments"]              = false;
			parameterData["syncSlotFormat"]                     = "0";
			parameterData["activeIDPowerThresholdInDB"]         = 0.0;
			parameterData["bCompensateMIMOChannel"]             = false;
			parameterData["pnOffset"]                           =  0;
			parameterData["minimumCodeLevel"]                   =  2;
			parameterData["evmLengthInChips"]                   = -1;
			parameterData["iqVectorRatio"]                      =  1.0;
			parameterData["syncModeSelection"]                  =  0;
			parameterData["compensateIQImpairments"]            = false;
			parameterData["doPreFrequencyEstimationFlag"]       = false;
			parameterData["activeIDMode"]                       =  0;
			parameterData["leastSignificantBitFirst"]           = false;
			parameterData["signalChipRate"]                     =  3.84e6;
			parameterData["symbolBasedSyncCodeLevel"]           =  8;
			parameterData["HSDPCCHBurst"]                       =  0;
			parameterData["analysisMode"]                       =  0;
			parameterData["alpha"]                              =  0.22;
			parameterData["syncConfig"]                         =  1;
			parameterData["codeLevelForPkCDE"]                  =  2;
			parameterData["CPM_H_Indices"]                      =  0;
			parameterData["enableEHSPAFeatures"]                = false;
			parameterData["desiredSlotIndex"]                   =  0;
			parameterData["maximumCodeLevel"]                   =  2;
			parameterData["derivedSpecFlag"]                    = false;
			parameterData["doChannelAnalysisAfterCDE"]          = false;
			parameterData["bHSPAMIMOModeON"]                    = false;
			parameterData["codeWordLength"]                     =  2;
			parameterData["symbolBasedSyncCodeIndex"]           =  0;
			parameterData["eFreqOffsetModel"]                   =  0;
			parameterData["calculateEVMWithoutHeadAndTail"]     = false;
			parameterData["eTimingDelayModel"]                  =  0;
			parameterData["totalNumSlots"]                      =  1;
			parameterData["starQAMFourthVsFirstRatio"]          = 4.0;
			parameterData["HSDPAConstellationVersion"]          = 0;
			
			handlerBase.BebopInterface.setParameterData(parameterData);
			handlerBase.BebopInterface.init();
		}

		/// <summary>
		/// slotOffset must be a slot index whose table CompositeAnalysis filled. Every output is
		/// copied into m_Variables under the same key, with vectors unwrapped to their Data and
		/// other values stored as they are. Powers are then converted from
		/// ReferenceImpedanceInBebop to StdImpedanceForBBIQ, the PSCH and SSCH powers only on
		/// downlink.
		/// </summary>
		protected void TakeTracesBySlotOffset(int slotOffset)
		{
			Hashtable outputData = (m_outputDataSlot[slotOffset] as Hashtable);
			foreach (string str in outputData.Keys)
			{
				// Exact type match, so a type derived from ManagedVector falls to the last branch
				// and is stored whole.
				if (outputData[str].GetType() == typeof(ManagedVector))
				{
					m_Variables[str].Value = ((ManagedVector)outputData[str]).Data;
				}
				else if (outputData[str].GetType() == typeof(ManagedBitVector))
				{
					m_Variables[str].Value = ((ManagedBitVector)outputData[str]).Data;
				}
				else
				{
					m_Variables[str].Value = outputData[str];
				}
			}

			double refOhmForConv = (double)m_Variables["StdImpedanceForBBIQ"].Value;
			float power;

			power = (float)m_Variables["totalPowerInThisSlotInDBm"].Value;
			// Both impedances are passed: the engine's fixed reference and the one currently held
			// in StdImpedanceForBBIQ.
			power = WcdmaDemodCommon.ConvertedPowerInDBm(power, ReferenceImpedanceInBebop, refOhmForConv);
			m_Variables["totalPowerInThisSlotInDBm"].Value = power;
			if (RadioLink == "WCDMADownlink")
			{
				power = (float)m_Variables["unnormalizedPSCHPowerInDBm"].Value;
				power = WcdmaDemodCommon.ConvertedPowerInDBm(power, ReferenceImpedanceInBebop, refOhmForConv);
				m_Variables["unnormalizedPSCHPowerInDBm"].Value = power;

				power = (float)m_Variables["unnormalizedSSCHPowerInDBm"].Value;
				power = WcdmaDemodCommon.ConvertedPowerInDBm(power, ReferenceImpedanceInBebop, refOhmForConv);
				m_Variables["unnormalizedSSCHPowerInDBm"].Value = power;
			}
		}

	}//LseqWcdmaBebopHandler
}//namespace Agilent.SA.MAC
