/*
 * Configures and sequences an output RF spectrum measurement. InitializeVariables presets
 * instrument, trigger, IQ-request and offset-table values, then derives the swept-scan settings:
 * span, center, point count, RBW/VBW, filter type, detector, gate and trigger delays. SetSweptRbw
 * and SetIqRbw store the active RBW and filter type in m_currentRbw and m_currentFilterType;
 * CalcGroupDelay reads both fields, and its result feeds the gate and trigger delays, so an RBW
 * setter must run before any delay calculation. The offset walk signals named events on m_Thread,
 * moving m_offsetIndex, m_dtdNegPos and the m_doneWithMod/m_doneWithTrans flags until
 * PublishMacCompleteEvent runs. Any step stops early once m_Aborted is set.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Threading;

using Agilent.SA.BackusDsp;
using Agilent.SA.GpsaTypes;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.InstInterfaces;
using Agilent.SA.PlatformDatabase;
using Agilent.SA.Types;
using Keysight.NativeMemory.Arrays;
using Keysight.SA.InstConfInterfaces;
using Agilent.SAPhysics.Interfaces1;
using Agilent.SAPhysics.Interfaces3;
using Agilent.SAPhysics.Interfaces9;
using Agilent.SAPhysics.Interfaces10;
using Agilent.SAPhysics.Interfaces11;
using Agilent.SAPhysics.Interfaces12;
using Agilent.SAPhysics.Interfaces13;
using Agilent.SAPhysics.Interfaces17;
using Agilent.SAPhysics.Interfaces18;
using Agilent.SAPhysics.Interfaces20;
using Keysight.SAPhysics.Interfaces30;
using Agilent.SAPhysics.Interfaces;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Output RF spectrum (ORFS) measurement
    /// </summary>
    public partial class Orfs : MacMeasBase, ISAInputOutput
    {

        /// <summary>
        ///   Overrides the <see cref="MacMeasBase.Dispose(bool)" /> method to
        ///   clean up any resources being used.
        /// </summary>
        /// 
        /// <remarks>
        ///   <para>
        ///     If <paramref name="disposing" /> is true, meaning that
        ///     <see cref="Dispose()" /> was called, then all resources used by the
        ///     managed types that this class references will be cleaned up.
        ///   </para>
        ///   <para>
        ///     Regardless of <paramref name="disposing" />, the base class <see
        ///     cref="MacMeasBase.Dispose(bool)" /> method is called to allow it
        ///     clean up resources as well.
        ///   </para>
        /// </remarks>
        /// 
        /// <param name="disposing">
        ///   If <see langword="true" />, this method has been called
        ///   directly or indirectly by a user's code and managed resources
        ///   should be disposed; otherwise, the method has been called by the
        ///   runtime from inside the finalizer and only unmanaged resources
        ///   can be disposed.
        /// </param>

        protected override void Dispose(bool disposing)
        {
            // This guard makes Dispose idempotent: a second call returns before touching the
            // handlers or calling the base class again.
            if (m_disposed)
            {
                return;
            }

            // Only an explicit Dispose touches the handlers and the engine; on the finalizer path
            // the fields are just nulled and the base class is called.
            if (disposing)
            {
                // Make sure that we unregister our handler for
                // ReplicateDataProperty changes.
                if (m_ioSettings != null)
                {
                    m_ioSettings.RemoveAllFromReplicateList();
                }

                // unregister the completed event handler from handlers
                if (m_sweepAcqHandler != null)
                {
                    // The Completed handler is removed before Dispose, so a completion raised
                    // during handler teardown no longer reaches this object through that delegate.
                    m_sweepAcqHandler.Completed -= m_sweepAcqCompletedEventHandler;
                    m_sweepAcqHandler.Dispose();
                }

                if (m_iqAcqHandler != null)
                {
                    m_iqAcqHandler.Completed -= m_iqAcqCompletedEventHandler;
                    m_iqAcqHandler.Dispose();
                }

                if (m_bebopHandler != null)
                {
                    m_bebopHandler.Completed -= m_bebopCompletedEventHandler;
                    // The Bebop handler is also disabled before it is disposed, after the same
                    // unsubscribe-first order used for the other handlers.
                    m_bebopHandler.Enabled = false;
                    m_bebopHandler.Dispose();
                }
                if (m_binPowerEngine != null)
                {
                    m_binPowerEngine.Dispose();
                }
            }

            // These are all disposed by the owning DaqSystem, so
            // we don't need to do it in our dispose.
            m_ioSettings = null;

            // Release our Handlers.
            m_sweepAcqHandler = null;
            // These fields are nulled whether or not disposing is true, so any later step that
            // dereferences them throws NullReferenceException.
            m_iqAcqHandler = null;
            m_bebopHandler = null;

            // Release the BinPowerEngine.
            m_binPowerEngine = null;

            // Tell base class to dispose of any resources it's
            // holding.
            base.Dispose(disposing);

            // The flag is set only after base.Dispose returns; if the base call throws, a later
            // Dispose runs the whole sequence again.
            m_disposed = true;
        }

        /// <summary>
        /// Turns an IQ acquisition completion into the "IQAcqDone" event on m_Thread; after an
        /// abort the completion is dropped and no next step is signaled.
        /// </summary>
        protected virtual void OnIqAcqDataReady(object sender, EventArgs e)
        {
            if (m_Aborted)
            {
                return;
            }

            m_Thread.SignalEvent("IQAcqDone");
        }

        /// <summary>
        /// Same pattern for the swept acquisition: it signals "SweepAcqDone" unless the measurement
        /// was aborted.
        /// </summary>
        protected virtual void OnSweepAcqDataReady(object sender, EventArgs e)
        {
            if (m_Aborted)
            {
                return;
            }

            m_Thread.SignalEvent("SweepAcqDone");
        }

        /// <summary>
        /// Scalar presets come first because SetupSweptFrequencyScanMeasParams reads
        /// CenterFrequency, TriggerHoldoff, TriggerSourceSelection and FrameTriggerSyncSource set
        /// here.
        /// </summary>
        private void InitializeVariables()
        {
            CenterFrequency = 935.2e6;
            BypassElecAttenuation = true;
            ElecAttenuation = 0.0;
            ExternalAtten = 0.0;
            LOMode = PhysicsEnums.LOMode.Auto;
            TimeCorrections = PhysicsEnums.OnOff.Off;
            PreSelectorOffset = 0.0;
            UsePreSelector = true;
            LowBandSwitchBypass = false;
            PreAmpMode = PhysicsEnums.PreAmpMode.Off;
            ResourceLock = Guid.Empty;
            ReferenceLevel = 0.0;
            ScalePerDiv = 10.0;
            NoiseCorrections = false;

            TriggerDelayPoints = 0;
            TriggerHoldoff = 0.0;
            TriggerHoldoffMode = false;
            TriggerHoldoffType = TriggerHoldoffType.Time;
            TriggerLevel = -35.0;
            TriggerSlope = PhysicsEnums.TriggerSlope.Positive;
            TriggerSourceSelection = PhysicsEnums.TriggerSource.RFBurst;
            TriggerTimeout = 0.0;

            // Arming (periodic Timer)
            AutoTriggerTime = 1e-6;
            AutoTriggerState = false;
            FrameTriggerPeriod = 0.0;
            FrameTriggerSyncSource = PhysicsEnums.PeriodTrigSyncSource.None;
            FrameTriggerOffset = 0;

            // IqRequest measurement parameters
            IqRequestAcquisitionTime = 1e-3;
            IqRequestAcquisitionPoints = 0;
            IqRequestADCDither = PhysicsEnums.AdcDither.Auto;
            IqRequestDataFormat = PhysicsEnums.DataFormat.Float;
            IqRequestFilterShape = PhysicsEnums.RBWType.FlatTop;
            IqRequestIFBW = 501e3;
            IqRequestIFGain = 0;
            IqRequestIFType = PhysicsEnums.IFTypes.Auto;
            IqRequestPreFilterBW = 10e6;
            IqRequestPreFilterEnable = PhysicsEnums.PreFilterEnable.Auto;
            IqRequestRFGain = 0;
            IqRequestVideoDecimationMode = PhysicsEnums.AutoManual.Manual;
            IqRequestVideoDecimation = 1;   //Initial decimation
            InitializeMultiOffsetParams();

            SetupSweptFrequencyScanMeasParams();

            // These assignments run after SetupSweptFrequencyScanMeasParams and replace the RBW,
            // VBW, span, sweep time, detector and LO mode it derived, so right after
            // initialization these fields hold the fixed values below. Gate delay and trigger
            // delay keep their derived values.
            m_internalResolutionBw = 30e3;
            m_internalVideoBw = 30e3;
            m_internalSweptSpan = 1e6;
            m_internalSweepTime = 1e-3;
            m_internalDetectorMode = PhysicsEnums.DetectorMode.Average;
            m_internalLOMode = PhysicsEnums.LOMode.Auto;
            m_internalVbwAvgType = Agilent.SA.GPSA.AverageType.Log;

            m_t0SecFrame = 0;

            // This overrides the filter type that SetSweptRbw just chose; any CalcGroupDelay call
            // before the next SetSweptRbw or SetIqRbw uses the Gaussian formula.
            m_currentFilterType = FilterType.Gaussian;

            // Runs last and refreshes m_customRBWTypeSupported and
            // m_sweptFilterGroupDelayAvailable, which later SetSweptRbw and CalcSweptTriggerDelay
            // calls read.
            InitSweptFilterRelatedParams();
        }

        /// <summary>
        /// Sets two flags from the platform database: m_customRBWTypeSupported when a supported
        /// filter shape is the exact string "Custom", and m_sweptFilterGroupDelayAvailable when a
        /// swept capability table is found.
        /// </summary>
        private void InitSweptFilterRelatedParams()
        {
            // "LOCanSweep" selects between the swept capability tables and the DIFCapabilities
            // array.
            bool isMono = (bool)this.PlatformDatabase["LOCanSweep"];

            string[] supportedFilterTypes = null;
            // Both flags are cleared first, so every early return leaves them in a defined state.
            m_customRBWTypeSupported = false;
            m_sweptFilterGroupDelayAvailable = false;

            if (isMono)
            {
                Hashtable diftCapabilities = null;
                // SweptDIFT2 is checked before SweptDIFT1, and the first table found is the one
                // used. Either table enables group-delay compensation.
                if ((bool)this.PlatformDatabase["SweptDIFT2Available"])
                {
                    diftCapabilities = (Hashtable)this.PlatformDatabase["SweptDIFT2Capabilities"];
                    m_sweptFilterGroupDelayAvailable = true;
                }
                else if ((bool)this.PlatformDatabase["SweptDIFT1Available"])
                {
                    diftCapabilities = (Hashtable)this.PlatformDatabase["SweptDIFT1Capabilities"];
                    m_sweptFilterGroupDelayAvailable = true;
                }

                if (diftCapabilities == null)
                {
                    // If neither table exists, both flags stay false.
                    return;
                }
                supportedFilterTypes = (string[])diftCapabilities["SupportedFilterShapes"];
                foreach (string type in supportedFilterTypes)
                {
                    // The comparison is exact and case-sensitive; the first match returns
                    // immediately.
                    if (type == "Custom")
                    {
                        m_customRBWTypeSupported = true;
                        return;
                    }
                }
            }
            else
            {
                // In this branch m_sweptFilterGroupDelayAvailable stays false. Entries are scanned
                // in order until one lists "Custom".
                Hashtable[] diftCapabilities = (Hashtable[])this.PlatformDatabase["DIFCapabilities"];
                foreach (Hashtable diftCapability in diftCapabilities)
                {
                    supportedFilterTypes = (string[])diftCapability["SupportedFilterShapes"];
                    foreach (string type in supportedFilterTypes)
                    {
                        if (type == "Custom")
                        {
                            m_customRBWTypeSupported = true;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initialize the Multi-offset modulation parameters
        /// </summary>
        private void InitializeMultiOffsetParams()
        {
            // Each array is reallocated only when it is missing or has the wrong length; an
            // existing MAX_OFFSETS array is overwritten in place, so other holders of it see the
            // new defaults. The writes below reach index 14, so MAX_OFFSETS must be at least 15.
            if (ModulationOffsetFrequency == null || ModulationOffsetFrequency.Length != MAX_OFFSETS)
            {
                ModulationOffsetFrequency = new double[MAX_OFFSETS];
            }

            if (ModulationOffsetRbw == null || ModulationOffsetRbw.Length != MAX_OFFSETS)
            {
                ModulationOffsetRbw = new double[MAX_OFFSETS];
            }

            if (ModCarrRbw == null || ModCarrRbw.Length != MAX_OFFSETS)
            {
                ModCarrRbw = new double[MAX_OFFSETS];
            }

            if (ModUpperCarrRbw == null || ModUpperCarrRbw.Length != MAX_OFFSETS)
            {
                ModUpperCarrRbw = new double[MAX_OFFSETS];
            }

            // Set default values of 7
            NumModOffsets = 7;

            // Seven active modulation offsets: 0, 200 kHz, 250 kHz, 400 kHz, 600 kHz, 1.2 MHz and
            // 1.8 MHz. Entries 7 to 14 are zeroed.
            ModulationOffsetFrequency[0] = 0;
            ModulationOffsetFrequency[1] = 200.0e3;
            ModulationOffsetFrequency[2] = 250.0e3;
            ModulationOffsetFrequency[3] = 400.0e3;
            ModulationOffsetFrequency[4] = 600.0e3;
            ModulationOffsetFrequency[5] = 1.2e6;
            ModulationOffsetFrequency[6] = 1.8e6;
            ModulationOffsetFrequency[7] = 0;
            ModulationOffsetFrequency[8] = 0;
            ModulationOffsetFrequency[9] = 0;
            ModulationOffsetFrequency[10] = 0;
            ModulationOffsetFrequency[11] = 0;
            ModulationOffsetFrequency[12] = 0;
            ModulationOffsetFrequency[13] = 0;
            ModulationOffsetFrequency[14] = 0;

            // Indices 0 to 5 get 30 kHz and 6 to 13 get 100 kHz; index 14 is not written, so it
            // keeps its old value, or 0 in a freshly allocated array.
            ModulationOffsetRbw[0] = 30e3;
            for (int i = 1; i < 6; i++)
            {
                ModulationOffsetRbw[i] = 30e3;
            }
            for (int i = 6; i < 14; i++)
            {
                ModulationOffsetRbw[i] = 100e3;
            }

            // Every entry of both carrier RBW arrays is set to 30 kHz.
            for (int i = 0; i < MAX_OFFSETS; i++)
            {
                ModCarrRbw[i] = 30e3;
            }

            for (int i = 0; i < MAX_OFFSETS; i++)
            {
                ModUpperCarrRbw[i] = 30e3;
            }

            // Initialize the transient parameters            
            if (SwitchingOffsetFrequency == null || SwitchingOffsetFrequency.Length != MAX_OFFSETS)
            {
                // The same reuse-or-reallocate rule applies to the switching arrays.
                SwitchingOffsetFrequency = new double[MAX_OFFSETS];
            }

            if (SwitchingOffsetRbw == null || SwitchingOffsetRbw.Length != MAX_OFFSETS)
            {
                SwitchingOffsetRbw = new double[MAX_OFFSETS];
            }

            //Set default values;
            NumTransOffsets = 5;

            // Five switching offsets: 0, 400 kHz, 600 kHz, 1.2 MHz and 1.8 MHz. The rest are
            // zeroed.
            SwitchingOffsetFrequency[0] = 0;
            SwitchingOffsetFrequency[1] = 400.0e3;
            SwitchingOffsetFrequency[2] = 600.0e3;
            SwitchingOffsetFrequency[3] = 1.2e6;
            SwitchingOffsetFrequency[4] = 1.8e6;
            SwitchingOffsetFrequency[5] = 0;
            SwitchingOffsetFrequency[6] = 0;
            SwitchingOffsetFrequency[7] = 0;
            SwitchingOffsetFrequency[8] = 0;
            SwitchingOffsetFrequency[9] = 0;
            SwitchingOffsetFrequency[10] = 0;
            SwitchingOffsetFrequency[11] = 0;
            SwitchingOffsetFrequency[12] = 0;
            SwitchingOffsetFrequency[13] = 0;
            SwitchingOffsetFrequency[14] = 0;

            // Index 0 uses 300 kHz and indices 1 to 4 use 30 kHz; entries from 5 on are left as
            // they were.
            SwitchingOffsetRbw[0] = 300e3;
            for (int i = 1; i < 5; i++)
            {
                SwitchingOffsetRbw[i] = 30e3;
            }
        }

        /// <summary>
        /// Calculate the parameters required to setup up the SweptFrequencyScan MAC
        /// for the test type, bts type, and the triggerSourceSelection
        /// For test against Wide band noise for MSR we need to capture 10001 data points 
        /// at high resolution
        /// </summary>
        private void SetupSweptFrequencyScanMeasParams()
        {
            // wideband noise modulation for MSR uses 10001 points for data capture
            if (MeasTypeSelection == MeasType.Modulation && WidebandNoise && BtsClass == GsmBtsClass.BtsMsr)
            {
                // The 10001-point count is a starting value; the adaptive wideband branches below
                // replace DataAmount with a count scaled to their span.
                DataAmount = 10001;
            }
            else
            {
                DataAmount = SWEPT_POINTS;
            }
            // The internal sweep is free-running. In modulation mode, timing comes from the gate
            // settings set below.
            m_internalTriggerSource = PhysicsEnums.TriggerSource.Free;

            if (MeasTypeSelection == MeasType.Switching)
            {
                m_internalDetectorMode = PhysicsEnums.DetectorMode.Peak;
                // Sweep time scales linearly with the point count; for example, 1001 points gives
                // 0.004615384615384616 × 1001 ≈ 4.62 s. Switching uses a peak detector with the
                // gate off.
                m_internalSweepTime = 0.004615384615384616 * DataAmount;
                m_internalGateState = false;
            }
            else
            {
                m_internalDetectorMode = PhysicsEnums.DetectorMode.Average;
                // Modulation uses the average detector with the gate on, gate holdoff taken from
                // TriggerHoldoff, and auto holdoff enabled.
                m_internalSweepTime = SweepTime;
                m_internalGateState = true;
                m_internalGateHoldoff = TriggerHoldoff;
                m_internalGateHoldoffAuto = true;

                if (UsePeriodicTimerForAcquisition())
                {
                    // With the periodic timer acquiring, the internal timer is left
                    // unsynchronized.
                    m_internalPeriodicTrigSyncSource = PhysicsEnums.PeriodTrigSyncSource.None;
                }

                SetupVbwAvgType();
            }

            // Setup sweep window start frequency and sweep span.
            m_internalSweptCenterFrequency = CenterFrequency + CenterFrequencyOffset;
            m_internalSweptSpan = SweptSpan;
            double centerFrequency = CenterFrequency + CenterFrequencyOffset;
            double span = m_internalSweptSpan;
            // Each branch picks an RBW/VBW pair, which is applied by SetSweptRbw after the
            // branches.
            double rbwTarget = 0.0;
            double vbwTarget = 0.0;

            if (MeasTypeSelection == MeasType.Modulation)
            {
                if (WidebandNoise)
                {
                    // In wideband mode the window is centered SweptSpan/2 above
                    // WidebandSweptStartFreq unless an adaptive branch below recenters it.
                    m_internalSweptCenterFrequency = WidebandSweptStartFreq + SweptSpan / 2;
                    // The first adaptive contiguous pass uses 30 kHz. Once
                    // m_sweptFreqScanMeasuredFor30kRbwForAdaptive is set, the final else branch
                    // applies 100 kHz instead.
                    if (MultiCarrierLimitException
                        && TestLimitExceptionRuleType == TestLimitExceptionType.Adaptive
                        && CarrFreqAllocation == GsmCarrFreqAllocation.Contiguous
                        && !m_sweptFreqScanMeasuredFor30kRbwForAdaptive)
                    {
                        rbwTarget = 30e3;
                        vbwTarget = 30e3;

                        double sweptStartFreq;
                        GetSpanAndSweptStartFreq(out span, out sweptStartFreq);
                        m_internalSweptSpan = span;
                        m_internalSweptCenterFrequency = sweptStartFreq + span / 2;
                        // The point count is 10000 per SweptSpan, forced odd: if span is 1.5 ×
                        // SweptSpan, the count is 15000, which becomes 15001.
                        int dataPoints = (int)Math.Round((span / SweptSpan) * 10000, MidpointRounding.AwayFromZero);
                        DataAmount = (dataPoints % 2 == 0) ? dataPoints + 1 : dataPoints;
                    }
                    else if (MultiCarrierLimitException
                        && TestLimitExceptionRuleType == TestLimitExceptionType.Adaptive
                        && CarrFreqAllocation == GsmCarrFreqAllocation.NonContiguous
                        && !m_sweptLowerFreqScanMeasuredFor30kRbwForAdaptive
                        && !m_sweptUpperFreqScanMeasuredFor30kRbwForAdaptive)
                    {
                        // Non ConFreq Adaptive, both lower and upper is false;
                        rbwTarget = 30e3;
                        vbwTarget = 30e3;

                        double sweptStartFreq;
                        // Non-contiguous adaptive: the lower sub-block (true) is scanned while
                        // neither flag is set, and the upper one after the lower flag is set. Here
                        // DataAmount is ratio × 10000 + 1, so a ratio of 0.5 gives 5001.
                        GetSpanAndSweptStartFreqForNonContiguous(true, out span, out sweptStartFreq);
                        m_internalSweptSpan = span;
                        m_internalSweptCenterFrequency = sweptStartFreq + span / 2;
                        DataAmount = (int)Math.Round((span / SweptSpan) * 10000, MidpointRounding.AwayFromZero) + 1;
                    }
                    else if (MultiCarrierLimitException
                        && TestLimitExceptionRuleType == TestLimitExceptionType.Adaptive
                        && CarrFreqAllocation == GsmCarrFreqAllocation.NonContiguous
                        && m_sweptLowerFreqScanMeasuredFor30kRbwForAdaptive
                        && !m_sweptUpperFreqScanMeasuredFor30kRbwForAdaptive)
                    {
                        // Non ConFreq Adaptive, lower is true, upper is false;
                        rbwTarget = 30e3;
                        vbwTarget = 30e3;

                        double sweptStartFreq;
                        GetSpanAndSweptStartFreqForNonContiguous(false, out span, out sweptStartFreq);
                        m_internalSweptSpan = span;
                        m_internalSweptCenterFrequency = sweptStartFreq + span / 2;
                        DataAmount = (int)Math.Round((span / SweptSpan) * 10000, MidpointRounding.AwayFromZero) + 1;
                    }
                    else
                    {     // hard coding the RBW & VBW to 100kHz
                        // The window is symmetric about the carrier center and reaches the farther
                        // wideband edge plus one RBW. With center 935.2 MHz, start 930 MHz and
                        // SweptSpan 20 MHz, the deltas are 5.2 and 14.8 MHz, giving a span of 29.7
                        // MHz. This span only feeds the LO-mode choice; m_internalSweptSpan keeps
                        // SweptSpan.
                        rbwTarget = 100e3;
                        double widebandDelta1 = Math.Abs(WidebandSweptStartFreq - centerFrequency);
                        double widebandDelta2 = Math.Abs((WidebandSweptStartFreq + SweptSpan) - centerFrequency);

                        // we are not using delta_f from the GetStartStopFreqs for Wideband MSR. For now, simply 
                        // capture the data symmetrically about the top of the carrier. Customer can manually 
                        // copy data for desired range.
                        double frequencyOffset = (widebandDelta1 > widebandDelta2) ? widebandDelta1 : widebandDelta2;
                        span = frequencyOffset * 2 + rbwTarget;
                    }
                    // In every wideband branch the VBW ends equal to the RBW.
                    vbwTarget = rbwTarget;
                }
                else
                {
                    // Hard coded RBW.
                    // This value, in turn, would derive video BW 3dB point and determine group delay
                    if (MeasTypeSelection == MeasType.Modulation
                        && BtsClass == GsmBtsClass.BtsMsr
                        && MultiCarrierLimitException)
                    {
                        // MSR with a limit exception gets a 30 kHz first pass and 100 kHz after
                        // m_sweptFreqScanMeasuredFor30kRbwForException is set.
                        if (!m_sweptFreqScanMeasuredFor30kRbwForException)
                        {
                            rbwTarget = 30e3;
                        }
                        else
                        {
                            rbwTarget = 100e3;
                        }
                    }
                    else
                    {
                        rbwTarget = 30e3;
                    }
                    vbwTarget = rbwTarget;
                }
            }
            else
            {
                // Switching time measurement option.
                // Hard coded RBW.
                // This value, in turn, would derive video BW 3dB point and determine group delay
                span = m_internalSweptSpan;
                // Switching uses a 30 kHz RBW with a VBW three times wider.
                rbwTarget = 30e3;
                vbwTarget = 90e3;
            }

            // Must come before CalcGroupDelay below, because it sets m_currentRbw and
            // m_currentFilterType that the group delay reads. It also recomputes
            // m_internalTriggerDelay.
            SetSweptRbw(rbwTarget, vbwTarget);

            if (MeasTypeSelection == MeasType.Modulation)
            {
                // Gate delay is GateDelay plus filter group delay, plus either m_t0SecFrame
                // (unsynchronized periodic timer) or TriggerDelay plus m_timeSlotTime. For
                // example, a 30 kHz Custom filter adds 82.633 µs.
                m_internalGateDelay = this.GateDelay + CalcGroupDelay();
                if (IsTriggerSourcePeriodicTimer() && FrameTriggerSyncSource == PhysicsEnums.PeriodTrigSyncSource.None)
                {
                    m_internalGateDelay += m_t0SecFrame;
                }
                else
                {
                    m_internalGateDelay += TriggerDelay;
                    m_internalGateDelay += m_timeSlotTime;
                }
            }

            // The mac has 'Auto' LOMode
            // and should at least preset it here using the currently chosen data rate
            m_internalLOMode = Utilities.GetLoMode(PhysicsEnums.LOMode.Auto, PhaseNoiseOpt, span,
                                                   AcquisitionTech.ZeroSpanRbw, this.PlatformDatabase);
        }

        /// <summary>
        /// Returns a span that covers all carriers plus a margin, and a start frequency that
        /// centers that span on CenterFrequency + CenterFrequencyOffset. Carrier positions are
        /// accumulated relative to the first carrier.
        /// </summary>
        private void GetSpanAndSweptStartFreq(out double span, out double sweptStartFrequency)
        {
            if (GsmDefs.IsMultiCarrier(BtsClass, NumOfCarriers)
                && CarrFreqAllocation == GsmCarrFreqAllocation.NonContiguous)
            {
                double[] freqArray = new double[NumOfCarriers];
                // A new double array is zero-filled, so the += below acts as plain assignment.
                freqArray[0] = 0;

                // The frequency of second carrier isall relative to the
                // frequency of the first carrier
                for (int i = 0; i < NumOfCarriers - 1; i++)
                {
                    // The gap after carrier number CarrFreqAllocBreakPt uses
                    // CarrFreqAllocSeparation. With 4 carriers, break point 2, 600 kHz intervals
                    // and 5 MHz separation, positions are 0, 0.6, 5.6 and 6.2 MHz.
                    if (i == CarrFreqAllocBreakPt - 1)
                    {
                        freqArray[i + 1] += freqArray[i] + CarrFreqAllocSeparation;
                    }
                    else
                    {
                        freqArray[i + 1] += freqArray[i] + CarrierIntervalArray[i];
                    }
                }

                if (NonContiguousRegionSelection == NonContiguousRegion.Inner)
                {
                    // The inner region adds an 800 kHz margin; the other regions add SWEPT_SPAN.
                    span = freqArray[NumOfCarriers - 1] + 800e3;
                }
                else
                {
                    span = freqArray[NumOfCarriers - 1] + SWEPT_SPAN;
                }

                sweptStartFrequency = CenterFrequency + CenterFrequencyOffset - span / 2;
            }
            else if (GsmDefs.IsSingleCarrier(BtsClass, NumOfCarriers))
            {
                // A single carrier gets SWEPT_SPAN centered on the carrier.
                span = SWEPT_SPAN;
                sweptStartFrequency = CenterFrequency + CenterFrequencyOffset - span / 2;
            }
            else
            {
                // Contiguous carriers are placed by their intervals alone.
                double[] freq = new double[NumOfCarriers];
                freq[0] = 0;

                for (int i = 0; i < NumOfCarriers - 1; i++)
                {
                    freq[i + 1] += freq[i] + CarrierIntervalArray[i];
                }

                span = freq[NumOfCarriers - 1] + SWEPT_SPAN;
                sweptStartFrequency = CenterFrequency + CenterFrequencyOffset - span / 2;
            }
        }

        /// <summary>
        /// Returns the span and start of one sub-block, offset from the overall center. With
        /// carriers at 0, 0.6, 5.6 and 6.2 MHz and break point 2, the overall center is 3.1 MHz.
        /// The lower block (0 to 0.6) has its center at 0.3 MHz, an offset of −2.8 MHz, and a span
        /// of 0.6 MHz + SWEPT_SPAN. The upper block (5.6 to 6.2) has its center at 5.9 MHz and an
        /// offset of +2.8 MHz.
        /// </summary>
        private void GetSpanAndSweptStartFreqForNonContiguous(bool isLower, out double span, out double sweptStartFrequency)
        {
            double[] freq = new double[NumOfCarriers];
            freq[0] = 0;

            for (int i = 0; i < NumOfCarriers - 1; i++)
            {
                if (i == CarrFreqAllocBreakPt - 1)
                {
                    freq[i + 1] += freq[i] + CarrFreqAllocSeparation;
                }
                else
                {
                    freq[i + 1] += freq[i] + CarrierIntervalArray[i];
                }
            }

            // The midpoint between the first and last carrier is treated as CenterFrequency +
            // CenterFrequencyOffset.
            double overAllCenter = freq[NumOfCarriers - 1] / 2;

            int indexCarrier1 = isLower ? 0 : CarrFreqAllocBreakPt;
            int indexCarrier2 = isLower ? CarrFreqAllocBreakPt - 1 : NumOfCarriers - 1;
            double cellCenter = isLower ? freq[CarrFreqAllocBreakPt - 1] / 2 : (freq[NumOfCarriers - 1] + freq[CarrFreqAllocBreakPt]) / 2;

            double offSet = cellCenter - overAllCenter;
            span = freq[indexCarrier2] - freq[indexCarrier1] + SWEPT_SPAN;
            sweptStartFrequency = CenterFrequency + CenterFrequencyOffset + offSet - span / 2;
        }

        /// <summary>
        /// Computes two sample windows, one on each side of t0. modPeriod is the number of samples
        /// per period of modRate. With samplePeriod 1e-6, modPeriod ≈ 3.692, so for t0 = 1000:
        /// m_modStart2 = 1052 and m_modWidth = 166. m_modStart1 = (int)947.81 − 166 = 781.
        /// </summary>
        private void SetModRange(double t0, double samplePeriod)
        {
            // Find mod period
            double modRate = 270833.3333333333;
            double modPeriod = 1.0 / (modRate * samplePeriod);

            int FMsearch = 14;
            int psStart = 45;

            // Find mod start
            m_modStart2 = (int)(t0 + (FMsearch * modPeriod) + 0.5);
            m_modWidth = (int)(psStart * modPeriod + 0.5);
            m_modStart1 = (int)(t0 - (FMsearch * modPeriod) - 0.5) - m_modWidth;
        }

        /// <summary>
        /// "Custom" is chosen only for exactly 30 or 100 kHz when supported, the two RBWs that
        /// CalcGroupDelay has fixed RealSyncTuned5 delays for. The trigger delay is recomputed
        /// last, so it sees the new RBW and filter type.
        /// </summary>
        private void SetSweptRbw(double rbw, double vbw)
        {
            if ((rbw == 30000 || rbw == 100000) && m_customRBWTypeSupported)
            {
                ResolutionBWType = "Custom";
                m_currentFilterType = FilterType.RealSyncTuned5;
            }
            else
            {
                ResolutionBWType = "Gaussian";
                m_currentFilterType = FilterType.RealGaussian;
            }

            m_internalResolutionBw = rbw;
            m_currentRbw = rbw;
            m_internalVideoBw = vbw;
            m_currentVbw = vbw;

            m_internalTriggerDelay = CalcSweptTriggerDelay();
        }

        /// <summary>
        /// Trigger delay for the IQ path. A source not listed in the cases returns 0.
        /// </summary>
        private double CalcTriggerDelay()
        {
            double bw = 0;
            switch (TriggerSourceSelection)
            {
                case PhysicsEnums.TriggerSource.ExtFront:
                case PhysicsEnums.TriggerSource.ExtRear:
                case PhysicsEnums.TriggerSource.RFBurst:
                case PhysicsEnums.TriggerSource.Internal:
                case PhysicsEnums.TriggerSource.ProtocolFrameDataAligned:
                case PhysicsEnums.TriggerSource.Pxi0:
                case PhysicsEnums.TriggerSource.Pxi1:
                case PhysicsEnums.TriggerSource.Pxi2:
                case PhysicsEnums.TriggerSource.Pxi3:
                case PhysicsEnums.TriggerSource.Pxi4:
                case PhysicsEnums.TriggerSource.Pxi5:
                case PhysicsEnums.TriggerSource.Pxi6:
                case PhysicsEnums.TriggerSource.Pxi7:
                    {
                        bw = TriggerDelay + CalcGroupDelay() + m_timeSlotTime;
                        break;
                    }
                case PhysicsEnums.TriggerSource.Period:
                case PhysicsEnums.TriggerSource.Frame:
                    {
                        if (FrameTriggerSyncSource == PhysicsEnums.PeriodTrigSyncSource.None)
                        {
                            // An unsynchronized period or frame trigger replaces TriggerDelay and
                            // slot time with m_t0SecFrame.
                            bw = CalcGroupDelay() + m_t0SecFrame;
                        }
                        else
                        {
                            bw = TriggerDelay + CalcGroupDelay() + m_timeSlotTime;
                        }
                        break;
                    }
            }

            return bw;
        }

        /// <summary>
        /// calculate the trigger delay for the swept measurement
        /// </summary>
        /// <returns> trigger delay</returns>
        private double CalcSweptTriggerDelay()
        {
            // Algorithm group delay added to an external or RF burst Gate Delay. (required for SMT)
            double bw = 0;

            // Group delay is included only when the platform reports swept filter group delay.
            // Otherwise only the trigger terms are added, and an unlisted source yields that group
            // delay or 0.
            if (m_sweptFilterGroupDelayAvailable)
            {
                bw = CalcGroupDelay();
            }

            switch (TriggerSourceSelection)
            {
                case PhysicsEnums.TriggerSource.ExtFront:
                case PhysicsEnums.TriggerSource.ExtRear:
                case PhysicsEnums.TriggerSource.RFBurst:
                case PhysicsEnums.TriggerSource.Internal:
                case PhysicsEnums.TriggerSource.ProtocolFrameDataAligned:
                case PhysicsEnums.TriggerSource.Pxi0:
                case PhysicsEnums.TriggerSource.Pxi1:
                case PhysicsEnums.TriggerSource.Pxi2:
                case PhysicsEnums.TriggerSource.Pxi3:
                case PhysicsEnums.TriggerSource.Pxi4:
                case PhysicsEnums.TriggerSource.Pxi5:
                case PhysicsEnums.TriggerSource.Pxi6:
                case PhysicsEnums.TriggerSource.Pxi7:
                    {
                        bw = bw + TriggerDelay + m_timeSlotTime;
                        break;
                    }
                case PhysicsEnums.TriggerSource.Period:
                case PhysicsEnums.TriggerSource.Frame:
                    if (FrameTriggerSyncSource == PhysicsEnums.PeriodTrigSyncSource.None)
                    {
                        bw += m_t0SecFrame;
                    }
                    else
                    {
                        bw = bw + TriggerDelay + m_timeSlotTime;
                    }
                    break;
            }

            return bw;
        }

        /// <summary>
        /// Calculate the group delay based on selected RBW filter
        /// </summary>
        /// <returns>calculated group delay</returns>
        private double CalcGroupDelay()
        {
            // A zero RBW returns 0 before m_internalTriggerDelayState is updated.
            if (m_currentRbw == 0)
            {
                return 0;
            }

            // For example, at 30 kHz, 1.2806 / 30000 ≈ 42.69 µs.
            double taperTime = 1.2806 / m_currentRbw;
            double filterDelay = 0;

            switch (m_currentFilterType)
            {
                case FilterType.SyncTuned5:
                    // Sync tuned 5 group delay is 0.5/bandwidth
                    filterDelay = 0.5 / m_currentRbw;
                    break;
                // Gaussian gives twice 1.2806/RBW, about 85.37 µs at 30 kHz.
                case FilterType.Gaussian:
                    // ideal Group delay would be taperTime  + "mod spec" gate delay;
                    filterDelay = 1.2806 / m_currentRbw;
                    filterDelay += taperTime;
                    break;
                // 3.72/RBW plus the taper. At exactly 500 kHz the fixed 7.2 µs plus a 2.56 µs
                // taper gives 9.76 µs.
                case FilterType.Flattop:
                    // Flat Top delay
                    filterDelay = 3.72 / m_currentRbw;
                    if (m_currentRbw == 500e3)
                    {
                        filterDelay = 7.2e-6;
                    }
                    filterDelay += taperTime;
                    break;
                // Only exactly 30 kHz and 100 kHz get the fixed values. Any other RBW ends with
                // 1.2806/RBW alone, because that assignment comes last.
                case FilterType.RealSyncTuned5:
                    {
                        if (m_currentRbw == 30e3)
                        {
                            // group delay for 30kHz filter - 82.633 us
                            filterDelay = 82.633e-6;
                        }
                        else if (m_currentRbw == 100e3)
                        {
                            // group delay for 100kHz filter  - 23.667 us
                            filterDelay = 23.667e-6;
                        }
                        else
                        {
                            // Force it to filter type Gaussian
                            filterDelay += taperTime;
                            filterDelay = 1.2806 / m_currentRbw;
                        }
                        break;
                    }
                // The final value is 1.2806/RBW, about 42.69 µs at 30 kHz.
                case FilterType.RealGaussian:
                    // Group delay is 1.2806 / RBW
                    filterDelay += taperTime;
                    filterDelay = 1.2806 / m_currentRbw;
                    break;
                // Any other filter type returns the taper time only.
                default:
                    {
                        filterDelay = 0;
                        filterDelay += taperTime;
                        break;
                    }
            }

            // Side effect: the internal trigger-delay state follows TriggerDelayState but is
            // forced true for any nonzero delay, so each delay calculation that calls this also
            // updates that state.
            m_internalTriggerDelayState = TriggerDelayState;
            if (filterDelay != 0)
            {
                m_internalTriggerDelayState = true;
            }

            return filterDelay;
        }

        /// <summary>
        /// Calculate if internal elec attenuation need changed
        /// </summary>
        /// <param name="frequency">offset frequency</param>
        /// <param name="elecAttenuation">curent elec atten</param>
        /// <param name="bypassElecAttenuation">bypass</param>
        /// <returns>new atten.</returns>
        private double CalcElecAttenuation(double frequency, double elecAttenuation, bool bypassElecAttenuation)
        {
            // With bypass set, the input is returned unchanged. Otherwise, 10 dB at 1.5 MHz
            // becomes 6 dB, and 10 dB at 2 MHz becomes 0 after the clamp. Below 1.2 MHz it is
            // unchanged.
            double newEleceAttenuation = elecAttenuation;

            if (!bypassElecAttenuation)
            {
                if ((frequency >= 1.2e6) && (frequency < 1.8e6))
                {
                    newEleceAttenuation = elecAttenuation - 4;
                    if (newEleceAttenuation < 0)
                        newEleceAttenuation = 0;
                }
                else if (frequency >= 1.8e6)
                {
                    newEleceAttenuation = elecAttenuation - 10;
                    if (newEleceAttenuation < 0)
                        newEleceAttenuation = 0;
                }
            }
            return newEleceAttenuation;
        }

        /// <summary>
        /// Picks the IQ record length, derives a taper of one eighth of it, and configures the IQ
        /// request. SetIqRbw must run before CalcTriggerDelay, because the trigger delay depends on
        /// the RBW and filter type it sets.
        /// </summary>
        private void SetupFftRecord()
        {
            double recordLen;

            if (m_demodRequired) // Include Demodulation
            {
                // Demodulation needs the longer record; every MeasType case uses the same short
                // length.
                recordLen = 0.006923076923076924;
            }
            else
            {
                switch (MeasTypeSelection)
                {
                    case MeasType.Switching:
                    case MeasType.ModAndSwitch:
                    case MeasType.Modulation:
                        recordLen = 0.0007692307692307693;
                        break;
                    case MeasType.FullFrameMod:
                        recordLen = 0.0007692307692307693;
                        break;
                    default:
                        recordLen = 0.0007692307692307693;
                        break;
                }
            }

            // For example, 0.0007692307692307693 × 0.125 ≈ 96.15 µs.
            m_taperTime = recordLen * 0.125;

            IqRequestAcquisitionTime = recordLen;
            IqRequestAcquisitionPoints = 0;
            // This decimation replaces the value of 1 preset in InitializeVariables.
            IqRequestVideoDecimation = 2;//Initial decimation
            IqRequestVideoDecimationMode = PhysicsEnums.AutoManual.Manual;
            SetIqRbw(IqRequestIFBW);
            TriggerDelayPoints = 0;

            // The taper time is subtracted from the trigger delay, which moves the acquisition
            // start earlier by that amount. At this point m_currentRbw holds the handler's actual
            // IF bandwidth.
            m_internalTriggerDelay = CalcTriggerDelay() - m_taperTime;

            // use IqAcqHandler to get the sample time
            HandleIqParametersToIqAcqHandler();
            // Requires a live m_iqAcqHandler; after Dispose the field is null.
            m_iqAcqHandler.Setup();
        }

        /// <summary>
        /// Previews the flattop request on the handler and then takes its actual IF bandwidth and
        /// sample interval. Later group-delay math therefore uses the realized bandwidth, while
        /// m_currentVbw keeps the requested value.
        /// </summary>
        private void SetIqRbw(double rbw)
        {
            // Specifies the final resolution bandwidth.
            // Overrides previous settings. Must be
            // set after all other resolution parameters.
            //
            IqRequestFilterShape = PhysicsEnums.RBWType.FlatTop;
            m_currentFilterType = FilterType.Flattop;
            m_currentRbw = rbw;
            m_currentVbw = rbw;

            HandleIqParametersToIqAcqHandler();
            m_iqAcqHandler.PreviewSettings();

            //actual if bw is determined here
            m_currentRbw = m_iqAcqHandler.ActualIFBw;
            m_sampleInterval = m_iqAcqHandler.SampleInterval;
            // A zero interval leaves the previous m_sampleRate in place instead of setting it to
            // infinity.
            if (m_sampleInterval != 0)
            {
                m_sampleRate = 1 / m_sampleInterval;
            }
        }

        private void LogTimeToFile(string title)
        {
        }

        /// <summary>
        /// One step of the offset walk. If offset 0 selects FFT and that pass is not done, an IQ
        /// acquisition starts. Otherwise the DTD path runs for the current offset, or the
        /// measurement completes when no offsets remain.
        /// </summary>
        private void ExecuteMultiOffsetMeas()
        {
            if (m_Aborted)
            {
                return;
            }

            if (m_info[0].FftSel && !m_doneWithFft)
            {
                m_doneWithMod = false;
                LogTimeToFile("ExecuteTask->ExecuteMultiOffsetMeas: ");
                // Abort is checked again right before the acquisition is fired.
                if (m_Aborted)
                {
                    return;
                }

                m_iqAcqHandler.Execute();
            }
            else if (m_offsetIndex < m_numberOfOffsets)
            {
                // The DTD path runs when the offset does not use FFT or when measuring switching.
                // An FFT offset in any other mode completes the measurement.
                if (!m_info[m_offsetIndex].FftSel || MeasTypeSelection == MeasType.Switching)
                {
                    m_Thread.SignalEvent("MeasDtd");
                }
                else
                {
                    PublishMacCompleteEvent();
                }
            }
            else
            {
                PublishMacCompleteEvent();
            }
        }

        /// <summary>
        /// Sets the done flags for the current offset: modulation is pending only when it is
        /// selected without FFT, and transient is pending whenever it is selected.
        /// </summary>
        private void MeasDtd()
        {
            if (m_Aborted)
            {
                return;
            }

            if (m_info[m_offsetIndex].ModSel && !m_info[m_offsetIndex].FftSel)
            {
                m_doneWithMod = false;
            }
            else
            {
                m_doneWithMod = true;
            }
            
            if (m_info[m_offsetIndex].TransSel)
            {
                m_doneWithTrans = false;
            }
            else
            {
                m_doneWithTrans = true;
            }

            m_Thread.SignalEvent("SetupDtdAndFireAcquisition");
        }

        /// <summary>
        /// m_dtdNegPos 0 is the state set by DoNegOffsetMeas, and 1 is set by DoPosOffsetMeas. With
        /// both modulation and transient selected, modulation is marked done and setup is signaled
        /// again. Otherwise side 0 moves to the positive step, and side 1 moves to the negative
        /// step, which advances the offset.
        /// </summary>
        private void SkipDtdAcq()
        {
            if (m_dtdNegPos == 0)
            {
                if (m_info[m_offsetIndex].ModSel && m_info[m_offsetIndex].TransSel)
                {
                    m_doneWithMod = true;
                    m_Thread.SignalEvent("SetupDtdAndFireAcquisition");
                }
                else
                {
                    m_doneWithTrans = true;
                    DoPosOffsetMeas();
                }
            }
            else
            {
                if (m_info[m_offsetIndex].ModSel && m_info[m_offsetIndex].TransSel)
                {
                    m_doneWithMod = true;
                    m_doneWithTrans = false;
                    m_Thread.SignalEvent("SetupDtdAndFireAcquisition");
                }
                else
                {
                    m_doneWithTrans = true;
                    DoNegOffsetMeas();
                }
            }
        }

        /// <summary>
        /// Each offset is visited on side 0 and then side 1; the side is skipped when IsPosSkipped
        /// returns true.
        /// </summary>
        private void DoPosOffsetMeas()
        {
            m_dtdNegPos = 1;
            if (IsPosSkipped())
            {
                m_Thread.SignalEvent("SkipDtdAcq");
            }
            else
            {
                m_Thread.SignalEvent("MeasDtd");
            }
        }

        /// <summary>
        /// Advances to the next offset, or completes the measurement at the last one. With 3
        /// offsets, the index goes 0, 1, 2, and the call made at index 2 publishes completion.
        /// </summary>
        private void DoNegOffsetMeas()
        {
            m_dtdNegPos = 0;

            if (m_offsetIndex < m_numberOfOffsets - 1)
            {
                m_offsetIndex++;

                bool isManualOrCustom = TestLimitExceptionRuleType == TestLimitExceptionType.Manual
                                       || TestLimitExceptionRuleType == TestLimitExceptionType.Custom;

                // In MSR limited-custom mode, the flags for the new offset are reset before the
                // skip test reads them.
                if (BtsClass == GsmBtsClass.BtsMsr && MultiCarrierLimitException
                    && isManualOrCustom && MultiOffsetFrequencyList == MultiOffsetFreqencyList.LimitedCustom)
                {
                    if (m_info[m_offsetIndex].ModSel) m_doneWithMod = false;
                    if (m_info[m_offsetIndex].TransSel) m_doneWithTrans = false;
                }

                if (IsNegSkipped())
                {
                    m_Thread.SignalEvent("SkipDtdAcq");
                }
                else
                {
                    m_Thread.SignalEvent("MeasDtd");
                }
            }
            else
            {
                PublishMacCompleteEvent();
            }
        }

        /// <summary>
        /// True only in MSR limit-exception mode with a Manual or Custom rule and the LimitedCustom
        /// list. It also requires either modulation selected and not done, or both selections done,
        /// and an offset RBW target that is neither Both nor Lower.
        /// </summary>
        private bool IsNegSkipped()
        {
            bool isManualOrCustom = TestLimitExceptionRuleType == TestLimitExceptionType.Manual
                                   || TestLimitExceptionRuleType == TestLimitExceptionType.Custom;

            return (BtsClass == GsmBtsClass.BtsMsr && MultiCarrierLimitException
                    && isManualOrCustom && MultiOffsetFrequencyList == MultiOffsetFreqencyList.LimitedCustom)
                    && ((m_info[m_offsetIndex].ModSel && !m_doneWithMod
                        || (m_info[m_offsetIndex].ModSel && m_info[m_offsetIndex].TransSel && m_doneWithMod && m_doneWithTrans))
                        && m_offsetRbwTarget[m_offsetIndex] != TargetOffset.Both
                         && m_offsetRbwTarget[m_offsetIndex] != TargetOffset.Lower);
        }
    }
}
