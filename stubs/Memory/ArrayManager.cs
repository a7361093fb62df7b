// Stand-in for the analyzer platform's memory manager (Agilent.Common.MemoryManager): array managers on managed arrays.
using System;
using System.Collections.Generic;

namespace Agilent.Common.MemoryManager
{
    /// <summary>Thrown when an ArrayManager's backing array has no room left for a segment.</summary>
    [Serializable]
    public class InsufficientSizeException : Exception
    {
        public InsufficientSizeException()
        {
        }

        public InsufficientSizeException(string message) : base(message)
        {
        }
    }

    /// <summary>Something that hands out array managers (declared by the platform; the MAC only names it).</summary>
    public interface IArrayManagerProvider
    {
    }

    /// <summary>Describes a segment's place in a backing array (named by src only through an alias).</summary>
    public class ArraySegmentDescriptorEx
    {
        public int LowerBound { get; set; }
        public int MaxLength { get; set; }
    }

    /// <summary>
    /// Hands out segments. Built on a given array, it carves consecutive windows out of that array and throws
    /// InsufficientSizeException when the array is used up; ClearSegments makes the whole array free again.
    /// Built without an array, it gives each segment a managed array of its own of the size asked for.
    /// The manager is itself a segment over its whole array, so it can be handed around (and allocated) as one.
    /// </summary>
    [Serializable]
    public class ArrayManager<T> : ArraySegmentEx<T>
    {
        readonly T[] _data;
        int _used;
        readonly List<ArraySegmentEx<T>> _segments = new List<ArraySegmentEx<T>>();
        readonly object _lock = new object();

        /// <summary>A manager that gives every segment managed memory of its own.</summary>
        public ArrayManager()
        {
        }

        /// <summary>A manager that carves its segments out of data.</summary>
        public ArrayManager(T[] data) : base(data)
        {
            _data = data;
        }

        public int Capacity => _data == null ? int.MaxValue : _data.Length;

        public int Available
        {
            get
            {
                lock (_lock)
                    return _data == null ? int.MaxValue : _data.Length - _used;
            }
        }

        /// <summary>
        /// Gives segment a window of maxLength elements (its Length becomes maxLength) and returns it. A segment
        /// that already holds a window of this manager at least that large keeps it.
        /// </summary>
        public ArraySegmentEx<T> AllocSegment(ArraySegmentEx<T> segment, int maxLength)
        {
            if (segment == null)
                throw new ArgumentNullException(nameof(segment));
            if (maxLength < 0)
                throw new ArgumentOutOfRangeException(nameof(maxLength));
            lock (_lock)
            {
                if (segment.Owner is Window w && w.Manager == this && w.Capacity >= maxLength)
                {
                    segment.Attach(segment.InnerArray(), segment.InnerLowerBound, maxLength, w);
                    return segment;
                }
                if (_data == null)
                {
                    segment.Attach(new T[maxLength], 0, maxLength, new Window(this, maxLength));
                }
                else
                {
                    if (_used + maxLength > _data.Length)
                        throw new InsufficientSizeException("ArrayManager: " + maxLength + " elements asked for, "
                            + (_data.Length - _used) + " free.");
                    segment.Attach(_data, _used, maxLength, new Window(this, maxLength));
                    _used += maxLength;
                }
                if (!_segments.Contains(segment))
                    _segments.Add(segment);
                return segment;
            }
        }

        /// <summary>A new segment of maxLength elements.</summary>
        public ArraySegmentEx<T> GetSegment(int maxLength)
        {
            return AllocSegment(new ArraySegmentEx<T>(), maxLength);
        }

        /// <summary>Takes the window back from segment, which is left empty.</summary>
        public void ClearSegment(ArraySegmentEx<T> segment)
        {
            if (segment == null)
                return;
            lock (_lock)
            {
                if (segment.Owner is Window w && w.Manager == this)
                {
                    _segments.Remove(segment);
                    segment.Detach();
                    if (_segments.Count == 0)
                        _used = 0;
                }
            }
        }

        /// <summary>Takes every window back but those marked KeepAlive; the segments cleared are left empty.</summary>
        public void ClearSegments()
        {
            lock (_lock)
            {
                foreach (ArraySegmentEx<T> segment in _segments)
                {
                    if (!segment.KeepAlive && segment.Owner is Window w && w.Manager == this)
                        segment.Detach();
                }
                _segments.RemoveAll(segment => !segment.KeepAlive);
                // The array is free again past the last window kept.
                _used = 0;
                foreach (ArraySegmentEx<T> segment in _segments)
                    if (_data != null && segment.InnerArray() == _data)
                        _used = Math.Max(_used, segment.InnerLowerBound + segment.MaxLength);
            }
        }

        /// <summary>Marks a segment's window as this manager's, with its full size.</summary>
        [Serializable]
        sealed class Window
        {
            public readonly ArrayManager<T> Manager;
            public readonly int Capacity;

            public Window(ArrayManager<T> manager, int capacity)
            {
                Manager = manager;
                Capacity = capacity;
            }
        }
    }
}
