/*
 * Defines the nested NameStrings class of BebopOfdmaEvmHandler: a flat set of public string
 * constants, each giving a setting, result or internal entry a C# identifier and a fixed text key.
 * No code runs here. Callers write NameStrings.X instead of typing the key text, so each key's
 * spelling lives in one place. Keys fall into families by prefix (fofdm, wman, wmanOfdma, ofdma,
 * and a few unprefixed or free-text names), and an identifier is not always a copy of its key
 * text, so trace a key by its value. Three constants reuse another constant's value, so more than
 * one identifier can address the same key.
 */
using System;





namespace Agilent.SA.MAC
{
	public partial class BebopOfdmaEvmHandler : BebopHandlerBase, IDisposable
	{
		#region BebopVariableNames

		/// <summary>
		/// Holds only const fields, so every value is fixed at compile time. A public const is
		/// copied into each caller when that caller is compiled, so changing a key's text reaches
		/// another assembly only after that assembly is rebuilt. WiMaxSetupFOFDMA has its own
		/// nested NameStrings with some of the same identifiers but not always the same values, so
		/// the outer type used to qualify a name matters.
		/// </summary>
		public class NameStrings
		{
			/// <summary>
			/// The fofdm-prefixed keys start here. Matching is on the whole text, and identifier
			/// and key need not agree: MeasInterval's key ends in MeasInt.
			/// </summary>
			public const string BurstMode = "fofdmBurstMode";
			public const string DataModFmt = "fofdmDataModFmt";
			public const string DataModSel = "fofdmDataModSel";
			public const string EqTraining = "fofdmEqTraining";
			public const string GuardInt = "fofdmGuardInt";
			public const string MeasInterval = "fofdmMeasInt";
			public const string MeasOffset = "fofdmMeasOffset";
			public const string MirrorFreq = "fofdmMirrorFreq";
			public const string ResLen = "fofdmResLen";
			public const string ResLenMax = "fofdmResLenMax";
			public const string ResLenSel = "fofdmResLenSel";
			public const string SmpFreq = "fofdmSmpFreq";
			public const string SrchLen = "fofdmSrchLen";
			public const string SubcarNum = "fofdmSubcarNum";
			public const string SubcarSel = "fofdmSubcarSel";
			public const string SubcarSpacing = "fofdmSubcarSpacing";
			public const string SymTimeAdj = "fofdmSymTimeAdj";
			public const string TrkAmp = "fofdmTrkAmp";
			public const string TrkPhase = "fofdmTrkPhase";
			public const string TrkTiming = "fofdmTrkTiming";
			public const string UndoEq = "fofdmUndoEq";
			public const string UseMcFilt = "fofdmUseMcFilt";
			/// <summary>
			/// A short run of wman-prefixed keys sits here between the fofdm and wmanOfdma groups.
			/// SubchanEVMAllSubca's key ends in the full word Subcar, so the identifier cannot be
			/// used to rebuild the key.
			/// </summary>
			public const string BW = "wmanBW";
			public const string BWRatio = "wmanBWRatio";
			public const string DataMod256QAM = "wmanDataMod256QAM";
			public const string SubchanEVMAllSubca = "wmanSubchanEVMAllSubcar";
			public const string SubchanIdx = "wmanSubchanIdx";
			/// <summary>
			/// CarrTypeV keeps the fofdm prefix even though it sits among wman keys, so a key's
			/// prefix does not show where it is declared.
			/// </summary>
			public const string CarrTypeV = "fofdmCarrTypeV";
			public const string FCHBV = "wmanFCHBV";
			public const string SubframeInfoV = "wmanSubframeInfoV";
			/// <summary>
			/// This key uses the ofdma prefix without wman, unlike the keys on either side. Each
			/// constant's text has to be used exactly as written wherever the key is matched.
			/// </summary>
			public const string DetectEmptyAllocatedSlots = "ofdmaDetectEmptyAllocatedSlots";
			public const string FFTLength = "wmanOfdmaFFTLength";
			public const string LinkType = "wmanOfdmaLinkType";
			public const string PmblIndx = "wmanOfdmaPmblIndx";
			public const string SegNum = "wmanOfdmaSegNum";
			public const string CellID = "wmanOfdmaCellID";
			public const string ZoneType = "wmanOfdmaZoneType";
			public const string ZoneCellID = "wmanOfdmaZoneCellID";
			public const string ZoneOffsetInSymb = "wmanOfdmaZoneOffsetInSymb";
			public const string ZoneLengthInSymb = "wmanOfdmaZoneLenghtInSymb";
			public const string PmblAuto = "wmanOfdmaPmblAuto";
			public const string SubcarIndx = "wmanOfdmaSubcarIndx";
			public const string SubcarrierInterval = "wmanOfdmaSubcarrierInterval";
			public const string SubframeOffset = "ofdmaSubframeOffset";
			/// <summary>
			/// FrameNumIndex's key ends in FrameNumber, so searching for the identifier's text will
			/// not find the key.
			/// </summary>
			public const string FrameNumIndex = "wmanOfdmaFrameNumber";
			/// <summary>
			/// The data-burst keys run from here to EvmPerDataBurstV. UseBoostingLevel maps to a
			/// key ending in DataBurstUseBoosting rather than to anything containing Level.
			/// </summary>
			public const string DataBurstV = "wmanOfdmaDataBurstV";
			public const string DataBurstLengthV = "wmanOfdmaDataBurstLengthV";
			public const string DataBurstSymbolV = "wmanOfdmaDataBurstSymbolV";
			public const string DataBurstSubchV = "wmanOfdmaDataBurstSubchV";
			public const string DataBurstSubchUIUCFlagBV = "wmanOfdmaDataBurstSubchUIUCFlagBV";
			public const string UseDataBurstAnalysis = "wmanOfdmaUseDataBurstAnalysis";
			public const string DataBurstBoostingV = "wmanOfdmaDataBurstBoostingV";
			public const string UseBoostingLevel = "wmanOfdmaDataBurstUseBoosting";
			public const string DataBurstManualModFmtV = "wmanOfdmaDataBurstManualModFmtV";
			public const string DataBurstModFmtV = "wmanOfdmaDataBurstModFmtV";
			public const string EvmPerDataBurstV = "wmanOfdmaEvmPerDataBurstV";
			public const string ULSyncMode = "wmanOfdmaULSyncMode";
			/// <summary>
			/// This key text is identical to WiMaxSetupFOFDMA.NameStrings.PulseSearchEnabled, so
			/// the two identifiers from the two classes address the same key.
			/// </summary>
			public const string PulsSearchEnabled = "wmanOfdmaPulsSearchEnabled";
			public const string SearchOffset = "wmanOfdmaSearchOffset";
			public const string SearchInterval = "wmanOfdmaSearchInterval";
			public const string SearchOffThreshScale = "wmanOfdmaSearchOffThreshScale";
			public const string SearchOnThreshScale = "wmanOfdmaSearchOnThreshScale";
			public const string SearchHistBins = "wmanOfdmaSearchHistBins";
			public const string SearchOffMinSamples = "wmanOfdmaSearchOffMinSamples";
			public const string SearchOnMinSamples = "wmanOfdmaSearchOnMinSamples";
			public const string SearchFiltIncr = "wmanOfdmaSearchFiltIncr";
			public const string SearchFiltWidth = "wmanOfdmaSearchFiltWidth";
			
