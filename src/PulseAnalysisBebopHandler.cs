/*
 * Runs pulse-analysis processing on a Bebop engine through three facades: "DemodEw" and "Sync" for
 * demodulation and "Spectrum" for spectra. Enabling the handler sets the mediator and pulls the
 * engine's default parameter and hardware tables; disabling it empties every table. A caller first
 * fills the input properties, then calls SetupDemod or SetupSpectrum. These select a facade,
 * overlay the caller's parameters on the engine defaults, initialise the engine and push the IQ
 * and segment vectors. ExecuteDemod or ExecuteSpectrum then runs the engine and copies its outputs
 * into the caller's Hashtable. Output tables point at buffers that are preallocated once and
 * reused by every run, and _lock serialises parameter updates with enabling and disabling.
 */
namespace Agilent.SA.MAC
{
    using Agilent.Common.MemoryManager;
    using Agilent.SA.Physics.Detail;
    using Agilent.SA.Utils;
    using Bebop;
    using Keysight.NativeMemory.Arrays;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    
    public class PulseAnalysisBebopHandler : BebopHandlerBase
    {
        /// <summary>
        /// Capacity of each spectrum and FM-spectrum buffer; AcquisitionSpectrumLength is the value
        /// SetupSpectrum sends as maxFFTSize.
        /// </summary>
        public const int MaxSpectrumLength = 16384;
        public const int AcquisitionSpectrumLength = 2048;
        public const int MaxHwsettlingLengthInSampleWithoutExtraSamples = 7982;

        public const int PulseDetectRefSelRelativeToTopLevel = 0;
        public const int PulseDetectRefSelRelativeToBaseLevel = 1;
        public const int PulseDetectRefSelRelativeToRange = 2;
        public const int PulseDetectRefSelAbsolute = 3;

        public const int PulseTopBaseCalcMethodSelMode = 0;
        public const int PulseTopBaseCalcMethodSelMedian = 1;
        public const int PulseTopBaseCalcMethodSelMean = 2;

        public const int PulseAnalysisPointReferenceSelRise = 0;
        public const int PulseAnalysisPointReferenceSelCenter = 1;
        public const int PulseAnalysisPointReferenceSelFall = 2;

        public const int PulseAmplitudeUnitSelVolt = 0;
        public const int PulseAmplitudeUnitSelWatt = 1;
        public const int PulseAmplitudeUnitSelDbm = 2;

        /// <summary>
        /// Sequential codes for a detected modulation type, one value per type.
        /// </summary>
        public const int PulseModulationTypeDetCW = 0;
        public const int PulseModulationTypeDetLFM = 1;
        public const int PulseModulationTypeDetTriangularFM = 2;
        public const int PulseModulationTypeDetBarkerPhase = 3;
        public const int PulseModulationTypeDetBpsk = 4;
        public const int PulseModulationTypeDetQpsk = 5;
        public const int PulseModulationTypeDetFrank = 6;
        public const int PulseModulationTypeDetP1Code = 7;
        public const int PulseModulationTypeDetP2Code = 8;
        public const int PulseModulationTypeDetP3Code = 9;
        public const int PulseModulationTypeDetP4Code = 10;

        /// <summary>
        /// Selection values are single-bit flags, so several types can be combined with OR, and
        /// each flag equals 1 shifted by the matching detection code: LFM has code 1 and flag 1
        /// &lt;&lt; 1 = 2, so CW | LFM = 3 selects both.
        /// </summary>
        public const int PulseModulationTypeSelNone = 0;
        public const int PulseModulationTypeSelCW = 1 << 0;
        public const int PulseModulationTypeSelLFM = 1 << 1;
        public const int PulseModulationTypeSelTriangularFM = 1 << 2;
        public const int PulseModulationTypeSelBarkerPhase = 1 << 3;
        public const int PulseModulationTypeSelBPSK = 1 << 4;
        public const int PulseModulationTypeSelQPSK = 1 << 5;
        public const int PulseModulationTypeSelFrank = 1 << 6;
        public const int PulseModulationTypeSelP1Code = 1 << 7;
        public const int PulseModulationTypeSelP2Code = 1 << 8;
        public const int PulseModulationTypeSelP3Code = 1 << 9;
        public const int PulseModulationTypeSelP4Code = 1 << 10;

        public const int PulseTimeStartReportSelRelativeToFirstPulse = 0;
        public const int PulseTimeStartReportSelRelativeToTrigger = 1;

