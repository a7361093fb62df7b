/*
 * Runs an EDGE/GSM EVM measurement by chaining an IQ acquisition handler (m_IQAcqHandler) with a
 * demodulation engine handler (m_Bebop). Every parameter and result lives as a named entry in
 * m_Variables, and the public properties are typed views onto those entries. Initialize must run
 * first: it wires both handlers, subscribes OnBebopDone to the engine's Completed event and pushes
 * the default parameters to both handlers. Setup sizes the capture and configures the handlers,
 * Execute signals the worker thread, and ExecuteTask starts the acquisition; ExecutePostAcqProcess
 * then checks the captured IQ data and passes it to the engine. When the engine finishes,
 * OnBebopDone copies its outputs back and either builds the traces and scalar results or reports a
 * sync failure, raising Completed unless aborted and capturing again only when frequency hopping
 * is on.
 */
namespace Agilent.SA.MAC
{
    [MacEngineAttribute("EdgeEvm Measurement Class", "Measurement")]
	public class EdgeEvm : MacIQMeasBase
	{
		/// <summary>
		/// Variable keys shared by the typed properties, ConstructVariables and
		/// ResetTracesAndScalarResults. A key listed here must also be registered in
		/// ConstructVariables, because the properties read it by key. Spellings such as
		/// CorrectedDerotaedIqVr and IsSyncFailured are the actual keys, so they must be kept
		/// exactly as written.
		/// </summary>
		public class NameStrings
		{
			// Parameters.
			public const string StdImpedanceForBbiq = "StdImpedanceForBBIQ";
			/// <summary>
			/// Holds the symbol count that TakeOutputFromBebop derives from the length of the EVM
			/// vector after each run; 142 is both its registered value and its reset value.
			/// </summary>
			public const string TotalNumSymbols = "TotalNumSymbols";
			/// <summary>
			/// Only Reacquisition reads this flag. When it is true, a failed sync or a too-short
			/// capture starts a fresh acquisition instead of leaving the failed result in place.
			/// </summary>
			public const string FrequencyHoppingOn = "FrequencyHoppingOn";

			// Trace Results
			public const string IqRawDataVr = "IqRawDataVr";
			/// <summary>
			/// Keys of the trace results. Each one maps to one of the ArraySegmentEx fields
			/// declared below, and those fields are reused from run to run and only resized, never
			/// replaced.
			/// </summary>
			public const string SymbolEvmVr = "SymbolEvmVr";
			public const string SymbolMagErrorVr = "SymbolMagErrorVr";
			public const string SymbolPhaseErrorVr = "SymbolPhaseErrorVr";
			public const string CorrectedIqVr = "CorrectedIqVr";
			public const string CorrectedDerotaedIqVr = "CorrectedDerotaedIqVr";
			public const string DemodBitsVr = "DemodBitsVr";
			/// <summary>
			/// Osc0 and Osc1 hold the first and second bit of each code word when the demodulated
			/// format is NB AQPSK. The PayLoad variants keep only the bits of the first 58 and last
			/// 58 words.
			/// </summary>
			public const string DemodBitsOsc0Vr = "DemodBitsOsc0Vr";
			public const string DemodBitsOsc1Vr = "DemodBitsOsc1Vr";
			public const string DemodBitsPayLoadOsc0Vr = "DemodBitsPayLoadOsc0Vr";
			public const string DemodBitsPayLoadOsc1Vr = "DemodBitsPayLoadOsc1Vr";

			// Scalar results.
			public const string T0OffsetSr = "T0OffsetSr";
			/// <summary>
			/// Like T0OffsetSr, this value is computed in seconds by StoreScalarResults rather than
			/// copied from the engine.
			/// </summary>
			public const string AMPMOffsetSr = "AMPMOffsetSr";
			public const string SymbolRateSr = "SymbolRateSr";
			/// <summary>
			/// ActualAcquisitionPointsSr through TriggerInterpolatorTimeSr are copied from the IQ
			/// handler in ExecutePostAcqProcess before the length check, so they describe the
			/// latest capture even when it turned out too short to analyse.
			/// </summary>
			public const string ActualAcquisitionPointsSr = "ActualAcquisitionPointsSr";
			public const string SampleRateSr = "SampleRateSr";
			public const string IFBWSr = "IFBWSr";
			public const string TriggerDelaySr = "TriggerDelaySr";
			public const string TriggerInterpolatorTimeSr = "TriggerInterpolatorTimeSr";
			/// <summary>
			/// Set from IsSyncFailDetected after each engine run, forced to true by NotifySyncError
			/// on a short capture, and set back to true by every reset.
			/// </summary>
			public const string IsSyncFailured = "IsSyncFailured";
			/// <summary>
			/// Holds a one-element int array that carries the engine's raw Error code from the most
			/// recent run.
			/// </summary>
			public const string ErrorAndWarning = "ErrorAndWarning";
		}

		#region public properties

		// "EdgeEvm Parameters" page
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public double StdImpedanceForBbiq
		{
			// The getter unboxes with a direct cast, so the stored object must be a double.
			// Storing another numeric type under this key through m_Variables would make the
			// getter throw InvalidCastException. The same rule applies to every scalar property in
			// this class.
			get { return (double) m_Variables[NameStrings.StdImpedanceForBbiq].Value; }
			set { m_Variables[NameStrings.StdImpedanceForBbiq].Value = value; }
		}

		/// <summary>
		/// Read-only. TakeOutputFromBebop sets this from the length of symbolEVMV and divides it by
		/// 10 when the result code words are one bit long.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int TotalNumSymbols
		{
			get { return (int) m_Variables[NameStrings.TotalNumSymbols].Value; }
		}

		/// <summary>
		/// Controls whether Reacquisition repeats the capture after a sync failure or a short
		/// capture. It is not sent to the engine.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool FrequencyHoppingOn
		{
			get { return (bool) m_Variables[NameStrings.FrequencyHoppingOn].Value; }
			set { m_Variables[NameStrings.FrequencyHoppingOn].Value = value; }
		}

		/// <summary>
		/// This server is passed to the engine handler's constructor only when Initialize first
		/// creates the handler. Changing the property afterwards does not reach a handler that
		/// already exists.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm BebopServer")]
		public Agilent.SA.InstInterfaces.IBebopServer BebopServer
		{
			get { return (Agilent.SA.InstInterfaces.IBebopServer)m_Variables["BebopServer"].Value; }
			set { m_Variables["BebopServer"].Value = value; }
		}

		/// <summary>
		/// This is the parameter sent to the engine. The reported rate is SymbolRateSr, which
		/// CalcTscAndModFormat returns in TakeOutputFromBebop.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public double SymbolRate
		{
			get { return (double)m_Variables["symbolRate"].Value; }
			set { m_Variables["symbolRate"].Value = value; }
		}

		/// <summary>
		/// Sent to the engine unchanged. The registered and reset value is 4.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int SamplesPerSymbol
		{
			get { return (int)m_Variables["samplesPerSymbol"].Value; }
			set { m_Variables["samplesPerSymbol"].Value = value; }
		}

		/// <summary>
		/// The registered and reset value is a fresh one-element array holding false, created
		/// separately in ConstructVariables and in ResetTracesAndScalarResults.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool[] StateCodeWordBitV
		{
			get { return (bool[])m_Variables["stateCodeWordBitV"].Value; }
			set { m_Variables["stateCodeWordBitV"].Value = value; }
		}

