/*
 * Runs a TD EVM measurement. IQ data comes either from the base class's acquisition handler or
 * from a caller-supplied CaptureBuffer. It is copied into m_iqRawDataArray, set as the Data
 * variable of a TdBebopEvmHandler engine, and processed there. When the engine raises Completed,
 * OnBebopDone checks the engine's error id, runs TdEvmCalculateResult and the two CDP
 * sub-processors over the engine output, reports errors through BebopReport, and always raises
 * this class's Completed event. Settings and results live in m_Variables; ConstructRelations
 * couples engine settings and results to the engine's own collection, and post-processing writes
 * under Calculated* keys. Initialize must run before Enabled, SetupTask or ExecuteTask is used,
 * since all three reach m_bebop, and m_Lock serialises result processing against the
 * calculating-parameter setters.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.ComponentModel;
using Agilent.SA.InstInterfaces;
using Agilent.Common.MemoryManager;
using Keysight.NativeMemory.Arrays;
using Agilent.SA.MAC.CaptureBufferEnums;
using Keysight.Ccl.Api.UI.Scpi;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Multimode TD EVM
    /// </summary>
    [MacEngineAttribute("Td Measurement Class", "Measurement")]
    public class TdEvm : MacIQMeasBase
    {
        #region Constants
        /// <summary>
        /// Capacity of m_calculatedFilteredSubFrameV, and the length that OnAllocateArraySegments
        /// and ClearSOACalculateResults fill with negative infinity. Changing it changes both the
        /// allocation and both fill loops together.
        /// </summary>
        public const int SUBFRAME_IQ_LENGTH      = 25728;
        /// <summary>
        /// Length of the per-slot power, time-offset and active-slot-flag arrays created in
        /// ConstructVariables. Every reset loop over those arrays runs to this count, so the arrays
        /// and their resets stay in step when it changes.
        /// </summary>
        public const int TIMESLOT_NUMBER         = 9;
        /// <summary>
        /// Capacity of the four volts and magnitude-squared segments. The raw segment is allocated
        /// at 3 * 2000000 floats, which is two floats for each of these points, so a full-size
        /// acquisition copied at two floats per point fits exactly.
        /// </summary>
        public const int MAX_ACQ_POINTS          = 3000000;
        public const int MAX_CHIPS               = 1000;
        private const int INTERPOLATION_POINTS   = 7;

        #endregion
        #region Fields
        /// <summary>
        /// Guards the calculating-parameter setters, the copy-and-adjust step in the power getters,
        /// the prepare and release calls in the Enabled setter, ExecutePostAcqProcess,
        /// ProcessResults and ReprocessResults. A parameter change therefore waits until a running
        /// result pass has finished instead of landing in the middle of it.
        /// </summary>
        private object m_Lock = new Object();

        /// <summary>
        /// Raised once per acquisition error with a TdMacErrorEventArgs. It is raised with null
        /// arguments when earlier errors no longer hold, and SetupTask also raises it with null at
        /// every setup before previewing settings.
        /// </summary>
        public event EventHandler IQErrorReport;
        /// <summary>
        /// Raised with a TdMacErrorEventArgs when the engine's error id or the calculated error is
        /// positive. It is raised once with null arguments on the first clean run after such an
        /// error, guarded by m_BebopExeErrorFlag.
        /// </summary>
        public event EventHandler BebopReport;
        /// <summary>
        /// Created only once, in the first Initialize call, and reused after that. Dispose
        /// detaches, disables and disposes it, then clears the field.
        /// </summary>
        private TdBebopEvmHandler m_bebop;
        /// <summary>
        /// Kept so Dispose can detach the same delegate instance that Initialize attached. A newly
        /// created delegate would not match for removal.
        /// </summary>
        private EventHandler m_bebopCompletedEventHandler;
        /// <summary>
        /// Built in Initialize around the sixteen-element Calculated* arrays. CalculateCdpResults
        /// clears it, sets its parameters and runs it on the engine output at each result pass.
        /// </summary>
        private SubProcCdp m_subProcCdp;
        /// <summary>
        /// Computes the per-slot channel summary. CalculateCdpResults copies its Sres* scalars and
        /// Vres* vectors into Calculated* variables.
        /// </summary>
        private SubProcCdpSummary m_cdpSummarySubProc;
        /// <summary>
        /// Run first in each result pass, with the whole variable collection, before the CDP
        /// sub-processors.
        /// </summary>
        private TdEvmCalculateResult m_tdEvmCalResult;
        /// <summary>
        /// Obtained from the instrument service provider in the constructor and assigned to the
        /// engine's CodeTimer in every Initialize.
        /// </summary>
        private CodeTimer.Timer _timer;

        // these arraysegments are the data from the acquired capture
        private ArraySegmentEx<float> m_iqRawDataArray = new ArraySegmentEx<float>();
        /// <summary>
        /// The volts and magnitude-squared segments are published under CalculatedIDataVoltsV,
        /// CalculatedQDataVoltsV, CalculatedIQDataMagSqrV and CalculatedIQDataMagSqrLogV. Code here
        /// only allocates them and shrinks them to zero length on prepare and clear, so their
        /// contents reach them through those variables.
        /// </summary>
        private ArraySegmentEx<float> m_iDataVoltsV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_qDataVoltsV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_magSquareV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_magSquareLogV = new ArraySegmentEx<float>();
        // these arraysegments are created by the postprocessing
        private ArraySegmentEx<float> m_calculatedNormalizedITraceV = new ArraySegmentEx<float>();
        /// <summary>
        /// The post-processing segments are allocated with fixed capacities in
        /// OnAllocateArraySegments: MAX_CHIPS for the four normalized and unnormalized traces, 8000
        /// for the interpolated and calculated I/Q traces, and SUBFRAME_IQ_LENGTH for the filtered
        /// subframe. All are registered as variables, so readers get these same instances.
        /// </summary>
        private ArraySegmentEx<float> m_calculatedNormalizedQTraceV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_calculatedUnnormalizedITraceV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_calculatedUnnormalizedQTraceV = new ArraySegmentEx<float>();
        /// <summary>
        /// Unlike the other segments, this one is brought back to full length and filled with
        /// negative infinity on every clear, so the filtered-subframe result always has
        /// SUBFRAME_IQ_LENGTH points after a reset. PrepareResources is the exception and leaves it
        /// at zero length.
        /// </summary>
        private ArraySegmentEx<float> m_calculatedFilteredSubFrameV = new ArraySegmentEx<float>();
        /// <summary>
        /// ProcessResults re-assigns these calculated and full I/Q segments to their
        /// CalculatedITrace, CalculatedQTrace, CalculatedIFullTrace and CalculatedQFullTrace
        /// variables after each calculation, so those variables end up holding these instances.
        /// </summary>
        private ArraySegmentEx<float> m_iCalculatedTraceV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_qCalculatedTraceV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_iCalculatedFullTraceV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_qCalculatedFullTraceV = new ArraySegmentEx<float>();
        /// <summary>
        /// Registered as IInterpolatedTraceV and QInterpolatedTraceV. Unlike the other segments,
        /// they have no typed property and are reached only through the variable collection.
        /// </summary>
        private ArraySegmentEx<float> m_iInterpolatedTraceV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_qInterpolatedTraceV = new ArraySegmentEx<float>();
        private Hashtable m_emptyTable = new Hashtable();

        /// <summary>
        /// The error flags record whether an error was reported last time, so the null-argument
        /// "update" event goes out only once, on the first clean pass after errors. The flags are
        /// volatile because reports come from setup, acquisition callbacks and engine completion.
        /// </summary>
        private volatile bool m_AcqSetErrorFlag = false;
        private volatile bool m_AcqExeErrorFlag = false;
        private volatile bool m_BebopExeErrorFlag = false;

        /// <summary>
        /// Maps a positive error id to a TdMacErrorInfo carrying StatusId, Error text and Level.
        /// OnBebopDone and ProcessResults use it to add status bits and fill BebopReport arguments.
        /// </summary>
        private TdMacErrorTable m_macErrorTable;

        /// <summary>
        /// Built in the constructor with this object's ArrayManagerObserver. It allocates its own
        /// arrays in OnAllocateArraySegments and is passed to the equalizer setup in SetupTask.
        /// </summary>
        private LteFreqChResponseConverter _lteFreqChReponseConverter;
        #endregion

        #region Public Properties
        /// <summary>
        /// Read only by Initialize, and only while m_bebop is still null. Assigning a server after
        /// the first Initialize has no effect on the engine already created.
        /// </summary>
        [Category("TdEvm BebopServer")]
        public IBebopServer BebopServer
        {
            get { return (IBebopServer)m_Variables["BebopServer"].Value; }
            set { m_Variables["BebopServer"].Value = value; }
        }

        #region Bebop variables
        /// <summary>
        /// Each Bebop parameter property reads and writes one m_Variables entry added in
        /// ConstructVariables and coupled to the engine in ConstructRelations. Getters unbox with
        /// an exact type cast: if the value has been replaced with a double, reading a float
        /// property such as Alpha throws InvalidCastException, and a missing key fails on lookup.
        /// </summary>
        [Category("TdEvm Bebop Parameters")]
        public bool DisableFilterDelayTruncation
        {
            get { return (bool)m_Variables["DisableFilterDelayTruncation"].Value; }
            set { m_Variables["DisableFilterDelayTruncation"].Value = value; }
        }
        [Category("TdEvm Bebop Parameters")]
        public float Alpha
        {
            get { return (float)m_Variables["Alpha"].Value; }
            set { m_Variables["Alpha"].Value = value; }
        }

        /// <summary>
        /// Defaults to 7.5e6, but ExecutePostAcqProcess and RunBebopEngineForCaptureBuffer write
        /// the measured sample rate straight into the engine's SamplingFrequency before each run.
        /// That engine-side value, not this one, is what a run receives.
        /// </summary>
        [Category("TdEvm Bebop Parameters")]
        public float SamplingFrequency
        {
            get { return (float)m_Variables["SamplingFrequency"].Value; }
            set { m_Variables["SamplingFrequency"].Value = value; }
        }
        [Category("TdEvm Bebop Parameters")]
        public float SignalChipRate
        {
            get { return (float)m_Variables["SignalChipRate"].Value; }
            set { m_Variables["SignalChipRate"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public bool SpectralInversion
        {
            get { return (bool)m_Variables["SpectralInversion"].Value; }
            set { m_Variables["SpectralInversion"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public bool Enable8PSKFeatures
        {
            get { return (bool)m_Variables["Enable8PSKFeatures"].Value; }
            set { m_Variables["Enable8PSKFeatures"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public bool EnableHSDPAFeatures
        {
            get { return (bool)m_Variables["EnableHSDPAFeatures"].Value; }
            set { m_Variables["EnableHSDPAFeatures"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int ModFormatIDMode
        {
            get { return (int)m_Variables["ModFormatIDMode"].Value; }
            set { m_Variables["ModFormatIDMode"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int[] ModFormatUserEntryV
        {
            get { return (int[])m_Variables["ModFormatUserEntryV"].Value; }
            set { m_Variables["ModFormatUserEntryV"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int TdscdmaSubFrameNumberUnderTest
        {
            get { return (int)m_Variables["TdscdmaSubFrameNumberUnderTest"].Value; }
            set { m_Variables["TdscdmaSubFrameNumberUnderTest"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int TdscdmaSubFrameUnderTest
        {
            get { return (int)m_Variables["TdscdmaSubFrameUnderTest"].Value; }
            set { m_Variables["TdscdmaSubFrameUnderTest"].Value = value; }
        }

        /// <summary>
        /// Holds a text slot name, defaulting to "TS0". This is the only string-typed parameter, so
        /// it must be assigned a string or the getter's cast fails.
        /// </summary>
        [Category("TdEvm Bebop Parameters")]
        public string TdscdmaSlotUnderTest
        {
            get { return (string)m_Variables["TdscdmaSlotUnderTest"].Value; }
            set { m_Variables["TdscdmaSlotUnderTest"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int TdscdmaMaxUserNum
        {
            get { return (int)m_Variables["TdscdmaMaxUserNum"].Value; }
            set { m_Variables["TdscdmaMaxUserNum"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int ActiveIDThresholdSettingMode
        {
            get { return (int)m_Variables["ActiveIDThresholdSettingMode"].Value; }
            set { m_Variables["ActiveIDThresholdSettingMode"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public float ActiveIDPowerThreshold
        {
            get { return (float)m_Variables["ActiveIDPowerThreshold"].Value; }
            set { m_Variables["ActiveIDPowerThreshold"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int TdscdmaScrambleCodeID
        {
            get { return (int)m_Variables["TdscdmaScrambleCodeID"].Value; }
            set { m_Variables["TdscdmaScrambleCodeID"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int TdscdmaBaseMidAmbleID
        {
            get { return (int)m_Variables["TdscdmaBaseMidAmbleID"].Value; }
            set { m_Variables["TdscdmaBaseMidAmbleID"].Value = value; }
        }

        /// <summary>
        /// The key is "phaseRotateEstimateFlag" with a lowercase first letter, unlike the property
        /// name. CalculateCdpResults reads this property to choose which phase vector goes to the
        /// summary sub-processor.
        /// </summary>
        [Category("TdEvm Bebop Parameters")]
        public bool PhaseRotateEstimateFlag
        {
            get { return (bool)m_Variables["phaseRotateEstimateFlag"].Value; }
            set { m_Variables["phaseRotateEstimateFlag"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int FrequencyReference
        {
            get { return (int)m_Variables["FrequencyReference"].Value; }
            set { m_Variables["FrequencyReference"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int UpDnSwitchPoint
        {
            get { return (int)m_Variables["UpDnSwitchPoint"].Value; }
            set { m_Variables["UpDnSwitchPoint"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int TdscdmaDLPilotID
        {
            get { return (int)m_Variables["TdscdmaDLPilotID"].Value; }
            set { m_Variables["TdscdmaDLPilotID"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public bool EvmIncludingIQOffset
        {
            get { return (bool)m_Variables["EvmIncludingIQOffset"].Value; }
            set { m_Variables["EvmIncludingIQOffset"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public bool CompensateIQImb
        {
            get { return (bool)m_Variables["CompensateIQImb"].Value; }
            set { m_Variables["CompensateIQImb"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public bool RRCFilter
        {
            get { return (bool)m_Variables["RRCFilter"].Value; }
            set { m_Variables["RRCFilter"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public bool ReceiverMode
        {
            get { return (bool)m_Variables["ReceiverMode"].Value; }
            set { m_Variables["ReceiverMode"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public bool UseMultiChannelEstimator
        {
            get { return (bool)m_Variables["UseMultiChannelEstimator"].Value; }
            set { m_Variables["UseMultiChannelEstimator"].Value = value; }
        }

        /// <summary>
        /// When this is 1, MidambleShiftPowerMode is 1 and PhaseRotateEstimateFlag is false,
        /// CalculateCdpResults uses the user-entered PhaseRotateCodeChannelEntryV instead of the
        /// engine's PhaseShiftV.
        /// </summary>
        [Category("TdEvm Bebop Parameters")]
        public int ActiveIDMode
        {
            get { return (int)m_Variables["ActiveIDMode"].Value; }
            set { m_Variables["ActiveIDMode"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int[] ActiveStatusV
        {
            get { return (int[])m_Variables["ActiveStatusV"].Value; }
            set { m_Variables["ActiveStatusV"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int MidambleShiftPowerMode
        {
            get { return (int)m_Variables["MidambleShiftPowerMode"].Value; }
            set { m_Variables["MidambleShiftPowerMode"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int[] MidambleShiftsCodeChannelEntryV
        {
            get { return (int[])m_Variables["MidambleShiftsCodeChannelEntryV"].Value; }
            set { m_Variables["MidambleShiftsCodeChannelEntryV"].Value = value; }
        }

        /// <summary>
        /// Only reaches the summary calculation through the selection rule in CalculateCdpResults.
        /// In every other combination the engine's PhaseShiftV is used, so values set here are
        /// ignored.
        /// </summary>
        [Category("TdEvm Bebop Parameters")]
        public float[] PhaseRotateCodeChannelEntryV
        {
            get { return (float[])m_Variables["PhaseRotateCodeChannelEntryV"].Value; }
            set { m_Variables["PhaseRotateCodeChannelEntryV"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public bool TdscdmaMidAmbleDerivationDirection
        {
            get { return (bool)m_Variables["TdscdmaMidAmbleDerivationDirection"].Value; }
            set { m_Variables["TdscdmaMidAmbleDerivationDirection"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int TdscdmaSubFrameBoundaryStart
        {
            get { return (int)m_Variables["TdscdmaSubFrameBoundaryStart"].Value; }
            set { m_Variables["TdscdmaSubFrameBoundaryStart"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int TdscdmaSubFrameOffset
        {
            get { return (int)m_Variables["TdscdmaSubFrameOffset"].Value; }
            set { m_Variables["TdscdmaSubFrameOffset"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int TdscdmaSOADLPilotID
        {
            get { return (int)m_Variables["TdscdmaSOADLPilotID"].Value; }
            set { m_Variables["TdscdmaSOADLPilotID"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int TdscdmaULPilotID
        {
            get { return (int)m_Variables["TdscdmaULPilotID"].Value; }
            set { m_Variables["TdscdmaULPilotID"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int TdscdmaRelativeTimingReference
        {
            get { return (int)m_Variables["TdscdmaRelativeTimingReference"].Value; }
            set { m_Variables["TdscdmaRelativeTimingReference"].Value = value; }
        }

        /// <summary>
        /// TdscdmaMaxUserNum0 through TdscdmaMaxUserNum6 give the user count for TdTimeSlot 0
        /// through 6. Slot 0's value is also the fallback when TdTimeSlot is outside 0 to 6.
        /// </summary>
        [Category("TdEvm Bebop Parameters")]
        public int TdscdmaMaxUserNum0
        {
            get { return (int)m_Variables["TdscdmaMaxUserNum0"].Value; }
            set { m_Variables["TdscdmaMaxUserNum0"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int TdscdmaMaxUserNum1
        {
            get { return (int)m_Variables["TdscdmaMaxUserNum1"].Value; }
            set { m_Variables["TdscdmaMaxUserNum1"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int TdscdmaMaxUserNum2
        {
            get { return (int)m_Variables["TdscdmaMaxUserNum2"].Value; }
            set { m_Variables["TdscdmaMaxUserNum2"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int TdscdmaMaxUserNum3
        {
            get { return (int)m_Variables["TdscdmaMaxUserNum3"].Value; }
            set { m_Variables["TdscdmaMaxUserNum3"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int TdscdmaMaxUserNum4
        {
            get { return (int)m_Variables["TdscdmaMaxUserNum4"].Value; }
            set { m_Variables["TdscdmaMaxUserNum4"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int TdscdmaMaxUserNum5
        {
            get { return (int)m_Variables["TdscdmaMaxUserNum5"].Value; }
            set { m_Variables["TdscdmaMaxUserNum5"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int TdscdmaMaxUserNum6
        {
            get { return (int)m_Variables["TdscdmaMaxUserNum6"].Value; }
            set { m_Variables["TdscdmaMaxUserNum6"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public float ActiveSlotThresholdIndB
        {
            get { return (float)m_Variables["ActiveSlotThresholdIndB"].Value; }
            set { m_Variables["ActiveSlotThresholdIndB"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public bool NoPilot
        {
            get { return (bool)m_Variables["NoPilot"].Value; }
            set { m_Variables["NoPilot"].Value = value; }
        }

        /// <summary>
        /// Stored under "TdscdmaMultiCarrierFilterOn", spelled differently from the property name.
        /// Code that reads the variable directly must use that key.
        /// </summary>
        [Category("TdEvm Bebop Parameters")]
        public bool TDSCDMAMultiCarrierFilterOn
        {
            get { return (bool)m_Variables["TdscdmaMultiCarrierFilterOn"].Value; }
            set { m_Variables["TdscdmaMultiCarrierFilterOn"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int MidambleShiftMode
        {
            get { return (int)m_Variables["MidambleShiftMode"].Value; }
            set { m_Variables["MidambleShiftMode"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int[] MidambleShiftsUserEntryV
        {
            get { return (int[])m_Variables["MidambleShiftsUserEntryV"].Value; }
            set { m_Variables["MidambleShiftsUserEntryV"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public bool FrameTriggerOn
        {
            get { return (bool)m_Variables["FrameTriggerOn"].Value; }
            set { m_Variables["FrameTriggerOn"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public float FrameTriggerDelayInSeconds
        {
            get { return (float)m_Variables["FrameTriggerDelayInSeconds"].Value; }
            set { m_Variables["FrameTriggerDelayInSeconds"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public bool CarrierFreqShiftFlag
        {
            get { return (bool)m_Variables["CarrierFreqShiftFlag"].Value; }
            set { m_Variables["CarrierFreqShiftFlag"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public float CarrierFreqOffset
        {
            get { return (float)m_Variables["CarrierFreqOffset"].Value; }
            set { m_Variables["CarrierFreqOffset"].Value = value; }
        }

        /// <summary>
        /// Stored under the key "eUCCHLengthV", with a lowercase first letter, which
        /// ConstructRelations also uses.
        /// </summary>
        [Category("TdEvm Bebop Parameters")]
        public int[] EUCCHLengthV
        {
            get { return (int[])m_Variables["eUCCHLengthV"].Value; }
            set { m_Variables["eUCCHLengthV"].Value = value; }
        }
        #endregion

        #region EVM properties
        /// <summary>
        /// Not coupled to the engine. SetupTask passes it, with MirrorSpectrumOn, to the shared
        /// equalizer setup together with the acquisition handler and the current sample rate.
        /// </summary>
        [Category("TdEvm Parameters")]
        public bool EqualizerOn
        {
            get { return (bool)m_Variables["EqualizerOn"].Value; }
            set { m_Variables["EqualizerOn"].Value = value; }
        }

        [Category("TdEvm Parameters")]
        public bool MirrorSpectrumOn
        {
            get { return (bool)m_Variables["MirrorSpectrumOn"].Value; }
            set { m_Variables["MirrorSpectrumOn"].Value = value; }
        }
        #endregion

        #region PostProcessing variables
        /// <summary>
        /// Calculating-parameter setters take m_Lock, so a change waits for any running
        /// ProcessResults or ReprocessResults; getters do not lock. A change does not recompute
        /// anything by itself; ReprocessResults re-runs the calculation on the engine's last
        /// output.
        /// </summary>
        [Category("TdEvm Calculating Parameters")]
        public int AnalysisSubFrame
        {
            get { return (int)m_Variables["AnalysisSubFrame"].Value; }
            set
            {
                lock (m_Lock)
                {
                    m_Variables["AnalysisSubFrame"].Value = value;
                }
            }
        }

        /// <summary>
        /// Values 0 to 6 select that slot's maximum user count and run the sub-processors with the
        /// spread-code-length flag true. Any other value, such as 7 or -1, uses slot 0's user count
        /// with the flag false.
        /// </summary>
        [Category("TdEvm Calculating Parameters")]
        public int TdTimeSlot
        {
            get { return (int)m_Variables["TdTimeSlot"].Value; }
            set
            {
                lock (m_Lock)
                {
                    m_Variables["TdTimeSlot"].Value = value;
                }
            }
        }

        [Category("TdEvm Calculating Parameters")]
        public bool Normalize
        {
            get { return (bool)m_Variables["Normalize"].Value; }
            set
            {
                lock (m_Lock)
                {
                    m_Variables["Normalize"].Value = value;
                }
            }
        }

        [Category("TdEvm Calculating Parameters")]
        public bool Interpolation
        {
            get { return (bool)m_Variables["Interpolation"].Value; }
            set
            {
                lock (m_Lock)
                {
                    m_Variables["Interpolation"].Value = value;
                }
            }
        }

        [Category("TdEvm Calculating Parameters")]
        public int IQPointsOffset
        {
            get { return (int)m_Variables["IQPointsOffset"].Value; }
            set
            {
                lock (m_Lock)
                {
                    m_Variables["IQPointsOffset"].Value = value;
                }
            }
        }

        [Category("TdEvm Calculating Parameters")]
        public int IQPoints
        {
            get { return (int)m_Variables["IQPoints"].Value; }
            set
            {
                lock (m_Lock)
                {
                    m_Variables["IQPoints"].Value = value;
                }
            }
        }

        [Category("TdEvm Calculating Parameters")]
        public bool IQRotation
        {
            get { return (bool)m_Variables["IQRotation"].Value; }
            set
            {
                lock (m_Lock)
                {
                    m_Variables["IQRotation"].Value = value;
                }
            }
        }


        [Category("TdEvm Calculating Parameters")]
        public bool IQBackTrace
        {
            get { return (bool)m_Variables["IQBackTrace"].Value; }
            set
            {
                lock (m_Lock)
                {
                    m_Variables["IQBackTrace"].Value = value;
                }
            }
        }

        /// <summary>
        /// Defaults to 16 and is passed to both SubProcCdp and SubProcCdpSummary in every result
        /// pass.
        /// </summary>
        [Category("TdEvm Calculating Parameters")]
        public int SpreadCodeLen
        {
            get { return (int)m_Variables["SpreadCodeLen"].Value; }
            set
            {
                lock (m_Lock)
                {
                    m_Variables["SpreadCodeLen"].Value = value;
                }
            }
        }

        /// <summary>
        /// Passed only to the summary sub-processor, together with the slot, user count, analysis
        /// subframe and phase vector.
        /// </summary>
        [Category("TdEvm Calculating Parameters")]
        public int CodeChannel
        {
            get { return (int)m_Variables["CodeChannel"].Value; }
            set
            {
                lock (m_Lock)
                {
                    m_Variables["CodeChannel"].Value = value;
                }
            }
        }
        #endregion

        #region Global variables
        /// <summary>
        /// Global results are read-only here and are filled through the coupling from the engine's
        /// variables. Until a run completes they hold negative infinity (or Int32.MinValue for
        /// levels and indices), and a consumer can test for those sentinels.
        /// </summary>
        [Category("TdEvm Results")]
        public double GlobalRho
        {
            get { return (double)m_Variables["GlobalRho"].Value; }
        }

        [Category("TdEvm Results")]
        public double GlobalRmsEVM
        {
            get { return (double)m_Variables["GlobalRmsEVM"].Value; }
        }

        [Category("TdEvm Results")]
        public double GlobalPeakEVM
        {
            get { return (double)m_Variables["GlobalPeakEVM"].Value; }
        }

        [Category("TdEvm Results")]
        public double GlobalRmsMagnitudeError
        {
            get { return (double)m_Variables["GlobalRmsMagnitudeError"].Value; }
        }

        [Category("TdEvm Results")]
        public double GlobalPeakMagnitudeError
        {
            get { return (double)m_Variables["GlobalPeakMagnitudeError"].Value; }
        }

        [Category("TdEvm Results")]
        public double GlobalRmsPhaseError
        {
            get { return (double)m_Variables["GlobalRmsPhaseError"].Value; }
        }

        [Category("TdEvm Results")]
        public double GlobalPeakPhaseError
        {
            get { return (double)m_Variables["GlobalPeakPhaseError"].Value; }
        }

        [Category("TdEvm Results")]
        public double GlobalRmsFrequencyError
        {
            get { return (double)m_Variables["GlobalRmsFrequencyError"].Value; }
        }

        [Category("TdEvm Results")]
        public double GlobalIQOffset
        {
            get { return (double)m_Variables["GlobalIQOffset"].Value; }
        }

        [Category("TdEvm Results")]
        public float GlobalIqQuadratureSkewInDegs
        {
            get { return (float)m_Variables["GlobalIqQuadratureSkewInDegs"].Value; }
        }

        [Category("TdEvm Results")]
        public float GlobalIqGainImbalanceInDb
        {
            get { return (float)m_Variables["GlobalIqGainImbalanceInDb"].Value; }
        }

        /// <summary>
        /// Code levels and indices default to Int32.MinValue rather than 0, so an unset result
        /// cannot be mistaken for code 0.
        /// </summary>
        [Category("TdEvm Results")]
        public float PeakCdeValue
        {
            get { return (float)m_Variables["PeakCdeValue"].Value; }
        }

        [Category("TdEvm Results")]
        public int PeakCdeCodeLevel
        {
            get { return (int)m_Variables["PeakCdeCodeLevel"].Value; }
        }

        [Category("TdEvm Results")]
        public int PeakCdeCodeIndex
        {
            get { return (int)m_Variables["PeakCdeCodeIndex"].Value; }
        }

        [Category("TdEvm Results")]
        public float PeakActiveCdeValue
        {
            get { return (float)m_Variables["PeakActiveCdeValue"].Value; }
        }

        [Category("TdEvm Results")]
        public int PeakActiveCdeCodeLevel
        {
            get { return (int)m_Variables["PeakActiveCdeCodeLevel"].Value; }
        }

        [Category("TdEvm Results")]
        public int PeakActiveCdeCodeIndex
        {
            get { return (int)m_Variables["PeakActiveCdeCodeIndex"].Value; }
        }

        /// <summary>
        /// Vector results default to null, so these getters return null until the engine has
        /// published a vector. Callers must check before using Length or indexing.
        /// </summary>
        [Category("TdEvm Results")]
        public ArraySegmentEx<float> GlobalDecisionPointV
        {
            get { return (ArraySegmentEx<float>)m_Variables["GlobalDecisionPointV"].Value; }
        }

        [Category("TdEvm Results")]
        public ArraySegmentEx<float> GlobalReferenceV
        {
            get { return (ArraySegmentEx<float>)m_Variables["GlobalReferenceV"].Value; }
        }

        [Category("TdEvm Results")]
        public ArraySegmentEx<float> GlobalMagnitudeErrorV
        {
            get { return (ArraySegmentEx<float>)m_Variables["GlobalMagnitudeErrorV"].Value; }
        }

        [Category("TdEvm Results")]
        public ArraySegmentEx<float> GlobalPhaseErrorV
        {
            get { return (ArraySegmentEx<float>)m_Variables["GlobalPhaseErrorV"].Value; }
        }

        [Category("TdEvm Results")]
        public ArraySegmentEx<float> GlobalEVMV
        {
            get { return (ArraySegmentEx<float>)m_Variables["GlobalEVMV"].Value; }
        }

        [Category("TdEvm Results")]
        public ArraySegmentEx<float> TdscdmaFilteredResampledSubFrameV
        {
            get { return (ArraySegmentEx<float>)m_Variables["TdscdmaFilteredResampledSubFrameV"].Value; }
        }

        [Category("TdEvm Results")]
        public float[] TotalSignalPowerInDBmV
        {
            get { return (float[])m_Variables["TotalSignalPowerInDBmV"].Value; }
        }

        [Category("TdEvm Results")]
        public float[] TotalSignalMidAmblePowerInDBmV
        {
            get { return (float[])m_Variables["TotalSignalMidAmblePowerInDBmV"].Value; }
        }

        [Category("TdEvm Results")]
        public float[] TotalSignalLHDataPowerInDBmV
        {
            get { return (float[])m_Variables["TotalSignalLHDataPowerInDBmV"].Value; }
        }

        [Category("TdEvm Results")]
        public float[] TotalSignalRHDataPowerInDBmV
        {
            get { return (float[])m_Variables["TotalSignalRHDataPowerInDBmV"].Value; }
        }

        [Category("TdEvm Results")]
        public float[] TdscdmaSubFrameRoughTimingV
        {
            get { return (float[])m_Variables["TdscdmaSubFrameRoughTimingV"].Value; }
        }

        [Category("TdEvm Results")]
        public float[] TdscdmaAbsSubFrameRoughTimingV
        {
            get { return (float[])m_Variables["TdscdmaAbsSubFrameRoughTimingV"].Value; }
        }

        [Category("TdEvm Results")]
        public float[] ActiveSlotIndicatorV
        {
            get { return (float[])m_Variables["ActiveSlotIndicatorV"].Value; }
        }

        [Category("TdEvm Results")]
        public float[] PhaseShiftV
        {
            get { return (float[])m_Variables["PhaseShiftV"].Value; }
        }

        /// <summary>
        /// Defaults to false, so a measurement that never produced results reads as failed.
        /// </summary>
        [Category("TdEvm Results")]
        public bool PassFail
        {
            get { return (bool)m_Variables["PassFail"].Value; }
        }

        /// <summary>
        /// Stored under "Bebop Error ID", with spaces. ProcessResults and ReprocessResults treat
        /// any value above 0 as an engine failure and skip all calculation.
        /// </summary>
        [Category("TdEvm Results")]
        public int BebopErrorId
        {
            get { return (int)m_Variables["Bebop Error ID"].Value; }
        }

        /// <summary>
        /// Returns m_iqRawDataArray itself, the same segment given to the engine as Data, so it
        /// changes whenever a new capture is copied in.
        /// </summary>
        [Category("TdEvm Results")]
        public ArraySegmentEx<float> IqRawData
        {
            get { return (ArraySegmentEx<float>)m_Variables["IqRawData"].Value; }
        }

        /// <summary>
        /// Holds 1 / SampleInterval from the last acquisition or capture-buffer run, and starts at
        /// 0.0 before any run.
        /// </summary>
        [Category("TdEvm Results")]
        public double SampleRate
        {
            get { return (double)m_Variables["SampleRate"].Value; }
        }
        #endregion

        #region Calculated variables
        /// <summary>
        /// Calculated results are produced by the post-processing in ProcessResults and are reset
        /// to negative infinity, Int32.MinValue, false or empty arrays by the clear methods.
        /// </summary>
        [Category("TdEvm Calculated Results")]
        public ArraySegmentEx<float> CalculatedNormalizedITraceV
        {
            get { return (ArraySegmentEx<float>)m_Variables["CalculatedNormalizedITraceV"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public ArraySegmentEx<float> CalculatedNormalizedQTraceV
        {
            get { return (ArraySegmentEx<float>)m_Variables["CalculatedNormalizedQTraceV"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public ArraySegmentEx<float> CalculatedUnnormalizedITraceV
        {
            get { return (ArraySegmentEx<float>)m_Variables["CalculatedUnnormalizedITraceV"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public ArraySegmentEx<float> CalculatedUnnormalizedQTraceV
        {
            get { return (ArraySegmentEx<float>)m_Variables["CalculatedUnnormalizedQTraceV"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public ArraySegmentEx<float> CalculatedFilteredSubFrameV
        {
            get { return (ArraySegmentEx<float>)m_Variables["CalculatedFilteredSubFrameV"].Value; }
        }

        /// <summary>
        /// With baseband input at a reference impedance other than 50 ohms, returns a copy lowered
        /// by 10·log10(refImp/50) dB. At 1 Mohm the offset is 10·log10(20000) ≈ 43.01 dB, so a
        /// stored −10 dBm reads as about −53.01 dBm. Otherwise the stored array is returned
        /// unchanged.
        /// </summary>
        [Category("TdEvm Calculated Results")]
        public double[] CalculatedTotalPwrV
        {
            get
            {
                if(ActiveInput.BasebandIsActive)
                {
                    double refImp = ActiveInput.BasebandReferenceImpedance;
                    if(refImp != 50.0)
                    {
                        double offset = 10.0 * Math.Log10(refImp/50.0);
                        double[] powerArray;
                        lock (m_Lock)
                        {
                            // The array is cloned and adjusted under m_Lock so the stored values
                            // are never modified and the copy is not taken while a result pass
                            // holds the lock.
                            powerArray = (double[])((double[])m_Variables["CalculatedTotalPwrV"].Value).Clone();
                            for (int i=0; i<powerArray.Length; i++)
                            {
                                powerArray[i] -= offset;
                            }
                        }
                        return powerArray;
                    }
                    // At exactly 50 ohms no offset applies, and the stored array itself is
                    // returned, not a copy, so writes by the caller change the stored result.
                    return (double[])m_Variables["CalculatedTotalPwrV"].Value ;
                }
                return (double[])m_Variables["CalculatedTotalPwrV"].Value ;
            }
        }

        /// <summary>
        /// Same impedance adjustment as CalculatedTotalPwrV. At 75 ohms the offset is 10·log10(1.5)
        /// ≈ 1.76 dB, so −20 dBm reads as about −21.76 dBm.
        /// </summary>
        [Category("TdEvm Calculated Results")]
        public double[] CalculatedMidPwrV
        {
            get
            {
                if(ActiveInput.BasebandIsActive)
                {
                    double refImp = ActiveInput.BasebandReferenceImpedance;
                    if(refImp != 50.0)
                    {
                        double offset = 10.0 * Math.Log10(refImp/50.0);

                        double[] powerArray;
                        lock(m_Lock)
                        {
                            powerArray = (double[])((double[])m_Variables["CalculatedMidPwrV"].Value).Clone();
                            for (int i=0; i<powerArray.Length; i++)
                            {
                                powerArray[i] -= offset;
                            }
                        }
                        return powerArray;
                    }
                    return (double[])m_Variables["CalculatedMidPwrV"].Value ;
                }
                return (double[])m_Variables["CalculatedMidPwrV"].Value;
            }
        }

        /// <summary>
        /// Same impedance adjustment and copy rule as the total and midamble power getters, applied
        /// to the left-hand data power per slot.
        /// </summary>
        [Category("TdEvm Calculated Results")]
        public double[] CalculatedLHDatPwrV
        {
            get
            {
                if(ActiveInput.BasebandIsActive)
                {
                    double refImp = ActiveInput.BasebandReferenceImpedance;
                    if(refImp != 50.0)
                    {
                        double offset = 10.0 * Math.Log10(refImp/50.0);

                        double[] powerArray;
                        lock(m_Lock)
                        {
                            powerArray = (double[])((double[])m_Variables["CalculatedLHDatPwrV"].Value).Clone();
                            for (int i=0; i<powerArray.Length; i++)
                            {
                                powerArray[i] -= offset;
                            }
                        }
                        return powerArray;
                    }
                    return (double[])m_Variables["CalculatedLHDatPwrV"].Value;
                }
                return (double[])m_Variables["CalculatedLHDatPwrV"].Value;
            }
        }

        /// <summary>
        /// Same impedance adjustment and copy rule, applied to the right-hand data power per slot.
        /// </summary>
        [Category("TdEvm Calculated Results")]
        public double[] CalculatedRHDatPwrV
        {
            get
            {
                if(ActiveInput.BasebandIsActive)
                {
                    double refImp = ActiveInput.BasebandReferenceImpedance;
                    if(refImp != 50.0)
                    {
                        double offset = 10.0 * Math.Log10(refImp/50.0);

                        double[] powerArray;
                        lock(m_Lock)
                        {
                            powerArray = (double[])((double[])m_Variables["CalculatedRHDatPwrV"].Value).Clone();
                            for (int i=0; i<powerArray.Length; i++)
                            {
                                powerArray[i] -= offset;
                            }
                        }
                        return powerArray;
                    }
                    return(double[])m_Variables["CalculatedRHDatPwrV"].Value;
                }
                return (double[])m_Variables["CalculatedRHDatPwrV"].Value;
            }
        }

        /// <summary>
        /// The time offsets get no impedance adjustment and are always returned as the stored
        /// arrays.
        /// </summary>
        [Category("TdEvm Calculated Results")]
        public double[] CalculatedTimeOffsetV
        {
            get { return (double[])m_Variables["CalculatedTimeOffsetV"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public double[] CalculatedTimeOffsetAbsV
        {
            get { return (double[])m_Variables["CalculatedTimeOffsetAbsV"].Value; }
        }
        /// <summary>
        /// Each element is Int32.MinValue until filled, distinguishing "no result" from any real
        /// flag value.
        /// </summary>
        [Category("TdEvm Calculated Results")]
        public int[] CalculatedActiveSlotFlagV
        {
            get { return (int[])m_Variables["CalculatedActiveSlotFlagV"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public bool CalculatedDwptsActiveFlag
        {
            get { return (bool)m_Variables["CalculatedDwptsActiveFlag"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public bool CalculatedUpptsActiveFlag
        {
            get { return (bool)m_Variables["CalculatedUpptsActiveFlag"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public int CalculatedTimeSlotIndex
        {
            get { return (int)m_Variables["CalculatedTimeSlotIndex"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public ArraySegmentEx<float> CalculatedIDataVoltsV
        {
            get { return (ArraySegmentEx<float>)m_Variables["CalculatedIDataVoltsV"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public ArraySegmentEx<float> CalculatedQDataVoltsV
        {
            get { return (ArraySegmentEx<float>)m_Variables["CalculatedQDataVoltsV"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public ArraySegmentEx<float> CalculatedIQDataMagSqrV
        {
            get { return (ArraySegmentEx<float>)m_Variables["CalculatedIQDataMagSqrV"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public ArraySegmentEx<float> CalculatedIQDataMagSqrLogV
        {
            get { return (ArraySegmentEx<float>)m_Variables["CalculatedIQDataMagSqrLogV"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public double CalculatedMaxCurRfEnvPwr
        {
            get { return (double)m_Variables["CalculatedMaxCurRfEnvPwr"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public double CalculatedMaxCurIQPwr
        {
            get { return (double)m_Variables["CalculatedMaxCurIQPwr"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public double CalculatedGlobalIQOffset
        {
            get { return (double)m_Variables["CalculatedGlobalIQOffset"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public double CalculatedGlobalGainImb
        {
            get { return (double)m_Variables["CalculatedGlobalGainImb"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public double CalculatedPeakCdeValue
        {
            get { return (double)m_Variables["CalculatedPeakCdeValue"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public int CalculatedPeakCdeCodeLevel
        {
            get { return (int)m_Variables["CalculatedPeakCdeCodeLevel"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public int CalculatedPeakCdeCodeIndex
        {
            get { return (int)m_Variables["CalculatedPeakCdeCodeIndex"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public double CalculatedPeakActiveCdeValue
        {
            get { return (double)m_Variables["CalculatedPeakActiveCdeValue"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public int CalculatedPeakActiveCdeCodeLevel
        {
            get { return (int)m_Variables["CalculatedPeakActiveCdeCodeLevel"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public int CalculatedPeakActiveCdeCodeIndex
        {
            get { return (int)m_Variables["CalculatedPeakActiveCdeCodeIndex"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public double CalculatedSlotTimeOffset
        {
            get { return (double)m_Variables["CalculatedSlotTimeOffset"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public ArraySegmentEx<float> CalculatedITrace
        {
            get { return (ArraySegmentEx<float>)m_Variables["CalculatedITrace"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public ArraySegmentEx<float> CalculatedQTrace
        {
            get { return (ArraySegmentEx<float>)m_Variables["CalculatedQTrace"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public ArraySegmentEx<float> CalculatedIFullTrace
        {
            get { return (ArraySegmentEx<float>)m_Variables["CalculatedIFullTrace"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public ArraySegmentEx<float> CalculatedQFullTrace
        {
            get { return (ArraySegmentEx<float>)m_Variables["CalculatedQFullTrace"].Value; }
        }

        /// <summary>
        /// The sixteen-element code arrays are the instances SubProcCdp received in Initialize. The
        /// clear methods refill them element by element, so those references stay the ones
        /// published here.
        /// </summary>
        [Category("TdEvm Calculated Results")]
        public double[] CalculatedNormalizeCDP
        {
            get { return (double[])m_Variables["CalculatedNormalizeCDP"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public double[] CalculatedUnnormalizeCDP
        {
            get { return (double[])m_Variables["CalculatedUnnormalizeCDP"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public double[] CalculatedNormalizeCDE
        {
            get { return (double[])m_Variables["CalculatedNormalizeCDE"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public double[] CalculatedUnnormalizeCDE
        {
            get { return (double[])m_Variables["CalculatedUnnormalizeCDE"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public bool[] CalculatedActiveCdFlag
        {
            get { return (bool[])m_Variables["CalculatedActiveCdFlag"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public int[] CalculatedCodeLength
        {
            get { return (int[])m_Variables["CalculatedCodeLength"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public double[] CalculatedDispCDP
        {
            get { return (double[])m_Variables["CalculatedDispCDP"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public double[] CalculatedDispCDE
        {
            get { return (double[])m_Variables["CalculatedDispCDE"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public bool[] CalculatedDispActFlag
        {
            get { return (bool[])m_Variables["CalculatedDispActFlag"].Value; }
        }

        /// <summary>
        /// Reset to 7 for every code, while bar widths are reset to 1, after each clear.
        /// </summary>
        [Category("TdEvm Calculated Results")]
        public int[] CalculatedCodeColor
        {
            get { return (int[])m_Variables["CalculatedCodeColor"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public int[] CalculatedCodeBarWidth
        {
            get { return (int[])m_Variables["CalculatedCodeBarWidth"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public double CalculatedCdpIndBm
        {
            get { return (double)m_Variables["CalculatedCdpIndBm"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public double CalculatedCdpIndB
        {
            get { return (double)m_Variables["CalculatedCdpIndB"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public double CalculatedCdeIndBm
        {
            get { return (double)m_Variables["CalculatedCdeIndBm"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public double CalculatedCdeIndB
        {
            get { return (double)m_Variables["CalculatedCdeIndB"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public int CalculatedNumOfActiveChannel
        {
            get { return (int)m_Variables["CalculatedNumOfActiveChannel"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public double CalculatedTotalPower
        {
            get { return (double)m_Variables["CalculatedTotalPower"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public double CalculatedValueOfPeakActiveCDE
        {
            get { return (double)m_Variables["CalculatedValueOfPeakActiveCDE"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public int CalculatedLevelOfPeakActiveCDE
        {
            get { return (int)m_Variables["CalculatedLevelOfPeakActiveCDE"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public int CalculatedNoOfPeakActiveCDE
        {
            get { return (int)m_Variables["CalculatedNoOfPeakActiveCDE"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public double CalculatedValueOfPeakCDE
        {
            get { return (double)m_Variables["CalculatedValueOfPeakCDE"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public int CalculatedLevelOfPeakCDE
        {
            get { return (int)m_Variables["CalculatedLevelOfPeakCDE"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public int CalculatedNoOfPeakCDE
        {
            get { return (int)m_Variables["CalculatedNoOfPeakCDE"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public int CalculatedNumUser
        {
            get { return (int)m_Variables["CalculatedNumUser"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public double[] CalculatedMidambleShift
        {
            get { return (double[])m_Variables["CalculatedMidambleShift"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public int[] CalculatedChannelListCodeLevelV
        {
            get { return (int[])m_Variables["CalculatedChannelListCodeLevelV"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public int[] CalculatedChannelListCodeIndexV
        {
            get { return (int[])m_Variables["CalculatedChannelListCodeIndexV"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public double[] CalculatedChannelListCdpInDbmV
        {
            get { return (double[])m_Variables["CalculatedChannelListCdpInDbmV"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public double[] CalculatedChannelListCdpInDbV
        {
            get { return (double[])m_Variables["CalculatedChannelListCdpInDbV"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public double[] CalculatedChannelListCdeInDbV
        {
            get { return (double[])m_Variables["CalculatedChannelListCdeInDbV"].Value; }
        }

        [Category("TdEvm Calculated Results")]
        public float[] CalculatedPhaseShiftV
        {
            get { return (float[])m_Variables["CalculatedPhaseShiftV"].Value; }
        }

        /// <summary>
        /// OnBebopDone reads this after a pass to decide whether to raise BebopReport.
        /// ClearAllCalculateResults sets it back to 0.
        /// </summary>
        [Category("TdEvm Calculated Results")]
        public int CalculatedError
        {
            get { return (int)m_Variables["CalculatedError"].Value; }
        }
        #endregion

        #region Input/output
        /// <summary>
        /// Inputs runs a hardware acquisition in ExecuteTask. Any other value processes
        /// CaptureBuffer instead.
        /// </summary>
        [Category("TdEvm Input/Output")]
        public DataSourceType DataSource
        {
            get { return (DataSourceType)m_Variables["DataSource"].Value; }
            set { m_Variables["DataSource"].Value = value; }
        }

        /// <summary>
        /// Each read copies the acquisition handler's current variable table into the
        /// IQAcquisitionTable entry before returning it. The getter therefore changes state, and
        /// the entry stays null until first read.
        /// </summary>
        [Category("TdEvm Input/Output")]
        public Hashtable IQAcquisitionTable
        {
            get
            {
                m_Variables["IQAcquisitionTable"].Value = m_IQAcqHandler.Variables.Table;
                return (Hashtable)m_Variables["IQAcquisitionTable"].Value;
            }
        }

        /// <summary>
        /// Not stored in m_Variables. Read only when DataSource is not Inputs; a null or empty
        /// buffer makes the run clear all results and complete immediately.
        /// </summary>
        [Category("TdEvm Input/Output")]
        public SingleArray CaptureBuffer { get; set; }
        #endregion
        #endregion

        #region Constructors
        /// <summary>
        /// Creates only the error table, timer and response converter. The engine, sub-processors
        /// and couplings are built later in Initialize.
        /// </summary>
        public TdEvm()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "MacTdevm", "MacTdevm");
            m_macErrorTable = new TdMacErrorTable();
            _timer = InstrumentServiceProvider.GetService<CodeTimer.Timer>();
            _lteFreqChReponseConverter = new LteFreqChResponseConverter(this.ArrayManagerObserver);
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Registers every variable with its default. Results start at negative infinity,
        /// Int32.MinValue, false or empty arrays, and the clear methods reset them to the same
        /// values. The typed properties and ConstructRelations look up these exact keys.
        /// </summary>
        protected override void ConstructVariables()
        {
            Int32[] intV = new Int32[0];
            Single[] singleV = new Single[0];
            Double[] doubleV = new Double[0];

            // The base call must come first: it creates the variables this method then changes,
            // such as VideoDecimation, and the ones read later, such as TriggerSource and
            // SampleInterval.
            base.ConstructVariables();

            /* set up some defaults for MultimodeTdscdma */
            m_Variables["VideoDecimation"].Value = 2; // decimation of 2

            // These engine parameter keys must match the ones coupled in ConstructRelations; a key
            // added here but not coupled never reaches the engine.
            m_Variables.Add("DisableFilterDelayTruncation", true);
            m_Variables.Add("Alpha", 0.22f);
            m_Variables.Add("SamplingFrequency", 7.5e6f);
            m_Variables.Add("SignalChipRate", 1.28e6f);
            m_Variables.Add("SpectralInversion", true);
            m_Variables.Add("Enable8PSKFeatures", false);
            m_Variables.Add("EnableHSDPAFeatures", true);
            m_Variables.Add("ModFormatIDMode", 0);
            // The empty-array defaults share one zero-length instance per element type. Sharing
            // cannot let one variable change another's elements, because a zero-length array has
            // none.
            m_Variables.Add("ModFormatUserEntryV", intV);
            m_Variables.Add("TdscdmaSubFrameNumberUnderTest", 0);
            m_Variables.Add("TdscdmaSubFrameUnderTest", 0);
            m_Variables.Add("TdscdmaSlotUnderTest", "TS0");
            m_Variables.Add("TdscdmaMaxUserNum", 0);
            m_Variables.Add("ActiveIDThresholdSettingMode", 0);
            m_Variables.Add("ActiveIDPowerThreshold", 0.0f);
            m_Variables.Add("TdscdmaScrambleCodeID", 0);
            m_Variables.Add("TdscdmaBaseMidAmbleID", 0);
            m_Variables.Add("phaseRotateEstimateFlag", true);
            m_Variables.Add("FrequencyReference", 0);
            m_Variables.Add("UpDnSwitchPoint", 0);
            m_Variables.Add("TdscdmaDLPilotID", 0);
            m_Variables.Add("EvmIncludingIQOffset", true);
            m_Variables.Add("CompensateIQImb", false);
            m_Variables.Add("RRCFilter", true);
            m_Variables.Add("ReceiverMode", false);
            m_Variables.Add("UseMultiChannelEstimator", true);
            m_Variables.Add("ActiveIDMode", 0);
            m_Variables.Add("ActiveStatusV", intV);
            m_Variables.Add("MidambleShiftPowerMode", 0);
            m_Variables.Add("MidambleShiftsCodeChannelEntryV", intV);
            m_Variables.Add("PhaseRotateCodeChannelEntryV", singleV);
            m_Variables.Add("TdscdmaMidAmbleDerivationDirection", false);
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
            m_Variables.Add("ActiveSlotThresholdIndB", 0.0f);
            m_Variables.Add("NoPilot", false);
            m_Variables.Add("TdscdmaMultiCarrierFilterOn", true);
            m_Variables.Add("MidambleShiftMode", 0);
            m_Variables.Add("MidambleShiftsUserEntryV", intV);
            m_Variables.Add("FrameTriggerOn", false);
            m_Variables.Add("FrameTriggerDelayInSeconds", 0.0f);
            m_Variables.Add("CarrierFreqShiftFlag", false);
            m_Variables.Add("CarrierFreqOffset", 0.0f);

            // Engine result defaults, overwritten through the coupling when the engine publishes
            // results.
            m_Variables.Add("GlobalRho", Double.NegativeInfinity);
            m_Variables.Add("GlobalRmsEVM", Double.NegativeInfinity);
            m_Variables.Add("GlobalPeakEVM", Double.NegativeInfinity);
            m_Variables.Add("GlobalRmsMagnitudeError", Double.NegativeInfinity);
            m_Variables.Add("GlobalPeakMagnitudeError", Double.NegativeInfinity);
            m_Variables.Add("GlobalRmsPhaseError", Double.NegativeInfinity);
            m_Variables.Add("GlobalPeakPhaseError", Double.NegativeInfinity);
            m_Variables.Add("GlobalRmsFrequencyError", Double.NegativeInfinity);
            m_Variables.Add("GlobalIQOffset", Double.NegativeInfinity);
            m_Variables.Add("GlobalIqQuadratureSkewInDegs", Single.NegativeInfinity);
            m_Variables.Add("GlobalIqGainImbalanceInDb", Single.NegativeInfinity);
            m_Variables.Add("PeakCdeValue", Single.NegativeInfinity);
            m_Variables.Add("PeakCdeCodeLevel", Int32.MinValue);
            m_Variables.Add("PeakCdeCodeIndex", Int32.MinValue);
            m_Variables.Add("PeakActiveCdeValue", Single.NegativeInfinity);
            m_Variables.Add("PeakActiveCdeCodeLevel", Int32.MinValue);
            m_Variables.Add("PeakActiveCdeCodeIndex", Int32.MinValue);
            m_Variables.Add("GlobalDecisionPointV", null);
            m_Variables.Add("GlobalReferenceV", null);
            m_Variables.Add("GlobalMagnitudeErrorV", null);
            m_Variables.Add("GlobalPhaseErrorV", null);
            m_Variables.Add("GlobalEVMV", null);
            m_Variables.Add("TdscdmaFilteredResampledSubFrameV", null);
            m_Variables.Add("TotalSignalPowerInDBmV", singleV);
            m_Variables.Add("TotalSignalMidAmblePowerInDBmV", singleV);
            m_Variables.Add("TotalSignalLHDataPowerInDBmV", singleV);
            m_Variables.Add("TotalSignalRHDataPowerInDBmV", singleV);
            m_Variables.Add("TdscdmaSubFrameRoughTimingV", singleV);
            m_Variables.Add("TdscdmaAbsSubFrameRoughTimingV", singleV);
            m_Variables.Add("ActiveSlotIndicatorV", singleV);
            m_Variables.Add("PhaseShiftV", singleV);
            m_Variables.Add("PassFail", false);
            m_Variables.Add("Bebop Error ID", 0);
            m_Variables.Add("eUCCHLengthV", intV);
            m_Variables.Add("SampleRate", 0.0);
            // Filled from the acquisition handler's trigger interpolator time on each acquisition.
            m_Variables.Add("TriggerInterpolatorTimeSr", 0.0); // grab from IqAcq

            /* hook up the algo variables */
            m_Variables.Add("EqualizerOn", false);
            m_Variables.Add("MirrorSpectrumOn", false);

            m_Variables.Add("BebopServer", null);

            /* add postprocessing variables */
            m_Variables.Add("AnalysisSubFrame", 0);
            m_Variables.Add("TdTimeSlot", 0);
            m_Variables.Add("Normalize", true);
            m_Variables.Add("Interpolation", false);
            m_Variables.Add("IQPointsOffset", 0);
            m_Variables.Add("IQPoints", 0);
            m_Variables.Add("IQRotation", false);
            m_Variables.Add("IQBackTrace", false);
            m_Variables.Add("SpreadCodeLen", 16);
            m_Variables.Add("CodeChannel", 0);

            /* calculated variables */
            m_Variables.Add("CalculatedTotalPwrV", new Double[TIMESLOT_NUMBER]);
            m_Variables.Add("CalculatedMidPwrV", new Double[TIMESLOT_NUMBER]);
            m_Variables.Add("CalculatedLHDatPwrV", new Double[TIMESLOT_NUMBER]);
            m_Variables.Add("CalculatedRHDatPwrV", new Double[TIMESLOT_NUMBER]);
            m_Variables.Add("CalculatedTimeOffsetV", new Double[TIMESLOT_NUMBER]);
            m_Variables.Add("CalculatedTimeOffsetAbsV", new Double[TIMESLOT_NUMBER]);
            m_Variables.Add("CalculatedActiveSlotFlagV", new Int32[TIMESLOT_NUMBER]);

            // The per-slot arrays are created zeroed, so each is filled here with the same
            // sentinel that ClearSOACalculateResults later writes. Power and offset slots become
            // negative infinity and flags become Int32.MinValue.
            Double[] dPwrArray = (Double[])m_Variables["CalculatedTotalPwrV"].Value;
            for (int i = 0; i < TIMESLOT_NUMBER; i++)
            {
                dPwrArray[i] = Double.NegativeInfinity;
            }


            dPwrArray = (Double[])m_Variables["CalculatedMidPwrV"].Value;
            for (int i = 0; i < TIMESLOT_NUMBER; i++)
            {
                dPwrArray[i] = Double.NegativeInfinity;
            }


            dPwrArray = (Double[])m_Variables["CalculatedLHDatPwrV"].Value;
            for (int i = 0; i < TIMESLOT_NUMBER; i++)
            {
                dPwrArray[i] = Double.NegativeInfinity;
            }


            dPwrArray = (Double[])m_Variables["CalculatedRHDatPwrV"].Value;
            for (int i = 0; i < TIMESLOT_NUMBER; i++)
            {
                dPwrArray[i] = Double.NegativeInfinity;
            }


            dPwrArray = (Double[])m_Variables["CalculatedTimeOffsetV"].Value;
            for (int i = 0; i < TIMESLOT_NUMBER; i++)
            {
                dPwrArray[i] = Double.NegativeInfinity;
            }


            dPwrArray = (Double[])m_Variables["CalculatedTimeOffsetAbsV"].Value;
            for (int i = 0; i < TIMESLOT_NUMBER; i++)
            {
                dPwrArray[i] = Double.NegativeInfinity;
            }

            Int32[] flagArray = (Int32[])m_Variables["CalculatedActiveSlotFlagV"].Value;
            for (int i = 0; i < TIMESLOT_NUMBER; i++)
            {
                flagArray[i] = Int32.MinValue;
            }

            m_Variables.Add("CalculatedDwptsActiveFlag", false);
            m_Variables.Add("CalculatedUpptsActiveFlag", false);
            m_Variables.Add("CalculatedTimeSlotIndex", Int32.MinValue);

            m_Variables.Add("CalculatedMaxCurRfEnvPwr", Double.NegativeInfinity);
            m_Variables.Add("CalculatedMaxCurIQPwr", Double.NegativeInfinity);
            m_Variables.Add("CalculatedGlobalIQOffset", Double.NegativeInfinity);
            m_Variables.Add("CalculatedGlobalGainImb", Double.NegativeInfinity);

            m_Variables.Add("CalculatedPeakCdeValue", Double.NegativeInfinity);
            m_Variables.Add("CalculatedPeakCdeCodeLevel", Int32.MinValue);
            m_Variables.Add("CalculatedPeakCdeCodeIndex", Int32.MinValue);
            m_Variables.Add("CalculatedPeakActiveCdeValue", Double.NegativeInfinity);
            m_Variables.Add("CalculatedPeakActiveCdeCodeLevel", Int32.MinValue);
            m_Variables.Add("CalculatedPeakActiveCdeCodeIndex", Int32.MinValue);
            m_Variables.Add("CalculatedSlotTimeOffset", Double.NegativeInfinity);

            // Sixteen entries per array, one per code. Initialize hands these instances to
            // SubProcCdp, so they must exist and keep this length before Initialize runs.
            m_Variables.Add("CalculatedNormalizeCDP", new Double[16]);
            m_Variables.Add("CalculatedUnnormalizeCDP", new Double[16]);
            m_Variables.Add("CalculatedNormalizeCDE", new Double[16]);
            m_Variables.Add("CalculatedUnnormalizeCDE", new Double[16]);
            m_Variables.Add("CalculatedActiveCdFlag", new Boolean[16]);
            m_Variables.Add("CalculatedCodeLength", new Int32[16]);
            m_Variables.Add("CalculatedDispCDP", new Double[16]);
            m_Variables.Add("CalculatedDispCDE", new Double[16]);
            m_Variables.Add("CalculatedDispActFlag", new Boolean[16]);
            m_Variables.Add("CalculatedCodeColor", new Int32[16]);
            m_Variables.Add("CalculatedCodeBarWidth", new Int32[16]);

            Double[] dCodeArray = (Double[])m_Variables["CalculatedNormalizeCDP"].Value;
            for (int i = 0; i < 16; i++)
            {
                dCodeArray[i] = Double.NegativeInfinity;
            }

            dCodeArray = (Double[])m_Variables["CalculatedUnnormalizeCDP"].Value;
            for (int i = 0; i < 16; i++)
            {
                dCodeArray[i] = Double.NegativeInfinity;
            }

            dCodeArray = (Double[])m_Variables["CalculatedNormalizeCDE"].Value;
            for (int i = 0; i < 16; i++)
            {
                dCodeArray[i] = Double.NegativeInfinity;
            }

            dCodeArray = (Double[])m_Variables["CalculatedUnnormalizeCDE"].Value;
            for (int i = 0; i < 16; i++)
            {
                dCodeArray[i] = Double.NegativeInfinity;
            }

            Boolean[] bCodeArray = (Boolean[])m_Variables["CalculatedActiveCdFlag"].Value;
            for (int i = 0; i < 16; i++)
            {
                bCodeArray[i] = false;
            }

            Int32[] iCodeArray = (Int32[])m_Variables["CalculatedCodeLength"].Value;
            for (int i = 0; i < 16; i++)
            {
                iCodeArray[i] = Int32.MinValue;
            }

            dCodeArray = (Double[])m_Variables["CalculatedDispCDP"].Value;
            for (int i = 0; i < 16; i++)
            {
                dCodeArray[i] = Double.NegativeInfinity;
            }

            dCodeArray = (Double[])m_Variables["CalculatedDispCDE"].Value;
            for (int i = 0; i < 16; i++)
            {
                dCodeArray[i] = Double.NegativeInfinity;
            }

            bCodeArray = (Boolean[])m_Variables["CalculatedDispActFlag"].Value;
            for (int i = 0; i < 16; i++)
            {
                bCodeArray[i] = false;
            }

            // Same code color and bar width defaults as ClearCDECalculateResults writes, so a
            // fresh object and a cleared one look the same.
            iCodeArray = (Int32[])m_Variables["CalculatedCodeColor"].Value;
            for (int i = 0; i < 16; i++)
            {
                iCodeArray[i] = 7;
            }

            iCodeArray = (Int32[])m_Variables["CalculatedCodeBarWidth"].Value;
            for (int i = 0; i < 16; i++)
            {
                iCodeArray[i] = 1;
            }

            m_Variables.Add("CalculatedCdpIndBm", Double.NegativeInfinity);
            m_Variables.Add("CalculatedCdpIndB", Double.NegativeInfinity);
            m_Variables.Add("CalculatedCdeIndBm", Double.NegativeInfinity);
            m_Variables.Add("CalculatedCdeIndB", Double.NegativeInfinity);
            m_Variables.Add("CalculatedNumOfActiveChannel", Int32.MinValue);
            m_Variables.Add("CalculatedTotalPower", Double.NegativeInfinity);
            m_Variables.Add("CalculatedValueOfPeakActiveCDE", Double.NegativeInfinity);
            m_Variables.Add("CalculatedLevelOfPeakActiveCDE", Int32.MinValue);
            m_Variables.Add("CalculatedNoOfPeakActiveCDE", Int32.MinValue);
            m_Variables.Add("CalculatedValueOfPeakCDE", Double.NegativeInfinity);
            m_Variables.Add("CalculatedLevelOfPeakCDE", Int32.MinValue);
            m_Variables.Add("CalculatedNoOfPeakCDE", Int32.MinValue);
            m_Variables.Add("CalculatedNumUser", Int32.MinValue);
            // Channel-list vectors start empty; their length comes from the summary sub-processor
            // on each pass.
            m_Variables.Add("CalculatedMidambleShift", doubleV);
            m_Variables.Add("CalculatedChannelListCodeLevelV", intV);
            m_Variables.Add("CalculatedChannelListCodeIndexV", intV);
            m_Variables.Add("CalculatedChannelListCdpInDbmV", doubleV);
            m_Variables.Add("CalculatedChannelListCdpInDbV", doubleV);
            m_Variables.Add("CalculatedChannelListCdeInDbV", doubleV);
            m_Variables.Add("CalculatedPhaseShiftV", singleV);

            m_Variables.Add("CalculatedError", 0);

            m_Variables.Add("DataSource", DataSourceType.Inputs);

            // Stays null until the IQAcquisitionTable getter first copies the handler's table into
            // it.
            m_Variables.Add("IQAcquisitionTable", null);
        }

        /// <summary>
        /// Only when disposing and only if an engine exists, it detaches the stored Completed
        /// handler, disables the engine and disposes it. The field is cleared in every case, so a
        /// later Initialize would build a new engine.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_bebop != null)
            {
                m_bebop.Completed -= m_bebopCompletedEventHandler;
                m_bebop.Enabled = false;
                m_bebop.Dispose();
            }
            m_bebop = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up resources to run capture
        /// </summary>
        /// <param name="handler"></param>
        public override void Initialize(IMac handler)
        {
            // The base initialisation runs first; the rest builds or reuses the engine, attaches
            // the completion handler, creates the sub-processors and registers segment variables
            // and couplings, in an order where each step needs the one before.
            base.Initialize(handler);

            // The engine is created only once. A BebopServer set before the first Initialize
            // selects the server constructor; otherwise the default constructor is used.
            if (m_bebop == null)
            {
                if (BebopServer != null)
                    m_bebop = new TdBebopEvmHandler(BebopServer);
                else
                    m_bebop = new TdBebopEvmHandler();
                // Links the engine to this object's array manager observer once, at creation.
                m_bebop.AddParentArrayManagerObserver(ArrayManagerObserver);
            }

            m_bebop.CodeTimer = _timer;
            m_bebop.Initialize(null);
            
            // OnBebopDone is wrapped by EventHandlerFactory.Create and stored in a field, so
            // Dispose can remove the same delegate.
            m_bebopCompletedEventHandler = EventHandlerFactory.Create(OnBebopDone, true);
            m_bebop.Completed += m_bebopCompletedEventHandler;

            //Initialize SubProcess
            m_subProcCdp = new SubProcCdp((double[])m_Variables["CalculatedNormalizeCDP"].Value,
                (double[])m_Variables["CalculatedUnnormalizeCDP"].Value,
                (double[])m_Variables["CalculatedNormalizeCDE"].Value,
                (double[])m_Variables["CalculatedUnnormalizeCDE"].Value,
                (bool[])m_Variables["CalculatedActiveCdFlag"].Value,
                (int[])m_Variables["CalculatedCodeLength"].Value,
                (double[])m_Variables["CalculatedDispCDP"].Value,
                (double[])m_Variables["CalculatedDispCDE"].Value,
                (bool[])m_Variables["CalculatedDispActFlag"].Value,
                (int[])m_Variables["CalculatedCodeColor"].Value,
                (int[])m_Variables["CalculatedCodeBarWidth"].Value);

            // SubProcCdp above receives the same sixteen-element arrays published as variables, so
            // its results appear under those keys without copying. The summary sub-processor and
            // the result calculator are rebuilt on every Initialize.
            m_cdpSummarySubProc = new SubProcCdpSummary(false);
            m_tdEvmCalResult = new TdEvmCalculateResult();

            // Both calls must follow the engine's creation: ConstructRelations couples to
            // m_bebop.Variables, and the segment variables are registered after the base class has
            // set up its collection.
            ConstructArraySegmentVariables();
            ConstructRelations();
        }

        /// <summary>
        /// Each segment is allocated to its maximum capacity and then resized to length 0, so its
        /// memory is reserved while it starts empty. For example, the raw segment reserves
        /// 6,000,000 floats but reports Length 0 until a capture is copied in.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);
            AllocSegment(m_iqRawDataArray, 3 * 2000000).Resize(0);   // this is just for client side management and copy 
            AllocSegment(m_iDataVoltsV, MAX_ACQ_POINTS).Resize(0);
            AllocSegment(m_qDataVoltsV, MAX_ACQ_POINTS).Resize(0);
            AllocSegment(m_magSquareV, MAX_ACQ_POINTS).Resize(0);
            AllocSegment(m_magSquareLogV, MAX_ACQ_POINTS).Resize(0);

            // results will have max of 16 cds and 9 slots
            AllocSegment(m_calculatedNormalizedITraceV, MAX_CHIPS).Resize(0);
            AllocSegment(m_calculatedNormalizedQTraceV, MAX_CHIPS).Resize(0);
            AllocSegment(m_calculatedUnnormalizedITraceV, MAX_CHIPS).Resize(0);
            AllocSegment(m_calculatedUnnormalizedQTraceV, MAX_CHIPS).Resize(0);
            AllocSegment(m_iInterpolatedTraceV, 8000).Resize(0);
            AllocSegment(m_qInterpolatedTraceV, 8000).Resize(0);
            AllocSegment(m_iCalculatedTraceV, 8000).Resize(0);
            AllocSegment(m_qCalculatedTraceV, 8000).Resize(0);
            AllocSegment(m_iCalculatedFullTraceV, 8000).Resize(0);
            AllocSegment(m_qCalculatedFullTraceV, 8000).Resize(0);            
            AllocSegment(m_calculatedFilteredSubFrameV, SUBFRAME_IQ_LENGTH).Resize(0);

            // The converter reserves its own arrays from the same observer at the same point in
            // the allocation cycle.
            _lteFreqChReponseConverter.OnAllocateArraySegments(ArrayManagerObserver);


            /* fill in the default values for SOA */
            m_calculatedFilteredSubFrameV.Resize(SUBFRAME_IQ_LENGTH);
            // Only the filtered subframe starts at full length, filled with negative infinity, so
            // it has a complete "no data" result before any measurement.
            for (int i = 0; i < SUBFRAME_IQ_LENGTH; i++)
            {
                m_calculatedFilteredSubFrameV[i] = Single.NegativeInfinity;
            }
        }


        /// <summary>
        /// Construct all arraysegment based variables from variables from base class and add them to the variable collection.
        /// </summary>
        private void ConstructArraySegmentVariables()
        {
            // The segment objects themselves are stored, so each variable and its field are the
            // same instance, and resizing a field is seen through its variable. The key names here
            // differ from several property names, for example IqRawData for m_iqRawDataArray.
            m_Variables.Add("CalculatedNormalizedITraceV", m_calculatedNormalizedITraceV);
            m_Variables.Add("CalculatedNormalizedQTraceV", m_calculatedNormalizedQTraceV);
            m_Variables.Add("CalculatedUnnormalizedITraceV", m_calculatedUnnormalizedITraceV);
            m_Variables.Add("CalculatedUnnormalizedQTraceV", m_calculatedUnnormalizedQTraceV);
            m_Variables.Add("CalculatedFilteredSubFrameV", m_calculatedFilteredSubFrameV);
            m_Variables.Add("CalculatedIDataVoltsV", m_iDataVoltsV);
            m_Variables.Add("CalculatedQDataVoltsV", m_qDataVoltsV);
            m_Variables.Add("CalculatedIQDataMagSqrV", m_magSquareV);
            m_Variables.Add("CalculatedIQDataMagSqrLogV", m_magSquareLogV);
            m_Variables.Add("CalculatedITrace", m_iCalculatedTraceV);
            m_Variables.Add("CalculatedQTrace", m_qCalculatedTraceV);
            m_Variables.Add("CalculatedIFullTrace", m_iCalculatedFullTraceV);
            m_Variables.Add("CalculatedQFullTrace", m_qCalculatedFullTraceV);
            m_Variables.Add("IInterpolatedTraceV", m_iInterpolatedTraceV);
            m_Variables.Add("QInterpolatedTraceV", m_qInterpolatedTraceV);
            m_Variables.Add("IqRawData", m_iqRawDataArray);
        }

        /// <summary>
        /// Engine settings are coupled with this class's collection as the first argument, and
        /// engine results with the engine's collection first, so the two groups link in opposite
        /// argument order. Every key named here must already exist in both collections, which
        /// ConstructVariables and the engine's Initialize provide.
        /// </summary>
        private void ConstructRelations()
        {
            /* _m variable <- m_bebop variable */
            Utilities.CoupleVariables(m_Variables, "DisableFilterDelayTruncation", m_bebop.Variables, "DisableFilterDelayTruncation");
            Utilities.CoupleVariables(m_Variables, "Alpha", m_bebop.Variables, "Alpha");
            Utilities.CoupleVariables(m_Variables, "SamplingFrequency", m_bebop.Variables, "SamplingFrequency");
            Utilities.CoupleVariables(m_Variables, "SignalChipRate", m_bebop.Variables, "SignalChipRate");
            Utilities.CoupleVariables(m_Variables, "SpectralInversion", m_bebop.Variables, "SpectralInversion");
            Utilities.CoupleVariables(m_Variables, "Enable8PSKFeatures", m_bebop.Variables, "Enable8PSKFeatures");
            Utilities.CoupleVariables(m_Variables, "EnableHSDPAFeatures", m_bebop.Variables, "EnableHSDPAFeatures");
            Utilities.CoupleVariables(m_Variables, "ModFormatIDMode", m_bebop.Variables, "ModFormatIDMode");
            Utilities.CoupleVariables(m_Variables, "ModFormatUserEntryV", m_bebop.Variables, "ModFormatUserEntryV");
            Utilities.CoupleVariables(m_Variables, "TdscdmaSubFrameNumberUnderTest", m_bebop.Variables, "TdscdmaSubFrameNumberUnderTest");
            Utilities.CoupleVariables(m_Variables, "TdscdmaSubFrameUnderTest", m_bebop.Variables, "TdscdmaSubFrameUnderTest");
            Utilities.CoupleVariables(m_Variables, "TdscdmaSlotUnderTest", m_bebop.Variables, "TdscdmaSlotUnderTest");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMaxUserNum", m_bebop.Variables, "TdscdmaMaxUserNum");
            Utilities.CoupleVariables(m_Variables, "ActiveIDThresholdSettingMode", m_bebop.Variables, "ActiveIDThresholdSettingMode");
            Utilities.CoupleVariables(m_Variables, "ActiveIDPowerThreshold", m_bebop.Variables, "ActiveIDPowerThreshold");
            Utilities.CoupleVariables(m_Variables, "TdscdmaScrambleCodeID", m_bebop.Variables, "TdscdmaScrambleCodeID");
            Utilities.CoupleVariables(m_Variables, "TdscdmaBaseMidAmbleID", m_bebop.Variables, "TdscdmaBaseMidAmbleID");
            Utilities.CoupleVariables(m_Variables, "phaseRotateEstimateFlag", m_bebop.Variables, "phaseRotateEstimateFlag");
            Utilities.CoupleVariables(m_Variables, "FrequencyReference", m_bebop.Variables, "FrequencyReference");
            Utilities.CoupleVariables(m_Variables, "UpDnSwitchPoint", m_bebop.Variables, "UpDnSwitchPoint");
            Utilities.CoupleVariables(m_Variables, "TdscdmaDLPilotID", m_bebop.Variables, "TdscdmaDLPilotID");
            Utilities.CoupleVariables(m_Variables, "EvmIncludingIQOffset", m_bebop.Variables, "EvmIncludingIQOffset");
            Utilities.CoupleVariables(m_Variables, "CompensateIQImb", m_bebop.Variables, "CompensateIQImb");
            Utilities.CoupleVariables(m_Variables, "RRCFilter", m_bebop.Variables, "RRCFilter");
            Utilities.CoupleVariables(m_Variables, "ReceiverMode", m_bebop.Variables, "ReceiverMode");
            Utilities.CoupleVariables(m_Variables, "UseMultiChannelEstimator", m_bebop.Variables, "UseMultiChannelEstimator");
            Utilities.CoupleVariables(m_Variables, "ActiveIDMode", m_bebop.Variables, "ActiveIDMode");
            Utilities.CoupleVariables(m_Variables, "ActiveStatusV", m_bebop.Variables, "ActiveStatusV");
            Utilities.CoupleVariables(m_Variables, "MidambleShiftPowerMode", m_bebop.Variables, "MidambleShiftPowerMode");
            Utilities.CoupleVariables(m_Variables, "MidambleShiftsCodeChannelEntryV", m_bebop.Variables, "MidambleShiftsCodeChannelEntryV");
            Utilities.CoupleVariables(m_Variables, "PhaseRotateCodeChannelEntryV", m_bebop.Variables, "PhaseRotateCodeChannelEntryV");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMidAmbleDerivationDirection", m_bebop.Variables, "TdscdmaMidAmbleDerivationDirection");
            Utilities.CoupleVariables(m_Variables, "TdscdmaSubFrameBoundaryStart", m_bebop.Variables, "TdscdmaSubFrameBoundaryStart");
            Utilities.CoupleVariables(m_Variables, "TdscdmaSubFrameOffset", m_bebop.Variables, "TdscdmaSubFrameOffset");
            Utilities.CoupleVariables(m_Variables, "TdscdmaSOADLPilotID", m_bebop.Variables, "TdscdmaSOADLPilotID");
            Utilities.CoupleVariables(m_Variables, "TdscdmaULPilotID", m_bebop.Variables, "TdscdmaULPilotID");
            Utilities.CoupleVariables(m_Variables, "TdscdmaRelativeTimingReference", m_bebop.Variables, "TdscdmaRelativeTimingReference");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMaxUserNum0", m_bebop.Variables, "TdscdmaMaxUserNum0");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMaxUserNum1", m_bebop.Variables, "TdscdmaMaxUserNum1");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMaxUserNum2", m_bebop.Variables, "TdscdmaMaxUserNum2");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMaxUserNum3", m_bebop.Variables, "TdscdmaMaxUserNum3");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMaxUserNum4", m_bebop.Variables, "TdscdmaMaxUserNum4");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMaxUserNum5", m_bebop.Variables, "TdscdmaMaxUserNum5");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMaxUserNum6", m_bebop.Variables, "TdscdmaMaxUserNum6");
            Utilities.CoupleVariables(m_Variables, "ActiveSlotThresholdIndB", m_bebop.Variables, "ActiveSlotThresholdIndB");
            Utilities.CoupleVariables(m_Variables, "NoPilot", m_bebop.Variables, "NoPilot");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMultiCarrierFilterOn", m_bebop.Variables, "TdscdmaMultiCarrierFilterOn");
            Utilities.CoupleVariables(m_Variables, "MidambleShiftMode", m_bebop.Variables, "MidambleShiftMode");
            Utilities.CoupleVariables(m_Variables, "MidambleShiftsUserEntryV", m_bebop.Variables, "MidambleShiftsUserEntryV");
            Utilities.CoupleVariables(m_Variables, "FrameTriggerOn", m_bebop.Variables, "FrameTriggerOn");
            Utilities.CoupleVariables(m_Variables, "FrameTriggerDelayInSeconds", m_bebop.Variables, "FrameTriggerDelayInSeconds");
            Utilities.CoupleVariables(m_Variables, "CarrierFreqShiftFlag", m_bebop.Variables, "CarrierFreqShiftFlag");
            Utilities.CoupleVariables(m_Variables, "CarrierFreqOffset", m_bebop.Variables, "CarrierFreqOffset");
            Utilities.CoupleVariables(m_Variables, "eUCCHLengthV", m_bebop.Variables, "eUCCHLengthV");

            /* _m variable -> m_bebop variable */
            Utilities.CoupleVariables(m_bebop.Variables, "GlobalRho", m_Variables, "GlobalRho");
            // The result group couples every engine output used by the global properties,
            // including "Bebop Error ID", which ProcessResults checks before calculating anything.
            Utilities.CoupleVariables(m_bebop.Variables, "GlobalRmsEVM", m_Variables, "GlobalRmsEVM");
            Utilities.CoupleVariables(m_bebop.Variables, "GlobalPeakEVM", m_Variables, "GlobalPeakEVM");
            Utilities.CoupleVariables(m_bebop.Variables, "GlobalRmsMagnitudeError", m_Variables, "GlobalRmsMagnitudeError");
            Utilities.CoupleVariables(m_bebop.Variables, "GlobalPeakMagnitudeError", m_Variables, "GlobalPeakMagnitudeError");
            Utilities.CoupleVariables(m_bebop.Variables, "GlobalRmsPhaseError", m_Variables, "GlobalRmsPhaseError");
            Utilities.CoupleVariables(m_bebop.Variables, "GlobalPeakPhaseError", m_Variables, "GlobalPeakPhaseError");
            Utilities.CoupleVariables(m_bebop.Variables, "GlobalRmsFrequencyError", m_Variables, "GlobalRmsFrequencyError");
            Utilities.CoupleVariables(m_bebop.Variables, "GlobalIQOffset", m_Variables, "GlobalIQOffset");
            Utilities.CoupleVariables(m_bebop.Variables, "GlobalIqQuadratureSkewInDegs", m_Variables, "GlobalIqQuadratureSkewInDegs");
            Utilities.CoupleVariables(m_bebop.Variables, "GlobalIqGainImbalanceInDb", m_Variables, "GlobalIqGainImbalanceInDb");
            Utilities.CoupleVariables(m_bebop.Variables, "PeakCdeValue", m_Variables, "PeakCdeValue");
            Utilities.CoupleVariables(m_bebop.Variables, "PeakCdeCodeLevel", m_Variables, "PeakCdeCodeLevel");
            Utilities.CoupleVariables(m_bebop.Variables, "PeakCdeCodeIndex", m_Variables, "PeakCdeCodeIndex");
            Utilities.CoupleVariables(m_bebop.Variables, "PeakActiveCdeValue", m_Variables, "PeakActiveCdeValue");
            Utilities.CoupleVariables(m_bebop.Variables, "PeakActiveCdeCodeLevel", m_Variables, "PeakActiveCdeCodeLevel");
            Utilities.CoupleVariables(m_bebop.Variables, "PeakActiveCdeCodeIndex", m_Variables, "PeakActiveCdeCodeIndex");
            Utilities.CoupleVariables(m_bebop.Variables, "GlobalDecisionPointV", m_Variables, "GlobalDecisionPointV");
            Utilities.CoupleVariables(m_bebop.Variables, "GlobalReferenceV", m_Variables, "GlobalReferenceV");
            Utilities.CoupleVariables(m_bebop.Variables, "GlobalMagnitudeErrorV", m_Variables, "GlobalMagnitudeErrorV");
            Utilities.CoupleVariables(m_bebop.Variables, "GlobalPhaseErrorV", m_Variables, "GlobalPhaseErrorV");
            Utilities.CoupleVariables(m_bebop.Variables, "GlobalEVMV", m_Variables, "GlobalEVMV");
            Utilities.CoupleVariables(m_bebop.Variables, "TdscdmaFilteredResampledSubFrameV", m_Variables, "TdscdmaFilteredResampledSubFrameV");
            Utilities.CoupleVariables(m_bebop.Variables, "TotalSignalPowerInDBmV", m_Variables, "TotalSignalPowerInDBmV");
            Utilities.CoupleVariables(m_bebop.Variables, "TotalSignalMidAmblePowerInDBmV", m_Variables, "TotalSignalMidAmblePowerInDBmV");
            Utilities.CoupleVariables(m_bebop.Variables, "TotalSignalLHDataPowerInDBmV", m_Variables, "TotalSignalLHDataPowerInDBmV");
            Utilities.CoupleVariables(m_bebop.Variables, "TotalSignalRHDataPowerInDBmV", m_Variables, "TotalSignalRHDataPowerInDBmV");
            Utilities.CoupleVariables(m_bebop.Variables, "TdscdmaSubFrameRoughTimingV", m_Variables, "TdscdmaSubFrameRoughTimingV");
            Utilities.CoupleVariables(m_bebop.Variables, "TdscdmaAbsSubFrameRoughTimingV", m_Variables, "TdscdmaAbsSubFrameRoughTimingV");
            Utilities.CoupleVariables(m_bebop.Variables, "ActiveSlotIndicatorV", m_Variables, "ActiveSlotIndicatorV");
            Utilities.CoupleVariables(m_bebop.Variables, "PhaseShiftV", m_Variables, "PhaseShiftV");
            Utilities.CoupleVariables(m_bebop.Variables, "PassFail", m_Variables, "PassFail");
            Utilities.CoupleVariables(m_bebop.Variables, "Bebop Error ID", m_Variables, "Bebop Error ID");
        }

        /// <summary>
        /// Overridded enabled property.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            // The base and engine are switched before the lock is taken; resources are then
            // prepared or released under m_Lock so this does not overlap a result pass. Setting it
            // before Initialize has created m_bebop throws NullReferenceException.
            set
            {
                base.Enabled = value;
                m_bebop.Enabled = value;

                lock (m_Lock)
                {
                    if (value == true)
                    {
                        PrepareResources();
                    }
                    else
                    {
                        ReleaseResources();
                    }
                }
            }
        }

        /// <summary>
        /// Releases the engine's resources and then resets every calculated result to its sentinel
        /// default, including the full-length negative-infinity subframe.
        /// </summary>
        public override void ReleaseResources()
        {
            m_bebop.ReleaseResources();
            ResetTracesAndScalarResults();
        }

        /// <summary>
        /// Prepares the engine and shrinks every segment to zero length without freeing its
        /// capacity. The filtered subframe is left empty here too, until a clear refills it or new
        /// results arrive.
        /// </summary>
        public override void PrepareResources()
        {
            m_bebop.PrepareResources();

            m_iInterpolatedTraceV.Resize(0);
            m_qInterpolatedTraceV.Resize(0);
            m_iCalculatedTraceV.Resize(0);
            m_qCalculatedTraceV.Resize(0);
            m_iCalculatedFullTraceV.Resize(0);
            m_qCalculatedFullTraceV.Resize(0);




            m_iqRawDataArray.Resize(0);   // this is just for client side management and copy 
            m_iDataVoltsV.Resize(0);
            m_qDataVoltsV.Resize(0);
            m_magSquareV.Resize(0);
            m_magSquareLogV.Resize(0);

            m_calculatedNormalizedITraceV.Resize(0);
            m_calculatedNormalizedQTraceV.Resize(0);
            m_calculatedUnnormalizedITraceV.Resize(0);
            m_calculatedUnnormalizedQTraceV.Resize(0);
            m_calculatedFilteredSubFrameV.Resize(0);
        }

        /// <summary>
        /// Clears only the calculated results; the engine's own results are not cleared here.
        /// </summary>
        private void ResetTracesAndScalarResults()
        {
            this.ClearAllCalculateResults();

        }

        /// <summary>
        /// Set up variables for capture.
        /// </summary>
        protected override void SetupTask()
        {
            /* Adding some compensation to right align data integration when touchstone block trigger is used */
            PhysicsEnums.TriggerSource triggerSource = (PhysicsEnums.TriggerSource)m_Variables["TriggerSource"].Value;
            // The original trigger settings are read before the compensation so they can be
            // restored right after the base setup.
            bool triggerDelayState = (bool)m_Variables["TriggerDelayState"].Value;
            double triggerDelay = (double)m_Variables["TriggerDelay"].Value;
            // Only non-RF trigger sources are adjusted. With a delay of 0.001 s already on, the
            // acquisition is set up with 0.0009 s; with the delay off, it is switched on at
            // −0.0001 s. In both cases capture starts 100 microseconds earlier.
            if (triggerSource != PhysicsEnums.TriggerSource.RF)
            {
                if (triggerDelayState)
                {
                    m_Variables["TriggerDelay"].Value = (triggerDelay - 0.0001);
                }
                else
                { 
                    m_Variables["TriggerDelayState"].Value = true; 
                    m_Variables["TriggerDelay"].Value = -0.0001;
                } 
            }
            /* End of compensation */

            base.SetupTask();
            // The acquisition has taken the adjusted delay; the delay set is put back, so the next
            // run leads the trigger by 100 microseconds again, not by another 100.
            m_Variables["TriggerDelayState"].Value = triggerDelayState;
            m_Variables["TriggerDelay"].Value = triggerDelay;

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetupTask", "MacTdevm"); 

            // A null-argument report goes out at each setup before the preview, so listeners can
            // clear errors shown from the previous run.
            EventHelper.SafeInvokeEvent(IQErrorReport, this, null);

            // Previewing settings fills the handler's ErrorsAndWarnings, which ReportIQSetErrors
            // turns into one IQErrorReport per entry.
            m_IQAcqHandler.PreviewSettings(); // Check for errors
            ReportIQSetErrors(m_IQAcqHandler.ErrorsAndWarnings);

            // The engine is set up before the equalizer, which receives the handler, converter and
            // a sample rate of 1 / SampleInterval from the current settings.
            m_bebop.Setup();
            WcdmaDemodCommon.SetupEqualizer(EqualizerOn, PlatformDatabase, m_IQAcqHandler, _lteFreqChReponseConverter,
                1.0 / SampleInterval, MirrorSpectrumOn);
        }

        /// <summary>
        /// For a more graceful shutdown
        /// </summary>
        protected override void AbortTask()
        {
            // The base abort runs first, then the engine is aborted if it exists, so an abort
            // before Initialize still works.
            base.AbortTask();

            if (m_bebop != null)
            {
                m_bebop.Abort();
            }
        }

        /// <summary>
        /// Finish up by invoking Completed event
        /// </summary>
        protected override void ExecuteTask()
        {
            // Nothing starts after an abort. With Inputs, the acquisition is started and its data
            // arrives later through OnAcqDataReady; otherwise the capture buffer is processed
            // straight away on this call.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask", "MacTdevm");
            if (!m_Aborted)
            {
                if (DataSource == DataSourceType.Inputs)
                {
                    m_IQAcqHandler.Execute();
                }
                else
                {
                    RunBebopEngineForCaptureBuffer();
                }
            }
        }

        /// <summary>
        /// Starts the engine on whatever Data and SamplingFrequency were set just before.
        /// Completion comes back through OnBebopDone.
        /// </summary>
        private void ProcessData()
        {
            if (!m_Aborted)
            {
                m_bebop.Execute();
            }
        }

        /// <summary>
        /// Runs only when not aborted, and is called from ProcessResults and ReprocessResults with
        /// m_Lock held. It picks the slot's user count, runs SubProcCdp and then SubProcCdpSummary
        /// on the engine output, and copies the summary results into Calculated* variables.
        /// </summary>
        private void CalculateCdpResults()
        {
            if (!m_Aborted)
            {
                Int32 selectedTimeSlot = (Int32)m_Variables["TdTimeSlot"].Value;
                Int32 maxNumUser;
                Boolean spreadCodeLenFlag;

                // For example, TdTimeSlot 3 uses TdscdmaMaxUserNum3 with the flag true, while
                // TdTimeSlot 8 falls to the default branch, using TdscdmaMaxUserNum0 with the flag
                // false.
                switch (selectedTimeSlot)
                {
                    case 0:
                        maxNumUser = (Int32)m_Variables["TdscdmaMaxUserNum0"].Value;
                        spreadCodeLenFlag = true;
                        break;
                    case 1:
                        maxNumUser = (Int32)m_Variables["TdscdmaMaxUserNum1"].Value;
                        spreadCodeLenFlag = true;
                        break;
                    case 2:
                        maxNumUser = (Int32)m_Variables["TdscdmaMaxUserNum2"].Value;
                        spreadCodeLenFlag = true;
                        break;
                    case 3:
                        maxNumUser = (Int32)m_Variables["TdscdmaMaxUserNum3"].Value;
                        spreadCodeLenFlag = true;
                        break;
                    case 4:
                        maxNumUser = (Int32)m_Variables["TdscdmaMaxUserNum4"].Value;
                        spreadCodeLenFlag = true;
                        break;
                    case 5:
                        maxNumUser = (Int32)m_Variables["TdscdmaMaxUserNum5"].Value;
                        spreadCodeLenFlag = true;
                        break;
                    case 6:
                        maxNumUser = (Int32)m_Variables["TdscdmaMaxUserNum6"].Value;
                        spreadCodeLenFlag = true;
                        break;
                    default:
                        maxNumUser = (Int32)m_Variables["TdscdmaMaxUserNum0"].Value;
                        spreadCodeLenFlag = false;
                        break;
                } 

                // Results are cleared before the parameters are set, so codes not written by this
                // pass keep their sentinels instead of values from an earlier pass.
                m_subProcCdp.ClearResults();
                m_subProcCdp.SetCalcParam((Boolean)m_Variables["Normalize"].Value, true, (Int32)m_Variables["SpreadCodeLen"].Value);               
                m_subProcCdp.CalcResults(spreadCodeLenFlag, m_bebop.OutputData);

                // The summary sub-processor is cleared on every pass for the same reason.
                this.m_cdpSummarySubProc.ClearResults();

                float[] phaseRotateCodeChannel;
                // The engine's PhaseShiftV is used unless the estimate flag is off and both
                // ActiveIDMode and MidambleShiftPowerMode are 1; only that combination uses the
                // user-entered vector.
                if (this.PhaseRotateEstimateFlag)
                    phaseRotateCodeChannel = (float[])m_Variables["PhaseShiftV"].Value;
                else if (this.ActiveIDMode == 1 && this.MidambleShiftPowerMode == 1)
                    phaseRotateCodeChannel = (float[])m_Variables["PhaseRotateCodeChannelEntryV"].Value;
                else
                    phaseRotateCodeChannel = (float[])m_Variables["PhaseShiftV"].Value;

                // The summary receives the spread code length, code channel, selected slot, the
                // user count chosen above, the analysis subframe and the phase vector.
                this.m_cdpSummarySubProc.SetCalcParam((Int32)m_Variables["SpreadCodeLen"].Value, (Int32)m_Variables["CodeChannel"].Value, selectedTimeSlot, maxNumUser, (Int32)m_Variables["AnalysisSubFrame"].Value, phaseRotateCodeChannel);
                this.m_cdpSummarySubProc.CalcResults(spreadCodeLenFlag, m_bebop.OutputData);

                // Scalars and vectors are copied out after the sub-processor runs. Vector
                // variables are set to the sub-processor's own arrays, so they change if the
                // sub-processor later writes into them.
                m_Variables["CalculatedCdpIndBm"].Value = m_cdpSummarySubProc.SresCdpIndBm;
                m_Variables["CalculatedCdpIndB"].Value = m_cdpSummarySubProc.SresCdpIndB;
                m_Variables["CalculatedCdeIndBm"].Value = m_cdpSummarySubProc.SresCdeIndBm;
                m_Variables["CalculatedCdeIndB"].Value = m_cdpSummarySubProc.SresCdeIndB;
                m_Variables["CalculatedNumOfActiveChannel"].Value = m_cdpSummarySubProc.SresNumOfActiveChannel;
                m_Variables["CalculatedTotalPower"].Value = m_cdpSummarySubProc.SresTotalPower;
                m_Variables["CalculatedValueOfPeakActiveCDE"].Value = m_cdpSummarySubProc.SresValueOfPeakActiveCDE;
                m_Variables["CalculatedLevelOfPeakActiveCDE"].Value = m_cdpSummarySubProc.SresLevelOfPeakActiveCDE;
                m_Variables["CalculatedNoOfPeakActiveCDE"].Value = m_cdpSummarySubProc.SresNoOfPeakActiveCDE;
                m_Variables["CalculatedValueOfPeakCDE"].Value = m_cdpSummarySubProc.SresValueOfPeakCDE;
                m_Variables["CalculatedLevelOfPeakCDE"].Value = m_cdpSummarySubProc.SresLevelOfPeakCDE;
                m_Variables["CalculatedNoOfPeakCDE"].Value = m_cdpSummarySubProc.SresNoOfPeakCDE;
                m_Variables["CalculatedNumUser"].Value = m_cdpSummarySubProc.SresNumUser;
                m_Variables["CalculatedMidambleShift"].Value = m_cdpSummarySubProc.VresMidambleShift;
                m_Variables["CalculatedChannelListCodeLevelV"].Value = m_cdpSummarySubProc.VresCodeLevel;
                m_Variables["CalculatedChannelListCodeIndexV"].Value = m_cdpSummarySubProc.VresCodeIndex;
                m_Variables["CalculatedChannelListCdpInDbmV"].Value = m_cdpSummarySubProc.VresCdpInDbm;
                m_Variables["CalculatedChannelListCdpInDbV"].Value = m_cdpSummarySubProc.VresCdpInDb;
                m_Variables["CalculatedChannelListCdeInDbV"].Value = m_cdpSummarySubProc.VresCdeInDb;
                m_Variables["CalculatedPhaseShiftV"].Value = m_cdpSummarySubProc.VresPhaseShiftForChannel;
            }
        }

        /// <summary>
        /// Resets the slot-level results: the filtered subframe is restored to full length and
        /// filled with negative infinity, per-slot arrays get their sentinels in place, and the
        /// volts and magnitude segments shrink to zero length.
        /// </summary>
        private void ClearSOACalculateResults()
        {
            // The resize is needed because PrepareResources leaves this segment at length 0, and
            // the fill loop below indexes all SUBFRAME_IQ_LENGTH points.
            if (m_calculatedFilteredSubFrameV.Length != SUBFRAME_IQ_LENGTH)
                m_calculatedFilteredSubFrameV.Resize(SUBFRAME_IQ_LENGTH);

            for (int i = 0; i < SUBFRAME_IQ_LENGTH; i++)
            {
                m_calculatedFilteredSubFrameV[i] = Single.NegativeInfinity;
            }

            Double[] dArray = (Double[])m_Variables["CalculatedTotalPwrV"].Value;
            for (int i = 0; i < TIMESLOT_NUMBER; i++)
            {
                dArray[i] = Double.NegativeInfinity;
            }

            dArray = (Double[])m_Variables["CalculatedMidPwrV"].Value;
            for (int i = 0; i < TIMESLOT_NUMBER; i++)
            {
                dArray[i] = Double.NegativeInfinity;
            }

            dArray = (Double[])m_Variables["CalculatedLHDatPwrV"].Value;
            for (int i = 0; i < TIMESLOT_NUMBER; i++)
            {
                dArray[i] = Double.NegativeInfinity;
            }

            dArray = (Double[])m_Variables["CalculatedRHDatPwrV"].Value;
            for (int i = 0; i < TIMESLOT_NUMBER; i++)
            {
                dArray[i] = Double.NegativeInfinity;
            }

            dArray = (Double[])m_Variables["CalculatedTimeOffsetV"].Value;
            for (int i = 0; i < TIMESLOT_NUMBER; i++)
            {
                dArray[i] = Double.NegativeInfinity;
            }

            dArray = (Double[])m_Variables["CalculatedTimeOffsetAbsV"].Value;
            for (int i = 0; i < TIMESLOT_NUMBER; i++)
            {
                dArray[i] = Double.NegativeInfinity;
            }

            Int32[] iArray = (Int32[])m_Variables["CalculatedActiveSlotFlagV"].Value;
            for (int i = 0; i < TIMESLOT_NUMBER; i++)
            {
                iArray[i] = Int32.MinValue;
            }

            m_Variables["CalculatedDwptsActiveFlag"].Value = false;
            m_Variables["CalculatedUpptsActiveFlag"].Value = false;
            m_Variables["CalculatedTimeSlotIndex"].Value = Int32.MinValue;

            // These segments are emptied, not filled, so a cleared measurement shows no IQ trace
            // at all.
            m_iDataVoltsV.Resize(0);
            m_qDataVoltsV.Resize(0);
            m_magSquareV.Resize(0);
            m_magSquareLogV.Resize(0);

            m_Variables["CalculatedMaxCurRfEnvPwr"].Value = Double.NegativeInfinity;
            m_Variables["CalculatedMaxCurIQPwr"].Value = Double.NegativeInfinity;
        }

        /// <summary>
        /// Resets the code-level results: the four trace segments are emptied, scalars return to
        /// their sentinels, the sixteen-element arrays are refilled in place, and the channel-list
        /// vectors are replaced with new empty arrays.
        /// </summary>
        private void ClearCDECalculateResults()
        {
            Int32[] intV = new Int32[0];
            Single[] singleV = new Single[0];
            Double[] doubleV = new Double[0];

            /* fill the default value */
            m_calculatedNormalizedITraceV.Resize(0);
            m_calculatedNormalizedQTraceV.Resize(0);
            m_calculatedUnnormalizedITraceV.Resize(0);
            m_calculatedUnnormalizedQTraceV.Resize(0);

            SubProcPolarTraceArraymanager.CreateTraceAfterError(m_Variables);

            m_Variables["CalculatedGlobalIQOffset"].Value = Double.NegativeInfinity;
            m_Variables["CalculatedGlobalGainImb"].Value = Double.NegativeInfinity;

            m_Variables["CalculatedPeakCdeValue"].Value = Double.NegativeInfinity;
            m_Variables["CalculatedPeakCdeCodeLevel"].Value = Int32.MinValue;
            m_Variables["CalculatedPeakCdeCodeIndex"].Value = Int32.MinValue;
            m_Variables["CalculatedPeakActiveCdeValue"].Value = Double.NegativeInfinity;
            m_Variables["CalculatedPeakActiveCdeCodeLevel"].Value = Int32.MinValue;
            m_Variables["CalculatedPeakActiveCdeCodeIndex"].Value = Int32.MinValue;

            m_Variables["CalculatedSlotTimeOffset"].Value = Double.NegativeInfinity;

            // Refilled element by element, not replaced, because SubProcCdp holds these same array
            // references from Initialize.
            Double[] dArray = (Double[])m_Variables["CalculatedNormalizeCDP"].Value;
            for (int i = 0; i < 16; i++)
            {
                dArray[i] = Double.NegativeInfinity;
            }

            dArray = (Double[])m_Variables["CalculatedUnnormalizeCDP"].Value;
            for (int i = 0; i < 16; i++)
            {
                dArray[i] = Double.NegativeInfinity;
            }

            dArray = (Double[])m_Variables["CalculatedNormalizeCDE"].Value;
            for (int i = 0; i < 16; i++)
            {
                dArray[i] = Double.NegativeInfinity;
            }

            dArray = (Double[])m_Variables["CalculatedUnnormalizeCDE"].Value;
            for (int i = 0; i < 16; i++)
            {
                dArray[i] = Double.NegativeInfinity;
            }

            Boolean[] bArray = (Boolean[])m_Variables["CalculatedActiveCdFlag"].Value;
            for (int i = 0; i < 16; i++)
            {
                bArray[i] = false;
            }

            Int32[] iArray = (Int32[])m_Variables["CalculatedCodeLength"].Value;
            for (int i = 0; i < 16; i++)
            {
                iArray[i] = Int32.MinValue;
            }

            dArray = (Double[])m_Variables["CalculatedDispCDP"].Value;
            for (int i = 0; i < 16; i++)
            {
                dArray[i] = Double.NegativeInfinity;
            }

            dArray = (Double[])m_Variables["CalculatedDispCDE"].Value;
            for (int i = 0; i < 16; i++)
            {
                dArray[i] = Double.NegativeInfinity;
            }

            bArray = (Boolean[])m_Variables["CalculatedDispActFlag"].Value;
            for (int i = 0; i < 16; i++)
            {
                bArray[i] = false;
            }

            iArray = (Int32[])m_Variables["CalculatedCodeColor"].Value;
            for (int i = 0; i < 16; i++)
            {
                iArray[i] = 7;
            }

            iArray = (Int32[])m_Variables["CalculatedCodeBarWidth"].Value;
            for (int i = 0; i < 16; i++)
            {
                iArray[i] = 1;
            }

            m_Variables["CalculatedCdpIndBm"].Value = Double.NegativeInfinity;
            m_Variables["CalculatedCdpIndB"].Value = Double.NegativeInfinity;
            m_Variables["CalculatedCdeIndBm"].Value = Double.NegativeInfinity;
            m_Variables["CalculatedCdeIndB"].Value = Double.NegativeInfinity;
            m_Variables["CalculatedNumOfActiveChannel"].Value = Int32.MinValue;
            m_Variables["CalculatedTotalPower"].Value = Double.NegativeInfinity;
            m_Variables["CalculatedValueOfPeakActiveCDE"].Value = Double.NegativeInfinity;
            m_Variables["CalculatedLevelOfPeakActiveCDE"].Value = Int32.MinValue;
            m_Variables["CalculatedNoOfPeakActiveCDE"].Value = Int32.MinValue;
            m_Variables["CalculatedValueOfPeakCDE"].Value = Double.NegativeInfinity;
            m_Variables["CalculatedLevelOfPeakCDE"].Value = Int32.MinValue;
            m_Variables["CalculatedNoOfPeakCDE"].Value = Int32.MinValue;
            m_Variables["CalculatedNumUser"].Value = Int32.MinValue;
            // Unlike the sixteen-element arrays, the channel-list vectors come from the summary
            // sub-processor each pass, so replacing them with empty arrays is enough.
            m_Variables["CalculatedMidambleShift"].Value = doubleV;
            m_Variables["CalculatedChannelListCodeLevelV"].Value = intV;
            m_Variables["CalculatedChannelListCodeIndexV"].Value = intV;
            m_Variables["CalculatedChannelListCdpInDbmV"].Value = doubleV;
            m_Variables["CalculatedChannelListCdpInDbV"].Value = doubleV;
            m_Variables["CalculatedChannelListCdeInDbV"].Value = doubleV;
            m_Variables["CalculatedPhaseShiftV"].Value = singleV;
        }

        /// <summary>
        /// Clears both result groups and sets CalculatedError to 0, so OnBebopDone sees no error
        /// after a clear.
        /// </summary>
        private void ClearAllCalculateResults()
        {
            ClearSOACalculateResults();
            ClearCDECalculateResults();

            m_Variables["CalculatedError"].Value = 0;
        }

        /// <summary>
        /// Triggered by signal from m_IQAcqHandler, which is started when this MAC starts.
        /// When received Execute bebop engine
        /// </summary>
        /// <param name="source"></param>
        /// <param name="args"></param>
        protected override void OnAcqDataReady(object source, EventArgs args)
        {
            // Called when the acquisition handler has data. Nothing happens after an abort. Any
            // errors are reported, and the raw data and timing are copied so they can still be
            // inspected; results are then cleared and Completed is raised without running the
            // engine. Without errors it only signals AcqDone.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnAcqDataReady", "MacTdevm");

            // Do nothing if abort called, since we won't guarantee data
            if (!m_Aborted)
            {
                ReportIQExeErrors(m_IQAcqHandler.ErrorsAndWarnings);

                if (m_IQAcqHandler.ErrorsAndWarnings.Count != 0)
                {
                    // Two floats are copied per acquired point, capped at the raw segment's
                    // capacity. For 3,500,000 points that gives 7,000,000, which is cut to the
                    // 6,000,000 reserved.
                    int copyLength = m_IQAcqHandler.ActualAcquisitionPoints * 2;
                    if (copyLength > m_iqRawDataArray.MaxLength)
                        copyLength = m_iqRawDataArray.MaxLength;

                    if (m_IQAcqHandler == null || m_IQAcqHandler.DataFloat == null)
                    {
                        m_iqRawDataArray.Resize(0);
                        m_bebop.ClearAllResults();
                        this.ClearAllCalculateResults();
                        this.SafeInvokeCompletedEvent(this, EventArgs.Empty);

                        return;
                    }


                    // The segment is resized to the copy length before copying, so Length always
                    // matches the number of floats copied.
                    m_iqRawDataArray.Resize(copyLength);
                    m_iqRawDataArray.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, copyLength, true);

                    double sampleRate = 1.0 / m_IQAcqHandler.SampleInterval;
                    m_Variables["SampleRate"].Value = sampleRate;
                    m_Variables["ActualAcquisitionPoints"].Value = m_IQAcqHandler.ActualAcquisitionPoints;
                    m_Variables["SampleInterval"].Value = m_IQAcqHandler.SampleInterval;
                    m_Variables["ActualAcqTime"].Value = m_IQAcqHandler.ActualAcqTime;
                    m_Variables["ActualIFBW"].Value = m_IQAcqHandler.ActualIFBw;
                    m_Variables["TriggerInterpolatorTimeSr"].Value = m_IQAcqHandler.TriggerInterpolatorTime;

                    // The status table is cleared and refilled from the handler, so it reflects
                    // only the latest acquisition.
                    Hashtable statusBits = (Hashtable)m_Variables["StatusBits"].Value;
                    statusBits.Clear();
                    TdMacUitilities.CopyStatusTable(m_IQAcqHandler.StatusBits, statusBits);

                    // Both engine and calculated results are cleared, so values from an earlier
                    // good run do not appear next to an acquisition that reported errors.
                    m_bebop.ClearAllResults();
                    this.ClearAllCalculateResults();

                    this.SafeInvokeCompletedEvent(this, EventArgs.Empty);
                }
                else
                {
                    // The clean path does no copying here; it only signals AcqDone on m_Thread.
                    m_Thread.SignalEvent("AcqDone");
                }
            }
        }

        protected override void ExecutePostAcqProcess()
        {
            // Copies the acquisition into the raw segment, publishes the acquisition timing and
            // status, then starts the engine, all under m_Lock so no result pass or parameter
            // change runs at the same time.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecutePostAcqProcess", "TdEvm");

            // After an abort this returns without raising Completed or touching results.
            if (m_Aborted)
            {
                return;
            }

            lock (m_Lock)
            {
                // Same two-floats-per-point length and capacity cap as OnAcqDataReady.
                int copyLength = m_IQAcqHandler.ActualAcquisitionPoints * 2;
                if (copyLength > m_iqRawDataArray.MaxLength)
                    copyLength = m_iqRawDataArray.MaxLength;

                // Check for null iq data
                if (m_IQAcqHandler == null || m_IQAcqHandler.DataFloat == null)
                {
                    // With no data, everything is cleared and Completed is raised, so a waiting
                    // caller is not left without a completion.
                    m_iqRawDataArray.Resize(0);
                    m_bebop.ClearAllResults();
                    this.ClearAllCalculateResults();
                    this.SafeInvokeCompletedEvent(this, EventArgs.Empty);

                    return;
                }


                // Copy acquired iq data
                m_iqRawDataArray.Resize(copyLength);
                m_iqRawDataArray.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, copyLength, true);

                double sampleRate = 1.0 / m_IQAcqHandler.SampleInterval;
                m_Variables["SampleRate"].Value = sampleRate;
                m_Variables["ActualAcquisitionPoints"].Value = m_IQAcqHandler.ActualAcquisitionPoints;
                m_Variables["SampleInterval"].Value = m_IQAcqHandler.SampleInterval;
                m_Variables["ActualAcqTime"].Value = m_IQAcqHandler.ActualAcqTime;
                m_Variables["ActualIFBW"].Value = m_IQAcqHandler.ActualIFBw;
                m_Variables["TriggerInterpolatorTimeSr"].Value = m_IQAcqHandler.TriggerInterpolatorTime;

                Hashtable statusBits = (Hashtable)m_Variables["StatusBits"].Value;
                statusBits.Clear();
                TdMacUitilities.CopyStatusTable(m_IQAcqHandler.StatusBits, statusBits);

                // The engine receives the segment instance itself as Data, and the measured sample
                // rate overrides the SamplingFrequency setting for this run.
                m_bebop.Variables["Data"].Value = m_iqRawDataArray;
                m_bebop.Variables["SamplingFrequency"].Value = (float)sampleRate;

                // Abort is checked again just before starting the engine, since it may have been
                // called while the data was being copied.
                if (!m_Aborted)
                {
                    this.ProcessData();
                }
            }
        }

        /// <summary>
        /// Processes CaptureBuffer instead of a fresh acquisition. Samples are copied one by one
        /// with a cast to float, up to the raw segment's capacity. The sample rate comes from the
        /// SampleInterval variable already set, for example through SaveCaptureResults.
        /// </summary>
        private void RunBebopEngineForCaptureBuffer()
        {
            // A null or empty buffer clears all results and raises Completed at once, without
            // starting the engine.
            if (this.CaptureBuffer == null || CaptureBuffer.Length == 0)
            {
                m_bebop.ClearAllResults();
                this.ClearAllCalculateResults();
                this.SafeInvokeCompletedEvent(this, EventArgs.Empty);

                return;
            }

            // The length is taken as a count of floats, not doubled as on the acquisition path. A
            // buffer of 8,000,000 values is cut to the 6,000,000 floats reserved.
            int copyLength = CaptureBuffer.Length;
            if (copyLength > m_iqRawDataArray.MaxLength)
                copyLength = m_iqRawDataArray.MaxLength;

            m_iqRawDataArray.Resize(copyLength);

            for (int i = 0; i < copyLength; i++)
            {
                m_iqRawDataArray[i] = (float)CaptureBuffer[i];
            }

            // With a SampleInterval of 0.0 the division gives positive infinity, which is then
            // written to SampleRate and to the engine.
            double sampleRate = 1.0 / (double)m_Variables["SampleInterval"].Value;
            m_Variables["SampleRate"].Value = sampleRate;

            // Status bits are cleared but not refilled here, since there is no acquisition handler
            // status to copy.
            Hashtable statusBits = (Hashtable)m_Variables["StatusBits"].Value;
            statusBits.Clear();

            m_bebop.Variables["Data"].Value = m_iqRawDataArray;
            m_bebop.Variables["SamplingFrequency"].Value = (float)sampleRate;

            if (!m_Aborted)
            {
                this.ProcessData();
            }
        }

        /// <summary>
        /// Runs when the engine completes. It processes results, reports errors, and raises
        /// Completed on every path, so callers always get exactly one completion per engine run.
        /// </summary>
        private void OnBebopDone(object source, EventArgs args)
        {
            int bebopError = (int)m_Variables["Bebop Error ID"].Value;

            // process results and calculate EVM. The reason that we need ProcessResults is because different UI may require different format
            if (!this.ProcessResults())
            {
                // A false result means either an abort or a positive engine error id; in the error
                // case ProcessResults has already reported and cleared.
                this.SafeInvokeCompletedEvent(this, EventArgs.Empty);
                return;
            }

            bool evmOk = true;

            // CalculatedError is a separate error source from the engine id: it is 0 after a
            // clear, so only the post-processing can make it positive here.
            bebopError = (int)m_Variables["CalculatedError"].Value;

            if (bebopError > 0)
            {
                evmOk = false;
                // A StatusId from the error table becomes a status bit, and the id, text and level
                // are sent through BebopReport.
                TdMacErrorInfo info = m_macErrorTable.GetErrorInfo(bebopError);

                if (info.StatusId != null)
                {
                    Hashtable statusBits = (Hashtable)m_Variables["StatusBits"].Value;
                    statusBits.Add(info.StatusId, info.Error);
                }

                TdMacErrorEventArgs tdArgs = new TdMacErrorEventArgs(bebopError, info.Error, info.Level);
                EventHelper.SafeInvokeEvent(BebopReport, this, tdArgs);
                m_BebopExeErrorFlag = true;
            }

            // A clean pass after an earlier error sends one null-argument BebopReport and resets
            // the flag, so later clean passes send nothing.
            if (evmOk && (m_BebopExeErrorFlag == true))
            {
                EventHelper.SafeInvokeEvent(BebopReport, this, null);
                m_BebopExeErrorFlag = false;
            }

            // Completed is raised whether or not a calculated error was found.
            this.SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns false after an abort or an engine error, and true once the calculations have
        /// run. The lock keeps parameter setters and ReprocessResults from running during the pass.
        /// </summary>
        private bool ProcessResults()
        {
            lock (m_Lock)
            {
                // Has Abort been called?
                if (!m_Aborted)
                {
                    // Any positive engine error id stops the pass: it is reported, both result
                    // sets are cleared, and the error flag is set.
                    int bebopError = (int)m_Variables["Bebop Error ID"].Value;

                    if (bebopError > 0)
                    {
                        TdMacErrorInfo info = m_macErrorTable.GetErrorInfo(bebopError);

                        if (info.StatusId != null)
                        {
                            Hashtable statusBits = (Hashtable)m_Variables["StatusBits"].Value;
                            statusBits.Add(info.StatusId, info.Error);
                        }

                        TdMacErrorEventArgs args = new TdMacErrorEventArgs(bebopError, info.Error, info.Level);
                        EventHelper.SafeInvokeEvent(BebopReport, this, args);
                        m_BebopExeErrorFlag = true;

                        // Clearing the engine's results as well as the calculated ones leaves no
                        // value from this failed run.
                        m_bebop.ClearAllResults();
                        this.ClearAllCalculateResults();

                        return false;
                    }

                    /* Process results from bebop */
                    m_tdEvmCalResult.CalcResults(m_Variables);

                    // The four trace variables are re-assigned to this class's segments after
                    // CalcResults, so each always holds the field instance afterwards.
                    m_Variables["CalculatedITrace"].Value = m_iCalculatedTraceV;
                    m_Variables["CalculatedQTrace"].Value = m_qCalculatedTraceV;
                    m_Variables["CalculatedIFullTrace"].Value = m_iCalculatedFullTraceV;
                    m_Variables["CalculatedQFullTrace"].Value = m_qCalculatedFullTraceV;

                    // The CDP results are calculated last, once CalcResults has finished.
                    this.CalculateCdpResults();

                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Re-runs CalcResults and the CDP calculation on the engine's last output, for example
        /// after TdTimeSlot or SpreadCodeLen has changed. It takes m_Lock and raises no event.
        /// </summary>
        public void ReprocessResults()
        {
            lock (m_Lock)
            {
                // Has Abort been called?
                if (!m_Aborted)
                {
                    int bebopError = (int)m_Variables["Bebop Error ID"].Value;

                    // With a positive engine error id it returns silently, without clearing
                    // results or reporting again.
                    if (bebopError > 0)
                    {
                        return;
                    }

                    /* Process results from bebop */
                    m_tdEvmCalResult.CalcResults(m_Variables);

                    this.CalculateCdpResults();
                }
            }
        }

        #region Save Capture
        /// <summary>
        /// Copies four acquisition values from the table into variables. Each value is unboxed with
        /// an exact type: a missing key throws NullReferenceException, and a value of another type
        /// throws InvalidCastException.
        /// </summary>
        public void SaveCaptureResults(Hashtable iqDataTable)
        {
            m_Variables["ActualAcquisitionPoints"].Value = (Int32)iqDataTable["ActualAcquisitionPoints"];
            m_Variables["SampleInterval"].Value = (Double)iqDataTable["SampleInterval"];
            m_Variables["ActualAcqTime"].Value = (Double)iqDataTable["ActualAcqTime"];
            m_Variables["ActualIFBW"].Value = (Double)iqDataTable["ActualIFBW"];
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// With errors, raises IQErrorReport once per entry at ERROR level and sets the setup-error
        /// flag. Without errors, sends a single null-argument update only if the previous setup had
        /// errors.
        /// </summary>
        private void ReportIQSetErrors(Hashtable iqErrors)
        {
            if (iqErrors.Count > 0)
            {
                ICollection keys = iqErrors.Keys;

                // The foreach casts each key to int and each value to string, so a table with
                // other key or value types throws InvalidCastException.
                foreach (int key in keys)
                {
                    TdMacErrorEventArgs eventArgs = new TdMacErrorEventArgs(key, (string)iqErrors[key], TdErrorLevel.ERROR);
                    EventHelper.SafeInvokeEvent(IQErrorReport, this, eventArgs);
                }

                m_AcqSetErrorFlag = true;
            }
            else
            {
                // send a null EventArg to cause a "update"
                if (m_AcqSetErrorFlag)
                {
                    // The flag is reset after the update, so a second clean setup in a row sends
                    // nothing.
                    EventHelper.SafeInvokeEvent(IQErrorReport, this, null);
                    m_AcqSetErrorFlag = false;
                }
            }
        }

        /// <summary>
        /// Same reporting as ReportIQSetErrors but for acquisition-time errors. A clean acquisition
        /// also sends the update when only the setup flag was set.
        /// </summary>
        private void ReportIQExeErrors(Hashtable iqErrors)
        {
            if (iqErrors.Count > 0)
            {
                ICollection keys = iqErrors.Keys;

                foreach (int key in keys)
                {
                    TdMacErrorEventArgs eventArgs = new TdMacErrorEventArgs(key, (string)iqErrors[key], TdErrorLevel.ERROR);
                    EventHelper.SafeInvokeEvent(IQErrorReport, this, eventArgs);
                }

                m_AcqExeErrorFlag = true;
            }
            else
            {
                // send a null EventArg to cause a "update"
                if ((m_AcqExeErrorFlag == true) || (m_AcqSetErrorFlag == true))
                {
                    // Both flags are reset together, since one null-argument update covers both
                    // setup and execution errors.
                    EventHelper.SafeInvokeEvent(IQErrorReport, this, null);
                    m_AcqExeErrorFlag = false;
                    m_AcqSetErrorFlag = false;
                }
            }
        }

        #endregion
        #endregion
    }
}
