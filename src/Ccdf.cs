/*
 * Prepares captured I/Q data for a CcdfEngine and returns the engine's results. It sets up an
 * acquisition handler, copies the interleaved I/Q floats that handler returns, chooses which span
 * of samples to analyse, and runs the engine on the shared engine thread; results come back
 * through coupled variables. The order of use is Initialize (engine, couplings, acquisition
 * defaults), then Enabled = true (buffers), then SetupTask (capture size), then Execute (signals
 * the thread), then the ExecutePostAcqProcess hook, whose ProcessResults signals "ExecuteEngine".
 * In TDMode the trigger delay is moved earlier before capture and restored afterwards, and a burst
 * search finds up to nine slots that bound the span. All settings and results live in the shared
 * m_Variables table, keyed by the NameStrings constants.
 */
using System;
using System.ComponentModel;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.Common.MemoryManager;

using MiscEnums=Agilent.SA.MAC.MiscEnums;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// A measurement built on MacIQMeasBase. Each public property is a typed view of one entry in
    /// m_Variables, so reading a property casts whatever object is stored under its key, and
    /// writing one replaces that entry.
    /// </summary>
    [MacEngineAttribute("Ccdf Measurement Class", "Measurement")]
    public class Ccdf : MacIQMeasBase
    {
        /// <summary>
        /// The engine is created in InitializeCcdfEngine and nulled in Dispose. AbortTask checks it
        /// for null, but the Enabled setter and the processing paths call it directly, so they need
        /// Initialize to have run first.
        /// </summary>
        private CcdfEngine m_CcdfEngine;
        /// <summary>
        /// These are kept as fields so that Dispose can unsubscribe the same delegate instances it
        /// subscribed to the engine.
        /// </summary>
        private EventHandler m_engineCompletedEventHandler;
        private EventHandler m_engineAbortedEventHandler;
        /// <summary>
        /// Once this is set, Execute, PrepareResources, ReleaseResources and SetupIqAcq throw
        /// ObjectDisposedException, and a second Dispose call returns at once.
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// Both are created in Initialize and used only by detectSlot. The slope mop is used there
        /// only to convert the peak magnitude-squared value with magSqTodBm.
        /// </summary>
        private BurstSearchMop m_burstSearchMop;
        private SlopeMop m_slopeMop;
        /// <summary>
        /// Captured from the trigger level variable in SetupIqAcq, only when TDMode is set.
        /// </summary>
        double m_TriggerLevel;

        /// <summary>
        /// The limit is 8388608 complex samples. The I/Q buffer holds two floats per sample, so
        /// PrepareResources asks for 16777216 floats for it and 8388608 for each magnitude-squared
        /// buffer.
        /// </summary>
        private const int MAX_ACQ_POINTS = 8388608;
        /// <summary>
        /// Serialises the Enabled resource toggling, Execute's trigger adjustment and signalling,
        /// and the acquisition sizing in SetupIqAcq.
        /// </summary>
        private object m_lock = new object();
        /// <summary>
        /// Holds the interleaved I,Q floats copied in ProcessResults. RawData and the engine's Data
        /// are pointed at this same object, so the next capture changes what they show.
        /// </summary>
        private ArraySegmentEx<float> m_IQAcqData = new ArraySegmentEx<float>();
        /// <summary>
        /// One I²+Q² value per complex sample, filled by ConvertToMagSqr. detectSlot searches it
        /// for bursts.
        /// </summary>
        private ArraySegmentEx<float> m_MagSqrData = new ArraySegmentEx<float>();
        /// <summary>
        /// The copy that is published as IQ_Data_MagSqr. OutputWaveForm trims leading points from
        /// it, and the early-exit paths shrink it to a single element.
        /// </summary>
        private ArraySegmentEx<float> m_MagSqrOut = new ArraySegmentEx<float>();

        /// <summary>
        /// 0.7 ms of extra capture in TDMode. It is added to MeasInterval in SetupIqAcq, taken off
        /// the trigger delay in AdjustTrigger, put back in RecoverTrigger, and cut from the front
        /// of the published waveform in OutputWaveForm.
        /// </summary>
        private double m_extraCapture = 7.0e-4;

        /// <summary>
        /// The setter swaps only the reference. The event subscriptions, the thread method and the
        /// variable couplings made in InitializeCcdfEngine stay with the engine that was created
        /// there.
        /// </summary>
        public CcdfEngine CCDFCalcEngine
        {
            get { return m_CcdfEngine; }
            set { m_CcdfEngine = value; }
        }

        /// <summary>
        /// Does no setup; variables, the engine and the mops come from ConstructVariables and
        /// Initialize.
        /// </summary>
        public Ccdf()
        {
        }

        /// <summary>
        /// The key is added in InitPhysicsParams, not in ConstructVariables, so this property is
        /// usable only after Initialize. ProcessResults reads the same key as a string literal to
        /// place the analysed window in the TddlteMode and EvdoMode paths.
        /// </summary>
        [ Category("Ccdf Parameters : CDMA1XEVDO")]
        public double MeasOffset
        {
            get { return (double)m_Variables["CDMA1XEVDO_MeasOffset"].Value; }
            set { m_Variables["CDMA1XEVDO_MeasOffset"].Value = value; }
        }

        /// <summary>
        /// The stored source is also read by SingleSlotTriggerSource, which decides whether the
        /// slot logic works on one slot or on nine.
        /// </summary>
        [Category("QpskEvm Parameters")]
        public TriggerSource TrigSource
        {
            get { return (TriggerSource)m_Variables[PhysicsVariableNames.PhysicsTriggerSource].Value; }
            set { m_Variables[PhysicsVariableNames.PhysicsTriggerSource].Value = value; }
        }

        /// <summary>
        /// ProcessResults tests TDMode first, so when it is true the TddlteMode and EvdoMode
        /// branches there are skipped. In SetupIqAcq, however, all three flags are tested
        /// independently.
        /// </summary>
        [Category("Ccdf Parameters")]
        public bool TDMode
        {
            get { return (bool)m_Variables[NameStrings.TDMode].Value; }
            set { m_Variables[NameStrings.TDMode].Value = value; }
        }

        /// <summary>
        /// When set, SetupIqAcq forces a 20 ms FlatTop capture, unless EvdoMode is also set, which
        /// then overrides the acquisition time.
        /// </summary>
        public bool TddlteMode
        {
            get { return (bool)m_Variables[NameStrings.TddlteMode].Value; }
            set { m_Variables[NameStrings.TddlteMode].Value = value; }
        }

        /// <summary>
        /// When set, the capture is MeasInterval plus MeasOffset long, and ProcessResults analyses
        /// only the window from MeasOffset that is MeasInterval long.
        /// </summary>
        public bool EvdoMode
        {
            get { return (bool)m_Variables[NameStrings.EVDOMode].Value; }
            set { m_Variables[NameStrings.EVDOMode].Value = value; }
        }

        /// <summary>
        /// A time in seconds. TDMode puts this margin on both sides of a 10 ms capture: with
        /// DisplayMargin 0.001, MeasInterval becomes 0.01 + 0.002 + 0.0007 = 0.0127 s.
        /// </summary>
        [Category("Ccdf Parameters")]
        public double DisplayMargin
        {
            get { return (double)m_Variables[NameStrings.DisplayMargin].Value; }
            set { m_Variables[NameStrings.DisplayMargin].Value = value; }
        }

        /// <summary>
        /// An index into nine-entry slot tables. In single-slot mode it is the only slot searched
        /// and reported; otherwise it is the first of SlotNum slots analysed.
        /// </summary>
        [Category("Ccdf Parameters")]
        public int StartSlot
        {
            get { return (int)m_Variables[NameStrings.StartSlot].Value; }
            set { m_Variables[NameStrings.StartSlot].Value = value; }
        }

        /// <summary>
        /// OutputSlotData ends the analysed span at slot (StartSlot + SlotNum - 1) modulo the slot
        /// count, and passes SlotNum modulo that count to the engine.
        /// </summary>
        [Category("Ccdf Parameters")]
        public int SlotNum
        {
            get { return (int)m_Variables[NameStrings.SlotNum].Value; }
            set { m_Variables[NameStrings.SlotNum].Value = value; }
        }

        /// <summary>
        /// In TDMode detectSlot reads indices 0 through 8, so this array must hold at least nine
        /// start times in seconds. ConstructVariables gives it an empty array.
        /// </summary>
        [Category("Ccdf Parameters")]
        public double[] ExpectSlotStartTime
        {
            get { return (double[])m_Variables[NameStrings.ExpectSlotStartTime].Value; }
            set { m_Variables[NameStrings.ExpectSlotStartTime].Value = value; }
        }

        /// <summary>
        /// Needs at least nine widths in seconds for the same reason. detectSlot accepts a found
        /// burst only if its width lies strictly within ±16 × 7.8125e-7 s of the expected width.
        /// </summary>
        [Category("Ccdf Parameters")]
        public double[] ExpectSlotWidthTime
        {
            get { return (double[])m_Variables[NameStrings.ExpectSlotWidthTime].Value; }
            set { m_Variables[NameStrings.ExpectSlotWidthTime].Value = value; }
        }

        /// <summary>
        /// Compared in detectSlot with the peak converted by magSqTodBm. A lower peak skips the
        /// burst search, and the value is also handed to the burst search mop.
        /// </summary>
        [Category("Ccdf Parameters")]
        public double NoiseFloor
        {
            get { return (double)m_Variables[NameStrings.NoiseFloor].Value; }
            set { m_Variables[NameStrings.NoiseFloor].Value = value; }
        }

        /// <summary>
        /// Coupled from the engine's "CurrentCounts", so it reports the engine's count; writing it
        /// here changes only the local entry.
        /// </summary>
        [Category("Ccdf Parameters")]
        public int CurrentCounts
        {
            get { return (int)m_Variables[NameStrings.CurrentCounts].Value; }
            set { m_Variables[NameStrings.CurrentCounts].Value = value; }
        }

        /// <summary>
        /// Defaults to 10000000. It is coupled into the engine and also copied once to the engine's
        /// TargetCounts property in InitializeCcdfEngine.
        /// </summary>
        [Category("Ccdf Parameters")]
        public int TargetCounts
        {
            get { return (int)m_Variables[NameStrings.TargetCounts].Value; }
            set { m_Variables[NameStrings.TargetCounts].Value = value; }
        }

        /// <summary>
        /// Defaults to 0.001 s. SetupIqAcq overwrites it in TDMode; otherwise it sets the capture
        /// length, and in EvdoMode and TddlteMode the analysed window length.
        /// </summary>
        [Category("Ccdf Parameters")]
        public double MeasInterval
        {
            get { return (double)m_Variables[NameStrings.MeasInterval].Value; }
            set { m_Variables[NameStrings.MeasInterval].Value = value; }
        }

        /// <summary>
        /// This and the other result properties below, down to GaussTrace, have getters only. Their
        /// values arrive through the couplings to the engine's variables set up in
        /// InitializeCcdfEngine.
        /// </summary>
        [Category("Ccdf Results")]
        public double AveragePower
        {
            get { return (double)m_Variables[NameStrings.AveragePower].Value; }
        }

        [Category("Ccdf Results")]
        public double AveragePowerPercent
        {
            get { return (double)m_Variables[NameStrings.AveragePowerPercent].Value; }
        }

        [Category("Ccdf Results")]
        public double PeakResPower
        {
            get { return (double)m_Variables[NameStrings.PeakResPower].Value; }
        }

        /// <summary>
        /// Each percent getter reads a fixed position, 0 through 5, of the array coupled from the
        /// engine's "ScalarResults". ConstructVariables starts that entry as an empty array.
        /// </summary>
        [Category("Ccdf Results")]
        public double TenPercentPower
        {
            get { return ((double[])m_Variables[NameStrings.PercentPowers].Value)[0]; }
        }

        [Category("Ccdf Results")]
        public double OnePercentPower
        {
            get { return ((double[])m_Variables[NameStrings.PercentPowers].Value)[1]; }
        }

        [Category("Ccdf Results")]
        public double OneTenthPercentPower
        {
            get { return ((double[])m_Variables[NameStrings.PercentPowers].Value)[2]; }
        }

        [Category("Ccdf Results")]
        public double OneHundredthPercetPower
        {
            get { return ((double[])m_Variables[NameStrings.PercentPowers].Value)[3]; }
        }

        [Category("Ccdf Results")]
        public double OneThousandthPercentPower
        {
            get { return ((double[])m_Variables[NameStrings.PercentPowers].Value)[4]; }
        }
        [Category("Ccdf Results")]
        public double TenThousandthPercentPower
        {
            get { return ((double[])m_Variables[NameStrings.PercentPowers].Value)[5]; }
        }

        /// <summary>
        /// ProcessResults sets this to m_IQAcqData: interleaved I,Q floats, twice the number of
        /// acquired complex points.
        /// </summary>
        [Category("Ccdf Results")]
        public ArraySegmentEx<float> RawData
        {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.RawData].Value; }
            set
            {
                m_Variables[NameStrings.RawData].Value = value;
            }
        }

        [Category("Ccdf Results")]
        public ArraySegmentEx<double> CcdfTrace
        {
            get { return (ArraySegmentEx<double>)m_Variables[NameStrings.CcdfTrace].Value; }
        }

        [Category("Ccdf Results")]
        public ArraySegmentEx<double> GaussTrace
        {
            get { return (ArraySegmentEx<double>)m_Variables[NameStrings.GaussTrace].Value; }
        }

        [Category("Ccdf Results")]
        public double[] SpectrumTrace
        {
            get { return (double[])m_Variables[NameStrings.SpectrumTrace].Value; }
        }

        /// <summary>
        /// Counts bursts accepted by detectSlot. Zero makes ProcessResults publish nine inactive
        /// slots at their expected times.
        /// </summary>
        [Category("Ccdf Results")]
        public int SlotNumFound
        {
            get { return (int)m_Variables[NameStrings.SlotNumFound].Value; }
            set { m_Variables[NameStrings.SlotNumFound].Value = value; }
        }

        /// <summary>
        /// Nine entries, one per slot. detectSlot sets an entry true only for a burst that passed
        /// the width (and, with several slots, start) checks.
        /// </summary>
        [Category("Ccdf Results")]
        public bool[] SlotActiveState
        {
            get { return (bool[])m_Variables[NameStrings.SlotActiveState].Value; }
            set { m_Variables[NameStrings.SlotActiveState].Value = value; }
        }

        /// <summary>
        /// Start times in seconds. They come from found or expected positions, shifted by
        /// OutputWaveForm so that they match the trimmed waveform.
        /// </summary>
        [Category("Ccdf Results")]
        public double[] SlotStartTime
        {
            get { return (double[])m_Variables[NameStrings.SlotStartTime].Value; }
            set { m_Variables[NameStrings.SlotStartTime].Value = value; }
        }

        [Category("Ccdf Results")]
        public double[] SlotWidthTime
        {
            get { return (double[])m_Variables[NameStrings.SlotWidthTime].Value; }
            set { m_Variables[NameStrings.SlotWidthTime].Value = value; }
        }

        /// <summary>
        /// Set on the first accepted burst in multi-slot mode to place × SampleInterval −
        /// DisplayMargin − m_extraCapture, and set to 0 in single-slot mode.
        /// </summary>
        [Category("Ccdf Results")]
        public double TriggerDiffTime
        {
            get { return (double)m_Variables[NameStrings.TriggerDiffTime].Value; }
            set { m_Variables[NameStrings.TriggerDiffTime].Value = value; }
        }

        /// <summary>
        /// Starts null. It is set to m_MagSqrOut on every processing path, either trimmed by
        /// OutputWaveForm or as a one-element segment on the early exits.
        /// </summary>
        [Category("Ccdf Results")]
        public ArraySegmentEx<float> IQ_Data_MagSqr
        {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.IQ_Data_MagSqr].Value; }
            set { m_Variables[NameStrings.IQ_Data_MagSqr].Value = value; }
        }

        /////////////////////////////////////////////////////////////////////////////////
        //
        //  Constructors, initialization, and destruction
        //
        /////////////////////////////////////////////////////////////////////////////////
        protected override void ConstructVariables()
        {
            // The keys below are added with Add, so each must be new to the table;
            // ConstructVariables does not set the physics keys that InitPhysicsParams writes,
            // apart from the two added at the end.
            base.ConstructVariables();

            m_Variables.Add(NameStrings.CurrentCounts, 0);
            m_Variables.Add(NameStrings.TargetCounts, 10000000);
            m_Variables.Add(NameStrings.MeasInterval, 0.001);

            // RawData, CcdfTrace, GaussTrace and PercentPowers all start out sharing this one
            // empty array instance.
            double[] doubleArrayInit = new double[] { };
            m_Variables.Add(NameStrings.AveragePower, 0.0);
            m_Variables.Add(NameStrings.AveragePowerPercent, 0.0);
            m_Variables.Add(NameStrings.PeakResPower, 0.0);
            m_Variables.Add(NameStrings.PercentPowers, doubleArrayInit);
            m_Variables.Add(NameStrings.RawData, doubleArrayInit);
            m_Variables.Add(NameStrings.CcdfTrace, doubleArrayInit);
            m_Variables.Add(NameStrings.GaussTrace, doubleArrayInit);

            // The slot time tables likewise share one empty array until they are replaced.
            // Replacing one does not affect the others, because the setters store new arrays.
            double[] doubleArray = new double[] { };
            bool[] booleanArray = new bool[] { };
            m_Variables.Add(NameStrings.TDMode, false);
            m_Variables.Add(NameStrings.TddlteMode, false);
            m_Variables.Add(NameStrings.DisplayMargin, 0.0);
            m_Variables.Add(NameStrings.StartSlot, 0);
            m_Variables.Add(NameStrings.SlotNum, 1);
            m_Variables.Add(NameStrings.ExpectSlotStartTime, doubleArray);
            m_Variables.Add(NameStrings.ExpectSlotWidthTime, doubleArray);
            m_Variables.Add(NameStrings.SlotActiveState, booleanArray);
            m_Variables.Add(NameStrings.SlotStartTime, doubleArray);
            m_Variables.Add(NameStrings.SlotWidthTime, doubleArray);
            m_Variables.Add(NameStrings.SampleInterval, 0.0);
            m_Variables.Add(NameStrings.SlotNumFound, 0);
            m_Variables.Add(NameStrings.TriggerDiffTime, 0.0);
            m_Variables.Add(NameStrings.NoiseFloor, 0.0);
            m_Variables.Add(NameStrings.IQ_Data_MagSqr, null);
            m_Variables.Add(NameStrings.SpectrumTrace, doubleArrayInit);

            m_Variables.Add(NameStrings.EVDOMode, false);

			// These two physics keys are added here because InitPhysicsParams assigns them by
			// indexer later.
			m_Variables.Add(PhysicsVariableNames.PhysicsIfDithering, false);
			m_Variables.Add(PhysicsVariableNames.PhysicsImageProtection, false);
        }

        /// <summary>
        /// Called once from Initialize. It writes acquisition defaults into m_Variables and copies
        /// the data source settings into the IQ handler. The mode flags are read as they stand at
        /// that moment, so setting them later changes only what SetupIqAcq does.
        /// </summary>
        private void InitPhysicsParams()
        {
            // atten parameters are based on defaults for testing
            m_Variables[PhysicsVariableNames.PhysicsCenterFrequency].Value = 1.0e9;
            // Zero here; SetupIqAcq computes the point count from the acquisition time and the
            // sample interval.
            m_Variables[PhysicsVariableNames.PhysicsAcquisitionPoints].Value = 0;
            // 20 ms for TddlteMode, otherwise 2 ms. SetupIqAcq later overrides this for the
            // TDMode, TddlteMode and EvdoMode cases.
            if (TddlteMode)
            {
                m_Variables[PhysicsVariableNames.PhysicsAcquisitionTime].Value = 20.0e-3;
            }
            else
            {
                m_Variables[PhysicsVariableNames.PhysicsAcquisitionTime].Value = 2.0e-3;

            }

            m_Variables[PhysicsVariableNames.PhysicsIFType].Value = IFTypes.Auto;
            m_Variables[PhysicsVariableNames.PhysicsADCDither].Value = AdcDither.Auto;
            m_Variables[PhysicsVariableNames.PhysicsDataFormat].Value = DataFormat.Float;
            m_Variables[PhysicsVariableNames.PhysicsElecAttBypass].Value = false;
            m_Variables[PhysicsVariableNames.PhysicsElecAttenuation].Value = 6.0;
            m_Variables[PhysicsVariableNames.PhysicsSecondInputAttenuation].Value = 20.0;
            m_Variables[PhysicsVariableNames.PhysicsExternalAtten].Value = 0.0;
            m_Variables[PhysicsVariableNames.PhysicsFilterShape].Value = RBWType.FlatTop;
            m_Variables[PhysicsVariableNames.PhysicsFrameTriggerPeriod].Value = 0.0;
            m_Variables[PhysicsVariableNames.PhysicsFrameTriggerSync].Value = PeriodTrigSyncSource.None;
            m_Variables[PhysicsVariableNames.PhysicsFrameTrigOffsetOnce].Value = 0.0;
            m_Variables[PhysicsVariableNames.PhysicsIFBW].Value = 1.5e6;
            m_Variables[PhysicsVariableNames.PhysicsIFGain].Value = 0.0;
            m_Variables[PhysicsVariableNames.PhysicsLOMode].Value = LOMode.Auto;
            m_Variables[PhysicsVariableNames.PhysicsMechAttenuation].Value = 0.0;
            m_Variables[PhysicsVariableNames.PhysicsPreFilterBW].Value = 10000000.0;
            m_Variables[PhysicsVariableNames.PhysicsPreFilterEnable].Value = PreFilterEnable.Auto;
            m_Variables[PhysicsVariableNames.PhysicsRFGain].Value = 3.0;
            m_Variables[PhysicsVariableNames.PhysicsTimeCorrections].Value = MiscEnums.OffOnAuto.On;
            m_Variables[PhysicsVariableNames.PhysicsTriggerDelay].Value = 0.0;
            m_Variables[PhysicsVariableNames.PhysicsTriggerDelayState].Value = false;
            m_Variables[PhysicsVariableNames.PhysicsTriggerDelayPoints].Value = 0;
            m_Variables[PhysicsVariableNames.PhysicsTriggerHoldoff].Value = 0.0;
            m_Variables[PhysicsVariableNames.PhysicsTriggerLevel].Value = 0.0;
            m_Variables[PhysicsVariableNames.PhysicsTriggerSlope].Value = TriggerSlope.Positive;
            m_Variables[PhysicsVariableNames.PhysicsTriggerSource].Value = TriggerSource.Free;
            m_Variables[PhysicsVariableNames.PhysicsTriggerTimeout].Value = 0.0;
            m_Variables[PhysicsVariableNames.PhysicsPreSelectorOffset].Value = 0.0;
            m_Variables[PhysicsVariableNames.PhysicsPreAmpMode].Value = PreAmpMode.Off;
            // TDMode leaves video decimation automatic; the other modes fix it at manual with a
            // decimation of 1.
            if (TDMode)
            {
                m_Variables[PhysicsVariableNames.PhysicsVideoDecimationMode].Value = Agilent.SA.MAC.PhysicsEnums.AutoManual.Auto;
            }
            else
            {
                m_Variables[PhysicsVariableNames.PhysicsVideoDecimationMode].Value = Agilent.SA.MAC.PhysicsEnums.AutoManual.Manual;
            }
            m_Variables[PhysicsVariableNames.PhysicsVideoDecimation].Value = 1;
            m_Variables[PhysicsVariableNames.PhysicsAutoTriggerTime].Value = 1.0e-6;
            m_Variables[PhysicsVariableNames.PhysicsAutoTrigger].Value = false;
			m_Variables[PhysicsVariableNames.PhysicsIfDithering].Value = false;
			m_Variables[PhysicsVariableNames.PhysicsImageProtection].Value = false;
            // The handler takes its data source location, type and simulation type from values
            // already present in the table when this runs.
            m_IQAcqHandler.DataSourceLocation = (string)m_Variables[PhysicsVariableNames.PhysicsDataSourceLocation].Value;
            m_IQAcqHandler.DataSourceLocationType = (LocationType)m_Variables[PhysicsVariableNames.PhysicsDataSourceLocationType].Value;
            m_IQAcqHandler.DataSourceSimulationType = (SimulationType)m_Variables[PhysicsVariableNames.PhysicsDataSimulationType].Value;
            // Added rather than assigned, so the MeasOffset property only works after this runs,
            // and it starts at 0.
            m_Variables.Add(NameStrings.CDMA1XEVDO_MeasOffset, (double)0);
        }

        /// <summary>
        /// Creates the engine and wires it in. Its Completed event goes to OnCalculationDone, and
        /// its Aborted event directly to SafeInvokeAbortedEvent. Its Execute method is registered
        /// on the engine thread under "ExecuteEngine", the name ProcessResults signals. Its
        /// variables are coupled to this measurement's table.
        /// </summary>
        private void InitializeCcdfEngine(IMac handler)
        {
            m_CcdfEngine = new CcdfEngine();
            m_engineCompletedEventHandler = EventHandlerFactory.Create(new EventHandler(OnCalculationDone), true);
            m_engineAbortedEventHandler = EventHandlerFactory.Create(new EventHandler(SafeInvokeAbortedEvent), true);
            m_CcdfEngine.Completed += m_engineCompletedEventHandler;
            m_CcdfEngine.Aborted += m_engineAbortedEventHandler;
            m_CcdfEngine.AddParentArrayManagerObserver(this.ArrayManagerObserver);
            m_CcdfEngine.Initialize(handler);
            m_Thread.AddMethod("ExecuteEngine", new EngineThread.EventDelegate(m_CcdfEngine.Execute));

            // Inputs are listed with this measurement's table first, and results (CurrentCounts
            // through GaussTrace) with the engine's table first. Engine-side names are string
            // literals, separate from NameStrings.
            Utilities.CoupleVariables(m_Variables, PhysicsVariableNames.PhysicsIFBW, m_CcdfEngine.Variables, PhysicsVariableNames.PhysicsIFBW);
            Utilities.CoupleVariables(m_Variables, NameStrings.SampleTime, m_CcdfEngine.Variables, PhysicsVariableNames.PhysicsSampleTime);
            Utilities.CoupleVariables(m_Variables, NameStrings.TargetCounts, m_CcdfEngine.Variables, "TargetCounts");
            Utilities.CoupleVariables(m_CcdfEngine.Variables, "CurrentCounts", m_Variables, NameStrings.CurrentCounts);
            Utilities.CoupleVariables(m_CcdfEngine.Variables, "AveragePower", m_Variables, NameStrings.AveragePower);
            Utilities.CoupleVariables(m_CcdfEngine.Variables, "AveragePowerPercent", m_Variables, NameStrings.AveragePowerPercent);
            Utilities.CoupleVariables(m_CcdfEngine.Variables, "PeakResPower", m_Variables, NameStrings.PeakResPower);
            // The engine's "ScalarResults" array becomes PercentPowers, which the six percent
            // getters index from 0 to 5.
            Utilities.CoupleVariables(m_CcdfEngine.Variables, "ScalarResults", m_Variables, NameStrings.PercentPowers);
            Utilities.CoupleVariables(m_CcdfEngine.Variables, "CcdfTrace", m_Variables, NameStrings.CcdfTrace);
            Utilities.CoupleVariables(m_CcdfEngine.Variables, "GaussTrace", m_Variables, NameStrings.GaussTrace);
            Utilities.CoupleVariables(m_Variables, NameStrings.TddlteMode, m_CcdfEngine.Variables, "IsLTETDDCurrentMode");
            Utilities.CoupleVariables(m_Variables, NameStrings.TDMode, m_CcdfEngine.Variables, "IsUsingTimeSlot");
            Utilities.CoupleVariables(m_Variables, NameStrings.StartSlot, m_CcdfEngine.Variables, "TimeSlotIndex");
            Utilities.CoupleVariables(m_Variables, NameStrings.SlotNum, m_CcdfEngine.Variables, "TimeSlotCount");
            Utilities.CoupleVariables(m_Variables, NameStrings.EVDOMode, m_CcdfEngine.Variables, "IsEVDOCurrentMode");

            m_CcdfEngine.TargetCounts = TargetCounts;

        }

        /// <summary>
        /// base.Initialize comes first because the engine setup registers on m_Thread and
        /// InitPhysicsParams writes to m_IQAcqHandler, neither of which this class creates.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);
            m_burstSearchMop = new BurstSearchMop();
            m_slopeMop = new SlopeMop();
            InitializeCcdfEngine(handler);
            InitPhysicsParams();
            // Sets the flag directly, not through the Enabled setter, so no buffers are allocated
            // here; they are allocated only when Enabled is later set to true.
            m_Enabled = true;
        }

        public override bool Enabled
        {
            get { return m_Enabled; }
            // Forwards the state to the base and the engine, then, under m_lock, either allocates
            // buffers or releases the engine's resources. ReleaseResources does not touch this
            // class's three buffers.
            set
            {
                base.Enabled = value;
                m_CcdfEngine.Enabled = value;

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

        protected override void SetupTask()
        {
            // The base applies the physics settings before SetupIqAcq sizes the capture from them.
            SetPhysicsIOParams();
            SetupIqAcq();

            // No new hardware settings since polling. So set Dirty flag false for measurement I/O settings
            m_IoSettings.Dirty = false;
        }

        /////////////////////////////////////////////////////////////////////////////////
        //
        //  MacMeasurementBase implementations
        //
        /////////////////////////////////////////////////////////////////////////////////
        public override void Execute()
        {
            // Execute signals "Execute" on the engine thread. In TDMode it first moves the trigger
            // delay earlier through AdjustTrigger; ProcessResults later reverses this with
            // RecoverTrigger.
            if (m_disposed)
            {
                throw new ObjectDisposedException("Ccdf");
            }

            lock (m_lock)
            {
                if (TDMode)
                {
                    AdjustTrigger();
                }
                m_Thread.SignalEvent("Execute");
            }
        }

        /// <summary>
        /// Allocates the engine's resources and then the three local buffers at full size, each
        /// left at zero length until data is copied in. The Enabled setter calls this under m_lock.
        /// </summary>
        public override void PrepareResources()
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("Ccdf");
            }

            m_CcdfEngine.PrepareResources();

            // Two floats per complex sample: 2 × 8388608 = 16777216 floats.
            AllocSegment(m_IQAcqData, 2 * MAX_ACQ_POINTS);
            m_IQAcqData.Resize(0);

            AllocSegment(m_MagSqrData, MAX_ACQ_POINTS);
            m_MagSqrData.Resize(0);

            AllocSegment(m_MagSqrOut, MAX_ACQ_POINTS);
            m_MagSqrOut.Resize(0);

        }

        public override void ReleaseResources()
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("Ccdf");
            }

            m_CcdfEngine.ReleaseResources();
        }

        /// <summary>
        /// Sizes the capture for the current mode under m_lock, and clears m_Aborted so that a new
        /// run can signal the engine. The mode checks run in sequence, so when several flags are
        /// set the last matching one decides AcquisitionTime, with EvdoMode last.
        /// </summary>
        public void SetupIqAcq()
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("Ccdf");
            }

            SetupParameterForIqAcqHandler();

            lock (m_lock)
            {
                m_Aborted = false;
                if (TDMode)
                {
                    // A 10 ms capture with DisplayMargin on both sides plus the extra 0.7 ms lead.
                    MeasInterval = 0.01 + DisplayMargin * 2 + m_extraCapture;
                    m_IQAcqHandler.AcquisitionTime = MeasInterval;
                    m_TriggerLevel = (double)m_Variables[PhysicsVariableNames.PhysicsTriggerLevel].Value;
                }
                if (TddlteMode)
                {
                    // 20 ms with a FlatTop filter, set after any TDMode value.
                    m_IQAcqHandler.AcquisitionTime = 20.0e-3;
                    m_IQAcqHandler.FilterShape = RBWType.FlatTop;
                }
                if (EvdoMode)
                {
                    // The capture must reach the end of the window that ProcessResults later cuts
                    // out: for example, offset 0.0005 plus interval 0.001 gives 0.0015 s.
                    m_IQAcqHandler.AcquisitionTime = MeasInterval + MeasOffset;
                }

                m_IQAcqHandler.Setup();
                m_IQAcqHandler.PreviewSettings();
                // SampleTime and the engine's IF bandwidth are read only after Setup and
                // PreviewSettings, because the point count below depends on this interval.
                SampleTime = m_IQAcqHandler.SampleInterval;
                m_CcdfEngine.ActualIFBW = m_IQAcqHandler.ActualIFBw;
                // The point count is time ÷ sample interval, rounded up. For example, 0.001 s at
                // 1e-7 s per sample gives 10000 points. TddlteMode and EvdoMode use the handler's
                // acquisition time; the other modes use MeasInterval.
                if (TddlteMode || EvdoMode)
                {
                    m_IQAcqHandler.AcquisitionPoints = (int)Math.Ceiling(m_IQAcqHandler.AcquisitionTime / SampleTime);
                }
                else
                {
                    m_IQAcqHandler.AcquisitionPoints = (int)Math.Ceiling(MeasInterval / SampleTime);
                }

                // When the achieved IF bandwidth differs from the requested one, the reported
                // AcquisitionPoints excludes the engine's DspFilterTap points. The handler's own
                // count keeps the full value.
                if (IFBW != m_IQAcqHandler.ActualIFBw)
                {
                    AcquisitionPoints = m_IQAcqHandler.AcquisitionPoints - m_CcdfEngine.DspFilterTap;
                }
                else
                {
                    AcquisitionPoints = m_IQAcqHandler.AcquisitionPoints;
                }

            }
        }

        /// <summary>
        /// Exposed for callers; it forwards directly to the engine's Setup.
        /// </summary>
        public void SetupCcdfEngine()
        {
            m_CcdfEngine.Setup();
        }

        protected override void ExecutePostAcqProcess()
        {
            ProcessResults();
        }

        /// <summary>
        /// The null check covers aborts that arrive after Dispose has cleared the engine.
        /// </summary>
        protected override void AbortTask()
        {
            base.AbortTask();

            if (m_CcdfEngine != null)
            {
                m_CcdfEngine.Abort();
            }
        }

        /// <summary>
        /// Safe to call more than once. On a managed dispose it unsubscribes both handlers before
        /// disposing the engine, so the engine cannot call back into this object afterwards. The
        /// engine reference is cleared either way.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (m_CcdfEngine != null)
                {
                    m_CcdfEngine.Completed -= m_engineCompletedEventHandler;
                    m_CcdfEngine.Aborted -= m_engineAbortedEventHandler;
                    m_CcdfEngine.Dispose();
                }
            }
            m_CcdfEngine = null;

            base.Dispose(disposing);

            m_disposed = true;
        }

        /////////////////////////////////////////////////////////////////////////////////
        //
        //  Results from the analyzer
        //
        /////////////////////////////////////////////////////////////////////////////////
        private void ProcessResults()
        {
            // Copies 2 × actAcqsize floats, for example 20000 floats for 10000 complex points.
            // Each mode branch then sets the engine's Data, its window and AcquisitionPoints,
            // before the shared tail signals the engine.
            int actAcqsize = m_IQAcqHandler.ActualAcquisitionPoints;
            m_IQAcqData.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, 2 * actAcqsize, true);
            RawData = m_IQAcqData;
            if (TDMode)
            {
                // The delay is restored before slot detection. detectSlot then sets SlotNumFound,
                // which this branch checks.
                RecoverTrigger();
                detectSlot(ref m_IQAcqData);
                // With no slot found, this replaces any slot tables detectSlot published with nine
                // inactive slots at their expected times and widths.
                if (SlotNumFound == 0)
                {
                    bool[] tempSlotActiveState = new bool[9];
                    for (int t = 0; t < 9; t++)
                    {
                        tempSlotActiveState[t] = false;
                    }
                    SlotActiveState = tempSlotActiveState;
                    SlotStartTime = ExpectSlotStartTime;
                    SlotWidthTime = ExpectSlotWidthTime;
                }
            }
            else if (TddlteMode)
            {
                // A factor of 1 keeps every complex sample, so SampleInterval equals the handler's
                // interval.
                int factor = 1;
                ConvertToMagSqr(m_IQAcqData, ref m_MagSqrData, factor);
                SampleInterval = m_IQAcqHandler.SampleInterval * factor;
                m_Variables[NameStrings.SampleInterval].Value = SampleInterval;

                // Both early exits here hand the whole capture to the engine and publish a
                // one-element waveform. They return from ProcessResults before the status bits are
                // set and before the engine is signalled.
                int length = m_MagSqrData.Length;
                if (length == 0)
                {
                    m_CcdfEngine.Data = m_IQAcqData;
                    m_CcdfEngine.AcquisitionPoints = m_IQAcqHandler.ActualAcquisitionPoints;
                    m_MagSqrOut.Resize(1);
                    IQ_Data_MagSqr = m_MagSqrOut;
                    return;
                }

                if (m_IQAcqHandler.AcquisitionTime < 0.01)
                {
                    m_CcdfEngine.Data = m_IQAcqData;
                    m_CcdfEngine.AcquisitionPoints = m_IQAcqHandler.ActualAcquisitionPoints;
                    m_MagSqrOut.Resize(1);
                    IQ_Data_MagSqr = m_MagSqrOut;
                    return;
                }

                // The window is placed by rounding to the nearest point. For example, offset 0.002
                // and interval 0.001 at 1e-7 s give iStart 20000, iStop 30000 and 10000 points.
                int iStart = 0, iStop = 0;
                double measOffset = (double)m_Variables["CDMA1XEVDO_MeasOffset"].Value;
                double measInterval = (double)m_Variables["MeasInterval"].Value;
                iStart = Convert.ToInt32(measOffset / SampleInterval);
                iStop = Convert.ToInt32((measOffset + measInterval) / SampleInterval);

                m_CcdfEngine.Data = m_IQAcqData;
                m_CcdfEngine.StartPoint = iStart;
                m_CcdfEngine.StopPoint = iStop;
                m_CcdfEngine.AcquisitionPoints = iStop - iStart;

                AcquisitionPoints = m_CcdfEngine.AcquisitionPoints;

                // The full magnitude-squared trace is published without trimming.
                m_MagSqrOut.Resize(m_MagSqrData.Length);
                for (int i = 0; i < m_MagSqrOut.Length; i++)
                {
                    m_MagSqrOut[i] = m_MagSqrData[i];
                }
                IQ_Data_MagSqr = m_MagSqrOut;
            }
            else
            {
                // By default the whole capture is analysed.
                m_CcdfEngine.Data = m_IQAcqData;
                m_CcdfEngine.AcquisitionPoints = actAcqsize;

                if (EvdoMode)
                {
                    double sampInterval = m_IQAcqHandler.SampleInterval;
                    double measInterval = (double)m_Variables["MeasInterval"].Value;
                    double measOffset = (double)m_Variables["CDMA1XEVDO_MeasOffset"].Value;
                    // EvdoMode rounds the start down and the length up. For example, offset 0.0005
                    // and interval 0.001 at 1e-7 s give start 5000, size 10000 and stop 15000.
                    int startPoint = (int)Math.Floor(measOffset / sampInterval);
                    int size = (int)Math.Ceiling(measInterval / sampInterval);

                    m_CcdfEngine.StartPoint = startPoint;
                    m_CcdfEngine.StopPoint = startPoint + size;
                    m_CcdfEngine.AcquisitionPoints = size;

                    AcquisitionPoints = size;

                }
            }

            m_CcdfEngine.ActualIFBW = m_IQAcqHandler.ActualIFBw;

            m_Variables[PhysicsVariableNames.PhysicsStatusBits].Value = m_IQAcqHandler.StatusBits;

            // A shortfall in actual points is only traced as a warning; processing continues with
            // the actual count.
            if (m_IQAcqHandler.AcquisitionPoints != m_IQAcqHandler.ActualAcquisitionPoints)
            {
                System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceWarning, "AcquisitionPoints is changed", "MacCcdf");
            }

            // An abort during acquisition stops the engine run from being requested.
            if (!m_Aborted)
            {
                m_Thread.SignalEvent("ExecuteEngine");
            }
        }

        /// <summary>
        /// Raises the measurement's completed event for each engine completion, unless an abort was
        /// recorded.
        /// </summary>
        private void OnCalculationDone(object source, EventArgs args)
        {
            if (!m_Aborted)
            {
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
        }
        /////////////////////////////////////////////////////////////////////////////////
        //
        //  Utilities
        //
        /////////////////////////////////////////////////////////////////////////////////

        private bool SingleSlotTriggerSource()
        {
            // Returns true for the video, RF burst, receiver A magnitude and protocol channel
            // detection sources. It re-reads the variable on every call, so a source change
            // between Execute and ProcessResults makes AdjustTrigger and RecoverTrigger take
            // different branches.
            switch ((TriggerSource)m_Variables[PhysicsVariableNames.PhysicsTriggerSource].Value)
            {
                // Trigger is used somehow
                case TriggerSource.Video:
                case TriggerSource.RFBurst:
                case TriggerSource.ReceiverAMagnitude:
                case TriggerSource.ProtocolChanDetection:
                    return true;

                // Trigger is not used
                default: return false;
            }
        }

        /// <summary>
        /// Locates TD slots in the magnitude-squared trace. It picks a burst threshold from the
        /// peak level, seeds nine slots with the expected times, and searches each slot in range,
        /// accepting bursts whose width (and, with several slots, start) is within tolerance. The
        /// first accepted burst re-anchors every slot. OutputSlotData then sets the engine window,
        /// and OutputWaveForm publishes the trimmed trace and slot tables.
        /// </summary>
        private void detectSlot(ref ArraySegmentEx<float> IqAcqData)
        {
            bool[] slotActiveState = new bool[9];
            double[] slotStartTime = new double[9];
            double[] slotWidthTime = new double[9];
            int[] slotStartPoint = new int[9];
            int[] slotWidhtPoint = new int[9];
            // Sixteen of these periods, 1.25e-5 s, form the tolerance for both width and start. At
            // 1e-7 s per sample that is 125 points.
            double TimeClockStandard = 7.8125e-7;
            double nominalRefImp = 2.5118864E-16;
            int MaxSlotNum = 0;
            int factor = 1;
            ConvertToMagSqr(IqAcqData, ref m_MagSqrData, factor);
            SampleInterval = m_IQAcqHandler.SampleInterval * factor;
            m_Variables[NameStrings.SampleInterval].Value = SampleInterval;

            // Error handling. These codes should be compatible with PSA.
            int length = m_MagSqrData.Length;
            // Both early exits give the engine the whole capture and leave the slot tables to
            // ProcessResults, which fills them because SlotNumFound is 0.
            if (length == 0)
            {
                SlotNumFound = 0;
                m_CcdfEngine.Data = m_IQAcqData;
                m_CcdfEngine.AcquisitionPoints = m_IQAcqHandler.ActualAcquisitionPoints;
                m_MagSqrOut.Resize(1);
                IQ_Data_MagSqr = m_MagSqrOut;
                return;
            }

            if (m_IQAcqHandler.AcquisitionTime < 0.01)
            {
                SlotNumFound = 0;
                m_CcdfEngine.Data = m_IQAcqData;
                m_CcdfEngine.AcquisitionPoints = m_IQAcqHandler.ActualAcquisitionPoints;
                m_MagSqrOut.Resize(1);
                IQ_Data_MagSqr = m_MagSqrOut;
                return;
            }
            // Starting at 0 is sound because magnitude-squared values are never negative.
            double maxLevel = 0;
            for (int i = 0; i < length; i++)
            {
                if (maxLevel < m_MagSqrData[i])
                {
                    maxLevel = m_MagSqrData[i];
                }
            }

            maxLevel = m_slopeMop.magSqTodBm(maxLevel, nominalRefImp);

            // A peak at or below -20 uses an absolute threshold of -48. A stronger peak uses a
            // threshold relative to the maximum, with Level -30.
            if (maxLevel <= -20)
            {
                m_burstSearchMop.TrigType = BurstSearchMop.TrigTypeEnum.Absolute;
                m_burstSearchMop.AbsLevel = -48;
            }
            else
            {
                m_burstSearchMop.TrigType = BurstSearchMop.TrigTypeEnum.DBDownMax;
                m_burstSearchMop.Level = -30;
            }

            // Single-slot trigger sources search one slot; all other sources search nine.
            if (SingleSlotTriggerSource())
            {
                MaxSlotNum = 1;
            }
            else
            {
                MaxSlotNum = 9;
            }

            // Every slot begins inactive at its expected position, converted to points by
            // rounding. For example, 0.0001 s at 1e-7 s gives 1000 points.
            for (int i = 0; i < 9; i++)
            {
                slotActiveState[i] = false;

                slotStartTime[i] = ExpectSlotStartTime[i];
                slotWidthTime[i] = ExpectSlotWidthTime[i];

                slotStartPoint[i] = Convert.ToInt32(ExpectSlotStartTime[i] / SampleInterval);
                slotWidhtPoint[i] = Convert.ToInt32(ExpectSlotWidthTime[i] / SampleInterval);
            }

            // Below the noise floor no search runs. The engine still receives the span from the
            // expected positions, and ProcessResults then publishes all slots as inactive.
            if (maxLevel < NoiseFloor)
            {
                SlotNumFound = 0;
                OutputSlotData(slotStartPoint, slotWidhtPoint, MaxSlotNum, IqAcqData);
                OutputWaveForm(slotStartPoint, slotWidhtPoint, slotActiveState, slotStartTime, slotWidthTime, SampleInterval);
                return;
            }
            SlotNumFound = 0;

            // The point where expected slot times start counting. For example, (0.001 + 0.0007) /
            // 1e-7 gives 17000. After the first accepted burst it is reset to the measured anchor.
            int place = Convert.ToInt32((DisplayMargin + m_extraCapture) / SampleInterval);

            // Indices wrap around the nine slots. For example, StartSlot 7 searches slots 7, 8, 0,
            // …, 6. With one slot the loop runs once, and the single-slot branches work on
            // StartSlot directly.
            for (int i = StartSlot; i < StartSlot + MaxSlotNum; i++)
            {
                int offset;
                int width;
                int offsetMin;
                int offsetMax;
                double widthMin;
                double widthMax;
                // The single-slot search starts from the beginning of the trace and checks only
                // the width. The multi-slot search starts at the slot's expected offset, and the
                // start must also fall within ±16 clock periods of it.
                if (SingleSlotTriggerSource())
                {
                    offset = place;
                    width = Convert.ToInt32(ExpectSlotWidthTime[StartSlot] / SampleInterval);
                    offsetMin = offset - Convert.ToInt32(TimeClockStandard * 16 / SampleInterval);
                    offsetMax = offset + Convert.ToInt32(TimeClockStandard * 16 / SampleInterval);
                    widthMin = ExpectSlotWidthTime[StartSlot] - TimeClockStandard * 16;
                    widthMax = ExpectSlotWidthTime[StartSlot] + TimeClockStandard * 16;
                    m_burstSearchMop.Offset = 0;
                }
                else
                {
                    offset = place + Convert.ToInt32(ExpectSlotStartTime[i % MaxSlotNum] / SampleInterval);
                    width = Convert.ToInt32(ExpectSlotWidthTime[i % MaxSlotNum] / SampleInterval);
                    offsetMin = offset - Convert.ToInt32(TimeClockStandard * 16 / SampleInterval);
                    offsetMax = offset + Convert.ToInt32(TimeClockStandard * 16 / SampleInterval);
                    widthMin = ExpectSlotWidthTime[i % MaxSlotNum] - TimeClockStandard * 16;
                    widthMax = ExpectSlotWidthTime[i % MaxSlotNum] + TimeClockStandard * 16;
                    m_burstSearchMop.Offset = offset;
                }


                m_burstSearchMop.TrigDelta = 3;
                m_burstSearchMop.EdgeTime = 0.00001;
                m_burstSearchMop.MinOn = widthMin;
                m_burstSearchMop.MaxOn = widthMax;
                m_burstSearchMop.NoiseFloor = NoiseFloor;
                m_burstSearchMop.Attempts = 9;

                m_burstSearchMop.operateTDSCDMA(m_MagSqrData, m_IQAcqHandler.AcquisitionTime);

                // Limits are strict. For example, an expected width of 0.0005 s accepts only found
                // widths strictly between 0.0004875 s and 0.0005125 s.
                if (m_burstSearchMop.R_error == 0)
                {
                    bool burstValid = true;
                    if (SingleSlotTriggerSource())
                    {
                        if ((m_burstSearchMop.R_width * SampleInterval <= widthMin) || (m_burstSearchMop.R_width * SampleInterval >= widthMax))
                        {
                            burstValid = false;
                        }
                    }
                    else
                    {
                        if ((m_burstSearchMop.R_width * SampleInterval <= widthMin) || (m_burstSearchMop.R_width * SampleInterval >= widthMax) ||
                            (m_burstSearchMop.R_start <= offsetMin) || (m_burstSearchMop.R_start >= offsetMax))
                        {
                            burstValid = false;
                        }
                    }
                    if (!burstValid)
                    {
                        slotActiveState[i % MaxSlotNum] = false;
                    }
                    else
                    {
                        // The first accepted burst moves all nine seeded positions onto the
                        // measured timing. For example, found start 18100 against an expected 1000
                        // gives place 17100, and TriggerDiffTime = 0.00171 − 0.0017 = 1e-5 s.
                        if (SlotNumFound == 0)
                        {
                            place = m_burstSearchMop.R_start - Convert.ToInt32(ExpectSlotStartTime[i % MaxSlotNum] / SampleInterval);
                            for (int j = 0; j < 9; j++)
                            {
                                slotStartTime[j % 9] += place * SampleInterval;
                                slotStartPoint[j % 9] += place;
                            }
                            if (SingleSlotTriggerSource())
                            {
                                TriggerDiffTime = 0;
                            }
                            else
                            {
                                TriggerDiffTime = place * SampleInterval - DisplayMargin - m_extraCapture;
                            }
                        }
                        // Stores the measured start and width, in both points and seconds.
                        // Single-slot results always go in the StartSlot entry.
                        if (SingleSlotTriggerSource())
                        {
                            slotActiveState[StartSlot] = true;
                            slotStartTime[StartSlot] = m_burstSearchMop.R_start * SampleInterval;
                            slotWidthTime[StartSlot] = m_burstSearchMop.R_width * SampleInterval;
                            slotStartPoint[StartSlot] = m_burstSearchMop.R_start;
                            slotWidhtPoint[StartSlot] = m_burstSearchMop.R_width;
                            SlotNumFound = SlotNumFound + 1;
                        }
                        else
                        {
                            slotActiveState[i % MaxSlotNum] = true;
                            slotStartTime[i % MaxSlotNum] = m_burstSearchMop.R_start * SampleInterval;
                            slotWidthTime[i % MaxSlotNum] = m_burstSearchMop.R_width * SampleInterval;
                            slotStartPoint[i % MaxSlotNum] = m_burstSearchMop.R_start;
                            slotWidhtPoint[i % MaxSlotNum] = m_burstSearchMop.R_width;
                            SlotNumFound = SlotNumFound + 1;
                        }
                    }
                }
                else
                {
                    // A failed search leaves that slot inactive at its seeded position.
                    slotActiveState[i % MaxSlotNum] = false;
                }
            }
            // The engine window comes from the slot point tables and the published waveform from
            // the slot time tables, so both reflect the re-anchoring.
            OutputSlotData(slotStartPoint, slotWidhtPoint, MaxSlotNum, IqAcqData);
            OutputWaveForm(slotStartPoint, slotWidhtPoint, slotActiveState, slotStartTime, slotWidthTime, SampleInterval);
        }

        /// <summary>
        /// Moves the capture earlier by DisplayMargin plus 0.7 ms, and in single-slot mode also by
        /// the expected start of StartSlot. For example, delay d becomes d − 0.0017 s. The shifted
        /// value is written both to this table and to the handler's table.
        /// </summary>
        private void AdjustTrigger()
        {
            if (SingleSlotTriggerSource())
            {
                m_Variables[PhysicsVariableNames.PhysicsTriggerDelay].Value = (double)m_Variables[PhysicsPropertyTables.PhysicsProperty.TriggerDelay.ToString()].Value - ExpectSlotStartTime[StartSlot] - DisplayMargin - m_extraCapture;
            }
            else
            {
                m_Variables[PhysicsVariableNames.PhysicsTriggerDelay].Value = (double)m_Variables[PhysicsPropertyTables.PhysicsProperty.TriggerDelay.ToString()].Value - DisplayMargin - m_extraCapture;
            }
            m_IQAcqHandler.Variables[PhysicsVariableNames.PhysicsTriggerDelay].Value = m_Variables[PhysicsVariableNames.PhysicsTriggerDelay].Value;
        }

        /// <summary>
        /// Adds back the amounts AdjustTrigger subtracted, but only in this measurement's table;
        /// the handler's copy is left as it is.
        /// </summary>
        private void RecoverTrigger()
        {
            if (SingleSlotTriggerSource())
            {
                m_Variables[PhysicsVariableNames.PhysicsTriggerDelay].Value = (double)m_Variables[PhysicsPropertyTables.PhysicsProperty.TriggerDelay.ToString()].Value + ExpectSlotStartTime[StartSlot] + DisplayMargin + m_extraCapture;
            }
            else
            {
                m_Variables[PhysicsVariableNames.PhysicsTriggerDelay].Value = (double)m_Variables[PhysicsPropertyTables.PhysicsProperty.TriggerDelay.ToString()].Value + DisplayMargin + m_extraCapture;
            }
        }

        /// <summary>
        /// Computes I² + Q² for every factor-th complex sample. With a factor of 1, 20000 floats
        /// give 10000 values; a trailing odd float is ignored. Both callers pass a factor of 1.
        /// </summary>
        private void ConvertToMagSqr(ArraySegmentEx<float> iqTrace, ref ArraySegmentEx<float> magSqrTrace, int factor)
        {
            if (factor != 1)
            {
                int intTemp = Convert.ToInt32(iqTrace.Length / (2 * factor));
                magSqrTrace.Resize(intTemp);
                for (int i = 0; i < intTemp; i++)
                {
                    magSqrTrace[i] = iqTrace[2 * factor * i] * iqTrace[2 * factor * i] + iqTrace[2 * factor * i + 1] * iqTrace[2 * factor * i + 1];
                }
            }
            else
            {
                int intTemp = iqTrace.Length / 2;
                magSqrTrace.Resize(intTemp);
                for (int i = 0; i < intTemp; i++)
                {
                    magSqrTrace[i] = iqTrace[2 * i] * iqTrace[2 * i] + iqTrace[2 * i + 1] * iqTrace[2 * i + 1];
                }
            }
        }

        /// <summary>
        /// The span runs from StartSlot's start to the end of the last requested slot. For example,
        /// StartSlot 1 and SlotNum 3 end at start[3] + width[3]. TimeSlotCount is SlotNum modulo
        /// the slot count, so SlotNum 3 with nine slots gives 3.
        /// </summary>
        private void OutputSlotData(int[] slotStartPoint, int[] slotWidthPoint, int MaxSlotNum, ArraySegmentEx<float> IqAcqData)
        {
            int startPoint;
            int stopPoint;

            if (SingleSlotTriggerSource())
            {
                startPoint = slotStartPoint[StartSlot];
                stopPoint = slotStartPoint[StartSlot] + slotWidthPoint[StartSlot];
            }
            else
            {
                startPoint = slotStartPoint[StartSlot];
                stopPoint = slotStartPoint[(StartSlot + SlotNum - 1) % MaxSlotNum] + slotWidthPoint[(StartSlot + SlotNum - 1) % MaxSlotNum];
            }

            m_CcdfEngine.Data = m_IQAcqData;
            m_CcdfEngine.TimeSlotIndex = StartSlot;
            m_CcdfEngine.TimeSlotCount = SlotNum % MaxSlotNum;
            m_CcdfEngine.StartPoint = startPoint;
            m_CcdfEngine.StopPoint = stopPoint;
            m_CcdfEngine.AcquisitionPoints = stopPoint - startPoint;
            AcquisitionPoints = m_CcdfEngine.AcquisitionPoints;
        }

        /// <summary>
        /// Removes leading points so that the published waveform starts near the display margin,
        /// and shifts the start times to match. The SampleInterval parameter shadows the property;
        /// callers pass the property's value.
        /// </summary>
        private void OutputWaveForm(int[] slotStartPoint, int[] slotWidthPoint, bool[] slotActiveState, double[] slotStartTime, double[] slotWidthTime, double SampleInterval)
        {
            int delPoints;

            if (SingleSlotTriggerSource())
            {
                // For example, found start 18100 minus expected 1000 minus a margin of 10000
                // removes 7100 points; a negative result is clamped to 0.
                delPoints = slotStartPoint[StartSlot] - Convert.ToInt32(ExpectSlotStartTime[StartSlot] / SampleInterval) - Convert.ToInt32(DisplayMargin / SampleInterval);
                if (delPoints < 0)
                {
                    delPoints = 0;
                }
                slotStartTime[StartSlot] = slotStartTime[StartSlot] - delPoints * SampleInterval;
            }
            else
            {
                // In multi-slot mode only the 0.7 ms lead is cut: 7000 points at 1e-7 s.
                delPoints = Convert.ToInt32(m_extraCapture / SampleInterval);
                for (int i = 0; i < 9; i++)
                {
                    slotStartTime[i] = slotStartTime[i] - delPoints * SampleInterval;
                }
            }

            m_MagSqrOut.Resize(m_MagSqrData.Length - delPoints);
            for (int i = 0; i < m_MagSqrOut.Length; i++)
            {
                m_MagSqrOut[i] = m_MagSqrData[i + delPoints];
            }
            IQ_Data_MagSqr = m_MagSqrOut;
            SlotActiveState = slotActiveState;
            SlotStartTime = slotStartTime;
            SlotWidthTime = slotWidthTime;
        }

        /// <summary>
        /// Key strings for m_Variables. Changing a value changes the stored key. ProcessResults
        /// also reads "MeasInterval" and "CDMA1XEVDO_MeasOffset" as literals, so those two must
        /// keep matching these constants.
        /// </summary>
        public class NameStrings
        {
            public const string AcquisitionPoints = PhysicsVariableNames.PhysicsAcquisitionPoints;
            public const string CenterFrequency = PhysicsVariableNames.PhysicsCenterFrequency;
            public const string DataFormat = PhysicsVariableNames.PhysicsDataFormat;
            public const string FilterShape = PhysicsVariableNames.PhysicsFilterShape;
            public const string IFBW = PhysicsVariableNames.PhysicsIFBW;
            public const string IFGain = PhysicsVariableNames.PhysicsIFGain;
            public const string LOMode = "LOMode";
            public const string PreampMode = PhysicsVariableNames.PhysicsPreAmpMode;
            public const string PreFilterBW = PhysicsVariableNames.PhysicsPreFilterBW;
            public const string PreFilterEnable = PhysicsVariableNames.PhysicsPreFilterEnable;
            public const string PreSelectorOffset = PhysicsVariableNames.PhysicsPreSelectorOffset;
            public const string RBWType = PhysicsVariableNames.PhysicsRBWType;
            public const string MechAttenuation = PhysicsVariableNames.PhysicsMechAttenuation;
            public const string ElecAttenuation = PhysicsVariableNames.PhysicsElecAttenuation;
            public const string ElecAttBypass = PhysicsVariableNames.PhysicsElecAttBypass;
            public const string AutoTriggerTime = PhysicsVariableNames.PhysicsAutoTriggerTime;
            public const string AutoTriggerState = "AutoTrigger";
            public const string TriggerHoldoff = PhysicsVariableNames.PhysicsTriggerHoldoff;
            public const string TriggerLevel = PhysicsVariableNames.PhysicsTriggerLevel;
            public const string TriggerSlope = PhysicsVariableNames.PhysicsTriggerSlope;
            public const string TriggerSource = PhysicsVariableNames.PhysicsTriggerSource;
            public const string TriggerDelay = PhysicsVariableNames.PhysicsTriggerDelay;
            public const string TriggerDelayState = PhysicsVariableNames.PhysicsTriggerDelayState;
            public const string PhysicsSourceLocation = PhysicsVariableNames.PhysicsDataSourceLocation;
            public const string PhysicsLocationType = PhysicsVariableNames.PhysicsDataSourceLocationType;
            public const string PhysicsDataSimulationType = PhysicsVariableNames.PhysicsDataSimulationType;
            public const string PhysicsServerLocation = PhysicsVariableNames.PhysicsServerLocation;

            public const string CurrentCounts = "CurrentCounts";
            public const string MeasInterval = "MeasInterval";
            public const string SampleTime = "SampleTime";
            public const string TargetCounts = "TargetCounts";
            public const string AveragePower = "AveragePower";
            public const string AveragePowerPercent = "AveragePowerPercent";
            public const string PeakResPower = "PeakResPower";
            public const string PercentPowers = "PercentPowers";
            public const string RawData = "RawData";
            public const string CcdfTrace = "CcdfTrace";
            public const string GaussTrace = "GaussTrace";
            public const string TddlteMode = "LTETDD Mode";
            public const string TDMode = "TDSCDMA Mode";
            public const string StartSlot = "Start Slot";
            public const string SlotNum = "Slot Num";
            public const string ExpectSlotStartTime = "ExpectSlotStartTime";
            public const string ExpectSlotWidthTime = "ExpectSlotWidthTime";
            public const string SlotActiveState = "SlotActiveState";
            public const string SlotStartTime = "SlotStartTime";
            public const string SlotWidthTime = "SlotWidthTime";
            /// <summary>
            /// The key differs from the name. ProcessResults and detectSlot copy each computed
            /// sample interval into this entry.
            /// </summary>
            public const string SampleInterval = "CcdfSampleInterval";
            public const string SlotNumFound = "SlotNumFound";
            public const string TriggerDiffTime = "TriggerDiffTime";
            public const string DisplayMargin = "DisplayMargin";
            public const string NoiseFloor = "NoiseFloor";
            public const string IQ_Data_MagSqr = "IqDataMagSqr";

            public const string SpectrumTrace = "SpectrumTrace";
            public const string CDMA1XEVDO_MeasOffset = "CDMA1XEVDO_MeasOffset";
            public const string EVDOMode = "EVDOMode";


        }
    }
}