			public const string ZoneUseAllSubchannels = "wmanOfdmaZoneUseAllSubchannels";
			public const string ZonePRBSID = "wmanOfdmaZonePRBSID";
			/// <summary>
			/// The key text reads SubCarGroupBitMask, not SubchannelGroupBitMask, so trace this
			/// constant by its value.
			/// </summary>
			public const string SubchannelGroupBitMask = "wmanOfdmaSubCarGroupBitMask";
			public const string PrbsFmt = "ofdmaPrbsFmt";
			public const string SubchFmt = "ofdmaSubchFmt";
			public const string UseFirstZoneDefaults = "ofdmaUseFirstZoneDefaults";
			public const string BurstTypeV = "ofdmaBurstTypeV";
			public const string UseZoneBoosting = "ofdmaUseZoneBoosting";
			public const string Std = "wmanStd";

			public const string UseD3Prbs = "wmanOfdmaUseD3Prbs";
			public const string ZoneUseSubchRotation = "ofdmaZoneUseSubchRotation";
			
			public const string SyncSearchLengthInSamples = "wmanOfdmaSyncSearchLengthInSamples";
			public const string SyncSearchOffsetInSamples = "wmanOfdmaSyncSearchOffsetInSamples";
			public const string EVMAllSubchan = "wmanOfdmaEVMAllSubchan";
			public const string UsePreFreqEstimator = "wmanOfdmaUsePreFreqEstimator";
			public const string UseBlindSync = "wmanOfdmaUseBlindSync";
			/// <summary>
			/// The four keys from here through AntiAliasFilterEn carry no family prefix, so a
			/// search for fofdm, wman or ofdma misses them. PreambleSyncLengthRatio's key also
			/// contains the extra word Use.
			/// </summary>
			public const string EnableFastResampler = "enableFastResampler";
			public const string PreambleSyncLengthRatio = "preambleSyncLengthUseRatio";
			public const string ResamplerFilterLength = "resamplerFilterLength";
			public const string AntiAliasFilterEn = "antiAliasFilterEn";

