/*
 * Runs an IF-mode monitor-spectrum measurement on top of the swept measurement base class and
 * publishes its partial and completed traces. SetupTask copies the variable table, trigger
 * settings and preselector fields into the acquisition handler, fixes the sweep engine to a single
 * small-span FFT, and then sets up the handler and the user traces. ExecuteTask pushes the center
 * frequency and analog-demod settings and starts the sweep. DoPartialDataProcess and DoPostProcess
 * call UpdateDateProcess, which tracks how many buckets are new and refreshes the three trace
 * segments. Setup, execute and resource changes all hold one lock, and Initialize must run first
 * because it creates the user-trace handler the other methods use.
 */
using System;
using Agilent.Common.MemoryManager;
using Agilent.Physics;
using Agilent.SA.GPSA;
using Agilent.SA.GPSA.IO;
using Agilent.SA.Dsp;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using System.Diagnostics;
using System.IO;
using Agilent.SA.MAC.PhysicsEnums;
using PreAmpMode = Agilent.SA.MAC.PhysicsEnums.PreAmpMode;
using TriggerSlope = Agilent.SA.MAC.PhysicsEnums.TriggerSlope;
using PeriodTrigSyncSource = Agilent.SA.MAC.PhysicsEnums.PeriodTrigSyncSource;
using TriggerSource = Agilent.SA.MAC.PhysicsEnums.TriggerSource;
namespace Agilent.SA.MAC
{
	/// <summary>
	/// Monitor spectrum measurement in IF mode. Sets up the acquisition handler,
	/// runs the sweeps and publishes partial and completed trace results.
	/// </summary>
	[MacEngine("Monitor Spectrum (IF Mode) Measurement Class", "Measurement")]
	public class MonitorSpectrumIFMode : MacSweptMeasBase
	{
		#region Members
		/// <summary>
		/// Number of buckets that became valid since the previous update. UpdateDateProcess sets it
		/// as the current valid count minus m_bufferCounter.
		/// </summary>
		int m_dataLength;
		/// <summary>
		/// Valid-bucket count at the previous update, used as the offset of the next partial block.
		/// SetupTask and DoPostProcess reset it to 0, so the first update of each sweep measures
		/// from the start.
		/// </summary>
		int m_bufferCounter;
		/// <summary>
		/// Total valid buckets reported by the acquisition handler at the last update.
		/// </summary>
		int m_numberOfValidBuckets;
		/// <summary>
		/// Trigger settings copied from the variable table by CopyParameters. SetupTask reads these
		/// fields, not the table, when it configures the trigger.
		/// </summary>
		TriggerSource m_TriggerSource;
		TriggerSlope m_TriggerSlope;
		double m_TriggerDelay;
		bool m_TriggerDelayMode;
        double m_AutoTriggerTime;
        bool m_AutoTriggerMode;
	    double m_TriggerHoldoff;
	    bool m_TriggerHoldoffMode;
        double m_FFTSpectrumRBW;
        /// <summary>
        /// Passed unchanged to the acquisition handler during SetupTask.
        /// </summary>
        private PreAmpMode m_preAmpMode;
        /// <summary>
        /// Created in Initialize with six traces over the sweep engine's data. Until then it is
        /// null, and ReleaseResources is the only method here that checks for that.
        /// </summary>
        UserTraceHandler m_userTraces;
        /// <summary>
        /// When false, UpdateDateProcess also checks the data for infinities before it reports a
        /// completed sweep.
        /// </summary>
        private bool m_MeasurementContinuousMode = true;
		/// <summary>
		/// The preselector fields mirror table entries of the same name. ConstructVariables seeds
		/// the table from them, and the property setters write both places. SetupTask reads only
		/// these fields, so a value written straight into m_Variables does not reach the handler.
		/// </summary>
		private Agilent.Physics.RFPresel_CalPathEnum m_RFPresel_CalPath = Agilent.Physics.RFPresel_CalPathEnum.DigitalSynthMode;
        private double m_TriggerLevel = 2.0;
        /// <summary>
        /// Becomes the handler's DataAmount, and through it the point count of both ampcor
        /// handlers.
        /// </summary>
        private int m_numberOfBuckets = 2001;
        private double m_captureTime = 10.0;
        private double m_resolutionBW = 200;
        private Agilent.SA.Types.RFPreselBandLock m_RFPresel_BandLock;
        private double m_RFPresel_FilterTuningFrequency;
        private double m_RFPresel_DDSFrequency;
        /// <summary>
        /// One segment per detector trace, at index 0 to 2. UpdateDateProcess replaces them on
        /// every partial and final update with the handler's ExData, ExData2 and ExData3.
        /// </summary>
        private ArraySegmentEx<double>[] m_traceResults = new ArraySegmentEx<double>[3];

        private double m_resolutionBW3dB = 150;
        private bool m_profiling = false;
        /// <summary>
        /// Shared by SetupTask, ExecuteTask and DoPostProcess. Each profiled phase resets it, so
        /// each entry in the file holds only that phase's time.
        /// </summary>
        private Stopwatch m_stopWatch;
        private string m_fileName;

