/*
 * Float counterpart of the double segment adapter. The indexer, CopyTo and Resize cast InnerArray
 * back to ArraySegmentEx<float>, so these members only work on segment-backed instances.
 */
using Agilent.Common.MemoryManager;

namespace Common.KArray
{
    internal class ArraySegmentExKArrayFloat : KArrayFloat
    {
        public ArraySegmentExKArrayFloat(ArraySegmentEx<float> innerArray) :
            base(innerArray)
        {
        }

        public override float this[int index]
        {
            get
            {
                ArraySegmentEx<float> segment = (ArraySegmentEx<float>)InnerArray;
                // Reads go straight to the backing array at InnerLowerBound + index; e.g. lower
                // bound 50 and index 2 reach backing element 52.
                return segment.InnerArray()[segment.InnerLowerBound + index];
            }
            set
            {
                ArraySegmentEx<float> segment = (ArraySegmentEx<float>)InnerArray;
                segment.InnerArray()[segment.InnerLowerBound + index] = value;
            }
        }

        public override void CopyTo(KArrayFloat array, int arrayIndex, int length)
        {
            ArraySegmentEx<float> src = (ArraySegmentEx<float>)InnerArray;
            ArraySegmentEx<float> dst = (ArraySegmentEx<float>)array.InnerArray;
            // The destination KArrayFloat must also wrap an ArraySegmentEx<float>, or the cast
            // throws InvalidCastException; the offsets passed are 0 and arrayIndex.
            src.CopyTo(dst, 0, arrayIndex, length);
        }

        public override void Resize(int count)
        {
            var segment = (ArraySegmentEx<float>)InnerArray;
            segment.Resize(count);
        }
    }
}
