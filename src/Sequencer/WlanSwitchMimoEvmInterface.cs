/*
 * Exposes a keyed set of WLAN modulation-analysis settings and pass/fail limits, held in the base
 * class's store, through typed properties. DoConstructVariables registers every key with its
 * default value. Each getter then reads the entry under the same key and casts it to the
 * property's type, and each setter writes the new value back under that key. The key strings are
 * repeated by hand in each property and in the defaults list, so the two must stay in step. The
 * settings fall into OFDM demodulation, DSSS demodulation and limit groups.
 */
namespace Agilent.SA.MAC.Sequencer
{
    public class WlanSwitchMimoEvmInterface : MeasInterfaceBase
    {
        /// <summary>
        /// Only forwards the Meas11AcEvmOnly bitmap value to the base constructor. The entries and
        /// their defaults are registered in DoConstructVariables, not here.
        /// </summary>
        public WlanSwitchMimoEvmInterface() : base(Agilent.SA.Types.ListSequencerMeasBitMap.Meas11AcEvmOnly)
        {
        }

        /// <summary>
        /// Read back as the WLANRadioStandard enum. Its default, Meas11Ah, is the last entry added
        /// in DoConstructVariables and is separate from the bitmap value passed to the base
        /// constructor.
        /// </summary>
        public Agilent.SA.Types.WLANRadioStandard RadioStandard
        {
            // The getter casts the stored value straight to the enum, so any value written under
            // "WlanRadioStandard" needs to be of this type for later reads to succeed.
            get { return (Agilent.SA.Types.WLANRadioStandard)this["WlanRadioStandard"].Value; }
            set { this["WlanRadioStandard"].Value = value; }
        }

        /// <summary>
        /// When true (the default), the manual format in OFDMDataModFmtIn sits beside it with a
        /// default of BPSK.
        /// </summary>
        public bool OFDMDataModAuto
        {
            get { return (bool)this["ofdmDataModAuto"].Value; }
            set { this["ofdmDataModAuto"].Value = value; }
        }

        /// <summary>
        /// Typed as int, although its default entry is the DataModFmt.BPSK enum member, so callers
        /// set it with that enum's numeric value.
        /// </summary>
        public int OFDMDataModFmtIn
        {
            get { return (int)this["ofdmDataModFmtIn"].Value; }
            set { this["ofdmDataModFmtIn"].Value = value; }
        }

        /// <summary>
        /// The key "fofdmDataModSel" does not follow the property name. A rename must change this
        /// string and the matching Add call together. Its default is BurstInfoSel.Auto.
        /// </summary>
        public int OFDMDataModFmtSel
        {
            get { return (int)this["fofdmDataModSel"].Value; }
            set { this["fofdmDataModSel"].Value = value; }
        }

        /// <summary>
        /// Defaults to true and is the first entry registered in DoConstructVariables.
        /// </summary>
        public bool DoBurstSearching
        {
            get { return (bool)this["DoBurstSearching"].Value; }
            set { this["DoBurstSearching"].Value = value; }
        }

        public int OFDMEqTraining
        {
            get { return (int)this["ofdmEqTraining"].Value; }
            set { this["ofdmEqTraining"].Value = value; }
        }

        public float OFDMGuardIntervalLength
        {
            get { return (float)this["ofdmGuardIntervalLength"].Value; }
            set { this["ofdmGuardIntervalLength"].Value = value; }
        }

        /// <summary>
        /// OFDMMeasOffset (0) plus OFDMMeasInterval (60) gives 60, the same value as this default
        /// and as the default OFDMResLenIn.
        /// </summary>
        public int OFDMMaximumResultLength
        {
            get { return (int)this["ofdmMaximumResultLength"].Value; }
            set { this["ofdmMaximumResultLength"].Value = value; }
        }

        public int OFDMMeasInterval
        {
            get { return (int)this["ofdmMeasInt"].Value; }
            set { this["ofdmMeasInt"].Value = value; }
        }

        public int OFDMMeasOffset
        {
            get { return (int)this["ofdmMeasOffset"].Value; }
            set { this["ofdmMeasOffset"].Value = value; }
        }

