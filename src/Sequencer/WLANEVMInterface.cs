/*
 * Exposes the settings and pass/fail limits of a WLAN EVM measurement as typed properties over
 * named value objects held by MeasInterfaceBase. DoConstructVariables registers each entry with a
 * key string, a type argument and a default value. Every property except the three 11ax limit
 * arrays reads or writes its entry through the base indexer, casting Value to the property's type,
 * so a property only reaches its entry when its key string matches the registered one exactly. The
 * three limit arrays live in TypedValueObj fields. Those fields are registered as objects and read
 * through TypedValue, without the indexer or a cast. The constructor that is chosen decides which
 * ListSequencerMeasBitMap value the base receives.
 */
using System;
using Agilent.SA.Types;

namespace Agilent.SA.MAC.Sequencer
{
	/// <summary>
	/// Properties fall into OFDM, IQ compensation, DSSS, 11ax resource-unit, OFDM limit, DSSS limit
	/// and 11ax limit groups, and DoConstructVariables registers them in roughly the same grouping.
	/// </summary>
	public class WLANEVMInterface : MeasInterfaceBase
	{
		/// <summary>
		/// Held as fields so that the LimitAx array properties can use TypedValue directly; each
		/// field is constructed with its key name and a null array as its value.
		/// </summary>
		TypedValueObj<double[]> m_LimitAxCommonRmsEvmArray = new TypedValueObj<double[]>("LimitAxCommonRmsEvmArray", null);
		TypedValueObj<double[]> m_LimitAxTriggerBasedRmsEvmArray = new TypedValueObj<double[]>("LimitAxTriggerBasedRmsEvmArray", null);
		TypedValueObj<double[]> m_LimitAxTriggerBasedMcs7RmsEvmArray = new TypedValueObj<double[]>("LimitAxTriggerBasedMcs7RmsEvmArray", null);
		/// <summary>
		/// The parameterless constructor passes OFDM11axEvm to the base.
		/// </summary>
		public WLANEVMInterface() : base(ListSequencerMeasBitMap.OFDM11axEvm)
		{
		}

		/// <summary>
		/// Choosing this overload passes WLANEvm to the base instead, with either true or false;
		/// the argument is what tells it apart from the parameterless constructor.
		/// </summary>
		public WLANEVMInterface(bool dummy) : base(ListSequencerMeasBitMap.WLANEvm)
		{
		}

		public WLANRadioStandard RadioStandard
		{
			// The getter casts to WLANRadioStandard, which is the type DoConstructVariables
			// registers under this key with WLANRadioStandard_80211a as its default.
			get { return (WLANRadioStandard)base["WlanRadioStandard"].Value; }
			set { base["WlanRadioStandard"].Value = value; }
		}

		public Boolean EnableBebopMFG
		{
			// The key contains spaces and must match the string in DoConstructVariables character
			// for character; it is registered with a default of true.
			get { return (bool)base["Enable WLAN EVM Bebop MFG Mediator"].Value; }
			set { base["Enable WLAN EVM Bebop MFG Mediator"].Value = value; }
		}

		public Boolean OFDMDataModAuto
		{
			get { return (bool)base["ofdmDataModAuto"].Value; }
			set { base["ofdmDataModAuto"].Value = value; }
		}
		public Int32 OFDMDataModFmtIn
		{
			// Registered as WlanModAccuracyBebopHandler.DataModFmt with BPSK as its default, but
			// exposed here as Int32, so callers work with the numeric value.
			get { return (Int32)base["ofdmDataModFmtIn"].Value; }
			set { base["ofdmDataModFmtIn"].Value = value; }
		}
		public Int32 OFDMDataModFmtSel
		{
			// The key is spelled fofdmDataModSel both here and in DoConstructVariables; renaming
			// it in one place alone would separate the property from its entry.
			get { return (Int32)base["fofdmDataModSel"].Value; }
			set { base["fofdmDataModSel"].Value = value; }
		}

