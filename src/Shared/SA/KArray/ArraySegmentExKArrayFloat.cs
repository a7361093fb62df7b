/*
 * Implements KArrayFloat over an ArraySegmentEx<float>, which views a slice of a larger backing
 * array. Indices are translated by the segment's lower bound, and storage comes from an
 * IArrayManagerObserverImpl. Each instance subscribes to the observer's AllocateArraySegments
 * event, so a bulk reallocation refills its segment at the largest size it has asked for.
 */
using System;
using Agilent.Common.MemoryManager;
using Agilent.SA.MAC;

namespace Shared.SA.KArray
{
    internal class ArraySegmentExKArrayFloat : KArrayFloat
    {
        private readonly IArrayManagerObserverImpl _parentObserver;
        /// <summary>
        /// Size used for reallocations; it starts at the segment's MaxLength and changes only
        /// through a growing Resize.
        /// </summary>
        private int _maxLength;

        public ArraySegmentExKArrayFloat(ArraySegmentEx<float> innerArray, IArrayManagerObserverImpl parentObserver)
            : base(innerArray)
        {
            _parentObserver = parentObserver;
            _maxLength = innerArray.MaxLength;
            // The handler reads _maxLength when the event fires, not when it is attached, so a
            // later growing Resize is honoured.
            _parentObserver.AllocateArraySegments +=
                (sender, args) => AllocSegment(innerArray, _maxLength);
        }

        private void AllocSegment(ArraySegmentEx<float> innerArray, int maxLength)
        {
            _parentObserver.AllocSegment<float>(innerArray, maxLength);
        }

        public override float this[int index]
        {
            get
            {
                var segment = (ArraySegmentEx<float>)InnerArray;
                // Indices are relative to the segment: with InnerLowerBound 100, index 3 reads
                // element 103 of the backing array.
                return segment.InnerArray()[segment.InnerLowerBound + index];
            }
            set
            {
                var segment = (ArraySegmentEx<float>)InnerArray;
                segment.InnerArray()[segment.InnerLowerBound + index] = value;
            }
        }

        public override void CopyTo(int sourceIndex, float[] destinationArray, int destinationIndex, int length)
        {
            var segment = (ArraySegmentEx<float>)InnerArray;
            Array.Copy(segment.InnerArray(), segment.InnerLowerBound + sourceIndex, destinationArray,
                destinationIndex, length);
        }

        public override void CopyTo(int sourceIndex, KArrayFloat array, int arrayIndex, int length)
        {
            var source = (ArraySegmentEx<float>)InnerArray;
            var destination = (ArraySegmentEx<float>)array.InnerArray;
            // The destination must also be segment-backed, or the cast throws
            // InvalidCastException.
            source.CopyTo<float>((IArraySegmentEx<float>)destination, sourceIndex, arrayIndex, length);
        }

        public override void Resize(int count)
        {
            var segment = (ArraySegmentEx<float>)InnerArray;
            // A count within the capacity already reserved only changes the segment's length. A
            // larger count records the new size and asks the observer for storage of that size.
            if (count <= segment.MaxLength)
            {
                segment.Resize(count);
                return;
            }

            _maxLength = count;
            AllocSegment(segment, _maxLength);
        }
    }
}
