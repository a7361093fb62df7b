/*
 * Runs a TD-SCDMA code-domain demodulation through a Bebop mediator. Every property here reads or
 * writes an entry in the base class's m_Variables table under the string key added in
 * ConstructVariables. Initialize creates the output vectors and selects the "TDSCDMA" mediator.
 * Each Execute then calls ConfigureAndRunBebopInterface, which does several things in order: when
 * m_needInit is set it selects the measurement, fetches the engine's parameter table, copies the
 * variables into it under the engine's own key names and calls init; then it passes Data as the
 * input vector, runs go, registers the caller's trace arrays as output targets, fetches outputs
 * and post-processes PhaseShiftV. The flags m_needInit, m_noError and m_Aborted carry state
 * between these steps, and TRACE is defined so that the Trace.WriteLineIf calls are compiled in.
 */
#define TRACE

using System;
using System.Diagnostics;
using System.ComponentModel;
using Agilent.SA.Types;
using Agilent.SA.InstInterfaces;
using System.Collections;
using Agilent.SA.BackusDsp;
using VariableData = System.Collections.Hashtable;
using TaskStatus = Agilent.SA.Types.TaskStatus;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Computes 3GPP TDSCDMA transmitter demodulation measurements
    /// using the Bebop DSP library.
    /// </summary>
    public class TdBebopCdpHandler : BebopHandlerBase
    {
        #region autogen
        /// <summary>
        /// Constructs and initializes a new TdBebopCdpHandler object.
        /// </summary>
        public TdBebopCdpHandler()
        {
        }
        #endregion autogen

        /// <summary>
        /// Constructs and initializes a new TdBebopCdpHandler specifying
        /// the IBebopServer object to use.
        /// </summary>
        /// <param name="bebopServer">The IBebopServer object to use.</param>
        /// <remarks>This constructor is used by non Analyzer applications
        /// such as the demo.</remarks>
        public TdBebopCdpHandler(IBebopServer bebopServer)
            : base(bebopServer)
        {
        }

        #region Variables and Properties

        #region CdpHanlderParameters
        ///<summary>DisableFilterDelayTruncation Mode</summary>
        [Category("Cdp Handler Parameters")]
        public bool DisableFilterDelayTruncation
        {
            // Each getter unboxes the stored object to the property's type, so the value kept
            // under the key must have exactly that boxed type; for example a double stored under
            // "Alpha" would make the (float) cast throw.
            get
            {
                // The key text must match the one added in ConstructVariables;
                // ConfigureAndRunBebopInterface reads the same key when it copies the value to the
                // engine.
                return (bool)m_Variables["DisableFilterDelayTruncation"].Value;
            }
            set
            {
                // A setter only replaces the stored value. The engine receives parameters only
                // inside the m_needInit block of ConfigureAndRunBebopInterface, and a successful
                // run clears m_needInit. A change made after a good run therefore takes effect
                // only after Enabled is set true, Setup runs, or a run fails; Data is the one
                // value passed on every run.
                m_Variables["DisableFilterDelayTruncation"].Value = value;
            }
        }

        ///<summary>Alpha Mode</summary>
        [Category("Cdp Handler Parameters")]
        public Single Alpha
        {
            get
            {
                // Defaults to 0.22f and is sent to the engine as "alpha".
                return (float)m_Variables["Alpha"].Value;
            }
            set
            {
                m_Variables["Alpha"].Value = value;
            }
        }

        ///<summary>SamplingFrequency Mode</summary>
        [Category("Cdp Handler Parameters")]
        public Single SamplingFrequency
        {
            get
            {
                // Defaults to 7.5e6 and is sent as "samplingFrequency"; SignalChipRate below
                // defaults to 1.28e6 and goes out as "signalChipRate".
                return (float)m_Variables["SamplingFrequency"].Value;
            }
            set
            {
                m_Variables["SamplingFrequency"].Value = value;
            }
        }

        ///<summary>SignalChipRate Mode</summary>
        [Category("Cdp Handler Parameters")]
        public float SignalChipRate
        {
            get
            {
                return (float)m_Variables["SignalChipRate"].Value;
            }
            set
            {
                m_Variables["SignalChipRate"].Value = value;
            }
        }

        ///<summary>SpectralInversion Mode</summary>
        [Category("Cdp Handler Parameters")]
        public bool SpectralInversion
        {
            get
            {
                // Defaults to true and is sent unchanged as "spectralInversion".
                return (bool)m_Variables["SpectralInversion"].Value;
            }
            set
            {
                m_Variables["SpectralInversion"].Value = value;
            }
        }

        ///<summary>Enable8PSKFeatures Mode</summary>
        [Category("Cdp Handler Parameters")]
        public bool Enable8PSKFeatures
        {
            get
            {
                // Defaults to false and is copied to "enable8PSKFeatures" on every parameter
                // transfer, whatever the HSDPA setting.
                return (bool)m_Variables["Enable8PSKFeatures"].Value;
            }
            set
            {
                m_Variables["Enable8PSKFeatures"].Value = value;
            }
        }

        ///<summary>EnableHSDPAFeatures Mode</summary>
        [Category("Cdp Handler Parameters")]
        public bool EnableHSDPAFeatures
        {
            get
            {
                // Defaults to true. Besides being sent as "enableHSDPAFeatures", it decides
                // whether ModFormatIDMode, ModFormatUserEntryV, eUCCHPresentFlag and eUCCHLengthV
                // are transferred at all; when it is false those four values stay out of the
                // engine table.
                return (bool)m_Variables["EnableHSDPAFeatures"].Value;
            }
            set
            {
                m_Variables["EnableHSDPAFeatures"].Value = value;
            }
        }

        ///<summary>ModFormatIDMode Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int ModFormatIDMode
        {
            get
            {
                // Sent as "modFormatIDMode" only when EnableHSDPAFeatures is true; the Preset
                // value of TdscdmaBebopHandler.ModFormatIDModeTypes additionally causes
                // ModFormatUserEntryV to be copied.
                return (int)m_Variables["ModFormatIDMode"].Value;
            }
            set
            {
                m_Variables["ModFormatIDMode"].Value = value;
            }
        }

        ///<summary>ModFormatUserEntryV Mode</summary>
        [Category("Cdp Handler Parameters")]
        public Int32[] ModFormatUserEntryV
        {
            get
            {
                // Stored as int[], but PutVariableIntoBebopVector converts each element to float
                // when it fills the engine's "modFormatUserEntryV" vector.
                return (int[])m_Variables["ModFormatUserEntryV"].Value;
            }
            set
            {
                m_Variables["ModFormatUserEntryV"].Value = value;
            }
        }

        ///<summary>TdscdmaSubFrameNumberUnderTest Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int TdscdmaSubFrameNumberUnderTest
        {
            get
            {
                // Sent as "tdscdmaSubFrameNumberUnderTest"; the next property goes out as
                // "tdscdmaSubFrameUnderTest". Both default to 0.
                return (int)m_Variables["TdscdmaSubFrameNumberUnderTest"].Value;
            }
            set
            {
                m_Variables["TdscdmaSubFrameNumberUnderTest"].Value = value;
            }
        }

        ///<summary>TdscdmaSubFrameUnderTest Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int TdscdmaSubFrameUnderTest
        {
            get
            {
                return (int)m_Variables["TdscdmaSubFrameUnderTest"].Value;
            }
            set
            {
                m_Variables["TdscdmaSubFrameUnderTest"].Value = value;
            }
        }

        ///<summary>TdscdmaSlotUnderTest Mode</summary>
        [Category("Cdp Handler Parameters")]
        public string TdscdmaSlotUnderTest
        {
            get
            {
                // Unlike the other selectors this is a string, defaulting to "TS0", and it is
                // forwarded to "tdscdmaSlotUnderTest" without conversion.
                return (string)m_Variables["TdscdmaSlotUnderTest"].Value;
            }
            set
            {
                m_Variables["TdscdmaSlotUnderTest"].Value = value;
            }
        }

        ///<summary>TdscdmaMaxUserNum Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int TdscdmaMaxUserNum
        {
            get
            {
                // Sent as "tdscdmaMaxUserNum"; the numbered TdscdmaMaxUserNum0 to 6 variables are
                // separate keys with their own engine names.
                return (int)m_Variables["TdscdmaMaxUserNum"].Value;
            }
            set
            {
                m_Variables["TdscdmaMaxUserNum"].Value = value;
            }
        }

        ///<summary>ActiveIDThresholdSettingMode Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int ActiveIDThresholdSettingMode
        {
            get
            {
                // Defaults to the Auto member of
                // TdscdmaBebopHandler.ActiveIDThresholdSettingModeTypes, stored as int so the
                // getter's cast succeeds.
                return (int)m_Variables["ActiveIDThresholdSettingMode"].Value;
            }
            set
            {
                m_Variables["ActiveIDThresholdSettingMode"].Value = value;
            }
        }

        ///<summary>ActiveIDPowerThreshold Mode</summary>
        [Category("Cdp Handler Parameters")]
        public float ActiveIDPowerThreshold
        {
            get
            {
                // Defaults to 0.0f and is sent as "activeIDPowerThreshold" together with the
                // setting mode above.
                return (float)m_Variables["ActiveIDPowerThreshold"].Value;
            }
            set
            {
                m_Variables["ActiveIDPowerThreshold"].Value = value;
            }
        }

        ///<summary>TdscdmaScrambleCodeID Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int TdscdmaScrambleCodeID
        {
            get
            {
                // Sent as "tdscdmaScrambleCodeID"; the base midamble ID below is sent as
                // "tdscdmaBaseMidAmbleID". Both default to 0.
                return (int)m_Variables["TdscdmaScrambleCodeID"].Value;
            }
            set
            {
                m_Variables["TdscdmaScrambleCodeID"].Value = value;
            }
        }

        ///<summary>TdscdmaBaseMidAmbleID Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int TdscdmaBaseMidAmbleID
        {
            get
            {
                return (int)m_Variables["TdscdmaBaseMidAmbleID"].Value;
            }
            set
            {
                m_Variables["TdscdmaBaseMidAmbleID"].Value = value;
            }
        }

        ///<summary>ActiveIDMode Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int ActiveIDMode
        {
            get
            {
                // Sent as "activeIDMode". When it equals the Preset member of
                // TdscdmaBebopHandler.ActiveIDModeTypes, ActiveStatusV is also copied to the
                // engine.
                return (int)m_Variables["ActiveIDMode"].Value;
            }
            set
            {
                m_Variables["ActiveIDMode"].Value = value;
            }
        }

        ///<summary>ActiveStatusV Mode</summary>
        [Category("Cdp Handler Parameters")]
        public Int32[] ActiveStatusV
        {
            get
            {
                // Copied, as floats, into the engine vector "activeFlagUserEntryV", and only while
                // ActiveIDMode is Preset; otherwise the engine keeps whatever vector
                // getParameterData supplied.
                return (int[])m_Variables["ActiveStatusV"].Value;
            }
            set
            {
                m_Variables["ActiveStatusV"].Value = value;
            }
        }

        ///<summary>PhaseRotateEstimateFlag Mode</summary>
        [Category("Cdp Handler Parameters")]
        public bool PhaseRotateEstimateFlag
        {
            get
            {
                // The key begins with a lower-case letter, unlike the property;
                // NameStrings.PhaseRotateEstimateFlag holds the same spelling. The value also
                // picks how PhaseShiftV is filled after a run.
                return (bool)m_Variables["phaseRotateEstimateFlag"].Value;
            }
            set
            {
                m_Variables["phaseRotateEstimateFlag"].Value = value;
            }
        }

        ///<summary>FrequencyReference Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int FrequencyReference
        {
            get
            {
                // Defaults to TdscdmaBebopHandler.FrequencyReferenceTypes.ReceivedIdealFrequency
                // cast to int, and is sent as "frequencyReference".
                return (int)m_Variables["FrequencyReference"].Value;
            }
            set
            {
                m_Variables["FrequencyReference"].Value = value;
            }
        }

        ///<summary>UpDnSwitchPoint Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int UpDnSwitchPoint
        {
            get
            {
                // The engine key keeps the same capitalised spelling, "UpDnSwitchPoint", unlike
                // most other engine keys.
                return (int)m_Variables["UpDnSwitchPoint"].Value;
            }
            set
            {
                m_Variables["UpDnSwitchPoint"].Value = value;
            }
        }

        ///<summary>TdscdmaDLPilotID Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int TdscdmaDLPilotID
        {
            get
            {
                return (int)m_Variables["TdscdmaDLPilotID"].Value;
            }
            set
            {
                m_Variables["TdscdmaDLPilotID"].Value = value;
            }
        }

        ///<summary>EvmIncludingIQOffset Mode</summary>
        [Category("Cdp Handler Parameters")]
        public bool EvmIncludingIQOffset
        {
            get
            {
                // Defaults to true and is sent as "evmIncludingIQOffset"; CompensateIQImb below
                // defaults to false and goes out as "compensateIQImb".
                return (bool)m_Variables["EvmIncludingIQOffset"].Value;
            }
            set
            {
                m_Variables["EvmIncludingIQOffset"].Value = value;
            }
        }

        ///<summary>CompensateIQImb Mode</summary>
        [Category("Cdp Handler Parameters")]
        public bool CompensateIQImb
        {
            get
            {
                return (bool)m_Variables["CompensateIQImb"].Value;
            }
            set
            {
                m_Variables["CompensateIQImb"].Value = value;
            }
        }

        ///<summary>RRCFilter Mode</summary>
        [Category("Cdp Handler Parameters")]
        public bool RRCFilter
        {
            get
            {
                // The engine receives the inverse under "skipRxFilter": the default true sends
                // skipRxFilter = false, and setting this false sends true.
                return (bool)m_Variables["RRCFilter"].Value;
            }
            set
            {
                m_Variables["RRCFilter"].Value = value;
            }
        }

        ///<summary>ReceiverMode Mode</summary>
        [Category("Cdp Bebop Parameters")]
        public bool ReceiverMode
        {
            get
            {
                // This reads and writes the key "ReceiverMode", as ConstructVariables and the
                // engine transfer do.
                return (bool)m_Variables["ReceiverMode"].Value;
            }
            set
            {
                m_Variables["ReceiverMode"].Value = value;
            }
        }

        ///<summary>UseMultiChannelEstimator Mode</summary>
        [Category("Cdp Handler Parameters")]
        public bool UseMultiChannelEstimator
        {
            get
            {
                // Defaults to true and is forwarded as "useMultiChannelEstimator".
                return (bool)m_Variables["UseMultiChannelEstimator"].Value;
            }
            set
            {
                m_Variables["UseMultiChannelEstimator"].Value = value;
            }
        }

        ///<summary>MidambleShiftPowerMode Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int MidambleShiftPowerMode
        {
            get
            {
                // Compared against TdscdmaBebopHandler.MidambleShiftModeTypes, the same enum used
                // by MidambleShiftMode; the Preset value adds MidambleShiftsCodeChannelEntryV to
                // the transfer.
                return (int)m_Variables["MidambleShiftPowerMode"].Value;
            }
            set
            {
                m_Variables["MidambleShiftPowerMode"].Value = value;
            }
        }

        ///<summary>MidambleShiftsCodeChannelEntryV Mode</summary>
        [Category("Cdp Handler Parameters")]
        public Int32[] MidambleShiftsCodeChannelEntryV
        {
            get
            {
                // Copied, converted to floats, into the engine vector of the same lower-camel name
                // only while MidambleShiftPowerMode is Preset.
                return (int[])m_Variables["MidambleShiftsCodeChannelEntryV"].Value;
            }
            set
            {
                m_Variables["MidambleShiftsCodeChannelEntryV"].Value = value;
            }
        }

        ///<summary>PhaseRotateCodeChannelEntryV Mode</summary>
        [Category("Evm Handler Parameters")]
        public float[] PhaseRotateCodeChannelEntryV
        {
            get
            {
                // Reaches the engine only while PhaseRotateEstimateFlag is false. When the flag is
                // true only the length is used: the engine vector receives that many zeros, so
                // three entries send [0, 0, 0].
                return (float[])m_Variables["PhaseRotateCodeChannelEntryV"].Value;
            }
            set
            {
                m_Variables["PhaseRotateCodeChannelEntryV"].Value = value;
            }
        }

        ///<summary>TdscdmaMidAmbleDerivationDirection Mode</summary>
        [Category("Cdp Handler Parameters")]
        public bool TdscdmaMidAmbleDerivationDirection
        {
            get
            {
                // A bool, defaulting to false, forwarded as "tdscdmaMidAmbleDerivationDirection".
                return (bool)m_Variables["TdscdmaMidAmbleDerivationDirection"].Value;
            }
            set
            {
                m_Variables["TdscdmaMidAmbleDerivationDirection"].Value = value;
            }
        }

        ///<summary>TdscdmaSubFrameBoundaryStart Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int TdscdmaSubFrameBoundaryStart
        {
            get
            {
                // Sent as "tdscdmaSubFrameBoundaryStart"; the offset below goes out as
                // "tdscdmaSubFrameOffset". Both default to 0.
                return (int)m_Variables["TdscdmaSubFrameBoundaryStart"].Value;
            }
            set
            {
                m_Variables["TdscdmaSubFrameBoundaryStart"].Value = value;
            }
        }

        ///<summary>TdscdmaSubFrameOffset Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int TdscdmaSubFrameOffset
        {
            get
            {
                return (int)m_Variables["TdscdmaSubFrameOffset"].Value;
            }
            set
            {
                m_Variables["TdscdmaSubFrameOffset"].Value = value;
            }
        }

        ///<summary>TdscdmaSOADLPilotID Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int TdscdmaSOADLPilotID
        {
            get
            {
                return (int)m_Variables["TdscdmaSOADLPilotID"].Value;
            }
            set
            {
                m_Variables["TdscdmaSOADLPilotID"].Value = value;
            }
        }

        ///<summary>TdscdmaULPilotID Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int TdscdmaULPilotID
        {
            get
            {
                return (int)m_Variables["TdscdmaULPilotID"].Value;
            }
            set
            {
                m_Variables["TdscdmaULPilotID"].Value = value;
            }
        }

        ///<summary>TdscdmaRelativeTimingReference Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int TdscdmaRelativeTimingReference
        {
            get
            {
                // Defaults to the TdscdmaMidambleTiming member of
                // Agilent.SA.Types.TdscdmaRelativeTimingReference, stored as int.
                return (int)m_Variables["TdscdmaRelativeTimingReference"].Value;
            }
            set
            {
                m_Variables["TdscdmaRelativeTimingReference"].Value = value;
            }
        }

        ///<summary>TdscdmaMaxUserNum0 Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int TdscdmaMaxUserNum0
        {
            get
            {
                // Each of TdscdmaMaxUserNum0 to TdscdmaMaxUserNum6 defaults to 0 and is forwarded
                // under the same name with a lower-case first letter, for example
                // "tdscdmaMaxUserNum0".
                return (int)m_Variables["TdscdmaMaxUserNum0"].Value;
            }
            set
            {
                m_Variables["TdscdmaMaxUserNum0"].Value = value;
            }
        }
        ///<summary>TdscdmaMaxUserNum1 Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int TdscdmaMaxUserNum1
        {
            get
            {
                return (int)m_Variables["TdscdmaMaxUserNum1"].Value;
            }
            set
            {
                m_Variables["TdscdmaMaxUserNum1"].Value = value;
            }
        }

        ///<summary>TdscdmaMaxUserNum2 Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int TdscdmaMaxUserNum2
        {
            get
            {
                return (int)m_Variables["TdscdmaMaxUserNum2"].Value;
            }
            set
            {
                m_Variables["TdscdmaMaxUserNum2"].Value = value;
            }
        }

        ///<summary>TdscdmaMaxUserNum3 Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int TdscdmaMaxUserNum3
        {
            get
            {
                return (int)m_Variables["TdscdmaMaxUserNum3"].Value;
            }
            set
            {
                m_Variables["TdscdmaMaxUserNum3"].Value = value;
            }
        }

        ///<summary>TdscdmaMaxUserNum4 Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int TdscdmaMaxUserNum4
        {
            get
            {
                return (int)m_Variables["TdscdmaMaxUserNum4"].Value;
            }
            set
            {
                m_Variables["TdscdmaMaxUserNum4"].Value = value;
            }
        }

        ///<summary>TdscdmaMaxUserNum5 Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int TdscdmaMaxUserNum5
        {
            get
            {
                return (int)m_Variables["TdscdmaMaxUserNum5"].Value;
            }
            set
            {
                m_Variables["TdscdmaMaxUserNum5"].Value = value;
            }
        }

        ///<summary>TdscdmaMaxUserNum6 Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int TdscdmaMaxUserNum6
        {
            get
            {
                return (int)m_Variables["TdscdmaMaxUserNum6"].Value;
            }
            set
            {
                m_Variables["TdscdmaMaxUserNum6"].Value = value;
            }
        }

        ///<summary>ActiveSlotThresholdIndB Mode</summary>
        [Category("Cdp Handler Parameters")]
        public float ActiveSlotThresholdIndB
        {
            get
            {
                // Defaults to 0.0f and is sent as "activeSlotThresholdIndB".
                return (float)m_Variables["ActiveSlotThresholdIndB"].Value;
            }
            set
            {
                m_Variables["ActiveSlotThresholdIndB"].Value = value;
            }
        }

        ///<summary>NoPilot Mode</summary>
        [Category("Cdp Handler Parameters")]
        public bool NoPilot
        {
            get
            {
                // Defaults to false and is sent as "noPilot".
                return (bool)m_Variables["NoPilot"].Value;
            }
            set
            {
                m_Variables["NoPilot"].Value = value;
            }
        }

        ///<summary>TDSCDMAMultiCarrierFilterOn Mode</summary>
        [Category("Cdp Handler Parameters")]
        public bool TDSCDMAMultiCarrierFilterOn
        {
            get
            {
                // The stored key is "TdscdmaMultiCarrierFilterOn", matching NameStrings, while the
                // engine receives the value under "TDSCDMAMultiCarrierFilterOn". The default is
                // true.
                return (bool)m_Variables["TdscdmaMultiCarrierFilterOn"].Value;
            }
            set
            {
                m_Variables["TdscdmaMultiCarrierFilterOn"].Value = value;
            }
        }

        ///<summary>MidambleShiftMode Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int MidambleShiftMode
        {
            get
            {
                // Sent as "midambleShiftMode"; when it equals MidambleShiftModeTypes.Preset,
                // MidambleShiftsUserEntryV is also converted and copied.
                return (int)m_Variables["MidambleShiftMode"].Value;
            }
            set
            {
                m_Variables["MidambleShiftMode"].Value = value;
            }
        }

        ///<summary>MidambleShiftsUserEntryV Mode</summary>
        [Category("Cdp Handler Parameters")]
        public Int32[] MidambleShiftsUserEntryV
        {
            get
            {
                return (int[])m_Variables["MidambleShiftsUserEntryV"].Value;
            }
            set
            {
                m_Variables["MidambleShiftsUserEntryV"].Value = value;
            }
        }

        ///<summary>FrameTriggerOn Mode</summary>
        [Category("Cdp Handler Parameters")]
        public bool FrameTriggerOn
        {
            get
            {
                // Defaults to false and is sent as "frameTriggerOn"; the delay below is a float in
                // seconds sent as "frameTriggerDelayInSeconds".
                return (bool)m_Variables["FrameTriggerOn"].Value;
            }
            set
            {
                m_Variables["FrameTriggerOn"].Value = value;
            }
        }

        ///<summary>FrameTriggerDelayInSeconds Mode</summary>
        [Category("Cdp Handler Parameters")]
        public float FrameTriggerDelayInSeconds
        {
            get
            {
                return (float)m_Variables["FrameTriggerDelayInSeconds"].Value;
            }
            set
            {
                m_Variables["FrameTriggerDelayInSeconds"].Value = value;
            }
        }

        ///<summary>CarrierFreqShiftFlag Mode</summary>
        [Category("Cdp Handler Parameters")]
        public bool CarrierFreqShiftFlag
        {
            get
            {
                // Defaults to false and is sent as "carrierFreqShiftFlag"; CarrierFreqOffset,
                // default 0.0f, goes out as "carrierFreqOffset".
                return (bool)m_Variables["CarrierFreqShiftFlag"].Value;
            }
            set
            {
                m_Variables["CarrierFreqShiftFlag"].Value = value;
            }
        }

        ///<summary>CarrierFreqOffset Mode</summary>
        [Category("Cdp Handler Parameters")]
        public float CarrierFreqOffset
        {
            get
            {
                return (float)m_Variables["CarrierFreqOffset"].Value;
            }
            set
            {
                m_Variables["CarrierFreqOffset"].Value = value;
            }
        }
        #endregion

        #region EvmHanlderParameters

        ///<summary>EUCCHLengthV Mode</summary>
        [Category("Evm Handler Parameters")]
        public Int32[] EUCCHLengthV
        {
            get
            {
                // The key starts with a lower-case "e". The vector is copied into the engine's
                // "eUCCHLengthV" whenever EnableHSDPAFeatures is true, with no further mode check.
                return (int[])m_Variables["eUCCHLengthV"].Value;
            }
            set
            {
                m_Variables["eUCCHLengthV"].Value = value;
            }
        }

        ///<summary>EUCCHPresentFlag Mode</summary>
        [Category("Evm Handler Parameters")]
        public bool EUCCHPresentFlag
        {
            get
            {
                // Defaults to true and is sent only when EnableHSDPAFeatures is true.
                return (bool)m_Variables["eUCCHPresentFlag"].Value;
            }
            set
            {
                m_Variables["eUCCHPresentFlag"].Value = value;
            }
        }
        #endregion

        #region CdpHandlerInputData
        ///<summary>CodeLevel_Analysis Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int DemodAnalysisCodeLevel
        {
            get
            {
                // Sent as "demodAnalysisCodeLevel" during parameter transfer. It is separate from
                // SpreadCodeLen, which only shapes the output key built in PrepareOutputData.
                return (int)m_Variables["DemodAnalysisCodeLevel"].Value;
            }
            set
            {
                m_Variables["DemodAnalysisCodeLevel"].Value = value;
            }
        }
        ///<summary>CodeIndex_Analysis Mode</summary>
        [Category("Cdp Handler Parameters")]
        public int DemodAnalysisCodeIndex
        {
            get
            {
                // Sent as "demodAnalysisCodeIndex". The despread symbol trace key uses CodeChannel
                // instead.
                return (int)m_Variables["DemodAnalysisCodeIndex"].Value;
            }
            set
            {
                m_Variables["DemodAnalysisCodeIndex"].Value = value;
            }
        }
        ///<summary>Data to be analyzed</summary>
        [Category("Cdp Handler Input Data")]
        public ArraySegmentEx<float> Data
        {
            get
            {
                // This is the only input re-sent on every run. A null value, or a value that is
                // not an ArraySegmentEx<float>, stops the run with error 10006 and sets
                // m_needInit; the run returns before OnCompleted.
                return (ArraySegmentEx<float>)m_Variables["Data"].Value;
            }
            set
            {
                m_Variables["Data"].Value = value;
            }
        }
        #endregion

        #region CdpHandlerOutputData
        ///<summary>PhaseShiftV</summary>
        [Category("Cdp Handler Results")]
        public float[] PhaseShiftV
        {
            // After a successful run with PhaseRotateEstimateFlag true, this holds the engine's
            // estimates folded into the range (-180, 180]. With the flag false it holds 31 zeros,
            // and after a cleared result it is an empty array.
            get { return (float[])m_Variables["PhaseShiftV"].Value; }
        }

        ///<summary>TdscdmaFailedFlowId</summary>
        [Category("Cdp Handler Results")]
        public int TdscdmaFailedFlowId
        {
            // Read from the engine output "tdscdmaFailedFlowID" after each successful
            // getOutputData; it becomes 0 when that entry is absent.
            get { return (int)m_Variables["TdscdmaFailedFlowId"].Value; }
        }
        #endregion

        /// <summary>
        /// Gets the pass/fail indication. If passI equals 1 the limits check pass.
        /// </summary>
        [Category("Cdp Handler Results")]
        public bool PassFail
        {
            // Cleared at the start of each run, set true when go succeeds, and set false again if
            // go or getOutputData fails or ClearAllResults runs.
            get { return (bool)m_Variables["PassFail"].Value; }
        }

        /// <summary>
        /// Gets the Bebop error id.
        /// </summary>
        [Category("Cdp Handler Results")]
        public int BebopErrorId
        {
            // The handler's own codes mark where a run stopped: 10000 setMediator, 10001
            // setMeasurement, 10002 getParameterData, 10003 setParameterData, 10004 init, 10005
            // getOutputData, and 10006 missing Data or a failed setInputData. After a failed go it
            // takes reportError's value when that value is positive.
            get { return (int)m_Variables["Bebop Error ID"].Value; }
        }

        /// <summary>
        /// Exposes an IDictionary that contains all the output values
        /// from the mediator.
        /// </summary>
        [Category("Misc")]
        public Hashtable OutputData
        {
            // Returns the live table, not a copy, so its contents change when PrepareOutputData,
            // getOutputData, ClearAllResults or ClearBebopInterface run.
            get { return m_outputData; }
        }

        /// <summary>
        /// Sets chip trace array
        /// </summary>
        [Category("Misc")]
        public ArraySegmentEx<float> ChipTraceArray
        {
            set
            {
                // Stores the caller's segment by reference. PrepareOutputData points the chip
                // managed vector at it and resizes it to zero length before getOutputData runs, so
                // this segment and the six below must be set before the first Execute.
                m_chipTraceArray = value;
            }
        }

        /// <summary>
        /// Sets symbol trace array
        /// </summary>
        [Category("Misc")]
        public ArraySegmentEx<float> SymbolTraceArray
        {
            set
            {
                // Registered in PrepareOutputData under a key built from SpreadCodeLen and
                // CodeChannel, not under a fixed name.
                m_symbolTraceArray = value;
            }
        }

        /// <summary>
        /// Sets evm trace array
        /// </summary>
        [Category("Misc")]
        public ArraySegmentEx<float> EvmTraceArray
        {
            set
            {
                // Registered under "symbolEVMV" on each run.
                m_evmTraceArray = value;
            }
        }

        /// <summary>
        /// Sets mag error trace array
        /// </summary>
        [Category("Misc")]
        public ArraySegmentEx<float> MagTraceArray
        {
            set
            {
                // Registered under "symbolMagnitudeErrorV".
                m_magErrTraceArray = value;
            }
        }

        /// <summary>
        /// Sets phase error trace array
        /// </summary>
        [Category("Misc")]
        public ArraySegmentEx<float> PhaseTraceArray
        {
            set
            {
                // Registered under "symbolPhaseErrorV".
                m_phaseErrTraceArray = value;
            }
        }

        /// <summary>
        /// Sets symbol decision points array
        /// </summary>
        [Category("Misc")]
        public ArraySegmentEx<float> SymbolDesicionPointsArray
        {
            set
            {
                // Registered under "symbolDecisionPointV".
                m_symbolDesicionPointsArray = value;
            }
        }

        /// <summary>
        /// Sets symbol reference points array
        /// </summary>
        [Category("Misc")]
        public ArraySegmentEx<float> SymbolReferencePointsArrayArray
        {
            set
            {
                // Registered under "symbolReferenceV".
                m_symbolReferencePointsArray = value;
            }
        }

        /// <summary>
        /// Get/Set spread code length
        /// </summary>
        [Category("Misc")]
        public int SpreadCodeLen
        {
            // Defaults to 16. PrepareOutputData converts it with
            // TdMacUitilities.SpreadCodeLengthToCodeLevel into the ChannelLevel part of the
            // despread symbol trace key.
            get { return (int)m_Variables["Spread Code Length"].Value; }
            set { m_Variables["Spread Code Length"].Value = value; }
        }

        /// <summary>
        /// Get/Set code Channel
        /// </summary>
        [Category("Misc")]
        public int CodeChannel
        {
            // Inserted unchanged into the ChannelIndex part of that key. With CodeChannel 3 the
            // key ends in ".ChannelIndex-3.".
            get { return (int)m_Variables["Code Channel"].Value; }
            set { m_Variables["Code Channel"].Value = value; }
        }
        #endregion

        #region Private sub-classes

        /// <summary>
        /// Holds the m_Variables key strings, not the engine's names, which are written inline in
        /// ConfigureAndRunBebopInterface. The properties in this class use literal strings, so a
        /// key change has to be made in the literal, here and in ConstructVariables together.
        /// </summary>
        public class NameStrings
        {
            public const string Alpha = "Alpha";
            public const string SamplingFrequency = "SamplingFrequency";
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
            /// The value starts with a lower-case "p", as the stored key does, although the member
            /// name does not.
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
            public const string CompensateIQImb = "CompensateIQImb";
            /// <summary>
            /// This constant is "ReceiverMode", the key the ReceiverMode property reads and writes.
            /// ConstructVariables adds "ReceiverMode", and the parameter transfer
            /// reads that key.
            /// </summary>
            public const string ReceiverMode = "ReceiverMode";
            public const string RRCFilter = "RRCFilter";
            /// <summary>
            /// Both eUCCH keys start with a lower-case "e", while their member names start with
            /// "E".
            /// </summary>
            public const string EUCCHLengthV = "eUCCHLengthV";
            public const string EUCCHPresentFlag = "eUCCHPresentFlag";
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
            /// The constant matches the stored key. The property is named
            /// TDSCDMAMultiCarrierFilterOn, and that spelling is also the one the engine key uses.
            /// </summary>
            public const string TdscdmaMultiCarrierFilterOn = "TdscdmaMultiCarrierFilterOn";
            public const string MidambleShiftMode = "MidambleShiftMode";
            public const string MidambleShiftsUserEntryV = "MidambleShiftsUserEntryV";
            public const string FrameTriggerOn = "FrameTriggerOn";
            public const string FrameTriggerDelayInSeconds = "FrameTriggerDelayInSeconds";
            public const string CarrierFreqShiftFlag = "CarrierFreqShiftFlag";
            public const string CarrierFreqOffset = "CarrierFreqOffset";

            //input data parameters
            public const string DemodAnalysisCodeLevel = "DemodAnalysisCodeLevel";
            public const string DemodAnalysisCodeIndex = "DemodAnalysisCodeIndex";
            public const string Data = "Data";

            //output data parameters
            public const string PhaseShiftV = "PhaseShiftV";
            public const string TdscdmaFailedFlowId = "TdscdmaFailedFlowId";
            public const string PassFail = "PassFail";
            /// <summary>
            /// This key and the two below contain spaces, unlike the other keys.
            /// </summary>
            public const string BebopErrorId = "Bebop Error ID";

            public const string SpreadCodeLen = "Spread Code Length";
            public const string CodeChannel = "Code Channel";
        }

        #endregion Private sub-classes

        #region Private data

        const int MAX_POINTS = 500000;

        //Multi channel data
        ArraySegmentEx<float> m_chipTraceArray;
        /// <summary>
        /// Together with m_chipTraceArray above, these seven segments come from the trace setters
        /// and are owned by the caller; PrepareOutputData resizes each one to zero length on every
        /// run.
        /// </summary>
        ArraySegmentEx<float> m_symbolTraceArray;
        ArraySegmentEx<float> m_evmTraceArray;
        ArraySegmentEx<float> m_magErrTraceArray;
        ArraySegmentEx<float> m_phaseErrTraceArray;
        ArraySegmentEx<float> m_symbolDesicionPointsArray;
        ArraySegmentEx<float> m_symbolReferencePointsArray;

        //Managed Vector
        Bebop.ManagedVector m_chipTraceMangedVector;
        /// <summary>
        /// Created once in ConstructArraySegmentVariables, which Initialize calls.
        /// PrepareOutputData re-points each vector's Data at the matching segment and adds it to
        /// m_outputData, so getOutputData sees these objects.
        /// </summary>
        Bebop.ManagedVector m_symbolTraceMangedVector;
        Bebop.ManagedVector m_evmTraceMangedVector;
        Bebop.ManagedVector m_magErrTraceMangedVector;
        Bebop.ManagedVector m_phaseErrTraceMangedVector;
        Bebop.ManagedVector m_symbolDesicionPointsMangedVector;
        Bebop.ManagedVector m_symbolReferencePointsMangedVector;
        
        /// <summary>
        /// Guards the parameter copy, the result post-processing, the Enabled setter and the state
        /// reset in Setup, so those steps do not interleave when called from different threads.
        /// </summary>
        object m_lock = new object();
        // first time tdscdma cdp init cde, need init
        bool m_needInit = true;
        /// <summary>
        /// Filled by getParameterData with the engine's parameter entries. Vector entries arrive as
        /// Bebop.ManagedVector objects that PutVariableIntoBebopVector fills in place; the table is
        /// then passed back through setParameterData.
        /// </summary>
        VariableData m_parameterData = new VariableData();
        /// <summary>
        /// Holds the registered output vectors before getOutputData and whatever that call stores
        /// afterwards. GetIntFromBebop and PutBebopVectorIntoVariable read it.
        /// </summary>
        VariableData m_outputData = new VariableData();
        /// <summary>
        /// Holds the result of the most recent Bebop call. Each later step checks it and skips or
        /// clears results when it is false.
        /// </summary>
        bool m_noError = true;
        /// <summary>
        /// One input vector reused on every run; only its Data, Type and Length are replaced.
        /// </summary>
        Bebop.ManagedVector m_inputVector = new Bebop.ManagedVector();

        #endregion Private data

        #region Private methods

        /// <summary>
        /// Initializes the private mode variables (that appear in the Agilent.SA.MAC API).
        /// </summary>
        protected override void ConstructVariables()
        {
            // Empty arrays let the array getters cast successfully before a caller has set
            // anything. Every key a property reads has to be added here, or its first access
            // fails.
            float[] phaseShiftInit = new float[0];
            int[] modFormatUserEntryVInit = new int[0];
            int[] midambleShiftsCodeChannelEntryVInit = new int[0];
            int[] midambleShiftsUserEntryVInit = new int[0];
            int[] activeStatusVInit = new int[0];
            int[] codeChannelLengthInit = new int[0];
            float[] PhaseRotateCodeChannelEntryVInit = new float[0];
            // The result entries start in their cleared state: empty PhaseShiftV, flow id 0,
            // PassFail false and error id 0.
            m_Variables.Add("PhaseShiftV", phaseShiftInit);
            m_Variables.Add("TdscdmaFailedFlowId", 0);
            m_Variables.Add("PassFail", false);
            m_Variables.Add("Bebop Error ID", 0);

            m_Variables.Add("DisableFilterDelayTruncation", true);
            m_Variables.Add("Alpha", 0.22f);
            m_Variables.Add("SamplingFrequency", (float)7.5e6);
            m_Variables.Add("SignalChipRate", (float)1.28e6);
            m_Variables.Add("SpectralInversion", true);
            m_Variables.Add("Enable8PSKFeatures", false);
            m_Variables.Add("EnableHSDPAFeatures", true);
            m_Variables.Add("ModFormatIDMode", 0);
            m_Variables.Add("ModFormatUserEntryV", modFormatUserEntryVInit);
            m_Variables.Add("TdscdmaSubFrameNumberUnderTest", 0);
            m_Variables.Add("TdscdmaSubFrameUnderTest", 0);
            m_Variables.Add("TdscdmaSlotUnderTest", "TS0");
            m_Variables.Add("TdscdmaMaxUserNum", 0);
            // Enum defaults are cast to int because the matching getters unbox with (int).
            m_Variables.Add("ActiveIDThresholdSettingMode", (int)TdscdmaBebopHandler.ActiveIDThresholdSettingModeTypes.Auto);
            m_Variables.Add("ActiveIDPowerThreshold", 0.0f);
            m_Variables.Add("TdscdmaScrambleCodeID", 0);
            m_Variables.Add("TdscdmaBaseMidAmbleID", 0);
            m_Variables.Add("ActiveIDMode", (int)TdscdmaBebopHandler.ActiveIDModeTypes.Auto);
            m_Variables.Add("ActiveStatusV", activeStatusVInit);
            m_Variables.Add("phaseRotateEstimateFlag", true);
            m_Variables.Add("FrequencyReference", (int)TdscdmaBebopHandler.FrequencyReferenceTypes.ReceivedIdealFrequency);
            m_Variables.Add("UpDnSwitchPoint", 0);
            m_Variables.Add("TdscdmaDLPilotID", 0);
            m_Variables.Add("EvmIncludingIQOffset", true);
            m_Variables.Add("CompensateIQImb", false);
            m_Variables.Add("RRCFilter", true);
            m_Variables.Add("ReceiverMode", false);
            m_Variables.Add("UseMultiChannelEstimator", true);
            m_Variables.Add("TdscdmaMidAmbleDerivationDirection", false);
            // MidambleShiftPowerMode uses MidambleShiftModeTypes, the same enum as
            // MidambleShiftMode further down, and is compared against that enum's Preset value.
            m_Variables.Add("MidambleShiftPowerMode", (int)TdscdmaBebopHandler.MidambleShiftModeTypes.Auto);
            m_Variables.Add("MidambleShiftsCodeChannelEntryV", midambleShiftsCodeChannelEntryVInit);
            m_Variables.Add("PhaseRotateCodeChannelEntryV", PhaseRotateCodeChannelEntryVInit);
            m_Variables.Add("TdscdmaSubFrameBoundaryStart", 0);
            m_Variables.Add("TdscdmaSubFrameOffset", 0);
            m_Variables.Add("TdscdmaSOADLPilotID", 0);
            m_Variables.Add("TdscdmaULPilotID", 0);
            m_Variables.Add("TdscdmaRelativeTimingReference", (int)Agilent.SA.Types.TdscdmaRelativeTimingReference.TdscdmaMidambleTiming);
            m_Variables.Add("TdscdmaMaxUserNum0", 0);
            m_Variables.Add("TdscdmaMaxUserNum1", 0);
            m_Variables.Add("TdscdmaMaxUserNum2", 0);
            m_Variables.Add("TdscdmaMaxUserNum3", 0);
            m_Variables.Add("TdscdmaMaxUserNum4", 0);
            m_Variables.Add("TdscdmaMaxUserNum5", 0);
            m_Variables.Add("TdscdmaMaxUserNum6", 0);
            m_Variables.Add("ActiveSlotThresholdIndB", 0.0f);
            m_Variables.Add("NoPilot", false);
            m_Variables.Add("TdscdmaMultiCarrierFilterOn", true);
            m_Variables.Add("MidambleShiftMode", (int)TdscdmaBebopHandler.MidambleShiftModeTypes.Auto);
            m_Variables.Add("MidambleShiftsUserEntryV", midambleShiftsUserEntryVInit);
            m_Variables.Add("FrameTriggerOn", false);
            m_Variables.Add("FrameTriggerDelayInSeconds", 0.0f);
            m_Variables.Add("CarrierFreqShiftFlag", false);
            m_Variables.Add("CarrierFreqOffset", 0.0f);
            m_Variables.Add("eUCCHPresentFlag", true);
            m_Variables.Add("eUCCHLengthV", codeChannelLengthInit);
            m_Variables.Add("DemodAnalysisCodeLevel", 0);
            m_Variables.Add("DemodAnalysisCodeIndex", 0);
            // Data starts null, so an Execute before Data is set stops with error 10006.
            m_Variables.Add("Data", null);
            m_Variables.Add("Spread Code Length", 16); // 14 symbol SlotMode and 16 symbol Data field Mode
            m_Variables.Add("Code Channel", 0);
        }

        /// <summary>
        /// Handles any clean up or initialization prior to calling Go on the
        /// mediator singleton.
        /// </summary>
        void ClearBebopInterface()
        {
            // Clearing m_parameterData removes the engine vectors obtained earlier; the next
            // parameter transfer fetches them again because Enabled true and Setup both set
            // m_needInit.
            m_noError = true;
            m_parameterData.Clear();
            m_outputData.Clear();
        }

        public void ClearAllResults()
        {
            // Leaves "Bebop Error ID" untouched, so an error code set earlier in the same run
            // stays readable after the results are cleared.
            float[] phaseShiftInit = new float[0];
            m_Variables["PassFail"].Value = false;
            m_Variables["TdscdmaFailedFlowId"].Value = 0;
            m_Variables["PhaseShiftV"].Value = phaseShiftInit;

            // Clearing the output table also drops the trace vectors that PrepareOutputData
            // registered; they are added again on the next run.
            m_outputData.Clear();
        }

        /// <summary>
        /// Constructs the array segment variables.
        /// </summary>
        private void ConstructArraySegmentVariables()
        {
            //chip trace
            m_chipTraceMangedVector = new Bebop.ManagedVector();

            //symbol trace
            m_symbolTraceMangedVector = new Bebop.ManagedVector();

            //evm trace
            m_evmTraceMangedVector = new Bebop.ManagedVector();

            //mag error
            m_magErrTraceMangedVector = new Bebop.ManagedVector();

            //phase error
            m_phaseErrTraceMangedVector = new Bebop.ManagedVector();

            //symbol decision point
            m_symbolDesicionPointsMangedVector = new Bebop.ManagedVector();

            //symbol reference point
            m_symbolReferencePointsMangedVector = new Bebop.ManagedVector();
        }

        /// <summary>
        /// Handles any clean up or initialization prior to calling Go on the
        /// mediator singleton. Puts data into the output vector array.
        /// </summary>
        void ConfigureAndRunBebopInterface()
        {
            // Runs one measurement. In order it does the optional initialisation, the input
            // transfer, go, output registration and fetch, and the result post-processing, and
            // calls OnCompleted at the end unless the run was aborted.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ConfigureAndRunBebopInterface", "TdBebopCdpHandler");
            #region Bebop Mediator Interface
            // Resets the error and pass indicators so that each run reports only its own outcome.
            m_Variables["Bebop Error ID"].Value = 0;
            m_Variables["PassFail"].Value = false;
                    
            // The whole parameter transfer runs only on a first run or after a failure; a run that
            // reaches getOutputData successfully clears this flag.
            if (m_needInit)
            {
                // set mediator - the mediator string is defined in the "register.properties" file for Bebop mediator            
                m_noError = BebopInterface.setMeasurement("CDECAUI"); 
                                      
                if (!m_noError)
                {
                    // 10001 marks a failure of setMeasurement.
                    m_Variables["Bebop Error ID"].Value = 10001;
                    BebopInterface.reportError(); //report error
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ConfigureAndRunBebopInterface", "TdBebopCdpHandler");
                }

                // get the parameter data
                m_parameterData.Clear();
                // this function style is specific to the Mammoth mediator only and will be 
                // updated for the next version of Bebop.
                m_noError = BebopInterface.getParameterData(m_parameterData, true); 

                if (!m_noError)
                {
                    // 10002 marks a failure to fetch the engine's parameter table.
                    m_Variables["Bebop Error ID"].Value = 10002; 
                    BebopInterface.reportError(); //report error
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ConfigureAndRunBebopInterface", "TdBebopCdpHandler");
                }

                // put the parameter into hashtable to init CDP, start      
                if ((!m_Aborted) && (m_noError))
                {
                    // The lock keeps the Enabled setter and Setup from changing shared state while
                    // the variables are copied into the engine table.
                    lock (m_lock)
                    {           
                        // The engine keys use a lower-case first letter in most cases. Each entry
                        // copies the boxed value as stored, so the engine receives the same type
                        // the property exposes.
                        m_parameterData["tdscdmaSubFrameBoundaryStart"] = m_Variables["TdscdmaSubFrameBoundaryStart"].Value;
                        m_parameterData["tdscdmaSubFrameOffset"] = m_Variables["TdscdmaSubFrameOffset"].Value;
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
                        // In modes other than Preset the user vector is not copied, and the engine
                        // keeps the vector it supplied through getParameterData.
                        if (MidambleShiftMode == (int)TdscdmaBebopHandler.MidambleShiftModeTypes.Preset)
                        {
                            PutVariableIntoBebopVector("MidambleShiftsUserEntryV", "midambleShiftsUserEntryV");
                        }
                        m_parameterData["frameTriggerOn"] = m_Variables["FrameTriggerOn"].Value;
                        m_parameterData["frameTriggerDelayInSeconds"] = m_Variables["FrameTriggerDelayInSeconds"].Value;
                        m_parameterData["carrierFreqShiftFlag"] = m_Variables["CarrierFreqShiftFlag"].Value;
                        m_parameterData["carrierFreqOffset"] = m_Variables["CarrierFreqOffset"].Value;

                        m_parameterData["disableFilterDelayTruncation"] = m_Variables["DisableFilterDelayTruncation"].Value;
                        m_parameterData["alpha"] = m_Variables["Alpha"].Value;
                        m_parameterData["samplingFrequency"] = m_Variables["SamplingFrequency"].Value;
                        m_parameterData["signalChipRate"] = m_Variables["SignalChipRate"].Value;
                        m_parameterData["spectralInversion"] = m_Variables["SpectralInversion"].Value;
                        m_parameterData["enable8PSKFeatures"] = m_Variables["Enable8PSKFeatures"].Value;
                        m_parameterData["enableHSDPAFeatures"] = m_Variables["EnableHSDPAFeatures"].Value;
                        // The HSDPA switch gates all modulation-format and eUCCH parameters below
                        // it.
                        if ((bool)m_Variables["EnableHSDPAFeatures"].Value)
                        {
                            m_parameterData["modFormatIDMode"] = m_Variables["ModFormatIDMode"].Value;
                            if (ModFormatIDMode == (int)TdscdmaBebopHandler.ModFormatIDModeTypes.Preset)
                            {
                                PutVariableIntoBebopVector("ModFormatUserEntryV", "modFormatUserEntryV");
                            }
                            m_parameterData["eUCCHPresentFlag"] = m_Variables["eUCCHPresentFlag"].Value;
                            PutVariableIntoBebopVector("eUCCHLengthV", "eUCCHLengthV");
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
                        // ActiveStatusV goes to the engine under a different name,
                        // "activeFlagUserEntryV".
                        if (ActiveIDMode == (int)TdscdmaBebopHandler.ActiveIDModeTypes.Preset)
                            PutVariableIntoBebopVector("ActiveStatusV", "activeFlagUserEntryV");

                        m_parameterData["midambleShiftPowerMode"] = m_Variables["MidambleShiftPowerMode"].Value;
                        if (MidambleShiftPowerMode == (int)TdscdmaBebopHandler.MidambleShiftModeTypes.Preset)
                            PutVariableIntoBebopVector("MidambleShiftsCodeChannelEntryV", "midambleShiftsCodeChannelEntryV");

                        m_parameterData["frequencyReference"] = m_Variables["FrequencyReference"].Value;
                        m_parameterData["UpDnSwitchPoint"] = m_Variables["UpDnSwitchPoint"].Value;

                        m_parameterData["tdscdmaDLPilotID"] = m_Variables["TdscdmaDLPilotID"].Value;
                        m_parameterData["evmIncludingIQOffset"] = m_Variables["EvmIncludingIQOffset"].Value;
                        m_parameterData["compensateIQImb"] = m_Variables["CompensateIQImb"].Value;
                        // The RRCFilter setting is sent inverted, as a skip flag.
                        m_parameterData["skipRxFilter"] = !((bool) m_Variables["RRCFilter"].Value); 
                        m_parameterData["receiverMode"] = m_Variables["ReceiverMode"].Value;
                        m_parameterData["useMultiChannelEstimator"] = m_Variables["UseMultiChannelEstimator"].Value;
                        m_parameterData["tdscdmaMidAmbleDerivationDirection"] = m_Variables["TdscdmaMidAmbleDerivationDirection"].Value;

                        // always use the default gray code words
                        m_parameterData["useDefaultGrayCodeWords"] = true;

                        m_parameterData["demodAnalysisCodeLevel"] = m_Variables["DemodAnalysisCodeLevel"].Value;
                        m_parameterData["demodAnalysisCodeIndex"] = m_Variables["DemodAnalysisCodeIndex"].Value;
                        
                        m_parameterData["phaseRotateEstimateFlag"] = m_Variables["phaseRotateEstimateFlag"].Value;

                        // This reads back the value copied just above, so it equals
                        // PhaseRotateEstimateFlag.
                        if ((bool) m_parameterData["phaseRotateEstimateFlag"])
                        {
                            // The vector comes from the engine table filled by getParameterData.
                            // It is given a fresh zero array as long as
                            // PhaseRotateCodeChannelEntryV, for example five zeros for five
                            // entries.
                            Bebop.ManagedVector phaseRotateVector = (Bebop.ManagedVector)m_parameterData["phaseRotateCodeChannelEntryV"];
                            float[] phaseRotateDataVariable = (float[])m_Variables["PhaseRotateCodeChannelEntryV"].Value;
                            float[] phaseRotateData = new float[phaseRotateDataVariable.Length];
                            for (int ite = 0; ite < phaseRotateData.Length; ite++)
                                phaseRotateData[ite] = 0.0f;
                            phaseRotateVector.Data = phaseRotateData;
                            phaseRotateVector.Length = phaseRotateData.Length;
                            phaseRotateVector.DataStartIndex = 0;
                        }
                        else
                            PutVariableIntoBebopVector("PhaseRotateCodeChannelEntryV", "phaseRotateCodeChannelEntryV");

                        // An exception from setParameterData is traced and turned into m_noError =
                        // false. In that case the error id stays 0, because no code is written.
                        try
                        {
                            m_noError = BebopInterface.setParameterData(m_parameterData); 
                            if (!m_noError)
                            {
                                // 10003 marks a parameter table rejected by the engine.
                                m_Variables["Bebop Error ID"].Value = 10003;
                                BebopInterface.reportError(); //report error
                                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ConfigureAndRunBebopInterface", "TdBebopCdpHandler");
                            }
                        }
                        catch (Exception e)
                        {
                            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, e.Message, "TdBebopCdpHandler");
                            m_noError = false;
                        }                     
                    }
                }
                // initialize dsp
                if ((!m_Aborted) && (m_noError))
                {
                    // init runs only after the whole transfer succeeded and no abort is pending.
                    m_noError = BebopInterface.init();
                    if (!m_noError)
                    {
                        // 10004 marks a failed engine initialisation.
                        m_Variables["Bebop Error ID"].Value = 10004;
                        BebopInterface.reportError(); //report error
                        Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ConfigureAndRunBebopInterface", "TdBebopCdpHandler");
                    }
                }
            }
            // init or put parameter error
            if (!m_noError)
            {
                // This returns without calling OnCompleted, and the set m_needInit makes the next
                // Execute redo the whole initialisation.
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetInputData find error", "TdBebopCdpHandler");
                m_needInit = true;
                return;
            }

            #region Pass&Check Data

            // The "as" cast gives null both for a missing value and for a value of another type,
            // and both cases take the 10006 path below.
            ArraySegmentEx<float> dataBlock = m_Variables["Data"].Value as ArraySegmentEx<float>;
            //Make sure the data block exists
            if (dataBlock == null)
            {
                m_needInit = true;
                m_noError = false;
                // This path returns before OnCompleted and leaves PassFail false, as set at the
                // start of the run.
                m_Variables["Bebop Error ID"].Value = 10006;
                return;
            }

            // The vector length is taken from the segment's Length, and the vector is tagged
            // "Complex" for the engine.
            int count = dataBlock.Length;

            m_inputVector.Data = dataBlock;
            m_inputVector.Type = "Complex";
            m_inputVector.Length = count;
            object imVector = m_inputVector;
            // Pass input data of TD
            m_noError = BebopInterface.setInputData("variableSampledV", imVector);
            if (!m_noError)
            {
                // Unlike a null Data, a rejected input does not return here. The false m_noError
                // is caught by the check before go, which clears results and still calls
                // OnCompleted.
                m_Variables["Bebop Error ID"].Value = 10006;
                BebopInterface.reportError(); //report error
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetInputData", "TdBebopCdpHandler");
            }

            #endregion Ed pass&check data
            
            // Stays true unless go fails. It lets the code below fetch outputs after a failed go
            // while skipping the PhaseShiftV processing.
            bool goOrNot = true;

            #endregion Bebop Mediator Interface

            #region ExecuteTask
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "TdBebopCdpHandler");

            #region Ask TD to calculate results            
            // An abort seen here clears results and completes without running go.
            if (m_Aborted)
            {
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "TdBebopCdpHandler");
                ClearAllResults();
                OnCompleted();
                return;
            }

            // before the measurement, check whether a error occurred during init and setting the input data, if so, ignore go,
            // clear the output data, set pass and calculate flag to be false and call OnCompleted().
            if (!m_noError)
            {
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask find error", "TdBebopCdpHandler");
                m_Variables["PassFail"].Value = false;
                ClearAllResults();
                OnCompleted();
                return;
            }

            // execute the measurement
            m_noError = BebopInterface.go();            
            // A failed go does not stop the run. Results are cleared and goOrNot is set false, but
            // outputs are still registered and fetched, so a later successful getOutputData can
            // still clear m_needInit and read the failed-flow id.
            if (!m_noError)
            {
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask go cdecaui error", "TdBebopCdpHandler");
                int nError = BebopInterface.reportError();
                // reportError's value replaces the handler's code only when it is positive;
                // otherwise the error id stays 0 from the start of the run.
                if (nError > 0) m_Variables["Bebop Error ID"].Value = nError;
                m_Variables["PassFail"].Value = false;
                ClearAllResults();
                goOrNot = false;
            }
            else
            {
                // PassFail becomes true as soon as go succeeds; a failure of getOutputData below
                // sets it back to false.
                m_Variables["PassFail"].Value = true;
                m_Variables["Bebop Error ID"].Value = 0;
            }
            #endregion Asked TD to calculate results

            #region Prepare and Get Data
            // Prepare output data for TD, in which we can use artifical arraysegments.
            PrepareOutputData();
         
            // Get output data of CDE
            m_noError = BebopInterface.getOutputData(m_outputData, true);

            #endregion Prepared and got data

            #region Publish and use results          
            // An abort seen after the fetch discards results, and the closing block then skips
            // OnCompleted.
            if (m_Aborted)
            {
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "TdBebopCdpHandler");
                ClearAllResults();
            }
            else if (!m_noError)
            {
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask failed in CDE", "TdBebopCdpHandler");
                // 10005 replaces any code recorded from go, and m_needInit forces a full
                // re-initialisation on the next run.
                m_Variables["Bebop Error ID"].Value = 10005;
                int nError = BebopInterface.reportError();
                m_Variables["PassFail"].Value = false;
                ClearAllResults();
                m_needInit = true;
            }
            else
            {
                // This is the only place that clears m_needInit, so later runs skip the parameter
                // transfer until Enabled, Setup or a failure sets it again.
                m_needInit = false;
                lock (m_lock)
                {
                    #region !!! FOR PBAR CASE !!!


                    // for TyDr subtest.
                    m_Variables["TdscdmaFailedFlowId"].Value = GetIntFromBebop("tdscdmaFailedFlowID");
                    #endregion !!! FOR PBAR CASE !!!

                    // get result data, transform the Bebop datatypes to our internal types 
                    if (goOrNot)
                    {
                        // codeChannelLength and phaseShift are always real number no mater what the standard is          
                        if (PhaseRotateEstimateFlag)
                        {
                            // PutBebopVectorIntoVariable stores the engine vector's own float
                            // array, so the folding below changes that array in place.
                            PutBebopVectorIntoVariable("PhaseShiftV", "phaseRotateCodeChannelEntryEstimateV");
                            float[] phaseShift = m_Variables["PhaseShiftV"].Value as float[];
                            if (phaseShift != null)
                            {
                                for (int ite = 0; ite < phaseShift.Length; ite++)
                                {
                                    // C# % keeps the sign of the dividend, and the two branches
                                    // then fold into (-180, 180]. For example 370 gives 10, 190
                                    // gives -170, -190 gives 170, -180 gives 180, and 540 gives
                                    // 180, which is left as is.
                                    float phaseShiftAVA = phaseShift[ite];
                                    phaseShiftAVA = phaseShiftAVA % 360;
                                    if (phaseShiftAVA > 180)
                                        phaseShiftAVA = phaseShiftAVA - 360;
                                    else if (phaseShiftAVA <= -180)
                                        phaseShiftAVA = phaseShiftAVA + 360;
                                    phaseShift[ite] = phaseShiftAVA;
                                }
                            }
                        }
                        else
                        {
                            float[] tempPhaseShift = m_Variables["PhaseShiftV"].Value as float[];
                            // Without engine estimation, PhaseShiftV is kept as a 31-element
                            // array of zeros. Any other length, including the empty array from
                            // ConstructVariables or ClearAllResults, is replaced by 31 zeros. A
                            // stored array that already has 31 elements is zeroed in place.
                            if ((tempPhaseShift == null) || (tempPhaseShift.Length != 31))
                            {
                                tempPhaseShift = new float[31];
                            }
                            for (int i = 0; i < tempPhaseShift.Length; i++)
                                tempPhaseShift[i] = 0.0f;
                            m_Variables["PhaseShiftV"].Value = tempPhaseShift;
                        }
                    }
                }
            }

            // An aborted run never reaches OnCompleted here. The earlier abort check before go is
            // the only abort path that completes.
            if (m_Aborted)
            {
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "TdBebopCdpHandler");
            }
            else
            {
                OnCompleted();
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "TdBebopCdpHandler");
            }
            #endregion Published and used results
            #endregion ExecuteTask
           
        }

        /// <summary>
        /// Updates the referenced traces and registers them as output data.
        /// </summary>
        private void PrepareOutputData()
        {
            // Clearing first removes the outputs of the previous run, so the registrations below
            // start from an empty table.
            m_outputData.Clear();

            // Pass out chip trace
            m_chipTraceMangedVector.Data = m_chipTraceArray;
            
            // Pass out despreaded symbol trace
            m_symbolTraceMangedVector.Data = m_symbolTraceArray;

            // Pass out symbol evm trace
            m_evmTraceMangedVector.Data = m_evmTraceArray;

            // Pass out symbol magnitude error trace
            m_magErrTraceMangedVector.Data = m_magErrTraceArray;

            // Pass out symbol phase error trace
            m_phaseErrTraceMangedVector.Data = m_phaseErrTraceArray;

            // Pass out symbol decision points
            m_symbolDesicionPointsMangedVector.Data = m_symbolDesicionPointsArray;

            // Pass out symbol reference points
            m_symbolReferencePointsMangedVector.Data = m_symbolReferencePointsArray;

            // prepare corresponding string
            int codeChannelLevel = TdMacUitilities.SpreadCodeLengthToCodeLevel(SpreadCodeLen);
            // For a code level L and CodeChannel 3 the key is
            // "despreadSymbolPowerV.ChannelLevel-L.ChannelIndex-3.". The symbol trace is therefore
            // requested for that one code channel only.
            string keyLevelAndIndex = "ChannelLevel-" + codeChannelLevel + ".ChannelIndex-" + CodeChannel + ".";

            // Get chip trace, de-spred symbol evm trace, evm trace, mag error trace and phase error trace.
            string symbolTraceString = "despreadSymbolPowerV." + keyLevelAndIndex;
            // These keys are the engine output names the registered vectors are paired with; the
            // other five traces use fixed names.
            m_outputData.Add("descrambledChipV", m_chipTraceMangedVector);
            m_outputData.Add(symbolTraceString, m_symbolTraceMangedVector);
            m_outputData.Add("symbolEVMV", m_evmTraceMangedVector);
            m_outputData.Add("symbolMagnitudeErrorV", m_magErrTraceMangedVector);
            m_outputData.Add("symbolPhaseErrorV", m_phaseErrTraceMangedVector);

            m_outputData.Add("symbolDecisionPointV", m_symbolDesicionPointsMangedVector);
            m_outputData.Add("symbolReferenceV", m_symbolReferencePointsMangedVector);

            // Resize the output vector, release the memory hold by them
            m_chipTraceArray.Resize(0);
            // Each segment must be non-null at this point, since Resize is called on it directly.
            m_symbolTraceArray.Resize(0);
            m_evmTraceArray.Resize(0);
            m_magErrTraceArray.Resize(0);
            m_phaseErrTraceArray.Resize(0);
            m_symbolDesicionPointsArray.Resize(0);
            m_symbolReferencePointsArray.Resize(0);
        }

        /// <summary>
        /// Gets an integer value from the Bebop mediator.
        /// </summary>
        /// <param name="bebopString">The name of the string used in Bebop.</param>
        /// <returns>Returns the integer value, or 0 if the value is missing.</returns>
        private int GetIntFromBebop(string bebopString)
        {
            // A missing key and a stored null both give 0. A boxed value that is not an int makes
            // the unboxing cast throw.
            if (m_outputData[bebopString] == null)
                return 0;

            return (int)m_outputData[bebopString];
        }

        /// <summary>
        /// Fills the engine vector named bebopString from the variable's array. An int[] is
        /// converted element by element to float, so [4, 8] becomes [4f, 8f]. The existing buffer
        /// is reused when its length matches, and a missing engine vector or a value of any other
        /// type leaves everything unchanged.
        /// </summary>
        private void PutVariableIntoBebopVector(string variableKey, string bebopString)
        {
            if (m_Variables[variableKey].Value is System.Int32[])
            {
                int[] tempArray = (int[])m_Variables[variableKey].Value;
                Bebop.ManagedVector tempVector = (Bebop.ManagedVector)m_parameterData[bebopString];
                if (tempVector == null)
                    return;
                float[] dataArray;
                // A fresh buffer is allocated when the vector has no data or a different length,
                // so a user array that shrinks from 4 to 2 entries gets a new 2-element array.
                if ((tempVector.Data == null) || (tempVector.Length != tempArray.Length))
                    dataArray = new float[tempArray.Length];
                else
                    dataArray = (float[])tempVector.Data;
                for (int ite = 0; ite < tempArray.Length; ite++)
                    dataArray[ite] = tempArray[ite];
                tempVector.Data = dataArray;
                tempVector.Length = dataArray.Length;
                tempVector.DataStartIndex = 0;

            }
            else if (m_Variables[variableKey].Value is System.Single[])
            {
                // The float branch copies in the same way, without conversion. It is reached for
                // PhaseRotateCodeChannelEntryV when estimation is off.
                float[] tempArray = (float[])m_Variables[variableKey].Value;
                Bebop.ManagedVector tempVector = (Bebop.ManagedVector)m_parameterData[bebopString];
                if (tempVector == null)
                    return;
                float[] dataArray;
                if ((tempVector.Data == null) || (tempVector.Length != tempArray.Length))
                    dataArray = new float[tempArray.Length];
                else
                    dataArray = (float[])tempVector.Data;
                for (int ite = 0; ite < tempArray.Length; ite++)
                    dataArray[ite] = tempArray[ite];
                tempVector.Data = dataArray;
                tempVector.Length = dataArray.Length;
                tempVector.DataStartIndex = 0;
            }
        }

        /// <summary>
        /// using the outputdata values to update the specified variable
        /// </summary>
        /// <param name="variableKey">the specified variable</param>
        /// <param name="bebopString">the outputdata key, 
        /// put the found output value parsed to fit the corresponding variable.</param>
        private void PutBebopVectorIntoVariable(string variableKey, string bebopString)
        {
            // Any missing entry, non-vector value or non-float payload leaves the variable holding
            // an empty float array, so later casts to float[] still succeed.
            if (m_outputData[bebopString] != null && m_outputData[bebopString] is Bebop.ManagedVector)
            {
                object tempData = ((Bebop.ManagedVector)m_outputData[bebopString]).Data;
                if (tempData is float[])
                    m_Variables[variableKey].Value = ((Bebop.ManagedVector)m_outputData[bebopString]).Data;
                else
                    m_Variables[variableKey].Value = new float[0];
            }
            else
                m_Variables[variableKey].Value = new float[0];
        }

        #endregion Private methods

        #region Public methods

        /// <summary>
        /// Gets or sets a Boolean value that indicates that the DSP processing should
        /// be executed. Set to True to execute and False to not.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // Execute and Setup read m_Enabled and return at once when it is false.
                return m_Enabled;
            }

            // The set work runs under m_lock so that it cannot interleave with Setup or with the
            // parameter copy and result handling of a running measurement.
            set
            {
                //Prevent the 256 error when we are running single sweep
                lock (m_lock)
                {
                    // first call base!!!
                    base.Enabled = value;

                    // Enabling forces a full re-initialisation on the next Execute and selects the
                    // mediator again through PrepareResources; disabling clears the parameter and
                    // output tables and the results.
                    if (value)
                    {
                        m_needInit = true;
                        m_noError = true;

                        // invoke derived class function to make sure mediaotor is instantiate    
                        PrepareResources();
                    }
                    else
                        ReleaseResources();
                }
                // This is assigned after the lock is released; Execute and Setup check it.
                m_Enabled = value;
            }
        }

        /// <summary>
        /// Performs custom initialization required for the class.
        /// called once at startup time
        /// </summary>
        public override void Initialize(IMac obj)
        {
            // Initialize has to run before Execute. It creates the managed vectors that
            // PrepareOutputData dereferences and selects the mediator.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "TdBebopCdpHandler");
            ConstructArraySegmentVariables();
            InitBebopInterface();

            // clear the noError
            m_noError = true;
        }

        /// <summary>
        /// Called before the first execution of the measurement after Preset or Restart.
        /// Used to setup default variable values, input or output data, or
        /// to perform custom register resets.
        /// </summary>
        public override void Setup()
        {
            // On a disabled handler Setup changes nothing.
            if (!m_Enabled) return;
            lock (m_lock)
            {
                // Clears a pending abort and forces the next Execute to redo the parameter
                // transfer and init.
                m_Aborted = false;
                m_needInit = true;
                m_noError = true;
            }
        }

        /// <summary>
        /// Called once per measurement iteration. Performs the DSP processing.
        /// If the Data is null then the method will return.
        /// Note if Data is null PassFail will still be false.
        /// </summary>
        public override void Execute()
        {
            // Execute does not check Data itself; a missing Data is handled inside
            // ConfigureAndRunBebopInterface.
            if (!m_Enabled) return;

            if (!m_Aborted)
                ConfigureAndRunBebopInterface();
        }

        public override void ReleaseResources()
        {
            // Resets m_noError and clears both tables first, then resets the result variables; the
            // error id is left as it was.
            ClearBebopInterface();
            ClearAllResults();
        }

        /// <summary>
        /// create Bebop mediator instance and link to library using Bebop:Mediator.set() function call.
        /// </summary>
        public override void PrepareResources()
        {
            // Re-selecting the mediator is all this does; the parameter transfer waits for
            // m_needInit on the next Execute.
            InitBebopInterface();
        }

        /// <summary>
        /// BebopInterface(set Mediator) will be called under this function call.
        /// </summary>
        private void InitBebopInterface()
        {
            // With no BebopInterface, nothing is selected and no error code is written.
            if (BebopInterface != null)
            {
                // set mediator - the mediator string is defined in the "register.properties" file for Bebop mediator
                // set the Mediator member which will be used to call the Bebop lib.
                m_noError = BebopInterface.setMediator("TDSCDMA"); // set the Mediator member which will be used to call the Bebop lib.

                if (!m_noError)
                {
                    // 10000 marks a failed mediator selection, and the value returned by
                    // reportError is not stored.
                    m_Variables["Bebop Error ID"].Value = 10000;
                    int nError = BebopInterface.reportError();
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "TdBebopCdpHandler");
                }
            }
        }
        #endregion Public methods
    }
}
