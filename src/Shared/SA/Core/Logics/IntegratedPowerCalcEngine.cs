/*
 * Integrates trace power between two frequencies, giving partial weight to the buckets cut by the
 * window edges. Each point k is treated as a bucket one bin wide, covering index positions k−0.5
 * to k+0.5. CalcIntegratedPower checks the window and derives the bin step. CalculateRanges turns
 * the window edges into whole-bucket indices and edge fractions, and CalculateLinTotalPower sums
 * linear power over them. The engine then scales the sum by bin step over ENBW and converts it
 * back to dB.
 */
using System;
using Shared.SA.KArray;

namespace Shared.SA.Core.Logics
{
    internal static class IntegratedPowerCalcEngineUtilities
    {
        /// <summary>
        /// Calculate range of the power sum by the bucket phenomenon 
        /// </summary>
        /// <param name="traceStartFrequency">Trace start frequency [Hz.]</param>
        /// <param name="stepFreq">Trace step frequency [Hz.]</param>
        /// <param name="numBinIntervals">The desired number of bin intervals</param>
        /// <param name="ibwStartFrequency">IBW start frequency [Hz.]</param>
        /// <param name="ibwStopFrequency">IBW stop frequency [Hz.]</param>
        /// <param name="startIndexDouble">The position of start frequency</param>
        /// <param name="stopIndexDouble">The position of stop frequency</param>
        /// <param name="startIndex">Start index of bucket included in the band of interest</param>
        /// <param name="stopIndex">Stop index of bucket included in the band of interest</param>
        /// <param name="fractionalStartBucket">The fraction of partial bucket at start frequency</param>
        /// <param name="fractionalStopBucket">The fraction of partial bucket at stop frequency</param>
        public static bool CalculateRanges(double traceStartFrequency, 
            double stepFreq,
            int numBinIntervals,
            double ibwStartFrequency, 
            double ibwStopFrequency,
            out double startIndexDouble, 
            out double stopIndexDouble,
            out int startIndex, 
            out int stopIndex, 
            out double fractionalStartBucket, 
            out double fractionalStopBucket)
        {
            // The window edges become fractional point positions; e.g. start 0 Hz, step 1 Hz and a
            // 2.2 to 5.7 Hz window give 2.2 and 5.7.
            startIndexDouble = (ibwStartFrequency - traceStartFrequency) / stepFreq;
            stopIndexDouble = (ibwStopFrequency - traceStartFrequency) / stepFreq;
            // These are the first and last buckets lying wholly inside the window; the example
            // gives ceil(2.7)=3 and floor(5.2)=5, covering 2.5 to 5.5. For any window with stop ≥
            // start, startIndex − stopIndex is at most 2.
            startIndex = (int)Math.Ceiling(startIndexDouble + 0.5);
            stopIndex = (int)Math.Floor(stopIndexDouble - 0.5);
            // The fractions stay 0 whenever false is returned.
            fractionalStartBucket = fractionalStopBucket = 0;

            // A difference of 2 means both edges fall in the single bucket startIndex − 1; e.g.
            // 2.6 to 2.9 gives startIndex 4, stopIndex 2 and bucket 3.
            if (startIndex - stopIndex == 2)
            {
                //only one partial bucket is integrated
                int checkIndex = startIndex - 1;
                if (checkIndex < 0 || checkIndex > numBinIntervals)
                {
                    return false;
                }
            }
            else
            {
		    	//two partial bucket are integrated
                if (startIndex < 1 || startIndex > (numBinIntervals + 1))
                {
                    return false;
                }
                if (stopIndex < -1 || stopIndex >= numBinIntervals)
                {
                    return false;
                }
            }
            // These are the portions of the edge buckets inside the window; the example gives 3 −
            // 0.5 − 2.2 = 0.3 of bucket 2 and 5.7 − 5.5 = 0.2 of bucket 6. A window that starts
            // exactly at the trace start gets half of bucket 0.
            fractionalStartBucket = startIndex - 0.5 - startIndexDouble;
            fractionalStopBucket = stopIndexDouble - (stopIndex + 0.5);
            return true;
        }

        /// <summary>
        /// Chooses the summing routine by trace unit: Watt values are summed as they are, and DBm
        /// values are first converted to linear. Either way the result is a linear sum weighted by
        /// bucket coverage.
        /// </summary>
        public static double CalculateLinTotalPower(KArrayFloat traceDataDbm, 
            double startIndexDouble, 
            double stopIndexDouble, 
            int startIndex,
            int stopIndex,
            double fractionalStartBucket,
            double fractionalStopBucket, 
            double voltsSqToDbm,
            AmpltdUnit traceAmpltdUnit)
        {
            double linTotalPower = 0;
            // The sum starts from LinTotalPower, which is 0 here.
            var parameters = new CalcLinearPowerInWattParams(startIndexDouble,
                                                             stopIndexDouble,
                                                             startIndex,
                                                             stopIndex,
                                                             fractionalStartBucket,
                                                             fractionalStopBucket,
                                                             linTotalPower);
             switch (traceAmpltdUnit)
             {
                case AmpltdUnit.Watt:
                 linTotalPower = CalcLinearTotalPowerInWatt(traceDataDbm, parameters);
                 break;
                case AmpltdUnit.DBm:
                 linTotalPower = CalcLinearTotalPowerInDbm(voltsSqToDbm, traceDataDbm, parameters);
                 break;
             }
             return linTotalPower;
        }