			/// <summary>
			/// These two keys use the fofdm prefix although they are declared after the ofdma and
			/// wmanOfdma groups. Declaration order has no effect, since each constant is
			/// independent.
			/// </summary>
			public const string UseEqSmoothing = "fofdmUseEqSmoothing";
			public const string EqSmoothingAlpha = "fofdmEqSmoothingAlpha";

			
			public const string CompensateIqMismatch = "ofdmaCompensateIqMismatch";
			public const string DecodeFch = "ofdmaDecodeFch";
			public const string DecodeDlMap = "ofdmaDecodeDlMap";
			public const string DecodeUlMap = "ofdmaDecodeUlMap";
			public const string UseFch = "ofdmaUseFch";
			public const string UseDlMap = "ofdmaUseDlMap";
			public const string ActiveZoneIndex = "ofdmaActiveZoneIndex";
			public const string ManualDcdBurstProfiles = "ofdmaManualDcdBurstProfiles";
			public const string ManualUcdBurstProfiles = "ofdmaManualUcdBurstProfiles";


			public const string StcDataEqAllow = "ofdmaStcDataEqAllow";
			public const string ZoneAntennaIndex = "ofdmaZoneAntennaIndex";
			public const string UseZoneAntennaIndex = "ofdmaUseZoneAntennaIndex";
			public const string MimoShowAllPaths = "ofdmaMimoShowAllPaths";

			public const string InputChannels = "ofdmaInputChannels";
			public const string InputChanIndex = "ofdmaInputChanIndex";
			public const string StcStreamIndex = "ofdmaStcStreamIndex";
			public const string UseMatrixDemod = "ofdmaUseMatrixDemod";

			public const string ZoneDedicatedPilots = "ofdmaZoneDedicatedPilots";
			public const string ZoneStcType = "ofdmaZoneStcType";
			public const string ZoneStcMatrix = "ofdmaZoneStcMatrix";
			public const string BurstStcModeV = "ofdmaBurstStcModeV";

			public const string BurstPilotPatternV = "ofdmaBurstPilotPatternV";
			public const string DLSyncMode = "ofdmaDLSyncMode";
			/// <summary>
			/// VariableSampledV has no prefix, like the resampler keys above.
			/// </summary>
			public const string VariableSampledV = "variableSampledV";


			// FOFDM Outputs
			public const string BitsPerSym = "fofdmBitsPerSym";
			public const string CPE = "fofdmCPE";
			/// <summary>
			/// The identifier adds Fofdm to keep it apart from DataEVM further down, whose key is
			/// ofdmaDataEVM. The two constants name different keys despite their similar
			/// identifiers.
			/// </summary>
			public const string DataEVMFofdm = "fofdmDataEVM";
			public const string DataModFmtOut = "fofdmDataModFmtOut";
			public const string EVM = "fofdmEVM";
			public const string EVMPk = "fofdmEVMPk";
			public const string EVMPkIdx = "fofdmEVMPkIdx";
			public const string EVMPkSubcarIdx = "fofdmEVMPkSubcarIdx";
			public const string FreqErr = "fofdmFreqErr";
			public const string GuardIntOut = "fofdmGuardIntOut";
			public const string IQGainImb = "fofdmIQGainImb";
			public const string IQOffset = "fofdmIQOffset";
			public const string IQQuadErr = "fofdmIQQuadErr";
			public const string IQTimingSkew = "fofdmIQTimingSkew";
			public const string NormFactor = "fofdmNormFactor";
			public const string PilotEVM = "fofdmPilotEVM";
			public const string PmblChanEst = "fofdmPmblChanEst";
			public const string PmblSyms = "fofdmPmblSyms";
			public const string PmblSync = "fofdmPmblSync";
			public const string PreDemodPts = "fofdmPreDemodPts";
			public const string PreDemodStart = "fofdmPreDemodStart";
			public const string SymClkErr = "fofdmSymClkErr";
			public const string SyncCorr = "fofdmSyncCorr";

