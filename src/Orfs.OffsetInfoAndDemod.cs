/*
 * Pushes this measurement's swept settings into the swept acquisition handler, and finds the
 * GSM/EDGE frame start time (T0) when the trigger is a free-running periodic timer. Demod runs in
 * this order: ExecuteDemod decides whether demod is needed and signals m_Thread.
 * SetupFftAndFireAcquisition starts the IQ acquisition. ProcessResultsWithBebop feeds
 * m_iqDataForBebop to the Bebop handler. OnBebopHandlerCompleted picks a slot, computes
 * m_t0SecFrame and raises DemodCompleted. These steps share m_demodRequired, m_syncFailed,
 * m_t0SecFrame and m_Aborted. The file also holds the per-offset settings/results struct, a band
 * record, and forwarding of input/output settings and copy-from-system behaviour.
 */
using System;
using System.Diagnostics;
using Agilent.SA.BackusDsp;
using Agilent.SA.GpsaTypes;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.Instrument.Shared.Databus;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.PlatformDatabase;
using Agilent.SA.Types;
using Agilent.SAPhysics.Interfaces1;
using Agilent.SAPhysics.Interfaces11;
using Agilent.SAPhysics.Interfaces20;
using Agilent.SA.Dsp;
using Agilent.SAPhysics.Interfaces12;
using Agilent.SAPhysics.Interfaces3;
using Agilent.SAPhysics.Interfaces9;
using Agilent.TMFrameworkInternal;
using Agilent.Physics;
using Agilent.SA.RathMath;
using Agilent.SAPhysics.Interfaces13;
using Agilent.SAPhysics.Interfaces18;
using Agilent.SAPhysics.Interfaces30;
using Agilent.SAPhysics.Interfaces5;
using Keysight.SA.InstConfInterfaces;
using Keysight.SA.Data;
using ArrayInterfaceDouble = Keysight.NativeMemory.Arrays.ArrayInterfaceDouble;
using Math = System.Math;
using System.Drawing.Design;
using Agilent.SAPhysics.Interfaces17;
using Agilent.SAPhysics.Interfaces10;
using MetricLogging = Agilent.SA.GpsaTypes.Logging.Metric;
using Microsoft.Win32;
using System.Linq;
using Agilent.SAPhysics;
using Agilent.SA.InstInterfaces;
using TriggerSource = Agilent.SA.MAC.PhysicsEnums.TriggerSource;
using PluginTriggerSource = Agilent.SA.Types.TriggerSource;

