using System;
using System.Linq;

using Agilent.SA.BackusDsp;
using Agilent.SA.Dsp;

using Agilent.SA.Types;


namespace Agilent.SA.MAC
{
    public partial class WlanEvmMac : MacIQMeasBase
    {
        
        /// <summary>
        /// Variable name strings
        /// </summary>
        public class NameStrings
        {
            /// <summary>
            /// WlanMacName
            /// </summary>
            public const string WlanMacName = "WlanMacName";
            /// <summary>
            /// RadioStd
            /// </summary>
            public const string RadioStd = "RadioStd";

            /// <summary>
            /// Bebop MFG Mediator Enable var
            /// </summary>
            public const string EnableBebopMFG = "Enable Bebop MFG Mediator";

            /// <summary>
            /// MeasOffset
            /// </summary>
            public const string MeasOffset = "MeasOffset";
            /// <summary>
            /// MaxRfEnvPower
            /// </summary>
            public const string MaxRfEnvPower = "MaxRfEnvPower";
            /// <summary>
            /// DoBurstSearching
            /// </summary>
            public const string DoBurstSearching = "DoBurstSearching";
            /// <summary>
            /// detAllBursts
            /// </summary>
            public const string DetAllBursts = "detAllBursts";
            /// <summary>
            /// detBurstNum
            /// </summary>
            public const string DetBurstNum = "detBurstNum";
            /// <summary>
            /// BurstIndex
            /// </summary>
            public const string BurstIndex = "BurstIndex";
            /// <summary>
            /// UseMcFilter
            /// </summary>
            public const string UseMcFilter = "UseMcFilter";
            
            /// <summary>
            /// McFilterPassBW
            /// </summary>
            public const string McFilterPassBW = "McFilterPassBW";
            /// <summary>
            /// McFilterTransBW
            /// </summary>
            public const string McFilterTransBW = "McFilterTransBW";
            /// <summary>
            /// ignoreInvalidBurst
            /// </summary>
            public const string IgnoreInvalidBurst = "ignoreInvalidBurst";
            /// <summary>
            /// EvmNoiseCorrection
            /// </summary>
            public const string EvmNoiseCorrection = "EvmNoiseCorrection";

            /// <summary>
            /// FrequencySegment1
            /// </summary>
            public const string FrequencySegment1 = "FrequencySegment1";

            /// <summary>
            /// FrequencySegment2
            /// </summary>
            public const string FrequencySegment2 = "FrequencySegment2";

            /// <summary>
            /// SegmentNum
            /// </summary>
            public const string SegmentNum = "SegmentNum";

            /// <summary>
            /// ActualIFBWSegm2
            /// </summary>
            public const string ActualIFBWSegm2 = "ActualIFBWSegm2";

            /// <summary>
            /// ActualAcquisitionPointsSegm2
            /// </summary>
            public const string ActualAcquisitionPointsSegm2 = "ActualAcquisitionPointsSegm2";

            /// <summary>
            /// SampleIntervalSegm2
            /// </summary>
            public const string SampleIntervalSegm2 = "SampleIntervalSegm2";

            /// <summary>
            /// ActualAcqTimeSegm2
            /// </summary>
            public const string ActualAcqTimeSegm2 = "ActualAcqTimeSegm2";

            /// <summary>
            /// OFDM11acTwo80AvoidImage
            /// </summary>
            public const string OFDM11acTwo80AvoidImage = "OFDM11acTwo80AvoidImage";

