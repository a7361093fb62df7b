/*
 * Holds the settings for a GSM phase and frequency error measurement. The values are registered
 * under string keys with untyped defaults. DoConstructVariables adds each key with a default, and
 * each property reads or writes this[key].Value, casting or converting the stored object. The key
 * strings in the two places must match exactly, spaces included. The type of each default decides
 * which getter casts succeed.
 */
using System.ComponentModel;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Physics.RF;
using Agilent.SA.Physics.Utilities;
using Agilent.SA.Types;

namespace Agilent.SA.MAC.Sequencer
{
	/// <summary>
	/// Passes a fixed measurement bitmap value to MeasInterfaceBase and exposes key-based
	/// properties over the values registered in DoConstructVariables.
	/// </summary>
	public class GsmPferInterface : MeasInterfaceBase
	{
		//---- constructor -------------------------------------
		public GsmPferInterface() : base((ListSequencerMeasBitMap)64)
		{
		}

		/// <summary>
		/// The C# type of each default matters: the int, bool and string properties unbox with
		/// direct casts, which throw InvalidCastException unless the stored object has exactly that
		/// type.
		/// </summary>
		protected override void DoConstructVariables()
		{
			double samplingFrequency = 2.5E6;
			// Stored as a double, while the SymbolRate setter writes a float, so the boxed type of
			// this entry changes after the first assignment through the property.
			double symbolRate = 270833.3333;

			Add("flexModulationFormat",			"GSM");
			Add("samplingFrequency",			samplingFrequency);
			Add("symbolRate",					symbolRate);
			Add("ifFrequency",					0.0);
			Add("autoSync",						true);
			Add("carrierMode",					0);
			Add("syncMode",						0);
			Add("burstAlignGSMHalfBitOffsetFlag", false);
			Add("demodBitsComputeFlag",			true);
			Add("IQConstellationComputeFlag",	true);
			Add("IQOffsetComputeFlag",			true);
			Add("spectralInversionFlag",		false);
			Add("T0OnlyComputeFlag",			false);
			Add("timeSlotNo",					0);
			Add("timeSlotOnFlag",				false);
			Add("timeSlotType",					0);
			Add("preTriggerPoints",				0);
			Add("multiCarrierTolerantFilterOnFlag", false);
			// The f suffix stores a float, which the BurstSearchThreshold getter's direct float
			// cast relies on; a double here would make that cast throw.
			Add("burstSearchThreshold",			-30.0f);
			// Key strings here include spaces and a prefix, and the properties below must use the
			// same text, character for character.
			Add("Advanced Gsm PFER Decimate State", false);
			Add("GSM PFER LimitTestState", false);
			Add("GSM PFER LimitRmsPhaseErrBts", 0.0);
			Add("GSM PFER LimitRmsPhaseErrMs", 0.0);
			Add("GSM PFER LimitPeakPhaseErrBts", 0.0);
			Add("GSM PFER LimitPeakPhaseErrMs", 0.0);
			Add("GSM PFER LimitFreqErrBts", 0.0);
			Add("GSM PFER LimitFreqErrMBts", 0.0);
			Add("GSM PFER LimitFreqErrPBts", 0.0);
			Add("GSM PFER LimitFreqErrMs", 0.0);
		}

		/// <summary>
		/// Casts the stored object to string; the default is "GSM".
		/// </summary>
		[Category("Bebop Pfer Handler Parameters")]
		public string FlexModulationFormat
		{
			get
			{
				return (string)this["flexModulationFormat"].Value;
			}
			set
			{
				this["flexModulationFormat"].Value = value;
			}
		}
		/// <summary>
		/// Convert.ToSingle accepts both the double default and a float written by the setter. For
		/// example, 270833.3333 becomes 270833.34375, the nearest float, since floats near this
		/// magnitude are spaced 0.03125 apart.
		/// </summary>
		[Category("Bebop Pfer Handler Parameters")]
		public float SymbolRate
		{
			get
			{
				return System.Convert.ToSingle(this["symbolRate"].Value);
			}
			set
			{
				this["symbolRate"].Value = value;
			}
		}

