/*
 * Runs the IBW method of the adjacent-channel power measurement as a chain of stages driven by an
 * engine thread. Setup configures several parts: the main swept acquisition handler, either the
 * noise-correction engine or the noise profile, the optional zero-span sync and gate-view
 * handlers, and one RRC filter engine and one channel power engine per channel. It also lists the
 * offset channels that need a separate, narrower acquisition. Execute starts either the sync-trace
 * acquisition or the main acquisition. The On… handlers only post named events to EngineThread,
 * and each …Process method finishes one stage and then starts the next acquisition or posts the
 * next event. Every stage checks IsAborted, which Abort sets and Setup clears.
 */
using Agilent.Common.MemoryManager;
using Agilent.SA.Dsp;
using Agilent.SA.Instrument.MACShared;
using Agilent.SA.MAC;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using AverageType = Agilent.SA.MAC.AverageEnums.AverageType;
using TriggerSource = Agilent.SA.Types.TriggerSource;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using PeriodTrigSyncSource = Agilent.SA.MAC.PhysicsEnums.PeriodTrigSyncSource;


namespace Agilent.SA.MAC
{
    /// <summary>
    /// IBW strategy for the Aclr measurement. Its public properties hold the engines, handlers and
    /// shared variable sets handed in through InitializeParamsIbw. The re-acquisition fields track
    /// progress through the offset channels that need their own acquisition.
    /// </summary>
    public class MeasurementMethodStrategyIbw : MeasurementMethodStrategy
    {
        /// <summary>
        /// Backing field for UtilitiesWrapper. It stays null until the getter creates a default
        /// instance or the setter injects one, and after that it is never replaced.
        /// </summary>
        private IUtilitiesWrapper _utilitiesWrapper;
        private TraceManipulator _traceManipulator;

        public Aclr AcpMac { get; private set; }

        public IEngineThread EngineThread { get; private set; }

        public IAcpVariables AcpVariables { get; private set; }

        public IAcpArraySegmentVariables AcpArraySegmentVariables { get; private set; }

        /// <summary>
        /// Channel definitions. Setup iterates its entries and casts each value to
        /// AcpChannelParameters, so every value must be of that type.
        /// </summary>
        public Hashtable ChannelParametersTable { get; private set; }

        public IAclrCalcSetupAssistant SetupAssistant { get; private set; }

        public IAclrCalcEngine AcpCalcEngine { get; private set; }

        /// <summary>
        /// Channel power engines keyed by channel name. SetupChannelPowerEngine creates them on
        /// first use and reuses them on later Setup calls. ReacqOffsetPostProcess looks them up by
        /// the same name.
        /// </summary>
        public Dictionary<string, IChannelPowerEngine> ChannelPowerEnginesTable { get; private set; }

        /// <summary>
        /// RRC filter engines keyed by channel name, stored as IFreqDomainFilterEngine.
        /// SetupRrcFilterEngine adds a missing entry, and ReacqOffsetPostProcess reads the entry
        /// back. It also casts that entry to FreqDomainFilterEngine to read its variables.
        /// </summary>
        public Hashtable RrcFilterEnginesTable { get; private set; }

        public INoiseCorrectionEngine NoiseCorrectionEngine { get; private set; }

        /// <summary>
        /// Main swept handler. It acquires the IBW-speed spectrum, and during re-acquisition it is
        /// retuned in turn to each offset channel before being restored.
        /// </summary>
        public ISASweepAcqHandler AcquisitionHandler { get; private set; }

        /// <summary>
        /// Zero-span handler for the gate view trace. It runs only when NeedZeroSpanTrace is set,
        /// after the main acquisition has finished.
        /// </summary>
        public ISASweepAcqHandler GateViewTraceAcquisitionHandler { get; private set; }

        /// <summary>
        /// Zero-span handler for the sync trace. When NeedSyncTrace is set it runs before the main
        /// acquisition, and its data is stored in AcpVariables.SyncTrace.
        /// </summary>
        public ISASweepAcqHandler GateSyncTraceAcquisitionHandler { get; private set; }

        /// <summary>
        /// Used only when engine-based noise correction is off and NoiseCorrections is on. In Setup
        /// it updates the correction trace, and in post-processing it applies that trace to
        /// ActualAveragedTrace.
        /// </summary>
        public INoiseCorrectionsHelper NoiseCorrectionsHelper { get; set; }

        /// <summary>
        /// Lazily created helper used to work out the LO mode. An injected instance must be set
        /// before the first read, because the getter creates a default instance and any later set
        /// then throws InvalidOperationException. Setting null also throws.
        /// </summary>
        public IUtilitiesWrapper UtilitiesWrapper
        {
            get { return _utilitiesWrapper ?? (_utilitiesWrapper = new UtilitiesWrapper()); }
            set
            {
                if (value == null) throw new ArgumentNullException();
                if (_utilitiesWrapper != null) throw new InvalidOperationException("UtilitiesWrapper is already created or injected.");
                _utilitiesWrapper = value;
            }
        }

        /// <summary>
        /// Averaging helper built once in the constructor over AcpArraySegmentVariables. Setup
        /// calls Initialize on it, and AverageTrace forwards every averaging request to it.
        /// </summary>
        public TraceManipulator TraceManipulator
        {
            get { return _traceManipulator; }
            private set { _traceManipulator = value; }
        }

        /// <summary>
        /// Number of offset channels queued in ReacqOffsetArray during Setup. PostProcess starts
        /// the re-acquisition loop only when this is above zero.
        /// </summary>
        public int ReacqOffsetNumber { get; set; }
        /// <summary>
        /// Index of the channel currently being re-acquired. Execute resets it to zero, and
        /// ReacqOffsetPostProcess increments it until it reaches ReacqOffsetNumber.
        /// </summary>
        public int ReacqOffsetCount { get; set; }
        /// <summary>
        /// AcpChannelParameters for the channels needing their own acquisition, in table iteration
        /// order. It is null when Setup finds none, so it must be indexed only while
        /// ReacqOffsetNumber is above zero.
        /// </summary>
        public ArrayList ReacqOffsetArray { get; set; }
        /// <summary>
        /// True while the re-acquisition loop runs. It makes PartialDataProcess ignore partial data
        /// and makes DoAcquisitionPostProcess route finished acquisitions to the re-acquisition
        /// stage instead of the main post-processing.
        /// </summary>
        public bool InReacqOffset { get; set; }

        public override MeasurementMethodType MeasurementMethodValue()
        {
            return MeasurementMethodType.IBW;
        }

        /// <summary>
        /// Copies every collaborator from the initialization parameters without checking them for
        /// null. TraceManipulator is created here over the same AcpArraySegmentVariables the
        /// strategy uses, so both work on the same trace buffers.
        /// </summary>
        public MeasurementMethodStrategyIbw(InitializeParamsIbw initializeParamsIbw)
        {
            AcpMac = initializeParamsIbw.AcpMac;
            EngineThread = initializeParamsIbw.EngineThread;
            AcpVariables = initializeParamsIbw.AcpVariables;
            AcpArraySegmentVariables = initializeParamsIbw.AcpArraySegmentVariables;
            ChannelParametersTable = initializeParamsIbw.ChannelParametersTable;
            SetupAssistant = initializeParamsIbw.SetupAssistant;
            AcpCalcEngine = initializeParamsIbw.AcpCalcEngine;
            ChannelPowerEnginesTable = initializeParamsIbw.ChannelPowerEnginesTable;
            RrcFilterEnginesTable = initializeParamsIbw.RrcFilterEngineTable;
            NoiseCorrectionEngine = initializeParamsIbw.NoiseCorrectionEngine;
            AcquisitionHandler = initializeParamsIbw.AcquisitionHandler;
            GateViewTraceAcquisitionHandler = initializeParamsIbw.GateViewTraceAcquisitionHandler;
            GateSyncTraceAcquisitionHandler = initializeParamsIbw.GateSyncTraceAcquisitionHandler;
            NoiseCorrectionsHelper = initializeParamsIbw.NoiseCorrectionsHelper;
            TraceManipulator = new TraceManipulator(AcpArraySegmentVariables);
        }

        /// <summary>
        /// Only raises the flag. Each stage returns early at its next IsAborted check, and no
        /// running acquisition is stopped here.
        /// </summary>
        public override void Abort()
        {
            IsAborted = true;
        }

        /// <summary>
        /// Prepares one measurement pass and must run before Execute. It clears the abort flag,
        /// configures every handler and engine from AcpVariables, rebuilds the re-acquisition list
        /// and clears the trace buffers.
        /// </summary>
        public override void Setup(Aclr acpMac)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering SetupIbwMethod", "MacAclr");

            IsAborted = false;

            // The main acquisition handler is configured first in every case, whatever noise
            // correction, sync or gate-view options are chosen.
            SetupAcquisitionHandler(AcpVariables, AcquisitionHandler, UtilitiesWrapper);

