/*
 * Read-only settings contract extending INamedComponent, whose averaging type is an enum nested in
 * OccupiedBWCalcEngine; every member is get-only, so implementers decide how values are stored or
 * computed.
 */
using System;
using Agilent.SA.MAC;
using Agilent.SA.Types;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    public interface IOccupiedBWCalcUser : INamedComponent
    {
        double CenterFrequency { get; }
        double Span { get; }
        double OBWPercentagePwr { get; }
        double Xdb { get; }
        double NoiseBwRatio { get; }
        double ResolutionBW { get; }
        bool AverageState { get; }
        int AverageCounter { get; }
        OccupiedBWCalcEngine.AverageTypeSelection AverageType { get; }
    }
}
