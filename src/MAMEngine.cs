/*
 * Drives one swept measurement: it loads the engine's settings from the string-keyed m_Variables
 * table into the acquisition handler, runs it, and copies up to three simultaneous detector traces
 * into preallocated float segments. It then applies EMI amplitude compensation to those traces and
 * publishes them back as variables. Initialize fills in default settings, and setting Enabled
 * allocates or releases the trace buffers. SetupTask pushes settings and trigger parameters to
 * m_AcqHandler before calling its Setup. DoPartialDataProcess and DoPostProcess run the same copy,
 * compensate and publish path; the first raises NewDataReady and the second raises the completed
 * event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;

using Agilent.Common.MemoryManager;
using Agilent.SA.Physics;
using Agilent.SA.Types;
using Agilent.SA.GPSA;
using Agilent.SA.MAC;
using Agilent.SA.MAC.PhysicsEnums;
using PeriodTrigSyncSource = Agilent.SA.MAC.PhysicsEnums.PeriodTrigSyncSource;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Most settings and results are kept in m_Variables rather than in fields, and the typed
    /// properties below only cast the stored value, so a key must already be in the table before
    /// its property is read.
    /// </summary>
    [MacEngine("MAMEngine Measurement Class", "Measurement")]
    public class MAMEngine : MacSweptMeasBase
    {
        #region Constructor, Destructor

        public MAMEngine()
        {
        }

        #endregion

        #region Constants

        /// <summary>
        /// Maximum points
        /// </summary>
        public static readonly int MAX_TRACE_POINT = 1000;

        #endregion

        #region Name Strings

        /// <summary>
        /// Keys into m_Variables, used by ConstructVariables, the property accessors and both
        /// data-processing methods; changing a value here renames the variable everywhere it is
        /// used.
        /// </summary>
        public class NameStrings
        {
            public NameStrings()
            {
            }

            public static readonly string VbwAvgType = "VbwAvgType";
            public static readonly string VbwAvgType2 = "VbwAvgType2";
            public static readonly string VbwAvgType3 = "VbwAvgType3";
            public static readonly string ActualSweepTime = "ActualSweepTime";
            public static readonly string Data = "Data";
            public static readonly string Data2 = "Data2";
            public static readonly string Data3 = "Data3";
            public static readonly string TriggerHoldoffMode = "TriggerHoldoffMode";
            public static readonly string EMCStandard = "EMCStandard";
        }

        #endregion

        #region Private Members

        /// <summary>
        /// The trigger fields are snapshots taken by CopyParameters during SetupTask, and the
        /// trigger switch reads only these, so a trigger variable changed after setup takes effect
        /// only at the next SetupTask.
        /// </summary>
        private PhysicsEnums.TriggerSource m_TriggerSource;
        /// <summary>
        /// The initial value only lasts until CopyParameters overwrites it from the TriggerLevel
        /// variable.
        /// </summary>
        private double m_TriggerLevel = 2;                          	// 2 Volts
        private PhysicsEnums.TriggerSlope m_TriggerSlope;
        private double m_TriggerDelay;
        private bool m_TriggerDelayMode;

        /// <summary>
        /// Resolution bandwidth is held in a field rather than in m_Variables; it is pushed to the
        /// handler in SetPhysicsParams and SetupTask and passed to amplitude compensation.
        /// </summary>
        private double m_resolutionBW = 200;
        private PhysicsEnums.RBWType m_filterType;

        /// <summary>
        /// Serializes the prepare/release work done in the Enabled setter.
        /// </summary>
        private object m_lock = new object();
        private bool m_disposed = false;

        /// <summary>
        /// Set from the handler's NumValidBuckets each time a data block is processed.
        /// </summary>
        private int m_numValidPoints;
        #endregion

        /// <summary>
        /// One segment per possible simultaneous trace: index 0 feeds Data, 1 feeds Data2, 2 feeds
        /// Data3. They are empty until PrepareResources allocates MAX_TRACE_POINT floats in each.
        /// </summary>
        private Agilent.Common.MemoryManager.ArraySegmentEx<float>[] m_traceResult = Agilent.SA.Types.ExtensionMethods.Initialize(new Agilent.Common.MemoryManager.ArraySegmentEx<float>[3], () => new Agilent.Common.MemoryManager.ArraySegmentEx<float>());

        #region Events
        /// <summary>
        /// Raised at the end of DoPartialDataProcess, and only if the run was not aborted.
        /// </summary>
        public event EventHandler NewDataReady;
        /// <summary>
        /// ADCOverloadEvent.
        /// </summary>
        public event EventHandler ADCOverload;

        #endregion

        #region Public Properties

        [CategoryAttribute("MAMEngine Parameters")]
        public AverageType VbwAvgType
        {
            // The cast expects the stored object to be an AverageType; ConstructVariables seeds it
            // with LogAvg.
            get { return (Agilent.SA.GPSA.AverageType)this.m_Variables[NameStrings.VbwAvgType].Value; }
            set { this.m_Variables[NameStrings.VbwAvgType].Value = value; }
        }

        [CategoryAttribute("MAMEngine Parameters")]
        public AverageType VbwAvgType2
        {
            get { return (Agilent.SA.GPSA.AverageType)this.m_Variables[NameStrings.VbwAvgType2].Value; }
            set { this.m_Variables[NameStrings.VbwAvgType2].Value = value; }
        }

        [CategoryAttribute("MAMEngine Parameters")]
        public AverageType VbwAvgType3
        {
            get { return (Agilent.SA.GPSA.AverageType)this.m_Variables[NameStrings.VbwAvgType3].Value; }
            set { this.m_Variables[NameStrings.VbwAvgType3].Value = value; }
        }

        /// <summary>
        /// InitPhysicsParams sets this to 1; a value of 2 also copies the second trace, and 3
        /// copies the third as well.
        /// </summary>
        [CategoryAttribute("MAMEngine Parameters")]
        public int SimultaneousTraces
        {
            get { return (int)this.m_Variables["SimultaneousTraces"].Value; }
            set { this.m_Variables["SimultaneousTraces"].Value = value; }
        }

        [CategoryAttribute("MAMEngine Results")]
        public double ActualSweepTime
        {
            get { return (double)this.m_Variables[NameStrings.ActualSweepTime].Value; }
        }

        [CategoryAttribute("MAMEngine Results")]
        public float[] Data
        {
            // Null until the first data block is processed, because ConstructVariables seeds it
            // with null.
            get { return (float[])this.m_Variables[NameStrings.Data].Value; }
        }

        [CategoryAttribute("MAMEngine Results")]
        public float[] Data2
        {
            get { return (float[])this.m_Variables[NameStrings.Data2].Value; }
        }

        [CategoryAttribute("MAMEngine Results")]
        public float[] Data3
        {
            get { return (float[])this.m_Variables[NameStrings.Data3].Value; }
        }

        [CategoryAttribute("MAMEngine Results")]
        public int NumValidPoints
        {
            // Not stored in m_Variables; holds the NumValidBuckets count from the last processed
            // block.
            get { return m_numValidPoints; }
            set { m_numValidPoints = value; }
        }

        public double ResolutionBW
        {
            get { return m_resolutionBW; }
            set { m_resolutionBW = value; }
        }

        public RBWType FilterType
        {
            get { return m_filterType; }
            set { m_filterType = value; }
        }

        /// <summary>
        /// Gets or sets whether this engine is in the pipeline or not.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {

                // Base state is updated first, and only then are buffers allocated or released
                // under the lock.
                base.Enabled = value;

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
        #endregion

        #region Public Methods

        /// <summary>
        /// Runs base initialization first, then overwrites the defaults: 1 GHz center frequency, no
        /// data points, a 2 ms sweep and a single trace.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);
            InitPhysicsParams();
        }

        #endregion

        #region implementation

        protected override void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls no-ops, so base.Dispose runs only once.
            if (m_disposed)
                return;

            base.Dispose(disposing);

            m_disposed = true;
        }

        protected override void ConstructVariables()
        {

            // The base keys are added first; the keys added below are the ones this class's
            // properties and processing methods read.
            base.ConstructVariables();

            m_Variables.Add(NameStrings.ActualSweepTime, 0.0);
            m_Variables.Add(NameStrings.VbwAvgType, AverageType.LogAvg);
            m_Variables.Add(NameStrings.VbwAvgType2, AverageType.LogAvg);
            m_Variables.Add(NameStrings.VbwAvgType3, AverageType.LogAvg);
            m_Variables.Add(NameStrings.Data, null);
            m_Variables.Add(NameStrings.Data2, null);
            m_Variables.Add(NameStrings.Data3, null);
        }

        private void InitPhysicsParams()
        {
            m_Variables["CenterFrequency"].Value = 1.0e09;
            m_Variables["DataAmount"].Value = 0;
            m_Variables["SweepTime"].Value = 2e-3;
            m_Variables["SimultaneousTraces"].Value = 1;
        }

        /// <summary>
        /// The order matters: physics parameters reach the handler first, CopyParameters takes the
        /// trigger snapshot the switch below depends on, and m_AcqHandler.Setup runs last, after
        /// every property has been assigned.
        /// </summary>
        protected override void SetupTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "MAMEngine");
            SetPhysicsIOParams();
            SetPhysicsParams();
            CopyParameters();

            m_AcqHandler.UpdateInterval = 0.1;
            m_AcqHandler.SAInputOutputs.AnalogOut = SAInputOutputs.AnalogOut;
            m_AcqHandler.PreAmpMode = PreAmpMode;
            m_AcqHandler.DataSourceLocation = DataSourceLocation;
            m_AcqHandler.DataSourceLocationType = DataSourceLocationType;
            m_AcqHandler.DataSourceSimulationType = DataSourceSimulationType;
            m_AcqHandler.SimultaneousTraces = SimultaneousTraces;
            m_AcqHandler.DetectorMode = DetectorMode;
            m_AcqHandler.Detector2Mode = Detector2Mode;
            m_AcqHandler.Detector3Mode = Detector3Mode;
            m_AcqHandler.VbwAvgType = VbwAvgType;
            m_AcqHandler.VbwAvgType2 = VbwAvgType2;
            m_AcqHandler.VbwAvgType3 = VbwAvgType3;
            m_AcqHandler.ResolutionBW = ResolutionBW;
            m_AcqHandler.AmplitudeAdjustment = AmplitudeAdjustment;

            // Makes the handler deliver results as segment data in ExData/ExData2/ExData3, which
            // is what the processing methods copy from.
            m_AcqHandler.UseArraySegmentEx = true;

            // Hands the ampcor corrections to the sweep engine, then sets its center frequency,
            // span and point count from the handler values, so the corrections line up with the
            // sweep just configured.
            AmpcorHandler.SetTo(m_AcqHandler.SweepEngine.AmpcorHandler);
            m_AcqHandler.SweepEngine.AmpcorHandler.SetCenterFreqAll(m_AcqHandler.CenterFrequency);
            m_AcqHandler.SweepEngine.AmpcorHandler.SetSpanAll(m_AcqHandler.Span);
            m_AcqHandler.SweepEngine.AmpcorHandler.SetNumPointsAll(m_AcqHandler.DataAmount);

            // Turning automatic VBW averaging off keeps the explicit VbwAvgType values assigned
            // above; it is set again just before Setup.
            m_AcqHandler.VbwAvgTypeAuto = false;

            MPAdapterAmpcorHandler.SetTo(m_AcqHandler.SweepEngine.MPAdapterAmpcorHandler);
            m_AcqHandler.SweepEngine.MPAdapterAmpcorHandler.SetCenterFreqAll(m_AcqHandler.CenterFrequency);
            m_AcqHandler.SweepEngine.MPAdapterAmpcorHandler.SetSpanAll(m_AcqHandler.Span);
            m_AcqHandler.SweepEngine.MPAdapterAmpcorHandler.SetNumPointsAll(m_AcqHandler.DataAmount);

            // Only Gaussian and FlatTop set a filter name; any other RBWType leaves
            // ResolutionBWType as it was.
            switch (FilterType)
            {
                case RBWType.Gaussian:
                    m_AcqHandler.ResolutionBWType = "Gaussian";
                    break;
                case RBWType.FlatTop:
                    m_AcqHandler.ResolutionBWType = "Flattop";
                    break;
                default:
                    break;
            }

            // Free, LXI and the default cases set only the type. Video, the external and RF burst
            // sources also set level, slope and delay. Line sets no level. Period and Frame both
            // map to Period and read their parameters directly from m_Variables, not from the
            // snapshot fields. LogMag leaves TriggerType unchanged.
            switch (m_TriggerSource)
            {
                case PhysicsEnums.TriggerSource.Free:
                    m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Free;
                    break;

                case PhysicsEnums.TriggerSource.Video:
                    m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Video;
                    m_AcqHandler.TriggerLevel = m_TriggerLevel;
                    m_AcqHandler.TriggerSlope = m_TriggerSlope;
                    m_AcqHandler.TriggerDelay = m_TriggerDelay;
                    m_AcqHandler.TriggerDelayState = m_TriggerDelayMode;
                    break;

                case PhysicsEnums.TriggerSource.Line:
                    m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Line;
                    m_AcqHandler.TriggerSlope = m_TriggerSlope;
                    m_AcqHandler.TriggerDelay = m_TriggerDelay;
                    m_AcqHandler.TriggerDelayState = m_TriggerDelayMode;
                    break;

                case PhysicsEnums.TriggerSource.ExtFront:
                    m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.ExtFront;
                    m_AcqHandler.TriggerLevel = m_TriggerLevel;
                    m_AcqHandler.TriggerSlope = m_TriggerSlope;
                    m_AcqHandler.TriggerDelay = m_TriggerDelay;
                    m_AcqHandler.TriggerDelayState = m_TriggerDelayMode;
                    break;

                case PhysicsEnums.TriggerSource.ExtRear:
                    m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.ExtRear;
                    m_AcqHandler.TriggerLevel = m_TriggerLevel;
                    m_AcqHandler.TriggerSlope = m_TriggerSlope;
                    m_AcqHandler.TriggerDelay = m_TriggerDelay;
                    m_AcqHandler.TriggerDelayState = m_TriggerDelayMode;
                    break;

                case PhysicsEnums.TriggerSource.RFBurst:
                    m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.RFBurst;
                    m_AcqHandler.TriggerLevel = m_TriggerLevel;
                    m_AcqHandler.TriggerSlope = m_TriggerSlope;
                    m_AcqHandler.TriggerDelay = m_TriggerDelay;
                    m_AcqHandler.TriggerDelayState = m_TriggerDelayMode;
                    break;

                case PhysicsEnums.TriggerSource.Period:
                case PhysicsEnums.TriggerSource.Frame:
                    m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Period;
                    m_AcqHandler.FrameTriggerPeriod = (double)m_Variables["FrameTriggerPeriod"].Value;
                    m_AcqHandler.FrameTrigOffsetOnce = (double)m_Variables["FrameTrigOffsetOnce"].Value;
                    m_AcqHandler.FrameTriggerSync = (PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value;
                    break;

                case PhysicsEnums.TriggerSource.LxiLanEvent:
                    m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.LxiLanEvent;
                    break;

                case PhysicsEnums.TriggerSource.LxiAlarm:
                    m_AcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.LxiAlarm;
                    break;

                case PhysicsEnums.TriggerSource.LogMag:
                    break;
            }

            m_AcqHandler.VbwAvgTypeAuto = false;
            m_AcqHandler.Setup();
        }

        protected override void SetPhysicsParams()
        {
            base.SetPhysicsParams();

            // SimultaneousTraces and ResolutionBW are assigned again in SetupTask, so both paths
            // leave the handler holding the same values.
            m_AcqHandler.SimultaneousTraces = (int)m_Variables["SimultaneousTraces"].Value;
            m_AcqHandler.ResolutionBW = ResolutionBW;

            // MAM can use ADC0, so please DON'T snap the 'PreAmpMode' here.
            // They can also user for selecting a preamp state (for example,
            // for comparing preamp on/off captured data in the same engine.
            m_AcqHandler.PreAmpMode = (PreAmpMode)m_Variables["PreAmpMode"].Value;

            //calc LoMode
            double StartFreq = CenterFrequency - Span / 2;
            // The LO mode is chosen from the sweep's band edges; for example, center 1 GHz and
            // span 10 MHz give 0.995 GHz to 1.005 GHz.
            double StopFreq = CenterFrequency + Span / 2;
            m_AcqHandler.LoMode = Utilities.GetLoMode(StartFreq, StopFreq, AcquisitionTech.Spectrum, PlatformDatabase);
            // Depends on the LoMode assigned on the previous line, so these two lines must stay in
            // this order.
            m_AcqHandler.PhaseNoiseOpt = Utilities.GetPhaseNoiseOption(m_AcqHandler.LoMode);
        }

        /// <summary>
        /// All three segments are allocated at MAX_TRACE_POINT floats each, whatever
        /// SimultaneousTraces is set to.
        /// </summary>
        public override void PrepareResources()
        {
            base.PrepareResources();

            int i;
            for (i = 0; i < m_traceResult.Length; i++)
            {
                AllocSegment<float>(m_traceResult[i], MAX_TRACE_POINT);
            }
        }

        public override void ReleaseResources()
        {
            base.ReleaseResources();
        }

        protected override void OnNewDataReady(object sender, EventArgs e)
        {
            base.OnNewDataReady(sender, e);
        }

        protected override void DoADCOverload()
        {
            // Forwards the overload notification to subscribers of ADCOverload.
            EventHelper.SafeInvokeEvent(ADCOverload, this, EventArgs.Empty);
        }

        protected override void DoPartialDataProcess()
        {
            // An aborted run publishes nothing and raises no event.
            if (m_Aborted)
                return;

            // Also returns when the handler has produced no points yet, which leaves the
            // previously published Data arrays in place.
            if ((m_AcqHandler == null) || (m_AcqHandler.DataAmount == 0) ||
                (m_AcqHandler.ExData == null) || (m_AcqHandler.ExData.Length == 0))
            {
                return;
            }
            m_Variables[NameStrings.ActualSweepTime].Value = m_AcqHandler.ActualSweepTime;
            m_Variables["DataAmount"].Value = m_AcqHandler.DataAmount;
            // All three copies use the first trace's ExData.Count, so the extra traces are copied
            // at the same length as trace 0.
            m_AcqHandler.ExData.CopyTo(m_traceResult[0], 0, 0, m_AcqHandler.ExData.Count);
            if (m_AcqHandler.SimultaneousTraces >= 2)
            {
                m_AcqHandler.ExData2.CopyTo(m_traceResult[1], 0, 0, m_AcqHandler.ExData.Count);
            }

            if (m_AcqHandler.SimultaneousTraces == 3)
            {
                m_AcqHandler.ExData3.CopyTo(m_traceResult[2], 0, 0, m_AcqHandler.ExData.Count);
            }
            // Compensates the first ExData.Count points of all three segments, using the three
            // detector modes, the detector count, the EMC standard and both the uncompensated and
            // the current RBW.
            Emi.CompensateAmplitude(
                m_traceResult, 0, m_AcqHandler.ExData.Count,
                DetectorMode, Detector2Mode, Detector3Mode, NumberOfDetectors,
                EmcStandard, UncompensatedRBW, ResolutionBW);
            // The published variable takes the segment's StdArray, so the Data property returns
            // that array.
            m_Variables[NameStrings.Data].Value = m_traceResult[0].StdArray;
            // Whether Data2 and Data3 are published depends on ExData2 and ExData3 being non-null,
            // not on SimultaneousTraces.
            if (m_AcqHandler.ExData2 != null)
            {
                m_Variables[NameStrings.Data2].Value = m_traceResult[1].StdArray;
            }
            if (m_AcqHandler.ExData3 != null)
            {
                m_Variables[NameStrings.Data3].Value = m_traceResult[2].StdArray;
            }
            m_numValidPoints = m_AcqHandler.NumValidBuckets;

            // m_Aborted is checked again here, so a run aborted while this block was being
            // processed raises no NewDataReady.
            if (!m_Aborted)
                EventHelper.SafeInvokeEvent(NewDataReady, this, EventArgs.Empty);
        }

        /// <summary>
        /// Runs the same copy, compensate and publish steps as DoPartialDataProcess but ends with
        /// the completed event, so a change to one usually needs the same change in the other.
        /// </summary>
        protected override void DoPostProcess()
        {
            if (m_Aborted)
                return;

            if ((m_AcqHandler == null) || (m_AcqHandler.DataAmount == 0) ||
                (m_AcqHandler.ExData == null) || (m_AcqHandler.ExData.Length == 0))
            {
                return;
            }
            m_Variables[NameStrings.ActualSweepTime].Value = m_AcqHandler.ActualSweepTime;
            m_Variables["DataAmount"].Value = m_AcqHandler.DataAmount;

            m_AcqHandler.ExData.CopyTo(m_traceResult[0], 0, 0, m_AcqHandler.ExData.Count);
            if (m_AcqHandler.SimultaneousTraces >= 2)
            {
                m_AcqHandler.ExData2.CopyTo(m_traceResult[1], 0, 0, m_AcqHandler.ExData.Count);
            }

            if (m_AcqHandler.SimultaneousTraces == 3)
            {
                m_AcqHandler.ExData3.CopyTo(m_traceResult[2], 0, 0, m_AcqHandler.ExData.Count);
            }
            Emi.CompensateAmplitude(
                m_traceResult, 0, m_AcqHandler.ExData.Count,
                DetectorMode, Detector2Mode, Detector3Mode, NumberOfDetectors,
                EmcStandard, UncompensatedRBW, ResolutionBW);
            m_Variables[NameStrings.Data].Value = m_traceResult[0].StdArray;
            if (m_AcqHandler.ExData2 != null)
            {
                m_Variables[NameStrings.Data2].Value = m_traceResult[1].StdArray;
            }
            if (m_AcqHandler.ExData3 != null)
            {
                m_Variables[NameStrings.Data3].Value = m_traceResult[2].StdArray;
            }
            m_numValidPoints = m_AcqHandler.NumValidBuckets;

            // The completed event is raised only when the run was not aborted.
            if (!m_Aborted)
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Takes the trigger snapshot; every cast requires the stored variable to have the exact
        /// target type, and the TriggerDelayState variable supplies m_TriggerDelayMode.
        /// </summary>
        private void CopyParameters()
        {
            m_TriggerSource = (PhysicsEnums.TriggerSource)m_Variables["TriggerSource"].Value;
            m_TriggerLevel = (double)m_Variables["TriggerLevel"].Value;
            m_TriggerSlope = (PhysicsEnums.TriggerSlope)m_Variables["TriggerSlope"].Value;
            m_TriggerDelay = (double)m_Variables["TriggerDelay"].Value;
            m_TriggerDelayMode = (bool)m_Variables["TriggerDelayState"].Value;
        }
        #endregion
    }
}
