/*
 * Runs an IQ power-step measurement. After each acquisition it takes the float IQ samples from the
 * acquisition handler and hands them, with the current averaging settings, to a ResultsConductor.
 * It then publishes the voltage arrays, the averaged trace and the power statistics that the
 * conductor returns. Every setting and result lives in the inherited m_Variables table under a
 * NameStrings key, and the public properties only cast and forward to that table. Initialize must
 * run before Enabled is set or any processing happens, because it creates the conductor that
 * Enabled prepares and releases. SetupTask previews the acquisition and writes back the realized
 * IF bandwidth and sample interval; ExecutePostAcqProcess then fills the results and raises the
 * completed event.
 */
using System;
using Agilent.Common.MemoryManager;
using Agilent.SA.MAC.ListPowerStepMac;
using Agilent.SA.Physics;
using Agilent.SA.Physics.Interfaces.Acquisition;
using Agilent.SA.Physics.Interfaces.IO;
using Agilent.SA.MAC.AverageEnums;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Acquisition, m_IQAcqHandler, m_Aborted and SafeInvokeCompletedEvent come from MacIQMeasBase;
    /// this class adds the averaging settings, the power results and the pass of each IQ record
    /// through its ResultsConductor.
    /// </summary>
    [MacEngineAttribute("ListPowerStep Measurement Class", "Measurement")]
    public class ListPowerStep : MacIQMeasBase
    {
        /// <summary>
        /// Keys into m_Variables. The first group holds inputs set by the caller, and the rest are
        /// written after each acquisition. Each key read by a property must already exist in
        /// m_Variables, either from ConstructVariables here or from the base, before that property
        /// is read.
        /// </summary>
        public class NameStrings
        {
            public const string AverageType = "AverageType";
            public const string AverageState = "AverageState";
            public const string AverageNumber = "AverageNumber";
            public const string AverageCount = "AverageCount";
            public const string RFInputImpedance = "RFInputImpedance";

            public const string RequestIdTag = "RequestIdTag";
            public const string SampleRate = "SampleRate";
            public const string MinCurRfEnvPwr = "MinCurRfEnvPwr";
            public const string MaxCurRfEnvPwr = "MaxCurRfEnvPwr";
            public const string MaxCurIQPwr = "MaxCurIQPwr";
            public const string MeanCurPwr = "MeanCurPwr";
            public const string MeanAvgPwr = "MeanAvgPwr";
            public const string PeakToMeanRatio = "PeakToMeanRatio";

            public const string Actual_DataFormat = "ActualDataFormat";
            public const string Actual_IFBW = "ActualIFBW";
            public const string Actual_SampleInterval = "ActualSampleInterval";
            public const string Actual_AcquisitionTime = "ActualAcquisitionTime";
            public const string Actual_AcquisitionPoints = "ActualAcquisitionPoints";

            public const string IQ_Volts = "IQ_Volts";
            public const string I_Volts = "I_Volts";
            public const string Q_Volts = "Q_Volts";
            public const string IQ_dBm_Avg = "IQ_dBm_Avg";
        }

        /// <summary>
        /// Turns each acquired IQ record into the published arrays and statistics. It is created in
        /// Initialize, so it is null before that, and Enabled, PrepareResources, ReleaseResources
        /// or post-processing called earlier would throw NullReferenceException.
        /// </summary>
        private ResultsConductor m_ResultsConductor;
        /// <summary>
        /// Point capacity handed to the ResultsConductor constructor: 4194304 is 4 × 1024 × 1024.
        /// It is read only in Initialize, so setting MaxAcqPoints afterwards does not change a
        /// conductor that already exists.
        /// </summary>
        private int m_MaxAcqPoints = 4194304;

        private const double VOLTS_SQ_TO_0DBM_FOR_50OHM = 10.0;
        /// <summary>
        /// Held by the Enabled setter around PrepareResources and ReleaseResources, so two
        /// concurrent toggles cannot interleave preparing and releasing the conductor's resources.
        /// </summary>
        private readonly object m_lock = new object();

        #region  Wavefrom Parameters

        [System.ComponentModel.Category("Wavefrom Parameters")]
        public int MaxAcqPoints
        {
            get { return m_MaxAcqPoints; }
            set { m_MaxAcqPoints = value; }
        }

        [System.ComponentModel.Category("Wavefrom Parameters")]
        public bool AverageState
        {
            get { return (bool)m_Variables[NameStrings.AverageState].Value; }
            set { m_Variables[NameStrings.AverageState].Value = value; }
        }

        [System.ComponentModel.Category("Wavefrom Parameters")]
        public AverageType AverageType
        {
            get { return (AverageType)m_Variables[NameStrings.AverageType].Value; }
            set { m_Variables[NameStrings.AverageType].Value = value; }
        }

        [System.ComponentModel.Category("Wavefrom Parameters")]
        public int AverageNumber
        {
            get { return (int)m_Variables[NameStrings.AverageNumber].Value; }
            set { m_Variables[NameStrings.AverageNumber].Value = value; }
        }

        [System.ComponentModel.Category("Wavefrom Parameters")]
        public int AverageCount
        {
            // Passed to the conductor on every acquisition, but nothing in this class reads the
            // conductor's count back, so this holds whatever the caller last set (0 by default).
            get { return (int)m_Variables[NameStrings.AverageCount].Value; }
            set { m_Variables[NameStrings.AverageCount].Value = value; }
        }

        #endregion


        #region ListPowerStep Results

        [System.ComponentModel.Category("Wavefrom Parameters")]
        public double RFInputImpedance
        {
            get { return (double)m_Variables[NameStrings.RFInputImpedance].Value; }
            set { m_Variables[NameStrings.RFInputImpedance].Value = value; }
        }

        [System.ComponentModel.Category("ListPowerStep Results")]
        public int RequestIdTag
        {
            // Nothing in this class changes this after ConstructVariables, so it reads 0 unless it
            // is written elsewhere through m_Variables.
            get { return (int)m_Variables[NameStrings.RequestIdTag].Value; }
        }

        [System.ComponentModel.Category("ListPowerStep Results")]
        public PhysicsEnums.DataFormat Actual_DataFormat
        {
            get { return (PhysicsEnums.DataFormat)m_Variables[NameStrings.Actual_DataFormat].Value; }
        }

        [System.ComponentModel.Category("ListPowerStep Results")]
        public double Actual_IFBW
        {
            get { return (double)m_Variables[NameStrings.Actual_IFBW].Value; }
        }

        [System.ComponentModel.Category("ListPowerStep Results")]
        public double Actual_SampleInterval
        {
            get { return (double)m_Variables[NameStrings.Actual_SampleInterval].Value; }
        }

        [System.ComponentModel.Category("ListPowerStep Results")]
        public double Actual_AcquisitionTime
        {
            get { return (double)m_Variables[NameStrings.Actual_AcquisitionTime].Value; }
        }

        [System.ComponentModel.Category("ListPowerStep Results")]
        public int Actual_AcquisitionPoints
        {
            get { return (int)m_Variables[NameStrings.Actual_AcquisitionPoints].Value; }
        }

        [System.ComponentModel.Category("ListPowerStep Results")]
        public double SampleRate
        {
            get { return (double)m_Variables[NameStrings.SampleRate].Value; }
        }

        [System.ComponentModel.Category("ListPowerStep Results")]
        public double MinCurRfEnvPwr
        {
            // Reads the -999.999 placeholder from ConstructVariables until the first acquisition
            // that reaches the ResultsConductor.Go call replaces it; MaxCurRfEnvPwr, MaxCurIQPwr,
            // MeanCurPwr and MeanAvgPwr follow the same rule.
            get { return (double)m_Variables[NameStrings.MinCurRfEnvPwr].Value; }
        }

        [System.ComponentModel.Category("ListPowerStep Results")]
        public double MaxCurRfEnvPwr
        {
            get { return (double)m_Variables[NameStrings.MaxCurRfEnvPwr].Value; }
        }

        [System.ComponentModel.Category("ListPowerStep Results")]
        public double MaxCurIQPwr
        {
            get { return (double)m_Variables[NameStrings.MaxCurIQPwr].Value; }
        }

        [System.ComponentModel.Category("ListPowerStep Results")]
        public double MeanCurPwr
        {
            get { return (double)m_Variables[NameStrings.MeanCurPwr].Value; }
        }

        [System.ComponentModel.Category("ListPowerStep Results")]
        public double MeanAvgPwr
        {
            get { return (double)m_Variables[NameStrings.MeanAvgPwr].Value; }
        }

        [System.ComponentModel.Category("ListPowerStep Results")]
        public double PeakToMeanRatio
        {
            // Starts at 999.0 rather than -999.999 and keeps that value until the first processed
            // acquisition.
            get { return (double)m_Variables[NameStrings.PeakToMeanRatio].Value; }
        }

        [System.ComponentModel.Category("ListPowerStep Results")]
        public float[] IQ_Volts
        {
            // null until the first processed acquisition; after that it holds whatever
            // ResultsConductor.IQ_Volts returned, and the three segment properties below work the
            // same way.
            get { return (float[])m_Variables[NameStrings.IQ_Volts].Value; }
        }

        [System.ComponentModel.Category("ListPowerStep Results")]
        public ArraySegmentEx<float> I_Volts
        {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.I_Volts].Value; }
        }

        [System.ComponentModel.Category("ListPowerStep Results")]
        public ArraySegmentEx<float> Q_Volts
        {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.Q_Volts].Value; }
        }

        [System.ComponentModel.Category("ListPowerStep Results")]
        public ArraySegmentEx<float> IQ_dBm_Avg
        {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.IQ_dBm_Avg].Value; }
        }

        #endregion


        /// <summary>
        /// base.Enabled is set first, outside the lock; the conductor's resources are then prepared
        /// for true and released for false. Every set makes the call, even when the value has not
        /// changed, so setting true twice calls PrepareResources twice.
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
        /// The order matters. The base is initialized first, then the conductor is built on the
        /// float array manager, and InitPhysicsParams runs last, so its values replace any physics
        /// defaults written before it.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);

            m_ResultsConductor = new ResultsConductor(GetArrayManagerMac<float>(), m_MaxAcqPoints);
            
            InitPhysicsParams();
        }

        /// <summary>
        /// Adds this measurement's keys on top of the base set. Power results start at -999.999,
        /// the ratio at 999.0 and the arrays at null, and they keep those values until
        /// ExecutePostAcqProcess overwrites them. Actual_IFBW and Actual_AcquisitionPoints are not
        /// added here, yet ExecutePostAcqProcess and their getters use them.
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();

            m_Variables.Add(NameStrings.AverageType, AverageType.Rms);
            m_Variables.Add(NameStrings.AverageState, false);
            m_Variables.Add(NameStrings.AverageNumber, 10);
            m_Variables.Add(NameStrings.AverageCount, 0);
            m_Variables.Add(NameStrings.RFInputImpedance, 50.0);

            m_Variables.Add(NameStrings.RequestIdTag, 0);
            m_Variables.Add(NameStrings.SampleRate, 0.0);
            m_Variables.Add(NameStrings.MinCurRfEnvPwr, -999.999);
            m_Variables.Add(NameStrings.MaxCurRfEnvPwr, -999.999);
            m_Variables.Add(NameStrings.MaxCurIQPwr, -999.999);
            m_Variables.Add(NameStrings.MeanCurPwr, -999.999);
            m_Variables.Add(NameStrings.MeanAvgPwr, -999.999);
            m_Variables.Add(NameStrings.PeakToMeanRatio, 999.0);

            m_Variables.Add(NameStrings.Actual_DataFormat, PhysicsEnums.DataFormat.Float);
            m_Variables.Add(NameStrings.Actual_SampleInterval, 0.0);
            m_Variables.Add(NameStrings.Actual_AcquisitionTime, 0.0);

            m_Variables.Add(NameStrings.IQ_Volts, null);
            m_Variables.Add(NameStrings.I_Volts, null);
            m_Variables.Add(NameStrings.Q_Volts, null);
            m_Variables.Add(NameStrings.IQ_dBm_Avg, null);
        }

        /// <summary>
        /// Overwrites base physics variables with this measurement's defaults, for example
        /// CenterFrequency 1e9, AcquisitionTime 0.002 with AcquisitionPoints 0, IFBW 1.5e6, a
        /// free-running trigger and float data. The keys are string literals, so each must already
        /// exist in m_Variables when this runs from Initialize.
        /// </summary>
        private void InitPhysicsParams()
        {
            m_Variables["CenterFrequency"].Value = 1000000000.0;
            m_Variables["AcquisitionPoints"].Value = 0;
            m_Variables["AcquisitionTime"].Value = 0.002;
            m_Variables["IFType"].Value = PhysicsEnums.IFTypes.Auto;
            m_Variables["ADCDither"].Value = PhysicsEnums.AdcDither.Auto;
            m_Variables["DataFormat"].Value = PhysicsEnums.DataFormat.Float;
            m_Variables["ElecAttBypass"].Value = false;
            m_Variables["ElecAttenuation"].Value = 6.0;
            m_Variables["ExternalAtten"].Value = 0.0;
            m_Variables["FilterShape"].Value = PhysicsEnums.RBWType.FlatTop;
            m_Variables["FrameTriggerPeriod"].Value = 0.0;
            m_Variables["FrameTriggerSync"].Value = PhysicsEnums.PeriodTrigSyncSource.None;
            m_Variables["FrameTrigOffsetOnce"].Value = 0.0;
            m_Variables["IFBW"].Value = 1500000.0;
            m_Variables["IFGain"].Value = 0.0;
            m_Variables["LowBandSwitchBypass"].Value = false;
            m_Variables["LOMode"].Value = PhysicsEnums.LOMode.Default;
            m_Variables["MechAttenuation"].Value = 0.0;
            m_Variables["PreFilterBW"].Value = 10000000.0;
            m_Variables["PreFilterEnable"].Value = PhysicsEnums.PreFilterEnable.Auto;
            m_Variables["RFGain"].Value = 3.0;
            m_Variables["TimeCorrections"].Value = MiscEnums.OffOnAuto.On;
            m_Variables["TriggerDelay"].Value = 0.0;
            m_Variables["TriggerDelayState"].Value = false;
            m_Variables["TriggerDelayPoints"].Value = 0;
            m_Variables["TriggerHoldoff"].Value = 0.0;
            m_Variables["TriggerLevel"].Value = 0.0;
            m_Variables["TriggerSlope"].Value = PhysicsEnums.TriggerSlope.Positive;
            m_Variables["TriggerSource"].Value = PhysicsEnums.TriggerSource.Free;
            m_Variables["TriggerTimeout"].Value = 0.0;
            m_Variables["PreSelectorOffset"].Value = 0.0;

            m_Variables["PreAmpMode"].Value = PhysicsEnums.PreAmpMode.Off;
            m_Variables["UsePreSelector"].Value = true;          
            m_Variables["VideoDecimationMode"].Value = PhysicsEnums.AutoManual.Manual;
            m_Variables["VideoDecimation"].Value = 1;

            // ExecutePostAcqProcess may replace AutoTriggerTime with double.MaxValue. Within this
            // class, only this method sets it back to 0.000001, and it runs only from Initialize.
            m_Variables["AutoTriggerTime"].Value = 0.000001;
            m_Variables["AutoTrigger"].Value = false;
        }

        /// <summary>
        /// UpdatePredictSettingsVariables reads the handler's ActualIFBw and SampleInterval, so it
        /// is called only after PreviewSettings has been called on that handler.
        /// </summary>
        protected override void SetupTask()
        {
            base.SetupTask();

            m_IQAcqHandler.PreviewSettings();

            UpdatePredictSettingsVariables();
        }
        
        /// <summary>
        /// When the handler reports an actual IF bandwidth of 0, the requested IFBW variable is
        /// pushed into the handler. Otherwise the requested variable is overwritten with the
        /// handler's actual value, so the next setup starts from the realized bandwidth instead of
        /// the one first requested.
        /// </summary>
        private void UpdatePredictSettingsVariables()
        {
            if (m_IQAcqHandler.ActualIFBw == 0)
            {
                m_IQAcqHandler.IFBW = (double) m_Variables["IFBW"].Value;
            }
            else
            {
                m_Variables["IFBW"].Value = m_IQAcqHandler.ActualIFBw;
            }

            // Gives Actual_SampleInterval a value before acquisition; ExecutePostAcqProcess writes
            // it again from the handler once data has arrived.
            m_Variables[NameStrings.Actual_SampleInterval].Value = m_IQAcqHandler.SampleInterval;
        }

        /// <summary>
        /// Called by the Enabled setter while it holds m_lock.
        /// </summary>
        public override void PrepareResources()
        {
            m_ResultsConductor.PrepareResources();
        }

        public override void ReleaseResources()
        {
            m_ResultsConductor.ReleaseResources();
        }

        /// <summary>
        /// An early return leaves every earlier result in place and raises no completed event.
        /// Errors, status bits and the actual acquisition settings are published before the
        /// zero-points check. They are therefore updated even for an empty record, while the arrays
        /// and statistics change only when the conductor runs.
        /// </summary>
        protected override void ExecutePostAcqProcess()
        {
            if (m_Aborted)
            {
                return;
            }

            if (m_IQAcqHandler == null || m_IQAcqHandler.DataFloat == null)
            {
                return;
            }

            m_Variables["ErrorsAndWarnings"].Value = m_IQAcqHandler.ErrorsAndWarnings;
            m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;

            // Each key is cast to int, so a key of any other type throws InvalidCastException.
            // Only key 1006 acts: when AutoTrigger is false, AutoTriggerTime becomes
            // double.MaxValue, and InitPhysicsParams is the only place in this class that sets it
            // back.
            if (m_IQAcqHandler.ErrorsAndWarnings.Count != 0)
            {
                foreach (object key in m_IQAcqHandler.ErrorsAndWarnings.Keys)
                {
                    int intkey = (int)key;
                    if (intkey == 1006)
                    {
                        if (!(bool)m_Variables["AutoTrigger"].Value)
                        {
                            m_Variables["AutoTriggerTime"].Value = double.MaxValue;
                        }
                    }
                }
            }

            // These values describe what the handler actually did and are published even if the
            // record below turns out empty.
            m_Variables[NameStrings.Actual_DataFormat].Value = m_IQAcqHandler.DataFormat;
            m_Variables[NameStrings.Actual_IFBW].Value = m_IQAcqHandler.IFBW;
            m_Variables[NameStrings.Actual_SampleInterval].Value = m_IQAcqHandler.SampleInterval;
            m_Variables[NameStrings.Actual_AcquisitionTime].Value = m_IQAcqHandler.AcquisitionTime;
            m_Variables[NameStrings.Actual_AcquisitionPoints].Value = m_IQAcqHandler.ActualAcquisitionPoints;

            // A record with 0 points or an empty buffer stops processing here. For example,
            // ActualAcquisitionPoints 0 with a non-empty DataFloat still returns, so the previous
            // arrays and statistics stay published.
            if (m_IQAcqHandler.ActualAcquisitionPoints == 0 || m_IQAcqHandler.DataFloat == null
                    || m_IQAcqHandler.DataFloat.Length == 0 || m_Aborted)
                return;

            // The averaging settings are copied into the conductor on every call, so a change made
            // between acquisitions applies to the next record.
            m_ResultsConductor.AverageState = (bool)m_Variables[NameStrings.AverageState].Value;
            m_ResultsConductor.AverageType = (AverageType)m_Variables[NameStrings.AverageType].Value;
            m_ResultsConductor.AverageNumber = (int)m_Variables[NameStrings.AverageNumber].Value;
            m_ResultsConductor.AverageCount = (int)m_Variables[NameStrings.AverageCount].Value;
            m_ResultsConductor.RFInputImpedance = (double) m_Variables[NameStrings.RFInputImpedance].Value;

            // The conductor receives the whole DataFloat buffer with the handler's SampleInterval
            // and ActualAcquisitionPoints; every result read below comes from this call.
            m_ResultsConductor.Go(m_IQAcqHandler.DataFloat,
                m_IQAcqHandler.SampleInterval, m_IQAcqHandler.ActualAcquisitionPoints);

            // The results are copied into m_Variables because the public getters read only that
            // table, not the conductor.
            m_Variables[NameStrings.IQ_Volts].Value = m_ResultsConductor.IQ_Volts;
            m_Variables[NameStrings.I_Volts].Value = m_ResultsConductor.I_Volts;
            m_Variables[NameStrings.Q_Volts].Value = m_ResultsConductor.Q_Volts;
            m_Variables[NameStrings.IQ_dBm_Avg].Value = m_ResultsConductor.IQ_dBm_Avg;
            m_Variables[NameStrings.SampleRate].Value = m_ResultsConductor.SampleRate;

            m_Variables[NameStrings.MinCurRfEnvPwr].Value = m_ResultsConductor.MinCurRfEnvPwr;
            m_Variables[NameStrings.MaxCurRfEnvPwr].Value = m_ResultsConductor.MaxCurRfEnvPwr;
            m_Variables[NameStrings.MaxCurIQPwr].Value = m_ResultsConductor.MaxCurIQPwr;
            m_Variables[NameStrings.MeanCurPwr].Value = m_ResultsConductor.MeanCurPwr;
            m_Variables[NameStrings.MeanAvgPwr].Value = m_ResultsConductor.MeanAvgPwr;
            m_Variables[NameStrings.PeakToMeanRatio].Value = m_ResultsConductor.PeakToMeanRatio;

            // m_Aborted is checked again so that an abort seen at this point suppresses the
            // completed event, even though the results above were already stored.
            if (!m_Aborted)
            {
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
        }
    }
}