            // NoiseCorrection (engine-based) takes precedence over NoiseCorrections (noise
            // profile). When both are set, only the engine is configured and the profile trace is
            // not updated.
            if (AcpVariables.NoiseCorrection)
            {
                // *****************************************************************
                // * Setup of noise correction engine
                // *****************************************************************
                SetupNoiseCorrectionEngine(AcpVariables, NoiseCorrectionEngine, UtilitiesWrapper);
            }
            else if (AcpVariables.NoiseCorrections) // Adjust noise profile
            {
                AverageType averageType;
                // Only the first entry of AverageType is used for the profile. Non-average and
                // average both map to RMS, max hold maps to Maximum and min hold maps to Minimum,
                // and any other value throws before the profile is touched.
                switch (AcpVariables.AverageType[0])
                {
                    case Aclr.AverageTypeSelection.NonAverage:
                    case Aclr.AverageTypeSelection.Average:
                        averageType = AverageType.Rms;
                        break;
                    case Aclr.AverageTypeSelection.MaxHold:
                        averageType = AverageType.Maximum;
                        break;
                    case Aclr.AverageTypeSelection.MinHold:
                        averageType = AverageType.Minimum;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                // *****************************************************************
                // * Update of noise correction trace
                // *****************************************************************
                NoiseCorrectionsHelper.UpdateCorrectionTrace(AcquisitionHandler, AcpVariables.AverageState, averageType,
                    AcpVariables.AverageNumber);
            }

            // The sync handler is configured before the gate-view handler. Both are only
            // configured here, and Execute or AcquisitionTraceProcess starts them later.
            if (AcpVariables.NeedSyncTrace)
            {
                // *****************************************************************
                // * Setup of time domain sync trace acqusition
                // *****************************************************************
                SetupGateSyncTraceAcquisitionHandler(AcpVariables, GateSyncTraceAcquisitionHandler, UtilitiesWrapper);
            }

            if (AcpVariables.NeedZeroSpanTrace)
            {
                // *****************************************************************
                // * Setup of time domain trace acqusition
                // *****************************************************************
                SetupGateViewTraceAcquisitionHandler(AcpVariables, GateViewTraceAcquisitionHandler, UtilitiesWrapper);
            }

            // Clears the re-acquisition list from any previous pass, so only channels from the
            // current table are queued. ReacqOffsetCount is reset separately in Execute.
            ReacqOffsetNumber = 0;
            ReacqOffsetArray = null;

            // For every channel, the RRC filter engine is set up before the channel power engine.
            // Both engines are created on first use and keyed by the channel name.
            foreach (DictionaryEntry entry in ChannelParametersTable)
            {
                AcpChannelParameters channelParameters = (AcpChannelParameters) entry.Value;

                // *****************************************************************
                // * Setup of RRC filter for calculation
                // *****************************************************************
                SetupRrcFilterEngine(acpMac, AcpVariables, channelParameters, RrcFilterEnginesTable);

                // *****************************************************************
                // * Setup of channel power calculation
                // *****************************************************************
                SetupChannelPowerEngine(acpMac, AcpVariables, channelParameters, ChannelPowerEnginesTable);

                // *****************************************************************
                // * Count tracking to re-acquire for suitable resolution BW setting
                // *****************************************************************
                if ((channelParameters.IsEnable) && (!channelParameters.InfoBwMode)
                    && (!channelParameters.IsCarrier))
                {
                    // A channel is queued only if it is enabled, not in InfoBwMode, not a carrier,
                    // and its own InfoBW or VideoBW differs from the IBW-speed RBW or VBW. For
                    // example, an offset channel with InfoBW 30 kHz under a 100 kHz IBW-speed RBW
                    // is queued for its own narrower sweep.
                    if ((channelParameters.InfoBW != AcpVariables.ResolutionBw_IbwSpeed) ||
                        (channelParameters.VideoBW != AcpVariables.VideoBw_IbwSpeed))
                    {
                        // The list is created lazily, so it stays null when no channel qualifies.
                        if (ReacqOffsetArray == null)
                        {
                            ReacqOffsetArray = new ArrayList();
                        }
                        ReacqOffsetArray.Add(channelParameters);
                        ReacqOffsetNumber++;
                    }
                }
            }

            // *****************************************************************
            // * Clearance of traces
            // *****************************************************************
            TraceManipulator.Initialize();
            // Works on trace indexes 0 to 2 and skips any buffer that is null, so unallocated
            // traces are left alone.
            for (int traceNumber = 0; traceNumber < 3; traceNumber++)
            {
                if (AcpArraySegmentVariables.LinAcquiredTraces[traceNumber] != null)
                {
                    AcpArraySegmentVariables.LinAcquiredTraces[traceNumber].Clear();
                }
                if (AcpArraySegmentVariables.LinSummedTraces[traceNumber] != null)
                {
                    AcpArraySegmentVariables.LinSummedTraces[traceNumber].Clear();
                }
                if (AcpArraySegmentVariables.LinAveragedTraces[traceNumber] != null)
                {
                    AcpArraySegmentVariables.LinAveragedTraces[traceNumber].Clear();
                }
                // The averaged buffer is reset to -999 only for traces whose TraceUpdateOn flag is
                // set. A trace that is not updating keeps its previous contents.
                if ((AcpArraySegmentVariables.AveragedTraces[traceNumber] != null) && (AcpVariables.TraceUpdateOn[traceNumber]))
                {
                    for (int count = 0; count < AcpArraySegmentVariables.AveragedTraces[traceNumber].Length; count++)
                    {
                        AcpArraySegmentVariables.AveragedTraces[traceNumber][count] = -999f;
                    }
                }
                if (AcpArraySegmentVariables.RawDataTraces[traceNumber] != null)
                {
                    AcpArraySegmentVariables.RawDataTraces[traceNumber].Clear();
                }
            }
            // ActualAveragedTrace follows trace 0, so it is reset only when trace 0 is updating.
            if ((AcpArraySegmentVariables.ActualAveragedTrace != null) && AcpVariables.TraceUpdateOn[0])
            {
                for (int count = 0; count < AcpArraySegmentVariables.ActualAveragedTrace.Length; count++)
                {
                    AcpArraySegmentVariables.ActualAveragedTrace[count] = -999f;
                }
            }

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Exiting  SetupIbwMethod", "MacAclr");
        }

        /// <summary>
        /// Copies the IBW-speed acquisition settings from the variables into the handler and then
        /// calls Setup on it, so the handler applies the values only after all of them are
        /// assigned. The handler is a parameter, which lets the same routine run against any
        /// ISASweepAcqHandler.
        /// </summary>
        public void SetupAcquisitionHandler(IAcpVariables acpVariables, ISASweepAcqHandler acquisitionHandler, IUtilitiesWrapper utilitiesWrapper)
        {
            // *****************************************************************
            // * Resource settings for data acqusition
            // *****************************************************************
            acquisitionHandler.DataSourceLocation = acpVariables.DataSourceLocation;
            acquisitionHandler.DataSourceLocationType = acpVariables.DataSourceLocationType;
            acquisitionHandler.DataSourceSimulationType = acpVariables.DataSourceSimulationType;
            acquisitionHandler.ResourceLock = acpVariables.ResourceLock;

            // *****************************************************************
            // * Acqusition condition settings
            // *****************************************************************
            // Amplitude
            acquisitionHandler.ReferenceLevel = acpVariables.ReferenceLevel;
            acquisitionHandler.ScalePerDiv = acpVariables.ScalePerDiv;
            acquisitionHandler.SweepModeAutoRule = Agilent.SA.MAC.PhysicsEnums.SweepModeAutoRule.DynamicRange;
            // For a file data source the handler's SweepModeAuto value is left as it was instead
            // of being forced on.
            if (acpVariables.DataSourceLocationType != LocationType.File)
            {
                acquisitionHandler.SweepModeAuto = true;
            }
            acquisitionHandler.PreSelectorOffset = acpVariables.PreSelectorOffset;
            acquisitionHandler.DetectorMode = acpVariables.DetectorMode;
            acquisitionHandler.PreAmpMode = acpVariables.PreAmpMode;
            // Bandwidth
            acquisitionHandler.ResolutionBW = acpVariables.ResolutionBw_IbwSpeed;
            acquisitionHandler.VideoBW = acpVariables.VideoBw_IbwSpeed;
            // Only Gaussian and Flattop are accepted here. Any other filter type throws before the
            // frequency and trigger settings are applied, whereas the noise-correction setup falls
            // back to Gaussian.
            switch (acpVariables.ResolutionBwType)
            {
                case AclrEnum.FilterType.Gaussian:
                    acquisitionHandler.ResolutionBWType = "Gaussian";
                    break;
                case AclrEnum.FilterType.Flattop:
                    acquisitionHandler.ResolutionBWType = "Flattop";
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Unknown filter type: " + acpVariables.ResolutionBwType);
            }
            // Frequency
            acquisitionHandler.CenterFrequency = acpVariables.CenterFrequency;
            acquisitionHandler.Span = acpVariables.Span;
            // Sweep point
            acquisitionHandler.SweepTime = acpVariables.SweepTime;
            acquisitionHandler.SweepTimeAutoRule = acpVariables.SweepTimeAutoRule;
            acquisitionHandler.DataAmount = acpVariables.DataAmount;
            // PhaseNoiseOpt
            acquisitionHandler.PhaseNoiseOpt = acpVariables.PhaseNoiseOpt;
            // The LO mode is derived from the user LO mode, the phase-noise option, the span and
            // the platform database, with 0 as the fourth argument. The noise engine and both
            // zero-span handlers use the same call.
            acquisitionHandler.LoMode = utilitiesWrapper.GetLoMode(acpVariables.LOMode, acpVariables.PhaseNoiseOpt, acpVariables.Span, 0, acpVariables.PlatformDatabase);
            // Acquisition emthod. ASA and FFT
            acquisitionHandler.FftOverlapRatio = acpVariables.FftOverlapRatio;

            // *****************************************************************
            // * Extended setting
            // *****************************************************************
            acquisitionHandler.LowBandSwitchBypass = acpVariables.LowBandSwitchBypass;
            acquisitionHandler.UsePreSelector = acpVariables.UsePreselector;
            // Handler-side noise corrections are set off in both branches. Adaptive noise
            // corrections follow the user setting only when the separate noise-correction engine
            // is not in use.
            if (acpVariables.NoiseCorrection)
            {
                acquisitionHandler.NoiseCorrections = false;
                acquisitionHandler.NoiseCorrectionsAdaptive = false;
            }
            else
            {
                acquisitionHandler.NoiseCorrections = false;
                acquisitionHandler.NoiseCorrectionsAdaptive = acpVariables.NoiseCorrectionsAdaptive;
            }
            acquisitionHandler.MechAttenuation = acpVariables.MechanicalAttenuation;
            acquisitionHandler.ElecAttenuation = acpVariables.ElectricalAttenuation;
            acquisitionHandler.SecondInputAttenuation = acpVariables.SecondInputAttenuation;
            acquisitionHandler.BypassElecAttenuation = acpVariables.ElectricalAttenuationBypass;
            acquisitionHandler.AmplitudeAdjustment = acpVariables.AmplitudeAdjustment;
            acquisitionHandler.FeGain = acpVariables.FeGain;
            acquisitionHandler.FeGainMode = acpVariables.FeGainMode;
            acquisitionHandler.RFInputPowerRange = acpVariables.RFInputPowerRange;
            acquisitionHandler.IFMixACPFilter = acpVariables.UseAcpPath;
            acquisitionHandler.BandLimitExtension = acpVariables.BandLimitExtension;
            // The variables' trigger source is converted twice: once to the handler's trigger type
            // and once to a PXI backplane trigger line.
            acquisitionHandler.TriggerType = ConvertedTriggerSource(acpVariables.TriggerSource);
            acquisitionHandler.PxiBackplaneTriggerLine = Utilities.ConvertToPxiTriggerLine(acpVariables.TriggerSource);
            acquisitionHandler.TriggerLevel = acpVariables.TriggerLevel;
            acquisitionHandler.TriggerSlope = acpVariables.TriggerSlope;
            acquisitionHandler.TriggerDelayState = acpVariables.TriggerDelayState;
            acquisitionHandler.TriggerDelay = acpVariables.TriggerDelay;
            acquisitionHandler.TriggerHoldoff = acpVariables.TriggerHoldoff;
            acquisitionHandler.TriggerHoldoffMode = acpVariables.TriggerHoldoffMode;
            acquisitionHandler.AutoTrigger = acpVariables.TriggerAutoState;
            acquisitionHandler.AutoTriggerTime = acpVariables.TriggerAutoTime;
            acquisitionHandler.FrameTriggerPeriod = acpVariables.FrameTriggerPeriod;
            acquisitionHandler.FrameTriggerSync = acpVariables.FrameTriggerSyncSource;
            acquisitionHandler.FrameTrigOffsetOnce = acpVariables.FrameTriggerOffsetOnce;
            acquisitionHandler.RFBurstTriggerBandwidth = acpVariables.RFBurstTriggerBandwidth;
            acquisitionHandler.RfBurstTriggerLevelType = acpVariables.RFBurstTriggerLevelType;

            // Gate Settings
            acquisitionHandler.GateState = acpVariables.GateState;
            acquisitionHandler.GateMethod = acpVariables.GateMethod;
            acquisitionHandler.GateSource = acpVariables.GateSource;
            acquisitionHandler.GateControl = acpVariables.GateControl;
            acquisitionHandler.GatePolarity = acpVariables.GatePolarity;
            acquisitionHandler.GateDelay = acpVariables.GateDelay;
            acquisitionHandler.GateDuration = acpVariables.GateLength;
            acquisitionHandler.GateLevel = acpVariables.GateLevel;
            acquisitionHandler.GateHoldoff = acpVariables.GateHoldoff;
            acquisitionHandler.GateHoldoffAuto = acpVariables.GateHoldoffAuto;
            acquisitionHandler.GateDelayCompensation =
                MacGateSweptMeasBase.ConvertedGateDelayCompensation(acpVariables.GateDelayCompensation);
            // This override has to come after the earlier FrameTriggerSync assignment. When a sync
            // trace is acquired, the main sweep must not use period-trigger sync from the user
            // setting.
            if (acpVariables.NeedSyncTrace)
            {
                acquisitionHandler.FrameTriggerSync = Agilent.SA.MAC.PhysicsEnums.PeriodTrigSyncSource.None;
            }

            // user signal id
            acquisitionHandler.SignalIdActive = acpVariables.SignalIdActive;

            // *****************************************************************
            // * If source doesn't swep, change to FFT automatically
            // *****************************************************************
            if (!PlatformUtils.LOCanSweep(acpVariables.PlatformDatabase))
            {
                // When the platform LO cannot sweep, FFT is allowed, selected, and the FFT gate
                // length is forced, overriding the sweep mode chosen above.
                acquisitionHandler.SweepAllowFft = true;
                acquisitionHandler.SweepMode = SweepMode.FFT;
                acquisitionHandler.GateLengthFftForced = true;
            }

            // *****************************************************************
            // * Setup SanerView settings
            // *****************************************************************
            acquisitionHandler.UseFastPower = false;

            // *****************************************************************
            // * Setup IF.Dithering and ImageProtection settings
            // *****************************************************************
            acquisitionHandler.IfDithering = acpVariables.IfDithering;
            acquisitionHandler.ImageProtection = acpVariables.ImageProtection;
            acquisitionHandler.ImageProtect = acpVariables.ImageProtect;

            // *****************************************************************
            // * Setting to the active trace
            // *****************************************************************
            acquisitionHandler.ActiveTraceTypes = acpVariables.ActiveTraceType;

            // Change primary state before subsequent changes are applied.
            acquisitionHandler.Setup();
        }

