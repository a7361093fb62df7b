/*
 * Wraps the bebop interface from the base class to turn a real-valued sample buffer into audio
 * frequency, level, SINAD and distortion results. Typed properties read and write a parameter
 * hashtable. Setup sends that table to the interface and calls init. Execute sends the first
 * NumPoints samples of DataFloat as "variableSampledV", runs go and copies four named outputs into
 * float properties. Enabling selects the "GelatoDemod" mediator and fills the parameter and output
 * tables; disabling clears the tables and drops DataFloat. Audio enables it first, then sets
 * properties and calls Setup, and before each Execute assigns DataFloat, NumPoints and
 * SamplingRate and calls Setup again.
 */
using System;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    public class AudioBebopHandler : BebopHandlerBase
    {
        public int Warning
        {
            get;
            private set;
        }
        public int InitWarning
        {
            get;
            private set;
        }

        /// <summary>
        /// Every typed setting property below reads and writes this table by key. Setup sends the
        /// whole table, so a property change takes effect only on the next Setup.
        /// </summary>
        private System.Collections.Hashtable _bebopParameter = new System.Collections.Hashtable();
        private System.Collections.Hashtable _bebopHwParameter = new System.Collections.Hashtable();
        /// <summary>
        /// Filled from the interface in InitBebopInterface and read only by RequiredLength.
        /// </summary>
        private System.Collections.Hashtable _bebopOutput = new System.Collections.Hashtable();
        /// <summary>
        /// One vector object is reused for every execution; only its Data, Type and Length are
        /// replaced each time.
        /// </summary>
        private Bebop.ManagedVector _inputDataVector = new Bebop.ManagedVector();
        /// <summary>
        /// Shared by Setup, Execute and the Enabled setter, so a table clear or refill cannot run
        /// in the middle of a setup or an execution.
        /// </summary>
        private object _lock = new object();

        public AudioBebopHandler(Agilent.SA.InstInterfaces.IBebopServer bebopServer)
            : base(bebopServer)
        {
            // All construction is done by the base constructor with the given server.
            return;
        }
		
        /// <summary>
        /// Deliberately empty, so Audio's call to Initialize(null) does nothing here; interface
        /// setup happens in PrepareResources instead.
        /// </summary>
        public override void Initialize(IMac handler)
        {
        }

        protected override void ConstructVariables()
        {
            // Gives DataFloat a one-element placeholder segment over a throwaway array, with
            // NumPoints 0, so the property holds a segment before a caller supplies real data.
            var dummyInput = new float[1];
            var am = new ArrayManager<float>(dummyInput);
            var inputSegment = am.GetSegment(dummyInput.Length);
            DataFloat = inputSegment;
            this.NumPoints = 0;
        }

        public override void Setup()
        {
            // When disabled, this returns without clearing either abort flag.
            if (!m_Enabled) return;
            lock (_lock)
            {
                m_Aborted = false;
                m_aborted = false;
                // Both abort flags are cleared before the parameters are sent, so Setup is what
                // re-arms Execute after an abort.
                SetupTask();
            }
        }

        private void SetupTask()
        {
            // The return codes of setParameterData and init are overwritten and never checked.
            var rslt = BebopInterface.setParameterData(_bebopParameter);       
            rslt = BebopInterface.init();
        }

        public override void Execute()
        {
            if (!m_Enabled) return;
            // The abort flag is read once, before the lock is taken.
            if (m_Aborted == false)
            {
                lock (_lock)
                {
                    ExecuteTask();
                }
            }
        }

        private void ExecuteTask()
        {
            SetInputData();
            // Sends the vector built from DataFloat and NumPoints under the input name
            // "variableSampledV".
            var rslt = BebopInterface.setInputData("variableSampledV", _inputDataVector);
            int i = BebopInterface.reportError();
            rslt = BebopInterface.go();
            // Only the error reported after go is kept, as Warning; Audio copies it to
            // BebopWarning. The earlier reportError value and the return codes are not used.
            int j = BebopInterface.reportError();
            this.Warning = j;
            // Each result is fetched by its output name as a float, so all four are replaced on
            // every completed execution.
            this.AudioFrequency = BebopInterfaceUtil.GetOutputDataInFloat(BebopInterface, "audioFrequencyCounter");
            this.AudioLevel = BebopInterfaceUtil.GetOutputDataInFloat(BebopInterface, "audioLevel");
            this.AudioSinad = BebopInterfaceUtil.GetOutputDataInFloat(BebopInterface, "audioSINAD");
            this.AudioDistortion = BebopInterfaceUtil.GetOutputDataInFloat(BebopInterface, "audioDistortion");
        }

        private bool IsBadData()
        {
            bool Result;
            // Flags a result set in which any of the four values is infinite.
            Result = double.IsInfinity(AudioFrequency) || 
                double.IsInfinity(AudioLevel) || 
                double.IsInfinity(AudioSinad) || 
                double.IsInfinity(AudioDistortion);
            // A level above 5 is also treated as bad, for example AudioLevel 6.2 makes this return
            // true even with finite values.
            Result = Result || (AudioLevel > 5);

            return Result;
        }

     
        /// <summary>
        /// Here the length is taken from the array, so the whole array is sent.
        /// </summary>
        private void SetInputData(float[] data)
        {
            _inputDataVector.Data = data;
            _inputDataVector.Type = "Real";
            _inputDataVector.Length = data.Length;
        }

        private void SetInputData()
        {
            _inputDataVector.Data = DataFloat;
            _inputDataVector.Type = "Real";
            // Length comes from NumPoints, not from the segment size, so NumPoints must not exceed
            // the samples held in DataFloat. Audio's DoBebop copies NumPoints samples into a
            // segment sized for up to 2,000,000 points and then sets the same NumPoints here; for
            // example, 32768 samples give a vector Length of 32768.
            var numPtsToBebop = NumPoints;
            _inputDataVector.Length = numPtsToBebop;
        }

        public void SetupMediator()
        {
            // Uses the same mediator and measurement as InitBebopInterface. It also fetches
            // hardware setup data and skips the output table, and it has no null check on
            // BebopInterface.
            var rslt = BebopInterface.setMediator("GelatoDemod");
            rslt = BebopInterface.setMeasurement("GELATO_DEMOD");
            rslt = BebopInterface.getHWSetupData(_bebopHwParameter, true);
            rslt = BebopInterface.getParameterData(_bebopParameter, true);
        }

        public override void ReleaseResources()
        {
            // After this, value-type getters such as SamplingRate find no entry under their key
            // and throw on unboxing null.
            ClearBebopInterface();
            // Re-enabling does not restore DataFloat, so a caller must assign it again before
            // Execute; Audio does this in every DoBebop.
            DataFloat = null;
        }

        public override void PrepareResources()
        {
            InitBebopInterface();
        }

        private void InitBebopInterface()
        {
            // Without an interface the tables stay as they are and no mediator is chosen.
            if (BebopInterface != null)
            {
                var rslt = BebopInterface.setMediator("GelatoDemod");
                rslt = BebopInterface.setMeasurement("GELATO_DEMOD");
                rslt = BebopInterface.getParameterData(_bebopParameter, true);
                BebopInterface.getOutputData(_bebopOutput, true);
            }
        }

        private void ClearBebopInterface()
        {
            _bebopParameter.Clear();
            _bebopOutput.Clear();
            _bebopHwParameter.Clear();
        }

        public override bool Enabled
        {
            get { return m_Enabled; }

            set
            {
                // The base state is switched before resources are prepared or released, and that
                // work then runs under the shared lock.
                base.Enabled = value;
                lock (_lock)
                {
                    if (value) PrepareResources();
                    else ReleaseResources();
                }
            }
        }

        /// <summary>
        /// Audio points this at its own acquisition segment before each Execute; only the first
        /// NumPoints entries are sent.
        /// </summary>
        public ArraySegmentEx<float> DataFloat
        {
            get;
            set;
        }

        public int NumPoints
        {
            get;
            set;
        }

        public string AnalogWindowType
        {
            get
            {
                // A missing key yields null here rather than an exception, because the target type
                // is a reference type.
                return (string)_bebopParameter["analogWindowType"];
            }
            set
            {
                _bebopParameter["analogWindowType"] = value;
            }
        }

        public int AnalogWindowLength
        {
            get
            {
                // The unboxing cast needs a boxed int under this key; a missing key throws
                // NullReferenceException and a boxed long throws InvalidCastException.
                return ((int)_bebopParameter["analogWindowLength"]);
            }
            set
            {
                _bebopParameter["analogWindowLength"] = value;
            }
        }

        public string FlexModulationFormat
        {
            get
            {
                return ((string)_bebopParameter["flexModulationFormat"]);
            }
            set
            {
                _bebopParameter["flexModulationFormat"] = value;
            }
        }

        public int resultOpt //flags for measurement option
        {
            get
            {
                return ((int)_bebopParameter["resultOpt"]);
            }
            set
            {
                _bebopParameter["resultOpt"] = value;
            }
        }

        public bool lpFilterOn
        {
            get
            {
                return ((bool)_bebopParameter["lpFilterOn"]);
            }
            set
            {
                _bebopParameter["lpFilterOn"] = value;
            }
        }

        public float lpFilterBW
        {
            get
            {
                return ((float)_bebopParameter["lpFilterBW"]);
            }
            set
            {
                _bebopParameter["lpFilterBW"] = value;
            }
        }

        public bool hpFilterOn
        {
            get
            {
                return ((bool)_bebopParameter["hpFilterOn"]);
            }
            set
            {
                _bebopParameter["hpFilterOn"] = value;
            }
        }

        public float hpFilterBW
        {
            get
            {
                return ((float)_bebopParameter["hpFilterBW"]);
            }
            set
            {
                _bebopParameter["hpFilterBW"] = value;
            }
        }

        public int BandPassFilterType
        {
            get
            {
                return ((int)_bebopParameter["bpFilterType"]);
            }
            set
            {
                _bebopParameter["bpFilterType"] = value;
            }
        }

        public bool deEmphasisOn
        {
            get
            {
                return ((bool)_bebopParameter["deEmphasisOn"]);
            }
            set
            {
                _bebopParameter["deEmphasisOn"] = value;
            }
        }

        public float deEmphasisTao
        {
            get
            {
                return ((float)_bebopParameter["deEmphasisTao"]);
            }
            set
            {
                _bebopParameter["deEmphasisTao"] = value;
            }
        }

        public double SamplingRate
        {
            get
            {
                return ((double)_bebopParameter["samplingRate"]);
            }
            set
            {
                // Audio writes this from its own SamplingRate, which holds 625000 divided by the
                // decimation, for example 31250 for decimation 20.
                _bebopParameter["samplingRate"] = value;
            }
        }

        public int detectorMode
        {
            get
            {
                return ((int)_bebopParameter["detectorMode"]);
            }
            set
            {
                _bebopParameter["detectorMode"] = value;
            }
        }

        public bool peakHold
        {
            get
            {
                return ((bool)_bebopParameter["peakHold"]);
            }
            set
            {
                _bebopParameter["peakHold"] = value;
            }
        }

        public int AverageNumber
        {
            get
            {
                return ((int)_bebopParameter["avgNumber"]);
            }
            set
            {
                _bebopParameter["avgNumber"] = value;
            }
        }

        public bool AverageOn
        {
            get
            {
                return ((bool)_bebopParameter["avgOn"]);
            }
            set
            {
                _bebopParameter["avgOn"] = value;
            }
        }

        public float SinadCalBw
        {
            get
            {
                return ((float)_bebopParameter["SINADCalBW"]);
            }
            set
            {
                // The setter boxes a float, so an int argument such as Audio's 400000 is converted
                // to 400000f first, and the getter's float unboxing succeeds.
                _bebopParameter["SINADCalBW"] = value;
            }
        }

        public int MaxSinadFFTNum
        {
            get
            {
                return ((int)_bebopParameter["MaxSinadFFTNum"]);
            }
            set
            {
                _bebopParameter["MaxSinadFFTNum"] = value;
            }
        }

        public bool AutoCarrierFreq
        {
            get
            {
                return ((bool)_bebopParameter["autoCarrierFreq"]);
            }
            set
            {
                _bebopParameter["autoCarrierFreq"] = value;
            }
        }

        public bool AutoCarrierPhase
        {
            get
            {
                return ((bool)_bebopParameter["autoCarrierPhase"]);
            }
            set
            {
                _bebopParameter["autoCarrierPhase"] = value;
            }
        }

        public float AudioFrequency
        {
            get;
            set;
        }

        public float AudioLevel
        {
            get;
            set;
        }

        public float AudioSinad
        {
            get;
            set;
        }

        public float AudioDistortion
        {
            get;
            set;
        }

        public float RequiredLength
        {
            get
            {
                // Reads the output table filled by PrepareResources. Once ReleaseResources has
                // cleared that table, unboxing the missing entry throws.
                return (float)(_bebopOutput["requiredDataLen"]);
            }
        }
       
        public bool BebopLogOverwrite
        {
            get
            {
                return ((bool)_bebopParameter["bebopLogOverwrite"]);
            }
            set
            {
                _bebopParameter["bebopLogOverwrite"] = value;
            }
        }

        public float BebopLogTriggerThreshold
        {
            get
            {
                return ((float)_bebopParameter["bebopLogTriggerThreshold"]);
            }
            set
            {
                _bebopParameter["bebopLogTriggerThreshold"] = value;
            }
        }

        public string BebopLogTriggerVariable
        {
            get
            {
                return ((string)_bebopParameter["bebopLogTriggerVariable"]);
            }
            set
            {
                _bebopParameter["bebopLogTriggerVariable"] = value;
            }
        }

        public bool BebopLogOn
        {
            get
            {
                return ((bool)_bebopParameter["bebopLogOn"]);
            }
            set
            {
                _bebopParameter["bebopLogOn"] = value;
            }
        }
    }
}
