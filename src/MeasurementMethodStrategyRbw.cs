//**********************************************************************************************
//    MeasScience: Contains measurement implementations, corresponding to the
//    supported SA Mode Meas capabilities
//
//    Routine Name: MeasurementMethodStrategyRbw.cs
//    Description: This is where the measurement is done. It is encapsulated in a public class named MeasurementMethodStrategyRbw.
//                 The methods are overridden based on the scenarios - RBW powerengine.
//
//*********************************************************************************************
using System;
using System.Collections;
using System.Collections.Generic;
using Agilent.SA.Types;
using Agilent.SA.InstInterfaces;
using Agilent.Physics;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.MAC.AclrEnum;
using Agilent.SA.MathLib;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    
    /// <summary>
    /// Measures each ACP channel with its own zero-span acquisition handler and RBW power engine,
    /// both kept in shared hashtables keyed by channel name. Setup creates or reconfigures the pair
    /// for every entry of ChannelParametersTable. Execute then starts the enabled acquisitions.
    /// Once OnRbwPowerEngineDone has counted a completion for every enabled channel, it signals the
    /// engine thread to run PostProcess, which builds channel results, runs the calc engine and
    /// raises the MAC's completed event. IsAborted is tested between stages, so an abort stops the
    /// chain at the next check.
    /// </summary>
    public class MeasurementMethodStrategyRbw : MeasurementMethodStrategy
    {
        // The ACP MAC
        #region Data Members

        public Aclr AcpMac { get; private set; }
        
        // The engine thread Interface
        public IEngineThread EngineThread { get; private set; }

        // The Variables Interface
        public IAcpVariables AcpVariables { get; private set; }

        // The ArraySegment Variables Interface
        public IAcpArraySegmentVariables AcpArraySegmentVariables { get; private set; }

        // The Channel Parameters Table
        public Hashtable ChannelParametersTable { get; private set; }

        // The Setup Assistant interface
        public IAclrCalcSetupAssistant SetupAssistant { get; private set; }

        // The Calc Engine
        public IAclrCalcEngine AcpCalcEngine { get; private set; }

        // The GateView Handler
        public Hashtable ZeroSpanAcquisitionHandlersTable { get; private set; }

        // The RbwPower engine Table
        public Hashtable RbwPowerEnginesTable { get; private set; }

        /// <summary>
        /// Backing field for AveragedRbwResultTable; it stays null until the first read or a single
        /// injection.
        /// </summary>
        private Hashtable _averagedRbwResultTable;

        public Hashtable AveragedRbwResultTable
        {
            // Creates an empty table on first read, so callers of the getter never see null.
            get { return _averagedRbwResultTable ?? (_averagedRbwResultTable = new Hashtable()); }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                // Injection works only once and only before any read, because the getter also
                // creates the table; after any read or earlier set this throws.
                if (_averagedRbwResultTable != null)
                {
                    throw new InvalidOperationException("AveragedRbwResultTable is already injected or constructed.");
                }
                _averagedRbwResultTable = value;
            }
        }

        private EventHandler _rbwPowerEngineCompletedEventHandler;
        /// <summary>
        /// Delegate subscribed to the Completed event of each RBW power engine that
        /// SetupRbwPowerEngine creates. It must be set before the first Setup: engines created
        /// while it is null get nothing subscribed, and a later change does not reach engines that
        /// already exist.
        /// </summary>
        public EventHandler RbwPowerEngineCompletedEventHandler
        {
            get { return _rbwPowerEngineCompletedEventHandler; }
            set { _rbwPowerEngineCompletedEventHandler = value; }
        }

        // Number of the RBW channels that are enabled
        public int NumberOfRbwChannels { get; set; }

        /// <summary>
        /// Number of engine completions in the current run; Execute resets it to 0 and
        /// OnRbwPowerEngineDone raises it under the MAC lock.
        /// </summary>
        public int RbwChannelsCounter { get; set; }

        #endregion

        /// <summary>
        /// Reports this strategy as the RBW method to callers that pick among strategies.
        /// </summary>
        public override MeasurementMethodType MeasurementMethodValue()
        {
            return MeasurementMethodType.RBW;
        }
    
        #region Public Methods and Operators

        /// <summary>
        /// Copies references from the init bundle without null checks; the tables are shared
        /// objects, so entries that Setup adds later are visible to anyone else holding them.
        /// </summary>
        public MeasurementMethodStrategyRbw(InitializeParamsRbw initializeParamsRbw)
        {
            AcpMac = initializeParamsRbw.AcpMac;
            EngineThread = initializeParamsRbw.EngineThread;
            AcpVariables = initializeParamsRbw.AcpVariables;
            AcpArraySegmentVariables = initializeParamsRbw.AcpArraySegmentVariables;
            ChannelParametersTable = initializeParamsRbw.ChannelParametersTable;
            SetupAssistant = initializeParamsRbw.SetupAssistant;
            AcpCalcEngine = initializeParamsRbw.AcpCalcEngine;
            ZeroSpanAcquisitionHandlersTable = initializeParamsRbw.ZeroSpanAcqHandlersTable;
            RbwPowerEnginesTable = initializeParamsRbw.RbwPowerEnginesTable;
        }

        /// <summary>
        /// Only sets the flag and does not stop acquisitions already running. Execute, PostProcess
        /// and OnRbwPowerEngineDone test the flag at their next check, and Setup clears it.
        /// </summary>
        public override void Abort()
        {
            IsAborted = true;
        }

        
        #region Setup

        /// <summary>
        /// Setup for Core Algorithm acquisitions and engines before acquisition execution
        /// </summary>
        /// <param name="acpMac">Aclr MAC</param>
        public override void Setup(Aclr acpMac)
        {
            // Abort flag
            IsAborted = false;

            // Disable all RBW power engines
            foreach (DictionaryEntry rbwPowerEngineKey in RbwPowerEnginesTable)
            {
                // Every engine starts disabled and SetupRbwPowerEngine re-enables only engines of
                // enabled channels. An engine whose key has no entry in ChannelParametersTable
                // therefore stays disabled, and PostProcess skips it.
                var rbwPowerEngine = (IRbwPowerEngine)rbwPowerEngineKey.Value;
                rbwPowerEngine.Enabled = false;
            }

            // RBW channels
            NumberOfRbwChannels = 0;
            // This loop enumerates ChannelParametersTable, so the Add calls the setup helpers make
            // on the handler and engine tables don't disturb this enumerator.
            foreach (DictionaryEntry paramKey in ChannelParametersTable)
            {
                var paramValue = (AcpChannelParameters)paramKey.Value;
                // Both lookups return null the first time a channel is seen; the helpers then
                // create the objects and register them under paramValue.Name.
                var zeroSpanAcqHandler =
                    (ISASweepAcqHandler)ZeroSpanAcquisitionHandlersTable[paramValue.Name];
                var rbwPowerEngine = (IRbwPowerEngine)RbwPowerEnginesTable[paramValue.Name];

                // A channel's handler and engine must exist together or not at all, because the
                // engine is bound to its handler only at the moment the engine is created.
                if (zeroSpanAcqHandler == null && rbwPowerEngine != null)
                {
                    throw new InvalidOperationException("GateViewTraceAcquisitionHandler is null, but RbwPowerEngine exists.");
                }

                if (zeroSpanAcqHandler != null && rbwPowerEngine == null)
                {
                    throw new InvalidOperationException("GateViewTraceAcquisitionHandler exists, but RbwPowerEngine is null.");
                }

                // Setup ZeroSpan Acquisition Handler
                zeroSpanAcqHandler = this.SetupZeroSpanAcquisitionHandler(acpMac, AcpVariables, zeroSpanAcqHandler, paramValue);

                // Setup RBW Power Engine
                this.SetupRbwPowerEngine(rbwPowerEngine, acpMac, zeroSpanAcqHandler, paramValue);

                // One averaged result per channel name, created on first use and kept across later
                // Setup calls.
                AcpAveragedRbwResult averagedRbwResult =
                    (AcpAveragedRbwResult)AveragedRbwResultTable[paramValue.Name];

                if (averagedRbwResult == null)
                {
                    averagedRbwResult = new AcpAveragedRbwResult();
                    AveragedRbwResultTable.Add(paramValue.Name, averagedRbwResult);
                }

                // Power and PSD are reset to 0 on every Setup, so the averaging in PostProcess
                // starts again from this value.
                averagedRbwResult.Power = 0;
                averagedRbwResult.PSD = 0;

                // Disabled channels are still set up but not counted, since only enabled channels
                // execute and report completion. OnRbwPowerEngineDone compares its counter against
                // this count.
                if (paramValue.IsEnable)
                {
                    NumberOfRbwChannels++;
                }
            }

            // Initialize cached traces
            if (AcpArraySegmentVariables.RawDataTraces[0].Length == 0)
            {
                // Runs only while the first raw trace is empty: the three averaged traces are
                // resized to DataAmount and filled with -999. For example, DataAmount 1001 gives
                // three 1001-point traces of -999.
                for (int i = 0; i < 3; ++i)
                {
                    AcpArraySegmentVariables.AveragedTraces[i].Resize(AcpVariables.DataAmount);
                    for (int j = 0; j < AcpArraySegmentVariables.AveragedTraces[i].Length; j++)
                    {
                        AcpArraySegmentVariables.AveragedTraces[i][j] = -999f;
                    }
                }
            }

            // Clear out deepCopy Cloned traces
            for (int i = 0; i < AcpArraySegmentVariables.ActualAveragedTrace.Length; i++)
            {
                // Refilled with -999 on every Setup, at whatever length the trace currently has.
                AcpArraySegmentVariables.ActualAveragedTrace[i] = -999f;
            }
        }

        /// <summary>
        /// Setup Zero Span acquisitions
        /// </summary>
        public ISASweepAcqHandler SetupZeroSpanAcquisitionHandler(Aclr acpMac, IAcpVariables acpVariables,
            ISASweepAcqHandler zeroSpanAcquisitionHandler, AcpChannelParameters channelParameters)
        {
            // On the first call for a channel, the handler is created, given its one-time wiring
            // (array manager observer, IO settings and their replication list) and registered in
            // ZeroSpanAcquisitionHandlersTable under the channel name. Later calls skip this block
            // and only refresh the settings below.
            if (zeroSpanAcquisitionHandler == null)
            {
                zeroSpanAcquisitionHandler = acpMac.CreateZeroSpanAcqHandler();

                zeroSpanAcquisitionHandler.SweepAllowFft = false;
                zeroSpanAcquisitionHandler.AddParentArrayManagerObserver(acpMac.ArrayManagerObserver);
                zeroSpanAcquisitionHandler.UseArraySegmentEx = true;

                zeroSpanAcquisitionHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.ALL;

                acpMac.IoSettings.ApplySettings(zeroSpanAcquisitionHandler.SAInputOutputs);
                acpMac.IoSettings.AddToReplicateList(zeroSpanAcquisitionHandler.SAInputOutputs);

                // The debug name is the channel name with a fixed prefix; a channel named "Ch1"
                // gives "AclrZSpan-Ch1".
                zeroSpanAcquisitionHandler.SAInputOutputs.DebugName = "AclrZSpan-" + channelParameters.Name;
                ZeroSpanAcquisitionHandlersTable.Add(channelParameters.Name, zeroSpanAcquisitionHandler);
            }

            // From here on, every call copies the current measurement variables onto the handler,
            // so changes made between Setup calls reach handlers that already exist.
            zeroSpanAcquisitionHandler.DataSourceLocation = acpVariables.DataSourceLocation;
            zeroSpanAcquisitionHandler.DataSourceLocationType = acpVariables.DataSourceLocationType;
            zeroSpanAcquisitionHandler.DataSourceSimulationType = acpVariables.DataSourceSimulationType;
            zeroSpanAcquisitionHandler.ResourceLock = acpVariables.ResourceLock;

            zeroSpanAcquisitionHandler.ReferenceLevel = acpVariables.ReferenceLevel;
            zeroSpanAcquisitionHandler.ScalePerDiv = acpVariables.ScalePerDiv;

            // not used by Gate View but need to be set.
            zeroSpanAcquisitionHandler.SweepModeAutoRule = Agilent.SA.MAC.PhysicsEnums.SweepModeAutoRule.DynamicRange;
            // For file data sources SweepModeAuto is not touched and keeps whatever value the
            // handler already had.
            if (acpVariables.DataSourceLocationType != Agilent.SA.MAC.PhysicsEnums.LocationType.File)
            {
                zeroSpanAcquisitionHandler.SweepModeAuto = true;
            }

            zeroSpanAcquisitionHandler.UpdateInterval = 0.0;

            zeroSpanAcquisitionHandler.PreSelectorOffset = acpVariables.PreSelectorOffset;
            zeroSpanAcquisitionHandler.DetectorMode = acpVariables.DetectorMode;
            zeroSpanAcquisitionHandler.PreAmpMode = acpVariables.PreAmpMode;

            // Zero Span Acquisition is used for PSD Reference Only (No Calc Engines are added)
            zeroSpanAcquisitionHandler.ResolutionBW = channelParameters.IntegBW;
            zeroSpanAcquisitionHandler.VideoBW = channelParameters.VideoBW;
            // Gaussian and Flattop map to their own names, and any other FilterType falls back to
            // "Gaussian". PostProcess reads this string back to decide on a gate noise-bandwidth
            // correction.
            switch (channelParameters.FilterType)
            {
                case FilterType.Gaussian:
                    zeroSpanAcquisitionHandler.ResolutionBWType = "Gaussian";
                    break;

                case FilterType.Flattop:
                    zeroSpanAcquisitionHandler.ResolutionBWType = "Flattop";
                    break;

                // Flattop is only BW that is valid for GateView for Zoom/EVM and in all LTE cases,
                // Gaussian is OK because SEM is using Avg Peak and IBW is wide for WCDMA/cdma2000/1xEV-DO
                default:
                    zeroSpanAcquisitionHandler.ResolutionBWType = "Gaussian";
                    break;
            }

            // Center frequency, zero span and DataAmount are assigned before the
            // amplitude-correction calls below, which read these values back from the handler.
            zeroSpanAcquisitionHandler.CenterFrequency = channelParameters.CenterFrequency;
            zeroSpanAcquisitionHandler.Span = 0;
            zeroSpanAcquisitionHandler.SweepTime = acpVariables.SweepTime;
            zeroSpanAcquisitionHandler.SweepTimeAutoRule = acpVariables.SweepTimeAutoRule;

            // Zero span acqs only need the preselected acq point
            zeroSpanAcquisitionHandler.DataAmount = acpVariables.DataAmount;

            // displayAmplitudeCorrection: not applicable to RBW method
            zeroSpanAcquisitionHandler.PhaseNoiseOpt = acpVariables.PhaseNoiseOpt;
            zeroSpanAcquisitionHandler.LoMode = acpMac.GetLoMode();
            zeroSpanAcquisitionHandler.LowBandSwitchBypass = acpVariables.LowBandSwitchBypass;
            zeroSpanAcquisitionHandler.UsePreSelector = acpVariables.UsePreselector;
            zeroSpanAcquisitionHandler.NoiseCorrections = acpVariables.NoiseCorrections;

            // Amplitude Correctors setting - set a link between AmpcorHandlers in ACP MAC and ZeroSpanAcq MAC
            acpMac.AmpcorHandler.SetTo(zeroSpanAcquisitionHandler.SweepEngine.AmpcorHandler);
            // The linked correction handler gets the handler's own center frequency, span 0 and
            // point count, so the corrections match this channel's zero-span acquisition.
            zeroSpanAcquisitionHandler.SweepEngine.AmpcorHandler.SetCenterFreqAll(zeroSpanAcquisitionHandler.CenterFrequency);
            zeroSpanAcquisitionHandler.SweepEngine.AmpcorHandler.SetSpanAll(zeroSpanAcquisitionHandler.Span);
            zeroSpanAcquisitionHandler.SweepEngine.AmpcorHandler.SetNumPointsAll(zeroSpanAcquisitionHandler.DataAmount);

            // Set up MPA Amplitude Correction
            acpMac.MPAdapterAmpcorHandler.SetTo(zeroSpanAcquisitionHandler.SweepEngine.MPAdapterAmpcorHandler);
            zeroSpanAcquisitionHandler.SweepEngine.MPAdapterAmpcorHandler.SetCenterFreqAll(zeroSpanAcquisitionHandler.CenterFrequency);
            zeroSpanAcquisitionHandler.SweepEngine.MPAdapterAmpcorHandler.SetSpanAll(zeroSpanAcquisitionHandler.Span);
            zeroSpanAcquisitionHandler.SweepEngine.MPAdapterAmpcorHandler.SetNumPointsAll(zeroSpanAcquisitionHandler.DataAmount);

            // attenuations
            zeroSpanAcquisitionHandler.MechAttenuation = acpVariables.MechanicalAttenuation;
            zeroSpanAcquisitionHandler.ElecAttenuation = acpVariables.ElectricalAttenuation;
            zeroSpanAcquisitionHandler.SecondInputAttenuation = acpVariables.SecondInputAttenuation;
            zeroSpanAcquisitionHandler.BypassElecAttenuation = acpVariables.ElectricalAttenuationBypass;

            // RF Input Range
            zeroSpanAcquisitionHandler.RFInputPowerRange = acpVariables.RFInputPowerRange;

            // This is called after the acpVariables has the measRange properties applied.
            zeroSpanAcquisitionHandler.AmplitudeAdjustment = acpVariables.AmplitudeAdjustment;

            // "Not allow IF MIX ACP filter to be used"
            zeroSpanAcquisitionHandler.IFMixACPFilter = false;

            // trigger
            switch (acpVariables.TriggerSource)
            {
                // Trigger sources not listed in this switch leave TriggerType and its related
                // settings at their previous values. Free copies no level, slope or delay; Line
                // copies slope and delay but no level.
                case PhysicsEnums.TriggerSource.Free:
                    zeroSpanAcquisitionHandler.TriggerType = Agilent.SA.Types.TriggerSource.Free;
                    break;

                case PhysicsEnums.TriggerSource.Line:
                    zeroSpanAcquisitionHandler.TriggerType = Agilent.SA.Types.TriggerSource.Line;
                    zeroSpanAcquisitionHandler.TriggerSlope = acpVariables.TriggerSlope;
                    zeroSpanAcquisitionHandler.TriggerDelay = acpVariables.TriggerDelay;
                    zeroSpanAcquisitionHandler.TriggerDelayState = acpVariables.TriggerDelayState;
                    break;

                case PhysicsEnums.TriggerSource.ExtFront:
                    zeroSpanAcquisitionHandler.TriggerType = Agilent.SA.Types.TriggerSource.ExtFront;
                    zeroSpanAcquisitionHandler.TriggerLevel = acpVariables.TriggerLevel;
                    zeroSpanAcquisitionHandler.TriggerSlope = acpVariables.TriggerSlope;
                    zeroSpanAcquisitionHandler.TriggerDelay = acpVariables.TriggerDelay;
                    zeroSpanAcquisitionHandler.TriggerDelayState = acpVariables.TriggerDelayState;
                    break;

                case PhysicsEnums.TriggerSource.ExtRear:
                    zeroSpanAcquisitionHandler.TriggerType = Agilent.SA.Types.TriggerSource.ExtRear;
                    zeroSpanAcquisitionHandler.TriggerLevel = acpVariables.TriggerLevel;
                    zeroSpanAcquisitionHandler.TriggerSlope = acpVariables.TriggerSlope;
                    zeroSpanAcquisitionHandler.TriggerDelay = acpVariables.TriggerDelay;
                    zeroSpanAcquisitionHandler.TriggerDelayState = acpVariables.TriggerDelayState;
                    break;

                case PhysicsEnums.TriggerSource.RFBurst:
                    zeroSpanAcquisitionHandler.TriggerType = Agilent.SA.Types.TriggerSource.RFBurst;
                    zeroSpanAcquisitionHandler.TriggerLevel = acpVariables.TriggerLevel;
                    zeroSpanAcquisitionHandler.TriggerSlope = acpVariables.TriggerSlope;
                    zeroSpanAcquisitionHandler.TriggerDelay = acpVariables.TriggerDelay;
                    zeroSpanAcquisitionHandler.TriggerDelayState = acpVariables.TriggerDelayState;
                    break;

                // Period and Frame both map to the Period trigger type, and both copy the frame
                // period, offset and sync source.
                case PhysicsEnums.TriggerSource.Period:
                case PhysicsEnums.TriggerSource.Frame:
                    zeroSpanAcquisitionHandler.TriggerType = Agilent.SA.Types.TriggerSource.Period;
                    zeroSpanAcquisitionHandler.FrameTriggerPeriod = acpVariables.FrameTriggerPeriod;
                    zeroSpanAcquisitionHandler.FrameTrigOffsetOnce = acpVariables.FrameTriggerOffsetOnce;
                    zeroSpanAcquisitionHandler.FrameTriggerSync = acpVariables.FrameTriggerSyncSource;
                    break;
            }

            // These auto-trigger, holdoff and RF burst settings are copied for every trigger
            // source, including sources the switch above did not handle.
            zeroSpanAcquisitionHandler.AutoTriggerTime = acpVariables.TriggerAutoTime;
            zeroSpanAcquisitionHandler.AutoTrigger = acpVariables.TriggerAutoState;
            zeroSpanAcquisitionHandler.TriggerHoldoff = acpVariables.TriggerHoldoff;
            zeroSpanAcquisitionHandler.TriggerHoldoffMode = acpVariables.TriggerHoldoffMode;
            zeroSpanAcquisitionHandler.RFBurstTriggerBandwidth = acpVariables.RFBurstTriggerBandwidth;
            zeroSpanAcquisitionHandler.RfBurstTriggerLevelType = acpVariables.RFBurstTriggerLevelType;

            // gate control (must come after trigger level is set)
            if (acpVariables.NeedGateSupport)
            {
                // numAniqClkEdges is 0, so GateDelay ends up equal to acpVariables.GateDelay.
                var numAniqClkEdges = 0.0;

                zeroSpanAcquisitionHandler.GateState = acpVariables.GateState;
                zeroSpanAcquisitionHandler.GateMethod = PhysicsEnums.GateMethod.LO;  // GateMethod.LO is currently the only supported choice
                zeroSpanAcquisitionHandler.GateSource = acpVariables.GateSource;
                zeroSpanAcquisitionHandler.GateControl = acpVariables.GateControl;
                zeroSpanAcquisitionHandler.GatePolarity = acpVariables.GatePolarity;
                zeroSpanAcquisitionHandler.GateDelay = acpVariables.GateDelay + numAniqClkEdges;
                zeroSpanAcquisitionHandler.GateDuration = acpVariables.GateLength;
                zeroSpanAcquisitionHandler.GateLevel = acpVariables.GateLevel;
                zeroSpanAcquisitionHandler.GateHoldoff = acpVariables.GateHoldoff;
                zeroSpanAcquisitionHandler.GateHoldoffAuto = acpVariables.GateHoldoffAuto;

                // for frame/period trigger
                if (acpVariables.GateSource == PhysicsEnums.GateSource.Period)
                {
                    // When the gate source is Period, the frame trigger values are copied even if
                    // the trigger source above was neither Period nor Frame.
                    zeroSpanAcquisitionHandler.FrameTriggerPeriod = acpVariables.FrameTriggerPeriod;
                    zeroSpanAcquisitionHandler.FrameTrigOffsetOnce = acpVariables.FrameTriggerOffsetOnce;
                    zeroSpanAcquisitionHandler.FrameTriggerSync = acpVariables.FrameTriggerSyncSource;
                }
            }

            // Image Protect
            zeroSpanAcquisitionHandler.ImageProtect = acpVariables.ImageProtect;

            // Active Trace types
            zeroSpanAcquisitionHandler.ActiveTraceTypes = acpVariables.ActiveTraceType;

            // setup
            zeroSpanAcquisitionHandler.Setup();

            // The handler is returned because a newly created one is otherwise held only by this
            // local and the table; Setup passes it on to SetupRbwPowerEngine.
            return zeroSpanAcquisitionHandler;
        }

        /// <summary>
        /// Setup RBW Power Engines
        /// </summary>
        public void SetupRbwPowerEngine(IRbwPowerEngine rbwPowerEngine, Aclr acpMac, ISASweepAcqHandler zeroSpanAcqHandler,
            AcpChannelParameters channelParameters)
        {
            // A new engine is created only together with its handler. At creation, its Completed
            // event is hooked to RbwPowerEngineCompletedEventHandler and it is registered by
            // channel name. The handler's Completed event is hooked to the engine, forming the
            // chain acquisition done, engine done, strategy handler. An existing engine keeps the
            // wiring made when it was created.
            if (rbwPowerEngine == null)
            {
                rbwPowerEngine = acpMac.CreateRbwPowerEngine(channelParameters.Name);
                rbwPowerEngine.AddParentArrayManagerObserver(acpMac.ArrayManagerObserver);
                rbwPowerEngine.Completed += RbwPowerEngineCompletedEventHandler;
                RbwPowerEnginesTable.Add(channelParameters.Name, rbwPowerEngine);
                zeroSpanAcqHandler.Completed += rbwPowerEngine.AcqCompletedEventHandler;
                rbwPowerEngine.ZeroSpanAcqHandler = zeroSpanAcqHandler;
            }

            // RBW Powerengine IBW
            rbwPowerEngine.Enabled = channelParameters.IsEnable;
            // The engine's PSD bandwidth is the channel's integration bandwidth, the same value
            // given to the handler as ResolutionBW. Setup is called only after Enabled and PsdBW
            // are assigned.
            rbwPowerEngine.PsdBW = channelParameters.IntegBW;
            rbwPowerEngine.Setup();
        }

        #endregion

        #region Execution

        /// <summary>
        /// Measurement execution after prepared setups are complete.
        /// Must use Next State to allow state machine events to process
        /// else execution will continue.
        /// </summary>
        public override void Execute()
        {
            // Reset before any acquisition starts, so OnRbwPowerEngineDone counts only the
            // completions of this run.
            RbwChannelsCounter = 0;
            foreach (DictionaryEntry acquisitionKey in ZeroSpanAcquisitionHandlersTable)
            {
                var zeroSpanAcqHandler = (ISASweepAcqHandler)acquisitionKey.Value;
                // Update MAC Parameters before MAC math       
                if (AcpVariables.TriggerSource == PhysicsEnums.TriggerSource.RFBurst)
                {
                    // With an RF burst trigger, the current trigger level is pushed to every
                    // handler, enabled or not, before the abort check and before execution.
                    zeroSpanAcqHandler.TriggerLevel =  AcpVariables.TriggerLevel; 
                }
                // An abort ends the loop, so handlers later in the table are never started.
                if (IsAborted)
                {
                    return;
                }
                // A handler runs only when its channel is present and enabled; handlers for
                // channels no longer in ChannelParametersTable are skipped.
                if (ChannelParametersTable.Contains(acquisitionKey.Key)
                    && ((AcpChannelParameters)ChannelParametersTable[acquisitionKey.Key]).IsEnable)
                {
                    zeroSpanAcqHandler.Execute();
                }
            }
        }

        #endregion
        #region Post Process

        /// <summary>
        /// Post-Processing after acquisition data array is finished.
        /// Used for calculations on final trace data.
        /// </summary>
        /// <param name="acpMac">Aclr MAC</param>
        public override void PostProcess(Aclr acpMac)
        {
            // Abort Check
            if (IsAborted)
            {
                return;
            }
            #region Collect HW status bit 
            // Collect HW status bit 
            foreach (DictionaryEntry acquisitionKey in ZeroSpanAcquisitionHandlersTable)
            {
                // This cast needs the concrete SASweepAcqHandler type; a table entry of any other
                // ISASweepAcqHandler implementation throws InvalidCastException here.
                var zeroSpanAcqHandler = (SASweepAcqHandler)acquisitionKey.Value;

                if (ChannelParametersTable.Contains(acquisitionKey.Key)
                    && ((AcpChannelParameters)ChannelParametersTable[acquisitionKey.Key]).IsEnable)
                    {
                        // get issue fixed by gathering hw status bits from zero span acquisition onto ACLR MAC
                        foreach (DictionaryEntry hwKey in zeroSpanAcqHandler.StatusBits)
                        {
                            // The first value seen for a status key wins; the same key from a
                            // later handler, or one already on the MAC, is not overwritten.
                            if (!acpMac.LocalStatusBits.Contains(hwKey.Key))
                            {
                                acpMac.LocalStatusBits.Add(hwKey.Key, hwKey.Value);
                            }
                        }
                    }
            }
            // propagate  collected status bit into ACP variable holder
            AcpVariables.StatusBits = acpMac.LocalStatusBits; 
            #endregion
            // Abort Check
            if (IsAborted)
            {
                return;
            }
            // Each enabled engine adds one result to channelResultsList. idxOfReferenceChannels
            // collects the carrier index of every reference channel, and an index may be null.
            var channelResultsList = new ArrayList();
            var idxOfReferenceChannels = new List<int?>();

            // update results table with newly acquired data
            foreach (DictionaryEntry rbwPowerEngineKey in RbwPowerEnginesTable)
            {
                // powerEngine in an IBW Power Engine
                var rbwPowerEngine = (IRbwPowerEngine)rbwPowerEngineKey.Value;

                // Disabled engines add no result, so channels that are off never reach the calc
                // engine.
                if (rbwPowerEngine.Enabled)
                {
                    // Both lookups depend on the engine's Name matching the channel-name key used
                    // in Setup. A missing entry yields null, and the property reads below then
                    // throw NullReferenceException.
                    var channelParameters = (AcpChannelParameters)ChannelParametersTable[rbwPowerEngine.Name];
                    var averagedRbwResult = (AcpAveragedRbwResult)AveragedRbwResultTable[rbwPowerEngine.Name];

                    var channelResults = new AcpChannelResults();

                    channelResults.Name = (string)rbwPowerEngineKey.Key;
                    channelResults.Enabled = rbwPowerEngine.Enabled;
                    channelResults.IsCarrier = channelParameters.IsCarrier;
                    channelResults.CarrierIndex = channelParameters.CarrierIndex;
                    channelResults.IsReference = channelParameters.IsReference;

                    channelResults.IsCarrierPowerPresent = channelParameters.IsCarrierPowerPresent;
                    channelResults.ContributeToCarrierTotalPower = channelParameters.ContributeToCarrierTotalPower;
                    // The reference type is always Carrier in this method, whatever the channel
                    // settings.
                    channelResults.ReferenceType = AcpReferencePowerKeeper.SpecifyReferenceType.Carrier;

                    // Set block information table to the parameters
                    channelResults.BlockInformationsTable = channelParameters.BlockInformationsTable;
                    
                    // According to extra IntegBW implementation
                    channelResults.IntegBw = channelParameters.IntegBW;

                    if (channelResults.IsReference)
                    {
                        idxOfReferenceChannels.Add(channelResults.CarrierIndex);
                    }

                    // Without averaging, or when the first stored average type is RMS, the
                    // averaged power is just the latest engine result in dB.
                    if (!AcpVariables.AverageState || (int)AcpVariables.StoredAverageType[0] == (int)AverageType.RMS)
                    {
                        // current power
                        averagedRbwResult.Power = rbwPowerEngine.ResultPower;
                    }
                    else
                    {
                        // get power from result and average.
                        var tempPower = Math.Pow(10.0, rbwPowerEngine.ResultPower / 10.0);
                        // Both the new and the previous value are converted from dB to linear
                        // before averaging. For example, -10 dBm becomes 0.1 and -13 dBm about
                        // 0.0501.
                        var prevPower = Math.Pow(10.0, averagedRbwResult.Power / 10.0);
                        double newAvgPower;

                        // In FiniteRepeatFirst mode, once the counter is past the average count,
                        // AverageNumber is passed as the count; in every other case AverageCounter
                        // is passed. For example, AverageNumber 10 with counter 12 passes 10,
                        // while counter 5 passes 5.
                        if (AcpVariables.AverageMode == (int)AverageMode.FiniteRepeatFirst &&
                            AcpVariables.AverageCounter > AcpVariables.AverageNumber)
                        {
                            // Once counter exceeds number of averages, for Finite Repeat Start state the 
                            // averager has put this in LogRepeat Mode, which means it will continue averaging
                            // on top of the last set.
                            newAvgPower = (double)Averaging.NumericAverage(tempPower, prevPower, AcpVariables.AverageNumber);
                        }
                        else
                        {
                            // otherwise, average on the counter to add one set of data at a time.
                            newAvgPower = (double)Averaging.NumericAverage(tempPower, prevPower, AcpVariables.AverageCounter);
                        }

                        // The linear average is converted back to dB before it is stored for the
                        // next pass.
                        averagedRbwResult.Power = 10.0 * Math.Log10(newAvgPower);
                    }
                    
                    // Gate correction in dB. It is added only to the reported absolute values,
                    // never to averagedRbwResult, so it stays out of the averaging history.
                    double extraNoiseBW_outOfDivRatio_dB = 0; 
                    if (AcpVariables.NeedGateSupport)
                    {
                         // Reads back the filter type and bandwidth that
                         // SetupZeroSpanAcquisitionHandler assigned to this channel's handler.
                         string bwFilterType = rbwPowerEngine.ZeroSpanAcqHandler.ResolutionBWType;
                         double bw = rbwPowerEngine.ZeroSpanAcqHandler.ResolutionBW;
                        // in dB the noise BW out of the div ratio of Gaussian 30 k
                        // and 1.23 M Gaussian filters
                        if (bwFilterType == "Gaussian")
                        {
                            // Bandwidths match within 1 Hz: 30000.4 Hz takes 0.237 dB and 1.23 MHz
                            // takes 0.594 dB. Any other bandwidth, a Flattop filter, or no gate
                            // support leaves the correction at 0.
                            if (Math.Abs(bw - 30 * 1e3) < 1) // 30 k
                            {
                                extraNoiseBW_outOfDivRatio_dB = 0.237;
                            }
                            else if (Math.Abs(bw - 1.23 * 1e6) < 1) // 1.23 M
                            {
                                extraNoiseBW_outOfDivRatio_dB = 0.594;
                            }
                        }

                    }
                    // This is the PSD for the actual channel
                    averagedRbwResult.PSD = averagedRbwResult.Power + (10.0 * Math.Log10(1 / channelParameters.IntegBW));

                    // The PSD above is Power minus 10·log10(IntegBW); for example, -10 dBm over
                    // 3.84 MHz gives about -75.84 dBm/Hz, and an IntegBW of 0 makes it infinite.
                    // The absolute power and PSD then add the gate correction on top.
                    channelResults.AbsolutePower = averagedRbwResult.Power + extraNoiseBW_outOfDivRatio_dB;
                    channelResults.AbsolutePsd = averagedRbwResult.PSD + extraNoiseBW_outOfDivRatio_dB;

                    channelResultsList.Add(channelResults);
                }
            }

            foreach (AcpChannelResults channelResults in channelResultsList)
            {
                // Every result shares the same idxOfReferenceChannels list instance. It is
                // assigned only after all channels have been seen, so each result holds the full
                // set.
                channelResults.ReferenceCarrierIndices = idxOfReferenceChannels;
            }

            // The calc engine gets the complete list before its Execute call, so its reference and
            // offset calculations see every enabled channel.
            AcpCalcEngine.ChannelResultsTable = channelResultsList;

            // Abort Check
            if (IsAborted)
            {
                return;
            }

            // Run calc engine to calculate positions for offsets
            // and set power ref and save it in the MAC variable
            AcpCalcEngine.Execute();

            // update setup assistant
            // requirements: needs CalcEngine's results (the reference power).
            ConfigureEngineSetupAssistantRbw();

            // Abort Check
            if (IsAborted)
            {
                return;
            }

            // Copy results to array variables upon completion
            acpMac.CopyResults();

            // Abort Check
            if (IsAborted)
            {
                return;
            }

            // ACP MAC done executing
            acpMac.SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }
        // setting up the setup assistant info
        private void ConfigureEngineSetupAssistantRbw()
        {
            // The reference is always chosen by carrier index in this method.
            SetupAssistant.PowerRefType = AclrPowerRefTypeSelection.CarrierIndex;
            // If several enabled channels are marked as reference, each overwrites the last, so
            // the final one in the table's enumeration order wins. A null CarrierIndex is stored
            // as -1. Power and PSD come directly from the engine's latest result, not from the
            // averaged values.
            foreach (DictionaryEntry rbwPowerEngineKey in RbwPowerEnginesTable)
            {
                var rbwPowerEngine = (IRbwPowerEngine)rbwPowerEngineKey.Value;
                if (rbwPowerEngine.Enabled)
                {
                    var channelParameters =
                        (AcpChannelParameters)ChannelParametersTable[rbwPowerEngine.Name];
                    if (channelParameters.IsReference)
                    {
                        SetupAssistant.ReferenceCarrierIndex = channelParameters.CarrierIndex ?? -1;
                        SetupAssistant.ReferenceCarrierPower = rbwPowerEngine.ResultPower;
                        SetupAssistant.ReferenceCarrierPsd = rbwPowerEngine.ResultPSD;
                    }
                }
            }
        }

        /// <summary>
        /// Synchronous Results Post Processing (not supported by the RBW method)
        /// </summary>
        public override void SyncPostProcess(Aclr acpMac)
        {
            // The RBW method runs only through the asynchronous path of OnRbwPowerEngineDone and
            // PostProcess; any synchronous caller gets this exception.
            throw new InvalidOperationException("Syncronized Post Process is not supported in current method: RBW");
        }

        #endregion
     
        #region Event and eventhandler: Completed/IBWDone

        /// <summary>
        /// EventHandler for when PowerEngine is done executing.
        /// </summary>
        public void OnRbwPowerEngineDone(object source, EventArgs args)
        {
            #region Sync/ReEntry Lock

            // The MAC's lock serializes concurrent completions, so each increment is followed by
            // its comparison with no other completion in between.
            lock (AcpMac.m_lockObj)
            {
                #endregion
                RbwChannelsCounter++;

                // Signals once the count reaches NumberOfRbwChannels; with 3 enabled channels, the
                // third completion sends "PostProcRbw". Because the test is >=, any further
                // completion in the same run signals again, and no signal is sent while aborted.
                if (!IsAborted && RbwChannelsCounter >= NumberOfRbwChannels)
                {
                    // Move on to Post Process
                    EngineThread.SignalEvent("PostProcRbw");
                }
            }
        }


        /// <summary>
        /// implement required interface, however, this is not used by RBW state machine
        /// </summary>
        public void PostProcessRbwMethod()
        {
            // Runs PostProcess using the MAC passed in at construction.
            PostProcess(AcpMac);
        }

        #endregion
    }
    #endregion
}
