/*
 * Finds a carrier signal and its power for the spectrum-analyzer measurement layer behind the
 * IMacEngine interface, reporting results through a Variables collection that the public
 * properties read and write. Setup refreshes input/output settings and clears the abort flag and
 * the previous result. Execute can first run a blocking full-range search made of swept
 * acquisitions; each one is started under m_lock and resumes when OnSweepAcqCompleted or Abort
 * pulses that lock. Each trace is leveled by a least-squares line fit, and the point rising most
 * above the fit is taken as the carrier. A frequency count, when available, then refines the
 * center frequency and power and raises Completed; otherwise Completed is raised from a
 * thread-pool thread.
 */
using System;
using System.Collections.Generic;
using Physics = Agilent.Physics;
using Agilent.SA.GPSA;
using Agilent.SA.GPSA.Rules;
using Agilent.SA.Utils;
using Agilent.SA.MAC;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Types;
using Agilent.SA.Dsp;
using Agilent.Common.MemoryManager;




namespace Agilent.SA.MAC
{
    /// <summary>
    /// IMAC class: Carrier power search
    /// Carrier 찾기 SW, 18th Feb. 2016.
    /// </summary>
    public class CarrierSearchEngine : IMacEngine
    {
        #region Constructor & Destructor

        #region Constructor
        //constructor
        public CarrierSearchEngine(IArrayManagerObserverImpl parentArrManObserver) : this("localhost", parentArrManObserver) { }


        /// <summary>
        /// Builds the physics request factory from the registered instrument server when one
        /// exists, otherwise from hostName. It then wires the sweep acquisition handler, the
        /// optional frequency counter and the array-manager observer to their completion handlers.
        /// Both the sweep parameters and the sweep handler are set to always copy and are added to
        /// the settings replicate list, so settings applied through that list reach both.
        /// </summary>
        public CarrierSearchEngine(string hostName, IArrayManagerObserverImpl parentArrManObserver)
        {
            Agilent.Physics.PhysicsRequestFactory factory = null;

            Agilent.Physics.IPhysicsServer instrumentServer = InstInterfaces.InstrumentServiceProvider.GetService<Agilent.Physics.IPhysicsServer>();

            if (instrumentServer == null)
            {
                factory = new Agilent.Physics.PhysicsRequestFactory(hostName);
            }
            else
            {
                factory = new Agilent.Physics.PhysicsRequestFactory(instrumentServer);
            }
            
            // m_variables comes from a field initializer, so it already exists here even though
            // its default entries are only added by ConstructVariables at the end.
            m_ioSettings = new SAInputOutputProperties(m_variables, "CarrierPwrSrch");

            m_traceDataBuffer = new ArraySegmentEx<double>();
            m_arrManObserver = new ArrayManagerObserver();
            m_arrManObserverAllocateArraySegmentsEventHandler = new EventHandler(OnAllocateArraySegments);
            m_arrManObserver.AllocateArraySegments += m_arrManObserverAllocateArraySegmentsEventHandler;
            m_arrManObserver.AddParentArrayManagerObserver(parentArrManObserver);

            // Created before FreqCount, so the counter receives the same m_sweepParams object that
            // Execute later configures.
            m_sweepParams = new SweepParms();

            // Without frequency counting m_freqCount stays null, and Execute completes without it.
            if (IoUtils.IsFrequencyCountAvailable)
            {
                m_freqCount = new FreqCount(factory, m_sweepParams, null, m_arrManObserver);
                m_freqCountPhysicsFreqCntCompleteEventHandler = new CountComplete(OnFreqCountPhysicsFreqCntComplete);
                m_freqCount.PhysicsFreqCntComplete += m_freqCountPhysicsFreqCntCompleteEventHandler;
            }

            m_sweepAcqHandler = new SASweepAcqHandler(hostName, 40001, DataFormatSwept.Double, false);
            m_sweepAcqHandler.AddParentArrayManagerObserver(parentArrManObserver);
            m_sweepAcqHandler.ID = -1;
            m_sweepAcqCompletedEventHandler = new EventHandler(OnSweepAcqCompleted);
            m_sweepAcqHandler.Completed += m_sweepAcqCompletedEventHandler;
            m_sweepAcqHandler.Initialize(null);
            m_sweepAcqHandler.LowNoiseTuning = OnOffAuto.On;

            // Used only by FullRangeCarrierSearch to compute each sweep's time from its frequency
            // range, bandwidths and point count.
            m_sweepTimeRule = new SweepTimeRule(factory, Agilent.Physics.DataSource.LocationType.Local, false);

            m_sweepParams.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.AlwaysCopy;
            m_ioSettings.ApplySettings(m_sweepParams.SAInputOutputs);
            m_ioSettings.AddToReplicateList(m_sweepParams.SAInputOutputs);

            m_sweepAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.AlwaysCopy;
            m_ioSettings.ApplySettings(m_sweepAcqHandler.SAInputOutputs);
            m_ioSettings.AddToReplicateList(m_sweepAcqHandler.SAInputOutputs);

            ConstructVariables();
        }

