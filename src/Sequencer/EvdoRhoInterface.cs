/*
 * Exposes the inputs, outputs and pass/fail limits of an EVDO Rho measurement as typed properties
 * over the string-keyed variable store of MeasInterfaceBase, registered under the LSM_EvdoRho
 * measurement type. DoConstructVariables seeds each key with a default value in three groups:
 * inputs, then outputs, then limits. Each property reads or writes base[key].Value and casts the
 * result to its own type, so the default given to Add for a key fixes the type the matching
 * property expects. A key string and its property must therefore be changed together. The output
 * keys have no typed property in this class.
 */
using System;
using System.ComponentModel;


using Agilent.SA.MAC.EVDO;
using Agilent.SA.Types;


namespace Agilent.SA.MAC.Sequencer
{
    public class EvdoRhoInterface : MeasInterfaceBase
    {
        #region Constructor

        /// <summary>
        /// Only hands the measurement kind to the base constructor; all variables with their
        /// defaults are created in DoConstructVariables below.
        /// </summary>
        public EvdoRhoInterface() :
            base(ListSequencerMeasBitMap.LSM_EvdoRho)
        { }

        #endregion

        #region Member Properties

        /// <summary>
        /// CORE: Measurment Offset
        /// </summary>
        [CategoryAttribute("Cdma1xev Mac Parameters")]
        public float EvdoTRhoMeasOffset
        {
            // Every getter in this class casts the stored object, so the value stored under the
            // key must be of the property's type; here DoConstructVariables seeds "MeasOffset"
            // with 0f, a float.
            get { return (float)base["MeasOffset"].Value; }
            set { base["MeasOffset"].Value = value; }
        }

        [CategoryAttribute("Cdma1xev Mac Parameters")]
        public AvgSlotTypeEnum EvdoTRhoAvgSlot
        {
            // The key contains spaces and must match "EVDO TRHO AverageSlot" in
            // DoConstructVariables character for character; its default is
            // AvgSlotTypeEnum.Half1stSlot.
            get { return (AvgSlotTypeEnum)base["EVDO TRHO AverageSlot"].Value; }
            set { base["EVDO TRHO AverageSlot"].Value = value; }
        }

        [CategoryAttribute("Cdma1xev Mac Parameters")]
        public CodeOrder EvdoTRhoDispCodeType
        {
            // Backed by the "CodeOrder" key, whose default is CodeOrder.Hadmard; it is added next
            // to the outputs in DoConstructVariables rather than with the other inputs.
            get { return (CodeOrder)base["CodeOrder"].Value; }
            set { base["CodeOrder"].Value = value; }
        }

        [CategoryAttribute("Cdma1xev Mac Parameters")]
        public bool EvdoTRhoIQCombined
        {
            // Seeded with false, so IQ parts are not combined unless a caller sets this.
            get { return (bool)base["IQCombined"].Value; }
            set { base["IQCombined"].Value = value; }
        }

        /// <summary>
        /// CORE: activeIDMode
        /// </summary>
        [CategoryAttribute("Cdma1xev Bebop Parameters")]
        public int EvdoTRhoActiveIDMode
        {
            // Seeded with the int 0; like the other int properties, the getter needs an int stored
            // under the key.
            get { return (int)base["activeIDMode"].Value; }
            set { base["activeIDMode"].Value = value; }
        }
        /// <summary>
        /// CORE: timingEstimationNumChipsScalingFactor
        /// </summary>
        [CategoryAttribute("Cdma1xev Bebop Parameters")]
        public float EvdoTRhoTimingEstimationNumChipsScalingFactor
        {
            // Defaults to 1.0f.
            get { return (float)base["timingEstimationNumChipsScalingFactor"].Value; }
            set { base["timingEstimationNumChipsScalingFactor"].Value = value; }
        }
        /// <summary>
        /// CORE: minimumCodeLevel
        /// </summary>
        [CategoryAttribute("Cdma1xev Bebop Parameters")]
        public int EvdoTRhoMinimumCodeLevel
        {
            // Defaults to 2, below the maximumCodeLevel default of 4; nothing in this class checks
            // that the minimum stays at or below EvdoTRhoMaximumCodeLevel.
            get { return (int)base["minimumCodeLevel"].Value; }
            set { base["minimumCodeLevel"].Value = value; }
        }
        /// <summary>
        /// CORE: doPreFrequencyEstimationFlag
        /// </summary>
        [CategoryAttribute("Cdma1xev Bebop Parameters")]
        public bool EvdoTRhoDoPreFrequencyEstimationFlag
        {
            // Defaults to false.
            get { return (bool)base["doPreFrequencyEstimationFlag"].Value; }
            set { base["doPreFrequencyEstimationFlag"].Value = value; }
        }
        /// <summary>
        /// CORE: syncConfig
        /// </summary>
        [CategoryAttribute("Cdma1xev Bebop Parameters")]
        public int EvdoTRhoSyncConfig
        {
            // Defaults to 1, unlike most other int mode settings here, which start at 0.
            get { return (int)base["syncConfig"].Value; }
            set { base["syncConfig"].Value = value; }
        }

