using System;
using System.Collections;
using System.Reflection;
using Agilent.SA.Utils;
namespace Agilent.SA.MAC
{
	/// <summary>
	/// Variable repository.
	/// </summary>
	/// <remarks>For each variable, the user must provide unique key and a value.  Adding values with the same key will result in an exception.
	/// The Data type of objects stored in the variable table may be either simple or complex.</remarks>
	public class Variables : ExtendedMBRObject,IVariables
	{
		/// <summary>
		///  Underlying table of variables, keyed by the variable key.
		/// </summary>
		protected Hashtable table = new Hashtable();

		/// <summary>
		/// Default Constructor.
		/// </summary>
		public Variables() { }

		/// <summary>
		/// Gets or sets the underlying Hashtable.
		/// </summary>
		/// <remarks>When using the get this property is set to a copy of the Variables Dictionary with only
		/// the current values.  All meta-information is stripped."
		/// When using the set the underlying Dictionary is replaced with the supplied table.  Any
		/// distributed callbacks are then triggered."</remarks>
		public Hashtable Table
		{
			get 
			{
				Hashtable result = new Hashtable();;
				// The result holds current values, read through any getters, not the ValObject
				// wrappers.
				foreach (object key in table.Keys)
					result[key] = ((IValObject)table[key]).Value;
				return result;
			}
			set
			{
				Hashtable newTable = value; 

				foreach (object key in newTable.Keys)
				{
					// Existing keys are updated through their Value setter, which fires each
					// object's own Changed event; new keys are wrapped in plain ValObjects.
					if (table.ContainsKey(key))
						((IValObject)table[key]).Value = newTable[key];
					else
						Add(key, newTable[key]);
				}
				// One table-level notice follows all the per-value ones.
				Notify(null);
			}
		}

		#region Public Properties

		/// <summary>
		/// Gets or sets the indexed Variable object for the specified variable name
		/// </summary>
		/// <remarks>Is a Hashtable operator.</remarks>
		public virtual object this[object key]
		{
			get 
			{
				// Returns the stored wrapper, not its value.
				return table[key];
			}
			set 
			{
				// Stores the object as given, so a raw value put here makes SafeGetValue treat the
				// key as missing.
				table[key] = value;
			}
		}


		/// <summary>
		/// Gets or set an IVariable object for the specified variable name
		/// </summary>
		public virtual IValObject this[string key]
		{
			get
			{
				// Throws InvalidCastException when the stored entry is not an IValObject.
				return (IValObject)table[key];
			}
			set
			{
				table[key] = value;
			}
		}

		#endregion

		#region SafeGet

		/// <summary>
		/// Get composite variants of the specified Variable.  If the variable does not exist or cannot be converted to the specified type
		/// return a "Natural Null" value for the return type.
		/// </summary>
		public T SafeGetValue<T>(object key)	// "Natural Null" version for SafeGetValue<T>
		{
			T newVal;
			//check if we have the values, if we dont we cant do anything about it
			if (!this.Contains(key))
			{
				// key.ToString() throws when key is null, before Contains is ever reached for a
				// null key.
				AssertUtil.DebugAssert(string.Format("Variables.SafeGetValue<{0}>({1})", typeof(T).Name, key.ToString()), false, "Variables does not contain the key", "");
				return CreateNullEquivalentValue<T>();
			}
			IValObject iVal = this[key] as IValObject;
			if (iVal == null)
			{
				AssertUtil.DebugAssert(string.Format("Variables.SafeGetValue<{0}>({1})", typeof(T).Name, key.ToString()), false, "Variables does not contain the key", "");
				return CreateNullEquivalentValue<T>();
			}

			object val = iVal.Value;

			if (val == null)
			{
				AssertUtil.DebugAssert(string.Format("Variables.SafeGetValue<{0}>({1})", typeof(T).Name, key.ToString()), false, "Value for the key is null.", "");
				return CreateNullEquivalentValue<T>();
			}

			Type varTy = val.GetType();
			// Only an exact type match skips conversion; a subtype goes through the
			// IsAssignableFrom branch.
			if (varTy == typeof(T))
			{
				newVal = (T)val;      // Cast to same type:  just return it
			}
			else if (varTy.IsValueType && typeof(T).IsValueType)
			{
				// Example: a boxed int 5 read as double becomes 5.0; a double 3.7 read as int
				// rounds to 4, and an out-of-range value throws OverflowException, which falls
				// back to the null-equivalent.
				try { newVal = (T)System.Convert.ChangeType(val, typeof(T)); }
				catch (Exception ex)
				{ 
					AssertUtil.DebugAssert(string.Format("Variables.SafeGetValue<{0}>({1})", typeof(T).Name, key.ToString()), false, string.Format("Could not convert the value({0}) from type {1} to {2}", val.ToString(), varTy.Name, typeof(T).Name), string.Empty, ex);
					newVal = CreateNullEquivalentValue<T>();
				}
			}
			else if (typeof(T).IsAssignableFrom(varTy))
			{
				newVal = (T)val;	// Cast to less-derived base- or interface-type; might still fail at RT if (say) dynamic array size
			}
			else
			{
				// This cast can still succeed, for instance an int[] read as uint[] under CLR
				// array rules.
				try { newVal = (T)val; }// Might succeed using dynamic type rules
				catch (Exception ex) 
				{
					AssertUtil.DebugAssert(string.Format("Variables.SafeGetValue<{0}>({1})", typeof(T).Name, key.ToString()), false, string.Format("Could not convert the value({0}) from type {1} to {2}", val.ToString(), varTy.Name, typeof(T).Name), string.Empty, ex);
					newVal = CreateNullEquivalentValue<T>();	// Defeat compiler error
				}
			}

			return newVal;
		}


