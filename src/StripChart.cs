/*
 * Runs a swept detector measurement that streams bucketed results into up to three float traces
 * and applies EMI amplitude compensation to them. SetupTask first copies trigger settings from the
 * variable table into fields (CopyParameters) and then pushes those fields and the public settings
 * into m_AcqHandler before calling its Setup. Each partial or final data callback goes through
 * UpdateDateProcess, which records bucket counts, copies the handler's data into m_traceResults
 * and compensates it, and then raises NewDataReady or the completed event. m_bufferCounter is
 * shared by these steps and is reset at setup and after post-processing, so DataLength always
 * counts from the start of a run. An AnalogDemodListen runs beside the sweep, either continuously
 * from ExecuteTask or once from StartTuneListen.
 */
#define TRACE

using System;

namespace Agilent.SA.MAC
{
    [MacEngineAttribute("RTDetector Measurement Class", "Measurement")]
    public class StripChart : MacSweptMeasBase
    {
        /// <summary>
        /// Raised by DoPartialDataProcess after each intermediate update, and only when the
        /// measurement was not aborted.
        /// </summary>
        public event EventHandler NewDataReady;

        /// <summary>
        /// Raised from DoADCOverload through EventHelper.SafeInvokeEvent.
        /// </summary>
        public event EventHandler ADCOverload;

        /// <summary>
        /// Raised from DoRFPreselOverload through EventHelper.SafeInvokeEvent.
        /// </summary>
        public event EventHandler RFPreselOverload;

        /// <summary>
        /// Number of trace segments that every loop over m_traceResults walks. It matches the Data,
        /// Data2 and Data3 results and the three VbwAvgType settings.
        /// </summary>
        public const int TRACE_NUM = 3;

        /// <summary>
        /// Capacity allocated for each trace segment, and the length SetupTask resizes each segment
        /// to before a run.
        /// </summary>
        public static readonly int MAX_TRACE_POINT = 1000;

        /// <summary>
        /// Keys into m_Variables. ConstructVariables registers most of them, and CopyParameters
        /// reads TriggerHoldoffMode.
        /// </summary>
        public class NameStrings
        {
            public static readonly string ActualSweepTime = "ActualSweepTime";
            
            public static readonly string Data = "Data";
            
            public static readonly string Data2 = "Data2";
            
            public static readonly string Data3 = "Data3";
            
            public static readonly string TriggerHoldoffMode = "TriggerHoldoffMode";
            
            public static readonly string ResultTrace = "ResultTrace";
            
            public static readonly string VbwAvgType = "VbwAvgType";

            public static readonly string VbwAvgType2 = "VbwAvgType2";
            
            public static readonly string VbwAvgType3 = "VbwAvgType3";
            
            public static readonly string PhaseNoiseOpt = "PhaseNoiseOpt";
        }
        /// <summary>
        /// Holds 2.0 only until CopyParameters overwrites it from "TriggerLevel". SetupTask passes
        /// it on only for the Video, ExtFront, ExtRear and RFBurst trigger sources.
        /// </summary>
        private double m_TriggerLevel = 2.0;

        /// <summary>
        /// Number of buckets that arrived since the previous update. For example, a counter of 300
        /// followed by 450 valid buckets gives 150.
        /// </summary>
        private int m_dataLength;

        /// <summary>
        /// NumValidBuckets as seen at the last update. SetupTask sets it to 0, and so does
        /// DoPostProcess after the final update.
        /// </summary>
        private int m_bufferCounter;

        /// <summary>
        /// Overwritten with the handler's NumValidBuckets on every update.
        /// </summary>
        private int m_numberOfValidBuckets;

        /// <summary>
        /// Sent to the handler as DataAmount, which also becomes the point count for both
        /// amplitude-correction handlers.
        /// </summary>
        private int m_numberOfBuckets = 1000;

        /// <summary>
        /// Sent to the handler as SweepTime in SetupTask.
        /// </summary>
        private double m_captureTime = 10.0;

        /// <summary>
        /// Given to the handler in both SetPhysicsParams and SetupTask, and passed to
        /// Emi.CompensateAmplitude as the bandwidth to compensate to.
        /// </summary>
        private double m_resolutionBW = 200.0;

