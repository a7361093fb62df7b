// Stand-in for the analyzer platform's swept noise corrections (Agilent.SA.GPSA.NoiseCorrections): removes the
// analyzer's own noise floor from a trace. The stand-in device adds no noise of its own (its signal comes from the
// IQ file), so its noise floor is zero power and a corrected trace keeps its values.
using Agilent.Physics;
using Keysight.NativeMemory.Arrays;

namespace Agilent.SA.GPSA
{
    public class NoiseCorrections
    {
        private readonly int m_maxPoints;

        /// <param name="manager">The caller's array manager observer (not used: the corrections own no buffers).</param>
        public NoiseCorrections(PhysicsRequestFactory factory, object manager, int maxPoints)
        {
            m_maxPoints = maxPoints;
        }

        /// <summary>The sweep settings of the last update, or null before the first.</summary>
        public SweepParms Settings { get; private set; }

        public float ExternalGain { get; private set; }

        /// <summary>Takes the sweep settings that the next corrections are for.</summary>
        public void Update(SweepParms parms, bool forceUpdate, float externalGain)
        {
            Settings = parms == null ? null : parms.Clone();
            ExternalGain = externalGain;
        }

        /// <summary>
        /// Subtracts the noise floor (as power) from the trace's points start..start+length-1 in place. The stand-in's
        /// noise floor is zero power, so the points keep their values.
        /// </summary>
        public void Apply(ArrayInterfaceDouble trace, int start, int length, AverageType averageType)
        {
            if (trace == null || start < 0 || length < 0 || start + length > trace.Length || length > m_maxPoints)
            {
                throw new System.ArgumentOutOfRangeException("length", "trace range out of the corrections' range");
            }
        }
    }
}