namespace Agilent.SA.MAC
{
    public partial class Orfs : MacMeasBase, ISAInputOutput
    {
        #region SweptParameters To SweepAcqHandler
        /// <summary>
        /// Copies the current measurement settings into m_sweepAcqHandler's named variables, one
        /// key at a time, so the handler sweeps with them. Keys are plain strings and must match
        /// the handler's variable names exactly, including the space in "Noise Corrections".
        /// Nothing is computed here except the LO mode, the trigger source mapping and the holdoff
        /// value.
        /// </summary>
        private void HandleSweptParametersToSweepAcqHandler()
        {
            m_sweepAcqHandler.Variables["DataSourceLocation"].Value = DataSourceLocation;
            m_sweepAcqHandler.Variables["DataSourceLocationType"].Value = DataSourceLocationType;
            m_sweepAcqHandler.Variables["DataSourceSimulationType"].Value = DataSourceSimulationType;
            m_sweepAcqHandler.Variables["TrigGlitchMaskToFrameTrigSyncGlitchMask"].Value = true;

            // Center frequency, span, RBW, VBW, sweep time, detector and VBW averaging type come
            // from the m_internal fields rather than from the public properties. Changing only the
            // matching property therefore does not reach the handler.
            m_sweepAcqHandler.Variables["CenterFrequency"].Value = m_internalSweptCenterFrequency;
            m_sweepAcqHandler.Variables["DataAmount"].Value = DataAmount;
            m_sweepAcqHandler.Variables["ResolutionBW"].Value = m_internalResolutionBw;
            m_sweepAcqHandler.Variables["ResolutionBWType"].Value = ResolutionBWType;
            m_sweepAcqHandler.Variables["VideoBW"].Value = m_internalVideoBw;
            // For AVG detector mode, VbwAvgTypeAuto should always be false. It is not an actual zero span trace type in CalcGappedSegment code.
            m_sweepAcqHandler.Variables["VbwAvgTypeAuto"].Value = false;
            m_sweepAcqHandler.Variables["VbwAvgType"].Value = m_internalVbwAvgType;
            m_sweepAcqHandler.Variables["DetectorMode"].Value = m_internalDetectorMode;

            m_sweepAcqHandler.Variables["IFMixACPFilter"].Value = IFMixACPFilter;
            m_sweepAcqHandler.Variables["PreSelectorOffset"].Value = PreSelectorOffset;
            m_sweepAcqHandler.Variables["UsePreSelector"].Value = UsePreSelector;
            m_sweepAcqHandler.Variables["LowBandSwitchBypass"].Value = LowBandSwitchBypass;

            m_sweepAcqHandler.Variables["Span"].Value = m_internalSweptSpan;
            m_sweepAcqHandler.Variables["SweepModeAuto"].Value = SweepModeAuto;
            m_sweepAcqHandler.Variables["SweepModeAutoRule"].Value = SweepModeAutoRule;
            m_sweepAcqHandler.Variables["SweepTime"].Value = m_internalSweepTime;
            m_sweepAcqHandler.Variables["SweepTimeAutoRule"].Value = SweepTimeAutoRule;
            m_sweepAcqHandler.Variables["UpdateInterval"].Value = UpdateInterval;
            // The FFT overlap ratio is fixed at 0.75 here instead of being taken from a
            // measurement property.
            m_sweepAcqHandler.Variables["FftOverlapRatio"].Value = 0.75;
            m_sweepAcqHandler.Variables["PhaseNoiseOpt"].Value = PhaseNoiseOpt;

            m_sweepAcqHandler.Variables["AutoTrigger"].Value = AutoTriggerState;
            m_sweepAcqHandler.Variables["AutoTriggerTime"].Value = AutoTriggerTime;
            m_sweepAcqHandler.Variables["ElecAttBypass"].Value = BypassElecAttenuation;
            m_sweepAcqHandler.Variables["ElecAttenuation"].Value = m_internalElecAttenuation;
            m_sweepAcqHandler.Variables["IfHighGain"].Value = IfHighGain;

            // The LO mode is not a user setting here: Auto is always requested, and
            // Utilities.GetLoMode resolves it from the phase noise option, the internal swept
            // span, the swept acquisition technique and the platform database.
            m_sweepAcqHandler.Variables["LOMode"].Value = Utilities.GetLoMode(PhysicsEnums.LOMode.Auto, PhaseNoiseOpt, m_internalSweptSpan, AcquisitionTech.Swept, PlatformDatabase);
            m_sweepAcqHandler.Variables["MechAttenuation"].Value = MechAttenuation;
            // UseArraySegmentEx is always turned on for this handler, whatever the other settings
            // are.
            m_sweepAcqHandler.Variables["UseArraySegmentEx"].Value = true;
            m_sweepAcqHandler.Variables["ResourceLock"].Value = ResourceLock;

            m_sweepAcqHandler.Variables["Noise Corrections"].Value = NoiseCorrections;
            m_sweepAcqHandler.Variables["ReferenceLevel"].Value = ReferenceLevel;
            m_sweepAcqHandler.Variables["ScalePerDiv"].Value = ScalePerDiv;
            m_sweepAcqHandler.Variables["FrontEndGain"].Value = FeGain;
            m_sweepAcqHandler.Variables["FrontEndGainMode"].Value = FeGainMode;
            m_sweepAcqHandler.Variables["RFInputPowerRange"].Value = RFInputPowerRange;

            // The measurement's own trigger enum is translated into the plugin trigger enum,
            // because the handler's TriggerSource variable takes the plugin type.
            PluginTriggerSource pluginTriggerSource;

            // Several sources collapse onto one plugin value: Period and Frame both become
            // FrameTrigger, and all eight Pxi members become PxiBackplane. Any source not listed,
            // including future enum members, falls to Immediate.
            switch (m_internalTriggerSource)
            {
                case TriggerSource.RFBurst:
                    pluginTriggerSource = PluginTriggerSource.RfBurstIf;
                    break;
                case TriggerSource.ExtRear:
                    pluginTriggerSource = PluginTriggerSource.ExternalRear;
                    break;
                case TriggerSource.ExtFront:
                    pluginTriggerSource = PluginTriggerSource.ExternalFront;
                    break;
                case TriggerSource.Period:
                case TriggerSource.Frame:
                    pluginTriggerSource = PluginTriggerSource.FrameTrigger;
                    break;
                case TriggerSource.ProtocolFrameDataAligned:
                    pluginTriggerSource = PluginTriggerSource.ProtocolFrameOrDataAligned;
                    break;
                case TriggerSource.Pxi0:
                case TriggerSource.Pxi1:
                case TriggerSource.Pxi2:
                case TriggerSource.Pxi3:
                case TriggerSource.Pxi4:
                case TriggerSource.Pxi5:
                case TriggerSource.Pxi6:
                case TriggerSource.Pxi7:
                    pluginTriggerSource = PluginTriggerSource.PxiBackplane;
                    // The backplane line is the enum's integer value minus 52, so this relies on
                    // the underlying numbers of the Pxi members. PxiBackplaneTriggerLine is
                    // written only in these cases, so for any other source the handler keeps the
                    // line it had before.
                    m_sweepAcqHandler.PxiBackplaneTriggerLine = (int)m_internalTriggerSource - 52;
                    break;
                case TriggerSource.Internal:
                    pluginTriggerSource = PluginTriggerSource.Internal;
                    break;
                default:
                    pluginTriggerSource = PluginTriggerSource.Immediate;
                    break;
            }
            m_sweepAcqHandler.Variables["TriggerSource"].Value = pluginTriggerSource;
            m_sweepAcqHandler.Variables["TriggerLevel"].Value = TriggerLevel;
            m_sweepAcqHandler.Variables["TriggerDelay"].Value = m_internalTriggerDelay;
            m_sweepAcqHandler.Variables["TriggerDelayState"].Value = m_internalTriggerDelayState;
            m_sweepAcqHandler.Variables["TriggerSlope"].Value = TriggerSlope;

            m_sweepAcqHandler.Variables["FrameTriggerPeriod"].Value = FrameTriggerPeriod;
            // The frame trigger offset and sync source are taken from internal fields, while the
            // period comes straight from FrameTriggerPeriod.
            m_sweepAcqHandler.Variables["FrameTrigOffsetOnce"].Value = m_internalFrameTrigOffset;
            m_sweepAcqHandler.Variables["FrameTriggerSync"].Value = m_internalPeriodicTrigSyncSource;

            // When holdoff mode is off the handler gets a holdoff of 0, not the stored
            // TriggerHoldoff. A user value such as 10 ms is kept on the measurement but has no
            // effect until the mode is on.
            m_sweepAcqHandler.Variables["TriggerHoldoff"].Value = TriggerHoldoffMode ? TriggerHoldoff : 0;
            m_sweepAcqHandler.Variables["TriggerHoldoffMode"].Value = TriggerHoldoffMode;
            m_sweepAcqHandler.Variables["TriggerHoldoffType"].Value = TriggerHoldoffType;

            m_sweepAcqHandler.Variables["AutoTriggerTime"].Value = AutoTriggerTime;
            m_sweepAcqHandler.Variables["AutoTrigger"].Value = AutoTriggerState;

            m_sweepAcqHandler.Variables["RfBurstTriggerBandwidth"].Value = RfBurstTriggerBandwidth;
            m_sweepAcqHandler.Variables["RfBurstTriggerLevelType"].Value = RfBurstTriggerLevelType;
            m_sweepAcqHandler.Variables["PreAmpMode"].Value = PreAmpMode;

            // Gate state, delay, holdoff and holdoff-auto come from internal fields. Method,
            // source, control, polarity, duration and level are the public properties.
            m_sweepAcqHandler.Variables["GateState"].Value = m_internalGateState;
            m_sweepAcqHandler.Variables["GateMethod"].Value = GateMethod;
            m_sweepAcqHandler.Variables["GateSource"].Value = GateSource;
            m_sweepAcqHandler.Variables["GateControl"].Value = GateControl;
            m_sweepAcqHandler.Variables["GatePolarity"].Value = GatePolarity;
            m_sweepAcqHandler.Variables["GateDelay"].Value = m_internalGateDelay;
            m_sweepAcqHandler.Variables["GateDuration"].Value = GateDuration;
            m_sweepAcqHandler.Variables["GateLevel"].Value = GateLevel;
            m_sweepAcqHandler.Variables["GateHoldoff"].Value = m_internalGateHoldoff;
            m_sweepAcqHandler.Variables["GateHoldoffAuto"].Value = m_internalGateHoldoffAuto;

            // m_sweptData is handed over as the handler's Data variable together with
            // ActualSweepTime and NumValidBuckets, so the handler and the measurement both
            // reference the same object.
            m_sweepAcqHandler.Variables["ActualSweepTime"].Value = ActualSweepTime;
            m_sweepAcqHandler.Variables["Data"].Value = m_sweptData;
            m_sweepAcqHandler.Variables["NumValidBuckets"].Value = NumValidBuckets;

            m_sweepAcqHandler.Variables["SelectedAutorangeMode"].Value = SelectedAutorangeMode;
            m_sweepAcqHandler.Variables["AmplitudeAdjustment"].Value = AmplitudeAdjustment;
        }
        /// <summary>
        /// Per-offset record that pairs the modulation and transient measurement settings (offset,
        /// RBW, VBW, selection flags) with their results (dBc and dBm arrays, traces, failure
        /// flags). Because it is a struct, assignment copies it: a setter called on a copy, such as
        /// a value read from a list indexer, changes only that copy. The array fields, however,
        /// still point to the same arrays.
        /// </summary>
        public struct OffsetInformationType
        {
            /// <summary>
            /// Fills every setting field from the arguments and sets all result arrays and traces
            /// to null. The results stay null until a caller assigns them, so readers must check
            /// for null before a measurement has produced data. Note that modCarrRbw is stored as
            /// ModRefPwrRbw and modUpperCarrRbw as ModUpperRefPwrRbw.
            /// </summary>
            public OffsetInformationType(double modOffset, double transOffset, double modRbw, double modVbw, double modCarrRbw, double modUpperCarrRbw, bool isCarrRbwDifferent, double transRbw, double transVbw, bool modFailure, bool transFailure, bool modSel, bool transSel, bool fftSel, bool isModException)
            {
                m_modOffset = modOffset;
                m_transOffset = transOffset;
                m_modRbw = modRbw;
                m_modVbw = modVbw;
                m_modRefPwrRbw = modCarrRbw;
                m_modUpperRefPwrRbw = modUpperCarrRbw;
                m_isCarrRbwDifferent = isCarrRbwDifferent;
                m_transRbw = transRbw;
                m_transVbw = transVbw;
                m_modFailure = modFailure;
                m_transFailure = transFailure;
                // The result arrays start as null rather than empty, so an offset that was never
                // measured can be told apart from one with zero results.
                m_modDBc = null;
                m_modDBm = null;
                m_transDBc = null;
                m_transDBm = null;
                m_modAverageTrace = null;
                m_transPeakHoldTrace = null;
                m_modSel = modSel;
                m_transSel = transSel;
                m_fftSel = fftSel;
                m_isModException = isModException;
            }