        public const int PulseResultTraceSampleSelPerSegmentIncludePerSegSettling = 0;
        public const int PulseResultTraceSampleSelPerSegmentExcludePerSegSettling = 1;
        public const int PulseResultTraceSampleSelExtraSampAroundFirstLastPulseIncludePerSegSettling = 2;
        public const int PulseResultTraceSampleSelExtraSampAroundFirstLastPulseExcludePerSegSettling = 3;
        public const int PulseResultTraceSampleSelExtraSampAroundEachSegmentPulseGroup = 4;
        public const int PulseResultTraceSampleSelExtraSampAroundEachPulse = 5;

        public const int FLATTOP_WIN = 0;
        public const int HANNING_WIN = 1;
        public const int BLACKMAN_HARRIS_WIN = 2;
        public const int GAUSSIAN_WIN = 3;
        public const int GAUSS_TOP_WIN = 4;
        public const int KAISER_WIN = 5;
        public const int RECTANGLE_WIN = 6;

        /// <summary>
        /// SetupSpectrum always writes SpectrumTypeAcquitistion as the spectrumType parameter.
        /// </summary>
        public const int SpectrumTypeAcquitistion = 0;
        public const int SpectrumTypeFm = 1;

        public const int DetectorTypePowAverage = 0;
        public const int DetectorTypePosPeak = 1;
        public const int DetectorTypeNegPeak = 2;
        public const int DetectorTypeSample = 3;

        /// <summary>
        /// CopyNlfmCoefValues emits one coefficient vector per order from 0 to this value, which
        /// gives 11 vectors whatever maximum order was configured.
        /// </summary>
        public const int MaxFMCurveFittingPolynomialOrder = 10;

        /// <summary>
        /// Capacity of each per-pulse FM trace buffer.
        /// </summary>
        private int _maxFmPoints = IoUtils.MaxIQPoints;

        /// <summary>
        /// Facade names passed to setMeasurement: SetupDemod picks DemodEw or Sync by its
        /// calcSpectrum flag, and SetupSpectrum picks Spectrum.
        /// </summary>
        readonly string SyncFacadeName = "Sync";
        readonly string DemodFacadeName = "DemodEw";
        readonly string SpectrumFacadeName = "Spectrum";

        /// <summary>
        /// Guards the parameter-table overlay in the setup methods and the prepare/release work in
        /// Enabled, so a setup cannot interleave with a resource change; it is shared with callers
        /// through SetupLock.
        /// </summary>
        object _lock = new object();

        /// <summary>
        /// Name-keyed tables exchanged with the engine; demodulation and spectrum each keep their
        /// own parameter, output and hardware-setup tables.
        /// </summary>
        private Hashtable _inputData = new Hashtable();
        private Hashtable _demodParameterData = new Hashtable();
        private Hashtable _demodOutputData = new Hashtable();
        private Hashtable _demodHwSetupData = new Hashtable();
        private Hashtable _spectrumParameterData = new Hashtable();
        private Hashtable _spectrumOutputData = new Hashtable();
        private Hashtable _fmSpectrumOutputData = new Hashtable();
        private Hashtable _specturmHwSetupData = new Hashtable();
        
        /// <summary>
        /// Reused by every SetInputData call to describe IQData to the engine.
        /// </summary>
        private ManagedVector _inputDataVector = new ManagedVector();
        private ManagedVector _fmInputDataVector = new ManagedVector();

        // spectrum data for PwrVsFrq
        private ArraySegmentEx<float> _pwrSpectrumVData;

        // spectrum data for FmSpectrum
        private ArraySegmentEx<float> _measFmSpectrumVData;
        private ArraySegmentEx<float> _refFmSpectrumVData;
        private ArraySegmentEx<float> _errFmSpectrumVData;

        /// <summary>
        /// Per-pulse FM traces (measured, reference, error), bound into the demod output table by
        /// SetInternalDemodOutputVectorData.
        /// </summary>
        private ArraySegmentEx<float> _pulseMeasFmVData;
        private ArraySegmentEx<float> _pulseRefFmVData;
        private ArraySegmentEx<float> _pulseErrFmVData;

        /// <summary>
        /// Overwritten by each engine call, so it holds only the status of the most recent call.
        /// </summary>
        private bool _noError;