        /// <summary>
        /// Mirrors the main acquisition settings into the noise-correction engine and calls its
        /// Setup. It adds the boundary frequency array, which the acquisition handler does not
        /// receive.
        /// </summary>
        public void SetupNoiseCorrectionEngine(IAcpVariables acpVariables, INoiseCorrectionEngine noiseCorrectionEngine, IUtilitiesWrapper utilitiesWrapper)
        {
            noiseCorrectionEngine.PhysicsSourceLocation = acpVariables.DataSourceLocation;
            noiseCorrectionEngine.PhysicsLocationType = acpVariables.DataSourceLocationType;
            noiseCorrectionEngine.PhysicsSimulationType = acpVariables.DataSourceSimulationType;

            noiseCorrectionEngine.PreSelectorOffset = acpVariables.PreSelectorOffset;
            noiseCorrectionEngine.ResourceLock = acpVariables.ResourceLock;
            noiseCorrectionEngine.ReferenceLevel = acpVariables.ReferenceLevel;
            noiseCorrectionEngine.ScalePerDiv = acpVariables.ScalePerDiv;
            noiseCorrectionEngine.InternalPreAmp = acpVariables.PreAmpMode;
            noiseCorrectionEngine.ResolutionBandwidth = acpVariables.ResolutionBw_IbwSpeed;
            noiseCorrectionEngine.VideoBandwidth = acpVariables.VideoBw_IbwSpeed;
            // Unlike SetupAcquisitionHandler, an unknown filter type falls back to Gaussian here
            // instead of throwing.
            switch (acpVariables.ResolutionBwType)
            {
                case AclrEnum.FilterType.Gaussian:
                    noiseCorrectionEngine.ResolutionBandwidthType = "Gaussian";
                    break;
                case AclrEnum.FilterType.Flattop:
                    noiseCorrectionEngine.ResolutionBandwidthType = "Flattop";
                    break;
                default:
                    noiseCorrectionEngine.ResolutionBandwidthType = "Gaussian";
                    break;
            }
            noiseCorrectionEngine.CenterFrequency = acpVariables.CenterFrequency;
            noiseCorrectionEngine.Span = acpVariables.Span;
            noiseCorrectionEngine.SweepTimeAutoRule = acpVariables.SweepTimeAutoRule;
            noiseCorrectionEngine.DataAmount = acpVariables.DataAmount;
            noiseCorrectionEngine.PhaseNoiseOpt = acpVariables.PhaseNoiseOpt;
            noiseCorrectionEngine.LoMode = utilitiesWrapper.GetLoMode(acpVariables.LOMode, acpVariables.PhaseNoiseOpt, acpVariables.Span, 0, acpVariables.PlatformDatabase);

            noiseCorrectionEngine.AmplitudeAdjustment = acpVariables.AmplitudeAdjustment;

            noiseCorrectionEngine.UseAcpPath = acpVariables.UseAcpPath;
            noiseCorrectionEngine.ElecAttenBypass = acpVariables.ElectricalAttenuationBypass;
            noiseCorrectionEngine.ElectricalAttenuation = acpVariables.ElectricalAttenuation;
            noiseCorrectionEngine.MechanicalAttenuation = acpVariables.MechanicalAttenuation;
            noiseCorrectionEngine.SecondInputAttenuation = acpVariables.SecondInputAttenuation;
            noiseCorrectionEngine.BoundaryFrequencyArray = acpVariables.BoundaryFrequencyArray;

            // Setup only prepares the engine. Noise data is acquired when Execute or
            // SyncPostProcess calls the parameterless Execute while NoisePowAcqNeeded is set.
            noiseCorrectionEngine.Setup();
        }

