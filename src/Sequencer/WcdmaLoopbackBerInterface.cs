/*
 * Holds the parameter set for the WCDMA loopback BER measurement in the list sequencer. The
 * constructor binds the instance to the MeasWCDMALoopbackBER entry of ListSequencerMeasBitMap.
 * DoConstructVariables registers each parameter as a named, typed entry with a default value. The
 * public properties are typed views over those entries: each one reads or writes this[key].Value.
 * Every property therefore needs its key spelled exactly as it was given to Add, and its cast must
 * match the boxed type stored under that key. Category attributes group the properties for display
 * and do not affect how values are stored.
 */
namespace Agilent.SA.MAC.Sequencer
{
    using System.ComponentModel;
    using Agilent.SA.Types;

    /// <summary>
    /// Contains no measurement logic of its own. It only registers named default values and exposes
    /// typed accessors over them, and relies on MeasInterfaceBase for the Add method and the string
    /// indexer.
    /// </summary>
    public class WcdmaLoopbackBerInterface : MeasInterfaceBase
    {
        /// <summary>
        /// Passes MeasWCDMALoopbackBER to the base constructor, which ties this parameter set to
        /// that measurement. The constructor registers no entries itself, so every entry comes from
        /// DoConstructVariables.
        /// </summary>
        public WcdmaLoopbackBerInterface()
            : base(ListSequencerMeasBitMap.MeasWCDMALoopbackBER)
        {
        }

