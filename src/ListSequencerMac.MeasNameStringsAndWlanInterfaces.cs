/*
 * Adds more members to ListSequencerMac: string constants for measurement settings grouped by
 * radio format, a callback type for settings-conflict messages, seven WLAN mode interface classes,
 * and four private offset enums. Each mode class passes its mode name to
 * Sequencer.ModeInterfaceBase. In AddMeasInterface it creates the same four measurement
 * interfaces, stores each one in a property and registers each with AddMeas in a fixed order. The
 * constant values often differ from their member names in wording, casing or prefix, so the value
 * has to be read here rather than rebuilt from the name. The enums hold integer offsets whose
 * steps are multiples of one another.
 */
using System.Xml.Schema;
using Agilent.SA.Types;
using Agilent.SA.BackusDsp;
using Agilent.SA.Utils;
using Agilent.SA.GpsaTypes;

namespace Agilent.SA.MAC
{
    public partial class ListSequencerMac : MacLseqMeasBase
    {
        /// <summary>
        /// Callback type that takes a message together with an acquisition number and a step
        /// number; only the signature is fixed here.
        /// </summary>
        public delegate void PostLseqSettingsConflictMessageDelegate(string errMsg, int acqNumber, int stepNumber);
        
        public partial class NameStrings
        {
            /// <summary>
            /// Every value here begins with "LTE TDD PVT". The member set mirrors TDPVT below,
            /// except that InfoBW exists only here, while Decimation, MomentumCriterion and
            /// CreateResampledVectorFlag exist only there.
            /// </summary>
            public static class LteTddPVT
            {
                /// <summary>
                /// Public const strings are copied into every assembly that uses them at compile
                /// time, so changing a value here also needs those assemblies rebuilt.
                /// </summary>
                public const string RadioDevice = "LTE TDD PVT Radio Device";
                public const string InfoBW = "LTE TDD PVT Info BW";
                public const string BebopDemod = "LTE TDD PVT BebopDemod";
                public const string MBDFlag = "LTE TDD PVT MBDFlag";
                public const string AverageType = "LTE TDD PVT AverageType";
                public const string LimitTestOnOff = "LTE TDD PVT LimitTestOnOff";
                public const string MaskSelection = "LTE TDD PVT MaskSelection";
                /// <summary>
                /// The lower and upper custom masks each have the same four members, Abs, Rel, Time
                /// and Points, marked by Low or Up in the name.
                /// </summary>
                public const string CustomLowMaskAbs = "LTE TDD PVT Custom Lower Absolute Mask";
                public const string CustomLowMaskRel = "LTE TDD PVT Custom Lower Ralative Mask";
                public const string CustomLowMaskTime = "LTE TDD PVT Custom Lower Mask Time";
                public const string CustomLowMaskPoints = "LTE TDD PVT Custom Lower Mask Points";
                public const string CustomUpMaskAbs = "LTE TDD PVT Custom Upper Absolute Mask";
                public const string CustomUpMaskRel = "LTE TDD PVT Custom Upper Relative Mask";
                public const string CustomUpMaskTime = "LTE TDD PVT Custom Upper Mask Time";
                public const string CustomUpMaskPoints = "LTE TDD PVT Custom Upper Mask Points";
            }

            /// <summary>
            /// ObwLimitOn's value is ObwLimit's value plus " on", so the two must be compared as
            /// whole strings.
            /// </summary>
            public static class OBW
            {
                public const string ObwLimit = "OBW limit";
                public const string ObwLimitOn = "OBW limit on";
            }

            /// <summary>
            /// Each value is "GSM PFER " followed by the member name itself.
            /// </summary>
            public static class PFER
            {
                public const string LimitTestState = "GSM PFER LimitTestState";
                public const string LimitRmsPhaseErrBts = "GSM PFER LimitRmsPhaseErrBts";
                public const string LimitRmsPhaseErrMs = "GSM PFER LimitRmsPhaseErrMs";
                public const string LimitPeakPhaseErrBts = "GSM PFER LimitPeakPhaseErrBts";
                public const string LimitPeakPhaseErrMs = "GSM PFER LimitPeakPhaseErrMs";
                /// <summary>
                /// Frequency error has three Bts limits (plain, M and P) against one Ms limit,
                /// while phase error splits into Bts and Ms for both rms and peak.
                /// </summary>
                public const string LimitFreqErrBts = "GSM PFER LimitFreqErrBts";
                public const string LimitFreqErrMBts = "GSM PFER LimitFreqErrMBts";
                public const string LimitFreqErrPBts = "GSM PFER LimitFreqErrPBts";
                public const string LimitFreqErrMs = "GSM PFER LimitFreqErrMs";
            }

