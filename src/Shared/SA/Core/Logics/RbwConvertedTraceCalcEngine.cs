/*
 * Resamples a dB trace onto a new frequency grid, possibly with a different ENBW. When grid and
 * ENBW already match, GenerateRbwConvertedTrace returns the input itself, and it returns an empty
 * trace for invalid or out-of-range requests. When only the grid changes, it interpolates in
 * linear power. Otherwise it integrates input power over each output point's ENBW window, using
 * the same half-bin bucket scheme as the integrated power engine. All comparisons go through
 * ValueComparer with a 1e-05 tolerance.
 */
using System;
using System.Linq;
using Shared.SA.KArray;

namespace Shared.SA.Core.Logics
{
    internal class RbwConvertedTraceCalcParam
    {
        /// <summary>
        /// When the output span is non-zero, the output has at least minLengthOfTrace points.
        /// </summary>
        public RbwConvertedTraceCalcParam(NativeKArrayFloat inputTrace,
            double inputTraceStartFrequency,
            double inputTraceStopFrequency,
            double inputEnbw,
            double outputTraceStartFrequency,
            double outputTraceStopFrequency,
            double outputEnbw,
            int minLengthOfTrace = 201)
        {
            InputTrace = inputTrace;
            InputTraceStartFrequency = inputTraceStartFrequency;
            InputTraceStopFrequency = inputTraceStopFrequency;
            InputEnbw = inputEnbw;
            OutputTraceStartFrequency = outputTraceStartFrequency;
            OutputTraceStopFrequency = outputTraceStopFrequency;
            OutputEnbw = outputEnbw;
            MinLengthOfTrace = minLengthOfTrace;
        }

        public NativeKArrayFloat InputTrace { get; }
        public double InputTraceStartFrequency { get; }
        public double InputTraceStopFrequency { get; }
        public double InputEnbw { get; }
        public double OutputTraceStartFrequency { get; }
        public double OutputTraceStopFrequency { get; }
        public double OutputEnbw { get; }
        public int MinLengthOfTrace { get; }
    }

    internal class RbwConvertedTraceCalcEngine
    {
        private const double Epsilon = 1e-05;

