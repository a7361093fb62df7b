/*
 * Runs pulse analysis on captured I/Q data. The instrument acquires or plays back interleaved I/Q
 * samples and hands them to _bebopHandler, which demodulates them and computes spectra. The metric
 * vectors it returns become per-run and accumulated statistics, trend and histogram traces, a
 * power-level PDF and pulse tables. ExecuteTask picks recording, playback, gated capture or a
 * normal acquisition, and ExecutePostAcqProcess copies a normal acquisition into _iqRawData.
 * CalculateResults then builds the raw time trace and PDF before ProcessData runs demod,
 * statistics and spectra in that order. Per-metric state sits in two hashtables keyed by metric
 * name plus a suffix, and SetupTask clears it, so accumulation spans the CalculateResults calls
 * between two setups.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.ComponentModel;
using Agilent.Common.MemoryManager;
using Agilent.SA.Physics.ADC;
using Agilent.SA.Utils;
using Agilent.SA.PhysicsEnums.Generated;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SAPhysics;
using Agilent.SAPhysics.Interfaces;
using Agilent.SAPhysics.Interfaces11;
using Agilent.SAPhysics.Interfaces13;
using Agilent.SAPhysics.Interfaces20;
using Agilent.SAPhysics.Interfaces9;
using Agilent.SAPhysics.IQPairs;
using Keysight.NativeMemory.Arrays;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Dsp;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Measurement engine whose _bebopHandler is created in Initialize, so Initialize must run
    /// before Enabled, SetupTask or any member that reaches through _bebopHandler. BebopServer must
    /// be set before that first Initialize, because its value is passed to the handler's
    /// constructor.
    /// </summary>
    [MacEngine("PulseAnalysis Measurement Class", "Measurement")]
    public class PulseAnalysis : MacIQMeasBase
    {
        #region public constants
        /// <summary>
        /// The demod slots are reached through GetDemodOutputVector. The spectrum slots are indexed
        /// through SpectrumTraceIndex, which maps the four spectrum names to 0..3.
        /// </summary>
        public const int MaxNumberOfDemodTraces = 8;
        public const int MaxNumberOfSpectrumTraces = 4;
        /// <summary>
        /// With 8 demod and 4 spectrum traces this is 12.
        /// </summary>
        public const int MaxNumberOfTraces = MaxNumberOfDemodTraces + MaxNumberOfSpectrumTraces;

        /// <summary>
        /// Cap on how many values each metric's rolling history keeps, and the size of the copy and
        /// calculation buffers that feed median, mode and histogram results.
        /// </summary>
        public const int MaxNumberOfPulseCounts = 50000;
        /// <summary>
        /// Divides FFT-derived lengths to get the shown spectrum length, as traced in
        /// CalcSpectrumResults and CalcFMSpectrumResults.
        /// </summary>
        public const float RatioSamplingFrequencyToBandwidth = 1.28f;
        /// <summary>
        /// With the default PdfXRange of 10 this gives 2000 intervals of 0.005 each, so bin i is
        /// centred on PdfXOffset + i * 0.005.
        /// </summary>
        public const int NumOfPdfHistogramPoints = 2001;

        /// <summary>
        /// Suffixes appended to a metric name to build keys in DemodOutputData and the internal
        /// tables, for example "pulseMetricPriV" + MAX gives "pulseMetricPriVMax". The *_ACC keys
        /// hold results accumulated across runs, while the unsuffixed ones describe the latest run
        /// only.
        /// </summary>
        public const string MAX = "Max";
        public const string MIN = "Min";
        public const string AVERAGE = "Average";
        public const string RMS = "RMS";
        public const string STDDEV = "StdDev";
        public const string COUNT = "Count";
        public const string MEDIAN = "Median";
        public const string MODE = "Mode";
        public const string MAX_ACC = "MaxAccumulated";
        public const string MIN_ACC = "MinAccumulated";
        public const string AVERAGE_ACC = "AverageAccumulated";
        public const string RMS_ACC = "RMSAccumulated";
        public const string STDDEV_ACC = "StdDevAccumulated";
        public const string COUNT_ACC = "CountAccumulated";
        public const string Summation = "Summation";
        /// <summary>
        /// SquaredSumAverage, TotalCount and OFFSET_ACC are internal bookkeeping keys. The first
        /// two live in _accumulationItemTable and OFFSET_ACC in _accumulationArrayTable.
        /// </summary>
        public const string SquaredSumAverage = "SquaredSumAverage";
        public const string TotalCount = "TotalCount";
        /// <summary>
        /// Under name + OFFSET_ACC, _accumulationArrayTable stores how many history slots of that
        /// metric are filled, from 0 up to MaxNumberOfPulseCounts.
        /// </summary>
        public const string OFFSET_ACC = "OffsetAccumulated";
        #endregion

        #region MacIQMeasBase override
        /// <summary>
        /// Serializes PrepareResources and ReleaseResources when Enabled is toggled from more than
        /// one thread.
        /// </summary>
        object _lock = new object();
        /// <summary>
        /// Makes repeated Dispose calls return at once after the first has completed.
        /// </summary>
        bool _disposed;

        #region prepare and release private resources
        int _maxAcqPoints = IoUtils.MaxIQPoints;

        /// <summary>
        /// The raw input IQ data coming from FastCapture
        /// </summary>
        ArraySegmentEx<float> _iqRawData = new ArraySegmentEx<float>();

        /// <summary>
        /// Null until Initialize creates it. Dispose sets it back to null, after which Enabled,
        /// BebopSetupLock and CorrelationReference would dereference null.
        /// </summary>
        PulseAnalysisBebopHandler _bebopHandler;

        /// <summary>
        /// Holds the power of each I/Q point in dBm after the settling samples are trimmed, as
        /// built by CalcRawTimeTrace.
        /// </summary>
        ArraySegmentEx<float> _traceDataRawTime;
        /// <summary>
        /// Demod output traces exposed through GetDemodOutputVector, each sized to MaxAcqPoints in
        /// OnAllocateArraySegments.
        /// </summary>
        ArraySegmentEx<float>[] _traceDataDemod;
        /// <summary>
        /// Spectrum traces filled by CalcSpectrumResults (slot 0) and CalcFMSpectrumResults (slots
        /// 1 to 3), then published in SpectrumOutputData under their spectrum names.
        /// </summary>
        ArraySegmentEx<float>[] _traceDataSpectrum;

        /// <summary>
        /// One rolling history per entry of _statisticMetricItemInfos, in the same order, also
        /// reachable by metric name through _accumulationArrayTable.
        /// </summary>
        ArraySegmentEx<float>[] _accumulationMetricsArray;
        /// <summary>
        /// Maps a metric name to its history segment, and name + OFFSET_ACC to that history's fill
        /// count.
        /// </summary>
        Hashtable _accumulationArrayTable = new Hashtable();
        /// <summary>
        /// Running accumulated max, min, average, stddev, squared-mean and total count per metric,
        /// keyed by name plus suffix. Both the next accumulation and the histogram ranges read
        /// them.
        /// </summary>
        Hashtable _accumulationItemTable = new Hashtable();

        /// <summary>
        /// A working copy of a metric's history, refreshed on each append. CalcAccumulatedMedian
        /// sorts it in place, which leaves the history order in the rolling arrays untouched.
        /// </summary>
        ArraySegmentEx<float> _metricsAccumulationCalcBuffer;
        /// <summary>
        /// Floor(sqrt(50000)) is 223, times 2 is 446 and times 1.1 is 490.6, so this is 490. That
        /// is above the 446 bins CalcHistogramBinParameters can ask for at the history cap.
        /// </summary>
        int MaxNumberOfHistogramBins = (int)(Math.Floor(Math.Sqrt(MaxNumberOfPulseCounts)) * 2 * 1.1);
        /// <summary>
        /// Receives the percentage histogram CalcAccumulatedMode scans for its highest bin.
        /// </summary>
        ArraySegmentEx<float> _metricsHistogramCalcBuffer;
        /// <summary>
        /// Percentage of all PDF samples per bin, recomputed from _traceDataPdfHistogram after each
        /// run.
        /// </summary>
        ArraySegmentEx<float> _traceDataPdf;
        /// <summary>
        /// Raw per-bin sample counts, kept as doubles and summed across runs until ResetPdfTrace
        /// clears them.
        /// </summary>
        ArraySegmentEx<double> _traceDataPdfHistogram;
        ArraySegmentEx<float> _traceCalcHistogram;
        /// <summary>
        /// Holds the adjusted trend trace GetHistogramTrace bins, so the caller's target trace can
        /// receive the histogram itself.
        /// </summary>
        ArraySegmentEx<float> _histogramTraceBuffer;
        /// <summary>
        /// Scratch buffer for the valid values copied out of a metric vector. During an overflowing
        /// append it also parks the tail of the old history.
        /// </summary>
        ArraySegmentEx<float> _trendVectorCopyBuffer;
        #endregion

        /// <summary>
        /// Field initializers, including _statisticMetricItemInfos, run before this body, so the
        /// per-metric arrays can be sized from that list. The segments are created empty here, and
        /// OnAllocateArraySegments gives them memory later.
        /// </summary>
        public PulseAnalysis()
        {
            // Creates the four interface tables once; elsewhere they are only cleared, so
            // references callers hold stay valid.
            CreateBebopIntefaceTable();

            _traceDataRawTime = new ArraySegmentEx<float>();
            _traceDataPdf = new ArraySegmentEx<float>();
            _traceDataPdfHistogram = new ArraySegmentEx<double>();

            _traceDataDemod = new ArraySegmentEx<float>[MaxNumberOfDemodTraces];
            for (int trace = 0; trace < MaxNumberOfDemodTraces; trace++)
            {
                _traceDataDemod[trace] = new ArraySegmentEx<float>();
            }
            _traceDataSpectrum = new ArraySegmentEx<float>[MaxNumberOfSpectrumTraces];
            for (int trace = 0; trace < MaxNumberOfSpectrumTraces; trace++)
            {
                _traceDataSpectrum[trace] = new ArraySegmentEx<float>();
            }
            int numberOfAccumulatedItems = _statisticMetricItemInfos.Length;
            _accumulationMetricsArray = new ArraySegmentEx<float>[numberOfAccumulatedItems];
            for (int i = 0; i < numberOfAccumulatedItems; i++)
            {
                _accumulationMetricsArray[i] = new ArraySegmentEx<float>();
            }
            _metricsAccumulationCalcBuffer = new ArraySegmentEx<float>();
            _metricsHistogramCalcBuffer = new ArraySegmentEx<float>();
            _histogramTraceBuffer = new ArraySegmentEx<float>();
            _traceCalcHistogram = new ArraySegmentEx<float>();
            _trendVectorCopyBuffer = new ArraySegmentEx<float>();

            // Seeds the running-statistic keys so CalcStatisticsItem can cast them before the
            // first SetupTask.
            ResetAccumulationItems();

            InitPdfSettings();

            // Hands _iqRawData to the handler as its Data, and the Play paths then report their
            // window length through Data.Length.
            _recordAndPlaybackHandler = new RecordAndPlaybackHandler { Data = _iqRawData };
        }

        /// <summary>
        /// Default PDF axis runs from 0 to 10 in magnitude units, with 0.005 per bin.
        /// </summary>
        private void InitPdfSettings()
        {
            PdfXRange = 10.0f;
            PdfXOffset = 0.0f;
        }

        private void CreateBebopIntefaceTable()
        {
            DemodParameterData = new Hashtable();
            DemodOutputData = new Hashtable();
            SpectrumOutputData = new Hashtable();
            SpectrumParameterData = new Hashtable();
        }

        /// <summary>
        /// Disables _bebopHandler before disposing it so it is not left enabled during teardown.
        /// Managed handlers are released only when disposing is true, but _bebopHandler is dropped
        /// in either case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (_bebopHandler != null)
                {
                    _bebopHandler.Enabled = false;
                    _bebopHandler.Dispose();
                }

                if (_recordAndPlaybackHandler != null)
                {
                    _recordAndPlaybackHandler.Dispose();
                    _recordAndPlaybackHandler = null;
                }
            }

            _bebopHandler = null;

            base.Dispose(disposing);

            _disposed = true;
        }

        /// <summary>
        /// Registers "DataFloatEx" so IqRawData can read the raw buffer back by name. "BebopServer"
        /// starts as null until the BebopServer setter fills it.
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();
            m_Variables.Add("DataFloatEx", _iqRawData);
            m_Variables.Add("BebopServer", null);
        }

        /// <summary>
        /// Max starts at float.MinValue and Min at float.MaxValue, so the first real value replaces
        /// both. Average, squared mean and count start at zero, so the first accumulation weighs
        /// the old state by 0 / total.
        /// </summary>
        private void ResetAccumulationItems()
        {
            for (int numberOfItems = _statisticMetricItemInfos.Length, i = 0; i < numberOfItems; i++)
            {
                string name = _statisticMetricItemInfos[i].Name;
                _accumulationItemTable[name + MAX] = float.MinValue;
                _accumulationItemTable[name + MIN] = float.MaxValue;
                _accumulationItemTable[name + AVERAGE] = 0f;
                _accumulationItemTable[name + TotalCount] = 0;
                _accumulationItemTable[name + SquaredSumAverage] = 0f;
            }
        }

        /// <summary>
        /// Casts the history segments out of _accumulationArrayTable, so OnAllocateArraySegments
        /// must have filled that table first. Setting each offset to 0 empties the rolling history
        /// logically, and the buffer is also cleared.
        /// </summary>
        private void ResetAccumulationTable()
        {
            for (int numberOfItems = _statisticMetricItemInfos.Length, i = 0; i < numberOfItems; i++)
            {
                string name = _statisticMetricItemInfos[i].Name;
                var accumulationTrace = (ArraySegmentEx<float>)_accumulationArrayTable[name];
                accumulationTrace.Resize(MaxNumberOfPulseCounts);
                accumulationTrace.Clear();
                _accumulationArrayTable[name + OFFSET_ACC] = 0;
            }
            // CopyValidDataFromManagedVector writes by index up to MaxNumberOfPulseCounts values
            // into this buffer, so it needs that full length.
            _trendVectorCopyBuffer.Resize(MaxNumberOfPulseCounts);
        }

        /// <summary>
        /// Accumulated outputs read as NaN with a count of 0 until the first run with data writes
        /// real values.
        /// </summary>
        private void ResetAccumulatedOutputData()
        {
            for (int numberOfItems = _statisticMetricItemInfos.Length, i = 0; i < numberOfItems; i++)
            {
                string name = _statisticMetricItemInfos[i].Name;
                DemodOutputData[name + MAX_ACC] = float.NaN;
                DemodOutputData[name + MIN_ACC] = float.NaN;
                DemodOutputData[name + AVERAGE_ACC] = float.NaN;
                DemodOutputData[name + RMS_ACC] = float.NaN;
                DemodOutputData[name + STDDEV_ACC] = float.NaN;
                DemodOutputData[name + COUNT_ACC] = 0;
                DemodOutputData[name + MEDIAN] = float.NaN;
                DemodOutputData[name + MODE] = float.NaN;
            }
        }

        /// <summary>
        /// Order matters. The acquisition settings are previewed and the handler is set up before
        /// SetupByHwSettings reads the sample interval and settling length. All accumulated
        /// statistics, histories and the PDF are then cleared, so each setup starts a fresh
        /// accumulation.
        /// </summary>
        protected override void SetupTask()
        {
            Trace.WriteLineIf(Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceInfo, "SetupTask", "PulseAnalysis");

            base.SetupTask();
            m_IQAcqHandler.PreviewSettings();

            _bebopHandler.Setup();
            _bebopHandler.SetupDemodOutputTable(DemodOutputData);
            SetupByHwSettings();

            ResetAccumulationItems();
            ResetAccumulationTable();
            ResetAccumulatedOutputData();
            ResetPdfTrace();
        }

        /// <summary>
        /// Zeroes both the percentage trace and the raw counts, and resets the total so the next
        /// CalcPdfTrace starts a new distribution.
        /// </summary>
        private void ResetPdfTrace()
        {
            PdfPointsCount = 0;
            _traceDataPdf.Resize(NumOfPdfHistogramPoints);
            _traceDataPdfHistogram.Resize(NumOfPdfHistogramPoints);
            for (int index = 0; index < NumOfPdfHistogramPoints; index++)
            {
                _traceDataPdf[index] = 0f;
                _traceDataPdfHistogram[index] = 0d;
            }
        }
        #endregion

        #region public algorithm methods
        /// <summary>
        /// Only read in OnAllocateArraySegments, so setting it resizes nothing by itself.
        /// </summary>
        [Category("PulseAnalysis Parameters")]
        public int MaxAcqPoints
        {
            get { return _maxAcqPoints; }
            set { _maxAcqPoints = value; }
        }

        /// <summary>
        /// Number of extra samples the demod setup asks for, read from DemodHwSetupData in
        /// SetupByHwSettings. Half of it is trimmed from each end of the raw time trace.
        /// </summary>
        [Category("PulseAnalysis Parameters")]
        public int ActualHWSettlingLengthInSample { get; private set; }

        [Category("PulseAnalysis Demod Parameters")]
        public Hashtable DemodParameterData { get; private set; }

        [Category("PulseAnalysis Demod Parameters")]
        public Hashtable SpectrumParameterData { get; private set; }

        /// <summary>
        /// Width of the PDF axis. PdfXDelta divides it over the 2000 intervals between the 2001
        /// points.
        /// </summary>
        [Category("PulseAnalysis Parameters")]
        public float PdfXRange { get; set; }

        /// <summary>
        /// Magnitude at bin 0 of the PDF. Samples below it are clamped into bin 0, and those above
        /// offset + range into the last bin.
        /// </summary>
        [Category("PulseAnalysis Parameters")]
        public float PdfXOffset { get; set; }

        [Category("PulseAnalysis Parameters")]
        public float PdfXDelta { get { return PdfXRange / (NumOfPdfHistogramPoints - 1); } }

        /// <summary>
        /// Total samples binned since ResetPdfTrace, used as the divisor that turns counts into
        /// percentages.
        /// </summary>
        [Category("PulseAnalysis Parameters")]
        public long PdfPointsCount { get; private set; }

        /// <summary>
        /// The three trend flags select both the polynomial order fitted in GetPolynomialOrder and
        /// which fitted terms CalcTrendTraceAdjustment subtracts.
        /// </summary>
        [Category("PulseAnalysis Parameters")]
        public bool IsTrendMeanRemoved { get; set; }

        [Category("PulseAnalysis Parameters")]
        public bool IsTrendSlopeRemoved { get; set; }

        [Category("PulseAnalysis Parameters")]
        public bool IsTrendSecondOrderRemoved { get; set; }

        [Category("PulseAnalysis Parameters")]
        public bool IsHistogramAutoRange { get; set; }

        /// <summary>
        /// How many of the most recent history values the trend trace, and the histogram built from
        /// it, show.
        /// </summary>
        [Category("PulseAnalysis Parameters")]
        public int TrendBufferLength { get; set; }

        [Category("PulseAnalysis Debug Parameters")]
        public bool IsDebugDumpOn { get; set; }

        [Category("PulseAnalysis Debug Parameters")]
        public string DebugDumpFileName { get; set; }

        /// <summary>
        /// When on, PolynomialFit replaces the trend trace with DebugReadLength values parsed from
        /// DebugReadFileName before fitting.
        /// </summary>
        [Category("PulseAnalysis Debug Parameters")]
        public bool IsDebugReadOn { get; set; }

        [Category("PulseAnalysis Debug Parameters")]
        public string DebugReadFileName { get; set; }

        [Category("PulseAnalysis Debug Parameters")]
        public int DebugReadLength { get; set; }

        // results p:
        [Category("PulseAnalysis Results")]
        public ArraySegmentEx<float> IqRawData
        {
            // Reads through m_Variables rather than _iqRawData, so it returns whatever is
            // registered under "DataFloatEx".
            get { return (ArraySegmentEx<float>)m_Variables["DataFloatEx"].Value; }
        }

        [Category("PulseAnalysis Results")]
        public ArraySegmentEx<float> RawTimeTrace
        {
            get
            {
                // Power in dBm per I/Q point after settling trimming, or empty when the trimmed
                // length is zero or less.
                return _traceDataRawTime;
            }
        }

        [Category("PulseAnalysis Results")]
        public ArraySegmentEx<float> PdfTrace
        {
            get { return _traceDataPdf; }
        }

        [Category("PulseAnalysis Results")]
        public Hashtable DemodOutputData { get; private set; }

        [Category("PulseAnalysis Results")]
        public Hashtable SpectrumOutputData { get; private set; }

        /// <summary>
        /// Per-metric values of the latest run, rebuilt by ProcessData through FillPulseTable.
        /// </summary>
        Dictionary<string, List<float>> _pulseTable = new Dictionary<string, List<float>>();
        public IDictionary<string, List<float>> PulseTable
        {
            get { return _pulseTable; }
        }

        /// <summary>
        /// Pulses merged from a whole recording by ExecuteFullRangeAnalysis, keyed by every name in
        /// GetAllMetricKeys.
        /// </summary>
        Dictionary<string, List<float>> _longPulseTable = new Dictionary<string, List<float>>();
        public IDictionary<string, List<float>> LongPulseTable
        {
            get { return _longPulseTable; }
        }

        [Category("PulseAnalysis BebopServer")]
        public IBebopServer BebopServer
        {
            get
            {
                // Returns the object registered under "BebopServer", which Initialize passes to
                // the handler's constructor.
                return (IBebopServer)m_Variables["BebopServer"].Value;
            }
            set
            {
                m_Variables["BebopServer"].Value = value;
            }
        }

        /// <summary>
        /// Owns recording, playback and gating. The properties below pass straight through to it,
        /// so setting one changes the handler's state at once.
        /// </summary>
        RecordAndPlaybackHandler _recordAndPlaybackHandler;
        /// <summary>
        /// Playback position saved before each Play in ExecuteTask's playback branch.
        /// RestoreRecordAndPlaybackHandlerFromFullRangeAnalysis returns the window to it after a
        /// full-range pass.
        /// </summary>
        double _previousPlaybackPosition;

        public double RecordLength
        {
            get { return _recordAndPlaybackHandler.RecordLength; }
            set { _recordAndPlaybackHandler.RecordLength = value; }
        }

        public double WindowLength
        {
            get { return _recordAndPlaybackHandler.WindowLength; }
            set { _recordAndPlaybackHandler.WindowLength = value; }
        }

        public double PlaybackStart
        {
            get { return _recordAndPlaybackHandler.PlaybackStart; }
            set { _recordAndPlaybackHandler.PlaybackStart = value; }
        }

        public double PlaybackStop
        {
            get { return _recordAndPlaybackHandler.PlaybackStop; }
            set { _recordAndPlaybackHandler.PlaybackStop = value; }
        }

        public double CurrentPosition
        {
            get { return _recordAndPlaybackHandler.CurrentPosition; }
            set { _recordAndPlaybackHandler.CurrentPosition = value; }
        }

        public bool IsGatedCapture
        {
            get { return _recordAndPlaybackHandler.IsGatedCapture; }
            set { _recordAndPlaybackHandler.IsGatedCapture = value; }
        }

        public double GateStartTriggerDelay
        {
            get { return _recordAndPlaybackHandler.GateStartTriggerDelay; }
            set { _recordAndPlaybackHandler.GateStartTriggerDelay = value; }
        }

        public double GateEndTriggerDelay
        {
            get { return _recordAndPlaybackHandler.GateEndTriggerDelay; }
            set { _recordAndPlaybackHandler.GateEndTriggerDelay = value; }
        }

        public bool IsFixedGateLength
        {
            get { return _recordAndPlaybackHandler.IsFixedGateLength; }
            set { _recordAndPlaybackHandler.IsFixedGateLength = value; }
        }

        public double FixedGateLength
        {
            get { return _recordAndPlaybackHandler.FixedGateLength; }
            set { _recordAndPlaybackHandler.FixedGateLength = value; }
        }

        public TriggerSource GateSource
        {
            get { return _recordAndPlaybackHandler.GateSource; }
            set { _recordAndPlaybackHandler.GateSource = value; }
        }

        public double GateSourceLevel
        {
            get { return _recordAndPlaybackHandler.GateLevel; }
            set { _recordAndPlaybackHandler.GateLevel = value; }
        }

        public int GateEventsCount
        {
            get { return _recordAndPlaybackHandler.GateEventsCount; }
            set { _recordAndPlaybackHandler.GateEventsCount = value; }
        }

        public double GateTimeout
        {
            get { return _recordAndPlaybackHandler.GateTimeout; }
            set { _recordAndPlaybackHandler.GateTimeout = value; }
        }

        public SegmentedCaptureTagBuffer[] GateInfo
        {
            get { return _recordAndPlaybackHandler.GateInfo; }
        }

        public double GateEndTime
        {
            get { return _recordAndPlaybackHandler.GateEndTime; }
        }

        public long RecordPoints
        {
            get { return _recordAndPlaybackHandler.RecordPoints; }
        }

        public string RecordingFilename
        {
            get { return _recordAndPlaybackHandler.Filename; }
            set { _recordAndPlaybackHandler.Filename = value; }
        }

        public object RecordingFileLockObject
        {
            get { return _recordAndPlaybackHandler.FileLockObject; }
        }

        /// <summary>
        /// IsRecording and IsPlaying choose the branch ExecuteTask takes and are checked before
        /// IsGatedCapture. IsRecording also makes CalculateResults replay the current window.
        /// </summary>
        public bool IsRecording { get; set; }

        public bool IsPlaying { get; set; }

        /// <summary>
        /// When false, full-range analysis merges only the summary metrics and asks for
        /// pulseSyncFlowRunTypeSel 1.
        /// </summary>
        public bool IsAllMetricsFullRangeAnalysisEnabled { get; set; }

        public bool IsFullRangeAnalysisEnabled { get; set; }

        /// <summary>
        /// Progress of the current full-range analysis from 0 to 100, updated before each
        /// ProgressChanged event.
        /// </summary>
        public double ProgressPercentage { get; private set; }

        public bool IsAborted
        {
            get { return m_Aborted; }
        }

        /// <summary>
        /// Exposes the handler's setup lock so callers can change demod parameters without racing a
        /// setup in progress.
        /// </summary>
        public object BebopSetupLock
        {
            get { return _bebopHandler.SetupLock; }
        }

        public NativeArray<float> CorrelationReference
        {
            get { return _bebopHandler.CorrelationReference; }
            set { _bebopHandler.CorrelationReference = value; }
        }

        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                //base.Enabled & _bebopHandler.Enabled should be set or clear in exact same pair, in order to avoid inconsistent states.
                base.Enabled = value;
                _bebopHandler.Enabled = value;

                // Enabling clears the interface tables and empties the IQ buffer. Disabling also
                // empties both pulse tables and invalidates any recorded data.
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
            }
        }

        #region Backward Compatible Bebop Server MAC's method with no Argument
        /// <summary>
        /// The handler is created on the first call only and reused afterwards, but it is
        /// re-initialized with this instance and re-registered with the array manager on each call.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);

            if (_bebopHandler == null)
            {
                _bebopHandler = new PulseAnalysisBebopHandler(BebopServer);
            }
            _bebopHandler.Initialize(this);
            _bebopHandler.AddParentArrayManagerObserver(ArrayManagerObserver);

            // Lets the record and playback handler use the same acquisition handler as the normal
            // capture path.
            _recordAndPlaybackHandler.AcqHandler = m_IQAcqHandler;
        }
        #endregion Backward Compatible Bebop Server MAC's method with no Argument

        /// <summary>
        /// Reserves capacity for every buffer, then resizes most of them to length 0, so memory is
        /// held while each trace starts empty. The metric histories keep their full length because
        /// appends write into them by index.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);

            AllocSegment<float>(_iqRawData, 2 * _maxAcqPoints).Resize(0);
            AllocSegment<float>(_traceDataRawTime, _maxAcqPoints).Resize(0);

            AllocSegment<float>(_traceDataPdf, NumOfPdfHistogramPoints).Resize(0);
            AllocSegment<double>(_traceDataPdfHistogram, NumOfPdfHistogramPoints).Resize(0);

            for (int index = 0; index < MaxNumberOfDemodTraces; index++)
            {
                AllocSegment<float>(_traceDataDemod[index], _maxAcqPoints).Resize(0);
            }
            for (int index = 0; index < MaxNumberOfSpectrumTraces; index++)
            {
                // Spectrum traces get a fixed capacity independent of MaxAcqPoints.
                AllocSegment<float>(_traceDataSpectrum[index], 16384).Resize(0);
            }

            int numberOfAccumulatedItems = _statisticMetricItemInfos.Length;
            for (int i = 0; i < numberOfAccumulatedItems; i++)
            {
                AllocSegment<float>(_accumulationMetricsArray[i], MaxNumberOfPulseCounts).Resize(MaxNumberOfPulseCounts);
                string name = _statisticMetricItemInfos[i].Name;
                // Links each history to its metric name and starts its fill offset at 0, which
                // ResetAccumulationTable later relies on.
                _accumulationArrayTable[name] = _accumulationMetricsArray[i];
                _accumulationArrayTable[name + OFFSET_ACC] = 0;
            }

            // All calculation buffers are sized to the history cap, the largest count an
            // accumulation can reach.
            AllocSegment<float>(_metricsAccumulationCalcBuffer, MaxNumberOfPulseCounts).Resize(0);
            AllocSegment<float>(_metricsHistogramCalcBuffer, MaxNumberOfPulseCounts).Resize(0);
            AllocSegment<float>(_histogramTraceBuffer, MaxNumberOfPulseCounts).Resize(0);
            AllocSegment<float>(_trendVectorCopyBuffer, MaxNumberOfPulseCounts).Resize(0);
            // Capacity comes from MaxNumberOfHistogramBins, 490 with the constants above.
            AllocSegment<float>(_traceCalcHistogram, MaxNumberOfHistogramBins).Resize(0);
        }

        /// <summary>
        /// Pairs a metric name with a comparison flag. The list below builds every entry with the
        /// flag false.
        /// </summary>
        private struct StatisticMetricItemInfo
        {
            public readonly string Name;
            public readonly bool CompareByAbsoluteValue;

            public StatisticMetricItemInfo(string nameIn, bool compareByAbsoluteValueIn)
            {
                Name = nameIn;
                CompareByAbsoluteValue = compareByAbsoluteValueIn;
            }
        }

        /// <summary>
        /// Metrics that get statistics, histories, medians and modes. CalcStatistics skips any name
        /// DemodOutputData does not contain, so this list may name more metrics than a given demod
        /// produces.
        /// </summary>
        private StatisticMetricItemInfo[] _statisticMetricItemInfos =
            new[]
            {
                "pulseMetricRiseStartSampDblV",
                "pulseMetricRiseStopSampDblV",
                "pulseMetricFallStartSampDblV",
                "pulseMetricFallStopSampDblV",
                "pulseMetricOnStartSampDblV",
                "pulseMetricOffStartSampDblV",
                "pulseMetricTopStartSampDblV",
                "pulseMetricTopStopSampDblV",
                "pulseMetricTopLevelV",
                "pulseMetricBaseLevelV",
                "pulseMetricAmplitudeV",
                "pulseMetricOnLevelV",
                "pulseMetricPeakLevelV",
                "pulseMetricMeanLevelV",
                "pulseMetricPeakToAverageV",
                "pulseMetricDroopPctV",
                "pulseMetricDroopDbV",
                "pulseMetricDroopRateV",
                "pulseMetricDroopStartLevelV",
                "pulseMetricDroopStopLevelV",
                "pulseMetricOvershootPctV",
                "pulseMetricOvershootDbV",
                "pulseMetricRipplePctV",
                "pulseMetricRippleDbV",
                "pulseMetricRiseTimeV",
                "pulseMetricRiseEdgeTimeDblV",
                "pulseMetricFallTimeV",
                "pulseMetricFallEdgeTimeDblV",
                "pulseMetricPulseWidthV",
                "pulseMetricOffTimeV",
                "pulseMetricPriV",
                "pulseMetricPrfV",
                "pulseMetricDutyCycleV",
                "pulseMetricFreqMeanV",
                "pulseMetricFreqPulseToPulseDiffV",
                "pulseMetricFreqPkPkDevV",
                "pulseMetricFreqErrRmsV",
                "pulseMetricFreqErrMaxV",
                "pulseMetricFreqErrMaxLocV",
                "pulseMetricPhaseMeanV",
                "pulseMetricPhasePulseToPulseDiffV",
                "pulseMetricPhasePkPkDevV",
                "pulseMetricPhaseErrRmsV",
                "pulseMetricPhaseErrMaxV",
                "pulseMetricPhaseErrMaxLocV",
                "pulseMetricBestFitFmMeanV",
                "pulseMetricBestFitFmStartV",
                "pulseMetricBestFitFmStopV",
                "pulseMetricBestFitFmSlopeV",
                "pulseMetricBestFitFmPkPkDevV",
                "pulseMetricBestFitFmInlV",
                "pulseMetricBestFitFmStart2V",
                "pulseMetricBestFitFmStop2V",
                "pulseMetricBestFitFmSlope2V",
                "pulseMetricBestFitFmInl2V",
                "pulseMetricBestFitFmApexFreqV",
                "pulseMetricBestFitFmApexTimeOffsetV",
                "pulseMetricCodeV",
                "pulseMetricBitsDblV",
                "pulseMetricChipCountV",
                "pulseMetricChipOffsetSampV",
                "pulseMetricChipWidthSampV",
                "pulseMetricFmCurveFittingPolynomialCoefsV0",
                "pulseMetricFmCurveFittingPolynomialCoefsV1",
                "pulseMetricFmCurveFittingPolynomialCoefsV2",
                "pulseMetricFmCurveFittingPolynomialCoefsV3",
                "pulseMetricFmCurveFittingPolynomialCoefsV4",
                "pulseMetricFmCurveFittingPolynomialCoefsV5",
                "pulseMetricFmCurveFittingPolynomialCoefsV6",
                "pulseMetricFmCurveFittingPolynomialCoefsV7",
                "pulseMetricFmCurveFittingPolynomialCoefsV8",
                "pulseMetricFmCurveFittingPolynomialCoefsV9",
                "pulseMetricFmCurveFittingPolynomialCoefsV10",
                "pulseTimeSidelobePeakRhoV",
                "pulseTimeSidelobePeakSidelobeLevelDBV",
                "pulseTimeSidelobepeakSidelobeLocSecV",
                "pulseTimeSidelobeCompressRatioPctV",
                "pulseTimeSidelobeMainlobeWidthSecV",
                "pulseScoreV"
            }.Select(key=>new StatisticMetricItemInfo(key, false)).ToArray();

        /// <summary>
        /// This method will set up all algorithm related parameters of Bebop server MAC
        /// </summary>
        void SetupByHwSettings()
        {
            // Stores the sample interval and gives the handler the matching rate; an interval of
            // 1e-8 s gives 1e8 Hz.
            double sampleInterval = m_IQAcqHandler.SampleInterval;
            m_Variables["SampleInterval"].Value = sampleInterval;

            _bebopHandler.SamplingFrequency = 1 / sampleInterval;
            _bebopHandler.SetupDemod(DemodParameterData, true);

            // The handler's settling length must be read after SetupDemod, which is what fills
            // DemodHwSetupData.
            ActualHWSettlingLengthInSample = (int)_bebopHandler.DemodHwSetupData["hwsettlingLengthInSample"];
            double additionalSettlingTime = sampleInterval * ActualHWSettlingLengthInSample;
            // Moves the trigger earlier by half the settling time and lengthens the acquisition by
            // the whole of it. For example, 200 settling samples at 10 ns add 2 µs, starting 1 µs
            // earlier. This leaves half the settling samples on each side, which CalcRawTimeTrace
            // and the spectrum setup trim off.
            m_IQAcqHandler.TriggerDelay = TriggerDelay - additionalSettlingTime / 2;
            m_IQAcqHandler.AcquisitionTime += additionalSettlingTime;
        }
        #endregion

        #region private utility methods
        /// <summary>
        /// Length is the number of floats in the array, even for a complex vector, whose values
        /// take two floats each.
        /// </summary>
        public void SetVectorParameter(string name, float[] array, bool isReal = true)
        {
            DemodParameterData[name] = new Bebop.ManagedVector
            {
                Data = array,
                Length = array.Length,
                Type = isReal ? "Real" : "Complex",
            };
        }

        /// <summary>
        /// False when the name is missing, holds something other than a ManagedVector, or has a
        /// different Length.
        /// </summary>
        public bool CheckVectorLength(string name, int length)
        {
            Bebop.ManagedVector vector = DemodParameterData[name] as Bebop.ManagedVector;
            return vector != null && vector.Length == length;
        }

        /// <summary>
        /// This routine only allocate 0 length segment ot maintain structure usability at all time.
        /// </summary>
        public override void PrepareResources()
        {
            _iqRawData.Resize(0);
            // Clearing the tables stops results and parameters from an earlier enable being read
            // before the next run fills them.
            ClearBebopInterfaceTable();
        }

        /// <summary>
        /// this method need to make InterfaceTable existing - but not created.
        /// </summary>
        public override void ReleaseResources()
        {
            _iqRawData.Resize(0);
            ClearBebopInterfaceTable();

            _pulseTable.Clear();
            _longPulseTable.Clear();

            // Drops the recorded data so a later playback cannot replay a capture from before the
            // disable.
            _recordAndPlaybackHandler.InvalidateData();
        }

        private void ClearBebopInterfaceTable()
        {
            // The tables are cleared rather than replaced, so callers holding DemodOutputData or
            // the parameter tables keep seeing the same objects.
            DemodParameterData.Clear();
            DemodOutputData.Clear();
            SpectrumOutputData.Clear();
            SpectrumParameterData.Clear();
        }
        #endregion

        /// <summary>
        /// Picks one of four paths. Recording stores data and reports completion. Playback replays
        /// the current window from the recording. Gated capture records and then replays the whole
        /// gated record. Otherwise the base class performs a normal acquisition and
        /// ExecutePostAcqProcess handles its result.
        /// </summary>
        protected override void ExecuteTask()
        {
            Trace.WriteLineIf(Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceVerbose, "ExecuteTask", this.ToString());

            // The record and playback handler needs the current rate and data format before
            // recording or playing.
            _recordAndPlaybackHandler.SampleRate = 1.0 / SampleInterval;
            _recordAndPlaybackHandler.FastCaptureDataFormat = FastCaptureDataFormat;

            if (IsRecording)
            {
                _recordAndPlaybackHandler.Record();

                // After an abort, neither the acquisition results nor completion are reported.
                if (m_Aborted)
                {
                    return;
                }
                UpdateAcquisitionResults();
                NotifyComplete();
            }
            else if (IsPlaying)
            {
                // Saved so a later full-range analysis can return to this window.
                _previousPlaybackPosition = _recordAndPlaybackHandler.CurrentPosition;
                _recordAndPlaybackHandler.Play();

                m_Variables["ActualAcquisitionPoints"].Value = _recordAndPlaybackHandler.Data.Length / 2;//Reset the ActualAcquisitionPoints with number of used points

                // Played-back data comes from the recording, so no trigger interpolation time from
                // a previous live capture applies to it.
                m_IQAcqHandler.TriggerInterpolatorTime = 0;//Reset the interpolator time
                NotifyComplete();
            }
            else if (IsGatedCapture)
            {
                _recordAndPlaybackHandler.Record();

                if (m_Aborted)
                {
                    return;
                }
                UpdateAcquisitionResults();

                // Rewinds to the start and makes the window unbounded, so the Play that follows
                // loads the whole gated record.
                _recordAndPlaybackHandler.CurrentPosition = 0;
                _recordAndPlaybackHandler.WindowLength = double.MaxValue;
                _recordAndPlaybackHandler.Play();

                m_Variables["ActualAcquisitionPoints"].Value = _recordAndPlaybackHandler.Data.Length / 2;//Reset the ActualAcquisitionPoints with number of used points

                NotifyComplete();
            }
            else
            {
                base.ExecuteTask();
            }

            Trace.WriteLineIf(Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceVerbose, "ExecuteTask Completed",
                                              this.ToString());
        }

        /// <summary>
        /// Recording and gated capture already reported completion in ExecuteTask, so they return
        /// here. An insane or invalid acquisition also returns before copying, leaving _iqRawData
        /// as it was.
        /// </summary>
        protected override void ExecutePostAcqProcess()
        {
            if (m_Aborted || IsRecording || IsGatedCapture || !CheckIQAcquisitionSanity())
            {
                return;
            }

            UpdateAcquisitionResults();

            if (!IsAcquisitionResultsValid())
            {
                return;
            }

            _iqRawData.Resize(2 * ActualAcquisitionPoints);
            _iqRawData.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, 2 * ActualAcquisitionPoints);

            if (!m_Aborted)
            {
                NotifyComplete();
            }
        }

        /// <summary>
        /// Full-range analysis first walks the whole recording and then restores the normal window.
        /// Recording instead replays the current window into _iqRawData. Either way the raw trace,
        /// PDF, handler setup and demod then run on the window now in _iqRawData.
        /// </summary>
        public void CalculateResults()
        {
            if (IsFullRangeAnalysisEnabled)
            {
                ExecuteFullRangeAnalysis();
            }
            else if (IsRecording)
            {
                InitializeLongPulseTable();
                // Fresh table first, so the long-pulse results from an earlier recording are
                // cleared.
                _recordAndPlaybackHandler.Play();
                m_Variables["ActualAcquisitionPoints"].Value = _recordAndPlaybackHandler.Data.Length / 2;//Reset the ActualAcquisitionPoints with number of used points
            }

            CalcRawTimeTrace();
            CalcPdfTrace();
            SetupBebop();
            ProcessData();
        }

        /// <summary>
        /// Drops half the settling samples at each end and turns each I/Q pair into power, I² + Q²,
        /// converted in place to dBm. For example 10000 points with 200 settling samples give 9800
        /// values taken from points 100 to 9899.
        /// </summary>
        private void CalcRawTimeTrace()
        {
            int length = ActualAcquisitionPoints - ActualHWSettlingLengthInSample;
            if (length <= 0)
            {
                _traceDataRawTime.Resize(0);
                return;
            }

            int offset = ActualHWSettlingLengthInSample / 2;
            _traceDataRawTime.Resize(length);
            for (int i = 0; i < length; i++)
            {
                int index = offset + i;
                float real = _iqRawData[2 * index];
                float imag = _iqRawData[2 * index + 1];
                _traceDataRawTime[i] = real * real + imag * imag;
            }

            Utilities.TraceVoltsSqToDBm(_traceDataRawTime, _traceDataRawTime);
        }

        /// <summary>
        /// Bins linear magnitude, sqrt(I² + Q²), not the dBm values, over the same trimmed span as
        /// the raw trace, and adds the counts to those of earlier runs. A run is skipped when the
        /// raw trace is empty or when adding its length would overflow the long total.
        /// </summary>
        private void CalcPdfTrace()
        {
            int length = _traceDataRawTime.Length;
            if (length <= 0)
            {
                return;
            }

            if (PdfPointsCount > long.MaxValue - length)
            {
                return;
            }

            float binDelta = PdfXDelta;
            float offset = PdfXOffset;

            int settleOffset = ActualHWSettlingLengthInSample / 2;
            for (int i = 0; i < length; i++)
            {
                int index = settleOffset + i;
                float real = _iqRawData[2 * index];
                float imag = _iqRawData[2 * index + 1];
                float dataValue = (float)Math.Sqrt(real * real + imag * imag);

                // With offset 0 and delta 0.005, a magnitude of 0.0126 gives x = 2.52, which
                // rounds to bin 3. Values beyond the axis are clamped into the end bins, so they
                // still count toward the percentages.
                int binIndex = CalcHistogramBinIndex(binDelta, offset, dataValue);
                if (binIndex < 0)
                {
                    binIndex = 0;
                }
                if (binIndex >= NumOfPdfHistogramPoints)
                {
                    binIndex = NumOfPdfHistogramPoints - 1;
                }

                _traceDataPdfHistogram[binIndex] = _traceDataPdfHistogram[binIndex] + 1;
            }

            PdfPointsCount += length;
            // Percentages are over every sample binned since the last reset, so the trace sums to
            // 100.
            for (int index = 0; index < NumOfPdfHistogramPoints; index++)
            {
                _traceDataPdf[index] = (float)(_traceDataPdfHistogram[index] / PdfPointsCount * 100.0);
            }
        }

        /// <summary>
        /// Trigger delay is reduced by the interpolator time from the acquisition handler, which
        /// the playback path sets to 0.
        /// </summary>
        private void SetupBebop()
        {
            _bebopHandler.SamplingFrequency = 1 / SampleInterval;
            _bebopHandler.AcquisitionPoints = ActualAcquisitionPoints;
            _bebopHandler.PulseTrigDelay = TriggerDelay - m_IQAcqHandler.TriggerInterpolatorTime;

            _bebopHandler.IQData = _iqRawData;

            SetupBebopSegmentedCaptureParameters();
        }

        /// <summary>
        /// Verify the FastCapture is properly executed and returns the valid data filled arrays.
        /// Return False if any post this point of functionalities should be neglected, such as the trace datatransfer, time consuming computation
        /// and statistics updates.
        /// </summary>
        private bool CheckIQAcquisitionSanity()
        {
            bool isSane = true;
            if (m_IQAcqHandler == null)
            {
                AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler == null");
                isSane = false;
            }

            if ((m_IQAcqHandler.DataFloat == null) || (m_IQAcqHandler.DataFloat.Length == 0))
            {
                AssertUtil.DebugAssert(Name, false, "(m_IQAcqHandler.DataFloat == null) || (m_IQAcqHandler.DataFloat.Length == 0)");
                isSane = false;
            }

            return isSane;
        }

        /// <summary>
        /// Copies the acquisition handler's status and actual settings into m_Variables, including
        /// the point count that later steps use as ActualAcquisitionPoints.
        /// </summary>
        private void UpdateAcquisitionResults()
        {
            m_Variables["ErrorsAndWarnings"].Value = m_IQAcqHandler.ErrorsAndWarnings;
            m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;
            m_Variables["ActualIFBW"].Value = m_IQAcqHandler.ActualIFBw;
            m_Variables["SampleInterval"].Value = m_IQAcqHandler.SampleInterval;
            m_Variables["ActualAcqTime"].Value = m_IQAcqHandler.ActualAcqTime;
            m_Variables["ActualAcquisitionPoints"].Value = m_IQAcqHandler.ActualAcquisitionPoints;
        }

        private bool IsAcquisitionResultsValid()
        {
            bool isValid = true;

            // return here is ActualAcquisitionPoints is 0
            if (ActualAcquisitionPoints <= 0)
            {
                isValid = false;
            }

            // return here is ActualIFBW is an invalid number
            double SampFreq = 1.0 / SampleInterval;
            // For example, a SampleInterval of 1e-8 s gives a 100 MHz sample rate, so an
            // ActualIFBw of 120 MHz marks the result invalid.
            if (SampFreq < ActualIFBw)
            {
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Suppresses the completion event after an abort.
        /// </summary>
        private void NotifyComplete()
        {
            if (!m_Aborted)
            {
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Runs demod before statistics, because CalcStatistics and FillPulseTable read the vectors
        /// ExecuteDemod writes into DemodOutputData. An abort after the pulse table skips the
        /// spectrum stage.
        /// </summary>
        private void ProcessData()
        {
            if (m_Aborted)
            {
                return;
            }
            _bebopHandler.SetupDemod(DemodParameterData, true);
            _bebopHandler.ExecuteDemod(DemodOutputData, SpectrumOutputData);

            CalcStatistics();

            _pulseTable.Clear();
            FillPulseTable(_pulseTable);

            if (m_Aborted)
            {
                return;
            }

            // The spectrum step is told to skip half the settling samples, the same trim used for
            // the raw time trace.
            int numSettlingSamples = ActualHWSettlingLengthInSample / 2;
            SpectrumParameterData["numSettlingSamples"] = numSettlingSamples;
            _bebopHandler.SetupSpectrum(SpectrumParameterData);
            _bebopHandler.ExecuteSpectrum(SpectrumOutputData);
            CalcSpectrumResults();
            CalcFMSpectrumResults("MeasFmSpectrum");
            CalcFMSpectrumResults("RefFmSpectrum");
            CalcFMSpectrumResults("ErrFmSpectrum");
        }

        /// <summary>
        /// For each metric present, statistics for the latest run come first, then the accumulated
        /// ones, then the history. The accumulated pass updates Min, Max, Average and StdDev in
        /// _accumulationItemTable, which the mode and histogram ranges read next.
        /// </summary>
        private void CalcStatistics()
        {
            int numberOfItems = _statisticMetricItemInfos.Length;
            for (int i = 0; i < numberOfItems; i++)
            {
                string name = _statisticMetricItemInfos[i].Name;
                if (DemodOutputData.Contains(name))
                {
                    CalcStatisticsItem(name, false);
                    CalcStatisticsItem(name, true);
                    CalcExtraStatisticAccumulation(name);
                }
            }
        }

        private void CalcExtraStatisticAccumulation(string name)
        {
            int totalLength;
            // When the vector is empty, the history and calculation buffer stay as they were and
            // median and mode keep their last values.
            bool hasData = AppendCurrentDataToAccumlationArray(name, out totalLength);
            if (!hasData)
            {
                return;
            }

            CalcAccumulatedMedian(name, totalLength);
            CalcAccumulatedMode(name, totalLength);
        }

        /// <summary>
        /// Bins the accumulated values between the accumulated Min and Max and takes the fullest
        /// bin. The strict comparison makes the lowest index win a tie. With min 1.0, max 2.0 and
        /// 100 values there are 20 bins of width 1/19; if bin 5 is fullest, the mode is 5/19 + 1.0
        /// ≈ 1.263.
        /// </summary>
        private void CalcAccumulatedMode(string name, int totalLength)
        {
            if (totalLength <= 0)
            {
                return;
            }

            int numberOfBins;
            float binDelta;
            float binStart;
            bool isAutoRange = false;
            bool isMeanRemove = false;
            CalcMetricsHistogram(name, totalLength, _metricsAccumulationCalcBuffer, _metricsHistogramCalcBuffer,isAutoRange, isMeanRemove, out numberOfBins, out binDelta, out binStart);

            float maxBinValue = float.MinValue;
            int modeBinIndex = 0;
            for (int i = 0; i < numberOfBins; i++)
            {
                if (_metricsHistogramCalcBuffer[i] > maxBinValue)
                {
                    modeBinIndex = i;
                    maxBinValue = _metricsHistogramCalcBuffer[i];
                }
            }

            var minBinValue = (float)_accumulationItemTable[name + MIN];
            // binStart equals the accumulated Min here, because the range is not auto, so this is
            // the centre of the chosen bin.
            float mode = modeBinIndex * binDelta + minBinValue;
            DemodOutputData[name + MODE] = mode;
        }
        
        /// <summary>
        /// Rounds each value to its nearest bin centre, binStart + i * binDelta. A value equal to
        /// binEnd is forced into the last bin, which also keeps all-equal data, where binDelta is
        /// 0, in one bin. Values outside the bins are left out, but the divisor stays totalLength,
        /// so the bins then sum to less than 100 percent.
        /// </summary>
        private void CalcMetricsHistogram(string name, int totalLength, ArraySegmentEx<float> metricsBuffer, ArraySegmentEx<float> histogramBuffer, bool isAutoRange, bool isMeanRemove, out int numberOfBins, out float binDelta, out float binStart)
        {
            float binEnd;
            CalcHistogramBinParameters(name, totalLength, isAutoRange, isMeanRemove, out numberOfBins, out binDelta, out binStart, out binEnd);

            histogramBuffer.Resize(numberOfBins);
            histogramBuffer.Clear();

            int index = 0;
            int outOfBinCount = 0;
            for (int i = 0; i < totalLength; i++)
            {
                float sample = metricsBuffer[i];
                if (sample == binEnd)
                {
                    index = numberOfBins - 1;
                }
                else
                {
                    index = CalcHistogramBinIndex(binDelta, binStart, sample);
                }

                if (index < 0)
                {
                    outOfBinCount++;
                }
                else if (index >= numberOfBins)
                {
                    outOfBinCount++;
                }
                else
                {
                    histogramBuffer[index]++;
                }
            }

            for (int i = 0; i < numberOfBins; i++)
            {
                float binNum = histogramBuffer[i];
                histogramBuffer[i] = binNum / totalLength * 100.0f;
            }
        }

        /// <summary>
        /// Uses twice floor(sqrt(n)) bins, with at least one as the base, so n = 50 gives 14 bins
        /// of width (end - start) / 13, and n = 0 gives 2 bins. The first and last bin centres sit
        /// exactly on binStart and binEnd.
        /// </summary>
        private void CalcHistogramBinParameters(string name, int totalLength, bool isAutoRange, bool isMeanRemove, out int numberOfBins, out float binDelta, out float binStart, out float binEnd)
        {
            int estimateBins = (int)Math.Floor(Math.Sqrt(totalLength));
            if (estimateBins < 1)
            {
                estimateBins = 1;
            }

            numberOfBins = estimateBins * 2;
            CalcHistogramBinRange(name, isAutoRange, isMeanRemove, out binStart, out binEnd);
            binDelta = (binEnd - binStart) / (numberOfBins - 1);
        }

        /// <summary>
        /// Auto range spans two accumulated standard deviations either side of the mean, for
        /// example 4..6 for mean 5 and stddev 0.5. The mean is taken as 0 when the trend mean is
        /// removed, matching a trace centred on zero. Without auto range, the accumulated Min and
        /// Max bound the bins.
        /// </summary>
        private void CalcHistogramBinRange(string name, bool isAutoRange, bool isMeanRemove, out float binStart, out float binEnd)
        {
            if (isAutoRange)
            {
                float mean;
                if(isMeanRemove)
                {
                    mean = 0;
                }
                else
                {
                    mean = (float)_accumulationItemTable[name + AVERAGE];
                }
                var stdDev = (float)_accumulationItemTable[name + STDDEV];
                binStart = mean - 2 * stdDev;
                binEnd = mean + 2 * stdDev;
            }
            else
            {
                binStart = (float)_accumulationItemTable[name + MIN];
                binEnd = (float)_accumulationItemTable[name + MAX];
            }
        }

        /// <summary>
        /// Rounds half up to the nearest bin, because the fraction is measured from the floor. For
        /// example, sample 0.3 with offset 0 and delta 1 gives 0, 0.5 gives 1, and -0.3 gives floor
        /// -1 plus fraction 0.7, so bin 0.
        /// </summary>
        private int CalcHistogramBinIndex(float binDelta, float offset, float sample)
        {
            int index;

            var value = sample - offset;

            var x = value / binDelta;

            var xFloor = Math.Floor(x);
            var xdiff = x - xFloor;
            if (xdiff >= 0.5)
            {
                index = (int) xFloor + 1;
            }
            else
            {
                index = (int) xFloor;
            }

            return index;
        }

        /// <summary>
        /// Sorts the working copy in place over its live range and takes the middle value, or the
        /// mean of the two middle ones. For sorted [1, 2, 3, 4] the indices 1 and 2 give 2.5; for
        /// five values index 2 is used.
        /// </summary>
        private void CalcAccumulatedMedian(string name, int totalLength)
        {
            if (totalLength <= 0)
            {
                return;
            }

            float[] accumulatedValues = _metricsAccumulationCalcBuffer.InnerArray();
            int startIndex = _metricsAccumulationCalcBuffer.InnerLowerBound;
            // Sorting the calculation buffer leaves the rolling history in arrival order for the
            // trend trace.
            Array.Sort(accumulatedValues, startIndex, totalLength);
            bool isOddNumber = (totalLength % 2 == 1);
            int middleLowerIndex = startIndex + totalLength / 2;

            float median;
            if (isOddNumber)
            {
                median = accumulatedValues[middleLowerIndex];
            }
            else
            {
                median = (accumulatedValues[middleLowerIndex - 1] + accumulatedValues[middleLowerIndex]) / 2;
            }

            DemodOutputData[name + MEDIAN] = median;
        }

        /// <summary>
        /// Appends the run's non-NaN values to the metric's rolling history and keeps the newest
        /// MaxNumberOfPulseCounts of them. It then copies the live history into
        /// _metricsAccumulationCalcBuffer and records the new fill offset. It returns false when
        /// the run has no values.
        /// </summary>
        private bool AppendCurrentDataToAccumlationArray(string name, out int totalLength)
        {
            var vector = (Bebop.ManagedVector)DemodOutputData[name];
            var trendTraceAll = (ArraySegmentEx<float>)_accumulationArrayTable[name];
            var offset = (int)_accumulationArrayTable[name + OFFSET_ACC];

            var data = (float[])vector.Data;
            int length = data.Length;

            // Complex vectors carry two floats per value, which are joined into one double, so
            // their value count is half the array length.
            if (vector.Type == "Complex")
            {
                length = length / 2;
            }

            if (length < 1)
            {
                totalLength = offset;
                return false;
            }

            int validDataStartIndex = 0;
            // When the run alone has more values than the cap, copying starts where the last
            // MaxNumberOfPulseCounts valid values begin.
            if (length > MaxNumberOfPulseCounts)
            {
                validDataStartIndex = FindValidDataStartIndex(data, vector.Type, length, MaxNumberOfPulseCounts);
            }

            int newValidDataCount = CopyValidDataFromManagedVector(data, _trendVectorCopyBuffer, length, vector.Type, validDataStartIndex);

            if (newValidDataCount < MaxNumberOfPulseCounts)
            {
                totalLength = offset + newValidDataCount;
                if (totalLength <= MaxNumberOfPulseCounts)
                {
                    // memory enough
                    trendTraceAll.CopyFrom(_trendVectorCopyBuffer, 0, offset, newValidDataCount);
                }
                else
                {
                    // memory not engough
                    totalLength = MaxNumberOfPulseCounts;
                    // When old and new values overflow the cap, the oldest values are dropped.
                    // With cap 50000, offset 49990 and 30 new values, shiftLength is 20 and
                    // remainLength is 49970. Old values 20..49989 are parked after the new ones in
                    // the copy buffer, moved to the front of the history, and the 30 new values
                    // then fill slots 49970..49999.
                    int shiftLength = offset + newValidDataCount - MaxNumberOfPulseCounts;
                    int remainLength = offset - shiftLength;

                    _trendVectorCopyBuffer.CopyFrom(trendTraceAll, shiftLength, newValidDataCount, remainLength);
                    trendTraceAll.CopyFrom(_trendVectorCopyBuffer, newValidDataCount, 0, remainLength);
                    trendTraceAll.CopyFrom(_trendVectorCopyBuffer, 0, remainLength, newValidDataCount);
                }
            }
            else
            {
                // A run with at least the cap of valid values replaces the whole history with the
                // first MaxNumberOfPulseCounts of them.
                totalLength = MaxNumberOfPulseCounts;
                trendTraceAll.CopyFrom(_trendVectorCopyBuffer, 0, 0, totalLength);
            }

            _metricsAccumulationCalcBuffer.Resize(totalLength);
            trendTraceAll.CopyTo(_metricsAccumulationCalcBuffer, 0, 0, totalLength);
            _accumulationArrayTable[name + OFFSET_ACC] = totalLength;

            if (totalLength <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes values in order into the trace from index 0, skipping NaN, and returns how many
        /// were written. The trace must be long enough for every valid value from startIndex on.
        /// </summary>
        private int CopyValidDataFromManagedVector(float[] data, ArraySegmentEx<float> trace, int vectorLength, string vectorType, int startIndex)
        {
            int validDataCount = 0;
            for (int i = startIndex; i < vectorLength; i++)
            {
                float value = 0;
                if (vectorType == "Complex")
                {
                    value = (float)ConvertToDouble(data[2 * i], data[2 * i + 1]);
                }
                else
                {
                    value = data[i];
                }

                if (!float.IsNaN(value))
                {
                    trace[validDataCount++] = value;
                }
            }
            return validDataCount;
        }
        
        /// <summary>
        /// Walks backwards, counting non-NaN values, and returns the index where the count reaches
        /// maxLength. With 60000 valid values and a limit of 50000 it returns 10000. When fewer
        /// valid values exist it returns 0.
        /// </summary>
        private int FindValidDataStartIndex(float[] data, string vectorType, int vectorLangth, int maxLength)
        {
            int startIndex = 0;
            int validDataCount = 0;

            for (int j = vectorLangth - 1; j >= 0; j--)
            {
                float value = 0;
                if (vectorType == "Complex")
                {
                    value = (float)ConvertToDouble(data[2 * j], data[2 * j + 1]);
                }
                else
                {
                    value = data[j];
                }

                if (!float.IsNaN(value))
                {
                    validDataCount++;
                    if (validDataCount >= maxLength)
                    {
                        startIndex = j;
                        break;
                    }
                }
            }

            return startIndex;
        }

        /// <summary>
        /// Computes max, min, mean, RMS and sample stddev over the non-NaN values of one metric
        /// vector. For the per-run pass, min and max start from the extremes and the previous count
        /// is 0, so the stored average gets weight 0. For the accumulated pass, they resume from
        /// the stored Min, Max and TotalCount. An empty run writes NaN per-run results but leaves
        /// the accumulated results unchanged.
        /// </summary>
        private void CalcStatisticsItem(string name, bool isAccumulated)
        {
            var vector = (Bebop.ManagedVector)DemodOutputData[name];
            var data = (float[])vector.Data;
            int length = data.Length;

            if (vector.Type == "Complex")
            {
                length = length / 2;
            }

            if (length < 1)
            {
                if (!isAccumulated)
                {
                    StoreStaticsResult(isAccumulated, name, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, 0);
                }
                return;
            }

            float minValue = isAccumulated ? (float)_accumulationItemTable[name + MIN] : float.MaxValue;
            float maxValue = isAccumulated ? (float)_accumulationItemTable[name + MAX] : float.MinValue;
            double dataSummation = 0;
            double squaredSummation = 0;
            int count = 0;

            for (int i = 0; i < length; i++)
            {
                float value = 0;
                if (vector.Type == "Complex")
                {
                    value = (float)ConvertToDouble(data[2 * i], data[2 * i + 1]);
                }
                else
                {
                    value = data[i];
                }

                if (!float.IsNaN(value))
                {
                    if (minValue > value)
                    {
                        minValue = value;
                    }

                    if (maxValue < value)
                    {
                        maxValue = value;
                    }

                    dataSummation += value;
                    squaredSummation += value * value;
                    count++;
                }
            }

            if (count < 1)
            {
                if (!isAccumulated)
                {
                    StoreStaticsResult(isAccumulated, name, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, 0);
                }
                return;
            }

            // The total stops at int.MaxValue, and the previous count is then derived from it so
            // the two weights still add up to totalCount.
            int countPrev = isAccumulated ? (int)_accumulationItemTable[name + TotalCount] : 0;
            int totalCount = (countPrev + count < int.MaxValue) ? (countPrev + count) : int.MaxValue; // (with potential overflow)
            countPrev = totalCount - count; //(with potential overflow)

            var countPrevRatio = (double)countPrev / totalCount;
            float AveragePrev = (float)_accumulationItemTable[name + AVERAGE];
            double accuAverageProduct = AveragePrev * countPrevRatio;

            float squaredSumAveragePrev = (float)_accumulationItemTable[name + SquaredSumAverage];
            double accuSquaredSumAverageProduct = squaredSumAveragePrev * countPrevRatio;

            // Merges means by weight. With 3 earlier values averaging 2.0 and one new value 6, the
            // total is 4, the ratio is 0.75 and the average is 6/4 + 2.0 * 0.75 = 3.0. The mean of
            // squares is merged the same way and feeds RMS.
            double average = dataSummation / totalCount + accuAverageProduct;
            var squaredSumAverage = squaredSummation / totalCount + accuSquaredSumAverageProduct;

            double rms = Math.Sqrt(squaredSumAverage);

            bool isStdDevValid = (totalCount - 1 > 0);
            // Sample variance is n/(n-1) times |mean of squares - mean²|. For values 1 and 3 this
            // is 2 * |5 - 4| = 2, so stddev ≈ 1.414. A single value gives stddev 0.
            var variance = isStdDevValid ? (totalCount / (totalCount - 1d) * Math.Abs(squaredSumAverage - average * average)) : 0;
            var stdDev = isStdDevValid ? (Math.Sqrt(variance)) : 0;

            int newCount = isAccumulated ? totalCount : count;
            StoreStaticsResult(isAccumulated, name, maxValue, minValue, (float)average, (float)rms, (float)stdDev, newCount);

            if (isAccumulated)
            {
                // Stores only the accumulated pass's results, since those values carry into the
                // next run and into the histogram range.
                UpdateForNextAccumulation(name, maxValue, minValue, (float)average, (float)stdDev, (float)squaredSumAverage, totalCount);
            }
        }

        /// <summary>
        /// This is where the StdDev key that auto-range histograms read is written.
        /// </summary>
        private void UpdateForNextAccumulation(string name, float max, float min, float average, float stdDev, float squaredSumAverage, int totalCount)
        {
            _accumulationItemTable[name + MAX] = max;
            _accumulationItemTable[name + MIN] = min;
            _accumulationItemTable[name + AVERAGE] = average;
            _accumulationItemTable[name + STDDEV] = stdDev;
            _accumulationItemTable[name + SquaredSumAverage] = squaredSumAverage;
            _accumulationItemTable[name + TotalCount] = totalCount;
        }

        private void StoreStaticsResult(bool isAccumiulated, string name, float maxValue, float minValue, float averageValue, float rmsValue, float stdDevValue, int countValue)
        {
            if (!isAccumiulated)
            {
                DemodOutputData[name + MAX] = maxValue;
                DemodOutputData[name + MIN] = minValue;
                DemodOutputData[name + AVERAGE] = averageValue;
                DemodOutputData[name + RMS] = rmsValue;
                DemodOutputData[name + STDDEV] = stdDevValue;
                DemodOutputData[name + COUNT] = countValue;
            }
            else
            {
                DemodOutputData[name + MAX_ACC] = maxValue;
                DemodOutputData[name + MIN_ACC] = minValue;
                DemodOutputData[name + AVERAGE_ACC] = averageValue;
                DemodOutputData[name + RMS_ACC] = rmsValue;
                DemodOutputData[name + STDDEV_ACC] = stdDevValue;
                DemodOutputData[name + COUNT_ACC] = countValue;
            }
        }

        /// <summary>
        /// Interleaved float values (ie. real0, imag0, real1, imag1...) are read and 
        /// converted to a series of double values by byte conversion
        /// </summary>
        /// <param name="floatValues"></param>
        /// <returns></returns>
        public static IEnumerable<double> ReadAsDoubleValues(IEnumerable<float> floatValues)
        {
            bool isFirst = true;
            float[] segments = new float[2];
            foreach (float value in floatValues)
            {
                if (isFirst)
                {
                    segments[0] = value;
                }
                else
                {
                    segments[1] = value;
                    yield return ConvertToDouble(segments[0], segments[1]);
                }
                isFirst = !isFirst;
            }
        }

        /// <summary>
        /// Puts the four bytes of value1 and then the four of value2, each in BitConverter's
        /// platform byte order, into eight bytes and reads them back as one double.
        /// </summary>
        private static double ConvertToDouble(float value1, float value2)
        {
            var bytes = new byte[8];
            int i = 0;
            foreach (var x in BitConverter.GetBytes(value1))
            {
                bytes[i] = x;
                i++;
            }
            foreach (var y in BitConverter.GetBytes(value2))
            {
                bytes[i] = y;
                i++;
            }
            return BitConverter.ToDouble(bytes, 0);
        }

        /// <summary>
        /// This method is to map the name string to traceNumber of the spectrum byteBuffer 
        /// parameter string of AcquisitionSpectrum and Fm spectrum will need to agree 
        /// between measInteface UICommmands and Bebop restAPI
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private int SpectrumTraceIndex(string name)
        {
            var traceNumber = 0;
            if (name == "AcquisitionSpectrum")
            {
                traceNumber = 0;
            }
            if (name == "MeasFmSpectrum")
            {
                traceNumber = 1;
            }
            if (name == "RefFmSpectrum")
            {
                traceNumber = 2;
            }
            if (name == "ErrFmSpectrum")
            {
                traceNumber = 3;
            }
            return traceNumber;
        }


        /// <summary>
        /// Builds the shown acquisition spectrum from pwrSpectrumV by cutting the length by
        /// RatioSamplingFrequencyToBandwidth and swapping halves. For length0 = 1280, dataLength is
        /// 1000, halfLength 500 and indexFirst 780. Slots 0..499 get data[780..1279], slots
        /// 500..999 get data[0..499], and slot 1000 repeats data[780]. The result is converted to
        /// dBm in place.
        /// </summary>
        private void CalcSpectrumResults()
        {
            int traceNumber = SpectrumTraceIndex("AcquisitionSpectrum");

            var magSpectrum = (Bebop.ManagedVector)SpectrumOutputData["pwrSpectrumV"];
            var data = (ArraySegmentEx<float>)magSpectrum.Data;
            int length0 = data.Length;
            int dataLength = (int)(length0 / RatioSamplingFrequencyToBandwidth);
            int halfLength = dataLength / 2;

            var fftIndex = 0;

            _traceDataSpectrum[traceNumber].Resize(dataLength + 1); // Requirement: need one extra point to equal to SA's arrange lengths. This allow x-axis match.

            var indexFirst = (int)(length0 * 0.609375f);
            for (var i = 0; i < halfLength; i++)
            {
                _traceDataSpectrum[traceNumber][i] = data[indexFirst + i]; // freq axis
            }

            fftIndex = 0;
            for (var i = 0; i < halfLength; i++)
            {
                _traceDataSpectrum[traceNumber][halfLength + i] = data[fftIndex + i]; // freq axis
            }

            // Get middle value - needed for trace view
            var indexMiddle = indexFirst;
            _traceDataSpectrum[traceNumber][dataLength] = data[indexMiddle];

            // The conversion writes back into the same trace, so the slot holds dBm values from
            // here on.
            var peak = Utilities.TraceVoltsSqToDBm(_traceDataSpectrum[traceNumber], _traceDataSpectrum[traceNumber]);

            SpectrumOutputData["AcquisitionSpectrum"] = _traceDataSpectrum[traceNumber];

            var resBW3dB = (float)SpectrumOutputData["resBW3dB"]; // raw value before bsift, is base0
            SpectrumOutputData["resBW3dB"] = resBW3dB;
        }


        /// <summary>
        /// Shows at most the first fft length / 2 / 1.28 magnitudes, capped by the data length, so
        /// a pulseSpecFftLen of 4096 gives 1600 points. Each magnitude m becomes 20·log10(m) dB, so
        /// a zero magnitude gives negative infinity.
        /// </summary>
        private void CalcFMSpectrumResults(string spectrumName)
        {
            int traceNumber = SpectrumTraceIndex(spectrumName);
            var magSpectrum = (Bebop.ManagedVector)SpectrumOutputData["magSpectrumV" + spectrumName];
            var data = (ArraySegmentEx<float>)magSpectrum.Data;

            // Requires DemodParameterData to hold "pulseSpecFftLen" as a boxed int. A missing key
            // or another type makes the unboxing cast throw.
            int dataLength = Math.Min((int)((int)DemodParameterData["pulseSpecFftLen"] / 2 / RatioSamplingFrequencyToBandwidth),  data.Length);

            _traceDataSpectrum[traceNumber].Resize(dataLength);

            for (var i = 0; i < dataLength; i++)
            {
                _traceDataSpectrum[traceNumber][i] = 20 * (float)Math.Log10(data[i]);
            }

            SpectrumOutputData[spectrumName] = _traceDataSpectrum[traceNumber];
        }

        /// <summary>
        /// Fits a polynomial in sample index to the trace and subtracts the terms the flags select
        /// at each index. The constant, slope and quadratic terms all come from the single fit of
        /// the given order. When the fit is singular or the order is unsupported, the trace is left
        /// unchanged.
        /// </summary>
        private void CalcTrendTraceAdjustment(ArraySegmentEx<float> trace, int order)
        {
            int length = trace.Length;
            double[] result = PolynomialFit(order, trace, length);

            if (result == null)
            {
                return;
            }

            for (int i = 0; i < length; i++)
            {
                float delta = 0;
                if (IsTrendMeanRemoved)
                {
                    delta = (float)result[0];
                }
                if (IsTrendSlopeRemoved)
                {
                    delta += (float)result[1] * i;
                }
                if (IsTrendSecondOrderRemoved)
                {
                    delta += (float)result[2] * i * i;
                }
                trace[i] = trace[i] - delta;
            }
        }

        /// <summary>
        /// Returns -1 when no trend flag is set, which callers treat as no adjustment. Mean removal
        /// alone uses a first-order fit, and its constant term is what gets subtracted.
        /// </summary>
        private int GetPolynomialOrder()
        {
            int order = -1;

            if (IsTrendSecondOrderRemoved)
            {
                order = 2;
            }
            else if (IsTrendSlopeRemoved)
            {
                order = 1;
            }
            else if (IsTrendMeanRemoved)
            {
                order = 1;
            }

            return order;
        }

        /// <summary>
        /// Solves the least-squares normal equations, (XᵀX)⁻¹ Xᵀy, with x equal to the sample index
        /// 0..length-1, and returns the coefficients from constant upward. For example, three
        /// points and order 1 give XᵀX = [[3, 3], [3, 5]], since Σ1 = 3, Σk = 3 and Σk² = 5.
        /// </summary>
        private double[] PolynomialFit(int order, ArraySegmentEx<float> trace, int length)
        {
            if (IsDebugReadOn)
            {
                // In debug read mode the trace is resized and refilled from the file before
                // fitting, so the adjusted trace the caller sees holds the file data.
                length = DebugReadLength;
                trace.Resize(length);
                ReadVectorData(DebugReadFileName, trace, length);
            }
            var xPwrMatrix = XPoweredSeriesSquearedMatrix(order, length);
            double[][] invXpwrMat;
            var success = false;
            if(order==2)
            {
                success = InvertMatrix3x3(xPwrMatrix, out invXpwrMat);                
            }
            else if(order==1)
            {
                success = InvertMatrix2x2(xPwrMatrix, out invXpwrMat);                
            }
            else
            {
                return null;
            }

            if (!success)
            {
                return null;
            }

            var xyPwrMatrix = XYPoweredSeriesSquaredMatrix(trace, order);

            double[] result;
            MultiplyMatrix(order, invXpwrMat, xyPwrMatrix, out result);
            return result;
        }

        /// <summary>
        /// Multiplies an (order+1)-square matrix by a vector of the same dimension into a new
        /// array.
        /// </summary>
        private void MultiplyMatrix(int order, double[][] a, double[] b, out double[] c)
        {
            var dimension = order + 1;
            c = new double[dimension];
            for (var i = 0; i < dimension; i++)
            {
                c[i] = 0;
                for (var j = 0; j < dimension; j++)
                {
                    c[i] = c[i] + a[i][j] * b[j];
                }
            }
        }

        /// <summary>
        /// Entry [i][j] is the sum of k^(i+j) over k = 0..length-1, so the constant entry [0][0]
        /// equals length. The work grows with the square of the dimension times length.
        /// </summary>
        private double[][] XPoweredSeriesSquearedMatrix(int order, int length)
        {
            
            var dimension = order+1;
            var m = SquareMatrix(dimension);
            for (var i = 0; i < dimension; i++)
            {
                for (var j = 0; j < dimension; j++)
                {
                    m[i][j] = 0;
                    var power = i + j;
                    for (var k = 0; k < length; k++)
                    {
                        var value = PoweredTerm(power, k);
                        m[i][j] = m[i][j] + value;
                    }
                }
            }

            return m;
        }

        /// <summary>
        /// Integer powers by repeated multiplication. Power 0 returns 1 even when x is 0, which
        /// supplies the constant term at index 0.
        /// </summary>
        private double PoweredTerm(int termOrder, double x)
        {
            double product = 1;
            for (var i = 0; i < termOrder; ++i)
            {
                product *= x;
            }
            return product;
        }

        private double[][] SquareMatrix(int dimension)
        {
            var matrix = new double[dimension][];
            for (var i = 0; i < dimension; i++)
            {
                matrix[i] = new double[dimension];
            }
            return matrix;
        }

        /// <summary>
        /// Entry i is the sum of j^i * y[j] over the whole trace, the Xᵀy side of the normal
        /// equations.
        /// </summary>
        private double[] XYPoweredSeriesSquaredMatrix(ArraySegmentEx<float> y, int order)
        {
            int dimension = order + 1;
            int len = y.Length;
            var m = new double[dimension];
            for (var i = 0; i < dimension; i++)
            {
                m[i] = 0;
                for (var j = 0; j < len; j++)
                {
                    var pwr = PoweredTerm(i, j);
                    var val = pwr * y[j];
                    m[i] = m[i] + val;
                }
            }

            return m;;
        }

        /// <summary>
        /// Inverts by adjugate over determinant. A determinant whose magnitude is below
        /// double.Epsilon, the smallest positive double, counts as singular and returns false,
        /// leaving invA all zeros.
        /// </summary>
        private bool InvertMatrix3x3(double[][] a, out double[][] invA)
        {
            invA = SquareMatrix(3);
            var det = (a[0][0] * a[1][1] * a[2][2])
                      + (a[1][0] * a[2][1] * a[0][2])
                      + (a[2][0] * a[0][1] * a[1][2])
                      - (a[0][0] * a[2][1] * a[1][2])
                      - (a[2][0] * a[1][1] * a[0][2])
                      - (a[1][0] * a[0][1] * a[2][2]);
            if (Math.Abs(det) < double.Epsilon)
            {
                return false;
            }
            invA[0][0] = (a[1][1] * a[2][2] - a[1][2] * a[2][1]) / det;
            invA[0][1] = (a[0][2] * a[2][1] - a[0][1] * a[2][2]) / det;
            invA[0][2] = (a[0][1] * a[1][2] - a[0][2] * a[1][1]) / det;

            invA[1][0] = (a[1][2] * a[2][0] - a[1][0] * a[2][2]) / det;
            invA[1][1] = (a[0][0] * a[2][2] - a[0][2] * a[2][0]) / det;
            invA[1][2] = (a[0][2] * a[1][0] - a[0][0] * a[1][2]) / det;

            invA[2][0] = (a[1][0] * a[2][1] - a[1][1] * a[2][0]) / det;
            invA[2][1] = (a[0][1] * a[2][0] - a[0][0] * a[2][1]) / det;
            invA[2][2] = (a[0][0] * a[1][1] - a[0][1] * a[1][0]) / det;
            return true;
        }

        /// <summary>
        /// For [[3, 3], [3, 5]] the determinant is 6, so the inverse is [[5/6, -0.5], [-0.5, 0.5]].
        /// </summary>
        private bool InvertMatrix2x2(double[][] a, out double[][] invA)
        {
            invA = SquareMatrix(2);
            var det = a[0][0] * a[1][1] - a[0][1] * a[1][0];
            if (Math.Abs(det) < double.Epsilon)
            {
                return false;
            }
            invA[0][0] = a[1][1]/det;
            invA[0][1] = -a[0][1]/det;
            invA[1][0] = -a[1][0] / det;
            invA[1][1] = a[0][0] / det;

            return true;
        }

        #region IMac interface updateDataTraces
        /// <summary>
        /// Returns null when the key is missing, does not hold a ManagedVector, or its Data is not
        /// a T.
        /// </summary>
        public T GetOutputVectorData<T>(string key) where T : class
        {
            var v = DemodOutputData[key] as Bebop.ManagedVector;
            if (v == null)
            {
                return null;
            }
            return v.Data as T;
        }

        /// <summary>
        /// Wraps the trace in a new vector on each call; an index outside
        /// 0..MaxNumberOfDemodTraces-1 gives null.
        /// </summary>
        public object GetDemodOutputVector(int index)
        {
            if ((0 <= index) && (index < MaxNumberOfDemodTraces))
            {
                var vector = new Bebop.ManagedVector();
                vector.Data = _traceDataDemod[index];
                return vector;
            }
            return null;
        }
        #endregion

        #region histogram Interface methods
        /// <summary>
        /// With no accumulated values the target becomes a single NaN point; otherwise it gets the
        /// newest history values after any trend removal.
        /// </summary>
        public void GetTrendTrace(string name, ArraySegmentEx<float> targetTrace)
        {
            if (!IsAccumulatedItemsValid(name))
            {
                SetInvalidTrace(targetTrace);
                return;
            }

            GetAdjustedTrendTrace(name, targetTrace);
        }

        /// <summary>
        /// Reads the accumulated TotalCount, which ResetAccumulationItems sets to 0 and the
        /// accumulated statistics pass raises.
        /// </summary>
        private bool IsAccumulatedItemsValid(string name)
        {
            return (int)_accumulationItemTable[name + TotalCount] > 0;
        }

        private static void SetInvalidTrace(ArraySegmentEx<float> targetTrace)
        {
            targetTrace.Resize(1);
            targetTrace[0] = float.NaN;
        }

        /// <summary>
        /// On no data the bin outputs are 0, while GetHistogramBinParameters reports NaN in the
        /// same case.
        /// </summary>
        public void GetHistogramTrace(string name, ArraySegmentEx<float> targetTrace, out int numberOfBins, out float binStart, out float binDelta)
        {
            if (!IsAccumulatedItemsValid(name))
            {
                SetInvalidTrace(targetTrace);

                binStart = 0;
                binDelta = 0;
                numberOfBins = 0;
                return;
            }

            GetAdjustedTrendTrace(name, _histogramTraceBuffer);
            var totalLength = _histogramTraceBuffer.Length;
            // The histogram uses the trend trace after any mean, slope or curvature removal, so it
            // matches the trend view. The bin count comes from the number of values shown.
            CalcMetricsHistogram(name, totalLength, _histogramTraceBuffer, targetTrace, IsHistogramAutoRange, IsTrendMeanRemoved,out numberOfBins, out binDelta, out binStart);
        }

        /// <summary>
        /// Gives only the bin start and width without building the histogram. It uses the same
        /// range rules as GetHistogramTrace, from the current auto-range and mean-removal flags.
        /// </summary>
        public void GetHistogramBinParameters(string name,out float binStart, out float binDelta)
        {
            if (!IsAccumulatedItemsValid(name))
            {
                binStart = float.NaN;
                binDelta = float.NaN;
                return;
            }

            // This is sized from the same shown count GetHistogramTrace uses, so both report the
            // same bin layout.
            var totalLength = Math.Min((int)_accumulationArrayTable[name + OFFSET_ACC], TrendBufferLength);
            int numberOfBins;
            float binEnd;
            CalcHistogramBinParameters(name, totalLength, IsHistogramAutoRange, IsTrendMeanRemoved, out numberOfBins, out binDelta, out binStart, out binEnd);
        }



        /// <summary>
        /// Copies the newest values from the history: all of them when fewer than TrendBufferLength
        /// exist, otherwise the last TrendBufferLength, so offset 50000 and a length of 1000 copy
        /// indices 49000..49999. It then applies any trend removal and returns the fill offset.
        /// </summary>
        private int GetAdjustedTrendTrace(string name, ArraySegmentEx<float> targetTrace)
        {
            var trendTraceAll = (ArraySegmentEx<float>)_accumulationArrayTable[name];
            var offset = (int)_accumulationArrayTable[name + OFFSET_ACC];
            if (offset < TrendBufferLength)
            {
                targetTrace.Resize(offset);
                trendTraceAll.CopyTo(targetTrace, 0, 0, offset);
            }
            else
            {
                targetTrace.Resize(TrendBufferLength);
                trendTraceAll.CopyTo(targetTrace, offset - TrendBufferLength, 0, TrendBufferLength);
            }

            int order = GetPolynomialOrder();
            if (order > 0)
            {
                CalcTrendTraceAdjustment(targetTrace, order);
            }
            return offset;
        }
        #endregion histogram Interface methods

        /// <summary>
        /// Stops recording or playback first, then the base task, then any running demod in
        /// _bebopHandler.
        /// </summary>
        protected override void AbortTask()
        {
            Trace.WriteLineIf(Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceInfo, "AbortTask", "PulseAnalysis");

            _recordAndPlaybackHandler.Abort();
            
            base.AbortTask();
            if (_bebopHandler != null)
            {
                _bebopHandler.Abort();
            }
        }

        #region for debug purpose only
        /// <summary>
        /// Writes the handler's parameters and input signal to debug files. A failure raises a
        /// debug assertion instead of an exception.
        /// </summary>
        public void StoreBebopParams(String filePath)
        {
            // save debug files
            try
            {
                BebopDebug.StoreBebopParams(_bebopHandler, filePath);
                BebopDebug.StoreBebopInputSignal(_bebopHandler, filePath);
            }
            catch (Exception ex)
            {
                AssertUtil.DebugAssert("PulseAnalysis::StoreBebopParams", false, ex.Message, ex.StackTrace);
            }
        }

        public void StoreBebopOutputs(String filePath)
        {
            // save debug files
            try
            {
                BebopDebug.StoreBebopOutputs(_bebopHandler, filePath);
            }
            catch (Exception ex)
            {
                AssertUtil.DebugAssert("PulseAnalysis::StoreBebopOutputs", false, ex.Message, ex.StackTrace);
            }
        }

        public void StoreBebopAdhXml(String filename)
        {
            try
            {
                BebopDebug.StoreAdhXml(_bebopHandler, filename, null, null);
            }
            catch (Exception ex)
            {
                AssertUtil.DebugAssert("PulseAnalysis::StoreBebopAdhXml", false, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// This method is to dump upstream Fast-Capture IQ data or out of Pulse Analysis Trend Trace, Raw Time Trace buffer to file for debug purpose
        /// </summary>
        /// <param name="floatArray"></param>
        /// <param name="length"></param>
        /// <param name="pathAndName"></param>
        private void DumpDataArrayFloat(ArraySegmentEx<float> floatArray, int length, string pathAndName)
        {
            try
            {
                var myFile = new FileInfo(pathAndName);
                var sw = myFile.CreateText();

                for (int index = length, i = 0; i < index; i++)
                {
                    sw.WriteLine(floatArray[i].ToString());
                }

                sw.Close();
            }
            catch (Exception ex)
            {
                AssertUtil.DebugAssert("PulseAnalysis::DumpDataArrayFloat", false, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Parses numbers split by spaces, tabs, line breaks or commas, filling vectorData from
        /// index 0 and stopping after length values. A missing file returns at once and leaves the
        /// data as it was. Single.Parse follows the current culture's number format, and a parse
        /// error ends the read with a debug assertion.
        /// </summary>
        private void ReadVectorData(string pathAndName, ArraySegmentEx<float> vectorData, int length)
        {
            if (!File.Exists(pathAndName))
            {
                return;
            }

            try
            {
                var sr = new StreamReader(pathAndName);
                char[] delimiterChars = { ' ', '\t', '\r', '\n', ',' };

                int index = 0;
                bool isContinue = true;
                while (isContinue)
                {
                    string str1 = sr.ReadLine();
                    if (str1 == null)
                    {
                        break;
                    }
                    string[] words = str1.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string s in words)
                    {
                        vectorData[index++] = Single.Parse(s);
                        if (index >= length)
                        {
                            isContinue = false;
                            break;
                        }
                    }
                }
                sr.Close();
            }
            catch (Exception ex)
            {
                AssertUtil.DebugAssert("PulseAnalysis::ReadVectorData", false, ex.Message, ex.StackTrace);
            }
        }

        #endregion for debug purpose only

        /// <summary>
        /// Keys used for pulse tables. This set differs from the statistics list: it adds
        /// pulseMetricModulationV and lacks the sample-position metrics such as
        /// pulseMetricRiseStartSampDblV.
        /// </summary>
        private IEnumerable<string> GetAllMetricKeys()
        {
            return new[]
            {
                "pulseMetricModulationV",
                "pulseMetricCodeV",
                "pulseMetricChipCountV",
                "pulseMetricBitsDblV",
                "pulseMetricChipWidthSampV",
                "pulseMetricChipOffsetSampV",
                "pulseMetricTopLevelV",
                "pulseMetricBaseLevelV",
                "pulseMetricAmplitudeV",
                "pulseMetricOnLevelV",
                "pulseMetricPeakLevelV",
                "pulseMetricMeanLevelV",
                "pulseMetricPeakToAverageV",
                "pulseMetricDroopPctV",
                "pulseMetricDroopDbV",
                "pulseMetricDroopRateV",
                "pulseMetricDroopStartLevelV",
                "pulseMetricDroopStopLevelV",
                "pulseMetricOvershootPctV",
                "pulseMetricOvershootDbV",
                "pulseMetricRipplePctV",
                "pulseMetricRippleDbV",
                "pulseMetricRiseTimeV",
                "pulseMetricRiseEdgeTimeDblV",
                "pulseMetricFallTimeV",
                "pulseMetricFallEdgeTimeDblV",
                "pulseMetricPulseWidthV",
                "pulseMetricOffTimeV",
                "pulseMetricPriV",
                "pulseMetricPrfV",
                "pulseMetricDutyCycleV",
                "pulseMetricFreqMeanV",
                "pulseMetricFreqPulseToPulseDiffV",
                "pulseMetricFreqPkPkDevV",
                "pulseMetricFreqErrRmsV",
                "pulseMetricFreqErrMaxV",
                "pulseMetricFreqErrMaxLocV",
                "pulseMetricPhaseMeanV",
                "pulseMetricPhasePulseToPulseDiffV",
                "pulseMetricPhasePkPkDevV",
                "pulseMetricPhaseErrRmsV",
                "pulseMetricPhaseErrMaxV",
                "pulseMetricPhaseErrMaxLocV",
                "pulseMetricBestFitFmMeanV",
                "pulseMetricBestFitFmStartV",
                "pulseMetricBestFitFmStopV",
                "pulseMetricBestFitFmStart2V",
                "pulseMetricBestFitFmStop2V",
                "pulseMetricBestFitFmPkPkDevV",
                "pulseMetricBestFitFmSlopeV",
                "pulseMetricBestFitFmSlope2V",
                "pulseMetricBestFitFmInlV",
                "pulseMetricBestFitFmInl2V",
                "pulseMetricBestFitFmApexFreqV",
                "pulseMetricBestFitFmApexTimeOffsetV",
                "pulseMetricFmCurveFittingPolynomialCoefsV0",
                "pulseMetricFmCurveFittingPolynomialCoefsV1",
                "pulseMetricFmCurveFittingPolynomialCoefsV2",
                "pulseMetricFmCurveFittingPolynomialCoefsV3",
                "pulseMetricFmCurveFittingPolynomialCoefsV4",
                "pulseMetricFmCurveFittingPolynomialCoefsV5",
                "pulseMetricFmCurveFittingPolynomialCoefsV6",
                "pulseMetricFmCurveFittingPolynomialCoefsV7",
                "pulseMetricFmCurveFittingPolynomialCoefsV8",
                "pulseMetricFmCurveFittingPolynomialCoefsV9",
                "pulseMetricFmCurveFittingPolynomialCoefsV10",
                "pulseTimeSidelobePeakRhoV",
                "pulseTimeSidelobePeakSidelobeLevelDBV",
                "pulseTimeSidelobepeakSidelobeLocSecV",
                "pulseTimeSidelobeCompressRatioPctV",
                "pulseTimeSidelobeMainlobeWidthSecV",
                "pulseScoreV"
            };
        }

        /// <summary>
        /// Level, shape and timing keys that full-range analysis merges when
        /// IsAllMetricsFullRangeAnalysisEnabled is false.
        /// </summary>
        private static IEnumerable<string> GetSummaryMetricKeys()
        {
            return new[]
            {
                "pulseMetricTopLevelV",
                "pulseMetricBaseLevelV",
                "pulseMetricAmplitudeV",
                "pulseMetricOnLevelV",
                "pulseMetricPeakLevelV",
                "pulseMetricMeanLevelV",
                "pulseMetricPeakToAverageV",
                "pulseMetricDroopPctV",
                "pulseMetricDroopDbV",
                "pulseMetricDroopRateV",
                "pulseMetricDroopStartLevelV",
                "pulseMetricDroopStopLevelV",
                "pulseMetricOvershootPctV",
                "pulseMetricOvershootDbV",
                "pulseMetricRipplePctV",
                "pulseMetricRippleDbV",
                "pulseMetricRiseTimeV",
                "pulseMetricRiseEdgeTimeDblV",
                "pulseMetricFallTimeV",
                "pulseMetricFallEdgeTimeDblV",
                "pulseMetricPulseWidthV",
                "pulseMetricOffTimeV",
                "pulseMetricPriV",
                "pulseMetricPrfV",
                "pulseMetricDutyCycleV"
            };
        }

        /// <summary>
        /// Returns the four settings that RestoreBebopFromFullRangeAnalysis puts back. It points
        /// the handler at the recorded data with no trigger delay and turns on the two fast
        /// algorithms. The detected-pulse limit becomes ten times MaxNumberOfPulseCounts, that is
        /// 500000.
        /// </summary>
        private void SetupBebopForFullRangeAnalysis(out object previousExtraSamples, out object previousTimeReference, out object previousIsPulseCountLimited, out object previousPulseCountLimit)
        {
            previousExtraSamples = DemodParameterData["pulseResultTraceExtraStartStopSamples"];
            previousTimeReference = DemodParameterData["pulseTimeStartReportSel"];
            previousIsPulseCountLimited = DemodParameterData["pulseDetectMaxLimitFlag"];
            previousPulseCountLimit = DemodParameterData["pulseDetectMaxLimitCount"];
            _bebopHandler.SamplingFrequency = 1 / SampleInterval;
            _bebopHandler.PulseTrigDelay = 0;
            _bebopHandler.IQData = _recordAndPlaybackHandler.Data;

            DemodParameterData["pulseResultTraceExtraStartStopSamples"] = 0;
            DemodParameterData["pulseTimeStartReportSel"] = 1;
            DemodParameterData["pulseUseFastArcTanAlgorithm"] = true;
            DemodParameterData["pulseUseFastFmFilteringAlgorithm"] = true;
            if (!IsAllMetricsFullRangeAnalysisEnabled)
            {
                DemodParameterData["pulseSyncFlowRunTypeSel"] = 1;
            }
            DemodParameterData["pulseDetectMaxLimitFlag"] = true;
            DemodParameterData["pulseDetectMaxLimitCount"] = MaxNumberOfPulseCounts * 10;

            //Set pulseDeinterleaveEmitterEnabled to false so that deinterleave emitter is disabled
            DemodParameterData["pulseDeinterleaveEmitterEnabled"] = 0;
        }

        /// <summary>
        /// Saves the window length and stop point, then opens playback over the whole recording so
        /// each Play loads a full block from the chosen position.
        /// </summary>
        private void SetupRecordAndPlaybackHandlerForFullRangeAnalysis(out double previousWindowLength, out double previousPlaybackStop)
        {
            previousWindowLength = _recordAndPlaybackHandler.WindowLength;
            previousPlaybackStop = _recordAndPlaybackHandler.PlaybackStop;
            _recordAndPlaybackHandler.WindowLength = double.MaxValue;
            _recordAndPlaybackHandler.PlaybackStop = _recordAndPlaybackHandler.RecordLength;
        }

        #region Modulation analysis over the record length
        /// <summary>
        /// Raised from ReportFullRangeAnalysisProgress after ProgressPercentage changes, on the
        /// thread running the analysis.
        /// </summary>
        public event EventHandler ProgressChanged;

        /// <summary>
        /// Walks the recording block by block. Each pass plays at the current position, runs the
        /// demod, builds a pulse table, merges it into _longPulseTable and picks the next position,
        /// until that position is NaN or the task is aborted. The changed settings are restored in
        /// reverse groups afterwards.
        /// </summary>
        private void ExecuteFullRangeAnalysis()
        {
            InitializeLongPulseTable();

            //Save Demod DelpseInterleave parameters
            object previousDeinterleaveEmitterEnabled;
            SaveDemodDeinterleaveParameters(out previousDeinterleaveEmitterEnabled);
            
            object previousExtraSamples;
            object previousTimeReference;
            object previousIsPulseCountLimited;
            object previousPulseCountLimit;
            SetupBebopForFullRangeAnalysis(out previousExtraSamples, out previousTimeReference, out previousIsPulseCountLimited, out previousPulseCountLimit);
            double previousWindowLength;
            double previousPlaybackStop;
            SetupRecordAndPlaybackHandlerForFullRangeAnalysis(out previousWindowLength, out previousPlaybackStop);

            #region Calculate data and then find the position of the next analysis block
            double currentPosition = 0;
            int segmentIndex = 0;
            ReportFullRangeAnalysisProgress(segmentIndex, currentPosition);

            while (!double.IsNaN(currentPosition) && !m_Aborted)
            {
                PlayIQDataForFullRangeAnalysis(currentPosition);
                int acquisitionPoints = _recordAndPlaybackHandler.Data.Length / 2;
                RunBebopForFullRangeAnalysis(acquisitionPoints);

                var playbackPulseTable = new Dictionary<string, List<float>>();
                // Non-gated pulse times are shifted by the block's position so they line up with
                // the recording; gated tables get an offset of 0.
                FillPulseTable(playbackPulseTable, IsGatedCapture ? 0 : currentPosition);

                AppendDemodResults(playbackPulseTable);

                currentPosition = GetFullRangeAnalysisNextPosition(ref segmentIndex, acquisitionPoints, currentPosition, playbackPulseTable);

                ReportFullRangeAnalysisProgress(segmentIndex, currentPosition);
            }
            #endregion

            #region Restore settings
            RestoreBebopFromFullRangeAnalysis(previousExtraSamples, previousTimeReference, previousIsPulseCountLimited, previousPulseCountLimit);
            // Replays the window saved in ExecuteTask, so _iqRawData again holds the normal view
            // when CalculateResults continues with the raw time trace.
            RestoreRecordAndPlaybackHandlerFromFullRangeAnalysis(previousWindowLength, previousPlaybackStop);

            //restore the saved demodulation deinterleave parameters configurations
            RestoreDemodDeinterleaveParameters(previousDeinterleaveEmitterEnabled);
            #endregion
        }

        private void RestoreDemodDeinterleaveParameters(object previousDeinterleaveEmitterEnabled)
        {
            DemodParameterData["pulseDeinterleaveEmitterEnabled"] = previousDeinterleaveEmitterEnabled;
        }

        private void SaveDemodDeinterleaveParameters(out object previousDeinterleaveEmitterEnabled)
        {
            previousDeinterleaveEmitterEnabled = DemodParameterData["pulseDeinterleaveEmitterEnabled"];
        }

        private void PlayIQDataForFullRangeAnalysis(double currentPosition)
        {
            _recordAndPlaybackHandler.CurrentPosition = currentPosition;
            _recordAndPlaybackHandler.Play();
        }

        private void RunBebopForFullRangeAnalysis(int acquisitionPoints)
        {
            SetupBebopSegmentedCaptureParameters();

            _bebopHandler.AcquisitionPoints = acquisitionPoints;
            // The false flag passed to SetupDemod differs from the normal ProcessData path, which
            // passes true.
            _bebopHandler.SetupDemod(DemodParameterData, false);
            _bebopHandler.ExecuteDemod(DemodOutputData, SpectrumOutputData);
        }

        /// <summary>
        /// Finds where the block's first rise edge matches an existing entry within 1e-6, then
        /// overwrites from there and appends the rest. The same index is used for every metric key.
        /// For example, long rise edges [1.0, 2.0, 3.0] and a block with [3.0000004, 4.0] give
        /// index 2, which overwrites the third entry and appends 4.0.
        /// </summary>
        private void AppendDemodResults(Dictionary<string, List<float>> playbackPulseTable)
        {
            var position = playbackPulseTable["pulseMetricRiseEdgeTimeDblV"];
            if (position.Count > 0)
            {
                int index = FindPulseIndex(_longPulseTable["pulseMetricRiseEdgeTimeDblV"], position[0], 1e-6);

                foreach (var metricKey in IsAllMetricsFullRangeAnalysisEnabled ? GetAllMetricKeys() : GetSummaryMetricKeys())
                {
                    var accumulatedTable = _longPulseTable[metricKey];
                    var playbackList = playbackPulseTable[metricKey];
                    for (var j = 0; j < playbackList.Count; j++)
                    {
                        int k = j + index;
                        if (k < accumulatedTable.Count)
                        {
                            accumulatedTable[k] = playbackList[j];
                        }
                        else
                        {
                            accumulatedTable.Add(playbackList[j]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the next block's start time, or NaN to end the walk. The walk ends once
        /// 10,000,000 pulses are stored.
        /// </summary>
        private double GetFullRangeAnalysisNextPosition(ref int segmentIndex, int acquisitionPoints, double currentPosition, Dictionary<string, List<float>> playbackPulseTable)
        {
            // make sure the list does not exceed maximum
            if (_longPulseTable["pulseMetricRiseEdgeTimeDblV"].Count >= 10000000)
            {
                return double.NaN;
            }

            // In gated mode a current position that is already one of the played segment starts
            // ends the walk. Otherwise segmentIndex advances by the segments played, minus one
            // when more than one was played, and the next start is that gate's trigger time.
            if (IsGatedCapture)
            {
                if (_recordAndPlaybackHandler.SegmentStartTime.Contains(_recordAndPlaybackHandler.CurrentPosition))
                {
                    //Exit from the analysis as Current Position is already played/analysed
                    return double.NaN;
                }
                else
                {
                    int numberOfPulseAnalyzed = _recordAndPlaybackHandler.SegmentStartTime.Length;
                    segmentIndex += numberOfPulseAnalyzed;
                    if (numberOfPulseAnalyzed > 1)
                    {
                        segmentIndex--;
                    }
                    return _recordAndPlaybackHandler.GateInfo[segmentIndex].TriggerTime * SampleInterval;
                }
            }
            else
            {
                // Non-gated blocks follow back to back; the walk ends once the next block would
                // reach within 1e-6 s of the record end.
                double increment = acquisitionPoints * SampleInterval;
                if (currentPosition + increment >= RecordLength - 1e-6)
                {
                    return double.NaN;
                }
                double nextPosition = currentPosition + increment;

                var riseEdgeList = playbackPulseTable["pulseMetricRiseEdgeTimeDblV"];
                if (riseEdgeList.Count > 0)
                {
                    var lastPulseRiseEdge = riseEdgeList[riseEdgeList.Count - 1];
                    // Restarts at the last pulse's rise edge minus the settling time when that is
                    // after the current start, so a pulse cut off at the block end is analysed
                    // whole next time. AppendDemodResults then overwrites its earlier entry. For
                    // example, a block from 0 to 1 ms whose last rise edge is at 0.9 ms, with 2 µs
                    // of settling, restarts at 0.898 ms.
                    var nextStartPosition = lastPulseRiseEdge - ActualHWSettlingLengthInSample*SampleInterval;
                    if (nextStartPosition > currentPosition)
                    {
                        nextPosition = nextStartPosition;
                    }
                }
                return nextPosition;
            }
        }

        /// <summary>
        /// Puts back the four saved settings, removes the fast-algorithm flags and sets
        /// pulseSyncFlowRunTypeSel to 0.
        /// </summary>
        private void RestoreBebopFromFullRangeAnalysis(object previousExtraSamples, object previousTimeReference, object previousIsPulseCountLimited, object previousPulseCountLimit)
        {
            DemodParameterData["pulseResultTraceExtraStartStopSamples"] = previousExtraSamples;
            DemodParameterData["pulseTimeStartReportSel"] = previousTimeReference;
            DemodParameterData["pulseDetectMaxLimitFlag"] = previousIsPulseCountLimited;
            DemodParameterData["pulseDetectMaxLimitCount"] = previousPulseCountLimit;

            DemodParameterData.Remove("pulseUseFastArcTanAlgorithm");
            DemodParameterData.Remove("pulseUseFastFmFilteringAlgorithm");
            DemodParameterData["pulseSyncFlowRunTypeSel"] = 0;
        }

        private void RestoreRecordAndPlaybackHandlerFromFullRangeAnalysis(double previousWindowLength, double previousPlaybackStop)
        {
            _recordAndPlaybackHandler.CurrentPosition = _previousPlaybackPosition;
            _recordAndPlaybackHandler.WindowLength = previousWindowLength;
            _recordAndPlaybackHandler.PlaybackStop = previousPlaybackStop;
            _recordAndPlaybackHandler.Play();
            m_Variables["ActualAcquisitionPoints"].Value = _recordAndPlaybackHandler.Data.Length / 2;//Reset the ActualAcquisitionPoints with number of used points
        }

        /// <summary>
        /// Gated progress is segments done over gate count. A NaN position reports 100. Otherwise
        /// it is position over record duration, so 0.5 s of a 2 s record reports 25.
        /// </summary>
        private void ReportFullRangeAnalysisProgress(int segmentIndex, double currentPosition)
        {
            double progress;
            if (IsGatedCapture)
            {
                progress = (double)segmentIndex / _recordAndPlaybackHandler.GateInfo.Length;
            }
            else if (double.IsNaN(currentPosition))
            {
                progress = 1;
            }
            else
            {
                progress = currentPosition / (_recordAndPlaybackHandler.RecordPoints * SampleInterval);
            }
            ProgressPercentage = progress * 100;
            if (ProgressChanged != null)
            {
                ProgressChanged(this, EventArgs.Empty);
            }
        }

        //assume list is sorted already
        private static int FindPulseIndex(List<float> list, double time, double tolerance)

        {
            // Scans from the newest entry, since the overlap is at the end, and stops once entries
            // fall below time - tolerance. Returning Count means no match, so the block is
            // appended.
            for (var i = list.Count - 1; i >= 0; i--)
            {
                if (time - tolerance <= list[i] && list[i] <= time + tolerance)
                {
                    return i;
                }
                if (list[i] < time - tolerance)
                {
                    break;
                }
            }
            return list.Count;
        }
        #endregion

        #region fill pulse table for upstream during playback
        /// <summary>
        /// Adds one list per key from GetAllMetricKeys, so the table must not already hold those
        /// keys, or Dictionary.Add throws; callers pass a cleared or new table. With no detected
        /// pulses every list is empty.
        /// </summary>
        private void FillPulseTable(Dictionary<string, List<float>> table, double timeOffset = 0)
        {
            bool isNoData = (int)DemodOutputData["pulseAcqDetectedPulseCount"] == 0;
            foreach (var key in GetAllMetricKeys())
            {
                IEnumerable<float> list;
                if (isNoData)
                {
                    list = Enumerable.Empty<float>();
                }
                else if ((key == "pulseMetricRiseEdgeTimeDblV") || (key == "pulseMetricFallEdgeTimeDblV"))
                {
                    // Edge times arrive as doubles split across float pairs. They are joined back,
                    // shifted by timeOffset and then stored as floats.
                    list = (from value in ReadAsDoubleValues(GetOutputVectorData<float[]>(key))
                            select (float)(value + timeOffset));
                }
                else
                {
                    list = GetOutputVectorData<float[]>(key);
                }
                table.Add(key, new List<float>(list));
            }
        }
        #endregion

        #region fill pulse table for final result
        private void InitializeLongPulseTable()
        {
            InitializeTable(_longPulseTable, GetAllMetricKeys());
        }

        /// <summary>
        /// Clears existing lists instead of replacing them, so references to a list stay valid
        /// across resets.
        /// </summary>
        private void InitializeTable(Dictionary<string, List<float>> table, IEnumerable<string> keys)
        {
            foreach (var key in keys)
            {
                if (table.ContainsKey(key))
                {
                    table[key].Clear();
                }
                else
                {
                    table.Add(key, new List<float>());
                }
            }
        }
        #endregion

        public void ReadAllData(Action<float, float> action)
        {
            long remainingSamples;
            if (IsGatedCapture)
            {
                if (GateInfo.Any() == false)
                {
                    return;
                }
                remainingSamples = GateInfo.Last().EndSample + 1;
            }
            else
            {
                remainingSamples = _recordAndPlaybackHandler.RecordPoints;
            }

            long currentSample = 0;
            while (remainingSamples > 0)
            {
                int samplesToRead = (int)Math.Min(remainingSamples, _iqRawData.MaxLength / 2);
                _recordAndPlaybackHandler.PlaybackBlockSize = samplesToRead;
                _recordAndPlaybackHandler.PlaybackOffset = currentSample;
                _recordAndPlaybackHandler.Play();

                for (int i = 0, length = _iqRawData.Length / 2; i < length; i++)
                {
                    action(_iqRawData[2 * i], _iqRawData[2 * i + 1]);
                }

                currentSample += samplesToRead;
                remainingSamples -= samplesToRead;
            }

            _recordAndPlaybackHandler.PlaybackBlockSize = null;
            _recordAndPlaybackHandler.PlaybackOffset = null;
            _recordAndPlaybackHandler.Play(); // Restore _iqRawData
            m_Variables["ActualAcquisitionPoints"].Value = _recordAndPlaybackHandler.Data.Length / 2;//Reset the ActualAcquisitionPoints with number of used points
        }

        /// <summary>
        /// Passes segment starts and sizes to the handler only for a gated capture whose handler
        /// has both. Otherwise both arrays are null, which clears any earlier segment setup.
        /// </summary>
        private void SetupBebopSegmentedCaptureParameters()
        {
            double[] segmentStartArray = null;
            int[] segmentSizeArray = null;

            if (IsGatedCapture && 
                _recordAndPlaybackHandler.SegmentStartTime != null && 
                _recordAndPlaybackHandler.SegmentLength != null)
            {
                segmentStartArray = _recordAndPlaybackHandler.SegmentStartTime;
                segmentSizeArray = _recordAndPlaybackHandler.SegmentLength;
            }

            _bebopHandler.SegmentStartArray = segmentStartArray;
            _bebopHandler.SegmentSizeArray = segmentSizeArray;
        }
    }
}
