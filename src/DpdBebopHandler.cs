/*
 * Feeds acquired IQ samples and a reference vector to a Bebop analysis interface, and publishes
 * the lookup tables and EVM difference it returns as handler variables. Enabling the handler
 * allocates buffers, registers them as variables, selects the interface's mediator and
 * measurement, and builds the output table; disabling empties the exchange tables and releases the
 * buffers. Apply pushes the three LUT parameters, re-initializes the interface only when one of
 * them changed, and sets both input vectors. Execute then runs the interface, reads its outputs
 * and copies them into variables under _lock. Setup clears the abort flag, and each later stage
 * checks it again.
 */
namespace Agilent.SA.MAC
{
    using Agilent.SA.Instrument.Shared;
    using Agilent.SA.InstInterfaces;
    using Agilent.SA.Utils;
    using Bebop;
    using Keysight.NativeMemory.Arrays;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics;

    public class DpdBebopHandler : BebopHandlerBase
    {
        /// <summary>
        /// Serializes the Enabled setter, Setup, the parameter push in Apply and the result copy in
        /// ExecuteTask.
        /// </summary>
        private object _lock = new object();
        /// <summary>
        /// Holds the LUT size and both polynomial orders as last seen by IsInitRequired;
        /// InitLastLookTable seeds each with -1 so that the first Apply after enabling differs from
        /// the zero defaults and triggers init.
        /// </summary>
        private Hashtable _parameterDataLastLook = new Hashtable();

        /// <summary>
        /// Overwritten by every interface call, so it holds only the result of the most recent one.
        /// </summary>
        private bool _noError;
        private Hashtable _inputData = new Hashtable();
        /// <summary>
        /// Filled from the interface by getParameterData, then has the three LUT entries
        /// overwritten before being sent back.
        /// </summary>
        private Hashtable _parameterData = new Hashtable();
        /// <summary>
        /// Keys are built in AddElementsOutputData and the values are filled by getOutputData in
        /// ExecuteTask.
        /// </summary>
        private Hashtable _outputData = new Hashtable();

        /// <summary>
        /// Reusable descriptors for the measured and reference inputs; Apply re-points their data
        /// and length on every call.
        /// </summary>
        private ManagedVector _inputVectorMeasured = new ManagedVector();
        private ManagedVector _inputVectorReference = new ManagedVector();

        /// <summary>
        /// Allocated with one element in PrepareResources, registered as the "Data" variable, and
        /// wrapped as the measured input vector in Apply.
        /// </summary>
        private SingleArray _iqRawdata;
        /// <summary>
        /// These three buffers are wrapped by the output vectors in AddElementsOutputData.
        /// </summary>
        private SingleArray _dpdLutAmAmV;
        private SingleArray _dpdLutAmPmV;
        private SingleArray _dpdLutXV;

        private int _dpdLutSize;
        private int _dpdLutPolynomialOrderAmAm;
        private int _dpdLutPolynomialOrderAmPm;

        /// <summary>
        /// Keys into the variable table. Apply, AddElementsOutputData and ExecuteTask also use
        /// matching string literals, so a renamed key must change in both places.
        /// </summary>
        public class NameStrings : Object
        {
            public const string VariableSampledV = "variableSampledV";
            public const string VariableSampledV1 = "variableSampledV1";
            public const string SamplingFrequency = "samplingFrequency";
            public const string Data = "Data";
            public const string AcquisitionPoints = "AcquisitionPoints";
            public const string DpdLutSize = "dpdLutSize";
            public const string DpdLutPolynomialOrderAmAm = "dpdLutPolynomialOrderAmAm";
            public const string DpdLutPolynomialOrderAmPm = "dpdLutPolynomialOrderAmPm";
            public const string DpdLutAmAmV = "dpdLutAmAmV";
            public const string DpdLutAmPmV = "dpdLutAmPmV";
            public const string DpdLutXV = "dpdLutXV";
            public const string DiffEVM = "diffEVM";
        }

        /// <summary>
        /// Returns the field directly; after PrepareResources the "Data" variable points to the
        /// same array.
        /// </summary>
        [Category("DPD Handler Input Data")]
        public SingleArray MeasuredIQData
        {
            get
            {
                return this._iqRawdata;
            }
        }

