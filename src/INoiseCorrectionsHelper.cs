/*
 * Helper contract that updates a correction trace from a sweep handler and averaging settings, and
 * applies corrections to float or double trace segments through two overloads.
 */
using Agilent.SA.Physics;
using Agilent.SA.MAC;
using Agilent.Common.MemoryManager;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    public interface INoiseCorrectionsHelper
    {
        void UpdateCorrectionTrace(ISASweepAcqHandler handler, bool avgState, AverageEnums.AverageType avgType, int avgNumber);

        void Apply(IArraySegmentEx<float> trace);
        void Apply(IArraySegmentEx<double> trace);
    }
}
