/*
 * Provides a base for reverse-link demodulation measurements. Typed properties read and write
 * m_Variables entries whose defaults are registered by ConstructVariables, and m_iqRawDataVr holds
 * the raw IQ samples. Execute, under m_lock, either clears the status table and signals the worker
 * thread's Execute event when DemodExecutionMode is DEMOD_RESTARTING, or runs PostProcessData on
 * existing results. In restarting mode, ExecuteTask acquires through the IQ acquisition handler
 * when DataSource is Inputs and otherwise calls RunBebopEngineForCaptureBuffer.
 * CopyAndCheckCaptureBuffer copies CaptureBuffer into m_iqRawDataVr, publishes the sample rate and
 * point count, and rejects captures too short for the requested slots.
 */
using Agilent.Common.MemoryManager;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.InstInterfaces;
using System.Collections;
using System.ComponentModel;
using Agilent.SA.GpsaTypes;
using Agilent.SA.MAC.EVDO;
using Agilent.SA.Physics;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    public abstract class RevDemodMacBase : MacIQMeasBase
    {

        #region Bebop Param, Mac Param
        [Category("Cdma1xev Bebop Parameters")]
        public string RadioLink { get { return m_RadioLink; } set { m_RadioLink = value; } }
        [Category("Cdma1xev Bebop Parameters")]
        public int EVDOUpSubtype { get { return (int)m_Variables["EVDOUpSubtype"].Value; } set { m_Variables["EVDOUpSubtype"].Value = value; } }
        [Category("Cdma1xev Bebop Parameters")]
        public float Alpha { get { return (float)m_Variables["alpha"].Value; } set { m_Variables["alpha"].Value = value; } }
        [Category("Cdma1xev Bebop Parameters")]
        public int AnalysisMode { get { return (int)m_Variables["analysisMode"].Value; } set { m_Variables["analysisMode"].Value = value; } }
        [Category("Cdma1xev Bebop Parameters")]
        public int ActiveIDMode { get { return (int)m_Variables["activeIDMode"].Value; } set { m_Variables["activeIDMode"].Value = value; } }
        [Category("Cdma1xev Bebop Parameters")]
        public int ModFormatIDMode { get { return (int)m_Variables["modFormatIDMode"].Value; } set { m_Variables["modFormatIDMode"].Value = value; } }
        [Category("Cdma1xev Bebop Parameters")]
        public int TotalNumSlots { get { return (int)m_Variables["totalNumSlots"].Value; } set { m_Variables["totalNumSlots"].Value = value; } }
        [Category("Cdma1xev Bebop Parameters")]
        public bool UseMultiChannelEstimator { get { return (bool)m_Variables["useMultiChannelEstimator"].Value; } set { m_Variables["useMultiChannelEstimator"].Value = value; } }
        [Category("Cdma1xev Bebop Parameters")]
        public float[] ModFormatUserEntryV { get { return (float[])m_Variables["modFormatUserEntryV"].Value; } set { m_Variables["modFormatUserEntryV"].Value = value; } }
        [Category("Cdma1xev Bebop Parameters")]
        public bool SpectralInversion { get { return (bool)m_Variables["spectralInversion"].Value; } set { m_Variables["spectralInversion"].Value = value; } }
        /// <summary>
        /// Must use the same unit as SamplingFrequency, because CopyAndCheckCaptureBuffer uses
        /// their ratio as samples per chip.
        /// </summary>
        [Category("Cdma1xev Bebop Parameters")]
        public float SignalChipRate { get { return (float)m_Variables["signalChipRate"].Value; } set { m_Variables["signalChipRate"].Value = value; } }
        [Category("Cdma1xev Bebop Parameters")]
        public bool[] EVDOUpLongCodeMaskBV { get { return (bool[])m_Variables["EVDOUpLongCodeMaskBV"].Value; } set { m_Variables["EVDOUpLongCodeMaskBV"].Value = value; } }
        [Category("Cdma1xev Bebop Parameters")]
        public float[] ActiveFlagUserEntryV { get { return (float[])m_Variables["activeFlagUserEntryV"].Value; } set { m_Variables["activeFlagUserEntryV"].Value = value; } }
        [Category("Cdma1xev Bebop Parameters")]
        public bool EvmIncludingIQOffset { get { return (bool)m_Variables["evmIncludingIQOffset"].Value; } set { m_Variables["evmIncludingIQOffset"].Value = value; } }
        [Category("Cdma1xev Bebop Parameters")]
        public bool DoPreFrequencyEstimationFlag { get { return (bool)m_Variables["doPreFrequencyEstimationFlag"].Value; } set { m_Variables["doPreFrequencyEstimationFlag"].Value = value; } }
        [Category("Cdma1xev Bebop Parameters")]
        public int DesiredSlotIndex { get { return (int)m_Variables["desiredSlotIndex"].Value; } set { m_Variables["desiredSlotIndex"].Value = value; } }
        [Category("Cdma1xev Bebop Parameters")]
        public int SyncConfig { get { return (int)m_Variables["syncConfig"].Value; } set { m_Variables["syncConfig"].Value = value; } }
        [Category("Cdma1xev Bebop Parameters")]
        public int MinimumCodeLevel { get { return (int)m_Variables["minimumCodeLevel"].Value; } set { m_Variables["minimumCodeLevel"].Value = value; } }
        [Category("Cdma1xev Bebop Parameters")]
        public int MaximumCodeLevel { get { return (int)m_Variables["maximumCodeLevel"].Value; } set { m_Variables["maximumCodeLevel"].Value = value; } }
        [Category("Cdma1xev Bebop Parameters")]
        public bool EnableMultiChannelTimingCompensation { get { return (bool)m_Variables["enableMultiChannelTimingCompensation"].Value; } set { m_Variables["enableMultiChannelTimingCompensation"].Value = value; } }
        [Category("Cdma1xev Bebop Parameters")]
        public double SamplingFrequency { get { return (double)m_Variables["samplingFrequency"].Value; } set { m_Variables["samplingFrequency"].Value = value; } }
        [Category("Cdma1xev Bebop Parameters")]
        public int SyncModeSelection { get { return (int)m_Variables["syncModeSelection"].Value; } set { m_Variables["syncModeSelection"].Value = value; } }
        [Category("Cdma1xev Bebop Parameters")]
        public float ActiveIDPowerThresholdInDB { get { return (float)m_Variables["activeIDPowerThresholdInDB"].Value; } set { m_Variables["activeIDPowerThresholdInDB"].Value = value; } }
        [Category("Cdma1xev Bebop Parameters")]
        public DemodExecutionMode DemodExecutionMode { get { return (DemodExecutionMode)m_Variables["DemodExecutionMode"].Value; } set { m_Variables["DemodExecutionMode"].Value = value; } }
        [Category("Cdma1xev Mac Parameters")]
        public bool IQCombined { get { return (bool)m_Variables["IQCombined"].Value; } set { m_Variables["IQCombined"].Value = value; } }
        [Category("Cdma1xev Mac Parameters")]
        public CodeOrder DispCodeOrder { get { return (CodeOrder)m_Variables["CodeOrder"].Value; } set { m_Variables["CodeOrder"].Value = value; } }
        [Category("Cdma1xev ModAcc Results")]
        public bool PassFail { get { return (bool)m_Variables["PassFail"].Value; } }
        #endregion

        #region CdpCdma1xEvRev Results
        [Category("CdpCdma1xEvRev Results")]
        public ArraySegmentEx<float> IqRawDataVr { get { return (ArraySegmentEx<float>)m_Variables["IqRawDataVr"].Value; } }
        [Category("CdpCdma1xEvRev Results")]
        public double IFBWSr { get { return (double)m_Variables["IFBWSr"].Value; } }
        #endregion

        #region CdpCdma1xEvRev Input/Output
        [Category("CDMA1xEV CdpCdma1xEvRev Input/Output")]
        public CaptureBufferEnums.DataSourceType DataSource { get { return (CaptureBufferEnums.DataSourceType)m_Variables["DataSource"].Value; } set { m_Variables["DataSource"].Value = value; } }
        [Category("CdpCdma1xEvRev Input/Output")]
        public Hashtable IQAcquisitionTable { get { m_Variables["IQAcquisitionTable"].Value = m_IQAcqHandler.Variables.Table; return (Hashtable)m_Variables["IQAcquisitionTable"].Value; } }
        [Category("CdpCdma1xEvRev Input/Output")]
        public Keysight.NativeMemory.Arrays.SingleArray CaptureBuffer { get; set; }
        #endregion


        protected ArraySegmentEx<float> m_iqRawDataVr = new ArraySegmentEx<float>();

        /// <summary>
        /// One instance serves as the IQAcquisitionTable default and as the StatusBits value set by
        /// Execute and CopyAndCheckCaptureBuffer, so clearing it through any of these empties it
        /// for all of them.
        /// </summary>
        protected Hashtable m_emptyTable = new Hashtable();

        /// <summary>
        /// Held by Execute for the whole dispatch; exposed through Lock.
        /// </summary>
        private object m_lock = new object();
        /// <summary>
        /// Called by ExecuteTask in restarting mode when DataSource is anything other than Inputs.
        /// </summary>
        protected abstract void RunBebopEngineForCaptureBuffer();
        public object Lock { get { return m_lock; } }
        private string m_RadioLink;

        protected override void OnAllocateArraySegments(object sender, System.EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);
            // Reserves MAX_ACQUISITION_POINTS floats for raw IQ, after the base class has
            // allocated its own segments.
            AllocSegment(m_iqRawDataVr, MAX_ACQUISITION_POINTS);
        }
        protected override void ConstructVariables()
        {
            base.ConstructVariables();
            float[] defArrayF = new float[1];
            bool[] defArrayB = new bool[1];
            #region Input
            m_Variables.Add("IqRawDataVr", m_iqRawDataVr);

            m_Variables.Add("EVDOUpSubtype", 0);
            m_Variables.Add("analysisMode", 0);
            m_Variables.Add("activeIDMode", 0);
            m_Variables.Add("modFormatIDMode", 0);
            m_Variables.Add("totalNumSlots", 1);
            m_Variables.Add("useMultiChannelEstimator", false);
            m_Variables.Add("modFormatUserEntryV", defArrayF);
            m_Variables.Add("spectralInversion", false);
            m_Variables.Add("signalChipRate", 1.2288e+06f);
            m_Variables.Add("EVDOUpLongCodeMaskBV", defArrayB);
            m_Variables.Add("activeFlagUserEntryV", defArrayF);
            m_Variables.Add("evmIncludingIQOffset", false);
            m_Variables.Add("doPreFrequencyEstimationFlag", false);
            m_Variables.Add("desiredSlotIndex", 0);
            m_Variables.Add("alpha", 0.15f);
            m_Variables.Add("syncConfig", 1);
            m_Variables.Add("minimumCodeLevel", 2);
            m_Variables.Add("maximumCodeLevel", 4);
            m_Variables.Add("enableMultiChannelTimingCompensation", false);
            // With these defaults, 3.75e6 / 1.2288e6 gives 3.0517578125 samples per chip, which
            // CopyAndCheckCaptureBuffer uses to size the minimum capture.
            m_Variables.Add("samplingFrequency", 3.75e+06);
            m_Variables.Add("syncModeSelection", 0);
            m_Variables.Add("activeIDPowerThresholdInDB", 0f);
            // Restarting is the default, so the first Execute starts a new acquisition instead of
            // only post-processing.
            m_Variables.Add("DemodExecutionMode", DemodExecutionMode.DEMOD_RESTARTING);
            m_Variables.Add("IQCombined", false);
            m_Variables.Add("CodeOrder", CodeOrder.Hadmard);
            #endregion

            #region Output
            m_Variables.Add("IFBWSr", 0d);
            m_Variables.Add("IQAcquisitionTable", m_emptyTable);
            #endregion
        }

        public override void Execute()
        {
            if (!Enabled)
                return;

            lock (m_lock)
            {
                // Restarting clears the status and wakes the worker thread. Any other mode reuses
                // existing data and calls PostProcessData on the caller's thread, unless an abort
                // has been flagged.
                if (DemodExecutionMode == DemodExecutionMode.DEMOD_RESTARTING)
                {
                    // StatusBits now refers to the shared m_emptyTable, and Clear removes anything
                    // a previous run left in it.
                    StatusBits = m_emptyTable;
                    StatusBits.Clear();
                    m_Thread.SignalEvent("Execute");
                }
                else
                {
                    if (!m_Aborted)
                    {
                        PostProcessData();
                    }
                }
            }
        }

        protected override void ExecuteTask()
        {
            // In any mode other than DEMOD_RESTARTING this does nothing, because Execute handles
            // those modes by post-processing directly.
            if (DemodExecutionMode == DemodExecutionMode.DEMOD_RESTARTING)
            {
                if (DataSource == CaptureBufferEnums.DataSourceType.Inputs)
                {
                    m_IQAcqHandler.Execute();
                }
                else RunBebopEngineForCaptureBuffer();
            }
        }

        protected bool CopyAndCheckCaptureBuffer()
        {
            // With no capture buffer, the method returns false without touching any variables.
            if (CaptureBuffer == null) return false;

            // Integer division rounds the slot count down before one is added, then the result
            // times 2048 is converted to samples by SamplingFrequency / SignalChipRate. With the
            // defaults, TotalNumSlots 1 gives (0 + 1) * 2048 * 3.0517578125 = 6250 samples, and
            // TotalNumSlots 4 gives 3 * 2048 * 3.0517578125 = 18750.
            int symbolLenInSample = (int)((TotalNumSlots / 2 + 1) * 2048 * SamplingFrequency / SignalChipRate);   // demod one more slot to support cross full slot demod
            // The segment is resized and filled from the full buffer before the length check, so a
            // rejected capture still replaces the previous raw data.
            m_iqRawDataVr.Resize((int)CaptureBuffer.Length);
            Keysight.NativeMemory.Arrays.NativeArray.CopyTo(CaptureBuffer, m_iqRawDataVr.InnerArray(), 0, m_iqRawDataVr.InnerLowerBound, (int)CaptureBuffer.Length);

            m_Variables["StatusBits"].Value = m_emptyTable;
            m_Variables["IqRawDataVr"].Value = m_iqRawDataVr;
            m_Variables["SampleRateSr"].Value = SamplingFrequency;
            // Each point takes two floats, so the point count is half the buffer length; with an
            // odd length, the last float is not counted.
            m_Variables["ActualAcquisitionPointsSr"].Value = (int)CaptureBuffer.Length / 2;
            // The capture is rejected when it has fewer points than required. With the default
            // requirement of 6250, a buffer of 12500 floats passes, while 12499 floats (6249
            // points) fails.
            if (symbolLenInSample > (int)CaptureBuffer.Length / 2)
            {
                // PassFail is written only when the entry exists; the completed event is then
                // raised before the method returns false.
                if (m_Variables["PassFail"] != null)
                {
                    m_Variables["PassFail"].Value = false;
                }
                SafeInvokeCompletedEvent(this, System.EventArgs.Empty);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Empty hooks at this level; PostProcessData is the one Execute calls when not restarting.
        /// </summary>
        protected virtual void ProcessData()
        {
        }

        protected virtual void PostProcessData() { }

        protected RevDemodMacBase() : base() { }
        #region constant
        private const double MAX_ACQUISITION_TIME = 0.18;
        /// <summary>
        /// Capacity reserved for m_iqRawDataVr in OnAllocateArraySegments.
        /// </summary>
        protected const int MAX_ACQUISITION_POINTS = 1350100;
        #endregion
    }
}
