/*
 * Coordinates how an adjacent-channel power measurement acquires and processes data under one of
 * four measurement methods: fast power, IBW, RBW and IQ. The server holds the swept, zero-span
 * gate, IQ and noise-correction acquisition paths. It builds each method strategy lazily on first
 * request, wiring it to those paths, to the Aclr object's engines and to named entries on the
 * shared engine thread. Callers construct it, run Initialize to configure the swept handler and
 * its siblings, then use GetStrategy, Subscribe/UnSubscribeEventHandlers, Enabled and Abort.
 * Dispose detaches events and IO replication before disposing the handlers it holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Agilent.Common.MemoryManager;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.MAC.PhysicsEnums;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Owns the acquisition handlers and lazily created strategies; most handler and strategy
    /// properties accept one injected instance before first use and throw InvalidOperationException
    /// afterwards.
    /// </summary>
    public class MeasurementMethodStrategyServer : DisposableBase, IMeasurementMethodStrategyServer
    {
        #region fields

        /// <summary>
        /// Aclr object given to the constructor; getters that build handlers or strategies read its
        /// observer, engines and events, so it must be set before any of them run.
        /// </summary>
        private Aclr _acpMac;
        /// <summary>
        /// Values are cast to ISASweepAcqHandler in Dispose and Abort; Dispose skips null values,
        /// Abort does not.
        /// </summary>
        private Hashtable _zeroSpanAcqHandlersTable = new Hashtable();
        /// <summary>
        /// Values are cast to IRbwPowerEngine; the same table is handed to the RBW strategy, which
        /// is where entries come from.
        /// </summary>
        private Hashtable m_RbwPowerEngines = new Hashtable();

        private bool _disposed;
        /// <summary>
        /// Passed into the swept handler created by Initialize, so it must be set through
        /// SupportSteppedBucket before Initialize runs to take effect.
        /// </summary>
        private bool _supportSteppedBucket;
        /// <summary>
        /// The overload and abort delegates are kept in fields so Dispose can remove the exact
        /// instances that were added; a newly created delegate would not match on removal.
        /// </summary>
        private EventHandler _acqADCOverloadEventHandler;
        private EventHandler _acqRFPreselOverloadEventHandler;
        private EventHandler _gateViewTraceAcqAbortedEventHandler;
        private EventHandler _gateSyncTraceAcqAbortedEventHandler;
        private EventHandler _noiseCorrectionNewDataReadyEventHandler;
        private EventHandler _noiseCorrectionDataCompletedEventHandler;

        /// <summary>
        /// Engine thread on which strategy methods are registered by name, for example "AcqDone"
        /// and "PostProcIbw".
        /// </summary>
        private IEngineThread _acpThread;
        private IAcpVariables _acpVariables;
        private IAcpArraySegmentVariables _acpArraySegmentVariables;

        #endregion

        #region public Behaviors

        /// <summary>
        /// Attaches the current method's completed, aborted and new-data delegates to the swept
        /// acquisition handler; an unknown method type throws from GetStrategy before anything is
        /// attached.
        /// </summary>
        public void SubscribeEventHandlers(MeasurementMethodStrategy.MeasurementMethodType currentMeasurementMethodType)
        {
            // Runs the lazy strategy getter first; for fast power and IBW that getter fills the
            // delegate fields attached below, so reversing the order would attach unset fields.
            var mms = GetStrategy(currentMeasurementMethodType);

            // Exactly one branch matches, so only the chosen method's three delegates are added;
            // attaching a different method requires UnSubscribeEventHandlers for the old one first
            // to avoid both reacting.
            if (currentMeasurementMethodType == MeasurementMethodStrategy.MeasurementMethodType.FASTPOWER)
            {
                AcquisitionHandler.Completed += _FastPowerStrategyCompleted;
                AcquisitionHandler.Aborted += _FastPowertrategyAborted;
                AcquisitionHandler.Newdata += _FastPowerStrategyNewData;
            }
            else if (currentMeasurementMethodType == MeasurementMethodStrategy.MeasurementMethodType.IBW)
            {
                AcquisitionHandler.Completed += _IbwStrategyCompleted;
                AcquisitionHandler.Aborted += _IbwStrategyAborted;
                AcquisitionHandler.Newdata += _IbwStrategyNewData;
            }
            else if (currentMeasurementMethodType == MeasurementMethodStrategy.MeasurementMethodType.IQ)
            {
                AcquisitionHandler.Completed += _IqStrategyCompleted;
                AcquisitionHandler.Aborted += _IqStrategyAborted;
                AcquisitionHandler.Newdata += _IqStrategyNewData;
            }
            else if (currentMeasurementMethodType == MeasurementMethodStrategy.MeasurementMethodType.RBW)
            {
                AcquisitionHandler.Completed += _RbwStrategyCompleted;
                AcquisitionHandler.Aborted += _RbwStrategyAborted;
                AcquisitionHandler.Newdata += _RbwStrategyNewData;
            }
        }


        /// <summary>
        /// Mirror of SubscribeEventHandlers; removal works because the same stored delegate
        /// instances are used for -= as for +=.
        /// </summary>
        public void UnSubscribeEventHandlers(MeasurementMethodStrategy.MeasurementMethodType currentMeasurementMethodType)
        {
            // Ensures the strategy and its delegate fields exist, so the removals below use the
            // instances that SubscribeEventHandlers attached.
            var mms = GetStrategy(currentMeasurementMethodType);

            if (currentMeasurementMethodType == MeasurementMethodStrategy.MeasurementMethodType.FASTPOWER)
            {
                AcquisitionHandler.Completed -= _FastPowerStrategyCompleted;
                AcquisitionHandler.Aborted -= _FastPowertrategyAborted;
                AcquisitionHandler.Newdata -= _FastPowerStrategyNewData;
            }
            else if (currentMeasurementMethodType == MeasurementMethodStrategy.MeasurementMethodType.IBW)
            {
                AcquisitionHandler.Completed -= _IbwStrategyCompleted;
                AcquisitionHandler.Aborted -= _IbwStrategyAborted;
                AcquisitionHandler.Newdata -= _IbwStrategyNewData;
            }
            else if (currentMeasurementMethodType == MeasurementMethodStrategy.MeasurementMethodType.IQ)
            {
                AcquisitionHandler.Completed -= _IqStrategyCompleted;
                AcquisitionHandler.Aborted -= _IqStrategyAborted;
                AcquisitionHandler.Newdata -= _IqStrategyNewData;
            }
            else if (currentMeasurementMethodType == MeasurementMethodStrategy.MeasurementMethodType.RBW)
            {
                AcquisitionHandler.Completed -= _RbwStrategyCompleted;
                AcquisitionHandler.Aborted -= _RbwStrategyAborted;
                AcquisitionHandler.Newdata -= _RbwStrategyNewData;
            }
        }

        #endregion

        #region  Construction and final

        /// <summary>
        /// Stores the collaborators only; no handler is created or wired until Initialize or a lazy
        /// getter runs.
        /// </summary>
        public MeasurementMethodStrategyServer(Aclr acpMac, IEngineThread acpThread, IAcpVariables acpVariables, IAcpArraySegmentVariables acpArraySegmentVariables)
        {
            _acpMac = acpMac;
            AcpThread = acpThread;
            AcpVariables = acpVariables;
            AcpArraySegmentVariables = acpArraySegmentVariables;
        }

        /// <summary>
        /// Releases held handlers and detaches events; the Aclr object and its engines are detached
        /// from but left undisposed, since they are passed in.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // A second call returns here, so engines and handlers are disposed at most once.
            if (_disposed)
            {
                return;
            }

            // Managed cleanup only when called from Dispose(); on the finalizer path only the
            // reference clearing below runs.
            if (disposing)
            {
                // Disposes every non-null RBW power engine, then empties the table so no later
                // enumeration sees disposed entries.
                if (m_RbwPowerEngines != null)
                {
                    foreach (DictionaryEntry item in m_RbwPowerEngines)
                    {
                        var rbwPowerEngine = (IRbwPowerEngine)item.Value;
                        if (rbwPowerEngine != null)
                        {
                            rbwPowerEngine.Dispose();
                        }
                    }
                    m_RbwPowerEngines.Clear();
                }

                if (_zeroSpanAcqHandlersTable != null)
                {
                    foreach (DictionaryEntry item in _zeroSpanAcqHandlersTable)
                    {
                        var acqHandler = (ISASweepAcqHandler)item.Value;
                        if (acqHandler != null)
                        {
                            acqHandler.Dispose();
                        }
                    }
                    _zeroSpanAcqHandlersTable.Clear();
                }

                // IO replication and noise-correction events are detached before the handlers are
                // disposed, so the Aclr object's IO settings and engine hold no links to disposed
                // handlers or to this server.
                if (_acpMac != null)
                {
                    if (_acpMac.IoSettings != null)
                    {
                        // Reads the backing fields, not the properties, so Dispose never creates a
                        // gate handler just to tear it down.
                        if (_gateSyncTraceAcquisitionHandler != null)
                        {
                            _acpMac.IoSettings.RemoveFromReplicateList((_gateSyncTraceAcquisitionHandler.SAInputOutputs));
                        }
                        if (_gateViewTraceAcquisitionHandler != null)
                        {
                            _acpMac.IoSettings.RemoveFromReplicateList((_gateViewTraceAcquisitionHandler.SAInputOutputs));
                        }
                    }
                    if (_acpMac.NoiseCorrectionEngine != null)
                    {
                        _acpMac.NoiseCorrectionEngine.NewDataReady -= _noiseCorrectionNewDataReadyEventHandler;
                        _acpMac.NoiseCorrectionEngine.DataCompleted -= _noiseCorrectionDataCompletedEventHandler;
                    }
                }



                // Aborted is unsubscribed before Dispose so the Aclr abort callback cannot be
                // reached through a disposed handler.
                if (_gateSyncTraceAcquisitionHandler != null)
                {
                    _gateSyncTraceAcquisitionHandler.Aborted -= _gateSyncTraceAcqAbortedEventHandler;

                    _gateSyncTraceAcquisitionHandler.Dispose();
                }

                if (_gateViewTraceAcquisitionHandler != null)
                {
                    _gateViewTraceAcquisitionHandler.Aborted -= _gateViewTraceAcqAbortedEventHandler;
                    _gateViewTraceAcquisitionHandler.Dispose();
                }

                // Removes the overload delegates that Initialize attached, then disposes the swept
                // handler.
                if (_acquisitionHandler != null)
                {
                    _acquisitionHandler.ADCOverload -= _acqADCOverloadEventHandler;
                    _acquisitionHandler.RFPreselOverload -= _acqRFPreselOverloadEventHandler;
                    _acquisitionHandler.Dispose();
                }

                // The Completed delegate removed here is the one stored on the IQ strategy by its
                // getter; the cast throws InvalidCastException if an injected strategy is not a
                // MeasurementMethodStrategyIq.
                if (_iqAcqHandler != null)
                {
                    if (_measurementMethodStrategyIq != null)
                    {
                        _iqAcqHandler.Completed -= ((MeasurementMethodStrategyIq) _measurementMethodStrategyIq).IqAcquisitionHandlerCompletedEventHandler;
                    }
                    _iqAcqHandler.Dispose();
                }
            }

            // Set all references to null to cause NullReferenceExceptions.
            m_RbwPowerEngines = null;
            // Runs on both paths, so even without disposing, a later use of these members fails
            // rather than touching a released handler.
            _zeroSpanAcqHandlersTable = null;
            _gateSyncTraceAcquisitionHandler = null;
            _gateViewTraceAcquisitionHandler = null;
            _acquisitionHandler = null;
            _iqAcqHandler = null;

            // _disposed is set only after the base class finishes; an exception in base.Dispose
            // leaves the flag false.
            base.Dispose(disposing);
            _disposed = true;
        }

        /// <summary>
        /// Configures the swept acquisition handler, then the gate-sync, gate-view,
        /// noise-correction and IQ paths, and hooks the Aclr engine callbacks; it must run before
        /// Enabled, Abort or CopyFromSystemOnSetup, which use AcquisitionHandler.
        /// </summary>
        public void Initialize(IMac handler, Aclr acpMac)
        {
            // LastValue is mapped to No, the same rule the CopyFromSystemOnSetup setter applies.
            if (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.LastValue)
            {
                m_CopyFromSystemOnSetup = CopyFromSystemOnSetupType.No;
            }

            // A handler supplied as IMac is used only if it is an ISASweepAcqHandler; otherwise,
            // including when null, a new handler is built with PWRBUSY, double-format data and the
            // current stepped-bucket setting.
            if ((handler != null) && (handler is ISASweepAcqHandler))
            {
                AcquisitionHandler = (ISASweepAcqHandler)handler;
            }
            else
            {
                AcquisitionHandler = AcquisitionHandler = new SASweepAcqHandler(AcpVariables.PhysicsServerLocation, 
                    PhysicsEnums.PowerExitStatus.PWRBUSY, DataFormatSwept.Double, _supportSteppedBucket);
            }

            // Array-manager observer registration uses the acpMac argument, while lazily created
            // handlers use the _acpMac field, so callers normally pass the same object here and to
            // the constructor.
            AcquisitionHandler.AddParentArrayManagerObserver(acpMac.ArrayManagerObserver);

            // Sweeping:
            AcquisitionHandler.SAInputOutputs.DebugName = GetType().Name + "SweepAcq";
            // Current IO settings are applied to the handler first, then it joins the replicate
            // list so later settings changes reach it as well.
            acpMac.IoSettings.ApplySettings(AcquisitionHandler.SAInputOutputs);
            acpMac.IoSettings.AddToReplicateList(AcquisitionHandler.SAInputOutputs);
            // Child handlers are set to DoNotUpdate so they don't pull their own setup from the
            // system.
            AcquisitionHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.DoNotUpdate;
            AcquisitionHandler.PlatformDatabase = AcpVariables.PlatformDatabase;

            // Register for the ADC Overload notification.
            _acqADCOverloadEventHandler = EventHandlerFactory.Create(acpMac.OnADCOverload, true);
            _acqRFPreselOverloadEventHandler = EventHandlerFactory.Create(acpMac.OnRFPreselOverload, true);

            // Overload events are routed to the Aclr object through the stored delegates that
            // Dispose later removes.
            AcquisitionHandler.ADCOverload += _acqADCOverloadEventHandler;
            AcquisitionHandler.RFPreselOverload += _acqRFPreselOverloadEventHandler;


            // EngineThreaded 
            AcquisitionHandler.UseArraySegmentEx = true;
            // The sweep engine shares the Aclr object's amplitude-correction handlers.
            AcquisitionHandler.SweepEngine.AmpcorHandler = acpMac.AmpcorHandler;
            AcquisitionHandler.SweepEngine.MPAdapterAmpcorHandler = acpMac.MPAdapterAmpcorHandler;

            // Stepped-bucket parameters are set after the sweep settings above so they are applied
            // to the configured handler.
            Utilities.SteppedBucketParameterSetup(AcquisitionHandler, acpMac.Variables);

            // Each of these helpers goes through a lazy getter, so calling them also creates the
            // gate-sync, gate-view and IQ handlers if none were injected.
            InitializeSyncTraceAcquisitionHandler(acpMac);

            InitializeZeroSpanAcquisitionHandler(acpMac);

            InitializeNoiseCorrectionEngine(acpMac);

            InitializeIqAcquisitionHandler(acpMac);

            // Completion delegates for the RRC filter and channel power engines are stored on the
            // Aclr object, which attaches them elsewhere; the ACLR engine's Completed is
            // subscribed directly.
            acpMac.RrcFilterEngineCompletedEventHandler = EventHandlerFactory.Create(acpMac.OnRrcFilterEngineDone, true);
            acpMac.ChannelPowerEngineCompletedEventHandler = EventHandlerFactory.Create(acpMac.OnChannelPowerEngineDone, true);

            // This delegate is not stored, so Dispose does not remove it, and calling Initialize
            // again adds a second subscription.
            acpMac.AclrEngine.Completed += EventHandlerFactory.Create(acpMac.OnAclrEngineDone, true);

            // Runs after every AddToReplicateList above, so the replicate list now holds the
            // noise-correction and IQ inputs, which received no direct ApplySettings call.
            acpMac.IoSettings.ApplySettingsToReplicateList();
        }

        /// <summary>
        /// Sets fixed acquisition parameters on the IQ handler and adds its IO settings to
        /// replication; reading IqAcqHandler creates the handler if none was injected.
        /// </summary>
        private void InitializeIqAcquisitionHandler(Aclr acpMac)
        {
            IqAcqHandler.SAInputOutputs.DebugName = "AclrIQAcq";
            IqAcqHandler.IFBW = 5e6;
            IqAcqHandler.VideoDecimation = 2;
            IqAcqHandler.AcquisitionPoints = 8192;
            IqAcqHandler.DataFormat = PhysicsEnums.DataFormat.Float;
            IqAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.DoNotUpdate;
            // Added to replication without an ApplySettings call; the ApplySettingsToReplicateList
            // at the end of Initialize covers it.
            acpMac.IoSettings.AddToReplicateList(IqAcqHandler.SAInputOutputs);
        }

        /// <summary>
        /// Initializes the Aclr object's noise-correction engine at the physics server location and
        /// routes its data events to the Aclr object.
        /// </summary>
        private void InitializeNoiseCorrectionEngine(Aclr acpMac)
        {
            acpMac.NoiseCorrectionEngine.AddParentArrayManagerObserver(acpMac.ArrayManagerObserver);
            acpMac.NoiseCorrectionEngine.Initialize(AcpVariables.PhysicsServerLocation);

            // Stored in fields so Dispose removes the same delegate instances from NewDataReady
            // and DataCompleted.
            _noiseCorrectionNewDataReadyEventHandler = acpMac.OnNoiseCorrectionNewDataReady;
            _noiseCorrectionDataCompletedEventHandler = acpMac.OnNoiseCorrectionDataCompleted;

            acpMac.NoiseCorrectionEngine.NewDataReady += _noiseCorrectionNewDataReadyEventHandler;
            acpMac.NoiseCorrectionEngine.DataCompleted += _noiseCorrectionDataCompletedEventHandler;

            acpMac.NoiseCorrectionEngine.SAInputOutputs.DebugName = "AlcrNoiseCorr";
            acpMac.NoiseCorrectionEngine.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.DoNotUpdate;

            // Joins the replicate list so noise-correction acquisitions follow later IO settings
            // changes.
            acpMac.IoSettings.AddToReplicateList(acpMac.NoiseCorrectionEngine.SAInputOutputs);
        }

        /// <summary>
        /// Prepares the gate-view zero-span handler: FFT sweeps off, aborts routed to the Aclr
        /// object, IO settings applied and replicated.
        /// </summary>
        private void InitializeZeroSpanAcquisitionHandler(Aclr acpMac)
        {
            // Zero Span:
            GateViewTraceAcquisitionHandler.SweepAllowFft = false;
            // Observer registration also goes through the getter, so this line builds the handler
            // if none was injected.
            GateViewTraceAcquisitionHandler.AddParentArrayManagerObserver(acpMac.ArrayManagerObserver);
            _gateViewTraceAcqAbortedEventHandler = EventHandlerFactory.Create(acpMac.AcpSafeInvokeAbortedEvent, true);
            GateViewTraceAcquisitionHandler.Aborted += _gateViewTraceAcqAbortedEventHandler;

            GateViewTraceAcquisitionHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.DoNotUpdate;

            // Apply-then-replicate, the same order as for the swept handler in Initialize.
            acpMac.IoSettings.ApplySettings(GateViewTraceAcquisitionHandler.SAInputOutputs);
            acpMac.IoSettings.AddToReplicateList(GateViewTraceAcquisitionHandler.SAInputOutputs);
            GateViewTraceAcquisitionHandler.SAInputOutputs.DebugName = string.Format("{0}-ZSpanAcq", GetType().Name);

            // EngineThreaded 
            GateViewTraceAcquisitionHandler.UseArraySegmentEx = true;
        }

        /// <summary>
        /// Same configuration as the gate-view handler, for the gate-sync zero-span handler, with
        /// its own abort delegate stored for removal in Dispose.
        /// </summary>
        private void InitializeSyncTraceAcquisitionHandler(Aclr acpMac)
        {
            GateSyncTraceAcquisitionHandler.SweepAllowFft = false;
            GateSyncTraceAcquisitionHandler.AddParentArrayManagerObserver(acpMac.ArrayManagerObserver);

            _gateSyncTraceAcqAbortedEventHandler = EventHandlerFactory.Create(acpMac.AcpSafeInvokeAbortedEvent, true);
            GateSyncTraceAcquisitionHandler.Aborted += _gateSyncTraceAcqAbortedEventHandler;

            GateSyncTraceAcquisitionHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.DoNotUpdate;

            acpMac.IoSettings.ApplySettings(GateSyncTraceAcquisitionHandler.SAInputOutputs);
            
            acpMac.IoSettings.AddToReplicateList(GateSyncTraceAcquisitionHandler.SAInputOutputs);

            GateSyncTraceAcquisitionHandler.SAInputOutputs.DebugName = string.Format("{0}-SyncTrcAcq", GetType().Name);

            // EngineThreaded 
            GateSyncTraceAcquisitionHandler.UseArraySegmentEx = true;

        }

        #endregion

        #region Properties

        /// <summary>
        /// Thread, variables and array segments are fixed by the constructor and passed into each
        /// strategy's initialize parameters.
        /// </summary>
        private IEngineThread AcpThread
        {
            get { return _acpThread; }
            set { _acpThread = value; }
        }

        private IAcpVariables AcpVariables
        {
            get { return _acpVariables; }
            set { _acpVariables = value; }
        }


        private IAcpArraySegmentVariables AcpArraySegmentVariables
        {
            get { return _acpArraySegmentVariables; }
            set { _acpArraySegmentVariables = value; }
        }

        /// <summary>
        /// Fans the flag out to every acquisition path and engine, then empties the trace buffers
        /// so no data from before the change is reused.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                // Stored first, so handlers created lazily afterwards start with the new state.
                _enabled = value;

                // Requires AcquisitionHandler to be set, by Initialize or the property, or this
                // throws NullReferenceException.
                AcquisitionHandler.Enabled = value;
                if (_iqAcqHandler != null)
                {
                    _iqAcqHandler.Enabled = value;
                }

                if (_gateViewTraceAcquisitionHandler != null)
                {
                    _gateViewTraceAcquisitionHandler.Enabled = value;
                }

                if (_gateSyncTraceAcquisitionHandler != null)
                {
                    _gateSyncTraceAcquisitionHandler.Enabled = value;
                }
                // The ACLR and noise-correction engines are read from the Aclr object and are
                // assumed to exist.
                _acpMac.AclrEngine.Enabled = value;
                _acpMac.NoiseCorrectionEngine.Enabled = value;


                // Resizes to zero the five per-index trace arrays for indexes 0 through 2, then
                // the three single traces below.
                for (var i = 0; i < 3; i += 1)
                {
                    AcpArraySegmentVariables.LinAcquiredTraces[i].Resize(0);
                    AcpArraySegmentVariables.LinSummedTraces[i].Resize(0);
                    AcpArraySegmentVariables.LinAveragedTraces[i].Resize(0);
                    AcpArraySegmentVariables.AveragedTraces[i].Resize(0);
                    AcpArraySegmentVariables.RawDataTraces[i].Resize(0);
                }
                AcpArraySegmentVariables.FilterInputTrace.Resize(0);
                AcpArraySegmentVariables.EngineInputTrace.Resize(0);
                AcpArraySegmentVariables.ActualAveragedTrace.Resize(0);
            }
        }

        /// <summary>
        /// Read by Initialize when it builds the swept handler; changing it afterwards does not
        /// affect that handler.
        /// </summary>
        public bool SupportSteppedBucket
        {
            get { return _supportSteppedBucket; }
            set { _supportSteppedBucket = value; }
        }

        /// <summary>
        /// Backing table for ChannelParametersTableCopy; the same instance goes into each
        /// strategy's initialize parameters at creation.
        /// </summary>
        private Hashtable _storedChannelParametersTable;

        /// <summary>
        /// Getter never returns null: the first read creates an empty table; a setter call replaces
        /// it only for strategies built afterwards.
        /// </summary>
        public Hashtable ChannelParametersTableCopy
        {
            get
            {
                return _storedChannelParametersTable ?? (_storedChannelParametersTable = new Hashtable());
            }

            set
            {
                _storedChannelParametersTable = value;
            }
        }

        /// <summary>
        /// Set by Initialize or injected; other members read it without creating one.
        /// </summary>
        private ISASweepAcqHandler _acquisitionHandler;
        public ISASweepAcqHandler AcquisitionHandler
        {
            get
            {
                return _acquisitionHandler;
            }
            set
            {
                _acquisitionHandler = value;
            }
        }

        /// <summary>
        /// Created lazily by the getter or injected through the setter, checked directly in
        /// Dispose, Enabled, Abort and CopyFromSystemOnSetup so those never create it.
        /// </summary>
        private IIQAcqHandler _iqAcqHandler;
        public IIQAcqHandler IqAcqHandler
        {
            get
            {

                // A new IQ handler registers with the Aclr object's observer and takes the current
                // _enabled value.
                if (_iqAcqHandler == null)
                {
                    _iqAcqHandler = new IQAcqHandler(AcpVariables.PhysicsServerLocation);
                    _iqAcqHandler.AddParentArrayManagerObserver(_acpMac.ArrayManagerObserver);
                    _iqAcqHandler.Enabled = _enabled;
                }
                return _iqAcqHandler;
            }
            // Injection is accepted once, before the getter has created a handler; later
            // assignments throw.
            set
            {
                if (_iqAcqHandler == null)
                {
                    _iqAcqHandler = value;
                }
                else
                {
                    throw new InvalidOperationException("IQAcquisitionHandler is already created or injected.");
                }
            }
        }
        /// <summary>
        /// Shared with the RBW strategy through its initialize parameters; reassigning it does not
        /// update a strategy already built.
        /// </summary>
        public Hashtable ZeroSpanAcqHandlersTable
        {
            get { return _zeroSpanAcqHandlersTable; }
            set { _zeroSpanAcqHandlersTable = value; }
        }

        /// <summary>
        /// Zero-span handler used by the IBW strategy for its zero-span trace; created on first
        /// read, unlike the swept handler which Initialize builds.
        /// </summary>
        private ISASweepAcqHandler _gateViewTraceAcquisitionHandler;
        public ISASweepAcqHandler GateViewTraceAcquisitionHandler
        {
            get
            {
                // Built without stepped-bucket support and with ZEROSPAN exit status, inheriting
                // the current enabled state.
                if (_gateViewTraceAcquisitionHandler == null)
                {
                    _gateViewTraceAcquisitionHandler = new SASweepAcqHandler(AcpVariables.PhysicsServerLocation, PhysicsEnums.PowerExitStatus.ZEROSPAN, PhysicsEnums.DataFormatSwept.Double, false);
                    _gateViewTraceAcquisitionHandler.Enabled = _enabled;
                }
                return _gateViewTraceAcquisitionHandler;
            }
            set
            {
                if (_gateViewTraceAcquisitionHandler == null)
                {
                    _gateViewTraceAcquisitionHandler = value;
                }
                else
                {
                    throw new InvalidOperationException("GateViewTraceAcquisitionHandler is already created or injected.");
                }
            }
        }

        /// <summary>
        /// Second zero-span handler, used by the IBW strategy for its sync trace; built the same
        /// way as the gate-view handler.
        /// </summary>
        private ISASweepAcqHandler _gateSyncTraceAcquisitionHandler;
        public ISASweepAcqHandler GateSyncTraceAcquisitionHandler
        {
            get
            {
                if (_gateSyncTraceAcquisitionHandler == null)
                {
                    _gateSyncTraceAcquisitionHandler = new SASweepAcqHandler(AcpVariables.PhysicsServerLocation, PhysicsEnums.PowerExitStatus.ZEROSPAN, PhysicsEnums.DataFormatSwept.Double, false);
                    _gateSyncTraceAcquisitionHandler.Enabled = _enabled;
                }
                return _gateSyncTraceAcquisitionHandler;
            }
            // Unlike the other injection setters, a value assigned after a handler exists is
            // ignored rather than rejected.
            set
            {
                if (_gateSyncTraceAcquisitionHandler == null)
                {
                    _gateSyncTraceAcquisitionHandler = value;
                }
            }
        }

        /// <summary>
        /// Created on first read with the Aclr object's array-manager observer, or injected once
        /// before that.
        /// </summary>
        private INoiseCorrectionsHelper _noiseCorrectionsHelper;
        public INoiseCorrectionsHelper NoiseCorrectionsHelper
        {
            get
            {
                if (_noiseCorrectionsHelper == null)
                {
                    _noiseCorrectionsHelper = new NoiseCorrectionsHelper(_acpMac.ArrayManagerObserver);
                }

                return _noiseCorrectionsHelper;
            }
            set
            {
                if (_noiseCorrectionsHelper == null)
                {
                    _noiseCorrectionsHelper = value;
                }
                else
                {
                    throw new InvalidOperationException("NoiseCorrectionsHelper is already created or injected.");
                }
            }

        }

        /// <summary>
        /// Passed to the IQ strategy; created empty on first read if not injected.
        /// </summary>
        private ActiveInputWrapper _activeInput;
        public ActiveInputWrapper ActiveInputWrapper
        {
            get
            {
                return _activeInput ?? (_activeInput = new ActiveInputWrapper());
            }
            set
            {
                if (_activeInput == null)
                {
                    _activeInput = value;
                }
                else
                {
                    throw new InvalidOperationException("ActiveInputWrapper is already created or injected.");
                }
            }
        }

        /// <summary>
        /// Same table object as m_RbwPowerEngines; Dispose and Abort iterate whatever table is
        /// assigned here.
        /// </summary>
        public Hashtable RbwPowerEngines
        {
            get { return m_RbwPowerEngines; }
            set { m_RbwPowerEngines = value; }
        }

        /// <summary>
        /// Builds the fast-power strategy on first read from the swept handler and the Aclr
        /// engines, then wires it to the engine thread and creates its acquisition delegates.
        /// </summary>
        public MeasurementMethodStrategy MeasurementMethodStrategyFastPower
        {
            get
            {
                if (_measurementMethodStrategyFastPower == null)
                {
                    InitializeParamsFastPower initializeParamsFastPower = new InitializeParamsFastPower(_acpMac, AcpThread,
                        AcpVariables, AcpArraySegmentVariables, ChannelParametersTableCopy, _acpMac.AclrEngineSetupAssistant,
                        _acpMac.AclrEngine, _acpMac.ChannelPowerEngines, AcquisitionHandler);
                    var strategy = new MeasurementMethodStrategyFastPower(initializeParamsFastPower);
                    _measurementMethodStrategyFastPower = strategy;
                }

                // These registrations run on every read, not only on creation, and cast the
                // strategy to MeasurementMethodStrategyFastPower, so an injected strategy of
                // another type throws InvalidCastException here.
                AcpThread.AddMethod("AcqDone", ((MeasurementMethodStrategyFastPower)_measurementMethodStrategyFastPower).AcquisitionTraceProcess);
                AcpThread.AddMethod("NewDataReady", ((MeasurementMethodStrategyFastPower)_measurementMethodStrategyFastPower).PartialDataProcess);
                AcpThread.AddMethod("PostProcFastPower", ((MeasurementMethodStrategyFastPower)_measurementMethodStrategyFastPower).PostProcessFastPowerMethod);

                // Delegates are created only once; keeping the same instances lets
                // UnSubscribeEventHandlers remove what SubscribeEventHandlers added.
                if (_FastPowerStrategyCompleted == null)
                {
                    _FastPowerStrategyCompleted = EventHandlerFactory.Create(
                        ((MeasurementMethodStrategyFastPower)_measurementMethodStrategyFastPower).OnAcqDone, true);
                }
                if (_FastPowerStrategyNewData == null)
                {
                    _FastPowerStrategyNewData = EventHandlerFactory.Create(
                        ((MeasurementMethodStrategyFastPower)_measurementMethodStrategyFastPower).OnNewDataReady, true);
                }
                if (_FastPowertrategyAborted == null)
                {
                    _FastPowertrategyAborted = EventHandlerFactory.Create(_acpMac.AcpSafeInvokeAbortedEvent, true);
                }
                return _measurementMethodStrategyFastPower;
            }
            // Injection accepts one non-null strategy before first read; the delegates and thread
            // entries are then created by the next get.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                // Injection setter.
                if (_measurementMethodStrategyFastPower != null)
                {
                    throw new InvalidOperationException("MeasurementMethodStrategyFastPower is already created or injected");
                }
                _measurementMethodStrategyFastPower = value;
            }
        }

        /// <summary>
        /// Builds the IBW strategy on first read with both zero-span handlers, RRC filter engines,
        /// noise correction and the helper, and hooks the two zero-span Completed events to it.
        /// </summary>
        public MeasurementMethodStrategy MeasurementMethodStrategyIbw
        {
            get
            {
                if (_measurementMethodStrategyIbw == null)
                {
                    InitializeParamsIbw initializeParamsIbw = new InitializeParamsIbw(_acpMac, AcpThread, 
                        AcpVariables, AcpArraySegmentVariables, ChannelParametersTableCopy, 
                        _acpMac.AclrEngineSetupAssistant, this._acpMac.AclrEngine, _acpMac.ChannelPowerEngines, 
                        _acpMac.RrcFilterEnginesTable, _acpMac.NoiseCorrectionEngine, 
                        AcquisitionHandler, GateViewTraceAcquisitionHandler, 
                        GateSyncTraceAcquisitionHandler, NoiseCorrectionsHelper);
                    var strategy = new MeasurementMethodStrategyIbw(initializeParamsIbw);
                    // These zero-span subscriptions happen only when the strategy is built here;
                    // an injected strategy is not attached to them.
                    GateViewTraceAcquisitionHandler.Completed += EventHandlerFactory.Create(strategy.OnZeroSpanTraceReady, true);

                    GateSyncTraceAcquisitionHandler.Completed += EventHandlerFactory.Create(strategy.OnSyncTraceReady, true);

                    _measurementMethodStrategyIbw = strategy;

                    _IbwStrategyCompleted = EventHandlerFactory.Create(((MeasurementMethodStrategyIbw)_measurementMethodStrategyIbw).OnAcqDone, true);
                    _IbwStrategyNewData = EventHandlerFactory.Create(((MeasurementMethodStrategyIbw)_measurementMethodStrategyIbw).OnNewDataReady, true);
                    _IbwStrategyAborted = EventHandlerFactory.Create(_acpMac.AcpSafeInvokeAbortedEvent, true);
                }

                // Seven named thread entries are registered on every read, including the offset
                // reacquisition setup and post-processing steps.
                AcpThread.AddMethod("AcqDone", ((MeasurementMethodStrategyIbw)_measurementMethodStrategyIbw).AcquisitionTraceProcess);
                AcpThread.AddMethod("NewDataReady", ((MeasurementMethodStrategyIbw)_measurementMethodStrategyIbw).PartialDataProcess);
                AcpThread.AddMethod("SyncTraceReady", ((MeasurementMethodStrategyIbw)_measurementMethodStrategyIbw).SyncTraceProcess);
                AcpThread.AddMethod("ZeroSpanTraceReady", ((MeasurementMethodStrategyIbw)_measurementMethodStrategyIbw).ZeroSpanTraceProcess);
                AcpThread.AddMethod("PostProcIbw", ((MeasurementMethodStrategyIbw)_measurementMethodStrategyIbw).PostProcessIbwMethod);
                AcpThread.AddMethod("ReAcqOffsetSetup", ((MeasurementMethodStrategyIbw)_measurementMethodStrategyIbw).ReacqOffsetSetup);
                AcpThread.AddMethod("ReAcqOffsetPostProc", ((MeasurementMethodStrategyIbw)_measurementMethodStrategyIbw).ReacqOffsetPostProcess);

                // Skipped after a build above, since the fields were just set; they fill the
                // delegates when the strategy was injected and the creation block never ran.
                if (_IbwStrategyCompleted == null)
                {
                    _IbwStrategyCompleted = EventHandlerFactory.Create(
                        ((MeasurementMethodStrategyIbw)_measurementMethodStrategyIbw).OnAcqDone, true);
                }
                if (_IbwStrategyNewData == null)
                {
                    _IbwStrategyNewData = EventHandlerFactory.Create(
                        ((MeasurementMethodStrategyIbw)_measurementMethodStrategyIbw).OnNewDataReady, true);
                }
                if (_IbwStrategyAborted == null)
                {
                    _IbwStrategyAborted = EventHandlerFactory.Create(_acpMac.AcpSafeInvokeAbortedEvent, true);
                }

                return _measurementMethodStrategyIbw;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                // Injection setter.
                if (_measurementMethodStrategyIbw != null)
                {
                    throw new InvalidOperationException("MeasurementMethodStrategyIbw is already created or injected");
                }
                _measurementMethodStrategyIbw = value;
            }
        }

        /// <summary>
        /// Builds the RBW strategy from the zero-span handler and RBW power engine tables; unlike
        /// fast power and IBW, thread registration and delegate creation happen only at creation.
        /// </summary>
        public MeasurementMethodStrategy MeasurementMethodStrategyRbw
        {
            get
            {
                if (_measurementMethodStrategyRbw == null)
                {
                    InitializeParamsRbw initializeParamsRbw = new InitializeParamsRbw(_acpMac, AcpThread, AcpVariables, AcpArraySegmentVariables, ChannelParametersTableCopy, _acpMac.AclrEngineSetupAssistant, _acpMac.AclrEngine, ZeroSpanAcqHandlersTable, RbwPowerEngines);
                    var strategy = new MeasurementMethodStrategyRbw(initializeParamsRbw);
                    // The strategy's engine-completion delegate is stored on the strategy itself.
                    strategy.RbwPowerEngineCompletedEventHandler = EventHandlerFactory.Create(strategy.OnRbwPowerEngineDone, true);
                    AcpThread.AddMethod("PostProcRbw", strategy.PostProcessRbwMethod);
                    _measurementMethodStrategyRbw = strategy;

                    // RBW keeps no swept-handler delegates here; the three fields are cleared when
                    // the strategy is first built.
                    _RbwStrategyCompleted = null;
                    _RbwStrategyNewData = null;
                    _RbwStrategyAborted = null;
                }
                return _measurementMethodStrategyRbw;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                // Injection setter.
                if (_measurementMethodStrategyRbw != null)
                {
                    throw new InvalidOperationException("MeasurementMethodStrategyRbw is already created or injected");
                }
                _measurementMethodStrategyRbw = value;
            }
        }

        /// <summary>
        /// Builds the IQ strategy on first read with the active-input wrapper and IQ handler,
        /// registers its post-processing entry and attaches its completion delegate to the IQ
        /// handler.
        /// </summary>
        public MeasurementMethodStrategy MeasurementMethodStrategyIq
        {
            get
            {
                if (_measurementMethodStrategyIq == null)
                {
                    InitializeParamsIq initializeParamsIq = new InitializeParamsIq(_acpMac, AcpThread, AcpVariables, AcpArraySegmentVariables, ChannelParametersTableCopy, _acpMac.AclrEngineSetupAssistant, _acpMac.ChannelPowerEngines, _acpMac.AclrEngine, ActiveInputWrapper, IqAcqHandler);
                    var strategy = new MeasurementMethodStrategyIq(initializeParamsIq);
                    AcpThread.AddMethod("PostProcIQ", strategy.PostProcessIQMethod);
                    // Stored on the strategy so Dispose can remove the same delegate from
                    // IqAcqHandler.Completed.
                    strategy.IqAcquisitionHandlerCompletedEventHandler = EventHandlerFactory.Create(strategy.OnIQAcqHandlerComplete, true);
                    IqAcqHandler.Completed += strategy.IqAcquisitionHandlerCompletedEventHandler;
                    _measurementMethodStrategyIq = strategy;

                    // As for RBW, the swept-handler delegate fields stay null for IQ.
                    _IqStrategyCompleted = null;
                    _IqStrategyNewData = null;
                    _IqStrategyAborted = null;
                }
                return _measurementMethodStrategyIq;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                // Injection setter.
                if (_measurementMethodStrategyIq != null)
                {
                    throw new InvalidOperationException("MeasurementMethodStrategyIq is already created or injected");
                }
                _measurementMethodStrategyIq = value;
            }
        }

        /// <summary>
        /// Holds the server's own setting, with LastValue stored as No, and forces every child
        /// handler and engine it reaches to DoNotUpdate whatever the value.
        /// </summary>
        public CopyFromSystemOnSetupType CopyFromSystemOnSetup
        {
            get { return m_CopyFromSystemOnSetup; }
            set 
            { 
                CopyFromSystemOnSetupType copyFromSystemOnSetup = value;
                // Example: assigning LastValue stores No; assigning No or DoNotUpdate stores it
                // unchanged.
                if (copyFromSystemOnSetup == CopyFromSystemOnSetupType.LastValue)
                {
                    copyFromSystemOnSetup = CopyFromSystemOnSetupType.No;
                }
                m_CopyFromSystemOnSetup = copyFromSystemOnSetup; 
                //copy set up to the sub children
                AcquisitionHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.DoNotUpdate;
                // Reads the gate-sync backing field directly while the gate-view line goes through
                // the getter, which creates that handler if absent.
                _gateSyncTraceAcquisitionHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.DoNotUpdate;
                GateViewTraceAcquisitionHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.DoNotUpdate;

                // IQ handler and noise-correction engine are updated only if they already exist.
                if (_iqAcqHandler != null)
                {
                    _iqAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.DoNotUpdate;
                }

                if (_acpMac._noiseCorrectionEngine != null)
                {
                    _acpMac._noiseCorrectionEngine.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.DoNotUpdate;
                }

                // Entries that are not ISAInputOutput are skipped by the as-cast.
                foreach (DictionaryEntry zeroSpanAcqHandler in ZeroSpanAcqHandlersTable)
                {
                    var zeroSpanAcqHandlerSettings = zeroSpanAcqHandler.Value as ISAInputOutput;
                    if (zeroSpanAcqHandlerSettings != null)
                    {
                        zeroSpanAcqHandlerSettings.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.DoNotUpdate;
                    }
                }

                // Only entries of the concrete RbwPowerEngine type have their zero-span handler
                // updated; other IRbwPowerEngine values are skipped.
                foreach(DictionaryEntry rbwPowerEngineValue in RbwPowerEngines)
                {
                    var rbwPowerEngine = rbwPowerEngineValue.Value as RbwPowerEngine;
                    if (rbwPowerEngine != null)
                    {
                        rbwPowerEngine.ZeroSpanAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.DoNotUpdate;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Maps a method type to its strategy property, so the first call for a type builds and
        /// wires that strategy.
        /// </summary>
        public MeasurementMethodStrategy GetStrategy(MeasurementMethodStrategy.MeasurementMethodType measurementMethodType)
        {
            MeasurementMethodStrategy strategy;
            switch (measurementMethodType)
            {
                case MeasurementMethodStrategy.MeasurementMethodType.FASTPOWER:
                    strategy = MeasurementMethodStrategyFastPower;
                    break;
                case MeasurementMethodStrategy.MeasurementMethodType.IBW:
                    strategy = MeasurementMethodStrategyIbw;
                    break;
                case MeasurementMethodStrategy.MeasurementMethodType.RBW:
                    strategy = MeasurementMethodStrategyRbw;
                    break;
                case MeasurementMethodStrategy.MeasurementMethodType.IQ:
                    strategy = MeasurementMethodStrategyIq;
                    break;
                // Any value outside the four known types throws ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException("Unknown MeasurementMethodType: " + measurementMethodType);
            }
            return strategy;
        }

        /// <summary>
        /// Stops acquisitions first, then the ACLR, channel power, RBW and zero-span engines, IQ
        /// and noise correction, and finally any strategies already built.
        /// </summary>
        public void Abort(Aclr acpMac)
        {
            if (AcquisitionHandler != null)
            {
                AcquisitionHandler.Abort();
            }
            if (GateSyncTraceAcquisitionHandler != null)
            {
                GateSyncTraceAcquisitionHandler.Abort();
            }

            if (GateViewTraceAcquisitionHandler != null)
            {
                GateViewTraceAcquisitionHandler.Abort();
            }

            // Engines are taken from the acpMac argument, not the stored field.
            if (acpMac.AclrEngine != null)
            {
                acpMac.AclrEngine.Abort();
            }

            // Every channel power engine is aborted; a null value would throw.
            foreach (KeyValuePair<string, IChannelPowerEngine> i in acpMac.ChannelPowerEngines)
            {
                IChannelPowerEngine engine = i.Value;
                engine.Abort();
            }

            // Unlike Dispose, these loops cast without null checks, so a null or wrong-typed entry
            // throws and stops the remaining aborts.
            foreach (DictionaryEntry rbwPowerEngineTableEntry in RbwPowerEngines)
            {
                var rbwPowerEngine = (IRbwPowerEngine)rbwPowerEngineTableEntry.Value;
                rbwPowerEngine.Abort();
            }

            //zero sapn acq handler abort
            foreach (DictionaryEntry zeroSpanAcqHanlder in ZeroSpanAcqHandlersTable)
            {
                var acq = (ISASweepAcqHandler)zeroSpanAcqHanlder.Value;
                acq.Abort();
            }

            //IQ acq handler abort
            if (_iqAcqHandler != null)
            {
                _iqAcqHandler.Abort();
            }

            // Noise correction is aborted unconditionally, so the Aclr object must have its
            // engine.
            acpMac.NoiseCorrectionEngine.Abort();

            // Reads the backing fields, so strategies that were never built are not created just
            // to abort them.
            if (_measurementMethodStrategyIbw != null)
            {
                _measurementMethodStrategyIbw.Abort();
            }

            if (_measurementMethodStrategyRbw != null)
            {
                _measurementMethodStrategyRbw.Abort();
            }

            if (_measurementMethodStrategyIq != null)
            {
                _measurementMethodStrategyIq.Abort();
            }

            if (_measurementMethodStrategyFastPower != null)
            {
                _measurementMethodStrategyFastPower.Abort();
            }

        }


        /// <summary>
        /// Set through CopyFromSystemOnSetup or Initialize; both store No in place of LastValue.
        /// </summary>
        public CopyFromSystemOnSetupType m_CopyFromSystemOnSetup;

        /// <summary>
        /// Each strategy has three delegate fields for completed, new-data and aborted events on
        /// the swept handler, created by its getter and used by Subscribe/UnSubscribeEventHandlers.
        /// </summary>
        MeasurementMethodStrategy _measurementMethodStrategyFastPower;
        private EventHandler _FastPowerStrategyCompleted;
        private EventHandler _FastPowerStrategyNewData;
        private EventHandler _FastPowertrategyAborted;

        MeasurementMethodStrategy _measurementMethodStrategyIbw;
        private EventHandler _IbwStrategyCompleted;
        private EventHandler _IbwStrategyNewData;
        private EventHandler _IbwStrategyAborted;

        MeasurementMethodStrategy _measurementMethodStrategyRbw;
        private EventHandler _RbwStrategyCompleted;
        private EventHandler _RbwStrategyNewData;
        private EventHandler _RbwStrategyAborted;

        MeasurementMethodStrategy _measurementMethodStrategyIq;
        private EventHandler _IqStrategyCompleted;
        private EventHandler _IqStrategyNewData;
        private EventHandler _IqStrategyAborted;

        /// <summary>
        /// Last value given to Enabled; lazily created handlers copy it at creation.
        /// </summary>
        private bool _enabled;
    }
}
