// Stand-in for the analyzer's IF path database and physics error numbers (Agilent.Physics), and the physics rules
// for the RF preselector settings (Agilent.SA.GPSA.Rules.PhysicsTypeRules, converted by number).
using Agilent.Physics;
using Agilent.SA.Types;

namespace Agilent.Physics
{
    /// <summary>Limits of the stand-in device's IF paths: 200 MSa/s on the wideband paths, 45 MSa/s otherwise.</summary>
    public static class ActiveIFDatabase
    {
        public static double GetMaxSampleRate(IFTypes ifType)
        {
            return IsWideband(ifType) ? 200e6 : 45e6;
        }

        public static int GetMaxIqPoints(IFTypes ifType)
        {
            return 1 << 26;
        }

        private static bool IsWideband(IFTypes t)
        {
            return t == IFTypes.WBDIF || t == IFTypes.Wideband || t == IFTypes.WideBand40 || t == IFTypes.WideBand401
                || t == IFTypes.AuxWBDIF || t == IFTypes.AuxWide || t == IFTypes.SplitWideBand || t == IFTypes.ADCDirect;
        }
    }

    /// <summary>Numbers of the physics errors the MAC reports.</summary>
    public static class ErrorMessages
    {
        public const int ErrorADCOverRange = 1084;
        public const int ErrorRFPreselOverload = 1085;
    }
}

namespace Agilent.SA.GPSA.Rules
{
    public static partial class PhysicsTypeRules
    {
        public static RFPresel_BandLockEnum ToPhysics(RFPreselBandLock bandLock)
        {
            return (RFPresel_BandLockEnum)(int)bandLock;
        }

        public static RFPresel_CalPathEnum ToPhysics(RfPreselCalibratorType calibrator)
        {
            return (RFPresel_CalPathEnum)(int)calibrator;
        }
    }
}