		public bool DoBurstSearching
		{
			get { return (bool)base["DoBurstSearching"].Value; }
			set { base["DoBurstSearching"].Value = value; }
		}
		public Int32 OFDMEqTraining
		{
			// Registered with the enum EqTraininType (default CHAN_EST) and exposed as Int32.
			get { return (Int32)base["ofdmEqTraining"].Value; }
			set { base["ofdmEqTraining"].Value = value; }
		}
		public float OFDMGuardIntervalLength
		{
			get { return (float)base["ofdmGuardIntervalLength"].Value; }
			set { base["ofdmGuardIntervalLength"].Value = value; }
		}
		public Int32 OFDMMaximumResultLength
		{
			// Defaults to 60, the same as ofdmMeasInt and ofdmResultLengthIn; see the worked sum
			// at registration.
			get { return (Int32)base["ofdmMaximumResultLength"].Value; }
			set { base["ofdmMaximumResultLength"].Value = value; }
		}
		public Int32 OFDMMeasInterval
		{
			get { return (Int32)base["ofdmMeasInt"].Value; }
			set { base["ofdmMeasInt"].Value = value; }
		}
		public Int32 OFDMMeasOffset
		{
			get { return (Int32)base["ofdmMeasOffset"].Value; }
			set { base["ofdmMeasOffset"].Value = value; }
		}
		public Boolean OFDMMirrorFreq
		{
			get { return (Boolean)base["ofdmMirrorFreq"].Value; }
			set { base["ofdmMirrorFreq"].Value = value; }
		}
		public Boolean OFDMResultLengthAuto
		{
			get { return (Boolean)base["ofdmResultLengthAuto"].Value; }
			set { base["ofdmResultLengthAuto"].Value = value; }
		}
		public Int32 OFDMResLenIn
		{
			get { return (Int32)base["ofdmResultLengthIn"].Value; }
			set { base["ofdmResultLengthIn"].Value = value; }
		}
		public Int32 OFDMStd
		{
			// Registered as WlanModAccuracyBebopHandler.OfdmStd with STD_11A as its default, and
			// read here as Int32.
			get { return (Int32)base["ofdmStd"].Value; }
			set { base["ofdmStd"].Value = value; }
		}
		public Int32 OFDMSubcarrierIndex
		{
			get { return (Int32)base["ofdmSubcarrierIndex"].Value; }
			set { base["ofdmSubcarrierIndex"].Value = value; }
		}
		public Int32 OFDMSubcarrierSel
		{
			get { return (Int32)base["ofdmSubcarrierSelect"].Value; }
			set { base["ofdmSubcarrierSelect"].Value = value; }
		}
		public float OFDMSubcarrierSpacing
		{
			// Defaults to 312500, which is four times the 11ax spacing held under
			// Ofdm11axDataSubcarSpacing.
			get { return (float)base["ofdmSubcarrierSpacing"].Value; }
			set { base["ofdmSubcarrierSpacing"].Value = value; }
		}
		public float OFDMSymTimeAdj
		{
			// Defaults to -3.125, while its selector ofdmSymbolTimeAdjustSel defaults to 1.
			get { return (float)base["ofdmSymbolTimeAdjust"].Value; }
			set { base["ofdmSymbolTimeAdjust"].Value = value; }
		}
		public Int32 OFDMSymTimeAdjSel
		{
			get { return (Int32)base["ofdmSymbolTimeAdjustSel"].Value; }
			set { base["ofdmSymbolTimeAdjustSel"].Value = value; }
		}
		public Int32 OFDMSyncType
		{
			get { return (Int32)base["ofdmSyncType"].Value; }
			set { base["ofdmSyncType"].Value = value; }
		}
		public Boolean OFDMTrkAmp
		{
			get { return (Boolean)base["ofdmTrkAmp"].Value; }
			set { base["ofdmTrkAmp"].Value = value; }
		}
		public Boolean OFDMTrkPhase
		{
			get { return (Boolean)base["ofdmTrkPhase"].Value; }
			set { base["ofdmTrkPhase"].Value = value; }
		}
		public Boolean OFDMTrkTiming
		{
			get { return (Boolean)base["ofdmTrkTiming"].Value; }
			set { base["ofdmTrkTiming"].Value = value; }
		}
		public Boolean OFDMUndoEq
		{
			get { return (Boolean)base["ofdmUndoEq"].Value; }
			set { base["ofdmUndoEq"].Value = value; }
		}
		public Int32 OFDMFFTLength
		{
			// Defaults to 64.
			get { return (Int32)base["ofdmFFTLength"].Value; }
			set { base["ofdmFFTLength"].Value = value; }
		}
		public Boolean OFDMIQNormalize
		{
			get{ return (Boolean)base["ofdmIQNormalize"].Value; }
			set{ base["ofdmIQNormalize"].Value = value; }
		}
		//---- IQ Compensation -------------
		public bool OFDMIQCompensation
		{
			// This switch defaults to false, while the gain imbalance, quadrature error and timing
			// skew switches below all default to true.
			get { return (bool)base["ofdmIQCompensation"].Value; }
			set { base["ofdmIQCompensation"].Value = value; }
		}
		public bool OFDMIQGainImbalanceCompensation
		{
			get { return (bool)base["ofdmIqGainImbalanceCompensation"].Value; }
			set { base["ofdmIqGainImbalanceCompensation"].Value = value; }
		}
		public bool OFDMIQQuadratureErrorCompensation
		{
			get { return (bool)base["ofdmIqQuadratureErrorCompensation"].Value; }
			set { base["ofdmIqQuadratureErrorCompensation"].Value = value; }
		}
		public bool OFDMIQTimingSkewCompensation
		{
			get { return (bool)base["ofdmIqTimingSkewCompensation"].Value; }
			set { base["ofdmIqTimingSkewCompensation"].Value = value; }
		}
		public Boolean OFDMFromHTSIG
		{
			get{ return (Boolean)base["ofdmFromHTSIG"].Value; }
			set{ base["ofdmFromHTSIG"].Value = value; }
		}
		public Int32  OFDMGuardIntervalSel
		{
			// Registered with the same BurstInfoSel enum as fofdmDataModSel, but it defaults to
			// Man here instead of Auto.
			get{ return (Int32)base["ofdmGuardIntervalSel"].Value; }
			set{ base["ofdmGuardIntervalSel"].Value = value; }
		}
		public Int32  OFDM11acFreqSync
		{
			get{ return (Int32)base["ofdm11acFreqSync"].Value; }
			set{ base["ofdm11acFreqSync"].Value = value; }
		}
		public Int32  OFDM11acUserSel
		{
			get{ return (Int32)base["ofdm11acUserSel"].Value; }
			set{ base["ofdm11acUserSel"].Value = value; }
		}
		public Boolean OFDMSmoothEqFilt
		{
			// The key is ofdmSmoothEqFiltState, not the property name; the filter length it pairs
			// with, ofdmSmoothEqFiltLen, defaults to 5.
			get{ return (Boolean)base["ofdmSmoothEqFiltState"].Value; }
			set{ base["ofdmSmoothEqFiltState"].Value =  value; }
		}
		public Int32 OFDMSmoothEqFiltLen
		{
			get{ return (Int32)base["ofdmSmoothEqFiltLen"].Value; }
			set{ base["ofdmSmoothEqFiltLen"].Value = value; }
		}
		public Boolean OFDMEqUseLLtf
		{
			get{ return (Boolean)base["ofdmEqUseLLtf"].Value; }
			set{ base["ofdmEqUseLLtf"].Value = value; }
		}
		public Boolean OFDMSymClkErrComp
		{
			get{ return (Boolean)base["ofdmSymClkErrComp"].Value; }
			set{ base["ofdmSymClkErrComp"].Value = value; }
		}
		public Boolean CarrIQEst
		{
			// The key is CarrIQEstimation; it defaults to false.
			get{ return (Boolean)base["CarrIQEstimation"].Value; }
			set{ base["CarrIQEstimation"].Value = value; }
		}