        /// <summary>
        /// This field and the trigger fields below it are a snapshot of the variable table taken by
        /// CopyParameters. SetupTask reads them right after that snapshot.
        /// </summary>
        private Agilent.SA.MAC.PhysicsEnums.TriggerSource m_TriggerSource;

        private Agilent.SA.MAC.PhysicsEnums.TriggerSlope m_TriggerSlope;

        private double m_TriggerDelay;

        private Agilent.SA.MAC.PhysicsEnums.PreAmpMode m_preAmpMode;

        private Agilent.SA.MAC.PhysicsEnums.RBWType m_filterType;

        private bool m_TriggerDelayMode;

        private double m_AutoTriggerTime;

        private bool m_AutoTriggerMode;

        private double m_TriggerHoldoff;

        private bool m_TriggerHoldoffMode;

        /// <summary>
        /// Created in the constructor, disposed in Dispose(true) and set to null there.
        /// </summary>
        private Agilent.SA.GPSA.AnalogDemodListen m_analogDemod;

        /// <summary>
        /// Serialises the PrepareResources and ReleaseResources calls made by the Enabled setter.
        /// </summary>
        private object m_lock = new object();

        /// <summary>
        /// Slots stay null until OnAllocateArraySegments creates them. Slot 0 always receives data;
        /// slots 1 and 2 are filled only when SimultaneousTraces is at least 2 or equal to 3.
        /// </summary>
        private Agilent.Common.MemoryManager.ArraySegmentEx<float>[] m_traceResults = new Agilent.Common.MemoryManager.ArraySegmentEx<float>[3];

        /// <summary>
        /// Kept in the variable table. SetPhysicsParams forwards it to the handler, and
        /// UpdateDateProcess uses the handler's copy to decide how many traces to fill.
        /// </summary>
        [System.ComponentModel.Category("RTDet Parameters")]
        public int SimultaneousTraces
        {
            get
            {
                return (int)this.m_Variables["SimultaneousTraces"].Value;
            }
            set
            {
                this.m_Variables["SimultaneousTraces"].Value = value;
            }
        }

        /// <summary>
        /// Read-only result that ConstructVariables initialises to 0.
        /// </summary>
        [System.ComponentModel.Category("RTDet Results")]
        public double ActualSweepTime
        {
            get
            {
                return (double)this.m_Variables[StripChart.NameStrings.ActualSweepTime].Value;
            }
        }

        /// <summary>
        /// Starts as null after ConstructVariables, so the cast returns null until something stores
        /// an array. Data2 and Data3 behave the same way.
        /// </summary>
        [System.ComponentModel.Category("RTDet Results")]
        public double[] Data
        {
            get
            {
                return (double[])this.m_Variables[StripChart.NameStrings.Data].Value;
            }
        }

        [System.ComponentModel.Category("RTDet Results")]
        public double[] Data2
        {
            get
            {
                return (double[])this.m_Variables[StripChart.NameStrings.Data2].Value;
            }
        }

        [System.ComponentModel.Category("RTDet Results")]
        public double[] Data3
        {
            get
            {
                return (double[])this.m_Variables[StripChart.NameStrings.Data3].Value;
            }
        }

        public double ResolutionBW
        {
            get
            {
                return this.m_resolutionBW;
            }
            set
            {
                this.m_resolutionBW = value;
            }
        }

        public double CaptureTime
        {
            get
            {
                return this.m_captureTime;
            }
            set
            {
                this.m_captureTime = value;
            }
        }

        public int NumberOfBuckets
        {
            get
            {
                return this.m_numberOfBuckets;
            }
            set
            {
                this.m_numberOfBuckets = value;
            }
        }

        /// <summary>
        /// Replaced with the handler's NumValidBuckets on each update.
        /// </summary>
        public int NumberOfValidBuckets
        {
            get
            {
                return this.m_numberOfValidBuckets;
            }
            set
            {
                this.m_numberOfValidBuckets = value;
            }
        }

        /// <summary>
        /// Writing it changes the baseline that the next update subtracts when it computes
        /// DataLength.
        /// </summary>
        public int BufferCounter
        {
            get
            {
                return this.m_bufferCounter;
            }
            set
            {
                this.m_bufferCounter = value;
            }
        }

