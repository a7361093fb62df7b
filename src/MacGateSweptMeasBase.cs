/*
 * Runs a swept measurement that can add two zero-span acquisitions to the main sweep. A sync trace
 * runs first when the gate is period-triggered with RF-burst frame sync. A zero-span trace runs
 * after the main trace is processed. Gate and zero-span settings live in the m_Variables table and
 * are copied onto each acquisition handler in SetupTask. Handler completions are passed by name to
 * m_Thread, which runs SyncTraceProcess or ZeroSpanTraceProcess; each stage checks m_Aborted
 * before going on, and Completed is raised only from DoPostProcess at the end of the chain.
 */
using System;
using Agilent.SA.Utils;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// Base class for all swept gated/nogated measurements.
	/// ie. all swept measurements that have zero span traces.
	/// This class includes AcqHandler, ZeroSpanAcqHandler and SyncTraceAcqHandler.
	/// </summary>
	public abstract class MacGateSweptMeasBase : MacSweptMeasBase
	{
		/// <summary>
		/// Raised after DoTraceProcess has handled the main swept trace and before any zero-span
		/// acquisition starts.
		/// </summary>
		public event EventHandler TraceReady;
		/// <summary>
		/// Raised from SyncTraceProcess after the main acquisition has been started and
		/// DoSyncTraceProcess has run.
		/// </summary>
		public event EventHandler SyncTraceReady;
		/// <summary>
		/// Raised after DoZeroSpanTraceProcess and just before DoPostProcess raises Completed.
		/// </summary>
		public event EventHandler ZeroSpanTraceReady;

		/// <summary>
		/// Set at the end of the first Dispose call, so repeated calls do nothing.
		/// </summary>
		private bool m_disposed = false;

		/// <summary>
		/// Extra zero-span handler, used only when NeedSyncTrace is true; ExecuteTask starts it
		/// before the main acquisition.
		/// </summary>
		private ISASweepAcqHandler m_syncTraceAcqHandler;
		/// <summary>
		/// The delegates are kept so Dispose can unsubscribe the same instances that Initialize
		/// attached.
		/// </summary>
		private EventHandler m_syncTraceAcqCompletedEventHandler;
		private EventHandler m_syncTraceAcqAbortedEventHandler;

		/// <summary>
		/// Extra zero-span handler that PostProcess starts after the main trace when
		/// NeedZeroSpanTrace is true.
		/// </summary>
		private ISASweepAcqHandler m_zeroSpanAcqHandler;
		private EventHandler m_zeroSpanAcqCompletedEventHandler;
		private EventHandler m_zeroSpanAcqAbortedEventHandler;

		protected MacGateSweptMeasBase()
		{
			// These keys must match the names passed to m_Thread.SignalEvent in OnSyncTraceReady
			// and OnZeroSpanTraceReady; with a mismatch the processing method is never run.
			m_Thread.AddMethod("SyncTraceReady", new EngineThread.EventDelegate(SyncTraceProcess));
			m_Thread.AddMethod("ZeroSpanTraceReady", new EngineThread.EventDelegate(ZeroSpanTraceProcess));
		}

		protected override void ConstructVariables()
		{
			base.ConstructVariables();

			// Each key must match the string its property uses below, where GateLength reads
			// "GateDuration" and FrameTrigSyncHoldoff reads "FrameTrigSyncGlichMaskLo". Keep the
			// literal types as they are (0.0 rather than 0), since the getters cast the stored
			// value.
			m_Variables.Add("NeedZeroSpanTrace",             false);
			m_Variables.Add("ZeroSpanSweepTime",             0.8e-3);
			m_Variables.Add("ZeroSpanStartTime",             0.0);
			m_Variables.Add("GateState",                     false);
			m_Variables.Add("GateMethod",                    PhysicsEnums.GateMethod.LO);
			m_Variables.Add("GateSource",                    PhysicsEnums.GateSource.ExtRear);
			m_Variables.Add("GateControl",                   PhysicsEnums.GateControl.Edge);
			m_Variables.Add("GatePolarity",                  PhysicsEnums.GatePolarity.Positive);
			m_Variables.Add("GateDelay",                     57.7e-6);
			m_Variables.Add("GateDuration",                  461.6e-6);
			m_Variables.Add("GateLevel",                     1.2);
			m_Variables.Add("GateHoldoff",                   150e-6);
            m_Variables.Add("GateHoldoffAuto",               true);
			m_Variables.Add("FrameTrigSyncGlichMaskLo",      0.0e0);
			m_Variables.Add("GateDelayCompensation",         PhysicsEnums.PhysicsGateDelayCompensation.Off);
		}

		/// <summary>
		/// Only when disposing are the extra handlers removed from the IoSettings replicate list,
		/// unhooked and disposed; the base class is disposed before the flag is set.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!m_disposed)
			{
				if (disposing)
				{
					if (m_syncTraceAcqHandler != null)
					{
						if (m_ioSettings != null)
						{
                            // Undoes the AddToReplicateList call made in Initialize for this
                            // handler.
                            m_ioSettings.RemoveFromReplicateList(m_syncTraceAcqHandler.SAInputOutputs);
						}

						m_syncTraceAcqHandler.Completed -= m_syncTraceAcqCompletedEventHandler;
						m_syncTraceAcqHandler.Aborted -= m_syncTraceAcqAbortedEventHandler;
						m_syncTraceAcqHandler.Dispose();
					}

					if (m_zeroSpanAcqHandler != null)
					{
						if (m_ioSettings != null)
						{
                            m_ioSettings.RemoveFromReplicateList(m_zeroSpanAcqHandler.SAInputOutputs);
						}

						m_zeroSpanAcqHandler.Completed -= m_zeroSpanAcqCompletedEventHandler;
						m_zeroSpanAcqHandler.Aborted -= m_zeroSpanAcqAbortedEventHandler;
						m_zeroSpanAcqHandler.Dispose();
					}
				}

				// The fields are cleared even when not disposing, so later calls such as AbortTask
				// find null and skip the extra handlers.
				m_syncTraceAcqHandler = null;
				m_zeroSpanAcqHandler = null;
				m_ioSettings = null;

				base.Dispose(disposing);
				m_disposed = true;
			}
		}


		#region Variable

		/// <summary>
		/// Decides whether SetupTask configures the zero-span handler and whether PostProcess runs
		/// it; it also lets NeedSyncTrace be true while GateState is off.
		/// </summary>
		public bool NeedZeroSpanTrace
		{
			get {return (bool)m_Variables["NeedZeroSpanTrace"].Value;}
			set {m_Variables["NeedZeroSpanTrace"].Value = value;}
		}

		public double ZeroSpanSweepTime
		{
			get {return (double)m_Variables["ZeroSpanSweepTime"].Value;}
			set {m_Variables["ZeroSpanSweepTime"].Value = value;}
		}

		public double ZeroSpanStartTime
		{
			get {return (double)m_Variables["ZeroSpanStartTime"].Value;}
			set {m_Variables["ZeroSpanStartTime"].Value = value;}
		}

		public bool GateState
		{
			get {return (bool)m_Variables["GateState"].Value;}
			set {m_Variables["GateState"].Value = value;}
		}
		
		public PhysicsEnums.GateMethod GateMethod
		{
			get {return (PhysicsEnums.GateMethod)m_Variables["GateMethod"].Value;}
			set {m_Variables["GateMethod"].Value = value;}
		}

		public PhysicsEnums.GateSource GateSource
		{
			get {return (PhysicsEnums.GateSource)m_Variables["GateSource"].Value;}
			set {m_Variables["GateSource"].Value = value;}
		}

		public PhysicsEnums.GateControl GateControl
		{
			get {return (PhysicsEnums.GateControl)m_Variables["GateControl"].Value;}
			set {m_Variables["GateControl"].Value = value;}
		}

		public PhysicsEnums.GatePolarity GatePolarity
		{
			get {return (PhysicsEnums.GatePolarity)m_Variables["GatePolarity"].Value;}
			set {m_Variables["GatePolarity"].Value = value;}
		}

		public double GateDelay
		{
			get {return (double)m_Variables["GateDelay"].Value;}
			set {m_Variables["GateDelay"].Value = value;}
		}

		/// <summary>
		/// Stored under the "GateDuration" key and passed on as the main handler's GateDuration.
		/// </summary>
		public double GateLength
		{
			get {return (double)m_Variables["GateDuration"].Value;}
			set {m_Variables["GateDuration"].Value = value;}
		}

		public double GateLevel
		{
			get {return (double)m_Variables["GateLevel"].Value;}
			set {m_Variables["GateLevel"].Value = value;}
		}

		public double GateHoldoff
		{
			get {return (double)m_Variables["GateHoldoff"].Value;}
			set {m_Variables["GateHoldoff"].Value = value;}
		}

		public bool GateHoldoffAuto
		{
            get { return (bool)m_Variables["GateHoldoffAuto"].Value; }
            set { m_Variables["GateHoldoffAuto"].Value = value; }
		}

		/// <summary>
		/// Stored under "FrameTrigSyncGlichMaskLo"; only the sync handler receives it, as
		/// FrameTriggerSyncGlichMaskLo.
		/// </summary>
		public double FrameTrigSyncHoldoff
		{
			get {return (double)m_Variables["FrameTrigSyncGlichMaskLo"].Value;}
			set {m_Variables["FrameTrigSyncGlichMaskLo"].Value = value;}
		}

		public PhysicsEnums.PhysicsGateDelayCompensation GateDelayCompensation
		{
			get {return (PhysicsEnums.PhysicsGateDelayCompensation)m_Variables["GateDelayCompensation"].Value;}
			set {m_Variables["GateDelayCompensation"].Value = value;}
		}
		#endregion



		/// <summary>
		/// True only when all three conditions hold: the gate is on or a zero-span trace is wanted,
		/// IoUtils reports zero span available, and the gate source is Period with RF-burst frame
		/// sync. For example, GateState true with source Period and sync RFBurst gives true, while
		/// any other sync source gives false and ExecuteTask starts the main sweep directly.
		/// </summary>
		public bool NeedSyncTrace
		{
			get
			{
				if ((GateState || NeedZeroSpanTrace)
					&& IoUtils.ZeroSpanAvailable()
					&& (GateSource == PhysicsEnums.GateSource.Period && FrameTriggerSyncSource == PhysicsEnums.PeriodTrigSyncSource.RFBurst))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Passes the flag to both extra handlers without a null check, so it expects Initialize to
		/// have created them.
		/// </summary>
		public override bool Enabled
		{
			get { return base.Enabled; }
			set
			{
				base.Enabled = value;
				m_zeroSpanAcqHandler.Enabled = value;
				m_syncTraceAcqHandler.Enabled = value;
			}
		}

		#region Handling AcqHandler Events
		/// <summary>
		/// Call before measuring. It creates each extra handler unless one was already supplied
		/// through its property, hooks their Completed and Aborted events, and registers their
		/// input/output settings with IoSettings.
		/// </summary>
		public override void Initialize(IMac acqHandler)
		{
			// Auto becomes No for this measurement. The base setter is called directly because
			// this class's override touches handlers that may not exist yet.
			if (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.Auto)
			{
                base.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.No;
			}

			base.Initialize(acqHandler);

			if (m_syncTraceAcqHandler == null)
			{
				// Goes through the set-once property, which stores the new handler because the
				// field is null here.
				SyncTraceAcqHandler = new SASweepAcqHandler(PhysicsServerLocation,
					40001,
					PhysicsEnums.DataFormatSwept.Double,
					m_supportSteppedBucket);
			}
			// The handler's FFT sweep permission follows this measurement's stepped-bucket
			// support.
			m_syncTraceAcqHandler.SweepAllowFft = m_supportSteppedBucket;
			m_syncTraceAcqHandler.AddParentArrayManagerObserver(ArrayManagerObserver);

			// Completion of the sync handler reaches OnSyncTraceReady, which only queues work on
			// m_Thread; an abort of either extra handler goes to SafeInvokeAbortedEvent.
			m_syncTraceAcqCompletedEventHandler = EventHandlerFactory.Create(OnSyncTraceReady, true);
			m_syncTraceAcqAbortedEventHandler = EventHandlerFactory.Create(SafeInvokeAbortedEvent, true);
			m_syncTraceAcqHandler.Completed += m_syncTraceAcqCompletedEventHandler;
			m_syncTraceAcqHandler.Aborted += m_syncTraceAcqAbortedEventHandler;


			if (m_zeroSpanAcqHandler == null)
			{
				m_zeroSpanAcqHandler = new SASweepAcqHandler(PhysicsServerLocation,
					40001,
					PhysicsEnums.DataFormatSwept.Double,
					m_supportSteppedBucket);
			}
			m_zeroSpanAcqHandler.SweepAllowFft = m_supportSteppedBucket;
			m_zeroSpanAcqHandler.AddParentArrayManagerObserver(ArrayManagerObserver);

			m_zeroSpanAcqCompletedEventHandler = EventHandlerFactory.Create(OnZeroSpanTraceReady, true);
			m_zeroSpanAcqAbortedEventHandler = EventHandlerFactory.Create(SafeInvokeAbortedEvent, true);
			m_zeroSpanAcqHandler.Completed += m_zeroSpanAcqCompletedEventHandler;
			m_zeroSpanAcqHandler.Aborted += m_zeroSpanAcqAbortedEventHandler;

			// The extra handlers always copy system settings on setup, whatever this measurement's
			// own setting is. Their SAInputOutputs receive the current IoSettings and join its
			// replicate list, which Dispose undoes.
			m_syncTraceAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.Yes;
            IoSettings.ApplySettings(m_syncTraceAcqHandler.SAInputOutputs);
			IoSettings.AddToReplicateList(m_syncTraceAcqHandler.SAInputOutputs);

			m_zeroSpanAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.Yes;
            IoSettings.ApplySettings(m_zeroSpanAcqHandler.SAInputOutputs);
			IoSettings.AddToReplicateList(m_zeroSpanAcqHandler.SAInputOutputs);

			// The debug name is the concrete class name plus a suffix; for example, a subclass
			// named X gives "X-SyncTrcAcq" and "X-ZSpanAcq".
			m_syncTraceAcqHandler.SAInputOutputs.DebugName = string.Format("{0}-SyncTrcAcq", this.GetType().Name);
			m_zeroSpanAcqHandler.SAInputOutputs.DebugName = string.Format("{0}-ZSpanAcq", this.GetType().Name);
        }

		/// <summary>
		/// The base task is aborted first, then each extra handler that exists, so an abort during
		/// a sync or zero-span acquisition stops that acquisition as well.
		/// </summary>
		protected override void AbortTask()
		{
			base.AbortTask();

			if (m_syncTraceAcqHandler != null)
			{
				m_syncTraceAcqHandler.Abort();
			}
			if (m_zeroSpanAcqHandler != null)
			{
				m_zeroSpanAcqHandler.Abort();
			}
		}

		protected override void SetupTask()
		{
			// The main handler is configured first because both extra handlers copy its LoMode in
			// their parameter methods.
			SetPhysicsIOParams();

			if (m_AcqHandler != null)
			{
				SetPhysicsParams();
				m_AcqHandler.Setup();
			}

			if (NeedSyncTrace && m_syncTraceAcqHandler != null)
			{
				SetSyncPhysicsParameters();
				m_syncTraceAcqHandler.Setup();
			}

			if (NeedZeroSpanTrace && m_zeroSpanAcqHandler != null)
			{
				SetZeroSpanPhysicsParameters();
				m_zeroSpanAcqHandler.Setup();
			}

			// IoSettings is marked clean only after every needed handler has been set up.
			IoSettings.Dirty = false;
		}

		protected override void ExecuteTask()
		{
			// With a sync trace needed, only the sync handler is started here, and
			// SyncTraceProcess starts the main acquisition once the sync trace completes.
			// Otherwise the base task starts the main sweep at once.
			if (m_Aborted) {return;}

			if (NeedSyncTrace && m_syncTraceAcqHandler != null)
			{
				m_syncTraceAcqHandler.Execute();
			}
			else
			{
				base.ExecuteTask();
			}
		}
		#endregion

		#region Trace Processing
		protected virtual void OnSyncTraceReady(object sender, EventArgs e)
		{
			// If an abort arrives before the handler's event, nothing is queued and the chain
			// stops here.
			if (!m_Aborted)
				m_Thread.SignalEvent("SyncTraceReady");
		}

		/// <summary>
		/// Runs on m_Thread in a fixed order: start the main acquisition, let subclasses handle the
		/// sync trace, then raise SyncTraceReady. A check of m_Aborted between steps stops the
		/// chain after an abort.
		/// </summary>
		protected virtual void SyncTraceProcess()
		{
			if (m_Aborted) {return;} //canceled or aborted

			base.ExecuteTask();

			if (m_Aborted) {return;}

            DoSyncTraceProcess();

			if (!m_Aborted)
				EventHelper.SafeInvokeEvent(SyncTraceReady, this, EventArgs.Empty);
		}

		/// <summary>
		/// Empty hook for subclasses that read the sync trace.
		/// </summary>
		protected virtual void DoSyncTraceProcess()
		{
		}

		protected virtual void OnZeroSpanTraceReady(object sender, EventArgs e)
        {
			if (!m_Aborted)
				m_Thread.SignalEvent("ZeroSpanTraceReady");
		}

		/// <summary>
		/// Last stage when a zero-span trace is used: subclass processing, then ZeroSpanTraceReady,
		/// then DoPostProcess, which raises Completed.
		/// </summary>
		protected virtual void ZeroSpanTraceProcess()
		{
			if (m_Aborted) {return;}

			DoZeroSpanTraceProcess();

			if (m_Aborted) {return;}
			EventHelper.SafeInvokeEvent(ZeroSpanTraceReady, this, EventArgs.Empty);

			if (m_Aborted) {return;}
			DoPostProcess();
		}

		/// <summary>
		/// Empty hook for subclasses that read the zero-span trace.
		/// </summary>
		protected virtual void DoZeroSpanTraceProcess()
		{
		}

		/// <summary>
		/// Empty hook for subclasses that process the main swept trace before TraceReady is raised.
		/// </summary>
		protected virtual void DoTraceProcess()
		{
		}

		/// <summary>
		/// Processes the main trace and raises TraceReady. If a zero-span trace is needed it then
		/// starts that handler, and Completed waits for ZeroSpanTraceProcess; otherwise Completed
		/// is raised now through DoPostProcess.
		/// </summary>
		protected override void PostProcess()
		{
			if (m_Aborted) {return;}

			DoTraceProcess();

			if (m_Aborted) {return;}
			EventHelper.SafeInvokeEvent(TraceReady, this, EventArgs.Empty);

			if (m_Aborted) {return;}

            if (NeedZeroSpanTrace)
            {
                m_zeroSpanAcqHandler.Execute();
            }
            else
            {
                DoPostProcess();
            }
		}

		/// <summary>
		/// Completed is suppressed after an abort, so a cancelled run never reports completion.
		/// </summary>
		protected override void DoPostProcess()
		{
			if (!m_Aborted)
				SafeInvokeCompletedEvent(this, EventArgs.Empty);
		}
		#endregion

		#region Acq Handler Parameter Setup
		protected override void SetPhysicsParams()
		{
			base.SetPhysicsParams();

			// The gate settings are copied after the base settings, so they are the last values
			// set for these fields.
			m_AcqHandler.GateState = GateState;
			m_AcqHandler.GateMethod = GateMethod;
			m_AcqHandler.GateSource = GateSource;
			m_AcqHandler.GateControl = GateControl;
			m_AcqHandler.GatePolarity = GatePolarity;
			m_AcqHandler.GateDelay = GateDelay;
			m_AcqHandler.GateDuration = GateLength;
			m_AcqHandler.GateLevel = GateLevel;
			m_AcqHandler.GateHoldoff = GateHoldoff;
            m_AcqHandler.GateHoldoffAuto = GateHoldoffAuto;
			m_AcqHandler.GateDelayCompensation = ConvertedGateDelayCompensation(GateDelayCompensation);

			// While the sync trace is in use, the main handler's frame sync is turned off;
			// SetSyncPhysicsParameters sets RF-burst sync on the sync handler instead.
			if (NeedSyncTrace)
			{
				m_AcqHandler.FrameTriggerSync = PhysicsEnums.PeriodTrigSyncSource.None;
			}
		}

		/// <summary>
		/// Builds an ungated zero-span acquisition (Span 0) at the main center frequency,
		/// period-triggered with RF-burst frame sync. Most other settings are copied from this
		/// measurement, and LoMode is copied from the main handler, so m_AcqHandler must already be
		/// set.
		/// </summary>
		public virtual void SetSyncPhysicsParameters()
		{
			m_syncTraceAcqHandler.DataAmount = DataAmount;
			m_syncTraceAcqHandler.SweepTime = ZeroSpanSweepTime;
            m_syncTraceAcqHandler.CenterFrequency = CenterFrequency;
            m_syncTraceAcqHandler.Span = 0.0;
			m_syncTraceAcqHandler.LowBandSwitchBypass = LowBandSwitchBypass;
			m_syncTraceAcqHandler.DetectorMode = DetectorMode;
			m_syncTraceAcqHandler.MechAttenuation = MechanicalAttenuation;
			m_syncTraceAcqHandler.BypassElecAttenuation = ElectricalAttenuationBypass;
			m_syncTraceAcqHandler.ElecAttenuation = ElectricalAttenuation;
			m_syncTraceAcqHandler.SecondInputAttenuation = SecondInputAttenuation;
			m_syncTraceAcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Period;
			m_syncTraceAcqHandler.TriggerLevel = GateLevel;
			m_syncTraceAcqHandler.TriggerSlope = ConvertGatePolarityToTriggerSlope(GatePolarity);
			// Trigger delay is enabled only for a positive start time: 0 leaves it off, while 2e-4
			// turns it on with a delay of 2e-4.
			m_syncTraceAcqHandler.TriggerDelayState = ZeroSpanStartTime > 0;
			m_syncTraceAcqHandler.TriggerDelay = ZeroSpanStartTime;
			m_syncTraceAcqHandler.TraceTimeUsesTriggerDelay = true;
			m_syncTraceAcqHandler.TriggerHoldoffMode = TriggerHoldoffMode;
			m_syncTraceAcqHandler.TriggerHoldoff = TriggerHoldoff;
			m_syncTraceAcqHandler.AutoTrigger = true;
			m_syncTraceAcqHandler.AutoTriggerTime = 1.0e+0;
			m_syncTraceAcqHandler.FrameTriggerPeriod = FrameTriggerPeriod;
			m_syncTraceAcqHandler.FrameTriggerSync = PhysicsEnums.PeriodTrigSyncSource.RFBurst;
			m_syncTraceAcqHandler.FrameTrigOffsetOnce = FrameTriggerOffsetOnce;
			m_syncTraceAcqHandler.RFBurstTriggerBandwidth = RFBurstTriggerBandwidth;
			m_syncTraceAcqHandler.RfBurstTriggerLevelType = RFBurstTriggerLevelType;
			m_syncTraceAcqHandler.TvTriggerLine = TvTriggerLine;
			m_syncTraceAcqHandler.TvTriggerField = TvTriggerField;
			m_syncTraceAcqHandler.TvTriggerStandard = TvTriggerStandard;
			m_syncTraceAcqHandler.GateState = false;
			m_syncTraceAcqHandler.VideoBW = 50.0e+6;
			m_syncTraceAcqHandler.ResolutionBW = ResolutionBW;
			m_syncTraceAcqHandler.ResolutionBWType = ResolutionBWType;
			m_syncTraceAcqHandler.PreAmpMode = PreAmpMode;
			m_syncTraceAcqHandler.IfHighGain = IFGain;
			m_syncTraceAcqHandler.IfGainAuto = IFGainAuto;
			m_syncTraceAcqHandler.IFMixACPFilter = false;
			m_syncTraceAcqHandler.PreSelectorOffset = PreSelectorOffset;
			m_syncTraceAcqHandler.UsePreSelector = UsePreselector;
			m_syncTraceAcqHandler.UpdateInterval = 0;
			m_syncTraceAcqHandler.SweepTimeAutoRule = SweepTimeAutoRule;
			m_syncTraceAcqHandler.FrameTriggerSyncGlichMaskHi = 0.0e+0;
			m_syncTraceAcqHandler.FrameTriggerSyncGlichMaskLo = FrameTrigSyncHoldoff;
			m_syncTraceAcqHandler.DataSourceSimulationType = DataSourceSimulationType;
			m_syncTraceAcqHandler.DataSourceLocation = DataSourceLocation;
			m_syncTraceAcqHandler.DataSourceLocationType = DataSourceLocationType;
			m_syncTraceAcqHandler.AmplitudeAdjustment = AmplitudeAdjustment;
			m_syncTraceAcqHandler.ResourceLock = ResourceLock;
			m_syncTraceAcqHandler.NoiseCorrections = NoiseCorrections;
			m_syncTraceAcqHandler.ReferenceLevel = ReferenceLevel;
			m_syncTraceAcqHandler.ScalePerDiv = ScalePerDiv;
			m_syncTraceAcqHandler.LoMode = m_AcqHandler.LoMode;
		}

		/// <summary>
		/// Same ungated zero-span setup as the sync handler, except that the trigger follows the
		/// gate source and polarity. Frame sync uses the measurement's own source unless the sync
		/// trace already handles it.
		/// </summary>
		public virtual void SetZeroSpanPhysicsParameters()
		{
			m_zeroSpanAcqHandler.DataAmount = DataAmount;
			m_zeroSpanAcqHandler.SweepTime = ZeroSpanSweepTime;
            m_zeroSpanAcqHandler.CenterFrequency = CenterFrequency;
            m_zeroSpanAcqHandler.Span = 0.0;
			m_zeroSpanAcqHandler.LowBandSwitchBypass = LowBandSwitchBypass;
			m_zeroSpanAcqHandler.DetectorMode = DetectorMode;
			m_zeroSpanAcqHandler.MechAttenuation = MechanicalAttenuation;
			m_zeroSpanAcqHandler.BypassElecAttenuation = ElectricalAttenuationBypass;
			m_zeroSpanAcqHandler.ElecAttenuation = ElectricalAttenuation;
			m_zeroSpanAcqHandler.SecondInputAttenuation = SecondInputAttenuation;
			// A PXI gate source gives trigger type Pxi plus its line; for example, Pxi3 gives Pxi
			// and 3.
			m_zeroSpanAcqHandler.TriggerType = ConvertGateSourceToTriggerType(GateSource);
			m_zeroSpanAcqHandler.PxiBackplaneTriggerLine = ConvertGateSourceToPxiTriggerLine(GateSource);
			m_zeroSpanAcqHandler.TriggerLevel = GateLevel;
			m_zeroSpanAcqHandler.TriggerSlope = ConvertGatePolarityToTriggerSlope(GatePolarity);
			m_zeroSpanAcqHandler.TriggerDelayState = (ZeroSpanStartTime > 0);
			m_zeroSpanAcqHandler.TriggerDelay = ZeroSpanStartTime;
			m_zeroSpanAcqHandler.TraceTimeUsesTriggerDelay = true;
			m_zeroSpanAcqHandler.TriggerHoldoffMode = TriggerHoldoffMode;
			m_zeroSpanAcqHandler.TriggerHoldoff = TriggerHoldoff;
			m_zeroSpanAcqHandler.AutoTrigger = true;
			m_zeroSpanAcqHandler.AutoTriggerTime = 1.0e+0;
			m_zeroSpanAcqHandler.FrameTriggerPeriod = FrameTriggerPeriod;
			// With NeedSyncTrace true, frame sync is turned off here, as it is on the main
			// handler.
			m_zeroSpanAcqHandler.FrameTriggerSync = NeedSyncTrace ? PhysicsEnums.PeriodTrigSyncSource.None : FrameTriggerSyncSource;
			m_zeroSpanAcqHandler.FrameTrigOffsetOnce = FrameTriggerOffsetOnce;
			m_zeroSpanAcqHandler.RFBurstTriggerBandwidth = RFBurstTriggerBandwidth;
			m_zeroSpanAcqHandler.RfBurstTriggerLevelType = RFBurstTriggerLevelType;
			m_zeroSpanAcqHandler.TvTriggerLine = TvTriggerLine;
			m_zeroSpanAcqHandler.TvTriggerField = TvTriggerField;
			m_zeroSpanAcqHandler.TvTriggerStandard = TvTriggerStandard;
			m_zeroSpanAcqHandler.GateState = false;
			m_zeroSpanAcqHandler.VideoBW = 50.0e+6;
			m_zeroSpanAcqHandler.ResolutionBW = ResolutionBW;
			m_zeroSpanAcqHandler.ResolutionBWType = ResolutionBWType;
			m_zeroSpanAcqHandler.PreAmpMode = PreAmpMode;
			m_zeroSpanAcqHandler.IfHighGain = IFGain;
			m_zeroSpanAcqHandler.IfGainAuto = IFGainAuto;
			m_zeroSpanAcqHandler.IFMixACPFilter = false;
			m_zeroSpanAcqHandler.PreSelectorOffset = PreSelectorOffset;
			m_zeroSpanAcqHandler.UsePreSelector = UsePreselector;
			m_zeroSpanAcqHandler.UpdateInterval = 0;
			m_zeroSpanAcqHandler.SweepTimeAutoRule = SweepTimeAutoRule;
			m_zeroSpanAcqHandler.DataSourceSimulationType = DataSourceSimulationType;
			m_zeroSpanAcqHandler.DataSourceLocation = DataSourceLocation;
			m_zeroSpanAcqHandler.DataSourceLocationType = DataSourceLocationType;
			m_zeroSpanAcqHandler.AmplitudeAdjustment = AmplitudeAdjustment;
			m_zeroSpanAcqHandler.ResourceLock = ResourceLock;
			m_zeroSpanAcqHandler.NoiseCorrections = NoiseCorrections;
			m_zeroSpanAcqHandler.ReferenceLevel = ReferenceLevel;
			m_zeroSpanAcqHandler.ScalePerDiv = ScalePerDiv;
			m_zeroSpanAcqHandler.LoMode = m_AcqHandler.LoMode;
		}

		/// <summary>
		/// Maps each known compensation value by name; any other value falls back to Off.
		/// </summary>
		public static Agilent.SA.Types.GateDelayCompensation ConvertedGateDelayCompensation(PhysicsEnums.PhysicsGateDelayCompensation gateDelayCompensation)
		{
			switch (gateDelayCompensation)
			{
				case PhysicsEnums.PhysicsGateDelayCompensation.Off : return Agilent.SA.Types.GateDelayCompensation.Off;
				case PhysicsEnums.PhysicsGateDelayCompensation.Settling : return Agilent.SA.Types.GateDelayCompensation.Settling;
				case PhysicsEnums.PhysicsGateDelayCompensation.GDelay : return Agilent.SA.Types.GateDelayCompensation.GDelay;
				default : return Agilent.SA.Types.GateDelayCompensation.Off;
			}
		}

		/// <summary>
		/// Pxi0 to Pxi7 all map to the single Pxi trigger source, and
		/// ConvertGateSourceToPxiTriggerLine supplies the line number. Any other unlisted source
		/// yields the enum's default value.
		/// </summary>
		private static Agilent.SA.Types.TriggerSource ConvertGateSourceToTriggerType(PhysicsEnums.GateSource gateSource)
		{
			switch (gateSource)
			{
				case PhysicsEnums.GateSource.Line :    return Agilent.SA.Types.TriggerSource.Line;
				case PhysicsEnums.GateSource.ExtRear : return Agilent.SA.Types.TriggerSource.ExtRear;
				case PhysicsEnums.GateSource.ExtFront : return Agilent.SA.Types.TriggerSource.ExtFront;
				case PhysicsEnums.GateSource.Video :   return Agilent.SA.Types.TriggerSource.Video;
				case PhysicsEnums.GateSource.RFBurst : return Agilent.SA.Types.TriggerSource.RFBurst;
				case PhysicsEnums.GateSource.Period :  return Agilent.SA.Types.TriggerSource.Period;
				case PhysicsEnums.GateSource.Pxi0 :
				case PhysicsEnums.GateSource.Pxi1 :
				case PhysicsEnums.GateSource.Pxi2 :
				case PhysicsEnums.GateSource.Pxi3 :
				case PhysicsEnums.GateSource.Pxi4 :
				case PhysicsEnums.GateSource.Pxi5 :
				case PhysicsEnums.GateSource.Pxi6 :
				case PhysicsEnums.GateSource.Pxi7 :    return Agilent.SA.Types.TriggerSource.Pxi;
				default :                              return default(Agilent.SA.Types.TriggerSource);
			}
		}

		/// <summary>
		/// Non-PXI sources return 0, the same value as Pxi0, so the number identifies a line only
		/// when the trigger type is Pxi.
		/// </summary>
		private static int ConvertGateSourceToPxiTriggerLine(PhysicsEnums.GateSource gateSource)
		{
			switch (gateSource)
			{
				case PhysicsEnums.GateSource.Pxi0 :    return 0;
				case PhysicsEnums.GateSource.Pxi1 :    return 1;
				case PhysicsEnums.GateSource.Pxi2 :    return 2;
				case PhysicsEnums.GateSource.Pxi3 :    return 3;
				case PhysicsEnums.GateSource.Pxi4 :    return 4;
				case PhysicsEnums.GateSource.Pxi5 :    return 5;
				case PhysicsEnums.GateSource.Pxi6 :    return 6;
				case PhysicsEnums.GateSource.Pxi7 :    return 7;
				default :                              return 0;
			}
		}

		/// <summary>
		/// Any polarity other than Negative gives a Positive slope.
		/// </summary>
		private static PhysicsEnums.TriggerSlope ConvertGatePolarityToTriggerSlope(PhysicsEnums.GatePolarity gatePolarity)
		{
		    switch (gatePolarity)
		    {
		        case PhysicsEnums.GatePolarity.Positive: return PhysicsEnums.TriggerSlope.Positive;
		        case PhysicsEnums.GatePolarity.Negative: return PhysicsEnums.TriggerSlope.Negative;
                default: return PhysicsEnums.TriggerSlope.Positive;
		    }
		}
		#endregion

		/// <summary>
		/// Auto is stored as No, as in Initialize, and both extra handlers are always set to Yes,
		/// so both must exist before this setter is used.
		/// </summary>
		public override CopyFromSystemOnSetupType CopyFromSystemOnSetup
		{
			get	{return base.CopyFromSystemOnSetup;}
			set
			{
				CopyFromSystemOnSetupType copyFromSystemOnSetupType = value;
				if (copyFromSystemOnSetupType == CopyFromSystemOnSetupType.Auto)
				{
                    copyFromSystemOnSetupType = CopyFromSystemOnSetupType.No;
				}

				base.CopyFromSystemOnSetup = copyFromSystemOnSetupType;
				m_syncTraceAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.Yes;
				m_zeroSpanAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.Yes;
			}
		}

		/// <summary>
		/// Set-once: a value is kept only while the field is null. A handler supplied before
		/// Initialize is therefore used instead of a new one, and later assignments are ignored.
		/// </summary>
		public ISASweepAcqHandler SyncTraceAcqHandler
		{
			get {return m_syncTraceAcqHandler;}
			set {if (m_syncTraceAcqHandler == null) m_syncTraceAcqHandler = value;}
		}

		/// <summary>
		/// Follows the same set-once rule as SyncTraceAcqHandler.
		/// </summary>
		public ISASweepAcqHandler ZeroSpanAcqHandler
		{
			get {return m_zeroSpanAcqHandler;}
			set {if (m_zeroSpanAcqHandler == null) m_zeroSpanAcqHandler = value;}
		}
	}
}
