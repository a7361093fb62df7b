/*
 * Gathers the key strings used to look up entries in the shared variables collection, so code that
 * reads or writes a variable names it through one field instead of repeating a literal. Each field
 * is a static readonly string whose value is the key itself. The decode engines index their
 * IVariables with these fields: the ZigBee engine does so for the radio standard, modulation
 * format, spreading code, data rate, the two bit vectors and the packet-failure flag. The outer
 * class has no members besides the nested NameStrings class, and because it is internal these keys
 * stay inside the assembly.
 */
using System.Diagnostics.CodeAnalysis;
using Agilent.Common.MemoryManager;
using Agilent.SA.BackusDsp;
using Agilent.SA.Types;
using Agilent.SA.InstInterfaces;
using Agilent.SA.MAC;

namespace Agilent.SA.MAC
{
  /// <summary>
  /// Class for holding common strings and methods for MAC DigitalDemod.
  /// </summary>                                                
  internal class DigitalDemodCommon
  {
    /// <summary>
    /// Class for holding specific strings used as names for variables.
    /// </summary>
    public class NameStrings
    {
      /// <summary>
      /// The fields are static readonly rather than const, so each value is read at run time; they
      /// cannot be used as switch case labels or attribute arguments. The key strings follow no
      /// single casing rule, so a field's value, not its name, decides which variable a lookup
      /// reaches.
      /// </summary>
      public static readonly string IqRawDataV = "IqRawDataV";
      public static readonly string Data = "Data";
      /// <summary>
      /// Keys are matched only by their string value. A new field must not reuse a value already
      /// held by another field, or both fields would reach the same variable.
      /// </summary>
      public static readonly string DataLength = "DataLength";
      public static readonly string AcquisitionPoints = "AcquisitionPoints";
      public static readonly string CaptureSuccess = "CaptureSuccess";
      /// <summary>
      /// The Actual_ keys are separate entries from the unprefixed keys further down.
      /// Actual_SamplingFrequency and samplingFrequency, for example, name two different variables.
      /// </summary>
      public static readonly string Actual_IFBW = "Actual_IFBW";
      public static readonly string Actual_AcquisitionPoints = "Actual_AcquisitionPoints";
      public static readonly string Actual_SamplingFrequency = "Actual_SamplingFrequency";
      public static readonly string Actual_SampleInterval = "Actual_SampleInterval";
      public static readonly string Actual_AcquisitionTime = "Actual_AcquisitionTime";
      /// <summary>
      /// Held as a plain string like every other key here; nothing in this class ties it to the
      /// profile string that DecodeEngineFactory switches on.
      /// </summary>
      public static readonly string DecodingProfile = "DecodingProfile";
      public static readonly string DecodingState = "DecodingState";
      // for zigbee standards
      public static readonly string RadioStandard = "RadioStandard";
      /// <summary>
      /// ZigBeeDecodeEngine.Init reads this value as a string only when the standard is ZigBee and
      /// the format is OQPSK. Only "Bits32" and "Bits16" are accepted; any other value makes Init
      /// return false.
      /// </summary>
      public static readonly string SpreadCode = "SpreadCode";
      /// <summary>
      /// Read by the ZigBee engine only for ZWave. In Init, "R1" selects a two-chip spreading code
      /// and "R2" or "R3" use none. In Execute, only "R3" switches the frame check to crc16 with a
      /// non-zero initial remainder.
      /// </summary>
      public static readonly string DataRate = "DataRate";
      /// <summary>
      /// The key starts with a lower-case letter, unlike DecodeBitsBV just below. The ZigBee engine
      /// casts its value to ArraySegmentEx&lt;float&gt; and searches it for the frame. For ZWave,
      /// Init returns false when the value is null and sizes the sync search from its Length.
      /// </summary>
      public static readonly string BurstDemodBitsBV = "burstDemodBitsBV";
      /// <summary>
      /// Also cast to ArraySegmentEx&lt;float&gt;. The ZigBee engine passes it to chip2Bit and then
      /// reads its leading entries as the packet length field, so its index 0 must be the first bit
      /// after the sync pattern.
      /// </summary>
      public static readonly string DecodeBitsBV = "DecodeBitsBV";
      /// <summary>
      /// Holds a bool. The ZigBee engine sets it to true at the start of Execute and only changes
      /// it after a frame check, so any earlier return leaves the packet reported as failed.
      /// </summary>
      public static readonly string IsDecodePacketFailed = "IsDecodePacketFailed";

