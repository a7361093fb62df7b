/*
 * Bundles four float traces for one SEM region: the measured result and three offset-limit traces.
 * It also holds the requested start and stop frequencies and the frequencies the trace points
 * span. The arrays are supplied by the caller and never replaced. InitTraceArray resizes all four
 * together and fills them with starting levels.
 */
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// SEM Region result들을 holding.
    /// </summary>
    public class SemResultRegionTrace
    {
        private readonly ArraySegmentEx<float> m_resultTrace;
        private readonly ArraySegmentEx<float> m_calcOffsetLimitAbsTrace;
        private readonly ArraySegmentEx<float> m_calcOffsetLimitRelTrace;
        private readonly ArraySegmentEx<float> m_calcOffsetLimitTraceForMinMargin;

        public SemResultRegionTrace(ArraySegmentEx<float> resultTrace, ArraySegmentEx<float> calcOffsetLimitAbsTrace, ArraySegmentEx<float> calcOffsetLimitRelTrace, ArraySegmentEx<float> calcOffsetLimitTraceForMinMargin)
        {
            m_resultTrace = resultTrace;
            m_calcOffsetLimitAbsTrace = calcOffsetLimitAbsTrace;
            m_calcOffsetLimitRelTrace = calcOffsetLimitRelTrace;
            m_calcOffsetLimitTraceForMinMargin = calcOffsetLimitTraceForMinMargin;
        }

        public ArraySegmentEx<float> ResultTrace { get { return m_resultTrace; } }
        public ArraySegmentEx<float> CalcOffsetLimitAbsTrace { get { return m_calcOffsetLimitAbsTrace; } }
        public ArraySegmentEx<float> CalcOffsetLimitRelTrace { get { return m_calcOffsetLimitRelTrace; } }
        public ArraySegmentEx<float> CalcOffsetLimitTraceForMinMargin { get { return m_calcOffsetLimitTraceForMinMargin; } }


        /// <summary>
        /// StartFrequency and StopFrequency are the region edges to check. The two Trace
        /// frequencies belong to the first and last points, which CalcMinMargin treats as evenly
        /// spaced.
        /// </summary>
        public double StartFrequency { get; set; }
        public double StopFrequency { get; set; }
        public double TraceStartFrequency { get; set; }
        public double TraceStopFrequency { get; set; }

        public void InitTraceArray(int traceLength)
        {
            ResultTrace.Resize(traceLength);
            CalcOffsetLimitAbsTrace.Resize(traceLength);
            CalcOffsetLimitRelTrace.Resize(traceLength);
            CalcOffsetLimitTraceForMinMargin.Resize(traceLength);

            // Results start at -200 and limits at 500, so before real data arrives trace minus
            // limit is -700 at every point.
            for (int i = 0; i < ResultTrace.Length; i++)
            {
                ResultTrace[i] = -200;
                CalcOffsetLimitAbsTrace[i] = 500;
                CalcOffsetLimitRelTrace[i] = 500;
                CalcOffsetLimitTraceForMinMargin[i] = 500;
            }
        }
    }
}
