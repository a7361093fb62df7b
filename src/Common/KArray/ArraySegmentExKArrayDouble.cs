/*
 * Adapts an ArraySegmentEx<double> to the KArrayDouble base. The indexer, CopyTo and Resize cast
 * the stored InnerArray back to the segment type and act on it, so the wrapped list must stay an
 * ArraySegmentEx<double>.
 */
using Agilent.Common.MemoryManager;

namespace Common.KArray
{
    internal class ArraySegmentExKArrayDouble : KArrayDouble
    {
        public ArraySegmentExKArrayDouble(ArraySegmentEx<double> innerArray)
            : base(innerArray)
        {
        }

        public override double this[int index]
        {
            get
            {
                var segment = (ArraySegmentEx<double>)InnerArray;
                // Index 0 maps to InnerLowerBound in the shared backing array; e.g. lower bound
                // 100 and index 3 reach backing element 103.
                return segment.InnerArray()[segment.InnerLowerBound + index];
            }
            set
            {
                var segment = (ArraySegmentEx<double>)InnerArray;
                segment.InnerArray()[segment.InnerLowerBound + index] = value;
            }
        }

        public override void CopyTo(KArrayDouble array, int arrayIndex, int length)
        {
            ArraySegmentEx<double> src = (ArraySegmentEx<double>)InnerArray;
            ArraySegmentEx<double> dst = (ArraySegmentEx<double>)array.InnerArray;
            // The destination must also wrap an ArraySegmentEx<double>, or the cast throws
            // InvalidCastException; the call passes 0 and arrayIndex as the offsets.
            src.CopyTo(dst, 0, arrayIndex, length);
        }

        public override void Resize(int count)
        {
            var segment = (ArraySegmentEx<double>)InnerArray;
            segment.Resize(count);
        }
    }
}