      /// <summary>
      /// Most keys from here on begin with a lower-case letter, so the field name and the key
      /// differ in their first character. Lookups go through the field, which keeps that difference
      /// out of calling code.
      /// </summary>
      public static readonly string VariableSampledV = "variableSampledV";
      public static readonly string Alpha = "alpha";
      public static readonly string AntiAliasingFilteringFlag = "antiAliasingFilteringFlag";
      public static readonly string AutoCarrierFreq = "autoCarrierFreq";
      public static readonly string AutoCarrierPhase = "autoCarrierPhase";
      public static readonly string AutoSync = "autoSync";
      public static readonly string AvgNumber = "avgNumber";
      public static readonly string AvgOn = "avgOn";
      public static readonly string BurstSearchThreshold = "burstSearchThreshold";
      public static readonly string CarrierMode = "carrierMode";
      public static readonly string CodeWordLength = "codeWordLength";
      public static readonly string CompensateDroop = "compensateDroop";
      public static readonly string CompensateIQOffset = "compensateIQOffset";
      /// <summary>
      /// Not the same key as DemodBitsBV or burstDemodBitsBV further down; each of the three names
      /// its own variable.
      /// </summary>
      public static readonly string DemodBitsComputeFlag = "demodBitsComputeFlag";
      public static readonly string DerivedSpecFlag = "derivedSpecFlag";
      public static readonly string DerotateIqConstellation = "derotateIqConstellation";
      public static readonly string DoSpectrumCalculation = "doSpectrumCalculation";
      public static readonly string EqualizerAdaptationConstant = "equalizerAdaptationConstant";
      public static readonly string EqualizerHold = "equalizerHold";
      public static readonly string EqualizerLengthInSymbol = "equalizerLengthInSymbol";
      public static readonly string EqualizerOn = "equalizerOn";
      public static readonly string EqualizerOutputOn = "equalizerOutputOn";
      public static readonly string EqualizerReset = "equalizerReset";
      public static readonly string ErrorVectorSpectrumWindow = "errorVectorSpectrumWindow";
      public static readonly string EvmRefPowerAsRMS = "evmRefPowerAsRMS";
      /// <summary>
      /// The ZigBee engine reads this value only when the standard is ZigBee. "OQPSK" gives four
      /// bits per chip and a choice of the 16- or 32-chip code, "BPSK" gives one bit per chip and
      /// the 15-chip code, and any other value fails Init.
      /// </summary>
      public static readonly string FlexModulationFormat = "flexModulationFormat";
      public static readonly string IfFilterBandwidth = "ifFilterBandwidth";
      public static readonly string IfFilteringFlag = "ifFilteringFlag";
      /// <summary>
      /// Unlike its neighbours, this key keeps upper-case letters at the start. It cannot be
      /// produced from the field name by lower-casing the first letter.
      /// </summary>
      public static readonly string IQConstellationComputeFlag = "IQConstellationComputeFlag";
      public static readonly string LeastSignificantBitFirst = "leastSignificantBitFirst";
      public static readonly string MAryModemPhaseOffset = "mAryModemPhaseOffset";
      public static readonly string MaxBurstLengthSymbols = "maxBurstLengthSymbols";
      public static readonly string MeasFilterType = "measFilterType";
      public static readonly string MeasFilterLengthInSymbols = "measFilterLengthInSymbols";
      public static readonly string MinBurstLengthSymbols = "minBurstLengthSymbols";
      public static readonly string PreFrequencyEstimationFlag = "preFrequencyEstimationFlag";
      public static readonly string PreFrequencyEstimationMaxFreq = "preFrequencyEstimationMaxFreq";
      public static readonly string PreTriggerPoints = "preTriggerPoints";
      public static readonly string RefFilterType = "refFilterType";
      public static readonly string ResultLengthInSymbol = "resultLengthInSymbol";
      public static readonly string SamplesPerSymbol = "samplesPerSymbol";
      /// <summary>
      /// Distinct from Actual_SamplingFrequency above and EDGE2samplingFrequency below; the three
      /// are separate entries.
      /// </summary>
      public static readonly string SamplingFrequency = "samplingFrequency";
      public static readonly string SpectrumEstimationFlag = "spectrumEstimationFlag";
      public static readonly string SpectralInversionFlag = "spectralInversionFlag";
      public static readonly string StateCodeWordBitV = "stateCodeWordBitV";
      /// <summary>
      /// This key starts with a capital letter even though it sits among lower-case keys.
      /// </summary>
      public static readonly string StandardSetup = "StandardSetup";
      public static readonly string SymbolRate = "symbolRate";
      public static readonly string SyncMode = "syncMode";
      public static readonly string SyncSearchSymbolOffset = "syncSearchSymbolOffset";
      public static readonly string SyncTimingAdjust = "syncTimingAdjust";
      public static readonly string SyncWordBitV = "syncWordBitV";
      public static readonly string TimeSlotNo = "timeSlotNo";
      public static readonly string UdMeasFilterV = "udMeasFilterV";
      public static readonly string UdRefFilterV = "udRefFilterV";
      public static readonly string UseClientCodeWords = "useClientCodeWords";
      public static readonly string NullTSPacketFlag = "nullTSPacketFlag";
      public static readonly string LowSNREnhancementOn = "lowSNREnhancementOn";
      public static readonly string EnableDataSplitForSync = "enableDataSplitForSync";
      public static readonly string DataBlockSizeInSymbol = "dataBlockSizeInSymbol";
      /// <summary>
      /// The field and the key differ in more than the first letter: the key writes EVM in
      /// capitals, so a text search for the field name will not find the key.
      /// </summary>
      public static readonly string SkipEvmCalculation = "skipEVMCalculation";