        /// <summary>
        /// Registers each parameter as a name, a type and a default through Add. The generic
        /// argument fixes the type a literal is converted to before it is boxed, and that is the
        /// type the property getters later unbox. For example,
        /// Add&lt;float&gt;("activeIDPowerThresholdInDB", 0) stores 0f and
        /// Add&lt;double&gt;("mAryModemPhaseOffset", 0) stores 0.0, so the (float) and (double)
        /// getters both succeed. Each entry registered here is exposed by one property below. Keys
        /// are matched by exact spelling, including spaces and case, as in "WCDMA RadioLink" or
        /// "MeasType".
        /// </summary>
        protected override void DoConstructVariables()
        {
            // 3.84e6f is 3,840,000, which is below 2^24, so a float holds it exactly and the later
            // (float) cast leaves the value unchanged.
            const float signalChipRate = 3.84e6f; // for WCDMA
            // The float literal 0.22f widens exactly to double here. The (float) cast in the
            // "alpha" Add call narrows it back to that same float. The cast is required because
            // Add<float> takes no double argument without it, and because the Alpha getter unboxes
            // as float.
            const double alpha = 0.22f; // for WCDMA
            // One-element array holding 0. It is the default for both "activeFlagUserEntryV" and
            // "modFormatUserEntryV", so both entries start out with this single instance as passed
            // to Add. Assigning a new array through either property replaces only that property's
            // entry.
            float[] userEntryV = { 0 }; // for WCDMA
            const WcdmaDemodCommon.ActiveIDModeType activeIDMode = WcdmaDemodCommon.ActiveIDModeType.FULL_AUTO; // for WCDMA
            int syncConfig = 1; // for WCDMA        
            Agilent.Common.MemoryManager.ArraySegmentEx<float> noArraySeg = MeasEngineBase.InitArraySegF;

            this.Add<int>("3gppDownlinkPrimaryScramblingCodeNumber", 0);
            this.Add<int>("3gppUplinkLongScramblingCodeNumber", 0);
            this.Add<int>("IorQBurst", 0);
            this.Add<float[]>("activeFlagUserEntryV", userEntryV);
            // Stored as the ActiveIDModeType enum, but the ActiveIDMode property exposes it as
            // int; see the note on that getter.
            this.Add<WcdmaDemodCommon.ActiveIDModeType>("activeIDMode", activeIDMode);
            this.Add<float>("activeIDPowerThresholdInDB", 0);
            // Stores 0.22f as a boxed float, which is the type the Alpha getter unboxes.
            this.Add<float>("alpha", (float)alpha);
            this.Add<bool>("skipRxFilter", false);
            this.Add<WcdmaDemodCommon.AnalysisModeEnum>("analysisMode", WcdmaDemodCommon.AnalysisModeEnum.FREE_RUN);
            this.Add<bool>("calculateEVMWithoutHeadAndTail", false);
            this.Add<float>("channelAnalysisPhaseOffset", 0);
            this.Add<int>("codeLevelForPkCDE", 8);
            this.Add<int>("codeWordLength", 2);
            this.Add<bool>("compensateIQImpairments", false);
            this.Add<int>("demodAnalysisCodeIndex", 0);
            this.Add<int>("demodAnalysisCodeLevel", 8);
            this.Add<string>("demodAnalysisIQPart", "IQ_PART");
            this.Add<int>("demodAnalysisPCGInterval", 1);
            this.Add<int>("demodAnalysisPCGOffset", 0);
            this.Add<WcdmaDemodCommon.DemodBitsPackModeType>("DemodBitsPackMode", WcdmaDemodCommon.DemodBitsPackModeType.PACK_OFF);
            this.Add<int>("desiredSlotIndex", 0);
            this.Add<bool>("disableFrequencyCompensation", false);
            this.Add<bool>("disablePhaseCompensation", false);
            this.Add<bool>("disableSlotBySlotFreqCompen", false);
            this.Add<bool>("doPreFrequencyEstimationFlag", false);
            this.Add<bool>("enableDemodOnlyMode", false);
            this.Add<bool>("enableHSDPAFeatures", true);
            this.Add<bool>("enableEHSPAFeatures", true);
            this.Add<bool>("enableMultiChannelTimingCompensation", false);
            this.Add<bool>("estimateIQImpairments", false);
            this.Add<bool>("evmIncludingIQOffset", true);
            this.Add<float>("iqVectorRatio", 1f);
            this.Add<double>("mAryModemPhaseOffset", 0);
            this.Add<int>("maximumCodeLevel", 9);
            this.Add<WcdmaDemodCommon.MeasResultsType>("MeasType", WcdmaDemodCommon.MeasResultsType.RELATIVE);
            this.Add<bool>("MichCodeEnable", false);
            this.Add<int>("MichCodeIndex", 2);
            this.Add<int>("minimumCodeLevelDownlink", 2);
            this.Add<int>("minimumCodeLevelUplink", 2);
            this.Add<WcdmaDemodCommon.ModFormatIDModeType>("modFormatIDMode", WcdmaDemodCommon.ModFormatIDModeType.FULL_AUTO);
            this.Add<float[]>("modFormatUserEntryV", userEntryV);
            this.Add<bool>("multiCarrierFilter", true);
            this.Add<int>("PichCodeIndex", 16);
            this.Add<int>("powerBurst", 0);
            this.Add<int>("HSDPCCHBurst", 0);
            this.Add<int>("preambleSignature", 0);
            // The key contains a space, and RadioLink reads it under exactly this spelling. The
            // default is the string "WCDMAUplink", not an enum value, so nothing here restricts
            // which strings can be stored.
            this.Add<string>("WCDMA RadioLink", "WCDMAUplink");
            this.Add<float>("signalChipRate", (float)signalChipRate);
            this.Add<bool>("spectralInversion", false);
            this.Add<bool>("suppressSCHFlag", true);
            this.Add<int>("symbolBasedSyncCodeIndex", 0);
            this.Add<int>("symbolBasedSyncCodeLevel", 9);
            this.Add<WcdmaDemodCommon.NextBopSyncModeDownlinkType>("syncModeSelectionDownlink", WcdmaDemodCommon.NextBopSyncModeDownlinkType.CPICH_SYNCFLOW);
            this.Add<WcdmaDemodCommon.NextBopSyncModeUplinkType>("syncModeSelectionUplink", WcdmaDemodCommon.NextBopSyncModeUplinkType.DPCCH_SYNC);
            // The slot format is kept as the string "0" rather than a number, so SyncSlotFormat
            // reads and writes it as a string.
            this.Add<string>("syncSlotFormat", "0");
            this.Add<bool>("syncWithInvertedSCH", true);
            // Uses the same ModFormatIDModeType enum as "modFormatIDMode", with the same FULL_AUTO
            // default, and is likewise exposed as int.
            this.Add<WcdmaDemodCommon.ModFormatIDModeType>("tDPCHDetectionMode", WcdmaDemodCommon.ModFormatIDModeType.FULL_AUTO);
            this.Add<int>("tDPCHUserEntryValue", 0);
            this.Add<int>("totalNumSlots", 15);
            this.Add<WcdmaDemodCommon.WCDMATxDiversityModeType>("txDiversityMode", WcdmaDemodCommon.WCDMATxDiversityModeType.DISABLED);
            this.Add<WcdmaDemodCommon.UplinkDpchConfigType>("UplinkDpchConfig", WcdmaDemodCommon.UplinkDpchConfigType.UplinkDpchConfig1);
            this.Add<bool>("useMultiChannelEstimator", false);
            this.Add<int>("syncConfig", syncConfig);
            this.Add<bool>("fineTimingFlag", false);
            this.Add<int>("SCCPCHCodeIndex", 3);
            this.Add<int>("SCCPCHCodeLevel", 8);
            // Uses the non-generic Add with a null default. ReferenceDTCHBitsPattern casts this
            // value to bool[], and a null reference casts to null without throwing, so the getter
            // returns null until a pattern is assigned.
            this.Add("DTCHBitsInformation", null);
            this.Add<bool>("autoDetectionTFCI", true);
            this.Add<int>("TFCIInput", 3);
            // The key is a full phrase with spaces. ShowTFCIAndCRCFlag must use exactly the same
            // text, or it will address a different entry.
            this.Add<bool>("Advanced Wcdma LBER Show CRC Flag and TFCI Word", false);
            this.Add<bool>("RunSCHProjection", false);
        }