            /// <summary>
            /// Every value here begins with "TDSCDMA PVT"; see LteTddPVT for how the two member
            /// sets differ.
            /// </summary>
            public static class TDPVT
            {
                public const string RadioDevice = "TDSCDMA PVT Radio Device";
                public const string BebopDemod = "TDSCDMA PVT BebopDemod";
                public const string Decimation = "TDSCDMA PVT Decimation";
                /// <summary>
                /// Unlike the rest of this group, this value does not repeat the member name after
                /// the prefix.
                /// </summary>
                public const string MomentumCriterion = "TDSCDMA PVT 8960 Criterion";
                public const string MBDFlag = "TDSCDMA PVT MBDFlag";
                public const string CreateResampledVectorFlag = "TDSCDMA PVT Create Resampled Vector Flag";
                public const string AverageType = "TDSCDMA PVT AverageType";
                public const string LimitTestOnOff = "TDSCDMA PVT LimitTestOnOff";
                public const string MaskSelection = "TDSCDMA PVT MaskSelection";
                /// <summary>
                /// Uses the same Low/Up by Abs, Rel, Time and Points layout as the LTE TDD mask
                /// keys; the different prefix keeps the two sets from sharing any value.
                /// </summary>
                public const string CustomLowMaskAbs = "TDSCDMA PVT Custom Lower Absolute Mask";
                public const string CustomLowMaskRel = "TDSCDMA PVT Custom Lower Ralative Mask";
                public const string CustomLowMaskTime = "TDSCDMA PVT Custom Lower Mask Time";
                public const string CustomLowMaskPoints = "TDSCDMA PVT Custom Lower Mask Points";
                public const string CustomUpMaskAbs = "TDSCDMA PVT Custom Upper Absolute Mask";
                public const string CustomUpMaskRel = "TDSCDMA PVT Custom Upper Relative Mask";
                public const string CustomUpMaskTime = "TDSCDMA PVT Custom Upper Mask Time";
                public const string CustomUpMaskPoints = "TDSCDMA PVT Custom Upper Mask Points";
            }

            /// <summary>
            /// Limit keys whose values start with "TDSCDMA MODACC". WCDMA_RHO has the same five
            /// members under a "WCDMA MODACC" prefix, plus two Cpich keys.
            /// </summary>
            public static class TDSCDMA_RHO
            {
                public const string RmsEvmLimit = "TDSCDMA MODACC RMS EVM Limit";
                public const string PeakEvmLimit = "TDSCDMA MODACC Peak EVM Limit";
                public const string RhoLimit = "TDSCDMA MODACC Rho (Composite) Limit";
                public const string PeakCdeLimit = "TDSCDMA MODACC Peak CDE Limit";
                public const string FreqErrorLimit = "TDSCDMA MODACC Freq Error Limit";
            }

            /// <summary>
            /// A single WCDMA key, kept apart from the limit keys in WCDMA_RHO.
            /// </summary>
            public static class WCDMA_COMMON
            {
                public const string RadioLink = "WCDMA RadioLink";
            }

            /// <summary>
            /// The first five members match TDSCDMA_RHO name for name, so code written for one
            /// group can switch to the other by changing only the class qualifier.
            /// </summary>
            public static class WCDMA_RHO
            {
                public const string RmsEvmLimit = "WCDMA MODACC RMS EVM Limit";
                public const string PeakEvmLimit = "WCDMA MODACC Peak EVM Limit";
                public const string RhoLimit = "WCDMA MODACC Rho (Composite) Limit";
                public const string PeakCdeLimit = "WCDMA MODACC Peak CDE Limit";
                public const string FreqErrorLimit = "WCDMA MODACC Freq Error Limit";
                /// <summary>
                /// The Cpich keys appear only in this group; TDSCDMA_RHO has no counterpart.
                /// </summary>
                public const string CpichTolerance = "WCDMA MODACC Cpich Tolerance";
                public const string CpichReference = "WCDMA MODACC Cpich Reference";
            }