        public NativeKArrayFloat GenerateRbwConvertedTrace(RbwConvertedTraceCalcParam calcParam)
        {
            ValueComparer valueComparer = new ValueComparer(Epsilon);

            if (AreInputAndOutputSame(calcParam, valueComparer))
            {
                // Returns the caller's own instance, not a copy, when ENBW, start and stop all
                // match within tolerance.
                return calcParam.InputTrace;
            }

            if (IsInputOrOutputInvalid(calcParam, valueComparer))
            {
                return new NativeKArrayFloat(new float[0]);
            }

            // Both ENBWs are used as divisors below, so values at or below 1e-05 give an empty
            // trace.
            if (valueComparer.CheckIf(calcParam.InputEnbw, ValueCompare.Is.LessThanEqualTo, 0) || valueComparer.CheckIf(calcParam.OutputEnbw, ValueCompare.Is.LessThanEqualTo, 0))
            {
                return new NativeKArrayFloat(new float[0]);
            }

            // Works on an array copy; a trace of one point or fewer has no bin step.
            var orgTrace = calcParam.InputTrace.ToArray();
            if (orgTrace.Length <= 1)
            {
                return new NativeKArrayFloat(new float[0]);
            }

            var maxPointsIndex = orgTrace.Length - 1;
            var inputBinStepFreq = (calcParam.InputTraceStopFrequency - calcParam.InputTraceStartFrequency) / maxPointsIndex;

            var maxPointsIndex_outTrace = calcParam.MinLengthOfTrace - 1;
            var outputBinStepFreq = 0.0;
            var outputTraceSpan = calcParam.OutputTraceStopFrequency - calcParam.OutputTraceStartFrequency;
            if (valueComparer.CheckIf(outputTraceSpan, ValueCompare.Is.EqualTo, 0))
            {
                // A zero output span gives one output point at the start frequency with step 0.
                maxPointsIndex_outTrace = 0;
            }
            else
            {
                // Output points are at most half an output ENBW apart and never fewer than
                // MinLengthOfTrace. E.g. a 10 MHz span with 30 kHz ENBW gives ceil(666.67) = 667
                // intervals, so 668 points about 14.99 kHz apart. Subtracting Epsilon keeps an
                // exact ratio such as 200 from rounding up to 201.
                maxPointsIndex_outTrace = Math.Max(maxPointsIndex_outTrace, (int) Math.Ceiling(outputTraceSpan / (calcParam.OutputEnbw * 0.5) - Epsilon));
                outputBinStepFreq = outputTraceSpan / maxPointsIndex_outTrace;
            }

            // With equal ENBW no reintegration is needed: the output range must sit inside the
            // input range, and then the points are interpolated.
            if (valueComparer.CheckIf(calcParam.InputEnbw, ValueCompare.Is.EqualTo, calcParam.OutputEnbw))
            {
                if (valueComparer.CheckIf(calcParam.OutputTraceStartFrequency, ValueCompare.Is.LessThan, calcParam.InputTraceStartFrequency) ||
                    valueComparer.CheckIf(calcParam.InputTraceStopFrequency, ValueCompare.Is.LessThan, calcParam.OutputTraceStopFrequency))
                {
                    return new NativeKArrayFloat(new float[0]);
                }

                return GenerateInterpolatedTrace(orgTrace, calcParam.InputTraceStartFrequency, inputBinStepFreq, calcParam.OutputTraceStartFrequency, outputBinStepFreq, calcParam.InputEnbw, maxPointsIndex_outTrace + 1);
            }

            // With a different ENBW, each output point sums input power over ±half the output
            // ENBW. So the output span, widened by that much on each side, must fit inside the
            // input trace.
            var meanFreqStart = calcParam.OutputTraceStartFrequency - calcParam.OutputEnbw * 0.5;
            var meanFreqEnd = calcParam.OutputTraceStopFrequency + calcParam.OutputEnbw * 0.5;

            if (valueComparer.CheckIf(meanFreqStart, ValueCompare.Is.LessThan, calcParam.InputTraceStartFrequency) ||
                valueComparer.CheckIf(meanFreqEnd, ValueCompare.Is.GreaterThan, calcParam.InputTraceStopFrequency))
            {
                // Out of input trace range
                return new NativeKArrayFloat(new float[0]);
            }

            NativeKArrayFloat trace = new NativeKArrayFloat(new float[maxPointsIndex_outTrace + 1]);
            for (var i = 0; i <= maxPointsIndex_outTrace; ++i)
            {
                // Gives the output point's frequency relative to the input start, then its window
                // edges as input point positions.
                var subfreq = calcParam.OutputTraceStartFrequency - calcParam.InputTraceStartFrequency + outputBinStepFreq * i;
                var subfreqLowInPoints = (subfreq - calcParam.OutputEnbw * 0.5) / inputBinStepFreq;
                var subfreqHighInPoints = (subfreq + calcParam.OutputEnbw * 0.5) / inputBinStepFreq;

                // The Epsilon nudge makes an edge lying on a bucket boundary count through the
                // fractional term; e.g. a low edge of 2.5 gives startIndex 4 and
                // fractionalStartBucket 1.0, so bucket 3 enters at full weight.
                int startIndex = (int)Math.Ceiling(subfreqLowInPoints + 0.5 + Epsilon);
                int stopIndex = (int)Math.Floor(subfreqHighInPoints - 0.5 - Epsilon);

                double fractionalStartBucket = startIndex - 0.5 - subfreqLowInPoints;
                double fractionalStopBucket = subfreqHighInPoints - (stopIndex + 0.5);

                var sumLinearPower = 0.0;
                for (var loop1 = startIndex; loop1 <= stopIndex; loop1++)
                {
                    sumLinearPower += Math.Pow(10.0, orgTrace[loop1] / 10.0f);
                }

                // When the window spans at least one bucket boundary, the whole buckets plus both
                // partial edge buckets are counted.
                if (startIndex <= (stopIndex + 1))
                {
                    sumLinearPower += fractionalStartBucket * Math.Pow(10.0, orgTrace[startIndex - 1] / 10.0f);
                    sumLinearPower += fractionalStopBucket * Math.Pow(10.0, orgTrace[stopIndex + 1] / 10.0f);
                }
                else if (startIndex == (stopIndex + 2))
                {
                    // When the whole window lies inside bucket startIndex − 1, this ratio reduces
                    // to the window width in bins; e.g. edges 2.6 and 2.9 give 0.4 − 0.1 = 0.3.
                    var ratio = fractionalStopBucket - (1.0 - fractionalStartBucket);
                    if (ratio > 0)
                    {
                        sumLinearPower += ratio * Math.Pow(10.0, orgTrace[startIndex - 1] / 10.0f);
                    }
                }

                // Applies the same bin-step-over-ENBW scaling as the integrated power engine,
                // using the input ENBW. No offset constant is involved, so values stay in the
                // trace's own dB scale.
                double ampltdInDbm = 10.0 * Math.Log10(sumLinearPower * (inputBinStepFreq / calcParam.InputEnbw));
                trace[i] = Convert.ToSingle(ampltdInDbm);
            }

            return trace;
        }