			// FOFDM Traces
			public const string CPEV = "fofdmCPEV";
			/// <summary>
			/// DataModFmtVec here and DataModFmtOut above have texts that differ from the
			/// DataModFmt setting's key by suffix, so they are separate keys from that setting.
			/// </summary>
			public const string DataModFmtVec = "fofdmDataModFmtVec";
			public const string EqChanFreqV = "fofdmEqChanFreqV";
			public const string EqImpV = "fofdmEqImpV";
			public const string ErrVectV = "fofdmErrVectV";
			public const string MeasV = "fofdmMeasV";
			public const string MeasNonEqV = "fofdmMeasNonEqV";
			public const string PmblFreqErrV = "fofdmPmblFreqErrV";
			public const string RefV = "fofdmRefV";
			public const string StatePosV = "fofdmStatePosV";
			public const string SymBV = "fofdmSymBV";

			// FCommon Output
			public const string EqChanFreqDiffV = "wmanEqChanFreqDiffV";

			/// <summary>
			/// This key's text begins with upper-case OFDMA, unlike the lower-case ofdma keys
			/// elsewhere. If lookups compare case, the two spellings are different keys.
			/// </summary>
			public const string UnusedDataLocsV = "OFDMAunusedDataLocsV";


			//OFDMA Outputs
			public const string DataEvmPerBurstV = "ofdmaDataEvmPerBurstV";
			/// <summary>
			/// These ofdma-prefixed EVM keys never share text with the fofdm EVM outputs above, so
			/// the two families stay distinct even where identifiers look alike.
			/// </summary>
			public const string DataEVM = "ofdmaDataEVM";
			public const string DataEVMPk = "ofdmaDataEVMPk";
			public const string DataEVMPkIdx = "ofdmaDataEVMPkIdx";
			public const string DataEVMPkSubcarIdx = "ofdmaDataEVMPkSubcarIdx";
			public const string MeasSubchPerBurstV = "ofdmaMeasSubchPerBurstV";
			public const string UnmodEVM = "ofdmaUnmodEVM";

			/// <summary>
			/// This output key uses the wmanOfdmaDataBurst prefix of the burst settings above. By
			/// its text it belongs to that family, even though it is declared among the outputs.
			/// </summary>
			public const string DataBurstPowerInDBV = "wmanOfdmaDataBurstPowerInDBV";

			public const string PmblCINR_R1 = "ofdmaPmblCINR_R1";
			public const string PmblCINR_R3 = "ofdmaPmblCINR_R3";
			public const string PmblEVM = "ofdmaPmblEVM";
			public const string PmblBoosting = "ofdmaPmblBoosting";
			public const string PmblNumErrs = "ofdmaPmblNumErrs";

			public const string TruncSearchPoints = "wmanOfdmaTruncSearchPoints";
			public const string PulseSearchFailed = "wmanOfdmaPulseSearchFailed";
			public const string NumDataBursts = "wmanOfdmaNumDataBursts";
			public const string IqEstimationPoints = "wmanOfdmaIqEstimationPoints";
			public const string PrbsMismatch = "wmanOfdmaPrbsMismatch";
			public const string PrbsSeed = "ofdmaPrbsSeed";
			public const string PrbsSeedDetected = "ofdmaPrbsSeedDetected";
			public const string NonUniquePrbsSeed = "ofdmaNonUniquePrbsSeed";
			public const string Rssi = "ofdmaRssi";


			public const string DlMapString = "ofdmaDlMapString";
			public const string UlMapString = "ofdmaUlMapString";
			public const string AutoBurstNames = "ofdmaAutoBurstNames";
			public const string UsedAutoConfigZoneDef = "ofdmaUsedAutoConfigZoneDef";
			
