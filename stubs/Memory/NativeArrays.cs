// Stand-in for the analyzer platform's native-memory arrays (Keysight.NativeMemory.Arrays): pinned managed arrays.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Agilent.Common.MemoryManager;

namespace Keysight.NativeMemory.Arrays
{
    /// <summary>
    /// A fixed-address array: a managed array pinned for the object's lifetime, so AsPointer/Handle stay valid
    /// until Resize or Dispose. It crosses to another process by value, pinned anew there.
    /// </summary>
    [Serializable]
    public class NativeArray<T> : IEnumerable<T>, IDisposable where T : unmanaged
    {
        T[] _data;
        [NonSerialized]
        GCHandle _pin;

        /// <summary>Which array this is: a copy made to cross to another process keeps it, and equals the array.</summary>
        readonly long _identity = System.Threading.Interlocked.Increment(ref s_lastIdentity);
        static long s_lastIdentity;

        [System.Runtime.Serialization.OnDeserialized]
        void Pin(System.Runtime.Serialization.StreamingContext context)
        {
            _pin = GCHandle.Alloc(_data, GCHandleType.Pinned);
        }

        public override bool Equals(object obj)
        {
            NativeArray<T> other = obj as NativeArray<T>;
            return other != null && other._identity == _identity;
        }

        public override int GetHashCode()
        {
            return _identity.GetHashCode();
        }

        public NativeArray(int length)
        {
            Allocate(length);
        }

        void Allocate(int length)
        {
            if (length < 0)
                throw new ArgumentOutOfRangeException(nameof(length));
            _data = new T[length];
            _pin = GCHandle.Alloc(_data, GCHandleType.Pinned);
        }

        void Release()
        {
            if (_pin.IsAllocated)
                _pin.Free();
        }

        public int Length => _data == null ? 0 : _data.Length;

        /// <summary>Address of element 0, or zero after Dispose.</summary>
        public IntPtr Handle => _pin.IsAllocated ? _pin.AddrOfPinnedObject() : IntPtr.Zero;

        /// <summary>The managed array behind the native view.</summary>
        public T[] Data => _data;

        public T this[int index]
        {
            get { return _data[index]; }
            set { _data[index] = value; }
        }

        public T At(int index)
        {
            return _data[index];
        }

        /// <summary>Writes value at index and returns it.</summary>
        public T At(int index, T value)
        {
            _data[index] = value;
            return value;
        }

        /// <summary>Gives the array length elements; the contents that fit are kept.</summary>
        public void Resize(int length)
        {
            if (_data != null && length == _data.Length)
                return;
            T[] old = _data;
            Release();
            Allocate(length);
            if (old != null)
                Array.Copy(old, _data, Math.Min(old.Length, length));
        }

        public void Clear()
        {
            Array.Clear(_data, 0, _data.Length);
        }

        /// <summary>Copies count elements from sourceIndex into destination at destinationIndex.</summary>
        public void CopyTo(T[] destination, int sourceIndex, int destinationIndex, int count)
        {
            Array.Copy(_data, sourceIndex, destination, destinationIndex, count);
        }

