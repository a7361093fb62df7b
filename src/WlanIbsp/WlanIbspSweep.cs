/*
 * Runs a zero-span power measurement channel by channel, with each channel split into narrow bins.
 * SetupTask tunes the instrument and sizes the result arrays. DoPostProcess then runs after each
 * acquisition: on channel 0 the first acquisition captures an RF envelope, and after that each
 * acquisition measures one bin, retunes to the next bin and restarts the sweep through
 * base.ExecuteTask until the channel's bins are done. The counters m_IntegBinNum and m_MaxHoldNum,
 * the envelope flag and the shared trace arrays carry state between those callbacks. When a
 * channel finishes, its band power is stored and Completed is raised, and on the last channel the
 * 10-bin spectrum and the total power are computed as well.
 */
using System;
using System.Collections;
using Agilent.SA.GPSA;
using Agilent.SA.MAC;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.MAC.IbspEnums;
using Agilent.Physics;
using Agilent.Common.MemoryManager;
using Agilent.Common;
using Agilent.SA.Types;
using Agilent.SA.InstInterfaces;
using DetectorMode = Agilent.SA.MAC.PhysicsEnums.DetectorMode;
using PeriodTrigSyncSource = Agilent.SA.MAC.PhysicsEnums.PeriodTrigSyncSource;

namespace Agilent.SA.MAC.WlanIbsp
{
    /// The WlanIbspSweep is responsible for performing the 
    /// setup, data acquisition, and data analysis needed
    /// to calculate the power in each of the bins.
    public class WlanIbspSweep : MacGateSweptMeasBase
    {
        #region Private class members

        /// <summary>
        /// Number of acquisitions combined into each bin before moving to the next one. With the
        /// default of 1, every acquisition advances one bin.
        /// </summary>
        public int MaxHoldNum = 1;
        /// <summary>
        /// Acquisitions taken so far for the current bin. It is reset to 0 when the bin advances,
        /// when a channel completes and in SetupTask.
        /// </summary>
        private int m_MaxHoldNum;

        /// <summary>
        /// Number of bins to measure in the current channel. It is recomputed from ChanBW / RBW in
        /// SetupTask and DoPostProcess, with 9 more on the last channel.
        /// </summary>
        private int IntegBinNum = Constants.SWEEP_POINTS_PER_CHANNEL;
        /// <summary>
        /// Index of the bin being measured within the current channel.
        /// </summary>
        private int m_IntegBinNum;


        private double m_startFrequency = 470.005;

        /// <summary>
        /// Stays true until the envelope acquisition of channel 0 has been processed, and SetupTask
        /// sets it again for each run.
        /// </summary>
        private bool m_RfEnvelopeFlag = true;

        private Object m_lockObj = new Object();

        private double m_RfEnvelopeRbw = 3e6; // Hz
        private double m_gateViewSweepTime = 1.4e-3; // S

        /// <summary>
        /// Holds the linear mean returned by GetAverageBinPower, not a dB value, between the
        /// measuring step and the combining step.
        /// </summary>
        private float m_currentBinPower = 0; // dBm

        /// <summary>
        /// Channel count. It sets the size of BandPowers (one value per channel) and of the trace
        /// arrays (channels times bins).
        /// </summary>
        private int m_totalChannel = 40;
        /// <summary>
        /// Channel being measured. Index 0 also selects the envelope capture and tuning to
        /// TxFrequency in SetupTask.
        /// </summary>
        private int m_indexToExecute = 1;

        private int m_averageNumber = 10;
        private bool m_averageState = true;
        private int MAX_IQ_POINTS;

        private AverageTypeSelection m_averageType = AverageTypeSelection.MaxHold;
        private bool m_gateView = false;
        private int m_averageCount = 0;
        public bool Average_State = false;
        private AverageModeSelection m_averageMode;
        private double m_rbw = 10e3;
        private double m_chanBW = 8e6;

        private string m_resolutionBWType = "Gaussian";
        private DetectorMode m_detectorMode;

        private double[] m_IQV;
        #endregion

        public double StartFrequency
        { 
            // Backed by the StartFrequency entry in the variable table. The bins of channel n are
            // tuned from StartFrequency + n * ChanBW.
            get { return (double) m_Variables["StartFrequency"].Value; }
            set { m_Variables["StartFrequency"].Value = value; }
        }

        public double RfEnvelopeRbw
        {
            get { return m_RfEnvelopeRbw; }
            set { m_RfEnvelopeRbw = value; }
        }

