/*
 * Holds a fixed catalogue of text names nested under ListSequencerMac as NameStrings, with
 * top-level settings first and nested classes grouping names by measurement, most of them sharing
 * a prefix in their text. The code has no logic, shared state or call order: every member is a
 * static string, either a const or a static readonly field, reached through its full type path
 * such as ListSequencerMac.NameStrings.EEVM.LimitTest. That split matters when editing, because a
 * const value is compiled into every caller that uses it, while a static readonly value is read
 * when the program runs.
 */
using System;

namespace Agilent.SA.MAC
{
    public partial class ListSequencerMac : MacLseqMeasBase
    {
        public partial class NameStrings
        {
            /// <summary>
            /// This is static readonly rather than const like its neighbours, so it cannot be used
            /// as a switch case label or attribute argument, and its text is read at run time
            /// rather than copied into callers.
            /// </summary>
            public readonly static string RadioDevice = "RadioDevice";
            /// <summary>
            /// The List Seq front-end settings below are const, so a change to any of these texts
            /// only reaches other assemblies once they are recompiled.
            /// </summary>
            public const string ListSequencerMechAtten = "List Seq Mech Atten";
            public const string ListSequencerIntPreamp = "List Seq Int Preamp";
            public const string ListSequencerUsePreselector = "List Seq Use Presel";
            /// <summary>
            /// The auto-ranging names below come as a group: a mode, an on/off switch for setting
            /// levels, a rules key, and the three margin or level values those rules work with.
            /// </summary>
            public const string AutoRfRangeMode = "Auto RF Range Mode";
            public const string AutoSetRfLevels = "Auto Set RF Levels";
            public const string AutoSetRfLevelRules = "Auto Set Rf Level Rules";
            public const string MinSnrMargin = "Min SNR Margin";
            public const string PeakPowerMargin = "Peak Power Margin";
            public const string MaxMixerLevel = "Max Mixer Level";
            /// <summary>
            /// Timeout value and timeout state are separate keys, so a stored timeout can be kept
            /// while the state turns it off.
            /// </summary>
            public const string ListSeqTrigTimeout = "List Seq Trig Timeout";
            public const string ListSeqTrigTimeoutState = "List Seq Trig Timeout State";
            /// <summary>
            /// These three names are on/off style switches for the run as a whole; the text gives
            /// no prefix, unlike most List Seq entries.
            /// </summary>
            public const string IncludeSource = "Include Source";
            public const string AbortOnLimitFail = "Abort On Limit Fail";
            public const string AbortOnError = "Abort On Error";
            public const string ListSeqIFGain = "List Seq IF Gain";
            /// <summary>
            /// Slope keys exist for RF burst, video and the four external inputs, but level keys
            /// exist only for the external inputs.
            /// </summary>
            public const string RFBurstTrigSlope = "List Seq RF Burst Trig Slope";
            public const string VideoTrigSlope = "List Seq Video Trig Slope";
            public const string Ext1TrigSlope = "List Seq Ext1 Trig Slope";
            public const string Ext2TrigSlope = "List Seq Ext2 Trig Slope";
            public const string Ext3TrigSlope = "List Seq Ext3 Trig Slope";
            public const string Ext4TrigSlope = "List Seq Ext4 Trig Slope";
            /// <summary>
            /// External trigger levels run 1 to 4 and pair one to one with the slope keys above, so
            /// adding an input means adding both a slope and a level name.
            /// </summary>
            public const string Ext1TrigLevel = "List Seq Ext1 Trig Level";
            public const string Ext2TrigLevel = "List Seq Ext2 Trig Level";
            public const string Ext3TrigLevel = "List Seq Ext3 Trig Level";
            public const string Ext4TrigLevel = "List Seq Ext4 Trig Level";
            /// <summary>
            /// Each of the four trigger outputs has a polarity and a type key, listed in pairs by
            /// output number.
            /// </summary>
            public const string Trig1OutPolarity = "List Seq Trig1 Output Polarity";
            public const string Trig1OutType = "List Seq Trig1 Output Type";
            public const string Trig2OutPolarity = "List Seq Trig2 Output Polarity";
            public const string Trig2OutType = "List Seq Trig2 Output Type";
            public const string Trig3OutPolarity = "List Seq Trig3 Output Polarity";
            public const string Trig3OutType = "List Seq Trig3 Output Type";
            public const string Trig4OutPolarity = "List Seq Trig4 Output Polarity";
            public const string Trig4OutType = "List Seq Trig4 Output Type";
            /// <summary>
            /// Holdoff uses three keys: type, time and an on/off state, in the same
            /// value-plus-state pattern as the trigger timeout.
            /// </summary>
            public const string TrigHoldoffType = "List Seq Trig Holdoff Type";
            public const string TrigHoldoffTime = "List Seq Trig Holdoff Time";
            public const string TrigHoldoffState = "List Seq Trig Holdoff State";
            /// <summary>
            /// OperationMode here reads "List Seq Operation Mode", which differs in its text from
            /// SeqAnalyzerOpMode further down ("List Seq Operating Mode"); they are two different
            /// keys.
            /// </summary>
            public const string ResultType = "List Seq Result Type";
            public const string OperationMode = "List Seq Operation Mode";
            /// <summary>
            /// The two input-mode names carry no List Seq prefix in their text, so look them up by
            /// the exact string shown, not by the prefix.
            /// </summary>
            public const string MPAdapterInputMode = "Multiport Adapter Input Mode";
            public const string SequencerInputMode = "Sequencer Input Mode";
            public const string ListSequencerLOMode = "List Seq LO Mode";
            /// <summary>
            /// A static class, so it cannot be instantiated; each value starts with "ACP " and is
            /// static readonly, so none of them can serve as a switch case label.
            /// </summary>
            public static class ACP
            {
                /// <summary>
                /// The field names and text differ here, for example
                /// OneButtonMeasurementCentreFrequency has no "Acp" in the text while later limit
                /// names do, so search by the text when tracing a key.
                /// </summary>
                public readonly static string OneButtonMeasurementCentreFrequency = "ACP OneButtonMeasurementCentreFrequency";
                public readonly static string NoiseBandwidthRatio = "ACP NoiseBandwidthRatio";
                public readonly static string MeasurementType = "ACP MeasurementType";
                public readonly static string PsdUnit = "ACP PSD Unit";
                public readonly static string LimitTest = "ACP AcpLimitTest";
                /// <summary>
                /// From here, limit names come in BS and MS variants with matching texts apart from
                /// the suffix; each of the five limit kinds has exactly one of each.
                /// </summary>
                public readonly static string OffsetAbsLimitArrayMS = "ACP AcpOffsetAbsoluteLimitArrayMS";
                public readonly static string OffsetAbsLimitArrayBS = "ACP AcpOffsetAbsoluteLimitArrayBS";
                /// <summary>
                /// The fail-condition arrays are listed BS first then MS, the reverse of the
                /// absolute-limit pair above; order has no effect on the values.
                /// </summary>
                public readonly static string OffsetFailConditionArrayBS = "ACP AcpOffsetFailConditionArrayBS";
                public readonly static string OffsetFailConditionArrayMS = "ACP AcpOffsetFailConditionArrayMS";
                /// <summary>
                /// Positive and negative offset limits are separate arrays for each of BS and MS,
                /// making four names for this kind alone.
                /// </summary>
                public readonly static string PositiveOffsetLimitArrayBS = "ACP AcpPositiveOffsetLimitArrayBS";
                public readonly static string NegativeOffsetLimitArrayBS = "ACP AcpNegativeOffsetLimitArrayBS";
                public readonly static string PositiveOffsetLimitArrayMS = "ACP AcpPositiveOffsetLimitArrayMS";
                public readonly static string NegativeOffsetLimitArrayMS = "ACP AcpNegativeOffsetLimitArrayMS";
                /// <summary>
                /// The PSD relative limits close the five BS/MS pairs; a new limit kind would
                /// follow the same pattern of one BS and one MS name.
                /// </summary>
                public readonly static string PsdRelativeLimitArrayBS = "ACP AcpPsdRelativeLimitArrayBS";
                public readonly static string PsdRelativeLimitArrayMS = "ACP AcpPsdRelativeLimitArrayMS";
            }
            /// <summary>
            /// This phase-error bandwidth name sits between nested classes but belongs to
            /// NameStrings itself, reached as NameStrings.BasicPhaseFreqErrorDigitalIFBW.
            /// </summary>
            public const string BasicPhaseFreqErrorDigitalIFBW = "Basic Phase Error Digital IF BW";
            /// <summary>
            /// Every value here starts with "EVMQ " and is static readonly; the class holds one
            /// estimation flag plus six limit names.
            /// </summary>
            public static class EVMQ
            {
                /// <summary>
                /// The flag name comes before the limits and is the only entry in the class that is
                /// not a limit.
                /// </summary>
                public static readonly string PreFrequencyEstimationFlag = "EVMQ PreFrequencyEstimationFlag";
                /// <summary>
                /// RMS and peak EVM limits are separate keys, followed by magnitude, phase,
                /// frequency and IQ origin offset limits, each with its own name.
                /// </summary>
                public static readonly string RmsEvmLimit = "EVMQ RmsEvmLimit";
                public static readonly string PeakEvmLimit = "EVMQ PeakEvmLimit";
                public static readonly string MagErrLimit = "EVMQ MagErrLimit";
                public static readonly string PhaseErrLimit = "EVMQ PhaseErrLimit";
                public static readonly string FreqErrLimit = "EVMQ FreqErrLimit";
                public static readonly string IqOriginOffsetLimit = "EVMQ IqOriginOffsetLimit";
            }
            /// <summary>
            /// Ten mode names, each text ending in " Mode"; LTE has two separate entries for FDD
            /// and TDD.
            /// </summary>
            public const string NONE_MODE = "NONE Mode";
            public const string WCDMA_MODE = "WCDMA Mode";
            public const string CDMA2K_MODE = "CDMA2k Mode";
            public const string EVDO_MODE = "EVDO Mode";
            public const string GSM_MODE = "GSM Mode";
            public const string LTEFDD_MODE = "LTE FDD Mode";
            public const string LTETDD_MODE = "LTE TDD Mode";
            public const string TDSCDMA_MODE = "TDSCDMA Mode";
            public const string WLAN_MODE = "WLAN Mode";
            public const string BLUETOOTH_MODE = "BLUETOOTH Mode";
            /// <summary>
            /// The seven WLAN variant names use text identical to the field name, with no prefix or
            /// " Mode" suffix, unlike the mode names above.
            /// </summary>
            public const string WLAN11AG = "WLAN11AG";
            public const string WLAN11BG = "WLAN11BG";
            public const string WLANDSSSOFDM = "WLANDSSSOFDM";
            public const string WLAN11N20M = "WLAN11N20M";
            public const string WLAN11N40M = "WLAN11N40M";
            public const string WLAN11AC20M = "WLAN11AC20M";
            public const string WLAN11AC40M = "WLAN11AC40M";
            /// <summary>
            /// Every text here starts with "GSM EEVM "; the limits form grids over BTS or MS,
            /// normal or extreme conditions, and for RMS also the modulation scheme.
            /// </summary>
            public static class EEVM
            {
                /// <summary>
                /// Field name LimitTest and its text do not match letter for letter, so code that
                /// builds this key from a string must use the exact text shown.
                /// </summary>
                public static readonly string LimitTest = "GSM EEVM LimistTest";
                /// <summary>
                /// The base RMS limits are four names: BTS and MS, each under normal and extreme
                /// conditions.
                /// </summary>
                public static readonly string LimitEvmRmsBtsNormal = "GSM EEVM LimitEvmRmsBtsNormal";
                public static readonly string LimitEvmRmsBtsExtreme = "GSM EEVM LimitEvmRmsBtsExtreme";
                public static readonly string LimitEvmRmsMsNormal = "GSM EEVM LimitEvmRmsMsNormal";
                public static readonly string LimitEvmRmsMsExtreme = "GSM EEVM LimitEvmRmsMsExtreme";
                /// <summary>
                /// The NSR RMS limits repeat the four BTS/MS and normal/extreme combinations for
                /// both QAM16 and QAM32, giving eight names.
                /// </summary>
                public static readonly string LimitEvmRmsBtsNormalNsrQam16 = "GSM EEVM LimitEvmRmsBtsNormalNsrQam16";
                public static readonly string LimitEvmRmsBtsNormalNsrQam32 = "GSM EEVM LimitEvmRmsBtsNormalNsrQam32";
                public static readonly string LimitEvmRmsBtsExtremeNsrQam16 = "GSM EEVM LimitEvmRmsBtsExtremeNsrQam16";
                public static readonly string LimitEvmRmsBtsExtremeNsrQam32 = "GSM EEVM LimitEvmRmsBtsExtremeNsrQam32";
                public static readonly string LimitEvmRmsMsNormalNsrQam16 = "GSM EEVM LimitEvmRmsMsNormalNsrQam16";
                public static readonly string LimitEvmRmsMsNormalNsrQam32 = "GSM EEVM LimitEvmRmsMsNormalNsrQam32";
                public static readonly string LimitEvmRmsMsExtremeNsrQam16 = "GSM EEVM LimitEvmRmsMsExtremeNsrQam16";
                public static readonly string LimitEvmRmsMsExtremeNsrQam32 = "GSM EEVM LimitEvmRmsMsExtremeNsrQam32";
                /// <summary>
                /// The HSR RMS limits add QPSK to QAM16 and QAM32, so the same four combinations
                /// times three schemes give twelve names.
                /// </summary>
                public static readonly string LimitEvmRmsBtsNormalHsrQpsk = "GSM EEVM LimitEvmRmsBtsNormalHsrQpsk"; 
                public static readonly string LimitEvmRmsBtsNormalHsrQam16 = "GSM EEVM LimitEvmRmsBtsNormalHsrQam16"; 
                public static readonly string LimitEvmRmsBtsNormalHsrQam32 = "GSM EEVM LimitEvmRmsBtsNormalHsrQam32";
                public static readonly string LimitEvmRmsBtsExtremeHsrQpsk = "GSM EEVM LimitEvmRmsBtsExtremeHsrQpsk";
                public static readonly string LimitEvmRmsBtsExtremeHsrQam16 = "GSM EEVM LimitEvmRmsBtsExtremeHsrQam16";
                public static readonly string LimitEvmRmsBtsExtremeHsrQam32 = "GSM EEVM LimitEvmRmsBtsExtremeHsrQam32";
                public static readonly string LimitEvmRmsMsNormalHsrQpsk = "GSM EEVM LimitEvmRmsMsNormalHsrQpsk";
                public static readonly string LimitEvmRmsMsNormalHsrQam16 = "GSM EEVM LimitEvmRmsMsNormalHsrQam16";
                public static readonly string LimitEvmRmsMsNormalHsrQam32 = "GSM EEVM LimitEvmRmsMsNormalHsrQam32";
                public static readonly string LimitEvmRmsMsExtremeHsrQpsk = "GSM EEVM LimitEvmRmsMsExtremeHsrQpsk";
                public static readonly string LimitEvmRmsMsExtremeHsrQam16 = "GSM EEVM LimitEvmRmsMsExtremeHsrQam16";
                public static readonly string LimitEvmRmsMsExtremeHsrQam32 = "GSM EEVM LimitEvmRmsMsExtremeHsrQam32";
                /// <summary>
                /// Peak limits, the 95 percent limits and the IQ offset limits below each use only
                /// the four base combinations, with no split by scheme.
                /// </summary>
                public static readonly string LimitEvmPeakBtsNormal = "GSM EEVM LimitEvmPeakBtsNormal";
                public static readonly string LimitEvmPeakBtsExtreme = "GSM EEVM LimitEvmPeakBtsExtreme";
                public static readonly string LimitEvmPeakMsNormal = "GSM EEVM LimitEvmPeakMsNormal";
                public static readonly string LimitEvmPeakMsExtreme = "GSM EEVM LimitEvmPeakMsExtreme";
                public static readonly string LimitEvm95percentBtsNormal = "GSM EEVM LimitEvm95percentBtsNormal";
                public static readonly string LimitEvm95percentBtsExtreme = "GSM EEVM LimitEvm95percentBtsExtreme";
                public static readonly string LimitEvm95percentMsNormal = "GSM EEVM LimitEvm95percentMsNormal";
                public static readonly string LimitEvm95percentMsExtreme = "GSM EEVM LimitEvm95percentMsExtreme";
                public static readonly string LimitIqOffsetBtsNormal = "GSM EEVM LimitIqOffsetBtsNormal";
                public static readonly string LimitIqOffsetBtsExtreme = "GSM EEVM LimitIqOffsetBtsExtreme";
                public static readonly string LimitIqOffsetMsNormal = "GSM EEVM LimitIqOffsetMsNormal";
                public static readonly string LimitIqOffsetMsExtreme = "GSM EEVM LimitIqOffsetMsExtreme";
                /// <summary>
                /// Frequency error splits BTS into plain, Micro and Pico, each under normal and
                /// extreme, while MS has only normal and extreme: eight names in all.
                /// </summary>
                public static readonly string LimitFreqErrBtsNormal = "GSM EEVM LimitFreqErrBtsNormal";
                public static readonly string LimitFreqErrBtsMicroNormal = "GSM EEVM LimitFreqErrBtsMicroNormal";
                public static readonly string LimitFreqErrBtsPicoNormal = "GSM EEVM LimitFreqErrBtsPicoNormal";
                public static readonly string LimitFreqErrBtsExtreme = "GSM EEVM LimitFreqErrBtsExtreme";
                public static readonly string LimitFreqErrBtsMicroExtreme = "GSM EEVM LimitFreqErrBtsMicroExtreme";
                public static readonly string LimitFreqErrBtsPicoExtreme = "GSM EEVM LimitFreqErrBtsPicoExtreme";
                public static readonly string LimitFreqErrMsNormal = "GSM EEVM LimitFreqErrMsNormal";
                public static readonly string LimitFreqErrMsExtreme = "GSM EEVM LimitFreqErrMsExtreme";
                /// <summary>
                /// The remaining names select how the limits above are chosen: burst type, scheme
                /// with an auto option, HSR scheme with its own auto option, a manual method, a
                /// scheme number and the test condition.
                /// </summary>
                public static readonly string LimitBurstType = "GSM EEVM GsmEEvmBurstType";
                public static readonly string LimitModScheme = "GSM EEVM GsmEEvmModScheme";
                public static readonly string LimitModSchemeAuto = "GSM EEVM GsmEEvmModSchemeAuto";
                public static readonly string LimitModSchemeHsr = "GSM EEVM GsmEEvmModSchemeHsr";
                public static readonly string LimitModSchemeHsrAuto = "GSM EEVM GsmEEvmModSchemeHsrAuto";
                public static readonly string LimitManualMethod = "GSM EEVM GsmEEvmManualMethod";
                /// <summary>
                /// Here the text changes pattern to "GSM EEVM GsmEEvm..." rather than matching the
                /// field name after the prefix.
                /// </summary>
                public static readonly string LimitSresModSchemeNum = "GSM EEVM GsmEEvmSresModSchemeNum";
                public static readonly string LimitTestCondition = "GSM EEVM GsmEEvmTestCondition";
            }
            /// <summary>
            /// A non-static class holding only static fields, so members are reached through the
            /// type name, as with the static classes.
            /// </summary>
            public class EORFS
            {
                /// <summary>
                /// The modulation and switching sets are parallel: each has a state, an absolute
                /// limit delta, a relative limit delta and an apply flag, four names per set.
                /// </summary>
                public static readonly string ModulationOffsetState = "GSM EORFS ModulationOffsetState";
                public static readonly string ModulationOffsetAbsLimitDelta = "GSM EORFS ModulationOffsetAbsLimitDelta";
                public static readonly string ModulationOffsetRelLimitDelta = "GSM EORFS ModulationOffsetRelLimitDelta";
                public static readonly string ModulationOffsetApplyLimitDelta = "GSM EORFS ModulationOffsetApplyLimitDelta";
                /// <summary>
                /// The switching set mirrors the four modulation names above; a new setting for one
                /// set would usually mean a matching name for the other.
                /// </summary>
                public static readonly string SwitchingOffsetState = "GSM EORFS SwitchingOffsetState";
                public static readonly string SwitchingOffsetAbsLimitDelta = "GSM EORFS SwitchingOffsetAbsLimitDelta";
                public static readonly string SwitchingOffsetRelLimitDelta = "GSM EORFS SwitchingOffsetRelLimitDelta";
                public static readonly string SwitchingOffsetApplyLimitDelta = "GSM EORFS SwitchingOffsetApplyLimitDelta";
            }
            /// <summary>
            /// A non-static class holding only consts, so values are compiled into callers and can
            /// be used in switch labels.
            /// </summary>
            public class CDMA_RHO
            {
                /// <summary>
                /// RadioLink's text starts with "CDMA " only, without "RHO", unlike the limit names
                /// below.
                /// </summary>
                public const string RadioLink = "CDMA RadioLink";
                /// <summary>
                /// The six limit texts all start "CDMA RHO " and end in " Limit"; the Rho text
                /// includes "(Composite)", so it must be matched exactly.
                /// </summary>
                public const string RmsEvmLimit = "CDMA RHO RMS EVM Limit";
                public const string PeakEvmLimit = "CDMA RHO Peak EVM Limit";
                public const string RhoLimit = "CDMA RHO Rho (Composite) Limit";
                public const string PeakCdeLimit = "CDMA RHO Peak CDE Limit";
                public const string TimingErrorLimit = "CDMA RHO Timing Error Limit";
                public const string PhaseErrorLimit = "CDMA RHO Phase Error Limit";
            }
            /// <summary>
            /// The only name here, MaxRbIndex, has no prefix in its text, so it equals its field
            /// name.
            /// </summary>
            public class LTE_CEVM
            {
                public const string MaxRbIndex = "MaxRbIndex";
            }
            /// <summary>
            /// Nesting is two levels deep; a member is reached as NameStrings.Bluetooth.EVM plus
            /// the field name.
            /// </summary>
            public static class Bluetooth
            {
                /// <summary>
                /// Every text here equals its field name with no prefix, so uniqueness across
                /// groups rests on the bare names alone.
                /// </summary>
                public static class EVM
                {
                    /// <summary>
                    /// The averaging method and the limit-test state come first; all names after
                    /// them are limit bounds or per-test switches.
                    /// </summary>
                    public const string AverageMethod = "AverageMethod";
                    public const string LimitTestState = "LimitTestState";
                    /// <summary>
                    /// Average power has both bounds, while peak power has only an upper bound.
                    /// </summary>
                    public const string AvgPowerUpper = "AvgPowerUpper";
                    public const string AvgPowerLower = "AvgPowerLower";
                    public const string PeakPowerUpper = "PeakPowerUpper";
                    public const string ICFTUpper = "ICFTUpper";
                    /// <summary>
                    /// Where a Test name appears, as with ICFT, drift, drift rate and relative
                    /// power, it sits between the upper and lower bound names of that quantity.
                    /// </summary>
                    public const string ICFTTest = "ICFTTest";
                    public const string ICFTLower = "ICFTLower";
                    /// <summary>
                    /// DF1 average has both bounds; DF2 max and the DF2/DF1 ratio have lower bounds
                    /// only.
                    /// </summary>
                    public const string DF1AvgUpper = "DF1AvgUpper";
                    public const string DF1AvgLower = "DF1AvgLower";
                    public const string DF2MaxLower = "DF2MaxLower";
                    public const string DF2DF1RatioLower = "DF2DF1RatioLower";
                    /// <summary>
                    /// Drift and drift rate each have upper and lower bounds for DH1, DH3, DH5 and
                    /// LE, giving sixteen bound names in all.
                    /// </summary>
                    public const string DH1DriftUpper = "DH1DriftUpper";
                    public const string DriftTest = "DriftTest";
                    public const string DH1DriftLower = "DH1DriftLower";
                    public const string DH1DriftRateUpper = "DH1DriftRateUpper";
                    public const string DriftRateTest = "DriftRateTest";
                    public const string DH1DriftRateLower = "DH1DriftRateLower";
                    public const string DH3DriftUpper = "DH3DriftUpper";
                    public const string DH3DriftLower = "DH3DriftLower";
                    public const string DH3DriftRateUpper = "DH3DriftRateUpper";
                    public const string DH3DriftRateLower = "DH3DriftRateLower";
                    public const string DH5DriftUpper = "DH5DriftUpper";
                    public const string DH5DriftLower = "DH5DriftLower";
                    public const string DH5DriftRateUpper = "DH5DriftRateUpper";
                    public const string DH5DriftRateLower = "DH5DriftRateLower";
                    public const string LEDriftUpper = "LEDriftUpper";
                    public const string LEDriftLower = "LEDriftLower";
                    public const string LEDriftRateUpper = "LEDriftRateUpper";
                    public const string LEDriftRateLower = "LEDriftRateLower";
                    /// <summary>
                    /// Relative power and the three frequency offset groups (WI, WO and total) each
                    /// keep upper and lower bounds.
                    /// </summary>
                    public const string RelPowerUpper = "RelPowerUpper";
                    public const string RelPowerTest = "RelPowerTest";
                    public const string RelPowerLower = "RelPowerLower";
                    public const string FreqOffsetWIUpper = "FreqOffsetWIUpper";
                    public const string FreqOffsetWILower = "FreqOffsetWILower";
                    public const string FreqOffsetWOUpper = "FreqOffsetWOUpper";
                    public const string FreqOffsetWOLower = "FreqOffsetWOLower";
                    public const string TotalFreqOffsetUpper = "TotalFreqOffsetUpper";
                    public const string TotalFreqOffsetLower = "TotalFreqOffsetLower";
                    /// <summary>
                    /// The DEVM limits are upper bounds only, split into RMS, peak and 99 percent,
                    /// each for DQPSK and D8PSK.
                    /// </summary>
                    public const string RmsDevmDQPSKUpper = "RmsDevmDQPSKUpper";
                    public const string RmsDevmD8PSKUpper = "RmsDevmD8PSKUpper";
                    public const string PeakDevmDQPSKUpper = "PeakDevmDQPSKUpper";
                    public const string PeakDevmD8PSKUpper = "PeakDevmD8PSKUpper";
                    public const string Pcnt99DevmDQPSKUpper = "Pcnt99DevmDQPSKUpper";
                    public const string Pcnt99DevmD8PSKUpper = "Pcnt99DevmD8PSKUpper";
                }
            }
            /// <summary>
            /// Every value is a const starting with "GSM EPVT", and most texts reuse the field name
            /// after the prefix; MeasMode maps to "ModeName".
            /// </summary>
            public static class EPVT
            {
                public const string MeasMode = "GSM EPVT ModeName";
                /// <summary>
                /// Auto-detection and variant flags come first, followed by timing and offset
                /// values for the burst.
                /// </summary>
                public const string NormalBurstAutoDetected = "GSM EPVT NormalBurstAutoDetected";
                public const string HighRateBurstAutoDetected = "GSM EPVT HighRateBurstAutoDetected";
                public const string IsEdgeEvo = "GSM EPVT IsEdgeEvo";
                public const string IsEdgeEvoOsc = "GSM EPVT IsEdgeEvoOsc";
                public const string IsEstimatedCarrierPwrMode = "GSM EPVT IsEstimatedCarrierPwrMode";
                public const string SlotMarginTime = "GSM EPVT SlotMarginTime";
                public const string GsmT0Bebop = "GSM EPVT GsmT0Bebop";
                public const string bebopInputOffsetPoints = "GSM EPVT bebopInputOffsetPoints";
                /// <summary>
                /// The limit test, mask type and schemes are separate keys; the schemes and their
                /// Auto forms are listed apart, further down.
                /// </summary>
                public const string LimitTest = "GSM EPVT LimitTest";
                public const string LimitMaskType = "GSM EPVT LimitMaskType";
                public const string ModScheme = "GSM EPVT ModScheme";
                public const string ModSchemeHsr = "GSM EPVT ModSchemeHsr";
                /// <summary>
                /// Useful-part relative masks cover NB and HB, each for QAM16 and QAM32, giving
                /// four names.
                /// </summary>
                public const string UsefulPartRelLimitMaskForNbQam16 = "GSM EPVT UsefulPartRelLimitMaskForNbQam16";
                public const string UsefulPartRelLimitMaskForNbQam32 = "GSM EPVT UsefulPartRelLimitMaskForNbQam32";
                public const string UsefulPartRelLimitMaskForHbQam16 = "GSM EPVT UsefulPartRelLimitMaskForHbQam16";
                public const string UsefulPartRelLimitMaskForHbQam32 = "GSM EPVT UsefulPartRelLimitMaskForHbQam32";
                /// <summary>
                /// Power control level has a value key and a separate autorange state key.
                /// </summary>
                public const string PwrCtrlLvl = "GSM EPVT PwrCtrlLvl";
                public const string PwrCtrlLvlStateAutorange = "GSM EPVT PwrCtrlLvlStateAutorange";
                public const string ModSchemeAuto = "GSM EPVT ModSchemeAuto";
                public const string ModSchemeHsrAuto = "GSM EPVT ModSchemeHsrAuto";
                /// <summary>
                /// MaskRefPowerAuto's text uses an underscore after "EPVT" where the other names
                /// use a space, so the key must be matched exactly as written.
                /// </summary>
                public const string MaskRefPowerAuto = "GSM EPVT_MaskRefPowerAuto";
                /// <summary>
                /// The reference power uses a type, a value and an offset key, alongside the auto
                /// key above.
                /// </summary>
                public const string MaskRefPowerType = "GSM EPVT MaskRefPowerType";
                public const string MaskRefPower = "GSM EPVT MaskRefPower";
                public const string MaskRefOffset = "GSM EPVT MaskRefOffset";
                /// <summary>
                /// Lower and upper masks are parallel: each has absolute and relative amplitude
                /// lists, a time-points list and a point count, four names per side.
                /// </summary>
                public const string LowerMaskAbsAmpList = "GSM EPVT LowerMaskAbsAmpList";
                public const string LowerMaskRelAmpList = "GSM EPVT LowerMaskRelAmpList";
                public const string LowerMaskTimePointsList = "GSM EPVT LowerMaskTimePointsList";
                public const string LowerMaskPoints = "GSM EPVT LowerMaskPoints";
                public const string UpperMaskAbsAmpList = "GSM EPVT UpperMaskAbsAmpList";
                public const string UpperMaskRelAmpList = "GSM EPVT UpperMaskRelAmpList";
                public const string UpperMaskTimePointsList = "GSM EPVT UpperMaskTimePointsList";
                public const string UpperMaskPoints = "GSM EPVT UpperMaskPoints";
            }
            /// <summary>
            /// Every text starts "EVDO TRHO "; the names cover an averaging setting, limits,
            /// tolerances and channel gains.
            /// </summary>
            public static class EVDO_TRHO
            {
                /// <summary>
                /// AverageSlot is the only non-limit, non-gain setting in this class.
                /// </summary>
                public const string AverageSlot = "EVDO TRHO AverageSlot";
                /// <summary>
                /// Limits use the same texts as the CDMA RHO set, apart from the prefix, for RMS
                /// EVM, peak EVM, Rho and peak CDE, then add frequency error, pilot offset and CDP
                /// power limits.
                /// </summary>
                public const string RmsEvmLimit = "EVDO TRHO RMS EVM Limit";
                public const string PeakEvmLimit = "EVDO TRHO Peak EVM Limit";
                public const string RhoLimit = "EVDO TRHO Rho (Composite) Limit";
                public const string PeakCdeLimit = "EVDO TRHO Peak CDE Limit";
                public const string FreqErrorLimit = "EVDO TRHO Freq Error Limit";
                public const string PilotOffsetLimit = "EVDO TRHO Pilot Offset Limit";
                public const string CDPowerLimit = "EVDO TRHO Cdp Power Limit";
                /// <summary>
                /// Two tolerance names follow the limits, for active CDP and for RRI pilot power.
                /// </summary>
                public const string ActiveCDPTolerance = "EVDO TRHO Active CDP Tolerance";
                public const string RRIPltPwrTolerance = "EVDO TRHO RRI Plt Pwr Tolerance";
                /// <summary>
                /// The channel-gain names cover RRI, ACK, DRC, data and DSC channels, followed by a
                /// T2P total and the aux pilot gain.
                /// </summary>
                public const string RRIChanGain = "EVDO TRHO RRI Chan Gain";
                public const string ACKChanGain = "EVDO TRHO ACK Chan Gain";
                public const string DRCChanGain = "EVDO TRHO DRC Chan Gain";
                public const string DataChanGain = "EVDO TRHO Data Chan Gain";
                public const string DSCChanGain = "EVDO TRHO DSC Chan Gain";
                public const string T2PTotal = "EVDO TRHO T2P Total";
                public const string AuxPilotGain = "EVDO TRHO Aux Pilot Gain";
            }
            /// <summary>
            /// Frequency error has a limit value and a separate limit state key.
            /// </summary>
            public const string BasicFreqErrorLimit = "Basic Freq Error Limit";
            public const string BasicFreqErrorLimitState = "Basic Freq Error Limit State";
            /// <summary>
            /// Discrete power-versus-time settings use the "Basic Discrete PAvT" prefix for
            /// measurement type, filter type, step count and interval values.
            /// </summary>
            public const string BasicDiscretePAvTMeasType = "Basic Discrete PAvT Measurement Type";
            public const string BasicDiscretePAvTFilterType = "Basic Discrete PAvT Filter Type";
            /// <summary>
            /// These three common filter names have short texts with no prefix, unlike every other
            /// Basic entry.
            /// </summary>
            public const string BasicDiscretePAvTCommonFilterType = "Filter Type";
            public const string BasicDiscretePAvTCommonFilterBW = "Filter BW";
            public const string BasicDiscretePAvTCommonFilterAlpha = "Filter Alpha";
            public const string BasicDiscretePAvTStepCount = "Basic Discrete PAvT Step Count";
            /// <summary>
            /// The interval is described by a center time and a width as two separate keys.
            /// </summary>
            public const string BasicDiscretePAvTIntervalCenterTime = "Basic Discrete PAvT Interval Center Time";
            public const string BasicDiscretePAvTIntervalWidth = "Basic Discrete PAvT Interval Width";
            /// <summary>
            /// IQ data settings cover measurement type, IF bandwidth, minimum sample rate and input
            /// impedance.
            /// </summary>
            public const string BasicIQDataMeasType = "Basic IQ Data Measurement Type";
            public const string BasicIQDataDigitalIFBW = "Basic IQ Data Digital IF BW";
            public const string BasicIQDataMinSampleRate = "Basic IQ Data Min Sample Rate";
            public const string BasicIQDataRFInputImpedance = "Basic IQ Data RF Input Impedance";
            /// <summary>
            /// Upper and lower power limits each have their own value key and state key, four names
            /// in all.
            /// </summary>
            public const string BasicTxPowerUpperLimit = "Basic TxPower Upper Limit";
            public const string BasicTxPowerLowerLimit = "Basic TxPower Lower Limit";
            public const string BasicTxPowerUpperLimitState = "Basic TxPower Upper Limit State";
            public const string BasicTxPowerLowerLimitState = "Basic TxPower Lower Limit State";
            /// <summary>
            /// Digital IF bandwidth has one name per format: None, GsmEdge, WcdmaHspa, Cdma2000,
            /// OnexEvdo and Tdscdma; the filter type, bandwidth and alpha names below use the same
            /// six formats in the same order.
            /// </summary>
            public const string BasicTxPowerNoneDigitalIFBW = "Basic TxPower None Digital IF BW";
            public const string BasicTxPowerGsmEdgeDigitalIFBW = "Basic TxPower GsmEdge Digital IF BW";
            public const string BasicTxPowerWcdmaHspaDigitalIFBW = "Basic TxPower WcdmaHspa Digital IF BW";
            public const string BasicTxPowerCdma2000DigitalIFBW = "Basic TxPower Cdma2000 Digital IF BW";
            public const string BasicTxPowerOnexEvdoDigitalIFBW = "Basic TxPower OnexEvdo Digital IF BW";
            public const string BasicTxPowerTdscdmaDigitalIFBW = "Basic TxPower Tdscdma Digital IF BW";
            /// <summary>
            /// WcdmaHspa and Tdscdma take an RRC filter state key here instead of a filter type
            /// key, while the other four formats take a filter type.
            /// </summary>
            public const string BasicTxPowerNoneFilterType = "Basic TxPower None Filter Type";
            public const string BasicTxPowerGsmEdgeFilterType = "Basic TxPower GsmEdge Filter Type";
            public const string BasicTxPowerWcdmaHspaRRCFilterState = "Basic TxPower WcdmaHspa RRC Filter State";
            public const string BasicTxPowerCdma2000FilterType = "Basic TxPower Cdma2000 Filter Type";
            public const string BasicTxPowerOnexEvdoFilterType = "Basic TxPower OnexEvdo Filter Type";
            public const string BasicTxPowerTdscdmaRRCFilterState = "Basic TxPower Tdscdma RRC Filter State";
            /// <summary>
            /// Filter bandwidth keeps one name for each of the six formats, including the two that
            /// use an RRC state above.
            /// </summary>
            public const string BasicTxPowerNoneFilterBW = "Basic TxPower None Filter BW";
            public const string BasicTxPowerGsmEdgeFilterBW = "Basic TxPower GsmEdge Filter BW";
            public const string BasicTxPowerWcdmaHspaFilterBW = "Basic TxPower WcdmaHspa Filter BW";
            public const string BasicTxPowerCdma2000FilterBW = "Basic TxPower Cdma2000 Filter BW";
            public const string BasicTxPowerOnexEvdoFilterBW = "Basic TxPower OnexEvdo Filter BW";
            public const string BasicTxPowerTdscdmaFilterBW = "Basic TxPower Tdscdma Filter BW";
            /// <summary>
            /// Filter alpha completes the per-format set; adding a format means adding a name to
            /// each of these four families.
            /// </summary>
            public const string BasicTxPowerNoneFilterAlpha = "Basic TxPower None Filter Alpha";
            public const string BasicTxPowerGsmEdgeFilterAlpha = "Basic TxPower GsmEdge Filter Alpha";
            public const string BasicTxPowerWcdmaHspaFilterAlpha = "Basic TxPower WcdmaHspa Filter Alpha";
            public const string BasicTxPowerCdma2000FilterAlpha = "Basic TxPower Cdma2000 Filter Alpha";
            public const string BasicTxPowerOnexEvdoFilterAlpha = "Basic TxPower OnexEvdo Filter Alpha";
            public const string BasicTxPowerTdscdmaFilterAlpha = "Basic TxPower Tdscdma Filter Alpha";
            /// <summary>
            /// The EVM settings mix the "Basic Evm" and "Basic EVM" spellings in their texts, so
            /// keys must be matched exactly as written.
            /// </summary>
            public const string BasicEvmDigitalIFBW = "Basic Evm Digital IF BW";
            public const string BasicEvmFlexModulationFormat = "Basic EVM Flexible Modulation Format";
            public const string BasicEvmCodeWordLength = "Basic EVM Code Word Length";
            public const string BasicEvmCompensateIQOffset = "Basic EVM Compensate IQ Offset";
            public const string BasicEvmSymbolRate = "Basic EVM Symbol Rate";
            public const string BasicEvmMeasInterval = "Basic EVM Meas Interval";
            /// <summary>
            /// Three EVM limits follow, for frequency error, symbol clock error and RMS EVM, then
            /// sync mode, reference filter and alpha.
            /// </summary>
            public const string BasicEvmLimitFreqError = "Basic EVM Limit Freq Error";
            public const string BasicEvmLimitSymbolClockError = "Basic EVM Limit Symbol Clock Error";
            public const string BasicEvmLimitRmsEvm = "Basic EVM Limit Rms Evm";
            public const string BasicEvmSyncMode = "Basic EVM Sync Mode";
            public const string BasicEvmRefFilter = "Basic EVM Ref Filter";
            public const string BasicEvmAlpha = "Basic EVM Alpha";
            /// <summary>
            /// Advanced spectrum names give a separate FFT method key for ACP, SEM and OBW, plus a
            /// time stamp state.
            /// </summary>
            public const string SpectrumFftMethodAcp = "Advanced Spectrum FFT Method for ACP";
            public const string SpectrumFftMethodSem = "Advanced Spectrum FFT Method for SEM";
            public const string SpectrumFftMethodObw = "Advanced Spectrum FFT Method for OBW";
            public const string SpectrumTimeStampState = "Advanced Spectrum Time Stamp State";
            /// <summary>
            /// The Advanced GSM names group PVT settings (time offsets, decimation, refiltering,
            /// sample rate), then ORFS, PFER and LBER.
            /// </summary>
            public const string GsmIgnoreErrorInAverage = "Advanced Gsm Ignore Error in Average";
            public const string GsmPvtTimeOffsets = "Advanced Gsm PVT Time Offsets";
            public const string GsmPvtDecimateState = "Advanced Gsm PVT Decimate State";
            public const string GsmPvtTOffsetsRefilter = "Advanced Gsm PVT Time Offsets Filter Non Decimated Samples";
            public const string GsmPvtHighSampleRate = "Advanced Gsm PVT High Sample Rate";
            public const string GsmOrfsSwRMSAvg = "Advanced Gsm ORFS Switching RMS Avg";
            public const string GsmOrfsModAvgAmgBursts = "Advanced Gsm ORFS Modulation Avg Among Bursts";
            public const string GsmOrfsFastAlgorithm = "Advanced Gsm ORFS Fast Algorithm";
            public const string GsmPferDecimateState = "Advanced Gsm PFER Decimate State";
            /// <summary>
            /// GSM and Edge LBER each have a show-discard-bits key and a threshold key, in matching
            /// pairs.
            /// </summary>
            public const string GsmLberShowDiscardBits = "Advanced Gsm LBER Show Discard bits";
            public const string GsmLberDiscardThreshold = "Advanced Gsm LBER Threashold";
            public const string EdgeLberShowDiscardBits = "Advanced Edge LBER Show Discard bits";
            public const string EdgeLberDiscardThreshold = "Advanced Edge LBER Threashold";
            /// <summary>
            /// TDSCDMA EVM and CDP are parallel: each has a fast algorithm key and a pre-frequency
            /// estimation key; EVM alone adds a continuous burst key.
            /// </summary>
            public const string TdscdmaEvmFastAlgorithm = "Advanced Tdscdma Evm Fast Algorithm";
            public const string TdscdmaCdpFastAlgorithm = "Advanced Tdscdma Cdp Fast Algorithm";
            public const string TdscdmaEvmPreFrequencyEstimationFlag = "Advanced Tdscdma Evm PreFrequency Estimation Flag";
            public const string TdscdmaCdpPreFrequencyEstimationFlag = "Advanced Tdscdma Cdp PreFrequency Estimation Flag";
            public const string TdscdmaEvmContinuousBurstMode = "Advanced Tdscdma Evm Continuous Burst Mode";
            /// <summary>
            /// The three LBER display keys cover GSM or EDGE pattern IDs, then TDSCDMA and WCDMA
            /// CRC and TFCI display.
            /// </summary>
            public const string LBerMatchedPatternIDState = "Advanced GSM or EDGE LBER Show Matched Pattern ID";
            public const string TdscdmaLBerShowTFCIAndCRCState = "Advanced Tdscdma LBER Show CRC Flag and TFCI Word";
            public const string WcdmaLBerShowTFCIAndCRCState = "Advanced Wcdma LBER Show CRC Flag and TFCI Word";
            /// <summary>
            /// The slow IQ storage uses a path key and an acquisition number key.
            /// </summary>
            public const string SeqAnalyzerOpMode = "List Seq Operating Mode";
            public const string SlowIQStoringPath = "List Seq Slow IQ Storing Path";
            public const string SlowIQAcqNumber = "List Seq Slow IQ Acq Number";
            /// <summary>
            /// Simulation is set by a state key plus a file type and a file path key.
            /// </summary>
            public const string SimulationState = "Simulation State";
            public const string SimulationFileType = "Simulation File Type";
            public const string SimulationFilePath = "Simulation File Path";
            /// <summary>
            /// The remaining names are separate on/off or diagnostic keys; DiagLogBebopParameters
            /// uses its field name as its text with no prefix.
            /// </summary>
            public const string InitPreparingState = "Init with Preparing Flag";
            public const string ReAdjustIFBWState = "Re-Adjust IFBW State";
            public const string OverlapAcqState = "Overlap Acquistion State";
            public const string OverlappedSpectrumState = "Overlapped Spectrum State";
            public const string DiagLogBebopParameters = "DiagLogBebopParameters";
        }
    }
}