            // OFDM inputs
            /// <summary>
            /// ofdmDataModAuto
            /// </summary>
            public const string OfdmDataModAuto = "ofdmDataModAuto";
            /// <summary>
            /// ofdmDataModFmtIn
            /// </summary>
            public const string OfdmDataModFmtIn = "ofdmDataModFmtIn";
            /// <summary>
            /// fofdmDataModSel
            /// </summary>
            public const string OfdmDataModSel = "fofdmDataModSel";
            /// <summary>
            /// ofdmEqTraining
            /// </summary>
            public const string OfdmEqTraining = "ofdmEqTraining";
            /// <summary>
            /// ofdmFromHTSIG
            /// </summary>
            public const string OfdmFromHtsig = "ofdmFromHTSIG";
            /// <summary>
            /// ofdmGuardIntervalLength
            /// </summary>
            public const string OfdmGuardIntervalLength = "ofdmGuardIntervalLength";
            /// <summary>
            /// ofdmIQNormalize
            /// </summary>
            public const string OfdmIqNormalize = "ofdmIQNormalize";
            /// <summary>
            /// ofdmIQCompensation
            /// </summary>
            public const string OfdmIqCompensation = "ofdmIQCompensation";
            /// <summary>
            /// ofdmIqGainImbalanceCompensation
            /// </summary>
            public const string OfdmIqGainImbalanceCompensation = "ofdmIqGainImbalanceCompensation";
            /// <summary>
            /// ofdmIqQuadratureErrorCompensation
            /// </summary>
            public const string OfdmIqQuadratureErrorCompensation = "ofdmIqQuadratureErrorCompensation";
            /// <summary>
            /// ofdmIqTimingSkewCompensation
            /// </summary>
            public const string OfdmIqTimingSkewCompensation = "ofdmIqTimingSkewCompensation";
            /// <summary>
            /// ofdmMaximumResultLength
            /// </summary>
            public const string OfdmMaximumResultLength = "ofdmMaximumResultLength";
            /// <summary>
            /// ofdmMeasInt
            /// </summary>
            public const string OfdmMeasInterval = "ofdmMeasInt";
            /// <summary>
            /// ofdmMeasOffset
            /// </summary>
            public const string OfdmMeasOffset = "ofdmMeasOffset";
            /// <summary>
            /// ofdmMirrorFreq
            /// </summary>
            public const string OfdmMirrorFreq = "ofdmMirrorFreq";
            /// <summary>
            /// ofdmResultLengthAuto
            /// </summary>
            public const string OfdmResultLengthAuto = "ofdmResultLengthAuto";
            /// <summary>
            /// ofdmResultLengthIn
            /// </summary>
            public const string OfdmResLenIn = "ofdmResultLengthIn";
            /// <summary>
            /// ofdmSearchLength
            /// </summary>
            public const string OfdmSearchLength = "ofdmSearchLength";
            /// <summary>
            /// ofdmSamplingFrequency
            /// </summary>
            public const string OfdmSmpFreq = "ofdmSamplingFrequency";
            /// <summary>
            /// ofdmStd
            /// </summary>
            public const string OfdmStd = "ofdmStd";
            /// <summary>
            /// ofdmSubcarrierIndex
            /// </summary>
            public const string OfdmSubcarrierIndex = "ofdmSubcarrierIndex";
            /// <summary>
            /// ofdmSubcarrierSelect
            /// </summary>
            public const string OfdmSubcarrierSel = "ofdmSubcarrierSelect";
            /// <summary>
            /// ofdmSubcarrierSpacing
            /// </summary>
            public const string OfdmSubcarrierSpacing = "ofdmSubcarrierSpacing";
            /// <summary>
            /// ofdmHESubcarrierSpacing
            /// </summary>
            public const string OfdmHESubcarrierSpacing = "ofdmHESubcarrierSpacing";
            /// <summary>
            /// ofdmSymbolTimeAdjust
            /// </summary>
            public const string OfdmSymTimeAdj = "ofdmSymbolTimeAdjust";
            /// <summary>
            /// ofdmSymbolTimeAdjustSel
            /// </summary>
            public const string OfdmSymTimeAdjSel = "ofdmSymbolTimeAdjustSel";
            /// <summary>
            /// ofdmSyncType
            /// </summary>
            public const string OfdmSyncType = "ofdmSyncType";
            /// <summary>
            /// ofdmTrkAmp
            /// </summary>
            public const string OfdmTrkAmp = "ofdmTrkAmp";
            /// <summary>
            /// ofdmTrkPhase
            /// </summary>
            public const string OfdmTrkPhase = "ofdmTrkPhase";
            /// <summary>
            /// ofdmTrkTiming
            /// </summary>
            public const string OfdmTrkTiming = "ofdmTrkTiming";
            /// <summary>
            /// ofdmTrkMode
            /// </summary>
            public const string OfdmTrkMode = "ofdmTrkMode";
            /// <summary>
            /// ofdmFFTLength
            /// </summary>
            public const string OfdmFftLength = "ofdmFFTLength";
           
            /// <summary>
            /// ofdmGuardIntervalSel
            /// </summary>
            public const string OfdmGuardIntervalSel = "ofdmGuardIntervalSel";
            /// <summary>
            /// ofdmUndoEq
            /// </summary>
            public const string OfdmUndoEq = "ofdmUndoEq";
            /// <summary>
            /// OfdmCarrIQEst
            /// </summary>
            public const string OfdmCarrIQEst = "OfdmCarrIQEst";
            /// <summary>
            /// enable decode of Bebop's analysis
            /// </summary>
            public const string OfdmEnableDecode = "ofdmEnableDecode";

            /// <summary>
            /// OFDM112ac MIMO Usage Type
            /// </summary>
            public const string Ofdm11acMIMOUsageType = "ofdm11acMIMOUsageType";

            /// <summary>
            /// OFDM11ac TX Chans
            /// </summary>
            public const string Ofdm11acTxChans = "ofdm11acTxChans";

