using System;
using System.Collections;
using Agilent.SA.Types;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    /// <summary>
    /// One region of a GSM/EDGE power versus time limit mask. Times are in seconds relative to the
    /// burst time reference (the centre of the useful part); absolute limits are in dBm, relative
    /// limits in dB against the burst's reference power. A region's limit runs in a straight line
    /// from its start level to its stop level, or stays at the start level when the Is...StopSame
    /// flag is set. The fail conditions say how the absolute and relative limits combine.
    /// </summary>
    public class RegionParameters
    {
        public bool IsEnable { get; set; }
        public double StartTime { get; set; }
        public double StopTime { get; set; }

        public double UpperAbsLimitStart { get; set; }
        public double UpperAbsLimitStop { get; set; }
        public bool IsUpperAbsLimitStopSame { get; set; }
        public double UpperRelLimitStart { get; set; }
        public double UpperRelLimitStop { get; set; }
        public bool IsUpperRelLimitStopSame { get; set; }

        public double LowerAbsLimitStart { get; set; }
        public double LowerAbsLimitStop { get; set; }
        public bool IsLowerAbsLimitStopSame { get; set; }
        public double LowerRelLimitStart { get; set; }
        public double LowerRelLimitStop { get; set; }
        public bool IsLowerRelLimitStopSame { get; set; }

        public AbsRelAndOrType UpperLimitFailCondition { get; set; }
        public AbsRelAndOrType LowerLimitFailCondition { get; set; }

        public RegionParameters()
        {
            Disable();
        }

        /// <summary>Turns the region off, with limits no trace can reach.</summary>
        public void Disable()
        {
            IsEnable = false;
            StartTime = 0.0;
            StopTime = 0.0;
            SetUpper(GsmLimitMask.UNREACHABLE_UPPER, GsmLimitMask.UNREACHABLE_UPPER, AbsRelAndOrType.OR);
            SetLower(GsmLimitMask.UNREACHABLE_LOWER, GsmLimitMask.UNREACHABLE_LOWER, AbsRelAndOrType.OR);
        }

        internal void SetUpper(double abs, double rel, AbsRelAndOrType condition)
        {
            UpperAbsLimitStart = UpperAbsLimitStop = abs;
            UpperRelLimitStart = UpperRelLimitStop = rel;
            IsUpperAbsLimitStopSame = IsUpperRelLimitStopSame = true;
            UpperLimitFailCondition = condition;
        }

        internal void SetLower(double abs, double rel, AbsRelAndOrType condition)
        {
            LowerAbsLimitStart = LowerAbsLimitStop = abs;
            LowerRelLimitStart = LowerRelLimitStop = rel;
            IsLowerAbsLimitStopSame = IsLowerRelLimitStopSame = true;
            LowerLimitFailCondition = condition;
        }
    }

    /// <summary>
    /// GSM/EDGE power versus time limit masks: the standard masks (a burst's useful part with its
    /// ramps and the off regions around it, after 3GPP TS 45.005 annex B), custom masks built from
    /// user points, the burst mode of a burst type and modulation, and which region is the power
    /// reference and the useful part.
    /// </summary>
    public static class GsmLimitMask
    {
        public const double UNREACHABLE_UPPER = 200.0;
        public const double UNREACHABLE_LOWER = -200.0;

        /// <summary>Absolute floor (dBm) of the off regions: the looser of it and the relative level applies.</summary>
        private const double OFF_LEVEL_ABS_DBM = -36.0;

        /// <summary>Edges (seconds, away from the useful part) of the ramp regions and their upper relative levels.</summary>
        private static readonly double[] s_RampEdges = { 40e-6, 28e-6, 18e-6, 10e-6, 0.0 };
        private static readonly double[] s_RampUpperRel = { -59.0, -30.0, -6.0, 4.0 };

        /// <summary>Index of the useful-part region in a standard mask (four ramp regions precede it).</summary>
        private const int USEFUL_REGION_INDEX = 4;
        private const int STANDARD_REGION_COUNT = 9;

        private enum MaskKind { Gmsk, Access, Edge, Qam16Normal, Qam32Normal, Qpsk, Qam16Hsr, Qam32Hsr }

        private static GmskEdgePvT.MeasModeEnum s_MeasMode = GmskEdgePvT.MeasModeEnum.GMSK;

        /// <summary>Region of the last custom mask that holds the burst time reference.</summary>
        public static int PowerRefIndexForCustomMask { get; private set; }

        public static void PrepareResources(GmskEdgePvT.MeasModeEnum measMode)
        {
            s_MeasMode = measMode;
        }

        public static void ReleaseResources()
        {
            PowerRefIndexForCustomMask = 0;
        }

        /// <summary>Burst mode of a burst type with its (normal or high symbol rate) modulation.</summary>
        public static GsmBurstMode GetBurstMode(GsmBurstType burstType, GsmModSchemeType modScheme, GsmHsrModSchemeType modSchemeHsr)
        {
            switch (burstType)
            {
                case GsmBurstType.Access:
                case GsmBurstType.AccessBurst:
                    return GsmBurstMode.ACCESS;
                case GsmBurstType.Hsr:
                case GsmBurstType.HighSymbolRate:
                    switch (modSchemeHsr)
                    {
                        case GsmHsrModSchemeType.HSR16QAM: return GsmBurstMode.QAM_16_HSR;
                        case GsmHsrModSchemeType.HSR32QAM: return GsmBurstMode.QAM_32_HSR;
                        default: return GsmBurstMode.QPSK;
                    }
                default:
                    switch (modScheme)
                    {
                        case GsmModSchemeType.EDGE8PSK: return GsmBurstMode.EDGE;
                        case GsmModSchemeType.EDGE16PSK: return GsmBurstMode.QAM_16_NORMAL;
                        case GsmModSchemeType.EDGE32PSK: return GsmBurstMode.QAM_32_NORMAL;
                        default: return GsmBurstMode.GMSK;
                    }
            }
        }

        public static void CopyStandardLimitMask(ArrayList regions, GmskEdgePvT.MeasModeEnum measMode, GsmRadioBand band,
            GsmBurstMode burstMode, RadioDevice radioDevice, GsmHsrPulseShapeFilter pulseShape, int pcl, int maxNumRegions,
            double usefulPartRelLimitForNbQam16 = 0.0, double usefulPartRelLimitForNbQam32 = 0.0,
            double usefulPartRelLimitForHbQam16 = 0.0, double usefulPartRelLimitForHbQam32 = 0.0)
        {
            EnsureRegions(regions, maxNumRegions);
            MaskKind kind = Classify(burstMode, measMode);
            double half = UsefulTime(kind) / 2.0;

            // Useful part: GMSK keeps within +1/-1 dB; the linear modulations within their
            // envelope limits (the QAM ones as given by the caller when set).
            double usefulUpper = 2.4, usefulLower = -20.0;
            switch (kind)
            {
                case MaskKind.Gmsk:
                case MaskKind.Access:
                    usefulUpper = 1.0;
                    usefulLower = -1.0;
                    break;
                case MaskKind.Qam16Normal: usefulUpper = Pick(usefulPartRelLimitForNbQam16, 4.0); break;
                case MaskKind.Qam32Normal: usefulUpper = Pick(usefulPartRelLimitForNbQam32, 4.0); break;
                case MaskKind.Qam16Hsr: usefulUpper = Pick(usefulPartRelLimitForHbQam16, 4.0); break;
                case MaskKind.Qam32Hsr: usefulUpper = Pick(usefulPartRelLimitForHbQam32, 4.0); break;
            }

            int r = 0;
            // Rising side: from far (-half - 40 us) to the useful part.
            for (int k = 0; k < s_RampUpperRel.Length && r < maxNumRegions; k++, r++)
            {
                SetRamp((RegionParameters)regions[r], -half - s_RampEdges[k], -half - s_RampEdges[k + 1], s_RampUpperRel[k], k == 0);
            }
            if (r < maxNumRegions)
            {
                RegionParameters useful = (RegionParameters)regions[r++];
                useful.Disable();
                useful.IsEnable = true;
                useful.StartTime = -half;
                useful.StopTime = half;
                useful.SetUpper(UNREACHABLE_UPPER, usefulUpper, AbsRelAndOrType.OR);
                useful.SetLower(UNREACHABLE_LOWER, usefulLower, AbsRelAndOrType.OR);
            }
            // Falling side: mirror of the rising side.
            for (int k = s_RampUpperRel.Length - 1; k >= 0 && r < maxNumRegions; k--, r++)
            {
                SetRamp((RegionParameters)regions[r], half + s_RampEdges[k + 1], half + s_RampEdges[k], s_RampUpperRel[k], k == 0);
            }
            for (; r < regions.Count; r++)
            {
                ((RegionParameters)regions[r]).Disable();
            }
        }

        /// <summary>
        /// Makes sure a user mask spans the whole burst window: adds a point before its first and
        /// after its last time, at a level no trace reaches. True when points were added.
        /// </summary>
        public static bool AddMinMaxTimePointsIfNeeded(bool isUpperMask, double[] timePoints, double[] absAmp, double[] relAmp,
            out int numPoints, out double[] outTime, out double[] outAbs, out double[] outRel)
        {
            int n = Math.Min(timePoints == null ? 0 : timePoints.Length,
                Math.Min(absAmp == null ? 0 : absAmp.Length, relAmp == null ? 0 : relAmp.Length));
            double edge = GsmDefs.SLOTTIME;
            double level = isUpperMask ? UNREACHABLE_UPPER : UNREACHABLE_LOWER;
            bool addFirst = n == 0 || timePoints[0] > -edge;
            bool addLast = n == 0 || timePoints[n - 1] < edge;
            numPoints = n + (addFirst ? 1 : 0) + (addLast ? 1 : 0);
            outTime = new double[numPoints];
            outAbs = new double[numPoints];
            outRel = new double[numPoints];
            int j = 0;
            if (addFirst)
            {
                outTime[j] = -edge;
                outAbs[j] = level;
                outRel[j++] = level;
            }
            for (int i = 0; i < n; i++, j++)
            {
                outTime[j] = timePoints[i];
                outAbs[j] = absAmp[i];
                outRel[j] = relAmp[i];
            }
            if (addLast)
            {
                outTime[j] = edge;
                outAbs[j] = level;
                outRel[j] = level;
            }
            return addFirst || addLast;
        }

        /// <summary>
        /// Puts the upper and lower user masks on one time grid (the union of their times, each
        /// level interpolated linearly); returns the number of grid points.
        /// </summary>
        public static int ConvertLimitMaskToProperFormat(int upperNumPoints, double[] upperTime, double[] upperRel, double[] upperAbs,
            int lowerNumPoints, double[] lowerTime, double[] lowerRel, double[] lowerAbs,
            out double[] finalTime, out double[] finalUpperAbs, out double[] finalUpperRel,
            out double[] finalLowerAbs, out double[] finalLowerRel, out double[] finalLowerTime)
        {
            var grid = new System.Collections.Generic.SortedSet<double>();
            for (int i = 0; i < upperNumPoints; i++) grid.Add(upperTime[i]);
            for (int i = 0; i < lowerNumPoints; i++) grid.Add(lowerTime[i]);
            finalTime = new double[grid.Count];
            grid.CopyTo(finalTime);
            int n = finalTime.Length;
            finalUpperAbs = new double[n];
            finalUpperRel = new double[n];
            finalLowerAbs = new double[n];
            finalLowerRel = new double[n];
            for (int i = 0; i < n; i++)
            {
                finalUpperAbs[i] = Interpolate(upperTime, upperAbs, upperNumPoints, finalTime[i], UNREACHABLE_UPPER);
                finalUpperRel[i] = Interpolate(upperTime, upperRel, upperNumPoints, finalTime[i], UNREACHABLE_UPPER);
                finalLowerAbs[i] = Interpolate(lowerTime, lowerAbs, lowerNumPoints, finalTime[i], UNREACHABLE_LOWER);
                finalLowerRel[i] = Interpolate(lowerTime, lowerRel, lowerNumPoints, finalTime[i], UNREACHABLE_LOWER);
            }
            finalLowerTime = (double[])finalTime.Clone();
            return n;
        }

        /// <summary>
        /// One region between each pair of neighbouring grid points, limits running linearly
        /// between the points' levels; the region holding time 0 becomes the power reference.
        /// </summary>
        public static void CopyCustomLimitMask(ArrayList regions, int maxNumRegions, int upperNumPoints, double[] time,
            double[] upperAbs, double[] upperRel, int lowerNumPoints, double[] lowerAbs, double[] lowerRel, double[] lowerTime)
        {
            EnsureRegions(regions, maxNumRegions);
            int n = Math.Min(upperNumPoints, lowerNumPoints);
            int count = Math.Min(Math.Max(n - 1, 0), maxNumRegions);
            PowerRefIndexForCustomMask = 0;
            for (int r = 0; r < regions.Count; r++)
            {
                RegionParameters region = (RegionParameters)regions[r];
                region.Disable();
                if (r >= count)
                {
                    continue;
                }
                region.IsEnable = true;
                region.StartTime = time[r];
                region.StopTime = time[r + 1];
                region.UpperAbsLimitStart = upperAbs[r];
                region.UpperAbsLimitStop = upperAbs[r + 1];
                region.IsUpperAbsLimitStopSame = upperAbs[r] == upperAbs[r + 1];
                region.UpperRelLimitStart = upperRel[r];
                region.UpperRelLimitStop = upperRel[r + 1];
                region.IsUpperRelLimitStopSame = upperRel[r] == upperRel[r + 1];
                region.LowerAbsLimitStart = lowerAbs[r];
                region.LowerAbsLimitStop = lowerAbs[r + 1];
                region.IsLowerAbsLimitStopSame = lowerAbs[r] == lowerAbs[r + 1];
                region.LowerRelLimitStart = lowerRel[r];
                region.LowerRelLimitStop = lowerRel[r + 1];
                region.IsLowerRelLimitStopSame = lowerRel[r] == lowerRel[r + 1];
                region.UpperLimitFailCondition = AbsRelAndOrType.AND_INDEP;
                region.LowerLimitFailCondition = AbsRelAndOrType.OR_INDEP;
                if (time[r] <= 0.0 && time[r + 1] > 0.0)
                {
                    PowerRefIndexForCustomMask = r;
                }
            }
        }

        public static int GetGmskPowerRefRegion(GsmRadioBand band, RadioDevice radioDevice) { return USEFUL_REGION_INDEX; }
        public static int GetEdgePowerRefRegion(GsmRadioBand band, RadioDevice radioDevice) { return USEFUL_REGION_INDEX; }
        public static int GetAccessPowerRefRegion(GsmRadioBand band, RadioDevice radioDevice) { return USEFUL_REGION_INDEX; }
        public static int GetQam16NormalPowerRefRegion(GsmRadioBand band, RadioDevice radioDevice) { return USEFUL_REGION_INDEX; }
        public static int GetQam32NormalPowerRefRegion(GsmRadioBand band, RadioDevice radioDevice) { return USEFUL_REGION_INDEX; }
        public static int GetQpskPowerRefRegion(GsmRadioBand band, RadioDevice radioDevice) { return USEFUL_REGION_INDEX; }
        public static int GetQam16HsrPowerRefRegion(GsmRadioBand band, RadioDevice radioDevice) { return USEFUL_REGION_INDEX; }
        public static int GetQam32HsrPowerRefRegion(GsmRadioBand band, RadioDevice radioDevice) { return USEFUL_REGION_INDEX; }

        /// <summary>First region of the useful part in a mask (the first enabled region holding time 0).</summary>
        public static int GetStartRegionIndexOfUsefulPart(ArrayList regions, GsmBurstMode burstMode)
        {
            int index = FindRegionAt(regions, 0.0);
            return index >= 0 ? index : USEFUL_REGION_INDEX;
        }

        /// <summary>Last region of the useful part (the standard masks have one useful region).</summary>
        public static int GetStopRegionIndexOfUsefulPart(ArrayList regions, GsmBurstMode burstMode)
        {
            return GetStartRegionIndexOfUsefulPart(regions, burstMode);
        }

        private static int FindRegionAt(ArrayList regions, double time)
        {
            if (regions == null)
            {
                return -1;
            }
            for (int r = 0; r < regions.Count; r++)
            {
                RegionParameters region = regions[r] as RegionParameters;
                if (region != null && region.IsEnable && region.StartTime <= time && region.StopTime > time)
                {
                    return r;
                }
            }
            return -1;
        }

        private static void SetRamp(RegionParameters region, double start, double stop, double upperRel, bool isOffRegion)
        {
            region.Disable();
            region.IsEnable = true;
            region.StartTime = start;
            region.StopTime = stop;
            if (isOffRegion)
            {
                // Off region: the looser of -59 dBc and -36 dBm.
                region.SetUpper(OFF_LEVEL_ABS_DBM, upperRel, AbsRelAndOrType.AND_INDEP);
            }
            else
            {
                region.SetUpper(UNREACHABLE_UPPER, upperRel, AbsRelAndOrType.OR);
            }
            region.SetLower(UNREACHABLE_LOWER, UNREACHABLE_LOWER, AbsRelAndOrType.OR);
        }

        private static void EnsureRegions(ArrayList regions, int count)
        {
            while (regions.Count < Math.Max(count, STANDARD_REGION_COUNT))
            {
                regions.Add(new RegionParameters());
            }
        }

        private static double Pick(double value, double fallback)
        {
            return value > 0.0 ? value : fallback;
        }

        private static double UsefulTime(MaskKind kind)
        {
            switch (kind)
            {
                case MaskKind.Access: return GsmDefs.BurstTimes[2].UsefulTime;
                case MaskKind.Qpsk:
                case MaskKind.Qam16Hsr:
                case MaskKind.Qam32Hsr: return GsmDefs.BurstTimes[3].UsefulTime;
                default: return GsmDefs.BurstTimes[0].UsefulTime;
            }
        }

        private static bool Has(GsmBurstMode mode, GsmBurstMode flag)
        {
            return flag != 0 && ((int)mode & (int)flag) == (int)flag;
        }

        /// <summary>The same tests, in the same order, as the results generator uses on a burst mode.</summary>
        private static MaskKind Classify(GsmBurstMode mode, GmskEdgePvT.MeasModeEnum measMode)
        {
            if (mode == GsmBurstMode.EDGE) return MaskKind.Edge;
            if (mode == GsmBurstMode.GMSK || Has(mode, GsmBurstMode.MOD_GMSK) || Has(mode, GsmBurstMode.PACKET_GMSK)) return MaskKind.Gmsk;
            if (mode == GsmBurstMode.ACCESS || Has(mode, GsmBurstMode.ACCESS)) return MaskKind.Access;
            if (Has(mode, GsmBurstMode.QAM_16_NORMAL) || Has(mode, GsmBurstMode.QAM_16_NORMAL_AS)) return MaskKind.Qam16Normal;
            if (Has(mode, GsmBurstMode.QAM_32_NORMAL)) return MaskKind.Qam32Normal;
            if (Has(mode, GsmBurstMode.QPSK)) return MaskKind.Qpsk;
            if (Has(mode, GsmBurstMode.QAM_16_HSR)) return MaskKind.Qam16Hsr;
            if (Has(mode, GsmBurstMode.QAM_32_HSR)) return MaskKind.Qam32Hsr;
            return measMode == GmskEdgePvT.MeasModeEnum.GMSK ? MaskKind.Gmsk : MaskKind.Edge;
        }

        private static double Interpolate(double[] x, double[] y, int n, double at, double outside)
        {
            if (n <= 0 || x == null || y == null)
            {
                return outside;
            }
            if (at <= x[0]) return at == x[0] ? y[0] : outside;
            if (at >= x[n - 1]) return at == x[n - 1] ? y[n - 1] : outside;
            for (int i = 1; i < n; i++)
            {
                if (at <= x[i])
                {
                    double span = x[i] - x[i - 1];
                    return span <= 0 ? y[i] : y[i - 1] + (y[i] - y[i - 1]) * (at - x[i - 1]) / span;
                }
            }
            return outside;
        }
    }
}
