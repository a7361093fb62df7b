/*
 * Runs a MediaFLO EVM measurement on an external Bebop engine. Settings and results live in the
 * base class's m_Variables table and are copied to or from Hashtables that the Bebop interface
 * reads or fills. Enabling the handler prepares tables and result segments; disabling clears the
 * tables and resets variables to defaults. After Setup, the next ExecuteTask first pushes
 * parameters via Apply, then EvmAnalysis sends the samples, runs the engine and copies scalar
 * results back. Initialize() must run before enabling, because ConstructOutputData uses the vector
 * wrappers that InitializeArrays creates.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.ComponentModel;
using Agilent.SA.Physics;
using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;
using Bebop;

namespace Agilent.SA.MAC
{
    public class MediaFLOEvmBebopHandler : BebopHandlerBase
    {
        #region Bebop Name Strings

        /// <summary>
        /// Hashtable lookups on these keys are exact string matches, so each key must equal the
        /// name the engine uses. ConstructVariables registers the scalar results under the same
        /// literals, which lets GetOutputData map one table onto the other.
        /// </summary>
        public class NameStrings
        {
            public const string Data = "Data";

            public const string AcquisitionPoints = "AcquisitionPoints";

            /// <summary>
            /// Key under which SetInputData hands the sampled complex vector to the engine.
            /// </summary>
            public const string VariableSampledV = "variableSampledV";

            public const string ChipRate = "chipRate";
            public const string SamplingFrequency = "samplingFrequency";
            public const string WID = "WID";
            public const string LID = "LID";
            public const string WideDataLength = "wideDataLength";
            public const string LocalDataLength = "localDataLength";
            public const string ModFormatsV = "modFormatsV";

            public const string FrequencyError = "FrequencyError";
            public const string EVM = "rmsEVM";
            public const string EVMPeak = "peakEVM";
            public const string EVMPeakIndex = "peakEVMIndex";
            public const string EVMV = "EVMV";
            public const string MER = "rmsMER";
            public const string MERPeak = "peakMER";
            public const string MERPeakIndex = "peakMERIndex";
            public const string MERV = "MERV";
            public const string MagError = "rmsMagError";
            public const string MagErrorPeak = "peakMagError";
            public const string MagErrorPeakIndex = "peakMagErrorIndex";
            public const string MagErrorV = "MagErrorV";
            public const string PhaseError = "rmsPhaseError";
            public const string PhaseErrorPeak = "peakPhaseError";
            public const string PhaseErrorPeakIndex = "peakPhaseErrorIndex";
            public const string PhaseErrorV = "PhaseErrorV";
            public const string AI = "AI";
            public const string QE = "QE";

            /// <summary>
            /// These four, like EVMV through PhaseErrorV above, are vector results:
            /// ConstructOutputData stores ManagedVector wrappers under them instead of numbers.
            /// </summary>
            public const string MeasuredV = "MeasuredV";
            public const string ReferenceV = "ReferenceV";
            public const string ErrorV = "ErrorV";
            public const string MERvsCarrier = "MERvsCarrier";

        }
		#endregion

        /// <summary>
        /// Sizes the large result segments: PrepareResources allocates twice this, 2,400,000
        /// floats, for each of the measured, reference and error vectors, and 1,200,000 for
        /// MERvsCarrier.
        /// </summary>
        public const int MAX_RESULT_POINTS = 1200000; // 20000*5*12
        private const int MAX_CARRIER_NUM = 4096;

        /// <summary>
        /// Fixed at construction; when true the constructor creates no worker thread and m_thread
        /// stays null.
        /// </summary>
        protected bool m_isSyncMode;
        protected EngineThread m_thread = null;
        /// <summary>
        /// Holds the code from reportError after the latest go call; it is recorded even when the
        /// run was aborted.
        /// </summary>
        protected int m_error;
        /// <summary>
        /// Serializes resource preparation and release in the Enabled setter.
        /// </summary>
        protected object m_lock = new object();
        /// <summary>
        /// Starts true so the first ExecuteTask calls Apply even if Setup never ran.
        /// </summary>
        protected bool m_isRestarted = true;
        protected bool m_noError;

        /// <summary>
        /// Apply rebuilds m_parameterData from the engine's table on each call; m_outputData is
        /// rebuilt before every result read in EvmAnalysis.
        /// </summary>
        protected Hashtable m_parameterData = new Hashtable();
        protected Hashtable m_outputData = new Hashtable();

        /// <summary>
        /// Reused wrappers: each run only reassigns their Data, Type and Length.
        /// </summary>
        protected ManagedVector m_inputDataVector = new ManagedVector();
        protected ManagedVector m_ModFormats_MV = new ManagedVector();
        private ManagedVector m_MeasuredV_MV;
        private ManagedVector m_ReferenceV_MV;
        private ManagedVector m_ErrorV_MV;
        private ManagedVector m_MERvsCarrier_MV;
        private ManagedVector m_EVMV_MV;
        private ManagedVector m_MERV_MV;
        private ManagedVector m_MagErrV_MV;
        private ManagedVector m_PhaseErrV_MV;

        /// <summary>
        /// Allocated in PrepareResources and registered in m_Variables by InitializeArrays.
        /// ConstructOutputData attaches these same instances to the output vectors, so each
        /// variable and its output vector share one segment.
        /// </summary>
        private ArraySegmentEx<float> m_MeasuredV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_ReferenceV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_ErrorV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_MERvsCarrier_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_EVMV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_MERV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_MagErrV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_PhaseErrV_AS = new ArraySegmentEx<float>();

        [Browsable(false)]
        protected EngineThread BebopHandlerThread
        {
            get { return m_thread; }
        }

        [Category("MediaFLO Bebop Handler Parameters")]
        public ArraySegmentEx<float> Data
        {
            // Returns whatever object is stored under "Data", which ConstructVariables registers
            // as null until a caller sets it.
            get { return (ArraySegmentEx<float>)(m_Variables["Data"].Value); }
            set { m_Variables["Data"].Value = value; }
        }

        [Category("MediaFLO Bebop Handler Parameters")]
        public int AcquisitionPoints
        {
            // Unboxing needs a boxed int here; a value stored as another numeric type throws
            // InvalidCastException.
            get { return (int)(m_Variables["AcquisitionPoints"].Value); }
            set { m_Variables["AcquisitionPoints"].Value = value; }
        }

        /// <summary>
        /// In async mode the worker thread maps the event name "Execute" to ExecuteTask, so
        /// Execute() only signals and the measurement runs on that thread.
        /// </summary>
        public MediaFLOEvmBebopHandler(bool isSync, Agilent.SA.InstInterfaces.IBebopServer bebopServer)
            : base(bebopServer)
        {
            m_isSyncMode = isSync;
            if (!isSync)
            {
                m_thread = new EngineThread(this.ToString());
                m_thread.AddMethod("Execute", new EngineThread.EventDelegate(ExecuteTask));
            }
        }

        public void ClearBebopInterface()
        {
            m_parameterData.Clear();
            m_outputData.Clear();
        }

        /// <summary>
        /// Registers inputs with defaults, such as 20000 acquisition points and chip rate 5.55e6
        /// and sampling frequency 1.51e7 stored as floats. It also registers the scalar outputs at
        /// zero, typed double for values and int for peak indices.
        /// </summary>
        protected override void ConstructVariables()
        {
            double[] dArrayInit = new double[1];
            float[] fArrayInit = new float[1];
            int[] iArrayInit = new int[1];
            Boolean[] bArrayInit = new Boolean[1];

            //Inputs
            m_Variables.Add("Data", null);
            m_Variables.Add("AcquisitionPoints", 20000);
            m_Variables.Add("chipRate", (float)5.55e6);
            m_Variables.Add("samplingFrequency", (float)1.51e7);
            m_Variables.Add("WID", 16);
            m_Variables.Add("LID", 16);
            m_Variables.Add("wideDataLength", 291);
            m_Variables.Add("localDataLength", 0);
            m_Variables.Add("modFormatsV", null);

            //Outputs
            m_Variables.Add("FrequencyError", (double)0);
            m_Variables.Add("rmsEVM", (double)0);
            m_Variables.Add("peakEVM", (double)0);
            m_Variables.Add("peakEVMIndex", 0);
            m_Variables.Add("rmsMER", (double)0);
            m_Variables.Add("peakMER", (double)0);
            m_Variables.Add("peakMERIndex", 0);
            m_Variables.Add("rmsMagError", (double)0);
            m_Variables.Add("peakMagError", (double)0);
            m_Variables.Add("peakMagErrorIndex", 0);
            m_Variables.Add("rmsPhaseError", (double)0);
            m_Variables.Add("peakPhaseError", (double)0);
            m_Variables.Add("peakPhaseErrorIndex", 0);
            m_Variables.Add("AI", (double)0);
            m_Variables.Add("QE", (double)0);

        }

        /// <summary>
        /// Rebinds each vector wrapper to its segment and adds placeholders whose boxed types match
        /// the unboxing in GetOutputData: double for values, int for indices. Adding to a cleared
        /// table avoids the duplicate-key exception a second Add would raise.
        /// </summary>
        protected void ConstructOutputData(Hashtable outputData)
        {
            outputData.Clear();

            m_MeasuredV_MV.Data = m_MeasuredV_AS;
            m_ReferenceV_MV.Data = m_ReferenceV_AS;
            m_ErrorV_MV.Data = m_ErrorV_AS;
            m_MERvsCarrier_MV.Data = m_MERvsCarrier_AS;
            m_EVMV_MV.Data = m_EVMV_AS;
            m_MERV_MV.Data = m_MERV_AS;
            m_MagErrV_MV.Data = m_MagErrV_AS;
            m_PhaseErrV_MV.Data = m_PhaseErrV_AS;

            outputData.Add(NameStrings.FrequencyError, (double)0);
            outputData.Add(NameStrings.EVM, (double)0);
            outputData.Add(NameStrings.EVMPeak, (double)0);
            outputData.Add(NameStrings.EVMPeakIndex, 0);
            outputData.Add(NameStrings.EVMV, m_EVMV_MV);
            outputData.Add(NameStrings.MER, (double)0);
            outputData.Add(NameStrings.MERPeak, (double)0);
            outputData.Add(NameStrings.MERPeakIndex, 0);
            outputData.Add(NameStrings.MERV, m_MERV_MV);
            outputData.Add(NameStrings.MagError, (double)0);
            outputData.Add(NameStrings.MagErrorPeak, (double)0);
            outputData.Add(NameStrings.MagErrorPeakIndex, 0);
            outputData.Add(NameStrings.MagErrorV, m_MagErrV_MV);
            outputData.Add(NameStrings.PhaseError, (double)0);
            outputData.Add(NameStrings.PhaseErrorPeak, (double)0);
            outputData.Add(NameStrings.PhaseErrorPeakIndex, 0);
            outputData.Add(NameStrings.PhaseErrorV, m_PhaseErrV_MV);
            outputData.Add(NameStrings.MeasuredV, m_MeasuredV_MV);
            outputData.Add(NameStrings.ReferenceV, m_ReferenceV_MV);
            outputData.Add(NameStrings.ErrorV, m_ErrorV_MV);
            outputData.Add(NameStrings.MERvsCarrier, m_MERvsCarrier_MV);
            outputData.Add(NameStrings.AI, (double)0);
            outputData.Add(NameStrings.QE, (double)0);

        }

        public override bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                // m_Enabled is assigned only after the prepare or release step finishes, and Setup
                // and Execute check that field.
                base.Enabled = value;
                lock (m_lock)
                {
                    if (value)
                        PrepareResources();
                    else
                        ReleaseResources();
                }

                m_Enabled = value;
            }
        }

        /// <summary>
        /// Setting m_aborted makes EvmAnalysis return after go without reading outputs. The worker
        /// thread exists only in async mode, so it is aborted only then.
        /// </summary>
        protected override void AbortTask()
        {
            m_aborted = true;
            BebopInterface.abortMeas();
            if (!m_isSyncMode)
            {
                m_thread.SafeAbort();
            }
        }

        /// <summary>
        /// Only traces; the parameterless Initialize overload does the setup work.
        /// </summary>
        public override void Initialize(IMac obj)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "MediaFLOEvmBebopHandler");
        }

        public virtual void Initialize()
        {
            InitBebopInterface();
            InitializeArrays();
        }

        /// <summary>
        /// Skips everything when no interface is attached; otherwise it empties both tables, then
        /// selects the "MediaFLO" mediator and "EVM" measurement.
        /// </summary>
        private void InitBebopInterface()
        {
            if (BebopInterface != null) // prevent exception
            {
                ClearBebopInterface();
                BebopInterface.setMediator("MediaFLO");
                BebopInterface.setMeasurement("EVM");
            }
        }

        /// <summary>
        /// Creates new wrappers on every call and drops the old ones, so a table built earlier
        /// still points at the previous instances until ConstructOutputData runs again.
        /// </summary>
        private void InitializeArrays()
        {
            m_MeasuredV_MV = new ManagedVector();
            m_ReferenceV_MV = new ManagedVector();
            m_ErrorV_MV = new ManagedVector();
            m_MERvsCarrier_MV = new ManagedVector();
            m_EVMV_MV = new ManagedVector();
            m_MERV_MV = new ManagedVector();
            m_MagErrV_MV = new ManagedVector();
            m_PhaseErrV_MV = new ManagedVector();

            // The keys hold the same segments on every call, so a second Initialize finds them
            // registered already.
            if (m_Variables.Contains("MeasuredV"))
                return;
            m_Variables.Add("MeasuredV", m_MeasuredV_AS);
            m_Variables.Add("ReferenceV", m_ReferenceV_AS);
            m_Variables.Add("ErrorV", m_ErrorV_AS);
            m_Variables.Add("MERvsCarrier", m_MERvsCarrier_AS);
            m_Variables.Add("EVMV", m_EVMV_AS);
            m_Variables.Add("MERV", m_MERV_AS);
            m_Variables.Add("MagErrorV", m_MagErrV_AS);
            m_Variables.Add("PhaseErrorV", m_PhaseErrV_AS);
        }

        public override void PrepareResources()
        {
            ClearBebopInterface();
            ConstructOutputData(m_outputData);

            InitBebopInterface();

            // Allocates two floats per point for the three large vectors: 1,200,000 × 2 =
            // 2,400,000 floats each.
            AllocSegment(m_MeasuredV_AS, MAX_RESULT_POINTS * 2);
            AllocSegment(m_ReferenceV_AS, MAX_RESULT_POINTS * 2);
            AllocSegment(m_ErrorV_AS, MAX_RESULT_POINTS * 2);
            AllocSegment(m_MERvsCarrier_AS, MAX_RESULT_POINTS);
            // The four per-metric vectors each get 200 floats.
            AllocSegment(m_EVMV_AS, 200);
            AllocSegment(m_MERV_AS, 200);
            AllocSegment(m_MagErrV_AS, 200);
            AllocSegment(m_PhaseErrV_AS, 200);
        }

        /// <summary>
        /// Empties the exchange tables, restores default inputs and zeroes the scalar outputs.
        /// </summary>
        public override void ReleaseResources()
        {
            ClearBebopInterface();
            ResetTracesAndScalarResults();
        }

        /// <summary>
        /// Has no effect while disabled; otherwise it clears the abort flag and forces Apply on the
        /// next run.
        /// </summary>
        public override void Setup()
        {
            if (!m_Enabled) return;
            SetupTask();

            m_aborted = false;
        }

        /// <summary>
        /// In sync mode the task runs on the caller's thread before this returns; otherwise the
        /// call only signals the worker and returns at once.
        /// </summary>
        public override void Execute()
        {
            if (!m_Enabled) return;
            if (m_isSyncMode)
            {
                ExecuteTask();
                return;
            }
            m_thread.SignalEvent("Execute");
        }

        /// <summary>
        /// Builds the event name by prefixing "Execute", so command "X" signals "ExecuteX" on the
        /// worker thread.
        /// </summary>
        public void Execute(string command)
        {
            if (!m_Enabled) return;
            string methodName = "Execute" + command;
            m_thread.SignalEvent(methodName);
        }

        /// <summary>
        /// Restores the inputs set in ConstructVariables, except Data, AcquisitionPoints and
        /// modFormatsV, and zeroes every scalar output.
        /// </summary>
        protected void ResetTracesAndScalarResults()
        {
            double[] dArrayInit = new double[1];
            float[] fArrayInit = new float[1];
            int[] iArrayInit = new int[1];
            Boolean[] bArrayInit = new Boolean[1];

            ArrayManager<float> manager = new ArrayManager<float>(fArrayInit);
            manager.AllocSegment(initArraySegF, fArrayInit.Length);

            //Inputs
            m_Variables["chipRate"].Value = 5.55e6;
            m_Variables["samplingFrequency"].Value = 1.51e7;
            m_Variables["WID"].Value = 16;
            m_Variables["LID"].Value = 16;
            m_Variables["wideDataLength"].Value = 291;
            m_Variables["localDataLength"].Value = 0;

            // set outputs here
            m_Variables["FrequencyError"].Value = 0.0;
            m_Variables["rmsEVM"].Value = 0.0;
            m_Variables["peakEVM"].Value = 0.0;
            m_Variables["peakEVMIndex"].Value = 0;
            m_Variables["rmsMER"].Value = 0.0;
            m_Variables["peakMER"].Value = 0.0;
            m_Variables["peakMERIndex"].Value = 0;
            m_Variables["rmsMagError"].Value = 0.0;
            m_Variables["peakMagError"].Value = 0.0;
            m_Variables["peakMagErrorIndex"].Value = 0;
            m_Variables["rmsPhaseError"].Value = 0.0;
            m_Variables["peakPhaseError"].Value = 0.0;
            m_Variables["peakPhaseErrorIndex"].Value = 0;
            m_Variables["AI"].Value = 0.0;
            m_Variables["QE"].Value = 0.0;
        }

        /// <summary>
        /// Loads settings into the engine in three steps: fetch its parameter table, overwrite the
        /// handler-owned entries, then send the table back and call init.
        /// </summary>
        public void Apply()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Apply", "BebopEVMDigitalVideoHandler");
            m_parameterData.Clear();

            //get data structure
            m_noError = BebopInterface.getParameterData(m_parameterData, true); // require Bebop to fill up
            m_parameterData["chipRate"] = m_Variables["chipRate"].Value;
            m_parameterData["samplingFrequency"] = m_Variables["samplingFrequency"].Value;
            m_parameterData["WID"] = m_Variables["WID"].Value;
            m_parameterData["LID"] = m_Variables["LID"].Value;
            m_parameterData["wideDataLength"] = m_Variables["wideDataLength"].Value;
            m_parameterData["localDataLength"] = m_Variables["localDataLength"].Value;

            // The modulation formats go in as a Real vector whose length equals the segment
            // length, one float per entry, unlike the complex input, which counts two floats per
            // point.
            m_ModFormats_MV.Data = m_Variables["modFormatsV"].Value;
            m_ModFormats_MV.Type = "Real";
            m_ModFormats_MV.Length = ((ArraySegmentEx<float>)m_Variables["modFormatsV"].Value).Length;
            m_parameterData["modFormatsV"] = m_ModFormats_MV;

            //load data into bebop
            m_noError = BebopInterface.setParameterData(m_parameterData); // managed
            // init runs after setParameterData so the engine initializes with the values just
            // loaded.
            m_noError = BebopInterface.init();
        }

        /// <summary>
        /// Disposes the worker thread only on an explicit dispose; m_thread is nulled in both paths
        /// before the base class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_thread != null)
            {
                m_thread.Dispose();
            }

            m_thread = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs one measurement and raises completion through OnCompleted.
        /// </summary>
        public void ExecuteTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "BebopEVMDigitalVideoHandler");
            // Parameters are applied only on the first run after construction or SetupTask; later
            // runs reuse what the engine already holds.
            if (m_isRestarted)
                Apply();

            EvmAnalysis();

            OnCompleted();
            // Cleared after OnCompleted, so repeated Execute calls skip Apply until the next
            // Setup.
            m_isRestarted = false;
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "BebopEVMDigitalVideoHandler");
        }

        /// <summary>
        /// Sends the input samples, runs the engine, then reads results unless the run was aborted.
        /// </summary>
        public void EvmAnalysis()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "EvmAnalysis Begin", "BebopEVMDigitalVideoHandler");

            SetInputData();
            m_noError = BebopInterface.go();

            m_error = BebopInterface.reportError();
            if (m_aborted) return;

            // Rebuilds the table so it holds typed placeholders and the current vector wrappers
            // before the engine fills it.
            ConstructOutputData(m_outputData);
            m_noError = BebopInterface.getOutputData(m_outputData, true);
            // Scalars are copied only when the read succeeds; otherwise the variables keep their
            // previous values.
            if (m_noError)
                GetOutputData();

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "EvmAnalysis End", "BebopEVMDigitalVideoHandler");
        }

        /// <summary>
        /// The complex input length counts floats, two per acquisition point, so the default 20000
        /// points gives a length of 40000.
        /// </summary>
        public virtual void SetInputData()
        {
            m_inputDataVector.Data = m_Variables["Data"].Value;
            m_inputDataVector.Type = "Complex";
            int numAcqPts = (int)m_Variables["AcquisitionPoints"].Value;
            m_inputDataVector.Length = numAcqPts * 2;
            object objVector = m_inputDataVector;
            m_noError = BebopInterface.setInputData(NameStrings.VariableSampledV, objVector);
        }

        /// <summary>
        /// Unboxing requires the engine to store exactly double for values and int for indices, or
        /// an InvalidCastException is thrown. Vector results are not copied here; the output
        /// vectors carry the segments registered in m_Variables.
        /// </summary>
        public void GetOutputData()
        {
            m_Variables["FrequencyError"].Value = (double)(m_outputData[NameStrings.FrequencyError]);
            m_Variables["rmsMER"].Value = (double)(m_outputData[NameStrings.MER]);
            m_Variables["peakMER"].Value = (double)(m_outputData[NameStrings.MERPeak]);
            m_Variables["peakMERIndex"].Value = (int)(m_outputData[NameStrings.MERPeakIndex]);
            m_Variables["rmsEVM"].Value = (double)(m_outputData[NameStrings.EVM]);
            m_Variables["peakEVM"].Value = (double)(m_outputData[NameStrings.EVMPeak]);
            m_Variables["peakEVMIndex"].Value = (int)(m_outputData[NameStrings.EVMPeakIndex]);
            m_Variables["rmsMagError"].Value = (double)(m_outputData[NameStrings.MagError]);
            m_Variables["peakMagError"].Value = (double)(m_outputData[NameStrings.MagErrorPeak]);
            m_Variables["peakMagErrorIndex"].Value = (int)(m_outputData[NameStrings.MagErrorPeakIndex]);
            m_Variables["rmsPhaseError"].Value = (double)(m_outputData[NameStrings.PhaseError]);
            m_Variables["peakPhaseError"].Value = (double)(m_outputData[NameStrings.PhaseErrorPeak]);
            m_Variables["peakPhaseErrorIndex"].Value = (int)(m_outputData[NameStrings.PhaseErrorPeakIndex]);
            m_Variables["AI"].Value = (double)(m_outputData[NameStrings.AI]);
            m_Variables["QE"].Value = (double)(m_outputData[NameStrings.QE]);
        }

        /// <summary>
        /// Marks the handler restarted so the next ExecuteTask calls Apply with the current
        /// settings.
        /// </summary>
        public void SetupTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "EdgeEvmBebopHandler");

            m_aborted = false;
            //Fire the again using fresh setting.
            m_isRestarted = true;
        }

        #region Helper Functions

        /// <summary>
        /// Copies the Data of the named output vector into a variable when it is a float[]. If the
        /// entry is missing, is not a ManagedVector, or holds other data, it stores an empty float
        /// array instead.
        /// </summary>
        private void PutBebopVectorIntoVariable(string variableKey, string bebopString)
        {
            if (m_outputData[bebopString] != null && m_outputData[bebopString] is ManagedVector)
            {
                object data = ((ManagedVector)m_outputData[bebopString]).Data;
                if (data is float[])
                    m_Variables[variableKey].Value = ((ManagedVector)m_outputData[bebopString]).Data;
                else
                    m_Variables[variableKey].Value = new float[0];
            }
            else
            {
                m_Variables[variableKey].Value = new float[0];
            }
        }



        #endregion
    }
}
