/*
 * Reduces per-slot WCDMA modulation-accuracy results from a Bebop composite analysis into single
 * measurement values. Initialize builds one trace set per slot in m_TracesSlot.
 * OnAllocateArraySegments reserves each slot's EVM, CDP and CDE buffers, and
 * ConstructOutputDataSlot wraps those buffers in the per-slot output table. CompositeAnalysis
 * flags active slots from their error codes, copies each slot's output table into its trace set
 * and derives per-slot EVM, code-domain and power figures. It then folds them into means over
 * active slots or maxima over all slots and stores them in m_Variables, where the typed properties
 * read them back by key.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Agilent.Common.MemoryManager;
using Agilent.SA.Dsp;
using Agilent.SA.InstInterfaces;
using Bebop;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// The typed result properties below read m_Variables by key, and CompositeAnalysis overwrites
	/// many of those entries after each analysis pass.
	/// </summary>
	public class LseqWcdmaModAccBebopHandler : LseqWcdmaBebopHandler
	{
		/// <summary>
		/// Keys shared by the property getters, AddVariables and CompositeAnalysis, so each value
		/// is written and read under the same string.
		/// </summary>
		public class NameStrings
		{
			public static readonly string CPICHPowerActiveSlotsAverage = "cPICHPowerActiveSlotsAverage";

			public static readonly string IsActiveSlotV = "isActiveSlotV";

			public static readonly string NumOfActiveSlots = "numOfActiveSlots";

			public static readonly string ActiveCodeLevel = "activeCodeLevel";

			public static readonly string PeakCdeChNum = "peakCdeChNum";

			public static readonly string PeakCdeChanNumAtActiveCodeLevel = "PeakCdeChanNumAtActiveCodeLevel";

			public static readonly string PeakCdeValueAtActiveCodeLevel = "PeakCdeValueAtActiveCodeLevel";

			public static readonly string RunSCHProjection = "runSCHProjection";

			public static readonly string SttdDiffResultValid = "STTD Diff Result Valid";

			public static readonly string PeakEVMAvg = "peakEVMAvg";

			public static readonly string PeakActiveCdeChNum = "peakActiveCdeChNum";
		}

		public enum DemodSyncTypeBs
		{
			CPICH,
			SCH,
			SYMBOL_BASED,
			CPICH_A2,
			TSTD_SCH_A1,
			TSTD_SCH_A2,
			STTD
		}

		public const double INVALID_TIMEOFFSET_VALUE = 3840000.0;

		public const double RATIO_USEC_TO_SEC = 1E-06;

		public const double RATIO_SEC_TO_USEC = 1000000.0;

		private const int NUM_OF_WCDMA_CDP_RESULTS = 512;

		[Category("Lseq WCDMA ModAcc Results")]
		public bool SttdDiffResultValid
		{
			get
			{
				return (bool)m_Variables[NameStrings.SttdDiffResultValid].Value;
			}
			set
			{
				m_Variables[NameStrings.SttdDiffResultValid].Value = value;
			}
		}

		/// <summary>
		/// Per-slot active flags. CalcActiveChannelsAndSlots replaces them on each
		/// CompositeAnalysis with a new array of TotalNumSlots + 1 entries; before the first pass
		/// this is the one-element array from AddVariables.
		/// </summary>
		[Category("Lseq WCDMA ModAcc Results")]
		public bool[] IsActiveSlotVr
		{
			get
			{
				return (bool[])m_Variables[NameStrings.IsActiveSlotV].Value;
			}
		}

		/// <summary>
		/// Downlink mean of the per-slot CPICH code power. AddVariables seeds -999.0, and uplink
		/// passes that reach the end of CompositeAnalysis store 0.0.
		/// </summary>
		[Category("Lseq WCDMA ModAcc Results")]
		public double CPICHPowerActiveSlotsAverage
		{
			get
			{
				return (double)m_Variables[NameStrings.CPICHPowerActiveSlotsAverage].Value;
			}
		}

		/// <summary>
		/// Code index of the largest peak CDE, taken from the first slot that holds that maximum.
		/// </summary>
		[Category("Lseq WCDMA ModAcc Results")]
		public int PeakCdeChNum
		{
			get
			{
				return (int)m_Variables[NameStrings.PeakCdeChNum].Value;
			}
		}

		/// <summary>
		/// Code level of the slot whose peak CDE within its own active level is largest;
		/// ReleaseResources resets it to 0.
		/// </summary>
		[Category("Lseq WCDMA ModAcc Results")]
		public int ActiveCodeLevel
		{
			get
			{
				return (int)m_Variables[NameStrings.ActiveCodeLevel].Value;
			}
		}

		/// <summary>
		/// Channel number counted from the start of its code level, not an index into the full
		/// normalized CDE trace.
		/// </summary>
		[Category("Lseq WCDMA ModAcc Results")]
		public int PeakCdeChanNumAtActiveCodeLevel
		{
			get
			{
				return (int)m_Variables[NameStrings.PeakCdeChanNumAtActiveCodeLevel].Value;
			}
		}

		[Category("Lseq WCDMA ModAcc Results")]
		public float PeakCdeValueAtActiveCodeLevel
		{
			get
			{
				return (float)m_Variables[NameStrings.PeakCdeValueAtActiveCodeLevel].Value;
			}
		}

		[Category("Lseq WCDMA ModAcc Results")]
		public int NumOfActiveSlots
		{
			get
			{
				return (int)m_Variables[NameStrings.NumOfActiveSlots].Value;
			}
		}

		/// <summary>
		/// Mean of the per-slot peak EVM over active slots, whereas globalPeakEVM holds the maximum
		/// over slots.
		/// </summary>
		[Category("Lseq WCDMA ModAcc Results")]
		public double PeakEVMAvg
		{
			get
			{
				return (double)m_Variables[NameStrings.PeakEVMAvg].Value;
			}
		}

		[Category("Lseq WCDMA ModAcc Results")]
		public int PeakActiveCdeChNum
		{
			get
			{
				return (int)m_Variables[NameStrings.PeakActiveCdeChNum].Value;
			}
		}

		[Category("Lseq WCDMA ModAcc Results")]
		public int PeakActiveCdeCodeLevel
		{
			get
			{
				return (int)m_Variables["peakActiveCdeCodeLevel"].Value;
			}
		}

		[Category("Lseq WCDMA ModAcc Results")]
		public int PeakActiveCdeIQPart
		{
			get
			{
				return (int)m_Variables["peakActiveCdeIQPart"].Value;
			}
		}

		[Category("Lseq WCDMA ModAcc Results")]
		public float PeakActiveCdeValue
		{
			get
			{
				return (float)m_Variables["peakActiveCdeValue"].Value;
			}
		}

		/// <summary>
		/// Slot-indexed collection of trace sets, one per slot from 0 to m_maxTotalNumSlots.
		/// AddVariables also registers it in Variables under its own key.
		/// </summary>
		private Variables m_TracesSlot = new Variables();

		private ManagedVector m_activeChannelListV = new ManagedVector();

		private ManagedVector m_activeChannelTauV = new ManagedVector();

		/// <summary>
		/// Full-capture power in dBm at the BBIQ impedance. It is reset to 0 at the start of
		/// CompositeAnalysis and filled from the first restored slot; 0 means not yet set.
		/// </summary>
		private float m_TotalPowerFullLengthInDBm;

		public LseqWcdmaModAccBebopHandler(IBebopServer bebopServer)
			: base(true, bebopServer)
		{
		}

		/// <summary>
		/// Registers the slot-summary results with their defaults. The one-element active-slot
		/// array stands in until CalcActiveChannelsAndSlots publishes the real one.
		/// </summary>
		private void AddVariables()
		{
			bool[] isActiveSlot = new bool[1];
			Variables.Add(NameStrings.CPICHPowerActiveSlotsAverage, -999.0);
			Variables.Add(NameStrings.IsActiveSlotV, isActiveSlot);
			Variables.Add(NameStrings.ActiveCodeLevel, 0);
			Variables.Add(NameStrings.PeakCdeChNum, 0);
			Variables.Add(NameStrings.PeakCdeChanNumAtActiveCodeLevel, 0);
			Variables.Add(NameStrings.PeakCdeValueAtActiveCodeLevel, 0f);
			Variables.Add(NameStrings.NumOfActiveSlots, 0);
			Variables.Add(NameStrings.PeakEVMAvg, 0.0);
			Variables.Add(NameStrings.PeakActiveCdeChNum, 0);
			Variables.Add("peakActiveCdeCodeLevel", 0);
			Variables.Add("Bebop Result Traces by Slot", m_TracesSlot);
		}

		/// <summary>
		/// AddVariables runs last, after the base keys and these global results are registered.
		/// </summary>
		protected override void ConstructVariables()
		{
			base.ConstructVariables();
			float[] initArray = new float[1];
			// Allocates initArraySegF over a one-element array, so the normalizedCDEV and
			// normalizedCDPV entries below start out holding a one-element segment.
			new ArrayManager<float>(initArray).AllocSegment(initArraySegF, initArray.Length);
			m_Variables.Add("detectedPreambleSignature", 0);
			m_Variables.Add("firstPcgIndex", 0);
			m_Variables.Add("globalIQOffset", 0.0);
			m_Variables.Add("IOffset", 0.0);
			m_Variables.Add("QOffset", 0.0);
			m_Variables.Add("globalPeakEVM", 0.0);
			m_Variables.Add("globalRho", 0.0);
			m_Variables.Add("globalRmsEVM", 0.0);
			m_Variables.Add("globalRmsFrequencyError", 0.0);
			m_Variables.Add("globalRmsMagnitudeError", 0.0);
			m_Variables.Add("globalRmsPhaseError", 0.0);
			m_Variables.Add("numActiveChannels", 0);
			m_Variables.Add("peakCdeValue", 0f);
			m_Variables.Add("syncSlotFormatUsed", 0);
			m_Variables.Add("timeOffset", 0.0);
			m_Variables.Add("totalPowerFullLengthInDBm", 0f);
			m_Variables.Add("totalPowerInThisSlotInDBm", 0f);
			m_Variables.Add("normalizedCDEV", initArraySegF);
			m_Variables.Add("normalizedCDPV", initArraySegF);
			m_Variables.Add("peakActiveCdeValue", 0f);
			AddVariables();
		}

		/// <summary>
		/// Adds this handler's IFS output table after the base elements.
		/// </summary>
		protected override void AddElementsOutputData()
		{
			base.AddElementsOutputData();
			ConstructOutputDataIFS(m_outputDataIFS);
		}

		/// <summary>
		/// One trace set per slot index, 0..m_maxTotalNumSlots. Initialize must run before
		/// CompositeAnalysis indexes m_TracesSlot.
		/// </summary>
		protected void ConstructSlotTraces()
		{
			for (int i = 0; i < m_maxTotalNumSlots + 1; i++)
			{
				m_TracesSlot[i] = new Variables();
				AddTraceElements((Variables)m_TracesSlot[i]);
			}
		}

		/// <summary>
		/// Empties each slot's trace set but leaves it in m_TracesSlot; AddTraceElements puts the
		/// keys back.
		/// </summary>
		protected void DestructSlotTraces()
		{
			for (int i = 0; i < m_maxTotalNumSlots + 1; i++)
			{
				((Variables)m_TracesSlot[i]).Clear();
			}
		}

		/// <summary>
		/// Resets a trace set to the keys that RestoreTracesBySlotIndex writes and
		/// CompositeAnalysis reads. Clearing first means a repeated call returns the set to its
		/// defaults rather than adding onto the existing keys.
		/// </summary>
		public void AddTraceElements(Variables traceVariables)
		{
			traceVariables.Clear();
			traceVariables.Add("detectedPreambleSignature", 0);
			traceVariables.Add("firstPcgIndex", 0);
			traceVariables.Add("globalIQOffset", 0.0);
			traceVariables.Add("IOffset", 0.0);
			traceVariables.Add("QOffset", 0.0);
			traceVariables.Add("globalPeakEVM", 0.0);
			traceVariables.Add("globalRho", 0.0);
			traceVariables.Add("globalRmsEVM", 0.0);
			traceVariables.Add("globalRmsFrequencyError", 0.0);
			traceVariables.Add("globalRmsMagnitudeError", 0.0);
			traceVariables.Add("globalRmsPhaseError", 0.0);
			traceVariables.Add("normalizedCDPV", MeasEngineBase.InitArraySegF);
			traceVariables.Add("numActiveChannels", 0);
			traceVariables.Add("peakCdeValue", 0.0);
			traceVariables.Add("peakCdeCodeIndex", 0);
			traceVariables.Add("peakActiveCdeValue", 0.0);
			traceVariables.Add("peakActiveCdeCodeLevel", 0);
			traceVariables.Add("peakActiveCdeCodeIndex", 0);
			traceVariables.Add("syncSlotFormatUsed", 0);
			traceVariables.Add("timeOffset", 0.0);
			traceVariables.Add("totalPowerInThisSlotInDBm", 0f);
			traceVariables.Add("globalEVMV", MeasEngineBase.InitArraySegF);
			traceVariables.Add("normalizedCDEV", MeasEngineBase.InitArraySegF);
			traceVariables.Add("globalPeakEVMIndex", 0);
		}

		/// <summary>
		/// Slot traces are built after the base initialization and sized from m_maxTotalNumSlots.
		/// </summary>
		public override void Initialize(string mediatorName, int maxTotalNumSlots)
		{
			base.Initialize(mediatorName, maxTotalNumSlots);
			ConstructSlotTraces();
		}

		/// <summary>
		/// Creates the per-slot segment holders once. IsArraysOfArraySegmentsCreated stops later
		/// calls from replacing them, so the segments that ConstructOutputDataSlot hands out remain
		/// the same objects.
		/// </summary>
		protected override void InitializeArrays()
		{
			if (!IsArraysOfArraySegmentsCreated)
			{
				m_globalEVMV = new ArraySegmentEx<float>[m_maxTotalNumSlots + 1];
				m_normalizedCDPV = new ArraySegmentEx<float>[m_maxTotalNumSlots + 1];
				m_normalizedCDEV = new ArraySegmentEx<float>[m_maxTotalNumSlots + 1];
				for (int i = 0; i < m_maxTotalNumSlots + 1; i++)
				{
					m_globalEVMV[i] = new ArraySegmentEx<float>();
					m_normalizedCDPV[i] = new ArraySegmentEx<float>();
					m_normalizedCDEV[i] = new ArraySegmentEx<float>();
				}
				IsArraysOfArraySegmentsCreated = true;
			}
		}

		/// <summary>
		/// Also empties the IFS output table after the base call.
		/// </summary>
		public override void ClearBebopInterface()
		{
			base.ClearBebopInterface();
			m_outputDataIFS.Clear();
		}

		/// <summary>
		/// Fetches composite-analysis parameter data only while m_parameterDataCde is empty, so
		/// repeated calls reuse it. The mediator and analysis mode are set before the fetch,
		/// m_noError keeps the fetch status, and every call marks composite analysis as needed.
		/// </summary>
		public override void PrepareResources()
		{
			if (m_parameterDataCde.Count == 0)
			{
				BebopInterface.setMediator(m_radioLink);
				SetAnalysisMode("CompositeAnalysis");
				m_noError = BebopInterface.getParameterData(m_parameterDataCde, true);
			}
			m_applyCompositeAnalysisNeeded = true;
		}

		/// <summary>
		/// After the base release, returns four summary results to their AddVariables defaults.
		/// </summary>
		public override void ReleaseResources()
		{
			base.ReleaseResources();
			Variables[NameStrings.PeakEVMAvg].Value = 0.0;
			Variables[NameStrings.ActiveCodeLevel].Value = 0;
			Variables[NameStrings.PeakCdeChanNumAtActiveCodeLevel].Value = 0;
			Variables[NameStrings.PeakCdeValueAtActiveCodeLevel].Value = 0f;
		}

		/// <summary>
		/// Reserves per-slot capacity, then Resize(0) leaves each segment with zero length until
		/// results fill it. The 2560 entries cover the EVM trace that CompositeAnalysis splits at
		/// 1280, and 1020 is the end of code level 8 in its level table.
		/// </summary>
		protected override void OnAllocateArraySegments(object sender, EventArgs args)
		{
			for (int i = 0; i < m_maxTotalNumSlots + 1; i++)
			{
				AllocSegment(m_globalEVMV[i], 2560).Resize(0);
				AllocSegment(m_normalizedCDPV[i], 1020).Resize(0);
				AllocSegment(m_normalizedCDEV[i], 1020).Resize(0);
			}
		}

		public void ApplyCompositeAnalysis()
		{
			base.ApplyCompositeAnalysis();
		}

		/// <summary>
		/// CalcActiveChannelsAndSlots must run before the slot loop, because IsActiveSlotVr and
		/// NumOfActiveSlots come from it. Per-slot values go into arrays of TotalNumSlots + 1
		/// entries and are then reduced into m_Variables.
		/// </summary>
		public override void CompositeAnalysis(bool IsCaptureDataChanged)
		{
			base.CompositeAnalysis(IsCaptureDataChanged);
			CalcActiveChannelsAndSlots();
			bool isDownlink = RadioLink == "WCDMADownlink";
			int numSlots = TotalNumSlots + 1;
			double[] rmsEvm = new double[numSlots];
			double[] peakEvm = new double[numSlots];
			double[] peakEvmMean = new double[numSlots];
			double[] halfSlotPeakEvm = new double[numSlots];
			double[] rmsMagnitudeError = new double[numSlots];
			double[] rmsPhaseError = new double[numSlots];
			double[] iqOffset = new double[numSlots];
			double[] iOffset = new double[numSlots];
			double[] qOffset = new double[numSlots];
			double[] rmsFrequencyError = new double[numSlots];
			double[] rho = new double[numSlots];
			float[] peakCdeDb = new float[numSlots];
			int[] peakCdeCodeIndex = new int[numSlots];
			int[] activeCodeLevel = new int[numSlots];
			float[] peakCdeAtLevelDb = new float[numSlots];
			int[] peakCdeChanAtLevel = new int[numSlots];
			double[] timeOffset = new double[numSlots];
			double[] cpichPower = new double[numSlots];
			float[] peakActiveCdeDb = new float[numSlots];
			int[] peakActiveCdeCodeIndex = new int[numSlots];
			int startIndex = 0;
			int endIndex = 0;
			double maxEvm = 0.0;
			double evmValue = 0.0;
			// Cleared here so that RestoreTracesBySlotIndex takes the full-length power from the
			// first slot restored in this pass.
			m_TotalPowerFullLengthInDBm = 0f;
			// Start offsets of the code levels in the normalized CDE trace. Level k spans
			// levelOffsets[k - 1] up to levelOffsets[k], which is 2^(k+1) entries; for level 3
			// that is 12 to 28, or 16 entries.
			int[] levelOffsets = new[] { 0, 4, 12, 28, 60, 124, 252, 508, 1020, 2044 };
			for (int i = 0; i < numSlots; i++)
			{
				// A slot with no output table keeps whatever its trace set already holds.
				if (OutputDataSlot[i] != null)
				{
					RestoreTracesBySlotIndex(i, (Hashtable)OutputDataSlot[i]);
				}
				Variables slotTraces = m_TracesSlot[i] as Variables;
				// Inactive slots skip the trace reads and get sentinel values in the else branch.
				if (IsActiveSlotVr[i])
				{
					rmsEvm[i] = (double)slotTraces["globalRmsEVM"].Value;
					peakEvm[i] = (double)slotTraces["globalPeakEVM"].Value;
					// Scans the half of the 2560-point EVM trace that does not hold the overall
					// peak. A peak at index 1500 scans 0 to 1279, and a peak at 300 scans 1280 to
					// 2559.
					if ((int)slotTraces["globalPeakEVMIndex"].Value >= 1280)
					{
						startIndex = 0;
						endIndex = 1280;
					}
					else
					{
						startIndex = 1280;
						endIndex = 2560;
					}
					maxEvm = 0.0;
					ArraySegmentEx<float> evmTrace = (ArraySegmentEx<float>)slotTraces["globalEVMV"].Value;
					for (int j = startIndex; j < endIndex; j++)
					{
						evmValue = evmTrace[j];
						if (evmValue > maxEvm)
						{
							maxEvm = evmValue;
						}
					}
					halfSlotPeakEvm[i] = maxEvm;
					// Example: a half-slot maximum of 3.0 and an overall peak of 5.0 give 4.0.
					peakEvmMean[i] = (maxEvm + peakEvm[i]) / 2.0;
					rmsMagnitudeError[i] = (double)slotTraces["globalRmsMagnitudeError"].Value;
					rmsPhaseError[i] = (double)slotTraces["globalRmsPhaseError"].Value;
					iqOffset[i] = (double)slotTraces["globalIQOffset"].Value;
					iOffset[i] = (double)slotTraces["IOffset"].Value;
					qOffset[i] = (double)slotTraces["QOffset"].Value;
					rmsFrequencyError[i] = (double)slotTraces["globalRmsFrequencyError"].Value;
					rho[i] = (double)slotTraces["globalRho"].Value;
					// Peak CDE values arrive as linear power and are stored in dB for the
					// cross-slot maximum search.
					float peakCdeLinear = (float)slotTraces["peakCdeValue"].Value;
					float peakCdeInDb = MathUtilities.LinearPowerToDb(peakCdeLinear);
					peakCdeDb[i] = peakCdeInDb;
					peakCdeCodeIndex[i] = (int)slotTraces["peakCdeCodeIndex"].Value;
					float peakActiveCdeLinear = (float)slotTraces["peakActiveCdeValue"].Value;
					float peakActiveCdeInDb = MathUtilities.LinearPowerToDb(peakActiveCdeLinear);
					peakActiveCdeDb[i] = peakActiveCdeInDb;
					peakActiveCdeCodeIndex[i] = (int)slotTraces["peakActiveCdeCodeIndex"].Value;
					activeCodeLevel[i] = (int)slotTraces["peakActiveCdeCodeLevel"].Value;
					ArraySegmentEx<float> cdeTrace = (ArraySegmentEx<float>)slotTraces["normalizedCDEV"].Value;
					// activeCodeLevel must lie between 1 and 9 for both lookups to stay inside
					// levelOffsets. The channel is counted from the start of the level: with level
					// 3 and the maximum at k = 15, the channel is 3.
					startIndex = levelOffsets[activeCodeLevel[i] - 1];
					endIndex = levelOffsets[activeCodeLevel[i]];
					// Because the search starts at 0, a level with no positive value reports
					// channel 0 and a linear value of 0.
					float maxCde = 0f;
					int maxCdeIndex = 0;
					for (int k = startIndex; k < endIndex; k++)
					{
						if (cdeTrace[k] > maxCde)
						{
							maxCde = cdeTrace[k];
							maxCdeIndex = k - startIndex;
						}
					}
					float maxCdeDb = MathUtilities.LinearPowerToDb(maxCde);
					peakCdeAtLevelDb[i] = maxCdeDb;
					peakCdeChanAtLevel[i] = maxCdeIndex;
					timeOffset[i] = (double)slotTraces["timeOffset"].Value;
					// Downlink takes the code power at level 8, index 0, IQ part 0 from
					// NormalizedCDPV; uplink gets -999.
					if (isDownlink)
					{
						cpichPower[i] = GetSlotCdp(isDownlink, i, 8, 0, 0);
					}
					else
					{
						cpichPower[i] = -999.0;
					}
				}
				else
				{
					// The -999 dB sentinels keep inactive slots below active ones in the dB
					// maxima. The means skip these entries through the active flags.
					rmsEvm[i] = 0.0;
					peakEvm[i] = 0.0;
					rmsMagnitudeError[i] = 0.0;
					rmsPhaseError[i] = 0.0;
					iqOffset[i] = 0.0;
					iOffset[i] = 0.0;
					qOffset[i] = 0.0;
					rmsFrequencyError[i] = 0.0;
					rho[i] = 0.0;
					activeCodeLevel[i] = 0;
					peakCdeDb[i] = -999f;
					peakCdeCodeIndex[i] = 0;
					peakCdeAtLevelDb[i] = -999f;
					peakCdeChanAtLevel[i] = 0;
					timeOffset[i] = 0.0;
					cpichPower[i] = 999.0;
					peakActiveCdeDb[i] = -999f;
					peakActiveCdeCodeIndex[i] = 0;
				}
			}
			// Time offset, channel count and first PCG index come from the single slot at
			// DemodAnalysisPCGOffset. timeOffset is later replaced by the active-slot mean unless
			// the method returns early.
			Variables referenceSlotTraces = m_TracesSlot[DemodAnalysisPCGOffset] as Variables;
			double referenceTimeOffset = (double)referenceSlotTraces["timeOffset"].Value;
			m_Variables["timeOffset"].Value = referenceTimeOffset;
			int numActiveChannels = (int)referenceSlotTraces["numActiveChannels"].Value;
			m_Variables["numActiveChannels"].Value = numActiveChannels;
			int firstPcgIndex = (int)referenceSlotTraces["firstPcgIndex"].Value;
			m_Variables["firstPcgIndex"].Value = firstPcgIndex;
			// -999 marks the value as not applicable; a real signature is stored only for uplink
			// PRACH message sync.
			int preambleSignature = -999;
			if (!isDownlink)
			{
				WcdmaDemodCommon.NextBopSyncModeUplinkType syncMode = (WcdmaDemodCommon.NextBopSyncModeUplinkType)SyncModeSelectionUplink;
				if (syncMode == WcdmaDemodCommon.NextBopSyncModeUplinkType.PRACH_MESSAGE_SYNC)
				{
					preambleSignature = DetectedPreambleSignature;
				}
			}
			m_Variables["detectedPreambleSignature"].Value = preambleSignature;
			// Only uplink DPCCH sync reports the slot format; every other case stores -999.
			int slotFormatUsed = -999;
			if (!isDownlink)
			{
				WcdmaDemodCommon.NextBopSyncModeUplinkType syncModeForFormat = (WcdmaDemodCommon.NextBopSyncModeUplinkType)SyncModeSelectionUplink;
				if (syncModeForFormat == WcdmaDemodCommon.NextBopSyncModeUplinkType.DPCCH_SYNC)
				{
					slotFormatUsed = SyncSlotFormatUsed;
				}
			}
			m_Variables["syncSlotFormatUsed"].Value = slotFormatUsed;
			// Each mean counts only active slots, and a NumOfActiveSlots of 0 makes it 0.
			double meanRmsEvm = CalcMeanInActiveSlots(IsActiveSlotVr, rmsEvm, NumOfActiveSlots);
			m_Variables["globalRmsEVM"].Value = meanRmsEvm;
			// The global peak is the maximum over all slots, with inactive slots included as their
			// 0.0 entries.
			double maxPeakEvm = ArrayMax(peakEvm);
			m_Variables["globalPeakEVM"].Value = maxPeakEvm;
			double meanPeakEvm = CalcMeanInActiveSlots(IsActiveSlotVr, peakEvm, NumOfActiveSlots);
			m_Variables[NameStrings.PeakEVMAvg].Value = meanPeakEvm;
			double meanMagnitudeError = CalcMeanInActiveSlots(IsActiveSlotVr, rmsMagnitudeError, NumOfActiveSlots);
			m_Variables["globalRmsMagnitudeError"].Value = meanMagnitudeError;
			double meanPhaseError = CalcMeanInActiveSlots(IsActiveSlotVr, rmsPhaseError, NumOfActiveSlots);
			m_Variables["globalRmsPhaseError"].Value = meanPhaseError;
			double meanIQOffset = CalcMeanInActiveSlots(IsActiveSlotVr, iqOffset, NumOfActiveSlots);
			m_Variables["globalIQOffset"].Value = meanIQOffset;
			double meanIOffset = CalcMeanInActiveSlots(IsActiveSlotVr, iOffset, NumOfActiveSlots);
			m_Variables["IOffset"].Value = meanIOffset;
			double meanQOffset = CalcMeanInActiveSlots(IsActiveSlotVr, qOffset, NumOfActiveSlots);
			m_Variables["QOffset"].Value = meanQOffset;
			double meanFrequencyError = CalcMeanInActiveSlots(IsActiveSlotVr, rmsFrequencyError, NumOfActiveSlots);
			m_Variables["globalRmsFrequencyError"].Value = meanFrequencyError;
			double meanRho = CalcMeanInActiveSlots(IsActiveSlotVr, rho, NumOfActiveSlots);
			m_Variables["globalRho"].Value = meanRho;
			// The strict comparison keeps the first slot holding each maximum, which is the same
			// slot Array.IndexOf returns below.
			float maxPeakCde = float.MinValue;
			float maxPeakCdeAtLevel = float.MinValue;
			float maxPeakActiveCde = float.MinValue;
			for (int l = 0; l < numSlots; l++)
			{
				if (peakCdeDb[l] > maxPeakCde)
				{
					maxPeakCde = peakCdeDb[l];
				}
				if (peakCdeAtLevelDb[l] > maxPeakCdeAtLevel)
				{
					maxPeakCdeAtLevel = peakCdeAtLevelDb[l];
				}
				if (peakActiveCdeDb[l] > maxPeakActiveCde)
				{
					maxPeakActiveCde = peakActiveCdeDb[l];
				}
			}
			m_Variables["peakCdeValue"].Value = maxPeakCde;
			m_Variables[NameStrings.PeakCdeValueAtActiveCodeLevel].Value = maxPeakCdeAtLevel;
			m_Variables["peakActiveCdeValue"].Value = maxPeakActiveCde;
			int peakCdeSlot = Array.IndexOf(peakCdeDb, maxPeakCde);
			m_Variables[NameStrings.PeakCdeChNum].Value = peakCdeCodeIndex[peakCdeSlot];
			int peakCdeAtLevelSlot = Array.IndexOf(peakCdeAtLevelDb, maxPeakCdeAtLevel);
			// If no slot matches, the method returns here. The level, active-peak, CPICH and
			// full-length power results then keep their previous values, and timeOffset stays at
			// the reference slot's value.
			if (peakCdeAtLevelSlot < 0)
			{
				return;
			}
			m_Variables[NameStrings.PeakCdeChanNumAtActiveCodeLevel].Value = peakCdeChanAtLevel[peakCdeAtLevelSlot];
			m_Variables[NameStrings.ActiveCodeLevel].Value = activeCodeLevel[peakCdeAtLevelSlot];
			int peakActiveCdeSlot = Array.IndexOf(peakActiveCdeDb, maxPeakActiveCde);
			m_Variables[NameStrings.PeakActiveCdeChNum].Value = peakActiveCdeCodeIndex[peakActiveCdeSlot];
			m_Variables["peakActiveCdeCodeLevel"].Value = activeCodeLevel[peakActiveCdeSlot];
			double meanTimeOffset = CalcMeanInActiveSlots(IsActiveSlotVr, timeOffset, NumOfActiveSlots);
			m_Variables["timeOffset"].Value = meanTimeOffset;
			double meanCpichPower = 0.0;
			if (isDownlink)
			{
				// Averaged only when NumActiveChannels is positive; uplink stores 0.0.
				meanCpichPower = CalcMeanInActiveSlots(IsActiveSlotVr, cpichPower, NumActiveChannels);
			}
			m_Variables[NameStrings.CPICHPowerActiveSlotsAverage].Value = meanCpichPower;
			m_Variables["totalPowerFullLengthInDBm"].Value = m_TotalPowerFullLengthInDBm;
		}

		/// <summary>
		/// Starts from double.MinValue, which is also the result for an empty array. With &gt;=, a
		/// tie moves to the later element, which holds the same value.
		/// </summary>
		private double ArrayMax(double[] srcArray)
		{
			double max = double.MinValue;
			int length = srcArray.Length;
			for (int i = 0; i < length; i++)
			{
				if (srcArray[i] >= max)
				{
					max = srcArray[i];
				}
			}
			return max;
		}

		/// <summary>
		/// Mirror of ArrayMax: starts from double.MaxValue and returns it for an empty array.
		/// </summary>
		private double ArrayMin(double[] srcArray)
		{
			double min = double.MaxValue;
			int length = srcArray.Length;
			for (int i = 0; i < length; i++)
			{
				if (srcArray[i] <= min)
				{
					min = srcArray[i];
				}
			}
			return min;
		}

		/// <summary>
		/// activeChannelList stores one channel in each run of three floats: code level, code
		/// index, and IQ part as its enum integer. Channel i occupies elements 3i to 3i+2, so the
		/// second channel sits at 3 to 5. Only the first numOfActiveChannels triples are checked,
		/// and the list must hold at least that many.
		/// </summary>
		private bool IsChannelActive(float[] activeChannelList, int numOfActiveChannels, int codeLevel, int codeIndex, WcdmaDemodCommon.DemodIQPartType iqPart)
		{
			if (numOfActiveChannels <= 0)
			{
				return false;
			}
			for (int i = 0; i < numOfActiveChannels; i++)
			{
				if (activeChannelList[3 * i] == codeLevel && activeChannelList[3 * i + 1] == codeIndex && activeChannelList[3 * i + 2] == (int)iqPart)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Microseconds times 1e-6 gives seconds, and times SignalChipRate gives chips; at 3.84e6
		/// chips/s, 10 µs is 38.4 chips.
		/// </summary>
		public double ConvertUSecToChip(double usecValue)
		{
			return usecValue * RATIO_USEC_TO_SEC * SignalChipRate;
		}

		/// <summary>
		/// Inverse of ConvertUSecToChip: divides by chips per microsecond, so 38.4 chips at 3.84e6
		/// chips/s is 10 µs.
		/// </summary>
		public double ConvertChipToUSec(double chipValue)
		{
			return chipValue / (SignalChipRate / RATIO_SEC_TO_USEC);
		}

		/// <summary>
		/// Builds the per-slot table that the analysis fills: the three vectors point at this
		/// slot's preallocated segments, and the scalar entries carry defaults. The keys must match
		/// those RestoreTracesBySlotIndex reads, and Hashtable.Add throws if outputData already
		/// holds any of them.
		/// </summary>
		protected override void ConstructOutputDataSlot(Hashtable outputData, int slotIndex)
		{
			ManagedVector evmVector = new ManagedVector();
			ManagedVector cdeVector = new ManagedVector();
			ManagedVector cdpVector = new ManagedVector();
			evmVector.Data = m_globalEVMV[slotIndex];
			cdpVector.Data = m_normalizedCDPV[slotIndex];
			cdeVector.Data = m_normalizedCDEV[slotIndex];
			outputData.Add("globalEVMV", evmVector);
			outputData.Add("normalizedCDPV", cdpVector);
			outputData.Add("normalizedCDEV", cdeVector);
			outputData.Add("firstPcgIndex", 0);
			outputData.Add("globalIQOffset", 0.0);
			outputData.Add("IOffset", 0.0);
			outputData.Add("QOffset", 0.0);
			outputData.Add("globalPeakEVM", 0.0);
			outputData.Add("globalPeakEVMIndex", 0);
			outputData.Add("globalRho", 0.0);
			outputData.Add("globalRmsEVM", 0.0);
			outputData.Add("globalRmsFrequencyError", 0.0);
			outputData.Add("globalRmsMagnitudeError", 0.0);
			outputData.Add("globalRmsPhaseError", 0.0);
			outputData.Add("modFormatListV", new ManagedVector());
			outputData.Add("numActiveChannels", 0);
			outputData.Add("peakActiveCdeValue", 0f);
			outputData.Add("peakActiveCdeCodeLevel", 0);
			outputData.Add("peakActiveCdeCodeIndex", 0);
			outputData.Add("peakCdeCodeIndex", 0);
			outputData.Add("peakCdeValue", 0f);
			outputData.Add("syncSlotFormatUsed", 0);
			outputData.Add("timeOffset", 0.0);
			outputData.Add("totalPowerFullLengthInDBm", 0f);
			outputData.Add("totalPowerInThisSlotInDBm", 0f);
		}

		/// <summary>
		/// Copies one slot's output table into its trace set and unwraps vectors to their data
		/// segments.
		/// </summary>
		private void RestoreTracesBySlotIndex(int slotIndex, Hashtable bebopResults)
		{
			Variables traces = m_TracesSlot[slotIndex] as Variables;
			traces["firstPcgIndex"].Value = bebopResults["firstPcgIndex"];
			traces["globalIQOffset"].Value = bebopResults["globalIQOffset"];
			traces["IOffset"].Value = bebopResults["IOffset"];
			traces["QOffset"].Value = bebopResults["QOffset"];
			traces["globalPeakEVM"].Value = bebopResults["globalPeakEVM"];
			traces["globalRho"].Value = bebopResults["globalRho"];
			traces["globalRmsEVM"].Value = bebopResults["globalRmsEVM"];
			traces["globalRmsFrequencyError"].Value = bebopResults["globalRmsFrequencyError"];
			traces["globalRmsMagnitudeError"].Value = bebopResults["globalRmsMagnitudeError"];
			traces["globalRmsPhaseError"].Value = bebopResults["globalRmsPhaseError"];
			traces["normalizedCDPV"].Value = ((ManagedVector)bebopResults["normalizedCDPV"]).Data;
			traces["numActiveChannels"].Value = bebopResults["numActiveChannels"];
			traces["peakCdeCodeIndex"].Value = bebopResults["peakCdeCodeIndex"];
			traces["peakCdeValue"].Value = bebopResults["peakCdeValue"];
			traces["peakActiveCdeCodeLevel"].Value = bebopResults["peakActiveCdeCodeLevel"];
			traces["peakActiveCdeCodeIndex"].Value = bebopResults["peakActiveCdeCodeIndex"];
			traces["peakActiveCdeValue"].Value = bebopResults["peakActiveCdeValue"];
			traces["timeOffset"].Value = bebopResults["timeOffset"];
			traces["globalEVMV"].Value = ((ManagedVector)bebopResults["globalEVMV"]).Data;
			traces["normalizedCDEV"].Value = ((ManagedVector)bebopResults["normalizedCDEV"]).Data;
			traces["globalPeakEVMIndex"].Value = bebopResults["globalPeakEVMIndex"];
			// Slot and full-length powers are converted from a 50 ohm reference to the impedance
			// held in StdImpedanceForBBIQ.
			double stdImpedanceForBBIQ = (double)m_Variables["StdImpedanceForBBIQ"].Value;
			float slotPower = Convert.ToSingle(bebopResults["totalPowerInThisSlotInDBm"]);
			slotPower = WcdmaDemodCommon.ConvertedPowerInDBm(slotPower, 50.0, stdImpedanceForBBIQ);
			traces["totalPowerInThisSlotInDBm"].Value = slotPower;
			// 0 means not yet set in this pass, so the first restored slot supplies the value; a
			// slot reporting exactly 0 dBm leaves it open for the next slot.
			if (m_TotalPowerFullLengthInDBm == 0f)
			{
				float fullLengthPower = Convert.ToSingle(bebopResults["totalPowerFullLengthInDBm"]);
				fullLengthPower = WcdmaDemodCommon.ConvertedPowerInDBm(fullLengthPower, 50.0, stdImpedanceForBBIQ);
				m_TotalPowerFullLengthInDBm = fullLengthPower;
			}
			// The preamble signature and sync slot format are copied only for uplink.
			if (RadioLink == "WCDMAUplink")
			{
				traces["detectedPreambleSignature"].Value = bebopResults["detectedPreambleSignature"];
				traces["syncSlotFormatUsed"].Value = bebopResults["syncSlotFormatUsed"];
			}
			m_TracesSlot[slotIndex] = traces;
		}

		/// <summary>
		/// Reads one code's power from NormalizedCDPV at the offset of the given level. A trace of
		/// one element or fewer yields -999.
		/// </summary>
		private double GetSlotCdp(bool isBase, int slotIndex, int level, int index, int iqPart)
		{
			ArraySegmentEx<float> cdpTrace = NormalizedCDPV;
			int levelOffset = GetLevelOffset(isBase, level);
			double result = -999.0;
			if (cdpTrace.Length > 1)
			{
				result = WcdmaDemodCommon.GetValueFromOvsfVector(isBase, cdpTrace, levelOffset, index, iqPart, false);
			}
			return result;
		}

		/// <summary>
		/// Sums 2^i for each level from the minimum up to level - 1. With minimum 2 and level 8
		/// this is 4+8+16+32+64+128 = 252, and a level at or below the minimum gives 0.
		/// </summary>
		private int GetLevelOffset(bool isBase, int level)
		{
			int minLevel = MinSpreadingCodeLevel(isBase, EnableEHSPAFeatures);
			int offset = 0;
			int levelSize = 0;
			if (level != minLevel)
			{
				for (int i = minLevel; i < level; i++)
				{
					levelSize = (int)Math.Pow(2.0, i);
					offset += levelSize;
				}
			}
			return offset;
		}

		/// <summary>
		/// Averages src over the slots flagged true. isActiveSlot must be at least as long as src. Returns
		/// 0 when numOfActiveSlots is 0 or less, or when no slot is flagged.
		/// </summary>
		private double CalcMeanInActiveSlots(bool[] isActiveSlot, double[] src, int numOfActiveSlots)
		{
			if (numOfActiveSlots > 0)
			{
				int count = 0;
				double sum = 0.0;
				for (int i = 0; i < src.Length; i++)
				{
					if (isActiveSlot[i])
					{
						sum += src[i];
						count++;
					}
				}
				// Example: flags [true, false, true] over [2, 9, 4] give (2 + 4) / 2 = 3.
				if (count != 0)
				{
					return sum / count;
				}
				return 0.0;
			}
			return 0.0;
		}

		/// <summary>
		/// A slot counts as active unless its composite-analysis error code is 11, so code 0 and
		/// every other code count as active. The flag array is rebuilt with TotalNumSlots + 1
		/// entries on each call, and ErrorCompositeAnalysisInSlot must hold at least that many.
		/// </summary>
		private void CalcActiveChannelsAndSlots()
		{
			int numSlots = TotalNumSlots + 1;
			bool[] isActiveSlot = new bool[numSlots];
			int[] errorCompositeAnalysisInSlot = ErrorCompositeAnalysisInSlot;
			int activeSlotCount = 0;
			for (int i = 0; i < numSlots; i++)
			{
				if (errorCompositeAnalysisInSlot[i] != 11)
				{
					isActiveSlot[i] = true;
					activeSlotCount++;
				}
				else
				{
					isActiveSlot[i] = false;
				}
			}
			m_Variables[NameStrings.NumOfActiveSlots].Value = activeSlotCount;
			m_Variables[NameStrings.IsActiveSlotV].Value = isActiveSlot;
		}

		/// <summary>
		/// Lowest spreading code level: 2 for base, 1 for non-base with isHsdpaEnable set, and 2
		/// otherwise.
		/// </summary>
		private int MinSpreadingCodeLevel(bool isBase, bool isHsdpaEnable)
		{
			int level;
			if (isBase)
			{
				level = 2;
			}
			else if (isHsdpaEnable)
			{
				level = 1;
			}
			else
			{
				level = 2;
			}
			return level;
		}
	}
}
