using System;
using System.Collections;
using System.Threading;

using Agilent.Physics;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Types;
using Agilent.SA.MAC;


using static Agilent.SA.MAC.PhysicsEnums.PreFilterEnable;



namespace Agilent.SA.MAC
{
    // This data is used to communicate with the UI.
    public class ClientBufferEventArgs : EventArgs
    {
        private int m_AnalysisSampleLength;
        public int AnalysisSampleLength
        {
            get { return m_AnalysisSampleLength; }
            set { m_AnalysisSampleLength = value; }
        }
    }

    /// <summary>
    /// Abstract class used for measurements that need to use the ListSeqAcqHandler
    /// for acquisitions. This type of measurement uses a different synchronization method
    /// for waiting for acquisitions.
    /// </summary>
    public abstract class MacLseqMeasBase : MacMeasBase, ISAInputOutput
    {
        #region Constructors
        /// <summary>
        /// Registers the "SequenceComplete" state with the engine thread so that OnListSeqComplete
        /// can later signal it by that exact name; the string must match the one passed to
        /// SignalEvent.
        /// </summary>
        public MacLseqMeasBase()
            : base()
        {
            // Create the SequenceComplete method and wait
            m_Thread.AddMethod("SequenceComplete", new EngineThread.EventDelegateWithArg(SequenceComplete));

            // We want to create the SAInputOutputs object so that it is in the variable list here.
            // The ListSeqAcqHandler is attached to it in the Initialize method.
            m_IoSettings = new SAInputOutputProperties(m_Variables, this.GetType().Name + "Settings");
        }
        #endregion

        #region IMac overrides
        public override Boolean Enabled
        {
            get { return base.Enabled; }
            set
            {
                base.Enabled = value;
                // m_LseqAcqHandler is assigned only in Initialize, so setting Enabled before
                // Initialize throws a NullReferenceException.
                m_LseqAcqHandler.Enabled = value;
                if (value)
                {
                    // The handler is enabled before resources are prepared, and on disable it is
                    // disabled before they are released, so the handler always follows the MAC's
                    // enabled state.
                    PrepareResources();
                }
                else
                {
                    ReleaseResources();
                }
            }
        }
        #endregion

        #region Methods and properties implemented by derived classes
        /// <summary>
        /// SequenceComplete() is a "state", which is really a Callback function called
        /// when the ListSeqAcqHandler homeostasis reaches the state where all
        /// acquisitions are completed.
        /// </summary>
        protected abstract void SequenceComplete(Object e);
        #endregion

        #region Instance Data - Protected members
        /// The ListSeqAcqHandler used by this MAC for its acquisitions.
        protected ListSeqAcqHandler m_LseqAcqHandler;

        /// <summary>
        /// The default keeps both this MAC and its handler from copying system I/O settings during
        /// setup until CopyFromSystemOnSetup is set otherwise.
        /// </summary>
        protected CopyFromSystemOnSetupType m_CopyFromSystemOnSetup = CopyFromSystemOnSetupType.DontUpdateSAInputOutputPropertiesOnSetup;
        #endregion

        #region Variables and Properties

