using System;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// This is spurious calculation class for PLT-120,121,122, and 125 measurement
    /// </summary>
    public class LogPlotSpuriousSearch
    {
        public const int MinSpurWindowPoints = 4;
        private const int SpurSmoothingPct = 10;
        private const int FftRegionWindowSize = 5;

        // Average of single and swept measurement
        private int _averages;

        // Measurement span
        private double _measSpan;
        private IInstrumentEventLoggerWrapper _instrumentEventLoggerWrapper;

        /// <summary>
        /// Parameter for LogPlotSpuriousSearch class
        /// </summary>
        public LogPlotSpuriousSearchParams Params { get; set; }

        /// <summary>
        /// If you want to replace the IInstrumentEventLoggerWrapper class at unit-test-cs, you can change to your own.
        /// </summary>
        protected IInstrumentEventLoggerWrapper InstrumentEventLoggerWrapper
        {
            get { return _instrumentEventLoggerWrapper ?? (_instrumentEventLoggerWrapper = new InstrumentEventLoggerWrapper()); }
            set
            {
                //You can set InstrumentEventLoggerWrapper only once.
                if (_instrumentEventLoggerWrapper != null)
                {
                    throw new InvalidOperationException();
                }

                _instrumentEventLoggerWrapper = value;
            }
        }

        /// <summary>
        /// Constructor of measurement class
        /// </summary>
        /// <param name="instrumentEventLoggerWrapper">if you want to change the InstrumentEventLogger, pass the your IInstrumentEventLoggerWrapper. The Default value is null.</param>
        public LogPlotSpuriousSearch(IInstrumentEventLoggerWrapper instrumentEventLoggerWrapper = null)
        {
            _instrumentEventLoggerWrapper = instrumentEventLoggerWrapper;
        }

        /// <summary>
        /// Search spurious with sliding window for PLT-120,122,125.
        /// </summary>
        /// <param name="traceAmplitudeFloats">Trace data that have log amplitude. But the unit is mW.</param>
        public Dictionary<int, double> SearchSpurious(float[] traceAmplitudeFloats)
        {
            // Critera value for judgment whether spurious is or not.
            var spurSignalPowerOffsetList = new Dictionary<int, double>();
            // NumAverage of zero or below is treated as one, so the square root in
            // GetSpuriousDelta never sees zero.
            _averages = Params.NumAverage > 0 ? Params.NumAverage : 1;
            _measSpan = Params.MeasStop - Params.MeasStart;

            // An empty or reversed span, or a single point, gives no bin width, so no window size
            // can be derived and an empty result is returned.
            if (_measSpan <= 0 || Params.NumFreqPoints <= 1)
            {
                return spurSignalPowerOffsetList;
            }

            // Get window points
            var numSpurWindowPoints = GetSpurWindowPoints() * 2;

            // Set least number window point for window area, because the peak value are substituted by the maximum value of spurious window
            if (numSpurWindowPoints < MinSpurWindowPoints)
            {
                numSpurWindowPoints = MinSpurWindowPoints;
            }

            // Too few points to fill even one window; returning here keeps the window loop from
            // producing no medians.
            if (Params.NumFreqPoints < numSpurWindowPoints)
            {
                return spurSignalPowerOffsetList;
            }

            var spuriousDelta = LogPlotSpuriousSearchUtility.GetSpuriousDelta(Params.MinThreshold, _averages, Params.ThresholdFactor);

            // Only the trace array length bounds the search, not NumFreqPoints, so the window loop
            // is limited by the array.
            var stopIndex = traceAmplitudeFloats.Length - 1;
            var startIndex = 0;

            // A one-point trace has nothing to compare, so nothing is searched.
            if (startIndex == stopIndex)
            {
                return spurSignalPowerOffsetList;
            }

            // median value of spurious windowed data 
            var medianList = new List<float>();

            // Max peak list of spurious windowed data
            var maxAmplitudeList = new List<float>();

            // Max index list of spurious windowed data
            var maxIndexList = new List<int>();

            // Averaged median by the configured value
            var averagedMedianList = new List<float>();

            // Initial window area is same with start index area
            var windowStartIndex = startIndex;

            // List of data in window size
            var spurWindowedList = new List<float>();

            // Windows slide one point at a time, so the lists hold one entry per window start,
            // Length - window + 1 in all; for 10 points and a 4-point window that is 7.
            SearchMaxAndMedianInWindowArea(traceAmplitudeFloats, windowStartIndex, stopIndex, numSpurWindowPoints, spurWindowedList, medianList, maxAmplitudeList, maxIndexList);
            // This must run after the window pass because it reads the median, max and index lists
            // that pass fills.
            RegisterSpuriousHeightDic(traceAmplitudeFloats, medianList, averagedMedianList, maxAmplitudeList, spuriousDelta, maxIndexList, numSpurWindowPoints, startIndex, stopIndex, spurSignalPowerOffsetList);

            // The keys are copied once so that removals inside the loop do not disturb the pair
            // walk; the pairs follow the dictionary's own order.
            var maxIndexArray = spurSignalPowerOffsetList.Keys.ToArray();
            var copyPeakHeightList = spurSignalPowerOffsetList.Values.ToArray();
            for (var index = 1; index < maxIndexArray.Length; index++)
            {
                // Right edge index of previous peak
                var prevRightEdgeIndex = LogPlotSpuriousSearchUtility.FindSpuriousRightEdge(traceAmplitudeFloats, maxIndexArray[index - 1], stopIndex);

                // Left edge index of latter peak
                var latterLeftEdgeIndex = LogPlotSpuriousSearchUtility.FindSpuriousLeftEdge(traceAmplitudeFloats, maxIndexArray[index], startIndex);

                // Adjacent peaks that share a valley edge count as one spurious signal, and only
                // the taller height stays.
                if (prevRightEdgeIndex == latterLeftEdgeIndex)
                {
                    if (copyPeakHeightList[index] > copyPeakHeightList[index - 1])
                    {
                        // The entry is found by its height value, so two peaks with equal heights
                        // may remove the first match rather than this pair's entry.
                        spurSignalPowerOffsetList.Remove(spurSignalPowerOffsetList.FirstOrDefault(x => x.Value == copyPeakHeightList[index - 1]).Key);
                    }
                    else
                    {
                        spurSignalPowerOffsetList.Remove(spurSignalPowerOffsetList.FirstOrDefault(x => x.Value == copyPeakHeightList[index]).Key);
                        // The kept height carries forward so the next comparison is against the
                        // survivor of this pair.
                        copyPeakHeightList[index] = copyPeakHeightList[index - 1];
                    }
                }
            }

            // Diagnostics are sent only while the logger records; the median lists are otherwise
            // discarded.
            if (InstrumentEventLoggerWrapper.IsRecording)
            {
                var instrumentEventLoggerWrapperArguments = new Dictionary<string, object>();
                instrumentEventLoggerWrapperArguments.Add("Median", medianList.ToArray());
                instrumentEventLoggerWrapperArguments.Add("AveragedMedian", averagedMedianList.ToArray());
                InstrumentEventLoggerWrapper.SendXRayInformation("MedianList", instrumentEventLoggerWrapperArguments);
            }

            // Critera value for judgment whether spurious is or not.
            return spurSignalPowerOffsetList;
        }

        private void RegisterSpuriousHeightDic(float[] traceAmplitudeFloats,  List<float> medianList, List<float> averagedMedianList, List<float> maxAmplitudeList, double spuriousDelta, List<int> maxIndexList, int numSpurWindowPoints, int startIndex, int stopIndex, Dictionary<int, double> peakIndexAndSpuriousHeightDic)
        {
            // The smoothing half-width is five percent of the window count, with integer division;
            // 100 medians give 5 on each side, under 20 medians give 0 and so no smoothing.
            var smoothingSizeInOneSide = medianList.Count * SpurSmoothingPct / 100 / 2;
            for (var i = 0; i < medianList.Count; i++)
            {
                var averagedMedian = medianList[i];
                averagedMedian = SmoothMedian(medianList, smoothingSizeInOneSide, i, averagedMedian);

                // Divides the sum of the centre and both sides by its term count, so the result is
                // a plain moving mean.
                averagedMedian = averagedMedian / (1 + smoothingSizeInOneSide * 2);

                averagedMedianList.Add(averagedMedian);
                var differenceOfMaxAndMedian = Math.Abs(maxAmplitudeList[i] - averagedMedian);

                // The absolute value means a window maximum far below the smoothed median would
                // also pass; as a window maximum it is normally at or above it.
                if (differenceOfMaxAndMedian >= spuriousDelta)
                {
                    // Maximum index in extended range if maximum index from window is on the edge
                    var maxIndex = SearchMaxIndexFromExtendedRange(traceAmplitudeFloats, maxIndexList[i], i, numSpurWindowPoints, startIndex, stopIndex);
                    // Neighbouring windows often resolve to the same peak, so only the first
                    // height found for an index is kept.
                    if (!peakIndexAndSpuriousHeightDic.ContainsKey(maxIndex))
                    {
                        peakIndexAndSpuriousHeightDic.Add(maxIndex, Math.Abs(traceAmplitudeFloats[maxIndex] - averagedMedian));
                    }
                }
            }
        }

        private static float SmoothMedian(List<float> medianList, int smoothingSizeInOneSide, int index, float averagedMedian)
        {
            for (int scanIndex = 1; scanIndex <= smoothingSizeInOneSide; scanIndex++)
            {
                // Past either end the centre value stands in for the missing neighbour, so the
                // term count stays 1 + 2 × half-width.
                var leftMedian = index - scanIndex < 0 ? medianList[index] : medianList[index - scanIndex];
                var rightMedian = index + scanIndex >= medianList.Count ? medianList[index] : medianList[index + scanIndex];
                averagedMedian = averagedMedian + leftMedian + rightMedian;
            }
            return averagedMedian;
        }

        private static void SearchMaxAndMedianInWindowArea(float[] traceAmplitudeFloats, int windowStartIndex, int stopIndex, int numSpurWindowPoints, List<float> windowedRange, List<float> medianList, List<float> maxAmplitudeList, List<int> maxIndexList)
        {
            // The last window starts at stopIndex - window + 1 so it ends exactly on stopIndex.
            while (windowStartIndex <= stopIndex - numSpurWindowPoints + 1)
            {
                WindowingFromTrace(traceAmplitudeFloats, numSpurWindowPoints, windowedRange, windowStartIndex);

                var maxInWindowedData = windowedRange.Max();
                var minInWindowedData = windowedRange.Min();
                //Get the max index number. Because the number base starts from spurWindowedList.
                var maxIndex = windowedRange.IndexOf(maxInWindowedData) + windowStartIndex;

                // One copy of the maximum and one of the minimum are dropped before taking the
                // median, so a single spike cannot move it.
                windowedRange.Remove(maxInWindowedData);
                windowedRange.Remove(minInWindowedData);
                windowedRange.Sort();

                //Get the middle value.
                var currentMedian = windowedRange[(windowedRange.Count - 1) / 2];
                medianList.Add(currentMedian);
                maxAmplitudeList.Add(maxInWindowedData);
                maxIndexList.Add(maxIndex);

                // Because the list varaible is shared, initialize the list data
                windowedRange.Clear();
                windowStartIndex++;
            }
        }

        private static void WindowingFromTrace(float[] traceAmplitudeFloats, int numSpurWindowPoints, List<float> windowedRange, int windowStartIndex)
        {
            for (var i = 0; i < numSpurWindowPoints; i++)
            {
                // Slice range from amplitude which start index is the maximum value.
                windowedRange.Add(traceAmplitudeFloats[windowStartIndex + i]);
            }
        }

        /// <summary>
        /// Get the spuriour window points by measurement version
        /// </summary>
        /// <returns>spurious window points</returns>
        private int GetSpurWindowPoints()
        {
            if (Params.IsFft)
            {
                // FFT mode uses a fixed five points; the caller doubles it to ten.
                return FftRegionWindowSize;
            }

            // The fraction is already rounded up by the helper, so the cast only drops a zero
            // fraction.
            return (int)LogPlotSpuriousSearchUtility.CalcSpurWindowPointsSwept(Params.SweptResBandwidth, _measSpan, Params.NumFreqPoints);
        }

        private int SearchMaxIndexFromExtendedRange(float[] traceAmplitudeFloats, int maxIndex, int windowStartIndex, int numSpurWindowPoints, int startIndex, int stopIndex)
        {
            // Return max index of extended range because maximum peak is on edge area
            var isMaximumPeakInRightSideOfWindow = maxIndex == windowStartIndex + (numSpurWindowPoints - 1);
            if (isMaximumPeakInRightSideOfWindow)
            {
                return LogPlotSpuriousSearchUtility.FindSpuriousPeakInRightSideOfWindow(traceAmplitudeFloats, maxIndex, stopIndex);
            }

            var isMaximumPeakInLeftSideOfWindow = maxIndex == windowStartIndex;
            if (isMaximumPeakInLeftSideOfWindow)
            {
                return LogPlotSpuriousSearchUtility.FindSpuriousPeakInLeftSideOfWindow(traceAmplitudeFloats, maxIndex, startIndex);
            }

            return maxIndex;
        }

        public void CalculateAverage()
        {
            // Stops at the first point with no magnitude, leaving later points unchanged for this
            // pass.
            for (int index = 0; index < Params.NumFreqPoints; index++)
            {
                var magPower = Params.GetMagPowerFunc(index);
                if (!magPower.HasValue)
                {
                    break;
                }

                //----- calculate magnitude average -----
                if (Math.Abs(Params.AvgResult[index]) > 0)
                {
                    // calculate magnitude average
                    magPower = (Params.AvgResult[index] * (Params.NumAverage - 1) + magPower) / Params.NumAverage;
                }

                Params.AvgResult[index] = magPower.Value;

                // convert to power
                float power = (float)(10 * Math.Log10(magPower.Value) - Params.CarrierPower);

                // --- set trace data ---
                float frequency = Params.GetTraceFreqFunc(index);

                // A frequency already present keeps its first power, and the PSD action is not
                // called for it again.
                if (!Params.PowerAndFreqDic.ContainsKey(frequency))
                {
                    Params.PowerAndFreqDic.Add(frequency, power);

                    if (Params.CreatePsdAction != null)
                    {
                        Params.CreatePsdAction(frequency, power);
                    }
                }
            }
        }
    }
}