        /// <summary>
        /// Buckets added by the latest update, worked out as NumValidBuckets minus the previous
        /// BufferCounter.
        /// </summary>
        public int DataLength
        {
            get
            {
                return this.m_dataLength;
            }
            set
            {
                this.m_dataLength = value;
            }
        }

        public Agilent.SA.MAC.PhysicsEnums.RBWType FilterType
        {
            get
            {
                return this.m_filterType;
            }
            set
            {
                this.m_filterType = value;
            }
        }

        public Agilent.SA.MAC.PhysicsEnums.PreAmpMode PreAmpMode
        {
            get
            {
                return this.m_preAmpMode;
            }
            set
            {
                this.m_preAmpMode = value;
            }
        }

        public Agilent.SA.GPSA.AnalogDemodListen AnalogDemod
        {
            get
            {
                return this.m_analogDemod;
            }
        }

        /// <summary>
        /// Casts the base handler to the GPSA type. The cast throws InvalidCastException if the
        /// base holds a different type.
        /// </summary>
        public Agilent.SA.GPSA.AmpcorHandler AmpcorHandler
        {
            get
            {
                return (Agilent.SA.GPSA.AmpcorHandler)base.AmpcorHandler;
            }
        }

        public Agilent.SA.GPSA.MPAdapterAmpcorHandler MPAdapterAmpcorHandler
        {
            get
            {
                return (Agilent.SA.GPSA.MPAdapterAmpcorHandler)base.MPAdapterAmpcorHandler;
            }
        }

        /// <summary>
        /// A replacement array must have TRACE_NUM entries that are not null, because SetupTask,
        /// PrepareResources and UpdateDateProcess index slots 0 to 2 without checks.
        /// </summary>
        public Agilent.Common.MemoryManager.ArraySegmentEx<float>[] TraceResults
        {
            get
            {
                return this.m_traceResults;
            }
            set
            {
                this.m_traceResults = value;
            }
        }

        /// <summary>
        /// Null until the first update copies the handler's StatusBits into the table.
        /// </summary>
        public System.Collections.Hashtable StatusBits
        {
            get
            {
                return (System.Collections.Hashtable)this.m_Variables["StatusBits"].Value;
            }
        }

