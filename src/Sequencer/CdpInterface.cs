/*
 * Exposes WCDMA measurement settings as typed properties over a string-keyed parameter store
 * inherited from MeasInterfaceBase. The constructor passes ListSequencerMeasBitMap.Cdp to the base
 * class. The DoConstructVariables override calls Add to register a default for each key that a
 * property uses. Each getter reads this[key].Value and casts it to the property's type, and each
 * setter writes the value back under the same key without checking it. A property's key string
 * must therefore match its Add call exactly, and the stored value's type must fit the getter's
 * cast.
 */
using Agilent.Common.MemoryManager;
using Agilent.SA.Types;
using System.ComponentModel;
using static Agilent.SA.MAC.WcdmaDemodCommon;
#pragma warning disable 1591

namespace Agilent.SA.MAC.Sequencer
{
    /// <summary>
    /// Declares no fields of its own, so every value it exposes lives in the inherited store that
    /// DoConstructVariables fills, reached through the base indexer.
    /// </summary>
    public class CdpInterface : MeasInterfaceBase
    {
        /// <summary>
        /// The Category attribute from System.ComponentModel groups properties in a property
        /// browser. Most properties here share "WCDMA CDP Parameters", so they appear together. The
        /// backing key carries a "3gpp" prefix that the property name lacks, so search for the key
        /// string, not the property name, when tracing this value.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public int DownlinkPrimaryScramblingCodeNumber
        {
            get
            {
                // Returns 0 until set, the default from DoConstructVariables. The setter stores
                // any int, so no range is enforced at this layer.
                return (int)this["3gppDownlinkPrimaryScramblingCodeNumber"].Value;
            }
            set
            {
                this["3gppDownlinkPrimaryScramblingCodeNumber"].Value = value;
            }
        }

        /// <summary>
        /// The backing key is "UplinkDpchConfig", which is neither the property name nor the enum
        /// type name. Renaming the property does not change what it reads.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public UplinkDpchConfigType UplinkDpchConfigType
        {
            get
            {
                // The default stored under this key is
                // WcdmaDemodCommon.UplinkDpchConfigType.UplinkDpchConfig1, the same enum the
                // getter casts to. The type reaches this file through the using static of
                // WcdmaDemodCommon.
                return (UplinkDpchConfigType)this["UplinkDpchConfig"].Value;
            }
            set
            {
                this["UplinkDpchConfig"].Value = value;
            }
        }

