/*
 * Base for float lists that forward all IList<float> calls to a wrapped list. Subclasses supply
 * only the indexer, a bulk copy into another KArrayFloat, and resizing, so each can work directly
 * on its own storage type. The wrapped list may be replaced later by a subclass, for example when
 * resizing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Common.KArray
{
    public abstract class KArrayFloat : IList<float>
    {
        /// <summary>
        /// Protected setter lets subclasses swap in new storage.
        /// </summary>
        public IList<float> InnerArray { get; protected set; }

        protected KArrayFloat(IList<float> innerArray) 
        {
            InnerArray = innerArray;
        }

        #region Implementation of IEnumerable

        public IEnumerator<float> GetEnumerator()
        {
            return InnerArray.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Implementation of ICollection<out Single>

        /// <summary>
        /// Growing or shrinking calls go straight to the wrapped list, so a fixed-size array
        /// underneath throws NotSupportedException.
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

        public int Count
        {
            get { return InnerArray.Count; }
        }

        public bool IsReadOnly
        {
            get { return InnerArray.IsReadOnly; }
        }

        #endregion

        #region Implementation of IList<out Single>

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

        #endregion

        public int Length { get { return Count; } }

        /// <summary>
        /// Copies every element of this array into the target, starting at arrayIndex there.
        /// </summary>
        public void CopyTo(KArrayFloat array, int arrayIndex = 0)
        {
            CopyTo(array, arrayIndex, Count);
        }

        public abstract void CopyTo(KArrayFloat array, int arrayIndex, int length);

        public abstract float this[int index] { get; set; }

        /// <summary>
        /// Subclasses define whether existing contents survive a resize.
        /// </summary>
        public abstract void Resize(int count);

    }

}
