/*
 * Drives an external demodulation engine, reached through BebopInterface, over a buffer of complex
 * samples, and computes modulation error ratio (MER) from what the engine returns. Settings and
 * results live in m_Variables under NameStrings keys. Apply copies chosen settings into
 * m_parameterData under the engine's BebopNameStrings keys, SetInputData hands over the samples,
 * and ExecuteTask runs the engine and copies m_outputData back into m_Variables. The expected
 * order is Enabled = true, which allocates the output segments and builds the output table, then
 * Setup, then Execute; Setup marks a restart, so the next ExecuteTask calls Apply once before it
 * feeds data. In async mode Execute only signals an EngineThread that runs ExecuteTask, while sync
 * mode runs it on the caller's thread. m_lock guards the tables and the resource swap, and
 * m_aborted, set by AbortTask and cleared by Setup, stops each stage before its next engine call.
 */
using System;
using System.Diagnostics;
using System.Collections;
using Agilent.Common.MemoryManager;
using MemoryManager = Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    using Bebop;
    using Agilent.SA.InstInterfaces;
    #region DigitalCATVEvmBebopHandler Class
    // *************************************************************************
    //
    // DigitalCATVEvmBebopHandler.cs:
    //
    // *************************************************************************
    public class DigitalCATVEvmBebopHandler : BebopHandlerBase, IDisposable
    {
        /// <summary>
        /// Sentinel results published when MER is not computed. The double and int forms go into
        /// SymbolRmsMER, SymbolPeakMER and SymbolPeakMERIndex. The float form becomes the single
        /// element of _initArraySegF in PrepareResources, so a reader of SymbolMERV then sees one
        /// value of -999.
        /// </summary>
        private const double m_inactiveValue_Double = -999d;
        private const float m_inactiveValue_Float = -999f;
        private const int m_inactiveValue_Int = -999;
        /// <summary>
        /// Largest symbol count for which MER is computed, and also the capacity of the per-symbol
        /// EVM, MER, magnitude and phase error segments. Apply and ExecuteTask compare
        /// ResultLengthInSymbol with it. In decode mode a length above 50000 switches the engine to
        /// DECODE, turns EVM and spectrum estimation off and leaves MER at the sentinels.
        /// </summary>
        private const int MAX_NUM_OF_MER_CALC = 50000;
        /// <summary>
        /// Capacity in floats of the I/Q output segments. 100000 floats hold 50000 complex points,
        /// which matches the 50000 symbols that CalculateMER may read from the normalized vectors
        /// and write into m_symbolMERV.
        /// </summary>
        private const int MAX_ALLOC_POINTS = 100000;
        /// <summary>
        /// Capacity in floats of the modulation symbol map segment, which PrepareResources
        /// allocates separately from the others.
        /// </summary>
        private const int MAX_ALLOC_POINTS_SYMBOLMAPV = 2048;

        /// <summary>
        /// Set once by the constructor. When true, Execute runs ExecuteTask on the caller's thread;
        /// when false, it signals m_thread and returns at once.
        /// </summary>
        protected bool m_isSyncMode;
        /// <summary>
        /// Worker that runs ExecuteTask when its "Execute" event is signalled. It stays null in
        /// sync mode, and Dispose sets it to null.
        /// </summary>
        protected EngineThread m_thread;
        protected int m_error;
        private int m_maxAcqPoints;
        /// <summary>
        /// Result of the latest BebopInterface call. Each call overwrites it, so only the value
        /// left by getOutputData decides whether ExecuteTask copies results.
        /// </summary>
        protected bool m_noError;

        /// <summary>
        /// Keys for m_Variables, which holds the values behind this class's properties. Most
        /// entries have the same text as the BebopNameStrings entry of the same name, so a value
        /// can move between m_Variables and the engine tables under either key. Data,
        /// AcquisitionPoints, IsJ83B, IsDecoding and the MER keys have no engine counterpart and
        /// are used only on this side.
        /// </summary>
        public class NameStrings
        {
            // Input Data
            public static readonly string Data = "Data";
            public static readonly string AcquisitionPoints = "AcquisitionPoints";

            /// <summary>
            /// Input name under which SetInputData registers the sample vector with the engine.
            /// </summary>
            public static readonly string VariableSampledV = "variableSampledV";
            /// <summary>
            /// Local mode switches that are never sent to the engine. With a long result length,
            /// IsDecoding makes Apply select DECODE. Together with IsDecoding, IsJ83B makes Apply
            /// send the interleaving level and parity check matrix.
            /// </summary>
            public static readonly string IsJ83B = "isJ83B";
            public static readonly string IsDecoding = "isDecoding";
            // Parameter Data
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
            public static readonly string FlexModulationFormat = "flexModulationFormat";
            public static readonly string IfFilterBandwidth = "ifFilterBandwidth";
            public static readonly string IfFilteringFlag = "ifFilteringFlag";
            public static readonly string IQConstellationComputeFlag = "IQConstellationComputeFlag";
            public static readonly string LeastSignificantBitFirst = "leastSignificantBitFirst";
            public static readonly string MAryModemPhaseOffset = "mAryModemPhaseOffset";
            public static readonly string MaxBurstLengthSymbols = "maxBurstLengthSymbols";
            public static readonly string MeasFilterType = "measFilterType";
            public static readonly string MinBurstLengthSymbols = "minBurstLengthSymbols";
            public static readonly string PreFrequencyEstimationFlag = "preFrequencyEstimationFlag";
            public static readonly string PreTriggerPoints = "preTriggerPoints";
            public static readonly string RefFilterType = "refFilterType";
            public static readonly string ResultLengthInSymbol = "resultLengthInSymbol";
            public static readonly string SamplesPerSymbol = "samplesPerSymbol";
            public static readonly string SamplingFrequency = "samplingFrequency";
            public static readonly string SpectralInversionFlag = "spectralInversionFlag";
            public static readonly string StateCodeWordBitV = "stateCodeWordBitV";
            public static readonly string StandardSetup = "StandardSetup";
            public static readonly string SymbolRate = "symbolRate";
            public static readonly string SyncMode = "syncMode";
            public static readonly string SyncSearchSymbolOffset = "syncSearchSymbolOffset";
            public static readonly string SyncTimingAdjust = "syncTimingAdjust";
            public static readonly string SyncWordBitV = "syncWordBitV";
            public static readonly string UdMeasFilterV = "udMeasFilterV";
            public static readonly string UdRefFilterV = "udRefFilterV";
            public static readonly string UseClientCodeWords = "useClientCodeWords";
            public static readonly string NullTSPacketFlag = "nullTSPacketFlag";
            public static readonly string LowSNREnhancementOn = "lowSNREnhancementOn";
            public static readonly string InterleavingLevel = "interleavingLevel";
            public static readonly string ParityCheckMatrixV = "parityCheckMatrixV";
            public static readonly string EnableDataSplitForSync = "enableDataSplitForSync";
            public static readonly string DataBlockSizeInSymbol = "dataBlockSizeInSymbol";
            public static readonly string SkipEvmCalculation = "skipEVMCalculation";
            public static readonly string SpectrumEstimationFlag = "spectrumEstimationFlag";
            public static readonly string ClockErrorEstimationFlag = "clockErrorEstimationFlag";
            public static readonly string ClockErrorCompensationFlag = "clockErrorCompensationFlag";

            // Output Data
            public static readonly string ActualResultLengthInSymbol = "actualResultLengthInSymbol";
            public static readonly string BurstEndIndex = "burstEndIndex";
            public static readonly string BurstFound = "burstFound";
            public static readonly string BurstStartIndex = "burstStartIndex";
            public static readonly string ChannelFrequencyResponseV = "channelFrequencyResponseV";
            public static readonly string ChannelResponseV = "channelResponseV";
            public static readonly string DemodulatedBitV = "demodulatedBitV";
            public static readonly string EqualizerRmsError = "equalizerRmsError";
            public static readonly string EqualizerRmsErrorV = "equalizerRmsErrorV";
            public static readonly string EqualizerV = "equalizerV";
            public static readonly string InsufficientInputData = "insufficientInputData";
            public static readonly string IqGainImbalanceInDb = "iqGainImbalanceInDb";
            public static readonly string IqQuadratureSkewInDegs = "iqQuadratureSkewInDegs";
            public static readonly string MagnitudeNoiseSpectrumV = "magnitudeNoiseSpectrumV";
            public static readonly string MeasuredSpectrumV = "measuredSpectrumV";
            public static readonly string ModulationSymbolMapV = "modulationSymbolMapV";
            public static readonly string PhaseNoiseSpectrumV = "phaseNoiseSpectrumV";
            public static readonly string SymbolCompensatedMeasuredV = "symbolCompensatedMeasuredV";
            public static readonly string SymbolDecisionPointV = "symbolDecisionPointV";
            public static readonly string SymbolDroopRate = "symbolDroopRate";
            public static readonly string SymbolErrorV = "symbolErrorV";
            public static readonly string SymbolErrorVectorSpectrumV = "symbolErrorVectorSpectrumV";
            public static readonly string SymbolEVMPointsPerDecision = "symbolEVMPointsPerDecision";
            public static readonly string SymbolEVMV = "symbolEVMV";
            public static readonly string SymbolMERV = "symbolMERV";
            public static readonly string SymbolFrequencyOffset = "symbolFrequencyOffset";
            public static readonly string SymbolGainImbalance = "symbolGainImbalance";
            public static readonly string SymbolIQOffset = "symbolIQOffset";
            public static readonly string SymbolMagnitudeErrorV = "symbolMagnitudeErrorV";
            public static readonly string SymbolMagnitudeOffset = "symbolMagnitudeOffset";
            public static readonly string SymbolNormalizedMeasV = "symbolNormalizedMeasV";
            public static readonly string SymbolNormalizedRefV = "symbolNormalizedRefV";
            public static readonly string SymbolPeakEVM = "symbolPeakEVM";
            public static readonly string SymbolPeakEVMIndex = "symbolPeakEVMIndex";
            public static readonly string SymbolPeakMagErrorIndex = "symbolPeakMagErrorIndex";
            public static readonly string SymbolPeakMagnitudeError = "symbolPeakMagnitudeError";
            public static readonly string SymbolPeakPhaseError = "symbolPeakPhaseError";
            public static readonly string SymbolPeakPhaseErrorIndex = "symbolPeakPhaseErrorIndex";
            public static readonly string SymbolPhaseErrorV = "symbolPhaseErrorV";
            public static readonly string SymbolPhaseOffset = "symbolPhaseOffset";
            public static readonly string SymbolQuadError = "symbolQuadError";
            public static readonly string SymbolReferenceBitsBV = "symbolReferenceBitsBV";
            public static readonly string SymbolReferenceV = "symbolReferenceV";
            public static readonly string SymbolRho = "symbolRho";
            public static readonly string SymbolRmsEVM = "symbolRmsEVM";
            public static readonly string SymbolRmsFrequencyError = "symbolRmsFrequencyError";
            public static readonly string SymbolRmsMagnitudeError = "symbolRmsMagnitudeError";
            public static readonly string SymbolRmsPhaseError = "symbolRmsPhaseError";
            public static readonly string SymbolRmsPhaseError2007 = "symbolRmsPhaseError2007";
            public static readonly string SymbolSNR = "symbolSNR";
            public static readonly string SyncWordFound = "syncWordFound";
            public static readonly string TimingEstimationOffset = "timingEstimationOffset";
            public static readonly string TotalFrequencyEstimation = "totalFrequencyEstimation";
            public static readonly string TotalPhaseEstimation = "totalPhaseEstimation";
            public static readonly string UsedBurstOffsetInSamples = "usedBurstOffsetInSamples";
            public static readonly string UsedBurstWidthInSamples = "usedBurstWidthInSamples";
            /// <summary>
            /// Written only by CalculateMER or by the sentinel branch of ExecuteTask. These three
            /// keys never appear in m_parameterData or m_outputData.
            /// </summary>
            public static readonly string SymbolRmsMER = "SymbolRmsMER";
            public static readonly string SymbolPeakMER = "SymbolPeakMER";
            public static readonly string SymbolPeakMERIndex = "SymbolPeakMERIndex";

            /// <summary>
            /// Decoding outputs. ExecuteTask copies the RS counts and the interleaver, MPEG and
            /// trellis entries from m_outputData after each successful run.
            /// </summary>
            public static readonly string TPSBitsV = "TPSBitsV";
            public static readonly string BitErrCountAfterRS = "bitErrCountAfterRS";
            public static readonly string BitErrCountBeforeRS = "bitErrCountBeforeRS";
            public static readonly string CodedBitCountBeforeRS = "codedBitCountBeforeRS";
            public static readonly string PacketCountBeforeRS = "packetCountBeforeRS";
            public static readonly string PacketErrorCountAfterRS = "packetErrCountAfterRS";
            public static readonly string ClkErrorInHz = "clkErrorInHz";
            public static readonly string InterleaverControlWord = "interleaverControlWord";
            public static readonly string MpegSyncDetFlag = "mpegSyncDetFlag";
            public static readonly string MpegTSBytesV = "mpegTSBytesV";
            public static readonly string NumUsefulRSBlocks = "numUsefulRSBlocks";
            public static readonly string TrellisPhaseLockFlag = "trellisPhaseLockFlag";

        }

        /// <summary>
        /// Keys as the engine knows them, used for m_parameterData and m_outputData. To pass a
        /// setting to the engine, Apply reads m_Variables with the NameStrings key and writes the
        /// engine table with the BebopNameStrings key of the same name.
        /// </summary>
        public class BebopNameStrings
        {
            // Input Data
            public static readonly string VariableSampledV = "variableSampledV";

            // Parameter Data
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
            public static readonly string FlexModulationFormat = "flexModulationFormat";
            public static readonly string IfFilterBandwidth = "ifFilterBandwidth";
            public static readonly string IfFilteringFlag = "ifFilteringFlag";
            public static readonly string IQConstellationComputeFlag = "IQConstellationComputeFlag";
            public static readonly string LeastSignificantBitFirst = "leastSignificantBitFirst";
            public static readonly string MAryModemPhaseOffset = "mAryModemPhaseOffset";
            public static readonly string MaxBurstLengthSymbols = "maxBurstLengthSymbols";
            public static readonly string MeasFilterType = "measFilterType";
            public static readonly string MinBurstLengthSymbols = "minBurstLengthSymbols";
            public static readonly string PreFrequencyEstimationFlag = "preFrequencyEstimationFlag";
            public static readonly string PreTriggerPoints = "preTriggerPoints";
            public static readonly string RefFilterType = "refFilterType";
            public static readonly string ResultLengthInSymbol = "resultLengthInSymbol";
            public static readonly string SamplesPerSymbol = "samplesPerSymbol";
            public static readonly string SamplingFrequency = "samplingFrequency";
            public static readonly string SpectralInversionFlag = "spectralInversionFlag";
            public static readonly string StateCodeWordBitV = "stateCodeWordBitV";
            public static readonly string StandardSetup = "StandardSetup";
            public static readonly string SymbolRate = "symbolRate";
            public static readonly string SyncMode = "syncMode";
            public static readonly string SyncSearchSymbolOffset = "syncSearchSymbolOffset";
            public static readonly string SyncTimingAdjust = "syncTimingAdjust";
            public static readonly string SyncWordBitV = "syncWordBitV";
            public static readonly string UdMeasFilterV = "udMeasFilterV";
            public static readonly string UdRefFilterV = "udRefFilterV";
            public static readonly string UseClientCodeWords = "useClientCodeWords";
            public static readonly string NullTSPacketFlag = "nullTSPacketFlag";
            public static readonly string LowSNREnhancementOn = "lowSNREnhancementOn";
            public static readonly string InterleavingLevel = "interleavingLevel";
            public static readonly string ParityCheckMatrixV = "parityCheckMatrixV";
            public static readonly string EnableDataSplitForSync = "enableDataSplitForSync";
            public static readonly string DataBlockSizeInSymbol = "dataBlockSizeInSymbol";
            public static readonly string SkipEvmCalculation = "skipEVMCalculation";
            public static readonly string SpectrumEstimationFlag = "spectrumEstimationFlag";
            public static readonly string ClockErrorEstimationFlag = "clockErrorEstimationFlag";
            public static readonly string ClockErrorCompensationFlag = "clockErrorCompensationFlag";

            // Output Data
            public static readonly string ActualResultLengthInSymbol = "actualResultLengthInSymbol";
            public static readonly string BurstEndIndex = "burstEndIndex";
            public static readonly string BurstFound = "burstFound";
            public static readonly string BurstStartIndex = "burstStartIndex";
            public static readonly string ChannelFrequencyResponseV = "channelFrequencyResponseV";
            public static readonly string ChannelResponseV = "channelResponseV";
            public static readonly string DemodulatedBitV = "demodulatedBitV";
            public static readonly string EqualizerRmsError = "equalizerRmsError";
            public static readonly string EqualizerRmsErrorV = "equalizerRmsErrorV";
            public static readonly string EqualizerV = "equalizerV";
            public static readonly string InsufficientInputData = "insufficientInputData";
            public static readonly string IqGainImbalanceInDb = "iqGainImbalanceInDb";
            public static readonly string IqQuadratureSkewInDegs = "iqQuadratureSkewInDegs";
            public static readonly string MagnitudeNoiseSpectrumV = "magnitudeNoiseSpectrumV";
            public static readonly string MeasuredSpectrumV = "measuredSpectrumV";
            public static readonly string ModulationSymbolMapV = "modulationSymbolMapV";
            public static readonly string PhaseNoiseSpectrumV = "phaseNoiseSpectrumV";
            public static readonly string SymbolCompensatedMeasuredV = "symbolCompensatedMeasuredV";
            public static readonly string SymbolDecisionPointV = "symbolDecisionPointV";
            public static readonly string SymbolDroopRate = "symbolDroopRate";
            public static readonly string SymbolErrorV = "symbolErrorV";
            public static readonly string SymbolErrorVectorSpectrumV = "symbolErrorVectorSpectrumV";
            public static readonly string SymbolEVMPointsPerDecision = "symbolEVMPointsPerDecision";
            public static readonly string SymbolEVMV = "symbolEVMV";
            public static readonly string SymbolFrequencyOffset = "symbolFrequencyOffset";
            public static readonly string SymbolGainImbalance = "symbolGainImbalance";
            public static readonly string SymbolIQOffset = "symbolIQOffset";
            public static readonly string SymbolMagnitudeErrorV = "symbolMagnitudeErrorV";
            public static readonly string SymbolMagnitudeOffset = "symbolMagnitudeOffset";
            public static readonly string SymbolNormalizedMeasV = "symbolNormalizedMeasV";
            public static readonly string SymbolNormalizedRefV = "symbolNormalizedRefV";
            public static readonly string SymbolPeakEVM = "symbolPeakEVM";
            public static readonly string SymbolPeakEVMIndex = "symbolPeakEVMIndex";
            public static readonly string SymbolPeakMagErrorIndex = "symbolPeakMagErrorIndex";
            public static readonly string SymbolPeakMagnitudeError = "symbolPeakMagnitudeError";
            public static readonly string SymbolPeakPhaseError = "symbolPeakPhaseError";
            public static readonly string SymbolPeakPhaseErrorIndex = "symbolPeakPhaseErrorIndex";
            public static readonly string SymbolPhaseErrorV = "symbolPhaseErrorV";
            public static readonly string SymbolPhaseOffset = "symbolPhaseOffset";
            public static readonly string SymbolQuadError = "symbolQuadError";
            public static readonly string SymbolReferenceBitsBV = "symbolReferenceBitsBV";
            public static readonly string SymbolReferenceV = "symbolReferenceV";
            public static readonly string SymbolRho = "symbolRho";
            public static readonly string SymbolRmsEVM = "symbolRmsEVM";
            public static readonly string SymbolRmsFrequencyError = "symbolRmsFrequencyError";
            public static readonly string SymbolRmsMagnitudeError = "symbolRmsMagnitudeError";
            public static readonly string SymbolRmsPhaseError = "symbolRmsPhaseError";
            public static readonly string SymbolRmsPhaseError2007 = "symbolRmsPhaseError2007";
            public static readonly string SymbolSNR = "symbolSNR";
            public static readonly string SyncWordFound = "syncWordFound";
            public static readonly string TimingEstimationOffset = "timingEstimationOffset";
            public static readonly string TotalFrequencyEstimation = "totalFrequencyEstimation";
            public static readonly string TotalPhaseEstimation = "totalPhaseEstimation";
            public static readonly string UsedBurstOffsetInSamples = "usedBurstOffsetInSamples";
            public static readonly string UsedBurstWidthInSamples = "usedBurstWidthInSamples";

            public static readonly string TPSBitsV = "TPSBitsV";
            public static readonly string BitErrCountAfterRS = "bitErrCountAfterRS";
            public static readonly string BitErrCountBeforeRS = "bitErrCountBeforeRS";
            public static readonly string CodedBitCountBeforeRS = "codedBitCountBeforeRS";
            public static readonly string PacketCountBeforeRS = "packetCountBeforeRS";
            public static readonly string PacketErrorCountAfterRS = "packetErrCountAfterRS";
            public static readonly string ClkErrorInHz = "clkErrorInHz";
            public static readonly string InterleaverControlWord = "interleaverControlWord";
            public static readonly string MpegSyncDetFlag = "mpegSyncDetFlag";
            public static readonly string MpegTSBytesV = "mpegTSBytesV";
            public static readonly string NumUsefulRSBlocks = "numUsefulRSBlocks";
            public static readonly string TrellisPhaseLockFlag = "trellisPhaseLockFlag";
        }

        #region Parameter Property
        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public MemoryManager.ArraySegmentEx<float> Data
        {
            get      { return (MemoryManager.ArraySegmentEx<float>) m_Variables[NameStrings.Data].Value;  }
            set      { m_Variables[NameStrings.Data].Value = value;     }
        }

        /// <summary>
        /// Count of complex points. SetInputData passes 2 × this as the vector length, so the
        /// default of 20000 gives 40000 floats.
        /// </summary>
        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public int AcquisitionPoints
        {
            get { return (int)m_Variables[NameStrings.AcquisitionPoints].Value; }
            set { m_Variables[NameStrings.AcquisitionPoints].Value = value; }
        }

        /// <summary>
        /// Each getter here unboxes the stored object to the exact property type. If m_Variables is
        /// given a different numeric type for a key, for example a double for this float, the
        /// getter throws InvalidCastException. ConstructVariables registers 0.15f to match.
        /// </summary>
        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public float Alpha
        {
            get { return (float) m_Variables[NameStrings.Alpha].Value; }
            set { m_Variables[NameStrings.Alpha].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public bool AntiAliasingFilterFlag
        {
            get { return (bool) m_Variables[NameStrings.AntiAliasingFilteringFlag].Value; }
            set { m_Variables[NameStrings.AntiAliasingFilteringFlag].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public bool AutoCarrierFreqFlag
        {
            get { return (bool) m_Variables[NameStrings.AutoCarrierFreq].Value; }
            set { m_Variables[NameStrings.AutoCarrierFreq].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public bool AutoCarrierPhaseFlag
        {
            get { return (bool) m_Variables[NameStrings.AutoCarrierPhase].Value; }
            set { m_Variables[NameStrings.AutoCarrierPhase].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public bool AutoSyncFlag
        {
            get { return (bool) m_Variables[NameStrings.AutoSync].Value; }
            set { m_Variables[NameStrings.AutoSync].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public int AvgNumber
        {
            get { return (int) m_Variables[NameStrings.AvgNumber].Value; }
            set { m_Variables[NameStrings.AvgNumber].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public bool AvgOnFlag
        {
            get { return (bool) m_Variables[NameStrings.AvgOn].Value; }
            set { m_Variables[NameStrings.AvgOn].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public float BurstSearchThreshold
        {
            get { return (float) m_Variables[NameStrings.BurstSearchThreshold].Value; }
            set { m_Variables[NameStrings.BurstSearchThreshold].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public int CarrierMode
        {
            get { return (int) m_Variables[NameStrings.CarrierMode].Value; }
            set { m_Variables[NameStrings.CarrierMode].Value = value; }
        }

        /// <summary>
        /// Sent to the engine by Apply. When it equals 10, Apply leaves the interleaving level and
        /// parity check matrix as the engine reported them, even in J83B decoding.
        /// </summary>
        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public int CodeWordLength
        {
            get { return (int) m_Variables[NameStrings.CodeWordLength].Value; }
            set { m_Variables[NameStrings.CodeWordLength].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public bool CompensateDroopFlag
        {
            get { return (bool) m_Variables[NameStrings.CompensateDroop].Value; }
            set { m_Variables[NameStrings.CompensateDroop].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public bool CompensateIQOffsetFlag
        {
            get { return (bool) m_Variables[NameStrings.CompensateIQOffset].Value; }
            set { m_Variables[NameStrings.CompensateIQOffset].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public bool DemodBitsComputeFlag
        {
            get { return (bool) m_Variables[NameStrings.DemodBitsComputeFlag].Value; }
            set { m_Variables[NameStrings.DemodBitsComputeFlag].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public bool DerivedSpecFlag
        {
            get { return (bool) m_Variables[NameStrings.DerivedSpecFlag].Value; }
            set { m_Variables[NameStrings.DerivedSpecFlag].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public bool DerotateIQConstellationFlag
        {
            get { return (bool) m_Variables[NameStrings.DerotateIqConstellation].Value; }
            set { m_Variables[NameStrings.DerotateIqConstellation].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public bool DoSpectrumCalculationFlag
        {
            get { return (bool) m_Variables[NameStrings.DoSpectrumCalculation].Value; }
            set { m_Variables[NameStrings.DoSpectrumCalculation].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public float EqualizerAdaptationConstant
        {
            get { return (float) m_Variables[NameStrings.EqualizerAdaptationConstant].Value; }
            set { m_Variables[NameStrings.EqualizerAdaptationConstant].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public bool EqualizerHoldFlag
        {
            get { return (bool) m_Variables[NameStrings.EqualizerHold].Value; }
            set { m_Variables[NameStrings.EqualizerHold].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public int EqualizerLengthInSymbol
        {
            get { return (int) m_Variables[NameStrings.EqualizerLengthInSymbol].Value; }
            set { m_Variables[NameStrings.EqualizerLengthInSymbol].Value = value; }
        }


        /// <summary>
        /// Read by Setup, which removes the two channel response outputs from m_outputData when it
        /// is false. Also read by ExecuteTask, which copies those outputs only when it is true.
        /// Both checks should see the same value, so change it before Setup rather than between
        /// Setup and a run.
        /// </summary>
        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public bool EqualizerOnFlag
        {
            get { return (bool) m_Variables[NameStrings.EqualizerOn].Value; }
            set { m_Variables[NameStrings.EqualizerOn].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public bool EqualizerOutputOnFlag
        {
            get { return (bool) m_Variables[NameStrings.EqualizerOutputOn].Value; }
            set { m_Variables[NameStrings.EqualizerOutputOn].Value = value; }
        }

        /// <summary>
        /// Reaches the engine only through Apply, which ExecuteTask calls once after each restart.
        /// Setting it later has no effect on the engine until Setup, or IsRestart = true, triggers
        /// the next Apply.
        /// </summary>
        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public bool EqualizerResetFlag
        {
            get { return (bool) m_Variables[NameStrings.EqualizerReset].Value; }
            set { m_Variables[NameStrings.EqualizerReset].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public string ErrorVectorSpectrumWindow
        {
            get { return (string) m_Variables[NameStrings.ErrorVectorSpectrumWindow].Value; }
            set { m_Variables[NameStrings.ErrorVectorSpectrumWindow].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public bool EvmRefPowerAsRMS
        {
            get { return (bool) m_Variables[NameStrings.EvmRefPowerAsRMS].Value; }
            set { m_Variables[NameStrings.EvmRefPowerAsRMS].Value = value; }
        }
        
        /// <summary>
        /// Like the other settings, this goes to the engine in Apply's copy step. Default "NDVB"
        /// from ConstructVariables. The string is passed through unchecked, so the engine decides
        /// what values it accepts.
        /// </summary>
        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public string FlexModulationFormat
        {
            get { return (string) m_Variables[NameStrings.FlexModulationFormat].Value; }
            set { m_Variables[NameStrings.FlexModulationFormat].Value = value; }
        }

        /// <summary>
        /// Sent together with IfFilteringFlag by every Apply. The default 8E+6 is stored as a float
        /// so that this getter's cast succeeds.
        /// </summary>
        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public float IfFilterBandwidth
        {
            get { return (float) m_Variables[NameStrings.IfFilterBandwidth].Value; }
            set { m_Variables[NameStrings.IfFilterBandwidth].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public bool IfFilteringFlag
        {
            get { return (bool) m_Variables[NameStrings.IfFilteringFlag].Value; }
            set { m_Variables[NameStrings.IfFilteringFlag].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public bool IQContellationComputeFlag
        {
            get { return (bool) m_Variables[NameStrings.IQConstellationComputeFlag].Value; }
            set { m_Variables[NameStrings.IQConstellationComputeFlag].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public bool LeastSignificantBitFirstFlag
        {
            get { return (bool) m_Variables[NameStrings.LeastSignificantBitFirst].Value; }
            set { m_Variables[NameStrings.LeastSignificantBitFirst].Value = value; }
        }
        
        /// <summary>
        /// Unboxed as a double, unlike the float settings around it, so ConstructVariables
        /// registers 0.0 rather than 0.0f.
        /// </summary>
        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public double MAryModemPhaseOffset
        {
            get { return (double) m_Variables[NameStrings.MAryModemPhaseOffset].Value; }
            set { m_Variables[NameStrings.MAryModemPhaseOffset].Value = value; }
        }
        
        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public int MaxBurstLengthSymbols
        {
            get { return (int) m_Variables[NameStrings.MaxBurstLengthSymbols].Value; }
            set { m_Variables[NameStrings.MaxBurstLengthSymbols].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public string MeasFilterType
        {
            get { return (string) m_Variables[NameStrings.MeasFilterType].Value; }
            set { m_Variables[NameStrings.MeasFilterType].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public int MinBurstLengthSymbols
        {
            get { return (int) m_Variables[NameStrings.MinBurstLengthSymbols].Value; }
            set { m_Variables[NameStrings.MinBurstLengthSymbols].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public bool PreFrequencyEstimationFlag
        {
            get { return (bool) m_Variables[NameStrings.PreFrequencyEstimationFlag].Value; }
            set { m_Variables[NameStrings.PreFrequencyEstimationFlag].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public int PreTriggerPoints
        {
            get { return (int) m_Variables[NameStrings.PreTriggerPoints].Value; }
            set { m_Variables[NameStrings.PreTriggerPoints].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public string RefFilterType
        {
            get { return (string) m_Variables[NameStrings.RefFilterType].Value; }
            set { m_Variables[NameStrings.RefFilterType].Value = value; }
        }

        /// <summary>
        /// Symbols to analyse. In decode mode, a value above 50000 makes Apply select DECODE, set
        /// skipEVMCalculation and clear spectrum estimation. It also makes ExecuteTask publish MER
        /// sentinels. For example, 60000 takes that path, while the default of 800 keeps EVM and
        /// MER.
        /// </summary>
        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public int resultLengthInSymbol
        {
            get { return (int) m_Variables[NameStrings.ResultLengthInSymbol].Value; }
            set { m_Variables[NameStrings.ResultLengthInSymbol].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public int SamplesPerSymbol
        {
            get { return (int) m_Variables[NameStrings.SamplesPerSymbol].Value; }
            set { m_Variables[NameStrings.SamplesPerSymbol].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public float SamplingFrequency
        {
            get { return (float) m_Variables[NameStrings.SamplingFrequency].Value; }
            set { m_Variables[NameStrings.SamplingFrequency].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public bool SpectralInversionFlag
        {
            get { return (bool) m_Variables[NameStrings.SpectralInversionFlag].Value; }
            set { m_Variables[NameStrings.SpectralInversionFlag].Value = value; }
        }

        /// <summary>
        /// Float, default 6.9E+6. With the default sampling frequency of 7.5E+6 and one sample per
        /// symbol, these are the rates Apply sends unless a caller changes them.
        /// </summary>
        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public float SymbolRate
        {
            get { return (float) m_Variables[NameStrings.SymbolRate].Value; }
            set { m_Variables[NameStrings.SymbolRate].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public int SyncMode
        {
            get { return (int) m_Variables[NameStrings.SyncMode].Value; }
            set { m_Variables[NameStrings.SyncMode].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public int SyncSearchSymbolOffset
        {
            get { return (int) m_Variables[NameStrings.SyncSearchSymbolOffset].Value; }
            set { m_Variables[NameStrings.SyncSearchSymbolOffset].Value = value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public float SyncTimingAdjust
        {
            get { return (float) m_Variables[NameStrings.SyncTimingAdjust].Value; }
            set { m_Variables[NameStrings.SyncTimingAdjust].Value = value; }
        }

        // New parameters for FlexDemod-Atlas

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public bool UseClientCodeWordsFlag
        {
            get { return (bool) m_Variables[NameStrings.UseClientCodeWords].Value; }
            set { m_Variables[NameStrings.UseClientCodeWords].Value = value; }
        }

        #endregion

        #region Result Property

        /// <summary>
        /// Replaced by each successful run with the engine's value. It starts at 1 from
        /// ConstructVariables, while the output table is seeded with 0 before each run.
        /// </summary>
        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public int ActualResultLengthInSymbol
        {
            get { return (int) m_Variables[NameStrings.ActualResultLengthInSymbol].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public int BurstEndIndex
        {
            get { return (int) m_Variables[NameStrings.BurstEndIndex].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public bool BurstFoundFlag
        {
            get { return (bool) m_Variables[NameStrings.BurstFound].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public int BurstStartIndex
        {
            get { return (int) m_Variables[NameStrings.BurstStartIndex].Value; }
        }

        /// <summary>
        /// Refreshed only when EqualizerOn is true at run time. Otherwise it keeps its last value,
        /// which at first is the one-element segment ConstructVariables registered.
        /// </summary>
        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public MemoryManager.ArraySegmentEx<float> ChannelFrequencyResponseVector
        {
            get { return (MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.ChannelFrequencyResponseV].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public MemoryManager.ArraySegmentEx<float> ChannelResponseVector
        {
            get { return (MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.ChannelResponseV].Value; }
        }



        /// <summary>
        /// Unboxed as a float. ConstructVariables and AddElementsOutputData both seed 0.0f, so the
        /// cast holds before and after the copy in ExecuteTask.
        /// </summary>
        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public float EqualizerRmsError
        {
            get { return (float) m_Variables[NameStrings.EqualizerRmsError].Value; }
        }
        
        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public MemoryManager.ArraySegmentEx<float> EqualizerRmsErrorVector
        {
            get { return (MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.EqualizerRmsErrorV].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public MemoryManager.ArraySegmentEx<float> EqualizerVector
        {
            get { return (MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.EqualizerV].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public bool InsufficientInputDataFlag
        {
            get { return (bool) m_Variables[NameStrings.InsufficientInputData].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public float IQGainImbalanceInDb
        {
            get { return (float) m_Variables[NameStrings.IqGainImbalanceInDb].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public float IQQuadratureSkewInDegs
        {
            get { return (float) m_Variables[NameStrings.IqQuadratureSkewInDegs].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public MemoryManager.ArraySegmentEx<float> MagnitudeNoiseSpectrumVector
        {
            get { return (MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.MagnitudeNoiseSpectrumV].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public MemoryManager.ArraySegmentEx<float> MeasuredSpectrumVector
        {
            get { return (MemoryManager.ArraySegmentEx<float>) m_Variables[NameStrings.MeasuredSpectrumV].Value; }
        }

        /// <summary>
        /// After each successful run, this holds the Data of the engine's output wrapper, which
        /// AddElementsOutputData pointed at m_symbolModulationMapV, a segment with a 2048-float
        /// capacity.
        /// </summary>
        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public MemoryManager.ArraySegmentEx<float> ModulationSymbolMapVector
        {
            get
            {
                return (MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.ModulationSymbolMapV].Value;
            }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public MemoryManager.ArraySegmentEx<float> PhaseNoiseSpectrumVector
        {
            get { return (MemoryManager.ArraySegmentEx<float>) m_Variables[NameStrings.PhaseNoiseSpectrumV].Value; }
        }

        /// <summary>
        /// Like the other symbol vectors, it is updated only by runs where both go() and
        /// getOutputData succeed. After a failed or aborted run, the previous run's vector stays.
        /// </summary>
        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public MemoryManager.ArraySegmentEx<float> SymbolCompensateMeasuredVector
        {
            get { return (MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.SymbolCompensatedMeasuredV].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public MemoryManager.ArraySegmentEx<float> SymbolDecisionPointVector
        {
            get { return (MemoryManager.ArraySegmentEx<float>) m_Variables[NameStrings.SymbolDecisionPointV].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public double SymbolDroopRate
        {
            get { return (double) m_Variables[NameStrings.SymbolDroopRate].Value; }
        }



        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public MemoryManager.ArraySegmentEx<float> SymbolErrorVector
        {
            get { return (MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.SymbolErrorV].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public MemoryManager.ArraySegmentEx<float> SymbolErrorVectorSpectrumVector
        {
            get { return (MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.SymbolErrorVectorSpectrumV].Value; }
        }


        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public int SymbolEVMPointsPerDecision
        {
            get { return (int) m_Variables[NameStrings.SymbolEVMPointsPerDecision].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public MemoryManager.ArraySegmentEx<float> SymbolEVMVector
        {
            get { return (MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.SymbolEVMV].Value; }
        }

        /// <summary>
        /// Written by CalculateMER with one MER value in dB per symbol, or set to _initArraySegF, a
        /// single -999, when MER is skipped or the error power is zero.
        /// </summary>
        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public MemoryManager.ArraySegmentEx<float> SymbolMERVector
        {
            get { return (MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.SymbolMERV].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public double SymbolFrequencOffset
        {
            get { return (double) m_Variables[NameStrings.SymbolFrequencyOffset].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public double SymbolGainImbalance
        {
            get { return (double) m_Variables[NameStrings.SymbolGainImbalance].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public double SymbolIQOffset
        {
            get { return (double) m_Variables[NameStrings.SymbolIQOffset].Value; }
        }

        /// <summary>
        /// Per-symbol values stored in a segment with room for MAX_NUM_OF_MER_CALC floats.
        /// </summary>
        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public MemoryManager.ArraySegmentEx<float> SymbolMagnitudeErrorVector
        {
            get
            {
                return (MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.SymbolMagnitudeErrorV].Value;
            }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public double SymbolMagnitudeOffset
        {
            get { return (double) m_Variables[NameStrings.SymbolMagnitudeOffset].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public MemoryManager.ArraySegmentEx<float> SymbolNormalizedMeasVector
        {
            get
            {
                return (MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.SymbolNormalizedMeasV].Value;
            }
        }

        /// <summary>
        /// The reference counterpart that CalculateMER uses for reference power. If its length
        /// differs from the measured vector, MER is not recomputed.
        /// </summary>
        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public MemoryManager.ArraySegmentEx<float> SymbolNormalizedRefVector
        {
            get
            {
                return (MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.SymbolNormalizedRefV].Value;
            }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public double SymbolPeakEVM
        {
            get { return (double) m_Variables[NameStrings.SymbolPeakEVM].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public int SymbolPeakEVMIndex
        {
            get { return (int) m_Variables[NameStrings.SymbolPeakEVMIndex].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public int SymbolPeakMagErrorIndex
        {
            get { return (int) m_Variables[NameStrings.SymbolPeakMagErrorIndex].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public double SymbolPeakMagnitudeError
        {
            get { return (double) m_Variables[NameStrings.SymbolPeakMagnitudeError].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public double SymbolPeakPhaseError
        {
            get { return (double) m_Variables[NameStrings.SymbolPeakPhaseError].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public int SymbolPeakPhaseErrorIndex
        {
            get { return (int) m_Variables[NameStrings.SymbolPeakPhaseErrorIndex].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public MemoryManager.ArraySegmentEx<float> SymbolPhaseErrorVector
        {
            get { return (MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.SymbolPhaseErrorV].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public double SymbolPhaseOffset
        {
            get { return (double) m_Variables[NameStrings.SymbolPhaseOffset].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public double SymbolQuadError
        {
            get { return (double) m_Variables[NameStrings.SymbolQuadError].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public MemoryManager.ArraySegmentEx<float> SymbolReferenceVector
        {
            get { return (MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.SymbolReferenceV].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public double SymbolRho
        {
            get { return (double) m_Variables[NameStrings.SymbolRho].Value; }
        }

        /// <summary>
        /// Copied from the engine output. When decoding beyond 50000 symbols, Apply sets
        /// skipEVMCalculation, so this then carries whatever the engine reports, seeded as 0.0.
        /// </summary>
        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public double SymbolRmsEVM
        {
            get { return (double) m_Variables[NameStrings.SymbolRmsEVM].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public double SymbolRmsFrequencyError
        {
            get { return (double) m_Variables[NameStrings.SymbolRmsFrequencyError].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public double SymbolRmsMagnitudeError
        {
            get { return (double) m_Variables[NameStrings.SymbolRmsMagnitudeError].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public double SymbolRmsPhaseError
        {
            get { return (double) m_Variables[NameStrings.SymbolRmsPhaseError].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public double SymbolRmsPhaseError2007
        {
            get { return (double) m_Variables[NameStrings.SymbolRmsPhaseError2007].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public double SymbolSNR
        {
            get { return (double) m_Variables[NameStrings.SymbolSNR].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public bool SyncWordFoundFlag
        {
            get { return (bool) m_Variables[NameStrings.SyncWordFound].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public double TimingEstimationOffset
        {
            get { return (double) m_Variables[NameStrings.TimingEstimationOffset].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public double TotalFrequencyEstimation
        {
            get { return (double) m_Variables[NameStrings.TotalFrequencyEstimation].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public double TotalPhaseEstimation
        {
            get { return (double) m_Variables[NameStrings.TotalPhaseEstimation].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public int UsedBurstOffsetInSamples
        {
            get { return (int) m_Variables[NameStrings.UsedBurstOffsetInSamples].Value; }
        }

        [System.ComponentModel.Category("DigitalCATV Demod Handler Parameters")]
        public int UsedBurstWidthInSamples
        {
            get { return (int) m_Variables[NameStrings.UsedBurstWidthInSamples].Value; }
        }

        #endregion

        #region Hardware Setup Property
        /// <summary>
        /// Returns the live table, not a copy, so callers see ClearBebopInterface empty it.
        /// </summary>
        [System.ComponentModel.Category("DigitalCATV Demod Handler HW Setup Data")]
        public System.Collections.Hashtable HwSetupData
        {
            get { return m_hwSetupData; }
        }
        
        [System.ComponentModel.Category("DigitalCATV Demod Handler HW Setup Data")]
        public int Error
        {
            get { return m_error; }
        }
        
        /// <summary>
        /// Same flag as m_isRestarted. True makes the next ExecuteTask call Apply, and ExecuteTask
        /// then clears it. Setting it true pushes changed settings without the output rebuild and
        /// abort reset that Setup performs.
        /// </summary>
        [System.ComponentModel.Category("DigitalCATV Demod Handler HW Setup Data")]
        public bool IsRestart
        {
            get { return m_isRestarted; }
            set { m_isRestarted = value; }
        }

        #endregion

        /// <summary>
        /// Serialises the resource swap in Enabled, the restart reset in Setup, the settings copy
        /// in Apply and the results copy in ExecuteTask, which in async mode runs on m_thread.
        /// </summary>
        protected object m_lock = new object();
        /// <summary>
        /// Public field behind IsRestart. It starts true, so the first ExecuteTask applies settings
        /// even when Setup never ran.
        /// </summary>
        public bool m_isRestarted = true;
        /// <summary>
        /// Engine parameter table. Apply loads it from the engine, overwrites the keys this handler
        /// controls, and sends it back.
        /// </summary>
        protected System.Collections.Hashtable m_parameterData = new System.Collections.Hashtable();
        /// <summary>
        /// Engine output table, rebuilt by AddElementsOutputData. getOutputData fills it by key
        /// name, and ExecuteTask reads from it.
        /// </summary>
        protected System.Collections.Hashtable m_outputData = new System.Collections.Hashtable();
        protected System.Collections.Hashtable m_hwSetupData = new System.Collections.Hashtable();
        /// <summary>
        /// Reused wrapper for the sample buffer. SetInputData resets its data, type, length and
        /// start index on every call.
        /// </summary>
        protected ManagedVector m_inputDataVector = new ManagedVector();
        /// <summary>
        /// Backing storage for the vector outputs. PrepareResources allocates each segment at its
        /// capacity, AddElementsOutputData wraps each one in a ManagedVector for the engine, and
        /// CalculateMER reads the normalized measured and reference segments and writes
        /// m_symbolMERV.
        /// </summary>
        private MemoryManager.ArraySegmentEx<float> m_symbolModulationMapV = new MemoryManager.ArraySegmentEx<float>();
        private MemoryManager.ArraySegmentEx<float> m_symbolCompensatedMeasuredV = new MemoryManager.ArraySegmentEx<float>();
        private MemoryManager.ArraySegmentEx<float> m_symbolEVMV = new MemoryManager.ArraySegmentEx<float>();
        private MemoryManager.ArraySegmentEx<float> m_symbolMERV = new MemoryManager.ArraySegmentEx<float>();
        private MemoryManager.ArraySegmentEx<float> m_symbolMagnitudeErrorV = new MemoryManager.ArraySegmentEx<float>();
        private MemoryManager.ArraySegmentEx<float> m_symbolPhaseErrorV = new MemoryManager.ArraySegmentEx<float>();
        private MemoryManager.ArraySegmentEx<float> m_symbolReferenceV = new MemoryManager.ArraySegmentEx<float>();
        private MemoryManager.ArraySegmentEx<float> m_symbolNormalizedMeasV = new MemoryManager.ArraySegmentEx<float>();
        private MemoryManager.ArraySegmentEx<float> m_symbolNormalizedRefV = new MemoryManager.ArraySegmentEx<float>();
        private MemoryManager.ArraySegmentEx<float> m_symbolErrorV = new MemoryManager.ArraySegmentEx<float>();
        private MemoryManager.ArraySegmentEx<float> m_channelFrequencyResponseV = new MemoryManager.ArraySegmentEx<float>();
        private MemoryManager.ArraySegmentEx<float> m_channelResponseV = new MemoryManager.ArraySegmentEx<float>();
        /// <summary>
        /// One-element segment holding -999 after PrepareResources. It is published as SymbolMERV
        /// whenever MER is not computed.
        /// </summary>
        private MemoryManager.ArraySegmentEx<float> _initArraySegF = new MemoryManager.ArraySegmentEx<float>();

        /// <summary>
        /// Hidden from property browsers. It returns null in sync mode.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        protected EngineThread BebopHandlerThread 
        {
            get { return m_thread; } 
        }

        #region Constructor

        /// <summary>
        /// isSync fixes the execution mode for the handler's lifetime. In async mode an
        /// EngineThread named after ToString() is created and its "Execute" event is bound to
        /// ExecuteTask, so Execute only needs to signal it.
        /// </summary>
        public DigitalCATVEvmBebopHandler(bool isSync, IBebopServer bebopServer) : base(bebopServer)
        {
            m_isSyncMode = isSync;
			if( !isSync ) 
			{
				m_thread = new EngineThread (this.ToString());
				m_thread.AddMethod ("Execute", new EngineThread.EventDelegate (ExecuteTask));
			}
        }
        #endregion

        /// <summary>
        /// Registers every key with its default value. The boxed type of each default decides what
        /// the property getters can unbox; for example, SymbolRate gets 6.9E+6f because its getter
        /// casts to float. Keys registered with null, such as Data, stay null until a caller sets
        /// them, and SetInputData passes Data on as stored.
        /// </summary>
        protected override void ConstructVariables()
        {
            double[] initArrayD = new double[1];
            float[] initArrayF = new float[1];
            int[] initArrayI = new int[1];
            bool[] initArrayB = new bool[1];

            ArrayManager<float> arrayManagerInitF = new ArrayManager<float>(initArrayF);
            arrayManagerInitF.AllocSegment(initArraySegF, initArrayF.Length);

            m_Variables.Add(NameStrings.Data, null);
            // Default of 20000 complex points, which SetInputData turns into an input length of
            // 40000 floats.
            m_Variables.Add(NameStrings.AcquisitionPoints, 20000);

            // Never sent to the engine. Apply reads them to choose the measurement and the J83B
            // settings, and ExecuteTask reads IsDecoding to choose between MER and sentinels.
            m_Variables.Add(NameStrings.IsJ83B, false);
            m_Variables.Add(NameStrings.IsDecoding, false);
            m_Variables.Add(NameStrings.AntiAliasingFilteringFlag, false);
            // Defaults that every Apply sends: non-standard setup, root raised cosine measurement
            // filter against a raised cosine reference with alpha 0.15, symbol rate 6.9E+6, 800
            // result symbols, and sampling at 7.5E+6 with one sample per symbol.
            m_Variables.Add(NameStrings.StandardSetup, "NONSTANDARD");
            m_Variables.Add(NameStrings.FlexModulationFormat, "NDVB");
            m_Variables.Add(NameStrings.CodeWordLength, 2);
            m_Variables.Add(NameStrings.MeasFilterType, "ROOT_RAISED_COSINE");
            m_Variables.Add(NameStrings.RefFilterType, "RAISED_COSINE");
            m_Variables.Add(NameStrings.Alpha, 0.15f);
            m_Variables.Add(NameStrings.SymbolRate, 6.9E+6f);
            m_Variables.Add(NameStrings.ResultLengthInSymbol, 800);
            m_Variables.Add(NameStrings.SyncMode, 0);
            m_Variables.Add(NameStrings.SamplingFrequency, 7.5E+6f);
            m_Variables.Add(NameStrings.SamplesPerSymbol, 1);

            m_Variables.Add(NameStrings.EqualizerOn, false);
            m_Variables.Add(NameStrings.EqualizerOutputOn, true);
            m_Variables.Add(NameStrings.EqualizerHold, false);
            m_Variables.Add(NameStrings.EqualizerLengthInSymbol, 11);
            m_Variables.Add(NameStrings.EqualizerReset, false);
            m_Variables.Add(NameStrings.EqualizerAdaptationConstant, 0.1f);
            m_Variables.Add(NameStrings.EvmRefPowerAsRMS, true);
            m_Variables.Add(NameStrings.SpectralInversionFlag, false);
            m_Variables.Add(NameStrings.SyncTimingAdjust, 0.0f);

            m_Variables.Add(NameStrings.MAryModemPhaseOffset, 0.0);

            m_Variables.Add(NameStrings.NullTSPacketFlag,false);
            m_Variables.Add(NameStrings.LowSNREnhancementOn, false);
            m_Variables.Add(NameStrings.InterleavingLevel, 0);
            // One-element bool array as default. Apply writes this array into the engine's parity
            // check vector only in J83B decoding with a code word length other than 10.
            m_Variables.Add(NameStrings.ParityCheckMatrixV, initArrayB);
            m_Variables.Add(NameStrings.EnableDataSplitForSync, true);
            // Default block of 4000 symbols, sent with EnableDataSplitForSync by every Apply
            // whatever the mode.
            m_Variables.Add(NameStrings.DataBlockSizeInSymbol, 4000);
            m_Variables.Add(NameStrings.SkipEvmCalculation,false);
            m_Variables.Add(NameStrings.SpectrumEstimationFlag,true);

            m_Variables.Add(NameStrings.IfFilteringFlag, false);
            m_Variables.Add(NameStrings.IfFilterBandwidth,8E+6f);

            m_Variables.Add(NameStrings.ClockErrorEstimationFlag,true);
            m_Variables.Add(NameStrings.ClockErrorCompensationFlag,true);
            
            // Output Data
            #region
            m_Variables.Add(NameStrings.ActualResultLengthInSymbol, 1);
            m_Variables.Add(NameStrings.BurstEndIndex, 0);
            m_Variables.Add(NameStrings.BurstFound, false);
            m_Variables.Add(NameStrings.BurstStartIndex, 0);
            m_Variables.Add(NameStrings.DemodulatedBitV, null);
            m_Variables.Add(NameStrings.InsufficientInputData, false);
            m_Variables.Add(NameStrings.IqGainImbalanceInDb, 0f);
            m_Variables.Add(NameStrings.IqQuadratureSkewInDegs, 0f);
            // Vector outputs start on the shared one-element segment rather than null, so vector
            // getters return a segment even before the first run.
            m_Variables.Add(NameStrings.MagnitudeNoiseSpectrumV, initArraySegF);
            m_Variables.Add(NameStrings.MeasuredSpectrumV, null);
            m_Variables.Add(NameStrings.PhaseNoiseSpectrumV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolDroopRate, 0.0);
            m_Variables.Add(NameStrings.SymbolErrorVectorSpectrumV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolEVMPointsPerDecision, 0);
            m_Variables.Add(NameStrings.SymbolFrequencyOffset, 0.0);
            m_Variables.Add(NameStrings.SymbolMagnitudeOffset, 0.0);
            m_Variables.Add(NameStrings.SymbolPhaseOffset, 0.0);
            m_Variables.Add(NameStrings.SymbolReferenceBitsBV, null);
            m_Variables.Add(NameStrings.SymbolRho, 0.0);
            m_Variables.Add(NameStrings.SymbolRmsPhaseError2007, 0.0);
            m_Variables.Add(NameStrings.SyncWordFound, false);
            m_Variables.Add(NameStrings.TimingEstimationOffset, 0.0);
            m_Variables.Add(NameStrings.TotalFrequencyEstimation, 0.0);
            m_Variables.Add(NameStrings.UsedBurstOffsetInSamples, 0);
            m_Variables.Add(NameStrings.UsedBurstWidthInSamples, 0);

            // Scalar results use the same boxed types that AddElementsOutputData seeds: doubles
            // for the EVM, error and MER figures and ints for indices. The copies in ExecuteTask
            // therefore keep the getters' casts valid.
            m_Variables.Add(NameStrings.SymbolRmsEVM, 0.0);
            m_Variables.Add(NameStrings.SymbolPeakEVM, 0.0);
            m_Variables.Add(NameStrings.SymbolPeakEVMIndex, 0);
            // Filled only by CalculateMER or by the sentinel branch of ExecuteTask, never from the
            // engine.
            m_Variables.Add(NameStrings.SymbolRmsMER, 0.0);
            m_Variables.Add(NameStrings.SymbolPeakMER, 0.0);
            m_Variables.Add(NameStrings.SymbolPeakMERIndex, 0);
            m_Variables.Add(NameStrings.SymbolRmsMagnitudeError, 0.0);
            m_Variables.Add(NameStrings.SymbolPeakMagErrorIndex, 0);
            m_Variables.Add(NameStrings.SymbolPeakMagnitudeError, 0.0);
            m_Variables.Add(NameStrings.SymbolRmsPhaseError, 0.0);
            m_Variables.Add(NameStrings.SymbolPeakPhaseError, 0.0);
            m_Variables.Add(NameStrings.SymbolPeakPhaseErrorIndex, 0);
            m_Variables.Add(NameStrings.SymbolRmsFrequencyError, 0.0);
            m_Variables.Add(NameStrings.SymbolQuadError, 0.0);
            m_Variables.Add(NameStrings.SymbolIQOffset, 0.0);
            m_Variables.Add(NameStrings.SymbolSNR, 0.0);
            m_Variables.Add(NameStrings.SymbolGainImbalance, 0.0);
            // Floats, matching the 0.0f seeds in the output table. EqualizerRmsError's getter
            // unboxes a float.
            m_Variables.Add(NameStrings.EqualizerRmsError, 0.0f);
            m_Variables.Add(NameStrings.ClkErrorInHz, 0.0f);

            m_Variables.Add(NameStrings.ModulationSymbolMapV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolCompensatedMeasuredV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolEVMV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolMERV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolMagnitudeErrorV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolPhaseErrorV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolReferenceV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolNormalizedMeasV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolNormalizedRefV, initArraySegF);
            m_Variables.Add(NameStrings.ChannelFrequencyResponseV, initArraySegF);
            m_Variables.Add(NameStrings.ChannelResponseV, initArraySegF);

            // The decoding counters are doubles both here and in the output table, so the copy in
            // ExecuteTask keeps their type.
            m_Variables.Add(NameStrings.BitErrCountAfterRS, 0.0);
            m_Variables.Add(NameStrings.BitErrCountBeforeRS, 0.0);
            m_Variables.Add(NameStrings.CodedBitCountBeforeRS, 0.0);
            m_Variables.Add(NameStrings.PacketCountBeforeRS, 0.0);
            m_Variables.Add(NameStrings.PacketErrorCountAfterRS, 0.0);
            // -1 here and as the output seed. If the engine does not write this key, ExecuteTask
            // copies -1 again.
            m_Variables.Add(NameStrings.InterleaverControlWord, -1);
            m_Variables.Add(NameStrings.MpegSyncDetFlag, false);
            m_Variables.Add(NameStrings.MpegTSBytesV, initArraySegF);
            m_Variables.Add(NameStrings.NumUsefulRSBlocks, 0);
            m_Variables.Add(NameStrings.TrellisPhaseLockFlag, false);
            #endregion
        }

        /// <summary>
        /// Disposes the worker thread only on explicit disposal, but clears the reference in both
        /// paths before the base runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_thread != null)
                {
                    m_thread.Dispose ();
                }
            }
            m_thread = null;
            base.Dispose(disposing);
        }

        #region Initialize Method
        /// <summary>
        /// The base setter runs first. Then, under m_lock, enabling allocates the segments and
        /// rebuilds the engine tables, and disabling clears the tables. m_Enabled is assigned last,
        /// so Setup and Execute, which test it, see true only once resources exist.
        /// </summary>
        public override bool Enabled
        {
            get { return m_Enabled;  }
            set
            {
                base.Enabled = value;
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
                m_Enabled = value;
            }
        }

		/// <summary>
		/// m_aborted is set before anything else so that ExecuteTask and Apply, which test it
		/// between engine calls, stop at their next check. The worker thread and the engine
		/// measurement are then asked to stop. The flag stays set until Setup clears it.
		/// </summary>
		protected override void AbortTask()
		{
			m_aborted = true;

			if (m_thread != null) 
			{
 				m_thread.SafeAbort();
 			}

			if (BebopInterface != null) 
			{
				// force the bebop interface to abort the acquisition
				BebopInterface.abortMeas();
			}
		 }
 
        /// <summary>
        /// Satisfies the base signature. It only traces and does not touch the engine tables or the
        /// stored acquisition limit.
        /// </summary>
        public override void Initialize(IMac obj)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "DigitalCATVEvmBebopHandler");
        }

        /// <summary>
        /// Clears all three tables, then rebuilds the output table, then sets the mediator.
        /// Swapping the first two steps would leave m_outputData empty for the next run.
        /// </summary>
        public void Initialize(int maxAcqPoints)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize",
                              "DigitalCATVEvmBebopHandler");
            m_maxAcqPoints = maxAcqPoints;
            // Clear Bebop Interface
            ClearBebopInterface();
            //  add elements to outputdata
            AddElementsOutputData();
            //  initialize Bebop Interface
            InitBebopInterface();
        }
        #endregion Initialize Method

        #region Setup Method

        /// <summary>
        /// Returns at once while disabled. Otherwise, under m_lock, it resets the abort state,
        /// marks a restart so the next ExecuteTask calls Apply, and rebuilds the output table. With
        /// the equalizer off, it removes the two channel response entries so that getOutputData is
        /// not asked for them.
        /// </summary>
        public override void Setup()
        {
            if (!m_Enabled) return;
 
           lock(m_lock) 
           {
                // Setup is the only place in this class that clears m_aborted. After AbortTask,
                // every Execute returns early until Setup runs again.
                m_aborted = false;
                m_isRestarted = true;
                
                // make sure all outputs are added to m_outputData
                AddElementsOutputData();
                if (!(bool)m_Variables[NameStrings.EqualizerOn].Value)
                {
                    if (m_outputData.Contains(BebopNameStrings.ChannelFrequencyResponseV))
                    {
                        m_outputData.Remove(BebopNameStrings.ChannelFrequencyResponseV);
                    }
                    if (m_outputData.Contains(BebopNameStrings.ChannelResponseV))
                    {
                        m_outputData.Remove(BebopNameStrings.ChannelResponseV);
                    }
                }
			}
        }

        #endregion Setup Method

  #region Execute Method
        /// <summary>
        /// In async mode this signals the engine thread instead of running the work inline; in
        /// sync mode it runs ExecuteTask here. It does nothing while disabled or after an abort,
        /// until Setup clears m_aborted.
        /// </summary>
        public override void Execute()
        {
            if (!m_Enabled) return;

			if (m_aborted) return;

			// Sync mode blocks the caller for the whole engine run. Async mode returns at once,
			// and ExecuteTask raises OnCompleted on the worker thread when it finishes.
			if (m_isSyncMode)
				ExecuteTask();
			else
				m_thread.SignalEvent ("Execute");
        }

        /// <summary>
        /// Signals the event named "Execute" plus command; for example, command "Foo" signals
        /// "ExecuteFoo". The name must match one given to m_thread.AddMethod, and the constructor
        /// registers only "Execute". Unlike Execute(), this ignores m_aborted and always goes
        /// through m_thread.
        /// </summary>
        public void Execute(string command)
        {
            if (!m_Enabled) return;

            String commandName = "Execute" + command;
			m_thread.SignalEvent (commandName);
			return;
        }
        #endregion  Execute Method

        #region Utility Method

        /// <summary>
        /// Called under m_lock from Enabled. Fills _initArraySegF with one -999 element, allocates
        /// every output segment at full capacity and resizes it to zero, so storage is reserved
        /// while the reported length starts empty. It then clears and rebuilds the engine tables
        /// and sets the mediator.
        /// </summary>
        public override void PrepareResources()
        {
            base.PrepareResources();

            float[] initArrayF = new float[1] { m_inactiveValue_Float };

            ArrayManager<float> arrayManagerInitF = new ArrayManager<float>(initArrayF);
            arrayManagerInitF.AllocSegment(_initArraySegF, initArrayF.Length);

            // The symbol map gets 2048 floats, while the I/Q vectors get MAX_ALLOC_POINTS, 100000
            // floats, which is 50000 complex points.
            AllocSegment(m_symbolModulationMapV, MAX_ALLOC_POINTS_SYMBOLMAPV);
            m_symbolModulationMapV.Resize(0);
            AllocSegment(m_symbolCompensatedMeasuredV, MAX_ALLOC_POINTS);
            m_symbolCompensatedMeasuredV.Resize(0);
            // Per-symbol segments get MAX_NUM_OF_MER_CALC floats, which bounds the symbol count
            // CalculateMER can write into m_symbolMERV. Above this count, ExecuteTask in decode
            // mode skips MER.
            AllocSegment(m_symbolEVMV, MAX_NUM_OF_MER_CALC);
            m_symbolEVMV.Resize(0);
            AllocSegment(m_symbolMERV, MAX_NUM_OF_MER_CALC);
            m_symbolMERV.Resize(0);
            AllocSegment(m_symbolMagnitudeErrorV, MAX_NUM_OF_MER_CALC);
            m_symbolMagnitudeErrorV.Resize(0);
            AllocSegment(m_symbolPhaseErrorV, MAX_NUM_OF_MER_CALC);
            m_symbolPhaseErrorV.Resize(0);
            AllocSegment(m_symbolReferenceV, MAX_ALLOC_POINTS);
            m_symbolReferenceV.Resize(0);
            AllocSegment(m_symbolNormalizedMeasV, MAX_ALLOC_POINTS);
            m_symbolNormalizedMeasV.Resize(0);
            AllocSegment(m_symbolNormalizedRefV, MAX_ALLOC_POINTS);
            m_symbolNormalizedRefV.Resize(0);
            AllocSegment(m_symbolErrorV, MAX_ALLOC_POINTS);
            m_symbolErrorV.Resize(0);
            AllocSegment(m_channelFrequencyResponseV, MAX_ALLOC_POINTS);
            m_channelFrequencyResponseV.Resize(0);
            AllocSegment(m_channelResponseV, MAX_ALLOC_POINTS);
            m_channelResponseV.Resize(0);
         
            // Clear Bebop Interface
            ClearBebopInterface();
            //  add elements to outputdata
            AddElementsOutputData();
            //  initialize Bebop Interface
            InitBebopInterface();
        }

        /// <summary>
        /// Empties the engine tables before the base releases its resources, so m_outputData holds
        /// no wrappers of the segments when the base runs.
        /// </summary>
        public override void ReleaseResources()
        {
            // Clear Bebop Interface
            ClearBebopInterface();
            base.ReleaseResources();

        }

        /// <summary>
        /// Configures the engine for a series of runs. It picks DECODE or EVM, loads the engine's
        /// current parameter table, overwrites the keys this handler controls under m_lock, sends
        /// the table back and calls init. Keys it does not overwrite keep the engine's values. It
        /// checks m_aborted between steps, so an abort stops it before the next engine call.
        /// </summary>
        public void Apply()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Apply", "DigitalCATVEvmBebopHandler");
            if (m_aborted) return;

            // DECODE is used only for decoding runs longer than MAX_NUM_OF_MER_CALC, for example
            // 60000 symbols. Decoding 800 symbols, or any non-decoding run, uses EVM.
            if ((bool)m_Variables[NameStrings.IsDecoding].Value &&
                (int)m_Variables[NameStrings.ResultLengthInSymbol].Value > MAX_NUM_OF_MER_CALC)
            {
                // The result of setMeasurement is overwritten by getParameterData before anything
                // reads m_noError.
                m_noError = BebopInterface.setMeasurement("DECODE");
            }
            else
            {
                m_noError = BebopInterface.setMeasurement("EVM");
            }

            //GetParameterData
            m_noError = BebopInterface.getParameterData(m_parameterData, true);
            // An abort during getParameterData skips the edit, the send and the init call below.
            if (!m_aborted)
            {
                lock (m_lock)
                {
                    //Put necessary parameters in m_parameterData
                    m_parameterData[BebopNameStrings.AntiAliasingFilteringFlag] = m_Variables[NameStrings.AntiAliasingFilteringFlag].Value;
                    // Each setting is read under its NameStrings key and stored under the engine
                    // key with the same text, keeping its boxed type, so the engine receives
                    // floats, ints, bools and strings as registered.
                    m_parameterData[BebopNameStrings.StandardSetup] = m_Variables[NameStrings.StandardSetup].Value;
                    m_parameterData[BebopNameStrings.FlexModulationFormat] = m_Variables[NameStrings.FlexModulationFormat].Value;
                    m_parameterData[BebopNameStrings.CodeWordLength] = m_Variables[NameStrings.CodeWordLength].Value;
                    m_parameterData[BebopNameStrings.SamplingFrequency] = m_Variables[NameStrings.SamplingFrequency].Value;
                    m_parameterData[BebopNameStrings.MeasFilterType] = m_Variables[NameStrings.MeasFilterType].Value;
                    m_parameterData[BebopNameStrings.RefFilterType] = m_Variables[NameStrings.RefFilterType].Value;
                    m_parameterData[BebopNameStrings.Alpha] = m_Variables[NameStrings.Alpha].Value;
                    m_parameterData[BebopNameStrings.SymbolRate] = m_Variables[NameStrings.SymbolRate].Value;
                    m_parameterData[BebopNameStrings.ResultLengthInSymbol] = m_Variables[NameStrings.ResultLengthInSymbol].Value;
                    m_parameterData[BebopNameStrings.SyncMode] = m_Variables[NameStrings.SyncMode].Value;
                    m_parameterData[BebopNameStrings.SamplesPerSymbol] = m_Variables[NameStrings.SamplesPerSymbol].Value;
                    m_parameterData[BebopNameStrings.EqualizerOn] = m_Variables[NameStrings.EqualizerOn].Value;
                    m_parameterData[BebopNameStrings.EqualizerOutputOn] = m_Variables[NameStrings.EqualizerOutputOn].Value;
                    m_parameterData[BebopNameStrings.EqualizerReset] = m_Variables[NameStrings.EqualizerReset].Value;
                    m_parameterData[BebopNameStrings.EqualizerHold] = m_Variables[NameStrings.EqualizerHold].Value;
                    m_parameterData[BebopNameStrings.EqualizerLengthInSymbol] = m_Variables[NameStrings.EqualizerLengthInSymbol].Value;
                    m_parameterData[BebopNameStrings.EqualizerAdaptationConstant] = m_Variables[NameStrings.EqualizerAdaptationConstant].Value;
                    m_parameterData[BebopNameStrings.EvmRefPowerAsRMS] = m_Variables[NameStrings.EvmRefPowerAsRMS].Value;
                    m_parameterData[BebopNameStrings.SpectralInversionFlag] = m_Variables[NameStrings.SpectralInversionFlag].Value;
                    m_parameterData[BebopNameStrings.SyncTimingAdjust] = m_Variables[NameStrings.SyncTimingAdjust].Value;
                    m_parameterData[BebopNameStrings.MAryModemPhaseOffset] = m_Variables[NameStrings.MAryModemPhaseOffset].Value;

                    m_parameterData[BebopNameStrings.NullTSPacketFlag] = m_Variables[NameStrings.NullTSPacketFlag].Value;
                    m_parameterData[BebopNameStrings.LowSNREnhancementOn] = m_Variables[NameStrings.LowSNREnhancementOn].Value;

                    m_parameterData[BebopNameStrings.ClockErrorEstimationFlag] = m_Variables[NameStrings.ClockErrorEstimationFlag].Value;
                    m_parameterData[BebopNameStrings.ClockErrorCompensationFlag] = m_Variables[NameStrings.ClockErrorCompensationFlag].Value;

                    m_parameterData[BebopNameStrings.IfFilterBandwidth] = m_Variables[NameStrings.IfFilterBandwidth].Value;
                    m_parameterData[BebopNameStrings.IfFilteringFlag] = m_Variables[NameStrings.IfFilteringFlag].Value;
                    // Interleaving and parity check settings apply only to J83B decoding
                    if ((bool)m_Variables[NameStrings.IsJ83B].Value &&
                        (bool)m_Variables[NameStrings.IsDecoding].Value &&
                        ((int)m_Variables[NameStrings.CodeWordLength].Value != 10))
                    {

                        // The parity entry is taken from the engine's own table and cast to
                        // ManagedBitVector, so getParameterData must have supplied it under that
                        // key. Only its Data is replaced, by the bool array held in m_Variables.
                        m_parameterData[BebopNameStrings.InterleavingLevel] = m_Variables[NameStrings.InterleavingLevel].Value;
                        ((ManagedBitVector)m_parameterData[BebopNameStrings.ParityCheckMatrixV]).Data = m_Variables[NameStrings.ParityCheckMatrixV].Value;
                    }
                    // Decoding beyond 50000 symbols turns EVM and spectrum estimation off, and
                    // every other case turns both on. The spectrum flag is written only when the
                    // engine's table already has that key, so no new key is added to what
                    // setParameterData sends.
                    if ((bool)m_Variables[NameStrings.IsDecoding].Value)
                    {
                        if ((int)m_Variables[NameStrings.ResultLengthInSymbol].Value > MAX_NUM_OF_MER_CALC)
                        {
                            // This matches ExecuteTask, which publishes MER sentinels in the same
                            // case because no EVM data is produced for it.
                            m_parameterData[BebopNameStrings.SkipEvmCalculation] = true;
                            if (m_parameterData.ContainsKey(BebopNameStrings.SpectrumEstimationFlag))
                            {
                                m_parameterData[BebopNameStrings.SpectrumEstimationFlag] = false;
                            }
                        }
                        else
                        {
                            m_parameterData[BebopNameStrings.SkipEvmCalculation] = false;
                            if (m_parameterData.ContainsKey(BebopNameStrings.SpectrumEstimationFlag))
                            {
                                m_parameterData[BebopNameStrings.SpectrumEstimationFlag] = true;
                            }
                        }
                    }
                    else
                    {
                        m_parameterData[BebopNameStrings.SkipEvmCalculation] = false;
                        if (m_parameterData.ContainsKey(BebopNameStrings.SpectrumEstimationFlag))
                        {
                            m_parameterData[BebopNameStrings.SpectrumEstimationFlag] = true;
                        }
                    }
                    // Sent in every mode, after the mode-dependent flags.
                    m_parameterData[BebopNameStrings.EnableDataSplitForSync] = m_Variables[NameStrings.EnableDataSplitForSync].Value;
                    m_parameterData[BebopNameStrings.DataBlockSizeInSymbol] = m_Variables[NameStrings.DataBlockSizeInSymbol].Value;

                    // Put the data in Bebop
                    m_noError = BebopInterface.setParameterData(m_parameterData);
                }
            }

            //Call Init in Bebop
            if (!m_aborted)
            {
                // init runs after setParameterData, so the engine starts from the table just sent.
                // It is skipped if an abort arrived during the send.
                bool retval = BebopInterface.init();
            }
        }

        //Virtual so ATSC9779ModulQamBebopHandler  can overload the function
        public virtual void SetInputData()
        {
            // Marks the buffer as complex and sets Length to 2 × AcquisitionPoints floats starting
            // at index 0; for example, 20000 points give 40000. Data is passed as stored, and its
            // real length is not compared with that count here.
            m_inputDataVector.Data = m_Variables[NameStrings.Data].Value;
            m_inputDataVector.Type = "Complex";
  
            // Length as measured in the I and Q separately
            int acqPoints = (int)m_Variables[NameStrings.AcquisitionPoints].Value;
            m_inputDataVector.Length = acqPoints * 2;
            m_inputDataVector.DataStartIndex = 0;
            // The wrapper is passed as an object and sent only when no abort is pending. This
            // method does not take m_lock.
            Object inputDataVectorAsObject = m_inputDataVector;
            if (!m_aborted)
            {
                m_noError = BebopInterface.setInputData(NameStrings.VariableSampledV, inputDataVectorAsObject);
            }
        }

        /// <summary>
        /// Rebuilds m_outputData from scratch. Each vector output gets a fresh ManagedVector whose
        /// Data is the matching private segment. Each scalar gets a typed seed, 0.0 for doubles, 0
        /// for ints, 0.0f for floats, false or -1, so a value the engine leaves alone still unboxes
        /// in the getters. m_symbolMERV is not listed, because CalculateMER fills it locally.
        /// </summary>
        private void AddElementsOutputData()
        {
            // MUST CLEAR THE m_outputData every time in order to update any array size information
            m_outputData.Clear();

            //
            // Add elements to the m_outputData hash table
            // the BebopDispatcher knows which output variables to fill with data
            // by the String name you specify and this name must be the same as specified
            // in the Bebop code.  This is why unfortunately the variables are sometimes 
            // initialized with a null value, but the name of the variable is all that is important.
            // Once we pull the vector and add it to our variables, the up stream code will need to check for NULL
            //
            ManagedVector symbolModulationMapV = new ManagedVector();
            ManagedVector symbolCompensatedMeasuredV = new ManagedVector();
            ManagedVector symbolEVMV = new ManagedVector();
            ManagedVector symbolMagnitudeErrorV = new ManagedVector();
            ManagedVector symbolPhaseErrorV = new ManagedVector();
            ManagedVector symbolReferenceV = new ManagedVector();
            ManagedVector symbolNormalizedMeasV = new ManagedVector();
            ManagedVector symbolNormalizedRefV = new ManagedVector();
            ManagedVector channelFrequencyResponseV = new ManagedVector();
            ManagedVector channelResponseV = new ManagedVector();

            // The wrappers refer to the segments allocated in PrepareResources. CalculateMER later
            // reads m_symbolNormalizedMeasV and m_symbolNormalizedRefV directly, not through these
            // wrappers.
            symbolModulationMapV.Data = m_symbolModulationMapV;
            symbolCompensatedMeasuredV.Data = m_symbolCompensatedMeasuredV;
            symbolEVMV.Data = m_symbolEVMV;
            symbolMagnitudeErrorV.Data = m_symbolMagnitudeErrorV;
            symbolPhaseErrorV.Data = m_symbolPhaseErrorV;
            symbolReferenceV.Data = m_symbolReferenceV;
            symbolNormalizedMeasV.Data = m_symbolNormalizedMeasV;
            symbolNormalizedRefV.Data = m_symbolNormalizedRefV;
            channelFrequencyResponseV.Data = m_channelFrequencyResponseV;
            channelResponseV.Data = m_channelResponseV;

            m_outputData.Add(BebopNameStrings.ModulationSymbolMapV, symbolModulationMapV);
            m_outputData.Add(BebopNameStrings.SymbolCompensatedMeasuredV, symbolCompensatedMeasuredV);
            m_outputData.Add(BebopNameStrings.SymbolEVMV, symbolEVMV);
            m_outputData.Add(BebopNameStrings.SymbolMagnitudeErrorV, symbolMagnitudeErrorV);
            m_outputData.Add(BebopNameStrings.SymbolPhaseErrorV, symbolPhaseErrorV);
            m_outputData.Add(BebopNameStrings.SymbolReferenceV, symbolReferenceV);
            m_outputData.Add(BebopNameStrings.SymbolNormalizedMeasV, symbolNormalizedMeasV);
            m_outputData.Add(BebopNameStrings.SymbolNormalizedRefV, symbolNormalizedRefV);
            // Added here in every case. Setup then removes these two entries when the equalizer is
            // off.
            m_outputData.Add(BebopNameStrings.ChannelFrequencyResponseV, channelFrequencyResponseV);
            m_outputData.Add(BebopNameStrings.ChannelResponseV, channelResponseV);
 
            //Init to non NULL values so up stream code can treat them as doubles

            m_outputData.Add(BebopNameStrings.SymbolRmsEVM, 0.0);

            m_outputData.Add(BebopNameStrings.SymbolPeakEVM, 0.0);
            m_outputData.Add(BebopNameStrings.SymbolPeakEVMIndex, 0);
            m_outputData.Add(BebopNameStrings.SymbolRmsMagnitudeError, 0.0);
            m_outputData.Add(BebopNameStrings.SymbolPeakMagnitudeError, 0.0);
            m_outputData.Add(BebopNameStrings.SymbolPeakMagErrorIndex, 0);
            m_outputData.Add(BebopNameStrings.SymbolRmsPhaseError, 0.0);
            m_outputData.Add(BebopNameStrings.SymbolPeakPhaseError, 0.0);
            m_outputData.Add(BebopNameStrings.SymbolPeakPhaseErrorIndex, 0);
            m_outputData.Add(BebopNameStrings.SymbolRmsFrequencyError, 0.0);
            m_outputData.Add(BebopNameStrings.SymbolQuadError, 0.0);
            m_outputData.Add(BebopNameStrings.SymbolGainImbalance, 0.0);
            m_outputData.Add(BebopNameStrings.SymbolIQOffset, 0.0);
            m_outputData.Add(BebopNameStrings.SymbolSNR, 0.0);
            // ClkErrorInHz and EqualizerRmsError are seeded as floats, and the other scalars here
            // are doubles or ints. A seed of the wrong type would make the matching getter throw
            // after the copy.
            m_outputData.Add(BebopNameStrings.ClkErrorInHz, 0.0f);
            m_outputData.Add(BebopNameStrings.EqualizerRmsError, 0.0f);

            m_outputData.Add(BebopNameStrings.BitErrCountAfterRS, 0.0);
            m_outputData.Add(BebopNameStrings.BitErrCountBeforeRS, 0.0);
            m_outputData.Add(BebopNameStrings.CodedBitCountBeforeRS, 0.0);
            m_outputData.Add(BebopNameStrings.PacketCountBeforeRS, 0.0);
            m_outputData.Add(BebopNameStrings.PacketErrorCountAfterRS, 0.0);
            m_outputData.Add(BebopNameStrings.SyncWordFound, false);
            m_outputData.Add(BebopNameStrings.ActualResultLengthInSymbol, 0);

            // These four use NameStrings keys, whose text equals the BebopNameStrings entries.
            // ExecuteTask reads them back with the same NameStrings keys.
            m_outputData.Add(NameStrings.InterleaverControlWord, -1);
            m_outputData.Add(NameStrings.MpegSyncDetFlag, false);
            m_outputData.Add(NameStrings.NumUsefulRSBlocks, 0);
            m_outputData.Add(NameStrings.TrellisPhaseLockFlag, false);
        }

        /// <summary>
        /// Selects the engine mediator. It is skipped when no interface is attached, so Initialize
        /// and PrepareResources can run without one.
        /// </summary>
        private void InitBebopInterface()
        {
            if( BebopInterface != null )
                BebopInterface.setMediator("FlexDemod");
        }
        
        /// <summary>
        /// Empties the parameter, output and hardware tables. Callers that need outputs afterwards
        /// must call AddElementsOutputData, as Initialize and PrepareResources do; otherwise
        /// getOutputData has no keys to fill.
        /// </summary>
        public void ClearBebopInterface()
        {
            m_parameterData.Clear();
            m_outputData.Clear();
            m_hwSetupData.Clear();
        }

        #endregion Utility Method
		/// <summary>
		/// Runs on the engine thread when "Execute" is signalled, or in Execute in sync mode. It
		/// applies the settings only after a restart, feeds the samples, runs the engine, then
		/// copies outputs into m_Variables under m_lock. OnCompleted is always raised unless the
		/// method returns early on abort.
		/// </summary>
		public void ExecuteTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "DigitalCATVEvmBebopHandler");

            // Apply runs only on the first task after a restart. The flag is cleared even if Apply
            // returned early on an abort, and Setup sets it again.
            if (m_isRestarted)
            {
                Apply();
            }
            m_isRestarted = false;

            // Input is sent on every run, so Data and AcquisitionPoints may change between runs
            // without a restart.
            SetInputData();

            // Execute
            m_noError = BebopInterface.go();
            // status becomes true when go() reports failure. The error code is then fetched from
            // the engine, and the result copy below is skipped.
            bool status = false;

            if (!m_noError)
            {
                int errorCode = BebopInterface.reportError();
                status = true;
            }

            // An abort during go() returns here without reading outputs or raising OnCompleted, so
            // an async caller gets no completion for this run.
            if (m_aborted)
                return;
            //GetOutputData
            m_noError = BebopInterface.getOutputData(m_outputData, false);
            
            // A late abort, after getOutputData, skips the copy but still reaches OnCompleted.
            if (m_aborted)
            {
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "DigitalCATVEvmBebopHandler");
            }
            else
            {
                // Results are copied only when getOutputData succeeded, and the inner check also
                // requires that go() did not fail. Otherwise m_Variables keeps the previous run's
                // values.
                if (m_noError)
                {
                    lock (m_lock)
                    {
                        if (!status)
                        {
                            // Get new output data from m_outputData
                            m_Variables[NameStrings.ActualResultLengthInSymbol].Value =
                                m_outputData[BebopNameStrings.ActualResultLengthInSymbol];

                            // The vector entries are cast to ManagedVector, so every key read here
                            // must still be in m_outputData as AddElementsOutputData added it.
                            m_Variables[NameStrings.ModulationSymbolMapV].Value = ((ManagedVector)m_outputData[BebopNameStrings.ModulationSymbolMapV]).Data;
                            m_Variables[NameStrings.SymbolCompensatedMeasuredV].Value = ((ManagedVector)m_outputData[BebopNameStrings.SymbolCompensatedMeasuredV]).Data;
                            m_Variables[NameStrings.SymbolEVMV].Value = ((ManagedVector)m_outputData[BebopNameStrings.SymbolEVMV]).Data;
                            m_Variables[NameStrings.SymbolMagnitudeErrorV].Value = ((ManagedVector)m_outputData[BebopNameStrings.SymbolMagnitudeErrorV]).Data;
                            m_Variables[NameStrings.SymbolPhaseErrorV].Value = ((ManagedVector)m_outputData[BebopNameStrings.SymbolPhaseErrorV]).Data;
                            m_Variables[NameStrings.SymbolReferenceV].Value = ((ManagedVector)m_outputData[BebopNameStrings.SymbolReferenceV]).Data;
                            m_Variables[NameStrings.SymbolNormalizedMeasV].Value = ((ManagedVector)m_outputData[BebopNameStrings.SymbolNormalizedMeasV]).Data;
                            m_Variables[NameStrings.SymbolNormalizedRefV].Value = ((ManagedVector)m_outputData[BebopNameStrings.SymbolNormalizedRefV]).Data;

                            // Skipped when the equalizer is off, matching Setup, which removed
                            // these two entries from m_outputData.
                            if ((bool)m_Variables[NameStrings.EqualizerOn].Value)
                            {
                                m_Variables[NameStrings.ChannelFrequencyResponseV].Value = ((ManagedVector)m_outputData[BebopNameStrings.ChannelFrequencyResponseV]).Data;
                                m_Variables[NameStrings.ChannelResponseV].Value = ((ManagedVector)m_outputData[BebopNameStrings.ChannelResponseV]).Data;
                            }

                            //RMS Symbol EVM and and normalized version
                            m_Variables[NameStrings.SymbolRmsEVM].Value = m_outputData[BebopNameStrings.SymbolRmsEVM];

                            //Peak Symbol EVM and normalized version
                            m_Variables[NameStrings.SymbolPeakEVM].Value = m_outputData[BebopNameStrings.SymbolPeakEVM];
                            m_Variables[NameStrings.SymbolPeakEVMIndex].Value = m_outputData[BebopNameStrings.SymbolPeakEVMIndex];

                            //RMS Symbol Magnitude Error and normalized version
                            m_Variables[NameStrings.SymbolRmsMagnitudeError].Value = m_outputData[BebopNameStrings.SymbolRmsMagnitudeError];
                                    
                            //Peak Symbol Magnitude Error and normalized version
                            m_Variables[NameStrings.SymbolPeakMagnitudeError].Value = m_outputData[BebopNameStrings.SymbolPeakMagnitudeError];
                            m_Variables[NameStrings.SymbolPeakMagErrorIndex].Value = m_outputData[BebopNameStrings.SymbolPeakMagErrorIndex];

                            //RMS Symbol Phase Error and normalized version
                            m_Variables[NameStrings.SymbolRmsPhaseError].Value = m_outputData[BebopNameStrings.SymbolRmsPhaseError];

                            //Peak Symbol Phase Error and normalized version
                            m_Variables[NameStrings.SymbolPeakPhaseError].Value = m_outputData[BebopNameStrings.SymbolPeakPhaseError];
                            m_Variables[NameStrings.SymbolPeakPhaseErrorIndex].Value = m_outputData[BebopNameStrings.SymbolPeakPhaseErrorIndex];

                            // Symbol Frequency Error and normalized version
                            m_Variables[NameStrings.SymbolRmsFrequencyError].Value = m_outputData[BebopNameStrings.SymbolRmsFrequencyError];

                            // Symbol
                            m_Variables[NameStrings.SymbolIQOffset].Value = m_outputData[BebopNameStrings.SymbolIQOffset];

                            //Symbol Quad Error
                            m_Variables[NameStrings.SymbolQuadError].Value = m_outputData[BebopNameStrings.SymbolQuadError];

                            //Symbol Gain Imbalance
                            m_Variables[NameStrings.SymbolGainImbalance].Value = m_outputData[BebopNameStrings.SymbolGainImbalance];

                            // SNR
                            m_Variables[NameStrings.SymbolSNR].Value = m_outputData[BebopNameStrings.SymbolSNR];

                            // symbol clock rate error estimation
                            m_Variables[NameStrings.ClkErrorInHz].Value = m_outputData[BebopNameStrings.ClkErrorInHz];

                            //IQ Equalizer rms error
                            m_Variables[NameStrings.EqualizerRmsError].Value = m_outputData[BebopNameStrings.EqualizerRmsError];

                            // Decoding counters and flags. The last five are read with NameStrings
                            // keys, which have the same text as the engine names.
                            m_Variables[NameStrings.BitErrCountAfterRS].Value = m_outputData[BebopNameStrings.BitErrCountAfterRS];
                            m_Variables[NameStrings.BitErrCountBeforeRS].Value = m_outputData[BebopNameStrings.BitErrCountBeforeRS];
                            m_Variables[NameStrings.CodedBitCountBeforeRS].Value = m_outputData[BebopNameStrings.CodedBitCountBeforeRS];
                            m_Variables[NameStrings.PacketCountBeforeRS].Value = m_outputData[BebopNameStrings.PacketCountBeforeRS];
                            m_Variables[NameStrings.PacketErrorCountAfterRS].Value = m_outputData[BebopNameStrings.PacketErrorCountAfterRS];
                            m_Variables[NameStrings.SyncWordFound].Value = m_outputData[BebopNameStrings.SyncWordFound];
                            m_Variables[NameStrings.InterleaverControlWord].Value = m_outputData[NameStrings.InterleaverControlWord];
                            m_Variables[NameStrings.MpegSyncDetFlag].Value = m_outputData[NameStrings.MpegSyncDetFlag];
                            m_Variables[NameStrings.MpegTSBytesV].Value = m_outputData[NameStrings.MpegTSBytesV];
                            m_Variables[NameStrings.NumUsefulRSBlocks].Value = m_outputData[NameStrings.NumUsefulRSBlocks];
                            m_Variables[NameStrings.TrellisPhaseLockFlag].Value = m_outputData[NameStrings.TrellisPhaseLockFlag];


                            // MER follows the same split as Apply. Decoding more than 50000
                            // symbols, which also exceeds the capacity of m_symbolMERV, publishes
                            // the sentinels. Any other run computes MER from the normalized
                            // vectors while m_lock is still held.
                            if ((bool)m_Variables[NameStrings.IsDecoding].Value)
                            {
                                if ((int)m_Variables[NameStrings.ResultLengthInSymbol].Value <= MAX_NUM_OF_MER_CALC)
                                {
                                    CalculateMER();
                                }
                                else
                                {
                                    m_Variables[NameStrings.SymbolRmsMER].Value = m_inactiveValue_Double;
                                    m_Variables[NameStrings.SymbolPeakMER].Value = m_inactiveValue_Double;
                                    m_Variables[NameStrings.SymbolPeakMERIndex].Value = m_inactiveValue_Int;
                                    m_Variables[NameStrings.SymbolMERV].Value = _initArraySegF;
                                }
                            }
                            else
                            {
                                CalculateMER();
                            }
                        }
                    }
                }
            }
            // Reached after success, after engine failure and after a late abort alike, so
            // listeners must check the results themselves.
            OnCompleted();
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "DigitalCATVEvmBebopHandler");
        }
        

        private void CalculateMER()
        {
            // Mismatched lengths return without touching m_Variables, so the previous MER results
            // stay published.
            if (m_symbolNormalizedMeasV.Length != m_symbolNormalizedRefV.Length)
            {
                return;
            }

            // Each symbol takes two floats, so 1600 floats give 800 symbols. With an odd length,
            // the integer division drops the last float.
            int vectorSize = m_symbolNormalizedRefV.Length / 2;
            // Sized to the symbol count, within the 50000 values PrepareResources reserved.
            m_symbolMERV.Resize(vectorSize);

            double peakMER = 0.0;
            int peakMERIndex = 0;
            double mer_Denominator = 0;
            double mer_Numerator = 0;
            double it_Denominator = 0;
            // Total reference power. For example, reference points (1,0) and (0,1) give 1 + 1 = 2.
            for (int i = 0; i < vectorSize; i++)
            {
                it_Denominator = m_symbolNormalizedRefV[2 * i] * m_symbolNormalizedRefV[2 * i] + m_symbolNormalizedRefV[2 * i + 1] * m_symbolNormalizedRefV[2 * i + 1];
                mer_Denominator += it_Denominator;
            }
            // Error power per symbol. With measured points (1.1,0) and (0,0.9) against that
            // reference, each symbol's error power is 0.01 and the total is 0.02.
            for (int i = 0; i < vectorSize; i++)
            {
                double realPart = m_symbolNormalizedMeasV[2 * i] - m_symbolNormalizedRefV[2 * i];
                double imagPart = m_symbolNormalizedMeasV[2 * i + 1] - m_symbolNormalizedRefV[2 * i + 1];
                it_Denominator = realPart * realPart + imagPart * imagPart;
                mer_Numerator += it_Denominator;
                // The strict comparison keeps the first index on ties, so in the example the peak
                // stays at index 0 with error power 0.01.
                if (peakMER < it_Denominator)
                {
                    peakMER = it_Denominator;
                    peakMERIndex = i;
                }

                // A symbol with zero error gets +Infinity instead of a division by zero. Zero
                // total reference power does the same for every symbol.
                if (it_Denominator == 0.0 || vectorSize == 0 || (mer_Denominator <= 0.0))
                {
                    m_symbolMERV[i] = float.PositiveInfinity;
                }
                else
                {
                    // Average reference power over this symbol's error power: 2 / 2 / 0.01 = 100,
                    // which is 20 dB in the example.
                    m_symbolMERV[i] = (float)(10.0 * Math.Log10(mer_Denominator / vectorSize / it_Denominator));
                }
            }
            // A run with no error power at all, including one with no symbols, publishes the
            // sentinels instead of an infinite or undefined MER.
            if (mer_Numerator != 0.0)
            {
                // RMS MER is total reference power over total error power, where the symbol count
                // cancels: 2 / 0.02 = 100, or 20 dB. Peak MER uses the largest error power, so it
                // is the lowest per-symbol MER. peakMER is positive here because mer_Numerator is.
                m_Variables[NameStrings.SymbolRmsMER].Value = 10.0 * Math.Log10(mer_Denominator / mer_Numerator);
                m_Variables[NameStrings.SymbolPeakMER].Value = 10.0 * Math.Log10(mer_Denominator / vectorSize / peakMER);
                m_Variables[NameStrings.SymbolPeakMERIndex].Value = peakMERIndex;
                m_Variables[NameStrings.SymbolMERV].Value = m_symbolMERV;
            }
            else
            {
                m_Variables[NameStrings.SymbolRmsMER].Value = m_inactiveValue_Double;
                m_Variables[NameStrings.SymbolPeakMER].Value = m_inactiveValue_Double;
                m_Variables[NameStrings.SymbolPeakMERIndex].Value = m_inactiveValue_Int;
                m_Variables[NameStrings.SymbolMERV].Value = _initArraySegF;
            }
        }
    }
}
#endregion DigitalCATVEvmBebopHandler Class