		/// <summary>
		/// Sent to the engine last in TransferParameterToBebop, after the tail-bit strings.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool MultiCarrierTolerantFilterOnFlag
		{
			get { return (bool)m_Variables["multiCarrierTolerantFilterOnFlag"].Value; }
			set { m_Variables["multiCarrierTolerantFilterOnFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool UseDefaultGrayCodeWords
		{
			get { return (bool)m_Variables["useDefaultGrayCodeWords"].Value; }
			set { m_Variables["useDefaultGrayCodeWords"].Value = value; }
		}

		/// <summary>
		/// ExecutePostAcqProcess overwrites this with the measured sample rate of each capture. A
		/// value set here therefore lasts only until the next acquisition, and that measured rate
		/// is what reaches the engine.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public double SamplingFrequency
		{
			get { return (double)m_Variables["samplingFrequency"].Value; }
			set { m_Variables["samplingFrequency"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int AmpmCurveFitOrder
		{
			get { return (int)m_Variables["ampmCurveFitOrder"].Value; }
			set { m_Variables["ampmCurveFitOrder"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool GatedAnalysisFlag
		{
			get { return (bool)m_Variables["gatedAnalysisFlag"].Value; }
			set { m_Variables["gatedAnalysisFlag"].Value = value; }
		}

		/// <summary>
		/// Default 2. Besides going to the engine, TakeOutputFromBebop uses it as the result
		/// code-word length when TscSyncMode is 3 or less, or 7.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int CodeWordLength
		{
			get { return (int)m_Variables["codeWordLength"].Value; }
			set { m_Variables["codeWordLength"].Value = value; }
		}

		/// <summary>
		/// Values 1 and 3 make GetAcquisitionTime choose the short capture and make GetSlotOffset
		/// shift the trigger by ManualSlotIndex. Every other value uses the long capture with no
		/// offset.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int SlotSyncMode
		{
			get { return (int)m_Variables["slotSyncMode"].Value; }
			set { m_Variables["slotSyncMode"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SpectralInversionFlag
		{
			get { return (bool)m_Variables["spectralInversionFlag"].Value; }
			set { m_Variables["spectralInversionFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int ManualTscIndex
		{
			get { return (int)m_Variables["manualTscIndex"].Value; }
			set { m_Variables["manualTscIndex"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool UseClientCodeWords
		{
			get { return (bool)m_Variables["useClientCodeWords"].Value; }
			set { m_Variables["useClientCodeWords"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool DerivedSpecFlag
		{
			get { return (bool)m_Variables["derivedSpecFlag"].Value; }
			set { m_Variables["derivedSpecFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int SyncMode
		{
			get { return (int)m_Variables["syncMode"].Value; }
			set { m_Variables["syncMode"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool CompensatePolarTimeSkew
		{
			get { return (bool)m_Variables["compensatePolarTimeSkew"].Value; }
			set { m_Variables["compensatePolarTimeSkew"].Value = value; }
		}

		/// <summary>
		/// Used only locally, to shift the trigger delay and T0OffsetSr through GetSlotOffset.
		/// TransferParameterToBebop always sends 0 to the engine in its place.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int ManualSlotIndex
		{
			get { return (int)m_Variables["manualSlotIndex"].Value; }
			set { m_Variables["manualSlotIndex"].Value = value; }
		}

		/// <summary>
		/// Passed to the engine unchanged, unlike manualSlotIndex, which the engine always receives
		/// as 0.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int ManualSymbolDelay
		{
			get { return (int)m_Variables["manualSymbolDelay"].Value; }
			set { m_Variables["manualSymbolDelay"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int OnePortNAMode
		{
			get { return (int)m_Variables["onePortNAMode"].Value; }
			set { m_Variables["onePortNAMode"].Value = value; }
		}

		/// <summary>
		/// Besides going to the engine, this value chooses which code-word length
		/// TakeOutputFromBebop passes to CalcTscAndModFormat: 3 or less, or 7, selects
		/// CodeWordLength; any other value selects the engine's non-TSC result.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int TscSyncMode
		{
			get { return (int)m_Variables["tscSyncMode"].Value; }
			set { m_Variables["tscSyncMode"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public double MAryModemPhaseOffset
		{
			get { return (double)m_Variables["mAryModemPhaseOffset"].Value; }
			set { m_Variables["mAryModemPhaseOffset"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int AmamCurveFitOrder
		{
			get { return (int)m_Variables["amamCurveFitOrder"].Value; }
			set { m_Variables["amamCurveFitOrder"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public double BurstThresholdInDB
		{
			get { return (double)m_Variables["burstThresholdInDB"].Value; }
			set { m_Variables["burstThresholdInDB"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool LeastSignificantBitFirst
		{
			get { return (bool)m_Variables["leastSignificantBitFirst"].Value; }
			set { m_Variables["leastSignificantBitFirst"].Value = value; }
		}

		/// <summary>
		/// Stored as a float, with 1.0f as default and reset value. The getter's cast requires the
		/// stored object to remain a float.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public float IqVectorRatio
		{
			get { return (float)m_Variables["iqVectorRatio"].Value; }
			set { m_Variables["iqVectorRatio"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool CompensateDroop
		{
			get { return (bool)m_Variables["compensateDroop"].Value; }
			set { m_Variables["compensateDroop"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool DemodGsmNormalSlot
		{
			get { return (bool)m_Variables["demodGsmNormalSlotFlag"].Value; }
			set { m_Variables["demodGsmNormalSlotFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool DemodGsmNormalVamos1Slot
		{
			get { return (bool)m_Variables["demodGsmNormalVamos1SlotFlag"].Value; }
			set { m_Variables["demodGsmNormalVamos1SlotFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool DemodGsmAccessSlot
		{
			get { return (bool)m_Variables["demodGsmAccessSlotFlag"].Value; }
			set { m_Variables["demodGsmAccessSlotFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool DemodGsmSyncSlot
		{
			get { return (bool)m_Variables["demodGsmSyncSlotFlag"].Value; }
			set { m_Variables["demodGsmSyncSlotFlag"].Value = value; }
		}

		/// <summary>
		/// Stored under the key demodEdgeSlotFlag. It is the only demodulation flag whose
		/// registered and reset value is true.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool DemodEdgeNb8PskSlot
		{
			get { return (bool)m_Variables["demodEdgeSlotFlag"].Value; }
			set { m_Variables["demodEdgeSlotFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool DemodEdgeNb16QamSlot
		{
			get { return (bool)m_Variables["demodEdgeNb16QamSlotFlag"].Value; }
			set { m_Variables["demodEdgeNb16QamSlotFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool DemodEdgeNb32QamSlot
		{
			get { return (bool)m_Variables["demodEdgeNb32QamSlotFlag"].Value; }
			set { m_Variables["demodEdgeNb32QamSlotFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool DemodEdgeHbQpskSlot
		{
			get { return (bool)m_Variables["demodEdgeHbQpskSlotFlag"].Value; }
			set { m_Variables["demodEdgeHbQpskSlotFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool DemodEdgeHb16QamSlot
		{
			get { return (bool)m_Variables["demodEdgeHb16QamSlotFlag"].Value; }
			set { m_Variables["demodEdgeHb16QamSlotFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool DemodEdgeHb32QamSlot
		{
			get { return (bool)m_Variables["demodEdgeHb32QamSlotFlag"].Value; }
			set { m_Variables["demodEdgeHb32QamSlotFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool DemodOscDLSlotFlag
		{
			get { return (bool)m_Variables["demodOscDLSlotFlag"].Value; }
			set { m_Variables["demodOscDLSlotFlag"].Value = value; }
		}

		/// <summary>
		/// Besides going to the engine, this flag is passed to CalcTscAndModFormat in
		/// TakeOutputFromBebop when the TSC and format string are derived.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool HighSymbolRateModeFlag
		{
			get { return (bool)m_Variables["highSymbolRateModeFlag"].Value; }
			set { m_Variables["highSymbolRateModeFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int HsrPulseShapeFilter
		{
			get { return (int)m_Variables["highSymbolRateFilterType"].Value; }
			set { m_Variables["highSymbolRateFilterType"].Value = value; }
		}

		/// <summary>
		/// Stored under normalSymbolRateFilterType. TransferParameterToBebop sends both filter-type
		/// values on every run, whatever the value of HighSymbolRateModeFlag.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int NsrPulseShapeFilter
		{
			get { return (int)m_Variables["normalSymbolRateFilterType"].Value; }
			set { m_Variables["normalSymbolRateFilterType"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool AutoModFmt_NonTscSync
		{
			get { return (bool)m_Variables["autoModFmt_NonTscSync"].Value; }
			set { m_Variables["autoModFmt_NonTscSync"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int BurstFormatForNonTsc
		{
			get { return (int)m_Variables["burstFormatForNonTsc"].Value; }
			set { m_Variables["burstFormatForNonTsc"].Value = value; }
		}

		/// <summary>
		/// TransferParameterToBebop sends this flag and every SSyncTsc_ flag below to the engine on
		/// each run, whether this flag is true or false.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SelectiveSyncForTscSyncFlag
		{
			get { return (bool)m_Variables["SelectiveSyncForTscSyncFlag"].Value; }
			set { m_Variables["SelectiveSyncForTscSyncFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectNb8PskSlotFlag
		{
			get { return (bool)m_Variables["SSyncTsc_selectNb8PskSlotFlag"].Value; }
			set { m_Variables["SSyncTsc_selectNb8PskSlotFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectNb16QamSlotFlag
		{
			get { return (bool)m_Variables["SSyncTsc_selectNb16QamSlotFlag"].Value; }
			set { m_Variables["SSyncTsc_selectNb16QamSlotFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectNb32QamSlotFlag
		{
			get { return (bool)m_Variables["SSyncTsc_selectNb32QamSlotFlag"].Value; }
			set { m_Variables["SSyncTsc_selectNb32QamSlotFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectHbQpskSlotFlag
		{
			get { return (bool)m_Variables["SSyncTsc_selectHbQpskSlotFlag"].Value; }
			set { m_Variables["SSyncTsc_selectHbQpskSlotFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectHb16QamSlotFlag
		{
			get { return (bool)m_Variables["SSyncTsc_selectHb16QamSlotFlag"].Value; }
			set { m_Variables["SSyncTsc_selectHb16QamSlotFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectHb32QamSlotFlag
		{
			get { return (bool)m_Variables["SSyncTsc_selectHb32QamSlotFlag"].Value; }
			set { m_Variables["SSyncTsc_selectHb32QamSlotFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectNbGmskSlotFlag
		{
			get { return (bool)m_Variables["SSyncTsc_selectNbGmskSlotFlag"].Value; }
			set { m_Variables["SSyncTsc_selectNbGmskSlotFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectAccessGmskSlotFlag
		{
			get { return (bool)m_Variables["SSyncTsc_selectAccessGmskSlotFlag"].Value; }
			set { m_Variables["SSyncTsc_selectAccessGmskSlotFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectSyncGmskSlotFlag
		{
			get { return (bool)m_Variables["SSyncTsc_selectSyncGmskSlotFlag"].Value; }
			set { m_Variables["SSyncTsc_selectSyncGmskSlotFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncTsc_selectNbOscDLSlotFlag
		{
			get { return (bool)m_Variables["SSyncTsc_selectNbOscDLSlotFlag"].Value; }
			set { m_Variables["SSyncTsc_selectNbOscDLSlotFlag"].Value = value; }
		}

		/// <summary>
		/// As with the TSC group, this flag and all SSyncNonTsc_ flags are sent to the engine
		/// unconditionally on every run.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SelectiveSyncForNonTscSyncFlag
		{
			get { return (bool)m_Variables["SelectiveSyncForNonTscSyncFlag"].Value; }
			set { m_Variables["SelectiveSyncForNonTscSyncFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncNonTsc_selectNsrGmskFlag
		{
			get { return (bool)m_Variables["SSyncNonTsc_selectNsrGmskFlag"].Value; }
			set { m_Variables["SSyncNonTsc_selectNsrGmskFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncNonTsc_selectNsr8PskFlag
		{
			get { return (bool)m_Variables["SSyncNonTsc_selectNsr8PskFlag"].Value; }
			set { m_Variables["SSyncNonTsc_selectNsr8PskFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncNonTsc_selectNsr16QamFlag
		{
			get { return (bool)m_Variables["SSyncNonTsc_selectNsr16QamFlag"].Value; }
			set { m_Variables["SSyncNonTsc_selectNsr16QamFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncNonTsc_selectNsr32QamFlag
		{
			get { return (bool)m_Variables["SSyncNonTsc_selectNsr32QamFlag"].Value; }
			set { m_Variables["SSyncNonTsc_selectNsr32QamFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncNonTsc_selectNsrOscDlFlag
		{
			get { return (bool)m_Variables["SSyncNonTsc_selectNsrOscDlFlag"].Value; }
			set { m_Variables["SSyncNonTsc_selectNsrOscDlFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncNonTsc_selectHsrQpskFlag
		{
			get { return (bool)m_Variables["SSyncNonTsc_selectHsrQpskFlag"].Value; }
			set { m_Variables["SSyncNonTsc_selectHsrQpskFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncNonTsc_selectHsr16QamFlag
		{
			get { return (bool)m_Variables["SSyncNonTsc_selectHsr16QamFlag"].Value; }
			set { m_Variables["SSyncNonTsc_selectHsr16QamFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool SSyncNonTsc_selectHsr32QamFlag
		{
			get { return (bool)m_Variables["SSyncNonTsc_selectHsr32QamFlag"].Value; }
			set { m_Variables["SSyncNonTsc_selectHsr32QamFlag"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public int FreqEstMethodInTscSyncBlock
		{
			get { return (int)m_Variables["freqEstMethodInTscSyncBlock"].Value; }
			set { m_Variables["freqEstMethodInTscSyncBlock"].Value = value; }
		}

		/// <summary>
		/// Read-only here. The value is true at registration and after every reset, and it is sent
		/// to the engine on every run.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public bool GmskHalfSymbolOffsetBugFixFlag
		{
			get { return (bool)m_Variables["GmskHalfSymbolOffsetBugFixFlag"].Value; }
		}

		/// <summary>
		/// Exposes the same stored float as TanAqpskAlpha, but returns the coded value as it is,
		/// without any conversion.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public float AlphaOfAlphaQPSK
		{
			get { return (float)m_Variables["alphaOfAlphaQpsk"].Value; }
			set { m_Variables["alphaOfAlphaQpsk"].Value = value; }
		}

		/// <summary>
		/// A converted view of the alphaOfAlphaQpsk entry. The getter widens the stored float to
		/// double and converts it with a GsmDefs helper; the setter applies the inverse helper and
		/// narrows the result back to float. A value written and then read back can therefore
		/// differ in its last digits.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public double TanAqpskAlpha
		{
			get
			{
				float alphaOfAlphaQpskCode = (float)m_Variables["alphaOfAlphaQpsk"].Value;	// coded value. This is the TCAPI return value.
				double alphaOfAlphaQpsk = (double)alphaOfAlphaQpskCode;
				double tanAqpskAlpha = Agilent.SA.MAC.GsmDefs.calcTanAlphaFromOldAqpskAlpha( alphaOfAlphaQpsk );

				return tanAqpskAlpha;
			}
			set
			{
				// The conversion runs in double, and the narrowing to float happens only on the
				// stored code.
				double oldAlpha = Agilent.SA.MAC.GsmDefs.calcOldAqpskAlphaFromTanAlpha(value);
				float alphaOfAlphaQpskCode = (float)oldAlpha;

				m_Variables["alphaOfAlphaQpsk"].Value = alphaOfAlphaQpskCode;		// coded value. This is the TCAPI return value.
			}
		}

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public float AlphaQpskSymbolRotationInPiRad
		{
			get { return (float)m_Variables["alphaQpskSymbolRotationInPiRad"].Value; }
			set { m_Variables["alphaQpskSymbolRotationInPiRad"].Value = value; }
		}

		/// <summary>
		/// Registered and reset as null, so the engine receives null until coefficients are
		/// assigned.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public float[] UserDefinedFilterCoefNsrV
		{
			get { return (float[])m_Variables["userDefinedFilterCoefNsrV"].Value; }
			set { m_Variables["userDefinedFilterCoefNsrV"].Value = value; }
		}

		/// <summary>
		/// Tail-bit strings live in plain fields rather than in m_Variables, so
		/// ResetTracesAndScalarResults does not touch them. TransferParameterToBebop copies all
		/// twelve to the engine handler's own properties on each run.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public string TailBitsNB8PSK_1 { get { return m_tailBitsStr_NB8PSK_1; } set { m_tailBitsStr_NB8PSK_1 = value; } }

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public string TailBitsNB8PSK_2 { get { return m_tailBitsStr_NB8PSK_2; } set { m_tailBitsStr_NB8PSK_2 = value; } }

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public string TailBitsNB16QAM_1 { get { return m_tailBitsStr_NB16QAM_1; } set { m_tailBitsStr_NB16QAM_1 = value; } }

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public string TailBitsNB16QAM_2 { get { return m_tailBitsStr_NB16QAM_2; } set { m_tailBitsStr_NB16QAM_2 = value; } }

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public string TailBitsNB32QAM_1 { get { return m_tailBitsStr_NB32QAM_1; } set { m_tailBitsStr_NB32QAM_1 = value; } }
		
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public string TailBitsNB32QAM_2 { get { return m_tailBitsStr_NB32QAM_2; } set { m_tailBitsStr_NB32QAM_2 = value; } }

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public string TailBitsHBQPSK_1 { get { return m_tailBitsStr_HBQPSK_1; } set { m_tailBitsStr_HBQPSK_1 = value; } }
		
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public string TailBitsHBQPSK_2 { get { return m_tailBitsStr_HBQPSK_2; } set { m_tailBitsStr_HBQPSK_2 = value; } }
		
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public string TailBitsHB16QAM_1 { get { return m_tailBitsStr_HB16QAM_1; } set { m_tailBitsStr_HB16QAM_1 = value; } }
		
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public string TailBitsHB16QAM_2 { get { return m_tailBitsStr_HB16QAM_2; } set { m_tailBitsStr_HB16QAM_2 = value; } }
		
		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public string TailBitsHB32QAM_1 { get { return m_tailBitsStr_HB32QAM_1; } set { m_tailBitsStr_HB32QAM_1 = value; } }

		[System.ComponentModel.Category("EdgeEvm Parameters")]
		public string TailBitsHB32QAM_2 { get { return m_tailBitsStr_HB32QAM_2; } set { m_tailBitsStr_HB32QAM_2 = value; } }

		// "EdgeEvm Outputs" page
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public int SymbolPeakMagErrorIndex
		{
			// Output properties have setters, but TakeOutputFromBebop overwrites these values from
			// the engine after every run. A value set here lasts only until the next completion.
			get { return (int)m_Variables["symbolPeakMagErrorIndex"].Value; }
			set { m_Variables["symbolPeakMagErrorIndex"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public float AmpmTimeSkewInSymbols
		{
			get { return (float)m_Variables["ampmTimeSkewInSymbols"].Value; }
			set { m_Variables["ampmTimeSkewInSymbols"].Value = value; }
		}

		/// <summary>
		/// Array outputs are read with as, so a stored object of another type yields null instead
		/// of an exception. Before the first run, and after a reset, they all hold the same shared
		/// one-element -999 array.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public float[] OnePortNAPhaseCoefV
		{
			get
			{
				return m_Variables["1pNAPhaseCoefV"].Value as float[];
			}
			set { m_Variables["1pNAPhaseCoefV"].Value = value; }
		}

		/// <summary>
		/// This is not the engine's raw TSC. TakeOutputFromBebop maps it through
		/// CalcTscAndModFormat, and StoreScalarResults then replaces values outside the accepted
		/// ranges with -999.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public int TSC
		{
			get { return (int)m_Variables["TSC"].Value; }
			set { m_Variables["TSC"].Value = value; }
		}

		/// <summary>
		/// TscType and TscID are copied straight from the engine, unlike TSC, which is remapped.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public int TscType
		{
			get { return (int)m_Variables["TscType"].Value; }
			set { m_Variables["TscType"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public int TscID
		{
			get { return (int)m_Variables["TscID"].Value; }
			set { m_Variables["TscID"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public float[] OnePortNAphaseDiffV
		{
			get
			{
				return m_Variables["1pNAphaseDiffV"].Value as float[];
			}
			set { m_Variables["1pNAphaseDiffV"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public float[] OnePortNAMeasMagV
		{
			get
			{
				return m_Variables["1pNAMeasMagV"].Value as float[];
			}
			set { m_Variables["1pNAMeasMagV"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public float[] SymbolPhaseErrorV
		{
			get
			{
				return m_Variables["symbolPhaseErrorV"].Value as float[];
			}
			set { m_Variables["symbolPhaseErrorV"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public double SymbolRmsPhaseError
		{
			get { return (double)m_Variables["symbolRmsPhaseError"].Value; }
			set { m_Variables["symbolRmsPhaseError"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public float[] OnePortNARefMagV
		{
			get
			{
				return m_Variables["1pNARefMagV"].Value as float[];
			}
			set { m_Variables["1pNARefMagV"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public double SymbolDroopRate
		{
			get { return (double)m_Variables["symbolDroopRate"].Value; }
			set { m_Variables["symbolDroopRate"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public double SymbolPeakMagnitudeError
		{
			get { return (double)m_Variables["symbolPeakMagnitudeError"].Value; }
			set { m_Variables["symbolPeakMagnitudeError"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public int SymbolPeakPhaseErrorIndex
		{
			get { return (int)m_Variables["symbolPeakPhaseErrorIndex"].Value; }
			set { m_Variables["symbolPeakPhaseErrorIndex"].Value = value; }
		}

		/// <summary>
		/// StoreScalarResults multiplies this engine value by the sampling period to express it in
		/// seconds for T0OffsetSr.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public float GSMT0
		{
			get { return (float)m_Variables["GSMT0"].Value; }
			set { m_Variables["GSMT0"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public float[] SymbolMagnitudeErrorV
		{
			get
			{
				return m_Variables["symbolMagnitudeErrorV"].Value as float[];
			}
			set { m_Variables["symbolMagnitudeErrorV"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public double SymbolIQOffset
		{
			get { return (double)m_Variables["symbolIQOffset"].Value; }
			set { m_Variables["symbolIQOffset"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public double SymbolPeakEVM
		{
			get { return (double)m_Variables["symbolPeakEVM"].Value; }
			set { m_Variables["symbolPeakEVM"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public float[] OnePortNAMagCoefV
		{
			get
			{
				return m_Variables["1pNAMagCoefV"].Value as float[];
			}
			set { m_Variables["1pNAMagCoefV"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public float[] SymbolCompensatedMeasuredV
		{
			get
			{
				return m_Variables["symbolCompensatedMeasuredV"].Value as float[];
			}
			set { m_Variables["symbolCompensatedMeasuredV"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public float[] SymbolCompensatedDerotatedMeasuredV
		{
			get
			{
				return m_Variables["symbolCompensatedDerotatedMeasuredV"].Value as float[];
			}
			set { m_Variables["symbolCompensatedDerotatedMeasuredV"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public double SymbolPeakPhaseError
		{
			get { return (double)m_Variables["symbolPeakPhaseError"].Value; }
			set { m_Variables["symbolPeakPhaseError"].Value = value; }
		}

		/// <summary>
		/// Derived, with no variable of its own: it returns the absolute value of
		/// symbolPeakPhaseError, so a stored -3.2 reads as 3.2.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public double SymbolPeakPhaseErrorAbs
		{
			get { return System.Math.Abs((double)m_Variables["symbolPeakPhaseError"].Value); }
		}

		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public int MidambleOffset
		{
			get { return (int)m_Variables["midambleOffset"].Value; }
			set { m_Variables["midambleOffset"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public double NinetyFifthPercentileEVM
		{
			get { return (double)m_Variables["ninetyFifthPercentileEVM"].Value; }
			set { m_Variables["ninetyFifthPercentileEVM"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public float[] SymbolEVMV
		{
			get
			{
				return m_Variables["symbolEVMV"].Value as float[];
			}
			set { m_Variables["symbolEVMV"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public double SymbolRmsEVM
		{
			get { return (double)m_Variables["symbolRmsEVM"].Value; }
			set { m_Variables["symbolRmsEVM"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public double SymbolRmsMagnitudeError
		{
			get { return (double)m_Variables["symbolRmsMagnitudeError"].Value; }
			set { m_Variables["symbolRmsMagnitudeError"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public double SymbolRmsFrequencyError
		{
			get { return (double)m_Variables["symbolRmsFrequencyError"].Value; }
			set { m_Variables["symbolRmsFrequencyError"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public int EvmSlotIndex
		{
			get { return (int)m_Variables["evmSlotIndex"].Value; }
			set { m_Variables["evmSlotIndex"].Value = value; }
		}

		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public int MidambleLength
		{
			get { return (int)m_Variables["midambleLength"].Value; }
			set { m_Variables["midambleLength"].Value = value; }
		}

		/// <summary>
		/// When ResultCodeWordLength is 1, TakeOutputFromBebop stores the engine's index divided by
		/// 10 with integer division, so 57 becomes 5.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public int SymbolPeakEVMIndex
		{
			get { return (int)m_Variables["symbolPeakEVMIndex"].Value; }
			set { m_Variables["symbolPeakEVMIndex"].Value = value; }
		}

		/// <summary>
		/// Raw bits from the engine. ConvertVectorsToTraces groups them by ResultCodeWordLength
		/// into the DemodBits traces.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public bool[] DemodBitsBV
		{
			get
			{
				return m_Variables["demodBitsBV"].Value as bool[];
			}
			set { m_Variables["demodBitsBV"].Value = value; }
		}

		/// <summary>
		/// Produced by CalcTscAndModFormat. The exact string NB AQPSK switches
		/// ConvertVectorsToTraces to the oscillation-bit traces and exempts TSC from the range
		/// check in StoreScalarResults.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public string ModFormatStr
		{
			get { return (string)m_Variables["ModFormatStr"].Value; }
			set { m_Variables["ModFormatStr"].Value = value; }
		}

		/// <summary>
		/// Also produced by CalcTscAndModFormat. It sets the bit grouping in
		/// ConvertVectorsToTraces, and the value 1 triggers the divide-by-10 step for
		/// TotalNumSymbols and symbolPeakEVMIndex.
		/// </summary>
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public int ResultCodeWordLength
		{
			get { return (int)m_Variables["ResultCodeWordLength"].Value; }
			set { m_Variables["ResultCodeWordLength"].Value = value; }
		}

        /// <summary>
        /// TakeOutputFromBebop copies this value from the engine before reading it back through the
        /// property, so the code-word choice there uses the current run's value.
        /// </summary>
        [System.ComponentModel.Category("EdgeEvm Outputs")]
        public int ResultCodeWordLengthOfNonTscSync
        {
            get { return (int)m_Variables["resultCodeWordLengthOfNonTscSync"].Value; }
            set { m_Variables["resultCodeWordLengthOfNonTscSync"].Value = value; }
        }
		// Trace Results

		// Trace : Iq Raw data
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<float> IqRawDataVr
		{
			get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.IqRawDataVr].Value; }
		}

		// Trace : Symbol EVM
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<double> SymbolEvmVr
		{
			// ConvertVectorsToTraces fills this from the float vector symbolEVMV, copying it into
			// this double segment. A single -999 marks an empty result.
			get { return (Agilent.Common.MemoryManager.ArraySegmentEx<double>)m_Variables[NameStrings.SymbolEvmVr].Value; }
		}

		// Trace : Symbol Mag Error
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<double> SymbolMagErrorVr
		{
			get { return (Agilent.Common.MemoryManager.ArraySegmentEx<double>)m_Variables[NameStrings.SymbolMagErrorVr].Value; }
		}

		// Trace : Symbol Phase Error
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<double> SymbolPhaseErrorVr
		{
			get { return (Agilent.Common.MemoryManager.ArraySegmentEx<double>)m_Variables[NameStrings.SymbolPhaseErrorVr].Value; }
		}

		// Trace : Corrected IQ
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<double> CorrectedIqVr
		{
			get { return (Agilent.Common.MemoryManager.ArraySegmentEx<double>)m_Variables[NameStrings.CorrectedIqVr].Value; }
		}

		// Trace : Corrected Derotated IQ
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<double> CorrectedDerotaedIqVr
		{
			get { return (Agilent.Common.MemoryManager.ArraySegmentEx<double>)m_Variables[NameStrings.CorrectedDerotaedIqVr].Value; }
		}

		// Trace : Demod Bits
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<double> DemodBitsVr
		{
			// In the normal case this holds one value per code word; for NB AQPSK it holds one 0
			// or 1 per demodulated bit.
			get { return (Agilent.Common.MemoryManager.ArraySegmentEx<double>)m_Variables[NameStrings.DemodBitsVr].Value; }
		}

		// Trace : Demod Bits Osc0
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<double> DemodBitsOsc0Vr
		{
			get { return (Agilent.Common.MemoryManager.ArraySegmentEx<double>)m_Variables[NameStrings.DemodBitsOsc0Vr].Value; }
		}

		// Trace : Demod Bits Osc1
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<double> DemodBitsOsc1Vr
		{
			get { return (Agilent.Common.MemoryManager.ArraySegmentEx<double>)m_Variables[NameStrings.DemodBitsOsc1Vr].Value; }
		}

		// Trace : Demod Bits Osc0 of payload
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<double> DemodBitsPayLoadOsc0Vr
		{
			// Holds at most 116 entries: the Osc0 bits of the first 58 and the last 58 code words.
			get { return (Agilent.Common.MemoryManager.ArraySegmentEx<double>)m_Variables[NameStrings.DemodBitsPayLoadOsc0Vr].Value; }
		}

		// Trace : Demod Bits Osc1 of payload
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public Agilent.Common.MemoryManager.ArraySegmentEx<double> DemodBitsPayLoadOsc1Vr
		{
			get { return (Agilent.Common.MemoryManager.ArraySegmentEx<double>)m_Variables[NameStrings.DemodBitsPayLoadOsc1Vr].Value; }
		}

		// Sclar Results
		// Scalar : T0 Offset
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public double T0OffsetSr
		{
			// In seconds, computed by StoreScalarResults from GSMT0, the symbol time, the trigger
			// interpolator time, the 1.5e-4 s lead and the slot offset.
			get { return (double)m_Variables[NameStrings.T0OffsetSr].Value; }
		}

		// Scalar : AMPM Offset
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public double AMPMOffsetSr
		{
			// In seconds: ampmTimeSkewInSymbols divided by SymbolRateSr.
			get { return (double)m_Variables[NameStrings.AMPMOffsetSr].Value; }
		}

		// Scalar : Symbol Rate
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public double SymbolRateSr
		{
			// Set by TakeOutputFromBebop from CalcTscAndModFormat. StoreScalarResults divides by
			// it, so a zero rate would make both time offsets non-finite.
			get { return (double)m_Variables[NameStrings.SymbolRateSr].Value; }
		}

		// Scalar : Actual Acquisition Points
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public int ActualAcquisitionPointsSr
		{
			// The number of IQ pairs actually captured. ExecutePostAcqProcess compares it with the
			// minimum needed for the analysis window.
			get { return (int)m_Variables[NameStrings.ActualAcquisitionPointsSr].Value; }
		}

		// Scalar : Sample Rate
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public double SampleRateSr
		{
			// The inverse of the capture's sample interval. The same value is also written to
			// samplingFrequency for the engine.
			get { return (double)m_Variables[NameStrings.SampleRateSr].Value; }
		}

		// Scalar : IFBW
		[System.ComponentModel.Category("EdgeEvm Outputs")]
		public double IFBWSr
		{
			get { return (double)m_Variables[NameStrings.IFBWSr].Value; }
		}

		// Scalar : Trigger Delay
		[System.ComponentModel.Category("EdgeEvm Results")]
		public double TriggerDelaySr
		{
			// The trigger delay read back from the IQ handler after the capture. What was set
			// before it includes the 1.5e-4 s lead and the slot offset from
			// SetupParameterForIqAcqHandler.
			get { return (double)m_Variables[NameStrings.TriggerDelaySr].Value; }
		}

		// Scalar : Trigger Inteploator Time
		[System.ComponentModel.Category("EdgeEvm Results")]
		public double TriggerInterpolatorTimeSr
		{
			// StoreScalarResults subtracts this value when computing T0OffsetSr.
			get { return (double)m_Variables[NameStrings.TriggerInterpolatorTimeSr].Value; }
		}

		// Scalar : Is Sync Failured
		[System.ComponentModel.Category("EdgeEvm Status and Errors/Warnings")]
		public bool IsSyncFailured
		{
			get { return (bool)m_Variables[NameStrings.IsSyncFailured].Value; }
		}

		// Scalar : Error And Warning
		[System.ComponentModel.Category("EdgeEvm Status and Errors/Warnings")]
		public int[] ErrorAndWarning
		{
			get { return (int[])m_Variables[NameStrings.ErrorAndWarning].Value; }
		}

		#endregion

		//
		// Private fields
		//
		private EdgeEvmBebopHandler		m_Bebop;
		/// <summary>
		/// Lets Dispose run its body only once; later calls return at once.
		/// </summary>
		private bool					m_disposed;
		/// <summary>
		/// Kept so that Initialize and Dispose can unsubscribe exactly the delegate they added to
		/// m_Bebop.Completed.
		/// </summary>
		private System.EventHandler		m_BebopCompletedEventHandler;
		/// <summary>
		/// Serialises the Enabled resource switching, Setup and Execute against each other. The
		/// engine callbacks such as OnBebopDone do not take this lock.
		/// </summary>
		private object					m_lock = new object();


		// Initial-value arrays for output trace variables
		// This are the invalid values used for traces.
		private double[] m_invalidTraceArrayDouble	= { -999.0 };
		/// <summary>
		/// These one-element -999 arrays are assigned by reference to several output variables at
		/// once. Writing into one of them through any variable would change the marker seen by all
		/// the others.
		/// </summary>
		private float[] m_invalidTraceArrayFloat	= { -999.0f };
		private int[] m_invalidTraceArrayInt		= { -999 };
		/// <summary>
		/// A bool array cannot carry -999, so the marker for bit results is a single false entry.
		/// </summary>
		private bool[] m_invalidTraceArrayBool		= new bool[1];

		// Segments for traces
		private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_iqRawData						= new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
		/// <summary>
		/// Each segment is allocated to its maximum in OnAllocateArraySegments and afterwards only
		/// resized, so the same objects stay registered in m_Variables across runs and resets.
		/// </summary>
		private Agilent.Common.MemoryManager.ArraySegmentEx<double> m_symbolEvmVr					= new Agilent.Common.MemoryManager.ArraySegmentEx<double>();
		private Agilent.Common.MemoryManager.ArraySegmentEx<double> m_symbolMagErrorVr				= new Agilent.Common.MemoryManager.ArraySegmentEx<double>();
		private Agilent.Common.MemoryManager.ArraySegmentEx<double> m_symbolPhaseErrorVr			= new Agilent.Common.MemoryManager.ArraySegmentEx<double>();
		private Agilent.Common.MemoryManager.ArraySegmentEx<double> m_correctedIqVr					= new Agilent.Common.MemoryManager.ArraySegmentEx<double>();
		private Agilent.Common.MemoryManager.ArraySegmentEx<double> m_correctedDerotatedIqVr		= new Agilent.Common.MemoryManager.ArraySegmentEx<double>();
		private Agilent.Common.MemoryManager.ArraySegmentEx<double> m_demodBitsVr					= new Agilent.Common.MemoryManager.ArraySegmentEx<double>();
		private Agilent.Common.MemoryManager.ArraySegmentEx<double> m_demodBitsOsc0Vr				= new Agilent.Common.MemoryManager.ArraySegmentEx<double>();
		private Agilent.Common.MemoryManager.ArraySegmentEx<double> m_demodBitsOsc1Vr				= new Agilent.Common.MemoryManager.ArraySegmentEx<double>();
		private Agilent.Common.MemoryManager.ArraySegmentEx<double> m_demodBitsPayLoadOsc0Vr		= new Agilent.Common.MemoryManager.ArraySegmentEx<double>();
		private Agilent.Common.MemoryManager.ArraySegmentEx<double> m_demodBitsPayLoadOsc1Vr		= new Agilent.Common.MemoryManager.ArraySegmentEx<double>();

		// Tail bits variables
		private string	m_tailBitsStr_NB8PSK_1	 = "111111111";
		/// <summary>
		/// The defaults for each format pair are strings of ones, 9, 12, 15, 12, 16 and 20
		/// characters long, in declaration order.
		/// </summary>
		private string	m_tailBitsStr_NB8PSK_2	 = "111111111";
		private string	m_tailBitsStr_NB16QAM_1	 = "111111111111";
		private string	m_tailBitsStr_NB16QAM_2	 = "111111111111";
		private string	m_tailBitsStr_NB32QAM_1	 = "111111111111111";
		private string	m_tailBitsStr_NB32QAM_2	 = "111111111111111";
		private string	m_tailBitsStr_HBQPSK_1   = "111111111111";
		private string	m_tailBitsStr_HBQPSK_2   = "111111111111";
		private string	m_tailBitsStr_HB16QAM_1  = "1111111111111111";
		private string	m_tailBitsStr_HB16QAM_2  = "1111111111111111";
		private string	m_tailBitsStr_HB32QAM_1  = "11111111111111111111";
		private string	m_tailBitsStr_HB32QAM_2  = "11111111111111111111";

		//
		// Constructor
		//
		public EdgeEvm()
		{
			// The constructor only traces and registers the BebopDone thread event. All handler
			// wiring waits for Initialize.
			System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "EdgeEvmMac", "EdgeEvmMac");
			ConstructThreadRelations();
		}

		#region Initialize function
		/// <summary>
		/// Sets the sample time to one period of the default sampling rate and the IF bandwidth to
		/// 510000. SetupParameterForIqAcqHandler later copies SampleTime into the IQ handler.
		/// </summary>
		public void InitializeMeasSettings()
		{
			m_Variables["SampleTime"].Value = (1.0 / EdgeEvmCommon.DefValue.DefaultSamplingRate);
			m_Variables["IFBW"].Value = 510000.0;
		}

		/// <summary>
		/// Both steps need the handlers that Initialize creates. Acquisition is configured first,
		/// then every parameter is copied to the engine.
		/// </summary>
		private void InitializeParams()
		{
			SetupParameterForIqAcqHandler();
			TransferParameterToBebop();
		}
		#endregion

		/// <summary>
		/// Runs its body once. On an explicit dispose it first unsubscribes OnBebopDone, then
		/// disables and disposes the engine. The engine reference is cleared in every case before
		/// the base class disposes.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (m_disposed)
				return;

			if(disposing && m_Bebop != null)
			{
				m_Bebop.Completed -= m_BebopCompletedEventHandler;
				m_Bebop.Enabled = false;
				m_Bebop.Dispose();
			}
			m_Bebop = null;

			base.Dispose(disposing);
			m_disposed = true;
		}

		#region ISAObject
		/// <summary>
		/// Assumes Initialize has run, because both handlers are used without null checks. The
		/// handlers are switched before the lock is taken. Enabling empties the trace segments;
		/// disabling runs ResetTracesAndScalarResults, which returns every parameter and result to
		/// its default.
		/// </summary>
		public override bool Enabled
		{
			get { return m_Enabled; }
			set
			{
				m_Enabled = value;
				m_IQAcqHandler.Enabled = value;
				m_Bebop.Enabled = value;
				lock (m_lock)
				{
					if (value)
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

		/// <summary>
		/// Ignored while disabled. It clears m_Aborted under the lock so that an earlier abort does
		/// not suppress the next run, then runs SetupTask.
		/// </summary>
		public override void Setup()
		{
			if (m_Enabled == false)
				return;

			lock(m_lock)
			{
				m_Aborted = false;
				SetupTask();
			}
		}
		#endregion

		#region IRun
		/// <summary>
		/// Does not measure anything itself. It signals the Execute event on the worker thread,
		/// under the lock, so the signal cannot interleave with Setup or a change of Enabled.
		/// </summary>
		public override void Execute()
		{
			if (m_Enabled == false)
				return;

			lock(m_lock)
			{
				m_Thread.SignalEvent("Execute");
			}
		}
		#endregion

		#region override functions
		protected override void SetupParameterForIqAcqHandler()
		{
			// Store TriggerLevel that has been set here, because base method changes.
			double triggerLevel = (double)m_IQAcqHandler.Variables["TriggerLevel"].Value;

			base.SetupParameterForIqAcqHandler();

			// Restore TriggerLevel
			UpdateTriggerLevel(triggerLevel);

			// SampleTime was set by InitializeMeasSettings to one period of the default sampling
			// rate.
			m_IQAcqHandler.SampleTime = (double)this.m_Variables["SampleTime"].Value;
			double slotOffset = GetSlotOffset();
			// The trigger is moved 1.5e-4 s earlier, matching the 1.5e-4 s that SetupTask adds to
			// AcquisitionTime and that StoreScalarResults removes from T0OffsetSr. It is then
			// moved later by the slot offset. Example: TriggerDelay 0, slotSyncMode 1 and
			// manualSlotIndex 2 give 0 - 0.00015 + 0.001153846 = 0.001003846 s.
			m_IQAcqHandler.TriggerDelay = TriggerDelay - 1.5e-4 + slotOffset;
		}

        /// <summary>
        /// After the base abort runs, the abort is also forwarded to the engine when one exists.
        /// </summary>
        protected override void AbortTask()
        {
            System.Diagnostics.Trace.WriteLine("EdgeEvm.AbortTask() called");
            base.AbortTask();

			if (m_Bebop != null)
			{
				m_Bebop.Abort();
			}
        }

		#region Setup functions
        /// <summary>
        /// Sizes the capture from the sync mode, configures the IQ handler and the engine, then
        /// clears the IO settings' Dirty flag. Example with the default slotSyncMode 0:
        /// AcquisitionTime = 0.0053212 + 0.00015 = 0.0054712 s.
        /// </summary>
        protected override void SetupTask()
        {
			System.Diagnostics.Trace.WriteLine("EdgEvmMac.SetupTask() called");

			SetPhysicsIOParams();

			// The acquisition time for analysis
			double AcquisitionTimeInSec = GetAcquisitionTime();

			// The actual acquisition time
			AcquisitionTime = AcquisitionTimeInSec + 1.5e-4;

			// Zero it out so it gets calculated in MacIQAcqHandler.Setup() from AcquisitionTime
			AcquisitionPoints = 0;

			// Must follow the AcquisitionTime and AcquisitionPoints assignments, so that the
			// handler setup picks up the new timing.
			SetupParameterForIqAcqHandler();
			m_IQAcqHandler.Setup();

			// The engine is set up with the parameters last transferred to it. ProcessData sends
			// fresh parameters again before each engine run.
			m_Bebop.Setup();

			m_IoSettings.Dirty = false;
        }
		#endregion

        /// <summary>
        /// Does nothing after an abort. Otherwise it aligns the trigger level and starts the
        /// acquisition; the captured data is then handled by ExecutePostAcqProcess.
        /// </summary>
        protected override void ExecuteTask()
        {
			System.Diagnostics.Trace.WriteLine("MacEdgeEvm.ExecuteTask() called");

			if (!m_Aborted)
			{
				SyncTriggerLevel();
				m_IQAcqHandler.Execute();
			}
		}

		/// <summary>
		/// Repeats the capture only when FrequencyHoppingOn is true and no abort is pending.
		/// Otherwise the failed result that has already been reported stands and no new capture
		/// starts.
		/// </summary>
		private void Reacquisition()
		{
            System.Diagnostics.Trace.WriteLine("MacEdgeEvm.Reacquisition() called");

			bool frequencyHopping = (bool)m_Variables[NameStrings.FrequencyHoppingOn].Value;
			if (!m_Aborted & (frequencyHopping == true))
			{
				SyncTriggerLevel();
				m_IQAcqHandler.Execute();
			}
		}

		// Get the acquisition time in second. 
		private double GetAcquisitionTime()
		{
			// Returns the analysis window in seconds: 0.001153846 for slotSyncMode 1 or 3, and
			// 0.0053212 otherwise. SetupTask adds 1.5e-4 s to it, while ExecutePostAcqProcess uses
			// it unchanged to compute the minimum capture length.
			double time = 0.0053212;

			// For burst slot measurement, change the acquisition time.
			if ((int)this.m_Variables["slotSyncMode"].Value == 1 ||
				(int)this.m_Variables["slotSyncMode"].Value == 3)
			{
				time = 0.001153846;
			}

			return time;
		}

		// Get MAC slot offset timing.
		// It is assumed that acquisition is started just before the slot to be measured.
		private double GetSlotOffset()
		{
			// Only slotSyncMode 1 or 3 produces an offset, at 0.000576923 s per manualSlotIndex;
			// index 3 gives 0.001730769 s and index 0 gives none. The same offset is added both to
			// the trigger delay and to T0OffsetSr, so a change here affects both results.
			double offset = 0.0;

			// For any burst slot, compensate the time offset.
			if ((int)this.m_Variables["slotSyncMode"].Value == 1 ||
				(int)this.m_Variables["slotSyncMode"].Value == 3)
			{
				int slotIndex = (int)m_Variables["manualSlotIndex"].Value;
				offset = 0.000576923 * slotIndex;
			}

			return offset;
		}

		// Is sync error detected in Bebop side ?
		// BebopHandler.Error == 1000 : BurstNotFound
		// BebopHandler.Error == 1001-1004 : Sync Error was detected.
		private bool IsSyncFailDetected()
		{
			// Returns true only for engine errors 1000 through 1004. Any other code, including
			// other nonzero codes, is treated as a successful sync and leads on to
			// CalculatingResults.
			if (m_Bebop.Error == 1000 ||
				m_Bebop.Error == 1001 ||
				m_Bebop.Error == 1002 ||
				m_Bebop.Error == 1003 ||
				m_Bebop.Error == 1004)
				return true;

			return false;
		}

		/// <summary>
		/// Copies each parameter from m_Variables to the engine variable with the same key, then
		/// the tail-bit strings and the multi-carrier flag. It runs from InitializeParams and again
		/// in ProcessData before every engine run, so parameter changes made between runs take
		/// effect without a new Setup.
		/// </summary>
		private void TransferParameterToBebop()
		{
			System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "TransferParameterVariablesToBebop", "EdgeEvm");

			m_Bebop.Variables["symbolRate"].Value = m_Variables["symbolRate"].Value;
			m_Bebop.Variables["samplesPerSymbol"].Value = m_Variables["samplesPerSymbol"].Value;
			m_Bebop.Variables["stateCodeWordBitV"].Value = m_Variables["stateCodeWordBitV"].Value;
			m_Bebop.Variables["useDefaultGrayCodeWords"].Value = m_Variables["useDefaultGrayCodeWords"].Value;
			m_Bebop.Variables["samplingFrequency"].Value = m_Variables["samplingFrequency"].Value;
			m_Bebop.Variables["ampmCurveFitOrder"].Value = m_Variables["ampmCurveFitOrder"].Value;
			m_Bebop.Variables["gatedAnalysisFlag"].Value = m_Variables["gatedAnalysisFlag"].Value;
			m_Bebop.Variables["codeWordLength"].Value = m_Variables["codeWordLength"].Value;
			m_Bebop.Variables["slotSyncMode"].Value = m_Variables["slotSyncMode"].Value;
			m_Bebop.Variables["spectralInversionFlag"].Value = m_Variables["spectralInversionFlag"].Value;
			m_Bebop.Variables["manualTscIndex"].Value = m_Variables["manualTscIndex"].Value;
			m_Bebop.Variables["useClientCodeWords"].Value = m_Variables["useClientCodeWords"].Value;
			m_Bebop.Variables["derivedSpecFlag"].Value = m_Variables["derivedSpecFlag"].Value;
			m_Bebop.Variables["syncMode"].Value = m_Variables["syncMode"].Value;
			m_Bebop.Variables["compensatePolarTimeSkew"].Value = m_Variables["compensatePolarTimeSkew"].Value;

            // Sending 0 instead of manualSlotIndex goes with GetSlotOffset: the capture itself is
            // already delayed to the chosen slot, so the engine must start at the beginning of the
            // data.
            m_Bebop.Variables["manualSlotIndex"].Value = 0;                                 // Align to the top of capture point.

			m_Bebop.Variables["manualSymbolDelay"].Value = m_Variables["manualSymbolDelay"].Value;
			m_Bebop.Variables["onePortNAMode"].Value = m_Variables["onePortNAMode"].Value;
			m_Bebop.Variables["tscSyncMode"].Value = m_Variables["tscSyncMode"].Value;
			m_Bebop.Variables["mAryModemPhaseOffset"].Value = m_Variables["mAryModemPhaseOffset"].Value;
			m_Bebop.Variables["amamCurveFitOrder"].Value = m_Variables["amamCurveFitOrder"].Value;
			m_Bebop.Variables["burstThresholdInDB"].Value = m_Variables["burstThresholdInDB"].Value;
			m_Bebop.Variables["leastSignificantBitFirst"].Value = m_Variables["leastSignificantBitFirst"].Value;
			m_Bebop.Variables["iqVectorRatio"].Value = m_Variables["iqVectorRatio"].Value;
			m_Bebop.Variables["compensateDroop"].Value = m_Variables["compensateDroop"].Value;

			m_Bebop.Variables["demodEdgeSlotFlag"].Value = m_Variables["demodEdgeSlotFlag"].Value;
			m_Bebop.Variables["demodEdgeNb16QamSlotFlag"].Value = m_Variables["demodEdgeNb16QamSlotFlag"].Value;
			m_Bebop.Variables["demodEdgeNb32QamSlotFlag"].Value = m_Variables["demodEdgeNb32QamSlotFlag"].Value;
			m_Bebop.Variables["demodEdgeHbQpskSlotFlag"].Value = m_Variables["demodEdgeHbQpskSlotFlag"].Value;
			m_Bebop.Variables["demodEdgeHb16QamSlotFlag"].Value = m_Variables["demodEdgeHb16QamSlotFlag"].Value;
			m_Bebop.Variables["demodEdgeHb32QamSlotFlag"].Value = m_Variables["demodEdgeHb32QamSlotFlag"].Value;
			m_Bebop.Variables["demodOscDLSlotFlag"].Value = m_Variables["demodOscDLSlotFlag"].Value;

			m_Bebop.Variables["demodGsmNormalSlotFlag"].Value = m_Variables["demodGsmNormalSlotFlag"].Value;
			m_Bebop.Variables["demodGsmNormalVamos1SlotFlag"].Value = m_Variables["demodGsmNormalVamos1SlotFlag"].Value;
			m_Bebop.Variables["demodGsmAccessSlotFlag"].Value = m_Variables["demodGsmAccessSlotFlag"].Value;
			m_Bebop.Variables["demodGsmSyncSlotFlag"].Value = m_Variables["demodGsmSyncSlotFlag"].Value;

			m_Bebop.Variables["highSymbolRateModeFlag"].Value = m_Variables["highSymbolRateModeFlag"].Value;
			m_Bebop.Variables["highSymbolRateFilterType"].Value = m_Variables["highSymbolRateFilterType"].Value;
			m_Bebop.Variables["normalSymbolRateFilterType"].Value = m_Variables["normalSymbolRateFilterType"].Value;
			m_Bebop.Variables["autoModFmt_NonTscSync"].Value = m_Variables["autoModFmt_NonTscSync"].Value;
			m_Bebop.Variables["burstFormatForNonTsc"].Value = m_Variables["burstFormatForNonTsc"].Value;

			m_Bebop.Variables["SelectiveSyncForTscSyncFlag"].Value = m_Variables["SelectiveSyncForTscSyncFlag"].Value;
			m_Bebop.Variables["SSyncTsc_selectNb8PskSlotFlag"].Value = m_Variables["SSyncTsc_selectNb8PskSlotFlag"].Value;
			m_Bebop.Variables["SSyncTsc_selectNb16QamSlotFlag"].Value = m_Variables["SSyncTsc_selectNb16QamSlotFlag"].Value;
			m_Bebop.Variables["SSyncTsc_selectNb32QamSlotFlag"].Value = m_Variables["SSyncTsc_selectNb32QamSlotFlag"].Value;
			m_Bebop.Variables["SSyncTsc_selectHbQpskSlotFlag"].Value = m_Variables["SSyncTsc_selectHbQpskSlotFlag"].Value;
			m_Bebop.Variables["SSyncTsc_selectHb16QamSlotFlag"].Value = m_Variables["SSyncTsc_selectHb16QamSlotFlag"].Value;
			m_Bebop.Variables["SSyncTsc_selectHb32QamSlotFlag"].Value = m_Variables["SSyncTsc_selectHb32QamSlotFlag"].Value;
			m_Bebop.Variables["SSyncTsc_selectNbGmskSlotFlag"].Value = m_Variables["SSyncTsc_selectNbGmskSlotFlag"].Value;
			m_Bebop.Variables["SSyncTsc_selectAccessGmskSlotFlag"].Value = m_Variables["SSyncTsc_selectAccessGmskSlotFlag"].Value;
			m_Bebop.Variables["SSyncTsc_selectSyncGmskSlotFlag"].Value = m_Variables["SSyncTsc_selectSyncGmskSlotFlag"].Value;
			m_Bebop.Variables["SSyncTsc_selectNbOscDLSlotFlag"].Value = m_Variables["SSyncTsc_selectNbOscDLSlotFlag"].Value;

			m_Bebop.Variables["SelectiveSyncForNonTscSyncFlag"].Value = m_Variables["SelectiveSyncForNonTscSyncFlag"].Value;
			m_Bebop.Variables["SSyncNonTsc_selectNsrGmskFlag"].Value = m_Variables["SSyncNonTsc_selectNsrGmskFlag"].Value;
			m_Bebop.Variables["SSyncNonTsc_selectNsr8PskFlag"].Value = m_Variables["SSyncNonTsc_selectNsr8PskFlag"].Value;
			m_Bebop.Variables["SSyncNonTsc_selectNsr16QamFlag"].Value = m_Variables["SSyncNonTsc_selectNsr16QamFlag"].Value;
			m_Bebop.Variables["SSyncNonTsc_selectNsr32QamFlag"].Value = m_Variables["SSyncNonTsc_selectNsr32QamFlag"].Value;
			m_Bebop.Variables["SSyncNonTsc_selectNsrOscDlFlag"].Value = m_Variables["SSyncNonTsc_selectNsrOscDlFlag"].Value;
			m_Bebop.Variables["SSyncNonTsc_selectHsrQpskFlag"].Value = m_Variables["SSyncNonTsc_selectHsrQpskFlag"].Value;
			m_Bebop.Variables["SSyncNonTsc_selectHsr16QamFlag"].Value = m_Variables["SSyncNonTsc_selectHsr16QamFlag"].Value;
			m_Bebop.Variables["SSyncNonTsc_selectHsr32QamFlag"].Value = m_Variables["SSyncNonTsc_selectHsr32QamFlag"].Value;

			m_Bebop.Variables["freqEstMethodInTscSyncBlock"].Value = m_Variables["freqEstMethodInTscSyncBlock"].Value;
			m_Bebop.Variables["GmskHalfSymbolOffsetBugFixFlag"].Value = m_Variables["GmskHalfSymbolOffsetBugFixFlag"].Value;
			m_Bebop.Variables["alphaOfAlphaQpsk"].Value = m_Variables["alphaOfAlphaQpsk"].Value;
			m_Bebop.Variables["alphaQpskSymbolRotationInPiRad"].Value = m_Variables["alphaQpskSymbolRotationInPiRad"].Value;
			m_Bebop.Variables["userDefinedFilterCoefNsrV"].Value = m_Variables["userDefinedFilterCoefNsrV"].Value;

			// Tail bits are set through the engine handler's properties because in this class they
			// are plain fields, not m_Variables entries.
			m_Bebop.TailBitsNB8PSK_1 = this.TailBitsNB8PSK_1;
			m_Bebop.TailBitsNB8PSK_2 = this.TailBitsNB8PSK_2;
			m_Bebop.TailBitsNB16QAM_1 = this.TailBitsNB16QAM_1;
			m_Bebop.TailBitsNB16QAM_2 = this.TailBitsNB16QAM_2;
			m_Bebop.TailBitsNB32QAM_1 = this.TailBitsNB32QAM_1;
			m_Bebop.TailBitsNB32QAM_2 = this.TailBitsNB32QAM_2;
			m_Bebop.TailBitsHBQPSK_1 = this.TailBitsHBQPSK_1;
			m_Bebop.TailBitsHBQPSK_2 = this.TailBitsHBQPSK_2;
			m_Bebop.TailBitsHB16QAM_1 = this.TailBitsHB16QAM_1;
			m_Bebop.TailBitsHB16QAM_2 = this.TailBitsHB16QAM_2;
			m_Bebop.TailBitsHB32QAM_1 = this.TailBitsHB32QAM_1;
			m_Bebop.TailBitsHB32QAM_2 = this.TailBitsHB32QAM_2;

			m_Bebop.Variables["multiCarrierTolerantFilterOnFlag"].Value = m_Variables["multiCarrierTolerantFilterOnFlag"].Value;

		}

		/// <summary>
		/// Copies the engine's result variables into m_Variables, then derives TSC, ModFormatStr,
		/// ResultCodeWordLength and SymbolRateSr through CalcTscAndModFormat. It then records the
		/// error state and computes TotalNumSymbols. OnBebopDone calls it before the sync check, so
		/// even a failed run leaves its engine outputs readable.
		/// </summary>
		private void TakeOutputFromBebop()
		{
			// Assign measurement results.
			m_Variables["symbolPeakMagErrorIndex"].Value = m_Bebop.Variables["symbolPeakMagErrorIndex"].Value;
			m_Variables["ampmTimeSkewInSymbols"].Value = m_Bebop.Variables["ampmTimeSkewInSymbols"].Value;
			m_Variables["1pNAPhaseCoefV"].Value = m_Bebop.Variables["1pNAPhaseCoefV"].Value;
			m_Variables["1pNAphaseDiffV"].Value = m_Bebop.Variables["1pNAphaseDiffV"].Value;
			m_Variables["1pNAMeasMagV"].Value = m_Bebop.Variables["1pNAMeasMagV"].Value;
			m_Variables["symbolPhaseErrorV"].Value = m_Bebop.Variables["symbolPhaseErrorV"].Value;
			m_Variables["symbolRmsPhaseError"].Value = m_Bebop.Variables["symbolRmsPhaseError"].Value;
			m_Variables["1pNARefMagV"].Value = m_Bebop.Variables["1pNARefMagV"].Value;
			m_Variables["symbolDroopRate"].Value = m_Bebop.Variables["symbolDroopRate"].Value;
			m_Variables["symbolPeakMagnitudeError"].Value = m_Bebop.Variables["symbolPeakMagnitudeError"].Value;
			m_Variables["symbolPeakPhaseErrorIndex"].Value = m_Bebop.Variables["symbolPeakPhaseErrorIndex"].Value;
			m_Variables["GSMT0"].Value = m_Bebop.Variables["GSMT0"].Value;
			m_Variables["symbolMagnitudeErrorV"].Value = m_Bebop.Variables["symbolMagnitudeErrorV"].Value;
			m_Variables["symbolIQOffset"].Value = m_Bebop.Variables["symbolIQOffset"].Value;
			m_Variables["symbolPeakEVM"].Value = m_Bebop.Variables["symbolPeakEVM"].Value;
			m_Variables["1pNAMagCoefV"].Value = m_Bebop.Variables["1pNAMagCoefV"].Value;
			m_Variables["symbolCompensatedMeasuredV"].Value = m_Bebop.Variables["symbolCompensatedMeasuredV"].Value;
			m_Variables["symbolCompensatedDerotatedMeasuredV"].Value = m_Bebop.Variables["symbolCompensatedDerotatedMeasuredV"].Value;
			m_Variables["symbolPeakPhaseError"].Value = m_Bebop.Variables["symbolPeakPhaseError"].Value;
			m_Variables["midambleOffset"].Value = m_Bebop.Variables["midambleOffset"].Value;
			m_Variables["ninetyFifthPercentileEVM"].Value = m_Bebop.Variables["ninetyFifthPercentileEVM"].Value;
			m_Variables["symbolEVMV"].Value = m_Bebop.Variables["symbolEVMV"].Value;
			m_Variables["symbolRmsEVM"].Value = m_Bebop.Variables["symbolRmsEVM"].Value;
			m_Variables["symbolRmsMagnitudeError"].Value = m_Bebop.Variables["symbolRmsMagnitudeError"].Value;
			m_Variables["symbolRmsFrequencyError"].Value = m_Bebop.Variables["symbolRmsFrequencyError"].Value;
			m_Variables["evmSlotIndex"].Value = m_Bebop.Variables["evmSlotIndex"].Value;
			m_Variables["midambleLength"].Value = m_Bebop.Variables["midambleLength"].Value;
			m_Variables["symbolPeakEVMIndex"].Value = m_Bebop.Variables["symbolPeakEVMIndex"].Value;
			m_Variables["demodBitsBV"].Value = m_Bebop.Variables["demodBitsBV"].Value;
			m_Variables["TscType"].Value = m_Bebop.Variables["TscType"].Value;
			m_Variables["TscID"].Value = m_Bebop.Variables["TscID"].Value;

            // [GSMEDGEDRD-1247] getting resultCodeWordLengthOfNonTscSync
            m_Variables["resultCodeWordLengthOfNonTscSync"].Value = m_Bebop.Variables["resultCodeWordLengthOfNonTscSync"].Value;

			// The raw engine TSC is only an input to the mapping below. The TSC variable receives
			// the mapped value.
			int bebopTSC = (int)m_Bebop.Variables["TSC"].Value;
			int TSC;
			string ModFormatStr = "";
			int ResultCodeWordLength = 1;
			int tscErrIndex = -1;	// not used this time.
            int resultCodeWordLength = ((TscSyncMode <= 3) ? CodeWordLength : ResultCodeWordLengthOfNonTscSync);
			// Picks the code-word length handed to CalcTscAndModFormat. A TscSyncMode of 3 or
			// less, or 7, uses CodeWordLength, and any other mode uses the engine's non-TSC
			// result. With the defaults, tscSyncMode 2 and codeWordLength 2, the value passed is
			// 2; with TscSyncMode 5 it is whatever the engine reported, 1 after a reset.
			if (TscSyncMode <= 3 || TscSyncMode == 7)
			{
				resultCodeWordLength = CodeWordLength;
			}
			else
			{
				resultCodeWordLength = ResultCodeWordLengthOfNonTscSync;
			}

			double SymbolRateSr;
			// Returns the mapped TSC, format string, result code-word length and symbol rate,
			// which are stored just below. The local SymbolRateSr hides the property of the same
			// name inside this method.
			GsmDefs.CalcTscAndModFormat( bebopTSC, resultCodeWordLength, TscSyncMode, HighSymbolRateModeFlag, 1, out TSC, out ModFormatStr, out ResultCodeWordLength, out tscErrIndex, out SymbolRateSr );

			m_Variables["TSC"].Value = TSC;
			m_Variables["ModFormatStr"].Value = ModFormatStr;
			m_Variables["ResultCodeWordLength"].Value = ResultCodeWordLength;
			m_Variables["SymbolRateSr"].Value = SymbolRateSr;

			// The raw Error code is wrapped in a new one-element array that replaces the previous
			// run's array.
			m_Variables["ErrorAndWarning"].Value = new int[] { m_Bebop.Error };
			m_Variables["IsSyncFailured"].Value = IsSyncFailDetected();

			// Get TotalNumSymbols
			float[] evmArray = m_Variables["symbolEVMV"].Value as float[];
			// A fixed 10 is used here, not the SamplesPerSymbol parameter, which this local hides.
			// With one-bit code words, the EVM vector length and the peak index are both divided
			// by 10.
			int SamplesPerSymbol = 10;
			int TotalNumSymbols = evmArray.Length;

			// An empty EVM vector falls back to 142 symbols, the same count that
			// ResetTracesAndScalarResults uses.
			if ( TotalNumSymbols < 1 )
			{
				TotalNumSymbols = 142;
			}

			// Example with ResultCodeWordLength 1: an EVM vector of 1425 entries gives
			// ceiling(142.5) = 143 symbols, and a peak index of 57 becomes 5. For any other length
			// the raw vector length is kept, for instance 142.
			if (ResultCodeWordLength == 1)	// oct
			{
				int symbolPeakEVMIndex = (int)m_Bebop.Variables["symbolPeakEVMIndex"].Value;

				// The index in the result vector is converted by samplePerSymbol
				m_Variables["symbolPeakEVMIndex"].Value = (symbolPeakEVMIndex / SamplesPerSymbol);

				TotalNumSymbols = (int)System.Math.Ceiling(TotalNumSymbols / (double)SamplesPerSymbol);
			}
			m_Variables["TotalNumSymbols"].Value = TotalNumSymbols;
		}

		/// <summary>
		/// Releasing means resetting here: every parameter and result returns to its default and
		/// the trace variables point at the segment fields again. No memory is freed in this
		/// method.
		/// </summary>
		public override void ReleaseResources()
		{
			ResetTracesAndScalarResults();
		}
		/// <summary>
		/// Sets the length of each trace segment to zero before a new enabled period begins.
		/// </summary>
		public override void PrepareResources()
		{
			m_iqRawData.Resize( 0 );
			m_symbolEvmVr.Resize( 0 );
			m_symbolMagErrorVr.Resize( 0 );
			m_symbolPhaseErrorVr.Resize( 0 );
			m_correctedIqVr.Resize( 0 );
			m_correctedDerotatedIqVr.Resize( 0 );
			m_demodBitsVr.Resize( 0 );
			m_demodBitsOsc0Vr.Resize( 0 );
			m_demodBitsOsc1Vr.Resize( 0 );
			m_demodBitsPayLoadOsc0Vr.Resize( 0 );
			m_demodBitsPayLoadOsc1Vr.Resize( 0 );
		}
		/// <summary>
		/// Reuses a supplied EdgeEvmRfAndBbIQAcqHandler and otherwise creates one for
		/// PhysicsServerLocation; the is test already rejects null. It then shares the array
		/// manager, database and IO settings with that handler, resets all variables, creates or
		/// reuses the engine handler, resubscribes OnBebopDone, and finally pushes the default
		/// settings to both handlers.
		/// </summary>
		public override void Initialize(IMac handler)
		{
			if (handler != null && handler is EdgeEvmRfAndBbIQAcqHandler)
				m_IQAcqHandler = (EdgeEvmRfAndBbIQAcqHandler) handler;
			else
				m_IQAcqHandler = new Agilent.SA.MAC.EdgeEvmRfAndBbIQAcqHandler(PhysicsServerLocation);
			m_IQAcqHandler.AddParentArrayManagerObserver(m_arrManObserver);
			m_IQAcqHandler.PlatformDatabase = this.PlatformDatabase;
			m_IQAcqHandler.Initialize(null);             
			// A DontCopy setting is passed through as it is; any other setting is reduced to
			// QuickOnly for the IQ handler.
			m_IQAcqHandler.CopyFromSystemOnSetup = (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.DontCopy ?
				CopyFromSystemOnSetupType.DontCopy : CopyFromSystemOnSetupType.QuickOnly);
			m_IoSettings.AddToReplicateList(m_IQAcqHandler.SAInputOutputs);
			ApplySAInputOutputSettings();

			base.InitializeCommon();
			// Runs before InitializeParams, so the engine receives the defaults rather than values
			// left over from an earlier session.
			ResetTracesAndScalarResults();
			// The engine handler is created once and reused when Initialize is called again. The
			// previous Completed handler is removed before a new one is added, so only one
			// subscription remains.
			if (m_Bebop == null)
			{
				m_Bebop = new EdgeEvmBebopHandler(true, this.BebopServer);
				m_Bebop.AddParentArrayManagerObserver(ArrayManagerObserver);
			}
			m_Bebop.Initialize();
			m_Bebop.CallInitFPU = true;

			if (m_BebopCompletedEventHandler != null)
				m_Bebop.Completed -= m_BebopCompletedEventHandler;
			m_BebopCompletedEventHandler = EventHandlerFactory.Create(new System.EventHandler(OnBebopDone), true);
			m_Bebop.Completed += m_BebopCompletedEventHandler;

			// Initialize parameters.
			InitializeMeasSettings();
			InitializeParams();
		}

		/// <summary>
		/// Allocates each trace segment at its maximum from EdgeEvmCommon.DefValue and immediately
		/// resizes it to zero. Later writes in ConvertVectorsToTraces and the converters must fit
		/// within these maxima. Both corrected-IQ traces receive twice the symbol-trace maximum.
		/// </summary>
		protected override void OnAllocateArraySegments(object sender, System.EventArgs args)
		{
			base.OnAllocateArraySegments( sender, args );

			this.AllocSegment<float>(m_iqRawData, EdgeEvmCommon.DefValue.MAX_LENGTH_IQ_RAWDATA);
			m_iqRawData.Resize( 0 );
			this.AllocSegment<double>(m_symbolEvmVr, EdgeEvmCommon.DefValue.MAX_LENGTH_SYMBOL_TRACE);
			m_symbolEvmVr.Resize( 0 );
			this.AllocSegment<double>(m_symbolMagErrorVr, EdgeEvmCommon.DefValue.MAX_LENGTH_SYMBOL_TRACE);
			m_symbolMagErrorVr.Resize( 0 );
			this.AllocSegment<double>(m_symbolPhaseErrorVr, EdgeEvmCommon.DefValue.MAX_LENGTH_SYMBOL_TRACE);
			m_symbolPhaseErrorVr.Resize( 0 );
			this.AllocSegment<double>(m_correctedIqVr, 2 * EdgeEvmCommon.DefValue.MAX_LENGTH_SYMBOL_TRACE);
			m_correctedIqVr.Resize( 0 );
			this.AllocSegment<double>(m_correctedDerotatedIqVr, 2 * EdgeEvmCommon.DefValue.MAX_LENGTH_SYMBOL_TRACE);
			m_correctedDerotatedIqVr.Resize( 0 );
			this.AllocSegment<double>(m_demodBitsVr, EdgeEvmCommon.DefValue.MAX_LENGTH_DEMOD_BITS_TRACE);
			m_demodBitsVr.Resize( 0 );
			this.AllocSegment<double>(m_demodBitsOsc0Vr, EdgeEvmCommon.DefValue.MAX_LENGTH_DEMOD_BITS_TRACE);
			m_demodBitsOsc0Vr.Resize( 0 );
			this.AllocSegment<double>(m_demodBitsOsc1Vr, EdgeEvmCommon.DefValue.MAX_LENGTH_DEMOD_BITS_TRACE);
			m_demodBitsOsc1Vr.Resize( 0 );
			this.AllocSegment<double>(m_demodBitsPayLoadOsc0Vr, EdgeEvmCommon.DefValue.MAX_LENGTH_DEMOD_BITS_TRACE);
			m_demodBitsPayLoadOsc0Vr.Resize( 0 );
			this.AllocSegment<double>(m_demodBitsPayLoadOsc1Vr, EdgeEvmCommon.DefValue.MAX_LENGTH_DEMOD_BITS_TRACE);
			m_demodBitsPayLoadOsc1Vr.Resize( 0 );
		}
		#endregion

		/// <summary>
		/// Maps the worker-thread event BebopDone to CalculatingResults. OnBebopDone, the engine's
		/// Completed handler, calls CalculatingResults directly instead of raising this event.
		/// </summary>
		private void ConstructThreadRelations()
		{
			m_Thread.AddMethod("BebopDone", new EngineThread.EventDelegate(CalculatingResults));
		}

		/// <summary>
		/// Registers every variable with its default after the base variables. Each key is added
		/// once here and must match the keys used by the properties, TransferParameterToBebop,
		/// TakeOutputFromBebop and ResetTracesAndScalarResults. The defaults in this method and in
		/// ResetTracesAndScalarResults are meant to agree.
		/// </summary>
		protected override void ConstructVariables()
		{
			base.ConstructVariables();

			double[] emptyTraceArrayDouble = new double[1];
			float[] emptyTraceArrayFloat = new float[1];
			int[] emptyTraceArrayInt = new int[1];
			bool[] emptyTraceArrayBool = new bool[1];


			// =========================
			// Parameters
			// =========================
			m_Variables.Add("symbolRate", 270833.335);	// Fixed symbol rate in symbols per second.
			m_Variables.Add("samplesPerSymbol", 4);		// 1,2,4 - Used in SetupSourceDataVector
			m_Variables.Add("stateCodeWordBitV", emptyTraceArrayBool);	// The given array of training sequence
			m_Variables.Add("multiCarrierTolerantFilterOnFlag", false);		// MsekAnalyzerCar::spectrumWithOffsetsFlag_

			// Undocumented Factory Test parameters
			m_Variables.Add("useDefaultGrayCodeWords", false);		// Flag for using Use HSR GRAY Code or not. Used for HSR measurement if it's False.
			m_Variables.Add("samplingFrequency", EdgeEvmCommon.DefValue.DefaultSamplingRate);		//	Sampling Rate, Typically 13e6 (this is a constant, it is overridden at ANALYZE time by the raw data file sample frequency)
			m_Variables.Add("ampmCurveFitOrder", 7);				// Curevfit order used in MAG_err and PHASE_err on measurement function(MsekAnalyzerCar::perform). See C/C++ help.
			m_Variables.Add("gatedAnalysisFlag", false);			// MsekAnalyzerCar::gatedAnalysisFlag_
			m_Variables.Add("codeWordLength", 2);					// DataDecoder::codeWordLength_
																	// DEVINIT_MODE->SYM Mode->command passing codeWordLength (Used in FindTrainingSequence Mode and SymbolMode, if not specified in the code words file)
																	// DEVINIT_MODE->SYM Mode->invoking multiCarrierAnalysis->command passing codeWordLength (Used in FindTrainingSequence Mode)
			m_Variables.Add("slotSyncMode", 0);						// 0:SlotDemodRawDataWithMultipleBurstTscSync: Transmitter Power, 1:SlotDemodBurst(selacted from front panel for burst power)
			m_Variables.Add("spectralInversionFlag", false);		// 1:Spectral Inversion
			m_Variables.Add("manualTscIndex", 0);					// 0:AUTO(default), 1..8, used in all modes except ProcessRawDataWithKnownTSCIndexMode.
			// Specifies which TSC to use, when the user knows the band and burst type.  
			m_Variables.Add("useClientCodeWords", false);			// 0:use default code words, 1:use given code words
			m_Variables.Add("derivedSpecFlag", false);				// 0:ACCURATE(default), 1:DERIVED, used in Chopra
			m_Variables.Add("syncMode", 0);							// To be used to choose between search mode or known TSC mode

			// ====================================
			// Variables on the Other EVM Settings
			// ====================================
			m_Variables.Add("compensatePolarTimeSkew", false);		// true for compensating Polar Time Skew(1pNAPhaseCoefV)
			m_Variables.Add("manualSlotIndex", 0);					// Used for debug.
			m_Variables.Add("manualSymbolDelay", 0);				// Used for debug. Force symbol timing offset for TSC sync with Analyzer::manualSymbolDelay() C API function.
			m_Variables.Add("onePortNAMode", 0);					// 2 modes OPENSHORT(0), LOAD(1) used Analyzer::onePortNAMode() C API.
			m_Variables.Add("tscSyncMode", 2);						// GMSK_MSC_HIGH_BAND(0), GMSK_MSC_LOW_BAND(1), ALL(2), ... used in C API.
			m_Variables.Add("mAryModemPhaseOffset", 0.0);					// Optional Phase Offset added to the carrier during M-ARY(64QAM/32APSK) modulation only
			m_Variables.Add("amamCurveFitOrder", 7);
			m_Variables.Add("burstThresholdInDB", -30.0);			// Threshold for burst power level in Signature Analysis Mode. C API function: analyzeMode( signatureAnalysis:12 ), burstThresholdSet
			m_Variables.Add("leastSignificantBitFirst", false);		// Order the bit audio dump for debug. If true, LSB first. the default transmit order is MSB First
			                                                        // Analyzer::configMultiCarrierAnalysis function..htm#1068328
			m_Variables.Add("iqVectorRatio", 1.0f);					// Filter parameter. User defined Normalized Alpha Filter that specifies the ratio between the length of the modulo 2 segment to the modulo 1 segment. 
			                                                        // Only used when highSymbolRateFilterType and/or normalSymbolRateFilterType is CUSTOM
			m_Variables.Add("compensateDroop", true);				// Flag for droop compensation for 8-PSK and AQPSK modulation
			m_Variables.Add("demodEdgeSlotFlag", true);				// Flag for demodulating NB8PSK/AQPSK Slot
			m_Variables.Add("demodEdgeNb16QamSlotFlag", false);		// Flag for demodulating NB16QAM Slot
			m_Variables.Add("demodEdgeNb32QamSlotFlag", false);		// Flag for demodulating NB32QAM Slot
			m_Variables.Add("demodEdgeHbQpskSlotFlag", false);		// Flag for demodulating HBQPSK Slot
			m_Variables.Add("demodEdgeHb16QamSlotFlag", false);		// Flag for demodulating HB16QAM Slot
			m_Variables.Add("demodEdgeHb32QamSlotFlag", false);		// Flag for demodulating HB32QAM Slot
			m_Variables.Add("demodOscDLSlotFlag", false);			// Flag for demodulating NB OSC-DL Slot
			m_Variables.Add("demodGsmNormalSlotFlag", false);		// Flag for demodulating Normal Slot of GMSK
			m_Variables.Add("demodGsmNormalVamos1SlotFlag", false);	// Flag for demodulating Normal VAMOS1 Slot of GMSK
			m_Variables.Add("demodGsmAccessSlotFlag", false);		// Flag for demodulating Access Slot of GMSK
			m_Variables.Add("demodGsmSyncSlotFlag", false);			// Flag for demodulating Sync Slot of GMSK

			// ====================================
			// Variables on the Additional EVM settings
			// ====================================
			m_Variables.Add("highSymbolRateModeFlag", false);						// 0:1QorQPSK, 1:2Q or 16QAM, 2:4Q or 32QAM
			m_Variables.Add("highSymbolRateFilterType", 0);			// 0:Default(Raised Cosine), 1:BESSEL_GAUSS, 2:USER_DEFINED. This is used only for HighSymbolRate(HighSymbolRateModeFlag) =True.
			m_Variables.Add("normalSymbolRateFilterType", 0);		// 0:Default(Low Pass), 1:BESSEL_GAUSS, 2:USER_DEFINED. This is used only for HighSymbolRate(HighSymbolRateModeFlag) =False.
			m_Variables.Add("autoModFmt_NonTscSync", false);		// true for Auto mod fmt decoding in non TSC sync mode
			m_Variables.Add("burstFormatForNonTsc", 0);				// 0: only NB Slots, 1: only HB Slots, 2: both NB and HB Slots

			// ====================================
			// Variables (TSC Sync on Multiple Burst Type)
			// ====================================
			m_Variables.Add("SelectiveSyncForTscSyncFlag", false);	// Everythisng down in TSC synce is acted ony when "Selecive Sync" is TRUE
			m_Variables.Add("SSyncTsc_selectNb8PskSlotFlag", false);	// NB 8PSK Slot
			m_Variables.Add("SSyncTsc_selectNb16QamSlotFlag", false);	// NB 16QAM Slot
			m_Variables.Add("SSyncTsc_selectNb32QamSlotFlag", false);	// NB 32QAM Slot
			m_Variables.Add("SSyncTsc_selectHbQpskSlotFlag", false);	// HB QPSK Slot
			m_Variables.Add("SSyncTsc_selectHb16QamSlotFlag", false);	// HB 16QAM Slot
			m_Variables.Add("SSyncTsc_selectHb32QamSlotFlag", false);	// HB 32QAM Slot
			m_Variables.Add("SSyncTsc_selectNbGmskSlotFlag", false);	// NB GMSK or Normal Slot
			m_Variables.Add("SSyncTsc_selectAccessGmskSlotFlag", false);	// NB GMSK Access Slot
			m_Variables.Add("SSyncTsc_selectSyncGmskSlotFlag", false);	// NB Sync Slot
			m_Variables.Add("SSyncTsc_selectNbOscDLSlotFlag", false);	// NB OSC-DL Slot

			// ====================================
			// Variables (Non-TSC Sync on Burst Type)
			// ====================================
			m_Variables.Add("SelectiveSyncForNonTscSyncFlag", false);	// Everythisng down in non TSC Sync is acted ony when "Selecive Sync" is TRUE
			m_Variables.Add("SSyncNonTsc_selectNsrGmskFlag", false);	// NSR GMSK
			m_Variables.Add("SSyncNonTsc_selectNsr8PskFlag", false);	// NSR 8PSK
			m_Variables.Add("SSyncNonTsc_selectNsr16QamFlag", false);	// NSR 16QAM
			m_Variables.Add("SSyncNonTsc_selectNsr32QamFlag", false);	// NSR 32QAM
			m_Variables.Add("SSyncNonTsc_selectNsrOscDlFlag", false);	// NSR OSC-DL
			m_Variables.Add("SSyncNonTsc_selectHsrQpskFlag", false);	// HSR QPSK
			m_Variables.Add("SSyncNonTsc_selectHsr16QamFlag", false);	// HSR 16QAM
			m_Variables.Add("SSyncNonTsc_selectHsr32QamFlag", false);	// HSR 32QAM

			m_Variables.Add("freqEstMethodInTscSyncBlock", 0);	// 0:USE_ALL_DATA, 1:USE_ONLY_TSC_DATA
			m_Variables.Add("GmskHalfSymbolOffsetBugFixFlag", true);	// EDGEONE-1165
																		// Added this control parameter to compensate framework's half symbol offset bug.
			// ====================================
			// Variables on the ALPHA QPSK
			// ====================================
            m_Variables.Add("alphaOfAlphaQpsk", 1.0f);	// coded value. This is the TCAPI return value.
			m_Variables.Add("alphaQpskSymbolRotationInPiRad", 0.5f);	// in PI rad uint, not in degrees.
			m_Variables.Add("userDefinedFilterCoefNsrV", null);	// This handles an array of float values that represents a single dimension vector of the FIR coefficients to filter the selected waveform. 

			// =================
			// Outputs
			// =================
			m_Variables.Add("symbolPeakMagErrorIndex", 0);		// Index of the maximum magnitude error symbol in the current acquisition.
			m_Variables.Add("ampmTimeSkewInSymbols", 0.0f);		// returns PM to AM time skew measured by the algorthim, new AMPM time skew in symbols. Index of the measured burst in the result vector == Ramp(up) start index

			// The output vectors start as the shared -999 array, so a read before the first run
			// returns that marker rather than null.
			m_Variables.Add("1pNAPhaseCoefV", m_invalidTraceArrayFloat);	// The coefficient vector calculated in calibration or extracted from the load and open file data when the measurement was taken for phase(radians)
			m_Variables.Add("TSC", 0);							// training sequence code number
			m_Variables.Add("TscID", 0);
			m_Variables.Add("TscType", 0);
			m_Variables.Add("1pNAphaseDiffV", m_invalidTraceArrayFloat);	// The measured vector after calibration for phase.
			m_Variables.Add("1pNAMeasMagV", m_invalidTraceArrayFloat);		// The measured vector after calibration for magnitude.

			m_Variables.Add("symbolPhaseErrorV", m_invalidTraceArrayFloat);	// Phase Error versus time.
			m_Variables.Add("symbolRmsPhaseError", 0.0);		// RMS Phase Error = Per slot.
			m_Variables.Add("1pNARefMagV", m_invalidTraceArrayFloat);	// The ideal vector calculated in calibration or extracted from the load and open file data when the measurement was taken for magnitude.
			m_Variables.Add("symbolDroopRate", 0.0);			// Phase Error versus time.
			m_Variables.Add("symbolPeakMagnitudeError", 0.0);	// Phase Error Peak Absolute.
			m_Variables.Add("symbolPeakPhaseErrorIndex", 0);	// Index of the maximum phase error symbol in the current acquisition
			m_Variables.Add("GSMT0", 0.0f);						//  T0 value used for AMPM and PMError returned in a form compatible with GMSK MACs
			m_Variables.Add("symbolMagnitudeErrorV", m_invalidTraceArrayFloat);	// Magnitude Error versus time.

			m_Variables.Add("symbolIQOffset", 0.0);				// Estimated IQ origin offset dc offset is typically due to multiple carrets or intemodulation products
			m_Variables.Add("symbolPeakEVM", 0.0);				// Peak EVM Result
			m_Variables.Add("1pNAMagCoefV", m_invalidTraceArrayFloat);	// The coefficient vector calculated in calibration or extracted from the load and open file data when the measurement was taken for magnitude.

			m_Variables.Add("symbolCompensatedMeasuredV", m_invalidTraceArrayFloat);	// Symbol Mag + Phase Error Correction INCLUDING VECTOR ERROR, to enable creation of a corrected IQ constellation diagram
			m_Variables.Add("symbolCompensatedDerotatedMeasuredV", m_invalidTraceArrayFloat);	// Symbol Mag + Phase Error Correction INCLUDING VECTOR ERROR, to enable creation of a corrected IQ constellation diagram (De-rotated by removal of TSC averaged phase)
			m_Variables.Add("symbolPeakPhaseError", 0.0);		// Peak Phase Error Result
			m_Variables.Add("midambleOffset", 0);				// TSC Start - only useful if SYM_TABLE_CONFIGURE flag is used
			m_Variables.Add("ninetyFifthPercentileEVM", 0.0);	// 95% Occurance of "worst-case" Rolling RMS EVM
			m_Variables.Add("symbolEVMV", m_invalidTraceArrayFloat);	// Rolling RMS of EVM measurement
			m_Variables.Add("symbolRmsEVM", 0.0);				// Rms EVM Result
			m_Variables.Add("symbolRmsMagnitudeError", 0.0);	// RMS Magnitude Error
			m_Variables.Add("symbolRmsFrequencyError", 0.0);	// Per slot.  Based on a fit of the unwrapped Phase Error
			m_Variables.Add("evmSlotIndex", 0);                 // This is now the index in segments from the rampUp.
			m_Variables.Add("midambleLength", 0);				// TSC Length
			m_Variables.Add("symbolPeakEVMIndex", 0);			// Index of the maximum EVM symbol in the current acquisition
			m_Variables.Add("demodBitsBV", m_invalidTraceArrayBool);	// array of demodulated bits, if using multi-burst mode, the total number of bits will match the number of bits sent in the mixed burst command
			m_Variables.Add("ModFormatStr", "");				// "NB 8PSK", "NB 16QAM", "NB 32QAM", "DL 8PSK", "DL 16QAM", "DL 32QAM", "NB AQPSK", "HB QPSK", "HB 16QAM", "HB 32QAM", etc...
			m_Variables.Add("ResultCodeWordLength", 1);			// 1:OCT, 2:HEX

			m_Variables.Add("resultCodeWordLengthOfNonTscSync", 1);	// GSMEDGEDRD-1247

			// Trace Results
			m_Variables.Add(NameStrings.IqRawDataVr, m_iqRawData);	// Trace : Iq Raw data
			// The trace variables hold the segment fields rather than plain arrays.
			// ConvertVectorsToTraces reads them back by key, resizes them, fills them and stores
			// them again.
			m_Variables.Add(NameStrings.SymbolEvmVr, m_symbolEvmVr);	// Trace : Symbol EVM
			m_Variables.Add(NameStrings.SymbolMagErrorVr, m_symbolMagErrorVr);	// Trace : Symbol Mag Error
			m_Variables.Add(NameStrings.SymbolPhaseErrorVr, m_symbolPhaseErrorVr);	// Trace : Symbol Phase Error
			m_Variables.Add(NameStrings.CorrectedIqVr, m_correctedIqVr);	// Trace : Corrected IQ
			m_Variables.Add(NameStrings.CorrectedDerotaedIqVr, m_correctedDerotatedIqVr);	// Trace : Corrected Derotated IQ
			m_Variables.Add(NameStrings.DemodBitsVr, m_demodBitsVr);	// Trace : Demod Bits 
			m_Variables.Add(NameStrings.DemodBitsOsc0Vr, m_demodBitsOsc0Vr);	// Trace : Demod Bits Osc0
			m_Variables.Add(NameStrings.DemodBitsOsc1Vr, m_demodBitsOsc1Vr);	// Trace :Demod Bits Osc1
			m_Variables.Add(NameStrings.DemodBitsPayLoadOsc0Vr, m_demodBitsPayLoadOsc0Vr);	// Trace : Demod Bits Osc0 of payload
			m_Variables.Add(NameStrings.DemodBitsPayLoadOsc1Vr, m_demodBitsPayLoadOsc1Vr);	// Trace :Demod Bits Osc of payload
		
			// Scalar Results
			m_Variables.Add(NameStrings.T0OffsetSr, 0.0);	// Scalar : T0 Offset
			m_Variables.Add(NameStrings.AMPMOffsetSr, 0.0);	// Scalar : AMPM Offset
			m_Variables.Add(NameStrings.TotalNumSymbols, 142);	// Scalar : Total Num Symbols
			// Starts false, so Reacquisition does nothing until frequency hopping is switched on.
			m_Variables.Add(NameStrings.FrequencyHoppingOn, false);

			m_Variables.Add(NameStrings.SymbolRateSr, 270833.335);	// Scalar : Symbol Rate
			m_Variables.Add(NameStrings.ActualAcquisitionPointsSr, 0);	// Scalar : Actual Acquisition Points
			m_Variables.Add(NameStrings.SampleRateSr, EdgeEvmCommon.DefValue.DefaultSamplingRate);	// Scalar : Sample Rate
			m_Variables.Add(NameStrings.IFBWSr, 0.0);	// Scalar : IFBW
			m_Variables.Add(NameStrings.TriggerDelaySr, 0.0);	// Scalar : Trigger Delay
			m_Variables.Add(NameStrings.TriggerInterpolatorTimeSr, 0.0);	// Scalar :  Trigger Inteploator Time
			// Starts as null and is read only when Initialize first constructs the engine handler.
			m_Variables.Add("BebopServer", null);

			// Starts true, so no result reads as a successful sync before the first run completes.
			m_Variables.Add(NameStrings.IsSyncFailured, true);	// Scalar : Is Sync Failured
			m_Variables.Add(NameStrings.ErrorAndWarning, emptyTraceArrayInt);	// Scalar : Error And Warning
		}

		/// <summary>
		/// Restores the parameters and results to the same defaults used in ConstructVariables,
		/// points the trace variables at the segment fields again, and marks sync as failed.
		/// BebopServer, FrequencyHoppingOn, StatusBits, the tail-bit fields and the contents of the
		/// segments are left as they are.
		/// </summary>
		private void ResetTracesAndScalarResults()
		{
			double[] emptyTraceArrayDouble = new double[1];
			float[] emptyTraceArrayFloat = new float[1];
			int[] emptyTraceArrayInt = new int[1];
			bool[] emptyTraceArrayBool = new bool[1];

			// =========================
			// Parameters
			// =========================
			m_Variables["symbolRate"].Value = 270833.335;
			m_Variables["samplesPerSymbol"].Value = 4;
			m_Variables["stateCodeWordBitV"].Value = emptyTraceArrayBool;
			m_Variables["multiCarrierTolerantFilterOnFlag"].Value = false;

			// Undocumented Factory Test parameters
			m_Variables["useDefaultGrayCodeWords"].Value = false;
			m_Variables["samplingFrequency"].Value = EdgeEvmCommon.DefValue.DefaultSamplingRate;
			m_Variables["ampmCurveFitOrder"].Value = 7;
			m_Variables["gatedAnalysisFlag"].Value = false;
			m_Variables["codeWordLength"].Value = 2;
			m_Variables["slotSyncMode"].Value = 0;
			m_Variables["spectralInversionFlag"].Value = false;
			m_Variables["manualTscIndex"].Value = 0;
			m_Variables["useClientCodeWords"].Value = false;
			m_Variables["derivedSpecFlag"].Value = false;
			m_Variables["syncMode"].Value = 0;

			// ====================================
			// Variables on the Other EVM Settings
			// ====================================
			m_Variables["compensatePolarTimeSkew"].Value = false;
			m_Variables["manualSlotIndex"].Value = 0;
			m_Variables["manualSymbolDelay"].Value = 0;
			m_Variables["onePortNAMode"].Value = 0;
			m_Variables["tscSyncMode"].Value = 2;
			m_Variables["mAryModemPhaseOffset"].Value = 0.0;
			m_Variables["amamCurveFitOrder"].Value = 7;
			m_Variables["burstThresholdInDB"].Value = -30.0;
			m_Variables["leastSignificantBitFirst"].Value = false;
			m_Variables["iqVectorRatio"].Value = 1.0f;
			m_Variables["compensateDroop"].Value = true;
			m_Variables["demodEdgeSlotFlag"].Value = true;				// EDGE NB8PSK or AQPSK slot
			m_Variables["demodEdgeNb16QamSlotFlag"].Value = false;		// EDGE NB16QAM slot
			m_Variables["demodEdgeNb32QamSlotFlag"].Value = false;		// EDGE NB32QAM slot
			m_Variables["demodEdgeHbQpskSlotFlag"].Value = false;		// EDGE HBQPSK slot
			m_Variables["demodEdgeHb16QamSlotFlag"].Value = false;		// EDGE HB16QAM slot
			m_Variables["demodEdgeHb32QamSlotFlag"].Value = false;		// EDGE HB32QAM slot
			m_Variables["demodOscDLSlotFlag"].Value = false;		// EDGE NB OSC-DL slot
			m_Variables["demodGsmNormalSlotFlag"].Value = false;		// GMSK NSR normal slot
			m_Variables["demodGsmNormalVamos1SlotFlag"].Value = false;	// GMSK NSR VAMOS1 normal slot
			m_Variables["demodGsmAccessSlotFlag"].Value = false;		// GKSM access slot
			m_Variables["demodGsmSyncSlotFlag"].Value = false;			// GMSK sync slot

			m_Variables["highSymbolRateModeFlag"].Value = false;
			m_Variables["highSymbolRateFilterType"].Value = 0;
			m_Variables["normalSymbolRateFilterType"].Value = 0;
			m_Variables["autoModFmt_NonTscSync"].Value = false;
			m_Variables["burstFormatForNonTsc"].Value = 0;

			// ===========================================
			// Variables (SelectiveSync on Multiple Burst)
			// ===========================================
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

			// ===========================================
			// Variables (SelectiveSync on Non-TSC Burst)
			// ===========================================
			m_Variables["SelectiveSyncForNonTscSyncFlag"].Value = false;

			m_Variables["SSyncNonTsc_selectNsrGmskFlag"].Value = false;
			m_Variables["SSyncNonTsc_selectNsr8PskFlag"].Value = false;
			m_Variables["SSyncNonTsc_selectNsr16QamFlag"].Value = false;
			m_Variables["SSyncNonTsc_selectNsr32QamFlag"].Value = false;
			m_Variables["SSyncNonTsc_selectHsrQpskFlag"].Value = false;
			m_Variables["SSyncNonTsc_selectHsr16QamFlag"].Value = false;
			m_Variables["SSyncNonTsc_selectHsr32QamFlag"].Value = false;
			m_Variables["SSyncTsc_selectNbOscDLSlotFlag"].Value = false;
			m_Variables["SSyncNonTsc_selectNsrOscDlFlag"].Value = false;

			m_Variables["freqEstMethodInTscSyncBlock"].Value = 0;
			m_Variables["GmskHalfSymbolOffsetBugFixFlag"].Value = true;
			m_Variables["alphaOfAlphaQpsk"].Value = 1.0f;
			m_Variables["alphaQpskSymbolRotationInPiRad"].Value = 0.5f;
			m_Variables["userDefinedFilterCoefNsrV"].Value = null;

			// ==================
			// Results
			// ==================
			m_Variables["symbolPeakMagErrorIndex"].Value = 0;
			m_Variables["ampmTimeSkewInSymbols"].Value = 0.0f;
			m_Variables["1pNAPhaseCoefV"].Value = m_invalidTraceArrayFloat;
			m_Variables["TSC"].Value = 0;
			m_Variables["TscType"].Value = 0;
			m_Variables["TscID"].Value = 0;
			m_Variables["1pNAphaseDiffV"].Value = m_invalidTraceArrayFloat;
			m_Variables["1pNAMeasMagV"].Value = m_invalidTraceArrayFloat;
			m_Variables["symbolPhaseErrorV"].Value = m_invalidTraceArrayFloat;
			m_Variables["symbolRmsPhaseError"].Value = 0.0;
			m_Variables["1pNARefMagV"].Value = m_invalidTraceArrayFloat;
			m_Variables["symbolDroopRate"].Value = 0.0;
			m_Variables["symbolPeakMagnitudeError"].Value = 0.0;
			m_Variables["symbolPeakPhaseErrorIndex"].Value = 0;
			m_Variables["GSMT0"].Value = 0.0f;
			m_Variables["symbolMagnitudeErrorV"].Value = m_invalidTraceArrayFloat;
			m_Variables["symbolIQOffset"].Value = 0.0;
			m_Variables["symbolPeakEVM"].Value = 0.0;
			m_Variables["1pNAMagCoefV"].Value = m_invalidTraceArrayFloat;
			m_Variables["symbolCompensatedMeasuredV"].Value = m_invalidTraceArrayFloat;
			m_Variables["symbolCompensatedDerotatedMeasuredV"].Value = m_invalidTraceArrayFloat;
			m_Variables["symbolPeakPhaseError"].Value = 0.0;
			m_Variables["midambleOffset"].Value = 0;
			m_Variables["ninetyFifthPercentileEVM"].Value = 0.0;
			// Unlike the other output vectors, symbolEVMV is reset to a fresh one-element zero
			// array rather than to the -999 marker, so an empty result leads TakeOutputFromBebop
			// to a length of 1.
			m_Variables["symbolEVMV"].Value = emptyTraceArrayFloat;
			m_Variables["symbolRmsEVM"].Value = 0.0;
			m_Variables["symbolRmsMagnitudeError"].Value = 0.0;
			m_Variables["symbolRmsFrequencyError"].Value = 0.0;
			m_Variables["evmSlotIndex"].Value = 0;
			m_Variables["midambleLength"].Value = 0;
			m_Variables["symbolPeakEVMIndex"].Value = 0;
			m_Variables["demodBitsBV"].Value = m_invalidTraceArrayBool;
			m_Variables["ModFormatStr"].Value = "";
			m_Variables["ResultCodeWordLength"].Value = 1;
			m_Variables["resultCodeWordLengthOfNonTscSync"].Value = 1;

			// ==================
			// Trace Results
			// ==================
			m_Variables[NameStrings.IqRawDataVr].Value = m_iqRawData;
			m_Variables[NameStrings.SymbolEvmVr].Value = m_symbolEvmVr;
			m_Variables[NameStrings.SymbolMagErrorVr].Value = m_symbolMagErrorVr;
			m_Variables[NameStrings.SymbolPhaseErrorVr].Value = m_symbolPhaseErrorVr;
			m_Variables[NameStrings.CorrectedIqVr].Value = m_correctedIqVr;
			m_Variables[NameStrings.CorrectedDerotaedIqVr].Value = m_correctedDerotatedIqVr;
			m_Variables[NameStrings.DemodBitsVr].Value = m_demodBitsVr;
			m_Variables[NameStrings.DemodBitsOsc0Vr].Value = m_demodBitsOsc0Vr;
			m_Variables[NameStrings.DemodBitsOsc1Vr].Value = m_demodBitsOsc1Vr;
			m_Variables[NameStrings.DemodBitsPayLoadOsc0Vr].Value = m_demodBitsPayLoadOsc0Vr;
			m_Variables[NameStrings.DemodBitsPayLoadOsc1Vr].Value=m_demodBitsPayLoadOsc1Vr;

			// ==================
			// Scalar Results
			// ==================
			m_Variables[NameStrings.T0OffsetSr].Value = 0.0;
			m_Variables[NameStrings.AMPMOffsetSr].Value = 0.0;
			m_Variables[NameStrings.TotalNumSymbols].Value = 142;
			m_Variables[NameStrings.SymbolRateSr].Value = 270833.335;
			m_Variables[NameStrings.ActualAcquisitionPointsSr].Value = 0;
			m_Variables[NameStrings.SampleRateSr].Value = EdgeEvmCommon.DefValue.DefaultSamplingRate;
			m_Variables[NameStrings.IFBWSr].Value = 0.0;
			m_Variables[NameStrings.TriggerDelaySr].Value = 0.0;
			m_Variables[NameStrings.TriggerInterpolatorTimeSr].Value = 0.0;


			m_Variables[NameStrings.IsSyncFailured].Value = true;
			m_Variables[NameStrings.ErrorAndWarning].Value = emptyTraceArrayInt;
		}

		/// <summary>
		/// Only traces the call and then defers to the base class.
		/// </summary>
		protected override void OnAcqDataReady(object source, System.EventArgs args)
		{
			System.Diagnostics.Trace.WriteLine("EdgeEvm.OnAcqDataReady() called");
			base.OnAcqDataReady(source, args);
		}

		/// <summary>
		/// Runs as the engine's Completed handler and always copies the outputs first. A successful
		/// sync continues to the traces and scalars. Error codes 1000 to 1004 set status bits,
		/// raise Completed and, with frequency hopping on, start a new capture. This handler does
		/// not take m_lock.
		/// </summary>
		private void OnBebopDone(object source, System.EventArgs args)
		{
			System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnBebopDone()", "EdgEvm");

			TakeOutputFromBebop();
			if (!IsSyncFailDetected())
			{
				CalculatingResults();
			}
			else
			{
				NotifyStatusBits();
				Reacquisition();
			}
		}

		/// <summary>
		/// Validates the capture, publishes its raw IQ data and acquisition scalars, rejects
		/// captures shorter than the analysis window, and otherwise hands the data to the engine.
		/// Each failed basic check calls DebugAssert and returns without raising Completed.
		/// </summary>
		protected override void ExecutePostAcqProcess()
		{
			System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecutePostAcqProcess", "EdgeEvmMac");

			// Basic checks.
			if (m_IQAcqHandler == null)
			{
				Agilent.SA.Utils.AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler == null");
				return;
			}
			if (m_IQAcqHandler.DataFloat == null)
			{
				Agilent.SA.Utils.AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler.DataFloat == null");
				return;
			}
			if ( m_IQAcqHandler.ActualAcquisitionPoints == 0 )
			{
				Agilent.SA.Utils.AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler.ActualAcquisitionPoints == 0");
				return;
			}

			int actualAcqPts = m_IQAcqHandler.ActualAcquisitionPoints;
			// The sample rate is the inverse of the handler's sample interval; an interval of 1e-7
			// s gives 1e7 samples per second.
			double sampleRateSr = 1.0 / m_IQAcqHandler.SampleInterval;
			double ifbwSr = m_IQAcqHandler.ActualIFBw;
			double trigDelaySr = m_IQAcqHandler.TriggerDelay;
			double trigInterpTimeSr = m_IQAcqHandler.TriggerInterpolatorTime;
			double acquisitionTimeInSec = GetAcquisitionTime();
			// The minimum point count for a usable capture, truncated to an int. At 1e7 samples
			// per second and the 0.0053212 s window this is 53212 points; the extra 1.5e-4 s that
			// SetupTask captures is not required to pass.
			int acqPointsInAcquisitionTime = (int)(sampleRateSr * acquisitionTimeInSec);

			// Copy raw data.
			m_iqRawData.Resize(actualAcqPts * 2);
			m_iqRawData.CopyFrom( m_IQAcqHandler.DataFloat, 0, 0, actualAcqPts * 2 );
			// The acquisition's status table becomes this measurement's StatusBits, and
			// AddStatusBit later adds entries to that same table.
			m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;
				
			// Store raw data.
			m_Variables[NameStrings.IqRawDataVr].Value = m_iqRawData;
			m_Variables[NameStrings.SampleRateSr].Value = sampleRateSr;
			m_Variables[NameStrings.ActualAcquisitionPointsSr].Value = actualAcqPts;
			m_Variables[NameStrings.IFBWSr].Value = ifbwSr;
			m_Variables[NameStrings.TriggerDelaySr].Value = trigDelaySr;
			m_Variables[NameStrings.TriggerInterpolatorTimeSr].Value = trigInterpTimeSr;


			// Check the size of the acquired raw data
			if (actualAcqPts < acqPointsInAcquisitionTime)
			{
				// A short capture counts as a sync error. The status bit and IsSyncFailured are
				// set, Completed is raised, and with frequency hopping on a new capture starts;
				// the engine is not run.
				NotifySyncError();
				Reacquisition();
				return;
			}

			// Assign parameters for MsekAnalyzer.
			m_Bebop.Variables["Data"].Value = m_iqRawData;
			// The engine takes its input data and point count from its own variables, so both are
			// set here before ProcessData starts the engine.
			m_Bebop.Variables["AcquisitionPoints"].Value = actualAcqPts;
			m_Variables["samplingFrequency"].Value = sampleRateSr; // Confirmed this update is needed to get proper values

			// Do measurement.
			if (m_Aborted != true)
				ProcessData();
		}

		// Calculating and storing results are devided into two functions. If not running on SingleThreaded Test Process, result values will be set to Scpi after the return of this function.
		private void CalculatingResults()
		{
			// An abort that arrives after the engine run drops the results without raising
			// Completed.
			if (m_Aborted)
				return;

			// Convert vectors to traces.
			ConvertVectorsToTraces();

			// Store scalar results.
			StoreScalarResults();

			// Simulate Completed event.
			// Because this measurement is based on several handlers(MacIQAcqHandlerBase, MacBebopHandleBase), emulate completed event is necessary here.
			// This is needed to avoid additional time for resultReadyMask is triggered in each handlers.
			SafeInvokeCompletedEvent(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// Copies the five float result vectors into their double trace segments, sizing each
		/// segment to the vector length, and writes a single -999 when a vector is empty. It then
		/// converts the demodulated bits, either into code-word values or, for NB AQPSK, into
		/// per-bit, Osc0/Osc1 and payload traces. Traces a branch does not produce get the -999
		/// marker, and each segment is stored back under its key.
		/// </summary>
		private void ConvertVectorsToTraces()
		{
			float[] evmArray = m_Variables["symbolEVMV"].Value as float[];
			Agilent.Common.MemoryManager.ArraySegmentEx<double> evmTrace = m_Variables[NameStrings.SymbolEvmVr].Value as Agilent.Common.MemoryManager.ArraySegmentEx<double>;
			int length = evmArray.Length;
			if (evmArray != null && evmArray.Length > 0)
			{
				evmTrace.Resize(length);
				evmTrace.CopyFrom(evmArray, 0, 0, length);
			}
			else
			{
				evmTrace.Resize(1); evmTrace[0] = -999;
			}
			m_Variables[NameStrings.SymbolEvmVr].Value = evmTrace;

			float[] symbolMagErrorV = m_Variables["symbolMagnitudeErrorV"].Value as float[];
			Agilent.Common.MemoryManager.ArraySegmentEx<double> symbolMagErrorVr = m_Variables[NameStrings.SymbolMagErrorVr].Value as Agilent.Common.MemoryManager.ArraySegmentEx<double>;
			length = symbolMagErrorV.Length;
			if (symbolMagErrorV != null && symbolMagErrorV.Length > 0)
			{
				symbolMagErrorVr.Resize(length);
				symbolMagErrorVr.CopyFrom(symbolMagErrorV, 0, 0, length);
			}
			else
			{
				symbolMagErrorVr.Resize(1); symbolMagErrorVr[0] = -999;
			}
			m_Variables[NameStrings.SymbolMagErrorVr].Value = symbolMagErrorVr;

			float[] symbolPhaseErrorV = m_Variables["symbolPhaseErrorV"].Value as float[];
			Agilent.Common.MemoryManager.ArraySegmentEx<double> symbolPhaseErrorVr = m_Variables[NameStrings.SymbolPhaseErrorVr].Value as Agilent.Common.MemoryManager.ArraySegmentEx<double>;
			length = symbolPhaseErrorV.Length;
			if (symbolPhaseErrorV != null && symbolPhaseErrorV.Length > 0)
			{
				symbolPhaseErrorVr.Resize(length);
				symbolPhaseErrorVr.CopyFrom(symbolPhaseErrorV, 0, 0, length);
			}
			else
			{
				symbolPhaseErrorVr.Resize(1); symbolPhaseErrorVr[0] = -999;
			}
			m_Variables[NameStrings.SymbolPhaseErrorVr].Value = symbolPhaseErrorVr;

			float[] correctedIqV = m_Variables["symbolCompensatedMeasuredV"].Value as float[];
			Agilent.Common.MemoryManager.ArraySegmentEx<double> correctedIqVr = m_Variables[NameStrings.CorrectedIqVr].Value as Agilent.Common.MemoryManager.ArraySegmentEx<double>;
			length = correctedIqV.Length;
			if (correctedIqV != null && correctedIqV.Length > 0)
			{
				correctedIqVr.Resize(length);
				correctedIqVr.CopyFrom(correctedIqV, 0, 0, length);
			}
			else
			{
				correctedIqVr.Resize(1); correctedIqVr[0] = -999;
			}
			m_Variables[NameStrings.CorrectedIqVr].Value = correctedIqVr;

			float[] correctedDerotatedIqV = m_Variables["symbolCompensatedDerotatedMeasuredV"].Value as float[];
			Agilent.Common.MemoryManager.ArraySegmentEx<double> correctedDerotatedIqVr = m_Variables[NameStrings.CorrectedDerotaedIqVr].Value as Agilent.Common.MemoryManager.ArraySegmentEx<double>;
			length = correctedDerotatedIqV.Length;
			if (correctedDerotatedIqV != null && correctedDerotatedIqV.Length > 0)
			{
				correctedDerotatedIqVr.Resize(length);
				correctedDerotatedIqVr.CopyFrom(correctedDerotatedIqV, 0, 0, length);
			}
			else
			{
				correctedDerotatedIqVr.Resize(1); correctedDerotatedIqVr[0] = -999;
			}
			m_Variables[NameStrings.CorrectedDerotaedIqVr].Value = correctedDerotatedIqVr;

			bool[] demodBitsV = m_Variables["demodBitsBV"].Value as bool[];
			Agilent.Common.MemoryManager.ArraySegmentEx<double> demodBitsVr = m_Variables[NameStrings.DemodBitsVr].Value as Agilent.Common.MemoryManager.ArraySegmentEx<double>;
			Agilent.Common.MemoryManager.ArraySegmentEx<double> demodBitsOsc0Vr = m_Variables[NameStrings.DemodBitsOsc0Vr].Value as Agilent.Common.MemoryManager.ArraySegmentEx<double>;
			Agilent.Common.MemoryManager.ArraySegmentEx<double> demodBitsOsc1Vr = m_Variables[NameStrings.DemodBitsOsc1Vr].Value as Agilent.Common.MemoryManager.ArraySegmentEx<double>;
			Agilent.Common.MemoryManager.ArraySegmentEx<double> demodBitsPayLoadOsc0Vr = m_Variables[NameStrings.DemodBitsPayLoadOsc0Vr].Value as Agilent.Common.MemoryManager.ArraySegmentEx<double>;
			Agilent.Common.MemoryManager.ArraySegmentEx<double> demodBitsPayLoadOsc1Vr = m_Variables[NameStrings.DemodBitsPayLoadOsc1Vr].Value as Agilent.Common.MemoryManager.ArraySegmentEx<double>;

			// Bits are converted only when at least one full code word exists. Five bits with
			// ResultCodeWordLength 3 pass and yield one value; two bits do not and produce only
			// markers.
			if (demodBitsV != null && ResultCodeWordLength > 0 && demodBitsV.Length / ResultCodeWordLength >= 1)
			{
				int bitExtractionLength = ResultCodeWordLength;

				string modFormatStr = m_Variables["ModFormatStr"].Value as string;
				// Only the exact format string NB AQPSK takes the oscillation path; every other
				// format uses code-word values.
				bool isOSCmode = (modFormatStr == "NB AQPSK")? true : false;

				//oct data conversion.
				if( !isOSCmode )
				{
					ConvertBinToDecimal(demodBitsV, bitExtractionLength, ref demodBitsVr);
					demodBitsOsc0Vr.Resize(1);	
                    demodBitsOsc0Vr[0] = -999;
					demodBitsOsc1Vr.Resize(1);	
                    demodBitsOsc1Vr[0] = -999;
                    demodBitsPayLoadOsc0Vr.Resize(1);	
                    demodBitsPayLoadOsc0Vr[0] = -999;
                    demodBitsPayLoadOsc1Vr.Resize(1);	
                    demodBitsPayLoadOsc1Vr[0] = -999;
                }
                else// OSC mode conversion
				{
					ConvertOscBinToMultipleBinTraces(demodBitsV, bitExtractionLength, ref demodBitsVr, ref demodBitsOsc0Vr, ref demodBitsOsc1Vr, ref demodBitsPayLoadOsc0Vr, ref demodBitsPayLoadOsc1Vr );
				}
			}
			else
			{
				demodBitsVr.Resize(1);	
                demodBitsVr[0] = -999;
				demodBitsOsc0Vr.Resize(1);	
                demodBitsOsc0Vr[0] = -999;
				demodBitsOsc1Vr.Resize(1);	
                demodBitsOsc1Vr[0] = -999;
                demodBitsPayLoadOsc0Vr.Resize(1);	
                demodBitsPayLoadOsc0Vr[0] = -999;
                demodBitsPayLoadOsc1Vr.Resize(1);	
                demodBitsPayLoadOsc1Vr[0] = -999;
			}
			m_Variables[NameStrings.DemodBitsVr].Value = demodBitsVr;
			m_Variables[NameStrings.DemodBitsOsc0Vr].Value = demodBitsOsc0Vr;
			m_Variables[NameStrings.DemodBitsOsc1Vr].Value = demodBitsOsc1Vr;
			m_Variables[NameStrings.DemodBitsPayLoadOsc0Vr].Value = demodBitsPayLoadOsc0Vr;
			m_Variables[NameStrings.DemodBitsPayLoadOsc1Vr].Value = demodBitsPayLoadOsc1Vr;
		}
        
		/// <summary>
		/// Derives T0OffsetSr and AMPMOffsetSr in seconds and invalidates out-of-range TSC values.
		/// Example for T0: GSMT0 40 at 1e7 samples per second is 4e-6 s. Subtract half a symbol at
		/// 270833.335 symbols per second (about 1.846e-6 s), an interpolator time of 0 and 1.5e-4
		/// s, then add a slot offset of 0, giving about -1.478e-4 s.
		/// </summary>
		private void StoreScalarResults()
		{
			// Get symbol rate
			double symbolRateSr = (double)m_Variables[NameStrings.SymbolRateSr].Value;
			double symbolTime = 1.0 / symbolRateSr;

			// Get time offset.
			int tsc = (int) m_Variables["TSC"].Value;
			string modFormatStr = m_Variables["ModFormatStr"].Value as string;
			// The TSC check is skipped for NB AQPSK. For every other format, TSC values 0 to 7, 10
			// to 22 and 200 to 207 are kept, and any other value, such as 8 or 208, becomes -999.
			if( modFormatStr != "NB AQPSK" )
			{
				if (tsc < 0 || tsc > 7) 
				{
					if (tsc < 200 || tsc > 207) 
					{
						if (tsc < 10 || tsc > 22) 
						{
							m_Variables["TSC"].Value = -999;	// error value
						}
					}
				}
			}
			// Read from the engine's samplingFrequency, which ProcessData set from the measured
			// sample rate of this capture.
			double sampleRateSr = (double)m_Bebop.Variables["samplingFrequency"].Value;
			double samplingPeriod = 1.0 / sampleRateSr;
			float gsmT0 = (float) m_Variables["GSMT0"].Value;
			double triggerInterpTimeSr = (double) m_Variables["TriggerInterpolatorTimeSr"].Value;
            double slotOffset = GetSlotOffset();
            double T0Offset = (double)gsmT0 * samplingPeriod - symbolTime / 2.0 - triggerInterpTimeSr - 1.5e-4 + slotOffset;
			m_Variables[NameStrings.T0OffsetSr].Value = T0Offset; 

			// Get AMPM Offset.
			float ampmTimeSkewInSymbols = (float) m_Variables["ampmTimeSkewInSymbols"].Value;
			// Converts the skew from symbols to seconds; 0.5 symbol at 270833.335 symbols per
			// second is about 1.846e-6 s.
			double AMPMOffset = (double)ampmTimeSkewInSymbols / symbolRateSr;
			m_Variables[NameStrings.AMPMOffsetSr].Value = AMPMOffset; 

			// Put SymbolRate scalar results.
			m_Variables[NameStrings.SymbolRateSr].Value = symbolRateSr;
		}

		// The function to convert bin trace to oct trace
		private void ConvertBinToOct(bool[] binTrace, ref double[] octTrace)
		{
			// Packs each group of three bools into one value, most significant bit first; true,
			// false, true gives 4 + 0 + 1 = 5. Bits beyond the last full group of three are
			// dropped, and the output array is allocated to the group count.
			int len = binTrace.Length / 3;
			Utilities.AllocateArray<double>( ref octTrace, len );

			int bi0, bi1, bi2;
			for (int i = 0; i < len; i++)
			{
				// Convert three values in BIN trace into OCT trace
				bi0 = (binTrace[3 * i] == true? 1 : 0) << 2;
				bi1 = (binTrace[3 * i + 1] == true? 1 : 0) << 1;
				bi2 = (binTrace[3 * i + 2] == true? 1 : 0);
				octTrace[i] = bi0 + bi1 + bi2;
			}
		}
		/// <summary>
		/// Groups the bits into words of codeWordLen bits, most significant bit first, and stores
		/// each word's value as a double. Bits that do not fill a final word are ignored. With
		/// codeWordLen 4, the bits 1, 0, 1, 1 give 8 + 2 + 1 = 11. Fewer bits than one word produce
		/// the single -999 marker. The caller guarantees that codeWordLen is positive.
		/// </summary>
		private void ConvertBinToDecimal(bool[] binTrace, int codeWordLen, ref Agilent.Common.MemoryManager.ArraySegmentEx<double> demodBitTrace)
		{
			int len = binTrace.Length / codeWordLen;
			if( len <= 0 )
			{
				demodBitTrace.Resize(1);	
				demodBitTrace[0] = -999;
				return;
			}

			demodBitTrace.Resize(len);

			int bit = 1;
			for (int i = 0; i < len; i++)
			{
				// The weight restarts at the top bit for every word; with codeWordLen 3 it starts
				// at 4 and halves to 2 and then 1.
				bit = 1 << (codeWordLen-1);
				int value = 0;
				for (int j = 0; j < codeWordLen; j++)
				{
					value += binTrace[i*codeWordLen + j]==true? bit:0;
					bit = bit >> 1;
				}
				demodBitTrace[i] = value;
			}
		}

		// oscBinTrace converter
		private void ConvertOscBinToMultipleBinTraces(bool[] binTrace, int codeWordLen, ref Agilent.Common.MemoryManager.ArraySegmentEx<double> demodBitTrace, ref Agilent.Common.MemoryManager.ArraySegmentEx<double> demodBitsOsc0, ref Agilent.Common.MemoryManager.ArraySegmentEx<double> demodBitsOsc1)
		{
			// Writes every bit of each code word as a 0 or 1 and copies the first and second bit
			// of every word into the Osc0 and Osc1 traces; it builds no payload traces. Each word
			// needs at least two bits, because Osc1 reads the second bit.
			int len = binTrace.Length / codeWordLen;
			if( len <= 0 )
			{
                demodBitTrace.Resize(1);	
                demodBitTrace[0] = -999;
				demodBitsOsc0.Resize(1);	
				demodBitsOsc0[0] = -999;
				demodBitsOsc1.Resize(1);	
				demodBitsOsc1[0] = -999;
				return;
			}

			demodBitTrace.Resize(binTrace.Length);
			demodBitsOsc0.Resize(len);
			demodBitsOsc1.Resize(len);

			for (int i = 0; i < len; i++)
			{
				// Convert Hex trace into Bin trace
				for (int j = 0; j < codeWordLen; j++)
				{
					demodBitTrace[i*codeWordLen + j] = (binTrace[i*codeWordLen + j] == true ? 1 : 0);
				}

				int index = 0;
				// For Oscillation
				demodBitsOsc0[i]=  (binTrace[i*codeWordLen + index++] == true ? 1 : 0);
				demodBitsOsc1[i]=  (binTrace[i*codeWordLen + index++] == true ? 1 : 0);
			}
		}
		/// <summary>
		/// Performs the same per-bit and Osc0/Osc1 split as the three-trace overload, and adds
		/// payload traces of 116 entries that keep the Osc bits of the first 58 and the last 58
		/// words. With 142 words, words 0 to 57 and 84 to 141 fill payload positions 0 to 115.
		/// </summary>
		private void ConvertOscBinToMultipleBinTraces(bool[] binTrace, int codeWordLen, ref Agilent.Common.MemoryManager.ArraySegmentEx<double> demodBitTrace, ref Agilent.Common.MemoryManager.ArraySegmentEx<double> demodBitsOsc0, ref Agilent.Common.MemoryManager.ArraySegmentEx<double> demodBitsOsc1, ref Agilent.Common.MemoryManager.ArraySegmentEx<double> demodBitsPayLoadOsc0, ref Agilent.Common.MemoryManager.ArraySegmentEx<double> demodBitsPayLoadOsc1)
		{
			int len = binTrace.Length / codeWordLen;
			if( len <= 0 )
			{
				demodBitTrace.Resize(1);	
                demodBitTrace[0] = -999;
				demodBitsOsc0.Resize(1);	
				demodBitsOsc0[0] = -999;
				demodBitsOsc1.Resize(1);	
				demodBitsOsc1[0] = -999;
                demodBitsPayLoadOsc0.Resize(1);	
                demodBitsPayLoadOsc0[0] = -999;
                demodBitsPayLoadOsc1.Resize(1);	
                demodBitsPayLoadOsc1[0] = -999;
                return;
			}

			// The bit trace is sized to the full input length, so it holds one entry per
			// demodulated bit.
			demodBitTrace.Resize(binTrace.Length);
			demodBitsOsc0.Resize(len);
			demodBitsOsc1.Resize(len);
			demodBitsPayLoadOsc0.Resize(116);
			demodBitsPayLoadOsc1.Resize(116);

			int payLoadIndex = 0;
			for (int i = 0; i < len; i++)
			{
				// Convert Hex trace into Bin trace
				for (int j = 0; j < codeWordLen; j++)
				{
					demodBitTrace[i*codeWordLen + j] = (binTrace[i*codeWordLen + j] == true ? 1 : 0);
				}

				int index = 0;
				// For Oscillation
				demodBitsOsc0[i]=  (binTrace[i*codeWordLen + index++] == true ? 1 : 0);
				demodBitsOsc1[i]=  (binTrace[i*codeWordLen + index++] == true ? 1 : 0);
				// demodBitsOsc of payload
				if(i < 58 || i >= (len - 58))
				{
					// With 116 or more words, exactly 116 entries are written in word order, which
					// matches the payload size set above.
					demodBitsPayLoadOsc0[payLoadIndex]=  demodBitsOsc0[i];
					demodBitsPayLoadOsc1[payLoadIndex]=  demodBitsOsc1[i];
					payLoadIndex++;
				}
			}
		}
        
		/// <summary>
		/// Maps error 1000 to the BurstNotFound bit and errors 1001 to 1004 to SyncError, then
		/// raises Completed whatever the code. After an abort it does nothing at all.
		/// </summary>
		private void NotifyStatusBits()
		{
			if (m_Aborted)
				return;

			if (m_Bebop.Error == 1000)
			{
				this.AddStatusBit(Agilent.SA.Types.StatusQuestionableIntegritySignal.BurstNotFound);
			}
			else if (m_Bebop.Error == 1001 ||
				m_Bebop.Error == 1002 ||
				m_Bebop.Error == 1003 ||
				m_Bebop.Error == 1004)
			{
				this.AddStatusBit(Agilent.SA.Types.StatusQuestionableIntegritySignal.SyncError);
			}

			SafeInvokeCompletedEvent(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// Adds the bit as a key of the StatusBits hashtable only once, so repeated notifications
		/// during the same run leave a single entry.
		/// </summary>
		private void AddStatusBit(Agilent.SA.Types.StatusBit statusBit)
		{
			if (((System.Collections.Hashtable)m_Variables["StatusBits"].Value).ContainsKey(statusBit) == false)
				((System.Collections.Hashtable)m_Variables["StatusBits"].Value).Add(statusBit, "");
		}

		/// <summary>
		/// Handles a capture too short to analyse: sets the SyncError bit and IsSyncFailured, then
		/// raises Completed, unless an abort is pending.
		/// </summary>
		private void NotifySyncError()
		{
			if (m_Aborted)
				return;

			AddStatusBit(Agilent.SA.Types.StatusQuestionableIntegritySignal.SyncError);
			m_Variables[NameStrings.IsSyncFailured].Value = true;
			SafeInvokeCompletedEvent(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// Parameters are transferred just before each engine run, so property changes made since
		/// Setup are included. The engine's completion comes back through OnBebopDone.
		/// </summary>
		private void ProcessData()
		{
			TransferParameterToBebop();
			m_Bebop.ExecuteTask();
		}

		/// <summary>
		/// Debug helper that writes the engine's parameters and then its input signal through
		/// BebopDebug; both calls receive the same path.
		/// </summary>
		public void StoreBebopParams( string filePath )
		{
			BebopDebug.StoreBebopParams(m_Bebop, filePath);
            BebopDebug.StoreBebopInputSignal(m_Bebop, filePath);
		}
		/// <summary>
		/// Debug helper that writes the engine's outputs through BebopDebug to the given path.
		/// </summary>
		public void StoreBebopOutputs( string filePath )
		{
			BebopDebug.StoreBebopOutputs(m_Bebop, filePath);
		}

		/// <summary>
		/// Writes the sample interval on the first line, then one line of "I Q" per acquisition
		/// point, pairing consecutive floats from DataFloat. It stops after ActualAcquisitionPoints
		/// pairs, so extra data in the buffer is ignored and a final unpaired float is never
		/// written. The using block closes the writer, also when an exception is thrown.
		/// </summary>
		private void SaveIqDataToFile( string path )
		{
			double samplePeriod = m_IQAcqHandler.SampleInterval;
			long numPoints = m_IQAcqHandler.ActualAcquisitionPoints;
			
			using( System.IO.StreamWriter sw = new System.IO.StreamWriter( path ) )
			{
				sw.WriteLine( samplePeriod );

				bool isI = true;
				float i = 0.0f;
				float q = 0.0f;
				long count = 0;
				foreach( float tmp in m_IQAcqHandler.DataFloat )
				{
					if( isI )
					{
						i = tmp;
						isI = false;
					}
					else
					{
						q = tmp;
						sw.WriteLine("{0} {1}", i, q);
						isI = true;
						count++;
						if( count >= numPoints ) break;
					}
				}
			}
		}
	}
}
