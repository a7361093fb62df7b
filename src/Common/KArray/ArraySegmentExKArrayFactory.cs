/*
 * Concrete factory for segment-backed storage: each typed Create method wraps the given float or
 * double ArraySegmentEx in its matching internal KArray adapter.
 */
using Agilent.Common.MemoryManager;

namespace Common.KArray
{
    public class ArraySegmentExKArrayFactory : KArrayFactory<ArraySegmentEx<float>, ArraySegmentEx<double>>
    {
        public override KArrayFloat CreateFloatArray(ArraySegmentEx<float> innerArray)
        {
            return new ArraySegmentExKArrayFloat(innerArray);
        }

        public override KArrayDouble CreateDoubleArray(ArraySegmentEx<double> innerArray)
        {
            return new ArraySegmentExKArrayDouble(innerArray);
        }
    }
}
