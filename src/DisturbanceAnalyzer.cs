/*
 * Configures an acquisition handler from this measurement's settings and stored variables, runs
 * it, and republishes partial and final trace data with a fixed correction added to every point.
 * SetupTask does the setup in order: it resets the reported-bucket counter and applies IO
 * settings, then sets physics parameters and snapshots the trigger variables. After that it
 * re-subscribes the overload handlers, pushes bandwidth, filter, trigger and sweep settings,
 * aligns amplitude correction and calls Setup. During a run, DoPartialDataProcess and
 * DoPostProcess both call UpdateDateProcess and raise NewDataReady or the completed event unless
 * aborted. A second class exposes a Hashtable of NR5G EVM results through typed, key-based
 * getters.
 */
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

using Agilent.SA.GPSA;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Physics;
using Agilent.SA.Physics.Agilent;

using Keysight.NativeMemory.Arrays;
using Agilent.Common.MemoryManager;




namespace Agilent.SA.MAC
{
    /// <summary>
    /// Overrides the MacSweptMeasBase hooks for variable setup, task setup, abort and data
    /// processing. Values set through the plain-field properties reach the acquisition handler only
    /// when SetupTask runs next.
    /// </summary>
    [MacEngineAttribute("DANalyzer Measurement Class", "Measurement")]
    public class DisturbanceAnalyzer : MacSweptMeasBase
    {
        #region name strings class
        /// <summary>
        /// Keys into m_Variables. A key must be registered, here in ConstructVariables or by the
        /// base class, before a property that uses it is read, or the lookup fails.
        /// </summary>
        public class NameStrings
        {
            public static readonly String ActualSweepTime = "ActualSweepTime";
            public static readonly String Data = "Data";
            public static readonly String Data2 = "Data2";
            public static readonly String Data3 = "Data3";
            public static readonly String TriggerHoldoffMode = "TriggerHoldoffMode";
            public static readonly String ResultTrace = "ResultTrace";
            public static readonly String VbwAvgType = "VbwAvgType";
            public static readonly String VbwAvgType2 = "VbwAvgType2";
            public static readonly String VbwAvgType3 = "VbwAvgType3";
            public static readonly String PhaseNoiseOpt = "PhaseNoiseOpt";
        }
        #endregion
        #region data members
        /// <summary>
        /// These delegates are stored so that the same instances can be removed later, in SetupTask
        /// before resubscribing and in Dispose. A new delegate would not match the subscribed one.
        /// </summary>
        private EventHandler m_AcqADCOverloadEventHandler;
        private EventHandler m_AcqRFPreselOverloadEventHandler;
        /// <summary>
        /// CopyParameters overwrites this default with the TriggerLevel variable before SetupTask
        /// uses it.
        /// </summary>
        private double m_TriggerLevel = 2.0;
        /// <summary>
        /// Number of buckets that are new since the previous update. For example, if 200 were
        /// already reported and the handler now has 350 valid buckets, this is 150.
        /// </summary>
        private int m_dataLength;
        /// <summary>
        /// Buckets already reported to listeners. It is reset to 0 in SetupTask and after the final
        /// update in DoPostProcess, so each run counts from zero.
        /// </summary>
        private int m_bufferCounter;
        private int m_numberOfValidBuckets;
        /// <summary>
        /// Sent to the acquisition handler as DataAmount. That value then also sets the
        /// amplitude-correction point count for all modes.
        /// </summary>
        private int m_numberOfBuckets = 1000;
        /// <summary>
        /// Becomes the handler's SweepTime in SetupTask.
        /// </summary>
        private double m_captureTime = 10.0;
        /// <summary>
        /// Applied to the handler twice during setup: in SetPhysicsParams and again in SetupTask.
        /// </summary>
        private double m_resolutionBW = 200;

        // trigger parameters
        private PhysicsEnums.TriggerSource m_TriggerSource;
        /// <summary>
        /// The trigger fields are a snapshot of m_Variables taken by CopyParameters. The trigger
        /// switch in SetupTask reads only these fields, so changes to the variables after setup
        /// have no effect until the next setup.
        /// </summary>
        private PhysicsEnums.TriggerSlope m_TriggerSlope;
        private double m_TriggerDelay;
        private Boolean m_TriggerDelayMode;
        private double m_AutoTriggerTime;
        private Boolean m_AutoTriggerMode;
        private double m_TriggerHoldoff;
        private Boolean m_TriggerHoldoffMode;