        #region Wcdma Loopback BER Handler Params
        /// <summary>
        /// Category places the property under this heading in displays that read
        /// System.ComponentModel category metadata, such as a property grid. It does not change
        /// what is stored.
        /// </summary>
        [Category("Wcdma LBER Bebop Handler Parameters")]
        public bool[] ReferenceDTCHBitsPattern
        {
            get
            {
                // Casts the stored object to bool[]. It returns null while the null default from
                // DoConstructVariables is unchanged, and throws InvalidCastException if the entry
                // holds anything other than a bool array or null.
                return (bool[])this["DTCHBitsInformation"].Value;
            }

            set
            {
                this["DTCHBitsInformation"].Value = value;
            }
        }

        [Category("Wcdma LBER Bebop Handler Parameters")]
        public bool ShowTFCIAndCRCFlag
        {
            get
            {
                // Reads the flag registered with a false default under the long key. The unboxing
                // cast requires the stored object to be a bool.
                return (bool)this["Advanced Wcdma LBER Show CRC Flag and TFCI Word"].Value;
            }

            set
            {
                this["Advanced Wcdma LBER Show CRC Flag and TFCI Word"].Value = value;
            }
        }

        [Category("Wcdma LBER Bebop Handler Parameters")]
        public bool AutoDetectTFCIFlag
        {
            get
            {
                // Returns the "autoDetectionTFCI" entry, which defaults to true. The unboxing cast
                // requires a stored bool.
                return (bool)this["autoDetectionTFCI"].Value;
            }

            set
            {
                this["autoDetectionTFCI"].Value = value;
            }
        }

        [Category("Wcdma LBER Bebop Handler Parameters")]
        public int TFCIWordInput
        {
            get
            {
                // Returns the "TFCIInput" entry, which defaults to 3. No range check is applied
                // here or in the setter.
                return (int)this["TFCIInput"].Value;
            }

            set
            {
                this["TFCIInput"].Value = value;
            }
        }
        #endregion