			/// <summary>
			/// AnalyzedZoneIndex and the Used keys below are separate from the setting keys they
			/// resemble (for example ofdmaUsedMeasInt versus fofdmMeasInt), so a setting and its
			/// reported counterpart never share a key.
			/// </summary>
			public const string AnalyzedZoneIndex = "ofdmaAnalyzedZoneIndex";
			public const string UsedPermBase = "ofdmaUsedPermBase";
			/// <summary>
			/// This key's text starts with ofma, not ofdma like its neighbours, so a search by the
			/// ofdma prefix misses it.
			/// </summary>
			public const string UsedPrbsId = "ofmaUsedPrbsId";
			public const string UsedPermType = "ofdmaUsedPermType";
			public const string UsedAutoPermBase = "ofdmaUsedAutoPermBase";
			public const string UsedZoneOffset = "ofdmaUsedZoneOffset";
			public const string UsedZoneLength = "ofdmaUsedZoneLength";									
			public const string UsedMeasInt = "ofdmaUsedMeasInt";									
			public const string UsedMeasOffset = "ofdmaUsedMeasOffset";									

			public const string FchSubchGroupBitmap          = "ofdmaFchSubchGroupBitmap";         
            public const string FchDlMapRepType              = "ofdmaFchDlMapRepType";             
            public const string FchDlMapCodingType           = "ofdmaFchDlMapCodingType";          
            public const string FchDlMapLengthInSlots        = "ofdmaFchDlMapLengthInSlots";       
            public const string FchBitsV                     = "ofdmaFchBitsV"; 
            public const string FchIsValid                   = "ofdmaFchIsValid";
             
            /// <summary>
            /// The DecDlMap and DecUlMap groups below mirror each other key for key down to the
            /// burst CID lists. The UL group adds zone slot length, region count and subchannel
            /// rotation keys, plus a later set of region keys. UL bursts use Uiuc where DL bursts
            /// use Diuc, so swapping Dl for Ul in a name does not always give the other group's
            /// key.
            /// </summary>
            public const string DecDlMapIsValid              = "ofdmaDecDlMapIsValid";
            public const string DecDlMapIes                  = "ofdmaDecDlMapIes";
            public const string DecDlMapHasAppendedUlMap     = "ofdmaDecDlMapHasAppendedUlMap";
            public const string DecDlMapIsCompressed         = "ofdmaDecDlMapIsCompressed";
            public const string DecDlMapCrcIsValid           = "ofdmaDecDlMapCrcIsValid";
            public const string DecDlMapCrc                  = "ofdmaDecDlMapCrc";
            public const string DecDlMapComputedCrc          = "ofdmaDecDlMapComputedCrc";
            
            public const string DecDlMapPduBitsV             = "ofdmaDecDlMapPduBitsV";
            public const string DecDlMapFrameNumber          = "ofdmaDecDlMapFrameNumber";
            public const string DecDlMapFrameDuration        = "ofdmaDecDlMapFrameDuration";
            public const string DecDlMapFrameDurationCode    = "ofdmaDecDlMapFrameDurationCode";
            public const string DecDlMapDcdCount             = "ofdmaDecDlMapDcdCount";
            public const string DecDlMapBSID_M               = "ofdmaDecDlMapBSID_M";
            public const string DecDlMapBSID_L               = "ofdmaDecDlMapBSID_L";
            public const string DecDlMapDlSubframeNumSyms    = "ofdmaDecDlMapDlSubframeNumSyms";
            public const string DecDlMapNumIes               = "ofdmaDecDlMapNumIes";
            
            public const string DecDlMapNumZones             = "ofdmaDecDlMapNumZones";
            public const string DecDlMapZoneTypeV            = "ofdmaDecDlMapZoneTypeV";
            public const string DecDlMapZoneSymOffsetV       = "ofdmaDecDlMapZoneSymOffsetV";
            public const string DecDlMapZoneSymIntervalV     = "ofdmaDecDlMapZoneSymIntervalV";
            public const string DecDlMapZoneUseAllScBV       = "ofdmaDecDlMapZoneUseAllScBV";
            public const string DecDlMapZoneStcTypeV         = "ofdmaDecDlMapZoneStcTypeV";
            public const string DecDlMapZoneStcMatrixV       = "ofdmaDecDlMapZoneStcMatrixV";
            public const string DecDlMapZonePermBaseV        = "ofdmaDecDlMapZonePermBaseV";
            public const string DecDlMapZonePrbsIdV          = "ofdmaDecDlMapZonePrbsIdV";
            public const string DecDlMapZoneAmcTypeV         = "ofdmaDecDlMapZoneAmcTypeV";
            public const string DecDlMapZoneDedicatedPilotsBV= "ofdmaDecDlMapZoneDedicatedPilotsBV";