        /// <summary>
        /// Default values for every key the public properties read. The casts in those properties
        /// rely on these value types: double for frequencies, power and attenuation, and bool for
        /// flags. The three data-source entries are stored under the strings in NameStrings, not
        /// under their constant names.
        /// </summary>
        private void ConstructVariables()
        {
            m_variables.Add(NameStrings.CenterFrequency, 1e9);
            m_variables.Add(NameStrings.HWStartFrequency, 0.0);
            m_variables.Add(NameStrings.HWStopFrequency, 0.0);
            m_variables.Add(NameStrings.FullRangeSearch, false);
            m_variables.Add(NameStrings.MaxPower, 0.0);
            m_variables.Add(NameStrings.CarrierFound, false);
            m_variables.Add(NameStrings.SecondInputAttenuation, 20.0);
            m_variables.Add(NameStrings.PhysicsDataSimulationType, SimulationType.Normal);
            m_variables.Add(NameStrings.PhysicsSourceLocation, "PSA3");
            m_variables.Add(NameStrings.PhysicsLocationType, LocationType.Simulation);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Each property is a typed view over m_variables, so a value set by name through Variables
        /// and one set here are the same. Storing a value of another type under the key makes the
        /// getter's cast throw InvalidCastException. CenterFrequency is both an input, where the
        /// count is taken, and an output, overwritten by the search and by the counter.
        /// </summary>
        public double CenterFrequency
        {
            get { return (double)m_variables[NameStrings.CenterFrequency].Value; }
            set { m_variables[NameStrings.CenterFrequency].Value = value; }
        }

        public double HWStartFrequency
        {
            get { return (double)m_variables[NameStrings.HWStartFrequency].Value; }
            set { m_variables[NameStrings.HWStartFrequency].Value = value; }
        }

        public double HWStopFrequency
        {
            get { return (double)m_variables[NameStrings.HWStopFrequency].Value; }
            set { m_variables[NameStrings.HWStopFrequency].Value = value; }
        }

        public bool FullRangeSearch
        {
            get { return (bool)m_variables[NameStrings.FullRangeSearch].Value; }
            set { m_variables[NameStrings.FullRangeSearch].Value = value; }
        }

        public double MaxPower
        {
            get { return (double)m_variables[NameStrings.MaxPower].Value; }
            set { m_variables[NameStrings.MaxPower].Value = value; }
        }

        public bool CarrierFound
        {
            get { return (bool)m_variables[NameStrings.CarrierFound].Value; }
            set { m_variables[NameStrings.CarrierFound].Value = value; }
        }

        public double SecondInputAttenuation
        {
            get { return (double)m_variables[NameStrings.SecondInputAttenuation].Value; }
            set { m_variables[NameStrings.SecondInputAttenuation].Value = value; }
        }

        #endregion Public Properties

        #region Private const variables

        /// <summary>
        /// Attenuation steps of the full-range overload ladder: the first sweep uses 6 dB
        /// mechanical with 0 dB electronic. After an overload it moves to 30 dB mechanical, then
        /// adds 24 dB electronic.
        /// </summary>
        private const double MAX_M_ATTEN_VALUE = 40.0;
        private const double MIN_M_ATTEN_VALUE = 0.0;
        private const double REF_M_ATTEN_VALUE = 6.0;

        private const double MAX_E_ATTEN_VALUE = 24.0;
        private const double MIN_E_ATTEN_VALUE = 0.0;

        private const double LIMIT_M_ATTEN_VALUE = 30.0;
        private const double LIMIT_M_ATTEN_ONLY_VALUE = 40.0;

        private const double MAX_TOTAL_ATTEN_VALUE = 64.0;
        private const double MIN_TOTAL_ATTEN_VALUE = 0.0;

        /// <summary>
        /// Keys in the sweep handler's ErrorsAndWarnings that OnSweepAcqCompleted treats as an ADC
        /// overload.
        /// </summary>
        private const int ERROR_INDEX_HW_ADC_OVERLOAD = 1011;
        private const int WARNING_INDEX_HW_ADC_OVERLOAD = 1084;

        /// <summary>
        /// Point count for the full-range sweeps, and the maximum length allocated for the trace
        /// buffer.
        /// </summary>
        private const int MAX_TRACE_POINTS = 5001;
        /// <summary>
        /// A trace counts as holding a carrier when its peak stands more than this above the
        /// average around it, in trace data units.
        /// </summary>
        private const double MIN_NOISE_MAX_POWER_DIFF = 15.0;

        /// <summary>
        /// The zoom sweep's resolution bandwidth is its span divided by this ratio.
        /// </summary>
        private const int SPAN_RBW_RATIO = 106;

        #endregion Private const variables

        #region Private Members

        private Variables m_variables = new Variables();

        private SASweepAcqHandler m_sweepAcqHandler;
        private EventHandler m_sweepAcqCompletedEventHandler;
        private FreqCount m_freqCount;
        private CountComplete m_freqCountPhysicsFreqCntCompleteEventHandler;
        private SweepTimeRule m_sweepTimeRule;
        private SweepParms m_sweepParams;

        private SAInputOutputProperties m_ioSettings;
        private CopyFromSystemOnSetupType m_CopyFromSystemOnSetup; 

        /// <summary>
        /// Set by OnSweepAcqCompleted when an overload code appears, and cleared at the start of
        /// each DoSweepAcquisition, so it reflects only the latest sweep.
        /// </summary>
        private bool m_isADCOverload;
        /// <summary>
        /// Set by Abort and cleared by Setup. While it is true, DoSweepAcquisition returns without
        /// sweeping.
        /// </summary>
        private bool m_aborted;

        /// <summary>
        /// Width of the low-frequency region masked as LO feedthrough on LF and LB inputs, computed
        /// by FindCarrierSignal. FullRangeCarrierSearch uses the value left by the last wide sweep
        /// as the span of its near-DC sweep.
        /// </summary>
        private double m_startFreqForSearching;
        /// <summary>
        /// Results of the latest FindCarrierSignal: the raw trace value at the carrier point, its
        /// height above the surrounding average, and its frequency.
        /// </summary>
        private double m_maxPower;
        private double m_noiseMaxPowerDiff;
        private double m_maxPowerFreq;

        /// <summary>
        /// Copies of the zoom-sweep results, kept because the near-DC sweep overwrites the fields
        /// above.
        /// </summary>
        private double m_maxPowOfFirstAcq;
        private double m_noiseMaxPowerDiffOfFirstAcq;
        private double m_carrierFreqOfFirstAcq;

        // Array Segments
        private ArrayManagerObserver m_arrManObserver;
        private EventHandler m_arrManObserverAllocateArraySegmentsEventHandler;

        private ArraySegmentEx<double> m_traceDataBuffer; 

        #endregion Private Members

        /// <summary>
        /// Guards m_aborted and m_isADCOverload. It is also the monitor that DoSweepAcquisition
        /// waits on and that the completion handler and Abort pulse.
        /// </summary>
        private object m_lock = new object();

        #endregion ctor & dctor

        #region IDisposable Members
        /// <summary>
        /// The finalizer path only nulls the references; it does not touch the other objects.
        /// </summary>
        ~CarrierSearchEngine()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing true, this removes the handler's settings from the replicate list and
        /// unhooks each event handler before disposing its source. The fields are nulled on both
        /// paths, so a second Dispose finds nothing left to release.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_ioSettings != null && m_sweepAcqHandler != null)
                {
                    m_ioSettings.RemoveFromReplicateList(m_sweepAcqHandler.SAInputOutputs);
                }

                // Disconnect & dispose
                if (m_sweepAcqHandler != null)
                {
                    m_sweepAcqHandler.Completed -= m_sweepAcqCompletedEventHandler;
                    m_sweepAcqHandler.Dispose();
                }

                if (m_freqCount != null)
                {
                    m_freqCount.PhysicsFreqCntComplete -= m_freqCountPhysicsFreqCntCompleteEventHandler;
                    m_freqCount.Dispose();
                }

                if (m_arrManObserver != null)
                {
                    m_arrManObserver.AllocateArraySegments -= m_arrManObserverAllocateArraySegmentsEventHandler;
                    m_arrManObserver.Dispose();
                }
            }