        /// <summary>
        /// Configures the zero-span sync trace acquisition at the measurement center frequency. It
        /// uses a period trigger synchronized to RF burst with auto trigger as a fallback, and
        /// calls Setup last.
        /// </summary>
        public void SetupGateSyncTraceAcquisitionHandler(IAcpVariables acpVariables, ISASweepAcqHandler gateSyncTraceAcquisitionHandler, IUtilitiesWrapper utilitiesWrapper)
        {
            gateSyncTraceAcquisitionHandler.DataAmount = acpVariables.DataAmount;
            gateSyncTraceAcquisitionHandler.SweepTime = acpVariables.ZeroSpanSweepTime;
            gateSyncTraceAcquisitionHandler.CenterFrequency = acpVariables.CenterFrequency;
            gateSyncTraceAcquisitionHandler.Span = 0.0;
            gateSyncTraceAcquisitionHandler.LowBandSwitchBypass = acpVariables.LowBandSwitchBypass;
            gateSyncTraceAcquisitionHandler.MechAttenuation = acpVariables.MechanicalAttenuation;
            gateSyncTraceAcquisitionHandler.BypassElecAttenuation = acpVariables.ElectricalAttenuationBypass;
            gateSyncTraceAcquisitionHandler.ElecAttenuation = acpVariables.ElectricalAttenuation;
            gateSyncTraceAcquisitionHandler.SecondInputAttenuation = acpVariables.SecondInputAttenuation;
            gateSyncTraceAcquisitionHandler.RFInputPowerRange = acpVariables.RFInputPowerRange;
            // Use Period trigger source for both methods (zero span and IBW span) for each sweep time >= 250 usec. 
            // (for GSM, every 4.133 msec.).
            // In case acquisition FAILS, always fallback to AutoTrigger.
            gateSyncTraceAcquisitionHandler.TriggerType = TriggerSource.Period;
            // Trigger level and slope come from the gate level and gate polarity, not from the
            // main trigger settings.
            gateSyncTraceAcquisitionHandler.TriggerLevel = acpVariables.GateLevel;
            gateSyncTraceAcquisitionHandler.TriggerSlope = ConvertGatePolarityToTriggerSlope(acpVariables.GatePolarity);
            gateSyncTraceAcquisitionHandler.TriggerDelayState = (acpVariables.ZeroSpanStartTime > 0); // Disable TriggerDelay when ZeroSpanStartTime <= 0
            gateSyncTraceAcquisitionHandler.TriggerDelay = acpVariables.ZeroSpanStartTime;
            gateSyncTraceAcquisitionHandler.TraceTimeUsesTriggerDelay = true;
            gateSyncTraceAcquisitionHandler.TriggerHoldoffMode = acpVariables.TriggerHoldoffMode;
            gateSyncTraceAcquisitionHandler.TriggerHoldoff = acpVariables.TriggerHoldoff;
            gateSyncTraceAcquisitionHandler.AutoTrigger = true;   // enable AutoTrigger
            gateSyncTraceAcquisitionHandler.AutoTriggerTime = 1.0;
            gateSyncTraceAcquisitionHandler.FrameTriggerPeriod = acpVariables.FrameTriggerPeriod;
            // The sync acquisition always syncs its period trigger to RF burst, whatever
            // FrameTriggerSyncSource the user chose.
            gateSyncTraceAcquisitionHandler.FrameTriggerSync = PeriodTrigSyncSource.RFBurst;
            gateSyncTraceAcquisitionHandler.FrameTrigOffsetOnce = acpVariables.FrameTriggerOffsetOnce;
            gateSyncTraceAcquisitionHandler.RFBurstTriggerBandwidth = acpVariables.RFBurstTriggerBandwidth;
            gateSyncTraceAcquisitionHandler.RfBurstTriggerLevelType = acpVariables.RFBurstTriggerLevelType;
            gateSyncTraceAcquisitionHandler.TvTriggerLine = acpVariables.TvTriggerLine;
            gateSyncTraceAcquisitionHandler.TvTriggerField = acpVariables.TvTriggerField;
            gateSyncTraceAcquisitionHandler.TvTriggerStandard = acpVariables.TvTriggerStandard;
            gateSyncTraceAcquisitionHandler.GateState = false;
            gateSyncTraceAcquisitionHandler.VideoBW = 5e+07;

            // With a sweeping LO, the user RBW, RBW type and detector are used. Otherwise the RBW
            // is the smaller of the span and MaxIFBW from the platform database, with a Flattop
            // filter and a peak detector. For example, a 25 MHz span with a MaxIFBW of 10 MHz
            // gives a 10 MHz RBW.
            if (PlatformUtils.LOCanSweep(acpVariables.PlatformDatabase))
            {
                gateSyncTraceAcquisitionHandler.ResolutionBW = acpVariables.ResolutionBW;
                gateSyncTraceAcquisitionHandler.ResolutionBWType = acpVariables.ResolutionBWType;
                gateSyncTraceAcquisitionHandler.DetectorMode = acpVariables.DetectorMode;
            }
            else
            {
                gateSyncTraceAcquisitionHandler.ResolutionBW = 
                    Math.Min(acpVariables.Span, acpVariables.PlatformDatabase.SafeGet<double>("MaxIFBW"));
                gateSyncTraceAcquisitionHandler.ResolutionBWType = "Flattop";
                gateSyncTraceAcquisitionHandler.DetectorMode = DetectorMode.Peak;
            }

            gateSyncTraceAcquisitionHandler.PreAmpMode = acpVariables.PreAmpMode;
            gateSyncTraceAcquisitionHandler.IfHighGain = acpVariables.IFGain;
            gateSyncTraceAcquisitionHandler.IfGainAuto = acpVariables.IFGainAuto;
            gateSyncTraceAcquisitionHandler.IFMixACPFilter = false;
            gateSyncTraceAcquisitionHandler.PreSelectorOffset = acpVariables.PreSelectorOffset;
            gateSyncTraceAcquisitionHandler.UsePreSelector = acpVariables.UsePreselector;
            gateSyncTraceAcquisitionHandler.UpdateInterval = 0.0;
            gateSyncTraceAcquisitionHandler.SweepTimeAutoRule = acpVariables.SweepTimeAutoRule;

            #region Apply Period defaults for Sync Trace

            // The period-sync glitch mask uses no high mask, and the low mask is taken from
            // FrameTrigSyncHoldoff.
            gateSyncTraceAcquisitionHandler.FrameTriggerSyncGlichMaskHi = 0.0;
            gateSyncTraceAcquisitionHandler.FrameTriggerSyncGlichMaskLo = acpVariables.FrameTrigSyncHoldoff;
            
            #endregion

            gateSyncTraceAcquisitionHandler.DataSourceSimulationType = acpVariables.DataSourceSimulationType;
            gateSyncTraceAcquisitionHandler.DataSourceLocation = acpVariables.DataSourceLocation;
            gateSyncTraceAcquisitionHandler.DataSourceLocationType = acpVariables.DataSourceLocationType;
            gateSyncTraceAcquisitionHandler.AmplitudeAdjustment = acpVariables.AmplitudeAdjustment;
            gateSyncTraceAcquisitionHandler.ResourceLock = acpVariables.ResourceLock;
            gateSyncTraceAcquisitionHandler.NoiseCorrections = acpVariables.NoiseCorrections;
            gateSyncTraceAcquisitionHandler.ReferenceLevel = acpVariables.ReferenceLevel;
            gateSyncTraceAcquisitionHandler.ScalePerDiv = acpVariables.ScalePerDiv;
            gateSyncTraceAcquisitionHandler.LoMode = utilitiesWrapper.GetLoMode(acpVariables.LOMode, acpVariables.PhaseNoiseOpt, acpVariables.Span, 0, acpVariables.PlatformDatabase);

            // Change primary state before subsequent changes are applied.
            gateSyncTraceAcquisitionHandler.Setup();
        }

        /// <summary>
        /// Configures the zero-span gate view acquisition like the sync one, except that the
        /// trigger follows the gate source and period sync is disabled when a sync trace is in use.
        /// </summary>
        public void SetupGateViewTraceAcquisitionHandler(IAcpVariables acpVariables, ISASweepAcqHandler gateViewTraceAcquisitionHandler, IUtilitiesWrapper utilitiesWrapper)
        {
            gateViewTraceAcquisitionHandler.DataAmount = acpVariables.DataAmount;
            gateViewTraceAcquisitionHandler.SweepTime = acpVariables.ZeroSpanSweepTime;
            gateViewTraceAcquisitionHandler.CenterFrequency = acpVariables.CenterFrequency;
            gateViewTraceAcquisitionHandler.Span = 0.0;
            gateViewTraceAcquisitionHandler.LowBandSwitchBypass = acpVariables.LowBandSwitchBypass;
            gateViewTraceAcquisitionHandler.MechAttenuation = acpVariables.MechanicalAttenuation;
            gateViewTraceAcquisitionHandler.BypassElecAttenuation = acpVariables.ElectricalAttenuationBypass;
            gateViewTraceAcquisitionHandler.ElecAttenuation = acpVariables.ElectricalAttenuation;
            gateViewTraceAcquisitionHandler.SecondInputAttenuation = acpVariables.SecondInputAttenuation;
            gateViewTraceAcquisitionHandler.RFInputPowerRange = acpVariables.RFInputPowerRange;
            // Gate sources without an explicit mapping, including any not listed in
            // ConvertGateSourceToTriggerType, trigger on video.
            gateViewTraceAcquisitionHandler.TriggerType = ConvertGateSourceToTriggerType(acpVariables.GateSource);
            gateViewTraceAcquisitionHandler.TriggerLevel = acpVariables.GateLevel;
            gateViewTraceAcquisitionHandler.TriggerSlope = ConvertGatePolarityToTriggerSlope(acpVariables.GatePolarity);
            gateViewTraceAcquisitionHandler.TriggerDelayState = (acpVariables.ZeroSpanStartTime > 0); // Disable TriggerDelay when ZeroSpanStartTime <= 0
            gateViewTraceAcquisitionHandler.TriggerDelay = acpVariables.ZeroSpanStartTime;
            gateViewTraceAcquisitionHandler.TraceTimeUsesTriggerDelay = true;

            gateViewTraceAcquisitionHandler.TriggerHoldoffMode = acpVariables.TriggerHoldoffMode;
            gateViewTraceAcquisitionHandler.TriggerHoldoff = acpVariables.TriggerHoldoff;
            gateViewTraceAcquisitionHandler.AutoTrigger = true;   // enable AutoTrigger 
            gateViewTraceAcquisitionHandler.AutoTriggerTime = 1.0;
            gateViewTraceAcquisitionHandler.FrameTriggerPeriod = acpVariables.FrameTriggerPeriod;
            // When a sync trace is acquired, the gate view trace does not use period-trigger sync.
            // Otherwise it keeps the user sync source.
            gateViewTraceAcquisitionHandler.FrameTriggerSync = acpVariables.NeedSyncTrace ? PeriodTrigSyncSource.None : acpVariables.FrameTriggerSyncSource;
            gateViewTraceAcquisitionHandler.FrameTrigOffsetOnce = acpVariables.FrameTriggerOffsetOnce;
            gateViewTraceAcquisitionHandler.RFBurstTriggerBandwidth = acpVariables.RFBurstTriggerBandwidth;
            gateViewTraceAcquisitionHandler.RfBurstTriggerLevelType = acpVariables.RFBurstTriggerLevelType;

            gateViewTraceAcquisitionHandler.TvTriggerLine = acpVariables.TvTriggerLine;
            gateViewTraceAcquisitionHandler.TvTriggerField = acpVariables.TvTriggerField;
            gateViewTraceAcquisitionHandler.TvTriggerStandard = acpVariables.TvTriggerStandard;
            gateViewTraceAcquisitionHandler.GateState = false;
            gateViewTraceAcquisitionHandler.VideoBW = 5e+07;

            if (PlatformUtils.LOCanSweep(acpVariables.PlatformDatabase))
            {
                gateViewTraceAcquisitionHandler.ResolutionBW = acpVariables.ResolutionBW;
                gateViewTraceAcquisitionHandler.ResolutionBWType = acpVariables.ResolutionBWType;
                gateViewTraceAcquisitionHandler.DetectorMode = acpVariables.DetectorMode;
            }
            else
            {
                gateViewTraceAcquisitionHandler.ResolutionBW = 
                    Math.Min(acpVariables.Span, acpVariables.PlatformDatabase.SafeGet<double>("MaxIFBW"));
                gateViewTraceAcquisitionHandler.ResolutionBWType = "Flattop";
                gateViewTraceAcquisitionHandler.DetectorMode = DetectorMode.Peak;
            }

            gateViewTraceAcquisitionHandler.PreAmpMode = acpVariables.PreAmpMode;
            gateViewTraceAcquisitionHandler.IfHighGain = acpVariables.IFGain;
            gateViewTraceAcquisitionHandler.IfGainAuto = acpVariables.IFGainAuto;
            gateViewTraceAcquisitionHandler.IFMixACPFilter = false;
            gateViewTraceAcquisitionHandler.PreSelectorOffset = acpVariables.PreSelectorOffset;
            gateViewTraceAcquisitionHandler.UsePreSelector = acpVariables.UsePreselector;
            gateViewTraceAcquisitionHandler.UpdateInterval = 0.0;
            gateViewTraceAcquisitionHandler.SweepTimeAutoRule = acpVariables.SweepTimeAutoRule;
            gateViewTraceAcquisitionHandler.DataSourceSimulationType = acpVariables.DataSourceSimulationType;
            gateViewTraceAcquisitionHandler.DataSourceLocation = acpVariables.DataSourceLocation;
            gateViewTraceAcquisitionHandler.DataSourceLocationType = acpVariables.DataSourceLocationType;
            gateViewTraceAcquisitionHandler.AmplitudeAdjustment = acpVariables.AmplitudeAdjustment;
            gateViewTraceAcquisitionHandler.ResourceLock = acpVariables.ResourceLock;
            gateViewTraceAcquisitionHandler.NoiseCorrections = acpVariables.NoiseCorrections;
            gateViewTraceAcquisitionHandler.ReferenceLevel = acpVariables.ReferenceLevel;
            gateViewTraceAcquisitionHandler.ScalePerDiv = acpVariables.ScalePerDiv;
            gateViewTraceAcquisitionHandler.LoMode = utilitiesWrapper.GetLoMode(acpVariables.LOMode, acpVariables.PhaseNoiseOpt, acpVariables.Span, 0, acpVariables.PlatformDatabase);

            // Change primary state before subsequent changes are applied.
            gateViewTraceAcquisitionHandler.Setup();
        }

