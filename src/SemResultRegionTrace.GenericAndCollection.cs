/*
 * Holds per-region result traces and frequency bounds, and looks up a trace value at a marker
 * frequency. The collection is sized once and filled by Initialize with one region entry per slot.
 * After that it is reset, copied and queried under a private lock, so SetStartStopNaN, CopyTrace
 * and CalcMarkerYValue do not interleave on one instance. A NaN StartFrequency marks a region as
 * having no valid span, and the lookup skips such a region.
 */
using System;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Bundles four traces of the same type with four frequency values; the traces are fixed at
    /// construction, while the frequencies can be reassigned at any time.
    /// </summary>
    public class SemResultRegionTrace<T>
    {
        private readonly T _resultTrace;
        private readonly T _calcOffsetLimitAbsTrace;
        private readonly T _calcOffsetLimitRelTrace;
        private readonly T _calcOffsetLimitTraceForMinMargin;

        public SemResultRegionTrace(T resultTrace,
            T calcOffsetLimitAbsTrace,
            T calcOffsetLimitRelTrace,
            T calcOffsetLimitTraceForMinMargin)
        {
            this._resultTrace = resultTrace;
            this._calcOffsetLimitAbsTrace = calcOffsetLimitAbsTrace;
            this._calcOffsetLimitRelTrace = calcOffsetLimitRelTrace;
            this._calcOffsetLimitTraceForMinMargin = calcOffsetLimitTraceForMinMargin;
        }

        public T ResultTrace
        {
            get { return this._resultTrace; }
        }

        public T CalcOffsetLimitAbsTrace
        {
            get { return this._calcOffsetLimitAbsTrace; }
        }

        public T CalcOffsetLimitRelTrace
        {
            get { return this._calcOffsetLimitRelTrace; }
        }

        public T CalcOffsetLimitTraceForMinMargin
        {
            get { return this._calcOffsetLimitTraceForMinMargin; }
        }

        public double StartFrequency { get; set; }
        public double StopFrequency { get; set; }
        public double TraceStartFrequency { get; set; }
        public double TraceStopFrequency { get; set; }
    }

    public class SemResultRegionTraceCollection
    {
        /// <summary>
        /// Guards the reset, copy and lookup loops; Initialize does not take it, so Initialize is
        /// not serialized with them.
        /// </summary>
        private readonly object _lockObject;

        public SemResultRegionTrace[] ResultRegionTraces { get; }

        public SemResultRegionTraceCollection(int maxCollectionSize)
        {
            _lockObject = new object();
            // Slots start out null, and every other method dereferences them, so Initialize has to
            // run before any of them.
            ResultRegionTraces = new SemResultRegionTrace[maxCollectionSize];
        }

        /// <summary>
        /// Fills every slot from the same index of each array, so each non-null array needs at
        /// least as many elements as the collection. resultTraces is required; any of the other
        /// three arrays may be null, and then every region gets null for that trace.
        /// </summary>
        public void Initialize(ArraySegmentEx<float>[] resultTraces,
            ArraySegmentEx<float>[] calcOffsetLimitAbsTraces,
            ArraySegmentEx<float>[] calcOffsetLimitRelTraces,
            ArraySegmentEx<float>[] calcOffsetLimitTraceForMinMargins)
        {
            for(int offsetIndex = 0; offsetIndex < this.ResultRegionTraces.Length; offsetIndex++)
                this.ResultRegionTraces[offsetIndex] = new SemResultRegionTrace(resultTraces[offsetIndex],
                    calcOffsetLimitAbsTraces == null ? null : calcOffsetLimitAbsTraces[offsetIndex],
                    calcOffsetLimitRelTraces == null ? null : calcOffsetLimitRelTraces[offsetIndex],
                    calcOffsetLimitTraceForMinMargins == null ? null : calcOffsetLimitTraceForMinMargins[offsetIndex]);
        }

        /// <summary>
        /// Marks all regions as empty; because CalcMarkerYValue skips a region whose StartFrequency
        /// is NaN, it returns NaN for any marker right after this call.
        /// </summary>
        public void SetStartStopNaN()
        {
            lock (_lockObject)
            {
                for (int offsetIndex = 0; offsetIndex < this.ResultRegionTraces.Length; offsetIndex++)
                {
                    SemResultRegionTrace offsetTrace = this.ResultRegionTraces[offsetIndex];

                    offsetTrace.StartFrequency = Double.NaN;
                    offsetTrace.StopFrequency = Double.NaN;
                    offsetTrace.TraceStartFrequency = Double.NaN;
                    offsetTrace.TraceStopFrequency = Double.NaN;
                }
            }
        }

        /// <summary>
        /// Copies only the result trace data and the four frequencies, not the limit traces. It
        /// indexes source by this collection's length, so source must be at least as long. A null
        /// source slot is skipped and leaves the destination slot unchanged. Only this collection's
        /// lock is taken, not the source's.
        /// </summary>
        public void CopyTrace(SemResultRegionTraceCollection source)
        {
            lock (_lockObject)
            {
                for (int offsetIndex = 0; offsetIndex < this.ResultRegionTraces.Length; offsetIndex++)
                {
                    SemResultRegionTrace sourceTrace = source.ResultRegionTraces[offsetIndex];
                    if (sourceTrace != null)
                    {
                        SemResultRegionTrace destTrace = this.ResultRegionTraces[offsetIndex];
                        destTrace.ResultTrace.CopyFrom(sourceTrace.ResultTrace);
                        destTrace.StartFrequency = sourceTrace.StartFrequency;
                        destTrace.StopFrequency = sourceTrace.StopFrequency;
                        destTrace.TraceStartFrequency = sourceTrace.TraceStartFrequency;
                        destTrace.TraceStopFrequency = sourceTrace.TraceStopFrequency;
                    }
                }
            }
        }

        /// <summary>
        /// Starts at NaN and keeps it when no region contains the marker.
        /// </summary>
        public double CalcMarkerYValue(double markerX)
        {
            double result = Double.NaN;

            lock (_lockObject)
            {
                // Walks from the last region down, so where regions overlap, the highest-index
                // region that yields an in-range point wins.
                for (int offsetIndex = this.ResultRegionTraces.Length - 1; offsetIndex >= 0; offsetIndex--)
                {
                    SemResultRegionTrace offsetTrace = this.ResultRegionTraces[offsetIndex];
                    if (!Double.IsNaN(offsetTrace.StartFrequency) && !(markerX < offsetTrace.StartFrequency) && !(markerX > offsetTrace.StopFrequency))
                    {
                        // Maps the marker linearly onto the trace's point grid and rounds to the
                        // nearest point. Example: a 1001-point trace from 1.000 GHz to 1.010 GHz
                        // with a marker at 1.005 GHz gives round(1000 * 5e6 / 1e7) = 500.
                        int index = (int)Math.Round(((offsetTrace.ResultTrace.Length - 1) * (markerX - offsetTrace.TraceStartFrequency)) / (offsetTrace.TraceStopFrequency - offsetTrace.TraceStartFrequency));
                        // An out-of-range index does not end the search; the loop goes on to
                        // lower-index regions.
                        if (index >= 0 && index <= (offsetTrace.ResultTrace.Length - 1))
                        {
                            result = offsetTrace.ResultTrace[index];
                            break;
                        }
                    }
                }
            }

            return result;
        }
    }
}