            /// <summary>
            /// Three limit switches sit at this level, followed by nested EVM, EVMM and TXP classes
            /// reached as NameStrings.WLAN.EVM, NameStrings.WLAN.EVMM and NameStrings.WLAN.TXP.
            /// </summary>
            public static class WLAN
            {
                /// <summary>
                /// The three switch values share the "WLAN ... limit on" form and differ only in
                /// the middle word.
                /// </summary>
                public const string TxpLimitOn = "WLAN TXP limit on";
                public const string EvmLimitOn = "WLAN EVM limit on";
                public const string SEMLimitOn = "WLAN SEM limit on";
                /// <summary>
                /// Unlike its siblings, this value carries no "WLAN" prefix.
                /// </summary>
                public const string EnablePeakDensityPerMHz = "EnablePeakDensityPerMHz";
                /// <summary>
                /// Most values here carry no group prefix. Many match their member name except for
                /// the case of the first letter, for example OfdmTrkAmp maps to "ofdmTrkAmp".
                /// </summary>
                public static class EVM
                {
                    public const string RadioStandard = "WlanRadioStandard";
                    public const string EnableBebopMFG = "Enable WLAN EVM Bebop MFG Mediator";
                    public const string DoBurstSearching = "DoBurstSearching";
                    /// <summary>
                    /// The OFDM settings come first, with values starting in lowercase "ofdm"; the
                    /// DSSS block further down starts with uppercase "Dsss".
                    /// </summary>
                    public const string OfdmDataModAuto = "ofdmDataModAuto";
                    public const string OfdmDataModFmtIn = "ofdmDataModFmtIn";
                    public const string OfdmDataModSel = "fofdmDataModSel";
                    public const string OfdmEqTraining = "ofdmEqTraining";
                    public const string OfdmFromHtsig = "ofdmFromHTSIG";
                    public const string OfdmGuardIntervalLength = "ofdmGuardIntervalLength";
                    /// <summary>
                    /// The value's casing differs from the member's ("IQ" against "Iq"), and exact
                    /// string comparison treats the two spellings as different keys.
                    /// </summary>
                    public const string OfdmIqNormalize = "ofdmIQNormalize";
                    public const string OfdmIqCompensation = "ofdmIQCompensation";
                    public const string OfdmIqGainImbalanceCompensation = "ofdmIqGainImbalanceCompensation";
                    public const string OfdmIqQuadratureErrorCompensation = "ofdmIqQuadratureErrorCompensation";
                    public const string OfdmIqTimingSkewCompensation = "ofdmIqTimingSkewCompensation";
                    public const string OfdmMaximumResultLength = "ofdmMaximumResultLength";
                    /// <summary>
                    /// Some members shorten or lengthen their values: OfdmMeasInterval maps to
                    /// "ofdmMeasInt" and OfdmSmpFreq maps to "ofdmSamplingFrequency".
                    /// </summary>
                    public const string OfdmMeasInterval = "ofdmMeasInt";
                    public const string OfdmMeasOffset = "ofdmMeasOffset";
                    public const string OfdmMirrorFreq = "ofdmMirrorFreq";
                    public const string OfdmResultLengthAuto = "ofdmResultLengthAuto";
                    public const string OfdmResLenIn = "ofdmResultLengthIn";
                    public const string OfdmSearchLength = "ofdmSearchLength";
                    public const string OfdmSmpFreq = "ofdmSamplingFrequency";
                    public const string OfdmStd = "ofdmStd";
                    public const string OfdmSubcarrierIndex = "ofdmSubcarrierIndex";
                    public const string OfdmSubcarrierSel = "ofdmSubcarrierSelect";
                    public const string OfdmSubcarrierSpacing = "ofdmSubcarrierSpacing";
                    public const string OfdmSymTimeAdj = "ofdmSymbolTimeAdjust";
                    public const string OfdmSymTimeAdjSel = "ofdmSymbolTimeAdjustSel";
                    public const string OfdmSyncType = "ofdmSyncType";
                    public const string OfdmTrkAmp = "ofdmTrkAmp";
                    public const string OfdmTrkPhase = "ofdmTrkPhase";
                    public const string OfdmTrkTiming = "ofdmTrkTiming";
                    public const string OfdmUndoEq = "ofdmUndoEq";
                    public const string OfdmSmoothEqFiltState = "ofdmSmoothEqFiltState";
                    public const string OfdmSmoothEqFiltLen = "ofdmSmoothEqFiltLen";
                    public const string OfdmEqUseLLtf = "ofdmEqUseLLtf";
                    public const string OfdmSymClkErrComp = "ofdmSymClkErrComp";
                    /// <summary>
                    /// This value is the member name unchanged, with neither an ofdm nor a Dsss
                    /// prefix.
                    /// </summary>
                    public const string CarrIQEstimation = "CarrIQEstimation";
                    public const string OfdmFftLength = "ofdmFFTLength";
                    public const string OfdmGuardIntervalSel = "ofdmGuardIntervalSel";
                    public const string Ofdm11nStatePos = "fofdmStatePosV";
                    public const string Ofdm11acFreqSync = "ofdm11acFreqSync";
                    public const string Ofdm11acUserSel = "ofdm11acUserSel";
                    /// <summary>
                    /// The DSSS values start with "Dsss" and mostly equal their member names,
                    /// though DsssEqFilt maps to "DsssEqFilter" and DsssIqNormalize to
                    /// "DsssIQNormalize".
                    /// </summary>
                    public const string DsssChipRate = "DsssChipRate";
                    public const string DsssClockAdjust = "DsssClockAdjust";
                    public const string DsssDataModAuto = "DsssDataModAuto";
                    public const string DsssDataModFmtIn = "DsssDataModFmtIn";
                    public const string DsssDescramble = "DsssDescramble";
                    public const string DsssEqFilt = "DsssEqFilter";
                    public const string DsssEqFiltLen = "DsssEqFiltLen";
                    public const string DsssEqFiltAlpha = "DsssEqFiltAlpha";
                    public const string DsssIqNormalize = "DsssIQNormalize";
                    public const string DsssMeasFilter = "DsssMeasFilter";
                    public const string DsssMeasInterval = "DsssMeasInterval";
                    public const string DsssMeasOffset = "DsssMeasOffset";
                    public const string DsssMirrorFreq = "DsssMirrorFreq";
                    public const string DsssRefFilter = "DsssRefFilter";
                    /// <summary>
                    /// The result-length keys have an auto switch, an input and a maximum. The OFDM
                    /// block has the same trio as OfdmResultLengthAuto, OfdmResLenIn and
                    /// OfdmMaximumResultLength.
                    /// </summary>
                    public const string DsssResultLengthAuto = "DsssResultLengthAuto";
                    public const string DsssResLenIn = "DsssResLenIn";
                    public const string DsssResLenMax = "DsssResLenMax";
                    public const string DsssSearchLength = "DsssSearchLength";
                    public const string DsssSmpFreq = "DsssSmpFreq";
                    public const string DsssTrkPhase = "DsssTrkPhase";
                    public const string DsssTrkPhaseLen = "DsssTrkPhaseLen";
                    /// <summary>
                    /// The 11ax keys start with a license flag, followed by 11ax OFDM settings;
                    /// each of their values equals its member name exactly.
                    /// </summary>
                    public const string Is11AxMFPLicensed = "Is11AxMFPLicensed";
                    public const string Ofdm11axHELTFMode = "Ofdm11axHELTFMode";
                    public const string Ofdm11axRuAllocation = "Ofdm11axRuAllocation";
                    public const string Ofdm11axIsR80M = "Ofdm11axIsR80M";
                    public const string Ofdm11axSigBNums = "Ofdm11axSigBNums";
                    public const string Ofdm11axDataSubcarSpacing = "Ofdm11axDataSubcarSpacing";
                    /// <summary>
                    /// The members ending in V sit together as a per-RU series covering size,
                    /// activity, user, channel, Nsts, modulation format and MCS.
                    /// </summary>
                    public const string Ofdm11axRuSizeV = "Ofdm11axRuSizeV";
                    public const string Ofdm11axRuActV = "Ofdm11axRuActV";
                    public const string Ofdm11axRuUserV = "Ofdm11axRuUserV";
                    public const string Ofdm11axRuInChanV = "Ofdm11axRuInChanV";
                    public const string Ofdm11axRuUserNstsV = "Ofdm11axRuUserNstsV";
                    public const string Ofdm11axRuUserModFmtV = "Ofdm11axRuUserModFmtV";
                    public const string Ofdm11axRuUserMcsV = "Ofdm11axRuUserMcsV";
                    /// <summary>
                    /// One general OFDM RMS EVM limit comes first, then one key for each figure
                    /// named in the member, from 6M through 54M; each value equals its member name.
                    /// </summary>
                    public const string LimitOFDMRmsEvm = "LimitOFDMRmsEvm";
                    public const string Limit6MRmsEvm = "Limit6MRmsEvm";
                    public const string Limit9MRmsEvm = "Limit9MRmsEvm";
                    public const string Limit12MRmsEvm = "Limit12MRmsEvm";
                    public const string Limit18MRmsEvm = "Limit18MRmsEvm";
                    public const string Limit24MRmsEvm = "Limit24MRmsEvm";
                    public const string Limit36MRmsEvm = "Limit36MRmsEvm";
                    public const string Limit48MRmsEvm = "Limit48MRmsEvm";
                    public const string Limit54MRmsEvm = "Limit54MRmsEvm";
                    public const string LimitFreqError = "LimitFreqError";
                    public const string LimitSymbolClockError = "LimitSymbolClockError";
                    public const string LimitChipClockError = "LimitChipClockError";
                    public const string LimitIQOffset = "LimitIQOffset";
                    /// <summary>
                    /// A modulation-and-RxBy series follows, from BpskR1B2 to 256QamR5B6, again
                    /// with values equal to the member names.
                    /// </summary>
                    public const string LimitBpskR1B2RmsEvm = "LimitBpskR1B2RmsEvm";
                    public const string LimitQpskR1B2RmsEvm = "LimitQpskR1B2RmsEvm";
                    public const string LimitQpskR3B4RmsEvm = "LimitQpskR3B4RmsEvm";
                    public const string Limit16QamR1B2RmsEvm = "Limit16QamR1B2RmsEvm";
                    public const string Limit16QamR3B4RmsEvm = "Limit16QamR3B4RmsEvm";
                    public const string Limit64QamR2B3RmsEvm = "Limit64QamR2B3RmsEvm";
                    public const string Limit64QamR3B4RmsEvm = "Limit64QamR3B4RmsEvm";
                    public const string Limit64QamR5B6RmsEvm = "Limit64QamR5B6RmsEvm";
                    public const string Limit256QamR3B4RmsEvm = "Limit256QamR3B4RmsEvm";
                    public const string Limit256QamR5B6RmsEvm = "Limit256QamR5B6RmsEvm";
                    /// <summary>
                    /// General limits for RMS EVM, chips EVM and RF carrier suppression follow the
                    /// per-modulation ones.
                    /// </summary>
                    public const string LimitRmsEvm = "LimitRmsEvm";
                    public const string LimitChipsEvm = "Limit1000ChipsEvm";
                    public const string LimitRfCarrSuppress = "LimitRfCarrSuppress";
                    /// <summary>
                    /// Test and fail-status keys come in six pairs, one pair each for RmsEvm,
                    /// FreqError, ClockError, IQOffset, ChipsEvm and RfCarrSupp.
                    /// </summary>
                    public const string RmsEvmLimitTest = "RmsEvmLimitTest";
                    public const string RmsEvmFailStatus = "RmsEvmTest";
                    public const string FreqErrorTest = "FreqErrorTest";
                    public const string FreqErrorFailStatus = "FreqErrorFailStatus";
                    public const string ClockErrorTest = "ClockErrorTest";
                    public const string ClockErrorFailStatus = "ClockErrorFailStatus";
                    public const string IQOffsetTest = "IQOffsetTest";
                    public const string IQOffsetFailStatus = "IQOffsetFailStatus";
                    public const string ChipsEvmTest = "ChipsEvmTest";
                    public const string ChipsEvmFailStatus = "ChipsEvmFailStatus";
                    public const string RfCarrSuppTest = "RfCarrSuppTest";
                    public const string RfCarrSuppFailStatus = "RfCarrSuppFailStatus";
                    /// <summary>
                    /// The 11ax trigger-based keys are an MCS setting, three RMS EVM limit arrays
                    /// and a maximum-power key for Mcs7.
                    /// </summary>
                    public const string AxTriggerBasedMCS = "AxTriggerBasedMCS";
                    public const string LimitAxCommonRmsEvmArray = "LimitAxCommonRmsEvmArray";
                    public const string LimitAxTriggerBasedRmsEvmArray = "LimitAxTriggerBasedRmsEvmArray";
                    public const string LimitAxTriggerBasedMcs7RmsEvmArray = "LimitAxTriggerBasedMcs7RmsEvmArray";
                    public const string MaxPowerOfMcs7 = "MaxPowerOfMcs7";
                    /// <summary>
                    /// Two limit pairs, A and B, each with an upper and a lower key; the values
                    /// equal the member names.
                    /// </summary>
                    public const string UpperLimitA = "UpperLimitA";
                    public const string LowerLimitA = "LowerLimitA";
                    public const string UpperLimitB = "UpperLimitB";
                    public const string LowerLimitB = "LowerLimitB";

                }
                /// <summary>
                /// Holds only the MimoMatrixType key.
                /// </summary>
                public static class EVMM
                {
                    public const string MimoMatrixType = "MimoMatrixType";
                }
                /// <summary>
                /// One power limit and one PSD limit, both with values in the "TXP ... limit" form.
                /// </summary>
                public static class TXP
                {
                    public const string TxpPwrLimit = "TXP Power limit";
                    public const string TxpPSDLimit = "TXP PSD limit";
                }
            }
        }
        /// <summary>
        /// WLAN11A/G Mode Interface 
        /// </summary>
        public class WLAN11AGInterface : Sequencer.ModeInterfaceBase
        {
            /// <summary>
            /// Each property stays null until AddMeasInterface runs, and can be set only from
            /// inside this class.
            /// </summary>
            public Sequencer.SpectrumInterface Spectrum { get; private set; }
            public Sequencer.TxPowerInterface TxPower { get; private set; }
            public Sequencer.WLANEVMInterface WLANEVM { get; private set; }
            public Sequencer.WLANSemInterface SEM { get; private set; }

