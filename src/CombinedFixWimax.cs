/*
 * Measures a burst-structured IQ capture in one pass: a single acquisition is sliced into bursts
 * by per-burst timing arrays, and each burst is analysed for channel power and PSD, SEM offset
 * margins and demodulation results from m_Bebop. Initialize builds the helpers, the Enabled setter
 * allocates or releases buffers, SetupTask configures the acquisition and marks bursts too short
 * to analyse, and Execute hands the run to m_Thread. After capture, ExecutePostAcqProcess copies
 * the data in GetPhysicsResults, runs DoMeasLoop and optionally AverageTxPower, then raises the
 * completed event. Settings and results live in m_Variables; enabling replaces the per-burst
 * settings arrays, so write them afterwards.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Collections;
using System.IO;

using Agilent.Common.MemoryManager;
using Agilent.SA.Utils;
using Agilent.SA.Types;
using Agilent.SA.RathMath;
using Agilent.SA.MAC;
using Agilent.SA.MAC.FFT;
using Agilent.SA.Dsp;
using Agilent.SA.InstInterfaces;
using Agilent.SA.SystemInternal;
using Agilent.SA.BackusDsp;

using Keysight.Ccl.Api.UI;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// Base class for combined WLAN spectrum, OFDM, DSSS, power and ext measurement engine
	/// allows captured data (from IQacqHandler/physics) can be passed among all measurements as appropriate which eliminates redundant acquisition or within same frequency band.
	/// Executes all types of measurements, one per each execute caller call
	/// </summary>
	[MacEngine("Single Acuisition Wlan Combined Measurement Class", "Measurement" )]
	public class CombinedFixWimax : MacIQMeasBase
	{

		#region Old variable name strings, use the constants instead. From MeasUI\MeasDemod.h

		// From MeasUI\MeasDemod.h
		public class NameStrings
		{
			/// <summary>
			/// Keys for m_Variables; each typed property below reads or writes its entry through
			/// one of these, so a key must match the Add call in ConstructVariables and the cast
			/// used where it is read, or the lookup fails at run time.
			/// </summary>
			public const string CWimaxOFDM 				= "CWimaxOFDM";

			/// <summary>
			/// The Sr entries are read-back results: GetPhysicsResults fills them from the
			/// acquisition handler after every usable capture, and ResetTracesAndScalarResults sets
			/// them to zero.
			/// </summary>
			public const string TriggerInterpolatorTimeSr                  = "TriggerInterpolatorTimeSr"; 
			public const string TriggerDelaySr                  = "TriggerDelaySr"; 
			public const string MaxRfEnvPower                  = "MaxRfEnvPower"; 
			public const string IqRawDataAllVr                  = "IqRawDataAllVr"; 
			public const string SampleRateSr                   = "SampleRateSr"; 
			/// <summary>
			/// Per-burst start times in seconds from the start of the capture;
			/// GetStartPointandLength adds the burst prefix to each to find where the burst lies in
			/// the IQ record.
			/// </summary>
			public const string CumulativeAcqTimeList                   = "CumulativeAcqTimeList";

			// rawdata
			public const string CaptureOffset                      = "CaptureOffset";
			/// <summary>
			/// Per-burst timing in seconds, index i describing burst i; DoMeasLoop reads entries 0
			/// to BurstNumber-1, while SetupTask reads all MAX_BURSTS of them.
			/// </summary>
			public const string BurstPrefixTimeArray               = "BurstPrefixTimeArray";   
			public const string BurstLengthTimeArray               = "BurstLengthTimeArray";
			public const string BurstNumber                        = "BurstNumber";
			public const string BurstType                          = "BurstType";
			public const string HoppingFreqList                    = "HoppingFreqList";
			public const string HoppingBoundaryOffset              = "HoppingBoudaryOffset";
			public const string GateRecovery				 	   = "GateRecovery";
			public const string GateSource							="GateSource";
			public const string GateType						   = "GateType";
			public const string GateSlope						   = "GateSlope";
			public const string FreqHoppingOn                      = "FreqHoppingOn";
			public const string RBWSetting                         = "RBWSetting";
			public const string RfEnvelopeOn					   = "RfEnvelopeOn";
			/// <summary>
			/// Search time in seconds for the burst-start search; zero, the default, skips the
			/// search in GetStartPointandLength.
			/// </summary>
			public const string ATU                             = "ATU";
			/// <summary>
			/// CaptureSuccess is written by ExecutePostAcqProcess on every pass, while BebopSuccess
			/// holds a one-element bool array from construction and reset.
			/// </summary>
			public const string BebopSuccess					   = "BebopSuccess";	
			public const string CaptureSuccess					   = "CaptureSuccess";
			public const string ErrorsAndWarnings                  = "ErrorsAndWarnings";



			// Present Profile
			public const string PresetProfile                               = "PresetProfile";

			// Tx POWER Model
			public const string TxPowerAverageState                             = "TxPowerAverageState";
			/// <summary>
			/// TxPowerResultsTable holds two values per burst plus four averaged values, and
			/// RfEnvelopeTrace refers to the per-sample envelope buffer after a capture.
			/// </summary>
			public const string TxPowerEnableList                               = "TxPowerEnableList";
			public const string SpectrumTrace 									= "SpectrumTrace";
			public const string RfEnvelopeTrace                                 = "RfEnvelopeTrace";
			public const string TxPowerResultsTable                             = "TxPowerResultsTable";

			
			


			// TX OUTPUT SPEC
			public const string SemFreqHopping                      = "SemFreqHopping";
			/// <summary>
			/// TxOutputSpecOn gates the SEM branch in DoMeasLoop and SetupTask, TxOutputEnableList
			/// chooses the bursts, and LimitValueRelArray holds the relative limit pairs.
			/// </summary>
			public const string TxOutputSpecOn                      = "TxOutputSpecOn";
			public const string LimitValueRelArray					= "LimitValueRelArray";
			public const string TxOutputEnableList                  = "TxOutputEnableList";
			public const string SemResultsTable                     = "SemResultsTable";
		

			// WIMAX
			public const string EVMUpperLimitArray				   = "EVMUpperLimitArray";
			public const string EVMLowerLimitArray				   = "EVMLowerLimitArray";
			public const string ModSpecFlatnessLimitUpper          = "ModSpecFlatnessLimitUpper";
			public const string ModSpecFlatnessLimitLower          = "ModSpecFlatnessLimitLower";
			public const string ModDiffFlatnessLimitUpper          = "ModDiffFlatnessLimitUpper";
			public const string ModDiffFlatnessLimitLower          = "ModDiffFlatnessLimitLower";
			public const string ModAccuracyOn                             = "ModAccuracyOn";
			public const string ModAccuracyAverageState					= "ModAccuracyAverageState";
			public const string ModAccuracyEnableList                               = "ModAccuracyEnableList";

			/// <summary>
			/// Demodulation parameters; TransferParameterVariablesToBebop copies each into the
			/// matching m_Bebop variable before every demodulation.
			/// </summary>
			public const string TrackAmplitude 					   = "TrackAmplitude";
			public const string TrackPhase						   = "TrackPhase";
			public const string TrackTiming						   = "TrackTiming";
			public const string BurstMode 						   = "BurstMode";
			public const string SrchLen							   = "SrchLen";
			public const string BWRatio							   = "BWRatio";
			public const string ModFormat						   = "ModFormat";
			public const string DataModSel						   = "DataModSel";
			public const string EqTraining						   = "EqTraining";
			public const string GuardInt						   = "GuardInt";
			public const string MeasInt							   = "MeasInt";
			public const string MeasOffset						   = "MeasOffset";
			public const string MirrorFreq 						   = "MirrorFreq";
			public const string ResLenSel						   = "ResLenSel";
			public const string ResLen 							   = "ResLen";
			public const string ResLenMax						   = "ResLenMax"; 
			public const string SubcarSel						   = "SubcarSel";
			public const string SubcarNum						   = "SubcarNum";
			public const string SubchanIdx						   = "SubchanIdx";
			public const string SymTimeAdj 						   = "SymTimeAdj";						
			/// <summary>
			/// Demodulation outputs: a scalar table with EVM_RESULT_PERBURST values per burst plus
			/// three arrays of per-burst vectors, all filled by TransferBebopResults.
			/// </summary>
			public const string ModScalerReslutsTable              = "ModScalerReslutsTable";
			public const string AbsSpecFlatnessVrTable             = "AbsSpecFlatnessVrTable";
			public const string DiffSpecFlatnessVrTable            = "DiffSpecFlatnessVrTable";
			public const string SubframeInfoVrTable                = "SubframeInfoVrTable";

		}
		#endregion


		#region Constans

		/// <summary>
		/// ConstructVariables also uses the lower bound as the default IFBW, which becomes the FFT
		/// span for bursts measured for power without SEM.
		/// </summary>
		public const double MIN_INFO_BW = 1.25e6;
		public const double MAX_INFO_BW = 25.0e6;
		/// <summary>
		/// Capacity of every per-burst list built by PrepareVectors; BurstNumber must not exceed
		/// it.
		/// </summary>
		private const int MAX_BURSTS = 36;
		private const int FREQ_HOP_MARGIN = 50;
		/// <summary>
		/// Sentinels written into result slots that were not computed; AverageTxPower skips power
		/// entries equal to INVALID_RESULT_VALUE, and several running maxima start from it.
		/// </summary>
		public const int INVALID_RESULT_INTVALUE = -999;
		public const double INVALID_RESULT_VALUE = -999.0;
		public const double INVALID_FREQ_VALUE = -9.99e9;
		/// <summary>
		/// Offset in dB added after taking 10*log10 of a squared voltage; for I=0.1 and Q=0 the
		/// power is 0.01, giving -20 + 10 = -10.
		/// </summary>
		public const float VOLTS_SQ_TO_0DBM_FOR_50OHM = 10.0f;
		/// <summary>
		/// Capacity of one spectrum trace; the composite SEM and limit buffers get three times
		/// this, 393216 points, because up to three burst spectra are placed side by side.
		/// </summary>
		public const int MAX_FFT_POINTS = 131072; 
		/// <summary>
		/// Capture capacity in complex samples, read once from IoUtils when the type loads;
		/// GetPhysicsResults rejects longer captures, and interleaved IQ buffers are allocated at
		/// twice this size.
		/// </summary>
		public static int MaxIQPoints 
		{ 
			get 
			{ 
				return m_maxIQPoints; 
			} 
		}
		private static int m_maxIQPoints = IoUtils.MaxIQPoints;
		
		/// <summary>
		/// Capacities for the per-burst demodulation buffers allocated in PrepareResources;
		/// TransferBebopResults only analyses flatness vectors of 201 and 200 values, and subframe
		/// info may use up to 8400 floats.
		/// </summary>
		public const int MAX_CHANNEL_ESTIMATION_LENGTH = 512;
		public const int MAX_NUM_OF_MOD_RES_LENGTH = 48 * 35;
		public const int MAX_SUBFRAME_INFO_LENGTH = 48 * 175;

		/// <summary>
		/// Scale applied to the symbol-clock error from m_Bebop before it is stored: a raw 0.5 is
		/// stored as 500000.
		/// </summary>
		public const double CHANNEL_PSD_BW = 1.0e6;
		public const int STD_SEM_OFFSET = 3;
		/// <summary>
		/// Number of zero complex samples placed ahead of each burst handed to m_Bebop: DoMeasLoop
		/// zeroes the first 100 floats, 50 I/Q pairs, and adds this count to AcquisitionPoints.
		/// </summary>
		public const int ZEROS_TO_BEBOP = 50;
		/// <summary>
		/// TransferBebopResults analyses absolute flatness only when m_Bebop returns exactly this
		/// many interleaved I/Q pairs, 402 floats, with the centre at index 100.
		/// </summary>
		public const int USEFUL_SUBCARRIER = 201;
		/// <summary>
		/// Block size in floats for doBurstSearch; 32 floats are 16 interleaved I/Q samples, and
		/// the detection threshold is divided by its square root.
		/// </summary>
		public const int SYMBOLWIDTH = 32;
		public const double N0 = 0.000125;
		/// <summary>
		/// Slots per burst in ModScalerReslutsTable: 0 frequency error, 1 scaled clock error, 2 and
		/// 3 EVM in dB and raw, 4 IQ offset in dB, 5 to 8 absolute flatness margin, value, index
		/// and flag, 9 to 12 the same for differential flatness.
		/// </summary>
		public const int EVM_RESULT_PERBURST = 13;

		#endregion

		#region Enums

		public enum BurstTypeMode
		{
			STATIC,
			DYNAMIC
		}
		public enum FilterType
		{
			SyncTuned5,
			Flattop
		}
		
		/// <summary>
		/// Averaging modes, each tagged with the SCPI and GUI name used to present it.
		/// </summary>
		public enum ModAverage
		{
			[ScpiName("RMS")][GuiName("PowerAverage")]
			PowerAverage=0,
			[ScpiName("LOG")][GuiName("LogPowerAverage")]
			LogPowerAverage=1
		}
		
		public enum TxpMeasMethod
		{
			AboveThresholdLvl,
			MeasuredBurstWidth
		}
		#endregion

		#region Member Variables

		/// <summary>
		/// Set at the end of Dispose so a second call returns at once.
		/// </summary>
		private bool m_disposed					   = false;
		/// <summary>
		/// Raised by OnBebopDone when m_Bebop signals Completed; ExecuteDemodMeasurement transfers
		/// results only if it is already true when m_Bebop.Execute returns, then clears it, and
		/// Execute clears it before each run.
		/// </summary>
		private bool m_BebopSucess				   = false;
		
		/// <summary>
		/// Cleared in SetupTask; while true, Execute returns without starting a measurement.
		/// </summary>
		private bool m_isOptionInvalid			   = false;

		/// <summary>
		/// Per-burst flags rebuilt by SetupTask: a true power entry skips the FFT, power and SEM
		/// work for that burst, a true EVM entry skips its demodulation; the arrays are returned
		/// live through IsPowerInvalid and IsEvmInvalid.
		/// </summary>
		private bool[] m_isPowerInvalid = new bool[MAX_BURSTS];
		private bool[] m_isEvmInvalid = new bool[MAX_BURSTS];

		/// <summary>
		/// The wrapped Completed handler is kept so Dispose can remove exactly the delegate
		/// Initialize added.
		/// </summary>
		private OFDMEvmBebopHandler		  m_Bebop						   = null;
		private EventHandler              m_BebopCompletedEventHandler  = null;

		/// <summary>
		/// Created in Initialize: m_FftConductor windows and transforms a burst slice, and
		/// m_FftResultsConductor turns its output into log and linear magnitude traces.
		/// </summary>
		private FftConductor				m_FftConductor					= null;
		private FftResultsConductor			m_FftResultsConductor			= null;
		
		/// <summary>
		/// Shared by every burst and SEM group; each use assigns a trace and calls
		/// SetupChannelPowerEngine before Execute.
		/// </summary>
		private ChannelPowerEngine			m_channelPowerEngine = null;





		/// <summary>
		/// Serialises Setup, the Enabled setter and the thread signal in Execute, so buffers are
		/// not allocated or released while a setup or execute request is being issued.
		/// </summary>
		private object m_lock = new object();
		// capture time test 

		private int m_actualAcquisitionPoints					= 0;
		/// <summary>
		/// Copied from the acquisition handler in GetPhysicsResults; the sample rate is the
		/// reciprocal of the interval and drives every time-to-point conversion in the burst code.
		/// </summary>
		private double m_sampleInterval							= 0.0;
		private double m_sampleRate								= 0.0;
		private double m_actualIfBw								= 0.0;

		/// <summary>
		/// Offset segment edges as multiples of PresetProfile: segment i runs from element i to
		/// i+1, so at 10 MHz the three segments span 4.75 to 5.45, 5.45 to 9.75 and 9.75 to 14.45
		/// MHz from the carrier.
		/// </summary>
		private double[] m_offsetIbw							= new double[]	{0.475, 0.545, 0.975, 1.445};

		private ArraySegmentEx<float> m_iqRawDataVr										= new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_iqRawDataAllVr									= new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_fftDataInVolts									= new ArraySegmentEx<float>();
		/// <summary>
		/// One log-magnitude spectrum per burst; grouped SEM reads spectra of earlier bursts, so
		/// each must survive until its group's last burst is processed.
		/// </summary>
		private ArraySegmentEx<float>[] m_spectrumTrace									= new ArraySegmentEx<float>[MAX_BURSTS].Initialize(()=> new ArraySegmentEx<float>());
		/// <summary>
		/// Composite trace for SEM, one spectrum or three side by side, which ExecuteSemMeasurement
		/// and ExecuteMinMarginMeasurement index from its centre.
		/// </summary>
		private ArraySegmentEx<float> m_spectrumTraceAll								= new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_spectrumTracWatt								= new ArraySegmentEx<float>();
		/// <summary>
		/// Per-sample envelope in dB, filled only when RfEnvelopeOn is true.
		/// </summary>
		private ArraySegmentEx<float> m_rfEnvelope										= new ArraySegmentEx<float>();
		/// <summary>
		/// Limit line for one offset segment, one point per trace point in the segment, rebuilt for
		/// each segment by CreateOffsetLimitTrace.
		/// </summary>
		private ArraySegmentEx<float> m_limitRelTrace									= new ArraySegmentEx<float>();
		/// <summary>
		/// The same arrays are registered in m_Variables, so results written into them are what the
		/// table properties return.
		/// </summary>
		private ArraySegmentEx<float>[] m_subframeInfo									= new ArraySegmentEx<float>[MAX_BURSTS].Initialize(()=> new ArraySegmentEx<float>()) ;
		private ArraySegmentEx<float>[] m_absSpecFlatness								= new ArraySegmentEx<float>[MAX_BURSTS].Initialize(()=> new ArraySegmentEx<float>());
		private ArraySegmentEx<float>[] m_diffSpecFlatness								= new ArraySegmentEx<float>[MAX_BURSTS].Initialize(()=> new ArraySegmentEx<float>());

		#endregion

		#region Constructor


		public CombinedFixWimax()
			: base()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "CombinedWlanMac","CWimaxOFDM");
		}

		/// <summary>
		///	This member ConstructsVariables upon object instantiation
		/// </summary>
		protected override void ConstructVariables()
		{
			// The table is cleared first, the base then adds its common entries, and the three
			// indexer writes below rely on those entries existing; every key added afterwards is
			// specific to this engine.
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ConstructVariables","CWimaxOFDM");
			m_Variables.Clear();
			base.ConstructVariables();
			
			// One-element placeholders; a single instance is shared by many keys until
			// PrepareVectors gives the per-burst lists their own MAX_BURSTS arrays.
			double[] dblArrayEmpty = new double[1];
			float[] fltArrayEmpty = new float[1];
			int[] intArrayEmpty = new int[1];
			bool[] boolArrayEmpty = new bool[1];
			
          
			#region Create default variables and assign the initial values
			// Defaults: 100 microseconds of acquisition starting 100 microseconds before the
			// trigger, at the minimum IF bandwidth.
			m_Variables["AcquisitionTime"].Value = 0.0001; 
			m_Variables["IFBW"].Value = MIN_INFO_BW;
			m_Variables["TriggerDelay"].Value =  -0.0001;
			
			
			m_Variables.Add(NameStrings.TriggerInterpolatorTimeSr, 0.0 );
			m_Variables.Add(NameStrings.TriggerDelaySr, 0.0 );
			m_Variables.Add(NameStrings.SampleRateSr, 0.0);
			m_Variables.Add(NameStrings.MaxRfEnvPower, INVALID_RESULT_VALUE);
			// Stays null until the first usable capture replaces it with the capture buffer.
			m_Variables.Add(NameStrings.IqRawDataAllVr, null);
			m_Variables.Add(NameStrings.RfEnvelopeOn, false);
			m_Variables.Add( NameStrings.CumulativeAcqTimeList, dblArrayEmpty);
			


			// burst
			m_Variables.Add( NameStrings.CaptureOffset, 0.0);
			m_Variables.Add( NameStrings.BurstPrefixTimeArray, dblArrayEmpty);
			m_Variables.Add( NameStrings.BurstLengthTimeArray, dblArrayEmpty);
			m_Variables.Add( NameStrings.BurstNumber, 1);
			m_Variables.Add( NameStrings.BurstType, 0);
			m_Variables.Add( NameStrings.HoppingFreqList, dblArrayEmpty);
			m_Variables.Add( NameStrings.GateRecovery, 0.001);
			m_Variables.Add( NameStrings.GateSource, ListInfo.ListInfoGateSource.None);
			m_Variables.Add( NameStrings.GateSlope, PhysicsEnums.GatePolarity.Positive);
			m_Variables.Add( NameStrings.GateType, PhysicsEnums.GateControl.Level);
			m_Variables.Add( NameStrings.FreqHoppingOn, false);
			
			m_Variables.Add( NameStrings.TxOutputSpecOn, false);
			m_Variables.Add( NameStrings.ATU, 0.0);
			m_Variables.Add( NameStrings.RBWSetting, 100.0e3);

			// A literal key, read and written by the BebopServer property.
			m_Variables.Add( "BebopServer", null);
			m_Variables.Add( NameStrings.BebopSuccess, boolArrayEmpty);
			m_Variables.Add( NameStrings.CaptureSuccess, false);


			// power/EVM Present Profile
			m_Variables.Add( NameStrings.PresetProfile, 10.0e6);

			// power
			m_Variables.Add( NameStrings.TxPowerAverageState, true);
			m_Variables.Add( NameStrings.TxPowerEnableList, boolArrayEmpty);
			m_Variables.Add( NameStrings.SpectrumTrace, null);
			m_Variables.Add( NameStrings.RfEnvelopeTrace, null);
			m_Variables.Add( NameStrings.TxPowerResultsTable, dblArrayEmpty);
			
			// TxOutputSpectrum
			m_Variables.Add( NameStrings.SemFreqHopping, false);
			m_Variables.Add( NameStrings.LimitValueRelArray, dblArrayEmpty);
			m_Variables.Add( NameStrings.TxOutputEnableList, boolArrayEmpty);
			m_Variables.Add( NameStrings.SemResultsTable, dblArrayEmpty);


			// EVM limits
			m_Variables.Add( NameStrings.EVMUpperLimitArray, dblArrayEmpty);
			m_Variables.Add( NameStrings.EVMLowerLimitArray, dblArrayEmpty);
			m_Variables.Add( NameStrings.ModSpecFlatnessLimitUpper, dblArrayEmpty);
			m_Variables.Add( NameStrings.ModSpecFlatnessLimitLower, dblArrayEmpty);
			m_Variables.Add( NameStrings.ModDiffFlatnessLimitUpper, 0.0);
			m_Variables.Add( NameStrings.ModDiffFlatnessLimitLower, 0.0);
			m_Variables.Add( NameStrings.ModAccuracyOn, false);
			m_Variables.Add( NameStrings.ModAccuracyAverageState, false);
			m_Variables.Add( NameStrings.ModAccuracyEnableList, boolArrayEmpty);

			// WIMAX
			m_Variables.Add( NameStrings.BurstMode, false);
			m_Variables.Add( NameStrings.TrackAmplitude, false);
			m_Variables.Add( NameStrings.TrackPhase, true);
			m_Variables.Add( NameStrings.TrackTiming, false);
			// SrchLen defaults to 4.8 ms; SetupTask also uses it as the shortest burst accepted
			// for demodulation.
			m_Variables.Add( NameStrings.SrchLen, 0.0048);
			m_Variables.Add( NameStrings.BWRatio, 1.0);
			m_Variables.Add( NameStrings.ModFormat, OFDMEvmBebopHandler.DataModFmtType.BPSK);
			m_Variables.Add( NameStrings.DataModSel, OFDMEvmBebopHandler.BurstInfoSelType.AUTO);
			m_Variables.Add( NameStrings.EqTraining, OFDMEvmBebopHandler.EqTraininType.CHAN_EST);
			m_Variables.Add( NameStrings.GuardInt, 0.25);
			m_Variables.Add( NameStrings.MeasInt, 60);
			m_Variables.Add( NameStrings.MeasOffset, 0);
			m_Variables.Add( NameStrings.MirrorFreq, false);
			m_Variables.Add( NameStrings.ResLenSel, OFDMEvmBebopHandler.BurstInfoSelType.DECODE);
			m_Variables.Add( NameStrings.ResLen, 60);
			m_Variables.Add( NameStrings.ResLenMax, 60);
			m_Variables.Add( NameStrings.SubcarSel, OFDMEvmBebopHandler.SubCarSelTyp.ALL);
			m_Variables.Add( NameStrings.SubcarNum, 1);
			m_Variables.Add( NameStrings.SubchanIdx, 16);
			m_Variables.Add( NameStrings.SymTimeAdj, -3.125);				
			
			m_Variables.Add( NameStrings.ModScalerReslutsTable, dblArrayEmpty);
			// The field arrays themselves are stored, so entries written by TransferBebopResults
			// appear in the table without reassignment.
			m_Variables.Add( NameStrings.SubframeInfoVrTable, m_subframeInfo); 
			m_Variables.Add( NameStrings.AbsSpecFlatnessVrTable, m_absSpecFlatness);
			m_Variables.Add( NameStrings.DiffSpecFlatnessVrTable, m_diffSpecFlatness);
		
			#endregion	
		}

		/// <summary>
		/// Dispose this object
		/// </summary>
		/// <param name="disposing">Boolean value used to detrermine wheter is being disposed</param>
		protected override void Dispose(bool disposing)
		{
			// Later calls return here, since m_disposed is set at the end.
			if (m_disposed)
				return;

			
			if (disposing)
			{
				if (m_FftConductor != null)
					m_FftConductor.Dispose();

				// The stored wrapper from Initialize is removed before m_Bebop is disabled and
				// disposed.
				if (m_Bebop != null)
				{
					m_Bebop.Completed -= m_BebopCompletedEventHandler;
					m_Bebop.Enabled = false;
					m_Bebop.Dispose();
				}
				if (m_channelPowerEngine != null )
				{
					m_channelPowerEngine.Dispose();
				}


			}
			// References are dropped whether or not disposing is true, and before base.Dispose
			// runs.
			m_FftConductor = null;
			m_Bebop = null;
			m_channelPowerEngine = null;
			
			base.Dispose(disposing);
			m_disposed = true;
		}

		#endregion	
			
		#region Interface: Public Method
		
		public override bool Enabled
		{
			get { return m_Enabled; }
			// The base is updated first, then m_Bebop, then under m_lock buffers are allocated or
			// released; both paths use objects created in Initialize, so this must not run before
			// it, and enabling also replaces the per-burst settings arrays through PrepareVectors.
			set
			{
				// call the base class enabled
				base.Enabled = value;
				// enable/disable all local objects when this MeasEngine is enabled/disabled
				m_Bebop.Enabled = value;
				lock (m_lock)
				{

					if (value)
					{
						// mac enabled so prepare all the resources in advance so as to shorten setup time
						PrepareResources();
					}
					else
					{
						// if not enabled we can release any transient resources
						ReleaseResources();
					}
				}
			}
		}
		

		/// <summary>
		/// Overrides MACIQBase.cs Initialize to configure external resources and pass along a reference to the external
		/// array manager used by this component to any conponents of this object that allocate memory
		/// Note this method gets called only once when the measurement starts up
		/// </summary>
		/// <param name="handler">Specify switch to turn tracing on or off</param>
		public override void Initialize(IMac handler)
		{
			
			// Order: base setup, then m_Bebop, a results reset and the parameter copy, then the
			// FFT and channel power objects; m_Bebop must exist before InitializeParams because
			// the copy writes into its variables.
			base.Initialize(handler);
			ArrayManager<float> arrayManagerMac = GetArrayManagerMac<float>();
			ArrayManager<double> arrayManagerMacDbl = GetArrayManagerMac<double>();
			
			// m_Bebop is built from the BebopServer property, so BebopServer must be set before
			// Initialize; a second Initialize reuses the existing instance.
			if (m_Bebop == null)
				m_Bebop = new OFDMEvmBebopHandler(BebopServer);

			m_Bebop.AddParentArrayManagerObserver(ArrayManagerObserver);
			m_Bebop.Initialize(handler);
			m_BebopCompletedEventHandler = EventHandlerFactory.Create(new EventHandler(OnBebopDone), true);
			m_Bebop.Completed += m_BebopCompletedEventHandler;

			// Results return to their one-element placeholders here, so the per-burst arrays need
			// PrepareVectors, reached by enabling, before SetupTask can index them.
			ResetTracesAndScalarResults();
			InitializeParams();

			// Writes the backing field, not the Enabled property, so no buffers are allocated and
			// PrepareVectors does not run here.
			m_Enabled = true;

			m_FftConductor = new FftConductor();
			m_FftConductor.AddParentArrayManagerObserver(ArrayManagerObserver);
			// Given the capture capacity so it can size its buffers for the largest capture.
			m_FftResultsConductor = new FftResultsConductor(arrayManagerMac, m_maxIQPoints);

			m_channelPowerEngine = new ChannelPowerEngine();
		}

		
		/// <summary>
		/// Called from Initialize; SampleRateSr is still 0.0 then, so m_Bebop receives a zero
		/// SmpFreq until a capture has been made.
		/// </summary>
		private void InitializeParams()
		{
			// set defaults for the acqHandler variables
			 SetupParameterForIqAcqHandler();
			
			// setup default for bebop
			TransferParameterVariablesToBebop();
			

		}

		/// <summary>
		/// Overrides MACIQBase.cs Setup to configure the measurement.  This method is called each time
		/// a measurement is started running.  This should (must) be overridden methods should call base.Setup
		/// at the end of the method
		/// </summary>
		public override void Setup()
		{
			// Returns quietly when disabled, leaving the previous setup in place.
			if (!m_Enabled)
				return;

			m_Aborted = false;	// note this gets set to true when Abort method called
			// Under m_lock so SetupTask cannot interleave with the Enabled setter allocating or
			// releasing buffers.
			lock (m_lock)
			{
				SetupTask();
			}
		}

		/// <summary>
		/// Overrides MACIQBase.cs Setup - This method is called each time this object is setup and allows
		/// for child classes of MACIQBase to perform specific actions
		/// </summary>
		protected override void SetupTask()
		{
			// bTemp is always true, so each |= below simply sets the flag.
			bool bTemp =true;
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetupTask", "CWimaxOFDM");

			// Initialize IO Params
			SetPhysicsIOParams();


			// Flags are cleared every setup, so a burst marked earlier is judged again against the
			// current settings.
			m_isOptionInvalid = false;

			for (int i = 0; i<MAX_BURSTS; i++)
			{
				m_isPowerInvalid[i] = false;
				m_isEvmInvalid[i] = false;
			}
			
			// calculate trigger offset
			double triggerOffset = 0.0;

			// Acquisition parameters are pushed before the filter shape and trigger delay are set
			// and before both Setup calls.
			SetupParameterForIqAcqHandler();
			FilterShape = PhysicsEnums.RBWType.FlatTop;
			
			// triggerOffset is 0.0, so the handler receives TriggerDelay unchanged.
			m_IQAcqHandler.TriggerDelay = TriggerDelay + triggerOffset;

			m_IQAcqHandler.Setup();
			m_Bebop.Setup();
			
			
			// Example: with RBWSetting 100 kHz and a window ratio of 4 the window lasts 4 / 100000
			// = 40 microseconds, and an enabled 30 microsecond burst is marked power-invalid.
			double windowLenInSeconds =	GetWindowLengthInSeconds();

			// create validity table before measurements
			if (!TxOutputSpecOn)
			{
				// Loops over all MAX_BURSTS, not BurstNumber, so TxPowerEnableList and
				// BurstLengthTimeArray must already hold MAX_BURSTS entries, as PrepareVectors
				// gives them.
				for (int i = 0; i < MAX_BURSTS; i++)
				{
					if (TxPowerEnableList[i] && BurstLengthTimeArray[i] < windowLenInSeconds)
						m_isPowerInvalid[i] |= bTemp;
				}
			}
			else
			{
				// With SEM on, a burst enabled for power or for SEM is marked when shorter than
				// one window, since both use the same spectrum.
				for (int i = 0; i < MAX_BURSTS; i++)
				{
					if (TxPowerEnableList[i] && BurstLengthTimeArray[i] < windowLenInSeconds)
						m_isPowerInvalid[i] |= bTemp;
					if (TxOutputEnableList[i] && BurstLengthTimeArray[i] < windowLenInSeconds)
						m_isPowerInvalid[i] |= bTemp;
				}
			}

			// A burst shorter than SrchLen is not demodulated; with the 4.8 ms default, an enabled
			// 3 ms burst is marked EVM-invalid.
			if (ModAccuracyOn)
			{
				for (int i = 0; i < MAX_BURSTS; i++)
				{
					if (ModAccuracyEnableList[i] && BurstLengthTimeArray[i] < SrchLen)
						m_isEvmInvalid[i] = true;
				}
			}

            // clear Dirty 
            m_IoSettings.Dirty = false;
		}

		/// <summary>
		/// Overrides MACIQBase.cs Execute to accept as many measurements as appropriate for this MAC
		/// This method gets called as many times as an external measurement client wishes to acquire
		/// If a full acquisition is deemed necessary as opposed to re-analysis.  i.e. demodulations
		/// </summary>
		public override void Execute()
		{
			// Any of the three conditions skips the run, leaving the previous results in place.
			if (!m_Enabled || m_Aborted  || m_isOptionInvalid)
				return;
			// Copy Trigger Level to iqAcqHandler changes
			double srcTriggetLevel = (double) m_Variables["TriggerLevel"].Value;
			// The trigger level is copied to the acquisition handler only when it differs from the
			// handler's value.
			double curTrigLevel = (double)m_IQAcqHandler.Variables["TriggerLevel"].Value;

			if (srcTriggetLevel != curTrigLevel)
			{
				m_IQAcqHandler.Variables["TriggerLevel"].Value = srcTriggetLevel;
				LogMessage("TrigLevel Updated, " + srcTriggetLevel.ToString() + "," + curTrigLevel.ToString());
			}
			m_IQAcqHandler.ElecAttBypass = false;
			
			// Cleared here and replaced by a copy of the handler's bits after capture.
			StatusBits.Clear();


			// Cleared so a completion left from an earlier run cannot count as success for this
			// one.
			m_BebopSucess = false;

			lock (m_lock)
			{
				// The measurement continues on m_Thread; the signal is sent under m_lock so it
				// does not overlap a Setup or an Enabled change.
				m_Thread.SignalEvent("Execute");
			}
		}





		/// <summary>
		/// Overrides MACIQBase.cs Execute to set the various variables 
		/// This method gets called by the acqusition thread and a catch is made
		/// if  MAC.Aborted is true then that child class of this which is
		/// now executing a task slated for aborting execution of the m_Thread should just return silently
		/// Note MAC.Abortyed = false is always set on each execution of the Execute method MAC host
		/// </summary>
		protected override void ExecuteTask()
		{
			if (m_Aborted)
				// do not continue execution of this child class method
				return;
			base.ExecuteTask();
		}

		/// <summary>
		/// This member overrides MACBase.cs AbortTask and aborts the channel power engine and the bebop handler
		/// Sent whenever an Abort signal or event is triggered from an external source.  MAC shall determine if it needs to
		/// kill its thread of execution to restart or simplyt to return silently
		/// </summary>
		protected override void AbortTask()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "AbortTask", "CWimaxOFDM");
			// The flag is set before the sub-engines are aborted, so DoMeasLoop and
			// ExecutePostAcqProcess stop at their next check.
			m_Aborted = true;


			if (m_channelPowerEngine != null)
				m_channelPowerEngine.Abort();
			if (m_Bebop != null)
				m_Bebop.Abort();
			base.AbortTask();		// parent abort always gets called
		}

		/// <summary>
		/// Overrides MACIQBase.cs ExecutePostAcqProcess which gets called super quick after the IQAcqHandler
		/// returns data into the GetPhysicsResultsMethod.
		/// This member integrates all computation calls and results that correspond to any and all measurement contained by
		/// this MAC Engine.
		/// </summary>
		protected override void ExecutePostAcqProcess()
		{
			// Sequence: log acquisition errors, copy status bits, copy the capture, analyse
			// bursts, average power, raise the completed event. The event is raised also when the
			// capture was unusable, so listeners must check CaptureSuccess; only an abort
			// suppresses it.
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecutePostAcqProcess", "CWimaxOFDM");

			if (m_Aborted)
				return;

			#region errors and warnings handling
			// Errors and warnings are only logged; they do not stop the analysis below.
			if (m_IQAcqHandler.ErrorsAndWarnings.Count != 0)
			{
				Hashtable errorsAndWarnings = m_IQAcqHandler.ErrorsAndWarnings;
				foreach (object key in errorsAndWarnings.Keys)
				{
					// Keys are unboxed as int, so the handler's table must be keyed by int codes.
					int errorCode = (int)key;
					string errorMessage = errorsAndWarnings[errorCode].ToString();
					// call a Service to log the error
					SA.SystemInternal.MessageLogger.Instance.Publish("CWimaxOFDM.ExecutePostAcqProcess: Physics error " + errorMessage, EventLogEntryType.Warning);

				}

			
			}
			#endregion
			
			

			// Meas Status Bits
			{
				// Cloned so later changes to the handler's bits do not alter the status reported
				// for this run.
				StatusBits = (Hashtable)m_IQAcqHandler.StatusBits.Clone();
				
			}


			// On failure the result tables keep their values from the previous run, since
			// DoMeasLoop, which resets them, does not run.
			if (!GetPhysicsResults())
			{
				m_Variables[NameStrings.CaptureSuccess].Value = false;
			}
			else 
			{	
				m_Variables[NameStrings.CaptureSuccess].Value = true;

				// do the actual data analysis work here
				if (m_Aborted) 
					return;
				
				DoMeasLoop();
				
				// Averages over the bursts of this single capture, writing slots 72 to 75 of
				// TxPowerResultsTable.
				if (TxPowerAverageState)
					AverageTxPower();
				}


			if (!m_Aborted)
			{
				// SAInputOutputPropertiesBase.cs provides AcqCompletedEvent for notification to the GUI,
				// plot displays, and Client dispatches as utilized by the SADispatcherObject
				SafeInvokeCompletedEvent(this, EventArgs.Empty);
			}
	
		}

		/// <summary>
		/// This member function provides the IQAcqHandler to perform GetPhysicsResults via SASystem
		/// and after the IQAcqHandler successfully returns results a true value is returned or if failed a false
		/// value is returned
		/// </summary>
		/// <returns>a true/false value is returned based on GetPhysicsResults sucess</returns>
		private bool GetPhysicsResults()
		{
			// 保存原始的IQ数据
			if ((m_IQAcqHandler == null) || (m_IQAcqHandler.DataFloat == null))
			{
				SA.SystemInternal.MessageLogger.Instance.Publish("CWimaxOFDM.GetPhysicsResults: Couldn't IQ captured correctly.", EventLogEntryType.Warning);
				return false;
			}
			
			// Example: a 50 ns sample interval gives a 20 MHz rate, at which the burst code turns
			// 1 ms into 20000 points.
			m_actualAcquisitionPoints = m_IQAcqHandler.ActualAcquisitionPoints;
			m_sampleInterval = m_IQAcqHandler.SampleInterval;
			m_sampleRate = 1.0 / m_sampleInterval;
			m_actualIfBw = m_IQAcqHandler.ActualIFBw;


			if (m_IQAcqHandler.DataFloat.Length < 2 * m_actualAcquisitionPoints || m_actualAcquisitionPoints > m_maxIQPoints)
			{
				SA.SystemInternal.MessageLogger.Instance.Publish("CWimaxOFDM.GetPhysicsResults: Couldn't IQ captured correctly.", EventLogEntryType.Warning);
				return false;
			}
			// Resized to exactly 2N floats, so later reads must stay below that length.
			m_iqRawDataAllVr.Resize(2 * m_actualAcquisitionPoints);
			m_iqRawDataAllVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, 2*m_actualAcquisitionPoints);
			
			// Envelope in dB per sample: I=0.1, Q=0 gives 0.01, then -20 + 10 = -10. A zero sample
			// gives negative infinity, which never becomes the maximum, and the maximum stays
			// INVALID_RESULT_VALUE if no sample exceeds -999.
			if (RfEnvelopeOn) 
			{
				double maxRfEnvPower = INVALID_RESULT_VALUE;
				m_rfEnvelope.Resize(m_actualAcquisitionPoints);
				
				

				for (int i = 0; i < m_actualAcquisitionPoints; i++)
				{
					// The squared magnitude is stored first and then overwritten in place with its
					// dB value.
					m_rfEnvelope[i] = (float)(m_iqRawDataAllVr[2 * i] * m_iqRawDataAllVr[2 * i] + m_iqRawDataAllVr[2 * i + 1] * m_iqRawDataAllVr[2 * i + 1]);
					
					double maxRfEnvelope_dBm = 10 * Math.Log10(m_rfEnvelope[i]) + VOLTS_SQ_TO_0DBM_FOR_50OHM;
					m_rfEnvelope[i] = (float)maxRfEnvelope_dBm;

					if (m_rfEnvelope[i] > maxRfEnvPower)
						maxRfEnvPower = m_rfEnvelope[i];
				}
				m_Variables[NameStrings.MaxRfEnvPower].Value = maxRfEnvPower;
			}

			m_Variables["ActualAcquisitionPoints"].Value = m_actualAcquisitionPoints;
			m_Variables["ActualIFBW"].Value = m_actualIfBw;
			m_Variables["SampleInterval"].Value = m_sampleInterval;
			m_Variables["ActualAcqTime"].Value = m_IQAcqHandler.ActualAcqTime;



			m_Variables[NameStrings.SampleRateSr].Value = m_sampleRate;
			
			
			m_Variables[NameStrings.TriggerInterpolatorTimeSr].Value = m_IQAcqHandler.TriggerInterpolatorTime;
			m_Variables[NameStrings.TriggerDelaySr].Value = m_IQAcqHandler.TriggerDelay;
			
			// IQ 保存
			m_Variables[NameStrings.IqRawDataAllVr].Value = m_iqRawDataAllVr;
			// Assigned whether or not RfEnvelopeOn is true; when it is false the trace holds
			// whatever the envelope buffer last contained.
			m_Variables[NameStrings.RfEnvelopeTrace].Value = m_rfEnvelope;
			
			
			return true;
		}
		

		/// <summary>
		/// For each burst: locate it, measure power and SEM from an FFT of its first window if it
		/// is power-valid, then demodulate it if enabled, EVM-valid and within its power bounds. A
		/// burst running past the end of the capture stops the loop, leaving that burst and all
		/// later ones at INVALID_RESULT_VALUE.
		/// </summary>
		private void DoMeasLoop()
		{
			// TxPower, Spectrum, EVM
			int fftLengthInPoints = 0;
			if (m_Aborted)
				return;

			// clear results for all bursts
			for (int i = 0; i < TxPowerResultsTable.Length; i++)
				TxPowerResultsTable[i] = INVALID_RESULT_VALUE;
			// Every slot, including the averages at 72 to 75 and all SEM slots, starts at
			// INVALID_RESULT_VALUE, so a burst skipped below keeps the sentinel and AverageTxPower
			// ignores it.
			for (int i = 0; i < SemResultsTable.Length; i++)
				SemResultsTable[i] = INVALID_RESULT_VALUE;
			for (int i = 0; i < ModScalerReslutsTable.Length; i++)
				ModScalerReslutsTable[i] = INVALID_RESULT_VALUE;
			for (int i = 0; i < MAX_BURSTS; i++)
				m_subframeInfo[i].Resize(0);

			

			// Example: a window ratio of 4 at RBWSetting 100 kHz and a 50 ns interval gives 4 /
			// 100000 / 0.00000005 = 800 points per FFT window.
			fftLengthInPoints = GetWindowLengthInPoints();
			// Grouping state for SEM with SemFreqHopping: 0 means no group is open, 1 and 2 mean
			// one or two consecutive SEM-enabled bursts are waiting for their group to close.
			int TxpConsecutiveCounter = 0;




			
			// BurstNumber must not exceed the length of the per-burst lists, MAX_BURSTS after
			// PrepareVectors.
			for (int burstIndex = 0; burstIndex < BurstNumber; burstIndex++)
			{
				// start, stop start is the 0-based
				int startPoint		= 0;
				int lengthAdjust	= 0;
				GetStartPointandLength(burstIndex, out startPoint, out lengthAdjust);
				int tempStart = startPoint; 
				int tempLength = lengthAdjust;
				// The whole remaining loop is abandoned, not only this burst; AverageTxPower still
				// runs afterwards over the bursts already measured.
				if (tempStart + tempLength > m_actualAcquisitionPoints)
				{
					SA.SystemInternal.MessageLogger.Instance.Publish("CWimaxOFDM.DoMeasLoop: capture lenth " + m_actualAcquisitionPoints.ToString() + " is not enough", EventLogEntryType.Warning);
					return;
				}

				if (!m_isPowerInvalid[burstIndex])
				{
					// A burst shorter than one FFT window is analysed over its own length, and
					// the rbw branch below handles that short burst.
					int copyLengthInPoints = fftLengthInPoints;
					if (tempLength < fftLengthInPoints)
						copyLengthInPoints = tempLength;

					// trunk iqdata
					m_iqRawDataAllVr.CopyTo(m_iqRawDataVr, tempStart * 2, 0, copyLengthInPoints*2, true);

					double fftSpan;
					// Span choice: SEM with SemFreqHopping uses one PresetProfile, SEM without it
					// three, and power alone uses IFBW; at a 10 MHz profile that is 10 MHz or 30
					// MHz.
					if (TxPowerEnableList[burstIndex] || (TxOutputSpecOn && TxOutputEnableList[burstIndex]))
					{
						if (TxOutputSpecOn && TxOutputEnableList[burstIndex])
						{
							if (SemFreqHopping)
								fftSpan = PresetProfile;
							else
								fftSpan = 3.0 * PresetProfile;
						}
						else
							fftSpan = IFBW;


	



						// CalculateSampleRate runs before the FFT, and the SampleRate it leaves is
						// read below for the short-burst RBW.
						m_FftResultsConductor.CalculateSampleRate(m_sampleInterval, fftSpan);
						DoFft();
						m_FftResultsConductor.CalculateFftResults(m_fftDataInVolts);



						double noiseBwToAbsBwRatio = FourierTransform.WindowBw3dB[(int)BackusDsp.WindowType.FLAT_TOP_4_0];

						double rbw;
						// For a short burst the RBW follows from the shortened window instead of
						// RBWSetting: a ratio of 4, a 20 MHz rate and 400 windowed points give 4 x
						// 20000000 / 400 = 200 kHz.
						if (tempLength < fftLengthInPoints)
						{
							rbw = noiseBwToAbsBwRatio * m_FftResultsConductor.SampleRate / (m_FftConductor.WindowedData.Length / 2);

						}
						else
						{
							rbw = (double)m_Variables[NameStrings.RBWSetting].Value;
						}
						// data move
						double validSpan = m_sampleRate * m_FftResultsConductor.Span_SampleRate_Ratio;
						// The window's ENBW is passed on relative to its 3 dB ratio.
						double noiseBwRatio = m_FftConductor.ENBW / noiseBwToAbsBwRatio;

						int numofdata = m_FftResultsConductor.FftData_MagSqrLog.Length;
						// The per-burst spectrum is kept for later SEM grouping, while the linear
						// copy is refreshed for every burst.
						m_spectrumTrace[burstIndex].Resize(numofdata);
						m_FftResultsConductor.FftData_MagSqrLog.CopyTo(m_spectrumTrace[burstIndex], 0, 0, numofdata);
						m_spectrumTracWatt.Resize(numofdata);

						m_FftResultsConductor.FftData_MagSqr.CopyTo(m_spectrumTracWatt, 0, 0, numofdata);

						// Power results go to slots 2b and 2b+1; the PSD is raised by 60 dB, a
						// factor of 1000000, before storing.
						if (TxPowerEnableList[burstIndex])
						{
							m_channelPowerEngine.TraceDataArraySegmentFloat = m_spectrumTrace[burstIndex];
							SetupChannelPowerEngine(HoppingFreqList[burstIndex], rbw, noiseBwRatio, validSpan);
							m_channelPowerEngine.Execute(typeof(ArraySegmentEx<float>));
							TxPowerResultsTable[2 * burstIndex] = m_channelPowerEngine.ChannelPower;
							TxPowerResultsTable[2 * burstIndex + 1] = m_channelPowerEngine.PowerSpectralDensity + 60.0;
						}

						// SEM results for burst b start at 28b: 0 channel power, 1 PSD, 2 and 3
						// in-band peak level and offset, then for offset segment i eight values
						// from 4+8i, four for the lower side followed by four for the upper side.
						if (TxOutputSpecOn && TxOutputEnableList[burstIndex])
						{
							// With SemFreqHopping, up to three consecutive SEM-enabled bursts form
							// a group analysed once, at its last burst, with their spectra side by
							// side; earlier bursts of a group keep INVALID_RESULT_VALUE in their
							// SEM slots.
							if (SemFreqHopping)
							{
								// burstIndex start from 2 cont.
								if (TxpConsecutiveCounter == 0)
								{
									// Single burst: the next burst is not SEM-enabled, so this
									// spectrum fills all three thirds and both offset sides are
									// written as INVALID_RESULT_VALUE, leaving only power and the
									// in-band peak.
									if (TxOutputEnableList[burstIndex + 1] == false)
									{
										// 1 power
										m_spectrumTraceAll.Resize(numofdata * 3);
										m_spectrumTrace[burstIndex].CopyTo(m_spectrumTraceAll, 0, 0, numofdata);
										m_spectrumTrace[burstIndex].CopyTo(m_spectrumTraceAll, 0, numofdata, numofdata);
										m_spectrumTrace[burstIndex].CopyTo(m_spectrumTraceAll, 0, 2 * numofdata, numofdata);
										ExecuteSemMeasurement(3.0 * validSpan, burstIndex, false, false);

										if (TxPowerEnableList[burstIndex])
										{
											SemResultsTable[28 * burstIndex] = TxPowerResultsTable[2 * burstIndex];
											SemResultsTable[28 * burstIndex + 1] = TxPowerResultsTable[2 * burstIndex + 1];
										}
										else
										{
											m_channelPowerEngine.TraceDataArraySegmentFloat = m_spectrumTraceAll;
											// All three trace parts are this burst, so the power
											// is centred on this burst's frequency.
											SetupChannelPowerEngine(HoppingFreqList[burstIndex], rbw, noiseBwRatio, 3.0 * validSpan);
											m_channelPowerEngine.Execute(typeof(ArraySegmentEx<float>));
											SemResultsTable[28 * burstIndex] = m_channelPowerEngine.ChannelPower;
											SemResultsTable[28 * burstIndex + 1] = m_channelPowerEngine.PowerSpectralDensity + 60.0;
										}
									}
									else
									{
										// The next burst is SEM-enabled, so the group stays open
										// and nothing is measured yet.
										TxpConsecutiveCounter = 1;
									}
								}
								else if (TxpConsecutiveCounter == 1)
								{
									// Pair: the thirds are this burst, the previous burst and this
									// burst again, and only the lower offsets are measured.
									if (TxOutputEnableList[burstIndex + 1] == false)
									{
										// 12 power
										m_spectrumTraceAll.Resize(numofdata * 3);
										m_spectrumTrace[burstIndex].CopyTo(m_spectrumTraceAll, 0, 0, numofdata);
										m_spectrumTrace[burstIndex - 1].CopyTo(m_spectrumTraceAll, 0, numofdata, numofdata);
										m_spectrumTrace[burstIndex].CopyTo(m_spectrumTraceAll, 0, 2 * numofdata, numofdata);
										ExecuteSemMeasurement(3.0 * validSpan, burstIndex, true, false);

										if (TxPowerEnableList[burstIndex - 1])
										{
											// For a two-burst group, power is copied from the
											// center burst, burstIndex - 1.
											SemResultsTable[28 * burstIndex] = TxPowerResultsTable[2 * (burstIndex - 1)];
											SemResultsTable[28 * burstIndex + 1] = TxPowerResultsTable[2 * (burstIndex - 1) + 1];
										}
										else
										{
											m_channelPowerEngine.TraceDataArraySegmentFloat = m_spectrumTraceAll;
											SetupChannelPowerEngine(HoppingFreqList[burstIndex - 1], rbw, noiseBwRatio, 3.0 * validSpan);
											m_channelPowerEngine.Execute(typeof(ArraySegmentEx<float>));
											SemResultsTable[28 * burstIndex] = m_channelPowerEngine.ChannelPower;
											SemResultsTable[28 * burstIndex + 1] = m_channelPowerEngine.PowerSpectralDensity + 60.0;
										}
									}
									else
									{
										// A third member follows, so the group stays open one more
										// burst.
										TxpConsecutiveCounter = 2;
									}
								}
								else if (TxpConsecutiveCounter == 2)
								{
									// Reset first, so the burst after a triple starts a new group.
									TxpConsecutiveCounter = 0;

									// power whole
									m_spectrumTraceAll.Resize(numofdata * 3);
									// Triple: the previous burst fills the low third, the group's
									// first burst the centre and this burst the high third, and
									// both sides are measured against the centre's peak.
									m_spectrumTrace[burstIndex - 1].CopyTo(m_spectrumTraceAll, 0, 0, numofdata);
									m_spectrumTrace[burstIndex - 2].CopyTo(m_spectrumTraceAll, 0, numofdata, numofdata);
									m_spectrumTrace[burstIndex].CopyTo(m_spectrumTraceAll, 0, 2 * numofdata, numofdata);
									ExecuteSemMeasurement(3.0 * validSpan, burstIndex, true, true);
									// Copied power comes from the group's first burst, slot
									// 2(b-2), while the enable test reads this burst's entry.
									if (TxPowerEnableList[burstIndex])
									{
										SemResultsTable[28 * burstIndex] = TxPowerResultsTable[2 * (burstIndex - 2)];
										SemResultsTable[28 * burstIndex + 1] = TxPowerResultsTable[2 * (burstIndex - 2) + 1];
									}
									else
									{
										m_channelPowerEngine.TraceDataArraySegmentFloat = m_spectrumTraceAll;
										SetupChannelPowerEngine(HoppingFreqList[burstIndex - 1], rbw, noiseBwRatio, 3.0 * validSpan);
										m_channelPowerEngine.Execute(typeof(ArraySegmentEx<float>));
										SemResultsTable[28 * burstIndex] = m_channelPowerEngine.ChannelPower;
										SemResultsTable[28 * burstIndex + 1] = m_channelPowerEngine.PowerSpectralDensity + 60.0;
									}
								}

							}
							else
							{
								// Without hopping the single spectrum is analysed alone over
								// validSpan with both sides enabled.
								m_spectrumTraceAll.Resize(numofdata);
								m_spectrumTrace[burstIndex].CopyTo(m_spectrumTraceAll, 0, 0, numofdata);
								ExecuteSemMeasurement(validSpan, burstIndex, true, true);
								if (TxPowerEnableList[burstIndex])
								{
									SemResultsTable[28 * burstIndex] = TxPowerResultsTable[2 * burstIndex];
									SemResultsTable[28 * burstIndex + 1] = TxPowerResultsTable[2 * burstIndex + 1];
								}
								else
								{
									m_channelPowerEngine.TraceDataArraySegmentFloat = m_spectrumTraceAll;
									SetupChannelPowerEngine(HoppingFreqList[burstIndex], rbw, noiseBwRatio, validSpan);
									m_channelPowerEngine.Execute(typeof(ArraySegmentEx<float>));
									SemResultsTable[28 * burstIndex] = m_channelPowerEngine.ChannelPower;
									SemResultsTable[28 * burstIndex + 1] = m_channelPowerEngine.PowerSpectralDensity + 60.0;
								}
							}
						}

					} // end of TxPower || TxOutput

				}


				// Demodulation also requires the burst's channel power in slot 2b to lie within
				// its bounds; a burst whose power was not measured holds -999 there and passes
				// only if its lower bound is at most -999.
				if (ModAccuracyOn && ModAccuracyEnableList[burstIndex] && !m_isEvmInvalid[burstIndex])
				{
					if (EVMLowerLimitArray[burstIndex] <= TxPowerResultsTable[2 * burstIndex] && EVMUpperLimitArray[burstIndex] >= TxPowerResultsTable[2 * burstIndex])
					{
						// enough points is defend
						m_iqRawDataAllVr.CopyTo(m_iqRawDataVr, tempStart * 2, 100, tempLength * 2, true);

						// The 100 zeroed floats are the 50 leading complex samples counted by
						// ZEROS_TO_BEBOP, placed ahead of the burst copied at offset 100.
						for (int i = 0; i < 100; i++)
							m_iqRawDataVr[i] = 0.0f;

						// m_Bebop receives the working buffer itself.
						m_Bebop.Variables["Data"].Value = m_iqRawDataVr;
						m_Bebop.Variables["AcquisitionPoints"].Value = tempLength + ZEROS_TO_BEBOP;
						ExecuteDemodMeasurement(burstIndex);
					}
				}
			} // end of for (int burstIndex = 0; burstIndex < BurstNumber; burstIndex++) 
		}

		/// <summary>
		/// burst的修正，
		/// 将captime index前移ATU个速率单位，寻找并返回真正的burst起始位置
		/// </summary>
		private void GetStartPointandLength(int burstIndex, out int startPoint, out int lengthAdjust)
		{
			// Example at 20 MHz: a 1 ms cumulative time, a 10 microsecond prefix and a 0.5 ms
			// length give prefix 200, start ceil(20200) = 20200 and length 10000 points.
			int prefix	= (int) Math.Floor(m_sampleRate * BurstPrefixTimeArray[burstIndex]);
			int startIndex		= (int) Math.Ceiling(m_sampleRate * (CumulativeAcqTimeList[burstIndex] + BurstPrefixTimeArray[burstIndex]));
			int length	= (int) Math.Floor(m_sampleRate * BurstLengthTimeArray[burstIndex]);

			// burst search
			if (ATU != 0)
			{
				
				int origStartPoint = startIndex;





				// Example: an ATU of 5 microseconds at 20 MHz allows a 100-point search; if it
				// returns 20150, the start moves 50 points earlier and the length grows to 10050,
				// keeping the burst's end point.
				int atu = (int) Math.Ceiling(m_sampleRate * ATU);
				startIndex = doBurstSearch(startIndex, prefix, length, atu, SYMBOLWIDTH);
				length -= (startIndex - origStartPoint);
			}
			
			startPoint = startIndex;
			lengthAdjust = length;
		}

		/// <summary>
		/// Looks for the first jump in level near the nominal start, stepping through interleaved
		/// floats one block at a time from up to min(prefix, atu) samples before the start to
		/// min(length, atu) after it; the nominal index is returned when no block crosses the
		/// threshold.
		/// </summary>
		private int doBurstSearch(int index, int prefix, int length, int atu, int symbolWidth)
		{
			int retIndex = index;

			int maxAtu = Math.Min(length, atu);
			// 0.000375 / sqrt(32) is about 0.0000663, the smallest difference between the absolute
			// block means that counts as an edge.
			double thresholdValue = 0.000375 / Math.Sqrt(symbolWidth);
			int startChkIndex = 0;

			if (prefix > atu)
			{
				startChkIndex = index - atu;
			}
			else
			{
				startChkIndex = index - prefix;
			}

			if (startChkIndex < 0)
			{
				startChkIndex = 0;
			}

			int endChkIndex = index + maxAtu;

			double candidate = 0.0;
			double candidateNext = 0.0;
			double correVal = 0.0;

			for (int i = 2 * startChkIndex; i <= 2 * endChkIndex; i += symbolWidth)
			{
				candidate = 0.0;
				candidateNext = 0.0;
				for (int j = 0; j < symbolWidth; j++)
					candidate -= m_iqRawDataAllVr[i + j];

				for (int j = 0; j < symbolWidth; j++)
					candidateNext += m_iqRawDataAllVr[i + symbolWidth + j];

				correVal = Math.Abs(candidate)/symbolWidth - Math.Abs(candidateNext)/symbolWidth;

				if (Math.Abs(correVal) > thresholdValue)
				{
					// i is even, so i / 2 is the exact sample index of the block where the change
					// was seen.
					retIndex = (int)Math.Ceiling((double)(i / 2));
					break;
				}
			}
			return retIndex;
		}

		/// <summary>
		/// Measures the in-band peak and up to three offset segments on each side of
		/// m_spectrumTraceAll, treating the trace as centred on zero with semSpan across its
		/// points.
		/// </summary>
		private void ExecuteSemMeasurement(double semSpan, int burstNo, bool negativeEnalbe, bool positiveEnable)
		{
			double Mod_BW = (double)m_Variables[NameStrings.PresetProfile].Value;
			int traceLen = m_spectrumTraceAll.Length;
			int traceCenter = traceLen / 2;
			int startPnt, endPnt;
			double marker0 = INVALID_RESULT_VALUE;
			double freqindex = INVALID_RESULT_VALUE;

			double traceSpanPerPnt = semSpan / (traceLen - 1);

			// The outermost segment edge, 1.445 profiles on each side, must fit in the trace; with
			// a 10 MHz profile semSpan must reach 28.9 MHz, otherwise slots from 28b+2 keep their
			// reset value.
			if (Mod_BW * 1.445 * 2 > semSpan)
				return;
			double span95 = Mod_BW * 0.95;

			// Example: semSpan 30 MHz over 3001 points gives 10 kHz per point; 95 % of 10 MHz is
			// 950 points, so the peak is sought from 1025 to 1974 around centre 1500.
			int span95Point = (int)(span95 / traceSpanPerPnt + 0.5);
			// span95Point / 2 is integer division before the 0.5 is added, so odd counts round
			// down: 951 points also give a half-width of 475.
			startPnt = traceCenter - (int)(span95Point / 2 + 0.5);
			endPnt = traceCenter + (int)(span95Point / 2 + 0.5);
			for (int i = startPnt; i < endPnt; i++)
			{
				if (m_spectrumTraceAll[i] > marker0)
				{
					marker0 = m_spectrumTraceAll[i];
					// Converts the peak point to an offset from centre: point 1500 in the example
					// lies at 1500 x 10 kHz - 15 MHz = 0.
					freqindex = i * traceSpanPerPnt - semSpan / 2.0;
				}
			}
			SemResultsTable[28 * burstNo + 2] = marker0;
			SemResultsTable[28 * burstNo + 3] = freqindex;


			// offsetStatus 1 to 3 selects the limit pair at 2k and 2k+1 in LimitValueRelArray, so
			// that array needs at least eight entries; pair 0 is not read here.
			int offsetStatus = 1;

			double minMargin, minMarginLevel, minMarginFrequency, minMarginFlag;
			for (int i = 0; i < 3; i++)
			{
				if (negativeEnalbe)
				{
					// The lower side is passed as the negated outer and inner edges so start stays
					// below stop.
					ExecuteMinMarginMeasurement(true, offsetStatus, marker0, semSpan, -(m_offsetIbw[i + 1] * Mod_BW), -(m_offsetIbw[i] * Mod_BW), out minMargin, out minMarginLevel, out minMarginFrequency, out minMarginFlag);
					SemResultsTable[28 * burstNo + 8 * i + 4] = minMarginLevel;
					SemResultsTable[28 * burstNo + 8 * i + 1 + 4] = minMargin;
					SemResultsTable[28 * burstNo + 8 * i + 2 + 4] = minMarginFrequency;
					SemResultsTable[28 * burstNo + 8 * i + 3 + 4] = minMarginFlag;
				}
				else
				{
					SemResultsTable[28 * burstNo + 8 * i + 4] = INVALID_RESULT_VALUE;
					SemResultsTable[28 * burstNo + 8 * i + 1 + 4] = INVALID_RESULT_VALUE;
					SemResultsTable[28 * burstNo + 8 * i + 2 + 4] = INVALID_RESULT_VALUE;
					SemResultsTable[28 * burstNo + 8 * i + 3 + 4] = INVALID_RESULT_VALUE;
				}

				if (positiveEnable)
				{
					ExecuteMinMarginMeasurement(false, offsetStatus, marker0, semSpan, m_offsetIbw[i] * Mod_BW, m_offsetIbw[i + 1] * Mod_BW, out minMargin, out minMarginLevel, out minMarginFrequency, out minMarginFlag);
					SemResultsTable[28 * burstNo + 8 * i + 4 + 4] = minMarginLevel;
					SemResultsTable[28 * burstNo + 8 * i + 5 + 4] = minMargin;
					SemResultsTable[28 * burstNo + 8 * i + 6 + 4] = minMarginFrequency;
					SemResultsTable[28 * burstNo + 8 * i + 7 + 4] = minMarginFlag;
				}
				else
				{
					SemResultsTable[28 * burstNo + 8 * i + 4 + 4] = INVALID_RESULT_VALUE;
					SemResultsTable[28 * burstNo + 8 * i + 5 + 4] = INVALID_RESULT_VALUE;
					SemResultsTable[28 * burstNo + 8 * i + 6 + 4] = INVALID_RESULT_VALUE;
					SemResultsTable[28 * burstNo + 8 * i + 7 + 4] = INVALID_RESULT_VALUE;
				}
				
			
				offsetStatus += 1;
				
				
			}
		}

		/// <summary>
		/// Finds the point in one offset segment where the trace most exceeds a sloped limit line,
		/// returning that excess, the trace level there, its frequency and a flag set when the
		/// excess is positive.
		/// </summary>
		private void ExecuteMinMarginMeasurement(bool isNegative, int offsetIndex, double refPower, double traceSpan, double startFrequency, double stopFrequency, out double outMinMargin, out double outMinMarginLevel, out double outMinMarginFrequency, out double outMinMarginFlag)
		{

			double freqBinWidth = traceSpan / (m_spectrumTraceAll.Length - 1);
			startFrequency = (int)startFrequency;
			stopFrequency = (int)stopFrequency;
			// Example: span 30 MHz at 10 kHz per point maps the segment 4.75 to 5.45 MHz to points
			// 1975 to 2045, 70 points, and -5.45 to -4.75 MHz to about 955 to 1025.
			int startPt = (int)Math.Floor((startFrequency + traceSpan / 2.0) / freqBinWidth);
			int stopPt = (int)Math.Ceiling((stopFrequency + traceSpan / 2.0) / freqBinWidth);
			int totalPts = stopPt - startPt;

			m_limitRelTrace.Resize(totalPts);


			// 创建偏置模板曲线：REL use, calculate trace based trace span
			CreateOffsetLimitTrace(isNegative, refPower, offsetIndex);

			double minMargin = INVALID_RESULT_VALUE;
			double minMarginLevel = INVALID_RESULT_VALUE;
			int mariginIndex = 0;
			// minMargin tracks the largest trace-minus-limit value; it starts at
			// INVALID_RESULT_VALUE, so a segment whose every excess is below -999 reports the
			// sentinel at index 0.
			for (int i = 0; i < totalPts; i++)
			{
				if (minMargin < m_spectrumTraceAll[i + startPt] - m_limitRelTrace[i])
				{
					minMargin = m_spectrumTraceAll[i + startPt] - m_limitRelTrace[i];
					minMarginLevel = m_spectrumTraceAll[i + startPt];
					mariginIndex = i;
				}
			}

			outMinMargin = minMargin;
			outMinMarginLevel = minMarginLevel;
			// The reported frequency is clamped back into the requested segment, since the floored
			// and ceiled point range can reach slightly past its edges.
			outMinMarginFrequency = (mariginIndex + startPt) * freqBinWidth - traceSpan / 2.0;
			if (outMinMarginFrequency < startFrequency)
				outMinMarginFrequency = startFrequency;
			if (outMinMarginFrequency > stopFrequency)
				outMinMarginFrequency = stopFrequency;


			// The flag is 1.0 whenever the trace rises above the limit anywhere in the segment.
			if (outMinMargin > 0.0)
				outMinMarginFlag = 1.0;
			else
				outMinMarginFlag = 0.0;
		}

		/// <summary>
		/// Fills m_limitRelTrace, already sized by the caller, with a straight line from
		/// refPower+offsetRef at the edge nearest the carrier to refPower+offsetFar at the far
		/// edge.
		/// </summary>
		private void CreateOffsetLimitTrace(bool isNegative, double refPower, int offsetIndex)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "> CreateOffsetLimitTrace", "SEM");

			double[] levelTableRel = (double[])m_Variables[NameStrings.LimitValueRelArray].Value;	// Limit value dBr 

			double offsetRef = levelTableRel[2 * offsetIndex];
			double offsetFar = levelTableRel[2 * offsetIndex + 1];
			double offsetLevelDelta = 0.0;

			int traceLength = m_limitRelTrace.Length;
			// Example: refPower -20, offsetRef -20 and offsetFar -30 over 70 points give a step of
			// -10 / 69, about -0.145 dB per point, from -40 down to -50.
			offsetLevelDelta = ((refPower + offsetFar) - (refPower + offsetRef)) / (traceLength - 1);
			// On the lower side the carrier lies at the high end of the segment, so the line is
			// written backwards to keep the inner limit next to the carrier.
			if (isNegative)
			{
				for (int i = 0; i < traceLength; i++)
					m_limitRelTrace[traceLength - 1 - i] = (float)(refPower + offsetRef + offsetLevelDelta * i);
			}
			else
			{
				for (int i = 0; i < traceLength; i++)
					m_limitRelTrace[i] = (float)(refPower + offsetRef + offsetLevelDelta * i);
			}

			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "< CreateOffsetLimitTrace", "SEM");
		}


		/// <summary>
		/// Parameters are re-sent before every burst so SmpFreq matches the current capture; when
		/// m_BebopSucess is not set, this burst's demodulation slots keep INVALID_RESULT_VALUE.
		/// </summary>
		private void ExecuteDemodMeasurement(int burstIndex)
		{	
			TransferParameterVariablesToBebop();
			m_Bebop.Execute();
			
			if (m_BebopSucess)
			{
				TransferBebopResults(burstIndex);
				m_BebopSucess = false;
			}
		}
		
		/// <summary>
		/// Reads m_Bebop's outputs for one burst into its 13 slots of ModScalerReslutsTable and
		/// converts its vectors to dB for the three per-burst tables.
		/// </summary>
		private void TransferBebopResults(int burstIndex)
		{
				// EVM
				double fREL = (double)m_Bebop.Variables["fofdmFreqErr"].Value;
				ModScalerReslutsTable[ EVM_RESULT_PERBURST * burstIndex] = fREL;
								
				double fSCL = (double) m_Bebop.Variables["fofdmSymClkErr"].Value;
				ModScalerReslutsTable[ EVM_RESULT_PERBURST * burstIndex + 1] = fSCL * CHANNEL_PSD_BW;

				double fEVM = (double) m_Bebop.Variables["fofdmEVM"].Value;
				// Example: an EVM value of 1.0 gives 0 - 40 = -40 dB and 10 gives -20 dB; zero
				// gives negative infinity, so both EVM slots get INVALID_RESULT_VALUE.
				double fEVM_dB = 20 * Math.Log10(fEVM) - 40;
				if(double.IsNaN(fEVM_dB) || double.IsInfinity(fEVM_dB))
				{
					ModScalerReslutsTable[ EVM_RESULT_PERBURST * burstIndex + 2] = INVALID_RESULT_VALUE;
					ModScalerReslutsTable[ EVM_RESULT_PERBURST * burstIndex + 3] = INVALID_RESULT_VALUE;
				}
				else
				{
					ModScalerReslutsTable[ EVM_RESULT_PERBURST * burstIndex + 2] = fEVM_dB;
					ModScalerReslutsTable[ EVM_RESULT_PERBURST * burstIndex + 3] = fEVM;
				}

				double fQOT = (double)m_Bebop.Variables["fofdmIQOffset"].Value;
				// A zero or negative offset makes the dB value infinite or NaN, and it is stored
				// as INVALID_RESULT_VALUE.
				double fQOT_dB = 10 * Math.Log10(fQOT);
				if(double.IsNaN(fQOT_dB) || double.IsInfinity(fQOT_dB))
				{
					fQOT_dB = INVALID_RESULT_VALUE;
				}
				ModScalerReslutsTable[ EVM_RESULT_PERBURST * burstIndex + 4] = fQOT_dB;

				double fSYNCCORR = (double)m_Bebop.Variables["fofdmSyncCorr"].Value;
				double fNormFac = (double)m_Bebop.Variables["fofdmNormFactor"].Value;
				
				ArraySegmentEx<float> subInfo = (ArraySegmentEx<float>)m_Bebop.Variables["wmanSubframeInfoV"].Value;
				ArraySegmentEx<float> subStorage = m_subframeInfo[burstIndex];
				subStorage.Resize(subInfo.Length);
				subInfo.CopyTo(subStorage);

                // Subframe info comes in groups of five: element 3 is converted like a power, 0.01
                // becoming -10, element 4 like the EVM above, and zeros stay zero.
                for (int i = 0; i < subStorage.Length; i++)
				{
					if (i % 5 == 3 && subStorage[i] != (double)0.0)
                    {
						subStorage[i] = (float)(10 * Math.Log10(subStorage[i])) + VOLTS_SQ_TO_0DBM_FOR_50OHM;
                    }
                    if (i % 5 == 4 && subStorage[i] != (double)0.0)
                    {
                        subStorage[i] = (float)(20 * Math.Log10(subStorage[i]) - 40);
                    }
				}
				// subStorage is already this element, so the assignment keeps the same reference.
				SubframeInfoVrTable[burstIndex] = subStorage;



				ArraySegmentEx<float> spcfVr = (ArraySegmentEx<float>)m_Bebop.Variables["fofdmEqChanFreqV"].Value;
				ArraySegmentEx<float> spcfVrStorage = m_absSpecFlatness[burstIndex];
				double[] spcflimitUp = (double[])m_Variables[NameStrings.ModSpecFlatnessLimitUpper].Value;
				double[] spcflimitLow = (double[])m_Variables[NameStrings.ModSpecFlatnessLimitLower].Value;

				double specFlatAbsMarg = INVALID_RESULT_VALUE;
				double specFlatAbsMargIndex = INVALID_RESULT_VALUE;
				double specFlatAbsMargVal = INVALID_RESULT_VALUE;
				// Resized to the number of complex points even when the length check below fails,
				// in which case its values are not written.
				spcfVrStorage.Resize(spcfVr.Length / 2);
				if (spcfVr.Length == USEFUL_SUBCARRIER * 2)
				{
					for (int j = 0; j < USEFUL_SUBCARRIER; j++)
					{
						// Each subcarrier value is its squared magnitude in dB; j runs 0 to 200
						// with 100 at the centre.
						double val = 10 * Math.Log10(spcfVr[2 * j] * spcfVr[2 * j] + spcfVr[2 * j +1] * spcfVr[2 * j + 1]);
						// A NaN resets the running margin, value and index to the sentinel, after
						// which later subcarriers may set them again.
						if (double.IsNaN(val))
						{
							specFlatAbsMarg = INVALID_RESULT_VALUE;
							specFlatAbsMargIndex = INVALID_RESULT_VALUE;
							specFlatAbsMargVal = INVALID_RESULT_VALUE ;
							spcfVrStorage[j] = (float)INVALID_RESULT_VALUE;
						}
						else
						{
							double specUp;
							double specLow;
							// Subcarriers more than 50 from the centre use limit element 1 and
							// inner ones element 0, so both limit arrays need at least two
							// entries.
							if ((j < 50) || (j > 150))
							{

								specUp = spcflimitUp[1];
								specLow = spcflimitLow[1];
							}
							else
							{
								specUp = spcflimitUp[0];
								specLow = spcflimitLow[0];
							}
							// The centre subcarrier is stored but never judged against the limits.
							if (j != 100)
							{
								// Positive values are judged against the upper limit, negative
								// ones by how far their magnitude exceeds the lower limit's; j =
								// 30 with val 1.2 and upper 1.0 gives margin 0.2 at index -70.
								if (val > 0)
								{
									if (val - specUp > specFlatAbsMarg)
									{
										specFlatAbsMarg = val - specUp;
										specFlatAbsMargIndex =  j - 100 ;	
										specFlatAbsMargVal = val ;
									}
								}
								else
								{
									if (Math.Abs(val) - Math.Abs(specLow) > specFlatAbsMarg)
									{
										specFlatAbsMarg = Math.Abs(val) - Math.Abs(specLow);
										specFlatAbsMargIndex =  j  - 100;
										specFlatAbsMargVal = val;
									}
								}
							}

							spcfVrStorage[j] = (float)val;
						}
					}
				}
				else
				{
					specFlatAbsMarg = INVALID_RESULT_VALUE;
					specFlatAbsMargIndex = INVALID_RESULT_VALUE;
					specFlatAbsMargVal = INVALID_RESULT_VALUE;
				}

				AbsSpecFlatnessVrTable[burstIndex] = spcfVrStorage;
				ModScalerReslutsTable[ EVM_RESULT_PERBURST * burstIndex  + 5] = specFlatAbsMarg;
				ModScalerReslutsTable[ EVM_RESULT_PERBURST * burstIndex  + 6] = specFlatAbsMargVal;
				ModScalerReslutsTable[ EVM_RESULT_PERBURST * burstIndex  + 7] = specFlatAbsMargIndex;
				
				// The flag is 1.0 whenever some subcarrier exceeded its limit.
				if (specFlatAbsMarg > 0.0)
					ModScalerReslutsTable[ EVM_RESULT_PERBURST * burstIndex  + 8] = 1.0;
				else
					ModScalerReslutsTable[ EVM_RESULT_PERBURST * burstIndex  + 8] = 0.0;
				
				ArraySegmentEx<float> diffEqCFV = (ArraySegmentEx<float>)m_Bebop.Variables["wmanEqChanFreqDiffV"].Value;
				ArraySegmentEx<float> diffEqCFVStorage = m_diffSpecFlatness[burstIndex];
				double diffspcfLimitUp = (double)m_Variables[NameStrings.ModDiffFlatnessLimitUpper].Value;
				double diffspcfLimitLow = (double)m_Variables[NameStrings.ModDiffFlatnessLimitLower].Value;
				
				diffEqCFVStorage.Resize(diffEqCFV.Length);
				double specFlatDiffMarg = INVALID_RESULT_VALUE;
				double specFlatDiffIndex = INVALID_RESULT_VALUE;
				double specFlatDiffVal = INVALID_RESULT_VALUE;
				// The differential vector is analysed only with exactly 200 entries, each
				// converted with 10*log10.
				if (diffEqCFV.Length == 200)
				{
					for (int i = 0; i < 200; i++)
					{
						double val = 10 * Math.Log10(diffEqCFV[i]);
						if (double.IsNaN(val))
						{
							specFlatDiffMarg = INVALID_RESULT_VALUE;
							specFlatDiffIndex = INVALID_RESULT_VALUE;
							specFlatDiffVal = INVALID_RESULT_VALUE;
							diffEqCFVStorage[i] = (float)INVALID_RESULT_VALUE;
						}
						else
						{
							if(val > 0)
							{
								if(val - diffspcfLimitUp > specFlatDiffMarg)
								{
									specFlatDiffMarg = val - diffspcfLimitUp;
									// The index maps to -100..-1 for i up to 99 and to 1..100
									// above, skipping 0: i = 100 reports 1.
									if(i <= 99)
										specFlatDiffIndex = i - 100;
									else
										specFlatDiffIndex = i - 99;
									specFlatDiffVal = val;
								}
							}
							else
							{
								if(Math.Abs(val) - Math.Abs(diffspcfLimitLow) > specFlatDiffMarg)
								{
									specFlatDiffMarg = Math.Abs(val) - Math.Abs(diffspcfLimitLow);
									if(i <= 99)
										specFlatDiffIndex = i - 100;
									else
										specFlatDiffIndex = i - 99;
									specFlatDiffVal = val;
								}
							}
							diffEqCFVStorage[i] = (float)val;
						}
					}
				}
				else
				{
					specFlatDiffMarg = INVALID_RESULT_VALUE;
					specFlatDiffIndex = INVALID_RESULT_VALUE;
					specFlatDiffVal = INVALID_RESULT_VALUE;
				}

				DiffSpecFlatnessVrTable[burstIndex] = diffEqCFVStorage;
				ModScalerReslutsTable[ EVM_RESULT_PERBURST * burstIndex  + 9] = specFlatDiffMarg;
				ModScalerReslutsTable[ EVM_RESULT_PERBURST * burstIndex  + 10] =specFlatDiffVal;
				ModScalerReslutsTable[ EVM_RESULT_PERBURST * burstIndex  + 11] =specFlatDiffIndex;

				if (specFlatDiffMarg > 0.0)
					ModScalerReslutsTable[ EVM_RESULT_PERBURST * burstIndex  + 12] = 1.0;
				else
					ModScalerReslutsTable[ EVM_RESULT_PERBURST * burstIndex  + 12] = 0.0;

		}

		/// <summary>
		/// Copies settings into m_Bebop's variables; ModBW comes from PresetProfile and SmpFreq
		/// from the last capture's sample rate, 0.0 before the first.
		/// </summary>
		private void TransferParameterVariablesToBebop()
		{
			// TrackAmplitude is exposed in this class through the TrackAmp property.
			m_Bebop.Variables["TrackAmplitude"].Value = m_Variables[NameStrings.TrackAmplitude].Value;
			m_Bebop.Variables["TrackPhase"].Value = m_Variables[NameStrings.TrackPhase].Value;
			m_Bebop.Variables["TrackTiming"].Value = m_Variables[NameStrings.TrackTiming].Value;
			m_Bebop.Variables["BurstMode"].Value = m_Variables[NameStrings.BurstMode].Value;
			m_Bebop.Variables["SrchLen"].Value = m_Variables[NameStrings.SrchLen].Value;
			m_Bebop.Variables["ModBW"].Value = m_Variables[NameStrings.PresetProfile].Value;
			m_Bebop.Variables["BWRatio"].Value = m_Variables[NameStrings.BWRatio].Value;
			m_Bebop.Variables["ModFormat"].Value = m_Variables[NameStrings.ModFormat].Value;
			m_Bebop.Variables["DataModSel"].Value = m_Variables[NameStrings.DataModSel].Value;
			m_Bebop.Variables["EqTraining"].Value = m_Variables[NameStrings.EqTraining].Value;
			m_Bebop.Variables["GuardInt"].Value = m_Variables[NameStrings.GuardInt].Value;
			m_Bebop.Variables["MeasInt"].Value = m_Variables[NameStrings.MeasInt].Value;
			m_Bebop.Variables["MeasOffset"].Value = m_Variables[NameStrings.MeasOffset].Value;
			m_Bebop.Variables["MirrorFreq"].Value = m_Variables[NameStrings.MirrorFreq].Value;
			m_Bebop.Variables["ResLenSel"].Value = m_Variables[NameStrings.ResLenSel].Value;
			m_Bebop.Variables["ResLen"].Value = m_Variables[NameStrings.ResLen].Value;
			m_Bebop.Variables["ResLenMax"].Value = m_Variables[NameStrings.ResLenMax].Value;
			m_Bebop.Variables["SmpFreq"].Value = m_Variables[NameStrings.SampleRateSr].Value;
			m_Bebop.Variables["SubcarSel"].Value = m_Variables[NameStrings.SubcarSel].Value;
			m_Bebop.Variables["SubcarNum"].Value = m_Variables[NameStrings.SubcarNum].Value;
			m_Bebop.Variables["SubchanIdx"].Value = m_Variables[NameStrings.SubchanIdx].Value;
			m_Bebop.Variables["SymTimeAdj"].Value = m_Variables[NameStrings.SymTimeAdj].Value;
		}

		/// <summary>
		/// Places the trace symmetrically about the channel centre: with HoppingFreqList entries
		/// left at 0, a 16 MHz validSpan covers -8 to +8 MHz. PSD and integration bandwidth both
		/// equal PresetProfile, and Setup is called last so it sees every property.
		/// </summary>
		private void SetupChannelPowerEngine(double channelCenterFrequency, double rbw, double noiseBwRatio, double validSpan)
		{
			double PniToPsdRatio = 1.0;
			m_channelPowerEngine.IbwCenterFrequency = channelCenterFrequency;

			m_channelPowerEngine.Enabled = true;
			m_channelPowerEngine.TraceStartFrequency = channelCenterFrequency - validSpan / 2.0;	// Equally devided by the left and right
			m_channelPowerEngine.TraceStopFrequency = channelCenterFrequency + validSpan / 2.0;
			m_channelPowerEngine.ResolutionBW = rbw;

			m_channelPowerEngine.PsdBW = PresetProfile * PniToPsdRatio;
			m_channelPowerEngine.IntegrationBW = PresetProfile * PniToPsdRatio;
			// Receives the ratio computed in DoMeasLoop, not an absolute bandwidth.
			m_channelPowerEngine.NoiseBW = noiseBwRatio;

			m_channelPowerEngine.Setup();
		}


		/// <summary>
		/// Truncates toward zero: with ratio 4, 100 kHz and 50 ns the exact 800 is kept, while
		/// 799.9 would become 799.
		/// </summary>
		private int GetWindowLengthInPoints()
		{
			double noiseBwToAbsBwRatio = FourierTransform.WindowBw3dB[(int)BackusDsp.WindowType.FLAT_TOP_4_0];

			return (int)(noiseBwToAbsBwRatio / RBWSetting / m_sampleInterval);
		}

		/// <summary>
		/// The same window length in seconds, usable in SetupTask before any sample interval is
		/// known.
		/// </summary>
		private double GetWindowLengthInSeconds()
		{
			double noiseBwToAbsBwRatio = FourierTransform.WindowBw3dB[(int)BackusDsp.WindowType.FLAT_TOP_4_0];

			return (noiseBwToAbsBwRatio / RBWSetting);
		}

		/// <summary>
		/// Averages in linear units: 10 dBm and 20 dBm become (10 + 100) / 2 = 55, stored as 17.4,
		/// while slot 74 keeps the 20 maximum. Only enabled bursts with a measured power count;
		/// with none, 0 / 0 stores NaN in slots 72 and 73 and the maxima stay at
		/// INVALID_RESULT_VALUE.
		/// </summary>
		private void AverageTxPower()
		{
			double power = 0.0;
			double psd = 0.0;
			double maxPower = INVALID_RESULT_VALUE;
			double maxPsd = INVALID_RESULT_VALUE;
			int enabledBurstCount = 0;

			for (int burstIndex = 0; burstIndex < BurstNumber; burstIndex++)
			{
				if (TxPowerEnableList[burstIndex] && TxPowerResultsTable[2 * burstIndex] != INVALID_RESULT_VALUE)
				{

					if (TxPowerResultsTable[2 * burstIndex] > maxPower)
						maxPower = TxPowerResultsTable[2 * burstIndex];
					// The PSD maximum and average use the same bursts as power, selected by the
					// power entry alone.
					if (TxPowerResultsTable[2 * burstIndex + 1] > maxPsd)
						maxPsd = TxPowerResultsTable[2 * burstIndex + 1];

					power += Math.Pow(10.0, TxPowerResultsTable[2 * burstIndex] / 10.0);
					psd += Math.Pow(10.0, TxPowerResultsTable[2 * burstIndex + 1] / 10.0);
					enabledBurstCount++;
				}
			}

			power /= enabledBurstCount;
			psd /= enabledBurstCount;
			TxPowerResultsTable[72] = 10.0 * Math.Log10(power);
			TxPowerResultsTable[73] = 10.0 * Math.Log10(psd);
			TxPowerResultsTable[74] = maxPower;						// max power
			TxPowerResultsTable[75] = maxPsd;						// max psd
		}
		

		/// <summary>
		/// FFT length is the next power of two at or above the complex point count: 800 points give
		/// log2 800 of about 9.64, rounded up to 10, so 1024, with the window covering the 800
		/// actual points.
		/// </summary>
		private void DoFft()
		{

			m_FftConductor.RawDataInterval = m_sampleInterval;
			m_FftConductor.WindowShape = BackusDsp.WindowType.FLAT_TOP_4_0;

			// Requires FFT size fits in data size
			int fftData_Length = (int) Math.Pow(2, Math.Ceiling( Math.Log((double)(m_iqRawDataVr.Length/2), 2) ));;
			
			m_FftConductor.FftLengthInPoints = fftData_Length;
			m_FftConductor.WindowLengthInPoints = Math.Min(fftData_Length, m_iqRawDataVr.Length/2);


			// Data
			m_FftConductor.RawData = m_iqRawDataVr;
			// The field now refers to the segment returned by Go, which CalculateFftResults reads
			// in DoMeasLoop.
			m_fftDataInVolts = m_FftConductor.Go();
		}

		/// <summary>
		/// Unlike the parameterless overload, the RBW here is fixed at 100 kHz and the result
		/// counts floats rather than complex samples.
		/// </summary>
		private int GetWindowLengthInPoints(double sampleInterval)
		{
			double noiseBwToAbsBwRatio = FourierTransform.WindowBw3dB[(int)BackusDsp.WindowType.FLAT_TOP_4_0];
			double rbw = 100.0e3;
			return (int)(noiseBwToAbsBwRatio / rbw / sampleInterval) * 2; //because I/Q each
		}
		
		#region PrepareResources
		/// <summary>
		/// Allocates every buffer at its largest size once, then sets lengths to zero;
		/// m_iqRawDataAllVr keeps its allocated length until the first capture resizes it.
		/// PrepareVectors runs last and replaces all per-burst settings arrays with new zero-filled
		/// ones, so enable lists, limits, timings and frequencies must be written after enabling.
		/// </summary>
		public override void PrepareResources()
		{
			AllocSegment(m_iqRawDataVr, 2 * m_maxIQPoints);
			m_iqRawDataVr.Resize(0);
			AllocSegment(m_iqRawDataAllVr, 2 * m_maxIQPoints);
			AllocSegment(m_rfEnvelope, 2 * m_maxIQPoints);
			m_rfEnvelope.Resize(0);

			AllocSegment(m_limitRelTrace, 3 * MAX_FFT_POINTS);
			m_limitRelTrace.Resize(0);




			for (int i = 0; i < MAX_BURSTS; i++)
			{
				// Each burst gets its own spectrum and demodulation buffers, so grouped SEM can
				// read earlier bursts' spectra.
				AllocSegment(m_spectrumTrace[i], MAX_FFT_POINTS);
				m_spectrumTrace[i].Resize(0);
				AllocSegment(m_subframeInfo[i], MAX_SUBFRAME_INFO_LENGTH);
				m_subframeInfo[i].Resize(0);
				AllocSegment(m_absSpecFlatness[i], MAX_CHANNEL_ESTIMATION_LENGTH);
				m_absSpecFlatness[i].Resize(0);
				AllocSegment(m_diffSpecFlatness[i], MAX_CHANNEL_ESTIMATION_LENGTH);
				m_diffSpecFlatness[i].Resize(0);
			}	

			AllocSegment(m_spectrumTraceAll, 3 * MAX_FFT_POINTS);
			m_spectrumTraceAll.Resize(0);

			AllocSegment(m_spectrumTracWatt, MAX_FFT_POINTS);
			m_spectrumTracWatt.Resize(0);

			AllocSegment(m_fftDataInVolts, 2 * MAX_FFT_POINTS);
			m_fftDataInVolts.Resize(0);
			
			
			m_FftConductor.PrepareResources();
			m_FftResultsConductor.PrepareResources();

			PrepareVectors();
		}
		#endregion

		#region ReleaseResources
		/// <summary>
		/// Resets results and the per-burst timing and limit arrays to one-element placeholders,
		/// then lets the FFT objects release theirs; this method does not touch the buffers
		/// allocated in PrepareResources.
		/// </summary>
		public override void ReleaseResources()
		{
			ResetTracesAndScalarResults();

			m_FftConductor.ReleaseResources();
			m_FftResultsConductor.ReleaseResources();
		}
		#endregion

		/// <summary>
		/// Sizes: TxPowerResultsTable 76, SemResultsTable 28 x 36 = 1008 and ModScalerReslutsTable
		/// 13 x 36 = 468; the flatness limit arrays are not replaced here and keep whatever was
		/// assigned.
		/// </summary>
		private void PrepareVectors()
		{
			HoppingFreqList				= new double[MAX_BURSTS];
			BurstPrefixTimeArray		= new double[MAX_BURSTS];
			BurstLengthTimeArray		= new double[MAX_BURSTS];
			CumulativeAcqTimeList		= new double[MAX_BURSTS];
			
			TxPowerEnableList			= new bool[MAX_BURSTS];
			TxOutputEnableList			= new bool[MAX_BURSTS];
			ModAccuracyEnableList		= new bool[MAX_BURSTS];					// Mod accuracy

			TxPowerResultsTable			= new double[2 * MAX_BURSTS + 4];		// 76
			SemResultsTable				= new double[28*MAX_BURSTS];
			EVMUpperLimitArray			= new double[MAX_BURSTS];
			EVMLowerLimitArray			= new double[MAX_BURSTS];

			ModScalerReslutsTable		= new double[ EVM_RESULT_PERBURST * MAX_BURSTS];
		}

		

		/// <summary>
		/// One placeholder instance is assigned to several keys at once; MaxRfEnvPower becomes 0.0
		/// here, whereas construction starts it at INVALID_RESULT_VALUE.
		/// </summary>
		private void ResetTracesAndScalarResults()
		{
			double[] dblArrayEmpty		= new double[1];
			int[] intArrayEmpty			= new int[1];
			bool[] boolArrayEmpty		= new bool[1];
			float[] fltArrayEmpty		= new float[1];
			
			m_Variables[NameStrings.TriggerInterpolatorTimeSr].Value= 0.0;
			m_Variables[NameStrings.TriggerDelaySr].Value= 0.0;
			m_Variables[NameStrings.MaxRfEnvPower].Value = 0.0;
			
			
			// burst
			m_Variables[NameStrings.CaptureOffset].Value = 0.0;
			m_Variables[NameStrings.TxPowerResultsTable].Value = dblArrayEmpty;
			m_Variables[NameStrings.SemResultsTable].Value = dblArrayEmpty;

			
			m_Variables[NameStrings.BurstLengthTimeArray].Value = dblArrayEmpty;
			m_Variables[NameStrings.BurstPrefixTimeArray].Value = dblArrayEmpty;
			m_Variables[NameStrings.HoppingFreqList].Value = dblArrayEmpty;
			
			// Assigned through properties, which write the same m_Variables entries as the lines
			// above.
			EVMUpperLimitArray = dblArrayEmpty;
			EVMLowerLimitArray = dblArrayEmpty;

			m_Variables[NameStrings.ModScalerReslutsTable].Value = dblArrayEmpty;
			
			// Bebop
			m_Variables[NameStrings.BebopSuccess].Value = boolArrayEmpty;
			m_Variables[NameStrings.CaptureSuccess].Value = false;
		}

		private void BebopClearResults()
		{
			
		}

		/// <summary>
		/// Example: 20 becomes 10^2 = 100, and ConvertLinearToDbm maps 100 back to 20; a zero input
		/// to the latter gives negative infinity.
		/// </summary>
		private double ConvertDbmToLinear(double input)
		{
			double val = (double)Math.Pow(10.0, (double)input / 10.0);

			return val;
		}

		private double ConvertLinearToDbm(double input)
		{
			double val = 10.0 * Math.Log10((double)input);

			return val;
		}

		private void LogTimeToFile(string title)
		{
		}

		private void LogMessage(string title)
		{
		}
		#endregion



		#region Interface: Public CumulativeAcqTimeList Property
		/// <summary>
		/// This public property facilitates setting/getting the CumulativeAcqTimeList variable value; this variables is used for
		/// burst position offset data
		/// </summary>
		public double[] CumulativeAcqTimeList
		{
			// Per-burst start times in seconds; at 20 MHz an entry of 0.001 puts the burst at
			// sample 20000 before its prefix is added.
			get
			{
				return (double[])m_Variables[NameStrings.CumulativeAcqTimeList].Value;
			}
			set
			{
				m_Variables[NameStrings.CumulativeAcqTimeList].Value = value;
			}
		}

		#endregion

		#region Interface: BebopServer
		/// <summary> 
		/// Interface: BebopServer
		/// This variable is used as a bebopRemoteService polymorphic object
		/// substitution of any implementations required in BebopServer externally.
		/// </summary>
		[Category("BebopServer")]
		public IBebopServer BebopServer
		{
			// Read by Initialize to build m_Bebop, so it must be set before Initialize runs.
			get
			{
				return (IBebopServer)m_Variables["BebopServer"].Value;

			}
			set
			{
				m_Variables["BebopServer"].Value = value;
			}
		}
		#endregion

		#region Interface: EnvPower

		/// <summary>
		/// Turn On/Off the acquired rf envelope data save
		/// </summary>
		public bool RfEnvelopeOn
		{
			// Checked in GetPhysicsResults; when false the envelope and MaxRfEnvPower are not
			// recomputed.
			get { return (bool)m_Variables[NameStrings.RfEnvelopeOn].Value; }
			set { m_Variables[NameStrings.RfEnvelopeOn].Value = value; }
		}
		#endregion

		#region Interface: BurstConfig
		/// <summary>
		/// Number of Bursts during measurement
		/// </summary>
		public int BurstNumber
		{
			// Number of bursts processed by DoMeasLoop and AverageTxPower; must not exceed
			// MAX_BURSTS.
			get { return (int)m_Variables[NameStrings.BurstNumber].Value; }
			set { m_Variables[NameStrings.BurstNumber].Value = value; }
		}

		public double RBWSetting
		{
			// Sets the FFT window, ratio divided by this value, and the RBW handed to the channel
			// power engine for bursts at least one window long; a smaller value means longer
			// windows and more bursts marked power-invalid.
			get { return (double)m_Variables[NameStrings.RBWSetting].Value; }
			set { m_Variables[NameStrings.RBWSetting].Value = value; }
		}


		/// <summary>
		/// Burst Prefix offset time to acquisition trigger
		/// </summary>
		public double[] BurstPrefixTimeArray
		{
			// Prefix in seconds added to each burst's cumulative time; it also bounds how far
			// before the nominal start doBurstSearch looks.
			get { return (double[]) m_Variables[NameStrings.BurstPrefixTimeArray].Value; }
			set { m_Variables[NameStrings.BurstPrefixTimeArray].Value = value; }
		}

		/// <summary>
		/// Burst Length after Prefix time
		/// </summary>
		public double[] BurstLengthTimeArray
		{
			// Compared with the FFT window and SrchLen in SetupTask, and converted to points with
			// floor in GetStartPointandLength.
			get { return (double[]) m_Variables[NameStrings.BurstLengthTimeArray].Value; }
			set { m_Variables[NameStrings.BurstLengthTimeArray].Value = value; }
		}

		/// <summary>
		/// BurstType, static or dynamic
		/// </summary>
		public BurstTypeMode BurstType
		{
			get { return (BurstTypeMode) m_Variables[NameStrings.BurstType].Value; }
			set { m_Variables[NameStrings.BurstType].Value = value; }
		}

		/// <summary>
		/// Capture offset
		/// </summary>
		public double CaptureOffset
		{
			get { return (double)m_Variables[NameStrings.CaptureOffset].Value; }
			set { m_Variables[NameStrings.CaptureOffset].Value = value; }
		}
		#endregion

		#region Interface: Hopping
		/// <summary>
		/// Frequency Hopping on or off
		/// </summary>
		public bool FreqHoppingOn
		{
			get { return (bool)m_Variables[NameStrings.FreqHoppingOn].Value; }
			set { m_Variables[NameStrings.FreqHoppingOn].Value = value; }
		}

		/// <summary>
		/// Frequency Hopping list
		/// </summary>
		[CategoryAttribute("Freq Hopping Parameters")]
		public double[] HoppingFreqList
		{
			// Channel centre per burst handed to SetupChannelPowerEngine.
			get { return (double[])m_Variables[NameStrings.HoppingFreqList].Value; }
			set { m_Variables[NameStrings.HoppingFreqList].Value = value; }
		}

		[CategoryAttribute("Freq Hopping Parameters")]
		private int HoppingBoundaryOffset
		{
			get { return (int)m_Variables[NameStrings.HoppingBoundaryOffset].Value; }
			set { m_Variables[NameStrings.HoppingBoundaryOffset].Value = value; }
		}

		#endregion

		#region Interface: TrigParam
		/// <summary>
		/// Recovery time before next aquition window
		/// </summary>
		[CategoryAttribute("Freq Hopping Parameters")]
		public double GateRecovery
		{
			get { return (double)m_Variables[NameStrings.GateRecovery].Value; }
			set { m_Variables[NameStrings.GateRecovery].Value = value; }
		}

		[CategoryAttribute("Freq Hopping Parameters")]
		public ListInfo.ListInfoGateSource GateSource
		{
			get { return (ListInfo.ListInfoGateSource) m_Variables[NameStrings.GateSource].Value; }
			set { m_Variables[NameStrings.GateSource].Value = value; }
		}

		/// <summary>
		/// Gate control
		/// </summary>
		[CategoryAttribute("Freq Hopping Parameters")]
		public PhysicsEnums.GateControl GateType
		{
			get { return (PhysicsEnums.GateControl) m_Variables[NameStrings.GateType].Value; }
			set { m_Variables[NameStrings.GateType].Value = value; }
		}

		[CategoryAttribute("Freq Hopping Parameters")]
		public PhysicsEnums.GatePolarity GateSlope
		{
			get { return (PhysicsEnums.GatePolarity) m_Variables[NameStrings.GateSlope].Value; }
			set { m_Variables[NameStrings.GateSlope].Value = value; }
		}

		/// <summary>
		/// ATU(Allowed Tuning Uncentainty)
		/// </summary>
		public double ATU
		{
			// Search time in seconds; zero disables the search, and any other value is converted
			// with ceiling, so even 1 ns at 20 MHz searches one point.
			get { return (double)m_Variables[NameStrings.ATU].Value; }
			set { m_Variables[NameStrings.ATU].Value = value; }
		}
		#endregion

		#region Interface: PresetProfile


		/// <summary>
		/// channel band width (bebop modification bandwidth), such as
		/// 802.11/a/b/g  20M
		/// 802.11n  40M
		/// WCDMA  5M
		/// LTE  1.4M/3M/5M/10M/15M/20M
		/// CDMA2000  1.25M
		/// EV-DO  1.25M
		/// TD-SCDMA  5M
		/// 
		/// WiMAX 10M 8.75M 5M...(W45 4.38M)
		/// </summary>
		public double PresetProfile
		{
			// Channel bandwidth in Hz used as m_Bebop's ModBW, as the channel power integration
			// and PSD bandwidth, as the SEM span base and as the scale of the offset segment
			// edges; default 10 MHz.
			get { return (double)m_Variables[NameStrings.PresetProfile].Value; }
			set { m_Variables[NameStrings.PresetProfile].Value = value; }
		}

		#endregion


		#region Interface: TxPowerContext

		/// <summary>
		/// Enable/disable array for non-hopping 
		/// </summary>
		public bool[] TxPowerEnableList
		{
			// Per-burst power enable; it also decides whether the SEM power is copied from the
			// power table or measured again on the composite trace.
			get { return (bool[])m_Variables[NameStrings.TxPowerEnableList].Value; }
			set { m_Variables[NameStrings.TxPowerEnableList].Value = value; }
		}

		/// <summary>
		/// Average the Tx Power results,
		/// average resulst stored in the end of table.
		/// </summary>
		public bool TxPowerAverageState
		{
			// When true, ExecutePostAcqProcess averages the per-burst powers into slots 72 to 75
			// after each capture.
			get { return (bool)m_Variables[NameStrings.TxPowerAverageState].Value; }
			set { m_Variables[NameStrings.TxPowerAverageState].Value = value; }
		}

		#endregion

		#region Interface: TxOutput Spectrum Context
		

		public bool TxOutputSpecOn
		{
			// Gates the SEM branch in DoMeasLoop and the extra window-length check in SetupTask.
			get { return (bool)m_Variables[NameStrings.TxOutputSpecOn].Value; }
			set { m_Variables[NameStrings.TxOutputSpecOn].Value = value; }
		}
		


		/// <summary>
		/// Frequency Hopping
		/// </summary>
		public bool SemFreqHopping
		{
			// Chooses grouped SEM with spectra side by side and a one-profile FFT span instead of
			// a single spectrum over three profiles.
			get { return (bool)m_Variables[NameStrings.SemFreqHopping].Value; }
			set { m_Variables[NameStrings.SemFreqHopping].Value = value; }
		}


		/// <summary>
		/// TxOutputSpecTest Limit Spec Table
		/// </summary>
		public double[] LimitValueRelArray
		{
			// Pairs of dB values relative to the in-band peak, inner edge then outer edge, for
			// offset segments 1 to 3 at indices 2 to 7.
			get { return (double[])m_Variables[NameStrings.LimitValueRelArray].Value; }
			set { m_Variables[NameStrings.LimitValueRelArray].Value = value; }
		}
		#endregion



		#region Interface: Tx OutputSpectrum Common
		/// <summary>
		/// non-hopping 
		/// </summary>
		public bool[] TxOutputEnableList
		{
			// Per-burst SEM enable; hopping grouping also reads the entry after the current burst.
			get { return (bool[])m_Variables[NameStrings.TxOutputEnableList].Value; }
			set { m_Variables[NameStrings.TxOutputEnableList].Value = value; }
		}
		#endregion


		#region Interface: EVM Limit
		public double[] ModSpecFlatnessLimitUpper
		{
			// Element 0 applies to inner subcarriers and element 1 to outer ones in
			// TransferBebopResults.
			get { return (double[])m_Variables[NameStrings.ModSpecFlatnessLimitUpper].Value; }
			set { m_Variables[NameStrings.ModSpecFlatnessLimitUpper].Value = value; }
		}

		public double[] ModSpecFlatnessLimitLower
		{
			get { return (double[])m_Variables[NameStrings.ModSpecFlatnessLimitLower].Value; }
			set { m_Variables[NameStrings.ModSpecFlatnessLimitLower].Value = value; }
		}


		public double ModDiffFlatnessLimitUpper
		{
			// Single limits for every differential flatness value; the lower one is compared by
			// magnitude.
			get { return (double)m_Variables[NameStrings.ModDiffFlatnessLimitUpper].Value; }
			set { m_Variables[NameStrings.ModDiffFlatnessLimitUpper].Value = value; }
		}

		public double ModDiffFlatnessLimitLower
		{
			get { return (double)m_Variables[NameStrings.ModDiffFlatnessLimitLower].Value; }
			set { m_Variables[NameStrings.ModDiffFlatnessLimitLower].Value = value; }
		}



		/// <summary>
		/// EVM Upper Limit
		/// double[]
		/// </summary>
		public double[] EVMUpperLimitArray
		{
			// Upper bound on the burst's measured channel power, in the units of
			// TxPowerResultsTable, for demodulation to run.
			get { return (double[]) m_Variables[NameStrings.EVMUpperLimitArray].Value; }
			set { m_Variables[NameStrings.EVMUpperLimitArray].Value = value; }
		}

		/// <summary>
		/// EVM Lower Limit
		/// double[]
		/// </summary>
		public double[] EVMLowerLimitArray
		{
			get { return (double[]) m_Variables[NameStrings.EVMLowerLimitArray].Value; }
			set { m_Variables[NameStrings.EVMLowerLimitArray].Value = value; }
		}
		#endregion


		#region Interface: EVM Results

		public bool ModAccuracyOn
		{
			// Master switch for demodulation in DoMeasLoop and for the SrchLen length check in
			// SetupTask.
			get { return (bool)m_Variables[NameStrings.ModAccuracyOn].Value; }
			set { m_Variables[NameStrings.ModAccuracyOn].Value = value; }
		}

		public bool ModAccuracyAverageState
		{
			get { return (bool)m_Variables[NameStrings.ModAccuracyAverageState].Value; }
			set { m_Variables[NameStrings.ModAccuracyAverageState].Value = value; }
		}

		public bool[] ModAccuracyEnableList
		{
			// Per-burst demodulation enable, read only when ModAccuracyOn is true.
			get { return (bool[])m_Variables[NameStrings.ModAccuracyEnableList].Value; }
			set { m_Variables[NameStrings.ModAccuracyEnableList].Value = value; }
		}

		#endregion

		#region Wimax
		#region Properties: Wimax BebopParameter

		/// <summary>
		/// Property: Wimax BebopParameter.
		/// </summary>
		public bool BurstMode
		{
			get { return (bool)m_Variables[NameStrings.BurstMode].Value; }
			set { m_Variables[NameStrings.BurstMode].Value = value; }
		}
		/// <summary>
		/// Property: Wimax BebopParameter.
		/// </summary>
		public bool TrackAmp
		{
			get { return (bool)m_Variables[NameStrings.TrackAmplitude].Value; }
			set { m_Variables[NameStrings.TrackAmplitude].Value = value; }
		}
		/// <summary>
		/// Property: Wimax BebopParameter.
		/// </summary>
		public bool TrackPhase
		{
			get { return (bool)m_Variables[NameStrings.TrackPhase].Value; }
			set { m_Variables[NameStrings.TrackPhase].Value = value; }
		}
		/// <summary>
		/// Property: Wimax BebopParameter.
		/// </summary>
		public bool TrackTiming
		{
			get { return (bool)m_Variables[NameStrings.TrackTiming].Value; }
			set { m_Variables[NameStrings.TrackTiming].Value = value; }
		}
		/// <summary>
		/// Property: Wimax BebopParameter.
		/// </summary>
		public double SrchLen
		{
			// Seconds; also the shortest burst SetupTask accepts for demodulation.
			get { return (double)m_Variables[NameStrings.SrchLen].Value; }
			set { m_Variables[NameStrings.SrchLen].Value = value; }
		}
		/// <summary>
		/// Property: Wimax BebopParameter.
		/// </summary>
		public double BWRatio
		{
			get { return Convert.ToDouble(m_Variables[NameStrings.BWRatio].Value); }
			set { m_Variables[NameStrings.BWRatio].Value = value; }
		}
		/// <summary>
		/// Property: Wimax BebopParameter.
		/// </summary>
		public OFDMEvmBebopHandler.DataModFmtType ModFormat
		{
			get { return (OFDMEvmBebopHandler.DataModFmtType)m_Variables[NameStrings.ModFormat].Value; }
			set { m_Variables[NameStrings.ModFormat].Value = value; }
		}
		/// <summary>
		/// Property: Wimax BebopParameter.
		/// </summary>
		public OFDMEvmBebopHandler.BurstInfoSelType DataModSel
		{
			get { return (OFDMEvmBebopHandler.BurstInfoSelType)m_Variables[NameStrings.DataModSel].Value; }
			set { m_Variables[NameStrings.DataModSel].Value = value; }
		}
		/// <summary>
		/// Property: Wimax BebopParameter.
		/// </summary>
		public int EqTraining
		{
			get { return (int)m_Variables[NameStrings.EqTraining].Value; }
			set { m_Variables[NameStrings.EqTraining].Value = value; }
		}
		/// <summary>
		/// Property: Wimax BebopParameter.
		/// </summary>
		public double GuardInt
		{
			get { return (double)m_Variables[NameStrings.GuardInt].Value; }
			set { m_Variables[NameStrings.GuardInt].Value = value; }
		}
		/// <summary>
		/// Property: Wimax BebopParameter.
		/// </summary>
		public int MeasInt
		{
			get { return (int)m_Variables[NameStrings.MeasInt].Value; }
			set { m_Variables[NameStrings.MeasInt].Value = value; }
		}
		/// <summary>
		/// Property: Wimax BebopParameter.
		/// </summary>
		public int MeasOffset
		{
			get { return (int)m_Variables[NameStrings.MeasOffset].Value; }
			set { m_Variables[NameStrings.MeasOffset].Value = value; }
		}
		/// <summary>
		/// Property: Wimax BebopParameter.
		/// </summary>
		public bool MirrorFreq
		{
			get { return (bool)m_Variables[NameStrings.MirrorFreq].Value; }
			set { m_Variables[NameStrings.MirrorFreq].Value = value; }
		}
		/// <summary>
		/// Property: Wimax BebopParameter.
		/// </summary>
		public OFDMEvmBebopHandler.BurstInfoSelType ResLenSel
		{
			get { return (OFDMEvmBebopHandler.BurstInfoSelType)m_Variables[NameStrings.ResLenSel].Value; }
			set { m_Variables[NameStrings.ResLenSel].Value = value; }
		}
		/// <summary>
		/// Property: Wimax BebopParameter.
		/// </summary>
		public int ResLen
		{
			get { return (int)m_Variables[NameStrings.ResLen].Value; }
			set { m_Variables[NameStrings.ResLen].Value = value; }
		}
		/// <summary>
		/// Property: Wimax BebopParameter.
		/// </summary>
		public int ResLenMax
		{
			get { return (int)m_Variables[NameStrings.ResLenMax].Value; }
			set { m_Variables[NameStrings.ResLenMax].Value = value; }
		}
		/// <summary>
		/// Property: Wimax BebopParameter.
		/// </summary>
		public int SubcarSel
		{
			get { return (int)m_Variables[NameStrings.SubcarSel].Value; }
			set { m_Variables[NameStrings.SubcarSel].Value = value; }
		}
		/// <summary>
		/// Property: Wimax BebopParameter.
		/// </summary>
		public int SubcarNum
		{
			get { return (int)m_Variables[NameStrings.SubcarNum].Value; }
			set { m_Variables[NameStrings.SubcarNum].Value = value; }
		}
		/// <summary>
		/// Property: Wimax BebopParameter.
		/// </summary>
		public int SubchanIdx
		{
			get { return (int)m_Variables[NameStrings.SubchanIdx].Value; }
			set { m_Variables[NameStrings.SubchanIdx].Value = value; }
		}
		/// <summary>
		/// Property: Wimax BebopParameter.
		/// </summary>
		public double symTimeAdj
		{
			get { return (double)m_Variables[NameStrings.SymTimeAdj].Value; }
			set { m_Variables[NameStrings.SymTimeAdj].Value = value; }
		}
		#endregion
		#endregion

		// provide the value to client
		public bool IsOptionInvalid { get { return m_isOptionInvalid; } }
		/// <summary>
		/// Returns the live arrays, so holders see the flags change at the next Setup.
		/// </summary>
		public bool[] IsPowerInvalid { get { return m_isPowerInvalid; } }
		public bool[] IsEvmInvalid { get { return m_isEvmInvalid; } }

		public double SampleRateSr {get { return (double)m_Variables[NameStrings.SampleRateSr].Value; }	}
		
		/// <summary>
		/// After the first usable capture this is the capture buffer itself, overwritten by each
		/// later capture; null before that.
		/// </summary>
		public ArraySegmentEx<float> IqRawDataAllVr {get { return (ArraySegmentEx<float>)m_Variables[NameStrings.IqRawDataAllVr].Value; }}

		[CategoryAttribute("Measurement Results")]
		public double TriggerInterpolatorTimeSr		{get { return (double)m_Variables[NameStrings.TriggerInterpolatorTimeSr].Value;	}}

		[CategoryAttribute("Measurement Results")]
		public double TriggerDelaySr				{get { return (double)m_Variables[NameStrings.TriggerDelaySr].Value;	}}

		/// <summary>
		/// Highest envelope sample of the last capture taken with RfEnvelopeOn, or
		/// INVALID_RESULT_VALUE if none exceeded it.
		/// </summary>
		public double MaxRfEnvPower					{get { return (double)m_Variables[NameStrings.MaxRfEnvPower].Value;	}}

		public bool[] BebopSuccess {get {return (bool[])m_Variables[NameStrings.BebopSuccess].Value; }}

		/// <summary>
		/// True when the last post-acquisition pass obtained a usable capture.
		/// </summary>
		public bool CaptureSuccess { get {return (bool)m_Variables[NameStrings.CaptureSuccess].Value; }}
		#region Interface: TxPowerResults

		/// <summary>
		/// TxPower Results Table(76 dbl values)
		/// </summary>
		public double[] TxPowerResultsTable
		{
			// Burst b holds channel power at 2b and PSD at 2b+1; slots 72 to 75 hold average
			// power, average PSD, maximum power and maximum PSD.
			get { 
				return (double[])m_Variables[NameStrings.TxPowerResultsTable].Value; 
			}
			set { m_Variables[NameStrings.TxPowerResultsTable].Value = value; }
		}

		#endregion

		#region Interface: Spectrum Results
		public ArraySegmentEx<float> SpectrumTrace 		{ 
			get { return (ArraySegmentEx<float>) m_Variables[NameStrings.SpectrumTrace].Value; }
		}

		public ArraySegmentEx<float> RfEnvelopeTrace 	{ 
			get { return (ArraySegmentEx<float>) m_Variables[NameStrings.RfEnvelopeTrace].Value; }
		}

		/// <summary>
		/// SEM Results Table(28 dbl values per burst)
		/// </summary>
		public double[] SemResultsTable
		{
			// For hopping groups only the last burst of each group carries SEM values.
			get { return (double[])m_Variables[NameStrings.SemResultsTable].Value; }
			set { m_Variables[NameStrings.SemResultsTable].Value = value; }
		}
		#endregion

		#region Interface: EVM Results


		/// <summary>
		/// 13 results are added,so need to be calculated.
		/// </summary>
		public double[] ModScalerReslutsTable
		{
			// Slots are laid out as listed at EVM_RESULT_PERBURST, 13 per burst starting at 13b.
			get { return (double[])m_Variables[NameStrings.ModScalerReslutsTable].Value; }
			set { m_Variables[NameStrings.ModScalerReslutsTable].Value = value; }
		}
		
		public ArraySegmentEx<float>[] AbsSpecFlatnessVrTable
		{
			// The same arrays as the per-burst fields; each element is resized and overwritten by
			// TransferBebopResults.
			get { return (ArraySegmentEx<float>[])m_Variables[NameStrings.AbsSpecFlatnessVrTable].Value; }
		}

		public ArraySegmentEx<float>[] DiffSpecFlatnessVrTable
		{
			get { return (ArraySegmentEx<float>[])m_Variables[NameStrings.DiffSpecFlatnessVrTable].Value; }
		}

		public ArraySegmentEx<float>[] SubframeInfoVrTable
		{
			get { return (ArraySegmentEx<float>[])m_Variables[NameStrings.SubframeInfoVrTable].Value; }
		}
		#endregion
        /// <summary>
        /// Completed handler; it only raises the flag that ExecuteDemodMeasurement reads and
        /// clears.
        /// </summary>
        private void OnBebopDone(Object source, EventArgs args)
        {
            m_BebopSucess = true;
        }
}
}
