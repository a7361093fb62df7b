/*
 * Backs KArrayFloat and KArrayDouble with plain .NET arrays, and provides a factory that wraps or
 * allocates float[] storage. Indexing and copies cast InnerArray back to the array type and use it
 * directly, with no offset.
 */
using System;

namespace Shared.SA.KArray
{
    public class NativeKArrayFloat : KArrayFloat
    {
        public NativeKArrayFloat(float[] innerArray) : base(innerArray)
        {
        }

        public override float this[int index]
        {
            get
            {
                var array = (float[])InnerArray;
                return array[index];
            }
            set
            {
                var array = (float[])InnerArray;
                array[index] = value;
            }
        }

        public override void CopyTo(int sourceIndex, float[] destinationArray, int destinationIndex, int length)
        {
            var array = (float[])InnerArray;
            Array.Copy(array, sourceIndex, destinationArray, destinationIndex, length);
        }

        public override void CopyTo(int sourceIndex, KArrayFloat array, int arrayIndex, int length)
        {
            var source = (float[])InnerArray;
            // The destination must also wrap a float[]; a segment-backed KArrayFloat makes the
            // cast throw InvalidCastException.
            var destination = (float[])array.InnerArray;
            Array.Copy(source, sourceIndex, destination, arrayIndex, length);
        }

        public override void Resize(int count)
        {
            // Resize keeps no data. A different count swaps in a new zero-filled array, so going
            // from 1024 to 2048 drops all 1024 values, while the same count keeps the existing
            // array. Any other reference to the old array keeps pointing at the old array.
            if (InnerArray.Count != count)
            {
                InnerArray = new float[count];
            }
        }
    }

    internal class NativeKArrayDouble : KArrayDouble
    {
        public NativeKArrayDouble(double[] innerArray) : base(innerArray)
        {
        }

        public override double this[int index]
        {
            get
            {
                var array = (double[])InnerArray;
                return array[index];
            }
            set
            {
                var array = (double[])InnerArray;
                array[index] = value;
            }
        }

        public override void CopyTo(int sourceIndex, double[] destinationArray, int destinationIndex, int length)
        {
            var array = (double[])InnerArray;
            Array.Copy(array, sourceIndex, destinationArray, destinationIndex, length);
        }

        public override void CopyTo(int sourceIndex, KArrayDouble array, int arrayIndex, int length)
        {
            var source = (double[])InnerArray;
            // The destination must also wrap a double[], or the cast throws InvalidCastException.
            var destination = (double[])array.InnerArray;
            Array.Copy(source, sourceIndex, destination, arrayIndex, length);
        }

        public override void Resize(int count)
        {
            // As in the float version, any size change discards the contents.
            if (InnerArray.Count != count)
            {
                InnerArray = new double[count];
            }
        }
    }

    public class NativeKArrayFactory : KArrayFactory<float[], double[]>
    {
        public override KArrayFloat WrapFloatArray(float[] innerArray)
        {
            return new NativeKArrayFloat(innerArray);
        }

        public override KArrayFloat AllocFloatArray(int size)
        {
            // The new array starts zero-filled, as every new .NET array does.
            return WrapFloatArray(new float[size]);
        }
    }
}
