using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using Agilent.SAPhysics;
using Bebop;
using Agilent.SA.InstInterfaces;

namespace Agilent.SA.MAC
{
#region Documentation Header
    /// <summary>
    /// WlanAutoDetectionBebopHandler is object derived from BebopHandlerBase, 
    /// WlanAutoDetectionBebopHandler class is used control the calculation, 
    /// </summary>

    #endregion
    public class WlanAutoDetectionBebopHandler : BebopHandlerBase
    {
        #region Constants
        #region Static Categories
        /// <summary>
        /// Static, so all instances share one path. Each constructor overwrites it with the same
        /// folder.
        /// </summary>
        static string m_LogFilePath;

        /// <summary>
        /// Name strings for WlanAutoDetectionBebopHandler variables.
        /// </summary>
        public class NameStrings
        {
            /// <summary>WlanAutoDetectionBebopHandler class name</summary>
            public const string WlanAutoDetectionBebopHandlerClassName = "WlanAutoDetectionBebopHandler";
        }

        /// <summary>
        /// Name strings for OFDM and related variables.
        /// </summary>
        public class OfdmNameStrings
        {   
            /// <summary>name standing for enable IEEE 802.11a/n/ac</summary>
            public const string FofdmRadioAutoDet = "fofdmRadioAutoDet";
            /// <summary>FFT length used for radio standard detection in OFDM analysis</summary>
            public const string FofdmDetFftLen = "fofdmDetFftLen";
            /// <summary>Subcarrier spacing for FFT used in radio standard detection operations</summary>
            public const string FofdmDetSubcarSpacing = "fofdmDetSubcarSpacing";
            /// <summary>True if the signal is 11ax, false otherwise</summary>
            public const string Ofdm11axIs11AXMode = "ofdm11axDetected11AXMode";
            /// <summary>correlation value measured in last detection for OFDM</summary>
            public const string FofdmSyncCorr = "fofdmSyncCorr";
            /// <summary>bebopGoPassFail indicates whether the bebop algorithims succeed or not</summary>
            public const string BebopGoPassFail = "bebopGoPassFail";
        }
        #endregion

        #endregion

        #region Variables

        /// <summary>whether need to initialize  or not</summary>
        protected bool m_parameterChanged;
        private object m_lock = new object();

        private bool m_isRestarted = true;
        private Hashtable m_paraRadioStdAutoDetection = new Hashtable();
        /// <summary>
        /// hash table for storing the output data
        /// </summary>
        protected Hashtable m_outputData = new Hashtable();
        /// <summary>
        /// error in executing bebop algorithm
        /// </summary>
        protected int m_error;

        // use this to transfer input data, so that we don't have to allocate new memory every time
        private ManagedVector m_inputVector = new ManagedVector();

        #endregion

