/*
 * An IDictionary over a ParameterData Hashtable. Writes through the indexer are converted to the
 * type held under the same key in ReferenceData: float[] and bool[] go into ManagedVector and
 * ManagedBitVector, and other values go through Convert.ChangeType. Reads unwrap vectors back to
 * their arrays. CreateParameterData seeds ParameterData from ReferenceData, cloning vector arrays,
 * and SetParameters then applies a dictionary through the indexer. ReferenceData must be set
 * before either of them or an indexer write. The remaining IDictionary members pass straight to
 * ParameterData without conversion.
 */
using System;
using System.Collections;
using Bebop;

namespace Agilent.SA.MAC.Msr
{
	
	/// <summary>
	/// ParameterData wrapper for MSR.
	/// </summary>
	public class BebopParameterDataWrapper: IDictionary
	{
		#region Properties

		/// <summary>
		/// Hashtable of parameter sources for all defined parameters.
		/// </summary>
		public Hashtable ReferenceData { get; set; }
		
		/// <summary>
		/// Hashtable of active parameter values
		/// </summary>
		public Hashtable ParameterData { get; private set; }

		#endregion Properties 

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public BebopParameterDataWrapper()
		{
			ParameterData = new Hashtable();
			
		}

		#endregion Constructors 

		#region Methods

        /// <summary>
        /// Gets or sets the element with the specified key.
        /// </summary>
		public Object this[Object key]
		{
			get
			{
				// A missing key and a stored null both return null.
				Object data = ParameterData[key];
				
				if (data == null)
				{
					return null;
				}

				ManagedVector mv;
				ManagedBitVector mbv;

				// Vector wrappers are returned as their Data array, not as the wrapper.
				if ((mv = data as ManagedVector) != null)
				{
					return mv.Data;
				}
				else if ((mbv = data as ManagedBitVector) != null)
				{
					return mbv.Data;
				}
				else
				{
					return data;
				}
			}
			set
			{
				if (ReferenceData == null)
				{
					throw new InvalidOperationException("ReferenceData must be provided.");
				}

				Object refData = ReferenceData[key];

				// Keys absent from ReferenceData, and null values, are stored exactly as given.
				if ((refData == null) || (value == null))
				{
					ParameterData[key] = value;
					return;
				}

				Type vType = value.GetType();
				Type refType = refData.GetType();


				// An exact type match, such as a ManagedVector for a ManagedVector reference, is
				// stored as is.
				if (vType == refType)
				{
					ParameterData[key] = value;
					return;
				}
				
				if (vType == typeof(float[]))
				{
					// An existing vector under the key is reused; otherwise a new one is stored.
					// For example, 1024 floats give Length 1024 starting at index 0.
					ManagedVector mv = ParameterData[key] as ManagedVector;
					if (mv == null)
					{
						mv = new ManagedVector();
						ParameterData[key] = mv;
					} 

					float[] floatValues = (float[])value;
					mv.Data = floatValues;
					mv.Length = floatValues.Length;
					mv.DataStartIndex = 0;
					return;
				}
				
				if (vType == typeof(bool[]))
				{
					ManagedBitVector mbv = ParameterData[key] as ManagedBitVector;
					if (mbv == null)
					{
						mbv = new ManagedBitVector();
						ParameterData[key] = mbv;
					} 

					bool[] boolValues = (bool[])value;
					mbv.Data = boolValues;
					mbv.Length = boolValues.Length;
					// CodeWordLength is reset to 1 on every such write.
					mbv.CodeWordLength = 1;
					return;
				}

				// Other values become the reference type; for example, int 5 against a double
				// reference stores 5.0. The call throws when no conversion exists.
				ParameterData[key] = System.Convert.ChangeType(value, refType);
			}
		}

		/// <summary>
		/// Creates a copy of the ReferenceData hashtable in the ParameterData
		/// hashtable.
		/// </summary>
		public void CreateParameterData()
		{
			if (ReferenceData == null)
			{
				throw new InvalidOperationException("ReferenceData must be provided.");
			}

			// Clearing first drops any key that is not in ReferenceData.
			ParameterData.Clear();

			foreach (DictionaryEntry entry in ReferenceData)
			{
				Object value = entry.Value;
				Object copyValue;

				ManagedVector mv, mvCopy;
				ManagedBitVector mbv, mbvCopy;

				if ((mv = value as ManagedVector) != null)
				{
					mvCopy = new ManagedVector();
					// The array is cloned so edits to ParameterData vectors leave ReferenceData's
					// arrays unchanged; non-vector values at 646 are shared as they are.
					mvCopy.Data = (float[])mv.Data.Clone();
					mvCopy.Length = mv.Length;
					mvCopy.DataStartIndex = mv.DataStartIndex;
					copyValue = mvCopy;
				}
				else if ((mbv = value as ManagedBitVector) != null)
				{
					mbvCopy = new ManagedBitVector();
					mbvCopy.Data = (bool[])mbv.Data.Clone();
					mbvCopy.Length = mbv.Length;
					mbvCopy.CodeWordLength = mbv.CodeWordLength;
					copyValue = mbvCopy;
				}
				else
				{
					copyValue = value;
				}

				ParameterData[entry.Key] = copyValue;
			}
		}

		/// <summary>
		/// Sets the parameters for this calc engine
		/// </summary>
		/// <param name="source">The parameters to set.</param>
		public void SetParameters(IDictionary source)
		{
			foreach (Object key in source.Keys)
			{
				// Each key goes through the indexer, so the conversion rules apply. A non-empty
				// source needs ReferenceData to be set.
				this[key] = source[key];
			}
		}

		public void Add(Object key, Object value)
		{
			// Add bypasses conversion, and Hashtable.Add throws on a duplicate key.
			ParameterData.Add(key, value);
		}

		public void Clear()
		{
			ParameterData.Clear();
		}

		public bool Contains(Object key)
		{
			return ParameterData.Contains(key);
		}

		public IDictionaryEnumerator GetEnumerator()
		{
			return ParameterData.GetEnumerator();
		}

		public bool IsFixedSize
		{
			get { return ParameterData.IsFixedSize; }
		}

		public bool IsReadOnly
		{
			get { return ParameterData.IsReadOnly; }
		}
		public ICollection Keys
		{
			get { return ParameterData.Keys; }
		}

		public void Remove(Object key)
		{
			ParameterData.Remove(key);
		}

		public ICollection Values
		{
			get { return ParameterData.Values; }
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ParameterData.GetEnumerator();
		}

		public void CopyTo(Array array, int index)
		{
			ParameterData.CopyTo(array, index);
		}

		public int Count
		{
			get { return ParameterData.Count; }
		}

		public bool IsSynchronized
		{
			get { return ParameterData.IsSynchronized; }
		}

		public Object SyncRoot
		{
			get { return ParameterData.SyncRoot; }
		}
		#endregion Methods 
	}
}