            /// <summary>
            /// Passes the mode name "WLAN11AG" and false to the base. The seven WLAN classes here
            /// differ only in their class name and this mode name.
            /// </summary>
            public WLAN11AGInterface() : base("WLAN11AG", false) { }

            /// <summary>
            /// All four objects are created before any is registered, so every property is set
            /// before the first AddMeas call.
            /// </summary>
            protected override void AddMeasInterface()
            {
                Spectrum = new Sequencer.SpectrumInterface();
                TxPower = new Sequencer.TxPowerInterface();
                WLANEVM = new Sequencer.WLANEVMInterface();
                SEM = new Sequencer.WLANSemInterface();
                // The registration order is Spectrum, TxPower, WLANEVM, SEM, and it is the same in
                // every WLAN class in this file.
                AddMeas(Spectrum);
                AddMeas(TxPower);
                AddMeas(WLANEVM);
                AddMeas(SEM);
            }
        }

        /// <summary>
        /// WLAN11B/G Mode Interface 
        /// </summary>
        public class WLAN11BGInterface : Sequencer.ModeInterfaceBase
        {
            /// <summary>
            /// Same four properties as WLAN11AGInterface. Because each class repeats the set, a new
            /// measurement has to be added to each class separately.
            /// </summary>
            public Sequencer.SpectrumInterface Spectrum { get; private set; }
            public Sequencer.TxPowerInterface TxPower { get; private set; }
            public Sequencer.WLANEVMInterface WLANEVM { get; private set; }
            public Sequencer.WLANSemInterface SEM { get; private set; }

