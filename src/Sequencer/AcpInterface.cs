/*
 * Holds the settings for an adjacent channel power measurement as named, typed values. Each
 * setting lives in a TypedValueObj field that carries its registration name and default.
 * DoConstructVariables hands every one of these fields to the base class's Add. The public
 * properties then read and write the same objects through TypedValue, so property access and
 * whatever the base does with the registered values share one store. The setters check no values
 * and no ranges.
 */
using System;
using System.ComponentModel;
using System.Collections;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Physics.RF;
using Agilent.SA.Physics.Utilities;
using Agilent.SA.Types;

namespace Agilent.SA.MAC.Sequencer
{
	/// <summary>
	/// Passes a fixed measurement bitmap value to MeasInterfaceBase and adds a flat set of
	/// pass-through properties, all backed by the fields below.
	/// </summary>
	public class AcpInterface : MeasInterfaceBase
	{
		//---- constructor -------------------------------------
		public AcpInterface() : base((ListSequencerMeasBitMap)256)
		{

		}

		/// <summary>
		/// This is a separate store from m_ResolutionBW, which defaults to 30000 rather than 100E3;
		/// writing one never changes the other, so code must pick the one it means.
		/// </summary>
		TypedValueObj<double>			m_ResolutionBw_IbwSpeed = new TypedValueObj<double>("ResolutionBw_IbwSpeed", 100E3);
		/// <summary>
		/// This enum-typed filter type is independent of the string-typed m_ResolutionBWType, whose
		/// registered name differs only in the case of one letter, so the two can disagree.
		/// </summary>
		TypedValueObj<AclrEnum.FilterType>	m_ResolutionBwType = new TypedValueObj<AclrEnum.FilterType>("ResolutionBwType", AclrEnum.FilterType.Gaussian);
		/// <summary>
		/// This is independent of m_VideoBW, which defaults to 20000 rather than 1.0E6.
		/// </summary>
		TypedValueObj<double>			m_VideoBw_IbwSpeed = new TypedValueObj<double>("VideoBw_IbwSpeed", 1.0E6);
		/// <summary>
		/// The registered name contains a space, unlike its camel-case neighbours, so anything
		/// matching by name must use exactly "Average State".
		/// </summary>
		TypedValueObj<bool>       m_AverageState = new TypedValueObj<bool>("Average State", true);
		/// <summary>
		/// Starts as a three-element array with every entry at the enum's zero value; nothing here
		/// keeps the length at three once a caller assigns a new array.
		/// </summary>
		TypedValueObj<Aclr.AverageTypeSelection[]> m_AverageType = new TypedValueObj<Aclr.AverageTypeSelection[]>("AverageType", new Aclr.AverageTypeSelection[3]);
		/// <summary>
		/// Starts as three entries, all false by C# array initialisation.
		/// </summary>
		TypedValueObj<bool[]>     m_TraceUpdateOn = new TypedValueObj<bool[]>("TraceUpdateOn", new bool[3]);
		TypedValueObj<bool>				m_ReferenceAutoMode = new TypedValueObj<bool>("ReferenceAutoMode", true);
		TypedValueObj<double>			m_PowerReference = new TypedValueObj<double>("PowerReference", 0.0);
		TypedValueObj<double>			m_PsdReference = new TypedValueObj<double>("PsdReference", 0.0);
		TypedValueObj<AclrEnumMeasurementMethod>			m_MeasurementMethod = new TypedValueObj<AclrEnumMeasurementMethod>("MeasurementMethod", AclrEnumMeasurementMethod.IbwSpeed);
		TypedValueObj<int>		m_PhaseNoiseOpt = new TypedValueObj<int>("PhaseNoiseOpt", 3);
		TypedValueObj<double>			m_ExternalAtten = new TypedValueObj<double>("ExternalAtten", 0.0);
		TypedValueObj<bool>				m_NoiseCorrection = new TypedValueObj<bool> ("NoiseCorrection", false);
		TypedValueObj<bool>				m_NoisePowAcqNeeded = new TypedValueObj<bool> ("NoisePowerAcquisitionNeeded", false);
		/// <summary>
		/// Starts as null until something assigns it, so readers of BoundaryFrequencyArray must
		/// allow for a null array.
		/// </summary>
		TypedValueObj<double[]>		m_BoundaryFrequencyArray = new TypedValueObj<double[]>("BoundaryFrequencyArray", null);
		TypedValueObj<AclrPowerRefTypeSelection>m_PowerRefType = new TypedValueObj<AclrPowerRefTypeSelection> ("PowerReferenceType", AclrPowerRefTypeSelection.CarrierIndex);
		TypedValueObj<bool>       m_NeedGateSupport = new TypedValueObj<bool>("NeedGateSupport", false);
		TypedValueObj<bool>       m_StandardGateSupport = new TypedValueObj<bool>("StandardGateSupport", false);
		TypedValueObj<bool>				m_IsCDMA1xEVDOApplication = new TypedValueObj<bool>("IsCDMA1xEVDOApplication", false);
		TypedValueObj<double>			m_OffsetGateDelay = new TypedValueObj<double>("OffsetGateDelay", 0.0);
		/// <summary>
		/// Starts as a null Hashtable, so a reader of ChannelParametersTable has to check for null
		/// before looking anything up.
		/// </summary>
		TypedValueObj<Hashtable>	m_ChannelParametersTable = new TypedValueObj<System.Collections.Hashtable>("ChannelParametersTable", null);
		/// <summary>
		/// Unlike the string literals above, this name comes from the
		/// ListSequencerMac.NameStrings.ACP constants, as do the later limit and PSD names, so
		/// changing such a constant changes the registered name.
		/// </summary>
		TypedValueObj<double>     m_OneButtonMeasurementCentreFrequency = new TypedValueObj<double>(ListSequencerMac.NameStrings.ACP.OneButtonMeasurementCentreFrequency, 0.0);
		TypedValueObj<double> 	  m_Span = new TypedValueObj<double>("Span", 10.0E6);
		/// <summary>
		/// The default is an integer cast to Detector rather than a named member.
		/// </summary>
		TypedValueObj<Detector>	  m_DetectorMode = new TypedValueObj<Detector>("DetectorMode", (Detector)1);
		TypedValueObj<double>	  m_VideoBW = new TypedValueObj<double>("VideoBW", 20000.0);
		TypedValueObj<double>	  m_ResolutionBW = new TypedValueObj<double>("ResolutionBW", 30000.0);
		TypedValueObj<String>	  m_ResolutionBWType = new TypedValueObj<String>("ResolutionBWType", "Gaussian");
		TypedValueObj<double>	  m_NoiseBandwidthRatio = new TypedValueObj<double>(ListSequencerMac.NameStrings.ACP.NoiseBandwidthRatio, 1.0);
		TypedValueObj<AclrMeasurementType> m_MeasurementType = new TypedValueObj<AclrMeasurementType>(ListSequencerMac.NameStrings.ACP.MeasurementType, AclrMeasurementType.TPRef);
		/// <summary>
		/// The literal 0 converts implicitly to the enum, so the default is
		/// PowerSpectralDensityUnit's zero value.
		/// </summary>
		TypedValueObj<PowerSpectralDensityUnit> m_PsdUnit = new TypedValueObj<PowerSpectralDensityUnit>(ListSequencerMac.NameStrings.ACP.PsdUnit, 0);
		TypedValueObj<bool>       m_LimitTest = new TypedValueObj<bool>(ListSequencerMac.NameStrings.ACP.LimitTest, false);
		/// <summary>
		/// The mobile and base station (MS/BS) limit arrays from here down all start as null. No
		/// code here ties their lengths to each other or to the offset count.
		/// </summary>
		TypedValueObj<double[]>   m_OffsetAbsLimitArrayMS = new TypedValueObj<double[]>(ListSequencerMac.NameStrings.ACP.OffsetAbsLimitArrayMS, null);
		TypedValueObj<double[]>   m_OffsetAbsLimitArrayBS = new TypedValueObj<double[]>(ListSequencerMac.NameStrings.ACP.OffsetAbsLimitArrayBS, null);
		/// <summary>
		/// The fail-condition arrays hold plain ints rather than an enum, so any integer can be
		/// stored.
		/// </summary>
		TypedValueObj<int[]>      m_OffsetFailConditionArrayBS = new TypedValueObj<int[]>(ListSequencerMac.NameStrings.ACP.OffsetFailConditionArrayBS, null);
		TypedValueObj<int[]>      m_OffsetFailConditionArrayMS = new TypedValueObj<int[]>(ListSequencerMac.NameStrings.ACP.OffsetFailConditionArrayMS, null);
		TypedValueObj<double[]>   m_PositiveOffsetLimitArrayBS = new TypedValueObj<double[]>(ListSequencerMac.NameStrings.ACP.PositiveOffsetLimitArrayBS, null);
		TypedValueObj<double[]>   m_NegativeOffsetLimitArrayBS = new TypedValueObj<double[]>(ListSequencerMac.NameStrings.ACP.NegativeOffsetLimitArrayBS, null);
		TypedValueObj<double[]>   m_PositiveOffsetLimitArrayMS = new TypedValueObj<double[]>(ListSequencerMac.NameStrings.ACP.PositiveOffsetLimitArrayMS, null);
		TypedValueObj<double[]>   m_NegativeOffsetLimitArrayMS = new TypedValueObj<double[]>(ListSequencerMac.NameStrings.ACP.NegativeOffsetLimitArrayMS, null);
		TypedValueObj<double[]>   m_PsdRelativeLimitArrayMS = new TypedValueObj<double[]>(ListSequencerMac.NameStrings.ACP.PsdRelativeLimitArrayMS, null);
		TypedValueObj<double[]>   m_PsdRelativeLimitArrayBS = new TypedValueObj<double[]>(ListSequencerMac.NameStrings.ACP.PsdRelativeLimitArrayBS, null);