        public bool OFDMMirrorFreq
        {
            get { return (bool)this["ofdmMirrorFreq"].Value; }
            set { this["ofdmMirrorFreq"].Value = value; }
        }

        public bool OFDMResultLengthAuto
        {
            get { return (bool)this["ofdmResultLengthAuto"].Value; }
            set { this["ofdmResultLengthAuto"].Value = value; }
        }

        /// <summary>
        /// Backed by the key "ofdmResultLengthIn", not a key spelled like the property name. The
        /// default is 60, alongside OFDMResultLengthAuto, which defaults to true.
        /// </summary>
        public int OFDMResLenIn
        {
            get { return (int)this["ofdmResultLengthIn"].Value; }
            set { this["ofdmResultLengthIn"].Value = value; }
        }

        /// <summary>
        /// Typed as int, while its default entry is the OfdmStd.STD_11A enum member.
        /// </summary>
        public int OFDMStd
        {
            get { return (int)this["ofdmStd"].Value; }
            set { this["ofdmStd"].Value = value; }
        }

        public int OFDMSubcarrierIndex
        {
            get { return (int)this["ofdmSubcarrierIndex"].Value; }
            set { this["ofdmSubcarrierIndex"].Value = value; }
        }

        /// <summary>
        /// Backed by "ofdmSubcarrierSelect". The default is SubCarSelType.ALL, while
        /// OFDMSubcarrierIndex keeps its own default of 1.
        /// </summary>
        public int OFDMSubcarrierSel
        {
            get { return (int)this["ofdmSubcarrierSelect"].Value; }
            set { this["ofdmSubcarrierSelect"].Value = value; }
        }

        /// <summary>
        /// The default of 312500 multiplied by the default OFDMFFTLength of 64 gives 20 000 000.
        /// Changing one default alone changes that product.
        /// </summary>
        public float OFDMSubcarrierSpacing
        {
            get { return (float)this["ofdmSubcarrierSpacing"].Value; }
            set { this["ofdmSubcarrierSpacing"].Value = value; }
        }

        /// <summary>
        /// Backed by "ofdmSymbolTimeAdjust" with a default of -3.125. The companion selector
        /// OFDMSymTimeAdjSel, under "ofdmSymbolTimeAdjustSel", defaults to 1.
        /// </summary>
        public float OFDMSymTimeAdj
        {
            get { return (float)this["ofdmSymbolTimeAdjust"].Value; }
            set { this["ofdmSymbolTimeAdjust"].Value = value; }
        }

        public int OFDMSymTimeAdjSel
        {
            get { return (int)this["ofdmSymbolTimeAdjustSel"].Value; }
            set { this["ofdmSymbolTimeAdjustSel"].Value = value; }
        }

        public int OFDMSyncType
        {
            get { return (int)this["ofdmSyncType"].Value; }
            set { this["ofdmSyncType"].Value = value; }
        }

        /// <summary>
        /// Of the three tracking switches, only phase tracking defaults to true; amplitude and
        /// timing tracking default to false.
        /// </summary>
        public bool OFDMTrkAmp
        {
            get { return (bool)this["ofdmTrkAmp"].Value; }
            set { this["ofdmTrkAmp"].Value = value; }
        }

        public bool OFDMTrkPhase
        {
            get { return (bool)this["ofdmTrkPhase"].Value; }
            set { this["ofdmTrkPhase"].Value = value; }
        }

        public bool OFDMTrkTiming
        {
            get { return (bool)this["ofdmTrkTiming"].Value; }
            set { this["ofdmTrkTiming"].Value = value; }
        }

        /// <summary>
        /// Backed by "ofdm11acTrkMIMOType", whose wording differs from the property name. The
        /// default is PilotTrackMode.PostEQ, and callers set it as an int.
        /// </summary>
        public int OFDM11AcTrkMode
        {
            get { return (int)this["ofdm11acTrkMIMOType"].Value; }
            set { this["ofdm11acTrkMIMOType"].Value = value; }
        }

        public bool OFDMUndoEq
        {
            get { return (bool)this["ofdmUndoEq"].Value; }
            set { this["ofdmUndoEq"].Value = value; }
        }

