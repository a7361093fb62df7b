// Stand-in for the analyzer platform's rules that map user-level settings to physics settings
// (Agilent.SA.GPSA.Rules.PhysicsTypeRules): the swept-acquisition and input/output conversions, by member name. The
// class is partial so the other conversions src names can live next to their enums.
using System;
using Agilent.Physics;
using Agilent.SA.Types;

namespace Agilent.SA.GPSA.Rules
{
    public static partial class PhysicsTypeRules
    {
        /// <summary>The LO image shift a mixing lock asks for; Off and Auto keep the image unshifted.</summary>
        public static ImageShiftFrequency ToPhysics(ImageShiftMixingLockEnum mixingLock, bool iqAcquisition)
        {
            switch (mixingLock)
            {
                case ImageShiftMixingLockEnum.OffsetPlus250MHz:
                    return ImageShiftFrequency.PlusShift;
                case ImageShiftMixingLockEnum.OffsetMinus250MHz:
                    return ImageShiftFrequency.MinusShift;
                case ImageShiftMixingLockEnum.UserDefined:
                    return ImageShiftFrequency.User;
                default:
                    return ImageShiftFrequency.NoShift;
            }
        }

        public static GateCompensationMode GateDelayCompensationToPhysics(GateDelayCompensation compensation)
        {
            switch (compensation)
            {
                case GateDelayCompensation.GDelay:
                    return GateCompensationMode.GateDelay;
                case GateDelayCompensation.Settling:
                    return GateCompensationMode.Settling;
                default:
                    return GateCompensationMode.None;
            }
        }

        public static GateDelayCompensation GateDelayCompensationFromPhysics(GateCompensationMode mode)
        {
            switch (mode)
            {
                case GateCompensationMode.GateDelay:
                    return GateDelayCompensation.GDelay;
                case GateCompensationMode.Settling:
                    return GateDelayCompensation.Settling;
                default:
                    return GateDelayCompensation.Off;
            }
        }

        public static AnalogOutType ToPhysics(AnalogOutMode mode)
        {
            return mode == AnalogOutMode.FmDemod ? AnalogOutType.FmDemodulator : ByName(mode, AnalogOutType.Off);
        }

        public static AuxIFOutType ToPhysics(AuxIFOutMode mode)
        {
            return mode == AuxIFOutMode.SGram ? AuxIFOutType.Spectrogram : ByName(mode, AuxIFOutType.Off);
        }

        public static ExternalReferenceLockBWType ToPhysics(ExtRefLockBwType lockBw)
        {
            return ByName(lockBw, ExternalReferenceLockBWType.Narrow);
        }

        /// <summary>The front-panel inputs by name (Fp50MHzCW is CW50MHz); every other input is the main RF input.</summary>
        public static SignalInput ToPhysics(RFSignalInput input, RfInputPort port)
        {
            switch (input)
            {
                case RFSignalInput.Fp322pt5MHzCOMB:
                    return SignalInput.COMB322p5MHz;
                case RFSignalInput.Fp4800MHzCW:
                    return SignalInput.CW4800MHz;
                case RFSignalInput.Fp50MHzCW:
                    return SignalInput.CW50MHz;
                case RFSignalInput.FpExternalIF:
                case RFSignalInput.Hardware_IF_Input:
                    return SignalInput.ExternalIF;
                default:
                    return SignalInput.MainRf;
            }
        }

        /// <summary>Port1..Port8 are inputs 1..8; One..Eight keep their names; others are automatic.</summary>
        public static ExternalSignalInput ToPhysics(MultiportAdapterInputPort port)
        {
            string name = port.ToString();
            if (name.StartsWith("Port", StringComparison.Ordinal) && name != "Port0")
            {
                name = "ExternalSignalInputInput" + name.Substring(4);
            }
            return ByName(name, ExternalSignalInput.ExternalSignalInputAutomatic);
        }

        public static TriggerOutType ToPhysics(TrigOutMode mode)
        {
            return ByName(mode, TriggerOutType.Off);
        }

        public static TriggerOutPolarity ToPhysicsTrigOut(Slope slope)
        {
            return slope == Slope.Positive || slope == Slope.LowToHigh ? TriggerOutPolarity.Positive : TriggerOutPolarity.Negative;
        }

        /// <summary>PulseInput is the pulse reference; Auto runs on the internal reference.</summary>
        public static FrequencyReferenceType ToPhysics(ReferenceOscillator oscillator)
        {
            return oscillator == ReferenceOscillator.PulseInput ? FrequencyReferenceType.Pulse : ByName(oscillator, FrequencyReferenceType.Internal);
        }

        private static T ByName<T>(object value, T fallback) where T : struct
        {
            T result;
            return Enum.TryParse(value.ToString(), false, out result) && Enum.IsDefined(typeof(T), result) ? result : fallback;
        }
    }
}