            m_ioSettings = null;
            m_sweepAcqHandler = null;
            m_freqCount = null;
            m_arrManObserver = null;
        }
        #endregion IDisposable Members


        #region IMAC Members

        #region Properties

        /// <summary>
        /// Returns whether the Mac has punculate muliple measurements.
        /// </summary>
        public bool IsSynchronized
        {
            // Always false for this engine.
            get { return false; }
        }

        #endregion Properties

        #region Events

        /// <summary>
        /// Event fired from the engine when the engine gets the trigger.
        /// </summary>
        public event EventHandler Triggered { add { } remove { } }

        /// <summary>
        /// Event fired from the engine when the engine is waiting for trigger.
        /// </summary>
        public event EventHandler WaitForTrigger { add { } remove { } }

        /// <summary>
        /// The event fired when the engine completes the measurement.
        /// </summary>
        public event EventHandler Completed;

        /// <summary>
        /// The event fired from the engine when it aborts
        /// the measurement.
        /// </summary>
        public event EventHandler Aborted { add { } remove { } }
        #endregion Events

        #region Methods

        /// <summary>
        /// Each engine takes its ID from Diagnostics.NextID at construction; the inner sweep
        /// handler is given -1 instead.
        /// </summary>
        private int m_Id = Diagnostics.NextID;
        public int ID { get { return m_Id; } set { m_Id = value; } }

        /// <summary>
        /// Ignores its argument; all wiring happens in the constructor and in Setup.
        /// </summary>
        public void Initialize(IMac AcqHandler)
        {
        }

        /// <summary>
        /// The setter casts, so assigning an IVariables that is not a Variables throws
        /// InvalidCastException. After a successful assignment, the properties read the new
        /// collection.
        /// </summary>
        public IVariables Variables { get { return m_variables; } set { m_variables = (Variables)value; } }