        /// <summary>
        /// Stored locally rather than in m_Variables, and copied to the handler in SetupTask.
        /// </summary>
        private PhysicsEnums.PreAmpMode m_preAmpMode;
        /// <summary>
        /// SetupTask maps only Gaussian and FlatTop to handler strings. Any other value leaves the
        /// handler's ResolutionBWType as it was.
        /// </summary>
        private PhysicsEnums.RBWType m_filterType;

        private Boolean m_disposed = false;
        /// <summary>
        /// Additive offset applied by UpdateDateProcess to every point of both result traces. For
        /// example, a correction of 1.5 turns a point of -40.0 into -38.5.
        /// </summary>
        private Double m_correction = 0.0;

        // object to lock to guarantee exclusive use
        private Object m_lock = new Object();

        // [UsedImplicitly] this member is automatically accessed through reflection
        // DO NOT REMOVE IT !!!!
        private ArraySegmentEx<double>[] m_traceResults = new ArraySegmentEx<double>[2];

        #endregion

        /// <summary>
        /// Raised after each partial update unless the measurement has been aborted, so listeners
        /// can redraw the growing traces.
        /// </summary>
        public event EventHandler NewDataReady;

        /// <summary>
        /// Forwarded from the acquisition handler through DoADCOverload.
        /// </summary>
        public event EventHandler ADCOverload;

        /// <summary>
        /// Forwarded from the acquisition handler through DoRFPreselOverload.
        /// </summary>
        public event EventHandler RFPreselOverload;
		
        #region  properties

        /// <summary>
        /// The variable behind this property is read by SetPhysicsParams to tell the handler how
        /// many result traces to produce. The getter's unboxing cast throws if the stored value is
        /// not an int.
        /// </summary>
        [Category("DisturbanceAnalyzer Parameters")]
		public int SimultaneousTraces
		{
			get
			{
				return (int)m_Variables["SimultaneousTraces"].Value;
			}
			set
			{
				m_Variables["SimultaneousTraces"].Value = value;
			}
		}

		//For MACII filter type is in Acq engine
		//DisturbanceAnalyzer has its own filter type data member.
		[Category("DisturbanceAnalyzer Results")]
		public double ActualSweepTime
		{
			get
			{
				// ConstructVariables registers this as 0.0. Nothing in this class writes it
				// afterwards.
				return (Double)m_Variables[DisturbanceAnalyzer.NameStrings.ActualSweepTime].Value;
			}
		}

		[Category("DisturbanceAnalyzer Results")]
		public double[] Data
		{
			get
			{
				// The Data variables start as null and are not assigned in this class. Trace data
				// from UpdateDateProcess goes to TraceResults instead.
				return (Double[])m_Variables[DisturbanceAnalyzer.NameStrings.Data].Value;
			}
		}

		[Category("DisturbanceAnalyzer Results")]
		public double[] Data2
		{
			get
			{
				return (Double[])m_Variables[DisturbanceAnalyzer.NameStrings.Data2].Value;
			}
		}

		[Category("DisturbanceAnalyzer Results")]
		public double[] Data3
		{
			get
			{
				return (Double[])m_Variables[DisturbanceAnalyzer.NameStrings.Data3].Value;
			}
		}


		/// <summary>
		/// A plain field with no validation. A change reaches the handler only at the next
		/// SetupTask.
		/// </summary>
		public double ResolutionBW
		{
            get { return m_resolutionBW; }
			set
			{
				m_resolutionBW =  value;    
			}            
		}

		/// <summary>
		/// Becomes the handler's SweepTime at the next SetupTask.
		/// </summary>
		public double CaptureTime
		{
            get
            {
                return m_captureTime;
            }
			set
			{
				m_captureTime =  value;				
			}
		}
		/// <summary>
		/// Becomes the handler's DataAmount and the amplitude-correction point count at the next
		/// SetupTask.
		/// </summary>
		public int NumberOfBuckets
		{
			get
			{
				return m_numberOfBuckets;
			}
			set
			{
				m_numberOfBuckets = value;
			}
		}


		/// <summary>
		/// UpdateDateProcess overwrites this from the handler's NumValidBuckets, so a value set
		/// here lasts only until the next update.
		/// </summary>
		public int NumberOfValidBuckets
		{
			get
			{
				return m_numberOfValidBuckets;
			}
			set
			{
                m_numberOfValidBuckets = value;
			}
		}

