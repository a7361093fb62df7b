/*
 * Drives an audio acquisition through an MMRXInputDigitizer physics request and exposes its
 * settings and results as categorized properties. The constructor registers this assembly's
 * physics error info, builds the input/output settings over m_Variables, then obtains the request,
 * wraps it in an AudioAcqBuffer and subscribes to the buffer's Complete event and the request's
 * BaseComplete event. Each parameter setter stores its field and forwards the value to the request
 * once one exists. Callers run Setup, which copies system parameters and applies dirty settings,
 * then Execute. OnAcqCompleted copies the results into the result properties before the Completed
 * event is raised.
 */
namespace Agilent.SA.MAC
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Reflection;
    using System.Threading;
    using Agilent.Common.MemoryManager;
    using Agilent.SA.Instrument.Shared;
    using Agilent.SA.InstInterfaces;
    using Agilent.SA.Utils;
    using Agilent.Physics;
    using Agilent.SAPhysics.MMRXInputDigitizer;
    using DataSource = Agilent.Physics.DataSource;
    using Keysight.Ccl.Api.UI.Scpi;

    //------------------------------------------------------------------------------
    /// <summary>
    /// Audio Acq Handler
    /// </summary>
    //------------------------------------------------------------------------------
    public class AudioAcqHandler : MacEngineBase, ISAInputOutput
    {
        #region Class State Event Handlers
        //-----------------------------------------------------------------------
        /// <summary>
        /// AudioAcq Event Handler
        /// </summary>
        //-----------------------------------------------------------------------
        public event System.EventHandler ADCOverload;
        #endregion

        #region IAudioAcqHandler Implementation

        /// <summary>
        /// Category names for the parameter and result groups; they match the literal strings in
        /// the Category attributes below, so renaming one means changing both.
        /// </summary>
        public const string AudioAcqHandlerParameters = "AudioAcqHandler Parameters";
        public const string AudioAcqHandlerResults = "AudioAcqHandler Results";
        /// <summary>
        /// Physics request that every parameter setter forwards to; it is null until
        /// GetPhysicsInterface runs and again after Dispose, and while it is null the setters only
        /// keep the value in their field.
        /// </summary>
        protected MMRXInputDigitizerRequest _request;
        private SAInputOutputProperties _ioSettings;
        /// <summary>
        /// Wraps _request and drives the acquisition; its Complete event delivers data to
        /// OnAcqCompleted.
        /// </summary>
        protected AudioAcqBuffer _audioAcqBuffer;

        /// <summary>
        /// Kept in a field so Dispose can unsubscribe the same delegate instance from the buffer's
        /// Complete event.
        /// </summary>
        private AcqBufferBase.AcqBufferCompleteEventHandler _bufferCompleteDelegate;
        private BaseCompleteEventHandler m_BaseCompleteEventHandler;
        private CopyFromSystemOnSetupType m_CopyFromSystemOnSetup;
        /// <summary>
        /// Set at the end of Dispose so later calls return at once.
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// Backing fields for the parameter properties; they hold the last value set even when no
        /// request exists to receive it.
        /// </summary>
        bool _adcDither;
        DataFormat _dataFormat;
        string _dataSourceLocation;
        DataSource.LocationType _dataSourceLocationType;
        DataSource.SimulationType _dataSourceSimulationType;
        bool _audioDCCoupled;
        GainRangeSetting _gainSetting;
        MMRXInputMode _inputMode;
        MMRXInputMeasurementMode _measurementMode;
        int _numPoints;
        int _requestedDecimation;

        /// <summary>
        /// Setter pattern shared by every parameter property below: store the field, then call the
        /// matching SetX helper, which pushes the value to _request when it is not null.
        /// </summary>
        [Category("AudioAcqHandler Parameters")] 
        public bool ADCDither
        {
            get { return _adcDither; }
            set
            {
                _adcDither = value;
                SetADCDither(_adcDither);
            }
        }
        [Category("AudioAcqHandler Parameters")] 
        public DataFormat DataFormat
        {
            get { return _dataFormat; }
            set
            {
                _dataFormat = value;
                SetDataFormat(_dataFormat);
            }
        }
        [Category("AudioAcqHandler Parameters")] 
        public String DataSourceLocation
        {
            get { return _dataSourceLocation; }
            set
            {
                _dataSourceLocation = value;
                SetDataSourceLocation(_dataSourceLocation);
            }
        }
        [Category("AudioAcqHandler Parameters")] 
        public DataSource.LocationType DataSourceLocationType
        {
            get { return _dataSourceLocationType; }
            set
            {
                _dataSourceLocationType = value;
                SetDataSourceLocationType(_dataSourceLocationType);
            }
        }
        [Category("AudioAcqHandler Parameters")] 
        public DataSource.SimulationType DataSourceSimulationType
        {
            get { return _dataSourceSimulationType; }
            set
            {
                _dataSourceSimulationType = value;
                SetDataSourceSimulationType(_dataSourceSimulationType);
            }
        }
        [Category("AudioAcqHandler Parameters")] 
        public bool AudioDCCoupled
        {
            get { return _audioDCCoupled; }
            set
            {
                _audioDCCoupled = value;
                SetDCCoupled(_audioDCCoupled);
            }
        }

        [Category("AudioAcqHandler Parameters")] 
        public GainRangeSetting GainSetting
        {
            get { return _gainSetting; }
            set
            {
                _gainSetting = value;
                SetGainSetting(_gainSetting);
            }
        }
        [Category("AudioAcqHandler Parameters")] 
        public MMRXInputMode InputMode
        {
            get { return _inputMode; }
            set
            {
                _inputMode = value;
                SetInputMode(_inputMode);
            }
        }

        [Category("AudioAcqHandler Parameters")] 
        public MMRXInputMeasurementMode MeasurementMode
        {
            get { return _measurementMode; }
            set
            {
                _measurementMode = value;
                SetMeasurementMode(_measurementMode);
            }
        }

        [Category("AudioAcqHandler Results")]
        public double[] Data
        {
            get;
            set;
        }

        /// <summary>
        /// Set from each completed acquisition and cleared to null when the handler is disabled.
        /// </summary>
        [Category("AudioAcqHandler Results")]
        public ArraySegmentEx<float> DataFloat
        {
            get;
            set;
        }
        
        [Category("AudioAcqHandler Parameters")] 
        public int NumPoints
        {
            get { return _numPoints; }
            set
            {
                _numPoints = value;
                SetNumPoints(_numPoints);
            }
        }
        [Category("AudioAcqHandler Parameters")] 
        public int RequestedDecimation
        {
            get { return _requestedDecimation; }
            set
            {
                _requestedDecimation = value;
                SetRequestedDecimation(_requestedDecimation);
            }
        }
        /// <summary>
        /// The remaining results are copied from the buffer's attributes in OnAcqCompleted and,
        /// with private setters, can only be written inside this class.
        /// </summary>
        [Category("AudioAcqHandler Results")]
        public double EstimatedFrequency
        {
            get;
            private set;
        }

        [Category("AudioAcqHandler Results")]
        public bool AdcOverload
        {
            get;
            private set;
        }

        [Category("AudioAcqHandler Results")]
        public bool FirOutOfRange
        {
            get;
            private set;
        }

        [Category("AudioAcqHandler Results")]
        public bool SigLow
        {
            get;
            private set;
        }

        [Category("AudioAcqHandler Results")]
        public double MeasuredVrms
        {
            get;
            private set;
        }

        [Category("AudioAcqHandler Results")]
        public double MeasuredDcOffset
        {
            get;
            private set;
        }

        public enum MeasurementState
        {
            EstFreq,
            Normal
        }

        /// <summary>
        /// Each SetX helper takes the value boxed as object and casts it to the request's property
        /// type. It returns the request's value after assignment, or the input unchanged when there
        /// is no request. A value of the wrong type throws InvalidCastException at the cast.
        /// </summary>
        private object SetADCDither(object value)
        {
            if (_request == null)
                return value;

            _request.ADCDither = (System.Boolean) value;
            return _request.ADCDither;
        }

        private object SetDataFormat(object value)
        {
            if (_request == null)
                return value;

            _request.DataFormat = (DataFormat) value;
            return _request.DataFormat;
        }

        private object SetDataSourceLocation(object value)
        {
            if (_request == null)
                return value;

            _request.DataSourceLocation = (System.String) value;
            return _request.DataSourceLocation;
        }

        private object SetDataSourceLocationType(object value)
        {
            if (_request == null)
                return value;

            _request.DataSourceLocationType = (DataSource.LocationType) value;
            return _request.DataSourceLocationType;
        }

        private object SetDataSourceSimulationType(object value)
        {
            if (_request == null)
                return value;

            _request.DataSourceSimulationType = (DataSource.SimulationType) value;
            return _request.DataSourceSimulationType;
        }

        private object SetDCCoupled(object value)
        {
            if (_request == null)
                return value;

            _request.DCCoupled = (bool) value;
            return _request.DCCoupled;
        }

        private object SetGainSetting(object value)
        {
            if (_request == null)
                return value;

            _request.GainSetting = (GainRangeSetting) value;
            return _request.GainSetting;
        }

        private object SetInputMode(object value)
        {
            if (_request == null)
                return value;

            _request.InputMode = (MMRXInputMode) value;
            return _request.InputMode;
        }

        private object SetMeasurementMode(object value)
        {
            if (_request == null)
                return value;

            _request.MeasurementMode = (MMRXInputMeasurementMode) value;
            return _request.MeasurementMode;
        }

        private object SetNumPoints(object value)
        {
            if (_request == null)
                return value;

            _request.NumPoints = (System.Int32) value;
            return _request.NumPoints;
        }

        private object SetRequestedDecimation(object value)
        {
            if (_request == null)
                return value;

            _request.RequestedDecimation = (System.Int32) value;
              return _request.RequestedDecimation;
        }

        /// <summary>
        /// Default constructor passes the local host to the physics request factory.
        /// </summary>
        public AudioAcqHandler()
            : this("localhost")
        {
        }

        /// <summary>
        /// Created unsignaled; Dispose closes it and clears the reference.
        /// </summary>
        AutoResetEvent m_physicsWait = new AutoResetEvent(false);

        public AudioAcqHandler(String hostName)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "AudioAcqHandler(" + hostName + ")", "AudioAcqHandler");

            // Include this record to the known physics errors and warnings list
            PhysicsErrorInfo errorInfo = new PhysicsErrorInfo(Assembly.GetExecutingAssembly().GetName().Version);
            ErrorsAndWarningsTable errorAndWarningsTable = ErrorsAndWarningsTable.GetInstance();
            errorAndWarningsTable.AddItemsToReferenceTable(errorInfo, Category.Physics);

            // Settings object is bound to m_Variables under the name AudioAcq; it must exist
            // before Setup or PreviewSettings reads its Dirty flag or copies system values.
            _ioSettings = new SAInputOutputProperties(m_Variables, "AudioAcq");

            // Runs last, so the request, buffer and event wiring all exist once construction
            // returns.
            GetPhysicsInterface(hostName);              
        }

        /// <summary>
        /// Sets the defaults through the property setters, so each default also reaches _request if
        /// one already exists; DataFloat is registered in m_Variables with no value.
        /// </summary>
        protected override void ConstructVariables()
        {
            ADCDither      = false;
            DataFormat     = DataFormat.Float;
            DataSourceLocation = "";
            DataSourceLocationType = DataSource.LocationType.Engine;
            DataSourceSimulationType = DataSource.SimulationType.PerfectData;
            AudioDCCoupled = false;
            GainSetting    = GainRangeSetting.SignalFull;
            InputMode      = MMRXInputMode.FIF;
            MeasurementMode = MMRXInputMeasurementMode.Max;
            NumPoints = 0;
            RequestedDecimation = 0;

            m_Variables.Add("DataFloat", null);
        }

        /// <summary>
        /// Uses the registered IPhysicsServer service when one is available, otherwise a factory
        /// addressed by host name; subclasses may override this to supply a different factory.
        /// </summary>
        protected virtual PhysicsRequestFactory CreateConcretePhysicsRequestFactory(String hostName)
        {
            PhysicsRequestFactory physicsRequestFactory = null;

            IPhysicsServer physicsServer = InstrumentServiceProvider.GetService<IPhysicsServer>();
            if (physicsServer == null)
            {
                physicsRequestFactory = new PhysicsRequestFactory(hostName);
            }
            else
            {
                physicsRequestFactory = new PhysicsRequestFactory(physicsServer);
            }

            return physicsRequestFactory;
        }

        private void GetPhysicsInterface(String hostName)
        {
            PhysicsRequestFactory requestFactory = CreateConcretePhysicsRequestFactory(hostName);

            // The cast throws InvalidCastException if the factory returns a different request type
            // for this name.
            _request = (MMRXInputDigitizerRequest) requestFactory.ConstructRequest("MMRXInputDigitizer");
     
            _audioAcqBuffer = new AudioAcqBuffer(_request);
            _audioAcqBuffer.AddParentArrayManagerObserver(m_arrManObserver);

            _bufferCompleteDelegate = OnAcqCompleted;
            _audioAcqBuffer.Complete += _bufferCompleteDelegate;

            m_BaseCompleteEventHandler = PhysicsResultShim.Create(new BaseCompleteEventHandler(OnBaseCompleted));
            _request.BaseComplete += m_BaseCompleteEventHandler;
        }

        /// <summary>
        /// Initialize, PrepareResources and ReleaseResources do no work here; the request and
        /// buffer are created in the constructor and released in Dispose.
        /// </summary>
        public override void Initialize(IMac handler)
        {
        }

        public override void PrepareResources()
        {
        }

        public override void ReleaseResources()
        {
        }

        protected override void Dispose(Boolean disposing)
        {
            // Guard makes repeated Dispose calls do nothing.
            if (m_disposed)
                return;

            if (disposing)
            {
                if (_audioAcqBuffer != null)
                {
                    // Detaches OnAcqCompleted from the buffer before the buffer is disposed.
                    _audioAcqBuffer.Complete -= _bufferCompleteDelegate;

                    _audioAcqBuffer.Dispose();
                }

                if (_request != null)
                {
                    _request.Dispose();
                }

                if (m_physicsWait != null)
                {
                    m_physicsWait.Close();
                }
            }

            // Cleared whether or not disposing is true, so any later SetX call only stores its
            // field instead of touching the disposed request.
            _request = null;
            m_physicsWait = null;

            base.Dispose(disposing);
            // The flag is set only after base.Dispose returns, so if that call throws, a later
            // Dispose runs the cleanup again.
            m_disposed = true;
        }

        /// <summary>
        /// Gets or sets a state indicating if the handler is enabled.
        /// </summary>
        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                // The base value is read back after assignment, so both the DataFloat clearing and
                // the buffer's Enabled state follow whatever the base accepted.
                base.Enabled = value;

                if (!(base.Enabled))
                {
                    // Disabling drops the last acquired samples.
                    DataFloat = null;
                }

                if (_audioAcqBuffer != null)
                {
                    _audioAcqBuffer.Enabled = base.Enabled;
                }
            }
        }

        /// <summary>
        /// Prepares one acquisition. It refreshes settings from the system when copying is
        /// selected, applies them only when dirty, sets up the buffer, and clears the abort flag.
        /// </summary>
        public override void Setup()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "AudioAcqHandler");

            if (CopyFromSystemOnSetup == CopyFromSystemOnSetupType.eCopyFromSystem)
            {
                _ioSettings.CopySystemParameterValues();
            }

            if (_ioSettings.Dirty)
            {
                ApplySAInputOutputSettings();
            }

            _audioAcqBuffer.Setup();

            // Cleared after buffer setup so an abort from an earlier run does not carry into the
            // next Execute.
            m_Aborted = false;
        }

        /// <summary>
        /// Unlike Setup, applies the settings whether or not they are dirty, then asks the request
        /// to preview them.
        /// </summary>
        public void PreviewSettings()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "PreviewSettings", "AudioAcqHandler");

            AssertUtil.DebugAssert("AudioAcqHandler.PreviewSettings()", _request != null, "_request is null");
            if (CopyFromSystemOnSetup == CopyFromSystemOnSetupType.eCopyFromSystem)
            {
                _ioSettings.CopySystemParameterValues();
            }

            this.ApplySAInputOutputSettings();

            CompleteEventArgs previewRsp = _request.PreviewSettings();

            VerifySAInputOutputSettings();
        }

         
        /// <summary>
        /// Aborts the buffer, then raises the Aborted event with this handler as sender.
        /// </summary>
        protected override void AbortTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "AbortTask", "AudioAcqHandler");
            ScpiDiagLogger.Mark(this, "Execute", "Aborting");
            _audioAcqBuffer.Abort();
            SafeInvokeAbortedEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Starts a diagnostic segment and hands control to the buffer. The results come back
        /// through OnAcqCompleted when the buffer raises Complete, and OnBaseCompleted stops the
        /// segment.
        /// </summary>
        public override void Execute()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute", "AudioAcqHandler");
            ScpiDiagLogger.SegmentStart(this, "Execute", null, "AudioAcqHandler.Execute");
            _audioAcqBuffer.Process();
        }

        protected void SafeInvokeADCOverloadEvent(object source, System.EventArgs args)
        {
            EventHelper.SafeInvokeEvent(ADCOverload, source, args);
        }

        /// <summary>
        /// Handles the request's BaseComplete event and logs the end of the Execute segment under
        /// the Aborted label.
        /// </summary>
        public void OnBaseCompleted(Object sender, Object args1)
        {
            ScpiDiagLogger.SegmentStop(this, "Execute", "Aborted", "AudioAcqHandler.AcqComplete");
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnBaseCompleted", "AudioAcqHandler");
            PhysicsResultEventArgs args = (PhysicsResultEventArgs)args1;
            // args1 must be a PhysicsResultEventArgs with at least one result entry, or the cast
            // or the index throws; any result number other than 100 is only traced, not raised as
            // an error.
            if (args.ResultInformation[0].Number != 100)
            {
                Trace.WriteLine("Physics had a trouble in aborting");
            }
        }

        /// <summary>
        /// Copies the samples and each acquisition attribute into the result properties before
        /// raising Completed, so Completed handlers read this acquisition's values. output must be
        /// an AudioAcqBufferEventArgs, or the cast throws.
        /// </summary>
        private void OnAcqCompleted(object sender, AcqBufferBase.AcqBufferEventArgs output)
        {
            AudioAcqBuffer.AudioAcqBufferEventArgs audioData = (AudioAcqBuffer.AudioAcqBufferEventArgs)output;

            DataFloat = audioData.DataFloat;
            EstimatedFrequency = audioData.Attributes.EstimatedFreq;
            AdcOverload = audioData.Attributes.ADCOverRange;
            FirOutOfRange = audioData.Attributes.FIROverRange;
            SigLow = audioData.Attributes.AcquisitionSigLow;
            MeasuredVrms = audioData.Attributes.MeasuredVrms;
            MeasuredDcOffset = audioData.Attributes.MeasuredDcOffset;
            
            SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Both trigger handlers only re-raise the event as this handler's own, with empty args.
        /// </summary>
        private void OnWaitingForTrigger(Object sender, Object args1)
        {
            SafeInvokeWaitForTriggerEvent(this, EventArgs.Empty);
        }

        private void OnTriggered(Object sender, System.EventArgs msvc)
        {
            SafeInvokeTriggeredEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// The setter maps eNoCopyFromSystem to eCopyFromSystem and stores any other value as
        /// given. For example, assigning eNoCopyFromSystem and reading back yields eCopyFromSystem,
        /// so Setup and PreviewSettings then copy system values.
        /// </summary>
        public CopyFromSystemOnSetupType CopyFromSystemOnSetup
        {
            get { return m_CopyFromSystemOnSetup; }
            set
            {// Never allow CopyFromSystemOnSetupType.eNoCopyFromSystem 
                m_CopyFromSystemOnSetup = (value == CopyFromSystemOnSetupType.eNoCopyFromSystem)
                                              ?
                                                  CopyFromSystemOnSetupType.eCopyFromSystem
                                              :
                                                  value;
            }
        }

        /// <summary>
        /// Calls SameAsCurrentSystem only when verbose tracing is on. It then forces the request's
        /// input mode to FIF, overriding any InputMode set through the property while the
        /// _inputMode field keeps its own value. Clearing Dirty makes Setup skip this step until
        /// Dirty is set again.
        /// </summary>
        public void ApplySAInputOutputSettings()
        {
            if (_ioSettings.TraceSwitch.TraceVerbose) _ioSettings.SameAsCurrentSystem();

            _request.InputMode = MMRXInputMode.FIF;
            _ioSettings.Dirty = false;
        }

        private void VerifySAInputOutputSettings()
        {
        }

        /// <summary>
        /// Exposes the same settings object built in the constructor.
        /// </summary>
        public ISAInputOutputSettings SAInputOutputs
        {
            get { return _ioSettings; }
        }
        #endregion // IAudioAcqHandler Implementation
    }
}
