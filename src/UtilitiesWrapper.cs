/*
 * Exposes Utilities.GetLoMode through the IUtilitiesWrapper interface, passing every argument
 * straight through and returning the result unchanged.
 */
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.MAC;
using Agilent.SA.Types;
using System.Collections;

namespace Agilent.SA.MAC
{
    public class UtilitiesWrapper: IUtilitiesWrapper
    {
        public PhysicsEnums.LOMode GetLoMode(PhysicsEnums.LOMode requestedLoMode, 
            int phaseNoiseOptimization, 
            double span, 
            AcquisitionTech sweepType, 
            Hashtable platformDB)
        {
            return Utilities.GetLoMode(requestedLoMode, phaseNoiseOptimization, span, sweepType, platformDB);
        }
    }
}