            /// <summary>
            /// OFDM11ac Streams
            /// </summary>
            public const string Ofdm11acStreams = "ofdm11acStreams";

            /// <summary>
            /// OFDM11ac User Select
            /// </summary>
            public const string Ofdm11acUserSel = "ofdm11acUserSel";
            /// <summary>
            /// OFDM11ac Freq Sync
            /// </summary>
            public const string Ofdm11acFreqSync = "ofdm11acFreqSync";

            /// <summary>
            /// OFDM11ac Smooth Eq Filt
            /// </summary>
            public const string SmoothEqFilt = "SmoothEqFilter";

            /// <summary>
            /// OFDM11ac Smooth Eq Filt Length
            /// </summary>
            public const string SmoothEqFiltLen = "SmoothEqFiltLen";

            /// <summary>
            /// OFDM11ac Eq Use L-LTF for MIMO Only
            /// </summary>
            public const string EqUseLLtf = "EqUseLLtf";

            /// <summary>
            /// OFDM11ac Enable or Disable symbol clock error compensation
            /// </summary>
            public const string SymClkErrCompensate = "SymClkErrCompensate";
            /// <summary>
            /// OFDM11ax HE-LTF Mode for 11ax measurement
            /// </summary>
            public const string Ofdm11axHELTFMode = "ofdm11axHELTFMode";
            /// <summary>
            /// OFDM11ax HE-LTF Symbol Mode selection at measurement configuration
            /// </summary>
            public const string Ofdm11axHELTFModeSel = "ofdm11axHELTFModeSel";
            /// <summary>
            /// Check if 160 MHz channel bandwidth is 2 x 80 MHz segment or not
            /// </summary>
            public const string Ofdm11axIsR80M = "ofdm11axIsR80M";
            /// <summary>
            /// RU allocation scheme configured by user (for 11ax measurement)
            /// </summary>
            public const string Ofdm11axRuAllocation = "ofdm11axRuAllocation";

            /// <summary>
            /// Vector size scheme available in RU allocation
            /// </summary>
            public const string Ofdm11axRuSizeV = "Vector-RU Size";
            /// <summary>
            /// Vector state scheme available in RU allocation
            /// </summary>
            public const string Ofdm11axRuStateV = "Vector-RU State";
            /// <summary>
            /// Vector scheme for number of users per each RU available in RU allocation
            /// </summary>
            public const string Ofdm11axNumOfUsersPerRuV = "Vector-Number of Users Per each RU";
            /// <summary>
            /// Vector scheme for number of tx chains per each RU available in RU allocation
            /// </summary>
            public const string Ofdm11axNumOfTxChainsPerRuV = "Vector-Number of Tx Chains Per each RU";
            /// <summary>
            /// Vector scheme for number of STS per each RU available in RU allocation
            /// </summary>
            public const string Ofdm11axNumOfStsPerUserV = "Vector-Number of STS Per each user in each RU";
            /// <summary>
            /// Vector scheme for Modulation format per user available in RU allocation
            /// </summary>
            public const string Ofdm11axModulationFormatPerUserV = "Vector-Modulation Format Per each user in each RU";
            /// <summary>
            /// Vector scheme for Selected MCS per user available in RU allocation
            /// </summary>
            public const string Ofdm11axMcsPerUserV = "Vector-MCS Per each user in each RU";
            /// <summary>
            /// SIG-B Symbols measured (for 11ax measurement)
            /// </summary>
            public const string Ofdm11axSIGBSymbols = "SIG-B Symbols";
            // DSSS inputs
            /// <summary>
            /// DsssChipRate
            /// </summary>
            public const string DsssChipRate = "DsssChipRate";
            /// <summary>
            /// DsssClockAdjust
            /// </summary>
            public const string DsssClockAdjust = "DsssClockAdjust";
            /// <summary>
            /// DsssDataModAuto
            /// </summary>
            public const string DsssDataModAuto = "DsssDataModAuto";
            /// <summary>
            /// DsssDataModFmtIn
            /// </summary>
            public const string DsssDataModFmtIn = "DsssDataModFmtIn";
            /// <summary>
            /// DsssDescramble
            /// </summary>
            public const string DsssDescramble = "DsssDescramble";
            /// <summary>
            /// DsssEqFilter
            /// </summary>
            public const string DsssEqFilt = "DsssEqFilter";
            /// <summary>
            /// DsssEqFiltLen
            /// </summary>
            public const string DsssEqFiltLen = "DsssEqFiltLen";
            /// <summary>
            /// DsssEqFiltAlpha
            /// </summary>
            public const string DsssEqFiltAlpha = "DsssEqFiltAlpha";
            /// <summary>
            /// DsssIQNormalize
            /// </summary>
            public const string DsssIqNormalize = "DsssIQNormalize";
            /// <summary>
            /// DsssMeasFilter
            /// </summary>
            public const string DsssMeasFilter = "DsssMeasFilter";
            /// <summary>
            /// DsssMeasInterval
            /// </summary>
            public const string DsssMeasInterval = "DsssMeasInterval";
            /// <summary>
            /// DsssMeasOffset
            /// </summary>
            public const string DsssMeasOffset = "DsssMeasOffset";
            /// <summary>
            /// DsssMirrorFreq
            /// </summary>
            public const string DsssMirrorFreq = "DsssMirrorFreq";
            /// <summary>
            /// DsssRefFilter
            /// </summary>
            public const string DsssRefFilter = "DsssRefFilter";
            /// <summary>
            /// DsssResultLengthAuto
            /// </summary>
            public const string DsssResultLengthAuto = "DsssResultLengthAuto";
            /// <summary>
            /// DsssResLenIn
            /// </summary>
            public const string DsssResLenIn = "DsssResLenIn";
            /// <summary>
            /// DsssResLenMax
            /// </summary>
            public const string DsssResLenMax = "DsssResLenMax";
            /// <summary>
            /// DsssSearchLength
            /// </summary>
            public const string DsssSearchLength = "DsssSearchLength";
            /// <summary>
            /// DsssSmpFreq
            /// </summary>
            public const string DsssSmpFreq = "DsssSmpFreq";
            /// <summary>
            /// DsssTrkPhase
            /// </summary>
            public const string DsssTrkPhase = "DsssTrkPhase";
            /// <summary>
            /// DsssTrkPhaseLen
            /// </summary>
            public const string DsssTrkPhaseLen = "DsssTrkPhaseLen";

