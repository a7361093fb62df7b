/*
 * Owns two float trace buffers, an acquisition buffer and an averaged trace, each sized to
 * MaxNumPoints. No memory is taken in the constructor. Instead the holder links its own observer
 * to a parent observer and sizes both segments when its observer raises AllocateArraySegments.
 */
using System;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    class SemTraceHolder : IArrayManager
    {
        private ArrayManagerObserver ArrManObserver { get; set; }

        int MaxNumPoints { get; set; }

        #region Locals on segmented memory
        /// <summary>
        /// Created empty here, so the properties never return null, even before allocation.
        /// </summary>
        private ArraySegmentEx<float> m_acqTraceBuffer = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_averagedTrace = new ArraySegmentEx<float>();
        #endregion

        public SemTraceHolder(IArrayManagerObserverImpl parentArrManObserver, int maxNumPoints)
        {
            MaxNumPoints = maxNumPoints;
            ArrManObserver = new ArrayManagerObserver();
            // Subscribed before linking to the parent, so the handler is already attached whenever
            // allocation is raised through the chain.
            this.ArrManObserver.AllocateArraySegments += new EventHandler(OnAllocateArraySegments);
            this.ArrManObserver.AddParentArrayManagerObserver(parentArrManObserver);
        }

        private void OnAllocateArraySegments(object sender, EventArgs args)
        {
            // The returned segment is not kept; callers keep reading the same instances through
            // the properties.
            this.AllocSegment(
                                AcqTraceBuffer, MaxNumPoints
                              );
            this.AllocSegment(
                                AveragedTrace, MaxNumPoints
                              );
        }

        public ArraySegmentEx<float> AcqTraceBuffer
        {
            get { return m_acqTraceBuffer; }
        }

        public ArraySegmentEx<float> AveragedTrace
        {
            get { return m_averagedTrace; }
        }

        protected ArraySegmentEx<T> AllocSegment<T>(ArraySegmentEx<T> segmentToAllocate, int size)
        {
            return this.ArrManObserver.AllocSegment(segmentToAllocate, size);
        }

        /// <summary>
        /// Lets the holder be attached to further parent observers after construction.
        /// </summary>
        public void AddParentArrayManagerObserver(IArrayManagerObserver parentArrManObserver)
        {
            this.ArrManObserver.AddParentArrayManagerObserver(parentArrManObserver);
        }
    }
}