		public float DSSSChipRate
		{
			// Defaults to 11e6; DsssSmpFreq defaults to exactly four times this value.
			get { return (float)base["DsssChipRate"].Value; }
			set { base["DsssChipRate"].Value = value; }
		}
		public float DSSSClockAdjust
		{
			get { return (float)base["DsssClockAdjust"].Value; }
			set { base["DsssClockAdjust"].Value = value; }
		}
		public Boolean DSSSDataModAuto
		{
			get { return (bool)base["DsssDataModAuto"].Value; }
			set { base["DsssDataModAuto"].Value = value; }
		}
		public ModAccuracyBebopHandler.DSSSDataModFormat DSSSDataModFmtIn
		{
			get { return (ModAccuracyBebopHandler.DSSSDataModFormat)base["DsssDataModFmtIn"].Value; }
			set { base["DsssDataModFmtIn"].Value = value; }
		}
		public WlanModAccuracyBebopHandler.DescrType DSSSDescramble
		{
			// Registered with DescrType.ON as its default.
			get { return (WlanModAccuracyBebopHandler.DescrType)base["DsssDescramble"].Value; }
			set { base["DsssDescramble"].Value = value; }
		}
		public Boolean DSSSEqFilt
		{
			get { return (bool)base["DsssEqFilter"].Value; }
			set { base["DsssEqFilter"].Value = value; }
		}
		public Int32 DSSSEqFiltLen
		{
			get { return (Int32)base["DsssEqFiltLen"].Value; }
			set { base["DsssEqFiltLen"].Value = value; }
		}
		public float DSSSEqFiltAlpha
		{
			// Defaults to 0.22, alongside DsssEqFiltLen at 21 and the filter itself switched off.
			get { return (float)base["DsssEqFiltAlpha"].Value; }
			set { base["DsssEqFiltAlpha"].Value = value; }
		}
		public WlanModAccuracyBebopHandler.MeasFilterType DSSSMeasFilter
		{
			get { return (WlanModAccuracyBebopHandler.MeasFilterType)base["DsssMeasFilter"].Value; }
			// The setter stores the enum's Int32 value rather than the enum, and the getter casts
			// the stored object back to MeasFilterType.
			set { base["DsssMeasFilter"].Value = (Int32)value; }
		}
		public Int32 DSSSMeasInterval
		{
			get { return (Int32)base["DsssMeasInterval"].Value; }
			set { base["DsssMeasInterval"].Value = value; }
		}
		public Int32 DSSSMeasOffset
		{
			get { return (Int32)base["DsssMeasOffset"].Value; }
			set { base["DsssMeasOffset"].Value = value; }
		}
		public Boolean DSSSMirrorFreq
		{
			get { return (bool)base["DsssMirrorFreq"].Value; }
			set { base["DsssMirrorFreq"].Value = value; }
		}
		public WlanModAccuracyBebopHandler.RefFilterType DSSSRefFilter
		{
			get { return (WlanModAccuracyBebopHandler.RefFilterType)base["DsssRefFilter"].Value; }
			// Like DSSSMeasFilter, this setter stores the Int32 value, and the getter casts back
			// to RefFilterType; the default is GAUSSIAN.
			set { base["DsssRefFilter"].Value = (Int32)value; }
		}
		public Int32 DSSSResLenIn
		{
			get { return (Int32)base["DsssResLenIn"].Value; }
			set { base["DsssResLenIn"].Value = value; }
		}
		public Boolean DSSSResultLengthAuto
		{
			get { return (bool)base["DsssResultLengthAuto"].Value; }
			set { base["DsssResultLengthAuto"].Value = value; }
		}
		public Int32 DSSSResLenMax
		{
			// Registered at 2816, the same value as DsssResLenIn.
			get { return (Int32)base["DsssResLenMax"].Value; }
			set { base["DsssResLenMax"].Value = value; }
		}
		public float DSSSSmpFreq
		{
			get { return (float)base["DsssSmpFreq"].Value; }
			set { base["DsssSmpFreq"].Value = value; }
		}
		public Boolean DSSSTrkPhase
		{
			get { return (bool)base["DsssTrkPhase"].Value; }
			set { base["DsssTrkPhase"].Value = value; }
		}
		public Int32 DSSSTrkPhaseLen
		{
			// Defaults to 221 while DsssTrkPhase itself defaults to false.
			get { return (Int32)base["DsssTrkPhaseLen"].Value; }
			set { base["DsssTrkPhaseLen"].Value = value; }
		}
		public Boolean DSSSIQNormalize
		{
			get { return (bool)base["DsssIQNormalize"].Value; }
			set { base["DsssIQNormalize"].Value = value; }
		}

