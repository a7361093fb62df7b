/*
 * Measures in-band power for one 1 MHz channel per run by stepping a zero-span acquisition across
 * ten 100 kHz sub-bins and combining repeated readings in each sub-bin. SetupTask resets the
 * counters and result buffers and tunes the first acquisition. DoPostProcess then runs as a state
 * machine on m_IntegBinNum and m_holdNum, requesting another acquisition until every sub-bin has
 * MaxHoldNum readings. For channel 0, an extra first acquisition is taken, optionally under
 * gate-view trigger settings; it is centred on TxFrequency and kept as the RF envelope in
 * ZeroSpanTrace. When all sub-bins are done, GetBandPowerResults turns the channel's linear
 * sub-bin powers in SpecTraceOut into a dB band power, plus the reference or adjacent power where
 * the channel sits next to TxFrequency, and the completed event fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Utils;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.MAC.IbspEnums;
using Agilent.SA.GPSA;

namespace Agilent.SA.MAC.Ibsp
{
    /// <summary>
    /// SweepMeasurement datapoint
    /// This class add needed data members and methods to base class to
    /// extend the capabilities of the base class.
    /// This class processing Physics data (trace -> user array)
    /// and make the SweepMeasurement results available to the caller.
    /// </summary>
    public class IbspSweep : Agilent.SA.MAC.MacGateSweptMeasBase
    {
        #region member variables

        /// <summary>
        /// Base of the sweep grid: sub-bin k of channel n is centred at this value + n·1 MHz +
        /// k·100 kHz. For example, channel 2, sub-bin 3 is 2.40155 GHz + 2 MHz + 300 kHz = 2.40385
        /// GHz.
        /// </summary>
        private double m_startFrequency = 2.40155e9;

        /// <summary>
        /// Readings taken so far in the current sub-bin; DoPostProcess moves to the next sub-bin
        /// once this reaches MaxHoldNum.
        /// </summary>
        private int m_holdNum = 0;
        /// <summary>
        /// Readings combined per sub-bin. With ten sub-bins, the default gives 100 acquisitions per
        /// channel, plus one envelope capture for channel 0.
        /// </summary>
        public int MaxHoldNum = 10;
        /// <summary>
        /// Index 0–9 of the sub-bin being measured; it also picks the SpecTraceOut slot
        /// IndexToExecute·10 + this value.
        /// </summary>
        private int m_IntegBinNum = 0;
        /// <summary>
        /// Number of 100 kHz sub-bins per 1 MHz channel, and the stride of each channel's block in
        /// SpecTraceOut.
        /// </summary>
        private const int IntegBinNum = 10;
        /// <summary>
        /// Linear power of the latest acquisition, from GetMaxBinPower; AverageMaxBinPower reads
        /// this field, so it must be set before that call.
        /// </summary>
        private float m_currentBinPower;

        /// <summary>
        /// Stays true until channel 0's carrier-centred acquisition has been taken as the RF
        /// envelope; SetupTask re-arms it on every run.
        /// </summary>
        private bool m_RfEnvelopeFlag = true;

        private object m_lockObj = new object();
        /// <summary>
        /// Capacity of the envelope buffers, set in the constructor before PrepareResources uses
        /// it.
        /// </summary>
        private int MAX_IQ_POINTS;

       
        private double m_RfEnvelopeRbw = 3e6;
        /// <summary>
        /// Gate view applies only when IndexToExecute is 0, and then only to that channel's first,
        /// envelope acquisition.
        /// </summary>
        private bool m_gateView = false;
        private double m_gateViewSweepTime = 1400e-6;
        private int m_totalChannel = 79;
        /// <summary>
        /// Channel measured in this run; it picks the centre frequencies, the SpecTraceOut block
        /// and the BandPowers slot.
        /// </summary>
        private int m_indexToExecute = 1;

        /// <summary>
        /// Written by AverageMaxBinPower as the 1-based reading number (m_holdNum + 1) and used
        /// there as the running-mean divisor.
        /// </summary>
        int m_averageCount = 0;
        private int m_averageNumber = 10;
        public bool Average_State = false;
        /// <summary>
        /// When false, AverageMaxBinPower stores each latest reading unchanged, the same as
        /// NonAverage.
        /// </summary>
        private bool m_averageState = true;

        /// <summary>
        /// Default combiner: each sub-bin keeps the largest of its MaxHoldNum readings.
        /// </summary>
        private AverageTypeSelection m_averageType = AverageTypeSelection.MaxHold;
        private AverageModeSelection m_averageMode;

        #endregion


        #region member prop

        public double StartFrequency
        {
            get { return m_startFrequency; }
            set { m_startFrequency = value; }
        }
        public double RfEnvelopeRbw
        {
            get { return m_RfEnvelopeRbw; }
            set { m_RfEnvelopeRbw = value; }
        }

        public bool GateView
        {
            get { return m_gateView; }
            set { m_gateView = value; }
        }

        public double GateViewSweepTime
        {
            get { return m_gateViewSweepTime; }
            set { m_gateViewSweepTime = value; }
        }

        public int TotalChannel
        {
            get { return m_totalChannel; }
            set { m_totalChannel = value; }
        }

        public int IndexToExecute
        {
            get { return m_indexToExecute; }
            set { m_indexToExecute = value; }
        }

        public int AverageCount
        {
            get { return m_averageCount; }
            set { m_averageCount = value; }
        }

        public int AverageNumber
        {
            get { return m_averageNumber; }
            set { m_averageNumber = value; }
        }

        public AverageModeSelection AverageMode
        {
            get { return m_averageMode; }
            set { m_averageMode = value; }
        }

        public AverageTypeSelection AverageType
        {
            get { return m_averageType; }
            set { m_averageType = value; }
        }

        /// <summary>
        /// Input Impedance Configuration Variable
        /// </summary>
        public double Impedance
        {
            // Variable-backed properties unbox from m_Variables, so each entry must hold exactly
            // the boxed type cast here, as seeded in ConstructVariables. For example,
            // GuardInterval is seeded with int 5 and TimeGuardDelay with double -5.0.
            get { return (double)m_Variables["Impedance"].Value; }
            set { m_Variables["Impedance"].Value = value; }
        }

        public int MaxIQPoints
        {
            get
            {
                return MAX_IQ_POINTS;
            }
        }

        double[] m_IQV=null;
        public double[] IQDataV
        {
            get { return m_IQV; }
            set { m_IQV = value; }
        }

        /// <summary>
        /// Detector type
        /// </summary>
        public DetectType DetectType
        {
            get { return (DetectType)m_Variables["DetectType"].Value; }
            set { m_Variables["DetectType"].Value = value; }
        }

        /// <summary>
        /// Noise BW Ratio
        /// </summary>
        public double NoiseBwRatio
        {
            get { return (double)m_Variables["NoiseBwRatio"].Value; }
            set { m_Variables["NoiseBwRatio"].Value = value; }
        }

        /// <summary>
        /// Transmitter Carrier Frequency
        /// </summary>
        public double TxFrequency
        {
            get { return (double)m_Variables["TxFrequency"].Value; }
            set { m_Variables["TxFrequency"].Value = value; }
        }

        /// <summary>
        /// Clear peak hold
        /// </summary>
        public bool ClearPeakHold
        {
            get { return (bool)m_Variables["ClearPeakHold"].Value; }
            set { m_Variables["ClearPeakHold"].Value = value; }
        }


        /// <summary>
        /// Guard Interval for EDR packets
        /// </summary>
        public int GuardInterval
        {
            get { return (int)m_Variables["GuardInterval"].Value; }
            set { m_Variables["GuardInterval"].Value = value; }
        }

        /// <summary>
        /// Variability in the timing of the start of the guard interval for EDR packets
        /// </summary>
        public double TimeGuardDelay
        {
            get { return (double)m_Variables["TimeGuardDelay"].Value; }
            set { m_Variables["TimeGuardDelay"].Value = value; }
        }

        public double BandPowersStartFreq
        {
            get { return (double)m_Variables["BandPowersStartFreq"].Value; }
            set { m_Variables["BandPowersStartFreq"].Value = value; }
        }

        public double BandPowersStopFreq
        {
            get { return (double)m_Variables["BandPowersStopFreq"].Value; }
            set { m_Variables["BandPowersStopFreq"].Value = value; }
        }

        /// <summary>
        /// FFT Overlap Factor
        /// </summary>
        public double FftOverlapFactor
        {
            get { return (double)m_Variables["FftOverlapFactor"].Value; }
            set { m_Variables["FftOverlapFactor"].Value = value; }
        }

        public Hashtable StatusBits
        {
            get { return (Hashtable)m_Variables["StatusBits"].Value; }
        }

        ///////////////////////////////////////////////////////////////////////////
        //
        //            RESULTS
        //

        /// <summary>
        /// The channel index that is the closest to the transmitter carrier frequency.
        /// </summary>
        public int TxRefIndex
        {
            get { return (int)m_Variables["TxRefIndex"].Value; }
            set { m_Variables["TxRefIndex"].Value = value; }
        }

        /// <summary>
        /// Power of the BT channel.  If there is a transmission on a MHz multiple of the TxRefIndex,
        /// then this TxRefPower will contain that value.  Otherwise, N/A will be displayed.
        /// </summary>
        public double TxRefPower
        {
            get { return (double)m_Variables["TxRefPower"].Value; }
            set { m_Variables["TxRefPower"].Value = value; }
        }

        public double MaxRfEnvPower
        {
            get { return (double)m_Variables["MaxRfEnvPower"].Value; }
            set { m_Variables["MaxRfEnvPower"].Value = value; }
        }

        /// <summary>
        /// The sample number where transmission starts
        /// </summary>
        public double GuardIntervalStart
        {
            get { return (double)m_Variables["GuardIntervalStart"].Value; }
            set { m_Variables["GuardIntervalStart"].Value = value; }
        }

        /// <summary>
        /// The sample number where transmission ends
        /// </summary>
        public double BurstFallingEdge
        {
            get { return (double)m_Variables["BurstFallingEdge"].Value; }
            set { m_Variables["BurstFallingEdge"].Value = value; }
        }

        /// <summary>
        /// Power of the channel that is 500 kHz higher than TxRefIndex
        /// </summary>
        public double Pos500kHzTxPower
        {
            get { return (double)m_Variables["Pos500kHzTxPower"].Value; }
            set { m_Variables["Pos500kHzTxPower"].Value = value; }
        }

        /// <summary>
        /// Power of the channel that is 500 kHz lower than TxRefIndex
        /// </summary>
        public double Neg500kHzTxPower
        {
            get { return (double)m_Variables["Neg500kHzTxPower"].Value; }
            set { m_Variables["Neg500kHzTxPower"].Value = value; }
        }

        /// <summary>
        /// The output bin power
        /// </summary>
        public ArraySegmentEx<float> IQ_Data_dBm
        {
            get { return (ArraySegmentEx<float>)m_Variables["IQ_Data_dBm"].Value; }
            set { m_Variables["IQ_Data_dBm"].Value = value; }
        }

        /// <summary>
        /// Zero span trace
        /// </summary>
        public ArraySegmentEx<float> ZeroSpanTrace
        {
            get { return (ArraySegmentEx<float>)m_Variables["ZeroSpanTrace"].Value; }
            set { m_Variables["ZeroSpanTrace"].Value = value; }
        }

        public ArraySegmentEx<float> SpecTraceOut
        {
            get { return (ArraySegmentEx<float>)m_Variables["SpecTraceOut"].Value; }
            set { m_Variables["SpecTraceOut"].Value = value; }
        }

        public ArraySegmentEx<float> BandPowers
        {
            get { return (ArraySegmentEx<float>)m_Variables["BandPowers"].Value; }
            set { m_Variables["BandPowers"].Value = value; }
        }

        #endregion


        #region methods
        /// <summary>
        /// Constructor
        /// </summary>
        public IbspSweep()
        {
            GetMaxIQPoints();
        }

        void GetMaxIQPoints()
        {
            // The model name selects a branch, but every branch sets the same 2000001 points.
            ISystemApplication sys = InstrumentServiceProvider.GetService<ISystemApplication>();
            if(sys.ModelName.Contains("XA"))
            {
                MAX_IQ_POINTS = 2000001;
            }
            else if(sys.ModelName.Equals("WiNet Test Set"))
            {
                MAX_IQ_POINTS = 2000001;
            }
            else
            {
                MAX_IQ_POINTS = 2000001;
            }
        }
        /// <summary>
        /// Initialize mac
        /// </summary>
        /// <param name="handler"></param>
        public override void Initialize(IMac handler)
        {
            // These setters store into the entries that ConstructVariables adds with null;
            // PrepareResources later gives the empty segments their storage.
            base.Initialize(handler);
            IQ_Data_dBm = new ArraySegmentEx<float>();
            ZeroSpanTrace = new ArraySegmentEx<float>();
            SpecTraceOut = new ArraySegmentEx<float>();
            BandPowers = new ArraySegmentEx<float>();
        }

        /// <summary>
        /// Construct mac variables
        /// </summary>
        protected override void ConstructVariables()
        {
            // The -999.0 seeds mark results not yet measured, the same value SetupTask writes back
            // at the start of each run.
            base.ConstructVariables();
            m_Variables.Add("Impedance", 50.0);
            m_Variables.Add("TxFrequency", 2.402e9);
            m_Variables.Add("StartFrequency", 2.40105e9);
            m_Variables.Add("ClearPeakHold", true);
            m_Variables.Add("GuardInterval", 5);
            m_Variables.Add("TimeGuardDelay", -5.0);
            m_Variables.Add("BandPowers", null);
            m_Variables.Add("BandPowersStartFreq", 2.40155e9);
            m_Variables.Add("BandPowersStopFreq", 2.48055e9);
            m_Variables.Add("TxRefIndex", 3);
            m_Variables.Add("TxRefPower", -999.0);
            m_Variables.Add("MaxRfEnvPower", -999.0);
            m_Variables.Add("GuardIntervalStart", 0.0);
            m_Variables.Add("BurstFallingEdge", 0.0);
            m_Variables.Add("Pos500kHzTxPower", -999.0);
            m_Variables.Add("Neg500kHzTxPower", -999.0);
            //- Results
            m_Variables.Add("OutputBinPower", -999.0);
            m_Variables.Add("IQ_Data_dBm", null);
            m_Variables.Add("ZeroSpanTrace", null);
            m_Variables.Add("SpecTraceOut", null);
            m_Variables.Add("DetectType", DetectType.Average);
            m_Variables.Add("FftOverlapFactor", 0.0);
            m_Variables.Add("StatusBits", new Hashtable());
        }

        protected override void AbortTask()
        {
            base.AbortTask();
        }
        protected override void SetupTask()
        {
            base.SetupTask();

            // Turns off the automatic VBW average type and forces power averaging for every
            // acquisition in the run.
            m_AcqHandler.VbwAvgTypeAuto = false;
            m_AcqHandler.VbwAvgType = Agilent.SA.GPSA.AverageType.PowerAvg;

            // Gate View
            if (m_gateView && m_indexToExecute == 0)
            {
                // Gate-view capture for channel 0: the gate source, level and polarity become the
                // trigger, the delay is cleared and gating is off. DoPostProcess switches to
                // PhysicsNormalSetting once this capture has been taken.
                SetPhysicsParams();
                m_AcqHandler.SweepTime = m_gateViewSweepTime;
                m_AcqHandler.Span = 0;
                m_AcqHandler.TriggerType = ConvertGateSourceToTriggerType(this.GateSource);
                m_AcqHandler.TriggerLevel = GateLevel;
                m_AcqHandler.TriggerSlope = ConvertGatePolarityToTriggerSlope(this.GatePolarity);
                m_AcqHandler.TriggerDelayState = false;
                m_AcqHandler.TriggerDelay = 0;
                m_AcqHandler.TriggerHoldoffMode = TriggerHoldoffMode;
                m_AcqHandler.TriggerHoldoff = TriggerHoldoff;
                m_AcqHandler.AutoTrigger = true;
                m_AcqHandler.AutoTriggerTime = 1;
                m_AcqHandler.FrameTriggerPeriod = this.FrameTriggerPeriod;
                m_AcqHandler.FrameTriggerSync = this.FrameTriggerSyncSource;
                m_AcqHandler.FrameTrigOffsetOnce = this.FrameTriggerOffsetOnce;
                m_AcqHandler.RFBurstTriggerBandwidth = this.RFBurstTriggerBandwidth;
                m_AcqHandler.RfBurstTriggerLevelType = this.RFBurstTriggerLevelType;
                m_AcqHandler.VideoBW = 50e6;
                m_AcqHandler.GateState = false;
            }
            else
            {
                PhysicsNormalSetting();
            }
            // Restarts the state machine, so DoPostProcess begins at sub-bin 0, reading 0, with
            // the envelope capture pending.
            m_RfEnvelopeFlag = true;
            m_IntegBinNum = 0;
            m_holdNum = 0;
            // For channel 0 the first acquisition is centred on the carrier and DoPostProcess later
            // moves the centre onto the sweep grid; other channels start on their first sub-bin.
            m_AcqHandler.CenterFrequency = m_indexToExecute == 0 ? this.TxFrequency : m_startFrequency + 1e6 * m_indexToExecute;
            m_AcqHandler.ADCDither = true;
            m_AcqHandler.Setup();

            // Slots are reset to 1e-22 rather than zero, so a slot not filled this run still
            // converts to a finite 10·log10(p)+10 = -210 instead of minus infinity. Only this
            // run's channel block is refilled.
            if (this.SpecTraceOut != null)
            {
                if (SpecTraceOut.Count != m_totalChannel * IntegBinNum)
                {
                    SpecTraceOut.Resize(m_totalChannel * IntegBinNum);
                }

                for (int i = 0; i < SpecTraceOut.Length; i++)
                {
                    SpecTraceOut[i] = 1e-22f;
                }
            }

            // Sized to TotalChannel and filled with -999, so channels not measured in this run
            // read as invalid.
            if (this.BandPowers != null)
            {
                if (BandPowers.Count != m_totalChannel)
                {
                    BandPowers.Resize(m_totalChannel);
                }

                for (int i = 0; i < BandPowers.Count; i++)
                {
                    BandPowers[i] = -999f;
                }
            }
            TxRefPower = -999.0;
            Neg500kHzTxPower = -999.0;
            Pos500kHzTxPower = -999.0;
            // Clears the previous run's status bits; DoPostProcess copies them in again after each
            // acquisition.
            m_AcqHandler.StatusBits.Clear();
        }

        /// <summary>
        /// Applies the user's sweep-time, trigger, VBW and gate settings for band-power
        /// acquisitions. SetupTask calls it outside gate view, and DoPostProcess calls it after the
        /// envelope capture to replace the gate-view settings.
        /// </summary>
        private void PhysicsNormalSetting()
        {
            m_AcqHandler.SweepTime = this.SweepTime;
            m_AcqHandler.Span = 0;
            m_AcqHandler.TriggerType = ConvertedTriggerSource(this.TriggerSource);
            m_AcqHandler.TriggerLevel = TriggerLevel;
            m_AcqHandler.TriggerSlope = TriggerSlope;
            m_AcqHandler.TriggerDelayState = TriggerDelayState;
            m_AcqHandler.TriggerDelay = TriggerDelay;
            m_AcqHandler.TriggerHoldoffMode = this.TriggerHoldoffMode;
            m_AcqHandler.TriggerHoldoff = this.TriggerHoldoff;
            m_AcqHandler.AutoTrigger = (bool)m_Variables["AutoTrigger"].Value;
            m_AcqHandler.AutoTriggerTime = 1;
            m_AcqHandler.FrameTriggerPeriod = this.FrameTriggerPeriod;
            m_AcqHandler.FrameTriggerSync = this.FrameTriggerSyncSource;
            m_AcqHandler.FrameTrigOffsetOnce = this.FrameTriggerOffsetOnce;
            m_AcqHandler.RFBurstTriggerBandwidth = this.RFBurstTriggerBandwidth;
            m_AcqHandler.RfBurstTriggerLevelType = this.RFBurstTriggerLevelType;
            m_AcqHandler.VideoBW = this.VideoBW;
            m_AcqHandler.GateState = GateState;
            // When a sync trace is needed, the frame trigger runs unsynchronised, overriding the
            // FrameTriggerSyncSource set above.
            if (NeedSyncTrace)
            {
                m_AcqHandler.FrameTriggerSync = PeriodTrigSyncSource.None;
            }
        }

        /// <summary>
        /// RFBurst maps to IFDetect and Period maps to RFPeriod; any source not listed gives None.
        /// </summary>
        static Agilent.SA.Types.TriggerSource ConvertGateSourceToTriggerType(GateSource gateSource)
        {
            switch (gateSource)
            {
                case GateSource.ExtFront:
                    return Agilent.SA.Types.TriggerSource.ExternalFront;
                case GateSource.ExtRear:
                    return Agilent.SA.Types.TriggerSource.ExternalRear;
                case GateSource.Line:
                    return Agilent.SA.Types.TriggerSource.Line;
                case GateSource.Period:
                    return Agilent.SA.Types.TriggerSource.RFPeriod;
                case GateSource.RFBurst:
                    return Agilent.SA.Types.TriggerSource.IFDetect;
                case GateSource.Video:
                    return Agilent.SA.Types.TriggerSource.Video;
            }
            return Agilent.SA.Types.TriggerSource.None;
        }

        /// <summary>
        /// Any polarity other than Negative, including unlisted values, gives Positive.
        /// </summary>
        static TriggerSlope ConvertGatePolarityToTriggerSlope(GatePolarity gatePolarity)
        {
            switch (gatePolarity)
            {
                case GatePolarity.Positive:
                    return TriggerSlope.Positive;

                case GatePolarity.Negative:
                    return TriggerSlope.Negative;
            }
            return TriggerSlope.Positive;
        }


        /// <summary>
        /// Left empty; all processing happens in DoPostProcess once an acquisition completes.
        /// </summary>
        protected override void DoPartialDataProcess()
        {
        }

        protected override void DoPostProcess()
        {
            // On abort, the counters are set to their end values and the method returns without
            // requesting another acquisition, computing band powers or raising the completed
            // event.
            if (m_Aborted)
            {
                m_IntegBinNum = IntegBinNum;
                m_holdNum = MaxHoldNum;
                return;
            }

            // Without data there is nothing to process, and no further acquisition is requested.
            if (m_AcqHandler.Data == null)
            {
                return;
            }

            // Status bits are refreshed after every acquisition, so the final value reflects the
            // last one.
            m_Variables["StatusBits"].Value = m_AcqHandler.Variables["StatusBits"].Value;

            // Envelope step for channel 0. The carrier-centred capture is copied to ZeroSpanTrace
            // and its peak gives MaxRfEnvPower; then the acquisition is retuned to sub-bin 0
            // (StartFrequency) with the user RBW and VBW before another acquisition is requested.
            // For example, a peak of -20 becomes 10^((-20-10)/10) = 0.001 linear, and
            // 10·log10(0.001)+10 = -20.
            if (m_indexToExecute == 0 && m_RfEnvelopeFlag == true)
            {
                m_RfEnvelopeFlag = false;
                m_IntegBinNum = 0;
                m_holdNum = 0;
                GetRfEnvelope();
                IQ_Data_dBm.CopyTo<float>(ZeroSpanTrace);
                m_currentBinPower = GetMaxBinPower();
                this.m_Variables["MaxRfEnvPower"].Value = 10 * Math.Log10(m_currentBinPower) + 10;
                PhysicsNormalSetting();
                m_AcqHandler.CenterFrequency = m_startFrequency + 1e6 * m_indexToExecute + (100e3) * m_IntegBinNum;
                m_AcqHandler.ResolutionBW = this.ResolutionBW;
                m_AcqHandler.VideoBW = this.VideoBW;
                m_AcqHandler.Setup();
                base.ExecuteTask();
                return;
            }
            else if (m_IntegBinNum < IntegBinNum)
            {
                // Each reading updates the sub-bin's slot through AverageMaxBinPower. After
                // MaxHoldNum readings the count restarts and the centre moves up 100 kHz; after
                // sub-bin 9 it lands on StartFrequency + (n+1) MHz, which GetBandPowerResults
                // compares with TxFrequency.
                if (m_holdNum < MaxHoldNum)
                {
                    m_currentBinPower = GetMaxBinPower();
                    SpecTraceOut[m_indexToExecute * IntegBinNum + m_IntegBinNum] = AverageMaxBinPower(SpecTraceOut);
                    m_holdNum++;
                    if (m_holdNum >= MaxHoldNum)
                    {
                        m_IntegBinNum++;
                        m_holdNum = 0;
                        m_AcqHandler.CenterFrequency = m_startFrequency + 1e6 * m_indexToExecute + (100e3) * m_IntegBinNum;
                        m_AcqHandler.Setup();
                    }
                }
                else
                {
                    AssertUtil.DebugAssert(Name, false, "unexpected condition: m_holdNum >= MaxHoldNum");
                }
            }
            else
            {
                AssertUtil.DebugAssert(Name, false, "unexpected condition: m_IntegBinNum >= IntegBinNum");
            }

            // Sub-bins remain, so the next acquisition is requested and the result step is
            // skipped.
            if (m_IntegBinNum < IntegBinNum)
            {
                base.ExecuteTask();
                return;
            }

            // All sub-bins are done. GetRfEnvelope overwrites IQ_Data_dBm with the last
            // acquisition's data and sets the band edges, while ZeroSpanTrace keeps channel 0's
            // envelope; the counters are then reset.
            GetRfEnvelope();
            GetBandPowerResults();
            m_IntegBinNum = 0;
            m_holdNum = 0;

            // The completed event is raised only when the run was not aborted.
            if (!m_Aborted)
            {
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Turns this channel's ten linear sub-bin values into one dB band power in
        /// BandPowers[IndexToExecute], choosing the formula by where the channel lies relative to
        /// TxFrequency.
        /// </summary>
        private void GetBandPowerResults()
        {
            // Integer cast truncates toward zero; with the defaults, (2.402e9 − 2.40155e9 − 450e3)
            // / 1e6 = 0.
            TxRefIndex = (int)((TxFrequency - StartFrequency - Constants.STOP_FTEQ_OFFSET) / Constants.CHANNEL_SPACE);
            // After the last sub-bin, CenterFrequency is StartFrequency + (n+1) MHz, so this test
            // means TxFrequency lies 450 kHz above the channel's first sub-bin. These are exact
            // equality tests, so they match only when the frequency arithmetic is exact, as with
            // whole-hertz values such as the defaults.
            if (m_AcqHandler.CenterFrequency - Constants.START_FTEQ_OFFSET == TxFrequency)
            {
                // Carrier channel: the band power is the peak of its ten sub-bins, stored as
                // BandPowers, TxRefPower and MaxRfEnvPower, replacing the envelope peak. The -999
                // start is below any positive linear power.
                double tempTxPower = -999;
                for (int i = 0; i < IntegBinNum; i++)
                {
                    if (SpecTraceOut[m_indexToExecute * IntegBinNum + i] > tempTxPower)
                    {
                        tempTxPower = SpecTraceOut[m_indexToExecute * IntegBinNum + i];
                    }
                }
                tempTxPower = 10 * Math.Log10(tempTxPower) + 10;
                BandPowers[m_indexToExecute] = (float)tempTxPower;
                MaxRfEnvPower = tempTxPower;
                TxRefPower = tempTxPower;
            }
            else if (m_AcqHandler.CenterFrequency - Constants.START_FTEQ_OFFSET == TxFrequency - Constants.CHANNEL_SPACE)
            {
                // Channel one below the carrier: the mean of sub-bins 0–4 only, converted to dB,
                // gives Neg500kHzTxPower.
                double sumPower = 0;
                for (int i = 0; i < 5; i++)
                {
                    sumPower += SpecTraceOut[m_indexToExecute * IntegBinNum + i];
                }
                sumPower = sumPower / 5;
                sumPower = 10 * Math.Log10(sumPower) + 10;
                BandPowers[m_indexToExecute] = (float)sumPower;
                Neg500kHzTxPower = sumPower;//Neg500kHzPower
            }
            else if (m_AcqHandler.CenterFrequency - Constants.START_FTEQ_OFFSET == TxFrequency + Constants.CHANNEL_SPACE)
            {
                // Channel one above the carrier: the mean of sub-bins 5–9 only gives
                // Pos500kHzTxPower.
                double sumPower = 0;
                for (int i = 5; i < IntegBinNum; i++)
                {
                    sumPower += SpecTraceOut[m_indexToExecute * IntegBinNum + i];
                }
                sumPower = sumPower / 5;
                sumPower = 10 * Math.Log10(sumPower) + 10;
                BandPowers[m_indexToExecute] = (float)sumPower;
                Pos500kHzTxPower = sumPower;//Pos500kHzPower
            }
            else
            {
                // Any other channel: the sum, not the mean, of all ten sub-bins. For example, ten
                // values of 1e-4 sum to 1e-3, giving 10·log10(1e-3)+10 = -20.
                double sumPower = 0;
                for (int i = 0; i < IntegBinNum; i++)
                {
                    sumPower += SpecTraceOut[m_indexToExecute * IntegBinNum + i];
                }

                sumPower = 10 * Math.Log10(sumPower) + 10;
                BandPowers[m_indexToExecute] = (float)sumPower;
            }
        }

        /// <summary>
        /// Copies DataAmount samples, resizing the segment first. BandPowersStartFreq is
        /// StartFrequency − 50 kHz and the stop adds TotalChannel MHz; for example, 2.40155 GHz
        /// with 79 channels gives 2.4015 GHz to 2.4805 GHz.
        /// </summary>
        private void GetRfEnvelope()
        {
            int dataLen = m_AcqHandler.DataAmount;
            if (IQ_Data_dBm.Count != dataLen)
            {
                IQ_Data_dBm.Resize(dataLen);
            }

            for (int i = 0; i < dataLen; i++)
            {
                IQ_Data_dBm[i] = (float)m_AcqHandler.Data[i];
            }
            this.BandPowersStartFreq = m_startFrequency - Constants.HALF_IBW;
            this.BandPowersStopFreq = this.BandPowersStartFreq + m_totalChannel * Constants.CHANNEL_SPACE;
        }

        /// <summary>
        /// Finds the peak sample, starting from -999, then converts it to linear with the 10
        /// offset, for example -30 → 10^(-4). With no samples, 10^(-100.9) is below float range and
        /// the result becomes 0.
        /// </summary>
        private float GetMaxBinPower()
        {
            int dataLen = m_AcqHandler.DataAmount;
            double dataMax = -999;
            for (int i = 0; i < dataLen; i++)
            {
                if (dataMax < m_AcqHandler.Data[i])
                {
                    dataMax = m_AcqHandler.Data[i];
                }
            }
            dataMax = Math.Pow(10, (dataMax - Constants.VOLTS_TO_DBM) / 10);
            return (float)dataMax;
        }

        /// <summary>
        /// Combines the latest reading with the value already stored in the current sub-bin's slot,
        /// according to the average type.
        /// </summary>
        private float AverageMaxBinPower(ArraySegmentEx<float> magSqrTrace)
        {
            // m_holdNum is incremented only after this call, so the count runs 1..MaxHoldNum.
            m_averageCount = m_holdNum + 1;

            float outputValue;

            if (!m_averageState || m_averageType == AverageTypeSelection.NonAverage)
            {
                outputValue = m_currentBinPower;
                return outputValue;
            }

            outputValue = magSqrTrace[m_indexToExecute * IntegBinNum + m_IntegBinNum];

            if (m_averageType == AverageTypeSelection.Average)
            {
                // Running mean: with count 3, previous 2 and current 5, (2·2+5)/3 = 3. On count 1
                // the previous value gets weight zero, so the 1e-22 seed is dropped.
                outputValue = ((m_averageCount - 1) * outputValue + m_currentBinPower) / m_averageCount;
            }
            else if (m_averageType == AverageTypeSelection.MaxHold)
            {
                // On the first reading, the seed is replaced by float.MinValue, so the slot ends
                // as the maximum of this run's readings only.
                if (m_averageCount == 1)
                {
                    outputValue = float.MinValue;
                }
                outputValue = Math.Max(outputValue, m_currentBinPower);
            }
            else if (m_averageType == AverageTypeSelection.MinHold)
            {
                // On the first reading, the seed is replaced by float.MaxValue; otherwise the
                // 1e-22 seed would stay the minimum.
                if (m_averageCount == 1)
                {
                    outputValue = float.MaxValue;
                }
                outputValue = Math.Min(outputValue, m_currentBinPower);
            }
            else
            {
                // Any other average type stores the latest reading unchanged.
                outputValue = m_currentBinPower;
            }

            return outputValue;
        }

        /// <summary>
        /// Floored remainder with the sign of y: DivRemainder(-1, 3) = -1 − floor(-1/3)·3 = -1 + 3
        /// = 2.
        /// </summary>
        double DivRemainder(double x, double y)
        {
            return x - Math.Floor(x / y) * y;
        }

        /// <summary>
        /// Envelope buffers get MAX_IQ_POINTS, SpecTraceOut gets 791 (enough for 79 channels × 10
        /// sub-bins), and BandPowers gets 79. Each is then resized to zero, and SetupTask and
        /// GetRfEnvelope size them for use.
        /// </summary>
        public override void PrepareResources()
        {
            base.PrepareResources();
            AllocSegment<float>(IQ_Data_dBm, MAX_IQ_POINTS);
            IQ_Data_dBm.Resize(0);
            AllocSegment<float>(ZeroSpanTrace, MAX_IQ_POINTS);
            ZeroSpanTrace.Resize(0);
            AllocSegment<float>(SpecTraceOut, 791);
            SpecTraceOut.Resize(0);
            AllocSegment<float>(BandPowers, 79);
            BandPowers.Resize(0);
        }
        #endregion
    }
}