            /// <summary>
            /// ModScalerReslutsTableSegm2
            /// </summary>
            public const string ModScalerReslutsTableSegm2 = "ModScalerReslutsTableSegm2";

            /// <summary>
            /// ModScalerReslutsTable
            /// </summary>
            public const string ModScalerReslutsTable = "ModScalerReslutsTable";

            /// <summary>
            /// IqRawDataVr from Segment-1
            /// </summary>
            public const string IqRawDataVr = "IqRawDataVr";

            /// <summary>
            /// IqRawDataVr from Segment-2
            /// </summary>
            public const string IqRawDataSeg2Vr = "IqRawDataSeg2Vr";

            // Outputs
            /// <summary>
            /// CaptureSuccess
            /// </summary>
            public const string CaptureSuccess = "CaptureSuccess";

            /// <summary>
            /// SampleRate
            /// </summary>
            public const string SampleRate = "SampleRate";
            // EVM outputs

            /// <summary>
            /// EVMMeasuredDataV
            /// </summary>
            public const string EvmMeasuredDataV = "EVMMeasuredDataV";
            /// <summary>
            /// EVMReferenceV
            /// </summary>
            public const string EvmReferenceV = "EVMReferenceV";
            /// <summary>
            /// EVMVsCarrierV
            /// </summary>
            public const string EvmVsCarrierV = "EVMVsCarrierV";
            /// <summary>
            /// EVMVsSymbolV
            /// </summary>
            public const string EvmVsSymbolV = "EVMVsSymbolV";
            /// <summary>
            /// DemodBitsV
            /// </summary>
            public const string DemodBitsV = "DemodBitsV";
            /// <summary>
            /// The string values in this class are the keys that settings and results are stored
            /// and looked up under, so a value must stay exactly as it is even where it differs
            /// from its constant's name; only the constant name can be renamed freely.
            /// </summary>
            public const string Ofdm11nHtSigBitV = "OFDM11nHTSigBitV";
            public const string Ofdm11acVhtSigABitV = "Ofdm11acVhtSigABitV";
            public const string Ofdm11axHESigABitV = "Ofdm11axHESigABitV";
            /// <summary>
            /// Ofdm11axHESigBBitV1
            /// </summary>
            public const string Ofdm11axHESigBBitV1 = "Ofdm11axHESigBBitV1";
            /// <summary>
            /// Ofdm11axHESigBBitV2
            /// </summary>
            public const string Ofdm11axHESigBBitV2 = "Ofdm11axHESigBBitV2";
            /// <summary>
            /// Ofdm11acVhtSigBBitV
            /// </summary>
            public const string Ofdm11acVhtSigBBitV = "Ofdm11acVhtSigBBitV";
            /// <summary>
            /// Bit vector and burst information taken from the legacy SIG field.
            /// </summary>
            public const string Ofdm11nLSigBitV = "OFDM11nLSigBitV";
            public const string Ofdm11nBurstInfoV = "OFDM11nBurstInfoV";
            /// <summary>
            /// set of parameters unique to a user
            /// </summary>
            public const string Ofdm11acUserInfoV = "OFDM11acUserInfoV";
            /// <summary>
            /// DSSS result vectors: per-chip EVM, magnitude and phase error, then the demodulated
            /// bits split by preamble, header and total.
            /// </summary>
            public const string DsssEvmV = "DSSSEvmV";
            public const string DsssMagErrV = "DSSSMagErrV";
            public const string DsssPhaseErrV = "DSSSPhaseErrV";
            public const string DsssPreambleDemodBitsV = "DSSSPreambleDemodBitsV";
            public const string DsssHeaderDemodBitsV = "DSSSHeaderDemodBitsV";
            public const string DsssTotalDemodBitsV = "DSSSTotalDemodBitsV";