		public Boolean AxRuAllocation
		{
			get { return (bool)base["Ofdm11axRuAllocation"].Value; }
			set { base["Ofdm11axRuAllocation"].Value = value; }
		}

		public Int32 AxHELTFMode
		{
			// Registered with the HELTFSize enum (default Size_4X) and exposed as Int32.
			get { return (Int32)base["Ofdm11axHELTFMode"].Value; }
			set { base["Ofdm11axHELTFMode"].Value = value; }
		}
		public Boolean AxIsR80M
		{
			get { return (bool)base["Ofdm11axIsR80M"].Value; }
			set { base["Ofdm11axIsR80M"].Value = value; }
		}

		public int AxSigBNums
		{
			get { return (Int32)base["Ofdm11axSigBNums"].Value; }
			set { base["Ofdm11axSigBNums"].Value = value; }
		}
		public float HESubcarrierSpacing
		{
			// The key is Ofdm11axDataSubcarSpacing; its default of 78125 is one quarter of the
			// 312500 default of ofdmSubcarrierSpacing.
			get { return (float)base["Ofdm11axDataSubcarSpacing"].Value; }
			set { base["Ofdm11axDataSubcarSpacing"].Value = value; }
		}
		public float[] AxRuSizeV
		{
			// The resource-unit vectors are read and assigned as whole arrays; each is registered
			// with a one-element default.
			get { return (float[])base["Ofdm11axRuSizeV"].Value; }
			set { base["Ofdm11axRuSizeV"].Value = value; }
		}
		public Boolean[] AxRuActV
		{
			get { return (bool[])base["Ofdm11axRuActV"].Value; }
			set { base["Ofdm11axRuActV"].Value = value; }
		}
		public float[] AxRuUserV
		{
			get { return (float[])base["Ofdm11axRuUserV"].Value; }
			set { base["Ofdm11axRuUserV"].Value = value; }
		}
		public float[] AxRuInChanV
		{
			get { return (float[])base["Ofdm11axRuInChanV"].Value; }
			set { base["Ofdm11axRuInChanV"].Value = value; }
		}
		public float[] AxRuUserNstsV
		{
			get { return (float[])base["Ofdm11axRuUserNstsV"].Value; }
			set { base["Ofdm11axRuUserNstsV"].Value = value; }
		}
		public float[] AxRuUserModFmtV
		{
			get { return (float[])base["Ofdm11axRuUserModFmtV"].Value; }
			set { base["Ofdm11axRuUserModFmtV"].Value = value; }
		}
		public float[] AxRuUserMcsV
		{
			get { return (float[])base["Ofdm11axRuUserMcsV"].Value; }
			set { base["Ofdm11axRuUserMcsV"].Value = value; }
		}

