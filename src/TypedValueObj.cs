using System;
using System.Collections;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// A Typed Generic implementation of ValueObj.  Implementation can be made without code casting because of
	/// the constrained generic type of T.
	/// </summary>
	/// <typeparam name="K">The type of the key </typeparam>
	/// <typeparam name="T">Type of the value</typeparam>
	public class TypedKeyValueObj<K, T> : ValObject
	{
		private K m_typedKey;
		private T m_typedValue;

		public TypedKeyValueObj(K key)
			:this(key, default(T))
		{}

		public TypedKeyValueObj(K key, T value)
			: base(key, value)
		{
			m_typedKey = key;
			m_typedValue = value;
		}

		public K TypedKey { get { return m_typedKey; } }

		public T TypedValue
		{
			get
			{
				if (HasGetter)
					m_typedValue = (T)Value;
				return m_typedValue;
			}
			set
			{
				// With a setter the write goes through Value, which boxes the value, calls the
				// setter and then notifies; otherwise the setter hook is bypassed and both caches
				// are updated directly.
				if(HasSetter)
					Value = value;
				else
				{
					m_typedValue = value;
					// m_Value must stay in step with m_typedValue, because the base Value getter
					// returns m_Value when no getter is configured.
					m_Value = m_typedValue;
					Notify(null);
				}
			}
		}

		protected override void AssignValue(object value)
		{
			m_Value = value;
			// Throws InvalidCastException when the value is not a T, or is null for a value-type
			// T; m_Value has already been changed by then.
			m_typedValue = (T)m_Value;
		}
	}

	/// <summary>
	/// A Typed Generic implementation of ValueObj.  Use when keys are assumed to the string name.  Lookup performed in a Variables 
	/// dictionary are quicker.  This is due to Hashtable operations using ReferenceEquals instead of ValType.Equals(...)to test equality.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class TypedValueObj<T> : TypedKeyValueObj<string, T>
	{
		public TypedValueObj(string key) : base(key) {}
		public TypedValueObj(string key, T value) : base(key, value) {}
	}
}