        /// <summary>
        /// Gets or creates the RRC filter engine for one channel, then sets it up over the full
        /// IBW-speed trace. It is enabled per channel by RrcFilterState.
        /// </summary>
        public void SetupRrcFilterEngine(Aclr acpMac, IAcpVariables acpVariables, AcpChannelParameters channelParameters, Hashtable rrcFilterEnginesTable)
        {
            // The Hashtable indexer returns null for a missing key, which is what marks a channel
            // seen for the first time.
            var rrcFilterEngine = (IFreqDomainFilterEngine) rrcFilterEnginesTable[channelParameters.Name];
            // A new engine is wired to the Aclr array-manager observer and completion handler
            // before being stored, so each channel name gets exactly one engine and one
            // subscription across repeated Setup calls.
            if (rrcFilterEngine == null)
            {
                var newEngine = new FreqDomainFilterEngine(20001);
                newEngine.AddParentArrayManagerObserver(acpMac.ArrayManagerObserver);
                newEngine.Name = channelParameters.Name;
                rrcFilterEngine = newEngine;
                rrcFilterEngine.Completed += acpMac.RrcFilterEngineCompletedEventHandler;
                rrcFilterEnginesTable.Add(channelParameters.Name, rrcFilterEngine);
            }
            rrcFilterEngine.Enabled = channelParameters.RrcFilterState;
            rrcFilterEngine.CenterFrequency = acpVariables.CenterFrequency;
            rrcFilterEngine.Span = acpVariables.Span;
            rrcFilterEngine.NumberOfPoints = acpVariables.DataAmount;
            rrcFilterEngine.FilterType = FreqDomainFilterEngine.FilterShape.RRC;
            rrcFilterEngine.SymbolRate = channelParameters.IntegBW;
            // The equivalent bandwidth is IntegBW times (ln 2 / 2) squared, about 0.1201 times
            // IntegBW. For a 3.84 MHz channel that is about 461 kHz.
            double equivalentBW = channelParameters.IntegBW * MathUtilities.Square(Math.Log(2) / 2);
            // When the equivalent bandwidth exceeds the RBW, the roll-off is scaled by 1 minus
            // (RBW / equivalent bandwidth) to the fourth power. With alpha 0.22, a 100 kHz RBW and
            // 461 kHz, the ratio is about 0.217, its fourth power about 0.0022, and the roll-off
            // about 0.2195.
            if (equivalentBW > acpVariables.ResolutionBw_IbwSpeed)
            {
                double dFilterAlpha = channelParameters.RrcFilterAlpha *
                                      (1 - Math.Pow((acpVariables.ResolutionBw_IbwSpeed / equivalentBW), 4));
                rrcFilterEngine.RollOffFactor = dFilterAlpha;
            }
            else
            {
                // An RBW at or above the equivalent bandwidth gives zero roll-off.
                rrcFilterEngine.RollOffFactor = 0;
            }
            rrcFilterEngine.Setup();
        }

        /// <summary>
        /// Gets or creates the channel power engine for one channel and configures it to integrate
        /// over the full IBW-speed trace around the channel center.
        /// </summary>
        public void SetupChannelPowerEngine(Aclr acpMac, IAcpVariables acpVariables, AcpChannelParameters channelParameters, Dictionary<string, IChannelPowerEngine> channelPowerEnginesTable)
        {
            IChannelPowerEngine channelPowerEngine;
            // Engines are reused by channel name. A new engine is wired to the Aclr observer and
            // completion handler exactly once, when it is added.
            if (channelPowerEnginesTable.ContainsKey(channelParameters.Name))
            {
                channelPowerEngine = channelPowerEnginesTable[channelParameters.Name];
            }
            else
            {
                channelPowerEngine = new ChannelPowerEngine(channelParameters.Name);
                channelPowerEngine.AddParentArrayManagerObserver(acpMac.ArrayManagerObserver);
                channelPowerEngine.Completed += acpMac.ChannelPowerEngineCompletedEventHandler;
                channelPowerEngine.Name = channelParameters.Name;
                channelPowerEnginesTable.Add(channelParameters.Name, channelPowerEngine);
            }
            // With the RRC filter on, the integration bandwidth is widened by 1 plus alpha, while
            // PsdBW stays at IntegBW. For example, 3.84 MHz with alpha 0.22 integrates over 4.6848
            // MHz.
            double dEquivalentBw = 1;
            if (channelParameters.RrcFilterState)
            {
                dEquivalentBw = 1 + channelParameters.RrcFilterAlpha;
            }
            channelPowerEngine.IbwCenterFrequency = channelParameters.CenterFrequency;
            channelPowerEngine.Enabled = channelParameters.IsEnable;
            // The engine's trace covers the whole acquired span. A 1 GHz center with a 25 MHz span
            // gives 987.5 MHz to 1012.5 MHz.
            channelPowerEngine.TraceStartFrequency = acpVariables.CenterFrequency - acpVariables.Span / 2;
            channelPowerEngine.TraceStopFrequency = acpVariables.CenterFrequency + acpVariables.Span / 2;
            channelPowerEngine.ResolutionBW = acpVariables.ResolutionBw_IbwSpeed;
            channelPowerEngine.IntegrationBW = channelParameters.IntegBW * dEquivalentBw;
            channelPowerEngine.PsdBW = channelParameters.IntegBW;
            channelPowerEngine.NoiseBW = acpVariables.NoiseBandwidth;
            channelPowerEngine.TraceAmpltdUnit = Agilent.SA.MAC.ChannelPowerEngine.AmpltdUnit.DBm;
            channelPowerEngine.VoltsSqToDbmForIQData = 0.0;

            channelPowerEngine.Setup();
        }

        /// <summary>
        /// Starts one acquisition cycle after Setup. Noise data is acquired first when needed, and
        /// per-cycle flags are then reset before either the sync-trace or the main acquisition is
        /// started.
        /// </summary>
        public override void Execute()
        {
            // Check if we are doing noise correction and need to also retrieve noise data
            if (AcpVariables.NoiseCorrection && AcpVariables.NoisePowAcqNeeded)
            {
                NoiseCorrectionEngine.Execute();
                AcpVariables.NoisePowAcqNeeded = false;
            }

            // The noise-correction engine is cleared on every cycle, even when noise correction is
            // off.
            NoiseCorrectionEngine.Clear();

            // With an RF burst trigger, the current trigger level is pushed to the handler again
            // without a full Setup.
            if (AcpVariables.TriggerSource == PhysicsEnums.TriggerSource.RFBurst)
            {
                AcquisitionHandler.TriggerLevel = this.AcpVariables.TriggerLevel;
            }
            // Every channel power engine is marked not done, so results from a previous cycle are
            // not taken as current.
            foreach (KeyValuePair<string, IChannelPowerEngine> keyValuePair in ChannelPowerEnginesTable)
            {
                keyValuePair.Value.IsDone = false;
            }

            // The re-acquisition state is reset before the abort check, so an aborted cycle still
            // starts the next one from the first offset channel.
            ReacqOffsetCount = 0;
            InReacqOffset = false;
            if (IsAborted) return;

            // execute is called the 2nd time with this.AcpVariables.NeedSyncTrace == false
            if (AcpVariables.NeedSyncTrace)
            {
                GateSyncTraceAcquisitionHandler.Execute();
            }
            else
            {
                AcquisitionHandler.Execute();
            }
        }

