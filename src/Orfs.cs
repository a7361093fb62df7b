/*
 * Holds the setup limits, working state and settings surface of the ORFS measurement engine, one
 * part of the partial class Orfs. The constants bound offsets, carriers, FFT sizes and swept point
 * counts. The fields hold acquisition and processing helpers, progress counters, completion flags,
 * current filter settings and a parallel set of m_internal* values. Each public property is a
 * typed view over the string-keyed m_Variables store: the getter reads the entry's Value and casts
 * it, and the setter writes the value back unchanged. Property and key names do not always match,
 * so code that reaches m_Variables directly must use the key string as written in the accessor.
 */
namespace Agilent.SA.MAC
{
	using System;
	using System.Collections;
	using Agilent.Common.MemoryManager;
	using Agilent.SA.Instrument;
	using Agilent.SA.Instrument.Shared;
	using Agilent.SA.MAC;
	using Agilent.SA.MAC.OrfsMac;
	using Agilent.SA.Types;
	using Agilent.SAPhysics;
	using Agilent.SAPhysics.Interfaces;
	using Agilent.SAPhysics.ProgSig;
	using Agilent.SA.Dsp;
	using Agilent.Physics;

	[MacEngineAttribute("ORFS Measurement Class", "Measurement")]

	/// <summary> 
	///	  Compute the Offset Radio Frequency Spectrum (ORFS).
	/// </summary>
	public partial class Orfs : MacMeasBase, ISAInputOutput
	{
		/// <summary>
		/// Both offset bounds are public so other code can size offset arrays from them: 41 is the
		/// larger limit and 15 the smaller one.
		/// </summary>
		public const int MAX_OFFSETS = 41;
		public const int MAX_OFFSETS_ORG = 15;
		/// <summary>
		/// Private bound on carriers; the NumOfCarriers setter below writes its value straight to
		/// the store without comparing it to this constant.
		/// </summary>
		private const int MAX_NUM_OF_CARRIERS = 16;
		private const int NUM_SYNC_STATES = 64;
		private const int MAX_ACQ = 200;
		private const double VbwRbwCompen = -0.188;
		/// <summary>
		/// Internal, so visible across the assembly. For a Tukey window the ratio is the fraction
		/// of the record inside the cosine taper: with 0.25 and 1000 samples, 250 samples taper,
		/// 125 at each end, and the middle 750 stay flat.
		/// </summary>
		internal const double TUKEY_R = 0.25;
		/// <summary>
		/// 65536 is 2^16, a power of two.
		/// </summary>
		private const int MAX_FFT_POINTS = 65536;
		/// <summary>
		/// Written in exponent form, this is 3,600,000.
		/// </summary>
		public const double SWEPT_SPAN = 3.6e+06;
		/// <summary>
		/// The point counts are all odd: 1001 points give one centre point with 500 on each side,
		/// and 801 gives 400 on each side.
		/// </summary>
		public const int SWEPT_POINTS = 1001;
		public const int SWEPT_POINTS_For_WIDEBAND_NOISE = 10001;
		/// <summary>
		/// Equal to SWEPT_POINTS_For_WIDEBAND_NOISE, so 10001 is the largest of the swept point
		/// counts declared here.
		/// </summary>
		public const int MAX_SWEPT_POINTS = 10001;
		public const int SWEPT_POINTS_For_ZeroSpan = 801;
		private const int MAX_RBWFILTER_BUFFER = 30;
		/// <summary>
		/// Bound on the number of exception frequency bands; the four exception arrays at the end
		/// of the class are stored as given and are not trimmed to it.
		/// </summary>
		public const int MAX_NUM_OF_FREQUENCY_BANDS_FOR_EXCEPTION = 40;