		/// <summary>
		/// Same conversion as SymbolRate: the default is a double 0.0, and the setter stores a
		/// float.
		/// </summary>
		[Category("Bebop Pfer Handler Parameters")]
		public float IfFrequency
		{
			get
			{
				return System.Convert.ToSingle(this["ifFrequency"].Value);
			}
			set
			{
				this["ifFrequency"].Value = value;
			}
		}

		[Category("Bebop Pfer Handler Parameters")]
		public bool AutoSync
		{
			get
			{
				return (bool)this["autoSync"].Value;
			}
			set
			{
				this["autoSync"].Value = value;
			}
		}

		/// <summary>
		/// A direct unboxing cast, valid because the default is the int literal 0 and the setter
		/// stores an int.
		/// </summary>
		[Category("Bebop Pfer Handler Parameters")]
		public int CarrierMode
		{
			get
			{
				return (int)this["carrierMode"].Value;
			}
			set
			{
				this["carrierMode"].Value = value;
			}
		}

		[Category("Bebop Pfer Handler Parameters")]
		public int SyncMode
		{
			get
			{
				return (int)this["syncMode"].Value;
			}
			set
			{
				this["syncMode"].Value = value;
			}
		}

		[Category("Bebop Pfer Handler Parameters")]
		public bool BurstAlignGsmHalfBitOffsetFlag
		{
			get
			{
				return (bool) this["burstAlignGSMHalfBitOffsetFlag"].Value;
			}
			set
			{
				this["burstAlignGSMHalfBitOffsetFlag"].Value = value;
			}
		}

		[Category("Bebop Pfer Handler Parameters")]
		public bool DemodBitsComputeFlag
		{
			get
			{
				return (bool)this["demodBitsComputeFlag"].Value;
			}
			set
			{
				this["demodBitsComputeFlag"].Value = value;
			}
		}

		[Category("Bebop Pfer Handler Parameters")]
		public bool IqConstellationComputeFlag
		{
			get
			{
				return (bool)this["IQConstellationComputeFlag"].Value;
			}
			set
			{
				this["IQConstellationComputeFlag"].Value = value;
			}
		}

		[Category("Bebop Pfer Handler Parameters")]
		public bool IqOffsetComputeFlag
		{
			get
			{
				return (bool)this["IQOffsetComputeFlag"].Value;
			}
			set
			{
				this["IQOffsetComputeFlag"].Value = value;
			}
		}

		[Category("Bebop Pfer Handler Parameters")]
		public bool SpectralInversionFlag
		{
			get
			{
				return (bool)this["spectralInversionFlag"].Value;
			}
			set
			{
				this["spectralInversionFlag"].Value = value;
			}
		}

		[Category("Bebop Pfer Handler Parameters")]
		public bool T0OnlyComputeFlag
		{
			get
			{
				return (bool)this["T0OnlyComputeFlag"].Value;
			}
			set
			{
				this["T0OnlyComputeFlag"].Value = value;
			}
		}

		[Category("Bebop Pfer Handler Parameters")]
		public int TimeSlotNo
		{
			get
			{
				return (int)this["timeSlotNo"].Value;
			}
			set
			{
				this["timeSlotNo"].Value = value;
			}
		}

		[Category("Bebop Pfer Handler Parameters")]
		public bool TimeSlotOnFlag
		{
			get
			{
				return (bool)this["timeSlotOnFlag"].Value;
			}
			set
			{
				this["timeSlotOnFlag"].Value = value;
			}
		}

		[Category("Bebop Pfer Handler Parameters")]
		public int TimeSlotType
		{
			get
			{
				return (int)this["timeSlotType"].Value;
			}
			set
			{
				this["timeSlotType"].Value = value;
			}
		}

		[Category("Bebop Pfer Handler Parameters")]
		public int PreTriggerPoints
		{
			get
			{
				return (int)this["preTriggerPoints"].Value;
			}
			set
			{
				this["preTriggerPoints"].Value = value;
			}
		}

