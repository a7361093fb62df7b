/*
 * Steps an enum value to the next or previous value in the order Enum.GetValues returns, wrapping
 * at either end. Audio uses these to step its gain setting up or down during autorange.
 */
using System;

namespace Agilent.SA.MAC
{
    public static class Extensions
    {
        public static T Next<T>(this T src) where T : struct
        {
            if (!typeof(T).IsEnum)
                throw new ArgumentException(String.Format("Argument {0} is not an Enum", typeof(T).FullName));

            var Arr = (T[])Enum.GetValues(src.GetType());
            // For values [A, B, C], Next(C) gives index 3, which equals the length and wraps to A.
            // Previous(A) gives index -1 and wraps to C.
            var Index = Array.IndexOf(Arr, src) + 1;
            return Arr.Length == Index ? Arr[0] : Arr[Index];
        }

        public static T Previous<T>(this T src) where T : struct
        {
            if (!typeof(T).IsEnum)
                throw new ArgumentException(String.Format("Argument {0} is not an Enum", typeof(T).FullName));

            var Arr = (T[])Enum.GetValues(src.GetType());
            var Index = Array.IndexOf(Arr, src) - 1;
            return Index == -1 ? Arr[Arr.Length - 1] : Arr[Index];
        }
    }
}