		/// <summary>
		/// Registers every field declared above with the base, in an order that differs from
		/// declaration order. A new setting needs both a field and an Add call here; otherwise its
		/// property still works but the value is never registered.
		/// </summary>
		protected override void DoConstructVariables()
		{
			Add(m_ResolutionBw_IbwSpeed);
			Add(m_ResolutionBwType);
			Add(m_VideoBw_IbwSpeed);
			Add(m_PhaseNoiseOpt);
			Add(m_ReferenceAutoMode);
			Add(m_PowerReference);
			Add(m_PsdReference);
			Add(m_MeasurementMethod);
			Add(m_ExternalAtten);
			Add(m_AverageState);
			Add(m_AverageType);
			Add(m_TraceUpdateOn);
			Add(m_NoiseCorrection);
			Add(m_NoisePowAcqNeeded);
			Add(m_BoundaryFrequencyArray);
			Add(m_PowerRefType);
			Add(m_Span);
			Add(m_DetectorMode);
			Add(m_VideoBW);
			Add(m_ResolutionBW);
			Add(m_ResolutionBWType);
			Add(m_NoiseBandwidthRatio);
			Add(m_MeasurementType);
			Add(m_PsdUnit);
			Add(m_NeedGateSupport);
			Add(m_IsCDMA1xEVDOApplication);
			Add(m_StandardGateSupport);
			Add(m_OffsetGateDelay);
			Add(m_ChannelParametersTable);
			Add(m_OneButtonMeasurementCentreFrequency);
			Add(m_LimitTest);
			Add(m_OffsetAbsLimitArrayMS);
			Add(m_OffsetAbsLimitArrayBS);
			Add(m_OffsetFailConditionArrayBS);
			Add(m_OffsetFailConditionArrayMS);
			Add(m_PositiveOffsetLimitArrayBS);
			Add(m_NegativeOffsetLimitArrayBS);
			Add(m_PositiveOffsetLimitArrayMS);
			Add(m_NegativeOffsetLimitArrayMS);
			Add(m_PsdRelativeLimitArrayBS);
			Add(m_PsdRelativeLimitArrayMS);

		}

