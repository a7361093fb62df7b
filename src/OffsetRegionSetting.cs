/*
 * Extends region settings with one offset's absolute and relative start and stop limits, its fail
 * mask and IsNeg flag, and its result index and cumulative offsets.
 */
using System.Collections.Generic;

namespace Agilent.SA.MAC
{
    internal class OffsetRegionSetting : RegionSetting
    {
        public double LimitAbsStart;
        public double LimitAbsStop;
        public double LimitRelStart;
        public double LimitRelStop;
        public Sem.FailMask FMask;
        public bool IsNeg;

        // SEM result
        public int ResultOffsetIndex;
        public List<CumulativeOffset> CumulativeOffsets;
    }
}
