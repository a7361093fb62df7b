using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Agilent.SA.Utils;

namespace Agilent.SA.MAC
{
    /// <summary> 
    /// Class containing a dictionary of different kinds of variables used internally for a measurment.
    /// The dictionary index can be used by subclasses to assign an index to be used as a key 
    /// for retrieval of the variables. The responsibility of managing the indecis is up to the instances
    /// of the subclasses. This class refrains from imposing a kind of index assigemnet policy.
    /// </summary>
    public class MeasVariablesCollection : IMeasVariablesCollection, IDictionary<string, IMacMeasVariables>, ICollection<KeyValuePair<string, IMacMeasVariables>>, IEnumerable<KeyValuePair<string, IMacMeasVariables>>, IEnumerable, INamedComponent
    {
        private String          m_name;
        /// <summary>
        /// Each instance takes a new ID from Diagnostics.NextID at construction. The ID setter can
        /// overwrite it.
        /// </summary>
        protected Int32         m_Id = Diagnostics.NextID;

        private Dictionary<string, IMacMeasVariables> m_variablesCollection = new Dictionary<string, IMacMeasVariables>();

        public MeasVariablesCollection(string name)
        {
            m_name = name;
        }


        /// <summary> 
        /// Safely get the value of ValObject stored in this collection of variables.
        /// If the key at variablesKey into the collection, and the key at itemKey into
        /// the collection at variableKey doesn't exist, returns null.
        /// </summary>
        /// <param name="variablesKey"></param>
        /// <param name="itemKey"></param>
        public T SafeGetItemValue<T>(string variablesKey, object itemKey)
        {
            // A missing key is asserted and yields Variables.CreateNullEquivalentValue<T>() rather
            // than throwing. An existing entry must implement IVariables, or the explicit cast
            // below throws.
            if( ! m_variablesCollection.ContainsKey(variablesKey))
            {
                string funcCallString = String.Format("MeasVariablesCollection[{0}].SafeGetItem<{1}>()",variablesKey,typeof(T).Name);
                string failMsg = String.Format("Collection does not not contain key '{0}'", variablesKey);
                AssertUtil.DebugAssert(funcCallString, false, failMsg);

                return Variables.CreateNullEquivalentValue<T>();
            }

            if (m_variablesCollection[variablesKey] == null)
            {
                return Variables.CreateNullEquivalentValue<T>();
            }

            // This will return null if the ValType can't be converted to a T.
            return m_variablesCollection[variablesKey].SafeGetValue<T>(itemKey);
        }
        
        /// <summary>
        /// Safely get the collection of measured variables associated with this key.
        /// An assert is thrown and value returned is null on:
        ///     1. Collection contains no entry for the given key.
        ///     2. The saved reference object is null.
        ///     3. The saved reference object can't be cast to specified T.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"> The key into the collection that contains the item. </param>
        /// <returns></returns>
        public T SafeGetVariables<T>(string key) where T : class,IMacMeasVariables
        {
            // Check that the key exists, if not return default
            if( ! m_variablesCollection.ContainsKey(key))
            {
                string funcCallString = String.Format("MeasVariablesCollection[{0}].SafeGetVariables<{1}>()",key,typeof(T).Name);
                string failMsg = String.Format("Collection does not contain key '{0}'", key);
                AssertUtil.DebugAssert(funcCallString, false, failMsg);

                return null;
            }

            // This entry may be null, because Add and the indexer store whatever they are given.
            IMacMeasVariables item = m_variablesCollection[key];

            // Check for null storage.
            if (item == null)
            {
                string funcCallString = String.Format("MeasVariablesCollection[{0}].SafeGetVariables<{1}>()", key, typeof(T).Name);
                string failMsg = String.Format("Entry for key '{0}' is null",key);
                AssertUtil.DebugAssert(funcCallString, false, failMsg);

                return null;
            }

            // Check if the variables at the desired key can be returned as a T, if not return null
            T variables = item as T;

            // `as` gives null on a type mismatch instead of throwing, so a wrong T ends here with
            // an assert.
            if (variables == null)
            {
                string funcCallString = String.Format("MeasVariablesCollection[{0}].SafeGetVariables<{1}>()", key, typeof(T).Name);
                string failMsg = String.Format("Could not convert m_variablesCollection[{0}] from type {1} to {2}", key, item.GetType().Name, typeof(T).Name);
                AssertUtil.DebugAssert(funcCallString, false, failMsg);

                return null;
            }

            return variables;
        }
        
        /// <summary> 
        /// Safely set all items with the given index to the given value 
        /// </summary>
        /// <param name="itemKey"></param>
        /// <param name="value"></param>
        public void SetAllValues(object itemKey, object value)
        {
            // Every entry must be non-null and implement IDictionary. Entries without itemKey, or
            // whose item is not an IValObject, are skipped without notice. The existing value
            // object is updated, not replaced.
            foreach (IMacMeasVariables variables in m_variablesCollection.Values)
            {
                if (variables.Contains(itemKey))
                {
                    IValObject valObj = ((IDictionary)variables)[itemKey] as IValObject;

                    if (valObj != null)
                    {
                        valObj.Value = value;
                    }
                }
            }
        }

