/*
 * Keeps an ordered list of WiMaxOfdmaFrame objects in a private ArrayList. The typed add, insert,
 * remove and search members, and the ICollection ones, all forward to that list. Reset just
 * empties it, and Name travels with the map.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Agilent.SA.MAC;

namespace Agilent.SA.MAC
{
	#region WiMaxOfdmaMap
	/// <summary> A map is a collection of Frames.</summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class WiMaxOfdmaMap : ICollection
	{
		public const int NumFramesDef = 0;

		private ArrayList mapList = new ArrayList();
		private string m_Name = String.Empty;

        /// <summary>
        /// This is the same as Count.
        /// </summary>
        public int NumFrames 
		{ 
			get { return Count; }
		}

		/// <summary>
		/// The getter throws for a bad index, but the setter appends when the index is negative or
		/// Count or more.
		/// </summary>
		public WiMaxOfdmaFrame this[int index]
		{
			get { return (WiMaxOfdmaFrame)mapList[index]; }
			set
			{
				if (index >= Count || index < 0) 
					mapList.Add(value);
				else
					mapList[index] = value;
			}
		}

        public String Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public void Reset()
        {
            this.Clear();
        }

		#region IList Members

		/// <summary>
		/// Browsable(false) hides these list-plumbing properties from the property grid.
		/// </summary>
		[Browsable(false)]
		public bool IsReadOnly
		{
			get	{ return mapList.IsReadOnly; }
		}
		public void RemoveAt(int index) 
		{
			mapList.RemoveAt(index);
		}
		public void Insert(int index, WiMaxOfdmaFrame value) 
		{
			mapList.Insert(index, value);
		}
		public void Remove(WiMaxOfdmaFrame value) 
		{
			mapList.Remove(value);
		}
		public bool Contains(WiMaxOfdmaFrame value) 
		{
			return mapList.Contains(value);
		}
		public void Clear() 
		{
			mapList.Clear();
		}
		public int IndexOf(WiMaxOfdmaFrame value) 
		{
			return mapList.IndexOf(value);
		}
		public int Add(WiMaxOfdmaFrame value) 
		{
			return mapList.Add(value);
		}
		#endregion

		#region ICollection Members

		[Browsable(false)]
		public bool IsFixedSize
		{
			get{ return mapList.IsFixedSize; }
		}
		[Browsable(false)]
		public bool IsSynchronized
		{
			get{ return mapList.IsSynchronized; }
		}
		public void CopyTo(Array array, int index)
		{
			mapList.CopyTo(array, index);
		}
		[Browsable(false)]
		public object SyncRoot
		{
			get{ return mapList.SyncRoot; }
		}
		#endregion

		#region IEnumerable Members
		[Browsable(false)]
		public int Count
		{
			get{ return mapList.Count; }
		}
		public IEnumerator GetEnumerator()
		{
			return mapList.GetEnumerator();
		}
		#endregion
	}
	#endregion
}
