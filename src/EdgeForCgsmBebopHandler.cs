/*
 * Runs an EDGE/GSM EVM measurement through a Bebop interface, with every setting and result stored
 * as a boxed value in the inherited m_Variables table. Enabling selects the mediator and
 * measurement on the interface. Setup marks a restart, and Execute then runs ExecuteTask on the
 * caller's thread or on an EngineThread, depending on the constructor's mode. ExecuteTask calls
 * Apply, which pushes all parameters, only after a restart or when IsInitNeeded sees a setting
 * that differs from the snapshot UpdateLastlook took at the last Apply. It then runs EvmAnalysis,
 * which sends the samples, runs the measurement and copies the scalar results back.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.ComponentModel;
using System.Threading;

using Agilent.SA.Types;
using Agilent.SA.Utils;
using Agilent.SA.Instrument.Shared;

using Agilent.SA.InstInterfaces;

using Agilent.SA.MAC;
using Agilent.SA.MAC.EdgeEvmCommon;

using Agilent.SA.BackusDsp;


using Bebop;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// Members used here but not declared in this class (m_Variables, m_Enabled, m_aborted,
	/// BebopInterface, OnCompleted) come from BebopHandlerBase. Parameters must be written through
	/// the properties before Execute. Results are read from the output properties after OnCompleted
	/// fires.
	/// </summary>
	public class EdgeForCgsmBebopHandler : BebopHandlerBase
	{
		/// <summary>
		/// Sent as a pair, first through setMediator and then through setMeasurement, by
		/// Initialize() and PrepareResources. This must happen before Apply pushes parameters for
		/// that measurement.
		/// </summary>
		public const string MediatorEdge2    = "EDGE2";
		public const string FacdeEdge2Evm    = "EDGE2_EVM_FL0";

		/// <summary>
		/// The Data and AcquisitionPoints strings match the m_Variables keys that SetInputData
		/// reads to build the input vector.
		/// </summary>
		public class NameStrings
		{
			public const string Parameters              = "Parameters";
			public const string Traces                  = "Traces";						
			public const string Data                    = "Data";
			public const string AcquisitionPoints       = "AcquisitionPoints";												
		}
		
		/// <summary>
		/// Fixed in the constructor. True runs ExecuteTask directly inside Execute; false hands it
		/// to m_thread.
		/// </summary>
		protected bool m_isSyncMode = false;
		/// <summary>
		/// Created only in asynchronous mode, so it stays null in synchronous mode; Dispose sets it
		/// back to null.
		/// </summary>
		protected EngineThread m_thread = null;		
		/// <summary>
		/// Holds the code returned by reportError after the most recent go, including an aborted
		/// one; exposed read-only through Error.
		/// </summary>
		protected int m_error;
		/// <summary>
		/// Every interface call in Apply, SetInputData and EvmAnalysis assigns to this field, so it
		/// holds only the result of the last such call.
		/// </summary>
		protected bool m_noError;
	
		/// <summary>
		/// In this class it is taken only by the Enabled setter, around PrepareResources and
		/// ReleaseResources.
		/// </summary>
		protected object  m_lock			= new object();
		/// <summary>
		/// True at construction and again after each SetupTask, which forces the next ExecuteTask
		/// to run Apply even when IsInitNeeded finds no change. ExecuteTask clears it only at the
		/// end of a full run.
		/// </summary>
		protected bool    m_isRestarted		= true;
		/// <summary>
		/// Snapshot of the parameter values sent by the last Apply, using the same keys as
		/// m_Variables. ConstructVariables seeds it with defaults, UpdateLastlook refreshes it, and
		/// IsInitNeeded compares against it.
		/// </summary>
		protected Hashtable m_parameterDataLastlook = new Hashtable();
		
		/// <summary>
		/// Exchange tables for the Bebop interface, all emptied by ClearBebopInterface. Apply reads
		/// the parameter and hardware tables back from the interface, and EvmAnalysis refills the
		/// output table.
		/// </summary>
		protected Hashtable m_inputData     = new Hashtable();
		/// <summary>
		/// Filled by getParameterData at the start of Apply, then overwritten key by key and
		/// written back with setParameterData.
		/// </summary>
		protected Hashtable m_parameterData = new Hashtable();
		/// <summary>
		/// SetOutputData seeds it with zero placeholders whenever it is empty, and getOutputData
		/// fills it after each measurement.
		/// </summary>
		protected Hashtable m_outputData    = new Hashtable();
		/// <summary>
		/// Read from the interface before and after init in Apply; HwSetupData returns this same
		/// table object.
		/// </summary>
		protected Hashtable m_hwSetupData = new Hashtable();
		
		/// <summary>
		/// One vector is reused for every analysis; SetInputData replaces its Data, Type and Length
		/// on each call.
		/// </summary>
		protected ManagedVector m_inputDataVector = new ManagedVector();
		/// <summary>
		/// Apply sends this under the "tailSymbolV" key. After createTailBitsV, its Data refers to
		/// m_tailBitsFloatV.
		/// </summary>
		private ManagedVector m_tailBitsV = new ManagedVector();
		// Tail symbols of all slot formats: six slots of 3 symbols followed by
		// six slots of 4 symbols, 42 symbols in total. The array is kept to
		// avoid reallocating it every time createTailBitsV is called.
		private float[] m_tailBitsFloatV = new float[42];
		
		/// <summary>
		/// Editable tail-bit strings, one character per bit: '1' sets the bit and any other
		/// character reads as 0. A string is read for symbol count times bits per symbol
		/// characters: 9 for NB 8PSK, 12 for NB 16QAM, 15 for NB 32QAM, 8 for HB QPSK, 16 for HB
		/// 16QAM and 20 for HB 32QAM. Extra characters are ignored, and a shorter string makes
		/// stringToTailBits throw IndexOutOfRangeException.
		/// </summary>
		private string m_tailBitsStr_NB8PSK_1 ="111111111";     // EDGE NB 8PSK Tail Bit
		private string m_tailBitsStr_NB8PSK_2 ="111111111";     // EDGE NB 8PSK Tail Bit
		private string m_tailBitsStr_NB16QAM_1 ="111111111111"; // EDGE NB 16Qam Tail Bit
		private string m_tailBitsStr_NB16QAM_2 ="111111111111"; // EDGE NB 16Qam Tail Bit
		private string m_tailBitsStr_NB32QAM_1 ="111111111111111"; // EDGE NB 32Qam Tail Bit
		private string m_tailBitsStr_NB32QAM_2 ="111111111111111"; // EDGE NB 32Qam Tail Bit
		private string m_tailBitsStr_HBQPSK_1 ="111111111111"; // EDGE HB QPSK  Tail Bit
		private string m_tailBitsStr_HBQPSK_2 ="111111111111"; // EDGE HB QPSK Tail Bit
		private string m_tailBitsStr_HB16QAM_1 ="1111111111111111"; // EDGE HB 16Qam Tail Bit
		private string m_tailBitsStr_HB16QAM_2 ="1111111111111111"; // EDGE HB 16Qam Tail Bit
		private string m_tailBitsStr_HB32QAM_1 ="11111111111111111111"; // EDGE HB 32Qam Tail Bit
		private string m_tailBitsStr_HB32QAM_2 ="11111111111111111111"; // EDGE HB 32Qam Tail Bit
		
		/// <summary>
		/// The tail-bit strings as of the last Apply. IsInitNeeded compares the editable strings
		/// against these copies, and UpdateLastlook overwrites them after each Apply.
		/// </summary>
		private string m_tailBitsStr_NB8PSK_1_lastlook ="111111111";     // EDGE NB 8PSK Tail Bit
		private string m_tailBitsStr_NB8PSK_2_lastlook ="111111111";     // EDGE NB 8PSK Tail Bit
		private string m_tailBitsStr_NB16QAM_1_lastlook ="111111111111"; // EDGE NB 16Qam Tail Bit
		private string m_tailBitsStr_NB16QAM_2_lastlook ="111111111111"; // EDGE NB 16Qam Tail Bit
		private string m_tailBitsStr_NB32QAM_1_lastlook ="111111111111111"; // EDGE NB 32Qam Tail Bit
		private string m_tailBitsStr_NB32QAM_2_lastlook ="111111111111111"; // EDGE NB 32Qam Tail Bit
		private string m_tailBitsStr_HBQPSK_1_lastlook ="111111111111"; // EDGE HB QPSK  Tail Bit
		private string m_tailBitsStr_HBQPSK_2_lastlook ="111111111111"; // EDGE HB QPSK Tail Bit
		private string m_tailBitsStr_HB16QAM_1_lastlook ="1111111111111111"; // EDGE HB 16Qam Tail Bit
		private string m_tailBitsStr_HB16QAM_2_lastlook ="1111111111111111"; // EDGE HB 16Qam Tail Bit
		private string m_tailBitsStr_HB32QAM_1_lastlook ="11111111111111111111"; // EDGE HB 32Qam Tail Bit
		private string m_tailBitsStr_HB32QAM_2_lastlook ="11111111111111111111"; // EDGE HB 32Qam Tail Bit
		
		
		// Constructor for sharing a backus engine
		public EdgeForCgsmBebopHandler(bool isSync, IBebopServer bebopServer) : base(bebopServer)
		{
			// In asynchronous mode the thread gets one event, "Execute", bound to ExecuteTask;
			// that is the only event name this class registers. Execute() signals it, and
			// Execute(string) must produce a name the thread knows.
			m_isSyncMode = isSync;
			if(isSync == false)
			{
				m_thread = new EngineThread(this.ToString());
				m_thread.AddMethod("Execute", new EngineThread.EventDelegate(ExecuteTask));				
			}
		}

		/// <summary>
		/// After this, SetOutputData reseeds the output placeholders on the next analysis because
		/// the table is empty. Apply refills the parameter and hardware tables from the interface,
		/// so clearing loses nothing that Apply needs.
		/// </summary>
		public void ClearBebopInterface()
		{
			m_inputData.Clear();
			m_parameterData.Clear();
			m_outputData.Clear();
			m_hwSetupData.Clear();
		}

		/// <summary>
		/// Null in synchronous mode. Browsable(false) hides it from property-grid style editors.
		/// </summary>
		[Browsable(false)]
		protected EngineThread BebopHandlerThread
		{
			get {return m_thread;}
		}

		/// <summary>
		/// Same as ClearBebopInterface: it empties the exchange tables and leaves m_Variables and
		/// the last-look snapshot unchanged.
		/// </summary>
		public void ResetBebopInterface()
		{
			ClearBebopInterface();
		}


		/// <summary>
		/// Registers every parameter, output and input in m_Variables with its default, then seeds
		/// m_parameterDataLastlook with the parameter defaults. This gives IsInitNeeded a value of
		/// the expected boxed type under each key it unboxes. The one-element arrays are the same
		/// objects in both tables. ResetTracesAndScalarResults restores these defaults and must be
		/// kept in step with them.
		/// </summary>
		protected override void ConstructVariables()
		{		
			double[]   doubleArray  = new double[1];
			float[]    floatArray   = new float[1];
			bool[]     boolArray    = new bool[1];
			
			// Including each parameters as a variable for easy auto reset.

			// parameters
			m_Variables.Add("symbolRate", 270833.335);
			// The literal decides the boxed type: 4 is int, 270833.335 is double and 1.0F is
			// float. Getters and IsInitNeeded unbox with exactly these types, so a default of 4.0
			// here would make the (int) unbox of samplesPerSymbol throw InvalidCastException.
			m_Variables.Add("samplesPerSymbol", 4);
			m_Variables.Add("stateCodeWordBitV",       boolArray);
			m_Variables.Add("multiCarrierTolerantFilterOnFlag", false); 
			m_Variables.Add("useDefaultGrayCodeWords", false);
			m_Variables.Add("samplingFrequency", DefValue.DefaultSamplingRate);		
			m_Variables.Add("ampmCurveFitOrder", 7);
			m_Variables.Add("gatedAnalysisFlag", false);			
			
			
			// parameters new added from RC1_BL2:			
			m_Variables.Add("codeWordLength", 2);
			m_Variables.Add("slotSyncMode", 0);
			m_Variables.Add("spectralInversionFlag", false);
			m_Variables.Add("manualTscIndex", 0);
			m_Variables.Add("useClientCodeWords", false);
			m_Variables.Add("derivedSpecFlag", false);
			
			// NEW parameters:
			m_Variables.Add("syncMode", 0);
			m_Variables.Add("compensatePolarTimeSkew", false);
			m_Variables.Add("manualSlotIndex", 0);
			m_Variables.Add("manualSymbolDelay", 0);
			m_Variables.Add("onePortNAMode", 0);
			m_Variables.Add("tscSyncMode", 2);
			m_Variables.Add("mAryModemPhaseOffset", 0.0);
			m_Variables.Add("amamCurveFitOrder", 7);
			m_Variables.Add("burstThresholdInDB", -30.0);
			m_Variables.Add("leastSignificantBitFirst", false);
			m_Variables.Add("iqVectorRatio", 1.0F);
			m_Variables.Add("compensateDroop", true);
			m_Variables.Add("fastT0ModeFlag", false);
			m_Variables.Add("demodEdgeSlotFlag", true);
			m_Variables.Add("demodGsmNormalSlotFlag", false);
			m_Variables.Add("demodGsmAccessSlotFlag", false);
			m_Variables.Add("demodGsmSyncSlotFlag", false);
			m_Variables.Add("demodEdgeNb16QamSlotFlag", false);
			m_Variables.Add("demodEdgeNb32QamSlotFlag", false);
			m_Variables.Add("demodEdgeHbQpskSlotFlag", false);
			m_Variables.Add("demodEdgeHb16QamSlotFlag", false);
			m_Variables.Add("demodEdgeHb32QamSlotFlag", false);
			m_Variables.Add("demodOscDLSlotFlag", false);
			m_Variables.Add("highSymbolRateModeFlag", false);
			m_Variables.Add("enableEvoFeatures", true);
			m_Variables.Add("calculateAllGsmT0Flag", false);			
			m_Variables.Add("flexibleInputLengthFlag", true);
			m_Variables.Add("tailSymbolV",             floatArray);
			m_Variables.Add("highSymbolRateFilterType", 0);

			m_Variables.Add("calculateAllEcpFlag", false);
			m_Variables.Add("autoModFmt_NonTscSync", false);
			m_Variables.Add("burstFormatForNonTsc", 0);
			
			m_Variables.Add("SelectiveSyncForTscSyncFlag", false);
			m_Variables.Add("SSyncTsc_selectNb8PskSlotFlag", false);
			m_Variables.Add("SSyncTsc_selectNb16QamSlotFlag", false);
			m_Variables.Add("SSyncTsc_selectNb32QamSlotFlag", false);
			m_Variables.Add("SSyncTsc_selectHbQpskSlotFlag", false);
			m_Variables.Add("SSyncTsc_selectHb16QamSlotFlag", false);
			m_Variables.Add("SSyncTsc_selectHb32QamSlotFlag", false);
			m_Variables.Add("SSyncTsc_selectNbGmskSlotFlag", false);
			m_Variables.Add("SSyncTsc_selectAccessGmskSlotFlag", false);
			m_Variables.Add("SSyncTsc_selectSyncGmskSlotFlag", false);                         
			m_Variables.Add("SSyncTsc_selectNbOscDLSlotFlag", false);                         
			                                 
			m_Variables.Add("SelectiveSyncForNonTscSyncFlag", false);
			m_Variables.Add("SSyncNonTsc_selectNsrGmskFlag", false);
			m_Variables.Add("SSyncNonTsc_selectNsr8PskFlag", false);
			m_Variables.Add("SSyncNonTsc_selectNsr16QamFlag", false);
			m_Variables.Add("SSyncNonTsc_selectNsr32QamFlag", false);
			m_Variables.Add("SSyncNonTsc_selectNsrOscDlFlag", false);                                        
			m_Variables.Add("SSyncNonTsc_selectHsrQpskFlag", false);
			m_Variables.Add("SSyncNonTsc_selectHsr16QamFlag", false);
			m_Variables.Add("SSyncNonTsc_selectHsr32QamFlag", false);
			
			m_Variables.Add("freqEstMethodInTscSyncBlock", 0);


			// Outputs
			m_Variables.Add("ampmTimeSkewInSymbols",     (float)     0);
			// Output placeholders that EvmAnalysis overwrites. TSC and symbolPeakEVMIndex are int,
			// GSMT0 and ampmTimeSkewInSymbols are float, and the rest are double, matching the
			// unboxing casts used when results are copied.
			m_Variables.Add("TSC", 0);
			m_Variables.Add("symbolRmsPhaseError", (double)  0);
			m_Variables.Add("symbolDroopRate", (double)  0);
			m_Variables.Add("symbolPeakMagnitudeError", (double)  0);
			m_Variables.Add("GSMT0", (float)  0);
			m_Variables.Add("symbolIQOffset", (double)  0);
			m_Variables.Add("symbolPeakEVM", (double)  0);
			m_Variables.Add("symbolPeakPhaseError", (double)  0);
			m_Variables.Add("ninetyFifthPercentileEVM", (double)  0);
			m_Variables.Add("symbolRmsEVM", (double)  0);
			m_Variables.Add("symbolRmsMagnitudeError", (double)  0);
			m_Variables.Add("symbolRmsFrequencyError", (double)  0);
			m_Variables.Add("symbolPeakEVMIndex", 0);
			
			
			// Placeholder input until a caller assigns Data; SetInputData sends whatever array is
			// stored under "Data".
			float[]    dataFloatV   = new float[1];

			// Data
			m_Variables.Add("Data",      dataFloatV);
			// Counts complex samples; SetInputData doubles it to get the float length of Data.
			m_Variables.Add("AcquisitionPoints", 0);
			


			// Same defaults as above, so a first ExecuteTask with untouched settings finds no
			// difference here; it still runs Apply because m_isRestarted starts true.
			m_parameterDataLastlook.Add("symbolRate", 270833.335);
			m_parameterDataLastlook.Add("samplesPerSymbol", 4);
			m_parameterDataLastlook.Add("stateCodeWordBitV",       boolArray);
			m_parameterDataLastlook.Add("multiCarrierTolerantFilterOnFlag", false); 
			m_parameterDataLastlook.Add("useDefaultGrayCodeWords", false);
			m_parameterDataLastlook.Add("samplingFrequency", DefValue.DefaultSamplingRate);		
			m_parameterDataLastlook.Add("ampmCurveFitOrder", 7);
			m_parameterDataLastlook.Add("gatedAnalysisFlag", false);			
			
			// parameters new added from RC1_BL2:			
			m_parameterDataLastlook.Add("codeWordLength", 2);
			m_parameterDataLastlook.Add("slotSyncMode", 0);
			m_parameterDataLastlook.Add("spectralInversionFlag", false);
			m_parameterDataLastlook.Add("manualTscIndex", 0);
			m_parameterDataLastlook.Add("useClientCodeWords", false);
			m_parameterDataLastlook.Add("derivedSpecFlag", false);
			
			// NEW parameters:
			m_parameterDataLastlook.Add("syncMode", 0);
			m_parameterDataLastlook.Add("compensatePolarTimeSkew", false);
			m_parameterDataLastlook.Add("manualSlotIndex", 0);
			m_parameterDataLastlook.Add("manualSymbolDelay", 0);
			m_parameterDataLastlook.Add("onePortNAMode", 0);
			m_parameterDataLastlook.Add("tscSyncMode", 2);
			m_parameterDataLastlook.Add("mAryModemPhaseOffset", 0.0);
			m_parameterDataLastlook.Add("amamCurveFitOrder", 7);
			m_parameterDataLastlook.Add("burstThresholdInDB", -30.0);
			m_parameterDataLastlook.Add("leastSignificantBitFirst", false);
			m_parameterDataLastlook.Add("iqVectorRatio", 1.0F);
			m_parameterDataLastlook.Add("compensateDroop", true);
			m_parameterDataLastlook.Add("fastT0ModeFlag", false);
			m_parameterDataLastlook.Add("demodEdgeSlotFlag", true);
			m_parameterDataLastlook.Add("demodGsmNormalSlotFlag", false);
			m_parameterDataLastlook.Add("demodGsmAccessSlotFlag", false);
			m_parameterDataLastlook.Add("demodGsmSyncSlotFlag", false);
			m_parameterDataLastlook.Add("demodEdgeNb16QamSlotFlag", false);
			m_parameterDataLastlook.Add("demodEdgeNb32QamSlotFlag", false);
			m_parameterDataLastlook.Add("demodEdgeHbQpskSlotFlag", false);
			m_parameterDataLastlook.Add("demodEdgeHb16QamSlotFlag", false);
			m_parameterDataLastlook.Add("demodEdgeHb32QamSlotFlag", false);
			m_parameterDataLastlook.Add("demodOscDLSlotFlag", false);
			m_parameterDataLastlook.Add("highSymbolRateModeFlag", false);
			m_parameterDataLastlook.Add("enableEvoFeatures", true);
			m_parameterDataLastlook.Add("calculateAllGsmT0Flag", false);			
			m_parameterDataLastlook.Add("flexibleInputLengthFlag", false);
			m_parameterDataLastlook.Add("tailSymbolV",             floatArray);
			m_parameterDataLastlook.Add("highSymbolRateFilterType", 0);

			m_parameterDataLastlook.Add("calculateAllEcpFlag", false);
			m_parameterDataLastlook.Add("autoModFmt_NonTscSync", false);
			m_parameterDataLastlook.Add("burstFormatForNonTsc", 0);
			
			m_parameterDataLastlook.Add("SelectiveSyncForTscSyncFlag", false);
			m_parameterDataLastlook.Add("SSyncTsc_selectNb8PskSlotFlag", false);
			m_parameterDataLastlook.Add("SSyncTsc_selectNb16QamSlotFlag", false);
			m_parameterDataLastlook.Add("SSyncTsc_selectNb32QamSlotFlag", false);
			m_parameterDataLastlook.Add("SSyncTsc_selectHbQpskSlotFlag", false);
			m_parameterDataLastlook.Add("SSyncTsc_selectHb16QamSlotFlag", false);
			m_parameterDataLastlook.Add("SSyncTsc_selectHb32QamSlotFlag", false);
			m_parameterDataLastlook.Add("SSyncTsc_selectNbGmskSlotFlag", false);
			m_parameterDataLastlook.Add("SSyncTsc_selectAccessGmskSlotFlag", false);
			m_parameterDataLastlook.Add("SSyncTsc_selectSyncGmskSlotFlag", false);                         
			m_parameterDataLastlook.Add("SSyncTsc_selectNbOscDLSlotFlag", false);                         
			                                 
			m_parameterDataLastlook.Add("SelectiveSyncForNonTscSyncFlag", false);
			m_parameterDataLastlook.Add("SSyncNonTsc_selectNsrGmskFlag", false);
			m_parameterDataLastlook.Add("SSyncNonTsc_selectNsr8PskFlag", false);
			m_parameterDataLastlook.Add("SSyncNonTsc_selectNsr16QamFlag", false);
			m_parameterDataLastlook.Add("SSyncNonTsc_selectNsr32QamFlag", false);
			m_parameterDataLastlook.Add("SSyncNonTsc_selectNsrOscDlFlag", false);                                        
			m_parameterDataLastlook.Add("SSyncNonTsc_selectHsrQpskFlag", false);
			m_parameterDataLastlook.Add("SSyncNonTsc_selectHsr16QamFlag", false);
			m_parameterDataLastlook.Add("SSyncNonTsc_selectHsr32QamFlag", false);
			
			m_parameterDataLastlook.Add("freqEstMethodInTscSyncBlock", 0);
		}

		/// <summary>
		/// The base setter runs first. Then, under m_lock, enabling selects the mediator and
		/// measurement, while disabling empties the exchange tables and restores every default in
		/// m_Variables. m_Enabled is assigned after that work and is what Setup and Execute check.
		/// </summary>
		public override bool Enabled
		{
			get { return m_Enabled;}
			set {
				base.Enabled = value;
				lock (m_lock)
				{
					if(value == true)
					{
						PrepareResources();
					}
					else
					{
						ReleaseResources();
					}
				}
				m_Enabled = value;
			}
		}

		/// <summary>
		/// EvmAnalysis checks m_aborted after go returns and skips reading outputs when it is set.
		/// Setting it before abortMeas guarantees an interrupted run sees it. In asynchronous mode
		/// the engine thread is aborted too; abortMeas is skipped when no interface is attached.
		/// </summary>
		protected override void AbortTask()
		{
			m_aborted = true; // Set this before calling abortMeas
			if(m_isSyncMode == false)
			{
				m_thread.SafeAbort();
			}
			if(this.BebopInterface != null)
			{
				BebopInterface.abortMeas(); 
			}
		}

		/// <summary>
		/// Only writes a trace line; it does not touch the Bebop interface or any table.
		/// </summary>
		public override void Initialize(IMac obj)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "EdgeEvmBebopHandler");
		}

		/// <summary>
		/// Does nothing when no interface is attached. Otherwise it does the same work as
		/// PrepareResources: it empties the tables, then selects the mediator and measurement.
		/// </summary>
		public virtual void Initialize()
		{
			if(this.BebopInterface != null)
			{ 
				ClearBebopInterface();
				BebopInterface.setMediator(EdgeForCgsmBebopHandler.MediatorEdge2);
				BebopInterface.setMeasurement(EdgeForCgsmBebopHandler.FacdeEdge2Evm);
			}
		}
		/// <summary>
		/// Restoring defaults here discards the last results as well as every setting, so callers
		/// must re-enter parameters after disabling and enabling again.
		/// </summary>
		public override void ReleaseResources()
		{
			ClearBebopInterface();
			ResetTracesAndScalarResults();
		}

		/// <summary>
		/// Expects BebopInterface to be set, unlike Initialize(), which checks for null first.
		/// </summary>
		public override void PrepareResources()
		{
			// Reset bebopInterface data containers
			ClearBebopInterface();

			BebopInterface.setMediator(EdgeForCgsmBebopHandler.MediatorEdge2);
			BebopInterface.setMeasurement(EdgeForCgsmBebopHandler.FacdeEdge2Evm);
		}
		/// <summary>
		/// Does nothing while disabled. SetupTask sets m_isRestarted, so the following Execute
		/// re-sends all parameters. m_aborted is cleared after SetupTask as well as inside it.
		/// </summary>
		public override void Setup()
		{
			if(!m_Enabled) return;
			SetupTask();
			m_aborted = false;

		}
		/// <summary>
		/// Does nothing while disabled. In asynchronous mode it only signals the thread and returns
		/// before the measurement finishes, so completion is reported through OnCompleted.
		/// </summary>
		public override void Execute()
		{
			if(!m_Enabled) return;
			// m_thread is created only in asynchronous mode, so synchronous mode runs the task
			// directly on the calling thread.
			if(m_isSyncMode)
			{
				ExecuteTask();
				return;
			}
			m_thread.SignalEvent("Execute");
		}

		/// <summary>
		/// The event name is "Execute" followed by command. For example, an empty command signals
		/// "Execute", the one event the constructor registers. It uses m_thread, so it applies to
		/// asynchronous mode.
		/// </summary>
		public void Execute(string command)
		{
			if(!m_Enabled) return;
			string tempString = "Execute" + command;
			m_thread.SignalEvent(tempString);
		}

	
		/// <summary>
		/// Restores each parameter and output to its ConstructVariables default and gives the array
		/// entries fresh one-element arrays. AcquisitionPoints is not reset. The last-look snapshot
		/// is also left alone, so if these defaults differ from the last applied values,
		/// IsInitNeeded reports the difference on the next ExecuteTask.
		/// </summary>
		protected void ResetTracesAndScalarResults()
		{
			// The following variables don't apply to all measurements
			// and as a result, these parameters are stale if a
			// measurement was performed that did not use one (or more) 
			// of the following parameters (i.e. measType or e12640CalType)
			// so reset these to default values again.  Other variables
			// should also be reset to their default values.
			double[] doubleArray = new double[1];
			float[]    floatArray   = new float[1];
			bool[]     boolArray    = new bool[1];
			
			// parameters
			m_Variables["symbolRate"].Value        	   = 270833.335;
			m_Variables["samplesPerSymbol"].Value      = 4;
			m_Variables["stateCodeWordBitV"].Value     = boolArray;
			m_Variables["multiCarrierTolerantFilterOnFlag"].Value = false;
			m_Variables["useDefaultGrayCodeWords"].Value   = false;
			m_Variables["samplingFrequency"].Value     = DefValue.DefaultSamplingRate;
			m_Variables["ampmCurveFitOrder"].Value     = 7;
			m_Variables["gatedAnalysisFlag"].Value		= false;		
			

			// parameters new added from RC1_BL2:			
			m_Variables["codeWordLength"].Value			= 2;
			m_Variables["slotSyncMode"].Value			= 0;
			m_Variables["spectralInversionFlag"].Value		= false;
			m_Variables["manualTscIndex"].Value			= 0;
			m_Variables["useClientCodeWords"].Value			= false;
			m_Variables["derivedSpecFlag"].Value = false;
			
			// NEW parameters:
			m_Variables["syncMode"].Value			= 0;
			m_Variables["compensatePolarTimeSkew"].Value = false;
			m_Variables["manualSlotIndex"].Value			= 0;
			m_Variables["manualSymbolDelay"].Value			= 0;
			
			m_Variables["onePortNAMode"].Value = 0;		
			m_Variables["tscSyncMode"].Value			= 2;
			m_Variables["mAryModemPhaseOffset"].Value = 0.0;
			m_Variables["amamCurveFitOrder"].Value			= 7;
			m_Variables["burstThresholdInDB"].Value		= -30.0;
			m_Variables["leastSignificantBitFirst"].Value		= false;
			m_Variables["iqVectorRatio"].Value = 1.0F;
			m_Variables["compensateDroop"].Value = true;
			m_Variables["fastT0ModeFlag"].Value = false;
			m_Variables["demodEdgeSlotFlag"].Value = true;
			m_Variables["demodGsmNormalSlotFlag"].Value = false;
			m_Variables["demodGsmAccessSlotFlag"].Value = false;
			m_Variables["demodGsmSyncSlotFlag"].Value = false;
			m_Variables["demodEdgeNb16QamSlotFlag"].Value = false;
			m_Variables["demodEdgeNb32QamSlotFlag"].Value = false;
			m_Variables["demodEdgeHbQpskSlotFlag"].Value = false;
			m_Variables["demodEdgeHb16QamSlotFlag"].Value = false;
			m_Variables["demodEdgeHb32QamSlotFlag"].Value = false; 
			m_Variables["demodOscDLSlotFlag"].Value = false;
			m_Variables["highSymbolRateModeFlag"].Value = false;
			m_Variables["enableEvoFeatures"].Value = true;
			m_Variables["calculateAllGsmT0Flag"].Value = false;		
			m_Variables["flexibleInputLengthFlag"].Value = true;
			m_Variables["tailSymbolV"].Value             =   floatArray;
			m_Variables["highSymbolRateFilterType"].Value = 0;
			m_Variables["calculateAllEcpFlag"].Value = false;
			m_Variables["autoModFmt_NonTscSync"].Value = false;
			m_Variables["burstFormatForNonTsc"].Value = 0;
			
			m_Variables["SelectiveSyncForTscSyncFlag"].Value = false;
			m_Variables["SSyncTsc_selectNb8PskSlotFlag"].Value = false;
			m_Variables["SSyncTsc_selectNb16QamSlotFlag"].Value = false;
			m_Variables["SSyncTsc_selectNb32QamSlotFlag"].Value = false;
			m_Variables["SSyncTsc_selectHbQpskSlotFlag"].Value = false;
			m_Variables["SSyncTsc_selectHb16QamSlotFlag"].Value = false;
			m_Variables["SSyncTsc_selectHb32QamSlotFlag"].Value = false;
			m_Variables["SSyncTsc_selectNbGmskSlotFlag"].Value = false;
			m_Variables["SSyncTsc_selectAccessGmskSlotFlag"].Value = false;
			m_Variables["SSyncTsc_selectSyncGmskSlotFlag"].Value = false;                         
			m_Variables["SSyncTsc_selectNbOscDLSlotFlag"].Value = false;                         
			                                 
			m_Variables["SelectiveSyncForNonTscSyncFlag"].Value = false;
			m_Variables["SSyncNonTsc_selectNsrGmskFlag"].Value = false;
			m_Variables["SSyncNonTsc_selectNsr8PskFlag"].Value = false;
			m_Variables["SSyncNonTsc_selectNsr16QamFlag"].Value = false;
			m_Variables["SSyncNonTsc_selectNsr32QamFlag"].Value = false;
			m_Variables["SSyncNonTsc_selectNsrOscDlFlag"].Value = false;                                        
			m_Variables["SSyncNonTsc_selectHsrQpskFlag"].Value = false;
			m_Variables["SSyncNonTsc_selectHsr16QamFlag"].Value = false;
			m_Variables["SSyncNonTsc_selectHsr32QamFlag"].Value = false;
			
			m_Variables["freqEstMethodInTscSyncBlock"].Value = 0;
			
			
			// Outputs
			m_Variables["ampmTimeSkewInSymbols"].Value = (float)  0;
			m_Variables["TSC"].Value = 0;
			m_Variables["symbolRmsPhaseError"].Value = (double)  0;
			m_Variables["symbolDroopRate"].Value = (double)  0;
			m_Variables["symbolPeakMagnitudeError"].Value = (double)  0;
			m_Variables["GSMT0"].Value = (float)  0;
			m_Variables["symbolIQOffset"].Value = (double)  0;
			m_Variables["symbolPeakEVM"].Value = (double)  0;
			m_Variables["symbolPeakPhaseError"].Value = (double)  0;
			m_Variables["ninetyFifthPercentileEVM"].Value = (double)  0;
			m_Variables["symbolRmsEVM"].Value = (double)  0;
			m_Variables["symbolRmsMagnitudeError"].Value = (double)  0;
			m_Variables["symbolRmsFrequencyError"].Value = (double)  0;
			m_Variables["symbolPeakEVMIndex"].Value = 0;			

			// Data
			m_Variables["Data"].Value 				 = floatArray;
		}


		/// <summary>
		/// Reads the interface's current parameter and hardware tables and replaces the parameter
		/// entries from m_Variables. It adds the tail symbol vector, writes the table back and
		/// calls init, then re-reads the hardware setup. Keys not assigned here keep whatever
		/// getParameterData returned. ExecuteTask calls it, and then takes a last-look snapshot.
		/// </summary>
		public void Apply() // Call this after initialize
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Apply", "EdgeEvmBebopHandler");

			// For each setting we have 3 steps:
			// 1. Get the container for the data and set the settings
			m_noError = BebopInterface.getHWSetupData(m_hwSetupData, true);
			// Fills m_parameterData from the interface, so setParameterData later receives the
			// interface's full key set with only the entries below changed.
			m_noError = BebopInterface.getParameterData(m_parameterData, true);

			// 3. Set parameter data
			m_parameterData["symbolRate"] 						= m_Variables["symbolRate"].Value;					
			m_parameterData["samplesPerSymbol"]               	= m_Variables["samplesPerSymbol"].Value;			
			m_parameterData["useDefaultGrayCodeWords"]			= m_Variables["useDefaultGrayCodeWords"].Value;
			m_parameterData["samplingFrequency"]              	= m_Variables["samplingFrequency"].Value;
			m_parameterData["gatedAnalysisFlag"] = m_Variables["gatedAnalysisFlag"].Value;
			
			
			// parameters new added from RC1_BL2:	
			m_parameterData["codeWordLength"] = m_Variables["codeWordLength"].Value;
			m_parameterData["slotSyncMode"] = m_Variables["slotSyncMode"].Value;
			m_parameterData["spectralInversionFlag"] = m_Variables["spectralInversionFlag"].Value;
			m_parameterData["manualTscIndex"] = m_Variables["manualTscIndex"].Value;
			m_parameterData["useClientCodeWords"] = m_Variables["useClientCodeWords"].Value;
			m_parameterData["derivedSpecFlag"] = m_Variables["derivedSpecFlag"].Value;
			
			// NEW parameters:
			m_parameterData["syncMode"]				= m_Variables["syncMode"].Value;
			m_parameterData["compensatePolarTimeSkew"] = m_Variables["compensatePolarTimeSkew"].Value;
			m_parameterData["manualSlotIndex"]	   = m_Variables["manualSlotIndex"].Value;
			m_parameterData["manualSymbolDelay"]   = m_Variables["manualSymbolDelay"].Value;			
			m_parameterData["tscSyncMode"]			   = m_Variables["tscSyncMode"].Value;	
            m_parameterData["mAryModemPhaseOffset"]  = m_Variables["mAryModemPhaseOffset"].Value;
            
			m_parameterData["burstThresholdInDB"]	   = m_Variables["burstThresholdInDB"].Value;	
			m_parameterData["leastSignificantBitFirst"]		   = m_Variables["leastSignificantBitFirst"].Value;
			m_parameterData["iqVectorRatio"]	   = m_Variables["iqVectorRatio"].Value;
			m_parameterData["compensateDroop"]		   = m_Variables["compensateDroop"].Value;		
			m_parameterData["fastT0ModeFlag"]		   = m_Variables["fastT0ModeFlag"].Value;					

			m_parameterData["demodEdgeSlotFlag"]		   = m_Variables["demodEdgeSlotFlag"].Value;					
			m_parameterData["calculateAllGsmT0Flag"]		   = m_Variables["calculateAllGsmT0Flag"].Value;
			m_parameterData["flexibleInputLengthFlag"]		   = m_Variables["flexibleInputLengthFlag"].Value;
			m_parameterData["multiCarrierTolerantFilterOnFlag"] = m_Variables["multiCarrierTolerantFilterOnFlag"].Value;
			m_parameterData["freqEstMethodInTscSyncBlock"] = m_Variables["freqEstMethodInTscSyncBlock"].Value;
			
			m_parameterData["highSymbolRateFilterType"] = m_Variables["highSymbolRateFilterType"].Value;
			m_parameterData["calculateAllEcpFlag"] = m_Variables["calculateAllEcpFlag"].Value;
			m_parameterData["autoModFmt_NonTscSync"] = m_Variables["autoModFmt_NonTscSync"].Value;
			m_parameterData["burstFormatForNonTsc"] = m_Variables["burstFormatForNonTsc"].Value;
			
			m_parameterData["onePortNAMode"] = m_Variables["onePortNAMode"].Value;
			
			//Added more CurveFit settings
			m_parameterData["ampmCurveFitOrder"] = m_Variables["ampmCurveFitOrder"].Value;
			m_parameterData["amamCurveFitOrder"] = m_Variables["amamCurveFitOrder"].Value;
			
			// Added demod individual slotFlags
			m_parameterData["demodGsmNormalSlotFlag"] = m_Variables["demodGsmNormalSlotFlag"].Value;
			m_parameterData["demodGsmAccessSlotFlag"] = m_Variables["demodGsmAccessSlotFlag"].Value;
			m_parameterData["demodGsmSyncSlotFlag"] = m_Variables["demodGsmSyncSlotFlag"].Value;
			m_parameterData["demodEdgeNb16QamSlotFlag"] = m_Variables["demodEdgeNb16QamSlotFlag"].Value;
			m_parameterData["demodEdgeNb32QamSlotFlag"] = m_Variables["demodEdgeNb32QamSlotFlag"].Value;
			m_parameterData["demodEdgeHbQpskSlotFlag"] = m_Variables["demodEdgeHbQpskSlotFlag"].Value;
			m_parameterData["demodEdgeHb16QamSlotFlag"] = m_Variables["demodEdgeHb16QamSlotFlag"].Value;
			m_parameterData["demodEdgeHb32QamSlotFlag"] = m_Variables["demodEdgeHb32QamSlotFlag"].Value;
			m_parameterData["demodOscDLSlotFlag"] = m_Variables["demodOscDLSlotFlag"].Value;
			m_parameterData["highSymbolRateModeFlag"]		   = m_Variables["highSymbolRateModeFlag"].Value;
			m_parameterData["enableEvoFeatures"] = m_Variables["enableEvoFeatures"].Value;
			
			m_parameterData["SelectiveSyncForTscSyncFlag"] = m_Variables["SelectiveSyncForTscSyncFlag"].Value;
			m_parameterData["SSyncTsc_selectNb8PskSlotFlag"]  = m_Variables["SSyncTsc_selectNb8PskSlotFlag"].Value;
			m_parameterData["SSyncTsc_selectNb16QamSlotFlag"]  = m_Variables["SSyncTsc_selectNb16QamSlotFlag"].Value;
			m_parameterData["SSyncTsc_selectNb32QamSlotFlag"]  = m_Variables["SSyncTsc_selectNb32QamSlotFlag"].Value;
			m_parameterData["SSyncTsc_selectHbQpskSlotFlag"]   = m_Variables["SSyncTsc_selectHbQpskSlotFlag"].Value;
			m_parameterData["SSyncTsc_selectHb16QamSlotFlag"]  = m_Variables["SSyncTsc_selectHb16QamSlotFlag"].Value;
			m_parameterData["SSyncTsc_selectHb32QamSlotFlag"]  = m_Variables["SSyncTsc_selectHb32QamSlotFlag"].Value;
			m_parameterData["SSyncTsc_selectNbGmskSlotFlag"]   = m_Variables["SSyncTsc_selectNbGmskSlotFlag"].Value;
			m_parameterData["SSyncTsc_selectAccessGmskSlotFlag"]   = m_Variables["SSyncTsc_selectAccessGmskSlotFlag"].Value;
			m_parameterData["SSyncTsc_selectSyncGmskSlotFlag"]     = m_Variables["SSyncTsc_selectSyncGmskSlotFlag"].Value;                         
			m_parameterData["SSyncTsc_selectNbOscDLSlotFlag"]     = m_Variables["SSyncTsc_selectNbOscDLSlotFlag"].Value;                         
			                                 
			m_parameterData["SelectiveSyncForNonTscSyncFlag"] = m_Variables["SelectiveSyncForNonTscSyncFlag"].Value;
			m_parameterData["SSyncNonTsc_selectNsrGmskFlag"]  = m_Variables["SSyncNonTsc_selectNsrGmskFlag"].Value;
			m_parameterData["SSyncNonTsc_selectNsr8PskFlag"]  = m_Variables["SSyncNonTsc_selectNsr8PskFlag"].Value;
			m_parameterData["SSyncNonTsc_selectNsr16QamFlag"]  = m_Variables["SSyncNonTsc_selectNsr16QamFlag"].Value;
			m_parameterData["SSyncNonTsc_selectNsr32QamFlag"]  = m_Variables["SSyncNonTsc_selectNsr32QamFlag"].Value;
			m_parameterData["SSyncNonTsc_selectNsrOscDlFlag"]  = m_Variables["SSyncNonTsc_selectNsrOscDlFlag"].Value;                                        
			m_parameterData["SSyncNonTsc_selectHsrQpskFlag"]   = m_Variables["SSyncNonTsc_selectHsrQpskFlag"].Value;
			m_parameterData["SSyncNonTsc_selectHsr16QamFlag"]  = m_Variables["SSyncNonTsc_selectHsr16QamFlag"].Value;
			m_parameterData["SSyncNonTsc_selectHsr32QamFlag"]  = m_Variables["SSyncNonTsc_selectHsr32QamFlag"].Value;                      				
            
            // Rebuilds the symbol vector from the current tail-bit strings just before it is
            // stored, so edits made through the TailBits properties are sent with this Apply.
            createTailBitsV();
			m_parameterData["tailSymbolV"]        					    = m_tailBitsV;
			
			// 4. Set Back to the Bebop
			m_noError = BebopInterface.setParameterData(m_parameterData);

			m_noError = BebopInterface.init();
			m_noError = BebopInterface.getHWSetupData(m_hwSetupData, true);			
		}

		/// <summary>
		/// The thread is disposed only on the disposing path, but the reference is cleared in both
		/// cases before the base class disposes its own resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Thread should be set to NULL at stop, but just to make sure here we need to Null check again
			if(disposing && m_thread != null)
			{
				m_thread.Dispose();
			}
			m_thread = null;

			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Runs one measurement: it applies parameters if needed, analyses, signals completion and
		/// clears the restart flag. For example, after Setup and a later Execute with no changes in
		/// between, only the first Execute calls Apply.
		/// </summary>
		public void ExecuteTask()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "EdgeEvmBebopHandler");

			// Note: m_isRestarted is set to true in SetupTask as a variable auto reset parameter
			if(m_isRestarted || IsInitNeeded())
			{
				// 1. Interacting with data in Apply must be done in the Execute thread only
				Apply();
				// Taken right after Apply, so the snapshot matches what was just sent and the next
				// IsInitNeeded compares against it.
				UpdateLastlook();
			}

			// 2. Measurements will be executed in the SYNC Measurement thread only
			EvmAnalysis(); // Do NOT call thread.execute here since it is already in the Measurement thread

			// 3. Result Gathering in this case simply reading the Out variables
			//    can be done in either thread. 
			this.OnCompleted();

			// Reached only when the steps above do not throw. If they throw, m_isRestarted stays
			// set and the next ExecuteTask applies again.
			m_isRestarted = false;

			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "EdgeEvmBebopHandler");
		}


		/// <summary>
		/// Sends the samples as a complex vector named "variableSampledV". The Data array holds
		/// interleaved real and imaginary floats. For example, 1250 acquisition points give a
		/// Length of 2500. AcquisitionPoints must be stored as a boxed int for the cast to succeed.
		/// </summary>
		public virtual void SetInputData()
		{
			m_inputDataVector.Data             = m_Variables["Data"].Value;
			m_inputDataVector.Type             = "Complex";
			int acquisitionPoints              = (int)m_Variables["AcquisitionPoints"].Value;
			m_inputDataVector.Length           = acquisitionPoints*2; // re-im pair array
			Object inputVector                 = m_inputDataVector;
			m_noError = BebopInterface.setInputData("variableSampledV", inputVector);
		}
		
		/// <summary>
		/// Adds zero placeholders only when the table is empty, which happens on the first analysis
		/// and after each ClearBebopInterface. Later runs reuse the table that getOutputData filled
		/// last time.
		/// </summary>
		private void SetOutputData(Hashtable outputData)
		{
			if(outputData.Count == 0)
			{
				outputData.Add("ninetyFifthPercentileEVM", (double)0); // dB
				outputData.Add("symbolRmsEVM", (double)0); // dB
				outputData.Add("symbolRmsMagnitudeError", (double)0); // dB
				outputData.Add("symbolRmsPhaseError", (double)0); // deg
				outputData.Add("symbolRmsFrequencyError", (double)0); // Hz
				outputData.Add("symbolPeakEVM", (double)0); // dB
				outputData.Add("symbolPeakEVMIndex", 0);
				outputData.Add("symbolPeakMagnitudeError", (double)0); // dB
				outputData.Add("symbolPeakPhaseError", (double)0); // deg			
				outputData.Add("symbolIQOffset", (double)0); // dB for EDGE, pct for WCDMA
				outputData.Add("symbolDroopRate", (double)0); // dB
				outputData.Add("GSMT0", (float)0); // microsec
				outputData.Add("ampmTimeSkewInSymbols", (float)0);
				outputData.Add("TSC", 0);				
				
			}
		}

		/// <summary>
		/// Sends the input, runs the measurement and records its error code. It then copies either
		/// GSMT0 alone or every scalar result into m_Variables. Results are not read when an abort
		/// arrived during go.
		/// </summary>
		public void EvmAnalysis()
        {
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "EvmAnalysis Begin", "EdgeEvmBebopHandler");
			SetInputData();        // input ManagedVector are reused it must be inside
			SetOutputData(m_outputData);			

			BebopInterface.go();
			// Recorded before the abort check, so Error reflects an aborted run too.
			m_error = BebopInterface.reportError();
			
			//Device is in Hard Interrupt, reTrigger measurement. 
			//This is done immediately after return.
			if(m_aborted)
			{
				return;
			}
			// The second argument differs from the true passed by the getParameterData and
			// getHWSetupData calls in Apply.
			m_noError = BebopInterface.getOutputData(m_outputData,false);

			// In fast T0 mode only GSMT0 is copied. The other outputs keep the values from the
			// last full run, or their defaults after a reset.
			if(FastT0ModeFlag==true) // User just wants t0 value to synchronize multiple SA's
			{
				try
				{
					// Unboxing to float succeeds only if the table holds a boxed float. A boxed
					// double throws InvalidCastException, and a missing key yields null and throws
					// NullReferenceException. Either one is caught and reported through
					// DebugAssert instead of propagating.
					m_Variables["GSMT0"].Value = (float)m_outputData["GSMT0"];
				}
				catch(Exception someError)
				{
					AssertUtil.DebugAssert("EvmAnalysis", false, "An Exception is caught in EvmAnalysis", someError.ToString(), null);
				}

			}
			else
			{
				try
				{
					// Assignments run in order, so a failing cast stops the rest. Outputs above
					// the failing one are already updated, while those below keep their previous
					// values.
					m_Variables["TSC"].Value = (int)m_outputData["TSC"];
					m_Variables["symbolPeakEVMIndex"].Value = (int)m_outputData["symbolPeakEVMIndex"];
					m_Variables["ampmTimeSkewInSymbols"].Value = (float)m_outputData["ampmTimeSkewInSymbols"];
					m_Variables["GSMT0"].Value = (float)m_outputData["GSMT0"];
					m_Variables["symbolRmsPhaseError"].Value = (double)m_outputData["symbolRmsPhaseError"];
					m_Variables["symbolDroopRate"].Value = (double)m_outputData["symbolDroopRate"];
					m_Variables["symbolPeakMagnitudeError"].Value = (double)m_outputData["symbolPeakMagnitudeError"];
					m_Variables["symbolIQOffset"].Value = (double)m_outputData["symbolIQOffset"];
					m_Variables["symbolPeakEVM"].Value = (double)m_outputData["symbolPeakEVM"];
					m_Variables["symbolPeakPhaseError"].Value = (double)m_outputData["symbolPeakPhaseError"];
					m_Variables["ninetyFifthPercentileEVM"].Value = (double)m_outputData["ninetyFifthPercentileEVM"];
					m_Variables["symbolRmsEVM"].Value = (double)m_outputData["symbolRmsEVM"];
					m_Variables["symbolRmsMagnitudeError"].Value = (double)m_outputData["symbolRmsMagnitudeError"];
					m_Variables["symbolRmsFrequencyError"].Value = (double)m_outputData["symbolRmsFrequencyError"];
				}
				catch(Exception someError)
				{
					AssertUtil.DebugAssert("EvmAnalysis", false, "An Exception is caught in EvmAnalysis", someError.ToString(), null);				
				}
			}
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "EvmAnalysis End", "EdgeEvmBebopHandler");
        }

        /// <summary>
        /// Marks the next ExecuteTask as a restart so it re-sends all parameters, and clears any
        /// abort left from the previous run.
        /// </summary>
        public void SetupTask()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "EdgeEvmBebopHandler");
			
			// Clear any error that we have left over
			m_aborted = false;
			m_isRestarted = true;
		}
		
		
		/// <summary>
		/// Compares each current property with its last-look entry and returns true at the first
		/// difference, or false if none differ. Numbers are compared exactly, and the twelve
		/// tail-bit strings are compared with their last-look copies.
		/// </summary>
		private bool IsInitNeeded()
		{
			// Each unboxing cast needs the snapshot value to have exactly that boxed type.
			// UpdateLastlook stores the typed property values, which keeps the types consistent
			// with the ConstructVariables seeds.
			if(SymbolRate != (double)   	m_parameterDataLastlook["symbolRate"])
			{
				return true;
			}
			if(SamplesPerSymbol != (int)   	m_parameterDataLastlook["samplesPerSymbol"])
			{
				return true;
      		}
      		if(MultiCarrierTolerantFilterOnFlag != (bool)   	m_parameterDataLastlook["multiCarrierTolerantFilterOnFlag"])
			{
				return true;
      		}
      		if(UseDefaultGrayCodeWords != (bool)   	m_parameterDataLastlook["useDefaultGrayCodeWords"])
			{
				return true;
      		}
      		
      		if(SamplingFrequency != (double)   	m_parameterDataLastlook["samplingFrequency"])
			{
				return true;
      		}
      		
      		if(AmpmCurveFitOrder != (int)   	m_parameterDataLastlook["ampmCurveFitOrder"])
			{
				return true;
      		}
      		if(GatedAnalysisFlag != (bool)   	m_parameterDataLastlook["gatedAnalysisFlag"])
			{
				return true;
			}

			// parameters new added from RC1_BL2:
			if(CodeWordLength                 		 != (int)   		m_parameterDataLastlook["codeWordLength"])
			{
				return true;
      		}
			if(SlotSyncMode                 		 != (int)   	    m_parameterDataLastlook["slotSyncMode"])
			{
				return true;
      		}
			if(SpectralInversionFlag              	 != (bool)  		m_parameterDataLastlook["spectralInversionFlag"])
			{
				return true;
      		}
			if(ManualTscIndex             			 != (int)  			m_parameterDataLastlook["manualTscIndex"])
			{
				return true;
      		}
			if(UseClientCodeWords            		 != (bool)  		m_parameterDataLastlook["useClientCodeWords"])
			{
				return true;
      		}
      		if(DerivedSpecFlag              		 != (bool)  		m_parameterDataLastlook["derivedSpecFlag"])
			{
				return true;
			}
			
			// NEW parameters:			
			if(SyncMode                 		 != (int)   	    m_parameterDataLastlook["syncMode"])
			{
				return true;
      		}
			if(CompensatePolarTimeSkew                 		 != (bool)   	    m_parameterDataLastlook["compensatePolarTimeSkew"])
			{
				return true;
      		}
			if(ManualSlotIndex                 		 != (int)   	    m_parameterDataLastlook["manualSlotIndex"])
			{
				return true;
      		}
			if(ManualSymbolDelay                 		 != (int)   	    m_parameterDataLastlook["manualSymbolDelay"])
			{
				return true;
      		}
			if(OnePortNAMode                 		 != (int)   	    m_parameterDataLastlook["onePortNAMode"])
			{
				return true;
      		}
			if(TscSyncMode                             != (int)   	    m_parameterDataLastlook["tscSyncMode"])
			{
				return true;
      		}
            // Exact floating-point comparison: any change at all, however small, triggers a new
            // Apply.
            if(MAryModemPhaseOffset              		 != (double)   		m_parameterDataLastlook["mAryModemPhaseOffset"])
			{
				return true;
      		}
      		
			if(AmamCurveFitOrder                       != (int)   	    m_parameterDataLastlook["amamCurveFitOrder"])
			{
				return true;
      		}
			if(BurstThresholdInDB                        != (double)   	    m_parameterDataLastlook["burstThresholdInDB"])
			{
				return true;
      		}
			if(LeastSignificantBitFirst              		 != (bool)   		m_parameterDataLastlook["leastSignificantBitFirst"])
			{
				return true;
      		}
			if(IqVectorRatio              			 != (float)   		m_parameterDataLastlook["iqVectorRatio"])
			{
				return true;
      		}
			if(CompensateDroop              		 != (bool)   		m_parameterDataLastlook["compensateDroop"])
			{
				return true;
      		}
			if(FastT0ModeFlag              		 != (bool)   		m_parameterDataLastlook["fastT0ModeFlag"])
			{
				return true;
      		}					
			if(DemodEdgeSlotFlag              		 != (bool)   		m_parameterDataLastlook["demodEdgeSlotFlag"])
			{
				return true;
      		}	
			if(DemodGsmNormalSlotFlag              		 != (bool)   		m_parameterDataLastlook["demodGsmNormalSlotFlag"])
			{
				return true;
      		}	
			if(DemodGsmAccessSlotFlag              		 != (bool)   		m_parameterDataLastlook["demodGsmAccessSlotFlag"])
			{
				return true;
      		}	
			if(DemodGsmSyncSlotFlag              		 != (bool)   		m_parameterDataLastlook["demodGsmSyncSlotFlag"])
			{
				return true;
      		}	
			if(DemodEdgeNb16QamSlotFlag              != (bool)   	m_parameterDataLastlook["demodEdgeNb16QamSlotFlag"])
			{
				return true;
			}	
			if(DemodEdgeNb32QamSlotFlag              		 != (bool)   		m_parameterDataLastlook["demodEdgeNb32QamSlotFlag"])
			{
				return true;
      		}	
			if(DemodEdgeHbQpskSlotFlag              		 != (bool)   		m_parameterDataLastlook["demodEdgeHbQpskSlotFlag"])
			{
				return true;
      		}	
			if(DemodEdgeHb16QamSlotFlag              != (bool)   	m_parameterDataLastlook["demodEdgeHb16QamSlotFlag"])
			{
				return true;
			}				
			if(DemodEdgeHb32QamSlotFlag              		 != (bool)   		m_parameterDataLastlook["demodEdgeHb32QamSlotFlag"])
			{
				return true;
      		}				
			if(DemodOscDLSlotFlag              != (bool)   	m_parameterDataLastlook["demodOscDLSlotFlag"])
			{
				return true;
			}
			if(HighSymbolRateModeFlag              != (bool)   	m_parameterDataLastlook["highSymbolRateModeFlag"])
			{
				return true;
			}
			if(EnableEvoFeatures              != (bool)   	m_parameterDataLastlook["enableEvoFeatures"])
			{
				return true;
			}
			if(CalculateAllGsmT0Flag              != (bool   )   	m_parameterDataLastlook["calculateAllGsmT0Flag"])
			{
				return true;
			}
			// The property HsrPulseShapeFilter is stored under the key "highSymbolRateFilterType",
			// so that key is the one compared here.
			if(HsrPulseShapeFilter              != (int)   	m_parameterDataLastlook["highSymbolRateFilterType"])
			{
				return true;
			}
			if(CalculateAllEcpFlag              != (bool)   	m_parameterDataLastlook["calculateAllEcpFlag"])
			{
				return true;
			}
			if(AutoModFmt_NonTscSync              != (bool)   	m_parameterDataLastlook["autoModFmt_NonTscSync"])
			{
				return true;
			}
			if(BurstFormatForNonTsc              != (int)   	m_parameterDataLastlook["burstFormatForNonTsc"])
			{
				return true;
			}
			if(SelectiveSyncForTscSyncFlag != (bool)   	m_parameterDataLastlook["SelectiveSyncForTscSyncFlag"])
			{
				return true;
      		}
			if(SSyncTsc_selectNb8PskSlotFlag != (bool)   	m_parameterDataLastlook["SSyncTsc_selectNb8PskSlotFlag"])
			{
				return true;
      		}
			if(SSyncTsc_selectNb16QamSlotFlag != (bool)   	m_parameterDataLastlook["SSyncTsc_selectNb16QamSlotFlag"])
			{
				return true;
      		}
			if(SSyncTsc_selectNb32QamSlotFlag != (bool)   	m_parameterDataLastlook["SSyncTsc_selectNb32QamSlotFlag"])
			{
				return true;
      		}
			if(SSyncTsc_selectHbQpskSlotFlag != (bool)   	m_parameterDataLastlook["SSyncTsc_selectHbQpskSlotFlag"])
			{
				return true;
      		}
			if(SSyncTsc_selectHb16QamSlotFlag != (bool)   	m_parameterDataLastlook["SSyncTsc_selectHb16QamSlotFlag"])
			{
				return true;
      		}
			if(SSyncTsc_selectHb32QamSlotFlag != (bool)   	m_parameterDataLastlook["SSyncTsc_selectHb32QamSlotFlag"])
			{
				return true;
      		}
			if(SSyncTsc_selectNbGmskSlotFlag != (bool)   	m_parameterDataLastlook["SSyncTsc_selectNbGmskSlotFlag"])
			{
				return true;
      		}
			if(SSyncTsc_selectAccessGmskSlotFlag != (bool)   	m_parameterDataLastlook["SSyncTsc_selectAccessGmskSlotFlag"])
			{
				return true;
      		}
			if(SSyncTsc_selectSyncGmskSlotFlag != (bool)   	m_parameterDataLastlook["SSyncTsc_selectSyncGmskSlotFlag"])
			{
				return true;
      		}
			if(SSyncTsc_selectNbOscDLSlotFlag != (bool)   	m_parameterDataLastlook["SSyncTsc_selectNbOscDLSlotFlag"])
			{
				return true;
      		}
      		
			if(SelectiveSyncForNonTscSyncFlag != (bool)   	m_parameterDataLastlook["SelectiveSyncForNonTscSyncFlag"])
			{
				return true;
      		}
			if(SSyncNonTsc_selectNsrGmskFlag != (bool)   	m_parameterDataLastlook["SSyncNonTsc_selectNsrGmskFlag"])
			{
				return true;
      		}
			if(SSyncNonTsc_selectNsr8PskFlag != (bool)   	m_parameterDataLastlook["SSyncNonTsc_selectNsr8PskFlag"])
			{
				return true;
      		}
			if(SSyncNonTsc_selectNsr16QamFlag != (bool)   	m_parameterDataLastlook["SSyncNonTsc_selectNsr16QamFlag"])
			{
				return true;
      		}
			if(SSyncNonTsc_selectNsr32QamFlag != (bool)   	m_parameterDataLastlook["SSyncNonTsc_selectNsr32QamFlag"])
			{
				return true;
      		}
			if(SSyncNonTsc_selectNsrOscDlFlag != (bool)   	m_parameterDataLastlook["SSyncNonTsc_selectNsrOscDlFlag"])
			{
				return true;
      		}			
			if(SSyncNonTsc_selectHsrQpskFlag != (bool)   	m_parameterDataLastlook["SSyncNonTsc_selectHsrQpskFlag"])
			{
				return true;
      		}
			if(SSyncNonTsc_selectHsr16QamFlag != (bool)   	m_parameterDataLastlook["SSyncNonTsc_selectHsr16QamFlag"])
			{
				return true;
      		}
			if(SSyncNonTsc_selectHsr32QamFlag != (bool)   	m_parameterDataLastlook["SSyncNonTsc_selectHsr32QamFlag"])
			{
				return true;
      		}			
			if(FreqEstMethodInTscSyncBlock != (int)   	m_parameterDataLastlook["freqEstMethodInTscSyncBlock"])
			{
				return true;
      		}
      		
      		// Tail bit changed
      		if(TailBitsNB8PSK_1 != m_tailBitsStr_NB8PSK_1_lastlook )
      		{
      			return true;
      		}

      		if(TailBitsNB8PSK_2 != m_tailBitsStr_NB8PSK_2_lastlook )
      		{
      			return true;
      		}

      		if(TailBitsNB16QAM_1 != m_tailBitsStr_NB16QAM_1_lastlook )
      		{
      			return true;
      		}

      		if(TailBitsNB16QAM_2 != m_tailBitsStr_NB16QAM_2_lastlook )
      		{
      			return true;
      		}

      		if(TailBitsNB32QAM_1 != m_tailBitsStr_NB32QAM_1_lastlook )
      		{
      			return true;
      		}

      		if(TailBitsNB32QAM_2 != m_tailBitsStr_NB32QAM_2_lastlook )
      		{
      			return true;
      		}

			if(TailBitsHBQPSK_1 != m_tailBitsStr_HBQPSK_1_lastlook )
      		{
      			return true;
      		}      

      		if(TailBitsHBQPSK_2 != m_tailBitsStr_HBQPSK_2_lastlook )
      		{
      			return true;
      		}

      		if(TailBitsHB16QAM_1 != m_tailBitsStr_HB16QAM_1_lastlook )
      		{
      			return true;
      		}

      		if(TailBitsHB16QAM_2 != m_tailBitsStr_HB16QAM_2_lastlook )
      		{
      			return true;
      		}

      		if(TailBitsHB32QAM_1 != m_tailBitsStr_HB32QAM_1_lastlook )
      		{
      			return true;
      		}

      		if(TailBitsHB32QAM_2 != m_tailBitsStr_HB32QAM_2_lastlook )
      		{
      			return true;
      		}
			
			return false;
		}
		
		/// <summary>
		/// Copies the current typed property values into the snapshot, so each entry keeps the
		/// boxed type IsInitNeeded unboxes with. It must run after Apply for the snapshot to
		/// describe what the interface holds.
		/// </summary>
		private void UpdateLastlook()
		{
			m_parameterDataLastlook["symbolRate"] =SymbolRate;					
			m_parameterDataLastlook["samplesPerSymbol"] =SamplesPerSymbol;			
			m_parameterDataLastlook["multiCarrierTolerantFilterOnFlag"] =MultiCarrierTolerantFilterOnFlag;
			m_parameterDataLastlook["useDefaultGrayCodeWords"] =UseDefaultGrayCodeWords;
			m_parameterDataLastlook["samplingFrequency"] =SamplingFrequency;
			m_parameterDataLastlook["ampmCurveFitOrder"] =AmpmCurveFitOrder;
			m_parameterDataLastlook["gatedAnalysisFlag"] =GatedAnalysisFlag;

			
			// parameters new added from RC1_BL2:		
			m_parameterDataLastlook["codeWordLength"] =CodeWordLength;
			m_parameterDataLastlook["slotSyncMode"] =SlotSyncMode;
			m_parameterDataLastlook["spectralInversionFlag"] =SpectralInversionFlag;
			m_parameterDataLastlook["manualTscIndex"] =ManualTscIndex;
			m_parameterDataLastlook["useClientCodeWords"] =UseClientCodeWords;
			m_parameterDataLastlook["derivedSpecFlag"] =DerivedSpecFlag;
			
			// NEW parameters:
			m_parameterDataLastlook["syncMode"] =SyncMode;
			m_parameterDataLastlook["compensatePolarTimeSkew"]=CompensatePolarTimeSkew;
			m_parameterDataLastlook["manualSlotIndex"]=ManualSlotIndex;
            m_parameterDataLastlook["manualSymbolDelay"]=ManualSymbolDelay;
            m_parameterDataLastlook["onePortNAMode"]=OnePortNAMode;
            m_parameterDataLastlook["tscSyncMode"]=TscSyncMode;

            m_parameterDataLastlook["mAryModemPhaseOffset"]=MAryModemPhaseOffset;

            m_parameterDataLastlook["amamCurveFitOrder"]=AmamCurveFitOrder;
            m_parameterDataLastlook["burstThresholdInDB"]=BurstThresholdInDB;
            m_parameterDataLastlook["leastSignificantBitFirst"]=LeastSignificantBitFirst;
            m_parameterDataLastlook["iqVectorRatio"]=IqVectorRatio;
            m_parameterDataLastlook["compensateDroop"]=CompensateDroop;
            m_parameterDataLastlook["fastT0ModeFlag"]=FastT0ModeFlag;
            
            m_parameterDataLastlook["demodEdgeSlotFlag"]=DemodEdgeSlotFlag;

			m_parameterDataLastlook["demodGsmNormalSlotFlag"]=DemodGsmNormalSlotFlag;
			m_parameterDataLastlook["demodGsmAccessSlotFlag"]=DemodGsmAccessSlotFlag;
			m_parameterDataLastlook["demodGsmSyncSlotFlag"]=DemodGsmSyncSlotFlag;
			m_parameterDataLastlook["demodEdgeNb16QamSlotFlag"]=DemodEdgeNb16QamSlotFlag;
			m_parameterDataLastlook["demodEdgeNb32QamSlotFlag"]=DemodEdgeNb32QamSlotFlag;
			m_parameterDataLastlook["demodEdgeHbQpskSlotFlag"]=DemodEdgeHbQpskSlotFlag;
			m_parameterDataLastlook["demodEdgeHb16QamSlotFlag"]=DemodEdgeHb16QamSlotFlag;
			m_parameterDataLastlook["demodEdgeHb32QamSlotFlag"]=DemodEdgeHb32QamSlotFlag;
			
            m_parameterDataLastlook["demodOscDLSlotFlag"]=DemodOscDLSlotFlag;
            
			m_parameterDataLastlook["highSymbolRateModeFlag"]=HighSymbolRateModeFlag;
			m_parameterDataLastlook["enableEvoFeatures"]=EnableEvoFeatures;
			
			
            m_parameterDataLastlook["calculateAllGsmT0Flag"]=CalculateAllGsmT0Flag;

			m_parameterDataLastlook["highSymbolRateFilterType"]=HsrPulseShapeFilter;
			m_parameterDataLastlook["calculateAllEcpFlag"]=CalculateAllEcpFlag;
			m_parameterDataLastlook["autoModFmt_NonTscSync"]=AutoModFmt_NonTscSync;
			m_parameterDataLastlook["burstFormatForNonTsc"]=BurstFormatForNonTsc;

			m_parameterDataLastlook["SelectiveSyncForTscSyncFlag"]=SelectiveSyncForTscSyncFlag;
			
            m_parameterDataLastlook["SSyncTsc_selectNb8PskSlotFlag"]=SSyncTsc_selectNb8PskSlotFlag;
            m_parameterDataLastlook["SSyncTsc_selectNb16QamSlotFlag"]=SSyncTsc_selectNb16QamSlotFlag;
            m_parameterDataLastlook["SSyncTsc_selectNb32QamSlotFlag"]=SSyncTsc_selectNb32QamSlotFlag;
            m_parameterDataLastlook["SSyncTsc_selectHbQpskSlotFlag"]=SSyncTsc_selectHbQpskSlotFlag;
            m_parameterDataLastlook["SSyncTsc_selectHb16QamSlotFlag"]=SSyncTsc_selectHb16QamSlotFlag;
            m_parameterDataLastlook["SSyncTsc_selectHb32QamSlotFlag"]=SSyncTsc_selectHb32QamSlotFlag;
            m_parameterDataLastlook["SSyncTsc_selectNbGmskSlotFlag"]=SSyncTsc_selectNbGmskSlotFlag;
            m_parameterDataLastlook["SSyncTsc_selectAccessGmskSlotFlag"]=SSyncTsc_selectAccessGmskSlotFlag;
            m_parameterDataLastlook["SSyncTsc_selectSyncGmskSlotFlag"]=SSyncTsc_selectSyncGmskSlotFlag;
            m_parameterDataLastlook["SSyncTsc_selectNbOscDLSlotFlag"]=SSyncTsc_selectNbOscDLSlotFlag;
            
            m_parameterDataLastlook["SelectiveSyncForNonTscSyncFlag"]=SelectiveSyncForNonTscSyncFlag;
            
            m_parameterDataLastlook["SSyncNonTsc_selectNsrGmskFlag"]=SSyncNonTsc_selectNsrGmskFlag;
            m_parameterDataLastlook["SSyncNonTsc_selectNsr8PskFlag"]=SSyncNonTsc_selectNsr8PskFlag;
            m_parameterDataLastlook["SSyncNonTsc_selectNsr16QamFlag"]=SSyncNonTsc_selectNsr16QamFlag;
            m_parameterDataLastlook["SSyncNonTsc_selectNsr32QamFlag"]=SSyncNonTsc_selectNsr32QamFlag;
            m_parameterDataLastlook["SSyncNonTsc_selectNsrOscDlFlag"]=SSyncNonTsc_selectNsrOscDlFlag;
            m_parameterDataLastlook["SSyncNonTsc_selectHsrQpskFlag"]=SSyncNonTsc_selectHsrQpskFlag;
            m_parameterDataLastlook["SSyncNonTsc_selectHsr16QamFlag"]=SSyncNonTsc_selectHsr16QamFlag;
            m_parameterDataLastlook["SSyncNonTsc_selectHsr32QamFlag"]=SSyncNonTsc_selectHsr32QamFlag;
			
			m_parameterDataLastlook["freqEstMethodInTscSyncBlock"]=FreqEstMethodInTscSyncBlock;
			
			// Strings are immutable, so these copies are unaffected when a TailBits setter later
			// replaces the editable field.
			m_tailBitsStr_NB8PSK_1_lastlook = TailBitsNB8PSK_1;
			m_tailBitsStr_NB8PSK_2_lastlook = TailBitsNB8PSK_2;
			m_tailBitsStr_NB16QAM_1_lastlook = TailBitsNB16QAM_1;
			m_tailBitsStr_NB16QAM_2_lastlook = TailBitsNB16QAM_2;
			m_tailBitsStr_NB32QAM_1_lastlook = TailBitsNB32QAM_1;
			m_tailBitsStr_NB32QAM_2_lastlook = TailBitsNB32QAM_2;
			m_tailBitsStr_HBQPSK_1_lastlook = TailBitsHBQPSK_1;
			m_tailBitsStr_HBQPSK_2_lastlook = TailBitsHBQPSK_2;
			m_tailBitsStr_HB16QAM_1_lastlook = TailBitsHB16QAM_1;
			m_tailBitsStr_HB16QAM_2_lastlook = TailBitsHB16QAM_2;
			m_tailBitsStr_HB32QAM_1_lastlook = TailBitsHB32QAM_1;
			m_tailBitsStr_HB32QAM_2_lastlook = TailBitsHB32QAM_2;
		}

		/// <summary>
		/// Interleaved real and imaginary float pairs. SetInputData sends it with a length of twice
		/// AcquisitionPoints.
		/// </summary>
		[Category("EdgeEvm Bebop Handler Parameters")]
		public float[] Data
		{
			get {return (float[])m_Variables["Data"].Value;}
			set {m_Variables["Data"].Value = value;}
		}
		[Category("EdgeEvm Bebop Handler Parameters")]
		public int AcquisitionPoints
		{
			get {return (int)m_Variables["AcquisitionPoints"].Value;}
			set {m_Variables["AcquisitionPoints"].Value = value;}
		}
		/// <summary>
		/// Like the accessors below, it unboxes its m_Variables entry with a fixed cast, so the
		/// entry must keep the boxed type given in ConstructVariables. Writing through the property
		/// keeps that type.
		/// </summary>
		[Category("EdgeEvm Parameters")]
		public double SymbolRate
		{
			get {return (double)m_Variables["symbolRate"].Value;}
			set {m_Variables["symbolRate"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public int SamplesPerSymbol
		{
			get {return (int)m_Variables["samplesPerSymbol"].Value;}
			set {m_Variables["samplesPerSymbol"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool[] StateCodeWordBitV
		{
			get {return (	bool[]	)m_Variables["stateCodeWordBitV"].Value;}
			set {m_Variables["stateCodeWordBitV"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool MultiCarrierTolerantFilterOnFlag
		{
			get {return (bool)m_Variables["multiCarrierTolerantFilterOnFlag"].Value;}
			set {m_Variables["multiCarrierTolerantFilterOnFlag"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool UseDefaultGrayCodeWords
		{
			get {return (bool)m_Variables["useDefaultGrayCodeWords"].Value;}
			set {m_Variables["useDefaultGrayCodeWords"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public double SamplingFrequency
		{
			get {return (double)m_Variables["samplingFrequency"].Value;}
			set {m_Variables["samplingFrequency"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public int AmpmCurveFitOrder
		{
			get {return (int)m_Variables["ampmCurveFitOrder"].Value;}
			set {m_Variables["ampmCurveFitOrder"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool GatedAnalysisFlag
		{
			get {return (bool)m_Variables["gatedAnalysisFlag"].Value;}
			set {m_Variables["gatedAnalysisFlag"].Value = value;}
		}
			
		//--- New Parameters		
		[Category("EdgeEvm Parameters")]
		public int CodeWordLength
		{
			get {return (int)m_Variables["codeWordLength"].Value;}
			set {m_Variables["codeWordLength"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public int SlotSyncMode
		{
			get {return (int)m_Variables["slotSyncMode"].Value;}
			set {m_Variables["slotSyncMode"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool SpectralInversionFlag
		{
			get {return (bool)m_Variables["spectralInversionFlag"].Value;}
			set {m_Variables["spectralInversionFlag"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public int ManualTscIndex
		{
			get {return (int)m_Variables["manualTscIndex"].Value;}
			set {m_Variables["manualTscIndex"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool UseClientCodeWords
		{
			get {return (bool)m_Variables["useClientCodeWords"].Value;}
			set {m_Variables["useClientCodeWords"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool DerivedSpecFlag
		{
			get {return (bool)m_Variables["derivedSpecFlag"].Value;}
			set {m_Variables["derivedSpecFlag"].Value = value;}
		}
		
		//------- NEW parameters		
		[Category("EdgeEvm Parameters")]
		public int SyncMode
		{
			get {return (int)m_Variables["syncMode"].Value;}
			set {m_Variables["syncMode"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool CompensatePolarTimeSkew
		{
			get {return (bool)m_Variables["compensatePolarTimeSkew"].Value;}
			set {m_Variables["compensatePolarTimeSkew"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public int ManualSlotIndex
		{
			get {return (int)m_Variables["manualSlotIndex"].Value;}
			set {m_Variables["manualSlotIndex"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public int ManualSymbolDelay
		{
			get {return (int)m_Variables["manualSymbolDelay"].Value;}
			set {m_Variables["manualSymbolDelay"].Value = value;}
		}

		[Category("EdgeEvm Parameters")]
		public int OnePortNAMode
		{
			get {return (int)m_Variables["onePortNAMode"].Value;}
			set {m_Variables["onePortNAMode"].Value = value;}
		}

		[Category("EdgeEvm Parameters")]
		public int TscSyncMode
		{
			get {return (int)m_Variables["tscSyncMode"].Value;}
			set {m_Variables["tscSyncMode"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
        public double  MAryModemPhaseOffset
		{
			get {return (double)m_Variables["mAryModemPhaseOffset"].Value;}
			set {m_Variables["mAryModemPhaseOffset"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
        public int  AmamCurveFitOrder
		{
			get {return (int)m_Variables["amamCurveFitOrder"].Value;}
			set {m_Variables["amamCurveFitOrder"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public double  BurstThresholdInDB
		{
			get {return (double)m_Variables["burstThresholdInDB"].Value;}
			set {m_Variables["burstThresholdInDB"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool  LeastSignificantBitFirst
		{
			get {return (bool)m_Variables["leastSignificantBitFirst"].Value;}
			set {m_Variables["leastSignificantBitFirst"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public float  IqVectorRatio
		{
			get {return (float)m_Variables["iqVectorRatio"].Value;}
			set {m_Variables["iqVectorRatio"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool CompensateDroop
		{
			get {return (bool)m_Variables["compensateDroop"].Value;}
			set {m_Variables["compensateDroop"].Value = value;}
		}
		/// <summary>
		/// When true, EvmAnalysis copies only GSMT0 from the results and leaves the other outputs
		/// untouched.
		/// </summary>
		[Category("EdgeEvm Parameters")]
		public bool FastT0ModeFlag
		{
			get {return (bool)m_Variables["fastT0ModeFlag"].Value;}
			set {m_Variables["fastT0ModeFlag"].Value = value;}
		}
		
		[Category("EdgeEvm Parameters")]
		public bool DemodEdgeSlotFlag
		{
			get {return (bool)m_Variables["demodEdgeSlotFlag"].Value;}
			set {m_Variables["demodEdgeSlotFlag"].Value = value;}
		}
		
		[Category("EdgeEvm Parameters")]
		public bool DemodGsmNormalSlotFlag
		{
			get {return (bool)m_Variables["demodGsmNormalSlotFlag"].Value;}
			set {m_Variables["demodGsmNormalSlotFlag"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool DemodGsmAccessSlotFlag
		{
			get {return (bool)m_Variables["demodGsmAccessSlotFlag"].Value;}
			set {m_Variables["demodGsmAccessSlotFlag"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool DemodGsmSyncSlotFlag
		{
			get {return (bool)m_Variables["demodGsmSyncSlotFlag"].Value;}
			set {m_Variables["demodGsmSyncSlotFlag"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool DemodEdgeNb16QamSlotFlag
		{
			get {return (bool)m_Variables["demodEdgeNb16QamSlotFlag"].Value;}
			set {m_Variables["demodEdgeNb16QamSlotFlag"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool DemodEdgeNb32QamSlotFlag
		{
			get {return (bool)m_Variables["demodEdgeNb32QamSlotFlag"].Value;}
			set {m_Variables["demodEdgeNb32QamSlotFlag"].Value = value;}
		}		
		[Category("EdgeEvm Parameters")]
		public bool DemodEdgeHbQpskSlotFlag
		{
			get {return (bool)m_Variables["demodEdgeHbQpskSlotFlag"].Value;}
			set {m_Variables["demodEdgeHbQpskSlotFlag"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool DemodEdgeHb16QamSlotFlag
		{
			get {return (bool)m_Variables["demodEdgeHb16QamSlotFlag"].Value;}
			set {m_Variables["demodEdgeHb16QamSlotFlag"].Value = value;}
		}		
		[Category("EdgeEvm Parameters")]
		public bool DemodEdgeHb32QamSlotFlag
		{
			get {return (bool)m_Variables["demodEdgeHb32QamSlotFlag"].Value;}
			set {m_Variables["demodEdgeHb32QamSlotFlag"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool DemodOscDLSlotFlag
		{
			get {return (bool)m_Variables["demodOscDLSlotFlag"].Value;}
			set {m_Variables["demodOscDLSlotFlag"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool HighSymbolRateModeFlag
		{
			get {return (bool)m_Variables["highSymbolRateModeFlag"].Value;}
			set {m_Variables["highSymbolRateModeFlag"].Value = value;}
		}
		
		/// <summary>
		/// Protected, unlike its neighbours, but still sent by Apply and compared by IsInitNeeded
		/// like the public settings.
		/// </summary>
		[Category("EdgeEvm Parameters")]
		protected bool EnableEvoFeatures
		{
			get {return (bool)m_Variables["enableEvoFeatures"].Value;}
			set {m_Variables["enableEvoFeatures"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool CalculateAllGsmT0Flag
		{
			get {return (bool)m_Variables["calculateAllGsmT0Flag"].Value;}
			set {m_Variables["calculateAllGsmT0Flag"].Value = value;}
		}
		
		[Category("EdgeEvm Parameters")]
		public bool CalculateAllEcpFlag
		{
			get {return (bool)m_Variables["calculateAllEcpFlag"].Value;}
			set {m_Variables["calculateAllEcpFlag"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool FlexibleInputLengthFlag
		{
			get {return (bool)m_Variables["flexibleInputLengthFlag"].Value;}
			set {m_Variables["flexibleInputLengthFlag"].Value = value;}
		}


		/// <summary>
		/// Apply stores the vector built from the TailBits strings under this key, not the array
		/// held by this property.
		/// </summary>
		[Category("EdgeEvm Parameters")]
		public float[] TailSymbolV
		{
			get {return (float[])m_Variables["tailSymbolV"].Value;}
			set {m_Variables["tailSymbolV"].Value = value;}
		}
		
		/// <summary>
		/// The property and key names differ: this value lives under "highSymbolRateFilterType" in
		/// m_Variables, the parameter table and the snapshot.
		/// </summary>
		[Category("EdgeEvm Parameters")]
		public int HsrPulseShapeFilter
		{
			get {return (int)m_Variables["highSymbolRateFilterType"].Value;}
			set {m_Variables["highSymbolRateFilterType"].Value = value;}
		}
		
		
		[Category("EdgeEvm Parameters")]
		public bool AutoModFmt_NonTscSync
		{
			get {return (bool)m_Variables["autoModFmt_NonTscSync"].Value;}
			set {m_Variables["autoModFmt_NonTscSync"].Value = value;}
		}
		
		[Category("EdgeEvm Parameters")]
		public int BurstFormatForNonTsc
		{
			get {return (int)m_Variables["burstFormatForNonTsc"].Value;}
			set {m_Variables["burstFormatForNonTsc"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool SelectiveSyncForTscSyncFlag
		{
			get {return (bool)m_Variables["SelectiveSyncForTscSyncFlag"].Value;}
			set {m_Variables["SelectiveSyncForTscSyncFlag"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectNb8PskSlotFlag
		{
			get {return (bool)m_Variables["SSyncTsc_selectNb8PskSlotFlag"].Value;}
			set {m_Variables["SSyncTsc_selectNb8PskSlotFlag"].Value = value;}
		}
			
		[Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectNb16QamSlotFlag
		{
			get {return (bool)m_Variables["SSyncTsc_selectNb16QamSlotFlag"].Value;}
			set {m_Variables["SSyncTsc_selectNb16QamSlotFlag"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectNb32QamSlotFlag
		{
			get {return (bool)m_Variables["SSyncTsc_selectNb32QamSlotFlag"].Value;}
			set {m_Variables["SSyncTsc_selectNb32QamSlotFlag"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectHbQpskSlotFlag
		{
			get {return (bool)m_Variables["SSyncTsc_selectHbQpskSlotFlag"].Value;}
			set {m_Variables["SSyncTsc_selectHbQpskSlotFlag"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectHb16QamSlotFlag
		{
			get {return (bool)m_Variables["SSyncTsc_selectHb16QamSlotFlag"].Value;}
			set {m_Variables["SSyncTsc_selectHb16QamSlotFlag"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectHb32QamSlotFlag
		{
			get {return (bool)m_Variables["SSyncTsc_selectHb32QamSlotFlag"].Value;}
			set {m_Variables["SSyncTsc_selectHb32QamSlotFlag"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectNbGmskSlotFlag
		{
			get {return (bool)m_Variables["SSyncTsc_selectNbGmskSlotFlag"].Value;}
			set {m_Variables["SSyncTsc_selectNbGmskSlotFlag"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectAccessGmskSlotFlag
		{
			get {return (bool)m_Variables["SSyncTsc_selectAccessGmskSlotFlag"].Value;}
			set {m_Variables["SSyncTsc_selectAccessGmskSlotFlag"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectSyncGmskSlotFlag
		{
			get {return (bool)m_Variables["SSyncTsc_selectSyncGmskSlotFlag"].Value;}
			set {m_Variables["SSyncTsc_selectSyncGmskSlotFlag"].Value = value;}
		}
		
		[Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectNbOscDLSlotFlag
		{
			get {return (bool)m_Variables["SSyncTsc_selectNbOscDLSlotFlag"].Value;}
			set {m_Variables["SSyncTsc_selectNbOscDLSlotFlag"].Value = value;}
		}
		
		[Category("EdgeEvm Parameters")]
		public bool SelectiveSyncForNonTscSyncFlag
		{
			get {return (bool)m_Variables["SelectiveSyncForNonTscSyncFlag"].Value;}
			set {m_Variables["SelectiveSyncForNonTscSyncFlag"].Value = value;}
		}
		
		[Category("EdgeEvm Parameters")]
		public bool SSyncNonTsc_selectNsrGmskFlag
		{
			get {return (bool)m_Variables["SSyncNonTsc_selectNsrGmskFlag"].Value;}
			set {m_Variables["SSyncNonTsc_selectNsrGmskFlag"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool SSyncNonTsc_selectNsr8PskFlag
		{
			get {return (bool)m_Variables["SSyncNonTsc_selectNsr8PskFlag"].Value;}
			set {m_Variables["SSyncNonTsc_selectNsr8PskFlag"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool SSyncNonTsc_selectNsr16QamFlag
		{
			get {return (bool)m_Variables["SSyncNonTsc_selectNsr16QamFlag"].Value;}
			set {m_Variables["SSyncNonTsc_selectNsr16QamFlag"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool SSyncNonTsc_selectNsr32QamFlag
		{
			get {return (bool)m_Variables["SSyncNonTsc_selectNsr32QamFlag"].Value;}
			set {m_Variables["SSyncNonTsc_selectNsr32QamFlag"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool SSyncNonTsc_selectNsrOscDlFlag
		{
			get {return (bool)m_Variables["SSyncNonTsc_selectNsrOscDlFlag"].Value;}
			set {m_Variables["SSyncNonTsc_selectNsrOscDlFlag"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool SSyncNonTsc_selectHsrQpskFlag
		{
			get {return (bool)m_Variables["SSyncNonTsc_selectHsrQpskFlag"].Value;}
			set {m_Variables["SSyncNonTsc_selectHsrQpskFlag"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool SSyncNonTsc_selectHsr16QamFlag
		{
			get {return (bool)m_Variables["SSyncNonTsc_selectHsr16QamFlag"].Value;}
			set {m_Variables["SSyncNonTsc_selectHsr16QamFlag"].Value = value;}
		}
		[Category("EdgeEvm Parameters")]
		public bool SSyncNonTsc_selectHsr32QamFlag
		{
			get {return (bool)m_Variables["SSyncNonTsc_selectHsr32QamFlag"].Value;}
			set {m_Variables["SSyncNonTsc_selectHsr32QamFlag"].Value = value;}
		}
		
		[Category("EdgeEvm Parameters")]
		public int FreqEstMethodInTscSyncBlock
		{
			get {return (int)m_Variables["freqEstMethodInTscSyncBlock"].Value;}
			set {m_Variables["freqEstMethodInTscSyncBlock"].Value = value;}
		}

		/// <summary>
		/// Output values are written by EvmAnalysis after each completed run and reset to zero by
		/// ResetTracesAndScalarResults. A value set through a setter lasts only until the next run
		/// overwrites it.
		/// </summary>
		[Category("EdgeEvm Outputs")]
		public float AmpmTimeSkewInSymbols
		{
			get {return (float)m_Variables["ampmTimeSkewInSymbols"].Value;}
			set {m_Variables["ampmTimeSkewInSymbols"].Value = value;}
		}
		
		[Category("EdgeEvm Outputs")]
		public int TSC
		{
			get {return (int)m_Variables["TSC"].Value;}
			set {m_Variables["TSC"].Value = value;}
		}
		
		[Category("EdgeEvm Outputs")]
		public double  SymbolRmsPhaseError
		{
			get {return (double)m_Variables["symbolRmsPhaseError"].Value;}
			set {m_Variables["symbolRmsPhaseError"].Value = value;}
		}
		[Category("EdgeEvm Outputs")]
		public double  SymbolDroopRate
		{
			get {return (double)m_Variables["symbolDroopRate"].Value;}
			set {m_Variables["symbolDroopRate"].Value = value;}
		}
		[Category("EdgeEvm Outputs")]
		public double  SymbolPeakMagnitudeError
		{
			get {return (double)m_Variables["symbolPeakMagnitudeError"].Value;}
			set {m_Variables["symbolPeakMagnitudeError"].Value = value;}
		}
		/// <summary>
		/// The only output refreshed in fast T0 mode.
		/// </summary>
		[Category("EdgeEvm Outputs")]
		public float  GSMT0
		{
			get {return (float)m_Variables["GSMT0"].Value;}
			set {m_Variables["GSMT0"].Value = value;}
		}
		
		[Category("EdgeEvm Outputs")]
		public double  SymbolIQOffset
		{
			get {return (double)m_Variables["symbolIQOffset"].Value;}
			set {m_Variables["symbolIQOffset"].Value = value;}
		}
		[Category("EdgeEvm Outputs")]
		public double  SymbolPeakEVM
		{
			get {return (double)m_Variables["symbolPeakEVM"].Value;}
			set {m_Variables["symbolPeakEVM"].Value = value;}
		}
		[Category("EdgeEvm Outputs")]
		public double  SymbolPeakPhaseError
		{
			get {return (double)m_Variables["symbolPeakPhaseError"].Value;}
			set {m_Variables["symbolPeakPhaseError"].Value = value;}
		}
		[Category("EdgeEvm Outputs")]
		public double  NinetyFifthPercentileEVM
		{
			get {return (double)m_Variables["ninetyFifthPercentileEVM"].Value;}
			set {m_Variables["ninetyFifthPercentileEVM"].Value = value;}
		}
		[Category("EdgeEvm Outputs")]
		public double  SymbolRmsEVM
		{
			get {return (double)m_Variables["symbolRmsEVM"].Value;}
			set {m_Variables["symbolRmsEVM"].Value = value;}
		}
		[Category("EdgeEvm Outputs")]
		public double  SymbolRmsMagnitudeError
		{
			get {return (double)m_Variables["symbolRmsMagnitudeError"].Value;}
			set {m_Variables["symbolRmsMagnitudeError"].Value = value;}
		}
		[Category("EdgeEvm Outputs")]
		public double  SymbolRmsFrequencyError
		{
			get {return (double)m_Variables["symbolRmsFrequencyError"].Value;}
			set {m_Variables["symbolRmsFrequencyError"].Value = value;}
		}
		[Category("EdgeEvm Outputs")]
		public int SymbolPeakEVMIndex
		{
			get {return (int)m_Variables["symbolPeakEVMIndex"].Value;}
			set {m_Variables["symbolPeakEVMIndex"].Value = value;}
		}
		
		/// <summary>
		/// Replacing a string here is detected by IsInitNeeded on the next ExecuteTask and sent by
		/// the Apply that follows. The required length for each format is given with the fields.
		/// </summary>
		[Category("EdgeEvm Parameters")]
		public string TailBitsNB8PSK_1
		{
			get {return m_tailBitsStr_NB8PSK_1;}
			set {m_tailBitsStr_NB8PSK_1 = value;}
		}
		[Category("EdgeEvm Parameters")]
		public string TailBitsNB8PSK_2
		{
			get {return m_tailBitsStr_NB8PSK_2;}
			set {m_tailBitsStr_NB8PSK_2 = value;}
		}
		[Category("EdgeEvm Parameters")]
		public string TailBitsNB16QAM_1
		{
			get {return m_tailBitsStr_NB16QAM_1;}
			set {m_tailBitsStr_NB16QAM_1 = value;}
		}
		[Category("EdgeEvm Parameters")]
		public string TailBitsNB16QAM_2
		{
			get {return m_tailBitsStr_NB16QAM_2;}
			set {m_tailBitsStr_NB16QAM_2 = value;}
		}
		[Category("EdgeEvm Parameters")]
		public string TailBitsNB32QAM_1
		{
			get {return m_tailBitsStr_NB32QAM_1;}
			set {m_tailBitsStr_NB32QAM_1 = value;}
		}
		[Category("EdgeEvm Parameters")]
		public string TailBitsNB32QAM_2
		{
			get {return m_tailBitsStr_NB32QAM_2;}
			set {m_tailBitsStr_NB32QAM_2 = value;}
		}
		[Category("EdgeEvm Parameters")]
		public string 	TailBitsHBQPSK_1
		{
			get {return m_tailBitsStr_HBQPSK_1;}
			set {m_tailBitsStr_HBQPSK_1 = value;}
		}
		[Category("EdgeEvm Parameters")]
		public string 	TailBitsHBQPSK_2
		{
			get {return m_tailBitsStr_HBQPSK_2;}
			set {m_tailBitsStr_HBQPSK_2 = value;}
		}
		[Category("EdgeEvm Parameters")]
		public string TailBitsHB16QAM_1
		{
			get {return m_tailBitsStr_HB16QAM_1;}
			set {m_tailBitsStr_HB16QAM_1 = value;}
		}
		[Category("EdgeEvm Parameters")]
		public string TailBitsHB16QAM_2
		{
			get {return m_tailBitsStr_HB16QAM_2;}
			set {m_tailBitsStr_HB16QAM_2 = value;}
		}
		[Category("EdgeEvm Parameters")]
		public string TailBitsHB32QAM_1
		{
			get {return m_tailBitsStr_HB32QAM_1;}
			set {m_tailBitsStr_HB32QAM_1 = value;}
		}
		[Category("EdgeEvm Parameters")]
		public string TailBitsHB32QAM_2
		{
			get {return m_tailBitsStr_HB32QAM_2;}
			set {m_tailBitsStr_HB32QAM_2 = value;}
		}
		
		/// <summary>
		/// Protected access to the snapshot strings that IsInitNeeded compares against; a subclass
		/// writing these changes whether the next ExecuteTask applies.
		/// </summary>
		[Category("EdgeEvm Parameters")]
		protected string TailBitsNB8PSK_1_lastlook
		{
			get {return m_tailBitsStr_NB8PSK_1_lastlook;}
			set {m_tailBitsStr_NB8PSK_1_lastlook = value;}
		}
		[Category("EdgeEvm Parameters")]
		protected string TailBitsNB8PSK_2_lastlook
		{
			get {return m_tailBitsStr_NB8PSK_2_lastlook;}
			set {m_tailBitsStr_NB8PSK_2_lastlook = value;}
		}
		[Category("EdgeEvm Parameters")]
		protected string TailBitsNB16QAM_1_lastlook
		{
			get {return m_tailBitsStr_NB16QAM_1_lastlook;}
			set {m_tailBitsStr_NB16QAM_1_lastlook = value;}
		}
		[Category("EdgeEvm Parameters")]
		protected string TailBitsNB16QAM_2_lastlook
		{
			get {return m_tailBitsStr_NB16QAM_2_lastlook;}
			set {m_tailBitsStr_NB16QAM_2_lastlook = value;}
		}
		[Category("EdgeEvm Parameters")]
		protected string TailBitsNB32QAM_1_lastlook
		{
			get {return m_tailBitsStr_NB32QAM_1_lastlook;}
			set {m_tailBitsStr_NB32QAM_1_lastlook = value;}
		}
		[Category("EdgeEvm Parameters")]
		protected string TailBitsNB32QAM_2_lastlook
		{
			get {return m_tailBitsStr_NB32QAM_2_lastlook;}
			set {m_tailBitsStr_NB32QAM_2_lastlook = value;}
		}
		[Category("EdgeEvm Parameters")]
		protected string TailBitsHBQPSK_1_lastlook
		{
			get {return m_tailBitsStr_HBQPSK_1_lastlook;}
			set {m_tailBitsStr_HBQPSK_1_lastlook = value;}
		}
		[Category("EdgeEvm Parameters")]
		protected string TailBitsHBQPSK_2_lastlook
		{
			get {return m_tailBitsStr_HBQPSK_2_lastlook;}
			set {m_tailBitsStr_HBQPSK_2_lastlook = value;}
		}
		[Category("EdgeEvm Parameters")]
		protected string TailBitsHB16QAM_1_lastlook
		{
			get {return m_tailBitsStr_HB16QAM_1_lastlook;}
			set {m_tailBitsStr_HB16QAM_1_lastlook = value;}
		}
		[Category("EdgeEvm Parameters")]
		protected string TailBitsHB16QAM_2_lastlook
		{
			get {return m_tailBitsStr_HB16QAM_2_lastlook;}
			set {m_tailBitsStr_HB16QAM_2_lastlook = value;}
		}
		[Category("EdgeEvm Parameters")]
		protected string TailBitsHB32QAM_1_lastlook
		{
			get {return m_tailBitsStr_HB32QAM_1_lastlook;}
			set {m_tailBitsStr_HB32QAM_1_lastlook = value;}
		}
		[Category("EdgeEvm Parameters")]
		protected string TailBitsHB32QAM_2_lastlook
		{
			get {return m_tailBitsStr_HB32QAM_2_lastlook;}
			set {m_tailBitsStr_HB32QAM_2_lastlook = value;}
		}
		
		/// <summary>
		/// Returns the live table, not a copy. Apply refreshes it and ClearBebopInterface empties
		/// it, so readers see whichever state came last.
		/// </summary>
		[Category("Edge EVM Handler HW Setup Data")]
		public Hashtable HwSetupData 
		{
			get {return m_hwSetupData;}
		}
		/// <summary>
		/// Code from reportError after the most recent go, aborted runs included.
		/// </summary>
		[Category("EdgeEvm Bebop Handler Results")]
		public int Error
		{
			get {return m_error;}
		}
        /// <summary>
        /// Packs the twelve strings into one 42-symbol vector. The six normal-burst slots take 3
        /// symbols each at offsets 0, 3, 6, 9, 12 and 15. The six high-rate slots take 4 symbols
        /// each at offsets 18, 22, 26, 30, 34 and 38. Bits per symbol are 3, 4 and 5 for the normal
        /// slots and 2, 4 and 5 for the high-rate slots. The order of calls fixes each slot's
        /// position in the vector.
        /// </summary>
        private void createTailBitsV()
        {
            int codeWordLen;
            int symbolOffset = 0; // Always starts at beginning of data, but we need to account for the offset in tailBit conversion
            int symbolLen = 3;
            // Normal burst slots carry 3 tail symbols each.
            symbolLen = 3;
            codeWordLen = 3; // 3 bits per symbol for NB 8PSK.
            // fill first NB 8PSK slot
            stringToTailBits(m_tailBitsStr_NB8PSK_1, codeWordLen, symbolOffset, symbolLen, ref m_tailBitsV);

            symbolOffset = symbolOffset + symbolLen;
            // fill second NB 8PSK slot
            stringToTailBits(m_tailBitsStr_NB8PSK_2, codeWordLen, symbolOffset, symbolLen, ref m_tailBitsV);

            symbolOffset = symbolOffset + symbolLen;
            codeWordLen = 4; // 4 bits per symbol for NB 16QAM

            // Fill first NB 16QAM slot
            stringToTailBits(m_tailBitsStr_NB16QAM_1, codeWordLen, symbolOffset, symbolLen, ref m_tailBitsV);

            symbolOffset = symbolOffset + symbolLen;
            // Fill second NB 16QAM slot
            stringToTailBits(m_tailBitsStr_NB16QAM_2, codeWordLen, symbolOffset, symbolLen, ref m_tailBitsV);

            symbolOffset = symbolOffset + symbolLen;
            codeWordLen = 5; // 5 bits per symbol for NB 32QAM

            // Fill first NB 32QAM slot
            stringToTailBits(m_tailBitsStr_NB32QAM_1, codeWordLen, symbolOffset, symbolLen, ref m_tailBitsV);

            symbolOffset = symbolOffset + symbolLen;
            // Fill second NB 32QAM slot
            stringToTailBits(m_tailBitsStr_NB32QAM_2, codeWordLen, symbolOffset, symbolLen, ref m_tailBitsV);

            symbolOffset = symbolOffset + symbolLen;
            // The symbol length changes only after the offset has advanced by the last 3-symbol
            // slot, so the first HB QPSK slot starts at 18.
            symbolLen = 4; // High symbol rate slots carry 4 tail symbols each
            codeWordLen = 2; // 2 bits per symbol for HB QPSK

            // Fill first HB QPSK slot
            stringToTailBits(m_tailBitsStr_HBQPSK_1, codeWordLen, symbolOffset, symbolLen, ref m_tailBitsV);

            symbolOffset = symbolOffset + symbolLen;

            // Fill second HB QPSK slot
            stringToTailBits(m_tailBitsStr_HBQPSK_2, codeWordLen, symbolOffset, symbolLen, ref m_tailBitsV);

            symbolOffset = symbolOffset + symbolLen;
            codeWordLen = 4; // 4 bits per symbol for HB 16QAM

            // Fill first HB 16QAM slot
            stringToTailBits(m_tailBitsStr_HB16QAM_1, codeWordLen, symbolOffset, symbolLen, ref m_tailBitsV);

            symbolOffset = symbolOffset + symbolLen;

            // Fill second HB 16QAM slot
            stringToTailBits(m_tailBitsStr_HB16QAM_2, codeWordLen, symbolOffset, symbolLen, ref m_tailBitsV);

            symbolOffset = symbolOffset + symbolLen;
            codeWordLen = 5; // 5 bits per symbol for HB 32QAM

            // Fill first HB 32QAM slot
            stringToTailBits(m_tailBitsStr_HB32QAM_1, codeWordLen, symbolOffset, symbolLen, ref m_tailBitsV);

            symbolOffset = symbolOffset + symbolLen;

            // Fill second HB 32QAM slot
            stringToTailBits(m_tailBitsStr_HB32QAM_2, codeWordLen, symbolOffset, symbolLen, ref m_tailBitsV);
        }

        /// <summary>
        /// Converts symbolLen code words from inStr into integers and writes them at symbolOffset
        /// onward in m_tailBitsFloatV. For example, with 3-bit words, "101110" gives 5 and 6, which
        /// the 8PSK mapping turns into 5 and 7. Other word lengths store the raw value, so "1111"
        /// stores 15.
        /// </summary>
        private void stringToTailBits(string inStr, int codeWordLen, int symbolOffset, int symbolLen, ref ManagedVector TailBitsSymbolV)
        {
            int cntSym, cntBit, tempInt;
            int stringIndx;
            Char setBitChar = '1';

			for (cntSym = 0; cntSym < symbolLen; cntSym++)
			{
				// The leftmost bit of each code word is the most significant bit of the symbol
				int offset;
                int tempSymbol = 0;

				// Starting weight for the first character of a word; for a 3-bit word it is 4,
				// then halves to 2 and 1.
				offset = (1 << (codeWordLen - 1));
                for (cntBit = 0; cntBit < codeWordLen; cntBit++)
                {
                    stringIndx = cntSym * codeWordLen + cntBit;
                    // Only '1' sets a bit; '0' and any other character leave it clear.
                    if (inStr[stringIndx] == setBitChar)
                    {
                        tempSymbol = tempSymbol + offset;
                    }
                    offset = offset / 2;
                }

                // Only 3-bit words go through the remapping. Every other format in createTailBitsV
                // uses 2, 4 or 5 bits, so a length of 3 identifies 8PSK.
                if (codeWordLen == 3)
				{
					tempInt =  changeSymbolMapping8Psk(tempSymbol);   // conversion between gray coding to Unitary symbol
				}
                else tempInt = tempSymbol;

                // Writes into the shared float array. Each call covers only its own range, leaving
                // the other slots as earlier calls left them.
                m_tailBitsFloatV[cntSym + symbolOffset] = tempInt;
            }
            // Each call sets Data to the same array, so after the last call in createTailBitsV the
            // vector refers to all 42 filled symbols.
            TailBitsSymbolV.Data = m_tailBitsFloatV;
        }


        /// <summary>
        /// Maps a 3-bit value through a fixed table in which each of 0 to 7 appears once as a
        /// result. For example, 7 (from "111") becomes 0 and 0 becomes 3. Any input outside 0 to 7
        /// falls to the default and returns 0, although stringToTailBits only passes values in that
        /// range.
        /// </summary>
        private int changeSymbolMapping8Psk(int inSymbol)
        {
            int outSymbol = 0;

            switch (inSymbol)
            {
                case 0: outSymbol = 3; break;
                case 1: outSymbol = 4; break;
                case 2: outSymbol = 2; break;
                case 3: outSymbol = 1; break;
                case 4: outSymbol = 6; break;
                case 5: outSymbol = 5; break;
                case 6: outSymbol = 7; break;
                case 7: outSymbol = 0; break;
                default: break;
            }

            return outSymbol;
        }
	}
}