      // Bebop Specific
      public static readonly string ClockErrorEstimationFlag = "clockErrorEstimationFlag";
      /// <summary>
      /// The group comments only order the fields in source. All keys share one flat set of names,
      /// so a key added to any group must still differ from every other value in the class.
      /// </summary>
      public static readonly string ClockErrorCompensationFlag = "clockErrorCompensationFlag";
      public static readonly string BebopLogOverwrite = "bebopLogOverwrite";
      public static readonly string BebopLogOn = "bebopLogOn";
      public static readonly string BebopLogTriggerVariable = "bebopLogTriggerVariable";
      /// <summary>
      /// Kept as a separate key from bebopLogTriggerVariable; the two are looked up independently.
      /// </summary>
      public static readonly string BebopLogTriggerThreshold = "bebopLogTriggerThreshold";

      // OFDM
      public static readonly string MinSettlingLengthInSample = "minSettlingLengthInSample";
      // APSK
      public static readonly string CustomAPSKinitialPhasePerRingV = "customAPSKinitialPhasePerRingV";
      // GSM
      public static readonly string BurstAlignGSMHalfBitOffsetFlag = "burstAlignGSMHalfBitOffsetFlag";
      // C2k
      public static readonly string EqualizerCalcChannelResponse = "equalizerCalcChannelResponse";
      /// <summary>
      /// The key matches the field name apart from its first letter, as with the other C2k keys
      /// around it.
      /// </summary>
      public static readonly string QamTimingEstimationFilterOnFlag = "qamTimingEstimationFilterOnFlag";
      public static readonly string OutputFMVectors = "outputFMVectors";
      public static readonly string ComputeFreqEstCompFlag = "computeFreqEstCompFlag";
      public static readonly string GatedAnalysisFlag = "gatedAnalysisFlag";
      public static readonly string MultiCarrierTolerantFilterOnFlag = "multiCarrierTolerantFilterOnFlag";
      /// <summary>
      /// Here the field name and the key are identical, underscores and capitals included, as with
      /// CPM_H_Indices and Res_CPM_H_Indices further down.
      /// </summary>
      public static readonly string CPM_autoDetect_H_Indices = "CPM_autoDetect_H_Indices";
      /// <summary>
      /// This key starts with an upper-case letter and a digit inside the name, so it does not
      /// follow the lower-case pattern of the keys around it.
      /// </summary>
      public static readonly string T0OnlyComputeFlag = "T0OnlyComputeFlag";