        /// <summary>
        /// Counts complex samples; Apply doubles it to get the float length of the measured vector.
        /// </summary>
        [Category("DPD Handler Input Data")]
        public int AcquisitionPoints
        {
            get
            {
                // The unboxing cast needs a boxed int, which ConstructVariables seeds as 0.
                return (int)this.m_Variables["AcquisitionPoints"].Value;
            }
            set
            {
                this.m_Variables["AcquisitionPoints"].Value = value;
            }
        }

        [Category("DPD Handler Parameters")]
        public int DpdLutSize
        {
            get
            {
                return (int)this.m_Variables["dpdLutSize"].Value;
            }
            set
            {
                this.m_Variables["dpdLutSize"].Value = value;
            }
        }

        [Category("DPD Handler Parameters")]
        public int DpdLutPolynomialOrderAmAm
        {
            get
            {
                return (int)this.m_Variables["dpdLutPolynomialOrderAmAm"].Value;
            }
            set
            {
                this.m_Variables["dpdLutPolynomialOrderAmAm"].Value = value;
            }
        }

        [Category("DPD Handler Parameters")]
        public int DpdLutPolynomialOrderAmPm
        {
            get
            {
                return (int)this.m_Variables["dpdLutPolynomialOrderAmPm"].Value;
            }
            set
            {
                this.m_Variables["dpdLutPolynomialOrderAmPm"].Value = value;
            }
        }

        /// <summary>
        /// Stored as a boxed float seeded with 0.0f, so the getter's cast fails if the variable
        /// ever holds another numeric type.
        /// </summary>
        [Category("Evm Handler Parameters")]
        public float SamplingFrequency
        {
            get
            {
                return (float)this.m_Variables["samplingFrequency"].Value;
            }
            set
            {
                this.m_Variables["samplingFrequency"].Value = value;
            }
        }

        /// <summary>
        /// Before the first run this is the one-element buffer from PrepareResources. After
        /// ExecuteTask it is whatever array the interface's output vector holds. After disabling it
        /// is null.
        /// </summary>
        [Category("Evm Handler Results")]
        public SingleArray DpdLutAmAmV
        {
            get
            {
                return (SingleArray)this.m_Variables["dpdLutAmAmV"].Value;
            }
        }

        [Category("Evm Handler Results")]
        public SingleArray DpdLutAmPmV
        {
            get
            {
                return (SingleArray)this.m_Variables["dpdLutAmPmV"].Value;
            }
        }

        [Category("Evm Handler Results")]
        public SingleArray DpdLutXV
        {
            get
            {
                return (SingleArray)this.m_Variables["dpdLutXV"].Value;
            }
        }

        /// <summary>
        /// The unboxing cast needs a boxed double; ConstructVariables seeds 0.0 and ExecuteTask
        /// stores the interface's diffEVM value.
        /// </summary>
        [Category("Evm Handler Results")]
        public double DiffEVM
        {
            get
            {
                return (double)this.m_Variables["diffEVM"].Value;
            }
        }