        protected override
        void ConstructVariables()
        {
            // Default property values.
            m_Variables.Add("AutoRfRangeMode", false);                                                  // Do not use Auto-RF range detection mode
            // Every key added here is read back by name through a cast in the matching property,
            // so a value's type must stay the same as the one given here or the cast throws
            // InvalidCastException.
            m_Variables.Add("DataSourceLocation", "dummy");                                             // Physics FileServer Location
            m_Variables.Add("DataSourceLocationType", LocationType.Local);                              // Physics FileServer location type.  May be Local or Remote.
            m_Variables.Add("DataSourceSimulationType", SimulationType.Normal);                         // Physics special mode simulation type.
            m_Variables.Add("IFType", PhysicsEnums.IFTypes.Auto);                                       // IF filter type
            m_Variables.Add("IFWideMax", false);                                                        // IFWideMax digitizer selection flag.  May be true or false.
            m_Variables.Add("IFGain", 0.0);                                                             // IF Gain value, required if AutoRfRangeMode is false.
            m_Variables.Add("ListSequenceAcquisitionInfo", new ListSequenceAcquisitionInfo[0]);         // Acquisition parameters information for the list sequence.
            m_Variables.Add("MechAttenBypass", false);                                                  // Bypass the mechanical attenuator.  May be true or false.
            m_Variables.Add("MechAttenuation", 10.0);                                                   // Mechanical Attenuation value, required if AutoRfRangeMode is false.
            m_Variables.Add("LOMode", Agilent.Physics.LOMode.FixedLowBand);                                             // Define the current system LO mode
            m_Variables.Add("NumAcquisitions", 1);                                                      // Number of acquisitions.
            m_Variables.Add("PhysicsServerLocation", "localhost");                                      // Physics Server name - "localhost" == the local Physics Engine.
            m_Variables.Add("PreFilterBW", 1.0e7);                                                      // PreFilter BW value : range match to IFFlter BW range or device capabilty
            m_Variables.Add("PreFilterEnable", Off);                                                    // PreFilter ON/OFF : use compatible ENUM
            m_Variables.Add("ResourceLock", Guid.Empty);                                                // Token used to prevent more than one measurement from using the physics at a time.
            // Zero means wait forever for a trigger rather than time out at once.
            m_Variables.Add("TriggerTimeout", 0.0);                                                     // Trigger timeout in seconds.  Use 0.0 to wait forever.
            m_Variables.Add("UsePreSelector", false);                                                   // Indicates whether to use the preSelector or not
            m_Variables.Add("SequencedInput", false);                                                   // Indicates whether to use the sequenced input or not

            // Properties containing results from the previous acquisition
            m_Variables.Add("ErrorsAndWarnings", new System.Collections.Hashtable());     // Hashtable containing errors and warnings from the previous acquisition.
            m_Variables.Add("ActualAcqTime", 0.0);                                        // Actual acquisition time of the previous acquisition in seconds.

            m_Variables.Add("ActualAcquisitionPoints", 0);                                // Actual number of sample points captured in the previous acquisition.
            m_Variables.Add("ActualIFBW", 1.0e7);                                         // Actual IF Bandpass filter bandwidth in Hz of the previous acquisition.
            m_Variables.Add("ActualIFType", Agilent.Physics.IFTypes.Wide);                // Actual IF Filter type of the previous acquisition.  May be IFTypes.Wide, IFTypes.Zoom or IFTypes.Narrow
            m_Variables.Add("ActualPreFilterBW", 0.0);                                    // Actual PreFilter Bandpass filter bandwidth in Hz of the previous acquisition.
            m_Variables.Add("ADCOverRange", false);                                       // Flag indicating whether the previous acquisition saw clipping in the ADC, and therefore over-ranged.  May be true or false.
            m_Variables.Add("AuxTriggerDelay", 0.0);                                      // Aux trigger delay in seconds of the previous acquisition.
            m_Variables.Add("MechanicalAttenuatorBypassUsed", false);                     // Flag indicating whether the mechanical attenuator bypass was used by the previous acquisition.  May be true or false.
            // Sample interval is the inverse of the sample rate; for example, a rate of 1.0e7
            // samples per second gives 1.0e-7 s.
            m_Variables.Add("SampleInterval", 0.0);                                       // The delay between capture times for adjacent sample points in the acquired data, 1/(the sample rate).
            m_Variables.Add("StatusBits", new System.Collections.Hashtable());            // Hashtable containing status bits from the previous acquisition.
            m_Variables.Add("TriggerInterpolatorTime", 0.0);                              // Interpolated error correction time in seconds of the previous acquisition.

            // The key contains spaces, and MPAdapterGlobalInputPort and UseMPAdapter read it with
            // exactly this spelling.
            m_Variables.Add("Multiport Adapter GlobalInputPort", MultiportAdapterInputPort.Port1); // Multiport Adapter channel index property
            m_Variables.Add("Multiport Adapter Used", false);                                      // Multiport Adapter connection property used to get globale or local input port
            m_Variables.Add("PlatformDatabase", new Hashtable());                                  // data from platform DB , which is set from Inst.Conf
            m_Variables.Add("RFIOLoss", 0.0);
        }

