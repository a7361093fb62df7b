/*
 * Runs a list-sequence acquisition on the analyzer's physics layer and exposes its settings and
 * results as named entries in m_Variables. The constructor builds the physics requests: resource
 * lock, list sequence and capture playback, plus optional RF auto-ranging. When an internal source
 * is present, it also builds a source request that runs together with the list sequence in a
 * parallel batch. Shim-wrapped handlers are attached to the events of these requests. A run locks
 * the resource with LockDIF, applies settings in Setup or PreviewSettings, starts with Execute and
 * retrieves samples with GetSamples; the list sequence's completion, trigger and wait-for-trigger
 * callbacks are re-raised through the base class events. Callers block on wait handles that the
 * physics callbacks set: m_physicsWait for lock and playback completions, m_WaitForArmed and
 * m_WaitForResume for external-trigger and continuous runs, and m_SourceListSeqUpdated for source
 * setup.
 */
#define TRACE
using System;
using System.Collections;
using System.Diagnostics;
using System.ComponentModel;
using System.Reflection;
using System.Threading;

using Agilent.Physics;
using Agilent.Common.MemoryManager;
using Agilent.SA.MAC.Sequencer;
using Agilent.SA.Types;
using Agilent.SAPhysics.CapturePlayback;
using Agilent.SAPhysics.CRFSPlay;
using Agilent.SAPhysics.DataMarshalling;
using Agilent.SAPhysics.IQPairs;
using Agilent.SAPhysics.ListSequence;
using Agilent.SAPhysics.RFAutoRanging;
using Agilent.SAPhysics.ResourceLock;
using Agilent.SA.InstInterfaces;
using Agilent.SA.SystemInternal;
using Agilent.SA.Utils;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// ListSeqAcqHandler - Executes ListSequencer measurement using Physics Interface
	/// </summary>
	public class ListSeqAcqHandler : MacEngineBase, ISAInputOutput
	{
        #region Parameters

        /// <summary>
        /// Each property below is a typed view of one m_Variables entry keyed through NameStrings,
        /// and every getter unboxes whatever the entry holds, so the stored type must match the
        /// cast. Parameter entries are seeded in AddParameters from the list sequence request's
        /// defaults. Most of them get Setter handlers in ConstructRelations that write the value
        /// into m_ListSeqReq.
        /// </summary>
        [Category("ListSeqAcqHandler Parameters")]
        public PhysicsEnums.IFTypes IFType
        {
            get { return (PhysicsEnums.IFTypes)(m_Variables[NameStrings.IFType].Value); }
            set { m_Variables[NameStrings.IFType].Value = value; }
        }

        [Category("ListSeqAcqHandler Parameters")]
        public bool IFWideMax
        {
            get { return (bool)(m_Variables[NameStrings.IFWideMax].Value); }
            set { m_Variables[NameStrings.IFWideMax].Value = value; }
        }

        [Category("ListSeqAcqHandler Parameters")]
        public Agilent.Physics.ListSequenceAcquisitionInfo[] ListSequenceAcquisitionInfo
        {
            get { return (Agilent.Physics.ListSequenceAcquisitionInfo[])(m_Variables[NameStrings.ListSequenceAcquisitionInfo].Value); }
            set { m_Variables[NameStrings.ListSequenceAcquisitionInfo].Value = value; }
        }

        [Category("ListSeqAcqHandler Parameters")]
        public bool MechAttBypass
        {
            get { return (bool)(m_Variables[NameStrings.MechAttBypass].Value); }
            set { m_Variables[NameStrings.MechAttBypass].Value = value; }
        }

        [Category("ListSeqAcqHandler Parameters")]
        public double MechAttenuation
        {
            get { return (double)(m_Variables[NameStrings.MechAttenuation].Value); }
            set { m_Variables[NameStrings.MechAttenuation].Value = value; }
        }

        [Category("ListSeqAcqHandler Parameters")]
        public Agilent.Physics.LOMode LOMode
        {
            get { return (Agilent.Physics.LOMode)(m_Variables[NameStrings.LOMode].Value); }
            set { m_Variables[NameStrings.LOMode].Value = value; }
        }

        [Category("ListSeqAcqHandler Parameters")]
        public int NumAcquisitions
        {
            get { return (int)(m_Variables[NameStrings.NumAcquisitions].Value); }
            set { m_Variables[NameStrings.NumAcquisitions].Value = value; }
        }

        [Category("ListSeqAcqHandler Parameters")]
        public double PreFilterBW
        {
            get { return (double)(m_Variables[NameStrings.PreFilterBW].Value); }
            set { m_Variables[NameStrings.PreFilterBW].Value = value; }
        }

        [Category("ListSeqAcqHandler Parameters")]
        public PhysicsEnums.PreFilterEnable PreFilterEnable
        {
            get { return (PhysicsEnums.PreFilterEnable)(m_Variables[NameStrings.PreFilterEnable].Value); }
            set { m_Variables[NameStrings.PreFilterEnable].Value = value; }
        }

        /// <summary>
        /// Seeded from m_ListSeqReq.ResourceHandle in AddParameters, but no Setter handler is
        /// attached to it, so writing this property does not reach the request; Execute sets the
        /// request's handle from m_ResourceLockGuid instead.
        /// </summary>
        [Category("ListSeqAcqHandler Parameters")]
        public Guid ResourceLock
        {
            get { return (Guid)(m_Variables[NameStrings.ResourceLock].Value); }
            set { m_Variables[NameStrings.ResourceLock].Value = value; }
        }

        [Category("ListSeqAcqHandler Parameters")]
        public Agilent.SA.Types.RFSignalInput SignalInput
        {
            get { return (Agilent.SA.Types.RFSignalInput)(m_Variables[NameStrings.SignalInput].Value); }
            set { m_Variables[NameStrings.SignalInput].Value = value; }
        }

        [Category("ListSeqAcqHandler Parameters")]
        public bool UsePreSelector 
        {
            get { return (bool)(m_Variables[NameStrings.UsePreSelector].Value); }
            set { m_Variables[NameStrings.UsePreSelector].Value = value; }
        }

        /// <summary>
        /// Result entries are added with a null value in AddParameters. The value-type getters here
        /// (double and bool) unbox that null and throw NullReferenceException until a real value
        /// has been stored.
        /// </summary>
        [Category("ListSeqAcqHandler Results")]
        public double ActualAcqTime
        {
            get { return (double)(m_Variables[NameStrings.ActualAcqTime].Value); }
            set { m_Variables[NameStrings.ActualAcqTime].Value = value; }
        }

        [Category("ListSeqAcqHandler Results")]
        public double ActualIFBW
        {
            get { return (double)(m_Variables[NameStrings.ActualIFBW].Value); }
            set { m_Variables[NameStrings.ActualIFBW].Value = value; }
        }

        [Category("ListSeqAcqHandler Results")]
        public Agilent.Physics.IFTypes ActualIFType 
        {
            get { return (Agilent.Physics.IFTypes)(m_Variables[NameStrings.ActualIFType].Value); }
            set { m_Variables[NameStrings.ActualIFType].Value = value; }
        }

        [Category("ListSeqAcqHandler Results")]
        public double ActualPreFilterBW
        {
            get { return (double)(m_Variables[NameStrings.ActualPreFilterBW].Value); }
            set { m_Variables[NameStrings.ActualPreFilterBW].Value = value; }
        }

        [Category("ListSeqAcqHandler Results")]
        public double ActualAcquisitionPoints
        {
            get { return (double)(m_Variables[NameStrings.ActualAcquisitionPoints].Value); }
            set { m_Variables[NameStrings.ActualAcquisitionPoints].Value = value; }
        }

        [Category("ListSeqAcqHandler Results")]
        public bool ADCOverRange
        {
            get { return (bool)(m_Variables[NameStrings.ADCOverRange].Value); }
            set { m_Variables[NameStrings.ADCOverRange].Value = value; }
        }

        [Category("ListSeqAcqHandler Results")]
        public double MinAcqRecovery
        {
            get { return (double)(m_Variables[NameStrings.MinAcqRecovery].Value); }
            set { m_Variables[NameStrings.MinAcqRecovery].Value = value; }
        }

        [Category("ListSeqAcqHandler Results")]
        public double ActualPwrAccIFBW
        {
            get { return (double)(m_Variables[NameStrings.ActualPwrAccIFBW].Value); }
            set { m_Variables[NameStrings.ActualPwrAccIFBW].Value = value; }
        }

        [Category("ListSeqAcqHandler Results")]
        public double ActualPwrAccSampleInterval
        {
            get { return (double)(m_Variables[NameStrings.ActualPwrAccSampleInterval].Value); }
            set { m_Variables[NameStrings.ActualPwrAccSampleInterval].Value = value; }
        }

        [Category("ListSeqAcqHandler Results")]
        public double ActualPwrAccTime
        {
            get { return (double)(m_Variables[NameStrings.ActualPwrAccTime].Value); }
            set { m_Variables[NameStrings.ActualPwrAccTime].Value = value; }
        }

        [Category("ListSeqAcqHandler Results")]
        public double MinPwrAccRecovery
        {
            get { return (double)(m_Variables[NameStrings.MinPwrAccRecovery].Value); }
            set { m_Variables[NameStrings.MinPwrAccRecovery].Value = value; }
        }

        [Category("ListSeqAcqHandler Results")]
        public double AuxTriggerDelay
        {
            get { return (double)(m_Variables[NameStrings.AuxTriggerDelay].Value); }
            set { m_Variables[NameStrings.AuxTriggerDelay].Value = value; }
        }

        /// <summary>
        /// Keyed by a literal string rather than a NameStrings field. It starts as an empty
        /// Hashtable, and OnListSequenceCompleted clears and refills it with the physics errors of
        /// each completed run.
        /// </summary>
        [Category("ListSeqAcqHandler Results")]
        public Hashtable ErrorsAndWarnings
        {
            get { return (Hashtable)(m_Variables["ErrorsAndWarnings"].Value); }
            set { m_Variables["ErrorsAndWarnings"].Value = value; }
        }

        [Category("ListSeqAcqHandler Results")]
        public bool MechanicalAttenuatorBypassUsed
        {
            get { return (bool)(m_Variables[NameStrings.MechanicalAttenuatorBypassUsed].Value); }
            set { m_Variables[NameStrings.MechanicalAttenuatorBypassUsed].Value = value; }
        }

        [Category("ListSeqAcqHandler Results")]
        public double SampleInterval
        {
            get { return (double)(m_Variables[NameStrings.SampleInterval].Value); }
            set { m_Variables[NameStrings.SampleInterval].Value = value; }
        }

        /// <summary>
        /// Starts as an empty Hashtable and is cleared at the start of every Execute, whether or
        /// not a lock is held.
        /// </summary>
        [Category("ListSeqAcqHandler Results")]
        public Hashtable StatusBits
        {
            get { return (Hashtable)(m_Variables[NameStrings.StatusBits].Value); }
            set { m_Variables[NameStrings.StatusBits].Value = value; }
        }

        [Category("ListSeqAcqHandler Results")]
        public double TriggerInterpolatorTime
        {
            get { return (double)(m_Variables[NameStrings.TriggerInterpolatorTime].Value); }
            set { m_Variables[NameStrings.TriggerInterpolatorTime].Value = value; }
        }
        #endregion

        #region SetMethods
        /// <summary>
        /// Maps the PhysicsEnums IF type onto the physics IFTypes enum and writes it to
        /// m_ListSeqReq; a value outside the six listed cases leaves the request's IFType as it
        /// was. Unlike the other setters, it returns the incoming nval rather than the request's
        /// value read back.
        /// </summary>
        private object SetIFType(object nval)
        {
            PhysicsEnums.IFTypes ifType = (PhysicsEnums.IFTypes)nval;
            switch (ifType)
            {
                case PhysicsEnums.IFTypes.Auto:
                    m_ListSeqReq.IFType = Agilent.Physics.IFTypes.AUTO;
                    break;
                case PhysicsEnums.IFTypes.DIF10:
                    m_ListSeqReq.IFType = Agilent.Physics.IFTypes.ADC_10MHz;
                    break;
                case PhysicsEnums.IFTypes.DIF25:
                    m_ListSeqReq.IFType = Agilent.Physics.IFTypes.ADC_25MHz;
                    break;
                case PhysicsEnums.IFTypes.Medium:
                    m_ListSeqReq.IFType = Agilent.Physics.IFTypes.MEDIUM;
                    break;
                case PhysicsEnums.IFTypes.Narrow:
                    m_ListSeqReq.IFType = Agilent.Physics.IFTypes.NARROW;
                    break;
                case PhysicsEnums.IFTypes.Wide:
                    m_ListSeqReq.IFType = Agilent.Physics.IFTypes.WIDE;
                    break;
            }
            return nval;
        }

        /// <summary>
        /// Like most setters below, this casts the boxed value, writes it into m_ListSeqReq and
        /// returns the request's property as read back, not nval itself. A value of another type
        /// makes the cast throw InvalidCastException.
        /// </summary>
        private object SetIFWideMax(object nval)
        {
            m_ListSeqReq.IFWideMax = (bool)(nval);
            return m_ListSeqReq.IFWideMax;
        }

        /// <summary>
        /// Public, so callers can set AutoFeGainMode on the request directly without going through
        /// an m_Variables entry; it returns the value read back from the request.
        /// </summary>
        public object SetFeGainMode(object nval)
        {
            m_ListSeqReq.AutoFeGainMode = (bool)(nval);
            return m_ListSeqReq.AutoFeGainMode;
        }
    
        private object SetIFGain(object nval)
        {
            m_ListSeqReq.IFGain = (double)(nval);
            return m_ListSeqReq.IFGain;
        }

        private object SetMechAttBypass(object nval)
        {
            m_ListSeqReq.MechanicalAttenuatorBypass = (bool)(nval);
            return m_ListSeqReq.MechanicalAttenuatorBypass;
        }

        /// <summary>
        /// Replaces the request's acquisition list with the given array. OnSequencePrepared later
        /// reads element 0 of this list, so a run needs at least one entry.
        /// </summary>
        private object SetListSequenceAcquisitionInfo(object nval)
        {
            m_ListSeqReq.ListSequenceAcquisitionInfo = (Agilent.Physics.ListSequenceAcquisitionInfo[])(nval);
            return m_ListSeqReq.ListSequenceAcquisitionInfo;
        }

        private object SetMechAttenuation(object nval)
        {
            m_ListSeqReq.MechAttenuation = (double)(nval);
            return m_ListSeqReq.MechAttenuation;
        }

        private object SetLOMode(object nval)
        {
            m_ListSeqReq.LOMode = (Agilent.Physics.LOMode)(nval);
            return m_ListSeqReq.LOMode;
        }
        private object SetNumAcquisitions(object nval)
        {
            m_ListSeqReq.NumAcquisitions = (int)(nval);
            return m_ListSeqReq.NumAcquisitions;
        }
        
        private object SetPreFilterEnable(object nval)
        {
            m_ListSeqReq.PreFilterEnable = (Agilent.SAPhysics.IQPairs.PreFilterEnable)(nval);
            return m_ListSeqReq.PreFilterEnable;
        }

        private object SetPreFilterBW(object nval)
        {
            m_ListSeqReq.PreFilterBW = (double)(nval);
            return m_ListSeqReq.PreFilterBW;
        }

        /// <summary>
        /// The only setter that stores into a field of this class instead of the request.
        /// m_IncludeSource then decides whether Execute and AbortTask drive m_ListSeqReq alone (No)
        /// or the parallel batch with the internal source.
        /// </summary>
        private object SetIncludeSource(object nval)
        {
            m_IncludeSource = (YesNo) nval;
            return m_IncludeSource;
        }

        private object SetUsePreselector(object nval)
        {
            m_ListSeqReq.UsePreselector = (bool)(nval);
            return m_ListSeqReq.UsePreselector;
        }

        private object SetSequencedInput(object navl)
        {
            m_ListSeqReq.SequencedInput = (bool)(navl);
            return m_ListSeqReq.SequencedInput;
        }
        #endregion

        #region Physics Handler logic
        // I don't like having so many event handler objects, but store all these becuase we need to be able to detach them.
		private Agilent.SAPhysics.ResourceLock.CompleteEventHandler m_RlockCompleteEventHandler; 
		private Agilent.SAPhysics.ResourceLock.PollingEventHandler m_PollingEventHandler;
		private Agilent.SAPhysics.DataMarshalling.DataConsumedEventHandler m_DataConsumedEventHandler;
		private Agilent.SAPhysics.ListSequence.CompleteEventHandler m_LseqCompleteEventHandler;
        
		private Agilent.SAPhysics.ListSequence.AcquisitionCompleteEventHandler m_AcquisitionCompleteEventHandler;
		private Agilent.Physics.AbortCompleteEventHandler m_LseqAbortCompleteEventHandler;
		private Agilent.Physics.WaitForTriggerEventHandler m_LseqWaitForTriggerEventHandler;
		private EventHandler m_LseqTriggeredEventHandler;
		private EventHandler m_SequencePreparedEventHandler;
        
		private Agilent.Physics.ParallelBatch.CompleteEventHandler m_ParallelBatchCompleteEventHandler;
		private Agilent.Physics.AbortCompleteEventHandler m_ParallelBatchAbortCompleteEventHandler;
		private EventHandler m_intSrcCtrlSourceListSequenceUpdatedEventHandler;

		private Agilent.SAPhysics.CapturePlayback.CompleteEventHandler m_CapturePlaybackEventHandler;
		/// <summary>
		/// Set by OnCapturePlaybackCompleted and nulled by GetSamples before each request, so a
		/// null value after the wait means no usable completion was recorded for that request.
		/// </summary>
		private Agilent.SAPhysics.CapturePlayback.CompleteEventArgs m_lastPlayback; 

        /// <summary>
        /// Shared by LockDIF, UnlockDIF and both GetSamples overloads. Each one resets it, calls
        /// Process, and blocks until OnResourceLockCompleted or OnCapturePlaybackCompleted sets it.
        /// Because both handlers set this one event, only one such request may be outstanding at a
        /// time; otherwise a waiter could be released by the other request's completion.
        /// </summary>
        private AutoResetEvent             m_physicsWait = new AutoResetEvent(false);
        /// <summary>
        /// Reset by Execute before each run and set by InitResume or AbortTask. OnSequencePrepared
        /// blocks on it when m_InitPreparingState is true.
        /// </summary>
        private AutoResetEvent             m_WaitForResume = new AutoResetEvent(false);
        // This event is reset at the start of a preview or setup. It is set as soon as physics has setup.
        // We need this becuase the measurement executive must setup the meas but NOT start it, it needs to wait until
        // setup for the next measurement is complete.
        private ManualResetEvent m_WaitForArmed = new ManualResetEvent(true);

        bool m_disposed;
        /// <summary>
        /// Checked by Setup and PreviewSettings to decide whether system parameter values are
        /// copied into m_IoSettings first; the property setter turns an assignment of No into Yes.
        /// </summary>
        CopyFromSystemOnSetupType m_CopyFromSystemOnSetup;
        bool m_InitPreparingState; //if this value is true then OnPrepared method will not continue run until m_WaitForResume event is set. This helps in continuous measurement so that SG can is ready before system prepared.
        
        Agilent.SAPhysics.ResourceLock.ResourceLockRequest m_ResourceLockReq;
        Agilent.Physics.ParallelBatch.ParallelBatchRequest m_ParallelBatchReq;
        Agilent.SAPhysics.ListSequence.ListSequenceRequest m_ListSeqReq;
        Agilent.SAPhysics.CapturePlayback.CapturePlaybackRequest m_CapturePlaybackReq;
        Agilent.SAPhysics.RFAutoRanging.RFAutoRangingRequest m_RfAutoRangingReq;
        /// <summary>
        /// Taken from the internal source service rather than built by the factory, and null when
        /// that service is absent. The same holds for m_ParallelBatchReq and
        /// m_SyncSourceListSeqThread.
        /// </summary>
        Agilent.SAPhysics.CRFSPlay.CRFSPlayRequest m_SourceListSeqReq;
        /// <summary>
        /// View of the input/output settings over m_Variables. Setup applies it to the request only
        /// when it is Dirty, while PreviewSettings always applies it and then reads the request's
        /// values back.
        /// </summary>
        SAInputOutputProperties m_IoSettings;
        YesNo m_IncludeSource;
        EngineThread m_SyncSourceListSeqThread; // Used to bring back m_SourceListSeqUpdated event
        /// <summary>
        /// Reset by Execute and set by OnSourceListSequenceUpdated. Execute waits on it, so the
        /// parallel batch starts only after the internal source reports that its list sequence has
        /// been updated.
        /// </summary>
        AutoResetEvent  m_SourceListSeqUpdated = new AutoResetEvent(false);
        /// <summary>
        /// Clone of the physics parameters of the previous Execute. The next Execute walks its
        /// acquisition IDs to clean up the old captures before starting.
        /// </summary>
        ListSequenceParameters m_PreSeqParameters;
        /// <summary>
        /// Guid.Empty means no lock is held. In that state Execute does nothing beyond clearing
        /// StatusBits, and both GetSamples overloads return false.
        /// </summary>
        Guid m_ResourceLockGuid = Guid.Empty; // Resource lock that will remain active until released
        /// <summary>
        /// Lock object that serialises LockDIF and UnlockDIF, so each caller's check of
        /// m_ResourceLockGuid, its request and its wait on m_physicsWait run without another lock
        /// call in between.
        /// </summary>
        object m_ResourceLockSync = new object();

        /// <summary>
        /// Stamped just before Process in Execute; OnSequencePrepared traces the milliseconds
        /// elapsed since then.
        /// </summary>
        DateTime m_DiagTimer; // timer for debug only

		/// <summary>
		/// Events fired in response to Physics Events - prefixed so that there's no confusion
		/// between these and the latter-stage ListSeqMeas (Executive) events.
		/// </summary>
		public event EventHandler DataConsumed;
		/// <summary>
		/// Raised from OnAcquisitionCompleted with the physics AcquisitionCompleteEventArgs.
		/// DataConsumed is raised the same way, from the list sequence request's marshalling
		/// object.
		/// </summary>
		public event EventHandler AcquisitionCompleted;

        /// <summary>
        /// Passes "localhost". A registered physics server service still takes precedence over the
        /// host name in GetPhysicsInterface.
        /// </summary>
        public ListSeqAcqHandler()
            : this("localhost")
        {
        }

        /// <summary>
		/// Constructor, obtains Physics Request and sets Physics network information
		/// </summary>
        public ListSeqAcqHandler(string hostName) : base()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ListSeqAcqHandler(" + hostName + ")", "ListSeqAcqHandler");
            
            #region Add Physics Error Messages
            // Registers the physics error descriptions with the shared errors-and-warnings table
            // under the Physics category, tagged with this assembly's version.
            Assembly a = Assembly.GetExecutingAssembly();
            Version v = a.GetName().Version;
            PhysicsErrorInfo priv = new PhysicsErrorInfo(v);
            
            ErrorsAndWarningsTable table = ErrorsAndWarningsTable.GetInstance();
            table.AddItemsToReferenceTable(priv, Category.Physics);
            #endregion

            m_IoSettings = new SAInputOutputProperties(m_Variables, "IQAcq");

            // The order matters. GetPhysicsInterface creates m_ListSeqReq, AddParameters reads
            // that request's defaults into m_Variables, and ConstructRelations then attaches
            // setters to those entries, which must already exist.
            GetPhysicsInterface(hostName);
            AddParameters();
            ConstructRelations();
        }

        #region Base class abstract methods that absolutely don't need to be overriden.

        // I think this is here because often we don't know a variables full name except when we construct it,
        // so no need for the construction here.
        protected override void ConstructVariables()
        {
        }

        /// <summary>
        /// Keys for m_Variables. Several key strings differ from their field names, for example
        /// MechAttBypass is "MechAttenBypass", AuxIFOutType is "Aux IF Out" and IncludeSource is
        /// "Include Source", so lookups must go through these fields. InitiateSourceListSequence
        /// names a method registered on the source sync thread, not a variable.
        /// </summary>
        public class NameStrings
        {
            // Names for VariableCollection
            static public readonly string ArbIFOutFreq = "ArbIFOutFreq";
            static public readonly string AuxIFOutType = "Aux IF Out";
            static public readonly string DCCoupled = "DCCoupled";
            static public readonly string ExternalReferenceFrequency = "ExternalReferenceFrequency";
            static public readonly string FrequencyReferenceSource = "FrequencyReferenceSource";
            static public readonly string IFType = "IFType";
            static public readonly string IFWideMax = "IFWideMax";
            static public readonly string IFGain = "IFGain";
            static public readonly string ListSequenceAcquisitionInfo = "ListSequenceAcquisitionInfo";
            static public readonly string LSEQSequenceDescriptor = "LSEQSequenceDescriptor";
            static public readonly string MechAttBypass = "MechAttenBypass";
            static public readonly string MechAttenuation = "MechAttenuation";
            static public readonly string NumAcquisitions = "NumAcquisitions";
            static public readonly string PreFilterBW = "PreFilterBW";
            static public readonly string PreFilterEnable = "PreFilterEnable";
            static public readonly string ResourceLock = "ResourceLock";
            static public readonly string SignalInput = "SignalInput";
            static public readonly string UsePreSelector = "UsePreSelector";
            static public readonly string SequencedInput = "SequencedInput";
            static public readonly string LOMode = "LOMode";
            static public readonly string IncludeSource = "Include Source";
            static public readonly string InitiateSourceListSequence = "InitiateSourceListSequence";

            static public readonly string ActualAcquisitionPoints = "ActualAcquisitionPoints";
            static public readonly string ActualAcqTime = "ActualAcqTime";
            static public readonly string ActualIFBW = "ActualIFBW";
            static public readonly string ActualIFType = "ActualIFType";
            static public readonly string ActualPreFilterBW = "ActualPreFilterBW";
            static public readonly string ADCOverRange = "ADCOverRange";
            static public readonly string AuxTriggerDelay = "AuxTriggerDelay";
            static public readonly string MechanicalAttenuatorBypassUsed = "MechanicalAttenuatorBypassUsed";
            static public readonly string SampleInterval = "SampleInterval";
            static public readonly string StatusBits = "StatusBits";
            static public readonly string TriggerInterpolatorTime = "TriggerInterpolatorTime";
            static public readonly string MinAcqRecovery = "MinAcqRecovery";

            static public readonly string ActualPwrAccIFBW = "ActualPwrAccIFBW";
            static public readonly string ActualPwrAccSampleInterval = "ActualPwrAccSampleInterval";
            static public readonly string ActualPwrAccTime = "ActualPwrAccTime";
            static public readonly string MinPwrAccRecovery = "MinPwrAccRecovery";
        }

        /// <summary>
        /// Create any objects that don't rely on the Physics request object being available.
        /// </summary>
        private void AddParameters()
        {
            // Parameters
            m_Variables.Add(NameStrings.IFType, m_ListSeqReq.IFType);
            // Parameter entries take the request's current values as their initial values, so
            // m_ListSeqReq must exist before this runs. The IncludeSource entry starts as
            // YesNo.No.
            m_Variables.Add(NameStrings.IFWideMax, m_ListSeqReq.IFWideMax);
            m_Variables.Add(NameStrings.IFGain, m_ListSeqReq.IFGain);
            m_Variables.Add(NameStrings.ListSequenceAcquisitionInfo, m_ListSeqReq.ListSequenceAcquisitionInfo);
            m_Variables.Add(NameStrings.MechAttBypass, m_ListSeqReq.MechanicalAttenuatorBypass);
            m_Variables.Add(NameStrings.MechAttenuation, m_ListSeqReq.MechAttenuation);
            m_Variables.Add(NameStrings.LOMode, m_ListSeqReq.LOMode);
            m_Variables.Add(NameStrings.NumAcquisitions, m_ListSeqReq.NumAcquisitions);
            m_Variables.Add(NameStrings.PreFilterBW, m_ListSeqReq.PreFilterBW);
            m_Variables.Add(NameStrings.PreFilterEnable, m_ListSeqReq.PreFilterEnable);
            m_Variables.Add(NameStrings.ResourceLock, m_ListSeqReq.ResourceHandle);
            m_Variables.Add(NameStrings.IncludeSource, YesNo.No);
            m_Variables.Add(NameStrings.UsePreSelector, m_ListSeqReq.UsePreselector);
            m_Variables.Add(NameStrings.SequencedInput, m_ListSeqReq.SequencedInput);

            // Results
            m_Variables.Add(NameStrings.ActualAcqTime,null);
            // Results start as null, except ErrorsAndWarnings and StatusBits. Those two start as
            // empty Hashtables, so OnListSequenceCompleted and Execute can call Clear on them
            // before any value has been stored.
            m_Variables.Add(NameStrings.ActualIFBW,null);
            m_Variables.Add(NameStrings.ActualIFType,null);
            m_Variables.Add(NameStrings.ActualPreFilterBW,null);
            m_Variables.Add(NameStrings.ActualAcquisitionPoints,null);
            m_Variables.Add(NameStrings.ADCOverRange,null);
            m_Variables.Add(NameStrings.AuxTriggerDelay,null);
            m_Variables.Add("ErrorsAndWarnings", new Hashtable());
            m_Variables.Add(NameStrings.MechanicalAttenuatorBypassUsed,null);
            m_Variables.Add(NameStrings.SampleInterval,null);
            m_Variables.Add(NameStrings.StatusBits, new Hashtable());
            m_Variables.Add(NameStrings.TriggerInterpolatorTime,null);
            m_Variables.Add(NameStrings.MinAcqRecovery,null);

            m_Variables.Add(NameStrings.ActualPwrAccIFBW, null);
            m_Variables.Add(NameStrings.ActualPwrAccSampleInterval, null);
            m_Variables.Add(NameStrings.ActualPwrAccTime, null);
            m_Variables.Add(NameStrings.MinPwrAccRecovery, null);
        }

        /// <summary>
        /// Construst parameters that rely on the Physics request object being available.
        /// </summary>
        private void ConstructRelations()
        {
            // Attaches a Setter handler to each parameter entry created in AddParameters.
            // ResourceLock and the result entries get none, so writing them changes only the
            // stored value.
            m_Variables[NameStrings.IFType].Setter += new SetValueHandler(this.SetIFType);
            m_Variables[NameStrings.IFWideMax].Setter += new SetValueHandler(this.SetIFWideMax);
            m_Variables[NameStrings.IFGain].Setter += new SetValueHandler(this.SetIFGain);
            m_Variables[NameStrings.ListSequenceAcquisitionInfo].Setter += new SetValueHandler(this.SetListSequenceAcquisitionInfo);
            m_Variables[NameStrings.MechAttBypass].Setter += new SetValueHandler(this.SetMechAttBypass);
            m_Variables[NameStrings.MechAttenuation].Setter += new SetValueHandler(this.SetMechAttenuation);
            m_Variables[NameStrings.LOMode].Setter += new SetValueHandler(this.SetLOMode);
            m_Variables[NameStrings.NumAcquisitions].Setter += new SetValueHandler(this.SetNumAcquisitions);
            m_Variables[NameStrings.PreFilterBW].Setter += new SetValueHandler(this.SetPreFilterBW);
            m_Variables[NameStrings.PreFilterEnable].Setter += new SetValueHandler(this.SetPreFilterEnable);
            m_Variables[NameStrings.IncludeSource].Setter += new SetValueHandler(this.SetIncludeSource);
            m_Variables[NameStrings.UsePreSelector].Setter += new SetValueHandler(this.SetUsePreselector);
            m_Variables[NameStrings.SequencedInput].Setter += new SetValueHandler(this.SetSequencedInput);
        }

		/// <summary>
		/// Create physics objects and set the host name (allows routing to hardware on another PC)
		/// </summary>
		/// <param name="hostName">host name, e.g. "localhost"</param>
		private void GetPhysicsInterface(string hostName) 
		{
            // Request Factory
            PhysicsRequestFactory physF = null;

            // If we're an instrument...
            Agilent.Physics.IPhysicsServer service = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<Agilent.Physics.IPhysicsServer>();
            // An instrument-hosted physics server, when registered, takes precedence; otherwise
            // the factory is built from hostName, which can route requests to hardware on another
            // machine.
            if (service == null)
            {
                // let create a physics Request Factory
                physF = new PhysicsRequestFactory(hostName);
            }
            else
            {
                physF = new PhysicsRequestFactory(service);
            }
			if (physF == null) 
			{
                throw new NullReferenceException("Unable to obtain reference to Physics Request Factory");
			}

            // Initialize resource lock (resource allocation)
            m_ResourceLockReq = (ResourceLockRequest)physF.ConstructRequest("ResourceLock");
            #region VerifyWorkaround
            if (m_ResourceLockReq == null) 
			{
				throw new NullReferenceException("Unable to create ResourceLock request");;
			}
            #endregion

			// Always asks for the signal analyzer resource. The Guid.Empty placeholder gives
			// ResourcesToRelease a slot 0, which LockDIF and UnlockDIF overwrite with the held
			// handle before a release.
			m_ResourceLockReq.ResourcesToAcquire.Add(ResourcesToAcquireEnum.Signal_Analyzer);
			m_ResourceLockReq.ResourcesToRelease.Add(Guid.Empty);

			// Attach event handler for resource lock
			m_RlockCompleteEventHandler = Agilent.SAPhysics.ResourceLock.ResourceLockShim.Create(new  Agilent.SAPhysics.ResourceLock.CompleteEventHandler(OnResourceLockCompleted));
			m_ResourceLockReq.Complete += m_RlockCompleteEventHandler;
			m_PollingEventHandler = Agilent.SAPhysics.ResourceLock.ResourceLockShim.Create(new Agilent.SAPhysics.ResourceLock.PollingEventHandler(OnResourceLockPolled));
			m_ResourceLockReq.Polling += m_PollingEventHandler;

            // Initialize list sequencer
            m_ListSeqReq = (ListSequenceRequest)physF.ConstructRequest("ListSequence");
            #region VerifyWorkaround
            if (m_ListSeqReq == null) 
			{
				throw new NullReferenceException("Unable to create ListSequence request");;
			}
            #endregion

            // RF Auto Range engine initialize
            // Only for SA-MXA and MXE; physics AutoRange only support on SA/MXA and MXE
            if (IoUtils.AutoRFRangeAvailable())
            {
                // Created only when IoUtils.AutoRFRangeAvailable() is true. Otherwise
                // m_RfAutoRangingReq stays null, and RfAutoRanging must not be called.
                m_RfAutoRangingReq = (RFAutoRangingRequest)physF.ConstructRequest("RFAutoRanging");
                // assert rf autoranging request created
                AssertUtil.DebugAssert("Unable to create rfAutoRangingReq.", m_RfAutoRangingReq != null, "", "", null);
            }
            
            // Attach event handler for list sequencer completion
            m_LseqCompleteEventHandler = Agilent.SAPhysics.ListSequence.EventShim.Create(new  Agilent.SAPhysics.ListSequence.CompleteEventHandler(OnListSequenceCompleted));
            m_ListSeqReq.Complete += m_LseqCompleteEventHandler;
            m_LseqAbortCompleteEventHandler = Agilent.Physics.PhysicsResultShim.Create(new Agilent.Physics.AbortCompleteEventHandler(OnAbortCompleted));
            m_ListSeqReq.AbortComplete += m_LseqAbortCompleteEventHandler;
            m_LseqTriggeredEventHandler = Agilent.Physics.PhysicsResultShim.Create(new EventHandler(OnTriggered));
            m_ListSeqReq.Triggered += m_LseqTriggeredEventHandler;
            m_LseqWaitForTriggerEventHandler = Agilent.Physics.PhysicsResultShim.Create(new Agilent.Physics.WaitForTriggerEventHandler(OnWaitingForTrigger));
            m_ListSeqReq.WaitForTrigger += m_LseqWaitForTriggerEventHandler;
            m_SequencePreparedEventHandler = Agilent.Physics.PhysicsResultShim.Create(new EventHandler(OnSequencePrepared));
            m_ListSeqReq.SequencePrepared += m_SequencePreparedEventHandler;

            // Init internal source physics
            IInternalSourceCtrl internalSource = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<IInternalSourceCtrl>();
            // With an internal source present, the source request and m_ListSeqReq are bundled
            // into one parallel batch. Execute and AbortTask use that batch instead of
            // m_ListSeqReq when m_IncludeSource is Yes.
            if (internalSource != null)
            {
                m_SourceListSeqReq = internalSource.SourceListSequenceRequest as CRFSPlayRequest;
                if (m_SourceListSeqReq == null)
                {
                    throw new NullReferenceException("Unable to get Source list sequence request");;
                }

                // Attach event handler for source setup complete on source list sequence physics
                m_intSrcCtrlSourceListSequenceUpdatedEventHandler = new EventHandler(OnSourceListSequenceUpdated);
                internalSource.SourceListSequenceUpdated += m_intSrcCtrlSourceListSequenceUpdatedEventHandler;

                m_ParallelBatchReq = (Agilent.Physics.ParallelBatch.ParallelBatchRequest)physF.ConstructRequest("ParallelBatch");
                if (m_ParallelBatchReq == null)
                {
                    throw new NullReferenceException("Unable to create Parallel Batch request");;
                }

                ArrayList requests = new ArrayList();
                requests.Add(m_SourceListSeqReq);
                requests.Add(m_ListSeqReq);
                m_ParallelBatchReq.Requests = requests;
                
                // Attach event handler for list sequencer completion
                m_ParallelBatchCompleteEventHandler = Agilent.Physics.ParallelBatch.EventShim.Create(new Agilent.Physics.ParallelBatch.CompleteEventHandler(OnParallelBatchCompleted));
                m_ParallelBatchReq.Complete += m_ParallelBatchCompleteEventHandler;
                m_ParallelBatchAbortCompleteEventHandler = Agilent.Physics.PhysicsResultShim.Create(new Agilent.Physics.AbortCompleteEventHandler(OnParallelBatchAbortCompleted));
                m_ParallelBatchReq.AbortComplete += m_ParallelBatchAbortCompleteEventHandler;

                // initialize a new thread to bring the event back to this thread context
                m_SyncSourceListSeqThread = new EngineThread("SyncInitSourceListSeq");
                m_SyncSourceListSeqThread.AddMethod(NameStrings.InitiateSourceListSequence, new EngineThread.EventDelegate(internalSource.InitiateSourceListSequence));
                m_SyncSourceListSeqThread.CreateThread();
            }
            else
            {
                // Without an internal source these stay null, so m_IncludeSource has to remain No;
                // Execute throws NullReferenceException if it is Yes and the service is absent.
                m_SourceListSeqReq = null;
                m_ParallelBatchReq = null;
                m_SyncSourceListSeqThread = null;
            }

            // Initialize playback
            m_CapturePlaybackReq = (CapturePlaybackRequest)physF.ConstructRequest("CapturePlayback");
            #region VerifyWorkaround
            if (m_CapturePlaybackReq == null) 
			{
				throw new NullReferenceException("Unable to create CapturePlayback request");
			}
            #endregion
            // Attach event handler for Playback completion
            m_CapturePlaybackEventHandler = Agilent.SAPhysics.CapturePlayback.EventShim.Create(new Agilent.SAPhysics.CapturePlayback.CompleteEventHandler(OnCapturePlaybackCompleted));
            m_CapturePlaybackReq.Complete += m_CapturePlaybackEventHandler;

   			// Attach event handler for Data Marshalling 
			m_DataConsumedEventHandler = Agilent.SAPhysics.DataMarshalling.EventShim.Create(new Agilent.SAPhysics.DataMarshalling.DataConsumedEventHandler(OnListSequenceDataConsumed));
            // The forwarded DataConsumed event comes from the list sequence request's marshalling
            // object, not the playback request's, so only buffers added with isOverlap true take
            // part in it.
            m_ListSeqReq.DataMarshallingObject.DataConsumed += m_DataConsumedEventHandler;

			// Attach event handler for acquisition completion
			m_AcquisitionCompleteEventHandler = Agilent.SAPhysics.ListSequence.EventShim.Create(new Agilent.SAPhysics.ListSequence.AcquisitionCompleteEventHandler(OnAcquisitionCompleted));
			m_ListSeqReq.AcquisitionComplete += m_AcquisitionCompleteEventHandler;
		}

        #endregion

        #region MacEngineBase overrides
        public override void Initialize(IMac handler)
        {
        }

        public override void PrepareResources() 
        {
        }

        public override void ReleaseResources() 
        {
        }

        /// <summary>
        /// Runs once, guarded by m_disposed. With disposing true, it detaches every handler
        /// attached in GetPhysicsInterface before disposing each request, then closes the wait
        /// handles. The fields are nulled in either case, and the base class is disposed last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Detach and dispose request object events.
                if (m_ResourceLockReq != null) 
                {
                    m_ResourceLockReq.Complete -= m_RlockCompleteEventHandler; 
                    m_ResourceLockReq.Polling -= m_PollingEventHandler;
                    m_ResourceLockReq.Dispose();
                }
                if (m_ListSeqReq != null) 
                {
                    m_ListSeqReq.Complete -= m_LseqCompleteEventHandler;
                    m_ListSeqReq.AbortComplete -= m_LseqAbortCompleteEventHandler;
                    m_ListSeqReq.Triggered -= m_LseqTriggeredEventHandler;
                    m_ListSeqReq.WaitForTrigger -= m_LseqWaitForTriggerEventHandler;
                    m_ListSeqReq.SequencePrepared -= m_SequencePreparedEventHandler;
                    m_ListSeqReq.AcquisitionComplete -= m_AcquisitionCompleteEventHandler;
                    // Buffers are cleared and the marshalling object is detached from the request
                    // before the request itself is disposed.
                    if (m_ListSeqReq.DataMarshallingObject != null) 
                    {
                        m_ListSeqReq.DataMarshallingObject.DataConsumed -= m_DataConsumedEventHandler;
                        m_ListSeqReq.DataMarshallingObject.ClearBuffers();
                        m_ListSeqReq.DataMarshallingObject = null;
                    }
                    m_ListSeqReq.Dispose();
                }
                if (m_ParallelBatchReq != null)
                {
                    m_ParallelBatchReq.Complete -= m_ParallelBatchCompleteEventHandler;
                    m_ParallelBatchReq.AbortComplete -= m_ParallelBatchAbortCompleteEventHandler;
                    m_ParallelBatchReq.Dispose();
                }
                if (m_CapturePlaybackReq != null) 
                {
                    m_CapturePlaybackReq.Complete -= m_CapturePlaybackEventHandler;
                    m_CapturePlaybackReq.Dispose();
                }
                if (m_RfAutoRangingReq != null)
                {
                    m_RfAutoRangingReq.Dispose();
                }

                // Deregister the event handler for internal source update event
                IInternalSourceCtrl internalSource = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<IInternalSourceCtrl>();
                if (internalSource != null)
                {
                    internalSource.SourceListSequenceUpdated -= m_intSrcCtrlSourceListSequenceUpdatedEventHandler;
                }
                if (m_SyncSourceListSeqThread != null)
                {
                    m_SyncSourceListSeqThread.Dispose();
                }

                if (m_SourceListSeqReq != null)
                {
                    m_SourceListSeqReq.Dispose();
                }

                // Close sync events
                if (m_physicsWait != null) 
                {
                    m_physicsWait.Close();
                }
                if (m_WaitForResume != null)
                {
                    m_WaitForResume.Close();
                }
                if (m_WaitForArmed != null)
                {
                    m_WaitForArmed.Close();
                }
                if (m_SourceListSeqUpdated != null)
                {
                    m_SourceListSeqUpdated.Close();
                }
            }
            // Dispose unmanaged resources.
            m_ResourceLockReq = null;
            m_ListSeqReq = null;
            m_ParallelBatchReq = null;
            m_CapturePlaybackReq = null;
            m_RfAutoRangingReq = null;
            m_SyncSourceListSeqThread = null;
            m_SourceListSeqReq = null;

            m_physicsWait = null;
            m_WaitForResume = null;
            m_WaitForArmed = null;
            m_SourceListSeqUpdated = null;

            base.Dispose(disposing);
            m_disposed = true;
        }

		public override bool Enabled 
		{
            // We never prepared our resources if we are constructed withEnabled==false because
            // we put the one-time preparation in the Init method which is never called.
            
            // In the get there is no thing we need to do caz when we constructed the Enabled
            // method we never get called. This will not happen since teh engine's Enabled
            // property calls its base properties on booth get and set, thus the parcipant will
            // always receive the set call.
			get	
			{
				return base.Enabled;
			}
            // Whenever our handler is enabled, we sure need to prepare our resources
            // and whenever we are disabled, it is better t release our resources.
			set 
			{
				// Setting true calls PrepareResources and setting false calls ReleaseResources;
				// both are empty overrides in this class, so only the base state changes.
				base.Enabled = value;
				if (value)	
				{
                    PrepareResources();
				} 
				else 
				{
                    ReleaseResources();
				}
			}
		}

        /// <summary>
        /// Copies system values into m_IoSettings when CopyFromSystemOnSetup is Yes, and pushes
        /// them to m_ListSeqReq only if they are Dirty. It also clears m_Aborted, so
        /// OnListSequenceCompleted will raise Completed for the next run. It does not start the
        /// acquisition; Execute does.
        /// </summary>
        public override void Setup()
        {
            Debug.Assert(m_ListSeqReq != null, "ListSeqMeasRequest has disappeared.");

            if (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.Yes)
            {
                m_IoSettings.CopySystemParameterValues();
            }

            if (m_IoSettings.Dirty)
                ApplySAInputOutputSettings();
            
            m_Aborted = false;
        }
        
        /// <summary>
        /// Unlike Setup, this always applies the I/O settings. It then asks the list sequence
        /// request for a preview of its settings, which returns its completion arguments directly,
        /// and copies the input/output values the request settled on back into m_IoSettings.
        /// </summary>
        public Agilent.SAPhysics.ListSequence.CompleteEventArgs PreviewSettings()
        {
            Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Handler] PreviewSettings() Request", "LSEQ Time Stamp");
            
            if (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.Yes)
            {
                m_IoSettings.CopySystemParameterValues();
            }
            ApplySAInputOutputSettings();

            Agilent.SAPhysics.ListSequence.CompleteEventArgs args = m_ListSeqReq.PreviewSettings();

            VerifySAInputOutputSettings();

            Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Handler] PreviewSettings() Complete", "LSEQ Time Stamp");
            return args;
        }
        
        /// <summary>
        /// Loads the auto-ranging request with the acquisition count, center frequencies and peak
        /// powers, then previews it and returns the completion arguments. bUseMpa selects
        /// MANUAL_MECH, otherwise MANUAL_NO_MECH. The elapsed milliseconds are traced when
        /// elapsed-time tracing is on.
        /// </summary>
        public Agilent.SAPhysics.RFAutoRanging.CompleteEventArgs RfAutoRanging(double[] centerFreq, double[] peakPower, int iNumAcq, bool bUseMpa)
        {
            DateTime start = DateTime.Now;
            Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Handler] RfAutoRanging() Request", "LSEQ Time Stamp");

            m_RfAutoRangingReq.NumAcquisitions = iNumAcq;
            m_RfAutoRangingReq.CenterFrequency = centerFreq;
            m_RfAutoRangingReq.PeakPower = peakPower;
            m_RfAutoRangingReq.RFRangingMode = (bUseMpa == true) ?
                Agilent.Physics.AutoRangingMode.MANUAL_MECH : Agilent.Physics.AutoRangingMode.MANUAL_NO_MECH;

            Agilent.SAPhysics.RFAutoRanging.CompleteEventArgs args = m_RfAutoRangingReq.PreviewSettings();

            Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Handler] RfAutoRanging() Complete", "LSEQ Time Stamp");

            Trace.WriteLineIf(DiagHelper.ElapsTimeEnabled, String.Format(": [Handler] Physics Auto Range time is {0}", (DateTime.Now - start).TotalMilliseconds), "LSEQ Time Stamp");
            return args;
        }

        /// <summary>
        /// After the base abort, this aborts whichever request Execute started. It then sets both
        /// wait events so that neither OnSequencePrepared nor a WaitForArmed caller stays blocked,
        /// and finally raises Aborted.
        /// </summary>
        protected override void AbortTask()
        {
            Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Handler] AbortTask()", "LSEQ Time Stamp");
            base.AbortTask();
            // With the source included, the parallel batch runs both the source request and
            // m_ListSeqReq, so the batch is aborted.
            if (m_IncludeSource == YesNo.No)
                m_ListSeqReq.Abort();
            else
                m_ParallelBatchReq.Abort();

            m_WaitForResume.Set();
            m_WaitForArmed.Set();  // allows ListSeqMeas to exit waiting state even if Lseq hasn't moved to WaitingForTrigger state
            SafeInvokeAbortedEvent(this, EventArgs.Empty);
        }

        // AKA Start
        public override void Execute() 
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute", "ListSeqAcqHandler");
            SpeedMarker.Mark("ListSeqAcqHandler.Execute");

            m_Aborted = false;

            StatusBits.Clear();
            // Nothing is started unless LockDIF has acquired the resource. With no lock, Execute
            // returns after clearing the flags and StatusBits, and no completion event follows.
            if (m_ResourceLockGuid != Guid.Empty) 
            {
                // When the previous run's parameters differ from the request's current ones
                // (compared with !=), each capture of that previous run is cleaned up through the
                // playback request first. For example, a previous list of three acquisitions
                // issues three CleanupCaptures requests. OnCapturePlaybackCompleted ignores these
                // completions, so they never signal m_physicsWait.
                if (m_PreSeqParameters != null && m_PreSeqParameters != m_ListSeqReq.PhysicsParameters)
                {
                    for (int i = 0; i < m_PreSeqParameters.ListSequenceAcquisitionInfo.Length; i++)
                    {
                        m_CapturePlaybackReq.CaptureID = m_PreSeqParameters.ListSequenceAcquisitionInfo[i].AcquisitionId;
                        m_CapturePlaybackReq.Operation = OperationEnum.CleanupCaptures;
                        m_CapturePlaybackReq.Process();
                    }
                }

                m_ListSeqReq.ResourceHandle = m_ResourceLockGuid;

                // Cleared here so that, in continuous mode, OnSequencePrepared waits for an
                // InitResume call made for this run, not for a signal left over from earlier.
                m_WaitForResume.Reset();

                if (m_IncludeSource == YesNo.No)
                {
                    Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Handler] ListSequencer Request()", "LSEQ Time Stamp");
                    m_DiagTimer = DateTime.Now;
                    m_ListSeqReq.Process();
                }
                else
                {
                    IInternalSourceCtrl internalSource = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<IInternalSourceCtrl>();
                    if (internalSource == null)
                        throw new NullReferenceException("Internal source module is unavailable.");
                    
                    Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Handler] Trigger Source list Sequence", "LSEQ Time Stamp");
                    

                    // The event is reset before the source thread is signalled, so the wait below
                    // is released by the SourceListSequenceUpdated callback for this run; only
                    // then is the batch started.
                    m_SourceListSeqUpdated.Reset();
                    m_SyncSourceListSeqThread.SignalEvent(NameStrings.InitiateSourceListSequence);
                    m_SourceListSeqUpdated.WaitOne();

                    Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Handler] ParallelBatch Request()", "LSEQ Time Stamp");

                    m_DiagTimer = DateTime.Now;
                    m_ParallelBatchReq.Process();
                }

                // Current physics parameters must be stored for clean up use later in Dispose method.
                m_PreSeqParameters = (ListSequenceParameters)m_ListSeqReq.PhysicsParameters.Clone();
            }
        }

        /// <summary>
        /// Gets samples of ADC Iand Q of the last successful acquisition. 
        /// The resource lock is retained on error so the caller can take corrective action.
        /// The DataMarshalling buffer is cleared.
        /// </summary>
        public bool GetSamples(out bool isAdcOverRange)
        {
            isAdcOverRange = false;
            // Both overloads follow the same path. They require a held lock, set the playback
            // request to return samples under that handle, null m_lastPlayback, then call Process
            // and block on m_physicsWait until OnCapturePlaybackCompleted stores the result. They
            // return false when no lock is held, when no result was stored, or when the operation
            // reports failure; isAdcOverRange is updated only when a result exists.
            if (m_ResourceLockGuid == Guid.Empty) 
            {
                return false;
            }

            m_CapturePlaybackReq.DataFormat = DataFormatEnum.Samples;
            m_CapturePlaybackReq.ResourceHandle = m_ResourceLockGuid;
            m_CapturePlaybackReq.Operation = OperationEnum.ReturnSamples;
            m_lastPlayback = null;
            m_physicsWait.Reset();
            Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Handler] CapturePlayback Request()", "LSEQ Time Stamp");
            
            m_CapturePlaybackReq.Process();
            m_physicsWait.WaitOne();
            Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Handler] CapturePlayback Complete()", "LSEQ Time Stamp");
            if (m_lastPlayback == null) 
            {
                return false;
            }
            else 
            {
                // Buffers are cleared only when a result arrived; the early false returns leave
                // any registered buffers in place.
                m_CapturePlaybackReq.DataMarshallingObject.ClearBuffers();
            }
            isAdcOverRange = m_lastPlayback.ADCOverRange;
            if (m_lastPlayback.SuccessfulOperation) 
            {
                return true;
            }

            return false;
        }
        
        public bool GetSamples(Guid acquisitionID, int offset, int length, int ClientBufferOffset, ArraySegmentEx<float> clientSideBuffer, out bool isAdcOverRange)
        {
            isAdcOverRange = false;
            
            if (m_ResourceLockGuid == Guid.Empty) 
            {
                return false;
            }

            // Wraps the client segment with the requested length, offsets and acquisition ID, and
            // registers it on the playback marshalling object before Process, so the buffer is in
            // place when samples are returned.
            ClientSideBuffer buffer = new ClientSideBuffer(clientSideBuffer, length, offset, ClientBufferOffset, 1, 0, acquisitionID);
            m_CapturePlaybackReq.DataMarshallingObject.AddBuffer(buffer);
            m_CapturePlaybackReq.DataFormat = DataFormatEnum.Samples;
            m_CapturePlaybackReq.ResourceHandle = m_ResourceLockGuid;
            m_CapturePlaybackReq.Operation = OperationEnum.ReturnSamples;
            m_lastPlayback = null;
            m_physicsWait.Reset();
            Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Handler] CapturePlayback Request(), offset = " + offset + " length = " + length, "LSEQ Time Stamp");
            m_CapturePlaybackReq.Process();
            m_physicsWait.WaitOne();
            Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Handler] CapturePlayback Complete()", "LSEQ Time Stamp");
            if (m_lastPlayback == null) 
            {
                return false;
            }
            else 
            {
                m_CapturePlaybackReq.DataMarshallingObject.ClearBuffers();
            }
            isAdcOverRange = m_lastPlayback.ADCOverRange;
            if (m_lastPlayback.SuccessfulOperation) 
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Blocks until the sequence is armed. m_WaitForArmed is a manual-reset event: once
        /// OnWaitingForTrigger, OnSequencePrepared (external trigger) or AbortTask sets it, every
        /// waiter passes until PreSetup resets it. It starts set, so a call made before any
        /// PreSetup returns at once.
        /// </summary>
        public void WaitForArmed() 
        {
            // listSeqMeas calls this method to wait when Trigger Source is External
            m_WaitForArmed.WaitOne();
        }

        /// <summary>
        /// Releases OnSequencePrepared when it is holding in continuous mode. Execute resets this
        /// event before processing, so a call made before Execute does not carry over into that
        /// run.
        /// </summary>
        public void InitResume()
        {
            // listSeqMeas calls this method to resume the execution when Trigger Source is External
            m_WaitForResume.Set();
        }

        /// <summary>
        /// Call before starting a run. It closes the armed gate, so WaitForArmed blocks until this
        /// run arms, and it chooses whether OnSequencePrepared will hold for InitResume.
        /// </summary>
        public void PreSetup(bool initPreparingState)
        {
            m_WaitForArmed.Reset();
            m_InitPreparingState = initPreparingState;
        }

        /// <summary>
        /// Acquires the signal analyzer lock and blocks until OnResourceLockCompleted records the
        /// outcome. If a lock is already held, the same request also releases it (its handle is
        /// placed in slot 0), and m_ResourceLockGuid is cleared beforehand. Afterwards the GUID
        /// holds the new handle on success and Guid.Empty on failure.
        /// </summary>
        public void LockDIF() 
        {
            lock (m_ResourceLockSync)
            {
                if (m_ResourceLockGuid != Guid.Empty) 
                {
                    m_ResourceLockReq.ResourcesToRelease[0] = m_ResourceLockGuid;
                    m_ResourceLockReq.ReleaseResource = true;
                    m_ResourceLockGuid = Guid.Empty;
                } 
                else 
                {
                    m_ResourceLockReq.ReleaseResource = false;
                }
                m_ResourceLockReq.AcquireResource = true;
                m_physicsWait.Reset();
                Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Handler] Lock DIF Request()", "LSEQ Time Stamp");
                m_ResourceLockReq.Process();
                m_physicsWait.WaitOne();
                Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Handler] Lock DIF Complete()", "LSEQ Time Stamp");
            }
        }

        /// <summary>
        /// Releases only when a lock is held; otherwise it does nothing and does not wait. The
        /// completion handler then sets m_ResourceLockGuid from the result's SuccessfulAcquire
        /// flag, just as it does for LockDIF.
        /// </summary>
        public void UnlockDIF() 
        {
            lock (m_ResourceLockSync) 
            {
                if (m_ResourceLockGuid != Guid.Empty) 
                {
                    m_ResourceLockReq.ResourcesToRelease[0] = m_ResourceLockGuid;
                    m_ResourceLockReq.AcquireResource = false;
                    m_ResourceLockReq.ReleaseResource = true;
                    m_physicsWait.Reset();
                    Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Handler] UnLock DIF Request()", "LSEQ Time Stamp");
                    m_ResourceLockReq.Process();
                    m_physicsWait.WaitOne();
                    Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Handler] UnLock DIF Complete()", "LSEQ Time Stamp");
                }
            }
        }

        /// <summary>
        /// Drops every client buffer registered on both marshalling objects, for overlapped and
        /// playback retrieval alike.
        /// </summary>
        public void ResetDataMarshallingAcqBuffer () 
        {
            m_ListSeqReq.DataMarshallingObject.ClearBuffers();
            m_CapturePlaybackReq.DataMarshallingObject.ClearBuffers();
        }

        /// <summary>
        /// Registers a client buffer for later delivery; a null segment, an empty segment or an
        /// empty acquisition ID adds nothing. With isOverlap the buffer goes to the list sequence
        /// request's marshalling object, whose DataConsumed event this class forwards. Otherwise it
        /// goes to the playback request's object, which GetSamples uses.
        /// </summary>
        public void AddClientSideBuffer (Guid acquisitionID, int offset, int length, int clientBufferOffset, ArraySegmentEx<float> dataBuffer, bool isOverlap)
        {
            if (dataBuffer == null)
            {
                return;
            }
            if (dataBuffer.Length != 0 && acquisitionID != Guid.Empty)
            {
                ClientSideBuffer buffer = 
                    new ClientSideBuffer(dataBuffer, length, offset, clientBufferOffset, 1, 0, acquisitionID);
                if (isOverlap)
                {
                    m_ListSeqReq.DataMarshallingObject.AddBuffer(buffer);
                }
                else
                {
                    m_CapturePlaybackReq.DataMarshallingObject.AddBuffer(buffer);
                }
            }
        }
       
        #endregion
        #endregion

        #region Physics Event Handlers
        /// <summary>
        /// Traces a failure when the first result entry's number is anything other than 100. It
        /// reads index 0, so the result must carry at least one entry; no other state is changed.
        /// </summary>
        private void OnAbortCompleted(object sender, object args)
        {
            PhysicsResultEventArgs result = (PhysicsResultEventArgs) args;
            if (result.ResultInformation[0].Number != 100)
            {
                Trace.WriteLine("Failed to Aborting Physics", this.ToString());
            }
        }

        /// <summary>
        /// Checks the request's current Operation, not the event arguments. Completions that arrive
        /// while it is set to CleanupCaptures are dropped, so Execute's cleanup loop never releases
        /// a GetSamples waiter. Any other completion stores its arguments before setting
        /// m_physicsWait, so the waiter sees them.
        /// </summary>
        private void OnCapturePlaybackCompleted(object sender, object output) 
        {
            if( m_CapturePlaybackReq.Operation == OperationEnum.CleanupCaptures )
                return;

            Agilent.SAPhysics.CapturePlayback.CompleteEventArgs args = (Agilent.SAPhysics.CapturePlayback.CompleteEventArgs)output;
            m_lastPlayback = args;
            // Signal "wait" for results.
            m_physicsWait.Set();
        }

        /// <summary>
        /// Passes the marshalling object's DataConsumed arguments unchanged to this class's
        /// DataConsumed subscribers.
        /// </summary>
        private void OnListSequenceDataConsumed(object sender, object output)
        {
            Agilent.SAPhysics.DataMarshalling.DataConsumedEventArgs args = (Agilent.SAPhysics.DataMarshalling.DataConsumedEventArgs)output;
            EventHelper.SafeInvokeEvent(this.DataConsumed, this, args);
        }

		/// <summary>
		/// Event Handler fired when datamarshaller is consumed - this fires to signal available data
		/// </summary>
		private void OnAcquisitionCompleted(object sender, object output) 
		{
            Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Handler] OnAcquisitionCompleted()", "LSEQ Time Stamp");

			// The arguments are cast and forwarded unchanged, so AcquisitionCompleted subscribers
			// receive the physics AcquisitionCompleteEventArgs as the event data.
			Agilent.SAPhysics.ListSequence.AcquisitionCompleteEventArgs args = (Agilent.SAPhysics.ListSequence.AcquisitionCompleteEventArgs)output;
			EventHelper.SafeInvokeEvent(this.AcquisitionCompleted, this, args);
		}
		/// <summary>
		/// Event Handler fired when ResourceLock has completed. - means DIF resource is either locked or released
		/// </summary>
		private void OnResourceLockCompleted(object sender, object output) 
		{
			// A successful acquire stores the new handle, and any other outcome sets Guid.Empty.
			// m_physicsWait is set last, so LockDIF and UnlockDIF read the final GUID once their
			// wait returns.
			Agilent.SAPhysics.ResourceLock.CompleteEventArgs args = (Agilent.SAPhysics.ResourceLock.CompleteEventArgs) output;
			if (args.SuccessfulAcquire) 
			{
				m_ResourceLockGuid = args.ResourcesAcquiredHandle;
			} 
			else 
			{
                m_ResourceLockGuid = Guid.Empty;
			}
			m_physicsWait.Set();
		}

        /// <summary>
        /// Event Handler for polling - to keep the VSA application alive while waiting for resource lock
        /// </summary>
        private void OnResourceLockPolled(object sender, object msvc)
        {
            Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Handler] OnResourceLockPolled()", "LSEQ Time Stamp");
        }

        /// <summary>
        /// Event Handler for source list sequence setup complete
        /// </summary>
        private void OnSourceListSequenceUpdated(object sender, EventArgs args)
        {
            // Releases Execute, which waits for this signal before starting the parallel batch.
            m_SourceListSeqUpdated.Set();
            Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Handler] OnSourceListSequenceUpdated()", "LSEQ Time Stamp");
        }

        /// <summary>
        /// Only traces. This handler and the batch abort handler below set no wait event and raise
        /// no event.
        /// </summary>
        private void OnParallelBatchCompleted(object sender, object args)
        {
            Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Handler] OnParallelBatchCompleted()", "LSEQ Time Stamp");
        }

        private void OnParallelBatchAbortCompleted(object sender, object args)
        {
            Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Handler] OnParallelBatchAbortCompleted()", "LSEQ Time Stamp");
        }

		/// <summary>
		/// Event Handler fired when ListSequence has completed
		/// </summary>
		private void OnListSequenceCompleted(object sender, object output) 
		{
            Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Handler] ListSequencer Complete()", "LSEQ Time Stamp");
			
			// After an abort the completion is swallowed: neither ErrorsAndWarnings nor the
			// Completed event is touched. Setup and Execute clear m_Aborted for the next run.
			if (m_Aborted) 
			{
				Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Has Aborted", "ListSeqAcqHandler");
				return;
			}

			Agilent.SAPhysics.ListSequence.CompleteEventArgs args = (Agilent.SAPhysics.ListSequence.CompleteEventArgs) output;
            // The table is cleared first and then refilled from this run's result information
            // through Diagnostics.ReportPhysicsErrors; a run with no result entries leaves it
            // empty.
            this.ErrorsAndWarnings.Clear();
            if (args.ResultInformation.Length > 0)
            {
                MessageLogger msgLogger = MessageLogger.Instance;
                Diagnostics.ReportPhysicsErrors(args.ResultInformation,
                                                "ListSeqAcqHandler.OnListSequenceCompleted",
                                                this.ErrorsAndWarnings);
            }
			SafeInvokeCompletedEvent(this, args);
		}
        
        private void OnTriggered(object sender, EventArgs msvc)
        {
            // Only re-raises the physics trigger as this engine's Triggered event, with empty
            // arguments.
            Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Handler] OnTrigger()", "LSEQ Time Stamp");

            SafeInvokeTriggeredEvent(this, EventArgs.Empty);
        }

        private void OnWaitingForTrigger(object sender, object args)
        {
            Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Handler] OnWaitingForTrigger() ", "LSEQ Time Stamp");
            // Opens the armed gate before raising WaitForTrigger, so a WaitForArmed caller is
            // released as soon as the sequence waits for its trigger.
            m_WaitForArmed.Set();
            SafeInvokeWaitForTriggerEvent(this, EventArgs.Empty);
        }

        private void OnSequencePrepared(object sender, object args)
        {
            Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Handler] OnSequencePrepared() ", "LSEQ Time Stamp");
            Trace.WriteLineIf(DiagHelper.ElapsTimeEnabled, String.Format(": [Handler] Physics Initial time is {0}", (DateTime.Now - m_DiagTimer).TotalMilliseconds), "LSEQ Time Stamp");
            // Only element 0 of the acquisition list is checked. When its trigger source is
            // EXTERNAL, the gate opens here at preparation rather than at WaitForTrigger.
            if (m_ListSeqReq.ListSequenceAcquisitionInfo[0].TriggerSource == Agilent.Physics.TriggerSource.EXTERNAL)
                m_WaitForArmed.Set();

            // Blocks the thread delivering this callback until InitResume or AbortTask sets
            // m_WaitForResume.
            if (m_InitPreparingState == true) //This is for continuous measurement
            {
                m_WaitForResume.WaitOne();
            }

            Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Handler] OnSequencePrepared Completed() ", "LSEQ Time Stamp");
        }
        
        #endregion

        #region ISAInputOutput Members

        /// <summary>
        /// Assigning No stores Yes, and every other value is stored as given. Setup and
        /// PreviewSettings copy system parameters whenever the stored value is Yes.
        /// </summary>
        public CopyFromSystemOnSetupType CopyFromSystemOnSetup
        {
            get { return m_CopyFromSystemOnSetup; }
            set
            {
                m_CopyFromSystemOnSetup = value == CopyFromSystemOnSetupType.No ? CopyFromSystemOnSetupType.Yes : value;
            }
        }

        /// <summary>
        /// Pushes the I/O settings into m_ListSeqReq and clears Dirty, so Setup skips this step
        /// until something changes again. SameAsCurrentSystem is called only when the I/O settings
        /// trace switch is at verbose level. The signal input combines the RF input selection and
        /// the input port into one physics value.
        /// </summary>
        public void ApplySAInputOutputSettings()
        {
            if (m_IoSettings.TraceSwitch.TraceVerbose)
            {
                m_IoSettings.SameAsCurrentSystem();
            }

            m_ListSeqReq.ArbIFOutFreq = m_IoSettings.AuxIFFreq;
            m_ListSeqReq.AuxIFOutType = Agilent.SA.MAC.MacEnumConverter.ToPhysicsEnum(m_IoSettings.AuxIFOut);
            m_ListSeqReq.DCCoupled = m_IoSettings.DCCoupled;
            m_ListSeqReq.ExternalReferenceFrequency = m_IoSettings.ExternalReferenceFrequency;
            m_ListSeqReq.FrequencyReferenceSource = MacEnumConverter.ToPhysicsEnum(m_IoSettings.FrequencyReferenceSource);
            m_ListSeqReq.SignalInput = MacEnumConverter.ToPhysicsEnum(m_IoSettings.RFSignalInput, m_IoSettings.RFInputPort);
            m_ListSeqReq.UseExternalSwitchBox = m_IoSettings.UseMPAdapter;

            m_IoSettings.Dirty = false;
        }

        /// <summary>
        /// Some parameters are input/output so we need to verify the actual settings 
        /// because they might not be what we set in the previous step.
        /// </summary>
        private void VerifySAInputOutputSettings()
        {
            // Reverse of ApplySAInputOutputSettings, run after a preview: each value the request
            // settled on is written back into m_IoSettings through the system-side enum
            // conversions.
            m_IoSettings.AuxIFFreq = m_ListSeqReq.ArbIFOutFreq;
            m_IoSettings.AuxIFOut = MacEnumConverter.ToSystemEnum(m_ListSeqReq.AuxIFOutType);
            m_IoSettings.DCCoupled = m_ListSeqReq.DCCoupled;
            m_IoSettings.ExternalReferenceFrequency = m_ListSeqReq.ExternalReferenceFrequency;
            m_IoSettings.FrequencyReferenceSource = MacEnumConverter.ToSystemEnum(m_ListSeqReq.FrequencyReferenceSource);
            m_IoSettings.RFSignalInput = MacEnumConverter.ToSystemEnum(m_ListSeqReq.SignalInput);
            m_IoSettings.UseMPAdapter = m_ListSeqReq.UseExternalSwitchBox;
            // RF input port is not yet available in ListseqPhysics so no need to verify!
        }

        /// <summary>
        /// Gives code in the same assembly the live request object held by this handler.
        /// </summary>
        internal ListSequenceRequest ListSequenceRequest { get { return m_ListSeqReq; } }

        /// <summary>
        /// The same object that Setup, PreviewSettings and the apply and verify methods read and
        /// write.
        /// </summary>
        public ISAInputOutputSettings SAInputOutputs
        {
            get { return m_IoSettings; }
        }
        #endregion
	}
}
