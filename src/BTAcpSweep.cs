/*
 * Measures power in each 1 MHz channel, one channel per setup, by stepping the acquisition handler
 * through ten 100 kHz bins. SetupTask configures the handler, centers it on TxFrequency and resets
 * the result arrays. The first DoPostProcess keeps that acquisition as the RF envelope, retunes to
 * the channel's first bin and starts the next acquisition. Each later DoPostProcess folds the
 * data's peak into that bin's SpecTraceOut slot, and moves to the next bin after MaxHoldNum
 * passes. After the tenth bin the bins are summed into BandPowers and the completed event is
 * raised; the counters and m_Variables carry the state between calls.
 */
namespace Agilent.SA.MAC
{
    using Agilent.Common.MemoryManager;
    using Agilent.Physics;
    using Agilent.SA.InstInterfaces;
    using Agilent.SA.MAC.BTAcpEnums;
    using Agilent.SA.MAC.PhysicsEnums;
    using Agilent.SA.Utils;
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using PeriodTrigSyncSource = Agilent.SA.MAC.PhysicsEnums.PeriodTrigSyncSource;

    /// <summary>
    /// Results live in m_Variables behind the properties below, so outside readers and this class
    /// share one store; the fields hold the sweep position, averaging choice and gate-view
    /// settings.
    /// </summary>
    public class BTAcpSweep : MacGateSweptMeasBase
    {
        public bool Average_State;
        private AverageModeSelection m_averageMode;
        private int m_averageNumber = 10;
        /// <summary>
        /// Set by AverageMaxBinPower to the one-based pass number at the current bin (m_holdNum +
        /// 1), so during a sweep it runs from 1 to MaxHoldNum.
        /// </summary>
        private int m_averageCount = 0;
        /// <summary>
        /// With these defaults AverageMaxBinPower keeps the largest peak seen over the MaxHoldNum
        /// passes at each bin.
        /// </summary>
        private bool m_averageState = true;
        private AverageTypeSelection m_averageType = AverageTypeSelection.MaxHold;
        /// <summary>
        /// Linear power from GetMaxBinPower for the latest acquisition; AverageMaxBinPower combines
        /// it with the value already stored for the bin.
        /// </summary>
        private float m_currentBinPower;
        /// <summary>
        /// Bins per channel: the center steps 100 kHz per bin, so ten bins cover the 1 MHz channel
        /// spacing, and each channel owns ten consecutive SpecTraceOut slots.
        /// </summary>
        private const int IntegBinNum = 10;
        /// <summary>
        /// Acquisitions already folded into the current bin; it returns to 0 when the bin advances.
        /// </summary>
        private int m_holdNum;
        /// <summary>
        /// Current bin within the channel, 0 to IntegBinNum - 1; reaching IntegBinNum ends the
        /// channel.
        /// </summary>
        private int m_IntegBinNum;
        /// <summary>
        /// Set by GetMaxIQPoints in the constructor and used as the capacity of IQ_Data_dBm and
        /// ZeroSpanTrace.
        /// </summary>
        private int MAX_IQ_POINTS;
        /// <summary>
        /// Acquisitions per bin; with the defaults one channel takes one envelope acquisition plus
        /// 10 × 10 = 100 bin acquisitions.
        /// </summary>
        public int MaxHoldNum = 10;
        /// <summary>
        /// When m_gateView is set, SetupTask takes the envelope acquisition with this sweep time
        /// and the gate's trigger settings instead of the normal ones.
        /// </summary>
        private double m_gateViewSweepTime = 0.0014;
        private bool m_gateView = false;
        private double m_RfEnvelopeRbw = 3000000;
        private bool m_RfEnvelopeFlag = true;
        private object m_lockObj = new object();
        /// <summary>
        /// Center of the first channel's bin 0: MIN_START_FREQ + 550 kHz = 2401.55 MHz. The
        /// StartFrequency property reads and writes this field, not the StartFrequency entry in
        /// m_Variables.
        /// </summary>
        private double m_startFrequency = (BTAcpConstants.MIN_START_FREQ + 550000.0);
        /// <summary>
        /// 79, the value of MAX_CHANNEL_NUM; it sets the sizes SetupTask gives SpecTraceOut and
        /// BandPowers and the width of the BandPowers frequency range.
        /// </summary>
        private int m_totalChannel = 0x4f;
        /// <summary>
        /// Channel being measured; it selects the SpecTraceOut slots index × 10 to index × 10 + 9
        /// and one BandPowers slot. Index 3 puts bin 0 at 2401.55 + 3 = 2404.55 MHz and bin 9 at
        /// 2405.45 MHz.
        /// </summary>
        private int m_indexToExecute = 1;