        public String DataSourceLocation
        {
            get { return (string)m_Variables["DataSourceLocation"].Value; }
            set { m_Variables["DataSourceLocation"].Value = value; }
        }

        public LocationType DataSourceLocationType
        {
            get { return (LocationType)m_Variables["DataSourceLocationType"].Value; }
            set { m_Variables["DataSourceLocationType"].Value = value; }
        }

        public SimulationType DataSourceSimulationType
        {
            get { return (SimulationType)m_Variables["DataSourceSimulationType"].Value; }
            set { m_Variables["DataSourceSimulationType"].Value = value; }
        }

        public PhysicsEnums.IFTypes IFType
        {
            get { return (PhysicsEnums.IFTypes)m_Variables["IFType"].Value; }
            set { m_Variables["IFType"].Value = value; }
        }

        public Boolean AutoRfRangeMode
        {
            get { return (Boolean)m_Variables["AutoRfRangeMode"].Value; }
            set { m_Variables["AutoRfRangeMode"].Value = value; }
        }

        public Boolean IFWideMax
        {
            get { return (Boolean)m_Variables["IFWideMax"].Value; }
            set { m_Variables["IFWideMax"].Value = value; }
        }

        public Double IFGain
        {
            get { return (Double)m_Variables["IFGain"].Value; }
            set { m_Variables["IFGain"].Value = value; }
        }

        public ListSequenceAcquisitionInfo[] ListSequenceAcquisitionInfo
        {
            get { return (ListSequenceAcquisitionInfo[])m_Variables["ListSequenceAcquisitionInfo"].Value; }
            set { m_Variables["ListSequenceAcquisitionInfo"].Value = value; }
        }

        public Boolean MechanicalAttenuationBypass
        {
            get { return (Boolean)m_Variables["MechAttenBypass"].Value; }
            set { m_Variables["MechAttenBypass"].Value = value; }
        }

        public Double MechAttenuation
        {
            get { return (Double)m_Variables["MechAttenuation"].Value; }
            set { m_Variables["MechAttenuation"].Value = value; }
        }

        public Agilent.Physics.LOMode LOMode
        {
            get { return (Agilent.Physics.LOMode)m_Variables["LOMode"].Value; }
            set { m_Variables["LOMode"].Value = value; }
        }

        public Int32 NumAcquisitions
        {
            get { return (Int32)m_Variables["NumAcquisitions"].Value; }
            set { m_Variables["NumAcquisitions"].Value = value; }
        }

        public String PhysicsServerLocation
        {
            get { return (string)m_Variables["PhysicsServerLocation"].Value; }
            set { m_Variables["PhysicsServerLocation"].Value = value; }
        }

        public Double PreFilterBW
        {
            get { return (Double)m_Variables["PreFilterBW"].Value; }
            set { m_Variables["PreFilterBW"].Value = value; }
        }

        public PreFilterEnable PreFilterEnable
        {
            get { return (PreFilterEnable)m_Variables["PreFilterEnable"].Value; }
            set { m_Variables["PreFilterEnable"].Value = value; }
        }

        public Guid ResourceLock
        {
            get { return (Guid)m_Variables["ResourceLock"].Value; }
            set { m_Variables["ResourceLock"].Value = value; }
        }

        public Boolean UsePreSelector
        {
            get { return (Boolean)m_Variables["UsePreSelector"].Value; }
            set { m_Variables["UsePreSelector"].Value = value; }
        }

        public Boolean SequencedInput
        {
            get { return (Boolean)m_Variables["SequencedInput"].Value; }
            set { m_Variables["SequencedInput"].Value = value; }
        }