	    /// <summary>
	    /// enabling Profiling output writeln to file.
	    /// </summary>
	    [System.ComponentModel.Category("Diagnostics")]
	    public bool Profiling
	    {
           // While true, the setup, execute and post-process phases each append a timestamp and an
           // elapsed time in milliseconds to the profiling file.
           get { return m_profiling; }
           set { m_profiling = value; }
	    }

        // --- All the variables for the IF Moniotr Spectrum Mode ---
        [System.ComponentModel.Category("IFMode Parameters")]
	    public int MeasRepeatCount
	    {
            // Passed as the meter measurement count during SetupTask. The constructor sets it to
            // -1 only when swept DIFT2 is available.
            get { return m_measRepeatCount; }
            set { m_measRepeatCount = value; }
	    }

        [System.ComponentModel.Category("IFMode Parameters")]
	    public bool UsePrefilter
	    {
            // Passed to the acquisition handler during SetupTask. The constructor sets it to
            // false.
            get { return _usePrefilter; }
            set { _usePrefilter = value; }
	    }

        [System.ComponentModel.Category("IFMode Parameters")]
		public bool MeasurementContinuousMode
		{
			get { return m_MeasurementContinuousMode; }
			set { m_MeasurementContinuousMode = value; }
		}

        [System.ComponentModel.Category("RTDet Parameters")]
	    public int SimultaneousTraces
	    {
            // Read from the variable table and cast to int. The cast throws if the stored value is
            // not an int.
            get { return (int)m_Variables["SimultaneousTraces"].Value; }
            set { m_Variables["SimultaneousTraces"].Value = value; }
	    }

        [System.ComponentModel.Category("IFMode Parameters")]
        public int NumDetectors
        {
            get { return (int)m_Variables["NumDetectors"].Value; }
            set { m_Variables["NumDetectors"].Value = value; }
        }

        [System.ComponentModel.Category("Handler Results")]
		public double ActualSweepTime
		{
            // Read-only view of a table entry that ConstructVariables starts at 0.
            get { return (double)m_Variables[NameStrings.ActualSweepTime].Value; }
		}

        [System.ComponentModel.Category("Handler Results")]
        public double[] Data
        {
            // The three data properties return the table entries, which ConstructVariables
            // initializes to null.
            get { return (double[])m_Variables[NameStrings.Data].Value; }
        }

        [System.ComponentModel.Category("Handler Results")]
        public double[] Data2
        {
            get { return (double[])m_Variables[NameStrings.Data2].Value; }
        }

        [System.ComponentModel.Category("Handler Results")]
        public double[] Data3
        {
            get { return (double[])m_Variables[NameStrings.Data3].Value; }
        }

         [System.ComponentModel.Category("Handler Results")]
        public UserTrace[] UserTraces
        {
            // Dereferences m_userTraces, so it throws before Initialize has run.
            get { return m_userTraces.UserTraces; }
        }

        /// <summary>
		/// Resolution Bandwidth as set by the PN Meter or Detector
		/// </summary>
		public double ResolutionBW
		{
			get { return m_resolutionBW; }
			set { m_resolutionBW = value; }
		}

		/// <summary>
		/// Resolution Bandwidth 3dB as set by the PN Meter or Detector
		/// </summary>
		public double ResolutionBW3dB
		{
			get { return m_resolutionBW3dB; }
			set { m_resolutionBW3dB = value; }
		}

		/// <summary>
		/// Resolution Bandwidth calculated by Meter or Detector
		/// </summary>
		public double FFTSpectrumRBW
		{
			get { return m_FFTSpectrumRBW; }
			set { m_FFTSpectrumRBW = value; }
		}

		/// <summary>
		/// Capture time property for the mac
		/// </summary>
		public double CaptureTime
		{
			get { return m_captureTime; }
			set { m_captureTime = value; }
		}

		/// <summary>
		/// Set the number of buckets
		/// </summary>
		public int NumberOfBuckets
		{
			get { return m_numberOfBuckets; }
			set { m_numberOfBuckets = value; }
		}

		/// <summary>
		/// Get the valid bucket size for a partial or completed measurement
		/// </summary>
		public int NumberOfValidBuckets
		{
			get { return m_numberOfValidBuckets; }
			set { m_numberOfValidBuckets = value; }
		}

		/// <summary>
		/// Property for getting the offset value for partial data
		/// </summary>
		public int BufferCounter
		{
			get { return m_bufferCounter; }
			set { m_bufferCounter = value; }
		}

		/// <summary>
		/// The length of the data returned in a partial measurement.
		/// </summary>
		public int DataLength
		{
			get { return m_dataLength; }
			set { m_dataLength = value; }
		}

		public PreAmpMode PreAmpMode
		{
			get { return m_preAmpMode; }
			set { m_preAmpMode = value; }
		}

        public AmpcorHandler AmpcorHandler
        {
            // Casts the base class's handler to the concrete type. SetupTask calls SetTo on this
            // instance.
            get { return (AmpcorHandler) base.AmpcorHandler; }
        }

