/*
 * Debugging aids, most of them marked Conditional, so calls are removed from any caller compiled
 * without DEBUG or, for the table methods, without DEBUG_VIEWER. When a call is removed, its
 * arguments are not evaluated either. Viewer keeps three process-wide hashtables keyed by string;
 * each add either inserts a key or replaces that key's previous entry. File writes arrays to text
 * files, one element or one pair per line. Print lists a request's public properties on the
 * console, and MemoryResource uses reflection to report large arrays that an object's fields still
 * reference.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Diagnostics;
using Agilent.Common.MemoryManager;
using Agilent.SAPhysics.IQPairs;
using Agilent.SA.InstInterfaces;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Debug related classes
    /// </summary>
    public class Debug
    {
        /// <summary>
        /// Forwards to the framework assert; because of the Conditional attribute, the whole call
        /// vanishes from non-DEBUG callers, including any work done to build the message.
        /// </summary>
        [Conditional("DEBUG")]
        public static void Assert(bool condition, string message = null)
        {
            System.Diagnostics.Debug.Assert(condition, message);
        }

        public class Viewer
        {
            public static Hashtable ScalarTable
            {
                get { return null; }
            }

            public static Hashtable TraceTable
            {
                get { return null; }
            }

            public static Hashtable PhysicsTable
            {
                get { return null; }
            }

            #region Consts
            /// <summary>
            /// The tables are wrapped by Hashtable.Synchronized, but the add methods still take
            /// LockValue so that the existing-key check and the following write act as one step,
            /// and ClearAllTables empties all three together.
            /// </summary>
            private static Hashtable TraceViewTable = Hashtable.Synchronized(new Hashtable());
            private static Hashtable ScalarValTable = Hashtable.Synchronized(new Hashtable());
            private static Hashtable PhysicsParamTable = Hashtable.Synchronized(new Hashtable());
            private static object LockValue = new object();

            #endregion

            [Conditional("DEBUG_VIEWER")]
            public static void ClearAllTables()
            {
                lock(LockValue)
                {
                    ScalarValTable.Clear();
                    TraceViewTable.Clear();
                    PhysicsParamTable.Clear();
                }
            }

            /// <summary>
            /// Stores the caller's array reference as given, so later changes the caller makes to
            /// that array show up in the table.
            /// </summary>
            [Conditional("DEBUG_VIEWER")]
            public static void AddTraceToTable(Array array, string key)
            {
                lock(LockValue)
                {
                    if (TraceViewTable.Contains(key))
                    {
                        TraceViewTable[key] = array;
                        return;
                    }
                    TraceViewTable.Add(key, array);
                }
            }

            /// <summary>
            /// Stores a fresh array holding the first length elements, typed by the runtime type of
            /// element 0; e.g. a double[1000] with length 200 stores a new 200-element array. An
            /// empty array, or a length beyond array.Length, throws before the table is touched.
            /// </summary>
            [Conditional("DEBUG_VIEWER")]
            public static void AddTraceToTable(Array array, int length, string key)
            {
                lock (LockValue)
                {
                    Array destArray = Array.CreateInstance(array.GetValue(0).GetType(), length);
                    Array.Copy(array, destArray, length);
                    if (TraceViewTable.Contains(key))
                    {
                        TraceViewTable[key] = destArray;
                        return;
                    }
                    TraceViewTable.Add(key, destArray);
                }
            }

            /// <summary>
            /// Same replace-or-add pattern as the trace table; the object reference is stored as
            /// given.
            /// </summary>
            [Conditional("DEBUG_VIEWER")]
            public static void AddScalarToTable(Object obj, string key)
            {
                lock (LockValue)
                {
                    if (ScalarValTable.Contains(key))
                    {
                        ScalarValTable[key] = obj;
                        return;
                    }
                    ScalarValTable.Add(key, obj);
                }
            }

            /// <summary>
            /// Captures obj's public property values at call time into a new name-to-value
            /// hashtable and stores that under key, so later changes to obj do not appear in the
            /// table.
            /// </summary>
            [Conditional("DEBUG_VIEWER")]
            public static void AddPhysicsParamsToTable(string key, Object obj)
            {
                lock(LockValue)
                {
                    Hashtable ht = new Hashtable();
                    Type t = obj.GetType();
                    System.Reflection.PropertyInfo[] objProps = t.GetProperties();

                    foreach(var prop in objProps)
                    {
                        var propName = prop.Name;
                        // Item is the property name an indexer gets by default, and GetValue
                        // without index arguments fails for indexers; PhysicsParameters is also
                        // left out of the snapshot.
                        if(propName!="Item" && propName!="PhysicsParameters")
                        {
                            var val = prop.GetValue(obj, null);
                            // If a property name occurs more than once in the reflected list, only
                            // the first value is kept.
                            if(!ht.ContainsKey(propName))
                            {
                                ht.Add(propName, val);
                            }
                        }
                    }
                    if(PhysicsParamTable.Contains(key))
                    {
                        PhysicsParamTable[key]=ht;
                        return;
                    }
                    PhysicsParamTable.Add(key, ht);
                }
            }

            public static System.Array GetTraceFromTable(string key)
            {
                return null;
            }

            public static string[] GetKeysInTraceTable()
            {
                return null;
            }

            /// <summary>
            /// Empties only the trace table; scalars and physics parameters keep their entries.
            /// </summary>
            [Conditional("DEBUG_VIEWER")]
            public static void ClearTraceTable()
            {
                  if (TraceViewTable.Count>0)
                  {
                      TraceViewTable.Clear();  
                  }
            }

            /// <summary>
            /// Empties only the scalar table; traces and physics parameters keep their entries.
            /// </summary>
            [Conditional("DEBUG_VIEWER")]
            public static void ClearScalarTable()
            {
                if (ScalarValTable.Count > 0)
                {
                    ScalarValTable.Clear();
                }
            }
        }

        public class File
        {
            #region Consts
            private static object _synch = new object();
            #endregion

            /// <summary>
            /// Writes each element on its own line using its ToString text, replacing any earlier
            /// contents of fileName.
            /// </summary>
            [Conditional("DEBUG")]
            public static void DumpArrayToFile(System.Array array, string fileName)
            {
                lock (_synch)
                {
                    Stream outFile;
                    try
                    {
                        // Truncate empties an existing file but throws FileNotFoundException when
                        // the file is missing. That is the only error that falls back to creating
                        // the file; any other failure, such as a bad path or denied access,
                        // propagates to the caller.
                        outFile = System.IO.File.Open(fileName, FileMode.Truncate);
                    }
                    catch (System.Exception e)
                    {
                        if (e is System.IO.FileNotFoundException)
                        {
                            outFile = System.IO.File.Open(fileName, FileMode.Create);
                        }
                        else
                        {
                            throw;
                        }
                    }
                    StreamWriter stream = new StreamWriter(outFile);
                    foreach (object obj in array)
                    {
                        stream.WriteLine(obj);
                    }
                    stream.Close();
                    outFile.Close();
                }
            }

            /// <summary>
            /// Reads array as interleaved pairs and writes elements 2i and 2i+1 tab-separated on
            /// each line; a 6-element array gives 3 lines, and with 5 elements the last one is not
            /// written because Length/2 rounds down to 2.
            /// </summary>
            [Conditional("DEBUG")]
            public static void DumpComplexToFile(System.Array array, string fileName)
            {
                lock (_synch)
                {
                    Stream outFile;
                    try
                    {
                        outFile = System.IO.File.Open(fileName, FileMode.Truncate);
                    }
                    catch (System.Exception e)
                    {
                        if (e is System.IO.FileNotFoundException)
                        {
                            outFile = System.IO.File.Open(fileName, FileMode.Create);
                        }
                        else
                        {
                            throw;
                        }
                    }
                    StreamWriter stream = new StreamWriter(outFile);
                    for (int i = 0; i <array.Length/2; i++)
                    {
                        stream.WriteLine(array.GetValue(i*2).ToString()+"\t"+array.GetValue(i*2+1).ToString());
                    }

                    stream.Close();
                    outFile.Close();
                }
            }
        }

        public class Print
        {

            /// <summary>
            /// Prints each public property of the request's runtime type, except Item and
            /// PhysicsParameters, as a "name : value" line between start and end banners.
            /// </summary>
            [Conditional("DEBUG")]
            public static void PrintIQPhysicsParams(IQPairsRequest iqReq)
            {
                Type t = iqReq.GetType();
                System.Reflection.PropertyInfo[] objProps = t.GetProperties();
                Console.WriteLine("======= START Physics Parameters =======");
                foreach(var prop in objProps)
                {
                    var propName = prop.Name;
                    if(propName!="Item" && propName!="PhysicsParameters")
                    {
                        var val = prop.GetValue(iqReq, null);

                        Console.WriteLine("{0} : {1}", prop.Name, val.ToString());
                    }
                }
                Console.WriteLine("======= END Physics Parameters =======");
            }
        }
    
        public class MemoryResource
        {
            /// <summary>
            /// Walks all public and non-public instance fields of target's runtime type. For each
            /// field, or each dictionary entry held in a field, that is an array of more than 100
            /// elements, it prints a line naming it as still to be released.
            /// </summary>
            [Conditional("DEBUG")]
            public static void VerifyMacResourceReleased(Object target)
            {
                FieldInfo[] infos = target.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
                foreach (FieldInfo info in infos)
                {
                    Object targetInfo = info.GetValue(target);
                    if (!CheckIfMemoryResource(targetInfo, info.Name, target.ToString()))
                    {
                        // A field that is not itself a reported array is looked into only if it
                        // implements IDictionary; each entry is then checked under a name of the
                        // form field[key].
                        System.Collections.IDictionary dictTarget = targetInfo as System.Collections.IDictionary;
                        if (dictTarget != null)
                        {
                            foreach (DictionaryEntry de in dictTarget)
                            {
                                // Entries wrapped in ValObject are unwrapped: the wrapped Value is
                                // checked, and the ValObject's own Key is used in the printed name
                                // instead of the dictionary key.
                                ValObject varVal = de.Value as ValObject;
                                if (varVal == null)
                                {
                                    string name = info.Name + "[" + de.Key.ToString() +"]";
                                    CheckIfMemoryResource(de.Value, name, target.ToString());
                                }
                                else
                                {
                                    string name = info.Name + "[" + varVal.Key.ToString() + "]";
                                    CheckIfMemoryResource(varVal.Value, name, target.ToString());
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Returns true and prints parentName.name only when target is an array longer than 100
            /// elements and the shared trace switch is at verbose level. Below verbose, every check
            /// returns false, so nothing prints, although dictionaries are still enumerated.
            /// </summary>
            private static bool CheckIfMemoryResource(Object target, string name, string parentName)
            {
                System.Array array = target as Array;
                if (array != null && array.Length > 100 && Diagnostics.TraceSwitch.TraceVerbose)
                {
                    Console.WriteLine(parentName+"."+name + " must be released.");
                    return true;
                }
                return false;
            }
        }
    }
}
