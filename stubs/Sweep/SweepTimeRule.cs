// Stand-in for the analyzer platform's sweep time rule (Agilent.SA.GPSA.Rules.SweepTimeRule): the automatic sweep time
// of a swept or FFT acquisition from its span, RBW and VBW (the settling time of the resolution filter).
using System;
using Agilent.Physics;
using Agilent.SA.Types;

namespace Agilent.SA.GPSA.Rules
{
    public class SweepTimeRule
    {
        /// <summary>Sweep time factor k of t = k * span / (RBW * min(RBW, VBW)) for the normal rule.</summary>
        private const double NormalFactor = 2.5;
        private const double AccuracyFactor = 5.0;
        private const double MinSweepTime = 1.0e-3;
        /// <summary>Time step of one trace point of a quantized sweep.</summary>
        private const double PointTimeQuantum = 1.0e-7;
        /// <summary>Retune and settle time of one FFT segment.</summary>
        private const double FftSegmentOverhead = 1.0e-3;

        public SweepTimeRule(PhysicsRequestFactory factory, Agilent.Physics.DataSource.LocationType location, bool steppedBuckets)
        {
            SteppedBuckets = steppedBuckets;
        }

        public bool SteppedBuckets { get; private set; }

        public double CalcSweptAcqSweepTime(double startFreq, double stopFreq, double rbw, double vbw, int points,
            Detector detector, SwpTimeAutoRule rule, object gateSettings)
        {
            double k = rule == SwpTimeAutoRule.Accuracy ? AccuracyFactor : NormalFactor;
            double span = Math.Abs(stopFreq - startFreq);
            if (!(rbw > 0.0))
            {
                return MinSweepTime;
            }
            double narrow = vbw > 0.0 ? Math.Min(rbw, vbw) : rbw;
            return Math.Max(MinSweepTime, k * span / (rbw * narrow));
        }

        /// <summary>With the gate on in sweep mode, each point waits for one gate: the gate delay is added per point.</summary>
        public double CalcSweptAcqSweepTime(double startFreq, double stopFreq, double rbw, double vbw, int points,
            Detector detector, SwpTimeAutoRule rule, Agilent.SA.Types.GateMethod gateMethod, bool gateOn, double gateDelay,
            Agilent.SA.Types.GateControl gateControl, Agilent.Physics.LOMode loMode)
        {
            double t = CalcSweptAcqSweepTime(startFreq, stopFreq, rbw, vbw, points, detector, rule, null);
            if (gateOn && gateMethod == Agilent.SA.Types.GateMethod.Sweep && gateDelay > 0.0)
            {
                t += Math.Max(1, points) * gateDelay;
            }
            return t;
        }

        /// <summary>Rounds the sweep time up to a whole number of time steps per trace point.</summary>
        public static double CalcQuantizedSweepTime(double sweepTime, int points, double span)
        {
            int n = Math.Max(1, points);
            double perPoint = Math.Ceiling(sweepTime / n / PointTimeQuantum - 1e-9) * PointTimeQuantum;
            return perPoint * n;
        }

        /// <summary>Each FFT segment captures for about 2.5 / min(RBW, VBW) seconds, plus its retune time.</summary>
        public static double EstimateFftSweepTime(int fftCount, double span, double stopFreq, double rbw, double vbw,
            PhaseNoiseOpt phaseNoise, LOTechnology loTechnology)
        {
            double narrow = vbw > 0.0 ? Math.Min(rbw, vbw) : rbw;
            double capture = narrow > 0.0 ? NormalFactor / narrow : 0.0;
            return Math.Max(1, fftCount) * (capture + FftSegmentOverhead);
        }
    }
}