        /// <summary>
        /// CORE: EVDOUpSubtype
        /// </summary>
        [CategoryAttribute("Cdma1xev Bebop Parameters")]
        public int EvdoTRhoEVDOUpSubtype
        {
            // Defaults to 0.
            get { return (int)base["EVDOUpSubtype"].Value; }
            set { base["EVDOUpSubtype"].Value = value; }
        }
        /// <summary>
        /// CORE: activeIDPowerThresholdInDB
        /// </summary>
        [CategoryAttribute("Cdma1xev Bebop Parameters")]
        public float EvdoTRhoActiveIDPowerThresholdInDB
        {
            // A value in dB, seeded with the negative default -20.0f.
            get { return (float)base["activeIDPowerThresholdInDB"].Value; }
            set { base["activeIDPowerThresholdInDB"].Value = value; }
        }
        /// <summary>
        /// CORE: alpha
        /// </summary>
        [CategoryAttribute("Cdma1xev Bebop Parameters")]
        public float EvdoTRhoAlpha
        {
            // Defaults to 0.15f.
            get { return (float)base["alpha"].Value; }
            set { base["alpha"].Value = value; }
        }
        /// <summary>
        /// CORE: analysisMode
        /// </summary>
        [CategoryAttribute("Cdma1xev Bebop Parameters")]
        public int EvdoTRhoAnalysisMode
        {
            // Defaults to 0.
            get { return (int)base["analysisMode"].Value; }
            set { base["analysisMode"].Value = value; }
        }
        /// <summary>
        /// CORE: desiredSlotIndex
        /// </summary>
        [CategoryAttribute("Cdma1xev Bebop Parameters")]
        public int EvdoTRhoDesiredSlotIndex
        {
            // Defaults to 0, which with the totalNumSlots default of 1 selects the only slot.
            get { return (int)base["desiredSlotIndex"].Value; }
            set { base["desiredSlotIndex"].Value = value; }
        }
        /// <summary>
        /// CORE: enableMultiChannelTimingCompensation
        /// </summary>
        [CategoryAttribute("Cdma1xev Bebop Parameters")]
        public bool EvdoTRhoEnableMultiChannelTimingCompensation
        {
            // Defaults to false, the same as useMultiChannelEstimator.
            get { return (bool)base["enableMultiChannelTimingCompensation"].Value; }
            set { base["enableMultiChannelTimingCompensation"].Value = value; }
        }
        /// <summary>
        /// CORE: evmIncludingIQOffset
        /// </summary>
        [CategoryAttribute("Cdma1xev Bebop Parameters")]
        public bool EvdoTRhoEvmIncludingIQOffset
        {
            // Defaults to true.
            get { return (bool)base["evmIncludingIQOffset"].Value; }
            set { base["evmIncludingIQOffset"].Value = value; }
        }
        /// <summary>
        /// CORE: maximumCodeLevel
        /// </summary>
        [CategoryAttribute("Cdma1xev Bebop Parameters")]
        public int EvdoTRhoMaximumCodeLevel
        {
            // Defaults to 4, the same value as the codeLevelForPkCDE default, so by default the
            // peak CDE level is the top level.
            get { return (int)base["maximumCodeLevel"].Value; }
            set { base["maximumCodeLevel"].Value = value; }
        }
        /// <summary>
        /// CORE: modFormatIDMode
        /// </summary>
        [CategoryAttribute("Cdma1xev Bebop Parameters")]
        public int EvdoTRhoModFormatIDMode
        {
            // Defaults to 0.
            get { return (int)base["modFormatIDMode"].Value; }
            set { base["modFormatIDMode"].Value = value; }
        }
        /// <summary>
        /// CORE: syncModeSelection
        /// </summary>
        [CategoryAttribute("Cdma1xev Bebop Parameters")]
        public int EvdoTRhoSyncModeSelection
        {
            // Defaults to 0.
            get { return (int)base["syncModeSelection"].Value; }
            set { base["syncModeSelection"].Value = value; }
        }
        /// <summary>
        /// CORE: codeLevelForPkCDE
        /// </summary>
        [CategoryAttribute("Cdma1xev Bebop Parameters")]
        public int EvdoTRhoCodeLevelForPkCDE
        {
            // Defaults to 4.
            get { return (int)base["codeLevelForPkCDE"].Value; }
            set { base["codeLevelForPkCDE"].Value = value; }
        }
        /// <summary>
        /// CORE: RadioLink
        /// </summary>
        [CategoryAttribute("Cdma1xev Bebop Parameters")]
        public string EvdoTRhoRadioLink
        {
            // Defaults to "EVDOUplink"; if the stored value is null, the string cast returns null
            // instead of throwing.
            get { return (string)base["RadioLink"].Value; }
            set { base["RadioLink"].Value = value; }
        }
        /// <summary>
        /// CORE: signalChipRate
        /// </summary>
        [CategoryAttribute("Cdma1xev Bebop Parameters")]
        public float EvdoTRhoSignalChipRate
        {
            // Defaults to 1.2288e6f; the samplingFrequency key, which has no property, is seeded
            // relative to this rate.
            get { return (float)base["signalChipRate"].Value; }
            set { base["signalChipRate"].Value = value; }
        }
        /// <summary>
        /// CORE: spectralInversion
        /// </summary>
        [CategoryAttribute("Cdma1xev Bebop Parameters")]
        public bool EvdoTRhoSpectralInversion
        {
            // Defaults to true.
            get { return (bool)base["spectralInversion"].Value; }
            set { base["spectralInversion"].Value = value; }
        }
        /// <summary>
        /// CORE: totalNumSlots
        /// </summary>
        [CategoryAttribute("Cdma1xev Bebop Parameters")]
        public int EvdoTRhoTotalNumSlots
        {
            // Defaults to 1.
            get { return (int)base["totalNumSlots"].Value; }
            set { base["totalNumSlots"].Value = value; }
        }
        /// <summary>
        /// CORE: useMultiChannelEstimator
        /// </summary>
        [CategoryAttribute("Cdma1xev Bebop Parameters")]
        public bool EvdoTRhoUseMultiChannelEstimator
        {
            // Defaults to false.
            get { return (bool)base["useMultiChannelEstimator"].Value; }
            set { base["useMultiChannelEstimator"].Value = value; }
        }
        /// <summary>
        /// CORE: activeFlagUserEntryV
        /// </summary>
        [CategoryAttribute("Cdma1xev Bebop Parameters")]
        public float[] EvdoTRhoActiveFlagUserEntryV
        {
            // The cast does not copy the array, so the caller gets the array object that Value
            // returns; the default is the one-element array {0f}.
            get { return (float[])base["activeFlagUserEntryV"].Value; }
            set { base["activeFlagUserEntryV"].Value = value; }
        }
        /// <summary>
        /// CORE: modFormatUserEntryV
        /// </summary>
        [CategoryAttribute("Cdma1xev Bebop Parameters")]
        public float[] EvdoTRhoModFormatUserEntryV
        {
            // Defaults to the same one-element {0f} array object that activeFlagUserEntryV is
            // seeded with.
            get { return (float[])base["modFormatUserEntryV"].Value; }
            set { base["modFormatUserEntryV"].Value = value; }
        }
        /// <summary>
        /// CORE: EVDOUpLongCodeMaskBV
        /// </summary>
        [CategoryAttribute("Cdma1xev Bebop Parameters")]
        public bool[] EvdoTRhoEVDOUpLongCodeMaskBV
        {
            // Defaults to the one-element array {false}.
            get { return (bool[])base["EVDOUpLongCodeMaskBV"].Value; }
            set { base["EVDOUpLongCodeMaskBV"].Value = value; }
        }

