/*
 * Holds shared enums, name constants and two internal structs for the measurement code. Most enum
 * members have explicit values. Where they don't, each value counts up from the previous one.
 * Several enums reuse member names with different numbers, so values must not be cast from one
 * enum to another.
 */
using System;


namespace Agilent.SA.MAC
{
	///<summary>
	///Enum specifices the meas bitmap category.
	///</summary>
	public enum Category
	{
		Physics						= 1000, 
		Bebop						= 3000, 
		MacCommon					= 10000, 
		Aclr						= 11000,
		Chp							= 12000

	}

	/// <summary>
	/// Members are distinct powers of two, so they can be combined with |; SPAN | RANGE gives 3.
	/// Without a Flags attribute, a combined value prints as the number rather than as member
	/// names.
	/// </summary>
	public enum CooperationMethod
	{
		NONE				= 0x0,
		SPAN				= 0x1,
		RANGE				= 0x2,
		SWMIMO				= 0x4 
	}

	public static class BebopNames
	{
		public const string AnalogWindowType			= "analogWindowType";
		public const string AnalogWindowLength			= "analogWindowLength";
		public const string FlexModulationFormat		= "flexModulationFormat";
		public const string ResultOpt					= "resultOpt";

		public const string LpFilterOn					= "lpFilterOn";
		public const string LpFilterBW					= "lpFilterBW";
		
		public const string HpFilterOn					= "hpFilterOn";
		public const string HpFilterBW					= "hpFilterBW";

		public const string BpFilterType				= "bpFilterType";

		public const string DeEmphasisOn				= "deEmphasisOn";
		public const string DeEmphasisTao				= "deEmphasisTao";

		public const string SamplingRate				= "samplingRate";
		public const string DetectorMode				= "detectorMode";
		public const string PeakHold					= "peakHold";
		public const string AvgNumber					= "avgNumber";
		public const string AvgOn						= "avgOn";

		public const string SINADCalBW					= "SINADCalBW";

		public const string MaxSinadFFTNum				= "MaxSinadFFTNum";
	    public const string AutoCarrierFreq				= "autoCarrierFreq";
	    public const string AutoCarrierPhase			= "autoCarrierPhase";

		public const string AudioFrequencyCounter		= "audioFrequencyCounter";
		public const string AudioLevel					= "audioLevel";
		public const string AudioSINAD					= "audioSINAD";
		public const string AudioDistortion				= "audioDistortion";

		public const string RequiredDataLen				= "requiredDataLen";

		/// <summary>
		/// Unlike the other members, these two constant names do not match their strings:
		/// GelatoMediator holds GelatoDemod and GelatoMeasurement holds GELATO_DEMOD.
		/// </summary>
		public const string GelatoMediator				= "GelatoDemod";
		public const string GelatoMeasurement			= "GELATO_DEMOD";
        public const string VariableSampledV            = "variableSampledV";
	}

	public enum AveragingMethod
	{
		NotApplicable = 0x0,
		Linear = 0x1,
		Logarithmic = 0x2,
		MaxHold = 0x3,
		MinHold = 0x4,
		LastValue = 0x5,
		AbsLinear = 0x6,
		AbsMaxHold = 0x7,
		AbsMinHold = 0x8
	}

	public enum ArrayDataType
	{
		Float,
		Double
	}

