/*
 * Drives an external GMSK EVM analysis engine through a Bebop interface for one measurement
 * handler. Settings live in m_Variables and are exposed as typed properties; on the first cycle
 * after the handler is enabled they are copied into m_parameterData and sent to the engine, which
 * is then re-initialised, but only when they differ from the snapshot kept in
 * m_parameterDataLastlook. Later cycles re-initialise only when the sampling frequency changes.
 * Each cycle then supplies input data, runs the engine, keeps its error code and, unless aborted,
 * reads results into m_outputData. Setup clears the abort flag that AbortTask sets and that every
 * stage checks.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Diagnostics;
using Agilent.SA.InstInterfaces;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// LseqGMSKBebopHandlerBase handler class for GMSK operation.
	/// </summary>
	public class LseqGMSKBebopHandlerBase : LseqBebopHandlerBase
	{
		/// <summary>
		/// Last value from reportError after go; exposed through Error.
		/// </summary>
		protected int m_error;
		/// <summary>
		/// Set by PrepareResources so the next ExecuteTask takes the full compare-and-apply path;
		/// cleared there only if that cycle was not aborted.
		/// </summary>
		protected bool m_applyBebopInputNeeded;
		/// <summary>
		/// Working parameter set exchanged with the engine: filled once by getParameterData, then
		/// overwritten key by key from m_Variables before each setParameterData.
		/// </summary>
		protected Hashtable m_parameterData = new Hashtable();
		/// <summary>
		/// Filled by getOutputData at the end of each unaborted cycle; subclasses add entries
		/// through AddElementsOutputData.
		/// </summary>
		protected Hashtable m_outputData = new Hashtable();
		/// <summary>
		/// Snapshot of the settings last sent to the engine, compared by IsInitNeeded; the boxed
		/// type of each entry must match the cast used there or the unboxing throws
		/// InvalidCastException.
		/// </summary>
		protected Hashtable m_parameterDataLastlook = new Hashtable();
		
		public LseqGMSKBebopHandlerBase(IBebopServer bebopServer) : base(bebopServer)
		{
			// Virtual call from the constructor, so a subclass override runs before the subclass's
			// own constructor body.
			AddElementsOutputData();  // add output variables
			// By default the engine's FPU is not re-initialised before each run; ExecuteTask
			// checks this flag.
			CallInitFPU = false;
		}
		
		#region Bebop Base class methods
		
		/// <summary>
		/// This function is called during constructor to add variables
		/// for handler
		/// </summary>
		protected override void ConstructVariables()
		{	
			// One-element placeholder; DataFloat casts this entry back to float[].
			float[] a1f = new float[1];
			m_Variables.Add("Data", a1f);

			// these are the variables for the Bebop input
			m_Variables.Add("AcquisitionPoints", 0);
			m_Variables.Add("autoSync", true);
			m_Variables.Add("burstAlignGSMHalfBitOffsetFlag", false);
			m_Variables.Add("carrierMode", 0);
			m_Variables.Add("demodBitsComputeFlag", true);
			m_Variables.Add("flexModulationFormat", "GSM");
			// The f suffix matters: IfFrequency unboxes this entry as float, so a double here
			// would throw.
			m_Variables.Add("ifFrequency", 0.0f);			
			m_Variables.Add("IQConstellationComputeFlag", true);
			m_Variables.Add("IQOffsetComputeFlag", true);
			m_Variables.Add("multiCarrierTolerantFilterOnFlag", false);
			m_Variables.Add("preTriggerPoints", 0);
			// Stored as a double, unlike most numeric entries; ApplyBebopInputs and the
			// sampling-frequency check convert it with Convert.ToSingle instead of unboxing.
			m_Variables.Add("samplingFrequency", 2.5e6);
			// 1625e3 / 6 = 270833.33..., narrowed to float so SymbolRate can unbox it as float.
			m_Variables.Add("symbolRate", (float)(1625e3/6e0));
			m_Variables.Add("spectralInversionFlag", false);
			m_Variables.Add("syncMode", 0);
			m_Variables.Add("T0OnlyComputeFlag", false);
			m_Variables.Add("timeSlotNo", 0);
			m_Variables.Add("timeSlotOnFlag", false);
			m_Variables.Add("timeSlotType", 0);			
			m_Variables.Add("burstSearchThreshold", -30.0f);
			
			// add elements for last look test
			if(!m_parameterDataLastlook.ContainsKey("flexModulationFormat"))
			{
				// Each Add is guarded because Hashtable.Add throws on a duplicate key; the
				// defaults mirror the m_Variables defaults above, so a freshly built handler
				// reports no change until a setting is altered.
				m_parameterDataLastlook.Add("flexModulationFormat", "GSM");
			}
			if(!m_parameterDataLastlook.ContainsKey("samplingFrequency"))
			{
				// Kept as a double because IsInitNeeded unboxes this entry with a double cast.
				m_parameterDataLastlook.Add("samplingFrequency", 2.5e6);
			}
			if(!m_parameterDataLastlook.ContainsKey("symbolRate"))
			{
				m_parameterDataLastlook.Add("symbolRate", (float)(1625e3/6e0));
			}
			if(!m_parameterDataLastlook.ContainsKey("ifFrequency"))
			{
				m_parameterDataLastlook.Add("ifFrequency", 0.0f);
			}
			if(!m_parameterDataLastlook.ContainsKey("autoSync"))
			{
				m_parameterDataLastlook.Add("autoSync", true);
			}
			if(!m_parameterDataLastlook.ContainsKey("carrierMode"))
			{
				m_parameterDataLastlook.Add("carrierMode", 0);
			}
			if(!m_parameterDataLastlook.ContainsKey("syncMode"))
			{
				m_parameterDataLastlook.Add("syncMode", 0);
			}
			if(!m_parameterDataLastlook.ContainsKey("burstAlignGSMHalfBitOffsetFlag"))
			{
				m_parameterDataLastlook.Add("burstAlignGSMHalfBitOffsetFlag", false);
			}
			if(!m_parameterDataLastlook.ContainsKey("demodBitsComputeFlag"))
			{
				m_parameterDataLastlook.Add("demodBitsComputeFlag", true);
			}
			if(!m_parameterDataLastlook.ContainsKey("IQConstellationComputeFlag"))
			{
				m_parameterDataLastlook.Add("IQConstellationComputeFlag", true);
			}
			if(!m_parameterDataLastlook.ContainsKey("IQOffsetComputeFlag"))
			{
				m_parameterDataLastlook.Add("IQOffsetComputeFlag", true);
			}
			if(!m_parameterDataLastlook.ContainsKey("spectralInversionFlag"))
			{
				m_parameterDataLastlook.Add("spectralInversionFlag", false);
			}
			if(!m_parameterDataLastlook.ContainsKey("T0OnlyComputeFlag"))
			{
				m_parameterDataLastlook.Add("T0OnlyComputeFlag", false);
			}
			if(!m_parameterDataLastlook.ContainsKey("timeSlotNo"))
			{
				m_parameterDataLastlook.Add("timeSlotNo", 0);
			}
			if(!m_parameterDataLastlook.ContainsKey("timeSlotOnFlag"))
			{
				m_parameterDataLastlook.Add("timeSlotOnFlag", false);
			}
			if(!m_parameterDataLastlook.ContainsKey("timeSlotType"))
			{
				m_parameterDataLastlook.Add("timeSlotType", 0);
			}
			if(!m_parameterDataLastlook.ContainsKey("preTriggerPoints"))
			{
				m_parameterDataLastlook.Add("preTriggerPoints", 0);
			}
			if(!m_parameterDataLastlook.ContainsKey("multiCarrierTolerantFilterOnFlag"))
			{
				m_parameterDataLastlook.Add("multiCarrierTolerantFilterOnFlag", false);
			}
			if(!m_parameterDataLastlook.ContainsKey("burstSearchThreshold"))
			{
				// Stored as float to match the float cast on this key in IsInitNeeded.
				m_parameterDataLastlook.Add("burstSearchThreshold", -30f);
			}
		}
				
		/// <summary>
		/// This property determines if the Bebop handler is called
		/// during each measurement cycle.  
		/// 
		/// The enabled property expects to interact with the
		/// PrepareResources and ReleaseResources methods.  
		/// </summary>
		public override Boolean Enabled
		{
			get
			{
				return m_Enabled;
			}
			set
			{
				// The base setter runs first, then resources are prepared under m_lock, and
				// m_Enabled is set last.
				base.Enabled = value;
				lock(m_lock)
				{
					if(value){
						// Enabling always re-arms m_applyBebopInputNeeded, so the first cycle
						// after each enable compares settings against the last-look copy;
						// disabling releases nothing.
						PrepareResources();
					}
				}
				m_Enabled = value;
			}
		}
		
		/// <summary>
		/// Implement this function from HandlerBase to provide
		/// handler specific initializations.
		/// </summary>
		/// <param name="obj"></param>
		public override void Initialize(IMac obj)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "LseqGMSKBebopHandlerBase");
			// Selects the GSM mediator and EVM measurement; does nothing when BebopInterface is
			// null.
			InitBebopInterface();
		}
		
		/// <summary>
		/// Adds Bebop Ber Output variables to the output data hashtable.
		/// </summary>
		protected virtual void AddElementsOutputData()
		{
		}
		
		/// <summary>
		/// Setup
		/// </summary>
		public override void Setup()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "LseqGMSKBebopHandlerBase");
			// A disabled handler leaves m_aborted untouched, so an earlier abort still blocks
			// Execute.
			if(!m_Enabled){return;}
			// Clears the flag AbortTask sets, so a new measurement can run after an abort.
			m_aborted = false;
		}
		
		/// <summary>
		/// Perform the setup and measurement tasks.
		/// </summary>
		public override void Execute()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "LseqGMSKBebopHandlerBase");
			// Disabled or aborted handlers skip the engine entirely; no output data is read.
			if (!m_Enabled || m_aborted)
			{
				return;
			}
			ExecuteTask();
		}
		
		/// <summary>
		/// This is meant to prepare resources to execute.
		/// </summary>
		public override void PrepareResources()
		{	
			// Forces the next ExecuteTask to compare all settings and apply them if any changed.
			m_applyBebopInputNeeded = true;
			// The engine's default parameter set is fetched only once per handler; later enables
			// reuse the table, which ApplyBebopInputs overwrites anyway.
			if (m_parameterData.Count == 0)
			{
				// Mediator and measurement are selected before getParameterData so the table comes
				// back for GSM EVM.
				BebopInterface.setMediator("GSM");
				BebopInterface.setMeasurement("EVM");
				// The second argument is true here, while ExecuteTask passes false to
				// getOutputData; the result flag is kept in m_noError.
				m_noError = BebopInterface.getParameterData(m_parameterData, true);
			}
		}
		
		/// <summary>
		/// Reset to the state before handler was enabled and prepared. 
		/// </summary>
		public override void ReleaseResources()
		{
		}
		/// <summary>
		/// This is meant to abort this handler when user abort the measuremnt.
		/// </summary>
		/// 
		protected override void AbortTask()
		{
			// Set before abortMeas so a cycle in progress sees the flag after go returns and skips
			// reading output.
			m_aborted = true;
			if(BebopInterface != null)
			{
				BebopInterface.abortMeas();
			}
		}
		
		
		#endregion
		
		/// <summary>
		/// The pure virtual algorithm execution function.
		/// </summary>
		protected virtual void ExecuteTask()
		{
			// This is the first cycle after PrepareResources. The engine is re-initialised only if
			// some setting differs from the last-look copy, and the flag is cleared unless the run
			// was aborted, so later cycles take the cheaper branch below.
			if (m_applyBebopInputNeeded)
			{
				if(IsInitNeeded())
				{
					ApplyBebopInputs();
					// The last-look copy is updated only after ApplyBebopInputs has sent the
					// values and called init. If ApplyBebopInputs returns early on abort, the copy
					// is left as it was, so the skipped settings are seen as changed on the next
					// cycle.
					if (!m_aborted)
					{
						UpdateLastlook();
					}
				}
				if (!m_aborted)
				{
					m_applyBebopInputNeeded = false;
				}
			}
			else
			{
				// This unboxing expects a float; ApplyBebopInputs and ApplyCompositeAnalysisShort
				// store this key through Convert.ToSingle.
				float samplingFrequency = (float)m_parameterData["samplingFrequency"];
				float samplingFrequency2 = Convert.ToSingle(m_Variables["samplingFrequency"].Value);
				// Compared as float on both sides, so 2.5e6 held as a double in m_Variables still
				// matches 2.5e6f sent earlier.
				if(samplingFrequency2 != samplingFrequency)
				{
					// Only the sampling frequency is resent and init is called again; other
					// settings changed after the first cycle are not applied on this path.
					ApplyCompositeAnalysisShort();
					// Keeps the last-look copy in step so the next full comparison does not report
					// this change again.
					UpdateLastlookSamplingFreq();
				}
			}
			
			// Input samples are supplied on every cycle, whether or not the engine was
			// re-initialised.
			SetInputData();

			// False unless a caller sets CallInitFPU.
			if(CallInitFPU)
			{
				BebopInterface.initFPU();
			}
			BebopInterface.go();
			// The error code is stored even on an aborted run, so Error reflects the last go call.
			m_error = BebopInterface.reportError();
			
			// An aborted run keeps m_outputData from the previous cycle.
			if (m_aborted)
			{
				return;
			}
			
			// The result flag overwrites m_noError, so BebopNoError reports on this read, not on
			// init.
			m_noError = BebopInterface.getOutputData(m_outputData, false);
		}
		
		/// <summary>
		/// Get the other Bebop inputs to the Bebop
		/// </summary>
		public virtual void ApplyBebopInputs()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyBebopInputs", "LseqGMSKBebopHandlerBase");
			// Returning here skips both the table copy and init; ExecuteTask then also skips
			// UpdateLastlook.
			if (m_aborted)
			{
				return;
			}
			
			// Every key written here uses the same name as its m_Variables entry, so the engine
			// sees the property values as set.
			m_parameterData["flexModulationFormat"] = m_Variables["flexModulationFormat"].Value;
			// Converted because the m_Variables default is a double; the other values are passed
			// with the boxed type they already have.
			m_parameterData["samplingFrequency"] = Convert.ToSingle(m_Variables["samplingFrequency"].Value);
			m_parameterData["symbolRate"] = m_Variables["symbolRate"].Value;
			m_parameterData["ifFrequency"] = m_Variables["ifFrequency"].Value;
			m_parameterData["autoSync"] = m_Variables["autoSync"].Value;
			m_parameterData["carrierMode"] = m_Variables["carrierMode"].Value;
			m_parameterData["syncMode"] = m_Variables["syncMode"].Value;
			m_parameterData["burstAlignGSMHalfBitOffsetFlag"] = m_Variables["burstAlignGSMHalfBitOffsetFlag"].Value;
			m_parameterData["demodBitsComputeFlag"] = m_Variables["demodBitsComputeFlag"].Value;
			m_parameterData["IQConstellationComputeFlag"] = m_Variables["IQConstellationComputeFlag"].Value;
			m_parameterData["IQOffsetComputeFlag"] = m_Variables["IQOffsetComputeFlag"].Value;
			m_parameterData["spectralInversionFlag"] = m_Variables["spectralInversionFlag"].Value;
			m_parameterData["T0OnlyComputeFlag"] = m_Variables["T0OnlyComputeFlag"].Value;
			m_parameterData["timeSlotNo"] = m_Variables["timeSlotNo"].Value;
			m_parameterData["timeSlotOnFlag"] = m_Variables["timeSlotOnFlag"].Value;
			m_parameterData["timeSlotType"] = m_Variables["timeSlotType"].Value;
			m_parameterData["preTriggerPoints"] = m_Variables["preTriggerPoints"].Value;
			m_parameterData["multiCarrierTolerantFilterOnFlag"] = m_Variables["multiCarrierTolerantFilterOnFlag"].Value;
			m_parameterData["burstSearchThreshold"] = m_Variables["burstSearchThreshold"].Value;

			// Checked again because an abort can arrive while the table is being filled.
			if (!m_aborted)
			{
				// m_noError is immediately replaced by the init result, so only that result
				// remains visible.
				m_noError = BebopInterface.setParameterData(m_parameterData);
				
				m_noError = BebopInterface.init();
			}
		}
		
		public void ApplyCompositeAnalysisShort()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyCompositeAnalysisShort", "LseqGMSKBebopHandlerBase");
			
			// Only this key is refreshed; the rest of m_parameterData keeps the values from the
			// last full apply.
			m_parameterData["samplingFrequency"] = Convert.ToSingle(m_Variables["samplingFrequency"].Value);
			
			// Unlike ApplyBebopInputs, this path does not check m_aborted before talking to the
			// engine.
			m_noError = BebopInterface.setParameterData(m_parameterData);
			
			m_noError = BebopInterface.init();
		}
		
		/// <summary>
		/// This function is called from Initialize to initialize the Bebop interface
		/// with the standard and Bebop measurement to do.
		/// </summary>
		protected virtual void InitBebopInterface()
		{
			// Same selection PrepareResources makes before fetching parameters; skipped when no
			// interface is available.
			if(BebopInterface != null)
			{
				BebopInterface.setMediator("GSM");
				BebopInterface.setMeasurement("EVM");
			}
		}
		
		/// <summary>
		/// No need to do anything here
		/// </summary>
		protected void ClearBebopInterface()
		{
		}
		
		#region Last Look Handling

		/// <summary>
		/// Returns true at the first setting that differs from the last-look copy, checking in a
		/// fixed order; e.g. with only TimeSlotNo changed from 0 to 3, every check before
		/// timeSlotNo passes and the timeSlotNo check returns true. Each cast must match the type
		/// boxed for that key.
		/// </summary>
		protected virtual bool IsInitNeeded()
		{
			if(FlexModulationFormat != (string)m_parameterDataLastlook["flexModulationFormat"])
			{
				return true;
			}
			// Compared as double against the last-look entry, which starts as the double 2.5e6.
			if(SamplingFrequency != (double)m_parameterDataLastlook["samplingFrequency"])
			{
				return true;
			}
			if(SymbolRate != (float)m_parameterDataLastlook["symbolRate"])
			{
				return true;
			}
			if(IfFrequency != (float)m_parameterDataLastlook["ifFrequency"])
			{
				return true;
			}
			if(AutoSync != (bool)m_parameterDataLastlook["autoSync"])
			{
				return true;
			}
			if(CarrierMode != (int)m_parameterDataLastlook["carrierMode"])
			{
				return true;
			}
			if(SyncMode != (int)m_parameterDataLastlook["syncMode"])
			{
				return true;
			}
			if(BurstAlignGsmHalfBitOffsetFlag != (bool)m_parameterDataLastlook["burstAlignGSMHalfBitOffsetFlag"])
			{
				return true;
			}
			if(DemodBitsComputeFlag != (bool)m_parameterDataLastlook["demodBitsComputeFlag"])
			{
				return true;
			}
			if(IqConstellationComputeFlag != (bool)m_parameterDataLastlook["IQConstellationComputeFlag"])
			{
				return true;
			}
			if(IqOffsetComputeFlag != (bool)m_parameterDataLastlook["IQOffsetComputeFlag"])
			{
				return true;
			}
			if(SpectralInversionFlag != (bool)m_parameterDataLastlook["spectralInversionFlag"])
			{
				return true;
			}
			if(T0OnlyComputeFlag != (bool)m_parameterDataLastlook["T0OnlyComputeFlag"])
			{
				return true;
			}
			if(TimeSlotNo != (int)m_parameterDataLastlook["timeSlotNo"])
			{
				return true;
			}
			if(TimeSlotOnFlag != (bool)m_parameterDataLastlook["timeSlotOnFlag"])
			{
				return true;
			}
			if(TimeSlotType != (int)m_parameterDataLastlook["timeSlotType"])
			{
				return true;
			}
			if(PreTriggerPoints != (int)m_parameterDataLastlook["preTriggerPoints"])
			{
				return true;
			}
			if(MultiCarrierTolerantFilterOnFlag != (bool)m_parameterDataLastlook["multiCarrierTolerantFilterOnFlag"])
			{
				return true;
			}
			if(BurstSearchThreshold != (float)m_parameterDataLastlook["burstSearchThreshold"])
			{
				return true;
			}
			// All tracked settings match, so the engine's current initialisation is kept.
			return false;
		}
		
		private void UpdateLastlook()
		{
			// Stores the property values with their unboxed types, keeping each entry compatible
			// with the casts in IsInitNeeded.
			m_parameterDataLastlook["flexModulationFormat"] = FlexModulationFormat;
			m_parameterDataLastlook["samplingFrequency"] = SamplingFrequency;
			m_parameterDataLastlook["symbolRate"] = SymbolRate;
			m_parameterDataLastlook["ifFrequency"] = IfFrequency;
			m_parameterDataLastlook["autoSync"] = AutoSync;
			m_parameterDataLastlook["carrierMode"] = CarrierMode;
			m_parameterDataLastlook["syncMode"] = SyncMode;
			m_parameterDataLastlook["burstAlignGSMHalfBitOffsetFlag"] = BurstAlignGsmHalfBitOffsetFlag;
			m_parameterDataLastlook["demodBitsComputeFlag"] = DemodBitsComputeFlag;
			m_parameterDataLastlook["IQConstellationComputeFlag"] = IqConstellationComputeFlag;
			m_parameterDataLastlook["IQOffsetComputeFlag"] = IqOffsetComputeFlag;
			m_parameterDataLastlook["spectralInversionFlag"] = SpectralInversionFlag;
			m_parameterDataLastlook["T0OnlyComputeFlag"] = T0OnlyComputeFlag;
			m_parameterDataLastlook["timeSlotNo"] = TimeSlotNo;
			m_parameterDataLastlook["timeSlotOnFlag"] = TimeSlotOnFlag;
			m_parameterDataLastlook["timeSlotType"] = TimeSlotType;
			m_parameterDataLastlook["preTriggerPoints"] = PreTriggerPoints;
			m_parameterDataLastlook["multiCarrierTolerantFilterOnFlag"] = MultiCarrierTolerantFilterOnFlag;
			m_parameterDataLastlook["burstSearchThreshold"] = BurstSearchThreshold;
		}
		
		/// <summary>
		/// This does a not so full update for Sampling Frequency only for the analysis short case
		/// </summary>
		private void UpdateLastlookSamplingFreq()
		{
			// Touches only the sampling-frequency entry, matching the single value
			// ApplyCompositeAnalysisShort resends.
			m_parameterDataLastlook["samplingFrequency"] = SamplingFrequency;
		}
		#endregion
		
		/// <summary>
		/// Error Code for the Bebop
		/// </summary>
		public class BebopError
		{
			/// <summary>
			/// Consecutive integer codes 1000 to 1007; this class does not compare them itself.
			/// </summary>
			public const int BEBOP_GSM_ERROR_RC_NO_BURST = 1000;
			public const int BEBOP_GSM_ERROR_RC_SYNC_NOT_FOUND = 1001;
			public const int BEBOP_GSM_ERROR_RC_BURST_TOO_SHORT = 1002;
			public const int BEBOP_GSM_ERROR_RC_NO_BURST_IN_SPECIFIED_TIMESLOT = 1003;
			public const int BEBOP_GSM_ERROR_RC_SIGNAL_TOO_NOISY = 1004;
			public const int BEBOP_GSMEDGE_ERROR_BER_INVALID_REF_BITS = 1005;
			public const int BEBOP_GSMEDGE_ERROR_MISMATCH_MCS_BITPATTERN_LENGTH = 1006;
			public const int BEBOP_GSM_ERROR_INVALID_LOOPBACK_BER_MODE = 1007;
		}
		
		[Category("DataValid")]
		public bool BebopNoError
		{
			// Holds whichever engine call last wrote m_noError: getParameterData, init or
			// getOutputData.
			get	{return m_noError;}
		}
		
		[Category("Bebop Ber Handler Parameters")]
		public Boolean CallInitFPU
		{
			// Initialised to false by the constructor.
			get;
			set;
		}
		
		[Category("GMSK Bebop Handler Parameters")]
		public float[] DataFloat
		{
			// Returns the array held under "Data", a one-element array unless replaced.
			get	{return  (float[])m_Variables["Data"].Value;}
		}
		
		#region FDF variables for the Bebop input
		
		[Category("Bebop Ber Handler Parameters")]
		public string FlexModulationFormat
		{
			// Each setter writes m_Variables only; the engine sees the new value on the next full
			// apply, and only if IsInitNeeded finds a difference.
			get {return  (string)m_Variables["flexModulationFormat"].Value;}
			set {m_Variables["flexModulationFormat"].Value = value;}
		}
		
		[Category("Bebop Ber Handler Parameters")]
		public float SymbolRate
		{
			get {return  (float)m_Variables["symbolRate"].Value;}
			set {m_Variables["symbolRate"].Value = value;}
		}
		
		[Category("Bebop Ber Handler Parameters")]
		public float IfFrequency
		{
			get {return  (float)m_Variables["ifFrequency"].Value;}
			set {m_Variables["ifFrequency"].Value = value;}
		}
		
		[Category("Bebop Ber Handler Parameters")]
		public bool AutoSync
		{
			get {return  (bool)m_Variables["autoSync"].Value;}
			set {m_Variables["autoSync"].Value = value;}
		}
		
		[Category("Bebop Ber Handler Parameters")]
		public int CarrierMode
		{
			get {return  (int)m_Variables["carrierMode"].Value;}
			set {m_Variables["carrierMode"].Value = value;}
		}

		[Category("Bebop Ber Handler Parameters")]
		public int SyncMode
		{
			get {return  (int)m_Variables["syncMode"].Value;}
			set {m_Variables["syncMode"].Value = value;}
		}
		
		[Category("Bebop Ber Handler Parameters")]
		public bool BurstAlignGsmHalfBitOffsetFlag
		{
			get {return  (bool)m_Variables["burstAlignGSMHalfBitOffsetFlag"].Value;}
			set {m_Variables["burstAlignGSMHalfBitOffsetFlag"].Value = value;}
		}

		[Category("Bebop Ber Handler Parameters")]
		public bool DemodBitsComputeFlag
		{
			get {return  (bool)m_Variables["demodBitsComputeFlag"].Value;}
			set {m_Variables["demodBitsComputeFlag"].Value = value;}
		}

		[Category("Bebop Ber Handler Parameters")]
		public bool IqConstellationComputeFlag
		{
			get {return  (bool)m_Variables["IQConstellationComputeFlag"].Value;}
			set {m_Variables["IQConstellationComputeFlag"].Value = value;}
		}

		[Category("Bebop Ber Handler Parameters")]
		public bool IqOffsetComputeFlag
		{
			get {return  (bool)m_Variables["IQOffsetComputeFlag"].Value;}
			set {m_Variables["IQOffsetComputeFlag"].Value = value;}
		}

		[Category("Bebop Ber Handler Parameters")]
		public bool SpectralInversionFlag
		{
			get {return  (bool)m_Variables["spectralInversionFlag"].Value;}
			set {m_Variables["spectralInversionFlag"].Value = value;}
		}
		
		[Category("Bebop Ber Handler Parameters")]
		public bool T0OnlyComputeFlag
		{
			get {return  (bool)m_Variables["T0OnlyComputeFlag"].Value;}
			set {m_Variables["T0OnlyComputeFlag"].Value = value;}
		}

		[Category("Bebop Ber Handler Parameters")]
		public int TimeSlotNo
		{
			get {return  (int)m_Variables["timeSlotNo"].Value;}
			set {m_Variables["timeSlotNo"].Value = value;}
		}
		
		[Category("Bebop Ber Handler Parameters")]
		public bool TimeSlotOnFlag
		{
			get {return  (bool)m_Variables["timeSlotOnFlag"].Value;}
			set {m_Variables["timeSlotOnFlag"].Value = value;}
		}

		[Category("Bebop Ber Handler Parameters")]
		public int TimeSlotType
		{
			get {return  (int)m_Variables["timeSlotType"].Value;}
			set {m_Variables["timeSlotType"].Value = value;}
		}

		[Category("Bebop Ber Handler Parameters")]
		public int PreTriggerPoints
		{
			get {return  (int)m_Variables["preTriggerPoints"].Value;}
			set {m_Variables["preTriggerPoints"].Value = value;}
		}
		
		[Category("Bebop Ber Handler Parameters")]
		public bool MultiCarrierTolerantFilterOnFlag
		{
			get {return  (bool)m_Variables["multiCarrierTolerantFilterOnFlag"].Value;}
			set {m_Variables["multiCarrierTolerantFilterOnFlag"].Value = value;}
		}

		[Category("Bebop Ber Handler Parameters")]
		public float BurstSearchAboveNoiseFloorThreshold
		{
			// Uses its own key from NameStrings, unlike BurstSearchThreshold, and is not copied
			// into m_parameterData by ApplyBebopInputs.
			get {return  (float)m_Variables["burstSearchAboveNoiseFloorThreshold"].Value;}
			set {m_Variables["burstSearchAboveNoiseFloorThreshold"].Value = value;}
		}

		[Category("Bebop Ber Handler Parameters")]
		public float BurstSearchThreshold
		{
			get {return  (float)m_Variables["burstSearchThreshold"].Value;}
			set {m_Variables["burstSearchThreshold"].Value = value;}
		}
		#endregion
		
		#region variable names:
		/// <summary>
		/// Names of the parameters
		/// </summary>
		public class NameStrings
		{
			/// <summary>
			/// The Bebop Flex modulation format
			/// </summary>
			public const string FlexModulationFormat = "flexModulationFormat";
			/// <summary>
			/// Each constant equals the m_Variables and m_parameterData key used for the matching
			/// property.
			/// </summary>
			public const string SymbolRate = "symbolRate";
			public const string IfFrequency = "ifFrequency";
			public const string AutoSync = "autoSync";
			public const string CarrierMode = "carrierMode";
			public const string SyncMode = "syncMode";
			public const string BurstAlignGsmHalfBitOffsetFlag = "burstAlignGSMHalfBitOffsetFlag";
			public const string DemodBitsComputeFlag = "demodBitsComputeFlag";
			public const string IqConstellationComputeFlag = "IQConstellationComputeFlag";
			public const string IqOffsetComputeFlag = "IQOffsetComputeFlag";
			public const string SpectralInversionFlag = "spectralInversionFlag";
			public const string T0OnlyComputeFlag = "T0OnlyComputeFlag";
			public const string TimeSlotNo = "timeSlotNo";
			public const string TimeSlotOnFlag = "timeSlotOnFlag";
			public const string TimeSlotType = "timeSlotType";
			public const string PreTriggerPoints = "preTriggerPoints";
			public const string MultiCarrierTolerantFilterOnFlag = "multiCarrierTolerantFilterOnFlag";
			public const string BurstSearchAboveNoiseFloorThreshold = "burstSearchAboveNoiseFloorThreshold";
			public const string BurstSearchThreshold = "burstSearchThreshold";
		}
		#endregion
		
		/// <summary>
		/// Error output
		/// </summary>
		[Category("Bebop Pfer Handler Results")]
		public int Error
		{
			// Raw code from the last reportError; zero until the first cycle runs.
			get{return m_error;}
		}
		
	}
}