        /// 
        /// The flag for using gate view or normal swept measurement
        /// 
        public bool GateView
        {
            get { return m_gateView; }
            set { m_gateView = value; }
        }

        public double GateViewSweepTime
        {
            // Used in place of SweepTime for the gated channel-0 setup in SetupTask.
            get { return m_gateViewSweepTime; }
            set { m_gateViewSweepTime = value; }
        }

        /// 
        /// The total channel amount to be analyzed
        /// 
        public int TotalChannel
        {
            get { return m_totalChannel; }
            set { m_totalChannel = value; }
        }

        /// 
        /// The index indicate which channel or bin is currently executing
        /// 
        public int IndexToExecute
        {
            get { return m_indexToExecute; }
            set { m_indexToExecute = value; }
        }

        /// 
        /// Average count variables
        /// 
        public int AverageCount
        {
            get { return m_averageCount; }
            set { m_averageCount = value; }
        }

        /// 
        /// Average count for trace averaging.
        /// 
        public int AverageNumber
        {
            get { return m_averageNumber; }
            set { m_averageNumber = value; }
        }

        /// 
        /// Average mode. 
        /// 
        public AverageModeSelection AverageMode
        {
            get { return m_averageMode; }
            set { m_averageMode = value; }
        }
   
        /// 
        /// Average type. 
        /// 
        public AverageTypeSelection AverageType
        {
            get { return m_averageType; }
            set { m_averageType = value; }
        }
   

        /// 
        /// SweepResolutionBW - This is an input parameter to the IO database, it has no physical relation.
        ///
        public double SweepResolutionBW
        {
            // Also sets the bin width: ChanBW / SweepResolutionBW gives the bins per channel,
            // which is 8e6 / 10e3 = 800 with the defaults.
            get { return m_rbw; }
            set { m_rbw = value; }
        }
        public double ChanBW
        {
            // Channel width. Channel n starts at StartFrequency + n * ChanBW.
            get { return m_chanBW; }
            set { m_chanBW = value; }
        }

        public string SweepResolutionBWType
        {
            get { return m_resolutionBWType; }
            set { m_resolutionBWType = value; }
        }
        public DetectorMode SweepDetectorMode
        {
            get { return m_detectorMode; }
            set { m_detectorMode = value; }
        }

        /// 
        /// Impedance - This variable is the impedance of the signal and is
        /// interesting only when comparing I/Q data to power numbers.  
        ///

        public double Impedance
        {
            get { return (double) m_Variables["Impedance"].Value; }
            set { m_Variables["Impedance"].Value = value; }
        }

        /// 
        /// MaxIQPoints - The limit on the number of I/Q points
        ///
        public int MaxIQPoints
        {
            // Set once by GetMaxIQPoints in the constructor, and used as the capacity of the
            // envelope arrays in PrepareResources.
            get { return MAX_IQ_POINTS; }
        }

        /// 
        /// IQDataV - I/Q magnitude data in Volts. 
        ///
        public double[] IQDataV
        {
            get { return m_IQV; }
            set { m_IQV = value; }
        }

        public DetectType DetectType
        {
            get { return (DetectType) m_Variables["DetectType"].Value; }
            set { m_Variables["DetectType"].Value = value; }
        }

        /// 
        /// NoiseBwRatio - The ratio between the Noise Bandwidth and the Resolution Bandwidth. 
        ///
        public double NoiseBwRatio
        {
            get { return (double) m_Variables["NoiseBwRatio"].Value; }
            set { m_Variables["NoiseBwRatio"].Value = value; }
        }

        public double TxFrequency
        {
            get { return (double) m_Variables["TxFrequency"].Value; }
            set { m_Variables["TxFrequency"].Value = value; }
        }

        /// 
        ///  ClearPeakHold - Clear the previous peak hold result if TRUE. 
        ///                  
        public bool ClearPeakHold
        {
            get { return (bool) m_Variables["ClearPeakHold"].Value; }
            set { m_Variables["ClearPeakHold"].Value = value; }
        }

        /// 
        /// StatusBits - A collection of string values that indicates the 
        /// status bits that are set by the measurement
        /// and/or corresponding physical hardware.
        /// 
        public Hashtable StatusBits
        {
            // Read-only here. DoPostProcess replaces this entry with the acquisition handler's
            // status bits after each acquisition.
            get { return (Hashtable) m_Variables["StatusBits"].Value; }
        }

        public double TotalPower
        {
            get { return (double) m_Variables["TotalPower"].Value; }
            set { m_Variables["TotalPower"].Value = value; }
        }