        public Hashtable ErrorsAndWarnings
        {
            get { return (Hashtable)m_Variables["ErrorsAndWarnings"].Value; }
        }

        public Double ActualAcqTime
        {
            get { return (Double)m_Variables["ActualAcqTime"].Value; }
        }

        public Int32 ActualAcquisitionPoints
        {
            get { return (Int32)m_Variables["ActualAcquisitionPoints"].Value; }
        }

        public Double ActualIFBw
        {
            get { return (Double)m_Variables["ActualIFBW"].Value; }
        }

        /// <summary>
        /// The stored default is of type Agilent.Physics.IFTypes, but this getter casts to
        /// PhysicsEnums.IFTypes, so the two types must be compatible for the cast to succeed.
        /// </summary>
        public PhysicsEnums.IFTypes ActualIFType
        {
            get { return (PhysicsEnums.IFTypes)m_Variables["ActualIFType"].Value; }
        }

        public Double ActualPreFilterBW
        {
            get { return (Double)m_Variables["ActualPreFilterBW"].Value; }
        }

        public Boolean ADCOverRange
        {
            get { return (Boolean)m_Variables["ADCOverRange"].Value; }
        }

        public Double AuxTriggerDelay
        {
            get { return (Double)m_Variables["AuxTriggerDelay"].Value; }
        }

        public Boolean MechanicalAttenuatorBypassUsed
        {
            get { return (Boolean)m_Variables["MechanicalAttenuatorBypassUsed"].Value; }
        }

        public Double SampleInterval
        {
            get { return (Double)m_Variables["SampleInterval"].Value; }
        }

        public Hashtable StatusBits
        {
            get { return (Hashtable)m_Variables["StatusBits"].Value; }
        }

        public Double TriggerInterpolatorTime
        {
            get { return (Double)m_Variables["TriggerInterpolatorTime"].Value; }
        }

        public Hashtable PlatformDatabase
        {
            get { return (Hashtable)m_Variables["PlatformDatabase"].Value; }
            set
            {
                m_Variables["PlatformDatabase"].Value = value;
            }
        }

        public MultiportAdapterInputPort MPAdapterGlobalInputPort
        {
            get { return (MultiportAdapterInputPort)this.m_Variables["Multiport Adapter GlobalInputPort"].Value; }
            set
            { this.m_Variables["Multiport Adapter GlobalInputPort"].Value = value; }
        }

        public bool UseMPAdapter
        {
            get { return (bool)this.m_Variables["Multiport Adapter Used"].Value; }
            set
            { this.m_Variables["Multiport Adapter Used"].Value = value; }
        }

        public double RFIOLoss
        {
            get { return (double)this.m_Variables["RFIOLoss"].Value; }
            set
            {
                this.m_Variables["RFIOLoss"].Value = value;
            }
        }

        #endregion

        #region Instance data - Protected members

        /// <summary>
        /// I/O Settings
        /// </summary>
        protected SAInputOutputProperties m_IoSettings;

        #endregion

        #region Private members
        private EventHandler m_acqCompletedEventHandler;
        private EventHandler m_acqAbortedEventHandler;
        private EventHandler m_acqWaitForTriggerEventHandler;
        private EventHandler m_acqTriggeredEventHandler;
        /// <summary>
        /// Event that is fired when the MAC has client data ready
        /// </summary>
        public EventHandler ClientBufferReady;
        #endregion

