using System;
using System.Collections.Generic;
using Keysight.NativeMemory.Arrays;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// PAvT engine of the wideband OBT path: the IQ holds one tone whose amplitude and phase change in
    /// StepCount steps. The engine removes the frequency offset (estimated from the IQ when
    /// EstimateFreqOffset is set), finds the StepCount - 1 largest jumps of the corrected signal (the
    /// discontinuities between steps), and averages each step. Results: TimeArray holds each step's start
    /// time (s), InitAmplitude (dBm) and InitPhase (degrees) are those of the first step, AmplitudeArray
    /// (dB) and PhaseArray (degrees, wrapped to +/-180) are each step relative to the first.
    /// </summary>
    public class WidebandObtPAvTEngine : PAvTEngine
    {
        // IQ in volts into 50 ohm: dBm = 10*log10(V^2) + 10*log10(1000/50).
        private const double VoltsSqToDbm = 13.010299956639813;

        protected override void ExecuteTask()
        {
            SingleArray iq = IQData;
            int points = iq == null ? 0 : iq.Length / 2;
            int steps = StepCount;
            if (steps < 1 || points < steps || SampleRate <= 0)
            {
                return;
            }

            if (EstimateFreqOffset || double.IsNaN(FreqOffset))
            {
                FreqOffset = EstimateFreqOffset ? EstimateFrequencyOffset(iq, SampleRate) : 0.0;
            }

            // Frequency-corrected samples.
            double[] re = new double[points];
            double[] im = new double[points];
            double w = -2.0 * Math.PI * FreqOffset / SampleRate;
            for (int n = 0; n < points; n++)
            {
                double c = Math.Cos(w * n), s = Math.Sin(w * n);
                double i = iq[2 * n], q = iq[2 * n + 1];
                re[n] = i * c - q * s;
                im[n] = i * s + q * c;
            }

            int[] starts = FindStepStarts(re, im, steps);
            double initAmp = 0.0, initPhase = 0.0;
            for (int k = 0; k < steps; k++)
            {
                int begin = starts[k];
                int end = k + 1 < steps ? starts[k + 1] : points;
                // The quarter of the step at each edge is left out, away from the transitions.
                int margin = (end - begin) / 4;
                double sr = 0.0, si = 0.0;
                int count = 0;
                for (int n = begin + margin; n < end - margin; n++)
                {
                    sr += re[n];
                    si += im[n];
                    count++;
                }
                if (count > 0)
                {
                    sr /= count;
                    si /= count;
                }
                double amp = 10.0 * Math.Log10(Math.Max(sr * sr + si * si, 1e-30)) + VoltsSqToDbm;
                double phase = Math.Atan2(si, sr) * 180.0 / Math.PI;
                if (k == 0)
                {
                    initAmp = amp;
                    initPhase = phase;
                }
                double dPhase = phase - initPhase;
                while (dPhase > 180.0) dPhase -= 360.0;
                while (dPhase <= -180.0) dPhase += 360.0;
                TimeArray[k] = (float)(begin / SampleRate);
                AmplitudeArray[k] = (float)(amp - initAmp);
                PhaseArray[k] = (float)dPhase;
            }
            InitAmplitude = (float)initAmp;
            InitPhase = (float)initPhase;
        }

        /// <summary>
        /// Start sample of each step: 0, then the steps - 1 largest sample-to-sample jumps, each at least
        /// a quarter of an even step away from the others, in time order.
        /// </summary>
        private static int[] FindStepStarts(double[] re, double[] im, int steps)
        {
            int points = re.Length;
            int minGap = Math.Max(1, points / (4 * steps));
            var jumps = new List<KeyValuePair<double, int>>();
            for (int n = 1; n < points; n++)
            {
                double dr = re[n] - re[n - 1], di = im[n] - im[n - 1];
                jumps.Add(new KeyValuePair<double, int>(dr * dr + di * di, n));
            }
            jumps.Sort((a, b) => b.Key.CompareTo(a.Key));

            var chosen = new List<int> { 0 };
            foreach (var jump in jumps)
            {
                if (chosen.Count >= steps)
                {
                    break;
                }
                bool farEnough = true;
                foreach (int c in chosen)
                {
                    if (Math.Abs(c - jump.Value) < minGap)
                    {
                        farEnough = false;
                        break;
                    }
                }
                if (farEnough)
                {
                    chosen.Add(jump.Value);
                }
            }
            // Too few distinct jumps (e.g. a steady tone): the rest of the steps are spread evenly.
            for (int k = 1; chosen.Count < steps; k++)
            {
                int even = (int)((long)k * points / steps);
                if (!chosen.Contains(even))
                {
                    chosen.Add(even);
                }
            }
            chosen.Sort();
            return chosen.ToArray();
        }
    }
}
