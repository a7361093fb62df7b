// Stand-in for the analyzer platform's FFT bin interpolator (Agilent.SA.GPSA FftInterpolator): maps the values of FFT
// bins (or of any evenly spaced samples) onto trace buckets with a detector, as an FFT sweep does.
using System;
using Agilent.Common.MemoryManager;
using Agilent.SA.Types;

namespace Agilent.SA.GPSA
{
    public class FftInterpolator
    {
        private double m_ilower;
        private double m_binsPerBucket = 1.0;
        private int m_fftLength;

        public FftInterpolator(object arrManObserver)
        {
        }

        /// <summary>Takes the geometry: bucket k is centred on source index ilower + k * binsPerBucket.</summary>
        public void NewSweepSetup(FftSweepSpec spec)
        {
            m_ilower = spec.ilower;
            m_binsPerBucket = spec.binsPerBucket;
            m_fftLength = spec.fftLength;
        }

        /// <summary>
        /// Writes nbuckets values to dest[destOffset...]. Each bucket takes the source values within half a bucket of
        /// its centre through the detector (peak, negative peak, sample, average); a bucket narrower than the source
        /// spacing takes the value interpolated at its centre. Pass n > 1 averages the result into what dest holds.
        /// </summary>
        public void Interpolate(ArraySegmentEx<float> source, double[] dest, int nbuckets, Detector detector, int pass,
            AverageType averageType, int destOffset)
        {
            int count = m_fftLength > 0 ? Math.Min(source.Length, m_fftLength) : source.Length;
            if (count <= 0 || dest == null)
            {
                return;
            }
            double half = Math.Abs(m_binsPerBucket) / 2.0;
            for (int k = 0; k < nbuckets && destOffset + k < dest.Length; k++)
            {
                double x = m_ilower + k * m_binsPerBucket;
                double v = Bucket(source, count, x, half, detector, averageType);
                int d = destOffset + k;
                dest[d] = pass > 1 ? dest[d] + (v - dest[d]) / pass : v;
            }
        }

        private static double Bucket(ArraySegmentEx<float> s, int count, double x, double half, Detector detector,
            AverageType averageType)
        {
            int first = Math.Max(0, (int)Math.Ceiling(x - half));
            int last = Math.Min(count - 1, (int)Math.Floor(x + half));
            DetectorKind kind = Kind(detector);
            if (last < first || kind == DetectorKind.Sample)
            {
                return At(s, count, x);
            }
            if (kind == DetectorKind.Average)
            {
                // Power and voltage averages take the values as dB of power.
                double sum = 0;
                for (int i = first; i <= last; i++)
                {
                    double v = s[i];
                    sum += averageType == AverageType.Power ? Math.Pow(10, v / 10)
                        : averageType == AverageType.Voltage ? Math.Pow(10, v / 20) : v;
                }
                double mean = sum / (last - first + 1);
                return averageType == AverageType.Power ? 10 * Math.Log10(mean)
                    : averageType == AverageType.Voltage ? 20 * Math.Log10(mean) : mean;
            }
            double result = s[first];
            for (int i = first + 1; i <= last; i++)
            {
                result = kind == DetectorKind.NegativePeak ? Math.Min(result, s[i]) : Math.Max(result, s[i]);
            }
            return result;
        }

        /// <summary>Source value at fractional index x, linear between neighbours, held at the ends.</summary>
        private static double At(ArraySegmentEx<float> s, int count, double x)
        {
            if (x <= 0)
            {
                return s[0];
            }
            if (x >= count - 1)
            {
                return s[count - 1];
            }
            int i = (int)Math.Floor(x);
            double f = x - i;
            return s[i] + f * (s[i + 1] - s[i]);
        }

        internal enum DetectorKind
        {
            Peak,
            NegativePeak,
            Sample,
            Average,
        }

        internal static DetectorKind Kind(Detector detector)
        {
            switch (detector)
            {
                case Detector.Neg:
                case Detector.Neg_Peak:
                case Detector.NegativePeak:
                case Detector.Negative:
                    return DetectorKind.NegativePeak;
                case Detector.Sample:
                case Detector.Sample2:
                case Detector.Smp:
                    return DetectorKind.Sample;
                case Detector.AVG_POWER_MODE:
                case Detector.Av:
                case Detector.Average:
                case Detector.EmiAv:
                case Detector.EmiAverage:
                case Detector.EmiRms:
                case Detector.RmsAverage:
                case Detector.LogPwrAvg:
                case Detector.PowerAverage:
                case Detector.RootMeanSquare:
                    return DetectorKind.Average;
                default:
                    return DetectorKind.Peak;
            }
        }
    }
}