		/// <summary>
		/// UpdateDateProcess uses this as the previous bucket count when computing DataLength.
		/// Setting it changes how many buckets the next update treats as new.
		/// </summary>
		public int BufferCounter
		{
			get
			{
				return m_bufferCounter;
			}
			set
			{
				m_bufferCounter = value;		
			}
		}

        /// <summary>
        /// Recomputed by each UpdateDateProcess call as the new-bucket count since the previous
        /// call.
        /// </summary>
        public int DataLength
		{
			get
			{
                return m_dataLength;
			}
            set
            {
                m_dataLength = value;
            }
		}

		public PhysicsEnums.RBWType FilterType
		{
			get { return m_filterType; }
			set { m_filterType = value; }
		}

		public PhysicsEnums.PreAmpMode PreAmpMode
		{
			get { return m_preAmpMode; }
            set { m_preAmpMode = value; }
		}

        /// <summary>
        /// Casts the base handler to this AmpcorHandler type. The cast throws if the base holds a
        /// different type.
        /// </summary>
        public AmpcorHandler AmpcorHandler
        {
            get { return (AmpcorHandler) base.AmpcorHandler; }
        }

        // used by Mac integration with compiled mode
        // [UsedImplicitly] this property is automatically accessed through reflection
        // DO NOT REMOVE IT !!!!
        public ArraySegmentEx<double>[] TraceResults
        {
            // Slot 0 and slot 1 are filled from the handler's ExData and ExData2 on every update.
            // Setting a shorter array would make those assignments throw.
            get { return m_traceResults; }
            set { m_traceResults = value; }
        }
              