            /// <summary>
            /// Only the mode name "WLAN11BG" sets this class apart from the other WLAN interfaces.
            /// </summary>
            public WLAN11BGInterface() : base("WLAN11BG", false) { }

            /// <summary>
            /// Identical to the other WLAN classes: create the four interfaces, then register them
            /// in the same order.
            /// </summary>
            protected override void AddMeasInterface()
            {
                Spectrum = new Sequencer.SpectrumInterface();
                TxPower = new Sequencer.TxPowerInterface();
                WLANEVM = new Sequencer.WLANEVMInterface();
                SEM = new Sequencer.WLANSemInterface();
                AddMeas(Spectrum);
                AddMeas(TxPower);
                AddMeas(WLANEVM);
                AddMeas(SEM);
            }
        }

        /// <summary>
        /// WLAN DSSS OFDM Mode Interface 
        /// </summary>
        public class WLANDSSSOFDMInterface : Sequencer.ModeInterfaceBase
        {
            /// <summary>
            /// Same property set as the other WLAN mode classes.
            /// </summary>
            public Sequencer.SpectrumInterface Spectrum { get; private set; }
            public Sequencer.TxPowerInterface TxPower { get; private set; }
            public Sequencer.WLANEVMInterface WLANEVM { get; private set; }
            public Sequencer.WLANSemInterface SEM { get; private set; }