        public int OFDMFFTLength
        {
            get { return (int)this["ofdmFFTLength"].Value; }
            set { this["ofdmFFTLength"].Value = value; }
        }

        /// <summary>
        /// Defaults to true, while OFDMIQCompensation defaults to false. Note that the Add calls
        /// register compensation before normalization.
        /// </summary>
        public bool OFDMIQNormalize
        {
            get { return (bool)this["ofdmIQNormalize"].Value; }
            set { this["ofdmIQNormalize"].Value = value; }
        }

        public bool OFDMIQCompensation
        {
            get { return (bool)this["ofdmIQCompensation"].Value; }
            set { this["ofdmIQCompensation"].Value = value; }
        }

        public bool OFDMFromHTSIG
        {
            get { return (bool)this["ofdmFromHTSIG"].Value; }
            set { this["ofdmFromHTSIG"].Value = value; }
        }

        /// <summary>
        /// Typed as int, with a default of BurstInfoSel.Man, unlike OFDMDataModFmtSel, whose
        /// default is BurstInfoSel.Auto.
        /// </summary>
        public int OFDMGuardIntervalSel
        {
            get { return (int)this["ofdmGuardIntervalSel"].Value; }
            set { this["ofdmGuardIntervalSel"].Value = value; }
        }

        public int MimoMatrixType
        {
            get { return (int)this["MimoMatrixType"].Value; }
            set { this["MimoMatrixType"].Value = value; }
        }

        /// <summary>
        /// Both 11ac entries default to plain integers, 1 for frequency sync and 2 for user
        /// selection, not enum members.
        /// </summary>
        public int OFDM11acFreqSync
        {
            get { return (int)this["ofdm11acFreqSync"].Value; }
            set { this["ofdm11acFreqSync"].Value = value; }
        }

        public int OFDM11acUserSel
        {
            get { return (int)this["ofdm11acUserSel"].Value; }
            set { this["ofdm11acUserSel"].Value = value; }
        }

        /// <summary>
        /// Defaults to 1.1E+07. DSSSSmpFreq defaults to 4.4E+07, exactly four times this value.
        /// </summary>
        public float DSSSChipRate
        {
            get { return (float)this["DsssChipRate"].Value; }
            set { this["DsssChipRate"].Value = value; }
        }

        public float DSSSClockAdjust
        {
            get { return (float)this["DsssClockAdjust"].Value; }
            set { this["DsssClockAdjust"].Value = value; }
        }

        public bool DSSSDataModAuto
        {
            get { return (bool)this["DsssDataModAuto"].Value; }
            set { this["DsssDataModAuto"].Value = value; }
        }

        public ModAccuracyBebopHandler.DSSSDataModFormat DSSSDataModFmtIn
        {
            get { return (ModAccuracyBebopHandler.DSSSDataModFormat)this["DsssDataModFmtIn"].Value; }
            set { this["DsssDataModFmtIn"].Value = value; }
        }

        public WlanModAccuracyBebopHandler.DescrType DSSSDescramble
        {
            get { return (WlanModAccuracyBebopHandler.DescrType)this["DsssDescramble"].Value; }
            set { this["DsssDescramble"].Value = value; }
        }

        /// <summary>
        /// Backed by "DsssEqFilter" and off by default. Its length (21) and alpha (0.22) defaults
        /// are stored as separate entries.
        /// </summary>
        public bool DSSSEqFilt
        {
            get { return (bool)this["DsssEqFilter"].Value; }
            set { this["DsssEqFilter"].Value = value; }
        }

        public int DSSSEqFiltLen
        {
            get { return (int)this["DsssEqFiltLen"].Value; }
            set { this["DsssEqFiltLen"].Value = value; }
        }

        public float DSSSEqFiltAlpha
        {
            get { return (float)this["DsssEqFiltAlpha"].Value; }
            set { this["DsssEqFiltAlpha"].Value = value; }
        }

        public WlanModAccuracyBebopHandler.MeasFilterType DSSSMeasFilter
        {
            get { return (WlanModAccuracyBebopHandler.MeasFilterType)this["DsssMeasFilter"].Value; }
            set { this["DsssMeasFilter"].Value = (int)value; }
        }