        /// <summary>
        /// Output points within Epsilon of an input index copy that value. Others are interpolated
        /// linearly in linear power between the two neighbours and converted back to dB; e.g. −10
        /// and −20 at fraction 0.5 give 0.055, about −12.6.
        /// </summary>
        private static NativeKArrayFloat GenerateInterpolatedTrace(float[] inputTrace, double inputTraceStartFrequency, double inputBinStepFreq, double outputTraceStartFrequency, double outputBinStepFreq, double enbw, int outputLength)
        {
            NativeKArrayFloat trace = new NativeKArrayFloat(new float[outputLength]);
            for (var i = 0; i < outputLength; ++i)
            {
                var subfreq = outputTraceStartFrequency - inputTraceStartFrequency + outputBinStepFreq * i;
                var subfreqInPoints = subfreq / inputBinStepFreq;
                var subfreqLowInPoints = (int)Math.Floor(subfreqInPoints + Epsilon);
                var subfreqHighInPoints = (int)Math.Ceiling(subfreqInPoints - Epsilon);

                if (subfreqLowInPoints == subfreqHighInPoints)
                {
                    trace[i] = inputTrace[subfreqLowInPoints];
                    continue;
                }

                var fractionBucket = subfreqInPoints - subfreqLowInPoints;
                var lValueOnLinear = Math.Pow(10, inputTrace[subfreqLowInPoints] / 10.0f);
                var hValueOnLinear = Math.Pow(10, inputTrace[subfreqHighInPoints] / 10.0f);
                var valueOnLinear = (lValueOnLinear * (1.0 - fractionBucket)) + (hValueOnLinear * fractionBucket);

                trace[i] = Convert.ToSingle(10 * Math.Log10(valueOnLinear));
            }

            return trace;
        }

        private static bool AreInputAndOutputSame(RbwConvertedTraceCalcParam calcParam, ValueComparer valueComparer)
        {
            var enbwEqual = valueComparer.CheckIf(calcParam.InputEnbw, ValueCompare.Is.EqualTo, calcParam.OutputEnbw);
            var startFreqEqual = valueComparer.CheckIf(calcParam.InputTraceStartFrequency, ValueCompare.Is.EqualTo, calcParam.OutputTraceStartFrequency);
            var stopFreqEqual = valueComparer.CheckIf(calcParam.InputTraceStopFrequency, ValueCompare.Is.EqualTo, calcParam.OutputTraceStopFrequency);

            return enbwEqual & startFreqEqual & stopFreqEqual;
        }

        /// <summary>
        /// The input range must have positive width, while the output may collapse to a single
        /// frequency; only an output stop below its start is rejected.
        /// </summary>
        private static bool IsInputOrOutputInvalid(RbwConvertedTraceCalcParam calcParam, ValueComparer valueComparer)
        {
            var isInvalidInTraceRange = valueComparer.CheckIf(calcParam.InputTraceStopFrequency, ValueCompare.Is.LessThanEqualTo, calcParam.InputTraceStartFrequency);
            var isInvalidOutTraceRange = valueComparer.CheckIf(calcParam.OutputTraceStopFrequency, ValueCompare.Is.LessThan, calcParam.OutputTraceStartFrequency);

            return calcParam.InputTrace == null | isInvalidInTraceRange | isInvalidOutTraceRange;
        }
    }
}
