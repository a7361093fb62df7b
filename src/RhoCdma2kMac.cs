using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;

using Agilent.Common.MemoryManager;

using Agilent.SA.InstInterfaces;
using Keysight.SA.InstConfInterfaces;
using Agilent.SAPhysics.DataSourceInterfaces20;

using Keysight.SAPhysics.Interfaces30;
using Keysight.NativeMemory.Arrays;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Summary description for RhoCdma2kMac.
    /// </summary>
    [MacEngine("Cdma2k ModAcc Measurement Class", "Measurement")]
    public class RhoCdma2kMac : MacIQMeasBase
    {
        public RhoCdma2kMac()
            : base()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "MacRhoCdma2kMac", "MacRhoCdma2kMac");

            m_radioLink = "cdma2kDownlink";
        }

        protected override void ConstructVariables()
        {
            // The table is cleared before the base adds its own variables, so calling this again
            // does not add duplicate keys.
            m_Variables.Clear();

            float[] initFloat = { 0 };

            // initArraySegF is backed by a one-element array holding 0 and serves as the
            // placeholder for the trace vectors until the engine fills them.
            Agilent.Common.MemoryManager.ArrayManager<float> initArray = new Agilent.Common.MemoryManager.ArrayManager<float>(initFloat);
            initArray.AllocSegment(initArraySegF, initFloat.Length);

            base.ConstructVariables();

            //public parameters
            m_Variables.Add("DemodExecutionMode", Cdma2kDemodCommon.DemodExecutionModeType.DEMOD_RESTARTING);
            m_Variables.Add("DemodFlowMode", Cdma2kDemodCommon.DemodFlowModeType.SLOT_BY_SLOT);
            m_Variables.Add("InitializeMode", Cdma2kDemodCommon.InitializeModeType.CONSTRUCTION);

            m_Variables.Add("IqRawDataVr", m_iqRawData);
            m_Variables.Add("ActualAcquisitionPointsSr", 0);
            m_Variables.Add("SampleRateSr", -999.0);
            m_Variables.Add("IFBWSr", 0.0);
            m_Variables.Add("TriggerInterpolatorTimeSr", 0.0);

            //Cdma2k specific Parameters
            m_Variables.Add("StdImpedanceForBBIQ", 50.0);
            m_Variables.Add("ModFormatUserEntryValue", Cdma2kDemodCommon.NextBopModFormatType.QPSK);
            m_Variables.Add("activeIDMode", Cdma2kDemodCommon.ActiveIDModeType.FULL_AUTO);
            m_Variables.Add("activeIDPowerThresholdInDB", 0f);
            m_Variables.Add("alpha", 0.15f);
            m_Variables.Add("skipRxFilter", false);
            m_Variables.Add("codeLevelForPkCDE", 7);
            m_Variables.Add("codeWordLength", 2);
            m_Variables.Add("demodAnalysisPCGInterval", 1);
            m_Variables.Add("demodAnalysisPCGOffset", 0);
            m_Variables.Add("doPreFrequencyEstimationFlag", true);
            m_Variables.Add("enableMultiChannelTimingCompensation", false);
            m_Variables.Add("estimateIQImpairments", false);
            m_Variables.Add("evmIncludingIQOffset", true);
            m_Variables.Add("iqVectorRatio", 1.0f);
            m_Variables.Add("maximumCodeLevel", 7);
            m_Variables.Add("minimumCodeLevelDownlink", 1);
            m_Variables.Add("minimumCodeLevelUplink", 1);
            m_Variables.Add("modFormatIDMode", Cdma2kDemodCommon.ModFormatIDModeType.FULL_AUTO);
            m_Variables.Add("modFormatUserEntryV", initFloat);
            m_Variables.Add("multiCarrierFilter", true);
            m_Variables.Add("pnOffset", 0);
            m_Variables.Add("preambleSignature", 0);
            m_Variables.Add("RunSCHProjection", true);
            m_Variables.Add("samplingFrequency", 15e6);
            m_Variables.Add("signalChipRate", 1.2288e6f);
            m_Variables.Add("spectralInversion", false);
            m_Variables.Add("suppressSCHFlag", true);
            m_Variables.Add("syncModeSelectionDownlink", Cdma2kDemodCommon.C2kSyncModeDownlinkType.F_PICH);
            m_Variables.Add("syncSlotFormat", "0");
            m_Variables.Add("syncWithInvertedSCH", true);
            m_Variables.Add("totalNumSlots", 1);
            m_Variables.Add("useMultiChannelEstimator", false);
            // This key contains "&" and ends with a space. The same exact string is used when
            // transferring it to the engine and in Rc1Rc2State.
            m_Variables.Add("Rc1 & Rc2 ", false);
            m_Variables.Add("LongCodeMaskMs", 0f);

            //Cdma2k callback values
            m_Variables.Add("activeChannelListV", initFloat);
            m_Variables.Add("activeChannelTauV", initFloat);
            m_Variables.Add("activeChannelThetaV", initFloat);
            m_Variables.Add("globalDecisionPointV", initArraySegF);
            m_Variables.Add("globalEVMV", initArraySegF);
            m_Variables.Add("globalIQOffset", 0.0);
            m_Variables.Add("globalMagnitudeErrorV", initArraySegF);
            m_Variables.Add("globalPeakEVM", 0.0);
            m_Variables.Add("globalPhaseErrorV", initArraySegF);
            m_Variables.Add("globalRho", 0f);
            m_Variables.Add("globalRmsEVM", 0.0f);
            m_Variables.Add("globalRmsFrequencyError", 0.0);
            m_Variables.Add("globalRmsMagnitudeError", 0.0);
            m_Variables.Add("globalRmsPhaseError", 0.0);
            m_Variables.Add("normalizedCDEV", initFloat);
            m_Variables.Add("normalizedCDPV", initFloat);
            m_Variables.Add("numActiveChannels", 0);
            m_Variables.Add("peakCdeCodeIndex", 0);
            m_Variables.Add("peakCdeCodeLevel", 0);
            m_Variables.Add("peakCdeIQPart", Cdma2kDemodCommon.DemodIQPartType.DEMOD_Q_PART);
            m_Variables.Add("peakCdeValue", 0.0f);
            m_Variables.Add("timeOffset", 0.0);

            // 16.0 additions
            m_Variables.Add("IsActive", false);
            m_Variables.Add("ErrorCompositeAnalysis", 0);

            m_Variables.Add("BebopServer", null);
            m_Variables.Add("DataSource", CaptureBufferEnums.DataSourceType.Inputs);
            m_Variables.Add("IQAcquisitionTable", null);
        }

        private void ConstructRelations()
        {
            // These couplings link the engine's result variables to this class's variables. Some
            // trace vectors use different names on the two sides, for example C2KGlobalEVMV maps
            // to globalEVMV.
            Utilities.CoupleVariables(m_Bebop.Variables, "activeChannelListV", m_Variables, "activeChannelListV");
            Utilities.CoupleVariables(m_Bebop.Variables, "activeChannelTauV", m_Variables, "activeChannelTauV");
            Utilities.CoupleVariables(m_Bebop.Variables, "activeChannelThetaV", m_Variables, "activeChannelThetaV");
            Utilities.CoupleVariables(m_Bebop.Variables, "C2KGlobalDecisionV", m_Variables, "globalDecisionPointV");
            Utilities.CoupleVariables(m_Bebop.Variables, "C2KGlobalEVMV", m_Variables, "globalEVMV");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalIQOffset", m_Variables, "globalIQOffset");
            Utilities.CoupleVariables(m_Bebop.Variables, "C2KGlobalMagErrorV", m_Variables, "globalMagnitudeErrorV");

            Utilities.CoupleVariables(m_Bebop.Variables, "globalPeakEVM", m_Variables, "globalPeakEVM");
            Utilities.CoupleVariables(m_Bebop.Variables, "C2KGlobalPhaseErrorV", m_Variables, "globalPhaseErrorV");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalRho", m_Variables, "globalRho");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalRmsEVM", m_Variables, "globalRmsEVM");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalRmsFrequencyError", m_Variables, "globalRmsFrequencyError");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalRmsMagnitudeError", m_Variables, "globalRmsMagnitudeError");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalRmsPhaseError", m_Variables, "globalRmsPhaseError");
            Utilities.CoupleVariables(m_Bebop.Variables, "normalizedCDEV", m_Variables, "normalizedCDEV");
            Utilities.CoupleVariables(m_Bebop.Variables, "normalizedCDPV", m_Variables, "normalizedCDPV");
            Utilities.CoupleVariables(m_Bebop.Variables, "numActiveChannels", m_Variables, "numActiveChannels");
            Utilities.CoupleVariables(m_Bebop.Variables, "peakCdeCodeIndex", m_Variables, "peakCdeCodeIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, "peakCdeCodeLevel", m_Variables, "peakCdeCodeLevel");
            Utilities.CoupleVariables(m_Bebop.Variables, "peakCdeIQPart", m_Variables, "peakCdeIQPart");
            Utilities.CoupleVariables(m_Bebop.Variables, "peakCdeValue", m_Variables, "peakCdeValue");
            Utilities.CoupleVariables(m_Bebop.Variables, "RunSCHProjection", m_Variables, "RunSCHProjection");
            Utilities.CoupleVariables(m_Bebop.Variables, "timeOffset", m_Variables, "timeOffset");
        }

        private void InitializeParams()
        {
            //These values initilized in every Setup call & Run call
            SetupParameterForIqAcqHandler();

            //Transfer the Parameter Setting Variables to Bebop
            TransferParameterVariablesToBebop();
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_Bebop != null)
                {
                    // The handler is detached before the engine is disposed, so no Completed
                    // callback reaches this object afterwards.
                    m_Bebop.Completed -= m_BebopCompletedEventHandler;
                    m_Bebop.Enabled = false;
                    m_Bebop.Dispose();
                }
            }
            // m_Bebop is cleared whether or not disposing is true.
            m_Bebop = null;
            base.Dispose(disposing);
        }

        public override bool Enabled
        {
            get
            {
                return m_Enabled;
            }

            set
            {
                // Setting Enabled forwards the value to m_Bebop, so Initialize must have created
                // the engine before this setter is used.
                base.Enabled = value;
                m_Bebop.Enabled = value;
                // The same lock guards Setup, so resources are not prepared or released in the
                // middle of SetupTask.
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

        public override void Setup()
        {
            if (m_Enabled == false)
                return;

            // Each Setup clears any earlier abort, so a restarted measurement can run ExecuteTask.
            m_Aborted = false;

            //Need to lock here to prevent the 2 overlaps of Instrument changeEvent and this.SetUp().
            // We don't want to change the Enable=false in the middle of the SetUp() call, 
            // Especialy during the iqAcqHandler.Setup() call.
            lock (m_lock)
            {
                SetupTask();
            } //lock
        }

        /// <summary>
        /// Aborts the measurement and the Bebop engine.
        /// </summary>
        protected override void AbortTask()
        {
            Trace.WriteLine(@"RhoCdma2kMac.AbortTask() called");
            base.AbortTask();

            if (m_Bebop != null)
            {
                m_Bebop.Abort();
            }
        }

        public override void Initialize(IMac handler)
        {
            // Only CONSTRUCTION mode runs the base initialization. Other modes re-initialize the
            // engine without repeating it.
            if (InitializeMode == Cdma2kDemodCommon.InitializeModeType.CONSTRUCTION)
                base.Initialize(handler);

            ResetTracesAndScalarResults();

            // The engine is created once and reused by later Initialize calls.
            if(m_Bebop == null)
                m_Bebop = new BebopRhoCdma2kHandler(true); //"cdma2kDownlink";

            m_Bebop.Initialize(RadioLink);
            m_Bebop.AddParentArrayManagerObserver(ArrayManagerObserver);

            // The Completed handler is attached only in CONSTRUCTION mode, so repeated Initialize
            // calls in other modes do not add it again.
            if (InitializeMode == Cdma2kDemodCommon.InitializeModeType.CONSTRUCTION)
            {
                m_Bebop.Completed -= m_BebopCompletedEventHandler;   // the one an earlier Initialize attached
                m_BebopCompletedEventHandler = EventHandlerFactory.Create(OnBebopDone, true);
                m_Bebop.Completed += m_BebopCompletedEventHandler;
            }

            InitializeParams();
            // Coupling needs the engine variables to exist, so it must come after the engine has
            // been initialized.
            ConstructRelations();

            this.m_Enabled = true;
        }

        protected override void OnAllocateArraySegments(Object sender, EventArgs args)
        {
            // This MAC uses 1 array segment:
            // 	ADC result (iqRawData)
            //
            base.OnAllocateArraySegments(sender, args);

            // Room for 200000 floats, which is 100000 I/Q pairs and matches the cap in
            // ExecutePostAcqProcess. The segment is then sized to zero until data arrives.
            AllocSegment(m_iqRawData, 200000).Resize(0);
        }


        public override void PrepareResources()
        {
            // Size all your arrays to zero.

            // ADC result_raw
            m_iqRawData.Resize(0);
        }

        public override void ReleaseResources()
        {
            // Release any Resources
            // Size all your arrays to zero.

            // ADC result_raw
            m_iqRawData.Resize(0);

            ResetBebopTracesAndScalarResults();
            ResetTracesAndScalarResults();
        }

        private void ResetTracesAndScalarResults()
        {
            m_Variables["IsActive"].Value = false;

            m_Variables["ActualAcquisitionPointsSr"].Value = 0;
            // -999 marks a sample rate that has not been measured yet.
            m_Variables["SampleRateSr"].Value = -999.0;
            m_Variables["IFBWSr"].Value = 0.0;     // ActualIFBw is 0 since data comes directly from buffer
            m_Variables["TriggerInterpolatorTimeSr"].Value = 0.0;

        }

        private void ResetBebopTracesAndScalarResults()
        {
            // -999 marks trace vectors that have no result. The shared segment is rebuilt around
            // this one-element array.
            float[] f_init = { -999 };

            Agilent.Common.MemoryManager.ArrayManager<float> initArray = new Agilent.Common.MemoryManager.ArrayManager<float>(f_init);
            initArray.AllocSegment(initArraySegF, f_init.Length);

            m_Variables["activeChannelListV"].Value = f_init;
            m_Variables["activeChannelTauV"].Value = f_init;
            m_Variables["activeChannelThetaV"].Value = f_init;
            m_Variables["globalIQOffset"].Value = 0.0;
            m_Variables["globalPeakEVM"].Value = 0.0;
            m_Variables["globalRho"].Value = 0.0f;
            m_Variables["globalRmsEVM"].Value = 0.0f;
            m_Variables["globalRmsFrequencyError"].Value = 0.0;
            m_Variables["globalRmsMagnitudeError"].Value = 0.0;
            m_Variables["globalRmsPhaseError"].Value = 0.0;
            m_Variables["normalizedCDEV"].Value = f_init;
            m_Variables["normalizedCDPV"].Value = f_init;
            m_Variables["numActiveChannels"].Value = 0;
            m_Variables["peakCdeCodeIndex"].Value = 0;
            m_Variables["peakCdeCodeLevel"].Value = 0;
            m_Variables["peakCdeIQPart"].Value = Cdma2kDemodCommon.DemodIQPartType.DEMOD_Q_PART;
            m_Variables["peakCdeValue"].Value = 0.0f;
            m_Variables["timeOffset"].Value = 0.0;
            m_Variables["TriggerInterpolatorTimeSr"].Value = 0.0;

            m_Variables["globalDecisionPointV"].Value = initArraySegF;
            m_Variables["globalMagnitudeErrorV"].Value = initArraySegF;
            m_Variables["globalPhaseErrorV"].Value = initArraySegF;
            m_Variables["globalEVMV"].Value = initArraySegF;
        }

        private void TransferParameterVariablesToBebop()
        {
            m_Bebop.RadioLink = m_radioLink;

            m_Bebop.Variables["activeIDMode"].Value = m_Variables["activeIDMode"].Value;
            m_Bebop.Variables["activeIDPowerThresholdInDB"].Value = m_Variables["activeIDPowerThresholdInDB"].Value;
            m_Bebop.Variables["alpha"].Value = m_Variables["alpha"].Value;
            m_Bebop.Variables["skipRxFilter"].Value = m_Variables["skipRxFilter"].Value;
            m_Bebop.Variables["codeLevelForPkCDE"].Value = m_Variables["codeLevelForPkCDE"].Value;
            m_Bebop.Variables["codeWordLength"].Value = m_Variables["codeWordLength"].Value;
            m_Bebop.Variables["demodAnalysisPCGInterval"].Value = m_Variables["demodAnalysisPCGInterval"].Value;
            m_Bebop.Variables["demodAnalysisPCGOffset"].Value = m_Variables["demodAnalysisPCGOffset"].Value;
            m_Bebop.Variables["doPreFrequencyEstimationFlag"].Value = m_Variables["doPreFrequencyEstimationFlag"].Value;
            m_Bebop.Variables["enableMultiChannelTimingCompensation"].Value = m_Variables["enableMultiChannelTimingCompensation"].Value;
            m_Bebop.Variables["estimateIQImpairments"].Value = m_Variables["estimateIQImpairments"].Value;
            m_Bebop.Variables["evmIncludingIQOffset"].Value = m_Variables["evmIncludingIQOffset"].Value;
            m_Bebop.Variables["iqVectorRatio"].Value = m_Variables["iqVectorRatio"].Value;
            m_Bebop.Variables["maximumCodeLevel"].Value = m_Variables["maximumCodeLevel"].Value;

            // The unboxing cast only works while the stored value is a boxed int.
            int minimumCodeLevelDownLink = (int)m_Variables["minimumCodeLevelDownlink"].Value;
            m_Bebop.Variables["minimumCodeLevelDownlink"].Value = minimumCodeLevelDownLink;

            int minimumCodeLevelUplink = (int)m_Variables["minimumCodeLevelUplink"].Value;
            m_Bebop.Variables["minimumCodeLevelUplink"].Value = minimumCodeLevelUplink;

            // The stored value must be the enum type or a matching int for this cast to succeed.
            Cdma2kDemodCommon.ModFormatIDModeType modFormatIDMode = (Cdma2kDemodCommon.ModFormatIDModeType)m_Variables["modFormatIDMode"].Value;
            m_Bebop.Variables["modFormatIDMode"].Value = modFormatIDMode;

            m_Bebop.Variables["modFormatUserEntryV"].Value = m_Variables["modFormatUserEntryV"].Value;
            m_Bebop.Variables["multiCarrierFilter"].Value = m_Variables["multiCarrierFilter"].Value;
            m_Bebop.Variables["pnOffset"].Value = m_Variables["pnOffset"].Value;
            m_Bebop.Variables["preambleSignature"].Value = m_Variables["preambleSignature"].Value;
            m_Bebop.Variables["signalChipRate"].Value = m_Variables["signalChipRate"].Value;
            m_Bebop.Variables["spectralInversion"].Value = m_Variables["spectralInversion"].Value;
            m_Bebop.Variables["suppressSCHFlag"].Value = m_Variables["suppressSCHFlag"].Value;
            m_Bebop.Variables["syncModeSelectionDownlink"].Value = m_Variables["syncModeSelectionDownlink"].Value;
            m_Bebop.Variables["syncSlotFormat"].Value = m_Variables["syncSlotFormat"].Value;
            m_Bebop.Variables["syncWithInvertedSCH"].Value = m_Variables["syncWithInvertedSCH"].Value;
            m_Bebop.Variables["totalNumSlots"].Value = m_Variables["totalNumSlots"].Value;
            m_Bebop.Variables["useMultiChannelEstimator"].Value = m_Variables["useMultiChannelEstimator"].Value;
            m_Bebop.Variables["Rc1 & Rc2 "].Value = m_Variables["Rc1 & Rc2 "].Value;
            m_Bebop.Variables["LongCodeMaskMs"].Value = m_Variables["LongCodeMaskMs"].Value;
        }


        protected override void SetupTask()
        {
            Trace.WriteLine(@"MacRhoCdma2kMac.SetupTask() called");
            SetPhysicsIOParams();

            // Capture length is TotalNumSlots plus 7 extra slots of 1.25 ms each. For 1 slot that
            // is 8 * 0.00125 = 0.01 s, and the 5e-05 s added below makes AcquisitionTime 0.01005
            // s.
            double captureTime = (TotalNumSlots + 7) * 0.00125;
            AcquisitionTime = captureTime + 5e-05;
            AcquisitionPoints = 0;

            SetupParameterForIqAcqHandler();
    
            // The trigger delay is moved 5e-05 s earlier to match the 5e-05 s added to
            // AcquisitionTime, so the extra time is captured before the trigger point.
            m_IQAcqHandler.TriggerDelay = TriggerDelay - 5e-05;
            m_IQAcqHandler.Setup();

            m_Bebop.Setup();

            m_IoSettings.Dirty = false;
        }

        protected override void ExecuteTask()
        {
            Trace.WriteLine(@"MacRhoCdma2K.ExecuteTask() called");

            // Both Bebop and Futon calls Initialize() & Setup() every time the Enabled==true.
            // Therefore, this ExecuteTask() can never be called when m_Aborted==true.
            //     Enabled -> true for the first time
            //     Initialize()
            //     Setup() -> Aborted==false
            //     Execute()
            //     Aborted -> true by user abort
            //     Enabled -> Stop
            //     Enabled -> Start for the 2nd time
            //     Initialize()
            //     Setup() -> Aborted==false

            if (!m_Aborted)
            {
                // Inputs acquires from the instrument. Any other source analyzes the CaptureBuffer
                // contents.
                if (DataSource == CaptureBufferEnums.DataSourceType.Inputs)
                {
                    //NOT using m_IQAcqHandler.Execute(true);, which will GenericExecute(true)
                    // Because:
                    // 1. the capture is long enough for the Demod calculation
                    // 2. the HW trigger is used always, so that we have "something" to measure.
                    //
                    m_IQAcqHandler.Execute();
                }
                else
                    RunBebopEngineForCaptureBuffer();
            }
        }

        private void ProcessData()
        {
            // Parameters are copied again on every run, so property changes made after Setup still
            // reach the engine.
            TransferParameterVariablesToBebop();

            m_Bebop.ExecuteTaskCompositeAnalysis();
        }

        protected override void ExecutePostAcqProcess()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "RunBebopEngine", "MacRhoCdma2kMac");

            int actualAcquisitionPointsSr = m_IQAcqHandler.ActualAcquisitionPoints;
            // Limit acquisition points to 100,000 in order to prevent exceptions
            // regarding zero reference level from being thrown by the Bebop engine.
            if (actualAcquisitionPointsSr > 100000)
            {
                actualAcquisitionPointsSr = 100000;
            }
            m_iqRawData.Resize(actualAcquisitionPointsSr * 2);

            double sampleRate = 1.0d / m_IQAcqHandler.SampleInterval;
            double ActualIFBw = m_IQAcqHandler.ActualIFBw;
            double triggerInterpolatorTime = m_IQAcqHandler.TriggerInterpolatorTime;
            // Minimum number of I/Q pairs the engine needs: (TotalNumSlots + 1) slots of 1536
            // chips, converted to samples. For 1 slot at 15e6 Hz and 1.2288e6 chips/s this is 2 *
            // 1536 * 15e6 / 1.2288e6 = 37500.
            int minimumAcquisitionPoints = (int)(((TotalNumSlots + 1) * 1536 * sampleRate) / SignalChipRate);

            //Copy IQ from acquisition and send to Bepb
            //Update variables
            if ((m_IQAcqHandler == null) || (m_IQAcqHandler.DataFloat == null))
            {
                // No data from IQAcqHandler so return
                return;
            }

            m_iqRawData.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, actualAcquisitionPointsSr * 2, true);
            // The StatusBits and IFBW values are those reported by the acquisition that just
            // finished.
            m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;
            m_Variables["IqRawDataVr"].Value = m_iqRawData;
            m_Variables["SampleRateSr"].Value = sampleRate;
            m_Variables["ActualAcquisitionPointsSr"].Value = actualAcquisitionPointsSr;
            m_Variables["IFBWSr"].Value = ActualIFBw;
            m_Variables["TriggerInterpolatorTimeSr"].Value = triggerInterpolatorTime;

            // A capture shorter than the minimum still raises Completed, but the engine does not
            // run. The result variables keep whatever values they held before.
            if (actualAcquisitionPointsSr < minimumAcquisitionPoints)
            {
                //Compared in m-Code (C2KdemodExec.m where iqRawDataSr is larger than some points)
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
            else
            {
                // Data, sample count and sampling frequency must be on the engine before
                // ProcessData, because ProcessData starts the analysis straight away.
                m_Bebop.Variables["Data"].Value = m_iqRawData;
                m_Bebop.Variables["TriggerInterpolatorTimeSr"].Value = triggerInterpolatorTime;
                m_Bebop.Variables["AcquisitionPoints"].Value = actualAcquisitionPointsSr;
                m_Bebop.Variables["samplingFrequency"].Value = sampleRate;
                if (!m_Aborted)
                    ProcessData();
            }
        }

        private void OnBebopDone(object source, EventArgs args)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnBebopDone()", "Cdma2k ModAcc");

            // 16.0 for new AMS, change this number to the ErrorCompositeAnalysis. 
            // Complete doesn't mean everything is ok anymore.
            m_Variables["ErrorCompositeAnalysis"].Value = m_Bebop.ErrorCompositeAnalysis;

            if (!m_Aborted)
            {
                CalculatingResults();   
            }
        }

        /// <summary>
        /// Called after post acquisition processing is complete.
        /// </summary>
        private void CalculatingResults()
        {
            bool isActive = false;
            int errorCompositeAnalysis = (int)m_Variables["ErrorCompositeAnalysis"].Value;

            // Only ERROR_SIGNAL_NOTACTIVE marks the signal inactive. Any other error code,
            // including other failures, still counts as active.
            if (errorCompositeAnalysis != (int)Cdma2kDemodCommon.BebopError.BEBOP_ERROR_NOT_AN_ACTIVE_SLOT)
            {
                isActive = true;
            }
            else
            {
                isActive = false;
            }

            m_Variables["IsActive"].Value = isActive;

            // after bebop is completed, replace the flag of complete.
            // and let caller in ANDLL to call RunningContinue();
            if (DemodExecutionMode == Cdma2kDemodCommon.DemodExecutionModeType.DEMOD_RESTARTING)
            {
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
        }

        
        public void SaveCaptureResults(Hashtable iqDataTable)
        {
            m_Variables["ActualAcquisitionPoints"].Value = (int)iqDataTable["ActualAcquisitionPoints"];
            m_Variables["SampleInterval"].Value = (double)iqDataTable["SampleInterval"];
            m_Variables["ActualAcqTime"].Value = (double)iqDataTable["ActualAcqTime"];
            m_Variables["ActualIFBW"].Value = (double)iqDataTable["ActualIFBW"];
        }

        private void RunBebopEngineForCaptureBuffer()
        {
            // Since we're not in the process of running the demodulator, either hardware or emulation,
            // We will assume that we are in a state of coming back from a "stop" state, and that we
            // need to go ahead and calculate the traces from the I/Q data that is being sent to us.
            if (CaptureBuffer != null && CaptureBuffer.Length > 0)
            {
                int capLen = CaptureBuffer.Length;
                // capLen counts floats, not I/Q pairs. It is cut to the segment capacity so the
                // copy below cannot overrun it.
                if (capLen > m_iqRawData.MaxLength)
                {
                    // Truncate the amount of data to the amount we can handle
                    capLen = m_iqRawData.MaxLength;
                }
                m_iqRawData.Resize(capLen);
                NativeArray.CopyTo(CaptureBuffer, m_iqRawData.InnerArray(), 0, m_iqRawData.InnerLowerBound, capLen);
                // SampleInterval must already hold the interval of the buffered data, as written
                // by SaveCaptureResults, because the rate here comes from it and not from the
                // acquisition handler.
                double sampleRate = 1.0d / (double)m_Variables["SampleInterval"].Value;

                m_Variables["SampleRateSr"].Value = sampleRate;
                m_Variables["ActualAcquisitionPointsSr"].Value = capLen / 2;
                // Buffered data has no acquisition status, so an empty table stands in for
                // StatusBits.
                m_Variables["StatusBits"].Value = m_emptyTable;

                // Pass data to Bebop
                m_Bebop.Variables["Data"].Value = m_iqRawData;
                m_Bebop.Variables["TriggerInterpolatorTimeSr"].Value = m_Variables["TriggerInterpolatorTimeSr"].Value;
                m_Bebop.Variables["AcquisitionPoints"].Value = capLen / 2;
                m_Bebop.Variables["samplingFrequency"].Value = sampleRate;
                if (!m_Aborted)
                    ProcessData();
            }
            else
            {
                // An empty or null buffer clears all results and raises Completed, so a caller
                // waiting on the measurement is not left hanging.
                ResetBebopTracesAndScalarResults();
                ResetTracesAndScalarResults();
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
        }

        #region Locally declared variables

        private BebopRhoCdma2kHandler m_Bebop;
        private EventHandler m_BebopCompletedEventHandler = null;

        private Variables m_PostProcessType = new Variables();
        private Variables m_BebopTracesSlot = new Variables();
        private Hashtable m_emptyTable = new Hashtable();
        /// <summary>
        /// The lock is static, so Setup and Enabled changes are serialized across every instance of
        /// this class, not just this one.
        /// </summary>
        private static object m_lock = new object();
        private static object m_abortLock = new object();

        private ArraySegmentEx<float> m_iqRawData = new ArraySegmentEx<float>();

        #endregion Locally declared variables

        #region Public properties

        string m_radioLink;
        [Category("Cdma2k ModAcc Parameters")]
        public string RadioLink
        {
            get
            {
                return m_radioLink;
            }
            set
            {
                m_radioLink = value;
            }
        }

        [Category("Cdma2k ModAcc Parameters")]
        public Cdma2kDemodCommon.InitializeModeType InitializeMode
        {
            get { return (Cdma2kDemodCommon.InitializeModeType)m_Variables["InitializeMode"].Value; }
            set { m_Variables["InitializeMode"].Value = value; }
        }

        /// <summary>
        /// This variable specifies to demodX whether to just run the conventional Composite Analysis
        /// within this engine (for Demod inside Xanadu) or to iterate over this Engine from the 
        /// Xanadu Control State Machine instead (for Demod outside Xanadu). To use this variable,
        /// the Xanadu Control State Machine must have implemented:
        /// 1. Methods SetupTask() and ExecuteTask of MacCdma2kDemod to cycle between Running & Finished states.
        /// 2. A GetCompletedEvent listener created for this engine in event "Enter_Finished_State".
        /// These ensure slot by slot access of the traces.
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public Cdma2kDemodCommon.DemodExecutionModeType DemodExecutionMode
        {
            get { return (Cdma2kDemodCommon.DemodExecutionModeType)m_Variables["DemodExecutionMode"].Value; }
            set { m_Variables["DemodExecutionMode"].Value = value; }
        }

        /// <summary>
        /// [enumerated] whether to run all slots in the entire measurement epoch before completing or run
        /// each slot independently (one before the next). For prototype (this version of demodX), this flags has
        /// NO impact; only SLOT_BY_SLOT flow is used; for INITIAL ENG BUILD, only SLOT_BY_SLOT flow is used; for GOLDEN
        /// ENG BUILD, ALL_IN_ONE flow should be implemented
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public Cdma2kDemodCommon.DemodFlowModeType DemodFlowMode
        {
            get { return (Cdma2kDemodCommon.DemodFlowModeType)m_Variables["DemodFlowMode"].Value; }
            set { m_Variables["DemodFlowMode"].Value = value; }
        }

        /// <summary>
        /// [dBm]
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public double StdImpedanceForBbiq
        {
            get
            {
                return (double)m_Variables["StdImpedanceForBBIQ"].Value;
            }
            set
            {
                m_Variables["StdImpedanceForBBIQ"].Value = value;
            }
        }

        [Category("Cdma2k ModAcc Parameters")]
        public Agilent.SA.MAC.PhysicsEnums.SimulationType PhysicsSimulationType
        {
            get { return (Agilent.SA.MAC.PhysicsEnums.SimulationType)m_Variables["DataSourceSimulationType"].Value; }
            set { m_Variables["DataSourceSimulationType"].Value = value; }
        }

        [Category("Cdma2k ModAcc Parameters")]
        public Agilent.SA.MAC.PhysicsEnums.LocationType PhysicsLocationType
        {
            get { return (Agilent.SA.MAC.PhysicsEnums.LocationType)m_Variables["DataSourceLocationType"].Value; }
            set { m_Variables["DataSourceLocationType"].Value = value; }
        }

        [Category("Cdma2k ModAcc Parameters")]
        public string PhysicsSourceLocation
        {
            get { return (string)m_Variables["DataSourceLocation"].Value; }
            set { m_Variables["DataSourceLocation"].Value = value; }
        }

        [Category("Cdma2k ModAcc Parameters")]
        public Agilent.SA.MAC.PhysicsEnums.AdcDither AdcDither
        {
            get { return (Agilent.SA.MAC.PhysicsEnums.AdcDither)m_Variables["ADCDither"].Value; }
            set { m_Variables["ADCDither"].Value = value; }
        }

        /// <summary>
        /// [enum]
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public Agilent.SA.MAC.PhysicsEnums.IFTypes IfType
        {
            get
            {
                return (Agilent.SA.MAC.PhysicsEnums.IFTypes)m_Variables["IFType"].Value;
            }
            set
            {
                m_Variables["IFType"].Value = value;
            }
        }

        /// <summary>
        /// [dBm]
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public double RfGain
        {
            get
            {
                return (double)m_Variables["RFGain"].Value;
            }
            set
            {
                m_Variables["RFGain"].Value = value;
            }
        }

        /// <summary>
        /// [enum]
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public Agilent.SA.MAC.PhysicsEnums.TriggerSource TrigSource
        {
            get
            {
                return (Agilent.SA.MAC.PhysicsEnums.TriggerSource)m_Variables["TriggerSource"].Value;
            }
            set
            {
                m_Variables["TriggerSource"].Value = value;
            }
        }
        /// <summary>
        /// [s]
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public double FrameTriggerOffsetOnce
        {
            get
            {
                return (double)m_Variables["FrameTrigOffsetOnce"].Value;
            }
            set
            {
                m_Variables["FrameTrigOffsetOnce"].Value = value;
            }
        }

        /// <summary>
        /// [enum]
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public bool ElecAttenByPass
        {
            get
            {
                return (bool)m_Variables["ElecAttBypass"].Value;
            }
            set
            {
                m_Variables["ElecAttBypass"].Value = value;
            }
        }
        /// <summary>
        /// [enum]
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public Agilent.SA.MAC.PhysicsEnums.PeriodTrigSyncSource FrameTriggerSyncSource
        {
            get
            {
                return (Agilent.SA.MAC.PhysicsEnums.PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value;
            }
            set
            {
                m_Variables["FrameTriggerSync"].Value = value;
            }
        }

        /// <summary>
        /// [s]
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public double FrameTrigOffset
        {
            get
            {
                // This property reads and writes the same key as FrameTriggerOffsetOnce.
                return (double)m_Variables["FrameTrigOffsetOnce"].Value;
            }
            set
            {
                m_Variables["FrameTrigOffsetOnce"].Value = value;
            }
        }

        /// <summary>
        /// [Hz]
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public double PreselectorOffset
        {
            get
            {
                return (double)m_Variables["PreSelectorOffset"].Value;
            }
            set
            {
                m_Variables["PreSelectorOffset"].Value = value;
            }
        }

        /// <summary>
        /// [none] Preamp On or Off 
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public bool Preamp
        {
            get
            {
                // Any mode other than Off reads as true. Setting true always writes Full.
                PhysicsEnums.PreAmpMode _preSelect = (PhysicsEnums.PreAmpMode)m_Variables["PreAmpMode"].Value;
                if (_preSelect == PhysicsEnums.PreAmpMode.Off)
                    return false;
                else
                    return true;
            }
            set
            {
                if (value == true)
                    m_Variables["PreAmpMode"].Value = PhysicsEnums.PreAmpMode.Full;
                else
                    m_Variables["PreAmpMode"].Value = PhysicsEnums.PreAmpMode.Off;
            }
        }

        /// <summary>
        /// [none] was IS95ModFormatType to use the same set in Std_ModFormat_Type
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public Cdma2kDemodCommon.NextBopModFormatType ModFormatUserEntryValue
        {
            get { return (Cdma2kDemodCommon.NextBopModFormatType)m_Variables["ModFormatUserEntryValue"].Value; }
            set { m_Variables["ModFormatUserEntryValue"].Value = value; }
        }

        /// <summary>
        /// 2, [ACTIVE_ID(0) || ACTIVE_A(1) || ACTIVE_B(2) || FULL_AUTO(3)]
        /// was m_ModeOption
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public int ActiveIDMode
        {
            get { return (int)m_Variables["activeIDMode"].Value; }
            set { m_Variables["activeIDMode"].Value = value; }
        }

        /// <summary>
        /// 0, dB
        /// was m_ThresholdPower
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public float ActiveIDPowerThresholdInDB
        {
            get { return (float)m_Variables["activeIDPowerThresholdInDB"].Value; }
            set { m_Variables["activeIDPowerThresholdInDB"].Value = value; }
        }

        /// <summary>
        /// 0.15 in matlab 0.2, 
        /// was m_NormalizedRolloffFactor
        /// was "rootRaisedCosAlpha"
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public float Alpha
        {
            get { return (float)m_Variables["alpha"].Value; }
            set { m_Variables["alpha"].Value = value; }
        }

        /// <summary>
        /// false, 
        /// was m_SkipRootRaisedCosFilter
        /// was "rootRaisedCosBypass"
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public bool SkipRxFilter
        {
            get { return (bool)m_Variables["skipRxFilter"].Value; }
            set { m_Variables["skipRxFilter"].Value = value; }
        }

        /// <summary>
        /// 5 / 6, 6?
        /// was m_CDEOption
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public int CodeLevelForPkCDE
        {
            get { return (int)m_Variables["codeLevelForPkCDE"].Value; }
            set { m_Variables["codeLevelForPkCDE"].Value = value; }
        }

        /// <summary>
        /// 2, for slot>4 use 2, else use 4 if firstslot is (0 or 8), or 2 if (4,12,16)
        /// When considering the startingOffset, we need compensate for this to get right results
        /// was m_CodeWordLength
        /// was "cdma2kChanGainCompRange"
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public int CodeWordLength
        {
            get { return (int)m_Variables["codeWordLength"].Value; }
            set { m_Variables["codeWordLength"].Value = value; }
        }

        /// <summary>
        /// 1, 1-16
        /// if this > 1 then the instantaneous mod analysis does not contain the principal ion offset, because perturbation could not be calculated without iterations.
        /// was m_PCGIntervalAnalysisNunm
        /// was "cdma2kIMA_UpLk_PCGCompRangeN"
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public int DemodAnalysisPCGInterval
        {
            get { return (int)m_Variables["demodAnalysisPCGInterval"].Value; }
            set { m_Variables["demodAnalysisPCGInterval"].Value = value; }
        }


        /// <summary>
        /// 0, 0-1023
        /// was m_PCGOffsetAnalysisChipNum
        /// was "cdma2kIMA_UpLk_PCGOffsetChipNum"
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public int DemodAnalysisPCGOffset
        {
            get { return (int)m_Variables["demodAnalysisPCGOffset"].Value; }
            set { m_Variables["demodAnalysisPCGOffset"].Value = value; }
        }

        /// <summary>
        /// true, false
        /// was m_EstimatingFrequency
        /// was "doPreFrequencyEstimation"
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public bool DoPreFrequencyEstimationFlag
        {
            get { return (bool)m_Variables["doPreFrequencyEstimationFlag"].Value; }
            set { m_Variables["doPreFrequencyEstimationFlag"].Value = value; }
        }


        /// <summary>
        /// false, false
        /// was false in matlab previously
        /// using false is bebop default and makes sense physically
        /// was m_DoMultiChannelTimingComp
        /// was "enableRawDataTimingCompensation"
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public bool EnableMultiChannelTimingCompensation
        {
            get { return (bool)m_Variables["enableMultiChannelTimingCompensation"].Value; }
            set { m_Variables["enableMultiChannelTimingCompensation"].Value = value; }
        }

        /// <summary>
        /// false
        /// was m_EstimateIQImpairmentsFlag;
        /// was estimateIQImpairments
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public bool EstimateIQImpairments
        {
            get { return (bool)m_Variables["estimateIQImpairments"].Value; }
            set { m_Variables["estimateIQImpairments"].Value = value; }
        }

        /// <summary>
        /// true, YES or NO
        /// 
        /// was m_EvmInclIQOffset 
        /// was "evmIncludingIQOffset"
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public bool EvmIncludingIQOffset
        {
            get { return (bool)m_Variables["evmIncludingIQOffset"].Value; }
            set { m_Variables["evmIncludingIQOffset"].Value = value; }
        }

        /// <summary>
        /// 1.0f, 0 or 1
        /// was m_IQVectorRatio
        /// was "iqChanVectorRatio"
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public float IqVectorRatio
        {
            get { return (float)m_Variables["iqVectorRatio"].Value; }
            set { m_Variables["iqVectorRatio"].Value = value; }
        }

        /// <summary>
        /// 7, 2,4,8,16,32,64,128
        /// was m_MaximumCodeLevel
        /// was "cdma2kMaximumCodeLevel"
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public int MaximumCodeLevel
        {
            get { return (int)m_Variables["maximumCodeLevel"].Value; }
            set { m_Variables["maximumCodeLevel"].Value = value; }
        }


        /// <summary>
        /// 1, 2,4,8,16,32,64,128
        /// was m_DownlinkMimCodeLevel
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public int MinimumCodeLevelDownlink
        {
            get { return (int)m_Variables["minimumCodeLevelDownlink"].Value; }
            set { m_Variables["minimumCodeLevelDownlink"].Value = value; }
        }

        /// <summary>
        /// 1, 2,4,8,16,32,64,128
        /// was m_UplinkMimCodeLevel
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public int MinimumCodeLevelUplink
        {
            get { return (int)m_Variables["minimumCodeLevelUplink"].Value; }
            set { m_Variables["minimumCodeLevelUplink"].Value = value; }
        }

        /// <summary>
        /// Cdma2kDemodCommon.ModFormatIDModeType, // ALL_AUTO(0) || ACTIVE_AUTO(1) || FULL_AUTO(2) // default 2
        /// was MODAMAC_SRCH_MODFMT_DTCT_EMUNM, flags the AMS that perform a Mod Format Related Search to pass "Mod Format ID Mode", 
        /// in MATLAB, 0/false for 1 channel known, 1/true for 2 channels which tests ACTIVE_IN_AUTO
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public int ModFormatIDMode
        {
            get { return (int)m_Variables["modFormatIDMode"].Value; }
            set { m_Variables["modFormatIDMode"].Value = value; }
        }


        /// <summary>
        /// 1, vector
        /// was m_ModFormatUserEntryValueV
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public float[] ModFormatUserEntryV
        {
            get { return (float[])m_Variables["modFormatUserEntryV"].Value; }
            set { m_Variables["modFormatUserEntryV"].Value = value; }
        }

        /// <summary>
        /// true,
        /// was m_MultiCarrFilterFlag
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public bool MultiCarrierFilter
        {
            get { return (bool)m_Variables["multiCarrierFilter"].Value; }
            set { m_Variables["multiCarrierFilter"].Value = value; }
        }

        /// <summary>
        /// 0, [0,511] needs to be unshifted
        /// was m_PnOffset
        /// was "cdma2kNomPN"
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public int PnOffset
        {
            get { return (int)m_Variables["pnOffset"].Value; }
            set { m_Variables["pnOffset"].Value = value; }
        }

        /// <summary>
        /// 0, [0,127] 0 = no preamble, not used by bebop
        /// was m_GotoPreambAddr
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public int PreambleSignature
        {
            get { return (int)m_Variables["preambleSignature"].Value; }
            set { m_Variables["preambleSignature"].Value = value; }
        }

        /// <summary>
        /// 1.2288e6, 15e6
        /// Sampling rate of Rho in C2k mode
        /// was m_SamplingFrequency
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public double SamplingFrequency
        {
            get
            {
                return (double)m_Variables["samplingFrequency"].Value;
            }
            set
            {
                m_Variables["samplingFrequency"].Value = value;
            }
        }

        /// <summary>
        /// 1.2288e6, 1.2288e6 ... constant;
        /// was m_SignalChipRate
        /// was "cdma2kChipRate"
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public float SignalChipRate
        {
            get { return (float)m_Variables["signalChipRate"].Value; }
            set { m_Variables["signalChipRate"].Value = value; }
        }

        /// <summary>
        /// false
        /// was m_SpectrumIvsFlag
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public bool SpectralInversion
        {
            get { return (bool)m_Variables["spectralInversion"].Value; }
            set { m_Variables["spectralInversion"].Value = value; }
        }

        /// <summary>
        /// true
        /// was m_NoSch
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public bool SuppressSCHFlag
        {
            get { return (bool)m_Variables["suppressSCHFlag"].Value; }
            set { m_Variables["suppressSCHFlag"].Value = value; }
        }


        /// <summary>
        /// 3, DOWNLK_F-PICHN_REV-PICHN(3) || DOWNLK_PICHN(7) default 3
        /// was m_RxDnlkSch 
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public int SyncModeSelectionDownlink
        {
            get { return (int)m_Variables["syncModeSelectionDownlink"].Value; }
            set { m_Variables["syncModeSelectionDownlink"].Value = value; }
        }

        /// <summary>
        /// 0, "0123456789" less than 10 chars
        /// was "cdma2kSSFSlotFmts"
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public string SyncSlotFormat
        {
            get { return (string)m_Variables["syncSlotFormat"].Value; }
            set { m_Variables["syncSlotFormat"].Value = value; }
        }


        /// <summary>
        /// true
        /// was m_SchIsInvFlag
        /// was "sschIsInverted"
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public bool SyncWithInvertedSCH
        {
            get { return (bool)m_Variables["syncWithInvertedSCH"].Value; }
            set { m_Variables["syncWithInvertedSCH"].Value = value; }
        }

        /// <summary>
        /// 1, 1-16
        /// was "cdma2kNumTestSlots"
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public int TotalNumSlots
        {
            get { return (int)m_Variables["totalNumSlots"].Value; }
            set { m_Variables["totalNumSlots"].Value = value; }
        }

        /// <summary>
        /// false, also may be true
        /// was "cdma2kChanGainUseMultiCh"
        /// was m_UseMultiChannelEstimator
        /// was, when true, calculates a channel estimator from a data-weighted
        /// sum of all the multiple channels. When false uses a linear multichannel
        /// estimator with each code multiplying channel weights
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public bool UseMultiChannelEstimator
        {
            get { return (bool)m_Variables["useMultiChannelEstimator"].Value; }
            set { m_Variables["useMultiChannelEstimator"].Value = value; }
        }

        /// <summary>
        /// true
        /// was Cdma2kPostProcessingType.RUN_SCH_PROJECTION_BIT
        /// was m_PostProcessType.RunSchProjection
        /// was "isRunningStep_C2KCompAnal_ProjSCH"
        /// </summary>
        [Category("Cdma2k ModAcc Parameters")]
        public bool RunSCHProjection
        {
            get { return (bool)m_Variables["RunSCHProjection"].Value; }
            set { m_Variables["RunSCHProjection"].Value = value; }
        }

        [Category("Cdma2k ModAcc Parameters")]
        public bool Rc1Rc2State
        {
            get { return (bool)m_Variables["Rc1 & Rc2 "].Value; }
            set { m_Variables["Rc1 & Rc2 "].Value = value; }
        }

        [Category("Cdma2k ModAcc Parameters")]
        public double LongCodeMaskMs
        {
            // Convert is used because the value starts as a float but the setter stores a double.
            get { return Convert.ToDouble(m_Variables["LongCodeMaskMs"].Value); }
            set { m_Variables["LongCodeMaskMs"].Value = value; }
        }

        #endregion

        #region Public read-only properties

        [Category("Cdma2k ModAcc Results")]
        public float[] ActiveChannelListV
        {
            get
            {
                return (float[])m_Variables["activeChannelListV"].Value;
            }
        }

        /// <summary>
        /// per listed channel, List of tau's extracted from interleaver
        /// </summary>
        [Category("Cdma2k ModAcc Results")]
        public float[] ActiveChannelTauV
        {
            get
            {
                return (float[])m_Variables["activeChannelTauV"].Value;
            }
        }

        /// <summary>
        /// per listed channel, list of channel coding types
        /// </summary>
        [Category("Cdma2k ModAcc Results")]
        public float[] ActiveChannelThetaV
        {
            get
            {
                return (float[])m_Variables["activeChannelThetaV"].Value;
            }
        }

        [Category("Cdma2k ModAcc Results")]
        public ArraySegmentEx<float> GlobalDecisionPointV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["globalDecisionPointV"].Value;
            }
        }

        [Category("Cdma2k ModAcc Results")]
        public ArraySegmentEx<float> GlobalEVMV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["globalEVMV"].Value;
            }
        }

        /// <summary>
        /// [dB]  
        /// </summary>
        [Category("Cdma2k ModAcc Results")]
        public double GlobalIQOffset
        {
            get
            {
                return (double)m_Variables["globalIQOffset"].Value;
            }
        }

        [Category("Cdma2k ModAcc Results")]
        public ArraySegmentEx<float> GlobalMagnitudeErrorV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["globalMagnitudeErrorV"].Value;
            }
        }


        [Category("Cdma2k ModAcc Results")]
        public double GlobalPeakEVM
        {
            get
            {
                return (double)m_Variables["globalPeakEVM"].Value;
            }
        }

        [Category("Cdma2k ModAcc Results")]
        public ArraySegmentEx<float> GlobalPhaseErrorV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["globalPhaseErrorV"].Value;
            }
        }

        /// <summary>
        /// [none] 
        /// </summary>
        [Category("Cdma2k ModAcc Results")]
        public double GlobalRho
        {
            get
            {
                // Convert handles both the float stored at construction and reset and whatever
                // type the engine couples in.
                return Convert.ToDouble(m_Variables["globalRho"].Value);
            }
        }

        /// <summary>
        /// [%] 
        /// </summary>
        [Category("Cdma2k ModAcc Results")]
        public double GlobalRmsEVM
        {
            get
            {
                return Convert.ToDouble(m_Variables["globalRmsEVM"].Value);
            }
        }

        /// <summary>
        /// [PPM] 
        /// </summary>
        [Category("Cdma2k ModAcc Results")]
        public double GlobalRmsFrequencyError
        {
            get
            {
                return (double)m_Variables["globalRmsFrequencyError"].Value;
            }
        }

        /// <summary>
        /// [%] 
        /// </summary>
        [Category("Cdma2k ModAcc Results")]
        public double GlobalRmsMagnitudeError
        {
            get
            {
                return (double)m_Variables["globalRmsMagnitudeError"].Value;
            }
        }

        [Category("Cdma2k ModAcc Results")]
        public double GlobalRmsPhaseError
        {
            get
            {
                return (double)m_Variables["globalRmsPhaseError"].Value;
            }
        }

        [Category("Cdma2k ModAcc Results")]
        public float[] NormalizedCDEV
        {
            get
            {
                return (float[])m_Variables["normalizedCDEV"].Value;
            }
        }

        [Category("Cdma2k ModAcc Results")]
        public float[] NormalizedCDPV
        {
            get
            {
                return (float[])m_Variables["normalizedCDPV"].Value;
            }
        }

        [Category("Cdma2k ModAcc Results")]
        public int NumActiveChannels
        {
            get
            {
                return (int)m_Variables["numActiveChannels"].Value;
            }
        }

        [Category("Cdma2k ModAcc Results")]
        public int PeakCdeCodeIndex
        {
            get
            {
                return (int)m_Variables["peakCdeCodeIndex"].Value;
            }
        }

        [Category("Cdma2k ModAcc Results")]
        public int PeakCdeCodeLevel
        {
            get
            {
                return (int)m_Variables["peakCdeCodeLevel"].Value;
            }
        }

        [Category("Cdma2k ModAcc Results")]
        public int PeakCdeIQPart
        {
            get
            {
                return (int)m_Variables["peakCdeIQPart"].Value;
            }
        }

        /// <summary>
        /// [dBc] 
        /// </summary>
        [Category("Cdma2k ModAcc Results")]
        public float PeakCdeValue
        {
            get
            {
                return (float)m_Variables["peakCdeValue"].Value;
            }
        }

        /// <summary>
        /// [us] 
        /// </summary>
        [Category("Cdma2k ModAcc Results")]
        public double TimeOffset
        {
            get
            {
                return (double)m_Variables["timeOffset"].Value;
            }
        }

        [Category("Cdma2k ModAcc Results")]
        public ArraySegmentEx<float> IqRawDataVr
        {
            get
            {
                return m_iqRawData;
            }
        }

        [Category("Cdma2k ModAcc Results")]
        public double ActualAcquisitionPointsSr
        {
            get
            {
                // The variable holds an int, which is returned as a double.
                return (int)m_Variables["ActualAcquisitionPointsSr"].Value;
            }
        }

        [Category("Cdma2k ModAcc Results")]
        public double SampleRateSr
        {
            get
            {
                return (double)m_Variables["SampleRateSr"].Value;
            }
        }

        [Category("Cdma2k ModAcc Results")]
        public double IFBWSr
        {
            get
            {
                return (double)m_Variables["IFBWSr"].Value;
            }
        }

        [Category("Cdma2k ModAcc Results")]
        public double TriggerInterpolatorTimeSr
        {
            get
            {
                return (double)m_Variables["TriggerInterpolatorTimeSr"].Value;
            }
            set
            {
                m_Variables["TriggerInterpolatorTimeSr"].Value = value;
            }
        }

        //
        // 16.0 inputs and outputs, and handler errors
        //
        [Category("Cdma2k ModAcc Results")]
        public bool IsActive
        {
            get
            {
                return (bool)m_Variables["IsActive"].Value;
            }
        }

        [Category("Cdma2k Demod Handler Errors And Warnings")]
        public int ErrorCompositeAnalysis
        {
            get
            {
                return (int)m_Variables["ErrorCompositeAnalysis"].Value;
            }
        }

        /// <summary>
        /// Specifies the type of data capture used by the measurement - Inputs vs Memory
        /// </summary>
        [Category("Cdma2k RHO Input/Output")]
        public CaptureBufferEnums.DataSourceType DataSource
        {
            get { return (CaptureBufferEnums.DataSourceType)m_Variables["DataSource"].Value; }
            set { m_Variables["DataSource"].Value = value; }
        }

        /// <summary>
        /// Provides access to IQ Acquisition Table
        /// </summary>
        [Category("Cdma2k RHO Input/Output")]
        public Hashtable IQAcquisitionTable
        {
            get
            {
                // The table is refreshed from the acquisition handler on every read.
                m_Variables["IQAcquisitionTable"].Value = m_IQAcqHandler.Variables.Table;
                return (Hashtable)m_Variables["IQAcquisitionTable"].Value;
            }
        }

        /// <summary>
        /// Used to support the playback of saved IQ data.  If this property is assigned a reference to a single
        /// dimension array of IQ data, the measurement will acquire this IQ data instead of requesting IQ data 
        /// from the instrument hardware.  The length of this array and the vector values it contains must match 
        /// IQ data that would be acquired from the instrument hardware for similar MAC Properties
        /// </summary>
        [Category("Cdma2k RHO Input/Output")]
        public SingleArray CaptureBuffer { get; set; }

        /// <summary>
        /// Used to support the playback of posted data.  If this property is assigned a reference to an Bebop reader component,
        /// the measurement will pump the messages in this reader to the Bebop engine instead of requesting IQ data 
        /// from the instrument hardware.
        /// </summary>
        [Category("CdpCdma2k BebopServer")]
        public IBebopServer BebopServer
        {
            get { return (IBebopServer)m_Variables["BebopServer"].Value; }
            set { m_Variables["BebopServer"].Value = value; }
        }

        #endregion Public read-only properties
    }
}