        /// <summary>
        /// Must run before Execute. It pushes pending input/output settings and points both sweep
        /// objects at the local data source. It also clears CarrierFound and m_aborted, so an Abort
        /// from a previous run no longer blocks sweeps.
        /// </summary>
        public void Setup()
        {
            // copy from system is based on system parameter - doesn't keep copying every time...
            if (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.CopyFromSystem)
            {
                m_ioSettings.CopySystemParameterValues();                
            }

            if (m_ioSettings.Dirty)
            {
                ApplySAInputOutputSettings();
            }

            // Only the HI input enables signal identification on the sweep handler; the other
            // inputs leave it off.
            m_sweepAcqHandler.SignalIdActive = m_ioSettings.RFSignalInput == RFSignalInput.HI; // LB, MB = N, HI = Y 신호 인식
            
            m_sweepAcqHandler.DataSourceLocation = "localhost";
            m_sweepAcqHandler.DataSourceLocationType = LocationType.Local;
            m_sweepAcqHandler.DataSourceSimulationType = SimulationType.Normal;

            m_sweepParams.DataSourceParam = "localhost";
            m_sweepParams.DataSourceType = Agilent.SA.GPSA.SweepSpec.DataSourceType.Local;
            m_sweepParams.ApplySAInputOutputSettings();

            CarrierFound = false;
            m_aborted = false;
        }

        /// <summary>
        /// When requested, the blocking full-range search runs first, so the count starts at the
        /// carrier frequency that search found. If no carrier was found, CenterFrequency keeps its
        /// earlier value. It then sets up a 1 GHz span, 1,001-point peak-detector sweep around
        /// CenterFrequency in the shared m_sweepParams.
        /// </summary>
        public void Execute()
        {
            if (FullRangeSearch == true)
            {
                FullRangeCarrierSearch();
            }

            // Peak search using UserDefined Detector
            m_sweepParams.CenterFrequency = CenterFrequency;
            m_sweepParams.Span = 1e9;
            m_sweepParams.ResolutionBW = 300e3;
            m_sweepParams.VideoBW1 = 300e3;
            m_sweepParams.SweepTime = 1e-3;
            m_sweepParams.SimultaneousTraces = 1;
            m_sweepParams.BandLock = -1;
            m_sweepParams.LoBandLock = -1;
            m_sweepParams.AcquisitionTech = AcquisitionTech.SAT;
            m_sweepParams.AutoTech = false;
            m_sweepParams.AutoTechRule = SwpTypeAutoRule.Speed;
            m_sweepParams.Detector1 = Detector.Peak;
            m_sweepParams.SweepTimeRule = SwpTimeAutoRule.Normal;
            m_sweepParams.PhaseNoiseOpt = PhaseNoiseOpt.LowNoise;
            // After a full-range search these are the attenuations the overload ladder settled on;
            // otherwise they are whatever the sweep handler already holds.
            m_sweepParams.ElecAttenuation = m_sweepAcqHandler.ElecAttenuation;
            m_sweepParams.MechAttenuation = m_sweepAcqHandler.MechAttenuation;
            m_sweepParams.SecondInputAttenuation = m_sweepAcqHandler.SecondInputAttenuation;
            m_sweepParams.DataAmount = 1001;
            m_sweepParams.FeGainMode = Agilent.SA.Types.ManualAutoOff.Off;

            // With 2,501 points, and using the Peak detector, there is 
            // no loss of information.  But we can reduce the acquisition 
            // time to 1,001 points without I/O or CPU performance loss.
            m_ioSettings.ApplySettings(m_sweepParams.SAInputOutputs);

            // The measurement completes through OnFreqCountPhysicsFreqCntComplete, which raises
            // Completed, or here on another thread when there is no counter (the callers wait for it
            // under the lock they hold while calling Execute). m_freqCount is only created when
            // frequency counting is available.
            if (m_freqCount != null)
            {
                // On completion the counter's callback replaces CenterFrequency and MaxPower with
                // the counted values.
                m_freqCount.Execute(CenterFrequency, 0.1);
            }
            else
            {
                // Without a counter, Completed is raised from a pool thread with no counter
                // results. CenterFrequency and MaxPower then keep the values left by the search or
                // by the caller.
                System.Threading.ThreadPool.QueueUserWorkItem(delegate { EventHelper.SafeInvokeEvent(Completed, this, EventArgs.Empty); });
            }
        }

        /// <summary>
        /// Abort can take the lock only while no sweep holds it, or while DoSweepAcquisition is
        /// inside Monitor.Wait. The pulse wakes that waiting sweep, so FullRangeCarrierSearch is
        /// not left blocked. m_aborted then makes each further DoSweepAcquisition return at once.
        /// </summary>
        public void Abort()
        {
            lock (m_lock)
            {
                m_aborted = true;
                m_sweepAcqHandler.Abort();
                System.Threading.Monitor.Pulse(m_lock);
            }
        }

        protected bool m_enabled;
        /// <summary>
        /// Also forwards the value to the sweep acquisition handler.
        /// </summary>
        public bool Enabled
        {
            get { return m_enabled; }
            set
            {
                m_enabled = value;
                m_sweepAcqHandler.Enabled = m_enabled;
            }
        }

