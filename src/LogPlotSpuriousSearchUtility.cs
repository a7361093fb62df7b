using System;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.SA.MAC
{
    public static class LogPlotSpuriousSearchUtility
    {
        /// <summary>
        /// Base of the threshold that falls with the square root of the averages.
        /// </summary>
        private const int ThresholdBaseNumber = 13;

        /// <summary>
        /// Calculates the value of the spur search algorithm "i" (i* average, i* SweepTime, i* VideoAvg.)
        /// </summary>
        /// <param name="numAverage">Average param value</param>
        /// <param name="sweptBandwidth">SweptResBandwidth param value</param>
        /// <param name="sweptVideoBandwidth">SweptVideoBandwidth param value</param>
        /// <returns>algorithm value</returns>
        public static int GetIAverage(int numAverage, double sweptBandwidth, double sweptVideoBandwidth)
        {
            // Rounded up: 10 averages with RBW three times VBW give exactly 10, and with RBW 1 and
            // VBW 1 give ceil(3.33) = 4.
            return (int)Math.Ceiling((numAverage * (sweptBandwidth / (3 * sweptVideoBandwidth))));
        }

        /// <summary>
        /// Conversion to spectrum analyzer swept mode resolution please refer to the following literature.
        /// "FFT analyzers for signal PLCG (0Hz span) measurements"
        /// </summary>
        /// <param name="sweptResBandwidth">Sweep bandwidth</param>
        /// <param name="measSpan">Measurement span</param>
        /// <param name="numFreqPoints">The number of X axis points</param>
        /// <returns></returns>
        public static double CalcSpurWindowPointsSwept(double sweptResBandwidth, double measSpan, int numFreqPoints)
        {
            // RBW over the bin width, times 1.5, rounded up: RBW 3 over a span of 100 on 101
            // points (width 1) gives ceil(4.5) = 5.
            return Math.Ceiling(sweptResBandwidth / (measSpan / (numFreqPoints - 1)) * 1.5);
        }

        /// <summary>
        /// The Window points of FFT mode spurious search 
        /// Conversion FFT to spectrum analyzer swept mode resolution please refer to the following literature.
        /// "FFT analyzers for signal PLCG (0Hz span) measurements"
        /// </summary>
        /// <param name="bandwidth">Bandwidth </param>
        /// <param name="measSpan">Measurement span</param>
        /// <param name="numFreqPoints">The number of X axis points</param>
        /// <returns></returns>
        public static int CalcSpurWindowPointsFft(double bandwidth, double measSpan, int numFreqPoints)
        {
            return (int)Math.Ceiling(bandwidth / (measSpan / (numFreqPoints - 1)));
        }

        /// <summary>
        /// Calcurates the delta value of peak and median
        /// </summary>
        /// <param name="minimumDelta">Original config value in this measurement</param>
        /// <param name="iAverages">Algorithm value (Average, Sweep time etc.)</param>
        /// <param name="thresholdFactor">Original config value in this measurement</param>
        /// <returns></returns>
        public static double GetSpuriousDelta(double minimumDelta, int iAverages, double thresholdFactor)
        {
            // The threshold shrinks as averages rise but never falls below minimumDelta; with 4
            // averages and factor 0 it is 13 / 2 = 6.5.
            return Math.Max(minimumDelta, (ThresholdBaseNumber / Math.Sqrt(iAverages)) + thresholdFactor);
        }

        public static int GetStartIndex(float[] traceFrequencyFloats, int stopIndex, double measSpan)
        {
            // Counts the leading points below a tenth of the span, never more than stopIndex.
            return traceFrequencyFloats.ToList().TakeWhile((freq, index) => freq < (0.1 * measSpan) && (index < stopIndex)).Count();
        }

        public static int GetStopIndex(float[] traceAmplitudeFloats)
        {
            return traceAmplitudeFloats.Count() - 1;
        }

        public static IEnumerable<float> GetRightSideFromMaxIndexAmplitudeTrace(float[] traceAmplitudeFloats, int windowStartIndex)
        {
            for (var i = windowStartIndex; i < traceAmplitudeFloats.Length; ++i)
            {
                yield return traceAmplitudeFloats[i];
            }
        }

        public static IEnumerable<bool> GetIsIncreaseArray(IEnumerable<float> traceAmplitudeFloats)
        {
            // Pairs each value with the next; equal neighbours count as rising, so flat tops are
            // climbed across.
            return traceAmplitudeFloats.Zip(traceAmplitudeFloats.Skip(1), (first, second) => second >= first);
        }

        /// <summary>
        /// Maximum index in extended range if it is on right edge of range
        /// </summary>
        /// <param name="traceAmplitudeFloats">log amplitude trace data</param>
        /// <param name="maxIndex">maximum index from windowed area</param>
        /// <param name="stopIndex">stop index of trace</param>
        /// <returns>maximum amplitude index</returns>
        public static int FindSpuriousPeakInRightSideOfWindow(float[] traceAmplitudeFloats, int maxIndex, int stopIndex)
        {
            // Starting no later than stopIndex - 1 keeps at least one pair to compare.
            var startIndexInRightSide = Math.Min(maxIndex, stopIndex - 1);
            var rightSideFromMaxIndex = GetRightSideFromMaxIndexAmplitudeTrace(traceAmplitudeFloats, startIndexInRightSide);
            var isDecreasedArray = GetIsIncreaseArray(rightSideFromMaxIndex);
            // Steps right while values do not fall; the result is the last point of that climb.
            var extendedIndex = isDecreasedArray.TakeWhile(element => element).Count();
            return extendedIndex + startIndexInRightSide;
        }

        /// <summary>
        /// Maximum index in extended range if it is on left edge of range
        /// </summary>
        /// <param name="traceAmplitudeFloats">log amplitude trace data</param>
        /// <param name="maxIndex">maximum index from windowed area</param>
        /// <param name="startIndex">start index of trace</param>
        /// <returns>maximum amplitude index</returns>
        public static int FindSpuriousPeakInLeftSideOfWindow(float[] traceAmplitudeFloats, int maxIndex, int startIndex)
        {
            var startIndexInLeftSide = Math.Max(maxIndex, startIndex);
            // Reversing the leading part lets the left climb use the same rising test moving
            // outward.
            var traceInLeftSideFromMaxIndex = traceAmplitudeFloats.Take(startIndexInLeftSide + 1).Reverse();
            var isIncreasedArray = GetIsIncreaseArray(traceInLeftSideFromMaxIndex);
            var extendedIndex = isIncreasedArray.TakeWhile(element => element).Count();
            return Math.Max(maxIndex, startIndex) - extendedIndex;
        }

        /// <summary>
        /// Right edge of spurious
        /// </summary>
        /// <param name="traceAmplitudeFloats">log amplitude trace data</param>
        /// <param name="maxIndex">maximum index from windowed area</param>
        /// <param name="stopIndex">stop index of trace</param>
        /// <returns>right edge index of spurious</returns>
        public static int FindSpuriousRightEdge(float[] traceAmplitudeFloats, int maxIndex, int stopIndex)
        {
            var startIndexInRightSide = Math.Min(maxIndex, stopIndex - 1);
            var rightSideFromMaxIndex = GetRightSideFromMaxIndexAmplitudeTrace(traceAmplitudeFloats, startIndexInRightSide);
            var isIncreasedArray = GetIsIncreaseArray(rightSideFromMaxIndex);
            // Steps right while values strictly fall, so the edge is the valley bottom before the
            // next rise or flat.
            var extendedIndex = isIncreasedArray.TakeWhile(element => !element).Count();
            return extendedIndex + startIndexInRightSide;
        }

        /// <summary>
        /// Left edge of spurious
        /// </summary>
        /// <param name="traceAmplitudeFloats">log amplitude trace data</param>
        /// <param name="maxIndex">maximum index from windowed area</param>
        /// <param name="startIndex">start index of trace</param>
        /// <returns>left edge index of spurious</returns>
        public static int FindSpuriousLeftEdge(float[] traceAmplitudeFloats, int maxIndex, int startIndex)
        {
            var startIndexInLeftSide = Math.Max(maxIndex, startIndex);
            var traceInLeftSideFromMaxIndex = traceAmplitudeFloats.Take(startIndexInLeftSide + 1).Reverse();
            var isDecreasedArray = GetIsIncreaseArray(traceInLeftSideFromMaxIndex);
            // Same descent moving left from the peak, giving the left valley bottom.
            var extendedIndex = isDecreasedArray.TakeWhile(element => !element).Count();
            return Math.Max(maxIndex, startIndex) - extendedIndex;
        }

        /// <summary>
        /// Calculation function about lagrange interpolation calculation.
        /// If the trace have three points, this point can be supposed quadratic curve.
        /// For making pass quadratic curve, we need three points.
        /// </summary>
        /// <param name="x0">x axis value at point 0</param>
        /// <param name="y0">y axis value at point 0</param>
        /// <param name="x1">x axis value at point 1</param>
        /// <param name="y1">y axis value at point 1</param>
        /// <param name="x2">x axis value at point 2</param>
        /// <param name="y2">y axis value at point 2</param>
        /// <param name="offsetFreq">offset frequency value</param>
        /// <param name="power">power value</param>
        public static void CalcPeakOffsetFreqAndPower(double x0, double y0, double x1, double y1, double x2, double y2, out double offsetFreq, out double power)
        {
            // Any two equal x values would divide by zero, so the peak is reported as zero offset
            // and power.
            if (Math.Abs(x0 - x1) <= 0 || Math.Abs(x1 - x2) <= 0 || Math.Abs(x2 - x0) <= 0)
            {
                offsetFreq = 0;
                power = 0;
                return;
            }

            var a = ((x2 - x1) * y0 + (x0 - x2) * y1 + (x1 - x0) * y2) / ((x0 - x1) * (x1 - x2) * (x2 - x0));
            var b = ((Math.Pow(x1, 2) - Math.Pow(x2, 2)) * y0 + (Math.Pow(x2, 2) - Math.Pow(x0, 2)) * y1 + (Math.Pow(x0, 2) - Math.Pow(x1, 2)) * y2) / ((x0 - x1) * (x1 - x2) * (x2 - x0));
            var c = ((x2 * x1 * (x2 - x1) * y0) + (x0 * x2 * (x0 - x2) * y1) + (x1 * x0 * (x1 - x0) * y2)) / ((x0 - x1) * (x1 - x2) * (x2 - x0));

            // Vertex of y = a x² + b x + c; collinear points have no vertex, so the middle point is
            // reported.
            if ((y1 - y0) * (x2 - x1) == (y2 - y1) * (x1 - x0) || a == 0)
            {
                offsetFreq = x1;
                power = y1;
                return;
            }

            offsetFreq = -b / (2 * a);

            power = ((4 * a * c) - Math.Pow(b, 2)) / (4 * a);
        }

        /// <summary>
        /// Correction spurious frequency in offsetFreq
        /// </summary>
        /// <param name="spuriousOffsetFreq">calcurated offsetFreq of spurious</param>
        /// <param name="startOffset">start offset</param>
        /// <param name="stopOffset">stop offset</param>
        /// <returns>offsetFreq</returns>
        public static double CorrectSpuriousOffsetFreqWithinOffsetRange(double spuriousOffsetFreq, double startOffset, double stopOffset)
        {
            // Clamps the offset into [startOffset, stopOffset]; if start exceeds stop, start wins.
            return Math.Max(startOffset, Math.Min(stopOffset, spuriousOffsetFreq));
        }

    }
}