        /// <summary>
        /// DSSSMeasOffset (22) plus this default of 2794 gives 2816, equal to the defaults of
        /// DSSSResLenIn and DSSSResLenMax.
        /// </summary>
        public int DSSSMeasInterval
        {
            get { return (int)this["DsssMeasInterval"].Value; }
            set { this["DsssMeasInterval"].Value = value; }
        }

        public int DSSSMeasOffset
        {
            get { return (int)this["DsssMeasOffset"].Value; }
            set { this["DsssMeasOffset"].Value = value; }
        }

        public bool DSSSMirrorFreq
        {
            get { return (bool)this["DsssMirrorFreq"].Value; }
            set { this["DsssMirrorFreq"].Value = value; }
        }

        public WlanModAccuracyBebopHandler.RefFilterType DSSSRefFilter
        {
            get { return (WlanModAccuracyBebopHandler.RefFilterType)this["DsssRefFilter"].Value; }
            set { this["DsssRefFilter"].Value = (int)value; }
        }

        public int DSSSResLenIn
        {
            get { return (int)this["DsssResLenIn"].Value; }
            set { this["DsssResLenIn"].Value = value; }
        }

        public bool DSSSResultLengthAuto
        {
            get { return (bool)this["DsssResultLengthAuto"].Value; }
            set { this["DsssResultLengthAuto"].Value = value; }
        }

        /// <summary>
        /// The default of 2816 equals the manual DSSSResLenIn default, so the manual length starts
        /// at this value.
        /// </summary>
        public int DSSSResLenMax
        {
            get { return (int)this["DsssResLenMax"].Value; }
            set { this["DsssResLenMax"].Value = value; }
        }

        /// <summary>
        /// The default of 4.4E+07 divided by the DSSSChipRate default of 1.1E+07 gives 4.
        /// </summary>
        public float DSSSSmpFreq
        {
            get { return (float)this["DsssSmpFreq"].Value; }
            set { this["DsssSmpFreq"].Value = value; }
        }

        public bool DSSSTrkPhase
        {
            get { return (bool)this["DsssTrkPhase"].Value; }
            set { this["DsssTrkPhase"].Value = value; }
        }

        /// <summary>
        /// The length defaults to 221, while DSSSTrkPhase itself defaults to false.
        /// </summary>
        public int DSSSTrkPhaseLen
        {
            get { return (int)this["DsssTrkPhaseLen"].Value; }
            set { this["DsssTrkPhaseLen"].Value = value; }
        }

        public bool DSSSIQNormalize
        {
            get { return (bool)this["DsssIQNormalize"].Value; }
            set { this["DsssIQNormalize"].Value = value; }
        }

        /// <summary>
        /// Defaults to 16.0, a positive number, whereas the per-rate RMS EVM limits below default
        /// to negative values.
        /// </summary>
        public float LimitOFDMRmsEvm
        {
            get { return (float)this["LimitOFDMRmsEvm"].Value; }
            set { this["LimitOFDMRmsEvm"].Value = value; }
        }

        /// <summary>
        /// The per-rate defaults fall as the rate rises: 6M -5, 9M -8, 12M -10, 18M -13, 24M -16,
        /// 36M -19, 48M -22, 54M -25.
        /// </summary>
        public float Limit6MRmsEvm
        {
            get { return (float)this["Limit6MRmsEvm"].Value; }
            set { this["Limit6MRmsEvm"].Value = value; }
        }

        public float Limit9MRmsEvm
        {
            get { return (float)this["Limit9MRmsEvm"].Value; }
            set { this["Limit9MRmsEvm"].Value = value; }
        }

        public float Limit12MRmsEvm
        {
            get { return (float)this["Limit12MRmsEvm"].Value; }
            set { this["Limit12MRmsEvm"].Value = value; }
        }

        public float Limit18MRmsEvm
        {
            get { return (float)this["Limit18MRmsEvm"].Value; }
            set { this["Limit18MRmsEvm"].Value = value; }
        }

        public float Limit24MRmsEvm
        {
            get { return (float)this["Limit24MRmsEvm"].Value; }
            set { this["Limit24MRmsEvm"].Value = value; }
        }

