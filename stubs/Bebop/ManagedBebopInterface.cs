// Stand-in for the VSA engine's managed interface (namespace Bebop): a plain engine that keeps the mediator,
// measurement, parameters and inputs it is given, runs go() to completion, and answers every output asked for
// with an empty value of its type (empty vectors, zero scalars, empty strings). It demodulates nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Bebop
{
    public class ManagedBebopInterface
    {
        /// <summary>Parameter, input, output and hardware tables of one carrier.</summary>
        private sealed class CarrierTables
        {
            public readonly Hashtable Parameters = new Hashtable();
            public readonly Hashtable Inputs = new Hashtable();
            public readonly Hashtable Outputs = new Hashtable();
            public readonly Hashtable HWSetup = new Hashtable();
        }

        private readonly Dictionary<int, CarrierTables> _carriers = new Dictionary<int, CarrierTables>();
        private CarrierTables _current;
        private string _mediator = string.Empty;
        private string _measurement = string.Empty;
        private string _variant = string.Empty;
        private bool _initialized;
        private int _error;

        public ManagedBebopInterface()
        {
            switchCarrierHashtable(0);
        }

        /// <summary>Number of completed go() calls.</summary>
        public int RunCount { get; private set; }

        public bool IsInitialized
        {
            get { return _initialized; }
        }

        public Hashtable ParameterData
        {
            get { return _current.Parameters; }
        }

        public Hashtable InputData
        {
            get { return _current.Inputs; }
        }

        public Hashtable OutputData
        {
            get { return _current.Outputs; }
        }

        #region Mediator and measurement

        public bool setMediator(string mediator)
        {
            _mediator = mediator ?? string.Empty;
            _variant = string.Empty;
            _carriers.Clear();
            switchCarrierHashtable(0);
            _initialized = false;
            _error = 0;
            return true;
        }

        /// <summary>Selects a mediator in a named variant (the variant is kept, nothing else changes).</summary>
        public bool setMediator(string mediator, string variant)
        {
            bool ok = setMediator(mediator);
            _variant = variant ?? string.Empty;
            return ok;
        }

        public string getMediatorVariant()
        {
            return _variant;
        }

        public string getMediator()
        {
            return _mediator;
        }

        public bool setMeasurement(string measurement)
        {
            _measurement = measurement ?? string.Empty;
            _initialized = false;
            return true;
        }

        public string getMeasurement()
        {
            return _measurement;
        }

        /// <summary>Selects the tables of one carrier; later set/get calls work on them.</summary>
        public bool switchCarrierHashtable(int carrier)
        {
            CarrierTables tables;
            if (!_carriers.TryGetValue(carrier, out tables))
            {
                tables = new CarrierTables();
                BebopCatalog.Fill(_mediator, tables.Parameters, tables.Outputs, tables.HWSetup);
                _carriers.Add(carrier, tables);
            }
            _current = tables;
            return true;
        }

        #endregion

        #region Parameters, hardware setup and inputs

        public bool setParameterData(Hashtable parameters)
        {
            if (parameters == null)
            {
                return false;
            }
            // A caller may hand back the table it got from getParameterData: it already holds these values.
            if (!ReferenceEquals(parameters, _current.Parameters))
            {
                foreach (DictionaryEntry entry in parameters)
                {
                    _current.Parameters[entry.Key] = entry.Value;
                }
            }
            _initialized = false;
            return true;
        }

        public bool setParameterData(string name, object value)
        {
            if (name == null)
            {
                return false;
            }
            _current.Parameters[name] = value;
            _initialized = false;
            return true;
        }

        public bool getParameterData(Hashtable parameters, bool all)
        {
            return CopyTable(_current.Parameters, parameters, all);
        }

        public bool getParameterData(Hashtable parameters)
        {
            return getParameterData(parameters, false);
        }

        public bool getParameterData(string name, ref object value)
        {
            if (name == null || !_current.Parameters.ContainsKey(name))
            {
                return false;
            }
            value = _current.Parameters[name];
            return true;
        }

        /// <summary>The engine asks nothing of the hardware: the table keeps what is in it.</summary>
        public bool getHWSetupData(Hashtable hwSetup, bool all)
        {
            return CopyTable(_current.HWSetup, hwSetup, all);
        }

        public bool getHWSetupData(Hashtable hwSetup)
        {
            return getHWSetupData(hwSetup, false);
        }

        public bool setInputData(string name, object value)
        {
            if (name == null)
            {
                return false;
            }
            _current.Inputs[name] = value;
            return true;
        }

        /// <summary>Sets an input with an option flag; the flag is accepted and the value kept as given.</summary>
        public bool setInputData(string name, object value, bool option)
        {
            return setInputData(name, value);
        }

        public bool setInputData(Hashtable inputs)
        {
            if (inputs == null)
            {
                return false;
            }
            foreach (DictionaryEntry entry in inputs)
            {
                _current.Inputs[entry.Key] = entry.Value;
            }
            return true;
        }

        public bool getInputData(Hashtable inputs, bool all)
        {
            return CopyTable(_current.Inputs, inputs, all);
        }

        public bool getInputData(Hashtable inputs)
        {
            return getInputData(inputs, false);
        }

        public bool getInputData(string name, ref object value)
        {
            if (name == null || !_current.Inputs.ContainsKey(name))
            {
                return false;
            }
            value = _current.Inputs[name];
            return true;
        }

        #endregion

        #region Run

        public bool initFPU()
        {
            return true;
        }

        public bool init()
        {
            _initialized = true;
            _error = 0;
            return true;
        }

        /// <summary>Runs the measurement to completion. Outputs become empty values of their types.</summary>
        public bool go()
        {
            if (!_initialized)
            {
                init();
            }
            foreach (CarrierTables tables in _carriers.Values)
            {
                ArrayList keys = new ArrayList(tables.Outputs.Keys);
                foreach (object key in keys)
                {
                    tables.Outputs[key] = EmptyValue(tables.Outputs[key]);
                }
            }
            _error = 0;
            RunCount++;
            return true;
        }

        public bool abortMeas()
        {
            return true;
        }

        public int reportError()
        {
            return _error;
        }

        #endregion

        #region Outputs

        /// <summary>
        /// Answers each output named in the table (the caller's containers are emptied in place,
        /// scalars become zero, strings empty). The outputs are remembered by name.
        /// </summary>
        public bool getOutputData(Hashtable outputs, bool all)
        {
            if (outputs == null)
            {
                return false;
            }
            ArrayList keys = new ArrayList(outputs.Keys);
            foreach (object key in keys)
            {
                // An entry the caller leaves empty (null) takes the type the engine declares for it.
                object value = EmptyValue(outputs[key] == null ? _current.Outputs[key] : outputs[key]);
                outputs[key] = value;
                _current.Outputs[key] = value;
            }
            if (all)
            {
                foreach (DictionaryEntry entry in _current.Outputs)
                {
                    if (!outputs.ContainsKey(entry.Key))
                    {
                        outputs[entry.Key] = entry.Value;
                    }
                }
            }
            BebopCatalog.Size(_mediator, _current.Parameters, outputs);
            return true;
        }

        public bool getOutputData(Hashtable outputs)
        {
            return getOutputData(outputs, false);
        }

        /// <summary>The value passed in tells the type asked for; it comes back empty of that type.</summary>
        public bool getOutputData(string name, ref object value)
        {
            if (name == null)
            {
                return false;
            }
            value = EmptyValue(value);
            _current.Outputs[name] = value;
            return true;
        }

        #endregion

        #region Helpers

        private static bool CopyTable(Hashtable source, Hashtable target, bool all)
        {
            if (target == null)
            {
                return false;
            }
            if (all)
            {
                foreach (DictionaryEntry entry in source)
                {
                    target[entry.Key] = entry.Value;
                }
            }
            else
            {
                ArrayList keys = new ArrayList(target.Keys);
                foreach (object key in keys)
                {
                    if (source.ContainsKey(key))
                    {
                        target[key] = source[key];
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// An empty value of the type of <paramref name="value"/>: vectors are emptied in place and
        /// returned (see EmptyData), value types become their default, strings "". A null stays null.
        /// </summary>
        public static object EmptyValue(object value)
        {
            if (value == null)
            {
                return null;
            }
            ManagedVector vector = value as ManagedVector;
            if (vector != null)
            {
                object vectorData = vector.Data;
                vector.Data = EmptyData(vectorData, typeof(float));
                vector.Length = 0;
                vector.DataStartIndex = 0;
                return vector;
            }
            ManagedBitVector bitVector = value as ManagedBitVector;
            if (bitVector != null)
            {
                object bitVectorData = bitVector.Data;
                bitVector.Data = EmptyData(bitVectorData, typeof(bool));
                bitVector.Length = 0;
                // A code word holds at least one bit.
                bitVector.CodeWordLength = Math.Max(1, bitVector.CodeWordLength);
                return bitVector;
            }
            Managed2DVector matrix = value as Managed2DVector;
            if (matrix != null)
            {
                object matrixData = matrix.Data;
                matrix.Data = EmptyData(matrixData, typeof(float));
                matrix.Length = 0;
                matrix.DataStartIndex = 0;
                matrix.Rows = 0;
                matrix.Cols = 0;
                return matrix;
            }
            if (value is string)
            {
                return string.Empty;
            }
            Type type = value.GetType();
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            return EmptyData(value, null);
        }

        /// <summary>
        /// Empties a vector's backing store: none becomes a zero-length array; an array the caller
        /// gave keeps its size and is set to zeros; any other store (a segment) is left as given.
        /// </summary>
        private static object EmptyData(object data, Type defaultElement)
        {
            if (data == null)
            {
                return defaultElement == null ? null : Array.CreateInstance(defaultElement, 0);
            }
            Array array = data as Array;
            if (array != null)
            {
                Array.Clear(array, 0, array.Length);
            }
            return data;
        }

        #endregion
    }

    /// <summary>
    /// Hands out one engine interface a caller (the server the measurements look up). It crosses to a served
    /// measurement by value: the engine runs beside the measurement.
    /// </summary>
    [Serializable]
    public class ManagedBebopServer : Agilent.SA.InstInterfaces.IBebopServer
    {
        /// <summary>Handed out by this copy of the server: a served measurement's copy starts with none.</summary>
        [NonSerialized]
        private List<Agilent.SA.InstInterfaces.ManagedBebopInterfaceWrapper> _inUse =
            new List<Agilent.SA.InstInterfaces.ManagedBebopInterfaceWrapper>();

        [System.Runtime.Serialization.OnDeserialized]
        private void StartEmpty(System.Runtime.Serialization.StreamingContext context)
        {
            _inUse = new List<Agilent.SA.InstInterfaces.ManagedBebopInterfaceWrapper>();
        }

        public Agilent.SA.InstInterfaces.ManagedBebopInterfaceWrapper GetInterface()
        {
            Agilent.SA.InstInterfaces.ManagedBebopInterfaceWrapper wrapper =
                new Agilent.SA.InstInterfaces.ManagedBebopInterfaceWrapper(new ManagedBebopInterface());
            lock (_inUse)
            {
                _inUse.Add(wrapper);
            }
            return wrapper;
        }

        public void ReleaseInterface(Agilent.SA.InstInterfaces.ManagedBebopInterfaceWrapper bebopInterface)
        {
            lock (_inUse)
            {
                _inUse.Remove(bebopInterface);
            }
        }

        /// <summary>Interfaces handed out and not yet released.</summary>
        public int InterfacesInUse
        {
            get
            {
                lock (_inUse)
                {
                    return _inUse.Count;
                }
            }
        }
    }
}
