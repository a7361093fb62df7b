/*
 * Wraps an ISDBT EVM measurement. A table of named variables holds its settings and results, and
 * the same names are coupled to an ISDBTEvmBebopHandler engine. Initialize creates the engine,
 * subscribes to its Completed event and couples the variables, and OnAllocateArraySegments
 * reserves the float buffers. Setup then sizes the acquisition from the symbol count and mode, and
 * Execute only signals the base-class worker thread. ExecuteTask either starts a live IQ
 * acquisition or copies CaptureBuffer. The interleaved I/Q floats then reach the engine through
 * ProcessData. When the engine completes, OnBebopDone builds the ideal constellation in
 * DeciReferenceV and raises Completed; TMCC mode runs two passes before raising it.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.ComponentModel;

using Agilent.Physics.LowLevel;
using Agilent.Physics.TMMath;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Utils;

using Keysight.NativeMemory.Arrays;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// ISDBT EVM Measurement Class
	/// </summary>
	[MacEngine("ISDBT EVM Measurement Class", "Measurement")]
	public class ISDBTEvmMac : MacIQMeasBase
	{
		public const int MAX_ACQUISITION_POINTS = 4000000;
		public const int MAX_REF_POINTS = 834;
		public const int MAX_CARRIER_NUM = 5617;
		/// <summary>
		/// Float capacity for SegMeasuredV and SegReferenceV; it equals MAX_CARRIER_NUM × 50 × 2,
		/// that is 5617 carriers over 50 symbols with two floats per point.
		/// </summary>
		public const int IQ_8K_50SYMBOL_CARRIER_NUM = 561700;
		/// <summary>
		/// Capacity of each Tmm parameter buffer allocated in OnAllocateArraySegments; the
		/// partial-reception buffer is the exception and reserves only 2.
		/// </summary>
		public const int MAX_SEG_NUM = 33;

		/// <summary>
		/// Engine that does the demodulation; created once in Initialize and detached and disposed
		/// in Dispose.
		/// </summary>
		private ISDBTEvmBebopHandler m_Bebop;
		/// <summary>
		/// Kept so Dispose can unsubscribe the exact delegate that Initialize attached to
		/// m_Bebop.Completed.
		/// </summary>
		private EventHandler m_BebopCompletedEventHandler;
		/// <summary>
		/// The user's symbol count saved by SetupTask before TMCC or auto-detect mode forces
		/// NumDemodSymbols to 408; the TMCC first pass restores it from here.
		/// </summary>
		private int m_NumDemodSymbols;
		/// <summary>
		/// Set when a finished TMCC run has left NumDemodSymbols at the forced 408, so the next
		/// SetupTask does not mistake that 408 for a user value and overwrite the saved count.
		/// </summary>
		private bool m_TMCCSymbolsPreset;
		private bool m_isISDBTRefContellation;
		/// <summary>
		/// Sample interval of the latest live acquisition, stored in ExecutePostAcqProcess; it
		/// stays 0 until then and the capture-buffer path never changes it.
		/// </summary>
		private double m_SampleInterval;

		/// <summary>
		/// Serializes Enabled, Setup, Execute and ExecuteTask so resource preparation, setup and
		/// the start of a run do not interleave.
		/// </summary>
		private object m_lock = new object();
		/// <summary>
		/// Shared empty placeholder, used as the initial IQAcquisitionTable value and as StatusBits
		/// when data comes from CaptureBuffer instead of hardware.
		/// </summary>
		private Hashtable m_emptyTable = new Hashtable();
		/// <summary>
		/// Holds the TMCC bits reported by TmmTMCCBits; the initial 203-element array is replaced
		/// by the engine's result array in TMCC or auto-detect runs.
		/// </summary>
		private bool[] m_TmmTMCCBitsOut = new bool[203];

		/// <summary>
		/// These buffers are registered in the variable table under their Tmm and result names.
		/// Callers and the engine therefore see the same instances, and OnAllocateArraySegments
		/// sets their capacity.
		/// </summary>
		private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_SuperSegType_AS = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
		private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_NumSegPerSuperSeg_AS = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
		private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_CtrSubChannel_AS = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
		private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_CtrFreqDiff_AS = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
		private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_NumSegPerLayer_AS = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
		private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_ModPerLayer_AS = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
		private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_TmmPartialReception_AS = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
		private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_ModPerSeg_AS = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
		/// <summary>
		/// Interleaved I/Q floats handed to the engine as m_Bebop.Data; it is filled from the
		/// acquisition handler or from CaptureBuffer.
		/// </summary>
		private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_iqRawDataVr = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
		/// <summary>
		/// Ideal constellation points written by GenerateIdealConstellation and read through
		/// ReferenceV; they are not produced by the engine.
		/// </summary>
		private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_DeciReferenceV = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
		private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_SegMeasuredV = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
		private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_SegReferenceV = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();

		// Variables passed from this measurement to the engine.
		private static readonly string[] s_InputVariableNames = new string[]
		{
			"dvbStd",
			"dvbMode",
			"dvbGuardInterval",
			"dvbSystemBandwidth",
			"dvbNumDemodSymbols",
			"dvbMirrorSpectrumFlag",
			"dvbSamplingFrequency",
			"dvbSampleClockAdjust",
			"dvbDoBlindEQFlag",
			"dvbUsePartialReception",
			"dvbSegmentNum",
			"dvbOutofBandRejectionFilteringFlag",
			"dvbIsTsbMode",
			"dvbSymTimeAdj",
			"TmmNumSuperSeg",
			"TmmNumTypeA",
			"TmmNumTypeC",
			"dvbTrkAmp",
			"dvbTrkPhase",
			"dvbTrkTiming",
			"TmmSuperSegType",
			"TmmNumSegPerSuperSeg",
			"TmmCtrSubChannel",
			"TmmCtrFreqDiff",
			"TmmNumSegPerLayer",
			"TmmModPerLayer",
			"TmmPartialReception",
			"TmmModPerSeg"
		};

		// Variables passed from the engine back to this measurement.
		private static readonly string[] s_ResultVariableNames = new string[]
		{
			"dvbCarrierSpacing",
			"dvbDataPowerRatio",
			"dvbDemodSymbolsBV",
			"dvbEVM",
			"dvbFrequencyError",
			"dvbCHImpulseResponseV",
			"dvbCHFreqResponseV",
			"dvbMER",
			"dvbMeasuredV",
			"dvbDataSegmentV",
			"dvbPeakEVMCarrierValuesV",
			"dvbPeakEVMValuesV",
			"dvbReferenceV",
			"dvbDataSegRefV",
			"dvbSpectrumV",
			"dvbTMCCPowerRatio",
			"dvbWsubI",
			"dvbMERvsCarrier",
			"dvbMERvsSegmentV",
			"dvbMERvsLayerV",
			"dvbPeakMERvsSegmentV",
			"dvbPeakMERLocvsSegmentV",
			"dvbMERvsData",
			"dvbMERvsPilots",
			"dvbMERvsTMCC",
			"dvbMERvsAC1",
			"dvbMERvsAC2",
			"ISDBTmmMode",
			"ISDBTmmGI",
			"dvbAIdB",
			"dvbQE",
			"ISDBTmmOverallMER",
			"ISDBTmmPilotsMER",
			"ISDBTmmDataMER",
			"ISDBTmmTMCCMER",
			"ISDBTmmACMER",
			"ISDBTmmPeakMER",
			"ISDBTmmPeakMERIdx",
			"ISDBTmmOverallEVM",
			"ISDBTmmPilotsEVM",
			"ISDBTmmDataEVM",
			"ISDBTmmTMCCEVM",
			"ISDBTmmACEVM",
			"ISDBTmmPeakEVM",
			"ISDBTmmPeakEVMIdx",
			"ISDBTmmOverallMagE",
			"ISDBTmmPeakMagE",
			"ISDBTmmPeakMagEIdx",
			"ISDBTmmOverallPhaseE",
			"ISDBTmmPeakPhaseE",
			"ISDBTmmPeakPhaseEIdx",
			"ISDBTmmDataMagE",
			"ISDBTmmDataPhaseE",
			"ISDBTmmPeakDataMER",
			"ISDBTmmPeakDataEVM",
			"ISDBTmmPeakDataMagE",
			"ISDBTmmPeakDataPhaseE",
			"ISDBTmmFreqErr",
			"ISDBTmmClockErr",
			"ISDBTmmAI",
			"ISDBTmmQE",
			"ISDBTmmTimingSkew",
			"ISDBTmmMeasV",
			"ISDBTmmRefV",
			"ISDBTmmDataMeasV",
			"ISDBTmmDataRefV",
			"ISDBTmmChanFreq",
			"ISDBTmmChanImp",
			"ISDBTmmMERvsCarr",
			"ISDBTmmMERvsSeg",
			"ISDBTmmMERvsLayer",
			"ISDBTmmMERvsSuperSeg",
			"ISDBTmmEVMvsCarr",
			"ISDBTmmEVMvsSeg",
			"ISDBTmmEVMvsLayer",
			"ISDBTmmEVMvsSuperSeg",
			"ISDBTmmMagEvsSeg",
			"ISDBTmmMagEvsLayer",
			"ISDBTmmMagEvsSuperSeg",
			"ISDBTmmPhaseEvsSeg",
			"ISDBTmmPhaseEvsLayer",
			"ISDBTmmPhaseEvsSuperSeg",
			"ISDBTmmPeakMERvsSeg",
			"ISDBTmmPeakMERvsLayer",
			"ISDBTmmPeakMERvsSuperSeg",
			"ISDBTmmPeakEVMvsSeg",
			"ISDBTmmPeakEVMvsLayer",
			"ISDBTmmPeakEVMvsSuperSeg",
			"ISDBTmmPeakMagEvsSeg",
			"ISDBTmmPeakMagEvsLayer",
			"ISDBTmmPeakMagEvsSuperSeg",
			"ISDBTmmPeakPhaseEvsSeg",
			"ISDBTmmPeakPhaseEvsLayer",
			"ISDBTmmPeakPhaseEvsSuperSeg",
			"ISDBTmmTMCC",
			"ISDBTmmAC"
		};

		/// <summary>
		/// Passes the enabled state on to the acquisition handler and the engine, and then, under
		/// the lock, prepares resources when enabling or releases them when disabling. Enabling
		/// also resets the Tmm buffers to length 1 and the raw buffer to 0 through
		/// PrepareResources.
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
						PrepareResources();
					}
					else
					{
						ReleaseResources();
					}
				}
			}
		}

		public override void Setup()
		{
			// A disabled measurement ignores Setup entirely, so no setup state changes.
			if (!m_Enabled)
				return;
			
			lock (m_lock)
			{
				// Clears an abort left over from an earlier run; without this, ExecuteTask and the
				// processing paths would keep skipping work.
				m_Aborted = false;
				SetupTask();
			}
		}

		public override void Execute()
		{
			if (!m_Enabled)
				return;
			lock (m_lock)
			{
				// Only signals the worker thread; the acquisition is not started on the caller's
				// thread.
				this.m_Thread.SignalEvent("Execute");
			}
		}

		protected override void AbortTask()
		{
			Trace.WriteLine("ISDBTEvmMac.AbortTask() called");
			// The flag is set before the children are aborted so that ExecuteTask,
			// ExecutePostAcqProcess and RunBebopEngineForCaptureBuffer see it and skip
			// ProcessData.
			m_Aborted = true;

			if (m_Bebop != null)
			{
				m_Bebop.Abort();
			}

			if (m_IQAcqHandler != null)
			{
				m_IQAcqHandler.Abort();
			}

			base.AbortTask();
		}

		/// <summary>
		/// Stored in the variable table and read in Initialize when the engine handler is first
		/// created, so it has to be set before Initialize to take effect.
		/// </summary>
		[Category("ISDBTEvmMac BebopServer")]
		public IBebopServer BebopServer
		{
			get
			{
				return (IBebopServer)m_Variables["BebopServer"].Value;
			}
			set
			{
				m_Variables["BebopServer"].Value = value;
			}
		}

		public ISDBTEvmMac()
		{
			Trace.WriteLineIf(Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceInfo, "ISDBTEvmMac", "ISDBTEvmMac");

			ConstructVariables();
		}

		protected override void ConstructVariables()
		{
			// Clears the table before base.ConstructVariables so each name is added once. The
			// entries below are then added after the base class entries.
			m_Variables.Clear();

			base.ConstructVariables();

			// The literal types chosen here matter: the getters unbox with fixed casts, so a
			// setter or engine result that stores a different numeric type would make that getter
			// throw InvalidCastException.
			double[] initDoubleArray		= new double[] { 0.0f };
			float[] initFloatArray			= new float [] { 0.0f };
			int[] initIntArray				= new int [] { 0 };
			bool[] initBoolArray			= new bool[] { false };

			// Null until a caller sets BebopServer; Initialize passes whatever is here to the
			// engine handler constructor.
			m_Variables.Add("BebopServer",						null);
			m_Variables.Add("dvbStd",							1);
			m_Variables.Add("dvbMode",							1);
			m_Variables.Add("dvbGuardInterval",					4);
			// Defaults give a 13-segment run at 8,000,000 bandwidth, guard-interval divisor 4 and
			// 4 demodulated symbols; GetAcquisitionTime turns these into about 1.42 ms.
			m_Variables.Add("dvbSystemBandwidth",				8000000);
			m_Variables.Add("dvbNumDemodSymbols",				4);
			m_Variables.Add("dvbMirrorSpectrumFlag",			false);
			// Float literal, because SamplingFrequency unboxes as float; ExecutePostAcqProcess
			// later overwrites it with the measured rate as a float.
			m_Variables.Add("dvbSamplingFrequency",				7500000.0f);
			m_Variables.Add("dvbSampleClockAdjust",				0.0f);
			m_Variables.Add("dvbDoBlindEQFlag",					true);
			m_Variables.Add("dvbUsePartialReception",			false);
			m_Variables.Add("dvbSegmentNum",					13);
			m_Variables.Add("dvbOutofBandRejectionFilteringFlag",false);
			m_Variables.Add("dvbIsTsbMode",						false);
			// Double literal, because SymTimeAdj unboxes as double.
			m_Variables.Add("dvbSymTimeAdj",					-0.3);

			m_Variables.Add("TmmNumSuperSeg",					5);
			m_Variables.Add("TmmNumTypeA",						2);
			m_Variables.Add("TmmNumTypeC",						0);
			m_Variables.Add("dvbTrkAmp",						true);
			m_Variables.Add("dvbTrkPhase",						true);
			m_Variables.Add("dvbTrkTiming",						true);

			// Each Tmm name points at the field buffer of the same role; Initialize reassigns them
			// so the table and fields stay the same instances.
			m_Variables.Add("TmmSuperSegType",					m_SuperSegType_AS);
			m_Variables.Add("TmmNumSegPerSuperSeg",				m_NumSegPerSuperSeg_AS);
			m_Variables.Add("TmmCtrSubChannel",					m_CtrSubChannel_AS);
			m_Variables.Add("TmmCtrFreqDiff",					m_CtrFreqDiff_AS);
			m_Variables.Add("TmmNumSegPerLayer",				m_NumSegPerLayer_AS);
			m_Variables.Add("TmmModPerLayer",					m_ModPerLayer_AS);
			m_Variables.Add("TmmPartialReception",				m_TmmPartialReception_AS);
			m_Variables.Add("TmmModPerSeg",						m_ModPerSeg_AS);

			//Result Values
			m_Variables.Add("dvbCarrierSpacing",				0.0);
			m_Variables.Add("dvbDataPowerRatio",				0.0);
			m_Variables.Add("dvbDemodSymbolsBV",				initBoolArray);
			m_Variables.Add("dvbEVM",							0.0);
			m_Variables.Add("dvbFrequencyError",				0.0);
			m_Variables.Add("dvbCHImpulseResponseV",            null);
			m_Variables.Add("dvbCHFreqResponseV",               null);
			m_Variables.Add("dvbMER",							0.0);
			m_Variables.Add("dvbPeakEVMCarrierValuesV",			initFloatArray);
			m_Variables.Add("dvbPeakEVMValuesV",				initFloatArray);
			m_Variables.Add("dvbSpectrumV",						initFloatArray);
			m_Variables.Add("dvbTMCCPowerRatio",				0.0);
			m_Variables.Add("dvbWsubI",							initFloatArray);
			m_Variables.Add("dvbMeasuredV",						null);
			m_Variables.Add("dvbReferenceV",					null);
			m_Variables.Add("dvbMERvsCarrier",					null);
			m_Variables.Add("dvbMERvsSegmentV",					initFloatArray);
			m_Variables.Add("dvbMERvsLayerV",					initFloatArray);
			m_Variables.Add("dvbPeakMERvsSegmentV",				initFloatArray);
			m_Variables.Add("dvbPeakMERLocvsSegmentV",			initFloatArray);
			m_Variables.Add("dvbDataSegmentV",					null);
			m_Variables.Add("dvbDataSegRefV",					null);
			// Local only: SegRefLen is in neither coupling list, and GenerateIdealConstellation
			// fills it with per-segment point counts.
			m_Variables.Add("SegRefLen",						initIntArray);

			m_Variables.Add("dvbMERvsData",						0.0);
			m_Variables.Add("dvbMERvsPilots",					0.0);
			m_Variables.Add("dvbMERvsTMCC",						0.0);
			m_Variables.Add("dvbMERvsAC1",						0.0);
			m_Variables.Add("dvbMERvsAC2",						0.0);

			// Default 3 is what AutoFFTSize reports until the engine returns a value.
			m_Variables.Add("ISDBTmmMode",						3);
			m_Variables.Add("ISDBTmmGI",						4);
			m_Variables.Add("dvbAIdB",							0.0);
			m_Variables.Add("dvbQE",							0.0);
			m_Variables.Add("ISDBTmmOverallMER",				0.0f);
			m_Variables.Add("ISDBTmmPilotsMER",					0.0f);
			m_Variables.Add("ISDBTmmDataMER",					0.0f);
			m_Variables.Add("ISDBTmmTMCCMER",					0.0f);
			m_Variables.Add("ISDBTmmACMER",						0.0f);
			m_Variables.Add("ISDBTmmPeakMER",					0.0f);
			m_Variables.Add("ISDBTmmPeakMERIdx",				0);
			m_Variables.Add("ISDBTmmOverallEVM",				0.0f);
			m_Variables.Add("ISDBTmmPilotsEVM",					0.0f);
			m_Variables.Add("ISDBTmmDataEVM",					0.0f);
			m_Variables.Add("ISDBTmmTMCCEVM",					0.0f);
			m_Variables.Add("ISDBTmmACEVM",						0.0f);
			m_Variables.Add("ISDBTmmPeakEVM",					0.0f);
			m_Variables.Add("ISDBTmmPeakEVMIdx",				0);
			m_Variables.Add("ISDBTmmOverallMagE",				0.0f);
			m_Variables.Add("ISDBTmmPeakMagE",					0.0f);
			m_Variables.Add("ISDBTmmPeakMagEIdx",				0);
			m_Variables.Add("ISDBTmmOverallPhaseE",				0.0f);
			m_Variables.Add("ISDBTmmPeakPhaseE",				0.0f);
			m_Variables.Add("ISDBTmmPeakPhaseEIdx",				0);
			m_Variables.Add("ISDBTmmDataMagE",					0.0f);
			m_Variables.Add("ISDBTmmDataPhaseE",				0.0f);
			m_Variables.Add("ISDBTmmPeakDataMER",				0.0f);
			m_Variables.Add("ISDBTmmPeakDataEVM",				0.0f);
			m_Variables.Add("ISDBTmmPeakDataMagE",				0.0f);
			m_Variables.Add("ISDBTmmPeakDataPhaseE",			0.0f);
			m_Variables.Add("ISDBTmmFreqErr",					0.0);
			m_Variables.Add("ISDBTmmClockErr",					0.0);
			m_Variables.Add("ISDBTmmAI",						0.0);
			m_Variables.Add("ISDBTmmQE",						0.0);
			m_Variables.Add("ISDBTmmTimingSkew",				0.0);
			m_Variables.Add("ISDBTmmMeasV",						null);
			m_Variables.Add("ISDBTmmRefV",						null);
			m_Variables.Add("ISDBTmmDataMeasV",					null);
			m_Variables.Add("ISDBTmmDataRefV",					null);
			m_Variables.Add("ISDBTmmChanFreq",					null);
			m_Variables.Add("ISDBTmmChanImp",					null);
			m_Variables.Add("ISDBTmmMERvsCarr",					null);
			m_Variables.Add("ISDBTmmMERvsSeg",					null);
			m_Variables.Add("ISDBTmmMERvsLayer",				null);
			m_Variables.Add("ISDBTmmMERvsSuperSeg",				null);
			m_Variables.Add("ISDBTmmEVMvsCarr",					null);
			m_Variables.Add("ISDBTmmEVMvsSeg",					null);
			m_Variables.Add("ISDBTmmEVMvsLayer",				null);
			m_Variables.Add("ISDBTmmEVMvsSuperSeg",				null);
			m_Variables.Add("ISDBTmmMagEvsSeg",					null);
			m_Variables.Add("ISDBTmmMagEvsLayer",				null);
			m_Variables.Add("ISDBTmmMagEvsSuperSeg",			null);
			m_Variables.Add("ISDBTmmPhaseEvsSeg",				null);
			m_Variables.Add("ISDBTmmPhaseEvsLayer",				null);
			m_Variables.Add("ISDBTmmPhaseEvsSuperSeg",			null);
			m_Variables.Add("ISDBTmmPeakMERvsSeg",				null);
			m_Variables.Add("ISDBTmmPeakMERvsLayer",			null);
			m_Variables.Add("ISDBTmmPeakMERvsSuperSeg",			null);
			m_Variables.Add("ISDBTmmPeakEVMvsSeg",				null);
			m_Variables.Add("ISDBTmmPeakEVMvsLayer",			null);
			m_Variables.Add("ISDBTmmPeakEVMvsSuperSeg",			null);
			m_Variables.Add("ISDBTmmPeakMagEvsSeg",				null);
			m_Variables.Add("ISDBTmmPeakMagEvsLayer",			null);
			m_Variables.Add("ISDBTmmPeakMagEvsSuperSeg",		null);
			m_Variables.Add("ISDBTmmPeakPhaseEvsSeg",			null);
			m_Variables.Add("ISDBTmmPeakPhaseEvsLayer",			null);
			m_Variables.Add("ISDBTmmPeakPhaseEvsSuperSeg",		null);
			m_Variables.Add("ISDBTmmTMCC",						initBoolArray);
			m_Variables.Add("ISDBTmmAC",						initBoolArray);

			m_Variables.Add("IqRawDataVr",						m_iqRawDataVr);
			
			// TMCCCounter, TMCCState and AutoDetectFlag steer the multi-pass logic in SetupTask
			// and OnBebopDone. They are not coupled to the engine.
			m_Variables.Add("TMCCCounter",						0);
			m_Variables.Add("TMCCState",						false);
			m_Variables.Add("AutoDetectFlag",					false);

			// With the default Inputs, ExecuteTask runs a live acquisition; any other value takes
			// the CaptureBuffer path.
			m_Variables.Add("DataSource",						CaptureBufferEnums.DataSourceType.Inputs);

			// Placeholder only; the IQAcquisitionTable getter replaces it with the acquisition
			// handler's table on every read.
			m_Variables.Add("IQAcquisitionTable",               m_emptyTable);
		}

		/// <summary>
		/// When true, SetupTask forces 408 symbols, and OnBebopDone runs a first pass and then a
		/// second pass before raising Completed.
		/// </summary>
		[Category("ISDBT Parameters")]
		public bool TMCCState
		{
			get
			{
				return (bool)m_Variables["TMCCState"].Value;
			}

			set
			{
				m_Variables["TMCCState"].Value = value;
			}
		}

		/// <summary>
		/// 0 during the first TMCC pass and 1 during the second; OnBebopDone advances it and resets
		/// it to 0 after the second pass.
		/// </summary>
		[Category("ISDBT Parameters")]
		public int TMCCCounter
		{
			get
			{
				return (int)m_Variables["TMCCCounter"].Value;
			}

			set
			{
				m_Variables["TMCCCounter"].Value = value;
			}
		}

		/// <summary>
		/// When true (and TMCCState is false), a run uses 408 symbols and decimation 2, and the
		/// TMCC bits are copied to TmmTMCCBits before Completed.
		/// </summary>
		[Category("ISDBT Parameters")]
		public bool AutoDetectFlag
		{
			get
			{
				return (bool)m_Variables["AutoDetectFlag"].Value;
			}

			set
			{
				m_Variables["AutoDetectFlag"].Value = value;
			}
		}

		/// <summary>
		/// Seconds per sample of the last live acquisition; it reads 0 before the first one.
		/// </summary>
		[Category("ISDBT Parameters")]
		public double ISDBSampleInterval
		{

			get
			{
				return m_SampleInterval;
			}
		}

		#region Parameters

		/// <summary>
		/// 1 and 2 select the two reference layouts in GenerateIdealConstellation; any other value
		/// leaves DeciReferenceV untouched.
		/// </summary>
		[Category("ISDBT EVM Mac Parameters")]
		public int Std
		{
			get
			{
				return (int)m_Variables["dvbStd"].Value;
			}
			set
			{
				m_Variables["dvbStd"].Value = value;
			}
		}

		[Category("ISDBT EVM Mac Parameters")]
		public bool IsISDBTRefConstellation
		{
			get
			{
				return m_isISDBTRefContellation;
			}
			set
			{
				m_isISDBTRefContellation = value;
			}
		}

		/// <summary>
		/// GetAcquisitionTime accepts both 1/2/3 and 2048/4096/8192 for the same three symbol
		/// durations, and a negative value selects its fixed formula. Other values give an
		/// acquisition time of 0.
		/// </summary>
		[Category("ISDBT EVM Mac Parameters")]
		public int Mode
		{
			get
			{
				return (int)m_Variables["dvbMode"].Value;
			}
			set
			{
				m_Variables["dvbMode"].Value = value;
			}
		}

		/// <summary>
		/// Used as the divisor in 1 + 1/GuardInterval, so 4 gives a factor of 1.25; it must be
		/// nonzero for a finite acquisition time.
		/// </summary>
		[Category("ISDBT EVM Mac Parameters")]
		public int GuardInterval
		{
			get
			{
				return (int)m_Variables["dvbGuardInterval"].Value;
			}
			set
			{
				m_Variables["dvbGuardInterval"].Value = value;
			}
		}

		/// <summary>
		/// Scales the symbol duration by 6,000,000 / SystemBandwidth; 8,000,000 shortens each
		/// symbol to 0.75 of its value at 6,000,000.
		/// </summary>
		[Category("ISDBT EVM Mac Parameters")]
		public int SystemBandwidth
		{
			get
			{
				return (int)m_Variables["dvbSystemBandwidth"].Value;
			}
			set
			{
				m_Variables["dvbSystemBandwidth"].Value = value;
			}
		}

		/// <summary>
		/// SetupTask replaces this with 408 in TMCC and auto-detect modes, and saves the previous
		/// value in m_NumDemodSymbols.
		/// </summary>
		[Category("ISDBT EVM Mac Parameters")]
		public int NumDemodSymbols
		{
			get
			{
				return (int)m_Variables["dvbNumDemodSymbols"].Value;
			}
			set
			{
				m_Variables["dvbNumDemodSymbols"].Value = value;
			}
		}

		[Category("ISDBT EVM Mac Parameters")]
		public bool MirrorSpectrumFlag
		{
			get
			{
				return (bool)m_Variables["dvbMirrorSpectrumFlag"].Value;
			}
			set
			{
				m_Variables["dvbMirrorSpectrumFlag"].Value = value;
			}
		}

		[Category("ISDBT EVM Mac Parameters")]
		public float SampleClockAdjust
		{
			get
			{
				return (float)m_Variables["dvbSampleClockAdjust"].Value;
			}
			set
			{
				m_Variables["dvbSampleClockAdjust"].Value = value;
			}
		}

		[Category("ISDBT EVM Mac Parameters")]
		public bool DoBlindEQFlag
		{
			get
			{
				return (bool)m_Variables["dvbDoBlindEQFlag"].Value;
			}
			set
			{
				m_Variables["dvbDoBlindEQFlag"].Value = value;
			}
		}

		[Category("ISDBT EVM Mac Parameters")]
		public bool PartialReception
		{
			get
			{
				return (bool)m_Variables["dvbUsePartialReception"].Value;
			}
			set
			{
				m_Variables["dvbUsePartialReception"].Value = value;
			}
		}

		/// <summary>
		/// Sizes the per-segment arrays in GenerateIdealConstellation and GetSegRefLength, which
		/// treat 1, 3 and every other value (13 or more) as separate cases.
		/// </summary>
		[Category("ISDBT EVM Mac Parameters")]
		public int SegmentNum
		{
			get
			{
				return (int)m_Variables["dvbSegmentNum"].Value;
			}
			set
			{
				m_Variables["dvbSegmentNum"].Value = value;
			}
		}

		[Category("ISDBT EVM Mac Parameters")]
		public bool BpfFlag
		{
			get
			{
				return (bool)m_Variables["dvbOutofBandRejectionFilteringFlag"].Value;
			}
			set
			{
				m_Variables["dvbOutofBandRejectionFilteringFlag"].Value = value;
			}
		}

		[Category("ISDBT EVM Mac Parameters")]
		public bool isTsbMode
		{
			get
			{
				return (bool)m_Variables["dvbIsTsbMode"].Value;
			}
			set
			{
				m_Variables["dvbIsTsbMode"].Value = value;
			}
		}

		/// <summary>
		/// Overwritten with 1 / SampleInterval after each live acquisition, so a value set here
		/// only lasts until the next capture.
		/// </summary>
		[Category("ISDBT EVM Mac Parameters")]
		public float SamplingFrequency
		{
			get
			{
				return (float)m_Variables["dvbSamplingFrequency"].Value;
			}
			set
			{
				m_Variables["dvbSamplingFrequency"].Value = value;
			}
		}

		[Category("ISDBT EVM Mac Parameters")]
		public double SymTimeAdj
		{
			get
			{
				return (double)m_Variables["dvbSymTimeAdj"].Value;
			}
			set
			{
				m_Variables["dvbSymTimeAdj"].Value = value;
			}
		}

		[Category("ISDBT EVM Mac Parameters")]
		public int NumSuperSeg
		{
			get
			{
				return (int)m_Variables["TmmNumSuperSeg"].Value;
			}
			set
			{
				m_Variables["TmmNumSuperSeg"].Value = value;
			}
		}

		[Category("ISDBT EVM Mac Parameters")]
		public int NumTypeA
		{
			get
			{
				return (int)m_Variables["TmmNumTypeA"].Value;
			}
			set
			{
				m_Variables["TmmNumTypeA"].Value = value;
			}
		}

		[Category("ISDBT EVM Mac Parameters")]
		public int NumTypeC
		{
			get
			{
				return (int)m_Variables["TmmNumTypeC"].Value;
			}
			set
			{
				m_Variables["TmmNumTypeC"].Value = value;
			}
		}

		[Category("ISDBT EVM Mac Parameters")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> SuperSegTypeV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["TmmSuperSegType"].Value);
			}
			set
			{
				m_Variables["TmmSuperSegType"].Value = value;
			}
		}

		[Category("ISDBT EVM Mac Parameters")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> NumSegPerSuperSegV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["TmmNumSegPerSuperSeg"].Value);
			}
			set
			{
				m_Variables["TmmNumSegPerSuperSeg"].Value = value;
			}
		}

		[Category("ISDBT EVM Mac Parameters")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> CtrSubChannelV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["TmmCtrSubChannel"].Value);
			}
			set
			{
				m_Variables["TmmCtrSubChannel"].Value = value;
			}
		}

		[Category("ISDBT EVM Mac Parameters")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> CtrFreqDiffV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["TmmCtrFreqDiff"].Value);
			}
			set
			{
				m_Variables["TmmCtrFreqDiff"].Value = value;
			}
		}

		/// <summary>
		/// GetSegRefLength reads elements 0, 1 and 2 as consecutive segment counts for three
		/// layers; their sum must not exceed SegmentNum.
		/// </summary>
		[Category("ISDBT EVM Mac Parameters")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> NumSegPerLayerV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["TmmNumSegPerLayer"].Value);
			}
			set
			{
				m_Variables["TmmNumSegPerLayer"].Value = value;
			}
		}

		/// <summary>
		/// Elements 0 to 2 are modulation codes per layer, which GetRefLen maps to 8, 4, 16 or 64
		/// points.
		/// </summary>
		[Category("ISDBT EVM Mac Parameters")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> ModPerLayerV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["TmmModPerLayer"].Value);
			}
			set
			{
				m_Variables["TmmModPerLayer"].Value = value;
			}
		}

		[Category("ISDBT EVM Mac Parameters")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> PartialReceptionV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["TmmPartialReception"].Value);
			}
			set
			{
				m_Variables["TmmPartialReception"].Value = value;
			}
		}

		[Category("ISDBT EVM Mac Parameters")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> ModPerSegV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["TmmModPerSeg"].Value);
			}
			set
			{
				m_Variables["TmmModPerSeg"].Value = value;
			}
		}

		#endregion

		#region Results

		[Category("ISDBT EVM Mac Results")]
		public double CarrierSpacing
		{
			get
			{
				return (double)m_Variables["dvbCarrierSpacing"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public double DataPowerRatio
		{
			get
			{
				return (double)m_Variables["dvbDataPowerRatio"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public bool[] DemodSymbolsBV
		{
			get
			{
				return (bool[])m_Variables["dvbDemodSymbolsBV"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> ImpulseResponseV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["dvbCHImpulseResponseV"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> FreqResponseV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["dvbCHFreqResponseV"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public double EVM
		{
			get
			{
				return (double)m_Variables["dvbEVM"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public double FrequencyError
		{
			get
			{
				return (double)m_Variables["dvbFrequencyError"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public double MER
		{
			get
			{
				return (double)m_Variables["dvbMER"].Value;
			}
		}

		/// <summary>
		/// Reads "SegMeasuredV", an entry added in Initialize rather than in ConstructVariables.
		/// </summary>
		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> MeasuredV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["SegMeasuredV"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> AllReferenceV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["SegReferenceV"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float[] PeakEVMCarrierValuesV
		{
			get
			{
				return (float[])m_Variables["dvbPeakEVMCarrierValuesV"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float[] PeakEVMValuesV
		{
			get
			{
				return (float[])m_Variables["dvbPeakEVMValuesV"].Value;
			}
		}

		/// <summary>
		/// Returns the locally generated ideal constellation in "DeciReferenceV", not the engine's
		/// dvbReferenceV result.
		/// </summary>
		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> ReferenceV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["DeciReferenceV"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float[] SpectrumV
		{
			get
			{
				return (float[])m_Variables["dvbSpectrumV"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public double TMCCPowerRatio
		{
			get
			{
				return (double)m_Variables["dvbTMCCPowerRatio"].Value;
			}
		}

		/// <summary>
		/// Per-segment point counts written by GenerateIdealConstellation for Std 1; the Std 2
		/// layout leaves it unchanged.
		/// </summary>
		[Category("ISDBT EVM Mac Results")]
		public int[] SegRefLenV
		{
			get
			{
				return (int[])m_Variables["SegRefLen"].Value;
			}
			set
			{
				m_Variables["SegRefLen"].Value = value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> MERVsCarrier
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["dvbMERvsCarrier"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float[] MERvsSegmentV
		{
			get
			{
				return (float[])m_Variables["dvbMERvsSegmentV"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float[] MERvsLayerV
		{
			get
			{
				return (float[])m_Variables["dvbMERvsLayerV"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float[] PeakMERvsSegmentV
		{
			get
			{
				return (float[])m_Variables["dvbPeakMERvsSegmentV"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float[] PeakMERLocvsSegmentV
		{
			get
			{
				return (float[])m_Variables["dvbPeakMERLocvsSegmentV"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> DataSegmentV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["dvbDataSegmentV"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> ACBits
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["isdbACbits"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public double MERvsData
		{
			get
			{
				return (double)m_Variables["dvbMERvsData"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public double MERvsPilot
		{
			get
			{
				return (double)m_Variables["dvbMERvsPilots"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public double MERvsTMCC
		{
			get
			{
				return (double)m_Variables["dvbMERvsTMCC"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public double MERvsAC1
		{
			get
			{
				return (double)m_Variables["dvbMERvsAC1"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public double MERvsAC2
		{
			get
			{
				return (double)m_Variables["dvbMERvsAC2"].Value;
			}
		}

		/// <summary>
		/// Reports the engine's ISDBTmmMode result, which starts at 3.
		/// </summary>
		[Category("ISDBT EVM Mac Results")]
		public int AutoFFTSize
		{
			get
			{
				return (int)m_Variables["ISDBTmmMode"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public int AutoGI
		{
			get
			{
				return (int)m_Variables["ISDBTmmGI"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public double AIdB
		{
			get
			{
				return (double)m_Variables["dvbAIdB"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public double QE
		{
			get
			{
				return (double)m_Variables["dvbQE"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float OverallMER
		{
			get
			{
				return (float)m_Variables["ISDBTmmOverallMER"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float PilotsMER
		{
			get
			{
				return (float)m_Variables["ISDBTmmPilotsMER"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float DataMER
		{
			get
			{
				return (float)m_Variables["ISDBTmmDataMER"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float TMCCMER
		{
			get
			{
				return (float)m_Variables["ISDBTmmTMCCMER"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float ACMER
		{
			get
			{
				return (float)m_Variables["ISDBTmmACMER"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float PeakMER
		{
			get
			{
				return (float)m_Variables["ISDBTmmPeakMER"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public int PeakMERIdx
		{
			get
			{
				return (int)m_Variables["ISDBTmmPeakMERIdx"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float OverallEVM
		{
			get
			{
				return (float)m_Variables["ISDBTmmOverallEVM"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float PilotsEVM
		{
			get
			{
				return (float)m_Variables["ISDBTmmPilotsEVM"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float DataEVM
		{
			get
			{
				return (float)m_Variables["ISDBTmmDataEVM"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float TMCCEVM
		{
			get
			{
				return (float)m_Variables["ISDBTmmTMCCEVM"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float ACEVM
		{
			get
			{
				return (float)m_Variables["ISDBTmmACEVM"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float PeakEVM
		{
			get
			{
				return (float)m_Variables["ISDBTmmPeakEVM"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public int PeakEVMIdx
		{
			get
			{
				return (int)m_Variables["ISDBTmmPeakEVMIdx"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float OverallMagE
		{
			get
			{
				return (float)m_Variables["ISDBTmmOverallMagE"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float PeakMagE
		{
			get
			{
				return (float)m_Variables["ISDBTmmPeakMagE"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public int PeakMagEIdx
		{
			get
			{
				return (int)m_Variables["ISDBTmmPeakMagEIdx"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float OverallPhaseE
		{
			get
			{
				return (float)m_Variables["ISDBTmmOverallPhaseE"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float PeakPhaseE
		{
			get
			{
				return (float)m_Variables["ISDBTmmPeakPhaseE"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public int PeakPhaseEIdx
		{
			get
			{
				return (int)m_Variables["ISDBTmmPeakPhaseEIdx"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float DataMagE
		{
			get
			{
				return (float)m_Variables["ISDBTmmDataMagE"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float DataPhaseE
		{
			get
			{
				return (float)m_Variables["ISDBTmmDataPhaseE"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float PeakDataMER
		{
			get
			{
				return (float)m_Variables["ISDBTmmPeakDataMER"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float PeakDataEVM
		{
			get
			{
				return (float)m_Variables["ISDBTmmPeakDataEVM"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float PeakDataMagE
		{
			get
			{
				return (float)m_Variables["ISDBTmmPeakDataMagE"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public float PeakDataPhaseE
		{
			get
			{
				return (float)m_Variables["ISDBTmmPeakDataPhaseE"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public double TmmFreqErr
		{
			get
			{
				return (double)m_Variables["ISDBTmmFreqErr"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public double TmmClockError
		{
			get
			{
				return (double)m_Variables["ISDBTmmClockErr"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public double TmmAI
		{
			get
			{
				return (double)m_Variables["ISDBTmmAI"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public double TmmQE
		{
			get
			{
				return (double)m_Variables["ISDBTmmQE"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public double TimingSkew
		{
			get
			{
				return (double)m_Variables["ISDBTmmTimingSkew"].Value;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> MeasV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmMeasV"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> RefV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmRefV"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> DataMeasV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmDataMeasV"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> DataRefV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmDataRefV"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> ChanFreqRespV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmChanFreq"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> ChanImpRespV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmChanImp"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> MERvsCarrV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmMERvsCarr"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> MERvsSegV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmMERvsSeg"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> TmmMERvsLayerV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmMERvsLayer"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> MERvsSuperSegV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmMERvsSuperSeg"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> EVMvsCarrV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmEVMvsCarr"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> EVMvsSegV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmEVMvsSeg"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> EVMvsLayerV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmEVMvsLayer"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> EVMvsSuperSegV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmEVMvsSuperSeg"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> MagEvsSegV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmMagEvsSeg"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> MagEvsLayerV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmMagEvsLayer"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> MagEvsSuperSegV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmMagEvsSuperSeg"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> PhaseEvsSegV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmPhaseEvsSeg"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> PhaseEvsLayerV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmPhaseEvsLayer"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> PhaseEvsSuperSegV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmPhaseEvsSuperSeg"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> PeakMERvsSegV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmPeakMERvsSeg"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> PeakMERvsLayerV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmPeakMERvsLayer"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> PeakMERvsSuperSegV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmPeakMERvsSuperSeg"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> PeakEVMvsSegV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmPeakEVMvsSeg"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> PeakEVMvsLayerV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmPeakEVMvsLayer"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> PeakEVMvsSuperSegV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmPeakEVMvsSuperSeg"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> PeakMagEvsSegV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmPeakMagEvsSeg"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> PeakMagEvsLayerV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmPeakMagEvsLayer"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> PeakMagEvsSuperSegV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmPeakMagEvsSuperSeg"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> PeakPhaseEvsSegV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmPeakPhaseEvsSeg"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> PeakPhaseEvsLayerV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmPeakPhaseEvsLayer"].Value);
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> PeakPhaseEvsSuperSegV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["ISDBTmmPeakPhaseEvsSuperSeg"].Value);
			}
		}

		/// <summary>
		/// Returns the field, not the table entry; it changes only in the TMCC first pass and in
		/// auto-detect runs.
		/// </summary>
		[Category("ISDBT EVM Mac Results")]
		public bool[] TmmTMCCBits
		{
			get
			{
				return m_TmmTMCCBitsOut;
			}
		}

		[Category("ISDBT EVM Mac Results")]
		public bool[] TmmACBits
		{
			get
			{
				return (bool[])m_Variables["ISDBTmmAC"].Value;
			}
		}

		#endregion

		#region Input/Output

		[Category("ISDBTEvmMac Input/Output")]
		public CaptureBufferEnums.DataSourceType DataSource
		{
			get
			{
				return (CaptureBufferEnums.DataSourceType)m_Variables["DataSource"].Value;
			}
			set
			{
				m_Variables["DataSource"].Value = value;
			}
		}

		/// <summary>
		/// Each read copies the acquisition handler's current table into the variable table before
		/// returning it, so m_IQAcqHandler must exist.
		/// </summary>
		[Category("ISDBTEvmMac Input/Output")]
		public Hashtable IQAcquisitionTable
		{
			get
			{
				m_Variables["IQAcquisitionTable"].Value = ((Variables)m_IQAcqHandler.Variables).Table;
				return (Hashtable)m_Variables["IQAcquisitionTable"].Value;
			}
		}

		/// <summary>
		/// Interleaved I/Q floats used when DataSource is not Inputs; its length divided by 2 is
		/// taken as the sample count.
		/// </summary>
		[Category("ISDBTEvmMac Input/Output")]
		public SingleArray CaptureBuffer
		{
			get;
			set;
		}

		#endregion

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			// Unsubscribes before disposing so the engine cannot call OnBebopDone on this object
			// after it is torn down.
			if (disposing && (m_Bebop != null))
			{
				m_Bebop.Completed -= this.m_BebopCompletedEventHandler;
				m_Bebop.Enabled = false;
				m_Bebop.Dispose();
			}

			// Cleared even when disposing is false, so later calls see no engine.
			m_Bebop = null;

			base.Dispose(disposing);
		}

		#endregion

		#region Initialization
		public override void Initialize(IMac handler)
		{
			// Handle common initialization.
			base.Initialize(handler);

			//Initialize variables
			if (m_Bebop == null)
			{
				// The handler is created only once; later Initialize calls reuse it and only
				// reinitialize it.
				m_Bebop = new ISDBTEvmBebopHandler(true, BebopServer);
			}

			m_Bebop.Initialize();
			m_Bebop.AddParentArrayManagerObserver(ArrayManagerObserver);
			// The wrapped delegate is kept in a field so Dispose can remove the same instance from
			// Completed.
			m_BebopCompletedEventHandler = EventHandlerFactory.Create(new EventHandler(this.OnBebopDone), true);
			m_Bebop.Completed += m_BebopCompletedEventHandler;

			this.InitializeParams();

			// Entries are reassigned to the field buffers after InitializeParams, so the table
			// refers to the instances that OnAllocateArraySegments sizes.
			m_Variables["IqRawDataVr"].Value = m_iqRawDataVr;
			
			// These three names are added here rather than in ConstructVariables. MeasuredV,
			// AllReferenceV, ReferenceV and GenerateIdealConstellation read them only after
			// Initialize.
			m_Variables.Add("DeciReferenceV",					m_DeciReferenceV);

			m_Variables.Add("SegMeasuredV",						m_SegMeasuredV);
			m_Variables.Add("SegReferenceV",					m_SegReferenceV);
			
			m_Variables["TmmSuperSegType"].Value			= m_SuperSegType_AS;
			m_Variables["TmmNumSegPerSuperSeg"].Value		= m_NumSegPerSuperSeg_AS;
			m_Variables["TmmCtrSubChannel"].Value			= m_CtrSubChannel_AS;
			m_Variables["TmmCtrFreqDiff"].Value				= m_CtrFreqDiff_AS;
			m_Variables["TmmNumSegPerLayer"].Value			= m_NumSegPerLayer_AS;
			m_Variables["TmmModPerLayer"].Value				= m_ModPerLayer_AS;
			m_Variables["TmmPartialReception"].Value		= m_TmmPartialReception_AS;
			m_Variables["TmmModPerSeg"].Value				= m_ModPerSeg_AS;

			// Runs last so every input and result name exists in both tables before they are
			// coupled.
			this.VariablesCoupling();
		}

		/// <summary>
		/// Each buffer first gets its full capacity and is then resized to its logical starting
		/// length. The data buffers start empty (0) and the Tmm parameters hold one element until
		/// callers fill them.
		/// </summary>
		protected override void OnAllocateArraySegments(object sender, EventArgs args)
		{
			base.OnAllocateArraySegments(sender, args);

			//input data
			this.AllocSegment<float>(m_iqRawDataVr, MAX_ACQUISITION_POINTS * 2);
			// 4,000,000 × 2 gives 8,000,000 floats of capacity; the logical length is set per run
			// in ExecutePostAcqProcess or RunBebopEngineForCaptureBuffer.
			m_iqRawDataVr.Resize(0);

			//output data
			this.AllocSegment<float>(m_DeciReferenceV, MAX_REF_POINTS * 2);
			m_DeciReferenceV.Resize(0);
			this.AllocSegment<float>(m_SegMeasuredV, IQ_8K_50SYMBOL_CARRIER_NUM);
			m_SegMeasuredV.Resize(0);
			this.AllocSegment<float>(m_SegReferenceV, IQ_8K_50SYMBOL_CARRIER_NUM);
			m_SegReferenceV.Resize(0);
			//TMM param
			this.AllocSegment<float>(m_SuperSegType_AS, MAX_SEG_NUM);
			m_SuperSegType_AS.Resize(1);

			this.AllocSegment<float>(m_NumSegPerSuperSeg_AS, MAX_SEG_NUM);
			m_NumSegPerSuperSeg_AS.Resize(1);

			this.AllocSegment<float>(m_CtrSubChannel_AS, MAX_SEG_NUM);
			m_CtrSubChannel_AS.Resize(1);

			this.AllocSegment<float>(m_CtrFreqDiff_AS, MAX_SEG_NUM);
			m_CtrFreqDiff_AS.Resize(1);

			this.AllocSegment<float>(m_NumSegPerLayer_AS, MAX_SEG_NUM);
			m_NumSegPerLayer_AS.Resize(1);

			this.AllocSegment<float>(m_ModPerLayer_AS, MAX_SEG_NUM);
			m_ModPerLayer_AS.Resize(1);

			// Partial reception gets capacity 2 instead of MAX_SEG_NUM.
			this.AllocSegment<float>(m_TmmPartialReception_AS, 2);
			m_TmmPartialReception_AS.Resize(1);

			this.AllocSegment<float>(m_ModPerSeg_AS, MAX_SEG_NUM);
			m_ModPerSeg_AS.Resize(1);
		}

		/// <summary>
		/// Argument order gives the direction: input names pass this measurement's table first and
		/// result names pass the engine's table first, matching the two name lists.
		/// </summary>
		private void VariablesCoupling()
		{
			foreach (string name in s_InputVariableNames)
			{
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, name);
			}

			foreach (string name in s_ResultVariableNames)
			{
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, name);
			}
		}

		
		public override void ReleaseResources()
		{
			this.m_Bebop.ReleaseResources();
		}

		/// <summary>
		/// Besides preparing the engine, resets the Tmm buffers to one element and the raw IQ
		/// buffer to empty, so stale lengths from a previous run are discarded when the measurement
		/// is enabled.
		/// </summary>
		public override void PrepareResources()
		{
			this.m_Bebop.PrepareResources();

			m_SuperSegType_AS.Resize(1);
			m_NumSegPerSuperSeg_AS.Resize(1);
			m_CtrSubChannel_AS.Resize(1);
			m_CtrFreqDiff_AS.Resize(1);
			m_NumSegPerLayer_AS.Resize(1);
			m_ModPerLayer_AS.Resize(1);
			m_TmmPartialReception_AS.Resize(1);
			m_ModPerSeg_AS.Resize(1);
			m_iqRawDataVr.Resize(0);
		}

		#endregion

		/// <summary>
		/// Adds only a trace line; the base class handles the data-ready event.
		/// </summary>
		protected override void OnAcqDataReady(object source, EventArgs args)
		{
			Trace.WriteLine("ISDBTEvmMac.OnAcqDataReady() called");
			base.OnAcqDataReady(source, args);	// pass all args including source along.

		}

		/// <summary>
		/// Runs when the engine finishes. The ideal constellation is rebuilt first so
		/// DeciReferenceV matches the latest segment layout before any Completed event.
		/// </summary>
		private void OnBebopDone(object source, EventArgs args)
		{
			Trace.WriteLineIf(Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceInfo, "OnBebopDone()", "MediaFLOEvmMac");

			GenerateIdealConstellation ();

			if (TMCCState)
			{
				// First TMCC pass: no Completed is raised. The user's saved symbol count is
				// restored, the acquisition time is recomputed for it and the engine is flagged to
				// restart. ExecuteTask then starts the next pass, and the TMCC bits are read from
				// the result table at this point.
				if (TMCCCounter == 0)
				{
					TMCCCounter++;
					NumDemodSymbols = this.m_NumDemodSymbols;
					this.AcquisitionTime = GetAcquisitionTime();
					m_IQAcqHandler.AcquisitionTime = this.AcquisitionTime;
					m_Bebop.IsRestart = true;
					ExecuteTask();
					m_TmmTMCCBitsOut = GetTmmTMCC();
				}
				else
				{
					// Second TMCC pass: Completed is raised first, then the counter is reset.
					// NumDemodSymbols is forced back to 408 and m_TMCCSymbolsPreset is set, so the
					// next SetupTask keeps the saved user count instead of saving 408.
					SafeInvokeCompletedEvent(this, EventArgs.Empty);
					TMCCCounter = 0;
					NumDemodSymbols = 408;
					m_TMCCSymbolsPreset = true;
					// Recomputed for 408 symbols, e.g. mode 3 at 6,000,000 bandwidth with GI 4
					// gives 410 × 1.25 × 0.001008 ≈ 0.517 s.
					this.AcquisitionTime = GetAcquisitionTime();
					m_IQAcqHandler.AcquisitionTime = this.AcquisitionTime;
					m_Bebop.IsRestart = true;
				}
			}
			else if (AutoDetectFlag)
			{
				// Auto-detect finishes in one pass; NumDemodSymbols stays at the 408 set by
				// SetupTask.
				m_TmmTMCCBitsOut			= GetTmmTMCC();

				SafeInvokeCompletedEvent(this, EventArgs.Empty);
			}
			else
			{
				SafeInvokeCompletedEvent(this, EventArgs.Empty);
			}

			
		}

		private void Normallize ()
		{
		}

		/// <summary>
		/// Writes ideal I/Q reference points into DeciReferenceV as interleaved float pairs. For
		/// Std 1 the layout follows each segment's modulation; Std 2 uses one fixed set of 86
		/// points.
		/// </summary>
		private void GenerateIdealConstellation ()
		{
			Agilent.Common.MemoryManager.ArraySegmentEx<float> DeciReference_AS = (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["DeciReferenceV"].Value);

			if(this.Std == 1)
			{
				// Filled by GetSegRefLength with each segment's point count (8, 4, 16 or 64); the
				// returned length adds 2 for the extra points written after the loop.
				int[] SegVar = new int[SegmentNum];
				
				int len = GetSegRefLength(SegVar), segType, refIdx, qamOrder;
				float qamNorm;
				int[] qam4 = {-1,1};
				int[] qam16 = {-3,-1,1,3};
				int[] qam64 = {-7,-5,-3,-1,1,3,5,7};
				
				// Two floats per point, e.g. 13 segments of 64QAM give 834 points and 1668 floats,
				// exactly the allocated capacity.
				DeciReference_AS.Resize(len*2);
				
				this.SegRefLenV = SegVar;
				
				refIdx = 0;
				// refIdx advances by 2 per point, so each segment's points follow the previous
				// segment's with no gaps.
				for (int segment = 0; segment < this.SegmentNum; segment++)
				{
					segType = SegVar[segment];
					// The switch is on the point count, not the modulation code.
					switch(segType)
					{
						// DQPSK (code 0, the default): pi/4-shift points, eight on the unit circle
						// 45 degrees apart, the first (1, 0).
						case 8:
							for(int i = 0; i < segType; i++)
							{
								DeciReference_AS[refIdx] = (float)Math.Cos(i * Math.PI / 4);
								DeciReference_AS[refIdx+1] = (float)Math.Sin(i * Math.PI / 4);
								refIdx += 2;
							}
							break;

						case 4:
							qamOrder = 2;
							qamNorm = (float)Math.Sqrt(2);
							for(int i = qamOrder-1; i >= 0; i--)
							{
								for(int j = 0; j < qamOrder; j++)
								{
									DeciReference_AS[refIdx] = qam4[j] / qamNorm;
									DeciReference_AS[refIdx+1] = qam4[i] / qamNorm;
									refIdx += 2;
								}
							}
							break;

						case 16:
							qamOrder = 4;
							qamNorm = (float)Math.Sqrt(10);
							for(int i = qamOrder-1; i >= 0; i--)
							{
								for(int j = 0; j < qamOrder; j++)
								{
									DeciReference_AS[refIdx] = qam16[j] / qamNorm;
									DeciReference_AS[refIdx+1] = qam16[i] / qamNorm;
									refIdx += 2;
								}
							}
							break;

						case 64:
							qamOrder = 8;
							// 64QAM: the mean of I² over {1, 9, 25, 49} is 21, and doubled it is
							// 42, so dividing by √42 gives unit mean power.
							qamNorm = (float)Math.Sqrt(42);
							for(int i = qamOrder-1; i >= 0; i--)
							{
								for(int j = 0; j < qamOrder; j++)
								{
									DeciReference_AS[refIdx] = qam64[j] / qamNorm;
									DeciReference_AS[refIdx+1] = qam64[i] / qamNorm;
									refIdx += 2;
								}
							}
							break;
					}
				}
				// The two extra points (4/3, 0) and (−4/3, 0) fill the slots reserved by the +2 in
				// GetSegRefLength.
				DeciReference_AS[refIdx] = 4.0f / 3.0f;
				DeciReference_AS[refIdx+1] = 0.0f;
				DeciReference_AS[refIdx+2] = -4.0f / 3.0f;
				DeciReference_AS[refIdx+3] = 0.0f;
			}
			if(this.Std == 2)
			{
				int qamOrder, qamPtr;
				float qamNorm;
				int[] qam4 = {-1,1};
				int[] qam16 = {-3,-1,1,3};
				int[] qam64 = {-7,-5,-3,-1,1,3,5,7};

				// 2 + 4 + 16 + 64 = 86 points: the two ±4/3 points come first here, then QPSK,
				// 16QAM and 64QAM in the same row order as Std 1.
				int len = 43*2;
				DeciReference_AS.Resize(len*2);

				qamPtr = 0;
				DeciReference_AS[qamPtr++] = 4.0f / 3.0f;
				DeciReference_AS[qamPtr++] = (float)(0);
				DeciReference_AS[qamPtr++] = -4.0f / 3.0f;
				DeciReference_AS[qamPtr++] = (float)(0);

				qamOrder = 2;
				qamNorm = (float)Math.Sqrt(2);
				for(int i = qamOrder-1; i >= 0; i--)
				{
					for(int j = 0; j < qamOrder; j++)
					{
						DeciReference_AS[qamPtr] = qam4[j] / qamNorm;
						DeciReference_AS[qamPtr+1] = qam4[i] / qamNorm;
						qamPtr += 2;
					}
				}

				qamOrder = 4;
				qamNorm = (float)Math.Sqrt(10);
				for(int i = qamOrder-1; i >= 0; i--)
				{
					for(int j = 0; j < qamOrder; j++)
					{
						DeciReference_AS[qamPtr] = qam16[j] / qamNorm;
						DeciReference_AS[qamPtr+1] = qam16[i] / qamNorm;
						qamPtr += 2;
					}
				}

				qamOrder = 8;
				qamNorm = (float)Math.Sqrt(42);
				for(int i = qamOrder-1; i >= 0; i--)
				{
					for(int j = 0; j < qamOrder; j++)
					{
						DeciReference_AS[qamPtr] = qam64[j] / qamNorm;
						DeciReference_AS[qamPtr+1] = qam64[i] / qamNorm;
						qamPtr += 2;
					}
				}
			}
		}

		/// <summary>
		/// The cast returns the array object currently in the table, not a copy, so the caller
		/// shares that array with the variable table.
		/// </summary>
		private bool [] GetTmmTMCC ()
		{
			return (bool [])(m_Variables["ISDBTmmTMCC"].Value);
		}

		private void CalcScalars()
		{

		}

		private void CalcArrays()
		{

		}
		/// <summary>
		/// Feed in new IQ data from current measurement.
		/// Execute algorithm postprocessing.
		/// </summary>
		protected override void ExecutePostAcqProcess()
		{
			// Copies the newly acquired IQ samples into the raw buffer, records the sample rate
			// and hands both to the engine; each missing prerequisite asserts and returns without
			// processing.
			Trace.WriteLineIf(Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceInfo, "ExecutePostAcqProcess", "ISDBTEvmMac");

			// make sure that we have the data that we need
			if(m_IQAcqHandler == null)
			{
				AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler == null");
				return;
			}
			if(m_IQAcqHandler.DataFloat == null)
			{
				AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler.DataFloat == null");
				return;
			}
			if(m_IQAcqHandler.ActualAcquisitionPoints == 0)
			{
				AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler.ActualAcquisitionPoints == 0");
				return;
			}

			int acquisitionPoints			= m_IQAcqHandler.ActualAcquisitionPoints;
			// Measured rate, e.g. a sample interval of 1/7,500,000 s gives 7,500,000.
			double actualSampleFreq			= 1.0/m_IQAcqHandler.SampleInterval;
			double actualIfBw				= m_IQAcqHandler.ActualIFBw;
			double triggerDelay				= m_IQAcqHandler.TriggerDelay;
			double triggerInterpolator		= m_IQAcqHandler.TriggerInterpolatorTime;

			m_SampleInterval = m_IQAcqHandler.SampleInterval;

			// now convert from float complex to float pointer
			m_iqRawDataVr.Resize(2*acquisitionPoints);
			m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, 2 * acquisitionPoints);
			m_Variables["StatusBits"].Value	= m_IQAcqHandler.StatusBits;

			m_Bebop.Data = m_iqRawDataVr;
			m_Bebop.AcquisitionPoints = acquisitionPoints;
			// dvbSamplingFrequency is a coupled input name, so the measured rate replaces whatever
			// value was set earlier.
			m_Variables["dvbSamplingFrequency"].Value = (float)actualSampleFreq;

			// Skips the engine if AbortTask ran while the acquisition was in progress.
			if( ! m_Aborted )
			{
				ProcessData();
			}
		}

		/// <summary>
		/// Prepares both children for one run. The symbol count is chosen first and the acquisition
		/// time is derived from it. The acquisition handler and then the engine are set up.
		/// </summary>
		protected override void SetupTask()
		{
			Trace.WriteLine("ISDBTEvmMac.SetupTask() called");
			SetPhysicsIOParams();

			if (TMCCState)
			{
				TMCCCounter = 0;
				// Saves the user's symbol count unless it is the 408 left by a finished TMCC run.
				// For example, with a user value of 4 the run saves 4 and forces 408; on the next
				// Setup the flag and 408 keep the saved 4, while a newly set 20 would be saved.
				if (!m_TMCCSymbolsPreset || this.NumDemodSymbols != 408)
					m_NumDemodSymbols = this.NumDemodSymbols;
				m_TMCCSymbolsPreset = false;
				this.NumDemodSymbols = 408;
			}
			else if (AutoDetectFlag)
			{
				// Auto-detect saves the current value without the preset check, so a 408 left by
				// an earlier auto-detect run is saved as is.
				m_NumDemodSymbols = this.NumDemodSymbols;
				this.NumDemodSymbols = 408;
			}

			// Computed after NumDemodSymbols is final, so TMCC and auto-detect runs acquire enough
			// time for 408 symbols.
			this.AcquisitionTime = GetAcquisitionTime();

			SetupParameterForIqAcqHandler();

			// TMCC and auto-detect runs use video decimation 2; ordinary runs use 1.
			if (TMCCState || AutoDetectFlag)
			{
				m_IQAcqHandler.VideoDecimation = 2;
			}
			else
			{
				m_IQAcqHandler.VideoDecimation = 1;
			}

			m_IQAcqHandler.Setup();
			m_Bebop.Setup();

			// Marks the I/O settings as applied once both children are set up.
			m_IoSettings.Dirty = false;
		}


		private void InitializeParams()
		{
			base.SetupParameterForIqAcqHandler();
		}

		/// <summary>
		/// Starts one run under the lock: a live acquisition when DataSource is Inputs, otherwise
		/// processing of CaptureBuffer. It does nothing after an abort.
		/// </summary>
		protected override void ExecuteTask()
		{
			Trace.WriteLine("ISDBTEvmMac.ExecuteTask() called");
			lock (m_lock)
			{
				if (!m_Aborted)
				{
					if (CaptureBufferEnums.DataSourceType.Inputs == DataSource)
					{
						m_IQAcqHandler.Execute();
					}
					else //otherwise is CaptureBuffer
					{
						RunBebopEngineForCaptureBuffer();
					}
				}
			}
		}

		private void ProcessData()
		{
			m_Bebop.ExecuteTask();
		}

		/// <summary>
		/// Feeds CaptureBuffer to the engine instead of a live acquisition. A null buffer returns
		/// without processing and without raising Completed.
		/// </summary>
		private void RunBebopEngineForCaptureBuffer()
		{
			if (CaptureBuffer == null)
			{
				return;
			}
			// The whole buffer is copied, e.g. 20,000 floats become 10,000 samples; the sample
			// interval and dvbSamplingFrequency are not updated on this path.
			m_iqRawDataVr.Resize(CaptureBuffer.Length);
			NativeArray.CopyTo(CaptureBuffer, m_iqRawDataVr.InnerArray(), 0, m_iqRawDataVr.InnerLowerBound, CaptureBuffer.Length);

			// No hardware status exists for stored data, so StatusBits gets the empty table.
			m_Variables["StatusBits"].Value = m_emptyTable;
			m_Variables["IqRawDataVr"].Value = m_iqRawDataVr;

			m_Bebop.Data = m_iqRawDataVr;
			m_Bebop.AcquisitionPoints = CaptureBuffer.Length / 2; //2 numbers for each sample
			if(!m_Aborted)
			{
				ProcessData();
			}
		}

		/// <summary>
		/// Copies four acquisition values from a stored table. Each unboxing cast needs the exact
		/// type (int for the point count, double for the rest), and a missing key gives null, which
		/// throws when unboxed.
		/// </summary>
		public void SaveCaptureResults(Hashtable iqDataTable)
		{
			m_Variables["ActualAcquisitionPoints"].Value	= (int)iqDataTable["ActualAcquisitionPoints"];
			m_Variables["SampleInterval"].Value				= (double)iqDataTable["SampleInterval"];
			m_Variables["ActualAcqTime"].Value				= (double)iqDataTable["ActualAcqTime"];
			m_Variables["ActualIFBW"].Value					= (double)iqDataTable["ActualIFBW"];
		}


		#region ArraySegments

		// If you add any arraysegments you should check in ConstructVariables to add them to variables
		// If you add any arraysegments you should check in OnAllocateArraySegments to allocate their size.

		[Category("ISDBTEvmMac Results")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> IqRawDataV
		{
			get
			{
				return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables["IqRawDataVr"].Value);
			}
		}

		#endregion

		/// <summary>
		/// Returns seconds to capture NumDemodSymbols + 2 symbols including the guard interval.
		/// With defaults (mode 1, 8,000,000 bandwidth, GI 4, 4 symbols): 0.000252 × 0.75 =
		/// 0.000189, and 6 × 1.25 × 0.000189 = 0.0014175 s.
		/// </summary>
		private double GetAcquisitionTime()
		{
			double acquisitionTime;
			if(this.Mode < 0)
			{
				// Negative modes use a fixed factor of 1.25 and 0.001008 per symbol, ignoring
				// bandwidth and GuardInterval; 4 symbols give 6 × 1.25 × 0.001008 = 0.00756 s.
				acquisitionTime = ((this.NumDemodSymbols + 2) * 1.25 * 0.001008);
			}
			else
			{
				double symbolsTimePerMode = 0.0;

				// A mode outside the six listed values leaves the symbol time at 0, so the
				// acquisition time becomes 0.
				switch(this.Mode)
				{
					case 1:
					case 2048:
						symbolsTimePerMode = 0.000252;
						break;
					case 2:
					case 4096:
						symbolsTimePerMode = 0.000504;
						break;
					case 3:
					case 8192:
						symbolsTimePerMode = 0.001008;
						break;
				}

				symbolsTimePerMode = symbolsTimePerMode * 6000000.0 / this.SystemBandwidth;

				acquisitionTime	= ((this.NumDemodSymbols + 2) * (1 +(1.0/this.GuardInterval)) * symbolsTimePerMode) ;
			}

			return acquisitionTime;

		}

		/// <summary>
		/// Maps 4096 to 192 and 8192 to 384; every other mode, including 1, 2 and 3, gives 96.
		/// </summary>
		private int GetSegLen()
		{
			int segLength = 0;
			switch(this.Mode)
			{
				case 2048:
				default:
					segLength = 96; //96@FSubch_066_28_96
					break;

				case 4096: 
					segLength = 192;//192@FSubch_066_14_192
					break;

				case 8192: 
					segLength = 384;// 384@FSubch_066_7_384
					break;
			}
			return segLength;
		}

		/// <summary>
		/// Expands per-layer settings into per-segment modulation codes, converts each code to a
		/// point count in SegRefLen and returns the total plus 2. For example, layers of 1 and 12
		/// segments with codes 1 and 3 give 4 + 12 × 64 = 772, returned as 774.
		/// </summary>
		private int GetSegRefLength(int[] SegRefLen)
		{
			int[] ModPerSeg_AS = new int[SegmentNum];
			int refLen, i;

			// Layer counts are consecutive: the first NumSegPerLayerV[0] segments take layer 0's
			// code, the next [1] take layer 1's, then [2]; segments past the sum keep code 0 and
			// so count as 8 points.
			for (i = 0; i < this.NumSegPerLayerV[0]; i++) {
				ModPerSeg_AS [i] = (int)ModPerLayerV [0];
			}
			for (i = (int)this.NumSegPerLayerV[0]; i < (this.NumSegPerLayerV[0]+this.NumSegPerLayerV[1]); i++) {
				ModPerSeg_AS [i] = (int)ModPerLayerV [1];
			}
			for (i = (int)(this.NumSegPerLayerV[0]+this.NumSegPerLayerV[1]); i < (this.NumSegPerLayerV[0]+this.NumSegPerLayerV[1]+this.NumSegPerLayerV[2]); i++) {
				ModPerSeg_AS [i] = (int)ModPerLayerV [2];
			}
			refLen = 0;

			// SegmentNum 1 and 3 fill that many entries. Any other value fills indices 0 to 12, so
			// it needs arrays of at least 13 elements, and entries past 12 stay 0.
			switch(this.SegmentNum) 
       		{
				default:
            		SegRefLen[12] = GetRefLen(ModPerSeg_AS[12]);
					SegRefLen[11] = GetRefLen(ModPerSeg_AS[11]);
					SegRefLen[10] = GetRefLen(ModPerSeg_AS[10]);
					SegRefLen[9] = GetRefLen(ModPerSeg_AS[9]);
					SegRefLen[8] = GetRefLen(ModPerSeg_AS[8]);
					SegRefLen[7] = GetRefLen(ModPerSeg_AS[7]);
					SegRefLen[6] = GetRefLen(ModPerSeg_AS[6]);
					SegRefLen[5] = GetRefLen(ModPerSeg_AS[5]);
					SegRefLen[4] = GetRefLen(ModPerSeg_AS[4]);
					SegRefLen[3] = GetRefLen(ModPerSeg_AS[3]);
					SegRefLen[2] = GetRefLen(ModPerSeg_AS[2]);
					SegRefLen[1] = GetRefLen(ModPerSeg_AS[1]);
					SegRefLen[0] = GetRefLen(ModPerSeg_AS[0]);
                    break;

				case 3:
					SegRefLen[2] = GetRefLen(ModPerSeg_AS[2]);
					SegRefLen[1] = GetRefLen(ModPerSeg_AS[1]);
					SegRefLen[0] = GetRefLen(ModPerSeg_AS[0]);
					break;

				case 1:
					SegRefLen[0] = GetRefLen(ModPerSeg_AS[0]);
					break;

			}
			for (int numSegment = 0; numSegment < this.SegmentNum; numSegment++)
				refLen += SegRefLen[numSegment];

			return (refLen + 2);
		}

		/// <summary>
		/// Code 0 and any unrecognized code both give 8, so every segment gets one of 8, 4, 16 or
		/// 64 points.
		/// </summary>
		private int GetRefLen(int SegModeType)
		{
			int SegLen = 0;
			switch(SegModeType)
      		{
       			case 0:
				default:
             		SegLen = 8;//the length of dqpsk demodSymbols one sym one subc
 		            break;

         	    case 1:
             		SegLen = 4;//the length of qpsk demodSymbols one sym one subc
                	break;

	            case 2:
    	         	SegLen = 16;//the length of 16qam demodSymbols one sym one subc
        	        break;

            	case 3:
                 	SegLen = 64;//the length of 64qam demodSymbols one sym one subc
                	break;
        	}

			return SegLen;
		}

		/// <summary>
		/// RMS of element-wise differences over [start, start + len), optionally times 100. For
		/// example, differences 0.3 and 0.4 give √(0.25 / 2) ≈ 0.354, or 35.4 with isPercent; len 0
		/// yields NaN.
		/// </summary>
		private double Calc_Rms(Agilent.Common.MemoryManager.ArraySegmentEx<float> array_m, Agilent.Common.MemoryManager.ArraySegmentEx<float> array_r, int start, int len, bool isPercent)
		{
			double sum = 0.0;

			for (int i = start; i < (len + start); i++)
				sum += Math.Pow((double)(array_m[i] - array_r[i]), 2);
			if (isPercent)
				return 100.0*Math.Sqrt(sum / len);
			else
				return Math.Sqrt(sum / len);
		}

		private double Calc_PhaseRms(Agilent.Common.MemoryManager.ArraySegmentEx<float> array_m, Agilent.Common.MemoryManager.ArraySegmentEx<float> array_r, int start, int len)
		{
			double sum = 0.0;
			double point;

			for (int i = start; i < (len + start); i++) {
				point = array_m[i] - array_r[i];
				// Only differences below −180 are wrapped by adding 360, e.g. measured −170
				// against reference 170 gives −340 → 20; differences above +180 are squared
				// unchanged.
				if (point < -180)
					sum += Math.Pow((double)(point + (float)(360.0)), 2);
				else
					sum += Math.Pow((double)(point), 2);
			}
			
			return Math.Sqrt(sum / len);
		}

		/// <summary>
		/// Finds the largest of the first len elements and reports its index offset by posDelta,
		/// e.g. a maximum at index 3 with posDelta 100 gives pos 103. The strict comparison keeps
		/// the first of equal maxima, and len of 1 or less returns array[0].
		/// </summary>
		private double Calc_Pk(Agilent.Common.MemoryManager.ArraySegmentEx<float> array, int len, ref int pos, int posDelta, bool isPercent)
		{
			double peak = array[0];
			pos = posDelta;
			for (int i = 1; i < len; i++) {
				if (array[i] > peak) {
					peak = array[i];
					pos = i + posDelta;
				}
			}
			if (isPercent)
				return (100.0*peak);
			else
				return peak;
		}

		/// <summary>
		/// Maximum over array_val with its position read from the parallel array_pos (truncated to
		/// int); array_pos must be at least as long as array_val, and an empty array_val throws.
		/// </summary>
		private double Calc_Pk(float [] array_val, float [] array_pos, ref int pos)
		{
			double peak = (array_val[0]);
			pos = (int)(array_pos[0]);
			for (int i = 1; i < array_val.Length; i++) {
				if (array_val[i] > peak) {
					peak = (array_val[i]);
					pos = (int)(array_pos[i]);
				}
			}
			
			return peak;
		}

		/// <summary>
		/// Maximum over [start, start + len) without a position; len of 1 or less returns
		/// array[start], optionally times 100.
		/// </summary>
		private double Calc_Pk(Agilent.Common.MemoryManager.ArraySegmentEx<float> array, int start, int len, bool isPercent)
		{
			double peak = array[start];
			for (int i = start+1; i < (len + start); i++) {
				if (array[i] > peak)
					peak = (array[i]);
			}
			if (isPercent)
				return (100.0*peak);
			else
				return peak;
		}

		/// <summary>
		/// Constants equal to variable-table keys, so callers can name those entries without
		/// repeating the literals.
		/// </summary>
		public class NameStrings
		{
			public const string IqRawDataVr = "IqRawDataVr";

			public const string SegRefLen = "SegRefLen";

			public const string TMCCState = "TMCCState";
			public const string TMCCCounter = "TMCCCounter";
			public const string AutoDetectFlag = "AutoDetectFlag";

		}
	}
}