        public float Limit36MRmsEvm
        {
            get { return (float)this["Limit36MRmsEvm"].Value; }
            set { this["Limit36MRmsEvm"].Value = value; }
        }

        public float Limit48MRmsEvm
        {
            get { return (float)this["Limit48MRmsEvm"].Value; }
            set { this["Limit48MRmsEvm"].Value = value; }
        }

        public float Limit54MRmsEvm
        {
            get { return (float)this["Limit54MRmsEvm"].Value; }
            set { this["Limit54MRmsEvm"].Value = value; }
        }

        public float LimitFreqError
        {
            get { return (float)this["LimitFreqError"].Value; }
            set { this["LimitFreqError"].Value = value; }
        }

        public float LimitIQOffset
        {
            get { return (float)this["LimitIQOffset"].Value; }
            set { this["LimitIQOffset"].Value = value; }
        }

        /// <summary>
        /// These modulation-and-rate limits reuse the sequence -5, -10, -13, -16, -19, -22, -25
        /// from BPSK 1/2 to 64QAM 3/4. Then 64QAM 5/6 and both 256QAM entries share -28.
        /// </summary>
        public float LimitBpskR1B2RmsEvm
        {
            get { return (float)this["LimitBpskR1B2RmsEvm"].Value; }
            set { this["LimitBpskR1B2RmsEvm"].Value = value; }
        }

        public float LimitQpskR1B2RmsEvm
        {
            get { return (float)this["LimitQpskR1B2RmsEvm"].Value; }
            set { this["LimitQpskR1B2RmsEvm"].Value = value; }
        }

        public float LimitQpskR3B4RmsEvm
        {
            get { return (float)this["LimitQpskR3B4RmsEvm"].Value; }
            set { this["LimitQpskR3B4RmsEvm"].Value = value; }
        }

        public float Limit16QamR1B2RmsEvm
        {
            get { return (float)this["Limit16QamR1B2RmsEvm"].Value; }
            set { this["Limit16QamR1B2RmsEvm"].Value = value; }
        }

        public float Limit16QamR3B4RmsEvm
        {
            get { return (float)this["Limit16QamR3B4RmsEvm"].Value; }
            set { this["Limit16QamR3B4RmsEvm"].Value = value; }
        }

        public float Limit64QamR2B3RmsEvm
        {
            get { return (float)this["Limit64QamR2B3RmsEvm"].Value; }
            set { this["Limit64QamR2B3RmsEvm"].Value = value; }
        }

        public float Limit64QamR3B4RmsEvm
        {
            get { return (float)this["Limit64QamR3B4RmsEvm"].Value; }
            set { this["Limit64QamR3B4RmsEvm"].Value = value; }
        }

        public float Limit64QamR5B6RmsEvm
        {
            get { return (float)this["Limit64QamR5B6RmsEvm"].Value; }
            set { this["Limit64QamR5B6RmsEvm"].Value = value; }
        }

        public float Limit256QamR3B4RmsEvm
        {
            get { return (float)this["Limit256QamR3B4RmsEvm"].Value; }
            set { this["Limit256QamR3B4RmsEvm"].Value = value; }
        }

        public float Limit256QamR5B6RmsEvm
        {
            get { return (float)this["Limit256QamR5B6RmsEvm"].Value; }
            set { this["Limit256QamR5B6RmsEvm"].Value = value; }
        }

        /// <summary>
        /// The A pair defaults to +2 and -2 and is symmetric. The B pair defaults to +2 and -4, so
        /// its lower bound is further from zero.
        /// </summary>
        public float UpperLimitA
        {
            get { return (float)this["UpperLimitA"].Value; }
            set { this["UpperLimitA"].Value = value; }
        }

        public float UpperLimitB
        {
            get { return (float)this["UpperLimitB"].Value; }
            set { this["UpperLimitB"].Value = value; }
        }

        public float LowerLimitA
        {
            get { return (float)this["LowerLimitA"].Value; }
            set { this["LowerLimitA"].Value = value; }
        }

        public float LowerLimitB
        {
            get { return (float)this["LowerLimitB"].Value; }
            set { this["LowerLimitB"].Value = value; }
        }

