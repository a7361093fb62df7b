/*
 * Creates KArrayFloat wrappers over ArraySegmentEx<float> segments. Their storage comes from an
 * IArrayManagerObserverImpl, and the factory passes that observer on to every wrapper it builds.
 */
using Agilent.Common.MemoryManager;
using Agilent.SA.MAC;
using Shared.SA.KArray;

namespace Shared.SA
{
    internal class ArraySegmentExKArrayFactory : KArrayFactory<ArraySegmentEx<float>, ArraySegmentEx<double>>
    {
        private readonly IArrayManagerObserverImpl _arrayManagerObserver;

        public ArraySegmentExKArrayFactory(IArrayManagerObserverImpl arrayManagerObserver)
        {
            _arrayManagerObserver = arrayManagerObserver;
        }

        public override KArrayFloat WrapFloatArray(ArraySegmentEx<float> innerArray)
        {
            return new ArraySegmentExKArrayFloat(innerArray, _arrayManagerObserver);
        }

        public override KArrayFloat AllocFloatArray(int size)
        {
            var segment = new ArraySegmentEx<float>();
            // The segment is allocated before it is wrapped, because the wrapper reads its
            // MaxLength in the constructor and reuses that size whenever the observer reallocates.
            _arrayManagerObserver.AllocSegment<float>(segment, size);
            return WrapFloatArray(segment);
        }
    }
}