            /// <summary>
            /// Ofdm11nSubcarStdSig
            /// </summary>
            public const string Ofdm11nSubcarStdSig = "ofdm11nSubcarStdSIG";

            /// <summary>
            /// ActuralOfdmModeFormat
            /// </summary>
            public const string ActuralOfdmModeFormat = "ActuralOFDMModeFormat";
            /// <summary>
            /// ActuralDsssModeFormat
            /// </summary>
            public const string ActuralDsssModeFormat = "ActuralDSSSModeFormat";
            /// <summary>
            /// ActutalGuardInt
            /// </summary>
            public const string ActutalGuardInt = "ActutalGuardInt";
            /// <summary>
            /// Ofdm11nHtSigStat
            /// </summary>
            public const string Ofdm11nHtSigStat = "OFDM11nHTSIGStat";
            /// <summary>
            /// Ofdm11acVhtSigAStat
            /// </summary>
            public const string Ofdm11acVhtSigAStat = "Ofdm11acVhtSigAStat";
            /// <summary>
            /// Ofdm11axHESigAStat
            /// </summary>
            public const string Ofdm11axHESigAStat = "Ofdm11axHESigAStat";
            /// <summary>
            /// Ofdm11axHESigBStat
            /// </summary>
            public const string Ofdm11axHESigBStat = "Ofdm11axHESigBStat";
            /// <summary>
            /// Ofdm11acVhtSigBStat
            /// </summary>
            public const string Ofdm11acVhtSigBStat = "Ofdm11acVhtSigBStat";
            /// <summary>
            /// Ofdm11nLSigStat
            /// </summary>
            public const string Ofdm11nLSigStat = "OFDM11nLSIGStat";
            /// <summary>
            /// Ofdm11nStd
            /// </summary>
            public const string Ofdm11nStd = "OFDM11nStd";
            /// <summary>
            /// Ofdm11nStreamsOut
            /// </summary>
            public const string Ofdm11nStreamsOut = "OFDM11nStreamsOut";
            /// <summary>
            /// OFDMPreFreqErrV
            /// </summary>
            public const string OfdmPreFreqErrV = "OFDMPreFreqErrV";
            /// <summary>
            /// OfdmIqGainImbV
            /// </summary>
            public const string OfdmIqGainImbV = "OfdmIqGainImbV";
            /// <summary>
            /// OfdmIqQuarErrorV
            /// </summary>
            public const string OfdmIqQuarErrorV = "OfdmIqQuarErrorv";
            /// <summary>
            /// OfdmIqTimeSkewV
            /// </summary>
            public const string OfdmIqTimeSkewV = "OfdmIqTimeSkewV";
            
            /// <summary>
            /// The value starts with "fofdm" while the constant starts with "Ofdm", so the key does
            /// not follow the constant name.
            /// </summary>
            public const string Ofdm11nStatePos = "fofdmStatePosV";
            /// <summary>
            /// ofdm 11acTXBFCalAngleV
            /// </summary>
            public const string Ofdm11acTXBFCalAngleV = "ofdm11acTXBFCalAngleV";
            /// <summary>
            /// ofdm11acTXBFGain
            /// </summary>
            public const string Ofdm11acTXBFGain = "ofdm11acTXBFGain";
            /// <summary>
            /// ofdm11acTXBFCalMagV
            /// </summary>
            public const string Ofdm11acTXBFCalMagV = "ofdm11acTXBFCalMagV";
            /// <summary>
            /// ErrorsAndWarnings
            /// </summary>
            public const string ErrorsAndWarnings = "ErrorsAndWarnings";
            /// <summary>
            /// Raw SIG bits and MAC header output vectors.
            /// </summary>
            public const string SIGBitsVector = "SIGBitsVector";
            public const string MACHEADERVector = "MACHEADERVector";
            /// <summary>
            /// Ofdm11acStdMode
            /// </summary>
            public const string Ofdm11acStdMode = "ofdm11acStdMode";