        #region Execution methods
        /// <summary>
        /// Initialize the MAC with the given ListSeqAcqHandler, or with a new one if none is given.
        /// </summary>
        public override void Initialize(IMac acqHandler)
        {
            // Set up the internal ListSeqAcqHandler.
            if (acqHandler != null && acqHandler is ListSeqAcqHandler)
            {
                // A handler passed in from outside is used as it is; anything else, including
                // null, gets a new handler connected to PhysicsServerLocation, so that property
                // must be set before Initialize is called.
                m_LseqAcqHandler = (ListSeqAcqHandler)acqHandler;
            }
            else
            {
                m_LseqAcqHandler = new ListSeqAcqHandler(this.PhysicsServerLocation);
            }

            // The handler is always initialized with null, whether it was passed in or newly
            // created.
            m_LseqAcqHandler.Initialize(null);

            // Set m_LseqAcqHandler.CopyFromSystemOnSetup to its own never copies, regardless of our option.  We do this because we will explicitly call
            // CopySystemParameterValues() when we need to in UpdateResults.
            m_LseqAcqHandler.CopyFromSystemOnSetup = m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.DontUpdateSAInputOutputPropertiesOnSetup ?
                                                     CopyFromSystemOnSetupType.DontUpdateSAInputOutputPropertiesOnSetup :
                                                     CopyFromSystemOnSetupType.UpdateSAInputOutputPropertiesOnSetup;
            // Add this MAC-specific I/O settings object to the replicate list in the ListSeqAcqHandler I/O Settings so that the handler will
            // apply the MAC settings, rather than the ones built into the handler itself.  If this isn't done, then we wouldn't be able to
            // select port 2 for USB.
            m_IoSettings.AddToReplicateList(m_LseqAcqHandler.SAInputOutputs);

            // Apply our MacLseqMeasBase SAInputOutputSettings to the replicate list (m_LseqAcqHandler.SAInputOutputs).
            ApplySAInputOutputSettings();

            // Event subscription comes last, so the handler fires no events to this MAC before its
            // settings are in place.
            InitializeCommon();
        }

        protected virtual
        void InitializeCommon()
        {
            // Set up the event handlers from the ListSeqAcqHandler.
            m_acqCompletedEventHandler = EventHandlerFactory.Create(new EventHandler(OnListSeqComplete), true);
            // The true argument is passed the same way for all four handlers; the same delegate
            // instances are kept in fields so that Dispose can unsubscribe them.
            m_acqAbortedEventHandler = EventHandlerFactory.Create(new EventHandler(SafeInvokeAbortedEvent), true);
            m_acqWaitForTriggerEventHandler = EventHandlerFactory.Create(new EventHandler(SafeInvokeWaitForTriggerEvent), true);
            m_acqTriggeredEventHandler = EventHandlerFactory.Create(new EventHandler(SafeInvokeTriggeredEvent), true);

            // Add them to the event list.
            m_LseqAcqHandler.Completed += m_acqCompletedEventHandler;
            m_LseqAcqHandler.Aborted += m_acqAbortedEventHandler;
            m_LseqAcqHandler.WaitForTrigger += m_acqWaitForTriggerEventHandler;
            m_LseqAcqHandler.Triggered += m_acqTriggeredEventHandler;
        }
        #endregion

        #region Methods
        /// <summary>
        /// SetupTask() is called in the context of the caller's execution thread, from the
        /// private method PerformSetupTask which MAC clients do not see.
        /// </summary>
        protected override
        void SetupTask()
        {
            // Order matters: the I/O settings are applied first, then the variables are copied,
            // then the handler's Setup runs, so that Setup sees the current values.
            SetPhysicsIOParams();

            SetupParameterForLseqAcqHandler();

            m_LseqAcqHandler.Setup();

            // Set dirty flag to false after setup.
            m_IoSettings.Dirty = false;
        }

        /// <summary>
        /// ExecuteTask() is called in the context of the caller's execution thread, from the
        /// private method PerformExecuteTask which MAC clients do not see.
        /// </summary>
        protected override
        void ExecuteTask()
        {
            // An execute after an abort is skipped without starting an acquisition.
            if (!m_Aborted && m_LseqAcqHandler != null)
                m_LseqAcqHandler.Execute();
        }

        protected override
        void AbortTask()
        {
            base.AbortTask();
            // Calls the handler with no null check, so an abort before Initialize or after Dispose
            // throws.
            m_LseqAcqHandler.Abort();
        }