            #region Members
            private double m_modOffset;
            private double m_transOffset;
            private double m_modRbw;
            private double m_modVbw;
            /// <summary>
            /// These two hold the RBW used for the reference power on the modulation side, lower
            /// and upper. IsCarrRbwDifferent is stored as given, and nothing in this struct checks
            /// it against these values.
            /// </summary>
            private double m_modRefPwrRbw;
            private double m_modUpperRefPwrRbw;
            private bool m_isCarrRbwDifferent;
            private double m_transRbw;
            private double m_transVbw;
            private bool m_modFailure;
            private bool m_transFailure;
            /// <summary>
            /// Reference-type results: copies of the struct share these arrays, and the getters
            /// hand out the array itself, so element edits through any copy are seen by all.
            /// </summary>
            private double[] m_modDBc;
            private double[] m_modDBm;
            private double[] m_transDBc;
            private double[] m_transDBm;
            /// <summary>
            /// Two-dimensional float traces, kept separately from the per-point dBc/dBm arrays.
            /// </summary>
            private float[,] m_modAverageTrace;
            private float[,] m_transPeakHoldTrace;
            /// <summary>
            /// Selection flags for modulation, transient and FFT, set only through the constructor
            /// or the setters below.
            /// </summary>
            private bool m_modSel;
            private bool m_transSel;
            private bool m_fftSel;
            private bool m_isModException;