        /// <summary>
        /// Like the downlink number above, the key adds a "3gpp" prefix, and the default is 0.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public int UplinkLongScramblingCodeNumber
        {
            get
            {
                return (int)this["3gppUplinkLongScramblingCodeNumber"].Value;
            }
            set
            {
                this["3gppUplinkLongScramblingCodeNumber"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to false. Like every bool here, it is stored as a bool so that the (bool) cast
        /// in the getter matches.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public bool ScramblerAutoDetectionFlag
        {
            get
            {
                return (bool)this["scramblerAutoDetectionFlag"].Value;
            }
            set
            {
                this["scramblerAutoDetectionFlag"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to 0. The setter accepts any int.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public int IorQBurst
        {
            get
            {
                return (int)this["IorQBurst"].Value;
            }
            set
            {
                this["IorQBurst"].Value = value;
            }
        }

        /// <summary>
        /// The default is a one-element array holding 0f. DoConstructVariables passes that same
        /// dvalues array object to modFormatUserEntryV as well. The getter returns whatever array
        /// is stored under the key.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public float[] ActiveFlagUserEntryV
        {
            get
            {
                return (float[])this["activeFlagUserEntryV"].Value;
            }
            set
            {
                this["activeFlagUserEntryV"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public int ActiveIDMode
        {
            get
            {
                return (int)this["activeIDMode"].Value;
            }
            set
            {
                this["activeIDMode"].Value = value;
            }
        }

        /// <summary>
        /// The default is written as 0f, so the stored value is a float and fits the getter's float
        /// cast. A bare 0 would be added as an int instead.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public float ActiveIDPowerThresholdInDB
        {
            get
            {
                return (float)this["activeIDPowerThresholdInDB"].Value;
            }
            set
            {
                this["activeIDPowerThresholdInDB"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to 0.22f. The setter stores any float unchanged, with no bounds applied here.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public float Alpha
        {
            get
            {
                return (float)this["alpha"].Value;
            }
            set
            {
                this["alpha"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public bool SkipRxFilter
        {
            get
            {
                return (bool)this["skipRxFilter"].Value;
            }
            set
            {
                this["skipRxFilter"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to WcdmaDemodCommon.AnalysisModeEnum.FREE_RUN in DoConstructVariables.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public int AnalysisMode
        {
            get
            {
                return (int)this["analysisMode"].Value;
            }
            set
            {
                this["analysisMode"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to false. This is one of several EVM and impairment flags grouped below that
        /// are all false by default except evmIncludingIQOffset.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public bool CalculateEVMWithoutHeadAndTail
        {
            get
            {
                return (bool)this["calculateEVMWithoutHeadAndTail"].Value;
            }
            set
            {
                this["calculateEVMWithoutHeadAndTail"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public float ChannelAnalysisPhaseOffset
        {
            get
            {
                return (float)this["channelAnalysisPhaseOffset"].Value;
            }
            set
            {
                this["channelAnalysisPhaseOffset"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to 8. That is numerically between the default minimum code levels (2) and the
        /// default maximumCodeLevel (9), but nothing here keeps a set value inside that span.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public int CodeLevelForPkCDE
        {
            get
            {
                return (int)this["codeLevelForPkCDE"].Value;
            }
            set
            {
                this["codeLevelForPkCDE"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to 2. Any int is accepted.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public int CodeWordLength
        {
            get
            {
                return (int)this["codeWordLength"].Value;
            }
            set
            {
                this["codeWordLength"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public bool CompensateIQImpairments
        {
            get
            {
                return (bool)this["compensateIQImpairments"].Value;
            }
            set
            {
                this["compensateIQImpairments"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to 0 and pairs with DemodAnalysisCodeLevel, which defaults to 8. The two are
        /// stored independently, with no cross-check between them.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public int DemodAnalysisCodeIndex
        {
            get
            {
                return (int)this["demodAnalysisCodeIndex"].Value;
            }
            set
            {
                this["demodAnalysisCodeIndex"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public int DemodAnalysisCodeLevel
        {
            get
            {
                return (int)this["demodAnalysisCodeLevel"].Value;
            }
            set
            {
                this["demodAnalysisCodeLevel"].Value = value;
            }
        }

        /// <summary>
        /// Stored as a string, with "IQ_PART" as the default. The setter writes any string
        /// unchanged, so the exact spelling is what gets kept.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public string DemodAnalysisIQPart
        {
            get
            {
                return (string)this["demodAnalysisIQPart"].Value;
            }
            set
            {
                this["demodAnalysisIQPart"].Value = value;
            }
        }

        /// <summary>
        /// The interval defaults to 1 and the offset below defaults to 0. Each is a separate key
        /// with no relation enforced between them.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public int DemodAnalysisPCGInterval
        {
            get
            {
                return (int)this["demodAnalysisPCGInterval"].Value;
            }
            set
            {
                this["demodAnalysisPCGInterval"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public int DemodAnalysisPCGOffset
        {
            get
            {
                return (int)this["demodAnalysisPCGOffset"].Value;
            }
            set
            {
                this["demodAnalysisPCGOffset"].Value = value;
            }
        }

        /// <summary>
        /// This key starts with a capital letter, unlike most keys here, so copy it exactly when
        /// reading it by name. Its default is DemodBitsPackModeType.PACK_OFF.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public DemodBitsPackModeType DemodBitsPackMode
        {
            get
            {
                return (DemodBitsPackModeType)this["DemodBitsPackMode"].Value;
            }
            set
            {
                this["DemodBitsPackMode"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to 0, and TotalNumSlots defaults to 15. This class does not check the index
        /// against that count.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public int DesiredSlotIndex
        {
            get
            {
                return (int)this["desiredSlotIndex"].Value;
            }
            set
            {
                this["desiredSlotIndex"].Value = value;
            }
        }

        /// <summary>
        /// The three compensation-disable flags and the pre-estimation flag that follow all default
        /// to false.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public bool DisableFrequencyCompensation
        {
            get
            {
                return (bool)this["disableFrequencyCompensation"].Value;
            }
            set
            {
                this["disableFrequencyCompensation"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public bool DisablePhaseCompensation
        {
            get
            {
                return (bool)this["disablePhaseCompensation"].Value;
            }
            set
            {
                this["disablePhaseCompensation"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public bool DisableSlotBySlotFreqCompen
        {
            get
            {
                return (bool)this["disableSlotBySlotFreqCompen"].Value;
            }
            set
            {
                this["disableSlotBySlotFreqCompen"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public bool DoPreFrequencyEstimationFlag
        {
            get
            {
                return (bool)this["doPreFrequencyEstimationFlag"].Value;
            }
            set
            {
                this["doPreFrequencyEstimationFlag"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public bool EnableDemodOnlyMode
        {
            get
            {
                return (bool)this["enableDemodOnlyMode"].Value;
            }
            set
            {
                this["enableDemodOnlyMode"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to true, as does EnableEHSPAFeatures below. They are among the few flags here
        /// whose default is true.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public bool EnableHSDPAFeatures
        {
            get
            {
                return (bool)this["enableHSDPAFeatures"].Value;
            }
            set
            {
                this["enableHSDPAFeatures"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public bool EnableEHSPAFeatures
        {
            get
            {
                return (bool)this["enableEHSPAFeatures"].Value;
            }
            set
            {
                this["enableEHSPAFeatures"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public bool EnableMultiChannelTimingCompensation
        {
            get
            {
                return (bool)this["enableMultiChannelTimingCompensation"].Value;
            }
            set
            {
                this["enableMultiChannelTimingCompensation"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public bool EstimateIQImpairments
        {
            get
            {
                return (bool)this["estimateIQImpairments"].Value;
            }
            set
            {
                this["estimateIQImpairments"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to true, unlike the neighbouring IQ impairment flags.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public bool EvmIncludingIQOffset
        {
            get
            {
                return (bool)this["evmIncludingIQOffset"].Value;
            }
            set
            {
                this["evmIncludingIQOffset"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to 1f. It is stored as a float to match the getter's cast.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public float IqVectorRatio
        {
            get
            {
                return (float)this["iqVectorRatio"].Value;
            }
            set
            {
                this["iqVectorRatio"].Value = value;
            }
        }

        /// <summary>
        /// This is the only double-typed property in the class. Its default is written as 0d so
        /// that the stored value is a double rather than an int or a float.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public double MAryModemPhaseOffset
        {
            get
            {
                return (double)this["mAryModemPhaseOffset"].Value;
            }
            set
            {
                this["mAryModemPhaseOffset"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to 9, the highest code-level default in the class.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public int MaximumCodeLevel
        {
            get
            {
                return (int)this["maximumCodeLevel"].Value;
            }
            set
            {
                this["maximumCodeLevel"].Value = value;
            }
        }

        /// <summary>
        /// The property name differs from its key "MeasType". Its default is
        /// WcdmaDemodCommon.MeasResultsType.RELATIVE.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public MeasResultsType MeasResultsType
        {
            get
            {
                return (MeasResultsType)this["MeasType"].Value;
            }
            set
            {
                this["MeasType"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to false, while MichCodeIndex keeps its own default of 2 whether or not this
        /// flag is set.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public bool MichCodeEnable
        {
            get
            {
                return (bool)this["MichCodeEnable"].Value;
            }
            set
            {
                this["MichCodeEnable"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public int MichCodeIndex
        {
            get
            {
                return (int)this["MichCodeIndex"].Value;
            }
            set
            {
                this["MichCodeIndex"].Value = value;
            }
        }

        /// <summary>
        /// The downlink and uplink minimums are separate keys, and both default to 2.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public int MinimumCodeLevelDownlink
        {
            get
            {
                return (int)this["minimumCodeLevelDownlink"].Value;
            }
            set
            {
                this["minimumCodeLevelDownlink"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public int MinimumCodeLevelUplink
        {
            get
            {
                return (int)this["minimumCodeLevelUplink"].Value;
            }
            set
            {
                this["minimumCodeLevelUplink"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public int ModFormatIDMode
        {
            get
            {
                return (int)this["modFormatIDMode"].Value;
            }
            set
            {
                this["modFormatIDMode"].Value = value;
            }
        }

        /// <summary>
        /// Starts with the same one-element {0f} array object given to activeFlagUserEntryV.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public float[] ModFormatUserEntryV
        {
            get
            {
                return (float[])this["modFormatUserEntryV"].Value;
            }
            set
            {
                this["modFormatUserEntryV"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to true.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public bool MultiCarrierFilter
        {
            get
            {
                return (bool)this["multiCarrierFilter"].Value;
            }
            set
            {
                this["multiCarrierFilter"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to 16.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public int PichCodeIndex
        {
            get
            {
                return (int)this["PichCodeIndex"].Value;
            }
            set
            {
                this["PichCodeIndex"].Value = value;
            }
        }

        /// <summary>
        /// PowerBurst, HSDPCCHBurst and PreambleSignature all default to 0 and accept any int.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public int PowerBurst
        {
            get
            {
                return (int)this["powerBurst"].Value;
            }
            set
            {
                this["powerBurst"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public int HSDPCCHBurst
        {
            get
            {
                return (int)this["HSDPCCHBurst"].Value;
            }
            set
            {
                this["HSDPCCHBurst"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public int PreambleSignature
        {
            get
            {
                return (int)this["preambleSignature"].Value;
            }
            set
            {
                this["preambleSignature"].Value = value;
            }
        }

        /// <summary>
        /// The key contains a space, "WCDMA RadioLink", and the value is a string that defaults to
        /// "WCDMAUplink". The setter stores any string without checking it.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public string RadioLink
        {
            get
            {
                return (string)this["WCDMA RadioLink"].Value;
            }
            set
            {
                this["WCDMA RadioLink"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to 3.84E+6f, which is 3,840,000. That value is below 2^24, so a float holds it
        /// exactly.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public float SignalChipRate
        {
            get
            {
                return (float)this["signalChipRate"].Value;
            }
            set
            {
                this["signalChipRate"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public bool SpectralInversion
        {
            get
            {
                return (bool)this["spectralInversion"].Value;
            }
            set
            {
                this["spectralInversion"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to true. SyncWithInvertedSCH also defaults to true, while RunSCHProjection
        /// defaults to false.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public bool SuppressSCHFlag
        {
            get
            {
                return (bool)this["suppressSCHFlag"].Value;
            }
            set
            {
                this["suppressSCHFlag"].Value = value;
            }
        }

        /// <summary>
        /// The index defaults to 0 and the level below defaults to 9, the same as
        /// maximumCodeLevel's default.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public int SymbolBasedSyncCodeIndex
        {
            get
            {
                return (int)this["symbolBasedSyncCodeIndex"].Value;
            }
            set
            {
                this["symbolBasedSyncCodeIndex"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public int SymbolBasedSyncCodeLevel
        {
            get
            {
                return (int)this["symbolBasedSyncCodeLevel"].Value;
            }
            set
            {
                this["symbolBasedSyncCodeLevel"].Value = value;
            }
        }

        /// <summary>
        /// The downlink and uplink selections are separate keys. Their defaults are
        /// NextBopSyncModeDownlinkType.CPICH_SYNCFLOW and NextBopSyncModeUplinkType.DPCCH_SYNC.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public int SyncModeSelectionDownlink
        {
            get
            {
                return (int)this["syncModeSelectionDownlink"].Value;
            }
            set
            {
                this["syncModeSelectionDownlink"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public int SyncModeSelectionUplink
        {
            get
            {
                return (int)this["syncModeSelectionUplink"].Value;
            }
            set
            {
                this["syncModeSelectionUplink"].Value = value;
            }
        }

        /// <summary>
        /// Stored as a string, so the default is the text "0" rather than the integer 0. The getter
        /// returns that string.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public string SyncSlotFormat
        {
            get
            {
                return (string)this["syncSlotFormat"].Value;
            }
            set
            {
                this["syncSlotFormat"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public bool SyncWithInvertedSCH
        {
            get
            {
                return (bool)this["syncWithInvertedSCH"].Value;
            }
            set
            {
                this["syncWithInvertedSCH"].Value = value;
            }
        }

        /// <summary>
        /// Its default is WcdmaDemodCommon.ModFormatIDModeType.FULL_AUTO, the same enum member used
        /// for modFormatIDMode.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public int TDPCHDetectionMode
        {
            get
            {
                return (int)this["tDPCHDetectionMode"].Value;
            }
            set
            {
                this["tDPCHDetectionMode"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to 0.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public int TDPCHUserEntryValue
        {
            get
            {
                return (int)this["tDPCHUserEntryValue"].Value;
            }
            set
            {
                this["tDPCHUserEntryValue"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to 15.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public int TotalNumSlots
        {
            get
            {
                return (int)this["totalNumSlots"].Value;
            }
            set
            {
                this["totalNumSlots"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to WcdmaDemodCommon.WCDMATxDiversityModeType.DISABLED.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public int TxDiversityMode
        {
            get
            {
                return (int)this["txDiversityMode"].Value;
            }
            set
            {
                this["txDiversityMode"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public bool UseMultiChannelEstimator
        {
            get
            {
                return (bool)this["useMultiChannelEstimator"].Value;
            }
            set
            {
                this["useMultiChannelEstimator"].Value = value;
            }
        }

        /// <summary>
        /// Uses the category "CdpWcdma Parameters", so a property browser shows it in its own group
        /// apart from the main set. Defaults to 1.
        /// </summary>
        [Category("CdpWcdma Parameters")]
        public int SyncConfig
        {
            get
            {
                return (int)this["syncConfig"].Value;
            }
            set
            {
                this["syncConfig"].Value = value;
            }
        }

        /// <summary>
        /// This is the only property under "WCDMA Demod Handler Parameters". Defaults to false.
        /// </summary>
        [Category("WCDMA Demod Handler Parameters")]
        public bool FineTimingFlag
        {
            get
            {
                return (bool)this["fineTimingFlag"].Value;
            }
            set
            {
                this["fineTimingFlag"].Value = value;
            }
        }

        /// <summary>
        /// Shares the category "WCDMA Demod Handle Parameters" with SCCPCHCodeLevel, so the two
        /// appear together. The index defaults to 3 and the level defaults to 8.
        /// </summary>
        [Category("WCDMA Demod Handle Parameters")]
        public int SCCPCHCodeIndex
        {
            get
            {
                return (int)this["SCCPCHCodeIndex"].Value;
            }
            set
            {
                this["SCCPCHCodeIndex"].Value = value;
            }
        }

        [Category("WCDMA Demod Handle Parameters")]
        public int SCCPCHCodeLevel
        {
            get
            {
                return (int)this["SCCPCHCodeLevel"].Value;
            }
            set
            {
                this["SCCPCHCodeLevel"].Value = value;
            }
        }

        /// <summary>
        /// Follows the same keyed get/set pattern, written on fewer lines. Defaults to false.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public bool RunSCHProjection
        { get { return (bool)this["RunSCHProjection"].Value; }
            set { this["RunSCHProjection"].Value = value; }
        }

        /// <summary>
        /// Supplies ListSequencerMeasBitMap.Cdp to MeasInterfaceBase. The body is empty because the
        /// keys and defaults come from the DoConstructVariables override.
        /// </summary>
        public CdpInterface() : base(ListSequencerMeasBitMap.Cdp) { }

        /// <summary>
        /// Registers each key with its default through the inherited Add. Each literal is written
        /// so that its type matches the getter that reads it: 0f for floats, 0d for the double,
        /// quoted text for string properties and typed enum members for enum properties.
        /// </summary>
        protected override void DoConstructVariables() {
            // A one-element array holding 0f, used below as the default for both
            // activeFlagUserEntryV and modFormatUserEntryV.
            float[] dvalues = new float[1] {
                0f
            };
            bool[] flagValue = new bool[1];
            ArraySegmentEx<float> emptyArray = MeasEngineBase.InitArraySegF;
            // These two keys keep the "3gpp" prefix that the matching property names drop. A
            // getter only finds its value if its string matches the one added here.
            this.Add("3gppDownlinkPrimaryScramblingCodeNumber", 0);
            this.Add("3gppUplinkLongScramblingCodeNumber", 0);
            this.Add("scramblerAutoDetectionFlag", false);
            this.Add("IorQBurst", 0);
            this.Add("activeFlagUserEntryV", dvalues);
            // Registered as the enum member WcdmaDemodCommon.ActiveIDModeType.FULL_AUTO.
            this.Add("activeIDMode", WcdmaDemodCommon.ActiveIDModeType.FULL_AUTO);
            this.Add("activeIDPowerThresholdInDB", 0f);
            this.Add("alpha", 0.22f);
            this.Add("skipRxFilter", false);
            this.Add("analysisMode", WcdmaDemodCommon.AnalysisModeEnum.FREE_RUN);
            this.Add("calculateEVMWithoutHeadAndTail", false);
            this.Add("channelAnalysisPhaseOffset", 0f);
            this.Add("codeLevelForPkCDE", 8);
            this.Add("codeWordLength", 2);
            this.Add("compensateIQImpairments", false);
            this.Add("demodAnalysisCodeIndex", 0);
            this.Add("demodAnalysisCodeLevel", 8);
            this.Add("demodAnalysisIQPart", "IQ_PART");
            this.Add("demodAnalysisPCGInterval", 1);
            this.Add("demodAnalysisPCGOffset", 0);
            this.Add("DemodBitsPackMode", WcdmaDemodCommon.DemodBitsPackModeType.PACK_OFF);
            this.Add("desiredSlotIndex", 0);
            this.Add("disableFrequencyCompensation", false);
            this.Add("disablePhaseCompensation", false);
            this.Add("disableSlotBySlotFreqCompen", false);
            this.Add("doPreFrequencyEstimationFlag", false);
            this.Add("enableDemodOnlyMode", false);
            this.Add("enableHSDPAFeatures", true);
            this.Add("enableEHSPAFeatures", true);
            this.Add("enableMultiChannelTimingCompensation", false);
            this.Add("estimateIQImpairments", false);
            this.Add("evmIncludingIQOffset", true);
            this.Add("iqVectorRatio", 1f);
            // The d suffix makes this a double, matching the cast in MAryModemPhaseOffset.
            this.Add("mAryModemPhaseOffset", 0d);
            this.Add("maximumCodeLevel", 9);
            this.Add("MeasType", WcdmaDemodCommon.MeasResultsType.RELATIVE);
            this.Add("MichCodeEnable", false);
            this.Add("MichCodeIndex", 2);
            this.Add("minimumCodeLevelDownlink", 2);
            this.Add("minimumCodeLevelUplink", 2);
            this.Add("modFormatIDMode", WcdmaDemodCommon.ModFormatIDModeType.FULL_AUTO);
            // Receives the same dvalues reference passed for activeFlagUserEntryV.
            this.Add("modFormatUserEntryV", dvalues);
            this.Add("modFormatIDModeChannel", WcdmaDemodCommon.ModFormatIDModeType.FULL_AUTO);
            this.Add("multiCarrierFilter", true);
            this.Add("PichCodeIndex", 16);
            this.Add("powerBurst", 0);
            this.Add("HSDPCCHBurst", 0);
            this.Add("preambleSignature", 0);
            // The key includes a space and must be spelled this way in RadioLink's getter and
            // setter.
            this.Add("WCDMA RadioLink", "WCDMAUplink");
            // 3.84E+6f equals 3,840,000, which is exactly representable as a float.
            this.Add("signalChipRate", 3.84E+6f);
            this.Add("spectralInversion", false);
            this.Add("suppressSCHFlag", true);
            this.Add("symbolBasedSyncCodeIndex", 0);
            this.Add("symbolBasedSyncCodeLevel", 9);
            this.Add("syncModeSelectionDownlink", NextBopSyncModeDownlinkType.CPICH_SYNCFLOW);
            this.Add("syncModeSelectionUplink", NextBopSyncModeUplinkType.DPCCH_SYNC);
            // A string "0", not an int, because SyncSlotFormat casts the value to string.
            this.Add("syncSlotFormat", "0");
            this.Add("syncWithInvertedSCH", true);
            this.Add("tDPCHDetectionMode", WcdmaDemodCommon.ModFormatIDModeType.FULL_AUTO);
            this.Add("tDPCHUserEntryValue", 0);
            // The default slot count read by TotalNumSlots.
            this.Add("totalNumSlots", 15);
            this.Add("txDiversityMode", WcdmaDemodCommon.WCDMATxDiversityModeType.DISABLED);
            this.Add("UplinkDpchConfig", WcdmaDemodCommon.UplinkDpchConfigType.UplinkDpchConfig1);
            this.Add("useMultiChannelEstimator", false);
            // An int default of 1 for SyncConfig.
            this.Add("syncConfig", 1);
            this.Add("fineTimingFlag", false);
            this.Add("SCCPCHCodeIndex", 3);
            this.Add("SCCPCHCodeLevel", 8);
            // The last key registered, backing RunSCHProjection.
            this.Add("RunSCHProjection", false);
        }
    }
}