		/// <summary>
		/// Each acquisition or processing handler is declared next to an EventHandler field of its
		/// own for a completion callback: IQ acquisition, swept acquisition and the bebop handler.
		/// </summary>
		protected IQAcqHandler m_iqAcqHandler;
		private EventHandler m_iqAcqCompletedEventHandler;
		protected SASweepAcqHandler m_sweepAcqHandler;
		private EventHandler m_sweepAcqCompletedEventHandler;
		protected CopyFromSystemOnSetupType m_CopyFromSystemOnSetup;
		protected SAInputOutputProperties m_ioSettings;
		protected EdgeEvmBebopHandler m_bebopHandler;
		private EventHandler m_bebopCompletedEventHandler;
		/// <summary>
		/// The conductor works on ArraySegmentEx&lt;float&gt; segments, so FFT input here is single
		/// precision while the other numeric fields of the class are double.
		/// </summary>
		private FftConductor<ArraySegmentEx<float>> m_fftConductor;
		private ResultsConductor m_resultsConductor;
		private ChannelPowerEngine m_binPowerEngine;
		private SyncTunedFilterMop m_syncTunedFilterMop;
		private bool m_disposed;
		/// <summary>
		/// All four arrays share the element type OffsetInformationType, so any one of the single,
		/// multi or carrier offset tables can be assigned to m_info without conversion.
		/// </summary>
		private OffsetInformationType[] m_info;
		private OffsetInformationType[] m_singleOffsetInfo;
		private OffsetInformationType[] m_multiOffsetInfo;
		private OffsetInformationType[] m_carrierOffsetInfo;
		/// <summary>
		/// Counters for averaging, offset and carrier position, plus separate progress counters for
		/// the FFT, DTD, carrier, swept reference and swept exception-narrow stages.
		/// </summary>
		private int m_averageCount;
		private int m_numberOfOffsets;
		private int m_total;
		private int m_fftProgressCounter;
		private int m_dtdProgressCounter;
		private int m_carProgressCounter;
		private int m_progressCounter;
		private int m_sweptRefMeasProgressCounter;
		private int m_sweptExcepNarrowProgressCounter;
		private int m_offsetIndex;
		private int m_carrierIndex;
		private int m_averageNumber;
		/// <summary>
		/// Three separate fast-average flags: a general one, one for reference power and one for
		/// offsets.
		/// </summary>
		private bool m_execFastAverage;
		private bool m_execRefPwrFastAverage;
		private bool m_execOffsetFastAverage;
		private int m_dtdNegPos;
		/// <summary>
		/// Completion flags for the transient, modulation and FFT stages, plus a flag to skip DTD.
		/// </summary>
		private bool m_doneWithTrans;
		private bool m_doneWithMod;
		private bool m_doneWithFft;
		private bool m_skipDtd;
		private int m_modStart1;
		private int m_modStart2;
		private int m_modWidth;
		private double m_sampleInterval;
		private double m_sampleRate;
		private double m_taperTime;
		private double m_timeSlotTime;
		private double m_t0Sec;
		private double m_t0SecFrame;
		/// <summary>
		/// The current VBW, RBW and filter type are held apart from the m_internal* values further
		/// down.
		/// </summary>
		private double m_currentVbw;
		private double m_currentRbw;
		private FilterType m_currentFilterType;
		private double m_actualSweepTime;
		private double m_internalSweptCenterFrequency;
		private double m_internalSweptSpan;
		private double m_dtdFfmodSweepTime;
		private double m_dtdModSweepTime;
		private double m_dtdTransSweepTime;
		/// <summary>
		/// The m_internal* fields mirror settings of sweep time, RBW, VBW, detector, LO mode,
		/// average type, attenuation, trigger, gate and frame-trigger offset, typed with the same
		/// PhysicsEnums and GPSA enums as the public properties.
		/// </summary>
		private double m_internalSweepTime;
		private double m_internalResolutionBw;
		private double m_internalVideoBw;
		private PhysicsEnums.DetectorMode m_internalDetectorMode;
		private PhysicsEnums.LOMode m_internalLOMode;
		private Agilent.SA.GPSA.AverageType m_internalVbwAvgType;
		private double m_internalElecAttenuation;
		private PhysicsEnums.TriggerSource m_internalTriggerSource;
		private double m_internalTriggerDelay;
		private bool m_internalTriggerDelayState;
		private PhysicsEnums.PeriodTrigSyncSource m_internalPeriodicTrigSyncSource;
		private bool m_internalGateState;
		private double m_internalGateDelay;
		private double m_internalGateHoldoff;
		private bool m_internalGateHoldoffAuto;
		private int m_singleOffsetProgress;
		private int m_refPwrAvgNumber;
		private double m_internalFrameTrigOffset;
		/// <summary>
		/// Two result arrays for multiple offsets; the second one is named for limited custom
		/// offsets.
		/// </summary>
		private double[] m_multiOffsetResults;
		private double[] m_multiOffsetResultsForLimitedCustom;
		/// <summary>
		/// ArrayList holds elements as object, so each coefficient read from it needs a cast, and a
		/// wrong element type only fails at that cast.
		/// </summary>
		private ArrayList m_filterCoef;
		private bool m_demodRequired;
		private bool m_syncFailed;
		/// <summary>
		/// Reference-power and frequency-scan "measured" flags are kept per RBW, one bool per 30k,
		/// 100k and 300k case, so a result measured for one RBW does not mark another as done.
		/// </summary>
		private bool m_sweptReferencePowerMeasured;
		private bool m_sweptReferencePowerMeasuredFor30kRbw;
		private bool m_sweptReferencePowerMeasuredFor100kRbw;
		private bool m_sweptReferencePowerMeasuredFor300kRbw;
		private bool m_sweptFreqScanMeasuredFor30kRbwForException;
		private bool m_sweptFreqScanMeasuredFor30kRbwForAdaptive;
		private bool m_sweptLowerFreqScanMeasuredFor30kRbwForAdaptive;
		private bool m_sweptUpperFreqScanMeasuredFor30kRbwForAdaptive;
		/// <summary>
		/// A count alongside the adaptive 30k scan flags, and next to it the index of the carrier
		/// used for swept reference power.
		/// </summary>
		private int m_sweptFreqScanMeasuredCountFor30kRbwForAdaptive;
		private int m_sweptReferencePowerCarrierIndex;
		/// <summary>
		/// The same per-RBW pattern is repeated for the multi-offset modulation reference power,
		/// with a single flag for the transient reference power.
		/// </summary>
		private bool m_multiOffsetModRefPowerMeasured;
		private bool m_multiOffsetModRefPowerMeasuredFor30kRbw;
		private bool m_multiOffsetModRefPowerMeasuredFor100kRbw;
		private bool m_multiOffsetModRefPowerMeasuredFor300kRbw;
		private bool m_multiOffsetTransRefPowerMeasured;
		/// <summary>
		/// Outer carrier frequencies of a multi-carrier setup, with the swept point interval and
		/// the point count used for compensation.
		/// </summary>
		private double m_lowerMostCarrFreq;
		private double m_upperMostCarrFreq;
		private double m_sweptPointInterval;
		private int m_sweptPointsForCompensation;
		private bool m_customRBWTypeSupported;
		private bool m_sweptFilterGroupDelayAvailable;