            /// <summary>
            /// Mode name "WLANDSSSOFDM"; the second base argument is false, as in every WLAN class
            /// here.
            /// </summary>
            public WLANDSSSOFDMInterface() : base("WLANDSSSOFDM", false) { }

            /// <summary>
            /// Same create-then-register sequence as WLAN11AGInterface.
            /// </summary>
            protected override void AddMeasInterface()
            {
                Spectrum = new Sequencer.SpectrumInterface();
                TxPower = new Sequencer.TxPowerInterface();
                WLANEVM = new Sequencer.WLANEVMInterface();
                SEM = new Sequencer.WLANSemInterface();
                AddMeas(Spectrum);
                AddMeas(TxPower);
                AddMeas(WLANEVM);
                AddMeas(SEM);
            }
        }

        /// <summary>
        /// WLAN 11N 20M Mode Interface 
        /// </summary>
        public class WLAN11N20MInterface : Sequencer.ModeInterfaceBase
        {
            /// <summary>
            /// Same property set as the other WLAN mode classes.
            /// </summary>
            public Sequencer.SpectrumInterface Spectrum { get; private set; }
            public Sequencer.TxPowerInterface TxPower { get; private set; }
            public Sequencer.WLANEVMInterface WLANEVM { get; private set; }
            public Sequencer.WLANSemInterface SEM { get; private set; }

