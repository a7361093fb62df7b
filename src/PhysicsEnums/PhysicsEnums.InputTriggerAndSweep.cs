using System;

namespace Agilent.SA.MAC.PhysicsEnums
{
	#region GPSA Physics Layer Enums
	/// <summary>
	/// OnOff
	/// </summary>
	public enum OnOff
	{
		/// <summary>
		/// On
		/// </summary>
		On = 1,							
		/// <summary>
		/// Off
		/// </summary>
		Off = 0,						
		/// <summary>
		/// Automatic
		/// </summary>
		Auto = 2						
	}

	/// <summary>
	/// OffLowMedHigh
	/// </summary>
	public enum OffLowMedHigh
	{
		/// <summary>
		/// Off
		/// </summary>
		Off = 0,				
		/// <summary>
		/// Low
		/// </summary>
		Low = 1,				
		/// <summary>
		/// Medium
		/// </summary>
		Med = 2,				
		/// <summary>
		/// High
		/// </summary>
		High = 3				
	}

	/// <summary>
	/// Slope
	/// </summary>
	public enum Slope
	{
		/// <summary>
		/// Positive
		/// </summary>
		Positive = 0,			
		/// <summary>
		/// Negative
		/// </summary>
		Negative = 1			
	}

	/// <summary>
	/// RBWType
	/// </summary>
	public enum RBWType
	{
		/// <summary>
		/// Gaussian
		/// </summary>
		Gaussian = 0,			
		/// <summary>
		/// Flat Top
		/// </summary>
		FlatTop = 1              
	}

	/// <summary>
	/// SimulationType
	/// </summary>
	public enum SimulationType
	{
		/// <summary>
		/// Spectrum is produced by traceform comprising multiple tonals.
		/// </summary>
		Normal = 0,
		/// <summary>
		/// Spectrum is in Noise scenarios.
		/// </summary>
		Noise = 1,
		/// <summary>
		/// Spectrum is taken from a CW experiment data.
		/// </summary>
		CW = 2,
		/// <summary>
		/// Spectrum is taken from a Pulse experiment data.
		/// </summary>
		Pulse = 3,
		/// <summary>
		/// Spectrum is taken from a ADS simulation.
		/// </summary>
		ADS = 4,
		// The file paths' own types; numbers as the physics layer's DataSource.SimulationType, which src casts to.
		None = 105,
		Replay = 107,
		Triggered = 110,
		MakeCaptureFromFile = 111
	}

	/// <summary>
	/// Simulation types of the VSA engine run without the analyzer
	/// </summary>
	public static class VsaNoSaSimulatorType
	{
		public const SimulationType MakeCaptureFromFile = SimulationType.MakeCaptureFromFile;
	}

	/// <summary>
	/// LocationType
	/// </summary>
	public enum LocationType
	{
		/// <summary>
		/// Local
		/// </summary>
		Local = 0,
		/// <summary>
		/// LAN
		/// </summary>
		LAN = 1,
		/// <summary>
		/// File
		/// </summary>
		File = 2,
		/// <summary>
		/// Simulation
		/// </summary>
		Simulation = 3,
		/// <summary>
		/// No data source set (the platform's number for it)
		/// </summary>
		Notset = 106
	}

	/// <summary>
	/// LOMode
	/// </summary>
	public enum LOMode
	{
		/// <summary>
		/// Default
		/// </summary>
		Default = 1,
		/// <summary>
		/// DLN
		/// </summary>
		DLN = 2,
		/// <summary>
		/// DLW
		/// </summary>
		DLW = 3,
		/// <summary>
		/// SLN
		/// </summary>
		SLN = 0,
		/// <summary>
		/// SLW
		/// </summary>
		SLW = 1,
		/// <summary>
		/// SLM
		/// </summary>
		SLM = 4,
		/// <summary>
		/// LNW
		/// </summary>
		LNW = 5,
		/// <summary>
		/// FLL
		/// </summary>
		FLL = 6,
		/// <summary>
		/// WBM
		/// </summary>
		WBM = 7,
		/// <summary>
		/// WBW
		/// </summary>
		WBW = 8,
		/// <summary>
		/// XO
		/// </summary>
		XO = 9,
		/// <summary>
		/// CIA
		/// </summary>
		CIA = 10,
		/// <summary>
		/// Automatic
		/// </summary>
		Auto = 99,
		Increment = 102,
		Offset = 103
	}

