/*
 * Measures the power-versus-time profile of a WLAN burst from one I/Q acquisition and publishes
 * ramp times, ramp levels, mean power and peak power. Execute sets the pre-trigger delay and
 * signals the worker thread, and ExecutePostAcqProcess later runs ProcessResults under the same
 * lock. ProcessResults turns interleaved I/Q into magnitude squared, takes a sliding-window peak
 * hold of the ramp regions, and passes them to RunRampDetection. RunRampDetection normalises each
 * region to a reference level averaged over one microsecond of samples and then searches for the
 * level crossings. Each exposed setting and result property reads and writes the shared
 * m_Variables store by string key, so ConstructWlanPvTSpecificVariables must add those keys before
 * any property is used.
 */
using System;
using System.Collections;
using System.Drawing.Design;
using System.ComponentModel;
using Keysight.Ccl.Api.UI.Scpi;

using Keysight.NativeMemory;
using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Utils;
using Agilent.SA.Types;
using Agilent.SA.MAC;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Extends PvT with WLAN ramp detection. Members used here but not declared here, such as
    /// m_Variables, m_lock, m_Thread, m_IQAcqHandler and m_EntireMagSqr, come from the base class
    /// chain.
    /// </summary>
    [MacEngine("PvTWlan Measurement Class", "Measurement")]

    public class PvTWlan : PvT
    {
        // General Defaines
        protected const int MAX_RAMPTIMELENGTH = 50000;

        /// <summary>
        /// Result: Ramp Data for internal use
        /// </summary>
        private ArraySegmentEx<float> m_RampUpMagSqr = new ArraySegmentEx<float>();

        /// <summary>
        /// Peak-held copy of the ramp-up region. Its capacity is MAX_RAMPTIMELENGTH samples,
        /// because only a short slice from the start of the trace is copied into it.
        /// </summary>
        private ArraySegmentEx<float> m_RampUpMagSqrPeakHold = new ArraySegmentEx<float>();
        /// <summary>
        /// Ramp-down region copied from the end of the trace. It is only filled when the enhanced
        /// state is off.
        /// </summary>
        private ArraySegmentEx<float> m_RampDownMagSqr = new ArraySegmentEx<float>();
        /// <summary>
        /// Peak-held ramp-down data. It is sized to the full acquisition because, in the enhanced
        /// state, the whole trace is peak-held into it.
        /// </summary>
        private ArraySegmentEx<float> m_RampDownMagSqrPeakHold = new ArraySegmentEx<float>();
        /// <summary>
        /// Private copy of the interleaved I/Q samples, with two floats per point. It is published
        /// later as RawData.
        /// </summary>
        private ArraySegmentEx<float> m_EntireIqAcqData = new ArraySegmentEx<float>();
        /// <summary>
        /// Number of samples in one microsecond. ProcessResults sets it on each run before
        /// RunRampDetection reads it as the width of the reference-averaging span.
        /// </summary>
        private int m_points1us;
        /// <summary>
        /// Sample index where the enhanced fall-edge search starts. It is only assigned when
        /// PvtEnhancedState is true, and RunRampDetection only reads it in that state.
        /// </summary>
        private int rampDownSearchPoints;

        // Expose Variables
        public double MaxRampDownTime
        {
            // m_Variables holds boxed values, so the value stored under this key must be a double.
            // Storing an int here would make this unboxing cast throw.
            get { return (double)m_Variables["MaxRampDownTime"].Value; }
            set { m_Variables["MaxRampDownTime"].Value = value; }
        }

        public double MaxRampUpTime
        {
            get { return (double)m_Variables["MaxRampUpTime"].Value; }
            set { m_Variables["MaxRampUpTime"].Value = value; }
        }

        public double UpStartLevel
        {
            get { return (double)m_Variables["UpStartLevel"].Value; }
            set { m_Variables["UpStartLevel"].Value = value; }
        }

        public double UpEndLevel
        {
            get { return (double)m_Variables["UpEndLevel"].Value; }
            set { m_Variables["UpEndLevel"].Value = value; }
        }

        public double DownStartLevel
        {
            get { return (double)m_Variables["DownStartLevel"].Value; }
            set { m_Variables["DownStartLevel"].Value = value; }
        }

        public double DownEndLevel
        {
            get { return (double)m_Variables["DownEndLevel"].Value; }
            set { m_Variables["DownEndLevel"].Value = value; }
        }

        public double RampTimeLength
        {
            get { return (double)m_Variables["RampTimeLength"].Value; }
            set { m_Variables["RampTimeLength"].Value = value; }
        }

        public double BurstTime
        {
            get { return (double)m_Variables["BurstTime"].Value; }
            set { m_Variables["BurstTime"].Value = value; }
        }

        public double WinTimeLen
        {
            get { return (double)m_Variables["WinTimeLen"].Value; }
            set { m_Variables["WinTimeLen"].Value = value; }
        }

        public bool PvtEnhancedState
        {
            // The value is unboxed as bool, so the variable has to be set with a bool, as
            // ConstructWlanPvTSpecificVariables does.
            get { return (bool)m_Variables["PvtEnhancedState"].Value; }
            set { m_Variables["PvtEnhancedState"].Value = value; }
        }

        // Expose Results
        /// <summary>
        /// Mean Power in dBm (burst average power) (dBm)
        /// </summary>
        [Category("PvTWlan Results")]
        public double MeanPower
        {
            // Written by ProcessResults as the average magnitude squared over the burst span,
            // converted to dBm with the input's volts-squared-to-dBm offset.
            get { return (double)m_Variables["Mean Power"].Value; }
            set { m_Variables["Mean Power"].Value = value; }
        }

        /// <summary>
        /// Result: Time of Ramp up Start (sec)
        /// </summary>
        [Category("PvTWlan Results")]
        public double RampUpStartTime
        {
            // Seconds from the first sample of the trace to the detected start of the rising edge.
            get { return (double)m_Variables["Ramp Up Start Time"].Value; }
            set { m_Variables["Ramp Up Start Time"].Value = value; }
        }

        /// <summary>
        /// Result: Time of Ramp up Stop (sec)
        /// </summary>
        [Category("PvTWlan Results")]
        public double RampUpStopTime
        {
            get { return (double)m_Variables["Ramp Up Stop Time"].Value; }
            set { m_Variables["Ramp Up Stop Time"].Value = value; }
        }

        /// <summary>
        /// Result: Ramp up total time (sec)
        /// </summary>
        [Category("PvTWlan Results")]
        public double RampUpTime
        {
            get { return (double)m_Variables["Ramp Up Time"].Value; }
            set { m_Variables["Ramp Up Time"].Value = value; }
        }

        /// <summary>
        /// Result: Time of Ramp down Start (sec)
        /// </summary>
        [Category("PvTWlan Results")]
        public double RampDownStartTime
        {
            // In the normal state this is shifted by the start time of the tail window, so it is
            // measured from the first sample of the trace like the ramp-up times.
            get { return (double)m_Variables["Ramp Down Start Time"].Value; }
            set { m_Variables["Ramp Down Start Time"].Value = value; }
        }

        /// <summary>
        /// Result: Time of Ramp down Stop (sec)
        /// </summary>
        [Category("PvTWlan Results")]
        public double RampDownStopTime
        {
            get { return (double)m_Variables["Ramp Down Stop Time"].Value; }
            set { m_Variables["Ramp Down Stop Time"].Value = value; }
        }

        /// <summary>
        /// Result: Ramp down total time (sec)
        /// </summary>
        [Category("PvTWlan Results")]
        public double RampDownTime
        {
            get { return (double)m_Variables["Ramp Down Time"].Value; }
            set { m_Variables["Ramp Down Time"].Value = value; }
        }

        /// <summary>
        /// Result : Ramp up start power in dBm(dBm)
        /// </summary>
        [Category("PvTWlan Results")]
        public double RampUpStartLevel_dBm
        {
            // An absolute level: 10·log10 of the magnitude-squared sample at the crossing, plus
            // the input's volts-squared-to-dBm offset.
            get { return (double)m_Variables["RampUpStartLevel_dBm"].Value; }
            set { m_Variables["RampUpStartLevel_dBm"].Value = value; }
        }

        /// <summary>
        /// Result : Ramp up stop power in dBm(dBm)
        /// </summary>
        [Category("PvTWlan Results")]
        public double RampUpStopLevel_dBm
        {
            get { return (double)m_Variables["RampUpStopLevel_dBm"].Value; }
            set { m_Variables["RampUpStopLevel_dBm"].Value = value; }
        }

        /// <summary>
        /// Result : Ramp down start power in dBm(dBm)
        /// </summary>
        [Category("PvTWlan Results")]
        public double RampDownStartLevel_dBm
        {
            get { return (double)m_Variables["RampDownStartLevel_dBm"].Value; }
            set { m_Variables["RampDownStartLevel_dBm"].Value = value; }
        }

        /// <summary>
        /// Result : Ramp down stop power in dBm(dBm)
        /// </summary>
        [Category("PvTWlan Results")]
        public double RampDownStopLevel_dBm
        {
            get { return (double)m_Variables["RampDownStopLevel_dBm"].Value; }
            set { m_Variables["RampDownStopLevel_dBm"].Value = value; }
        }

        /// <summary>
        /// Result: Max Power (dBm)
        /// </summary>
        public double MaxPower
        {
            // Set to 10·log10 of the largest magnitude-squared sample in the mean-power span, plus
            // the volts-squared-to-dBm offset.
            get { return (double)m_Variables["MaxPower"].Value; }
            set { m_Variables["MaxPower"].Value = value; }
        }

        #region public ArraySegmentEx<float> RawData
        /// <summary>
        /// Hold the Raw Data of the Array
        /// <p><a mat="GetVarDescHtmPartialPath{RawData}"></a> <a mat="IncludeFileByTag{IncludeLabel"></a></p>
        /// </summary>
        [Category("PvT Results")]
        public ArraySegmentEx<float> RawData
        {
            // Holds interleaved I/Q pairs rather than magnitude squared, so its length is twice
            // the point count.
            get { return (ArraySegmentEx<float>)m_Variables["RawData"].Value; }
            set { m_Variables["RawData"].Value = value; }
        }
        #endregion

        /// <summary>
        /// Key strings for m_Variables. Each must match the literal used by the matching property
        /// getter, or that property will look up a different entry.
        /// </summary>
        public class WlanNameStrings
        {
            // Variables (VarName attribute of VarDefAttribute):
            public const string WinTimeLen = "WinTimeLen";
            public const string RawData = "RawData";
            public const string MeanPower = "Mean Power";
            public const string MaxPower = "MaxPower";
            public const string RampUpStartTime = "Ramp Up Start Time";
            public const string RampUpStopTime = "Ramp Up Stop Time";
            public const string RampUpTime = "Ramp Up Time";
            public const string RampDownStartTime = "Ramp Down Start Time";
            public const string RampDownStopTime = "Ramp Down Stop Time";
            public const string RampDownTime = "Ramp Down Time";
            public const string MaxRampDownTime = "MaxRampDownTime";
            public const string MaxRampUpTime = "MaxRampUpTime";
            public const string UpStartLevel = "UpStartLevel";
            public const string UpEndLevel = "UpEndLevel";
            public const string DownStartLevel = "DownStartLevel";
            public const string DownEndLevel = "DownEndLevel";
            public const string RampTimeLength = "RampTimeLength";
            public const string BurstTime = "BurstTime";
            public const string PvtEnhancedState = "PvtEnhancedState";
            public const string RampUpStartLevel_dBm = "RampUpStartLevel_dBm";
            public const string RampUpStopLevel_dBm = "RampUpStopLevel_dBm";
            public const string RampDownStartLevel_dBm = "RampDownStartLevel_dBm";
            public const string RampDownStopLevel_dBm = "RampDownStopLevel_dBm";



        } // class WlanNameStrings

        /// <summary>
        /// Sets measurement time enabled state
        /// </summary>
        public override Boolean Enabled
        {
            // Enabling also allocates working buffers and disabling releases them, so the state
            // change and the buffer work happen together.
            get { return m_Enabled; }
            set
            {
                // The base state is updated before the lock is taken, and the resources are then
                // prepared or released while holding m_lock, so this cannot overlap
                // ProcessResults.
                base.Enabled = value;

                lock (m_lock)
                {
                    if (value)
                        PrepareResources();
                    else
                        ReleaseResources();
                }
            }
        }

        #region public override void Initialize
        /// <summary>
        /// Initializes the measurement.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            // The base initialisation runs first. The float format forced here is the format that
            // ProcessResults depends on, since it only reads DataFloat and returns early if that
            // is empty.
            base.Initialize(handler);

            // Set the Data Format to FLOAT
            m_Variables["DataFormat"].Value = PhysicsEnums.DataFormat.Float;

        }
        #endregion

        /// <summary>
        /// This function prepares some specific results just like its Linear/Log counterpart.
        /// </summary>
        protected override void InitializeResults()
        {
            base.InitializeResults();
            // Keeps the reported format consistent with the float-only processing path.
            Actual_DataFormat = PhysicsEnums.DataFormat.Float;
        }

        protected override void SetupTask()
        {
            // I/O parameters are set before the acquisition and burst-sync setup that follows.
            SetPhysicsIOParams();

            SetupForIqAcqAndBurstSync();
        }

        // Special common stuff for PredictSettings, SetupForXferTask, etc.
        #region protected void UpdatePredictSettingVariables
        /// <summary>
        /// Does some checks and std SetupTask calc's for predict settings and setup IQAcq
        /// </summary>
        protected override void UpdatePredictSettingsVariables()
        {
            // Runs the base timing calculations first, so AcquisitionTime and the sample interval
            // are current before the memory check below.
            base.UpdatePredictSettingsVariables(); // Do the package of timing related stuff

            // Check for maxAcq error
            double num_acq_points = (double)m_Variables["AcquisitionTime"].Value / m_IQAcqHandler.SampleInterval;
            // Example: a 1e-8 s sample interval and 20 ms of acquisition give 2,000,000 points. If
            // m_MaxAcqPoints is 1,000,000, an error is posted and the time is cut to 999,998 ×
            // 1e-8 s.
            if (num_acq_points > m_MaxAcqPoints)
            {
                IMessageService MsgService = InstrumentServiceProvider.GetService<IMessageService>();
                MsgService.PostErrorMsg(
                                ScpiErrors.E14_ExcessiveWaveformLengthExceedsInstrumentMemoryCapacity,
                                String.Format("Memory limit caused Data Acquisition to be truncated"));

                // The time is trimmed to two points under the limit, so rounding of time to points
                // cannot push the count back over it.
                double truncated_aqc_time = (m_MaxAcqPoints - 2) * m_IQAcqHandler.SampleInterval;
                m_IQAcqHandler.AcquisitionTime = truncated_aqc_time;
            }
        }
        #endregion

        public override void Execute()
        {
            // Holding the lock makes the trigger setup and the thread signal a single step
            // relative to Enabled changes and post-acquisition processing.
            lock (m_lock)
            {
                SetupPreTrigger();
                m_Thread.SignalEvent("Execute");
            }
        }
        /// <summary>
        /// Moves the capture start earlier by the sum of three margins, so that ramp detection and
        /// filtering have samples before the burst.
        /// </summary>
        protected override void SetupPreTrigger()
        {
            // MOP burst search involves IQ filtereing in system sampling and off line processing.
            // Correct the pre-captured IQ size to give enough data for these functions to run without
            // running out of IQ samples:
            // ExtraHeadingCaptureTime is for ramp detect...
            // 
            double totalCorrectionTime =
                (double)m_Variables["DisplayMarginTime"].Value +
                (double)m_Variables["ExtraHeadingCaptureTime"].Value +
                (double)m_Variables["MultiCarrierFilterSettleTime"].Value;
            // Any nonzero margin forces the trigger delay on, even when the user turned it off,
            // because the negative correction has to be applied. With no margin, the user's own
            // delay state passes through unchanged.
            if (totalCorrectionTime != 0.0)
            {
                // need to override the user's setting...
                m_Variables["FinalTriggerDelayState"].Value = true;
            }
            else
            {
                // just pass the settings along...
                m_Variables["FinalTriggerDelayState"].Value =
                    (bool)m_Variables["TriggerDelayState"].Value;

            }
            // Example: TriggerDelay 0 with margins of 2 µs, 5 µs and 1 µs gives a final delay of
            // -8 µs.
            m_Variables["FinalTriggerDelay"].Value =
                (double)m_Variables["TriggerDelay"].Value -
                totalCorrectionTime;

            SyncTriggerLevel();
            // The computed delay is copied into the I/Q acquisition handler after the trigger
            // level is synchronised.
            m_IQAcqHandler.Variables["TriggerDelay"].Value = m_Variables["FinalTriggerDelay"].Value;
        }

        // Functions
        #region protected void ConstructVariables
        /// <summary>
        /// Constructs the measurment time variable storage
        /// </summary>
        protected override void ConstructVariables()
        {
            // Constructs the common PvT variables first
            base.ConstructVariables();
            // Construct the PvTWlan Specific variables:
            ConstructWlanPvTSpecificVariables();
        }
        #endregion

        #region private void ConstructWlanPvtSpecificVariables()
        /// <summary>
        /// Construct the PvTWlan Specific variables:
        /// </summary>
        private void ConstructWlanPvTSpecificVariables()
        {

            // Timing defaults in seconds. RampTimeLength sets how many samples ProcessResults
            // copies for each ramp window.
            m_Variables.Add(WlanNameStrings.MaxRampDownTime, 1.7e-05);
            m_Variables.Add(WlanNameStrings.MaxRampUpTime, 2e-05);
            m_Variables.Add(WlanNameStrings.BurstTime, 1e-03);
            m_Variables.Add(WlanNameStrings.RampTimeLength, 15e-06);

            // Results start at -999.0 dBm and 0 s, and keep those values until a measurement
            // writes them.
            m_Variables.Add(WlanNameStrings.MeanPower, -999.0);
            m_Variables.Add(WlanNameStrings.MaxPower, -999.0);
            m_Variables.Add(WlanNameStrings.RampUpStartTime, 0.0);
            m_Variables.Add(WlanNameStrings.RampUpStopTime, 0.0);
            m_Variables.Add(WlanNameStrings.RampUpTime, 0.0);
            m_Variables.Add(WlanNameStrings.RampDownStartTime, 0.0);
            m_Variables.Add(WlanNameStrings.RampDownStopTime, 0.0);
            m_Variables.Add(WlanNameStrings.RampDownTime, 0.0);

            // These are relative levels in dB against the normalised reference. A rising edge
            // starts above -20 dB and ends above -0.915 dB, and a falling edge mirrors this.
            m_Variables.Add(WlanNameStrings.UpStartLevel, -20.0);
            m_Variables.Add(WlanNameStrings.UpEndLevel, -0.915);
            m_Variables.Add(WlanNameStrings.DownStartLevel, -0.915);
            m_Variables.Add(WlanNameStrings.DownEndLevel, -20.0);
            m_Variables.Add(WlanNameStrings.RawData, null);
            // Peak-hold window length in seconds. It is converted to a sample count on each run of
            // ProcessResults.
            m_Variables.Add(WlanNameStrings.WinTimeLen, 9.090909090909091e-08);
            m_Variables.Add(WlanNameStrings.RampUpStartLevel_dBm, -999.0);
            m_Variables.Add(WlanNameStrings.RampUpStopLevel_dBm, -999.0);
            m_Variables.Add(WlanNameStrings.RampDownStartLevel_dBm, -999.0);
            m_Variables.Add(WlanNameStrings.RampDownStopLevel_dBm, -999.0);

            m_Variables.Add(WlanNameStrings.PvtEnhancedState, false);
        }

        #endregion

        #region public override void PrepareResources()
        public override void PrepareResources()
        {
            base.PrepareResources();

            // Each working segment is set to zero length so that no data from an earlier
            // measurement is read before new data is written.
            m_EntireMagSqr.Resize(0);
            m_RampUpMagSqr.Resize(0);
            m_RampUpMagSqrPeakHold.Resize(0);
            m_RampDownMagSqr.Resize(0);
            m_RampDownMagSqrPeakHold.Resize(0);
            m_EntireIqAcqData.Resize(0);
        }
        #endregion

        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);

            // Each segment gets its full size here and is left at zero length. ProcessResults
            // later resizes it for each acquisition.
            AllocSegment<float>(m_EntireMagSqr, m_MaxAcqPoints).Resize(0);
            AllocSegment<float>(m_RampUpMagSqr, MAX_RAMPTIMELENGTH).Resize(0);
            AllocSegment<float>(m_RampUpMagSqrPeakHold, MAX_RAMPTIMELENGTH).Resize(0);
            AllocSegment<float>(m_RampDownMagSqr, MAX_RAMPTIMELENGTH).Resize(0);
            AllocSegment<float>(m_RampDownMagSqrPeakHold, m_MaxAcqPoints).Resize(0);
            // Room for twice the maximum point count, because the I/Q copy is interleaved.
            AllocSegment<float>(m_EntireIqAcqData, 2 * m_MaxAcqPoints).Resize(0);
        }

        #region protected override void ExecutePostAcqProcess()
        /// <summary>
        /// Post Processing that's a BC Bypass but not a SpecAn BC Bypass.
        /// </summary>
        protected override void ExecutePostAcqProcess()
        {
            // We try to execute the ProcessResults inside the object so that only one function
            // can be bypassed for the BC Bypass
            lock (m_lock)
            {
                // Results are computed under m_lock, so Enabled cannot release the buffers
                // part-way through.
                ProcessResults();
            }
        }
        #endregion

        #region protected override void ProcessResults()
        protected override void ProcessResults()
        {
            // The abort flag is checked here, again after the acquisition fields are read, and
            // once more before the completed event, so an abort stops the work at any of these
            // points.
            if (m_Aborted)
                return;

            // Burst Search
            BurstFound = true;
            // Snapshot of the handler's actual settings, used for all later time-to-sample
            // conversions.
            Actual_DataFormat = m_IQAcqHandler.DataFormat;
            Actual_IFBW = m_IQAcqHandler.IFBW;
            Actual_SampleInterval = m_IQAcqHandler.SampleInterval;
            Entire_AcquisitionTime = m_IQAcqHandler.AcquisitionTime;
            Entire_AcquisitionPoints = m_IQAcqHandler.ActualAcquisitionPoints;
            m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;

            int TotalPoints = m_IQAcqHandler.ActualAcquisitionPoints;

            // Check for abort request
            if (m_IQAcqHandler.ActualAcquisitionPoints == 0 || m_Aborted)
                return;

            // Only run the floating point version to reduce # of local variables on the stack
            if (m_IQAcqHandler.DataFloat == null || m_IQAcqHandler.DataFloat.Length == 0)
                return;


            // Prepare some intermediate variables for processing
            if (m_EntireIqAcqData.Length != 2 * TotalPoints)
            {
                // Resized only when the point count changes, which avoids repeated resizing across
                // runs with the same length.
                m_EntireIqAcqData.Resize(2 * TotalPoints);
            }

            for (int i = 0; i < TotalPoints; i++)
            {

                m_EntireIqAcqData[2 * i + 0] = m_IQAcqHandler.DataFloat[2 * i + 0];
                m_EntireIqAcqData[2 * i + 1] = m_IQAcqHandler.DataFloat[2 * i + 1];
 
            }

            // Gives one magnitude-squared value per point in m_EntireMagSqr, which the rest of the
            // method works on.
            ConvertToMagSqr(m_EntireIqAcqData, ref m_EntireMagSqr);


            // Finds the largest magnitude-squared sample, which is converted to dBm below for the
            // burst-presence test.
            double or_level = 0.0;
            for (int i = 0; i < m_EntireMagSqr.Length; i++)
            {

                if (or_level < m_EntireMagSqr[i])
                {
                    or_level = m_EntireMagSqr[i];
                }
            }
            or_level = m_slopeMop.magSqTodBm(or_level, LIMIT_LEVEL);
            

           
            // The noise floor grows with the IF bandwidth in dB and with the total attenuation.
            // Example: with 20 MHz and 10 dB, it is -151 + 73.01 + 2.51 - 0.25 + 10 = -65.73 dBm.
            double iBW = (double)m_Variables["Actual_IFBW"].Value;
            double Attn = (double)m_Variables["ElecAttenuation"].Value + (double)m_Variables["MechAttenuation"].Value;

            NoiseFloor = -151 + (10 * Math.Log10(iBW)) + 2.51 - 0.25 + Attn;
            

            // A peak less than 12 dB above the noise floor marks the burst as not found.
            // Processing still continues and produces results.
            if (or_level < NoiseFloor + 12.0)
            {
                BurstFound = false;
                Hashtable statusBits = (DicUtil.SafeBind(m_Variables, "StatusBits", typeof(ValObject)) as ValObject).Value as Hashtable;
                statusBits.Add(StatusQuestionableIntegritySignal.BurstNotFound, "");
            }

            int DispMarginPoints = Convert.ToInt32(DisplayMarginTime / m_IQAcqHandler.SampleInterval);
            int ExtraHeadingCapturePoints = Convert.ToInt32(ExtraHeadingCaptureTime / m_IQAcqHandler.SampleInterval);
            // Example: with a 1e-8 s interval, the default window is 9 samples, RampLens is 1500,
            // m_points1us is 100, and on a 100,000-point trace DataRampDownRange is 98,400.
            int win = Convert.ToInt32(WinTimeLen / Actual_SampleInterval);
            int RampLens = Convert.ToInt32(RampTimeLength / Actual_SampleInterval);
            m_points1us = (int)(1e-6 / Actual_SampleInterval);
            // Start index of the tail window. That window is RampLens plus one microsecond of
            // samples and ends at the last sample.
            int DataRampDownRange = m_EntireMagSqr.Length - RampLens - m_points1us;



            double RampUpStartTime_10 = 0.0;
            double RampUpStopTime_99 = 0.0;
            double RampUpTime = 0.0;
            double RampDownStartTime_99 = 0.0;
            double RampDownStopTime_10 = 0.0;
            double RampDownTime = 0.0;
            double RampUpStartLevel = 0.0;
            double RampUpStopLevel = 0.0;
            double RampDownStartLevel = 0.0;
            double RampDownStopLevel = 0.0;



            if (PvtEnhancedState)
            {

                // In the enhanced state, the ramp-up slice is half the ramp length plus one
                // microsecond. Example: 750 + 100 = 850 samples.
                int Startpoints = RampLens / 2 + m_points1us;
                // Example: with a 1e-8 s interval this gives index 9600.
                rampDownSearchPoints = Convert.ToInt32(9.6e-05 / Actual_SampleInterval);
                this.CopyArray<float, float>(m_EntireMagSqr, 0, Startpoints, m_RampUpMagSqr);

                RunPeakandHold(m_RampUpMagSqr, win, ref m_RampUpMagSqrPeakHold);
                // In the enhanced state, the falling edge is searched on a peak hold of the whole
                // trace, so its indices already count from the trace start.
                RunPeakandHold(m_EntireMagSqr, win, ref m_RampDownMagSqrPeakHold);

            }
            else
            {
                // In the normal state, ramp-up uses the first RampLens + m_points1us samples and
                // ramp-down uses the same count taken from the end.
                this.CopyArray<float, float>(m_EntireMagSqr, 0, RampLens + m_points1us, m_RampUpMagSqr);
                this.CopyArray<float, float>(m_EntireMagSqr, DataRampDownRange, RampLens + m_points1us, m_RampDownMagSqr);

                RunPeakandHold(m_RampUpMagSqr, win, ref m_RampUpMagSqrPeakHold);
                RunPeakandHold(m_RampDownMagSqr, win, ref m_RampDownMagSqrPeakHold);

            }


            // Rising edge: the normalised level must rise above UpStartLevel and then above
            // UpEndLevel. Times are measured from the start of the slice.
            RunRampDetection(win, UpStartLevel, UpEndLevel,
                m_RampUpMagSqrPeakHold,
                out RampUpStartTime_10,
                out RampUpStopTime_99,
                out RampUpTime,
                out RampUpStartLevel, out RampUpStopLevel);

            // Falling edge: StartLevel is above EndLevel here, which selects the fall-edge branch
            // inside RunRampDetection.
            RunRampDetection(win, DownStartLevel, DownEndLevel,
                m_RampDownMagSqrPeakHold,
                out RampDownStartTime_99,
                out RampDownStopTime_10,
                out RampDownTime,
                out RampDownStartLevel,
                out RampDownStopLevel);


            RampUpStartTime = RampUpStartTime_10;
            RampUpStopTime = RampUpStopTime_99;
            this.RampUpTime = RampUpTime;

            if (PvtEnhancedState)
            {
                RampDownStartTime = RampDownStartTime_99;
                RampDownStopTime = RampDownStopTime_10;
                this.RampDownTime = RampDownTime;
            }
            else
            {
                // Ramp-down times in the normal state are relative to the tail window, so the
                // window's start time is added. Example: acquisition time 1 ms, ramp length 15 µs
                // and 1 µs give an offset of 984 µs.
                RampDownStartTime = (Entire_AcquisitionTime - RampTimeLength - 1e-6) + RampDownStartTime_99;
                RampDownStopTime = (Entire_AcquisitionTime - RampTimeLength - 1e-6) + RampDownStopTime_10;
                this.RampDownTime = RampDownTime;
            }


            // The ramp levels are 10·log10 of magnitude squared. Adding this offset converts them
            // to dBm.
            double tVttoDbm = ActiveInput.GetVoltsSqToDbm();

            RampUpStartLevel_dBm = RampUpStartLevel + tVttoDbm;
            RampUpStopLevel_dBm = RampUpStopLevel + tVttoDbm;
            RampDownStartLevel_dBm = RampDownStartLevel + tVttoDbm;
            RampDownStopLevel_dBm = RampDownStopLevel + tVttoDbm;

            // In the enhanced state, averaging starts at the detected ramp-up start, clamped to at
            // least sample 0. Otherwise it starts at the first sample.
            int pmean_offset = PvtEnhancedState ? Math.Max(0, Convert.ToInt32(RampUpStartTime / m_IQAcqHandler.SampleInterval)) : 0;
            double pMean = 0.0;
            // The peak search starts from the first sample in the averaging span.
            double pMax = m_EntireMagSqr[pmean_offset];
            int sitmean;
            if (PvtEnhancedState)
            {
                // Example: ramp up at 2 µs and ramp down ending at 1002 µs, with 1e-8 s samples,
                // average 100,000 samples starting at index 200.
                sitmean = Convert.ToInt32((RampDownStopTime - RampUpStartTime) / m_IQAcqHandler.SampleInterval);
            }
            else
            {
                // In the normal state, the span is the configured BurstTime converted to samples.
                sitmean = Convert.ToInt32(BurstTime / m_IQAcqHandler.SampleInterval);
            }

            // The span is limited so that it never reads past the end of the trace.
            sitmean = Math.Min(sitmean, m_EntireMagSqr.Length - pmean_offset);
            // The loop reads sitmean samples from pmean_offset, limited to the trace length.
            for (int i = pmean_offset; i < pmean_offset + sitmean; i++)
            {

                pMean += m_EntireMagSqr[i];
                if (m_EntireMagSqr[i] > pMax) pMax = m_EntireMagSqr[i];
            }
            // The mean is the linear average of magnitude squared, converted to dBm once, rather
            // than an average of dB values.
            MeanPower = m_slopeMop.magSqTodBm((pMean / sitmean), LIMIT_LEVEL, tVttoDbm);
            MaxPower = 10 * Math.Log10(pMax) + tVttoDbm;


            // The result variable refers to this class's own I/Q buffer, not to the handler's
            // buffer.
            RawData = m_EntireIqAcqData;
            // pickup/decimate the numbers
            double timeToPickup = CalculateTimeToPickup();
            int newAvgsInitOffset = Convert.ToInt32(timeToPickup / m_IQAcqHandler.SampleInterval);

            // The display always starts at the first acquired sample.
            m_LatestDisplayStartPoint = 0; // default
            m_LatestDisplayStartTime = m_LatestDisplayStartPoint * m_IQAcqHandler.SampleInterval;
            AssertUtil.DebugAssert(Name, m_LatestDisplayStartPoint >= 0,
                String.Format("Too early: start={0}", m_LatestDisplayStartPoint));


            // The full magnitude-squared trace is exposed for display.
            IQ_Data_MagSqr = m_EntireMagSqr;

            // InvokeCompletedEvent
            if (!m_Aborted)
            {
                // Listeners are only told about completion when the run was not aborted.
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            } // if not Aborted
        }
        #endregion

        /// <summary>
        /// Sliding-window maximum. Output j is the largest of the inputs j to j+winlen-1, so the
        /// output has inLength - winlen + 1 points. Example: 1600 inputs with a 9-sample window
        /// give 1592 outputs. Inputs no longer than the window are copied unchanged.
        /// </summary>
        void RunPeakandHold(ArraySegmentEx<float> inMagSqr, int winlen, ref ArraySegmentEx<float> outMagSqr)
        {
            if (inMagSqr.Length > winlen)
            {
                outMagSqr.Resize(inMagSqr.Length - winlen + 1);
                for (int j = 0; j < outMagSqr.Length; j++)
                {
                    int k;
                    // The maximum starts at zero, which works because magnitude-squared inputs are
                    // never negative.
                    double pFwd = 0.0;

                    for (k = 0; k < winlen; k++)
                    {
                        if (pFwd < inMagSqr[k + j]) pFwd = inMagSqr[k + j];
                    }
                    outMagSqr[j] = (float)pFwd;

                }
            }
            else
            {
                outMagSqr.Resize(inMagSqr.Length);
                this.CopyArray<float, float>(inMagSqr, 0, inMagSqr.Length, outMagSqr);
            }
        }

        /// <summary>
        /// Finds where the normalised ramp crosses StartLevel and EndLevel. It returns the times in
        /// seconds from the start of RampData and the crossing levels as 10·log10 of magnitude
        /// squared. RampData is rewritten in place to dB relative to the reference level.
        /// </summary>
        void RunRampDetection(int NormPoints, double StartLevel, double EndLevel,
            ArraySegmentEx<float> RampData,
            out double RampStartTime, out double RampStopTime, out double RampLen, out double StartLevel_dBm, out double EndLevel_dBm)
        {

            // A start level below the end level means a rising edge. Otherwise the falling-edge
            // search is used.
            bool fevtop = (StartLevel < EndLevel);
            int j;
            double dt = Actual_SampleInterval;
            double sg = 0.0;
            int m_RampDataLength = RampData.Length;
            int count = 0;
            // Normalisation happens only when the data is longer than the peak-hold window.
            // Otherwise count stays 0 and the data stays linear.
            if (RampData.Length > NormPoints)
            {
                if (fevtop)
                {
                    count = 0;
                    // On a rising edge, the reference is the mean of the last microsecond of the
                    // slice, which lies on top of the burst.
                    for (j = m_RampDataLength - m_points1us; j < m_RampDataLength; j++)
                    {
                        sg += RampData[j];
                        count += 1;
                    }

                }
                else
                {
                    count = 0;
                    if (PvtEnhancedState)
                    {
                        // In the enhanced fall search, the reference is one microsecond of samples
                        // starting at rampDownSearchPoints.
                        for (j = rampDownSearchPoints; j < rampDownSearchPoints + m_points1us; j++)
                        {
                            sg += RampData[j];
                            count += 1;
                        }
                    }
                   
                    else
                    {
                        // In the normal fall search, the reference is the first microsecond of the
                        // tail window.
                        for (j = 0; j < m_points1us; j++)
                        {
                            sg += RampData[j];
                            count += 1;
                        }
                    }

                }

                if (sg > 0.0)
                {
                    // sg becomes the reciprocal of the reference mean, so each sample becomes
                    // 10·log10(x / mean). Example: a mean of 2.0 and a sample of 0.02 give -20 dB.
                    sg = count / sg;
                    for (j = 0; j < m_RampDataLength; j++)
                    {
                        RampData[j] = (float)(10.0 * Math.Log10(RampData[j] * sg));
                    }
                }
            }



            int iflp = -1;
            int ifll = -1;

            if (fevtop)
            {
                // The last count samples are the reference span and are left out of the rising
                // search. The first sample above StartLevel sets iflp, and only after that can a
                // sample above EndLevel set ifll.
                for (j = 0; j < m_RampDataLength - count; j++)
                {
                    if (iflp < 0)
                    {
                        if (RampData[j] > StartLevel)
                        {
                            iflp = j;
                        }

                    }
                    else
                    if (ifll < 0)
                    {
                        if (RampData[j] > EndLevel)
                        {
                            ifll = j;
                        }
                    }
                }
            }

            else  // fall_edge
            {

                if (PvtEnhancedState)
                {
                    
                    // The enhanced fall search goes forward from just past the reference span, and
                    // the first sample below EndLevel sets ifll.
                    for (j = rampDownSearchPoints + m_points1us; j < m_RampDataLength; j++)
                    {

                        if (ifll < 0)
                        {
                            if (RampData[j] < EndLevel)
                            {
                       
                                ifll = j;
                                 break;
                             
                            }
                        }
                    }
                    // Starting at ifll, the search walks backwards to the nearest sample still
                    // above StartLevel, which marks where the fall begins.
                    for (j = ifll; j > 0; j--)
                    {
                        if (iflp < 0)
                        {
                            if (RampData[j] > StartLevel)
                            {
                                iflp = j;
                                break;
                            }
                        }

                    }

                }
                else
                {

                    // The normal fall search walks backwards from the tail end and stops before
                    // the reference span at the front. The first sample above EndLevel sets ifll,
                    // and after that the first sample above StartLevel sets iflp, so iflp ≤ ifll.
                    for (j = m_RampDataLength - 1; j >= count; j--)
                    {

                        {
                            if (ifll < 0)
                            {
                                if (RampData[j] > EndLevel)
                                {
                                    ifll = j;
                                }

                            }

                            else if (iflp < 0)
                            {
                                if (RampData[j] > StartLevel)
                                {
                                    iflp = j;

                                }
                            }
                        }
                    }
                }

            }

  

            if (iflp != -1)
            {
                // Subtracting 10·log10(sg) cancels the normalisation: 10·log10(x·sg) -
                // 10·log10(sg) = 10·log10(x).
                StartLevel_dBm = RampData[iflp] - 10.0 * Math.Log10(sg);
            }

            else
            {
                StartLevel_dBm = RampData[0] - 10.0 * Math.Log10(sg);
            }

            if (ifll != -1)
            {

                EndLevel_dBm = RampData[ifll] - 10.0 * Math.Log10(sg);
            }

            else
            {

                // When no crossing is found, the first or last sample of the data is reported
                // instead.
                EndLevel_dBm = RampData[RampData.Length - 1] - 10.0 * Math.Log10(sg);
            }


            if (iflp >= 1)
            {
                // The length is measured from the sample before iflp, so it is (ifll - iflp +
                // 1)·dt. Example: iflp 200, ifll 300 and dt 1e-8 give 1.01 µs.
                RampStartTime = (iflp - 1) * dt;
            }

            else
            {

                RampStartTime = 0.0;
            }

            RampStopTime = ifll * dt;
            RampLen = RampStopTime - RampStartTime;
            // The reported start time is iflp·dt, which is not the value used for the length
            // above. In the example it is 2.0 µs, with a stop time of 3.0 µs.
            RampStartTime = iflp * dt;

            // Equal start and end levels give a zero-length ramp whose stop time equals its start
            // time.
            if (Math.Abs(StartLevel - EndLevel) < 1E-30)
            {
                RampStopTime = RampStartTime;
                RampLen = 0;
            }

        }

        /// <summary>
        /// Reduces a trace to newNumOfPoints values by writing, for each span of source samples,
        /// its minimum and maximum in the order they occurred. newNumOfPoints is updated to the
        /// count actually written. The return value is source samples per originally requested
        /// point.
        /// </summary>
        protected double PickUpDecimatedTrace(ArraySegmentEx<float> srcMagSqr, ArraySegmentEx<float> dstMagSqr, ref int newNumOfPoints)
        {
            AssertUtil.DebugAssert(Name, srcMagSqr != null);
            AssertUtil.DebugAssert(Name, 2 <= newNumOfPoints);
            AssertUtil.DebugAssert(Name, 2 <= srcMagSqr.Length);

            int angleStart = 0;
            int iqTraceAngleLen = srcMagSqr.Length - angleStart;
            // timeSkip is computed before the count is rounded up to even. Example: 1000 samples
            // and 101 points give 9.90, and the count then becomes 102.
            double timeSkip = iqTraceAngleLen / (double)newNumOfPoints;
            // When the source is no longer than the requested count, the trace is copied as-is and
            // the return value is at most 1.
            if (newNumOfPoints >= iqTraceAngleLen)
            {
                newNumOfPoints = iqTraceAngleLen;
                dstMagSqr.Resize(newNumOfPoints);
                for (int i = 0; i < newNumOfPoints; i++)
                {
                    dstMagSqr[i] = srcMagSqr[i];
                }
                return timeSkip;
            }

            if (newNumOfPoints % 2 != 0)
                newNumOfPoints = newNumOfPoints + 1;

            dstMagSqr.Resize(newNumOfPoints);
            // Each output pair covers about 2·timeSkip source samples. Example: pair 50 covers
            // indices 991 to 1009, and the indices from 1000 up are skipped by the length check
            // below.
            for (int pi = 0; pi < newNumOfPoints / 2; pi++)
            {
                int startIdx = (int)Math.Ceiling((double)(timeSkip * 2 * pi));
                int endIdx1 = (int)Math.Ceiling((double)(timeSkip * 2 * ((double)pi + 1)));
                int endIdx = endIdx1;

                float maxValue = 0;
                float minValue = 0;
                int maxIdx = 0;
                int minIdx = 0;
                for (int i = startIdx; i < endIdx; i++)
                {

                    // The first index of each span seeds the minimum and maximum. Later indices
                    // update them only while they are inside the source.
                    if (i == startIdx)
                    {
                        maxValue = srcMagSqr[i];
                        minValue = srcMagSqr[i];
                        maxIdx = i;
                        minIdx = i;
                    }
                    else if((i < srcMagSqr.Length))
                    {
                        if (maxValue < srcMagSqr[i])
                        {
                            maxValue = srcMagSqr[i];
                            maxIdx = i;
                        }
                        if (minValue > srcMagSqr[i])
                        {
                            minValue = srcMagSqr[i];
                            minIdx = i;
                        }
                    }
                }
                // Writing the minimum first when it came earlier keeps the two values in time
                // order within the pair.
                if (minIdx < maxIdx)
                {
                    dstMagSqr[2 * pi] = minValue;
                    dstMagSqr[2 * pi + 1] = maxValue;
                }
                else
                {
                    dstMagSqr[2 * pi] = maxValue;
                    dstMagSqr[2 * pi + 1] = minValue;
                }
            }
            return timeSkip;
        }


        /**
         * This function helps to convert sample data type of i/q data from an interleaved i/q format sample 
         * to a magnitude squared format sample.
         */
        void ConvertToMagSqr(ArraySegmentEx<float> iqTrace, ref ArraySegmentEx<float> magSqrTrace)
        {
            // iqTrace is in the format of interleaved i/q data, thus the length should be multiple of 2
            AssertUtil.DebugAssert(Name, (iqTrace.Length) % 2 == 0,
                        String.Format("Input iqTrace's length {0} shall be multiple of 2", iqTrace.Length));

            // convert to magSqr format
            int length = iqTrace.Length / 2;
            // Resized only when the point count differs, so a buffer of the right length is
            // reused.
            if (magSqrTrace.Length != length)
                magSqrTrace.Resize(length);

            for (int i = 0; i < length; i++)
            {
                // Power is I² + Q². Example: I 0.3 and Q 0.4 give 0.25.
                magSqrTrace[i] = iqTrace[2 * i] * iqTrace[2 * i] + iqTrace[2 * i + 1] * iqTrace[2 * i + 1];
            }

        }


        void CopyArray(ArraySegmentEx<float> src, int start, int length, ref ArraySegmentEx<float> dst)
        {
            // The count is clamped to what remains after start. Example: a 100-sample source with
            // start 90 and length 20 copies 10 samples, and dst is resized to 10.
            int len = Math.Min(length, src.Length - start);
            if (dst.Length != len)
                dst.Resize(len);
            for (int i = 0; i < len; i++)
                dst[i] = src[start + i];
        }

        /// <summary>
        /// Copies a decimated version of the trace
        /// </summary>
        private double DecimateByPreservingMinMax(ArraySegmentEx<float> srcMagSqr, ArraySegmentEx<float> srcMagSqr_Raw, ref ArraySegmentEx<float> dstMagSqr, ref ArraySegmentEx<float> dstMagSqr_Raw, ref int newNumOfPoints)
        {
            // Invalid input returns 1.0 and leaves both destinations and newNumOfPoints unchanged.
            if (srcMagSqr == null)
                return 1.0;
            if (2 > srcMagSqr.Length)
                return 1.0;
            if (2 > newNumOfPoints)
                return 1.0;

            int angleStart = 0;
            int iqTraceAngleLen = srcMagSqr.Length - angleStart;
            double timeSkip = iqTraceAngleLen / (double)newNumOfPoints;
            // Short sources are copied whole, and the raw values are copied index for index
            // alongside.
            if (newNumOfPoints >= iqTraceAngleLen)
            {
                // the original acquisition is a good as decimated trace,
                // we don't have to do any decimation.
                newNumOfPoints = iqTraceAngleLen;
                // Both destinations are resized together, so they always share a length.
                if (dstMagSqr.Length != newNumOfPoints)
                {
                    dstMagSqr.Resize(newNumOfPoints);
                    dstMagSqr_Raw.Resize(newNumOfPoints);
                }
                for (int i = 0; i < newNumOfPoints; i++)
                {

                    dstMagSqr[i] = srcMagSqr[i];
                    dstMagSqr_Raw[i] = srcMagSqr_Raw[i];
                }
                return timeSkip;
            }

            // The count is rounded up to even because the output is written in min/max pairs.
            if (newNumOfPoints % 2 != 0)
                newNumOfPoints = newNumOfPoints + 1;

            if (dstMagSqr.Length != newNumOfPoints)
            {
                dstMagSqr.Resize(newNumOfPoints);
                dstMagSqr_Raw.Resize(newNumOfPoints);
            }
            for (int pi = 0; pi < newNumOfPoints / 2; pi++)
            {
                // Spans are laid out as in PickUpDecimatedTrace, from ceil(2·timeSkip·pi) up to
                // the start of the next span.
                int startIdx = (int)Math.Ceiling((double)(timeSkip * 2 * pi));
                int endIdx1 = (int)Math.Ceiling((double)(timeSkip * 2 * ((double)pi + 1)));
                int endIdx = endIdx1;

                float maxValue = 0;
                float minValue = 0;
                int maxIdx = 0;
                int minIdx = 0;
                for (int i = startIdx; i < endIdx; i++)
                {

                    if (i == startIdx)
                    {
                        maxValue = srcMagSqr[i];
                        minValue = srcMagSqr[i];
                        maxIdx = i;
                        minIdx = i;
                    }
                    // if the iqTraceAngleLen is smaller than the startIdx, then don't find any
                    // max or min in this area, use the original value in it.
                    else if (i < srcMagSqr.Length)
                    {
                        if (maxValue < srcMagSqr[i])
                        {
                            maxValue = srcMagSqr[i];
                            maxIdx = i;
                        }
                        if (minValue > srcMagSqr[i])
                        {
                            minValue = srcMagSqr[i];
                            minIdx = i;
                        }



                    }

                }

                // The results are reversed if minIdx < maxIdx, then exchange the order of max and min
                if (minIdx < maxIdx)
                {
                    dstMagSqr[2 * pi] = minValue;
                    dstMagSqr[2 * pi + 1] = maxValue;

                    // The raw output takes the source-raw values at the indices where the minimum
                    // and maximum were found. This keeps each raw value matched to the decimated
                    // value beside it.
                    dstMagSqr_Raw[2 * pi] = (float)srcMagSqr_Raw[minIdx];
                    dstMagSqr_Raw[2 * pi + 1] = (float)srcMagSqr_Raw[maxIdx];



                }
                else
                {
                    dstMagSqr[2 * pi] = maxValue;
                    dstMagSqr[2 * pi + 1] = minValue;



                    dstMagSqr_Raw[2 * pi] = (float)srcMagSqr_Raw[maxIdx];
                    dstMagSqr_Raw[2 * pi + 1] = (float)srcMagSqr_Raw[minIdx];
                }
            }
            return timeSkip;
        }

    } // class PvTWlan

}
