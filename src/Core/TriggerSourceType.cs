using Agilent.SA.MAC.PhysicsEnums;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Names for the trigger source settings that mean "not triggered" (free run).
    /// </summary>
    public static class TriggerSourceType
    {
        public const TriggerSource NONE = TriggerSource.Free;
        public const TriggerSource FreeRun = TriggerSource.Free;
        public const TriggerSource Immediate = TriggerSource.Free;
    }

    /// <summary>
    /// LTE link direction as the demodulator numbers it (lteLinkDirection: 1 downlink, 2 uplink).
    /// </summary>
    public enum LteLinkDir
    {
        DOWNLINK = 1,
        UPLINK = 2,
    }
}