        public BTAcpSweep()
        {
            // MAX_IQ_POINTS is set here because OnAllocateArraySegments sizes the IQ segments from
            // it.
            this.GetMaxIQPoints();
        }

        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);
            // The setters put these empty segments into m_Variables, where the result properties
            // and OnAllocateArraySegments reach them.
            this.IQ_Data_dBm = new ArraySegmentEx<float>();
            this.ZeroSpanTrace = new ArraySegmentEx<float>();
            this.SpecTraceOut = new ArraySegmentEx<float>();
            this.BandPowers = new ArraySegmentEx<float>();
        }

        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);
            this.AllocSegment<float>(this.IQ_Data_dBm, this.MAX_IQ_POINTS);
            this.AllocSegment<float>(this.ZeroSpanTrace, this.MAX_IQ_POINTS);
            // 791 slots cover the default 79 channels × 10 bins = 790 that SetupTask resizes
            // SpecTraceOut to, and 79 gives one BandPowers entry per channel.
            this.AllocSegment<float>(this.SpecTraceOut, 791);
            this.AllocSegment<float>(this.BandPowers, 79);
        }

        protected override void AbortTask()
        {
            base.AbortTask();
        }

        protected override void DoPartialDataProcess()
        {
        }

        protected override void DoPostProcess()
        {
            if (base.m_Aborted)
            {
                // After an abort the counters are parked at their limits and no completed event is
                // raised; the next envelope pass below sets them back to zero.
                this.m_IntegBinNum = IntegBinNum;
                this.m_holdNum = this.MaxHoldNum;
            }
            else if (base.m_AcqHandler.Data != null)
            {
                // Status bits of the latest acquisition are copied on every pass, the envelope
                // pass included.
                this.m_Variables["StatusBits"].Value = m_AcqHandler.Variables["StatusBits"].Value;
                // The envelope pass runs only once per setup, because SetupTask sets
                // m_RfEnvelopeFlag and this block clears it. It runs for any channel index.
                if (this.m_RfEnvelopeFlag)
                {
                    // The advisory popup appears only for channel index 0 or 1, and is cleared for
                    // the same indices when the channel finishes.
                    if ((this.IndexToExecute == 1) || (this.IndexToExecute == 0))
                    {
                        IMessageService service = InstrumentServiceProvider.GetService<IMessageService>();
                        if (service != null)
                        {
                            service.PostPopupAdvisoryMsg("Measurement is in Progress...");
                        }
                    }
                    this.m_RfEnvelopeFlag = false;
                    this.m_IntegBinNum = 0;
                    this.m_holdNum = 0;
                    // The acquisition SetupTask started, centered on TxFrequency, becomes the
                    // envelope: copied into IQ_Data_dBm and then into ZeroSpanTrace.
                    this.GetRfEnvelope();
                    this.IQ_Data_dBm.CopyTo<float>(this.ZeroSpanTrace);
                    this.m_currentBinPower = this.GetMaxBinPower();
                    // GetMaxBinPower returns 10^((peak − 10)/10), so 10·log10(p) + 10 gives the
                    // peak back: a peak of −20 gives 10^−3, and 10·log10(10^−3) + 10 = −20.
                    this.m_Variables["MaxRfEnvPower"].Value = (10.0 * Math.Log10(m_currentBinPower)) + 10.0;
                    // Swaps any gate-view envelope settings back to the normal trigger and sweep
                    // settings before the bin acquisitions; RBW is set here because
                    // PhysicsNormalSetting does not set it.
                    this.PhysicsNormalSetting();
                    base.m_AcqHandler.ResolutionBW = this.ResolutionBW;
                    base.m_AcqHandler.VideoBW = this.VideoBW;
                    // With m_IntegBinNum just zeroed this is the channel's bin 0, m_startFrequency
                    // + index MHz.
                    base.m_AcqHandler.CenterFrequency = (this.m_startFrequency + (1000000.0 * this.m_indexToExecute)) + (100000.0 * this.m_IntegBinNum);
                    // The handler is set up with the new center before ExecuteTask starts the
                    // first bin acquisition.
                    m_AcqHandler.Setup();
                    base.ExecuteTask();
                }
                else
                {
                    if (this.m_IntegBinNum < IntegBinNum)
                    {
                        if (this.m_holdNum < this.MaxHoldNum)
                        {
                            // This acquisition's peak, as linear power, is folded into the bin's
                            // slot; index 2 at bin 4 writes SpecTraceOut[24]. AverageMaxBinPower
                            // reads the old value of that slot before the assignment stores the
                            // result.
                            this.m_currentBinPower = this.GetMaxBinPower();
                            this.SpecTraceOut[(this.m_indexToExecute * IntegBinNum) + this.m_IntegBinNum] = this.AverageMaxBinPower(this.SpecTraceOut);
                            this.m_holdNum++;
                            // After MaxHoldNum passes the bin is done: advance one bin, 100 kHz
                            // up, and set up the handler there. After bin 9 this lands on the next
                            // channel's bin 0, start + (index + 1) MHz, and m_IntegBinNum reaches
                            // IntegBinNum.
                            if (this.m_holdNum >= this.MaxHoldNum)
                            {
                                this.m_IntegBinNum++;
                                this.m_holdNum = 0;
                                base.m_AcqHandler.CenterFrequency = (this.m_startFrequency + (1000000.0 * this.m_indexToExecute)) + (100000.0 * this.m_IntegBinNum);
                                m_AcqHandler.Setup();
                            }
                        }
                        else
                        {
                            // Out-of-range counters leave SpecTraceOut untouched; the check below
                            // still decides between acquiring again and finishing.
                            AssertUtil.DebugAssert(this.Name, false, "unexpected condition: m_holdNum >= MaxHoldNum", "", (Exception) null);
                        }
                    }
                    else
                    {
                        AssertUtil.DebugAssert(this.Name, false, "unexpected condition: m_IntegBinNum >= IntegBinNum", "", (Exception) null);
                    }
                    // Keep acquiring until all ten bins are done; then the channel is finished.
                    if (this.m_IntegBinNum < IntegBinNum)
                    {
                        base.ExecuteTask();
                    }
                    else
                    {
                        // Copies the last bin acquisition into IQ_Data_dBm over the envelope data,
                        // which ZeroSpanTrace still holds, and sets the BandPowers frequency
                        // range.
                        this.GetRfEnvelope();
                        // Runs while the handler center is still start + (index + 1) MHz, which
                        // GetBandPowerResults uses to tell the Tx channel and its ±1 MHz
                        // neighbours apart.
                        this.GetBandPowerResults();
                        this.m_IntegBinNum = 0;
                        this.m_holdNum = 0;
                        // The center stays at the next channel's bin 0, the same value the last
                        // bin step already set.
                        base.m_AcqHandler.CenterFrequency = (this.m_startFrequency + (1000000.0 * (this.m_indexToExecute + 1))) + (100000.0 * this.m_IntegBinNum);
                        if ((this.IndexToExecute == 1) || (this.IndexToExecute == 0))
                        {
                            IMessageService service2 = InstrumentServiceProvider.GetService<IMessageService>();
                            if (service2 != null)
                            {
                                service2.ClearPopupAdvisoryMsg();
                            }
                        }
                        // An abort that arrives by this point suppresses the completed event.
                        if (!base.m_Aborted)
                        {
                            base.SafeInvokeCompletedEvent(this, EventArgs.Empty);
                        }
                    }
                }
            }
        }

        private void GetBandPowerResults()
        {
                // Channel index of TxFrequency: with TxFrequency 2402 MHz and StartFrequency
                // 2401.55 MHz, (2402 − 2401.55 − 0.45) MHz / 1 MHz = 0, truncated toward zero by
                // the cast.
                this.TxRefIndex = (int) ((((this.TxFrequency - this.StartFrequency) - 450000.0) / 1000000.0));
            // CenterFrequency − 550 kHz is this channel's frequency: for index k the center here
            // is 2401.55 + k + 1 MHz, giving 2402 + k MHz. Exact equality on the value read back
            // from the handler picks the Tx channel, the channel 1 MHz below, the channel 1 MHz
            // above, or any other channel.
            if ((base.m_AcqHandler.CenterFrequency - 550000.0) == this.TxFrequency)
            {
                // Each branch sums the channel's ten linear bin values and converts with
                // 10·log10(sum) + 10, undoing GetMaxBinPower's −10: ten bins each at −20 give 10 ×
                // 10^−3 = 0.01, so −10 in total.
                double txBandPower = 0.0;
                for (int i = 0; i < IntegBinNum; i++)
                {
                    txBandPower += this.SpecTraceOut[(this.m_indexToExecute * IntegBinNum) + i];
                }
                txBandPower = (10.0 * Math.Log10(txBandPower)) + 10.0;
                this.BandPowers[this.m_indexToExecute] = (float)txBandPower;
                // Only the Tx channel sets TxRefPower and MaxRfEnvPower, replacing the envelope
                // peak stored during the envelope pass.
                this.MaxRfEnvPower = txBandPower;
                this.TxRefPower = txBandPower;
            }
            else if ((base.m_AcqHandler.CenterFrequency - 550000.0) == (this.TxFrequency - 1000000.0))
            {
                double lowerBandPower = 0.0;
                for (int j = 0; j < IntegBinNum; j++)
                {
                    lowerBandPower += this.SpecTraceOut[(this.m_indexToExecute * IntegBinNum) + j];
                }
                lowerBandPower = (10.0 * Math.Log10(lowerBandPower)) + 10.0;
                this.BandPowers[this.m_indexToExecute] = (float)lowerBandPower;
                // The neighbours are kept apart as Neg1MHzTxPower and Pos1MHzTxPower; every
                // branch, the last included, writes BandPowers[index].
                this.Neg1MHzTxPower = lowerBandPower;
            }
            else if ((base.m_AcqHandler.CenterFrequency - 550000.0) == (this.TxFrequency + 1000000.0))
            {
                double upperBandPower = 0.0;
                for (int k = 0; k < IntegBinNum; k++)
                {
                    upperBandPower += this.SpecTraceOut[(this.m_indexToExecute * IntegBinNum) + k];
                }
                upperBandPower = (10.0 * Math.Log10(upperBandPower)) + 10.0;
                this.BandPowers[this.m_indexToExecute] = (float)upperBandPower;
                this.Pos1MHzTxPower = upperBandPower;
            }
            else
            {
                double bandPower = 0.0;
                for (int m = 0; m < IntegBinNum; m++)
                {
                    bandPower += this.SpecTraceOut[(this.m_indexToExecute * IntegBinNum) + m];
                }
                bandPower = (10.0 * Math.Log10(bandPower)) + 10.0;
                this.BandPowers[this.m_indexToExecute] = (float)bandPower;
            }
        }

        private void GetRfEnvelope()
        {
            // IQ_Data_dBm is resized to the handler's point count and filled with the data as
            // float.
            int dataAmount = base.m_AcqHandler.DataAmount;
            if (this.IQ_Data_dBm.Count != dataAmount)
            {
                this.IQ_Data_dBm.Resize(dataAmount);
            }
            for (int i = 0; i < dataAmount; i++)
            {
                this.IQ_Data_dBm[i] = (float) base.m_AcqHandler.Data[i];
            }
            // Band edges: 2401.55 − 0.05 = 2401.5 MHz, and stop = start + TotalChannel MHz, 2480.5
            // MHz for 79 channels.
            this.BandPowersStartFreq = this.m_startFrequency - 50000.0;
            this.BandPowersStopFreq = this.BandPowersStartFreq + (this.m_totalChannel * 1000000.0);
        }

        private float GetMaxBinPower()
        {
            int dataAmount = base.m_AcqHandler.DataAmount;
            // The peak search starts at −999, so with no data (DataAmount 0) or all data at or
            // below −999 the result is 10^(−100.9), which is 0 after the cast to float.
            double peakDbm = -999.0;
            for (int i = 0; i < dataAmount; i++)
            {
                if (peakDbm < base.m_AcqHandler.Data[i])
                {
                    peakDbm = base.m_AcqHandler.Data[i];
                }
            }
            // The peak becomes linear power with a −10 offset: a peak of 0 gives 10^−1 = 0.1;
            // callers add 10 back after taking 10·log10.
            return (float) Math.Pow(10.0, (peakDbm - 10.0) / 10.0);
        }

        private float AverageMaxBinPower(ArraySegmentEx<float> magSqrTrace)
        {
            // One-based pass number at this bin, so the first pass uses count 1.
            this.m_averageCount = this.m_holdNum + 1;
            if (!this.m_averageState || (this.m_averageType == AverageTypeSelection.NonAverage))
            {
                return this.m_currentBinPower;
            }

            // Value stored for this bin so far; on a bin's first pass after SetupTask it still
            // holds the 1e-22 fill.
            float binPower = magSqrTrace[(this.m_indexToExecute * IntegBinNum) + this.m_IntegBinNum];
            if (this.m_averageType == AverageTypeSelection.Average)
            {
                // Running mean: count 3, old 2, new 5 gives (2 × 2 + 5) / 3 = 3; at count 1 the
                // old value has weight zero.
                binPower = (((this.m_averageCount - 1) * binPower) + this.m_currentBinPower) / this.m_averageCount;
            }
            else if (this.m_averageType == AverageTypeSelection.MaxHold)
            {
                if (this.m_averageCount == 1)
                {
                    // Starting from float.MinValue on the first pass drops the stored value, so
                    // the SetupTask fill takes no part in the hold.
                    binPower = float.MinValue;
                }
                binPower = Math.Max(binPower, this.m_currentBinPower);
            }
            else if (this.m_averageType == AverageTypeSelection.MinHold)
            {
                if (this.m_averageCount == 1)
                {
                    // Likewise float.MaxValue on the first pass; otherwise the 1e-22 fill would be
                    // the minimum every time.
                    binPower = float.MaxValue;
                }
                binPower = Math.Min(binPower, this.m_currentBinPower);
            }
            else
            {
                binPower = this.m_currentBinPower;
            }
            return binPower;
        }

        protected override void ConstructVariables()
        {
            base.ConstructVariables();
            // Registers each setting and result the properties below read from m_Variables, with
            // defaults; −999 is the same value SetupTask writes back before each measurement.
            this.m_Variables.Add("Impedance", 50.0);
            this.m_Variables.Add("TxFrequency", 2.402E+09);
            this.m_Variables.Add("StartFrequency", 2.40105E+09);
            this.m_Variables.Add("ClearPeakHold", true);
            this.m_Variables.Add("GuardInterval", 5);
            this.m_Variables.Add("BandPowers", null);
            this.m_Variables.Add("BandPowersStartFreq", BTAcpConstants.MIN_START_FREQ + 550000.0);
            this.m_Variables.Add("BandPowersStopFreq", 2.48055E+09);
            // This default stands until GetBandPowerResults computes the index from TxFrequency.
            this.m_Variables.Add("TxRefIndex", 3);
            this.m_Variables.Add("TxRefPower", -999.0);
            this.m_Variables.Add("MaxRfEnvPower", -999.0);
            this.m_Variables.Add("GuardIntervalStart", 0.0);
            this.m_Variables.Add("BurstFallingEdge", 0.0);
            this.m_Variables.Add("Pos1MHzTxPower", -999.0);
            this.m_Variables.Add("Neg1MHzTxPower", -999.0);
            this.m_Variables.Add("OutputBinPower", -999.0);
            this.m_Variables.Add("IQ_Data_dBm", null);
            this.m_Variables.Add("ZeroSpanTrace", null);
            this.m_Variables.Add("SpecTraceOut", null);
            this.m_Variables.Add("DetectType", DetectType.Average);
            this.m_Variables.Add("FftOverlapFactor", 0.0);
            this.m_Variables.Add("StatusBits", new Hashtable());
            this.m_Variables.Add("ErrorStatus", ErrorStatus.NoError);
        }

        private void GetMaxIQPoints()
        {
            this.MAX_IQ_POINTS = 0x1e8481; //0x1E8481 = 2000001
        }

        /// <summary>
        /// Maps a gate source to the trigger for the gate-view envelope acquisition; any source not
        /// listed falls back to free run.
        /// </summary>
        private static Agilent.SA.Types.TriggerSource ConvertGateSourceToTriggerType(PhysicsEnums.GateSource gateSource)
        {
            switch (gateSource)
            {
                case PhysicsEnums.GateSource.ExtFront:
                    return Agilent.SA.Types.TriggerSource.External1;

                case PhysicsEnums.GateSource.ExtRear:
                    return Agilent.SA.Types.TriggerSource.External2;

                case PhysicsEnums.GateSource.Line:
                    return Agilent.SA.Types.TriggerSource.Line;

                case PhysicsEnums.GateSource.Period:
                    return Agilent.SA.Types.TriggerSource.Periodic;

                case PhysicsEnums.GateSource.RFBurst:
                    return Agilent.SA.Types.TriggerSource.RFBurst;

                case PhysicsEnums.GateSource.Video:
                    return Agilent.SA.Types.TriggerSource.Video;

                default:
                    return Agilent.SA.Types.TriggerSource.FreeRun;
            }
        }

        /// <summary>
        /// Any polarity other than Negative triggers on the positive slope.
        /// </summary>
        private static PhysicsEnums.TriggerSlope ConvertGatePolarityToTriggerSlope(PhysicsEnums.GatePolarity gatePolarity)
        {
            switch (gatePolarity)
            {
                case PhysicsEnums.GatePolarity.Positive:
                    return PhysicsEnums.TriggerSlope.Positive;

                case PhysicsEnums.GatePolarity.Negative:
                    return PhysicsEnums.TriggerSlope.Negative;

                default:
                    return PhysicsEnums.TriggerSlope.Positive;
            }
        }

        /// <summary>
        /// Copies the measurement's normal sweep, trigger, VBW and gate settings to the handler in
        /// zero span; used by SetupTask when gate view is off and again after the envelope pass in
        /// DoPostProcess.
        /// </summary>
        private void PhysicsNormalSetting()
        {
            base.m_AcqHandler.SweepTime = this.SweepTime;
            base.m_AcqHandler.Span = 0;
            base.m_AcqHandler.TriggerType = this.ConvertedTriggerSource(this.TriggerSource);
            base.m_AcqHandler.TriggerLevel = this.TriggerLevel;
            base.m_AcqHandler.TriggerSlope = this.TriggerSlope;
            base.m_AcqHandler.TriggerDelayState = this.TriggerDelayState;
            base.m_AcqHandler.TriggerDelay = this.TriggerDelay;
            base.m_AcqHandler.TriggerHoldoffMode = this.TriggerHoldoffMode;
            base.m_AcqHandler.TriggerHoldoff = this.TriggerHoldoff;
            base.m_AcqHandler.AutoTrigger = (bool) this.m_Variables["AutoTrigger"].Value;
            base.m_AcqHandler.AutoTriggerTime = 1.0;
            base.m_AcqHandler.FrameTriggerPeriod = base.FrameTriggerPeriod;
            base.m_AcqHandler.FrameTriggerSync = this.FrameTriggerSyncSource;
            base.m_AcqHandler.FrameTrigOffsetOnce = this.FrameTriggerOffsetOnce;
            base.m_AcqHandler.RFBurstTriggerBandwidth = base.RFBurstTriggerBandwidth;
            base.m_AcqHandler.RfBurstTriggerLevelType = this.RFBurstTriggerLevelType;
            base.m_AcqHandler.VideoBW = this.VideoBW;
            base.m_AcqHandler.GateState = this.GateState;
            // Has to follow the FrameTriggerSync assignment above, which it overrides when a
            // synchronized trace is needed.
            if (base.NeedSyncTrace)
            {
                base.m_AcqHandler.FrameTriggerSync = PeriodTrigSyncSource.None;
            }
        }

        /// <summary>
        /// Shrinks all four segments to zero length; the null checks let this run before Initialize
        /// has created them. SetupTask and GetRfEnvelope size them again.
        /// </summary>
        public override void PrepareResources()
        {
            if (this.IQ_Data_dBm != null)
            {
                this.IQ_Data_dBm.Resize(0);
            }
            if (this.ZeroSpanTrace != null)
            {
                this.ZeroSpanTrace.Resize(0);
            }
            if (this.SpecTraceOut != null)
            {
                this.SpecTraceOut.Resize(0);
            }
            if (this.BandPowers != null)
            {
                this.BandPowers.Resize(0);
            }
        }

        /// <summary>
        /// Same effect as PrepareResources: all four segments end at zero length.
        /// </summary>
        public override void ReleaseResources()
        {
            if (this.IQ_Data_dBm != null)
            {
                this.IQ_Data_dBm.Resize(0);
            }
            if (this.ZeroSpanTrace != null)
            {
                this.ZeroSpanTrace.Resize(0);
            }
            if (this.SpecTraceOut != null)
            {
                this.SpecTraceOut.Resize(0);
            }
            if (this.BandPowers != null)
            {
                this.BandPowers.Resize(0);
            }
        }

        protected override void SetupTask()
        {
            base.SetupTask();
            // Video averaging is set explicitly instead of being chosen automatically.
            base.m_AcqHandler.VbwAvgTypeAuto = false;
            base.m_AcqHandler.VbwAvgType = Agilent.SA.GPSA.AverageType.Video;
            // Gate view triggers the envelope acquisition from the gate's source, level and
            // polarity, with no trigger delay, auto trigger, a 50 MHz VBW and gating off.
            if (this.m_gateView)
            {
                this.SetPhysicsParams();
                base.m_AcqHandler.SweepTime = this.m_gateViewSweepTime;
                base.m_AcqHandler.Span = 0;
                base.m_AcqHandler.TriggerType = ConvertGateSourceToTriggerType(this.GateSource);
                base.m_AcqHandler.TriggerLevel = this.GateLevel;
                base.m_AcqHandler.TriggerSlope = ConvertGatePolarityToTriggerSlope(this.GatePolarity);
                base.m_AcqHandler.TriggerDelayState = false;
                base.m_AcqHandler.TriggerDelay = 0;
                base.m_AcqHandler.TriggerHoldoffMode = this.TriggerHoldoffMode;
                base.m_AcqHandler.TriggerHoldoff = this.TriggerHoldoff;
                base.m_AcqHandler.AutoTrigger = true;
                base.m_AcqHandler.AutoTriggerTime = 1.0;
                base.m_AcqHandler.FrameTriggerPeriod = base.FrameTriggerPeriod;
                base.m_AcqHandler.FrameTriggerSync = base.FrameTriggerSyncSource;
                base.m_AcqHandler.FrameTrigOffsetOnce = base.FrameTriggerOffsetOnce;
                base.m_AcqHandler.RFBurstTriggerBandwidth = base.RFBurstTriggerBandwidth;
                base.m_AcqHandler.RfBurstTriggerLevelType = base.RFBurstTriggerLevelType;
                base.m_AcqHandler.VideoBW = 50000000.0;
                base.m_AcqHandler.GateState = false;
                if (!PlatformUtils.LOCanSweep(this.PlatformDatabase))
                {
                    // Without LO sweeping, RBW is the band width capped by the platform's MaxIFBW;
                    // before any GetRfEnvelope the defaults give 2480.55 − 2401.55 = 79 MHz.
                    base.m_AcqHandler.ResolutionBW = Math.Min(this.BandPowersStopFreq - this.BandPowersStartFreq, (double) this.PlatformDatabase["MaxIFBW"]);
                    base.m_AcqHandler.ResolutionBWType = "Flattop";
                    base.m_AcqHandler.DetectorMode = PhysicsEnums.DetectorMode.Peak;
                }
            }
            else
            {
                this.PhysicsNormalSetting();
            }
            // The envelope flag and the TxFrequency center make the first DoPostProcess after
            // setup the envelope pass.
            this.m_RfEnvelopeFlag = true;
            base.m_AcqHandler.CenterFrequency = this.TxFrequency;
            base.m_AcqHandler.ADCDither = true;
            m_AcqHandler.Setup();
            // Sizes follow TotalChannel, 79 × 10 = 790 bin slots and 79 band powers by default;
            // bins start at 1e-22 rather than zero, so an unwritten bin still adds a small
            // positive amount to a channel sum.
            if (this.SpecTraceOut != null)
            {
                if (this.SpecTraceOut.Count != (this.m_totalChannel * IntegBinNum))
                {
                    this.SpecTraceOut.Resize(this.m_totalChannel * IntegBinNum);
                }
                for (int i = 0; i < this.SpecTraceOut.Length; i++)
                {
                    this.SpecTraceOut[i] = 1E-22f;
                }
            }
            if (this.BandPowers != null)
            {
                if (this.BandPowers.Count != this.m_totalChannel)
                {
                    this.BandPowers.Resize(this.m_totalChannel);
                }
                for (int j = 0; j < this.BandPowers.Count; j++)
                {
                    this.BandPowers[j] = -999f;
                }
            }

            // Reset so results from an earlier setup are not reported when this run does not reach
            // the Tx channel or its neighbours.
            this.TxRefPower = -999.0;
            this.Neg1MHzTxPower = -999.0;
            this.Pos1MHzTxPower = -999.0;
        }

        private double DivRemainder(double x, double y)
        {
            // Floored remainder with the sign of y: x = −1, y = 3 gives −1 − (−1 × 3) = 2, where
            // the % operator gives −1.
            return (x - (Math.Floor(x / y) * y));
        }

        public double GateViewSweepTime
        {
            get
            {
                return this.m_gateViewSweepTime;
            }
            set
            {
                this.m_gateViewSweepTime = value;
            }
        }

        public bool GateView
        {
            get
            {
                return this.m_gateView;
            }
            set
            {
                this.m_gateView = value;
            }
        }

        /// <summary>
        /// A new value resizes SpecTraceOut and BandPowers at the next SetupTask and widens the
        /// BandPowers range in GetRfEnvelope; the allocated capacities hold 79 channels.
        /// </summary>
        public int TotalChannel
        {
            get
            {
                return this.m_totalChannel;
            }
            set
            {
                this.m_totalChannel = value;
            }
        }

        /// <summary>
        /// DoPostProcess uses it for slot selection and tuning, so it must be set before the
        /// measurement's first DoPostProcess.
        /// </summary>
        public int IndexToExecute
        {
            get
            {
                return this.m_indexToExecute;
            }
            set
            {
                this.m_indexToExecute = value;
            }
        }

        /// <summary>
        /// AverageMaxBinPower overwrites this on every bin pass, so a value set here lasts only
        /// until the next pass.
        /// </summary>
        public int AverageCount
        {
            get
            {
                return this.m_averageCount;
            }
            set
            {
                this.m_averageCount = value;
            }
        }

        public int AverageNumber
        {
            get
            {
                return this.m_averageNumber;
            }
            set
            {
                this.m_averageNumber = value;
            }
        }

        public AverageModeSelection AverageMode
        {
            get
            {
                return this.m_averageMode;
            }
            set
            {
                this.m_averageMode = value;
            }
        }

        public AverageTypeSelection AverageType
        {
            get
            {
                return this.m_averageType;
            }
            set
            {
                this.m_averageType = value;
            }
        }

        public double Impedance
        {
            get
            {
                return (double) this.m_Variables["Impedance"].Value;
            }
            set
            {
                this.m_Variables["Impedance"].Value = value;
            }
        }

        public int MaxIQPoints =>  this.MAX_IQ_POINTS;

        public double RfEnvelopeRbw
        {
            get
            {
                return this.m_RfEnvelopeRbw;
            }
            set
            {
                this.m_RfEnvelopeRbw = value;
            }
        }

        public DetectType DetectType
        {
            get
            {
                return (DetectType)this.m_Variables["DetectType"].Value;
            }
            set
            {
                this.m_Variables["DetectType"].Value = value;
            }
        }

        public double NoiseBwRatio
        {
            get
            {
                return (double) this.m_Variables["NoiseBwRatio"].Value;
            }
            set
            {
                this.m_Variables["NoiseBwRatio"].Value = value;
            }
        }

        /// <summary>
        /// GetBandPowerResults compares against this by exact equality, so Tx and neighbour results
        /// are filled only when it lies exactly on 2402 MHz plus whole MHz.
        /// </summary>
        public double TxFrequency
        {
            get
            {
                return (double) this.m_Variables["TxFrequency"].Value;
            }
            set
            {
                this.m_Variables["TxFrequency"].Value = value;
            }
        }

        /// <summary>
        /// Changing it moves every bin center, the BandPowers range and the TxRefIndex result.
        /// </summary>
        public double StartFrequency
        {
            get
            {
                return m_startFrequency;
            }
            set
            {
                this.m_startFrequency = value;
            }
        }

        public bool ClearPeakHold
        {
            get
            {
                return (bool) this.m_Variables["ClearPeakHold"].Value;
            }
            set
            {
                this.m_Variables["ClearPeakHold"].Value = value;
            }
        }

        public int GuardInterval
        {
            get
            {
                return (int) this.m_Variables["GuardInterval"].Value;
            }
            set
            {
                this.m_Variables["GuardInterval"].Value = value;
            }
        }

        public double BandPowersStartFreq
        {
            get
            {
                return (double) this.m_Variables["BandPowersStartFreq"].Value;
            }
            set
            {
                this.m_Variables["BandPowersStartFreq"].Value = value;
            }
        }

        public double BandPowersStopFreq
        {
            get
            {
                return (double) this.m_Variables["BandPowersStopFreq"].Value;
            }
            set
            {
                this.m_Variables["BandPowersStopFreq"].Value = value;
            }
        }

        public double FftOverlapFactor
        {
            get
            {
                return (double)this.m_Variables["FftOverlapFactor"].Value;
            }
            set
            {
                this.m_Variables["FftOverlapFactor"].Value = value;
            }
        }

        public ArraySegmentEx<float> IQ_Data_dBm
        {
            get
            {
                return (ArraySegmentEx<float>)this.m_Variables["IQ_Data_dBm"].Value;
            }
            set
            {
                this.m_Variables["IQ_Data_dBm"].Value = value;
            }
        }

        public ArraySegmentEx<float> ZeroSpanTrace
        {
            get
            {
                return (ArraySegmentEx<float>)this.m_Variables["ZeroSpanTrace"].Value;
            }
            set
            {
                this.m_Variables["ZeroSpanTrace"].Value = value;
            }
        }

        public ArraySegmentEx<float> SpecTraceOut
        {
            get
            {
                return (ArraySegmentEx<float>)this.m_Variables["SpecTraceOut"].Value;
            }
            set
            {
                this.m_Variables["SpecTraceOut"].Value = value;
            }
        }

        /// <summary>
        /// Replaced in each DoPostProcess by the acquisition handler's status bits.
        /// </summary>
        public Hashtable StatusBits
        {
            get
            {
                return (Hashtable)this.m_Variables["StatusBits"].Value;
            }
        }

        public ErrorStatus BluetoothResult_ErrorStatus
        {
            get
            {
                return (ErrorStatus)this.m_Variables["ErrorStatus"].Value;
            }
        }

        
        public ArraySegmentEx<float> BandPowers
        {
            get
            {
                return (ArraySegmentEx<float>) this.m_Variables["BandPowers"].Value;
            }
            set
            {
                this.m_Variables["BandPowers"].Value = value;
            }
        }

        public int TxRefIndex
        {
            get
            {
                return (int) this.m_Variables["TxRefIndex"].Value;
            }
            set
            {
                this.m_Variables["TxRefIndex"].Value = value;
            }
        }

        public double TxRefPower
        {
            get
            {
                return (double) this.m_Variables["TxRefPower"].Value;
            }
            set
            {
                this.m_Variables["TxRefPower"].Value = value;
            }
        }

        public double MaxRfEnvPower
        {
            get
            {
                return (double) this.m_Variables["MaxRfEnvPower"].Value;
            }
            set
            {
                this.m_Variables["MaxRfEnvPower"].Value = value;
            }
        }

        public double GuardIntervalStart
        {
            get
            {
                return Convert.ToDouble(this.m_Variables["GuardIntervalStart"].Value);
            }
            set
            {
                this.m_Variables["GuardIntervalStart"].Value = value;
            }
        }

        public double BurstFallingEdge
        {
            get
            {
                return Convert.ToDouble(this.m_Variables["BurstFallingEdge"].Value);
            }
            set
            {
                this.m_Variables["BurstFallingEdge"].Value = value;
            }
        }

        public double Pos1MHzTxPower
        {
            get
            {
                return (double) this.m_Variables["Pos1MHzTxPower"].Value;
            }
            set
            {
                this.m_Variables["Pos1MHzTxPower"].Value = value;
            }
        }

        public double Neg1MHzTxPower
        {
            get
            {
                return (double) this.m_Variables["Neg1MHzTxPower"].Value;
            }
            set
            {
                this.m_Variables["Neg1MHzTxPower"].Value = value;
            }
        }
    }
}
