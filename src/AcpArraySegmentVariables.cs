/*
 * Holds the float trace buffers for an ACP measurement: six three-slot trace arrays and five
 * single segments. The constructor creates the arrays with empty slots and wraps each single
 * segment. The OnAllocateArraySegments override runs after the base handler, fills any empty slot,
 * then calls AllocSegment on every wrapper with a fixed capacity. Slot wrappers are created only
 * once, so later runs of the handler keep the same wrapper objects and allocate again through
 * them.
 */
using Agilent.SA.Instrument.Shared;

namespace Agilent.SA.MAC
{
    public class AcpArraySegmentVariables : ArrayManagementBase, IAcpArraySegmentVariables
    {
        /// <summary>
        /// Each of the six trace arrays has three slots that stay null until
        /// OnAllocateArraySegments fills them, so nothing should index them before that handler has
        /// run.
        /// </summary>
        public IArraySegmentExWrapper<float>[] LinAcquiredTraces { get; protected set; }
        public IArraySegmentExWrapper<float>[] LinSummedTraces { get; protected set; }
        public IArraySegmentExWrapper<float>[] LinAveragedTraces { get; protected set; }
        public IArraySegmentExWrapper<float>[] AveragedTraces { get; protected set; }
        public IArraySegmentExWrapper<float>[] RawDataTraces { get; protected set; }
        public IArraySegmentExWrapper<float>[] StoredAveragedTraces { get; protected set; }
        public IArraySegmentExWrapper<float> IqAcqData { get; protected set; }
        public IArraySegmentExWrapper<float> IqPowerData { get; protected set; }
        public IArraySegmentExWrapper<float> FilterInputTrace { get; protected set; }
        /// <summary>
        /// This segment alone has a public setter, so a caller can swap the wrapper, and the
        /// allocation handler then uses whichever wrapper is set at that time.
        /// </summary>
        public IArraySegmentExWrapper<float> EngineInputTrace { get; set; }
        public IArraySegmentExWrapper<float> ActualAveragedTrace { get; private set; }

        /// <summary>
        /// Passes null as the observer to the base constructor.
        /// </summary>
        public AcpArraySegmentVariables() : this(null)
        {
        }

        public AcpArraySegmentVariables(IArrayManagerObserverImpl arrayManagerObserver) : base(arrayManagerObserver)
        {
            // The length of 3 must match the loop bound in OnAllocateArraySegments: a longer array
            // would leave slots null, and a shorter one would throw IndexOutOfRangeException
            // there.
            LinAcquiredTraces = new IArraySegmentExWrapper<float>[3];
            LinSummedTraces = new IArraySegmentExWrapper<float>[3];
            LinAveragedTraces = new IArraySegmentExWrapper<float>[3];
            AveragedTraces = new IArraySegmentExWrapper<float>[3];
            RawDataTraces = new IArraySegmentExWrapper<float>[3];
            StoredAveragedTraces = new IArraySegmentExWrapper<float>[3];
            // The single segments get their wrappers here rather than in the handler, so these
            // properties are non-null right after construction.
            IqAcqData = new ArraySegmentExWrapper<float>(new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
            IqPowerData = new ArraySegmentExWrapper<float>(new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
            FilterInputTrace = new ArraySegmentExWrapper<float>(new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
            EngineInputTrace = new ArraySegmentExWrapper<float>(new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
            ActualAveragedTrace = new ArraySegmentExWrapper<float>(new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
        }

        protected override void OnAllocateArraySegments(object sender, System.EventArgs args)
        {
            // The base handler runs first, before any segment here is allocated.
            base.OnAllocateArraySegments(sender, args);
            for (int i = 0; i < 3; i++)
            {
                // Each null check creates a wrapper only on the first run, and later runs reuse
                // it.
                if (LinAcquiredTraces[i] == null)
                {
                    LinAcquiredTraces[i] = new ArraySegmentExWrapper<float>(new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
                }
                if (LinSummedTraces[i] == null)
                {
                    LinSummedTraces[i] = new ArraySegmentExWrapper<float>(new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
                }
                if (LinAveragedTraces[i] == null)
                {
                    LinAveragedTraces[i] = new ArraySegmentExWrapper<float>(new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
                }
                if (AveragedTraces[i] == null)
                {
                    AveragedTraces[i] = new ArraySegmentExWrapper<float>(new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
                }
                if (RawDataTraces[i] == null)
                {
                    RawDataTraces[i] = new ArraySegmentExWrapper<float>(new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
                }
                if (StoredAveragedTraces[i] == null)
                {
                    StoredAveragedTraces[i] = new ArraySegmentExWrapper<float>(new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
                }
                // Each trace gets a capacity of 20001 from AllocSegment and is then resized to 0,
                // so it starts empty.
                AllocSegment<float>(LinAcquiredTraces[i], 20001).Resize(0);
                AllocSegment<float>(LinSummedTraces[i], 20001).Resize(0);
                AllocSegment<float>(LinAveragedTraces[i], 20001).Resize(0);
                AllocSegment<float>(AveragedTraces[i], 20001).Resize(0);
                AllocSegment<float>(RawDataTraces[i], 20001).Resize(0);
                AllocSegment<float>(StoredAveragedTraces[i], 20001).Resize(0);
            }
            // The IQ buffers are instead resized to their full capacity of 16384 and 8192 values.
            AllocSegment<float>(IqAcqData, 16384).Resize(16384);
            AllocSegment<float>(IqPowerData, 8192).Resize(8192);
            AllocSegment<float>(FilterInputTrace, 20001).Resize(0);
            AllocSegment<float>(EngineInputTrace, 20001).Resize(0);
            AllocSegment<float>(ActualAveragedTrace, 20001).Resize(0);
        }
    }
}