        bool m_disposed = false;     // to detect redundant calls to Dispose()...
        /// <summary>
        /// Dispose method for release resources occupied by this module
        /// </summary>
        protected override
        void Dispose(Boolean disposing)
        {
            // Repeated Dispose calls return here, so the handler is disposed and events are
            // removed only once.
            if (m_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Remove this settings object from the replicate list so that we don't continue to reference it.
                if (m_IoSettings != null)
                {
                    // Removes the handler's settings from the replicate list so that this object
                    // no longer references them.
                    m_IoSettings.RemoveAllFromReplicateList();
                }

                // Remove the event handlers from the ListSeqAcqHandler and dispose it.
                if (m_LseqAcqHandler != null)
                {
                    // Events are removed before the handler is disposed, so no event reaches this
                    // MAC while the handler is being torn down.
                    m_LseqAcqHandler.Completed -= m_acqCompletedEventHandler;
                    m_LseqAcqHandler.Aborted -= m_acqAbortedEventHandler;
                    m_LseqAcqHandler.WaitForTrigger -= m_acqWaitForTriggerEventHandler;
                    m_LseqAcqHandler.Triggered -= m_acqTriggeredEventHandler;

                    // The handler is disposed here even when it was passed in to Initialize, so
                    // the MAC owns it after Initialize.
                    m_LseqAcqHandler.Dispose();
                }

                SequenceTaskMgr.Dispose();
            }

            // set object references to null...
            m_IoSettings = null;
            // References are cleared whether or not disposing is true.
            m_LseqAcqHandler = null;

            base.Dispose(disposing);
            // The flag is set only after base.Dispose returns; if it throws, a later call runs the
            // cleanup again.
            m_disposed = true;
        }

        /// <summary>
        /// Indicates that the ListSeqAcqHandler has finished its job.  Set the Thread Event to
        /// wake up the SequenceComplete method wait (start state machine to call the callback
        /// method SequenceComplete()
        /// </summary>
        protected virtual
        void OnListSeqComplete(Object sender, EventArgs e)
        {
            // A completion that arrives after an abort is dropped, so SequenceComplete never runs
            // for an aborted sequence.
            if (!m_Aborted)
            {
                m_Thread.SignalEvent("SequenceComplete", e);
            }
        }

        protected virtual
        void SetupParameterForLseqAcqHandler()
        {
            // Set up ListSeqAcqHandler variables.
            // Any of the values may or may not have valid values.  In particular,
            // values like ActualAcqTime, which are outputs only.
            m_LseqAcqHandler.Variables[ListSeqAcqHandler.NameStrings.IFType].Value = m_Variables["IFType"].Value;
            // Each value is copied as is, including settings not yet set, so the handler gets
            // whatever m_Variables holds at setup.
            m_LseqAcqHandler.Variables[ListSeqAcqHandler.NameStrings.IFWideMax].Value = m_Variables["IFWideMax"].Value;
            m_LseqAcqHandler.Variables[ListSeqAcqHandler.NameStrings.IFGain].Value = m_Variables["IFGain"].Value;
            m_LseqAcqHandler.Variables[ListSeqAcqHandler.NameStrings.ListSequenceAcquisitionInfo].Value = m_Variables["ListSequenceAcquisitionInfo"].Value;
            m_LseqAcqHandler.Variables[ListSeqAcqHandler.NameStrings.MechAttBypass].Value = m_Variables["MechAttenBypass"].Value;
            m_LseqAcqHandler.Variables[ListSeqAcqHandler.NameStrings.MechAttenuation].Value = m_Variables["MechAttenuation"].Value;
            m_LseqAcqHandler.Variables[ListSeqAcqHandler.NameStrings.LOMode].Value = m_Variables["LOMode"].Value;
            m_LseqAcqHandler.Variables[ListSeqAcqHandler.NameStrings.NumAcquisitions].Value = m_Variables["NumAcquisitions"].Value;
            m_LseqAcqHandler.Variables[ListSeqAcqHandler.NameStrings.PreFilterBW].Value = m_Variables["PreFilterBW"].Value;
            m_LseqAcqHandler.Variables[ListSeqAcqHandler.NameStrings.PreFilterEnable].Value = m_Variables["PreFilterEnable"].Value;
            m_LseqAcqHandler.Variables[ListSeqAcqHandler.NameStrings.ResourceLock].Value = m_Variables["ResourceLock"].Value;
            // "Include Source" is not added in ConstructVariables here, so a derived or base class
            // must add it before setup or this lookup fails.
            m_LseqAcqHandler.Variables[ListSeqAcqHandler.NameStrings.IncludeSource].Value = m_Variables["Include Source"].Value;
            m_LseqAcqHandler.Variables[ListSeqAcqHandler.NameStrings.UsePreSelector].Value = m_Variables["UsePreSelector"].Value;
            m_LseqAcqHandler.Variables[ListSeqAcqHandler.NameStrings.SequencedInput].Value = m_Variables["SequencedInput"].Value;
            // The data source set on the measurement goes to the list-sequence request.
            m_LseqAcqHandler.ListSequenceRequest.DataSourceLocation = DataSourceLocation;
            m_LseqAcqHandler.ListSequenceRequest.DataSourceLocationType = (Agilent.Physics.DataSource.LocationType)DataSourceLocationType;
        }
        #endregion