		#region IOrfs interface

		/// <summary>
		/// Every getter in this region indexes m_Variables by a string key and casts Value. Value
		/// types are unboxed, so the stored object must be boxed as exactly that type: a boxed int
		/// 5 read through a (double) cast throws InvalidCastException, even though int converts to
		/// double.
		/// </summary>
		[System.ComponentModel.Category("01) System Parameters")]
		public PhysicsEnums.SimulationType DataSourceSimulationType
		{
			get
			{
				// Unboxing to an enum succeeds when the box holds that enum or its underlying
				// integral type; any other type throws.
				return (PhysicsEnums.SimulationType) m_Variables["DataSourceSimulationType"].Value;
			}
			set
			{
				m_Variables["DataSourceSimulationType"].Value = value;
			}
		}
        
		[System.ComponentModel.Category("01) System Parameters")]
		public PhysicsEnums.LocationType DataSourceLocationType
		{
			get
			{
				return (PhysicsEnums.LocationType) m_Variables["DataSourceLocationType"].Value;
			}
			set
			{
				m_Variables["DataSourceLocationType"].Value = value;
			}
		}

		[System.ComponentModel.Category("01) System Parameters")]
		public string PhysicsServerLocation
		{
			get
			{
				// A string cast is a reference conversion: a stored null comes back as null, and
				// any non-string object throws.
				return (string) m_Variables["PhysicsServerLocation"].Value;
			}
			set
			{
				m_Variables["PhysicsServerLocation"].Value = value;
			}
		}

		[System.ComponentModel.Category("01) System Parameters")]
		public string DataSourceLocation
		{
			get
			{
				return (string) m_Variables["DataSourceLocation"].Value;
			}
			set
			{
				m_Variables["DataSourceLocation"].Value = value;
			}
		}

		/// <summary>
		/// The numeric prefixes in the category names sort the groups as strings, so "01)" comes
		/// before "02)" and "08)" after "04)".
		/// </summary>
		[System.ComponentModel.Category("02) RF Parameters")]
		public double CenterFrequency
		{
			get
			{ 
				return (double) m_Variables["CenterFrequency"].Value; 
			}
			set
			{
				m_Variables["CenterFrequency"].Value = value;
			}
		}

		[System.ComponentModel.Category("02) RF Parameters")]
		public double MechAttenuation
		{
			get
			{ 
				return (double) m_Variables["MechAttenuation"].Value; 
			}
			set
			{
				m_Variables["MechAttenuation"].Value = value;
			}
		}

		[System.ComponentModel.Category("02) RF Parameters")]
		public double ElecAttenuation
		{
			get
			{ 
				return (double) m_Variables["ElecAttenuation"].Value; 
			}

			set
			{
				m_Variables["ElecAttenuation"].Value = value;
			}
		}

		/// <summary>
		/// The store key is "ElecAttBypass", not the property name, so renaming the property does
		/// not change the key.
		/// </summary>
		[System.ComponentModel.Category("02) RF Parameters")] 
		public bool BypassElecAttenuation
		{
			get
			{ 
				return (bool) m_Variables["ElecAttBypass"].Value; 
			}

			set
			{
				m_Variables["ElecAttBypass"].Value = value;
			}
		}

		[System.ComponentModel.Category("02) RF Parameters")]
		public double ExternalAtten
		{
			get
			{ 
				return (double) m_Variables["ExternalAtten"].Value; 
			}
			set
			{
				m_Variables["ExternalAtten"].Value = value;
			}
		}

		/// <summary>
		/// Both gain accessors use "FrontEndGain" and "FrontEndGainMode" as keys.
		/// </summary>
		[System.ComponentModel.Category("02) RF Parameters")]
		public double FeGain
		{
			get{ return (double) m_Variables["FrontEndGain"].Value; }
			set{ m_Variables["FrontEndGain"].Value = value; }
		}

		[System.ComponentModel.Category("02) RF Parameters")] 
		public ManualAutoOff FeGainMode
		{
			get{ return (ManualAutoOff)m_Variables["FrontEndGainMode"].Value; }
			set{ m_Variables["FrontEndGainMode"].Value = value; }
		}