	/// <summary>
	/// PeriodTrigSyncSource
	/// </summary>
	public enum PeriodTrigSyncSource
	{
		/// <summary>
		/// Front Panel External Trigger
		/// </summary>
		ExtFront = 1,     
		/// <summary>
		/// Rear Panel External Trigger
		/// </summary>
		ExtRear = 2,		
		/// <summary>
		/// None
		/// </summary>
		None = 0,	
		/// <summary>
		/// RF Burst
		/// </summary>
		RFBurst = 3,	
		/// <summary>
		/// Video
		/// </summary>
		Video = 4,		
		/// <summary>
		/// WideBand Burst
		/// </summary>
		WBBurst = 5,	
		/// <summary>
		/// External 3
		/// </summary>
		Ext3 = 6,		
		/// <summary>
		/// External 4
		/// </summary>
		Ext4 = 7,
		/// <summary>
		/// PXI Trigger 0
		/// </summary>
		Pxi0 = 8,
		/// <summary>
		/// PXI Trigger 1
		/// </summary>
		Pxi1 = 9,
		/// <summary>
		/// PXI Trigger 2
		/// </summary>
		Pxi2 = 10,
		/// <summary>
		/// PXI Trigger 3
		/// </summary>
		Pxi3 = 11,
		/// <summary>
		/// PXI Trigger 4
		/// </summary>
		Pxi4 = 12,
		/// <summary>
		/// PXI Trigger 5
		/// </summary>
		Pxi5 = 13,
		/// <summary>
		/// PXI Trigger 6
		/// </summary>
		Pxi6 = 14,
		/// <summary>
		/// PXI Trigger 7
		/// </summary>
		Pxi7 = 15		
	}

