/*
 * Runs the "CDEI" measurement of a Bebop algorithm server under the "TDSCDMA" mediator and
 * publishes its results as named variables. Settings held in the base class's m_Variables are
 * copied into a parameter Hashtable, a block of complex samples is handed over as input, and the
 * scalar and vector outputs are copied back into m_Variables, where the typed read-only properties
 * read them. Each Execute runs Apply, SetInputData and ExecuteTask in that order. The shared
 * m_noError flag carries a failure from one step to the next, and m_needInit decides whether the
 * next Apply resends the parameters. Failures are reported through BebopErrorId codes 10000 to
 * 10006 or the server's own positive code, with PassFail left false and results reset to
 * sentinels. The large result vectors live in preallocated ArraySegmentEx buffers that are
 * registered both in m_Variables and, wrapped in ManagedVector objects, in the output table, so
 * the output fetch and the public properties work on the same objects.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;

using Agilent.SA.InstInterfaces;
using Agilent.Physics.GpsaInterfaces;
using Bebop;

namespace Agilent.SA.MAC
{
    public class TdBebopEvmHandler : BebopHandlerBase
    {
        #region Name strings
        /// <summary>
        /// Holds the keys under which every setting and result is stored in m_Variables. Keys are
        /// compared exactly, including case and the spaces in BebopErrorId. These are not the names
        /// the algorithm uses: Apply and ExecuteTask map each key to a separate camel-case
        /// algorithm name by hand. Adding a setting therefore needs a constant here, a default in
        /// ConstructVariables, an accessor, and a line in Apply that forwards it.
        /// </summary>
        public class NameStrings
        {
            #region Measurement parameters from user

            #region Instrument settings

            // Common Instrument  Settings

            public const string Alpha = "Alpha"; // Alpha
            /// <summary>
            /// SamplingFrequency and SignalChipRate are forwarded unchanged as "samplingFrequency"
            /// and "signalChipRate". Their defaults are 7.5e6 and 1.28e6, both stored as float.
            /// </summary>
            public const string SamplingFrequency = "SamplingFrequency";
            public const string SignalChipRate = "SignalChipRate"; // SymbolRate
            
            public const string SpectralInversion = "SpectralInversion";
            
            /// <summary>
            /// Kept apart from TdscdmaSubFrameUnderTest below. Apply forwards the two separately,
            /// as "tdscdmaSubFrameNumberUnderTest" and "tdscdmaSubFrameUnderTest".
            /// </summary>
            public const string TdscdmaSubFrameNumberUnderTest = "TdscdmaSubFrameNumberUnderTest"; // SubFrameNumber
            public const string FrequencyReference = "FrequencyReference";
            public const string UpDnSwitchPoint = "UpDnSwitchPoint"; // UpDnSwitchPoint
            public const string TdscdmaMidAmbleDerivationDirection = "TdscdmaMidAmbleDerivationDirection";
            public const string TdscdmaScrambleCodeID = "TdscdmaScrambleCodeID"; // scrambling code index
            public const string TdscdmaBaseMidAmbleID = "TdscdmaBaseMidAmbleID"; // basic midamble sequence
            /// <summary>
            /// The stored key begins with a lower-case letter, unlike the constant's name, and
            /// lookups use the string value. After Apply, ExecuteTask reads the flag again through
            /// the PhaseRotateEstimateFlag property to decide how PhaseShiftV is filled.
            /// </summary>
            public const string PhaseRotateEstimateFlag = "phaseRotateEstimateFlag"; //PhaseRotateEstimateFlag

            // EVM handler
            public const string DisableFilterDelayTruncation = "DisableFilterDelayTruncation";
            public const string Enable8PSKFeatures = "Enable8PSKFeatures";
            public const string EnableHSDPAFeatures = "EnableHSDPAFeatures";
            /// <summary>
            /// Forwarded only when EnableHSDPAFeatures is true. Of its values, only 9 also causes
            /// ModFormatUserEntryV to be sent.
            /// </summary>
            public const string ModFormatIDMode = "ModFormatIDMode";
            public const string ModFormatUserEntryV = "ModFormatUserEntryV";
            public const string TdscdmaSubFrameUnderTest = "TdscdmaSubFrameUnderTest"; // FrameIndexUnderTest
            public const string TdscdmaSlotUnderTest = "TdscdmaSlotUnderTest"; // SlotIndexUnderTest
            /// <summary>
            /// This single count goes to "tdscdmaMaxUserNum". It is independent of the seven
            /// numbered TdscdmaMaxUserNum0..6 keys further down, which go to their own algorithm
            /// names.
            /// </summary>
            public const string TdscdmaMaxUserNum = "TdscdmaMaxUserNum"; // active DPCH number
            public const string ActiveIDThresholdSettingMode = "ActiveIDThresholdSettingMode"; // ActiveIDThresholdSettingMode
            public const string ActiveIDPowerThreshold = "ActiveIDPowerThreshold"; // PowerThreshold
            /// <summary>
            /// Both this key and TdscdmaSOADLPilotID are written to the same algorithm key
            /// "tdscdmaDLPilotID". Apply writes this one second, so its value is the one that
            /// reaches setParameterData.
            /// </summary>
            public const string TdscdmaDLPilotID = "TdscdmaDLPilotID"; // pilotLength
            public const string EvmIncludingIQOffset = "EvmIncludingIQOffset"; // evmIncludingIQOrigin
            public const string UseMultiChannelEstimator = "UseMultiChannelEstimator"; // MultiChannelEstimator

            // Activity ID Parameters
            public const string ActiveIDMode = "ActiveIDMode"; // ActiveIDMode
            /// <summary>
            /// Sent as "activeFlagUserEntryV" only when ActiveIDMode is 1. The int entries are
            /// converted to floats on the way.
            /// </summary>
            public const string ActiveStatusV = "ActiveStatusV"; // UserActivityV
            public const string MidambleShiftPowerMode = "MidambleShiftPowerMode"; // MidambleShiftPowerMode
            public const string MidambleShiftsCodeChannelEntryV = "MidambleShiftsCodeChannelEntryV"; // MidambleShiftsCodeChannelEntryV
            public const string PhaseRotateCodeChannelEntryV = "PhaseRotateCodeChannelEntryV"; // phaseRotateCodeChannelEntryV

            /// <summary>
            /// CompensateIQImb and EvmIncludingIQOffset are forwarded as plain bools under
            /// camel-case names. Their defaults are false and true respectively.
            /// </summary>
            public const string CompensateIQImb = "CompensateIQImb"; // CompensateIQImbalance
            public const string ReceiverMode = "ReceiverMode";
            /// <summary>
            /// Forwarded inverted, as "skipRxFilter". With the default true, the algorithm receives
            /// skipRxFilter = false.
            /// </summary>
            public const string RRCFilter = "RRCFilter"; // NoTxFilter

            /// <summary>
            /// When EnableHSDPAFeatures is true, Apply sends this vector on every full parameter
            /// pass, whatever EUCCHPresentFlag holds.
            /// </summary>
            public const string EUCCHLengthV = "eUCCHLengthV"; // eUCCHLengthV
            public const string EUCCHPresentFlag = "eUCCHPresentFlag"; // eUCCHPresentFlag
            #endregion
            #endregion

            #region algorithm input from MSAB

            /// <summary>
            /// Like the user settings, the values in this group are only forwarded by Apply.
            /// Nothing in this class computes them; callers set them through the accessors before
            /// Execute.
            /// </summary>
            public const string TdscdmaSubFrameBoundaryStart = "TdscdmaSubFrameBoundaryStart"; // SubFrameBoundaryStart
            public const string TdscdmaSubFrameOffset = "TdscdmaSubFrameOffset"; // AllStackOffset
            public const string TdscdmaSOADLPilotID = "TdscdmaSOADLPilotID"; // dlPilotID
            public const string TdscdmaULPilotID = "TdscdmaULPilotID"; // ulPilotID
            public const string TdscdmaRelativeTimingReference = "TdscdmaRelativeTimingReference"; // RelativeTimingReference
            /// <summary>
            /// The seven numbered counts are forwarded one by one, as "tdscdmaMaxUserNum0" to
            /// "tdscdmaMaxUserNum6".
            /// </summary>
            public const string TdscdmaMaxUserNum0 = "TdscdmaMaxUserNum0"; // maxUserNum
            public const string TdscdmaMaxUserNum1 = "TdscdmaMaxUserNum1"; // maxUserNum
            public const string TdscdmaMaxUserNum2 = "TdscdmaMaxUserNum2"; // maxUserNum
            public const string TdscdmaMaxUserNum3 = "TdscdmaMaxUserNum3"; // maxUserNum
            public const string TdscdmaMaxUserNum4 = "TdscdmaMaxUserNum4"; // maxUserNum
            public const string TdscdmaMaxUserNum5 = "TdscdmaMaxUserNum5"; // maxUserNum
            public const string TdscdmaMaxUserNum6 = "TdscdmaMaxUserNum6"; // maxUserNum
            public const string ActiveSlotThresholdIndB = "ActiveSlotThresholdIndB"; // slotThreshold
            public const string NoPilot = "NoPilot"; // noPilot

            /// <summary>
            /// The constant's name is upper-case TDSCDMA, but the stored key is
            /// "TdscdmaMultiCarrierFilterOn", and that value is what m_Variables is indexed by. The
            /// algorithm receives it as "TDSCDMAMultiCarrierFilterOn".
            /// </summary>
            public const string TDSCDMAMultiCarrierFilterOn = "TdscdmaMultiCarrierFilterOn"; // MultiCarrierSymbolFilterOn
            public const string MidambleShiftMode = "MidambleShiftMode"; // MidambleShiftMode
            /// <summary>
            /// Sent as "midambleShiftsUserEntryV" only when MidambleShiftMode is 1. In any other
            /// mode, whatever the server returned for that key in getParameterData stays in place.
            /// </summary>
            public const string MidambleShiftsUserEntryV = "MidambleShiftsUserEntryV"; // MidambleShiftsUserEntryV

            public const string FrameTriggerOn = "FrameTriggerOn";
            public const string FrameTriggerDelayInSeconds = "FrameTriggerDelayInSeconds";

            public const string CarrierFreqShiftFlag = "CarrierFreqShiftFlag";
            public const string CarrierFreqOffset = "CarrierFreqOffset";

            #endregion

            #region input to Bebop algorithm

            /// <summary>
            /// The only input vector. SetInputData reads it as an ArraySegmentEx&lt;float&gt; and
            /// passes it to the server as "variableSampledV".
            /// </summary>
            public const string Data = "Data";

            #endregion

            #region results to MSAB

            #region to be displayed

            // measurement results

            public const string GlobalRho = "GlobalRho";

            /// <summary>
            /// The scalar results start at negative infinity and are reset to it after any failure.
            /// A reader can therefore tell a value that was never produced from a measured one.
            /// </summary>
            public const string GlobalRmsEVM = "GlobalRmsEVM";
            public const string GlobalPeakEVM = "GlobalPeakEVM";
            public const string GlobalRmsMagnitudeError = "GlobalRmsMagnitudeError";
            public const string GlobalPeakMagnitudeError = "GlobalPeakMagnitudeError";
            public const string GlobalRmsPhaseError = "GlobalRmsPhaseError";
            public const string GlobalPeakPhaseError = "GlobalPeakPhaseError";
            public const string GlobalRmsFrequencyError = "GlobalRmsFrequencyError";
            public const string GlobalIQOffset = "GlobalIQOffset";
            public const string GlobalIqQuadratureSkewInDegs = "GlobalIqQuadratureSkewInDegs";
            public const string GlobalIqGainImbalanceInDb = "GlobalIqGainImbalanceInDb";

            /// <summary>
            /// The peak CDE values are floats, and their code level and index are ints. All of them
            /// are cleared to negative infinity or int.MinValue.
            /// </summary>
            public const string PeakCdeValue = "PeakCdeValue";
            public const string PeakCdeCodeLevel = "PeakCdeCodeLevel";
            public const string PeakCdeCodeIndex = "PeakCdeCodeIndex";
            public const string PeakActiveCdeValue = "PeakActiveCdeValue";
            public const string PeakActiveCdeCodeLevel = "PeakActiveCdeCodeLevel";
            public const string PeakActiveCdeCodeIndex = "PeakActiveCdeCodeIndex";

            // all Arrays

            public const string GlobalDecisionPointV = "GlobalDecisionPointV";
            /// <summary>
            /// These vector results are backed by fixed ArraySegmentEx buffers, not by fresh
            /// arrays. Their storage is reserved once, and only the length changes from run to run.
            /// </summary>
            public const string GlobalReferenceV = "GlobalReferenceV";
            public const string GlobalMagnitudeErrorV = "GlobalMagnitudeErrorV";
            public const string GlobalPhaseErrorV = "GlobalPhaseErrorV";
            public const string GlobalEVMV = "GlobalEVMV";
            /// <summary>
            /// This vector has the largest buffer, MAX_POINTS * 2 = 1,000,000 floats.
            /// </summary>
            public const string TdscdmaFilteredResampledSubFrameV = "TdscdmaFilteredResampledSubFrameV";

            /// <summary>
            /// These results are plain float[] values. After a run, each holds whatever array the
            /// algorithm returned under its key, or an empty array if the key was missing or not
            /// float data.
            /// </summary>
            public const string TotalSignalPowerInDBmV = "TotalSignalPowerInDBmV";
            public const string TotalSignalMidAmblePowerInDBmV = "TotalSignalMidAmblePowerInDBmV";
            public const string TotalSignalLHDataPowerInDBmV = "TotalSignalLHDataPowerInDBmV";
            public const string TotalSignalRHDataPowerInDBmV = "TotalSignalRHDataPowerInDBmV";
            public const string TdscdmaSubFrameRoughTimingV = "TdscdmaSubFrameRoughTimingV"; // SubFrameRoughTiming
            public const string TdscdmaAbsSubFrameRoughTimingV = "TdscdmaAbsSubFrameRoughTimingV"; // AbsSubFrameRoughTiming
            public const string ActiveSlotIndicatorV = "ActiveSlotIndicatorV";

            #endregion

            #region not to be displayed

            /// <summary>
            /// Filled either from the algorithm's phase estimate, wrapped into a half-open
            /// 360-degree range, or with zeros, depending on PhaseRotateEstimateFlag.
            /// </summary>
            public const string PhaseShiftV = "PhaseShiftV";

            /// <summary>
            /// Read whenever the output fetch succeeds, even after go() failed. It is 0 when the
            /// server left the key out.
            /// </summary>
            public const string TdscdmaFailedFlowId = "TdscdmaFailedFlowId";

            public const string PassFail = "PassFail";

            /// <summary>
            /// Unlike the other keys, this value contains spaces. The string must match exactly
            /// wherever it is used.
            /// </summary>
            public const string BebopErrorId = "Bebop Error ID";

            #endregion

            #endregion
        }
        #endregion

        #region Name Accessors
        #region Measurement parameters from user
        #region Instrument settings
        /// <summary>
        /// Every accessor unboxes m_Variables[key].Value with a direct cast, so a value stored
        /// through m_Variables must have exactly the declared type. For example, Alpha defaults to
        /// 0.22f. If 0.22 were stored as a double, the (float) unboxing in the getter would throw
        /// InvalidCastException.
        /// </summary>
        [CategoryAttribute("Evm Handler Parameters")]
        public bool DisableFilterDelayTruncation
        {
            get { return (bool)m_Variables[NameStrings.DisableFilterDelayTruncation].Value; }
            set { m_Variables[NameStrings.DisableFilterDelayTruncation].Value = value; }
        }
        [CategoryAttribute("Evm Handler Parameters")]
        public float Alpha
        {
            get { return (float)m_Variables[NameStrings.Alpha].Value; }
            set { m_Variables[NameStrings.Alpha].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public float SamplingFrequency
        {
            get { return (float)m_Variables[NameStrings.SamplingFrequency].Value; }
            set { m_Variables[NameStrings.SamplingFrequency].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public float SignalChipRate
        {
            get { return (float)m_Variables[NameStrings.SignalChipRate].Value; }
            set { m_Variables[NameStrings.SignalChipRate].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public bool SpectralInversion
        {
            get { return (bool)m_Variables[NameStrings.SpectralInversion].Value; }
            set { m_Variables[NameStrings.SpectralInversion].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public bool Enable8PSKFeatures
        {
            get { return (bool)m_Variables[NameStrings.Enable8PSKFeatures].Value; }
            set { m_Variables[NameStrings.Enable8PSKFeatures].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public bool EnableHSDPAFeatures
        {
            get { return (bool)m_Variables[NameStrings.EnableHSDPAFeatures].Value; }
            set { m_Variables[NameStrings.EnableHSDPAFeatures].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int ModFormatIDMode
        {
            get { return (int)m_Variables[NameStrings.ModFormatIDMode].Value; }
            set { m_Variables[NameStrings.ModFormatIDMode].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int[] ModFormatUserEntryV
        {
            get { return (int[])m_Variables[NameStrings.ModFormatUserEntryV].Value; }
            set { m_Variables[NameStrings.ModFormatUserEntryV].Value = value; }
        }

        /// <summary>
        /// Forwarded as an int under "tdscdmaSubFrameNumberUnderTest". It defaults to 0.
        /// </summary>
        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaSubFrameNumberUnderTest
        {
            get { return (int)m_Variables[NameStrings.TdscdmaSubFrameNumberUnderTest].Value; }
            set { m_Variables[NameStrings.TdscdmaSubFrameNumberUnderTest].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaSubFrameUnderTest
        {
            get { return (int)m_Variables[NameStrings.TdscdmaSubFrameUnderTest].Value; }
            set { m_Variables[NameStrings.TdscdmaSubFrameUnderTest].Value = value; }
        }

        /// <summary>
        /// Unlike the other slot and frame settings, this is a string, defaulting to "TS0", and
        /// Apply forwards it as a string.
        /// </summary>
        [CategoryAttribute("Evm Handler Parameters")]
        public string TdscdmaSlotUnderTest
        {
            get { return (string)m_Variables[NameStrings.TdscdmaSlotUnderTest].Value; }
            set { m_Variables[NameStrings.TdscdmaSlotUnderTest].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaMaxUserNum
        {
            get { return (int)m_Variables[NameStrings.TdscdmaMaxUserNum].Value; }
            set { m_Variables[NameStrings.TdscdmaMaxUserNum].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int ActiveIDThresholdSettingMode
        {
            get { return (int)m_Variables[NameStrings.ActiveIDThresholdSettingMode].Value; }
            set { m_Variables[NameStrings.ActiveIDThresholdSettingMode].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public float ActiveIDPowerThreshold
        {
            get { return (float)m_Variables[NameStrings.ActiveIDPowerThreshold].Value; }
            set { m_Variables[NameStrings.ActiveIDPowerThreshold].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaScrambleCodeID
        {
            get { return (int)m_Variables[NameStrings.TdscdmaScrambleCodeID].Value; }
            set { m_Variables[NameStrings.TdscdmaScrambleCodeID].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaBaseMidAmbleID
        {
            get { return (int)m_Variables[NameStrings.TdscdmaBaseMidAmbleID].Value; }
            set { m_Variables[NameStrings.TdscdmaBaseMidAmbleID].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public bool PhaseRotateEstimateFlag
        {
            get { return (bool)m_Variables[NameStrings.PhaseRotateEstimateFlag].Value; }
            set { m_Variables[NameStrings.PhaseRotateEstimateFlag].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int FrequencyReference
        {
            get { return (int)m_Variables[NameStrings.FrequencyReference].Value; }
            set { m_Variables[NameStrings.FrequencyReference].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int UpDnSwitchPoint
        {
            get { return (int)m_Variables[NameStrings.UpDnSwitchPoint].Value; }
            set { m_Variables[NameStrings.UpDnSwitchPoint].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaDLPilotID
        {
            get { return (int)m_Variables[NameStrings.TdscdmaDLPilotID].Value; }
            set { m_Variables[NameStrings.TdscdmaDLPilotID].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public bool EvmIncludingIQOffset
        {
            get { return (bool)m_Variables[NameStrings.EvmIncludingIQOffset].Value; }
            set { m_Variables[NameStrings.EvmIncludingIQOffset].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public bool CompensateIQImb
        {
            get { return (bool)m_Variables[NameStrings.CompensateIQImb].Value; }
            set { m_Variables[NameStrings.CompensateIQImb].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public bool RRCFilter
        {
            get { return (bool)m_Variables[NameStrings.RRCFilter].Value; }
            set { m_Variables[NameStrings.RRCFilter].Value = value; }
        }

        /// <summary>
        /// Carries a different CategoryAttribute from its neighbours, so a property grid shows it
        /// in a group of its own. Apply forwards it as "receiverMode" either way.
        /// </summary>
        [CategoryAttribute("Evm Bebop Parameters")]
        public bool ReceiverMode
        {
            get {return (bool)m_Variables[NameStrings.ReceiverMode].Value;}
            set {m_Variables[NameStrings.ReceiverMode].Value = value;}
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public bool UseMultiChannelEstimator
        {
            get { return (bool)m_Variables[NameStrings.UseMultiChannelEstimator].Value; }
            set { m_Variables[NameStrings.UseMultiChannelEstimator].Value = value; }
        }

        #endregion

        [CategoryAttribute("Evm Handler Parameters")]
        public int ActiveIDMode
        {
            get { return (int)m_Variables[NameStrings.ActiveIDMode].Value; }
            set { m_Variables[NameStrings.ActiveIDMode].Value = value; }
        }

        /// <summary>
        /// Stored as int[]. PutVariableIntoBebopVector copies it into a float buffer only when
        /// ActiveIDMode is 1.
        /// </summary>
        [CategoryAttribute("Evm Handler Parameters")]
        public int[] ActiveStatusV
        {
            get { return (int[])m_Variables[NameStrings.ActiveStatusV].Value; }
            set { m_Variables[NameStrings.ActiveStatusV].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int MidambleShiftPowerMode
        {
            get { return (int)m_Variables[NameStrings.MidambleShiftPowerMode].Value; }
            set { m_Variables[NameStrings.MidambleShiftPowerMode].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int[] MidambleShiftsCodeChannelEntryV
        {
            get { return (int[])m_Variables[NameStrings.MidambleShiftsCodeChannelEntryV].Value; }
            set { m_Variables[NameStrings.MidambleShiftsCodeChannelEntryV].Value = value; }
        }

        /// <summary>
        /// Its values reach the algorithm only when PhaseRotateEstimateFlag is false. When the flag
        /// is true, Apply uses only its length, to size a zero-filled vector.
        /// </summary>
        [CategoryAttribute("Evm Handler Parameters")]
        public float[] PhaseRotateCodeChannelEntryV
        {
            get { return (float[])m_Variables[NameStrings.PhaseRotateCodeChannelEntryV].Value; }
            set { m_Variables[NameStrings.PhaseRotateCodeChannelEntryV].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public bool TdscdmaMidAmbleDerivationDirection
        {
            get { return (bool)m_Variables[NameStrings.TdscdmaMidAmbleDerivationDirection].Value; }
            set { m_Variables[NameStrings.TdscdmaMidAmbleDerivationDirection].Value = value; }
        }

        #region algorithm input
        /// <summary>
        /// The accessors from here to EUCCHPresentFlag cover the inputs that callers set before
        /// each Execute. Apply copies them by key, so a value changed after Apply has run takes
        /// effect only on a later full parameter pass.
        /// </summary>
        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaSubFrameBoundaryStart
        {
            get { return (int)m_Variables[NameStrings.TdscdmaSubFrameBoundaryStart].Value; }
            set { m_Variables[NameStrings.TdscdmaSubFrameBoundaryStart].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaSubFrameOffset
        {
            get { return (int)m_Variables[NameStrings.TdscdmaSubFrameOffset].Value; }
            set { m_Variables[NameStrings.TdscdmaSubFrameOffset].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaSOADLPilotID
        {
            get { return (int)m_Variables[NameStrings.TdscdmaSOADLPilotID].Value; }
            set { m_Variables[NameStrings.TdscdmaSOADLPilotID].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaULPilotID
        {
            get { return (int)m_Variables[NameStrings.TdscdmaULPilotID].Value; }
            set { m_Variables[NameStrings.TdscdmaULPilotID].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaRelativeTimingReference
        {
            get { return (int)m_Variables[NameStrings.TdscdmaRelativeTimingReference].Value; }
            set { m_Variables[NameStrings.TdscdmaRelativeTimingReference].Value = value; }
        }


        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaMaxUserNum0
        {
            get { return (int)m_Variables[NameStrings.TdscdmaMaxUserNum0].Value; }
            set { m_Variables[NameStrings.TdscdmaMaxUserNum0].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaMaxUserNum1
        {
            get { return (int)m_Variables[NameStrings.TdscdmaMaxUserNum1].Value; }
            set { m_Variables[NameStrings.TdscdmaMaxUserNum1].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaMaxUserNum2
        {
            get { return (int)m_Variables[NameStrings.TdscdmaMaxUserNum2].Value; }
            set { m_Variables[NameStrings.TdscdmaMaxUserNum2].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaMaxUserNum3
        {
            get { return (int)m_Variables[NameStrings.TdscdmaMaxUserNum3].Value; }
            set { m_Variables[NameStrings.TdscdmaMaxUserNum3].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaMaxUserNum4
        {
            get { return (int)m_Variables[NameStrings.TdscdmaMaxUserNum4].Value; }
            set { m_Variables[NameStrings.TdscdmaMaxUserNum4].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaMaxUserNum5
        {
            get { return (int)m_Variables[NameStrings.TdscdmaMaxUserNum5].Value; }
            set { m_Variables[NameStrings.TdscdmaMaxUserNum5].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int TdscdmaMaxUserNum6
        {
            get { return (int)m_Variables[NameStrings.TdscdmaMaxUserNum6].Value; }
            set { m_Variables[NameStrings.TdscdmaMaxUserNum6].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public float ActiveSlotThresholdIndB
        {
            get { return (float)m_Variables[NameStrings.ActiveSlotThresholdIndB].Value; }
            set { m_Variables[NameStrings.ActiveSlotThresholdIndB].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public bool NoPilot
        {
            get { return (bool)m_Variables[NameStrings.NoPilot].Value; }
            set { m_Variables[NameStrings.NoPilot].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public bool TDSCDMAMultiCarrierFilterOn
        {
            get { return (bool)m_Variables[NameStrings.TDSCDMAMultiCarrierFilterOn].Value; }
            set { m_Variables[NameStrings.TDSCDMAMultiCarrierFilterOn].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int MidambleShiftMode
        {
            get { return (int)m_Variables[NameStrings.MidambleShiftMode].Value; }
            set { m_Variables[NameStrings.MidambleShiftMode].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int[] MidambleShiftsUserEntryV
        {
            get { return (int[])m_Variables[NameStrings.MidambleShiftsUserEntryV].Value; }
            set { m_Variables[NameStrings.MidambleShiftsUserEntryV].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public bool FrameTriggerOn
        {
            get { return (bool)m_Variables[NameStrings.FrameTriggerOn].Value; }
            set { m_Variables[NameStrings.FrameTriggerOn].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public float FrameTriggerDelayInSeconds
        {
            get { return (float)m_Variables[NameStrings.FrameTriggerDelayInSeconds].Value; }
            set { m_Variables[NameStrings.FrameTriggerDelayInSeconds].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public bool CarrierFreqShiftFlag
        {
            get { return (bool)m_Variables[NameStrings.CarrierFreqShiftFlag].Value; }
            set { m_Variables[NameStrings.CarrierFreqShiftFlag].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public float CarrierFreqOffset
        {
            get { return (float)m_Variables[NameStrings.CarrierFreqOffset].Value; }
            set { m_Variables[NameStrings.CarrierFreqOffset].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int[] EUCCHLengthV
        {
            get { return (int[])m_Variables[NameStrings.EUCCHLengthV].Value; }
            set { m_Variables[NameStrings.EUCCHLengthV].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public bool EUCCHPresentFlag
        {
            get { return (bool)m_Variables[NameStrings.EUCCHPresentFlag].Value; }
            set { m_Variables[NameStrings.EUCCHPresentFlag].Value = value; }
        }

        
        #endregion

        /// <summary>
        /// Holds the sample block for the next run. The getter returns null until a segment is
        /// assigned, because ConstructVariables stores null here. SetInputData treats null as error
        /// 10006.
        /// </summary>
        [CategoryAttribute("Evm Handler Input Data")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> Data
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.Data].Value; }
            set { m_Variables[NameStrings.Data].Value = value; }
        }

        #region algorithm returns

        /// <summary>
        /// Result accessors have no setters. Their values are written only by ExecuteTask and by
        /// the clear methods, and they read the sentinel defaults until a run succeeds.
        /// </summary>
        [CategoryAttribute("Evm Handler Results")]
        public double GlobalRho
        {
            get { return (double)m_Variables[NameStrings.GlobalRho].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public double GlobalRmsEVM
        {
            get { return (double)m_Variables[NameStrings.GlobalRmsEVM].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public double GlobalPeakEVM
        {
            get { return (double)m_Variables[NameStrings.GlobalPeakEVM].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public double GlobalRmsMagnitudeError
        {
            get { return (double)m_Variables[NameStrings.GlobalRmsMagnitudeError].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public double GlobalPeakMagnitudeError
        {
            get { return (double)m_Variables[NameStrings.GlobalPeakMagnitudeError].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public double GlobalRmsPhaseError
        {
            get { return (double)m_Variables[NameStrings.GlobalRmsPhaseError].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public double GlobalPeakPhaseError
        {
            get { return (double)m_Variables[NameStrings.GlobalPeakPhaseError].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public double GlobalRmsFrequencyError
        {
            get { return (double)m_Variables[NameStrings.GlobalRmsFrequencyError].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public double GlobalIQOffset
        {
            get { return (double)m_Variables[NameStrings.GlobalIQOffset].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public float GlobalIqQuadratureSkewInDegs
        {
            get { return (float)m_Variables[NameStrings.GlobalIqQuadratureSkewInDegs].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public float GlobalIqGainImbalanceInDb
        {
            get { return (float)m_Variables[NameStrings.GlobalIqGainImbalanceInDb].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public float PeakCdeValue
        {
            get { return (float)m_Variables[NameStrings.PeakCdeValue].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public int PeakCdeCodeLevel
        {
            get { return (int)m_Variables[NameStrings.PeakCdeCodeLevel].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public int PeakCdeCodeIndex
        {
            get { return (int)m_Variables[NameStrings.PeakCdeCodeIndex].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public float PeakActiveCdeValue
        {
            get { return (float)m_Variables[NameStrings.PeakActiveCdeValue].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public int PeakActiveCdeCodeLevel
        {
            get { return (int)m_Variables[NameStrings.PeakActiveCdeCodeLevel].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public int PeakActiveCdeCodeIndex
        {
            get { return (int)m_Variables[NameStrings.PeakActiveCdeCodeIndex].Value; }
        }

        /// <summary>
        /// Returns the same segment object on every call. A run changes its contents and length in
        /// place, so a reference kept by a caller shows the data of later runs.
        /// </summary>
        [CategoryAttribute("Evm Handler Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> GlobalDecisionPointV
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.GlobalDecisionPointV].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> GlobalReferenceV
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.GlobalReferenceV].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> GlobalMagnitudeErrorV
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.GlobalMagnitudeErrorV].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> GlobalPhaseErrorV
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.GlobalPhaseErrorV].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> GlobalEVMV
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.GlobalEVMV].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> TdscdmaFilteredResampledSubFrameV
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.TdscdmaFilteredResampledSubFrameV].Value; }
        }


        /// <summary>
        /// Returns the array reference last stored under this key. That is either the algorithm's
        /// output array or an empty array set by ClearSOAResults or PutBebopVectorIntoVariable.
        /// </summary>
        [CategoryAttribute("Evm Handler Results")]
        public float[] TotalSignalPowerInDBmV
        {
            get { return (float[])m_Variables[NameStrings.TotalSignalPowerInDBmV].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public float[] TotalSignalMidAmblePowerInDBmV
        {
            get { return (float[])m_Variables[NameStrings.TotalSignalMidAmblePowerInDBmV].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public float[] TotalSignalLHDataPowerInDBmV
        {
            get { return (float[])m_Variables[NameStrings.TotalSignalLHDataPowerInDBmV].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public float[] TotalSignalRHDataPowerInDBmV
        {
            get { return (float[])m_Variables[NameStrings.TotalSignalRHDataPowerInDBmV].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public float[] TdscdmaSubFrameRoughTimingV
        {
            get { return (float[])m_Variables[NameStrings.TdscdmaSubFrameRoughTimingV].Value; }
        }


        [CategoryAttribute("Evm Handler Results")]
        public float[] TdscdmaAbsSubFrameRoughTimingV
        {
            get { return (float[])m_Variables[NameStrings.TdscdmaAbsSubFrameRoughTimingV].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public float[] ActiveSlotIndicatorV
        {
            get { return (float[])m_Variables[NameStrings.ActiveSlotIndicatorV].Value; }
        }

        /// <summary>
        /// After a successful run, with the phase estimate on, the entries lie in (-180, 180]. With
        /// it off, the array holds zeros.
        /// </summary>
        [CategoryAttribute("Evm Handler Results")]
        public float[] PhaseShiftV
        {
            get { return (float[])m_Variables[NameStrings.PhaseShiftV].Value; }
        }

        /// <summary>
        /// 0 either when the server reported nothing under "tdscdmaFailedFlowID" or after
        /// ClearAllResults.
        /// </summary>
        [CategoryAttribute("Evm Handler Results")]
        public int TdscdmaFailedFlowId
        {
            get { return (int)m_Variables[NameStrings.TdscdmaFailedFlowId].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public bool PassFail
        {
            get { return (bool)m_Variables[NameStrings.PassFail].Value; }
        }

        /// <summary>
        /// Values set by this class: 10000 setMediator, 10001 setMeasurement, 10002
        /// getParameterData, 10003 setParameterData, 10004 init, 10005 getOutputData, and 10006 for
        /// missing input or a failed setInputData. After a failed go(), it holds the server's own
        /// error code when that code is positive.
        /// </summary>
        [CategoryAttribute("Evm Handler Results")]
        public int BebopErrorId
        {
            get { return (int)m_Variables[NameStrings.BebopErrorId].Value; }
        }


        #endregion

        #endregion

        #endregion

        #region Hashtable Accessors

        // Use to retrieve the output data from the object. It is a reference to the object's m_outputData
        public Hashtable OutputData
        {
            // Exposes the live output table, not a copy. Its contents are replaced by
            // PrepareOutputData and getOutputData on each run and emptied by ClearAllResults.
            get
            {
                return m_outputData;
            }
        }

        #region code timer

        public CodeTimer.Timer CodeTimer
        {
            set
            {
                _timer = value;
            }
        }

        #endregion
        #endregion
        #region members
        /// <summary>
        /// Sets the capacity of the chip-based result buffers. Decision and reference points get
        /// MAX_CHIPS * 2 = 2000 floats, and magnitude, phase and EVM errors get 1000 each.
        /// </summary>
        private readonly int MAX_CHIPS = 1000;

        /// <summary>
        /// Sets the capacity of the resampled sub-frame buffer, MAX_POINTS * 2 = 1,000,000 floats.
        /// </summary>
        const int MAX_POINTS = 500000;
        /// <summary>
        /// Guards the parameter-table build in Apply, the result copy in ExecuteTask, and the flag
        /// and resource changes in Setup and the Enabled setter.
        /// </summary>
        object m_lock = new object();
        /// <summary>
        /// When true, the next Apply resends every parameter and calls init. It is set by Setup, by
        /// enabling, and by every failure path. Only a successful getOutputData clears it, so later
        /// Execute calls reuse the configured session and skip straight to the input.
        /// </summary>
        private bool m_needInit = true;
        // Essential: this is the complete input data that is passed to the bebop algorithm
        private Hashtable m_inputData = new Hashtable();
        /// <summary>
        /// The server fills this table in getParameterData, and Apply then overwrites it key by
        /// key. Keys that Apply does not write keep the values the server returned.
        /// </summary>
        private Hashtable m_parameterData = new Hashtable();

        // Essential: this is the complete output data that is sent back from the bebop algorithm
        private Hashtable m_outputData = new Hashtable();
        /// <summary>
        /// Carries success from one step to the next. Each step checks it before calling the
        /// server, so the first failure stops the rest of the chain for that Execute.
        /// </summary>
        private bool m_noError = true;

        /// <summary>
        /// Reused for every run. SetInputData points it at the Data segment and sets its type and
        /// length before each setInputData call.
        /// </summary>
        private Bebop.ManagedVector m_inputVector = new Bebop.ManagedVector();

        private CodeTimer.Timer _timer;

        // Arrays
        private Bebop.ManagedVector m_globalDesicionPointsManagedVector;
        private Bebop.ManagedVector m_globalReferencePointsManagedVector;
        private Bebop.ManagedVector m_globalMagErrorManagedVector;
        private Bebop.ManagedVector m_globalPhaseErrorManagedVector;
        private Bebop.ManagedVector m_globalEvmManagedVector;
        private Bebop.ManagedVector m_filteredResampledSubFrameManagedVector;

        #region arraySegment variables

        /// <summary>
        /// Buffers for the vector results. They are the same objects that
        /// ConstructArraySegmentVariables registers in m_Variables and PrepareOutputData wraps, so
        /// changes to one are seen through both routes. Their storage is reserved in
        /// OnAllocateArraySegments.
        /// </summary>
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_globalDesicionPointsArray = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_globalReferencePointsArray = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_globalMagErrorArray = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_globalPhaseErrorArray = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_globalEvmArray = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_filteredResampledSubFrameArray = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        #endregion
        #endregion

        #region constructors
        /// <summary>
        /// Builds the handler without a server. InitBebopInterface does nothing while
        /// BebopInterface is null.
        /// </summary>
        public TdBebopEvmHandler():base()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "TdBebopEvmHandler", "TdBebopEvmHandler");
            
        }
        /// <summary>
        /// Passes the server to the base class. Initialize and the Enabled setter later select the
        /// "TDSCDMA" mediator on it.
        /// </summary>
        public TdBebopEvmHandler(IBebopServer bebopServer) : base(bebopServer)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "TdBebopEvmHandler", "TdBebopEvmHandler");
            
        }
        #endregion

        #region initialization
        /// <summary>
        /// Registers every scalar, float[] and int[] setting and result with its default value. The
        /// ArraySegmentEx results are registered separately, in ConstructArraySegmentVariables. The
        /// default types here decide which casts the accessors can use.
        /// </summary>
        protected override void ConstructVariables()
        {
            // One empty float[] and one empty int[] instance are shared by all the vector keys
            // below. That is harmless while they stay zero-length, because they are replaced
            // rather than written into.
            float[] newSingleV = new float[0];
            int[] newIntV = new int[0];

            // Results start at the same sentinels that ClearCDEResults restores: negative infinity
            // for doubles and floats, and int.MinValue for code levels and indexes.
            m_Variables.Add(NameStrings.GlobalRho, double.NegativeInfinity);
            m_Variables.Add(NameStrings.GlobalRmsEVM, double.NegativeInfinity);
            m_Variables.Add(NameStrings.GlobalPeakEVM, double.NegativeInfinity);
            m_Variables.Add(NameStrings.GlobalRmsMagnitudeError, double.NegativeInfinity);
            m_Variables.Add(NameStrings.GlobalPeakMagnitudeError, double.NegativeInfinity);
            m_Variables.Add(NameStrings.GlobalRmsPhaseError, double.NegativeInfinity);
            m_Variables.Add(NameStrings.GlobalPeakPhaseError, double.NegativeInfinity);
            m_Variables.Add(NameStrings.GlobalRmsFrequencyError, double.NegativeInfinity);
            m_Variables.Add(NameStrings.GlobalIQOffset, double.NegativeInfinity);
            m_Variables.Add(NameStrings.GlobalIqQuadratureSkewInDegs, float.NegativeInfinity);
            m_Variables.Add(NameStrings.GlobalIqGainImbalanceInDb, float.NegativeInfinity);
            m_Variables.Add(NameStrings.PeakCdeValue, float.NegativeInfinity);
            m_Variables.Add(NameStrings.PeakCdeCodeLevel, int.MinValue);
            m_Variables.Add(NameStrings.PeakCdeCodeIndex, int.MinValue);
            m_Variables.Add(NameStrings.PeakActiveCdeValue, float.NegativeInfinity);
            m_Variables.Add(NameStrings.PeakActiveCdeCodeLevel, int.MinValue);
            m_Variables.Add(NameStrings.PeakActiveCdeCodeIndex, int.MinValue);


            m_Variables.Add(NameStrings.TotalSignalPowerInDBmV, newSingleV);
            m_Variables.Add(NameStrings.TotalSignalMidAmblePowerInDBmV, newSingleV);
            m_Variables.Add(NameStrings.TotalSignalLHDataPowerInDBmV, newSingleV);
            m_Variables.Add(NameStrings.TotalSignalRHDataPowerInDBmV, newSingleV);
            m_Variables.Add(NameStrings.TdscdmaSubFrameRoughTimingV, newSingleV);
            m_Variables.Add(NameStrings.TdscdmaAbsSubFrameRoughTimingV, newSingleV);
            m_Variables.Add(NameStrings.ActiveSlotIndicatorV, newSingleV);
            m_Variables.Add(NameStrings.PhaseShiftV, newSingleV);

            // Before any run, PassFail is false and both error fields are 0.
            m_Variables.Add(NameStrings.TdscdmaFailedFlowId, 0);
            m_Variables.Add(NameStrings.PassFail, false);
            m_Variables.Add(NameStrings.BebopErrorId, 0);

            //input variables from user
            m_Variables.Add(NameStrings.DisableFilterDelayTruncation, true);
            // The float suffixes are needed: without them these defaults would be stored as
            // doubles, and the (float) getters would throw.
            m_Variables.Add(NameStrings.Alpha, 0.22f);
            m_Variables.Add(NameStrings.SamplingFrequency, 7.5e+06f);
            m_Variables.Add(NameStrings.SignalChipRate, 1.28e+06f);
           
            m_Variables.Add(NameStrings.SpectralInversion, true);
            
            m_Variables.Add(NameStrings.Enable8PSKFeatures, false);
            m_Variables.Add(NameStrings.EnableHSDPAFeatures, true);


            m_Variables.Add(NameStrings.ModFormatIDMode, 0);
            m_Variables.Add(NameStrings.ModFormatUserEntryV, newIntV);
            m_Variables.Add(NameStrings.TdscdmaSubFrameNumberUnderTest, 0);
            m_Variables.Add(NameStrings.TdscdmaSubFrameUnderTest, 0);
            // The slot under test is text, so the default is the string "TS0", not a number.
            m_Variables.Add(NameStrings.TdscdmaSlotUnderTest, "TS0");
            m_Variables.Add(NameStrings.TdscdmaMaxUserNum, 0);
           
            m_Variables.Add(NameStrings.ActiveIDThresholdSettingMode, 0);
            m_Variables.Add(NameStrings.ActiveIDPowerThreshold, 0f);
            m_Variables.Add(NameStrings.TdscdmaScrambleCodeID, 0);
            m_Variables.Add(NameStrings.TdscdmaBaseMidAmbleID, 0);
            m_Variables.Add(NameStrings.PhaseRotateEstimateFlag, true);
            m_Variables.Add(NameStrings.FrequencyReference, 0);
            m_Variables.Add(NameStrings.UpDnSwitchPoint, 0);
            m_Variables.Add(NameStrings.TdscdmaDLPilotID, 0);
            m_Variables.Add(NameStrings.EvmIncludingIQOffset, true);
            m_Variables.Add(NameStrings.CompensateIQImb, false);
            m_Variables.Add(NameStrings.RRCFilter, true);
            m_Variables.Add(NameStrings.ReceiverMode, false);
            m_Variables.Add(NameStrings.UseMultiChannelEstimator, true);

            m_Variables.Add(NameStrings.TdscdmaMidAmbleDerivationDirection, false);
            m_Variables.Add(NameStrings.ActiveIDMode, 0);
            m_Variables.Add(NameStrings.ActiveStatusV, newIntV);
            m_Variables.Add(NameStrings.MidambleShiftPowerMode, 0);
            m_Variables.Add(NameStrings.MidambleShiftsCodeChannelEntryV, newIntV);
            m_Variables.Add(NameStrings.PhaseRotateCodeChannelEntryV, newSingleV);
            



            m_Variables.Add(NameStrings.TdscdmaSubFrameBoundaryStart, 0);
            m_Variables.Add(NameStrings.TdscdmaSubFrameOffset, 0);
            m_Variables.Add(NameStrings.TdscdmaSOADLPilotID, 0);
            m_Variables.Add(NameStrings.TdscdmaULPilotID, 0);
            m_Variables.Add(NameStrings.TdscdmaRelativeTimingReference, 0);
            m_Variables.Add(NameStrings.TdscdmaMaxUserNum0, 0);
            m_Variables.Add(NameStrings.TdscdmaMaxUserNum1, 0);
            m_Variables.Add(NameStrings.TdscdmaMaxUserNum2, 0);
            m_Variables.Add(NameStrings.TdscdmaMaxUserNum3, 0);
            m_Variables.Add(NameStrings.TdscdmaMaxUserNum4, 0);
            m_Variables.Add(NameStrings.TdscdmaMaxUserNum5, 0);
            m_Variables.Add(NameStrings.TdscdmaMaxUserNum6, 0);
            m_Variables.Add(NameStrings.ActiveSlotThresholdIndB, 0f);
            m_Variables.Add(NameStrings.NoPilot, false);
            m_Variables.Add(NameStrings.TDSCDMAMultiCarrierFilterOn, true);
            m_Variables.Add(NameStrings.MidambleShiftMode, 0);
            m_Variables.Add(NameStrings.MidambleShiftsUserEntryV, newIntV);
            m_Variables.Add(NameStrings.FrameTriggerOn, false);
            m_Variables.Add(NameStrings.FrameTriggerDelayInSeconds, 0f);
            m_Variables.Add(NameStrings.CarrierFreqShiftFlag, false);
            m_Variables.Add(NameStrings.CarrierFreqOffset, 0f);
            
            m_Variables.Add(NameStrings.EUCCHPresentFlag, true);
            m_Variables.Add(NameStrings.EUCCHLengthV, newIntV);
            
            // Data starts as null, so an Execute before a caller assigns a segment ends with
            // BebopErrorId 10006.
            m_Variables.Add(NameStrings.Data, null);
        }

        /// <summary>
        /// Called when the handler is disabled. It empties the input, parameter and output tables
        /// and clears the error flag, so the next enable starts from a blank session.
        /// </summary>
        private void ClearBebopInterface()
        {
            m_noError = true;
            m_inputData.Clear();
            m_parameterData.Clear();
            m_outputData.Clear();
        }

        /// <summary>
        /// Resets every vector and scalar result, sets PassFail to false and the failed flow id to
        /// 0, and empties the output table. BebopErrorId is not touched, so the failure code stays
        /// readable after a failed run.
        /// </summary>
        public void ClearAllResults()
        {
            ClearSOAResults();
            ClearCDEResults();
            m_Variables[NameStrings.PassFail].Value = false;
            m_Variables[NameStrings.TdscdmaFailedFlowId].Value = 0;
            m_outputData.Clear();
        }
        /// <summary>
        /// After the base allocation, requests fixed-capacity storage for each result segment and
        /// then resizes it to length zero. Buffers therefore start empty while keeping their
        /// capacity: 2000 floats for decision and reference points, 1000 for each error vector, and
        /// 1,000,000 for the resampled sub-frame.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);

            AllocSegment(m_globalDesicionPointsArray, MAX_CHIPS * 2).Resize(0);
            AllocSegment(m_globalReferencePointsArray, MAX_CHIPS * 2).Resize(0);
            AllocSegment(m_globalMagErrorArray, MAX_CHIPS).Resize(0);
            AllocSegment(m_globalPhaseErrorArray, MAX_CHIPS).Resize(0);

            AllocSegment(m_globalEvmArray, MAX_CHIPS).Resize(0);
            AllocSegment(m_filteredResampledSubFrameArray, MAX_POINTS * 2).Resize(0); 
            
        }
        #region construct variables
        /// <summary>
        /// Called from Initialize. It creates the ManagedVector wrappers and registers the segment
        /// objects themselves as the values of the vector result keys, so accessors such as
        /// GlobalEVMV return these exact buffers.
        /// </summary>
        private void ConstructArraySegmentVariables()
        {
            m_globalDesicionPointsManagedVector = new Bebop.ManagedVector();
            m_globalReferencePointsManagedVector = new Bebop.ManagedVector();
            m_globalMagErrorManagedVector = new Bebop.ManagedVector();
            m_globalPhaseErrorManagedVector = new Bebop.ManagedVector();
            m_globalEvmManagedVector = new Bebop.ManagedVector();
            m_filteredResampledSubFrameManagedVector = new Bebop.ManagedVector();

            m_Variables.Add(NameStrings.GlobalDecisionPointV, m_globalDesicionPointsArray);
            m_Variables.Add(NameStrings.GlobalReferenceV, m_globalReferencePointsArray);
            m_Variables.Add(NameStrings.GlobalMagnitudeErrorV, m_globalMagErrorArray);
            m_Variables.Add(NameStrings.GlobalPhaseErrorV, m_globalPhaseErrorArray);
            m_Variables.Add(NameStrings.GlobalEVMV, m_globalEvmArray);
            m_Variables.Add(NameStrings.TdscdmaFilteredResampledSubFrameV, m_filteredResampledSubFrameArray);
        }
        #endregion

        #region clear result variables
        /// <summary>
        /// Restores the scalar results to their sentinels and shrinks five of the segment buffers
        /// to zero length. The resampled sub-frame segment is emptied in ClearSOAResults instead.
        /// </summary>
        private void ClearCDEResults()
        {
            m_Variables[NameStrings.GlobalRho].Value = double.NegativeInfinity;

            m_Variables[NameStrings.GlobalRmsEVM].Value = double.NegativeInfinity;
            m_Variables[NameStrings.GlobalPeakEVM].Value = double.NegativeInfinity;
            m_Variables[NameStrings.GlobalRmsMagnitudeError].Value = double.NegativeInfinity;
            m_Variables[NameStrings.GlobalPeakMagnitudeError].Value = double.NegativeInfinity;
            m_Variables[NameStrings.GlobalRmsPhaseError].Value = double.NegativeInfinity;
            m_Variables[NameStrings.GlobalPeakPhaseError].Value = double.NegativeInfinity;
            m_Variables[NameStrings.GlobalRmsFrequencyError].Value = double.NegativeInfinity;
            m_Variables[NameStrings.GlobalIQOffset].Value = double.NegativeInfinity;
            m_Variables[NameStrings.GlobalIqQuadratureSkewInDegs].Value = float.NegativeInfinity;
            m_Variables[NameStrings.GlobalIqGainImbalanceInDb].Value = float.NegativeInfinity;
            m_Variables[NameStrings.PeakCdeValue].Value = float.NegativeInfinity;
            m_Variables[NameStrings.PeakCdeCodeLevel].Value = int.MinValue;
            m_Variables[NameStrings.PeakCdeCodeIndex].Value = int.MinValue;

            m_Variables[NameStrings.PeakActiveCdeValue].Value = float.NegativeInfinity;
            m_Variables[NameStrings.PeakActiveCdeCodeLevel].Value = int.MinValue;
            m_Variables[NameStrings.PeakActiveCdeCodeIndex].Value = int.MinValue;

            #region arraySegment variables

            m_globalDesicionPointsArray.Resize(0);
            m_globalReferencePointsArray.Resize(0);
            m_globalMagErrorArray.Resize(0);
            m_globalPhaseErrorArray.Resize(0);
            m_globalEvmArray.Resize(0);
            #endregion
        }
        /// <summary>
        /// Replaces every float[] result with a shared empty array.
        /// </summary>
        private void ClearSOAResults()
        {
            float[] newSingleV = new float[0];

            // Goes through the property, so it relies on Initialize having registered the segment
            // under this key.
            TdscdmaFilteredResampledSubFrameV.Resize(0);

            m_Variables[NameStrings.TotalSignalPowerInDBmV].Value = newSingleV;
            m_Variables[NameStrings.TotalSignalMidAmblePowerInDBmV].Value = newSingleV;
            m_Variables[NameStrings.TotalSignalLHDataPowerInDBmV].Value = newSingleV;
            m_Variables[NameStrings.TotalSignalRHDataPowerInDBmV].Value = newSingleV;
            m_Variables[NameStrings.TdscdmaSubFrameRoughTimingV].Value = newSingleV;
            m_Variables[NameStrings.TdscdmaAbsSubFrameRoughTimingV].Value = newSingleV;
            m_Variables[NameStrings.ActiveSlotIndicatorV].Value = newSingleV;
            m_Variables[NameStrings.PhaseShiftV].Value = newSingleV;


        }

        #endregion
        #endregion

        #region set and excute functions

        /// <summary>
        /// Configures the server for the measurement. It selects "CDEI", reads the server's
        /// parameter table, overwrites it from m_Variables, writes it back and calls init. The
        /// whole pass runs only when m_needInit is true. Each server call that fails sets m_noError
        /// false and records its BebopErrorId, and the later steps are skipped through the
        /// m_noError and m_Aborted checks.
        /// </summary>
        private void Apply()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo,"Apply","TdBebopEvmHandler");
            // These two fields are reset on every Apply, before the early return. Each Execute
            // therefore starts with no error code and a failing verdict until ExecuteTask decides
            // otherwise.
            m_Variables[NameStrings.BebopErrorId].Value = 0;
            m_Variables[NameStrings.PassFail].Value = false;

            // Once a run has succeeded, the server is already configured, so parameter changes
            // made since then are not sent until Setup, enabling or a failure sets m_needInit
            // again.
            if (m_needInit == false)
            {                
                return;
            }

            // set algorithm
            m_noError = BebopInterface.setMeasurement("CDEI");
            // A failed measurement selection records 10001.
            if (!m_noError)
            {
                m_Variables[NameStrings.BebopErrorId].Value = 10001;
                int errorCode = BebopInterface.reportError();
                System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Apply", "TdBebopEvmHandler");
            }

            // The table is emptied and refilled by the server. Vector parameters are then read
            // back from it as ManagedVector objects, which PutVariableIntoBebopVector and the
            // phase-rotate branch fill in place.
            m_parameterData.Clear();
            m_noError = BebopInterface.getParameterData(m_parameterData, true);
            if (!m_noError)
            {
                m_Variables[NameStrings.BebopErrorId].Value = 10002;
                int errorCode = BebopInterface.reportError();
                System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Apply", "TdBebopEvmHandler");
            }

            // Parameters are written only when neither an abort nor an earlier failure has
            // occurred.
            if (!m_Aborted && m_noError)
            {
                // The table is built under m_lock, so the Enabled setter and Setup cannot change
                // resources or flags in the middle of a parameter pass.
                lock (m_lock)
                {
                    // set parameter for algorithm
                    #region algorithm input from MSAB

                    m_parameterData["tdscdmaSubFrameBoundaryStart"] = m_Variables[NameStrings.TdscdmaSubFrameBoundaryStart].Value;
                    m_parameterData["tdscdmaSubFrameOffset"] = m_Variables[NameStrings.TdscdmaSubFrameOffset].Value;
                    // The same algorithm key is written again below from TdscdmaDLPilotID. That
                    // later value replaces this one before setParameterData.
                    m_parameterData["tdscdmaDLPilotID"] = m_Variables[NameStrings.TdscdmaSOADLPilotID].Value;
                    m_parameterData["tdscdmaULPilotID"] = m_Variables[NameStrings.TdscdmaULPilotID].Value;
                    m_parameterData["tdscdmaRelativeTimingReference"] = m_Variables[NameStrings.TdscdmaRelativeTimingReference].Value;
                    m_parameterData["tdscdmaMaxUserNum0"] = m_Variables[NameStrings.TdscdmaMaxUserNum0].Value;
                    m_parameterData["tdscdmaMaxUserNum1"] = m_Variables[NameStrings.TdscdmaMaxUserNum1].Value;
                    m_parameterData["tdscdmaMaxUserNum2"] = m_Variables[NameStrings.TdscdmaMaxUserNum2].Value;
                    m_parameterData["tdscdmaMaxUserNum3"] = m_Variables[NameStrings.TdscdmaMaxUserNum3].Value;
                    m_parameterData["tdscdmaMaxUserNum4"] = m_Variables[NameStrings.TdscdmaMaxUserNum4].Value;
                    m_parameterData["tdscdmaMaxUserNum5"] = m_Variables[NameStrings.TdscdmaMaxUserNum5].Value;
                    m_parameterData["tdscdmaMaxUserNum6"] = m_Variables[NameStrings.TdscdmaMaxUserNum6].Value;
                    m_parameterData["activeSlotThresholdIndB"] = m_Variables[NameStrings.ActiveSlotThresholdIndB].Value;
                    m_parameterData["noPilot"] = m_Variables[NameStrings.NoPilot].Value;
                    m_parameterData["TDSCDMAMultiCarrierFilterOn"] = m_Variables[NameStrings.TDSCDMAMultiCarrierFilterOn].Value;
                    m_parameterData["midambleShiftMode"] = m_Variables[NameStrings.MidambleShiftMode].Value;
                    // The user's midamble shift list is sent only in mode 1. In any other mode,
                    // the server's existing "midambleShiftsUserEntryV" stays as returned.
                    if (MidambleShiftMode == 1)
                    {
                        PutVariableIntoBebopVector(NameStrings.MidambleShiftsUserEntryV, "midambleShiftsUserEntryV");
                    }
                    m_parameterData["frameTriggerOn"] = m_Variables[NameStrings.FrameTriggerOn].Value;
                    m_parameterData["frameTriggerDelayInSeconds"] = m_Variables[NameStrings.FrameTriggerDelayInSeconds].Value;
                    m_parameterData["carrierFreqShiftFlag"] = m_Variables[NameStrings.CarrierFreqShiftFlag].Value;
                    m_parameterData["carrierFreqOffset"] = m_Variables[NameStrings.CarrierFreqOffset].Value;
                    

                    #endregion


                    #region algorithm input from user
                    m_parameterData["disableFilterDelayTruncation"] = m_Variables[NameStrings.DisableFilterDelayTruncation].Value;
                    m_parameterData["alpha"] = m_Variables[NameStrings.Alpha].Value;
                    m_parameterData["samplingFrequency"] = m_Variables[NameStrings.SamplingFrequency].Value;
                    m_parameterData["signalChipRate"] = m_Variables[NameStrings.SignalChipRate].Value;
                    
                    m_parameterData["spectralInversion"] = m_Variables[NameStrings.SpectralInversion].Value;
                    
                    m_parameterData["enable8PSKFeatures"] = m_Variables[NameStrings.Enable8PSKFeatures].Value;
                    m_parameterData["enableHSDPAFeatures"] = m_Variables[NameStrings.EnableHSDPAFeatures].Value;
                    // The modulation format mode, the user format list and the E-UCCH settings are
                    // forwarded only when EnableHSDPAFeatures is true. Otherwise those keys keep
                    // the server's values.
                    if (EnableHSDPAFeatures)
                    {
                        m_parameterData["modFormatIDMode"] = m_Variables[NameStrings.ModFormatIDMode].Value;
                        // Only mode 9 also sends the per-entry format list.
                        if (ModFormatIDMode == 9)
                        {
                            PutVariableIntoBebopVector(NameStrings.ModFormatUserEntryV, "modFormatUserEntryV");
                        }
                        m_parameterData["eUCCHPresentFlag"] = m_Variables[NameStrings.EUCCHPresentFlag].Value;
                        // Sent even when EUCCHPresentFlag is false. With the default empty int[],
                        // the server receives a zero-length vector.
                        PutVariableIntoBebopVector(NameStrings.EUCCHLengthV, "eUCCHLengthV");
                    }
                    m_parameterData["tdscdmaSubFrameNumberUnderTest"] = m_Variables[NameStrings.TdscdmaSubFrameNumberUnderTest].Value;
                    m_parameterData["tdscdmaSubFrameUnderTest"] = m_Variables[NameStrings.TdscdmaSubFrameUnderTest].Value;
                    m_parameterData["tdscdmaSlotUnderTest"] = m_Variables[NameStrings.TdscdmaSlotUnderTest].Value;
                    m_parameterData["tdscdmaMaxUserNum"] = m_Variables[NameStrings.TdscdmaMaxUserNum].Value;
                    m_parameterData["activeIDThresholdSettingMode"] = m_Variables[NameStrings.ActiveIDThresholdSettingMode].Value;
                    m_parameterData["activeIDPowerThreshold"] = m_Variables[NameStrings.ActiveIDPowerThreshold].Value;
                    m_parameterData["tdscdmaScrambleCodeID"] = m_Variables[NameStrings.TdscdmaScrambleCodeID].Value;
                    m_parameterData["tdscdmaBaseMidAmbleID"] = m_Variables[NameStrings.TdscdmaBaseMidAmbleID].Value;
                    m_parameterData["activeIDMode"] = m_Variables[NameStrings.ActiveIDMode].Value;
                    // The user's activity list is sent only when ActiveIDMode is 1.
                    if (ActiveIDMode == 1)
                    {
                        PutVariableIntoBebopVector(NameStrings.ActiveStatusV, "activeFlagUserEntryV");
                    }
                    m_parameterData["midambleShiftPowerMode"] = m_Variables[NameStrings.MidambleShiftPowerMode].Value;
                    // The code-channel midamble shifts are sent only when MidambleShiftPowerMode
                    // is 1.
                    if (MidambleShiftPowerMode == 1)
                    {
                        PutVariableIntoBebopVector(NameStrings.MidambleShiftsCodeChannelEntryV, "midambleShiftsCodeChannelEntryV");
                    }
                    m_parameterData["frequencyReference"] = m_Variables[NameStrings.FrequencyReference].Value;
                    m_parameterData["UpDnSwitchPoint"] = m_Variables[NameStrings.UpDnSwitchPoint].Value;
                    // This assignment replaces the value stored earlier under "tdscdmaDLPilotID"
                    // from TdscdmaSOADLPilotID, so the user setting is the one the algorithm
                    // receives.
                    m_parameterData["tdscdmaDLPilotID"] = m_Variables[NameStrings.TdscdmaDLPilotID].Value;
                    m_parameterData["evmIncludingIQOffset"] = m_Variables[NameStrings.EvmIncludingIQOffset].Value;
                    m_parameterData["compensateIQImb"] = m_Variables[NameStrings.CompensateIQImb].Value;
                    // Inverted, because the algorithm takes a skip flag: RRCFilter true gives
                    // skipRxFilter false, and RRCFilter false gives skipRxFilter true.
                    m_parameterData["skipRxFilter"] = !(bool)m_Variables[NameStrings.RRCFilter].Value;
                    m_parameterData["receiverMode"] = m_Variables[NameStrings.ReceiverMode].Value;
                    m_parameterData["useMultiChannelEstimator"] = m_Variables[NameStrings.UseMultiChannelEstimator].Value;
                    m_parameterData["tdscdmaMidAmbleDerivationDirection"] = m_Variables[NameStrings.TdscdmaMidAmbleDerivationDirection].Value;
                    m_parameterData["phaseRotateEstimateFlag"] = m_Variables[NameStrings.PhaseRotateEstimateFlag].Value;

                    // With the estimate on, the algorithm gets a zero vector the same length as
                    // the user's entries, so its estimate is not seeded by user values. For
                    // example, 3 user entries give {0, 0, 0}. This branch needs the server's table
                    // to hold a ManagedVector under "phaseRotateCodeChannelEntryV".
                    if ((bool)m_parameterData["phaseRotateEstimateFlag"])
                    {
                        ManagedVector paramPhaseRotatecodeChannelEntryV = (ManagedVector)m_parameterData["phaseRotateCodeChannelEntryV"];
                        float[] managedVectorData = (float[])m_Variables[NameStrings.PhaseRotateCodeChannelEntryV].Value;
                        float[] dataBufferV = new float[managedVectorData.Length];
                        for (int index = 0; index < dataBufferV.Length; ++index)
                            dataBufferV[index] = 0.0f;
                        paramPhaseRotatecodeChannelEntryV.Data = dataBufferV;
                        paramPhaseRotatecodeChannelEntryV.Length = dataBufferV.Length;
                        paramPhaseRotatecodeChannelEntryV.DataStartIndex = 0;
                    }
                    else
                    {
                        // With the estimate off, the user's per-channel rotations are copied into
                        // the server's vector as they are.
                        PutVariableIntoBebopVector(NameStrings.PhaseRotateCodeChannelEntryV, "phaseRotateCodeChannelEntryV");
                        
                    }
                    #endregion
                    
                    // An exception from setParameterData is caught and turned into m_noError =
                    // false. In that case BebopErrorId keeps the 0 set at the top of Apply, unlike
                    // the 10003 recorded for a false return.
                    try
                    {
                        m_noError = BebopInterface.setParameterData(m_parameterData);
                        if (!m_noError)
                        {
                            m_Variables[NameStrings.BebopErrorId].Value = 10003;
                            int errorCode = BebopInterface.reportError();
                            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Apply", "TdBebopEvmHandler");
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, ex.Message, "TdBebopEvmHandler");
                        m_noError = false;
                    }

                }
            }
            // init runs only after the parameters were written successfully. Its failure records
            // 10004.
            if (!m_Aborted && m_noError)
            {
                m_noError = BebopInterface.init();
                if (!m_noError)
                {
                    m_Variables[NameStrings.BebopErrorId].Value = 10004;
                    int errorCode = BebopInterface.reportError();
                    System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Apply", "TdBebopEvmHandler");
                }

            }


        }
        /// <summary>
        /// Hands the current Data segment to the server as "variableSampledV". A failure left by
        /// Apply makes it return at once and only sets m_needInit, so the next Execute reconfigures
        /// from scratch.
        /// </summary>
        private void SetInputData()
        {
            if (!m_noError)
            {
                System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetInputData find error", "TdBebopEvmHandler");                
                m_needInit = true;
                return;
            }

            // The as-cast yields null both when Data was never set and when it holds another type.
            // Both cases are reported as 10006.
            Agilent.Common.MemoryManager.ArraySegmentEx<float> symbolV = m_Variables[NameStrings.Data].Value as Agilent.Common.MemoryManager.ArraySegmentEx<float>;

            if (symbolV == null)
            {
                m_needInit = true;
                m_noError = false;
                m_Variables[NameStrings.BebopErrorId].Value = 10006;
                return;
            }

            int size = symbolV.Length;
            
            // The segment is referenced, not copied, here. Length is the segment's float count,
            // and the vector is marked as "Complex" data.
            m_inputVector.Data = symbolV;
            m_inputVector.Type = "Complex";
            m_inputVector.Length = size;            
            object algoArgs = m_inputVector;
            // A false return from setInputData is also recorded as 10006, the same code used for
            // missing input.
            m_noError = BebopInterface.setInputData("variableSampledV", algoArgs);
            
            if (!m_noError)
            {
                m_Variables[NameStrings.BebopErrorId].Value = 10006;
                int errorCode = BebopInterface.reportError();
                System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetInputData", "TdBebopEvmHandler");
            }            

        }
        /// <summary>
        /// Runs the measurement and copies its outputs into m_Variables. It reselects "CDEI", calls
        /// go(), and then fetches outputs into the table PrepareOutputData has filled. OnCompleted
        /// is raised on every path except an abort noticed after the fetch. Any failure clears all
        /// results and sets PassFail false.
        /// </summary>
        private void ExecuteTask()
        {
            #region prepare output

            // Becomes false when go() fails. The output fetch still runs, but then only the failed
            // flow id is copied.
            bool hasResultB = true;
            #endregion

            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "TdBebopEvmHandler");
            // An abort raised before this step clears the results and still signals completion, so
            // waiting callers are released.
            if (m_Aborted)
            {
                System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "TdBebopEvmHandler");
                ClearAllResults();
                OnCompleted();
                return;
            }

            // A failure from Apply or SetInputData ends here. Results are cleared and m_needInit
            // is set, so the next Execute redoes the whole configuration.
            if (!m_noError)
            {
                System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask find error", "TdBebopEvmHandler");
                m_needInit = true;
                m_Variables[NameStrings.PassFail].Value = false;
                ClearAllResults();
                OnCompleted();
                return;
            }

            if (m_noError)
            {
                // The measurement is selected again even when Apply skipped its parameter pass.
                m_noError = BebopInterface.setMeasurement("CDEI");
                if (!m_noError)
                {
                    System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask set cdei error", "TdBebopEvmHandler");
                    m_Variables[NameStrings.BebopErrorId].Value = 10001;
                    int errorCode = BebopInterface.reportError();
                    m_Variables[NameStrings.PassFail].Value = false;
                    ClearAllResults();
                    OnCompleted();
                    return;
                }                

                // Runs the algorithm on the input set by SetInputData.
                m_noError = BebopInterface.go();

                if (!m_noError)
                {
                    System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask go cdei error", "TdBebopEvmHandler");
                    int errorCode = BebopInterface.reportError();
                    // The server's code replaces BebopErrorId only when it is positive. Otherwise
                    // the 0 set by Apply remains, with PassFail false.
                    if (errorCode > 0)
                        m_Variables[NameStrings.BebopErrorId].Value = errorCode;
                    m_Variables[NameStrings.PassFail].Value = false;
                    ClearAllResults();
                    hasResultB = false;
                }
                else
                {
                    // PassFail becomes true as soon as go() succeeds. The branches below can still
                    // set it back to false.
                    m_Variables[NameStrings.PassFail].Value = true;
                    m_Variables[NameStrings.BebopErrorId].Value = 0;
                }

                
                // The output table is rebuilt and fetched even after a failed go(). getOutputData
                // receives the table already holding the result buffers under their algorithm
                // names.
                PrepareOutputData();
                // Get output
                m_noError = BebopInterface.getOutputData(m_outputData, true);
                
                // An abort noticed after the fetch discards the results. The return further down
                // then skips OnCompleted.
                if (m_Aborted)
                {
                    System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "TdBebopEvmHandler");
                    ClearAllResults();
                }
                else if (!m_noError)
                {
                    // A failed output fetch records 10005 and forces a full reconfiguration on the
                    // next Execute.
                    System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask failed in CDE", "TdBebopEvmHandler");

                    m_Variables[NameStrings.BebopErrorId].Value = 10005;
                    int errorCode = BebopInterface.reportError();
                    m_Variables[NameStrings.PassFail].Value = false;
                    ClearAllResults();
                    m_needInit = true;
                }
                else
                {
                    // Only this path clears m_needInit. The next Execute then skips the parameter
                    // pass and init and goes straight to new input.
                    m_needInit = false;

                    #region copy memory
                    lock (m_lock)
                    {
                        // Read outside the hasResultB check, so a failed go() can still report
                        // which flow failed.
                        m_Variables[NameStrings.TdscdmaFailedFlowId].Value = GetIntFromBebop ("tdscdmaFailedFlowID");                        
                        if (hasResultB)
                        {
                            #region global measurement                            
                            // Each getter substitutes its default when the key is absent: negative
                            // infinity for doubles and floats, and 0 for ints.
                            m_Variables[NameStrings.GlobalRho].Value = GetDoubleFromBebop("globalRho");                            
                            #region rms peak err                           
                            m_Variables[NameStrings.GlobalRmsEVM].Value = GetDoubleFromBebop("globalRmsEVM");
                            m_Variables[NameStrings.GlobalPeakEVM].Value = GetDoubleFromBebop("globalPeakEVM");
                            m_Variables[NameStrings.GlobalRmsMagnitudeError].Value = GetDoubleFromBebop("globalRmsMagnitudeError");
                            m_Variables[NameStrings.GlobalPeakMagnitudeError].Value = GetDoubleFromBebop("globalPeakMagnitudeError");
                            m_Variables[NameStrings.GlobalRmsPhaseError].Value = GetDoubleFromBebop("globalRmsPhaseError");
                            m_Variables[NameStrings.GlobalPeakPhaseError].Value = GetDoubleFromBebop("globalPeakPhaseError");
                            m_Variables[NameStrings.GlobalRmsFrequencyError].Value = GetDoubleFromBebop("globalRmsFrequencyError");
                            m_Variables[NameStrings.GlobalIQOffset].Value = GetDoubleFromBebop("globalIQOffset");
                            m_Variables[NameStrings.GlobalIqQuadratureSkewInDegs].Value = GetFloatFromBebop("globalIqQuadratureSkewInDegs");
                            m_Variables[NameStrings.GlobalIqGainImbalanceInDb].Value = GetFloatFromBebop("globalIqGainImbalanceInDb");
                            #endregion
                            #region cde peak
                            m_Variables[NameStrings.PeakCdeValue].Value = GetFloatFromBebop("peakCdeValue");
                            m_Variables[NameStrings.PeakCdeCodeLevel].Value = GetIntFromBebop("peakCdeCodeLevel");
                            m_Variables[NameStrings.PeakCdeCodeIndex].Value = GetIntFromBebop("peakCdeCodeIndex");
                            m_Variables[NameStrings.PeakActiveCdeValue].Value = GetFloatFromBebop("peakActiveCdeValue");
                            m_Variables[NameStrings.PeakActiveCdeCodeLevel].Value = GetIntFromBebop("peakActiveCdeCodeLevel");
                            m_Variables[NameStrings.PeakActiveCdeCodeIndex].Value = GetIntFromBebop("peakActiveCdeCodeIndex");
                            #endregion
                            #endregion
                            #region arrays
                            // all arrays
                            PutBebopVectorIntoVariable(NameStrings.TotalSignalPowerInDBmV, "totalSignalPowerInDBmV");                            
                            // These calls store the algorithm's arrays by reference. A key that is
                            // missing or does not hold float data leaves an empty array instead.
                            PutBebopVectorIntoVariable(NameStrings.TotalSignalMidAmblePowerInDBmV, "totalSignalMidAmblePowerInDBmV");                            
                            PutBebopVectorIntoVariable(NameStrings.TotalSignalLHDataPowerInDBmV, "totalSignalLHDataPowerInDBmV");

                            PutBebopVectorIntoVariable(NameStrings.TotalSignalRHDataPowerInDBmV, "totalSignalRHDataPowerInDBmV");                            
                            PutBebopVectorIntoVariable(NameStrings.TdscdmaSubFrameRoughTimingV, "tdscdmaSubFrameRoughTimingV");                            
                            PutBebopVectorIntoVariable(NameStrings.TdscdmaAbsSubFrameRoughTimingV, "tdscdmaAbsSubFrameRoughTimingV");

                            PutBebopVectorIntoVariable(NameStrings.ActiveSlotIndicatorV, "activeSlotIndicatorV");
                            // With the estimate on, PhaseShiftV receives the algorithm's
                            // per-channel estimate and is wrapped in place, so the array held in
                            // the variable is changed directly.
                            if (PhaseRotateEstimateFlag)
                            {                                
                                PutBebopVectorIntoVariable(NameStrings.PhaseShiftV, "phaseRotateCodeChannelEntryEstimateV");
                                float[] phaseErrorV = m_Variables[NameStrings.PhaseShiftV].Value as float[];

                                if (phaseErrorV != null)
                                {
                                    for (int i = 0; i < phaseErrorV.Length; i++)
                                    {
                                        // The % operator keeps the sign of its left operand, hence
                                        // the two corrections. Worked values: 370 gives 10, 190
                                        // gives -170, -190 gives 170, and -180 gives 180. The
                                        // result lies in (-180, 180].
                                        float phase =phaseErrorV[i];
                                        // [-180,180]
                                        phase = phase % 360;
                                        if (phase > 180)
                                            phase = phase - 360;
                                        else if( phase <= -180)
                                            phase = phase + 360;
                                        
                                        phaseErrorV[i] = phase;
                                    }
                                }
                            }
                            else
                            {
                                
                                float[] phaseShiftV = m_Variables[NameStrings.PhaseShiftV].Value as float[];

                                // When the phase estimate is off, PhaseShiftV is forced to exactly
                                // 31 zeros. Readers can therefore rely on that length in this
                                // mode; an array of 31 left from an earlier run is zeroed in place.
                                if (phaseShiftV == null || phaseShiftV.Length != 31)
                                {
                                    phaseShiftV = new float[31];
                                }
                                for (int i = 0; i < phaseShiftV.Length; i++)
                                {
                                    phaseShiftV[i] = 0;
                                }

                                m_Variables[NameStrings.PhaseShiftV].Value = phaseShiftV;
                            }
                            #endregion
                        }
                    }

                    #endregion
                }
            }

            // An abort at this point returns without OnCompleted. The results were already cleared
            // in the abort branch above.
            if (m_Aborted)
            {
                System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "TdBebopEvmHandler");
                return;
            }

            // Completion is signalled after the copy under m_lock has finished, so listeners read
            // the new values.
            OnCompleted();
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "TdBebopEvmHandler");
        }
        #endregion

        /// <summary>
        /// Rebuilds the output table for getOutputData. Each segment buffer is wrapped in its
        /// ManagedVector, shrunk to zero length, and added under the algorithm's output name.
        /// Through these wrappers, m_Variables and the output table share the same buffers.
        /// </summary>
        private void PrepareOutputData()
        {
            // Hashtable.Add throws on a duplicate key, so the table must be emptied before the six
            // vectors are added again.
            m_outputData.Clear();

            #region parepare arraySegment to Managed array

            // The wrappers must already exist, so ConstructArraySegmentVariables (through
            // Initialize) has to run before the first Execute.
            m_globalDesicionPointsManagedVector.Data = m_globalDesicionPointsArray;
            m_globalReferencePointsManagedVector.Data = m_globalReferencePointsArray;
            m_globalMagErrorManagedVector.Data = m_globalMagErrorArray;
            m_globalPhaseErrorManagedVector.Data = m_globalPhaseErrorArray;
            m_globalEvmManagedVector.Data = m_globalEvmArray;
            m_filteredResampledSubFrameManagedVector.Data = m_filteredResampledSubFrameArray;

            // Lengths are set to zero before the fetch, so a vector the algorithm does not fill
            // reads as empty, not as the previous run's data.
            m_globalDesicionPointsArray.Resize(0);
            m_globalReferencePointsArray.Resize(0);
            m_globalMagErrorArray.Resize(0);
            m_globalPhaseErrorArray.Resize(0);
            m_globalEvmArray.Resize(0);
            m_filteredResampledSubFrameArray.Resize(0);

            #endregion

            #region adding handler resource vector to output hash table
            // handler resource vectors          
            m_outputData.Add("globalDecisionPointV", m_globalDesicionPointsManagedVector);
            // These names must match the algorithm's output names exactly, or the buffers will not
            // be tied to the results.
            m_outputData.Add("globalReferenceV", m_globalReferencePointsManagedVector);
            m_outputData.Add("globalMagnitudeErrorV", m_globalMagErrorManagedVector);
            m_outputData.Add("globalPhaseErrorV", m_globalPhaseErrorManagedVector);
            m_outputData.Add("globalEVMV", m_globalEvmManagedVector);
            m_outputData.Add("tdscdmaFilteredResampledSubFrameV", m_filteredResampledSubFrameManagedVector);
            #endregion
        }

        #region Get Bebop Data
        /// <summary>
        /// Hashtable's indexer returns null for an absent key, which maps to negative infinity. A
        /// present value must be a boxed double: a boxed float or int would make the unboxing cast
        /// throw.
        /// </summary>
        private double GetDoubleFromBebop(string bebopString)
        {
            if (m_outputData[bebopString] == null)
            {
                return double.NegativeInfinity;
            }
            else
            {
                return (double)m_outputData[bebopString];
            }
        }
        /// <summary>
        /// Same rule as the double version: absent gives negative infinity, and the boxed value
        /// must be exactly a float.
        /// </summary>
        private float GetFloatFromBebop(string bebopString)
        {
            if (m_outputData[bebopString] == null)
            {
                return float.NegativeInfinity;
            }
            else
            {
                return (float)m_outputData[bebopString];
            }
        }
        /// <summary>
        /// An absent key gives 0, not the int.MinValue sentinel that ClearCDEResults uses. A run
        /// whose output lacks a peak code index therefore reports 0.
        /// </summary>
        private int GetIntFromBebop(string bebopString)
        {
            if (m_outputData[bebopString] == null)
            {
                return 0;
            }
            else
            {
                return (int)m_outputData[bebopString];
            }
        }

        /// <summary>
        /// Copies an int[] or float[] setting into the float buffer of the server's ManagedVector
        /// under bebopString. The existing buffer is reused when its length matches; otherwise a
        /// new one is allocated. Values of any other type are ignored.
        /// </summary>
        private void PutVariableIntoBebopVector(string variableKey, string bebopString)
        {
            if (m_Variables[variableKey].Value is int[])
            {
                int[] managedVectorData = (int[])m_Variables[variableKey].Value;
                Bebop.ManagedVector paramEUCCHLengthV = (Bebop.ManagedVector)m_parameterData[bebopString];
                // If the server's parameter table has no vector under this name, the setting is
                // skipped without an error.
                if (paramEUCCHLengthV == null) return;
                float[] dataBufferV;
                // The buffer is replaced whenever the lengths differ. For example, a 4-entry
                // setting meeting a 2-entry server vector gets a new 4-float buffer.
                if (paramEUCCHLengthV.Data == null || paramEUCCHLengthV.Length != managedVectorData.Length)
                {
                    dataBufferV = new float[managedVectorData.Length];
                }
                else
                {
                    dataBufferV = (float[])paramEUCCHLengthV.Data;
                }

                // Each int is widened to float, so {1, 2, 3} becomes {1f, 2f, 3f}. Length and
                // start index are then set to match.
                for (int index = 0; index < managedVectorData.Length; ++index)
                    dataBufferV[index] = managedVectorData[index];

                paramEUCCHLengthV.Data = dataBufferV;
                paramEUCCHLengthV.Length = dataBufferV.Length;
                paramEUCCHLengthV.DataStartIndex = 0;
            }
            else if (m_Variables[variableKey].Value is float[])
            {
                // The float[] branch follows the same steps, copying the values as they are.
                float[] managedVectorData = (float[])m_Variables[variableKey].Value;
                Bebop.ManagedVector paramEUCCHLengthV = (Bebop.ManagedVector)m_parameterData[bebopString];
                if (paramEUCCHLengthV == null) return;
                float[] dataBufferV;
                if (paramEUCCHLengthV.Data == null || paramEUCCHLengthV.Length != managedVectorData.Length)
                {
                    dataBufferV = new float[managedVectorData.Length];
                }
                else
                {
                    dataBufferV = (float[])paramEUCCHLengthV.Data;
                }

                for (int index = 0; index < managedVectorData.Length; ++index)
                    dataBufferV[index] = managedVectorData[index];

                paramEUCCHLengthV.Data = dataBufferV;
                paramEUCCHLengthV.Length = dataBufferV.Length;
                paramEUCCHLengthV.DataStartIndex = 0;
            }
        }

        /// <summary>
        /// Stores the output vector's float[] data in the variable by reference. A missing key, a
        /// non-ManagedVector value or non-float data stores a new empty array, so readers never get
        /// null from this path.
        /// </summary>
        private void PutBebopVectorIntoVariable(string variableKey, string bebopString)
        {
            if (m_outputData[bebopString] != null
                && m_outputData[bebopString] is Bebop.ManagedVector)
            {
                object buf = ((Bebop.ManagedVector)m_outputData[bebopString]).Data;

                if (buf is float[])
                {
                    m_Variables[variableKey].Value = ((Bebop.ManagedVector)m_outputData[bebopString]).Data;
                }
                else
                {
                    m_Variables[variableKey].Value = new float[0];
                }
            }
            else
            {
                m_Variables[variableKey].Value = new float[0];
            }
        }

        /// <summary>
        /// Copies an output float array element by element into the segment registered under
        /// variableKey. The copy is truncated to the segment's MaxLength: for example, 2500 floats
        /// into a 2000-float segment keep the first 2000. Missing or non-float output resizes the
        /// segment to zero. It does nothing if the variable does not hold a segment.
        /// </summary>
        private void PutBebopVectorIntoArraySegment(string variableKey, string bebopString)
        {
            Agilent.Common.MemoryManager.ArraySegmentEx<float> arrSegment = m_Variables[variableKey].Value as Agilent.Common.MemoryManager.ArraySegmentEx<float>;
            if (arrSegment == null)
            {                
                return;
            }

            if (m_outputData[bebopString] != null
                && m_outputData[bebopString] is Bebop.ManagedVector)
            {
                object buf = ((Bebop.ManagedVector)m_outputData[bebopString]).Data;

                if (buf is float[])
                {
                    float[] floatBuf = buf as float[];
                        int length = floatBuf.Length;
                        if (length > arrSegment.MaxLength)
                        {
                            length = arrSegment.MaxLength;
                        }

                        arrSegment.Resize(length);
                        for (int i = 0; i < length; ++i)
                            arrSegment[i] = floatBuf[i];

                }
                else
                {
                    arrSegment.Resize(0);
                }
            }
            else
            {
                arrSegment.Resize(0);
            }
        }
        #endregion

        #region Object Members

        /// <summary>
        /// The getter returns the local m_Enabled. The setter first informs the base class, then
        /// prepares or releases resources under m_lock, and only then updates m_Enabled.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // we need to indicate the enable member so that the BEBOP handler
                // framework is up to sync (it does circularly buffer data; hence
                // the handlers of it needs to know who's enabled and who isn't
                return m_Enabled;
            }
            set
            {
                base.Enabled = value;
                lock (m_lock)
                {
                    // Enabling forces a fresh configuration pass, clears any earlier error, and
                    // reselects the mediator through PrepareResources.
                    if (value == true)
                    {
                        m_needInit = true;
                        m_noError = true;
                        PrepareResources();
                    }
                    else
                    {
                        // Disabling empties the server tables and clears all results, but keeps
                        // BebopErrorId.
                        ReleaseResources();
                    }
                }

                // m_Enabled changes last, so Setup and Execute, which check it, see the handler as
                // enabled only after its resources are ready.
                m_Enabled = value;
            }
        }

        /// <summary>
        /// Must run before the first Execute. It registers the segment result variables, creates
        /// their wrappers and selects the "TDSCDMA" mediator. Its final line clears m_noError even
        /// if setMediator failed, although the 10000 code set by InitBebopInterface remains.
        /// </summary>
        public override void Initialize(IMac obj)
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "TdBebopEvmHandler");
            ConstructArraySegmentVariables();
            InitBebopInterface();
            m_noError = true;
        }
        /// <summary>
        /// Prepares for a new measurement. It clears the abort and error flags and sets m_needInit,
        /// so the next Execute resends all parameters and calls init. A disabled handler is left
        /// unchanged.
        /// </summary>
        public override void Setup()
        {
            if (m_Enabled == false)
                return;

            lock (m_lock)
            {
                m_Aborted = false;
                m_needInit = true;
                m_noError = true;
            }
        }
        /// <summary>
        /// Runs the three steps in their required order: parameters and init, then input, then go
        /// and output copy. Each step relies on m_noError as left by the one before it.
        /// </summary>
        public override void Execute()
        {
            if (m_Enabled == false)
                return;

            if (!m_Aborted)
            {
                Apply();
                SetInputData();
                ExecuteTask();
            }
        }
        /// <summary>
        /// Empties the server tables and resets results. The segment buffers keep their capacity
        /// and are only shrunk to zero.
        /// </summary>
        public override void ReleaseResources()
        {
            ClearBebopInterface();
            ClearAllResults();
        }
        /// <summary>
        /// Reselects the mediator and shrinks every result segment to zero length, including the
        /// resampled sub-frame.
        /// </summary>
        public override void PrepareResources()
        {
            InitBebopInterface();
            m_globalDesicionPointsArray.Resize(0);
            m_globalReferencePointsArray.Resize(0);
            m_globalMagErrorArray.Resize(0);
            m_globalPhaseErrorArray.Resize(0);
            m_globalEvmArray.Resize(0);
            m_filteredResampledSubFrameArray.Resize(0);
        }
        /// <summary>
        /// Selects the "TDSCDMA" mediator when a server is present. A failure records 10000 and
        /// leaves m_noError false.
        /// </summary>
        private void InitBebopInterface()
        {
            if (BebopInterface != null)
            {
                m_noError = BebopInterface.setMediator("TDSCDMA");
                if (!m_noError)
                {
                    m_Variables[NameStrings.BebopErrorId].Value = 10000;
                    int errorCode = BebopInterface.reportError();
                    System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "TdBebopEvmHandler");
                }

            }
        }

        #endregion



    }
}
