/*
 * Runs a frequency scan over one or more ranges, each a RangeParameters entry, in Fixed, Swept,
 * TimeDomain or Stepped mode. Fixed mode drives the base acquisition handler directly. The other
 * modes have SetupTask store one configured SASweepAcqHandler per range and subrange, and
 * ExecuteTask copies the chosen one into a single shared handler that carries this class's event
 * subscriptions. Partial and final data come back through DoPartialDataProcess and DoPostProcess,
 * which call UpdateDataProcess to fill shared trace buffers and a RangeResults entry per range
 * number. DoPostProcess then starts the next subrange, discrete step or FFT end-point step, or
 * raises Completed.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using Agilent.SA.MAC;
using Agilent.SA.Dsp;
using Agilent.SA.InstInterfaces;
using Agilent.SA.GPSA;
using Agilent.SA.Instrument.Shared.GpsaConstants;
using Agilent.SA.Instrument.Shared.Utils;
using Agilent.Common.MemoryManager;
using Keysight.SA.InstConfInterfaces;
using Agilent.SA.Types;
using PhysicsEnums = Agilent.SA.MAC.PhysicsEnums;
using Trace = System.Diagnostics.Trace;
using Agilent.SA.Instrument.Shared;

namespace Agilent.SA.MAC
{
	[MacEngineAttribute("Frequency Scan Measurement Class", "Measurement")]
	public class FreqScan : MacSweptMeasBase
	{
		#region Constants

		/// <summary>
		/// TRACE_NUM matches the three detector and trace slots used throughout. MAX_TRACE_POINT
		/// needs 20 buckets of OPTIMUM_BUCKET_SIZE: 19 × 200001 = 3800019 falls short of 4000001,
		/// while 20 × 200001 = 4000020 covers it. That count matches the stride of 20 in the
		/// handler keys and the 20 columns per row of _dataAmountArray.
		/// </summary>
		public static readonly int TRACE_NUM = 3;
		public static readonly int MAX_TRACE_POINT = 4000001;
		public static readonly int OPTIMUM_BUCKET_SIZE = 200001;

		/// <summary>
		/// Keys into m_Variables. The properties below read and write values under these names, and
		/// ConstructVariables registers some of them.
		/// </summary>
		public class NameStrings
		{
			public static readonly string FrequencyScan = "FrequencyScan";
			public static readonly string RangeParametersArray = "RangeParametersArray";
			public static readonly string RangeResultsArray = "RangeResultsArray";
			public static readonly string ScanType = "ScanType";
            public static readonly string OverloadChunkSteppedType = "Overload Chunk Stepped Type";
	        public static readonly string RestartOverloadChunk = "RestartOverloadChunk";
			public static readonly string StepTimeControl = "StepTimeControl";
			public static readonly string ResultTrace = "ResultTrace";
			public static readonly string NumValidPoints = "NumValidPoints";
			public static readonly string TriggerHoldoffMode = "TriggerHoldoffMode";
			public static readonly string VbwAvgType = "VbwAvgType";
			public static readonly string VbwAvgType2 = "VbwAvgType2";
			public static readonly string VbwAvgType3 = "VbwAvgType3";
			public static readonly string UncompensatedRBW = "UncompensatedRBW";
			public static readonly string PhaseNoiseOpt = "PhaseNoiseOpt";
			public static readonly string RFPresel_CalPath = "RFPresel_CalPath";
			public static readonly string RFPresel_BandLock = "RFPresel_BandLock";
			public static readonly string RFPresel_FilterTuningFrequency = "RFPresel_FilterTuningFrequency";
			public static readonly string RFPresel_DDSFrequency = "RFPresel_DDSFrequency";
		}

		#endregion

		#region MacVariables

		/// <summary>
		/// Working copy of the range list. CopyParameters rebuilds it at each setup, every later
		/// step reads it, and it is emptied when the measurement is disabled.
		/// </summary>
		private ArrayList _rangeParametersTable = new ArrayList();
		/// <summary>
		/// Results per range, keyed by the integer RangeNumber. UpdateDataProcess adds an entry the
		/// first time a range reports data.
		/// </summary>
		private Hashtable _rangeResultsTable = new Hashtable();
		/// <summary>
		/// Stored per-range handlers, keyed by rangeNumber*20 + subrange index. SetupTask creates
		/// entries on demand and reuses them on later setups until Dispose clears the table.
		/// </summary>
		private Hashtable _saSweepAcqHandlersTable = new Hashtable();
		/// <summary>
		/// Point count of each subrange, indexed [rangeNumber - 1][subrange]. The constructor gives
		/// each of the 100 rows 20 columns, so RangeNumber must lie between 1 and 100 and a range
		/// may hold at most 20 subranges.
		/// </summary>
		private int[][] _dataAmountArray = new int[100][];
		
		/// <summary>
		/// Preselector Calibration Path. Default setting is calibrated path for normal operation
		/// </summary>
		private Agilent.Physics.RFPresel_CalPathEnum _rfPreselCalPath = Agilent.Physics.RFPresel_CalPathEnum.Calibrated;

		/// <summary>
		/// Settings for one scan range as supplied through RangeParametersArray. The defaults
		/// describe 30 MHz to 300 MHz with 601 points and a 1 s sweep. Clone goes through the
		/// protected copy constructor, which copies every property, so a subclass can chain to it.
		/// </summary>
		public class RangeParameters : ICloneable 
		{
			private double _startFrequency = 30e6;
			private double _stopFrequency = 300e6;
			private Int32 _points = 601;
			private double _sweepTime = 1;
			/// <summary>
			/// ResolutionBW is applied for TimeDomain and Stepped FftBucket ranges and
			/// ResolutionBWX in all other cases. UpdateDataProcess passes both values to EMI
			/// compensation.
			/// </summary>
			private double _resolutionBW = 200.0;
			private double _resolutionBWX = 200.0;
			private double _videoBw = 200;
			/// <summary>
			/// Percent growth per step for log-spaced discrete steps. For example, 10 makes each
			/// frequency 1.1 times the previous one.
			/// </summary>
			private double _rangeLogPercent;
			private double _stepSize;
			/// <summary>
			/// Dwell time of each discrete step, and also the sweep time of the FftFallout
			/// end-point step.
			/// </summary>
			private double _stepMeasTime;
			private bool _scanPointsMode;
			private bool _scanTimeMode;
			private bool _resolutionBWMode;
			private bool _stepSizeMode;
			private bool _measTimeMode;
			private bool _autoAttenMode;
			private bool _autoPreampMode;
			private bool _stepAutoRules;
			private Int32 _rangeNumber;

            private PhysicsEnums.DetectorMode _detectorMode = PhysicsEnums.DetectorMode.Peak;
            private PhysicsEnums.DetectorMode _detector2Mode = PhysicsEnums.DetectorMode.Peak;
            private PhysicsEnums.DetectorMode _detector3Mode = PhysicsEnums.DetectorMode.Peak;

			private AverageType _vbwAvgType;
			private AverageType _vbwAvgType2;
			private AverageType _vbwAvgType3;

			private double _mechAtten = 10.0;
			private PhysicsEnums.PreAmpMode _preAmpMode;
			private RfInputPort _signalInput;

			/// <summary>
			/// Number of detector traces to acquire, up to TRACE_NUM. It is copied to the handler,
			/// and the data copy uses it to decide how many traces to read.
			/// </summary>
			private Int32 _simultaneousTraces;
			private Int32 _traceMap;
			private Int32 _traceMap2;
			private Int32 _traceMap3;
			/// <summary>
			/// Number of subranges the range is split into. SetupTask configures this many handlers
			/// and DoPostProcess walks through them in order. A value above 20 would reach into the
			/// next range's handler keys and past the 20 columns of _dataAmountArray.
			/// </summary>
			private Int32 _subrangeCount = 1;
			/// <summary>
			/// Chooses how a Stepped scan measures this range: FftBucket, FftFallout or Discrete.
			/// SetupTask may change FftFallout to Discrete when the handler reports an invalid step
			/// size.
			/// </summary>
			private ScanEngineType _steppedType;
			private bool _isAmpcorGroupBreak;
			private Int32 _ampcorRangeNum;
			private int _rangeEndPointIndex;

            public double RangeLogPercent
			{
				get{return _rangeLogPercent;}
				set{_rangeLogPercent = value;}
			}
			public bool StepAutoRules
			{
				get{return _stepAutoRules;}
				set{_stepAutoRules = value;}
			}

			public double StepSize
			{
				get{return _stepSize;}
				set{_stepSize = value;}
			}

			public double StepMeasTime
			{
				get{return _stepMeasTime;}
				set{_stepMeasTime = value;}
			}

			public bool ScanPointsMode
			{
				get{return _scanPointsMode;}
				set{_scanPointsMode = value;}
			}

			public bool ScanTimeMode
			{
				get{return _scanTimeMode;}
				set{_scanTimeMode = value;}
			}

			public Int32 RangeNumber
			{
				get{return _rangeNumber;}
				set{_rangeNumber = value;}
			}

			public double StartFrequency
			{
				get{return _startFrequency;}
				set{_startFrequency = value;}
			}
			public double StopFrequency
			{
				get{return _stopFrequency;}
				set{_stopFrequency = value;}
			}
			public double SweepTime
			{
				get{return _sweepTime;}
				set{_sweepTime = value;}
			}
			public Int32 Points
			{
				get{return _points;}
				set{_points = value;}
			}
			public double ResolutionBW
			{
				get{return _resolutionBW;}
				set{_resolutionBW = value;}
			}
			public double ResolutionBWX
			{
				get{return _resolutionBWX;}
				set{_resolutionBWX = value;}
			}
			public double VideoBandwidth
			{
				get{return _videoBw;}
				set{_videoBw = value;}
			}
			public bool ResolutionBWMode
			{
				get{return _resolutionBWMode;}
				set{_resolutionBWMode = value;}
			}
			
			public bool StepSizeMode
			{
				get{return _stepSizeMode;}
				set{_stepSizeMode = value;}
			}

			public bool MeasTimeMode
			{
				get{return _measTimeMode;}
				set{_measTimeMode = value;}
			}
			
			public bool AutoAttenuationMode
			{
				get{return _autoAttenMode;}
				set{_autoAttenMode = value;}
			}
			
			public bool AutoPreampMode
			{
				get{return _autoPreampMode;}
				set{_autoPreampMode = value;}
			}

			public PhysicsEnums.DetectorMode DetectorMode
			{
				get{return _detectorMode;}
				set{_detectorMode = value;}
			}

			public PhysicsEnums.DetectorMode Detector2Mode
			{
				get{return _detector2Mode;}
				set{_detector2Mode = value;}
			}

			public PhysicsEnums.DetectorMode Detector3Mode
			{
				get{return _detector3Mode;}
				set{_detector3Mode = value;}
			}

			public AverageType VbwAvgType
			{
				get{return _vbwAvgType;}
				set{_vbwAvgType = value;}
			}

			public AverageType VbwAvgType2
			{
				get{return _vbwAvgType2;}
				set{_vbwAvgType2 = value;}
			}
			
			public AverageType VbwAvgType3
			{
				get{return _vbwAvgType3;}
				set{_vbwAvgType3 = value;}
			}
			
			public double MechAttenuation
			{
				get{return _mechAtten;}
				set{_mechAtten = value;}
			}
			
			public PhysicsEnums.PreAmpMode PreAmpMode
			{
				get{return _preAmpMode;}
				set{_preAmpMode = value;}
			}

			public RfInputPort SignalInput
			{
				get{return _signalInput;}
				set{_signalInput = value;}
			}

			public Int32 SimultaneousTraces
			{
				get{return _simultaneousTraces;}
				set{_simultaneousTraces = value;}
			}

			public Int32 TraceMap
			{
				get{return _traceMap;}
				set{_traceMap = value;}
			}

			public Int32 TraceMap2
			{
				get{return _traceMap2;}
				set{_traceMap2 = value;}
			}

			public Int32 TraceMap3
			{
				get{return _traceMap3;}
				set{_traceMap3 = value;}
			}

			public Int32 SubrangeCount
			{
				get{return _subrangeCount;}
				set{_subrangeCount = value;}
			}

			public ScanEngineType SteppedType
			{
				get{return _steppedType;}
				set{_steppedType = value;}
			}

			public bool IsAmpCorGroupBreak
			{
				get{return _isAmpcorGroupBreak;}
				set{_isAmpcorGroupBreak = value;}
			}

			public Int32 AmpCorRangeNum
			{
				get{return _ampcorRangeNum;}
				set{_ampcorRangeNum = value;}
			}

			public int RangeEndPointIndex
			{
				get { return _rangeEndPointIndex; }
				set { _rangeEndPointIndex = value; }
			}

			public RangeParameters()
			{}

			protected RangeParameters(RangeParameters original)
			{
				this.RangeLogPercent = original.RangeLogPercent;
				this.StepAutoRules = original.StepAutoRules;
				this.StepSize = original.StepSize;
				this.StepMeasTime = original.StepMeasTime;
				this.ScanPointsMode = original.ScanPointsMode;
				this.ScanTimeMode = original.ScanTimeMode;
				this.RangeNumber = original.RangeNumber;
				this.StartFrequency = original.StartFrequency;
				this.StopFrequency = original.StopFrequency;
				this.SweepTime = original.SweepTime;
				this.Points = original.Points;
				this.ResolutionBW = original.ResolutionBW;
				this.ResolutionBWX = original.ResolutionBWX;
				this.VideoBandwidth = original.VideoBandwidth;

				this.ResolutionBWMode = original.ResolutionBWMode;
				this.StepSizeMode = original.StepSizeMode;
				this.MeasTimeMode = original.MeasTimeMode;
				this.AutoAttenuationMode = original.AutoAttenuationMode;
				this.AutoPreampMode = original.AutoPreampMode;
				this.DetectorMode = original.DetectorMode;
				this.Detector2Mode = original.Detector2Mode;
				this.Detector3Mode = original.Detector3Mode;
				this.VbwAvgType = original.VbwAvgType;
				this.VbwAvgType2 = original.VbwAvgType2;
				this.VbwAvgType3 = original.VbwAvgType3;
				this.MechAttenuation = original.MechAttenuation;
				this.PreAmpMode = original.PreAmpMode;
				this.SignalInput = original.SignalInput;
				
				this.SimultaneousTraces = original.SimultaneousTraces;
				this.TraceMap = original.TraceMap;
				this.TraceMap2 = original.TraceMap2;
				this.TraceMap3 = original.TraceMap3;
				this.SubrangeCount = original.SubrangeCount;	

				this.SteppedType = original.SteppedType;

				this.IsAmpCorGroupBreak = original.IsAmpCorGroupBreak;
				this.AmpCorRangeNum = original.AmpCorRangeNum;
				this.RangeEndPointIndex = original.RangeEndPointIndex;
			}

      virtual public object Clone()
			{
				return new RangeParameters(this);
			}
		}

		/// <summary>
		/// Result of one range. ValidPoints counts the points filled so far, including those of
		/// earlier subranges. ResultTrace holds up to TRACE_NUM traces, which UpdateDataProcess
		/// assigns from the shared compensation buffers or from the stepped traces.
		/// </summary>
		public class RangeResults
		{
			private Int32 _rangeNumber;
			/// <summary>
			/// Starts at 601, the same as the default RangeParameters point count, until
			/// UpdateDataProcess sets it.
			/// </summary>
			private Int32 _validPoints = 601;
			private ArraySegmentEx<float>[] _resultTrace = new ArraySegmentEx<float>[TRACE_NUM];

			public Int32 RangeNumber
			{
				get{return _rangeNumber;}
				set{_rangeNumber = value;}
			}

			public Int32 ValidPoints
			{
				get{return _validPoints;}
				set{_validPoints = value;}
			}

			public ArraySegmentEx<float>[] ResultTrace
			{
				get{return _resultTrace;}
				set{_resultTrace = value;}
			}
		}

		#endregion
		#region Public Properties
		
		/// <summary>
		/// Fixed uses the base class's acquisition handler, while the other modes use per-range
		/// handlers. TimeDomain is a swept setup forced onto FFT acquisition, and its data skips
		/// amplitude compensation.
		/// </summary>
		public enum ScanType {Fixed, Swept, Stepped, TimeDomain};

		/// <summary>
		/// The setter writes both the variable and the cached field, but the getter returns only
		/// the field. UpdateDataProcess also updates that field in Fixed mode without touching the
		/// variable.
		/// </summary>
		[CategoryAttribute("FreqScan Parameters")]
		public int NumValidPoints
		{
			get {return _numValidPoints;}                
			set { m_Variables[NameStrings.NumValidPoints].Value = value;
				_numValidPoints = value;
			}
		}

		[CategoryAttribute("FreqScan Parameters")]
		public bool TriggerDelayMode
		{
			get {return (bool)m_Variables["TriggerDelayState"].Value;}                
			set { m_Variables["TriggerDelayState"].Value = value;}
		}

		[CategoryAttribute("FreqScan Parameters")]
		public double AutoTriggerTime
		{
			get {return (double)m_Variables["AutoTriggerTime"].Value;}                
			set { m_Variables["AutoTriggerTime"].Value = value;}
		}

		[CategoryAttribute("FreqScan Parameters")]
		public bool AutoTriggerMode
		{
			get {return (bool)m_Variables["AutoTrigger"].Value;}                
			set { m_Variables["AutoTrigger"].Value = value;}
		}


		[CategoryAttribute("FreqScan Parameters")]
		public double FrameTrigPeriod
		{
			get {return (double)m_Variables["FrameTriggerPeriod"].Value;}
			set { m_Variables["FrameTriggerPeriod"].Value = value;}
		}

		[CategoryAttribute("FreqScan Parameters")]
		public double FrameTrigOffsetOnce
		{
			get {return (double)m_Variables["FrameTrigOffsetOnce"].Value;}
			set { m_Variables["FrameTrigOffsetOnce"].Value = value;}
		}

		[CategoryAttribute("FreqScan Parameters")]
		public PhysicsEnums.PeriodTrigSyncSource FrameTrigSync
		{
			get {return (PhysicsEnums.PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value;}
			set { m_Variables["FrameTriggerSync"].Value = value;}
		}

		/// <summary>
		/// The setter keeps _scanType in step with the variable. SetupTask, ExecuteTask and the
		/// data handlers branch on _scanType, so writing the variable directly would leave the
		/// cached mode stale.
		/// </summary>
		[CategoryAttribute("FreqScan Parameters")]
		public ScanType ScanMode
		{
			get {return (ScanType)m_Variables[NameStrings.ScanType].Value;}
			set { m_Variables[NameStrings.ScanType].Value = value;
				_scanType = value;
			}
		}

		/// <summary>
		/// Uses the same variable-plus-field pattern as ScanMode. _stepTimeControl decides two
		/// things: in SetupTask, whether the FftFallout span follows the step size, and in
		/// DoPostProcess, whether a second end-point step runs.
		/// </summary>
		[CategoryAttribute("FreqScan Parameters")]
		public StepTimeControl StepTimeControl
		{
			get {return (StepTimeControl)m_Variables[NameStrings.StepTimeControl].Value;}
			set { m_Variables[NameStrings.StepTimeControl].Value = value;
				_stepTimeControl = value;
			}
		}
		/// <summary>
		/// Each of the four preselector properties also caches its value in a field. The Fixed
		/// branch of SetupTask copies those fields into m_AcqHandler, while SetParameters reads the
		/// properties.
		/// </summary>
		[CategoryAttribute("FreqScan Parameters")]
		public Agilent.Physics.RFPresel_CalPathEnum RFPresel_CalPath
		{
			get { return (Agilent.Physics.RFPresel_CalPathEnum)m_Variables[NameStrings.RFPresel_CalPath].Value; }
			set { m_Variables[NameStrings.RFPresel_CalPath].Value = value;
				_rfPreselCalPath = value;
			}
		}

		[CategoryAttribute("FreqScan Parameters")]
		public RFPreselBandLock RFPresel_BandLock
		{
			get { return (RFPreselBandLock)m_Variables[NameStrings.RFPresel_BandLock].Value; }
			set { m_Variables[NameStrings.RFPresel_BandLock].Value = value;
				_rfPreselBandLock = value;
			}
		}

		[CategoryAttribute("FreqScan Parameters")]
		public double RFPresel_FilterTuningFrequency
		{
			get { return (double)m_Variables[NameStrings.RFPresel_FilterTuningFrequency].Value; }
			set { m_Variables[NameStrings.RFPresel_FilterTuningFrequency].Value = value;
				_rfPreselFilterTuningFreq = value;
			}
		}

		[CategoryAttribute("FreqScan Parameters")]
		public double RFPresel_DDSFrequency
		{
			get { return (double)m_Variables[NameStrings.RFPresel_DDSFrequency].Value; }
			set { m_Variables[NameStrings.RFPresel_DDSFrequency].Value = value;
				_rfPreselDdsFreq = value;
			}
		}

		#region Result Trace

		public ArraySegmentEx<float>[] ResultTrace
		{
			get{return (ArraySegmentEx<float>[])m_Variables[NameStrings.ResultTrace].Value;}
			set{m_Variables[NameStrings.ResultTrace].Value = value;}
		}

		[CategoryAttribute("FreqScan Results")]
		public Hashtable RangeResultsTable
		{
			get{return (Hashtable)m_Variables[NameStrings.RangeResultsArray].Value;}
			set{m_Variables[NameStrings.RangeResultsArray].Value = value;}
		}
		[CategoryAttribute("FreqScan Parameters")]
		public int SimultaneousTraces
		{
			get{return (int)m_Variables["SimultaneousTraces"].Value;}
			set{m_Variables["SimultaneousTraces"].Value = value;}
		}

		[CategoryAttribute("FreqScan Parameters")]
		public bool EMIDetInitialSettlingMode
		{
			get{return (bool)m_Variables["EMIDetInitialSettlingMode"].Value;}
			set{m_Variables["EMIDetInitialSettlingMode"].Value = value;}
		}

		[CategoryAttribute("FreqScan Parameters")]
		public AverageType VbwAvgType
		{
			get{return (AverageType)m_Variables[NameStrings.VbwAvgType].Value;}
			set{m_Variables[NameStrings.VbwAvgType].Value = value;}
		}

		[CategoryAttribute("FreqScan Parameters")]
		public AverageType VbwAvgType2
		{
			get{return (AverageType)m_Variables[NameStrings.VbwAvgType2].Value;}
			set{m_Variables[NameStrings.VbwAvgType2].Value = value;}
		}

		[CategoryAttribute("FreqScan Parameters")]
		public AverageType VbwAvgType3
		{
			get{return (AverageType)m_Variables[NameStrings.VbwAvgType3].Value;}
			set{m_Variables[NameStrings.VbwAvgType3].Value = value;}
		}

		[CategoryAttribute("FreqScan Parameters")]
		public ArrayList RangeParametersArray
		{
			get{return (ArrayList)m_Variables[NameStrings.RangeParametersArray].Value;}
			set{m_Variables[NameStrings.RangeParametersArray].Value = value;}
		}

		/// <summary>
		/// A plain field, not a variable. SetupTask passes it to the FFT sweep engine for
		/// TimeDomain and Stepped FftBucket ranges.
		/// </summary>
		[CategoryAttribute("FreqScan Parameters")]
		public double PercentOverlap
		{
			get{return _percentOverlap;}
			set{ _percentOverlap = value;}
		}

		/// <summary>
		/// Position in _rangeParametersTable, not a RangeNumber, of the range that ExecuteTask
		/// runs. It also indexes _physicsStepIncompleteSpan.
		/// </summary>
		public int IndexToExecute
		{
			get{return _indexToExecute;}
			set{_indexToExecute = value;}
		}

		/// <summary>
		/// Current subrange of the running range. DoPostProcess advances it and resets it to zero
		/// after the last one.
		/// </summary>
		public int SubrangeToExecute
		{
			get{return _subrangeToExecute;}
			set{_subrangeToExecute = value;}
		}

		private AnalogDemodListen _analogDemod = null;

        public AnalogDemodListen AnalogDemod {
            get { return _analogDemod; }
        }

		[CategoryAttribute("Phase Noise Optimization")]
		public int PhaseNoiseOpt
		{
			get{return (int)m_Variables["PhaseNoiseOpt"].Value;}
			set{m_Variables["PhaseNoiseOpt"].Value = value;}
		}

		[CategoryAttribute("FreqScan Results")]
		public Hashtable StatusBits
		{
			get{return (Hashtable)m_Variables["StatusBits"].Value;}
		}

		public Hashtable SASweepAcqHandlers
		{
			get{return _saSweepAcqHandlersTable;}
		}

		#endregion
		#endregion

		public FreqScan() : base()
		{
            // Tune-and-listen demodulation is built on the SA physics request factory obtained
            // from the service provider, cast to the concrete PhysicsRequestFactory type.
            var requestFactories = InstrumentServiceProvider.GetService<IPhysicsRequestFactories>();
            var physicsRequestFactory = (Agilent.Physics.PhysicsRequestFactory)requestFactories.SAPhysicsRequestFactory;
            _analogDemod = new AnalogDemodListen(physicsRequestFactory);

			// The five delegates are created once and kept in fields. CreateSaSweepAcqHandler
			// subscribes them, and Dispose must unsubscribe these same instances.
			_saSweepAcqNewdataEventHandler = EventHandlerFactory.Create(new EventHandler(this.OnNewDataReady), true);
			_saSweepAcqCompletedEventHandler = EventHandlerFactory.Create(new EventHandler(this.OnAcqDone), true);
			_saSweepAcqAbortedEventHandler = EventHandlerFactory.Create(new EventHandler(this.SafeInvokeAbortedEvent), true);
			_saSweepAcqADCOverloadEventHandler = EventHandlerFactory.Create(new EventHandler(this.OnADCOverload), true);
			_saSweepAcqRFPreselOverloadEventHandler = EventHandlerFactory.Create(new EventHandler(this.OnRFPreselOverload), true);

			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Constructor FreqScan()", "FreqScanMac");

			// Gives each of the 100 range rows 20 subrange slots, matching the handler-key stride.
			for(int i=0; i < 100; i++)
			{
				_dataAmountArray[i] = new int[20];	
			}
		}

		/// <summary>
		/// Registers this class's variables with their starting values: power averaging for all
		/// three VBW average types, EMI initial settling on, phase noise option 1, and a null
		/// StatusBits until UpdateDataProcess stores the first status.
		/// </summary>
		protected override void ConstructVariables()
		{
			base.ConstructVariables();

			m_Variables.Add(NameStrings.RangeParametersArray, _rangeParametersTable);
			m_Variables.Add(NameStrings.RangeResultsArray, _rangeResultsTable);
			m_Variables.Add(NameStrings.ScanType, _scanType);
			m_Variables.Add(NameStrings.StepTimeControl, _stepTimeControl);
			m_Variables.Add(NameStrings.ResultTrace, _traceResults);
			m_Variables.Add(NameStrings.NumValidPoints, _numValidPoints);
			m_Variables.Add("StatusBits", null);
			m_Variables.Add(NameStrings.VbwAvgType, Agilent.SA.GPSA.AverageType.Power);
			m_Variables.Add(NameStrings.VbwAvgType2, Agilent.SA.GPSA.AverageType.Power);
			m_Variables.Add(NameStrings.VbwAvgType3, Agilent.SA.GPSA.AverageType.Power);
			m_Variables.Add("EMIDetInitialSettlingMode", true);
			m_Variables.Add(NameStrings.PhaseNoiseOpt, 1);
			m_Variables.Add(NameStrings.RFPresel_BandLock, _rfPreselBandLock);
			m_Variables.Add(NameStrings.RFPresel_CalPath, _rfPreselCalPath);
			m_Variables.Add(NameStrings.RFPresel_DDSFrequency, _rfPreselDdsFreq);
			m_Variables.Add(NameStrings.RFPresel_FilterTuningFrequency, _rfPreselFilterTuningFreq);
		}

		/// <summary>
		/// Each trace buffer is allocated through AllocSegment with MAX_TRACE_POINT and then cut
		/// back to zero length, so buffers start empty. Missing segments are created first because
		/// the segment arrays start filled with null.
		/// </summary>
		protected override void OnAllocateArraySegments(object sender, EventArgs args)
		{
			base.OnAllocateArraySegments(sender, args);

			for(int i = 0; i < TRACE_NUM; i++)
			{
				if(_compensatedResult[i] == null)
				{
					_compensatedResult[i] = new ArraySegmentEx<float>();
				}
				if(_traceResults[i] == null)
				{
					_traceResults[i] = new ArraySegmentEx<float>();
				}

				AllocSegment(_compensatedResult[i], MAX_TRACE_POINT).Resize(0);
				AllocSegment(_traceResults[i], MAX_TRACE_POINT).Resize(0);

			}
			AllocSegment(_stepFreq, MAX_TRACE_POINT).Resize(0);
			AllocSegment(_traceStepped, MAX_TRACE_POINT).Resize(0);
			AllocSegment(_traceStepped2, MAX_TRACE_POINT).Resize(0);
			AllocSegment(_traceStepped3, MAX_TRACE_POINT).Resize(0);

		}

		/// <summary>
		/// Enabling prepares resources. Disabling releases them and also empties the working range
		/// list and the results table.
		/// </summary>
		public override bool Enabled
		{
			get{ return base.Enabled;}
			set
			{
				base.Enabled = value;
				if(value)
				{
					PrepareResources();
				}
				else
				{
					ReleaseResources();
					_rangeParametersTable.Clear();
					_rangeResultsTable.Clear();
				}
			}
		}

		/// <summary>
		/// Returns each trace buffer to zero length, forces the tune-and-listen demodulator off,
		/// and re-enables the shared handler if SetupTask has already created it. Per-range
		/// handlers disabled by ReleaseResources are not re-enabled here.
		/// </summary>
		public override void PrepareResources()
		{
			base.PrepareResources();
			for(int i = 0; i < TRACE_NUM; i++)
			{
				_compensatedResult[i].Resize(0);
				_traceResults[i].Resize(0);
			}
			_stepFreq.Resize(0);
			_traceStepped.Resize(0);
			_traceStepped2.Resize(0);
			_traceStepped3.Resize(0);
			_analogDemod.ForceOffState();

			if(_saSweepAcqHandler != null)
			{
				_saSweepAcqHandler.Enabled = true;
			}
		}

		/// <summary>
		/// Stops an active tune-and-listen session, then disables the shared handler and every
		/// stored per-range handler, skipping null entries.
		/// </summary>
		public override void ReleaseResources()
		{
			base.ReleaseResources();
			//Abort Tune/Listen test if happing
			if(_analogDemod != null && _analogDemod.Active)
			{
				_analogDemod.Abort();
			}

			if(_saSweepAcqHandler != null)
			{
				_saSweepAcqHandler.Enabled = false;
			}

			if(_saSweepAcqHandlersTable != null)
			{
				foreach(DictionaryEntry kvp in _saSweepAcqHandlersTable)
				{
					SASweepAcqHandler aHandler = (SASweepAcqHandler)kvp.Value;
					if(aHandler != null)
					{
						aHandler.Enabled = false;
					}
				}
			}
		}

        /// <summary>
        /// Picks the LO mode for the range covered by the base center and span, then derives the
        /// phase noise option from that mode. For example, center 1 GHz with span 200 MHz gives 900
        /// MHz to 1.1 GHz. Within this class, only the Fixed branch of SetupTask calls it.
        /// </summary>
        protected override void SetPhysicsParams() {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetPhysicsParams", "ChannelPowerMac");
			base.SetPhysicsParams();
            double minRfFreq = this.CenterFrequency - this.Span/2.0;
			double maxRfFreq = this.CenterFrequency + this.Span/2.0;
            m_AcqHandler.LoMode = Utilities.GetLoMode(minRfFreq, maxRfFreq, AcquisitionTech.Swept, this.PlatformDatabase);
		    m_AcqHandler.PhaseNoiseOpt = Utilities.GetPhaseNoiseOption(m_AcqHandler.LoMode);
		}

		protected override void SetupTask()
		{
			// A new run starts at the first subrange with no output offset. _indexToExecute is
			// left as callers set it.
			_subrangeOffset = 0;
			_subrangeToExecute = 0;

			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "FreqScanMac");
			// Must come before everything below. Each branch reads the rebuilt
			// _rangeParametersTable, and the trigger fields cached here feed the FftFallout
			// end-point step.
			CopyParameters();

			// Created here, before the range loops, because SetParameters also writes ampcor group
			// settings to the shared handler.
			CreateSaSweepAcqHandler();
			if(_scanType == ScanType.Swept || _scanType == ScanType.TimeDomain)
			{
				SetPhysicsIOParams();
				#region Swept
				for(int i=0; i < _rangeParametersTable.Count; i++)
				{
					RangeParameters rangeParameters = (RangeParameters)_rangeParametersTable[i];
					int rangeNumber = rangeParameters.RangeNumber;
					for(int j = 0; j < rangeParameters.SubrangeCount; j++)
					{
						// Handlers are keyed by rangeNumber*20 + subrange, so the keys stay unique
						// while a range has at most 20 subranges.
						var handler = ((SASweepAcqHandler)_saSweepAcqHandlersTable[rangeNumber*20 + j]);

						// A missing handler is created with 40001 buckets and double data. An
						// existing one is reconfigured, so repeated setups reuse it.
						if (handler == null)
						{
						    handler = new SASweepAcqHandler(PhysicsServerLocation, 40001, PhysicsEnums.DataFormatSwept.Double, false);
							_saSweepAcqHandlersTable.Add(rangeNumber*20 + j, handler);
						}
						SetParameters(handler, _rangeParametersTable[i] as RangeParameters);
						//2013.06.17 FreqScan sweeptime calculation error fix.
						_dataAmountArray[rangeNumber-1][j] = j == rangeParameters.SubrangeCount -1 ? GetLastSubrangePoint(rangeParameters.Points) : OPTIMUM_BUCKET_SIZE;															
						// fix for the issue#941. SA X-Series: FreqScan Sweep Time Configuration wrong value
						//The Sweep time of RbbParams needs to be corrected due to bucket management.
						handler.SweepTime = (_dataAmountArray[rangeNumber - 1][j] / (double)rangeParameters.Points) * rangeParameters.SweepTime;		

						// Each subrange's sweep time is the range's sweep time scaled by its share
						// of the points. Example: Points 450003 with SubrangeCount 3 gives
						// subranges of 200001, 200001 and 50001 points. With SweepTime 1 s, the
						// first two then get about 0.444 s each and the last about 0.111 s.
						double startFreq = rangeParameters.StartFrequency;
						double stopFreq = rangeParameters.StopFrequency;
						double span = stopFreq - startFreq;

						//fix for the issue #864.
						//Center and Span of APIB folders are not set correctly
						if(rangeParameters.SubrangeCount != 1)
						{
							// For a split range, start and stop are placed by point index along
							// the whole range. With Points 450003 and three subranges, subrange 0
							// covers points 0 to 200000 and subrange 1 covers 200001 to 400001.
							// Subrange 2 covers 400002 to 450002, the last point, so its stop
							// equals the range stop. The count of earlier points assumes every
							// earlier subrange holds a full bucket.
							int totalFormerSubRangePoint = j != 0 ? _dataAmountArray[rangeNumber-1][j-1] + ((j-1)*OPTIMUM_BUCKET_SIZE) : 0;
							int totalCurrentSubRangePoint = _dataAmountArray[rangeNumber-1][j] + j * OPTIMUM_BUCKET_SIZE - 1;

							startFreq = ((double)(totalFormerSubRangePoint) / (rangeParameters.Points - 1)) * span + rangeParameters.StartFrequency;
							stopFreq = ((double)(totalCurrentSubRangePoint) / (rangeParameters.Points - 1)) * span + rangeParameters.StartFrequency;
							span = stopFreq - startFreq;
						}

						handler.CenterFrequency = span / 2.0 + startFreq;
						handler.Span = span;
						// TimeDomain forces FFT acquisition in manual sweep mode. The FFT width
						// comes from the range start and the number of FFTs from this subrange's
						// span.
						if(_scanType == ScanType.TimeDomain)
						{
							handler.SweepModeAuto = false;
							handler.SweepEngine.AllowFft = true;
							handler.SweepEngine.Inputs.AutoTech = false;
							handler.SweepEngine.Inputs.AcquisitionTech = AcquisitionTech.FFT;
							handler.SweepEngine.Inputs.PercentOverlap = _percentOverlap;
							handler.SweepEngine.Inputs.StepSize= rangeParameters.StepSize;

							SetFftWidthAndSpan(handler, rangeParameters.StartFrequency, span);
						}
					}
				}
				#endregion
				IoSettings.Dirty = false;
			}
			else if(_scanType == ScanType.Stepped)
			{
				SetPhysicsIOParams();
				#region StepType
				// One entry per range, indexed like _rangeParametersTable. FftFallout stores the
				// span of its main acquisition here so UpdateDataProcess can restore it after the
				// end-point step.
				_physicsStepIncompleteSpan = new double[_rangeParametersTable.Count];

				for(int i = 0; i < _rangeParametersTable.Count; i++)
				{
					RangeParameters rangeParametersObj = (RangeParameters)_rangeParametersTable[i];
					int rangeNumber = rangeParametersObj.RangeNumber;
					// FFT-based stepped ranges are split into subranges like swept ones. Discrete
					// ranges use one zero-span handler and are stepped point by point from
					// ExecuteTask.
					if(rangeParametersObj.SteppedType == ScanEngineType.FftBucket || rangeParametersObj.SteppedType == ScanEngineType.FftFallout)
					{
						#region StepType::Spectrum
						for(int j = 0; j < rangeParametersObj.SubrangeCount; j++)
						{
							var handler = ((SASweepAcqHandler)_saSweepAcqHandlersTable[rangeNumber*20 + j]);

							if (handler == null)
							{
							    handler = new SASweepAcqHandler(PhysicsServerLocation, 40001, PhysicsEnums.DataFormatSwept.Double, false);
								_saSweepAcqHandlersTable.Add(rangeNumber*20 + j, handler);
							}
							SetParameters(handler, rangeParametersObj);
							//2013.06.17 FreqScan sweeptime calculation error fix.
							_dataAmountArray[rangeNumber-1][j] = j == rangeParametersObj.SubrangeCount -1 ? GetLastSubrangePoint(rangeParametersObj.Points) : OPTIMUM_BUCKET_SIZE;
							// fix for the issue#941. SA X-Series: FreqScan Sweep Time Configuration wrong value
							//The Sweep time of RbbParams needs to be corrected due to bucket management.
							handler.SweepTime = (_dataAmountArray[rangeNumber - 1][j] / (double)rangeParametersObj.Points) * rangeParametersObj.SweepTime;
							double startFreq = rangeParametersObj.StartFrequency;
							double stopFreq = rangeParametersObj.StopFrequency;
							double span = stopFreq - startFreq;
							//fix for the issue #860.
							//Finer resolution and But coarse sweep
							if(this._stepTimeControl == StepTimeControl.PointSpacing)
							{
								// With PointSpacing, the FFT span follows the step size instead of
								// running from start to stop. The step is capped at stop minus
								// start and multiplied by Points - 1 when Points exceeds 2.
								// Example: step 1 MHz, 5 points, start 10 MHz and stop 13.5 MHz
								// give a span of 4 MHz.
								double spanTemp = rangeParametersObj.StepSize > (rangeParametersObj.StopFrequency - rangeParametersObj.StartFrequency) ?
									rangeParametersObj.StopFrequency - rangeParametersObj.StartFrequency :
									rangeParametersObj.StepSize;
								if(rangeParametersObj.Points > 2)
								{
									span = spanTemp * (rangeParametersObj.Points - 1);
								}
								else
								{
									span = spanTemp;
								}
							}

							if(rangeParametersObj.SubrangeCount != 1)
							{
								int totalFormerSubRangePoint = j != 0 ? _dataAmountArray[rangeNumber-1][j-1] + ((j-1)*OPTIMUM_BUCKET_SIZE) : 0;
								int totalCurrentSubRangePoint = _dataAmountArray[rangeNumber-1][j] + j * OPTIMUM_BUCKET_SIZE - 1;

								startFreq = ((double)(totalFormerSubRangePoint) / (rangeParametersObj.Points - 1)) * span + rangeParametersObj.StartFrequency;
								stopFreq = ((double)(totalCurrentSubRangePoint) / (rangeParametersObj.Points - 1)) * span + rangeParametersObj.StartFrequency;
								span = stopFreq - startFreq;
							}

							handler.CenterFrequency = span / 2.0 + startFreq;
							handler.Span = span;
							// FftBucket uses FFT acquisition like TimeDomain, and also turns on
							// preselector step mode.
							if(rangeParametersObj.SteppedType == ScanEngineType.FftBucket)
							{
								handler.SweepModeAuto = false;
								handler.SweepEngine.AllowFft = true;
								handler.SweepEngine.Inputs.AutoTech = false;
								handler.SweepEngine.Inputs.AcquisitionTech = AcquisitionTech.FFT;
								handler.SweepEngine.Inputs.PercentOverlap = _percentOverlap;
								handler.SweepEngine.Inputs.StepSize= rangeParametersObj.StepSize;

								handler.RfPreselStepMode = true;

								SetFftWidthAndSpan(handler, rangeParametersObj.StartFrequency, span);
							}
							else if(rangeParametersObj.SteppedType == ScanEngineType.FftFallout)
							{
                                // For FftFallout, the handler is enabled, set up and previewed
                                // here so its InvalidStepSize verdict is known before any data is
                                // taken.
                                if (!handler.Enabled)
                                {
                                    handler.Enabled = true;
                                }
								handler.Setup();
								handler.PreviewSettings();
								if(handler.InvalidStepSize)
								{
									//Change to Discrete
									rangeParametersObj.SteppedType = ScanEngineType.Discrete;
									// Leaves the subrange loop. Because SteppedType is now
									// Discrete, the block below configures this range's zero-span
									// handler under the subrange-0 key.
									break;
								}
								else
								{
									// State 0 means the main FFT acquisition is next. The span is
									// kept for the restore after the end-point step.
									// _physicsStepCompleted is a single field shared by all
									// ranges.
									_physicsStepCompleted = 0;
									_physicsStepIncompleteSpan[i] = span;
								}
							}
						}
						#endregion
					}
					
					// Discrete ranges, including those just switched from FftFallout, measure one
					// frequency at a time with zero span. SetupFrequency later retunes the shared
					// handler for each point.
					if(rangeParametersObj.SteppedType == ScanEngineType.Discrete)
					{
						#region StepType::NORMAL
						var handler = ((SASweepAcqHandler)_saSweepAcqHandlersTable[rangeNumber*20]);

						if (handler == null)
						{
						    handler = new SASweepAcqHandler(PhysicsServerLocation, 40001, PhysicsEnums.DataFormatSwept.Double, false);
							_saSweepAcqHandlersTable.Add(rangeNumber*20, handler);
						}
						SetParameters(handler, rangeParametersObj);

						handler.Span = 0;
						handler.CenterFrequency = rangeParametersObj.StartFrequency;
                        // When any active detector is QuasiPeak, RmsAverage or EmiAverage, the
                        // dwell is held to at least 0.01 s. For example, 0.002 s becomes 0.01 s.
                        if (AnyEMIDetectorTurnedOn(rangeParametersObj))
                        {
                            handler.SweepTime = Math.Max(rangeParametersObj.StepMeasTime, 0.01);
                        }
                        else
                        {
                            handler.SweepTime = rangeParametersObj.StepMeasTime;
                        }
						// The LO mode is chosen for the start frequency alone, as a single
						// zero-span point.
						handler.LoMode = Utilities.GetLoMode(rangeParametersObj.StartFrequency, rangeParametersObj.StartFrequency, AcquisitionTech.Swept, this.PlatformDatabase);
						handler.PhaseNoiseOpt = Utilities.GetPhaseNoiseOption(handler.LoMode);
						#endregion
					}
				}
				#endregion
			}
			else
			{
				SetPhysicsIOParams();
				#region Stop
				// Fixed mode configures the base handler m_AcqHandler directly instead of using
				// per-range handlers.
				if(m_AcqHandler != null)
				{
					SetPhysicsParams();

					m_AcqHandler.UpdateSweepingState = false;
					m_AcqHandler.SkipPhysicsCompleteADCOverload = true;
					m_AcqHandler.UpdateInterval = 0.1;
					m_AcqHandler.UseArraySegmentEx = true;
					m_AcqHandler.SweepEngine.AlwaysReallocOnResize = false;
					m_AcqHandler.EMIDetInitialSettlingMode = EMIDetInitialSettlingMode;
					m_AcqHandler.VbwAvgType = VbwAvgType;
					m_AcqHandler.VbwAvgType2 = VbwAvgType2;
					m_AcqHandler.VbwAvgType3 = VbwAvgType3;
					m_AcqHandler.RfPreselStepMode = false;
					m_AcqHandler.RfPresel_BandLock = _rfPreselBandLock;
					m_AcqHandler.RfPresel_CalPath = _rfPreselCalPath;
					m_AcqHandler.RFPresel_DDSFrequency = _rfPreselDdsFreq;
					m_AcqHandler.RFPresel_FilterTuningFrequency = _rfPreselFilterTuningFreq;					
					// BEGIN. update for Ampcor/MaintAmpcor
					AmpcorHandler.SetTo	(m_AcqHandler.SweepEngine.AmpcorHandler);
					// The ampcor tables read back the handler's center, span and point count, so
					// they must follow the settings above.
					m_AcqHandler.SweepEngine.AmpcorHandler.SetCenterFreqAll(m_AcqHandler.CenterFrequency);
					m_AcqHandler.SweepEngine.AmpcorHandler.SetSpanAll(m_AcqHandler.Span);
					m_AcqHandler.SweepEngine.AmpcorHandler.SetNumPointsAll(m_AcqHandler.DataAmount);
					
					MPAdapterAmpcorHandler.SetTo(m_AcqHandler.SweepEngine.MPAdapterAmpcorHandler);
					m_AcqHandler.SweepEngine.MPAdapterAmpcorHandler.SetCenterFreqAll(m_AcqHandler.CenterFrequency);
					m_AcqHandler.SweepEngine.MPAdapterAmpcorHandler.SetSpanAll(m_AcqHandler.Span);
					m_AcqHandler.SweepEngine.MPAdapterAmpcorHandler.SetNumPointsAll(m_AcqHandler.DataAmount);
					// The ten ampcor group handlers are updated the same way.
					for(Int32 index = 0; index < 10; index++)
					{
						AmpcorGroupHandler[index].SetTo(m_AcqHandler.SweepEngine.AmpcorGroupHandler[index]);
						m_AcqHandler.SweepEngine.AmpcorGroupHandler[index].SetCenterFreqAll(m_AcqHandler.CenterFrequency);
						m_AcqHandler.SweepEngine.AmpcorGroupHandler[index].SetSpanAll(m_AcqHandler.Span);
						m_AcqHandler.SweepEngine.AmpcorGroupHandler[index].SetNumPointsAll(m_AcqHandler.DataAmount);
					}
					// END. update for Ampcor/MaintAmpcor

					m_AcqHandler.VbwAvgTypeAuto = false;
                    // Setup runs last so that it sees every setting above.
                    m_AcqHandler.Setup();
				}
				#endregion
				IoSettings.Dirty = false;
			}
			// BEGIN. update for ampcor functions
			_analogDemod.AnalogOutConflict = ((ISAInputOutputProperties)IoSettings).AnalogOutConflict;
            // The tune-and-listen demodulator receives the current I/O settings after every setup,
            // whatever the scan mode.
            _analogDemod.UseRFPreselector = ((ISAInputOutputProperties)IoSettings).UseRFPreselector;
			_analogDemod.RfInputPort = ((ISAInputOutputProperties)IoSettings).RFInputPort;
			// END. update for ampcor functions

			for(int i=0; i < TRACE_NUM; i++)
			{
				// Trace buffers are lengthened to full size so they have room for the copies in
				// UpdateDataProcess, which write at _startIndex plus _subrangeOffset.
				_compensatedResult[i].Resize(MAX_TRACE_POINT);
			}
		}

		/// <summary>
		/// Aborts the base work, tune-and-listen, every stored handler and the shared handler, then
		/// resets discrete stepping and the FftFallout state. The shared handler is used without a
		/// null check, so this expects SetupTask to have created it.
		/// </summary>
		protected override void AbortTask()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "AbortTask()", "FreqScan");
            base.AbortTask();
			AbortTuneListen();

			foreach(DictionaryEntry kvp in _saSweepAcqHandlersTable) 
			{
				SASweepAcqHandler handler = (SASweepAcqHandler)kvp.Value;
				handler.Abort();
			}
			_saSweepAcqHandler.Abort();
			_swSteppedIndex = 0;
			_physicsStepCompleted = 0;
		}

		/// <summary>
		/// Transfers the settings of one stored per-range handler onto the shared handler, which
		/// ExecuteTask runs and whose events this class receives. DataAmount is not copied;
		/// ExecuteTask or SetupFrequency sets it. Center and span are copied before the ampcor
		/// section because those calls read them back from the shared handler.
		/// </summary>
		protected void CopyAcqHandlerSettings(SASweepAcqHandler saSweepAcqHandler)
		{
			_saSweepAcqHandler.UpdateSweepingState = saSweepAcqHandler.UpdateSweepingState;
			_saSweepAcqHandler.SkipPhysicsCompleteADCOverload = saSweepAcqHandler.SkipPhysicsCompleteADCOverload;
			_saSweepAcqHandler.BypassElecAttenuation = saSweepAcqHandler.BypassElecAttenuation;
			_saSweepAcqHandler.CenterFrequency = saSweepAcqHandler.CenterFrequency;
			_saSweepAcqHandler.Span = saSweepAcqHandler.Span;
			_saSweepAcqHandler.ResolutionBW = saSweepAcqHandler.ResolutionBW;
			_saSweepAcqHandler.SimultaneousTraces = saSweepAcqHandler.SimultaneousTraces;
			_saSweepAcqHandler.DetectorMode = saSweepAcqHandler.DetectorMode;
			_saSweepAcqHandler.Detector2Mode = saSweepAcqHandler.Detector2Mode;
			_saSweepAcqHandler.Detector3Mode = saSweepAcqHandler.Detector3Mode;
			_saSweepAcqHandler.VideoBW = saSweepAcqHandler.VideoBW;
			_saSweepAcqHandler.VideoBW2 = saSweepAcqHandler.VideoBW2;
			_saSweepAcqHandler.VideoBW3 = saSweepAcqHandler.VideoBW3;
			_saSweepAcqHandler.AmplitudeAdjustment = saSweepAcqHandler.AmplitudeAdjustment;
			_saSweepAcqHandler.NoiseCorrections = saSweepAcqHandler.NoiseCorrections;
			_saSweepAcqHandler.UpdateInterval = saSweepAcqHandler.UpdateInterval;
			_saSweepAcqHandler.SweepEngine.Inputs.AutoTech = saSweepAcqHandler.SweepEngine.Inputs.AutoTech;
			_saSweepAcqHandler.SweepModeAuto = saSweepAcqHandler.SweepModeAuto;
			_saSweepAcqHandler.SweepEngine.Inputs.AcquisitionTech = saSweepAcqHandler.SweepEngine.Inputs.AcquisitionTech;
			_saSweepAcqHandler.SweepModeAutoRule = saSweepAcqHandler.SweepModeAutoRule;
			_saSweepAcqHandler.SweepTimeAutoRule = saSweepAcqHandler.SweepTimeAutoRule;
			_saSweepAcqHandler.IfGainAuto = saSweepAcqHandler.IfGainAuto;
			_saSweepAcqHandler.SweepEngine.Inputs.AutoTech = saSweepAcqHandler.SweepEngine.Inputs.AutoTech;
			_saSweepAcqHandler.SweepModeAuto = saSweepAcqHandler.SweepModeAuto;
			_saSweepAcqHandler.SweepEngine.Inputs.AutoTechRule = saSweepAcqHandler.SweepEngine.Inputs.AutoTechRule;
			_saSweepAcqHandler.SweepEngine.Inputs.PercentOverlap = saSweepAcqHandler.SweepEngine.Inputs.PercentOverlap; 
			_saSweepAcqHandler.SweepEngine.Inputs.StepSize = saSweepAcqHandler.SweepEngine.Inputs.StepSize; 
			_saSweepAcqHandler.SweepEngine.Inputs.FftWidth = saSweepAcqHandler.SweepEngine.Inputs.FftWidth; 
			_saSweepAcqHandler.SweepEngine.Inputs.FftPerSpan = saSweepAcqHandler.SweepEngine.Inputs.FftPerSpan; 
			_saSweepAcqHandler.SweepTime = saSweepAcqHandler.SweepTime;
			_saSweepAcqHandler.RfPreselStepMode = saSweepAcqHandler.RfPreselStepMode;
			_saSweepAcqHandler.LoMode = saSweepAcqHandler.LoMode;
			_saSweepAcqHandler.PhaseNoiseOpt = saSweepAcqHandler.PhaseNoiseOpt;
			_saSweepAcqHandler.PreAmpMode = saSweepAcqHandler.PreAmpMode;
			_saSweepAcqHandler.MechAttenuation = saSweepAcqHandler.MechAttenuation;
			// Each chained assignment sets the handler's VBW average type and the matching sweep
			// engine input to the same value.
			_saSweepAcqHandler.SweepEngine.Inputs.VbwAvgType1 = _saSweepAcqHandler.VbwAvgType = saSweepAcqHandler.VbwAvgType;
			_saSweepAcqHandler.SweepEngine.Inputs.VbwAvgType2 = _saSweepAcqHandler.VbwAvgType2 = saSweepAcqHandler.VbwAvgType2;
			_saSweepAcqHandler.SweepEngine.Inputs.VbwAvgType3 = _saSweepAcqHandler.VbwAvgType3 = saSweepAcqHandler.VbwAvgType3;
			_saSweepAcqHandler.ResolutionBWType = saSweepAcqHandler.ResolutionBWType;
			_saSweepAcqHandler.TriggerType = saSweepAcqHandler.TriggerType;
			_saSweepAcqHandler.TriggerLevel = saSweepAcqHandler.TriggerLevel;
			_saSweepAcqHandler.TriggerSlope = saSweepAcqHandler.TriggerSlope;
			_saSweepAcqHandler.TriggerDelay = saSweepAcqHandler.TriggerDelay;
			_saSweepAcqHandler.TriggerDelayState = saSweepAcqHandler.TriggerDelayState;
			_saSweepAcqHandler.FrameTriggerPeriod = saSweepAcqHandler.FrameTriggerPeriod;
			_saSweepAcqHandler.FrameTrigOffsetOnce = saSweepAcqHandler.FrameTrigOffsetOnce;
			_saSweepAcqHandler.FrameTriggerSync = saSweepAcqHandler.FrameTriggerSync;
			_saSweepAcqHandler.AutoTriggerTime = saSweepAcqHandler.AutoTriggerTime;
			_saSweepAcqHandler.AutoTrigger = saSweepAcqHandler.AutoTrigger;
			_saSweepAcqHandler.TriggerHoldoff = saSweepAcqHandler.TriggerHoldoff;
			_saSweepAcqHandler.TriggerHoldoffMode = saSweepAcqHandler.TriggerHoldoffMode;
			_saSweepAcqHandler.DataSourceLocation = saSweepAcqHandler.DataSourceLocation;														 
			_saSweepAcqHandler.DataSourceLocationType = saSweepAcqHandler.DataSourceLocationType;
			_saSweepAcqHandler.DataSourceSimulationType = saSweepAcqHandler.DataSourceSimulationType;
			// BEGIN. update for Ampcor/MaintAmpcor
			AmpcorHandler.SetTo	(_saSweepAcqHandler.SweepEngine.AmpcorHandler);
			_saSweepAcqHandler.SweepEngine.AmpcorHandler.SetCenterFreqAll(_saSweepAcqHandler.CenterFrequency);
			_saSweepAcqHandler.SweepEngine.AmpcorHandler.SetSpanAll(_saSweepAcqHandler.Span);
			_saSweepAcqHandler.SweepEngine.AmpcorHandler.SetNumPointsAll(_saSweepAcqHandler.DataAmount);

			MPAdapterAmpcorHandler.SetTo(_saSweepAcqHandler.SweepEngine.MPAdapterAmpcorHandler);
			_saSweepAcqHandler.SweepEngine.MPAdapterAmpcorHandler.SetCenterFreqAll(_saSweepAcqHandler.CenterFrequency);
			_saSweepAcqHandler.SweepEngine.MPAdapterAmpcorHandler.SetSpanAll(_saSweepAcqHandler.Span);
			_saSweepAcqHandler.SweepEngine.MPAdapterAmpcorHandler.SetNumPointsAll(_saSweepAcqHandler.DataAmount);
			for(Int32 index = 0; index < 10; index++)
			{
				AmpcorGroupHandler[index].SetTo(_saSweepAcqHandler.SweepEngine.AmpcorGroupHandler[index]);
				_saSweepAcqHandler.SweepEngine.AmpcorGroupHandler[index].SetCenterFreqAll(_saSweepAcqHandler.CenterFrequency);
				_saSweepAcqHandler.SweepEngine.AmpcorGroupHandler[index].SetSpanAll(_saSweepAcqHandler.Span);
				_saSweepAcqHandler.SweepEngine.AmpcorGroupHandler[index].SetNumPointsAll(_saSweepAcqHandler.DataAmount);
			}
			// End. update for Ampcor/MaintAmpcor

			_saSweepAcqHandler.RfPresel_BandLock = saSweepAcqHandler.RfPresel_BandLock;
			_saSweepAcqHandler.RfPresel_CalPath = saSweepAcqHandler.RfPresel_CalPath;
			_saSweepAcqHandler.RFPresel_DDSFrequency = saSweepAcqHandler.RFPresel_DDSFrequency;
			_saSweepAcqHandler.RFPresel_FilterTuningFrequency = saSweepAcqHandler.RFPresel_FilterTuningFrequency;
			((ISAInputOutputProperties)_saSweepAcqHandler.SAInputOutputs).RFInputPort = ((ISAInputOutputProperties)saSweepAcqHandler.SAInputOutputs).RFInputPort;
			// BEGIN. Include inputs and outputs	
			SynchronizeInputOutputParameter(_saSweepAcqHandler);
			// END. Include inputs and outputs	
		}

		/// <summary>
		/// Starts one acquisition. Fixed mode runs the base handler. Otherwise it looks up the
		/// range at _indexToExecute and the stored handler for _subrangeToExecute, and loads that
		/// handler's settings into the shared handler. It then either runs the shared handler or,
		/// for Discrete ranges, builds the step frequency list and starts the first point.
		/// </summary>
		protected override void ExecuteTask()
		{
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering ExecuteTask()", "FreqScanMac");
            // Each acquisition's buckets are copied from index 0, so the placement after earlier
            // subranges comes only from _subrangeOffset.
            _startIndex = 0;
			if(m_Aborted)
			{
				return;
			}
			if(_scanType == ScanType.Fixed)
			{
                if (m_Aborted)
                {
                    return;
                }
                m_AcqHandler.Execute();
			}
			else
			{
				// _indexToExecute is a list position, while the handler key uses the range's own
				// RangeNumber and the current subrange.
				RangeParameters rangeParameters = (RangeParameters)_rangeParametersTable[_indexToExecute];
				Int32 rangeNumber = rangeParameters.RangeNumber;
				SASweepAcqHandler acqHandler = (SASweepAcqHandler)_saSweepAcqHandlersTable[rangeNumber*20 + _subrangeToExecute];
				// Settings are loaded unless this is the FftFallout end-point step (state 1 or
				// higher), which DoPostProcess has already configured on the shared handler.
				if(_scanType != ScanType.Stepped || rangeParameters.SteppedType != ScanEngineType.FftFallout
					|| _physicsStepCompleted < 1)
				{
					CopyAcqHandlerSettings(acqHandler);
					// Discrete ranges skip DataAmount and Setup here because SetupFrequency sets a
					// single point and calls Setup for each frequency.
					if(_scanType != ScanType.Stepped || rangeParameters.SteppedType != ScanEngineType.Discrete)
					{
						// The shared handler's point count comes from the subrange table, for
						// example 200001 for a full bucket.
						_saSweepAcqHandler.DataAmount = _dataAmountArray[rangeNumber-1][_subrangeToExecute];
						_saSweepAcqHandler.Setup();
					}
				}
                if (m_Aborted)
                {
                    return;
                }
				#region TypeNormal				
				// Averaging comes from the measurement, not from the stored handler.
				_saSweepAcqHandler.AverageCount = AverageCounter;
				_saSweepAcqHandler.AverageState = AverageState;
				#endregion
				if(_scanType == ScanType.Stepped && rangeParameters.SteppedType == ScanEngineType.Discrete)
				{
					#region StepType::Normal
					int dataAmount = 0;
					int stepPoint = 0;
					// Log spacing is used when StepAutoRules is false and StepSizeMode is true.
					// Any other combination gives linear steps of StepSize.
					bool isMakingStepPoint = !rangeParameters.StepAutoRules && rangeParameters.StepSizeMode;

					_stepFreq.Resize(MAX_TRACE_POINT);

					if(isMakingStepPoint)
					{
						_stepFreq[dataAmount] = rangeParameters.StartFrequency;
						stepPoint = 1;
						// Each step multiplies the previous frequency by 1 + RangeLogPercent/100
						// until it reaches StopFrequency, and the overshooting value is then
						// replaced by StopFrequency. Example: 100 MHz to 125 MHz at 10% gives 100,
						// 110 and 121, then 133.1 is replaced by 125, for 4 points.
						for(; stepPoint< MAX_TRACE_POINT; stepPoint++)
						{
							dataAmount+= 1;
							_stepFreq[dataAmount] = _stepFreq[dataAmount -1] +
								_stepFreq[dataAmount -1]  * (rangeParameters.RangeLogPercent/100.0);

							if(_stepFreq[dataAmount]>= rangeParameters.StopFrequency)
							{
								break;
							}
						}

						_stepFreq[dataAmount] = rangeParameters.StopFrequency;
						dataAmount+= 1;
						stepPoint += 1;
					}
					else
					{
						_stepFreq[dataAmount] = rangeParameters.StartFrequency;
						stepPoint = 1;
					
						// Linear mode fills Points - 1 frequencies at StepSize spacing and then
						// appends StopFrequency, so the last gap is whatever remains to the stop.
						// Example: 5 points from 10 MHz by 1 MHz with stop 15 MHz gives 10, 11,
						// 12, 13, 15. With Points 1 or 2, the list is just start and stop.
						for(; stepPoint < rangeParameters.Points-1; stepPoint++)
						{
							dataAmount+= 1;
							_stepFreq[dataAmount] = _stepFreq[dataAmount -1] + rangeParameters.StepSize;
						}

						dataAmount+= 1;
						_stepFreq[dataAmount] = rangeParameters.StopFrequency;
                        dataAmount+= 1;
						stepPoint += 1;
					}

					// stepPoint is the number of frequencies, and the stepped traces are sized to
					// match it.
					_swSteppedPoint = stepPoint;
					_stepFreq.Resize(stepPoint);
					_traceStepped.Resize(stepPoint);
					_traceStepped2.Resize(stepPoint);
					_traceStepped3.Resize(stepPoint);
				
					// Unmeasured steps hold -1000, so partial traces show no values left over from
					// an earlier run.
					ListValueUtil.Fill(_traceStepped, -1000f);
					ListValueUtil.Fill(_traceStepped2, -1000f);
					ListValueUtil.Fill(_traceStepped3, -1000f);

					// Cleared so DoPostProcess keeps raising NewDataReady until the last step.
					// SetupFrequency(true) then starts the current index without advancing it.
					_swSteppedCompleted = false;
                    SetupFrequency(true);
					#endregion
				}
				else
				{
					_saSweepAcqHandler.Execute();
				}
			}
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo,"Exiting ExecuteTask()", "FreqScanMac");

        }

		public override void Initialize(IMac handler)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "FreqScanMac");
			base.Initialize (handler);
            m_AcqHandler.Initialize(null);
		}

		/// <summary>
		/// Overload events from the shared handler are forwarded to listeners of this measurement.
		/// </summary>
		protected override void DoADCOverload()
		{
			EventHelper.SafeInvokeEvent(ADCOverload, this, EventArgs.Empty);
		}

		protected override void DoRFPreselOverload()
		{
			EventHelper.SafeInvokeEvent(RFPreselOverload, this, EventArgs.Empty);
		}

		/// <summary>
		/// Runs for each partial data update: copies the new buckets, then raises NewDataReady. An
		/// abort during the copy suppresses the event.
		/// </summary>
		protected override void DoPartialDataProcess()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "DoPartialDataProcess", "FreqScanMac");
            if (m_Aborted)
				return;

			UpdateDataProcess();
            
           	if(!m_Aborted) 
			{
                EventHelper.SafeInvokeEvent(NewDataReady, this, EventArgs.Empty);
			}
		}

        /// <summary>
        /// Runs when an acquisition finishes. After storing the data, it decides what runs next:
        /// the next discrete frequency, the FftFallout end-point step, the next subrange, or
        /// nothing, in which case Completed is raised. Several paths call Execute or ExecuteTask
        /// from here, so the next acquisition starts from inside this callback.
        /// </summary>
        protected override void DoPostProcess()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnAcqDataReady", "FreqScanMac");
			if(m_Aborted)
				return;

			UpdateDataProcess();

			if(_scanType == ScanType.Stepped)
			{
				RangeParameters rangeParameters = (RangeParameters)_rangeParametersTable[_indexToExecute];
				if(rangeParameters.SteppedType == ScanEngineType.FftFallout)
				{
					// FftFallout state 0 means the main FFT acquisition has just finished.
					if(_physicsStepCompleted == 0)
					{
						// With MeasureTime control no end-point step is taken, so the range counts
						// as done.
						if(this._stepTimeControl == StepTimeControl.MeasureTime)
						{
							_physicsStepCompleted = 2;
						}
						else
						{
							// PointSpacing adds a two-point acquisition from start + (Points - 2)
							// × StepSize to StopFrequency. Example: start 10 MHz, step 1 MHz, 5
							// points and stop 13.5 MHz give 13 to 13.5 MHz, center 13.25 MHz and
							// span 0.5 MHz. UpdateDataProcess writes the second value of this
							// acquisition into the last trace point.
							_saSweepAcqHandler.CenterFrequency = (rangeParameters.StopFrequency +
								(rangeParameters.StartFrequency +
								(rangeParameters.Points - 2) * rangeParameters.StepSize))/2.0;
							_saSweepAcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Free;
							_saSweepAcqHandler.Span = rangeParameters.StopFrequency -
								(rangeParameters.StartFrequency +
								(rangeParameters.Points - 2) * rangeParameters.StepSize);
							_saSweepAcqHandler.DataAmount = 2;
							_saSweepAcqHandler.RfPreselStepMode = true;
							//Second Step is allways coming to Free Run And Auto Sweep Mode
							//The Sweep Time of Measurement Range Block has to be reflected to second step measurement
							//It is valid because Measurement Sweep Mode in Stepped Mode is applied with Auto Sweep.
							_saSweepAcqHandler.SweepTime = rangeParameters.StepMeasTime;
							_saSweepAcqHandler.ActualSweepTime = rangeParameters.StepMeasTime;
							_saSweepAcqHandler.Setup();
							// State 1 makes ExecuteTask skip reloading settings, so this
							// configuration is what runs. The completion block below does nothing
							// yet, since it waits for state 2.
							_physicsStepCompleted = 1;
							ExecuteTask();
						}
					}
				}
				else if(rangeParameters.SteppedType == ScanEngineType.Discrete)
				{
					// Discrete: starts the next frequency or, after the last one, marks stepping
					// complete, which the block below checks.
					SetupFrequency(false);
				}
			}

			if(!m_Aborted)
			{
				if(_scanType == ScanType.Fixed)
				{
					SafeInvokeCompletedEvent(this, EventArgs.Empty);
                    _physicsStepCompleted = 0;
				}
				else
				{
					RangeParameters rangeParameters = (RangeParameters)_rangeParametersTable[_indexToExecute];
					// Swept-style scans raise NewDataReady for each finished subrange and
					// Completed once, after the last subrange.
					if(_scanType == ScanType.Swept || _scanType == ScanType.TimeDomain ||
						(_scanType == ScanType.Stepped && rangeParameters.SteppedType == ScanEngineType.FftBucket ))
					{
						if(_subrangeToExecute < rangeParameters.SubrangeCount - 1)
						{
							EventHelper.SafeInvokeEvent(NewDataReady, this, EventArgs.Empty);
							_subrangeToExecute++;
							Execute();
						}
						else
						{
							SafeInvokeCompletedEvent(this, EventArgs.Empty);
							// Reset so the next run starts at the first subrange with no offset.
							_subrangeToExecute = 0;
							_subrangeOffset = 0;
						}
					}
					else if(_scanType == ScanType.Stepped)
					{
						if(rangeParameters.SteppedType == ScanEngineType.Discrete)
						{
							// Completed is raised only after the last frequency; each earlier
							// point only signals NewDataReady.
							if(_swSteppedCompleted)
							{
								SafeInvokeCompletedEvent(this, EventArgs.Empty);
							}
							else
							{
								EventHelper.SafeInvokeEvent(NewDataReady, this, EventArgs.Empty);
							}
						}
						else if(rangeParameters.SteppedType == ScanEngineType.FftFallout &&
							_physicsStepCompleted == 2)
						{
							//Real measurement start while only NewDataReady.
							if(_subrangeToExecute < rangeParameters.SubrangeCount - 1)
							{
								// Moves on only after both FftFallout steps. The state returns to
								// 0 so that ExecuteTask loads the next subrange's settings.
								EventHelper.SafeInvokeEvent(NewDataReady, this, EventArgs.Empty);
								_subrangeToExecute++;
								_physicsStepCompleted = 0;
								Execute();
							}
							else
							{
								SafeInvokeCompletedEvent(this, EventArgs.Empty);
								_physicsStepCompleted = 0;
								_subrangeToExecute = 0;
								_subrangeOffset = 0;
							}
						}
					}
				}
			}
		}
        #region Dispose
		/// <summary>
		/// Disposes every stored handler, then the shared handler after detaching its event
		/// delegates, then the demodulator. References are cleared whether or not disposing is
		/// true, and _disposed makes repeated calls do nothing.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (this._disposed)
			{
				return;
			}

			if (disposing)
			{
				if (this._saSweepAcqHandlersTable!= null)
				{
					foreach(DictionaryEntry kvp in _saSweepAcqHandlersTable) 
					{
						SASweepAcqHandler aHandler = (SASweepAcqHandler)kvp.Value;
						if(aHandler!= null)
						{
							aHandler.Dispose();
						}
						aHandler =null;
					}
					_saSweepAcqHandlersTable.Clear();
				}

				if(_saSweepAcqHandler!= null)
				{
					_saSweepAcqHandler.Newdata -= _saSweepAcqNewdataEventHandler;
					_saSweepAcqHandler.Completed -= _saSweepAcqCompletedEventHandler;
					_saSweepAcqHandler.Aborted -= _saSweepAcqAbortedEventHandler;
					_saSweepAcqHandler.ADCOverload -= _saSweepAcqADCOverloadEventHandler;
					_saSweepAcqHandler.RFPreselOverload -= _saSweepAcqRFPreselOverloadEventHandler;
					_saSweepAcqHandler.Dispose();
				}

				if(_analogDemod != null)
				{
					_analogDemod.Dispose();
				}
			}

			_saSweepAcqHandlersTable = null;
			_saSweepAcqHandler = null;
			_analogDemod = null;

			base.Dispose(disposing); // Always call this here!
			_disposed = true;
		}
        #endregion
		
        #region private constructSaSweepAcqHandler
        /// <summary>
        /// Creates the shared handler once, with OPTIMUM_BUCKET_SIZE buckets so that a full
        /// subrange fits, and subscribes the stored delegates. It is the only SASweepAcqHandler
        /// here whose events are subscribed.
        /// </summary>
        private void CreateSaSweepAcqHandler() {
			if(_saSweepAcqHandler == null)
			{
				_saSweepAcqHandler = new SASweepAcqHandler(this.PhysicsServerLocation, OPTIMUM_BUCKET_SIZE, PhysicsEnums.DataFormatSwept.Double, false);
				_saSweepAcqHandler.Enabled = m_Enabled;
				_saSweepAcqHandler.SweepModeAuto = false;
				_saSweepAcqHandler.UseArraySegmentEx = true;
				_saSweepAcqHandler.SweepAllowFft = true;

				_saSweepAcqHandler.AddParentArrayManagerObserver(this.ArrayManagerObserver);
				_saSweepAcqHandler.SweepEngine.AlwaysReallocOnResize = false;

				_saSweepAcqHandler.Newdata += _saSweepAcqNewdataEventHandler;
				_saSweepAcqHandler.Completed += _saSweepAcqCompletedEventHandler;
				_saSweepAcqHandler.Aborted += _saSweepAcqAbortedEventHandler;
				_saSweepAcqHandler.ADCOverload += _saSweepAcqADCOverloadEventHandler;
				_saSweepAcqHandler.RFPreselOverload += _saSweepAcqRFPreselOverloadEventHandler;

				//Data SENT From ACQ to SA
				_saSweepAcqHandler.CopyFromSystemOnSetup				= CopyFromSystemOnSetupType.PhysicsOnly;//for hardcoded value
			}
		}
        #endregion

		/// <summary>
		/// Resets a handler to a manual swept setup. It then applies the range's detectors,
		/// bandwidths, attenuation, preamp and input, plus the measurement-wide trigger, data
		/// source, ampcor and preselector settings. Callers set center, span, sweep time and any
		/// FFT options afterwards, so this call must come first.
		/// </summary>
		private void SetParameters(SASweepAcqHandler saSweepHandler, RangeParameters rangeParameters)
		{
            saSweepHandler.SweepAllowFft = false;
            saSweepHandler.SweepModeAuto = false;
            saSweepHandler.UseArraySegmentEx = true;
            saSweepHandler.SweepEngine.AlwaysReallocOnResize = false;
            saSweepHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.PhysicsOnly;
            saSweepHandler.VbwAvgTypeAuto = false;
            saSweepHandler.UpdateSweepingState = false;
            saSweepHandler.SkipPhysicsCompleteADCOverload = false;
            saSweepHandler.BypassElecAttenuation = true;
            // Baseline of one point. The shared handler's DataAmount is set later, in ExecuteTask
            // or SetupFrequency.
            saSweepHandler.DataAmount = 1;

            saSweepHandler.MechAttenuation = rangeParameters.MechAttenuation;

            // TimeDomain and Stepped FftBucket use ResolutionBW; every other case uses
            // ResolutionBWX.
            double resolutionBw = (_scanType == ScanType.TimeDomain ||
                                 (_scanType == ScanType.Stepped && rangeParameters.SteppedType == ScanEngineType.FftBucket)) ? rangeParameters.ResolutionBW : rangeParameters.ResolutionBWX;
            saSweepHandler.ResolutionBW = resolutionBw;
            saSweepHandler.SimultaneousTraces = rangeParameters.SimultaneousTraces;

            saSweepHandler.SweepEngine.Inputs.VbwAvgType1 = saSweepHandler.VbwAvgType = rangeParameters.VbwAvgType;
            saSweepHandler.SweepEngine.Inputs.VbwAvgType2 = saSweepHandler.VbwAvgType2 = rangeParameters.VbwAvgType2;
            saSweepHandler.SweepEngine.Inputs.VbwAvgType3 = saSweepHandler.VbwAvgType3 = rangeParameters.VbwAvgType3;

            saSweepHandler.DetectorMode = rangeParameters.DetectorMode;
            saSweepHandler.Detector2Mode = rangeParameters.Detector2Mode;
            saSweepHandler.Detector3Mode = rangeParameters.Detector3Mode;
            // All three detectors share the range's single video bandwidth.
            saSweepHandler.VideoBW = rangeParameters.VideoBandwidth;
            saSweepHandler.VideoBW2 = rangeParameters.VideoBandwidth;
            saSweepHandler.VideoBW3 = rangeParameters.VideoBandwidth;

            saSweepHandler.AmplitudeAdjustment = AmplitudeAdjustment;
            saSweepHandler.NoiseCorrections = NoiseCorrections;
            saSweepHandler.UpdateInterval = 0.05;

            saSweepHandler.LoMode = Utilities.GetLoMode(rangeParameters.StartFrequency, rangeParameters.StopFrequency, AcquisitionTech.Swept, this.PlatformDatabase);
            saSweepHandler.PhaseNoiseOpt = Utilities.GetPhaseNoiseOption(saSweepHandler.LoMode);

            saSweepHandler.PreAmpMode = rangeParameters.PreAmpMode;
            saSweepHandler.RfPreselStepMode = false;
            saSweepHandler.SweepEngine.Inputs.AutoTech = false;
            saSweepHandler.SweepModeAuto = false;
            saSweepHandler.SweepEngine.Inputs.AcquisitionTech = AcquisitionTech.Swept;
            saSweepHandler.ResolutionBWType = "Gaussian";
            saSweepHandler.TriggerType = ConvertedTriggerSource(TriggerSource);
            saSweepHandler.TriggerLevel = TriggerLevel;
            saSweepHandler.TriggerSlope = TriggerSlope;
            saSweepHandler.TriggerDelayState = TriggerDelayMode;
            saSweepHandler.TriggerDelay = TriggerDelay;
            saSweepHandler.AutoTriggerTime = AutoTriggerTime;
            saSweepHandler.AutoTrigger = AutoTriggerMode;
            saSweepHandler.TriggerHoldoff = TriggerHoldoff;
            saSweepHandler.TriggerHoldoffMode = TriggerHoldoffMode;
            saSweepHandler.DataSourceLocation = DataSourceLocation;
            saSweepHandler.DataSourceLocationType = DataSourceLocationType;
            saSweepHandler.DataSourceSimulationType = DataSourceSimulationType;

            // BEGIN. update for Ampcor/MaintAmpcor
            AmpcorHandler.SetTo(saSweepHandler.SweepEngine.AmpcorHandler);
            // The ampcor tables follow this measurement's own center, span and point count, not
            // the range's.
            saSweepHandler.SweepEngine.AmpcorHandler.SetCenterFreqAll(CenterFrequency);
            saSweepHandler.SweepEngine.AmpcorHandler.SetSpanAll(Span);
            saSweepHandler.SweepEngine.AmpcorHandler.SetNumPointsAll(DataAmount);

            MPAdapterAmpcorHandler.SetTo(saSweepHandler.SweepEngine.MPAdapterAmpcorHandler);
            saSweepHandler.SweepEngine.MPAdapterAmpcorHandler.SetCenterFreqAll(CenterFrequency);
            saSweepHandler.SweepEngine.MPAdapterAmpcorHandler.SetSpanAll(Span);
            saSweepHandler.SweepEngine.MPAdapterAmpcorHandler.SetNumPointsAll(DataAmount);
            for(Int32 i = 0; i < 10; i++)
			{
                AmpcorGroupHandler[i].SetTo(_saSweepAcqHandler.SweepEngine.AmpcorGroupHandler[i]);
				_saSweepAcqHandler.SweepEngine.AmpcorGroupHandler[i].SetCenterFreqAll(_saSweepAcqHandler.CenterFrequency);
				_saSweepAcqHandler.SweepEngine.AmpcorGroupHandler[i].SetSpanAll(_saSweepAcqHandler.Span);
				_saSweepAcqHandler.SweepEngine.AmpcorGroupHandler[i].SetNumPointsAll(_saSweepAcqHandler.DataAmount);
			}
            // END. update for Ampcor/MaintAmpcor

            saSweepHandler.RfPresel_BandLock = RFPresel_BandLock;
            saSweepHandler.RfPresel_CalPath = RFPresel_CalPath;
            saSweepHandler.RFPresel_DDSFrequency = RFPresel_DDSFrequency;
            saSweepHandler.RFPresel_FilterTuningFrequency = RFPresel_FilterTuningFrequency;

            saSweepHandler.SAInputOutputs.RFInputPort = rangeParameters.SignalInput;

            // BEGIN. Include inputs and outputs	
            SynchronizeInputOutputParameter(saSweepHandler);
            // END. Include inputs and outputs	
		}

        //2013.06.17 Last subrange point fix
		//return value ex) point 200001 ==> 200001
		//return value ex) point 400001 ==> 199999
        private int GetLastSubrangePoint(Double rangePoint)
		{
			// Points left for the last subrange: the remainder after the full buckets, or a full
			// bucket when the count is an exact multiple. Example: 450003 points gives 450003 - 2
			// × 200001 = 50001, and 601 points gives 601.
			if(rangePoint % OPTIMUM_BUCKET_SIZE == 0 )
			{
                return OPTIMUM_BUCKET_SIZE;
			}
			else
			{
                return (int)rangePoint % OPTIMUM_BUCKET_SIZE;
			}
		}

		/// <summary>
		/// Drives discrete stepping on the shared handler. While steps remain, it advances the
		/// index (except on the first call), tunes to that frequency with zero span and one point,
		/// and then sets up and executes. After the last index, the next call resets the index,
		/// sets _swSteppedCompleted and retunes without executing. With 4 frequencies, calls
		/// measure indices 0 to 3 and the fifth call completes.
		/// </summary>
		private void SetupFrequency(bool firstPoint)
		{
			RangeParameters rangeParameters = (RangeParameters)_rangeParametersTable[_indexToExecute];

			if(_swSteppedIndex < _swSteppedPoint -1)
			{
				if(!firstPoint)
				{
					_swSteppedIndex++;
				}
				_saSweepAcqHandler.CenterFrequency = _stepFreq[_swSteppedIndex];
				// Span and point count are written only when they differ from the current values.
				if(_saSweepAcqHandler.Span != 0)
				{
					_saSweepAcqHandler.Span = 0;
				}
				if(_saSweepAcqHandler.DataAmount != 1)
				{
					_saSweepAcqHandler.DataAmount = 1;
				}
                if (AnyEMIDetectorTurnedOn(rangeParameters))
                {
                    _saSweepAcqHandler.SweepTime = Math.Max(rangeParameters.StepMeasTime, 0.01);
                }
                else
                {
                    _saSweepAcqHandler.SweepTime = rangeParameters.StepMeasTime;
                }
				_saSweepAcqHandler.Setup();
				_saSweepAcqHandler.AverageCount = AverageCounter;
				_saSweepAcqHandler.AverageState = AverageState;
				_saSweepAcqHandler.Execute();
			}
			else
			{
				_swSteppedIndex = 0;
				_swSteppedCompleted = true;
				rangeParameters = (RangeParameters)_rangeParametersTable[0];
				if(rangeParameters.SteppedType == ScanEngineType.Discrete)
				{
					_saSweepAcqHandler.CenterFrequency = _stepFreq[0];
					_saSweepAcqHandler.SweepTime = ((RangeParameters)_rangeParametersTable[0]).StepMeasTime;
					_saSweepAcqHandler.Setup();
				}
			}
		}

		/// <summary>
		/// Picks the FFT width from the start frequency in four bands: above 600 MHz, above 70 MHz,
		/// above 131 kHz, and the rest. FftPerSpan is set to the number of whole widths that fit in
		/// the span, at least 1. Example: start 1 GHz with span 100 MHz gives width 25 MHz and 4
		/// FFTs; a span of 10 MHz gives 0, raised to 1.
		/// </summary>
		private void SetFftWidthAndSpan(SASweepAcqHandler saSweepAcqHandler, double startFreq, double span)
		{
			if(startFreq > 600.0e6)
			{
				saSweepAcqHandler.SweepEngine.Inputs.FftWidth = 25.0e6;
			}
			else if(startFreq > 70.0e6)
			{
				saSweepAcqHandler.SweepEngine.Inputs.FftWidth = 7.99e6;
			}
			else if(startFreq > 131.0e3)
			{
				saSweepAcqHandler.SweepEngine.Inputs.FftWidth = 411.9e3;
			}
			else
			{
				saSweepAcqHandler.SweepEngine.Inputs.FftWidth = 167.4e3;
			}
			
			saSweepAcqHandler.SweepEngine.Inputs.FftPerSpan = Math.Max((int)(span / saSweepAcqHandler.SweepEngine.Inputs.FftWidth), 1);
		}

        /// <summary>
        /// Detectors 2 and 3 count only when NumberOfDetectors shows that they are in use.
        /// </summary>
        private bool AnyEMIDetectorTurnedOn(RangeParameters rangeParameters)
        {
            if (IsEMIDetector(rangeParameters.DetectorMode)) 
                return true;
            if (NumberOfDetectors >= 2 && IsEMIDetector(rangeParameters.Detector2Mode))
                return true;
            if (NumberOfDetectors >= 3 && IsEMIDetector(rangeParameters.Detector3Mode))
                return true;

            return false;
        }
		
        /// <summary>
        /// QuasiPeak, RmsAverage and EmiAverage are the detectors that trigger the 0.01 s minimum
        /// dwell.
        /// </summary>
        private bool IsEMIDetector(PhysicsEnums.DetectorMode det)
        {
            if (det == PhysicsEnums.DetectorMode.QuasiPeak ||
                det == PhysicsEnums.DetectorMode.RmsAverage ||
                det == PhysicsEnums.DetectorMode.EmiAverage)
                return true;
            else
                return false;
        }
		/// <summary>
		/// Copies the buckets that arrived since the last call into the shared compensation buffers
		/// and applies EMI amplitude compensation. It then publishes them as trace results (Fixed)
		/// or in the current range's RangeResults entry. _startIndex marks how far the current
		/// acquisition has been copied, and _subrangeOffset shifts the output past earlier
		/// subranges.
		/// </summary>
		private void UpdateDataProcess()
		{		
            Int32 validPoints;
			
			if(_scanType == ScanType.Fixed)
			{
				m_Variables["StatusBits"].Value = m_AcqHandler.StatusBits;
				validPoints = m_AcqHandler.NumValidBuckets;
				// Only the new buckets, from _startIndex up to validPoints, are copied, at the
				// same positions.
				m_AcqHandler.ExData.CopyTo(_compensatedResult[0], _startIndex, _startIndex, validPoints - _startIndex);
				if(m_AcqHandler.SimultaneousTraces >= 2)
				{
					m_AcqHandler.ExData2.CopyTo(_compensatedResult[1], _startIndex, _startIndex, validPoints - _startIndex);
				}
				if(m_AcqHandler.SimultaneousTraces == 3)
				{
					m_AcqHandler.ExData3.CopyTo(_compensatedResult[2], _startIndex, _startIndex, validPoints - _startIndex);
				}
				Emi.CompensateAmplitude(_compensatedResult, _startIndex, validPoints, DetectorMode, Detector2Mode, Detector3Mode, NumberOfDetectors, EmcStandard, UncompensatedRBW, ResolutionBW);
				_traceResults[0] = _compensatedResult[0];
				_traceResults[1] = _compensatedResult[1];
				_traceResults[2] = _compensatedResult[2];
				_numValidPoints = validPoints;
				// The next partial update resumes where this one stopped.
				_startIndex = validPoints;
			}
			else
			{
				RangeParameters rangeParameters = (RangeParameters)_rangeParametersTable[_indexToExecute];
				Int32 rangeNumber = rangeParameters.RangeNumber;

				if(_scanType == ScanType.Swept || _scanType == ScanType.TimeDomain ||
					(_scanType == ScanType.Stepped && rangeParameters.SteppedType == ScanEngineType.FftBucket ))
				{
					m_Variables["StatusBits"].Value = _saSweepAcqHandler.StatusBits;

					RangeResults rangeResult;
					// A range's result object is created on its first data and reused afterwards.
					if(!_rangeResultsTable.Contains(rangeNumber))
					{
						RangeResults newRange = new RangeResults();
						_rangeResultsTable.Add(rangeNumber, newRange);
					}
					rangeResult = (RangeResults)_rangeResultsTable[rangeNumber];
					rangeResult.RangeNumber = rangeNumber;

					validPoints = _saSweepAcqHandler.NumValidBuckets;
					// Skips calls that bring no new buckets, such as a final call after a partial
					// one that already held every point. This also keeps _subrangeOffset from
					// being added twice.
					if(validPoints - _startIndex != 0)
					{
						// Example: in a first subrange of 200001 points, a partial call with 50000
						// buckets fills positions 0 to 49999. Once all 200001 arrive,
						// _subrangeOffset becomes 200001, and the next subrange's bucket 0 lands
						// at position 200001.
						_saSweepAcqHandler.ExData.CopyTo(_compensatedResult[0], _startIndex, _startIndex + _subrangeOffset, validPoints - _startIndex);
						if(_saSweepAcqHandler.SimultaneousTraces >= 2)
					{
							_saSweepAcqHandler.ExData2.CopyTo(_compensatedResult[1], _startIndex, _startIndex + _subrangeOffset, validPoints - _startIndex);
						}
						if(_saSweepAcqHandler.SimultaneousTraces == 3)
						{
							_saSweepAcqHandler.ExData3.CopyTo(_compensatedResult[2], _startIndex, _startIndex + _subrangeOffset, validPoints - _startIndex);
						}
						// TimeDomain data is stored without EMI amplitude compensation.
						if(_scanType != ScanType.TimeDomain)
						{
							Emi.CompensateAmplitude(_compensatedResult, _startIndex + _subrangeOffset, validPoints + _subrangeOffset, rangeParameters.DetectorMode, rangeParameters.Detector2Mode, rangeParameters.Detector3Mode, rangeParameters.SimultaneousTraces, EmcStandard, rangeParameters.ResolutionBW, rangeParameters.ResolutionBWX);
						}

						rangeResult.ResultTrace[0] = _compensatedResult[0];
						rangeResult.ResultTrace[1] = _compensatedResult[1];
						rangeResult.ResultTrace[2] = _compensatedResult[2];
				
						// Includes the points of earlier subranges.
						rangeResult.ValidPoints = validPoints + _subrangeOffset;
						_startIndex = validPoints;
						if(validPoints == _saSweepAcqHandler.DataAmount)
						{
							_subrangeOffset += validPoints;
						}
					}
				}
				else if(_scanType == ScanType.Stepped)
				{
					if(rangeParameters.SteppedType == ScanEngineType.FftFallout)
					{
						// State 0 handles the main FFT acquisition's buckets as in the swept case.
						// Each buffer is first sized to Points so that the end-point step can
						// write the last slot.
						if(_physicsStepCompleted == 0)
						{
							// StatusBits are cloned here rather than stored directly.
							m_Variables["StatusBits"].Value = _saSweepAcqHandler.StatusBits.Clone();

							RangeResults rangeResult;
							if(!_rangeResultsTable.Contains(rangeNumber))
							{
								RangeResults newRange = new RangeResults();
								_rangeResultsTable.Add(rangeNumber, newRange);
							}
							rangeResult = (RangeResults)_rangeResultsTable[rangeNumber];
							rangeResult.RangeNumber = rangeNumber;

							validPoints = _saSweepAcqHandler.NumValidBuckets;
							if(validPoints - _startIndex != 0)
							{
                                _compensatedResult[0].Resize(rangeParameters.Points);
								_saSweepAcqHandler.ExData.CopyTo(_compensatedResult[0], _startIndex, _startIndex + _subrangeOffset, validPoints - _startIndex);
								if(_saSweepAcqHandler.SimultaneousTraces >= 2)
								{
                                    _compensatedResult[1].Resize(rangeParameters.Points);
									_saSweepAcqHandler.ExData2.CopyTo(_compensatedResult[1], _startIndex, _startIndex + _subrangeOffset, validPoints - _startIndex);
								}
								if(_saSweepAcqHandler.SimultaneousTraces == 3)
								{
                                    _compensatedResult[2].Resize(rangeParameters.Points);
									_saSweepAcqHandler.ExData3.CopyTo(_compensatedResult[2], _startIndex, _startIndex + _subrangeOffset, validPoints - _startIndex);
								}
								Emi.CompensateAmplitude(_compensatedResult, _startIndex + _subrangeOffset, validPoints + _subrangeOffset, rangeParameters.DetectorMode, rangeParameters.Detector2Mode, rangeParameters.Detector3Mode, rangeParameters.SimultaneousTraces, EmcStandard, rangeParameters.ResolutionBW, rangeParameters.ResolutionBWX);
								
								rangeResult.ResultTrace[0] = _compensatedResult[0];
								rangeResult.ResultTrace[1] = _compensatedResult[1];
								rangeResult.ResultTrace[2] = _compensatedResult[2];
				
								rangeResult.ValidPoints = validPoints + _subrangeOffset;
						
								_startIndex = validPoints;

								if(validPoints == _saSweepAcqHandler.DataAmount)
								{
									_subrangeOffset += validPoints;
								}
							}
						}
						else if(_physicsStepCompleted == 1)
						{
							// State 1 handles the two-point end-point acquisition. Only its second
							// value is kept, written into position Points - 1 of each active
							// trace.
							RangeResults rangeResult;

							if(!_rangeResultsTable.Contains(rangeNumber))
							{
								RangeResults newRange = new RangeResults();
								_rangeResultsTable.Add(rangeNumber, newRange);
							}
							rangeResult = (RangeResults)_rangeResultsTable[rangeNumber];
							rangeResult.RangeNumber = rangeNumber;

							_compensatedResult[0][rangeParameters.Points - 1] = (float)_saSweepAcqHandler.ExData.InnerObject[1];

							if(_saSweepAcqHandler.SimultaneousTraces >= 2)
							{
								_compensatedResult[1][rangeParameters.Points - 1] = (float)_saSweepAcqHandler.ExData2.InnerObject[1];
							}
							if(_saSweepAcqHandler.SimultaneousTraces >= 3)
							{
								_compensatedResult[2][rangeParameters.Points - 1] = (float)_saSweepAcqHandler.ExData3.InnerObject[1];
							}
							validPoints = _saSweepAcqHandler.NumValidBuckets;
							Emi.CompensateAmplitude(_compensatedResult, rangeParameters.Points - 1, validPoints, rangeParameters.DetectorMode, rangeParameters.Detector2Mode, rangeParameters.Detector3Mode, rangeParameters.SimultaneousTraces, EmcStandard, rangeParameters.ResolutionBW, rangeParameters.ResolutionBWX);
							
							rangeResult.ResultTrace[0] = _compensatedResult[0];
							rangeResult.ResultTrace[1] = _compensatedResult[1];
							rangeResult.ResultTrace[2] = _compensatedResult[2];
				
							_startIndex = validPoints;
							// Marks both steps done and restores the shared handler to the main
							// acquisition's center, span and point count, with the range's full
							// sweep time.
							_physicsStepCompleted = 2;

							_saSweepAcqHandler.CenterFrequency = _physicsStepIncompleteSpan[_indexToExecute]/2.0 + rangeParameters.StartFrequency;
							_saSweepAcqHandler.Span = _physicsStepIncompleteSpan[_indexToExecute];
							_saSweepAcqHandler.DataAmount = rangeParameters.Points;
							_saSweepAcqHandler.RfPreselStepMode = true;
							//Second Step is allways coming to Free Run And Auto Sweep Mode
							//The Sweep Time of Measurement Range Block has to be reflected to second step measurement
							//It is valid because Measurement Sweep Mode in Stepped Mode is applied with Auto Sweep.
							_saSweepAcqHandler.SweepTime = rangeParameters.SweepTime;
							
							//Valid input trigger source when Stepped trigger at second measurement having FFT bucket as ScanEngineType
							switch(_triggerSource)
							{
                                // The end-point step used free run, so this restores the trigger
                                // that CopyParameters cached, translating the physics enum to the
                                // SA trigger type. ExtRear becomes ExtBack, and Period and Frame
                                // both become Period. LogMag and any unlisted source leave the
                                // trigger at free run.
                                case PhysicsEnums.TriggerSource.Free:
									_saSweepAcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Free;
									break;
                                case PhysicsEnums.TriggerSource.Video:
									_saSweepAcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Video;
									_saSweepAcqHandler.TriggerLevel = _triggerLevel;
									_saSweepAcqHandler.TriggerSlope = _triggerSlope;
									_saSweepAcqHandler.TriggerDelay = _triggerDelay;
									_saSweepAcqHandler.TriggerDelayState = _triggerDelayMode;
									break;
                                case PhysicsEnums.TriggerSource.Line:
									_saSweepAcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Line;
									_saSweepAcqHandler.TriggerSlope = _triggerSlope;
									_saSweepAcqHandler.TriggerDelay = _triggerDelay;
									_saSweepAcqHandler.TriggerDelayState = _triggerDelayMode;
									break;
                                case PhysicsEnums.TriggerSource.ExtFront:
									_saSweepAcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.ExtFront;
									_saSweepAcqHandler.TriggerLevel = _triggerLevel;
									_saSweepAcqHandler.TriggerSlope = _triggerSlope;
									_saSweepAcqHandler.TriggerDelay = _triggerDelay;
									_saSweepAcqHandler.TriggerDelayState = _triggerDelayMode;
									break;
                                case PhysicsEnums.TriggerSource.ExtRear:
									_saSweepAcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.ExtBack;
									_saSweepAcqHandler.TriggerLevel = _triggerLevel;
									_saSweepAcqHandler.TriggerSlope = _triggerSlope;
									_saSweepAcqHandler.TriggerDelay = _triggerDelay;
									_saSweepAcqHandler.TriggerDelayState = _triggerDelayMode;
									break;
                                case PhysicsEnums.TriggerSource.RFBurst:
									_saSweepAcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.RFBurst;
									_saSweepAcqHandler.TriggerLevel = _triggerLevel;
									_saSweepAcqHandler.TriggerSlope = _triggerSlope;
									_saSweepAcqHandler.TriggerDelay = _triggerDelay;
									_saSweepAcqHandler.TriggerDelayState = _triggerDelayMode;
									break;
                                case PhysicsEnums.TriggerSource.Period:
                                case PhysicsEnums.TriggerSource.Frame:
									_saSweepAcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Period;
									_saSweepAcqHandler.FrameTriggerPeriod = (Double)m_Variables["FrameTriggerPeriod"].Value;
									_saSweepAcqHandler.FrameTrigOffsetOnce = (Double)m_Variables["FrameTrigOffsetOnce"].Value;
									_saSweepAcqHandler.FrameTriggerSync = (PhysicsEnums.PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value;
									break;
                                case PhysicsEnums.TriggerSource.LxiLanEvent:
									_saSweepAcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.LxiLanEvent;
									break;
                                case PhysicsEnums.TriggerSource.LxiAlarm:
									_saSweepAcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.LxiAlarm;
									break;
                                case PhysicsEnums.TriggerSource.LogMag:
									break;
							}

							// The return skips the bookkeeping below. DoPostProcess then sees
							// state 2 and finishes the subrange.
							_saSweepAcqHandler.Setup();
							return;
						}
					}
					else
					{
						// Discrete: each acquisition yields one point, stored at _swSteppedIndex.
						m_Variables["StatusBits"].Value = _saSweepAcqHandler.StatusBits.Clone();

						RangeResults rangeResult;
						if(!_rangeResultsTable.Contains(rangeNumber))
						{
							RangeResults newRange = new RangeResults();
							_rangeResultsTable.Add(rangeNumber, newRange);
						}
						rangeResult = (RangeResults)_rangeResultsTable[rangeNumber];
						rangeResult.RangeNumber = rangeNumber;

						// Source and destination index are both _startIndex, which is zero on this
						// path, so the point lands in slot 0 of the compensation buffers.
						_saSweepAcqHandler.ExData.CopyTo(_compensatedResult[0], _startIndex, _startIndex, 1);
						if(_saSweepAcqHandler.SimultaneousTraces >= 2)
						{
							_saSweepAcqHandler.ExData2.CopyTo(_compensatedResult[1], _startIndex, _startIndex, 1);
						}
						if(_saSweepAcqHandler.SimultaneousTraces == 3)
						{
							_saSweepAcqHandler.ExData3.CopyTo(_compensatedResult[2], _startIndex, _startIndex, 1);
						}

						
						Emi.CompensateAmplitude(_compensatedResult, _startIndex, 1, rangeParameters.DetectorMode, rangeParameters.Detector2Mode, rangeParameters.Detector3Mode, rangeParameters.SimultaneousTraces, EmcStandard, rangeParameters.ResolutionBW, rangeParameters.ResolutionBWX);

						_startIndex = 0;
						// The compensated value moves from slot 0 into the stepped trace at the
						// current step.
						_traceStepped[_swSteppedIndex] = _compensatedResult[0][0];
						if(_saSweepAcqHandler.ExData2 != null && _saSweepAcqHandler.SimultaneousTraces >= 2)
						{
							_traceStepped2[_swSteppedIndex] = _compensatedResult[1][0];
						}
						if(_saSweepAcqHandler.ExData3 != null && _saSweepAcqHandler.SimultaneousTraces >= 3)
						{
							_traceStepped3[_swSteppedIndex] = _compensatedResult[2][0];
						}
						// ValidPoints counts the steps measured so far in this range.
						rangeResult.ValidPoints = _swSteppedIndex + 1;
						rangeResult.ResultTrace[0] = _traceStepped;
						rangeResult.ResultTrace[1] = _traceStepped2;
						rangeResult.ResultTrace[2] = _traceStepped3;
					}
				}
			}
		}


		/// <summary>
		/// NewDataReady marks partial data and each finished subrange or discrete step. The end of
		/// a whole range is signalled through SafeInvokeCompletedEvent.
		/// </summary>
		public event EventHandler NewDataReady;
		public event EventHandler ADCOverload;
		public event EventHandler RFPreselOverload;
		// BEGIN. Include inputs and outputs	

		public void SynchronizeInputOutputParameter(SASweepAcqHandler saSweepAcqHandler)
        {
			// Copies the measurement's I/O settings, including the Dirty flag, onto a handler's
			// own input/output object, along with the preselector offset. SetParameters and
			// CopyAcqHandlerSettings call it as their last step.
			ISAInputOutputProperties target = saSweepAcqHandler.SAInputOutputs;
			ISAInputOutputProperties source = IoSettings;

			target.AmpcorApplyCorrections = source.AmpcorApplyCorrections;
            target.AmpcorFrequencyInterpolation = source.AmpcorFrequencyInterpolation;
            target.AmpcorRFIO1Device = source.AmpcorRFIO1Device;
            target.AmpcorRFIO2Device = source.AmpcorRFIO2Device;
            target.AmpcorRfPort = source.AmpcorRfPort;
            target.AmpcorState = source.AmpcorState;
            target.AmpcorX = source.AmpcorX;
            target.AmpcorY = source.AmpcorY;
            target.AnalogOut = source.AnalogOut;
            target.AnalogOutConflict = source.AnalogOutConflict;
            target.AuxIFFreq = source.AuxIFFreq;
            target.AuxIFOut = source.AuxIFOut;
            target.DCCoupled = source.DCCoupled;
            saSweepAcqHandler.SAInputOutputs.DebugName = IoSettings.DebugName;
            saSweepAcqHandler.SAInputOutputs.Dirty = IoSettings.Dirty;
            target.ExternalReferenceFreqLockBW = source.ExternalReferenceFreqLockBW; 
            target.ExternalReferenceFrequency = source.ExternalReferenceFrequency;
            target.FrequencyReferenceSource = source.FrequencyReferenceSource;
            target.MixerSetup = source.MixerSetup;
            target.MixerSetupIFType = source.MixerSetupIFType;
            target.MPAdapterAmpcorApplyCorrections = source.MPAdapterAmpcorApplyCorrections;
            target.MPAdapterAmpcorFrequencyInterpolation = source.MPAdapterAmpcorFrequencyInterpolation;
            target.MPAdapterAmpcorRFIO0Device = source.MPAdapterAmpcorRFIO0Device;
            target.MPAdapterAmpcorRFIO1Device = source.MPAdapterAmpcorRFIO1Device;
            target.MPAdapterAmpcorRFIO2Device = source.MPAdapterAmpcorRFIO2Device;
            target.MPAdapterAmpcorRFIO3Device = source.MPAdapterAmpcorRFIO3Device;
            target.MPAdapterAmpcorRFIO4Device = source.MPAdapterAmpcorRFIO4Device;
            target.MPAdapterAmpcorRFIO5Device = source.MPAdapterAmpcorRFIO5Device;
            target.MPAdapterAmpcorRFIO6Device = source.MPAdapterAmpcorRFIO6Device;
            target.MPAdapterAmpcorRFIO7Device = source.MPAdapterAmpcorRFIO7Device;
            target.MPAdapterAmpcorRfPort = source.MPAdapterAmpcorRfPort;
            target.MPAdapterAmpcorState = source.MPAdapterAmpcorState;
            target.MPAdapterAmpcorX = source.MPAdapterAmpcorX;
            target.MPAdapterAmpcorY = source.MPAdapterAmpcorY;
            target.MPAdapterInputPort = source.MPAdapterInputPort;
            target.MPAdapterPreamp = source.MPAdapterPreamp;
            target.RFSignalInput = source.RFSignalInput;
            target.SystemResourcesLock = source.SystemResourcesLock;
            target.Trigger1Out = source.Trigger1Out;
            target.Trigger1OutPolarity = source.Trigger1OutPolarity;
            target.Trigger2Out = source.Trigger2Out;
            target.Trigger2OutPolarity = source.Trigger2OutPolarity;
            target.UseMPAdapter = source.UseMPAdapter;
			target.UseRFPreselector = source.UseRFPreselector;
			target.IobCustomOutput = source.IobCustomOutput;
			saSweepAcqHandler.PreSelectorOffset = PreSelectorOffset;
        }		
		// END. Include inputs and outputs	

		private void CopyParameters()
		{
			// Non-Fixed scans rebuild the working range table from the list held under
			// RangeParametersArray, creating a new RangeParameters per entry from the fields
			// assigned below. Fields not assigned here, such as AutoAttenuationMode, the trace
			// maps and the ampcor grouping values, take constructor defaults. Fixed scans leave
			// the table as it is.
			if(_scanType != ScanType.Fixed)
			{
				ArrayList rangeParametersTemp = (ArrayList)m_Variables[NameStrings.RangeParametersArray].Value;
				_rangeParametersTable.Clear();
				for(int i=0; i < rangeParametersTemp.Count; i++)
				{
					RangeParameters sourceRange = (RangeParameters)rangeParametersTemp[i];

					RangeParameters newRange = new RangeParameters();
					newRange.RangeNumber = sourceRange.RangeNumber;
					newRange.StartFrequency = sourceRange.StartFrequency;
					newRange.StopFrequency = sourceRange.StopFrequency;
					newRange.Points = sourceRange.Points;
					newRange.ResolutionBW = sourceRange.ResolutionBW;
					newRange.ResolutionBWMode = sourceRange.ResolutionBWMode;
					newRange.ResolutionBWX = sourceRange.ResolutionBWX;
					newRange.VideoBandwidth = sourceRange.VideoBandwidth;
					newRange.SweepTime = sourceRange.SweepTime;
					newRange.MechAttenuation = sourceRange.MechAttenuation;
					newRange.AutoPreampMode = sourceRange.AutoPreampMode;
					newRange.PreAmpMode = sourceRange.PreAmpMode;
					newRange.SignalInput = sourceRange.SignalInput;

					newRange.StepSize = sourceRange.StepSize;
					newRange.StepSizeMode = sourceRange.StepSizeMode;
					newRange.AutoPreampMode = sourceRange.AutoPreampMode;
					newRange.StepMeasTime = sourceRange.StepMeasTime;
					newRange.MeasTimeMode = sourceRange.MeasTimeMode;
					
					newRange.StepAutoRules= sourceRange.StepAutoRules;
					newRange.RangeLogPercent = sourceRange.RangeLogPercent;
					newRange.ScanPointsMode = sourceRange.ScanPointsMode;
					newRange.ScanTimeMode = sourceRange.ScanTimeMode;
					newRange.DetectorMode = sourceRange.DetectorMode;
					newRange.Detector2Mode = sourceRange.Detector2Mode;	
					newRange.Detector3Mode = sourceRange.Detector3Mode;	
					newRange.SimultaneousTraces = sourceRange.SimultaneousTraces;	
					newRange.VbwAvgType = sourceRange.VbwAvgType;
					newRange.VbwAvgType2 = sourceRange.VbwAvgType2;
					newRange.VbwAvgType3 = sourceRange.VbwAvgType3;
					newRange.SubrangeCount = sourceRange.SubrangeCount;
					newRange.SteppedType = sourceRange.SteppedType;

					_rangeParametersTable.Add(newRange);
				}
			}

			// Trigger settings are cached in every mode; the FftFallout end-point step restores
			// the trigger from these fields.
			_triggerSource = (PhysicsEnums.TriggerSource)m_Variables["TriggerSource"].Value;
			_triggerLevel = (double)m_Variables["TriggerLevel"].Value; 
			_triggerSlope = (PhysicsEnums.TriggerSlope)m_Variables["TriggerSlope"].Value;
			_triggerDelay = (double)m_Variables["TriggerDelay"].Value;
			_triggerDelayMode = (bool)m_Variables["TriggerDelayState"].Value;
		}

		/// <summary>
		/// Runs the tune-and-listen demodulator under a lock on this object. AbortTuneListen does
		/// not take that lock.
		/// </summary>
		public void StartTuneListen()
        {
            lock(this)
			{
				_analogDemod.Execute();
			}
        }

		public void AbortTuneListen()
		{
			_analogDemod.Abort();
		}

	    /// <summary>
	    /// The shared handler, which is null until SetupTask first creates it and again after
	    /// Dispose.
	    /// </summary>
	    public SASweepAcqHandler SaSweepAcqHandler {
            get { return _saSweepAcqHandler; }
        }

        #region Private Variables

		private bool _disposed;
		private int _indexToExecute;
		private int _subrangeToExecute;
		/// <summary>
		/// Points already written by finished subranges of the current range. UpdateDataProcess
		/// adds a subrange's count once all of its buckets have arrived.
		/// </summary>
		private int _subrangeOffset;

		private ScanType _scanType;
		private StepTimeControl _stepTimeControl;        
        private int _numValidPoints;

		/// <summary>
		/// FftFallout progress: 0 means the main acquisition is pending or running, 1 the end-point
		/// step is running, and 2 both are done.
		/// </summary>
		private int _physicsStepCompleted = 0;
		private double[] _physicsStepIncompleteSpan;

		private RFPreselBandLock _rfPreselBandLock;
		private double _rfPreselFilterTuningFreq;
		private double _rfPreselDdsFreq;
		/// <summary>
		/// Discrete step frequencies for the current range. _swSteppedPoint is how many are valid,
		/// and _swSteppedIndex is the one being measured.
		/// </summary>
		private ArraySegmentEx<double> _stepFreq = new ArraySegmentEx<double>();
		private int _swSteppedIndex;
		private int _swSteppedPoint;
		private ArraySegmentEx<float> _traceStepped = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> _traceStepped2 = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> _traceStepped3 = new ArraySegmentEx<float>();
		/// <summary>
		/// Fixed-mode results published through ResultTrace; UpdateDataProcess sets them from
		/// _compensatedResult.
		/// </summary>
		private ArraySegmentEx<float>[] _traceResults = new ArraySegmentEx<float>[TRACE_NUM];
		/// <summary>
		/// Shared working buffers for every scan type: data is copied here, compensated, and then
		/// handed to the results.
		/// </summary>
		private ArraySegmentEx<float>[] _compensatedResult = new ArraySegmentEx<float>[TRACE_NUM];
		private bool _swSteppedCompleted;

		/// <summary>
		/// How many buckets of the current acquisition have been copied so far. ExecuteTask resets
		/// it, and so does each discrete point.
		/// </summary>
		private int _startIndex;

		private PhysicsEnums.TriggerSource _triggerSource;
		private PhysicsEnums.TriggerSlope _triggerSlope;
		/// <summary>
		/// Cached trigger values filled by CopyParameters; 2.0 is only the level before the first
		/// setup.
		/// </summary>
		private double _triggerLevel = 2.0;
		private double _triggerDelay;
		private bool _triggerDelayMode;
		private double _percentOverlap;
		private SASweepAcqHandler _saSweepAcqHandler = null;
		private EventHandler _saSweepAcqNewdataEventHandler = null;
		private EventHandler _saSweepAcqCompletedEventHandler = null;
		private EventHandler _saSweepAcqAbortedEventHandler = null;
		private EventHandler _saSweepAcqADCOverloadEventHandler = null;
		private EventHandler _saSweepAcqRFPreselOverloadEventHandler = null;
        #endregion
    }
}