        /// <summary>
        /// CORE: ActiveAutoMan
        /// </summary>
        [CategoryAttribute("Cdma1xev Bebop Parameters")]
        public bool EvdoTRhoActiveAutoMan
        {
            // Defaults to true.
            get { return (bool)base["ActiveAutoMan"].Value; }
            set { base["ActiveAutoMan"].Value = value; }
        }

        #region limits
        /// <summary>
        /// CORE: Evdo Rho EVM RMS Limit
        /// </summary>
        public Double EvdoTRhoRmsEvmLimit
        {
            // Every limit property casts to Double, and each limit key is seeded with (double)0 so
            // that the stored default is a double matching this cast.
            get { return (Double)base["EVDO TRHO RMS EVM Limit"].Value; }
            set { base["EVDO TRHO RMS EVM Limit"].Value = value; }
        }
        /// <summary>
        /// CORE: Evdo Rho Peak EVM Limit
        /// </summary>
        public Double EvdoTRhoPeakEvmLimit
        {
            // Defaults to 0.
            get { return (Double)base["EVDO TRHO Peak EVM Limit"].Value; }
            set { base["EVDO TRHO Peak EVM Limit"].Value = value; }
        }
        /// <summary>
        /// CORE: Evdo Rho RHO Limit
        /// </summary>
        public Double EvdoTRhoRhoLimit
        {
            // The key includes "(Composite)" with its parentheses and must be spelled exactly as
            // it is in DoConstructVariables.
            get { return (Double)base["EVDO TRHO Rho (Composite) Limit"].Value; }
            set { base["EVDO TRHO Rho (Composite) Limit"].Value = value; }
        }
        /// <summary>
        /// CORE: Evdo Rho Peak CDE Limit
        /// </summary>
        public Double EvdoTRhoPeakCdeLimit
        {
            // Defaults to 0.
            get { return (Double)base["EVDO TRHO Peak CDE Limit"].Value; }
            set { base["EVDO TRHO Peak CDE Limit"].Value = value; }
        }
        /// <summary>
        /// CORE: Evdo Rho Freq Error Limit
        /// </summary>
        public Double EvdoTRhoFreqErrorLimit
        {
            // Defaults to 0.
            get { return (Double)base["EVDO TRHO Freq Error Limit"].Value; }
            set { base["EVDO TRHO Freq Error Limit"].Value = value; }
        }
        /// <summary>
        /// CORE: Evdo Rho Pilot Offset Limit
        /// </summary>
        public Double EvdoTRhoPilotOffsetLimit
        {
            // Defaults to 0.
            get { return (Double)base["EVDO TRHO Pilot Offset Limit"].Value; }
            set { base["EVDO TRHO Pilot Offset Limit"].Value = value; }
        }
        /// <summary>
        /// CORE: Evdo Rho Cdp Power Limit
        /// </summary>
        public Double EvdoTRhoCDPowerLimit
        {
            // The key uses "Cdp" in mixed case, unlike the property name's "CDPower".
            get { return (Double)base["EVDO TRHO Cdp Power Limit"].Value; }
            set { base["EVDO TRHO Cdp Power Limit"].Value = value; }
        }
        /// <summary>
        /// CORE: Evdo Rho Active CDP Tolerance
        /// </summary>
        public Double EvdoTRhoActiveCDPTolerance
        {
            // Defaults to 0.
            get { return (Double)base["EVDO TRHO Active CDP Tolerance"].Value; }
            set { base["EVDO TRHO Active CDP Tolerance"].Value = value; }
        }
        /// <summary>
        /// CORE: Evdo Rho Rri Plt Pwr Tolerance
        /// </summary>
        public Double EvdoTRhoRRIPltPwrTolerance
        {
            // The key spells "RRI" in capitals while the summary above writes "Rri"; only the key
            // string matters for the lookup.
            get { return (Double)base["EVDO TRHO RRI Plt Pwr Tolerance"].Value; }
            set { base["EVDO TRHO RRI Plt Pwr Tolerance"].Value = value; }
        }
        /// <summary>
        /// CORE: Evdo Rho RRI Chan Gain
        /// </summary>
        public Double EvdoTRhoRRIChanGain
        {
            // Defaults to 0.
            get { return (Double)base["EVDO TRHO RRI Chan Gain"].Value; }
            set { base["EVDO TRHO RRI Chan Gain"].Value = value; }
        }
        /// <summary>
        /// CORE: Evdo Rho ACK Chan Gain
        /// </summary>
        public Double EvdoTRhoACKChanGain
        {
            // Defaults to 0.
            get { return (Double)base["EVDO TRHO ACK Chan Gain"].Value; }
            set { base["EVDO TRHO ACK Chan Gain"].Value = value; }
        }
        /// <summary>
        /// CORE: Evdo Rho DRC Chan Gain
        /// </summary>
        public Double EvdoTRhoDRCChanGain
        {
            // Defaults to 0.
            get { return (Double)base["EVDO TRHO DRC Chan Gain"].Value; }
            set { base["EVDO TRHO DRC Chan Gain"].Value = value; }
        }
        /// <summary>
        /// CORE: Evdo Rho Data Chan Gain
        /// </summary>
        public Double EvdoTRhoDataChanGain
        {
            // Defaults to 0.
            get { return (Double)base["EVDO TRHO Data Chan Gain"].Value; }
            set { base["EVDO TRHO Data Chan Gain"].Value = value; }
        }
        /// <summary>
        /// CORE: Evdo Rho DSC Chan Gain
        /// </summary>
        public Double EvdoTRhoDSCChanGain
        {
            // Defaults to 0.
            get { return (Double)base["EVDO TRHO DSC Chan Gain"].Value; }
            set { base["EVDO TRHO DSC Chan Gain"].Value = value; }
        }
        /// <summary>
        /// CORE: Evdo Rho T2P Total
        /// </summary>
        public Double EvdoTRhoT2PTotal
        {
            // Defaults to 0.
            get { return (Double)base["EVDO TRHO T2P Total"].Value; }
            set { base["EVDO TRHO T2P Total"].Value = value; }
        }
        /// <summary>
        /// CORE: Evdo Rho Aux Pilot Gain
        /// </summary>
        public Double EvdoTRhoAuxPilotGain
        {
            // Defaults to 0.
            get { return (Double)base["EVDO TRHO Aux Pilot Gain"].Value; }
            set { base["EVDO TRHO Aux Pilot Gain"].Value = value; }
        }
        #endregion