        /// 
        /// MaxRfEnvPower - max envelope power  
        ///
        public double MaxRfEnvPower
        {
            get { return (double) m_Variables["MaxRfEnvPower"].Value; }
            set { m_Variables["MaxRfEnvPower"].Value = value; }
        }

        public ArraySegmentEx<float> IQ_Data_dBm
        {
            get { return (ArraySegmentEx<float>) m_Variables["IQ_Data_dBm"].Value; }
            set { m_Variables["IQ_Data_dBm"].Value = value; }
        }

        public ArraySegmentEx<float> ZeroSpanTrace
        {
            get { return (ArraySegmentEx<float>) m_Variables["ZeroSpanTrace"].Value; }
            set { m_Variables["ZeroSpanTrace"].Value = value; }
        }

        /// 
        /// SpecTraceOut - record the spectrum data points.
        ///
        public ArraySegmentEx<float> SpecTraceOut
        {
            get { return (ArraySegmentEx<float>) m_Variables["SpecTraceOut"].Value; }
            set { m_Variables["SpecTraceOut"].Value = value; }
        }

        public ArraySegmentEx<float> SpecTrace10khz
        {
            get { return (ArraySegmentEx<float>) m_Variables["SpecTrace10khz"].Value; }
            set { m_Variables["SpecTrace10khz"].Value = value; }
        }

        public ArraySegmentEx<float> BandPowers
        {
            get { return (ArraySegmentEx<float>) m_Variables["BandPowers"].Value; }
            set { m_Variables["BandPowers"].Value = value; }
        }

        /// 
        /// Get the max capture points.
        /// 
        private void GetMaxIQPoints()
        {
            // Queries the instrument model name through the service provider. Every branch below
            // assigns the same 2000001, so the model only decides which branch runs.
            ISystemApplication sysApp = InstrumentServiceProvider.GetService<ISystemApplication>();
            if (sysApp.ModelName.Contains("XA"))
            {
                MAX_IQ_POINTS = 2000001;
            }
            else if (sysApp.ModelName.Equals("WiNet Test Set"))
            {
                MAX_IQ_POINTS = 2000001;
            }
            else
            {
                MAX_IQ_POINTS = 2000001;
            }
        }

        /// 
        /// Constructor initializes the max capture points.
        /// 
        public WlanIbspSweep()
        {
            // Runs the model lookup at construction, so MaxIQPoints is set before PrepareResources
            // allocates with it.
            GetMaxIQPoints();
        } // WlanIbspSweep

        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);

