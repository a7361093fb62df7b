// Stand-in for the analyzer platform's native-array helper (Agilent.SA.Utils.ArrayUtil): allocation and release
// of the memory manager's SingleArray.
using Keysight.NativeMemory.Arrays;

namespace Agilent.SA.Utils
{
    public static class ArrayUtil
    {
        /// <summary>Returns an array of the given length: a new one for null, else the same one resized.</summary>
        public static SingleArray Allocate(SingleArray array, int length)
        {
            if (array == null)
            {
                return new SingleArray(length);
            }
            if (array.Length != length)
            {
                array.Resize(length);
            }
            return array;
        }

        /// <summary>Frees the array and clears the reference.</summary>
        public static void Release(ref SingleArray array)
        {
            if (array != null)
            {
                array.Dispose();
                array = null;
            }
        }
    }
}