		/// <summary>
		/// Read for every point in UpdateDateProcess, so a change takes effect on the next partial
		/// or final update.
		/// </summary>
		public double Correction
		{
			get { return m_correction; }
			set { m_correction = value; }
		}
        /// <summary>
        /// Defaults to true in ConstructVariables and is copied to the handler in SetupTask.
        /// </summary>
        [Category("DisturbanceAnalyzer Parameters")]
        public Boolean EMIDetInitialSettlingMode
        {
            get
            {
                return (Boolean)m_Variables["EMIDetInitialSettlingMode"].Value;
            }
            set
            {
                m_Variables["EMIDetInitialSettlingMode"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to true. AbortTask clears only the handler's flag, not this variable, so the
        /// next SetupTask copies this value back to the handler.
        /// </summary>
        [Category("DisturbanceAnalyzer Parameters")]
        public Boolean StripChartMode
        {
            get
            {
                return (Boolean)m_Variables["StripChartMode"].Value;
            }
            set
            {
                m_Variables["StripChartMode"].Value = value;
            }
        }

        /// <summary>
        /// VbwAvgType, VbwAvgType2 and VbwAvgType3 default to AverageType.None. SetupTask copies
        /// them to the handler and turns off VbwAvgTypeAuto so these values are kept.
        /// </summary>
        [Category("DisturbanceAnalyzer Parameters")]
        public AverageType VbwAvgType
        {
            get
            {
                return (AverageType) m_Variables[NameStrings.VbwAvgType].Value;
            }
            set
            {
                m_Variables[NameStrings.VbwAvgType].Value = value;
            }
        }

        [Category("DisturbanceAnalyzer Parameters")]
        public AverageType VbwAvgType2
        {
            get
            {
                return (AverageType)m_Variables[NameStrings.VbwAvgType2].Value;
            }
            set
            {
                m_Variables[NameStrings.VbwAvgType2].Value = value;
            }
        }

        [Category("DisturbanceAnalyzer Parameters")]
        public AverageType VbwAvgType3
        {
            get
            {
                return (AverageType)m_Variables[NameStrings.VbwAvgType3].Value;
            }
            set
            {
                m_Variables[NameStrings.VbwAvgType3].Value = value;
            }
        }

        /// <summary>
        /// Defaults to 1. SetPhysicsParams sets the handler's PhaseNoiseOpt from the chosen LO mode
        /// rather than from this variable.
        /// </summary>
        [Category("Phase Noise Optimization")]
        public int PhaseNoiseOpt
        {
            get { return (int)m_Variables[NameStrings.PhaseNoiseOpt].Value; }
            set { m_Variables[NameStrings.PhaseNoiseOpt].Value = value; }
        }

		/// <summary>
		/// Null until the first UpdateDateProcess call copies the handler's status bits into the
		/// variable.
		/// </summary>
		public Hashtable StatusBits
		{
			get
			{
				return (Hashtable) m_Variables["StatusBits"].Value;
			}
		}

        /// <summary>
        /// The getter reads m_Enabled while the setter goes through base.Enabled. The lock lets
        /// only one toggle at a time prepare or release resources.
        /// </summary>
        public override Boolean Enabled
        {
            get { return m_Enabled; }
            set
            {
                base.Enabled = value;

                lock (m_lock)
                {
                    // if there is no acquisition in progress when the measurement is set to enabled or disabled modes
                    // then prepare or release resources (which will lock and process configuration)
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
        }
        #endregion properties

        #region public methods

        /// <summary>
        /// The base must initialize first so that m_AcqHandler exists before it is initialized
        /// itself.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);
            m_AcqHandler.Initialize(null);
        }

        #endregion

        #region construction and destruction

        public DisturbanceAnalyzer()
        {
            #region Trace
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Constructor DANalyzer()", "DANalyzerMac");
            #endregion

            // acquire physics request factory
            IPhysicsRequestFactories factories = InstrumentServiceProvider.GetService<IPhysicsRequestFactories>();
            Agilent.Physics.PhysicsRequestFactory factory = (Agilent.Physics.PhysicsRequestFactory) factories.SAPhysicsRequestFactory;
        }

        /// <summary>
        /// m_disposed makes repeated calls return early. The overload handlers are removed only for
        /// a managed dispose; if SetupTask never ran, the stored delegates are still null.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if ( m_disposed )
            {
                // nothing more to do
                return;
            }

            if (disposing)
            {
                // clean up managed resources
                m_AcqHandler.ADCOverload -= m_AcqADCOverloadEventHandler;

                m_AcqHandler.RFPreselOverload -= m_AcqRFPreselOverloadEventHandler;
            }

			base.Dispose(disposing);

            // Set after base.Dispose, so a call that throws in the base leaves the object not
            // marked as disposed.
            m_disposed = true;
        }

        #endregion

        #region implementation of MacSweptMeasBase abstracts

        /// <summary>
        /// Base variables are registered first. The keys added here must match those read by this
        /// class's properties and by UpdateDateProcess.
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables ();

            m_Variables.Add(NameStrings.ActualSweepTime, 0.0);
            m_Variables.Add(NameStrings.Data, null);
            m_Variables.Add(NameStrings.Data2, null);
            m_Variables.Add(NameStrings.Data3, null);
            m_Variables.Add("StatusBits", null);           
			m_Variables.Add("EMIDetInitialSettlingMode", true);
            m_Variables.Add("StripChartMode", true);
            m_Variables.Add(NameStrings.VbwAvgType, AverageType.None);
            m_Variables.Add(NameStrings.VbwAvgType2, AverageType.None);
            m_Variables.Add(NameStrings.VbwAvgType3, AverageType.None);
            m_Variables.Add(NameStrings.PhaseNoiseOpt, 1); // Only normal is currently is used.
        }

        /// <summary>
        /// The order matters: the trigger snapshot must exist before the trigger switch reads it.
        /// The handler's DataAmount, CenterFrequency and Span must be set before the
        /// amplitude-correction calls, and Setup is called last.
        /// </summary>
        protected override void SetupTask()
        {
            // Resetting here makes the first update of the new run count all valid buckets as new.
            m_bufferCounter = 0;
            SetPhysicsIOParams();

            // Without a handler, only the IO parameters are applied before the dirty flag is
            // cleared.
            if (m_AcqHandler != null)
            {
                SetPhysicsParams();
                CopyParameters();

                #region Add required Acquisition Handler event listerners.
                // create event handlers once for this instance
                m_AcqHandler.ADCOverload -= m_AcqADCOverloadEventHandler;
                // Removing the previous delegates before creating new ones keeps repeated
                // SetupTask calls from leaving more than one subscription per event. On the first
                // call the stored fields are still null.
                m_AcqHandler.RFPreselOverload -= m_AcqRFPreselOverloadEventHandler;
                m_AcqADCOverloadEventHandler = EventHandlerFactory.Create(OnADCOverload, true);
                m_AcqRFPreselOverloadEventHandler = EventHandlerFactory.Create(OnRFPreselOverload, true);

                m_AcqHandler.ADCOverload += m_AcqADCOverloadEventHandler;
                m_AcqHandler.RFPreselOverload += m_AcqRFPreselOverloadEventHandler;

                // no need to get a PhysicsComplete event if we get an ADC Overload event.
                m_AcqHandler.SkipPhysicsCompleteADCOverload = true;

                // DANAlyzer/Monitor/Persistence: Use ArraySegmentEx to get the result data.
                m_AcqHandler.UseArraySegmentEx = true;
                #endregion

                #region Set Acquisition Handler parameters.

                // Reapplied after SetPhysicsParams, so the handler's resolution bandwidth is the
                // user value.
                m_AcqHandler.ResolutionBW = ResolutionBW;
                m_AcqHandler.PreAmpMode = PreAmpMode;
                m_AcqHandler.AmplitudeAdjustment = AmplitudeAdjustment;
                m_AcqHandler.VbwAvgType = VbwAvgType;
				m_AcqHandler.VbwAvgType2 = VbwAvgType2;
                m_AcqHandler.VbwAvgType3 = VbwAvgType3;

                //enable/disable analog output
                ((ISAInputOutputProperties)((ISAInputOutput)m_AcqHandler).SAInputOutputs).AnalogOut = ((ISAInputOutputProperties)SAInputOutputs).AnalogOut;

                #region MACII specific parameters
                m_AcqHandler.DataSourceSimulationType = DataSourceSimulationType;
                m_AcqHandler.DataSourceLocationType = DataSourceLocationType;
                m_AcqHandler.DataSourceLocation = DataSourceLocation;

                // Any RBWType other than the two listed cases leaves the handler's
                // ResolutionBWType unchanged.
                switch (FilterType)
                {
                    case PhysicsEnums.RBWType.Gaussian:
                        this.m_AcqHandler.ResolutionBWType = "Gaussian";
                        break;
                    case PhysicsEnums.RBWType.FlatTop:
                        this.m_AcqHandler.ResolutionBWType = "Flattop";
                        break;

                }
                #endregion MACII specific
                #endregion
                #region Set trigger params.

                // Video maps to the handler's Baseband trigger. Line sets no level. Period and
                // Frame share one branch that reads frame settings directly from m_Variables.
                // LxiLanEvent and LxiAlarm set only the type, and LogMag changes nothing.
                switch (m_TriggerSource)
                {
                    case PhysicsEnums.TriggerSource.Free: 
						m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Free;
						break;
                    case PhysicsEnums.TriggerSource.Video:
						m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Baseband;
						m_AcqHandler.TriggerLevel = m_TriggerLevel;
						m_AcqHandler.TriggerSlope = m_TriggerSlope;
						m_AcqHandler.TriggerDelay = m_TriggerDelay;
						m_AcqHandler.TriggerDelayState = m_TriggerDelayMode;
						break;
                    case PhysicsEnums.TriggerSource.Line:
						m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Line;
						m_AcqHandler.TriggerSlope = m_TriggerSlope;
						m_AcqHandler.TriggerDelay = m_TriggerDelay;
						m_AcqHandler.TriggerDelayState = m_TriggerDelayMode;
						break;
                    case PhysicsEnums.TriggerSource.ExtFront:
						m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.ExternalFront;
						m_AcqHandler.TriggerLevel = m_TriggerLevel;
						m_AcqHandler.TriggerSlope = m_TriggerSlope;
						m_AcqHandler.TriggerDelay = m_TriggerDelay;
						m_AcqHandler.TriggerDelayState = m_TriggerDelayMode;
						break;
                    case PhysicsEnums.TriggerSource.ExtRear:
						m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.ExternalRear;
						m_AcqHandler.TriggerLevel = m_TriggerLevel;
						m_AcqHandler.TriggerSlope = m_TriggerSlope;
						m_AcqHandler.TriggerDelay = m_TriggerDelay;
						m_AcqHandler.TriggerDelayState = m_TriggerDelayMode;
						break;
                    case PhysicsEnums.TriggerSource.RFBurst:
                        m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.RFBurst;
                        m_AcqHandler.TriggerLevel = m_TriggerLevel;
                        m_AcqHandler.TriggerSlope = m_TriggerSlope;
                        m_AcqHandler.TriggerDelay = m_TriggerDelay;
                        m_AcqHandler.TriggerDelayState = m_TriggerDelayMode;
                        break;
                    case PhysicsEnums.TriggerSource.Period:
                    case PhysicsEnums.TriggerSource.Frame:
                        m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Period;
                        // These three values come from m_Variables at this point, not from the
                        // CopyParameters snapshot. An absent key or a wrongly typed value makes
                        // the cast throw.
                        m_AcqHandler.FrameTriggerPeriod = (Double)m_Variables["FrameTriggerPeriod"].Value;
                        m_AcqHandler.FrameTrigOffsetOnce = (Double)m_Variables["FrameTrigOffsetOnce"].Value;
                        m_AcqHandler.FrameTriggerSync = (PhysicsEnums.PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value;
                        break;
                    case PhysicsEnums.TriggerSource.LxiLanEvent:
                        m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.LxiLanEvent;
                        break;
                    case PhysicsEnums.TriggerSource.LxiAlarm:
                        m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.LxiAlarm;
                        break;
                    case PhysicsEnums.TriggerSource.LogMag: break; // NA GUI only option for trigger                       
				}

                // apply Physics Acquisition Handler settings defined in data members.
                m_AcqHandler.AutoTriggerTime = m_AutoTriggerTime;
                // Auto-trigger and holdoff are applied after the switch, so every trigger source
                // gets them, including Free and LogMag.
                m_AcqHandler.AutoTrigger = m_AutoTriggerMode;
                m_AcqHandler.TriggerHoldoff = m_TriggerHoldoff;
				m_AcqHandler.TriggerHoldoffMode = m_TriggerHoldoffMode;
                m_AcqHandler.SweepTime = CaptureTime;
                // A fixed value that does not depend on CaptureTime or NumberOfBuckets.
                m_AcqHandler.UpdateInterval = 0.1;
                // DataAmount must be set before SetNumPointsAll below, which reads it back.
                m_AcqHandler.DataAmount = NumberOfBuckets;
                m_AcqHandler.StripChartMode = StripChartMode;
                m_AcqHandler.EMIDetInitialSettlingMode = EMIDetInitialSettlingMode;

                #endregion

                // The correction handler is synced to the sweep engine's handler first. The
                // frequency, span and point-count calls then apply to all modes from that state.
                this.AmpcorHandler.SetTo(m_AcqHandler.SweepEngine.AmpcorHandler);

                // After setting just the hashtable for the first Mode, then the remaining ones that
                // are different get will the Bebop-level settings for that mode (from step 1), rather
                // than being overridden by the GetAmplCorrectionForMode() method as is currently done.
                // This is only revelant for eMMW or anywhere there is amplitude correction interpolation
                // at runtime based on the mode.
                m_AcqHandler.SweepEngine.AmpcorHandler.SetCenterFreqAll(m_AcqHandler.CenterFrequency);
                m_AcqHandler.SweepEngine.AmpcorHandler.SetSpanAll(m_AcqHandler.Span);
                
                //Update number of points for ampcor for all modes
                m_AcqHandler.SweepEngine.AmpcorHandler.SetNumPointsAll(m_AcqHandler.DataAmount);

                // Turn off the Auto AVBW Type, so this setting doesn't just get overridden at the
                // MODE/INSTRUMENT level.
                m_AcqHandler.VbwAvgTypeAuto = false;

                // Can be done at any time before a sweep.
                m_AcqHandler.Setup();
            }

            // Cleared even when there is no handler, so pending IO changes are treated as applied.
            IoSettings.Dirty = false;
        }

        /// <summary>
        /// The base parameters are set first. The resolution bandwidth and LO settings here
        /// override what the base set.
        /// </summary>
        protected override void SetPhysicsParams()
        {
            base.SetPhysicsParams();

            // set the number of simultaneous traces variable, we will get 2 or more results based on this value 
            m_AcqHandler.SimultaneousTraces = (int) m_Variables["SimultaneousTraces"].Value;

            // Override mode-defaults with user Bandwidth
			m_AcqHandler.ResolutionBW = ResolutionBW;
            
            // Setup Mode/LO to make DANA work faster
            double f1 = CenterFrequency - (Span / 2.0);
            // f1 and f2 are the span edges. For example, a 100 MHz center with a 20 MHz span gives
            // 90 MHz to 110 MHz, which picks the LO mode.
            double f2 = CenterFrequency + (Span / 2.0);

            // this is IF, no need to have eMMW support
            m_AcqHandler.LoMode = Utilities.GetLoMode(f1, f2, Agilent.SA.Types.AcquisitionTech.Swept, PlatformDatabase);
            // The phase-noise option depends on the LO mode, so it must be set after LoMode.
            m_AcqHandler.PhaseNoiseOpt = Utilities.GetPhaseNoiseOption(m_AcqHandler.LoMode);
        }

        protected override void AbortTask()
        {
            // The stripchart mode should be turned off after an abort so that the next sweep 
            // does not use the possibly corrupted data from the old acquisition.
            m_AcqHandler.StripChartMode = false;  // force a rehunt
            base.AbortTask();
        }

        // do some processing after updating data points to m_bufferCounter
        protected override void DoPartialDataProcess()
        {
            #region Trace

            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "DoPartialDataProcess", "DANalyzerMac");

            #endregion
            // An aborted run reports nothing. The flag is checked again after the update so that
            // no event is raised if it became set during the update.
            if (m_Aborted)
            {
                return;
            }
            UpdateDateProcess();

            // fire the new trace event to inform user interface update traces
            if (!m_Aborted)
            {
                EventHelper.SafeInvokeEvent(NewDataReady, this, EventArgs.Empty);
            }
        }

        // do some processing after updating data points m_bufferCounter
        protected override void DoPostProcess()
        {
            // Same abort checks as the partial path. The counter reset between them makes the next
            // run's first update count from zero.
            if (m_Aborted) return; 
            UpdateDateProcess();
            m_bufferCounter = 0;
			if (!m_Aborted)
            {
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Re-raises the handler's ADC overload to this measurement's listeners.
        /// </summary>
        protected override void DoADCOverload()
        {
			EventHelper.SafeInvokeEvent(ADCOverload, this, EventArgs.Empty);
        }

        /// <summary>
        /// Re-raises the handler's RF preselector overload to this measurement's listeners.
        /// </summary>
        protected override void DoRFPreselOverload()
        {
			EventHelper.SafeInvokeEvent(RFPreselOverload, this, EventArgs.Empty);
        }
        #endregion



        #region private methods

        /// <summary>
        /// Mirrors the handler's bucket counts and status bits, computes the new-bucket count,
        /// stores the two trace buffers in TraceResults and adds Correction to each point.
        /// </summary>
        private void UpdateDateProcess()
        { 

			m_Variables["DataAmount"].Value = m_AcqHandler.DataAmount;
			m_Variables["StatusBits"].Value = m_AcqHandler.StatusBits;
            m_numberOfValidBuckets = m_AcqHandler.NumValidBuckets;
			// Must be computed before m_bufferCounter is advanced on the next line. For example, a
			// counter of 200 and 350 valid buckets gives 150, and the counter becomes 350.
			m_dataLength = m_AcqHandler.NumValidBuckets - m_bufferCounter;
			m_bufferCounter = m_AcqHandler.NumValidBuckets;

            // These assignments keep the handler's buffer objects rather than copies, so adding
            // the correction below changes the data those objects hold.
            m_traceResults[0] = m_AcqHandler.ExData.InnerObject;
            m_traceResults[1] = m_AcqHandler.ExData2.InnerObject;

			// The loop bound comes from ExData alone, so ExData2 must hold at least as many points
			// as ExData.
			for (int i = 0; i < m_AcqHandler.ExData.Count; i++)
			{
				m_traceResults[0][i] = m_traceResults[0][i] + Correction; 
				m_traceResults[1][i] = m_traceResults[1][i] + Correction; 
			}
        }

        /// <summary>
        /// Each unboxing cast requires the stored value to be exactly that type. A Double variable
        /// holding a boxed int, for example, throws InvalidCastException.
        /// </summary>
        private void CopyParameters()
        {
            m_TriggerSource = (PhysicsEnums.TriggerSource)(m_Variables["TriggerSource"].Value);
            m_TriggerLevel = (Double)(m_Variables["TriggerLevel"].Value);
            m_TriggerSlope = (PhysicsEnums.TriggerSlope)(m_Variables["TriggerSlope"].Value);
            m_TriggerDelay = (Double)(m_Variables["TriggerDelay"].Value);
            m_TriggerDelayMode = (Boolean)(m_Variables["TriggerDelayState"].Value);
            m_AutoTriggerTime = (Double)(m_Variables["AutoTriggerTime"].Value);
            m_AutoTriggerMode = (Boolean)(m_Variables["AutoTrigger"].Value);
            m_TriggerHoldoff = (Double)(m_Variables["TriggerHoldoff"].Value);
            m_TriggerHoldoffMode = (Boolean) (m_Variables[NameStrings.TriggerHoldoffMode].Value);
        }
        #endregion
    }

    /// <summary>
    /// Wrapper class to provide accessibility to output results from the NR5G EVM engine in Bebop.
    /// </summary>
    public class NR5GEvmBebopOutput
    {
        /// <summary>
        /// Holds the caller's Hashtable by reference, so later changes to that table show through
        /// these properties.
        /// </summary>
        private Hashtable _outputData;

        #region FlexOFDM channel results

        /// <summary>
        /// A missing key makes the Hashtable indexer return null. The reference-type casts then
        /// yield null, while the double getters throw when unboxing null.
        /// </summary>
        [Category("NR5G EVM Bebop Outputs")]
        public ArraySegmentEx<float> FOfdmMeasV
        {
            get { return (ArraySegmentEx<float>)_outputData["fofdmMeasV"]; }
        }

        [Category("NR5G EVM Bebop Outputs")]
        public ArraySegmentEx<float> FOfdmReferenceV
        {
            get { return (ArraySegmentEx<float>) _outputData["fofdmRefV"]; }
        }

        [Category("NR5G EVM Bebop Outputs")]
        public float[] FOfdmBurstInfoV
        {
            get { return (float[]) _outputData["flexOfdmBurstInfoV"]; }
        }

        [Category("NR5G EVM Bebop Outputs")]
        public float[] FOfdmEvmV
        {
            get { return (float[]) _outputData["fofdmEVM"]; }
        }

        [Category("NR5G EVM Bebop Outputs")]
        public float[] FOfdmPeakEvmV
        {
            get { return (float[]) _outputData["fofdmEVMPk"]; }
        }

        [Category("NR5G EVM Bebop Outputs")]
        public float[] FOfdmPilotEvmV
        {
            get { return (float[]) _outputData["fofdmPilotEVM"]; }
        }

        [Category("NR5G EVM Bebop Outputs")]
        public float[] FOfdmDataEvmV
        {
            get { return (float[]) _outputData["fofdmDataEVM"]; }
        }

        [Category("NR5G EVM Bebop Outputs")]
        public float[] FOfdmPmblEvmV
        {
            get { return (float[]) _outputData["flexofdmPmblEVM"]; }
        }

        [Category("NR5G EVM Bebop Outputs")]
        public double FOfdmFreqError
        {
            // Unboxes to double, so the entry must be a boxed double. A boxed float or a missing
            // key throws.
            get { return (double) _outputData["fofdmFreqErr"]; }
        }

        [Category("NR5G EVM Bebop Outputs")]
        public float[] FOfdmSymClkError
        {
            get { return (float[]) _outputData["fofdmSymClkErr"]; }
        }

        [Category("NR5G EVM Bebop Outputs")]
        public float[] FOfdmCpe
        {
            get { return (float[]) _outputData["fofdmCPE"]; }
        }

        [Category("NR5G EVM Bebop Outputs")]
        public double FOfdmSyncCorrection
        {
            get { return (double) _outputData["fofdmSyncCorr"]; }
        }

        [Category("NR5G EVM Bebop Outputs")]
        public float[] FOfdmIqOffset
        {
            get { return (float[]) _outputData["fofdmIQOffset"]; }
        }

        [Category("NR5G EVM Bebop Outputs")]
        public float[] FOfdmIqQuadError
        {
            get { return (float[]) _outputData["fofdmIQQuadErr"]; }
        }

        [Category("NR5G EVM Bebop Outputs")]
        public float[] FOfdmIqGainImb
        {
            get { return (float[]) _outputData["fofdmIQGainImb"]; }
        }

        [Category("NR5G EVM Bebop Outputs")]
        public float[] FOfdmIqTimeSkew
        {
            get { return (float[]) _outputData["fofdmIQTimingSkew"]; }
        }

        #endregion
        
        /// <summary>
        /// No keys are checked here. Each property looks up and casts its entry only when read.
        /// </summary>
        public NR5GEvmBebopOutput(Hashtable outputData)
        {
            _outputData = outputData;
        }
    }
}
