/*
 * Runs a CMMB EVM measurement as a chain of acquisitions. Settings live in the string-keyed
 * m_Variables table, are coupled into a CMMBEvmBebopHandler engine, and the engine's results are
 * coupled back and averaged here. Setup sets the acquisition time and trigger delay, and Execute
 * signals the worker thread. ExecuteTask starts an I/Q acquisition or feeds CaptureBuffer, and
 * ExecutePostAcqProcess hands the samples to the engine, whose Completed event lands in
 * OnBebopDone. OnBebopDone either decodes slot 0 to choose the slots to measure, or takes one slot
 * per acquisition and re-runs ExecuteTask until the slot range is done. Initialize creates the
 * engine, so it must run before Setup.
 */
namespace Agilent.SA.MAC
{
	using System;
	using System.Diagnostics;
	using System.ComponentModel;
	using System.Collections;
	using System.IO;
	using Agilent.Common.MemoryManager;
	using Agilent.SA.Types;
	using Agilent.SA.Utils;
	using Keysight.NativeMemory.Arrays;
	using CW = System.Diagnostics.ConditionalAttribute;

	// /////////////////////////////////////////////////////////////////////////

	[MacEngine("CMMB EVM Measurement Class","Measurement")]
	
	public class CMMBEvmMac : MacIQMeasBase
	{
		/// <summary>
		/// Keys for the m_Variables entries this class owns; the keys behind TimeSlotStart,
		/// TimeSlotLen and EVMMeasType contain spaces and differ from the constant names, so
		/// lookups should go through these constants.
		/// </summary>
		public class NameStrings
		{
			public const string IqRawDataVr = "IqRawDataVr";
			public const string ModFormat = "ModFormat";
			public const string LCHIndex = "LCHIndex";
			public const string TimeSlotStart = "Time Slot Start";
			public const string TimeSlotLen = "Time Slot Length";
			public const string EVMMeasType = "EVM measure type";
			public const string ResMeasuredV = "ResMeasuredV";
			public const string ResEVMVsCarrierV = "ResEVMVsCarrierV";
			public const string ResMERvsCarrierV = "ResMERvsCarrierV";
			public const string ResEVMVsCarrierTmpV = "ResEVMVsCarrierTmpV";
			public const string ResMERvsCarrierTmpV = "ResMERvsCarrierTmpV";
			public const string ResEVM = "ResEVM";
			public const string ResDataEVM = "ResDataEVM";
			public const string ResScatPilotEVM = "ResScatPilotEVM";
			public const string ResContPilotEVM = "ResContPilotEVM";
			public const string ResPeakEVM = "ResPeakEVM";
			public const string ResPeakEVMIndex = "ResPeakEVMIndex";
			public const string ResMER = "ResMER";
			public const string ResDataMER = "ResDataMER";
			public const string ResScatPilotMER = "ResScatPilotMER";
			public const string ResContPilotMER = "ResContPilotMER";
			public const string ResPeakMER = "ResPeakMER";
			public const string ResPeakMERIndex = "ResPeakMERIndex";
			public const string ResMagErr = "ResMagErr";
			public const string ResPeakMagErr = "ResPeakMagErr";
			public const string ResPeakMagErrIndex = "ResPeakMagErrIndex";
			public const string ResPhaseErr = "ResPhaseErr";
			public const string ResPeakPhaseErr = "ResPeakPhaseErr";
			public const string ResPeakPhaseErrIndex = "ResPeakPhaseErrIndex";
			public const string InvalidLCH = "InvalidLCH";
			public const string InvalidSlot = "InvalidSlot";
			public const string InvalidSlotFirst = "InvalidSlotFirst";
			public const string RegionIndex = "RegionIndex";
			public const string TransIndex = "TransIndex";
			public const string MERvsSlotV = "MERvsSlotV";
		}
	
		/// <summary>
		/// Point limit for one acquisition; the raw buffer is allocated at twice this because
		/// ExecutePostAcqProcess stores two floats per point (it copies acqPoints * 2 values).
		/// </summary>
		public const int MAX_ACQUISITION_POINTS = 4000000;

		/// <summary>
		/// Demodulation engine, null until Initialize creates it; SetupTask, PrepareResources and
		/// OnBebopDone dereference it without a check.
		/// </summary>
		private CMMBEvmBebopHandler m_Bebop;
		/// <summary>
		/// Kept so Dispose can remove the same delegate that Initialize added to the engine's
		/// Completed event.
		/// </summary>
		private EventHandler m_BebopCompletedEventHandler;
		/// <summary>
		/// First slot index to measure; every trigger delay adds 0.025 per slot of offset from it.
		/// It is a plain field, not a table entry, so it is not coupled to the engine.
		/// </summary>
		private int m_TimeSlotStart;
		private int m_TimeSlotLen;
		/// <summary>
		/// Slots finished in the current run; OnBebopDone increments it once per slot completion,
		/// and it returns to 0 in SetupTask, at the end of a run and when a slot-0 decode retries.
		/// </summary>
		private int m_AcqSlotNum;
		/// <summary>
		/// Running error and reference power over all slots of a run; AvgAndNormallize adds to them
		/// and takes overall EVM and MER from their ratio, and OnBebopDone clears them when a run
		/// ends and after every slot-0 decode.
		/// </summary>
		private double m_ErrPwrSum;
		private double m_RefPwrSum;
		/// <summary>
		/// Frame mode only: slots to skip when the next LCH does not start right after the one just
		/// finished; it is added to the slot offset of the next trigger delay and cleared at the
		/// end of the run.
		/// </summary>
		private int m_unusedSlotNum;
		/// <summary>
		/// Sample interval of the last live acquisition, exposed as CMMBSampleInterval; it stays 0
		/// before the first one.
		/// </summary>
		private double m_SampleInterval;
		/// <summary>
		/// Accumulated trigger delay correction that every trigger delay computed here starts from;
		/// each resync retry adds 0.5. SetupTask does not reset it, only the TrigDelayComp setter
		/// does.
		/// </summary>
		private double m_TrigDelayComp;
		/// <summary>
		/// Set during a slot-0 decode when sync failed and a retry is allowed; the same OnBebopDone
		/// call consumes and clears it.
		/// </summary>
		private bool m_resetPeriodicTrig;
		/// <summary>
		/// One-shot permission for a single resync retry; OnBebopDone clears it after every slot-0
		/// decode, so a later failed decode sets InvalidLCH or InvalidSlot instead of retrying.
		/// </summary>
		private bool m_SyncTrigAgain;

		/// <summary>
		/// Placeholder for IQAcquisitionTable until its getter refreshes it, and the StatusBits
		/// value when data comes from CaptureBuffer.
		/// </summary>
		private Hashtable m_emptyTable = new Hashtable();
		/// <summary>
		/// Modulation format of each of up to 40 slots, expanded from the LCH table after a synced
		/// slot-0 decode; Frame mode reads the next slot's entry from it.
		/// </summary>
		private int[] m_SlotModType = new int[40];
		/// <summary>
		/// Up to three modulation formats saved during a Frame run, -1 marking a free entry once
		/// OnBebopDone has reset them; entry i owns the 6154-float block at offset i * 6154 in both
		/// save buffers.
		/// </summary>
		private int[] m_SavedModType = new int[3];
		/// <summary>
		/// Raw interleaved I/Q floats passed to the engine, filled by ExecutePostAcqProcess or
		/// RunBebopEngineForCaptureBuffer.
		/// </summary>
		private ArraySegmentEx<float> m_iqRawDataVr = new ArraySegmentEx<float>();
		/// <summary>
		/// Coupled to the engine as modFormatsV; it is resized to one element, and element 0 is
		/// rewritten with the wanted format before each engine run.
		/// </summary>
		private ArraySegmentEx<float> m_ModFormats = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_ResMeasuredV = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_ResEVMVsCarrierV = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_ResMERVsCarrierV = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_ResEVMVsCarrierTmpV = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_ResMERVsCarrierTmpV = new ArraySegmentEx<float>();
		/// <summary>
		/// Per-slot copies of the engine's measured vector: 12308 floats per slot for PLCH and
		/// TimeSlot (40 slots * 12308 = 492320), or three 6154-float blocks in Frame mode.
		/// </summary>
		private ArraySegmentEx<float> m_ResMeasuredVSave = new ArraySegmentEx<float>();
		/// <summary>
		/// Reference vector copied from the first slot (18462 floats), or three 6154-float blocks
		/// in Frame mode; copied back into ReferenceV when a multi-slot run ends.
		/// </summary>
		private ArraySegmentEx<float> m_ResReferenceVSave = new ArraySegmentEx<float>();

		// /////////////////////////////////////////////////////////////////////
		#region Properties
		[Category("CMMB Evm Mac Results")]
		public ArraySegmentEx<float> IqRawDataV
		{
			// Reads through the table, so it returns whichever segment Initialize or
			// RunBebopEngineForCaptureBuffer last stored under this key.
			get { return (ArraySegmentEx<float>)m_Variables[NameStrings.IqRawDataVr].Value; }
		}

		[Category("CMMBEvmMac Parameters")]
		public bool IsLimitFreeRun
		{
			get { return (bool)m_Variables["limitFreeRun"].Value; }
			set { m_Variables["limitFreeRun"].Value = value; }
		}

		[Category("CMMBEvmMac Parameters")]
		public bool DecodeTS0
		{
			get { return (bool)m_Variables["DecodeTS0"].Value; }
			set { m_Variables["DecodeTS0"].Value = value; }
		}

		[Category("CMMBEvmMac Parameters")]
		public string EVMMeasType
		{
			// Matched exactly and case-sensitively against "PLCH", "Frame" and "TimeSlot" in
			// SetupTask and OnBebopDone; the default is the empty string.
			get { return (string)m_Variables[NameStrings.EVMMeasType].Value; }
			set { m_Variables[NameStrings.EVMMeasType].Value = value; }
		}

		[Category("CMMBEvmMac Parameters")]
		public double CMMBSampleInterval
		{
			// Backing field is set only by ExecutePostAcqProcess, so a CaptureBuffer run leaves
			// the previous value in place.
			get { return m_SampleInterval; }
		}

		[Category("CMMBEvmMac BebopServer")]
		public Agilent.SA.InstInterfaces.IBebopServer BebopServer
		{
			get { return (Agilent.SA.InstInterfaces.IBebopServer)m_Variables["BebopServer"].Value; }
			set { m_Variables["BebopServer"].Value = value; }
		}