        #region Interface Properties
        /// <summary>
        /// Each read refreshes the table from the engine for whichever facade is currently
        /// selected, so the contents follow the last setMeasurement call.
        /// </summary>
        [Category("Pulse Analysis Bebop Interface")]
        public Hashtable DemodHwSetupData
        {
            get
            {
                BebopInterface.getHWSetupData(_demodHwSetupData, true);
                return _demodHwSetupData;
            }
        }
        /// <summary>
        /// Interleaved I/Q floats; SetInputData declares a length of AcquisitionPoints * 2 for it,
        /// so it needs at least that many floats.
        /// </summary>
        [Category("Pulse Analysis Bebop Handler Input Data")]
        public ArraySegmentEx<float> IQData { get; set; }
        /// <summary>
        /// Optional; when null, a single start time of 0.0 is sent.
        /// </summary>
        [Category("Pulse Analysis Bebop Handler Input Data")]
        public double[] SegmentStartArray { get; set; }
        /// <summary>
        /// Optional; when null, a single segment of AcquisitionPoints samples is sent.
        /// </summary>
        [Category("Pulse Analysis Bebop Handler Input Data")]
        public int[] SegmentSizeArray { get; set; }
        /// <summary>
        /// Optional; the pulseCorrRefIQV input is set only when this is non-null.
        /// </summary>
        [Category("Pulse Analysis Bebop Handler Input Data")]
        public NativeArray<float> CorrelationReference { get; set; }
        [Category("Pulse Analysis Bebop Handler Parameters")]
        public double SamplingFrequency { get; set; }
        /// <summary>
        /// Sample-pair count, used both for the IQ vector length and for the default segment size.
        /// </summary>
        [Category("Pulse Analysis Bebop Handler Parameters")]
        public int AcquisitionPoints { get; set; }
        /// <summary>
        /// SetupDemod writes this over any pulseTrigDelay value supplied by the caller.
        /// </summary>
        [Category("Pulse Analysis Bebop Handler Parameters")]
        public double PulseTrigDelay { get; set; }
        [Category("Pulse Analysis Bebop Handler Parameters")]
        public int SepctrumType { get; set; }
        [Category("Pulse Analysis Bebop Handler Parameters")]
        public int DetectorType { get; set; }

        /// <summary>
        /// When true, SetInputData overwrites IQData with the contents of DebugInpuFileName before
        /// sending it.
        /// </summary>
        [Category("Pulse Analysis Bebop Handler Debugging")]
        public bool DebugInputMode { get; set; }
        [Category("Pulse Analysis Bebop Handler Debugging")]
        public string DebugInpuFileName { get; set; }

        public object SetupLock { get { return _lock; } }
        #endregion Interface Properties

        #region Construction and Destruction
        /// <summary>
        /// Creates empty segment wrappers here; their storage is assigned later in
        /// OnAllocateArraySegments.
        /// </summary>
        public PulseAnalysisBebopHandler(Agilent.SA.InstInterfaces.IBebopServer bebopServer) : base(bebopServer)
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "PulseAnalysisBebopHandler", "PulseAnalysisBebopHandler");
            CreateArrays();
            InitializeEnvironments();

