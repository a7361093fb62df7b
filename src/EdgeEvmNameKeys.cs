namespace Agilent.SA.MAC
{
	/// <summary>
	/// This class is for SA extentbility
	/// </summary>
	public class EdgeEvmNameKeys
	{
		#region - Port Properties -

		/// <summary>The symbol rate in sps that fits the HW setting</summary>
		public const string SymbolRate = "symbolRate"; 
			 
		/// <summary>demodconfig samples per symbol </summary>
		public const string SamplesPerSymbol = "samplesPerSymbol"; 
		/// <summary>Codeword bit vector (MSB first)</summary>
		public const string StateCodeWordBitV = "stateCodeWordBitV"; 
			 
		/// <summary>Filter for removing other carriers in measurement</summary>
		public const string MultiCarrierTolerantFilterOnFlag = "multiCarrierTolerantFilterOnFlag"; 
			 
		/// <summary>User defined codeword mapping</summary>
		public const string UseDefaultGrayCodeWords = "useDefaultGrayCodeWords"; 
			 
		/// <summary>Hardware sampling rate in Hz</summary>
		public const string SamplingFrequency = "samplingFrequency"; 
			 
		/// <summary>AMPM fitting curve order</summary>
		public const string AmpmCurveFitOrder = "ampmCurveFitOrder"; 
		/// <summary>gated analysis flag</summary>
		public const string GatedAnalysisFlag = "gatedAnalysisFlag"; 
			
		/// <summary>Length of code word</summary>
		public const string CodeWordLength = "codeWordLength"; 
			 
		/// <summary>Sync mode setting for one burst</summary>
		public const string SlotSyncMode = "slotSyncMode"; 
			 
		/// <summary>Whether or not to force the spectral inversion</summary>
		public const string SpectralInversionFlag = "spectralInversionFlag"; 
			 
		/// <summary>Manually detected TSC index</summary>
		public const string ManualTscIndex = "manualTscIndex"; 
			 
		/// <summary>User defined codeword table</summary>
		public const string UseClientCodeWords = "useClientCodeWords"; 
		/// <summary>Type of analysis</summary>
		public const string DerivedSpecFlag = "derivedSpecFlag"; 
			 
		/// <summary>Synchronization mode</summary>
		public const string SyncMode = "syncMode"; 
		/// <summary>flag to compendate polarTimeSkew</summary>
		public const string CompensatePolarTimeSkew = "compensatePolarTimeSkew"; 
		/// <summary>Index of the manual slot to do partial demod</summary>
		public const string ManualSlotIndex = "manualSlotIndex"; 
		/// <summary>Manual symbol delay</summary>
		public const string ManualSymbolDelay = "manualSymbolDelay"; 
		/// <summary>1-port NA mode flag</summary>
		public const string OnePortNAMode = "onePortNAMode"; 
		/// <summary>TSC-based acquisition mode</summary>
		public const string TscSyncMode = "tscSyncMode"; 
			 
		/// <summary>Offset of EVM M-ary modem phase for calculating angle error</summary>
		public const string MAryModemPhaseOffset = "mAryModemPhaseOffset"; 
			 
		/// <summary>AMAM fitting curve order</summary>
		public const string AmamCurveFitOrder = "amamCurveFitOrder"; 
			 
		/// <summary>Burst acquisition threshold in Db</summary>
		public const string BurstThresholdInDB = "burstThresholdInDB"; 
			 
		/// <summary>Least significant bit first flag</summary>
		public const string LeastSignificantBitFirst = "leastSignificantBitFirst"; 
			 
		/// <summary>Measurement IQ impedance ratio</summary>
		public const string IqVectorRatio = "iqVectorRatio"; 
			 
		/// <summary>Flag setting to compensate amplitude droop</summary>
		public const string CompensateDroop = "compensateDroop"; 
		/// <summary>Flag to setting fast threshold to the burst only</summary>
		public const string FastT0ModeFlag = "fastT0ModeFlag"; 
		/// <summary>Edge TSC slot demod</summary>
		public const string DemodEdgeSlotFlag = "demodEdgeSlotFlag"; 
			 
		/// <summary>Normal GSM TSC slot demod</summary>
		public const string DemodGsmNormalSlotFlag = "demodGsmNormalSlotFlag"; 
			 
		/// <summary>Normal GSM TSC slot demod with VAMOS1</summary>
		public const string DemodGsmNormalVamos1SlotFlag = "demodGsmNormalVamos1SlotFlag"; 
			 
		/// <summary>Access burst demod</summary>
		public const string DemodGsmAccessSlotFlag = "demodGsmAccessSlotFlag"; 
			 
		/// <summary>Synchronisation bit demod</summary>
		public const string DemodGsmSyncSlotFlag = "demodGsmSyncSlotFlag"; 
			 
		/// <summary>Nb 16QAM demod</summary>
		public const string DemodEdgeNb16QamSlotFlag = "demodEdgeNb16QamSlotFlag"; 
			 
		/// <summary>Nb 32QAM demod</summary>
		public const string DemodEdgeNb32QamSlotFlag = "demodEdgeNb32QamSlotFlag"; 
			 
		/// <summary>Hb QPSK demod</summary>
		public const string DemodEdgeHbQpskSlotFlag = "demodEdgeHbQpskSlotFlag"; 
			 
		/// <summary>Hb 16QAM demod</summary>
		public const string DemodEdgeHb16QamSlotFlag = "demodEdgeHb16QamSlotFlag"; 
			 
		/// <summary>Hb 32QAM demod</summary>
		public const string DemodEdgeHb32QamSlotFlag = "demodEdgeHb32QamSlotFlag"; 
			 
		/// <summary>OSC downlink slot demod</summary>
		public const string DemodOscDLSlotFlag = "demodOscDLSlotFlag"; 
		/// <summary>flag to calculate more or less timeOffsetErrorErrors for later GSM phase error calculation</summary>
		public const string CalculateAllGsmT0Flag = "calculateAllGsmT0Flag"; 
		/// <summary>Flag for high symbol rate mode</summary>
		public const string HighSymbolRateModeFlag = "highSymbolRateModeFlag"; 
			 
		/// <summary>Enable EVO features</summary>
		public const string EnableEvoFeatures = "enableEvoFeatures"; 
		/// <summary>Flag for flexible input length</summary>
		public const string FlexibleInputLengthFlag = "flexibleInputLengthFlag"; 
		/// <summary>TailSymbol decision from CommonData section</summary>
		public const string TailSymbolV = "tailSymbolV"; 
			 
		/// <summary>Pulse shape (reference) filter type at HSR</summary>
		public const string HsrPulseShapeFilter = "highSymbolRateFilterType"; 
			 
		/// <summary>Pulse shape (reference) filter type at NSR</summary>
		public const string NsrPulseShapeFilter = "normalSymbolRateFilterType"; 
		/// <summary>flag to calculate all ECP for use when high rxBandwidth is needed</summary>
		public const string CalculateAllEcpFlag  = "calculateAllEcpFlag"; 
			 
		/// <summary>RMS amplitude</summary>
		public const string EstimatedRmsAmpV = "estimatedRmsAmpV"; 
			 
		/// <summary>Automatic modulation format detection for non-TSC sync</summary>
		public const string AutoModFmt_NonTscSync = "autoModFmt_NonTscSync"; 
			 
		/// <summary>Burst format for non-TSC sync</summary>
		public const string BurstFormatForNonTsc = "burstFormatForNonTsc";  
			
		/// <summary>flag to select SS version</summary>
		public const string SelectiveSyncForTscSyncFlag = "SelectiveSyncForTscSyncFlag";
		/// <summary>filter selecting Nb8PSK Slot</summary>
		public const string SSyncTsc_selectNb8PskSlotFlag  = "SSyncTsc_selectNb8PskSlotFlag";
		/// <summary>filter selecting Nb16qam Slot</summary>
		public const string SSyncTsc_selectNb16QamSlotFlag  = "SSyncTsc_selectNb16QamSlotFlag";
		/// <summary>filter selecting Nb32qam Slot</summary>
		public const string SSyncTsc_selectNb32QamSlotFlag  = "SSyncTsc_selectNb32QamSlotFlag";
		/// <summary>filter selecting HbQpsk Slot</summary>
		public const string SSyncTsc_selectHbQpskSlotFlag  = "SSyncTsc_selectHbQpskSlotFlag";
		/// <summary>filter selecting Hb16qam Slot</summary>
		public const string SSyncTsc_selectHb16QamSlotFlag  = "SSyncTsc_selectHb16QamSlotFlag";
		/// <summary>filter selecting Hb32qam Slot</summary>
		public const string SSyncTsc_selectHb32QamSlotFlag  = "SSyncTsc_selectHb32QamSlotFlag";
		/// <summary>filter selecting NbGmsk slot</summary>
		public const string SSyncTsc_selectNbGmskSlotFlag  = "SSyncTsc_selectNbGmskSlotFlag";
		/// <summary>filter selecting AccessGmsk slot</summary> 
		public const string SSyncTsc_selectAccessGmskSlotFlag   = "SSyncTsc_selectAccessGmskSlotFlag";
		/// <summary>filter selecting SyncGmsk slot</summary>
		public const string SSyncTsc_selectSyncGmskSlotFlag   = "SSyncTsc_selectSyncGmskSlotFlag";
		/// <summary>filter selecting NbOscDL slot</summary>
		public const string SSyncTsc_selectNbOscDLSlotFlag   = "SSyncTsc_selectNbOscDLSlotFlag";
		/// <summary>flag to select selective symcing version</summary>
		public const string SelectiveSyncForNonTscSyncFlag   = "SelectiveSyncForNonTscSyncFlag"; 
		/// <summary>filter selecting Nsr gmsk slot</summary>
		public const string SSyncNonTsc_selectNsrGmskFlag   = "SSyncNonTsc_selectNsrGmskFlag";
		/// <summary>filter selecting Nsr8PSK slot</summary>
		public const string SSyncNonTsc_selectNsr8PskFlag  = "SSyncNonTsc_selectNsr8PskFlag";
		/// <summary>filter selecting Nsr16qam slot</summary>
		public const string SSyncNonTsc_selectNsr16QamFlag  = "SSyncNonTsc_selectNsr16QamFlag";
		/// <summary>filter selecting Nsr32qam slot</summary>
		public const string SSyncNonTsc_selectNsr32QamFlag  = "SSyncNonTsc_selectNsr32QamFlag";
		/// <summary>filter selecting NsrOscDl slot</summary>
		public const string SSyncNonTsc_selectNsrOscDlFlag  = "SSyncNonTsc_selectNsrOscDlFlag";
		/// <summary>filter selecting HsrQpsk slot</summary>
		public const string SSyncNonTsc_selectHsrQpskFlag  = "SSyncNonTsc_selectHsrQpskFlag";
		/// <summary>filter selecting Hsr16qam slot</summary>
		public const string SSyncNonTsc_selectHsr16QamFlag  = "SSyncNonTsc_selectHsr16QamFlag";
		/// <summary>filter selecting Hsr32qam slot</summary>
		public const string SSyncNonTsc_selectHsr32QamFlag  = "SSyncNonTsc_selectHsr32QamFlag"; 
		/// <summary>flag indicating which freq est. method is used for regular burst</summary>
		public const string FreqEstMethodInTscSyncBlock  = "freqEstMethodInTscSyncBlock"; 
		/// <summary>flag indicating RF method has half symbol offset onset if true</summary>
		public const string GmskHalfSymbolOffsetBugFixFlag = "GmskHalfSymbolOffsetBugFixFlag";
		/// <summary>ratio of alpha-1 I and quadret amplitude</summary>
		public const string AlphaOfAlphaQPSK = "alphaOfAlphaQpsk";
		/// <summary>rotation amount of alpha-1 symbol in pi rad</summary>
		public const string AlphaQpskSymbolRotationInPiRad = "alphaQpskSymbolRotationInPiRad";
			 
		/// <summary>Filter type for VAMOS</summary>
		public const string VamosFilterType = "vamosFilterType"; 
			 
		/// <summary>Filter coefficients for VAMOS</summary>
		public const string VamosUserDefinedFilterCoefV = "vamosUserDefinedFilterCoefV"; 
			 
		/// <summary>Filter points for VAMOS</summary>
		public const string VamosUserDefinedFilterCoefPoints = "vamosUserDefinedFilterCoefPoints"; 
			 
		/// <summary>Samples per symbol for VAMOS</summary>
		public const string VamosUserDefinedFilterSamplesPerSymbol = "vamosUserDefinedFilterSamplesPerSymbol"; 
		/// <summary>buffer containing the NSR 	user defined filter coefficient data</summary>
		public const string UserDefinedFilterCoefNsrV = "userDefinedFilterCoefNsrV"; 
		/// <summary>samplesPerSymbol for the optionally provided NSR user defined filter</summary>
		public const string UserDefinedFilterSamplesPerSymbolNsr = "userDefinedFilterSamplesPerSymbolNsr";
		#endregion

		#region - Result Properties -

		/// <summary>Buffer containing the magnitude error index for each symbol</summary>
		public const string SymbolPeakMagErrorIndex = "symbolPeakMagErrorIndex";
			 
		/// <summary>Number of AMPM time skew in symbols</summary>
		public const string AmpmTimeSkewInSymbols = "ampmTimeSkewInSymbols";
			 
		/// <summary>Audit buffer for unknown I and Q impedance ratio vector</summary>
		public const string OnePortNAPhaseCoefV = "1pNAPhaseCoefV";
			 
		/// <summary>Training sequence code, TSC</summary>
		public const string TSC = "TSC";
			 
		/// <summary>Training Sequence Code Type, Access, Sync or Normal </summary>
		public const string TscType = "TscType";
			 
		/// <summary>Detected training sequence code index</summary>
		public const string TscID = "TscID";
			 
		/// <summary>Audit buffer for unknown I and Q impedance difference vector</summary>
		public const string OnePortNAphaseDiffV = "1pNAphaseDiffV";
			 
		/// <summary>Audit buffer for sit one port NA meas magnitude</summary>
		public const string OnePortNAMeasMagV = "1pNAMeasMagV";
			 
		/// <summary>Buffer containing the phase error for each symbol</summary>
		public const string SymbolPhaseErrorV = "symbolPhaseErrorV";
			 
		/// <summary>The symbol RMS phase error</summary>
		public const string SymbolRmsPhaseError = "symbolRmsPhaseError";
			 
		/// <summary>Audit buffer for one port NA reflection ref magnitude</summary>
		public const string OnePortNARefMagV = "1pNARefMagV";
			 
		/// <summary>The symbol droop rate in micro dB per symbol</summary>
		public const string SymbolDroopRate = "symbolDroopRate";
			 
		/// <summary>The symbol peak magnitude error</summary>
		public const string SymbolPeakMagnitudeError = "symbolPeakMagnitudeError";
			 
		/// <summary>Buffer containing the phase error index for each symbol</summary>
		public const string SymbolPeakPhaseErrorIndex = "symbolPeakPhaseErrorIndex";
			 
		/// <summary>GSM T0</summary>
		public const string GSMT0 = "GSMT0";
			 
		/// <summary>Buffer containing the magnitude error for each symbol</summary>
		public const string SymbolMagnitudeErrorV = "symbolMagnitudeErrorV";
			 
		/// <summary>The symbol IQ offset</summary>
		public const string SymbolIQOffset = "symbolIQOffset";
			 
		/// <summary>The peak symbol EVM</summary>
		public const string SymbolPeakEVM = "symbolPeakEVM";
			 
		/// <summary>Audit buffer for one port NA coefficient demod symbols</summary>
		public const string OnePortNAMagCoefV = "1pNAMagCoefV";
			 
		/// <summary>Buffer containing the IQ of compensated measured symbols</summary>
		public const string SymbolCompensatedMeasuredV = "symbolCompensatedMeasuredV";
			 
		/// <summary>Buffer containing the IQ of compensated and derotated measured symbols</summary>
		public const string SymbolCompensatedDerotatedMeasuredV = "symbolCompensatedDerotatedMeasuredV";
			 
		/// <summary>Buffer containing the peak phase error for each symbol</summary>
		public const string SymbolPeakPhaseError = "symbolPeakPhaseError";
			 
		/// <summary>Midamble offset symbols at TSC</summary>
		public const string MidambleOffset = "midambleOffset";
			 
		/// <summary>95th percentile of symbol EVM</summary>
		public const string NinetyFifthPercentileEVM = "ninetyFifthPercentileEVM";
			 
		/// <summary>Buffer containing the EVM for each symbol</summary>
		public const string SymbolEVMV = "symbolEVMV";
			 
		/// <summary>RMS symbol EVM</summary>
		public const string SymbolRmsEVM = "symbolRmsEVM";
			 
		/// <summary>The symbol RMS magnitude error</summary>
		public const string SymbolRmsMagnitudeError = "symbolRmsMagnitudeError";
			 
		/// <summary>The symbol RMS frequency error</summary>
		public const string SymbolRmsFrequencyError = "symbolRmsFrequencyError";
			 
		/// <summary>Detected slot index used for partial demod</summary>
		public const string EvmSlotIndex = "evmSlotIndex";
			 
		/// <summary>Midamble length symbols at TSC</summary>
		public const string MidambleLength = "midambleLength";
			 
		/// <summary>Index of the peak symbol EVM</summary>
		public const string SymbolPeakEVMIndex = "symbolPeakEVMIndex";
			 
		/// <summary>Buffer containing the kernal decoded symbols</summary>
		public const string DemodBitsBV = "demodBitsBV";
			 
		/// <summary>The calculated and averaged T0 offset in seconds</summary>
		public const string GSMT0V = "GSMT0V";
			 
		/// <summary>Index of TSC</summary>
		public const string TscIndexFoundV = "tscIndexFoundV";
			 
		/// <summary>Mod format string</summary>
		public const string ModFormatStr = "ModFormatStr";
			 
		/// <summary>CodeWord length of this slot</summary>
		public const string ResultCodeWordLength = "ResultCodeWordLength";
			 
		/// <summary>CodeWord length of this slot at non-TSC sync</summary>
		public const string ResultCodeWordLengthOfNonTscSync = "resultCodeWordLengthOfNonTscSync";
			 
		/// <summary>Start IQ Gain Imbalance</summary>
		public const string SymbolGainImbalance = "symbolGainImbalance";
			 
		/// <summary>Start IQ Quad Error</summary>
		public const string SymbolQuadError = "symbolQuadError";
			 
		/// <summary>Burst Sync</summary>
		public const string BurstSync = "BurstSync";
			 
		/// <summary>RLC 95 percent EVM</summary>
		public const string SresEvm95th = "SresEvm95th";
			 
		/// <summary>RLC EVM RMS</summary>
		public const string SresEvmRms = "SresEvmRms";
			 
		/// <summary>RLC max EVM RMS</summary>
		public const string SresEvmRmsMax = "SresEvmRmsMax";
			 
		/// <summary>RLC Worst case peak EVM</summary>
		public const string SresEvmPeak = "SresEvmPeak";
			 
		/// <summary>RLC Worst case peak EVM</summary>
		public const string SresEvmPeakMax = "SresEvmPeakMax";
			 
		/// <summary>Worst case peak symbol</summary>
		public const string SresEvmPeakSym = "SresEvmPeakSym";
			 
		/// <summary>RLC Magnitude Error</summary>
		public const string SresMagErr = "SresMagErr";
			 
		/// <summary>RLC max Magnitude Error</summary>
		public const string SresMagErrMax = "SresMagErrMax";
			 
		/// <summary>RLC Phase Error RMS</summary>
		public const string SresPhaseErrRms = "SresPhaseErrRms";
			 
		/// <summary>RLC max Phase Error RMS</summary>
		public const string SresPhaseErrRmsMax = "SresPhaseErrRmsMax";
			 
		/// <summary>Worst case peak phase error</summary>
		public const string SresPhaseErrPeak = "SresPhaseErrPeak";
			 
		/// <summary>Worst case peak phase error</summary>
		public const string SresPhaseErrPeakMax = "SresPhaseErrPeakMax";
			 
		/// <summary>RLC Phase Error actual symbol</summary>
		public const string SresPhaseErrPeakSym = "SresPhaseErrPeakSym";
			 
		/// <summary>Measured average frequency error</summary>
		public const string SresFreqErr = "SresFreqErr";
			 
		/// <summary>Measured max frequency error</summary>
		public const string SresFreqErrMax = "SresFreqErrMax";
			 
		/// <summary>Measured average IQ offset</summary>
		public const string SresIqOffset = "SresIqOffset";
			 
		/// <summary>Measured max IQ offset</summary>
		public const string SresIqOffsetMax = "SresIqOffsetMax";
			 
		/// <summary>Measured amplitude droop</summary>
		public const string SresAmpDroop = "SresAmpDroop";
			 
		/// <summary>Measured average Timing offset</summary>
		public const string SresT0Offset = "SresT0Offset";
			 
		/// <summary>Measured Amplitude against phase (AMPM) offset</summary>
		public const string SresAMPMOffset = "SresAMPMOffset";
			 
		/// <summary>Measured Training sequency id (SDCCH, MainV, AFS, AHS)</summary>
		public const string SresTsc = "SresTsc";
			 
		/// <summary>Measured number of times the Tsc was detected</summary>
		public const string SresTscNum = "SresTscNum";
			 
		/// <summary>Measured Timing offset in symbols</summary>
		public const string SresT0OffsetSym = "SresT0OffsetSym";
			 
		/// <summary>Measured Amplitude against phase (AMPM) offset in symbols</summary>
		public const string SresAMPMOffsetSym = "SresAMPMOffsetSym";
			 
		/// <summary>Measured midamble offset</summary>
		public const string SresMidambleOffset = "SresMidambleOffset";
			 
		/// <summary>Measured midamble length</summary>
		public const string SresMidambleLength = "SresMidambleLength";
			 
		/// <summary>Measured modulation scheme</summary>
		public const string SresModScheme = "SresModScheme";
			 
		/// <summary>Measured modulation scheme in int</summary>
		public const string SresModSchemeNum = "SresModSchemeNum";
			 
		/// <summary>Aqpsk Threshold TSC0-1</summary>
		public const string SresAqpskTsc0 = "SresAqpskTsc0";
			 
		/// <summary>Aqpsk Threshold TSC2-3</summary>
		public const string SresAqpskTsc1 = "SresAqpskTsc1";
		#endregion
	}
}
