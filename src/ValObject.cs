using System;
using Agilent.SA.Utils;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// IValObject implementation
	/// </summary>
	public class ValObject: ExtendedMBRObject, IValObject
	{

		protected object m_Key;
		protected object m_Value;

		public ValObject(object key)
		{
			m_Key = key;
		}

		public ValObject(object key, object val)
		{
			m_Key = key;
			m_Value = val;
		}

		/// <summary>
		/// This is an event handler for the Changed event in another IValObject.
		/// </summary>
		public void ChangeCallback(Object sender, EventArgs args)
		{
			IValObject val = (IValObject)sender;

			// Comparison is by reference, so boxed value types such as two equal doubles always
			// count as different and the assignment runs; a shared reference stops a feedback loop
			// when two objects are wired to each other.
			if (m_Value != val.Value) 
				Value = val.Value;
		}

		#region IValObject Members

		public virtual object Key
		{
			get {return m_Key;}
		}

		/// <summary>
		/// Gets the current value of this object.
		/// </summary>
		/// <remarks>If a Getter Deletage has been configured the value is requested using this delegate and the return value
		/// is used to set this objects value and is also returned to the caller.  This allows objects values to be synchronized
		/// to objects outside the Variables Dictionary.
		/// Otherwise, the current cached value is returned.</remarks>
		public virtual object Value 
		{
			get
			{
				// With a getter the cache is refreshed on every read, so the getter's result
				// overwrites any value set earlier.
				if (Getter != null)
					AssignValue(Getter());
				return m_Value;
			}

			set
			{
				// The setter's return value, not the incoming value, becomes the cached value.
				if (Setter != null)
					AssignValue(Setter(value));
				else
					AssignValue(value);
				// Notify fires on every set, even when the new value equals the old one.
				Notify(null);
			}
		}

		public virtual event GetValueHandler Getter;
		public virtual event SetValueHandler Setter;

		/// <summary>
		/// True when the ValueChanged Event has a getter delegate configured
		/// </summary>
		protected bool HasGetter
		{
			get { return Getter != null; }
		}

		/// <summary>
		/// True when the ValueChanged Event has a setter delegate configured
		/// </summary>
		protected bool HasSetter
		{
			get { return Setter != null; }
		}

		/// <summary>
		/// Sets the cache for the new value.  Overrides can test or coerce the value.
		/// </summary>
		/// <param name="value"></param>
		protected virtual void AssignValue(object value)
		{
			m_Value = value;
		}

		#endregion

		#region IDataSubject Members

		public virtual event EventHandler Changed;

		/// <summary>
		/// Sends a notification of the objects value having changed
		/// </summary>
		public virtual void Notify(EventArgs args)
		{
			// Handlers receive null arguments when raised from the Value setter.
			if (Changed != null) Changed(this, args);
		}

		#endregion
	}

}