		[Category("Bebop Pfer Handler Parameters")]
		public bool MultiCarrierTolerantFilterOnFlag
		{
			get
			{
				return (bool)this["multiCarrierTolerantFilterOnFlag"].Value;
			}
			set
			{
				this["multiCarrierTolerantFilterOnFlag"].Value = value;
			}
		}

		[Category("Bebop Pfer Handler Parameters")]
		public int AcquisitionPoints
		{
			get
			{
				return (int)this["AcquisitionPoints"].Value;
			}
			set
			{
				this["AcquisitionPoints"].Value = value;
			}
		}

		/// <summary>
		/// The direct float cast works only while the stored value stays a boxed float, which both
		/// the default and this setter keep true.
		/// </summary>
		[Category("Bebop Pfer Handler Parameters")]
		public float BurstSearchThreshold
		{
			get
			{
				return (float)this["burstSearchThreshold"].Value;
			}
			set
			{
				this["burstSearchThreshold"].Value = value;
			}
		}

		/// <summary>
		/// The limit properties lack a Category attribute, so a PropertyGrid shows them under its
		/// default category.
		/// </summary>
		public bool LimitTestState
		{
			get
			{
				return (bool)this["GSM PFER LimitTestState"].Value;
			}
			set
			{
				this["GSM PFER LimitTestState"].Value = value;
			}
		}

		/// <summary>
		/// Defaults are double 0.0 and the setter writes a double, so the direct double cast holds.
		/// </summary>
		public double LimitRmsPhaseErrBts
		{
			get
			{
				return (double)this["GSM PFER LimitRmsPhaseErrBts"].Value;
			}
			set
			{
				this["GSM PFER LimitRmsPhaseErrBts"].Value = value;
			}
		}

		public double LimitRmsPhaseErrMs
		{
			get
			{
				return (double)this["GSM PFER LimitRmsPhaseErrMs"].Value;
			}
			set
			{
				this["GSM PFER LimitRmsPhaseErrMs"].Value = value;
			}
		}

		public double LimitPeakPhaseErrBts
		{
			get
			{
				return (double)this["GSM PFER LimitPeakPhaseErrBts"].Value;
			}
			set
			{
				this["GSM PFER LimitPeakPhaseErrBts"].Value = value;
			}
		}

		public double LimitPeakPhaseErrMs
		{
			get
			{
				return (double)this["GSM PFER LimitPeakPhaseErrMs"].Value;
			}
			set
			{
				this["GSM PFER LimitPeakPhaseErrMs"].Value = value;
			}
		}

		public double LimitFreqErrBts
		{
			get
			{
				return (double)this["GSM PFER LimitFreqErrBts"].Value;
			}
			set
			{
				this["GSM PFER LimitFreqErrBts"].Value = value;
			}
		}

		/// <summary>
		/// The key is "GSM PFER LimitFreqErrMBts", registered with a double default of 0.0.
		/// </summary>
		public double LimitFreqErrMBts
		{
			get
			{
				return (double)this["GSM PFER LimitFreqErrMBts"].Value;
			}
			set
			{
				this["GSM PFER LimitFreqErrMBts"].Value = value;
			}
		}

		public double LimitFreqErrPBts
		{
			get
			{
				return (double)this["GSM PFER LimitFreqErrPBts"].Value;
			}
			set
			{
				this["GSM PFER LimitFreqErrPBts"].Value = value;
			}
		}

		public double LimitFreqErrMs
		{
			get
			{
				return (double)this["GSM PFER LimitFreqErrMs"].Value;
			}
			set
			{
				this["GSM PFER LimitFreqErrMs"].Value = value;
			}
		}

		/// <summary>
		/// The property name differs from its key, "Advanced Gsm PFER Decimate State", which is the
		/// key registered in DoConstructVariables.
		/// </summary>
		public bool GsmPferDecimateState
		{
			get
			{
				return (bool)this["Advanced Gsm PFER Decimate State"].Value;
			}
			set
			{
				this["Advanced Gsm PFER Decimate State"].Value = value;
			}
		}

	}
}
