/*
 * Configures an IQ acquisition, copies the captured interleaved I/Q floats, and passes them to an
 * FspIqEngine (CCDF or waveform statistics) and, in waveform mode, to an FSPIqBebopHandler that
 * resamples the data. Initialize creates the Bebop handler and then the engine, and couples
 * variables so settings and results are shared between this class's table and the engine's.
 * SetupTask runs SetupIqAcq and then Bebop setup, and Execute only signals the measurement thread.
 * After acquisition, ExecutePostAcqProcess calls ProcessResults, and the engine's completion is
 * forwarded by OnCalculationDone unless the run was aborted. Enabled allocates or releases buffers
 * under m_lock, and Dispose unhooks the engine events and disposes the engine and the Bebop
 * handler.
 */
using System;
using System.ComponentModel;
using Agilent.SA.Physics;
using Agilent.SA.Physics.Interfaces;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Physics.Interfaces.Impl;
using Agilent.Common.MemoryManager;
using System.Diagnostics;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// Registers this class as a measurement engine. A single acquisition serves two modes, chosen
	/// by CurrentMeasurement: CCDF, and WAVeform.
	/// </summary>
	[MacEngineAttribute("FSP IQ Measurement Class","Measurement")]
	public class FSPIqMac: MacIQMeasBase
	{
		#region "pubic members and variables"

		/// <summary>
		/// Engine that receives the copied I/Q data. It is created in InitializeEngine and set to
		/// null in Dispose, so code after Dispose must not reach it.
		/// </summary>
		private FspIqEngine m_fspIqEngine;
		/// <summary>
		/// The wrapped delegates are kept in fields so that Dispose can unsubscribe the exact
		/// instances that were added to the engine's events.
		/// </summary>
		private EventHandler m_fspIqEngineCompletedEventHandler;
		private EventHandler m_fspIqEngineAbortedEventHandler;
        /// <summary>
        /// Becomes true only at the end of Dispose. Once it is set, Execute and SetupIqAcq throw
        /// ObjectDisposedException and a second Dispose returns at once.
        /// </summary>
        public bool m_disposed = false;
		/// <summary>
		/// The setter only replaces the field. A replacement engine gets none of the event hooks or
		/// variable couplings made in InitializeEngine.
		/// </summary>
		public FspIqEngine FspIqMacEngine
		{
			get{return m_fspIqEngine;}
			set{m_fspIqEngine = value;}
		}
		#endregion

		#region "Constructor"
		/// <summary>
		/// All state comes from ConstructVariables and Initialize. The constructor itself allocates
		/// nothing.
		/// </summary>
		public FSPIqMac()
		{
		}
		#endregion

		#region "Construct Variable Table"

		/// <summary>
		/// Construct Variables
		/// </summary>
		///
		protected override void ConstructVariables()
		{
			// Base entries are added first, and then this measurement's defaults. Each key added
			// here is read back by an accessor below through the same string.
			base.ConstructVariables();
			// CCDF is the default mode. WAVeform switches SetupIqAcq to sample-count based timing
			// and makes ProcessResults run the Bebop resampler.
			m_Variables.Add("CurrentMeasurement", CurrentMeasCategory.CCDF);
			m_Variables.Add("SaveData", false);
			m_Variables.Add("Pre-Trigger Samples", 0);
			m_Variables.Add("Aft-Trigger Samples", 0);
			// The default of 32e6 Hz means one FSP sample every 31.25 ns. SetupIqAcq divides
			// sample counts by this rate to turn them into acquisition and pre-trigger times.
			m_Variables.Add("Fsp Sample rate", 32e+6);
			m_Variables.Add("BebopServer",null);
			// Starts as an empty array. The percent-power accessors index it, so they only return
			// values once the engine's ScalarResults coupling has filled it.
			double[] PercentPower = new double[0];
			m_Variables.Add(NameStrings.RawData, null);
			m_Variables.Add(NameStrings.RawIQData, null);
			m_Variables.Add(NameStrings.RawIQDataMagSqr, null);
			m_Variables.Add(NameStrings.ResampledV, null);
			// The default of 10,000,000 is copied into the engine explicitly near the end of
			// InitializeEngine.
			m_Variables.Add(NameStrings.TargetCounts, 10000000);
			m_Variables.Add(NameStrings.CurrentCounts, 0);
			m_Variables.Add(NameStrings.PercentPowers, PercentPower);
			m_Variables.Add(NameStrings.AveragePower, 0.0);
			m_Variables.Add(NameStrings.AveragePowerPercent, 0.0);
			m_Variables.Add(NameStrings.PeakResPower, 0.0);
			m_Variables.Add(NameStrings.CcdfTrace, null);
			m_Variables.Add(NameStrings.GaussTrace, null);
			m_Variables.Add(NameStrings.MinCurRfEnvPwr, 0.0);
			m_Variables.Add(NameStrings.MaxCurRfEnvPwr, 0.0);
			m_Variables.Add(NameStrings.MaxCurIQPwr, 0.0);
			m_Variables.Add(NameStrings.MeanCurPwr, 0.0);
			m_Variables.Add(NameStrings.MeanAvgPwr, 0.0);
			m_Variables.Add(NameStrings.PeakToMeanRatio, 0.0);
			m_Variables.Add(NameStrings.IQ_Volts, null);
			m_Variables.Add(NameStrings.IQ_dBm_Avg, null);
		}

		#endregion

		#region "Variables Accessors"

		/// <summary>
		/// Read by SetupIqAcq and ProcessResults to choose between the waveform and CCDF branches.
		/// It is coupled to the engine's variable of the same name.
		/// </summary>
		[Category("FSP Parameters"),Description("FSP IQ Current Measurement")]
		public CurrentMeasCategory CurrentMeasurement
		{
			get { return (CurrentMeasCategory)m_Variables["CurrentMeasurement"].Value; }
			set { m_Variables["CurrentMeasurement"].Value = value; }
		}

		[Category("FSP Parameters"),Description("FSP IQ Current Measurement")]
		public bool SaveData
		{
			get { return (bool)m_Variables["SaveData"].Value; }
			set { m_Variables["SaveData"].Value = value; }
		}


		/// <summary>
		/// ProcessResults assigns the same m_IQAcqData segment here on every run. The contents
		/// change under any holder of an earlier reference.
		/// </summary>
		[Category("FSP Results"),Description("FSP IQ Results")]
		public ArraySegmentEx<float> RawData
		{
			get	{ return (ArraySegmentEx<float>)m_Variables[NameStrings.RawData].Value; }
			set { m_Variables[NameStrings.RawData].Value = value; }
		}

		/// <summary>
		/// Kept in step with the engine's RawIQData variable through a coupling made in
		/// InitializeEngine.
		/// </summary>
		[Category("FSP Results"),Description("FSP IQ Results")]
		public float[] RawIQData
		{
			get	{ return (float[])m_Variables[NameStrings.RawIQData].Value; }
			set { m_Variables[NameStrings.RawIQData].Value = value; }
		}

		[Category("FSP Results")]
		public float[] RawIQDataMagSqr
		{
			get	{ return (float[])m_Variables[NameStrings.RawIQDataMagSqr].Value; }
			set { m_Variables[NameStrings.RawIQDataMagSqr].Value = value; }
		}

		/// <summary>
		/// In waveform mode this adds pre-trigger time, which becomes a negative trigger delay. It
		/// also adds to the length of the resampled output when a trigger source is set.
		/// </summary>
		[Category("FSP Parameters")]
		public int PreTriggerSamples
		{
			get	{ return (int)m_Variables[NameStrings.PreTriggerSamples].Value; }
			set { m_Variables[NameStrings.PreTriggerSamples].Value = value; }
		}

		/// <summary>
		/// Number of samples wanted after the trigger. It sets the acquisition length in waveform
		/// mode and the length of the resampled output.
		/// </summary>
		[Category("FSP Parameters")]
		public int AftTriggerSamples
		{
			get	{ return (int)m_Variables[NameStrings.AftTriggerSamples].Value; }
			set { m_Variables[NameStrings.AftTriggerSamples].Value = value; }
		}

		/// <summary>
		/// The divisor SetupIqAcq uses for sample-to-time conversion. It is also passed to the
		/// Bebop handler as FSPSamplingFrequency.
		/// </summary>
		[Category("FSP Parameters"), Description("Fsp Sample Rate")]
		public double FspSampleRate
		{
			get	{ return (double)m_Variables[NameStrings.FspSampleRate].Value; }
			set { m_Variables[NameStrings.FspSampleRate].Value = value; }
		}

		[Category("FSP Parameters"), Description("Fsp Sample Rate")]
		public double FspIfbw
		{
			get	{ return (double)m_Variables[NameStrings.FspIfbw].Value; }
			set { m_Variables[NameStrings.FspIfbw].Value = value; }
		}
    	public ArraySegmentEx<float> ResampledV
		{
			get{return (ArraySegmentEx<float>)m_Variables[NameStrings.ResampledV].Value;}
			set{m_Variables[NameStrings.ResampledV].Value = value;}
		}
		
		/// <summary>
		/// There is no setter. The value arrives from the engine through a coupling in
		/// InitializeEngine.
		/// </summary>
		[Category("FSP CCDF Results")]
		public double AveragePower
		{
			get {return (double)m_Variables[NameStrings.AveragePower].Value;}
		}
		
		[Category("FSP CCDF Results")]
		public double AveragePowerPercent
		{
			get {return (double)m_Variables[NameStrings.AveragePowerPercent].Value;}
		}
		
		[Category("FSP CCDF Results")]
		public double PeakResPower
		{
			get {return (double)m_Variables[NameStrings.PeakResPower].Value;}
		}
		
		[Category("FSP CCDF Parameters"), Description("Target Counts")]
		public int TargetCounts
		{
			get	{ return (int)m_Variables[NameStrings.TargetCounts].Value; }
			set { m_Variables[NameStrings.TargetCounts].Value = value; }
		}
		
		[Category("FSP CCDF Parameters"), Description("Current Counts")]
		public int CurrentCounts
		{
			get	{ return (int)m_Variables[NameStrings.CurrentCounts].Value; }
			set { m_Variables[NameStrings.CurrentCounts].Value = value; }
		}
		
		/// <summary>
		/// Indexes PercentPowers, the array coupled from the engine's ScalarResults, at the
		/// position given by PowerPercentType. The five accessors below read other positions of the
		/// same array.
		/// </summary>
		[Category("Ccdf Results")]
		public double TenPercentPower
		{
			get {return ((double[])m_Variables[NameStrings.PercentPowers].Value)[(int)PowerPercentType.PROB_10];}
		}
		
		[Category("Ccdf Results")]
		public double OnePercentPower
		{
			get {return ((double[])m_Variables[NameStrings.PercentPowers].Value)[(int)PowerPercentType.PROB_1];}
		}
		
		[Category("Ccdf Results")]
		public double OneTenthPercentPower
		{
			get {return ((double[])m_Variables[NameStrings.PercentPowers].Value)[(int)PowerPercentType.PROB_0_1];}
		}
		
		[Category("Ccdf Results")]
		public double OneHundredthPercetPower
		{
			get {return ((double[])m_Variables[NameStrings.PercentPowers].Value)[(int)PowerPercentType.PROB_0_01];}
		}
		
		[Category("Ccdf Results")]
		public double OneThousandthPercentPower
		{
			get {return ((double[])m_Variables[NameStrings.PercentPowers].Value)[(int)PowerPercentType.PROB_0_001];}
		}
		
		[Category("Ccdf Results")]
		public double TenThousandthPercentPower
		{
			get {return ((double[])m_Variables[NameStrings.PercentPowers].Value)[(int)PowerPercentType.PROB_0_0001];}
		}
		
		/// <summary>
		/// Read-only. It is filled only through the CcdfTrace coupling with the engine.
		/// </summary>
		[Category("Ccdf Results")]
		public ArraySegmentEx<double> CcdfTrace
		{
			get	{ return (ArraySegmentEx<double>)m_Variables[NameStrings.CcdfTrace].Value; }
		}
		
		[Category("Ccdf Results")]
		public ArraySegmentEx<double> GaussTrace
		{
			get	{ return (ArraySegmentEx<double>)m_Variables[NameStrings.GaussTrace].Value; }
		}
		
		/// <summary>
		/// The waveform statistics are coupled to the engine's variables of the same names. The
		/// setters write into this class's table.
		/// </summary>
		[Category("Waveform Results")]
		public double MinCurRfEnvPwr
		{
			get {return (double)m_Variables[NameStrings.MinCurRfEnvPwr].Value;}
			set{m_Variables[NameStrings.MinCurRfEnvPwr].Value = value; }
		}
		
		[Category("Waveform Results")]
		public double MaxCurRfEnvPwr
		{
			get {return (double)m_Variables[NameStrings.MaxCurRfEnvPwr].Value;}
			set{m_Variables[NameStrings.MaxCurRfEnvPwr].Value = value; }
		}
		
		[Category("Waveform Results")]
		public double MaxCurIQPwr
		{
			get {return (double)m_Variables[NameStrings.MaxCurIQPwr].Value;}
			set{m_Variables[NameStrings.MaxCurIQPwr].Value = value; }
		}
		
		[Category("Waveform Results")]
		public double MeanCurPwr
		{
			get {return (double)m_Variables[NameStrings.MeanCurPwr].Value;}
			set{m_Variables[NameStrings.MeanCurPwr].Value = value; }
		}
		
		[Category("Waveform Results")]
		public double MeanAvgPwr
		{
			get {return (double)m_Variables[NameStrings.MeanAvgPwr].Value;}
			set{m_Variables[NameStrings.MeanAvgPwr].Value = value; }
		}
		
		[Category("Waveform Results")]
		public double PeakToMeanRatio
		{
			get {return (double)m_Variables[NameStrings.PeakToMeanRatio].Value;}
			set{m_Variables[NameStrings.PeakToMeanRatio].Value = value; }
		}
		
		/// <summary>
		/// Set in ProcessResults from the engine's IQ_Volts right after the engine executes, and
		/// only in WAVeform mode.
		/// </summary>
		[Category("Waveform Results")]
		public ArraySegmentEx<float> IQ_Volts
		{
			get {return (ArraySegmentEx<float>)m_Variables[NameStrings.IQ_Volts].Value;}
		}
		
		[Category("Waveform Results")]
		public ArraySegmentEx<float> IQ_dBm_Avg
		{
			get {return (ArraySegmentEx<float>)m_Variables[NameStrings.IQ_dBm_Avg].Value;}
		}
	
		
		
		/// <summary>
		/// Passed to the FSPIqBebopHandler constructor the first time InitBebop runs. Setting it
		/// after the handler exists does not reach that handler.
		/// </summary>
		public IBebopServer BebopServer
		{
			get{return (IBebopServer)m_Variables["BebopServer"].Value;}
			set{m_Variables["BebopServer"].Value = value;}
		}
		
		#endregion

		
		#region "Private members and variables"
       

		private const double FILTER_OFFSET = 1.07857413;  
        private FSPIqBebopHandler      m_Bebop;

        private int MAX_ACQ_POINTS =  1572864;
        /// <summary>
        /// Added to AftTriggerSamples when the waveform acquisition length is computed.
        /// </summary>
        private const int EXTRA_DATA_LENGTH = 128;
        /// <summary>
        /// Added once to each side when a trigger source is set, and twice to the after-trigger
        /// length when there is none.
        /// </summary>
        private const int PADDING_DATA_LENGTH = 12;
        
        /// <summary>
        /// Serializes the Enabled setter, the Execute signal and SetupIqAcq against one another.
        /// </summary>
        public Object m_lock = new Object();
        /// <summary>
        /// Receives the clamped, interleaved copy of each acquisition. It is allocated in
        /// PrepareResources and resized to 2 * points every run.
        /// </summary>
        private ArraySegmentEx<float> m_IQAcqData = new ArraySegmentEx<float>();
        /// <summary>
        /// Holds the de-interleaved output taken from the Bebop handler's ResampledV, or the -999
        /// fill.
        /// </summary>
        private ArraySegmentEx<float> m_resampledV = new ArraySegmentEx<float>();

		#endregion
        /// <summary>
        /// Keys into the variable tables. Accessors, ConstructVariables and the couplings must use
        /// identical strings.
        /// </summary>
        public class NameStrings
        {
			public const string CurrentMeasurement = "CurrentMeasurement";
			public const string SaveData = "SaveData";
			public const string RawData = "RawData";
			public const string RawIQData = "RawIQData";
			public const string RawIQDataMagSqr = "RawIQDataMagSqr";
			public const string ResampledV = "resampledV";
			public const string PreTriggerSamples = "Pre-Trigger Samples";
			public const string AftTriggerSamples = "Aft-Trigger Samples";
			public const string FspSampleRate = "Fsp Sample rate";
			public const string FspIfbw = "Fsp Ifbw";
			public const string TargetCounts = "TargetCounts";
			public const string CurrentCounts = "CurrentCounts";
			public const string AveragePower = "AveragePower";
			public const string AveragePowerPercent = "AveragePowerPercent";
			public const string PeakResPower = "PeakResPower";
			public const string PercentPowers = "PercentPowers";
			public const string CcdfTrace = "CcdfTrace";
			public const string GaussTrace = "GaussTrace";
			public const string MinCurRfEnvPwr = "MinCurRfEnvPwr";
			public const string MaxCurRfEnvPwr = "MaxCurRfEnvPwr";
			public const string MaxCurIQPwr = "MaxCurIQPwr";
			public const string MeanCurPwr = "MeanCurPwr";
			public const string MeanAvgPwr = "MeanAvgPwr";
			public const string PeakToMeanRatio = "PeakToMeanRatio";
			public const string IQ_Volts = "IQ_Volts";
			public const string IQ_dBm_Avg = "IQ_dBm_Avg";

		}
        
        #region "Public member functions"
        /// <summary>
        /// InitializeEngine: Allocate the components
        /// </summary>
        private void InitializeEngine(IMac handler)
        {
            // A new engine is made on every call, so calling Initialize again replaces the engine
            // without unhooking the previous one.
            m_fspIqEngine = new FspIqEngine();

            m_fspIqEngineCompletedEventHandler = EventHandlerFactory.Create(new EventHandler(OnCalculationDone), true);

            m_fspIqEngineAbortedEventHandler = EventHandlerFactory.Create(new EventHandler(SafeInvokeAbortedEvent), true);

            // On Completed, OnCalculationDone forwards the completion unless the run was aborted.
            // Aborted is routed straight to the aborted-event invoker.
            m_fspIqEngine.Completed += m_fspIqEngineCompletedEventHandler;
            m_fspIqEngine.Aborted += m_fspIqEngineAbortedEventHandler;
            m_fspIqEngine.AddParentArrayManagerObserver(ArrayManagerObserver);

            // The engine is initialized with the same handler before its variable table is coupled
            // below.
            m_fspIqEngine.Initialize(handler);

         
            // The first four couplings pass this class's table first. The ones after pass the
            // engine's table first. Nothing in this class writes the read-only result accessors,
            // so they rely on these links.
            Utilities.CoupleVariables(m_Variables, "CurrentMeasurement",
                                      m_fspIqEngine.Variables, "CurrentMeasurement");
            Utilities.CoupleVariables(m_Variables, "IFBW",
                                      m_fspIqEngine.Variables, "IFBW");
            Utilities.CoupleVariables(m_Variables, "TargetCounts",
                                      m_fspIqEngine.Variables, "TargetCounts");
            // Links this class's ActualAcquisitionPoints to the engine variable named exactly as
            // written on the engine side.
            Utilities.CoupleVariables(m_Variables, "ActualAcquisitionPoints",
                                      m_fspIqEngine.Variables, "ActualAcquisitioPoints");
            Utilities.CoupleVariables( m_fspIqEngine.Variables, NameStrings.RawIQData,
                this.Variables, NameStrings.RawIQData);
            Utilities.CoupleVariables( m_fspIqEngine.Variables, NameStrings.RawIQDataMagSqr,
                this.Variables, NameStrings.RawIQDataMagSqr);     
            Utilities.CoupleVariables( m_fspIqEngine.Variables, NameStrings.CurrentCounts,
                m_Variables, NameStrings.CurrentCounts);
            Utilities.CoupleVariables( m_fspIqEngine.Variables, NameStrings.AveragePower,
                m_Variables, NameStrings.AveragePower);
            Utilities.CoupleVariables( m_fspIqEngine.Variables, NameStrings.AveragePowerPercent,
                m_Variables, NameStrings.AveragePowerPercent);
            Utilities.CoupleVariables( m_fspIqEngine.Variables, NameStrings.PeakResPower,
                m_Variables, NameStrings.PeakResPower);
            // The engine's ScalarResults is linked to PercentPowers, the array indexed by the
            // percent-power accessors.
            Utilities.CoupleVariables( m_fspIqEngine.Variables, "ScalarResults",
                m_Variables, NameStrings.PercentPowers);
            Utilities.CoupleVariables( m_fspIqEngine.Variables, NameStrings.CcdfTrace,
                m_Variables, NameStrings.CcdfTrace);
            Utilities.CoupleVariables( m_fspIqEngine.Variables, NameStrings.GaussTrace,
                m_Variables, NameStrings.GaussTrace);
            // Copies the current target count into the engine directly, in addition to the
            // coupling made above.
            m_fspIqEngine.TargetCounts = TargetCounts;
            
            Utilities.CoupleVariables( m_fspIqEngine.Variables, NameStrings.MinCurRfEnvPwr,
                this.Variables, NameStrings.MinCurRfEnvPwr);
            Utilities.CoupleVariables( m_fspIqEngine.Variables, NameStrings.MaxCurRfEnvPwr,
                this.Variables, NameStrings.MaxCurRfEnvPwr);
            Utilities.CoupleVariables( m_fspIqEngine.Variables, NameStrings.MaxCurIQPwr,
                this.Variables, NameStrings.MaxCurIQPwr);
            Utilities.CoupleVariables( m_fspIqEngine.Variables, NameStrings.MeanCurPwr,
                this.Variables, NameStrings.MeanCurPwr);
            Utilities.CoupleVariables( m_fspIqEngine.Variables, NameStrings.MeanAvgPwr,
                this.Variables, NameStrings.MeanAvgPwr);
            Utilities.CoupleVariables( m_fspIqEngine.Variables, NameStrings.PeakToMeanRatio,
                this.Variables, NameStrings.PeakToMeanRatio);
         }
        
         /// <summary>
         /// InitialzeBebop: Initialze the bebop 
         /// </summary>
        private void InitBebop()
        {
		    // The handler is created only once. Later calls reuse it but register the array
		    // manager observer again.
		    if (m_Bebop == null)
			{
			    m_Bebop = new FSPIqBebopHandler(true, BebopServer);	
			}
			m_Bebop.AddParentArrayManagerObserver(ArrayManagerObserver);
		}
		
        /// <summary>
        /// Initialize: Initalze the IQ engine
        /// </summary> 
        public override void Initialize(IMac handler)
        {			
			// The Bebop handler is created before the engine. m_Enabled is set directly, so
			// PrepareResources is not run here; that happens only when Enabled is set to true.
			base.Initialize(handler);
			InitBebop();
  			InitializeEngine(handler);
			m_Enabled = true;
         }
		
        /// <summary>
        ///  Enabled: Set/Get the varialble m_Enabled
        /// </summary>
		 public override bool Enabled
         {
			get{	return m_Enabled;	}
			// The new state is propagated to the engine, the acquisition handler and the Bebop
			// handler, each only if it exists. Buffers are then allocated or released under
			// m_lock.
			set{
					m_Enabled = value;
                    if (m_fspIqEngine != null)
                    {
                        m_fspIqEngine.Enabled = value;
                    }
                    if (m_IQAcqHandler != null)
                    {
                        m_IQAcqHandler.Enabled = value;
                    }
                    if (m_Bebop != null)
                    {
                        m_Bebop.Enabled = value;
                    }
                    lock (m_lock)
                    {
                        if (value)
                        {
                            // PrepareResources calls m_Bebop without a null check, so enabling
                            // requires Initialize to have run first.
                            PrepareResources();
                        }
                        else
                        {
                            ReleaseResources();
                        }
                    }
				}
		}

		
 
        /// <summary>
        /// SetupTask: Called when associated UI/physics object setup is telling to apply modified parameters/varable- apply parameters to the appropriate measpath hardware blocks
        /// </summary>
		protected override void SetupTask()
        {
            // The base setup runs first, then the acquisition and engine parameters, and then the
            // Bebop handler.
            base.SetupTask();
            SetupIqAcq();
            m_Bebop.Setup();           
        }

        /// <summary>
        // Execute: Excute FspIq 
        /// </summary>		
        public override void Execute()
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("FspIq");
            }
            lock (m_lock)
            {
                // Only raises the measurement thread's Execute event. The acquisition and
                // ExecutePostAcqProcess run on that thread, not on the caller's.
                m_Thread.SignalEvent("Execute");
            }
        }

     
        /// <summary>
        /// AllocateResources: Initialize the resources requried in the engine - allocating needed resources or objects
        /// </summary>
        public override void PrepareResources()
        {
            base.PrepareResources();    
			// Both buffers are sized for MAX_ACQ_POINTS interleaved pairs. m_IQAcqData is then
			// emptied so that it holds nothing until the first ProcessResults.
			AllocSegment(m_resampledV, 2 * MAX_ACQ_POINTS);
			AllocSegment(m_IQAcqData, 2 * MAX_ACQ_POINTS);
			m_IQAcqData.Resize(0);
            m_Bebop.PrepareResources();
        }

        /// <summary>
        /// ReleaseResources: Uninitialize the resources requried in the engine-release resources or objects required to run the mac
        /// </summary>
        public override void ReleaseResources()
        {
            // Bebop buffers are released before the base releases its own.
            m_Bebop.ReleaseResources();
            base.ReleaseResources();
        }

		/// <summary>
        /// SetupIqAcq: Set the acqution parameters
		/// </summary>
        private void SetupIqAcq()
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("FspIq");
            }
            lock (m_lock)
            {
                // Cleared at the start of every setup so that a new run's completion is not
                // suppressed by an earlier abort.
                m_Aborted = false;

                // Setup followed by PreviewSettings lets ActualIFBw and SampleInterval reflect
                // what the hardware will use before any point counts are derived.
                m_IQAcqHandler.Setup();
                m_IQAcqHandler.PreviewSettings();

                // A zero actual IFBW means the handler has none yet, so the requested IFBW is
                // pushed to it. Otherwise the requested value is replaced by the actual one.
                if (m_IQAcqHandler.ActualIFBw == 0)
                {
                    m_IQAcqHandler.IFBW = IFBW;
                }
                else
                {
                    IFBW = m_IQAcqHandler.ActualIFBw;
                }

                if (CurrentMeasurement == CurrentMeasCategory.WAVeform)
                {
                    SampleInterval = m_IQAcqHandler.SampleInterval;                  
                    // Example: AftTriggerSamples 1000 at 32e6 Hz gives (1000 + 128 + 12) / 32e6 =
                    // 35.625 µs. With a 20 ns SampleInterval that is floor(1781.25) = 1781
                    // acquisition points.
                    double acqTime = (AftTriggerSamples + EXTRA_DATA_LENGTH + PADDING_DATA_LENGTH) / FspSampleRate;
                    // Example: PreTriggerSamples 100 gives 112 / 32e6 = 3.5 µs. At 20 ns that is
                    // 175 points, which later becomes a trigger delay of -175 points, or -3.5 µs.
                    double preTime = (PreTriggerSamples + PADDING_DATA_LENGTH) / FspSampleRate;
                    int acqPoints = (int)Math.Floor(acqTime / SampleInterval);
                    int preTimePoints = (int)Math.Floor(preTime / SampleInterval);

                    if (TriggerSource != TriggerSourceType.NONE )
                    {
                        m_IQAcqHandler.AcquisitionPoints = acqPoints;
						// If the handler leaves the point count at 0, the acquisition time falls
						// back to this class's AcquisitionTime. Otherwise the time is derived from
						// the points so that the two agree.
						if(m_IQAcqHandler.AcquisitionPoints == 0)
						{
							m_IQAcqHandler.AcquisitionTime = AcquisitionTime;
						}
						else
						{
							m_IQAcqHandler.AcquisitionTime = m_IQAcqHandler.AcquisitionPoints * SampleInterval;
						}
                        if (PreTriggerSamples != 0)
                        {
                            m_IQAcqHandler.TriggerDelayState = true;
                            // A negative delay makes the capture start before the trigger event.
                            // This branch is used only when pre-trigger samples were requested.
                            m_IQAcqHandler.TriggerDelayPoints = -preTimePoints;
                            m_IQAcqHandler.TriggerDelay = m_IQAcqHandler.TriggerDelayPoints * SampleInterval;
                        }
                        else
                        {
                            m_IQAcqHandler.TriggerDelayState = false;
                        }
                    }
                    else
                    {
                        // With no trigger source, padding is added twice to the after-trigger
                        // length. For 1000 samples at 32e6 Hz that is 1152 / 32e6 = 36 µs.
                        acqTime = (AftTriggerSamples + EXTRA_DATA_LENGTH + PADDING_DATA_LENGTH + PADDING_DATA_LENGTH) / FspSampleRate;
                        acqPoints = (int)Math.Floor(acqTime / SampleInterval);
                        m_IQAcqHandler.AcquisitionPoints = acqPoints;
						if(m_IQAcqHandler.AcquisitionPoints == 0)
						{
							m_IQAcqHandler.AcquisitionTime = AcquisitionTime;
						}
						else
						{
							m_IQAcqHandler.AcquisitionTime = m_IQAcqHandler.AcquisitionPoints * SampleInterval;
						}
                    }
                }
                else
                {
                    // In CCDF mode the time is given and the points are rounded up. For example, 1
                    // ms at 20 ns gives 50,000 points.
                    SampleInterval = m_IQAcqHandler.SampleInterval;
                    m_IQAcqHandler.AcquisitionTime = AcquisitionTime;
                    m_IQAcqHandler.AcquisitionPoints =
                        (int)Math.Ceiling(AcquisitionTime / SampleInterval);
                }
                // The engine needs the actual IFBW and sample interval before its own Setup runs.
                // DspFilterTap is read only after that Setup.
                m_fspIqEngine.ActualIFBW = m_IQAcqHandler.ActualIFBw;
                m_fspIqEngine.ActualSampleInterval = m_IQAcqHandler.SampleInterval;
                m_fspIqEngine.Setup();
                // When the requested IFBW differs from the actual one, the reported point count
                // drops by the engine's filter taps. For example, 1781 points with 64 taps gives
                // 1717.
                if(IFBW != m_IQAcqHandler.ActualIFBw)
                {
                    AcquisitionPoints = m_IQAcqHandler.AcquisitionPoints - m_fspIqEngine.DspFilterTap;
                }
                else
                {
                    AcquisitionPoints = m_IQAcqHandler.AcquisitionPoints;
                }
            }
        }

		
        /// <summary>
        /// OnAcqDataReady: Called when AcqHardwareHandler calls an AcqDataReady event signifying an acquisition is about to occur
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		 protected override void OnAcqDataReady(object sender, EventArgs e)
        {
             base.OnAcqDataReady(sender, e);
        }
        /// <summary>
        /// ExecuteAcqAndPostAcqProcess: 
        /// </summary>
         protected override void ExecutePostAcqProcess()
        {
			// Runs on the measurement thread after the acquisition. All result copying and both
			// processors are driven from ProcessResults.
			ProcessResults();
        }

        /// <summary>
        /// AbortTask: Called when the measurement thread wants to abort execution of the measurement asynchronously (i.e., called from the UI thread while the measurement thread is running)
        /// </summary>
        protected override void AbortTask()
        {
            // The base abort runs first, then the engine and the Bebop handler are aborted, each
            // only if it still exists.
            base.AbortTask();
            if (m_fspIqEngine != null)
            {
                m_fspIqEngine.Abort();
            }
            if (m_Bebop != null)
            {
                m_Bebop.Abort();
            }
        }


        /// <summary>
        /// Dispose: Dispose resource content
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Repeated calls return at once, so the handlers are unsubscribed and disposed a
            // single time.
            if (m_disposed)
            {
                return;
            }
            if (disposing)
            {
                if (m_fspIqEngine != null)
                {
                    // The stored delegate instances are removed so that the disposed engine keeps
                    // no reference back to this object.
                    m_fspIqEngine.Completed -= m_fspIqEngineCompletedEventHandler;
                    m_fspIqEngine.Aborted -= m_fspIqEngineAbortedEventHandler;
                    m_fspIqEngine.Dispose();
                    m_fspIqEngine = null;
                }
                // Release the BebopHandler manually. (SA-7169)
                // Normally all Bebop handlers are owned by the native side. This one was created
                // from managed side, therefore it must be released manually.
                if (m_Bebop != null)
                {
                    m_Bebop.Enabled = false;
                    m_Bebop.Dispose();
                    m_Bebop = null;
                }
            }
            // The base is disposed whether or not disposing is true. The flag is set last, after
            // all release steps.
            base.Dispose(disposing);
            m_disposed = true;
        }
		#endregion "End of Public member functions"
        
		#region  "Private member functions"
		
        /// <summary>
        /// ProcessResults: Post acquisitation process after execution of FspIqEngine
        /// </summary>
        private void ProcessResults()
        {
            // This local shadows the AcquisitionPoints property. It is clamped so that every copy
            // fits buffers of 2 * MAX_ACQ_POINTS floats; for example, 2,000,000 actual points
            // become 1,572,864.
            int AcquisitionPoints = m_IQAcqHandler.ActualAcquisitionPoints;
            double acqTime = m_IQAcqHandler.ActualAcqTime;
            if (AcquisitionPoints > MAX_ACQ_POINTS)
            {
                AcquisitionPoints = MAX_ACQ_POINTS;
            }
            m_IQAcqData.Resize(2 * AcquisitionPoints);
            for (int i = 0; i < AcquisitionPoints; i++)
            {
                float val = m_IQAcqHandler.DataFloat[2 * i];
                m_IQAcqData[2 * i] = val;
                val = m_IQAcqHandler.DataFloat[2 * i + 1];
                m_IQAcqData[2 * i + 1] = val;
            }
            RawData = m_IQAcqData;	

			if (CurrentMeasurement == CurrentMeasCategory.WAVeform)
			{
				// Waveform processing needs non-empty data and positive requested and actual
				// counts. Otherwise the else branch publishes -999 values.
				if (m_IQAcqHandler.DataFloat.Length > 0 && m_IQAcqHandler.ActualAcquisitionPoints > 0 && m_IQAcqHandler.AcquisitionPoints > 0)
				{
					int requiredDataPoints = AcquisitionPoints ;
					// The Bebop handler accepts at most MAX_RESULT_POINTS pairs, so its buffer
					// takes the smaller of that and the clamped count.
					if( requiredDataPoints > m_Bebop.MAX_RESULT_POINTS )
					{
						requiredDataPoints = m_Bebop.MAX_RESULT_POINTS;
					}
					m_Bebop.Data.Resize(requiredDataPoints*2);
					for( int i = 0; i < requiredDataPoints; i++)
					{
						float val = m_IQAcqHandler.DataFloat[2*i];
						m_Bebop.Data[2*i] = val;
						val = m_IQAcqHandler.DataFloat[2*i+1];
						m_Bebop.Data[2*i+1] = val;
					}
				    // When SaveData is set, the raw capture is written to FSP\data\iq_1.txt under
				    // the personal folder, overwriting any earlier file. The file holds the sample
				    // interval and then one "I Q" line per sample. Any exception is swallowed, so
				    // a failed write never stops the measurement.
				    if(SaveData)
					{
						try
						{

							string dataFileFolder = FileUtils.GetPersonalFolder();
							dataFileFolder	=	System.IO.Path.Combine(dataFileFolder, "FSP\\data");
							if(!System.IO.Directory.Exists(dataFileFolder))
							{ System.IO.Directory.CreateDirectory(dataFileFolder);}
							System.IO.StreamWriter sw = new System.IO.StreamWriter(dataFileFolder + "\\iq_1.txt");
                            sw.WriteLine(m_IQAcqHandler.SampleInterval.ToString());
							for(        int i=0; i< AcquisitionPoints;i++ )
							{
								sw.WriteLine(m_IQAcqHandler.DataFloat[2*i].ToString()+ " " +  m_IQAcqHandler.DataFloat[ 2*i+1 ].ToString() );
							}
							sw.Flush();
							sw.Close();
						}
						catch (Exception)
						{

						}
					}

   					// Both IFBW fields receive the actual IFBW. The handler's sampling frequency
   					// is 1 / SampleInterval, so 20 ns gives 50 MHz.
   					m_Bebop.DataPointsCount = requiredDataPoints;
					m_Bebop.MXAIFBW = (float)(m_IQAcqHandler.ActualIFBw);
					m_Bebop.MXASamplingFrequency = (float)(1 / m_IQAcqHandler.SampleInterval);
					m_Bebop.FSPIFBW = (float)(m_IQAcqHandler.ActualIFBw);
					m_Bebop.FSPSamplingFrequency =(float)FspSampleRate;
                     // ResampledV of the handler is read right after this call returns.
                     m_Bebop.ExecuteTask();
					
					// The output is sized in floats. With a trigger, (100 + 1000) * 2 = 2200.
					// Without one, 1000 * 2 = 2000. Either way it is capped at the handler's
					// ResampledV length.
					if (TriggerSource != TriggerSourceType.NONE)
					{
						if( ( ( PreTriggerSamples + AftTriggerSamples ) * 2 ) >  m_Bebop.ResampledV.Length)
						{
							m_resampledV.Resize(m_Bebop.ResampledV.Length);
						}else
						{
							m_resampledV.Resize( ( PreTriggerSamples + AftTriggerSamples ) * 2 );
						}
					}else
					{
						if( AftTriggerSamples * 2 > m_Bebop.ResampledV.Length)
						{
							m_resampledV.Resize(m_Bebop.ResampledV.Length );
						}else
						{
							m_resampledV.Resize( AftTriggerSamples * 2 );
						}
					}
					if(SaveData)
					{
						try
						{

							string dataFileFolder = FileUtils.GetPersonalFolder();
							dataFileFolder	=	System.IO.Path.Combine(dataFileFolder, "FSP\\data");
							if(!System.IO.Directory.Exists(dataFileFolder))
							{ System.IO.Directory.CreateDirectory(dataFileFolder);}
							System.IO.StreamWriter sw = new System.IO.StreamWriter(dataFileFolder + "\\iq_2.txt");
							// The second file records the FSP sample period, 1 / 32e6 = 31.25 ns
							// by default, because its data is at the resampled rate.
							sw.WriteLine( ( 1/FspSampleRate ).ToString() );
							int  len =m_Bebop.ResampledV.Length;
							// An odd length is trimmed by one so that only whole pairs are
							// written. For example, 2201 floats give 1100 lines.
							if (len/2*2 != len)
								len = len - 1;
							for(        int i=0; i<len/2 ;i++ )
							{
								sw.WriteLine(m_Bebop.ResampledV[2*i].ToString()+ " " +  m_Bebop.ResampledV[ 2*i+1 ].ToString() );
							}
							sw.Flush();
							sw.Close();
						}
						catch (Exception)
						{

						}
					}
					// De-interleaves the data: even (I) entries fill the first half and odd (Q)
					// entries the second. For example, [I0, Q0, I1, Q1] becomes [I0, I1, Q0, Q1].
					for (int i = 0; i < m_resampledV.Length/2; i++)
					{
						m_resampledV[i] = m_Bebop.ResampledV[2 * i];
					}
					for (int j = 0; j < m_resampledV.Length/2; j++)
					{
						m_resampledV[j + m_resampledV.Length/2] = m_Bebop.ResampledV[2 * j + 1];
					}
					ResampledV =  m_resampledV;
				}
				else
				{
					// The getter returns the segment just assigned, so the resizes act on
					// m_resampledV. It gets one -999 per requested point, or a single -999 when
					// the requested count is 0.
					ResampledV = m_resampledV;
					if (m_IQAcqHandler.AcquisitionPoints > 0)
					{
						ResampledV.Resize(m_IQAcqHandler.AcquisitionPoints);

						for (int i = 0; i < m_IQAcqHandler.AcquisitionPoints; i++)
						{
							ResampledV[i] = -999;
						}
					}
					else
					{
						ResampledV.Resize(1);
						ResampledV[0] = -999;
					}
				}
				
			}


            // A new array is given to the engine on every run, holding the same clamped count of
            // interleaved pairs copied into RawData.
            m_fspIqEngine.Data = new float[2 * AcquisitionPoints];
            for (int i = 0; i < AcquisitionPoints; i++)
            {
                float val = m_IQAcqHandler.DataFloat[2 * i];
                m_fspIqEngine.Data[2 * i] = val;
                val = m_IQAcqHandler.DataFloat[2 * i + 1];
                m_fspIqEngine.Data[2 * i + 1] = val;
            }
            m_fspIqEngine.AcquisitionPoints = AcquisitionPoints;
            m_fspIqEngine.ActualIFBW = m_IQAcqHandler.ActualIFBw;
            // The actual values from the handler are published into the variable table, whether or
            // not the engine runs below.
            m_Variables["ActualIFBW"].Value = m_IQAcqHandler.ActualIFBw;
            SampleInterval = m_IQAcqHandler.SampleInterval;
            m_Variables["ActualAcqTime"].Value = m_IQAcqHandler.ActualAcqTime;
            m_Variables["ActualAcquisitionPoints"].Value = m_IQAcqHandler.ActualAcquisitionPoints;
            m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;

            // The handler may deliver a different count than requested. That is only traced as a
            // warning, and processing continues with the actual count.
            if (m_IQAcqHandler.AcquisitionPoints != m_IQAcqHandler.ActualAcquisitionPoints)
            {
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceWarning, "AcquisitionPoints is changed", "FspIqMac");
            }
            // After an abort the engine is skipped, so no completion is raised for this run.
            if (!m_Aborted)
            {
                m_fspIqEngine.Execute();
            }
            // Waveform outputs are read from the engine immediately after Execute and stored under
            // their table keys.
            if (CurrentMeasurement == CurrentMeasCategory.WAVeform)
            {
                m_Variables["IQ_Volts"].Value = m_fspIqEngine.IQ_Volts;
                m_Variables["IQ_dBm_Avg"].Value = m_fspIqEngine.IQ_dBm_Avg;
            }
        }

		/// <summary>
		/// OnCalculationDone: Call when the m_IQEngine is completed 
		/// </summary>
		private void OnCalculationDone(object source, EventArgs args)
		{
			// Completion is forwarded only if no abort has been seen since the last SetupIqAcq
			// reset m_Aborted.
			if (!m_Aborted)
			{
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
			}
		}

        #endregion

		#region "Enumeration Constants"
		/// <summary>
		/// Selects the processing path. CCDF is the default set in ConstructVariables.
		/// </summary>
		public enum CurrentMeasCategory
		{
			CCDF,
			WAVeform,
		}

        #endregion "End of Enumeration Constants"
    }
}
