using System.Collections;
using Agilent.SA.Physics.Hardware;
using Agilent.SA.GPSA;
using Agilent.SAPhysics.Hardware;
using Agilent.SAPhysics.Interfaces;
using Agilent.SA.RathMath;
using Agilent.SA.Dsp;
using Agilent.SA.Types;
using Agilent.SAPhysics.Physicov;

using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.PlatformDatabase;
using Keysight.SAPhysics.Interfaces30;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Resolves the effective LO mode from the requested mode, the phase-noise setting, the span,
    /// the sweep type and the platform database. The result may differ from requestedLoMode.
    /// </summary>
    public interface IUtilitiesWrapper
    {
        /// <summary>
        /// Given the current state and inputs, Returns either the expected TO state based on the plaform's DB (parser) or any new mode based on client's validation or rule (noisefloor tweaks)
        /// </summary>
        /// <param name="requestedLoMode"></param>
        /// <param name="phaseNoiseOptimization"></param>
        /// <param name="span"></param>
        /// <param name="sweepType"></param>
        /// <returns></returns>
        PhysicsEnums.LOMode GetLoMode(PhysicsEnums.LOMode requestedLoMode, int phaseNoiseOptimization, double span, AcquisitionTech sweepType, Hashtable platformDB);
    } 
}