        /// <summary> 
        /// Get/Set an item at the given indexer saved at the key in variablesKey 
        /// </summary>
        /// <param name="variablesKey">  The uniquely identifying key to return  </param>
        /// <param name="itemKey">       The key into the variables collection    </param>
        public IValObject this[string variablesKey, object itemKey]
        {
            // Returns null for a missing key, a null entry, or an item that is not an IValObject.
            // Unlike the setter, it never asserts.
            get
            {
                if( ! m_variablesCollection.ContainsKey(variablesKey))
                {
                    return null;
                }

                IMacMeasVariables item = m_variablesCollection[variablesKey];

                if (item != null)
                {
                    return ((IDictionary)item)[itemKey] as IValObject;
                }

                return null;
            }
            // Never creates a variables entry: a missing key or null entry only asserts. Unlike
            // SetAllValues, this replaces the stored item object itself.
            set
            {
                if( ! m_variablesCollection.ContainsKey(variablesKey))
                {
                    string funcCallString = String.Format("MeasVariablesCollection[{0}].set", variablesKey);
                    string failMsg = String.Format("Key '{0}' does not exist", variablesKey);
                    AssertUtil.DebugAssert(funcCallString, false, failMsg);

                    return;
                }

                var item = m_variablesCollection[variablesKey];

                if (item != null)
                {
                    ((IDictionary)item)[itemKey] = value;
                }
                else
                {
                    string funcCallString = String.Format("MeasVariablesCollection[{0}].set", variablesKey);
                    string failMsg = String.Format("Entry for key '{0}' is null",variablesKey);
                    AssertUtil.DebugAssert(funcCallString, false, failMsg);
                }
            }
        }

        #region IDictionary Implementation
        public void Add(string key, IMacMeasVariables value)
        {
            // Throws ArgumentException on a duplicate key, as Dictionary does.
            m_variablesCollection.Add(key,value);
        }

        public bool ContainsKey(string key)
        {
            return m_variablesCollection.ContainsKey(key);
        }

        public ICollection<string> Keys
        {
            get { return m_variablesCollection.Keys; }
        }

        public bool Remove(string key)
        {
            return m_variablesCollection.Remove(key);
        }

        public bool TryGetValue(string key, out IMacMeasVariables value)
        {
            return m_variablesCollection.TryGetValue(key,out value);
        }

        public ICollection<IMacMeasVariables> Values
        {
            get { return m_variablesCollection.Values; }
        }

        public IMacMeasVariables this[string key]
        {
            get
            {
                // Throws KeyNotFoundException on a missing key, unlike the Safe* methods.
                return m_variablesCollection[key];
            }
            set
            {
                // Adds the entry or replaces an existing one without an assert. A null value is
                // accepted.
                m_variablesCollection[key] = value;
            }
        }

        #endregion

        #region ICollection<KeyValuePair<string,IMacMeasVariables>> Implementation

        public void Add(KeyValuePair<string, IMacMeasVariables> item)
        {
            ((ICollection<KeyValuePair<string, IMacMeasVariables>>)m_variablesCollection).Add(item);
        }

        public void Clear()
        {
            m_variablesCollection.Clear();
        }

        public bool Contains(KeyValuePair<string, IMacMeasVariables> item)
        {
            return ((ICollection<KeyValuePair<string, IMacMeasVariables>>)m_variablesCollection).Contains(item);
        }

        public void CopyTo(KeyValuePair<string, IMacMeasVariables>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<string, IMacMeasVariables>>)m_variablesCollection).CopyTo(array,arrayIndex);
        }

        public int Count
        {
            get { return m_variablesCollection.Count; }
        }

        public bool IsReadOnly
        {
            get { return ((ICollection<KeyValuePair<string, IMacMeasVariables>>)m_variablesCollection).IsReadOnly; }
        }

        public bool Remove(KeyValuePair<string, IMacMeasVariables> item)
        {
            return ((ICollection<KeyValuePair<string, IMacMeasVariables>>)m_variablesCollection).Remove(item);
        }

        #endregion

        #region IEnumerable<KeyValuePair<string,IMacMeasVariables>> Members

        public IEnumerator<KeyValuePair<string, IMacMeasVariables>> GetEnumerator()
        {
            return m_variablesCollection.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_variablesCollection.GetEnumerator();
        }

        #endregion

        #region INamedComponent Members

        public int ID { get => m_Id; set => m_Id = value; }

        public string Name { get => m_name; set => m_name = value; }
        #endregion
    }
}
