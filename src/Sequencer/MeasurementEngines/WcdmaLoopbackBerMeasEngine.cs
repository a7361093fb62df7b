/*
 * Runs a WCDMA uplink loopback bit-error measurement on captured IQ samples by passing them to one
 * BER handler and reading back bit counts. CreateInstance builds the engine once. Its constructor
 * registers named variables, creates the handler with room for 45 slots and installs it as the
 * base class's handler. Callers set the configuration properties and then call RunCalculation.
 * RunCalculation copies those settings into the variable table and the handler, runs the decode,
 * maps the decode error to an integrity result, and publishes the bit counts, CRC flag and TFCI
 * word only when integrity is OK.
 */
using System;
using System.Collections;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
	internal class WcdmaLoopbackBerMeasEngine : MeasEngineBase
	{
		/// <summary>
		/// Slot capacity passed to the handler's Initialize call in the constructor.
		/// </summary>
		public const int NUM_OF_MAX_SLOTS_FULL_MODE=45;
		public const int NUM_OF_MAX_SLOTS_LONG_MODE=0;
		
		public const int DEFAULT_BASE_CODE_LEVEL_UPLINK = 8;
		public const int DEFAULT_COMPOSITE_OFF_CODE_LEVEL = 8;
		public const double DEFAULT_STD_IMPEDANCE_FOR_BBIQ = 50.0;
		const int MAX_SYMBOL_POINTS_SLOT = 1280;
		const int MAX_SYMBOL_POINTS_FULL_MODE = 69120;
		const int MAX_SYMBOL_POINTS_LONG_MODE = 0;
		const int MAX_CHIP_POINTS_LONG_MODE = 0;

		/// <summary>
		/// Holds the single shared instance. CreateInstance sets it once, and nothing in this class
		/// clears it.
		/// </summary>
		private static WcdmaLoopbackBerMeasEngine m_WcdmaLBERMeasEngineInstance;

		private System.Collections.Hashtable m_calcEnvironment = new Hashtable();

		/// <summary>
		/// Does the demodulation and bit decoding. The constructor also stores it in the base class
		/// field m_BebopHandlerBase, so base-class code works on this same object.
		/// </summary>
		private LseqWcdmaBerBebopHandler m_WcdmaBerBebopHandler;

		private WcdmaLoopbackBerMeasEngine(string name) : base (name)
		{
			// Must run first so that every key SetupBebopHandler later indexes already exists in
			// m_Variables. At this point all properties still hold their type defaults (0, false,
			// null), so those defaults are the initial variable values.
			ConstructVariables();

			Agilent.SA.InstInterfaces.IBebopServer iBebopServer = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<Agilent.SA.InstInterfaces.IBebopServer>();

			m_WcdmaBerBebopHandler = new LseqWcdmaBerBebopHandler(true, iBebopServer);
			// Sizes the handler for NUM_OF_MAX_SLOTS_FULL_MODE (45) slots.
			m_WcdmaBerBebopHandler.Initialize("WCDMAUplink", NUM_OF_MAX_SLOTS_FULL_MODE);
			// Links the handler's array manager to the observer provided by the base class.
			m_WcdmaBerBebopHandler.AddParentArrayManagerObserver(ArrayManagerObserver);

			m_BebopHandlerBase = m_WcdmaBerBebopHandler;
			
			ConstructRelations();
		}

		~WcdmaLoopbackBerMeasEngine()
		{
			// Runs only when the garbage collector finalizes the engine. It turns off the handler,
			// which the engine owns.
			m_WcdmaBerBebopHandler.Enabled =  false;
		}

		public override bool Enabled
		{
			get { return base.Enabled; }
			set { base.Enabled = value; }
		}


		public LseqWcdmaBerBebopHandler BebopHandler
		{
			get { return m_WcdmaBerBebopHandler; }
		}

		/// <summary>
		/// TotalBits, FailedBits, TFCIWordOutput and DTCHCRCFlag are written only by
		/// RunCalculation, and only when integrity is OK. After a failed run they still hold the
		/// values from the last successful run, or zero/false if no run has succeeded.
		/// </summary>
		public int TotalBits
		{
			get; private set;
		}

		public int FailedBits
		{
			get; private set;
		}

		public int TFCIWordOutput
		{
			get; private set;
		}

		public bool DTCHCRCFlag
		{
			get; private set;
		}

		#region "relevant public properties for BEBOP (all other are taken from LSEQ)"

		/// <summary>
		/// The properties in this region are inputs only. SetupBebopHandler copies them into the
		/// handler at the start of every RunCalculation, so a change takes effect on the next run.
		/// </summary>
		public float[] ActiveFlagUserEntryV
		{
			get; set;
		}

		public int ActiveIDMode
		{ 
			get; set; 
		}

		public float ActiveIDPowerThresholdInDB 
		{ 
			get; set; 
		}

		public float Alpha
		{
			get; set; 
		}
		
		public int AnalysisMode
		{ 
			get; set; 
		}

		public bool CalculateEVMWithoutHeadAndTail
		{
			get; set;
		}
		
		public int CodeLevelForPkCDE
		{ 
			get; set; 
		}
		
		public int CodeWordLength
		{ 
			get; set; 
		}
		
		public bool CompensateIQImpairments
		{
			get; set;
		}
	
		public int DemodAnalysisCodeIndex
		{
			get; set;
		}

		public int DemodAnalysisCodeLevel
		{
			get; set;
		}

		public string DemodAnalysisIQPart
		{
			get; set;
		}

		public int DemodAnalysisPCGInterval
		{
			get; set;
		}

		public int DemodAnalysisPCGOffset
		{
			get; set;
		}

		public WcdmaDemodCommon.DemodBitsPackModeType DemodBitsPackMode
		{
			get; set;
		}

		public WcdmaDemodCommon.DemodFlowModeType DemodFlowModeType
		{
			get; set;
		}
		
		public int DesiredSlotIndex
		{ 
			get; set; 
		}
		
		public bool DisableFrequencyCompensation
		{
			get; set;
		}

		public bool DisableSlotBySlotFreqCompen
		{
			get; set;
		}	
		
		public bool DoPreFrequencyEstimationFlag
		{ 
			get; set; 
		}
	
		public bool EnableDemodOnlyMode
		{
			get; set; 
		}
	
		public bool EnableHSDPAFeatures
		{ 
			get; set; 
		}

		public bool EnableEHSPAFeatures
		{
			get; set;
		}
		
		public bool EnableMultiChannelTimingCompensation
		{ 
			get; set; 
		}
		
		public bool EstimateIQImpairments
		{
			get; set; 
		}
	
		public bool EvmIncludingIQOffset
		{
			get; set; 
		}

		public int HSDPCCHBurst
		{ 
			get; set;
		}
		
		public int IorQBurst
		{
			get; set; 
		}
		
		public float IqVectorRatio
		{ 
			get; set; 
		}
		
		public int MaximumCodeLevel
		{
			get; set; 
		}
		
		public WcdmaDemodCommon.MeasResultsType MeasResultsType
		{
			get; set; 
		}
		
		public int MinimumCodeLevelUplink
		{
			get; set; 
		}
		
		public int ModFormatIDMode
		{ 
			get; set; 
		}

		public float[] ModFormatUserEntryV
		{
			get; set;
		}
		
		public bool MultiCarrierFilter
		{ 
			get; set; 
		}

		public int PreambleSignature
		{ 
			get; set; 
		}

		public string RadioLink
		{
			get; set; 
		}
	
		public float SignalChipRate
		{
			get; set; 
		}
	
		public bool SkipRxFilter
		{ 
			get; set; 
		}
		
		public bool SpectralInversion
		{
			get; set; 
		}
		
		public int SymbolBasedSyncCodeIndex
		{
			get; set; 
		}
		
		public int SymbolBasedSyncCodeLevel
		{ 
			get; set; 
		}
		
		public int SyncModeSelectionUplink
		{
			get; set; 
		}
		
		public string SyncSlotFormat
		{ 
			get; set; 
		}
		
		public bool SyncWithInvertedSCH
		{
			get; set; 
		}

		/// <summary>
		/// The variable table receives this value unchanged, but the handler receives it minus one.
		/// For example, 15 becomes 14, and 0 becomes -1.
		/// </summary>
		public int TotalNumSlots
		{ 
			get; set; 
		}
		
		public int TxDiversityMode
		{ 
			get; set; 
		}

		public WcdmaDemodCommon.UplinkDpchConfigType UplinkDpchConfigType
		{
			get; set; 
		}

		public int UplinkLongScramblingCodeNumber
		{
			get; set; 
		}
	
		public bool UseMultiChannelEstimator
		{
			get; set; 
		}

		public int SyncConfig
		{
			get; set; 
		}

		public bool FineTimingFlag
		{
			get; set; 
		}

		public int SCCPCHCodeIndex
		{
			get; set; 
		}

		public int SCCPCHCodeLevel
		{
			get; set; 
		}

		/// <summary>
		/// Sent to the handler as ReferenceDTCHBitsPattern, the reference pattern that decoded DTCH
		/// bits are checked against.
		/// </summary>
		public bool[] ReferenceDTCHReferencBits
		{
			get; set;
		}

		public bool AutoDetectTFCIFlag
		{
			get; set;
		}

		/// <summary>
		/// Sent to the handler together with AutoDetectTFCIFlag. The decoded word comes back
		/// separately as TFCIWordOutput.
		/// </summary>
		public int TFCIWordInput
		{
			get; set;
		}

		#endregion

		/// <summary>
		/// Returns the existing instance if there is one. The name argument is used only on the
		/// call that builds the engine, and later calls ignore it.
		/// </summary>
		public static WcdmaLoopbackBerMeasEngine CreateInstance(string name)
		{
			if( m_WcdmaLBERMeasEngineInstance == null )
			{
				m_WcdmaLBERMeasEngineInstance = new WcdmaLoopbackBerMeasEngine(name);
			}

			return m_WcdmaLBERMeasEngineInstance;
		}
	
		/// <summary>
		/// Registers each key that SetupBebopHandler updates, plus "StdImpedanceForBBIQ",
		/// "DTCHBitsInformation" and "BebopServer". The key strings must match those in
		/// SetupBebopHandler exactly. StdImpedanceForBBIQ starts at 50.0 and reaches the handler
		/// through its own Variables table.
		/// </summary>
		private void ConstructVariables()
		{
			m_Variables.Add("StdImpedanceForBBIQ", DEFAULT_STD_IMPEDANCE_FOR_BBIQ);
			m_Variables.Add("demodAnalysisCodeIndex", DemodAnalysisCodeIndex);
			m_Variables.Add("demodAnalysisCodeLevel", DemodAnalysisCodeLevel);
			m_Variables.Add("demodAnalysisIQPart", DemodAnalysisIQPart);
			m_Variables.Add("demodAnalysisPCGOffset", DemodAnalysisPCGOffset);
			m_Variables.Add("enableHSDPAFeatures", EnableHSDPAFeatures);
			m_Variables.Add("MeasType", MeasResultsType);
			m_Variables.Add("minimumCodeLevelUplink", MinimumCodeLevelUplink);
			m_Variables.Add("syncModeSelectionUplink", SyncModeSelectionUplink);
			m_Variables.Add("totalNumSlots", TotalNumSlots);
			m_Variables.Add("txDiversityMode", TxDiversityMode);
			m_Variables.Add("UplinkDpchConfig", UplinkDpchConfigType);
			m_Variables.Add("3gppUplinkLongScramblingCodeNumber", UplinkLongScramblingCodeNumber);
			m_Variables.Add("useMultiChannelEstimator", UseMultiChannelEstimator);
			m_Variables.Add("syncConfig", SyncConfig);
			m_Variables.Add("fineTimingFlag", FineTimingFlag);
			m_Variables.Add("SCCPCHCodeIndex", SCCPCHCodeIndex);
			m_Variables.Add("SCCPCHCodeLevel", SCCPCHCodeLevel);
			m_Variables.Add("DTCHBitsInformation", ReferenceDTCHReferencBits);
			m_Variables.Add("BebopServer", null);
		}

		private void ConstructRelations()
		{
		}

		/// <summary>
		/// Sets up the handler, loads the samples, runs the decode and then translates the error
		/// code. The published result properties change only if the translated result is exactly
		/// INTEGRITY_OK.
		/// </summary>
		public override void RunCalculation(ArraySegmentEx<float> iqSamples, double sampleInterval,
			MeasurementDescriptorBase measDescriptor)
		{
			// Comes before the data is loaded and the task runs, so the decode uses the current
			// property values and not those from the previous run.
			SetupBebopHandler();

			m_WcdmaBerBebopHandler.Data = iqSamples;
			// Divides by two, treating the floats as I/Q pairs. For example, 2000 floats give 1000
			// acquisition points.
			m_WcdmaBerBebopHandler.AcquisitionPoints = iqSamples.Length / 2;
			// Sample rate is the reciprocal of the interval. For example, 1e-7 s gives 1e7 Hz as a
			// float. A zero interval gives positive infinity in double arithmetic, not an
			// exception.
			m_WcdmaBerBebopHandler.SamplingFrequency = Convert.ToSingle( 1.0 / sampleInterval );

			m_WcdmaBerBebopHandler.ExecuteTaskCdpMeasure();

			// Reset before the OR below, so flags from an earlier run do not carry into this one.
			mIntegrityResult = IntegrityResult.INTEGRITY_OK;

			int theBebopError = m_WcdmaBerBebopHandler.ErrorBerDecode;
            // ORs in the flags mapped from the handler's BER decode error. Any nonzero mapping
            // leaves the result not OK and skips publishing.
            mIntegrityResult |= BebopErrorToIntegrityResult(theBebopError);

			if (mIntegrityResult == IntegrityResult.INTEGRITY_OK)
			{
				// All four results come from the same handler run, so they stay consistent with
				// each other.
				TotalBits		= m_WcdmaBerBebopHandler.NumberOfTotalDecodeBits;
				FailedBits		= m_WcdmaBerBebopHandler.NumberOfFailedBits;
				DTCHCRCFlag		= m_WcdmaBerBebopHandler.DTCHCRCFlag;
				TFCIWordOutput	= m_WcdmaBerBebopHandler.TFCIWord;
			}
		}

		/// <summary>
		/// Pushes the configuration to two places. First it updates the existing m_Variables
		/// entries by key (indexing a key that was never registered would fail). Then it assigns
		/// handler properties one by one. Some values, such as the code index and level, go to both
		/// places.
		/// </summary>
		private void SetupBebopHandler()
		{
			m_Variables["demodAnalysisCodeIndex"].Value =		DemodAnalysisCodeIndex;
			m_Variables["demodAnalysisCodeLevel"].Value =		DemodAnalysisCodeLevel;
			m_Variables["demodAnalysisIQPart"].Value =			DemodAnalysisIQPart;
			m_Variables["demodAnalysisPCGOffset"].Value =		DemodAnalysisPCGOffset;
			m_Variables["enableHSDPAFeatures"].Value = 			EnableHSDPAFeatures;
			m_Variables["MeasType"].Value =						MeasResultsType;
			m_Variables["minimumCodeLevelUplink"].Value =		MinimumCodeLevelUplink;
			m_Variables["syncModeSelectionUplink"].Value =		SyncModeSelectionUplink;
			m_Variables["totalNumSlots"].Value =				TotalNumSlots;
			m_Variables["txDiversityMode"].Value =				TxDiversityMode;
			m_Variables["3gppUplinkLongScramblingCodeNumber"].Value = UplinkLongScramblingCodeNumber;
			m_Variables["useMultiChannelEstimator"].Value =		UseMultiChannelEstimator;
			m_Variables["syncConfig"].Value =					SyncConfig;
			m_Variables["fineTimingFlag"].Value =				FineTimingFlag;
			m_Variables["SCCPCHCodeIndex"].Value =				SCCPCHCodeIndex;
			m_Variables["SCCPCHCodeLevel"].Value =				SCCPCHCodeLevel;

			// Passes RadioLink to the handler's setMediator before the rest of the settings are
			// assigned.
			m_WcdmaBerBebopHandler.setMediator(RadioLink);
			m_WcdmaBerBebopHandler.ActiveFlagUserEntryV =			ActiveFlagUserEntryV; 
			m_WcdmaBerBebopHandler.ActiveIDMode =					ActiveIDMode;
			m_WcdmaBerBebopHandler.ActiveIDPowerThresholdInDB =		ActiveIDPowerThresholdInDB; 
			m_WcdmaBerBebopHandler.Alpha =							Alpha;
			m_WcdmaBerBebopHandler.AnalysisMode =					AnalysisMode;
			m_WcdmaBerBebopHandler.CalculateEVMWithoutHeadAndTail = CalculateEVMWithoutHeadAndTail;
			m_WcdmaBerBebopHandler.CodeLevelForPkCDE =				CodeLevelForPkCDE;
			m_WcdmaBerBebopHandler.CodeWordLength =					CodeWordLength;
			m_WcdmaBerBebopHandler.CompensateIQImpairments =		CompensateIQImpairments;
			m_WcdmaBerBebopHandler.DemodAnalysisCodeLevel =			DemodAnalysisCodeLevel;
			m_WcdmaBerBebopHandler.DemodAnalysisCodeIndex =			DemodAnalysisCodeIndex;
			m_WcdmaBerBebopHandler.DemodAnalysisIQPart =			DemodAnalysisIQPart;
			m_WcdmaBerBebopHandler.DemodAnalysisPCGInterval =		DemodAnalysisPCGInterval;
			m_WcdmaBerBebopHandler.DemodAnalysisPCGOffset =			DemodAnalysisPCGOffset;
			m_WcdmaBerBebopHandler.DesiredSlotIndex =				DesiredSlotIndex;
			m_WcdmaBerBebopHandler.DisableSlotBySlotFreqCompen =	DisableSlotBySlotFreqCompen;
			m_WcdmaBerBebopHandler.DoPreFrequencyEstimationFlag =	DoPreFrequencyEstimationFlag;
			m_WcdmaBerBebopHandler.EnableDemodOnlyMode =			EnableDemodOnlyMode;
			m_WcdmaBerBebopHandler.EnableHSDPAFeatures =			EnableHSDPAFeatures;
			m_WcdmaBerBebopHandler.EnableEHSPAFeatures =			EnableEHSPAFeatures;
			m_WcdmaBerBebopHandler.EnableMultiChannelTimingCompensation =	EnableMultiChannelTimingCompensation;
			m_WcdmaBerBebopHandler.EstimateIQImpairments =			EstimateIQImpairments;
			m_WcdmaBerBebopHandler.EvmIncludingIQOffset =			EvmIncludingIQOffset;
			m_WcdmaBerBebopHandler.HSDPCCHBurst =					HSDPCCHBurst;
			m_WcdmaBerBebopHandler.IqVectorRatio =					IqVectorRatio;
			m_WcdmaBerBebopHandler.MaximumCodeLevel =				MaximumCodeLevel;
			m_WcdmaBerBebopHandler.MinimumCodeLevelUplink =			MinimumCodeLevelUplink;
			m_WcdmaBerBebopHandler.ModFormatIDMode =				ModFormatIDMode;
			m_WcdmaBerBebopHandler.ModFormatUserEntryV =			ModFormatUserEntryV;
			m_WcdmaBerBebopHandler.MultiCarrierFilter =				MultiCarrierFilter;
			m_WcdmaBerBebopHandler.PreambleSignature =				PreambleSignature;
			m_WcdmaBerBebopHandler.SignalChipRate =					SignalChipRate;
			m_WcdmaBerBebopHandler.SkipRxFilter =					SkipRxFilter;
			m_WcdmaBerBebopHandler.SpectralInversion =				SpectralInversion;
			// The impedance is taken from the engine's variable table, not from a property. It
			// therefore stays at the 50.0 registered in ConstructVariables unless that entry is
			// changed elsewhere.
			m_WcdmaBerBebopHandler.Variables["StdImpedanceForBBIQ"].Value = m_Variables["StdImpedanceForBBIQ"].Value;
			m_WcdmaBerBebopHandler.SymbolBasedSyncCodeIndex =		SymbolBasedSyncCodeIndex;
			m_WcdmaBerBebopHandler.SymbolBasedSyncCodeLevel =		SymbolBasedSyncCodeLevel;
			m_WcdmaBerBebopHandler.SyncModeSelectionUplink =		SyncModeSelectionUplink;
			m_WcdmaBerBebopHandler.SyncSlotFormat =					SyncSlotFormat;
			m_WcdmaBerBebopHandler.SyncWithInvertedSCH =			SyncWithInvertedSCH;
			// Always NO_MODEL here, so the handler receives no 3GPP test model selection.
			m_WcdmaBerBebopHandler.TestModelId =					WcdmaTestModelEntry.TestModelIdOf3gpp.NO_MODEL;
			// Handler receives one less than the engine property. For example, 15 becomes 14.
			m_WcdmaBerBebopHandler.TotalNumSlots =					TotalNumSlots - 1;
			m_WcdmaBerBebopHandler.TxDiversityMode =				TxDiversityMode;
			m_WcdmaBerBebopHandler.UplinkLongScramblingCodeNumber =	UplinkLongScramblingCodeNumber;
			m_WcdmaBerBebopHandler.UseMultiChannelEstimator =		UseMultiChannelEstimator;
			m_WcdmaBerBebopHandler.SyncConfig =						SyncConfig;
			m_WcdmaBerBebopHandler.FineTimingFlag =					FineTimingFlag;
			m_WcdmaBerBebopHandler.SCCPCHCodeIndex =				SCCPCHCodeIndex;
			m_WcdmaBerBebopHandler.SCCPCHCodeLevel =				SCCPCHCodeLevel;
			m_WcdmaBerBebopHandler.ReferenceDTCHBitsPattern =		ReferenceDTCHReferencBits;
			m_WcdmaBerBebopHandler.AutoDetectTFCIFlag =				AutoDetectTFCIFlag;
			m_WcdmaBerBebopHandler.TFCIWordInput =					TFCIWordInput;
		}
	}
}