		/// <summary>
		/// Every property below only forwards to its field's TypedValue; none validates, clamps or
		/// raises anything of its own.
		/// </summary>
		[Category("Aclr Parameters")]
		public double ResolutionBw_IbwSpeed
		{
			get
			{
				return m_ResolutionBw_IbwSpeed.TypedValue;
			}
			set
			{
				m_ResolutionBw_IbwSpeed.TypedValue = value;
			}
		}

		/// <summary>
		/// Enum form of the filter type; the string form is ResolutionBWType, and setting this one
		/// leaves that one unchanged.
		/// </summary>
		[Category("Aclr Parameters")]
		public AclrEnum.FilterType ResolutionBwType
		{
			get
			{
				return m_ResolutionBwType.TypedValue;
			}
			set
			{
				m_ResolutionBwType.TypedValue = value;
			}
		}

		[Category("Aclr Parameters")]
		public double VideoBw_IbwSpeed
		{
			get
			{
				return m_VideoBw_IbwSpeed.TypedValue;
			}
			set
			{
				m_VideoBw_IbwSpeed.TypedValue = value;
			}
		}
		[Category("Aclr Parameters")]
		public bool AverageState
		{
			get
			{
				return m_AverageState.TypedValue;
			}
			set
			{
				m_AverageState.TypedValue = value;
			}
		}
		/// <summary>
		/// The setter takes the array as given, so a caller can store an array with a length other
		/// than three, or null.
		/// </summary>
		[Category("Aclr Parameters")]
		public Aclr.AverageTypeSelection[] AverageType
		{
			get
			{
				return m_AverageType.TypedValue;
			}
			set
			{
				m_AverageType.TypedValue = value;
			}
		}
		/// <summary>
		/// The default holds three false flags; a replacement array of a different length is
		/// accepted as is.
		/// </summary>
		[Category("Aclr Parameters")]
		public bool[] TraceUpdateOn
		{
			get
			{
				return m_TraceUpdateOn.TypedValue;
			}
			set
			{
				m_TraceUpdateOn.TypedValue = value;
			}
		}

