/*
 * Acquires IQ data for one or more TD-SCDMA carriers in turn and, for each carrier, decides
 * whether the chosen time slot holds a burst and what its mean power is. SetupTask resets the
 * carrier index and tunes to the first center frequency. After each acquisition,
 * ExecutePostAcqProcess runs ProcessResults, which copies and scales the IQ samples and calls
 * DetectSlot to write SlotActiveState and SlotPower for the current carrier. It then retunes and
 * calls base.ExecuteTask for the next carrier, or raises IQCompleted after the last one. Settings
 * and results live in m_Variables under the NameStrings keys, and m_acqData and m_magSqrData are
 * allocated once and only resized on each pass.
 */
using System;
using System.Diagnostics;
using Agilent.Common.MemoryManager;
using Agilent.SA.GpsaTypes;
using Agilent.SA.InstInterfaces;
using Agilent.SAPhysics.Interfaces12;
using Agilent.SAPhysics.Interfaces13;
using Agilent.SAPhysics.Interfaces3;
using Agilent.SAPhysics.Interfaces5;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// GPSA MAC for TD-SCDMA Adjacent Channel Leakage Ratio Measurement (ACLR)
    /// </summary>
    [MacEngineAttribute("Aclr Measurement Class", "Measurement")]
    public class TdscdmaIq : MacIQMeasBase
    {
        #region Constants

        /// <summary>
        /// Passed as the second argument to every magSqTodBm conversion in DetectSlot, both for the
        /// peak and for the burst power.
        /// </summary>
        private const double LIMIT_LEVEL = 2.511886E-16;

        /// <summary>
        /// Gain applied to every IQ sample in CopyExactIqDataPoints when RrcFilterIsUsed is false;
        /// when it is true, samples are copied unscaled.
        /// </summary>
        private const float FILTER_OFFSET = 1.0785742f;
        /// <summary>
        /// Capacity in IQ pairs reserved by OnAllocateArraySegments: twice this many floats for
        /// m_acqData and this many values for m_magSqrData.
        /// </summary>
        private const int MAX_ACQ_POINTS = 100000;
        /// <summary>
        /// Length of the SlotActiveState and SlotPower arrays, one entry per carrier index.
        /// </summary>
        private const int MAX_CARRIER_NUMBER = 18;
        private const double SWEEP_TIME = 0.005;
        /// <summary>
        /// Negative, so acquisition starts before the trigger; SetupTask adds it to the user delay,
        /// and DetectSlot turns its magnitude into the sample where the trigger point falls.
        /// </summary>
        private const double PRE_TRIGGER_DELAY = -0.00005;
        private const double TIME_PER_CHIP_IN_SECOND = 0.00000078125;

        #endregion

        #region Fields

        private BurstSearchMop m_burstSearchMop = null;
        private SlopeMop m_slopeMop = null;

        /// <summary>
        /// Burst width in seconds per slot, indexed by AnalysisTimeSlot (nine entries); DetectSlot
        /// accepts a burst only if its width lies strictly within 0.0000125 s of this value.
        /// </summary>
        private readonly double[] m_slotWidth = new double[] { 0.0006625, 0.00005, 0.0001, 0.0006625, 0.0006625, 0.0006625, 0.0006625, 0.0006625, 0.0006625 };
        /// <summary>
        /// Slot start time in seconds after the trigger, with the same indexing; used only when the
        /// trigger source is not RFBurst, to place the expected burst start.
        /// </summary>
        private readonly double[] m_slotStartTime = new double[] { 0, 0.0007, 0.000825, 0.00095, 0.001625, 0.0023, 0.002975, 0.00365, 0.004325 };
        /// <summary>
        /// Index of the carrier being measured; it selects both the CenterFrequencies entry that is
        /// tuned and the SlotActiveState and SlotPower entries that are written.
        /// </summary>
        private int m_carrierIndex;

        private readonly object m_lock = new object();

        /// <summary>
        /// Interleaved I,Q floats of the current acquisition, so its length is twice the point
        /// count.
        /// </summary>
        private ArraySegmentEx<float> m_acqData = new ArraySegmentEx<float>();
        /// <summary>
        /// Magnitude squared of each IQ pair in m_acqData, filled by ConvertToMagSqr.
        /// </summary>
        private ArraySegmentEx<float> m_magSqrData = new ArraySegmentEx<float>();

        #endregion

        #region Constructor
        #endregion

        #region Events

        /// <summary>
        /// Fires when IQ measurement completed.
        /// </summary>
        public event EventHandler IQCompleted;

        #endregion


        #region Nested type: NameStrings

        /// <summary>
        /// Name strings of mac variables.
        /// </summary>
        public class NameStrings
        {
            /// <summary>
            /// Keys into m_Variables; ConstructVariables registers each one with its default, and
            /// the properties near the end read and write through them.
            /// </summary>
            public const string TriggerDelayStateUI = "TriggerDelayStateUI";
            public const string TriggerDelayUI = "TriggerDelayUI";

            public const string CarrierNum = "Carrier Number";
            public const string CenterFrequencies = "Center Frequency Array";
            public const string AnalysisTimeSlotIndex = "AnalysisTimeSlotIndex";
            public const string NoiseFloor = "NoiseFloor";
            public const string SlotActiveState = "SlotActiveState";
            public const string SlotPower = "SlotPower";

            public const string RrcFilterIsUsed = "RrcFilterIsUsed";
        }

        #endregion

        #region MAC Overrides

        /// <summary>
        /// A method called so that the MAC can setup its task.
        /// </summary>
        protected override void SetupTask()
        {
            // The pre-trigger offset is always applied, and the user delay is added only when
            // enabled; for example, a UI delay of 0.0001 s gives 0.00005 s.
            TriggerDelay = PRE_TRIGGER_DELAY + (TriggerDelayStateUI ? TriggerDelayUI : 0);
            AcquisitionTime = 0.00505;
            base.SetupTask();

            // UpdatePredictSettingsVariables, which runs next, reads ActualIFBw from the handler
            // after this preview.
            m_IQAcqHandler.PreviewSettings();
            UpdatePredictSettingsVariables();

            m_Variables["TriggerDelayState"].Value = true; // Set the trigger delay state.

            // Restarts the carrier sequence; with a single carrier, the handler keeps its current
            // center frequency and CenterFrequencies is not read.
            m_carrierIndex = 0;
            if (CarrierNum > 1)
            {
                m_IQAcqHandler.CenterFrequency = CenterFrequencies[0];
            }
        }

        #region Overrides of MacBase
        /// <summary>
        /// Initialize is used only to pass the instrument handler to the MAC, so that the MAC can communicate with the instrument. 
        /// </summary>
        /// <param name="handler">Instrument Handler. </param>
        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);
            m_burstSearchMop = new BurstSearchMop(); // Physics Object that analyzes the IQ data and searches for bursts.
            m_slopeMop = new SlopeMop();
            // Runs after base.Initialize, because it writes entries of m_Variables and properties
            // of m_IQAcqHandler.
            InitPhysicsParams();

            m_Enabled = true;

        }
        #endregion

        /// <summary>
        /// Arrays are allocated here to prevent out of memory errors that 
        /// occur when allocating them within ON_ACQUIREIQ. 
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args">EventArgs</param>
        protected override void OnAllocateArraySegments(Object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);

            // Reserves full capacity up front, then sets the length to zero so that no stale
            // samples count until CopyExactIqDataPoints and ConvertToMagSqr resize the segments.
            AllocSegment(m_acqData, MAX_ACQ_POINTS * 2).Resize(0);
            AllocSegment(m_magSqrData, MAX_ACQ_POINTS).Resize(0);
        }

        /// <summary>
        /// Setup internal physics variables.
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();

            // Add additional varaibles
            m_Variables.Add(NameStrings.TriggerDelayStateUI, false);
            m_Variables.Add(NameStrings.TriggerDelayUI, 0d);

            // Add ACLR TD-SCDMA specific variables
            m_Variables.Add(NameStrings.CarrierNum, 1);
            // Empty until set; SetupTask reads element 0 only when CarrierNum exceeds 1, and
            // ProcessResults reads one further entry for each following carrier.
            m_Variables.Add(NameStrings.CenterFrequencies, new double[0]);
            m_Variables.Add(NameStrings.AnalysisTimeSlotIndex, 0);
            m_Variables.Add(NameStrings.NoiseFloor, 0d);
            // One entry per carrier index, overwritten by DetectSlot on each pass.
            m_Variables.Add(NameStrings.SlotActiveState, new bool[MAX_CARRIER_NUMBER]);
            m_Variables.Add(NameStrings.SlotPower, new double[MAX_CARRIER_NUMBER]);

            m_Variables.Add(NameStrings.RrcFilterIsUsed, false);
        }

        /// <summary>
        /// Writes default acquisition settings into m_Variables, then copies the data source
        /// location, its type and its simulation type from the variables into the acquisition
        /// handler.
        /// </summary>
        private void InitPhysicsParams()
        {
            m_Variables["CenterFrequency"].Value = 1e9;
            m_Variables["AcquisitionPoints"].Value = 0;
            m_Variables["AcquisitionTime"].Value = 0.002;
            m_Variables["IFType"].Value = PhysicsEnums.IFTypes.Auto;
            m_Variables["ADCDither"].Value = PhysicsEnums.AdcDither.Auto;
            m_Variables["DataFormat"].Value = PhysicsEnums.DataFormat.Float;
            m_Variables["ElecAttBypass"].Value = false;
            m_Variables["ElecAttenuation"].Value = 6d;
            m_Variables["ExternalAtten"].Value = 0d;
            m_Variables["FilterShape"].Value = PhysicsEnums.RBWType.FlatTop;
            m_Variables["FrameTriggerPeriod"].Value = 0d;
            m_Variables["FrameTriggerSync"].Value = PhysicsEnums.PeriodTrigSyncSource.None;
            m_Variables["FrameTrigOffsetOnce"].Value = 0d;
            m_Variables["IFBW"].Value = 1.3e6;
            m_Variables["IFGain"].Value = 0d;
            m_Variables["IFType"].Value = PhysicsEnums.IFTypes.Auto;
            m_Variables["LOMode"].Value = PhysicsEnums.LOMode.Default;
            m_Variables["MechAttenuation"].Value = 0d;
            m_Variables["PreFilterBW"].Value = 10e6;
            m_Variables["PreFilterEnable"].Value = PhysicsEnums.PreFilterEnable.Auto;
            m_Variables["RFGain"].Value = 3d;
            m_Variables["RecycleData"].Value = PhysicsEnums.OffLowMedHigh.Low;
            m_Variables["TimeCorrections"].Value = MiscEnums.OffOnAuto.On;
            m_Variables["TriggerDelay"].Value = 0d;
            m_Variables["TriggerDelayState"].Value = false;
            m_Variables["TriggerDelayPoints"].Value = 0;
            m_Variables["TriggerHoldoff"].Value = 0d;
            m_Variables["TriggerLevel"].Value = 0d;
            m_Variables["TriggerSlope"].Value = PhysicsEnums.TriggerSlope.Positive;
            m_Variables["TriggerSource"].Value = PhysicsEnums.TriggerSource.Free;
            m_Variables["TriggerTimeout"].Value = 0d;
            m_Variables["PreSelectorOffset"].Value = 0d;
            m_Variables["PreAmpMode"].Value = PhysicsEnums.PreAmpMode.Off;
            m_Variables["VideoDecimation"].Value = 1;
            m_Variables["AutoTriggerTime"].Value = 1e-6;
            m_Variables["AutoTrigger"].Value = false;

            m_IQAcqHandler.DataSourceLocation = (string)m_Variables["DataSourceLocation"].Value;
            m_IQAcqHandler.DataSourceLocationType = (PhysicsEnums.LocationType)m_Variables["DataSourceLocationType"].Value;
            m_IQAcqHandler.DataSourceSimulationType = (PhysicsEnums.SimulationType)m_Variables["DataSourceSimulationType"].Value;
        }

        /// <summary>
        /// This method is used to resize any data arrays that are resized based 
        /// on acquisition points. Must be called before fetching waveform. 
        /// </summary>
        public override void PrepareResources()
        {
            // Only the lengths are reset; the capacity reserved in OnAllocateArraySegments is
            // kept.
            m_acqData.Resize(0);
            m_magSqrData.Resize(0);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Keeps IFBW consistent between m_Variables and the handler: if the handler reports an
        /// actual IF bandwidth of 0, the variable's value (1.3e6 by default) is pushed to the
        /// handler; otherwise the actual value replaces the variable.
        /// </summary>
        private void UpdatePredictSettingsVariables()
        {
            if (0 == m_IQAcqHandler.ActualIFBw)
                // NOTE: Could not predict IF BW so initialize to reasonable values
            {
                m_IQAcqHandler.IFBW = (double)m_Variables["IFBW"].Value;
            }
            else
            {
                m_Variables["IFBW"].Value = m_IQAcqHandler.ActualIFBw;
            }
        }

        /// <summary>
        /// All post-acquisition work, including moving on to the next carrier, is done in
        /// ProcessResults.
        /// </summary>
        protected override void ExecutePostAcqProcess()
        {
            ProcessResults();
        }

        /// <summary>
        /// Copies 2 × ActualAcquisitionPoints floats from the handler into m_acqData, scaling each
        /// by FILTER_OFFSET unless RrcFilterIsUsed is set. On abort or a non-positive point count
        /// it returns early and leaves m_acqData untouched; ProcessResults then detects this
        /// through the length.
        /// </summary>
        private void CopyExactIqDataPoints()
        {
            if (m_Aborted)
            {
                return;
            }

            if (0 >= m_IQAcqHandler.ActualAcquisitionPoints)
            {
                return;
            }

            m_acqData.Resize(2 * m_IQAcqHandler.ActualAcquisitionPoints);

            if ((bool)m_Variables[NameStrings.RrcFilterIsUsed].Value)
            {
                for (int i = 0; i < m_acqData.Length; i++)
                {
                    m_acqData[i] = m_IQAcqHandler.DataFloat[i];
                }
            }
            else
            {
                for (int i = 0; i < m_acqData.Length; i++)
                {
                    m_acqData[i] = m_IQAcqHandler.DataFloat[i] * FILTER_OFFSET;
                }
            }
        }

        /// <summary>
        /// Handles one carrier's acquisition. It publishes the handler's actual settings, copies
        /// the data and detects the slot, then either retunes and starts the next acquisition or,
        /// after the last carrier, resets the index and raises IQCompleted. Any early return leaves
        /// m_carrierIndex unchanged.
        /// </summary>
        private void ProcessResults()
        {
            if (m_Aborted)
            {
                return;
            }
            if (m_IQAcqHandler == null)
            {
                return;
            }
            if (m_IQAcqHandler.DataFloat == null)
            {
                return;
            }

            // Actual settings are published before the copy, so they are updated even when the
            // copy yields no samples.
            m_Variables["ErrorsAndWarnings"].Value = m_IQAcqHandler.ErrorsAndWarnings;
            m_Variables["ActualIFBW"].Value = m_IQAcqHandler.IFBW;
            m_Variables["ActualAcqTime"].Value = m_IQAcqHandler.AcquisitionTime;
            m_Variables["ActualAcquisitionPoints"].Value = m_IQAcqHandler.ActualAcquisitionPoints;
            m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;

            CopyExactIqDataPoints();
            // A zero length means no samples were copied, so detection is skipped and the carrier
            // index does not advance.
            if ((m_acqData.Length == 0) || m_Aborted)
            {
                return;
            }

            DetectSlot(); // Detect the TD-SCDMA Slot and store active slot state and power to mac variables.

            // A changed point count is only traced, and processing goes on with the actual count.
            if (m_IQAcqHandler.AcquisitionPoints != m_IQAcqHandler.ActualAcquisitionPoints)
            {
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceWarning, "AcquisitionPoints is changed", "MacAclrTdscdmaIq");
            }

            // Example with CarrierNum 3: after carrier 0 the index becomes 1 and the handler is
            // retuned to CenterFrequencies[1]; after carrier 2 the index reaches 3, wraps to 0,
            // and IQCompleted fires.
            m_carrierIndex += 1;
            if (m_carrierIndex < CarrierNum)
            {
                m_IQAcqHandler.CenterFrequency = CenterFrequencies[m_carrierIndex];
                // Starts the next acquisition from within post-processing, so one run measures
                // every carrier in turn.
                base.ExecuteTask();
            }
            else
            {
                m_carrierIndex = 0;
                if (!m_Aborted)
                {
                    // Raised once per full carrier sequence, with null event args.
                    EventHelper.SafeInvokeEvent(IQCompleted, this, null);
                }
            }
        }

        /// <summary>
        /// Decides whether the current carrier's analysis slot holds a burst and records the result
        /// at m_carrierIndex. The peak of the magnitude-squared trace, in dBm, is first compared
        /// with NoiseFloor. Otherwise the peak selects the search threshold, the slot tables and
        /// trigger source set the expected start and width windows, and BurstSearchMop searches. A
        /// found burst is kept only if it fits those windows, and its power is the mean magnitude
        /// squared over the burst, in dBm.
        /// </summary>
        private void DetectSlot()
        {
            // A factor of 1 keeps every IQ pair, so the trace has one value per acquired point.
            ConvertToMagSqr(m_acqData, ref m_magSqrData, 1);
            double sampleInterval = m_IQAcqHandler.SampleInterval;
            int nn = m_magSqrData.Length;

            if (nn == 0)
            {
                return;
            }
            double senseTraceMax = 0;
            for (int i = 0; i < nn; i++)
            {
                if (senseTraceMax < m_magSqrData[i])
                {
                    senseTraceMax = m_magSqrData[i];
                }
            }
            senseTraceMax = m_slopeMop.magSqTodBm(senseTraceMax, LIMIT_LEVEL);

            // A peak below the noise floor marks this carrier inactive with a power of -999
            // before returning.
            if (senseTraceMax < NoiseFloor)
            {
                SlotActiveState[m_carrierIndex] = false;
                SlotPower[m_carrierIndex] = -999;
                return;
            }
            // Peaks at or below -20 dBm use an absolute level of -48; stronger peaks use the
            // DBDownMax mode with Level -30.
            if (senseTraceMax <= -20.0)
            {
                m_burstSearchMop.TrigType = BurstSearchMop.TrigTypeEnum.Absolute;
                m_burstSearchMop.AbsLevel = -48.0;
            }
            else
            {
                m_burstSearchMop.TrigType = BurstSearchMop.TrigTypeEnum.DBDownMax;
                m_burstSearchMop.Level = -30.0;
            }

            // Defaults for this pass: any path below that does not accept a burst leaves the power
            // at -999.
            SlotActiveState[m_carrierIndex] = false;
            SlotPower[m_carrierIndex] = -999;

            // Sample index of the trigger point in the trace; for example, with a 1 µs sample
            // interval, 0.00005 / 0.000001 gives 50.
            int expectedSearchStartSample = System.Convert.ToInt32(-PRE_TRIGGER_DELAY / sampleInterval);
            int expectedBurstStartSample, expectedBurstStartMinSample, expectedBurstStartMaxSample;
            double burstWidthMin, burstWidthMax;
            if ((PhysicsEnums.TriggerSource)m_Variables["TriggerSource"].Value == PhysicsEnums.TriggerSource.RFBurst)
                // NOTE: In RF-Burst trigger mode, don't have to search from predicted burst start.
            {
                expectedBurstStartSample = expectedSearchStartSample; // assume the start of search start as start of burst 
                // The start window is ±0.0000125 s in samples; at 1 µs that is 12.5, which
                // Convert.ToInt32 rounds to even (12), so a start of 50 gives a window from 38 to
                // 62.
                expectedBurstStartMinSample = expectedBurstStartSample - System.Convert.ToInt32(0.0000125 / sampleInterval);
                expectedBurstStartMaxSample = expectedBurstStartSample + System.Convert.ToInt32(0.0000125 / sampleInterval);
                burstWidthMin = m_slotWidth[AnalysisTimeSlot] - 0.0000125;
                burstWidthMax = m_slotWidth[AnalysisTimeSlot] + 0.0000125;
                m_burstSearchMop.Offset = 0;
            }
            else
            {
                // Without an RF-burst trigger, the burst is expected at the slot's start time
                // after the trigger: for slot 1 at 1 µs, 50 + 700 = 750, with a start window of
                // 738 to 762 and a width window of 0.0000375 to 0.0000625 s.
                expectedBurstStartSample = expectedSearchStartSample + System.Convert.ToInt32(m_slotStartTime[AnalysisTimeSlot] / sampleInterval);
                expectedBurstStartMinSample = expectedBurstStartSample - System.Convert.ToInt32(0.0000125 / sampleInterval);
                expectedBurstStartMaxSample = expectedBurstStartSample + System.Convert.ToInt32(0.0000125 / sampleInterval);
                burstWidthMin = m_slotWidth[AnalysisTimeSlot] - 0.0000125;
                burstWidthMax = m_slotWidth[AnalysisTimeSlot] + 0.0000125;
                // Tells the search where the expected burst begins; in RFBurst mode it stays 0.
                m_burstSearchMop.Offset = expectedBurstStartSample;
            }
            m_burstSearchMop.MinOn = burstWidthMin;
            m_burstSearchMop.MaxOn = burstWidthMax;
            m_burstSearchMop.NoiseFloor = NoiseFloor;

            // Results come back in R_error, R_start (a sample index) and R_width (a sample count).
            m_burstSearchMop.operateTDSCDMA(m_magSqrData, m_IQAcqHandler.AcquisitionTime);

            if (m_burstSearchMop.R_error == 0)  // Have valid burst.
            {
                bool checkBurstStartTime = true;
                if ((PhysicsEnums.TriggerSource)m_Variables["TriggerSource"].Value == PhysicsEnums.TriggerSource.RFBurst)
                {
                    // NOTE: In RF-Burst trigger mode, don't have to search from predicted burst start.
                    if ((m_burstSearchMop.R_width * sampleInterval <= burstWidthMin)
                        || (m_burstSearchMop.R_width * sampleInterval >= burstWidthMax))
                    {
                        checkBurstStartTime = false;
                    }
                }
                else
                {
                    // The bounds are strict: a width or start lying exactly on a window edge is
                    // rejected.
                    if ((m_burstSearchMop.R_width * sampleInterval <= burstWidthMin)
                        || (m_burstSearchMop.R_width * sampleInterval >= burstWidthMax)
                        || (m_burstSearchMop.R_start <= expectedBurstStartMinSample)
                        || (m_burstSearchMop.R_start >= expectedBurstStartMaxSample))
                    {
                        checkBurstStartTime = false;
                    }
                }

                if (!checkBurstStartTime) // burst position is too far distant from predicted position. no active slot detected.
                {
                    SlotActiveState[m_carrierIndex] = false;
                    return;
                }
                else  // burst position is very close to pre-determined position. active slot detected.
                {
                    // Mean over R_width samples starting at R_start, converted with the same
                    // LIMIT_LEVEL used for the peak.
                    double sum = 0;
                    for (int i = 0; i < m_burstSearchMop.R_width; i++)
                    {
                        sum = sum + m_magSqrData[m_burstSearchMop.R_start + i];
                    }
                    double power = m_slopeMop.magSqTodBm(sum / m_burstSearchMop.R_width, LIMIT_LEVEL);
                    SlotActiveState[m_carrierIndex] = true;
                    SlotPower[m_carrierIndex] = power;
                }
            }
            else // no valid burst in analysis search region. 
            {
                SlotActiveState[m_carrierIndex] = false;
            }
        }

        /// <summary>
        /// Computes I² + Q² for each IQ pair of an interleaved trace, keeping every factor-th pair;
        /// for example, factor 2 on 8 floats gives 2 values, from the pairs at floats 0 and 4. A
        /// trailing odd float is ignored, and magSqrTrace is resized to the output length.
        /// </summary>
        private static void ConvertToMagSqr(ArraySegmentEx<float> iqTrace, ref ArraySegmentEx<float> magSqrTrace, int factor)
        {
            if (factor != 1)
            {
                int len = System.Convert.ToInt32(iqTrace.Length / (2 * factor));
                magSqrTrace.Resize(len);
                for (int n = 0; n < len; ++n)
                {
                    magSqrTrace[n] = iqTrace[2 * factor * n] * iqTrace[2 * factor * n] + iqTrace[2 * factor * n + 1] * iqTrace[2 * factor * n + 1];
                }
            }
            else
            {
                int len = iqTrace.Length / 2;
                magSqrTrace.Resize(len);
                for (int n = 0; n < len; ++n)
                {
                    magSqrTrace[n] = iqTrace[2 * n] * iqTrace[2 * n] + iqTrace[2 * n + 1] * iqTrace[2 * n + 1];
                }
            }
        }
        #endregion

        #region UI Variables
        /// <summary>
        /// Number of carriers measured in one run; ProcessResults compares m_carrierIndex against
        /// it.
        /// </summary>
        public int CarrierNum
        {
            get
            {
                return (int)m_Variables[NameStrings.CarrierNum].Value;
            }
            set
            {
                m_Variables[NameStrings.CarrierNum].Value = value;
            }
        }
        public double[] CenterFrequencies
        {
            get
            {
                return (double[])m_Variables[NameStrings.CenterFrequencies].Value;
            }
            set
            {
                m_Variables[NameStrings.CenterFrequencies].Value = value;
            }
        }
        public int AnalysisTimeSlot
        {
            get
            {
                return (int)m_Variables[NameStrings.AnalysisTimeSlotIndex].Value;
            }
            set
            {
                m_Variables[NameStrings.AnalysisTimeSlotIndex].Value = value;
            }
        }
        public double NoiseFloor
        {
            get
            {
                return (double)m_Variables[NameStrings.NoiseFloor].Value;
            }
            set
            {
                m_Variables[NameStrings.NoiseFloor].Value = value;
            }
        }
        /// <summary>
        /// Indexed by carrier; an entry is true only when DetectSlot accepted a burst for that
        /// carrier on the latest pass.
        /// </summary>
        public bool[] SlotActiveState
        {
            get
            {
                return (bool [])m_Variables[NameStrings.SlotActiveState].Value;
            }
            set
            {
                m_Variables[NameStrings.SlotActiveState].Value = value;
            }
        }
        // Detected power of active slots.
        // If a slot is not detected, its power value is meaningless.
        public double[] SlotPower
        {
            get
            {
                return (double[])m_Variables[NameStrings.SlotPower].Value;
            }
            set
            {
                m_Variables[NameStrings.SlotPower].Value = value;
            }
        }

        /// <summary>
        /// Write-only; CopyExactIqDataPoints reads the stored variable to decide whether to scale
        /// the samples.
        /// </summary>
        public bool RrcFilterIsUsed
        {
            set
            {
                m_Variables[NameStrings.RrcFilterIsUsed].Value = value;
            }
        }

        /// <summary>
        /// Read by SetupTask; when true, TriggerDelayUI is added to the pre-trigger delay.
        /// </summary>
        public bool TriggerDelayStateUI
        {
            get
            {
                return (bool)m_Variables[NameStrings.TriggerDelayStateUI].Value;
            }
            set
            {
                m_Variables[NameStrings.TriggerDelayStateUI].Value = value;
            }
        }
        public double TriggerDelayUI
        {
            get
            {
                return (double)m_Variables[NameStrings.TriggerDelayUI].Value;
            }
            set
            {
                m_Variables[NameStrings.TriggerDelayUI].Value = value;
            }
        }
        #endregion
    }
}
