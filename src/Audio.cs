using System;
using Agilent.Common.MemoryManager;
using DataSource = Agilent.Physics.DataSource;
using Agilent.SAPhysics.MMRXInputDigitizer;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// this mac is responsible for measuring frequency, level and
    /// sinad/thd measurements.  The basic flow works as follows:
    /// all measurements mades will have a 20 microsecond measurement of input 
    /// data.  If the measurement is a Frequency measurement, the measured data is 
    /// used in a FFT calculation to determine the frequency and the mac will 
    /// capture another set of data with a gain setting based on the frequency
    /// and the signal will be used in a FFT/bebop calculation to 
    /// calculate the frequency; if aureange is on there will be
    /// some extra steps to determine the correct gain setting required.
    /// if the measurement is a level measurement the input signal will also be
    /// captured for a scaled amount pending on the frequency estimated in 
    /// the 20 us measurement.  if autorange is on the same steps as above will be followed.
    /// the requirement for level measurements is that the captured signal needs to
    /// pass an ADC overload check; this means it must be analyzed for clipping.
    /// If the signal is too small the 3 db points of the signal may not fit into the
    /// 20 us captured and the level calculation will be wrong there for currently we need to
    /// have the capability to know if we can trust this reading or not.
    /// last but not least if the measurement is for sinad/thd the same steps are followed; 
    /// this measurement step is most closely related to the frequency measurement step.
    /// </summary>
    [MacEngine("Audio Measurement Class", "Measurement")]
    public class Audio : MacMeasBase, ISAInputOutput
    {
        /// <summary>
        /// Gain search progress for one autorange pass. It is reset to Ongoing whenever a
        /// SignalLowOnly capture finishes, so each new measurement searches again.
        /// </summary>
        private enum AutorangeState
        {
            Ongoing,
            OverloadGainFound,
            Completed
        }

        /// <summary>
        /// Selects how GetParametersFromEstFreq sizes the second capture.
        /// </summary>
        public enum MeasFlow
        {
            Freq,
            Level,
            SINADTHD
        }

        private AutorangeState _autorangeState;
        /// <summary>
        /// Largest capture GetParametersFromEstFreq can ask for is 3 s at 625000 Hz, which is
        /// 1,875,000 points, so it fits in this buffer.
        /// </summary>
        private const int MAX_ACQ_POINTS = 2000000;
        /// <summary>
        /// Undecimated sample rate; every derived rate is this divided by the decimation.
        /// </summary>
        private const double MAX_SAMPLING_RATE = 625000;
        private bool _disposed = false;
        private bool _simulate = false;

        private AudioBebopHandler _bebop = null;
        protected AudioAcqHandler _audioAcqHandler;
        private EventHandler _acqCompletedEventHandler;
        private EventHandler _acqAbortedEventHandler;        
        private object _lock = new object();

        protected SAInputOutputProperties _ioSettings;        

        /// <summary>
        /// Store is forwarded to the acquisition handler as is; any other value reaches it as
        /// Never.
        /// </summary>
        protected CopyFromSystemOnSetupType _copyFromSystemOnSetup = CopyFromSystemOnSetupType.Store;

        public Agilent.SA.InstInterfaces.IBebopServer BebopServer
        {
            get;
            set;
        }

        public ArraySegmentEx<float> AudioAcqData
        {
            get;
            private set;
        }

        public double MeasuredVrms { get; private set; }
        public double MeasuredDcOffset { get; private set; }

        /// <summary>
        /// Completion from the acquisition handler is signalled as "AcqDone" and handled on
        /// m_Thread by ExecutePostAcqProcess.
        /// </summary>
        public Audio()
        {
            m_Thread.AddMethod("AcqDone", ExecutePostAcqProcess);
            _ioSettings = new SAInputOutputProperties(m_Variables, this.GetType().Name + "Settings");
        }

        protected override void Dispose(bool disposing)
        {
            // Dispose may be called more than once; later calls do nothing.
            if (_disposed)
                return;

            if (disposing)
            {
                if (_bebop != null)
                {
                    _bebop.Enabled = false;
                    _bebop.Dispose();
                }
                if (_ioSettings != null)
                {
                    _ioSettings.RemoveAllFromReplicateList();
                }
                if (_audioAcqHandler != null)
                {
                    // Unsubscribe before disposing so a late completion or abort cannot call back
                    // into this object.
                    _audioAcqHandler.Completed -= _acqCompletedEventHandler;
                    _audioAcqHandler.Aborted -= _acqAbortedEventHandler;
                    _audioAcqHandler.Dispose();
                }
            }
            _bebop = null;
            _ioSettings = null;
            _audioAcqHandler = null;
            base.Dispose(disposing);
            _disposed = true;
        }

        #region Mac lifecycle methods

        /// <param name="handler">If null is passed physics will run under its own server</param>
        public override void Initialize(IMac handler)
        {
            // The handler argument is cast, so it must be an AudioAcqHandler or null.
            _audioAcqHandler = (handler == null) ? new AudioAcqHandler(PhysicsServerLocation) : (AudioAcqHandler)handler;
            _audioAcqHandler.AddParentArrayManagerObserver(m_arrManObserver);
            _audioAcqHandler.Initialize(null);
            _audioAcqHandler.CopyFromSystemOnSetup = (_copyFromSystemOnSetup == CopyFromSystemOnSetupType.Store ? CopyFromSystemOnSetupType.Store : CopyFromSystemOnSetupType.Never);
            // Settings replicated to the handler must be registered before they are applied.
            _ioSettings.AddToReplicateList(_audioAcqHandler.SAInputOutputs);
            ApplySAInputOutputSettings();

            _acqCompletedEventHandler = EventHandlerFactory.Create(OnAcqDataReady, true);
            _acqAbortedEventHandler = EventHandlerFactory.Create(SafeInvokeAbortedEvent, true);
            
            _audioAcqHandler.Completed += _acqCompletedEventHandler;
            _audioAcqHandler.Aborted += _acqAbortedEventHandler;

            _bebop = new AudioBebopHandler(this.BebopServer);
            _bebop.SetArrayManagerMac<double>(this.GetArrayManagerMac<double>());
            _bebop.SetArrayManagerMac<float>(this.GetArrayManagerMac<float>());
            _bebop.Initialize(null);
            _bebop.Enabled = true;

            // The buffer is taken only once; repeated Initialize calls reuse it and just empty it.
            if (AudioAcqData == null)
                AudioAcqData = this.GetArrayManager<float>().GetSegment(MAX_ACQ_POINTS);
            AudioAcqData.Resize(0);
        }

        public override bool Enabled
        {
            get { return m_Enabled; }

            set
            {
                _audioAcqHandler.Enabled = value;
                base.Enabled = value;
                if (_bebop != null)
                    _bebop.Enabled = value;
                // Allocation and release are serialized so toggling Enabled from two threads
                // cannot interleave them.
                lock (_lock)
                {
                    if (value) PrepareResources();
                    else ReleaseResources();
                }
            }
        }

        /// <summary>
        /// Allocates resources for MAC
        /// </summary>
        public override void PrepareResources()
        {
            base.PrepareResources();

            // Reserves the full MAX_ACQ_POINTS even though NumPoints is usually much smaller.
            this.GetArrayManager<float>().AllocSegment(AudioAcqData, MAX_ACQ_POINTS);

            _bebop.PrepareResources();
        }

        /// <summary>
        /// Releases resouces allocated for MAC
        /// </summary>
        public override void ReleaseResources()
        {
            _bebop.ReleaseResources();

            base.ReleaseResources();
        }

        protected override void SetupTask()
        {
            // IO settings are applied before acquisition parameters so the handler's Setup sees
            // them.
            SetPhysicsIOParams();

            // Results fall back to -999 when a measurement ends early, for example on SigLow or
            // with no points.
            ClearResults();

            SetupParametersForAudioAcqHandler();
            _audioAcqHandler.Setup();

            _ioSettings.Dirty = false;
            // Bebop is configured after the acquisition setup because it reads SamplingRate, which
            // this class holds.
            SetupParamtersForBebop();
        }

        private void ClearResults()
        {
            // -999 marks "no result" for every output.
            AudioFrequencyCounter = -999;
            AudioLevel = -999;
            AudioDistortion = -999;
            AudioSINAD = -999;
        }

        protected virtual void SetupParametersForAudioAcqHandler()
        {
            _audioAcqHandler.ADCDither = this.ADCDither;
            _audioAcqHandler.DataFormat = this.DataFormat;
            _audioAcqHandler.DataSourceLocation = this.DataSourceLocation;
            _audioAcqHandler.DataSourceLocationType = this.DataSourceLocationType;
            _audioAcqHandler.DataSourceSimulationType = this.DataSourceSimulationType;
            _audioAcqHandler.AudioDCCoupled = this.AudioDCCoupled;
            _audioAcqHandler.GainSetting = this.GainSetting;
            _audioAcqHandler.InputMode = this.InputMode;
            _audioAcqHandler.MeasurementMode = this.MeasurementMode;
            _audioAcqHandler.NumPoints = this.NumPoints;
            _audioAcqHandler.RequestedDecimation = this.RequestedDecimation;
            // Snapshots system IO values after the acquisition parameters are copied.
            _ioSettings.CopySystemParameterValues();
        }
        private void SetupParamtersForBebop()
        {
            _bebop.AnalogWindowType = "GAUSSIAN";
            _bebop.FlexModulationFormat = "AUDIO";
            // resultOpt 7 selects demodulation only.
            _bebop.resultOpt = 7; //demod only
            _bebop.lpFilterOn = LowPassFilterState;
            _bebop.lpFilterBW = LowPassFilterBW;
            _bebop.hpFilterOn = HighPassFilterState;
            _bebop.hpFilterBW = HighPassFilterBW;
            _bebop.BandPassFilterType = BandPassFilterType;
            _bebop.deEmphasisOn = DeEmphasisState;
            _bebop.deEmphasisTao = DeEmphasisTao;
            _bebop.SamplingRate = SamplingRate;
            // Detector mode 3 is the normal detector.
            _bebop.detectorMode = 3; //normal
            _bebop.peakHold = false;
            _bebop.AutoCarrierFreq = false;
            _bebop.AutoCarrierPhase = false;
            // 400 kHz SINAD calibration bandwidth, in Hz.
            _bebop.SinadCalBw = 400000; //400khz
            _bebop.BebopLogOn = BebopLogOn;
            _bebop.BebopLogOverwrite = false;
            _bebop.Setup();
            BebopInitWarning = _bebop.InitWarning;
        }

        protected override void ExecuteTask()
        {
            if (!m_Aborted && _audioAcqHandler != null)
            {
                _audioAcqHandler.Execute();
            }
        }

        /// <summary>
        /// Runs on the acquisition handler's thread; the work is handed to m_Thread instead of
        /// being done here.
        /// </summary>
        protected virtual void OnAcqDataReady(object sender, EventArgs e)
        {
            if (!m_Aborted)
                m_Thread.SignalEvent("AcqDone");
        }

        /// <summary>
        /// Each capture re-enters here. The mode chain is: SignalLowOnly estimates the frequency
        /// and switches to Autorange. Autorange settles the gain, derives the sizing and switches
        /// back to SignalLowOnly for the real capture. That capture's data goes to bebop.
        /// </summary>
        private void ExecutePostAcqProcess()
        {
            if (m_Aborted)
                return;

            // File data skips capture sequencing and goes straight to bebop.
            if (DataSourceLocationType == DataSource.LocationType.File)
            {
                DoBebop();
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
            else if (MeasurementMode == MMRXInputMeasurementMode.ADCLevel)
            {
                MeasuredVrms = _audioAcqHandler.MeasuredVrms;
                MeasuredDcOffset = _audioAcqHandler.MeasuredDcOffset;
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
            else if (MeasurementMode == MMRXInputMeasurementMode.Autorange)
            {
                // Skipped once Completed, so later Autorange captures keep the gain already found.
                if (AudioAutorangeOn && _autorangeState != AutorangeState.Completed)
                {   //autorange is only done one time.
                    // Clipping steps the gain one setting back and remembers that an overload was
                    // seen.
                    if (_audioAcqHandler.AdcOverload || _audioAcqHandler.FirOutOfRange)
                    {
                        _autorangeState = AutorangeState.OverloadGainFound;
                        // No setting is below ZeroDb, so a clipping signal at ZeroDb is accepted
                        // as it is.
                        if (_audioAcqHandler.GainSetting == GainRangeSetting.ZeroDb)
                        {
                            _autorangeState = AutorangeState.Completed;
                        }
                        else
                        {
                            // Previous wraps to the last enum value, so the ZeroDb check above
                            // must stay ahead of it.
                            _audioAcqHandler.GainSetting = _audioAcqHandler.GainSetting.Previous();
                        }
                    }
                    else if (_autorangeState == AutorangeState.OverloadGainFound)
                    {
                        _autorangeState = AutorangeState.Completed;
                    }
                    else
                    {
                        _autorangeState = AutorangeState.Ongoing;
                        // Next wraps to the first enum value, so the NegativeFiftyDb check must
                        // stay ahead of it.
                        if (_audioAcqHandler.GainSetting == GainRangeSetting.NegativeFiftyDb)
                        {
                            _autorangeState = AutorangeState.Completed;
                        }
                        else
                        {
                            _audioAcqHandler.GainSetting = _audioAcqHandler.GainSetting.Next();
                        }
                    }
                    // Recapture at the new gain; this method runs again when that capture
                    // completes.
                    if (_autorangeState != AutorangeState.Completed)
                    {
                        _audioAcqHandler.Execute();
                        return;
                    }
                }
                GainSetting = _audioAcqHandler.GainSetting;
                // The estimate from the autorange capture sizes the real capture.
                double EstimatedFreq = this.EstimatedFreq = _audioAcqHandler.EstimatedFrequency;
                int decimation = 0, cycleNumber = 0, numPoints = 0;
                double samplingRate = 0, captureTime = 0;
                GetParametersFromEstFreq(CurrentMeasurement, EstimatedFreq,
                    ref decimation, ref cycleNumber, ref samplingRate, ref captureTime, ref numPoints);
                CaptureTime = (float)captureTime;
                // The next completion takes the else branch below, which treats it as the final
                // data.
                _audioAcqHandler.MeasurementMode = MeasurementMode = MMRXInputMeasurementMode.SignalLowOnly;
                _audioAcqHandler.RequestedDecimation = RequestedDecimation = decimation;
                _audioAcqHandler.NumPoints = NumPoints = numPoints;
                SamplingRate = samplingRate;
                _audioAcqHandler.Execute(); //initiate acquisition.
            }
            else
            {
                bool resetForAutorange = MeasurementMode == MMRXInputMeasurementMode.SignalLowOnly;
                if (resetForAutorange)
                {
                    // Resets the handler for the next measurement's short autorange capture: 32768
                    // points, no decimation.
                    _audioAcqHandler.MeasurementMode = MeasurementMode = MMRXInputMeasurementMode.Autorange;
                    _audioAcqHandler.RequestedDecimation = RequestedDecimation = 1;
                    _audioAcqHandler.NumPoints = 32768;
                    _autorangeState = AutorangeState.Ongoing;
                }
                SigLow = _audioAcqHandler.SigLow;
                // A signal that is too low completes without bebop, so the results stay at -999.
                if (SigLow)
                {
                    if (resetForAutorange) NumPoints = 32768;
                    SafeInvokeCompletedEvent(this, EventArgs.Empty);
                    return;
                }
                ADCOverload = _audioAcqHandler.AdcOverload;
                FIROutOfRange = _audioAcqHandler.FirOutOfRange;
                // SigHi covers both ADC clipping and FIR overflow on this final capture.
                SigHi = _audioAcqHandler.AdcOverload || _audioAcqHandler.FirOutOfRange;
                if (!m_Aborted) DoBebop();
                if (resetForAutorange) NumPoints = 32768;
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Copies the captured samples into the managed buffer and runs bebop on them. NumPoints
        /// and SamplingRate must match the capture settings.
        /// </summary>
        private void DoBebop()
        {
            if (!_simulate)
            {
                // With no points there is nothing to analyse; completion is raised and the results
                // keep -999.
                if (NumPoints <= 0)
                {
                    SafeInvokeCompletedEvent(this, EventArgs.Empty);
                    return;
                }
                // Copies NumPoints samples, which must not exceed MAX_ACQ_POINTS.
                AudioAcqData.CopyFrom(_audioAcqHandler.DataFloat, 0, 0, NumPoints, true);
            }
            _bebop.DataFloat = AudioAcqData;
            _bebop.NumPoints = NumPoints;
            _bebop.SamplingRate = SamplingRate;
            // Setup pushes the new sampling rate and length before Execute.
            _bebop.Setup();
            _bebop.Execute();
            BebopWarning = _bebop.Warning;
            this.AudioFrequencyCounter = _bebop.AudioFrequency;
            this.AudioLevel = _bebop.AudioLevel;
            this.AudioDistortion = _bebop.AudioDistortion;
            this.AudioSINAD = _bebop.AudioSinad;
        }
        protected override void ConstructVariables()
        {
            ADCDither = false;
            DataFormat = DataFormat.RealInt8;
            DataSourceLocation = "";
            DataSourceLocationType = DataSource.LocationType.Normal;
            DataSourceSimulationType = DataSource.SimulationType.Normal;
            AudioDCCoupled = false;
            GainSetting = GainRangeSetting.NegativeFiftyDb;
            InputMode = MMRXInputMode.NormalBnc;
            MeasurementMode = MMRXInputMeasurementMode.SignalLowOnly;
            NumPoints = 0;
            RequestedDecimation = 1;
            DataFloat = null;
            PhysicsServerLocation = "localhost";
        }

        /// <summary>
        /// The flag is set first so completion callbacks already in flight see the abort and do
        /// nothing.
        /// </summary>
        protected override void AbortTask()
        {
            m_Aborted = true;
            base.AbortTask();
            if (_audioAcqHandler != null)
            {
                _audioAcqHandler.Abort();
            }

            if (_bebop != null)
            {
                _bebop.Abort();
            }
        }

        #endregion

        /// <summary>
        /// If true this will enable the dither on the instruments internal ADC
        /// </summary>
        public bool ADCDither
        {
            get;
            set;
        }
        /// <summary>
        /// Data format used for the calculation of the frequency measurement
        /// </summary>
        public DataFormat DataFormat
        {
            get;
            set;
        }
        /// <summary>
        /// File path location to be used if the data source is set to file
        /// </summary>
        public string DataSourceLocation
        {
            get;
            set;
        }
        /// <summary>
        /// Location type of the measurement either normal or Simulation
        /// </summary>
        public DataSource.LocationType DataSourceLocationType
        {
            get;
            set;
        }
        /// <summary>
        /// Type of measurement to run if the mode is set to Simulation
        /// </summary>
        public DataSource.SimulationType DataSourceSimulationType
        {
            get;
            set;
        }
        /// <summary>
        /// Marks the external BNC input as AC or DC coupled;  changes the signal processing with the data.
        /// </summary>
        public bool AudioDCCoupled
        {
            get;
            set;
        }
        /// <summary>
        /// Setting of Gain;  when autorange is allowed to run the gain setting will be overwritten during
        /// the algorithm.  when autorange is turned off the gain will remain at the level determined 
        /// during the autorange stage, regardless of the changes to the input signal.  if the setting 
        /// is set to one of the values other then autorange the initial gain setting will run at that 
        /// level.  the difference between autorange gain and a fixed gain is that when the autorange
        /// feature is turned on the final gain setting is different of the initial gain setting.
        /// </summary>
        public GainRangeSetting GainSetting
        {
            get;
            set;
        }
        /// <summary>
        /// Sets the input as normal or pre
        /// </summary>
        public MMRXInputMode InputMode
        {
            get;
            set;
        }
        /// <summary>
        /// The measurement mode.  this step is very important in determining what is done for each step of the measurement.  
        /// there are multiple steps that need to be preformed before the calculation is run.  because most all measurements
        /// require the front end to estimate the frequency each measurement must pass through this first step.  if the input
        /// is from a file this step is jumped over and on the data is calculated from the file.  if any othe measurement 
        /// mode besides file is selected the first step is always taken.  At this step the measurement is monitored to 
        /// determine an estimated frequency.  this is an approximate measurement and is not used for calculation purposes.
        /// if the user selecte a LEVEL measurement after step one the data measured will now be measured again but with a different
        /// decimation setting to determine the correct level measurement.  also see the gainSetting and audioAutorange property.
        /// </summary>
        public MMRXInputMeasurementMode MeasurementMode
        {
            get;
            set;
        }
        /// <summary>
        /// Number of points to be captured during the measurement
        /// </summary>
        public int NumPoints
        {
            get;
            set;
        }
        /// <summary>
        /// Decimation setting to be used to capture the data; this property has mostly been made obsolete by the autorange/sweep mode.
        /// both autorange and sweep will automatically change the decimation setting based upon the expected frequency.
        /// </summary>
        public int RequestedDecimation
        {
            get;
            set;
        }
        /// <summary>
        /// Array delivered when a measurement is recorded to file mode; this is only used by simulation and has not practical use to 
        /// this point.  At a high enough level this will be deprecated because a local DataSource can be used to acquire the data. 
        /// </summary>
        public float[] DataFloat
        {
            get;
            set;
        }
        public string PhysicsServerLocation
        {
            get;
            set;
        }
        /// <summary>
        /// The calculated estimated frequency of the signal.  this is used to determine the gain and measurement settings for the 
        /// captured data. 
        /// </summary>
        public double EstimatedFreq
        {
            get;
            set;
        }
        /// <summary>
        /// The autorange setting determine if the post gain and output level are different; with this setting on
        /// The measurement will determine the gain based upon the level of the input signal.  if the signal is clipping
        /// the gain will be reduced throughout the autorange process utill the signal is no longer clipping.  once 
        /// a level is found that fits into the required parameters the gain setting will no longer change.  if autorange
        /// is not run the user can select to enter some preset gain levels and the calculation will be check based upon those
        /// gain settings
        /// </summary>
        public bool AudioAutorangeOn
        {
            get;
            set;
        }
        /// <summary>
        /// Returns true if the ADC was overloaded during the acquisition.
        /// </summary>
        public bool ADCOverload
        {
            get;
            set;
        }
        /// <summary>
        /// Returns true if the FIR filters were overloaded during the acquisition.
        /// </summary>
        public bool FIROutOfRange
        {
            get;
            set;
        }
        /// <summary>
        /// Returns true if the input signal level is too low.
        /// </summary>
        public bool SigLow { get; set; }
        /// <summary>
        /// Returns true if the input signal is either overloaded or out of FIR range on its second capture.
        /// </summary>
        public bool SigHi { get; set; }

        /// <summary>
        /// The amount of time needed to capture the amount of samples need to make an accurate measurement.
        /// </summary>
        public float CaptureTime
        {
            get;
            set;
        }
        /// <summary>
        /// The type of measurement to take next.  This will always be Level after step one.  Frequency and SINADTHD are decided by 
        /// the user.
        /// </summary>
        public MeasFlow CurrentMeasurement
        {
            get;
            set;
        }
        #region AudioVariables

        /// <summary>
        /// THD calculated by the bebop.
        /// </summary>
        [System.ComponentModel.Category("Audio Variables")]
        public float AudioDistortion
        {
            get;
            set;
        }
        /// <summary>
        /// Frequency measurement after FFT/Bebop calculation.  This result is affected by many of the 
        /// audio class properties.
        /// </summary>
        [System.ComponentModel.Category("Audio Variables")]
        public float AudioFrequencyCounter
        {
            get;
            set;
        }
        /// <summary>
        /// Output level read from the input signal
        /// </summary>
        [System.ComponentModel.Category("Audio Variables")]
        public float AudioLevel
        {
            get;
            set;
        }
        /// <summary>
        /// SINAD calculated by the bebop.
        /// </summary>
        [System.ComponentModel.Category("Audio Variables")]
        public float AudioSINAD
        {
            get;
            set;
        }

        [System.ComponentModel.Category("Audio Variables")]
        public bool LowPassFilterState
        {
            get;
            set;
        }
        [System.ComponentModel.Category("Audio Variables")]
        public float LowPassFilterBW
        {
            get;
            set;
        }
        [System.ComponentModel.Category("Audio Variables")]
        public bool HighPassFilterState
        {
            get;
            set;
        }
        [System.ComponentModel.Category("Audio Variables")]
        public float HighPassFilterBW
        {
            get;
            set;
        }
        [System.ComponentModel.Category("Audio Variables")]
        public float DeEmphasisTao
        {
            get;
            set;
        }
        [System.ComponentModel.Category("Audio Variables")]
        public bool DeEmphasisState
        {
            get;
            set;
        }
        [System.ComponentModel.Category("Audio Variables")]
        public int BandPassFilterType
        {
            get;
            set;
        }
        [System.ComponentModel.Category("Audio Variables")]
        public string AnalogWindowType
        {
            get;
            set;
        }
        [System.ComponentModel.Category("Audio Variables")]
        public string FlexModulationFormat
        {
            get;
            set;
        }
        [System.ComponentModel.Category("Audio Variables")]
        public int ResultOpt
        {
            get;
            set;
        }
        [System.ComponentModel.Category("Audio Variables")]
        public double SamplingRate
        {
            get;
            set;
        }
        [System.ComponentModel.Category("Audio Variables")]
        public int DetectorMode
        {
            get;
            set;
        }
        [System.ComponentModel.Category("Audio Variables")]
        public bool PeakHold
        {
            get;
            set;
        }
        [System.ComponentModel.Category("Audio Variables")]
        public bool BebopLogOn
        {
            get;
            set;
        }
        public int BebopWarning
        {
            get;
            private set;
        }
        public int BebopInitWarning
        {
            get;
            private set;
        }

        #endregion

        #region ISAInputOutput interface implementation

        public virtual CopyFromSystemOnSetupType CopyFromSystemOnSetup
        {
            get
            {
                return _copyFromSystemOnSetup;
            }
            set
            {
                _copyFromSystemOnSetup = value;
                _audioAcqHandler.CopyFromSystemOnSetup = _copyFromSystemOnSetup == CopyFromSystemOnSetupType.Store ? CopyFromSystemOnSetupType.Store : CopyFromSystemOnSetupType.Never;
            }
        }

        public virtual void ApplySAInputOutputSettings()
        {
            _ioSettings.ApplySettingsToReplicateList();
        }

        public ISAInputOutputSettings SAInputOutputs
        {
            get
            {
                return _ioSettings;
            }
        }

        protected virtual void SetPhysicsIOParams()
        {
            if (_copyFromSystemOnSetup == CopyFromSystemOnSetupType.Query)
                _ioSettings.CopySystemParameterValues();
            ApplySAInputOutputSettings();
        }

        #endregion

        /// <summary>
        /// Derives the second-capture settings from the estimated frequency. Decimation sets the
        /// rate, and the cycle count sets the capture length. Example, SINADTHD at 1000 Hz:
        /// 625000/60000 = 10.4 gives decimation 10 and a rate of 62500 Hz. 500 cycles / 1000 Hz =
        /// 0.5 s, so 31250 points. Level at 1000 Hz: decimation 1, 40/1000 = 0.04 s, so 25000
        /// points.
        /// </summary>
        public static void GetParametersFromEstFreq(MeasFlow currentMeas, double estFreq,
            ref int decimation, ref int cycleNumber, ref double samplingRate,
            ref double captureTime, ref int numPoints)
        {
            //Set decimation for as narrow sampling bandwidth as possible
            if (currentMeas == MeasFlow.SINADTHD)
            {
                // Ratio of the maximum rate to 60 times the signal frequency. The largest
                // decimation whose ratio is still at least that value is chosen. An estimate of 0
                // gives infinity and thus decimation 50.
                double nyquist = MAX_SAMPLING_RATE / (60 * estFreq);
                if (nyquist >= 50)
                {
                    decimation = 50;
                }
                else if (nyquist >= 20)
                {
                    decimation = 20;
                }
                else if (nyquist >= 10)
                {
                    decimation = 10;
                }
                else
                {
                    decimation = 1;
                }
            }
            else
            {
                // Fixed frequency bands choose the decimation for Frequency and Level.
                if (estFreq < 40)
                {
                    decimation = 50;
                }
                else if (estFreq < 100)
                {
                    decimation = 20;
                }
                else if (estFreq < 200)
                {
                    decimation = 10;
                }
                else
                {
                    decimation = 1;
                }
            }

            //Set cycle number of data for FFT
            if (estFreq < 200)
            {
                cycleNumber = 40;
            }
            else if (estFreq < 400)
            {
                cycleNumber = 80;
            }
            else if (estFreq < 600)
            {
                cycleNumber = 120;
            }
            else if (estFreq < 800)
            {
                cycleNumber = 200;
            }
            else if (estFreq < 1000)
            {
                cycleNumber = 250;
            }
            else if (estFreq < 2000)
            {
                cycleNumber = 500;
            }
            else if (estFreq < 4000)
            {
                cycleNumber = 750;
            }
            else if (estFreq < 6000)
            {
                cycleNumber = 1000;
            }
            else if (estFreq < 8000)
            {
                cycleNumber = 1250;
            }
            else if (estFreq < 10000)
            {
                cycleNumber = 1500;
            }
            else if (estFreq < 40000)
            {
                cycleNumber = 1750;
            }
            else if (estFreq < 100000)
            {
                cycleNumber = 2000;
            }
            else if (estFreq < 140000)
            {
                cycleNumber = 2500;
            }
            else
            {
                cycleNumber = 4000;
            }

            //Compute Sampling Rate for windowing and Capture Time for captureNumber
            samplingRate = MAX_SAMPLING_RATE / decimation;

            // The floor only affects capture time; decimation and cycle count were already chosen
            // from the raw estimate. Example, Level at 10 Hz: 40/19 = 2.1 s at 12500 Hz, so 26315
            // points.
            if (estFreq < 19)
                estFreq = 19;

            if (currentMeas == MeasFlow.Level)
            {   //don't need a long capture time for level measurements, just need to see the whole waveform for clipping.
                captureTime = 40 / estFreq;
            }
            else
            {   //other measurements need to be read with cycleNumber number of cycles.
                captureTime = (cycleNumber / estFreq);
            }

            // Capture time is held within 16 ms to 3 s.
            captureTime = Math.Max(captureTime, 16e-3);
            captureTime = Math.Min(captureTime, 3);
            numPoints = (int)(samplingRate * captureTime);
            // At least 10000 points; 16 ms at 12500 Hz would give only 200.
            numPoints = Math.Max(numPoints, 10000);
        }
    }
}
