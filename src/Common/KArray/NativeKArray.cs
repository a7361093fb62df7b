/*
 * Supplies KArrayFloat backed by a plain float array. The factory creates only float arrays;
 * asking it for double arrays throws NotSupportedException.
 */
using System;

namespace Common.KArray
{
    public class NativeKArrayFactory : KArrayFactory<Single[], Double[]>
    {
        public override KArrayFloat CreateFloatArray(Single[] innerArray)
        {
            return new NativeKArrayFloat(innerArray);
        }

        public override KArrayDouble CreateDoubleArray(Double[] innerArray)
        {
            throw new NotSupportedException();
        }
    }

    public class NativeKArrayFloat : KArrayFloat
    {
        public NativeKArrayFloat(Single[] innerArray)
            : base(innerArray)
        {
        }

        public override float this[int index]
        {
            get
            {
                // Direct array access; the cast throws InvalidCastException if the wrapped list is
                // not a float array.
                var ia = (Single[])InnerArray;
                return ia[index];
            }
            set
            {
                var ia = (Single[])InnerArray;
                ia[index] = value;
            }
        }

        public override void CopyTo(KArrayFloat array, int arrayIndex, int length)
        {
            var innerSrc = (Single[])InnerArray;
            var innerDest = (Single[])array.InnerArray;
            // Copies from source index 0; the target must also wrap a float array with room for
            // length items from arrayIndex.
            Array.Copy(innerSrc, 0, innerDest, arrayIndex, length);
        }

        public override void Resize(int count)
        {
            // Same size keeps current data; a different size swaps in a new zero-filled array and
            // drops the old values.
            if (InnerArray.Count != count)
                InnerArray = new Single[count];
        }
    }

}
