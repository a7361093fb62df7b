/*
 * Runs a swept frequency counter: each sweep over one frequency range is peak-searched against a
 * per-range threshold, and the first peak after sorting by Y is handed to a FreqCount physics
 * request that counts its frequency over GateTime. SetupTask resets the search state,
 * SetPhysicsParams configures the acquisition for the current range, and DoPostProcess then starts
 * the count, remeasures after an attenuation change, or steps to another range when no peak is
 * found. Ranges 1–2 are DC coupled and ranges 3–5 AC coupled, each group with its own no-peak
 * counter. A ManualResetEvent is cleared while a count runs and set on its completion, so
 * ExecuteTask and AbortTask wait for an outstanding count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Agilent.Physics;
using Agilent.SA.GPSA;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Instrument;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.Types;
using Keysight.NativeMemory.Arrays;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Base MAC (MAIN-Acquisition-Computation) measurement
    /// for Swept Frequency Counter. </summary>
    [MacEngine("Freq Counter Class", "Measurement")]
    public class FreqCounter : MacSweptMeasBase
    {
        /// <summary>
        /// Max length of the swept frequency counter trace
        /// </summary>
        public const int SWEPT_MAX_LENGTH = 40001;
        /// <summary>
        /// Gate time applied at construction, and also used as the sweep time of every range sweep
        /// in SetPhysicsParams, independent of the GateTime property.
        /// </summary>
        private const double DEFAULT_GATE_TIME = 0.1;

        /// <summary>
        /// Set at the end of Dispose so a second call does nothing.
        /// </summary>
        private bool _disposed;
        private PeakSearch _peakSearch;
        private FreqCount _freqCount;
        private MmrAutorange _mmrAutorange;

        /// <summary>
        /// Kept in a field so Dispose can unsubscribe the same delegate that the constructor
        /// attached.
        /// </summary>
        private CountComplete _freqCountPhysicsFreqCntCompleteEventHandler;

        /// <summary>
        /// Five fixed frequency bands searched in order; the start and stop of each come from
        /// GetRangeStartFreq and GetRangeStopFreq.
        /// </summary>
        private enum MeasRange
        {
            Range1, Range2, Range3, Range4, Range5
        }

        /// <summary>
        /// Range that the next setup and post-process work on; moved by SetMeasRangeForTuningFreq
        /// and by the Increase methods.
        /// </summary>
        private MeasRange _measRange = MeasRange.Range1;
        private List<MeasRange> _dcMeasRangeList;
        private List<MeasRange> _acMeasRangeList;
        /// <summary>
        /// Threshold actually given to the peak search, derived from Threshold plus a per-range
        /// offset in SetPhysicsParams.
        /// </summary>
        private double _correctedThreshold;

        private EventHandler _adcOverloadEventHandler;
        private SweepParms _sweepParams;
        /// <summary>
        /// Signaled while no frequency count is in flight; starts signaled so the first ExecuteTask
        /// does not block.
        /// </summary>
        private ManualResetEvent _counterIdle;

        /// <summary>
        /// Serializes the prepare and release work done by the Enabled setter.
        /// </summary>
        private object _lock = new object();

        // NO PEAK (SIG <= Threshold) COUNTER
        private int _dcNoPeakCounter;

        /// <summary>
        /// Counts consecutive peakless sweeps in AC ranges; IncreaseMeasRange compares it with the
        /// AC list size to know when every AC range has been tried.
        /// </summary>
        private int _acNoPeakCounter;
        /// <summary>
        /// Set once a full DC-then-AC search found no peak; makes DoPostProcess report a low signal
        /// instead of sweeping again.
        /// </summary>
        private bool _hasNoPeakForAllRanges;
        /// <summary>
        /// Allows one extra restart from the DC ranges after the first full pass fails, before the
        /// search is declared peakless.
        /// </summary>
        private bool _forceRestartDc;

        /// <summary> 
        /// Constructor
        /// </summary>
        public FreqCounter()
        {
            // Ranges 1 and 2 form the DC-coupled group; SetPhysicsParams sets DC coupling exactly
            // when the range is in this list.
            _dcMeasRangeList = new List<MeasRange>();
            _dcMeasRangeList.Add(MeasRange.Range1);
            _dcMeasRangeList.Add(MeasRange.Range2);

            // Ranges 3 to 5 form the AC-coupled group.
            _acMeasRangeList = new List<MeasRange>();
            _acMeasRangeList.Add(MeasRange.Range3);
            _acMeasRangeList.Add(MeasRange.Range4);
            _acMeasRangeList.Add(MeasRange.Range5);

            // One-element trace until the first post-process copies acquired data into it.
            Trace = new DoubleArray(1);
            AutoThreshold = true;
            Threshold = -57;
            GateTime = DEFAULT_GATE_TIME;

            TuningMode = true;
            TuningFreq = 1e9;

            IPhysicsServer phyServ = InstrumentServiceProvider.GetService<IPhysicsServer>();
            PhysicsRequestFactory physicsReqFactory = new PhysicsRequestFactory(phyServ);

            _sweepParams = new SweepParms();

            // Passes the same _sweepParams object that SetPhysicsParams and ExecuteFreqCounter
            // fill in, so the count uses the settings written there.
            _freqCount = new FreqCount(physicsReqFactory, _sweepParams, (Hashtable)null, m_arrManObserver);
            _freqCountPhysicsFreqCntCompleteEventHandler = OnFreqCountPhysicsFreqCntComplete;
            _freqCount.PhysicsFreqCntComplete +=
                _freqCountPhysicsFreqCntCompleteEventHandler;

            _peakSearch = new PeakSearch();

            _mmrAutorange = new MmrAutorange(2);

            _counterIdle = new ManualResetEvent(true);
        }

        /// <summary>
        /// Reclaim all resources in use by this class
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Guard so resources are released only once.
            if (false == _disposed)
            {
                if (disposing)
                {
                    // Unsubscribes before base disposal so no overload callback reaches a disposed
                    // measurement.
                    if (null != m_AcqHandler)
                    {
                        m_AcqHandler.ADCOverload -=
                            _adcOverloadEventHandler;
                    }

                    if (null != _freqCount)
                    {
                        _freqCount.PhysicsFreqCntComplete -=
                            _freqCountPhysicsFreqCntCompleteEventHandler;
                        _freqCount.Dispose();
                    }

                    if (null != _peakSearch)
                    {
                        _peakSearch.Dispose();
                    }
                }

                // References are cleared for both disposal paths, including finalization.
                _freqCount = null;
                _peakSearch = null;

                base.Dispose(disposing);
                _disposed = true;
            }
        }

        /// <summary>
        /// Prepare an instance of measurement obtaining and clearing
        /// all resources necessary for its execution
        /// </summary>
        public override void PrepareResources()
        {
            base.PrepareResources();
        }

        /// <summary>
        /// Release all resources currently owned by the measurement
        /// </summary>
        public override void ReleaseResources()
        {
            base.ReleaseResources();
        }

        /// <summary>
        /// Enables and disables acquisition, prepares resources for acquisition
        /// when set "Enabled" to "true", releases resources when set it to "false".
        /// </summary>
        public override bool Enabled
        {
            get => m_Enabled;
            
            set
            {
                // Base state changes first, then resources are prepared or released under _lock.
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
            }
        }

        /// <summary>
        /// Initialize the measurement with a MAC handler
        /// </summary>
        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);

            // Attaches the overload handler and copies the input/output settings into
            // _sweepParams, so the count starts with the device's current front-end setup.
            m_AcqHandler.Initialize(null);
            _adcOverloadEventHandler =
                    EventHandlerFactory.Create(OnADCOverload, true);
            m_AcqHandler.ADCOverload += _adcOverloadEventHandler;

            _sweepParams.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.FromDeviceSettings;
            m_ioSettings.ApplySettings(_sweepParams.SAInputOutputs);
            m_ioSettings.AddToReplicateList(_sweepParams.SAInputOutputs);
        }

        /// <summary>
        /// Construct and add all the measurement extra scpi variables
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();

            // Slot filled with the acquisition status bits on each DoPostProcess.
            m_Variables.Add("StatusBits", null);
        }

        ///<summary>
        ///Update Measurement with the properties from the control
        ///</summary>
        private void SetPhysicsParams(MeasRange range)
        {
            // Centers the sweep on the whole range; for Range1 (10 kHz to 300 kHz) that gives
            // center 155 kHz and span 290 kHz.
            m_AcqHandler.CenterFrequency = GetRangeCenterFreq(range);
            m_AcqHandler.Span = GetRangeSpan(range);

            // The peak search is limited to the same start and stop frequencies as the sweep.
            _peakSearch.StartFrequency = GetRangeStartFreq(range);
            _peakSearch.StopFrequency = GetRangeStopFreq(range);
            m_ioSettings.DCCoupled = _dcMeasRangeList.Contains(range);
            m_ioSettings.ApplySettings(m_AcqHandler.SAInputOutputs);

            // Each range has its own RBW/VBW and threshold offset; with the default Threshold of
            // -57 the corrected values are -57, -65, -60, -48 and -45 for Range1 to Range5.
            switch (range)
            {
                case MeasRange.Range1:
                    m_AcqHandler.ResolutionBW = 2700;
                    m_AcqHandler.VideoBW = 2700;
                    _peakSearch.ResolutionBandwidth = 2700;
                    _correctedThreshold = Threshold;
                    break;

                case MeasRange.Range2:
                    m_AcqHandler.ResolutionBW = 91e3;
                    m_AcqHandler.VideoBW = 91e3;
                    _peakSearch.ResolutionBandwidth = 91e3;
                    _correctedThreshold = Threshold - 8;
                    break;

                case MeasRange.Range3:
                    m_AcqHandler.ResolutionBW = 3e6;
                    m_AcqHandler.VideoBW = 3e6;
                    _peakSearch.ResolutionBandwidth = 3e6;
                    _correctedThreshold = Threshold - 3;
                    break;

                case MeasRange.Range4:
                    m_AcqHandler.ResolutionBW = 3e6;
                    m_AcqHandler.VideoBW = 3e6;
                    _peakSearch.ResolutionBandwidth = 3e6;
                    _correctedThreshold = Threshold + 9;
                    break;

                case MeasRange.Range5:
                    m_AcqHandler.ResolutionBW = 3e6;
                    m_AcqHandler.VideoBW = 3e6;
                    _peakSearch.ResolutionBandwidth = 3e6;
                    _correctedThreshold = Threshold + 12;
                    break;
            }
        }

        /// <summary>
        /// Moves to a chosen range and runs the base setup without resetting the counters and flags
        /// that the public SetupTask override clears.
        /// </summary>
        private void SetupTask(MeasRange range)
        {
            _measRange = range;
            base.SetupTask();
        }

        protected override void SetupTask()
        {
            // Full reset of the range search: counters, flags, autorange count, and back to
            // Range1, with one DC restart allowed again.
            ProtectCouplingSwitch = false;
            _forceRestartDc = true;
            _hasNoPeakForAllRanges = false;
            _dcNoPeakCounter = 0;
            _acNoPeakCounter = 0;
            _mmrAutorange.ResetCount();
            _measRange = MeasRange.Range1;
            base.SetupTask();
        }

        protected override void SetPhysicsParams()
        {
            base.SetPhysicsParams();

            // Fixed 1001-point trace with a peak detector, so a narrow signal keeps its peak level
            // in the trace.
            m_AcqHandler.DataAmount = DataAmount = 1001;
            m_AcqHandler.LoMode = PhysicsEnums.LOMode.Default;
            m_AcqHandler.DetectorMode = PhysicsEnums.DetectorMode.Peak;
            m_AcqHandler.SweepTime = DEFAULT_GATE_TIME;

            // Without tuning mode the range is fixed by TuningFreq instead of being searched.
            if (!TuningMode)
            {
                SetMeasRangeForTuningFreq();
            }

            SetPhysicsParams(_measRange);

            // A file source (playback) is kept for the sweep and the count; otherwise both use the
            // local input.
            if (DataSourceLocationType == PhysicsEnums.LocationType.File)
            {
                _sweepParams.DataSourceParam = (string)m_Variables["DataSourceLocation"].Value;
                _sweepParams.DataSourceType = SweepSpec.DataSourceType.File;
            }
            else
            {
                DataSourceLocationType = PhysicsEnums.LocationType.Local;
                _sweepParams.DataSourceParam = "localhost";
                _sweepParams.DataSourceType = SweepSpec.DataSourceType.Local;
            }
            _sweepParams.ApplySAInputOutputSettings();
        }

        /// <summary>
        /// Picks the first range whose stop frequency reaches TuningFreq; e.g. for 1e9 Range1 (stop
        /// 300e3) and Range2 (stop 20e6) are passed, and Range3 (stop 3.6e9) is kept.
        /// </summary>
        private void SetMeasRangeForTuningFreq()
        {
            _measRange = MeasRange.Range1;
            while (GetRangeStopFreq(_measRange) < TuningFreq)
            {
                _measRange = _measRange.Next();
            }
        }

        /// <summary>
        /// Blocks while a frequency count started from post-processing is still running, so a new
        /// sweep does not overlap it.
        /// </summary>
        protected override void ExecuteTask()
        {
            _counterIdle.WaitOne();
            base.ExecuteTask();
        }

        /// <summary>
        /// Also waits for any running count, so abort never lands between ExecuteFreqCounter and
        /// its completion handler.
        /// </summary>
        protected override void AbortTask()
        {
            _counterIdle.WaitOne();
            base.AbortTask();
        }

        /// <summary>
        /// This method is called by process data thread so user can
        /// execute any code that does not affect acquisition
        /// </summary>
        protected override void DoPartialDataProcess()
        {
            // Does no partial processing; the abort check is the only step.
            if (m_Aborted)
            {
                return;
            }
        }

        /// <summary>
        /// This method is called by process data thread so user can
        /// execute any code that does not affect acquisition
        /// </summary>
        protected override void DoPostProcess()
        {
            if (m_Aborted)
            {
                return;
            }
            // Publishes status bits and copies the acquired data into Trace before the peak search
            // reads it.
            m_Variables["StatusBits"].Value = m_AcqHandler.StatusBits;
            NativeArray.CopyFrom(Trace, m_AcqHandler.Data);

            _peakSearch.Trace = Trace;
            // Zero excursion means every point above the corrected threshold can count as a peak.
            _peakSearch.Excursion = 0;
            _peakSearch.Threshold = _correctedThreshold;
            // FREQ COUNT ROUTINE - READ TRACE AND DECIDE WHICH FREQ TO USE
            var topXYList = _peakSearch.GetPeaksXYList();

            if (topXYList.Count > 0)
            {
                // After sorting, element 0 supplies both the level for autoranging and the
                // frequency to count.
                topXYList.Sort(new XYPair.SortByY());
                // A peak in the current range resets the no-peak counter of that range's coupling
                // group only.
                ClearNoPeakCounter();
                bool isNeedRemeasure = RfInputRanging && _mmrAutorange.Execute(
                    topXYList[0].Y, m_AcqHandler.CenterFrequency);
                // if input ranging is on we have to remeasure when found
                // mechanical attenuation is changed
                if (isNeedRemeasure)
                {
                    // The new mechanical attenuation is applied and the same range is swept again;
                    // no count starts for this sweep.
                    MechanicalAttenuation = _mmrAutorange.MechAtten;
                    base.SetupTask();
                    ExecuteTask();
                    return;
                }
                else
                {
                    // Any found peak lifts the coupling protection, so the DC ranges become
                    // reachable again in a later search.
                    ProtectCouplingSwitch = false;
                    if (_hasNoPeakForAllRanges)
                    {
                        /* restart counter from DC ranges changing the stragedy:
                         * because FreqCounter cannt switch to the DC range from
                         * AC range if it has peak on it so a simple disable-enable
                         * muaset procedure is not correct
                         */
                        _hasNoPeakForAllRanges = false;
                        _forceRestartDc = true;
                    }
                }

                ExecuteFreqCounter(topXYList[0].X);
            }
            else
            {
                // Tuning mode walks through the ranges until a peak appears; otherwise the single
                // fixed range simply reports a low signal.
                if (TuningMode)
                {
                    IncreaseNoPeakCounter();
                    IncreaseMeasRange();
                    if (_hasNoPeakForAllRanges)
                    {
                        {
                            // All ranges failed: the results are marked with -999, DC switching is
                            // blocked, the next range is set up but not executed, and completion
                            // is reported.
                            SigLow = true;
                            ProtectCouplingSwitch = true;
                            CounterResult = -999;
                            MaxPower = -999;

                            SetupTask(_measRange);
                            SafeInvokeCompletedEvent(this, EventArgs.Empty);
                        }
                    }
                    else
                    {
                        // Still ranges to try: set up the next range and sweep it at once.
                        SetupTask(_measRange);
                        ExecuteTask();
                    }
                }
                else
                {
                    SigLow = true;
                    CounterResult = -999;
                    MaxPower = -999;

                    SafeInvokeCompletedEvent(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Clears only the counter of the coupling group the current range belongs to.
        /// </summary>
        private void ClearNoPeakCounter()
        {
            if (_dcMeasRangeList.Contains(_measRange))
            {
                _dcNoPeakCounter = 0;
            }
            else
            {
                _acNoPeakCounter = 0;
            }
        }

        private void IncreaseNoPeakCounter()
        {
            if (_dcMeasRangeList.Contains(_measRange))
            {
                _dcNoPeakCounter++;
            }
            else
            {
                _acNoPeakCounter++;
            }
        }

        /// <summary>
        /// Chooses the next range. From the reset state, misses step Range1 to Range2 (DC count
        /// reaches 2), then Range3, Range4, Range5 (AC count reaches 3), then one DC restart with
        /// both counters at 0; a second full miss sets _hasNoPeakForAllRanges and moves to the next
        /// AC range.
        /// </summary>
        private void IncreaseMeasRange()
        {
            // The DC group is skipped while ProtectCouplingSwitch is set, so after a peakless
            // search only AC ranges are retried.
            if (_dcNoPeakCounter < _dcMeasRangeList.Count
                && !ProtectCouplingSwitch)
            {
                IncreaseDcMeasRange();
            }
            else if (_acNoPeakCounter < _acMeasRangeList.Count)
            {
                IncreaseAcMeasRange();
            }
            else
            {
                if (_forceRestartDc)
                {
                    _forceRestartDc = false;
                    _dcNoPeakCounter = 0;
                    _acNoPeakCounter = 0;
                    IncreaseDcMeasRange();
                }
                else
                {
                    _hasNoPeakForAllRanges = true;
                    IncreaseAcMeasRange();
                }
            }
        }

        /// <summary>
        /// Steps with Next until it lands on a range outside the DC group.
        /// </summary>
        private void IncreaseAcMeasRange()
        {
            do
            {
                _measRange = _measRange.Next();
            }
            while (_dcMeasRangeList.Contains(_measRange));
        }

        /// <summary>
        /// Steps with Next until it lands on a range outside the AC group.
        /// </summary>
        private void IncreaseDcMeasRange()
        {
            do
            {
                _measRange = _measRange.Next();
            }
            while (_acMeasRangeList.Contains(_measRange));
        }

        private void ExecuteFreqCounter(double centerFreq)
        {
            if (m_Aborted)
            {
                return;
            }

            // Marks a count as in flight; OnFreqCountPhysicsFreqCntComplete sets the event again.
            _counterIdle.Reset();

            {
                _sweepParams.CenterFrequency = centerFreq;
                // The count sweep is centered on the peak with the range span capped at 2 GHz;
                // e.g. Range3's 3.59 GHz span becomes 2 GHz, while Range2's 19.7 MHz is kept.
                _sweepParams.Span = (m_AcqHandler.Span < 2e9)
                    ? m_AcqHandler.Span : 2e9;
                _sweepParams.ResolutionBW = ResolutionBW;
                _sweepParams.VideoBW1 = m_AcqHandler.VideoBW;
                _sweepParams.SweepTime = m_AcqHandler.SweepTime;
                _sweepParams.SimultaneousTraces = 1;
                _sweepParams.BandLock = -1;
                _sweepParams.LoBandLock = -1;
                _sweepParams.AcquisitionTech =
                    AcquisitionTech.Default;
                _sweepParams.AutoTech = false;
                _sweepParams.AutoTechRule = SwpTypeAutoRule.NoChange;
                _sweepParams.Detector1 = Types.Detector.Peak;
                _sweepParams.SweepTimeRule = SwpTimeAutoRule.NoChange;
                _sweepParams.PhaseNoiseOpt = PhaseNoiseOpt.LowPhaseNoise2;
                _sweepParams.ElecAttenuation = m_AcqHandler.ElecAttenuation;
                _sweepParams.MechAttenuation = m_AcqHandler.MechAttenuation;
                _sweepParams.SecondInputAttenuation = m_AcqHandler.SecondInputAttenuation;
                _sweepParams.DataAmount = 1001;
                _sweepParams.FeGainMode = ManualAutoOff.OFF;
                _sweepParams.UsePreselector = m_AcqHandler.UsePreSelector;
                
                // The current input/output settings are copied in last, just before the count
                // runs.
                m_ioSettings.ApplySettings(_sweepParams.SAInputOutputs);
                _freqCount.Execute(centerFreq, GateTime);
            }
        }

        /// <summary>
        /// Set after a peakless search so IncreaseMeasRange skips the DC ranges; cleared when a
        /// peak is found or on a full SetupTask.
        /// </summary>
        public bool ProtectCouplingSwitch { get; set; }

        public bool AutoThreshold { get; set; }
        public double Threshold { get; set; }
        public double GateTime { get; set; }

        // when tuning the freq counter will measure
        // in every range from 1 to 5
        public double TuningFreq { get; set; }

        public bool TuningMode { get; set; }

        /// <summary>
        /// When true, measurement would set the attenuation according to signal power.
        /// </summary>
        public bool RfInputRanging { get; set; }

        /// <summary>
        /// Set from the count's peak power, or -999 when no peak was found.
        /// </summary>
        public double MaxPower { get; private set; }
        public double CounterResult { get; private set; }

        public DoubleArray Trace { get; private set; }

        /// <summary>
        /// Set on any no-peak result and cleared only by ResetSigLow.
        /// </summary>
        public bool SigLow { get; private set; }
        /// <summary>
        /// Counted frequency minus TuningFreq in fixed-range mode, e.g. 1.0000012e9 - 1e9 = 1200;
        /// always 0 in tuning mode.
        /// </summary>
        public double TuningFreqError { get; private set; }

        /// <summary>
        /// Completion of the physics count: results are stored and completion is raised before the
        /// idle event is set, so waiting ExecuteTask or AbortTask calls resume only after listeners
        /// ran.
        /// </summary>
        private void OnFreqCountPhysicsFreqCntComplete()
        {
            CounterResult = _freqCount.CounterResult;
            MaxPower = _freqCount.PeakPower;
            TuningFreqError = TuningMode ? 0
                : CounterResult - TuningFreq;

            SafeInvokeCompletedEvent(this, EventArgs.Empty);
            _counterIdle.Set();
        }

        public event EventHandler AdcOverload;

        /// <summary>
        /// Forwards the base overload notification to subscribers of AdcOverload.
        /// </summary>
        protected override void DoADCOverload()
        {
            EventHelper.SafeInvokeEvent(AdcOverload, this, EventArgs.Empty);
        }

        public void ResetSigLow()
        {
            SigLow = false;
        }

        /// <summary>
        /// Lower edge of each range; Range5's upper edge is the platform's maximum frequency.
        /// </summary>
        private double GetRangeStartFreq(MeasRange range)
        {
            switch (range)
            {
                case MeasRange.Range1:
                    return 10e3;
                case MeasRange.Range2:
                    return 300e3;
                case MeasRange.Range3:
                    return 10e6;
                case MeasRange.Range4:
                    return 3.6e9;
                case MeasRange.Range5:
                    return 26.5e9;
                default:
                    return 10e3;
            }
        }

        private double GetRangeStopFreq(MeasRange range)
        {
            switch (range)
            {
                case MeasRange.Range1:
                    return 300e3;
                case MeasRange.Range2:
                    return 20e6;
                case MeasRange.Range3:
                    return 3.6e9;
                case MeasRange.Range4:
                    return 26.5e9;
                case MeasRange.Range5:
                    // Upper edge of the highest range comes from the platform database entry
                    // FreqMax.
                    return (double)this.PlatformDatabase["FreqMax"];
                default:
                    return 300e3;
            }
        }

        /// <summary>
        /// Span and center are derived from the edges, e.g. Range2 gives span 19.7e6 and center
        /// 10.15e6.
        /// </summary>
        private double GetRangeSpan(MeasRange range)
        {
            return GetRangeStopFreq(range) - GetRangeStartFreq(range);
        }

        private double GetRangeCenterFreq(MeasRange range)
        {
            return GetRangeStartFreq(range) + (GetRangeSpan(range) / 2);
        }
    }
}