		/// <summary>
		/// Unlike every other getter here, this one reads through SafeGetValue&lt;T&gt; instead of
		/// indexing and casting. It also carries no Category attribute.
		/// </summary>
		public IRFInputPowerRange RFInputPowerRange
		{
			get{ return m_Variables.SafeGetValue<IRFInputPowerRange>("RFInputPowerRange"); }
			set{ m_Variables["RFInputPowerRange"].Value = value; }
		}

		/// <summary>
		/// Guid is a value type, so a null stored under "ResourceLock" makes the unboxing cast
		/// throw NullReferenceException.
		/// </summary>
		[System.ComponentModel.Category("02) RF Parameters")] 
		public Guid ResourceLock
		{
			get { return (Guid) m_Variables["ResourceLock"].Value; }
			set { m_Variables["ResourceLock"].Value = value; }
		}

		/// <summary>
		/// The key contains a space, "Noise Corrections", and must be matched exactly, space
		/// included.
		/// </summary>
		[System.ComponentModel.Category("02) RF Parameters")] 
		public bool NoiseCorrections
		{
			get { return (bool) m_Variables["Noise Corrections"].Value; }
			set { m_Variables["Noise Corrections"].Value = value; }
		}

		[System.ComponentModel.Category("02) RF Parameters")]
		public double ReferenceLevel
		{
			get
			{ 
				return (double) m_Variables["ReferenceLevel"].Value; 
			}
			set
			{
				m_Variables["ReferenceLevel"].Value = value;
			}
		}

		[System.ComponentModel.Category("02) RF Parameters")]
		public double ScalePerDiv
		{
			get
			{ 
				return (double) m_Variables["ScalePerDiv"].Value;
			}
			set
			{
				m_Variables["ScalePerDiv"].Value = value;
			}
		}

		[System.ComponentModel.Category("02) RF Parameters")]
		public double PreSelectorOffset
		{
			get
			{ 
				return (double) m_Variables["PreSelectorOffset"].Value;
			}
			set
			{
				m_Variables["PreSelectorOffset"].Value = value;
			}
		}

		[System.ComponentModel.Category("02) RF Parameters")] 
		public bool UsePreSelector
		{
			get
			{ 
				return (bool) m_Variables["UsePreSelector"].Value; 
			}

			set
			{
				m_Variables["UsePreSelector"].Value = value;
			}
		}

		[System.ComponentModel.Category("02) RF Parameters")] 
		public bool LowBandSwitchBypass
		{
			get
			{ 
				return (bool) m_Variables["LowBandSwitchBypass"].Value; 
			}

			set
			{
				m_Variables["LowBandSwitchBypass"].Value = value;
			}
		}

		[System.ComponentModel.Category("02) RF Parameters")]
		public PhysicsEnums.PreAmpMode PreAmpMode
		{
			get{ return (PhysicsEnums.PreAmpMode)m_Variables["PreAmpMode"].Value; }
			set{ m_Variables["PreAmpMode"].Value = value; }
		}

		[System.ComponentModel.Category("02) RF Parameters")]
		public PhysicsEnums.OnOff TimeCorrections
		{
			get{ return (PhysicsEnums.OnOff)m_Variables["TimeCorrections"].Value; }
			set{ m_Variables["TimeCorrections"].Value = value; }
		}

		/// <summary>
		/// Like RFInputPowerRange, this property has no Category attribute.
		/// </summary>
		public PhysicsEnums.LOMode LOMode
		{
			get{ return (PhysicsEnums.LOMode)m_Variables["LOMode"].Value; }
			set{ m_Variables["LOMode"].Value = value; }
		}

		[System.ComponentModel.Category("08) System Results")]	
		public PhysicsEnums.OffLowMedHigh RecycleData
		{
			get{ return (PhysicsEnums.OffLowMedHigh) m_Variables["RecycleData"].Value; }
			set{ m_Variables["RecycleData"].Value = value; }
		}

		/// <summary>
		/// Hashtable keys and values are object, so readers of these errors, warnings and status
		/// bits must cast each entry themselves.
		/// </summary>
		[System.ComponentModel.Category("08) System Results")]	
		public Hashtable ErrorsAndWarnings
		{ 
			get{ return (Hashtable) m_Variables["ErrorsAndWarnings"].Value; } 
			set{ m_Variables["ErrorsAndWarnings"].Value = value; }
		}

		[System.ComponentModel.Category("08) System Results")]	
		public Hashtable StatusBits
		{ 
			get{ return (Hashtable) m_Variables["StatusBits"].Value; } 
			set{ m_Variables["StatusBits"].Value = value; }
		}

		/// <summary>
		/// The property is TriggerSourceSelection, but its key is "TriggerSource".
		/// </summary>
		[System.ComponentModel.Category("03) Trigger Parameters")]	
		public PhysicsEnums.TriggerSource TriggerSourceSelection
		{
			get{ return (PhysicsEnums.TriggerSource)m_Variables["TriggerSource"].Value;}
			set{ m_Variables["TriggerSource"].Value = value;}
		}