        /// <summary>
        /// Each point's value v is turned into linear power as 10^((v − voltsSqToDbm)/10) before it
        /// is weighted.
        /// </summary>
        private static double CalcLinearTotalPowerInDbm(double voltsSqToDbm, KArrayFloat floatArray, CalcLinearPowerInWattParams parameters)
        {
            double startIndexDouble = parameters.StartIndexDouble;
            double stopIndexDouble = parameters.StopIndexDouble;
            int startIndex = parameters.StartIndex,
                stopIndex = parameters.StopIndex;
            double fractionalStartBucket = parameters.FractionalStartBucket,
                   fractionalStopBucket = parameters.FractionalStopBucket,
                   linTotalPower = parameters.LinTotalPower;
            {
                // Adds the whole buckets; the loop is empty when startIndex > stopIndex.
                for (int loop1 = startIndex; loop1 <= stopIndex; loop1++)
                {
                    linTotalPower += Math.Pow(10.0, (floatArray[loop1] - voltsSqToDbm) / 10.0); // treat as voltage squared
                }
                //
                // now correct for the part buckets at the start and stop freq.
                //
                if ((startIndex - stopIndex) == 2)
                {
                    // In the single-bucket case the empty sum is replaced by that bucket weighted
                    // by the window width in bins; e.g. 2.6 to 2.9 gives 0.3 of bucket 3.
                    linTotalPower = Math.Pow(10.0, (floatArray[startIndex - 1] - voltsSqToDbm) / 10.0) * 
                    	((stopIndexDouble - startIndexDouble));  // treat as voltage squared
                }
                else
                {
                    // Otherwise the partial buckets just below and just above the whole-bucket
                    // range are added with their fractions.
                    linTotalPower += fractionalStartBucket * (Math.Pow(10.0, (floatArray[startIndex - 1] - voltsSqToDbm) / 10.0));
                    linTotalPower += fractionalStopBucket * (Math.Pow(10.0, (floatArray[stopIndex + 1] - voltsSqToDbm) / 10.0));
                }
            }
            return linTotalPower;
        }

        /// <summary>
        /// Uses the same bucket weighting as the DBm path, but trace values are taken as already
        /// linear and added without conversion.
        /// </summary>
        private static double CalcLinearTotalPowerInWatt(KArrayFloat floatArray, CalcLinearPowerInWattParams parameters)
        {
            double startIndexDouble = parameters.StartIndexDouble;
            double stopIndexDouble = parameters.StopIndexDouble;
            int startIndex = parameters.StartIndex,
                stopIndex = parameters.StopIndex;
            double fractionalStartBucket = parameters.FractionalStartBucket,
                   fractionalStopBucket = parameters.FractionalStopBucket,
                   linTotalPower = parameters.LinTotalPower;
            {
                for (int loop1 = startIndex; loop1 <= stopIndex; loop1++)
                {
                    linTotalPower += floatArray[loop1];
                }
                //
                // now correct for the part buckets at the start and stop freq.
                //
                if ((startIndex - stopIndex) == 2)
                {
                    linTotalPower = floatArray[startIndex - 1] * 
                    	((stopIndexDouble - startIndexDouble));
                }
                else
                {
                    linTotalPower += fractionalStartBucket * floatArray[startIndex - 1];
                    linTotalPower += fractionalStopBucket * floatArray[stopIndex + 1];
                }
            }
            return linTotalPower;
        }
        
        /// <summary>
        /// Carries the CalculateRanges results and the starting sum from CalculateLinTotalPower
        /// into both summing routines; it is used for both units.
        /// </summary>
        public class CalcLinearPowerInWattParams
        {
            public CalcLinearPowerInWattParams(double startIndexDouble,
                                               double stopIndexDouble,
                                               int startIndex,
                                               int stopIndex,
                                               double fractionalStartBucket,
                                               double fractionalStopBucket, 
                                               double linTotalPower)
            {
                StartIndexDouble = startIndexDouble;
                StopIndexDouble = stopIndexDouble;
                StartIndex = startIndex;
                StopIndex = stopIndex;
                FractionalStartBucket = fractionalStartBucket;
                FractionalStopBucket = fractionalStopBucket;
                LinTotalPower = linTotalPower;
            }
            