		//Limit OFDM
		public bool Is11AxMFPLicensed
		{
			// Registered under the OFDM limits group with a default of false.
			get { return (bool)base["Is11AxMFPLicensed"].Value; }
			set { base["Is11AxMFPLicensed"].Value = value; }
		}
		public float LimitOFDMRmsEvm
		{
			get { return (float)base["LimitOFDMRmsEvm"].Value; }
			set { base["LimitOFDMRmsEvm"].Value = value; }
		}
		public float Limit6MRmsEvm
		{
			// The per-rate limits from Limit6M to Limit54M default to -5, -8, -10, -13, -16, -19,
			// -22 and -25. LimitOFDMRmsEvm is the only OFDM EVM limit with a positive default,
			// which is 16.
			get { return (float)base["Limit6MRmsEvm"].Value; }
			set { base["Limit6MRmsEvm"].Value = value; }
		}
		public float Limit9MRmsEvm
		{
			get { return (float)base["Limit9MRmsEvm"].Value; }
			set { base["Limit9MRmsEvm"].Value = value; }
		}

		public float Limit12MRmsEvm
		{
			get { return (float)base["Limit12MRmsEvm"].Value; }
			set { base["Limit12MRmsEvm"].Value = value; }
		}

		public float Limit18MRmsEvm
		{
			get { return (float)base["Limit18MRmsEvm"].Value; }
			set { base["Limit18MRmsEvm"].Value = value; }
		}

		public float Limit24MRmsEvm
		{
			get { return (float)base["Limit24MRmsEvm"].Value; }
			set { base["Limit24MRmsEvm"].Value = value; }
		}

		public float Limit36MRmsEvm
		{
			get { return (float)base["Limit36MRmsEvm"].Value; }
			set { base["Limit36MRmsEvm"].Value = value; }
		}

		public float Limit48MRmsEvm
		{
			get { return (float)base["Limit48MRmsEvm"].Value; }
			set { base["Limit48MRmsEvm"].Value = value; }
		}

		public float Limit54MRmsEvm
		{
			get { return (float)base["Limit54MRmsEvm"].Value; }
			set { base["Limit54MRmsEvm"].Value = value; }
		}

		public float LimitFreqError
		{
			get { return (float)base["LimitFreqError"].Value; }
			set { base["LimitFreqError"].Value = value; }
		}

		public float LimitIQOffset
		{
			get { return (float)base["LimitIQOffset"].Value; }
			set { base["LimitIQOffset"].Value = value; }
		}

		public float LimitBpskR1B2RmsEvm
		{
			// The modulation-and-rate limits default to values from -5 down to -28. Limit64QamR5B6
			// and both 256QAM entries share -28.
			get { return (float)base["LimitBpskR1B2RmsEvm"].Value; }
			set { base["LimitBpskR1B2RmsEvm"].Value = value; }
		}

		public float LimitQpskR1B2RmsEvm
		{
			get { return (float)base["LimitQpskR1B2RmsEvm"].Value; }
			set { base["LimitQpskR1B2RmsEvm"].Value = value; }
		}

		public float LimitQpskR3B4RmsEvm
		{
			get { return (float)base["LimitQpskR3B4RmsEvm"].Value; }
			set { base["LimitQpskR3B4RmsEvm"].Value = value; }
		}

		public float Limit16QamR1B2RmsEvm
		{
			get { return (float)base["Limit16QamR1B2RmsEvm"].Value; }
			set { base["Limit16QamR1B2RmsEvm"].Value = value; }
		}

		public float Limit16QamR3B4RmsEvm
		{
			get { return (float)base["Limit16QamR3B4RmsEvm"].Value; }
			set { base["Limit16QamR3B4RmsEvm"].Value = value; }
		}
		public float Limit64QamR2B3RmsEvm
		{
			get { return (float)base["Limit64QamR2B3RmsEvm"].Value; }
			set { base["Limit64QamR2B3RmsEvm"].Value = value; }
		}

		public float Limit64QamR3B4RmsEvm
		{
			get { return (float)base["Limit64QamR3B4RmsEvm"].Value; }
			set { base["Limit64QamR3B4RmsEvm"].Value = value; }
		}

		public float Limit64QamR5B6RmsEvm
		{
			get { return (float)base["Limit64QamR5B6RmsEvm"].Value; }
			set { base["Limit64QamR5B6RmsEvm"].Value = value; }
		}
		public float Limit256QamR3B4RmsEvm
		{
			get { return (float)base["Limit256QamR3B4RmsEvm"].Value; }
			set { base["Limit256QamR3B4RmsEvm"].Value = value; }
		}