            public const string DecDlMapNumBurstIes          = "ofdmaDecDlMapNumBurstIes";
            public const string DecDlMapBurstsPerZoneV       = "ofdmaDecDlMapBurstsPerZoneV";
            public const string DecDlMapBurstDiucV           = "ofdmaDecDlMapBurstDiucV";
            public const string DecDlMapBurstRepCodingV      = "ofdmaDecDlMapBurstRepCodingV";
            public const string DecDlMapBurstSymOffsetV      = "ofdmaDecDlMapBurstSymOffsetV";
            public const string DecDlMapBurstSymIntervalV    = "ofdmaDecDlMapBurstSymIntervalV";
            public const string DecDlMapBurstSubchOffsetV    = "ofdmaDecDlMapBurstSubchOffsetV";
            public const string DecDlMapBurstSubchIntervalV  = "ofdmaDecDlMapBurstSubchIntervalV";
            public const string DecDlMapBurstBoostingV       = "ofdmaDecDlMapBurstBoostingV";
            public const string DecDlMapBurstNumCidsPerBurstV= "ofdmaDecDlMapBurstNumCidsPerBurstV";
            public const string DecDlMapBurstCidsV           = "ofdmaDecDlMapBurstCidsV";

            /// <summary>
            /// The UL group keeps some DL-style wording, such as HasAppendedUlMap and
            /// DlSubframeNumSyms. Its key text is DecUlMap followed by the same suffix as the
            /// matching DL key.
            /// </summary>
            public const string DecUlMapIsValid              = "ofdmaDecUlMapIsValid";
            public const string DecUlMapIes                  = "ofdmaDecUlMapIes";
            public const string DecUlMapHasAppendedUlMap     = "ofdmaDecUlMapHasAppendedUlMap";
            public const string DecUlMapIsCompressed         = "ofdmaDecUlMapIsCompressed";
            public const string DecUlMapCrcIsValid           = "ofdmaDecUlMapCrcIsValid";
            public const string DecUlMapCrc                  = "ofdmaDecUlMapCrc";
            public const string DecUlMapComputedCrc          = "ofdmaDecUlMapComputedCrc";
            
            public const string DecUlMapPduBitsV             = "ofdmaDecUlMapPduBitsV";
            public const string DecUlMapFrameNumber          = "ofdmaDecUlMapFrameNumber";
            public const string DecUlMapFrameDuration        = "ofdmaDecUlMapFrameDuration";
            public const string DecUlMapFrameDurationCode    = "ofdmaDecUlMapFrameDurationCode";
            public const string DecUlMapDcdCount             = "ofdmaDecUlMapDcdCount";
            public const string DecUlMapBSID_M               = "ofdmaDecUlMapBSID_M";
            public const string DecUlMapBSID_L               = "ofdmaDecUlMapBSID_L";
            public const string DecUlMapDlSubframeNumSyms    = "ofdmaDecUlMapDlSubframeNumSyms";
            public const string DecUlMapNumIes               = "ofdmaDecUlMapNumIes";
            