		[System.ComponentModel.Category("03) Trigger Parameters")]	
		public double TriggerLevel
		{
			get{ return (double) m_Variables["TriggerLevel"].Value; }
			set{ m_Variables["TriggerLevel"].Value = value; }
		}

		/// <summary>
		/// The getter reads into a local before returning it; the result is the same as a direct
		/// cast.
		/// </summary>
		[System.ComponentModel.Category("03) Trigger Parameters")]	
		public double TriggerDelay
		{
			get
			{
				double triggerDelaySec = (double) m_Variables["TriggerDelay"].Value;
				return triggerDelaySec;
			}

			set
			{
				m_Variables["TriggerDelay"].Value = value;
			}
		}
        
		[System.ComponentModel.Category("03) Trigger Parameters")]	
		public bool TriggerDelayState
		{
			get{ return (bool) m_Variables["TriggerDelayState"].Value; }
			set{ m_Variables["TriggerDelayState"].Value = value; }
		}
        
		/// <summary>
		/// An int count stored under its own key, apart from the double TriggerDelay and the bool
		/// TriggerDelayState.
		/// </summary>
		[System.ComponentModel.Category("03) Trigger Parameters")]	
		public int TriggerDelayPoints
		{
			get{ return (int) m_Variables["TriggerDelayPoints"].Value; }
			set{ m_Variables["TriggerDelayPoints"].Value = value; }
		}
        
		[System.ComponentModel.Category("03) Trigger Parameters")]	
		public PhysicsEnums.TriggerSlope TriggerSlope
		{
			get{ return (PhysicsEnums.TriggerSlope)m_Variables["TriggerSlope"].Value;}
			set{ m_Variables["TriggerSlope"].Value = value;}
		}
        
		[System.ComponentModel.Category("03) Trigger Parameters")]	
		public double FrameTriggerPeriod
		{
			get{ return (double) m_Variables["FrameTriggerPeriod"].Value; }
			set{ m_Variables["FrameTriggerPeriod"].Value = value; }
		}