      // APSK
      public static readonly string CustomAPSKnumRings = "customAPSKnumRings";
      /// <summary>
      /// This is a second APSK group; customAPSKinitialPhasePerRingV sits with the first one above,
      /// so the APSK keys are not contiguous in the class.
      /// </summary>
      public static readonly string CustomAPSKRelRingMagnitudesV = "customAPSKRelRingMagnitudesV";
      public static readonly string CustomAPSKnumStatesPerRingV = "customAPSKnumStatesPerRingV";
      public static readonly string UserConstConstellationV = "userConstConstellationV";
      // GSM
      public static readonly string TimeSlotType = "timeSlotType";
      public static readonly string TimeSlotOnFlag = "timeSlotOnFlag";
      public static readonly string TscSyncMode = "tscSyncMode";
      public static readonly string UseEDGE2Mode = "useEDGE2Mode";
      /// <summary>
      /// The EDGE2 prefix makes this a separate key from samplingFrequency; the same holds for
      /// EDGE2symbolRate and symbolRate.
      /// </summary>
      public static readonly string EDGE2samplingFrequency = "EDGE2samplingFrequency";
      public static readonly string EDGE2symbolRate = "EDGE2symbolRate";
      public static readonly string CalculateAllGsmT0Flag = "calculateAllGsmT0Flag";
      public static readonly string FlexibleInputLengthFlag = "flexibleInputLengthFlag";
      /// <summary>
      /// The key matches the field name apart from its first letter, with the dB unit kept in mixed
      /// case.
      /// </summary>
      public static readonly string BurstThresholdInDB = "burstThresholdInDB";
      
      // Cdma2k
      public static readonly string SlotSyncMode = "slotSyncMode";
      public static readonly string ManualSlotIndex = "manualSlotIndex";
      public static readonly string ManualTscIndex = "manualTscIndex";
      public static readonly string EnableEvoFeatures = "enableEvoFeatures";
      public static readonly string UseClientFMFreqDevFlag = "useClientFMFreqDevFlag";
      /// <summary>
      /// The key matches the field name apart from its first letter, as with the other Cdma2k keys
      /// in this group.
      /// </summary>
      public static readonly string EstimateC2kTimeOffset = "estimateC2kTimeOffset";
      
      // Market = User
      public static readonly string UserConstPhaseWindow = "userConstPhaseWindow";
      public static readonly string UserConstPersistence = "userConstPersistence";
      public static readonly string IqVectorRatio = "iqVectorRatio";

      // ZigBee
      public static readonly string UseDefaultGrayCodeWords = "useDefaultGrayCodeWords";
      
      // C2k
      public static readonly string CPM_H_Indices = "CPM_H_Indices";
      /// <summary>
      /// The Res_ prefix makes this a separate entry from CPM_H_Indices, which sits just above it.
      /// </summary>
      public static readonly string Res_CPM_H_Indices = "Res_CPM_H_Indices";
      public static readonly string StarQAMSecondVsFirstRatio = "starQAMSecondVsFirstRatio";
      public static readonly string StarQAMThirdVsFirstRatio = "starQAMThirdVsFirstRatio";
      public static readonly string StarQAMFourthVsFirstRatio = "starQAMFourthVsFirstRatio";
      /// <summary>
      /// The key begins with a lower-case b that the field name carries as a capital.
      /// </summary>
      public static readonly string BDifferential = "bDifferential";
      public static readonly string ClientFMFreqDev = "clientFMFreqDev";
      
      // VMObsys
      public static readonly string RefModulationDepth = "refModulationDepth";
      /// <summary>
      /// This key is all capitals at the start and does not follow the lower-case pattern of
      /// refModulationDepth above it.
      /// </summary>
      public static readonly string ASKEncoding = "ASKEncoding";