		[Category("CMMB EVM Mac Parameters")]
		public bool EqOn
		{
			get { return (bool)m_Variables["fofdmEqTraining"].Value; }
			set { m_Variables["fofdmEqTraining"].Value = value; }
		}

		[Category("CMMB EVM Mac Parameters")]
		public double SymTimeAdj
		{
			get { return (double)m_Variables["fofdmSymTimeAdj"].Value; }
			set { m_Variables["fofdmSymTimeAdj"].Value = value; }
		}

		[Category("CMMB EVM Mac Parameters")]
		public bool MirrorSpectrumFlag
		{
			get { return (bool)m_Variables["mirrorFreq"].Value; }
			set { m_Variables["mirrorFreq"].Value = value; }
		}

		[Category("CMMB EVM Mac Parameters")]
		public int LCHIndex
		{
			// Index into the LCH arrays; the code reads those arrays with it only when it is below
			// LCHNum, and a synced PLCH decode with a larger index sets InvalidLCH.
			get { return (int)m_Variables[NameStrings.LCHIndex].Value; }
			set { m_Variables[NameStrings.LCHIndex].Value = value; }
		}

		[Category("CMMB EVM Mac Parameters")]
		public int TimeSlotStart
		{
			// Plain field; SetupTask and a slot-0 decode overwrite it from LCHStart in PLCH mode
			// and set it to 0 in Frame mode.
			get { return m_TimeSlotStart; }
			set { m_TimeSlotStart = value; }
		}

		[Category("CMMB EVM Mac Parameters")]
		public int TimeSlotLen
		{
			// Plain field; in PLCH mode it becomes the LCH's slot count, in Frame mode the sum of
			// all LCH slot counts, and OnBebopDone stops the slot chain when m_AcqSlotNum reaches
			// it.
			get { return m_TimeSlotLen; }
			set { m_TimeSlotLen = value; }
		}

		[Category("CMMB EVM Mac Parameters")]
		public int NumDemodSymbols
		{
			// Coupled to the engine and also the symbol count passed to GetAcquisitionTime for
			// ordinary slot acquisitions.
			get { return (int)m_Variables["numSyms"].Value; }
			set { m_Variables["numSyms"].Value = value; }
		}

		[Category("CMMB EVM Mac Parameters")]
		public int ModFormat
		{
			// Copied into m_ModFormats[0] before each engine run; slot-0 decodes force format 0,
			// and Frame mode replaces it slot by slot from m_SlotModType.
			get { return (int)m_Variables[NameStrings.ModFormat].Value; }
			set { m_Variables[NameStrings.ModFormat].Value = value; }
		}

		[Category("CMMB EVM Mac Parameters")]
		public float ClockAdjust
		{
			get { return (float)m_Variables["clkAdjust"].Value; }
			set { m_Variables["clkAdjust"].Value = value; }
		}

		[Category("CMMB EVM Mac Parameters")]
		public bool isSrmsEVM
		{
			get { return (bool)m_Variables["isSrmsEVM"].Value; }
			set { m_Variables["isSrmsEVM"].Value = value; }
		}

		[Category("CMMB EVM Mac Parameters")]
		public bool antiAliasFiltEn
		{
			get { return (bool)m_Variables["antiAliasFiltEn"].Value; }
			set { m_Variables["antiAliasFiltEn"].Value = value; }
		}

		[Category("CMMB EVM Mac Parameters")]
		public bool DetcTrigDelay
		{
			get { return (bool)m_Variables["triggerDelayDetc"].Value; }
			set { m_Variables["triggerDelayDetc"].Value = value; }
		}

		[Category("CMMB EVM Mac Parameters")]
		public double SamplingFrequency
		{
			get { return (double)m_Variables["samplingFrequency"].Value; }
			set { m_Variables["samplingFrequency"].Value = value; }
		}