        private string m_name;
        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }
        #endregion Methods

        #region Event Handlers

        /// <summary>
        /// Runs when the sweep handler finishes and marks an overload if either overload code is
        /// present. The pulse releases DoSweepAcquisition's Wait, but the waiter resumes only after
        /// this handler leaves the lock, when m_isADCOverload is already set.
        /// </summary>
        private void OnSweepAcqCompleted(object sender, EventArgs e)
        {
            lock (m_lock)
            {
                foreach (int errorCode in m_sweepAcqHandler.ErrorsAndWarnings.Keys)
                {
                    if (errorCode == ERROR_INDEX_HW_ADC_OVERLOAD || errorCode == WARNING_INDEX_HW_ADC_OVERLOAD)
                    {
                        m_isADCOverload = true;
                    }
                }
                System.Threading.Monitor.Pulse(m_lock);
            }  // end lock            
        }

        /// <summary>
        /// Replaces CenterFrequency and MaxPower with the counted frequency and peak power, then
        /// raises Completed. CarrierFound keeps whatever the search set.
        /// </summary>
        private void OnFreqCountPhysicsFreqCntComplete()
        {
            CenterFrequency = m_freqCount.CounterResult;
            MaxPower = m_freqCount.PeakPower;
            EventHelper.SafeInvokeEvent(Completed, this, EventArgs.Empty);            
        }

        #endregion Private Methods

        #region Private Methods
        private void FullRangeCarrierSearch()
        {
            // The first sweep covers the whole hardware range. For example, 10 MHz to 3.01 GHz
            // gives center 1.51 GHz and span 3 GHz, sampled at 5,001 peak-detected points with 1
            // MHz RBW.
            m_sweepAcqHandler.CenterFrequency = (HWStopFrequency + HWStartFrequency) / 2.0;
            m_sweepAcqHandler.Span = HWStopFrequency - HWStartFrequency;

            m_sweepAcqHandler.DetectorMode = DetectorMode.Peak;
            m_sweepAcqHandler.DataAmount = MAX_TRACE_POINTS;
            m_sweepAcqHandler.ResolutionBW = 1e6;
            m_sweepAcqHandler.VideoBW = 100e3;
            m_sweepAcqHandler.LoMode = LOMode.Default;

            double _startFreq = m_sweepAcqHandler.CenterFrequency - m_sweepAcqHandler.Span / 2.0;
            double _stopFreq = m_sweepAcqHandler.CenterFrequency + m_sweepAcqHandler.Span / 2.0;

            m_sweepAcqHandler.SweepTime = m_sweepTimeRule.CalcSweptAcqSweepTime(_startFreq,
                _stopFreq, m_sweepAcqHandler.ResolutionBW, m_sweepAcqHandler.VideoBW,
                m_sweepAcqHandler.DataAmount, Detector.Peak, SwpTimeAutoRule.Normal, null);

            // Each overloaded sweep is repeated with more attenuation, at most twice. A third
            // overload is not retried, and m_maxPowerFreq comes from whichever sweep ran last.
            m_sweepAcqHandler.ElecAttenuation = MIN_E_ATTEN_VALUE;
            m_sweepAcqHandler.MechAttenuation = REF_M_ATTEN_VALUE;
            m_sweepAcqHandler.SecondInputAttenuation = SecondInputAttenuation;

            DoSweepAcquisition();

            // If ADC overload, then set M ATTEN to 30 dB
            if (m_isADCOverload)
            {
                m_sweepAcqHandler.MechAttenuation = LIMIT_M_ATTEN_VALUE;
                DoSweepAcquisition();
            }

            // If ADC overload, then keep M ATTEN at 30 dB
            // and set E ATTEN to 24 dB
            if (m_isADCOverload)
            {
                m_sweepAcqHandler.ElecAttenuation = MAX_E_ATTEN_VALUE;
                m_sweepAcqHandler.MechAttenuation = LIMIT_M_ATTEN_VALUE;
                DoSweepAcquisition();
            }

            // The zoom sweep is centered on the coarse peak and is two bins wide. With a 3 GHz
            // span and 5,001 points, the new span is 3e9 / 5001 * 2 ≈ 1.1998 MHz and the RBW is
            // about 11.3 kHz, with VBW equal to RBW. The span and point count are read back from
            // the handler, so they are those of the last wide sweep.
            m_sweepAcqHandler.CenterFrequency = m_maxPowerFreq;
            m_sweepAcqHandler.Span = m_sweepAcqHandler.Span / m_sweepAcqHandler.DataAmount * 2.0;
            m_sweepAcqHandler.ResolutionBW = m_sweepAcqHandler.Span / SPAN_RBW_RATIO;
            m_sweepAcqHandler.VideoBW = m_sweepAcqHandler.ResolutionBW;

            _startFreq = m_sweepAcqHandler.CenterFrequency - m_sweepAcqHandler.Span / 2.0;
            _stopFreq = m_sweepAcqHandler.CenterFrequency + m_sweepAcqHandler.Span / 2.0;

            m_sweepAcqHandler.SweepTime = m_sweepTimeRule.CalcSweptAcqSweepTime(_startFreq,
                _stopFreq, m_sweepAcqHandler.ResolutionBW, m_sweepAcqHandler.VideoBW,
                m_sweepAcqHandler.DataAmount, Detector.Peak, SwpTimeAutoRule.Normal, null);

            // The zoom sweep computes the peak-to-average difference and skips LO feedthrough
            // masking, so m_startFreqForSearching keeps the value from the last wide sweep.
            DoSweepAcquisition(true, true);

            // Saved because the near-DC sweep below overwrites m_maxPower, m_noiseMaxPowerDiff and
            // m_maxPowerFreq.
            m_maxPowOfFirstAcq = m_maxPower;
            m_noiseMaxPowerDiffOfFirstAcq = m_noiseMaxPowerDiff;
            m_carrierFreqOfFirstAcq = m_maxPowerFreq;

            // LFIN, LB
            if (m_ioSettings.RFSignalInput == RFSignalInput.LFInput || m_ioSettings.RFSignalInput == RFSignalInput.LB)
            {
                // On LF and LB inputs, a separate sweep covers only the band the wide sweep
                // masked, starting at HWStartFrequency and m_startFreqForSearching wide, at 100
                // kHz RBW and still 5,001 points. In the 3 GHz example that width is 18.7 MHz, so
                // the sweep spans 10 MHz to 28.7 MHz.
                m_sweepAcqHandler.CenterFrequency = HWStartFrequency + m_startFreqForSearching / 2.0;
                m_sweepAcqHandler.Span = m_startFreqForSearching;
                m_sweepAcqHandler.ResolutionBW = 100e3;
                m_sweepAcqHandler.VideoBW = 100e3;

                _startFreq = m_sweepAcqHandler.CenterFrequency - m_sweepAcqHandler.Span / 2.0;
                _stopFreq = m_sweepAcqHandler.CenterFrequency + m_sweepAcqHandler.Span / 2.0;

                m_sweepAcqHandler.SweepTime = m_sweepTimeRule.CalcSweptAcqSweepTime(_startFreq,
                    _stopFreq, m_sweepAcqHandler.ResolutionBW, m_sweepAcqHandler.VideoBW,
                    m_sweepAcqHandler.DataAmount, Detector.Peak, SwpTimeAutoRule.Normal, null);

                // Masking stays on here, so this sweep recomputes m_startFreqForSearching from its
                // own settings and ignores its own lowest points.
                DoSweepAcquisition(true, false);
                if (InstrumentEventLogger.IsRecording)
                {
                    Dictionary<string, object> xrayParameters = new Dictionary<string, object>();
                    xrayParameters.Add("Max Power of First Acq", m_maxPowOfFirstAcq);
                    xrayParameters.Add("Carrier Freq of First Acq", m_carrierFreqOfFirstAcq);
                    xrayParameters.Add("Noise Max Power Diff of First Acq", m_noiseMaxPowerDiffOfFirstAcq);
                    xrayParameters.Add("Max Power of around DC", m_maxPower);
                    xrayParameters.Add("Carrier Freq of around DC", m_maxPowerFreq);
                    xrayParameters.Add("Noise Max Power Diff of around DC", m_noiseMaxPowerDiff);
                    InstrumentEventLogger.SendXRayInformation("CarrierPowerSearch Results", xrayParameters);
                }
            }


            // A carrier is reported when either sweep's peak stands more than 15 above its
            // surroundings. The stronger of the two peaks then wins, even if only the other one
            // passed the test. On other inputs no near-DC sweep runs, so both sets of fields hold
            // the zoom results and either branch gives the same answer.
            if (m_noiseMaxPowerDiffOfFirstAcq > MIN_NOISE_MAX_POWER_DIFF || m_noiseMaxPowerDiff > MIN_NOISE_MAX_POWER_DIFF)
            {
                if (m_maxPowOfFirstAcq > m_maxPower)
                {
                    MaxPower = m_maxPowOfFirstAcq;
                    CenterFrequency = m_carrierFreqOfFirstAcq;
                }
                else
                {
                    MaxPower = m_maxPower;
                    CenterFrequency = m_maxPowerFreq;
                }
                CarrierFound = true;
            }
            else
            {
                // CenterFrequency and MaxPower stay untouched, and Execute still counts at that
                // CenterFrequency.
                CarrierFound = false;
            }
        }

        /// <summary>
        /// Runs one sweep and analyzes it before returning. m_lock is held from setup through
        /// analysis, and Monitor.Wait releases it while the sweep runs so OnSweepAcqCompleted or
        /// Abort can enter and pulse. Once aborted, it returns with no sweep and leaves all results
        /// unchanged.
        /// </summary>
        private void DoSweepAcquisition(bool calcPowerRatio = false, bool skipLOFeedthroughRejection = false)
        {
            lock (m_lock)
            {
                if (m_aborted == true)
                {
                    return;
                }

                // Cleared before each sweep so the overload ladder sees only the sweep just run.
                m_isADCOverload = false;

                // Start sweep acquisition
                m_sweepAcqHandler.Setup();
                m_sweepAcqHandler.Execute();

                System.Threading.Monitor.Wait(m_lock);

                // Find carrier
                FindCarrierSignal(calcPowerRatio, skipLOFeedthroughRejection);

            }  // end lock
            
        } 

        /// <summary>
        /// Finds the carrier in the handler's current trace and rewrites the handler's Data in
        /// place. On LF and LB inputs it first overwrites the low-frequency points with the trace
        /// average, unless told to skip. It then fits a straight line to the whole trace and takes
        /// the point rising furthest above that line. Results go to m_maxPower and m_maxPowerFreq,
        /// and to m_noiseMaxPowerDiff when calcPowerRatio is set.
        /// </summary>
        private void FindCarrierSignal(bool calcPowerRatio, bool skipLOFeedthroughRejection)
        {
            // Bin spacing comes from the valid bucket count: 3 GHz over 5,001 points gives 3e9 /
            // 5000 = 600 kHz.
            int numPoints = m_sweepAcqHandler.NumValidBuckets;
            double deltaFreq = m_sweepAcqHandler.Span / (numPoints - 1);


            int indexFromStartFreq = 0;
            if (skipLOFeedthroughRejection == false)
            {
                if (m_ioSettings.RFSignalInput == RFSignalInput.LFInput || m_ioSettings.RFSignalInput == RFSignalInput.LB)
                {
                    double sumOfDataPoints = 0.0;
                    for (int i = 0; i < numPoints; i++)
                    {
                        sumOfDataPoints = sumOfDataPoints + m_sweepAcqHandler.Data[i];
                    }

                    double averageOfDataPoints = sumOfDataPoints / numPoints;

                    // The masked width is 2.5 RBW plus 0.5 % of span plus two bins. For the 3 GHz
                    // wide sweep that is 2.5 MHz + 15 MHz + 1.2 MHz = 18.7 MHz, giving index
                    // floor(18.7e6 / 600e3) = 31. For the 18.7 MHz near-DC sweep, with 3,740 Hz
                    // bins, it is 250 kHz + 93.5 kHz + 7.48 kHz = 350.98 kHz, giving index 93.
                    m_startFreqForSearching = 2.5 * m_sweepAcqHandler.ResolutionBW + 0.005 * m_sweepAcqHandler.Span + 2.0 * deltaFreq;

                    indexFromStartFreq = (int)Math.Floor(m_startFreqForSearching / deltaFreq);

                    // When the mask would cover the whole trace, no search is made. m_maxPower
                    // becomes double.MinValue, so it never wins the comparison in
                    // FullRangeCarrierSearch, while m_maxPowerFreq and m_noiseMaxPowerDiff keep
                    // the values from an earlier sweep.
                    if (indexFromStartFreq >= numPoints)
                    {
                        m_maxPower = double.MinValue;
                        return;
                    }

                    // The points are replaced by the average rather than dropped, so the fit below
                    // still uses every index. The bound is inclusive, so indices 0 through 31 are
                    // filled in the 3 GHz example.
                    for (int i = 0; i <= indexFromStartFreq; i++)
                    {
                        m_sweepAcqHandler.Data[i] = averageOfDataPoints;
                    }

                }
            }
            
            // This is an ordinary least-squares fit of trace value against frequency in Hz. Slope
            // = (nΣxy − ΣxΣy) / (nΣx² − (Σx)²), and intercept = (Σx²Σy − ΣxyΣx) over the same
            // denominator. Measuring each point against this line keeps the high end of a tilted
            // noise floor from being taken as the peak.
            double slope = 0.0;
            double yIntercept = 0.0;
            double totalSquareX = 0.0;
            double totalX = 0.0;
            double totalY = 0.0;
            double totalXY = 0.0;
            double startFreq = m_sweepAcqHandler.CenterFrequency - m_sweepAcqHandler.Span / 2.0;
            double stopFreq = m_sweepAcqHandler.CenterFrequency + m_sweepAcqHandler.Span / 2.0;

            double freq = 0.0;
            for (int i = 0; i < numPoints; i++)
            {
                freq = startFreq + deltaFreq * i;
                totalXY += freq * m_sweepAcqHandler.Data[i];
                totalX += freq;
                totalY += m_sweepAcqHandler.Data[i];
                totalSquareX += MathUtilities.Square(freq);
            }

            slope = (numPoints * totalXY - totalX * totalY)
                / (numPoints * totalSquareX - MathUtilities.Square(totalX));

            yIntercept = (totalSquareX * totalY - totalXY * totalX)
                / (numPoints * totalSquareX - MathUtilities.Square(totalX));

            int maxIndex = 0;
            double maxPower = double.MinValue;
            double maxFit = 0.0;
            // The search starts at indexFromStartFreq, which is 0 when nothing was masked. The
            // strict comparison keeps the lowest index among equal residuals.
            for (int i = indexFromStartFreq; i < numPoints; i++)
            {
                maxFit = slope * (startFreq + deltaFreq * i) + yIntercept;
                if (m_sweepAcqHandler.Data[i] - maxFit > maxPower)
                {
                    maxPower = m_sweepAcqHandler.Data[i] - maxFit;
                    maxIndex = i;
                }
            }

            // Reports the raw trace value at that point, not its residual, and its frequency as
            // the start frequency plus the bin spacing times the index.
            m_maxPower = m_sweepAcqHandler.Data[maxIndex];
            m_maxPowerFreq = m_sweepAcqHandler.CenterFrequency - m_sweepAcqHandler.Span / 2.0
                           + deltaFreq * maxIndex;
            if (calcPowerRatio == true)
            {
                // The average window is DataAmount/2 points on each side of the peak, clipped at
                // the trace ends. With 5,001 points and a peak at index 100, it averages indices 0
                // to 2,599, or 2,600 values. The peak's height above that average is what
                // FullRangeCarrierSearch compares with 15.
                int span2 = m_sweepAcqHandler.DataAmount / 2;
                int firstIdx = Math.Max(0, maxIndex - span2);
                int lastIdx = Math.Min(m_sweepAcqHandler.DataAmount, maxIndex + span2);
                double averageData = 0.0;
                for (int i = firstIdx; i < lastIdx; i++)
                {
                    averageData = averageData + m_sweepAcqHandler.Data[i];
                }
                averageData = averageData / (lastIdx - firstIdx);
                m_noiseMaxPowerDiff = m_maxPower - averageData;

                if (InstrumentEventLogger.IsRecording)
                {
                    Dictionary<string, object> xrayParameters = new Dictionary<string, object>();
                    xrayParameters.Add("Max Power", m_maxPower);
                    xrayParameters.Add("Avg Power", averageData);
                    InstrumentEventLogger.SendXRayInformation("Noise Max Power Diff Variables", xrayParameters);
                }
            }
        }

        #endregion Private Methods


        /// <summary>
        /// The setter maps UseSystemParameter to CopyFromSystem, the only value Setup acts on.
        /// Whatever value is passed, the sweep handler and sweep parameters stay on AlwaysCopy.
        /// </summary>
        public virtual CopyFromSystemOnSetupType CopyFromSystemOnSetup
        {
            get
            {
                return m_CopyFromSystemOnSetup;
            }
            set
            {
                // using this setting from SAMeasurement/SADispatcher is based up whether user explicilty redefines the
                // setting - not from MAc's internal settings or based upon SA system parameters
                m_CopyFromSystemOnSetup = (value == CopyFromSystemOnSetupType.UseSystemParameter) ? CopyFromSystemOnSetupType.CopyFromSystem : value;

                // it is up to mac to apply system settings on everyhing internally beased upon SA system parameters
                m_sweepAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.AlwaysCopy;
                m_sweepParams.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.AlwaysCopy;
            }
        }
        /// <summary>
        /// Applies the settings to every object on the replicate list, which holds the sweep
        /// parameters and the sweep handler. Setup calls this only when Dirty is set.
        /// </summary>
        public void ApplySAInputOutputSettings()
        {
            // NOTE: not checking m_ioSettings.Dirty because initial clearTraces in first Acq is always needed
            m_ioSettings.ApplySettingsToReplicateList();
        }
        public ISAInputOutputSettings SAInputOutputs
        {
            get
            {
                return m_ioSettings;
            }
        }

        #region IArrayManager members

        /// <summary>
        /// Called through the array-manager observer. It allocates the trace buffer with room for
        /// MAX_TRACE_POINTS values, then sets its length to zero.
        /// </summary>
        void OnAllocateArraySegments(object sender, EventArgs args)
        {
            // initialize the segments to zero length to force resizing
            AllocSegment(m_traceDataBuffer, MAX_TRACE_POINTS).Resize(0);

        }  //void OnAllocateArraySegments

        /// <summary>
        /// Delegates allocation to this engine's array-manager observer, which also carries the
        /// parent observers added to it.
        /// </summary>
        protected ArraySegmentEx<T> AllocSegment<T>(ArraySegmentEx<T> segmentToAllocate, Int32 maxLength)
        {
            return m_arrManObserver.AllocSegment<T>(segmentToAllocate, maxLength);
        }

        public void AddParentArrayManagerObserver(IArrayManagerObserver parentArrManObserver)
        {
            m_arrManObserver.AddParentArrayManagerObserver(parentArrManObserver);
        }


        #endregion IArrayManager members

        #endregion IMAC Members


        #region Constants

        /// <summary>
        /// Keys for m_variables. The three Physics* constants map to DataSource* strings, not to
        /// their own names.
        /// </summary>
        public class NameStrings
        {
            public const string CenterFrequency = "CenterFrequency";
            public const string HWStartFrequency = "HWStartFrequency";
            public const string HWStopFrequency = "HWStopFrequency";
            public const string FullRangeSearch = "FullRangeSearch";
            public const string MaxPower = "MaxPower";
            public const string CarrierFound = "CarrierFound";
            public const string SecondInputAttenuation = "SecondInputAttenuation";
            public const string PhysicsSourceLocation = "DataSourceLocation";
            public const string PhysicsLocationType = "DataSourceLocationType";
            public const string PhysicsDataSimulationType = "DataSourceSimulationType";
        }

        #endregion Constants

    }  // end CarrierSearchEngine class
}  // end namespace