		public float Limit256QamR5B6RmsEvm
		{
			get { return (float)base["Limit256QamR5B6RmsEvm"].Value; }
			set { base["Limit256QamR5B6RmsEvm"].Value = value; }
		}

		//Limit DSSS
		public float UpperLimitA
		{
			// Each DSSS limit pair has its own upper and lower default: pair A is +2 and -2, and
			// pair B is +2 and -4.
			get { return (float)base["UpperLimitA"].Value; }
			set { base["UpperLimitA"].Value = value; }
		}
		public float UpperLimitB
		{
			get { return (float)base["UpperLimitB"].Value; }
			set { base["UpperLimitB"].Value = value; }
		}
		public float LowerLimitA
		{
			get { return (float)base["LowerLimitA"].Value; }
			set { base["LowerLimitA"].Value = value; }
		}
		public float LowerLimitB
		{
			get { return (float)base["LowerLimitB"].Value; }
			set { base["LowerLimitB"].Value = value; }
		}

		public float LimitRmsEvm
		{
			get { return (float)base["LimitRmsEvm"].Value; }
			set { base["LimitRmsEvm"].Value = value; }
		}
		public float LimitChipsEvm
		{
			// The key is Limit1000ChipsEvm, which differs from the property name; it defaults to
			// 35.
			get { return (float)base["Limit1000ChipsEvm"].Value; }
			set { base["Limit1000ChipsEvm"].Value = value; }
		}

		public float LimitRfCarrSuppress
		{
			get { return (float)base["LimitRfCarrSuppress"].Value; }
			set { base["LimitRfCarrSuppress"].Value = value; }
		}

		public bool WLANEvmLimitOn
		{
			// The key contains spaces; it is registered in the OFDM limits group with a default of
			// true.
			get { return (bool)base["WLAN EVM limit on"].Value; }
			set { base["WLAN EVM limit on"].Value = value; }
		}

		public float LimitSymbolClockError
		{
			get { return (float)base["LimitSymbolClockError"].Value; }
			set { base["LimitSymbolClockError"].Value = value; }
		}

		public float LimitChipClockError
		{
			get { return (float)base["LimitChipClockError"].Value; }
			set { base["LimitChipClockError"].Value = value; }
		}

		public Int32 AxTriggerBasedMCS
		{
			// This is the only entry registered under the 11ax limits comment by name and default,
			// with a default of 1.
			get { return (Int32)base["AxTriggerBasedMCS"].Value; }
			set { base["AxTriggerBasedMCS"].Value = value; }
		}
		public double[] LimitAxCommonRmsEvmArray
		{
			// Goes through the field's TypedValue, so no cast is needed; the other two LimitAx
			// properties work the same way.
			get { return m_LimitAxCommonRmsEvmArray.TypedValue; }
			set { m_LimitAxCommonRmsEvmArray.TypedValue = value; }
		}
		public double[] LimitAxTriggerBasedRmsEvmArray
		{
			get { return m_LimitAxTriggerBasedRmsEvmArray.TypedValue; }
			set { m_LimitAxTriggerBasedRmsEvmArray.TypedValue = value; }
		}
		public double[] LimitAxTriggerBasedMcs7RmsEvmArray
		{
			get { return m_LimitAxTriggerBasedMcs7RmsEvmArray.TypedValue; }
			set { m_LimitAxTriggerBasedMcs7RmsEvmArray.TypedValue = value; }
		}
		public double MaxPowerOfMcs7
		{
			// The getter casts to double, which matches the double type argument used at
			// registration.
			get { return (double)base["MaxPowerOfMcs7"].Value; }
			set { base["MaxPowerOfMcs7"].Value = value; }
		}