            /// <summary>
            /// Mode name "WLAN11N20M"; the base call is otherwise the same as in the sibling
            /// classes.
            /// </summary>
            public WLAN11N20MInterface() : base("WLAN11N20M", false) { }

            /// <summary>
            /// Same create-then-register sequence as WLAN11AGInterface.
            /// </summary>
            protected override void AddMeasInterface()
            {
                Spectrum = new Sequencer.SpectrumInterface();
                TxPower = new Sequencer.TxPowerInterface();
                WLANEVM = new Sequencer.WLANEVMInterface();
                SEM = new Sequencer.WLANSemInterface();
                AddMeas(Spectrum);
                AddMeas(TxPower);
                AddMeas(WLANEVM);
                AddMeas(SEM);
            }
        }

        /// <summary>
        /// WLAN 11N 40M Mode Interface 
        /// </summary>
        public class WLAN11N40MInterface : Sequencer.ModeInterfaceBase
        {
            /// <summary>
            /// Same property set as the other WLAN mode classes.
            /// </summary>
            public Sequencer.SpectrumInterface Spectrum { get; private set; }
            public Sequencer.TxPowerInterface TxPower { get; private set; }
            public Sequencer.WLANEVMInterface WLANEVM { get; private set; }
            public Sequencer.WLANSemInterface SEM { get; private set; }

            /// <summary>
            /// Mode name "WLAN11N40M".
            /// </summary>
            public WLAN11N40MInterface() : base("WLAN11N40M", false) { }

            /// <summary>
            /// Same create-then-register sequence as WLAN11AGInterface.
            /// </summary>
            protected override void AddMeasInterface()
            {
                Spectrum = new Sequencer.SpectrumInterface();
                TxPower = new Sequencer.TxPowerInterface();
                WLANEVM = new Sequencer.WLANEVMInterface();
                SEM = new Sequencer.WLANSemInterface();
                AddMeas(Spectrum);
                AddMeas(TxPower);
                AddMeas(WLANEVM);
                AddMeas(SEM);
            }
        }

