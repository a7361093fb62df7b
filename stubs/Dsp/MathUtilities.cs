// Stand-in for the analyzer's maths helpers (Agilent.SA.Dsp.MathUtilities): squares, powers, dB conversions,
// trace statistics and trace averaging.
using System;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.Dsp
{
    public static class MathUtilities
    {
        /// <summary>How VectorAverage combines a new trace with the average.</summary>
        public enum VectorAverageType
        {
            /// <summary>Running mean of the values as they are.</summary>
            Mean,
            /// <summary>Running mean (same as Mean: the caller passes linear values).</summary>
            Linear,
            /// <summary>Root of the running mean of squares.</summary>
            AverageRms,
            Maximum,
            AverageMaximum,
            Peak,
            Minimum,
            AverageMinimum,
        }

        public static double Square(double x) => x * x;

        public static float Square(float x) => x * x;

        /// <summary>Power of a complex value: re^2 + im^2.</summary>
        public static double Power(double re, double im) => re * re + im * im;

        public static float Power(float re, float im) => re * re + im * im;

        public static double Pow(double x, double y) => Math.Pow(x, y);

        public static double LinearPowerToDb(double power) => 10.0 * Math.Log10(power);

        public static float LinearPowerToDb(float power) => (float)(10.0 * Math.Log10(power));

        public static double DbToLinear(double db) => Math.Pow(10.0, db / 10.0);

        public static double Max(ArraySegmentEx<float> data)
        {
            double max = double.NegativeInfinity;
            for (int i = 0; i < data.Length; i++) max = Math.Max(max, data[i]);
            return max;
        }

        public static double Max(ArraySegmentEx<double> data)
        {
            double max = double.NegativeInfinity;
            for (int i = 0; i < data.Length; i++) max = Math.Max(max, data[i]);
            return max;
        }

        /// <summary>Mean of count values from start.</summary>
        public static double Mean<T>(ArraySegmentEx<T> data, int start, int count)
        {
            if (count <= 0) return double.NaN;
            double sum = 0;
            for (int i = start; i < start + count; i++) sum += Convert.ToDouble(data[i]);
            return sum / count;
        }

        /// <summary>
        /// Folds the current trace into the average in place; count is the number of traces so far including this
        /// one (1, or an average of another length, starts the average afresh from the current trace).
        /// </summary>
        public static void VectorAverage<T>(Keysight.NativeMemory.Arrays.NativeArray<T> current, Keysight.NativeMemory.Arrays.NativeArray<T> average, int count, VectorAverageType type)
            where T : unmanaged
        {
            // Native arrays: the average takes the current trace's length, then both are averaged in place.
            if (average.Length != current.Length) average.Resize(current.Length);
            VectorAverage(new ArraySegmentEx<T>(current.Data), new ArraySegmentEx<T>(average.Data), count, type);
        }

        public static void VectorAverage<T>(ArraySegmentEx<T> current, ArraySegmentEx<T> average, int count, VectorAverageType type)
        {
            int n = current.Length;
            bool restart = count <= 1 || average.Length != n;
            if (average.Length != n) average.Resize(n);
            for (int i = 0; i < n; i++)
            {
                double x = Convert.ToDouble(current[i]);
                double a = restart ? x : Convert.ToDouble(average[i]);
                double r;
                switch (type)
                {
                    case VectorAverageType.AverageRms:
                        r = Math.Sqrt((a * a * (count - 1) + x * x) / Math.Max(1, count));
                        break;
                    case VectorAverageType.Maximum:
                    case VectorAverageType.AverageMaximum:
                    case VectorAverageType.Peak:
                        r = Math.Max(a, x);
                        break;
                    case VectorAverageType.Minimum:
                    case VectorAverageType.AverageMinimum:
                        r = Math.Min(a, x);
                        break;
                    default:
                        r = a + (x - a) / Math.Max(1, count);
                        break;
                }
                average[i] = (T)Convert.ChangeType(restart ? x : r, typeof(T));
            }
        }
    }
}