        public MPAdapterAmpcorHandler MPAdapterAmpcorHandler
        {
            get { return (MPAdapterAmpcorHandler)base.MPAdapterAmpcorHandler; }
        }

        public ArraySegmentEx<double>[] TraceResults
        {
            // The array itself can be replaced, but UpdateDateProcess writes to index 0 to 2, so a
            // replacement must hold at least three slots.
            get { return m_traceResults; }
            set { m_traceResults = value; }
        }

        public System.Collections.Hashtable StatusBits
        {
            // Holds the handler's status bits after each update, and null before the first one.
            get { return (System.Collections.Hashtable)m_Variables["StatusBits"].Value; }
        }

        [System.ComponentModel.Category("IFMonitorSpectrum Parameters")]
        public AverageType VbwAvgType
        {
            get { return (AverageType)m_Variables[NameStrings.VbwAvgType].Value; }
            set { m_Variables[NameStrings.VbwAvgType].Value = value; }
        }

        [System.ComponentModel.Category("IFMonitorSpectrum Parameters")]
        public AverageType VbwAvgType2
        {
            get { return (AverageType)m_Variables[NameStrings.VbwAvgType2].Value; }
            set { m_Variables[NameStrings.VbwAvgType2].Value = value; }
        }

        [System.ComponentModel.Category("IFMonitorSpectrum Parameters")]
        public AverageType VbwAvgType3
        {
            get { return (AverageType)m_Variables[NameStrings.VbwAvgType3].Value; }
            set { m_Variables[NameStrings.VbwAvgType3].Value = value; }
        }

        [System.ComponentModel.Category("Phase Noise Optimization")]
        public int PhaseNoiseOpt
        {
            get { return (int)m_Variables[NameStrings.PhaseNoiseOpt].Value; }
            set { m_Variables[NameStrings.PhaseNoiseOpt].Value = value; }
        }

        [System.ComponentModel.Category("IFMonitorSpectrum Parameters")]
        public Agilent.Physics.RFPresel_CalPathEnum RFPresel_CalPath
        {
            get { return (Agilent.Physics.RFPresel_CalPathEnum)m_Variables[NameStrings.RFPresel_CalPath].Value; }
            // Writes the table entry and the backing field together, so the getter and SetupTask
            // see the same value. The other three preselector setters follow the same rule.
            set { m_Variables[NameStrings.RFPresel_CalPath].Value = value; m_RFPresel_CalPath = value; }
        }

        [System.ComponentModel.Category("IFMonitorSpectrum Parameters")]
        public Agilent.SA.Types.RFPreselBandLock RFPresel_BandLock
        {
            get { return (Agilent.SA.Types.RFPreselBandLock)m_Variables[NameStrings.RFPresel_BandLock].Value; }
            set { m_Variables[NameStrings.RFPresel_BandLock].Value = value; m_RFPresel_BandLock = value; }
        }

        [System.ComponentModel.Category("IFMonitorSpectrum Parameters")]
        public double RFPresel_FilterTuningFrequency
        {
            get { return (double)m_Variables[NameStrings.RFPresel_FilterTuningFrequency].Value; }
            set { m_Variables[NameStrings.RFPresel_FilterTuningFrequency].Value = value; m_RFPresel_FilterTuningFrequency = value; }
        }

        [System.ComponentModel.Category("IFMonitorSpectrum Parameters")]
        public double RFPresel_DDSFrequency
        {
            get { return (double)m_Variables[NameStrings.RFPresel_DDSFrequency].Value; }
            set { m_Variables[NameStrings.RFPresel_DDSFrequency].Value = value; m_RFPresel_DDSFrequency = value; }
        }

