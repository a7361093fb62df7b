/*
 * Wraps a Bebop demodulation engine for AM/FM/PM and FM stereo/RDS measurements. Parameters,
 * hardware setup values and results live in three hashtables that the engine reads and fills, and
 * each entry is exposed as a typed property. Initialize creates the segment objects. Setting
 * Enabled to true calls PrepareResources, which allocates buffers sized by enableFMStereo and
 * loads default parameters, and AllocateBuffers then binds those buffers into the output table.
 * Each averaging iteration calls Setup, which sends the parameters and runs init, then Execute,
 * which feeds complex samples, runs go(), reads outputs, zeroes the waveforms on hard errors and
 * scales AM waveforms by 100. m_lock keeps Setup from overlapping resource preparation and
 * release.
 */
using System;
using System.Linq;
using Bebop;
using System.Collections;

using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Engine access (BebopInterface), the variable table m_Variables, the enable and abort flags,
    /// initArraySegF and AllocSegment come from BebopHandlerBase. This class adds the mode switch,
    /// its buffers and typed views over the engine's hashtables.
    /// </summary>
    internal class AnalogDemodBebopHandler : BebopHandlerBase
    {
        #region Name Strings

        /// <summary>
        /// Keys under which ConstructVariables registers the inputs in m_Variables. SetInputData
        /// and the Data and AcquisitionPoints properties read them back with the same keys, so a
        /// constant and its variable must stay matched.
        /// </summary>
        public class NameStrings
        {
            // Inputs
            public const string Data = "Data";
            public const string AcquisitionPoints = "AcquisitionPoints";
        }

        #endregion

        #region Local Variables

        /// <summary>
        /// When true, ExecuteTask writes the engine input as XML before go() and the engine outputs
        /// afterwards to a fixed folder; set through WriteFile.
        /// </summary>
        private bool m_WriteFile;
        /// <summary>
        /// Parameter table sent by setParameterData in SetupTask. Every parameter property reads
        /// and writes it, so a change reaches the engine only at the next Setup.
        /// </summary>
        private Hashtable m_parameterDataDemod = new Hashtable();
        /// <summary>
        /// Hardware setup values from getHWSetupData; only the settlingTime entry is read from it.
        /// </summary>
        private Hashtable m_hwParameterDataDemod = new Hashtable();
        /// <summary>
        /// Output table that getOutputData fills with results. AllocateBuffers also stores
        /// ManagedVector wrappers here under waveform keys, and the waveform getters read those
        /// entries back.
        /// </summary>
        private Hashtable m_outputDataDemod = new Hashtable();
        /// <summary>
        /// Single complex input descriptor, refilled by SetInputData before each go() rather than
        /// recreated.
        /// </summary>
        private ManagedVector m_inputDataVector = new ManagedVector();
        /// <summary>
        /// Aligned modulation waveform segment, created and allocated only in the AM/FM/PM mode.
        /// </summary>
        private ArraySegmentEx<float> m_alignedModWave;
        /// <summary>
        /// Segment published under alignedDemodV and read back as RawDemodulatedWaveform.
        /// </summary>
        private ArraySegmentEx<float> m_demodWave;
        /// <summary>
        /// One segment, wrapped by m_dums[0] and published as the filtered demodulated waveform.
        /// </summary>
        private ArraySegmentEx<float>[] m_dummy;
        /// <summary>
        /// Fifteen stereo/RDS waveform segments, created and allocated only when enableFMStereo is
        /// true.
        /// </summary>
        private ArraySegmentEx<float>[] m_dummyFMStereo;
        /// <summary>
        /// Segment size used for every buffer in the stereo mode.
        /// </summary>
        private const int BebopBufSize = 3601000;
        /// <summary>
        /// Segment size used for every buffer in the AM/FM/PM mode, m_alignedModWave included.
        /// </summary>
        private const int ModLargeBufSize = 8000000;

        /// <summary>
        /// Last engine code at or above OUT_OF_RANGE seen after go(). It stays set until a new such
        /// code arrives or a caller writes Warning.
        /// </summary>
        private int m_warning = 0;
        /// <summary>
        /// Set to the omitted-validation code when init reports it; exposed through InitWarning.
        /// </summary>
        private int m_initWarning = 0;
        /// <summary>
        /// ManagedVector wrappers that point output keys at the m_dummy segments; each index
        /// matches m_dummy.
        /// </summary>
        private ManagedVector[] m_dums;
        /// <summary>
        /// Wrappers for m_dummyFMStereo with matching indices; AllocateBuffers picks each slot by a
        /// FMStereoConstants value.
        /// </summary>
        private ManagedVector[] m_dumsFMStereo;
        /// <summary>
        /// Wrapper that places m_demodWave in the output table under alignedDemodV.
        /// </summary>
        private ManagedVector m_vecDemodWave;
        /// <summary>
        /// Wrapper that places m_alignedModWave in the output table under alignedModV, AM/FM/PM
        /// mode only.
        /// </summary>
        private ManagedVector m_vecModWave;

        /// <summary>
        /// Chooses between the stereo/RDS mediator and buffers and the AM/FM/PM ones. Initialize,
        /// PrepareResources, AllocateBuffers and SetupMediator all read it, so it must hold one
        /// value across them. Example: Initialize with false followed by PrepareResources with true
        /// would reach m_dummyFMStereo entries that Initialize left null.
        /// </summary>
        private bool m_enableFMStereo = false;
        /// <summary>
        /// Settling time from the hardware setup data, or 0 when that key is absent; written by
        /// SetupTask.
        /// </summary>
        private float m_hwSettlingTime;

        /// <summary>
        /// Serializes the prepare/release done by Enabled with Setup; Execute runs without it.
        /// </summary>
        private object m_lock = new object();

        #endregion

        #region Private methods

        // Called after BebopInterface.init() returns.
        // If Return value is 4009 then it is an informational message: Parameters have not been validated.
        private bool VerifyNoInitError(bool noError)
        {
            // Reads the engine's last error whatever noError holds. Only the omitted-validation
            // code is recorded in m_initWarning and gives false; any other code, including a real
            // failure, gives true.
            int error = BebopInterface.reportError();

            if (error == (int)BebopMedAlgErrors.BEB_MEAS_OMIT_INTERMEDIATE_PARAMETER_VALIDATION)
            {
                m_initWarning = error;

                return false;
            }

            return true;
        }

        private bool VerifyNoGoError(bool noError)
        {
            // Codes are split at OUT_OF_RANGE. A code at or above it is kept in m_warning, and
            // go() counts as successful even if it returned false. A failed call with a code from
            // 1 to OUT_OF_RANGE-1 is a hard error and gives false. Every other case gives true.
            // Example: go() false with code OUT_OF_RANGE-1 gives false, so ExecuteTask zeroes both
            // demodulated waveforms.
            int error = BebopInterface.reportError();

            // Out of range errors or alignment errors
            if (error >= (int)BebopMedAlgErrors.OUT_OF_RANGE)
            {
                m_warning = error;
                return true;
            }

            // Non out of range errors
            if (!noError && (error > 0 && error < (int)BebopMedAlgErrors.OUT_OF_RANGE))
                return false;

            return true;
        }

        // Called after calls to the Bebop interface; stores the parameters when a call failed.
        private void VerifyNoError(bool noError, String message)
        {
            if (!noError)
            {
                // Only on failure does this fetch the engine's error code and dump the current
                // parameter tables through BebopDebug.
                int error = BebopInterface.reportError();
                message = message + ": " + error.ToString();

                BebopDebug.StoreBebopParams(this, @"C:\Temp");
            }
        }

        // Call Bebop APIs to set the initial values of the analog demodulation variables.
        // Initializatioin will be performed before the task is run the first time
        private void InitBebopInterface()
        {
            // Skipped when there is no engine interface. The tables then stay empty, and
            // value-type parameter getters throw on the missing keys.
            if (BebopInterface != null)
            {
                // Always the AM/FM/PM mediator here, whatever enableFMStereo holds; SetupMediator
                // is where the stereo mediator is chosen. The defaults below follow
                // getParameterData so they replace whatever that call left under the same keys.
                bool status = BebopInterface.setMediator("GelatoDemod");

                //Prime GelatoDemod with initial settings.
                VerifyNoError(status, "Error from Bebop setMediator");
                status = BebopInterface.setMeasurement("GELATO_DEMOD");
                VerifyNoError(status, "Error from Bebop setMeasurement");
                status = BebopInterface.getParameterData(m_parameterDataDemod, true);
                VerifyNoError(status, "Error from Bebop getParameterData");
                autoCarrierFreq = false;
                autoCarrierPhase = false;
                avgOn = false;
                defineSINADBW = true;
                detectAllFlag = true;
                detectorMode = (int)DetectorModeDefinition.BE_MEAS_DETECTOR_RMS;
                resultOpt = (int)AnalogDemodResultDefinition.BE_GELATO_RESULT_OPT_SINAD; // 7

                HPFMethod = false;
                hpFilterBWMode = false;
                GelatoEFlag = false;
                MaxSinadFFTNum = 1;
                MaxRateFFTNum = 1;
                analogWindowType = WindowMode.modGaussianString;
                peakHold = false;
                BebopInterface.getOutputData(m_outputDataDemod, true);
            }
        }

        private void ClearBebopInterface()
        {
            // Empties all three tables, which also drops the waveform wrappers that
            // AllocateBuffers placed in m_outputDataDemod. Until the tables are filled and bound
            // again, value-type getters throw and waveform getters fail.
            m_parameterDataDemod.Clear();
            m_outputDataDemod.Clear();
            m_hwParameterDataDemod.Clear();
        }

        /// <summary>
        /// Reconfigures the engine for the mode in enableFMStereo. Both branches select a mediator
        /// and measurement and read its parameters, but only the AM/FM/PM branch also refreshes the
        /// hardware setup table. Nothing reaches the engine until SetupTask calls setParameterData.
        /// </summary>
        public void SetupMediator()
        {
            bool status;

            if (!enableFMStereo)
            {
                // Configure Bebop for the AM/FM/PM demodulation
                status = BebopInterface.setMediator("GelatoDemod");

                VerifyNoError(status, "Error from Bebop setMediator");
                status = BebopInterface.setMeasurement("GELATO_DEMOD");
                VerifyNoError(status, "Error from Bebop setMeasurement");
                status = BebopInterface.getHWSetupData(m_hwParameterDataDemod, true);
                VerifyNoError(status, "Error from Bebop getHWSetupData");
                status = BebopInterface.getParameterData(m_parameterDataDemod, true);
                VerifyNoError(status, "Error from Bebop getParameterData");
            }
            else
            {
                // Configure Bebop for the FMStereo/FMRDS demodulation
                status = BebopInterface.setMediator("FMStereo");
                VerifyNoError(status, "Error from Bebop setMediator");
                status = BebopInterface.setMeasurement("THD");
                VerifyNoError(status, "Error from Bebop setMeasurement");
                status = BebopInterface.getParameterData(m_parameterDataDemod, true);
                VerifyNoError(status, "Error from Bebop getParameterData");
            }

            // Same defaults as InitBebopInterface, written over whichever parameter set the branch
            // just read.
            autoCarrierFreq = false;
            autoCarrierPhase = false;
            avgOn = false;
            defineSINADBW = true;
            detectAllFlag = true;
            detectorMode = (int)DetectorModeDefinition.BE_MEAS_DETECTOR_RMS;
            resultOpt = (int)AnalogDemodResultDefinition.BE_GELATO_RESULT_OPT_SINAD; // 7

            HPFMethod = false;
            hpFilterBWMode = false;
            GelatoEFlag = false;
            MaxSinadFFTNum = 1;
            MaxRateFFTNum = 1;
            analogWindowType = WindowMode.modGaussianString;
            peakHold = false;

            m_parameterDataDemod["outputFileName"] = "";    //Instruct Bebop to not save the results to a text file.
        }

        // Initialization before the task is run the first time
        private void SetupTask()
        {
            // Clears the abort flag first. The parameter table is sent before init() so init works
            // on the current property values.
            this.m_aborted = false;

            bool status = BebopInterface.setParameterData(m_parameterDataDemod);
            status = BebopInterface.init();
            VerifyNoInitError(status);
            VerifyNoError(status, "Error from  Bebop init");

            // HW parameters
            status = BebopInterface.getHWSetupData(m_hwParameterDataDemod, true);
            // settlingTime must be stored as a boxed float; any other boxed numeric type makes
            // this cast throw InvalidCastException.
            if (m_hwParameterDataDemod.Contains("settlingTime"))
                m_hwSettlingTime = (float)m_hwParameterDataDemod["settlingTime"];
            else
                m_hwSettlingTime = 0;
        }

        // This method does the task execution in the run.
        private void ExecuteTask()
        {
            // Per-iteration order: describe the input, hand it to the engine, run go(), then read
            // outputs. getOutputData runs before the zeroing below, so the zeros replace whatever
            // it returned.
            SetInputData();
            bool status = BebopInterface.setInputData("variableSampledV", m_inputDataVector);
            VerifyNoError(status, "Error from  Bebop setInputData");
            if(m_WriteFile)
                BebopDebug.StoreAdhXml(this,@"C:\Temp\ademod.xml", null, null);
            // The debug input dump above happens before this call, so it records exactly what go()
            // consumes.
            status = BebopInterface.go();
            bool noError = VerifyNoGoError(status);
            status = BebopInterface.getOutputData(m_outputDataDemod, true);
            VerifyNoError(status, "Error from  Bebop getOutputData");

            // On a hard error, both demodulated waveforms are overwritten with zeros over their
            // full Length. Codes at or above OUT_OF_RANGE leave them as the engine returned them.
            if (!noError)
            {
                var data = this.DemodulatedWaveform;
                int Length = data.Length;
                for (int n = 0; n < Length; n++)
                {
                    data[n] = 0;
                }

                // The raw waveform is only zeroed here and is never scaled by the AM step below.
                data = this.RawDemodulatedWaveform;
                Length = data.Length;
                for (int n = 0; n < Length; n++)
                {
                    data[n] = 0;
                }
            }

            if(m_WriteFile)
                BebopDebug.StoreBebopOutputs(this, @"C:\Temp");

            // Exact, case-sensitive match, so FM, PM and a null format are all left unscaled.
            // Zeroed samples stay zero after scaling.
            if (flexModulationFormat == "AM") // only apply auto scaling to AM but not PM/FM
            {
                var data = this.DemodulatedWaveform;
                // Scales through the backing array, so indices start at InnerLowerBound and cover
                // Length elements. Example: lower bound 100 and Length 3 scale inner elements 100,
                // 101 and 102, and a sample of 0.25 becomes 25.
                float[] dataF = data.InnerArray();
                int limit = data.InnerLowerBound + data.Length;
                for (int indx = data.InnerLowerBound; indx < limit; ++indx)
                {
                    dataF[indx] *= 100;
                }
            }
        }

        private void SetInputData()
        {
            // Whatever segment the Data variable holds is attached; after ReleaseResources this is
            // null until Data is set again.
            m_inputDataVector.Data = this.m_Variables[NameStrings.Data].Value;
            m_inputDataVector.Type = "Complex";
            // AcquisitionPoints counts complex samples, while the vector length counts floats, so
            // 1000 points give a Length of 2000. The stored value must be a boxed int or the cast
            // throws.
            int points = (int)this.m_Variables[NameStrings.AcquisitionPoints].Value;
            m_inputDataVector.Length = points * 2; // 2 = 1 real + 1 imaginary
        }

        #endregion

        /// <summary>
        /// Only passes the server to the base class; buffers are created later by Initialize and
        /// PrepareResources.
        /// </summary>
        public AnalogDemodBebopHandler(IBebopServer bebopServer)
            : base(bebopServer)
        {
        }

        public override bool Enabled
        {
            get { return this.m_Enabled; }
            set
            {
                // The base flag is set first. Then, under m_lock, enabling runs PrepareResources
                // and disabling runs ReleaseResources, so neither can overlap Setup.
                base.Enabled = value;

                lock (m_lock)
                {
                    if (value)
                        PrepareResources();
                    else
                        ReleaseResources();
                }
            }
        }

        protected override void ConstructVariables()
        {
            // Alocate the local input data array and set its length to 1 for this algorithm.
            float[] data = new float[1];
            // Gives initArraySegF a one-element backing array; that segment becomes the initial
            // Data value.
            ArrayManager<float> manager = new ArrayManager<float>(data);
            manager.AllocSegment(initArraySegF, data.Length);

            // Inputs variables
            m_Variables.Add(NameStrings.Data, initArraySegF);
            // Registered as a boxed int 0. SetInputData casts it back with (int), so later values
            // must stay ints.
            m_Variables.Add(NameStrings.AcquisitionPoints, 0);
        }

        // Construct memory segment for the local variables for this algorythm.
        public override void Initialize(IMac obj)
        {
            // Only creates objects; backing storage is allocated by PrepareResources. Which
            // segments exist depends on enableFMStereo at this call.
            m_dummy = new ArraySegmentEx<float>[1];
            m_dums = new ManagedVector[1];

            // Fifteen slots, one for each FMStereoConstants output that AllocateBuffers binds;
            // those constants must fall in 0..14.
            m_dummyFMStereo = new ArraySegmentEx<float>[15];
            m_dumsFMStereo = new ManagedVector[15];
            m_vecDemodWave = new ManagedVector();
            m_vecModWave = new ManagedVector();

            for (int k = 0; k < m_dums.Length; k++)
            {
                if (m_dums[k] == null)
                {
                    m_dums[k] = new ManagedVector();
                }
            }
            for (int k = 0; k < m_dumsFMStereo.Length; k++)
            {
                if (m_dumsFMStereo[k] == null)
                {
                    m_dumsFMStereo[k] = new ManagedVector();
                }
            }

            // PrepareResources and AllocateBuffers repeat this mode test. Example: enableFMStereo
            // false selects ModLargeBufSize, so m_alignedModWave is created and the fifteen stereo
            // segments are not.
            int bufSize = enableFMStereo ? BebopBufSize : ModLargeBufSize;
            if (bufSize == ModLargeBufSize)
            {
                m_alignedModWave = new ArraySegmentEx<float>();
            }
            m_demodWave = new ArraySegmentEx<float>();
            for (int k = 0; k < m_dummy.Length; k++)
            {
                this.m_dummy[k] = new ArraySegmentEx<float>();
            }
            if (bufSize == BebopBufSize)
            {
                for (int k = 0; k < m_dummyFMStereo.Length; k++)
                {
                    this.m_dummyFMStereo[k] = new ArraySegmentEx<float>();
                }
            }
        }

        public override void ReleaseResources()
        {
            // The tables are cleared before base release. Data is set to null, so SetInputData
            // would attach null until a caller sets Data again.
            ClearBebopInterface();

            m_Variables[NameStrings.Data].Value = null;

            base.ReleaseResources();
        }
        public override void PrepareResources()
        {
            // Base first, then this class's segments, then default parameters through
            // InitBebopInterface. Sizes follow the same enableFMStereo test as Initialize, so the
            // segments allocated here are those created there, provided the flag has not changed.
            base.PrepareResources();

            int bufSize = this.enableFMStereo ? BebopBufSize : ModLargeBufSize;
            if (bufSize == ModLargeBufSize)
            {
                AllocSegment(m_alignedModWave, bufSize);
            }
            AllocSegment(m_demodWave, bufSize);
            for (int k = 0; k < m_dummy.Length; k++)
            {
                AllocSegment(m_dummy[k], bufSize);
            }

            // The stereo segments get BebopBufSize directly, the same value bufSize holds in this
            // branch.
            if (bufSize == BebopBufSize)
            {
                for (int k = 0; k < m_dummyFMStereo.Length; k++)
                {
                    AllocSegment(m_dummyFMStereo[k], BebopBufSize);
                }
            }

            InitBebopInterface();
        }
        //Setup for every Averaging iteration.
        public override void Setup()
        {
            // A disabled handler returns at once, so no parameters are sent and Execute also
            // skips.
            if (!m_Enabled)
            {
                return;
            }

            // There is no need to use lock in the base class since there is no shared resources.
            // The only shared resource is Bebop interface, which the version must make sure to acquire access.
            lock (this.m_lock) // Use lock to prevent executing in parallel with ReleaseResources and PrepareResources. Mainly during abort.
            {
                this.m_Aborted = false;

                SetupTask();
            }
        }

        //Execute for every Averaging iteration.
        public override void Execute()
        {
            // Execute takes no lock and only checks m_Aborted, which Setup cleared before
            // SetupTask.
            if (!m_Enabled)
            {
                return;
            }

            {
                if (!this.m_Aborted)
                {
                    ExecuteTask(); // Detect Abort and skip Setup and Execute if necessary.
                }
            }
        }
        public bool WriteFile
        {
            // Read twice per ExecuteTask: before go() for the input XML and after the outputs are
            // read.
            set { m_WriteFile = value; }
            get { return m_WriteFile; }
        }
        #region Public interfaces

        /// <summary>
        /// Buffer allocation. This function should be called from Behavior when changing the demod types.
        /// <param name="demodName">
        /// demod type, e.g.AM, FM, PM, FMStereo and FMRDS.
        /// </param>
        /// </summary>
        public void AllocateBuffers(string demodName)
        {
            // The choice rests on enableFMStereo, the same mode Initialize and PrepareResources
            // used, so only segments that were created are bound.
            int bufSize = enableFMStereo ? BebopBufSize : ModLargeBufSize;

            // Resize(0) empties the segment before it is wrapped and published under
            // alignedDemodV.
            m_demodWave.Resize(0);
            m_vecDemodWave.Data = m_demodWave;
            // Indexer assignment replaces any earlier entry, so calling AllocateBuffers again
            // rebinds the same keys without duplicates.
            m_outputDataDemod["alignedDemodV"] = m_vecDemodWave;
            if (bufSize == ModLargeBufSize)
            {
                // alignedModV is added only in the AM/FM/PM mode. In stereo mode
                // AlignedModulatedWaveform finds no entry and fails with NullReferenceException.
                m_alignedModWave.Resize(0);
                m_vecModWave.Data = m_alignedModWave;
                m_outputDataDemod["alignedModV"] = m_vecModWave;
            }

            // Links each wrapper to the segment with the same index; m_dums[0] then backs
            // DemodulatedWaveform.
            for (int k = 0; k < m_dums.Length; k++)
            {
                this.m_dums[k].Data = m_dummy[k];
            }

            m_outputDataDemod["filteredAnalogDemodV"] = this.m_dums[0];

            if (bufSize == BebopBufSize)
            {
                // All stereo wrappers are linked first, then each output key is given the slot
                // named by its FMStereoConstants value.
                for (int k = 0; k < m_dumsFMStereo.Length; k++)
                {
                    this.m_dumsFMStereo[k].Data = m_dummyFMStereo[k];
                }

                m_outputDataDemod["RDSV"] = m_dumsFMStereo[(int)FMStereoConstants.FMSTEREO_RDS_V];

                m_outputDataDemod["pilotV"] = m_dumsFMStereo[(int)FMStereoConstants.FMSTEREO_PILOT_V];

                m_outputDataDemod["monoPowerV"] = m_dumsFMStereo[(int)FMStereoConstants.FMSTEREO_MONOPOWER_V];

                m_outputDataDemod["monoSpectrumV"] = m_dumsFMStereo[(int)FMStereoConstants.FMSTEREO_MONOSPEC_V];
                m_outputDataDemod["monoV"] = m_dumsFMStereo[(int)FMStereoConstants.FMSTEREO_MONO_V];
                m_outputDataDemod["stereoV"] = m_dumsFMStereo[(int)FMStereoConstants.FMSTEREO_STEREO_V];

                m_outputDataDemod["MPXPowerV"] = m_dumsFMStereo[(int)FMStereoConstants.FMSTEREO_MPXPOWER_V];
                m_outputDataDemod["MPXSpectrumV"] = m_dumsFMStereo[(int)FMStereoConstants.FMSTEREO_MPXSPEC_V];
                m_outputDataDemod["MPXV"] = m_dumsFMStereo[(int)FMStereoConstants.FMSTEREO_MPX_V];

                m_outputDataDemod["leftPowerV"] = m_dumsFMStereo[(int)FMStereoConstants.FMSTEREO_LEFTPOWER_V];
                m_outputDataDemod["leftSpectrumV"] = m_dumsFMStereo[(int)FMStereoConstants.FMSTEREO_LEFTSPEC_V];
                m_outputDataDemod["leftV"] = m_dumsFMStereo[(int)FMStereoConstants.FMSTEREO_LEFT_V];

                m_outputDataDemod["rightPowerV"] = m_dumsFMStereo[(int)FMStereoConstants.FMSTEREO_RIGHTPOWER_V];
                m_outputDataDemod["rightSpectrumV"] = m_dumsFMStereo[(int)FMStereoConstants.FMSTEREO_RIGHTSPEC_V];
                m_outputDataDemod["rightV"] = m_dumsFMStereo[(int)FMStereoConstants.FMSTEREO_RIGHT_V];

                // Bit vectors are added only when absent, so repeated calls keep the existing
                // instances. Unlike the float waveforms, they are created here rather than in
                // Initialize.
                if (!m_outputDataDemod.ContainsKey("RDSBitV"))
                {
                    m_outputDataDemod.Add("RDSBitV", new ManagedBitVector());
                }
                if (!m_outputDataDemod.ContainsKey("RDSMsgBV"))
                {
                    m_outputDataDemod.Add("RDSMsgBV", new ManagedBitVector());
                }
            }
        }

        public ArraySegmentEx<float> Data
        {
            // Stored in m_Variables and read by SetInputData at each Execute. The getter's cast
            // throws if something other than an ArraySegmentEx<float> was stored.
            set { this.m_Variables[NameStrings.Data].Value = value; }
            get { return (ArraySegmentEx<float>)this.m_Variables[NameStrings.Data].Value; }
        }

        public int AcquisitionPoints
        {
            set { this.m_Variables[NameStrings.AcquisitionPoints].Value = value; }
            get { return (int)this.m_Variables[NameStrings.AcquisitionPoints].Value; }
        }

        public float SettlingTime
        {
            // Stays 0 until SetupTask has read the hardware setup data.
            get { return m_hwSettlingTime; }
        }

        public float AMChannelSpan
        {
            // Every parameter property follows this pattern. The setter writes the table entry,
            // which reaches the engine at the next setParameterData in SetupTask. The getter
            // unboxes, so it throws NullReferenceException for a missing key and
            // InvalidCastException for a different stored type.
            set { this.m_parameterDataDemod["AMChannelSpan"] = value; }
            get { return (float)this.m_parameterDataDemod["AMChannelSpan"]; }
        }

        public string analogWindowType
        {
            // String-typed, so a missing key returns null instead of throwing.
            set { this.m_parameterDataDemod["analogWindowType"] = value; }
            get { return (string)this.m_parameterDataDemod["analogWindowType"]; }
        }

        public bool autoCarrierFreq
        {
            set { this.m_parameterDataDemod["autoCarrierFreq"] = value; }
            get { return (bool)this.m_parameterDataDemod["autoCarrierFreq"]; }
        }

        public bool autoCarrierPhase
        {
            set { this.m_parameterDataDemod["autoCarrierPhase"] = value; }
            get { return (bool)this.m_parameterDataDemod["autoCarrierPhase"]; }
        }

        public int avgNumber
        {
            set { this.m_parameterDataDemod["avgNumber"] = value; }
            get { return (int)this.m_parameterDataDemod["avgNumber"]; }
        }

        public bool avgOn
        {
            set { this.m_parameterDataDemod["avgOn"] = value; }
            get { return (bool)this.m_parameterDataDemod["avgOn"]; }
        }

        public bool CCITTWeightFilterOn
        {
            set { this.m_parameterDataDemod["CCITTWeightFilterOn"] = value; }
            get { return (bool)this.m_parameterDataDemod["CCITTWeightFilterOn"]; }
        }


        public int BandPassFilterType
        {
            // Writes the bpFilterType key, the same entry the bpFilterType property uses, so
            // setting either one changes both getters.
            set { this.m_parameterDataDemod["bpFilterType"] = value; }
            get { return (int)this.m_parameterDataDemod["bpFilterType"]; }
        }


        public bool deEmphasisOn
        {
            set { this.m_parameterDataDemod["deEmphasisOn"] = value; }
            get { return (bool)this.m_parameterDataDemod["deEmphasisOn"]; }
        }

        public float deEmphasisTao
        {
            set { this.m_parameterDataDemod["deEmphasisTao"] = value; }
            get { return (float)this.m_parameterDataDemod["deEmphasisTao"]; }
        }

        public bool defineSINADBW
        {
            set { this.m_parameterDataDemod["defineSINADBW"] = value; }
            get { return (bool)this.m_parameterDataDemod["defineSINADBW"]; }
        }

        public int detectorMode
        {
            // Holds the integer value of a DetectorModeDefinition member; both default routines
            // set the RMS member.
            set { this.m_parameterDataDemod["detectorMode"] = value; }
            get { return (int)this.m_parameterDataDemod["detectorMode"]; }
        }

        public bool detectAllFlag
        {
            set { this.m_parameterDataDemod["detectAllFlag"] = value; }
            get { return (bool)this.m_parameterDataDemod["detectAllFlag"]; }
        }

        public float distortionFFTRBW
        {
            set { this.m_parameterDataDemod["distortionFFTRBW"] = value; }
            get { return (float)this.m_parameterDataDemod["distortionFFTRBW"]; }
        }

        public string flexModulationFormat
        {
            set { this.m_parameterDataDemod["flexModulationFormat"] = value; }
            // ExecuteTask compares this with "AM" after every go() to decide whether the filtered
            // waveform is multiplied by 100.
            get { return (string)this.m_parameterDataDemod["flexModulationFormat"]; }
        }

        public bool GelatoEFlag
        {
            set { this.m_parameterDataDemod["GelatoEFlag"] = value; }
            get { return (bool)this.m_parameterDataDemod["GelatoEFlag"]; }
        }

        public float hpFilterBW
        {
            set { this.m_parameterDataDemod["hpFilterBW"] = value; }
            get { return (float)this.m_parameterDataDemod["hpFilterBW"]; }
        }

        public bool HPFMethod       // false = ZPOLE,true = RECTANGLE
        {
            set { this.m_parameterDataDemod["HPFMethod"] = value; }
            get { return (bool)this.m_parameterDataDemod["HPFMethod"]; }
        }
        public bool hpFilterBWMode  // false = FIXED, true = 3dB
        {
            set { this.m_parameterDataDemod["hpFilterBWMode"] = value; }
            get { return (bool)this.m_parameterDataDemod["hpFilterBWMode"]; }
        }

        public bool hpFilterOn
        {
            set { this.m_parameterDataDemod["hpFilterOn"] = value; }
            get { return (bool)this.m_parameterDataDemod["hpFilterOn"]; }
        }

        public int hpFilterOrder
        {
            set { this.m_parameterDataDemod["hpFilterOrder"] = value; }
            get { return (int)this.m_parameterDataDemod["hpFilterOrder"]; }
        }

        public int hpFilterPrototype
        {
            set { this.m_parameterDataDemod["hpFilterPrototype"] = value; }
            get { return (int)this.m_parameterDataDemod["hpFilterPrototype"]; }
        }

        public float IFSpan
        {
            set { this.m_parameterDataDemod["IFSpan"] = value; }
            get { return (float)this.m_parameterDataDemod["IFSpan"]; }
        }

        public float lpFilterBW
        {
            set { this.m_parameterDataDemod["lpFilterBW"] = value; }
            get { return (float)this.m_parameterDataDemod["lpFilterBW"]; }
        }

        public bool lpFilterOn
        {
            set { this.m_parameterDataDemod["lpFilterOn"] = value; }
            get { return (bool)this.m_parameterDataDemod["lpFilterOn"]; }
        }

        public int MaxRateFFTNum
        {
            set { this.m_parameterDataDemod["MaxRateFFTNum"] = value; }
            get { return (int)this.m_parameterDataDemod["MaxRateFFTNum"]; }
        }

        public int lpFilterOrder
        {
            set { this.m_parameterDataDemod["lpFilterOrder"] = value; }
            get { return (int)this.m_parameterDataDemod["lpFilterOrder"]; }
        }

        public int lpFilterPrototype
        {
            set { this.m_parameterDataDemod["lpFilterPrototype"] = value; }
            get { return (int)this.m_parameterDataDemod["lpFilterPrototype"]; }
        }

        public bool lpFilterPrewrapFlag
        {
            set { this.m_parameterDataDemod["lpFilterPrewrapFlag"] = value; }
            get { return (bool)this.m_parameterDataDemod["lpFilterPrewrapFlag"]; }
        }

        public float lpFilterPrewrapFreqInHz
        {
            set { this.m_parameterDataDemod["lpFilterPrewrapFreqInHz"] = value; }
            get { return (float)this.m_parameterDataDemod["lpFilterPrewrapFreqInHz"]; }
        }

        public int MaxSinadFFTNum
        {
            set { this.m_parameterDataDemod["MaxSinadFFTNum"] = value; }
            get { return (int)this.m_parameterDataDemod["MaxSinadFFTNum"]; }
        }

        public bool modulationSignalType //true = if complex, false = if real
        {
            set { this.m_parameterDataDemod["modulationSignalType"] = value; }
            get { return (bool)this.m_parameterDataDemod["modulationSignalType"]; }
        }

        public bool peakHold
        {
            set { this.m_parameterDataDemod["peakHold"] = value; }
            get { return (bool)this.m_parameterDataDemod["peakHold"]; }
        }

        public int resultOpt
        {
            set { this.m_parameterDataDemod["resultOpt"] = value; }
            get { return (int)this.m_parameterDataDemod["resultOpt"]; }
        }

        public double samplingRate
        {
            set { this.m_parameterDataDemod["samplingRate"] = value; }
            get { return (double)this.m_parameterDataDemod["samplingRate"]; }
        }

        public bool spanFilterOn
        {
            set { this.m_parameterDataDemod["spanFilterOn"] = value; }
            get { return (bool)this.m_parameterDataDemod["spanFilterOn"]; }
        }

        public float SINADCalBW      // for GELATO Fitting for SINAD
        {
            set { this.m_parameterDataDemod["SINADCalBW"] = value; }
            get { return (float)this.m_parameterDataDemod["SINADCalBW"]; }
        }

        public bool SignalingMode
        {
            set { this.m_parameterDataDemod["signalingMode"] = value; }
            get { return (bool)this.m_parameterDataDemod["signalingMode"]; }
        }

        public float SignalingToneFreq
        {
            set { this.m_parameterDataDemod["signalingToneFreq"] = value; }
            get { return (float)this.m_parameterDataDemod["signalingToneFreq"]; }
        }


        public bool enableFMStereo //true = FMStereo/FMRDS, false = FM/AM/PM
        {
            // Kept in a field, not in m_parameterDataDemod, so it is never sent to the engine by
            // setParameterData.
            set { this.m_enableFMStereo = value; }
            get { return this.m_enableFMStereo; }
        }


        public bool enableRDSDecode
        {
            set { this.m_parameterDataDemod["enableRDSDecode"] = value; }
            get { return (bool)this.m_parameterDataDemod["enableRDSDecode"]; }
        }



        public float carrierAmplitude
        {
            set { this.m_parameterDataDemod["carrierAmplitude"] = value; }
            get { return (float)this.m_parameterDataDemod["carrierAmplitude"]; }
        }

        public float modulationDeviation
        {
            set { this.m_parameterDataDemod["modulationDeviation"] = value; }
            get { return (float)this.m_parameterDataDemod["modulationDeviation"]; }
        }

        public double resamplingRate
        {
            set { this.m_parameterDataDemod["resamplingRate"] = value; }
            get { return (double)this.m_parameterDataDemod["resamplingRate"]; }
        }

        public string FFTWindowType
        {
            set { this.m_parameterDataDemod["FFTWindowType"] = value; }
            get { return (string)this.m_parameterDataDemod["FFTWindowType"]; }
        }

        public int bpFilterType
        {
            set { this.m_parameterDataDemod["bpFilterType"] = value; }
            get { return (int)this.m_parameterDataDemod["bpFilterType"]; }
        }

        public bool estimateStereoFreq
        {
            set { this.m_parameterDataDemod["estimateStereoFreq"] = value; }
            get { return (bool)this.m_parameterDataDemod["estimateStereoFreq"]; }
        }


        public float MonoBW
        {
            // Property and key names differ: MonoBW uses SINADMonoBW, and MPXBW uses SINADMPXBW.
            set { this.m_parameterDataDemod["SINADMonoBW"] = value; }
            get { return (float)this.m_parameterDataDemod["SINADMonoBW"]; }
        }

        public float MPXBW
        {
            set { this.m_parameterDataDemod["SINADMPXBW"] = value; }
            get { return (float)this.m_parameterDataDemod["SINADMPXBW"]; }
        }

        #endregion

        public ArraySegmentEx<float> DemodulatedWaveform
        {
            get
            {
                // Returns the segment wrapped by m_dums[0], as bound by AllocateBuffers. Reading
                // it before that call, or after ReleaseResources, fails on the missing entry.
                return ((ManagedVector)(this.m_outputDataDemod["filteredAnalogDemodV"])).Data;
            }
        }

        public ArraySegmentEx<float> RawDemodulatedWaveform
        {
            get
            {
                // m_demodWave after AllocateBuffers; ExecuteTask zeroes it on hard errors but
                // never scales it.
                return ((ManagedVector)(this.m_outputDataDemod["alignedDemodV"])).Data;
            }
        }

        public ArraySegmentEx<float> AlignedModulatedWaveform
        {
            get
            {
                // Bound only when enableFMStereo was false at the last AllocateBuffers call.
                return ((ManagedVector)(this.m_outputDataDemod["alignedModV"])).Data;
            }
        }

        //AM Results
        public float amDepth
        {
            // Result getters unbox the value stored by the last getOutputData. They throw when the
            // key is missing or holds another type.
            get { return (float)this.m_outputDataDemod["amDepth"]; }
        }

        //Analog Results
        public float analogCarrierPower
        {
            get { return (float)this.m_outputDataDemod["analogCarrierPower"]; }
        }

        public float analogModulationDistortion
        {
            get { return (float)this.m_outputDataDemod["analogModulationDistortion"]; }
        }

        public float analogModulationRate
        {
            get { return (float)this.m_outputDataDemod["analogModulationRate"]; }
        }

        public float analogModulationTHD
        {
            get { return (float)this.m_outputDataDemod["analogModulationTHD"]; }
        }

        public double analogSINAD
        {
            get
            {
                // Converts the linear ratio to dB as 20·log10, so 100 gives 40 dB and 1 gives 0
                // dB. A stored 0 gives negative infinity and a negative value gives NaN.
                float analogSINADInLinear = (float)this.m_outputDataDemod["analogSINAD"];
                double analogSINADInDB = 20 * Math.Log10(analogSINADInLinear);
                return analogSINADInDB;
            }
        }

        public double analogSNR
        {
            get
            {
                // Same 20·log10 conversion as analogSINAD; 10 gives 20 dB.
                float analogSNRInLinear = (float)this.m_outputDataDemod["analogSNR"];
                double analogSNRInDB = 20 * Math.Log10(analogSNRInLinear);
                return analogSNRInDB;
            }
        }

        //FMPM Results
        public float fmpmDeviation
        {
            // Read directly as float with no unit conversion, unlike the dB conversions above.
            get { return (float)this.m_outputDataDemod["fmpmDeviation"]; }
        }

        public float fmpmFreqOffset
        {
            get { return (float)this.m_outputDataDemod["fmpmFreqOffset"]; }
        }

        public float negPeakLevel
        {
            get { return (float)this.m_outputDataDemod["negPeakLevel"]; }
        }

        public float negPeakLevelHold
        {
            get { return (float)this.m_outputDataDemod["negPeakLevelHold"]; }
        }

        public float posPeakLevel
        {
            get { return (float)this.m_outputDataDemod["posPeakLevel"]; }
        }

        public float posPeakLevelHold
        {
            get { return (float)this.m_outputDataDemod["posPeakLevelHold"]; }
        }

        public float requiredDataLen
        {
            get { return (float)this.m_outputDataDemod["requiredDataLen"]; }
        }

        public float rmsLevel
        {
            get { return (float)this.m_outputDataDemod["rmsLevel"]; }
        }

        //Span Filter Results
        public double spanFilterSamplingRate
        {
            // Unboxed as double, unlike most results here, so a float stored under this key would
            // throw.
            get { return (double)this.m_outputDataDemod["spanFilterSamplingRate"]; }
        }

        public int Warning
        {
            // Writing 0 clears a recorded code. VerifyNoGoError overwrites the field only when a
            // code at or above OUT_OF_RANGE appears.
            set { m_warning = value; }
            get { return m_warning; }
        }

        public int InitWarning
        {
            // Writing 0 clears the code. VerifyNoInitError overwrites the field only when the
            // omitted-validation code is reported.
            set { m_initWarning = value; }
            get { return m_initWarning; }
        }

        public float carrierFreqOffset
        {
            // Setters on output properties write into m_outputDataDemod only. setParameterData
            // never sends this table, and the next getOutputData may replace the value.
            set { this.m_outputDataDemod["carrierFreqOffset"] = value; }
            get { return (float)(this.m_outputDataDemod["carrierFreqOffset"]); }
        }

        //FMStererRDS Results
        public float LeftToRightInDB
        {
            set { this.m_outputDataDemod["LeftToRightInDB"] = value; }
            // Returned as stored, with none of the dB conversion applied in analogSINAD.
            get { return (float)(this.m_outputDataDemod["LeftToRightInDB"]); }
        }

        public float MonoToStereoInDB
        {
            set { this.m_outputDataDemod["MonoToStereoInDB"] = value; }
            get { return (float)(this.m_outputDataDemod["MonoToStereoInDB"]); }
        }

        public float MPXDevPosPeakHold
        {
            // Property names put Dev in the middle while the keys end in Dev, so MPXDevPosPeakHold
            // reads MPXPosPeakHoldDev. The mono, stereo, left, right, pilot and RDS groups follow
            // the same mapping.
            set { this.m_outputDataDemod["MPXPosPeakHoldDev"] = value; }
            get { return (float)(this.m_outputDataDemod["MPXPosPeakHoldDev"]); }
        }

        public float MPXDevPosPeakAvg
        {
            set { this.m_outputDataDemod["MPXPosPeakAvgDev"] = value; }
            get { return (float)(this.m_outputDataDemod["MPXPosPeakAvgDev"]); }
        }

        public float MPXDevNegPeakHold
        {
            set { this.m_outputDataDemod["MPXNegPeakHoldDev"] = value; }
            get { return (float)(this.m_outputDataDemod["MPXNegPeakHoldDev"]); }
        }

        public float MPXDevNegPeakAvg
        {
            set { this.m_outputDataDemod["MPXNegPeakAvgDev"] = value; }
            get { return (float)(this.m_outputDataDemod["MPXNegPeakAvgDev"]); }
        }

        public float MPXDevPosNegPeakAvg
        {
            set { this.m_outputDataDemod["MPXPosNegPeakAvgDev"] = value; }
            get { return (float)(this.m_outputDataDemod["MPXPosNegPeakAvgDev"]); }
        }

        public float MPXDevRMS
        {
            set { this.m_outputDataDemod["MPXRMSDev"] = value; }
            get { return (float)(this.m_outputDataDemod["MPXRMSDev"]); }
        }

        public float MPXModFreq
        {
            set { this.m_outputDataDemod["MPXModFreq"] = value; }
            get { return (float)(this.m_outputDataDemod["MPXModFreq"]); }
        }

        public float MPXSINAD
        {
            set { this.m_outputDataDemod["MPXSINAD"] = value; }
            get { return (float)(this.m_outputDataDemod["MPXSINAD"]); }
        }

        public float MPXDistortion
        {
            set { this.m_outputDataDemod["MPXDistortion"] = value; }
            get { return (float)(this.m_outputDataDemod["MPXDistortion"]); }
        }

        public float MPXTHD
        {
            set { this.m_outputDataDemod["MPXTHD"] = value; }
            get { return (float)(this.m_outputDataDemod["MPXTHD"]); }
        }

        public float monoDevPosPeakHold
        {
            set { this.m_outputDataDemod["monoPosPeakHoldDev"] = value; }
            get { return (float)(this.m_outputDataDemod["monoPosPeakHoldDev"]); }
        }

        public float monoDevPosPeakAvg
        {
            set { this.m_outputDataDemod["monoPosPeakAvgDev"] = value; }
            get { return (float)(this.m_outputDataDemod["monoPosPeakAvgDev"]); }
        }

        public float monoDevNegPeakHold
        {
            set { this.m_outputDataDemod["monoNegPeakHoldDev"] = value; }
            get { return (float)(this.m_outputDataDemod["monoNegPeakHoldDev"]); }
        }

        public float monoDevNegPeakAvg
        {
            set { this.m_outputDataDemod["monoNegPeakAvgDev"] = value; }
            get { return (float)(this.m_outputDataDemod["monoNegPeakAvgDev"]); }
        }

        public float monoDevPosNegPeakAvg
        {
            set { this.m_outputDataDemod["monoPosNegPeakAvgDev"] = value; }
            get { return (float)(this.m_outputDataDemod["monoPosNegPeakAvgDev"]); }
        }

        public float monoDevRMS
        {
            set { this.m_outputDataDemod["monoRMSDev"] = value; }
            get { return (float)(this.m_outputDataDemod["monoRMSDev"]); }
        }

        public float monoModFreq
        {
            set { this.m_outputDataDemod["monoModFreq"] = value; }
            get { return (float)(this.m_outputDataDemod["monoModFreq"]); }
        }

        public float monoSINAD
        {
            set { this.m_outputDataDemod["monoSINAD"] = value; }
            get { return (float)(this.m_outputDataDemod["monoSINAD"]); }
        }

        public float monoDistortion
        {
            set { this.m_outputDataDemod["monoDistortion"] = value; }
            get { return (float)(this.m_outputDataDemod["monoDistortion"]); }
        }

        public float monoTHD
        {
            set { this.m_outputDataDemod["monoTHD"] = value; }
            get { return (float)(this.m_outputDataDemod["monoTHD"]); }
        }

        public float stereoDevPosPeakHold
        {
            set { this.m_outputDataDemod["stereoPosPeakHoldDev"] = value; }
            get { return (float)(this.m_outputDataDemod["stereoPosPeakHoldDev"]); }
        }

        public float stereoDevPosPeakAvg
        {
            set { this.m_outputDataDemod["stereoPosPeakAvgDev"] = value; }
            get { return (float)(this.m_outputDataDemod["stereoPosPeakAvgDev"]); }
        }

        public float stereoDevNegPeakHold
        {
            set { this.m_outputDataDemod["stereoNegPeakHoldDev"] = value; }
            get { return (float)(this.m_outputDataDemod["stereoNegPeakHoldDev"]); }
        }

        public float stereoDevNegPeakAvg
        {
            set { this.m_outputDataDemod["stereoNegPeakAvgDev"] = value; }
            get { return (float)(this.m_outputDataDemod["stereoNegPeakAvgDev"]); }
        }

        public float stereoDevPosNegPeakAvg
        {
            set { this.m_outputDataDemod["stereoPosNegPeakAvgDev"] = value; }
            get { return (float)(this.m_outputDataDemod["stereoPosNegPeakAvgDev"]); }
        }

        public float stereoDevRMS
        {
            set { this.m_outputDataDemod["stereoRMSDev"] = value; }
            get { return (float)(this.m_outputDataDemod["stereoRMSDev"]); }
        }

        public float stereoModFreq
        {
            set { this.m_outputDataDemod["stereoModFreq"] = value; }
            get { return (float)(this.m_outputDataDemod["stereoModFreq"]); }
        }

        public float stereoPhaseOffset
        {
            set { this.m_outputDataDemod["stereoPhaseOffset"] = value; }
            get { return (float)(this.m_outputDataDemod["stereoPhaseOffset"]); }
        }

        public float stereoFreqError
        {
            set { this.m_outputDataDemod["stereoFreqError"] = value; }
            get { return (float)(this.m_outputDataDemod["stereoFreqError"]); }
        }

        public float leftDevPosPeakHold
        {
            set { this.m_outputDataDemod["leftPosPeakHoldDev"] = value; }
            get { return (float)(this.m_outputDataDemod["leftPosPeakHoldDev"]); }
        }

        public float leftDevPosPeakAvg
        {
            set { this.m_outputDataDemod["leftPosPeakAvgDev"] = value; }
            get { return (float)(this.m_outputDataDemod["leftPosPeakAvgDev"]); }
        }

        public float leftDevNegPeakHold
        {
            set { this.m_outputDataDemod["leftNegPeakHoldDev"] = value; }
            get { return (float)(this.m_outputDataDemod["leftNegPeakHoldDev"]); }
        }

        public float leftDevNegPeakAvg
        {
            set { this.m_outputDataDemod["leftNegPeakAvgDev"] = value; }
            get { return (float)(this.m_outputDataDemod["leftNegPeakAvgDev"]); }
        }

        public float leftDevPosNegPeakAvg
        {
            set { this.m_outputDataDemod["leftPosNegPeakAvgDev"] = value; }
            get { return (float)(this.m_outputDataDemod["leftPosNegPeakAvgDev"]); }
        }

        public float leftDevRMS
        {
            set { this.m_outputDataDemod["leftRMSDev"] = value; }
            get { return (float)(this.m_outputDataDemod["leftRMSDev"]); }
        }

        public float leftModFreq
        {
            set { this.m_outputDataDemod["leftModFreq"] = value; }
            get { return (float)(this.m_outputDataDemod["leftModFreq"]); }
        }

        public float leftSINAD
        {
            set { this.m_outputDataDemod["leftSINAD"] = value; }
            get { return (float)(this.m_outputDataDemod["leftSINAD"]); }
        }

        public float leftDistortion
        {
            set { this.m_outputDataDemod["leftDistortion"] = value; }
            get { return (float)(this.m_outputDataDemod["leftDistortion"]); }
        }

        public float leftTHD
        {
            set { this.m_outputDataDemod["leftTHD"] = value; }
            get { return (float)(this.m_outputDataDemod["leftTHD"]); }
        }

        public float rightDevPosPeakHold
        {
            set { this.m_outputDataDemod["rightPosPeakHoldDev"] = value; }
            get { return (float)(this.m_outputDataDemod["rightPosPeakHoldDev"]); }
        }

        public float rightDevPosPeakAvg
        {
            set { this.m_outputDataDemod["rightPosPeakAvgDev"] = value; }
            get { return (float)(this.m_outputDataDemod["rightPosPeakAvgDev"]); }
        }

        public float rightDevNegPeakHold
        {
            set { this.m_outputDataDemod["rightNegPeakHoldDev"] = value; }
            get { return (float)(this.m_outputDataDemod["rightNegPeakHoldDev"]); }
        }

        public float rightDevNegPeakAvg
        {
            set { this.m_outputDataDemod["rightNegPeakAvgDev"] = value; }
            get { return (float)(this.m_outputDataDemod["rightNegPeakAvgDev"]); }
        }

        public float rightDevPosNegPeakAvg
        {
            set { this.m_outputDataDemod["rightPosNegPeakAvgDev"] = value; }
            get { return (float)(this.m_outputDataDemod["rightPosNegPeakAvgDev"]); }
        }

        public float rightDevRMS
        {
            set { this.m_outputDataDemod["rightRMSDev"] = value; }
            get { return (float)(this.m_outputDataDemod["rightRMSDev"]); }
        }

        public float rightModFreq
        {
            set { this.m_outputDataDemod["rightModFreq"] = value; }
            get { return (float)(this.m_outputDataDemod["rightModFreq"]); }
        }

        public float rightSINAD
        {
            set { this.m_outputDataDemod["rightSINAD"] = value; }
            get { return (float)(this.m_outputDataDemod["rightSINAD"]); }
        }

        public float rightDistortion
        {
            set { this.m_outputDataDemod["rightDistortion"] = value; }
            get { return (float)(this.m_outputDataDemod["rightDistortion"]); }
        }

        public float rightTHD
        {
            set { this.m_outputDataDemod["rightTHD"] = value; }
            get { return (float)(this.m_outputDataDemod["rightTHD"]); }
        }

        public bool pilotDetected
        {
            // Boolean result; the cast throws if the key is absent, so check the mode before
            // reading stereo results.
            set { this.m_outputDataDemod["pilotDetected"] = value; }
            get { return (bool)(this.m_outputDataDemod["pilotDetected"]); }
        }

        public float pilotDevPosPeakHold
        {
            set { this.m_outputDataDemod["pilotPosPeakHoldDev"] = value; }
            get { return (float)(this.m_outputDataDemod["pilotPosPeakHoldDev"]); }
        }

        public float pilotDevPosPeakAvg
        {
            set { this.m_outputDataDemod["pilotPosPeakAvgDev"] = value; }
            get { return (float)(this.m_outputDataDemod["pilotPosPeakAvgDev"]); }
        }

        public float pilotDevNegPeakHold
        {
            set { this.m_outputDataDemod["pilotNegPeakHoldDev"] = value; }
            get { return (float)(this.m_outputDataDemod["pilotNegPeakHoldDev"]); }
        }

        public float pilotDevNegPeakAvg
        {
            set { this.m_outputDataDemod["pilotNegPeakAvgDev"] = value; }
            get { return (float)(this.m_outputDataDemod["pilotNegPeakAvgDev"]); }
        }

        public float pilotDevPosNegPeakAvg
        {
            set { this.m_outputDataDemod["pilotPosNegPeakAvgDev"] = value; }
            get { return (float)(this.m_outputDataDemod["pilotPosNegPeakAvgDev"]); }
        }

        public float pilotDevRMS
        {
            set { this.m_outputDataDemod["pilotRMSDev"] = value; }
            get { return (float)(this.m_outputDataDemod["pilotRMSDev"]); }
        }

        public float pilotModFreq
        {
            // Uses the key pilotFreq, not pilotModFreq.
            set { this.m_outputDataDemod["pilotFreq"] = value; }
            get { return (float)(this.m_outputDataDemod["pilotFreq"]); }
        }

        public bool RDSDetected
        {
            set { this.m_outputDataDemod["RDSDetected"] = value; }
            get { return (bool)(this.m_outputDataDemod["RDSDetected"]); }
        }

        public bool RDSGroupSyncFlag
        {
            set { this.m_outputDataDemod["RDSGroupSyncFlag"] = value; }
            get { return (bool)(this.m_outputDataDemod["RDSGroupSyncFlag"]); }
        }

        public float RDSDevPosPeakHold
        {
            set { this.m_outputDataDemod["RDSPosPeakHoldDev"] = value; }
            get { return (float)(this.m_outputDataDemod["RDSPosPeakHoldDev"]); }
        }

        public float RDSDevPosPeakAvg
        {
            set { this.m_outputDataDemod["RDSPosPeakAvgDev"] = value; }
            get { return (float)(this.m_outputDataDemod["RDSPosPeakAvgDev"]); }
        }

        public float RDSDevNegPeakHold
        {
            set { this.m_outputDataDemod["RDSNegPeakHoldDev"] = value; }
            get { return (float)(this.m_outputDataDemod["RDSNegPeakHoldDev"]); }
        }

        public float RDSDevNegPeakAvg
        {
            set { this.m_outputDataDemod["RDSNegPeakAvgDev"] = value; }
            get { return (float)(this.m_outputDataDemod["RDSNegPeakAvgDev"]); }
        }

        public float RDSDevPosNegPeakAvg
        {
            set { this.m_outputDataDemod["RDSPosNegPeakAvgDev"] = value; }
            get { return (float)(this.m_outputDataDemod["RDSPosNegPeakAvgDev"]); }
        }

        public float RDSDevRMS
        {
            set { this.m_outputDataDemod["RDSRMSDev"] = value; }
            get { return (float)(this.m_outputDataDemod["RDSRMSDev"]); }
        }

        public double RDSFreqError
        {
            // Unboxed as double, like RDSPhaseError and RDSTimingOffset, while the other RDS
            // deviation results are float.
            set { this.m_outputDataDemod["RDSFreqError"] = value; }
            get { return (double)(this.m_outputDataDemod["RDSFreqError"]); }
        }

        public double RDSPhaseError
        {
            set { this.m_outputDataDemod["RDSPhaseError"] = value; }
            get { return (double)(this.m_outputDataDemod["RDSPhaseError"]); }
        }

        public double RDSTimingOffset
        {
            set { this.m_outputDataDemod["RDSTimingOffset"] = value; }
            get { return (double)(this.m_outputDataDemod["RDSTimingOffset"]); }
        }
        public int RDSErrBlockCount
        {
            // Uses the key RDSBlockErrorCount and unboxes an int.
            set { this.m_outputDataDemod["RDSBlockErrorCount"] = value; }
            get { return (int)(this.m_outputDataDemod["RDSBlockErrorCount"]); }
        }

        public int RDSTotalBlockCount
        {
            set { this.m_outputDataDemod["RDSTotalBlockCount"] = value; }
            get { return (int)(this.m_outputDataDemod["RDSTotalBlockCount"]); }
        }

        public bool[] RDSBitV
        {
            get
            {
                // The bit vector is added only when AllocateBuffers runs in stereo mode. The cast
                // of Data to bool[] throws if another array type is stored there.
                return (bool[])((ManagedBitVector)this.m_outputDataDemod["RDSBitV"]).Data;
            }
        }

        public bool[] RDSMsgBV
        {
            get
            {
                // Same rules as RDSBitV, with the RDSMsgBV bit vector.
                return (bool[])((ManagedBitVector)this.m_outputDataDemod["RDSMsgBV"]).Data;
            }
        }

        public ArraySegmentEx<float> RDSV
        {
            get
            {
                // Stereo waveform getters read wrappers that AllocateBuffers adds only in stereo
                // mode. This class adds none of these keys in the AM/FM/PM mode.
                return ((ManagedVector)(this.m_outputDataDemod["RDSV"])).Data;
            }
        }

        public ArraySegmentEx<float> pilotV
        {
            get
            {
                return ((ManagedVector)(this.m_outputDataDemod["pilotV"])).Data;
            }
        }

        public ArraySegmentEx<float> monoPowerV
        {
            get
            {
                return ((ManagedVector)(this.m_outputDataDemod["monoPowerV"])).Data;
            }
        }


        public ArraySegmentEx<float> monoSpectrumV
        {
            get
            {
                return ((ManagedVector)(this.m_outputDataDemod["monoSpectrumV"])).Data;
            }
        }

        public ArraySegmentEx<float> monoV
        {
            get
            {
                return ((ManagedVector)(this.m_outputDataDemod["monoV"])).Data;
            }
        }


        public ArraySegmentEx<float> stereoV
        {
            get
            {
                return ((ManagedVector)(this.m_outputDataDemod["stereoV"])).Data;
            }
        }


        public ArraySegmentEx<float> MPXPowerV
        {
            get
            {
                return ((ManagedVector)(this.m_outputDataDemod["MPXPowerV"])).Data;
            }
        }


        public ArraySegmentEx<float> MPXSpectrumV
        {
            get
            {
                return ((ManagedVector)(this.m_outputDataDemod["MPXSpectrumV"])).Data;
            }
        }

        public ArraySegmentEx<float> MPXV
        {
            get
            {
                return ((ManagedVector)(this.m_outputDataDemod["MPXV"])).Data;
            }
        }

        public ArraySegmentEx<float> leftPowerV
        {
            get
            {
                return ((ManagedVector)(this.m_outputDataDemod["leftPowerV"])).Data;
            }
        }

        public ArraySegmentEx<float> leftSpectrumV
        {
            get
            {
                return ((ManagedVector)(this.m_outputDataDemod["leftSpectrumV"])).Data;
            }
        }

        public ArraySegmentEx<float> leftV
        {
            get
            {
                return ((ManagedVector)(this.m_outputDataDemod["leftV"])).Data;
            }
        }


        public ArraySegmentEx<float> rightPowerV
        {
            get
            {
                return ((ManagedVector)(this.m_outputDataDemod["rightPowerV"])).Data;
            }
        }

        public ArraySegmentEx<float> rightSpectrumV
        {
            get
            {
                return ((ManagedVector)(this.m_outputDataDemod["rightSpectrumV"])).Data;
            }
        }

        public ArraySegmentEx<float> rightV
        {
            get
            {
                // Last of the fifteen stereo waveforms. From RDSV through rightV, each property
                // maps to a distinct FMStereoConstants slot in m_dumsFMStereo.
                return ((ManagedVector)(this.m_outputDataDemod["rightV"])).Data;
            }
        }


    }
}
