using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Handed out across remoting. InitializeLifetimeService returns null, so a published instance
    /// has no lease and is not collected while remote clients hold it.
    /// </summary>
    public class MacFactory : MarshalByRefObject
    {
        public ErrorsAndWarningsTable GetErrorsAndWarnignsTable()
        {
            return ErrorsAndWarningsTable.GetInstance();
        }

        /// <summary>
        /// Create a MAC.Measurement of the specified type from the specified assembly.
        /// </summary>
        /// <param name="type">String representing the MAC.Measurement type (i.e."Agilent.SA.Acquisition.SampleEngine").</param>
        /// <param name="name">String representing the desired MAC.Measurment name.</param>
        /// <param name="assem">Reference to the assembly that contains the MAC.Measurement.  Pass null for current assembly.</param>
        /// <returns>IMac reference for created measurement or null if unable to create.</returns>
        public IMac CreateMeasurement(string type, string name, Assembly assem)
        {
            return CreateMeasurement(type, name, assem, null);
        }
        /// <summary>
        /// Create a MAC.Measurement of the specified type from the specified assembly.
        /// </summary>
        /// <param name="type">String representing the MAC.Measurement type (i.e."Agilent.SA.Acquisition.SampleEngine").</param>
        /// <param name="name">String representing the desired MAC.Measurment name.</param>
        /// <param name="assem">Reference to the assembly that contains the MAC.Measurement.  Pass null for current assembly.</param>
        /// <returns>IMac reference for created measurement or null if unable to create.</returns>
        public IMac CreateMeasurement(string type, string name, Assembly assem, object[] args)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "CreateMeasurement", "MacFactory");
            // Creating and naming the engine run under one lock, so concurrent callers on the same
            // factory are serialised.
            lock (m_lockValue)
            {
                // The created object must implement IMacEngine as well as IMac, otherwise the cast
                // on the next line throws InvalidCastException.
                IMac mea = CreateIMacMeas(assem, type, args);
                ((IMacEngine)mea).Name = name;
                return mea;
            }
        }

        /// <summary>
        /// Create a MAC.Measurement of the specified type from the specified assembly.
        /// </summary>
        /// <param name="type">String representing the MAC.Measurement type (i.e."Agilent.SA.Acquisition.SampleEngine").</param>
        /// <param name="name">String representing the desired MAC.Measurment name.</param>
        /// <param name="assemType">AssemblyName representing the measurement type (i.e. samplemeas.SampleEngine, SampleMeas, Version=1.1.0.0, Culture=neutral, PublicKeyToken=a0cd7eeb77f29a29)</param>
        /// <returns>IMac reference for created measurement or null if unable to create.</returns>
        public IMac CreateMeasurement(string type, string name, string assemType)
        {
            // Assembly.Load takes an assembly display name, not a file path. A name that cannot be
            // resolved throws before any lock is taken.
            return CreateMeasurement(type, name, Assembly.Load(assemType), null);
        }
        /// <summary>
        /// Create a MAC.Measurement of the specified type from the specified assembly.
        /// </summary>
        /// <param name="type">String representing the MAC.Measurement type (i.e."Agilent.SA.Acquisition.SampleEngine").</param>
        /// <param name="name">String representing the desired MAC.Measurment name.</param>
        /// <param name="assemType">AssemblyName representing the measurement type (i.e. samplemeas.SampleEngine, SampleMeas, Version=1.1.0.0, Culture=neutral, PublicKeyToken=a0cd7eeb77f29a29)</param>
        /// <returns>IMac reference for created measurement or null if unable to create.</returns>
        public IMac CreateMeasurement(string type, string name, string assemType, object[] args)
        {
            return CreateMeasurement(type, name, Assembly.Load(assemType), args);
        }

        /// <summary>
        /// Create a synchronous MAC.Measurement of the specified type from the specified assembly.
        /// </summary>
        /// <param name="type">String representing the MAC.Measurement type (i.e."Agilent.SA.Acquisition.SampleEngine").</param>
        /// <param name="name">String representing the desired MAC.Measurment name.</param>
        /// <param name="assem">Reference to the assembly that contains the MAC.Measurement.  Pass null for current assembly.</param>
        /// <returns>IMac reference for created measurement or null if unable to create.</returns>
        public IMac CreateSyncMeasurement(string type, string name, Assembly assem)
        {
            return CreateSyncMeasurement(type, name, assem, null);
        }

        /// <summary>
        /// Create a synchronous MAC.Measurement of the specified type from the specified assembly.
        /// </summary>
        /// <param name="type">String representing the MAC.Measurement type (i.e."Agilent.SA.Acquisition.SampleEngine").</param>
        /// <param name="name">String representing the desired MAC.Measurment name.</param>
        /// <param name="assem">Reference to the assembly that contains the MAC.Measurement.  Pass null for current assembly.</param>
        /// <returns>IMac reference for created measurement or null if unable to create.</returns>
        public IMac CreateSyncMeasurement(string type, string name, Assembly assem, object[] args)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "CreateSyncMeasurement", "MacFactory");
            lock (m_lockValue)
            {
                IMac engine = CreateIMacMeas(assem, type, args);
                // The wrapper's constructor subscribes to Completed, calls Initialize(null) and
                // enables the engine. The name is then set on the inner engine, not on the
                // wrapper, so the wrapper's own Name stays null.
                IMac syncEngine = new MacSyncWrapper(engine);
                ((IMacEngine)engine).Name = name;
                return syncEngine;
            }
        }

        /// <summary>
        /// Create a synchronous MAC.Measurement of the specified type from the specified assembly.
        /// </summary>
        /// <param name="type">String representing the MAC.Measurement type (i.e."Agilent.SA.Acquisition.SampleEngine").</param>
        /// <param name="name">String representing the desired MAC.Measurment name.</param>
        /// <param name="assemType">AssemblyName representing the measurement type (i.e. samplemeas.SampleEngine, SampleMeas, Version=1.1.0.0, Culture=neutral, PublicKeyToken=a0cd7eeb77f29a29)</param>
        /// <returns>IMac reference for created measurement or null if unable to create.</returns>
        public IMac CreateSyncMeasurement(string type, string name, string assemType, object[] args)
        {
            return CreateSyncMeasurement(type, name, Assembly.Load(assemType), args);
        }

        /// <summary>
        /// Returns string array of MAC.Measurement types in the specified assembly.
        /// </summary>
        /// <param name="assem">Reference to the assembly that contains the MAC.Measurements.  Pass null for current assembly.</param>
        /// <returns>Full names (nameimespace.classname) of MAC.Measurements with the specfied assembly.</returns>
        public string[] GetMeasTypes(Assembly assem)
        {
            // A null assembly means the assembly that contains this factory.
            if (assem == null)
                assem = Assembly.GetExecutingAssembly();

            Type[] types;
            try
            {
                types = assem.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException)
            {
                // If any type in the assembly fails to load, the whole assembly yields null rather
                // than a partial list. Directory scans treat null as contributing nothing.
                return null;
            }
            ArrayList meas = new ArrayList();
            foreach (Type type in types)
            {
                // A type is listed only if it implements IMacEngine and carries a
                // MacEngineAttribute whose Category is exactly "Measurement". Each matching
                // attribute adds the name once.
                if (null != type.GetInterface(typeof(IMacEngine).FullName))
                {
                    foreach (object attrib in type.GetCustomAttributes(false))
                    {
                        MacEngineAttribute macType = attrib as MacEngineAttribute;
                        if (macType != null && macType.Category == "Measurement")
                            meas.Add(type.FullName);
                    }
                }
            }
           return meas.ToArray(typeof(string)) as string[];
        }

        /// <summary>
        /// Returns string array of MAC.Measurement types in the specified directory.
        /// </summary>
        /// <param name="path">Path to directory that contains MAC.Measurement assemblies.  Pass null for current directory. </param>
        /// <returns>Full names (nameimespace.classname) of MAC.Measurements with the specfied directory.</returns>
        public string[] GetMeasTypesFromDirectory(string path)
        {
            ArrayList meastypes = new ArrayList();
            DirectoryInfo dir;
            if (path == null)
                dir = new DirectoryInfo(Environment.CurrentDirectory);
            else
                dir = new DirectoryInfo(path);

            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                // The extension check is case-sensitive, so a file ending in ".DLL" is not
                // scanned.
                if (file.Extension == ".dll")
                {
                    string filename = file.FullName;
                    Assembly assem;
                    // Files that are not managed assemblies throw BadImageFormatException and are
                    // skipped. Other load failures propagate to the caller.
                    try { assem = Assembly.LoadFrom(filename); }
                    catch (BadImageFormatException) { continue; }
                    string[] types = GetMeasTypes(assem);
                    if (types != null)
                    {
                        foreach (string type in types)
                            meastypes.Add(type);
                    }
                }
            }
            return meastypes.ToArray(typeof(string)) as string[];
        }

        /// <summary>
        /// Same scan as GetMeasTypesFromDirectory, but each entry is
        /// "typeFullName,assemblyFullPath", split at the first comma.
        /// </summary>
        public string[] GetMeasTypeAndAssemblyPathFromDirectory(string path)
        {
            ArrayList meastypes = new ArrayList();
            DirectoryInfo dir;
            if (path == null)
                dir = new DirectoryInfo(Environment.CurrentDirectory);
            else
                dir = new DirectoryInfo(path);

            StringBuilder tpad = new StringBuilder();
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                if (file.Extension == ".dll")
                {
                    string filename = file.FullName;
                    Assembly assem;
                    try { assem = Assembly.LoadFrom(filename); }
                    catch (BadImageFormatException) { continue; }
                    string[] types = GetMeasTypes(assem);
                    if (types != null)
                    {
                        foreach (string type in types)
                        {
                            // The builder is reused and cleared for each entry, so one entry's
                            // text never carries into the next.
                            tpad.Length = 0;
                            tpad.Append(type);
                            tpad.Append(',');
                            tpad.Append(filename);
                            meastypes.Add(tpad.ToString());
                        }
                    }
                }
            }
            return meastypes.ToArray(typeof(string)) as string[];
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Called by MacMetaFactory when the instrument resets. There is no factory state to clear.
        /// </summary>
        public void Reset()
        {
        }

        private IMac CreateIMacMeas(Assembly assem, string type, object[] args)
        {
            if (assem == null)
                assem = Assembly.GetExecutingAssembly();

            Type classType = assem.GetType(type);
            // OptionalParamBinding lets args leave out trailing optional constructor parameters,
            // and null args selects the parameterless constructor. An unknown type name makes
            // assem.GetType return null, and CreateInstance then throws ArgumentNullException.
            object macInstance = Activator.CreateInstance(classType, BindingFlags.OptionalParamBinding, null, args, null);
            Utils.AssertUtil.DebugAssert("MacFactory.CreateIMacMeas()", macInstance != null, "failed to create MAC instance", " assem=" + assem.ToString() + ", type=" + type);
            return (IMac)macInstance;
        }

        private readonly object m_lockValue = new object();
        
    }
}