	public enum DcdMcs
	{
		DMcsQpskCc1_2 = 0,
		DMcsQpskCc3_4,
		DMcsQam16Cc1_2,
		DMcsQam16Cc3_4,
		DMcsQam64Cc1_2,
		DMcsQam64Cc2_3,
		DMcsQam64Cc3_4,
		DMcsQpskBtc1_2,
		DMcsQpskBtc3_4_2_3,
		DMcsQam16Btc3_5,
		DMcsQam16Btc4_5,
		DMcsQam64Btc2_3_5_8,
		DMcsQam64Btc5_6_4_5,
		DMcsQpskCtc1_2,
		/// <summary>
		/// The explicit 15 skips 14, so no member has the value 14. DMcsQpskCtc1_2 above is 13, and
		/// the members below run from 16 to 28.
		/// </summary>
		DMcsQpskCtc3_4 = 15,
		DMcsQam16Ctc1_2,
		DMcsQam16Ctc3_4,
		DMcsQam64Ctc1_2,
		DMcsQam64Ctc2_3,
		DMcsQam64Ctc3_4,
		DMcsQam64Ctc5_6,
		DMcsQpskZtcc1_2,
		DMcsQpskZtcc3_4,
		DMcsQam16Ztcc1_2,
		DMcsQam16Ztcc3_4,
		DMcsQam64Ztcc1_2,
		DMcsQam64Ztcc2_3,
		DMcsQam64Ztcc3_4,
		/// <summary>
		/// Values jump from 28 to 44, leaving 29 through 43 unnamed. An int in either gap still
		/// casts to DcdMcs, but Enum.IsDefined returns false for it.
		/// </summary>
		DMcsQpskCcwoi1_2 = 44,
		DMcsQpskCcwoi3_4,
		DMcsQam16Ccwoi1_2,
		DMcsQam16Ccwoi3_4,
		DMcsQam64Ccwoi2_3,
		DMcsQam64Ccwoi3_4
	}

	public enum FilterType
	{
		Gaussian	= 0x0,
		Flattop		= 0x1
	}

	/// <summary>
	/// The numbers differ from AveragingMethod's: MaxHold is 2 here but 3 there, and MinHold is 3
	/// here but 4 there, so casting between the two enums changes the meaning.
	/// </summary>
	public enum AverageTypeEnum
	{
		NonAverage	= 0x0,
		Average		= 0x1,
		MaxHold		= 0x2,
		MinHold		= 0x3
	}

	public enum ApplyLimitDelta
	{
		Rel		= 0x0,
		Both	= 0x1,
		Abs		= 0x2
	}

	/// <summary>
	/// Declared without an access modifier, so it is internal. Being a struct, it is copied on
	/// assignment, so changing a local copy leaves the original unchanged.
	/// </summary>
	struct EachRegionSetting
	{
		public int ResultOffsetIndex;
		public double CenterFrequency;
		public double Span;

		public double CPE_TraceStartFrequency;
		public double CPE_TraceStopFrequency;
		public double CPE_IbwCenterFrequency;
		public double CPE_IntegrationBW;
		public double CPE_ResolutionBW;
		public double CPE_NoiseBW;
		public bool IsReference;
		public int MeasBW;
		public double LimitAbsStart, LimitAbsStop;
		public double LimitRelStart, LimitRelStop;
		public Sem.FailMask FMask;
		public bool IsNeg;	//true means this Offset is Neg,otherwise this Offset is Pos
		public bool IsRrcFilter; 
		public double RrcFilterAlpha;	
	};

	/// <summary>
	/// Holds a start/stop frequency range with the same limit pairs and FMask as EachRegionSetting,
	/// plus RbwRatio and ResultReferenceIndex.
	/// </summary>
	struct CumulativeOffset
	{
		public double StartFrequency;
		public double StopFrequency;
		public double LimitAbsStart, LimitAbsStop;
		public double LimitRelStart, LimitRelStop;
		public Sem.FailMask FMask;			
		public double RbwRatio;
		public int ResultReferenceIndex;
	}

	public enum AnalogModulation
	{
		AM = 0x0,
		FM = 0x1,
		PM = 0x2
	}

	#region ACP enums

	public enum AclrEnumMeasurementMethod
	{
		// Do not change the sequence of the following members
		IbwSpeed = 0x0,
		IbwRange = 0x1,
		RBW = 0x2,
		FAST = 0x3,		
		IQ = 0x4
	}

	public enum AclrMeasurementType
	{
		// Do not change the sequence of the following members
		TPRef = 0x0,
		PSDRef = 0x1
	}

	
	/// <summary>
	/// Members have no explicit values, so they are 0 to 3 in declaration order; inserting a member
	/// shifts the numbers of all those after it.
	/// </summary>
	public enum AclrPowerRefTypeSelection
	{
		LeftAndRight,
		MaxPwrCarrier,
		CarrierIndex,
		Manual
	}

	public enum AverageModeEnum
	{
		Expornential,
		Repeat
	}
	#endregion
}
