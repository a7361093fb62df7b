/*
 * Wraps an ArraySegmentEx that may be null and exposes the MAC's segment interface over it. Reads
 * test InnerObject and fall back to zero, false, null or an empty sequence: Length, Count,
 * MaxLength, the bounds, KeepAlive, InnerArray and enumeration. Resizes and copies go through the
 * Segment property, which substitutes a fresh empty segment when there is none. Only the indexer
 * uses InnerObject with no fallback.
 */
using System.Collections;
using System.Collections.Generic;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// The MAC's view of a wrapped segment: the segment's members plus the segment itself (InnerObject).
    /// </summary>
    public interface IArraySegmentExWrapper<T> : Agilent.Common.MemoryManager.IArraySegmentExWrapper<T>
    {
        void CopyFrom<M>(M[] source, int sourceIndex, int destinationIndex, int count, bool resize = false);
        void CopyFrom<M>(IArraySegmentEx<M> source, int sourceIndex, int destinationIndex, int count, bool resize = false);
        void CopyFrom<M>(IArraySegmentEx<M> source);
        void CopyTo<M>(IArraySegmentEx<M> destination, int sourceIndex, int destinationIndex, int count, bool resize = false);
    }

    /// <summary>
    /// Holds a segment (possibly none yet) and forwards to it, so the holder can be handed around before the
    /// segment's memory is allocated. Without a segment it reads as empty: copies and resizes act on an empty
    /// segment of their own, so the wrapper stays empty.
    /// </summary>
    [System.Serializable]
    public class ArraySegmentExWrapper<T> : IArraySegmentExWrapper<T>
    {
        /// <summary>
        /// innerObject may be null. InnerObject has no setter, so whatever is passed here, null
        /// included, stays the wrapper's segment for its whole life.
        /// </summary>
        public ArraySegmentExWrapper(ArraySegmentEx<T> innerObject)
        {
            InnerObject = innerObject;
        }

        public ArraySegmentEx<T> InnerObject { get; }

        /// <summary>
        /// Evaluated on every use. With no segment, each call gets a new empty instance, so a
        /// Resize followed by a CopyFrom share nothing.
        /// </summary>
        ArraySegmentEx<T> Segment => InnerObject ?? new ArraySegmentEx<T>();

        public T this[int index]
        {
            // Goes to InnerObject, not Segment, so a segment must be present: with none, the
            // access is made on null and throws NullReferenceException.
            get { return InnerObject[index]; }
            set { InnerObject[index] = value; }
        }

        public int Length => InnerObject == null ? 0 : InnerObject.Length;

        public int Count => Length;

        public int MaxLength => InnerObject == null ? 0 : InnerObject.MaxLength;

        public int InnerLowerBound => InnerObject == null ? 0 : InnerObject.InnerLowerBound;

        public int InnerUpperBound => InnerObject == null ? 0 : InnerObject.InnerUpperBound;

        public bool KeepAlive
        {
            get { return InnerObject != null && InnerObject.KeepAlive; }
            // Without a segment the written value is dropped, and the getter keeps returning
            // false.
            set { if (InnerObject != null) InnerObject.KeepAlive = value; }
        }

        public T[] InnerArray()
        {
            // Returns null, not an empty array, when there is no segment.
            return InnerObject?.InnerArray();
        }

        public void Resize(int length)
        {
            Segment.Resize(length);
        }

        public void Clear()
        {
            InnerObject?.Clear();
        }

        public void CopyFrom<M>(M[] source, int sourceIndex, int destinationIndex, int count, bool resize = false)
        {
            Segment.CopyFrom(source, sourceIndex, destinationIndex, count, resize);
        }

        public void CopyFrom<M>(IArraySegmentEx<M> source, int sourceIndex, int destinationIndex, int count, bool resize = false)
        {
            Segment.CopyFrom(source, sourceIndex, destinationIndex, count, resize);
        }

        public void CopyFrom<M>(IArraySegmentEx<M> source)
        {
            Segment.CopyFrom(source);
        }

        public void CopyTo<M>(IArraySegmentEx<M> destination, int sourceIndex, int destinationIndex, int count, bool resize = false)
        {
            Segment.CopyTo(destination, sourceIndex, destinationIndex, count, resize);
        }

        public void CopyTo<M>(IArraySegmentEx<M> destination)
        {
            Segment.CopyTo(destination);
        }

        public void CopyTo<M>(IArraySegmentEx<M> destination, int destinationIndex)
        {
            Segment.CopyTo(destination, destinationIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            // With no segment, an empty T[] supplies the enumerator, so foreach runs zero times
            // instead of dereferencing null.
            return InnerObject == null ? ((IEnumerable<T>)new T[0]).GetEnumerator() : InnerObject.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