		[Category("Aclr Parameters")]
		public bool ReferenceAutoMode
		{
			get
			{
				return m_ReferenceAutoMode.TypedValue;
			}
			set
			{
				m_ReferenceAutoMode.TypedValue = value;
			}
		}

		[Category("Aclr Parameters")]
		public double PowerReference
		{
			get
			{
				return m_PowerReference.TypedValue;
			}
			set
			{
				m_PowerReference.TypedValue = value;
			}
		}

		/// <summary>
		/// The default selection is CarrierIndex.
		/// </summary>
		[Category("Aclr Parameters")]
		public AclrPowerRefTypeSelection PowerRefType
		{
			get
			{
				return m_PowerRefType.TypedValue;
			}
			set
			{
				m_PowerRefType.TypedValue = value;
			}
		}
		
		[Category("Aclr Parameters")]
		public double PsdReference
		{
			get
			{
				return m_PsdReference.TypedValue;
			}
			set
			{
				m_PsdReference.TypedValue = value;
			}
		}
		
		[Category("Aclr Parameters")]
		public AclrEnumMeasurementMethod MeasurementMethod
		{
			get
			{
				return m_MeasurementMethod.TypedValue;
			}
			set
			{
				m_MeasurementMethod.TypedValue = value;
			}
		}

		[Category("Aclr Parameters")]
		public int PhaseNoiseOpt
		{
			get
			{
				return m_PhaseNoiseOpt.TypedValue;
			}
			set
			{
				m_PhaseNoiseOpt.TypedValue = value;
			}
		}

		[Category("Aclr Parameters")]
		public double ExternalAtten
		{
			get
			{
				return m_ExternalAtten.TypedValue;
			}
			set
			{
				m_ExternalAtten.TypedValue = value;
			}
		}