            this.Name = "PulseAnalysisBebopHandler";
        }

        private void CreateArrays()
        { 
            _pwrSpectrumVData = new ArraySegmentEx<float>();

            _measFmSpectrumVData = new ArraySegmentEx<float>();
            _refFmSpectrumVData = new ArraySegmentEx<float>();
            _errFmSpectrumVData = new ArraySegmentEx<float>();

            _pulseMeasFmVData = new ArraySegmentEx<float>();
            _pulseRefFmVData = new ArraySegmentEx<float>();
            _pulseErrFmVData = new ArraySegmentEx<float>();
        }

        private void InitializeEnvironments()
        {
            DebugInputMode = false;
        }

        protected override void ConstructVariables()
        {
            System.Diagnostics.Trace.WriteLineIf(
                Diagnostics.TraceSwitch.TraceInfo,
                "ConstructVariables",
                "PulseAnalysisBebopHandler");
        }

        /// <summary>
        /// The setter calls the base setter, prepares or releases under _lock, and only then
        /// updates m_Enabled, so the getter reports the old state until preparation or release has
        /// finished.
        /// </summary>
        public override bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                base.Enabled = value;
                lock (_lock)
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
        }

        /// <summary>
        /// Binds the output tables to the preallocated buffers so the engine can write into them.
        /// </summary>
        public override void Initialize(IMac obj)
        {
            System.Diagnostics.Trace.WriteLineIf(
                Diagnostics.TraceSwitch.TraceInfo,
                "Initialize",
                "PulseAnalysisBebopHandler");

            InitSpectrumOutputData();
        }

        /// <summary>
        /// Each buffer gets full capacity and is then resized to zero, so it has storage but
        /// reports empty until the engine fills it.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);

            // spectrum
            AllocSegment(_pwrSpectrumVData, MaxSpectrumLength).Resize(0);

            // FM spectrum
            AllocSegment(_measFmSpectrumVData, MaxSpectrumLength).Resize(0);
            AllocSegment(_refFmSpectrumVData, MaxSpectrumLength).Resize(0);
            AllocSegment(_errFmSpectrumVData, MaxSpectrumLength).Resize(0);

            AllocSegment(_pulseMeasFmVData, _maxFmPoints).Resize(0);
            AllocSegment(_pulseRefFmVData, _maxFmPoints).Resize(0);
            AllocSegment(_pulseErrFmVData, _maxFmPoints).Resize(0);
        }

        /// <summary>
        /// Seeds resBW3dB as a float so the key exists before the first spectrum run, then rebinds
        /// the output vectors.
        /// </summary>
        private void InitSpectrumOutputData()
        {
            _spectrumOutputData["resBW3dB"] = 0.0f;

            SetSpectrumOutputVector();
            SetFMSpectrumOutputVector();
        }

        /// <summary>
        /// The ManagedVector wraps the preallocated segment instead of a new array, so the engine
        /// writes into storage that is reused by every run.
        /// </summary>
        private void SetSpectrumOutputVector()
        {
            ManagedVector vData = new ManagedVector() { Data = _pwrSpectrumVData };
            _spectrumOutputData["pwrSpectrumV"] = vData;
        }

        private void SetFMSpectrumOutputVector()
        {
            ManagedVector vData;

            vData = new ManagedVector { Data = _measFmSpectrumVData };
            _fmSpectrumOutputData["pulseMeasFmSpecV"] = vData;

            vData = new ManagedVector { Data = _refFmSpectrumVData };
            _fmSpectrumOutputData["pulseRefFmSpecV"] = vData;

            vData = new ManagedVector { Data = _errFmSpectrumVData };
            _fmSpectrumOutputData["pulseErrFmSpecV"] = vData;
        }

        /// <summary>
        /// SetupDemod calls this after the caller's parameters are applied, so these three keys
        /// replace any same-named entries placed by SetupDemodOutputTable.
        /// </summary>
        private void SetInternalDemodOutputVectorData()
        {
            ManagedVector vData;

            vData = new ManagedVector { Data = _pulseMeasFmVData };
            _demodOutputData["pulseMeasFmV"] = vData;

            vData = new ManagedVector { Data = _pulseRefFmVData };
            _demodOutputData["pulseRefFmV"] = vData;

            vData = new ManagedVector { Data = _pulseErrFmVData };
            _demodOutputData["pulseErrFmV"] = vData;
        }

        /// <summary>
        /// Clears the abort flag only when enabled; a disabled handler keeps any earlier aborted
        /// state.
        /// </summary>
        public override void Setup()
        {
            if (!m_Enabled) return;

            lock (_lock)
            {
                m_Aborted = false;
            }
        }

        /// <summary>
        /// Replaces the output table with the caller's entries; the values are object references
        /// shared with the caller's table.
        /// </summary>
        public void SetupDemodOutputTable(Hashtable demodOutput)
        {
            _demodOutputData.Clear();
            CopyTableItemValues(demodOutput, _demodOutputData);
        }

        /// <summary>
        /// Runs whichever facade the last SetupDemod selected, then copies demod outputs and the FM
        /// spectra into the two caller tables; when aborted, it only traces.
        /// </summary>
        public void ExecuteDemod(Hashtable demodOutput, Hashtable spectrumOutput)
        {
            System.Diagnostics.Trace.WriteLineIf(
                Diagnostics.TraceSwitch.TraceInfo,
                "ExecuteDemod Begin",
                "PulseAnalysisBebopHandler");

            ScpiDiagLogger.SegmentStart(this, "Execute", null, "PulseAnalysisBebopHandler.ExecuteDemod.Start");

            if (!m_Enabled) return;

            if (!m_Aborted)
            {
                BebopInterface.go();

                GetDemodOutputData(demodOutput);
                GetFmSpectrumOutput(spectrumOutput);
            }
            else
            {
                System.Diagnostics.Trace.WriteLineIf(
                    Diagnostics.TraceSwitch.TraceInfo,
                    "ExecuteDemod Aborted",
                    "PulseAnalysisBebopHandler");
            }
            ScpiDiagLogger.SegmentStop(this, "Execute", null, "PulseAnalysisBebopHandler.ExecuteDemod.End");
        }

        /// <summary>
        /// Assumes SetupSpectrum selected the Spectrum facade, and copies only pwrSpectrumV and
        /// resBW3dB to the caller.
        /// </summary>
        public void ExecuteSpectrum(Hashtable spectrumOutput)
        {
            System.Diagnostics.Trace.WriteLineIf(
                Diagnostics.TraceSwitch.TraceInfo,
                "ExecuteSpectrum Begin",
                "PulseAnalysisBebopHandler");

            ScpiDiagLogger.SegmentStart(this, "Execute", null, "PulseAnalysisBebopHandler.ExecuteSpectrum.Start");

            if (!m_Enabled) return;

            if (!m_Aborted)
            {
                BebopInterface.go();

                BebopInterface.getOutputData(_spectrumOutputData, false);
                // Hands over the table value itself rather than a copy of its data.
                spectrumOutput["pwrSpectrumV"] = _spectrumOutputData["pwrSpectrumV"];
                spectrumOutput["resBW3dB"] = _spectrumOutputData["resBW3dB"];
            }
            else
            {
                System.Diagnostics.Trace.WriteLineIf(
                    Diagnostics.TraceSwitch.TraceInfo,
                    "ExecuteSpectrum Aborted",
                    "PulseAnalysisBebopHandler");
            }
            ScpiDiagLogger.SegmentStop(this, "Execute", null, "PulseAnalysisBebopHandler.ExecuteSpectrum.End");
        }



        /// <summary>
        /// Binds the engine before rebinding the output tables, since ReleaseResources empties
        /// those tables.
        /// </summary>
        public override void PrepareResources()
        {
            base.PrepareResources();

            // Initialization code goes inline here.
            InitBebopInterface();
            InitSpectrumOutputData();
        }

        public override void ReleaseResources()
        {
            base.ReleaseResources();

            ClearBebopInterface();
        }
        /// <summary>
        /// Sets the mediator before the facade, then pulls default parameters and hardware setup
        /// into the demod tables; it does nothing while BebopInterface is null.
        /// </summary>
        private void InitBebopInterface()
        {
            if (BebopInterface != null)
            {
                BebopInterface.setMediator("Pulse");
                BebopInterface.setMeasurement(DemodFacadeName);
                _noError = BebopInterface.getParameterData(_demodParameterData, true);
                _noError = BebopInterface.getHWSetupData(_demodHwSetupData, true);
            }
        }

        /// <summary>
        /// Empties every table, including the output tables, so their buffer bindings are lost
        /// until PrepareResources calls InitSpectrumOutputData again.
        /// </summary>
        private void ClearBebopInterface()
        {
            _inputData.Clear();
            _demodParameterData.Clear();
            _demodOutputData.Clear();
            _demodHwSetupData.Clear();
            _spectrumParameterData.Clear();
            _spectrumOutputData.Clear();
            _fmSpectrumOutputData.Clear();
            _specturmHwSetupData.Clear();
        }

        /// <summary>
        /// Sends the IQ samples, segment start times, segment sizes and, if present, the
        /// correlation reference to the engine.
        /// </summary>
        private void SetInputData()
        {

            if (DebugInputMode)
            {
                ReadBinaryRawdataFile(DebugInpuFileName, IQData);
            }

            _inputDataVector.Data = IQData;
            _inputDataVector.Type = "Complex";
            // The engine counts floats, two per complex sample: 1024 acquisition points give a
            // length of 2048.
            _inputDataVector.Length = AcquisitionPoints * 2;

            _noError = BebopInterface.setInputData("variableSampledV", _inputDataVector);

            // Each double is split into its two 32-bit halves, reinterpreted as floats and sent as
            // one complex element; three start times therefore give 6 floats and a Length of 6.
            var segmentStartArray = SegmentStartArray ?? new double[1];
            _noError = BebopInterface.setInputData("pulseSegmentStartTimeDblV", new ManagedVector()
            {
                Data = segmentStartArray.SelectMany(value => ConvertToFloats(value)).ToArray(),
                Length = segmentStartArray.Length * 2,
                Type = "Complex",
            }, true);
            // Each int's bit pattern is reinterpreted as a float rather than numerically
            // converted, so the value 1 becomes the float whose bits are 0x00000001.
            var segmentSizeArray = SegmentSizeArray ?? new int[] { AcquisitionPoints };
            _noError = BebopInterface.setInputData("pulseSegmentSizeSampIntV", new ManagedVector()
            {
                Data = segmentSizeArray.Select(value => ConvertToFloat(value)).ToArray(),
                Length = segmentSizeArray.Length,
                Type = "Real",
            }, true);
            if (CorrelationReference != null)
            {
                _noError = BebopInterface.setInputData("pulseCorrRefIQV", new ManagedVector()
                {
                    Data = CorrelationReference,
                    Length = CorrelationReference.Length,
                    Type = "Complex",
                }, true);
            }
        }

        /// <summary>
        /// Order: select the facade, refresh the hardware and parameter defaults, overlay the
        /// caller's values, bind the FM buffers, force the sampling frequency and trigger delay,
        /// push the parameters, initialise, then send the inputs. Inputs are sent even when
        /// aborted.
        /// </summary>
        public void SetupDemod(Hashtable demodParameter, bool calcSpectrum = true)
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetupDemod", "PulseAnalysisBebopHandler");
            ScpiDiagLogger.SegmentStart(this, "Execute", null, "PulseAnalysisBebopHandler.SetupDemod.Start");
            BebopInterface.setMeasurement(calcSpectrum ? DemodFacadeName : SyncFacadeName);

            _noError = BebopInterface.getHWSetupData(_demodHwSetupData, true);

            _noError = BebopInterface.getParameterData(_demodParameterData, true);

            if (!m_Aborted)
            {
                lock (_lock)
                {
                    CopyTableItemValues(demodParameter, _demodParameterData);

                    SetInternalDemodOutputVectorData();

                    // These overwrite any samplingFrequency or pulseTrigDelay entries copied from
                    // demodParameter.
                    _demodParameterData["samplingFrequency"] = SamplingFrequency;
                    _demodParameterData["pulseTrigDelay"] = PulseTrigDelay;

                    _noError = BebopInterface.setParameterData(_demodParameterData);
                }
            }

            if (!m_Aborted)
            {
                _noError = BebopInterface.init();
            }

            SetInputData();

            ScpiDiagLogger.SegmentStop(this, "Execute", null, "PulseAnalysisBebopHandler.SetupDemod.End");
        }

        /// <summary>
        /// Same sequence as SetupDemod on the Spectrum facade, with the sampling frequency,
        /// spectrum type and a 2048-point maximum FFT size forced over the caller's values.
        /// </summary>
        public void SetupSpectrum(Hashtable spectrumParameter)
        {
            System.Diagnostics.Trace.WriteLineIf(
                Diagnostics.TraceSwitch.TraceInfo,
                "SetupSpectrum",
                "PulseAnalysisBebopHandler");
            ScpiDiagLogger.SegmentStart(this, "Execute", null, "PulseAnalysisBebopHandler.SetupSpectrum.Start");
            BebopInterface.setMeasurement(SpectrumFacadeName);

            _noError = BebopInterface.getHWSetupData(_specturmHwSetupData, true);

            _noError = BebopInterface.getParameterData(_spectrumParameterData, true);

            if (!m_Aborted)
            {
                lock (_lock)
                {
                    CopyTableItemValues(spectrumParameter, _spectrumParameterData);

                    _spectrumParameterData["samplingFrequency"] = SamplingFrequency;
                    _spectrumParameterData["spectrumType"] = SpectrumTypeAcquitistion;
                    _spectrumParameterData["maxFFTSize"] = AcquisitionSpectrumLength;

                    _noError = BebopInterface.setParameterData(_spectrumParameterData);
                }
            }

            if (!m_Aborted)
            {
                _noError = BebopInterface.init();
            }

            SetInputData();
            ScpiDiagLogger.SegmentStop(this, "Execute", null, "PulseAnalysisBebopHandler.SetupSpectrum.End");
        }

        /// <summary>
        /// Refreshes the output table from the engine, copies every entry to the caller, then
        /// splits the polynomial coefficients into one vector per order.
        /// </summary>
        private void GetDemodOutputData(Hashtable demodOutput)
        {
            _noError = BebopInterface.getOutputData(_demodOutputData, false);
            CopyTableItemValues(_demodOutputData, demodOutput);
            CopyNlfmCoefValues(demodOutput);
        }

        /// <summary>
        /// Shallow copy: existing destination keys are overwritten, other keys are kept, and the
        /// values are shared references.
        /// </summary>
        private void CopyTableItemValues(Hashtable source, Hashtable destination)
        {
            foreach (string key in source.Keys)
            {
                destination[key] = source[key];
            }
        }

        /// <summary>
        /// Splits the interleaved coefficient vector into one vector per order, across all pulses.
        /// </summary>
        private void CopyNlfmCoefValues(Hashtable destination)
        {
            // The unboxing cast needs a boxed int under this key; any other type throws
            // InvalidCastException.
            int max_order = (int)_demodParameterData["pulseFmCurveFittingPolynomialMaxOrder"];
            var managedVector = (ManagedVector)_demodOutputData["pulseMetricFmCurveFittingPolynomialCoefsV"];
            // Needs the vector's data to be a managed float array; otherwise the cast throws.
            var dataArray = (float[])(object)managedVector.Data;
            var numberOfOrders = max_order + 1;
            // For example, a max order of 2 gives 3 coefficients per pulse, so a 12-element vector
            // holds 4 pulses.
            var numberOfPoints = managedVector.Length / numberOfOrders;
            for (int order = 0; order <= MaxFMCurveFittingPolynomialOrder; order++)
            {
                var vData = new float[numberOfPoints];
                for (int index = 0; index < numberOfPoints; index++)
                {
                    // Pulse i's coefficient of order k sits at 3 * i + k when there are 3 orders;
                    // orders 3 to 10 are filled with NaN so every output vector exists.
                    vData[index] = (order < numberOfOrders) ? dataArray[numberOfOrders * index + order] : float.NaN;
                }
                destination[string.Format("pulseMetricFmCurveFittingPolynomialCoefsV{0}", order)] =
                    new ManagedVector() { Data = vData };
            }
        }

        /// <summary>
        /// Renames the three FM spectrum outputs to the keys the caller expects.
        /// </summary>
        private void GetFmSpectrumOutput(Hashtable spectrumOutput)
        {
            BebopInterface.getOutputData(_fmSpectrumOutputData, false);
            spectrumOutput["magSpectrumVMeasFmSpectrum"] = _fmSpectrumOutputData["pulseMeasFmSpecV"];
            spectrumOutput["magSpectrumVRefFmSpectrum"] = _fmSpectrumOutputData["pulseRefFmSpecV"];
            spectrumOutput["magSpectrumVErrFmSpectrum"] = _fmSpectrumOutputData["pulseErrFmSpecV"];
        }

        /**
         *   Reads file with 32bit binary float data
         */
        private void ReadBinaryRawdataFile(string fileName, ArraySegmentEx<float> vectorData)
        {
            int dataLen = 0;
            FileStream tmpFile = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            BinaryReader reader = new BinaryReader(tmpFile);

            reader.BaseStream.Seek(0, SeekOrigin.Begin);
            long fileLen = reader.BaseStream.Length;

            // The float count is the byte length divided by 4, so trailing bytes beyond a multiple
            // of 4 are ignored; files longer than int range make ToInt32 throw OverflowException.
            dataLen = System.Convert.ToInt32(fileLen) / 4;
            vectorData.Resize(dataLen);

            reader.BaseStream.Seek(0, SeekOrigin.Begin);
            for (int j = 0; j < dataLen; j++)
            {
                // BinaryReader reads each float as little-endian.
                vectorData[j] = reader.ReadSingle();
            }
            reader.Close();
            tmpFile.Close();
        }

        // utility functions
        private static float[] ConvertToFloats(double value)
        {
            // Reinterprets the 8 bytes of the double as two floats, taking the first 4 bytes and
            // then the last 4 in the platform's byte order.
            byte[] bytes = BitConverter.GetBytes(value);
            return new float[] { BitConverter.ToSingle(bytes, 0), BitConverter.ToSingle(bytes, sizeof(float)) };
        }

        private static float ConvertToFloat(int value)
        {
            // Bitwise reinterpretation: the float carries the int's exact bits, not its numeric
            // value.
            byte[] bytes = BitConverter.GetBytes(value);
            return BitConverter.ToSingle(bytes, 0);
        }
        #endregion Construction and Destruction
    }
}