		/// <summary>
		/// Stored under "FrameTriggerSync".
		/// </summary>
		[System.ComponentModel.Category("03) Trigger Parameters")]	
		public PhysicsEnums.PeriodTrigSyncSource FrameTriggerSyncSource
		{
			get{ return (PhysicsEnums.PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value;}
			set{ m_Variables["FrameTriggerSync"].Value = value;}
		}
        
		/// <summary>
		/// Stored under "FrameTrigOffsetOnce", a key that does not follow the property name.
		/// </summary>
		[System.ComponentModel.Category("03) Trigger Parameters")]
		public double FrameTriggerOffset
		{
			get{return (double) m_Variables["FrameTrigOffsetOnce"].Value;}
			set{m_Variables["FrameTrigOffsetOnce"].Value = value;}
		}
        
		[System.ComponentModel.Category("03) Trigger Parameters")]	
		public double TriggerTimeout
		{
			get{ return (double) m_Variables["TriggerTimeout"].Value; }
			set{ m_Variables["TriggerTimeout"].Value = value; }
		}

		[System.ComponentModel.Category("03) Trigger Parameters")]	
		public double TriggerHoldoff
		{
			get{ return (double) m_Variables["TriggerHoldoff"].Value; }
			set{ m_Variables["TriggerHoldoff"].Value = value; }
		}

		[System.ComponentModel.Category("03) Trigger Parameters")]	
		public bool TriggerHoldoffMode
		{
			get{ return (bool) m_Variables["TriggerHoldoffMode"].Value; }
			set{ m_Variables["TriggerHoldoffMode"].Value = value; }
		}

		[System.ComponentModel.Category("03) Trigger Parameters")]	
		public TriggerHoldoffType TriggerHoldoffType
		{
			get{ return (TriggerHoldoffType)m_Variables["TriggerHoldoffType"].Value;}
			set{ m_Variables["TriggerHoldoffType"].Value = value;}
		}

		[System.ComponentModel.Category("03) Trigger Parameters")]	
		public double AutoTriggerTime
		{
			get{ return (double) m_Variables["AutoTriggerTime"].Value; }
			set{ m_Variables["AutoTriggerTime"].Value = value; }
		}

		/// <summary>
		/// The state uses key "AutoTrigger", and the time uses "AutoTriggerTime".
		/// </summary>
		[System.ComponentModel.Category("03) Trigger Parameters")]	
		public bool AutoTriggerState
		{
			get{ return (bool) m_Variables["AutoTrigger"].Value; }
			set{ m_Variables["AutoTrigger"].Value = value; }
		}

		[System.ComponentModel.Category("03) Trigger Parameters")]	
		public RfBurstTriggerBandwidth RfBurstTriggerBandwidth
		{
			get{ return (RfBurstTriggerBandwidth)m_Variables["RfBurstTriggerBandwidth"].Value;}
			set{ m_Variables["RfBurstTriggerBandwidth"].Value = value;}
		}
        
		[System.ComponentModel.Category("03) Trigger Parameters")]	
		public RfBurstTriggerLevelType RfBurstTriggerLevelType
		{
			get{ return (RfBurstTriggerLevelType)m_Variables["RfBurstTriggerLevelType"].Value;}
			set{ m_Variables["RfBurstTriggerLevelType"].Value = value;}
		}

		/// <summary>
		/// "035)" sorts after "03)" and before "04)": after the shared "03", ')' (0x29) is lower
		/// than '5' (0x35), and at the second character '3' is lower than '4'.
		/// </summary>
		[System.ComponentModel.Category("035) Meas Global Parameters")]	
		public RadioDevice RadioDevice
		{
			get{return (RadioDevice)m_Variables["RadioDevice"].Value;}
			set{m_Variables["RadioDevice"].Value = value;}
		}

		[System.ComponentModel.Category("035) Meas Global Parameters")]	
		public GsmBtsType BtsType
		{
			get{ return (GsmBtsType) m_Variables["BtsType"].Value; }
			set{ m_Variables["BtsType"].Value = value; }
		}

		[System.ComponentModel.Category("035) Meas Global Parameters")]
		public int TimeSlot
		{
			get
			{ 
				return (int) m_Variables["TimeSlot"].Value; 
			}
			set
			{
				m_Variables["TimeSlot"].Value = value;
			}
		}

		[System.ComponentModel.Category("035) Meas Global Parameters")] 
		public bool TimeSlotState
		{
			get
			{ 
				return (bool) m_Variables["TimeSlotState"].Value; 
			}
			set
			{
				m_Variables["TimeSlotState"].Value = value;
			}
		}

		[System.ComponentModel.Category("035) Meas Global Parameters")] 
		public double RfSyncDelay
		{
			get
			{ 
				return (double) m_Variables["RfSyncDelay"].Value; 
			}
			set
			{
				m_Variables["RfSyncDelay"].Value = value;
			}
		}

		[System.ComponentModel.Category("035) Meas Global Parameters")]
		public GsmBtsClass BtsClass
		{
			get{ return (GsmBtsClass) m_Variables["BtsClass"].Value; }
			set{ m_Variables["BtsClass"].Value = value; }
		}

		/// <summary>
		/// The setter stores any int without checking it.
		/// </summary>
		[System.ComponentModel.Category("035) Meas Global Parameters")]
		public int NumOfCarriers
		{
			get{ return (int) m_Variables["NumOfCarriers"].Value; }
			set{ m_Variables["NumOfCarriers"].Value = value; }
		}

		[System.ComponentModel.Category("035) Meas Global Parameters")] 
		public int RefCarrier
		{
			get
			{ 
				return (int) m_Variables["RefCarrier"].Value; 
			}
			set
			{
				m_Variables["RefCarrier"].Value = value;
			}
		}

		/// <summary>
		/// Array properties cast Value to the array type, so a stored null is returned as null, and
		/// callers indexing the result must handle that.
		/// </summary>
		[System.ComponentModel.Category("035) Meas Global Parameters")]
		public YesNoType[] CarrierPwrPresentArray
		{
			get
			{
				return (YesNoType[]) m_Variables["CarrierPwrPresentArray"].Value; 
			}

			set
			{
				m_Variables["CarrierPwrPresentArray"].Value = value;
			}
		}

		[System.ComponentModel.Category("035) Meas Global Parameters")]	
		public double[] CarrierIntervalArray
		{
			get
			{
				return (double[]) m_Variables["CarrierIntervalArray"].Value; 
			}

			set
			{
				m_Variables["CarrierIntervalArray"].Value = value;
			}
		}

		[System.ComponentModel.Category("035) Meas Global Parameters")]	
		public GsmCarrFreqAllocation CarrFreqAllocation
		{
			get{ return (GsmCarrFreqAllocation) m_Variables["CarrFreqAllocation"].Value; }
			set{ m_Variables["CarrFreqAllocation"].Value = value; }
		}

		[System.ComponentModel.Category("035) Meas Global Parameters")]	
		public int CarrFreqAllocBreakPt
		{
			get{ return (int) m_Variables["CarrFreqAllocBreakPt"].Value; }
			set{m_Variables["CarrFreqAllocBreakPt"].Value = value; }
		}

		[System.ComponentModel.Category("035) Meas Global Parameters")]	
		public double CarrFreqAllocSeparation
		{
			get{ return (double) m_Variables["CarrFreqAllocSeparation"].Value; }
			set{m_Variables["CarrFreqAllocSeparation"].Value = value; }
		}
		
		/// <summary>
		/// PowerRefCarrierType and ManualMethodStateOn carry no Category attribute.
		/// </summary>
		public PowRefCarrierType PowerRefCarrierType
		{
			get{ return (PowRefCarrierType) m_Variables["PowerRefCarrierType"].Value; }
			set{ m_Variables["PowerRefCarrierType"].Value = value; }
		}

		public bool ManualMethodStateOn
		{
			get { return (bool) m_Variables["ManualMethodStateOn"].Value; }
			set { m_Variables["ManualMethodStateOn"].Value = value; }
		}


		[System.ComponentModel.Category("04) Meas Parameters")]	
		public int TransCaptureTime
		{
			get
			{ 
				return (int) m_Variables["TransCaptureTime"].Value; 
			}

			set
			{
				m_Variables["TransCaptureTime"].Value = value;
			}
		}

		/// <summary>
		/// AverageBursts and AverageState are separate entries. MAX_ACQ is not applied to the count
		/// here.
		/// </summary>
		[System.ComponentModel.Category("04) Meas Parameters")]	
		public int AverageBursts
		{
			get
			{
				return (int) m_Variables["AverageBursts"].Value;
			}

			set
			{
				m_Variables["AverageBursts"].Value = value;
			}
		}

		[System.ComponentModel.Category("04) Meas Parameters")] 
		public bool AverageState
		{
			get
			{ 
				return (bool) m_Variables["AverageState"].Value; 
			}

			set
			{
				m_Variables["AverageState"].Value = value;
			}
		}

		[System.ComponentModel.Category("04) Meas Parameters")] 
		public double AveragePercentage
		{
			get
			{ 
				return (double) m_Variables["AveragePercentage"].Value; 
			}
			set
			{
				m_Variables["AveragePercentage"].Value = value;
			}
		}


		[System.ComponentModel.Category("04) Meas Parameters")]	
		public int TotalProgressCount
		{
			get
			{ 
				return (int) m_Variables["TotalProgressCount"].Value; 
			}

			set
			{
				m_Variables["TotalProgressCount"].Value = value;
			}
		}

		/// <summary>
		/// The reference-power average count and its on/off state are stored apart from the burst
		/// average pair above.
		/// </summary>
		[System.ComponentModel.Category("04) Meas Parameters")]	
		public int ReferencePowerAverage
		{
			get
			{ 
				return (int) m_Variables["ReferencePowerAverage"].Value; 
			}

			set
			{
				m_Variables["ReferencePowerAverage"].Value = value;
			}
		}

		[System.ComponentModel.Category("04) Meas Parameters")] 
		public bool ReferencePowerAverageState
		{
			get
			{ 
				return (bool) m_Variables["ReferencePowerAverageState"].Value; 
			}

			set
			{
				m_Variables["ReferencePowerAverageState"].Value = value;
			}
		}

		[System.ComponentModel.Category("04) Meas Parameters")]
		public MeasType MeasTypeSelection
		{
			get
			{ 
				return (MeasType) m_Variables["MeasTypeSelection"].Value; 
			}

			set
			{
				m_Variables["MeasTypeSelection"].Value = value;
			}
		}

		[System.ComponentModel.Category("04) Meas Parameters")]	
		public MeasMethod MeasMethodSelection
		{
			get
			{ 
				return (MeasMethod) m_Variables["MeasMethodSelection"].Value; 
			}

			set
			{
				m_Variables["MeasMethodSelection"].Value = value;
			}
		}
        

		[System.ComponentModel.Category("04) Meas Parameters")] 
		public double SingleOffsetFrequency
		{
			get
			{ 
				return (double) m_Variables["SingleOffsetFrequency"].Value; 
			}

			set
			{
				m_Variables["SingleOffsetFrequency"].Value = value;
			}
		}

		[System.ComponentModel.Category("04) Meas Parameters")] 
		public bool FastAverage
		{
			get
			{ 
				return (bool) m_Variables["FastAverage"].Value;
			}

			set
			{
				m_Variables["FastAverage"].Value = value;
			}
		}

		[System.ComponentModel.Category("04) Meas Parameters")] 
		public bool FastPeakDet
		{
			get
			{ 
				return (bool) m_Variables["FastPeakDet"].Value; 
			}
			set
			{
				m_Variables["FastPeakDet"].Value = value;
			}
		}


		[System.ComponentModel.Category("04) Meas Parameters")] 
		public bool IfHighGain
		{
			get
			{
				return (bool) m_Variables["IfHighGain"].Value; 
			}
			set
			{
				m_Variables["IfHighGain"].Value = value;
			}
		}

		/// <summary>
		/// Despite the IqRequest prefix, the keys are "IFGain" and "RFGain".
		/// </summary>
		[System.ComponentModel.Category("04) Meas Parameters")] 
		public double IqRequestIFGain
		{
			get
			{ 
				return (double) m_Variables["IFGain"].Value; 
			}
			set
			{
				m_Variables["IFGain"].Value = value;
			}
		}
		
		[System.ComponentModel.Category("04) Meas Parameters")] 
		public double IqRequestRFGain
		{
			get
			{ 
				return (double) m_Variables["RFGain"].Value; 
			}
			set
			{
				m_Variables["RFGain"].Value = value;
			}
		}

		[System.ComponentModel.Category("04) Meas Parameters")] 
		public bool MeasModeIsGmsk
		{
			get
			{ 
				return (bool) m_Variables["MeasModeIsGmsk"].Value; 
			}
			set
			{
				m_Variables["MeasModeIsGmsk"].Value = value;
			}
		}

		[System.ComponentModel.Category("04) Meas Parameters")] 
		public double CenterFrequencyOffset
		{
			get
			{
				return (double) m_Variables["CenterFrequencyOffset"].Value; 
			}
			set
			{
				m_Variables["CenterFrequencyOffset"].Value = value;
			}
		}

		/// <summary>
		/// The offset list is stored as given; nothing here limits its length to MAX_OFFSETS.
		/// </summary>
		[System.ComponentModel.Category("04) Meas Parameters")] 
		public double[] CarrierFrequencyOffsetList
		{
			get
			{
				return (double[]) m_Variables["CarrierFrequencyOffsetList"].Value; 
			}
			set
			{
				m_Variables["CarrierFrequencyOffsetList"].Value = value;
			}
		}

		/// <summary>
		/// The RBW values for the carrier, close, far and far-2 cases are separate doubles, with
		/// only the carrier RBW paired with an auto flag.
		/// </summary>
		[System.ComponentModel.Category("04) Meas Parameters")] 
		public double ModCarrierRbw
		{
			get
			{
				return (double) m_Variables["ModCarrierRbw"].Value; 
			}
			set
			{
				m_Variables["ModCarrierRbw"].Value = value;
			}
		}

		[System.ComponentModel.Category("04) Meas Parameters")] 
		public bool ModCarrierRbwAuto
		{
			get
			{ 
				return (bool) m_Variables["ModCarrierRbwAuto"].Value; 
			}

			set
			{
				m_Variables["ModCarrierRbwAuto"].Value = value;
			}
		}

		[System.ComponentModel.Category("04) Meas Parameters")] 
		public double ModCloseOffsetRbw
		{
			get
			{ 
				return (double) m_Variables["ModCloseOffsetRbw"].Value; 
			}
			set
			{
				m_Variables["ModCloseOffsetRbw"].Value = value;
			}
		}
		
		[System.ComponentModel.Category("04) Meas Parameters")] 
		public double ModFarOffsetRbw
		{
			get
			{
				return (double) m_Variables["ModFarOffsetRbw"].Value; 
			}
			set
			{
				m_Variables["ModFarOffsetRbw"].Value = value;
			}
		}

		[System.ComponentModel.Category("04) Meas Parameters")] 
		public double ModFar2OffsetRbw
		{
			get
			{ 
				return (double) m_Variables["ModFar2OffsetRbw"].Value; 
			}
			set
			{
				m_Variables["ModFar2OffsetRbw"].Value = value;
			}
		}


		[System.ComponentModel.Category("04) Meas Parameters")] 
		public double[] CarrPowerList
		{
			get
			{ 
				return (double[]) m_Variables["CarrPowerList"].Value; 
			}
			set
			{
				m_Variables["CarrPowerList"].Value = value;
			}
		}

		[System.ComponentModel.Category("04) Meas Parameters")] 
		public double[] InterModFreqList
		{
			get
			{ 
				return (double[]) m_Variables["InterModFreqList"].Value; 
			}
			set
			{
				m_Variables["InterModFreqList"].Value = value;
			}
		}

		/// <summary>
		/// The property is NonContiguousRegionSelection, but its key is "NonContiguousRegion".
		/// </summary>
		[System.ComponentModel.Category("04) Meas Parameters")] 
		public NonContiguousRegion NonContiguousRegionSelection
		{
			get
			{ 
				return (NonContiguousRegion) m_Variables["NonContiguousRegion"].Value; 
			}
			set
			{
				m_Variables["NonContiguousRegion"].Value = value;
			}
		}

		/// <summary>
		/// The lower and upper frequency arrays and their band-mode arrays are four independent
		/// store entries, so matching lengths and index-by-index pairing rest on the callers that
		/// set them.
		/// </summary>
		[System.ComponentModel.Category("04) Meas Parameters")] 
		public double[] ExceptionLowerFreqArray
		{
			get
			{ 
				return (double[]) m_Variables["ExceptionLowerFreqArray"].Value; 
			}
			set
			{
				m_Variables["ExceptionLowerFreqArray"].Value = value;
			}
		}

		[System.ComponentModel.Category("04) Meas Parameters")] 
		public double[] ExceptionUpperFreqArray
		{
			get
			{ 
				return (double[]) m_Variables["ExceptionUpperFreqArray"].Value; 
			}
			set
			{
				m_Variables["ExceptionUpperFreqArray"].Value = value;
			}
		}

		[System.ComponentModel.Category("04) Meas Parameters")] 
		public int[] ExceptionLowerFreqBandModeArray
		{
			get
			{ 
				return (int[]) m_Variables["ExceptionLowerFreqBandModeArray"].Value; 
			}
			set
			{
				m_Variables["ExceptionLowerFreqBandModeArray"].Value = value;
			}
		}

		[System.ComponentModel.Category("04) Meas Parameters")] 
		public int[] ExceptionUpperFreqBandModeArray
		{
			get
			{ 
				return (int[]) m_Variables["ExceptionUpperFreqBandModeArray"].Value; 
			}

			set
			{
				m_Variables["ExceptionUpperFreqBandModeArray"].Value = value;
			}
		}

		#endregion
	}
}
