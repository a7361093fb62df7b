/*
 * Integrates a frequency-domain trace over a fractional span, treating bin i as covering i minus
 * 0.5 to i plus 0.5.
 */
using System;

namespace Agilent.SA.MAC
{
    public class LogPlotUtilities
    {
        /// <summary>
        /// Each value passes through powerConverterFunc before weighting. Example: start 2.3 and
        /// stop 4.8 round to bins 2 and 5. Bin 2 gets weight 0.2, bins 3 and 4 get full weight, and
        /// bin 5 gets 0.3, for a total of 2.5, the span width.
        /// </summary>
        public static double? AccumulateFreqDomainTrace(double startPosition, double stopPosition, int avgTraceLength, Func<int, double> avgValueGetFunc, Func<double, double> powerConverterFunc)
        {
            var roundedStart = (int)Math.Floor(startPosition + 0.5);
            var roundedStop = (int)Math.Floor(stopPosition + 0.5);
            var startRatio = startPosition % 1;
            var stopRatio = stopPosition % 1;
            var returnVal = 0.0;

            // Returns null when either rounded end falls outside the trace.
            if (roundedStart < 0 || roundedStop >= avgTraceLength)
            {
                return null;
            }
            // When both ends round to the same bin, that bin is weighted by the span width alone.
            if (roundedStart == roundedStop)
            {
                return powerConverterFunc(avgValueGetFunc(roundedStart)) * (stopPosition - startPosition);
            }
            if (startRatio < 0.5)
            {
                returnVal += powerConverterFunc(avgValueGetFunc(roundedStart)) * (0.5 - (startRatio));
            }
            else
            {
                // A start fraction of 0.5 or more rounds up, so the covered part is 1.5 minus the
                // fraction, e.g. 2.7 gives 0.8.
                returnVal += powerConverterFunc(avgValueGetFunc(roundedStart)) * (1.5 - (startRatio));
            }
            for (int i = roundedStart + 1; i <= roundedStop - 1; ++i)
            {
                if (i < avgTraceLength)
                {
                    returnVal += powerConverterFunc(avgValueGetFunc(i));
                }
                else
                {
                    returnVal += powerConverterFunc(avgValueGetFunc(avgTraceLength - 1));
                }
            }
            if (stopRatio < 0.5)
            {
                returnVal += powerConverterFunc(avgValueGetFunc(roundedStop)) * (0.5 + (stopRatio));
            }
            else
            {
                returnVal += powerConverterFunc(avgValueGetFunc(roundedStop)) * (stopRatio - 0.5);
            }
            return returnVal;

        }
    }
}