        /// <summary>
        /// Main post-processing after the full acquisition. It averages each updating trace,
        /// applies noise correction to trace 0, computes channel powers and ACLR, and copies the
        /// results. It then either starts the re-acquisition loop or raises completion, checking
        /// for abort between stages.
        /// </summary>
        public override void PostProcess(Aclr acpMac)
        {
            if (IsAborted) return;

            #region Average trace
            // Each trace averages its own raw copy with its own stored average type, with
            // isAcqCompleted set to true.
            for (int traceNum = 0; traceNum < 3; traceNum++)
            {
                if (AcpVariables.StoredTraceUpdateOn[traceNum])
                {
                    AverageTrace(traceNum, true, AcpArraySegmentVariables.RawDataTraces[traceNum],
                        AcpVariables.StoredDataAmount,
                        AcpVariables.AverageCounter,
                        AcpVariables.AverageNumber,
                        AcpVariables.AverageState,
                        AcpVariables.AverageMode,
                        AcpVariables.StoredAverageType[traceNum]);
                }
            }
            #endregion

            if (IsAborted) return;

            #region Noise correction
            // Noise handling applies only to trace 0, and ActualAveragedTrace is refreshed only
            // when trace 0 is updating.
            if (AcpVariables.StoredTraceUpdateOn[0])
            {
                // The engine corrects AveragedTraces[0] in place before the copy, so the averaged
                // buffer itself holds the corrected data afterwards.
                if (AcpVariables.StoredNoiseCorrectionState)
                {
                    // Noise correction
                    NoiseCorrectionEngine.Execute(AcpVariables.StoredDataAmount, AcpArraySegmentVariables.AveragedTraces[0].InnerObject);
                    AcpArraySegmentVariables.AveragedTraces[0].CopyTo(AcpArraySegmentVariables.ActualAveragedTrace);
                    if (NoiseCorrectionEngine.ErrorStatus.Contains("MissingNoiseData"))
                    {
                        acpMac.LocalErrorStatus.Add("ErrorStatus", true);
                    }
                }
                else if (AcpVariables.NoiseCorrections)
                {
                    // Noise profile
                    AcpArraySegmentVariables.AveragedTraces[0].CopyTo(AcpArraySegmentVariables.ActualAveragedTrace);
                    // The profile is applied to the copy only, so AveragedTraces[0] keeps the
                    // uncorrected average.
                    NoiseCorrectionsHelper.Apply(AcpArraySegmentVariables.ActualAveragedTrace);
                }
                else
                {
                    // Not noise correction
                    AcpArraySegmentVariables.AveragedTraces[0].CopyTo(AcpArraySegmentVariables.ActualAveragedTrace);
                }
            }
            #endregion

            if (IsAborted) return;

            #region Calculation
            // **********************************************************************
            // * Channel power calculations are executed
            // **********************************************************************
            SetupAssistant.CalculateChannelPowerIbwMethod();

            if (IsAborted) return;

            // **********************************************************************
            // * ACLR calculation engine is setup
            // **********************************************************************
            SetupAssistant.SetupAclrEngineIbwMethod(false);

            // Passing false here distinguishes this path from SyncPostProcess, which prepares the
            // ACLR engine with true.
            if (IsAborted) return;

            AcpCalcEngine.Execute();

            // ********************************************************************
            // * Results are copied to storage varialbes
            // ********************************************************************

            acpMac.CopyResults();

            #endregion

            if (IsAborted) return;

            // Results from the IBW-speed trace have already been copied. The queued channels are
            // then re-measured one by one, and completion is raised only after the last one, in
            // ReacqOffsetPostProcess.
            if (ReacqOffsetNumber > 0)
            {
                InReacqOffset = true;
                EngineThread.SignalEvent("ReAcqOffsetSetup");
            }
            else
            {
                acpMac.SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
        }

        // This function is used in IBW method, zero span setting and not peak search method
        public override void SyncPostProcess(Aclr acpMac)
        {

            // Check if we are doing noise correction and need to also retrieve noise data
            if (AcpVariables.StoredNoiseCorrectionState && AcpVariables.NoisePowAcqNeeded)
            {
                // Uses the stored noise-correction state rather than the live NoiseCorrection flag
                // that Execute checks.
                NoiseCorrectionEngine.Execute();
                AcpVariables.NoisePowAcqNeeded = false;
            }

            NoiseCorrectionEngine.Clear();

            // All stored points are taken as valid here, instead of the handler's valid bucket
            // count.
            AcpVariables.StoredNumberOfValidPoints = AcpVariables.StoredDataAmount;
            
            #region Average trace
            for (int traceNum = 0; traceNum < 3; traceNum++)
            {
                if (AcpVariables.StoredTraceUpdateOn[traceNum])
                {
                    // Averaging state is forced off here, so this path passes the raw trace
                    // through in whatever way TraceManipulator handles the non-averaging case.
                    AverageTrace(traceNum, true, AcpArraySegmentVariables.RawDataTraces[traceNum],
                        AcpVariables.StoredDataAmount,
                        AcpVariables.AverageCounter,
                        AcpVariables.AverageNumber,
                        false,
                        AcpVariables.AverageMode,
                        AcpVariables.StoredAverageType[traceNum]);
                }
            }
            #endregion

            #region Noise correction
            if (AcpVariables.StoredTraceUpdateOn[0])
            {
                if (AcpVariables.StoredNoiseCorrectionState)
                {
                    // noise correction
                    NoiseCorrectionEngine.Execute(AcpVariables.StoredDataAmount, AcpArraySegmentVariables.AveragedTraces[0].InnerObject);
                    AcpArraySegmentVariables.AveragedTraces[0].CopyTo(AcpArraySegmentVariables.ActualAveragedTrace);
                    if (NoiseCorrectionEngine.ErrorStatus.Contains("MissingNoiseData"))
                    {
                        acpMac.LocalErrorStatus.Add("ErrorStatus", true);
                    }
                }
                else if (AcpVariables.NoiseCorrections)
                {
                    // noise profile
                    AcpArraySegmentVariables.AveragedTraces[0].CopyTo(AcpArraySegmentVariables.ActualAveragedTrace);
                    NoiseCorrectionsHelper.Apply(AcpArraySegmentVariables.ActualAveragedTrace);
                }
                else
                {
                    // not noise correction
                    AcpArraySegmentVariables.AveragedTraces[0].CopyTo(AcpArraySegmentVariables.ActualAveragedTrace);
                }
            }
            #endregion

            #region Calculation

            // **********************************************************************
            // * Channel power calculations are executed
            // **********************************************************************
            SetupAssistant.CalculateChannelPowerIbwMethod();

            // **********************************************************************
            // * ACLR calculation engine is setup
            // **********************************************************************
            SetupAssistant.SetupAclrEngineIbwMethod(true);

            // Unlike PostProcess, this path has no abort checks and raises neither the
            // re-acquisition loop nor the completed event.
            AcpCalcEngine.Execute();

            // ********************************************************************
            // * Results are copied to storage varialbes
            // ********************************************************************
            acpMac.CopyResults();

            #endregion

        }

        /// <summary>
        /// Thin wrapper that delegates the conversion to Utilities.
        /// </summary>
        private static TriggerSource ConvertedTriggerSource(PhysicsEnums.TriggerSource triggerSource)
        {
            return Utilities.ConvertedTriggerSource(triggerSource);
        }

        /// <summary>
        /// Maps seven gate sources one to one onto trigger sources. Any other value, including
        /// future enum members, becomes a video trigger.
        /// </summary>
        private static TriggerSource ConvertGateSourceToTriggerType(GateSource gateSource)
        {
            switch (gateSource)
            {
                case GateSource.ExtFront:
                    return TriggerSource.ExtFront;
                case GateSource.ExtRear:
                    return TriggerSource.ExtRear;
                case GateSource.Line:
                    return TriggerSource.Line;
                case GateSource.Period:
                    return TriggerSource.Period;
                case GateSource.RFBurst:
                    return TriggerSource.RFBurst;
                case GateSource.ProtChDetEvt:
                    return TriggerSource.ProtChDetEvt;
                case GateSource.ProtFrameEvt:
                    return TriggerSource.ProtFrameEvt;
                default:
                    return TriggerSource.VidHw;
            }
        }

        /// <summary>
        /// Negative polarity gives a negative slope. Positive and any other value give a positive
        /// slope.
        /// </summary>
        private static TriggerSlope ConvertGatePolarityToTriggerSlope(GatePolarity gatePolarity)
        {
            switch (gatePolarity)
            {
                case GatePolarity.Positive:
                    return TriggerSlope.Positive;
                case GatePolarity.Negative:
                    return TriggerSlope.Negative;
                default:
                    return TriggerSlope.Positive;
            }
        }

        /// <summary>
        /// Event handler that only posts "SyncTraceReady" to the engine thread, unless the
        /// measurement is aborted.
        /// </summary>
        public void OnSyncTraceReady(object sender, EventArgs e)
        {
            if (IsAborted) return;
            EngineThread.SignalEvent("SyncTraceReady");
        }

        /// <summary>
        /// Runs after the sync trace arrives. It starts the main acquisition, stores the sync
        /// handler's data in SyncTrace and raises the sync-trace-ready event, stopping at any abort
        /// check.
        /// </summary>
        public void SyncTraceProcess()
        {
            #region Acquisition process

            if (IsAborted) return;

            // Execute normal acquisition for IBW speed
            if (AcquisitionHandler != null)
            {
                // The main acquisition is started before SyncTrace is stored, so the sync data
                // must still be readable from the sync handler at this point.
                AcquisitionHandler.Execute();
            }

            #endregion

            if (IsAborted) return;

            // Acquisition process is completed
            AcpVariables.SyncTrace = GateSyncTraceAcquisitionHandler.ExData.InnerObject;

            // SyncTrace refers to the handler's inner buffer; it is not a separate snapshot.
            if (IsAborted) return;

            AcpMac.InvokeSyncTraceReadyEvent();
        }

        /// <summary>
        /// Event handler that only posts "AcqDone" to the engine thread, unless aborted.
        /// </summary>
        public void OnAcqDone(object sender, EventArgs e)
        {
            if (IsAborted) return;
            EngineThread.SignalEvent("AcqDone");
        }

        /// <summary>
        /// Runs after the main acquisition finishes. It raises trace-ready, then either starts the
        /// gate view acquisition or goes straight to DoAcquisitionPostProcess.
        /// </summary>
        public void AcquisitionTraceProcess()
        {
            if (IsAborted) return;

            AcpMac.InvokeTraceReadyEvent();

            if (IsAborted) return;
            // With a gate view trace, post-processing waits until ZeroSpanTraceProcess has stored
            // that trace.
            if (AcpVariables.NeedZeroSpanTrace)
            {
                GateViewTraceAcquisitionHandler.Execute();
            }
            else
            {
                DoAcquisitionPostProcess();
            }
        }

        /// <summary>
        /// Event handler that only posts "ZeroSpanTraceReady" to the engine thread, unless aborted.
        /// </summary>
        public void OnZeroSpanTraceReady(object sender, EventArgs e)
        {
            if (IsAborted) return;
            EngineThread.SignalEvent("ZeroSpanTraceReady");
        }

        /// <summary>
        /// Stores the gate view trace, raises its event and then continues with the same
        /// post-processing as a run without a gate view.
        /// </summary>
        public void ZeroSpanTraceProcess()
        {

            if (IsAborted) return;

            // Acqusition process is completed
            AcpVariables.ZeroSpanTrace = GateViewTraceAcquisitionHandler.ExData.InnerObject;

            if (IsAborted) return;

            // ** when ReAcqOffset is used, GateViewTrace will be ready multiple times.
            AcpMac.InvokeGateViewTraceReadyEvent();

            if (IsAborted) return;

            // This also runs for every re-acquired channel when a gate view trace is in use,
            // because AcquisitionTraceProcess takes the same path then.
            DoAcquisitionPostProcess();
        }

        /// <summary>
        /// Common end of every main or re-acquisition sweep. It merges status bits, then either
        /// hands off to the re-acquisition stage or loads the sweep into the raw traces and posts
        /// "PostProcIbw".
        /// </summary>
        public void DoAcquisitionPostProcess()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering OnAcqDone", "MacAclr");


            // Only keys not yet in LocalStatusBits are added. A bit already recorded keeps its
            // first value for the rest of the measurement.
            foreach (DictionaryEntry key in AcquisitionHandler.StatusBits)
            {
                if (!(AcpMac.LocalStatusBits.Contains(key.Key)))
                {
                    AcpMac.LocalStatusBits.Add(key.Key, key.Value);
                }
            }
            AcpVariables.StatusBits = AcpMac.LocalStatusBits;

            // During re-acquisition the retuned sweep must not overwrite the raw IBW traces, so
            // the data stays in the handler for ReacqOffsetPostProcess.
            if (InReacqOffset)
            {
                if (IsAborted) return;
                EngineThread.SignalEvent("ReAcqOffsetPostProc");
            }
            else
            {
                // The same sweep is copied into all three raw traces, so the traces differ only in
                // their averaging type.
                AcquisitionHandler.ExData.CopyTo(AcpArraySegmentVariables.RawDataTraces[0].InnerObject);
                AcquisitionHandler.ExData.CopyTo(AcpArraySegmentVariables.RawDataTraces[1].InnerObject);
                AcquisitionHandler.ExData.CopyTo(AcpArraySegmentVariables.RawDataTraces[2].InnerObject);
                // The valid point count comes from the handler's valid bucket count, not from the
                // stored data amount.
                if (AcpArraySegmentVariables.RawDataTraces[0] != null)
                {
                    AcpVariables.StoredNumberOfValidPoints = AcquisitionHandler.NumValidBuckets;
                }

                if (IsAborted) return;

                EngineThread.SignalEvent("PostProcIbw");

                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Exiting  OnAcqDone", "MacAclr");
            }
        }

