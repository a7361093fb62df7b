/*
 * Runs an uplink code-domain measurement over one or two slots: it hands parameters to the
 * analysis engine behind BebopInterface, runs the engine slot by slot, and copies the outputs back
 * into m_Variables and into per-slot trace sets. Initialize(mediatorName) allocates the result
 * segments and the output tables that point at them. Setting Enabled to true calls
 * PrepareResources, which fetches parameter templates for the CDE and CAU engine measurements, and
 * Setup resets the init and error flags. Execute("CompositeAnalysis") signals the worker thread,
 * whose ExecuteTaskCompositeAnalysis sends parameters, runs CompositeAnalysis and then, when the
 * result is good and EVDOUpSubtype is 0, the channel analysis. The shared m_noError flag carries a
 * failure from step to step, so most steps do nothing once an earlier engine call has failed.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Threading;


using Agilent.SA.Types;
using Agilent.SA.InstInterfaces;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// Class that handles the Code Domain Power meausement.
	/// This class works as handler. It passes parameters to Bebop, tells Bebop to run, 
	/// and gets the measured data back.
	/// Essentially it is same as other Uplink handlers (such as LseqCdma2kModAccBebopHandler,
	/// LseqIDenModAccBebopHandler and LseqEvdoModAccBebopHandler).
	/// </summary>
	public class LseqCdma1xEVRlModAccBebopHandler : LseqBebopHandlerBase
	{		
		#region constant
		public const int NUM_OF_MERGIN_SLOTS = 0;
		/// <summary>
		/// Element count requested in OnAllocateArraySegments for every code-domain power and error
		/// segment, in each of the two slots.
		/// </summary>
		public const int OVSF_VECTOR_SPACE_SIZE = 1020;
		public const int HALF_SLOT_SYMBOL_W16 = 64;
		#endregion
		
		#region private field
		private CodeTimer.Timer _timer;

        /// <summary>
        /// When false, the constructor registers the worker-thread methods that Execute signals,
        /// and AbortTask also aborts that thread.
        /// </summary>
        protected bool m_isSyncMode;
        protected EngineThread m_thread;

        /// <summary>
        /// Error code that reportError returns after each slot's go() in nextBopGo_DataFetch,
        /// indexed by slot. CreateErrorAndWarningTable gives it two entries.
        /// </summary>
        protected int[] m_errorCompositeAnalysisInSlot;
        protected int m_errorChannelAnalysis;
        protected int m_errorCaptureThroughAnalysis;

        /// <summary>
        /// Number of slots whose go() succeeded in the last composite run. When it is zero,
        /// ExecuteTaskCompositeAnalysis ends the run with BebopSlotRtn false.
        /// </summary>
        protected int m_numOfActiveSlots;

        /// <summary>
        /// Set by Initialize and PrepareResources. While it is true, the next composite run sends
        /// the full CDE parameter set instead of only checking for a changed sampling rate or slot
        /// count.
        /// </summary>
        private bool m_applyCompositeAnalysisNeeded;
        /// <summary>
        /// Plays the same role for the channel-analysis parameters. ExecuteCodeChannelAnalysis
        /// clears it after the first push.
        /// </summary>
        private bool m_applyPostprocAnalysisNeeded;
        /// <summary>
        /// Overall result of the last run. The slot loop writes it, CompositeAnalysis forces it
        /// true for the all-inactive error 11, and the channel-analysis go() overwrites it when
        /// that step runs.
        /// </summary>
        protected bool m_bebopSlotRtn;

        /// <summary>
        /// One segment per slot, at index 0 and 1. ConstructOutputDataSlot binds them as the Data
        /// of the ManagedVectors that are handed to the engine for output.
        /// </summary>
        protected Agilent.Common.MemoryManager.ArraySegmentEx<float>[] m_normalizedCDPV;
        protected Agilent.Common.MemoryManager.ArraySegmentEx<float>[] m_unnormalizedCDPV;
        protected Agilent.Common.MemoryManager.ArraySegmentEx<float>[] m_normalizedCDEV;
        protected Agilent.Common.MemoryManager.ArraySegmentEx<float>[] m_unnormalizedCDEV; // ArraySegmentEx

        /// <summary>
        /// Buffer bound under the same key in the channel-analysis output table by
        /// AddElementsOutputData.
        /// </summary>
        protected Agilent.Common.MemoryManager.ArraySegmentEx<float> m_channelAnalysisDespreadSymbolPowerV;


        /// <summary>
        /// Stays true until a slot run succeeds. While it is false, ApplyCompositeAnalysis skips
        /// the parameter push and init. Setup, enabling and any failed slot set it back to true.
        /// </summary>
        private bool m_NeedInit = true;
        /// <summary>
        /// Gate for ApplyPostprocAnalysis. It is cleared after the first channel-analysis init and
        /// set again only by Setup or by enabling.
        /// </summary>
        private bool m_CAUNeedInit = true;


        /// <summary>
        /// Per-slot result sets keyed 0 and 1, built by AddTraceElements and refilled by
        /// RestoreTracesBySlotIndex. They are published in m_Variables as "Bebop Result Traces by
        /// Slot".
        /// </summary>
        private Variables m_TracesSlot = new Variables();

        /// <summary>
        /// Active flag per slot from the last slot loop. UpdateActiveStatus publishes this same
        /// array instance as "IsActiveSlotVr", so later writes to it show through there.
        /// </summary>
        protected bool[] m_activeSlot = new bool[2];

        /// <summary>
        /// Per-slot engine output tables keyed by slot index 0 and 1. m_outputDataCau is the single
        /// table for channel analysis.
        /// </summary>
        protected Hashtable m_outputDataSlot = new Hashtable();
        protected Hashtable m_outputDataCau = new Hashtable();

        /// <summary>
        /// Parameter templates that getParameterData fills for the CDE and CAU measurements. The
        /// code overwrites entries and sends the whole table back, so the vector and bit-vector
        /// entries it casts must already be present.
        /// </summary>
        protected Hashtable m_parameterDataCde = new Hashtable();
        protected Hashtable m_parameterDataCau = new Hashtable();
		#endregion

		#region constructor
		/// <summary>
		/// Constructor that accept Bebop server and can be said Bebop-supported.
		/// </summary>
		/// <param name="bebopServer">server to which the handler pass parameters</param>
		public LseqCdma1xEVRlModAccBebopHandler(IBebopServer bebopServer, bool isSync)
			: base(bebopServer)
		{
            m_isSyncMode = isSync;
            // Mediator name that PrepareResources uses until Initialize(mediatorName) replaces it
            // with its argument.
            m_radioLink = "EVDOUplink";
            m_thread = new EngineThread(this.ToString());
            if (!isSync)
            {
                m_thread = new EngineThread(this.ToString());
                // These names are what Execute and Execute(command) signal. For example,
                // Execute("CompositeAnalysis") builds "ExecuteCompositeAnalysis" and so reaches
                // ExecuteTaskCompositeAnalysis.
                m_thread.AddMethod("Execute", new EngineThread.EventDelegate(this.ExecuteTask));
                m_thread.AddMethod("ExecuteCompositeAnalysis", new EngineThread.EventDelegate(this.ExecuteTaskCompositeAnalysis));
            }
			// Empty per-slot tables exist from construction, so m_outputDataSlot[0] and [1] are
			// never null. Initialize later replaces them with tables bound to the result segments.
			CreateOutputDataTable();

		}
		#endregion
		#region public read
        [System.ComponentModel.Browsable(false)]
        protected EngineThread BebopHandlerThread
        {
            get
            {
                return m_thread;
            }
        }
        /// <summary>
        /// Each property below reads and writes a typed entry registered in ConstructVariables. A
        /// getter's cast must match the boxed type stored; if another type is stored through
        /// m_Variables directly, the unboxing cast throws InvalidCastException.
        /// </summary>
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Parameters")]
        public float SignalChipRate
        {
            get { return (float)m_Variables["signalChipRate"].Value; }
            set { m_Variables["signalChipRate"].Value = value; }
        }

        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Parameters")]
        public float TimingEstimationNumChipsScalingFactor
        {
            // Convert.ToSingle is used instead of a cast because the default is registered as the
            // int 1, and unboxing a boxed int with (float) would throw.
            get { return Convert.ToSingle(m_Variables["timingEstimationNumChipsScalingFactor"].Value); }
            set { m_Variables["timingEstimationNumChipsScalingFactor"].Value = value; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Parameters")]
        public int MinimumCodeLevel
        {
            get { return (int)m_Variables["minimumCodeLevel"].Value; }
            set { m_Variables["minimumCodeLevel"].Value = value; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Parameters")]
        public bool SpectralInversion
        {
            get { return (bool)m_Variables["spectralInversion"].Value; }
            set { m_Variables["spectralInversion"].Value = value; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Parameters")]
        public bool UseMultiChannelEstimator
        {
            get { return (bool)m_Variables["useMultiChannelEstimator"].Value; }
            set { m_Variables["useMultiChannelEstimator"].Value = value; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Parameters")]
        public bool EnableMultiChannelTimingCompensation
        {
            get { return (bool)m_Variables["enableMultiChannelTimingCompensation"].Value; }
            set { m_Variables["enableMultiChannelTimingCompensation"].Value = value; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Parameters")]
        public bool EvmIncludingIQOffset
        {
            get { return (bool)m_Variables["evmIncludingIQOffset"].Value; }
            set { m_Variables["evmIncludingIQOffset"].Value = value; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Parameters")]
        public bool[] EVDOUpLongCodeMaskBV
        {
            // Sent to the engine as two-bit code words. An array of length 6 becomes Length 3, and
            // an odd trailing element is left out of the count.
            get { return (bool[])m_Variables["EVDOUpLongCodeMaskBV"].Value; }
            set { m_Variables["EVDOUpLongCodeMaskBV"].Value = value; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Parameters")]
        public int ModFormatIDMode
        {
            get { return (int)m_Variables["modFormatIDMode"].Value; }
            set { m_Variables["modFormatIDMode"].Value = value; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Parameters")]
        public int SyncModeSelection
        {
            get { return (int)m_Variables["syncModeSelection"].Value; }
            set { m_Variables["syncModeSelection"].Value = value; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Parameters")]
        public int CodeLevelForPkCDE
        {
            get { return (int)m_Variables["codeLevelForPkCDE"].Value; }
            set { m_Variables["codeLevelForPkCDE"].Value = value; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Parameters")]
        public int AnalysisMode
        {
            get { return (int)m_Variables["analysisMode"].Value; }
            set { m_Variables["analysisMode"].Value = value; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Parameters")]
        public bool DoPreFrequencyEstimationFlag
        {
            get { return (bool)m_Variables["doPreFrequencyEstimationFlag"].Value; }
            set { m_Variables["doPreFrequencyEstimationFlag"].Value = value; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Parameters")]
        public float Alpha
        {
            get { return (float)m_Variables["alpha"].Value; }
            set { m_Variables["alpha"].Value = value; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Parameters")]
        public int SyncConfig
        {
            get { return (int)m_Variables["syncConfig"].Value; }
            set { m_Variables["syncConfig"].Value = value; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Parameters")]
        public int EVDOUpSubtype
        {
            get { return (int)m_Variables["EVDOUpSubtype"].Value; }
            set { m_Variables["EVDOUpSubtype"].Value = value; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Parameters")]
        public int MaximumCodeLevel
        {
            get { return (int)m_Variables["maximumCodeLevel"].Value; }
            set { m_Variables["maximumCodeLevel"].Value = value; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Parameters")]
        public bool ActiveAutoMan
        {
            get { return (bool)m_Variables["ActiveAutoMan"].Value; }
            set { m_Variables["ActiveAutoMan"].Value = value; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Parameters")]
        public float ActiveIDPowerThresholdInDB
        {
            get { return (float)m_Variables["activeIDPowerThresholdInDB"].Value; }
            set { m_Variables["activeIDPowerThresholdInDB"].Value = value; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Parameters")]
        public bool ActiveIDThresholdSettingMode
        {
            get { return (bool)m_Variables["activeIDThresholdSettingMode"].Value; }
            set { m_Variables["activeIDThresholdSettingMode"].Value = value; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Parameters")]
        public int TotalNumSlots
        {
            get { return (int)m_Variables["totalNumSlots"].Value; }
            set { m_Variables["totalNumSlots"].Value = value; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Parameters")]
        public int MeasOffset
        {
            // Selects which slot table TakeTracesBySlotOffset copies into m_Variables, and is also
            // sent as the channel-analysis PCG offset. It must be 0 or 1, the only keys in
            // m_outputDataSlot.
            get { return (int)m_Variables["MeasOffset"].Value; }
            set { m_Variables["MeasOffset"].Value = value; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Parameters")]
        public int DesiredSlotIndex
        {
            get { return (int)m_Variables["desiredSlotIndex"].Value; }
            set { m_Variables["desiredSlotIndex"].Value = value; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Parameters")]
        public int ActiveIDMode
        {
            get { return (int)m_Variables["activeIDMode"].Value; }
            set { m_Variables["activeIDMode"].Value = value; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Parameters")]
        public float[] ActiveFlagUserEntryV
        {
            get { return (float[])m_Variables["activeFlagUserEntryV"].Value; }
            set { m_Variables["activeFlagUserEntryV"].Value = value; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Parameters")]
        public float[] ModFormatUserEntryV
        {
            get { return (float[])m_Variables["modFormatUserEntryV"].Value; }
            set { m_Variables["modFormatUserEntryV"].Value = value; }
        }


        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Results")]
        public bool BebopSlotRtn      
        {
            // True when the last run produced usable results, as traced in CompositeAnalysis,
            // ChannelAnalysis and ExecuteTaskCompositeAnalysis.
            get { return m_bebopSlotRtn ; }
        }
        
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Results")]
        public int[] ErrorCompositeAnalysisInSlot
        {
            get { return m_errorCompositeAnalysisInSlot; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Results")]
        public int ErrorChannelAnalysis
        {
            get { return m_errorChannelAnalysis; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Results")]
        public int ErrorCaptureThroughAnalysis
        {
            get { return m_errorCaptureThroughAnalysis; }
        }
        [System.ComponentModel.Category("Lseq Cdma1xev ModAcc Results")]
        public int BebopErrorId
        {
            // Holds 0 after a reset, a positive engine code from reportError, or one of this
            // handler's own codes (10000, 10001, 10003, 10004, 10009, 10010) set when a call
            // fails.
            get { return (int)m_Variables["Bebop Error ID"].Value; }
        }
		public CodeTimer.Timer CodeTimer
		{
			set { _timer = value ; }
		}
		
		#endregion


        /// <summary>
        /// Creates each segment holder only when it is null, so repeated Initialize calls keep the
        /// same objects, then lets OnAllocateArraySegments give them storage. This must run before
        /// AddElementsOutputData, which binds these objects into the output tables.
        /// </summary>
        private void InitializeArrays()
        {
            if (m_channelAnalysisDespreadSymbolPowerV == null)
            {
                m_channelAnalysisDespreadSymbolPowerV = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
            }

            if (m_normalizedCDPV == null)
            {
                m_normalizedCDPV = new Agilent.Common.MemoryManager.ArraySegmentEx<float>[2];
            }
            if (m_unnormalizedCDPV == null)
            {
                m_unnormalizedCDPV = new Agilent.Common.MemoryManager.ArraySegmentEx<float>[2];
            }
            if (m_normalizedCDEV == null)
            {
                m_normalizedCDEV = new Agilent.Common.MemoryManager.ArraySegmentEx<float>[2];
            }
            if (m_unnormalizedCDEV == null)
            {
                m_unnormalizedCDEV = new Agilent.Common.MemoryManager.ArraySegmentEx<float>[2];
            }
            for (int i = 0; i < 2; i++)
            {
                if (m_normalizedCDPV[i] == null)
                {
                    m_normalizedCDPV[i] = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
                }
                if (m_unnormalizedCDPV[i] == null)
                {
                    m_unnormalizedCDPV[i] = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
                }
                if (m_normalizedCDEV[i] == null)
                {
                    m_normalizedCDEV[i] = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
                }
                if (m_unnormalizedCDEV[i] == null)
                {
                    m_unnormalizedCDEV[i] = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
                }
            }

            OnAllocateArraySegments(this, EventArgs.Empty);
        }
		#region delegate function
        /// <summary>
        /// Ondemand allocate ArraySegments
        /// </summary>
        /// <param name="sender">Sender parameter.</param>
        /// <param name="args">Event args.</param>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            // After the base allocation, each holder gets storage from AllocSegment and is resized
            // to zero, so a vector reads as empty until the engine fills it. The despread symbol
            // power gets 256 floats, and each CDP and CDE vector of both slots gets
            // OVSF_VECTOR_SPACE_SIZE, which is 1020.
            base.OnAllocateArraySegments(sender, args);

            // Channel Analysis
            AllocSegment(m_channelAnalysisDespreadSymbolPowerV, 256).Resize(0);

            // Composite analysis
            for (int i = 0; i < 2; ++i)
            {
                AllocSegment(m_normalizedCDPV[i], OVSF_VECTOR_SPACE_SIZE).Resize(0);
                AllocSegment(m_unnormalizedCDPV[i], OVSF_VECTOR_SPACE_SIZE).Resize(0);
                AllocSegment(m_normalizedCDEV[i], OVSF_VECTOR_SPACE_SIZE).Resize(0);
                AllocSegment(m_unnormalizedCDEV[i], OVSF_VECTOR_SPACE_SIZE).Resize(0);
            }
        }
        #endregion
		#region private function
        public void ClearBebopInterface()
        {
            // With both tables empty, the next PrepareResources fetches fresh templates from the
            // engine, because it fetches only in that case.
            m_parameterDataCde.Clear();
            m_parameterDataCau.Clear();

        }

        ///<summary>
        /// Reset Bebop Interface.
        ///</summary>
        public void ResetBebopInterface()
        {
            ClearBebopInterface();
            // AddElementsOutputData dereferences the slot segment arrays, so this needs
            // InitializeArrays to have run, for example through Initialize.
            AddElementsOutputData();
        }
        /// <summary>
        /// Implement base virtual method.
        /// </summary>
        protected override void ConstructVariables()
        {
            // Registers every parameter with its default, then the result entries. Every key that
            // ConstructOutputDataSlot adds has a same-named entry here, and TakeTracesBySlotOffset
            // depends on that because it writes m_Variables[key] for each output key.
            float[] floatVector = new float[1];
            int[] intVector = new int[1];
            bool[] boolVector = new bool[1];


            // Stored as a double. ExecuteTaskCompositeAnalysis unboxes the copy in the CDE table
            // with (double), so this entry must keep that type.
            m_Variables.Add("samplingFrequency", 7.5e6);
            m_Variables.Add("signalChipRate", 1.2288E+6f);
            m_Variables.Add("timingEstimationNumChipsScalingFactor", 1);
            m_Variables.Add("minimumCodeLevel", 2);
            m_Variables.Add("spectralInversion", true);
            m_Variables.Add("useMultiChannelEstimator", false);
            m_Variables.Add("enableMultiChannelTimingCompensation", false);
            m_Variables.Add("evmIncludingIQOffset", true);
            m_Variables.Add("EVDOUpLongCodeMaskBV", boolVector);
            m_Variables.Add("modFormatIDMode", 0);
            m_Variables.Add("syncModeSelection", 0);
            m_Variables.Add("codeLevelForPkCDE", 0);
            m_Variables.Add("doPreFrequencyEstimationFlag", false);
            m_Variables.Add("syncConfig", 1);
            m_Variables.Add("EVDOUpSubtype", 0);
            m_Variables.Add("maximumCodeLevel", 6);
            m_Variables.Add("ActiveAutoMan", true);
            m_Variables.Add("activeIDPowerThresholdInDB", 0.0f);
            m_Variables.Add("activeIDThresholdSettingMode", true);
            m_Variables.Add("totalNumSlots", 1);
            m_Variables.Add("MeasOffset", 0);
            m_Variables.Add("alpha", 0.15f);
            m_Variables.Add("analysisMode", 1);
            m_Variables.Add("desiredSlotIndex", 0);
            m_Variables.Add("activeIDMode", 0);
            m_Variables.Add("activeFlagUserEntryV", floatVector);
            m_Variables.Add("modFormatUserEntryV", floatVector);
            // not-parameter vars
            m_Variables.Add("Data", null);
            m_Variables.Add("AcquisitionPoints", 0);
            m_Variables.Add("Bebop Error ID", 0);

            // Bebop output (used for traces)
            m_Variables.Add("activeChannelListV", floatVector);
            m_Variables.Add("activeChannelTauV", floatVector);
            m_Variables.Add("activeChannelThetaV", floatVector);
            m_Variables.Add("activeFlagBV", boolVector);
            m_Variables.Add("channelAnalysisDespreadSymbolPowerV", MeasEngineBase.InitArraySegF);
            m_Variables.Add("firstPcgIndex", 0);
            m_Variables.Add("globalEVMPointsPerDecision", 1);
            m_Variables.Add("globalGainImbalance", (double)0);
            m_Variables.Add("globalIQOffset", (double)0);
            m_Variables.Add("globalPeakEVM", (double)0);
            m_Variables.Add("globalPeakEVMIndex", 0);
            m_Variables.Add("globalPeakMagErrorIndex", 0);
            m_Variables.Add("globalPeakMagnitudeError", (double)0);
            m_Variables.Add("globalPeakPhaseError", (double)0);
            m_Variables.Add("globalPeakPhaseErrorIndex", 0);
            m_Variables.Add("globalPhaseOffsetInDegs", (double)0);
            m_Variables.Add("globalQuadratureError", (double)0);
            m_Variables.Add("globalRho", (double)0);
            m_Variables.Add("globalRmsEVM", (double)0);
            m_Variables.Add("globalRmsFrequencyError", (double)0);
            m_Variables.Add("globalRmsMagnitudeError", (double)0);
            m_Variables.Add("globalRmsPhaseError", (double)0);
            m_Variables.Add("modFormatListV", floatVector);
            m_Variables.Add("normalizedCDEV", MeasEngineBase.InitArraySegF);
            m_Variables.Add("normalizedCDPV", MeasEngineBase.InitArraySegF);
            m_Variables.Add("numActiveChannels", 0);
            m_Variables.Add("peakCdeCodeIndex", 0);
            m_Variables.Add("peakCdeCodeLevel", 0);
            m_Variables.Add("peakCdeIQPart", Agilent.SA.MAC.EVDO.DemodIQPartType.DemodQPart);
            m_Variables.Add("peakCdeValue", (float)0);
            m_Variables.Add("syncFrequencyErrorInHz", (double)0);
            m_Variables.Add("timeOffset", (double)0);
            m_Variables.Add("totalPowerFullLengthInDBm", (float)0);
            m_Variables.Add("totalPowerInThisSlotInDBm", (float)0);
            m_Variables.Add("unnormalizedCDEV", MeasEngineBase.InitArraySegF);
            m_Variables.Add("unnormalizedCDPV", MeasEngineBase.InitArraySegF);
            m_Variables.Add("NumOfActiveSlotsSr", 0);
            bool[] boolVectorActiveSlot = new bool[2];
            // Placeholder until UpdateActiveStatus replaces it with the m_activeSlot array itself.
            m_Variables.Add("IsActiveSlotVr", boolVectorActiveSlot);

            // The per-slot sets are built before being registered, because the entry holds the
            // m_TracesSlot object itself rather than a copy of its contents.
            ConstructSlotTraces();
            m_Variables.Add("Bebop Result Traces by Slot", m_TracesSlot);
        }

        protected void ConstructSlotTraces()
        {
            // Builds exactly two sets, keyed 0 and 1, matching the two slots the other per-slot
            // arrays hold.
            for (int i = 0; i < 2; i++)
            {
                m_TracesSlot[i] = new Variables();
                AddTraceElements((Variables)m_TracesSlot[i]);
            }
        }

        protected void DestructSlotTraces()
        {
            for (int i = 0; i < 2; i++)
            {
                ((Variables)m_TracesSlot[i]).Clear();
            }
        }

        public void AddTraceElements(Variables traceVariables)
        {
            // Clears the set first, so an existing set can be rebuilt. The keys mirror
            // ConstructOutputDataSlot, so RestoreTracesBySlotIndex finds every entry it writes.
            traceVariables.Clear();

            double[] doubleVector = new double[1];
            float[] floatVector = new float[1];
            int[] intVector = new int[1];
            bool[] boolVector = new bool[1];


            // Bebop traces
            traceVariables.Add("activeChannelListV", floatVector);
            traceVariables.Add("activeChannelTauV", floatVector);
            traceVariables.Add("activeChannelThetaV", floatVector);
            traceVariables.Add("activeFlagBV", boolVector);
            traceVariables.Add("firstPcgIndex", 0);
            traceVariables.Add("globalEVMPointsPerDecision", 1);
            traceVariables.Add("globalGainImbalance", (double)0);
            traceVariables.Add("globalIQOffset", (double)0);
            traceVariables.Add("globalPeakEVM", (double)0);
            traceVariables.Add("globalPeakEVMIndex", 0);
            traceVariables.Add("globalPeakMagErrorIndex", 0);
            traceVariables.Add("globalPeakMagnitudeError", (double)0);
            traceVariables.Add("globalPeakPhaseError", (double)0);
            traceVariables.Add("globalPeakPhaseErrorIndex", 0);
            traceVariables.Add("globalPhaseOffsetInDegs", (double)0);
            traceVariables.Add("globalQuadratureError", (double)0);
            traceVariables.Add("globalRho", (double)0);
            traceVariables.Add("globalRmsEVM", (double)0);
            traceVariables.Add("globalRmsFrequencyError", (double)0);
            traceVariables.Add("globalRmsMagnitudeError", (double)0);
            traceVariables.Add("globalRmsPhaseError", (double)0);
            traceVariables.Add("modFormatListV", MeasEngineBase.InitArraySegF);
            traceVariables.Add("normalizedCDEV", MeasEngineBase.InitArraySegF);
            traceVariables.Add("normalizedCDPV", MeasEngineBase.InitArraySegF);
            traceVariables.Add("numActiveChannels", 0);
            traceVariables.Add("peakCdeCodeIndex", 0);
            traceVariables.Add("peakCdeCodeLevel", 0);
            traceVariables.Add("peakCdeIQPart", Agilent.SA.MAC.EVDO.DemodIQPartType.DemodQPart);
            traceVariables.Add("peakCdeValue", (float)0);
            traceVariables.Add("syncFrequencyErrorInHz", (double)0);
            traceVariables.Add("timeOffset", (double)0);
            traceVariables.Add("totalPowerFullLengthInDBm", (float)0);
            traceVariables.Add("totalPowerInThisSlotInDBm", (float)0);
            traceVariables.Add("unnormalizedCDEV", floatVector);
            traceVariables.Add("unnormalizedCDPV", floatVector);

        }
        protected void CreateOutputDataTable()
        {
            // Gives each slot an empty table so lookups by slot index find an object before
            // Initialize binds the real outputs.
            for (int i = 0; i < 2; i++)
            {
                m_outputDataSlot[i] = new Hashtable();
            }
            m_outputDataCau = new Hashtable();
        }

        protected void AddElementsOutputData()
        {
            for (int i = 0; i < 2; i++)
            {
                // Fresh tables are created on each call, which drops earlier results. The CDP and
                // CDE vectors are bound to this slot's preallocated segments, while the other
                // vectors start with no data.
                m_outputDataSlot[i] = new Hashtable();
                ConstructOutputDataSlot((Hashtable)m_outputDataSlot[i], i);
            }
            m_outputDataCau = new Hashtable();

            // The single channel-analysis output, bound to m_channelAnalysisDespreadSymbolPowerV
            // so the engine's result lands in that preallocated segment.
            Bebop.ManagedVector bebopVector = new Bebop.ManagedVector();
            bebopVector.Data = m_channelAnalysisDespreadSymbolPowerV;
            m_outputDataCau.Add("channelAnalysisDespreadSymbolPowerV", bebopVector);

        }

        /// <summary>
        /// <para>Construct output data hashtable for each slot</para>
        /// </summary>
        protected void ConstructOutputDataSlot(Hashtable outputData, int slotIndex)
        {
            // slotIndex must be 0 or 1, because each segment array holds two entries. Scalar
            // outputs start at zero until getOutputData fills them.
            Bebop.ManagedVector bebopVectorNormalizedCDPV = new Bebop.ManagedVector();
            Bebop.ManagedVector bebopVectorNormalizedCDEV = new Bebop.ManagedVector();
            Bebop.ManagedVector bebopVectorUnnormalizedCDPV = new Bebop.ManagedVector();
            Bebop.ManagedVector bebopVectorUnnormalizedCDEV = new Bebop.ManagedVector();
            bebopVectorNormalizedCDPV.Data = m_normalizedCDPV[slotIndex];
            bebopVectorUnnormalizedCDPV.Data = m_unnormalizedCDPV[slotIndex];
            bebopVectorNormalizedCDEV.Data = m_normalizedCDEV[slotIndex];
            bebopVectorUnnormalizedCDEV.Data = m_unnormalizedCDEV[slotIndex];

            outputData.Add("activeChannelListV", new Bebop.ManagedVector());
            outputData.Add("activeChannelTauV", new Bebop.ManagedVector());
            outputData.Add("activeChannelThetaV", new Bebop.ManagedVector());
            outputData.Add("activeFlagBV", new Bebop.ManagedVector());
            outputData.Add("firstPcgIndex", 0);
            outputData.Add("globalEVMPointsPerDecision", 1);
            outputData.Add("globalGainImbalance", (double)0);
            outputData.Add("globalIQOffset", (double)0);
            outputData.Add("globalPeakEVM", (double)0);
            outputData.Add("globalPeakEVMIndex", 0);
            outputData.Add("globalPeakMagErrorIndex", 0);
            outputData.Add("globalPeakMagnitudeError", (double)0);
            outputData.Add("globalPeakPhaseError", (double)0);
            outputData.Add("globalPeakPhaseErrorIndex", 0);
            outputData.Add("globalPhaseOffsetInDegs", (double)0);
            outputData.Add("globalQuadratureError", (double)0);
            outputData.Add("globalRho", (double)0);
            outputData.Add("globalRmsEVM", (double)0);
            outputData.Add("globalRmsFrequencyError", (double)0);
            outputData.Add("globalRmsMagnitudeError", (double)0);
            outputData.Add("globalRmsPhaseError", (double)0);
            outputData.Add("modFormatListV", new Bebop.ManagedVector());
            outputData.Add("normalizedCDEV", bebopVectorNormalizedCDEV);
            outputData.Add("normalizedCDPV", bebopVectorNormalizedCDPV);
            outputData.Add("numActiveChannels", 0);
            outputData.Add("peakCdeCodeIndex", 0);
            outputData.Add("peakCdeCodeLevel", 0);
            outputData.Add("peakCdeIQPart", 1);
            outputData.Add("peakCdeValue", (float)0);
            outputData.Add("syncFrequencyErrorInHz", (double)0);
            outputData.Add("timeOffset", (double)0);
            outputData.Add("totalPowerFullLengthInDBm", (float)0);
            outputData.Add("totalPowerInThisSlotInDBm", (float)0);
            outputData.Add("unnormalizedCDEV", bebopVectorUnnormalizedCDEV);
            outputData.Add("unnormalizedCDPV", bebopVectorUnnormalizedCDPV);

        }
        #endregion

        #region override

		public override bool Enabled
		{
			get 
            { 
               return m_Enabled;
            }
            set
            {
                // Enabling under m_lock resets both init flags and the error flag and refetches
                // templates, so a re-enabled handler starts with full parameter pushes.
                // PrepareResources needs BebopInterface to be set at that point.
                lock (m_lock)
                {
                    base.Enabled = value;
                    if (value == true)
                    {
                        m_NeedInit = true;
                        m_CAUNeedInit = true;
                        m_noError = true;
                        PrepareResources();
                    }
                }
                m_Enabled = value;
            }
		}

		/// <summary>
		/// This method aborts the time consuming task.
		/// </summary>
		protected override void AbortTask()
		{
            // The flag makes the slot loop and channel analysis stop after their current go(). The
            // thread abort applies only in asynchronous mode, and abortMeas is sent only when an
            // engine interface exists.
            m_aborted = true;
            // signal the thread in EngineThread wait for the terminating
            if (!m_isSyncMode)
            {
                m_thread.SafeAbort();
            }
            if (BebopInterface != null)
                BebopInterface.abortMeas();
		}
		
		public override void Initialize(IMac obj)
		{
			// Only writes a trace line. Setup of the engine happens in Initialize(string).
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "LseqCdma1xEVRlModAccBebopHandler");
		}

        /// <summary>
        /// <para>Initialize arrays which receive measured data. Note! Sub-class needs to override this, call this,
        /// and then initialize its own arrays.</para>
        /// </summary>
        public virtual void Initialize(string mediatorName)
        {
            // Order matters: the segments come before the output tables that bind them, and the
            // error table comes before any slot run writes to it. A setMediator failure stores
            // 10000 and leaves m_noError false until something resets it. The handler is marked
            // enabled in either case.
            m_radioLink = mediatorName;
            m_applyCompositeAnalysisNeeded = true;
            m_applyPostprocAnalysisNeeded = true;
            InitializeArrays();
            CreateOutputDataTable();
            CreateErrorAndWarningTable();
            AddElementsOutputData();

            if (BebopInterface != null)
            {
                m_noError = BebopInterface.setMediator(mediatorName);
                if (!m_noError)
                {
                    m_Variables["Bebop Error ID"].Value = 10000;
                    int errorNumber = BebopInterface.reportError();
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize fail", "LseqCdma1xEVRlModAccBebopHandler");
                }
            }
            m_Enabled = true;
        }
        /// <summary>
        /// Release all resources whose dispose method are not called by C#.
        /// </summary>
        public override void ReleaseResources()
        {
            DestructSlotTraces();
            ClearBebopInterface();
            ResetTracesAndScalarResults();
        }
        /// <summary>
        /// Allocate resources.
        /// </summary>
        public override void PrepareResources()
        {
            // Templates are fetched only when both tables are empty, meaning on first use or after
            // ClearBebopInterface. Each fetch first switches the engine to its measurement, so the
            // engine ends in CAU mode; that is why each composite run selects CDE again first.
            if (m_parameterDataCde.Count == 0 && m_parameterDataCau.Count == 0)
            {
                BebopInterface.setMediator(m_radioLink);
                SetAnalysisMode("CompositeAnalysis");
                m_noError = BebopInterface.getParameterData(m_parameterDataCde, true);

                SetAnalysisMode("PostprocAnalysis");
                m_noError = BebopInterface.getParameterData(m_parameterDataCau, true);
            }
            // Both apply flags are set so that the next run pushes full parameter sets for both
            // measurements.
            m_applyCompositeAnalysisNeeded = true;
            m_applyPostprocAnalysisNeeded = true;
        }
        /// <summary>
        /// Go to "WaitForTrigger" state
        /// </summary>
        public override void Setup()
        {
            // Does nothing while disabled. Otherwise it resets the flags under m_lock, so it
            // cannot interleave with a parameter push that holds the same lock.
            if (!m_Enabled) return;

            lock (m_lock)
            {
                SetupTask();
            }
            // Clearing the abort flag here keeps an abort from an earlier run from stopping the
            // next one.
            m_aborted = false;
        }

        /// <summary>
        /// Start executing task.
        /// </summary>
        public override void Execute()
        {
            if (!m_Enabled) return;

            // Only signals the worker thread's "Execute" method, whose target is ExecuteTask. The
            // measurement does not run on the caller's thread.
            m_thread.SignalEvent("Execute");
        }
        /// <summary>
        /// Start executing some task.
        /// </summary>
        public void Execute(string command)
        {
            if (!m_Enabled) return;

            // Builds the registered method name from the command. For example, "CompositeAnalysis"
            // becomes "ExecuteCompositeAnalysis".
            string method = "Execute" + command;
            m_thread.SignalEvent(method);
        }
        #endregion

        private void CreateErrorAndWarningTable()
        {
            // Two entries, one per slot, indexed by nextBopGo_DataFetch for each slot it runs.
            Utilities.AllocateArray(ref m_errorCompositeAnalysisInSlot, 2);
        }

        protected void ResetTracesAndScalarResults()
        {
            // Puts the parameters back to fixed values and drops the input data. MeasOffset and
            // the result entries are not touched.
            float[] floatVector = new float[1];
            int[] intVector = new int[1];
            bool[] boolVector = new bool[1];

            m_Variables["totalNumSlots"].Value = 1;


            m_Variables["samplingFrequency"].Value = 7.5e6;
            m_Variables["signalChipRate"].Value = 1.2288E+6f;
            m_Variables["timingEstimationNumChipsScalingFactor"].Value = 1;
            m_Variables["minimumCodeLevel"].Value = 2;
            m_Variables["spectralInversion"].Value = true;
            m_Variables["useMultiChannelEstimator"].Value = false;
            m_Variables["enableMultiChannelTimingCompensation"].Value = false;
            m_Variables["evmIncludingIQOffset"].Value = true;
            m_Variables["EVDOUpLongCodeMaskBV"].Value = boolVector;
            m_Variables["modFormatIDMode"].Value = 0;
            m_Variables["syncModeSelection"].Value = 0;
            m_Variables["codeLevelForPkCDE"].Value = 0;
            m_Variables["doPreFrequencyEstimationFlag"].Value = true;
            m_Variables["syncConfig"].Value = 1;
            m_Variables["EVDOUpSubtype"].Value = 0;
            m_Variables["maximumCodeLevel"].Value = 6;
            m_Variables["ActiveAutoMan"].Value = true;
            m_Variables["activeIDPowerThresholdInDB"].Value = 0.0f;
            m_Variables["activeIDThresholdSettingMode"].Value = true;
            m_Variables["totalNumSlots"].Value = 1;
            m_Variables["alpha"].Value = (float)0.15;
            m_Variables["analysisMode"].Value = 1;
            m_Variables["desiredSlotIndex"].Value = 0;
            m_Variables["activeIDMode"].Value = 0;
            m_Variables["activeFlagUserEntryV"].Value = floatVector;
            m_Variables["modFormatUserEntryV"].Value = floatVector;

            // not-parameter vars
            m_Variables["Data"].Value = null;
        }
        
        /// <summary>
        /// Ensures that all arrays have dimension 1
        /// </summary>
        private void ResizeArraysToOne(Agilent.Common.MemoryManager.ArraySegmentEx<float>[] arrays)
        {
            // Sets each segment to length 1 when its capacity allows it. A segment with MaxLength
            // 0 is left as it is.
            foreach (Agilent.Common.MemoryManager.ArraySegmentEx<float> a in arrays)
            {
                if (a.MaxLength >= 1)
                {
                    a.Resize(1);
                }   
            }
        }

        public void SetAnalysisMode(string analysisMode)
        {
            // Maps the two mode names to the engine's measurement names, and treats any other
            // string as a failure. A failure stores 10001 and leaves m_noError false, so later
            // parameter pushes and runs skip their work.
            if (analysisMode == "CompositeAnalysis")
            {
                m_noError = BebopInterface.setMeasurement("NEXTBOP_CDE");
            }
            else if (analysisMode == "PostprocAnalysis")
            {
                m_noError = BebopInterface.setMeasurement("NEXTBOP_CAU");
            }
            else
            {
                m_noError = false;
            }
            if (!m_noError)
            {
                m_Variables["Bebop Error ID"].Value = 10001;
                int errorNumber = BebopInterface.reportError();
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetAnalysisMode Fail", "LseqCdma1xEVRlModAccBebopHandler");
            }
        }
        public void ApplyCompositeAnalysis()
        {
            // Clears the error code, then sends the full CDE parameter set and calls init, but
            // only while m_NeedInit is true. After a successful slot run it returns at once and
            // leaves the engine configured as before. An init failure stores 10004.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyCompositeAnalysis", "LseqCdma1xEVRlModAccBebopHandler");
            m_Variables["Bebop Error ID"].Value = 0;
            if (!m_NeedInit)
            {
                return;
            }
            SetCDEParameterForBebop();
            if (!m_Aborted && m_noError)
            {
                m_noError = BebopInterface.init();
                if (!m_noError)
                {
                    m_Variables["Bebop Error ID"].Value = 10004;
                    int errorNumber = BebopInterface.reportError();
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyCompositeAnalysis", "LseqCdma1xEVRlModAccBebopHandler");
                }
            }
        }

        private void SetCDEParameterForBebop()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetCDEParameterForBebop", "LseqCdma1xEVRlModAccBebopHandler");
            // Skipped entirely after an abort or an earlier failure. Parameters are copied under
            // m_lock so that Setup or enabling cannot reset flags midway, and then the whole table
            // is sent.
            if (!m_Aborted && m_noError)
            {
                lock (m_lock)
                {
                    m_parameterDataCde["EVDOUpSubtype"] = m_Variables["EVDOUpSubtype"].Value;
                    m_parameterDataCde["totalNumSlots"] = (int)m_Variables["totalNumSlots"].Value;
                    m_parameterDataCde["samplingFrequency"] = m_Variables["samplingFrequency"].Value;
                    m_parameterDataCde["signalChipRate"] = m_Variables["signalChipRate"].Value;
                    m_parameterDataCde["codeLevelForPkCDE"] = m_Variables["codeLevelForPkCDE"].Value;

                    m_parameterDataCde["spectralInversion"] = m_Variables["spectralInversion"].Value;
                    m_parameterDataCde["maximumCodeLevel"] = m_Variables["maximumCodeLevel"].Value;
                    m_parameterDataCde["minimumCodeLevel"] = m_Variables["minimumCodeLevel"].Value;
                    m_parameterDataCde["analysisMode"] = m_Variables["analysisMode"].Value;
                    m_parameterDataCde["desiredSlotIndex"] = m_Variables["desiredSlotIndex"].Value;
                    m_parameterDataCde["activeIDMode"] = m_Variables["activeIDMode"].Value;
                    m_parameterDataCde["modFormatIDMode"] = m_Variables["modFormatIDMode"].Value;
                    // In manual mode the user active-flag and modulation-format vectors are sent.
                    // In automatic mode only the power threshold is sent, and any manual vectors
                    // already in the table stay as they were.
                    if ((bool)m_Variables["ActiveAutoMan"].Value == false)
                    {
                        PutVectorIntoBebopVector(true, (float[])m_Variables["activeFlagUserEntryV"].Value, "activeFlagUserEntryV");
                        PutVectorIntoBebopVector(true, (float[])m_Variables["modFormatUserEntryV"].Value, "modFormatUserEntryV");
                    }
                    else
                    {
                        m_parameterDataCde["activeIDPowerThresholdInDB"] = m_Variables["activeIDPowerThresholdInDB"].Value;
                    }

                    PutVectorIntoBebopBitVector(true, (bool[])m_Variables["EVDOUpLongCodeMaskBV"].Value, "EVDOUpLongCodeMaskBV", 2);
                    m_parameterDataCde["useMultiChannelEstimator"] = m_Variables["useMultiChannelEstimator"].Value;
                    m_parameterDataCde["enableMultiChannelTimingCompensation"] = m_Variables["enableMultiChannelTimingCompensation"].Value;
                    m_parameterDataCde["doPreFrequencyEstimationFlag"] = m_Variables["doPreFrequencyEstimationFlag"].Value;
                    m_parameterDataCde["syncConfig"] = m_Variables["syncConfig"].Value;
                    m_parameterDataCde["syncModeSelection"] = m_Variables["syncModeSelection"].Value;
                    m_parameterDataCde["evmIncludingIQOffset"] = m_Variables["evmIncludingIQOffset"].Value;



                    m_parameterDataCde["alpha"] = m_Variables["alpha"].Value;
                    // An exception from setParameterData is logged and becomes m_noError false,
                    // without an error code. A false return stores 10003 instead.
                    try
                    {
                        m_noError = BebopInterface.setParameterData(m_parameterDataCde);
                        if (!m_noError)
                        {
                            m_Variables["Bebop Error ID"].Value = 10003;
                            int errorNumber = BebopInterface.reportError();
                            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetCDEParameterForBebop Fail", "LseqCdma1xEVRlModAccBebopHandler");
                        }
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, e.Message, "LseqCdma1xEVRlModAccBebopHandler");
                        m_noError = false;
                    }
                }
            }
        }

        public void ApplyCompositeAnalysisShort()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyCompositeAnalysis", "LseqCdma2kModAccBebopHandler");
            // Refreshes only the slot count and sampling frequency, then resends the whole table
            // and re-inits, so every other entry goes out as last stored. It does not look at
            // m_NeedInit, and it checks m_Aborted and m_noError only before init.
            m_parameterDataCde["totalNumSlots"] = this.TotalNumSlots;
            m_parameterDataCde["samplingFrequency"] = m_Variables["samplingFrequency"].Value;
            try
            {
                m_noError = BebopInterface.setParameterData(m_parameterDataCde);
                if (!m_noError)
                {
                    m_Variables["Bebop Error ID"].Value = 10003;
                    int errorNumber = BebopInterface.reportError();
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetCDEParameterForBebop Fail", "LseqCdma1xEVRlModAccBebopHandler");
                }
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, e.Message, "LseqCdma1xEVRlModAccBebopHandler");
                m_noError = false;
            }

            if (!m_Aborted && m_noError)
            {
                m_noError = BebopInterface.init();
                if (!m_noError)
                {
                    m_Variables["Bebop Error ID"].Value = 10004;
                    int errorNumber = BebopInterface.reportError();
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyCompositeAnalysis", "LseqCdma1xEVRlModAccBebopHandler");
                }
            }
        }
        private void PutVariableIntoBebopVector(string variableKey, Bebop.ManagedVector vect, string bebopString)
        {
            // Acts only when the named variable holds an int[]. The values are converted to floats
            // in vect, reusing vect's buffer when the lengths already match; for example, {3, 5}
            // becomes {3f, 5f}. A null vect or any other stored type changes nothing.
            if (m_Variables[variableKey].Value is int[])
            {
                float[] tempArray;
                int[]  newArray = (int[]) m_Variables[variableKey].Value;
                Bebop.ManagedVector  mV = vect;
                if (mV == null)
                    return;
                if (mV.Data == null || mV.Length != newArray.Length)
                {
                    tempArray = new float[newArray.Length];
                }
                else
                {
                    tempArray = (float[])mV.Data;
                }
                for (int j = 0; j < newArray.Length; j++)
                {
                    float nA = newArray[j];
                    tempArray[j] = nA;
                }
                mV.Data = tempArray;
            }
        }
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The thread is disposed only on an explicit dispose, but the reference is dropped in
			// both cases before the base class cleans up.
			if( disposing && (m_thread != null) )
			{
				m_thread.Dispose();
			}
			m_thread = null;
			base.Dispose( disposing );
		}

        public void ExecuteTask()
        {
            // This is the target registered for "Execute", and it only writes two trace lines. The
            // measurement work is in ExecuteTaskCompositeAnalysis.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "LseqCdma1xEVRlModAccBebopHandler");

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "LseqCdma1xEVRlModAccBebopHandler");
        }
        public void ExecuteTaskSlotOffsetUpdate()
        {
            // Republishes an already fetched slot's results into m_Variables for the current
            // MeasOffset, without running the engine.
            TakeTracesBySlotOffset((int)m_Variables["MeasOffset"].Value);
        }

        /// <summary>
        /// Do CDE.
        /// </summary>
        public void ExecuteTaskCompositeAnalysis()
        {
            // CDE is selected first because PrepareResources or the previous channel analysis may
            // have left the engine on the CAU measurement.
            SetAnalysisMode("CompositeAnalysis");

            // There're 3 major modes for CDE
            // 1. First time -> ApplyCompositeAnalysis and then call BIS::NextBop, getOutput
            // 2. Continuous measurement -> direct call BIS::NextBop, getOutput
            // 3. New parameter is applied call ApplyCompositeAnalysis and then call BIS::NextBop, getOutput
            //    (1 sec acquisition has to be redone.)

            if (m_applyCompositeAnalysisNeeded)
            {
                ApplyCompositeAnalysis();
                m_applyCompositeAnalysisNeeded = false;
            }
            else
            {
                // Check 1 & 3: TotalNumSlots and Fs
                double cdeSamplingFreq = (double)m_parameterDataCde["samplingFrequency"];
                // Compares the current sampling frequency and slot count with the values last
                // sent. For example, if totalNumSlots goes from 1 to 2, the table still holds 1,
                // so ApplyCompositeAnalysisShort sends 2. When both match, nothing is resent.
                double samplingFreq = Convert.ToDouble(m_Variables["samplingFrequency"].Value);
                int totalNumSlots = TotalNumSlots;
                int cdeTotalNumSlots = (int)m_parameterDataCde["totalNumSlots"];
                if (samplingFreq != cdeSamplingFreq || cdeTotalNumSlots != totalNumSlots)
                {
                    // Fs or totalNumSlots have been updated
                    ApplyCompositeAnalysisShort();
                }
                // Otherwise, do nothing and go on.
            }

            // setInputData
            SetInputData();
            //do again in case of the bebop failure as many time as needed later.
            setFalseToSlotMeasValidFlags();

            // CompositeAnalysis fills the per-slot results. ExecuteCodeChannelAnalysis then runs
            // only if BebopSlotRtn came out true.
            CompositeAnalysis();
            ExecuteCodeChannelAnalysis();
            // if no measured slots, mark it.
            if (m_numOfActiveSlots == 0)
            {
                // Zero successful slots overrides any earlier true, including the all-inactive
                // case that CompositeAnalysis forced true. For example, if the last slot reports
                // 11 and no slot succeeded, channel analysis may run, but the run still ends
                // false.
                m_bebopSlotRtn = false;
            }
            // Raised on every path through this method, including aborted and failed runs, so
            // listeners need to check BebopSlotRtn and the error codes.
            OnCompleted();
        }
        private void setFalseToSlotMeasValidFlags()
        {
            // Clearing these before each run keeps an aborted or failed run from reporting the
            // active slots of the previous one.
            m_bebopSlotRtn = false;
            m_numOfActiveSlots = 0;
            for (int i = 0; i < 2; i++)
            {
                m_activeSlot[i] = false;
            }
        }


        public void CompositeAnalysis()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "CompositeAnalysis", "LseqCdma1xEVRlModAccBebopHandler");
            // An abort or an earlier failure clears all slot flags and returns before any engine
            // call. A failure also sets m_NeedInit, so a later ApplyCompositeAnalysis sends the
            // parameters again.
            m_bebopSlotRtn = false;

            if (m_Aborted)
            {
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "LseqCdma1xEVRlModAccBebopHandler");
                setFalseToSlotMeasValidFlags();
                return;
            }
            if (!m_noError)
            {
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask find error", "LseqCdma1xEVRlModAccBebopHandler");
                m_NeedInit = true;
                setFalseToSlotMeasValidFlags();
                return;
            }

            if (m_noError)
            {
                setBebopErrorNum(0);
                // nextBopGo_DataFetch returns the outcome of the last slot it ran, not a combined
                // result for all slots.
                m_bebopSlotRtn = nextBopGo_DataFetch(TotalNumSlots);
            }
            int errorNum = 0;
            getBebopErrorNum(out errorNum);
            // The stored code comes from the last slot run. For example, if slot 0 succeeds and
            // slot 1 reports 11, the return is false and the code is 11, so the result becomes
            // true.
            if (errorNum == 11 && m_bebopSlotRtn == false)
            {
                // set good if error is all slots inactive error.
                // In case partial slots are active, cau should work. 
                m_bebopSlotRtn = true;
            }

            // Publishes the MeasOffset slot's results even after a failed run, so entries can
            // still hold an earlier run's values for a slot that was not fetched.
            TakeTracesBySlotOffset((int)m_Variables["MeasOffset"].Value);

            int totalNumSlots = (int)this.Variables["totalNumSlots"].Value;
            // Every slot up to totalNumSlots is copied, including slots that failed or were
            // skipped, and those tables keep their earlier output.
            for (int i = 0; i < totalNumSlots; i++)
            {
                if (m_outputDataSlot[i] != null)
                {
                    RestoreTracesBySlotIndex(i, (Hashtable)m_outputDataSlot[i]);
                }
            }
            // Publishes the count and flags that the slot loop just set, or the cleared values if
            // the run stopped early.
            UpdateActiveStatus();
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "CompositeAnalysis End", "LseqCdma1xEVRlModAccBebopHandler");
        }

        private bool nextBopGo_DataFetch(int totalNumSlots)
        {

            // Runs the engine once per slot. Slot 0 runs with skipSynchronization false and later
            // slots with true, and evmSlotIndex selects the slot. Each go() outcome sets that
            // slot's active flag and m_NeedInit.
            for (int i = 0; i < 2; ++i)
            {
                m_activeSlot[i] = false;
            }
            m_numOfActiveSlots = 0;
            for (int i = 0; i < totalNumSlots; ++i)
            {
                setBebopErrorNum(0);
                if (i == 0)
                {
                    m_noError = BebopInterface.setInputData("skipSynchronization", false);
                }
                else
                {
                    m_noError = BebopInterface.setInputData("skipSynchronization", true);
                }
                // The branch below uses the m_noError value that go() returns. The setInputData
                // results stored just before are replaced by it.
                m_noError = BebopInterface.setInputData("evmSlotIndex", i);

                m_noError = BebopInterface.go();
                // Stores the engine's code only when it is positive, on top of the zero that was
                // set at the start of this slot.
                nextBopErrorCatch();


                m_errorCompositeAnalysisInSlot[i] = BebopInterface.reportError();

                // On abort, this slot's output is not fetched and the loop returns false at once.
                if (m_aborted)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "nextBopGoSlot Aborted", "LseqCdma1xEVRlModAccBebopHandler");

                    m_activeSlot[i] = false;
                    return false;
                }
                if (!m_noError)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "nextBopGoSlot failed in pilot", "LseqCdma1xEVRlModAccBebopHandler");
                    m_NeedInit = true;
                    int errorNum = 0;
                    getBebopErrorNum(out errorNum);

                    // Start slot index does not exist in the data
                    if (errorNum == 16 || errorNum == 10)
                    {
                        // Codes 16 and 10 end the loop before this slot's output is fetched, so
                        // this slot and any later ones keep their previous tables and stay
                        // inactive.
                        break;
                    }
                    // No active slot, no error
                    if (errorNum == 11)
                    {
                        m_activeSlot[i] = false;

                    }
                }
                else
                {
                    // A success clears m_NeedInit, so later ApplyCompositeAnalysis calls skip the
                    // full parameter push.
                    m_NeedInit = false;
                    // set active
                    m_activeSlot[i] = true;
                    m_numOfActiveSlots++;

                }
                // Output is fetched for every slot that did not break the loop, failed slots
                // included, into the table bound to that slot's segments.
                BebopInterface.getOutputData((Hashtable)m_outputDataSlot[i], false);


            }
            // Result of the last slot run. For example, with two slots where only slot 0 fails
            // with a code other than 16 or 10, the result is true.
            return m_noError;
        }

        private void RestoreTracesBySlotIndex(int slotIndex, Hashtable bebopResults)
        {
            // Copies each engine result for the slot into its trace set. Vector entries are stored
            // as the ManagedVector Data and scalars as the boxed values from the table.
            Variables traces = m_TracesSlot[slotIndex] as Variables;

            traces["activeChannelListV"].Value = ((Bebop.ManagedVector)bebopResults["activeChannelListV"]).Data;
            traces["activeChannelTauV"].Value = ((Bebop.ManagedVector)bebopResults["activeChannelTauV"]).Data;
            traces["activeChannelThetaV"].Value = ((Bebop.ManagedVector)bebopResults["activeChannelThetaV"]).Data;
            traces["activeFlagBV"].Value = ((Bebop.ManagedVector)bebopResults["activeFlagBV"]).Data;
            traces["firstPcgIndex"].Value = bebopResults["firstPcgIndex"];
            traces["globalEVMPointsPerDecision"].Value = bebopResults["globalEVMPointsPerDecision"];
            traces["globalGainImbalance"].Value = bebopResults["globalGainImbalance"];
            traces["globalIQOffset"].Value = bebopResults["globalIQOffset"];
            traces["globalPeakEVM"].Value = bebopResults["globalPeakEVM"];
            traces["globalPeakEVMIndex"].Value = bebopResults["globalPeakEVMIndex"];
            traces["globalPeakMagErrorIndex"].Value = bebopResults["globalPeakMagErrorIndex"];
            traces["globalPeakMagnitudeError"].Value = bebopResults["globalPeakMagnitudeError"];
            traces["globalPeakPhaseError"].Value = bebopResults["globalPeakPhaseError"];
            traces["globalPeakPhaseErrorIndex"].Value = bebopResults["globalPeakPhaseErrorIndex"];
            traces["globalPhaseOffsetInDegs"].Value = bebopResults["globalPhaseOffsetInDegs"];
            traces["globalQuadratureError"].Value = bebopResults["globalQuadratureError"];
            traces["globalRho"].Value = bebopResults["globalRho"];
            traces["globalRmsEVM"].Value = bebopResults["globalRmsEVM"];
            traces["globalRmsFrequencyError"].Value = bebopResults["globalRmsFrequencyError"];
            traces["globalRmsMagnitudeError"].Value = bebopResults["globalRmsMagnitudeError"];
            traces["globalRmsPhaseError"].Value = bebopResults["globalRmsPhaseError"];
            traces["modFormatListV"].Value = ((Bebop.ManagedVector)bebopResults["modFormatListV"]).Data;
            traces["normalizedCDEV"].Value = ((Bebop.ManagedVector)bebopResults["normalizedCDEV"]).Data;
            traces["normalizedCDPV"].Value = ((Bebop.ManagedVector)bebopResults["normalizedCDPV"]).Data;
            traces["numActiveChannels"].Value = bebopResults["numActiveChannels"];
            traces["peakCdeCodeIndex"].Value = bebopResults["peakCdeCodeIndex"];
            traces["peakCdeCodeLevel"].Value = bebopResults["peakCdeCodeLevel"];
            traces["peakCdeIQPart"].Value = bebopResults["peakCdeIQPart"];
            traces["peakCdeValue"].Value = bebopResults["peakCdeValue"];
            traces["syncFrequencyErrorInHz"].Value = bebopResults["syncFrequencyErrorInHz"];
            traces["timeOffset"].Value = bebopResults["timeOffset"];
            traces["totalPowerFullLengthInDBm"].Value = bebopResults["totalPowerFullLengthInDBm"];
            traces["totalPowerInThisSlotInDBm"].Value = bebopResults["totalPowerInThisSlotInDBm"];
            traces["unnormalizedCDEV"].Value = ((Bebop.ManagedVector)bebopResults["unnormalizedCDEV"]).Data;
            traces["unnormalizedCDPV"].Value = ((Bebop.ManagedVector)bebopResults["unnormalizedCDPV"]).Data;

            m_TracesSlot[slotIndex] = traces;
        }
        public void SetupTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "LseqCdma1xEVRlModAccBebopHandler");
            // Resets the abort flag, both init flags and the error flag, so the next
            // ApplyCompositeAnalysis and ApplyPostprocAnalysis calls send full parameter sets.
            m_Aborted = false;
            m_NeedInit = true;
            m_CAUNeedInit = true;
            m_noError = true;
        }

        private void TakeTracesBySlotOffset(int slotOffset)
        {
            // Copies every entry of the chosen slot's table into m_Variables, unwrapping
            // ManagedVector and ManagedBitVector to their Data. slotOffset must be 0 or 1, and
            // every key must already exist in m_Variables.
            Hashtable slotResults = m_outputDataSlot[slotOffset] as Hashtable;
            foreach (string key in slotResults.Keys)
            {
                if (slotResults[key].GetType() == typeof(Bebop.ManagedVector))
                {
                    m_Variables[key].Value = ((Bebop.ManagedVector)slotResults[key]).Data;

                }
                else if (slotResults[key].GetType() == typeof(Bebop.ManagedBitVector))
                {
                    m_Variables[key].Value = ((Bebop.ManagedBitVector)slotResults[key]).Data;
                }
                else
                {
                    m_Variables[key].Value = slotResults[key];
                }
            }
        }
        private void UpdateActiveStatus()
        {
            // Stores the array reference, not a copy, so later slot loops change "IsActiveSlotVr"
            // directly.
            m_Variables["NumOfActiveSlotsSr"].Value = m_numOfActiveSlots;
            m_Variables["IsActiveSlotVr"].Value = m_activeSlot;
        }


        #region Code Channel Analysis
        private void ExecuteCodeChannelAnalysis()
        {

            // Runs channel analysis only after a good composite result and when EVDOUpSubtype is
            // 0. Full parameters are sent on the first run after Initialize or PrepareResources,
            // and later runs reuse them.
            bool go = m_bebopSlotRtn;
            if (go && isCAUAfterCDENeeded())
            {
                SetAnalysisMode("PostprocAnalysis");
                if (m_applyPostprocAnalysisNeeded)
                {
                    ApplyPostprocAnalysis();
                    m_applyPostprocAnalysisNeeded = false;
                }
                ChannelAnalysis();
            }
        }
        private bool isCAUAfterCDENeeded()
        {
            // Any subtype other than 0 skips channel analysis, and the composite results are left
            // as they are.
            int mode = (int)m_Variables["EVDOUpSubtype"].Value;
            if (mode != 0)
                return false;
            return true;
        }
        private void ApplyPostprocAnalysis()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyPostprocAnalysis", "LseqCdma1xEVRlModAccBebopHandler");
            // m_CAUNeedInit is cleared after init whether init succeeded or not. A failure stores
            // 10010, and a failed parameter push skips init and leaves the flag set.
            if (!m_CAUNeedInit)
            {
                return;
            }
            SetCAUParameterForBebop();
            if (!m_Aborted && m_noError)
            {
                m_noError = BebopInterface.init();
                m_CAUNeedInit = false;
                if (!m_noError)
                {
                    m_Variables["Bebop Error ID"].Value = 10010;
                    int errorNumber = BebopInterface.reportError();
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyCompositeAnalysis", "LseqCdma1xEVRlModAccBebopHandler");
                }
            }
        }

        private void SetCAUParameterForBebop()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetCAUParameterForBebop", "LseqCdma1xEVRlModAccBebopHandler");
            if (!m_Aborted && m_noError)
            {
                lock (m_lock)
                {
                    m_parameterDataCau["EVDOUpSubtype"] = m_Variables["EVDOUpSubtype"].Value;
                    m_parameterDataCau["maximumCodeLevel"] = m_Variables["maximumCodeLevel"].Value;
                    m_parameterDataCau["minimumCodeLevel"] = m_Variables["minimumCodeLevel"].Value;
                    m_parameterDataCau["totalNumSlots"] = (int)m_Variables["totalNumSlots"].Value;
                    // Channel analysis is fixed to code level 4, index 0 and a PCG interval of 1,
                    // starting at the PCG given by MeasOffset.
                    int demodAnalysisCodeLevel = 4;
                    int demodAnalysisCodeIndex = 0;

                    m_parameterDataCau["demodAnalysisCodeLevel"] = demodAnalysisCodeLevel;
                    m_parameterDataCau["demodAnalysisCodeIndex"] = demodAnalysisCodeIndex;
                    string demodAnalysisIQPart = "BEBOP_I";  // I part analysis only
                    m_parameterDataCau["demodAnalysisIQPart"] = demodAnalysisIQPart;
                    int demodAnalysisPCGOffset = (int)m_Variables["MeasOffset"].Value;
                    int demodAnalysisPCGInterval = 1;

                    m_parameterDataCau["demodAnalysisPCGOffset"] = demodAnalysisPCGOffset;
                    m_parameterDataCau["demodAnalysisPCGInterval"] = demodAnalysisPCGInterval;
                    m_parameterDataCau["modFormatIDMode"] = m_Variables["modFormatIDMode"].Value;
                    if ((bool)m_Variables["ActiveAutoMan"].Value == false)
                    {
                        // In manual mode only the modulation-format entries go to CAU. The
                        // active-flag vector is sent only with the CDE parameters.
                        PutVectorIntoBebopVector(false, (float[])m_Variables["modFormatUserEntryV"].Value, "modFormatUserEntryV");
                    }
                    PutVectorIntoBebopBitVector(false, (bool[])m_Variables["EVDOUpLongCodeMaskBV"].Value, "EVDOUpLongCodeMaskBV", 2);
                    try
                    {
                        // An exception is logged and becomes m_noError false without a code. A
                        // false return stores 10009.
                        m_noError = BebopInterface.setParameterData(m_parameterDataCau);
                        if (!m_noError)
                        {
                            m_Variables["Bebop Error ID"].Value = 10009;
                            int errorNumber = BebopInterface.reportError();
                            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetCAUParameterForBebop Fail", "LseqCdma1xEVRlModAccBebopHandler");
                        }
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, e.Message, "LseqCdma1xEVRlModAccBebopHandler");
                        m_noError = false;
                    }
                }
            }
        }

        public void ChannelAnalysis()
        {
            // The go() result replaces the composite result in m_bebopSlotRtn. On abort, all slot
            // flags are cleared and no output is fetched. Otherwise the despread symbol power is
            // published whatever go() returned.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ChannelAnalysis Begin", "LseqCdma1xEVRlModAccBebopHandler");
            // do nextBop
            m_bebopSlotRtn = BebopInterface.go();
            m_errorChannelAnalysis = BebopInterface.reportError();
            if (m_aborted)
            {

                setFalseToSlotMeasValidFlags();
                return;
            }
            m_noError = BebopInterface.getOutputData(m_outputDataCau, false);
            m_Variables["channelAnalysisDespreadSymbolPowerV"].Value = ((Bebop.ManagedVector)m_outputDataCau["channelAnalysisDespreadSymbolPowerV"]).Data;
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ChannelAnalysis End", "LseqCdma1xEVRlModAccBebopHandler");
        }
        #endregion
        private void PutVectorIntoBebopVector(bool isCdeFacade, float[] srcArray, string bebopString)
        {
            // Reads the ManagedVector under bebopString from the CDE or CAU template, copies
            // srcArray into it, reusing the buffer when the lengths match, and sets Length and
            // DataStartIndex to cover the whole array. A missing entry leaves the tables
            // unchanged. For example, {1, 0, 1} copied into a 3-element vector overwrites its
            // buffer in place.
            float[] tempArray;
            Bebop.ManagedVector mV;
            if (isCdeFacade)
            {
                mV = (Bebop.ManagedVector)m_parameterDataCde[bebopString];
            }
            else
            {
                mV = (Bebop.ManagedVector)m_parameterDataCau[bebopString];
            }
            if (mV == null)
                return;
            if (mV.Data == null || mV.Length != srcArray.Length)
            {
                tempArray = new float[srcArray.Length];
            }
            else
            {
                tempArray = (float[])mV.Data;
            }
            for (int i = 0; i < srcArray.Length; i++)
            {
                tempArray[i] = srcArray[i];
            }
            mV.Data = tempArray;
            mV.Length = tempArray.Length;
            mV.DataStartIndex = 0;
            // write back to predefined hashtable.
            m_parameterDataCde[bebopString] = mV;
        }
        private void PutVectorIntoBebopBitVector(bool isCdeFacade, bool[] srcArray, string bebopString, int codeWordLength)
        {
            // Length counts code words, so 84 bools with codeWordLength 2 give 42. Integer
            // division drops a trailing element, so 5 bools give 2. The template entry must exist
            // as a ManagedBitVector, or the cast fails.
            if (isCdeFacade)
            {
                ((Bebop.ManagedBitVector)m_parameterDataCde[bebopString]).Data = srcArray;
                ((Bebop.ManagedBitVector)m_parameterDataCde[bebopString]).CodeWordLength = codeWordLength;
                ((Bebop.ManagedBitVector)m_parameterDataCde[bebopString]).Length = srcArray.Length / codeWordLength;
            }
            else
            {
                ((Bebop.ManagedBitVector)m_parameterDataCau[bebopString]).Data = srcArray;
                ((Bebop.ManagedBitVector)m_parameterDataCau[bebopString]).CodeWordLength = codeWordLength;
                ((Bebop.ManagedBitVector)m_parameterDataCau[bebopString]).Length = srcArray.Length / codeWordLength;
            }

        }

        private void nextBopErrorCatch()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "BebopInterface.go error", "LseqCdma1xEVRlModAccBebopHandler");
            // Writes the engine code only when it is positive, so a zero report keeps the reset
            // value that was set before go().
            int errorNum = BebopInterface.reportError();
            if (errorNum > 0)
            {
                m_Variables["Bebop Error ID"].Value = errorNum;
            }
        }

        private void setBebopErrorNum(int errorNum)
        {
            // Callers reset this to 0 before each engine run, so a later read shows only that
            // run's code.
            m_Variables["Bebop Error ID"].Value = errorNum;
        }

        private void getBebopErrorNum(out int errorNum)
        {
            // Unboxes as int, which holds because every write to this entry stores an int.
            errorNum = (int)m_Variables["Bebop Error ID"].Value;
        }
	}
}