            /// <summary>
            /// All properties are plain get/set pairs with no range check, so negative offsets,
            /// zero bandwidths or NaN are stored as given.
            /// </summary>
            public double ModOffset
            {
                get { return m_modOffset; }
                set { m_modOffset = value; }
            }

            public double TransOffset
            {
                get { return m_transOffset; }
                set { m_transOffset = value; }
            }

            public double ModRbw
            {
                get { return m_modRbw; }
                set { m_modRbw = value; }
            }

            public double ModVbw
            {
                get { return m_modVbw; }
                set { m_modVbw = value; }
            }

            public double ModRefPwrRbw
            {
                get { return m_modRefPwrRbw; }
                set { m_modRefPwrRbw = value; }
            }

            public double ModUpperRefPwrRbw
            {
                get { return m_modUpperRefPwrRbw; }
                set { m_modUpperRefPwrRbw = value; }
            }

            public bool IsCarrRbwDifferent
            {
                get { return m_isCarrRbwDifferent; }
                set { m_isCarrRbwDifferent = value; }
            }

            public double TransRbw
            {
                get { return m_transRbw; }
                set { m_transRbw = value; }
            }

            public double TransVbw
            {
                get { return m_transVbw; }
                set { m_transVbw = value; }
            }

            public bool ModFailure
            {
                get { return m_modFailure; }
                set { m_modFailure = value; }
            }

            public bool TransFailure
            {
                get { return m_transFailure; }
                set { m_transFailure = value; }
            }

            /// <summary>
            /// The getter returns the stored array, not a copy, and the setter accepts null.
            /// </summary>
            public double[] ModDBc
            {
                get { return m_modDBc; }
                set { m_modDBc = value; }
            }

            public double[] ModDBm
            {
                get { return m_modDBm; }
                set { m_modDBm = value; }
            }

            public double[] TransDBc
            {
                get { return m_transDBc; }
                set { m_transDBc = value; }
            }

            public double[] TransDBm
            {
                get { return m_transDBm; }
                set { m_transDBm = value; }
            }

            public float[,] ModAverageTrace
            {
                get { return m_modAverageTrace; }
                set { m_modAverageTrace = value; }
            }

            public float[,] TransPeakHoldTrace
            {
                get { return m_transPeakHoldTrace; }
                set { m_transPeakHoldTrace = value; }
            }

            public bool ModSel
            {
                get { return m_modSel; }
                set { m_modSel = value; }
            }

            public bool TransSel
            {
                get { return m_transSel; }
                set { m_transSel = value; }
            }

            public bool FftSel
            {
                get { return m_fftSel; }
                set { m_fftSel = value; }
            }

            public bool IsModException
            {
                get { return m_isModException; }
                set { m_isModException = value; }
            }

            #endregion
        }
        #endregion

        #region BandInfos
        
        /// <summary>
        /// Plain mutable record for one band: its offset and absolute frequency, a power
        /// difference, the absolute frequency of the worst point, and an inner/outer flag. No
        /// values are checked or derived inside it.
        /// </summary>
        public class BandInfo
        {            
            public double OffsetFreq { get; set; }
            public double AbsFreq { get; set; }
            public double DeltaPower { get; set; }
            public double WorstAbsFreq { get; set; }
            public bool IsInner { get; set; }
        }
        #endregion