	/// <summary>
	/// PhysicsGateMethod
	/// </summary>
	public enum PhysicsGateMethod
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,
		/// <summary>
		/// LO
		/// </summary>
		LO = 1,
		/// <summary>
		/// Video
		/// </summary>
		Video = 2
	}

	/// <summary>
	/// PhysicsGateDelayCompensation
	/// </summary>
	public enum PhysicsGateDelayCompensation
	{
		/// <summary>
		/// Off
		/// </summary>
		Off = 0,
		/// <summary>
		/// Settling
		/// </summary>
		Settling = 1,
		/// <summary>
		/// GDelay
		/// </summary>
		GDelay = 2
	}

	/// <summary>
	/// PhysicsGateSource
	/// </summary>
	public enum PhysicsGateSource
	{
		/// <summary>
		/// No trigger source
		/// </summary>
		None = 0,
		/// <summary>
		/// From the Line trigger source
		/// </summary>
		Line = 1,
		/// <summary>
		/// From the Video trigger source
		/// </summary>
		Video = 2,
		/// <summary>
		/// From the External trigger source from the connector on the front panel
		/// </summary>
		ExtFront = 3,
		/// <summary>
		/// From the External trigger source from the connector on the rear panel
		/// </summary>
		ExtRear = 4,
		/// <summary>
		/// From the RF Burst trigger source
		/// </summary>
		RFBurst = 5,
		/// <summary>
		/// From the Period trigger source
		/// </summary>
		Period = 6,
		/// <summary>
		/// From the TV trigger source
		/// </summary>
		TV = 7,
		/// <summary>
		/// From a Pxi 0 trigger source
		/// </summary>
		Pxi0 = 14,
		/// <summary>
		/// From a Pxi 1 trigger source
		/// </summary>
		Pxi1 = 15,
		/// <summary>
		/// From a Pxi 2 trigger source
		/// </summary>
		Pxi2 = 16,
		/// <summary>
		/// From a Pxi 3 trigger source
		/// </summary>
		Pxi3 = 17,
		/// <summary>
		/// From a Pxi 4 trigger source
		/// </summary>
		Pxi4 = 18,
		/// <summary>
		/// From a Pxi 5 trigger source
		/// </summary>
		Pxi5 = 19,
		/// <summary>
		/// From a Pxi 6 trigger source
		/// </summary>
		Pxi6 = 20,
		/// <summary>
		/// From a Pxi 7 trigger source
		/// </summary>
		Pxi7 = 21
	}
	#endregion


	#region IFCOMB Enums

	/// <summary>
	/// SignalInput
	/// </summary>
	public enum SignalInput
	{
		/// <summary>
		/// 50 MHz CW.
		/// </summary>
		Fp50MHzCW			= 1,
		/// <summary>
		/// 322.5 MHz COMB.
		/// </summary>
		Fp322pt5MHzCOMB		= 2,
		/// <summary>
		/// 4.8GHz CW
		/// </summary>
		Fp4800MHzCW			= 3,
		/// <summary>
		/// External IF
		/// </summary>
		FpExternalIF		= 4,
		/// <summary>
		/// Main RF.
		/// </summary>
		FpMainRf			= 0,
		/// <summary>
		/// Unpreselected
		/// </summary>
		FpUnPreSelected		= 5
	}

	#endregion IFCOMB

	#region InputLISN

	/// <summary>
	/// LISNType
	/// </summary>
	public enum LISNType
	{
		/// <summary>
		/// OFF
		/// </summary>
		OFF		= 0,
		/// <summary>
		/// LISN66987
		/// </summary>
		FOUR	= 1,
		/// <summary>
		/// LISNESH2_Z5
		/// </summary>
		ESH2Z5	= 2,
		/// <summary>
		/// LISNENV216
		/// </summary>
		ENV216	= 3
	}

	#endregion LISN

	#region LISNEarth
	/// <summary>
	/// LISN Earth Type
	/// </summary>
	public enum LISNPEarth
	{
		/// <summary>
		/// Ground
		/// </summary>
		GRO			= 0,
		/// <summary>
		/// Floating
		/// </summary>
		FLO			= 1
	}

	#endregion LISNEarth

	#region LISNUserPort
	/// <summary>
	/// LISN User Port Direction
	/// </summary>
	public enum LISNUserPortDirection
	{
		/// <summary>
		/// Input
		/// </summary>
		Input   = 0,
		/// <summary>
		/// Output
		/// </summary>
		Output  = 1
	}

	#endregion LISNUserPort

	#region UserPortLine
	/// <summary>
	/// User Port Line
	/// </summary>
	public enum UserPortLine
	{
		/// <summary>
		/// Off (all lines)
		/// </summary>
		OFF	= 0,
		/// <summary>
		/// Neutral
		/// </summary>
		N	= 1,
		/// <summary>
		/// Line 1
		/// </summary>
		L1	= 2,
		/// <summary>
		/// Line 2
		/// </summary>
		L2	= 3,
		/// <summary>
		/// Line 3
		/// </summary>
		L3	= 4
	}
	#endregion // EMI_USERPORTLINE

	#region Trigger Stuff
	/// <summary>
	/// TriggerSlope
	/// </summary>
	public enum TriggerSlope
	{
		/// <summary>
		/// Negative
		/// </summary>
		Negative		= 1,
		/// <summary>
		/// Positive
		/// </summary>
		Positive		= 0
	}

	/// <summary>
	/// TriggerSource
	/// </summary>
	public enum TriggerSource
	{
		/// <summary>
		/// ADC
		/// </summary>
		Adc			= 20,
		/// <summary>
		/// Cal
		/// </summary>
		Cal			= 17,
		/// <summary>
		/// Front External
		/// </summary>
		ExtFront		= 2,
		/// <summary>
		/// Back External
		/// </summary>
		ExtRear			= 3,
		/// <summary>
		/// Frame
		/// </summary>
		Frame			= 8,
		/// <summary>
		/// Free
		/// </summary>
		Free			= 0,
		/// <summary>
		/// Freq
		/// </summary>
		Freq			= 22,
		/// <summary>
		/// Get
		/// </summary>
		Get				= 15,
		/// <summary>
		/// HOZ
		/// </summary>
		HOZ				= 12,
		/// <summary>
		/// Input 1 Level
		/// </summary>
		Input1Level		= 25,
		/// <summary>
		/// Input 2 Level
		/// </summary>
		Input2Level		= 26,
		/// <summary>
		/// Interp
		/// </summary>
		Interp			= 19,
		/// <summary>
		/// Line
		/// </summary>
		Line			= 1,
		/// <summary>
		/// LogMag
		/// </summary>
		LogMag			= 5,
		/// <summary>
		/// OPT 1
		/// </summary>
		Opt1			= 10,
		/// <summary>
		/// OPT 2
		/// </summary>
		Opt2			= 11,                
		/// <summary>
		/// OSC
		/// </summary>
		Osc				= 18,
		/// <summary>
		/// Period
		/// </summary>
		Period			= 7,
		/// <summary>
		/// Phase
		/// </summary>
		Phase			= 21,
		/// <summary>
		/// Receiver A Magnitude
		/// </summary>
		ReceiverAMagnitude	= 27,
		/// <summary>
		/// Receiver B Magnitude
		/// </summary>
		ReceiverBMagnitude	= 28,
		/// <summary>
		/// RFBurst
		/// </summary>
		RFBurst			= 6,
		/// <summary>
		/// Source
		/// </summary>
		Source			= 16,
		/// <summary>
		/// TV
		/// </summary>
		TV				= 9,
		/// <summary>
		/// Vertical-All
		/// </summary>
		VertAll			= 14,
		/// <summary>
		/// Vertical-OddEven
		/// </summary>
		VertOddEven		= 13,
		/// <summary>
		/// Video
		/// </summary>
		Video			= 4,
		/// <summary>
		/// LXI Alarm
		/// </summary>
		LxiAlarm		= 29,
		/// <summary>
		/// LXI Lan Event
		/// </summary>
		LxiLanEvent		= 30,
		/// <summary>
		/// Receiver A Real Level
		/// </summary>
		ReceiverARealLevel	= 31,
		/// <summary>
		/// Receiver A Imaginary Level
		/// </summary>
		ReceiverAImagLevel	= 32,
		/// <summary>
		/// Receiver B Real Level
		/// </summary>
		ReceiverBRealLevel	= 33,
		/// <summary>
		/// Receiver B Imaginary Level
		/// </summary>
		ReceiverBImagLevel	= 34,
		/// <summary>
		/// Internal, used for External Mixing (PNAS)
		/// </summary>
		Internal		= 44,
		/// <summary>
		/// Flexible Test Sequence
		/// </summary>
		FMT              = 46,
		/// <summary>
		/// External Trigger 3 connector
		/// </summary>
		Ext3			= 47,
		/// <summary>
		/// External Trigger 4 connector
		/// </summary>
		Ext4			= 48,
		/// <summary>
		/// Protocol Event
		/// </summary>
		ProtocolEvent   = 51,
		/// <summary>
		/// Protocol Channel Detection
		/// </summary>
		ProtocolChanDetection = 49,
		/// <summary>
		/// Protocol Frame Data Aligned
		/// </summary>
		ProtocolFrameDataAligned = 50,
		/// <summary>
		/// PXI Trigger 0
		/// </summary>
		Pxi0 = 52,
		/// <summary>
		/// PXI Trigger 1
		/// </summary>
		Pxi1 = 53,
		/// <summary>
		/// PXI Trigger 2
		/// </summary>
		Pxi2 = 54,
		/// <summary>
		/// PXI Trigger 3
		/// </summary>
		Pxi3 = 55,
		/// <summary>
		/// PXI Trigger 4
		/// </summary>
		Pxi4 = 56,
		/// <summary>
		/// PXI Trigger 5
		/// </summary>
		Pxi5 = 57,
		/// <summary>
		/// PXI Trigger 6
		/// </summary>
		Pxi6 = 58,
		/// <summary>
		/// PXI Trigger 7
		/// </summary>
		Pxi7 = 59,
		/// <summary>
		/// Aux External 1 Trigger
		/// </summary>
		AuxExt1 = 60,
		Immediate = Free,
		None = Free,
		Burst = RFBurst,
		RF = VideoHighLevelDuration,
		VideoHighLevelDuration = 61
	}

	#endregion Trigger Stuff

	#region SweepControl

	/// <summary>
	/// Sweep mode.
	/// </summary>
	public enum SweepMode
	{
		/// <summary>
		/// Swept mode.
		/// </summary>
		Swept = 0,
		/// <summary>
		/// FFT sweep mode.
		/// </summary>
		FFT = 1
	}

	/// <summary>
	/// Not applicable to MAC apps.
	/// </summary>
	public enum SweepModeAutoRule
	{
		/// <summary>
		/// Optimizes for dynamic range.
		/// </summary>
		DynamicRange = 1,
		/// <summary>
		/// Optimizes for sweep time.
		/// </summary>
		Speed = 0,
	}

	/// <summary>
	/// Not applicable to MAC apps.
	/// </summary>
	public enum SweepTimeAutoRule
	{
		/// <summary>
		/// Optimize for a sweet spot between speed and accuracy.
		/// </summary>
		Normal = 0,
		/// <summary>
		/// Optimize for amplitude accuracy.  Slowest.
		/// </summary>
		Accuracy = 1,
		/// <summary>
		/// Optimize for speed, but also making sure that amplitude accuracy is good enough for filter shape measurments etc.
		/// </summary>
		StimulusResponse = 2,
	}
	#endregion

	#region IQAnalyzer

	#region SignalPathOptimizationMode

	/// <summary>
	/// Signal Path Optimization Mode.
	/// </summary>
	public enum SignalPathOptimizationMode
	{
		/// <summary>
		/// Auto.
		/// </summary>
		Auto			= 0,
		/// <summary>
		/// Normal.
		/// </summary>
		Normal			= 1,
		/// <summary>
		/// Image Protect.
		/// </summary>
		ImageProtect	= 2,
		/// <summary>
		/// Phase noise.
		/// </summary>
		PhaseNoise		= 8,
		/// <summary>
		/// Single Path minimize spurs. High side LO
		/// </summary>
		SingleHighSide	= 16,
		/// <summary>
		/// Single Path minimize spurs. Low side LO
		/// </summary>
		SingleLowSide	= 32,
		/// <summary>
		/// PAvT.
		/// </summary>
		PAvT			= 64
	}
	#endregion

	#region PreFilterEnable

	/// <summary>
	/// Pre filter enable.
	/// </summary>
	public enum PreFilterEnable
	{
		/// <summary>
		/// Auto.
		/// </summary>
		Auto			= 2,
		/// <summary>
		/// Manual.
		/// </summary>
		Manual			= 1,
		/// <summary>
		/// Off.
		/// </summary>
		Off				= 0
	}
	#endregion

	#region PreAmpMode

	/// <summary>
	/// Pre-amplifier mode.
	/// </summary>
	public enum PreAmpMode
	{
		/// <summary>
		/// Full.
		/// </summary>
		Full			= 2,
		/// <summary>
		/// Low.
		/// </summary>
		Low				= 1,
		/// <summary>
		/// Off.
		/// </summary>
		Off				= 0
	}
	#endregion

	#region IFTypes

	/// <summary>
	/// IF types.
	/// </summary>
	public enum IFTypes
	{
		/// <summary>
		/// Auto.
		/// </summary>
		Auto	= 0,
		/// <summary>
		/// Narrow.
		/// </summary>
		Narrow	= 1,
		/// <summary>
		/// Wide.
		/// </summary>
		Wide	= 2,
		/// <summary>
		/// Medium.
		/// </summary>
		Medium	= 3,
		/// <summary>
		/// DIF10.
		/// </summary>
		DIF10	= 4,
		/// <summary>
		/// DIF25.
		/// </summary>
		DIF25	= 5,
		/// <summary>
		/// AuxWide.
		/// </summary>
		AuxWide = 6,
		/// <summary>
		/// External.
		/// </summary>
		External = 7
	}
	#endregion
	#endregion // IQAnalyzer

	#region TriggerOut

	/// <summary>
	/// TrigOutMode
	/// </summary>
	public enum TrigOutMode
	{
		/// <summary>
		/// Only tell difference between trigger-armed and trigger-idle
		/// </summary>
		Sweeping = 0,
		/// <summary>
		/// In Fast-Fft mode also output at FFT Capture Time
		/// </summary>
		Measuring = 1,
		/// <summary>
		/// Trigger on Main, no Pre, no HW gate, no SWD gate
		/// </summary>
		MainTrigger = 2,
		/// <summary>
		/// Trigger on all; main,pre,hw gate, and software data gate
		/// </summary>
		GateTrigger = 3,
		/// <summary>
		/// Only tell the difference between trigger-armed and gate arm/ready
		/// </summary>
		Gate = 4,
		/// <summary>
		/// This can be used to know when the power meter's trigger port should be pulsed to obtain readings.
		/// </summary>
		SourcePointTrigger = 5,
		/// <summary>
		/// This output signal pulses one time per linear component n of the pattern sweep.
		/// </summary>
		SourcePatternTrigger = 6,
		/// <summary>
		/// This option allows you to determine: When in Continuous mode, the user only wants to send a trigger signal out for either even or odd trace points of all traces.
		/// </summary>
		OddEvenTracePoint = 7,
		/// <summary>
		/// This trigger out is a periodic rectangle signal.
		///	The signal starts high when RF burst, period, video or line(second priority to Video) trigger occurs until the next video or line trigger/start of a new frame/stop sweep. 
		///	Then the signal stays low until next video or line trigger/start of new frame/stop sweep.
		/// </summary>
		SquaredUpVideo = 8,
		/// <summary>
		/// This option allows you to send out a rectangular trigger signal that goes high for trigger delay, then goes low for the duration of the sweep time.
		/// </summary>
		Programmable = 9,
		/// <summary>
		/// Trigger Out is turned off.
		/// </summary>
		Off = 10
	}

	/// <summary>
	/// TrigOutPolarity
	/// </summary>
	public enum TriggerOutPolarity
	{
		/// <summary>
		/// Positive.
		/// </summary>
		Positive = 0,
		/// <summary>
		/// Negative.
		/// </summary>
		Negative = 1
	}
	#endregion
}