        public float LimitRmsEvm
        {
            get { return (float)this["LimitRmsEvm"].Value; }
            set { this["LimitRmsEvm"].Value = value; }
        }

        /// <summary>
        /// Backed by the key "Limit1000ChipsEvm", not a key spelled like the property name. The
        /// default is 35.0.
        /// </summary>
        public float LimitChipsEvm
        {
            get { return (float)this["Limit1000ChipsEvm"].Value; }
            set { this["Limit1000ChipsEvm"].Value = value; }
        }

        public float LimitRfCarrSuppress
        {
            get { return (float)this["LimitRfCarrSuppress"].Value; }
            set { this["LimitRfCarrSuppress"].Value = value; }
        }

        /// <summary>
        /// The key "WLAN EVM limit on" contains spaces, unlike every other key, so it must be typed
        /// exactly as written here and in its Add call. The default is true.
        /// </summary>
        public bool WLANEvmLimitOn
        {
            get { return (bool)this["WLAN EVM limit on"].Value; }
            set { this["WLAN EVM limit on"].Value = value; }
        }

        /// <summary>
        /// The symbol clock error limit defaults to 20.0, the same as LimitFreqError. The chip
        /// clock error limit below defaults to 25.0.
        /// </summary>
        public float LimitSymbolClockError
        {
            get { return (float)this["LimitSymbolClockError"].Value; }
            set { this["LimitSymbolClockError"].Value = value; }
        }

        public float LimitChipClockError
        {
            get { return (float)this["LimitChipClockError"].Value; }
            set { this["LimitChipClockError"].Value = value; }
        }

