/*
 * Keeps default variables in the inherited table and named section collections in
 * m_variableSections, and routes lookups across both. Reads by key search the default table first,
 * then each section in enumeration order, returning the first match or null. Writes by key update
 * the first section holding the key, otherwise the default table. The two-key indexer and Add
 * choose by section name; the default section key (Generic unless given) means the inherited
 * table. Building variables and relations runs the default step once, then each section not yet
 * built; the indexers, build steps and enumerating members share one lock.
 */
using System;
using System.Collections.Generic;
using Agilent.Physics;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Variables collection made of a default section and named sub-sections.
    /// </summary>
    public class SectionedVariables : MacMeasVariablesBase
    {
        /// <summary>
        /// Sections keyed by name; the default section is never stored here, because AddSection
        /// refuses its key.
        /// </summary>
        private MeasVariablesCollection m_variableSections;

        private string m_defaultSectionKey;
	    private object m_lock = new object();
        private bool m_constructDefaultRelationsDone;
        private bool m_constructDefaultVariablesDone;
        
		/// <summary>
		/// Example: new SectionedVariables("Meas") names the section collection Meas_sections and
		/// uses Generic as the default key.
		/// </summary>
		public SectionedVariables(string name, string defaultSectionKey = "Generic") : base(name)
		{
            m_variableSections = new MeasVariablesCollection(name + "_sections");
            m_defaultSectionKey = defaultSectionKey;
		}

        public override object this[object key]
        {
            get
            {
                lock (m_lock)
                {
                    // A key in the default table shadows the same key in any section.
                    if (table.ContainsKey(key))
                    {
                        return base[key];
                    }

                    foreach (var sec in m_variableSections.Values)
                    {
                        if (sec.Contains(key))
                        {
                            return sec[key];
                        }
                    }

                    return null;
                }
            }
            set
            {
                lock (m_lock)
                {
                    // A value that is not an IValObject is not stored anywhere; only a debug
                    // assertion reports it.
                    if (value is IValObject)
                    {
                        foreach (var sec in m_variableSections.Values)
                        {
                            if (sec.Contains(key))
                            {
                                sec[key] = (IValObject)value;
                                return;
                            }
                        }

                        // A key found in no section lands in the default table, even when it is
                        // new.
                        base[key] = value;
                    }
                    else
                    {
                        Utils.AssertUtil.DebugAssert(string.Format("[{0}]SectionedVariables[{1}].set", this.ToString(), key.ToString()), false, "Only IValObject instances are allowed in this class, typeof(value)=" + value.GetType().Name);
                    }
                }
            }
        }

        public override IValObject this[string key]
        {
            get
            {
                lock (m_lock)
                {
                    if (this.table.ContainsKey(key))
                    {
                        return base[key];
                    }

                    foreach (var sec in m_variableSections.Values)
                    {
                        if (sec.Contains(key))
                        {
                            return sec[key];
                        }
                    }

                    return null;
                }
            }
            set
            {
                lock (m_lock)
                {
                    // Setters look in the sections first while getters look in the default table
                    // first, so a key held in both is read from the default table but written to
                    // the section.
                    foreach (var sec in m_variableSections.Values)
                    {
                        if (sec.Contains(key))
                        {
                            sec[key] = value;
                            return;
                        }
                    }

                    base[key] = value;
                }
            }
        }

        protected override void DoConstructRelations()
        {			
			lock (m_lock)
			{
				// The flag is only set by the base DoConstructDefaultRelations, so an override
				// that skips the base call runs again on every call.
				if (!m_constructDefaultRelationsDone)
				{
					DoConstructDefaultRelations();
				}

				foreach (var sec in m_variableSections.Values)
				{
					// Sections already built are skipped, so a section added after a first pass is
					// built on the next call.
					if (!sec.ConstructRelationsDone)
					{
						sec.ConstructRelations();
					}
				}
			}
        }

        protected override void DoConstructVariables()
        {
			lock (m_lock)
			{
				if (!m_constructDefaultVariablesDone)
				{
					DoConstructDefaultVariables();
				}

				foreach (var sec in m_variableSections.Values)
				{
					if (!sec.ConstructVariablesDone)
					{
						sec.ConstructVariables();
					}
				}
			}
        }

        protected virtual void DoConstructDefaultRelations()
        {
            // Setting this flag is what stops the default relation step from repeating.
            m_constructDefaultRelationsDone = true;
        }

        protected virtual void DoConstructDefaultVariables()
        {
            // Setting this flag is what stops the default variable step from repeating.
            m_constructDefaultVariablesDone = true;
        }

        public IValObject this[string sectionKey, object itemKey]
		{
			get
			{
				lock (m_lock)
				{
					// The default key goes to the inherited object indexer, and its result is cast
					// to IValObject.
					if (sectionKey == m_defaultSectionKey)
					{
						return (IValObject)base[itemKey];
					}
					// Any other key is resolved by the section collection's two-key indexer.
					return m_variableSections[sectionKey, itemKey];
				}

			}
			set
			{
				lock (m_lock)
				{
					if (sectionKey == m_defaultSectionKey)
					{
						base[itemKey] = value;
					}
					else
					{
						m_variableSections[sectionKey, itemKey] = value;
					}
				}
			}
		}

	    public void AddSection(string sectionKey, IMacMeasVariables section)
	    {
		    // Only the default key is rejected here; any other repeated key is left to the section
		    // collection's Add.
		    if (sectionKey == m_defaultSectionKey)
		    {
				throw new System.ArgumentException(string.Format("[{0}]Section already exists: {1}", this.ToString(), m_defaultSectionKey));
		    }
		    m_variableSections.Add(sectionKey, section);
	    }

        public virtual void Add(string sectionKey, object key, object val)
        {
            if (sectionKey == m_defaultSectionKey)
            {
                // Items for the default section go to the inherited Add.
                Add(key, val);
                return;
            }

            if (m_variableSections.ContainsKey(sectionKey))
            {
                var section = m_variableSections[sectionKey];
                section.Add(key, val);
            }
            else
            {
                // An unknown section only raises a debug assertion, and the item is not added.
                Utils.AssertUtil.DebugAssert(string.Format("[{0}]SectionedVariables.Add()", this.ToString()), false, "Section does not exist: " + sectionKey.ToString());
            }
        }

        public virtual void Add(string sectionKey, string key, object val)
        {
            if (sectionKey == m_defaultSectionKey)
            {
                Add(key, val);
                return;
            }

            if (m_variableSections.ContainsKey(sectionKey))
            {
                var section = m_variableSections[sectionKey];
                section.Add(key, val);
            }
            else
            {
                Utils.AssertUtil.DebugAssert(string.Format("[{0}]SectionedVariables.Add()", this.ToString()), false, "Section does not exist: " + sectionKey);
            }
        }

        public T SafeGetItemValue<T>(string sectionKey, object itemKey)
        {
            if (sectionKey == m_defaultSectionKey)
            {
                // Default-section reads go to the inherited SafeGetValue; other sections are
                // resolved by the section collection.
                return SafeGetValue<T>(itemKey);
            }
            else
            {
                return m_variableSections.SafeGetItemValue<T>(sectionKey, itemKey);
            }
        }

        public T SafeGetVariables<T>(string key) where T : class, IMacMeasVariables
        {
            if (key == m_defaultSectionKey)
            {
                // For the default key this object itself is returned; the as cast gives null if it
                // is not a T.
                return this as T;
            }
            else
            {
                return m_variableSections.SafeGetVariables<T>(key);
            }
        }

        public int TotalCount
        {
            get
            {
                // Counts are summed across all tables, so a key held in two tables is counted
                // twice.
                int totalCount = this.table.Count;
                lock (m_lock)
                {
                    foreach (var sec in m_variableSections.Values)
                    {
                        totalCount += sec.Count;
                    }
                }
                return totalCount;
            }
        }

	    public void ClearAll()
	    {
		    lock (m_lock)
		    {
				this.table.Clear();

			    foreach (var sec in m_variableSections.Values)
			    {
					sec.Clear();
			    }
		    }
	    }

        public string[] SectionKeys
        {
            get
            {
                List<string> keys = new List<string>();

                lock (m_lock)
                {
                    // The default key always comes first, then section names in the collection's
                    // order.
                    keys.Add(m_defaultSectionKey);
                    keys.AddRange(m_variableSections.Keys);
                }

                return keys.ToArray();
            }
        }

        public object[] AllItemKeys
        {
            get
            {
                List<object> itemKeys = new List<object>();

                lock (m_lock)
                {
                    // Keys from all tables are concatenated, without removing duplicates.
                    foreach (object key in this.table.Keys)
                    {
                        itemKeys.Add(key);
                    }

                    foreach (var sec in m_variableSections.Values)
                    {
                        foreach (object key in sec.Keys)
                        {
                            itemKeys.Add(key);
                        }
                    }
                }

                return itemKeys.ToArray();
            }
        }

        public IValObject[] AllItemValues
        {
            get
            {
                List<IValObject> itemValues = new List<IValObject>();

                lock (m_lock)
                {
                    foreach (object v in this.table.Values)
                    {
                        // Entries that are not IValObject are skipped, so this array can be
                        // shorter than AllItemKeys.
                        if (v is IValObject)
                        {
                            var iv = v as IValObject;
                            itemValues.Add(iv);
                        }
                    }

                    foreach (var sec in m_variableSections.Values)
                    {
                        foreach (object v in sec.Values)
                        {
                            if (v is IValObject)
                            {
                                var iv = v as IValObject;
                                itemValues.Add(iv);
                            }
                        }
                    }
                }

                return itemValues.ToArray();
            }
        }

        public void SetAllValues(object itemKey, object value)
        {
            // The default-table entry is set only if it is an IValObject; the section collection's
            // SetAllValues is then given the same key and value.
            if (this.table.ContainsKey(itemKey))
            {
                var iv = table[itemKey] as IValObject;
                if (iv != null)
                {
                    iv.Value = value;
                }
            }
                
            m_variableSections.SetAllValues(itemKey, value);
        }
    }
}