		#endregion

		/// <summary>
		/// Add key and new ValObject (with same key) to Variables table
		/// </summary>
		public virtual void Add(object key, object val)
		{
			// Hashtable.Add throws ArgumentException on a duplicate key and ArgumentNullException
			// on a null key.
			table.Add(key, new ValObject(key, val));
		}

		/// <summary>
		/// Add key and new ValObject (with same key) to Variables table
		/// </summary>
		/// <remarks>
		/// This overload must be named Add and not something like "Add(string key, object val)" otherwise
		/// Variables["blarg"] = 6 results in a variables table containing {"blarg", {"blarg", 6} } rather than {"blarg", 6}
		/// Because it is ambigious as to whether "blarg" should be treated as the key object or a string key 
		/// While this implementation opts for object key possibility, the second case is assumed 
		/// as it represents default behavior for previous implementations.
		/// </remarks>
		public virtual void Add(String key, object val)
		{
			table.Add(key, new ValObject(key, val));
		}

		/// <summary>
		/// Clear Variables table
		/// </summary>
		public virtual void Clear( )
		{
			table.Clear( );
		}

		/// <summary>
		/// Does Variables table contain key.
		/// </summary>
		public virtual bool Contains(object key)
		{
			return table.Contains(key);
		}

		#region IDictionary Members
		/// <summary>
		/// Returns a Dictionary Enumerator to enumerate over the variables in the Variables table.
		/// </summary>
		IDictionaryEnumerator IDictionary.GetEnumerator( )
		{
			return ((IDictionary)table).GetEnumerator( );
		}
		#endregion

		#region IEnumerable Members
		/// <summary>
		/// Returns an IEnumerator enumerator that enumerates over the objects in the Variables table of this object
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable)table).GetEnumerator();
		}
		#endregion

		#region ICollection Members
		public virtual void Remove(object key)
		{
			table.Remove(key);
		}

		/// <summary>
		/// Copy the variables in the Variables table to an array at the specified index.
		/// </summary>
		/// <param name="array"></param>
		/// <param name="index"></param>
		public virtual void CopyTo(Array array, int index)
		{
			table.CopyTo(array, index);
		}

		/// <summary>
		/// Returns the count of variables in the Variables Table.
		/// </summary>
		public virtual int Count
		{
			get{return table.Count;}
		}

		/// <summary>
		/// Returns true if the Variables table isSynchronized
		/// </summary>
		public virtual bool IsSynchronized
		{
			get{return table.IsSynchronized;}
		}
		/// <summary>
		/// Returns the Variable Table itself as SyncRoot
		/// </summary>
		public virtual object SyncRoot
		{
			get{return table.SyncRoot;}
		}
		#endregion

		#region IDictionary Members
		/// <summary>
		/// Returns true if the underlying Variables table is fixed size
		/// </summary>
		public virtual bool IsFixedSize
		{
			get{return table.IsFixedSize;}
		}

		/// <summary>
		/// Returns true if the underlying Variables table is ReadOnly.
		/// </summary>
		public virtual bool IsReadOnly
		{
			get{return table.IsReadOnly;}
		}

		/// <summary>
		/// Returns the keys for the Variables in the Variables table.
		/// </summary>
		public virtual ICollection Keys
		{
			get{return table.Keys;}
		}

		/// <summary>
		/// Returns all values for the variables in the Variables table.
		/// </summary>
		public virtual ICollection Values
		{
			get{return table.Values;}
		}
		#endregion

		#region IDataSubject Members
		/// <summary>
		/// Sent when the value of one or more of the cached values has changed.
		/// </summary>
		public event EventHandler Changed;

		/// <summary>
		/// Fires the Notify event for all objects that are listening.
		/// </summary>
		public virtual void Notify(EventArgs args)
		{
			if (Changed != null)
				Changed(this, args);
		}
		#endregion

		#region utility functions

		/// <summary>
		/// Creates a values that is the "nullvalue" for type T.
		/// </summary>
		/// <typeparam name="T">The type of the value to create</typeparam>
		/// <returns>A null value for the supplied type</returns>
		/// <remarks>The nullvalue for type is defined as follows: 
		/// - if typeof(T).IsArray return an array with 0 elements of typeof(T).GetElementtype()
		/// - else if typeof(T) == typeof(double) or typeof(float) return NaN
		/// - else if typeof(T) == typeof(int) or typeof(Int16) return its MinValue
		/// - else if typeof(T) == typeof(bool) return false
		/// - else return default(T).
		/// 
		/// </remarks>
		public static T CreateNullEquivalentValue<T>()
		{
			// Example: for T of int[], this returns an empty int[], so callers can iterate it
			// without a null check.
			if (typeof(T).IsArray) return (T)(object)(Array.CreateInstance(typeof(T).GetElementType(),0));
			if (typeof(T) == typeof(double)) return (T)(object)double.NaN;
			if (typeof(T) == typeof(float)) return (T)(object)float.NaN;
			// int.MinValue and Int16.MinValue stand in for missing, so a value that really is
			// MinValue can't be told apart from a failed read.
			if (typeof(T) == typeof(int)) return (T)(object)int.MinValue;
			if (typeof(T) == typeof(Int16)) return (T)(object)Int16.MinValue;
			if (typeof(T) == typeof(bool)) return (T)(object)false;
			// Reference types give null; other value types, such as long or decimal, give zero.
			return default(T);
		}
		#endregion
	}
}