        /// <summary>
        /// Registers every key that a property above reads, each exactly once, with its starting
        /// value. A new property needs a matching Add call here whose default has the type its
        /// getter casts to.
        /// </summary>
        protected override void DoConstructVariables()
        {
            Add("DoBurstSearching", true);
            Add("ofdmDataModAuto", true);
            // Several int-typed properties get enum members as defaults: DataModFmt, BurstInfoSel,
            // EqTraininType, OfdmStd, SubCarSelType, SyncType and PilotTrackMode.
            Add("ofdmDataModFmtIn", WlanModAccuracyBebopHandler.DataModFmt.BPSK);
            Add("fofdmDataModSel", WlanModAccuracyBebopHandler.BurstInfoSel.Auto);
            Add("ofdmEqTraining", WlanModAccuracyBebopHandler.EqTraininType.CHAN_EST);
            // The f suffix keeps each default a float, matching the float casts in the
            // corresponding getters.
            Add("ofdmGuardIntervalLength", 0.25f);
            Add("ofdmMaximumResultLength", 60);
            Add("ofdmMeasInt", 60);
            Add("ofdmMeasOffset", 0);
            Add("ofdmMirrorFreq", false);
            Add("ofdmResultLengthAuto", true);
            // The result and interval defaults agree: offset 0 plus interval 60 equals this 60 and
            // the maximum of 60.
            Add("ofdmResultLengthIn", 60);
            Add("ofdmStd", WlanModAccuracyBebopHandler.OfdmStd.STD_11A);
            Add("ofdmSubcarrierIndex", 1);
            Add("ofdmSubcarrierSelect", WlanModAccuracyBebopHandler.SubCarSelType.ALL);
            // 312500 × 64 (the ofdmFFTLength default) = 20 000 000.
            Add("ofdmSubcarrierSpacing", 312500.0f);
            Add("ofdmSymbolTimeAdjust", -3.125f);
            Add("ofdmSymbolTimeAdjustSel", 1);
            Add("ofdmSyncType", WlanModAccuracyBebopHandler.SyncType.SHORT);
            Add("ofdmTrkAmp", false);
            Add("ofdmTrkPhase", true);
            Add("ofdmTrkTiming", false);
            Add("ofdm11acTrkMIMOType", WlanModAccuracyBebopHandler.PilotTrackMode.PostEQ);
            Add("ofdmUndoEq", false);
            Add("ofdmFFTLength", 64);
            Add("ofdmIQCompensation", false);
            Add("ofdmIQNormalize", true);
            Add("ofdmFromHTSIG", false);
            Add("ofdmGuardIntervalSel", WlanModAccuracyBebopHandler.BurstInfoSel.Man);
            Add("MimoMatrixType", 0);
            Add("ofdm11acFreqSync", 1);
            Add("ofdm11acUserSel", 2);
            // The chip rate of 1.1E+07 and the sample frequency of 4.4E+07 further down keep a
            // ratio of 4.
            Add("DsssChipRate", 1.1E+07f);
            Add("DsssClockAdjust", 0f);
            Add("DsssDataModAuto", true);
            Add("DsssDataModFmtIn", WlanModAccuracyBebopHandler.DsssDataModFormat.BAKER1);
            Add("DsssDescramble", WlanModAccuracyBebopHandler.DescrType.ON);
            Add("DsssEqFilter", false);
            Add("DsssEqFiltLen", 21);
            Add("DsssEqFiltAlpha", 0.22f);
            Add("DsssMeasFilter", WlanModAccuracyBebopHandler.MeasFilterType.NONE);
            // The interval of 2794 plus the offset of 22 equals 2816, the value given to both
            // DsssResLenIn and DsssResLenMax below.
            Add("DsssMeasInterval", 2794);
            Add("DsssMeasOffset", 22);
            Add("DsssMirrorFreq", false);
            Add("DsssRefFilter", WlanModAccuracyBebopHandler.RefFilterType.GAUSSIAN);
            Add("DsssResultLengthAuto", true);
            Add("DsssResLenIn", 2816);
            Add("DsssResLenMax", 2816);
            Add("DsssSmpFreq", 4.4E+07f);
            Add("DsssTrkPhase", false);
            Add("DsssTrkPhaseLen", 221);
            Add("DsssIQNormalize", true);
            // The limit section starts with the EVM limit switch on. The per-rate and
            // per-modulation RMS EVM limits that follow are negative, while the overall,
            // frequency, clock and chip limits are positive.
            Add("WLAN EVM limit on", true);
            Add("LimitOFDMRmsEvm", 16.0f);
            Add("Limit6MRmsEvm", -5.0f);
            Add("Limit9MRmsEvm", -8.0f);
            Add("Limit12MRmsEvm", -10.0f);
            Add("Limit18MRmsEvm", -13.0f);
            Add("Limit24MRmsEvm", -16.0f);
            Add("Limit36MRmsEvm", -19.0f);
            Add("Limit48MRmsEvm", -22.0f);
            Add("Limit54MRmsEvm", -25.0f);
            Add("LimitFreqError", 20.0f);
            Add("LimitSymbolClockError", 20.0f);
            Add("LimitChipClockError", 25.0f);
            Add("LimitIQOffset", -15.0f);
            Add("LimitBpskR1B2RmsEvm", -5.0f);
            Add("LimitQpskR1B2RmsEvm", -10.0f);
            Add("LimitQpskR3B4RmsEvm", -13.0f);
            Add("Limit16QamR1B2RmsEvm", -16.0f);
            Add("Limit16QamR3B4RmsEvm", -19.0f);
            Add("Limit64QamR2B3RmsEvm", -22.0f);
            Add("Limit64QamR3B4RmsEvm", -25.0f);
            Add("Limit64QamR5B6RmsEvm", -28.0f);
            Add("Limit256QamR3B4RmsEvm", -28.0f);
            Add("Limit256QamR5B6RmsEvm", -28.0f);
            Add("UpperLimitA", 2.0f);
            Add("LowerLimitA", -2.0f);
            Add("UpperLimitB", 2.0f);
            Add("LowerLimitB", -4.0f);
            // LimitRmsEvm shares the 16.0 default of LimitOFDMRmsEvm, and the 1000-chip EVM limit
            // defaults higher at 35.0.
            Add("LimitRmsEvm", 16.0f);
            Add("Limit1000ChipsEvm", 35.0f);
            Add("LimitRfCarrSuppress", 15.0f);
            // This last entry is what RadioStandard returns until a caller assigns another
            // WLANRadioStandard value.
            Add("WlanRadioStandard", Agilent.SA.Types.WLANRadioStandard.Meas11Ah);
        }
    }    
}
