/*
 * Abstract list of doubles that forwards the standard IList operations to an inner IList.
 * Indexing, the offset copies and Resize are left to subclasses that know the concrete storage.
 * Length is an alias for Count.
 */
using System.Collections;
using System.Collections.Generic;

namespace Shared.SA.KArray
{
    public abstract class KArrayDouble : IList<double>
    {
        public abstract double this[int index] { get; set; }
        public abstract void CopyTo(int sourceIndex, double[] destinationArray, int destinationIndex, int length);
        public abstract void CopyTo(int sourceIndex, KArrayDouble array, int arrayIndex, int length);
        public abstract void Resize(int count);

        /// <summary>
        /// The setter is protected so that a subclass's Resize can swap in new storage.
        /// </summary>
        public IList<double> InnerArray { get; protected set; }

        protected KArrayDouble(IList<double> innerArray)
        {
            InnerArray = innerArray;
        }

        /// <summary>
        /// Enumeration reads the inner list directly and does not go through the subclass indexer.
        /// </summary>
        public IEnumerator<double> GetEnumerator()
        {
            return InnerArray.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// When the inner list is a plain double[], Add, Clear, Remove, Insert and RemoveAt reach
        /// the array's fixed-size IList and throw NotSupportedException.
        /// </summary>
        public void Add(double item)
        {
            InnerArray.Add(item);
        }

        public void Clear()
        {
            InnerArray.Clear();
        }

        public bool Contains(double item)
        {
            return InnerArray.Contains(item);
        }

        public void CopyTo(double[] array, int arrayIndex)
        {
            InnerArray.CopyTo(array, arrayIndex);
        }

        public bool Remove(double item)
        {
            return InnerArray.Remove(item);
        }

        public int Count => InnerArray.Count;

        public int Length => Count;

        public bool IsReadOnly => InnerArray.IsReadOnly;

        public int IndexOf(double item)
        {
            return InnerArray.IndexOf(item);
        }

        public void Insert(int index, double item)
        {
            InnerArray.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            InnerArray.RemoveAt(index);
        }

        /// <summary>
        /// Copies the whole Length from index 0 to index 0 of the destination; for the native
        /// subclass, a destination that is too short makes Array.Copy throw ArgumentException.
        /// </summary>
        public void CopyTo(KArrayDouble array)
        {
            CopyTo(array, Length);
        }

        public void CopyTo(KArrayDouble array, int length)
        {
            CopyTo(0, array, 0, length);
        }
    }
}
