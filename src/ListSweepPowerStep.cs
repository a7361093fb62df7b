/*
 * Runs a swept list power-step measurement. The base sweep machinery acquires a trace, and
 * DoPostProcess feeds the double-valued sweep data and the sweep time to a SweptResultsConductor.
 * It then publishes the conductor's averaged trace, linear trace and power statistics through
 * m_Variables. ExecuteTask clears DataValid and starts the base acquisition only when
 * ValidHwAccListSweep is true; DoPostProcess sets DataValid again only when the handler delivered
 * at least DataAmount values. SetupTask applies IO and physics parameters and sets up the
 * acquisition handler, holding the same lock that Enabled uses to prepare or release the
 * conductor.
 */
using System;
using System.Collections;
using Agilent.Common.MemoryManager;
using Agilent.SA.MAC.AverageEnums;
using Agilent.SA.MAC.ListPowerStepMac;
using Agilent.SA.Physics;
using Agilent.SA.Physics.Interfaces.Acquisition;
using Agilent.SA.Physics.Interfaces.IO;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Sweep acquisition, m_AcqHandler, DataAmount and SafeInvokeCompletedEvent come from
    /// MacSweepMeasBase; this class adds averaging, the power statistics and the result traces.
    /// </summary>
    public class ListSweepPowerStep : MacSweepMeasBase
    {
        /// <summary>
        /// Keys into m_Variables, all added in ConstructVariables. StatusBits is added there too,
        /// but under a string literal rather than a constant here.
        /// </summary>
        public class NameStrings
        {
            public const string AverageType = "AverageType";
            public const string AverageState = "AverageState";
            public const string AverageNumber = "AverageNumber";
            public const string AverageCount = "AverageCount";

            public const string MinCurRfEnvPwr = "MinCurRfEnvPwr";
            public const string MaxCurRfEnvPwr = "MaxCurRfEnvPwr";
            public const string MeanCurPwr = "MeanCurPwr";
            public const string MeanAvgPwr = "MeanAvgPwr";
            public const string PeakToMeanRatio = "PeakToMeanRatio";
            public const string ResultTrace = "ResultTrace";
            public const string LinerResultTrace = "LinerResultTrace";
        }

        /// <summary>
        /// Declared volatile so that a reader of DataValid on another thread sees the latest value
        /// written by ExecuteTask or DoPostProcess without taking a lock.
        /// </summary>
        private volatile bool m_dataValid;
        private readonly object m_lock = new object();

        private SweptResultsConductor m_ResultsConductor;
        /// <summary>
        /// When this is false, ExecuteTask does not call base.ExecuteTask, and DataValid keeps the
        /// false value that ExecuteTask has just written.
        /// </summary>
        private bool m_validHwAccListSweep = true;

        /// <summary>
        /// Point capacity for the SweptResultsConductor. It is read only in Initialize, so setting
        /// MaxSweepPoints afterwards does not change a conductor that already exists.
        /// </summary>
        private int m_MaxSweepPoints = 30001;

        [System.ComponentModel.Category("Acquisition control")]
        public bool ValidHwAccListSweep
        {
            get { return m_validHwAccListSweep; }
            set { m_validHwAccListSweep = value; }
        }

        #region Trace Parameters

        [System.ComponentModel.Category("Trace Parameters")]
        public bool AverageState
        {
            get { return (bool)m_Variables[NameStrings.AverageState].Value; }
            set { m_Variables[NameStrings.AverageState].Value = value; }
        }

        [System.ComponentModel.Category("Trace Parameters")]
        public AverageType AverageType
        {
            get { return (AverageType)m_Variables[NameStrings.AverageType].Value; }
            set { m_Variables[NameStrings.AverageType].Value = value; }
        }

        [System.ComponentModel.Category("Trace Parameters")]
        public int AverageNumber
        {
            get { return (int)m_Variables[NameStrings.AverageNumber].Value; }
            set { m_Variables[NameStrings.AverageNumber].Value = value; }
        }

        [System.ComponentModel.Category("Trace Parameters")]
        public int AverageCount
        {
            // Handed to the conductor on every pass but never read back from it, so this holds the
            // caller's last value (0 by default).
            get { return (int)m_Variables[NameStrings.AverageCount].Value; }
            set { m_Variables[NameStrings.AverageCount].Value = value; }
        }

        #endregion

        #region ListSweepPowerStep Results

        [System.ComponentModel.Category("ListSweepPowerStep Results")]
        public double MinCurRfEnvPwr
        {
            // Reads 0.0 from ConstructVariables until the first DoPostProcess that gets enough
            // data; the other statistics below follow the same rule.
            get { return (double)m_Variables[NameStrings.MinCurRfEnvPwr].Value; }
        }

        [System.ComponentModel.Category("ListSweepPowerStep Results")]
        public double MaxCurRfEnvPwr
        {
            get { return (double)m_Variables[NameStrings.MaxCurRfEnvPwr].Value; }
        }

        [System.ComponentModel.Category("ListSweepPowerStep Results")]
        public double MeanCurPwr
        {
            get { return (double)m_Variables[NameStrings.MeanCurPwr].Value; }
        }

        [System.ComponentModel.Category("ListSweepPowerStep Results")]
        public double MeanAvgPwr
        {
            get { return (double)m_Variables[NameStrings.MeanAvgPwr].Value; }
        }

        [System.ComponentModel.Category("ListSweepPowerStep Results")]
        public double PeakToMeanRatio
        {
            get { return (double)m_Variables[NameStrings.PeakToMeanRatio].Value; }
        }

        #endregion

        #region Status Result

        [System.ComponentModel.Category("Status Result")]
        public bool DataValid { get { return m_dataValid; } }

        [System.ComponentModel.Category("Status Result")]
        public Hashtable StatusBits
        {
            // Updated on every non-aborted DoPostProcess, including one whose data is too short to
            // produce results.
            get { return (Hashtable)m_Variables["StatusBits"].Value; }
        }

        #endregion

        #region Result Trace

        [System.ComponentModel.Category("Result Trace")]
        public ArraySegmentEx<float> ResultTrace
        {
            // Holds ResultsConductor.AvgTrace from the last complete pass, or null before the
            // first one.
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.ResultTrace].Value; }
        }

        [System.ComponentModel.Category("Result Trace")]
        public ArraySegmentEx<float> LinerResultTrace
        {
            // Holds ResultsConductor.LinerAvgTrace from the last complete pass, or null before the
            // first one.
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.LinerResultTrace].Value; }
        }

        #endregion

        #region Result Conductor

        [System.ComponentModel.Category("Result Conductor")]
        public int MaxSweepPoints
        {
            get { return m_MaxSweepPoints; }
            set { m_MaxSweepPoints = value; }
        }
        #endregion



        /// <summary>
        /// base.Enabled is set first, outside the lock. Preparing and releasing then share m_lock
        /// with the parameter and handler setup in SetupTask, so the two cannot interleave.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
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

        /// <summary>
        /// The conductor takes both a float and a double array manager plus m_MaxSweepPoints. The
        /// acquisition handler is initialized with null only after base.Initialize has run.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);

            m_ResultsConductor = new SweptResultsConductor(GetArrayManagerMac<float>(),
                                                           GetArrayManagerMac<double>(), m_MaxSweepPoints);

            m_AcqHandler.Initialize(null);
        }

        public ListSweepPowerStep()
        {            
        }

        /// <summary>
        /// The StatusBits key is added here because the StatusBits property and DoPostProcess read
        /// and write it.
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();

            m_Variables.Add(NameStrings.AverageType, AverageType.Rms);
            m_Variables.Add(NameStrings.AverageState, false);
            m_Variables.Add(NameStrings.AverageNumber, 10);
            m_Variables.Add(NameStrings.AverageCount, 0);

            m_Variables.Add(NameStrings.MinCurRfEnvPwr, 0.0);
            m_Variables.Add(NameStrings.MaxCurRfEnvPwr, 0.0);
            m_Variables.Add(NameStrings.MeanCurPwr, 0.0);
            m_Variables.Add(NameStrings.MeanAvgPwr, 0.0);
            m_Variables.Add(NameStrings.PeakToMeanRatio, 0.0);
            m_Variables.Add(NameStrings.ResultTrace, null);
            m_Variables.Add(NameStrings.LinerResultTrace, null);
            m_Variables.Add("StatusBits", null);
        }

        public override void PrepareResources()
        {
            m_ResultsConductor.PrepareResources();
        }

        public override void ReleaseResources()
        {
            m_ResultsConductor.ReleaseResources();
        }

        /// <summary>
        /// IO parameters are applied outside the lock. Physics parameters and handler setup run
        /// inside it, so a concurrent Enabled change cannot prepare or release the conductor
        /// between them.
        /// </summary>
        protected override void SetupTask()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "ListSweepPowerStep Mac");
            SpeedMarker.Mark("LpstMac.SetupTask-In");

            SetPhysicsIOParams();
            lock (m_lock)
            {
                SetPhysicsParams();
                m_AcqHandler.Setup();
            }
            // Dirty is cleared only after both parameter sets and the handler setup have completed
            // in this pass.
            m_IoSettings.Dirty = false;
        }

        /// <summary>
        /// Left empty, so partial sweep data produces no results; only DoPostProcess updates the
        /// statistics and traces.
        /// </summary>
        protected override void DoPartialDataProcess()
        {
        }

        /// <summary>
        /// Returns with nothing changed when aborted. Otherwise it publishes StatusBits, checks
        /// that enough data arrived, runs the conductor and raises the completed event.
        /// </summary>
        protected override void DoPostProcess()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnAcqDataReady", "ListSweepPowerStep Mac");
            SpeedMarker.Mark("LpstMac.DoPostProcess-In");

            if (m_Aborted)
            {
                return;
            }

            // Set to true before the length check, which turns it back to false if the data is too
            // short.
            m_dataValid = true;
            double[] data = m_AcqHandler.Data;
            m_Variables["StatusBits"].Value = m_AcqHandler.StatusBits;

            // For example, DataAmount 1001 with only 1000 values delivered takes this branch.
            // Results are not touched, no completed event is raised, the previous traces and
            // statistics stay published, and DataValid reads false.
            if (data == null || data.Length < DataAmount)
            {
                data = new double[DataAmount];

                for (int i = 0; i < DataAmount; i++)
                {
                    data[i] = -999.0;
                }

                m_dataValid = false;
                return;
            }

            // The averaging settings are copied into the conductor on every pass, so changes made
            // between sweeps apply to the next one.
            m_ResultsConductor.AverageState = (bool)m_Variables[NameStrings.AverageState].Value;
            m_ResultsConductor.AverageType = (AverageType)m_Variables[NameStrings.AverageType].Value;
            m_ResultsConductor.AverageNumber = (int)m_Variables[NameStrings.AverageNumber].Value;
            m_ResultsConductor.AverageCount = (int)m_Variables[NameStrings.AverageCount].Value;

            // DataAmount, not data.Length, is passed as the point count, together with the
            // handler's SweepTime.
            m_ResultsConductor.Go(data, m_AcqHandler.SweepTime, DataAmount);

            m_Variables[NameStrings.MinCurRfEnvPwr].Value = m_ResultsConductor.MinCurRfEnvPwr;
            m_Variables[NameStrings.MaxCurRfEnvPwr].Value = m_ResultsConductor.MaxCurRfEnvPwr;
            m_Variables[NameStrings.MeanCurPwr].Value = m_ResultsConductor.MeanCurPwr;
            m_Variables[NameStrings.MeanAvgPwr].Value = m_ResultsConductor.MeanAvgPwr;
            m_Variables[NameStrings.PeakToMeanRatio].Value = m_ResultsConductor.PeakToMeanRatio;
            m_Variables[NameStrings.ResultTrace].Value = m_ResultsConductor.AvgTrace;
            m_Variables[NameStrings.LinerResultTrace].Value = m_ResultsConductor.LinerAvgTrace;

            // Reached only on a non-aborted pass that had enough data.
            SafeInvokeCompletedEvent(this, EventArgs.Empty);
            SpeedMarker.Mark("LpstMac.DoPostProcess-Out");
        }

        protected override void ExecuteTask()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute", "ListSweepPowerStep Mac");
            SpeedMarker.Mark("LpstMac.ExecuteTask-In");

            // Cleared before every run so that a true value from the previous sweep does not
            // survive a skipped or short one.
            m_dataValid = false;

            if (ValidHwAccListSweep)
            {
                base.ExecuteTask();

            }
        }
    }
}
