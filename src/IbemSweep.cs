/*
 * Measures power in a run of 1 MHz channels, one channel per run, by stepping a zero-span
 * acquisition across ten 100 kHz bins and summing their linear power into a channel power.
 * SetupTask resets counters and result arrays and tunes to the first bin. DoPostProcess then runs
 * once per acquisition as a small state machine: an optional envelope capture for channel 0, then
 * MaxHoldNum acquisitions per bin combined in _holdTrace, then a final band-power result and the
 * Completed event. All traces and scalar results are stored in the shared m_Variables table, which
 * the public properties read and write by key.
 */
using System;
using System.Collections;

using Agilent.Common.MemoryManager;
using Agilent.Physics;
using Agilent.SA;
using Agilent.SA.BackusDsp;
using Agilent.SA.Dsp;
using Agilent.SA.GPSA;
using Agilent.SA.GPSA.Engine;
using Agilent.SA.InstInterfaces;
using Agilent.SA.MAC;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using GateSource = Agilent.SA.MAC.PhysicsEnums.GateSource;
using TriggerSlope = Agilent.SA.MAC.PhysicsEnums.TriggerSlope;
using PeriodTrigSyncSource = Agilent.SA.MAC.PhysicsEnums.PeriodTrigSyncSource;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// For developing custom measurements.
	/// </summary>
	public class IbemSweep : MacGateSweptMeasBase
	{
        /// <summary>
        /// Counts the acquisitions already combined into the current bin; it returns to 0 whenever
        /// the bin advances.
        /// </summary>
        private int m_holdNum;
        /// <summary>
        /// Bins per 1 MHz channel; with 100 kHz steps, ten bins span one channel.
        /// </summary>
        private const int IntegBinNum = 10;
        /// <summary>
        /// Index of the bin being measured, 0 to IntegBinNum; reaching IntegBinNum means the
        /// channel is finished.
        /// </summary>
        private int m_IntegBinNum;
        /// <summary>
        /// Holds linear power, not dBm: the mean of _holdTrace for a bin, or the peak envelope
        /// sample.
        /// </summary>
        private float m_currentBinPower;
        private int MAX_IQ_POINTS;
        /// <summary>
        /// Acquisitions per bin; with the default 10, one channel takes 10 x 10 = 100 acquisitions,
        /// plus one envelope capture for channel 0.
        /// </summary>
        private int m_MaxHoldNum = 10;
        
        /// <summary>
        /// Frequency of bin 0 of channel 0; the centre of bin k of channel n is m_startFrequency +
        /// n*1e6 + k*1e5.
        /// </summary>
        private double m_startFrequency = 2.40155e9;
        /// <summary>
        /// Set by SetupTask; while true for channel 0, the next DoPostProcess call treats its data
        /// as the RF envelope and not as a bin.
        /// </summary>
        private bool m_RfEnvelopeFlag = true;
        private bool m_gateView;
        
        /// <summary>
        /// Per-sample linear power combined over the acquisitions of one bin, using the rule chosen
        /// by m_averageType.
        /// </summary>
        private ArraySegmentEx<float> _holdTrace = new ArraySegmentEx<float>();
        private object m_lockObj = new object();
        
        #region Properties
        /// <summary>
        /// Read during every DoPostProcess call, so a change in the middle of a bin alters how many
        /// more acquisitions that bin gets.
        /// </summary>
        public int MaxHoldNum
        {
            get { return m_MaxHoldNum; }
            set { m_MaxHoldNum = value; }
        }

        /// <summary>
        /// Backed by m_startFrequency, not by the "StartFrequency" entry in m_Variables;
        /// GetBandPowerResults uses this property to compute TxRefIndex.
        /// </summary>
        public double StartFrequency
        {
            get { return m_startFrequency; }
            set { m_startFrequency = value; }
        }
        
        private double m_RfEnvelopeRbw = 3e6;
        public double RfEnvelopeRbw
        {
            get { return m_RfEnvelopeRbw; }
            set { m_RfEnvelopeRbw = value; }
        }

        /// <summary>
        /// Applies only when IndexToExecute is 0; SetupTask then uses gate settings to trigger a
        /// short zero-span envelope capture.
        /// </summary>
        public bool GateView
        {
            get { return m_gateView; }
            set { m_gateView = value; }
        }

        private double m_gateViewSweepTime = 1.4e-3;
        public double GateViewSweepTime
        {
            get { return m_gateViewSweepTime; }
            set { m_gateViewSweepTime = value; }
        }

        private int m_totalChannel = 79;
        /// <summary>
        /// Sets the sizes used in SetupTask: SpecTraceOut gets TotalChannel*10 slots (790 for 79)
        /// and BandPowers gets TotalChannel slots.
        /// </summary>
        public int TotalChannel
        {
            get { return m_totalChannel; }
            set { m_totalChannel = value; }
        }

        private int m_indexToExecute = 1;
        /// <summary>
        /// Channel index measured by one run; it selects the tuning frequency, the SpecTraceOut
        /// slots and the BandPowers slot.
        /// </summary>
        public int IndexToExecute
        {
            get { return m_indexToExecute; }
            set { m_indexToExecute = value; }
        }

        /// <summary>
        /// Rule GetHoldTrace uses to merge each new acquisition into _holdTrace.
        /// </summary>
        private IbemEnums.AverageTypeSelection m_averageType = IbemEnums.AverageTypeSelection.MaxHold;
        public IbemEnums.AverageTypeSelection AverageType
        {
            get { return m_averageType; }
            set { m_averageType = value; }
        }

        /// <summary>
        /// Get/Set Impedance
        /// </summary>
        public double Impedance
        {
            // This and the following m_Variables-backed accessors work only once
            // ConstructVariables has added the key, and each cast must match the stored type (here
            // 50d, a double).
            get
            {
                return (double)m_Variables["Impedance"].Value;
            }
            set
            {
                m_Variables["Impedance"].Value = value;
            }
        }

        public int MaxIQPoints
        {
            get { return MAX_IQ_POINTS; }
        }

        /// <summary>
        /// Get/Set DetectType
        /// </summary>
        public IbemEnums.DetectType DetectType
        {
            get
            {
                return (IbemEnums.DetectType)m_Variables["DetectType"].Value;
            }
            set
            {
                m_Variables["DetectType"].Value = value;
            }
        }

        /// <summary>
        /// Get/Set NoiseBwRatio
        /// </summary>
        public double NoiseBwRatio
        {
            get
            {
                return (double)m_Variables["NoiseBwRatio"].Value;
            }
            set
            {
                m_Variables["NoiseBwRatio"].Value = value;
            }
        }

        /// <summary>
        /// Get/Set TxFrequency
        /// </summary>
        public double TxFrequency
        {
            get
            {
                return (double)m_Variables["TxFrequency"].Value;
            }
            set
            {
                m_Variables["TxFrequency"].Value = value;
            }
        }
        
        /// <summary>
        /// Get/Set ClearPeakHold
        /// </summary>
        public bool ClearPeakHold
        {
            get
            {
                return (bool)m_Variables["ClearPeakHold"].Value;
            }
            set
            {
                m_Variables["ClearPeakHold"].Value = value;
            }
        }

        /// <summary>
        /// Get/Set GuardInterval
        /// </summary>
        public int GuardInterval
        {
            get
            {
                return (int)m_Variables["GuardInterval"].Value;
            }
            set
            {
                m_Variables["GuardInterval"].Value = value;
            }
        }

        /// <summary>
        /// Get/Set BandPowersStartFreq
        /// </summary>
        public double BandPowersStartFreq
        {
            get
            {
                return (double)m_Variables["BandPowersStartFreq"].Value;
            }
            set
            {
                m_Variables["BandPowersStartFreq"].Value = value;
            }
        }

        /// <summary>
        /// Get/Set BandPowersStopFreq
        /// </summary>
        public double BandPowersStopFreq
        {
            get
            {
                return (double)m_Variables["BandPowersStopFreq"].Value;
            }
            set
            {
                m_Variables["BandPowersStopFreq"].Value = value;
            }
        }

        /// <summary>
        /// Get/Set FftOverlapFactor
        /// </summary>
        public double FftOverlapFactor
        {
            get
            {
                return (double)m_Variables["FftOverlapFactor"].Value;
            }
            set
            {
                m_Variables["FftOverlapFactor"].Value = value;
            }
        }

        /// <summary>
        /// Get StatusBits
        /// </summary>
        public Hashtable StatusBits
        {
            // Replaced in DoPostProcess by the acquisition handler's own StatusBits value, so this
            // returns the object from the latest acquisition.
            get
            {
                return (Hashtable)m_Variables["StatusBits"].Value;
            }
        }
        
        /// <summary>
        /// Get/Set TxRefIndex
        /// </summary>
        public int TxRefIndex
        {
            // Set by GetBandPowerResults from TxFrequency; with the default frequencies (2.402e9 -
            // 2.40155e9 - 450e3)/1e6 gives index 0.
            get
            {
                return (int)m_Variables["TxRefIndex"].Value;
            }
            set
            {
                m_Variables["TxRefIndex"].Value = value;
            }
        }
        
        /// <summary>
        /// Get/Set TxRefPower
        /// </summary>
        public double TxRefPower
        {
            // Written only when the measured channel is the one containing TxFrequency; SetupTask
            // resets it to -999.
            get
            {
                return (double)m_Variables["TxRefPower"].Value;
            }
            set
            {
                m_Variables["TxRefPower"].Value = value;
            }
        }

        /// <summary>
        /// Get/Set MaxRfEnvPower
        /// </summary>
        public double MaxRfEnvPower
        {
            // Holds the envelope peak after the channel 0 capture, and is overwritten with the Tx
            // channel power when that channel finishes.
            get
            {
                return (double)m_Variables["MaxRfEnvPower"].Value;
            }
            set
            {
                m_Variables["MaxRfEnvPower"].Value = value;
            }
        }

        /// <summary>
        /// Get/Set GuardIntervalStart
        /// </summary>
        public double GuardIntervalStart
        {
            get
            {
                return (double)m_Variables["GuardIntervalStart"].Value;
            }
            set
            {
                m_Variables["GuardIntervalStart"].Value = value;
            }
        }

        /// <summary>
        /// Get/Set BurstFallingEdge
        /// </summary>
        public double BurstFallingEdge
        {
            get
            {
                return (double)m_Variables["BurstFallingEdge"].Value;
            }
            set
            {
                m_Variables["BurstFallingEdge"].Value = value;
            }
        }
        
        /// <summary>
        /// Get/Set Pos1MHzTxPower
        /// </summary>
        public double Pos1MHzTxPower
        {
            get
            {
                return (double)m_Variables["Pos1MHzTxPower"].Value;
            }
            set
            {
                m_Variables["Pos1MHzTxPower"].Value = value;
            }
        }

        /// <summary>
        /// Get/Set Neg1MHzTxPower
        /// </summary>
        public double Neg1MHzTxPower
        {
            get
            {
                return (double)m_Variables["Neg1MHzTxPower"].Value;
            }
            set
            {
                m_Variables["Neg1MHzTxPower"].Value = value;
            }
        }

        /// <summary>
        /// Get/Set IQ_Data_dBm
        /// </summary>
        public ArraySegmentEx<float> IQ_Data_dBm
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["IQ_Data_dBm"].Value;
            }
            set
            {
                m_Variables["IQ_Data_dBm"].Value = value;
            }
        }

        /// <summary>
        /// Get/Set ZeroSpanTrace
        /// </summary>
        public ArraySegmentEx<float> ZeroSpanTrace
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["ZeroSpanTrace"].Value;
            }
            set
            {
                m_Variables["ZeroSpanTrace"].Value = value;
            }
        }

        /// <summary>
        /// Get/Set SpecTraceOut
        /// </summary>
        public ArraySegmentEx<float> SpecTraceOut
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["SpecTraceOut"].Value;
            }
            set
            {
                m_Variables["SpecTraceOut"].Value = value;
            }
        }

        /// <summary>
        /// Get/Set BandPowers
        /// </summary>
        public ArraySegmentEx<float> BandPowers
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["BandPowers"].Value;
            }
            set
            {
                m_Variables["BandPowers"].Value = value;
            }
        }
        
        /// <summary>
        /// Get ErrorStatus
        /// </summary>
        public IbemEnums.ErrorStatus BluetoothResult_ErrorStatus
        {
            // The property name differs from its backing key, which is "ErrorStatus".
            get
            {
                return (IbemEnums.ErrorStatus)m_Variables["ErrorStatus"].Value;
            }
        }
        
        #endregion
        
        /// <summary>
        /// Sets the IQ capacity before any segment allocation reads MAX_IQ_POINTS.
        /// </summary>
        public IbemSweep()
		{
		    GetMaxIQPoints();
        }
        
        private void GetMaxIQPoints()
        {
            ///1 sec / 500ns = 2000000 ~ need one more bin that is the reason to get 2000001
            MAX_IQ_POINTS = 2000001;
        }
        
		#region Functions

		#region MeasurementBase Processing Loop
        /// <summary>
        /// Initialize measurement.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            // The segments are created here, empty, so that OnAllocateArraySegments has objects to
            // allocate into and the properties never return null during setup.
            base.Initialize(handler);
            
            IQ_Data_dBm = new ArraySegmentEx<float>();
            ZeroSpanTrace = new ArraySegmentEx<float>();
            SpecTraceOut = new ArraySegmentEx<float>();
            BandPowers = new ArraySegmentEx<float>();
        }
        
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);
            // Fixed capacities: the two traces and _holdTrace hold up to MAX_IQ_POINTS samples,
            // while SetupTask resizes SpecTraceOut and BandPowers within these capacities.
            AllocSegment(IQ_Data_dBm, MAX_IQ_POINTS);
            AllocSegment(ZeroSpanTrace, MAX_IQ_POINTS);
            AllocSegment(SpecTraceOut, 811);
            AllocSegment(BandPowers, 81);
            AllocSegment(_holdTrace, MAX_IQ_POINTS);
        }
        
        /// <summary>
        /// Registers every key the properties rely on, with its default value and type; a key
        /// missing here makes the matching accessor fail.
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();
            m_Variables.Add("Impedance", 50d);
            m_Variables.Add("TxFrequency", 2.402e9);
            m_Variables.Add("StartFrequency", 2.40105e9);
            
            m_Variables.Add("ClearPeakHold", true);
            m_Variables.Add("GuardInterval", 5);
            
            // The trace entries start as null and are replaced with real segments in Initialize.
            m_Variables.Add("BandPowers", null);
            m_Variables.Add("BandPowersStartFreq", 2.40055e9);
            m_Variables.Add("BandPowersStopFreq", 2.48155e9);
            
            m_Variables.Add("TxRefIndex", 3);
            m_Variables.Add("TxRefPower", -999d);
            m_Variables.Add("MaxRfEnvPower", -999d);
            
            m_Variables.Add("GuardIntervalStart", 0d);
            m_Variables.Add("BurstFallingEdge", 0d);
            
            m_Variables.Add("Pos1MHzTxPower", -999d); 
            m_Variables.Add("Neg1MHzTxPower", -999d); 
            m_Variables.Add("OutputBinPower", -999d); 
            
            m_Variables.Add("IQ_Data_dBm", null);
            m_Variables.Add("ZeroSpanTrace", null);
            m_Variables.Add("SpecTraceOut", null);
            
            m_Variables.Add("DetectType", IbemEnums.DetectType.Average);
            m_Variables.Add("FftOverlapFactor", 0d);
            
            m_Variables.Add("StatusBits", new Hashtable());
            m_Variables.Add("ErrorStatus", IbemEnums.ErrorStatus.NoError);
        }
        protected override void AbortTask()
        {
            base.AbortTask();
        }
        /// <summary>
        /// Configures one run: acquisition settings, counters, the first tuning frequency, then
        /// cleared result arrays; Setup is called before the arrays are cleared.
        /// </summary>
        protected override void SetupTask()
        {
            base.SetupTask();
            // Averaging on the acquisition side is turned off so that acquisitions are combined
            // only in GetHoldTrace.
            m_AcqHandler.VbwAvgTypeAuto = false;
            m_AcqHandler.VbwAvgType = Agilent.SA.GPSA.AverageType.Off;
            
            // Gate view for channel 0: a zero-span capture, SweepTime GateViewSweepTime (1.4 ms by
            // default), triggered by the gate source, level and polarity, with gating off and a 50
            // MHz VBW.
            if (m_gateView && m_indexToExecute == 0)  
            {   
                SetPhysicsParams();            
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
                m_AcqHandler.AutoTriggerTime = 1;
        
                m_AcqHandler.FrameTriggerPeriod = FrameTriggerPeriod;
                m_AcqHandler.FrameTriggerSync = FrameTriggerSyncSource;
                
                m_AcqHandler.FrameTrigOffsetOnce = FrameTriggerOffsetOnce;
                                
                m_AcqHandler.RFBurstTriggerBandwidth = RFBurstTriggerBandwidth;
                m_AcqHandler.RfBurstTriggerLevelType = RFBurstTriggerLevelType;
                m_AcqHandler.VideoBW = 50e6;
                m_AcqHandler.GateState = false;
            }
            else
            {
                PhysicsNormalSetting();
            }
            
            // Resetting these counters is required because DoPostProcess resumes from them; stale
            // values from an aborted run would leave the bin loop starting at its end.
            m_RfEnvelopeFlag = true;
            m_IntegBinNum = 0;
            m_holdNum = 0;
            
            // Channel 0 first tunes to TxFrequency for the envelope capture; other channels go
            // straight to bin 0, e.g. channel 3 with the default start gives 2.40455e9.
            m_AcqHandler.CenterFrequency = (m_indexToExecute == 0) ? TxFrequency :
                                           m_startFrequency + 1e6 * m_indexToExecute;
            m_AcqHandler.ADCDither = true;

            m_AcqHandler.Setup();
            
            // Filled with 1e-22 linear so that a channel sum never reaches Log10(0); an untouched
            // channel would report 10*log10(10*1e-22)+10 = -200 dBm.
            if (SpecTraceOut != null)
            {
                if (SpecTraceOut.Count != m_totalChannel*IntegBinNum)
                {
                    SpecTraceOut.Resize(m_totalChannel*IntegBinNum);
                }
                
                for (int i = 0; i < SpecTraceOut.Length; i++)
                {
                    SpecTraceOut[i] = 1e-22f;
                }
            }
            
            // -999 marks channels that have not been measured in this run.
            if (BandPowers != null)
            {
                if (BandPowers.Count != m_totalChannel)
                {
                    BandPowers.Resize(m_totalChannel);
                }

                for (int i = 0; i < BandPowers.Count; i++)
                {
                    BandPowers[i] = -999;
                }
            }
            
            TxRefPower = -999;
            Neg1MHzTxPower = -999;
            Pos1MHzTxPower = -999;
        }
                
		#endregion
              
        /// <summary>
        /// Applies the user's sweep, trigger, VBW and gate settings for the bin acquisitions; span
        /// is always 0, so each acquisition is a time trace at one frequency.
        /// </summary>
        private void PhysicsNormalSetting()
        {
            m_AcqHandler.SweepTime = SweepTime;
            m_AcqHandler.Span = 0;
            
            m_AcqHandler.TriggerType = ConvertedTriggerSource(TriggerSource);            
            m_AcqHandler.TriggerLevel = TriggerLevel;
            m_AcqHandler.TriggerSlope = TriggerSlope;
            m_AcqHandler.TriggerDelayState = TriggerDelayState;
            m_AcqHandler.TriggerDelay = TriggerDelay;

            m_AcqHandler.TriggerHoldoffMode = TriggerHoldoffMode;
            m_AcqHandler.TriggerHoldoff = TriggerHoldoff;
            m_AcqHandler.AutoTrigger = (bool)m_Variables["AutoTrigger"].Value;
            m_AcqHandler.AutoTriggerTime = 1;
    
            m_AcqHandler.FrameTriggerPeriod = FrameTriggerPeriod;
            m_AcqHandler.FrameTriggerSync = FrameTriggerSyncSource;
            
            m_AcqHandler.FrameTrigOffsetOnce = FrameTriggerOffsetOnce;
                            
            m_AcqHandler.RFBurstTriggerBandwidth = RFBurstTriggerBandwidth;
            m_AcqHandler.RfBurstTriggerLevelType = RFBurstTriggerLevelType;
            m_AcqHandler.VideoBW = VideoBW;
            m_AcqHandler.GateState = GateState;           
            
            // Placed after the FrameTriggerSync assignment on purpose: when NeedSyncTrace is set,
            // the sync source is forced to None and the user value is overwritten.
            if (NeedSyncTrace)
            {
                m_AcqHandler.FrameTriggerSync = PeriodTrigSyncSource.None;
            }
        }
     
        /// <summary>
        /// Maps each gate source to the trigger source that fires on the same signal, e.g. RFBurst
        /// to IFMag; any other source falls back to Immediate.
        /// </summary>
        private static Agilent.SA.Types.TriggerSource ConvertGateSourceToTriggerType(GateSource gateSource)
        {
            switch (gateSource)
            {
                case GateSource.ExtFront:
                    return Agilent.SA.Types.TriggerSource.Ext1;

                case GateSource.ExtRear:
                    return Agilent.SA.Types.TriggerSource.Ext2;

                case GateSource.Line:
                    return Agilent.SA.Types.TriggerSource.Line;

                case GateSource.Period:
                    return Agilent.SA.Types.TriggerSource.FrameTrigger;

                case GateSource.RFBurst:
                    return Agilent.SA.Types.TriggerSource.IFMag;

                case GateSource.Video:
                    return Agilent.SA.Types.TriggerSource.VideoRes;

                default:
                    return Agilent.SA.Types.TriggerSource.Immediate;
            }
        }

        /// <summary>
        /// Any polarity other than Negative becomes a positive slope.
        /// </summary>
        private static TriggerSlope ConvertGatePolarityToTriggerSlope(GatePolarity gatePolarity)
        {
            switch (gatePolarity)
            {
                case GatePolarity.Positive:
                    return TriggerSlope.Positive;

                case GatePolarity.Negative:
                    return TriggerSlope.Negative;

                default:
                    return TriggerSlope.Positive;
            }
        }
		protected override void DoPartialDataProcess()
		{
		}

        /// <summary>
        /// Handles the acquisition that has just completed: first the channel 0 envelope, then one
        /// hold step of the current bin, and after the last bin the band-power result. Progress is
        /// kept in m_IntegBinNum, m_holdNum and m_RfEnvelopeFlag, and base.ExecuteTask is called
        /// whenever more acquisitions are needed.
        /// </summary>
        protected override void DoPostProcess()
        {
            // On abort the counters are set to their end values, so the bin loop counts as
            // finished, and the method returns without raising Completed.
            if (m_Aborted)
            {
                m_IntegBinNum = IntegBinNum;
                m_holdNum = MaxHoldNum;
                return;
            }

            if (m_AcqHandler.Data == null)
            {
                return;
            }

            m_Variables["StatusBits"].Value = m_AcqHandler.Variables["StatusBits"].Value;

            // Envelope branch, taken once per channel 0 run: it stores the trace, records the peak
            // power, retunes to bin 0 with the normal settings, and requests the first bin
            // acquisition.
            if (m_indexToExecute == 0 && m_RfEnvelopeFlag)
            {
                if (IndexToExecute == 1 || IndexToExecute == 0)
                {
                    IMessageService messageService = InstrumentServiceProvider.GetService<IMessageService>();

                    if (messageService != null)
                    {
                        messageService.PostPopupAdvisoryMsg("Measurement is in Progress...");
                    }
                }

                m_RfEnvelopeFlag = false;
                m_IntegBinNum = 0;
                m_holdNum = 0;

                GetRfEnvelope();

                IQ_Data_dBm.CopyTo(ZeroSpanTrace);
                m_currentBinPower = GetMaxBinPower();

                // GetMaxBinPower returned Pow(10,(peak-10)/10); this applies the inverse, so
                // MaxRfEnvPower equals the peak sample in the units of the data.
                m_Variables["MaxRfEnvPower"].Value = 10 * Math.Log10(m_currentBinPower) + 10;

                PhysicsNormalSetting();
                // With m_indexToExecute 0 and m_IntegBinNum 0, this is m_startFrequency, the
                // centre of bin 0.
                m_AcqHandler.CenterFrequency = m_startFrequency +
                                              1e6 * m_indexToExecute +
                                              100000 * m_IntegBinNum;
                m_AcqHandler.ResolutionBW = ResolutionBW;
                m_AcqHandler.VideoBW = VideoBW;
                m_AcqHandler.Setup();

                base.ExecuteTask();
                return;
            }

            // Hold step: merges the acquisition into _holdTrace and rewrites this bin's
            // SpecTraceOut slot each time, so the slot finally holds the mean after MaxHoldNum
            // acquisitions.
            if (m_IntegBinNum < IntegBinNum)
            {
                if (m_holdNum < MaxHoldNum)
                {
                    GetHoldTrace();
                    m_currentBinPower = GetAvgBinPower();
                    SpecTraceOut[m_indexToExecute*IntegBinNum+m_IntegBinNum] = m_currentBinPower;
                    
                    m_holdNum += 1;
                    // The bin is done: move 100 kHz up. After bin 9 this tunes to m_startFrequency
                    // + (n+1)*1e6, which GetBandPowerResults depends on.
                    if (m_holdNum >= MaxHoldNum)
                    {
                        m_IntegBinNum += 1;

                        m_holdNum = 0;

                        m_AcqHandler.CenterFrequency = m_startFrequency +
                                                      1e6 * m_indexToExecute +
                                                      100000 * m_IntegBinNum;
                        m_AcqHandler.Setup();
                    }
                }
                else
                {
                    AssertUtil.DebugAssert(Name, false,
                                 "unexpected condition: m_holdNum >= MaxHoldNum", "", null);
                }
            }
            else
            {
                AssertUtil.DebugAssert(Name, false,
                             "unexpected condition: m_IntegBinNum >= IntegBinNum", "", null);
            }

            // Bins 0 to 9 still need acquisitions, so another one is requested and the result
            // steps below are skipped.
            if (m_IntegBinNum < IntegBinNum)
            {
                base.ExecuteTask();
                return;
            }

            // Copies the last acquisition into IQ_Data_dBm and sets the band-power frequency range
            // before the channel result is computed.
            GetRfEnvelope();

            GetBandPowerResults();
            
            m_IntegBinNum = 0;
            m_holdNum = 0;

            // Sets the tuning for the next channel's bin 0, (n+1)*1e6 above the start; the
            // comparisons in GetBandPowerResults were already made against the earlier value.
            m_AcqHandler.CenterFrequency = m_startFrequency +
                                          1e6 * (m_indexToExecute+1) +
                                          100000 * m_IntegBinNum;

            if (IndexToExecute == 1 || IndexToExecute == 0)
            {
                IMessageService messageService = InstrumentServiceProvider.GetService<IMessageService>();

                if (messageService != null)
                {
                    messageService.ClearPopupAdvisoryMsg();
                }
            }

            if (!m_Aborted)
            {
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Sums the ten linear bin powers of the current channel in SpecTraceOut and converts the
        /// sum back with 10*log10(x)+10; e.g. ten bins of 1.0 give 10*log10(10)+10 = 20. The
        /// channel is found from the centre frequency left after the last bin: (n+1)*1e6 above the
        /// start, minus 550 kHz, gives start + n*1e6 + 450 kHz, so channel 0 with the defaults
        /// lands exactly on 2.402e9. That value is compared for exact equality with TxFrequency and
        /// with TxFrequency plus or minus 1 MHz.
        /// </summary>
        private void GetBandPowerResults()
        {
            // The same offset is used in reverse: with TxFrequency 2.480e9, (2.480e9 - 2.40155e9 -
            // 450e3)/1e6 = 78.
            TxRefIndex = (int)((TxFrequency - StartFrequency - 450e3)/1e6);

            // The Tx channel also overwrites MaxRfEnvPower, replacing the envelope peak recorded
            // earlier.
            if (m_AcqHandler.CenterFrequency-550e3 == TxFrequency)
            {
                double bandPowerSum = 0;
                for (int i = 0; i < IntegBinNum; i++)
                {
                    bandPowerSum += SpecTraceOut[m_indexToExecute*IntegBinNum+i];
                }
                
                bandPowerSum = 10*Math.Log10(bandPowerSum)+10;
                
                BandPowers[m_indexToExecute] = (float)bandPowerSum;
                
                MaxRfEnvPower = bandPowerSum;
                TxRefPower = bandPowerSum;
            }
            else if (m_AcqHandler.CenterFrequency-550e3 == TxFrequency-1e6)
            {
                double bandPowerSum = 0;
                for (int i = 0; i < IntegBinNum; i++)
                {
                    bandPowerSum += SpecTraceOut[m_indexToExecute*IntegBinNum+i];
                }
                
                bandPowerSum = 10*Math.Log10(bandPowerSum)+10;
                
                BandPowers[m_indexToExecute] = (float)bandPowerSum;
                Neg1MHzTxPower = bandPowerSum;
            }
            else if (m_AcqHandler.CenterFrequency-550e3 == TxFrequency+1e6)
            {
                double bandPowerSum = 0;
                for (int i = 0; i < IntegBinNum; i++)
                {
                    bandPowerSum += SpecTraceOut[m_indexToExecute*IntegBinNum+i];
                }
                
                bandPowerSum = 10*Math.Log10(bandPowerSum)+10;
                
                BandPowers[m_indexToExecute] = (float)bandPowerSum;
                Pos1MHzTxPower = bandPowerSum;
            }
            else
            {
                double bandPowerSum = 0;
                for (int i = 0; i < IntegBinNum; i++)
                {
                    bandPowerSum += SpecTraceOut[m_indexToExecute*IntegBinNum+i];
                }
                
                bandPowerSum = 10*Math.Log10(bandPowerSum)+10;
                
                BandPowers[m_indexToExecute] = (float)bandPowerSum;
            }        
        }    
        
        /// <summary>
        /// Copies the current acquisition into IQ_Data_dBm, resizing it to DataAmount, and sets the
        /// band range to start at 50 kHz below m_startFrequency and span TotalChannel MHz (2.4015e9
        /// to 2.4805e9 with the defaults).
        /// </summary>
        private void GetRfEnvelope()
        {
            int dataAmount = m_AcqHandler.DataAmount;
            
            if (IQ_Data_dBm.Count != dataAmount)
            {
                IQ_Data_dBm.Resize(dataAmount);
            }

            for (int i = 0; i < dataAmount; i++)
            {
                IQ_Data_dBm[i] = (float)m_AcqHandler.Data[i];
            }
            
            BandPowersStartFreq = m_startFrequency - 50e3;
            BandPowersStopFreq = BandPowersStartFreq + m_totalChannel * 1e6;
        }     
        
        /// <summary>
        /// Finds the largest sample, starting from -999 so that an empty acquisition yields that
        /// floor, and returns it as linear power through Pow(10,(x-10)/10); e.g. a 20 peak becomes
        /// 10.
        /// </summary>
        private float GetMaxBinPower()
        {
            int dataAmount = m_AcqHandler.DataAmount;
            
            double sum = -999;
            
            for (int i = 0; i < dataAmount; i++)
            {
                if (sum < m_AcqHandler.Data[i])
                {
                    sum = m_AcqHandler.Data[i];
                }  
            }
            
            sum = Math.Pow(10, (sum - 10) / 10);
            
            return (float)sum;
        }
        
        /// <summary>
        /// Resizes _holdTrace to the acquisition length and combines the linear samples into it.
        /// The first acquisition of a bin, or NonAverage mode, overwrites the trace, which is what
        /// clears the previous bin.
        /// </summary>
        private void GetHoldTrace()
        {
            int  tmpDataAmt = m_AcqHandler.Data.Length;
            
            if (_holdTrace.Length!= tmpDataAmt)
            {
                _holdTrace.Resize(tmpDataAmt);
            }
            
            if(m_holdNum == 0 || m_averageType == IbemEnums.AverageTypeSelection.NonAverage)
            {
                for (int i = 0; i < tmpDataAmt; i++)
                {
                    _holdTrace[i] = (float)Math.Pow(10, (m_AcqHandler.Data[i]-10)/10);
                }
                
                return;
            }
            
            if (m_averageType == IbemEnums.AverageTypeSelection.Average)
            {
                for (int i = 0; i < tmpDataAmt; i++)
                {
                    float dataInLinear = (float)Math.Pow(10, (m_AcqHandler.Data[i]-10)/10);
                    // Running mean: with two acquisitions already combined at 2.0, a new 5.0 gives
                    // (2*2.0 + 5.0)/3 = 3.0.
                    _holdTrace[i] = (m_holdNum*_holdTrace[i]+dataInLinear)/(m_holdNum+1);
                }
                return;
            }
            
            if (m_averageType == IbemEnums.AverageTypeSelection.MaxHold)
            {
                for (int i = 0; i < tmpDataAmt; i++)
                {
                    _holdTrace[i] = Math.Max(_holdTrace[i], (float)Math.Pow(10, (m_AcqHandler.Data[i]-10)/10));
                }
                return;
            }
            
            if (m_averageType == IbemEnums.AverageTypeSelection.MinHold)
            {
                for (int i = 0; i < tmpDataAmt; i++)
                {
                    _holdTrace[i] = Math.Min(_holdTrace[i], (float)Math.Pow(10, (m_AcqHandler.Data[i]-10)/10));
                }
                return;
            }
        }
        
        /// <summary>
        /// Mean of the combined linear trace; this is the bin power stored in SpecTraceOut.
        /// </summary>
        private float GetAvgBinPower()
        {
            int tmpDataAmt = _holdTrace.Length;
            float sum = 0;
            for (int i = 0; i < tmpDataAmt; i++)
            {
                sum += _holdTrace[i];  
            }
            return sum/tmpDataAmt;
        }
		#endregion

        /// <summary>
        /// a convient function to compute the remainder in mathematical sense
        /// </summary>
        private double DivRemainder(double x,double y)
        {
            // Floored remainder, whose sign follows y: DivRemainder(-1, 3) = -1 - (-1)*3 = 2,
            // while the % operator gives -1.
            return x - Math.Floor(x / y)*y;
        }    
		
		/// <summary>
		/// Shrinks each trace to zero length; SetupTask and the acquisition steps resize them again
		/// before they are written.
		/// </summary>
		public override void PrepareResources()
		{
		   if  (IQ_Data_dBm != null)
            {           
                 IQ_Data_dBm.Resize(0);            
            }
            
            if  (ZeroSpanTrace != null)
            {           
                 ZeroSpanTrace.Resize(0);            
            }
            
            if  (SpecTraceOut != null)
            {           
                 SpecTraceOut.Resize(0);                     
            }
            
            if  (BandPowers != null)
            {           
                 BandPowers.Resize(0);                
            }
            
            if  (_holdTrace != null)
            {           
                 _holdTrace.Resize(0);            
            }
		}

		/// <summary>
		/// Performs the same zero-length resize as PrepareResources on all five segments, checking
		/// each for null.
		/// </summary>
		public override void ReleaseResources()
		{
		    if  (IQ_Data_dBm != null)
            {           
                IQ_Data_dBm.Resize(0);            
            }
          
            if  (ZeroSpanTrace != null)
            {           
                ZeroSpanTrace.Resize(0);            
            }
          
            if  (SpecTraceOut != null)
            {           
                SpecTraceOut.Resize(0);            
            }
          
            if  (BandPowers != null)
            {           
                BandPowers.Resize(0);            
            }
          
            if  (_holdTrace != null)
            {           
                _holdTrace.Resize(0);            
            }
		}
	}
}
