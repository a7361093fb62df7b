/*
 * Runs a TD-SCDMA demodulation measurement through the Bebop engine for a sequencer that calls
 * Initialize, then Setup, then Execute repeatedly, while Enabled, PrepareResources and
 * ReleaseResources switch resources. Settings live in the base m_Variables table under the
 * NameStrings keys, get their defaults in ConstructVariables and are exposed as typed properties.
 * Apply fetches the engine's parameter table, copies settings into it under engine key names,
 * sends it back and initialises the engine. ExecuteTask then runs the engine, reads its output
 * table and moves phase results into PhaseShiftV. The shared flags m_needInit,
 * m_applyBebopParamsNeeded and m_noError decide what each Execute redoes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;
using Bebop;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Derived from the LseqBebopHandlerBase class, encapsulates the Bebop logic, implements TD-SCDMA measurement.
    /// <para> Use this as a model to create the base handler class for the other demodulator based measurements such as W-CDMA
    /// and cdma1x.</para>
    /// </summary>
    public class LseqTdscdmaBebopHandler : LseqBebopHandlerBase
    {
        #region ~Constants~
        protected const int MAX_POINTS = 500000;
        #endregion

        #region ~Inner Sub-Class~
        /// <summary>
        /// Keys into m_Variables. Each value must match, character for character including case and
        /// spaces, the literal key used in ConstructVariables and in the string lookups elsewhere
        /// in this class, because several methods index m_Variables with literals rather than these
        /// constants.
        /// </summary>
        public class NameStrings
        {
            public const string Alpha = "Alpha";
            public const string SamplingFrequencyLocal = "SamplingFrequencyLocal";
            public const string SignalChipRate = "SignalChipRate";
            public const string SpectralInversion = "SpectralInversion";
            public const string TdscdmaSubFrameNumberUnderTest = "TdscdmaSubFrameNumberUnderTest";
            public const string FrequencyReference = "FrequencyReference";
            public const string UpDnSwitchPoint = "UpDnSwitchPoint";
            public const string TdscdmaMidAmbleDerivationDirection = "TdscdmaMidAmbleDerivationDirection";
            public const string TdscdmaScrambleCodeID = "TdscdmaScrambleCodeID";
            public const string TdscdmaBaseMidAmbleID = "TdscdmaBaseMidAmbleID";
            public const string ActiveIDMode = "ActiveIDMode";
            public const string ActiveStatusV = "ActiveStatusV";
            /// <summary>
            /// The value starts with a lowercase letter, unlike most keys here, and the same
            /// lowercase literal is used both when registering the default and when copying the
            /// flag into the engine table.
            /// </summary>
            public const string PhaseRotateEstimateFlag = "phaseRotateEstimateFlag";
            public const string DisableFilterDelayTruncation = "DisableFilterDelayTruncation";
            public const string Enable8PSKFeatures = "Enable8PSKFeatures";
            public const string EnableHSDPAFeatures = "EnableHSDPAFeatures";
            public const string ModFormatIDMode = "ModFormatIDMode";
            public const string ModFormatUserEntryV = "ModFormatUserEntryV";
            public const string TdscdmaSubFrameUnderTest = "TdscdmaSubFrameUnderTest";
            public const string TdscdmaSlotUnderTest = "TdscdmaSlotUnderTest";
            public const string TdscdmaMaxUserNum = "TdscdmaMaxUserNum";
            public const string ActiveIDThresholdSettingMode = "ActiveIDThresholdSettingMode";
            public const string ActiveIDPowerThreshold = "ActiveIDPowerThreshold";
            public const string TdscdmaDLPilotID = "TdscdmaDLPilotID";
            public const string EvmIncludingIQOffset = "EvmIncludingIQOffset";
            public const string UseMultiChannelEstimator = "UseMultiChannelEstimator";
            public const string MidambleShiftPowerMode = "MidambleShiftPowerMode";
            public const string MidambleShiftsCodeChannelEntryV = "MidambleShiftsCodeChannelEntryV";
            public const string PhaseRotateCodeChannelEntryV = "PhaseRotateCodeChannelEntryV";
            public const string TdscdmaSubFrameBoundaryStart = "TdscdmaSubFrameBoundaryStart";
            public const string TdscdmaSubFrameOffset = "TdscdmaSubFrameOffset";
            public const string TdscdmaSOADLPilotID = "TdscdmaSOADLPilotID";
            public const string TdscdmaULPilotID = "TdscdmaULPilotID";
            public const string TdscdmaRelativeTimingReference = "TdscdmaRelativeTimingReference";
            public const string TdscdmaMaxUserNum0 = "TdscdmaMaxUserNum0";
            public const string TdscdmaMaxUserNum1 = "TdscdmaMaxUserNum1";
            public const string TdscdmaMaxUserNum2 = "TdscdmaMaxUserNum2";
            public const string TdscdmaMaxUserNum3 = "TdscdmaMaxUserNum3";
            public const string TdscdmaMaxUserNum4 = "TdscdmaMaxUserNum4";
            public const string TdscdmaMaxUserNum5 = "TdscdmaMaxUserNum5";
            public const string TdscdmaMaxUserNum6 = "TdscdmaMaxUserNum6";
            public const string ActiveSlotThresholdIndB = "ActiveSlotThresholdIndB";
            public const string NoPilot = "NoPilot";
            /// <summary>
            /// The constant's name differs in case from its value; every lookup goes by the value
            /// TdscdmaMultiCarrierFilterOn.
            /// </summary>
            public const string TDSCDMAMultiCarrierFilterOn = "TdscdmaMultiCarrierFilterOn";
            public const string MidambleShiftMode = "MidambleShiftMode";
            public const string MidambleShiftsUserEntryV = "MidambleShiftsUserEntryV";
            public const string FrameTriggerOn = "FrameTriggerOn";
            public const string FrameTriggerDelayInSeconds = "FrameTriggerDelayInSeconds";
            public const string CarrierFreqShiftFlag = "CarrierFreqShiftFlag";
            public const string CarrierFreqOffset = "CarrierFreqOffset";
            public const string MBDFlag = "MBDFlag";
            public const string PreFrequencyFlag = "PreFrequencyFlag";
            public const string ContinuousBurstMode = "ContinuousBurstMode";

            /// <summary>
            /// The last four keys hold results that this class writes rather than settings; the
            /// error key contains spaces and is also spelled out as a literal in several methods,
            /// so both spellings must change together.
            /// </summary>
            public const string PhaseShiftV = "PhaseShiftV";
            public const string TdscdmaFailedFlowId = "TdscdmaFailedFlowId";
            public const string PassFail = "PassFail";
            public const string BebopErrorId = "Bebop Error ID";
        }
        #endregion

        #region ~Local Variables~

        /// <summary>Whether Bebop operations are ok.</summary>
        protected bool m_passFlag;

        /// <summary> Time data </summary>
        protected CodeTimer.Timer _timer;        
        #endregion

        #region ~Variables~



        /// <summary>Bebop initialization flag.</summary>
        protected bool m_needInit = true;

        /// <summary>Whether Bebop related parameters are changed.</summary>
        protected bool m_applyBebopParamsNeeded;

        /// <summary>Inputs to Bebop</summary>
        protected Hashtable m_inputData = new Hashtable();

        /// <summary>Bebop Parameters</summary>
        protected Hashtable m_parameterData = new Hashtable();

        /// <summary>Outputs from Bebop Interface</summary>
        protected Hashtable m_outputData = new Hashtable();

        /// <summary>Bebop inputVector</summary>
        protected ManagedVector m_inputVector = new ManagedVector();
        #endregion

        #region ~Handler Parameters~

        /// <summary>Disable Filter Delay Truncation</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public bool DisableFilterDelayTruncation
        {
            // Every accessor in this class unboxes the stored Value with a direct cast, so the
            // object registered under each key must be exactly the declared type: Alpha needs a
            // float such as 0.22f, and a stored double or int would throw InvalidCastException on
            // read.
            get { return (bool)m_Variables[NameStrings.DisableFilterDelayTruncation].Value; }
            // Setting a property only changes m_Variables; the engine sees the new value the next
            // time Apply runs with m_needInit set, as after Setup, after enabling the handler, or
            // after a failed run.
            set { m_Variables[NameStrings.DisableFilterDelayTruncation].Value = value; }
        }

        /// <summary>Deal with Alpha Calculations.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public float Alpha
        {
            // Sent to the engine under the key alpha; registered with a default of 0.22f.
            get { return (float)m_Variables[NameStrings.Alpha].Value; }
            set { m_Variables[NameStrings.Alpha].Value = value; }
        }

        /// <summary>Set to Supplied Sampling Frequency from Host.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public float SamplingFrequencyLocal
        {
            // Sent as samplingFrequency. When no full Apply runs, Execute compares this value with
            // the one last placed in the parameter table and resends it if they differ; changing
            // it from 7.5E+06 to 1.5E+07 causes one resend and init, after which both match and no
            // further resend happens.
            get { return (float)m_Variables[NameStrings.SamplingFrequencyLocal].Value; }
            set { m_Variables[NameStrings.SamplingFrequencyLocal].Value = value; }
        }

        /// <summary>Getting from chipSampFreq</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public float SignalChipRate
        {
            // Sent as signalChipRate; the default is 1.28E+06.
            get { return (float)m_Variables[NameStrings.SignalChipRate].Value; }
            set { m_Variables[NameStrings.SignalChipRate].Value = value; }
        }

        /// <summary>spectralInversion CFG.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public bool SpectralInversion
        {
            // Sent as spectralInversion; defaults to true.
            get { return (bool)m_Variables[NameStrings.SpectralInversion].Value; }
            set { m_Variables[NameStrings.SpectralInversion].Value = value; }
        }

        /// <summary>enable 8PSK features CFG.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public bool Enable8PSKFeatures
        {
            // Sent as enable8PSKFeatures; no branch in this class depends on it.
            get { return (bool)m_Variables[NameStrings.Enable8PSKFeatures].Value; }
            set { m_Variables[NameStrings.Enable8PSKFeatures].Value = value; }
        }

        /// <summary>enable HSDPA features CFG.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public bool EnableHSDPAFeatures
        {
            // Read in SetBebopParameterHashtable: only while true are modFormatIDMode and, for
            // mode 9, the user format vector written into the parameter table; while false neither
            // key is written here and the values fetched from the engine stay.
            get { return (bool)m_Variables[NameStrings.EnableHSDPAFeatures].Value; }
            set { m_Variables[NameStrings.EnableHSDPAFeatures].Value = value; }
        }

        /// <summary>mod format id mode CFG.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int ModFormatIDMode
        {
            // Only the value 9 makes SetBebopParameterHashtable also send ModFormatUserEntryV
            // under modFormatUserEntryV, and only while EnableHSDPAFeatures is true.
            get { return (int)m_Variables[NameStrings.ModFormatIDMode].Value; }
            set { m_Variables[NameStrings.ModFormatIDMode].Value = value; }
        }
        
        /// <summary>mod subframe numbers CFG.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int[] ModFormatUserEntryV
        {
            // Converted element by element to floats by PutVariableIntoBebopVector; it starts as
            // the one-element array shared with other entries in ConstructVariables.
            get { return (int[])m_Variables[NameStrings.ModFormatUserEntryV].Value; }
            set { m_Variables[NameStrings.ModFormatUserEntryV].Value = value; }
        }

        /// <summary>Required by Bebop.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int TdscdmaSubFrameNumberUnderTest
        {
            // Sent unchanged under tdscdmaSubFrameNumberUnderTest; default 0.
            get { return (int)m_Variables[NameStrings.TdscdmaSubFrameNumberUnderTest].Value; }
            set { m_Variables[NameStrings.TdscdmaSubFrameNumberUnderTest].Value = value; }
        }

        /// <summary>Bebop/TD-SCDMA Parameter controls subframe.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int TdscdmaSubFrameUnderTest
        {
            // Sent unchanged under tdscdmaSubFrameUnderTest, a separate key from the subframe
            // number above.
            get { return (int)m_Variables[NameStrings.TdscdmaSubFrameUnderTest].Value; }
            set { m_Variables[NameStrings.TdscdmaSubFrameUnderTest].Value = value; }
        }

        /// <summary>Controls the slot used for calculations.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public string TdscdmaSlotUnderTest
        {
            // Held as a string, default TS0, and passed to the engine unchanged under
            // tdscdmaSlotUnderTest.
            get { return (string)m_Variables[NameStrings.TdscdmaSlotUnderTest].Value; }
            set { m_Variables[NameStrings.TdscdmaSlotUnderTest].Value = value; }
        }

        /// <summary>The number of users assumed to be transmitted in a subframe for the demodulation of that subframe.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int TdscdmaMaxUserNum
        {
            // Sent under tdscdmaMaxUserNum, alongside the seven indexed counts that have their own
            // keys.
            get { return (int)m_Variables[NameStrings.TdscdmaMaxUserNum].Value; }
            set { m_Variables[NameStrings.TdscdmaMaxUserNum].Value = value; }
        }

        /// <summary>CalculationType, needed b Bebop.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int ActiveIDThresholdSettingMode
        {
            // Sent as activeIDThresholdSettingMode; nothing in this class branches on its value.
            get { return (int)m_Variables[NameStrings.ActiveIDThresholdSettingMode].Value; }
            set { m_Variables[NameStrings.ActiveIDThresholdSettingMode].Value = value; }
        }

        /// <summary>Threshold in dB below the peak amplitude code channel, needed by Bebop.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public float ActiveIDPowerThreshold
        {
            // Sent as activeIDPowerThreshold; registered as a float 0, so assignments must keep
            // the float type.
            get { return (float)m_Variables[NameStrings.ActiveIDPowerThreshold].Value; }
            set { m_Variables[NameStrings.ActiveIDPowerThreshold].Value = value; }
        }

        /// <summary>Required by Bebop.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int TdscdmaScrambleCodeID
        {
            // Sent as tdscdmaScrambleCodeID; default 0.
            get { return (int)m_Variables[NameStrings.TdscdmaScrambleCodeID].Value; }
            set { m_Variables[NameStrings.TdscdmaScrambleCodeID].Value = value; }
        }

        /// <summary>Required by Bebop.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int TdscdmaBaseMidAmbleID
        {
            // Sent as tdscdmaBaseMidAmbleID; default 0.
            get { return (int)m_Variables[NameStrings.TdscdmaBaseMidAmbleID].Value; }
            set { m_Variables[NameStrings.TdscdmaBaseMidAmbleID].Value = value; }
        }

        /// <summary>Required by Bebop.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public bool PhaseRotateEstimateFlag
        {
            // Read in two places: SetBebopParameterHashtable uses it to choose whether the
            // phase-rotate vector sent is zeros or the user entries, and GetBebopResultHashtable
            // uses it to choose whether PhaseShiftV comes from the engine or is filled with zeros.
            get { return (bool)m_Variables[NameStrings.PhaseRotateEstimateFlag].Value; }
            set { m_Variables[NameStrings.PhaseRotateEstimateFlag].Value = value; }
        }

        /// <summary>Required by Bebop.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int FrequencyReference
        {
            // Sent as frequencyReference; default 0.
            get { return (int)m_Variables[NameStrings.FrequencyReference].Value; }
            set { m_Variables[NameStrings.FrequencyReference].Value = value; }
        }

        /// <summary>Required by Bebop.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int UpDnSwitchPoint
        {
            // Sent under the key UpDnSwitchPoint, which keeps the capitalised spelling unlike most
            // engine keys.
            get { return (int)m_Variables[NameStrings.UpDnSwitchPoint].Value; }
            set { m_Variables[NameStrings.UpDnSwitchPoint].Value = value; }
        }

        /// <summary>Required by TD-SCDMA, check the pilot channel presence? or which pilot is used for EVM.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int TdscdmaDLPilotID
        {
            // This value, not TdscdmaSOADLPilotID, ends up under tdscdmaDLPilotID, because
            // SetBebopParameterHashtable writes this one to the same key last.
            get { return (int)m_Variables[NameStrings.TdscdmaDLPilotID].Value; }
            set { m_Variables[NameStrings.TdscdmaDLPilotID].Value = value; }
        }

        /// <summary>TRUE if you wish to include IQ offset in the EVM calulations.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public bool EvmIncludingIQOffset
        {
            // Sent as evmIncludingIQOffset; defaults to true.
            get { return (bool)m_Variables[NameStrings.EvmIncludingIQOffset].Value; }
            set { m_Variables[NameStrings.EvmIncludingIQOffset].Value = value; }
        }
        
        /// <summary>TRUE allows you to use the multi-channel estimator output to determine active code channels. </summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public bool UseMultiChannelEstimator
        {
            // Sent as useMultiChannelEstimator; defaults to true.
            get { return (bool)m_Variables[NameStrings.UseMultiChannelEstimator].Value; }
            set { m_Variables[NameStrings.UseMultiChannelEstimator].Value = value; }
        }

        /// <summary>Required by TDSCDMA</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int ActiveIDMode
        {
            // Value 1 makes SetBebopParameterHashtable send ActiveStatusV under the engine key
            // activeFlagUserEntryV; any other value sends only the mode.
            get { return (int)m_Variables[NameStrings.ActiveIDMode].Value; }
            set { m_Variables[NameStrings.ActiveIDMode].Value = value; }
        }

        /// <summary>Required by TDSCDMA</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int[] ActiveStatusV
        {
            // Transferred only while ActiveIDMode is 1; its integers become floats in the engine
            // vector.
            get { return (int[])m_Variables[NameStrings.ActiveStatusV].Value; }
            set { m_Variables[NameStrings.ActiveStatusV].Value = value; }
        }
        
        /// <summary>Required by TDSCDMA</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int MidambleShiftPowerMode
        {
            // Value 1 adds MidambleShiftsCodeChannelEntryV to the parameter table; other values
            // send only the mode.
            get { return (int)m_Variables[NameStrings.MidambleShiftPowerMode].Value; }
            set { m_Variables[NameStrings.MidambleShiftPowerMode].Value = value; }
        }

        /// <summary>Required by TDSCDMA</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int[] MidambleShiftsCodeChannelEntryV
        {
            // Transferred only while MidambleShiftPowerMode is 1, converted to floats.
            get { return (int[])m_Variables[NameStrings.MidambleShiftsCodeChannelEntryV].Value; }
            set { m_Variables[NameStrings.MidambleShiftsCodeChannelEntryV].Value = value; }
        }

        /// <summary>Required by TDSCDMA</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public float[] PhaseRotateCodeChannelEntryV
        {
            // While PhaseRotateEstimateFlag is true only this array's length is used: a
            // zero-filled vector of the same length is sent instead of the entries.
            get { return (float[])m_Variables[NameStrings.PhaseRotateCodeChannelEntryV].Value; }
            set { m_Variables[NameStrings.PhaseRotateCodeChannelEntryV].Value = value; }
        }

        /// <summary>Required by TD-SCDMA, Direction of midamble derivation.  Normally set this to Down.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public bool TdscdmaMidAmbleDerivationDirection
        {
            // Sent as tdscdmaMidAmbleDerivationDirection; registered as false.
            get { return (bool)m_Variables[NameStrings.TdscdmaMidAmbleDerivationDirection].Value; }
            set { m_Variables[NameStrings.TdscdmaMidAmbleDerivationDirection].Value = value; }
        }

        /// <summary>Required by TD-SCDMA.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int TdscdmaSubFrameBoundaryStart
        {
            // Sent as tdscdmaSubFrameBoundaryStart; default 0.
            get { return (int)m_Variables[NameStrings.TdscdmaSubFrameBoundaryStart].Value; }
            set { m_Variables[NameStrings.TdscdmaSubFrameBoundaryStart].Value = value; }
        }

        /// <summary>Required by TD-SCDMA.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int TdscdmaSubFrameOffset
        {
            // Sent as tdscdmaSubFrameOffset; default 0.
            get { return (int)m_Variables[NameStrings.TdscdmaSubFrameOffset].Value; }
            set { m_Variables[NameStrings.TdscdmaSubFrameOffset].Value = value; }
        }

        /// <summary>Required by TD-SCDMA.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int TdscdmaSOADLPilotID
        {
            // Written to tdscdmaDLPilotID early in SetBebopParameterHashtable and then replaced
            // under that key by TdscdmaDLPilotID.
            get { return (int)m_Variables[NameStrings.TdscdmaSOADLPilotID].Value; }
            set { m_Variables[NameStrings.TdscdmaSOADLPilotID].Value = value; }
        }

        /// <summary>Required by TD-SCDMA.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int TdscdmaULPilotID
        {
            // Sent as tdscdmaULPilotID; default 0.
            get { return (int)m_Variables[NameStrings.TdscdmaULPilotID].Value; }
            set { m_Variables[NameStrings.TdscdmaULPilotID].Value = value; }
        }

        /// <summary>Required by TD-SCDMA.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int TdscdmaRelativeTimingReference
        {
            // Sent as tdscdmaRelativeTimingReference; default 0.
            get { return (int)m_Variables[NameStrings.TdscdmaRelativeTimingReference].Value; }
            set { m_Variables[NameStrings.TdscdmaRelativeTimingReference].Value = value; }
        }

        /// <summary>Required by Bebop.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int TdscdmaMaxUserNum0
        {
            // The seven indexed user counts 0 to 6 each go to the engine key of the same name with
            // a lowercase first letter, all defaulting to 0.
            get { return (int)m_Variables[NameStrings.TdscdmaMaxUserNum0].Value; }
            set { m_Variables[NameStrings.TdscdmaMaxUserNum0].Value = value; }
        }

        /// <summary>Required by Bebop.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int TdscdmaMaxUserNum1
        {
            get { return (int)m_Variables[NameStrings.TdscdmaMaxUserNum1].Value; }
            set { m_Variables[NameStrings.TdscdmaMaxUserNum1].Value = value; }
        }

        /// <summary>Required by Bebop.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int TdscdmaMaxUserNum2
        {
            get { return (int)m_Variables[NameStrings.TdscdmaMaxUserNum2].Value; }
            set { m_Variables[NameStrings.TdscdmaMaxUserNum2].Value = value; }
        }

        /// <summary>Required by Bebop.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int TdscdmaMaxUserNum3
        {
            get { return (int)m_Variables[NameStrings.TdscdmaMaxUserNum3].Value; }
            set { m_Variables[NameStrings.TdscdmaMaxUserNum3].Value = value; }
        }

        /// <summary>Required by Bebop.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int TdscdmaMaxUserNum4
        {
            get { return (int)m_Variables[NameStrings.TdscdmaMaxUserNum4].Value; }
            set { m_Variables[NameStrings.TdscdmaMaxUserNum4].Value = value; }
        }

        /// <summary>Required by Bebop.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int TdscdmaMaxUserNum5
        {
            get { return (int)m_Variables[NameStrings.TdscdmaMaxUserNum5].Value; }
            set { m_Variables[NameStrings.TdscdmaMaxUserNum5].Value = value; }
        }

        /// <summary>Required by Bebop.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int TdscdmaMaxUserNum6
        {
            get { return (int)m_Variables[NameStrings.TdscdmaMaxUserNum6].Value; }
            set { m_Variables[NameStrings.TdscdmaMaxUserNum6].Value = value; }
        }

        /// <summary>threshold before deciding a slot is active.	</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public float ActiveSlotThresholdIndB
        {
            // Sent as activeSlotThresholdIndB; registered as a float 0.
            get { return (float)m_Variables[NameStrings.ActiveSlotThresholdIndB].Value; }
            set { m_Variables[NameStrings.ActiveSlotThresholdIndB].Value = value; }
        }

        /// <summary>indicates whether a pilot channel is present in the signal.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public bool NoPilot
        {
            // Sent as noPilot; defaults to false.
            get { return (bool)m_Variables[NameStrings.NoPilot].Value; }
            set { m_Variables[NameStrings.NoPilot].Value = value; }
        }

        /// <summary>indicates that coherent combinning of multiple carriers is required.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public bool TDSCDMAMultiCarrierFilterOn
        {
            // Sent under the engine key TDSCDMAMultiCarrierFilterOn, the spelling of the
            // constant's name, while m_Variables stores it under TdscdmaMultiCarrierFilterOn.
            get { return (bool)m_Variables[NameStrings.TDSCDMAMultiCarrierFilterOn].Value; }
            set { m_Variables[NameStrings.TDSCDMAMultiCarrierFilterOn].Value = value; }
        }

        /// <summary>Midamble Shift Mode, DERIVED or USER Entry  has two choices to set midamble shift codes.</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int MidambleShiftMode
        {
            // Value 1 adds MidambleShiftsUserEntryV to the parameter table as
            // midambleShiftsUserEntryV; other values send only the mode.
            get { return (int)m_Variables[NameStrings.MidambleShiftMode].Value; }
            set { m_Variables[NameStrings.MidambleShiftMode].Value = value; }
        }

        /// <summary>Required by TDSCDMA</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public int[] MidambleShiftsUserEntryV
        {
            // Transferred only while MidambleShiftMode is 1, converted to floats.
            get { return (int[])m_Variables[NameStrings.MidambleShiftsUserEntryV].Value; }
            set { m_Variables[NameStrings.MidambleShiftsUserEntryV].Value = value; }
        }

        /// <summary>TrigType</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public bool FrameTriggerOn
        {
            // Sent as frameTriggerOn; defaults to false.
            get { return (bool)m_Variables[NameStrings.FrameTriggerOn].Value; }
            set { m_Variables[NameStrings.FrameTriggerOn].Value = value; }
        }

        /// <summary>If no trigger used in the measurement, this will be ignored. Otherwise trigger delay</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public float FrameTriggerDelayInSeconds
        {
            // Sent as frameTriggerDelayInSeconds whether or not FrameTriggerOn is set.
            get { return (float)m_Variables[NameStrings.FrameTriggerDelayInSeconds].Value; }
            set { m_Variables[NameStrings.FrameTriggerDelayInSeconds].Value = value; }
        }


        /// <summary>flag to indicate whether carrier frequency shift in the estimator</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public bool CarrierFreqShiftFlag
        {
            // Sent as carrierFreqShiftFlag; defaults to false.
            get { return (bool)m_Variables[NameStrings.CarrierFreqShiftFlag].Value; }
            set { m_Variables[NameStrings.CarrierFreqShiftFlag].Value = value; }
        }

        /// <summary>carriier frequency shift in the estimator</summary>
        [Category("Tdscdma Bebop Handler Parameters")]
        public float CarrierFreqOffset
        {
            // Sent as carrierFreqOffset whether or not CarrierFreqShiftFlag is set.
            get { return (float)m_Variables[NameStrings.CarrierFreqOffset].Value; }
            set { m_Variables[NameStrings.CarrierFreqOffset].Value = value; }
        }

        /// <summary>if MBD frequency estimation should be done </summary>
        [Category("Tdscdma Bebop Handler Specific Parameters")]
        public bool MBDFlag
        {
            // Sent under MBDFlag, the same spelling as the variable key.
            get { return (bool)m_Variables[NameStrings.MBDFlag].Value; }
            set { m_Variables[NameStrings.MBDFlag].Value = value; }
        }

        /// <summary>if pre MBD frequency estimation should be done </summary>
        [Category("Tdscdma Bebop Handler Specific Parameters")]
        public bool PreFrequencyFlag
        {
            // Sent under the engine key doPreFreqEstimation, a name different from the variable's.
            get { return (bool)m_Variables[NameStrings.PreFrequencyFlag].Value; }
            set { m_Variables[NameStrings.PreFrequencyFlag].Value = value; }
        }
        #endregion

        #region ~Handler Results~


        /// <summary>Required by Phase and RMS.</summary>
        [Category("Evm Handler Results")]
        public float[] PhaseShiftV
        {
            // Read-only; holds the engine's phase estimates folded into the range above -180 and
            // up to 180, or 31 zeros when estimation is off, or an empty array after
            // ClearAllResults or when the engine returned no float vector.
            get { return (float[])m_Variables[NameStrings.PhaseShiftV].Value; }
        }

        /// <summary>If a measurement fails, this is the id from the instrument.</summary>
        [Category("Tdscdma Bebop Handler Results")]
        public int TdscdmaFailedFlowId
        {
            // Read-only; copied from the output key tdscdmaFailedFlowID after each successful
            // output read, 0 when that key is absent, and reset to 0 by ClearAllResults.
            get { return (int)m_Variables["TdscdmaFailedFlowId"].Value; }
        }

        /// <summary>Indicates whether Bebop operations pass.</summary>
        [Category("Tdscdma Bebop Handler Results")]
        public bool PassFail
        {
            // True only when the latest ExecuteTask ran go and then read the output table with
            // neither failing and no abort occurring.
            get { return (bool)m_Variables["PassFail"].Value; }
        }

        /// <summary>If Bebop operations fail, this is the id from Bebop.</summary>
        [Category("Tdscdma Bebop Handler Results")]
        public int BebopErrorId
        {
            // Zero after a successful go; otherwise a fixed code from 10000 to 10005 set by the
            // engine step that failed in this class, or a positive ID from reportError when go
            // fails. Apply resets it to 0 before its steps.
            get { return (int)m_Variables["Bebop Error ID"].Value; }
        }

        /// <summary>Gets the output from executing Bebop.</summary>
        public Hashtable OutputData
        {
            // Returns the handler's own table object, so callers see, and can alter, what the
            // GetXFromBebop helpers read; ClearAllResults and PrepareOutputData empty it.
            get { return m_outputData; }
        }

        #endregion

        #region ~Construction~

        /// <summary>constructor</summary>
        public LseqTdscdmaBebopHandler(IBebopServer bebopServer)
          : base(bebopServer)
        {
            // Only writes a trace line; the server is handed to the base constructor.
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "LseqTdBebopHandler", "LseqTdBebopHandler");
        }

        /// <summary>Creates member varaibles.</summary>
        protected override void ConstructVariables()
        {
            #region Create Member Variables
            // Registers every handler variable with its default. Keys must stay identical to the
            // NameStrings values, since the properties look them up by those constants.
            float[] phaseShiftV = new float[1];
            int[] myints = new int[1];

            //use 1 element so ArraySegment doesn't get a 0 length array
            ArrayManager<float> phaseshiftArrayManager = new ArrayManager<float>(phaseShiftV);
            phaseshiftArrayManager.AllocSegment(initArraySegF, phaseShiftV.Length);

            // The same phaseShiftV array object is registered here and under
            // PhaseRotateCodeChannelEntryV, so both start as one shared one-element array until a
            // setter or result transfer replaces one of them.
            m_Variables.Add(NameStrings.PhaseShiftV, phaseShiftV);
            // Result entries start at failure values: no flow ID, PassFail false and no error
            // code.
            m_Variables.Add(NameStrings.TdscdmaFailedFlowId, 0);
            m_Variables.Add(NameStrings.PassFail, false);
            m_Variables.Add(NameStrings.BebopErrorId, 0);
            m_Variables.Add("DisableFilterDelayTruncation", true);
            m_Variables.Add("Alpha", 0.22f);

            m_Variables.Add("SignalChipRate", 1.28E+06f);
            m_Variables.Add("SpectralInversion", true);
            m_Variables.Add("Enable8PSKFeatures", false);
            m_Variables.Add("EnableHSDPAFeatures", true);
            m_Variables.Add("ModFormatIDMode", 0);
            // myints is one array object used as the default of ModFormatUserEntryV,
            // ActiveStatusV, MidambleShiftsCodeChannelEntryV and MidambleShiftsUserEntryV;
            // assigning a new array through a property separates only that entry.
            m_Variables.Add("ModFormatUserEntryV", myints);
            m_Variables.Add("TdscdmaSubFrameNumberUnderTest", 0);
            m_Variables.Add("TdscdmaSubFrameUnderTest", 0);
            // The slot is the only string-valued setting; TS0 is its default.
            m_Variables.Add("TdscdmaSlotUnderTest", "TS0");
            m_Variables.Add("TdscdmaMaxUserNum", 0);
            m_Variables.Add("ActiveIDThresholdSettingMode", 0);
            m_Variables.Add("ActiveIDPowerThreshold", 0f);
            m_Variables.Add("TdscdmaScrambleCodeID", 0);
            m_Variables.Add("TdscdmaBaseMidAmbleID", 0);
            m_Variables.Add("phaseRotateEstimateFlag", true);
            m_Variables.Add("FrequencyReference", 0);
            m_Variables.Add("UpDnSwitchPoint", 0);
            m_Variables.Add("TdscdmaDLPilotID", 0);
            m_Variables.Add("EvmIncludingIQOffset", true);
            m_Variables.Add("UseMultiChannelEstimator", true);

            m_Variables.Add("TdscdmaMidAmbleDerivationDirection", false);
            m_Variables.Add("ActiveIDMode", 0);
            m_Variables.Add("ActiveStatusV", myints);
            m_Variables.Add("MidambleShiftPowerMode", 0);
            m_Variables.Add("MidambleShiftsCodeChannelEntryV", myints);
            m_Variables.Add("PhaseRotateCodeChannelEntryV", phaseShiftV);
            m_Variables.Add("TdscdmaSubFrameBoundaryStart", 0);
            m_Variables.Add("TdscdmaSubFrameOffset", 0);
            m_Variables.Add("TdscdmaSOADLPilotID", 0);
            m_Variables.Add("TdscdmaULPilotID", 0);
            m_Variables.Add("TdscdmaRelativeTimingReference", 0);
            m_Variables.Add("TdscdmaMaxUserNum0", 0);
            m_Variables.Add("TdscdmaMaxUserNum1", 0);
            m_Variables.Add("TdscdmaMaxUserNum2", 0);
            m_Variables.Add("TdscdmaMaxUserNum3", 0);
            m_Variables.Add("TdscdmaMaxUserNum4", 0);
            m_Variables.Add("TdscdmaMaxUserNum5", 0);
            m_Variables.Add("TdscdmaMaxUserNum6", 0);
            m_Variables.Add("ActiveSlotThresholdIndB", 0f);
            m_Variables.Add("NoPilot", false);
            m_Variables.Add("TdscdmaMultiCarrierFilterOn", true);
            m_Variables.Add("MidambleShiftMode", 0);
            m_Variables.Add("MidambleShiftsUserEntryV", myints);
            m_Variables.Add("FrameTriggerOn", false);
            m_Variables.Add("FrameTriggerDelayInSeconds", 0f);
            m_Variables.Add("CarrierFreqShiftFlag", false);
            m_Variables.Add("CarrierFreqOffset", 0f);
            m_Variables.Add("MBDFlag", false);
            m_Variables.Add("PreFrequencyFlag", false);
            // The float SamplingFrequencyLocal is what reaches the engine; the double under
            // samplingFrequency on the next line is a separate entry with the same default.
            m_Variables.Add("SamplingFrequencyLocal", 7.50E+06f);
            m_Variables.Add("samplingFrequency", 7.50E+06);
            // Data starts as initArraySegF, and AcquisitionPoints starts at 0.
            m_Variables.Add("Data", initArraySegF);
            m_Variables.Add("AcquisitionPoints", 0);
            #endregion
        }
        #endregion

        #region ~Cleaning~

        /// <summary>Frees the input hashtable objects.  Use this for a run-time switch from Td to other.</summary>
        protected virtual void ClearBebopInterface()
        {
            // Resets m_noError so a later Apply is not blocked, and empties all three tables; the
            // next GetBebopParameterHashtable refills the parameter table from the engine.
            m_noError = true;
            m_inputData.Clear();
            m_parameterData.Clear();
            m_outputData.Clear();
        }

        /// <summary>Clears all REs and resets to default values based on configuration type.</summary>
        public virtual void ClearAllResults()
        {
            // Derived classes clear their own results through these two hooks, which are empty
            // here.
            ClearSOAResults();
            ClearCDEResults();

            // PhaseShiftV becomes an empty array, while Bebop Error ID is left untouched, so a
            // failure code set before the clear stays readable.
            float[] phaseShiftV = new float[0];
            m_Variables[NameStrings.PhaseShiftV].Value = phaseShiftV;
            m_Variables[NameStrings.PassFail].Value = false;
            m_Variables[NameStrings.TdscdmaFailedFlowId].Value = 0;
            // Clearing twice is harmless; PrepareOutputData is called as well because derived
            // classes use it to set up output memory.
            m_outputData.Clear();
            PrepareOutputData();
        }
        #endregion

        #region ~Trigger Related Methods~

        /// <summary>Called once at setup time. Refer to the iMac interface allocateArraySegments</summary>
        protected override void
        OnAllocateArraySegments(object sender, EventArgs args)
        {
            // Adds nothing to the base behaviour.
            base.OnAllocateArraySegments(sender, args);
        }


        /// <summary>Must the the source of the data in one or more of the Hahdler's IMemoryMapped variables.</summary>
        protected virtual void ConstructArraySegmentVariables()
        {
        }
        #endregion

        #region ~Common Serial Used Run to Run~

        /// <summary>Clears typical TdCdma results.</summary>
        protected virtual void ClearCDEResults()
        {
        }

        /// <summary>Clears the SOA typical results.</summary>
        protected virtual void ClearSOAResults()
        {
        }

        /// <summary>Ask Bebop to setup a measurement.</summary>
        protected virtual void SetBebopMeasurement()
        {
            {
                // Selects the CDEI measurement in the engine; Apply fetches the parameter table
                // only if this succeeds.
                m_noError = BebopInterface.setMeasurement("CDEI");
                if (!m_noError)
                {
                    // Each engine step in this class records its own fixed code on failure, so the
                    // code identifies which step stopped the sequence.
                    m_Variables["Bebop Error ID"].Value = 10001;
                    int iErrorId = BebopInterface.reportError();
                    System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Apply", "LseqTdBebopHandler");
                }
            }
        }

        /// <summary>Ask Bebop to get the hashtable of parameters. This must be done before sending a new version of the hashtable.</summary>
        protected virtual void GetBebopParameterHashtable()
        {
            // The table is emptied before the engine fills it with its current parameters,
            // including the ManagedVector entries that PutVariableIntoBebopVector and the
            // phase-rotate branch later fill in place; without this fetch those vector lookups
            // find nothing.
            m_parameterData.Clear();
            m_noError = BebopInterface.getParameterData(m_parameterData, true);
            if (!m_noError)
            {
                m_Variables["Bebop Error ID"].Value = 10002;
                int iErrorId = BebopInterface.reportError();
                System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Apply", "LseqTdBebopHandler");
            }
        }

        /// <summary>Sets Bebop parameters.</summary>
        protected virtual void SetBebopParameterHashtable()
        {
            // Each key written here overwrites the value fetched from the engine; keys this method
            // does not write keep the engine's values when the table is sent back.
            m_parameterData["MBDFlag"] = m_Variables["MBDFlag"].Value;      // flag if MBD frequency estimation is done.
            m_parameterData["doPreFreqEstimation"] = m_Variables["PreFrequencyFlag"].Value;      // flag if pre MBD frequency estimation is done. 
            m_parameterData["tdscdmaSubFrameBoundaryStart"] = m_Variables["TdscdmaSubFrameBoundaryStart"].Value;
            m_parameterData["tdscdmaSubFrameOffset"] = m_Variables["TdscdmaSubFrameOffset"].Value;
            // Same key as the later write from TdscdmaDLPilotID, which replaces this value before
            // the table is sent.
            m_parameterData["tdscdmaDLPilotID"] = m_Variables["TdscdmaSOADLPilotID"].Value;
            m_parameterData["tdscdmaULPilotID"] = m_Variables["TdscdmaULPilotID"].Value;

            m_parameterData["tdscdmaRelativeTimingReference"] = m_Variables["TdscdmaRelativeTimingReference"].Value;
            m_parameterData["tdscdmaMaxUserNum0"] = m_Variables["TdscdmaMaxUserNum0"].Value;
            m_parameterData["tdscdmaMaxUserNum1"] = m_Variables["TdscdmaMaxUserNum1"].Value;
            m_parameterData["tdscdmaMaxUserNum2"] = m_Variables["TdscdmaMaxUserNum2"].Value;
            m_parameterData["tdscdmaMaxUserNum3"] = m_Variables["TdscdmaMaxUserNum3"].Value;
            m_parameterData["tdscdmaMaxUserNum4"] = m_Variables["TdscdmaMaxUserNum4"].Value;
            m_parameterData["tdscdmaMaxUserNum5"] = m_Variables["TdscdmaMaxUserNum5"].Value;
            m_parameterData["tdscdmaMaxUserNum6"] = m_Variables["TdscdmaMaxUserNum6"].Value;
            m_parameterData["activeSlotThresholdIndB"] = m_Variables["ActiveSlotThresholdIndB"].Value;
            m_parameterData["noPilot"] = m_Variables["NoPilot"].Value;
            m_parameterData["TDSCDMAMultiCarrierFilterOn"] = m_Variables["TdscdmaMultiCarrierFilterOn"].Value;

            m_parameterData["midambleShiftMode"] = m_Variables["MidambleShiftMode"].Value;
            // The user midamble shifts are sent only in mode 1; otherwise the vector fetched from
            // the engine is left as it was.
            if (MidambleShiftMode == 1)
            {
                PutVariableIntoBebopVector("MidambleShiftsUserEntryV", "midambleShiftsUserEntryV");
            }

            m_parameterData["frameTriggerOn"] = m_Variables["FrameTriggerOn"].Value;
            m_parameterData["frameTriggerDelayInSeconds"] = m_Variables["FrameTriggerDelayInSeconds"].Value;
            m_parameterData["carrierFreqShiftFlag"] = m_Variables["CarrierFreqShiftFlag"].Value;
            m_parameterData["carrierFreqOffset"] = m_Variables["CarrierFreqOffset"].Value;

            m_parameterData["disableFilterDelayTruncation"] = m_Variables["DisableFilterDelayTruncation"].Value;
            m_parameterData["alpha"] = m_Variables["Alpha"].Value;


            // The engine key is samplingFrequency while the source is SamplingFrequencyLocal;
            // Execute later compares this table entry with the variable to detect a changed rate.
            m_parameterData["samplingFrequency"] = m_Variables["SamplingFrequencyLocal"].Value;

            m_parameterData["signalChipRate"] = m_Variables["SignalChipRate"].Value;
            m_parameterData["spectralInversion"] = m_Variables["SpectralInversion"].Value;
            m_parameterData["enable8PSKFeatures"] = m_Variables["Enable8PSKFeatures"].Value;
            m_parameterData["enableHSDPAFeatures"] = m_Variables["EnableHSDPAFeatures"].Value;
            // The format ID mode and, for mode 9, the format vector are written only while HSDPA
            // features are on.
            if (EnableHSDPAFeatures)
            {
                m_parameterData["modFormatIDMode"] = m_Variables["ModFormatIDMode"].Value;
                if (ModFormatIDMode == 9)
                {
                    PutVariableIntoBebopVector("ModFormatUserEntryV", "modFormatUserEntryV");
                }
            }


            m_parameterData["tdscdmaSubFrameNumberUnderTest"] = m_Variables["TdscdmaSubFrameNumberUnderTest"].Value;
            m_parameterData["tdscdmaSubFrameUnderTest"] = m_Variables["TdscdmaSubFrameUnderTest"].Value;
            m_parameterData["tdscdmaSlotUnderTest"] = m_Variables["TdscdmaSlotUnderTest"].Value;
            m_parameterData["tdscdmaMaxUserNum"] = m_Variables["TdscdmaMaxUserNum"].Value;
            m_parameterData["activeIDThresholdSettingMode"] = m_Variables["ActiveIDThresholdSettingMode"].Value;
            m_parameterData["activeIDPowerThreshold"] = m_Variables["ActiveIDPowerThreshold"].Value;
            m_parameterData["tdscdmaScrambleCodeID"] = m_Variables["TdscdmaScrambleCodeID"].Value;
            m_parameterData["tdscdmaBaseMidAmbleID"] = m_Variables["TdscdmaBaseMidAmbleID"].Value;

            m_parameterData["activeIDMode"] = m_Variables["ActiveIDMode"].Value;
            // In mode 1 the active-status entries go to activeFlagUserEntryV, a key named
            // differently from the variable.
            if (ActiveIDMode == 1)
            {
                PutVariableIntoBebopVector("ActiveStatusV", "activeFlagUserEntryV");
            }

            m_parameterData["midambleShiftPowerMode"] = m_Variables["MidambleShiftPowerMode"].Value;
            if (MidambleShiftPowerMode == 1)
            {
                PutVariableIntoBebopVector("MidambleShiftsCodeChannelEntryV", "midambleShiftsCodeChannelEntryV");
            }

            m_parameterData["frequencyReference"] = m_Variables["FrequencyReference"].Value;
            m_parameterData["UpDnSwitchPoint"] = m_Variables["UpDnSwitchPoint"].Value;
            // Second write to tdscdmaDLPilotID; this is the value the engine receives.
            m_parameterData["tdscdmaDLPilotID"] = m_Variables["TdscdmaDLPilotID"].Value;
            m_parameterData["evmIncludingIQOffset"] = m_Variables["EvmIncludingIQOffset"].Value;
            m_parameterData["useMultiChannelEstimator"] = m_Variables["UseMultiChannelEstimator"].Value;
            m_parameterData["tdscdmaMidAmbleDerivationDirection"] = m_Variables["TdscdmaMidAmbleDerivationDirection"].Value;
            m_parameterData["phaseRotateEstimateFlag"] = m_Variables["phaseRotateEstimateFlag"].Value;

            // Read back from the table just written, so it equals the PhaseRotateEstimateFlag
            // variable.
            bool phaseRotatedEstimateFlag = ((bool)m_parameterData["phaseRotateEstimateFlag"]);
            if (phaseRotatedEstimateFlag)
            {
                // The engine's own vector for this key is reused and its contents replaced, so the
                // entry fetched from the engine must be present.
                ManagedVector result = (ManagedVector)m_parameterData["phaseRotateCodeChannelEntryV"];

                float[] phaseShift = (float[])m_Variables["PhaseRotateCodeChannelEntryV"].Value;
                // With estimation on, the user angles are not sent: a vector of zeros as long as
                // PhaseRotateCodeChannelEntryV goes instead, so three entries of 10, 20 and 30 are
                // sent as 0, 0 and 0.
                float[] phaseRotateCodeChannelEntryV = new float[phaseShift.Length];
                for (int i = 0; i < phaseRotateCodeChannelEntryV.Length; ++i)
                {
                    phaseRotateCodeChannelEntryV[i] = 0;
                }

                // Data, Length and DataStartIndex are set together so the engine reads the whole
                // new array from its start.
                result.Data = phaseRotateCodeChannelEntryV;
                result.Length = phaseRotateCodeChannelEntryV.Length;
                result.DataStartIndex = 0;
            }
            else
            {
                // With estimation off, the user angles are copied into the engine vector
                // unchanged.
                PutVariableIntoBebopVector("PhaseRotateCodeChannelEntryV", "phaseRotateCodeChannelEntryV");
            }
        }

        /// <summary>Prepares instance of output memory for Bebop.</summary>
        protected virtual void PrepareOutputData()
        {
            // Execute calls this after each Apply and ClearAllResults calls it after clearing, so
            // an override can prepare output memory at both points.
            m_outputData.Clear();
        }

        /// <summary>Transfers Results from Hashtable to Variables.</summary>
        protected virtual void GetBebopResultHashtable()
        {
            // With estimation on, the estimates come from the engine key
            // phaseRotateCodeChannelEntryEstimateV; a missing or non-float vector leaves
            // PhaseShiftV empty and the loop below does nothing.
            if (PhaseRotateEstimateFlag)
            {
                PutBebopVectorIntoVariable(NameStrings.PhaseShiftV, "phaseRotateCodeChannelEntryEstimateV");

                float[] result = m_Variables[NameStrings.PhaseShiftV].Value as float[];
                if (result != null)
                {
                    for (int i = 0; i < result.Length; ++i)
                    {
                        // Each angle is folded into the range above -180 and up to 180 degrees.
                        // The C# remainder keeps the sign of the dividend, so 370 becomes 10, 190
                        // becomes -170, -190 stays -190 after the remainder and then becomes 170,
                        // and -180 becomes 180 while 180 itself is kept.
                        float converted = result[i];
                        converted %= 360.0f;
                        if (converted > 180.0f)
                        {
                            converted -= 360.0f;
                        }
                        else if (converted <= -180.0f)
                        {
                            converted += 360.0f;
                        }
                        // The array is edited in place, and it is the same object now stored under
                        // PhaseShiftV.
                        result[i] = converted;
                    }
                }
            }
            else
            {
                float[] result = m_Variables[NameStrings.PhaseShiftV].Value as float[];
                // When the phase is not estimated, the result always holds 31 zeros so readers see
                // a fixed length. An existing 31-element array from an earlier estimating run is
                // zeroed in place.
                if ((result == null) || (result.Length != 31))
                {
                    result = new float[31];
                }
                for (int i = 0; i < result.Length; ++i)
                {
                    result[i] = 0.0f;
                }
                m_Variables[NameStrings.PhaseShiftV].Value = result;
            }
        }
        #endregion

        #region ~Bebop IF~

        /// <summary>Ask Bebop to setup new measurement and setup parameters accidatly.</summary>
        protected virtual void Apply()
        {
            // The error code and PassFail are reset before anything else, even when no new setup
            // follows.
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Apply", "LseqTdBebopHandler");
            m_Variables["Bebop Error ID"].Value = 0;
            m_Variables["PassFail"].Value = false;
            // Setup runs only while m_needInit is set. It starts true, Setup, enabling and failed
            // runs in ExecuteTask set it again, and a successful output read clears it. When it is
            // clear, this call sends nothing, even if Execute called it because
            // m_applyBebopParamsNeeded was set.
            if (m_needInit == false)
            {
                return;
            }

            // Steps run in a fixed order, each only if the earlier ones left m_noError true:
            // select the measurement, fetch the engine's parameter table, fill and send it, then
            // init. The later steps also stop on m_Aborted.
            SetBebopMeasurement();
            if (m_noError)
            {
                GetBebopParameterHashtable();
            }
            if (!m_Aborted && m_noError)
            {
                // The table is filled and sent under m_lock, the lock also taken by Setup, the
                // Enabled setter and the result transfer in ExecuteTask.
                lock (m_lock)
                {
                    // This call sits outside the try, so an exception while filling the table,
                    // such as a failed cast, leaves Apply; only exceptions from setParameterData
                    // become m_noError false.
                    SetBebopParameterHashtable();
                    try
                    {
                        m_noError = BebopInterface.setParameterData(m_parameterData);
                        if (!m_noError)
                        {
                            m_Variables["Bebop Error ID"].Value = 10003;
                            int iErrorId = BebopInterface.reportError();
                            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Apply", "LseqTdBebopHandler");
                        }
                    }
                    catch (Exception e)
                    {
                        // An exception is traced and reported through m_noError only, without
                        // setting an error code.
                        System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, e.Message, "LseqTdBebopHandler");
                        m_noError = false;
                    }
                }
            }



            if (!m_Aborted && m_noError)
            {
                // init runs only after the table was accepted; its failure, like the others, is
                // acted on by ExecuteTask through m_noError.
                m_noError = BebopInterface.init();
                if (!m_noError)
                {
                    m_Variables["Bebop Error ID"].Value = 10004;
                    int iErrorId = BebopInterface.reportError();
                    System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Apply", "LseqTdBebopHandler");
                }
            }
        }

        /// <summary> From the lseqExecuteTask mehtod, when an execution is not to be aborted, this method is called.</summary>
        protected virtual void ExecuteTask()
        {
            // m_passFlag starts each run true and is cleared only when go fails, which stops the
            // phase results from being read.
            m_passFlag = true;
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "LseqTdBebopHandler");

            // An abort set before this call ends the run with cleared results and a completion
            // notice.
            if (m_Aborted)
            {
                System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "LseqTdBebopHandler");
                ClearAllResults();
                OnCompleted();
                return;
            }

            // A failure left by Apply, ApplySamplingFrequency or input setup ends the run here and
            // sets m_needInit, so the next Execute repeats the whole Apply sequence.
            if (m_noError == false)
            {
                System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask find error", "LseqTdBebopHandler");
                m_needInit = true;
                m_Variables["PassFail"].Value = false;
                ClearAllResults();
                OnCompleted();
                return;
            }

            if (m_noError)
            {
                if (m_noError == false)
                {
                    m_Variables["PassFail"].Value = false;
                    ClearAllResults();
                    OnCompleted();
                    return;
                }
                else
                {
                    if (m_noError)
                    {
                        // Runs the measurement on the input that Execute placed through
                        // SetInputData.
                        m_noError = BebopInterface.go();
                    }
                    if (!m_noError)
                    {
                        System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask go cdei error", "LseqTdBebopHandler");
                        int iErrorId = BebopInterface.reportError();
                        // Only a positive ID from reportError replaces the code; otherwise Bebop
                        // Error ID keeps its previous value.
                        if (iErrorId > 0)
                        {
                            m_Variables["Bebop Error ID"].Value = iErrorId;
                        }

                        m_Variables["PassFail"].Value = false;
                        ClearAllResults();
                        // Clearing m_passFlag keeps the output read below from filling PhaseShiftV
                        // for a failed run.
                        m_passFlag = false;
                    }
                    else
                    {
                        m_Variables["PassFail"].Value = true;
                        m_Variables["Bebop Error ID"].Value = 0;
                    }

                    // The output table is read whether or not go succeeded, and m_noError now
                    // reflects this read; a failed go followed by a good read still clears
                    // m_needInit below.
                    m_noError = BebopInterface.getOutputData(m_outputData, false);
                    if (m_Aborted)
                    {
                        System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "LseqTdBebopHandler");
                        // An abort during the run discards results, but the outcome of the output
                        // read still stands in m_noError.
                        ClearAllResults();
                    }
                    else if (!m_noError)
                    {
                        System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask failed in CDE", "LseqTdBebopHandler");
                        // A failed output read records code 10005 and sets m_needInit, so the next
                        // Execute runs the full Apply sequence again.
                        m_Variables["Bebop Error ID"].Value = 10005;
                        int iErrorId = BebopInterface.reportError();
                        m_Variables["PassFail"].Value = false;
                        ClearAllResults();
                        m_needInit = true;
                    }
                    else
                    {
                        // After a good read the engine counts as set up: later Execute calls skip
                        // the full Apply sequence until m_needInit is set again, and only a
                        // changed sampling frequency is resent.
                        m_needInit = false;
                        lock (m_lock)
                        {
                            // Read under m_lock with the rest of the result transfer; a missing
                            // key gives 0 through GetIntFromBebop.
                            m_Variables["TdscdmaFailedFlowId"].Value = GetIntFromBebop("tdscdmaFailedFlowID");
                            if (m_passFlag)
                            {
                                GetBebopResultHashtable();
                            }
                        }
                    }
                }
            }

            // After an abort the run returns without OnCompleted and without the end trace.
            if (m_Aborted)
            {
                System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "LseqTdBebopHandler");
                return;
            }
            else
            {
                OnCompleted();
            }
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "LseqTdBebopHandler");
        }

        /// <summary>Gets a double from Bebop. </summary>
        protected double GetDoubleFromBebop(string bebopString)
        {
            // Hashtable returns null for a missing key, which maps to negative infinity; a present
            // value must be a boxed double, because unboxing a boxed float or int with this cast
            // throws.
            if (m_outputData[bebopString] == null)
            {
                return Double.NegativeInfinity;
            }
            else
            {
                return (double)(m_outputData[bebopString]);
            }
        }

        /// <summary>Gets a float from Bebop. </summary>
        protected float GetFloatFromBebop(string bebopString)
        {
            // A missing key gives negative infinity; a present value must be a boxed float for the
            // unboxing cast to succeed.
            if (m_outputData[bebopString] == null)
            {
                return Single.NegativeInfinity;
            }
            else
            {
                return (float)(m_outputData[bebopString]);
            }
        }

        /// <summary>Gets an int from Bebop. </summary>
        protected int GetIntFromBebop(string bebopString)
        {
            // A missing key gives 0, which cannot be told apart from a real 0; a present value
            // must be a boxed int.
            if (m_outputData[bebopString] == null)
            {
                return 0;
            }
            else
            {
                return (int)(m_outputData[bebopString]);
            }
        }

        /// <summary>Transfers the form to the bebop. </summary>
        protected void PutVariableIntoBebopVector(string variableKey, string bebopString)
        {
            // Only int[] and float[] variables are transferred; any other value type leaves the
            // engine vector untouched. Both branches write floats, so integers {3, 5} are sent as
            // {3f, 5f}.
            if (m_Variables[variableKey].Value is int[])
            {
                int[] values = (int[])m_Variables[variableKey].Value;
                // The vector must already be in the table from GetBebopParameterHashtable; if the
                // engine supplied none, nothing is sent for this key.
                ManagedVector vector = (ManagedVector)m_parameterData[bebopString];
                if (vector == null)
                {
                    return;
                }
                float[] data;
                // The engine's float buffer is reused when its Length equals the source length,
                // otherwise a new one is allocated; a two-element buffer receiving three values
                // gets a fresh three-element array.
                if ((vector.Data == null) || (vector.Length != values.Length))
                {
                    data = new float[values.Length];
                }
                else
                {
                    data = (float[])vector.Data;
                }
                for (int index = 0; index < values.Length; ++index)
                {
                    data[index] = values[index];
                }

                // Length and DataStartIndex are reset along with Data so the engine reads exactly
                // the copied values from index 0.
                vector.Data = data;
                vector.Length = data.Length;
                vector.DataStartIndex = 0;
            }
            else if (m_Variables[variableKey].Value is float[])
            {
                // Same steps as the integer branch, copying the float values directly.
                float[] values = (float[])m_Variables[variableKey].Value;
                ManagedVector vector = (ManagedVector)m_parameterData[bebopString];
                
                if (vector == null)
                {
                    return;
                }
                float[] data;
                if ((vector.Data == null) || (vector.Length != values.Length))
                {
                    data = new float[values.Length];
                }
                else
                {
                    data = (float[])vector.Data;
                }
                for (int index = 0; index < values.Length; ++index)
                {
                    data[index] = values[index];
                }

                vector.Data = data;
                vector.Length = data.Length;
                vector.DataStartIndex = 0;
            }
        }

        /// <summary>Transfers vector to variable. </summary>
        protected void PutBebopVectorIntoVariable(string variableKey, string bebopString)
        {
            // A missing entry, or one that is not a ManagedVector, leaves the variable an empty
            // float array rather than null, so readers can rely on Length.
            if ((m_outputData[bebopString] != null) && (m_outputData[bebopString] is ManagedVector))
            {
                object data = ((ManagedVector)m_outputData[bebopString]).Data;
                // In the case of error, EVM array was empty.
                if (data is float[])
                {
                    // No copy is made here; the variable gets the object that Data returns.
                    m_Variables[variableKey].Value = ((ManagedVector)m_outputData[bebopString]).Data;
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
        /// Copies an engine float vector into an ArraySegmentEx&lt;float&gt; variable in place,
        /// resizing the segment rather than replacing it; a variable holding anything else is left
        /// untouched.
        /// </summary>
        protected void PutBebopVectorIntoArraySegment(string variableKey, string bebopString)
        {
            ArraySegmentEx<float> result = m_Variables[variableKey].Value as ArraySegmentEx<float>;
            if (result == null)
            {
                return;
            }
            if ((m_outputData[bebopString] != null) && (m_outputData[bebopString] is ManagedVector))
            {
                object data = ((ManagedVector)m_outputData[bebopString]).Data;
                // In the case of error, EVM array was empty.
                if (data is float[])
                {
                    float[] newData = data as float[];
                    int len = newData.Length;
                    // Output longer than the segment's MaxLength is cut: 1200 values into a
                    // segment with MaxLength 1000 keep the first 1000.
                    if (len > result.MaxLength)
                    {
                        len = result.MaxLength;
                    }
                    result.Resize(len);
                    for (int i = 0; i < len; i++)
                    {
                        result[i] = newData[i];
                    }
                }
                else
                {
                    // A non-float payload or a missing entry resizes the segment to 0 instead of
                    // leaving old values in it.
                    result.Resize(0);
                }
            }
            else
            {
                result.Resize(0);
            }
        }
        #endregion

        #region ~LseqBebopHandlerBase Abstract Methods~

        /// <summary>Handler is turned off or on at run time.</summary>
        public override bool Enabled
        {
            get
            {
                // Returns the local m_Enabled, which the setter updates only after resources are
                // prepared or released.
                return m_Enabled;
            }
            set
            {
                // The base is told first; then, under m_lock, enabling flags a full re-setup and
                // rebinds the engine through PrepareResources, while disabling clears the tables
                // and results.
                base.Enabled = value;
                lock (m_lock)
                {
                    if (value == true)
                    {
                        m_needInit = true;
                        m_noError = true;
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

        /// <summary>Initlializes this handler. This method is called once on top preset. </summary>
        public override void Initialize(IMac obj)
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "LseqTdBebopHandler");

            // Flags the parameters so the first Execute calls Apply.
            m_applyBebopParamsNeeded = true;        // flag to apply parameters
            ConstructArraySegmentVariables();            
            InitBebopInterface();
            // m_noError is reset after InitBebopInterface, so the first Execute starts Apply
            // whatever setMediator returned.
            m_noError = true;
        }

        /// <summary>Lseq calls this method when it is either started from a stop or run. Once Setup is called, the Execute method is called repeatedly.</summary>
        public override void Setup()
        {
            // A disabled handler ignores Setup, leaving its flags as they were.
            if (m_Enabled == false)
            {
                return;
            }

            lock (m_lock)
            {
                // Clearing m_Aborted and setting m_needInit under m_lock makes the first Execute
                // after a start run the full Apply sequence.
                m_Aborted = false;
                m_needInit = true;
                m_noError = true;
            }
        }

        /// <summary>Lseq calls this method repeatedly after the Setup method was called and prior to the Cleanup method being called.</summary>
        public override void Execute()
        {
            // A disabled handler does nothing; an aborted one also skips input and engine calls.
            if (m_Enabled == false)
            {
                return;
            }

            if (!m_Aborted)
            {
                // check for updates to Bebop parameters
                if (m_applyBebopParamsNeeded || m_needInit)           // if not -- no need to call Apply
                {
                    // Apply is called when parameters are flagged as changed or the engine needs
                    // re-initialising, and the flag is cleared even if Apply failed. Any failure is
                    // then reported through m_noError in ExecuteTask.
                    Apply();
                    // The output table is cleared after every Apply so no results from before the
                    // new setup remain.
                    PrepareOutputData();
                    m_applyBebopParamsNeeded = false; 
                }
                // even if Apply was not called, must still ensure that the sampling frequency is correct
                else
                {
                    float newFs = (float)m_parameterData["samplingFrequency"];  // this is what Bebop is suggesting (updated in Apply)
                    // Convert.ToSingle accepts whatever numeric type the variable holds, while the
                    // table value is cast directly and must already be a boxed float.
                    float odlFs = Convert.ToSingle(m_Variables["SamplingFrequencyLocal"].Value);
                    
                    // Exact comparison works because after a resend the table holds the very value
                    // taken from the variable.
                    if (odlFs != newFs)
                    {
                        ApplySamplingFrequency(); 
                    }
                }

                if (m_noError)
                {
                    // Input is fetched only when no step has failed; ExecuteTask runs either way,
                    // so a failure is reported and triggers re-initialisation.
                    SetInputData();     // grabs the data from the hardware's iq buffer
                }
                ExecuteTask();      // call Bebop and check for success
            }
        }

        /// <summary>This is to make sure sampling frequency is set to the correct. </summary>
        public void ApplySamplingFrequency()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplySamplingFrequency", "LseqTdBebopHandler");
            // Only the sampling frequency entry changes; the rest of the table from the last Apply
            // is sent again with it.
            m_parameterData["samplingFrequency"] = m_Variables["SamplingFrequencyLocal"].Value;
            m_noError = BebopInterface.setParameterData(m_parameterData);
            // init is only called when setParameterData succeeded, so either failure is seen by
            // ExecuteTask.
            if (m_noError)
            {
                m_noError = BebopInterface.init();
            }
        }

        /// <summary>Lseq calls this method when the measurement is terminated due to error or user action.</summary>
        public override void ReleaseResources()
        {
            // Empties the engine tables and all results; the mediator is bound again only by a
            // later PrepareResources.
            ClearBebopInterface();
            ClearAllResults();
        }

        /// <summary>Lseq calls this method when the measurement is initialized or re-initialized.</summary> 
        public override void PrepareResources()
        {
            // Sets the parameter flag and rebinds the mediator; the Enabled setter calls it after
            // setting m_needInit and m_noError.
            m_applyBebopParamsNeeded = true;        // flag to apply parameters
            InitBebopInterface();
        }

        /// <summary>Tells Bebop to check the licence and allocate variables.  Call when structure of inputvector, outputvector or parameters might be changed.</summary>
        protected virtual void InitBebopInterface()
        {
            // With no engine interface nothing is done and m_noError keeps its value.
            if (BebopInterface != null)
            {
                // Binds the TDSCDMA mediator; a failure records code 10000 and sets m_noError
                // false.
                m_noError = BebopInterface.setMediator("TDSCDMA");
                if (!m_noError)
                {
                    m_Variables["Bebop Error ID"].Value = 10000;
                    int iErrorId = BebopInterface.reportError();
                    System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "LseqTdBebopHandler");
                }
            }
        }
        #endregion
    }
}