        /// <summary>
        /// WLAN 11AC 20M Mode Interface 
        /// </summary>
        public class WLAN11AC20MInterface : Sequencer.ModeInterfaceBase
        {
            /// <summary>
            /// Same property set as the other WLAN mode classes.
            /// </summary>
            public Sequencer.SpectrumInterface Spectrum { get; private set; }
            public Sequencer.TxPowerInterface TxPower { get; private set; }
            public Sequencer.WLANEVMInterface WLANEVM { get; private set; }
            public Sequencer.WLANSemInterface SEM { get; private set; }

            /// <summary>
            /// Mode name "WLAN11AC20M".
            /// </summary>
            public WLAN11AC20MInterface() : base("WLAN11AC20M", false) { }

            /// <summary>
            /// Same create-then-register sequence as WLAN11AGInterface.
            /// </summary>
            protected override void AddMeasInterface()
            {
                Spectrum = new Sequencer.SpectrumInterface();
                TxPower = new Sequencer.TxPowerInterface();
                WLANEVM = new Sequencer.WLANEVMInterface();
                SEM = new Sequencer.WLANSemInterface();
                AddMeas(Spectrum);
                AddMeas(TxPower);
                AddMeas(WLANEVM);
                AddMeas(SEM);
            }
        }

        /// <summary>
        /// WLAN 11AC 40M Mode Interface 
        /// </summary>
        public class WLAN11AC40MInterface : Sequencer.ModeInterfaceBase
        {
            /// <summary>
            /// Same property set as the other WLAN mode classes.
            /// </summary>
            public Sequencer.SpectrumInterface Spectrum { get; private set; }
            public Sequencer.TxPowerInterface TxPower { get; private set; }
            public Sequencer.WLANEVMInterface WLANEVM { get; private set; }
            public Sequencer.WLANSemInterface SEM { get; private set; }

            /// <summary>
            /// Mode name "WLAN11AC40M".
            /// </summary>
            public WLAN11AC40MInterface() : base("WLAN11AC40M", false) { }

            /// <summary>
            /// Same create-then-register sequence as WLAN11AGInterface.
            /// </summary>
            protected override void AddMeasInterface()
            {
                Spectrum = new Sequencer.SpectrumInterface();
                TxPower = new Sequencer.TxPowerInterface();
                WLANEVM = new Sequencer.WLANEVMInterface();
                SEM = new Sequencer.WLANSemInterface();
                AddMeas(Spectrum);
                AddMeas(TxPower);
                AddMeas(WLANEVM);
                AddMeas(SEM);
            }
        }

        /// <summary>
        /// Holds the frequency offsets 0 to 5, which gives six distinct values across seven
        /// members. The explicit int is the default underlying type.
        /// </summary>
        private enum m_DANLTableFreqOffset : int
        {
            Frequency10MHzOffset = 0,
            /// <summary>
            /// Shares 0 with Frequency10MHzOffset, so the two compare equal, and Enum.ToString on 0
            /// may return either name.
            /// </summary>
            Frequency75MHzOffset = 0,
            Frequency1795MHzOffset = 1,
            Frequency3600MHzOffset = 2,
            Frequency3601MHzOffset = 3,
            Frequency4800MHzOffset = 4,
            Frequency6000MHzOffset = 5,
        };

        /// <summary>
        /// The gain offsets step by 6, the number of distinct frequency values, so a gain offset
        /// plus a frequency offset covers 0 to 17 once each: ZeroOffset 6 + Frequency3601MHzOffset
        /// 3 = 9.
        /// </summary>
        private enum m_DANLTableInstGainOffset : int
        {
            LowOffset = 0,
            ZeroOffset = 6,
            HighOffset = 12,
        };

        /// <summary>
        /// The step of 18 equals three gain offsets times six frequency values, giving one block of
        /// 18 for each preamp state.
        /// </summary>
        private enum m_DANLTableMPAdapterPreampOffset : int
        {
            MPAdapterPreampOn = 0,
            MPAdapterPreampOff = 18,
        };

        /// <summary>
        /// The port offsets also step by 18: 0, 18 and 36.
        /// </summary>
        private enum m_DANLTableRFPortOffset : int
        {
            RFInputPortOffset = 0,
            RFIO1PortOffset = 18,
            RFIO2PortOffset = 36,
        };
    }
}
