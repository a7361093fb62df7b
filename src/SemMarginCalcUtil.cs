/*
 * Scans a region's result trace against its offset-limit trace to find where trace minus limit is
 * greatest. It stores that value and the trace level there in a SemResultOffset and returns the
 * frequency. Two overloads run the same steps, one over ArraySegmentEx<float> and one over
 * KArrayFloat. Trace points are taken as evenly spaced from TraceStartFrequency to
 * TraceStopFrequency. When the requested StartFrequency or StopFrequency falls between points,
 * both traces are linearly interpolated at that frequency. The two result classes only hold
 * per-reference and per-offset SEM values.
 */
using System;
using Agilent.Common.MemoryManager;
using Common.KArray;

namespace Agilent.SA.MAC
{
    public class SemResultReference
    {
        public double Power;
        public double Psd;
        public double PeakPower;
        public double OffsetResultsIntegLevel;
        public double OffsetResultsPSD;
        public double OffsetResultsMinMarginLevel;
        public double OffsetResultsMinMarginFrequency;

        public bool NeedResetEachCycle;
    }

    public class SemResultOffset
    {
        public double OffsetResultsIntegLevel;
        public double OffsetResultsPSD;
        public double OffsetResultsMinMargin;
        public double OffsetResultsMinMarginLevel;
        public double OffsetResultsMinMarginFrequency;
    }

    public static class SemMarginCalcUtil
    {
        #region API(APP에서 이것만 사용하시면 됩니다.)

