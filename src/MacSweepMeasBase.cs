using Agilent.SA.MAC;
using Agilent.SA.MAC.ListInfo;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Agilent.Physics;
using System;
using System.Diagnostics;
using Agilent.SA.GPSA;
using AutoManual = Agilent.SA.MAC.PhysicsEnums.AutoManual;
using DetectorMode = Agilent.SA.MAC.PhysicsEnums.DetectorMode;
using LOMode = Agilent.SA.MAC.PhysicsEnums.LOMode;
using PreAmpMode = Agilent.SA.MAC.PhysicsEnums.PreAmpMode;
using RBWType = Agilent.SA.MAC.PhysicsEnums.RBWType;
using SignalPathOptimizationMode = Agilent.Physics.SignalPathOptimizationMode;
using TriggerSlope = Agilent.SA.MAC.PhysicsEnums.TriggerSlope;
using GateControl = Agilent.SA.MAC.PhysicsEnums.GateControl;
using PeriodTrigSyncSource = Agilent.SA.MAC.PhysicsEnums.PeriodTrigSyncSource;
using TriggerSource = Agilent.SA.MAC.PhysicsEnums.TriggerSource;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Base Class for MACs that use Sweep.
    /// Acquire results come from the sweep measurement, so this base class provides a SweepAcq class.
    /// This class is abstract because it does not know how exactly how to Process any results coming from
    /// the acquire.  Derived class must implement DoPostProcess().
    /// </summary>
    public abstract class MacSweepMeasBase : MacMeasBase, ISAInputOutput
    {
        private bool m_disposed;

        protected SweepAcqHandler m_AcqHandler;
        private System.EventHandler m_acqCompletedEventHandler;
        private System.EventHandler m_acqNewdataEventHandler;
        private System.EventHandler m_acqAbortedEventHandler;

        protected CopyFromSystemOnSetupType m_CopyFromSystemOnSetup = CopyFromSystemOnSetupType.Default;

        protected SAInputOutputProperties m_IoSettings;

        /// <summary>
        /// Processes the results once the acquire has completed
        /// </summary>
        protected abstract void DoPostProcess();

        /// <summary>
        /// Processes partial results when new data is available from the acquire
        /// </summary>
        protected abstract void DoPartialDataProcess();

        /// <summary>
        /// Constructor
        /// </summary>
        protected MacSweepMeasBase()
        {
            // The names registered here must match the strings passed to SignalEvent in OnAcqDone
            // and OnNewDataReady. Post-processing then runs on the engine thread rather than on
            // the thread that raised the acquire event.
            m_Thread.AddMethod("AcqDone", new EngineThread.EventDelegate(DoPostProcess));
            // Partial data goes through the same thread mechanism as completion, so
            // DoPartialDataProcess and DoPostProcess are dispatched by m_Thread.
            m_Thread.AddMethod("NewDataReady", new EngineThread.EventDelegate(DoPartialDataProcess));
            // The settings object is keyed by the concrete type name, for example
            // "MySweepMeasSettings". Two derived classes therefore keep separate settings even
            // though they share this base.
            m_IoSettings = new SAInputOutputProperties(m_Variables, GetType().Name + "Settings");
        }

        #region DISPOSE
        protected override void Dispose(bool disposing)
        {
            // Make sure dispose is only called once
            if (m_disposed)
                return;

            // Managed cleanup happens only on an explicit dispose. From a finalizer the handler
            // and the settings object may already be finalized, so they are not touched.
            if (disposing)
            {
                //remove all of the inputs/outputs assigned (in case this is being called on preset)
                //since the static members will not go away in the PSA instance
                if (m_IoSettings != null)
                {
                    // The replicate list is emptied because the SA input/output objects can
                    // outlive this measurement, for example across a preset. Without this they
                    // would keep references back to a disposed measurement.
                    m_IoSettings.RemoveAllFromReplicateList();
                }

                //Deregistering from acquire event handlers
                if (m_AcqHandler != null)
                {
                    // Deregister all Event handlers
                    m_AcqHandler.Completed -= m_acqCompletedEventHandler;
                    // Handlers are removed before the handler is disposed, so a late event cannot
                    // call into this disposed object.
                    m_AcqHandler.Newdata -= m_acqNewdataEventHandler;
                    m_AcqHandler.Aborted -= m_acqAbortedEventHandler;

                    // Then finally dispose the AcqHandler
                    m_AcqHandler.Dispose();
                }
            }

            // Both fields are cleared on either dispose path, so later calls such as AbortTask see
            // null rather than a disposed handler.
            m_IoSettings = null;
            m_AcqHandler = null;

            // Release all unmanaged resources belonging to this class
            base.Dispose(disposing);

            // Set after base.Dispose, so if the base throws, a retry performs the cleanup again.
            m_disposed = true;
        }
        #endregion DISPOSE

        #region DATA
        /// <summary>
        /// Enables or Disables the execution of this Mac
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return (base.Enabled);
            }

            set
            {
                base.Enabled = value;
                // Enabled is read back from the base rather than taken from value, so the handler
                // matches whatever the base actually stored. The handler must exist, so this can
                // be set only after Initialize.
                m_AcqHandler.Enabled = base.Enabled;
            }
        }

        /// <summary>
        /// The Number of strobes to request
        /// </summary>
        public int DataAmount
        {
            // Each accessor casts the boxed value directly. Assigning a value of another type,
            // such as an int to a double setting, succeeds on set but throws InvalidCastException
            // on the next get or during SetPhysicsParams.
            get { return (int)m_Variables["DataAmount"].Value; }
            set { m_Variables["DataAmount"].Value = value; }
        }

        /// <summary>
        /// Requested sweep time
        /// </summary>
        public double SweepTime
        {
            get { return (double)m_Variables["SweepTime"].Value; }
            set { m_Variables["SweepTime"].Value = value; }
        }

        /// <summary>
        /// Requested center frequency
        /// </summary>
        public double CenterFrequency
        {
            get { return (double)m_Variables["CenterFrequency"].Value; }
            set { m_Variables["CenterFrequency"].Value = value; }
        }

        /// <summary>
        /// Requested span
        /// </summary>
        public double Span
        {
            get { return (double)m_Variables["Span"].Value; }
            set { m_Variables["Span"].Value = value; }
        }

        /// <summary>
        /// LO mode
        /// </summary>
        public LOMode LOMode
        {
            get { return (LOMode)m_Variables["LOMode"].Value; }
            set { m_Variables["LOMode"].Value = value; }
        }

        /// <summary>
        /// Low band switch bypass
        /// </summary>
        public bool LowBandSwitchBypass
        {
            get { return (bool)m_Variables["LowBandSwitchBypass"].Value; }
            set { m_Variables["LowBandSwitchBypass"].Value = value; }
        }

        /// <summary>
        /// Requested Detector Mode
        /// </summary>
        public DetectorMode DetectorMode
        {
            get { return (DetectorMode)m_Variables["DetectorMode"].Value; }
            set { m_Variables["DetectorMode"].Value = value; }
        }

        /// <summary>
        /// Requested value for Front End Gain.
        /// </summary>
        public double FeGain
        {
            get { return (double)m_Variables["FrontEndGain"].Value; }
            set { m_Variables["FrontEndGain"].Value = value; }
        }

        /// <summary>
        /// Auto/Man/Off setting of FE gain settings (usally AutoFE)
        /// </summary>
        public ManualAutoOff FeGainMode
        {
            get { return (ManualAutoOff)m_Variables["FrontEndGainMode"].Value; }
            set { m_Variables["FrontEndGainMode"].Value = value; }
        }

        /// <summary>
        /// Requested Signal Path Optimization
        /// </summary>
        public SignalPathOptimizationMode SignalPathOptimizationMode
        {
            get { return (SignalPathOptimizationMode)m_Variables["SignalPathOptimizationMode"].Value; }
            set { m_Variables["SignalPathOptimizationMode"].Value = value; }
        }

        /// <summary>
        /// Requested Mechanical Attenuation
        /// </summary>
        public double MechanicalAttenuation
        {
            get { return (double)m_Variables["MechAttenuation"].Value; }
            set { m_Variables["MechAttenuation"].Value = value; }
        }

        /// <summary>
        /// Requested Electrical Attenuation
        /// </summary>
        public double ElectricalAttenuation
        {
            get { return (double)m_Variables["ElecAttenuation"].Value; }
            set { m_Variables["ElecAttenuation"].Value = value; }
        }

        /// <summary>
        /// Electrical Attenuation bypass
        /// </summary>
        public bool ElectricalAttenuationBypass
        {
            get { return (bool)m_Variables["ElecAttBypass"].Value; }
            set { m_Variables["ElecAttBypass"].Value = value; }
        }

        /// <summary>
        /// Requested Second Input Attenuation
        /// </summary>
        public double SecondInputAttenuation
        {
            get { return (double)m_Variables["SecondInputAttenuation"].Value; }
            set { m_Variables["SecondInputAttenuation"].Value = value; }
        }

        /// <summary>
        /// Requested Trigger Source
        /// </summary>
        public TriggerSource TriggerSource
        {
            get { return (TriggerSource)m_Variables["TriggerSource"].Value; }
            set { m_Variables["TriggerSource"].Value = value; }
        }

        /// <summary>
        /// Requested Trigger Level (only used for External IF or RF Trigger source)
        /// </summary>
        public double TriggerLevel
        {
            get { return (double)m_Variables["TriggerLevel"].Value; }
            set { m_Variables["TriggerLevel"].Value = value; }
        }

        /// <summary>
        /// Requested Trigger Slope (only used for External IF or RF Trigger source)
        /// </summary>
        public TriggerSlope TriggerSlope
        {
            get { return (TriggerSlope)m_Variables["TriggerSlope"].Value; }
            set { m_Variables["TriggerSlope"].Value = value; }
        }

        /// <summary>
        /// Determines if trigger delay is set; only used for External IF or RF trigger source
        /// </summary>
        public bool TriggerDelayState
        {
            get { return (bool)m_Variables["TriggerDelayState"].Value; }
            set { m_Variables["TriggerDelayState"].Value = value; }
        }

        /// <summary>
        /// Requested Trigger Delay
        /// </summary>
        public double TriggerDelay
        {
            get { return (double)m_Variables["TriggerDelay"].Value; }
            set { m_Variables["TriggerDelay"].Value = value; }
        }

        /// <summary>
        /// Requested Trigger Holdoff
        /// </summary>
        public double TriggerHoldoff
        {
            get { return (double)m_Variables["TriggerHoldoff"].Value; }
            set { m_Variables["TriggerHoldoff"].Value = value; }
        }

        /// <summary>
        /// Determines if manual or auto trigger holdoff.
        /// True = Auto holdoff.
        /// </summary>
        public bool TriggerHoldoffMode
        {
            get { return (bool)m_Variables["TriggerHoldoffMode"].Value; }
            set { m_Variables["TriggerHoldoffMode"].Value = value; }
        }

        /// <summary>
        /// Determines the holdoff type for a triggered sweep.
        /// </summary>
        public TriggerHoldoffType TriggerHoldoffType
        {
            get { return (TriggerHoldoffType)m_Variables["TriggerHoldoffType"].Value; }
            set { m_Variables["TriggerHoldoffType"].Value = value; }
        }

        /// <summary>
        /// Determines if Auto Trigger is in effect.
        /// </summary>
        public bool TriggerAutoState
        {
            get { return (bool)m_Variables["AutoTrigger"].Value; }
            set { m_Variables["AutoTrigger"].Value = value; }
        }

        /// <summary>
        /// Auto Trigger Time when auto trigger is on.  This determines how
        /// long the sweep will wait before triggering if the sweep is not
        /// triggered by the requested trigger. (0.0 == no time.. wait forever)
        /// </summary>
        public double TriggerAutoTime
        {
            get { return (double)m_Variables["AutoTriggerTime"].Value; }
            set { m_Variables["AutoTriggerTime"].Value = value; }
        }

        /// <summary>
        /// Requested trigger delay compensation
        /// </summary>
        public bool ZeroSpanTrigDelayCompensation
        {
            get { return (bool)m_Variables["ZeroSpanTrigDelayCompensation"].Value; }
            set { m_Variables["ZeroSpanTrigDelayCompensation"].Value = value; }
        }

        /// <summary>
        /// Requested RF Burst Trigger Bandwidth
        /// </summary>
        public RfBurstTriggerBandwidth RfBurstTriggerBandwidth
        {
            get { return (RfBurstTriggerBandwidth)m_Variables["RfBurstTriggerBandwidth"].Value; }
            set { m_Variables["RfBurstTriggerBandwidth"].Value = value; }
        }

        /// <summary>
        /// Requested RF Burst Trigger Level Type
        /// </summary>
        public RfBurstTriggerLevelType RfBurstTriggerLevelType
        {
            get { return (RfBurstTriggerLevelType)m_Variables["RfBurstTriggerLevelType"].Value; }
            set { m_Variables["RfBurstTriggerLevelType"].Value = value; }
        }


        /// <summary>
        /// Requested Frame Trigger Period - only used for TriggerSource == Periodic
        /// </summary>
        public double FrameTriggerPeriod
        {
            get { return (double)m_Variables["FrameTriggerPeriod"].Value; }
            set { m_Variables["FrameTriggerPeriod"].Value = value; }
        }

        /// <summary>
        /// Requested Frame Trigger Sync Source (only used for periodic trigger)
        /// </summary>
        public PeriodTrigSyncSource FrameTriggerSyncSource
        {
            get { return (PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value; }
            set { m_Variables["FrameTriggerSync"].Value = value; }
        }

        /// <summary>
        /// Requested one-shot offset for Frame Trigger - only used for TriggerSource == Periodic.
        /// </summary>
        public double FrameTriggerOffsetOnce
        {
            get { return (double)m_Variables["FrameTrigOffsetOnce"].Value; }
            set { m_Variables["FrameTrigOffsetOnce"].Value = value; }
        }

        /// <summary>
        /// Requested Video BW
        /// </summary>
        public double VideoBW
        {
            get { return (double)m_Variables["VideoBW"].Value; }
            set { m_Variables["VideoBW"].Value = value; }
        }

        /// <summary>
        /// Requested Resolution BW
        /// </summary>
        public double ResolutionBW
        {
            get { return (double)m_Variables["ResolutionBW"].Value; }
            set { m_Variables["ResolutionBW"].Value = value; }
        }

        /// <summary>
        /// Requested Resolution BW Type
        /// </summary>
        public RBWType ResolutionBWType
        {
            get { return (RBWType)m_Variables["ResolutionBWType"].Value; }
            set { m_Variables["ResolutionBWType"].Value = value; }
        }

        /// <summary>
        /// Requested PreAmp Mode
        /// </summary>
        public PreAmpMode PreAmpMode
        {
            get { return (PreAmpMode)m_Variables["PreAmpMode"].Value; }
            set { m_Variables["PreAmpMode"].Value = value; }
        }

        /// <summary>
        /// Determines if AGC is on - i.e. first IF Gain
        /// </summary>
        public bool IFGain
        {
            get { return (bool)m_Variables["IfHighGain"].Value; }
            set { m_Variables["IfHighGain"].Value = value; }
        }

        /// <summary>
        /// Determines if IF Gain is in auto or man mode
        /// </summary>
        public bool IFGainAuto
        {
            get { return (bool)m_Variables["IfGainAuto"].Value; }
            set { m_Variables["IfGainAuto"].Value = value; }
        }

        /// <summary>
        /// Requested Preselector Offset Enabled
        /// </summary>
        public double PreSelectorOffset
        {
            get { return (double)m_Variables["PreSelectorOffset"].Value; }
            set { m_Variables["PreSelectorOffset"].Value = value; }
        }

        /// <summary>
        /// Requested UsePreSelector value
        /// </summary>
        public bool UsePreselector
        {
            get { return (bool)m_Variables["UsePreSelector"].Value; }
            set { m_Variables["UsePreSelector"].Value = value; }
        }

        /// <summary>
        /// Requested Setting of the sweep time auto rule
        /// </summary>
        public SweepTimeAutoRule SweepTimeAutoRule
        {
            get { return (SweepTimeAutoRule)m_Variables["SweepTimeAutoRule"].Value; }
            set { m_Variables["SweepTimeAutoRule"].Value = value; }
        }

        /// <summary>
        /// Requested Gate Method
        /// </summary>
        public PhysicsGateMethod GateMethod
        {
            get { return (PhysicsGateMethod)m_Variables["GateMethod"].Value; }
            set { m_Variables["GateMethod"].Value = value; }
        }

        /// <summary>
        /// Requested Gate Source
        /// </summary>
        public PhysicsGateSource GateSource
        {
            get { return (PhysicsGateSource)m_Variables["GateSource"].Value; }
            set { m_Variables["GateSource"].Value = value; }
        }

        /// <summary>
        /// Requested Gate Control
        /// </summary>
        public GateControl GateControl
        {
            get { return (GateControl)m_Variables["GateControl"].Value; }
            set { m_Variables["GateControl"].Value = value; }
        }

        /// <summary>
        /// Requested Gate Polarity
        /// </summary>
        public GatePolarity GatePolarity
        {
            get { return (GatePolarity)m_Variables["GatePolarity"].Value; }
            set { m_Variables["GatePolarity"].Value = value; }
        }

        /// <summary>
        /// Requested Gate Delay
        /// </summary>
        public double GateDelay
        {
            get { return (double)m_Variables["GateDelay"].Value; }
            set { m_Variables["GateDelay"].Value = value; }
        }

        /// <summary>
        /// Requested Gate Duration
        /// </summary>
        public double GateDuration
        {
            get { return (double)m_Variables["GateDuration"].Value; }
            set { m_Variables["GateDuration"].Value = value; }
        }

        /// <summary>
        /// Requested Gate Level
        /// </summary>
        public double GateLevel
        {
            get { return (double)m_Variables["GateLevel"].Value; }
            set { m_Variables["GateLevel"].Value = value; }
        }

        /// <summary>
        /// Requested Gate Holdoff
        /// </summary>
        public double GateHoldoff
        {
            get { return (double)m_Variables["GateHoldoff"].Value; }
            set { m_Variables["GateHoldoff"].Value = value; }
        }

        /// <summary>
        /// Requested Gate Holdoff Mode
        /// </summary>
        public AutoManual GateHoldoffAuto
        {
            get { return (AutoManual)m_Variables["GateHoldoffAuto"].Value; }
            set { m_Variables["GateHoldoffAuto"].Value = value; }
        }

        /// <summary>
        /// Requested gate holdoff type
        /// </summary>
        public TriggerHoldoffType GateHoldoffType
        {
            get { return (TriggerHoldoffType)m_Variables["GateHoldoffType"].Value; }
            set { m_Variables["GateHoldoffType"].Value = value; }
        }

        /// <summary>
        /// Requested Gate Recovery Mode
        /// </summary>
        public AutoManual GateRecoveryMode
        {
            get { return (AutoManual)m_Variables["GateRecoveryMode"].Value; }
            set { m_Variables["GateRecoveryMode"].Value = value; }
        }

        /// <summary>
        /// Requested Sweep Configurations for HW Accelerated List Mode
        /// </summary>
        public ListSweepInfo[] HWAccListSweepConfig
        {
            get { return (ListSweepInfo[])m_Variables["HWAccListSweepConfig"].Value; }
            set { m_Variables["HWAccListSweepConfig"].Value = value; }
        }

        /// <summary>
        /// Requested Resource Lock GUID for HW Accelerated List Mode
        /// </summary>
        public System.Guid ResourceLock
        {
            get { return (System.Guid)m_Variables["ResourceLock"].Value; }
            set { m_Variables["ResourceLock"].Value = value; }
        }

        /// <summary>
        /// ReferenceLevel to use for converting to Normalized Complex
        /// values for Vmag or I/Q values (dBm). Setting to 0 will use system reference level.
        /// </summary>
        public double ReferenceLevel
        {
            get { return (double)m_Variables["ReferenceLevel"].Value; }
            set { m_Variables["ReferenceLevel"].Value = value; }
        }

        /// <summary>
        /// Scale per division to use for converting to Normalized Complex
        /// values for Vmag or I/Q values (dB)
        /// </summary>
        public double ScalePerDiv
        {
            get { return (double)m_Variables["ScalePerDiv"].Value; }
            set { m_Variables["ScalePerDiv"].Value = value; }
        }

        /// <summary>
        /// Noise Correction On/Off
        /// </summary>
        public bool NoiseCorrections
        {
            get { return (bool)m_Variables["Noise Corrections"].Value; }
            set { m_Variables["Noise Corrections"].Value = value; }
        }

        /// <summary>
        /// PhysicsServerLocation
        /// </summary>
        public string PhysicsServerLocation
        {
            get { return (string)m_Variables["PhysicsServerLocation"].Value; }
            set { m_Variables["PhysicsServerLocation"].Value = value; }
        }

        /// <summary>
        /// DataSourceLocation (file path or IP address)
        /// </summary>
        public string DataSourceLocation
        {
            get { return (string)m_Variables["DataSourceLocation"].Value; }
            set { m_Variables["DataSourceLocation"].Value = value; }
        }

        /// <summary>
        /// DataSourceLocationType (client or vsw lib)
        /// </summary>
        public LocationType DataSourceLocationType
        {
            get { return (LocationType)m_Variables["DataSourceLocationType"].Value; }
            set { m_Variables["DataSourceLocationType"].Value = value; }
        }

        /// <summary>
        /// DataSourceSimulationType (noise, vsw file)
        /// </summary>
        public SimulationType DataSourceSimulationType
        {
            get { return (SimulationType)m_Variables["DataSourceSimulationType"].Value; }
            set { m_Variables["DataSourceSimulationType"].Value = value; }
        }

        /// <summary>
        /// AmplitudeAdjustment
        /// </summary>
        public double AmplitudeAdjustment
        {
            get { return (double)m_Variables["AmplitudeAdjustment"].Value; }
            set { m_Variables["AmplitudeAdjustment"].Value = value; }
        }

        /// <summary>
        /// Requested AmpcorHandler - only used for Ampcor ON, otherwise it will be null
        /// </summary>
        public IAmpcorHandler AmpcorHandler
        {
            // Read-only. The instance is created in ConstructVariables, and the handler receives
            // it in InitializeAmpCorHandler during Initialize.
            get { return (Agilent.SA.GPSA.AmpcorHandler)m_Variables["AmpcorHandler"].Value; }
        }

        /// <summary>
        /// Database of platform measured information.
        /// </summary>
        public virtual System.Collections.Hashtable PlatformDatabase
        {
            get { return (System.Collections.Hashtable)m_Variables["PlatformDatabase"].Value; }
            set { m_Variables["PlatformDatabase"].Value = value; }
        }
        #endregion DATA

        /// <summary>
        /// Initializer for the SweepAcq class...
        /// </summary>
        /// <param name="handler">Current Handler passed in by the Factory</param>
        public override void Initialize(IMac handler)
        {
            // check to see if we are running in testapp or if a handler was passed in
            // if not then we need to create an AcqHandler that will determine Platform
            // to create and use.
            if (handler != null && (handler is SweepAcqHandler))
            {
                // A handler supplied by the factory is used only if it is a SweepAcqHandler. Any
                // other IMac, or null, falls through to creating a new handler.
                m_AcqHandler = (SweepAcqHandler)handler;
            }
            else
            {
                // PhysicsServerLocation is read from m_Variables. ConstructVariables must
                // therefore have populated it before Initialize; its default is "localhost".
                m_AcqHandler = new SweepAcqHandler(this.PhysicsServerLocation);
            }
            // The database reference is handed over here once. Later assignments to
            // PlatformDatabase on this object only update m_Variables and do not reach the
            // handler.
            m_AcqHandler.PlatformDatabase = this.PlatformDatabase;

            // register for event handlers for when acquire is done, new data is available and if the aborted event fires
            m_acqCompletedEventHandler = EventHandlerFactory.Create(new System.EventHandler(OnAcqDone), true);
            m_acqNewdataEventHandler = EventHandlerFactory.Create(new System.EventHandler(OnNewDataReady), true);
            // Aborted is routed to the base class's SafeInvokeAbortedEvent rather than to a local
            // handler, so the abort notification follows the base class's handling.
            m_acqAbortedEventHandler = EventHandlerFactory.Create(new System.EventHandler(base.SafeInvokeAbortedEvent), true);

            // Register all Event handlers
            m_AcqHandler.Completed += m_acqCompletedEventHandler;
            m_AcqHandler.Newdata += m_acqNewdataEventHandler;
            m_AcqHandler.Aborted += m_acqAbortedEventHandler;
            // Only Default is passed through unchanged. CopyOnSetup and DoNotCopyOnSetup both
            // reach the handler as DoNotCopyOnSetup. When CopyOnSetup is set, the copy is done
            // here in SetPhysicsIOParams rather than by the handler, so the system values are not
            // copied twice.
            m_AcqHandler.CopyFromSystemOnSetup = (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.Default) ? CopyFromSystemOnSetupType.Default : CopyFromSystemOnSetupType.DoNotCopyOnSetup;

            // add our SA Input/Output Settings to the measurement's settings
            m_IoSettings.AddToReplicateList(m_AcqHandler.SAInputOutputs);

            // initialize our SA Input/Output Settings
            this.ApplySAInputOutputSettings();

            // Initialize the AmpcorHandler
            this.InitializeAmpCorHandler();
        }

        private void InitializeAmpCorHandler()
        {
            // Pass on the reference to the current AmpcorHandler
            m_AcqHandler.AmpcorHandler = (Agilent.SA.GPSA.AmpcorHandler)this.AmpcorHandler;
        }

        #region VXPSetup functions
        protected override void AbortTask()
        {
            // The base abort runs first. This lets the base class set its abort state before the
            // hardware abort, so completion or new-data events raised during the abort are dropped
            // by the m_Aborted checks.
            base.AbortTask();
            // The null check allows abort to be called before Initialize or after Dispose has
            // cleared the handler.
            if (m_AcqHandler != null)
                m_AcqHandler.Abort();
        }

        protected override void SetupTask()
        {
            // IO settings are applied before the physics parameters and before Setup. The handler
            // then sees its final SA input/output state when it configures. Dirty is cleared only
            // after Setup returns, so an exception in Setup leaves the settings marked dirty for
            // the next setup.
            SetPhysicsIOParams();

            SetPhysicsParams();
            m_AcqHandler.Setup();
            // Cleared last, so Dirty is true only while there are changes the handler has not been
            // set up with.
            m_IoSettings.Dirty = false;
        }

        protected override void ExecuteTask()
        {
            // An abort that lands between setup and execute prevents the sweep from starting.
            if (!m_Aborted)
                m_AcqHandler.Execute();
        }
        #endregion VXPSetup functions

        #region event handlers
        protected virtual void OnAcqDone(object sender, EventArgs e)
        {
            // Completion after an abort is ignored, so DoPostProcess never sees the results of an
            // aborted sweep.
            if (!m_Aborted)
                this.m_Thread.SignalEvent("AcqDone");
        }

        protected virtual void OnNewDataReady(object sender, EventArgs e)
        {
            // Partial data after an abort is dropped in the same way as completion.
            if (!m_Aborted)
                this.m_Thread.SignalEvent("NewDataReady");
        }
        #endregion event handlers

        #region helper functions
        /// <summary>
        /// Every key read by the properties and by SetPhysicsParams must be added here. A missing
        /// or misspelled key, such as "Noise Corrections" with its space, fails only when it is
        /// first read.
        /// </summary>
        protected override void ConstructVariables()
        {
            // The default AmpcorHandler is created per measurement with the default ampcor number,
            // so AmpcorHandler is never null right after construction.
            m_Variables.Add("AmpcorHandler", new AmpcorHandler(AmpcorPhysicsUtil.AmpcorDefaultNumber));
            // The default of 601 points with a 1 MHz span centred at 50 MHz gives a point spacing
            // of 1e6 / 600, about 1667 Hz.
            m_Variables.Add("DataAmount", 601);
            m_Variables.Add("SweepTime", 1.0);
            m_Variables.Add("CenterFrequency", 50e6);
            m_Variables.Add("Span", 1e6);
            m_Variables.Add("LOMode", LOMode.Auto);
            m_Variables.Add("LowBandSwitchBypass", false);
            m_Variables.Add("DetectorMode", DetectorMode.RosenFell);
            m_Variables.Add("FrontEndGain", 0.0);
            m_Variables.Add("FrontEndGainMode", ManualAutoOff.Off);
            m_Variables.Add("SignalPathOptimizationMode", Agilent.Physics.SignalPathOptimizationMode.Normal);
            m_Variables.Add("MechAttenuation", 10.0);
            m_Variables.Add("ElecAttenuation", 0.0);
            m_Variables.Add("ElecAttBypass", false);
            m_Variables.Add("SecondInputAttenuation", 20.0);
            m_Variables.Add("TriggerSource", TriggerSource.Free);
            m_Variables.Add("TriggerLevel", 0.5);
            m_Variables.Add("TriggerSlope", TriggerSlope.Positive);
            m_Variables.Add("TriggerDelayState", false);
            m_Variables.Add("TriggerDelay", 0.0);
            m_Variables.Add("ZeroSpanTrigDelayCompensation", false);
            m_Variables.Add("TriggerHoldoff", 0.0);
            m_Variables.Add("TriggerHoldoffMode", false);
            m_Variables.Add("TriggerHoldoffType", TriggerHoldoffType.Off);
            m_Variables.Add("AutoTrigger", false);
            m_Variables.Add("AutoTriggerTime", 0.0);
            m_Variables.Add("RfBurstTriggerBandwidth", RfBurstTriggerBandwidth.FiftyKHz);
            m_Variables.Add("RfBurstTriggerLevelType", RfBurstTriggerLevelType.Absolute);
            m_Variables.Add("FrameTriggerPeriod", 0.02);
            m_Variables.Add("FrameTriggerSync", PeriodTrigSyncSource.None);
            m_Variables.Add("FrameTrigOffsetOnce", 0.0);
            m_Variables.Add("VideoBW", 1e6);
            m_Variables.Add("ResolutionBW", 1e6);
            m_Variables.Add("ResolutionBWType", RBWType.Gaussian);
            m_Variables.Add("PreAmpMode", PreAmpMode.Off);
            m_Variables.Add("IfHighGain", false);
            m_Variables.Add("IfGainAuto", false);
            m_Variables.Add("PreSelectorOffset", 0.0);
            m_Variables.Add("UsePreSelector", true);
            m_Variables.Add("SweepTimeAutoRule", SweepTimeAutoRule.Normal);
            m_Variables.Add("GateMethod", PhysicsGateMethod.None);
            m_Variables.Add("GateSource", PhysicsGateSource.None);
            m_Variables.Add("GateControl", GateControl.Edge);
            m_Variables.Add("GatePolarity", GatePolarity.Positive);
            m_Variables.Add("GateDelay", 0.0);
            m_Variables.Add("GateDuration", 0.0);
            m_Variables.Add("GateLevel", 0.0);
            m_Variables.Add("GateHoldoff", 0.0);
            m_Variables.Add("GateHoldoffAuto", AutoManual.Auto);
            m_Variables.Add("GateHoldoffType", TriggerHoldoffType.Off);
            m_Variables.Add("GateRecoveryMode", AutoManual.Auto);
            // An empty array rather than null, so the cast in SetPhysicsParams always yields a
            // usable array when no list sweep is configured.
            m_Variables.Add("HWAccListSweepConfig", new Agilent.SA.MAC.ListInfo.ListSweepInfo[] { });
            m_Variables.Add("ResourceLock", System.Guid.Empty);
            m_Variables.Add("Noise Corrections", false);
            // 0 dBm means the system reference level is used, as the ReferenceLevel property
            // describes.
            m_Variables.Add("ReferenceLevel", 0.0);
            m_Variables.Add("ScalePerDiv", 10.0);
            m_Variables.Add("PhysicsServerLocation", "localhost");
            m_Variables.Add("DataSourceSimulationType", SimulationType.Noise);
            m_Variables.Add("DataSourceLocation", "");
            m_Variables.Add("DataSourceLocationType", LocationType.Simulation);
            m_Variables.Add("AmplitudeAdjustment", 0.0);
            // Null until a caller sets it. Initialize hands this value to the handler as it stands
            // at that moment.
            m_Variables.Add("PlatformDatabase", null);
        }

        /// <summary>
        /// Copies every stored setting to the handler before each Setup. A new setting needs its
        /// key in ConstructVariables, a property, and a line here; otherwise the handler keeps its
        /// own value.
        /// </summary>
        protected virtual void SetPhysicsParams()
        {
            m_AcqHandler.DataAmount = (int)m_Variables["DataAmount"].Value;
            m_AcqHandler.SweepTime = (double)m_Variables["SweepTime"].Value;
            m_AcqHandler.CenterFrequency = (double)m_Variables["CenterFrequency"].Value;
            m_AcqHandler.Span = (double)m_Variables["Span"].Value;
            m_AcqHandler.LowBandSwitchBypass = (bool)m_Variables["LowBandSwitchBypass"].Value;
            m_AcqHandler.DetectorMode = (DetectorMode)m_Variables["DetectorMode"].Value;
            m_AcqHandler.FeGain = (double)m_Variables["FrontEndGain"].Value;
            m_AcqHandler.FeGainMode = (ManualAutoOff)m_Variables["FrontEndGainMode"].Value;
            m_AcqHandler.MechAttenuation = (double)m_Variables["MechAttenuation"].Value;
            m_AcqHandler.ElecAttenuation = (double)m_Variables["ElecAttenuation"].Value;
            m_AcqHandler.EAttenBypass = (bool)m_Variables["ElecAttBypass"].Value;
            m_AcqHandler.SecondInputAttenuation = (double)m_Variables["SecondInputAttenuation"].Value;
            m_AcqHandler.TriggerSource = (TriggerSource)m_Variables["TriggerSource"].Value;
            m_AcqHandler.TriggerLevel = (double)m_Variables["TriggerLevel"].Value;
            m_AcqHandler.TriggerSlope = (TriggerSlope)m_Variables["TriggerSlope"].Value;
            m_AcqHandler.TriggerDelayState = (bool)m_Variables["TriggerDelayState"].Value;
            m_AcqHandler.TriggerDelay = (double)m_Variables["TriggerDelay"].Value;
            m_AcqHandler.TriggerHoldoff = (double)m_Variables["TriggerHoldoff"].Value;
            m_AcqHandler.TriggerHoldoffMode = (bool)m_Variables["TriggerHoldoffMode"].Value;
            m_AcqHandler.TriggerHoldoffType = (TriggerHoldoffType)m_Variables["TriggerHoldoffType"].Value;
            m_AcqHandler.ZeroSpanTrigDelayCompensation = (bool)m_Variables["ZeroSpanTrigDelayCompensation"].Value;
            m_AcqHandler.AutoTriggerState = (bool)m_Variables["AutoTrigger"].Value;
            m_AcqHandler.AutoTriggerTime = (double)m_Variables["AutoTriggerTime"].Value;
            m_AcqHandler.RfBurstTriggerBandwidth = (RfBurstTriggerBandwidth)m_Variables["RfBurstTriggerBandwidth"].Value;
            m_AcqHandler.RfBurstTriggerLevelType = (RfBurstTriggerLevelType)m_Variables["RfBurstTriggerLevelType"].Value;
            m_AcqHandler.FrameTrigPeriod = (double)m_Variables["FrameTriggerPeriod"].Value;
            m_AcqHandler.FrameTrigSync = (PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value;
            m_AcqHandler.FrameTrigOffsetOnce = (double)m_Variables["FrameTrigOffsetOnce"].Value;
            m_AcqHandler.VideoBW = (double)m_Variables["VideoBW"].Value;
            m_AcqHandler.ResolutionBW = (double)m_Variables["ResolutionBW"].Value;
            m_AcqHandler.ResolutionBWType = (RBWType)m_Variables["ResolutionBWType"].Value;
            m_AcqHandler.PreAmpMode = (PreAmpMode)m_Variables["PreAmpMode"].Value;
            m_AcqHandler.PreSelectorOffset = (double)m_Variables["PreSelectorOffset"].Value;
            m_AcqHandler.UsePreSelector = (bool)m_Variables["UsePreSelector"].Value;
            m_AcqHandler.GateMethod = (PhysicsGateMethod)m_Variables["GateMethod"].Value;
            m_AcqHandler.GateSource = (PhysicsGateSource)m_Variables["GateSource"].Value;
            m_AcqHandler.GateControl = (GateControl)m_Variables["GateControl"].Value;
            m_AcqHandler.GatePolarity = (GatePolarity)m_Variables["GatePolarity"].Value;
            m_AcqHandler.GateDelay = (double)m_Variables["GateDelay"].Value;
            m_AcqHandler.GateDuration = (double)m_Variables["GateDuration"].Value;
            m_AcqHandler.GateLevel = (double)m_Variables["GateLevel"].Value;
            m_AcqHandler.GateHoldoff = (double)m_Variables["GateHoldoff"].Value;
            m_AcqHandler.GateHoldoffAuto = (AutoManual)m_Variables["GateHoldoffAuto"].Value;
            m_AcqHandler.GateHoldoffType = (TriggerHoldoffType)m_Variables["GateHoldoffType"].Value;
            m_AcqHandler.GateRecoveryMode = (AutoManual)m_Variables["GateRecoveryMode"].Value;
            m_AcqHandler.HWAccListSweepConfig = (Agilent.SA.MAC.ListInfo.ListSweepInfo[])m_Variables["HWAccListSweepConfig"].Value;
            m_AcqHandler.ResourceLock = (System.Guid)m_Variables["ResourceLock"].Value;
            m_AcqHandler.ReferenceLevel = (double)m_Variables["ReferenceLevel"].Value;
            m_AcqHandler.ScalePerDiv = (double)m_Variables["ScalePerDiv"].Value;
            m_AcqHandler.NoiseCorrections = (bool)m_Variables["Noise Corrections"].Value;
            m_AcqHandler.DataSourceSimulationType = (SimulationType)m_Variables["DataSourceSimulationType"].Value;
            m_AcqHandler.DataSourceLocation = (string)m_Variables["DataSourceLocation"].Value;
            m_AcqHandler.DataSourceLocationType = (LocationType)m_Variables["DataSourceLocationType"].Value;
            m_AcqHandler.AmplitudeAdjustment = (double)m_Variables["AmplitudeAdjustment"].Value;
            // LOMode is cast with its full namespace to PhysicsEnums.LOMode, the type the
            // handler's property expects.
            m_AcqHandler.LOMode = (Agilent.SA.MAC.PhysicsEnums.LOMode)m_Variables["LOMode"].Value;
        }

        /// <summary>
        /// Controls whether analyzer settings are copied to the measurement's parameters on measurement setup
        /// </summary>
        public virtual CopyFromSystemOnSetupType CopyFromSystemOnSetup
        {
            get { return m_CopyFromSystemOnSetup; }
            set
            {
                m_CopyFromSystemOnSetup = value;
                // Same mapping as in Initialize. The handler sees Default or DoNotCopyOnSetup, and
                // copying for CopyOnSetup stays in SetPhysicsIOParams. This setter dereferences
                // m_AcqHandler, so it can be used only after Initialize has run.
                m_AcqHandler.CopyFromSystemOnSetup = (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.Default) ? CopyFromSystemOnSetupType.Default : CopyFromSystemOnSetupType.DoNotCopyOnSetup;
            }
        }

        /// <summary>
        /// Applies SAInputOutput settings in all replicas
        /// </summary>
        public virtual void ApplySAInputOutputSettings()
        {
            // Pushes the current settings to every replica registered through AddToReplicateList.
            m_IoSettings.ApplySettingsToReplicateList();
        }

        /// <summary>
        /// Returns the interface for manipulating SAInputOutput settings
        /// </summary>
        public ISAInputOutputSettings SAInputOutputs
        {
            get { return m_IoSettings; }
        }

        /// <summary>
        /// Sets Sweep and Zero-span specific measurement parameters for SAInputOutputs
        /// </summary>
        protected virtual void SetPhysicsIOParams()
        {
            // Copying must come before ApplySAInputOutputSettings, so the freshly copied system
            // values are the ones pushed to every replica.
            if (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.CopyOnSetup)
                m_IoSettings.CopySystemParameterValues();
            ApplySAInputOutputSettings();
        }
        #endregion helper functions
    }
}