        /// <summary>
        /// Computes the channel power of the current queued channel from the narrow sweep just
        /// acquired. It writes absolute and relative power into that channel's results, restores
        /// the engines to the IBW-speed settings, then queues the next channel or restores the main
        /// handler and completes.
        /// </summary>
        public void ReacqOffsetPostProcess()
        {

            // ReacqOffsetCount selects the channel, and it matches the index ReacqOffsetSetup used
            // for the sweep.
            AcpChannelParameters channelParameters = (AcpChannelParameters)ReacqOffsetArray[ReacqOffsetCount];

            IFreqDomainFilterEngine rrcFilterEngine = (IFreqDomainFilterEngine)RrcFilterEnginesTable[channelParameters.Name];
            IChannelPowerEngine channelPowerEngine = ChannelPowerEnginesTable[channelParameters.Name];
            AcpChannelResults channelResults = null;
            ArrayList channelResultsTable = AcpVariables.ChannelResultsTable;
            // Finds the result entry whose Name matches the channel and stops at the first match.
            for (int count = 0; count < channelResultsTable.Count; count++)
            {
                channelResults = (AcpChannelResults)channelResultsTable[count];
                if (channelResults.Name == channelParameters.Name)
                {
                    break;
                }
            }

            #region Calculation
            // The engine's trace range becomes the narrow span actually swept, the channel center
            // plus or minus IntegBW times (1 + alpha) over 2. At 1.005 GHz with 3.84 MHz and alpha
            // 0.22, that is 1.0026576 GHz to 1.0073424 GHz.
            double dEquivalentBw = 1;
            if (channelParameters.RrcFilterState)
            {
                dEquivalentBw = 1 + channelParameters.RrcFilterAlpha;
            }
            channelPowerEngine.IbwCenterFrequency = channelParameters.CenterFrequency;
            channelPowerEngine.TraceStartFrequency = channelParameters.CenterFrequency - channelParameters.IntegBW * dEquivalentBw / 2;
            channelPowerEngine.TraceStopFrequency = channelParameters.CenterFrequency + channelParameters.IntegBW * dEquivalentBw / 2;
            channelPowerEngine.ResolutionBW = channelParameters.InfoBW;

            channelPowerEngine.Setup();

            // With the RRC filter on, the narrow sweep is filtered first. The filter engine is
            // retuned to the narrow sweep, run, and then returned to its IBW-speed setup.
            if (rrcFilterEngine.Enabled)
            {
                rrcFilterEngine.CenterFrequency = channelParameters.CenterFrequency;
                rrcFilterEngine.Span = AcquisitionHandler.Span;
                rrcFilterEngine.NumberOfPoints = AcquisitionHandler.DataAmount;
                rrcFilterEngine.FilterOffset = 0;
                // The IBW-speed roll-off is saved from the engine's variables so it can be
                // restored after the narrow filtering.
                double dBackupRollOffFactor = (double) ((FreqDomainFilterEngine)rrcFilterEngine).Variables["RollOffFactor"].Value;
                double dEquivalentPowerBW = channelParameters.IntegBW * MathUtilities.Square(Math.Log(2) / 2);
                // Same roll-off rule as SetupRrcFilterEngine, but with the channel's InfoBW in
                // place of the IBW-speed RBW.
                if (dEquivalentPowerBW > channelParameters.InfoBW)
                {
                    double dFilterAlpha = channelParameters.RrcFilterAlpha * 
                                          (1 - Math.Pow((channelParameters.InfoBW / dEquivalentPowerBW), 4));
                    rrcFilterEngine.RollOffFactor = dFilterAlpha;
                }
                else
                {
                    rrcFilterEngine.RollOffFactor = 0;
                }
                // The sweep is copied into a separate filter input buffer before filtering,
                // leaving the handler data untouched.
                AcquisitionHandler.ExData.CopyTo(AcpArraySegmentVariables.FilterInputTrace);
                rrcFilterEngine.InSpectrumArraySegmentFloat = AcpArraySegmentVariables.FilterInputTrace.InnerObject;

                rrcFilterEngine.ValidSweptPoints = AcquisitionHandler.NumValidBuckets;
                rrcFilterEngine.Setup();
                rrcFilterEngine.Execute();
                channelPowerEngine.TraceDataArraySegmentFloat = rrcFilterEngine.OutSpectrumArraySegmentFloat;
                channelPowerEngine.Execute(typeof(ArraySegmentEx<float>));

                //Recover settings for restart can be avoided. 
                rrcFilterEngine.CenterFrequency = AcpVariables.StoredCenterFrequency;
                rrcFilterEngine.Span = AcpVariables.StoredSpan;
                rrcFilterEngine.NumberOfPoints = AcpVariables.StoredDataAmount;
                // After restoring the stored center and span, the filter is offset by the
                // channel's distance from the stored center. For example, a channel 5 MHz above it
                // gets an offset of 5 MHz.
                rrcFilterEngine.FilterOffset = channelParameters.CenterFrequency - AcpVariables.StoredCenterFrequency;
                rrcFilterEngine.RollOffFactor = dBackupRollOffFactor;
                rrcFilterEngine.Setup();
            }
            else
            {
                // Without the RRC filter, the copied sweep is fed straight to the channel power
                // engine.
                AcquisitionHandler.ExData.CopyTo(AcpArraySegmentVariables.EngineInputTrace);
                channelPowerEngine.TraceDataArraySegmentFloat = AcpArraySegmentVariables.EngineInputTrace.InnerObject;
                channelPowerEngine.Execute(typeof(ArraySegmentEx<float>));
            }
            #endregion

            // **********************************************************************************
            // * Store a result of channel power beauce it cannot be processed after AimChange
            // **********************************************************************************
            if (Double.IsNaN(channelPowerEngine.ChannelPower) || Double.IsInfinity(channelPowerEngine.ChannelPower))
            {
                // A NaN or infinite channel power is recorded as -999.0 for both absolute and
                // relative power.
                channelResults.AbsolutePower = -999.0;
            }
            else
            {
                channelResults.AbsolutePower = channelPowerEngine.ChannelPower;
            }
            if (Double.IsNaN(channelPowerEngine.ChannelPower) || Double.IsInfinity(channelPowerEngine.ChannelPower))
            {
                channelResults.RelativePower = -999.0;
            }
            else
            {
                // Relative power is the channel power minus the reference carrier power held by
                // the setup assistant, in dB. For example, -45 dBm against a 0 dBm carrier gives
                // -45.
                channelResults.RelativePower = channelPowerEngine.ChannelPower -
                                               SetupAssistant.ReferenceCarrierPower;
            }

            // Recover setting of MAC itself
            channelPowerEngine.IbwCenterFrequency = channelParameters.CenterFrequency;
            // Returns the engine to the full stored span and IBW-speed RBW, so later IBW-speed
            // calculations are not left on the narrow range.
            channelPowerEngine.TraceStartFrequency = AcpVariables.StoredCenterFrequency - AcpVariables.StoredSpan / 2;
            channelPowerEngine.TraceStopFrequency = AcpVariables.StoredCenterFrequency + AcpVariables.StoredSpan / 2;
            channelPowerEngine.ResolutionBW = AcpVariables.StoredResolutionBandwidthForIbwSpeed;

            channelPowerEngine.Setup();

            // *****************************************************************************
            // * Judge if a re-acq occurs again 
            // *****************************************************************************
            ReacqOffsetCount++;
            // One more channel is queued, so the next setup is posted and the main handler stays
            // on its narrow settings until after the last channel.
            if (ReacqOffsetCount < ReacqOffsetNumber)
            {
                if (IsAborted) return;
                EngineThread.SignalEvent("ReAcqOffsetSetup");
                return;
            }
            else
            {
                // *****************************************
                // * To recover a condition of main trace
                // ***************************************** 
                AcquisitionHandler.CenterFrequency = AcpVariables.StoredCenterFrequency;
                // The main handler gets back the stored center, span, points, RBW, VBW and filter
                // type before Setup, so the next cycle sweeps the IBW span again.
                AcquisitionHandler.Span = AcpVariables.StoredSpan;
                AcquisitionHandler.DataAmount = AcpVariables.StoredDataAmount;
                AcquisitionHandler.ResolutionBW = AcpVariables.StoredResolutionBandwidthForIbwSpeed;
                AcquisitionHandler.VideoBW = AcpVariables.StoredVideoBandwidthForIbwSpeed;
                switch (AcpVariables.StoredResolutionBandwidthType)
                {
                    case AclrEnum.FilterType.Gaussian:
                        AcquisitionHandler.ResolutionBWType = "Gaussian";
                        break;
                    case AclrEnum.FilterType.Flattop:
                        AcquisitionHandler.ResolutionBWType = "Flattop";
                        break;
                    default:
                        AcquisitionHandler.ResolutionBWType = "Gaussian";
                        break;
                }
                AcquisitionHandler.Setup();

                if (IsAborted) return;

                // Completion is raised only here, after the last queued channel, when
                // re-acquisition was needed.
                AcpMac.SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Engine-thread entry point for the main post-processing. It uses the Aclr instance given
        /// at construction and does nothing if aborted.
        /// </summary>
        public void PostProcessIbwMethod()
        {
            if (IsAborted) return;
            PostProcess(AcpMac);
        }

        /// <summary>
        /// Retunes the main handler to the current queued channel and starts a narrow sweep. It
        /// uses the channel center, its InfoBW and VideoBW, and a span equal to the integration
        /// bandwidth, widened by 1 plus alpha when the RRC filter is on.
        /// </summary>
        public void ReacqOffsetSetup()
        {
            // Source condition is changed to acquire for small(optimized) resolution bandwidth
            AcquisitionHandler.CenterFrequency = ((AcpChannelParameters)ReacqOffsetArray[ReacqOffsetCount]).CenterFrequency;
            // The filter type comes from the channel parameters, and any value other than Gaussian
            // or Flattop falls back to Gaussian.
            AcquisitionHandler.ResolutionBW = ((AcpChannelParameters)ReacqOffsetArray[ReacqOffsetCount]).InfoBW;
            switch (((AcpChannelParameters)ReacqOffsetArray[ReacqOffsetCount]).FilterType)
            {
                case Agilent.SA.MAC.FilterType.Gaussian:
                    AcquisitionHandler.ResolutionBWType = "Gaussian";
                    break;
                case Agilent.SA.MAC.FilterType.Flattop:
                    AcquisitionHandler.ResolutionBWType = "Flattop";
                    break;
                default:
                    AcquisitionHandler.ResolutionBWType = "Gaussian";
                    break;
            }
            if (((AcpChannelParameters)ReacqOffsetArray[ReacqOffsetCount]).RrcFilterState)
            {
                // With the RRC filter on, 3.84 MHz and alpha 0.22 give a span of 4.6848 MHz.
                AcquisitionHandler.Span = ((AcpChannelParameters)ReacqOffsetArray[ReacqOffsetCount]).IntegBW *
                                          (1 + ((AcpChannelParameters)ReacqOffsetArray[ReacqOffsetCount]).RrcFilterAlpha);
            }
            else
            {
                AcquisitionHandler.Span = ((AcpChannelParameters)ReacqOffsetArray[ReacqOffsetCount]).IntegBW;
            }
            AcquisitionHandler.VideoBW = ((AcpChannelParameters)ReacqOffsetArray[ReacqOffsetCount]).VideoBW;
            // The point count is twice the rounded-up ratio IntegBW / InfoBW, plus one. A 3.84 MHz
            // channel at a 30 kHz InfoBW gives 128 and so 257 points.
            int dataAmount = (int)Math.Ceiling(((AcpChannelParameters)ReacqOffsetArray[ReacqOffsetCount]).IntegBW / ((AcpChannelParameters)ReacqOffsetArray[ReacqOffsetCount]).InfoBW) * 2 + 1;
            // The result is clamped to the range 3 to 5001. For example, an InfoBW wider than
            // IntegBW gives a ceiling of 1 and so 3 points.
            if (dataAmount < 3)
            {
                dataAmount = 3;
            }
            if (dataAmount > 5001)
            {
                dataAmount = 5001;
            }
            AcquisitionHandler.DataAmount = dataAmount;


            // Change primary state before subsequent changes are applied.
            AcquisitionHandler.Setup();

            // Setup has to run before Execute so the sweep uses the narrow settings. The finished
            // sweep returns through the acquisition-done path.
            AcquisitionHandler.Execute();

        }

        /// <summary>
        /// Event handler that only posts "NewDataReady" to the engine thread, unless aborted.
        /// </summary>
        public void OnNewDataReady(object sender, EventArgs e)
        {
            if (IsAborted) return;
            EngineThread.SignalEvent("NewDataReady");
        }

        /// <summary>
        /// Handles partial sweep data during the main acquisition. It merges status bits, loads the
        /// data into the raw traces, averages with isAcqCompleted false, applies noise handling and
        /// publishes the traces through AcpVariables before raising the new-data event.
        /// </summary>
        public void PartialDataProcess()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering OnNewDataReady", "MacAclr");

            // Partial data from the narrow re-acquisition sweeps is ignored, so the displayed IBW
            // traces are not overwritten.
            if (InReacqOffset) return;

            if (IsAborted) return;

            // Uses the same first-value-wins merge as DoAcquisitionPostProcess.
            foreach (DictionaryEntry key in AcquisitionHandler.StatusBits)
            {
                if (!(AcpMac.LocalStatusBits.Contains(key.Key)))
                {
                    AcpMac.LocalStatusBits.Add(key.Key, key.Value);
                }
            }
            AcpVariables.StatusBits = AcpMac.LocalStatusBits;

            #region Copy new data

            AcquisitionHandler.ExData.CopyTo(AcpArraySegmentVariables.RawDataTraces[0].InnerObject);
            AcquisitionHandler.ExData.CopyTo(AcpArraySegmentVariables.RawDataTraces[1].InnerObject);
            AcquisitionHandler.ExData.CopyTo(AcpArraySegmentVariables.RawDataTraces[2].InnerObject);
            // When the copied trace is empty, averaging, noise handling and the new-data event are
            // all skipped, but the exit trace message is still written.
            if (AcpArraySegmentVariables.RawDataTraces[0].Length != 0)
            {
                AcpVariables.StoredNumberOfValidPoints = AcquisitionHandler.NumValidBuckets;

                #endregion
                
                #region Average trace
                for (int traceNum = 0; traceNum < 3; traceNum++)
                {
                    if (AcpVariables.StoredTraceUpdateOn[traceNum])
                    {
                        // Averaging here uses the handler's valid bucket count instead of the
                        // stored data amount, so only the points swept so far are folded in.
                        AverageTrace(traceNum, false, AcpArraySegmentVariables.RawDataTraces[traceNum],
                            AcpVariables.StoredNumberOfValidPoints,
                            AcpVariables.AverageCounter,
                            AcpVariables.AverageNumber,
                            AcpVariables.AverageState,
                            AcpVariables.AverageMode,
                            AcpVariables.StoredAverageType[traceNum]);
                    }
                }
                #endregion
                
                #region Noise correction
                // Unlike PostProcess, a missing-noise-data status is not reported to the error
                // status on partial data.
                if (AcpVariables.StoredNoiseCorrectionState)
                {

                    // Noise correction
                    NoiseCorrectionEngine.Execute(AcpVariables.StoredNumberOfValidPoints, AcpArraySegmentVariables.AveragedTraces[0].InnerObject);
                    AcpArraySegmentVariables.AveragedTraces[0].CopyTo(AcpArraySegmentVariables.ActualAveragedTrace);

                }
                else if (AcpVariables.NoiseCorrections)
                {
                    // Noise profile
                    AcpArraySegmentVariables.AveragedTraces[0].CopyTo(AcpArraySegmentVariables.ActualAveragedTrace);
                    NoiseCorrectionsHelper.Apply(AcpArraySegmentVariables.ActualAveragedTrace);
                }
                else
                {
                    // Not noise correction
                    AcpArraySegmentVariables.AveragedTraces[0].CopyTo(AcpArraySegmentVariables.ActualAveragedTrace);
                }
                #endregion
                
                #region Invoke new data event
                // SpectrumTrace uses the noise-handled trace 0, while traces 2 and 3 are published
                // straight from their averaged buffers.
                AcpVariables.SpectrumTrace = AcpArraySegmentVariables.ActualAveragedTrace.InnerObject;
                AcpVariables.SpectrumTrace2 = AcpArraySegmentVariables.AveragedTraces[1].InnerObject;
                AcpVariables.SpectrumTrace3 = AcpArraySegmentVariables.AveragedTraces[2].InnerObject;
                AcpVariables.NumberOfValidPoints = AcpVariables.StoredNumberOfValidPoints;

                if (IsAborted) return;

                AcpMac.InvokeNewDataEvent();
                #endregion

            }


            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Exiting  OnNewDataReady", "MacAclr");

        }

        /// <summary>
        /// Averaging entry point shared by every post-processing path. It passes all arguments
        /// unchanged to TraceManipulator, which works on the shared AcpArraySegmentVariables
        /// buffers.
        /// </summary>
        public void AverageTrace(int traceNum, bool isAcqCompleted, IArraySegmentExWrapper<float> sweptData,
                         int currentValidNumberOfPoints,
                         int averageCount, int averageNumber,
                         bool averageState, Aclr.AverageModeSelection averageMode,
                         Aclr.AverageTypeSelection averageType)
        {
            TraceManipulator.AverageTrace(traceNum, isAcqCompleted, sweptData, currentValidNumberOfPoints, averageCount, averageNumber, averageState, averageMode, averageType);
        }
    }
}