        /// <summary>
        /// Region Result Trace의 start ~ stop Freq. 사이에서 Offset Limit 대비 최소 마진을 찾아서
        /// 최소 마진 값과 그 지점의 trace level을 resultOffset에 채워줍니다.
        /// </summary>
        /// <returns>최소 마진이 발생하는 주파수</returns>
        public static double CalcMinMargin(SemResultRegionTrace regionResultHolder, SemResultOffset resultOffset)
        {
            // Any margin above -999 replaces this starting value; if none does, -999 and
            // StartFrequency are reported.
            double minMargin = -999; // 기본값을 -999로 설정
            double minMarginLevel = -999;   // min margin이 발생하는 RBW 크기로 정규화된 특정 offset limit trace point에서의 결과 trace level[dBm]
            double minMarginFrequency = regionResultHolder.StartFrequency;

            ArraySegmentEx<float> resultTrace = regionResultHolder.ResultTrace;
            ArraySegmentEx<float> offsetLimitTrace = regionResultHolder.CalcOffsetLimitTraceForMinMargin;

            int traceAmount = resultTrace.Length;

            // Point spacing: a 0 to 1000 Hz trace of 11 points gives 100 Hz. A reversed span or a
            // single point gives 0, which turns off both edge interpolations and reports every
            // loop point at TraceStartFrequency.
            double freqDelta = regionResultHolder.TraceStopFrequency - regionResultHolder.TraceStartFrequency;
            if (freqDelta > 0 && traceAmount > 1)
            {
                freqDelta /= (traceAmount - 1);
            }
            else
            {
                freqDelta = 0;
            }

            // trace 중간 부분(start, stop 제외)에서 최소 마진 탐색
            int startPos = 0;

            // Start Fequency가 Data Start Freq.보다 BW/2정도 낮을 수 있기 때문에(Span이 BW * measBW 보다 작을 경우 발생 가능) 
            // start 지점 자리에서 trace와 offset limit 결과의 보간 마진 값을 구해서 비교
            if (AreEqual(regionResultHolder.StartFrequency, regionResultHolder.TraceStartFrequency) == false && freqDelta > 0)
            {
                // Example: StartFrequency 250, TraceStartFrequency 0, spacing 100 gives tmpPos 2.5
                // and startPos 3. The weight becomes 0.5, so indexes 2 and 3 are blended to
                // estimate 250 Hz, and the loop starts at 300 Hz. A start below the trace gives
                // startPos 0 and no interpolation.
                double tmpPos = (regionResultHolder.StartFrequency - regionResultHolder.TraceStartFrequency) / freqDelta;
                startPos = Math.Max(0, (int) Math.Ceiling(tmpPos));
                tmpPos -= (startPos - 1);

                if (startPos > 0 && traceAmount > startPos)
                {
                    double intpTrace = resultTrace[startPos - 1] * (1 - tmpPos) + resultTrace[startPos] * tmpPos;
                    double intpOffsetLimit = offsetLimitTrace[startPos - 1] * (1 - tmpPos) +
                                             offsetLimitTrace[startPos] * tmpPos;

                    // Margin here is trace minus limit, so the kept value is the point nearest to,
                    // or furthest over, the limit.
                    if (minMargin < (intpTrace - intpOffsetLimit))
                    {
                        minMargin = intpTrace - intpOffsetLimit;
                        minMarginLevel = intpTrace;
                        minMarginFrequency = regionResultHolder.StartFrequency;
                    }
                }
            }

            // stop 지점 자리에서 검사
            int stopIndex = resultTrace.Length - 1;
            
            // Held apart so the stop edge is weighed only after the point loop.
            double stopMargin = -999;
            double stopMarginLevel = -999;

            
            if (AreEqual(regionResultHolder.StopFrequency, regionResultHolder.TraceStopFrequency) == false && freqDelta > 0)
            {
                // Example: StopFrequency 850, TraceStopFrequency 1000, spacing 100, 11 points.
                // tmpPos -1.5 floors to -2, so stopIndex becomes 8 and the weight 0.5, blending
                // indexes 8 and 9 to estimate 850 Hz.
                double tmpPos = (regionResultHolder.StopFrequency - regionResultHolder.TraceStopFrequency) / freqDelta;
                int tmpIntPos = (int) Math.Floor(tmpPos);
                stopIndex += tmpIntPos;
                tmpPos -= tmpIntPos;

                // Both neighbours must exist; otherwise stopMargin stays -999 and cannot win.
                if (stopIndex >= 0 && resultTrace.Length > stopIndex + 1)
                {
                    double intpTrace = resultTrace[stopIndex] * (1 - tmpPos) +
                                       resultTrace[stopIndex + 1] * tmpPos;
                    double intpOffsetLimit = offsetLimitTrace[stopIndex] * (1 - tmpPos) +
                                             offsetLimitTrace[stopIndex + 1] * tmpPos;

                    stopMargin = intpTrace - intpOffsetLimit;
                    stopMarginLevel = intpTrace;
                }
            }

            // startPos ~ stopPos 사이의 point 순회 (start, stop 지점의 Point는 위에서 Interpolation해서 처리했으므로 여기서 생략한다.)
            for (int index = startPos; index <= stopIndex; ++index)
            {
                // Covers startPos through stopIndex inclusive; a winning point reports its grid
                // frequency, not an interpolated one.
                if (minMargin < (resultTrace[index] - offsetLimitTrace[index]))
                {
                    minMargin = (resultTrace[index] - offsetLimitTrace[index]);
                    minMarginLevel = resultTrace[index];
                    minMarginFrequency = regionResultHolder.TraceStartFrequency + index * freqDelta;
                }
            }

            // stop 지점 자리에서 검사
            if (minMargin < stopMargin)
            {
                // Only a strictly greater edge margin replaces the loop's result, so ties keep the
                // point found earlier.
                minMargin = stopMargin;
                minMarginLevel = stopMarginLevel;
                minMarginFrequency = regionResultHolder.StopFrequency;
            }

            // OffsetResultsMinMarginFrequency is not written here; the frequency is only returned.
            resultOffset.OffsetResultsMinMargin = minMargin;
            resultOffset.OffsetResultsMinMarginLevel = minMarginLevel;

            return minMarginFrequency;
        }

