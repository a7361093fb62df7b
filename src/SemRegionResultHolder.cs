/*
 * Groups the result trace and three computed offset limit traces (absolute, relative, and one for
 * minimum margin) for one region with scalar results. These are the integrated level, PSD, minimum
 * margin with its level and frequency, and the region and trace start and stop frequencies.
 */
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    public class SemRegionResultHolder
    {
        private readonly ArraySegmentEx<float> m_resultTrace;
        private readonly ArraySegmentEx<float> m_calcOffsetLimitAbsTrace;
        private readonly ArraySegmentEx<float> m_calcOffsetLimitRelTrace;
        private readonly ArraySegmentEx<float> m_calcOffsetLimitTraceForMinMargin;

        
        /// <summary>
        /// The four traces are kept as passed, without checks, and the holder offers no way to
        /// replace them afterwards.
        /// </summary>
        public SemRegionResultHolder(ArraySegmentEx<float> resultTrace, ArraySegmentEx<float> calcOffsetLimitAbsTrace, ArraySegmentEx<float> calcOffsetLimitRelTrace, ArraySegmentEx<float> calcOffsetLimitTraceForMinMargin)
        {
            m_resultTrace = resultTrace;
            m_calcOffsetLimitAbsTrace = calcOffsetLimitAbsTrace;
            m_calcOffsetLimitRelTrace = calcOffsetLimitRelTrace;
            m_calcOffsetLimitTraceForMinMargin = calcOffsetLimitTraceForMinMargin;
        }


        public ArraySegmentEx<float> ResultTrace
        {
            get { return m_resultTrace; }
        }

        public ArraySegmentEx<float> CalcOffsetLimitAbsTrace { get { return m_calcOffsetLimitAbsTrace; } }

        public ArraySegmentEx<float> CalcOffsetLimitRelTrace { get { return m_calcOffsetLimitRelTrace; } }
        public ArraySegmentEx<float> CalcOffsetLimitTraceForMinMargin { get { return m_calcOffsetLimitTraceForMinMargin; } }

        /// <summary>
        /// Scalar results are plain settable values with no validation; they read 0 until something
        /// assigns them.
        /// </summary>
        public double OffsetResultsIntegLevel { get; set; }
        public double OffsetResultsPSD { get; set; }
        
        public double OffsetResultsMinMargin { get; set; }
        public double OffsetResultsMinMarginLevel { get; set; }
        public double OffsetResultsMinMarginFrequency { get; set; }
        
        /// <summary>
        /// Region edges and trace edges are held in separate properties.
        /// </summary>
        public double StartFrequency { get; set; }
        public double StopFrequency { get; set; }
        public double TraceStartFrequency { get; set; }
        public double TraceStopFrequency { get; set; }

    }
}
