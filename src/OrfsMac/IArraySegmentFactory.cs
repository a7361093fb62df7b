/*
 * Hides an array type behind abstract operation objects so callers can resize, copy and count
 * arrays, and move data between DSP vectors and arrays, without naming the concrete type. Each
 * factory builds the matching operation object around a given array or vector, and the float
 * segment classes supply the one concrete pair shown. Resize, CopyTo, CreateWith and SetData
 * return an operation object, so calls can be chained, as in ops.Resize(n).CopyTo(dest).
 */
using Agilent.Common.MemoryManager;
using System;
using System.Collections.Generic;
using Agilent.SA.BackusDsp;

namespace Agilent.SA.MAC.OrfsMac
{
    public abstract class ArrayOperations<T>
    {
        /// <summary>
        /// The wrapped array is fixed at construction, and every operation acts on it in place.
        /// </summary>
        public T Array
        {
            get; 
            private set;
        }

        protected ArrayOperations(T array)
        {
            Array = array;
        }

        public abstract ArrayOperations<T> Resize(Int32 size);
        public abstract ArrayOperations<T> CopyTo(T destArray);
        public abstract Int32 GetCount();
    }

    public abstract class ArrayOperationsFactory<T>
    {
        public abstract ArrayOperations<T> CreateFor(T array);
    }

    public class ArraySegmentExOperations<TData>: ArrayOperations<Agilent.Common.MemoryManager.ArraySegmentEx<TData>>
    {
        public ArraySegmentExOperations(Agilent.Common.MemoryManager.ArraySegmentEx<TData> array) : base(array)
        {
        }

        public override ArrayOperations<Agilent.Common.MemoryManager.ArraySegmentEx<TData>> Resize(Int32 size)
        {
            // Changes the wrapped segment's own length and returns the same wrapper, so later
            // calls on it see the new size.
            Array.Resize(size);
            return this;
        }

        public override ArrayOperations<Agilent.Common.MemoryManager.ArraySegmentEx<TData>> CopyTo(Agilent.Common.MemoryManager.ArraySegmentEx<TData> destArray)
        {
            // Copies the segment's whole current length, from its offset 0 to offset 0 of
            // destArray.
            Array.CopyTo(destArray, 0, 0, this.Array.Length);
            return this;
        }

        public override int GetCount()
        {
            // Reports Length, the same count that CopyTo copies.
            return Array.Length;
        }
    }

    class ArraySegmentExFloatOperationsFactory: ArrayOperationsFactory<Agilent.Common.MemoryManager.ArraySegmentEx<Single>>
    {
        public override ArrayOperations<Agilent.Common.MemoryManager.ArraySegmentEx<Single>> CreateFor(Agilent.Common.MemoryManager.ArraySegmentEx<Single> array)
        {
            return new ArraySegmentExOperations<Single>(array);
        }
    }

    public abstract class DspVectorToArrayOperations<T>
    {
        public DspVector DspVector
        {
            get; 
            private set;
        }

        protected DspVectorToArrayOperations(DspVector dspVector)
        {
            DspVector = dspVector;
        }

        public abstract DspVectorToArrayOperations<T> CopyTo(T destArray, Int32 count);

        public abstract DspVectorToArrayOperations<T> CreateWith(T data);

        public abstract DspVectorToArrayOperations<T> SetData(T data, Boolean isComplex, Int32 numPoints);
    }

    public abstract class DspVectorToArrayOperationsFactory<T>
    {
        public abstract DspVectorToArrayOperations<T> CreateFor(DspVector dspVector);
        public abstract DspVectorToArrayOperations<T> CreateEmpty();
    }

    class DspVectorToArraySegmentExFloatOperations : DspVectorToArrayOperations<Agilent.Common.MemoryManager.ArraySegmentEx<Single>>
    {
        public DspVectorToArraySegmentExFloatOperations(DspVector dspVector) :  base(dspVector)
        {
        }

        public override DspVectorToArrayOperations<Agilent.Common.MemoryManager.ArraySegmentEx<Single>> CopyTo(Agilent.Common.MemoryManager.ArraySegmentEx<Single> destArray, Int32 count)
        {

            // Copies count values from the start of the vector's float segment to the start of
            // destArray.
            DspVector.ArraySegmentFloat.CopyTo(destArray, 0, 0, count, true);
            return this;
        }

        public override DspVectorToArrayOperations<Agilent.Common.MemoryManager.ArraySegmentEx<Single>> CreateWith(ArraySegmentEx<Single> data)
        {
            // Returns a new wrapper around a new vector built from data, and leaves this wrapper
            // and its vector unchanged.
            return new DspVectorToArraySegmentExFloatOperations(new DspVector(data));
        }

        public override DspVectorToArrayOperations<ArraySegmentEx<Single>> SetData(ArraySegmentEx<Single> data, Boolean isComplex, Int32 numPoints)
        {
            DspVector.SetData(data, isComplex, numPoints);
            return this;
        }
    }

    class DspVectorToArraySegmentExFloatOperationsFactory : DspVectorToArrayOperationsFactory<Agilent.Common.MemoryManager.ArraySegmentEx<Single>>
    {
        public override DspVectorToArrayOperations<Agilent.Common.MemoryManager.ArraySegmentEx<Single>> CreateFor(DspVector dspVector)
        {
            return new DspVectorToArraySegmentExFloatOperations(dspVector);
        }

        public override DspVectorToArrayOperations<Agilent.Common.MemoryManager.ArraySegmentEx<Single>> CreateEmpty()
        {
            // The empty wrapper has no vector. CreateWith does not touch DspVector, so it is the
            // one call that can turn this wrapper into a working one.
            return new DspVectorToArraySegmentExFloatOperations(null);
        }
    }
}