        public DpdBebopHandler()
          : base()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "DpdBebopHandler", "DpdBebopHandler");
        }

        public DpdBebopHandler(IBebopServer bebopServer)
          : base(bebopServer)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "DpdBebopHandler", "DpdBebopHandler");
        }

        /// <summary>
        /// Registers the scalar variables with typed zero defaults that the property getters unbox.
        /// The array variables are added later in PrepareResources, because their buffers exist
        /// only while the handler is enabled.
        /// </summary>
        protected override void ConstructVariables()
        {
            this.m_Variables.Add(DpdBebopHandler.NameStrings.SamplingFrequency, 0.0f);
            this.m_Variables.Add(DpdBebopHandler.NameStrings.AcquisitionPoints, 0);
            this.m_Variables.Add(DpdBebopHandler.NameStrings.DiffEVM, 0.0);

            this.m_Variables.Add(DpdBebopHandler.NameStrings.DpdLutSize, 0);
            this.m_Variables.Add(DpdBebopHandler.NameStrings.DpdLutPolynomialOrderAmAm, 0);
            this.m_Variables.Add(DpdBebopHandler.NameStrings.DpdLutPolynomialOrderAmPm, 0);
        }

        /// <summary>
        /// The setter calls the base first, then allocates or releases resources under the lock,
        /// and writes m_Enabled last. Setup and Execute test m_Enabled, so this class marks the
        /// handler enabled only after its buffers and tables are ready.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return this.m_Enabled;
            }
            set
            {
                base.Enabled = value;

                lock (_lock)
                {
                    if (value == true)
                        PrepareResources();
                    else
                        ReleaseResources();
                }

                this.m_Enabled = value;
            }
        }

        #region Measurement methods
        /// <summary>
        /// Only traces; resource setup happens when Enabled is set to true.
        /// </summary>
        public override void Initialize(IMac obj)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "DpdBebopHandler");
        }

        /// <summary>
        /// Clearing the abort flag lets the next Apply and Execute run the interface; nothing
        /// happens while the handler is disabled.
        /// </summary>
        public override void Setup()
        {
            if (this.m_Enabled == false) return;

            lock (_lock)
            {
                this.m_Aborted = false;
            }
        }

        /// <summary>
        /// Returns early when the handler is disabled or aborted; ExecuteTask checks the abort flag
        /// again between its own steps.
        /// </summary>
        public override void Execute()
        {
            if (this.m_Enabled == false) return;

            if (this.m_Aborted == true)
                return;

            ExecuteTask();
        }
        #endregion

        /// <summary>
        /// Allocate is called with one element per buffer. Contains prevents duplicate registration
        /// when the handler is enabled again. The Value assignments re-point variables that
        /// ReleaseResources set to null, or that ExecuteTask replaced. InitBebopInterface runs last
        /// so the output vectors wrap the new buffers.
        /// </summary>
        public override void PrepareResources()
        {
            this._iqRawdata = ArrayUtil.Allocate(this._iqRawdata, 1);
            this._dpdLutAmAmV = ArrayUtil.Allocate(this._dpdLutAmAmV, 1);
            this._dpdLutAmPmV = ArrayUtil.Allocate(this._dpdLutAmPmV, 1);
            this._dpdLutXV = ArrayUtil.Allocate(this._dpdLutXV, 1);

            if (!this.m_Variables.Contains(NameStrings.Data))
            {
                this.m_Variables.Add(NameStrings.Data, this._iqRawdata);
            }

            if (!this.m_Variables.Contains(NameStrings.DpdLutAmAmV))
            {
                this.m_Variables.Add(NameStrings.DpdLutAmAmV, this._dpdLutAmAmV);
            }

            if (!this.m_Variables.Contains(NameStrings.DpdLutAmPmV))
            {
                this.m_Variables.Add(NameStrings.DpdLutAmPmV, this._dpdLutAmPmV);
            }

            if (!this.m_Variables.Contains(NameStrings.DpdLutXV))
            {
                this.m_Variables.Add(NameStrings.DpdLutXV, this._dpdLutXV);
            }

            this.m_Variables[NameStrings.Data].Value = this._iqRawdata;
            this.m_Variables[NameStrings.DpdLutAmAmV].Value = this._dpdLutAmAmV;
            this.m_Variables[NameStrings.DpdLutAmPmV].Value = this._dpdLutAmPmV;
            this.m_Variables[NameStrings.DpdLutXV].Value = this._dpdLutXV;

            this.InitBebopInterface();
        }

        /// <summary>
        /// Empties the exchange tables first so no vector still references a buffer being released.
        /// The variables are then nulled so the result getters return null rather than a released
        /// array.
        /// </summary>
        public override void ReleaseResources()
        {
            this.ClearBebopInterface();

            ArrayUtil.Release(ref this._iqRawdata);
            ArrayUtil.Release(ref this._dpdLutAmAmV);
            ArrayUtil.Release(ref this._dpdLutAmPmV);
            ArrayUtil.Release(ref this._dpdLutXV);

            if (this.m_Variables.Contains(NameStrings.Data))
            {
                this.m_Variables[NameStrings.Data].Value = null;
            }

            if (this.m_Variables.Contains(NameStrings.DpdLutAmAmV))
            {
                this.m_Variables[NameStrings.DpdLutAmAmV].Value = null;
            }

            if (this.m_Variables.Contains(NameStrings.DpdLutAmPmV))
            {
                this.m_Variables[NameStrings.DpdLutAmPmV].Value = null;
            }

            if (this.m_Variables.Contains(NameStrings.DpdLutXV))
            {
                this.m_Variables[NameStrings.DpdLutXV].Value = null;
            }
        }

        //
        // Private Methods.
        //

        private void AddElementsOutputData()
        {
            // Each LUT vector starts out wrapping the handler's own buffer, and diffEVM starts as
            // a boxed 0.0 until getOutputData fills the table. ExecuteTask reads these same keys
            // back.
            _outputData.Clear();
            ManagedVector dpdLutAmAmV = new ManagedVector();
            ManagedVector dpdLutAmPmV = new ManagedVector();
            ManagedVector dpdLutXV = new ManagedVector();

            dpdLutAmAmV.Data = this._dpdLutAmAmV;
            dpdLutAmPmV.Data = this._dpdLutAmPmV;
            dpdLutXV.Data = this._dpdLutXV;

            _outputData.Add("dpdLutAmAmV", dpdLutAmAmV);
            _outputData.Add("dpdLutAmPmV", dpdLutAmPmV);
            _outputData.Add("dpdLutXV", dpdLutXV);
            _outputData.Add("diffEVM", 0.0);
        }

        private void InitLastLookTable()
        {
            // -1 cannot equal the zero defaults of the three parameters, so the first comparison
            // after enabling always reports a change.
            int initVal = -1;
            _parameterDataLastLook[DpdBebopHandler.NameStrings.DpdLutSize] = initVal;
            _parameterDataLastLook[DpdBebopHandler.NameStrings.DpdLutPolynomialOrderAmAm] = initVal;
            _parameterDataLastLook[DpdBebopHandler.NameStrings.DpdLutPolynomialOrderAmPm] = initVal; 
        }

        private void InitBebopInterface()
        {
            // With no interface, neither the output table nor the last-look table is filled.
            if (this.BebopInterface != null)
            {
                this.BebopInterface.setMediator("PAStimulusResponse");
                this.BebopInterface.setMeasurement("Analysis");
                this.AddElementsOutputData();
                this.InitLastLookTable();
            }
        }

        private void ClearBebopInterface()
        {
            // Only the tables are emptied; the last-look table keeps its values until the next
            // enable reseeds them.
            _inputData.Clear();
            _parameterData.Clear();
            _outputData.Clear();
        }

        /// <summary>
        /// Applies configuration setting.
        /// </summary>
        public void Apply()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Apply", "DpdBebopHandler");
            ScpiDiagLogger.SegmentStart(this, "Execute", null, "DpdBebopHandler.Apply.Start");

            // Reading the interface's current parameters first means any entries other than the
            // three LUT values are sent back unchanged by setParameterData.
            _noError = this.BebopInterface.getParameterData(_parameterData, true);

            // When aborted, the LUT parameters are not pushed, although the input vectors below
            // are still set.
            if (this.m_Aborted == false)
            {
                lock (_lock)
                {
                    _parameterData["dpdLutSize"] = m_Variables["dpdLutSize"].Value;
                    _parameterData["dpdLutPolynomialOrderAmAm"] = m_Variables["dpdLutPolynomialOrderAmAm"].Value;
                    _parameterData["dpdLutPolynomialOrderAmPm"] = m_Variables["dpdLutPolynomialOrderAmPm"].Value;
                    _noError = this.BebopInterface.setParameterData(_parameterData);
                }
            } 

            // Initialize if needed
            if (this.m_Aborted == false)
            {
                // Example: after enabling, with size 0 and both orders 0, the last-look value -1
                // differs from 0 and init runs. A second Apply with the same values skips init,
                // and changing the size to 64 runs init again. When aborted, IsInitRequired is not
                // called and the last-look table keeps its previous values.
                if (IsInitRequired() == true)
                    _noError = this.BebopInterface.init();
            }

            // Set input vector

            // 1. Data
            _inputVectorMeasured.Data = this._iqRawdata;
            _inputVectorMeasured.Type = "Complex";

            int dataLength = (int)this.m_Variables["AcquisitionPoints"].Value;
            // Length counts floats, two per complex point; 1024 acquisition points give a length
            // of 2048.
            _inputVectorMeasured.Length = dataLength * 2;
            _inputVectorMeasured.DataStartIndex = 0;

            object inputObj = _inputVectorMeasured;
            _noError = this.BebopInterface.setInputData("variableSampledV", inputObj);

            // 2. DpdReferenceVector
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ReadDpdReferenceVector", "DpdBebopHandler");

            // The reference vector comes from the instrument service provider, and its array
            // length is used as Length as is, whereas the measured length is derived from the
            // point count.
            IDpdReferenceVectorContainer dpdReferenceVectorContainer = InstrumentServiceProvider.GetService<IDpdReferenceVectorContainer>();

            _inputVectorReference.Data = dpdReferenceVectorContainer.Data;
            _inputVectorReference.Type = "Complex";
            _inputVectorReference.Length = dpdReferenceVectorContainer.Data.Length;
            _inputVectorReference.DataStartIndex = 0;
            object inputObj1 = _inputVectorReference;
            _noError = this.BebopInterface.setInputData("variableSampledV1", inputObj1);

            ScpiDiagLogger.SegmentStop(this, "Execute", null, "DpdBebopHandler.Apply.End");
        }


        /// <summary>
        /// All three parameters are compared, and the last-look table is overwritten on every call
        /// whatever the result. A second call with unchanged parameters therefore returns false, so
        /// this must be called once per Apply.
        /// </summary>
        private bool IsInitRequired()
        {
            bool initRequired = false;

            if ((int)_parameterDataLastLook[DpdBebopHandler.NameStrings.DpdLutSize] != (int)_parameterData[DpdBebopHandler.NameStrings.DpdLutSize])
                initRequired = true;

            if ((int)_parameterDataLastLook[DpdBebopHandler.NameStrings.DpdLutPolynomialOrderAmAm] != (int)_parameterData[DpdBebopHandler.NameStrings.DpdLutPolynomialOrderAmAm])
                initRequired = true;

            if ((int)_parameterDataLastLook[DpdBebopHandler.NameStrings.DpdLutPolynomialOrderAmPm] != (int)_parameterData[DpdBebopHandler.NameStrings.DpdLutPolynomialOrderAmPm])
                initRequired = true;

            _parameterDataLastLook[DpdBebopHandler.NameStrings.DpdLutSize] = _parameterData[DpdBebopHandler.NameStrings.DpdLutSize];
            _parameterDataLastLook[DpdBebopHandler.NameStrings.DpdLutPolynomialOrderAmAm] = _parameterData[DpdBebopHandler.NameStrings.DpdLutPolynomialOrderAmAm];
            _parameterDataLastLook[DpdBebopHandler.NameStrings.DpdLutPolynomialOrderAmPm] = _parameterData[DpdBebopHandler.NameStrings.DpdLutPolynomialOrderAmPm];
            return initRequired;
        }
        /// <summary>
        /// Runs go only if not aborted, but reads outputs either way. Results are published, and
        /// OnCompleted raised, only if the abort flag is still clear at each later check, so an
        /// abort during go suppresses both.
        /// </summary>
        private void ExecuteTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "DpdBebopHandler");
            ScpiDiagLogger.SegmentStart(this, "Execute", null, "DpdBebopHandler.ExecuteTask.Start");

            if (this.m_Aborted == true)
            {
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "DpdBebopHandler");
            }
            else
            {
                BebopInterface.go();
            }
            // Read output vaiable
            _noError = this.BebopInterface.getOutputData(_outputData, false);


            if (this.m_Aborted == true)
            {
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "DpdBebopHandler");
            }
            else
            {
                lock (_lock)
                {
                    // The variable takes the array held by the output vector after getOutputData,
                    // which may be a different array from the buffer allocated in
                    // PrepareResources.
                    m_Variables[DpdBebopHandler.NameStrings.DpdLutAmAmV].Value = ((ManagedVector)_outputData["dpdLutAmAmV"]).Data;
                    m_Variables[DpdBebopHandler.NameStrings.DpdLutAmPmV].Value = ((ManagedVector)_outputData["dpdLutAmPmV"]).Data;
                    m_Variables[DpdBebopHandler.NameStrings.DpdLutXV].Value = ((ManagedVector)_outputData["dpdLutXV"]).Data;
                    // Stored boxed as returned; the DiffEVM getter's cast expects a double.
                    m_Variables[DpdBebopHandler.NameStrings.DiffEVM].Value = _outputData["diffEVM"];
                }
            }

            if (this.m_Aborted == true)
            {
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "DpdBebopHandler");
            }
            else
            {
                OnCompleted();
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "DpdBebopHandler");
            }
            // Runs on every path, so it always pairs with the SegmentStart above, aborted or not.
            ScpiDiagLogger.SegmentStop(this, "Execute", null, "DpdBebopHandler.ExecuteTask.End");

        }
    }
}