        /// <summary>
        /// Mirrors the ArraySegmentEx overload over KArrayFloat traces, so the worked examples
        /// there apply here.
        /// </summary>
        public static double CalcMinMargin(SemResultRegionTrace<KArrayFloat> regionResultHolder, SemResultOffset resultOffset)
        {
            double minMargin = -999; // 기본값을 -999로 설정
            double minMarginLevel = -999;   // min margin이 발생하는 RBW 크기로 정규화된 특정 offset limit trace point에서의 결과 trace level[dBm]
            double minMarginFrequency = regionResultHolder.StartFrequency;

            KArrayFloat resultTrace = regionResultHolder.ResultTrace;
            KArrayFloat offsetLimitTrace = regionResultHolder.CalcOffsetLimitTraceForMinMargin;

            int traceAmount = resultTrace.Count;

            double freqDelta = regionResultHolder.TraceStopFrequency - regionResultHolder.TraceStartFrequency;
            if (freqDelta > 0 && traceAmount > 1)
            {
                freqDelta /= (resultTrace.Length - 1);
            }
            else
            {
                freqDelta = 0;
            }

            // trace 중간 부분(start, stop 제외)에서 최소 마진 탐색
            int startPos = 0;

            // Start Fequency가 Data Start Freq.보다 BW/2정도 낮을 수 있기 때문에(Span이 BW * measBW 보다 작을 경우 발생 가능) 
            // start 지점 자리에서 trace와 offset limit 결과의 보간 마진 값을 구해서 비교
            if (AreEqual(regionResultHolder.StartFrequency, regionResultHolder.TraceStartFrequency) == false && freqDelta > 0)
            {
                double tmpPos = (regionResultHolder.StartFrequency - regionResultHolder.TraceStartFrequency) / freqDelta;
                startPos = Math.Max(0, (int) Math.Ceiling(tmpPos));
                // Leaves the fraction past index startPos - 1 as the weight given to index
                // startPos.
                tmpPos -= (startPos - 1);

                if (startPos > 0 && resultTrace.Length > startPos)
                {
                    double intpTrace = resultTrace[startPos - 1] * (1 - tmpPos) + resultTrace[startPos] * tmpPos;
                    double intpOffsetLimit = offsetLimitTrace[startPos - 1] * (1 - tmpPos) +
                                             offsetLimitTrace[startPos] * tmpPos;

                    if (minMargin < (intpTrace - intpOffsetLimit))
                    {
                        minMargin = intpTrace - intpOffsetLimit;
                        minMarginLevel = intpTrace;
                        minMarginFrequency = regionResultHolder.StartFrequency;
                    }
                }
            }

            // stop 지점 자리에서 검사
            int stopIndex = resultTrace.Length - 1;
            
            double stopMargin = -999;
            double stopMarginLevel = -999;

            
            if (AreEqual(regionResultHolder.StopFrequency, regionResultHolder.TraceStopFrequency) == false && freqDelta > 0)
            {
                double tmpPos = (regionResultHolder.StopFrequency - regionResultHolder.TraceStopFrequency) / freqDelta;
                int tmpIntPos = (int) Math.Floor(tmpPos);
                // stopIndex moves back by whole steps; the leftover fraction weights index
                // stopIndex + 1.
                stopIndex += tmpIntPos;
                tmpPos -= tmpIntPos;

                if (stopIndex >= 0 && resultTrace.Length > stopIndex + 1)
                {
                    double intpTrace = resultTrace[stopIndex] * (1 - tmpPos) +
                                       resultTrace[stopIndex + 1] * tmpPos;
                    double intpOffsetLimit = offsetLimitTrace[stopIndex] * (1 - tmpPos) +
                                             offsetLimitTrace[stopIndex + 1] * tmpPos;

                    stopMargin = intpTrace - intpOffsetLimit;
                    stopMarginLevel = intpTrace;
                }
            }

            // startPos ~ stopPos 사이의 point 순회 (start, stop 지점의 Point는 위에서 Interpolation해서 처리했으므로 여기서 생략한다.)
            for (int index = startPos; index <= stopIndex; ++index)
            {
                if (minMargin < (resultTrace[index] - offsetLimitTrace[index]))
                {
                    minMargin = (resultTrace[index] - offsetLimitTrace[index]);
                    minMarginLevel = resultTrace[index];
                    minMarginFrequency = regionResultHolder.TraceStartFrequency + index * freqDelta;
                }
            }

            // stop 지점 자리에서 검사
            if (minMargin < stopMargin)
            {
                minMargin = stopMargin;
                minMarginLevel = stopMarginLevel;
                minMarginFrequency = regionResultHolder.StopFrequency;
            }

            // As above, only the margin and its level are written back.
            resultOffset.OffsetResultsMinMargin = minMargin;
            resultOffset.OffsetResultsMinMarginLevel = minMarginLevel;

            return minMarginFrequency;
        }
        #endregion

        #region private method

        /// <summary>
        /// Values within 1e-9 of each other count as equal, so an edge lying on the trace grid
        /// skips interpolation.
        /// </summary>
        private static bool AreEqual(double a, double b)
        {
            return SemMath.AreEqual(a, b);
        }
        #endregion
    }
}