        #region Constructor/Initialize
        /// <summary>
        /// WlanAutoDetectionBebopHandler class constructor
        /// </summary>
        /// <param name="bebopServer">Bebop server containing dsp and alg classes</param>
        public WlanAutoDetectionBebopHandler(IBebopServer bebopServer) : base(bebopServer)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "WlanAutoDetectionBebopHandler", "WlanAutoDetectionBebopHandler");
            // Initialize diag files for parameters
            m_LogFilePath = FileUtils.GetPersonalFolder(Environment.SpecialFolderOption.None) + "\\WLAN\\data\\Log\\";
            // Ensure directory existence for diag output.
            Directory.CreateDirectory(m_LogFilePath);
        }
        /// <summary>
        /// Setup variables needed for analysis routine
        /// </summary>
        protected override void ConstructVariables()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ConstructVariables", "WlanAutoDetectionBebopHandler");
            m_Variables.Add("WlanBebopModeName", WlanModAccuracyBebopHandler.ModeName.OFDM11AX);// default mode
            m_Variables.Add("BebopDiagLogParameters", false);
            m_Variables.Add("InputData", new float[1]);
            m_Variables.Add("AcquisitionPoints", 0);

            // These defaults are copied into the engine's parameter table by
            // ApplyAutoDetectionInputs on each pass.
            m_Variables.Add("fofdmRadioAutoDet", true);
            m_Variables.Add("fofdmDoBurstSearch", true);
            m_Variables.Add("fofdmMirrorFreq", false);          // Spectrum inverting
            m_Variables.Add("fofdmSmpFreq", (float)20e6);             // Sample rate of the input signal 20MHz
            
            // Standard detection parameters
            m_Variables.Add("fofdmDetFftLen", 64);                  // FFT length used in every mode
            // With a 20 MHz sample rate and a 64-point FFT, the spacing is 20e6 / 64 = 312.5 kHz.
            m_Variables.Add("fofdmDetSubcarSpacing", 312.5e3);       // Subcarrier spacing in every mode
            m_Variables.Add("ofdm11axDetected11AXMode", false);     // true if the signal is 11ax: 11a/g/n/ac/ax
            m_Variables.Add("ofdm11acStdMode", WlanModAccuracyBebopHandler.StdModeEnum.StdModeNonHT);
            // The detection outputs below are overwritten from the engine results after every
            // completed pass.
            m_Variables.Add("fofdmSyncCorr", 0.0);    // correlation value measured in last detection operation
            m_Variables.Add("bebopGoPassFail", false);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets and sets the enabled state of the handler.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
                // The base state is updated before the resources are prepared or released.
                base.Enabled = value;
                // The lock keeps a prepare and a release from running at the same time.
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
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// The initialize method is called to initialize the handler.
        /// Here we re-create the Bebop DSP and algorithm objects.
        /// </summary>
        /// <param name="obj">Analyzer</param>
        public override void Initialize(IMac obj)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "WlanAutoDetectionBebopHandler");
            // Nothing is reset when no engine interface exists.
            if (BebopInterface != null)
            {
                // Clearing must come before ConstructOutputAutoDetection, because adding a key
                // that is already present throws.
                ClearBebopInterface();
                ConstructOutputAutoDetection(m_outputData);
                InitBebopMediator();
            }
        }

        /// <summary>
        /// The setup method is called before the beginning of a measurement.
        /// Here we  read the variables we need.
        /// </summary>
        public override void Setup()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "WlanAutoDetectionBebopHandler");
            // The mediator is set before the measurement. Both run even when the handler is
            // disabled; only the restart flags depend on Enabled.
            InitBebopMediator();
            InitBebopAutoDetection();
            
            if (!m_Enabled)
                return;
            m_aborted = false;
            // This forces the next pass to push the parameters and call init.
            m_isRestarted = true;
        }
        /// <summary>
        /// The execute method is the body of the handler.  Here we read the
        /// parameters and run the appropriate algorithm.
        /// </summary>
        public override void Execute()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute", "WlanAutoDetectionBebopHandler");
            // A disabled or aborted handler skips the run and does not signal completion.
            if (!m_Enabled || m_aborted)
                return;

            ExecuteTask();
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// run the algorithms and output the result
        /// </summary>
        protected virtual void ExecuteTask()
        {
            ExecuteTaskAutoDetection();
            // Cleared after a pass so later passes re-initialize the engine only when a parameter
            // changes.
            m_isRestarted = false;
            OnCompleted();
        }

        #endregion

        #region Help Routine
        /// <summary>
        /// Runs one detection pass: apply parameters, push samples, run the engine, then copy its
        /// results into the variables.
        /// </summary>
        void ExecuteTaskAutoDetection()
        {

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute demoluate task", "WlanAutoDetectionBebopHandler");
            // Always set input parameters because the result may be changed by UI
            ApplyAutoDetectionInputs();

            if (m_aborted)
                return;

            SetInputData();

            // When enabled, the current parameters are written to the log folder before the run.
            bool diagLogParams = (bool)m_Variables["BebopDiagLogParameters"].Value;
            if (diagLogParams)
            {
                BebopDebug.StoreBebopParams(this, m_LogFilePath);
            }
            // The return value of go() is what gets reported below as bebopGoPassFail.
            bool useLowPriority = BebopInterface.go();
            m_error = BebopInterface.reportError();
            
            // After an abort the outputs are not read, so the variables keep the results of the
            // previous pass.
            if (m_aborted)
                return;

            // The keys read back below are the ones seeded by ConstructOutputAutoDetection during
            // Initialize.
            BebopInterface.getOutputData(m_outputData, false);

            m_Variables["fofdmDetFftLen"].Value = m_outputData["fofdmDetFftLen"];
            m_Variables["fofdmDetSubcarSpacing"].Value = m_outputData["fofdmDetSubcarSpacing"];
            
            m_Variables["ofdm11axDetected11AXMode"].Value = m_outputData["ofdm11axDetected11AXMode"];
            m_Variables["fofdmSyncCorr"].Value = m_outputData["fofdmSyncCorr"];
            m_Variables["ofdm11acStdMode"].Value = m_outputData["ofdm11acStdMode"];
            m_Variables["bebopGoPassFail"].Value = useLowPriority;


        }
        #endregion

        #region TopLevel Calls
        /// <summary>
        /// Acquire all resources for the handler
        /// </summary>
        public override void PrepareResources()
        {
            // Cached parameters and outputs are dropped and the outputs seeded again before the
            // mediator is set again.
            ClearBebopInterface();
            ConstructOutputAutoDetection(m_outputData);
            InitBebopMediator();
        }

        /// <summary>
        /// Release all resources for the handler
        /// </summary>
        public override void ReleaseResources()
        {
            ClearBebopInterface();
            // A one-element array replaces the input buffer so the large sample array is no longer
            // referenced here.
            m_Variables["InputData"].Value = new float[1];
        }

        /// <summary>
        /// This method aborts an action that is in progress
        /// </summary>
        protected override void AbortTask()
        {
            // The flag is set before the engine abort, so steps already running stop at their next
            // m_aborted check.
            m_aborted = true;
            if (BebopInterface != null)
            {
                BebopInterface.abortMeas();
            }
        }

        /// <summary>
        /// Push the input data to Bebop
        /// </summary>
        protected void SetInputData()
        {
            // The same vector object is reused on every pass; only its fields are replaced.
            m_inputVector.Data = m_Variables["InputData"].Value;
            m_inputVector.Type = "Complex";
            m_inputVector.Length = (int)m_Variables["AcquisitionPoints"].Value * 2;
            ManagedVector iqData = m_inputVector;
            // Abort is checked again just before handing the samples to the engine.
            if (m_aborted)
                return;

            BebopInterface.setInputData("variableSampledV", iqData);

        }

        /// <summary>
        /// Apply all the inputs for IEEE 802.11 (OFDM, WLAN) bebop
        /// </summary>
        public virtual void ApplyAutoDetectionInputs()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyBebopInputs", "WlanAutoDetectionBebopHandler");
            if (m_aborted)
                return;

            // The engine's parameter table is fetched only when the local copy is empty.
            // ClearBebopInterface empties it, so the next pass after Initialize or
            // PrepareResources fetches it again.
            if (m_paraRadioStdAutoDetection.Count == 0)
            {
                BebopInterface.getParameterData(m_paraRadioStdAutoDetection, true);
            }

            // Reset on every call so the flag reflects only the changes made in this pass.
            m_parameterChanged = false;
            m_parameterChanged |= ApplyBebopParameter(m_paraRadioStdAutoDetection, "fofdmRadioAutoDet", (bool)m_Variables["fofdmRadioAutoDet"].Value);
            m_parameterChanged |= ApplyBebopParameter(m_paraRadioStdAutoDetection, "fofdmDoBurstSearch", (bool)m_Variables["fofdmDoBurstSearch"].Value);
            m_parameterChanged |= ApplyBebopParameter(m_paraRadioStdAutoDetection, "fofdmMirrorFreq", (bool)m_Variables["fofdmMirrorFreq"].Value);

            // Sample rate of the input signal
            double fofdmSmpFreq = Convert.ToDouble(m_Variables["fofdmSmpFreq"].Value);

            m_parameterChanged |= ApplyBebopParameter(m_paraRadioStdAutoDetection, "fofdmSmpFreq", fofdmSmpFreq);

            if (!m_aborted)
            {
                // Parameters are pushed and the engine re-initialized only on the first pass after
                // Setup or when a value actually changed. Later passes with unchanged settings
                // skip init. m_isRestarted is set true in Setup and false after each ExecuteTask.
                if (m_isRestarted || m_parameterChanged)
                { 
                    BebopInterface.setParameterData(m_paraRadioStdAutoDetection);
                    BebopInterface.init();
                }
            }


        }
        /// <summary>
        /// INITIALIZE the Bebop DSP for Auto Detection Measurement
        /// </summary>
        protected void InitBebopAutoDetection()
        {
            // Selects the radio standard detection measurement on the engine.
            BebopInterface.setMeasurement("radiodet");
        }
        /// <summary>
        /// INITIALIZE the Bebop mediator
        /// </summary>
        protected void InitBebopMediator()
        {
            // Does nothing when there is no engine interface.
            if (BebopInterface != null)
                BebopInterface.setMediator("OFDM11ax");
        }
        /// <summary>
        /// clear parameters for each mode
        /// </summary>
        protected void ClearBebopInterface()
        {
            // Both tables are emptied, so the next pass fetches the parameters again and the
            // outputs must be seeded again before use.
            m_paraRadioStdAutoDetection.Clear();
            m_outputData.Clear();
        }

        /// <summary>
        /// store the output variables into the hashtale
        /// </summary>
        /// <param name="outputData">Hashtable containing all variable results from algorithm</param>
        protected void ConstructOutputAutoDetection(Hashtable outputData)
        {
            // Hashtable.Add throws on a duplicate key, so the table must be empty before this is
            // called. Initialize clears it first.
            outputData.Add("fofdmDetFftLen", 64);
            outputData.Add("fofdmDetSubcarSpacing", 321500.0);
            outputData.Add("ofdm11axDetected11AXMode", false);
            outputData.Add("fofdmSyncCorr", 0.0);
            outputData.Add("ofdm11acStdMode", null);
        }

        /// <summary>
        /// apply the change to a specific parameter and indicates something changed in the hash table
        /// </summary>
        /// <typeparam name="T">variable type</typeparam>
        /// <param name="parameters">input list pf parameter</param>
        /// <param name="key">name of the variable we want to change</param>
        /// <param name="src">value of the variable we want to change</param>
        /// <returns>A Boolean indicating whether some change has been made</returns>
        protected bool ApplyBebopParameter<T>(Hashtable parameters, string key, T src)
        {
            // Each key must already be in the table, or the lookup returns null and Equals throws.
            // Equals on the boxed value is false when the types differ even if the numbers match,
            // so the value passed must have the type the engine stored.
            bool parameterChanged = !parameters[key].Equals(src);
            if (parameterChanged)
            {
                parameters[key] = src;
            }
            return parameterChanged;
        }
        #endregion

        #region Result Variables
        // Public properties for MAPI

        /// <summary>
        /// BebopErrorID inidcates whether the algorithm works successfully
        /// </summary>
        [Category("Bebop Wlan Auto Detection Handler Results")]
        public int BebopErrorID
        {
            get 
            { 
                return m_error; 
            }
        }
        #endregion
    }
}
