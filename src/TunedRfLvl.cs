/*
 * Runs a tuned RF level measurement as a state machine over repeated IQ acquisitions: ExecuteTask
 * picks a setup from MeasMode, the acquisition runs, and ExecutePostAcqProcess hands the data to
 * ProcessResults, which computes a level, updates MeasMode and usually configures and executes the
 * next acquisition itself. The usual path goes Search (range level and attenuation), Switching
 * (noise floor and the two switching levels), then Stable averaging. Side paths lead into Snr
 * (range 3 noise and level), Cal23 (the same signal measured in two ranges to derive CalFactor2 or
 * CalFactor3) and CalFactor1. Search measurements take power from the mean of I²+Q², while the
 * other measurement types integrate FFT band power around a peak and retune the centre frequency
 * through the TunedFreqNeeded event. Noise, SNR, previous level, running sums and per-acquisition
 * arrays live in fields shared across these steps, and the remeasure flags decide which step comes
 * next.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;


using ARRAYS = Agilent.Common.MemoryManager;
using BACKUSDSP = Agilent.SA.BackusDsp;
using MATFRAMEWORK = Agilent.SA.Instrument.Shared;
using SATYPES = Agilent.SA.Types;
using SAUTILS = Agilent.SA.Utils;
using SAINTERFACES = Agilent.SA.InstInterfaces;
using SADSP = Agilent.SA.Dsp;
using SA_FFT = Agilent.SA.MAC.FFT;
using PHYSENUMS = Agilent.SA.MAC.PhysicsEnums;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Builds on MacIQMeasBase and uses its m_IQAcqHandler, m_Variables, m_Aborted and task hooks;
    /// the steps below all reconfigure that single handler, so a setting left by one step carries
    /// into the next unless that step overwrites it.
    /// </summary>
    public class TunedRfLvl : MacIQMeasBase
    {
        internal const int MAX_ACQ_POINTS = 8388608;
        /// <summary>
        /// Lower bound CalcPower applies to a power before taking its logarithm, so a zero or
        /// negative input still gives a finite dBm value instead of negative infinity or NaN.
        /// </summary>
        internal const double DEF_EPSILON = 1.7378E-54;
        /// <summary>
        /// Window and FFT lengths in points, handed to the FFT conductor on every DoFft call.
        /// </summary>
        internal const int WINDOW_LENGTH  = 256;
        internal const int FFT_LENGTH     = 1024;
        /// <summary>
        /// Used as 1 in several roles: times 1E3 it gives the 1 kHz IF bandwidth of the noise
        /// acquisitions, it is the seconds-per-acquisition divisor when SetupTrflStableAvgMeas
        /// counts acquisitions, the IF bandwidth of the forced narrow case, and the divisor in
        /// CalcBandPower.
        /// </summary>
        internal const double NOISE_BW    = 1.0;
        /// <summary>
        /// Number of FFT noise traces peak-averaged in the non-Search noise steps (Switching and
        /// Snr) before the highest bin of the average is taken as the noise level.
        /// </summary>
        internal const int TTRFL_NOISE_AVER_NUMBER  = 20;
        /// <summary>
        /// Number of FFT band-power readings averaged for the range 3 SNR level in the Switching
        /// measurement; CalcTrflAverageTime also uses it as the minimum sample count.
        /// </summary>
        internal const int TTRFL_RANGE3_AVER_NUMBER = 25;
        /// <summary>
        /// Number of retune-and-measure passes making up each stable reading in the non-Search
        /// branch; the band powers of those passes are averaged into one level.
        /// </summary>
        internal const int TTRFL_TUNING_LOOP_NUMBER = 3;


        #region PrivateMembers

        /// <summary>
        /// Filled by SetupPmIsolation or by the CalFactor1 branch of the Stable step, and compared
        /// by RestoreDcCouplingState so the input is only reconfigured when the coupling actually
        /// differs.
        /// </summary>
        private bool _savedDcCoupledState;      // To restore DC-Coupling state for Power Meter Isolation
        /// <summary>
        /// Linear (10^(dBm/10)) sum and count behind AveragePower; GetStableLvlAvgLevel adds to
        /// them and ResetAverageLevel zeroes both whenever the range, the signal or a calibration
        /// changes.
        /// </summary>
        private double _stableLevelSum;         // For level averaging
        private double _stableLevelCount;       // For level averaging
        // Trfl Range Cal
        private SATYPES.TunedRfLvlRangeCalMode _trflRangeCalMode;
        /// <summary>
        /// Paired tables indexed by the integer value of _trflRangeCalMode: the entry in
        /// _trflCalCurrentRange is the range where Cal23 takes its first reading, and the entry at
        /// the same index in _trflCalNewRange is the range it switches to for the second, giving
        /// the pairs 1→2, 2→3, 2→1 and 3→2.
        /// </summary>
        private int[] _trflCalCurrentRange = new int[] { 1, 2, 2, 3 };
        private int[] _trflCalNewRange     = new int[] { 2, 3, 1, 2 };
        /// <summary>
        /// Cal23 stores the first-range reading in _level1 and the second-range reading in _level2;
        /// their difference becomes CalFactor2 or CalFactor3.
        /// </summary>
        private double _level1;                 // For range calibration
        private double _level2;                 // For range calibration

        // For TTRF SNR meas
        private bool _needRemeasNoise;
        /// <summary>
        /// While _needRemeasNoise or _needRemeasSnr is set, SetupStableAvgMeas in range 3 takes a
        /// detour through the Snr step to measure the noise floor and then the signal level before
        /// stable averaging starts.
        /// </summary>
        private bool _needRemeasSnr;
        /// <summary>
        /// Noise floor kept in two forms: the linear value feeds GetNoiseSubtractedSnr, and the dBm
        /// value feeds the SNR, the switching levels and the floor in CalcTrflAvgSnrAndLevel.
        /// </summary>
        private double _noiseInWatt;
        private double _noiseIndBm;
        /// <summary>
        /// SNR in dB used to choose averaging time, acquisition counts and stability thresholds; a
        /// finished multiple-acquisition run replaces it with the measured average SNR.
        /// </summary>
        private double _snr;
        /// <summary>
        /// Last accepted level in dBm; NaN means there is no reference yet, in which case
        /// IsLevelWithinThreshold accepts any reading.
        /// </summary>
        private double _previousLevel;
        /// <summary>
        /// Stability threshold in dB, recomputed by IsLevelWithinThreshold on each call; two
        /// successive levels must differ by no more than this to count as stable.
        /// </summary>
        private double _stableThreshold;
        // For Stable Avg Meas
        private double[] _avgPwrArray;
        /// <summary>
        /// Per-acquisition linear level and SNR values for multiple-acquisition averaging, sized to
        /// the planned count and set to null by UpdateLevelAndSnrArray when the signal moves.
        /// </summary>
        private double[] _snrArray;
        /// <summary>
        /// _multipleAcqNumber is the planned count and _multipleAcqCount the number of accepted
        /// level acquisitions in a Search multiple-acquisition run.
        /// </summary>
        private int _multipleAcqNumber;
        private int _multipleAcqCount;
        /// <summary>
        /// Noise in dBm measured at the start of a multiple-acquisition run; NaN means the noise
        /// acquisition still has to be made before the level acquisitions.
        /// </summary>
        private double _multipleAcqNoise;
        /// <summary>
        /// Centre frequency, IF bandwidth and per-acquisition time used for the level acquisitions
        /// of a multiple-acquisition run, chosen by SetupTrflStableAvgMeas.
        /// </summary>
        private double _multipleAcqCf;
        private double _multipleAcqIfBw;
        private double _multipleAcqTime;
        /// <summary>
        /// Set only in the range 3, Rbw &lt;= 10 Hz, SNR &lt;= 10 dB case, where it lets
        /// GetTrflStableThreshold accept a 30 dB step below 43 dB SNR.
        /// </summary>
        private bool _force1HzIfBw;             // Only used in TRFL stable average meas
        /// <summary>
        /// True while a stable-average run is in progress; ProcessResults routes the acquisition
        /// through its stable-average block only while it is set, and clears it when the run
        /// finishes, switches range or restarts.
        /// </summary>
        private bool _isStableAverageMeas;
        /// <summary>
        /// Whether the current Search stable run is one acquisition or a series of acquisitions.
        /// </summary>
        private SATYPES.TunedRfLvlStableAvgMeas _stableAvgMeas;
        /// <summary>
        /// True when the stable run belongs to range calibration; in the Search branch this skips
        /// both the range-switch and the stability checks.
        /// </summary>
        private bool _isRangeCal;
        /// <summary>
        /// MeasMode saved before range 3 takes its detour through the Snr step, restored once the
        /// SNR level has been measured.
        /// </summary>
        private SATYPES.TunedRfLvlMeasMode _origMeasMode;
        /// <summary>
        /// Gain in dB of the preamp chosen for the current range, added to the level in
        /// UpdateSigHighStatus.
        /// </summary>
        private double _preampGain;
        /// <summary>
        /// Set by UpdateRange3PaAndRange2Att from the Search level; while false, GetPreampMode
        /// keeps the preamp off even in range 3.
        /// </summary>
        private bool _range3PreampMode;

        // FFT
        private SA_FFT.FftConductor _fftConductor;
        /// <summary>
        /// The FFT conductor turns IQ data into a windowed spectrum, and the results conductor
        /// converts that spectrum into the linear and log magnitude-squared traces that DoFft
        /// publishes.
        /// </summary>
        private SA_FFT.FftResultsConductor _fftResultsConductor;

        // For Tracking TRFL
        private int _trackingTrfNoiseAvgCount;
        /// <summary>
        /// Counters for the non-Search steps: noise traces averaged, range 3 level readings taken,
        /// retune passes within the current reading, planned stable readings and accepted stable
        /// readings.
        /// </summary>
        private int _trackingTrfRange3AvgCount;
        private int _trackingTrfMultipleAcqTuningCount;
        private int _trackingTrfMultipleAcqNumber;
        private int _trackingTrfMultipleAcqCount;
        /// <summary>
        /// FFT bin spacing in Hz, set by CalcBandPower from Span and the trace length, then read by
        /// FindTrackingPeakFreq and by the SNR bandwidth correction.
        /// </summary>
        private double _fftBinWidth;
        /// <summary>
        /// Linear band powers: 25 range 3 readings for the SNR level, and one per retune pass for
        /// the current stable reading.
        /// </summary>
        private double[] _range3LvlArray;
        private double[] _bandPwrArray;

        /// <summary>
        /// CfOffsetFreq as it was when the task was set up; the non-Search branch restores it after
        /// retuning whenever a stable run is abandoned.
        /// </summary>
        private double _uiCfOffsetFreq;
        #endregion

        #region Events

        /// <summary>
        /// This event is fired when SA range is calculated.
        /// </summary>
        public event EventHandler SaRangeLevelReady;

        /// <summary>
        /// This event is fired when switching noise and SA range are calculated.
        /// </summary>
        public event EventHandler SwitchingLevelReady;

        /// <summary>
        /// This event is fired when ever Cal Factor changes (Not twice Isolation mode).
        /// </summary>
        public event EventHandler CalFactorChanged;

        /// <summary>
        /// This event is fired if Cal Factor 1 is needed.
        /// </summary>
        public event EventHandler CalFactor1Needed;

        /// <summary>
        /// This event is fired when range was changed.
        /// </summary>
        public event EventHandler RangeSwitched;
        
        /// <summary>
        /// This event is fired when automatic range calilbration starts.
        /// </summary>
        public event EventHandler AutoRangeCal;

        /// <summary>
        /// This event is fired when signal high status changes.
        /// </summary>
        public event EventHandler SignalHighChanged;

        /// <summary>
        /// This event is fired when remaining time changes.
        /// </summary>
        public event EventHandler RemainingTimeChanged;

        /// <summary>
        /// This event is fired when signal is not stable (Changes more than threshold).
        /// </summary>
        public event EventHandler SignalUnstable;

        /// <summary>
        /// This event is fired when tuned frequency is needed.
        /// </summary>
        public event EventHandler TunedFreqNeeded;

        /// <summary>
        /// This event is fired when preamp is changed.
        /// </summary>
        public event EventHandler PreampChanged;

        #endregion

        #region PublicProperties

        /// <summary>
        /// Sets measurement title (Search, Switching, Stable, Cal1, Cal2, Cal3, RelPwrRef, RelPwrCmp or LvlTrk).
        /// </summary>
        [Category("Trfl Parameters")]
        public SATYPES.TunedRfLvlMeas CurrentMeasurement { get; set; }

        /// <summary>
        /// Gets or sets the current measurement step.
        /// </summary>
        [Category("Trfl Parameters")]
        public SATYPES.TunedRfLvlMeasMode MeasMode { get; set; }

        /// <summary>
        /// Gets or Sets RF Input Ranging on/off.
        /// </summary>
        [Category("Trfl Parameters")]
        public bool RfInputRanging { get; set; }

        /// <summary>
        /// Sets noise offset frequency.
        /// </summary>
        [Category("Trfl Parameters")]
        public double NoiseOffsetFreq { get; set; }
        
        /// <summary>
        /// Gets or sets Center Frequency Reference Marker Offset Frequency.
        /// </summary>
        [Category("Trfl Parameters")]
        public double CfOffsetFreq { get; set; }

        /// <summary>
        /// Gets or Sets Center Frequency Reference Marker Offset Frequency for High Accuracy measurement.
        /// </summary>
        [Category("Trfl Parameters")]
        public double MultipleAcqNoiseOffsetFreq { get; set; }

        /// <summary>
        /// Gets or Sets averaging time for the level average.
        /// </summary>
        [Category("Trfl Parameters")]
        public double AverageTime { get; set; }
        
        /// <summary>
        /// Gets or sets tuned input range.
        /// </summary>
        [Category("Trfl Parameters")]
        public int TunedRange { get; set; }

        /// <summary>
        /// Gets or Sets threshold for stable level average.
        /// </summary>
        [Category("Trfl Parameters")]
        public double SnrThreshold { get; set; }

        /// <summary>
        /// Gets or Sets Range2Attenuation.
        /// </summary>
        [Category("Trfl Parameters")]
        public double Range2Attenuation { get; set; }

        /// <summary>
        /// Gets or Sets window margin.
        /// </summary>
        [Category("Trfl Parameters")]
        public double WindowMargin { get; set; }

        /// <summary>
        /// Gets or Sets Sensor Insertion Loss.
        /// </summary>
        [Category("Trfl Parameters")]
        public double SensorInsertionLoss { get; set; }

        /// <summary>
        /// Gets or Sets Accuracy mode (High/Normal).
        /// </summary>
        [Category("Trfl Parameters")]
        public SATYPES.NormalHigh AccuracyMode { get; set; }

        /// <summary>
        /// Gets or Sets Preamp Mode.
        /// </summary>
        [Category("Trfl Parameters")]
        public PHYSENUMS.PreAmpMode PreampMode { get; set; }

        /// <summary>
        /// Cleared by ResetParams, and by a Search instability in range 1 with no CalFactor1; while
        /// it is false, CalFactor1 is NaN, the range is 1 and the scale is log, the Stable step
        /// moves on to the CalFactor1 step.
        /// </summary>
        [Category("Trfl Parameters")]
        public bool PwrMtrReadDone { get; set; }

        /// <summary>
        /// Sets Log or Lin measurement type.
        /// </summary>
        [Category("Trfl Parameters")]
        public SATYPES.FmtAmplitudeType MeasurementMode { get; set; }

        /// <summary>
        /// Gets or sets Range 1 Attenuation.
        /// </summary>
        [Category("Trfl Parameters")]
        public double Range1Attenuation { get; set; }

        /// <summary>
        /// Gets or sets Trfl Remaining Time.
        /// </summary>
        [Category("Trfl Parameters")]
        public double RemainingTime { get; set; }

        /// <summary>
        /// Sets Auto Range Switching ON/OFF.
        /// </summary>
        [Category("Trfl Parameters")]
        public bool AutoRangeSwitching { get; set; }

        /// <summary>
        /// Sets Range Hold Switching ON/OFF.
        /// </summary>
        [Category("Trfl Parameters")]
        public bool RangeHold { get; set; }

        /// <summary>
        /// Manual calibration to one of the following change occurred.
        /// SaRangeLevel, SwitchingLevel1, SwitchingLevel2,
        /// CalFactor1, CalFactor2, and CalFactor3.
        /// OR
        /// Required to be performed whenever amplitude calibrator is re-measured.
        /// </summary>
        [Category("Trfl Parameters")]
        public bool ManualCalibrate { get; set; }

        /// <summary>
        /// Gets or sets Span
        /// </summary>
        [Category("Trfl Parameters")]
        public double Span { get; set; }

        /// <summary>
        /// Gets or sets Rbw
        /// </summary>
        [Category("Trfl Parameters")]
        public double Rbw { get; set; }

        /// <summary>
        /// Gets or sets Integ Bw
        /// </summary>
        [Category("Trfl Parameters")]
        public double IntegBw { get; set; }

        /// <summary>
        /// Get or sets tuned freq
        /// </summary>
        [Category("Trfl Parameters")]
        public double TunedFreq { get; set; }

        /// <summary>
        /// Gets or sets whether an adjustment of the center frequency offset is pending
        /// </summary>
        [Category("Trfl Parameters")]
        public bool CfOffsetFreqPendingAdjust { get; set; }

        #endregion

        #region Acq And FFT Results

        /// <summary>
        /// Interleaved I/Q floats, two per point; ProcessResults copies the handler data into it,
        /// and DoFft replaces it with the handler's ExDataFloat segment.
        /// </summary>
        [Category("Trfl Results")]
        public ARRAYS.ArraySegmentEx<float> IqAcqData { get; set; }

        /// <summary>
        /// Log magnitude-squared FFT trace from the last DoFft; the noise steps copy it or
        /// peak-average it into FftAverageData.
        /// </summary>
        [Category("Trfl Results")]
        public ARRAYS.ArraySegmentEx<float> FftDataInMagSqLog { get; set; }

        /// <summary>
        /// Peak-average of the noise traces; its highest bin is used directly as the noise level in
        /// dBm.
        /// </summary>
        [Category("Trfl Results")]
        public ARRAYS.ArraySegmentEx<float> FftAverageData { get; set; }

        /// <summary>
        /// Linear magnitude-squared FFT trace, searched by FindPeakIndex and integrated by
        /// CalcBandPower.
        /// </summary>
        [Category("Trfl Results")]
        public ARRAYS.ArraySegmentEx<float> FftDataInMagSq { get; set; }

        #endregion // Acq And FFT Results

        #region Res

        /// <summary>
        /// Gets Average Power
        /// </summary>
        [Category("Trfl Results")]
        public double AveragePower { get; set; }

        /// <summary>
        /// Gets SA Range Level
        /// </summary>
        [Category("Trfl Results")]
        public double SaRangeLevel { get; set; }

        /// <summary>
        /// Gets switching level 1
        /// </summary>
        [Category("Trfl Results")]
        public double SwitchingLevel1 { get; set; }

        /// <summary>
        /// Gets switching level 2
        /// </summary>
        [Category("Trfl Results")]
        public double SwitchingLevel2 { get; set; }

        /// <summary>
        /// Gets SignalHigh Status
        /// </summary>
        [Category("Trfl Results")]
        public bool SignalHigh { get; set; }

        /// <summary>
        /// Pending CF2 and CF3 recal status
        /// </summary>
        [Category("Trfl Results")]
        public bool PendingCf2AndCf3Recal { get; set; }

        /// <summary>
        /// Gets or Sets Cal Factor 1
        /// </summary>
        [Category("Trfl Results")]
        public double CalFactor1 { get; set; }

        /// <summary>
        /// Gets or Sets Cal Factor 2
        /// </summary>
        [Category("Trfl Results")]
        public double CalFactor2 { get; set; }

        /// <summary>
        /// Gets or Sets Cal Factor 3
        /// </summary>
        [Category("Trfl Results")]
        public double CalFactor3 { get; set; }

        /// <summary>
        /// Gets or Sets SNR measured value
        /// </summary>
        [Category("Trfl Results")]
        public double SnrMeasured { get; set; }

        /// <summary>
        /// Gets RF Tuned Level (= Ref Lvl - Att + Preamp)
        /// </summary>
        [Category("Trfl Results")]
        public double RfTunedLevel { get; set; }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Sets up the base, the four data segments and both FFT helpers, then marks the
        /// measurement enabled; the FFT helpers are created only here, so DoFft and the resource
        /// methods rely on Initialize having run.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);
            InitializeArrays();

            var arrayManagerMac = GetArrayManagerMac<float>();

            _fftConductor = new SA_FFT.FftConductor();
            _fftConductor.AddParentArrayManagerObserver(ArrayManagerObserver);
            // The results conductor shares the float array manager and is capped at the platform's
            // maximum IQ point count.
            _fftResultsConductor = new SA_FFT.FftResultsConductor(arrayManagerMac, SAUTILS.IoUtils.MaxIQPoints);
            m_Enabled = true;
        }

        /// <summary>
        /// Each segment is taken from the array manager only if not yet assigned, sized for
        /// MAX_ACQ_POINTS interleaved pairs, then shrunk to zero length so that no leftover data
        /// looks valid.
        /// </summary>
        private void InitializeArrays()
        {
            if (IqAcqData == null)
            {
                IqAcqData = GetArrayManagerMac<float>().GetSegment(MAX_ACQ_POINTS * 2);
            }
            if (FftDataInMagSq == null)
            {
                FftDataInMagSq = GetArrayManagerMac<float>().GetSegment(MAX_ACQ_POINTS * 2);
            }
            if (FftDataInMagSqLog == null)
            {
                FftDataInMagSqLog = GetArrayManagerMac<float>().GetSegment(MAX_ACQ_POINTS * 2);
            }
            if (FftAverageData == null)
            {
                FftAverageData = GetArrayManagerMac<float>().GetSegment(MAX_ACQ_POINTS * 2);
            }

            IqAcqData.Resize(0);
            FftDataInMagSq.Resize(0);
            FftDataInMagSqLog.Resize(0);
            FftAverageData.Resize(0);
        }

        /// <summary>
        /// Constructs access variables for this measurement.
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();
            AveragePower     = 0d;
            AverageTime      = 0d;  
            // NaN marks values not yet measured: the CalFactor NaN checks decide whether
            // CalFactor1 or range calibration is needed, and NaN switching levels fail every
            // window comparison until the Switching step sets them.
            SaRangeLevel     = double.NaN;
            CfOffsetFreq     = 0d;
            NoiseOffsetFreq  = 0d;
            MultipleAcqNoiseOffsetFreq = 0d;
            RfInputRanging   = true;
            SwitchingLevel1  = double.NaN;
            SwitchingLevel2  = double.NaN; 
            CalFactor1       = double.NaN;
            CalFactor2       = double.NaN;
            CalFactor3       = double.NaN;
            // A measurement starts in range 1 at the Search step.
            TunedRange       = 1;           
            MeasMode         = SATYPES.TunedRfLvlMeasMode.Search;
            SnrThreshold     = 0d;
            Range1Attenuation  = 0d;
            Range2Attenuation  = 0d;
            PreampMode         = PHYSENUMS.PreAmpMode.Off;
            AutoRangeSwitching = true;
            RangeHold          = false;
            ManualCalibrate    = false;
            PendingCf2AndCf3Recal = false;
            WindowMargin         = 0d;
            SensorInsertionLoss  = 0d;
            SignalHigh           = false;
            PwrMtrReadDone       = true;
            AccuracyMode         = SATYPES.NormalHigh.Normal;
            RemainingTime        = double.NaN;
            TunedFreq            = 0d;
            RfTunedLevel         = 0d;
            // Extra variables written by DoFft: the computed sample rate and the raw FFT output
            // segment.
            m_Variables.Add("SampleRate", 0d);
            m_Variables.Add("AvailableFftData_Volts_Trace", null);
        }

        /// <summary>
        /// Setup task for IQ and FFT.
        /// </summary>
        protected override void SetupTask()
        {
            // Each new task clears the remeasure flags and the running average, and remembers the
            // user's CfOffsetFreq so that later retuning can be undone.
            base.SetupTask();
            ResetParams();
            ResetAverageLevel();

            _uiCfOffsetFreq = CfOffsetFreq;
        }

        /// <summary>
        /// Execute IqAcquisition and do FftConductor.Go().
        /// </summary>
        protected override void ExecuteTask()
        {
            // Chooses the acquisition setup for the current MeasMode before the base task runs;
            // modes not listed leave the handler as it is.
            switch (MeasMode)
            {
                case SATYPES.TunedRfLvlMeasMode.Search:
                    // Search starts from scratch, so the remeasure flags, previous level and
                    // remaining time are reset before the range-level acquisition is set up.
                    ResetParams();
                    SetupSaRangeLevel();
                    break;
                case SATYPES.TunedRfLvlMeasMode.Switching:
                    SetupSwitchingLevel();
                    break;
                case SATYPES.TunedRfLvlMeasMode.Stable:
                    SetupStableAvgMeas(false);
                    break;
                case SATYPES.TunedRfLvlMeasMode.RangeCal:
                    // RangeCal is not a processing state itself: it becomes Cal23 with a fresh SNR
                    // measurement requested, and the stable run is flagged as range calibration.
                    MeasMode = SATYPES.TunedRfLvlMeasMode.Cal23;
                    _needRemeasSnr = true;
                    SetupStableAvgMeas(true);
                    break;

                default:
                    break;
            }

            base.ExecuteTask();
        }


        /// <summary>
        /// All result handling, and the choice of the next step, happens in ProcessResults after
        /// each acquisition.
        /// </summary>
        protected override void ExecutePostAcqProcess()
        {
            ProcessResults();
        }

        /// <summary>
        /// Returns the flags to their starting state: noise and SNR must be measured again, no
        /// stable run is active, no previous level exists and the power meter has not been read.
        /// </summary>
        private void ResetParams()
        {
            ManualCalibrate = false;
            _isStableAverageMeas = false;
            _needRemeasNoise = true;
            _needRemeasSnr = true;
            PwrMtrReadDone = false;
            _previousLevel = double.NaN;
            RemainingTime = double.NaN;
        }

        #region Setup

        /// <summary>
        /// With RfInputRanging the range-level acquisition is tuned to CfOffsetFreq at 30 dB
        /// attenuation; otherwise the instrument's own centre frequency and attenuation are used.
        /// The preamp is always off for this step.
        /// </summary>
        private void SetupSaRangeLevel()
        {
            m_IQAcqHandler.CenterFrequency = RfInputRanging ? CfOffsetFreq : CenterFrequency;
            m_IQAcqHandler.MechAttenuation = RfInputRanging ? 30.0 : MechAttenuation;
            PreampMode = PHYSENUMS.PreAmpMode.Off;
            m_IQAcqHandler.PreAmpMode = PreampMode;

            // Search uses Rbw as IF bandwidth with the configured acquisition time; the other
            // measurement types use Span as IF bandwidth and a point count derived from Rbw after
            // previewing the settings.
            if (CurrentMeasurement == SATYPES.TunedRfLvlMeas.Search)
            {
                m_IQAcqHandler.IFBW = Rbw;
                m_IQAcqHandler.PreFilterBW = PreFilterBW;
                m_IQAcqHandler.AcquisitionTime = AcquisitionTime;
            }
            else
            {
                m_IQAcqHandler.IFBW = Span;
                m_IQAcqHandler.AcquisitionPoints = DoPrevSettingsAndCalcAcqPts();
            }

        }

        /// <summary>
        /// Measures the noise floor at NoiseOffsetFreq in range 1, which the Switching step turns
        /// into the two switching levels; the acquisition is started here directly rather than left
        /// to the caller.
        /// </summary>
        private void SetupSwitchingLevel()
        {
            TunedRange = 1;

            if (!m_Aborted)
            {
                InvokeRangeSwitchedEvent();
            }

            m_IQAcqHandler.MechAttenuation = RfInputRanging ? Range1Attenuation : MechAttenuation;
            m_IQAcqHandler.PreAmpMode      = GetPreampMode(TunedRange);
            m_IQAcqHandler.CenterFrequency = NoiseOffsetFreq;

            // Search uses a 1 kHz IF bandwidth, which the Switching step later scales to Rbw; the
            // other types use ten times Rbw and restart the FFT noise-trace counter.
            if (CurrentMeasurement == SATYPES.TunedRfLvlMeas.Search)
            {
                m_IQAcqHandler.IFBW = NOISE_BW * 1E3;
                m_IQAcqHandler.AcquisitionTime = AcquisitionTime;
            }
            else
            {
                _trackingTrfNoiseAvgCount = 0;

                m_IQAcqHandler.IFBW = Rbw * 10.0;
                m_IQAcqHandler.AcquisitionPoints = DoPrevSettingsAndCalcAcqPts();
            }

            m_IQAcqHandler.Execute();
        }


        /// <summary>
        /// Prepares a stable-average run for TunedRange. The preamp gain is read after
        /// GetPreampMode because that call may change PreampMode; read earlier, it would reflect
        /// the old mode. In range 3 the run first goes through the Snr step until both noise and
        /// SNR level are fresh, and only then is _snr recomputed and the run started.
        /// </summary>
        private void SetupStableAvgMeas(bool rangeCal)
        {
            m_IQAcqHandler.MechAttenuation = GetMechAttenuation(TunedRange);
            m_IQAcqHandler.PreAmpMode      = GetPreampMode(TunedRange);
            _preampGain = GetPreampGain(PreampMode);

            if (TunedRange == 3)
            {
                _origMeasMode = MeasMode;

                // Each detour returns early; ProcessResults later restores _origMeasMode and calls
                // this method again.
                if (_needRemeasNoise)
                {
                    MeasMode = SATYPES.TunedRfLvlMeasMode.Snr;

                    SetupRange3SnrNoise();

                    return;
                }
                else if (_needRemeasSnr)
                {
                    MeasMode = SATYPES.TunedRfLvlMeasMode.Snr;

                    SetupRange3SnrLevel();

                    return;
                }
                else
                {
                    // Example: a previous level of -60 dBm over a noise of -95 dBm gives _snr = 35
                    // dB.
                    _snr = _previousLevel - _noiseIndBm;
                }
            }

            _isStableAverageMeas = true;
            _isRangeCal = rangeCal;

            if (CurrentMeasurement == SATYPES.TunedRfLvlMeas.Search)
            {
                SetupTrflStableAvgMeas();
            }
            else
            {
                SetupTrackingTrfStableAvgMeas();
            }
        }

        /// <summary>
        /// Noise acquisition for the range 3 SNR, using the same bandwidths as SetupSwitchingLevel
        /// but without changing range or attenuation.
        /// </summary>
        private void SetupRange3SnrNoise()
        {
            m_IQAcqHandler.CenterFrequency = NoiseOffsetFreq;

            if (CurrentMeasurement == SATYPES.TunedRfLvlMeas.Search)
            {                
                m_IQAcqHandler.IFBW = NOISE_BW * 1E3;
                m_IQAcqHandler.AcquisitionTime = AcquisitionTime;
            }
            else
            {
                _trackingTrfNoiseAvgCount = 0;

                m_IQAcqHandler.IFBW = Rbw * 10.0;
                m_IQAcqHandler.AcquisitionPoints = DoPrevSettingsAndCalcAcqPts();
            }
        }

        /// <summary>
        /// Level acquisition for the range 3 SNR at CfOffsetFreq; the non-Search path allocates a
        /// fresh array for the 25 band-power readings.
        /// </summary>
        private void SetupRange3SnrLevel()
        {
            m_IQAcqHandler.CenterFrequency = CfOffsetFreq;

            if (CurrentMeasurement == SATYPES.TunedRfLvlMeas.Search)
            {
                m_IQAcqHandler.IFBW = Rbw;
                m_IQAcqHandler.AcquisitionTime = AcquisitionTime;
            }
            else
            {
                _trackingTrfRange3AvgCount = 0;
                _range3LvlArray = new double[TTRFL_RANGE3_AVER_NUMBER];

                m_IQAcqHandler.IFBW = Span;
                m_IQAcqHandler.AcquisitionPoints = DoPrevSettingsAndCalcAcqPts();
            }
        }
        #endregion

        #region Attenuation And Preamp Mode

        /// <summary>
        /// Configures the input for the CalFactor1 step with 44 dB attenuation and DC coupling,
        /// saving the previous coupling first so RestoreDcCouplingState can put it back.
        /// </summary>
        private void SetupPmIsolation()
        {
            m_IQAcqHandler.MechAttenuation = 44.0;

            // Set DC coupling on
            _savedDcCoupledState = m_IQAcqHandler.SAInputOutputs.DCCoupled;
            m_IQAcqHandler.SAInputOutputs.DCCoupled = true;
            m_IQAcqHandler.ApplySAInputOutputSettings();
            m_IQAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.SystemCompatibleSelectedAcquisition;
            m_IQAcqHandler.Setup();
        }

        /// <summary>
        /// Touches the hardware only when the coupling differs from the saved state, and then sets
        /// up without copying system settings.
        /// </summary>
        private void RestoreDcCouplingState()
        {
            if (m_IQAcqHandler.SAInputOutputs.DCCoupled != _savedDcCoupledState)
            {
                m_IQAcqHandler.SAInputOutputs.DCCoupled = _savedDcCoupledState;
                m_IQAcqHandler.ApplySAInputOutputSettings();
                m_IQAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.DontCopy;
                m_IQAcqHandler.Setup();
            }
        }

        /// <summary>
        /// Range 1 follows RfInputRanging as in the Search setup, range 2 uses Range2Attenuation,
        /// range 3 uses 4 dB, and any other range returns 0.
        /// </summary>
        private double GetMechAttenuation(int range)
        {
            switch (range)
            {
                case 1:
                    return RfInputRanging ? Range1Attenuation : MechAttenuation;

                case 2:
                    return Range2Attenuation;

                case 3:
                    return 4.0;
                    
                default:
                    return 0.0;  // error
            }
        }

        /// <summary>
        /// Picks the preamp for a range and stores it in PreampMode, raising PreampChanged when it
        /// changes. Only range 3 with _range3PreampMode set can get Low or Full, and the band is
        /// chosen by comparing CfOffsetFreq against the platform's preamp limits.
        /// </summary>
        private PHYSENUMS.PreAmpMode GetPreampMode(int range)
        {
            PHYSENUMS.PreAmpMode origPreampMode = PreampMode;
            PHYSENUMS.PreAmpMode newPreampMode;

            double preampMaxFreq = SATYPES.ExtensionMethods.SafeGet<double>(PlatformDatabase, "PreampMaxFreq");
            double preampLowBandMaxFreq = SATYPES.ExtensionMethods.SafeGet<double>(PlatformDatabase, "PreampLowBandMaxFreq");
            
            // If preamp mode is off, ignore preamp LocalOscillatorFreqMax
            if ((range == 3) && _range3PreampMode)
            {
                // Current preamp mode is full band
                if (preampMaxFreq == 0)
                {
                    newPreampMode = PHYSENUMS.PreAmpMode.Off;
                }
                else if (preampMaxFreq <= preampLowBandMaxFreq)  // preampLowBandMaxFreq != 0
                {
                    if (CfOffsetFreq <= preampMaxFreq)
                    {
                        newPreampMode = PHYSENUMS.PreAmpMode.Low;
                    }
                    else
                    {
                        newPreampMode = PHYSENUMS.PreAmpMode.Off;
                    }

                }
                else if (preampMaxFreq > preampLowBandMaxFreq)  // preampLowBandMaxFreq != 0
                {
                    if (CfOffsetFreq <= preampLowBandMaxFreq)
                    {
                        newPreampMode = PHYSENUMS.PreAmpMode.Low;
                    }
                    else if ((CfOffsetFreq > preampLowBandMaxFreq)
                        && (CfOffsetFreq <= preampMaxFreq))
                    {
                        newPreampMode = PHYSENUMS.PreAmpMode.Full;
                    }
                    else
                    {
                        newPreampMode = PHYSENUMS.PreAmpMode.Off;
                    }
                }
                else
                {
                    // Reached only if a limit is NaN, since the three tests above cover every
                    // ordered pair of numbers.
                    newPreampMode = PHYSENUMS.PreAmpMode.Off;
                }
            }
            else  // Range 1 and 2 always have Preamp Off. Preamp is on special case in Range 3
            {
                newPreampMode = PHYSENUMS.PreAmpMode.Off;
            }

            if (origPreampMode != newPreampMode)
            {
                PreampMode = newPreampMode;
                if (!m_Aborted)
                {
                    InvokePreampChangedEvent();
                }
            }

            return newPreampMode;
        }

        /// <summary>
        /// Low uses the low-band gain and Full uses the high-band gain entry from the platform
        /// database; Off and any other mode give 0 dB.
        /// </summary>
        private double GetPreampGain(PHYSENUMS.PreAmpMode preampMode)
        {
            double preampLowBandGainDb = SATYPES.ExtensionMethods.SafeGet<double>(PlatformDatabase, "PreampLowBandGainDb");
            double preampFullBandGainDb = SATYPES.ExtensionMethods.SafeGet<double>(PlatformDatabase, "PreampHighBandGainDb");

            switch (preampMode)
            {
                case PHYSENUMS.PreAmpMode.Low:
                    return preampLowBandGainDb;
                case PHYSENUMS.PreAmpMode.Full:
                    return preampFullBandGainDb;
                case PHYSENUMS.PreAmpMode.Off:
                default:
                    return 0.0;
            }
        }

        #endregion

        #region For Search Meas (Normal) and Stable Avg Meas

        /// <summary>
        /// Plans a Search stable run. An average time up to 3 s is one acquisition; longer times
        /// become a series of shorter acquisitions, preceded by a 1 kHz noise acquisition whenever
        /// _multipleAcqNoise is NaN.
        /// </summary>
        private void SetupTrflStableAvgMeas()
        {
            _force1HzIfBw = false;

            // Calculate trfl tuned average time based on predicted snr
            AverageTime = GetTrflAverageTime();

            // No multimple acquisition
            if (AverageTime <= 3.0)
            {
                _stableAvgMeas = SATYPES.TunedRfLvlStableAvgMeas.Single;
                m_IQAcqHandler.AcquisitionTime = AverageTime;
                m_IQAcqHandler.CenterFrequency = CfOffsetFreq;
                m_IQAcqHandler.IFBW = Rbw;
                RemainingTime = double.NaN;

                if (!m_Aborted)
                {
                    InvokeRemainingTimeChangedEvent();
                }
            }
            else  // High Acc
            {
                _stableAvgMeas = SATYPES.TunedRfLvlStableAvgMeas.Multiple;

                // The count is the average time in whole seconds plus one, later rounded up to a
                // multiple of 5, or of 10 in the narrow case. Example for the general case:
                // AverageTime 7.3 s gives i = 8, rounded to 10 one-second acquisitions, and
                // AverageTime becomes 10 s.
                int i = (int)(AverageTime/NOISE_BW)+1;

                // Narrow Rbw in range 3 at low SNR. Example: AverageTime 23.4 s gives i = 24,
                // rounded to 30, AverageTime 45 s, and i becomes 3 acquisitions of 10 s at 1 Hz IF
                // bandwidth on CenterFrequency. The first of these is lengthened to 15 s by
                // SetupTrflStableAvgMultipleLevel.
                if ((Rbw <= 10.0) && (TunedRange == 3) && (_snr <= 10.0))
                {
                    i = (int)(Math.Ceiling(i / 10.0) * 10.0);
                    AverageTime = i + 15.0;
                    i /= 10;
                    _multipleAcqIfBw = NOISE_BW;
                    _multipleAcqTime = 10.0;
                    _multipleAcqCf = CenterFrequency;
                    _force1HzIfBw = true;
                    _multipleAcqNoise = double.NaN;
                }
                else if ((Rbw > 10.0) && (TunedRange == 3) && (_snr <= 20.0))
                {
                    // Range 3 with wider Rbw and SNR up to 20 dB also measures on CenterFrequency
                    // and forces a fresh noise acquisition.
                    i = (int)(Math.Ceiling(i / 5.0) * 5.0);
                    AverageTime = i;
                    _multipleAcqIfBw = Rbw;
                    _multipleAcqTime = 1.0;
                    _multipleAcqCf = CenterFrequency;
                    _multipleAcqNoise = double.NaN;
                }
                else
                {
                    // Other cases measure on CfOffsetFreq and keep _multipleAcqNoise, so a noise
                    // acquisition is made only if it is still NaN.
                    i = (int)(Math.Ceiling(i / 5.0) * 5.0);
                    AverageTime = i;
                    _multipleAcqIfBw = Rbw;
                    _multipleAcqTime = 1.0;
                    _multipleAcqCf = CfOffsetFreq;
                }

                // Arrays and counters are sized and cleared for the new run, and RemainingTime
                // starts at the full average time.
                _avgPwrArray = new double[i];
                _snrArray = new double[i];
                _multipleAcqCount = 0;
                _multipleAcqNumber = i;
                RemainingTime = AverageTime;

                if (!m_Aborted)
                {
                    InvokeRemainingTimeChangedEvent();
                }

                if (double.IsNaN(_multipleAcqNoise))
                {
                    SetupTrflStableAvgMultipleNoise();
                }
                else
                {
                    SetupTrflStableAvgMultipleLevel(_multipleAcqCount);
                }
            }
        }

        /// <summary>
        /// Number of stable readings for the non-Search branch, from SnrThreshold below range 3 or
        /// the measured _snr in range 3, clamped to 3..900. Example: 20 dB in Normal mode gives
        /// stdErr = 20·log10(1.1) ≈ 0.83 dB; divided by 0.00178·70.5 ≈ 0.125 this is 6.6, squared
        /// 43, and SetupTrackingTrfStableAvgMeas then plans 15 readings.
        /// </summary>
        private int GetTtrfMultipleAcqNumber()
        {
            double snr = (TunedRange < 3) ? SnrThreshold : _snr;
            double val = Math.Pow(10, -snr / 20);
            double stdErr = 20 * Math.Log10(1 + val);

            int numb;

            if (AccuracyMode == SATYPES.NormalHigh.Normal)
            {
                numb = (int)Math.Pow(stdErr / (0.0017777777777777779 * (90.5 - snr)), 2);
            }
            else
            {
                numb = (int)Math.Pow(stdErr / (0.0002666666666666667 * (90.5 - snr)), 2);
            }

            if (numb < 3)
            {
                return 3;
            }
            else if (numb > 900)
            {
                return 900;
            }

            return numb;
        }

        /// <summary>
        /// Noise acquisition for a multiple run at 1 kHz IF bandwidth on
        /// MultipleAcqNoiseOffsetFreq, its time scaled by the square root of the bandwidth ratio.
        /// Example: AverageTime 10 s with a 10 Hz level bandwidth gives 10 / sqrt(100) = 1 s.
        /// </summary>
        private void SetupTrflStableAvgMultipleNoise()
        {
            // As we need to use fixed IFBW, time is adjusted.
            m_IQAcqHandler.AcquisitionTime = AverageTime / Math.Sqrt(1.0E3 / _multipleAcqIfBw);
            m_IQAcqHandler.CenterFrequency = MultipleAcqNoiseOffsetFreq;
            m_IQAcqHandler.IFBW = 1.0E3;  // 1kHz meas is fixed for Noise floor measurement
        }

        /// <summary>
        /// The first level acquisition of a run with 10 s steps takes 15 s; later ones, and shorter
        /// steps, use _multipleAcqTime.
        /// </summary>
        private void SetupTrflStableAvgMultipleLevel(int count)
        {
            m_IQAcqHandler.IFBW = _multipleAcqIfBw;

            if (count == 0 && _multipleAcqTime >= 10.0)
            {
                m_IQAcqHandler.AcquisitionTime = 10.0 + 5;  
            }
            else
            {
                m_IQAcqHandler.AcquisitionTime = _multipleAcqTime;
            }
            m_IQAcqHandler.CenterFrequency = _multipleAcqCf;
        }

        /// <summary>
        /// Cal23 always uses 3 s, which SetupTrflStableAvgMeas treats as a single acquisition;
        /// otherwise the time comes from the SNR.
        /// </summary>
        private double GetTrflAverageTime()
        {
            // This SNR is with the cal offsets
            double snr = (TunedRange < 3) ? SnrThreshold : _snr;

            if (MeasMode == SATYPES.TunedRfLvlMeasMode.Cal23)
            {
                return 3.0;
            }
            else
            {
                return CalcTrflAverageTime(snr);
            }
        }

        // Calc
        private double CalcTrflAverageTime(double snr)
        {
            double accuracyModeFact;
            double accuracyModeThresh;
            double x = 0.1;
            double ef;
            double errStd_dB;
            int Unc_i;
            double Unc_i2;
            double MaxX;
            int AvertAlt;
            double Avert;
            int Unc_i3;
            double AvertAlt2;

            accuracyModeFact   = (AccuracyMode == SATYPES.NormalHigh.Normal) ? 1.0 : 2.0;
            accuracyModeThresh = (AccuracyMode == SATYPES.NormalHigh.Normal) ? 0.1 : 0.027;


            // If snr < 30 we are dealing with RMS VBW Average. 
            // We are going to find N then Unc_i will give Aver timef
            if (snr < 30)
            {
                // Example below 30 dB: SNR 20 dB, Normal, Rbw 10 Hz. ef = 0.1, errStd_dB ≈ 0.828,
                // Unc_i ≈ 17450 clamped to 900, Unc_i2 = 0.828/30 ≈ 0.028, so x takes the 0.1
                // floor; 10^(0.1/20) ≈ 1.01158, MaxX ≈ 3.873, AvertAlt = ceil(10^1.572) = 38, and
                // Avert = 3.8 s.
                ef = Math.Pow(10.0, (-snr / 20.0));
                errStd_dB = 20.0 * Math.Log10(1.0 + ef); 

                // Find N

                Unc_i = (int)Math.Pow((3.0 * errStd_dB) / (0.0002666666666666667 * (90.5 - snr)), 2);

                // Clamps the sample count to 25..900 before it scales down the error estimate.
                if (Unc_i < TTRFL_RANGE3_AVER_NUMBER)   // 25
                {
                    // NB, we must have at least as many samples as there are data points in the average time calc
                    Unc_i = TTRFL_RANGE3_AVER_NUMBER;
                }
                if (Unc_i > 900)
                {
                    Unc_i = 900;
                }

                // Calc Unc_i2
                Unc_i2 = errStd_dB / Math.Sqrt(Unc_i) / accuracyModeFact;

                x = (Unc_i2 > accuracyModeThresh) ? Unc_i2 : accuracyModeThresh;

                x = x / 20.0;   // Just return x for Ftn in case
                x = Math.Pow(10.0, x);
                MaxX = -2 * Math.Log10(x - 1.0);
                AvertAlt = (int)Math.Ceiling(Math.Pow(10.0, (MaxX - snr / 10.0 - 0.301)));
                Avert = AvertAlt / Rbw;
                if (Avert <= 0.5)  // Minimum average time
                {
                    Avert = 0.5;
                }
                return Avert;
            }
            else
            {
                // Example from 30 dB up: SNR 40 dB gives ceil(10^0.7126) = 6, which with Rbw 10 Hz
                // is an average time of 0.6 s.
                Unc_i3 = (int)Math.Ceiling(Math.Pow(10.0, (5.013550736 - snr / 10 - 0.301)));
                AvertAlt2 = Unc_i3 / Rbw;

                if (AvertAlt2 <= 0.5)
                {
                    AvertAlt2 = 0.5;	// minimum of 0.5 seconds
                }
                return AvertAlt2;
            }
        }
        #endregion

        #region For Tracking TRFL StableAvgMeas

        /// <summary>
        /// Plans a non-Search stable run. The count from GetTtrfMultipleAcqNumber is divided by 3
        /// and rounded up, and each reading is itself the average of three retune passes. Remaining
        /// time is not tracked for this run and is set to NaN.
        /// </summary>
        private void SetupTrackingTrfStableAvgMeas()
        {
            _trackingTrfMultipleAcqNumber = GetTtrfMultipleAcqNumber();
            _trackingTrfMultipleAcqNumber = (int)Math.Ceiling(_trackingTrfMultipleAcqNumber / 3.0);
            _avgPwrArray = new double[_trackingTrfMultipleAcqNumber];
            _snrArray = new double[_trackingTrfMultipleAcqNumber];
            _bandPwrArray = new double[TTRFL_TUNING_LOOP_NUMBER];
            _trackingTrfMultipleAcqCount = 0;
            _trackingTrfMultipleAcqTuningCount = 0;
            RemainingTime = double.NaN;

            if (!m_Aborted)
            {
                InvokeRemainingTimeChangedEvent();
            }

            m_IQAcqHandler.CenterFrequency = CfOffsetFreq;

            m_IQAcqHandler.IFBW = Span;  // Ifbw = Span
            m_IQAcqHandler.AcquisitionPoints = DoPrevSettingsAndCalcAcqPts();

        }

        #endregion

        /// <summary>
        /// Previews the handler settings so that SampleInterval reflects them, then derives the
        /// acquisition point count from that interval and Rbw.
        /// </summary>
        private int DoPrevSettingsAndCalcAcqPts()
        {
            // Apply changes made to cloned config by running Preview
            DoPreviewSettings();

            return CalcAcqPoint((double)(m_Variables["SampleInterval"].Value), Rbw);
        }

        /// <summary>
        /// If the preview reports no actual IF bandwidth, the requested value is reapplied from
        /// m_Variables; otherwise the actual bandwidth is recorded there. The sample interval is
        /// stored for CalcAcqPoint and DoFft.
        /// </summary>
        private void DoPreviewSettings()
        {
            m_IQAcqHandler.PreviewSettings();

            if (m_IQAcqHandler.ActualIFBw == 0.0)
            {
                m_IQAcqHandler.IFBW = (double)(m_Variables["IFBW"].Value);
            }
            else
            {
                m_Variables["IFBW"].Value = m_IQAcqHandler.ActualIFBw;
            }

            m_Variables["SampleInterval"].Value = m_IQAcqHandler.SampleInterval;
        }

        /// <summary>
        /// Points = sample rate × window 3 dB bandwidth / rbw, i.e. an acquisition lasting
        /// windowBw/rbw seconds. Example: a 1 µs interval (1 MHz rate) with rbw 1 kHz gives 1000 ×
        /// windowBw points. A zero interval gives a zero rate and zero points.
        /// </summary>
        private int CalcAcqPoint(double sampleInterval, double rbw)
        {
            double sr;
            
            if (sampleInterval != 0)
            {
                sr = 1.0 / sampleInterval; 
            }
            else
            {
                sr = 0.0;
            }

            double windowBw = Constants.WindowBw3dB[9];
            double scaleFact = windowBw / rbw;

            return SAUTILS.ConvertUtil.SafeConvertToInt32(scaleFact * sr);
        }

        /// <summary>
        /// Handles one acquisition: computes the level, runs the stable-average bookkeeping while a
        /// stable run is active, then advances the MeasMode state machine. Many paths configure and
        /// Execute the next acquisition and return; the final switch is reached only when the
        /// stable block started no new acquisition.
        /// </summary>
        private void ProcessResults()
        {
            int acqPointLen = m_IQAcqHandler.ActualAcquisitionPoints;

            // Copy IQ Data
            IqAcqData.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, 2 * acqPointLen, true);

            double levelInDbm = 0.0;
            double powerInWatt = 0.0;

            // Search power is the mean of I²+Q² over all points. Example: samples (1,0) and (0,1)
            // give (1+1)/2 = 1 before conversion to dBm. Other measurement types leave levelInDbm
            // at 0 here and compute it from the FFT later.
            if (CurrentMeasurement == SATYPES.TunedRfLvlMeas.Search)
            {
                // Power of Input Samples = Mean Value of [I^2 + Q^2]
                // Use the result of FFT to calculate a RMS power for IQ acquistion, so as to be compatible with Trfl app
                double tempPower = 0.0;
                double tempI; 
                double tempQ;
                double temp;

                for (int i = 0; i < acqPointLen; i++)
                {
                    tempI = IqAcqData[i * 2];
                    tempQ = IqAcqData[(i * 2) + 1];

                    temp = (tempI * tempI) + (tempQ * tempQ);
                    tempPower += temp;
                }
                powerInWatt = tempPower / acqPointLen;

                levelInDbm = CalcPower(powerInWatt);
            }
            // TRFL_TRACKING
            // For TRFL_TRACKING, it is used FFT (complex based FFT) to calculate power
            // instead of IQ acquisition

            string tStr = "";

            // Diagnostic trace only; it reports the step, level, averaging progress and the
            // handler settings in use.
            if (CurrentMeasurement == SATYPES.TunedRfLvlMeas.Search)
            {
                if (_isStableAverageMeas)
                {
                    tStr = ", " + _stableAvgMeas.ToString();

                    // fetch r.AverageTime r.StableLevelCount
                    if (_stableAvgMeas == SATYPES.TunedRfLvlStableAvgMeas.Multiple)
                    {
                        tStr = tStr + " " + _multipleAcqCount + "/" + _multipleAcqNumber +
                            " RemainingTime = " + RemainingTime;
                    }
                }

                Trace.WriteLine("Meas Mode = " + MeasMode.ToString() +
                    ", Level(dBm) = " + levelInDbm +
                    ", Stable AvgCount = " + _stableLevelCount + "," + tStr +
                    ", Snr = " + _snr +
                    ", AvgTime = " + AverageTime +
                    ", CF = " + m_IQAcqHandler.CenterFrequency +
                    ", IFBW = " + m_IQAcqHandler.IFBW +
                    ", AcqTime = " + m_IQAcqHandler.AcquisitionTime +
                    ", Att = " + m_IQAcqHandler.MechAttenuation +
                    ", Preamp = " + m_IQAcqHandler.PreAmpMode);
            }
            else
            {
                if (_isStableAverageMeas)
                {
                    tStr = tStr + _trackingTrfMultipleAcqCount +
                        "/" + _trackingTrfMultipleAcqNumber +
                        " Tuning Count = " + _trackingTrfMultipleAcqTuningCount;
                }

                Trace.WriteLine("Meas Mode = " + MeasMode.ToString() +
                    ", Stable AvgCount = " + _stableLevelCount + "," + tStr +
                    ", Snr = " + _snr +
                    ", AvgTime = " + AverageTime +
                    ", CF = " + m_IQAcqHandler.CenterFrequency +
                    ", IFBW = " + m_IQAcqHandler.IFBW +
                    ", AcqTime = " + m_IQAcqHandler.AcquisitionTime +
                    ", Att = " + m_IQAcqHandler.MechAttenuation +
                    ", Preamp = " + m_IQAcqHandler.PreAmpMode);
            }

            if (_isStableAverageMeas)
            {
                if (CurrentMeasurement == SATYPES.TunedRfLvlMeas.Search)
                {
                    switch (_stableAvgMeas)
                    {
                        case SATYPES.TunedRfLvlStableAvgMeas.Single:
                            {
                                // One stable acquisition: the SNR is the level with _noiseInWatt
                                // subtracted, and the stable run ends here whatever the outcome.
                                double currSnr = GetNoiseSubtractedSnr(powerInWatt);
                                SnrMeasured = currSnr;
                                UpdateSigHighStatus(levelInDbm);

                                _isStableAverageMeas = false;

                                int newRange;
                                // switch (true) with when guards tests the cases in order, so a
                                // needed range switch wins over the stability check; during range
                                // calibration both are skipped and the reading is simply averaged.
                                switch (true)
                                {
                                    case true when !_isRangeCal && IsRangeSwitchNeeded(levelInDbm, currSnr, out newRange):
                                        SwitchRange(newRange);
                                        return;
                                    // An unstable reading restarts stabilisation from this level
                                    // with fresh noise and SNR; in range 1 with no CalFactor1 it
                                    // also clears PwrMtrReadDone so the CalFactor1 step can be
                                    // chosen again.
                                    case true when !_isRangeCal && !IsLevelWithinThreshold(_previousLevel, levelInDbm):
                                        Trace.WriteLine("  --> Signal exceeds the stable threshold");
                                        ResetAverageLevel();
                                        _previousLevel = levelInDbm;
                                        _needRemeasNoise = true;
                                        _needRemeasSnr = true;

                                        if (double.IsNaN(CalFactor1) && TunedRange == 1)
                                        {
                                            PwrMtrReadDone = false;
                                        }

                                        MeasMode = SATYPES.TunedRfLvlMeasMode.Stable;

                                        SetupStableAvgMeas(false);

                                        m_IQAcqHandler.Execute();
                                        return;
                                    default:
                                        // An accepted reading joins the running average, then
                                        // control falls through to the MeasMode switch below.
                                        _previousLevel = levelInDbm;
                                        AveragePower = GetStableLvlAvgLevel(levelInDbm);
                                        break;
                                }
                            }
                            break;
                        case SATYPES.TunedRfLvlStableAvgMeas.Multiple:
                            if (_multipleAcqCount < _multipleAcqNumber)
                            {
                                // With NaN noise, the first acquisition of a run is the 1 kHz
                                // noise measurement, and its power is scaled to Rbw. Example: 1e-9
                                // at Rbw 10 Hz gives 1e-9 / 100 = 1e-11 before conversion.
                                if ((_multipleAcqCount == 0) && double.IsNaN(_multipleAcqNoise))
                                {
                                    _noiseInWatt = powerInWatt / (1.0E3 / Rbw);
                                    _noiseIndBm = CalcPower(_noiseInWatt);

                                    _multipleAcqNoise = _noiseIndBm;

                                    SetupTrflStableAvgMultipleLevel(_multipleAcqCount);

                                    m_IQAcqHandler.Execute();
                                    return;
                                }
                                else
                                {
                                    {
                                        double currSnr = GetNoiseSubtractedSnr(powerInWatt);

                                        UpdateSigHighStatus(levelInDbm);

                                        int newRange;
                                        switch (true)
                                        {
                                            case true when !_isRangeCal && IsRangeSwitchNeeded(levelInDbm, currSnr, out newRange):
                                                _isStableAverageMeas = false;

                                                SwitchRange(newRange);
                                                return;
                                            // A reading outside the threshold clears the arrays
                                            // and restarts the stable run.
                                            case true when !_isRangeCal && !UpdateLevelAndSnrArray(_multipleAcqCount, levelInDbm, currSnr):
                                                Trace.WriteLine("  --> Signal exceeds the stable threshold");
                                                ResetAverageLevel();

                                                _isStableAverageMeas = false;
                                                _previousLevel = levelInDbm;
                                                _needRemeasNoise = true;
                                                _needRemeasSnr = true;
                                                
                                                MeasMode = SATYPES.TunedRfLvlMeasMode.Stable;

                                                SetupStableAvgMeas(false);

                                                m_IQAcqHandler.Execute();
                                                return;
                                            default:
                                                _previousLevel = levelInDbm;
                                                // Example: AverageTime 10 s with 1 s acquisitions
                                                // reports 7 s remaining after the third accepted
                                                // acquisition.
                                                _multipleAcqCount = _multipleAcqCount + 1;

                                                if (_multipleAcqCount < _multipleAcqNumber)
                                                {
                                                    RemainingTime = AverageTime - (_multipleAcqCount * m_IQAcqHandler.AcquisitionTime);

                                                    if (!m_Aborted)
                                                    {
                                                        InvokeRemainingTimeChangedEvent();
                                                    }

                                                    // Next Average
                                                    SetupTrflStableAvgMultipleLevel(_multipleAcqCount);

                                                    m_IQAcqHandler.Execute();
                                                    return;
                                                }
                                                else
                                                {
                                                    RemainingTime = 0.0;
                                                    if (!m_Aborted)
                                                    {
                                                        InvokeRemainingTimeChangedEvent();
                                                    }

                                                    // After the last acquisition the stored linear
                                                    // values are averaged, noise is removed from the
                                                    // level, and the result joins AveragePower.
                                                    CalcTrflAvgSnrAndLevel(out _snr, out levelInDbm);
                                                    SnrMeasured = _snr;
                                                    AveragePower = GetStableLvlAvgLevel(levelInDbm);
                                                    _isStableAverageMeas = false;
                                                }
                                                break;
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
                // TrackingTrf
                else
                {
                    // Non-Search stable reading: each pass finds the FFT peak, integrates band
                    // power around it and stores it linearly, then retunes to the peak for the
                    // next pass.
                    int peakIndex = DoFftAndFindPeakIndex();
                    double bpInDbm = CalcBandPower(peakIndex);
                    _bandPwrArray[_trackingTrfMultipleAcqTuningCount] = Math.Pow(10.0, (bpInDbm / 10.0));
                    _trackingTrfMultipleAcqTuningCount++;

                    if (_trackingTrfMultipleAcqTuningCount < TTRFL_TUNING_LOOP_NUMBER)
                    {
                        // After TunedFreqNeeded is raised, the empty loop below spins until some
                        // other code clears CfOffsetFreqPendingAdjust; the next pass is then tuned
                        // to the CfOffsetFreq in effect at that point.
                        TunedFreq = FindTrackingPeakFreq(peakIndex);
                        CfOffsetFreqPendingAdjust = true;

                        if (!m_Aborted)
                        {
                            InvokeTunedFreqNeededEvent();
                        }
                        
                        //Use UI event handler as async to update CenterFreq
                        do
                        {
                        } while (CfOffsetFreqPendingAdjust);

                        m_IQAcqHandler.CenterFrequency = CfOffsetFreq;
                        m_IQAcqHandler.Execute();
                        return;
                    }
                    else
                    {
                        double avgBandPwr = 0.0;
                        for (int i = 0; i < TTRFL_TUNING_LOOP_NUMBER; i++)
                        {
                            avgBandPwr = avgBandPwr + _bandPwrArray[i];
                        }
                        // Mean of the three linear band powers. The SNR adds
                        // 10·log10(Rbw/_fftBinWidth) to relate the bin-based noise to Rbw; for
                        // example Rbw 10 Hz over 1 Hz bins adds 10 dB.
                        levelInDbm = 10.0 * Math.Log10(avgBandPwr / 3.0);     
                        double currSnr = levelInDbm - _noiseIndBm + 10.0 * Math.Log10(Rbw / _fftBinWidth);
                        SnrMeasured = currSnr;

                        UpdateSigHighStatus(levelInDbm);

                        int newRange;
                        switch (true)
                        {
                            case true when !_isRangeCal && IsRangeSwitchNeeded(levelInDbm, currSnr, out newRange):
                                _isStableAverageMeas = false;
                                CfOffsetFreq = _uiCfOffsetFreq;
                                SwitchRange(newRange);
                                return;
                            // Unlike the Search branch, this stability case has no _isRangeCal
                            // guard, so it also applies during range calibration; both exit paths
                            // restore the user's CfOffsetFreq.
                            case true when !UpdateLevelAndSnrArray(_trackingTrfMultipleAcqCount, levelInDbm, currSnr):
                                Trace.WriteLine("  --> Signal exceeds the stable threshold");
                                CfOffsetFreq = _uiCfOffsetFreq;
                                ResetAverageLevel();
                                _isStableAverageMeas = false;
                                _previousLevel = levelInDbm;
                                _needRemeasNoise = true;
                                _needRemeasSnr = true;
                                MeasMode = SATYPES.TunedRfLvlMeasMode.Stable;

                                SetupStableAvgMeas(false);

                                m_IQAcqHandler.Execute();
                                return;
                            default:
                                // Each accepted reading restarts the retune counter; at the
                                // planned count the readings are averaged, otherwise the next
                                // reading starts on the current CfOffsetFreq.
                                _trackingTrfMultipleAcqCount = _trackingTrfMultipleAcqCount + 1;
                                _trackingTrfMultipleAcqTuningCount = 0;
                                _previousLevel = levelInDbm;

                                if (_trackingTrfMultipleAcqCount == _trackingTrfMultipleAcqNumber)
                                {
                                    CalcTrackingTrfAvgSnrAndLevel(out _snr, out levelInDbm);

                                    SnrMeasured = _snr;
                                    AveragePower = GetStableLvlAvgLevel(levelInDbm);
                                    _isStableAverageMeas = false;
                                }
                                else
                                {
                                    m_IQAcqHandler.CenterFrequency = CfOffsetFreq;
                                    m_IQAcqHandler.Execute();
                                    return;
                                }
                                break;
                        }
                    }                    
                }
            }

            Trace.WriteLine(" AveragePower = " + AveragePower);

            switch (MeasMode)
            {
                case SATYPES.TunedRfLvlMeasMode.Search:
                    // In the Switching measurement the range level comes from FFT band power,
                    // because levelInDbm was not computed from the IQ mean.
                    if (CurrentMeasurement == SATYPES.TunedRfLvlMeas.Switching)
                    {
                        int peakIndex = DoFftAndFindPeakIndex();
                        levelInDbm = CalcBandPower(peakIndex);
                    }
                    // The Search level also decides the range 2 attenuation and whether range 3
                    // may use the preamp.
                    UpdateRange3PaAndRange2Att(levelInDbm);

                    // Note that values are rounded UP (increased) to 2dB resolution.
                    if (RfInputRanging)
                    {
                        // Example: a -3.1 dBm level rounds up to -2 and is raised to 0 as
                        // SaRangeLevel; the attenuation ceil(28/2)·2 = 28 is raised to the 30 dB
                        // minimum, and SaRangeLevel becomes ceil(2/2)·2 = 2 dBm.
                        double levelRangeInDbm = Math.Ceiling(levelInDbm / 2.0) * 2.0;
                        SaRangeLevel = (levelRangeInDbm > 0.0) ? levelRangeInDbm : 0.0;

                        int att = (int)(Math.Ceiling((SaRangeLevel - (-28.0)) / 2.0) * 2.0);
                        if (att < 30)
                        {
                            att = 30;
                            SaRangeLevel = Math.Ceiling((att + (-28)) / 2.0) * 2.0;

                        }
                        Range1Attenuation = att;
                    }
                    else
                    {
                        // Without ranging, SaRangeLevel follows the attenuation; for example 10 dB
                        // gives ceil(-18/2)·2 = -18.
                        SaRangeLevel = Math.Ceiling((MechAttenuation + (-28.0)) / 2.0) * 2.0;
                    }

                    if (!m_Aborted)
                    {
                        InvokeSaRangeLevelReadyEvent();
                    }

                    // The next step is the noise measurement, which SetupSwitchingLevel starts at
                    // once.
                    MeasMode = SATYPES.TunedRfLvlMeasMode.Switching;

                    SetupSwitchingLevel();
                    break;
                case SATYPES.TunedRfLvlMeasMode.Switching:
                    // Collect 20 noise data and calculate average to get max. noise
                    if (CurrentMeasurement == SATYPES.TunedRfLvlMeas.Switching)
                    {
                        // Non-Search noise: one FFT trace per acquisition until 20 have been
                        // averaged, then the highest bin of the average is the noise level.
                        DoFftAndAveraging();

                        _trackingTrfNoiseAvgCount = _trackingTrfNoiseAvgCount + 1;

                        if (_trackingTrfNoiseAvgCount < TTRFL_NOISE_AVER_NUMBER)
                        {
                            m_IQAcqHandler.Execute();
                            break;
                        }

                        _noiseIndBm = FindPeak(FftAverageData);
                    }
                    else
                    {
                        // Search noise was measured at 1 kHz and is scaled to Rbw, as in the
                        // multiple-acquisition case.
                        _noiseInWatt = powerInWatt / (1.0E3 / Rbw);
                        _noiseIndBm = CalcPower(_noiseInWatt);
                    }

                    // Example: noise -100 dBm and SnrThreshold 20 dB give SwitchingLevel1 -80;
                    // SaRangeLevel 2 dBm gives 30, minus Range2Attenuation 10 leaves 20, so
                    // SwitchingLevel2 is -100. SwitchingLevel2 is capped so it never exceeds
                    // SwitchingLevel1.
                    SwitchingLevel1 = _noiseIndBm + SnrThreshold;
                    SwitchingLevel2 = SwitchingLevel1 - (Math.Ceiling((SaRangeLevel - (-28.0)) / 2.0) * 2.0 - Range2Attenuation);

                    if (SwitchingLevel2 > SwitchingLevel1)
                    {
                        SwitchingLevel2 = SwitchingLevel1;
                    }

                    if (!m_Aborted)
                    {
                        InvokeSwitchingLevelReadyEvent();
                    }

                    MeasMode = SATYPES.TunedRfLvlMeasMode.Stable;
                    SetupStableAvgMeas(false);
                    m_IQAcqHandler.Execute();
                    break;
                // Reached after the Stable step chose CalFactor1: CalFactor1Needed is raised, the
                // input coupling saved earlier is restored, and stable averaging resumes.
                case SATYPES.TunedRfLvlMeasMode.CalFactor1:
                    if (!m_Aborted)
                    {
                        InvokeCalFactor1NeededEvent();
                    }

                    RestoreDcCouplingState();
                    SetupStableAvgMeas(false);
                    m_IQAcqHandler.Execute();
                    break;
                case SATYPES.TunedRfLvlMeasMode.Cal23:
                    // First reading of a range calibration: the level is kept, the range switches
                    // to the partner range and a fresh SNR is requested. If the new range is 3,
                    // this goes through the Snr step and comes back here through _origMeasMode.
                    if (TunedRange == _trflCalCurrentRange[(int)_trflRangeCalMode])
                    {
                        _level1 = levelInDbm;
                        TunedRange = _trflCalNewRange[(int)_trflRangeCalMode];

                        if (!m_Aborted)
                        {
                            InvokeRangeSwitchedEvent();
                        }

                        _needRemeasSnr = true;
                        SetupStableAvgMeas(true);
                        m_IQAcqHandler.Execute();
                    }
                    else
                    {
                        // Second reading: the factor is first reading minus second, negated for
                        // Range21 and Range32. Example: -40.2 then -42.0 dBm in Range12 gives
                        // CalFactor2 = 1.8 dB.
                        _level2 = levelInDbm;
                        switch (_trflRangeCalMode)
                        {
                            case SATYPES.TunedRfLvlRangeCalMode.Range12:
                                CalFactor2 = _level1 - _level2;
                                break;
                            case SATYPES.TunedRfLvlRangeCalMode.Range23:
                                CalFactor3 = _level1 - _level2;
                                break;
                            case SATYPES.TunedRfLvlRangeCalMode.Range21:
                                CalFactor2 = -1.0 * (_level1 - _level2);
                                break;
                            case SATYPES.TunedRfLvlRangeCalMode.Range32:
                                CalFactor3 = -1.0 * (_level1 - _level2);
                                break;
                            default:
                                break;
                        }

                        if (!m_Aborted)
                        {
                            InvokeCalFactorChangedEvent();
                        }

                        // The average restarts because the range has changed; the noise is kept
                        // and only the SNR is measured again.
                        ResetAverageLevel();

                        MeasMode = SATYPES.TunedRfLvlMeasMode.Stable;
                        _needRemeasSnr = true;

                        SetupStableAvgMeas(false);
                        m_IQAcqHandler.Execute();
                    }
                    break;
                case SATYPES.TunedRfLvlMeasMode.Snr:
                    // Range 3 SNR side step: first the noise, measured the same ways as in the
                    // Switching step, then the signal level.
                    if (_needRemeasNoise)
                    {
                        if (CurrentMeasurement == SATYPES.TunedRfLvlMeas.Switching)
                        {
                            DoFftAndAveraging();

                            _trackingTrfNoiseAvgCount = _trackingTrfNoiseAvgCount + 1;

                            if (_trackingTrfNoiseAvgCount < TTRFL_NOISE_AVER_NUMBER)
                            {
                                m_IQAcqHandler.Execute();
                                break;
                            }

                            _noiseIndBm = FindPeak(FftAverageData);
                        }
                        else
                        {
                            _noiseInWatt = powerInWatt / (1.0E3 / Rbw);
                            _noiseIndBm = CalcPower(_noiseInWatt);
                        }

                        _needRemeasNoise = false;
                        SetupRange3SnrLevel();
                        m_IQAcqHandler.Execute();
                    }
                    else
                    {
                        _needRemeasSnr = false;

                        if (CurrentMeasurement == SATYPES.TunedRfLvlMeas.Switching)
                        {
                            int peakIndex = DoFftAndFindPeakIndex();
                            
                            double bpInDbm = CalcBandPower(peakIndex);

                            // Non-Search SNR level: 25 band-power readings are averaged linearly,
                            // and the result is corrected by 10·log10(Rbw/_fftBinWidth) like the
                            // stable readings.
                            _range3LvlArray[_trackingTrfRange3AvgCount] = Math.Pow(10.0, (bpInDbm / 10.0));

                            _trackingTrfRange3AvgCount = _trackingTrfRange3AvgCount + 1;

                            if (_trackingTrfRange3AvgCount < TTRFL_RANGE3_AVER_NUMBER)
                            {
                                m_IQAcqHandler.Execute();
                                break;
                            }
                            
                            double tempLevel = 0.0;

                            // All TTRFL_RANGE3_AVER_NUMBER entries are summed, and the sum is
                            // divided by the same count.
                            for (int i = 0; i < TTRFL_RANGE3_AVER_NUMBER; i++)
                            {
                                tempLevel = tempLevel + _range3LvlArray[i];
                            }

                            levelInDbm = 10.0 * Math.Log10(tempLevel / TTRFL_RANGE3_AVER_NUMBER);
                            _snr = levelInDbm - _noiseIndBm + 10.0 * Math.Log10(Rbw / _fftBinWidth);
                        }
                        else
                        {
                            // Search SNR is the single IQ-mean level minus the noise in dBm.
                            _snr = levelInDbm - _noiseIndBm; // SNR
                        }

                        SnrMeasured = _snr; 
                        _previousLevel = levelInDbm;
                        // Back to the mode saved before the side step; SetupStableAvgMeas now
                        // finds both flags cleared and starts the actual stable run.
                        MeasMode = _origMeasMode;
                        SetupStableAvgMeas(MeasMode == SATYPES.TunedRfLvlMeasMode.Cal23);
                        m_IQAcqHandler.Execute();
                    }
                    break;
                // End of a stable run. Range calibration is checked first, then the CalFactor1
                // step; if neither starts a new acquisition, the Completed event is raised.
                case SATYPES.TunedRfLvlMeasMode.Stable:
                    bool remeasure = false;
                    bool rangeCalNeeded = false;
                    PendingCf2AndCf3Recal = false;
                    SATYPES.TunedRfLvlRangeCalMode rangeCalMode;

                    if (IsRangeCalNeeded(AveragePower, out rangeCalMode))
                    {
                        rangeCalNeeded = true;
                        _trflRangeCalMode = rangeCalMode;

                        // With AutoRangeSwitching the calibration starts at once; otherwise it is
                        // only flagged through PendingCf2AndCf3Recal, and since the CalFactor1
                        // test below needs no pending calibration, the run completes.
                        if (AutoRangeSwitching)
                        {
                            MeasMode = SATYPES.TunedRfLvlMeasMode.Cal23;

                            if (!m_Aborted)
                            {
                                InvokeAutoRangeCalEvent();
                            }

                            ResetAverageLevel();
                            _needRemeasSnr = true;

                            SetupStableAvgMeas(true);

                            remeasure = true;
                        }
                        else
                        {
                            remeasure = false;
                            PendingCf2AndCf3Recal = true;
                        }

                    }

                    // Requires CalFactor1 to be NaN, PwrMtrReadDone false, range 1, log scale, and
                    // no range calibration found in this pass.
                    if (double.IsNaN(CalFactor1) && !PwrMtrReadDone && (TunedRange == 1) && !rangeCalNeeded
                      &&(MeasurementMode == SATYPES.FmtAmplitudeType.LogScale))
                    {
                        MeasMode = SATYPES.TunedRfLvlMeasMode.CalFactor1;

                        // Power-meter isolation is applied only with AutoRangeSwitching or
                        // ManualCalibrate; otherwise the current coupling is recorded, so
                        // RestoreDcCouplingState later finds nothing to change.
                        if (AutoRangeSwitching || ManualCalibrate)
                        {
                            SetupPmIsolation();
                        }
                        else
                        {
                            _savedDcCoupledState = m_IQAcqHandler.SAInputOutputs.DCCoupled;
                        }

                        remeasure = true;
                    }

                    if (remeasure)
                    {
                        m_IQAcqHandler.Execute();
                    }
                    else
                    {
                        if (!m_Aborted)
                        {
                            SafeInvokeCompletedEvent(this, EventArgs.Empty);
                        }
                    }
                    break;
            }

        }

        private int DoFftAndFindPeakIndex()
        {
            DoFft();
            return FindPeakIndex(FftDataInMagSq);
        }

        /// <summary>
        /// Noise FFT with a Hann window. While the counter is 0 or 1 the trace is copied over
        /// FftAverageData, which is resized to match; from the third trace on, VectorAverage
        /// combines it with the average using the peak type and the current count.
        /// </summary>
        private void DoFftAndAveraging()
        {
            DoFft(true);
            if (_trackingTrfNoiseAvgCount < 2)
            {
                int ffteLen = FftDataInMagSqLog.Length;
                if (FftAverageData.Length != ffteLen)
                {
                    FftAverageData.Resize(ffteLen);
                }
                FftDataInMagSqLog.CopyTo(FftAverageData, 0, 0, ffteLen);
            }
            else
            {
                SADSP.MathUtilities.VectorAverage(FftDataInMagSqLog, FftAverageData, _trackingTrfNoiseAvgCount,
                                                  SADSP.MathUtilities.VectorAverageType.Peak);
            }
        }

        /// <summary>
        /// Runs the FFT on the handler's latest IQ data. The sample rate comes from the
        /// SampleInterval stored by DoPreviewSettings; noise traces use a Hann window and level
        /// traces a flat-top window.
        /// </summary>
        private void DoFft(bool isMeasuringNoise = false)
        {
            IqAcqData = m_IQAcqHandler.ExDataFloat;
            _fftResultsConductor.CalculateIQResults(IqAcqData, m_IQAcqHandler.ActualAcquisitionPoints);
            _fftResultsConductor.CalculateSampleRate((double)m_Variables["SampleInterval"].Value, Span);
            m_Variables["SampleRate"].Value = _fftResultsConductor.SampleRate;

            _fftConductor.RawDataInterval = (double)m_Variables["SampleInterval"].Value;
            _fftConductor.WindowShape = isMeasuringNoise ? BACKUSDSP.WindowType.Hann : BACKUSDSP.WindowType.Flattop;
            _fftConductor.WindowLengthInPoints = WINDOW_LENGTH;
            _fftConductor.FftLengthInPoints    = FFT_LENGTH;

            // Data longer than 1048576 floats skips the transform, leaving the previous FFT traces
            // in place.
            if (IqAcqData.Length > 1048576)
            {
                return;
            }

            _fftConductor.RawData = IqAcqData;
            m_Variables["AvailableFftData_Volts_Trace"].Value = _fftConductor.Go();
            _fftResultsConductor.CalculateFftResults((ARRAYS.ArraySegmentEx<float>)m_Variables["AvailableFftData_Volts_Trace"].Value);
            FftDataInMagSqLog = _fftResultsConductor.FftData_MagSqrLog;
            FftDataInMagSq = _fftResultsConductor.FftData_MagSqr;
        }

        // To find peak
        private int FindPeakIndex(ARRAYS.ArraySegmentEx<float> trace)
        {
            double maxVal = double.MinValue;
            int index = 0;

            for (int i = 0; i < trace.Length; i++)
            {
                if (trace[i] > maxVal)
                {
                    maxVal = trace[i];
                    index = i;
                }
            }

            return index;  
        }

        private double FindPeak(ARRAYS.ArraySegmentEx<float> trace)
        {
            int index = FindPeakIndex(trace);
            return trace[index];
        }

        // Find Tuned Frequency
        private double FindTrackingPeakFreq(int peakIndex)
        {
            int peakLen = FftDataInMagSqLog.Length;
            double tempBinFreq = m_IQAcqHandler.CenterFrequency;
            double tempBinNo = (peakLen - 1) / 2;

            double tempV = tempBinFreq - tempBinNo * _fftBinWidth;
            return (tempV + (peakIndex * _fftBinWidth));
        }

        // Calculate band power around the peak
        private double CalcBandPower(int peakIndex)
        {
            const double multFactor = 0.25;

            int peakLen = FftDataInMagSq.Length;
            _fftBinWidth = Span / (peakLen - 1);

            double tempReminIntegBw = (int)(((IntegBw / _fftBinWidth) - 1.0) / 2.0);

            int binsToUseOnEitherSide = (int)tempReminIntegBw;
            double edgePwrFrac = (tempReminIntegBw - binsToUseOnEitherSide);

            int bufStartIndex = peakIndex - binsToUseOnEitherSide;
            int bufEndIndex = peakIndex + binsToUseOnEitherSide;

            // Data at each end of the bins for the integration,
            // they are folded in at fractional levels.
            // If there are not enough points either side of the peak for integration
            // reduce the size of the integration window and use it exclusively.
            if ((bufStartIndex < 0) || (bufEndIndex > (peakLen - 1)))
            {
                // Near an edge the half-width shrinks to the distance from the peak to the nearer
                // edge. Example: a peak at bin 2 of 1025 uses 2 bins each side, bins 0 to 4, with
                // no edge fraction.
                int j = peakIndex;
                int k = (peakLen - 1) - peakIndex;

                if (j > k)
                {
                    binsToUseOnEitherSide = k;
                }
                else
                {
                    binsToUseOnEitherSide = j;
                }
                
                edgePwrFrac = 0.0;
                bufStartIndex = peakIndex - binsToUseOnEitherSide;
                bufEndIndex = peakIndex + binsToUseOnEitherSide;
            }

            double integ = 0.0;

            // Sum in the pwrs
            for (int i = bufStartIndex; i <= bufEndIndex; i++)
            {
                integ += FftDataInMagSq[i];
            }

            // Neighbouring bins are added at edgePwrFrac only when both lie inside the trace.
            if ((bufStartIndex > 0) && (bufEndIndex < (peakLen - 1)))
            {
                integ += (FftDataInMagSq[bufStartIndex - 1] + FftDataInMagSq[bufEndIndex + 1]) * edgePwrFrac;
            }

            double calcPower = integ * multFactor / NOISE_BW;

            return CalcPower(calcPower);
        }

        /// <summary>
        /// The multiplication by TTRFL_TUNING_LOOP_NUMBER in the sums and the division cancel, so
        /// the results are 10·log10 of the mean linear level and of the mean linear SNR.
        /// </summary>
        private void CalcTrackingTrfAvgSnrAndLevel(out double snr, out double levelIndBm)
        {
            double tempPwr = 0.0;
            double tempSnr = 0.0;
           
            for (int i = 0; i < _trackingTrfMultipleAcqNumber; i++)
            {
                tempPwr = tempPwr + (_avgPwrArray[i] * TTRFL_TUNING_LOOP_NUMBER);
                tempSnr = tempSnr + (_snrArray[i] * TTRFL_TUNING_LOOP_NUMBER);
            }
            levelIndBm = 10.0 * Math.Log10(tempPwr / (_trackingTrfMultipleAcqNumber * TTRFL_TUNING_LOOP_NUMBER));
            snr = 10.0 * Math.Log10(tempSnr / (_trackingTrfMultipleAcqNumber * TTRFL_TUNING_LOOP_NUMBER));
        }


        /// <summary>
        /// Stability threshold for the non-Search branch: 4.8 dB when the signal is high, during
        /// Cal23, or in range 3 below 43 dB SNR; 0.5 dB otherwise.
        /// </summary>
        private double GetTrackingTrfStableThreshold(double snr)
        {
            // If Range 3, use threshold to 30dB and above if SNR less than 43dB as there may be 
            // frequency accuracy issues with the tuned filter at higher frequencies.
            // Worst case is LO=3GHz, IF=321.4MHz. ReceiveFreq=3.32GHz
            // The tuned filter is 3.4GHz so this will lead to a 1.9% error due to frequency error.
            // At Pout = -10dBm, N9020A-526 (SNR of 40dB) with 35dB Preamp, 4dB AT = 6dBm input level so 13dB margin.
            // At Pout = 20dBm, N9020A-503 (SNR of 40dB) with 35dB Preamp, 4dB AT = 16dBm input level so 4dB margin.
            // 4dB margin really is only sufficient so do a retune when 0dB.
            if (SignalHigh)
            {
                return 4.8;   // prefer a definite retune. Forces a check on the next measurement since unstable
            }

            if (MeasMode == SATYPES.TunedRfLvlMeasMode.Cal23)
            {
                return 4.8;
            }

            if (TunedRange <= 2)
            {
                return 0.5;
            }

            // Range 3 checks for just a little above the average to be fairly sure that
            // the Signal High or stable issue is just noise.
            // Actually we don't want to miss one only 2 - 3dB above the average
            // If it is not stable here then don't use the measurement.
            if ((TunedRange == 3) && (snr < 43))
            {
                return 4.8;
            }

            return 0.5;
        }

        /// <summary>
        /// Averages the stored linear readings, subtracts the noise power, and floors the result at
        /// _noiseIndBm - 10. Example: noise -100 dBm (1e-10) and a mean of 2e-10 (about -97 dBm)
        /// leave 1e-10, i.e. -100 dBm, above the -110 floor.
        /// </summary>
        private void CalcTrflAvgSnrAndLevel(out double snr, out double levelIndBm)
        {
            double tempPwr = 0.0;
            double tempSnr = 0.0;

            // Avg data
            for (int k = 0; k < _multipleAcqNumber; k++)
            {
                tempPwr += _avgPwrArray[k];
                tempSnr += _snrArray[k];
            }

            snr = 10.0 * Math.Log10(tempSnr / _multipleAcqNumber);
            double avgPwrWatts = tempPwr / _multipleAcqNumber;

            // Convert Noise pwr into Watt
            double noiseInWatt = Math.Pow(10.0, (_noiseIndBm / 10.0));

            // Compensate noise for 1/RBW(1KHz)
            double compensatedNoisePwrWatts = _noiseIndBm - 10.0;

            if (avgPwrWatts <= noiseInWatt)
            {
                levelIndBm = compensatedNoisePwrWatts;
            }
            else
            {
                double nsrWatts = avgPwrWatts - noiseInWatt;
                double levelAvgInDbm = 10.0 * Math.Log10(nsrWatts);

                if (levelAvgInDbm <= compensatedNoisePwrWatts)
                {
                    levelIndBm = compensatedNoisePwrWatts;
                }
                else
                {
                    levelIndBm = levelAvgInDbm;
                }
            }
        }

        /// <summary>
        /// Search stability threshold. Single runs (up to 3 s) follow the same rules as the
        /// non-Search threshold; longer runs allow 30 dB in the forced 1 Hz case below 43 dB SNR,
        /// 4.8 dB below 43 dB otherwise, and 0.5 dB at higher SNR. A high signal always gets 4.8
        /// dB.
        /// </summary>
        private double GetTrflStableThreshold(double averageTime, double snr)
        {
            if (SignalHigh)
            {
                return 4.8;
            }

            // Single vav
            if (averageTime <= 3.0)
            {
                // Prefere a definited retune. Forces a check on the next meas since unstable
                if (MeasMode == SATYPES.TunedRfLvlMeasMode.Cal23)
                {
                    return 4.8;
                }

                if (TunedRange <= 2)
                {
                    return 0.5;
                }

                //  Range 3 checks this high to be fairly high that the Signal high or stable issue
                //  Is just noice. Actuall we don't want to miss one only 2 or 3 dB high than avg.
                //  If it is not stable here then don't use measurement
                if ((TunedRange == 3) && (snr < 43))
                {
                    return 4.8;
                }

                return 0.5;
            }

            // High accu
            // Range 3 with SNR <= 43db
            // Last data is average and is below Noise + 1dB.
            // Force another average since this might have been a decimal roundoff issue.
            // In manual precaution check to make sure the signal does not stray into range 2.
            // However, this does not work well for signals below Noise + 10dB, data can
            // fluctuates by more than 1dB even at averaging time at 30s. 
            // Check the data to see if it actually similars with the last set of data.
            if (snr < 43 && _force1HzIfBw)
            {
                // if 43dB Snr or less then allow 10dB, Ifbw 1Hz wil prevent 43dB.
                return 30.0;
            }

            // For high accu meas, if SNR <= 43 dB,
            // we don't allow level greater than .5 dB
            // for the past 15 measurements
            if (snr < 43)
            {
                return 4.8;
            }

            // NormAccu or SNR>43 fine.
            return 0.5;
        }

        /// <summary>
        /// Above 18 dBm after adding SensorInsertionLoss, range 2 attenuation becomes 10 dB (Rbw
        /// under 20 Hz) or 16 dB and the range 3 preamp is disabled; otherwise the preamp is
        /// allowed and Range2Attenuation keeps its value.
        /// </summary>
        private void UpdateRange3PaAndRange2Att(double levelIndBm)
        {

            if (GetCompensatedAvgPower(levelIndBm) > 18.0)
            {
                if (Rbw < 20.0)
                {
                    Range2Attenuation = 10;
                }
                else
                {
                    Range2Attenuation = 16;
                }
                _range3PreampMode = false;

            }
            else
            {
                _range3PreampMode = true;   // Use Low/Full Preamp
            }
        }

        /// <summary>
        /// Moves to a new range and restarts stabilisation from scratch, with a new average, noise
        /// and SNR, then starts an acquisition at once.
        /// </summary>
        private void SwitchRange(int newRange)
        {
            // Set the new measurement range
            
            Trace.WriteLine("  --> Switch range");
            TunedRange = newRange;

            if (!m_Aborted)
            {
                InvokeRangeSwitchedEvent();
            }

            ResetAverageLevel();
            _needRemeasNoise = true;
            _needRemeasSnr = true;
            MeasMode = SATYPES.TunedRfLvlMeasMode.Stable;

            SetupStableAvgMeas(false);
            m_IQAcqHandler.Execute();
        }

        /// <summary>
        /// SNR in dB of the noise-subtracted power. Example: 3e-10 against a noise of 1e-10 leaves
        /// 2e-10, about 3 dB. A power below the noise uses the noise itself, giving 0 dB. The
        /// CalcPower offset cancels in the difference when _noiseIndBm came from
        /// CalcPower(_noiseInWatt).
        /// </summary>
        private double GetNoiseSubtractedSnr(double powerInWatt)
        {
            double nsrPower = powerInWatt - _noiseInWatt;

            if (nsrPower < 0.0)
            {
                nsrPower = _noiseInWatt;
            }

            double pwrInDbm = CalcPower(nsrPower);

            return pwrInDbm - _noiseIndBm;
        }

        /// <summary>
        /// Stores a reading linearly at index count when it is within the threshold of
        /// _previousLevel; otherwise discards both arrays and reports failure.
        /// </summary>
        private bool UpdateLevelAndSnrArray(int count, double level, double snr)
        {
            if (IsLevelWithinThreshold(_previousLevel, level))
            {
                _avgPwrArray[count] = Math.Pow(10.0, level / 10.0);
                _snrArray[count] = Math.Pow(10.0, snr / 10.0);
                return true;
            }

            // Clear the average arrays because the signal has changed significantly.
            // Restart the measurement.
            _avgPwrArray = null;
            _snrArray = null;
            return false;
        }

        #region SignalHigh

        private double GetCompensatedAvgPower(double inputPower)
        {
            return inputPower + SensorInsertionLoss;
        }

        /// <summary>
        /// The signal is high when level - RfTunedLevel - 28 + preamp gain exceeds -27. Example in
        /// range 3 (RfTunedLevel -24, no preamp): -5 dBm gives -9, high; -30 dBm gives -34, not
        /// high. Unlike the other events, SignalHighChanged is raised without checking m_Aborted.
        /// </summary>
        private void UpdateSigHighStatus(double currentLevel)
        {
            // is signal high?
            RfTunedLevel = GetRfTunedLevel(TunedRange);

            double sigHighLevel = currentLevel - RfTunedLevel + -28d + _preampGain;
            bool isHigh = sigHighLevel > -27.0;

            if (isHigh != SignalHigh)
            {
                SignalHigh = isHigh;
                InvokeSignalHighChangedEvent();
            }            
        }

        /// <summary>
        /// Range 1 and unknown ranges use SaRangeLevel, range 2 uses -28 + Range2Attenuation, and
        /// range 3 uses -24.
        /// </summary>
        private double GetRfTunedLevel(int range)
        {
            switch (range)
            {
                case 1:
                    return SaRangeLevel;
                case 2:
                    return (-28d + Range2Attenuation);
                case 3:
                    return -24;
                default:
                    return SaRangeLevel;    // Range1
            }
        }
        #endregion

        #region Range Calibration

        /// <summary>
        /// The threshold is recomputed on each call from the measurement type, AverageTime and
        /// _snr. The NaN test reads the _previousLevel field while the comparison uses prevLevel;
        /// every caller in this class passes _previousLevel.
        /// </summary>
        private bool IsLevelWithinThreshold(double prevLevel, double currentLevel)
        {
            if (CurrentMeasurement == SATYPES.TunedRfLvlMeas.Search)
            {
                _stableThreshold = GetTrflStableThreshold(AverageTime, _snr);
            }
            else  // Tracking Trf
            {
                _stableThreshold = GetTrackingTrfStableThreshold(_snr);
            }

            if (!double.IsNaN(_previousLevel))
            {
                bool response = Math.Abs(prevLevel - currentLevel) <= _stableThreshold;
                if (!response && !m_Aborted)
                {
                    InvokeSignalUnstableEvent();
                }
                return response;
            }

            return true;
        }

        /// <summary>
        /// Calibration is needed when the level lies within ±WindowMargin of a switching level
        /// whose cal factor is still NaN. Example: SwitchingLevel1 -80 and a margin of 2 make -82
        /// to -78 dBm trigger Range12 in range 1. Range 2 tests the Range21 window before Range23.
        /// RangeHold disables the check, and the out value defaults to Range12.
        /// </summary>
        private bool IsRangeCalNeeded(double level, out SATYPES.TunedRfLvlRangeCalMode rangeCalMode)
        {
            rangeCalMode = SATYPES.TunedRfLvlRangeCalMode.Range12;

            if (RangeHold)
            {
                return false;
            }

            switch (TunedRange)
            {
                case 1:
                    // 12
                    if ((level >= SwitchingLevel1 - WindowMargin) && (level <= SwitchingLevel1 + WindowMargin) && double.IsNaN(CalFactor2))
                    {
                        rangeCalMode = SATYPES.TunedRfLvlRangeCalMode.Range12;
                        return true;
                    }
                    return false;
                case 2:
                    // 21
                    if ((level >= SwitchingLevel1 - WindowMargin) && (level <= SwitchingLevel1 + WindowMargin) && double.IsNaN(CalFactor2))
                    {
                        rangeCalMode = SATYPES.TunedRfLvlRangeCalMode.Range21;
                        return true;
                    }
                    // 23
                    if ((level >= SwitchingLevel2 - WindowMargin) && (level <= SwitchingLevel2 + WindowMargin) && double.IsNaN(CalFactor3))
                    {
                        rangeCalMode = SATYPES.TunedRfLvlRangeCalMode.Range23;
                        return true;
                    }
                    return false;
                case 3:
                    // 32
                    if ((level >= SwitchingLevel2 - WindowMargin) && (level <= SwitchingLevel2 + WindowMargin) && double.IsNaN(CalFactor3))
                    {
                        rangeCalMode = SATYPES.TunedRfLvlRangeCalMode.Range32;
                        return true;
                    }
                    return false;
                default:
                    return false;
            }

        }

        /// <summary>
        /// Decides a range change from the level and SNR; RangeHold disables it and leaves newRange
        /// at TunedRange.
        /// </summary>
        private bool IsRangeSwitchNeeded(double level, double snr, out int newRange)
        {
            newRange = TunedRange;

            if (RangeHold)
            {
                return false;
            }

            // Increased range switch threshold to make it more stable 2012/01/31
            // Also, maximum pop-up value is 12 dB above the average
            // but this may be increased in future. Give it 14 dB margin.
            if ((CurrentMeasurement == SATYPES.TunedRfLvlMeas.Switching)
                || ((CurrentMeasurement == SATYPES.TunedRfLvlMeas.Search) && (Rbw < 100)))
            {
                // The left term reduces to snr: below 10 dB SNR, a level above -80 dBm (Switching,
                // or Search with Rbw under 100 Hz) or above -50 dBm (otherwise) never switches.
                if ((level - (level - snr)) < 10 && level > -80)  // Orginal
                {
                    return false;
                }
            }
            else if ((level - (level - snr)) < 10 && level > -50)
            {
                return false;
            }

            // Range 1 drops to 3 below SwitchingLevel2 - margin or to 2 below SwitchingLevel1 -
            // margin; ranges 2 and 3 rise to 1 above SwitchingLevel1 + margin. Example with levels
            // -80/-100 and margin 2 in range 1, the SNR gate passed: -90 dBm goes to range 2, -105
            // dBm to range 3.
            switch (TunedRange)
            {
                case 1:
                    if (level < SwitchingLevel2 - WindowMargin)
                    {
                        newRange = 3;
                        return true;
                    }
                    else if (level < SwitchingLevel1 - WindowMargin)
                    {
                        newRange = 2;
                        return true;
                    }
                    return false;
                case 2:
                    if (level > SwitchingLevel1 + WindowMargin)
                    {
                        newRange = 1;
                        return true;
                    }
                    else if (level < SwitchingLevel2 - WindowMargin)
                    {
                        newRange = 3;
                        return true;
                    }
                    return false;
                case 3:
                    if (level > SwitchingLevel1 + WindowMargin)
                    {
                        newRange = 1;
                        return true;
                    }
                    else if (level > SwitchingLevel2 + WindowMargin)
                    {
                        newRange = 2;
                        return true;
                    }
                    return false;
                default:
                    return false;
            }
        }
        #endregion

        /// <summary>
        /// Running average in linear units, returned in dB. Example: -10 and -20 dBm give (0.1 +
        /// 0.01)/2 = 0.055, about -12.6 dBm.
        /// </summary>
        private double GetStableLvlAvgLevel(double level)
        {
            // Did I pass Stable? Calculate average.
            double temp = Math.Pow(10.0, level/10.0);
            _stableLevelSum = _stableLevelSum + temp;
            _stableLevelCount = _stableLevelCount + 1.0;
            double avgLvl = _stableLevelSum / _stableLevelCount;

            return 10.0 * Math.Log10(avgLvl);
        }

        private void ResetAverageLevel()
        {
            _stableLevelSum = 0.0;
            _stableLevelCount = 0.0;
        }

        /// <summary>
        /// Converts a volts-squared power to dBm with the active input's conversion offset, after
        /// raising it to at least DEF_EPSILON.
        /// </summary>
        private double CalcPower(double input)
        {
            double volts2dbm = ActiveInput.GetVoltsSqToDbm();
            input = Math.Max(input, DEF_EPSILON);
            return (10.0 * Math.Log10(input) + volts2dbm);
        }
        #region Private Events

        /// <summary>
        /// Each Invoke method raises its event with empty arguments through
        /// EventHelper.SafeInvokeEvent.
        /// </summary>
        internal void InvokeSignalHighChangedEvent()
        {
            EventHelper.SafeInvokeEvent(SignalHighChanged, this, EventArgs.Empty);
        }

        internal void InvokeSaRangeLevelReadyEvent()
        {
            EventHelper.SafeInvokeEvent(SaRangeLevelReady, this, EventArgs.Empty);
        }

        internal void InvokeSwitchingLevelReadyEvent()
        {
            EventHelper.SafeInvokeEvent(SwitchingLevelReady, this, EventArgs.Empty);
        }

        internal void InvokeRangeSwitchedEvent()
        {
            EventHelper.SafeInvokeEvent(RangeSwitched, this, EventArgs.Empty);
        }

        internal void InvokeCalFactorChangedEvent()
        {
            EventHelper.SafeInvokeEvent(CalFactorChanged, this, EventArgs.Empty);
        }

        internal void InvokeCalFactor1NeededEvent()
        {
            EventHelper.SafeInvokeEvent(CalFactor1Needed, this, EventArgs.Empty);
        }

        internal void InvokeAutoRangeCalEvent()
        {
            EventHelper.SafeInvokeEvent(AutoRangeCal, this, EventArgs.Empty);
        }

        internal void InvokeRemainingTimeChangedEvent()
        {
            EventHelper.SafeInvokeEvent(RemainingTimeChanged, this, EventArgs.Empty);
        }

        internal void InvokeSignalUnstableEvent()
        {
            EventHelper.SafeInvokeEvent(SignalUnstable, this, EventArgs.Empty);
        }

        internal void InvokeTunedFreqNeededEvent()
        {
            EventHelper.SafeInvokeEvent(TunedFreqNeeded, this, EventArgs.Empty);
        }

        internal void InvokePreampChangedEvent()
        {
            EventHelper.SafeInvokeEvent(PreampChanged, this, EventArgs.Empty);
        }


        #endregion


        #endregion Protected

        #region Dispose
        /// <summary>
        /// Set once Dispose has run; Dispose then returns early, and PrepareResources throws.
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// Disposes the FFT conductor only for an explicit dispose, but drops the reference either
        /// way before disposing the base.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            if (disposing && _fftConductor != null)
            {
                _fftConductor.Dispose();
            }
            _fftConductor = null;
            base.Dispose(disposing);
            m_disposed = true;
        }

        /// <summary>
        /// Prepares the base and the results conductor, refuses a disposed object, then calls
        /// AllocSegment on each segment with the full interleaved size and resizes it to zero
        /// length.
        /// </summary>
        public override void PrepareResources()
        {
            base.PrepareResources();

            _fftResultsConductor.PrepareResources();

            if (m_disposed)
            {
                throw new ObjectDisposedException("Trfl");
            }

            AllocSegment(IqAcqData, MAX_ACQ_POINTS * 2);
            IqAcqData.Resize(0);
            AllocSegment(FftDataInMagSq, MAX_ACQ_POINTS * 2);
            FftDataInMagSq.Resize(0);
            AllocSegment(FftDataInMagSqLog, MAX_ACQ_POINTS * 2);
            FftDataInMagSqLog.Resize(0);
            AllocSegment(FftAverageData, MAX_ACQ_POINTS * 2);
            FftAverageData.Resize(0);
        }

        /// <summary>
        /// Releases both FFT helpers and shrinks each assigned segment to zero length before the
        /// base releases its resources.
        /// </summary>
        public override void ReleaseResources()
        {
            _fftConductor.ReleaseResources();
            _fftResultsConductor.ReleaseResources();

            if (IqAcqData != null)
            {
                IqAcqData.Resize(0);
            }
            if (FftDataInMagSq != null)
            {
                FftDataInMagSq.Resize(0);
            }
            if (FftDataInMagSqLog != null)
            {
                FftDataInMagSqLog.Resize(0);
            }
            if (FftAverageData != null)
            {
                FftAverageData.Resize(0);
            }

            base.ReleaseResources();

        }
        #endregion
    }
}