            // The segment objects are created after the base initialization and stored in the
            // variable table, and PrepareResources later allocates their storage.
            IQ_Data_dBm = new ArraySegmentEx<float>();
            ZeroSpanTrace = new ArraySegmentEx<float>();
            SpecTraceOut = new ArraySegmentEx<float>();
            SpecTrace10khz = new ArraySegmentEx<float>();
            BandPowers = new ArraySegmentEx<float>();

        } // Initialize

        /// 
        /// Define all the variables in the m_Variables hashtable used by the
        /// MAC.
        /// 
        protected override void ConstructVariables()
        {
            base.ConstructVariables();

            // Adds each key that this class's properties read, with its starting value. TotalPower
            // and MaxRfEnvPower hold -999 until measured.
            m_Variables.Add("Impedance", 50.0);
            m_Variables.Add("TxFrequency", 6.3e8);
            m_Variables.Add("StartFrequency", 4.70005e8);
            m_Variables.Add("ClearPeakHold", true);
            m_Variables.Add("BandPowers", null);
            m_Variables.Add("TotalPower", -999.0);
            m_Variables.Add("MaxRfEnvPower", -999.0);
            m_Variables.Add("OutputBinPower",-999.0);
            
            // The trace entries start as null and are filled with segment objects by Initialize.
            m_Variables.Add("IQ_Data_dBm", null);
            m_Variables.Add("ZeroSpanTrace", null);
            m_Variables.Add("SpecTraceOut", null);
            m_Variables.Add("SpecTrace10khz", null);

            m_Variables.Add("DetectType", DetectType.Average);
            m_Variables.Add("StatusBits", null);
            
            m_Variables.Add("ErrorStatus", ErrorStatus.NoError);
        } // ConstructVariables

        protected override void AbortTask()
        {
            base.AbortTask();
        } // AbortTask

        protected override void SetupTask()
        {
            base.SetupTask();

            // Video bandwidth averaging is forced to logarithmic, with auto turned off, on every
            // setup.
            m_AcqHandler.VbwAvgTypeAuto = false;
            m_AcqHandler.VbwAvgType = Agilent.SA.GPSA.AverageType.Logarithmic;
        
            if (m_gateView && m_indexToExecute == 0) //Gate View, this does not add on the basic gate delay setting.
            {
                SetPhysicsParams();

                // Gated capture for channel 0: the gate source, level and polarity are reused as
                // the trigger of a zero-span sweep lasting GateViewSweepTime, with trigger delay
                // cleared and the gate itself switched off.
                m_AcqHandler.SweepTime = m_gateViewSweepTime;
                m_AcqHandler.Span = 0;

                m_AcqHandler.TriggerType = ConvertGateSourceToTriggerType(GateSource);
                m_AcqHandler.TriggerLevel = GateLevel;
                m_AcqHandler.TriggerSlope = ConvertGatePolarityToTriggerSlope(GatePolarity);
                m_AcqHandler.TriggerDelayState = false;
                m_AcqHandler.TriggerDelay = 0;
                m_AcqHandler.TriggerHoldoffMode = TriggerHoldoffMode;
                m_AcqHandler.TriggerHoldoff = TriggerHoldoff;
                m_AcqHandler.AutoTrigger = true;
                m_AcqHandler.AutoTriggerTime = 1.0;
                m_AcqHandler.FrameTriggerPeriod = FrameTriggerPeriod;
                m_AcqHandler.FrameTriggerSync = FrameTriggerSyncSource;
                m_AcqHandler.FrameTrigOffsetOnce = FrameTriggerOffsetOnce;
                m_AcqHandler.RFBurstTriggerBandwidth = RFBurstTriggerBandwidth;
                m_AcqHandler.RfBurstTriggerLevelType = RFBurstTriggerLevelType;
                m_AcqHandler.VideoBW = 30000;
                m_AcqHandler.GateState = false;
            }
            else
            {
                PhysicsNormalSetting();  //Normal
            }
            
            // Each setup resets the per-channel state, so DoPostProcess starts at bin 0 and, on
            // channel 0, with the envelope capture.
            m_RfEnvelopeFlag = true;
            m_IntegBinNum = 0;
            m_MaxHoldNum = 0;

            // This setting must be after the PhysicsNormalSetting, otherwise it will not start the trigger.
            m_AcqHandler.CenterFrequency = m_indexToExecute == 0 ? TxFrequency : StartFrequency + ChanBW * m_indexToExecute;

            m_AcqHandler.ADCDither = true;

            // Applies all the handler settings above in one call, including the centre frequency
            // set just before it.
            m_AcqHandler.Setup();

            // Bins per channel: 8e6 / 10e3 = 800 with the defaults, and the cast drops any
            // fraction.
            IntegBinNum = (int)(m_chanBW / m_rbw);
            if (null != SpecTraceOut)
            {
                // Resized only when the count differs, then refilled on every setup. With 40
                // channels of 800 bins this gives 32000 points.
                if (SpecTraceOut.Count != m_totalChannel * IntegBinNum)
                {
                    SpecTraceOut.Resize(((int)(m_totalChannel * IntegBinNum)));
                }

                for (int i = 0; i < SpecTraceOut.Length; i++)
                {
                    // Every point starts at the same tiny value before any bin is measured.
                    SpecTraceOut[i] = 1e-22f;
                }
            }

            if (null != SpecTrace10khz)
            {
                // Nine points beyond channels times bins (32009 with the defaults) let the 10-bin
                // window in CalculatePowers produce one output for each of the 32000 SpecTraceOut
                // points.
                if (SpecTrace10khz.Count != m_totalChannel * IntegBinNum + 9)  // IntegBinNum * m_totalChannel + 9
                {
                    SpecTrace10khz.Resize(((int)(m_totalChannel * IntegBinNum + 9)));
                }

                for (int i = 0; i < SpecTrace10khz.Length; i++)
                {
                    // A tiny positive floor keeps the bin sums in GetBandPowerResults above zero,
                    // so their log10 stays finite.
                    SpecTrace10khz[i] = 1e-22f;
                }
            }

            if (null != BandPowers)
            {
                if (BandPowers.Count != m_totalChannel)
                {
                    BandPowers.Resize(m_totalChannel);
                }

                for (int i = 0; i < BandPowers.Count; i++)
                {
                    // -999 marks a channel whose band power has not yet been set.
                    BandPowers[i] = -999;
                }
            }
            
            m_AcqHandler.StatusBits.Clear();

            return;
        } // SetupTask

        /// 
        /// normal measruement physics setting.
        /// 
        void PhysicsNormalSetting()
        {
            // Setup the physics sweep time parameters
            m_AcqHandler.SweepTime = SweepTime;
            // Zero span: each acquisition is a time trace taken at a single centre frequency.
            m_AcqHandler.Span = 0;

            // Setup the physics trigger parameters
            m_AcqHandler.TriggerType = ConvertedTriggerSource(TriggerSource);
            m_AcqHandler.TriggerLevel = TriggerLevel;
            m_AcqHandler.TriggerSlope = TriggerSlope;
            m_AcqHandler.TriggerDelayState = TriggerDelayState;
            m_AcqHandler.TriggerDelay = TriggerDelay;
            m_AcqHandler.TriggerHoldoffMode = TriggerHoldoffMode;
            m_AcqHandler.TriggerHoldoff = TriggerHoldoff;
            // Read straight from the variable table entry rather than through a property.
            m_AcqHandler.AutoTrigger = (bool) m_Variables["AutoTrigger"].Value;
            m_AcqHandler.AutoTriggerTime = 1.0;
            m_AcqHandler.FrameTriggerPeriod = FrameTriggerPeriod;
            m_AcqHandler.FrameTriggerSync = FrameTriggerSyncSource;
            m_AcqHandler.FrameTrigOffsetOnce = FrameTriggerOffsetOnce;
            m_AcqHandler.RFBurstTriggerBandwidth = RFBurstTriggerBandwidth;
            m_AcqHandler.RfBurstTriggerLevelType = RFBurstTriggerLevelType;
            m_AcqHandler.VideoBW = VideoBW;
            m_AcqHandler.GateState = GateState;

            if (NeedSyncTrace)
            {
                // Comes after the frame trigger sync assignment above, so when a sync trace is
                // needed the configured sync source is overridden with None.
                m_AcqHandler.FrameTriggerSync = PeriodTrigSyncSource.None;
            }
        } // PhysicsNormalSetting

        /// 
        /// Convert the GatePolarity to the Physics TriggerSlope type.
        /// 
        /// Physics trigger slope value.
        static Agilent.SA.MAC.PhysicsEnums.TriggerSlope ConvertGatePolarityToTriggerSlope(Agilent.SA.MAC.PhysicsEnums.GatePolarity gatePolarity)
        {
            // Any polarity other than Negative maps to a positive slope.
            switch (gatePolarity)
            {
                case Agilent.SA.MAC.PhysicsEnums.GatePolarity.Positive:
                    return Agilent.SA.MAC.PhysicsEnums.TriggerSlope.Positive;
                case Agilent.SA.MAC.PhysicsEnums.GatePolarity.Negative:
                    return Agilent.SA.MAC.PhysicsEnums.TriggerSlope.Negative;
                default:
                    return Agilent.SA.MAC.PhysicsEnums.TriggerSlope.Positive;
            }
        } // ConvertGatePolarityToTriggerSlope

        /// 
        /// Type conversions from gate source to actual type.
        static Agilent.SA.Types.TriggerSource ConvertGateSourceToTriggerType(Agilent.SA.MAC.PhysicsEnums.GateSource gateSource)
        {
            // A gate source with no matching case falls back to the Auto trigger source.
            switch (gateSource)
            {
                case Agilent.SA.MAC.PhysicsEnums.GateSource.ExtFront:
                    return Agilent.SA.Types.TriggerSource.ExternalFront;
                case Agilent.SA.MAC.PhysicsEnums.GateSource.ExtRear:
                    return Agilent.SA.Types.TriggerSource.ExternalRear;
                case Agilent.SA.MAC.PhysicsEnums.GateSource.Line:
                    return Agilent.SA.Types.TriggerSource.Line;
                case Agilent.SA.MAC.PhysicsEnums.GateSource.Period:
                    return Agilent.SA.Types.TriggerSource.Period;
                case Agilent.SA.MAC.PhysicsEnums.GateSource.RFBurst:
                    return Agilent.SA.Types.TriggerSource.Rfburst;
                case Agilent.SA.MAC.PhysicsEnums.GateSource.Video:
                    return Agilent.SA.Types.TriggerSource.Video;
                default:
                    return Agilent.SA.Types.TriggerSource.Auto;
            }
        } // ConvertGateSourceToTriggerType

        /// <summary>
        /// Nothing is done with partial data; all processing happens in DoPostProcess.
        /// </summary>
        protected override void DoPartialDataProcess()
        {
        } // DoPartialDataProcess

        /// 
        /// Process the data of one acquisition and start the next one until
        /// all bins of the current channel are measured.
        /// 
        protected override void DoPostProcess()
        {
            // On abort the counters are set to their targets, leaving the bin loop in its finished
            // state, and no further acquisition is started.
            if (m_Aborted)
            {
                m_IntegBinNum = IntegBinNum;
                m_MaxHoldNum = MaxHoldNum;
                return;
            }

            // A callback without data does nothing and starts no new acquisition.
            if (m_AcqHandler.Data == null)
            {
                return;
            }

            // Copied before any branch, so the bits from every acquisition reach the variable
            // table.
            m_Variables["StatusBits"].Value = m_AcqHandler.Variables["StatusBits"].Value;

            // The first acquisition of the first channel captures the RF envelope.
            if (m_indexToExecute == 0 && m_RfEnvelopeFlag)
            {
                // Clearing the flag first sends the next callback for channel 0 down the bin path.
                m_RfEnvelopeFlag = false;
                m_IntegBinNum = 0;
                m_MaxHoldNum = 0;

                GetRfEnvelope();
                IQ_Data_dBm.CopyTo(ZeroSpanTrace);
                m_currentBinPower = GetAverageBinPower();
                // GetAverageBinPower converts with 10^((x-10)/10), so 10*log10(p)+10 reverses it:
                // a trace flat at -20 gives 10^-3, which converts back to -20.
                MaxRfEnvPower = 10 * System.Math.Log10(m_currentBinPower) + 10;

                // The envelope used the gated or normal setup from SetupTask. From here the normal
                // trigger settings and the sweep RBW, RBW type and detector are applied for the
                // bin acquisitions.
                PhysicsNormalSetting();
                // Bin centre = start + channel * ChanBW + bin * RBW; e.g. channel 2, bin 5 at 10
                // kHz is 470.005e6 + 16e6 + 50e3 Hz.
                m_AcqHandler.CenterFrequency = StartFrequency + ChanBW * m_indexToExecute + ResolutionBW * m_IntegBinNum;
                m_AcqHandler.ResolutionBW = SweepResolutionBW;
                m_AcqHandler.ResolutionBWType = SweepResolutionBWType;
                m_AcqHandler.DetectorMode = SweepDetectorMode;
                m_AcqHandler.Setup();
                // Restarting the sweep means this callback runs again, this time with the first
                // bin's data.
                base.ExecuteTask();
                return;
            }

            // The last channel measures 9 more bins, 809 with the defaults, filling the extra
            // points of SpecTrace10khz: channel 39, bin 808 lands at 39*800+808 = 32008, the last
            // index.
            int binsPerChannel = (int)(m_chanBW / m_rbw);
            if (m_indexToExecute == m_totalChannel - 1)
            {
                IntegBinNum = binsPerChannel + 9;
            }
            else
            {
                IntegBinNum = binsPerChannel;
            }

            // The channel is not finished while the bin index is below its target. When they are
            // equal, control falls to the band power branch.
            if (m_IntegBinNum < IntegBinNum)
            {
                if (m_MaxHoldNum < MaxHoldNum)
                {
                    m_currentBinPower = GetAverageBinPower();
                    // With 800 bins per channel, channel 2, bin 5 writes index 1605.
                    // AverageMaxBinPower merges the new power with the value already stored there.
                    SpecTrace10khz[m_indexToExecute * binsPerChannel + m_IntegBinNum] = AverageMaxBinPower(SpecTrace10khz);
                    m_MaxHoldNum++;

                    // Until MaxHoldNum acquisitions have been taken, the same bin is measured
                    // again without retuning.
                    if (m_MaxHoldNum != MaxHoldNum)
                    {
                        base.ExecuteTask();
                        return;
                    }

                    // Move on to the next bin.
                    m_IntegBinNum++;
                    m_MaxHoldNum = 0;
                    // The bin index is incremented before this line, so the new centre frequency
                    // is one RBW higher, and the sweep then restarts.
                    m_AcqHandler.CenterFrequency = StartFrequency + ChanBW * m_indexToExecute + ResolutionBW * m_IntegBinNum;
                    m_AcqHandler.Setup();
                    base.ExecuteTask();
                }
            }
            else
            {
                // All bins are done: the channel's band power is stored and the counters are
                // reset, so a later run of this channel starts again at bin 0.
                GetBandPowerResults();
                m_IntegBinNum = 0;
                m_MaxHoldNum = 0;

                if (m_indexToExecute == m_totalChannel - 1)
                {
                    // Only the last channel triggers the spectrum and total power calculation,
                    // which reads the values stored for every channel.
                    CalculatePowers();
                }

                if (!m_Aborted)
                {
                    // Completed is raised once for each finished channel.
                    SafeInvokeCompletedEvent(this, EventArgs.Empty);
                }
            }
        } // DoPostProcess

        /// 
        /// Sum each run of 10 bins into the spectrum trace and calculate the total power.
        /// 
        private void CalculatePowers()
        {
            // Sliding sum: SpecTraceOut[i] is the sum of SpecTrace10khz[i] through [i+9]. With
            // 32009 inputs the loop yields 32000 outputs, so the window never runs past the end.
            for (int i = 0; i < SpecTrace10khz.Length - 9; i++)
            {
                float binSum = 0;
                for (int j = 0; j < 10; j++)
                {
                    binSum += SpecTrace10khz[i + j];
                }
                SpecTraceOut[i] = binSum;
            }

            if (null != BandPowers)
            {
                double powerSum = 0;
                for (int i = 0; i < BandPowers.Length; i++)
                {
                    // Each band power goes back to linear with the same offset. Two bands at 0 dBm
                    // give 0.1 + 0.1 = 0.2, and 10*log10(0.2)+10 is about 3.01 dBm. Channels still
                    // at -999 add a negligible amount.
                    powerSum += System.Math.Pow(10, (BandPowers[i] - 10) / 10);
                }
                TotalPower = 10 * System.Math.Log10(powerSum) + 10;
            }
            else
            {
                TotalPower = -999;
            }
        } // CalculatePowers

        /// 
        /// Calculate the band power of the current channel.
        /// 
        private void GetBandPowerResults()
        {
            double bandPower = 0;
            int binsPerChannel = (int)(ChanBW / m_rbw);
            // Sums the linear values of only this channel's first binsPerChannel points, so the 9
            // extra bins of the last channel are left out of its band power.
            for (int i = 0; i < binsPerChannel; i++)
            {
                bandPower += SpecTrace10khz[m_indexToExecute * binsPerChannel + i];
            }

            // Converts the linear sum back to dB with the same +10 offset used everywhere in this
            // class.
            bandPower = 10 * System.Math.Log10(bandPower) + 10;
            BandPowers[m_indexToExecute] = (float)bandPower;
        } // GetBandPowerResults

        /// 
        /// Copy the acquired trace into the RF envelope data.
        /// 
        private void GetRfEnvelope()
        {
            int dataAmount = m_AcqHandler.DataAmount;
            // Resizes only when the point count changes, then narrows each double value to float.
            if (IQ_Data_dBm.Count != dataAmount)
            {
                IQ_Data_dBm.Resize(dataAmount);
            }

            for (int i = 0; i < dataAmount; i++)
            {
                IQ_Data_dBm[i] = (float)m_AcqHandler.Data[i];
            }
        } // GetRfEnvelope

        /// 
        /// Average linear power of the acquired trace.
        /// 
        private float GetAverageBinPower()
        {
            int dataAmount = m_AcqHandler.DataAmount;
            double powerSum = 0;
            double averagePower = 0;

            for (int i = 0; i < dataAmount; i++)
            {
                // Each trace value is read as dB and made linear as 10^((x-10)/10): a point of 10
                // gives 1, and a point of 0 gives 0.1.
                powerSum += System.Math.Pow(10, (m_AcqHandler.Data[i] - 10.0) / 10.0);
            }

            // With no points the result stays 0, which avoids dividing by zero.
            if (dataAmount != 0)
            {
                averagePower = powerSum / dataAmount;
            }

            return (float)averagePower;
        } // GetAverageBinPower

        /// 
        /// Combine the current bin power with the stored one by the average type.
        /// 
        private float AverageMaxBinPower(ArraySegmentEx<float> magSqrTrace)
        {
            // m_averageCount is the 1-based number of the current acquisition in this bin, so the
            // first acquisition gives 1.
            m_averageCount = m_MaxHoldNum + 1;
            float binPower;

            // When averaging is off, or the type equals the enum's zero value, the new value
            // simply replaces the stored one.
            if (!m_averageState || m_averageType == 0)
            {
                binPower = m_currentBinPower;
            }
            else
            {
                // Reads the same index the caller writes to, so this bin's stored value is
                // combined with the new one.
                binPower = magSqrTrace[m_indexToExecute * (int)(m_chanBW / m_rbw) + m_IntegBinNum];

                if (m_averageType == AverageTypeSelection.Average)
                {
                    // Running mean: on the third acquisition, with 2 stored and 5 new, ((3-1)*2 +
                    // 5)/3 = 3.
                    binPower = ((m_averageCount - 1) * binPower + m_currentBinPower) / m_averageCount;
                }
                else if (m_averageType == AverageTypeSelection.MaxHold)
                {
                    if (m_averageCount == 1)
                    {
                        // On the first acquisition the stored value is still the SetupTask fill,
                        // so it is replaced by the lowest float and the new value always wins.
                        binPower = float.MinValue;
                    }
                    binPower = System.Math.Max(binPower, m_currentBinPower);
                }
                else if (m_averageType == AverageTypeSelection.MinHold)
                {
                    if (m_averageCount == 1)
                    {
                        // Same as the max-hold case: on the first acquisition the stored fill is
                        // replaced by the highest float, so the new value wins.
                        binPower = float.MaxValue;
                    }
                    binPower = System.Math.Min(binPower, m_currentBinPower);
                }
                else
                {
                    binPower = m_currentBinPower;
                }
            }

            return binPower;
        } // AverageMaxBinPower

        public override void PrepareResources()
        {
            base.PrepareResources();

            ArrayManager<float> arrayManager = this.GetArrayManager<float>();

            // Allocates full capacity into the segment objects created by Initialize, then resizes
            // each to 0, so every array starts empty until SetupTask sizes it for a run.
            arrayManager.AllocSegment(IQ_Data_dBm, MAX_IQ_POINTS);
            IQ_Data_dBm.Resize(0);

            arrayManager.AllocSegment(ZeroSpanTrace, MAX_IQ_POINTS);
            ZeroSpanTrace.Resize(0);

            // Capacity is 40 channels times 800 points, which is 32000. SpecTrace10khz adds the 9
            // extra points for 32009, and BandPowers holds one value per channel.
            arrayManager.AllocSegment(SpecTraceOut, Constants.MAX_CHANNEL_NUM * Constants.SWEEP_POINTS_PER_CHANNEL);
            SpecTraceOut.Resize(0);

            arrayManager.AllocSegment(SpecTrace10khz, Constants.MAX_CHANNEL_NUM * Constants.SWEEP_POINTS_PER_CHANNEL + Constants.EXTRA_SWEEP_POINTS);
            SpecTrace10khz.Resize(0);

            arrayManager.AllocSegment(BandPowers, Constants.MAX_CHANNEL_NUM);
            BandPowers.Resize(0);
        } // PrepareResources
    } // WlanIbspSweep

    #region Constants

        // This class contains constants that defines various parameters
        // relating to WlanIbSpur.
        public class Constants
        {
            /// <summary>
            /// MAX_CHANNEL_NUM and SWEEP_POINTS_PER_CHANNEL set the array capacities in
            /// PrepareResources, which must cover TotalChannel and ChanBW / SweepResolutionBW. 800
            /// matches 8e6 / 10e3 with the defaults.
            /// </summary>
            public const int MAX_FFT_POINTS = 131072;
            public const int MAX_CHANNEL_NUM = 40;
            public const int SWEEP_POINTS_PER_CHANNEL = 800;
            /// <summary>
            /// Matches the 9 extra points added to SpecTrace10khz and to the last channel's bin
            /// count, which the 10-point window in CalculatePowers needs.
            /// </summary>
            public const int EXTRA_SWEEP_POINTS = 9;
            public const float VOLTS_TO_DBM = 10;
            public const double START_FTEQ_OFFSET = 550e3;		// Hz
            public const double STOP_FTEQ_OFFSET = 450e3;		// Hz
            public const double HALF_IBW = 5e3;		// Hz
            public const double COMPENSATE_SYNCSOURCE_EXTDELAY = 15600e-9; // Horizontal offset compensate for SyncSource to be none.   
            public const double COMPENSATE_SYNCSOURCE_RFBDELAY = 14540e-9; // Horizontal offset compensate for SyncSource to be none.   
            public const double MIN_SYNC_TIME = 0.004;      // 4 ms
            public const double CHANNEL_SPACE = 8e6;    // The space between the channels is 8MHz
            public const int START_CHAN_NUM = 21;
            public const double START_CHAN_FREQUENCY = 474e6;   // The start channel number's center freq is 474M
        } // Constants
    #endregion Constants
}