        /// <summary>
        /// Defaults to true and is forwarded to the handler in SetupTask.
        /// </summary>
        [System.ComponentModel.Category("StripChart Parameters")]
        public bool EMIDetInitialSettlingMode
        {
            get
            {
                return (bool)this.m_Variables["EMIDetInitialSettlingMode"].Value;
            }
            set
            {
                this.m_Variables["EMIDetInitialSettlingMode"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to true. AbortTask turns the handler's copy off, and the next SetupTask
        /// restores it from this value.
        /// </summary>
        [System.ComponentModel.Category("StripChart Parameters")]
        public bool StripChartMode
        {
            get
            {
                return (bool)this.m_Variables["StripChartMode"].Value;
            }
            set
            {
                this.m_Variables["StripChartMode"].Value = value;
            }
        }

        /// <summary>
        /// Per-trace averaging type, defaulting to Log. SetupTask forwards all three and sets
        /// VbwAvgTypeAuto to false on the handler.
        /// </summary>
        [System.ComponentModel.Category("StripChart Parameters")]
        public Agilent.SA.GPSA.AverageType VbwAvgType
        {
            get
            {
                return (Agilent.SA.GPSA.AverageType)this.m_Variables[StripChart.NameStrings.VbwAvgType].Value;
            }
            set
            {
                this.m_Variables[StripChart.NameStrings.VbwAvgType].Value = value;
            }
        }

        [System.ComponentModel.Category("StripChart Parameters")]
        public Agilent.SA.GPSA.AverageType VbwAvgType2
        {
            get
            {
                return (Agilent.SA.GPSA.AverageType)this.m_Variables[StripChart.NameStrings.VbwAvgType2].Value;
            }
            set
            {
                this.m_Variables[StripChart.NameStrings.VbwAvgType2].Value = value;
            }
        }

        [System.ComponentModel.Category("StripChart Parameters")]
        public Agilent.SA.GPSA.AverageType VbwAvgType3
        {
            get
            {
                return (Agilent.SA.GPSA.AverageType)this.m_Variables[StripChart.NameStrings.VbwAvgType3].Value;
            }
            set
            {
                this.m_Variables[StripChart.NameStrings.VbwAvgType3].Value = value;
            }
        }

        /// <summary>
        /// Stored in the variable table with a default of 1. SetPhysicsParams sets the handler's
        /// PhaseNoiseOpt from the LO mode.
        /// </summary>
        [System.ComponentModel.Category("Phase Noise Optimization")]
        public int PhaseNoiseOpt
        {
            get
            {
                return (int)this.m_Variables[StripChart.NameStrings.PhaseNoiseOpt].Value;
            }
            set
            {
                this.m_Variables[StripChart.NameStrings.PhaseNoiseOpt].Value = value;
            }
        }

        /// <summary>
        /// Updates the base first and then, under m_lock, prepares or releases resources. Setting
        /// true twice runs PrepareResources twice, because no change check is made.
        /// </summary>
        public override bool Enabled
        {
            set
            {
                base.Enabled = value;
                lock (this.m_lock)
                {
                    if (value)
                    {
                        this.PrepareResources();
                    }
                    else
                    {
                        this.ReleaseResources();
                    }
                }
            }

            get
            {
                return this.m_Enabled;
            }
        }

        /// <summary>
        /// Calls the acquisition handler's Initialize with null once base initialisation has run.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);
            m_AcqHandler.Initialize(null);
        }

        /// <summary>
        /// Creates any missing segment and allocates MAX_TRACE_POINT floats for it. Resize(0)
        /// leaves it empty until SetupTask sizes it for a run.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            for (int i = 0; i < TRACE_NUM; i++)
            {
                if (this.m_traceResults[i] == null)
                {
                    this.m_traceResults[i] = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
                }
                AllocSegment<float>(this.m_traceResults[i], MAX_TRACE_POINT).Resize(0);
            }
        }

        /// <summary>
        /// Gets the SA request factory from the instrument service provider for the analog demod
        /// listener. The cast throws InvalidCastException if that factory is not a
        /// PhysicsRequestFactory.
        /// </summary>
        public StripChart()
            : base()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Constructor RTDet()", "RTDetMac");
            Agilent.SA.InstInterfaces.IPhysicsRequestFactories physicsRequestFactories = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<Agilent.SA.InstInterfaces.IPhysicsRequestFactories>();
            Agilent.Physics.PhysicsRequestFactory saRequestFactory = (Agilent.Physics.PhysicsRequestFactory)physicsRequestFactories.SAPhysicsRequestFactory;
            this.m_analogDemod = new Agilent.SA.GPSA.AnalogDemodListen(saRequestFactory);
        }

        /// <summary>
        /// Makes a second Dispose call return at once.
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// The listener is disposed only on the disposing path, but the reference is dropped on
        /// both paths. The flag is set only after the base has been disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.m_disposed)
            {
                return;
            }

            if (disposing && this.m_analogDemod != null)
            {
                this.m_analogDemod.Dispose();
            }
            this.m_analogDemod = null;

            base.Dispose(disposing);
            this.m_disposed = true;
        }