        public override bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                // The base state changes first, and then the user-trace resources follow. Enabling
                // prepares them and disabling releases them.
                base.Enabled = value;
                if (value)
                    PrepareResources();
                else
                    ReleaseResources();
            }
        }
		#endregion

		#region Constructors

		public MonitorSpectrumIFMode()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Constructor IFMonitorSpectrum", "IFMonitorSpectrumMac");
            // The profiling stopwatch and the output file name are set before the hardware check,
            // so profiling is available even when the constructor returns early.
            m_stopWatch = new Stopwatch();
            m_fileName = @"C:\temp\EMCMonitorSpectrumProfile_Mac.txt";
            // If swept DIFT2 is not available, the constructor returns early and the physics
            // factory and the listen handler are never created. The repeat count then stays 0.
            using (HwDataHandler hwData = new HwDataHandler(PhysicsServerLocation))
            {
                hwData.Setup();
                hwData.Execute();
                if (!(bool)hwData.Variables["SweptDIFT2Available"].Value)
                    return;

                IPhysicsRequestFactories factories = InstrumentServiceProvider.GetService<IPhysicsRequestFactories>();
                _physics = (Agilent.Physics.PhysicsRequestFactory)factories.SAPhysicsRequestFactory;
            }

            // Reached only when swept DIFT2 is available. Otherwise _listen stays null and
            // AbortTuneListen returns without doing anything.
            _listen = new AnalogDemodListen(_physics);
            m_measRepeatCount = -1;
            _usePrefilter = false;
		}
		#endregion

		#region Method
		protected override void ConstructVariables()
		{
			// The base entries are added first. The entries below are keyed by NameStrings and
			// must not duplicate base keys.
			base.ConstructVariables();

            m_Variables.Add(NameStrings.ActualSweepTime, (double)0);
            m_Variables.Add(NameStrings.Data, null);
            m_Variables.Add(NameStrings.Data2, null);
            m_Variables.Add(NameStrings.Data3, null);
            m_Variables.Add("StatusBits", null);
            m_Variables.Add("EMIDetInitialSettlingMode", true);
            m_Variables.Add(NameStrings.VbwAvgType, AverageType.LinearVoltage);
            m_Variables.Add(NameStrings.VbwAvgType2, AverageType.LinearVoltage); 
            m_Variables.Add(NameStrings.VbwAvgType3, AverageType.LinearVoltage);
            m_Variables.Add(NameStrings.PhaseNoiseOpt, 1);
            // The four preselector entries start from the current field values, which keeps the
            // table and the fields in step from the start.
            m_Variables.Add(NameStrings.RFPresel_BandLock, m_RFPresel_BandLock);
            m_Variables.Add(NameStrings.RFPresel_CalPath, m_RFPresel_CalPath);
            m_Variables.Add(NameStrings.RFPresel_DDSFrequency, m_RFPresel_DDSFrequency);
            m_Variables.Add(NameStrings.RFPresel_FilterTuningFrequency, m_RFPresel_FilterTuningFrequency);
        }

		protected override void ExecuteTask()
		{
			// Takes the lock that SetupTask and the resource methods also hold, so a sweep cannot
			// start while the handler is being reconfigured.
			lock (m_physicsReqLock)
			{
                // The user traces are told that a sweep is starting before any data is produced.
                m_userTraces.OnSweepStart();

                if (m_profiling)
                {
                    m_stopWatch.Reset();
                    m_stopWatch.Start();
                }

                // The center frequency and analog-demod settings are pushed on every execute, not
                // only in setup, so changes made between sweeps take effect. Each cast throws if
                // its table entry has a different type.
                m_AcqHandler.CenterFrequency = CenterFrequency;
                m_AcqHandler.RFPresel_FilterTuningFrequency = m_RFPresel_FilterTuningFrequency;

                m_AcqHandler.AD_AudioEnable = (bool)m_Variables["Analog Demod Audio Enable"].Value;
                m_AcqHandler.AD_RBW3dB = (double)m_Variables["Analog Demod 3dB RBW"].Value;
                m_AcqHandler.AD_DemodType = (DemodType)m_Variables["Analog Demod Demod Type"].Value;
                m_AcqHandler.AD_Continuous = (bool)m_Variables["Analog Demod Continuous Mode"].Value;
                m_AcqHandler.AD_DeEmphasisEnable = (bool)m_Variables["Analog Demod DeEmphasis Enable"].Value;
                m_AcqHandler.AD_DeEmphasis = (double)m_Variables["Analog Demod DeEmphasis"].Value;
                // Starts the acquisition. Partial results arrive through DoPartialDataProcess and
                // the final result through DoPostProcess.
                base.ExecuteTask();

                if (m_profiling)
                {
                    m_stopWatch.Stop();
                    // Creates the file if it is missing and then appends a block: a newline, the
                    // current time, a label and the elapsed milliseconds.
                    if (!System.IO.File.Exists(m_fileName))
                    {
                        System.IO.StreamWriter createFile = System.IO.File.CreateText(m_fileName);
                        createFile.Close();
                    }

                    System.IO.StreamWriter sw = System.IO.File.AppendText(m_fileName);
                    sw.Write("\n");
                    sw.Write(System.DateTime.Now);
                    sw.Write("\n");
                    sw.Write("Execute: ");
                    sw.Write(m_stopWatch.Elapsed.TotalMilliseconds);
                    sw.Write("\n");
                    sw.Close();
                }
			}
		}

		protected override void SetupTask()
		{
            // The stopwatch starts outside the lock, so the recorded setup time includes any wait
            // for the lock.
            if (m_profiling)
            {
                m_stopWatch.Reset();
                m_stopWatch.Start();
            }

			lock (m_physicsReqLock)
			{
                // Restarts partial-data offsets for the new sweep. See the example in
                // UpdateDateProcess.
                m_bufferCounter = 0;

				// The base IO parameters are applied before this class's physics settings and
				// parameter copy. CopyParameters must run before the trigger switch below, which
				// reads the copied fields.
				base.SetPhysicsIOParams();

                if (m_AcqHandler != null)
				{
					SetPhysicsParams();
					CopyParameters();
                    // Overload notifications from the handler are routed to OnADCOverload and
                    // OnRFPreselOverload, which lead to DoADCOverload and DoRFPreselOverload.
                    m_AcqHandler.ADCOverload += EventHandlerFactory.Create(OnADCOverload, true);
                    m_AcqHandler.RFPreselOverload += EventHandlerFactory.Create(OnRFPreselOverload, true);
                    m_AcqHandler.SimultaneousTraces = (int)m_Variables["SimultaneousTraces"].Value;
                    m_AcqHandler.NumDetectors = (int)m_Variables["NumDetectors"].Value;
                    m_AcqHandler.SkipPhysicsCompleteADCOverload = true;
                    m_AcqHandler.UseArraySegmentEx = true;
                    // Three bandwidths are passed on: the FFT spectrum RBW becomes the handler's
                    // ResolutionBW, and ResolutionBW and ResolutionBW3dB become the meter RBWs.
                    m_AcqHandler.ResolutionBW = FFTSpectrumRBW;
                    m_AcqHandler.MeterRBW = ResolutionBW;
                    m_AcqHandler.MeterRBW3dB = ResolutionBW3dB;
                    m_AcqHandler.PreAmpMode = PreAmpMode;
                    m_AcqHandler.AmplitudeAdjustment = AmplitudeAdjustment;
                    m_AcqHandler.VbwAvgType = VbwAvgType;
                    m_AcqHandler.VbwAvgType2 = VbwAvgType2;
                    m_AcqHandler.VbwAvgType3 = VbwAvgType3;
                    m_AcqHandler.MeterMeasCount = m_measRepeatCount;
                    m_AcqHandler.UsePrefilter = _usePrefilter;

                    m_AcqHandler.SAInputOutputs.AnalogOut = SAInputOutputs.AnalogOut;
                    m_AcqHandler.RfPresel_BandLock = m_RFPresel_BandLock;
                    m_AcqHandler.RfPresel_CalPath = m_RFPresel_CalPath;
                    m_AcqHandler.RFPresel_DDSFrequency = m_RFPresel_DDSFrequency;
                    m_AcqHandler.RFPresel_FilterTuningFrequency = m_RFPresel_FilterTuningFrequency;

                    m_AcqHandler.DataSourceSimulationType = DataSourceSimulationType;
                    m_AcqHandler.DataSourceLocationType = DataSourceLocationType;
                    m_AcqHandler.DataSourceLocation = DataSourceLocation;

                    
                    // Maps the local trigger enum to the acquisition type. Video, the two external
                    // inputs and RF burst pass level, slope and delay. Line passes no level.
                    // Period and Frame both become Periodic and use the frame-trigger table
                    // entries. Free and the two LXI sources set only the type. LogMag, and any
                    // value not listed, leave the handler's previous trigger type in place.
                    switch (m_TriggerSource)
					{
						case TriggerSource.Free:
							m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Free;
							break;

						case TriggerSource.Video:
							m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Video;
							m_AcqHandler.TriggerLevel = m_TriggerLevel;
							m_AcqHandler.TriggerSlope = m_TriggerSlope;
							m_AcqHandler.TriggerDelay = m_TriggerDelay;
							m_AcqHandler.TriggerDelayState = m_TriggerDelayMode;
							break;

						case TriggerSource.Line:
							m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Line;
							m_AcqHandler.TriggerSlope = m_TriggerSlope;
							m_AcqHandler.TriggerDelay = m_TriggerDelay;
							m_AcqHandler.TriggerDelayState = m_TriggerDelayMode;
							break;

						case TriggerSource.ExtFront:
							m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.ExternalFront;
							m_AcqHandler.TriggerLevel = m_TriggerLevel;
							m_AcqHandler.TriggerSlope = m_TriggerSlope;
							m_AcqHandler.TriggerDelay = m_TriggerDelay;
							m_AcqHandler.TriggerDelayState = m_TriggerDelayMode;
							break;

						case TriggerSource.ExtRear:
							m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.ExternalRear;
							m_AcqHandler.TriggerLevel = m_TriggerLevel;
							m_AcqHandler.TriggerSlope = m_TriggerSlope;
							m_AcqHandler.TriggerDelay = m_TriggerDelay;
							m_AcqHandler.TriggerDelayState = m_TriggerDelayMode;
							break;

						case TriggerSource.RFBurst:
							m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.RFBurst;
							m_AcqHandler.TriggerLevel = m_TriggerLevel;
							m_AcqHandler.TriggerSlope = m_TriggerSlope;
							m_AcqHandler.TriggerDelay = m_TriggerDelay;
							m_AcqHandler.TriggerDelayState = m_TriggerDelayMode;
							break;

						case TriggerSource.Period:
						case TriggerSource.Frame:
							m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Periodic;
							m_AcqHandler.FrameTriggerPeriod = (double)m_Variables["FrameTriggerPeriod"].Value;
							m_AcqHandler.FrameTrigOffsetOnce = (double)m_Variables["FrameTrigOffsetOnce"].Value;
							m_AcqHandler.FrameTriggerSync = (PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value;
							break;

						case TriggerSource.LxiLanEvent:
							m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.LxiLanEvent;
							break;

						case TriggerSource.LxiAlarm:
							m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.LxiAlarm;
							break;
						case TriggerSource.LogMag:
							break;
                    }

                    // Auto-trigger and holdoff are applied for every trigger source, after the
                    // switch.
                    m_AcqHandler.AutoTriggerTime = m_AutoTriggerTime;
                    m_AcqHandler.AutoTrigger = m_AutoTriggerMode;

                    m_AcqHandler.TriggerHoldoff = m_TriggerHoldoff;
                    m_AcqHandler.TriggerHoldoffMode = m_TriggerHoldoffMode;

					m_AcqHandler.UpdateInterval = 0.1;
					// DataAmount must be set before the ampcor handlers below, because their point
					// count is read back from it.
					m_AcqHandler.DataAmount = NumberOfBuckets;

                    // sac engine differences here. 
                    AmpcorHandler.SetTo(m_AcqHandler.SweepEngine.AmpcorHandler);
                    // Both ampcor handlers get the handler's center frequency, span and point
                    // count. With the defaults, each gets 2001 points.
                    m_AcqHandler.SweepEngine.AmpcorHandler.SetCenterFreqAll(m_AcqHandler.CenterFrequency);
                    m_AcqHandler.SweepEngine.AmpcorHandler.SetSpanAll(m_AcqHandler.Span);
                    m_AcqHandler.SweepEngine.AmpcorHandler.SetNumPointsAll(m_AcqHandler.DataAmount);

                    // sac engine differences here. 
                    MPAdapterAmpcorHandler.SetTo(m_AcqHandler.SweepEngine.MPAdapterAmpcorHandler);
                    m_AcqHandler.SweepEngine.MPAdapterAmpcorHandler.SetCenterFreqAll(m_AcqHandler.CenterFrequency);
                    m_AcqHandler.SweepEngine.MPAdapterAmpcorHandler.SetSpanAll(m_AcqHandler.Span);
                    m_AcqHandler.SweepEngine.MPAdapterAmpcorHandler.SetNumPointsAll(m_AcqHandler.DataAmount);

                    // sac engine differences here. 
                    m_AcqHandler.VbwAvgTypeAuto = false;
                    m_AcqHandler.SweepModeAuto = false;
                    m_AcqHandler.SweepEngine.AllowFft = true;
                    m_AcqHandler.SweepEngine.Inputs.AutoTech = false;
                    m_AcqHandler.SweepEngine.Inputs.AcquisitionTech = AcquisitionTech.SmallSpanFft;
                    m_AcqHandler.SweepEngine.Inputs.FftWidth = 25e6;
                    m_AcqHandler.SweepEngine.Inputs.FftPerSpan = 1;
                    // The LO mode depends on the center frequency. At 2e6 the mode is Increment.
                    // At 1e6, or exactly 1.2e6, it is Offset.
                    m_AcqHandler.LoMode = (CenterFrequency > 1.2e6) ? PhysicsEnums.LOMode.Increment : PhysicsEnums.LOMode.Offset;

                    // Noise corrections follow this measurement's setting, with the alternate form
                    // off and the EMI form on.
                    m_AcqHandler.SweepEngine.Inputs.NoiseCorrections = this.NoiseCorrections;
                    m_AcqHandler.SweepEngine.Inputs.NoiseCorrectionsAlt = false;
                    m_AcqHandler.SweepEngine.Inputs.NoiseCorrectionsEMIMS = true;

				    if (m_profiling)
				    {
                        m_stopWatch.Stop();
                        if (!File.Exists(m_fileName))
                        {
                            StreamWriter createFile = File.CreateText(m_fileName);
                            createFile.Close();
                        }

                        StreamWriter sw = File.AppendText(m_fileName);
                        sw.Write("\n");
                        sw.Write(DateTime.Now);
                        sw.Write("\n");
                        sw.Write("PreAcqHandler Setup: ");
                        sw.Write(m_stopWatch.Elapsed.TotalMilliseconds);
                        sw.Write("\n");
                        sw.Close();
                        // After each profiling entry the stopwatch restarts, so the next entry
                        // times only the next phase.
                        m_stopWatch.Reset();
                        m_stopWatch.Start();
				    }

                    // The handler is set up only after every input above is assigned. The user
                    // traces are then bound to the sweep engine's data.
                    m_AcqHandler.Setup();
				    
				    if (m_profiling)
				    {
                        m_stopWatch.Stop();
                        if (!File.Exists(m_fileName))
                        {
                            StreamWriter createFile = File.CreateText(m_fileName);
                            createFile.Close();
                        }

                        StreamWriter sw = File.AppendText(m_fileName);
                        sw.Write("\n");
                        sw.Write(DateTime.Now);
                        sw.Write("\n");
                        sw.Write("AcqHandler Setup: ");
                        sw.Write(m_stopWatch.Elapsed.TotalMilliseconds);
                        sw.Write("\n");
                        sw.Close();
                        m_stopWatch.Reset();
                        m_stopWatch.Start();
                    }

                    m_userTraces.Setup(m_AcqHandler.SweepEngine.Data);
                    if (m_profiling)
                    {
                        m_stopWatch.Stop();
                        if (!File.Exists(m_fileName))
                        {
                            StreamWriter createFile = File.CreateText(m_fileName);
                            createFile.Close();
                        }

                        StreamWriter sw = File.AppendText(m_fileName);
                        sw.Write("\n");
                        sw.Write(DateTime.Now);
                        sw.Write("\n");
                        sw.Write("UserTrace Setup: ");
                        sw.Write(m_stopWatch.Elapsed.TotalMilliseconds);
                        sw.Write("\n");
                        sw.Close();
                    }
                }
				// Cleared even when there is no acquisition handler, so the IO settings count as
				// applied.
				SAInputOutputs.Dirty = false;
			}
		}



		/// <summary>
		/// Prepares the user trace resources and enables them
		/// </summary>
		public override void PrepareResources()
		{
			lock (m_physicsReqLock)
			{
                // Dereferences m_userTraces without a check, so this needs Initialize to have run.
                m_userTraces.PrepareResources();
                m_userTraces.Enabled = true;
			}
		}

		/// <summary>
		/// Disables and releases the user trace resources
		/// </summary>
		public override void ReleaseResources()
		{
			lock (m_physicsReqLock)
			{
                // The null check lets Enabled = false run before Initialize.
                if (m_userTraces != null)
                {
                    m_userTraces.Enabled = false;
                    m_userTraces.ReleaseResources();
                }
			}
		}

        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);
            // The handler is initialized before the user traces are built, because they are
            // constructed over its sweep engine's data.
            m_AcqHandler.Initialize(null);
            m_userTraces = new UserTraceHandler(6, m_AcqHandler.SweepEngine.Data, null, null);
        }

		/// <summary>
		/// Instance field initializers run before the constructor body, so this lock exists even
		/// when the constructor returns early.
		/// </summary>
		private object m_physicsReqLock = new object();

		/// <summary>
		/// Event fires when a partial data is placed 
		/// in the data buffer.
		/// </summary>
		public event EventHandler NewDataReady;

		/// <summary>
		/// Event fires when an partial measurement is overloaded
		/// </summary>
		public event EventHandler ADCOverload;

		/// <summary>
		/// Event fires when an partial measurement is overloaded
		/// </summary>
		public event EventHandler RFPreselOverload;

		/// <summary>
		/// Function that is called to perform work when partial data is available.
		/// </summary>
		protected override void DoPartialDataProcess()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "DoPartialDataProcess", "IFMonitorSpectrumMac");
			// Once aborted, partial data is ignored. The abort flag is checked again after the
			// update, because an abort can arrive during it and must suppress NewDataReady.
			if (m_Aborted == true) return;
			UpdateDateProcess();
			if (!m_Aborted)
				EventHelper.SafeInvokeEvent(NewDataReady, this, EventArgs.Empty);
		}

		/// <summary>
		/// Function that is called to perform work after a measument has been completed.
		/// </summary>
		protected override void DoPostProcess()
		{
		    if (m_profiling)
		    {
                m_stopWatch.Reset();
                m_stopWatch.Start();
            }

		    // On abort, the user traces are notified and the method returns without refreshing
		    // data or writing a profiling entry.
		    if (m_Aborted)
            {
                m_userTraces.OnAborted();
                return;
            }
            m_userTraces.Execute();
            m_userTraces.OnSweepComplete();

			// Refreshes the final data and then resets the offset for the next sweep. A true
			// result raises the completed event. A false result, which only a non-continuous
			// measurement can produce, starts the acquisition again without reporting completion.
			bool triggerAgain = UpdateDateProcess();
			m_bufferCounter = 0;
			if (!m_Aborted)
			{
				if (triggerAgain)
					SafeInvokeCompletedEvent(this, EventArgs.Empty);
				else
					base.ExecuteTask();
			}

            if (m_profiling)
            {
                m_stopWatch.Stop();
                if (!File.Exists(m_fileName))
                {
                    StreamWriter createFile = File.CreateText(m_fileName);
                    createFile.Close();
                }

                StreamWriter sw = File.AppendText(m_fileName);
                sw.Write("\n");
                sw.Write(DateTime.Now);
                sw.Write("\n");
                sw.Write("Calculate FFT Trace: ");
                sw.Write(m_stopWatch.Elapsed.TotalMilliseconds);
                sw.Write("\n");
                sw.Close();
            }
		}

		protected override void AbortTask()
		{
			// The base abort runs first, and then the tuning DAC is stopped through the listen
			// DSP.
			base.AbortTask();
			AbortTuneListen();
		}
		#region Listen (MMDS_AbortTaskStop)
		private Agilent.Physics.PhysicsRequestFactory _physics;
		private AnalogDemodListen _listen;
		private int m_measRepeatCount;
		private bool _usePrefilter;

		private void AbortTuneListen()
		{
			// re-use the output listen dsp to stop the tuning dac
			// kinda' hacky... since this isn't the use of the dsp we originally
			// designed it for, but for the moment it's the easiest way to do this...
			if (_listen == null)
				return;
			_listen.AudioEnable = false;
			// The listen request is built with audio and analog out off, the current center
			// frequency and the IO preselector setting, and is then marked active.
			_listen.CenterFrequency = CenterFrequency;
		    _listen.UseRFPreselector = SAInputOutputs.UseRFPreselector;
			_listen.AnalogOut = false;
			_listen.Active = true;

			// the real instances of this are always forced on (intensionally), but due to the
			// limiting factor of a single physics request, we just force this one as this 
			// handler is now abandoned, and the real instances can take over if they like.
            _listen.IsEnforced = true;

			_listen.Execute();
		}
		#endregion

        protected override void DoADCOverload()
        {
            EventHelper.SafeInvokeEvent(ADCOverload, this, EventArgs.Empty);
        }

        protected override void DoRFPreselOverload()
        {
            EventHelper.SafeInvokeEvent(RFPreselOverload, this, EventArgs.Empty);
        }

		/// <summary>
		///  update EMC output parameters,
		///  check validity of data,
		///	 update EMC data buffer
		/// </summary>
		/// <returns></returns>
		private bool UpdateDateProcess()
		{
            // The counter arithmetic gives the size of each new block. For example, with
            // m_bufferCounter at 0 and 500 valid buckets, m_dataLength is 500 and the counter
            // becomes 500. At 1200 valid buckets, m_dataLength is 700 and the counter becomes
            // 1200.
            m_Variables["DataAmount"].Value = m_AcqHandler.DataAmount;
			m_Variables["StatusBits"].Value = m_AcqHandler.StatusBits;
			m_numberOfValidBuckets = m_AcqHandler.NumValidBuckets;
			m_dataLength = m_AcqHandler.NumValidBuckets - m_bufferCounter;
			m_bufferCounter = m_AcqHandler.NumValidBuckets;
            
            // The trace results take the handlers' inner segments for all three detectors.
            m_traceResults[0] = m_AcqHandler.ExData.InnerObject;
            m_traceResults[1] = m_AcqHandler.ExData2.InnerObject;
            m_traceResults[2] = m_AcqHandler.ExData3.InnerObject;

		    bool isValid = true;

            // In continuous mode the result is always true. Otherwise it is false if any of the
            // first three values of the second trace is +inf or -inf.
            if (!MeasurementContinuousMode)
            {
                for (int i = 0; i < 3; i++)
                {
                    //check for infinities (-inf or +inf)
                    if (double.IsInfinity(m_traceResults[1][i]))
                    {
                        isValid = false;
                        break;
                    }
                }
            }

            return isValid;
		}

		/// <summary>
		/// Function that copes locally stored parameter values that are about to be used
		/// from the locking notifiers.
		/// </summary>
		private void CopyParameters()
		{
			// Takes one snapshot of the trigger entries from the variable table, so SetupTask uses
			// one consistent set. Each cast throws if an entry holds another type.
			m_TriggerSource = (TriggerSource)m_Variables["TriggerSource"].Value;
			m_TriggerLevel = (double)m_Variables["TriggerLevel"].Value;
			m_TriggerSlope = (TriggerSlope)m_Variables["TriggerSlope"].Value;
			m_TriggerDelay = (double)m_Variables["TriggerDelay"].Value;
			m_TriggerDelayMode = (bool)m_Variables["TriggerDelayState"].Value;
            m_AutoTriggerMode = (bool)m_Variables["AutoTrigger"].Value;
            m_AutoTriggerTime = (double)m_Variables["AutoTriggerTime"].Value;
			m_TriggerHoldoff = (double)m_Variables["TriggerHoldoff"].Value;
			m_TriggerHoldoffMode = (bool)m_Variables[NameStrings.TriggerHoldoffMode].Value;
		}

        /// <summary>
        /// String keys into m_Variables, shared by ConstructVariables and the properties. Changing
        /// a value here changes the key that both sides use.
        /// </summary>
        public class NameStrings
        {
            public static readonly string ActualSweepTime = "ActualSweepTime";
            public static readonly string Data = "Data";
            public static readonly string Data2 = "Data2";
            public static readonly string Data3 = "Data3";
            // Keep support for existing TriggerHoldoffMode
            public static readonly string TriggerHoldoffMode = "TriggerHoldoffMode";
            public static readonly string ResultTrace = "ResultTrace";
            public static readonly string UncompensatedRBW = "UncompensatedRBW";
            public static readonly string VbwAvgType = "VbwAvgType";
            public static readonly string VbwAvgType2 = "VbwAvgType2";
            public static readonly string VbwAvgType3 = "VbwAvgType3";
            public static readonly string PhaseNoiseOpt = "PhaseNoiseOpt";
            public static readonly string RFPresel_CalPath = "RFPresel_CalPath";
            public static readonly string RFPresel_BandLock = "RFPresel_BandLock";
            public static readonly string RFPresel_FilterTuningFrequency = "RFPresel_FilterTuningFrequency";
            public static readonly string RFPresel_DDSFrequency = "RFPresel_DDSFrequency";


            public NameStrings()
            {
            }
        }

        #endregion
	}
}