        #region Demod/T0
        /// <summary>
        /// Starts the T0 search only when it is needed; otherwise it finishes at once. In both
        /// cases callers learn the outcome from DemodCompleted. Once demod runs, the event comes
        /// later from OnBebopHandlerCompleted, after the IQ acquisition and Bebop processing.
        /// </summary>
        public void ExecuteDemod()
        {
            // Demod is skipped unless the trigger is the periodic timer and no periodic sync
            // source is set. If a sync source is set, or the trigger is anything else, no frame
            // timing has to be found from the signal.
            if (!IsTriggerSourcePeriodicTimer() || m_internalPeriodicTrigSyncSource != PhysicsEnums.PeriodTrigSyncSource.None)
            {
                Trace.WriteLine("SetupAndExecuteDemod(): Demod not required.");
                // Raised on the calling thread before this method returns, so handlers must not
                // expect the demod state fields to have been reset.
                EventHelper.SafeInvokeEvent(DemodCompleted, this, EventArgs.Empty);
            }
            else
            {
                // The state is reset before the acquisition is signalled, so a stale T0 or sync
                // failure from an earlier run cannot leak into this one. Until
                // OnBebopHandlerCompleted runs, m_t0SecFrame reads 0.
                m_demodRequired = true;
                m_syncFailed = false;
                m_t0SecFrame = 0;

                // The FFT setup and IQ acquisition are requested by signalling m_Thread with this
                // event name, not by calling SetupFftAndFireAcquisition directly.
                m_Thread.SignalEvent("SetupFftAndFireAcquisition");
            }
        }
        /// <summary>
        /// Sets up the RBW filter for the FFT and then starts the IQ acquisition. The filter setup
        /// must come first so the acquisition uses it.
        /// </summary>
        private void SetupFftAndFireAcquisition()
        {
            // After an abort, nothing is acquired and DemodCompleted is not raised from here.
            if (m_Aborted)
                return;
            // Set-up rbw filter for FFT
            SetupFftRecord();
            // Demod
            m_iqAcqHandler.Execute();
        }
        /// <summary>
        /// Loads the Bebop handler with the captured IQ samples, the sample rate and every demod
        /// option from m_Variables, then runs it. OnBebopHandlerCompleted reads the GSMT0V and
        /// tscIndexFoundV outputs this produces.
        /// </summary>
        private void ProcessResultsWithBebop()
        {
            // The rate is derived from the IQ handler's actual sample interval. For example, an
            // interval of 1e-7 s gives 10,000,000 samples per second.
            double iqSampFreq = 1.0 / m_iqAcqHandler.SampleInterval;
            m_bebopHandler.Variables["Data"].Value = m_iqDataForBebop;
            // The point count comes from what was actually acquired, not from what was requested.
            m_bebopHandler.Variables["AcquisitionPoints"].Value = m_iqAcqHandler.ActualAcquisitionPoints;
            m_bebopHandler.Variables["symbolRate"].Value = m_Variables["symbolRate"].Value;
            m_bebopHandler.Variables["samplesPerSymbol"].Value = m_Variables["samplesPerSymbol"].Value;
            m_bebopHandler.Variables["samplingFrequency"].Value = iqSampFreq;
            // Spectral inversion, slot sync mode, the all-T0 flag, fast T0 mode and code word
            // length are fixed here rather than taken from m_Variables. calculateAllGsmT0Flag is
            // what makes GSMT0V carry one T0 per slot for the selection loop.
            m_bebopHandler.Variables["spectralInversionFlag"].Value = false;
            m_bebopHandler.Variables["tscSyncMode"].Value = m_Variables["tscSyncMode"].Value;
            // The handler's manualTscIndex is fed from the measurement's "Tsc" variable.
            m_bebopHandler.Variables["manualTscIndex"].Value = m_Variables["Tsc"].Value;
            m_bebopHandler.Variables["slotSyncMode"].Value = 0;
            m_bebopHandler.Variables["calculateAllGsmT0Flag"].Value = true;
            m_bebopHandler.Variables["fastT0ModeFlag"].Value = true;
            m_bebopHandler.Variables["codeWordLength"].Value = 3;

            m_bebopHandler.Variables["demodGsmNormalSlotFlag"].Value = m_Variables["demodGsmNormalSlotFlag"].Value;
            m_bebopHandler.Variables["demodGsmSyncSlotFlag"].Value = m_Variables["demodGsmSyncSlotFlag"].Value;
            m_bebopHandler.Variables["demodGsmAccessSlotFlag"].Value = m_Variables["demodGsmAccessSlotFlag"].Value;
            m_bebopHandler.Variables["demodOscDLSlotFlag"].Value = m_Variables["demodOscDLSlotFlag"].Value;
            m_bebopHandler.Variables["demodEdgeSlotFlag"].Value = m_Variables["demodEdgeSlotFlag"].Value;

            m_bebopHandler.Variables["demodEdgeNb16QamSlotFlag"].Value = m_Variables["demodEdgeNb16QamSlotFlag"].Value;
            m_bebopHandler.Variables["demodEdgeNb32QamSlotFlag"].Value = m_Variables["demodEdgeNb32QamSlotFlag"].Value;
            m_bebopHandler.Variables["demodEdgeHbQpskSlotFlag"].Value = m_Variables["demodEdgeHbQpskSlotFlag"].Value;
            m_bebopHandler.Variables["demodEdgeHb16QamSlotFlag"].Value = m_Variables["demodEdgeHb16QamSlotFlag"].Value;
            m_bebopHandler.Variables["demodEdgeHb32QamSlotFlag"].Value = m_Variables["demodEdgeHb32QamSlotFlag"].Value;
            m_bebopHandler.Variables["highSymbolRateModeFlag"].Value = m_Variables["highSymbolRateModeFlag"].Value;
            m_bebopHandler.Variables["highSymbolRateFilterType"].Value = m_Variables["highSymbolRateFilterType"].Value;
            m_bebopHandler.Variables["normalSymbolRateFilterType"].Value = m_Variables["normalSymbolRateFilterType"].Value;
            m_bebopHandler.Variables["userDefinedFilterCoefNsrV"].Value = m_Variables["userDefinedFilterCoefNsrV"].Value;

            m_bebopHandler.Variables["SelectiveSyncForTscSyncFlag"].Value = m_Variables["SelectiveSyncForTscSyncFlag"].Value;
            m_bebopHandler.Variables["SSyncTsc_selectNb8PskSlotFlag"].Value = m_Variables["SSyncTsc_selectNb8PskSlotFlag"].Value;
            m_bebopHandler.Variables["SSyncTsc_selectNb16QamSlotFlag"].Value = m_Variables["SSyncTsc_selectNb16QamSlotFlag"].Value;
            m_bebopHandler.Variables["SSyncTsc_selectNb32QamSlotFlag"].Value = m_Variables["SSyncTsc_selectNb32QamSlotFlag"].Value;
            m_bebopHandler.Variables["SSyncTsc_selectHbQpskSlotFlag"].Value = m_Variables["SSyncTsc_selectHbQpskSlotFlag"].Value;
            m_bebopHandler.Variables["SSyncTsc_selectHb16QamSlotFlag"].Value = m_Variables["SSyncTsc_selectHb16QamSlotFlag"].Value;
            m_bebopHandler.Variables["SSyncTsc_selectHb32QamSlotFlag"].Value = m_Variables["SSyncTsc_selectHb32QamSlotFlag"].Value;
            m_bebopHandler.Variables["SSyncTsc_selectNbGmskSlotFlag"].Value = m_Variables["SSyncTsc_selectNbGmskSlotFlag"].Value;
            m_bebopHandler.Variables["SSyncTsc_selectAccessGmskSlotFlag"].Value = m_Variables["SSyncTsc_selectAccessGmskSlotFlag"].Value;
            m_bebopHandler.Variables["SSyncTsc_selectSyncGmskSlotFlag"].Value = m_Variables["SSyncTsc_selectSyncGmskSlotFlag"].Value;
            m_bebopHandler.Variables["SSyncTsc_selectNbOscDLSlotFlag"].Value = m_Variables["SSyncTsc_selectNbOscDLSlotFlag"].Value;

            // Multi-carrier tolerant filtering is always on for this demod.
            m_bebopHandler.Variables["multiCarrierTolerantFilterOnFlag"].Value = true;

            m_bebopHandler.ExecuteTask();
        }
        /// <summary>
        /// Turns the Bebop results into m_t0SecFrame (seconds from the start of the IQ samples,
        /// wrapped into one frame) or marks sync as failed. Either way it clears m_demodRequired,
        /// sets the sync error status bit on failure and raises DemodCompleted.
        /// </summary>
        private void OnBebopHandlerCompleted(object sender, EventArgs e)
        {
            // On abort, this returns before clearing m_demodRequired, setting status or raising
            // DemodCompleted.
            if (m_Aborted)
                return;
            // When the handler's Error equals either value checked here, no slot search is done
            // and sync is marked failed.
            if (m_bebopHandler.Error == 1000
                || m_bebopHandler.Error == SWEPT_POINTS)
            {
                Trace.WriteLine("OnBebopHandlerCompleted(object,EventArgs): Sync Failed");
                m_syncFailed = true;

            }
            else
            {
                // timeSlotTime is one eighth of frameTime, about 0.000576923 s, so half a slot is
                // about 0.000288462 s.
                const double frameTime = 0.004615384615384616;
                const double timeSlotTime = frameTime / 8;

                // -1 means no slot chosen yet. It survives the loop when no slot matches, when the
                // outputs are missing, or when BurstType is not one of the three listed below.
                int bestSlotIndex = -1;
                float bestT0 = 0.0f;

                // The outputs are read with as, so a missing value or one of another type gives
                // null, and that case then counts as a sync failure.
                float[] gsmT0 = m_bebopHandler.Variables["GSMT0V"].Value as float[];
                float[] tscIndexFound = m_bebopHandler.Variables["tscIndexFoundV"].Value as float[];
                // Both arrays need at least 8 entries; only the first 8 (one per slot) are
                // examined.
                if ((gsmT0 != null) && (gsmT0.Length > 7)
                    && (tscIndexFound != null) && (tscIndexFound.Length > 7))
                {
                    // By default, we locate the best GSM T0 to be from among the 8 available.
                    // There are specific cases where we don't necessarily pass a TSC-neutral search
                    // to Bebop.  I think in those cases, our desire is to use the largest (above
                    // a valid threshold) or the first valid TSC found.
                    for (int i = 0; i < 8; ++i)
                    {
                        int detectedTsc = (int)tscIndexFound[i];
                        // A slot is considered only when its T0 is positive; zero or negative
                        // means no usable burst there.
                        if (gsmT0[i] > 0)
                        {
                            // Only Normal, AqpskNormal and AqpskMidamble bursts are searched. For
                            // any other burst type no slot is picked and sync fails.
                            if ((BurstType == GsmBurstType.Normal)
                                || (BurstType == GsmBurstType.AqpskNormal)
                                || (BurstType == GsmBurstType.AqpskMidamble))
                            {
                                // In GMSK mode only the GMSK normal-slot match is tried; the EDGE
                                // and OscDL checks below apply only outside it.
                                if (MeasModeIsGmsk)
                                {
                                    // With auto-detect on, any detected TSC from 8 to
                                    // MAX_OFFSETS_ORG matches; otherwise only Tsc + 8 does.
                                    // Example: Tsc = 2 with auto-detect off matches only a
                                    // detected value of 10.
                                    bool tscMatch = (TscStateAutoDet && 8 <= detectedTsc && detectedTsc <= MAX_OFFSETS_ORG) || detectedTsc == Tsc + 8;
                                    // With selective sync on, a TSC match also needs the normal
                                    // GMSK slot selector. With it off, the TSC match alone
                                    // decides.
                                    if (SelectiveSyncForTscSyncFlag ? (SSyncTsc_selectNbGmskSlotFlag && tscMatch) : tscMatch)
                                    {
                                        bestSlotIndex = i;
                                        break;
                                    }
                                }
                                else
                                {
                                    // Outside GMSK mode, the slot types are tried in the order
                                    // below for the same slot, and the first match ends the whole
                                    // loop. The lowest-indexed matching slot therefore wins, and
                                    // the order only decides which check claims it.
                                    if (DemodGsmNormalSlot)
                                    {
                                        // Per Jira OSA-72
                                        // But only if TSC sync mode is not 8-8mode(selective sync flag false)
                                        // OR if TSC sync modes is 8-8 mode and access slot switch, normal slot switch is selected
                                        bool tscMatch = (TscStateAutoDet && 8 <= detectedTsc && detectedTsc <= MAX_OFFSETS_ORG) || detectedTsc == Tsc + 8;
                                        if (SelectiveSyncForTscSyncFlag ? (SSyncTsc_selectNbGmskSlotFlag && tscMatch) : tscMatch)
                                        {
                                            bestSlotIndex = i;
                                            break;
                                        }
                                    }
                                    // OscDL slots are not recognised by a TSC range. Instead the
                                    // detected TSC is decoded by GsmDefs.CalcTscAndModFormat, and
                                    // a slot format of 10 marks an OscDL slot.
                                    if (DemodOscDLSlotFlag)
                                    {
                                        int tscCode;
                                        string modFormatName;
                                        int modFormat;
                                        int slotFormat;
                                        double formatValue;
                                        GsmDefs.CalcTscAndModFormat(detectedTsc, 2, TscSyncMode, HighSymbolRateModeFlag, 1, out tscCode, out modFormatName, out modFormat, out slotFormat, out formatValue);
                                        bool isOscDLSlot = slotFormat == 10;
                                        int oscDLTsc = -1;
                                        if (isOscDLSlot)
                                        {
                                            // Example: a tscCode of 3012 gives floor(3.012) = 3,
                                            // which is then compared with Tsc. For any other slot
                                            // format, oscDLTsc stays -1 and cannot equal a
                                            // non-negative Tsc.
                                            oscDLTsc = (int)Math.Floor(tscCode / 1000.0);
                                        }
                                        // Unlike the other checks, an exact Tsc match here counts
                                        // even in selective mode without
                                        // SSyncTsc_selectNbOscDLSlotFlag. The selector and
                                        // auto-detect only gate the "any OscDL slot" branch.
                                        bool tscMatch = SelectiveSyncForTscSyncFlag
                                            ? ((SSyncTsc_selectNbOscDLSlotFlag && isOscDLSlot) || oscDLTsc == Tsc)
                                            : ((TscStateAutoDet && isOscDLSlot) || oscDLTsc == Tsc);
                                        if (tscMatch)
                                        {
                                            bestSlotIndex = i;
                                            break;
                                        }
                                    }
                                    // Per OSA-103 (and algorithms team), EDGE Normal slot is "best", and should be checked
                                    //    before EDGE HSR.  This also seems to jive with existing comments in this
                                    //    function
                                    if (DemodEdgeNb8PskSlot)
                                    {
                                        // 8PSK normal slots use detected values 0 to 7 directly,
                                        // with no offset. For example, Tsc = 5 matches only 5.
                                        bool tscMatch = (TscStateAutoDet && 0 <= detectedTsc && detectedTsc <= 7) || detectedTsc == Tsc;
                                        if (SelectiveSyncForTscSyncFlag ? (SSyncTsc_selectNb8PskSlotFlag && tscMatch) : tscMatch)
                                        {
                                            bestSlotIndex = i;
                                            break;
                                        }
                                    }
                                    if (DemodEdgeNb16QamSlot)
                                    {
                                        // 16QAM normal slots sit at offset 22: auto-detect accepts
                                        // 22 to 29, and a manual Tsc = 3 matches only 25.
                                        bool tscMatch = (TscStateAutoDet && 22 <= detectedTsc && detectedTsc <= 29) || detectedTsc == Tsc + 22;
                                        if (SelectiveSyncForTscSyncFlag ? (SSyncTsc_selectNb16QamSlotFlag && tscMatch) : tscMatch)
                                        {
                                            bestSlotIndex = i;
                                            break;
                                        }
                                    }
                                    if (DemodEdgeNb32QamSlot)
                                    {
                                        // The 32QAM range starts at MAX_RBWFILTER_BUFFER and ends
                                        // at 37, and the manual match uses the same constant as
                                        // its offset.
                                        bool tscMatch = (TscStateAutoDet && MAX_RBWFILTER_BUFFER <= detectedTsc && detectedTsc <= 37) || detectedTsc == Tsc + MAX_RBWFILTER_BUFFER;
                                        if (SelectiveSyncForTscSyncFlag ? (SSyncTsc_selectNb32QamSlotFlag && tscMatch) : tscMatch)
                                        {
                                            bestSlotIndex = i;
                                            break;
                                        }
                                    }

                                    if (DemodEdgeHbQpskSlot)
                                    {
                                        // HB QPSK uses offset 38 (range 38 to 45), so a manual Tsc
                                        // = 1 matches 39.
                                        bool tscMatch = (TscStateAutoDet && 38 <= detectedTsc && detectedTsc <= 45) || detectedTsc == Tsc + 38;
                                        if (SelectiveSyncForTscSyncFlag ? (SSyncTsc_selectHbQpskSlotFlag && tscMatch) : tscMatch)
                                        {
                                            bestSlotIndex = i;
                                            break;
                                        }
                                    }
                                    if (DemodEdgeHb16QamSlot)
                                    {
                                        // HB 16QAM uses offset 46 (range 46 to 53).
                                        bool tscMatch = (TscStateAutoDet && 46 <= detectedTsc && detectedTsc <= 53) || detectedTsc == Tsc + 46;
                                        if (SelectiveSyncForTscSyncFlag ? (SSyncTsc_selectHb16QamSlotFlag && tscMatch) : tscMatch)
                                        {
                                            bestSlotIndex = i;
                                            break;
                                        }
                                    }
                                    if (DemodEdgeHb32QamSlot)
                                    {
                                        // HB 32QAM uses offset 54 (range 54 to 61).
                                        bool tscMatch = (TscStateAutoDet && 54 <= detectedTsc && detectedTsc <= 61) || detectedTsc == Tsc + 54;
                                        if (SelectiveSyncForTscSyncFlag ? (SSyncTsc_selectHb32QamSlotFlag && tscMatch) : tscMatch)
                                        {
                                            bestSlotIndex = i;
                                            break;
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
                // No qualifying slot means no T0, so the later timing steps are skipped and only
                // the failure is recorded.
                if (bestSlotIndex < 0)
                {
                    m_syncFailed = true;
                }
                else
                {
                    //  Determine Modulation T0 relative to starting point of available samples
                    //  Trigger T0 occured at middle of current taper
                    //  Step back 1/2 taper towards beginning of available samples
                    //  Step back 1/2 time slot
                    bestT0 = gsmT0[bestSlotIndex];
                    m_syncFailed = false;
                    // Example: a T0 of 2000 samples at 1e-7 s is 0.0002 s. Taking away a taper
                    // time of 0.00005 s and half a slot (0.000288 s) leaves about -0.000138 s.
                    // With no other shifts, the step below wraps this to about 0.004477 s.
                    m_t0SecFrame = bestT0 * m_iqAcqHandler.SampleInterval - m_taperTime - (timeSlotTime / 2);

                    // A non-zero selected time slot moves T0 forward by whole slots, wrapping once
                    // past the frame end. Example: 0.001 s with TimeSlot 7 gives 0.001 + 7 ×
                    // 0.000577 ≈ 0.005038 s, and this wraps to about 0.000423 s.
                    if (TimeSlotState && TimeSlot != 0)
                    {
                        m_t0SecFrame += TimeSlot * timeSlotTime;
                        // The test is strictly greater, so a value exactly equal to frameTime is
                        // left as it is.
                        if (m_t0SecFrame > frameTime)
                        {
                            m_t0SecFrame = m_t0SecFrame - frameTime;
                        }
                    }
                    // The trigger delay is added only when its state is on. It is added after the
                    // slot wrap, so the sum may go past frameTime again.
                    if (TriggerDelayState)
                    {
                        m_t0SecFrame += TriggerDelay;
                    }
                    // RfSyncDelay is always added, and it can pull the value below zero.
                    m_t0SecFrame += RfSyncDelay;
                    // One frame is added once, so the result falls into range only when it was no
                    // less than -frameTime.
                    if (m_t0SecFrame < 0)
                    {
                        m_t0SecFrame += frameTime;
                    }
                }
            }

            // Cleared on both success and failure, so this demod does not run again until
            // ExecuteDemod sets it.
            m_demodRequired = false;
            // The status bit is added only if it is absent, so repeated failures do not add
            // duplicate entries.
            if (m_syncFailed && !StatusBits.Contains(StatusQuestionableIntegritySignal.SyncError))
            {
                StatusBits.Add(StatusQuestionableIntegritySignal.SyncError, "");
            }

            // Raised for both success and failure; listeners must read m_syncFailed before using
            // m_t0SecFrame.
            EventHelper.SafeInvokeEvent(DemodCompleted, this, EventArgs.Empty);
        }
        #endregion

        #region Public Instrument Control

        #region CopyFromSystem on Setup
        /// <summary>
        /// Controls when system parameter values are copied into this measurement.
        /// SetPhysicsIOParams copies them only when the stored value is None.
        /// </summary>
        public virtual CopyFromSystemOnSetupType CopyFromSystemOnSetup
        {
            get
            {
                return m_CopyFromSystemOnSetup;
            }

            set
            {
                // AppAndCaps is stored as None, so with either setting SetPhysicsIOParams copies
                // the system values. Any other value is stored unchanged.
                m_CopyFromSystemOnSetup = (value == CopyFromSystemOnSetupType.AppAndCaps) ? CopyFromSystemOnSetupType.None : value;
                //This API needs to copy data from system one more time when scan once is executed.
                m_iqAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.ExplcitlyCreatedIfNotExisting;
                // Whatever value is set, both acquisition handlers are forced to
                // ExplcitlyCreatedIfNotExisting, so the handlers' behaviour is not controlled by
                // this property.
                m_sweepAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.ExplcitlyCreatedIfNotExisting;
            }
        }
        #endregion

        #region SAInputOutput
        /// <summary>
        /// Pushes the held input/output settings to their replicate list; SetPhysicsIOParams calls
        /// this on every run.
        /// </summary>
        public virtual void ApplySAInputOutputSettings()
        {
            m_ioSettings.ApplySettingsToReplicateList();
        }

        /// <summary>
        /// Exposes the same settings object this class applies, so changes made through it take
        /// effect on the next apply.
        /// </summary>
        public ISAInputOutputSettings SAInputOutputs
        {
            get
            {
                return m_ioSettings;
            }
        }
        /// <summary>
        /// The order matters: system values are copied first, only when the copy mode is None, and
        /// the settings are then applied. In other modes the already-held settings are applied
        /// without a fresh copy.
        /// </summary>
        protected virtual void SetPhysicsIOParams()
        {
            if (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.None)
            {
                m_ioSettings.CopySystemParameterValues();
            }
            ApplySAInputOutputSettings();
        }

        #endregion

        /// <summary>
        /// Writes the Bebop handler's current parameters and its input signal to files based on
        /// filePath; this makes most sense after ProcessResultsWithBebop has loaded them.
        /// </summary>
        public void StoreBebopParams(string filePath)
        {
            BebopDebug.StoreBebopParams(m_bebopHandler, filePath);
            BebopDebug.StoreBebopInputSignal(m_bebopHandler, filePath);
        }
        /// <summary>
        /// Writes the Bebop handler's outputs, such as the T0 and TSC vectors read in
        /// OnBebopHandlerCompleted, to a file based on filePath.
        /// </summary>
        public void StoreBebopOutputs(string filePath)
        {
            BebopDebug.StoreBebopOutputs(m_bebopHandler, filePath);
        }
        #endregion
    }
}