        /// <summary>
        /// Adds this measurement's results and settings with their defaults: null results, both
        /// modes on, Log averaging for all three traces and PhaseNoiseOpt 1.
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();
            this.m_Variables.Add(StripChart.NameStrings.ActualSweepTime, (double)0);
            this.m_Variables.Add(StripChart.NameStrings.Data, null);
            this.m_Variables.Add(StripChart.NameStrings.Data2, null);
            this.m_Variables.Add(StripChart.NameStrings.Data3, null);
            this.m_Variables.Add (@"StatusBits", null);
            this.m_Variables.Add (@"EMIDetInitialSettlingMode", true);
            this.m_Variables.Add(@"StripChartMode", true);
            this.m_Variables.Add(StripChart.NameStrings.VbwAvgType, Agilent.SA.GPSA.AverageType.Log);
            this.m_Variables.Add(StripChart.NameStrings.VbwAvgType2, Agilent.SA.GPSA.AverageType.Log);
            this.m_Variables.Add(StripChart.NameStrings.VbwAvgType3, Agilent.SA.GPSA.AverageType.Log);
            this.m_Variables.Add(StripChart.NameStrings.PhaseNoiseOpt, 1);
        }

        /// <summary>
        /// A continuous, active listener runs before each base task execution. One-shot listening
        /// goes through StartTuneListen instead.
        /// </summary>
        protected override void ExecuteTask()
        {
            if (this.m_analogDemod.Continuous && this.m_analogDemod.Active)
            {
                this.m_analogDemod.Execute();
            }

            base.ExecuteTask();
        }

        /// <summary>
        /// Order matters here. The counter reset makes the first DataLength count from zero, and
        /// CopyParameters must run before the trigger switch and the auto-trigger lines that read
        /// its fields.
        /// </summary>
        protected override void SetupTask()
        {
            this.m_bufferCounter = 0;
            base.SetPhysicsIOParams();
            if (this.m_AcqHandler != null)
            {
                this.SetPhysicsParams();
                this.CopyParameters();
                this.m_AcqHandler.ADCOverload += EventHandlerFactory.Create(new EventHandler(OnADCOverload), true);
                this.m_AcqHandler.RFPreselOverload += EventHandlerFactory.Create(new EventHandler(OnRFPreselOverload), true);
                this.m_AcqHandler.SkipPhysicsCompleteADCOverload = true;
                this.m_AcqHandler.UseArraySegmentEx = true;
                this.m_AcqHandler.ResolutionBW = this.ResolutionBW;
                this.m_AcqHandler.PreAmpMode = this.PreAmpMode;
                this.m_AcqHandler.AmplitudeAdjustment = this.AmplitudeAdjustment;
                this.m_AcqHandler.VbwAvgType = this.VbwAvgType;
                this.m_AcqHandler.VbwAvgType2 = VbwAvgType2;
                this.m_AcqHandler.VbwAvgType3 = VbwAvgType3;
                this.m_AcqHandler.SAInputOutputs.AnalogOut = SAInputOutputs.AnalogOut;
                
                this.m_AcqHandler.DataSourceSimulationType = this.DataSourceSimulationType;
                this.m_AcqHandler.DataSourceLocationType = this.DataSourceLocationType;
                this.m_AcqHandler.DataSourceLocation = this.DataSourceLocation;

                // Only Gaussian and FlatTop are mapped, and any other filter type leaves the
                // handler's ResolutionBWType unchanged.
                switch (this.FilterType)
                {
                    case PhysicsEnums.RBWType.Gaussian:
                        this.m_AcqHandler.ResolutionBWType = "Gaussian";
                        break;

                    case PhysicsEnums.RBWType.FlatTop:
                        this.m_AcqHandler.ResolutionBWType = "Flattop";
                        break;
                }
                // Free sets only the type. Line sends slope and delay but no level, while Video,
                // ExtFront, ExtRear and RFBurst also send the level. Period and Frame both map to
                // Frame and read period, offset and sync from the variable table. LogMag leaves
                // the trigger type as it was.
                switch (this.m_TriggerSource)
                {
                    case PhysicsEnums.TriggerSource.Free:
                        this.m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Free;
                        break;
                    case PhysicsEnums.TriggerSource.Video:
                        this.m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Video;
                        this.m_AcqHandler.TriggerLevel = this.m_TriggerLevel;
                        this.m_AcqHandler.TriggerSlope = this.m_TriggerSlope;
                        this.m_AcqHandler.TriggerDelay = this.m_TriggerDelay;
                        this.m_AcqHandler.TriggerDelayState = this.m_TriggerDelayMode;
                        break;
                    case PhysicsEnums.TriggerSource.Line:
                        this.m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Line;
                        this.m_AcqHandler.TriggerSlope = this.m_TriggerSlope;
                        this.m_AcqHandler.TriggerDelay = this.m_TriggerDelay;
                        this.m_AcqHandler.TriggerDelayState = this.m_TriggerDelayMode;
                        break;
                    case PhysicsEnums.TriggerSource.ExtFront:
                        this.m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.ExtFront;
                        this.m_AcqHandler.TriggerLevel = this.m_TriggerLevel;
                        this.m_AcqHandler.TriggerSlope = this.m_TriggerSlope;
                        this.m_AcqHandler.TriggerDelay = this.m_TriggerDelay;
                        this.m_AcqHandler.TriggerDelayState = this.m_TriggerDelayMode;
                        break;
                    case PhysicsEnums.TriggerSource.ExtRear:
                        this.m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.ExtRear;
                        this.m_AcqHandler.TriggerLevel = this.m_TriggerLevel;
                        this.m_AcqHandler.TriggerSlope = this.m_TriggerSlope;
                        this.m_AcqHandler.TriggerDelay = this.m_TriggerDelay;
                        this.m_AcqHandler.TriggerDelayState = this.m_TriggerDelayMode;
                        break;
                    case PhysicsEnums.TriggerSource.RFBurst:
                        this.m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.RFBurst;
                        this.m_AcqHandler.TriggerLevel = this.m_TriggerLevel;
                        this.m_AcqHandler.TriggerSlope = this.m_TriggerSlope;
                        this.m_AcqHandler.TriggerDelay = this.m_TriggerDelay;
                        this.m_AcqHandler.TriggerDelayState = this.m_TriggerDelayMode;
                        break;
                    case PhysicsEnums.TriggerSource.Period:
                    case PhysicsEnums.TriggerSource.Frame:
                        this.m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Frame;
                        this.m_AcqHandler.FrameTriggerPeriod = (double)this.m_Variables[@"FrameTriggerPeriod"].Value;
                        this.m_AcqHandler.FrameTrigOffsetOnce = (double)this.m_Variables[@"FrameTrigOffsetOnce"].Value;
                        this.m_AcqHandler.FrameTriggerSync = (PhysicsEnums.PeriodTrigSyncSource)this.m_Variables[@"FrameTriggerSync"].Value;
                        break;
                    case PhysicsEnums.TriggerSource.LxiLanEvent:
                        this.m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.LxiLanEvent;
                        break;
                    case PhysicsEnums.TriggerSource.LxiAlarm:
                        this.m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.LxiAlarm;
                        break;

                    case PhysicsEnums.TriggerSource.LogMag:
                    break;
                }

                // m_AutoTriggerTime is set by CopyParameters from the variable table.
                this.m_AcqHandler.AutoTriggerTime = this.m_AutoTriggerTime;
                this.m_AcqHandler.AutoTrigger = this.m_AutoTriggerMode;
                this.m_AcqHandler.TriggerHoldoff = this.m_TriggerHoldoff;
                this.m_AcqHandler.TriggerHoldoffMode = this.m_TriggerHoldoffMode;

                // Capture time becomes the sweep time, updates are requested every 0.1, and the
                // bucket count becomes DataAmount.
                this.m_AcqHandler.SweepTime = this.CaptureTime;
                this.m_AcqHandler.UpdateInterval = 0.1;
                this.m_AcqHandler.DataAmount = this.NumberOfBuckets;

                this.m_AcqHandler.StripChartMode = this.StripChartMode;
                this.m_AcqHandler.EMIDetInitialSettlingMode = this.EMIDetInitialSettlingMode;

                // Both correction handlers are copied into the sweep engine and then given the
                // handler's center frequency, span and DataAmount, so the correction points match
                // the bucket count.
                this.AmpcorHandler.SetTo(this.m_AcqHandler.SweepEngine.AmpcorHandler);
                this.m_AcqHandler.SweepEngine.AmpcorHandler.SetCenterFreqAll(this.m_AcqHandler.CenterFrequency);
                this.m_AcqHandler.SweepEngine.AmpcorHandler.SetSpanAll(this.m_AcqHandler.Span);
                this.m_AcqHandler.SweepEngine.AmpcorHandler.SetNumPointsAll(this.m_AcqHandler.DataAmount);

                this.MPAdapterAmpcorHandler.SetTo(this.m_AcqHandler.SweepEngine.MPAdapterAmpcorHandler);
                this.m_AcqHandler.SweepEngine.MPAdapterAmpcorHandler.SetCenterFreqAll(this.m_AcqHandler.CenterFrequency);
                this.m_AcqHandler.SweepEngine.MPAdapterAmpcorHandler.SetSpanAll(this.m_AcqHandler.Span);
                this.m_AcqHandler.SweepEngine.MPAdapterAmpcorHandler.SetNumPointsAll(this.m_AcqHandler.DataAmount);

                this.m_AcqHandler.VbwAvgTypeAuto = false;
                // Setup runs only after every setting above has been applied to the handler.
                m_AcqHandler.Setup();
              
            }
            // Cleared even when there is no acquisition handler.
            this.IoSettings.Dirty = false;

            // The listener takes its conflict flag, preselector use and input port from the same
            // IO settings.
            this.m_analogDemod.AnalogOutConflict = this.IoSettings.AnalogOutConflict;
            this.m_analogDemod.UseRFPreselector = this.IoSettings.UseRFPreselector;
            this.m_analogDemod.RfInputPort = this.IoSettings.RFInputPort;

            // Sizes every trace to full length before data arrives. This needs
            // OnAllocateArraySegments to have run, or the null slots throw NullReferenceException.
            for (int i = 0; i < TRACE_NUM; i++)
            {
                if (this.m_traceResults[i].Count != MAX_TRACE_POINT)
                {
                    this.m_traceResults[i].Resize(MAX_TRACE_POINT);
                }
            }
        }

        /// <summary>
        /// The LO mode is chosen from the frequency edges. For example, a center of 1 GHz and a
        /// span of 200 MHz give 0.9 GHz to 1.1 GHz. The phase-noise option then follows from that
        /// LO mode.
        /// </summary>
        protected override void SetPhysicsParams()
        {
            base.SetPhysicsParams();
            this.m_AcqHandler.SimultaneousTraces = (int)this.m_Variables["SimultaneousTraces"].Value;
            this.m_AcqHandler.ResolutionBW = this.ResolutionBW;

            double start = this.CenterFrequency - this.Span / 2;
            double stop = this.CenterFrequency + this.Span / 2;
            this.m_AcqHandler.LoMode = Utilities.GetLoMode(start, stop, Agilent.SA.Types.AcquisitionTech.Swept, this.PlatformDatabase);
            this.m_AcqHandler.PhaseNoiseOpt = Utilities.GetPhaseNoiseOption(this.m_AcqHandler.LoMode);
        }

        /// <summary>
        /// Strip-chart mode is turned off before the base abort, and a one-shot listen is stopped
        /// after it.
        /// </summary>
        protected override void AbortTask()
        {
            this.m_AcqHandler.StripChartMode = false;
            base.AbortTask();
            this.AbortTuneListen();
        }

        /// <summary>
        /// Empties all three traces and forces the listener off, so a re-enabled measurement starts
        /// with no data.
        /// </summary>
        public override void PrepareResources()
        {
            base.PrepareResources();

            for (int i = 0; i < TRACE_NUM; i++)
            {
                this.m_traceResults[i].Resize(0);
            }
            this.m_analogDemod.ForceOffState();
        }

        /// <summary>
        /// Aborts the listener whenever it is active, whether continuous or not, unlike
        /// AbortTuneListen.
        /// </summary>
        public override void ReleaseResources()
        {
            base.ReleaseResources();
            if ((this.m_analogDemod != null) && this.m_analogDemod.Active)
            {
                this.m_analogDemod.Abort();
            }
        }

        /// <summary>
        /// The abort flag is checked before and after the update, so no event is raised if the flag
        /// became set while data was being copied.
        /// </summary>
        protected override void DoPartialDataProcess()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, @"DoPartialDataProcess", "StripChartMac");

            if (this.m_Aborted)
            {
                return;
            }

            this.UpdateDateProcess();

            if (!this.m_Aborted)
            {
                Agilent.SA.MAC.EventHelper.SafeInvokeEvent(this.NewDataReady, this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The counter is reset after the final update, so the next run's DataLength starts from
        /// zero. The completed event is skipped if an abort occurred.
        /// </summary>
        protected override void DoPostProcess()
        {
            if (this.m_Aborted)
            {
                return;
            }

            this.UpdateDateProcess();
            this.m_bufferCounter = 0;

            if (!this.m_Aborted)
            {
                this.SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
        }

        protected override void DoADCOverload()
        {
            Agilent.SA.MAC.EventHelper.SafeInvokeEvent(this.ADCOverload, this, EventArgs.Empty);
        }

        protected override void DoRFPreselOverload()
        {
            Agilent.SA.MAC.EventHelper.SafeInvokeEvent(this.RFPreselOverload, this, EventArgs.Empty);
        }

        /// <summary>
        /// Runs the listener once, and only when it is active and not continuous. ExecuteTask
        /// drives the continuous case.
        /// </summary>
        public void StartTuneListen()
        {
            lock (this)
            {
                if (this.m_analogDemod.Active)
                {
                    if (!this.m_analogDemod.Continuous)
                    {
                         this.m_analogDemod.Execute();
                    }
                }
            }
        }

        /// <summary>
        /// Stops only a one-shot listen, and a continuous one keeps running.
        /// </summary>
        public void AbortTuneListen()
        {
            if (this.m_analogDemod.Active)
            {
                if (!this.m_analogDemod.Continuous)
                {
                    this.m_analogDemod.Abort();
                }
            }
        }

        /// <summary>
        /// Bucket bookkeeping comes first. With a counter of 300 and 450 valid buckets, DataLength
        /// becomes 150 and the counter becomes 450. The handler's data is then copied into the
        /// traces, and the same count is compensated per detector, EMC standard and bandwidth.
        /// </summary>
        private void UpdateDateProcess()
        {
            this.m_Variables[@"DataAmount"].Value = this.m_AcqHandler.DataAmount;
            this.m_Variables[@"StatusBits"].Value = this.m_AcqHandler.StatusBits;

            this.m_numberOfValidBuckets = this.m_AcqHandler.NumValidBuckets;
            this.m_dataLength = this.m_AcqHandler.NumValidBuckets - this.m_bufferCounter;
            this.m_bufferCounter = this.m_AcqHandler.NumValidBuckets;

            this.m_AcqHandler.ExData.CopyTo(this.m_traceResults[0], 0, 0, this.m_AcqHandler.ExData.Count);
            if (this.m_AcqHandler.SimultaneousTraces >= 2)
            {
                this.m_AcqHandler.ExData2.CopyTo(this.m_traceResults [1], 0, 0, this.m_AcqHandler.ExData.Count);
            }
            if (this.m_AcqHandler.SimultaneousTraces == 3)
            {
                this.m_AcqHandler.ExData3.CopyTo(this.m_traceResults [2], 0, 0, this.m_AcqHandler.ExData.Count);
            }

            Emi.CompensateAmplitude(this.m_traceResults, 0, this.m_AcqHandler.ExData.Count, this.DetectorMode, this.Detector2Mode, this.Detector3Mode, this.NumberOfDetectors, this.EmcStandard, this.UncompensatedRBW, this.ResolutionBW);
        }

        /// <summary>
        /// Each read unboxes a table value. A missing or null value for a value type throws
        /// NullReferenceException, and a value of the wrong type throws InvalidCastException.
        /// </summary>
        private void CopyParameters()
        {
            this.m_TriggerSource = (PhysicsEnums.TriggerSource)this.m_Variables[@"TriggerSource"].Value;

            this.m_TriggerLevel = (double)this.m_Variables["TriggerLevel"].Value;
            
            this.m_TriggerSlope = (PhysicsEnums.TriggerSlope)this.m_Variables["TriggerSlope"].Value;

            this.m_TriggerDelay = (double)this.m_Variables["TriggerDelay"].Value;

            this.m_TriggerDelayMode = (bool)this.m_Variables["TriggerDelayState"].Value;

            this.m_AutoTriggerMode = (bool)this.m_Variables["AutoTrigger"].Value;

            this.m_AutoTriggerTime = (double)this.m_Variables["AutoTriggerTime"].Value;

            this.m_TriggerHoldoff = (double)this.m_Variables["TriggerHoldoff"].Value;

            this.m_TriggerHoldoffMode = (bool)this.m_Variables[StripChart.NameStrings.TriggerHoldoffMode].Value;
        }
    }
}