      // Autoprobe Tone FR1
      public static readonly string IsMotoTalk = "isMotoTalk";
      public static readonly string CoupleSPStoGainImbQuadSkew = "coupleSPStoGainImbQuadSkew";
      /// <summary>
      /// The key begins with the digit 1, which a C# identifier cannot, so the field spells it
      /// Onep. Searching for the key text and for the field name gives different results, as with
      /// the four related keys below.
      /// </summary>
      public static readonly string OnepNAPhaseCoefV = "1pNAPhaseCoefV";
      public static readonly string OnepNAphaseDiffV = "1pNAphaseDiffV";
      public static readonly string OnepNAMagCoefV = "1pNAMagCoefV";
      public static readonly string OnepNAMeasMagV = "1pNAMeasMagV";
      public static readonly string OnepNARefMagV = "1pNARefMagV";

      // Variables
      public static readonly string ActualResultLengthInSymbol = "actualResultLengthInSymbol";
      /// <summary>
      /// From here on, most fields keep the lower-case first-letter key pattern. The exceptions are
      /// GSMT0, GSMT0V, TPSBitsV, TSC, TscID and TscType, whose keys start with capitals.
      /// </summary>
      public static readonly string BurstEndIndex = "burstEndIndex";
      public static readonly string BurstFound = "burstFound";
      public static readonly string BurstStartIndex = "burstStartIndex";
      public static readonly string ChannelFrequencyResponseV = "channelFrequencyResponseV";
      public static readonly string ChannelResponseV = "channelResponseV";
      public static readonly string DemodBitsBV = "demodBitsBV";
      public static readonly string DemodStateCoverage = "demodStateCoverage";
      public static readonly string DemodulatedBitV = "demodulatedBitV";
      public static readonly string EnableBurstDemodBits = "enableBurstDemodBits";
      public static readonly string EqualizerRmsError = "equalizerRmsError";
      public static readonly string EqualizerRmsErrorV = "equalizerRmsErrorV";
      public static readonly string EqualizerV = "equalizerV";
      public static readonly string EstimatedPower50OhmInDBm = "estimatedPower50OhmInDBm";
      /// <summary>
      /// The three ForTest keys differ from estimatedPower50OhmInDBm and from one another only by
      /// their suffix, and each is a separate entry.
      /// </summary>
      public static readonly string EstimatedPower50OhmInDBmForTest0 = "estimatedPower50OhmInDBmForTest0";
      public static readonly string EstimatedPower50OhmInDBmForTest1 = "estimatedPower50OhmInDBmForTest1";
      public static readonly string EstimatedPower50OhmInDBmForTest2 = "estimatedPower50OhmInDBmForTest2";
      public static readonly string EstimatedRmsAmp = "estimatedRmsAmp";
      public static readonly string EstimatedRmsAmpV = "estimatedRmsAmpV";
      public static readonly string EvmCalcStartIndex = "evmCalcStartIndex";
      public static readonly string EvmCalcEndIndex = "evmCalcEndIndex";
      public static readonly string EvmSlotIndex = "evmSlotIndex";
      /// <summary>
      /// GSMT0 and GSMT0V are two separate keys; the trailing V is part of the key text.
      /// </summary>
      public static readonly string GSMT0 = "GSMT0";
      public static readonly string GSMT0V = "GSMT0V";
      public static readonly string InstSpectrumENBW = "instSpectrumENBW";
      public static readonly string InstSpectrumRBW = "instSpectrumRBW";
      public static readonly string InstSpectrumV = "instSpectrumV";
      public static readonly string InsufficientInputData = "insufficientInputData";
      public static readonly string IqGainImbalanceInDb = "iqGainImbalanceInDb";
      public static readonly string IqQuadratureSkewInDegs = "iqQuadratureSkewInDegs";
      public static readonly string MagnitudeNoiseSpectrumV = "magnitudeNoiseSpectrumV";
      public static readonly string MeasuredSpectrumV = "measuredSpectrumV";
      public static readonly string NormalizedMeasuredSpectrumV = "normalizedMeasuredSpectrumV";
      public static readonly string MidambleLength = "midambleLength";
      public static readonly string MidambleOffset = "midambleOffset";
      public static readonly string ModemAmplitudeScaling = "modemAmplitudeScaling";
      public static readonly string ModulationDepth = "modulationDepth";
      public static readonly string ModulationSymbolMapV = "modulationSymbolMapV";
      public static readonly string NinetyFifthPercentileEVM = "ninetyFifthPercentileEVM";
      public static readonly string Out1xVectorLength = "out1xVectorLength";
      public static readonly string PhaseNoiseSpectrumV = "phaseNoiseSpectrumV";
      public static readonly string PreFrequencyEstimation = "preFrequencyEstimation";
      public static readonly string ReferenceSpectrumV = "referenceSpectrumV";
      public static readonly string NormalizedReferenceSpectrumV = "normalizedReferenceSpectrumV";
      public static readonly string ResultCodeWordLengthOfNonTscSync = "resultCodeWordLengthOfNonTscSync";
      public static readonly string ResultLenSampleOffset = "resultLenSampleOffset";
      public static readonly string SettlingLengthInSymbol = "settlingLengthInSymbol";
      public static readonly string SymbolCompensatedDerotatedMeasuredV = "symbolCompensatedDerotatedMeasuredV";
      public static readonly string SymbolCompensatedMeasuredV = "symbolCompensatedMeasuredV";
      public static readonly string SymbolDecisionPointV = "symbolDecisionPointV";
      public static readonly string SymbolDroopRate = "symbolDroopRate";
      public static readonly string SymbolErrorV = "symbolErrorV";
      public static readonly string SymbolErrorVectorSpectrumRBW = "symbolErrorVectorSpectrumRBW";
      public static readonly string SymbolErrorVectorSpectrumV = "symbolErrorVectorSpectrumV";
      public static readonly string SymbolEVMPointsPerDecision = "symbolEVMPointsPerDecision";
      public static readonly string SymbolEVMV = "symbolEVMV";
      public static readonly string SymbolFrequencyOffset = "symbolFrequencyOffset";
      public static readonly string SymbolGainImbalance = "symbolGainImbalance";
      public static readonly string SymbolInphaseOffset = "symbolInphaseOffset";
      public static readonly string SymbolIQOffset = "symbolIQOffset";
      public static readonly string SymbolMagnitudeErrorV = "symbolMagnitudeErrorV";
      public static readonly string SymbolMagnitudeOffset = "symbolMagnitudeOffset";
      public static readonly string SymbolNormalizedBlueToothMeasV = "symbolNormalizedBlueToothMeasV";
      public static readonly string SymbolNormalizedBlueToothRefV = "symbolNormalizedBlueToothRefV";
      public static readonly string SymbolNormalizedMeasV = "symbolNormalizedMeasV";
      public static readonly string SymbolNormalizedRefV = "symbolNormalizedRefV";
      public static readonly string SymbolNormalizedErrorVectorSpectrumV = "symbolNormalizedErrorVectorSpectrumV";
      public static readonly string SymbolNormalizationV = "symbolNormalizationV";
      public static readonly string SymbolPeakEVM = "symbolPeakEVM";
      public static readonly string SymbolPeakEVMIndex = "symbolPeakEVMIndex";
      public static readonly string SymbolPeakMagErrorIndex = "symbolPeakMagErrorIndex";
      public static readonly string SymbolPeakMagnitudeError = "symbolPeakMagnitudeError";
      public static readonly string SymbolPeakPhaseError = "symbolPeakPhaseError";
      public static readonly string SymbolPeakPhaseErrorIndex = "symbolPeakPhaseErrorIndex";
      public static readonly string SymbolPhaseErrorV = "symbolPhaseErrorV";
      public static readonly string SymbolPhaseOffset = "symbolPhaseOffset";
      public static readonly string SymbolQuadError = "symbolQuadError";
      public static readonly string SymbolQuadratureOffset = "symbolQuadratureOffset";
      public static readonly string SymbolReferenceBitsBV = "symbolReferenceBitsBV";
      public static readonly string SymbolReferenceV = "symbolReferenceV";
      public static readonly string SymbolRho = "symbolRho";
      public static readonly string SymbolRmsEVM = "symbolRmsEVM";
      public static readonly string SymbolRmsFrequencyError = "symbolRmsFrequencyError";
      public static readonly string SymbolRmsMagnitudeError = "symbolRmsMagnitudeError";
      public static readonly string SymbolRmsPhaseError = "symbolRmsPhaseError";
      /// <summary>
      /// The numeric suffix makes this a separate key from symbolRmsPhaseError on the line above.
      /// </summary>
      public static readonly string SymbolRmsPhaseError2007 = "symbolRmsPhaseError2007";
      public static readonly string SymbolSNR = "symbolSNR";
      public static readonly string SyncWordFound = "syncWordFound";
      public static readonly string TimingEstimationOffset = "timingEstimationOffset";
      public static readonly string TimeOffset = "timeOffset";
      public static readonly string TotalFrequencyEstimation = "totalFrequencyEstimation";
      public static readonly string TotalPhaseEstimation = "totalPhaseEstimation";
      public static readonly string UsedBurstOffsetInSamples = "usedBurstOffsetInSamples";
      public static readonly string UsedBurstWidthInSamples = "usedBurstWidthInSamples";
      /// <summary>
      /// The SymbolOffset keys parallel SymbolRmsEVM, SymbolPeakEVM and the related vectors above,
      /// but as keys they are all distinct entries.
      /// </summary>
      public static readonly string SymbolOffsetRmsEVM = "symbolOffsetRmsEVM";
      public static readonly string SymbolOffsetPeakEVM = "symbolOffsetPeakEVM";
      public static readonly string SymbolOffsetPeakEVMIndex = "symbolOffsetPeakEVMIndex";
      public static readonly string SymbolOffsetDecisionPointV = "symbolOffsetDecisionPointV";
      public static readonly string SymbolOffsetEVMV = "symbolOffsetEVMV";
      public static readonly string SymbolOffsetMagnitudeErrorV = "symbolOffsetMagnitudeErrorV";
      public static readonly string SymbolOffsetPhaseErrorV = "symbolOffsetPhaseErrorV";
      public static readonly string TPSBitsV = "TPSBitsV";
      /// <summary>
      /// The key values TSC, TscID and TscType are capitalised, while the related tscIdFoundV,
      /// tscIndexFoundV and tscTypeFoundV are not. Copy the exact value when adding a lookup.
      /// </summary>
      public static readonly string TSC = "TSC";
      public static readonly string TscID = "TscID";
      public static readonly string TscIdFoundV = "tscIdFoundV";
      public static readonly string TscIndexFoundV = "tscIndexFoundV";
      public static readonly string TscType = "TscType";
      public static readonly string TscTypeFoundV = "tscTypeFoundV";
      /// <summary>
      /// The key matches the field name apart from its first letter, as with clkDrift and
      /// pilotLevel that follow.
      /// </summary>
      public static readonly string ClkErrorInHz = "clkErrorInHz";
      public static readonly string ClkDrift = "clkDrift";
      public static readonly string PilotLevel = "pilotLevel";
      // FSK
      public static readonly string CarrierFrequencyOffset = "carrierFrequencyOffset";
      /// <summary>
      /// The key matches the field name apart from its first letter, like the other FSK keys in
      /// this group.
      /// </summary>
      public static readonly string FrequencyDeviation = "frequencyDeviation";
      public static readonly string FskAveragedEnvelope = "fskAveragedEnvelope";
      public static readonly string FskZeroCrossErrorRms = "fskZeroCrossErrorRms";
      public static readonly string FskZeroCrossErrorPeak = "fskZeroCrossErrorPeak";
      public static readonly string FskDevOffsetRms = "fskDevOffsetRms";
      public static readonly string FskDevOffsetPeak = "fskDevOffsetPeak";

      // ZigBee Variables
      public static readonly string EstimatedCarrierAmplitude = "EstimatedCarrierAmplitude";
    }
  }
}