            public const string DecUlMapNumZones             = "ofdmaDecUlMapNumZones";
            public const string DecUlMapZoneTypeV            = "ofdmaDecUlMapZoneTypeV";
            public const string DecUlMapZoneSymOffsetV       = "ofdmaDecUlMapZoneSymOffsetV";
            public const string DecUlMapZoneSymIntervalV     = "ofdmaDecUlMapZoneSymIntervalV";
            public const string DecUlMapZoneUseAllScBV       = "ofdmaDecUlMapZoneUseAllScBV";
            public const string DecUlMapZoneStcTypeV         = "ofdmaDecUlMapZoneStcTypeV";
            public const string DecUlMapZoneStcMatrixV       = "ofdmaDecUlMapZoneStcMatrixV";
            public const string DecUlMapZonePermBaseV        = "ofdmaDecUlMapZonePermBaseV";
            public const string DecUlMapZonePrbsIdV          = "ofdmaDecUlMapZonePrbsIdV";
            public const string DecUlMapZoneAmcTypeV         = "ofdmaDecUlMapZoneAmcTypeV";
            /// <summary>
            /// Both the identifier and the key spell this Decicated, while the DL counterpart uses
            /// Dedicated. Changing Dl to Ul in the DL name therefore does not produce this key.
            /// </summary>
            public const string DecUlMapZoneDecicatedPilotsBV= "ofdmaDecUlMapZoneDecicatedPilotsBV";
            public const string DecUlMapZoneSlotLenV         = "ofdmaDecUlMapZoneSlotLenV";
            public const string DecUlMapZoneNumRegionsV      = "ofdmaDecUlMapZoneNumRegionsV";
            /// <summary>
            /// The identifier ends in SubchRotionBV but the key ends in SubchRotationBV. Use the
            /// constant rather than retyping either spelling.
            /// </summary>
            public const string DecUlMapZoneDisableSubchRotionBV = "ofdmaDecUlMapZoneDisableSubchRotationBV";

            public const string DecUlMapNumBurstIes          = "ofdmaDecUlMapNumBurstIes";
            public const string DecUlMapBurstsPerZoneV       = "ofdmaDecUlMapBurstsPerZoneV";
            public const string DecUlMapBurstUiucV           = "ofdmaDecUlMapBurstUiucV";
            public const string DecUlMapBurstRepCodingV      = "ofdmaDecUlMapBurstRepCodingV";
            public const string DecUlMapBurstSymOffsetV      = "ofdmaDecUlMapBurstSymOffsetV";
            public const string DecUlMapBurstSymIntervalV    = "ofdmaDecUlMapBurstSymIntervalV";
            public const string DecUlMapBurstSubchOffsetV    = "ofdmaDecUlMapBurstSubchOffsetV";
            public const string DecUlMapBurstSubchIntervalV  = "ofdmaDecUlMapBurstSubchIntervalV";
            public const string DecUlMapBurstBoostingV       = "ofdmaDecUlMapBurstBoostingV";
            public const string DecUlMapBurstNumCidsPerBurstV= "ofdmaDecUlMapBurstNumCidsPerBurstV";
            public const string DecUlMapBurstCidsV           = "ofdmaDecUlMapBurstCidsV";
            
            public const string PwrBurstDataPerScNormV       = "ofdmaPwrBurstDataPerScNormV";
            public const string PwrBurstPilotPerScV          = "ofdmaPwrBurstPilotPerScV";
            public const string PwrBurstDataPerScV           = "ofdmaPwrBurstDataPerScV";
            public const string PwrBurstPilotV               = "ofdmaPwrBurstPilotV";
            public const string PwrBurstDataV                = "ofdmaPwrBurstDataV";

            /// <summary>
            /// UsedAntenna and UsedAntennas differ only by a trailing s and are two separate keys.
            /// </summary>
            public const string UsedAntenna                  = "ofdmaUsedAntenna";
            public const string UsedAntennas                 = "ofdmaUsedAntennas";

            public const string UsedBurstStcModeV            = "ofdmaUsedBurstStcModeV";
            public const string UsedBurstStcPatternV         = "ofdmaUsedBurstStcPatternV";

            /// <summary>
            /// These region keys belong with the DecUlMap group above but are declared after the
            /// power and antenna keys. Order has no effect, since each constant is independent.
            /// </summary>
            public const string DecUlMapRegionUiucV            = "ofdmaDecUlMapRegionUiucV";
            public const string DecUlMapRegionSymOffsetV       = "ofdmaDecUlMapRegionSymOffsetV";
            public const string DecUlMapRegionSymIntervalV     = "ofdmaDecUlMapRegionSymIntervalV";
            public const string DecUlMapRegionSubchOffsetV     = "ofdmaDecUlMapRegionSubchOffsetV";
            public const string DecUlMapRegionSubchIntervalV   = "ofdmaDecUlMapRegionSubchIntervalV";
            public const string DecUlMapRegionNumBurstsV       = "ofdmaDecUlMapRegionNumBurstsV";
            public const string DecUlMapRegionFirstBurstIndexV = "ofdmaDecUlMapRegionFirstBurstIndexV";