            // 802.11ax specific output
            /// <summary>
            /// Index of RU where peak in-band emission is measured 
            /// </summary>
            public const string MaxInBandEmissionRuIdx = "MaxInBandEmissionRuIdx";
            /// <summary>
            /// Index of symbol which includes peak in-band emission 
            /// </summary>
            public const string MaxInBandEmissionSymbolIdx = "MaxInBandEmissionSymbolIdx";
            /// <summary>
            /// Peak In-band emission.
            /// </summary>
            public const string MaxInBandEmission = "MaxInBandEmission";
            /// <summary>
            /// Average In-band emission.
            /// </summary>
            public const string AvgInBandEmission = "AvgInBandEmission";
            /// <summary>
            /// Index of  activated RU where average In-band emission is measured.
            /// </summary>
            public const string Ofdm11axIbemActRuIdx = "ofdm11axIbemActRuIdx";
            /// <summary>
            /// In-band emission vector for RUs.
            /// </summary>
            public const string Ofdm11axInBandEmissionV = "ofdm11axInBandEmissionV";
            /// <summary>
            /// Unused tone EVM vector for RUs.
            /// </summary>
            public const string Ofdm11axUnusedToneEvmV = "ofdm11axUnusedToneEvmV";
            /// <summary>
            /// Vector of subcarrier type for each subcarrier corresponding to the input IQ
            /// </summary>
            public const string Ofdm11acSubcarTypeV = "Ofdm11acSubcarTypeV";

            // 802.11ah specific output
            public const string Ofdm11ahSigStat = "OFDM11ahSIGStat";
            /// <summary>
            /// 802.11ah SIG status, SIG bit vectors and travelling-pilot outputs, kept apart from
            /// the 11n/ac/ax keys.
            /// </summary>
            public const string Ofdm11ahSigAStat = "Ofdm11ahSigAStat";
            public const string Ofdm11ahSigBStat = "Ofdm11ahSigBStat";
            public const string Ofdm11ahSigBitV = "OFDM11ahSigBitV";
            public const string Ofdm11ahSigABitV = "Ofdm11ahSigABitV";
            public const string Ofdm11ahSigBBitV = "Ofdm11ahSigBBitV";
            public const string Ofdm11ahStd = "Ofdm11ahStd";
            public const string Ofdm11ahSubcarStdSig = "Ofdm11ahSubcarStdSig";
            public const string Ofdm11ahTravelPilotLocV = "Ofdm11ahTravelPilotLocV";
            public const string Ofdm11ahTravelPilot = "Ofdm11ahTravelPilot";

            // Scaler outputs
            /// <summary>
            /// ActuralOfdmModeFormat
            /// </summary>
            public const string ScalerActuralOfdmModeFormat = "ScalerActuralOfdmModeFormat";
            /// <summary>
            /// ActutalGuardInt
            /// </summary>
            public const string ScalerActutalGuardInt = "ScalerActutalGuardInt";
            /// <summary>
            /// Ofdm11nLSigStat
            /// </summary>
            public const string ScalerOfdm11nLSigStat = "ScalerOfdm11nLSigStat";
            /// <summary>
            /// Ofdm11nStd
            /// </summary>
            public const string ScalerOfdm11acStd = "ScalerOfdm11acStd";
            /// <summary>
            /// Ofdm11nStreamsOut
            /// </summary>
            public const string ScalerOfdm11nStreamsOut = "ScalerOfdm11nStreamsOut";
            /// <summary>
            /// Ofdm11nSubcarStdSig
            /// </summary>
            public const string ScalerOfdm11nSubcarStdSig = "ScalerOfdm11nSubcarStdSig";
            // Measured Data
            /// <summary>
            /// PEDuration
            /// </summary>
            public const string PEDuration = "PEDuration";

            // Spectrum Flatness measurement
            /// <summary>
            /// Measured Flatness
            /// </summary>
            public const string SpecFlatnessV = "SpecFlatnessV";
            /// <summary>
            /// Upper limit of Flatness
            /// </summary>
            public const string FlatnessUpperLimitV = "FlatnessUpperLimitV";
            /// <summary>
            /// Lower limit of Flatness
            /// </summary>
            public const string FlatnessLowerLimitV = "FlatnessLowerLimitV";
            /// <summary>
            /// Pass/fail result of Flatness
            /// </summary>
            public const string FlatnessPassFail = "FlatnessPassFail";
            /// <summary>
            /// Upper Limit-Segment A
            /// </summary>
            public const string UpperLimitSegmentA = "UpperLimitSegmentA";
            /// <summary>
            /// Upper Limit-Segment B
            /// </summary>
            public const string UpperLimitSegmentB = "UpperLimitSegmentB";
            /// <summary>
            /// Lower Limit-Segment A
            /// </summary>
            public const string LowerLimitSegmentA = "LowerLimitSegmentA";
            /// <summary>
            /// Lower Limit-Segment B
            /// </summary>
            public const string LowerLimitSegmentB = "LowerLimitSegmentB";
            /// <summary>
            /// Enable flatness measurement
            /// </summary>
            public const string EnableFlatness = "EnableFlatness";

