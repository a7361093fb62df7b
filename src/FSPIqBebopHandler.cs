/*
 * Runs a Bebop resampling measurement on captured IQ samples and publishes the result as a float
 * segment. Named variables hold the input samples, the point count and four bandwidth and
 * sampling-frequency settings. Enabling the handler allocates buffers and selects the Bebop
 * mediator and measurement. Setup marks the next run as restarted, so the first ExecuteTask after
 * it pushes the settings through Apply. Each run then feeds input, initialises, processes, reads
 * the error code and output, and copies resampledV into ResampledV. Execute runs the task inline
 * or signals a worker thread, depending on the constructor flag, and completion is reported
 * through OnCompleted in both modes.
 */
using System;
using System.Diagnostics;
using Agilent.Physics;
using Agilent.SA.GpsaTypes;
using Agilent.SA.Instrument.Shared;
using Agilent.Common.MemoryManager;
using Bebop;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Handles IQ capture with Bebop for MeasScience measurement.
    /// Currently used only for FSP instruments.
    /// </summary>
    public class FSPIqBebopHandler : BebopHandlerBase, IDisposable
    {
        #region Fields
        
        //Control flags
        new protected bool m_isSyncMode;
        /// <summary>
        /// Created only in asynchronous mode and null in sync mode, so code that touches it either
        /// checks the mode or checks for null.
        /// </summary>
        protected EngineThread m_thread = null;
        /// <summary>
        /// Serialises the PrepareResources and ReleaseResources calls made by the Enabled setter.
        /// </summary>
        protected object m_lock = new object();
        //Data source
        public readonly int MAX_RESULT_POINTS = 1000000;

        /// <summary>
        /// A flag of whether it is the first execute() after setup(),
        /// so if it is, execute the parameters of the bebop class,
        /// otherwise not.
        /// </summary>
        protected bool m_isRestarted = true;
        /// <summary>
        /// Bebop interface param names Hash table
        /// </summary>
        protected System.Collections.Hashtable m_parameterData = new System.Collections.Hashtable();
        /// <summary>
        /// Bebop interface output data Hash table
        /// </summary>
        protected System.Collections.Hashtable m_outputData = new System.Collections.Hashtable();
        /// <summary>
        /// One vector is reused for every run; SetInputData overwrites its Data, Type and Length
        /// before each hand-off to Bebop.
        /// </summary>
        protected ManagedVector m_inputDataVector = new ManagedVector();
        //Error reporting
        new protected bool m_noError;
        /// <summary>
        /// Holds the code returned by reportError on the latest run. It is stored but does not
        /// affect m_noError.
        /// </summary>
        new protected int m_error;
        #endregion
        #region Constructor

        public FSPIqBebopHandler(bool isSync, Agilent.SA.InstInterfaces.IBebopServer bebopServer)
        {
            m_isSyncMode = isSync;
            if (!isSync)
            {
                //Initialize our thread and give it the execute method
                m_thread = new EngineThread(this.ToString());   //helpful for debugging only
                // The registered name "Execute" is what Execute() signals. Execute(string) signals
                // "Execute" plus a suffix, which must match some registered name.
                m_thread.AddMethod("Execute", new EngineThread.EventDelegate(ExecuteTask));
            }
        }
        #endregion

        #region Public Functions
        public void ClearBebopInterface()
        {
            m_parameterData.Clear();
            m_outputData.Clear();
        }
        #endregion

        #region Protected Functions
        protected override void ConstructVariables()
        {
            // These keys must match the strings read by Apply, SetInputData and the typed
            // properties, and listed in NameStrings. The four settings are boxed floats, which the
            // float casts in Apply rely on.
            m_Variables.Add("Data", new ArraySegmentEx<float>());
            m_Variables.Add("Data Points Count", 0);
            m_Variables.Add("MXAIFBW", 10000000.0f);
            m_Variables.Add("MXASamplingFrequency", 15000000.0f);
            m_Variables.Add("FSPIFBW", 10000000.0f);
            m_Variables.Add("FSPSamplingFrequency", 15000000.0f);
            m_Variables.Add("resampledV", new ArraySegmentEx<float>());
        }
        /**
         * Initialize the m_outputData.
         */
        protected void ConstructOutputData(System.Collections.Hashtable outputData)
        {
            outputData.Clear();
            // The key is present with a null value so getOutputData has a slot to fill.
            // GetOutputData reads this same key.
            outputData.Add("resampledV", null);
        }

        public override bool Enabled
        {
            set
            {
                // The base setter runs first, then resources are prepared or released under the
                // lock, and m_Enabled is assigned only after that work.
                base.Enabled = value;
                lock (m_lock)
                {
                    if (value)
                    {
                        PrepareResources();
                    }
                    else
                    {
                        ReleaseResources();
                    }
                }
                m_Enabled = value;
            }
            get
            {
                return m_Enabled;
            }
        }

        protected override void AbortTask()
        {
            m_aborted = true;
            // Sets the abort flag before asking Bebop to stop. In asynchronous mode it then aborts
            // the worker thread as well.
            BebopInterface.abortMeas();

            if (!m_isSyncMode)
            {
                m_thread.SafeAbort();
            }
        }
        #endregion
        #region IHelper Members

        public override void Initialize(IMac obj)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "FspIqBebopHandler");
        }

        /**
         * Initialize the names of parameters and output data.
         */
        private void InitBebopInterface()
        {
            if (BebopInterface != null)
            {
                ClearBebopInterface();
                // Skipped when BebopInterface is null, in which case the parameter and output
                // tables are also left uncleared.
                BebopInterface.setMediator("RLC");
                BebopInterface.setMeasurement("RLC");
            }
        }

        public override void PrepareResources()
        {
            base.PrepareResources();
            ClearBebopInterface();

            ConstructOutputData(m_outputData);

            //initialize the parameter and output data names Hashtable data
            InitBebopInterface();

            // Two floats per complex point: 1,000,000 points gives 2,000,000 floats for each of
            // the input and result segments.
            AllocSegment(Data, MAX_RESULT_POINTS * 2);
            AllocSegment(ResampledV, MAX_RESULT_POINTS * 2);
        }

        public override void ReleaseResources()
        {
            ClearBebopInterface();

            base.ReleaseResources();
        }

        

        public override void Setup()
        {
            if (!m_Enabled)
                return;

            // SetupTask sets m_isRestarted, so the next ExecuteTask calls Apply before processing.
            SetupTask();

            m_aborted = false;
        }

        public override void Execute()
        {
            if (!m_Enabled)
                return;

            // In sync mode ExecuteTask runs here. Otherwise this returns at once, ExecuteTask runs
            // on the worker thread, and it reports through OnCompleted().
            if (m_isSyncMode)
            {
                ExecuteTask();
                return;
            }
            m_thread.SignalEvent("Execute");
        }

        /// <summary>
        /// Execute the corresponding method appended by the parameter
        /// NOTE: This is only a replacement of Execute() and should not be
        /// added to the IHelper members.
        /// The implementation depends on the design and implementation of the
        /// m_thread.
        /// </summary>
        /// <param name="command"></param>
        public void Execute(string command)
        {
            if (!m_Enabled)
                return;
            // For example, the command "Foo" signals the thread event "ExecuteFoo".
            String methodName = "Execute" + command;

            m_thread.SignalEvent(methodName);
        }

        public void Apply()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Apply", "FspIqBebopHandler");

            // getParameterData first fills the table with Bebop's current parameters, and the four
            // variables then overwrite their entries. Each call reassigns m_noError, so after
            // Apply it reflects only the init() result.
            m_noError = BebopInterface.getParameterData(m_parameterData, true);
            m_parameterData["MXAIFBW"] = (float)m_Variables["MXAIFBW"].Value;
            m_parameterData["MXASamplingFrequency"] = (float)m_Variables["MXASamplingFrequency"].Value;
            m_parameterData["FSPIFBW"] = (float)m_Variables["FSPIFBW"].Value;
            m_parameterData["FSPSamplingFrequency"] = (float)m_Variables["FSPSamplingFrequency"].Value;

            m_noError = BebopInterface.setParameterData(m_parameterData);

            m_noError = BebopInterface.init();
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_thread != null)
            {
                // The worker thread is disposed only on an explicit dispose. The reference is
                // cleared in both paths.
                m_thread.Dispose();
            }

            m_thread = null;

            base.Dispose(disposing);
        }

        #region ITaskHelper Members

        public void ExecuteTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "BebopEVMDigitalVideoHandler");

            // True on construction and after each SetupTask, so Apply runs once per setup rather
            // than on every frame.
            if (m_isRestarted)
            {
                Apply();
            }

            // SetInputData assigns m_noError outright, which starts this run's status afresh. The
            // following steps AND their results onto it, so one failure keeps it false.
            SetInputData();

            // sets up bebop with new data and all settings
            m_noError &= BebopInterface.setParameterData(m_parameterData);
            m_noError &= BebopInterface.init();

            // process the frame through bebop
            m_noError &= BebopInterface.go();

            // look for an error during execution
            m_error = BebopInterface.reportError();

            // Resetting the table to a null resampledV ensures a failed getOutputData cannot leave
            // an earlier frame's array to be copied.
            ConstructOutputData(m_outputData);
            // get frame results from processing
            m_noError &= BebopInterface.getOutputData(m_outputData, true);

            // Output is copied only when every step succeeded, but OnCompleted fires either way,
            // so listeners must not assume ResampledV is fresh.
            if (m_noError)
            {
                // pass the new frame to the UI if we have one
                GetOutputData();
            }

            OnCompleted();

            // Cleared after the first run, so later runs reuse the parameters already set until
            // Setup is called again.
            m_isRestarted = false;

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "BebopEVMDigitalVideoHandler");
        }
        #endregion
        #region ITask Members

        public void SetupTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "EdgeEvmBebopHandler");

            m_aborted = false;
            m_isRestarted = true;
        }

        public virtual void SetInputData()
        {
            m_inputDataVector.Data = this.m_Variables["Data"].Value;
            m_inputDataVector.Type = "Complex";

            System.Int32 length = (System.Int32)this.m_Variables["Data Points Count"].Value;
            // The length counts floats, not points: 1000 complex points give a Length of 2000
            // interleaved values.
            m_inputDataVector.Length = length * 2;
            // put the frame data into Bebop
            object vector = this.m_inputDataVector;
            // Bebop receives the input under the name "variableSampledV", the same string as
            // NameStrings.VariableSampledV.
            m_noError = this.BebopInterface.setInputData("variableSampledV", vector);
        }

        public void GetOutputData()
        {
            // Get single frame capture.
            object outputData;

            // The result may arrive either as a ManagedVector wrapping a float array or as a bare
            // float array, and both are copied element by element. Any other shape, including
            // null, resizes ResampledV to zero.
            if (m_outputData["resampledV"] is Bebop.ManagedVector)
            {
                outputData = ((Bebop.ManagedVector)m_outputData["resampledV"]).Data;
                if (outputData is System.Single[])
                {
                    System.Single[] rv = outputData as System.Single[];

                    // Resized to the returned length before copying, so the segment's length
                    // always equals the array Bebop returned.
                    this.ResampledV.Resize(rv.Length);
                    for (int i = 0; i < rv.Length; i++)
                    {
                        this.ResampledV[i] = rv[i];
                    }
                }
                else
                {
                    this.ResampledV.Resize(0);
                }
            }
            else
            {
                object bareOutputData = m_outputData["resampledV"];
                if (bareOutputData is System.Single[])
                {
                    System.Single[] rv = bareOutputData as System.Single[];

                    this.ResampledV.Resize(rv.Length);
                    for (int i = 0; i < rv.Length; i++)
                    {
                        this.ResampledV[i] = rv[i];
                    }
                }
                else
                {
                    this.ResampledV.Resize(0);
                }
            }

        }
        #endregion

        #region Variables

        // Result Variables
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> Data
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)this.m_Variables["Data"].Value; }
            set { this.m_Variables["Data"].Value = value; }
        }
        public System.Int32 DataPointsCount
        {
            get { return (System.Int32)this.m_Variables["Data Points Count"].Value; }
            set { this.m_Variables["Data Points Count"].Value = value; }
        }
        public System.Single MXAIFBW
        {
            get { return (System.Single)this.m_Variables["MXAIFBW"].Value; }
            set { this.m_Variables["MXAIFBW"].Value = value; }
        }
        public System.Single FSPIFBW
        {
            get { return (System.Single)this.m_Variables["FSPIFBW"].Value; }
            set { this.m_Variables["FSPIFBW"].Value = value; }
        }
        public System.Single MXASamplingFrequency
        {
            get { return (System.Single)this.m_Variables["MXASamplingFrequency"].Value; }
            set { this.m_Variables["MXASamplingFrequency"].Value = value; }
        }
        public System.Single FSPSamplingFrequency
        {
            get { return (System.Single)this.m_Variables["FSPSamplingFrequency"].Value; }
            set { this.m_Variables["FSPSamplingFrequency"].Value = value; }
        }
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> ResampledV
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)this.m_Variables["resampledV"].Value; }
            set { this.m_Variables["resampledV"].Value = value; }
        }
        #endregion

        #region NameStrings Class
        /// <summary>
        /// Constant copies of the variable, input and output key strings used in the string lookups
        /// above.
        /// </summary>
        public class NameStrings
        {
            public const string Data = "Data";
            public const string DataPointsCount = "Data Points Count";
            public const string VariableSampledV = "variableSampledV";
            public const string MXASamplingFrequency = "MXASamplingFrequency";
            public const string MXAIFBW = "MXAIFBW";
            public const string FSPSamplingFrequency = "FSPSamplingFrequency";
            public const string FSPIFBW = "FSPIFBW";
            public const string ResampledV = "resampledV";
        }
        #endregion
    }
}