        public T[] ToArray()
        {
            return (T[])_data.Clone();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)_data).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            Release();
            _data = new T[0];
            GC.SuppressFinalize(this);
        }

        ~NativeArray()
        {
            Release();
        }
    }

    /// <summary>Native array of float.</summary>
    [Serializable]
    public class SingleArray : NativeArray<float>
    {
        public SingleArray(int length) : base(length)
        {
        }

        public unsafe float* AsPointer()
        {
            return (float*)Handle;
        }
    }

    /// <summary>Native array of double.</summary>
    [Serializable]
    public class DoubleArray : NativeArray<double>
    {
        public DoubleArray(int length) : base(length)
        {
        }
    }

    /// <summary>Indexed double access to some array (named by src only through an alias).</summary>
    public abstract class ArrayInterfaceDouble
    {
        public abstract int Length { get; }
        public abstract double this[int index] { get; set; }
    }

    /// <summary>
    /// Copies between native arrays, managed arrays and segments. When a copy does not fit the destination,
    /// doThrow makes it throw; otherwise a native destination grows to fit and an array destination takes
    /// what fits.
    /// </summary>
    public static class NativeArray
    {
        static int Fit<T>(NativeArray<T> array, int index, int count, bool doThrow) where T : unmanaged
        {
            if (array.Length < index + count)
            {
                if (doThrow)
                    throw new ArgumentOutOfRangeException(nameof(count), "Copy exceeds the native array's length.");
                array.Resize(index + count);
            }
            return count;
        }

        static int Fit<T>(T[] array, int index, int count, bool doThrow)
        {
            if (array.Length < index + count)
            {
                if (doThrow)
                    throw new ArgumentOutOfRangeException(nameof(count), "Copy exceeds the array's length.");
                return Math.Max(0, array.Length - index);
            }
            return count;
        }

        /// <summary>Copies count elements of source from sourceIndex into destination at destinationIndex.</summary>
        public static void CopyFrom<T>(NativeArray<T> destination, T[] source, int sourceIndex, int destinationIndex, int count, bool doThrow = false) where T : unmanaged
        {
            count = Fit(destination, destinationIndex, count, doThrow);
            Array.Copy(source, sourceIndex, destination.Data, destinationIndex, count);
        }

        public static void CopyFrom<T>(NativeArray<T> destination, IArraySegmentEx<T> source) where T : unmanaged
        {
            CopyFrom(destination, source.InnerArray(), source.InnerLowerBound, 0, source.Length);
        }

        public static void CopyFrom<T>(NativeArray<T> destination, T[] source) where T : unmanaged
        {
            CopyFrom(destination, source, 0, 0, source.Length);
        }

        public static void CopyFrom<T>(NativeArray<T> destination, NativeArray<T> source) where T : unmanaged
        {
            CopyFrom(destination, source.Data, 0, 0, source.Length);
        }

        /// <summary>Copies count elements of source from sourceIndex into destination at destinationIndex.</summary>
        public static void CopyTo<T>(NativeArray<T> source, T[] destination, int sourceIndex, int destinationIndex, int count, bool doThrow = false) where T : unmanaged
        {
            count = Fit(destination, destinationIndex, count, doThrow);
            Array.Copy(source.Data, sourceIndex, destination, destinationIndex, count);
        }

        public static void CopyTo<T>(NativeArray<T> source, NativeArray<T> destination, int sourceIndex, int destinationIndex, int count, bool doThrow = false) where T : unmanaged
        {
            count = Fit(destination, destinationIndex, count, doThrow);
            Array.Copy(source.Data, sourceIndex, destination.Data, destinationIndex, count);
        }

        public static void CopyTo<T>(NativeArray<T> source, ArraySegmentEx<T> destination, int sourceIndex, int destinationIndex, int count, bool doThrow = false) where T : unmanaged
        {
            bool grow = destination.MaxLength < destinationIndex + count;
            if (grow && doThrow)
                throw new ArgumentOutOfRangeException(nameof(count), "Copy exceeds the segment's MaxLength.");
            destination.CopyFrom(source.Data, sourceIndex, destinationIndex, count, grow);
        }

        /// <summary>Copies all of source to the start of destination, which grows to fit.</summary>
        public static void CopyTo<T>(NativeArray<T> source, NativeArray<T> destination) where T : unmanaged
        {
            CopyTo(source, destination, 0, 0, source.Length);
        }

        /// <summary>Copies all of source (or what fits) to the start of destination.</summary>
        public static void CopyTo<T>(NativeArray<T> source, T[] destination) where T : unmanaged
        {
            CopyTo(source, destination, 0, 0, source.Length);
        }

        public static unsafe float* AsPointer(NativeArray<float> array)
        {
            return (float*)array.Handle;
        }

        /// <summary>Mean of count elements from start.</summary>
        public static double Mean(NativeArray<float> array, int start, int count)
        {
            if (count <= 0)
                return 0.0;
            double sum = 0.0;
            float[] data = array.Data;
            for (int i = start; i < start + count; i++)
                sum += data[i];
            return sum / count;
        }
    }
}

namespace Agilent.Common.MemoryManager
{
    /// <summary>A plain fixed-length array with indexed access.</summary>
    public class SpannedArray<T>
    {
        readonly T[] _data;

        public SpannedArray(int length)
        {
            _data = new T[length];
        }

        public int Length => _data.Length;

        public T this[int index]
        {
            get { return _data[index]; }
            set { _data[index] = value; }
        }

        public void Clear()
        {
            Array.Clear(_data, 0, _data.Length);
        }
    }

    /// <summary>Double access to a float segment, for correction routines that work in double.</summary>
    public class ArraySegmentFloatAdapter : Keysight.NativeMemory.Arrays.ArrayInterfaceDouble
    {
        readonly IArraySegmentEx<float> _segment;

        public ArraySegmentFloatAdapter(IArraySegmentEx<float> segment)
        {
            _segment = segment;
        }

        public override int Length => _segment.Length;

        public override double this[int index]
        {
            get { return _segment[index]; }
            set { _segment[index] = (float)value; }
        }
    }

    /// <summary>Double access to a double segment.</summary>
    public class ArraySegmentDoubleAdapter : Keysight.NativeMemory.Arrays.ArrayInterfaceDouble
    {
        readonly IArraySegmentEx<double> _segment;

        public ArraySegmentDoubleAdapter(IArraySegmentEx<double> segment)
        {
            _segment = segment;
        }

        public override int Length => _segment.Length;

        public override double this[int index]
        {
            get { return _segment[index]; }
            set { _segment[index] = value; }
        }
    }

    /// <summary>Double access to a double[].</summary>
    public class DoubleArrayAdapter : Keysight.NativeMemory.Arrays.ArrayInterfaceDouble
    {
        readonly double[] _array;

        public DoubleArrayAdapter(double[] array)
        {
            _array = array;
        }

        public override int Length => _array.Length;

        public override double this[int index]
        {
            get { return _array[index]; }
            set { _array[index] = value; }
        }
    }
}
