
/*
 * Holds the key string under which each NR5GEvmBebopHandler property stores its value in
 * _parameterData, the collection Setup passes to setParameterData. Only the string values matter
 * at run time: a constant can be renamed freely, but editing its value sends the setting under a
 * different key. Because these are const, callers in other assemblies compile the values in and
 * must be rebuilt to see a change.
 */
namespace Agilent.SA.MAC
{
    public class NR5GEvmBebopParamNames
    {
        public const string NR5GNumCarriers = "nrNumCarriers";
        public const string FftSize = "fftSize";
        /// <summary>
        /// Scalar written together with guardIntsV by the GuardIntervalPerSymbol setter, taken from
        /// the vector's first element; no property sets it on its own.
        /// </summary>
        public const string GuradInt = "guardInt";
        public const string GuardIntervalPerSymbol = "guardIntsV";
        /// <summary>
        /// Key strings keep their own capitalization, as here and in RUMapRepeatIndex,
        /// TimeGapRepeatIndex and ModulationScheme, and are used exactly as written.
        /// </summary>
        public const string GuardIntRepeatIndex = "GuardIntRepeatIndex";
        public const string GuardLowerSubcarriers = "numLeftGrdSc";
        public const string GuardUpperSubcarriers = "numRightGrdSc";
        public const string OfdmSystemSampleFrequency = "systemSampFreq";
        /// <summary>
        /// pilotValueV and pmblValueV are the only float vectors the handler sends with true as the
        /// last PutVectorIntoBebopVector argument.
        /// </summary>
        public const string PilotIqValues = "pilotValueV";
        public const string PreambleIqValues = "pmblValueV";
        /// <summary>
        /// qamModIDV, qamLevelV, resrcUnitMappingV, resrcUnitModV, timeGapsV and nomaQamModIDV are
        /// the integer vectors, all sent through the overload without a flag.
        /// </summary>
        public const string QamIdentifiers = "qamModIDV";
        public const string QamLevels = "qamLevelV";
        public const string ResourceMap = "resrcUnitMappingV";
        public const string ResourceModulation = "resrcUnitModV";
        public const string ResourceRepeatIndex = "RUMapRepeatIndex";
        public const string IsPulsedSignal = "isBurst";
        public const string TimeGaps = "timeGapsV";
        public const string TimeGapRepeatIndex = "TimeGapRepeatIndex";
        public const string NumTxAntennas = "numTxAnt";
        public const string TxWindowBeta = "windowBeta";
        public const string QamIdBoostLevels = "boostQamModIDV";
        public const string UnknownPilotBoostLevel = "boostUnknownPilots";
        public const string UserBoostLevels = "boostingPwrV";
        public const string MeasInterval = "measInt";
        public const string MeasOffset = "measOffset";
        public const string ResultLength = "resLen";
        public const string ResultLengthAuto = "autoResLenOn";
        public const string PulseSearchThreshAuto = "pulseThreshAuto";
        public const string PulseSearchOn = "pulseSearchOn";
        public const string PulseSearchThreshold = "pulseThreshIndB";
        public const string IsEqUseData = "eqUseData";
        public const string IsEqUseDcPilot = "useDcPilot";
        public const string IsEqUsePilot = "eqUsePilot";
        public const string IsEqUsePreamble = "eqUsePmbl";
        public const string EqualizerMode = "eqMode";
        /// <summary>
        /// Filled from an int property, unlike the bool equalizer flags around it.
        /// </summary>
        public const string IsInitEqModeAuto = "initEqSymNumAuto";
        public const string InitEqSymblNum = "initEqSymNum";
        public const string TrackAmplitude = "pilotTrkAmp";
        public const string TrackPhase = "pilotTrkPhase";
        public const string TrackTiming = "pilotTrkTiming";
        /// <summary>
        /// The flexOfdmMulticarrierFilt keys together describe one filter setup: the selection,
        /// arbitrary coefficients with their sample rate, Remez attenuation and ripple, pass and
        /// transition bandwidths, and windowed-sinc length mode, length and window.
        /// </summary>
        public const string MultiCarrierFilterSelection = "flexOfdmMulticarrierFiltSel";
        public const string MultiCarrierFilterArbCoefs = "flexOfdmMulticarrierFiltArbCoefs";
        public const string MultiCarrierFilterArbCoefsSampFreq = "flexOfdmMulticarrierFiltArbCoefsSampFreq";
        public const string MultiCarrierFilterRemezAtten = "flexOfdmMulticarrierFiltRemezAttenuation";
        public const string MultiCarrierFilterRemezRipple = "flexOfdmMulticarrierFiltRemezRipple";
        public const string MultiCarrierFilterPassBw = "flexOfdmMulticarrierFiltPassBW";
        public const string MultiCarrierFilterTransBw = "flexOfdmMulticarrierFiltTransitionBW";
        public const string MultiCarrierFilterWndSincLengthMode = "flexOfdmMulticarrierFiltWndSincLenMode";
        public const string MultiCarrierFilterWndSincWnd = "flexOfdmMulticarrierFiltWndSincWnd";
        public const string MultiCarrierFilterWndSincLength = "flexOfdmMulticarrierFiltWndSincLen";
        public const string ModulationScheme = "ModulationScheme";
        public const string MultiAccessScheme = "multipleAccessMode";
        public const string FilterOverlap = "filteroverlap";
        public const string FreqDomainFilterCoefs = "filtercoefficientV";
        public const string NomaQamModIdBoostLvls = "nomaBoostQamModIDV";
        public const string NomaQamModIds = "nomaQamModIDV";
        public const string ScmaCodeWordSize = "scmaCodewordSize";
        public const string ScmaCodeBook = "scmaCodebookV";
        /// <summary>
        /// The only key filled from a bool array, through PutVectorIntoBebopBitVector.
        /// </summary>
        public const string ScmaActiveLayers = "scmaActiveLayerV";
        public const string ScmaLayerNum = "scmaLayerNum";
        public const string ScmaSpreadingFactor = "scmaSpreadFactor";
        public const string CompensateSymClockError = "smpClkErrComp";
        public const string NormalizeEvmByRef = "flexOfdmNormEVMByRef";
        public const string IsExtendedFreqLockRange = "extFreqLock";
        public const string ExtendedFreqLockRangeWidth = "maxFreqLock";
        public const string MirrorFreqSpectrum = "mirrorFreq";
        public const string SymTimeAdjust = "symTimeAdj";
        public const string IsTimeRefSyncOn = "timeRefSyncOn";
        public const string DisplayDataSubCarr = "flexOfdmDisplayData";
        public const string DisplayNullSubCarr = "flexOfdmDisplayZero";
        public const string DisplayPilotSubCarr = "flexOfdmDisplayPilot";
        public const string DisplayPreambleSubCarr = "flexOfdmDisplayPmbl";
        public const string DisplaySubCarrColorByUserId = "flexOfdmDisplayColorByUser";
        public const string SyncRegionSelection = "flexOfdmSyncRegionSelection";
        public const string SyncReferenceInterval = "flexOfdmReferenceRangeSym";
        public const string SyncReferenceOffset = "flexOfdmReferenceOffsetSym";
        public const string SyncSearchInterval = "flexOfdmSearchRangeSym";
        public const string SyncSearchOffset = "flexOfdmSearchOffsetSym";
        /// <summary>
        /// Separate from systemSampFreq; each key has its own handler property.
        /// </summary>
        public const string SamplingFrequency = "samplingFrequency";
    }
}