        #endregion

        /// <summary>
        /// Constructs all variables passed between dll and GpsaCore
        /// </summary>
        protected override void DoConstructVariables()
        {
            // One-element placeholder arrays used as the initial value of every float-array and
            // bool-array key, inputs and outputs alike.
            float[] tempFloatArray = new float[1]{0f};
            bool [] tempBoolArray = new bool[1] { false };

            // Placeholder used as the initial value of every output key that holds an array
            // segment rather than a plain array.
            Agilent.Common.MemoryManager.ArraySegmentEx<float> tempArraySegment = MeasEngineBase.InitArraySegF;

            //inputs
            this.Add("samplingFrequency", 1.25e6f * 3f);
            // samplingFrequency, set just above, is 1.25e6f × 3f = 3.75e6, about 3.05 samples per
            // chip at the 1.2288e6 chip rate set here; only the chip rate has a property.
            this.Add("signalChipRate",1.2288e6f);
            this.Add("timingEstimationNumChipsScalingFactor",1.0f);
            this.Add("spectralInversion",true);
            this.Add("useMultiChannelEstimator",false);
            this.Add("enableMultiChannelTimingCompensation",false);
            this.Add("evmIncludingIQOffset",true);
            this.Add("modFormatIDMode",0);
            this.Add("codeLevelForPkCDE",4);
            this.Add("minimumCodeLevel",2);
            this.Add("doPreFrequencyEstimationFlag",false);
            this.Add("syncConfig",1);
            this.Add("EVDOUpSubtype",0);
            this.Add("maximumCodeLevel",4);
            // Negative dB threshold, read back through EvdoTRhoActiveIDPowerThresholdInDB.
            this.Add("activeIDPowerThresholdInDB",-20.0f);
            // totalNumSlots 1 and desiredSlotIndex 0, set below, together point at the single
            // default slot.
            this.Add("totalNumSlots",1);
            this.Add("alpha",0.15f);
            this.Add("activeIDMode",0);
            this.Add("analysisMode",0);
            this.Add("desiredSlotIndex",0);
            this.Add("syncModeSelection",0);
            this.Add("activeFlagUserEntryV", tempFloatArray);
            this.Add("modFormatUserEntryV", tempFloatArray);
            this.Add("ActiveAutoMan", true);
            this.Add("EVDOUpLongCodeMaskBV", tempBoolArray);
            this.Add("MeasOffset", 0f);
            this.Add("RadioLink", "EVDOUplink");
            // The last input; its key and type must match EvdoTRhoAvgSlot.
            this.Add("EVDO TRHO AverageSlot", AvgSlotTypeEnum.Half1stSlot);

            // outputs
            this.Add("activeChannelListV", tempFloatArray);
            // Output defaults mix several types (float arrays, array segments, ints, doubles and
            // floats), and each literal sets the type a later reader must cast to.
            this.Add("activeChannelTauV", tempFloatArray);
            this.Add("activeChannelThetaV", tempFloatArray);
            this.Add("activeFlagBV", tempFloatArray);
            this.Add("channelAnalysisDespreadSymbolPowerV", tempArraySegment);
            this.Add("descrambledChipV", tempFloatArray);
            // Scalar index outputs start at the int 0.
            this.Add("firstPcgIndex", 0);
            this.Add("globalDecisionPointV", tempArraySegment);
            // Seeded with 1, not 0, unlike the other scalar outputs.
            this.Add("globalEVMPointsPerDecision", 1);
            this.Add("globalEVMV", tempArraySegment);
            this.Add("globalErrorV", tempArraySegment);
            // Most scalar error results start as the double 0.0.
            this.Add("globalGainImbalance", 0.0);
            this.Add("globalIQOffset", 0.0);
            this.Add("globalMagnitudeErrorV", tempArraySegment);
            this.Add("globalPeakEVM", 0.0);
            this.Add("globalPeakEVMIndex", 0);
            this.Add("globalPeakMagErrorIndex", 0);
            this.Add("globalPeakMagnitudeError", 0.0);
            this.Add("globalPeakPhaseError", 0.0);
            this.Add("globalPeakPhaseErrorIndex", 0);
            this.Add("globalPhaseErrorV", tempArraySegment);
            this.Add("globalPhaseOffsetInDegs", 0.0);
            this.Add("globalQuadratureError", 0.0);
            this.Add("globalReferenceV", tempArraySegment);

            // globalRho and globalRmsEVM are seeded with the float 0f, not the double 0.0 used for
            // the neighbouring scalar results, so they must be read as float.
            this.Add("globalRho", 0f);
            this.Add("globalRmsEVM", 0f);
            this.Add("globalRmsFrequencyError", 0.0);
            this.Add("globalRmsMagnitudeError", 0.0);
            this.Add("globalRmsPhaseError", 0.0);
            this.Add("modFormatListV", tempFloatArray);
            this.Add("normalizedCDEV", tempArraySegment);
            this.Add("normalizedCDPV", tempArraySegment);
            // Starts at 0 active channels.
            this.Add("numActiveChannels", 0);
            this.Add("peakCdeCodeIndex", 0);
            this.Add("peakCdeCodeLevel", 0);
            // The IQ-part default comes from the WCDMA demod enum type, and it starts at its
            // Q-part value.
            this.Add("peakCdeIQPart", WcdmaDemodCommon.DemodIQPartType.DEMOD_Q_PART);
            this.Add("peakCdeValue", 0f);
            this.Add("scrambledChipV", tempFloatArray);
            this.Add("syncFrequencyErrorInHz", 0.0);
            this.Add("timeOffset", 0.0);
            // Both power totals are seeded as the float 0f.
            this.Add("totalPowerFullLengthInDBm", 0f);
            this.Add("totalPowerInThisSlotInDBm", 0f);
            this.Add("unnormalizedCDEV", tempArraySegment);
            this.Add("unnormalizedCDPV", tempArraySegment);

            // These two keys back the EvdoTRhoDispCodeType and EvdoTRhoIQCombined properties even
            // though they are added after the outputs.
            this.Add("CodeOrder", CodeOrder.Hadmard);
            this.Add("IQCombined", false);

                    /* EVDO Rho Limits */
            this.Add("EVDO TRHO RMS EVM Limit", (double)0);
            this.Add("EVDO TRHO Peak EVM Limit", (double)0);
            this.Add("EVDO TRHO Rho (Composite) Limit", (double)0);
            this.Add("EVDO TRHO Peak CDE Limit", (double)0);
            this.Add("EVDO TRHO Freq Error Limit", (double)0);
            this.Add("EVDO TRHO Pilot Offset Limit", (double)0);
            this.Add("EVDO TRHO Cdp Power Limit", (double)0);
            this.Add("EVDO TRHO Active CDP Tolerance", (double)0);
            this.Add("EVDO TRHO RRI Plt Pwr Tolerance", (double)0);
            this.Add("EVDO TRHO RRI Chan Gain", (double)0);
            this.Add("EVDO TRHO ACK Chan Gain", (double)0);
            this.Add("EVDO TRHO DRC Chan Gain", (double)0);
            this.Add("EVDO TRHO Data Chan Gain", (double)0);
            this.Add("EVDO TRHO DSC Chan Gain", (double)0);
            this.Add("EVDO TRHO T2P Total", (double)0);
            this.Add("EVDO TRHO Aux Pilot Gain", (double)0);
        }
    }
}