            // Diagnostic logging of Bebop parameters and errors.
            /// <summary>
            /// Diagnostic logging of Bebop parameters and errors.
            /// </summary>
            public const string DiagLogBebopParameters = "DiagLogBebopParameters";
            /// <summary>
            /// Diagnostic bebop logging enable flag.
            /// </summary>
            public const string DiagBebopLogOn = "DiagBebopLogOn";
            /// <summary>
            /// Diagnostic bebop logging overwrite flag.
            /// </summary>
            public const string DiagBebopLogOverwrite = "DiagBebopLogOverwrite";
           
        }

        // define member of RadioStd
        /// <summary>
        /// Mapped WLAN Standard types.
        /// </summary>
        public enum RadioStandType
        {
            /// <summary>
            /// 802.11a,p
            /// </summary>
            STD_A = 1,
            /// <summary>
            /// 802.11b
            /// </summary>
            STD_B = 2,
            /// <summary>
            /// 802.11g
            /// </summary>
            G_OFDM = 3,
            /// <summary>
            /// 802.11n, ac, ax
            /// </summary>
            STD_N_AC = 4,
        }

        /// <summary>
        /// The segment used for demodulation. 0 and 1 correspond to Segment-1 and Segment-2.
        /// </summary>
        public enum SegmentType
        {
            /// <summary>
            /// Segment-1
            /// </summary>
            SEGM1 = 0,
            /// <summary>
            /// Segment-2
            /// </summary>
            SEGM2 = 1,
        };

        /// <summary>
        /// Members take the implicit values 0 to 14 in declaration order. Inserting, removing or
        /// reordering a member shifts every later value, so that order must be kept.
        /// </summary>
        public enum UserInfoElement
        {
            /// <summary>
            /// 0 is the first element, so every later member's value is its position in this list.
            /// </summary>
            STAID,
            Nsts,
            TxBeamforming,
            MCS,
            DCM,
            Coding,
            RuSize,
            StartSubCarrierIndex,
            StopSubCarrierIndex,
            Power,
            Evm,
            RUIndex,
            IQGainImbalance,
            IQQuadratureError,
            IQTimingSkewError,
        };

        /// <summary>
        /// Implicit values 0 to 5, separate from UserInfoElement: Nsts is 0 here but 1 there, and
        /// Power is 4 here but 9 there, so the two enums are not interchangeable.
        /// </summary>
        public enum UserInfoElementForAC
        {
            Nsts,
            MCS,
            Modulation,
            SymbolLength,
            Power,
            Evm,
        };