			#region Internal Function Name Strings

			/// <summary>
			/// From here on the values are plain words or phrases, several containing spaces,
			/// rather than prefixed names, and none equals a prefixed key above. Data and
			/// OfdmaDefinition map to the single words Data and Definition.
			/// </summary>
			public const string Data = "Data";
			public const string OfdmaDefinition = "Definition";
			/// <summary>
			/// The key ends in Bw, not BW as in the identifier, and matching depends on the exact
			/// text.
			/// </summary>
			public const string EnforceStdBW = "EnforceStdBw";
			public const string UsePreambleIndex = "UsePreambleIndex";
			/// <summary>
			/// The WMANOFDMA entries carry spaces and mixed case in their text, so they must be
			/// passed through the constant rather than rebuilt from the identifier.
			/// </summary>
			public const string FrameLen = "WMANOFDMA Frame Length";
			public const string FrameOffset = "WMANOFDMA Frame Offset";
			public const string PreambleIdxOverride = "WMANOFDMA Preamble Index Override";
			public const string PreDemodIncludesExtra = "WMANOFDMA Pre-Demod Includes extra";
			public const string PreDemodRegion = "WMANOFDMA Pre-Demod Region";
			public const string Preset = "WMANOFDMA Preset";
			public const string SubchResBurstIdx = "WMANOFDMA Subch Res Burst Index";
			public const string UseDefAdv = "WMANOFDMA Use Def Adv";
			public const string UseMeasRegion = "WMANOFDMA Use Measurement Region";

			/// <summary>
			/// Normalized has the same text as WiMaxSetupFOFDMA.NameStrings.Normalized, so both
			/// constants refer to one key.
			/// </summary>
			public const string Normalized = "Normalized";
			public const string DownlinkRatio = "DownlinkRatio";
			public const string ZoneNumSubchannels = "Zone Number of Subchannels";

			/// <summary>
			/// The whole phrase, including the class names in parentheses, is the key text.
			/// </summary>
			public const string DLZone = "Downlink Zone Info (WiMaxDownlinkZone class)";
			public const string ULZone = "Uplink Zone Info (WiMaxUplinkZone class)";
			public const string Map = "Zone Map Info";
			public const string ZoneCollided = "Zone Collided";

			/// <summary>
			/// From here to the end, each key that is not an alias is exactly its identifier's
			/// text, so the key can be read straight off the name.
			/// </summary>
			public const string ActiveBurstExist   = "ActiveBurstExist";
			public const string ZoneNumber         = "ZoneNumber";
			public const string ActiveBurstIndex   = "ActiveBurstIndex";
			public const string IsAutoDetectionActive = "IsAutoDetectionActive";
			public const string SlotLen = "SlotLen";

			/// <summary>
			/// These are separate keys from MeasInterval and MeasOffset above, whose texts are
			/// fofdmMeasInt and fofdmMeasOffset.
			/// </summary>
			public const string MeasRegInterval = "MeasRegInterval";
			public const string MeasRegOffset   = "MeasRegOffset";

			/// <summary>
			/// ZoneSubcarMin reuses SubcarIndx's value, so its key is wmanOfdmaSubcarIndx and
			/// either identifier addresses the same key. ZoneSubcarMax has a key of its own.
			/// </summary>
			public const string ZoneSubcarMin = NameStrings.SubcarIndx;
			public const string ZoneSubcarMax = "ZoneSubcarMax";

			/// <summary>
			/// ZoneNumSubcarriers and NumSubcarriers both take SubcarrierInterval's value, so all
			/// three are names for the key wmanOfdmaSubcarrierInterval. Changing
			/// SubcarrierInterval's text changes all three together.
			/// </summary>
			public const string ZoneNumSubcarriers = NameStrings.SubcarrierInterval;
			public const string NumSubcarriers     = NameStrings.SubcarrierInterval;

			public const string SubchList = "SubchList";
			public const string SymList = "SymList";
			public const string BurstNumberList = "BurstNumberList";
			public const string TotalSymbolOffset = "TotalSymbolOffset";
			public const string BebopWorkCorrectly = "BebopWorkCorrectly";

			#endregion
        }
        #endregion

		}//BebopOfdmaEvmHandler
} //namespace
