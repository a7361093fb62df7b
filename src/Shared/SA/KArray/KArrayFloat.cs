/*
 * Abstract list of floats that forwards the standard IList operations to an inner IList. Indexing,
 * the offset copies and Resize are left to subclasses that know whether the storage is a plain
 * array or a segment. Length is an alias for Count.
 */
using System.Collections;
using System.Collections.Generic;

namespace Shared.SA.KArray
{
    public abstract class KArrayFloat : IList<float>
    {
        public abstract float this[int index] { get; set; }
        public abstract void CopyTo(int sourceIndex, float[] destinationArray, int destinationIndex, int length);
        public abstract void CopyTo(int sourceIndex, KArrayFloat array, int arrayIndex, int length);
        public abstract void Resize(int count);

        /// <summary>
        /// The setter is protected so that a subclass's Resize can replace the storage.
        /// </summary>
        public IList<float> InnerArray { get; protected set; }

        protected KArrayFloat(IList<float> innerArray)
        {
            InnerArray = innerArray;
        }

        /// <summary>
        /// Enumeration reads the inner list directly and does not go through the subclass indexer,
        /// so for a segment it depends on the segment's own IList view.
        /// </summary>
        public IEnumerator<float> GetEnumerator()
        {
            return InnerArray.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// When the inner list is a plain float[], Add, Clear, Remove, Insert and RemoveAt reach
        /// the array's fixed-size IList and throw NotSupportedException.
        /// </summary>
        public void Add(float item)
        {
            InnerArray.Add(item);
        }

        public void Clear()
        {
            InnerArray.Clear();
        }

        public bool Contains(float item)
        {
            return InnerArray.Contains(item);
        }

        public void CopyTo(float[] array, int arrayIndex)
        {
            InnerArray.CopyTo(array, arrayIndex);
        }

        public bool Remove(float item)
        {
            return InnerArray.Remove(item);
        }

        public int Count => InnerArray.Count;

        public int Length => Count;

        public bool IsReadOnly => InnerArray.IsReadOnly;

        public int IndexOf(float item)
        {
            return InnerArray.IndexOf(item);
        }

        public void Insert(int index, float item)
        {
            InnerArray.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            InnerArray.RemoveAt(index);
        }

        /// <summary>
        /// Copies the whole Length from index 0 to index 0 of the destination through the
        /// subclass's offset CopyTo, so both arrays must use compatible storage.
        /// </summary>
        public void CopyTo(KArrayFloat array)
        {
            CopyTo(array, Length);
        }

        public void CopyTo(KArrayFloat array, int length)
        {
            CopyTo(0, array, 0, length);
        }
    }
}