		/// <summary>
		/// Builds the full set of entries that the properties read, each with a type argument and a
		/// default. Adding a property requires an Add here with the identical key, and a type the
		/// getter's cast accepts. Several entries use enum types from WlanModAccuracyBebopHandler
		/// while their properties expose Int32.
		/// </summary>
		protected override void DoConstructVariables()
		{
			//---- OFDM (The name of Valobj) -----------
			Add<Boolean>("DoBurstSearching", true);
			Add<Boolean>("ofdmDataModAuto", true);
			Add<WlanModAccuracyBebopHandler.DataModFmt>("ofdmDataModFmtIn", WlanModAccuracyBebopHandler.DataModFmt.BPSK);
			Add<WlanModAccuracyBebopHandler.BurstInfoSel>("fofdmDataModSel", WlanModAccuracyBebopHandler.BurstInfoSel.Auto);
			Add<WlanModAccuracyBebopHandler.EqTraininType>("ofdmEqTraining", WlanModAccuracyBebopHandler.EqTraininType.CHAN_EST);
			Add<float>("ofdmGuardIntervalLength", 0.25f);
			// With ofdmMeasOffset at 0 and ofdmMeasInt at 60, the interval ends at 0 + 60 = 60,
			// which is the default of both ofdmMaximumResultLength and ofdmResultLengthIn.
			Add<int>("ofdmMaximumResultLength", 60);
			Add<int>("ofdmMeasInt", 60);
			Add<int>("ofdmMeasOffset", 0);
			Add<Boolean>("ofdmMirrorFreq", false);
			Add<Boolean>("ofdmResultLengthAuto", true);
			Add<int>("ofdmResultLengthIn", 60);
			Add<WlanModAccuracyBebopHandler.OfdmStd>("ofdmStd", WlanModAccuracyBebopHandler.OfdmStd.STD_11A);
			Add<int>("ofdmSubcarrierIndex", 1);
			Add<WlanModAccuracyBebopHandler.SubCarSelType>("ofdmSubcarrierSelect", WlanModAccuracyBebopHandler.SubCarSelType.ALL);
			Add<float>("ofdmSubcarrierSpacing", 312500f);
			// This default pairs with selector value 1 in the next entry.
			Add<float>("ofdmSymbolTimeAdjust", -3.125f);
			Add<int>("ofdmSymbolTimeAdjustSel", 1);
			Add<WlanModAccuracyBebopHandler.SyncType>("ofdmSyncType", WlanModAccuracyBebopHandler.SyncType.SHORT);
			Add<Boolean>("ofdmTrkAmp", false);
			Add<Boolean>("ofdmTrkPhase", true);
			Add<Boolean>("ofdmTrkTiming", false);
			Add<Boolean>("ofdmUndoEq", false);
			Add<Int32>("ofdmFFTLength", 64);
			//---- IQ Compensation -------------
			Add<bool>("ofdmIQCompensation", false);
			Add<bool>("ofdmIqGainImbalanceCompensation", true);
			Add<bool>("ofdmIqQuadratureErrorCompensation", true);
			Add<bool>("ofdmIqTimingSkewCompensation", true);
			Add<bool>("ofdmIQNormalize", true);
			Add < bool>("ofdmFromHTSIG", false);
			// Uses the same enum as fofdmDataModSel but starts in the Man state.
			Add<WlanModAccuracyBebopHandler.BurstInfoSel>("ofdmGuardIntervalSel", WlanModAccuracyBebopHandler.BurstInfoSel.Man);
			Add<int>("ofdm11acFreqSync", 1);
			Add<int>("ofdm11acUserSel", 2);
			Add<int>("ofdmSmoothEqFiltLen", 5);
			
			Add<Boolean>("ofdmSmoothEqFiltState", false);
			Add<Boolean>("ofdmEqUseLLtf", false);
			Add<Boolean>("ofdmSymClkErrComp", false);

			Add<bool>("CarrIQEstimation", false);

			//--- DSSS param -----------------
			Add<float>("DsssChipRate", 11e6f);
			Add<float>("DsssClockAdjust", 0.0f);
			Add<bool>("DsssDataModAuto", true);
			Add<WlanModAccuracyBebopHandler.DsssDataModFormat>("DsssDataModFmtIn", WlanModAccuracyBebopHandler.DsssDataModFormat.BAKER1);
			Add<WlanModAccuracyBebopHandler.DescrType>("DsssDescramble", WlanModAccuracyBebopHandler.DescrType.ON);
			Add<bool>("DsssEqFilter", false);
			Add<int>("DsssEqFiltLen", 21);
			Add<float>("DsssEqFiltAlpha", 0.22f);
			Add<WlanModAccuracyBebopHandler.MeasFilterType>("DsssMeasFilter", WlanModAccuracyBebopHandler.MeasFilterType.NONE);
			// DsssMeasOffset 22 plus DsssMeasInterval 2794 gives 2816, which matches both
			// DsssResLenIn and DsssResLenMax.
			Add<int>("DsssMeasInterval", 2794);
			Add<int>("DsssMeasOffset", 22);
			Add<bool>("DsssMirrorFreq", false);
			Add<WlanModAccuracyBebopHandler.RefFilterType>("DsssRefFilter", WlanModAccuracyBebopHandler.RefFilterType.GAUSSIAN);
			Add<bool>("DsssResultLengthAuto", true);
			Add<int>("DsssResLenIn", 2816);
			Add<int>("DsssResLenMax", 2816);
			// 44e6 is four times the 11e6 DsssChipRate default.
			Add<float>("DsssSmpFreq", 44e6f);
			Add<bool>("DsssTrkPhase", false);
			Add<int>("DsssTrkPhaseLen", 221);
			Add<bool>("DsssIQNormalize", true);

			Add<WlanModAccuracyBebopHandler.HELTFSize>("Ofdm11axHELTFMode", WlanModAccuracyBebopHandler.HELTFSize.Size_4X);
			Add<bool>("Ofdm11axIsR80M", false);
			Add<bool>("Ofdm11axRuAllocation", true);
			// One float array and one bool array, each with a single element, serve as defaults.
			// The same float array object is passed to all six float resource-unit entries.
			float[] vals = new float[1];
			bool[] boolvals = new bool[1];
			Add<int>("Ofdm11axSigBNums", 0);
			// 78.125e3 equals 312500 / 4, one quarter of the ofdmSubcarrierSpacing default.
			Add<float>("Ofdm11axDataSubcarSpacing", 78.125e3f);
			Add<float[]>("Ofdm11axRuSizeV", vals);
			Add<bool[]>("Ofdm11axRuActV", boolvals);
			Add<float[]>("Ofdm11axRuUserV", vals);
			Add<float[]>("Ofdm11axRuInChanV", vals);
			Add<float[]>("Ofdm11axRuUserNstsV", vals);
			Add<float[]>("Ofdm11axRuUserModFmtV", vals);
			Add<float[]>("Ofdm11axRuUserMcsV", vals);

			//Limits OFDM
			Add<Boolean>("Is11AxMFPLicensed", false);
			Add<Boolean>("WLAN EVM limit on", true);
			Add<float>("LimitOFDMRmsEvm", 16f);
			// The rate ladder falls by 3 per step except between 9M and 12M, where it falls by 2
			// (-8 to -10).
			Add<float>("Limit6MRmsEvm", -5f);
			Add<float>("Limit9MRmsEvm", -8f);
			Add<float>("Limit12MRmsEvm", -10f);
			Add<float>("Limit18MRmsEvm", -13f);
			Add<float>("Limit24MRmsEvm", -16f);
			Add<float>("Limit36MRmsEvm", -19f);
			Add<float>("Limit48MRmsEvm", -22f);
			Add<float>("Limit54MRmsEvm", -25f);
			Add<float>("LimitFreqError", 20f);
			Add<float>("LimitSymbolClockError", 20f);
			Add<float>("LimitChipClockError", 25f);
			Add<float>("LimitIQOffset", -15f);

			Add<float>("LimitBpskR1B2RmsEvm", -5f);
			Add<float>("LimitQpskR1B2RmsEvm", -10f);
			Add<float>("LimitQpskR3B4RmsEvm", -13f);
			Add<float>("Limit16QamR1B2RmsEvm", -16f);
			Add<float>("Limit16QamR3B4RmsEvm", -19f);
			Add<float>("Limit64QamR2B3RmsEvm", -22f);
			Add<float>("Limit64QamR3B4RmsEvm", -25f);
			Add<float>("Limit64QamR5B6RmsEvm", -28f);
			// Three entries share the default of -28: Limit64QamR5B6, Limit256QamR3B4 and
			// Limit256QamR5B6.
			Add<float>("Limit256QamR3B4RmsEvm", -28f);
			Add<float>("Limit256QamR5B6RmsEvm", -28f);
		

			//Limits DSSS
			Add<float>("UpperLimitA", 2f);
			// Pair A is registered with its upper and lower bounds at +2 and -2, and pair B
			// follows at +2 and -4.
			Add<float>("LowerLimitA", -2f);
			Add<float>("UpperLimitB", 2f);
			Add<float>("LowerLimitB", -4f);
			Add<float>("LimitRmsEvm", 16f);
			// The key stored here is Limit1000ChipsEvm; the property reading it is LimitChipsEvm.
			Add<float>("Limit1000ChipsEvm", 35f);
			Add<float>("LimitRfCarrSuppress", 15f);

			//Limits Ax
			Add<int>("AxTriggerBasedMCS", 1);

			
			// Registers the existing field objects themselves, with the names and null values they
			// were constructed with, instead of a key and default like the other entries.
			Add(m_LimitAxCommonRmsEvmArray);
			Add(m_LimitAxTriggerBasedRmsEvmArray);
			Add(m_LimitAxTriggerBasedMcs7RmsEvmArray);
			// The type argument makes the literal -10 the double -10.0, so it matches the double
			// cast in MaxPowerOfMcs7.
			Add<double>("MaxPowerOfMcs7", -10);
			
			// The default radio standard is WLANRadioStandard_80211a.
			Add<WLANRadioStandard>("WlanRadioStandard", WLANRadioStandard.WLANRadioStandard_80211a);
			// The key contains spaces and must match the one used by EnableBebopMFG exactly.
			Add<Boolean>("Enable WLAN EVM Bebop MFG Mediator",true);
		}
	}



}