		[Category("Aclr Parameters")]
		public bool NoiseCorrection
		{
			get
			{
				return m_NoiseCorrection.TypedValue;
			}
			set
			{
				m_NoiseCorrection.TypedValue = value;
			}
		}

		[Category("Aclr Parameters")]
		public bool NoisePowAcqNeeded
		{
			get
			{
				return m_NoisePowAcqNeeded.TypedValue;
			}
			set
			{
				m_NoisePowAcqNeeded.TypedValue = value;
			}
		}

		/// <summary>
		/// Null unless assigned, because the field's default is null.
		/// </summary>
		[Category("Aclr Parameters")]
		public double[] BoundaryFrequencyArray
		{
			get
			{
				return m_BoundaryFrequencyArray.TypedValue;
			}
			set
			{
				m_BoundaryFrequencyArray.TypedValue = value;
			}
		}

		[Category("Aclr Parameters")]
		public bool NeedGateSupport
		{
			get
			{
				return m_NeedGateSupport.TypedValue;
			}
			set
			{
				
				m_NeedGateSupport.TypedValue = value;
			}
		}
		[Category("Aclr Parameters")]
		public bool StandardGateSupport
		{
			get
			{
				return m_StandardGateSupport.TypedValue;
			}
			set
			{
				
				m_StandardGateSupport.TypedValue = value;
			}
		}
		[Category("Aclr Parameters")]
		public bool IsCDMA1xEVDOApplication
		{
			get
			{
				return m_IsCDMA1xEVDOApplication.TypedValue;
			}
			set
			{
				
				m_IsCDMA1xEVDOApplication.TypedValue = value;
			}
		}
		[Category("Aclr Parameters")]
		public double OffsetGateDelay
		{
			get
			{
				return m_OffsetGateDelay.TypedValue;
			}
			set
			{
				
				m_OffsetGateDelay.TypedValue = value;
			}
		}

		/// <summary>
		/// Returns null until a table is assigned.
		/// </summary>
		[Category("Aclr Parameters")]
		public Hashtable ChannelParametersTable
		{
			get
			{
				return m_ChannelParametersTable.TypedValue;
			}
			set
			{
				m_ChannelParametersTable.TypedValue = value;
			}
		}

		[Category("Aclr Parameters")]
		public double OneButtonMeasurementCentreFrequency
		{
			get
			{
				return m_OneButtonMeasurementCentreFrequency.TypedValue;
			}
			set
			{
				m_OneButtonMeasurementCentreFrequency.TypedValue = value;
			}
		}

		/// <summary>
		/// The default span is 10.0E6, taken from the field initialiser.
		/// </summary>
		[Category("Aclr Parameters")]
		public double Span
		{
			get
			{
			return m_Span.TypedValue;

			}
			set
			{
			m_Span.TypedValue = value;
			}
		}

		[Category("Aclr Parameters")]
		public Detector DetectorMode
		{
			get
			{
			return m_DetectorMode.TypedValue;

			}
			set
			{
			m_DetectorMode.TypedValue = value;
			}
		}

		[Category("Aclr Parameters")]
		public double VideoBW
		{
			get
			{
			return m_VideoBW.TypedValue;

			}
			set
			{
			m_VideoBW.TypedValue = value;
			}
		}

		/// <summary>
		/// This is the ResolutionBW store, separate from ResolutionBw_IbwSpeed.
		/// </summary>
		[Category("Aclr Parameters")]
		public double ResolutionBW
		{
			get
			{
			return m_ResolutionBW.TypedValue;

			}
			set
			{
			m_ResolutionBW.TypedValue = value;
			}
		}

		/// <summary>
		/// The string counterpart of ResolutionBwType; its default is "Gaussian". Nothing converts
		/// between the two forms.
		/// </summary>
		[Category("Aclr Parameters")]
		public string ResolutionBWType
		{
			get
			{
			return m_ResolutionBWType.TypedValue;

			}
			set
			{
			m_ResolutionBWType.TypedValue = value;
			}
		}