        #region ISAInputOutput implementation
        /// <summary>
        /// This setting property specifies whether to copy system settings to SAInputOutputs variables m_IoSettings and m_LseqAcqHandler.SAIputOutputs
        /// when we setup and acquire, which happens in the host-created thread for the MAC when Enable is set to true.  Making the setting on the MAC
        /// causes the MAC to call the Setup method in this thread.
        /// </summary>
        public virtual CopyFromSystemOnSetupType CopyFromSystemOnSetup
        {
            get
            {
                return m_CopyFromSystemOnSetup;
            }
            set
            {
                m_CopyFromSystemOnSetup = value;
                // Same mapping as in Initialize; the handler must exist, so setting this before
                // Initialize throws.
                m_LseqAcqHandler.CopyFromSystemOnSetup = m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.DontUpdateSAInputOutputPropertiesOnSetup ?
                                                         CopyFromSystemOnSetupType.DontUpdateSAInputOutputPropertiesOnSetup :
                                                         CopyFromSystemOnSetupType.UpdateSAInputOutputPropertiesOnSetup;
            }
        }

        /// <summary>
        /// Apply `this.m_IoSettings` properties to all of the `IsAInputOutput` interface implementors that it's been added to its list using the
        /// `AddToReplicateList` method.  This is done because some MAC's are also processors (such as the Power-Measurement MAC), and may need to replicate
        /// the settings on dependent MAC's for FindPeaks and Shared I/O.
        /// </summary>
        public virtual void ApplySAInputOutputSettings()
        {
            m_IoSettings.ApplySettingsToReplicateList();
        }

        /// <summary>
        /// Get all of the I/O settings used by this MAC.  If this MAC is a composite MAC, then the setting returned are those of all
        /// of the MAC's that this MAC is composed of.
        /// </summary>
        public ISAInputOutputSettings SAInputOutputs
        {
            get { return m_IoSettings; }
        }

        #endregion

        //************************* ***** ********************************************************
        //************************* PRIVATE METHOD SEGMENT ***************************************
        //

        // NOTE:
        // This measurement sets up and acquires within the context of the caller's thread.

        protected virtual
        void SetPhysicsIOParams()
        {
            // Copy the SA input/output settings from the system if we are to do so on Setup.
            if (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.CopySystemParametersOnSetup)
            {
                // Only CopySystemParametersOnSetup copies from the system here;
                // UpdateSAInputOutputPropertiesOnSetup only affects the handler's own setup.
                m_IoSettings.CopySystemParameterValues();
            }

            // Apply the SAIO settings to the MAC and its dependent sub-MAC's.
            ApplySAInputOutputSettings();
        }
    }
}
