// Stand-in for the physics layer's swept-acquisition enums and small types (Agilent.Physics, Keysight.Physics,
// Agilent.SAPhysics.Power): the members src names for swept, gated, list and fast-power sweeps.
using System;

namespace Keysight.Physics
{
    /// <summary>Protection of the sweep against image responses.</summary>
    public enum ImageProtectMode
    {
        Off = 0,
        On = 1,
    }
}

namespace Agilent.Physics
{
    /// <summary>How the fast-power request chooses its resolution bandwidth.</summary>
    public enum PowerResolutionBandwidthMode
    {
        Auto = 0,
        Manual = 1,
    }

    /// <summary>Averaging scale of a video-bandwidth filter.</summary>
    public enum VBWAverageType
    {
        VoltageLin = 0,
        Magnitude = 1,
    }

    /// <summary>Compensation of the gate delay in a gated sweep.</summary>
    public enum GateCompensationMode
    {
        None = 0,
        GateDelay = 1,
        Settling = 2,
    }

    /// <summary>Channel filter of a fast-power channel.</summary>
    public enum PowerChannelFilterType
    {
        None = 0,
        Rrc = 1,
    }

    /// <summary>What a fast-power channel computes.</summary>
    public enum PowerRequestFunction
    {
        Normal = 0,
    }

    /// <summary>Stage of a physics request reported to the diagnostics.</summary>
    public enum PhysicsState
    {
        BEGIN = 0,
        END = 1,
    }

    /// <summary>Gate source of one list-sweep step (same numbers as the MAC's list gate source).</summary>
    public enum ListGateSource
    {
        None = 0,
        Line = 1,
        Video = 2,
        ExtFront = 3,
        ExtRear = 4,
        RFBurst = 5,
        Period = 6,
        TV = 7,
    }

    /// <summary>One step of a hardware-accelerated list sweep.</summary>
    [Serializable]
    public class HWAccListSweepInfo
    {
        public int NBuckets { get; set; }
        public double Frequency { get; set; }
        public double GateRecovery { get; set; }
        public ListGateSource GateSource { get; set; }
        public double EAtten { get; set; }
    }
}

namespace Agilent.SAPhysics.Power
{
    /// <summary>One channel of a fast-power sweep: where it is and how it is filtered.</summary>
    [Serializable]
    public struct ChannelInfo
    {
        public double OffsetFrequency { get; set; }
        public double Bandwidth { get; set; }
        public Agilent.Physics.PowerChannelFilterType FilterType { get; set; }
        public double FilterAlpha { get; set; }
        public Agilent.Physics.PowerRequestFunction Function { get; set; }
    }
}