		/// <summary>
		/// The default ratio is 1.0.
		/// </summary>
		[Category("Aclr Parameters")]
		public double NoiseBandwidthRatio
		{
			get
			{
			return m_NoiseBandwidthRatio.TypedValue;

			}
			set
			{
			m_NoiseBandwidthRatio.TypedValue = value;
			}
		}

		[Category("Aclr Parameters")]
		public AclrMeasurementType MeasurementType
		{
			get
			{
			return m_MeasurementType.TypedValue;

			}
			set
			{
			m_MeasurementType.TypedValue = value;
			}
		}

		[Category("Aclr Parameters")]
		public PowerSpectralDensityUnit PsdUnit
		{
			get
			{
			return m_PsdUnit.TypedValue;

			}
			set
			{
			m_PsdUnit.TypedValue = value;
			}
		}
		/// <summary>
		/// This and the properties after it carry no Category attribute, so a PropertyGrid lists
		/// them under its default category rather than "Aclr Parameters".
		/// </summary>
		public bool LimitTest
		{
			get
			{
			return m_LimitTest.TypedValue;

			}
			set
			{
			m_LimitTest.TypedValue = value;
			}
		}

		/// <summary>
		/// The getter returns the stored array, or null if none has been set.
		/// </summary>
		public double[] OffsetAbsLimitArrayMS
		{
			get
			{
			return m_OffsetAbsLimitArrayMS.TypedValue;

			}
			set
			{
			m_OffsetAbsLimitArrayMS.TypedValue = value;
			}
		}

		public double[] OffsetAbsLimitArrayBS
		{
			get
			{
			return m_OffsetAbsLimitArrayBS.TypedValue;

			}
			set
			{
			m_OffsetAbsLimitArrayBS.TypedValue = value;
			}
		}

		/// <summary>
		/// Integer fail conditions for base stations; the default is null.
		/// </summary>
		public int[] OffsetFailConditionArrayBS
		{
			get
			{
			return m_OffsetFailConditionArrayBS.TypedValue;

			}
			set
			{
			m_OffsetFailConditionArrayBS.TypedValue = value;
			}
		}

		public int[] OffsetFailConditionArrayMS
		{
			get
			{
			return m_OffsetFailConditionArrayMS.TypedValue;

			}
			set
			{
			m_OffsetFailConditionArrayMS.TypedValue = value;
			}
		}

		/// <summary>
		/// The positive and negative offset limit arrays for each station type are stored
		/// independently, with nothing enforcing equal lengths.
		/// </summary>
		public double[] PositiveOffsetLimitArrayBS
		{
			get
			{
			return m_PositiveOffsetLimitArrayBS.TypedValue;

			}
			set
			{
			m_PositiveOffsetLimitArrayBS.TypedValue = value;
			}
		}

		public double[] NegativeOffsetLimitArrayBS
		{
			get
			{
			return m_NegativeOffsetLimitArrayBS.TypedValue;

			}
			set
			{
			m_NegativeOffsetLimitArrayBS.TypedValue = value;
			}
		}

		public double[] PositiveOffsetLimitArrayMS
		{
			get
			{
			return m_PositiveOffsetLimitArrayMS.TypedValue;

			}
			set
			{
			m_PositiveOffsetLimitArrayMS.TypedValue = value;
			}
		}

		public double[] NegativeOffsetLimitArrayMS
		{
			get
			{
			return m_NegativeOffsetLimitArrayMS.TypedValue;

			}
			set
			{
			m_NegativeOffsetLimitArrayMS.TypedValue = value;
			}
		}
		/// <summary>
		/// Relative PSD limits, one array per station type, both null by default.
		/// </summary>
		public double[] PsdRelativeLimitArrayMS
		{
			get
			{
			return m_PsdRelativeLimitArrayMS.TypedValue;

			}
			set
			{
			m_PsdRelativeLimitArrayMS.TypedValue = value;
			}
		}
		public double[] PsdRelativeLimitArrayBS
		{
			get
			{
			return m_PsdRelativeLimitArrayBS.TypedValue;

			}
			set
			{
			m_PsdRelativeLimitArrayBS.TypedValue = value;
			}
		}
	}
}