            public double StartIndexDouble { get; private set; }
            public double StopIndexDouble { get; private set; }
            public int StartIndex { get; private set; }
            public int StopIndex { get; private set; }
            public double FractionalStartBucket { get; private set; }
            public double FractionalStopBucket { get; private set; }
            public double LinTotalPower { get; set; }
        }
        
        /// <summary>
        /// Selects whether trace values are summed as they are (Watt) or converted from dB first
        /// (DBm).
        /// </summary>
        public enum AmpltdUnit
        {
            Watt,
            DBm
        }
    }

    /// <summary>
    /// For a numeric result, the integration window must lie within the trace's start and stop
    /// frequencies.
    /// </summary>
    internal class IntegratedPowerCalcParam
    {
        public IntegratedPowerCalcParam(KArrayFloat trace, double traceStartFrequency, double traceStopFrequency,
                                        double integStartFrequency, double integStopFrequency, double traceEnbw)
        {
            Trace = trace;
            TraceStartFrequency = traceStartFrequency;
            TraceStopFrequency = traceStopFrequency;
            IntegStartFrequency = integStartFrequency;
            IntegStopFrequency = integStopFrequency;
            TraceEnbw = traceEnbw;
        }

        public KArrayFloat Trace { get; }
        public double TraceStartFrequency { get; }
        public double TraceStopFrequency { get; }
        public double IntegStartFrequency { get; }
        public double IntegStopFrequency { get; }
        public double TraceEnbw { get; }
    }

    internal class IntegratedPowerCalcEngine : IIntegratedPowerCalcEngine
    {
        /// <summary>
        /// This value is the dB offset removed from each point and added back at the end. It is
        /// also the factor multiplying log10, so changing it alters both roles.
        /// </summary>
        private const double VoltsSqToDbmForIQData = 10.0;

        public double CalcIntegratedPower(IntegratedPowerCalcParam integratedPowerCalcParam)
        {
            // A window outside the trace, or a null trace, gives NaN instead of throwing.
            if (integratedPowerCalcParam.IntegStartFrequency < integratedPowerCalcParam.TraceStartFrequency
                || integratedPowerCalcParam.IntegStopFrequency > integratedPowerCalcParam.TraceStopFrequency
                || integratedPowerCalcParam.Trace == null)
            {
                return Double.NaN;
            }

            KArrayFloat traceData = integratedPowerCalcParam.Trace;
            // At least two points are needed to define a bin step.
            if (traceData.Length <= 1)
            {
                return Double.NaN;
            }

            var maxPointsIndex = traceData.Length - 1;
            // Spacing between adjacent points; e.g. 0 to 10 MHz over 1001 points gives 10 kHz.
            double binStepFreq = (integratedPowerCalcParam.TraceStopFrequency - integratedPowerCalcParam.TraceStartFrequency) / maxPointsIndex;
            double startIndexDouble, stopIndexDouble;
            int startIndex, stopIndex;
            double fractionalStartBucket, fractionalStopBucket;
            if (!IntegratedPowerCalcEngineUtilities.CalculateRanges(integratedPowerCalcParam.TraceStartFrequency, binStepFreq,
                                                                    maxPointsIndex,
                                                                    integratedPowerCalcParam.IntegStartFrequency,
                                                                    integratedPowerCalcParam.IntegStopFrequency,
                                                                    out startIndexDouble, out stopIndexDouble,
                                                                    out startIndex, out stopIndex, out fractionalStartBucket,
                                                                    out fractionalStopBucket))
            {
                return Double.NaN;
            }

            double voltsSqForIQData = VoltsSqToDbmForIQData;
            // DBm is always passed here, so trace values are treated as dB.
            double linTotalPower = IntegratedPowerCalcEngineUtilities.CalculateLinTotalPower(traceData, 
                                                                                        startIndexDouble, stopIndexDouble,
                                                                                        startIndex, stopIndex,
                                                                                        fractionalStartBucket, fractionalStopBucket, voltsSqForIQData,
                                                                                        IntegratedPowerCalcEngineUtilities.AmpltdUnit.DBm);

            // Scales the bucket sum by bin step over ENBW; e.g. a 10 kHz step with 30 kHz ENBW
            // multiplies by 1/3, about −4.77 dB.
            var fractionalBwRatio = binStepFreq / integratedPowerCalcParam.TraceEnbw;
            double linearAmpltd = linTotalPower * fractionalBwRatio;

            // convert back to dBm
            double ampltdInDbm = (VoltsSqToDbmForIQData * Math.Log10(linearAmpltd)) + voltsSqForIQData;
            // The offset added back cancels the one removed per point: 10·log10(Σ10^((v−10)/10)·r)
            // + 10 = 10·log10(Σ10^(v/10)·r). A zero sum gives negative infinity.
            return ampltdInDbm;
        }
    }
}
