namespace Agilent.SA.MAC
{
	/// <summary>
	/// Provides default implementation for IMacMeasVariables interface. 
	/// </summary>
	public abstract class MacMeasVariablesBase : Variables, IMacMeasVariables
	{
		#region construction **************************************************************
		/// <summary>
		/// class constructor
		/// </summary>
		/// <param name="name">name for the variable group, defaults to null.</param>
		public MacMeasVariablesBase(string name = null)
		{
			m_name = name;
		}
		#endregion construction

		#region IMacMeasVariables interface members ***********************************************

		/// <summary>
		/// Returns true if ConstructVariables has completed successfully.  Otherwise returns false.
		/// </summary>
		public bool ConstructVariablesDone { get { return m_constructVariablesDone; } }

		/// <summary>
		/// Returns true if ConstructRelations has completed successfully.  Otherwise returns false.
		/// </summary>
		public bool ConstructRelationsDone { get { return m_constructRelationsDone; } }
		
		/// <summary>
		/// This method sets up the relations which needs to be established between the parts of Variables ( eg. between attenuation and reflevel).
		/// If ConstructRelations has already completed success (ConstructRelationsDone returns true) it will not execute.  
		/// </summary>
		public void ConstructRelations()
		{
			// The flag is set only once DoConstructRelations returns, so an exception leaves it
			// false and the next call runs the whole method again.
			if (m_constructRelationsDone) return;

			// A retry after a partial failure can hit keys already added, and Add then throws on
			// the duplicate key.
			DoConstructRelations();
			m_constructRelationsDone = true;
		}

		/// <summary>
		/// This method sets up the default values for Variables of the mode, it should be called once when mode was init.
		/// If ConstructVariables has already completed success (ConstructVariablesDone returns true) it will not execute.  
		/// </summary>
		public void ConstructVariables()
		{
			if (m_constructVariablesDone) return;

			// Any variables added before a failure stay in the table, so a retried
			// DoConstructVariables has to cope with keys already present.
			DoConstructVariables();
			m_constructVariablesDone = true;
		}

		/// <summary>
		/// Returns the ID of this object.
		/// </summary>
		public int ID { get { return m_Id; } set { m_Id = value; } }

		/// <summary>
		/// Returns the name of this object.
		/// </summary>
		public string Name { get { return m_name; } set { m_name = value; } }
		
		/// <summary>
		/// Returns a string that represents the current object -- typically the object's name.
		/// </summary>
		public override string ToString(){
			// Example: ID 7 and name "Spectrum" give "7:Spectrum"; a null name gives "7:".
			return string.Format("{0}:{1}", m_Id, m_name);
		}

		#endregion IMacMeasVariables interface members

		#region protected members ***********************************************

		#region methods ***********************************************
		/// <summary>
		/// Implements derived class specific construction each time ConstructRelations() is called until it succeeds.
		/// </summary>
		///  <remarks>
		/// This method is called only once per run of the Mode until it returns successfully.
		/// If it fails the next time ConstructRelations is called it will call DoConstructRelations() again to give the child class another chance to construct itself.
		/// </remarks>
		protected abstract void DoConstructRelations();

		/// <summary>
		/// Implements derived class specific construction each time ConstructVariables() is called until it succeeds.
		/// </summary>
		/// <remarks>
		/// This method is called only once per run of the Mode until it returns successfully.
		/// If it fails the next time ConstructVariables is called it will call DoConstructVariables() again to give the child class another chance to construct itself.
		/// </remarks>
		protected abstract void DoConstructVariables( );

		/// <summary>
		/// Adds a new ValObject and its defines its Key and Value. 
		/// </summary>
		public void Add(ValObject valObj)
		{
			// The object's own Key is the table key, so a lookup by the same key finds this
			// wrapper; duplicate keys throw.
			this.table.Add(valObj.Key, valObj);
		}

		/// <summary>
		/// Adds a new TypedKeyValue variable of type K
		/// </summary>
		protected TypedKeyValueObj<K, T> Add<K, T>(K key, T value)
		{
			// The caller gets the typed object back to hook getters, setters or Changed handlers
			// without looking it up again.
			TypedKeyValueObj<K, T> result = new TypedKeyValueObj<K, T>(key, value);
			Add(result);
			return result;
		}

		/// <summary>
		/// Adds a new TypedValue variable of type T
		/// </summary>
		protected TypedValueObj<T> Add<T>(string key, T value)
		{
			TypedValueObj<T> result = new TypedValueObj<T>(key, value);
			Add(result);
			return result;
		}
		#endregion methods

		#region fields ***********************************************
		/// <summary>
		/// Identifier of this object.
		/// </summary>
		protected int m_Id = Agilent.SA.MAC.Diagnostics.NextID;
		#endregion fields

	#endregion Protected members

	#region Privates
		private string m_name;
		private bool m_constructVariablesDone;
		private bool m_constructRelationsDone;
	#endregion Privates
	}
}