		[Category("CMMB EVM Mac Results")]
		public double FreqErr
		{
			get { return (double)m_Variables["fofdmFreError"].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public ArraySegmentEx<float> MeasuredVfromBebop
		{
			// Raw per-slot measured vector from the engine; MeasuredV is the vector this class
			// assembles from it.
			get { return (ArraySegmentEx<float>)m_Variables["fofdmMeasV"].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public ArraySegmentEx<float> MeasuredV
		{
			get { return (ArraySegmentEx<float>)m_Variables[NameStrings.ResMeasuredV].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public ArraySegmentEx<float> ReferenceV
		{
			// Engine's reference vector; at the end of a multi-slot PLCH/TimeSlot run or a Frame
			// run it is overwritten element by element with the saved copy.
			get { return (ArraySegmentEx<float>)m_Variables["fofdmRefV"].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public ArraySegmentEx<float> ErrorV
		{
			get { return (ArraySegmentEx<float>)m_Variables["fofdmErrV"].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public ArraySegmentEx<float> EVMVsCarrierV
		{
			get { return (ArraySegmentEx<float>)m_Variables[NameStrings.ResEVMVsCarrierV].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public double EVM
		{
			get { return (double)m_Variables[NameStrings.ResEVM].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public double DataEVM
		{
			get { return (double)m_Variables[NameStrings.ResDataEVM].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public double ScatPilotEVM
		{
			get { return (double)m_Variables[NameStrings.ResScatPilotEVM].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public double ContPilotEVM
		{
			get { return (double)m_Variables[NameStrings.ResContPilotEVM].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public double PeakEVM
		{
			get { return (double)m_Variables[NameStrings.ResPeakEVM].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public int PeakEVMIndex
		{
			get { return (int)m_Variables[NameStrings.ResPeakEVMIndex].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public ArraySegmentEx<float> MERVsCarrierV
		{
			get { return (ArraySegmentEx<float>)m_Variables[NameStrings.ResMERvsCarrierV].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public double MER
		{
			get { return (double)m_Variables[NameStrings.ResMER].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public double DataMER
		{
			get { return (double)m_Variables[NameStrings.ResDataMER].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public double ScatPilotMER
		{
			get { return (double)m_Variables[NameStrings.ResScatPilotMER].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public double ContPilotMER
		{
			get { return (double)m_Variables[NameStrings.ResContPilotMER].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public double PeakMER
		{
			get { return (double)m_Variables[NameStrings.ResPeakMER].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public int PeakMERIndex
		{
			get { return (int)m_Variables[NameStrings.ResPeakMERIndex].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public double MagErr
		{
			get { return (double)m_Variables[NameStrings.ResMagErr].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public double PeakMagErr
		{
			get { return (double)m_Variables[NameStrings.ResPeakMagErr].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public int PeakMagErrIndex
		{
			get { return (int)m_Variables[NameStrings.ResPeakMagErrIndex].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public double PhaseErr
		{
			get { return (double)m_Variables[NameStrings.ResPhaseErr].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public double PeakPhaseErr
		{
			get { return (double)m_Variables[NameStrings.ResPeakPhaseErr].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public int PeakPhaseErrIndex
		{
			get { return (int)m_Variables[NameStrings.ResPeakPhaseErrIndex].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public ArraySegmentEx<float> ChanFreqV
		{
			get { return (ArraySegmentEx<float>)m_Variables["fofdmChanFreqV"].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public ArraySegmentEx<float> ImpulseResponseV
		{
			get { return (ArraySegmentEx<float>)m_Variables["fofdmChanImpV"].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public double AI
		{
			get { return (double)m_Variables["fofdmIQGainImb"].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public double QE
		{
			get { return (double)m_Variables["fofdmIQQuadErr"].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public double TimingSkew
		{
			get { return (double)m_Variables["fofdmIQTimingSkew"].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public double TriggerDelayCalc
		{
			get { return (double)m_Variables["triggerDelay"].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public int LCHNum
		{
			// Counts LCHs by the length of RSCodeRate; before the engine writes that key, the
			// one-element placeholder from ConstructVariables makes this 1.
			get { return ((float[])m_Variables["RSCodeRate"].Value).Length; }
		}

		[Category("CMMB EVM Mac Results")]
		public float[] RSCodeRate
		{
			get { return (float[])m_Variables["RSCodeRate"].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public float[] ByteInterleaveMode
		{
			get { return (float[])m_Variables["ByteInterleaveMode"].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public float[] LDPCCodeRate
		{
			get { return (float[])m_Variables["LDPCCodeRate"].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public float[] ModType
		{
			get { return (float[])m_Variables["modMode"].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public float[] ScrambleMode
		{
			get { return (float[])m_Variables["scramblerMode"].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public float[] LCHLen
		{
			// Slot count per LCH as floats; callers cast each entry to int.
			get { return (float[])m_Variables["ntimeSlots"].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public float[] LCHStart
		{
			// First slot of each LCH as floats; Frame mode also reads entry i + 1 to find the gap
			// after LCH i.
			get { return (float[])m_Variables["TSStartNum"].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public int SyncCurrentSlot
		{
			// Slot reported by the engine; OnBebopDone compares it with the slot being measured to
			// detect a 20-slot mismatch and, in free run, uses it as the MERvsSlotV index.
			get { return (int)m_Variables["currentSlot"].Value; }
		}

		[Category("CMMB EVM Mac Results")]
		public int RegionIndex
		{
			// -999 means no value; OnBebopDone sets it from the engine's TxID when that is below
			// 128.
			get { return (int)m_Variables[NameStrings.RegionIndex].Value; }
			set { m_Variables[NameStrings.RegionIndex].Value = value; }
		}

		[Category("CMMB EVM Mac Results")]
		public int TransIndex
		{
			// -999 means no value; OnBebopDone sets it from the engine's TxID when that is 128 or
			// more.
			get { return (int)m_Variables[NameStrings.TransIndex].Value; }
			set { m_Variables[NameStrings.TransIndex].Value = value; }
		}

		[Category("CMMB EVM Mac Results")]
		public bool IsFrameSync
		{
			get { return (bool)m_Variables["muxFrameSync"].Value; }
		}

		[Category("CMMBEvmMac Input/Output")]
		public CaptureBufferEnums.DataSourceType DataSource
		{
			get { return (CaptureBufferEnums.DataSourceType)m_Variables["DataSource"].Value; }
			set { m_Variables["DataSource"].Value = value; }
		}

		[Category("CMMBEvmMac Input/Output")]
		public Hashtable IQAcquisitionTable
		{
			get
			{
				// Copies the acquisition handler's current table into the entry on every read, so
				// callers never see the empty placeholder once a handler exists.
				m_Variables["IQAcquisitionTable"].Value = ((Variables)m_IQAcqHandler.Variables).Table;
				return (Hashtable)m_Variables["IQAcquisitionTable"].Value;
			}
		}

		[Category("CMMBEvmMac Input/Output")]
		public SingleArray CaptureBuffer { get; set; }

		[Category("CMMB EVM Mac Parameters")]
		public bool InvalidLCH
		{
			// Cleared by SetupTask; set after a PLCH slot-0 decode when LCHIndex is out of range,
			// or when sync failed and no retry was allowed.
			get { return (bool)m_Variables[NameStrings.InvalidLCH].Value; }
			set { m_Variables[NameStrings.InvalidLCH].Value = value; }
		}

		[Category("CMMB EVM Mac Parameters")]
		public bool InvalidSlot
		{
			// Cleared by SetupTask; set after a slot-0 decode for any type other than PLCH or
			// Frame when sync failed and no retry was allowed.
			get { return (bool)m_Variables[NameStrings.InvalidSlot].Value; }
			set { m_Variables[NameStrings.InvalidSlot].Value = value; }
		}

		[Category("CMMB EVM Mac Parameters")]
		public int InvalidSlotFirst
		{
			get { return (int)m_Variables[NameStrings.InvalidSlotFirst].Value; }
			set { m_Variables[NameStrings.InvalidSlotFirst].Value = value; }
		}

		[Category("CMMB EVM Mac Results")]
		public float[] MERvsSlotV
		{
			// One entry per slot, 40 in all; SetupTask replaces it with a fresh zeroed array, and
			// OnBebopDone writes the engine's first MER value at the index of each measured slot.
			get { return (float[])m_Variables[NameStrings.MERvsSlotV].Value; }
			set { m_Variables[NameStrings.MERvsSlotV].Value = value; }
		}

		[Category("CMMB EVM Mac Parameters")]
		public double TrigDelayComp
		{
			// Setting this replaces the correction that resync retries accumulate in steps of 0.5.
			get { return m_TrigDelayComp; }
			set { m_TrigDelayComp = value; }
		}

		[Category("CMMB EVM Mac Parameters")]
		public bool SyncTrigAgain
		{
			// Set true to allow one retry of the slot-0 decode when frame sync is not found;
			// OnBebopDone clears it after the next decode.
			get { return m_SyncTrigAgain; }
			set { m_SyncTrigAgain = value; }
		}
		#endregion
		// /////////////////////////////////////////////////////////////////////

		public CMMBEvmMac()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "CMMBEvmMac", "CMMBEvmMac");
			// Registers every key here so property getters find their entries before Initialize
			// and Setup run.
			ConstructVariables();
		}

		// /////////////////////////////////////////////////////////////////////
		#region Constructor, Dispose and ConstructVariables
		protected override void ConstructVariables()
		{
            // Clearing first means the table holds only the entries added by this call, from the
            // base class and from this class.
            m_Variables.Clear();

			base.ConstructVariables();

			double[] doubleDummy = new double[1] { 0.0 };
			// floatDummy is one shared one-element array used as the initial value of many
			// engine-result keys until the coupled engine values replace them.
			float[] floatDummy = new float[1] { 0 };
			int[] intDummy = new int[1] { 0 };
			bool[] boolDummy = new bool[1] { false };

			// Passed to the engine's constructor in Initialize, so it must be set before
			// Initialize runs.
			m_Variables.Add("BebopServer", null);
			m_Variables.Add(NameStrings.LCHIndex, 0);
			m_Variables.Add("DecodeTS0", false);
			m_Variables.Add(NameStrings.EVMMeasType, "");

			// These segments have no storage yet; OnAllocateArraySegments sizes them and
			// Initialize stores them under the same keys again.
			m_Variables.Add(NameStrings.ResMeasuredV, m_ResMeasuredV);
			m_Variables.Add(NameStrings.ResEVMVsCarrierV, m_ResEVMVsCarrierV);
			m_Variables.Add(NameStrings.ResMERvsCarrierV, m_ResMERVsCarrierV);
			m_Variables.Add(NameStrings.ResEVMVsCarrierTmpV, m_ResEVMVsCarrierTmpV);
			m_Variables.Add(NameStrings.ResMERvsCarrierTmpV, m_ResMERVsCarrierTmpV);
			m_Variables.Add(NameStrings.ResEVM, 0.0);
			m_Variables.Add(NameStrings.ResDataEVM, 0.0);
			m_Variables.Add(NameStrings.ResContPilotEVM, 0.0);
			m_Variables.Add(NameStrings.ResScatPilotEVM, 0.0);
			m_Variables.Add(NameStrings.ResPeakEVM, 0.0);
			m_Variables.Add(NameStrings.ResPeakEVMIndex, 0);
			m_Variables.Add(NameStrings.ResMER, 0.0);
			m_Variables.Add(NameStrings.ResDataMER, 0.0);
			m_Variables.Add(NameStrings.ResContPilotMER, 0.0);
			m_Variables.Add(NameStrings.ResScatPilotMER, 0.0);
			m_Variables.Add(NameStrings.ResPeakMER, 0.0);
			m_Variables.Add(NameStrings.ResPeakMERIndex, 0);
			m_Variables.Add(NameStrings.ResMagErr, 0.0);
			m_Variables.Add(NameStrings.ResPeakMagErr, 0.0);
			m_Variables.Add(NameStrings.ResPeakMagErrIndex, 0);
			m_Variables.Add(NameStrings.ResPhaseErr, 0.0);
			m_Variables.Add(NameStrings.ResPeakPhaseErr, 0.0);
			m_Variables.Add(NameStrings.ResPeakPhaseErrIndex, 0);
			m_Variables.Add(NameStrings.InvalidLCH, false);
			m_Variables.Add(NameStrings.InvalidSlot, false);
			m_Variables.Add(NameStrings.InvalidSlotFirst, 0);
			// Placeholder only; SetupTask replaces it with a 40-element array.
			m_Variables.Add(NameStrings.MERvsSlotV, floatDummy);

			// Engine settings; VariablesCoupling links each of these names to the engine's table.
			m_Variables.Add("fofdmEqTraining", true);			
			m_Variables.Add("fofdmSymTimeAdj", -0.3);
			m_Variables.Add("mirrorFreq", false);
			// 10000000 * 1.5 = 15,000,000; each live acquisition replaces it with 1 /
			// SampleInterval.
			m_Variables.Add("samplingFrequency", 10000000 * 1.5);
			m_Variables.Add("fofdmTrkAmp", true);
			m_Variables.Add("fofdmTrkPhase", true);
			m_Variables.Add("fofdmTrkTiming", true);
			m_Variables.Add("is8MHzMode", true);
			m_Variables.Add("numSlots", 1);
			// Default 4 symbols gives GetAcquisitionTime(4) = (4 + 2) * 0.00047 = 0.00282.
			m_Variables.Add("numSyms", 4);
			m_Variables.Add("isTriggerMode", true);
			m_Variables.Add(NameStrings.ModFormat, 0);
			m_Variables.Add("modFormatsV",m_ModFormats);

			m_Variables.Add("isSlotSync", false);
			m_Variables.Add("clkAdjust", 0.0f);
			m_Variables.Add("isSrmsEVM", true);
			m_Variables.Add("antiAliasFiltEn", false);
			m_Variables.Add("limitFreeRun", false);
			m_Variables.Add("triggerDelayDetc", false);

			// Engine results; they stay null or the shared placeholder until the first engine run
			// writes them through coupling.
			m_Variables.Add("fofdmFreError", 0.0);
			m_Variables.Add("fofdmMeasV", null);
			m_Variables.Add("fofdmRefV", null);
			m_Variables.Add("fofdmErrV", null);
			m_Variables.Add("fofdmEvmPerSubcarrV", null);
			m_Variables.Add("fofdmEVM", floatDummy);
			m_Variables.Add("fofdmDataEVM", floatDummy);
			m_Variables.Add("fofdmScatPilotEVM", floatDummy);
			m_Variables.Add("fofdmContPilotEVM", floatDummy);
			m_Variables.Add("fofdmEVMPk", floatDummy);
			m_Variables.Add("fofdmPkEVMSubcarIndex", floatDummy);
			m_Variables.Add("fofdmPkEVMSymbolIndex", floatDummy);
			m_Variables.Add("fofdmMERPerSubcarrV", null);
			m_Variables.Add("fofdmMER", floatDummy);
			m_Variables.Add("fofdmDataMER", floatDummy);
			m_Variables.Add("fofdmScatPilotMER", floatDummy);
			m_Variables.Add("fofdmContPilotMER", floatDummy);
			m_Variables.Add("fofdmMERPk", floatDummy);
			m_Variables.Add("fofdmPkMERSubcarIndex", floatDummy);
			m_Variables.Add("fofdmPkMERSymbolIndex", floatDummy);
			m_Variables.Add("MagE", floatDummy);
			m_Variables.Add("peakMagE", floatDummy);
			m_Variables.Add("peakMagEIndex", floatDummy);
			m_Variables.Add("PhaseE", floatDummy);
			m_Variables.Add("peakPhaseE", floatDummy);
			m_Variables.Add("peakPhaseEIndex", floatDummy);
			m_Variables.Add("fofdmChanFreqV", null);
			m_Variables.Add("fofdmChanImpV", null);
			m_Variables.Add("fofdmIQGainImb", 0.0);
			m_Variables.Add("fofdmIQQuadErr", 0.0);
			m_Variables.Add("fofdmIQTimingSkew", 0.0);
			m_Variables.Add("ErrPwr", floatDummy);
			m_Variables.Add("RefPwr", floatDummy);
			m_Variables.Add("RSCodeRate", floatDummy);
			m_Variables.Add("ByteInterleaveMode", floatDummy);
			m_Variables.Add("LDPCCodeRate", floatDummy);
			m_Variables.Add("modMode", floatDummy);
			m_Variables.Add("scramblerMode", floatDummy);
			m_Variables.Add("ntimeSlots", floatDummy);
			m_Variables.Add("TSStartNum", floatDummy);
			m_Variables.Add("initialOffset", 0);
			m_Variables.Add("currentSlot", 0);
			m_Variables.Add("muxFrameSync", false);				
			m_Variables.Add("triggerDelay", 0.0);

			// -999 is the same no-value marker OnBebopDone uses when the engine reports no TxID.
			m_Variables.Add(NameStrings.RegionIndex, -999);
			m_Variables.Add(NameStrings.TransIndex, -999);
			
			m_Variables.Add(NameStrings.IqRawDataVr, m_iqRawDataVr);

			// Inputs means live acquisition; any other value makes ExecuteTask run the engine on
			// CaptureBuffer.
			m_Variables.Add("DataSource", CaptureBufferEnums.DataSourceType.Inputs);
			m_Variables.Add("IQAcquisitionTable", m_emptyTable);
		}




		/// <summary>
		/// Removes the Completed handler and disables the engine before disposing it; m_Bebop is
		/// set to null whatever the flag, so a later Initialize builds a new engine.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_Bebop != null)
				{
					m_Bebop.Completed -= m_BebopCompletedEventHandler;
					m_Bebop.Enabled = false;
					m_Bebop.Dispose();
				}
			}
			m_Bebop = null;

			base.Dispose(disposing);
		}
		#endregion
		// /////////////////////////////////////////////////////////////////////
		#region Enable, Setup and Execute Methods, and State Variables
		object m_lock = new Object();

		/// <summary>
		/// Pushes the flag to the acquisition handler and the engine first, then under m_lock
		/// prepares or releases resources; both paths also empty the raw I/Q buffer.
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
				if (m_IQAcqHandler != null)
				{
					m_IQAcqHandler.Enabled = value;
				}

				if (m_Bebop != null)
				{
					m_Bebop.Enabled = value;
				}

				lock (m_lock)
				{
					if (value == true)
					{
						// activate resources
						PrepareResources();
					}
					else
					{
						//if aborted, need to clean up here
						ReleaseResources();
					}
				}
			}
		}


		// /////////////////////////////////////////////////////////////////////

		public override void Setup()
		{
			// A disabled measurement ignores Setup; clearing m_Aborted is needed because
			// ExecuteTask and ExecutePostAcqProcess skip their work while it is set.
			if (!m_Enabled) { return; }
			lock (m_lock)
			{
				m_Aborted = false;
				// this will set all parameters properly in the IQAcquisition block
				SetupTask();
			}
		}


		// /////////////////////////////////////////////////////////////////////

		public override void Execute()
		{
			// Does not run the task here; it signals the "Execute" event on m_Thread, under the
			// same lock as Setup and Enabled.
			if (!m_Enabled) { return; }

			lock (m_lock)
			{
				m_Thread.SignalEvent("Execute");
			}
		}
		#endregion
		// /////////////////////////////////////////////////////////////////////
		#region Task Lifecycle Methods
		protected override void AbortTask()
		{
			// The flag is set before the engine and acquisition are aborted, so any ExecuteTask
			// that OnBebopDone starts afterwards does nothing and the slot chain stops.
			Trace.WriteLine("CMMBEvmMac.AbortTask() called");
			// set Abort flag
			m_Aborted = true;

			if (m_Bebop != null) m_Bebop.Abort();
			if (m_IQAcqHandler != null) m_IQAcqHandler.Abort();

			base.AbortTask();
		}


		// /////////////////////////////////////////////////////////////////////

		protected override void SetupTask()
		{
			Trace.WriteLine("CMMBEvmMac.SetupTask() called");
			// Order matters: physics settings and counters first, then the base acquisition
			// parameters, then acquisition time, trigger delay and formats, and only then Setup on
			// the handler and the engine.
			SetPhysicsIOParams();
			m_unusedSlotNum = 0;
			m_AcqSlotNum = 0;		
			SetupParameterForIqAcqHandler();
			InvalidLCH = false;
			InvalidSlot = false;
			// Free run: no trigger, no slot-0 decode, and NumDemodSymbols + 53 symbols per
			// acquisition; with 4 symbols that is (57 + 4) * 0.00047 = 0.02867.
			if (IsLimitFreeRun)
			{
				m_Variables["isTriggerMode"].Value = false;
				m_IQAcqHandler.AcquisitionTime = GetAcquisitionTime(53 + NumDemodSymbols); ;
				m_Bebop.DecodeTS0 = false;
				m_ModFormats[0] = ModFormat;
				m_Variables["modFormatsV"].Value = m_ModFormats;
				
			}
			else
			{
				m_Variables["isTriggerMode"].Value = true;
				// The run starts with a slot-0 decode: 53 symbols, which is (53 + 4) * 0.00047 =
				// 0.02679, format 0, and a trigger delay of the correction alone plus TriggerDelay
				// when TriggerDelayState is set.
				if (DecodeTS0)
				{
					m_IQAcqHandler.AcquisitionTime = GetAcquisitionTime(53);
					m_Bebop.DecodeTS0 = true;
					m_ModFormats[0] = 0;
					m_Variables["modFormatsV"].Value = m_ModFormats;
					m_IQAcqHandler.TriggerDelayState = true;
					if (!IsLimitFreeRun)
					{
						if (TriggerDelayState == true)
						{
							m_IQAcqHandler.TriggerDelay = m_TrigDelayComp + TriggerDelay;
						}
						else
						{
							m_IQAcqHandler.TriggerDelay = m_TrigDelayComp;
						}
					}
					else
					{
						m_IQAcqHandler.TriggerDelay = 0;
					}
				}
				else
				{
					// Slots are measured directly from the LCH settings already known, one
					// NumDemodSymbols acquisition per slot.
					m_IQAcqHandler.AcquisitionTime = GetAcquisitionTime(NumDemodSymbols);
					m_Bebop.DecodeTS0 = false;
					
					// With DetcTrigDelay set, the slot range and the trigger delay are left as
					// they are.
					if (!DetcTrigDelay)
					{
						// The LCH arrays are read only for an index in range; otherwise the
						// previous slot start and length stay.
						if (LCHIndex < LCHNum)
						{
							if (EVMMeasType.Equals("PLCH"))
							{
								m_TimeSlotLen = (int)LCHLen[LCHIndex];
								m_TimeSlotStart = (int)LCHStart[LCHIndex];
								ModFormat = (int)ModType[LCHIndex];
							}
							else if (EVMMeasType.Equals("Frame"))
							{
								// Frame measures every slot from slot 0; with LCHLen [2, 3] the
								// length becomes 5. The loop runs over LCHStart.Length entries of
								// LCHLen.
								m_TimeSlotStart = 0;
								m_TimeSlotLen = 0;
								for (int i = 0; i < LCHStart.Length; i++)
								{
									m_TimeSlotLen = m_TimeSlotLen + (int)LCHLen[i];
								}
								ModFormat = 0;
							}
						}

						m_ModFormats[0] = ModFormat;
						m_Variables["modFormatsV"].Value = m_ModFormats;

						if (!IsLimitFreeRun)
						{
							if (TriggerDelayState == true)
							{
								// Delay to the first wanted slot, e.g. correction 0.5, start slot
								// 3, no TriggerDelay: 0.5 + 3 * 0.025 = 0.575.
								m_IQAcqHandler.TriggerDelay = m_TrigDelayComp + m_TimeSlotStart * 0.025 + TriggerDelay;
							}
							else
							{
								m_IQAcqHandler.TriggerDelay = m_TrigDelayComp + m_TimeSlotStart * 0.025;
							}
						}
						else
						{
							m_IQAcqHandler.TriggerDelay = 0;
						}
					}					
				}
			}
			// Every acquisition uses a video decimation of 1.
			m_IQAcqHandler.VideoDecimation = 1;

			m_IQAcqHandler.Setup();
			m_Bebop.Setup();
            // Marks the I/O settings as applied after the handler and the engine were set up.
            m_IoSettings.Dirty = false;
			RegionIndex = -999;
			TransIndex = -999;
			// A fresh array drops the per-slot MER values of the previous run.
			MERvsSlotV = new float[40];
		}


		// /////////////////////////////////////////////////////////////////////

		protected override void ExecuteTask()
		{
			Trace.WriteLine("CMMBEvmMac.ExecuteTask() called");
			// OnBebopDone also calls this for each further slot and for retries, so the abort
			// check is what stops that chain.
			if (!m_Aborted)
			{
				if (DataSource == CaptureBufferEnums.DataSourceType.Inputs)
				{
					m_IQAcqHandler.Execute();
				}
				else
				{
					// execute created data
					RunBebopEngineForCaptureBuffer();
				}
			}
		}
		#endregion
		// /////////////////////////////////////////////////////////////////////
		#region Captured Data Access and Post Processing
		/// <summary>
		/// Initializes this object
		/// </summary>
		public override void Initialize(IMac handler)
		{
			// Sets up the base class first, then builds or reuses the engine, subscribes to its
			// completion, re-stores this class's segments in the table and couples the tables
			// last, since coupling needs the engine.
			base.Initialize(handler);

			if (m_Bebop == null)
			{
				// The engine is built only when absent, using BebopServer, which must already be
				// set.
				m_Bebop = new CMMBEvmBebopHandler(true, BebopServer);
			}
			m_Bebop.AddParentArrayManagerObserver(ArrayManagerObserver);
			m_Bebop.Initialize();			

			m_BebopCompletedEventHandler = EventHandlerFactory.Create(new EventHandler(OnBebopDone), true);
			m_Bebop.Completed += m_BebopCompletedEventHandler;

			InitializeParams();
			// Puts this class's own segments back under their keys after the base setup.
			m_Variables[NameStrings.IqRawDataVr].Value = m_iqRawDataVr;

			m_Variables["modFormatsV"].Value = m_ModFormats;

			// Measurment Result Digital Modulation 
			m_Variables[NameStrings.ResMeasuredV].Value = m_ResMeasuredV;
			m_Variables[NameStrings.ResEVMVsCarrierV].Value = m_ResEVMVsCarrierV;
			m_Variables[NameStrings.ResMERvsCarrierV].Value = m_ResMERVsCarrierV;

			m_Variables[NameStrings.ResEVMVsCarrierTmpV].Value = m_ResEVMVsCarrierTmpV;
			m_Variables[NameStrings.ResMERvsCarrierTmpV].Value = m_ResMERVsCarrierTmpV;

			VariablesCoupling();
		}
		private void InitializeParams()
		{
			// Applies the base acquisition-handler parameters once here; SetupTask applies them
			// again before each run.
			base.SetupParameterForIqAcqHandler();
		}

		// /////////////////////////////////////////////////////////////////////

		protected override void OnAllocateArraySegments(object sender, EventArgs args)
		{
			// Allocates capacities once; the segments are then resized to length 0, so readers see
			// empty data until a run fills them.
			base.OnAllocateArraySegments(sender, args);

			// Capacity 8,000,000 floats, two per acquisition point.
			AllocSegment(m_iqRawDataVr, MAX_ACQUISITION_POINTS * 2); m_iqRawDataVr.Resize(0);
			// Capacity 40 but length 1; only element 0 is ever written.
			AllocSegment(m_ModFormats, 40); m_ModFormats.Resize(1);
			m_ModFormats[0] = ModFormat;
			// Measurment Result Digital Modulation
			AllocSegment(m_ResMeasuredV, 492320);
			m_ResMeasuredV.Resize(0);

			// 3077 entries per carrier vector; AvgAndNormallize resizes these to 3077 when it
			// first needs them.
			AllocSegment(m_ResEVMVsCarrierV, 3077); m_ResEVMVsCarrierV.Resize(0);
			AllocSegment(m_ResMERVsCarrierV, 3077); m_ResMERVsCarrierV.Resize(0);

			AllocSegment(m_ResEVMVsCarrierTmpV, 3077); m_ResEVMVsCarrierTmpV.Resize(0);
			AllocSegment(m_ResMERVsCarrierTmpV, 3077); m_ResMERVsCarrierTmpV.Resize(0);

			// Set to full length at once so the indexed writes in OnBebopDone fall inside the
			// segment.
			AllocSegment(m_ResMeasuredVSave, 492320);
			m_ResMeasuredVSave.Resize(492320);

			// 18462 = 3 * 6154, three Frame blocks, and also the length copied from ReferenceV.
			AllocSegment(m_ResReferenceVSave, 18462);
			m_ResReferenceVSave.Resize(18462);
		}
		// /////////////////////////////////////////////////////////////////////

		private void VariablesCoupling()
		{
			// Settings: each call has this class's table as the first argument and the engine's
			// table as the second.
			Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "fofdmEqTraining");
			Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "fofdmSymTimeAdj");
			Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "mirrorFreq");
			Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "samplingFrequency");
			Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "fofdmTrkAmp");
			Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "fofdmTrkPhase");
			Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "fofdmTrkTiming");
			Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "is8MHzMode");
			Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "numSlots");
			Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "numSyms");
			Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "isTriggerMode");
			Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "modFormatsV");
			Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "isSlotSync");
			Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "clkAdjust");
			Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "isSrmsEVM");
			Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "antiAliasFiltEn");
			Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "limitFreeRun");
			Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "triggerDelayDetc");
			
			// Results: the argument order is swapped, with the engine's table first and this
			// class's table second.
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "fofdmFreError");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "fofdmMeasV");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "fofdmRefV");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "fofdmErrV");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "fofdmEvmPerSubcarrV");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "fofdmEVM");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "fofdmDataEVM");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "fofdmScatPilotEVM");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "fofdmContPilotEVM");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "fofdmEVMPk");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "fofdmPkEVMSymbolIndex");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "fofdmPkEVMSubcarIndex");

			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "fofdmMERPerSubcarrV");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "fofdmMER");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "fofdmDataMER");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "fofdmScatPilotMER");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "fofdmContPilotMER");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "fofdmMERPk");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "fofdmPkMERSubcarIndex");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "fofdmPkMERSymbolIndex");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "MagE");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "peakMagE");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "peakMagEIndex");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "PhaseE");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "peakPhaseE");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "peakPhaseEIndex");

			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "fofdmChanFreqV");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "fofdmChanImpV");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "fofdmIQGainImb");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "fofdmIQQuadErr");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "fofdmIQTimingSkew");

			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "ErrPwr");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "RefPwr");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "RSCodeRate");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "ByteInterleaveMode");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "LDPCCodeRate");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "modMode");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "scramblerMode");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "ntimeSlots");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "TSStartNum");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "initialOffset");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "currentSlot");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "muxFrameSync");
			Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "triggerDelay");

		}
		#endregion
		// /////////////////////////////////////////////////////////////////////
		#region Resource Management Methods

		public override void PrepareResources()
		{
			// Also empties the raw I/Q buffer so no earlier samples remain when the measurement is
			// enabled.
			m_Bebop.PrepareResources();
			m_iqRawDataVr.Resize(0);
		}


		// /////////////////////////////////////////////////////////////////////

		public override void ReleaseResources()
		{
			// Releases engine resources and empties the raw I/Q buffer, also when the measurement
			// is disabled after an abort.
			m_Bebop.ReleaseResources();
			m_iqRawDataVr.Resize(0);
		}
		#endregion
		// /////////////////////////////////////////////////////////////////////
		#region Event Handlers
		protected override void OnAcqDataReady(object source, EventArgs args)
		{
			// Adds only a trace line; the handling is left to the base class.
			Trace.WriteLine("CMMBEvmMac.OnAcqDataReady() called");
			base.OnAcqDataReady(source, args);
		}


		// /////////////////////////////////////////////////////////////////////

		private void OnBebopDone(object source, EventArgs args)
		{
			// Called each time the engine finishes. With DecodeTS0 off it handles one measured
			// slot and either re-arms for the next slot or finishes the run and raises the
			// completed event. With DecodeTS0 on it reads the frame's LCH table, picks the slot
			// range, and then either retries the decode or moves on to slot measurement. Both
			// paths restart acquisition through ExecuteTask unless the run is over.
			Trace.WriteLineIf(Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceInfo, "OnBebopDone()", "MediaFLOEvmMac");

			// -999 clears both indexes; otherwise values below 128 go to RegionIndex and others to
			// TransIndex, e.g. 130 sets TransIndex to 130 and leaves RegionIndex unchanged.
			if (m_Bebop.TxID != -999)
			{
				if (m_Bebop.TxID < 128)
				{
					RegionIndex = m_Bebop.TxID;
					
				}
				else
				{
					TransIndex = m_Bebop.TxID;
				}
			}
			else
			{
				RegionIndex = -999;
				TransIndex = -999;
			}

			if (!DecodeTS0)
			{
				// After this step the slot just measured is m_TimeSlotStart + m_AcqSlotNum - 1,
				// e.g. start 3 and count 1 gives slot 3.
				m_AcqSlotNum++;	

				// Trigger-delay detection takes a single acquisition and completes right away with
				// no averaging.
				if (DetcTrigDelay)
				{
					// Post a CompleteEvent
					this.SafeInvokeCompletedEvent(this, EventArgs.Empty);
				}
				else
				{
					if (!IsLimitFreeRun)
					{
						// A measured slot exactly 20 away from the engine's slot counts as a
						// misalignment, e.g. start 5 with count 1 gives slot 5 while
						// SyncCurrentSlot is 25; the correction moves by 0.5 and the same slot is
						// acquired again.
						if (m_TimeSlotStart + m_AcqSlotNum - 1 == SyncCurrentSlot + 20 || m_TimeSlotStart + m_AcqSlotNum - 1 == SyncCurrentSlot - 20)
						{
							m_IQAcqHandler.AcquisitionTime = GetAcquisitionTime(NumDemodSymbols);
							m_IQAcqHandler.TriggerDelayState = true;
							m_TrigDelayComp += 0.5;
							if (!IsLimitFreeRun)
							{
								if (TriggerDelayState == true)
								{
									m_IQAcqHandler.TriggerDelay = m_TrigDelayComp + (m_TimeSlotStart + m_AcqSlotNum - 1) * 0.025 + TriggerDelay;
								}
								else
								{
									m_IQAcqHandler.TriggerDelay = m_TrigDelayComp + (m_TimeSlotStart + m_AcqSlotNum - 1) * 0.025;
								}
							}
							else
							{
								m_IQAcqHandler.TriggerDelay = 0;
							}
							// Undoes the increment so the retried acquisition counts as the same
							// slot.
							m_AcqSlotNum = m_AcqSlotNum - 1;
							ExecuteTask();
							return;
						}
					}
					
					// More slots remain: keep this slot's results, then set up the next
					// acquisition.
					if (m_AcqSlotNum < m_TimeSlotLen)
					{
						if (((float[])m_Variables["fofdmMER"].Value) != null)
						{
							// The slot index must fall in 0..39 to fit MERvsSlotV, and only the
							// engine's first MER value is stored.
							if (((float[])m_Variables["fofdmMER"].Value).Length >= 1 && (m_TimeSlotStart + m_AcqSlotNum - 1) >= 0 && (m_TimeSlotStart + m_AcqSlotNum - 1) < 40)
							{
								MERvsSlotV[m_TimeSlotStart + m_AcqSlotNum - 1] = ((float[])m_Variables["fofdmMER"].Value)[0];
							}
						}
						// Average the vectors
						AvgAndNormallize();

						if (EVMMeasType.Equals("PLCH") || EVMMeasType.Equals("TimeSlot"))
						{
							// Slot k goes to offset 12308 * (k - 1), e.g. slot 3 fills
							// 24616..36923.
							for (int i = 0; i < 12308; i++)
							{
								m_ResMeasuredVSave[i + 12308 * (m_AcqSlotNum - 1)] = MeasuredVfromBebop[i];
							}
							// Only the first slot's reference vector is kept; later slots reuse
							// it.
							if (m_AcqSlotNum == 1)
							{
								for (int i = 0; i < 18462; i++)
								{
									m_ResReferenceVSave[i] = ReferenceV[i];
								}
							}
						}
						else if (EVMMeasType.Equals("Frame"))
						{
							// Fills every free entry with the current format and its vectors; on
							// the first slot of a run all three get the same data.
							for (int i = 0; i < 3; i++)
							{
								if (m_SavedModType[i].Equals(-1))
								{
									m_SavedModType[i] = ModFormat;
									for (int j = 0; j < 6154; j++)
									{
										m_ResMeasuredVSave[i * 3077 * 2 + j] = MeasuredVfromBebop[j];
										m_ResReferenceVSave[i * 3077 * 2 + j] = ReferenceV[j];
									}
								}
							}
							// Later slots take over repeated entries: formats A, B, C in turn give
							// [A,A,A], then [A,B,B], then [A,B,C].
							for (int i = 1; i < 3; i++)
							{
								if (m_SavedModType[i] == m_SavedModType[0] || m_SavedModType[i] == m_SavedModType[i - 1])
								{
									if (m_SavedModType[i] != ModFormat)
									{
										m_SavedModType[i] = ModFormat;
										for (int j = 0; j < 6154; j++)
										{
											m_ResMeasuredVSave[i * 3077 * 2 + j] = MeasuredVfromBebop[j];
											m_ResReferenceVSave[i * 3077 * 2 + j] = ReferenceV[j];
										}
									}
								}
							}
							// Format of the next slot; since a Frame run starts at slot 0, the
							// count of slots done is also the next slot's index.
							ModFormat = m_SlotModType[m_AcqSlotNum];
						}
						if (IsLimitFreeRun)
						{
							m_IQAcqHandler.AcquisitionTime = GetAcquisitionTime(53 + NumDemodSymbols);
						}
						else
						{
								m_IQAcqHandler.AcquisitionTime = GetAcquisitionTime(NumDemodSymbols);
						}

						m_IQAcqHandler.TriggerDelayState = true;

						if (EVMMeasType.Equals("Frame"))
						{
							// With LCHLen [2, 3] and LCHStart [0, 4], after 2 slots the running
							// total equals the count, so the unused slots are 4 - 2 = 2 and the
							// next delay uses slot 0 + 2 + 2 = 4.
							int cumulativeLchLen = 0;
							for (int i = 0; i < LCHLen.Length; i++)
							{
								cumulativeLchLen = cumulativeLchLen + (int)LCHLen[i];
								if (cumulativeLchLen == m_AcqSlotNum)
								{
									m_unusedSlotNum = (int)LCHStart[i + 1] - m_AcqSlotNum;
									break;
								}
							}
						}
						if (!IsLimitFreeRun)
						{
							if (TriggerDelayState == true)
							{
								// Points the trigger at the next slot: start + slots done +
								// skipped slots, each worth 0.025 on top of the correction.
								m_IQAcqHandler.TriggerDelay = m_TrigDelayComp + (m_TimeSlotStart + m_AcqSlotNum + m_unusedSlotNum) * 0.025 + TriggerDelay;
							}
							else
							{
								m_IQAcqHandler.TriggerDelay = m_TrigDelayComp + (m_TimeSlotStart + m_AcqSlotNum + m_unusedSlotNum) * 0.025;
							}
						}
						else
						{
							m_IQAcqHandler.TriggerDelay = 0;
						}						
						m_ModFormats[0] = ModFormat;
						m_Variables["modFormatsV"].Value = m_ModFormats;
						// Pushes the changed settings to the engine before the next acquisition
						// starts.
						m_Bebop.Apply();
						ExecuteTask();
					}
					else
					{
						// Last slot: store its MER, fold in its results and build the final
						// vectors.
						if (IsLimitFreeRun)
						{
							if (((float[])m_Variables["fofdmMER"].Value) != null)
							{
								// Free run has no slot range, so the engine's reported slot is the
								// index.
								if (((float[])m_Variables["fofdmMER"].Value).Length >= 1 && SyncCurrentSlot>=0 && SyncCurrentSlot<40)
								{
									MERvsSlotV[SyncCurrentSlot] = ((float[])m_Variables["fofdmMER"].Value)[0];
								}
							}
						}
						else
						{
							if (((float[])m_Variables["fofdmMER"].Value) != null)
							{
								if (((float[])m_Variables["fofdmMER"].Value).Length >= 1 && (m_TimeSlotStart + m_AcqSlotNum - 1) >= 0 && (m_TimeSlotStart + m_AcqSlotNum - 1) < 40)
								{
									MERvsSlotV[m_TimeSlotStart + m_AcqSlotNum - 1] = ((float[])m_Variables["fofdmMER"].Value)[0];
								}
							}
						}

						AvgAndNormallize();						
						// Multi-slot PLCH/TimeSlot: this last slot is saved like the others, then
						// MeasuredV is rebuilt from all saved slots and ReferenceV from the first
						// slot.
						if ((EVMMeasType.Equals("PLCH") || EVMMeasType.Equals("TimeSlot")) && m_TimeSlotLen > 1)
						{
							for (int i = 0; i < 12308; i++)
							{
								m_ResMeasuredVSave[i + 12308 * (m_AcqSlotNum - 1)] = MeasuredVfromBebop[i];
							}
							MeasuredV.Resize(12308 * m_TimeSlotLen);
							for (int temp_i = 0; temp_i < m_TimeSlotLen; temp_i++)
							{
								for (int temp_j = 0; temp_j < 12308; temp_j++)
								{
									// temp_i * 3077 * 2 * 2 equals temp_i * 12308, the same offset
									// used when saving.
									MeasuredV[temp_i * 3077 * 2 * 2 + temp_j] = m_ResMeasuredVSave[temp_i * 3077 * 2 * 2 + temp_j];
								}
							}
							for (int i = 0; i < 18462; i++)
							{
								ReferenceV[i] = m_ResReferenceVSave[i];
							}
						}
						else if (((EVMMeasType.Equals("PLCH") || EVMMeasType.Equals("TimeSlot")) && m_TimeSlotLen == 1) || IsLimitFreeRun)
						{
							// A single slot or free run uses the engine's vector as it is.
							MeasuredV.Resize(12308);
							for (int i = 0; i < 12308; i++)
							{
								MeasuredV[i] = MeasuredVfromBebop[i];
							}
						}
						if (EVMMeasType.Equals("Frame"))
						{
							// Frame result is the three saved blocks; the saved formats, skip
							// count and format are reset for the next run.
							MeasuredV.Resize(18462);
							m_unusedSlotNum = 0;
							ModFormat = 0;
							for (int i = 0; i < 3; i++)
							{
								m_SavedModType[i] = -1;
							}
							for (int i = 0; i < 18462; i++)
							{
								MeasuredV[i] = m_ResMeasuredVSave[i];
								ReferenceV[i] = m_ResReferenceVSave[i];
							}
						}
						// Re-arms acquisition time and trigger delay for the first slot, so the
						// next run starts where this one began.
						if (IsLimitFreeRun)
						{
							m_IQAcqHandler.AcquisitionTime = GetAcquisitionTime(53 + NumDemodSymbols);
						}
						else
						{
							m_IQAcqHandler.AcquisitionTime = GetAcquisitionTime(NumDemodSymbols);
						}

						m_IQAcqHandler.TriggerDelayState = true;

						if (!IsLimitFreeRun)
						{
							if (TriggerDelayState == true)
							{
								m_IQAcqHandler.TriggerDelay = m_TrigDelayComp + m_TimeSlotStart * 0.025 + TriggerDelay;
							}
							else
							{
								m_IQAcqHandler.TriggerDelay = m_TrigDelayComp + m_TimeSlotStart * 0.025;
							}
						}
						else
						{
							m_IQAcqHandler.TriggerDelay = 0;
						}

						m_ModFormats[0] = ModFormat;
						m_Variables["modFormatsV"].Value = m_ModFormats;
						// Counters and power sums return to zero before the completed event, so
						// the next run starts clean.
						m_AcqSlotNum = 0;
						m_ErrPwrSum = 0;
						m_RefPwrSum = 0;
						this.SafeInvokeCompletedEvent(this, EventArgs.Empty);
					}
				}
			}
			else
			{
				// Only a synced decode fills the per-slot format table; a slot run past the end of
				// the LCHs stops filling at 40 entries. For LCHLen [2, 1] and ModType [1, 2] it
				// becomes [1, 1, 2].
				if ((bool)m_Variables["muxFrameSync"].Value)
				{
					int lchCount = 0;
					for (int i = 0; i < LCHNum; i++)
					{
						for (int j = 0; j < (int)LCHLen[i]; j++)
						{
							if (lchCount < 40)
							{
								m_SlotModType[lchCount] = (int)ModType[i];
								lchCount++;
							}
						}
					}
				}
				
				if (EVMMeasType.Equals("PLCH"))
				{
					// An out-of-range LCH or missing sync sets InvalidLCH, unless sync was missing
					// and a retry is allowed.
					if (LCHIndex >= LCHNum || !(bool)m_Variables["muxFrameSync"].Value)
					{
						if (!(bool)m_Variables["muxFrameSync"].Value)
						{
							if (m_SyncTrigAgain)
							{
								m_resetPeriodicTrig = true;
								InvalidLCH = false;
							}
							else
							{
								m_resetPeriodicTrig = false;
								InvalidLCH = true;
							}
						}
						else
						{
							m_resetPeriodicTrig = false;
							InvalidLCH = true;
						}
					}
					else
					{
						InvalidLCH = false;
						// A valid LCH sets the slot range and format used by the slot acquisitions
						// that follow.
						m_TimeSlotLen = (int)LCHLen[LCHIndex];
						m_TimeSlotStart = (int)LCHStart[LCHIndex];
						ModFormat = (int)ModType[LCHIndex];
					}
				}
				else if (EVMMeasType.Equals("Frame"))
				{
					// Unlike PLCH, Frame sets no invalid flag and always switches to measuring the
					// whole frame from slot 0.
					if (LCHIndex >= LCHNum || !(bool)m_Variables["muxFrameSync"].Value)
					{
						if (!(bool)m_Variables["muxFrameSync"].Value)
						{
							if (m_SyncTrigAgain)
							{
								m_resetPeriodicTrig = true;
							}
							else
							{
								m_resetPeriodicTrig = false;
							}
						}
						else
						{
							m_resetPeriodicTrig = false;
						}
					}
					m_TimeSlotStart = 0;
					m_TimeSlotLen = 0;
					for (int i = 0; i < LCHStart.Length; i++)
					{
						m_TimeSlotLen = m_TimeSlotLen + (int)LCHLen[i];
					}
					ModFormat = 0;
					for (int i = 0; i < 3; i++)
					{
						m_SavedModType[i] = -1;
					}
				}
				else
				{
					// Other types keep the current slot range; only the sync state decides between
					// a retry and InvalidSlot.
					if (!(bool)m_Variables["muxFrameSync"].Value)
					{
						if (m_SyncTrigAgain)
						{
							m_resetPeriodicTrig = true;
							InvalidSlot = false;
						}
						else
						{
							m_resetPeriodicTrig = false;
							InvalidSlot = true;
						}
					}
					else
					{
						InvalidSlot = false;
					}
				}			

				// sync trigger delay is not found with first shot
				if (m_SyncTrigAgain)
				{
					// Consumed here, so a second failed decode is not retried.
					m_SyncTrigAgain = false;
				}

				if (m_resetPeriodicTrig)
				{
					// Retry: stay in slot-0 decode, shift the trigger by a further 0.5 and acquire
					// 53 symbols again.
					m_resetPeriodicTrig = false;
					DecodeTS0 = true;
					m_Bebop.DecodeTS0 = true;
					m_IQAcqHandler.AcquisitionTime = GetAcquisitionTime(53);
					m_IQAcqHandler.TriggerDelayState = true;
					m_TrigDelayComp = m_TrigDelayComp + 0.5;
					if (!IsLimitFreeRun)
					{
						if (TriggerDelayState == true)
						{
							m_IQAcqHandler.TriggerDelay = m_TrigDelayComp + TriggerDelay;
						}
						else
						{
							m_IQAcqHandler.TriggerDelay = m_TrigDelayComp;
						}
					}
					else
					{
						m_IQAcqHandler.TriggerDelay = 0;
					}
					m_ModFormats[0] = 0;
					m_Variables["modFormatsV"].Value = m_ModFormats;
					m_AcqSlotNum = 0;
				}
				else
				{
					// Switch to slot measurement, triggering at m_TimeSlotStart with
					// NumDemodSymbols per acquisition.
					DecodeTS0 = false;
					m_Bebop.DecodeTS0 = false;
					m_IQAcqHandler.AcquisitionTime = GetAcquisitionTime(NumDemodSymbols);
					m_IQAcqHandler.TriggerDelayState = true;
					if (!IsLimitFreeRun)
					{
						if (TriggerDelayState == true)
						{
							m_IQAcqHandler.TriggerDelay = m_TrigDelayComp + m_TimeSlotStart * 0.025 + TriggerDelay;
						}
						else
						{
							m_IQAcqHandler.TriggerDelay = m_TrigDelayComp + m_TimeSlotStart * 0.025;
						}
					}
					else
					{
						m_IQAcqHandler.TriggerDelay = 0;
					}
					m_ModFormats[0] = ModFormat;
					m_Variables["modFormatsV"].Value = m_ModFormats;
				}
				// Power sums are cleared so the coming slot run averages only its own slots.
				m_ErrPwrSum = 0;
				m_RefPwrSum = 0;
				// Applies the new settings to the engine, then starts the next acquisition.
				m_Bebop.Apply();
				ExecuteTask();
			}
		}
		#endregion
		// /////////////////////////////////////////////////////////////////////
		#region Data Processing Methods
		protected override void ExecutePostAcqProcess()
		{
			// Runs after a live acquisition: checks the handler and its data, copies the samples
			// into the raw buffer, passes them and the sample rate to the engine and starts it.
			// Each failed check asserts and returns without starting the engine.
			Trace.WriteLineIf(Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceInfo, "ExecutePostAcqProcess", "MediaFLOEvmMac");

			if (m_IQAcqHandler == null)
			{
				AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler == null");
				return;
			}

			if (m_IQAcqHandler.DataFloat == null)
			{
				AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler.DataFloat == null");
				return;
			}

			if (m_IQAcqHandler.ActualAcquisitionPoints == 0)
			{
				AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler.ActualAcquisitionPoints == 0");
				return;
			}
						
			int acqPoints = m_IQAcqHandler.ActualAcquisitionPoints;
			
			// e.g. a sample interval of 1/15,000,000 gives fs = 15,000,000, which the engine
			// receives through the coupled samplingFrequency.
			double fs = 1 / m_IQAcqHandler.SampleInterval;
			double ifBW = m_IQAcqHandler.ActualIFBw;
			double triggerDelay = m_IQAcqHandler.TriggerDelay;
			double trigInterpolatorTime = m_IQAcqHandler.TriggerInterpolatorTime;
			m_SampleInterval = m_IQAcqHandler.SampleInterval;

			// Set Raw data
			m_iqRawDataVr.Resize(acqPoints * 2);
			// Two floats per point, so 1000 points copy 2000 values.
			m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, acqPoints * 2);

			// Status Bits
			m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;

			// filtered and oversampled I/Q data to Bebop
			m_Bebop.Data = m_iqRawDataVr;
			m_Bebop.AcquisitionPoints = acqPoints;


			m_Variables["samplingFrequency"].Value = fs * 1.0;

			if (!m_Aborted)
			{
				ProcessData();
			}
		}
		
		/// <summary>
		/// The engine raises Completed when it finishes, which leads to OnBebopDone.
		/// </summary>
		private void ProcessData()
		{
			// this will fire a completed event when the engine is finished.
			m_Bebop.ExecuteTask();
		}

		// /////////////////////////////////////////////////////////////////////
		#endregion
		// /////////////////////////////////////////////////////////////////////
		#region Helper Methods
		private void RunBebopEngineForCaptureBuffer()
		{
			// A null buffer returns without starting the engine, so this call leads to no
			// OnBebopDone.
			if (CaptureBuffer == null)
			{
				return;

			}
			// we'll use this array to hold the capture buffer
			m_iqRawDataVr.Resize(CaptureBuffer.Length);
			// The whole capture buffer is copied, and its length must be even to fit the
			// two-floats-per-point layout.
			NativeArray.CopyTo(CaptureBuffer,m_iqRawDataVr.InnerArray(),0,m_iqRawDataVr.InnerLowerBound,CaptureBuffer.Length);

			// status bits
			m_Variables["StatusBits"].Value = m_emptyTable;
			m_Variables[NameStrings.IqRawDataVr].Value = m_iqRawDataVr;

			// filtered and oversampled I/Q data to bebop
			m_Bebop.Data = m_iqRawDataVr;
			// e.g. 2000 floats give 1000 acquisition points.
			m_Bebop.AcquisitionPoints = CaptureBuffer.Length / 2; ;

			if (!m_Aborted)
			{
				ProcessData();
			}
		}


		// /////////////////////////////////////////////////////////////////////
		private double GetAcquisitionTime(int SymbolNum)
		{
			// Counts 4 symbols of margin from 53 symbols up and 2 below, each 0.00047: 4 symbols
			// give 0.00282, 53 give 0.02679.
			double AcqTime;

			if (SymbolNum >= 53)
			{
				AcqTime = Convert.ToDouble(SymbolNum + 4) * 0.00047;
			}
			else
			{
				AcqTime = Convert.ToDouble(SymbolNum + 2) * 0.00047;
			}
			return AcqTime;
		}
		/// <summary>
		/// Folds one engine result into the run's totals. It averages across the engine's segments,
		/// scales by the slot count, overwrites on the first slot and adds afterwards, and updates
		/// the peaks. It also sets overall EVM and MER from the running power sums and normalises
		/// the channel frequency response in place.
		/// </summary>
		private void AvgAndNormallize()
		{
			// Arrange
			ArraySegmentEx<float> m_evmPerSubcarrV = (ArraySegmentEx<float>)m_Variables["fofdmEvmPerSubcarrV"].Value;
			ArraySegmentEx<float> m_ResRawChanFreqV = (ArraySegmentEx<float>)m_Variables["fofdmChanFreqV"].Value;

			float[] EVM;
			float[] DataEVM;
			float[] ContPilotEVM;
			float[] ScatPilotEVM;
			float[] EVMPk;
			float[] EVMSubcarIndex;
			float[] MER;
			float[] DataMER;
			float[] ContPilotMER;
			float[] ScatPilotMER;
			float[] MERPk;
			float[] MERSubcarIndex;
			float[] MagE;
			float[] PeakMagE;
			float[] PeakMagEIndex;
			float[] PhaseE;
			float[] PeakPhaseE;
			float[] PeakPhaseEIndex;
			float[] errPwr;
			float[] refPwr;

			double errPwrTotal = 0;
			double refPwrTotal = 0;
			double dataEvmAvg = 0;
			double contPilotEvmAvg = 0;
			double scatPilotEvmAvg = 0;
			double peakEvm = 0;
			int peakEvmIndex = 0;
			double dataMerAvg = 0;
			double contPilotMerAvg = 0;
			double scatPilotMerAvg = 0;
			double peakMer = 999;
			int peakMerIndex = 0;
			double magErrAvg = 0;
			double peakMagErr = 0;
			int peakMagErrIndex = 0;
			double phaseErrAvg = 0;
			double peakPhaseErr = 0;
			int peakPhaseErrIndex = 0;

			EVM = (float[])m_Variables["fofdmEVM"].Value;
			DataEVM = (float[])m_Variables["fofdmDataEVM"].Value;
			ContPilotEVM = (float[])m_Variables["fofdmContPilotEVM"].Value;
			ScatPilotEVM = (float[])m_Variables["fofdmScatPilotEVM"].Value;
			EVMPk = (float[])m_Variables["fofdmEVMPk"].Value;
			EVMSubcarIndex = (float[])m_Variables["fofdmPkEVMSubcarIndex"].Value;

			MER = (float[])m_Variables["fofdmMER"].Value;
			DataMER = (float[])m_Variables["fofdmDataMER"].Value;
			ContPilotMER = (float[])m_Variables["fofdmContPilotMER"].Value;
			ScatPilotMER = (float[])m_Variables["fofdmScatPilotMER"].Value;
			MERPk = (float[])m_Variables["fofdmMERPk"].Value;
			MERSubcarIndex = (float[])m_Variables["fofdmPkMERSubcarIndex"].Value;
			MagE = (float[])m_Variables["MagE"].Value;
			PeakMagE = (float[])m_Variables["peakMagE"].Value;
			PeakMagEIndex = (float[])m_Variables["peakMagEIndex"].Value;
			PhaseE = (float[])m_Variables["PhaseE"].Value;
			PeakPhaseE = (float[])m_Variables["peakPhaseE"].Value;
			PeakPhaseEIndex = (float[])m_Variables["peakPhaseEIndex"].Value;

			errPwr = (float[])m_Variables["ErrPwr"].Value;
			refPwr = (float[])m_Variables["RefPwr"].Value;

			int ResAvgSize = 3077;

			// Segments are blocks of 3077 entries, e.g. 12308 entries give 4 segments.
			int NumSegments = m_evmPerSubcarrV.Length / ResAvgSize;

			ArraySegmentEx<float> ResAvgEVMVsCarrV = (ArraySegmentEx<float>)m_Variables[NameStrings.ResEVMVsCarrierV].Value;
			if (ResAvgEVMVsCarrV.Length != ResAvgSize)
			{
				ResAvgEVMVsCarrV.Resize(ResAvgSize);
			}
			ArraySegmentEx<float> ResAvgMERVsCarrV = (ArraySegmentEx<float>)m_Variables[NameStrings.ResMERvsCarrierV].Value;
			if (ResAvgMERVsCarrV.Length != ResAvgSize)
			{
				ResAvgMERVsCarrV.Resize(ResAvgSize);
			}

			ArraySegmentEx<float> ResAvgEVMVsCarrTmpV = (ArraySegmentEx<float>)m_Variables[NameStrings.ResEVMVsCarrierTmpV].Value;
			if (ResAvgEVMVsCarrTmpV.Length != ResAvgSize)
			{
				ResAvgEVMVsCarrTmpV.Resize(ResAvgSize);
			}			

			for (int i = 0; i < NumSegments; i++)
			{
				for (int j = 0; j < ResAvgSize; j++)
				{
					if (i == 0)
					{
						// The first segment overwrites the scratch vector, so nothing from an
						// earlier call is carried over.
						ResAvgEVMVsCarrTmpV[j] = m_evmPerSubcarrV[i * ResAvgSize + j] / (float)NumSegments;
					}
					else
					{
						ResAvgEVMVsCarrTmpV[j] = ResAvgEVMVsCarrTmpV[j] + m_evmPerSubcarrV[i * ResAvgSize + j] / (float)NumSegments;
					}
				}

				// Powers are summed unscaled, and the other scalars are averaged over the
				// segments.
				errPwrTotal = errPwrTotal + errPwr[i];
				refPwrTotal = refPwrTotal + refPwr[i];
				dataEvmAvg = dataEvmAvg + DataEVM[i] / (double)NumSegments;
				contPilotEvmAvg = contPilotEvmAvg + ContPilotEVM[i] / (double)NumSegments;
				scatPilotEvmAvg = scatPilotEvmAvg + ScatPilotEVM[i] / (double)NumSegments;
				// Peaks keep the largest EVM, the smallest MER (starting from 999), the largest
				// magnitude error and the phase error of largest absolute value with its sign.
				if (peakEvm < EVMPk[i])
				{
					peakEvm = EVMPk[i];
					peakEvmIndex = (int)EVMSubcarIndex[i];
				}
				dataMerAvg = dataMerAvg + DataMER[i] / (double)NumSegments;
				contPilotMerAvg = contPilotMerAvg + ContPilotMER[i] / (double)NumSegments;
				scatPilotMerAvg = scatPilotMerAvg + ScatPilotMER[i] / (double)NumSegments;
				if (peakMer > MERPk[i])
				{
					peakMer = MERPk[i];
					peakMerIndex = (int)MERSubcarIndex[i];
				}
				magErrAvg = magErrAvg + MagE[i] / (double)NumSegments;
				if (peakMagErr < PeakMagE[i])
				{
					peakMagErr = PeakMagE[i];
					peakMagErrIndex = (int)PeakMagEIndex[i];
				}
				phaseErrAvg = phaseErrAvg + PhaseE[i] / (double)NumSegments;
				if (Math.Abs(peakPhaseErr) < Math.Abs(PeakPhaseE[i]))
				{
					peakPhaseErr = PeakPhaseE[i];
					peakPhaseErrIndex = (int)PeakPhaseEIndex[i];
				}
			}
			m_ErrPwrSum = m_ErrPwrSum + errPwrTotal;
			m_RefPwrSum = m_RefPwrSum + refPwrTotal;

			// Taken from all slots of the run so far; with error/reference = 0.0001 the EVM is 100
			// * 0.01 = 1 and the MER is -10 * -4 = 40.
			m_Variables[NameStrings.ResEVM].Value = 100 * Math.Sqrt(m_ErrPwrSum / m_RefPwrSum);
			m_Variables[NameStrings.ResMER].Value = (-10) * Math.Log10(m_ErrPwrSum / m_RefPwrSum);

			// With a slot length of 0 the per-carrier and per-type results are not touched.
			if (m_TimeSlotLen != 0)
			{
				// The first slot overwrites the stored results, so values from the previous run
				// vanish without an explicit reset.
				if (m_AcqSlotNum == 1)
				{
					for (int i = 0; i < ResAvgSize; i++)
					{
						ResAvgEVMVsCarrV[i] = ResAvgEVMVsCarrTmpV[i] / m_TimeSlotLen;
						// MER per carrier from the averaged EVM, e.g. EVM 1 gives 20 * log10(100)
						// = 40.
						ResAvgMERVsCarrV[i] = (float)((20 * Math.Log10(100.0 / ResAvgEVMVsCarrV[i])));

					}
					m_Variables[NameStrings.ResDataEVM].Value = dataEvmAvg / m_TimeSlotLen;
					m_Variables[NameStrings.ResContPilotEVM].Value = contPilotEvmAvg / m_TimeSlotLen;
					m_Variables[NameStrings.ResScatPilotEVM].Value = scatPilotEvmAvg / m_TimeSlotLen;
					m_Variables[NameStrings.ResPeakEVM].Value = peakEvm;
					m_Variables[NameStrings.ResPeakEVMIndex].Value = peakEvmIndex;
					m_Variables[NameStrings.ResDataMER].Value = dataMerAvg / m_TimeSlotLen;
					m_Variables[NameStrings.ResContPilotMER].Value = contPilotMerAvg / m_TimeSlotLen;
					m_Variables[NameStrings.ResScatPilotMER].Value = scatPilotMerAvg / m_TimeSlotLen;
					m_Variables[NameStrings.ResPeakMER].Value = peakMer;
					m_Variables[NameStrings.ResPeakMERIndex].Value = peakMerIndex;
					m_Variables[NameStrings.ResMagErr].Value = magErrAvg / m_TimeSlotLen;
					m_Variables[NameStrings.ResPeakMagErr].Value = peakMagErr;
					m_Variables[NameStrings.ResPeakMagErrIndex].Value = peakMagErrIndex;
					m_Variables[NameStrings.ResPhaseErr].Value = phaseErrAvg / m_TimeSlotLen;
					m_Variables[NameStrings.ResPeakPhaseErr].Value = peakPhaseErr;
					m_Variables[NameStrings.ResPeakPhaseErrIndex].Value = peakPhaseErrIndex;
				}
				else
				{
					for (int i = 0; i < ResAvgSize; i++)
					{
						// Later slots add their share of 1/m_TimeSlotLen, so after all slots the
						// vector is the mean over slots.
						ResAvgEVMVsCarrV[i] = ResAvgEVMVsCarrV[i] + ResAvgEVMVsCarrTmpV[i] / m_TimeSlotLen;
						ResAvgMERVsCarrV[i] = (float)((20 * Math.Log10(100.0 / ResAvgEVMVsCarrV[i])));
					}
					m_Variables[NameStrings.ResDataEVM].Value = (double)m_Variables[NameStrings.ResDataEVM].Value + dataEvmAvg / m_TimeSlotLen;
					m_Variables[NameStrings.ResContPilotEVM].Value = (double)m_Variables[NameStrings.ResContPilotEVM].Value + contPilotEvmAvg / m_TimeSlotLen;
					m_Variables[NameStrings.ResScatPilotEVM].Value = (double)m_Variables[NameStrings.ResScatPilotEVM].Value + scatPilotEvmAvg / m_TimeSlotLen;
					if ((double)m_Variables[NameStrings.ResPeakEVM].Value < peakEvm)
					{
						m_Variables[NameStrings.ResPeakEVM].Value = peakEvm;
						m_Variables[NameStrings.ResPeakEVMIndex].Value = peakEvmIndex;
					}
					m_Variables[NameStrings.ResDataMER].Value = (double)m_Variables[NameStrings.ResDataMER].Value + dataMerAvg / m_TimeSlotLen;
					m_Variables[NameStrings.ResContPilotMER].Value = (double)m_Variables[NameStrings.ResContPilotMER].Value + contPilotMerAvg / m_TimeSlotLen;
					m_Variables[NameStrings.ResScatPilotMER].Value = (double)m_Variables[NameStrings.ResScatPilotMER].Value + scatPilotMerAvg / m_TimeSlotLen;
					if ((double)m_Variables[NameStrings.ResPeakMER].Value > peakMer)
					{
						m_Variables[NameStrings.ResPeakMER].Value = peakMer;
						m_Variables[NameStrings.ResPeakMERIndex].Value = peakMerIndex;
					}
					m_Variables[NameStrings.ResMagErr].Value = (double)m_Variables[NameStrings.ResMagErr].Value + magErrAvg / m_TimeSlotLen;
					if ((double)m_Variables[NameStrings.ResPeakMagErr].Value < peakMagErr)
					{
						m_Variables[NameStrings.ResPeakMagErr].Value = peakMagErr;
						m_Variables[NameStrings.ResPeakMagErrIndex].Value = peakMagErrIndex;
					}
					m_Variables[NameStrings.ResPhaseErr].Value = (double)m_Variables[NameStrings.ResPhaseErr].Value + phaseErrAvg / m_TimeSlotLen;
					if (Math.Abs((double)m_Variables[NameStrings.ResPeakPhaseErr].Value) < Math.Abs(peakPhaseErr))
					{
						m_Variables[NameStrings.ResPeakPhaseErr].Value = peakPhaseErr;
						m_Variables[NameStrings.ResPeakPhaseErrIndex].Value = peakPhaseErrIndex;
					}

				}
			}			
			// Normallize
			int NumPoints = m_ResRawChanFreqV.Length / 2;
			// Scales the interleaved re/im pairs by their RMS magnitude, e.g. (3,4) and (0,0) give
			// sqrt(25 / 2) ≈ 3.536, and (3,4) becomes about (0.849, 1.131).
			float MagNorm = 0;

			for (int i = 0; i < NumPoints; i++)
			{
				MagNorm += m_ResRawChanFreqV[2 * i] * m_ResRawChanFreqV[2 * i] +
					m_ResRawChanFreqV[2 * i + 1] * m_ResRawChanFreqV[2 * i + 1];
			}
			MagNorm = (float)Math.Sqrt(MagNorm / NumPoints);
			for (int i = 0; i < NumPoints; i++)
			{
				m_ResRawChanFreqV[2 * i + 0] = m_ResRawChanFreqV[2 * i] / MagNorm;
				m_ResRawChanFreqV[2 * i + 1] = m_ResRawChanFreqV[2 * i + 1] / MagNorm;
			}
		}
		#endregion
	}
}