        // Errors returned by WLAN Bebop. To view the actual error string for a return
        //  code, call MFGBebopWlanGetExpStatusCodeIndication from Bebop SDK.
        /// <summary>
        /// Mapped error type returned by Lightning Bebop.
        /// </summary>
        private enum WlanBebopReturnErrors
        {
            /// <summary>
            /// These values are compared with the codes returned by the analysis library, so each
            /// member's numeric value must not change.
            /// </summary>
            BEBOP_RESULT_NO_ERROR = 0,
            // warnings
            BEBOP_NO_ERROR_DOWNLINK_PILOT,
            /// <summary>
            /// The warnings take the implicit values 1 to 7 because they follow 0 with no value of
            /// their own.
            /// </summary>
            BEBOP_NO_ERROR_UPLINK_PILOT,
            BEBOP_NO_ERROR_ONE_SLOT_FOUND,
            BEBOP_NO_ERROR_TWO_SLOT_FOUND,
            BEBOP_NO_ERROR_THREE_SLOT_FOUND,
            BEBOP_NO_ERROR_FOUR_SLOT_FOUND,
            BEBOP_NO_ERROR_FIVE_SLOT_FOUND,
            BEBOP_NO_ERROR_SIX_SLOT_FOUND,
            // Errors
            BEBOP_ERROR_ONLY_UPLINKSLOT_NOT_FOUND,
            /// <summary>
            /// Errors without an explicit value continue the count from the warnings, so inserting
            /// anything above this point renumbers every error down to the explicit 100.
            /// </summary>
            BEBOP_ERROR_INPUT_VECTOR_TOO_SHORT,
            BEBOP_ERROR_NO_ACTIVE_CHANNEL_FOUND,
            BEBOP_ERROR_NO_PILOT_BURST_FOUND,
            BEBOP_ERROR_NOT_AN_ACTIVE_SLOT,
            BEBOP_ERROR_SUB_FRAME_INDEX_OUT_OF_BOUND,
            BEBOP_ERROR_NO_FULL_SUB_FRAME_FOUND,
            BEBOP_ERROR_MEMORY_FAILURE,
            BEBOP_ERROR_NO_SYNC_CODE_FOUND,
            BEBOP_ERROR_PARM,
            BEBOP_ERROR_GENERIC,
            BEBOP_ERROR_MORE_THAN_ONE_MIDAMBLE_SHIFT_DETECTED,
            BEBOP_ERROR_FREQUENCY_REFERENCE_PILOT_BUSRT_NOT_ACTIVE,
            BEBOP_ERROR_PLL_FAILURE,
            BEBOP_ERROR_ZERO_DATA_LENGTH,
            BEBOP_ERROR_INCOMPLETE_BURST,
            BEBOP_ERROR_NOT_IMPLEMENTED,
            /// <summary>
            /// Explicit 100 starts a new block. The members after it count on to 109, and members
            /// added after the last one must stay below 3000.
            /// </summary>
            BEBOP_ERROR_DURING_SET_MEDIATOR = 100,
            BEBOP_ERROR_DURING_SET_MEASUREMENT,
            BEBOP_ERROR_DURING_INIT,
            BEBOP_ERROR_DURING_SET_INPUT,
            BEBOP_ERROR_DURING_GET_INPUT,
            BEBOP_ERROR_DURING_SET_PARAMS,
            BEBOP_ERROR_DURING_GET_PARAMS,
            BEBOP_ERROR_DURING_GET_OUTPUTS,
            BEBOP_ERROR_DURING_GET_HWSETUP,
            BEBOP_ERROR_DURING_G0_EXCEPTION_CAUGHT,
            /// <summary>
            /// 3000 starts the WLAN-specific block, which runs on to 3009. The explicit 3100 and
            /// 30000 below keep later additions inside this block from running into those values.
            /// </summary>
            BEBOP_WLAN_EEROR_NO_BURST_FOUND = 3000,
            BEBOP_WLAN_EEROR_NO_SDF_FOUND,
            BEBOP_WLAN_EEROR_INVALID_MOD_FMT,
            BEBOP_WLAN_EEROR_DATA_TOO_SHORT,
            BEBOP_WLAN_ERROR_MEAS_OFFSET_TOO_LARGE,
            BEBOP_WLAN_ERROR_NO_SYNC_FOUND,
            BEBOP_WLAN_ERROR_BURST_TOO_SHORT,
            BEBOP_WLAN_ERROR_NO_STF_FOUND,
            BEBOP_WLAN_ERROR_NO_LTF_FOUND,
            BEBOP_WLAN_ERROR_IQIMB_BY_SUBCAR_DATA_TOO_SHORT,
            /// <summary>
            /// 3100 is set on its own; nothing numbers after it except UNKNOWN_ERROR.
            /// </summary>
            BEBOP_WLAN_ERROR_UNUSED_DC_CARRIER = 3100,
            /// <summary>
            /// 30000 is far above every other code, so it cannot clash with any member that has an
            /// implicit value.
            /// </summary>
            UNKNOWN_ERROR = 30000,
        };

        // different levels of errors
        private enum WlanErrorLevel
        {
            /// <summary>
            /// Implicit values 0, 1 and 2, so a lower value means a more severe level; any code
            /// that compares levels by number relies on this order.
            /// </summary>
            ERROR,      // most sever level, the above traditional error level
            WARNING,    // middle level, the above traditional warning level
            INFO,       // least sever level, to give more details for users
        };

    }

    ///<summary>
    ///Attribute for WLAN-MAC property. Use the attribute for creating static query list. 
    ///</summary>
    public sealed class QueryNameAttribute : Attribute
    {
        private string _resultName;
        private string _groupName;
        /// <summary>
        /// Result name of the property.
        /// </summary>
        public string ResultName
        {
            get
            {
                return _resultName;
            }
        }

        /// <summary>
        /// Group name of the property
        /// </summary>
        public string GroupName
        {
            get
            {
                return _groupName;
            }
        }

        /// <summary>
        /// The single-argument form leaves the group name null, so GroupName must be checked for
        /// null before use.
        /// </summary>
        internal QueryNameAttribute(string queryName) : this(queryName, null) { }

        /// <summary>
        /// The constructors are internal, so this attribute can be applied with these constructors
        /// only inside this assembly.
        /// </summary>
        internal QueryNameAttribute(string resultName, string groupName)
        {
            _resultName = resultName;
            _groupName = groupName;
        }
    }
}
