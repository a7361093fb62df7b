/*
 * Abstract list of doubles over an IList<double> held in InnerArray. Subclasses supply indexing,
 * ranged copy and resizing. The remaining IList members forward unchanged to InnerArray, so
 * enumeration, search, insertion and removal follow the wrapped list's own rules rather than the
 * overridden indexer.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Common.KArray
{
    public abstract class KArrayDouble : IList<double>
    {
        public abstract double this[int index] { get; set; }
        public abstract void CopyTo(KArrayDouble array, int arrayIndex, int length);
        public abstract void Resize(int length);
        /// <summary>
        /// Set only by the constructor. It is public so that another instance's CopyTo can reach
        /// and cast this array's storage.
        /// </summary>
        public IList<double> InnerArray { get; private set; }

        protected KArrayDouble(IList<double> innerArray)
        {
            InnerArray = innerArray;
        }

        public IEnumerator<double> GetEnumerator()
        {
            return InnerArray.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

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

        public int Count
        {
            get { return InnerArray.Count; }
        }

        public bool IsReadOnly
        {
            get { return InnerArray.IsReadOnly; }
        }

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
        /// Alias of Count, so it reports the wrapped list's element count.
        /// </summary>
        public int Length
        {
            get { return Count; }
        }

        /// <summary>
        /// Copies every element (length = Count) into array, starting there at arrayIndex, through
        /// the subclass's ranged CopyTo.
        /// </summary>
        public void CopyTo(KArrayDouble array, int arrayIndex = 0)
        {
            CopyTo(array, arrayIndex, Count);
        }
    }
}
