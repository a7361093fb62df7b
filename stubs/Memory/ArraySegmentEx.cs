// Stand-in for the analyzer platform's memory manager (Agilent.Common.MemoryManager): array segments on managed arrays.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Agilent.Common.MemoryManager
{
    /// <summary>A window on a backing array, as handed out by an ArrayManager.</summary>
    public interface IArraySegmentEx<T> : IEnumerable<T>
    {
        T this[int index] { get; set; }
        int Length { get; }
        int Count { get; }
        int MaxLength { get; }
        int InnerLowerBound { get; }
        int InnerUpperBound { get; }
        T[] InnerArray();
        void Resize(int length);
        void CopyTo<M>(IArraySegmentEx<M> destination);
        void CopyTo<M>(IArraySegmentEx<M> destination, int destinationIndex);
    }

    /// <summary>Platform view of a wrapped segment (the MAC's own wrapper derives from it).</summary>
    public interface IArraySegmentExWrapper<T> : IArraySegmentEx<T>
    {
        ArraySegmentEx<T> InnerObject { get; }
        bool KeepAlive { get; set; }
        void Clear();
    }

    /// <summary>Element conversion between the numeric types that segments hold.</summary>
    internal static class ElementConverter<TFrom, TTo>
    {
        public static readonly Func<TFrom, TTo> Convert = Build();

        static Func<TFrom, TTo> Build()
        {
            ParameterExpression p = Expression.Parameter(typeof(TFrom), "x");
            return Expression.Lambda<Func<TFrom, TTo>>(Expression.Convert(p, typeof(TTo)), p).Compile();
        }
    }

    internal static class SegmentCopy
    {
        /// <summary>Copies count elements between arrays, converting the element type when the types differ.</summary>
        public static void Copy<TFrom, TTo>(TFrom[] source, int sourceIndex, TTo[] destination, int destinationIndex, int count)
        {
            if (count <= 0)
                return;
            if (typeof(TFrom) == typeof(TTo))
            {
                Array.Copy(source, sourceIndex, destination, destinationIndex, count);
                return;
            }
            Func<TFrom, TTo> convert = ElementConverter<TFrom, TTo>.Convert;
            for (int i = 0; i < count; i++)
                destination[destinationIndex + i] = convert(source[sourceIndex + i]);
        }
    }

    /// <summary>
    /// A window of MaxLength elements on a backing array, starting at InnerLowerBound; Length elements are in use.
    /// A segment gets its window from ArrayManager.AllocSegment. Resizing past MaxLength moves the segment onto
    /// an array of its own (the old contents are kept).
    /// </summary>
    [Serializable]
    public class ArraySegmentEx<T> : IArraySegmentEx<T>, IList<T>
    {
        T[] _array = new T[0];
        int _lower;
        int _length;
        int _max;

        [NonSerialized]
        internal object Owner;

        /// <summary>Which segment this is: a copy made to cross to another process keeps it, and equals the segment.</summary>
        readonly long _identity = System.Threading.Interlocked.Increment(ref s_lastIdentity);
        static long s_lastIdentity;

        public ArraySegmentEx()
        {
        }

        public override bool Equals(object obj)
        {
            ArraySegmentEx<T> other = obj as ArraySegmentEx<T>;
            return other != null && other._identity == _identity;
        }

        public override int GetHashCode()
        {
            return _identity.GetHashCode();
        }

        /// <summary>A segment over the whole of the given array.</summary>
        public ArraySegmentEx(T[] array)
        {
            Attach(array, 0, array.Length, null);
        }

        internal void Attach(T[] array, int lower, int maxLength, object owner)
        {
            _array = array;
            _lower = lower;
            _max = maxLength;
            _length = maxLength;
            Owner = owner;
        }

        internal void Detach()
        {
            Attach(new T[0], 0, 0, null);
        }

        public int Length => _length;

        public int Count => _length;

        public int MaxLength => _max;

        public int InnerLowerBound => _lower;

        /// <summary>One past the last element in use, in backing-array indices.</summary>
        public int InnerUpperBound => _lower + _length;

        public bool KeepAlive { get; set; }

        public bool IsReadOnly => false;

        public T[] InnerArray()
        {
            return _array;
        }

        /// <summary>The elements in use as a plain array: the backing array itself when the window covers it exactly.</summary>
        public T[] StdArray => _lower == 0 && _length == _array.Length ? _array : ToArray();

        public T this[int index]
        {
            get
            {
                CheckIndex(index);
                return _array[_lower + index];
            }
            set
            {
                CheckIndex(index);
                _array[_lower + index] = value;
            }
        }

        void CheckIndex(int index)
        {
            if (index < 0 || index >= _max)
                throw new IndexOutOfRangeException("Index " + index + " is outside the segment (MaxLength " + _max + ").");
        }

        public void Resize(int length)
        {
            if (length < 0)
                throw new ArgumentOutOfRangeException(nameof(length));
            if (length > _max)
            {
                T[] grown = new T[length];
                Array.Copy(_array, _lower, grown, 0, _length);
                Attach(grown, 0, length, null);
            }
            _length = length;
        }

        /// <summary>Sets every element in use to zero.</summary>
        public void Clear()
        {
            Array.Clear(_array, _lower, _length);
        }

        public T[] ToArray()
        {
            T[] result = new T[_length];
            Array.Copy(_array, _lower, result, 0, _length);
            return result;
        }

        /// <summary>A segment sharing this one's backing array, starting at start.</summary>
        public ArraySegmentEx<T> GetSubArray(int start, int length)
        {
            if (start < 0 || length < 0 || start + length > _max)
                throw new ArgumentOutOfRangeException(nameof(start));
            ArraySegmentEx<T> sub = new ArraySegmentEx<T>();
            sub.Attach(_array, _lower + start, length, null);
            return sub;
        }

        void EnsureLength(int length, bool resize)
        {
            if (resize)
                Resize(length);
            else if (length > _max)
                throw new ArgumentOutOfRangeException(nameof(length), "Copy exceeds the segment's MaxLength " + _max + ".");
        }

        // ----- copies into this segment -----

        public void CopyFrom<M>(M[] source, int sourceIndex, int destinationIndex, int count, bool resize = false)
        {
            EnsureLength(destinationIndex + count, resize);
            SegmentCopy.Copy(source, sourceIndex, _array, _lower + destinationIndex, count);
        }

        public void CopyFrom<M>(IArraySegmentEx<M> source, int sourceIndex, int destinationIndex, int count, bool resize = false)
        {
            EnsureLength(destinationIndex + count, resize);
            SegmentCopy.Copy(source.InnerArray(), source.InnerLowerBound + sourceIndex, _array, _lower + destinationIndex, count);
        }

        /// <summary>Copies from an array of any numeric element type.</summary>
        public void CopyFrom(Array source, int sourceIndex, int destinationIndex, int count, bool resize = false)
        {
            switch (source)
            {
                case T[] same: CopyFrom(same, sourceIndex, destinationIndex, count, resize); return;
                case float[] f: CopyFrom(f, sourceIndex, destinationIndex, count, resize); return;
                case double[] d: CopyFrom(d, sourceIndex, destinationIndex, count, resize); return;
                case int[] i: CopyFrom(i, sourceIndex, destinationIndex, count, resize); return;
                case short[] sh: CopyFrom(sh, sourceIndex, destinationIndex, count, resize); return;
                case byte[] b: CopyFrom(b, sourceIndex, destinationIndex, count, resize); return;
            }
            EnsureLength(destinationIndex + count, resize);
            for (int k = 0; k < count; k++)
                _array[_lower + destinationIndex + k] = (T)System.Convert.ChangeType(source.GetValue(sourceIndex + k), typeof(T));
        }

        /// <summary>Copies all of source and resizes this segment to its length.</summary>
        public void CopyFrom<M>(M[] source)
        {
            CopyFrom(source, 0, 0, source.Length, true);
        }

        /// <summary>Copies all of source into this segment at destinationIndex.</summary>
        public void CopyFrom<M>(IArraySegmentEx<M> source, int destinationIndex)
        {
            CopyFrom(source, 0, destinationIndex, source.Length, false);
        }

        /// <summary>Copies all of source into this segment at destinationIndex.</summary>
        public void CopyFrom<M>(M[] source, int destinationIndex)
        {
            CopyFrom(source, 0, destinationIndex, source.Length, false);
        }

        /// <summary>Copies all of source and resizes this segment to its length.</summary>
        public void CopyFrom<M>(IArraySegmentEx<M> source)
        {
            CopyFrom(source, 0, 0, source.Length, true);
        }

        // ----- copies out of this segment -----

        public void CopyTo<M>(M[] destination, int sourceIndex, int destinationIndex, int count)
        {
            SegmentCopy.Copy(_array, _lower + sourceIndex, destination, destinationIndex, count);
        }

        public void CopyTo<M>(IArraySegmentEx<M> destination, int sourceIndex, int destinationIndex, int count, bool resize = false)
        {
            if (resize)
                destination.Resize(destinationIndex + count);
            else if (destinationIndex + count > destination.MaxLength)
                throw new ArgumentOutOfRangeException(nameof(count), "Copy exceeds the destination's MaxLength.");
            SegmentCopy.Copy(_array, _lower + sourceIndex, destination.InnerArray(), destination.InnerLowerBound + destinationIndex, count);
        }

        /// <summary>Copies all elements in use and resizes the destination to this length.</summary>
        public void CopyTo<M>(IArraySegmentEx<M> destination)
        {
            CopyTo(destination, 0, 0, _length, true);
        }

        /// <summary>Copies all elements in use to the destination, starting there at destinationIndex.</summary>
        public void CopyTo<M>(IArraySegmentEx<M> destination, int destinationIndex)
        {
            CopyTo(destination, 0, destinationIndex, _length, false);
        }

        /// <summary>Copies all elements in use to the start of destination.</summary>
        public void CopyTo<M>(M[] destination)
        {
            SegmentCopy.Copy(_array, _lower, destination, 0, _length);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            Array.Copy(_array, _lower, array, arrayIndex, _length);
        }

        // ----- IList<T> -----

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < _length; i++)
                yield return _array[_lower + i];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int IndexOf(T item)
        {
            int i = Array.IndexOf(_array, item, _lower, _length);
            return i < 0 ? -1 : i - _lower;
        }

        public bool Contains(T item)
        {
            return IndexOf(item) >= 0;
        }

        void IList<T>.Insert(int index, T item)
        {
            throw new NotSupportedException();
        }

        void IList<T>.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        void ICollection<T>.Add(T item)
        {
            throw new NotSupportedException();
        }

        bool ICollection<T>.Remove(T item)
        {
            throw new NotSupportedException();
        }
    }
}