        #region Wcdma BOP params
        /// <summary>
        /// In this region each getter unboxes the entry under its key to the property type, and
        /// each setter writes the value back. There is no validation, range check or
        /// cross-parameter adjustment, so out-of-range values reach the entry unchanged.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public int DownlinkPrimaryScramblingCodeNumber
        {
            get
            {
                return (int)this["3gppDownlinkPrimaryScramblingCodeNumber"].Value;
            }

            set
            {
                this["3gppDownlinkPrimaryScramblingCodeNumber"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public WcdmaDemodCommon.UplinkDpchConfigType UplinkDpchConfigType
        {
            get
            {
                // Unboxes directly to UplinkDpchConfigType, matching the enum type registered with
                // the UplinkDpchConfig1 default.
                return (WcdmaDemodCommon.UplinkDpchConfigType)this["UplinkDpchConfig"].Value;
            }
            set
            {
                this["UplinkDpchConfig"].Value = value;
            }
        }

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

        [Category("WCDMA CDP Parameters")]
        public float[] ActiveFlagUserEntryV
        {
            get
            {
                // Returns the array stored under "activeFlagUserEntryV". Initially this is the
                // one-element array shared at registration with "modFormatUserEntryV".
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
                // The entry was registered as an ActiveIDModeType enum, yet this getter unboxes it
                // as int. The runtime permits that only when int is the enum's underlying type.
                // The setter passes a boxed int, so after a set the entry holds an int rather than
                // the enum registered at construction. AnalysisMode, ModFormatIDMode, both sync
                // mode selections, TDPCHDetectionMode and TxDiversityMode follow the same
                // int-over-enum pattern.
                return (int)this["activeIDMode"].Value;
            }

            set
            {
                this["activeIDMode"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public float ActiveIDPowerThresholdInDB
        {
            get
            {
                // Default 0f comes from the generic float conversion of the literal 0 at
                // registration, so the float unboxing succeeds.
                return (float)this["activeIDPowerThresholdInDB"].Value;
            }

            set
            {
                this["activeIDPowerThresholdInDB"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public float Alpha
        {
            get
            {
                // Returns 0.22f by default. Any code writing "alpha" directly must store a float,
                // because unboxing a boxed double as float throws InvalidCastException.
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
                // Reads the bool registered with a false default.
                return (bool)this["skipRxFilter"].Value;
            }
            set
            {
                this["skipRxFilter"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public int AnalysisMode
        {
            get
            {
                // Exposes the AnalysisModeEnum entry, default FREE_RUN, as int in the same way as
                // ActiveIDMode.
                return (int)this["analysisMode"].Value;
            }
            set
            {
                this["analysisMode"].Value = value;
            }
        }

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
                // Unboxes as float; the default is 0f from the Add<float> conversion.
                return (float)this["channelAnalysisPhaseOffset"].Value;
            }
            set
            {
                this["channelAnalysisPhaseOffset"].Value = value;
            }
        }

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

        [Category("WCDMA CDP Parameters")]
        public int CodeWordLength
        {
            get
            {
                // Returns the "codeWordLength" entry, default 2, with no range check.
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

        [Category("WCDMA CDP Parameters")]
        public int DemodAnalysisCodeIndex
        {
            get
            {
                // Returns the int entry, default 0; nothing here limits it relative to
                // DemodAnalysisCodeLevel.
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

        [Category("WCDMA CDP Parameters")]
        public string DemodAnalysisIQPart
        {
            get
            {
                // Returns the string entry, default "IQ_PART". The setter takes any string, with
                // no check against a fixed set of values.
                return (string)this["demodAnalysisIQPart"].Value;
            }
            set
            {
                this["demodAnalysisIQPart"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public int DemodAnalysisPCGInterval
        {
            get
            {
                // Returns the int entry, default 1; no lower bound is enforced here.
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

        [Category("WCDMA CDP Parameters")]
        public WcdmaDemodCommon.DemodBitsPackModeType DemodBitsPackMode
        {
            get
            {
                // Unboxes directly to DemodBitsPackModeType, matching the registered PACK_OFF
                // default.
                return (WcdmaDemodCommon.DemodBitsPackModeType)this["DemodBitsPackMode"].Value;
            }
            set
            {
                this["DemodBitsPackMode"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public int DesiredSlotIndex
        {
            get
            {
                // Returns the int entry, default 0; nothing here compares it with TotalNumSlots.
                return (int)this["desiredSlotIndex"].Value;
            }
            set
            {
                this["desiredSlotIndex"].Value = value;
            }
        }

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

        [Category("WCDMA CDP Parameters")]
        public bool EnableHSDPAFeatures
        {
            get
            {
                // Defaults to true, as does EnableEHSPAFeatures.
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

        [Category("WCDMA CDP Parameters")]
        public float IqVectorRatio
        {
            get
            {
                // Returns the float entry registered with 1f.
                return (float)this["iqVectorRatio"].Value;
            }
            set
            {
                this["iqVectorRatio"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public double MAryModemPhaseOffset
        {
            get
            {
                // This is the only entry registered as double, so the getter unboxes as double. A
                // float stored under this key would make the cast throw.
                return (double)this["mAryModemPhaseOffset"].Value;
            }
            set
            {
                this["mAryModemPhaseOffset"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public int MaximumCodeLevel
        {
            get
            {
                // Returns the int entry, default 9; nothing here keeps it above the minimum code
                // levels.
                return (int)this["maximumCodeLevel"].Value;
            }
            set
            {
                this["maximumCodeLevel"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public WcdmaDemodCommon.MeasResultsType MeasResultsType
        {
            get
            {
                // The property name differs from its key "MeasType", which must be used when the
                // entry is reached through the indexer. The default is RELATIVE.
                return (WcdmaDemodCommon.MeasResultsType)this["MeasType"].Value;
            }
            set
            {
                this["MeasType"].Value = value;
            }
        }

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

        [Category("WCDMA CDP Parameters")]
        public int MinimumCodeLevelDownlink
        {
            get
            {
                // Returns the int entry, default 2, the same default as the uplink minimum.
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
                // Exposes the ModFormatIDModeType entry, default FULL_AUTO, as int in the same way
                // as ActiveIDMode.
                return (int)this["modFormatIDMode"].Value;
            }
            set
            {
                this["modFormatIDMode"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public float[] ModFormatUserEntryV
        {
            get
            {
                // Returns the array stored under "modFormatUserEntryV". Initially this is the same
                // one-element array registered for "activeFlagUserEntryV".
                return (float[])this["modFormatUserEntryV"].Value;
            }
            set
            {
                this["modFormatUserEntryV"].Value = value;
            }
        }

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

        [Category("WCDMA CDP Parameters")]
        public int PichCodeIndex
        {
            get
            {
                // Returns the int entry, default 16.
                return (int)this["PichCodeIndex"].Value;
            }
            set
            {
                this["PichCodeIndex"].Value = value;
            }
        }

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

        [Category("WCDMA CDP Parameters")]
        public string RadioLink
        {
            get
            {
                // Reads the entry whose key contains a space; the default is "WCDMAUplink".
                return (string)this["WCDMA RadioLink"].Value;
            }
            set
            {
                this["WCDMA RadioLink"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public float SignalChipRate
        {
            get
            {
                // Returns 3,840,000 as a float unless it has been changed. The value was
                // registered through Add<float>, so the float unboxing holds.
                return (float)this["signalChipRate"].Value;
            }
            set
            {
                this["signalChipRate"].Value = value;
            }
        }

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

        [Category("WCDMA CDP Parameters")]
        public int SyncModeSelectionDownlink
        {
            get
            {
                // Exposes the NextBopSyncModeDownlinkType entry, default CPICH_SYNCFLOW, as int in
                // the same way as ActiveIDMode.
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
                // Exposes the NextBopSyncModeUplinkType entry, default DPCCH_SYNC, as int in the
                // same way as ActiveIDMode.
                return (int)this["syncModeSelectionUplink"].Value;
            }
            set
            {
                this["syncModeSelectionUplink"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public string SyncSlotFormat
        {
            get
            {
                // Returns the slot format as the string "0" by default; no numeric parsing happens
                // here.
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

        [Category("WCDMA CDP Parameters")]
        public int TDPCHDetectionMode
        {
            get
            {
                // Exposes an entry of type ModFormatIDModeType, not a dedicated detection-mode
                // enum, as int.
                return (int)this["tDPCHDetectionMode"].Value;
            }
            set
            {
                this["tDPCHDetectionMode"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public int TDPCHUserEntryValue
        {
            get
            {
                // Returns the int entry, default 0.
                return (int)this["tDPCHUserEntryValue"].Value;
            }
            set
            {
                this["tDPCHUserEntryValue"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public int TotalNumSlots
        {
            get
            {
                // Returns the int entry, default 15, with no range check.
                return (int)this["totalNumSlots"].Value;
            }
            set
            {
                this["totalNumSlots"].Value = value;
            }
        }

        [Category("WCDMA CDP Parameters")]
        public int TxDiversityMode
        {
            get
            {
                // Exposes the WCDMATxDiversityModeType entry, default DISABLED, as int in the same
                // way as ActiveIDMode.
                return (int)this["txDiversityMode"].Value;
            }
            set
            {
                this["txDiversityMode"].Value = value;
            }
        }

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
        #endregion

        /// <summary>
        /// Sits outside both regions under its own category. Its default of 1 comes from the local
        /// syncConfig variable in DoConstructVariables.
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

        [Category("WCDMA Demod Handler Parameters")]
        public bool FineTimingFlag
        {
            get
            {
                // Returns the bool entry, default false.
                return (bool)this["fineTimingFlag"].Value;
            }

            set
            {
                this["fineTimingFlag"].Value = value;
            }
        }

        [Category("WCDMA Demod Handle Parameters")]
        public int SCCPCHCodeIndex
        {
            get
            {
                // Returns the int entry, default 3, with no range check.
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
                // Returns the int entry, default 8.
                return (int)this["SCCPCHCodeLevel"].Value;
            }

            set
            {
                this["SCCPCHCodeLevel"].Value = value;
            }
        }

        /// <summary>
        /// Declared after the regions but shares the "WCDMA CDP Parameters" category with them, so
        /// displays that group by category list it alongside those properties.
        /// </summary>
        [Category("WCDMA CDP Parameters")]
        public bool RunSCHProjection
        {
            get
            {
                // Returns the bool entry registered with a false default.
                return (bool)this["RunSCHProjection"].Value;
            }

            set
            {
                this["RunSCHProjection"].Value = value;
            }
        }
    }
}
