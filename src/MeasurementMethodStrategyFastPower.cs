/*
 * Runs an adjacent-channel power measurement by the fast-power method. Setup builds one
 * ChannelInfo per enabled channel, prepares a channel-power engine for each and configures the
 * sweep acquisition handler, and Execute starts the acquisition. OnNewDataReady and OnAcqDone do
 * no processing themselves and only signal named events on the engine thread. PartialDataProcess
 * and AcquisitionTraceProcess copy the handler's data into the raw traces, and PostProcess
 * averages traces and channel power and then drives the setup assistant and calc engine to produce
 * results. The stages share state through AcpVariables and AcpArraySegmentVariables, and most of
 * them check IsAborted, which Abort sets and Setup clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Agilent.SAPhysics.Counts;
using Agilent.SA.Types;
using Agilent.SAPhysics;
using Agilent.SAPhysics.Power;

namespace Agilent.SA.MAC
{
    public class MeasurementMethodStrategyFastPower : MeasurementMethodStrategy
    {
        /// <summary>
        /// Created lazily by the UtilitiesWrapper getter unless a wrapper was injected first.
        /// </summary>
        private IUtilitiesWrapper _utilitiesWrapper;
        private TraceManipulator _traceManipulator;

        public Aclr AcpMac
        {
            get; private set;
        }

        public IEngineThread EngineThread
        {
            get; private set;
        }

        public IAcpVariables AcpVariables
        {
            get; private set;
        }

        public IAcpArraySegmentVariables AcpArraySegmentVariables
        {
            get; private set;
        }

        public Hashtable ChannelParametersTable
        {
            get; private set;
        }

        public IAclrCalcSetupAssistant SetupAssistant
        {
            get; private set;
        }

        public IAclrCalcEngine AcpCalcEngine
        {
            get; private set;
        }

        public Dictionary<string, IChannelPowerEngine> ChannelPowerEnginesTable
        {
            get; private set;
        }

        public Hashtable RrcFilterEnginesTable
        {
            get; private set;
        }

        public ISASweepAcqHandler AcquisitionHandler
        {
            get; private set;
        }

        /// <summary>
        /// Lazy default with one-time injection: a caller may set a wrapper only while none exists,
        /// that is, before the first get. Once the getter has created the default, or a value has
        /// already been set, the setter throws InvalidOperationException. Null throws
        /// ArgumentNullException.
        /// </summary>
        public IUtilitiesWrapper UtilitiesWrapper
        {
            get { return _utilitiesWrapper ?? (_utilitiesWrapper = new UtilitiesWrapper()); }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                if (_utilitiesWrapper != null)
                {
                    throw new InvalidOperationException("UtilitiesWrapper is already created or injected.");
                }

                _utilitiesWrapper = value;
            }
        }

        /// <summary>
        /// Assigned only in the constructor.
        /// </summary>
        public TraceManipulator TraceManipulator
        {
            get { return _traceManipulator; }
            private set { _traceManipulator = value; }
        }

        /// <summary>
        /// Identifies this strategy as the fast-power method.
        /// </summary>
        public override MeasurementMethodType MeasurementMethodValue()
        {
            return MeasurementMethodType.FASTPOWER;
        }

        /// <summary>
        /// Copies every dependency out of the parameter object. The TraceManipulator is built over
        /// the same array-segment variables, so it works on the same object that this class reads
        /// and clears.
        /// </summary>
        public MeasurementMethodStrategyFastPower(InitializeParamsFastPower initializeParamsFastPower)
        {
            AcpMac = initializeParamsFastPower.AcpMac;
            EngineThread = initializeParamsFastPower.EngineThread;
            AcpVariables = initializeParamsFastPower.AcpVariables;
            AcpArraySegmentVariables = initializeParamsFastPower.AcpArraySegmentVariables;
            ChannelParametersTable = initializeParamsFastPower.ChannelParametersTable;
            SetupAssistant = initializeParamsFastPower.SetupAssistant;
            AcpCalcEngine = initializeParamsFastPower.AcpCalcEngine;
            ChannelPowerEnginesTable = initializeParamsFastPower.ChannelPowerEnginesTable;
            AcquisitionHandler = initializeParamsFastPower.AcquisitionHandler;
            TraceManipulator = new TraceManipulator(AcpArraySegmentVariables);
        }

        /// <summary>
        /// Only raises the flag. Work already under way stops at the next IsAborted check in
        /// Execute, PostProcess or the data-processing methods.
        /// </summary>
        public override void Abort()
        {
            IsAborted = true;
            //
            // Leave the ACQ handler to handle the abort.
            //
        }

        /// <summary>
        /// Prepares a new run: builds the channel list, configures engines and the acquisition
        /// handler, then resets the trace buffers.
        /// </summary>
        public override void Setup(Aclr acpMac)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering SetupIbwMethod", "MacAclr");
            // Clears an earlier abort so a new measurement can run.
            IsAborted = false;

            // The first pass counts enabled channels so the ChannelInfo array can be sized
            // exactly. For example, five channels with two disabled give an array of three.
            int enabledChannels = 0;
            foreach (DictionaryEntry entry in ChannelParametersTable)
            {
                var channelParam = (AcpChannelParameters)entry.Value;
                if (channelParam.IsEnable)
                {
                    enabledChannels++;
                }
            }
            var chanInfoStruct = new ChannelInfo[enabledChannels];

            var channelEnabled = 0;
            // The second pass walks the same unchanged table in the same order, so channelEnabled
            // runs 0, 1, 2 over enabled channels only. That index is also passed as each engine's
            // FastPowerChannelIndex, which ties the engine to its slot in the ChannelInfo array.
            foreach (DictionaryEntry entry in ChannelParametersTable)
            {
                var channelParam = (AcpChannelParameters)entry.Value;
                if (channelParam.IsEnable)
                {
                    chanInfoStruct[channelEnabled] = new ChannelInfo();
                    chanInfoStruct[channelEnabled].Bandwidth = channelParam.IntegBW;
                    SetupChannelPowerEngine(ref chanInfoStruct[channelEnabled], channelParam, AcpVariables.CenterFrequency, acpMac, AcpVariables, ChannelPowerEnginesTable, channelEnabled);
                    channelEnabled++;
                }
            }

            // The channel array must be on the handler before SetupAcquisitionHandler runs,
            // because that method ends by calling the handler's Setup.
            AcquisitionHandler.ChannelInfo = chanInfoStruct;
            SetupAcquisitionHandler(AcpVariables, AcquisitionHandler, UtilitiesWrapper);
            TraceManipulator.Initialize();
            //
            // Clear all arrays
            //
            for (int i = 0; i < 3; i++)
            {
                // Each of the three trace slots is emptied if allocated; null slots are skipped.
                if (AcpArraySegmentVariables.LinAcquiredTraces[i] != null) { AcpArraySegmentVariables.LinAcquiredTraces[i].Clear(); }
                if (AcpArraySegmentVariables.LinSummedTraces[i] != null) { AcpArraySegmentVariables.LinSummedTraces[i].Clear(); }
                if (AcpArraySegmentVariables.LinAveragedTraces[i] != null) { AcpArraySegmentVariables.LinAveragedTraces[i].Clear(); }

                // Averaged traces are not emptied but filled with -999, and only for traces whose
                // update flag is on, so a trace with updates off keeps its previous values.
                if (AcpArraySegmentVariables.AveragedTraces[i] != null)
                    if (AcpVariables.TraceUpdateOn[i])
                    {
                        for (int j = 0; j < AcpArraySegmentVariables.AveragedTraces[i].Length; j++)
                        {
                            AcpArraySegmentVariables.AveragedTraces[i][j] = -999.0f;
                        }
                    }

                if (AcpArraySegmentVariables.RawDataTraces[i] != null) { AcpArraySegmentVariables.RawDataTraces[i].Clear(); }
            }

            // Same -999 fill for the combined averaged trace, governed by trace 0's update flag
            // because this trace is later copied from AveragedTraces[0].
            if (AcpArraySegmentVariables.ActualAveragedTrace != null)
                if (AcpVariables.TraceUpdateOn[0])
                {
                    for (int i = 0; i < AcpArraySegmentVariables.ActualAveragedTrace.Length; i++)
                    {
                        AcpArraySegmentVariables.ActualAveragedTrace[i] = -999.0f;
                    }
                }

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Exiting  SetupIbwMethod", "MacAclr");
        }

        /// <summary>
        /// Copies the measurement settings from acpVariables onto the acquisition handler and ends
        /// by calling its Setup, so every property assigned here must come before that call.
        /// </summary>
        public void SetupAcquisitionHandler(IAcpVariables acpVariables, ISASweepAcqHandler acquisitionHandler, IUtilitiesWrapper utilitiesWrapper)
        {
            acquisitionHandler.DataSourceLocation = acpVariables.DataSourceLocation;
            acquisitionHandler.DataSourceLocationType = acpVariables.DataSourceLocationType;
            acquisitionHandler.DataSourceSimulationType = acpVariables.DataSourceSimulationType;
            acquisitionHandler.ResourceLock = acpVariables.ResourceLock;

            acquisitionHandler.ReferenceLevel = acpVariables.ReferenceLevel;
            acquisitionHandler.ScalePerDiv = acpVariables.ScalePerDiv;

            // ACPR always need spectrum trace for single-trace scenario
            acquisitionHandler.IncludeSpectrumTrace = true;

            // Sweep mode is left untouched for file data sources; only other source types switch
            // SweepModeAuto on.
            acquisitionHandler.SweepModeAutoRule = PhysicsEnums.SweepModeAutoRule.DynamicRange;
            if (acpVariables.DataSourceLocationType != PhysicsEnums.LocationType.File)
            {
                acquisitionHandler.SweepModeAuto = true;
            }

            acquisitionHandler.PreSelectorOffset = acpVariables.PreSelectorOffset;

            acquisitionHandler.DetectorMode = acpVariables.DetectorMode;
            acquisitionHandler.PreAmpMode = acpVariables.PreAmpMode;

            acquisitionHandler.ResolutionBW = acpVariables.ResolutionBW;
            acquisitionHandler.RbwMode = acpVariables.FpowRbwMode;

            acquisitionHandler.MeasurementMethod = Agilent.Physics.PowerMeasurementMethod.Ibw;

            // Only Gaussian and Flattop map to a handler name. Any other filter type throws before
            // the remaining settings are applied, leaving the handler partly configured.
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

            acquisitionHandler.CenterFrequency = acpVariables.CenterFrequency;
            acquisitionHandler.Span = acpVariables.Span;
            acquisitionHandler.SweepTime = acpVariables.SweepTime;
            acquisitionHandler.SweepTimeAutoRule = acpVariables.SweepTimeAutoRule;
            acquisitionHandler.DataAmount = acpVariables.DataAmount;

            acquisitionHandler.PhaseNoiseOpt = acpVariables.PhaseNoiseOpt;
            // The LO mode is derived from the requested mode, phase-noise option, span and
            // platform rather than copied directly.
            acquisitionHandler.LoMode = utilitiesWrapper.GetLoMode(acpVariables.LOMode,
                                        acpVariables.PhaseNoiseOpt,
                                        acpVariables.Span,
                                        AcquisitionTech.SCREEN_TECHNOLOGY,
                                        acpVariables.PlatformDatabase);
            acquisitionHandler.FftOverlapRatio = acpVariables.FftOverlapRatio;
            acquisitionHandler.LowBandSwitchBypass = acpVariables.LowBandSwitchBypass;
            acquisitionHandler.UsePreSelector = acpVariables.UsePreselector;
            // Noise correction is on if either of the two flags is set.
            acquisitionHandler.NoiseCorrections = acpVariables.NoiseCorrection || acpVariables.NoiseCorrections;
            acquisitionHandler.MechAttenuation = acpVariables.MechanicalAttenuation;
            acquisitionHandler.ElecAttenuation = acpVariables.ElectricalAttenuation;
            acquisitionHandler.SecondInputAttenuation = acpVariables.SecondInputAttenuation;
            acquisitionHandler.BypassElecAttenuation = acpVariables.ElectricalAttenuationBypass;
            acquisitionHandler.AmplitudeAdjustment = acpVariables.AmplitudeAdjustment;
            acquisitionHandler.FeGain = acpVariables.FeGain;
            acquisitionHandler.FeGainMode = acpVariables.FeGainMode;
            acquisitionHandler.RFInputPowerRange = acpVariables.RFInputPowerRange;
            acquisitionHandler.IFMixACPFilter = acpVariables.UseAcpPath;
            acquisitionHandler.IFGainOffset = acpVariables.IFGainOffset;

            // One trigger source feeds two settings: the trigger type and the PXI backplane
            // trigger line.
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
            acquisitionHandler.GateDelayCompensation = MacGateSweptMeasBase.ConvertedGateDelayCompensation(acpVariables.GateDelayCompensation);
            // Placed after FrameTriggerSync is assigned so that, when a sync trace is needed, None
            // overrides the configured sync source.
            if (acpVariables.NeedSyncTrace == true)
            {
                acquisitionHandler.FrameTriggerSync = PhysicsEnums.PeriodTrigSyncSource.None;
            }
            acquisitionHandler.SignalIdActive = acpVariables.SignalIdActive;

            // On platforms whose LO cannot sweep, FFT sweeping is forced, on top of the automatic
            // sweep mode chosen above.
            if (!Utils.PlatformUtils.LOCanSweep(acpVariables.PlatformDatabase))
            {
                acquisitionHandler.SweepAllowFft = true;
                acquisitionHandler.SweepMode = PhysicsEnums.SweepMode.FFT;
                acquisitionHandler.GateLengthFftForced = true;
            }

            acquisitionHandler.UseFastPower = true;
            acquisitionHandler.ImageProtect = acpVariables.ImageProtect;
            acquisitionHandler.ActiveTraceTypes = acpVariables.ActiveTraceType;
            acquisitionHandler.Setup();
        }

        /// <summary>
        /// Fills in one ChannelInfo and prepares the matching channel-power engine. It reuses the
        /// engine already stored under the channel's name, or else creates, wires and stores a new
        /// one.
        /// </summary>
        public void SetupChannelPowerEngine(ref ChannelInfo channel, AcpChannelParameters channelParameters, double centerFrequency, Aclr acpMac, IAcpVariables acpVariables, Dictionary<string, IChannelPowerEngine> channelPowerEnginesTable, int powerIndex = 0)
        {
            // Offset is relative to the measurement center. For example, a channel at 1005 MHz
            // with a 1000 MHz center gives +5 MHz.
            channel.OffsetFrequency = channelParameters.CenterFrequency - centerFrequency;

            // RRC filtering, with its alpha, is used only when the channel requests it; otherwise
            // the channel has no filter.
            if (channelParameters.RrcFilterState)
            {
                channel.FilterType = Agilent.Physics.PowerChannelFilterType.Rrc;
                channel.FilterAlpha = channelParameters.RrcFilterAlpha;
            }
            else
            {
                channel.FilterType = Agilent.Physics.PowerChannelFilterType.None;
            }

            IChannelPowerEngine channelPowerEngine;
            if (channelPowerEnginesTable.ContainsKey(channelParameters.Name))
            {
                channelPowerEngine = channelPowerEnginesTable[channelParameters.Name];
            }
            else
            {
                // The observer and Completed handler are attached only when the engine is created,
                // so reusing the engine on later setups does not attach the handler twice.
                channelPowerEngine = new ChannelPowerEngine(channelParameters.Name);
                channelPowerEngine.AddParentArrayManagerObserver(acpMac.ArrayManagerObserver);
                channelPowerEngine.Completed += acpMac.ChannelPowerEngineCompletedEventHandler;
                channelPowerEngine.Name = channelParameters.Name;
                channelPowerEnginesTable.Add(channelParameters.Name, channelPowerEngine);
            }

            // The settings below are applied on every call, so a reused engine picks up changed
            // frequencies and bandwidths.
            channel.Function = Agilent.Physics.PowerRequestFunction.Normal;
            channelPowerEngine.IbwCenterFrequency = channelParameters.CenterFrequency;
            channelPowerEngine.Enabled = channelParameters.IsEnable;
            // Trace edges are center ± half span. For example, a 1 GHz center with a 10 MHz span
            // gives 995 MHz to 1005 MHz.
            channelPowerEngine.TraceStartFrequency = acpVariables.CenterFrequency - (acpVariables.Span / 2);
            channelPowerEngine.TraceStopFrequency = acpVariables.CenterFrequency + (acpVariables.Span / 2);
            channelPowerEngine.ResolutionBW = acpVariables.ResolutionBw_IbwSpeed;
            channelPowerEngine.IntegrationBW = channelParameters.IntegBW * 1.0;
            channelPowerEngine.PsdBW = channelParameters.IntegBW;
            channelPowerEngine.NoiseBW = acpVariables.NoiseBandwidth;
            channelPowerEngine.TraceAmpltdUnit = ChannelPowerEngine.AmpltdUnit.DBm;
            channelPowerEngine.VoltsSqToDbmForIQData = 0;

            // Position among enabled channels, matching this channel's index in the ChannelInfo
            // array built by Setup.
            channelPowerEngine.FastPowerChannelIndex = powerIndex;

            channelPowerEngine.Setup();
        }

        public override void Execute()
        {
            // For RF-burst triggering the trigger level is pushed again, so the handler uses the
            // value current at execution time rather than the one copied during Setup.
            if (AcpVariables.TriggerSource == PhysicsEnums.TriggerSource.RFBurst)
            {
                AcquisitionHandler.TriggerLevel = AcpVariables.TriggerLevel;
            }

            // Done flags are reset before the abort check, so they are cleared even when the run
            // is skipped.
            foreach (var pair in ChannelPowerEnginesTable)
            {
                pair.Value.IsDone = false;
            }

            if (IsAborted)
            {
                return;
            }

            AcquisitionHandler.Execute();
        }

        /// <summary>
        /// Final processing after a complete acquisition. It averages the stored traces as
        /// completed, averages channel power, then computes channel power, sets up and runs the
        /// ACLR calc engine, and copies results. IsAborted is checked between stages, and the
        /// completed event fires only if no abort occurred.
        /// </summary>
        public override void PostProcess(Aclr acpMac)
        {
            if (IsAborted)
            {
                return;
            }

            // Each of the three traces is averaged only if its stored update flag is on, using the
            // stored data amount as the point count.
            for (int i = 0; i < 3; i++)
                if (AcpVariables.StoredTraceUpdateOn[i])
                    AverageTrace(i, true, AcpArraySegmentVariables.RawDataTraces[i],
                                          AcpVariables.StoredDataAmount,
                                          AcpVariables.AverageCounter,
                                          AcpVariables.AverageNumber,
                                          AcpVariables.AverageState,
                                          AcpVariables.AverageMode,
                                          AcpVariables.StoredAverageType[i]);
            // For average on, minhold and maxhold.
            if (AcpVariables.StoredTraceUpdateOn[0])
            {
                AcpArraySegmentVariables.AveragedTraces[0].CopyTo(AcpArraySegmentVariables.ActualAveragedTrace);
            }
            
            // ChannelPowerRaw from the latest acquisition is folded into the running ChannelPower
            // average; see AverageChannelPower for the arithmetic.
            AcpVariables.ChannelPower = AverageChannelPower(AcpVariables.ChannelPowerRaw, AcpVariables.ChannelPower, AcpVariables.AverageCounter, AcpVariables.AverageNumber, AcpVariables.AverageState);

            if (IsAborted)
            {
                return;
            }

            // Fast-power variant of the channel-power calculation; SyncPostProcess uses the IBW
            // one instead.
            SetupAssistant.CalculateChannelPowerFastPowerMethod();

            if (IsAborted)
            {
                return;
            }
            SetupAssistant.SetupAclrEngineIbwMethod(false);
            if (IsAborted)
            {
                return;
            }
            AcpCalcEngine.Execute();
            // Results are copied even if an abort arrives while the calc engine runs; only the
            // completed event is suppressed.
            acpMac.CopyResults();
            if (!IsAborted)
            acpMac.SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Synchronous variant with no abort checks. Every point of the stored data amount counts
        /// as valid, and traces are averaged with averageState passed as false. Channel power is
        /// computed by the IBW method before the calc engine runs and results are copied. No
        /// completed event is raised here.
        /// </summary>
        public override void SyncPostProcess(Aclr acpMac)
        {
            AcpVariables.StoredNumberOfValidPoints = AcpVariables.StoredDataAmount;
            for (int i = 0; i < 3; i++)
            {
                if (AcpVariables.StoredTraceUpdateOn[i])
                {
                    AverageTrace(i, true, AcpArraySegmentVariables.RawDataTraces[i],
                        AcpVariables.StoredDataAmount,
                        AcpVariables.AverageCounter,
                        AcpVariables.AverageNumber,
                        false,
                        AcpVariables.AverageMode,
                        AcpVariables.StoredAverageType[i]);
                }
            }
            SetupAssistant.CalculateChannelPowerIbwMethod();
            SetupAssistant.SetupAclrEngineIbwMethod(true);
            AcpCalcEngine.Execute();
            acpMac.CopyResults();
        }

        static Agilent.SA.Types.TriggerSource ConvertedTriggerSource(PhysicsEnums.TriggerSource triggerSource)
        {
            return Utilities.ConvertedTriggerSource(triggerSource);
        }

        /// <summary>
        /// Does no processing on the calling thread; it only signals AcqDone to the engine thread,
        /// and does nothing once aborted.
        /// </summary>
        public void OnAcqDone(object sender, EventArgs e)
        {
            if (!IsAborted)
            {
                EngineThread.SignalEvent("AcqDone");
            }
        }

        /// <summary>
        /// Raises the trace-ready event and then copies the acquisition results. The abort flag is
        /// checked again after the event, so an abort raised during it stops the copy.
        /// </summary>
        public void AcquisitionTraceProcess()
        {
            if (IsAborted)
            {
                return;
            }
            AcpMac.InvokeTraceReadyEvent();
            if (IsAborted)
            {
                return;
            }
            DoAcquisitionPostProcess();
        }

        public void DoAcquisitionPostProcess()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering OnAcqDone", "MacAclr");

            // Status bits from the handler are merged without overwriting: a key already in
            // LocalStatusBits keeps its existing value.
            foreach (DictionaryEntry de in AcquisitionHandler.StatusBits)
            {
                if (!AcpMac.LocalStatusBits.Contains(de.Key))
                {
                    AcpMac.LocalStatusBits.Add(de.Key, de.Value);
                }
            }
            AcpVariables.StatusBits = AcpMac.LocalStatusBits;

            // Only raw trace 0 receives the final data here. If it is not allocated, nothing is
            // copied and the valid-point count is set to zero.
            if (AcpArraySegmentVariables.RawDataTraces[0] != null)
            {
                AcquisitionHandler.ExData.CopyTo(AcpArraySegmentVariables.RawDataTraces[0].InnerObject);
                if (AcpArraySegmentVariables.RawDataTraces[0] != null)
                {
                    AcpVariables.StoredNumberOfValidPoints = AcquisitionHandler.NumValidBuckets;
                }
            }
            else
            {
                // Discovered while investigating crash with empty ACQ.
                AcpVariables.StoredNumberOfValidPoints = 0;
            }

            if (AcquisitionHandler.ChannelPower != null)
            {
                // ChannelPowerRaw is reallocated only when it is missing or has a different
                // length, then overwritten. A null handler result leaves the previous values in
                // place.
                if (AcpVariables.ChannelPowerRaw == null || AcpVariables.ChannelPowerRaw.Length != AcquisitionHandler.ChannelPower.Length)
                {
                    AcpVariables.ChannelPowerRaw = new double[AcquisitionHandler.ChannelPower.Length];
                }

                Array.Copy(AcquisitionHandler.ChannelPower, AcpVariables.ChannelPowerRaw, AcquisitionHandler.ChannelPower.Length);
            }

            // The hand-off to post-processing is skipped once aborted.
            if (!IsAborted)
            {
                EngineThread.SignalEvent("PostProcFastPower");
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Exiting  OnAcqDone", "MacAclr");
            }
        }

        /// <summary>
        /// Entry point for the post-processing stage; returns without doing work when aborted.
        /// </summary>
        public void PostProcessFastPowerMethod()
        {
            if (IsAborted)
            {
                return;
            }
            PostProcess(AcpMac);
        }

        /// <summary>
        /// Like OnAcqDone, it only signals the engine thread, here with NewDataReady.
        /// </summary>
        public void OnNewDataReady(object sender, EventArgs e)
        {
            if (!IsAborted)
            {
                EngineThread.SignalEvent("NewDataReady");
            }
        }

        /// <summary>
        /// Handles partial data. It copies the same handler buffer into all three raw traces,
        /// averages each enabled trace as not yet completed, publishes the averaged traces as
        /// spectrum traces and raises the new-data event.
        /// </summary>
        public void PartialDataProcess()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering OnNewDataReady", "MacAclr");
            if (IsAborted)
            {
                return;
            }

            foreach (DictionaryEntry de in AcquisitionHandler.StatusBits)
            {
                if (!AcpMac.LocalStatusBits.Contains(de.Key))
                {
                    AcpMac.LocalStatusBits.Add(de.Key, de.Value);
                }
            }
            AcpVariables.StatusBits = AcpMac.LocalStatusBits;

            // All three raw traces receive identical data; they differ only through their update
            // flags and average types during averaging.
            AcquisitionHandler.ExData.CopyTo(AcpArraySegmentVariables.RawDataTraces[0].InnerObject);
            AcquisitionHandler.ExData.CopyTo(AcpArraySegmentVariables.RawDataTraces[1].InnerObject);
            AcquisitionHandler.ExData.CopyTo(AcpArraySegmentVariables.RawDataTraces[2].InnerObject);

            // With trace 0 empty, nothing past the copy is done, so no new-data event is raised.
            if (AcpArraySegmentVariables.RawDataTraces[0].Length != 0)
            {
                AcpVariables.StoredNumberOfValidPoints = AcquisitionHandler.NumValidBuckets;
                for (int i = 0; i < 3; i++)
                    if (AcpVariables.StoredTraceUpdateOn[i])
                        AverageTrace(i, false, AcpArraySegmentVariables.RawDataTraces[i],
                                               AcpVariables.StoredNumberOfValidPoints,
                                                   AcpVariables.AverageCounter,
                                                   AcpVariables.AverageNumber,
                                                   AcpVariables.AverageState,
                                                   AcpVariables.AverageMode,
                                                   AcpVariables.StoredAverageType[i]);

                AcpArraySegmentVariables.AveragedTraces[0].CopyTo(AcpArraySegmentVariables.ActualAveragedTrace);
                AcpVariables.SpectrumTrace = AcpArraySegmentVariables.ActualAveragedTrace.InnerObject;
                AcpVariables.SpectrumTrace2 = AcpArraySegmentVariables.AveragedTraces[1].InnerObject;
                AcpVariables.SpectrumTrace3 = AcpArraySegmentVariables.AveragedTraces[2].InnerObject;

                // The published point count follows the handler's valid buckets, which can be
                // fewer than the stored data amount during a partial update.
                AcpVariables.NumberOfValidPoints = AcpVariables.StoredNumberOfValidPoints;

                if (!IsAborted)
                {
                    AcpMac.InvokeNewDataEvent();
                }
            }

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Exiting  OnNewDataReady", "MacAclr");
        }

        /// <summary>
        /// Passes all arguments unchanged to TraceManipulator.AverageTrace.
        /// </summary>
        public void AverageTrace(int traceNum, bool isAcqCompleted, IArraySegmentExWrapper<float> sweptData, int
            currentValidNumberOfPoints, int averageCount, int averageNumber, bool averageState, Aclr.AverageModeSelection averageMode,
            Aclr.AverageTypeSelection averageType)
        {
            TraceManipulator.AverageTrace(traceNum, isAcqCompleted, sweptData, currentValidNumberOfPoints,
                averageCount,
                averageNumber, averageState, averageMode,
                averageType);
        }

        /// <summary>
        /// Averages channel powers in linear power rather than in dB and returns dst, which may be
        /// a newly allocated array. A null src returns dst unchanged.
        /// </summary>
        double[] AverageChannelPower(double[] src, double[] dst, int averageCount, int averageNumber, bool averageState)
        {
            if(src == null)
            {
                return dst;
            }
            // A new dst starts as zeros, which the averaging branch reads as 0 dBm when
            // averageCount is above 1.
            if (dst == null || dst.Length != src.Length)
            {
                dst = new double[src.Length];
            }

            // With averaging off or on the first pass, the newest values simply replace the old
            // ones.
            if (!averageState || (averageCount == 1)) // Current State OFF or first pass
            {
                Array.Copy(src, dst, src.Length);
            }
            else
            {
                for (var i = 0; i < src.Length; i++)
                {
                    // Infinite or NaN inputs are skipped, leaving that element's previous average
                    // untouched.
                    if (!double.IsInfinity(src[i])
                        &&
                        !double.IsNaN(src[i]))
                    {
                        double prevPw = Math.Pow(10.0, dst[i] / 10.0);
                        double currPw = Math.Pow(10.0, src[i] / 10.0);

                        // Running mean in milliwatts. For example, previous −10 dBm (0.1 mW), new
                        // −20 dBm (0.01 mW) and averageCount 2 give (0.1·1 + 0.01)/2 = 0.055 mW,
                        // stored as about −12.6 dBm.
                        double avgPw = (prevPw * (averageCount - 1) + currPw) / averageCount;

                        // The logarithm is defined only above zero, so a non-positive mean is
                        // stored as NaN.
                        if (avgPw > 0)
                        {
                            dst[i] = 10 * Math.Log10(avgPw);
                        }
                        else
                        {
                            dst[i] = double.NaN;
                        }
                    }
                }
            }
            return dst;
        }
    }
}
