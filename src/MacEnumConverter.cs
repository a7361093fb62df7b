using System;
using System.Linq;
using Agilent.SA.GPSA.Rules;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Types;
using Agilent.SAPhysics.CapturePlayback;
using Slope = Agilent.SA.Types.Slope;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// Converts Physics enums to and from GpsaTypes enums.
	/// </summary>
	public static class MacEnumConverter
	{
		#region ToMac Methods
		/// <summary>
		/// Converts the specified RF signal input.
		/// </summary>
		/// <param name="si">The si.</param>
		/// <returns></returns>
		public static PhysicsEnums.SignalInput ToMacEnum(RFSignalInput si)
		{
			// Every unlisted value, including any added to RFSignalInput later, falls back to the
			// main RF input rather than throwing, so a new input needs its own case here.
			switch (si)
			{
				case RFSignalInput.FpExternalIF:
					return SignalInput.FpExternalIF;
				case RFSignalInput.FpMainRf:
					return SignalInput.FpMainRf;
				case RFSignalInput.Fp50MHzCW:
					return SignalInput.Fp50MHzCW;
				case RFSignalInput.Fp322pt5MHzCOMB:
					return SignalInput.Fp322pt5MHzCOMB;
				case RFSignalInput.Fp4800MHzCW:
					return SignalInput.Fp4800MHzCW;
				default:
					return SignalInput.FpMainRf;
			}
		}

		/// <summary>
		/// Converts the specified trigger out mode to an instance of <see cref="PhysicsEnums.TrigOutMode"/>.
		/// </summary>
		/// <param name="tom">The tom.</param>
		/// <returns></returns>
		public static PhysicsEnums.TrigOutMode ToMacEnum(Agilent.SA.Types.TrigOutMode tom)
		{
			// Sweeping is both an explicit case and the fallback, so unmapped or newly added modes
			// quietly become Sweeping on the hardware side.
			switch (tom)
			{
				case Types.TrigOutMode.Gate:
					return PhysicsEnums.TrigOutMode.Gate;
				case Types.TrigOutMode.GateTrigger:
					return PhysicsEnums.TrigOutMode.GateTrigger;
				case Types.TrigOutMode.MainTrigger:
					return PhysicsEnums.TrigOutMode.MainTrigger;
				case Types.TrigOutMode.Measuring:
					return PhysicsEnums.TrigOutMode.Measuring;
				case Types.TrigOutMode.OddEvenTracePoint:
					return PhysicsEnums.TrigOutMode.OddEvenTracePoint;
				case Types.TrigOutMode.Off:
					return PhysicsEnums.TrigOutMode.Off;
				case Types.TrigOutMode.Programmable:
					return PhysicsEnums.TrigOutMode.Programmable;
				case Types.TrigOutMode.SourcePatternTrigger:
					return PhysicsEnums.TrigOutMode.SourcePatternTrigger;
				case Types.TrigOutMode.SourcePointTrigger:
					return PhysicsEnums.TrigOutMode.SourcePointTrigger;
				case Types.TrigOutMode.SquaredUpVideo:
					return PhysicsEnums.TrigOutMode.SquaredUpVideo;
				case Types.TrigOutMode.Sweeping:
				default:
					return PhysicsEnums.TrigOutMode.Sweeping;
			}
		}

		/// <summary>
		/// Converts the <see cref="Slope"/> value to a <see cref="PhysicsEnums.TriggerOutPolarity"/>.
		/// </summary>
		/// <param name="slope">The slope.</param>
		/// <returns></returns>
		public static PhysicsEnums.TriggerOutPolarity ToMacEnum(Slope slope)
		{
			// Only Negative is tested, so every other Slope value, including any future one, is
			// treated as Positive polarity.
			if (slope == Slope.Negative)
				return PhysicsEnums.TriggerOutPolarity.Negative;
			return PhysicsEnums.TriggerOutPolarity.Positive;
		}

		/// <summary>
		/// Converts this frequency reference type to a <see cref="PhysicsEnums.FrequencyReferenceType"/>.
		/// </summary>
		/// <param name="ro">The ro.</param>
		/// <returns></returns>
		public static PhysicsEnums.FrequencyReferenceType ToMacEnum(ReferenceOscillator ro)
		{
			// Sense shares the default branch, so an unknown reference oscillator value resolves
			// to Sense instead of raising an error.
			switch (ro)
			{
				case ReferenceOscillator.External:
					return PhysicsEnums.FrequencyReferenceType.External;
				case ReferenceOscillator.Internal:
					return PhysicsEnums.FrequencyReferenceType.Internal;
				case ReferenceOscillator.Pulse:
					return PhysicsEnums.FrequencyReferenceType.Pulse;
				case ReferenceOscillator.Sense:
				default:
					return PhysicsEnums.FrequencyReferenceType.Sense;
			}
		}
        
		/// <summary>
		/// Converts to MAC enum.
		/// </summary>
		/// <param name="det">The det.</param>
		/// <returns></returns>
		public static PhysicsEnums.DetectorMode ToMacEnum(Agilent.SA.Types.Detector det)
		{
			// Sample is the fallback detector, so a Detector value added without a case here is
			// sent to the hardware as Sample.
			switch (det)
			{
				case Detector.Peak:
					return DetectorMode.Peak;
				case Detector.RosenFell:
					return DetectorMode.RosenFell;
				case Detector.Average:
					return DetectorMode.Average;
				case Detector.NegativePeak:
					return DetectorMode.NegativePeak;
				case Detector.QuasiPeak:
					return DetectorMode.QuasiPeak;
				case Detector.RmsAverage:
					return DetectorMode.RmsAverage;
				case Detector.EmiAverage:
					return DetectorMode.EmiAverage;
				case Detector.Sample:
				default:
					return DetectorMode.Sample;
			}
		}
		
		/// <summary>
		/// Convert the specified physics lo mode to its corresposding SA LO mode. 
		/// </summary>
		/// <param name="loMode"></param>
		/// <returns></returns>
		public static PhysicsEnums.LOMode ToMacEnum(this Agilent.Physics.LOMode loMode)
		{
			// Unlisted physics LO modes map to the MAC Default mode rather than failing; keep the
			// case list in step with both LOMode enums.
			switch (loMode)
			{
				case Agilent.Physics.LOMode.SLN:
					return PhysicsEnums.LOMode.SLN;
				case Agilent.Physics.LOMode.DLN:
					return PhysicsEnums.LOMode.DLN;
				case Agilent.Physics.LOMode.DLW:
					return PhysicsEnums.LOMode.DLW;
				case Agilent.Physics.LOMode.SLM:
					return PhysicsEnums.LOMode.SLM;
				case Agilent.Physics.LOMode.LNW:
					return PhysicsEnums.LOMode.LNW;
				case Agilent.Physics.LOMode.FLL:
					return PhysicsEnums.LOMode.FLL;
				case Agilent.Physics.LOMode.WBM:
					return PhysicsEnums.LOMode.WBM;
				case Agilent.Physics.LOMode.WBW:
					return PhysicsEnums.LOMode.WBW;
				case Agilent.Physics.LOMode.XO:
					return PhysicsEnums.LOMode.XO;
				case Agilent.Physics.LOMode.CIA:
					return PhysicsEnums.LOMode.CIA;
				default:
					return PhysicsEnums.LOMode.Default;
			}
		}

		/// <summary>
		/// Converts the <see cref="Agilent.SA.Types.InputCoupling" /> value to a bool.
		/// </summary>
		/// <param name="ic">The ic.</param>
		/// <returns></returns>
		public static bool ToMacBool(Agilent.SA.Types.InputCoupling ic)
		{
			// The coupling-to-bool rule lives in SAInputOutputPropertiesBase, so this converter
			// and that class cannot disagree.
			return SAInputOutputPropertiesBase.ToBool(ic);
		}

		#endregion

		#region ToSystemEnum Methods
		/// <summary>
		/// Converts the si.
		/// </summary>
		/// <param name="si">The si.</param>
		/// <returns></returns>
		public static RFSignalInput ToSystemEnum(SignalInput si)
		{
			// This is the inverse of the RFSignalInput mapping above; both fall back to FpMainRf,
			// so a round trip of an unmapped value ends at the main RF input.
			switch (si)
			{
				case SignalInput.FpExternalIF:
					return RFSignalInput.FpExternalIF;
				case SignalInput.FpMainRf:
					return RFSignalInput.FpMainRf;
				case SignalInput.Fp50MHzCW:
					return RFSignalInput.Fp50MHzCW;
				case SignalInput.Fp322pt5MHzCOMB:
					return RFSignalInput.Fp322pt5MHzCOMB;
				case SignalInput.Fp4800MHzCW:
					return RFSignalInput.Fp4800MHzCW;
				default:
					return RFSignalInput.FpMainRf;
			}
		}

		/// <summary>
		/// Converts the trigger out mode.
		/// </summary>
		/// <param name="tom">The tom.</param>
		/// <returns></returns>
		public static Agilent.SA.Types.TrigOutMode ToSystemEnum(PhysicsEnums.TrigOutMode tom)
		{
			// This mirrors the forward trigger-out mapping, including Sweeping as the fallback, so
			// the two switches must change together.
			switch (tom)
			{
				case PhysicsEnums.TrigOutMode.Gate:
					return Agilent.SA.Types.TrigOutMode.Gate;
				case PhysicsEnums.TrigOutMode.GateTrigger:
					return Agilent.SA.Types.TrigOutMode.GateTrigger;
				case PhysicsEnums.TrigOutMode.MainTrigger:
					return Agilent.SA.Types.TrigOutMode.MainTrigger;
				case PhysicsEnums.TrigOutMode.Measuring:
					return Agilent.SA.Types.TrigOutMode.Measuring;
				case PhysicsEnums.TrigOutMode.OddEvenTracePoint:
					return Agilent.SA.Types.TrigOutMode.OddEvenTracePoint;
				case PhysicsEnums.TrigOutMode.Off:
					return Agilent.SA.Types.TrigOutMode.Off;
				case PhysicsEnums.TrigOutMode.Programmable:
					return Agilent.SA.Types.TrigOutMode.Programmable;
				case PhysicsEnums.TrigOutMode.SourcePatternTrigger:
					return Agilent.SA.Types.TrigOutMode.SourcePatternTrigger;
				case PhysicsEnums.TrigOutMode.SourcePointTrigger:
					return Agilent.SA.Types.TrigOutMode.SourcePointTrigger;
				case PhysicsEnums.TrigOutMode.SquaredUpVideo:
					return Agilent.SA.Types.TrigOutMode.SquaredUpVideo;
				case PhysicsEnums.TrigOutMode.Sweeping:
				default:
					return Agilent.SA.Types.TrigOutMode.Sweeping;
			}
		}

		/// <summary>
		/// Converts the trigger out polarity.
		/// </summary>
		/// <param name="pol">The pol.</param>
		/// <returns></returns>
		public static Slope ToSystemEnum(TriggerOutPolarity pol)
		{
			// Any polarity other than Negative becomes Slope.Positive.
			if (pol == TriggerOutPolarity.Negative)
				return Slope.Negative;
			return Slope.Positive;
		}

		/// <summary>
		/// Converts the frequency reference type.
		/// </summary>
		/// <param name="fr">The fr.</param>
		/// <returns></returns>
		public static ReferenceOscillator ToSystemEnum(FrequencyReferenceType fr)
		{
			// Sense is the fallback, matching the forward reference oscillator conversion.
			switch (fr)
			{
				case FrequencyReferenceType.External:
					return ReferenceOscillator.External;
				case FrequencyReferenceType.Internal:
					return ReferenceOscillator.Internal;
				case FrequencyReferenceType.Pulse:
					return ReferenceOscillator.Pulse;
				case FrequencyReferenceType.Sense:
				default:
					return ReferenceOscillator.Sense;
			}
		}

		/// <summary>
		/// Converts the lock type.
		/// </summary>
		/// <param name="lockType">Type of the lock.</param>
		/// <returns></returns>
		public static Types.ExtRefLockBwType ToSystemEnum(Agilent.Physics.ExternalReferenceLockBWType lockType)
		{
			if (lockType == Agilent.Physics.ExternalReferenceLockBWType.Narrow)
			{
				return Types.ExtRefLockBwType.Narrow;
			}
			if (lockType == Agilent.Physics.ExternalReferenceLockBWType.Wide)
			{
				return Types.ExtRefLockBwType.Wide;
			}

			return Types.ExtRefLockBwType.Wide;
		}

		/// <summary>
		/// Converts the analog output mode.
		/// </summary>
		/// <param name="a">a.</param>
		/// <returns></returns>
		public static AnalogOutMode ToSystemEnum(Agilent.Physics.AnalogOutType a)
		{
			// Only Tuning, PhysicsNoise-free names map directly; FmDemodulator becomes FmDemod,
			// and Off or any unknown value becomes Off.
			switch (a)
			{
				case Agilent.Physics.AnalogOutType.Tuning:
					return AnalogOutMode.Tuning;
				case Agilent.Physics.AnalogOutType.PhaseNoise:
					return AnalogOutMode.PhaseNoise;
				case Agilent.Physics.AnalogOutType.FmDemodulator:
					return AnalogOutMode.FmDemod;
				case Agilent.Physics.AnalogOutType.Off:
				default:
					return AnalogOutMode.Off;
			}
		}

		/// <summary>
		/// Converts the rf input enum
		/// </summary>
		/// <param name="si"></param>
		/// <returns></returns>
		public static RFSignalInput ToSystemEnum(Agilent.Physics.SignalInput si)
		{
			// The physics input names differ in spelling from the system names, so each pairing is
			// listed here; anything unlisted maps to the main RF input.
			switch (si)
			{
				case Agilent.Physics.SignalInput.ExternalIF:
					return RFSignalInput.FpExternalIF;
				case Agilent.Physics.SignalInput.MainRf:
					return RFSignalInput.FpMainRf;
				case Agilent.Physics.SignalInput.CW50MHz:
					return RFSignalInput.Fp50MHzCW;
				case Agilent.Physics.SignalInput.COMB322p5MHz:
					return RFSignalInput.Fp322pt5MHzCOMB;
				case Agilent.Physics.SignalInput.CW4800MHz:
					return RFSignalInput.Fp4800MHzCW;
				default:
					return RFSignalInput.FpMainRf;
			}
		}

		/// <summary>
		/// Converts to input enum.
		/// </summary>
		/// <param name="esi">The esi.</param>
		/// <returns></returns>
		public static MultiportAdapterInputPort ToSystemEnum(Agilent.Physics.ExternalSignalInput esi)
		{
			// Ports map one to one by ordinal name; an unknown port falls back to port One instead
			// of throwing.
			switch (esi)
			{
				case Agilent.Physics.ExternalSignalInput.One:
					return MultiportAdapterInputPort.One;
				case Agilent.Physics.ExternalSignalInput.Two:
					return MultiportAdapterInputPort.Two;
				case Agilent.Physics.ExternalSignalInput.Three:
					return MultiportAdapterInputPort.Three;
				case Agilent.Physics.ExternalSignalInput.Four:
					return MultiportAdapterInputPort.Four;
				case Agilent.Physics.ExternalSignalInput.Five:
					return MultiportAdapterInputPort.Five;
				case Agilent.Physics.ExternalSignalInput.Six:
					return MultiportAdapterInputPort.Six;
				case Agilent.Physics.ExternalSignalInput.Seven:
					return MultiportAdapterInputPort.Seven;
				case Agilent.Physics.ExternalSignalInput.Eight:
					return MultiportAdapterInputPort.Eight;
				default:
					return MultiportAdapterInputPort.One;
			}

		}

		/// <summary>
		/// Converts the trigger out mode.
		/// </summary>
		/// <param name="tot">The tot.</param>
		/// <returns></returns>
		public static Agilent.SA.Types.TrigOutMode ToSystemEnum(Agilent.Physics.TriggerOutType tot)
		{
			// The default label sits before the Sweeping case, which has the same effect as after
			// it: unknown types become Sweeping.
			switch (tot)
			{
				case Agilent.Physics.TriggerOutType.Gate:
					return Agilent.SA.Types.TrigOutMode.Gate;
				case Agilent.Physics.TriggerOutType.GateTrigger:
					return Agilent.SA.Types.TrigOutMode.GateTrigger;
				case Agilent.Physics.TriggerOutType.MainTrigger:
					return Agilent.SA.Types.TrigOutMode.MainTrigger;
				case Agilent.Physics.TriggerOutType.Measuring:
					return Agilent.SA.Types.TrigOutMode.Measuring;
				case Agilent.Physics.TriggerOutType.OddEvenTracePoint:
					return Agilent.SA.Types.TrigOutMode.OddEvenTracePoint;
				case Agilent.Physics.TriggerOutType.Off:
					return Agilent.SA.Types.TrigOutMode.Off;
				case Agilent.Physics.TriggerOutType.Programmable:
					return Agilent.SA.Types.TrigOutMode.Programmable;
				case Agilent.Physics.TriggerOutType.SourcePatternTrigger:
					return Agilent.SA.Types.TrigOutMode.SourcePatternTrigger;
				case Agilent.Physics.TriggerOutType.SourcePointTrigger:
					return Agilent.SA.Types.TrigOutMode.SourcePointTrigger;
				case Agilent.Physics.TriggerOutType.SquaredUpVideo:
					return Agilent.SA.Types.TrigOutMode.SquaredUpVideo;
				default:
				case Agilent.Physics.TriggerOutType.Sweeping:
					return Agilent.SA.Types.TrigOutMode.Sweeping;
			}
		}

		/// <summary>
		/// Converts the trigger out polarity.
		/// </summary>
		/// <param name="top">The top.</param>
		/// <returns></returns>
		public static Slope ToSystemEnum(Agilent.Physics.TriggerOutPolarity top)
		{
			// Only Negative is checked; all other driver polarities read back as Positive.
			if (top == Agilent.Physics.TriggerOutPolarity.Negative)
				return Slope.Negative;
			return Slope.Positive;
		}

		/// <summary>
		/// Converts the frequency reference type.
		/// </summary>
		/// <param name="frt">The frt.</param>
		/// <returns></returns>
		public static ReferenceOscillator ToSystemEnum(Agilent.Physics.FrequencyReferenceType frt)
		{
			// Unknown driver reference types are reported as Sense, matching the other reference
			// conversions.
			switch (frt)
			{
				case Agilent.Physics.FrequencyReferenceType.External:
					return ReferenceOscillator.External;
				case Agilent.Physics.FrequencyReferenceType.Internal:
					return ReferenceOscillator.Internal;
				case Agilent.Physics.FrequencyReferenceType.Pulse:
					return ReferenceOscillator.Pulse;
				case Agilent.Physics.FrequencyReferenceType.Sense:
				default:
					return ReferenceOscillator.Sense;
			}
		}

		/// <summary>
		/// Converts the rear panel aux if output type.
		/// </summary>
		/// <param name="a">a.</param>
		/// <returns></returns>
		public static AuxIFOutMode ToSystemEnum(Agilent.Physics.AuxIFOutType a)
		{
			// IFPresel is the fallback, so an unrecognised aux IF output type reads back as
			// IFPresel; Spectrogram is named SGram on the system side.
			switch (a)
			{
				case Agilent.Physics.AuxIFOutType.Spectrogram:
					return AuxIFOutMode.SGram;
				case Agilent.Physics.AuxIFOutType.Trigger:
					return AuxIFOutMode.Trigger;
				case Agilent.Physics.AuxIFOutType.IFOut:
					return AuxIFOutMode.IFOut;
				case Agilent.Physics.AuxIFOutType.Off:
					return AuxIFOutMode.Off;
				case Agilent.Physics.AuxIFOutType.VRIFOutput:
					return AuxIFOutMode.VRIFOutput;
				default:
				case Agilent.Physics.AuxIFOutType.IFPresel:
					return AuxIFOutMode.IFPresel;
			}
		}
		#endregion

		#region ToPhysics Methods
		/// <summary>
		/// Converts the si.
		/// </summary>
		/// <param name="si">The si.</param>
		/// <returns></returns>
		public static Agilent.Physics.SignalInput ToPhysicsEnum(SignalInput si)
		{
			switch (si)
			{
				case SignalInput.FpMainRf:
					return Agilent.Physics.SignalInput.MainRf;
				case SignalInput.Fp50MHzCW:
					return Agilent.Physics.SignalInput.CW50MHz;
				case SignalInput.Fp322pt5MHzCOMB:
					return Agilent.Physics.SignalInput.COMB322p5MHz;
				case SignalInput.Fp4800MHzCW:
					return Agilent.Physics.SignalInput.CW4800MHz;
				case SignalInput.FpExternalIF:
					return Agilent.Physics.SignalInput.ExternalIF;
				default:
					return Agilent.Physics.SignalInput.MainRf;
			}
		}

		/// <summary>
		/// Converts the trigger out mode.
		/// </summary>
		/// <param name="tom">The tom.</param>
		/// <returns></returns>
		public static Agilent.Physics.TriggerOutType ToPhysicsEnum(PhysicsEnums.TrigOutMode tom)
		{
			// Sweeping is the fallback, matching the MAC and system trigger-out conversions.
			switch (tom)
			{
				case PhysicsEnums.TrigOutMode.Gate:
					return Agilent.Physics.TriggerOutType.Gate;
				case PhysicsEnums.TrigOutMode.GateTrigger:
					return Agilent.Physics.TriggerOutType.GateTrigger;
				case PhysicsEnums.TrigOutMode.MainTrigger:
					return Agilent.Physics.TriggerOutType.MainTrigger;
				case PhysicsEnums.TrigOutMode.Measuring:
					return Agilent.Physics.TriggerOutType.Measuring;
				case PhysicsEnums.TrigOutMode.OddEvenTracePoint:
					return Agilent.Physics.TriggerOutType.OddEvenTracePoint;
				case PhysicsEnums.TrigOutMode.Off:
					return Agilent.Physics.TriggerOutType.Off;
				case PhysicsEnums.TrigOutMode.Programmable:
					return Agilent.Physics.TriggerOutType.Programmable;
				case PhysicsEnums.TrigOutMode.SourcePatternTrigger:
					return Agilent.Physics.TriggerOutType.SourcePatternTrigger;
				case PhysicsEnums.TrigOutMode.SourcePointTrigger:
					return Agilent.Physics.TriggerOutType.SourcePointTrigger;
				case PhysicsEnums.TrigOutMode.SquaredUpVideo:
					return Agilent.Physics.TriggerOutType.SquaredUpVideo;
				case PhysicsEnums.TrigOutMode.Sweeping:
				default:
					return Agilent.Physics.TriggerOutType.Sweeping;
			}
		}

		/// <summary>
		/// Converts the trigger out polarity.
		/// </summary>
		/// <param name="top">The top.</param>
		/// <returns></returns>
		public static Agilent.Physics.TriggerOutPolarity ToPhysicsEnum(TriggerOutPolarity top)
		{
			// Only Negative is carried over; every other value becomes Positive on the driver
			// side.
			if (top == TriggerOutPolarity.Negative)
				return Agilent.Physics.TriggerOutPolarity.Negative;
			return Agilent.Physics.TriggerOutPolarity.Positive;
		}

		/// <summary>
		/// Converts the frequency reference type.
		/// </summary>
		/// <param name="fr">The fr.</param>
		/// <returns></returns>
		public static Agilent.Physics.FrequencyReferenceType ToPhysicsEnum(FrequencyReferenceType fr)
		{
			// Sense doubles as the fallback for unknown reference types.
			switch (fr)
			{
				case FrequencyReferenceType.External:
					return Agilent.Physics.FrequencyReferenceType.External;
				case FrequencyReferenceType.Internal:
					return Agilent.Physics.FrequencyReferenceType.Internal;
				case FrequencyReferenceType.Pulse:
					return Agilent.Physics.FrequencyReferenceType.Pulse;
				case FrequencyReferenceType.Sense:
				default:
					return Agilent.Physics.FrequencyReferenceType.Sense;
			}
		}

        /// <summary>
		/// Converts the physics LO mode enum
		/// </summary>
		/// <param name="lm">The mac enum to convert</param>
		/// <returns></returns>
		public static Agilent.Physics.LOMode ToPhysicsEnum(LOMode lm)
		{
			// Default is both an explicit case and the fallback, so unknown MAC LO modes reach the
			// driver as Default.
			switch (lm)
			{
				case LOMode.SLN:
					return Agilent.Physics.LOMode.SLN;
				case LOMode.DLN:
					return Agilent.Physics.LOMode.DLN;
				case LOMode.DLW:
					return Agilent.Physics.LOMode.DLW;
				case LOMode.SLM:
					return Agilent.Physics.LOMode.SLM;
				case LOMode.LNW:
					return Agilent.Physics.LOMode.LNW;
				case LOMode.FLL:
					return Agilent.Physics.LOMode.FLL;
				case LOMode.WBM:
					return Agilent.Physics.LOMode.WBM;
				case LOMode.WBW:
					return Agilent.Physics.LOMode.WBW;
				case LOMode.XO:
					return Agilent.Physics.LOMode.XO;
				case LOMode.CIA:
					return Agilent.Physics.LOMode.CIA;
				case LOMode.Increment:
					return Agilent.Physics.LOMode.Increment;
				case LOMode.Offset:
					return Agilent.Physics.LOMode.Offset;
				case LOMode.Default:
				default:
					return Agilent.Physics.LOMode.Default;
			}
		}

		/// <summary>
		/// Converts the specified service LO mode to its corresponding physics LO mode.
		/// </summary>
		/// <param name="serviceLoMode"></param>
		/// <returns></returns>
		public static Agilent.Physics.LOMode ToPhysicsEnum(ServiceLoModeType serviceLoMode)
		{
			// Service LO modes share names with the physics LO modes and map one to one, with
			// Default as the fallback.
			switch (serviceLoMode)
			{
				case ServiceLoModeType.SLN:
					return Agilent.Physics.LOMode.SLN;
				case ServiceLoModeType.DLN:
					return Agilent.Physics.LOMode.DLN;
				case ServiceLoModeType.DLW:
					return Agilent.Physics.LOMode.DLW;
				case ServiceLoModeType.SLM:
					return Agilent.Physics.LOMode.SLM;
				case ServiceLoModeType.LNW:
					return Agilent.Physics.LOMode.LNW;
				case ServiceLoModeType.FLL:
					return Agilent.Physics.LOMode.FLL;
				case ServiceLoModeType.WBM:
					return Agilent.Physics.LOMode.WBM;
				case ServiceLoModeType.WBW:
					return Agilent.Physics.LOMode.WBW;
				case ServiceLoModeType.XO:
					return Agilent.Physics.LOMode.XO;
				case ServiceLoModeType.CIA:
					return Agilent.Physics.LOMode.CIA;
				case ServiceLoModeType.Default:
				default:
					return Agilent.Physics.LOMode.Default;
			}
		}

		/// <summary>
		/// Converts the analog output mode.
		/// </summary>
		/// <param name="a">The AnalogOutMode.</param>
		/// <returns></returns>
		public static Agilent.Physics.AnalogOutType ToPhysicsEnum(AnalogOutMode a)
		{
			// These overloads delegate to PhysicsTypeRules so the rule layer and the MAC layer
			// apply one mapping.
			return PhysicsTypeRules.ToPhysics(a);
		}

		/// <summary>
		/// Converts the rear panel Aux IF Out mode.
		/// </summary>
		/// <param name="a">The AuxIFOutMode.</param>
		/// <returns></returns>
		public static Agilent.Physics.AuxIFOutType ToPhysicsEnum(AuxIFOutMode a)
		{
			return PhysicsTypeRules.ToPhysics(a);
		}

		/// <summary>
		/// Converts the lock.
		/// </summary>
		/// <param name="lockBw">The lock bw.</param>
		/// <returns></returns>
		public static Agilent.Physics.ExternalReferenceLockBWType ToPhysicsEnum(Types.ExtRefLockBwType lockBw)
		{
			return PhysicsTypeRules.ToPhysics(lockBw);
		}

		/// <summary>
		/// Convert a SignalInput to its Physics representation, based on model.
		/// </summary>
		/// <param name="si"></param>
		/// <param name="port"></param>
		/// <returns></returns>
		public static Agilent.Physics.SignalInput ToPhysicsEnum(RFSignalInput si, RfInputPort port)
		{
			// The physics input depends on the RF input port as well as the selected input, so the
			// port must be passed in.
			return PhysicsTypeRules.ToPhysics(si, port);
		}

		/// <summary>
		/// Converts to physics enum.
		/// </summary>
		/// <param name="esi">The ESI.</param>
		/// <returns></returns>
		public static Agilent.Physics.ExternalSignalInput ToPhysicsEnum(MultiportAdapterInputPort esi)
		{
			return PhysicsTypeRules.ToPhysics(esi);
		}

		/// <summary>
		/// Converts the specified <see cref="Types.TrigOutMode"/> to its Physics counterpart.
		/// </summary>
		/// <param name="tom">The tom.</param>
		/// <returns></returns>
		public static Agilent.Physics.TriggerOutType ToPhysicsEnum(Types.TrigOutMode tom)
		{
			return PhysicsTypeRules.ToPhysics(tom);
		}

		/// <summary>
		/// Converts the specified <see cref="Slope"/> to its Physics counterpart.
		/// </summary>
		/// <param name="slope">The slope.</param>
		/// <returns></returns>
		public static Agilent.Physics.TriggerOutPolarity ToPhysicsEnum(Types.Slope slope)
		{
			return PhysicsTypeRules.ToPhysicsTrigOut(slope);
		}

		/// <summary>
		/// Converts specifed <see cref="ReferenceOscillator"/> to its Physics counterpart.
		/// </summary>
		/// <param name="ro">The ro.</param>
		/// <returns></returns>
		public static Agilent.Physics.FrequencyReferenceType ToPhysicsEnum(Types.ReferenceOscillator ro)
		{
			return PhysicsTypeRules.ToPhysics(ro);
		}

		/// <summary>
		/// Converts to physics enum.
		/// </summary>
		/// <param name="dataType">Type of the data.</param>
		/// <returns></returns>
		public static Agilent.Physics.CaptureBitPackingEnum ToPhysicsEnum(FastCaptureDataFormatType dataType)
		{
			// None is the starting value and also the result for Bits14 and any unlisted format,
			// so the switch always assigns a packing.
			var pBitPacking = Agilent.Physics.CaptureBitPackingEnum.CaptureBitPackingNone;

			switch (dataType)
			{
				case FastCaptureDataFormatType.Bits12:
					pBitPacking = Agilent.Physics.CaptureBitPackingEnum.CaptureBitPacking12Bit;
					break;
				case FastCaptureDataFormatType.Bits16:
					pBitPacking = Agilent.Physics.CaptureBitPackingEnum.CaptureBitPacking16Bit;
					break;
				case FastCaptureDataFormatType.Bits18:
					pBitPacking = Agilent.Physics.CaptureBitPackingEnum.CaptureBitPacking18Bit;
					break;
				case FastCaptureDataFormatType.Bits14:
				default:
					pBitPacking = Agilent.Physics.CaptureBitPackingEnum.CaptureBitPackingNone;
					break;
			}

			return pBitPacking;
		}

		/// <summary>
		/// Converts to physics enum.
		/// </summary>
		/// <param name="dataType">Type of the data.</param>
		/// <param name="isReturnType">if set to <c>true</c> [is return type].</param>
		/// <returns></returns>
		public static DataFormatEnum ToPhysicsEnum(FastCaptureDataFormatType dataType, bool isReturnType)
		{
			DataFormatEnum pDataFormat = DataFormatEnum.Format32Bits;

			if (dataType == FastCaptureDataFormatType.Bits16)
				pDataFormat = DataFormatEnum.Format8Bits;

			return pDataFormat;
		}

		/// <summary>
		/// Converts to physics enum.
		/// </summary>
		/// <param name="extRefLockBwType">Type of the ext ref lock bw.</param>
		/// <returns></returns>
		public static Agilent.Physics.ExternalReferenceLockBWType ToPhysicsEnum(PhysicsEnums.ExtRefLockBwType extRefLockBwType)
		{
			// Unlike the other conversions this one has no fallback: any value other than Narrow,
			// Wide or XWide throws ArgumentOutOfRangeException, and callers must be ready for it.
			switch (extRefLockBwType)
			{
				case PhysicsEnums.ExtRefLockBwType.Narrow:
					return Agilent.Physics.ExternalReferenceLockBWType.Narrow;
				case PhysicsEnums.ExtRefLockBwType.Wide:
					return Agilent.Physics.ExternalReferenceLockBWType.Wide;
				case PhysicsEnums.ExtRefLockBwType.XWide:
					return Agilent.Physics.ExternalReferenceLockBWType.XWide;
				
				default:
					throw new ArgumentOutOfRangeException("Cannot convert to Physics Enum! value = " + extRefLockBwType);
			}
		}
        #endregion
	}
}
