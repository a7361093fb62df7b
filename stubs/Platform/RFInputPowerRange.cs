// Stand-in for the analyzer platform's RF input power-range settings (Agilent.SA.IRFInputPowerRange,
// Agilent.SA.Utils.RFInputPowerRange) and the front-end set-up computed from them (RFInputPowerRangeUtils,
// AttenuationMappingUtils). The stand-in instrument has no power ranging hardware: no front-end set-up is made.
// IRFInputPowerRange is named by src from inside Agilent.SA.MAC without an import, so it lives in Agilent.SA.
using Agilent.Physics;
using Agilent.SA.Types;

namespace Agilent.SA
{
    /// <summary>Power-range settings per input (index 0 is the first input).</summary>
    public interface IRFInputPowerRange
    {
        double[] CenterFrequency { get; }
        double[] PeakPower { get; }
        double[] PeakToAveragePowerRatio { get; }
        double[] MixerLevelOffset { get; }
        PowerRangingMode[] RangingMode { get; }
        double[] FeGain { get; }
        double[] ExternalAtten { get; }

        void CopyFrom(IRFInputPowerRange other);
    }
}

namespace Agilent.SA.Utils
{
    [System.Serializable]
    public class RFInputPowerRange : IRFInputPowerRange
    {
        public const int InputCount = 2;

        public RFInputPowerRange()
        {
            CenterFrequency = new double[InputCount];
            PeakPower = new double[InputCount];
            PeakToAveragePowerRatio = new double[InputCount];
            MixerLevelOffset = new double[InputCount];
            RangingMode = new PowerRangingMode[InputCount];
            FeGain = new double[InputCount];
            ExternalAtten = new double[InputCount];
        }

        public double[] CenterFrequency { get; private set; }
        public double[] PeakPower { get; private set; }
        public double[] PeakToAveragePowerRatio { get; private set; }
        public double[] MixerLevelOffset { get; private set; }
        public PowerRangingMode[] RangingMode { get; private set; }
        public double[] FeGain { get; private set; }
        public double[] ExternalAtten { get; private set; }

        /// <summary>Copies every setting of other into this one.</summary>
        public void CopyFrom(IRFInputPowerRange other)
        {
            if (other == null)
            {
                return;
            }
            CenterFrequency = (double[])other.CenterFrequency.Clone();
            PeakPower = (double[])other.PeakPower.Clone();
            PeakToAveragePowerRatio = (double[])other.PeakToAveragePowerRatio.Clone();
            MixerLevelOffset = (double[])other.MixerLevelOffset.Clone();
            RangingMode = (PowerRangingMode[])other.RangingMode.Clone();
            FeGain = (double[])other.FeGain.Clone();
            ExternalAtten = (double[])other.ExternalAtten.Clone();
        }
    }

    public static class RFInputPowerRangeUtils
    {
        /// <summary>Noise floor reported when no power ranging is made, in dBm.</summary>
        public const double NoiseFloorDbm = -151.0;

        /// <summary>
        /// The front-end set-up for a power range; the stand-in has no power ranging hardware, so none (null),
        /// and the noise floor is the instrument's fixed one.
        /// </summary>
        public static object CalcFrontEndSetup(out double noiseFloor, double centerFrequency, double peakPower,
            double peakToAveragePowerRatio, double mixerLevelOffset, PowerRangingMode rangingMode,
            SignalInput signalInput, double feGain, double extraAttenuation, string[] ampcorIds)
        {
            noiseFloor = NoiseFloorDbm;
            return null;
        }

        /// <summary>As above; the analysis requirement is never exceeded.</summary>
        public static object CalcFrontEndSetup(out bool exceededAnalysisRequirement, out double noiseFloor,
            double frequency, double frontEndMaxPower, double mixerLevel, double extraSystemAttenuation,
            PowerRangingMode rangingMode, SignalInput signalInput, double feGain, double extraAttenuation,
            string[] ampcorIds)
        {
            exceededAnalysisRequirement = false;
            noiseFloor = NoiseFloorDbm;
            return null;
        }
    }

    public static class AttenuationMappingUtils
    {
        /// <summary>The front-end set-up for a mechanical attenuation: none on the stand-in.</summary>
        public static object CalcFrontEndSetup(double mechanicalAttenuation)
        {
            return null;
        }
    }
}
