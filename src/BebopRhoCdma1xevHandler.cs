/*
 * Drives a slot-by-slot forward-link modulation analysis through BebopInterface and republishes
 * the results as host variables. Host settings live in m_Variables. Before a run,
 * ApplyCompositeAnalysis pushes hardware setup and CDE parameters and SetInputData hands over the
 * captured IQ data. NextBopGoSlot then measures one slot in a fixed order, with CalcGos choosing
 * the passes from the slot's examined type: pilot, MAC, data with an optional preamble pass, data
 * with preamble, two overall passes, then the multi-channel-estimator (MCE) passes. Each pass
 * fills an output Hashtable of ManagedVector wrappers and scalars, and the Transfer methods copy
 * those into the result Hashtables registered in Variables. The passes share m_NeedInit, m_noError
 * and the abort flags: a failure sets m_NeedInit so the next ApplyCompositeAnalysis reloads and
 * reinitializes the engine.
 */
using Agilent.Common.MemoryManager;
using Agilent.SA.Physics;
using Agilent.SA.InstInterfaces;
using Agilent.SA.MAC.EVDO;
using Bebop;
using System.Collections;
using System.Diagnostics;

namespace Agilent.SA.MAC
{
#pragma warning disable 1591
    /// <summary>
    /// BebopInterface, m_Variables, m_lock, m_hwSetupData, m_inputData, m_thread and the abort and
    /// error flags are not declared here, so they come from FwdDemodBebopHandlerBase. This class
    /// adds the per-slot control flow and the result tables on top of them.
    /// </summary>
    public class BebopRhoCdma1xevHandler : FwdDemodBebopHandlerBase
    {
        /// <summary>
        /// True when the owner runs the work itself. AbortTask then does not abort the worker
        /// thread, and the server constructor registers no thread methods.
        /// </summary>
        private bool m_IsSyncMode;
        /// <summary>
        /// Copy of the MeasSlotTypeActive variable, taken by CalcGos on each call. ACTIVE restricts
        /// measurement to active slots unless forceGo is set.
        /// </summary>
        private MeasSlotType m_rhoMeasSlotTypeActive;
        /// <summary>
        /// Idle threshold read from RhoIdleSlotThreshold (default -7.0f). It is handed to the slot
        /// type examiner only when the examiner is initialized on slot 0.
        /// </summary>
        private float m_rhoIdleSlotThreshold;
        /// <summary>
        /// Cached classification of the current slot. Once it is ACTIVE or IDLE, CalcGos reuses it
        /// instead of asking the examiner again. SetFalseToSlotMeasValidFlags,
        /// CreateOutputDataTable and AddElementsOutputData reset it to NOT_EXAMINED.
        /// </summary>
        private SlotExaminedType m_thisSlotType;
        /// <summary>
        /// Classifies slots from the pilot pass's scrambled chips. It is created in
        /// Initialize(string) and is dereferenced by CalcGos and NextBopGoSlot, so
        /// Initialize(string) must run before any slot is measured.
        /// </summary>
        private EVDOFwdSlotTypeExaminer m_slotTypeExaminer;
        /// <summary>
        /// Preamble length reported by the data pass. A value above zero triggers the preamble pass
        /// inside GoData and, with PreambleInclude set, the data-with-preamble pass.
        /// </summary>
        private int m_preambleLengthSlot;
        /// <summary>
        /// Preamble index reported by the data pass. Negative values are normalized to -999, which
        /// is also the value the reset code writes.
        /// </summary>
        private int m_preambleMacIndexSlot;

        /// <summary>
        /// NOT_EXAMINED is 0, so a field that has never been assigned already reads as "not
        /// classified".
        /// </summary>
        internal enum SlotExaminedType
        {
            SLOT_TYPE_NOT_EXAMINED = 0,
            SLOT_TYPE_IDLE,
            SLOT_TYPE_ACTIVE
        }

        #region capture result

        /// <summary>
        /// Holds the return of the last NextBopGoSlot call, which is only the pilot validity, not
        /// the whole slot verdict.
        /// </summary>
        bool m_bebopSlotRtn = false;
        /// <summary>
        /// Whole-slot verdict: every requested pass succeeded and CalcGos did not mark the slot as
        /// skipped.
        /// </summary>
        bool m_thisSlotMeasured = false;
        /// <summary>
        /// Both set by CalcGos. m_thisSlotActive is true only for an ACTIVE type.
        /// m_thisSlotExamined is false only when the examination failed or the examiner was not
        /// ready.
        /// </summary>
        bool m_thisSlotActive = false;
        bool m_thisSlotExamined = false;

        /// <summary>
        /// Per-pass success flags. Each Go method sets its own flag true after a successful go call
        /// and false when the pass is skipped or fails; NextBopGoSlot combines them into the
        /// verdict.
        /// </summary>
        bool m_thisSlotMeasured_pilot = false;
        bool m_thisSlotMeasured_MAC = false;
        bool m_thisSlotMeasured_preamble = false;
        bool m_thisSlotMeasured_data = false;
        bool m_thisSlotMeasured_dataWithPreamble = false;
        bool m_thisSlotMeasured_all = false;

        /// <summary>
        /// MCE pass flags. They stay false unless useMultiChannelEstimator is on, CalcGos requests
        /// the pass, and the matching non-MCE pass reported at least one active channel.
        /// </summary>
        bool m_thisSlotMeasured_pilot_MCE = false;
        bool m_thisSlotMeasured_MAC_MCE = false;
        bool m_thisSlotMeasured_data_MCE = false;
        bool m_thisSlotMeasured_preamble_MCE = false;

        [System.ComponentModel.Category("Cdma1xev Demod Handler Results")]
        public bool BebopSlotRtn { get { return m_bebopSlotRtn; } }

        [System.ComponentModel.Category("Cdma1xev Demod Handler Results")]
        public bool SlotMeasured { get { return m_thisSlotMeasured; } }

        [System.ComponentModel.Category("Cdma1xev Demod Handler Results")]
        public bool SlotActive { get { return m_thisSlotActive; } }

        [System.ComponentModel.Category("Cdma1xev Demod Handler Results")]
        public bool SlotExamined { get { return m_thisSlotExamined; } }

        [System.ComponentModel.Category("Cdma1xev Demod Handler Results")]
        public bool PilotMeasured { get { return m_thisSlotMeasured_pilot; } }

        [System.ComponentModel.Category("Cdma1xev Demod Handler Results")]
        public bool MacMeasured { get { return m_thisSlotMeasured_MAC; } }

        [System.ComponentModel.Category("Cdma1xev Demod Handler Results")]
        public bool DataMeasured { get { return m_thisSlotMeasured_data; } }

        [System.ComponentModel.Category("Cdma1xev Demod Handler Results")]
        public bool PreambleMeasured { get { return m_thisSlotMeasured_preamble; } }

        [System.ComponentModel.Category("Cdma1xev Demod Handler Results")]
        public bool DataWithPreambleMeasured { get { return m_thisSlotMeasured_dataWithPreamble; } }

        [System.ComponentModel.Category("Cdma1xev Demod Handler Results")]
        public bool OverallMeasured { get { return m_thisSlotMeasured_all; } }


        [System.ComponentModel.Category("Cdma1xev Demod Handler Results")]
        public bool MCEPilotMeasured { get { return m_thisSlotMeasured_pilot_MCE; } }

        [System.ComponentModel.Category("Cdma1xev Demod Handler Results")]
        public bool MCEMacMeasured { get { return m_thisSlotMeasured_MAC_MCE; } }

        [System.ComponentModel.Category("Cdma1xev Demod Handler Results")]
        public bool MCEDataMeasured { get { return m_thisSlotMeasured_data_MCE; } }

        [System.ComponentModel.Category("Cdma1xev Demod Handler Results")]
        public bool MCEPreambleMeasured { get { return m_thisSlotMeasured_preamble_MCE; } }

        /// <summary>
        /// Filled by getHWSetupData in ApplyCompositeAnalysis and emptied by ClearBebopInterface.
        /// </summary>
        [System.ComponentModel.Category("Cdma1xev Demod Handler HW Setup Data")]
        public System.Collections.Hashtable HwSetupData { get { return m_hwSetupData; } }

        /// <summary>
        /// Unboxes the stored value as int. ConstructVariables and SetBebopErrorNum both store
        /// ints; any other boxed type written to this key would make the getter throw
        /// InvalidCastException.
        /// </summary>
        [System.ComponentModel.Category("Cdma1xev Demod Handler Results")]
        public int BebopErrorId { get { return (int)m_Variables["Bebop Error ID"].Value; } }
        #endregion
        /// <summary>
        /// Sixteen per-slot trace tables indexed 0 to 15. ConstructSlotTraces builds them, and
        /// ConstructVariables publishes them as "Bebop Result Traces by Slot".
        /// </summary>
        private Variables m_TracesSlot = new Variables();

        /// <summary>
        /// Host-facing result tables, registered in Variables by ConstructHashtableForBebopResults.
        /// After each slot, the Transfer methods overwrite their entries from the matching
        /// m_outputsDataSlot tables.
        /// </summary>
        private System.Collections.Hashtable m_PilotResults = new System.Collections.Hashtable();
        private System.Collections.Hashtable m_MacResults = new System.Collections.Hashtable();
        private System.Collections.Hashtable m_DataWopResults = new System.Collections.Hashtable();
        private System.Collections.Hashtable m_DataWpResults = new System.Collections.Hashtable();
        private System.Collections.Hashtable m_PreambleResults = new System.Collections.Hashtable();
        /// <summary>
        /// Both overall tables get their vector entries from MakeUpOverall1Traces and
        /// MakeUpOverall2Traces, not from TransferOverAllResults, which copies scalars only.
        /// </summary>
        private System.Collections.Hashtable m_Overall1Results = new System.Collections.Hashtable();
        private System.Collections.Hashtable m_Overall2Results = new System.Collections.Hashtable();
        private System.Collections.Hashtable m_McePilotResults = new System.Collections.Hashtable();
        private System.Collections.Hashtable m_MceMacResults = new System.Collections.Hashtable();
        private System.Collections.Hashtable m_MceDataResults = new System.Collections.Hashtable();
        private System.Collections.Hashtable m_McePreambleResults = new System.Collections.Hashtable();

        /// <summary>
        /// Backing storage for the pilot's descrambled and scrambled chip vectors. The pilot output
        /// table wraps these in ManagedVector objects, and OnAllocateArraySegments reserves 65536
        /// floats for each.
        /// </summary>
        private ArraySegmentEx<float> m_DescrambledChipV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_ScrambledChipV = new ArraySegmentEx<float>();

        /// <summary>
        /// Padded overall-1 traces of 2048 points. The two IQ buffers hold 4096 floats because each
        /// point is stored as an interleaved I/Q pair.
        /// </summary>
        private ArraySegmentEx<float> m_NewAll1EvmV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_NewAll1MagErrV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_NewAll1PhaseErrV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_NewAll1MeasIqV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_NewAll1MeasIqV2 = new ArraySegmentEx<float>();

        /// <summary>
        /// Same layout as the overall-1 buffers, but MakeUpOverall2Traces places the 1024 measured
        /// points at indices 512 to 1535.
        /// </summary>
        private ArraySegmentEx<float> m_NewAll2EvmV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_NewAll2MagErrV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_NewAll2PhaseErrV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_NewAll2MeasIqV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_NewAll2MeasIqV2 = new ArraySegmentEx<float>();

        /// <summary>
        /// True when the engine must be reloaded and initialized before the next composite run;
        /// ApplyCompositeAnalysis returns early while it is false. Failed passes set it, successful
        /// go calls clear it, and Setup and Enabled re-arm it.
        /// </summary>
        private bool m_NeedInit = true;

        /// <summary>
        /// Parameter tables. Each SetCde* method fetches the CDE table from the engine, edits it
        /// and pushes it back. The Mac, data and preamble setters add keys to whatever
        /// SetCdeParameterForBebop last left in this table.
        /// </summary>
        private System.Collections.Hashtable m_parameterDataCde = new System.Collections.Hashtable();
        /// <summary>
        /// Used only by SetOruParameterForBebop, which refetches it from the engine before every
        /// edit.
        /// </summary>
        private System.Collections.Hashtable m_parameterDataOru = new System.Collections.Hashtable();
        private System.Collections.Hashtable m_parameterDataCau = new System.Collections.Hashtable();
        private System.Collections.Hashtable m_parameterDataCdm = new System.Collections.Hashtable();

        private System.Collections.Hashtable m_outputDataSlotOru = new System.Collections.Hashtable();
        private System.Collections.Hashtable m_outputDataCau = new System.Collections.Hashtable();
        private System.Collections.Hashtable m_outputDataCdm = new System.Collections.Hashtable();

        /// <summary>
        /// Engine output tables, holding ManagedVector wrappers and scalars. getOutputData fills
        /// them, the Transfer methods read them, and AddElementsOutputData seeds their keys.
        /// </summary>
        private System.Collections.Hashtable m_outputsDataSlot_pilot = new System.Collections.Hashtable();
        private System.Collections.Hashtable m_outputsDataSlot_MAC = new System.Collections.Hashtable();
        private System.Collections.Hashtable m_outputsDataSlot_data_wop = new System.Collections.Hashtable();
        private System.Collections.Hashtable m_outputsDataSlot_data_wp = new System.Collections.Hashtable();
        private System.Collections.Hashtable m_outputsDataSlot_preamble = new System.Collections.Hashtable();
        private System.Collections.Hashtable m_outputsDataSlot_all1 = new System.Collections.Hashtable();
        private System.Collections.Hashtable m_outputsDataSlot_all2 = new System.Collections.Hashtable();
        private System.Collections.Hashtable m_outputsDataSlotMCE_pilot = new System.Collections.Hashtable();
        private System.Collections.Hashtable m_outputsDataSlotMCE_MAC = new System.Collections.Hashtable();
        private System.Collections.Hashtable m_outputsDataSlotMCE_data = new System.Collections.Hashtable();
        private System.Collections.Hashtable m_outputsDataSlotMCE_preamble = new System.Collections.Hashtable();

        /// <summary>
        /// Wraps the captured IQ segment for setInputData. SetInputData points it at the Data
        /// variable on each run.
        /// </summary>
        private ManagedVector m_inputDataVector = new ManagedVector();

        #region Call Back Functions
#pragma warning restore 1591

        /// <param name="isSync">If true, no external engine execute member method. Instead, Operation.Execute calls it</param>
        public BebopRhoCdma1xevHandler(bool isSync)
        {
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "BebopRhoCdma1xevHandler", "BebopRhoCdma1xevHandler" );
            m_IsSyncMode = isSync;

            // This constructor registers both thread methods whatever isSync says, so Execute can
            // signal "Execute" in either mode.
            m_thread = new EngineThread(this.ToString());
            m_thread.AddMethod("Execute", new EngineThread.EventDelegate(ExecuteTask));
            m_thread.AddMethod("ExecuteCompositeAnalysis", new EngineThread.EventDelegate(ExecuteTaskCompositeAnalysis));

            // Creates any missing output table and marks the slot type as not examined. The tables
            // stay empty until AddElementsOutputData adds their keys.
            CreateOutputDataTable();
        }

        /// <param name="isSync">If true, no external engine execute member method. Instead, Operation.Execute calls it</param>
        public BebopRhoCdma1xevHandler(IBebopServer bebopServer, bool isSync)
            : base(bebopServer)
        {
            m_IsSyncMode = isSync;

            m_thread = new EngineThread(this.ToString());
            // Only asynchronous mode registers Execute and ExecuteCompositeAnalysis, on a freshly
            // created thread. In sync mode the thread created above has no methods registered.
            if (!isSync)
            {
                m_thread = new EngineThread( this.ToString() );
                m_thread.AddMethod( "Execute", new EngineThread.EventDelegate( ExecuteTask ) );
                m_thread.AddMethod( "ExecuteCompositeAnalysis", new EngineThread.EventDelegate( ExecuteTaskCompositeAnalysis ) );
            }

            CreateOutputDataTable();
        }

        /// <summary>
        /// Clear data in Bebop to Host
        /// </summary>
        public void ClearBebopInterface()
        {
            // Empties the tables but keeps the Hashtable objects, so objects already published
            // through Variables stay the same instances. AddElementsOutputData must follow before
            // the output tables are read again, because the passes unbox keys such as
            // numActiveChannels from them.
            m_inputData.Clear();

            m_parameterDataCde.Clear();
            m_parameterDataCau.Clear();
            m_parameterDataCdm.Clear();

            m_outputDataCau.Clear();
            m_outputDataCdm.Clear();

            m_hwSetupData.Clear();

            // The output tables are guarded by null checks so this can run even if a table was
            // never created; the parameter and hardware tables above are cleared unguarded.
            if ( m_outputsDataSlot_pilot != null )
            {
                m_outputsDataSlot_pilot.Clear();
            }

            if ( m_outputsDataSlot_MAC != null )
            {
                m_outputsDataSlot_MAC.Clear();
            }

            if ( m_outputsDataSlot_data_wop != null )
            {
                m_outputsDataSlot_data_wop.Clear();
            }

            if ( m_outputsDataSlot_data_wp != null )
            {
                m_outputsDataSlot_data_wp.Clear();
            }

            if ( m_outputsDataSlot_preamble != null )
            {
                m_outputsDataSlot_preamble.Clear();
            }

            if ( m_outputsDataSlot_all1 != null )
            {
                m_outputsDataSlot_all1.Clear();
            }

            if ( m_outputsDataSlot_all2 != null )
            {
                m_outputsDataSlot_all2.Clear();
            }

            if ( m_outputsDataSlotMCE_pilot != null )
            {
                m_outputsDataSlotMCE_pilot.Clear();
            }

            if ( m_outputsDataSlotMCE_MAC != null )
            {
                m_outputsDataSlotMCE_MAC.Clear();
            }

            if ( m_outputsDataSlotMCE_data != null )
            {
                m_outputsDataSlotMCE_data.Clear();
            }

            if ( m_outputsDataSlotMCE_preamble != null )
            {
                m_outputsDataSlotMCE_preamble.Clear();
            }
        }

        /// <summary>
        /// Clear output data in Bebop to Host
        /// </summary>
        public void ResetBebopInterface()
        {
            // Clear and add elements
            ClearBebopInterface();

            // Must come after the clear: the Construct* helpers use Hashtable.Add, which throws
            // ArgumentException on any key that is still present.
            AddElementsOutputData();
        }

        /// <summary>
        /// Construct Vars in FwdDemodBebopHandlerBase
        /// </summary>
        protected override void ConstructVariables()
        {
            // Every key read through m_Variables elsewhere in this class is registered here, and
            // the stored value types matter. Later code unboxes activeIDPowerThresholdInDB and
            // RhoIdleSlotThreshold as float; evmSlotIndex, EVDODownSubtype, ModFormatType and
            // modFormatIDMode as int; and the switches as bool. A value of another type written
            // later would make those casts throw.
            m_Variables.Add( "MeasSlotTypeActive", MeasSlotType.ACTIVE );
            m_Variables.Add( "totalNumSlots", 1 );
            // Idle threshold for the slot type examiner. It is read only on slot 0 with examiner
            // initialization, and ResetTracesAndScalarResults does not restore it.
            m_Variables.Add("RhoIdleSlotThreshold", -7.0f);
            m_Variables.Add( "OverallOnOff", true );
            m_Variables.Add( "disableFilterDelayTruncation", true);
            // samplingFrequency is stored as a double and signalChipRate as a float.
            // SetCdeParameterForBebop copies both into the CDE table exactly as stored.
            m_Variables.Add( "samplingFrequency", 7.50E6 );
            m_Variables.Add( "signalChipRate", 1.2288E6f );
            m_Variables.Add( "timingEstimationNumChipsScalingFactor", 1 );
            m_Variables.Add( "syncFreqCompensationMode", "SlotBase" );
            m_Variables.Add( "spectralInversion", true );
            m_Variables.Add( "useMultiChannelEstimator", false );
            m_Variables.Add( "enableMultiChannelTimingCompensation", false );
            m_Variables.Add( "evmIncludingIQOffset", true );
            m_Variables.Add( "burstSelection", "Pilot" );
            m_Variables.Add( "modFormatIDMode", 0 );
            m_Variables.Add( "pnOffset", 0 );
            m_Variables.Add( "EVDOPreambleLength", 0 );
            m_Variables.Add( "EVDOPreambleAutoDetect", false);
            m_Variables.Add( "PreambleInclude", true );
            m_Variables.Add( "EVDODownSubtype", 0 );
            m_Variables.Add( "maximumCodeLevel", 6 );
            m_Variables.Add( "ActiveAutoMan", true );
            m_Variables.Add( "activeIDPowerThresholdInDB", 0.0f );
            m_Variables.Add( "activeIDThresholdSettingMode", true );
            m_Variables.Add( "useMultiCarrierFilter", false );
            m_Variables.Add( "alpha", 0.15f );
            m_Variables.Add( "analysisMode", 1);
            m_Variables.Add( "desiredSlotIndex", 0 );
            m_Variables.Add( "evmSlotIndex", 0);
            m_Variables.Add( "halfslotFlag", 0);
            m_Variables.Add( "ModFormatType", 0 );
            // Data must later hold an ArraySegmentEx<float> of captured IQ samples. While it is
            // null, SetInputData records error 10006.
            m_Variables.Add( "Data", null );
            // Count of complex samples. SetInputData doubles it to get the number of floats handed
            // to the engine.
            m_Variables.Add( "AcquisitionPoints", 0 );
            m_Variables.Add("Bebop Error ID", 0);

            // The slot traces are built before being published, so the registered object already
            // holds its sixteen entries.
            ConstructSlotTraces();
            this.Variables.Add("Bebop Result Traces by Slot", m_TracesSlot);
        }

        private void ConstructSlotTraces()
        {
            // Indices 0 to 15. DestructSlotTraces walks the same range and casts each entry to
            // Variables, so the two loop bounds must stay equal.
            for (int i = 0; i < 16; ++i)
            {
                m_TracesSlot[i] = new Variables();
                AddTraceElements((Variables)m_TracesSlot[i]);
            }
        }

        private void ConstructHashtableForBebopResults()
        {
            // Fills the eleven result tables before registering them, so Variables receives tables
            // that already carry every key.
            ConstructResults();

            this.Variables.Add("Pilot Results", m_PilotResults);
            this.Variables.Add("Mac Results", m_MacResults);
            this.Variables.Add("Data wop Results", m_DataWopResults);
            this.Variables.Add("Data wp Results", m_DataWpResults);
            this.Variables.Add("Preamble Results", m_PreambleResults);
            this.Variables.Add("Overall1 Results", m_Overall1Results);
            this.Variables.Add("Overall2 Results", m_Overall2Results);
            this.Variables.Add("MCE Pilot Results", m_McePilotResults);
            this.Variables.Add("MCE Mac Results", m_MceMacResults);
            this.Variables.Add("MCE Data Results", m_MceDataResults);
            this.Variables.Add("MCE Preamble Results", m_McePreambleResults);
        }

        private void DestructSlotTraces()
        {
            // Clears each table's contents but keeps the sixteen Variables objects in place.
            for (int i = 0; i < 16; ++i)
            {
                ((Variables)m_TracesSlot[i]).Clear();
            }
        }

        private void ConstructResults()
        {
            // Each Add*Elements helper clears its table first. This can therefore run again over
            // filled tables, as PrepareResources does after ReleaseResources.
            AddPilotResultsElements(m_PilotResults);
            AddMacResultsElements(m_MacResults);
            AddDataWopResultsElements(m_DataWopResults);
            AddDataWpResultsElements(m_DataWpResults);
            AddPreambleResultsElements(m_PreambleResults);
            // The two overall tables share one layout, and so do the four MCE tables.
            AddOverallResultsElements(m_Overall1Results);
            AddOverallResultsElements(m_Overall2Results);
            AddMceResultsElements(m_McePilotResults);
            AddMceResultsElements(m_MceMacResults);
            AddMceResultsElements(m_MceDataResults);
            AddMceResultsElements(m_McePreambleResults);
        }

        private void DestructResults()
        {
            // Empties the tables in place, so the objects registered in Variables stay the same.
            // ConstructResults refills them.
            m_PilotResults.Clear();
            m_MacResults.Clear();
            m_DataWopResults.Clear();
            m_DataWpResults.Clear();
            m_PreambleResults.Clear();
            m_Overall1Results.Clear();
            m_Overall2Results.Clear();
            m_McePilotResults.Clear();
            m_MceMacResults.Clear();
            m_MceDataResults.Clear();
            m_McePreambleResults.Clear();
        }

        /// <summary>
        /// Add trace elements in Vars. 
        /// </summary>
        public void AddTraceElements(Variables traceVariables)
        {
            // Clearing first lets this rebuild a table that already holds these keys, where Add
            // would otherwise throw.
            traceVariables.Clear();

            // vector types
            float[] newF = new float[0];
            // Every vector key below receives the same zero-length array instance, so each value
            // must be replaced, never resized in place.
            traceVariables.Add("firstPcgIndex", 0);
            traceVariables.Add("globalPeakEVM", 0.0);
            traceVariables.Add("globalRmsEVM", 0.0);
            traceVariables.Add("globalRmsMagnitudeError", 0.0);
            traceVariables.Add("globalRmsPhaseError", 0.0);
            traceVariables.Add("globalIQOffset", 0.0);
            traceVariables.Add("globalRmsFrequencyError", 0.0);
            traceVariables.Add("globalRhoNumerator", 0.0);
            traceVariables.Add("globalRhoDenominator", 0.0);
            traceVariables.Add("numActiveChannels", 0);
            traceVariables.Add("timeOffset", 0.0);
            traceVariables.Add("totalPowerInThisSlotInDBm", 0.0f);

            traceVariables.Add("activeChannelListV", newF);
            traceVariables.Add("activeChannelThetaV", newF);
            traceVariables.Add("activeChannelTauV", newF);
            traceVariables.Add("cdeDenominatorV", newF);
            traceVariables.Add("globalMagnitudeErrorV", newF);
            traceVariables.Add("globalPhaseErrorV", newF);
            traceVariables.Add("globalDecisionPointV", newF);
            traceVariables.Add("globalEVMV", newF);
            traceVariables.Add("globalDescrambledDecisionPointV", newF);
            traceVariables.Add("unnormalizedCDPV", newF);
            traceVariables.Add("unnormalizedCDEV", newF);
        }

        /// <summary>
        /// Add element to Hashtable in pilot. 
        /// </summary>
        /// <remarks>Used for table consturction</remarks>
        public void AddPilotResultsElements(System.Collections.Hashtable traceVariables)
        {
            // Clearing first lets a repeated call rebuild the table instead of failing on
            // duplicate keys.
            traceVariables.Clear();

            // vector types
            float[] newF = new float[1];

            // Wraps the one-element array in an ArrayManager and carves a one-element segment from
            // it. This gives descrambledChipV a segment-typed placeholder, which
            // RestoreTracesCaptureThrough later overwrites for slot 0.
            ArrayManager<float> fManager = new ArrayManager<float>(newF);
            ArraySegmentEx<float> initArraySegF = new ArraySegmentEx<float>();
            fManager.AllocSegment(initArraySegF, newF.Length);

            traceVariables.Add("firstPcgIndex", 0);

            traceVariables.Add("globalPeakEVM", 0.0);
            traceVariables.Add("globalRmsEVM", 0.0);
            traceVariables.Add("globalRmsMagnitudeError", 0.0);
            traceVariables.Add("globalRmsPhaseError", 0.0);
            traceVariables.Add("globalIQOffset", 0.0);
            traceVariables.Add("globalRmsFrequencyError", 0.0);
            traceVariables.Add("globalRhoNumerator", 0.0);
            traceVariables.Add("globalRhoDenominator", 0.0);
            traceVariables.Add("numActiveChannels", 0);
            traceVariables.Add("timeOffset", 0.0);
            traceVariables.Add("totalPowerInThisSlotInDBm", 0.0f);

            // One shared one-element array serves every vector key. TransferPilotResults later
            // replaces each value with the engine's data instead of writing into this array, so
            // the sharing does no harm.
            traceVariables.Add("activeChannelListV", newF);
            traceVariables.Add("activeChannelThetaV", newF);
            traceVariables.Add("activeChannelTauV", newF);
            traceVariables.Add("cdeDenominatorV", newF);
            traceVariables.Add("globalMagnitudeErrorV", newF);
            traceVariables.Add("globalPhaseErrorV", newF);
            traceVariables.Add("globalDecisionPointV", newF);
            traceVariables.Add("globalEVMV", newF);
            traceVariables.Add("globalDescrambledDecisionPointV", newF);
            traceVariables.Add("unnormalizedCDPV", newF);
            traceVariables.Add("unnormalizedCDEV", newF);

            traceVariables.Add("descrambledChipV", initArraySegF);
        }

        /// <summary>
        /// Add element to Hashtable in mac. 
        /// </summary>
        /// <remarks>Used for table consturction</remarks>
        public void AddMacResultsElements(System.Collections.Hashtable traceVariables)
        {
            traceVariables.Clear();

            // vector types
            float[] newF = new float[1];

            // Same keys as the pilot table, minus firstPcgIndex and descrambledChipV.
            traceVariables.Add("globalPeakEVM", 0.0);
            traceVariables.Add("globalRmsEVM", 0.0);
            traceVariables.Add("globalRmsMagnitudeError", 0.0);
            traceVariables.Add("globalRmsPhaseError", 0.0);
            traceVariables.Add("globalIQOffset", 0.0);
            traceVariables.Add("globalRmsFrequencyError", 0.0);
            traceVariables.Add("globalRhoNumerator", 0.0);
            traceVariables.Add("globalRhoDenominator", 0.0);
            traceVariables.Add("numActiveChannels", 0);
            traceVariables.Add("timeOffset", 0.0);
            traceVariables.Add("totalPowerInThisSlotInDBm", 0.0f);

            traceVariables.Add("activeChannelListV", newF);
            traceVariables.Add("activeChannelThetaV", newF);
            traceVariables.Add("activeChannelTauV", newF);
            traceVariables.Add("cdeDenominatorV", newF);
            traceVariables.Add("globalMagnitudeErrorV", newF);
            traceVariables.Add("globalPhaseErrorV", newF);
            traceVariables.Add("globalDecisionPointV", newF);
            traceVariables.Add("globalEVMV", newF);
            traceVariables.Add("globalDescrambledDecisionPointV", newF);
            traceVariables.Add("unnormalizedCDPV", newF);
            traceVariables.Add("unnormalizedCDEV", newF);
        }

        /// <summary>
        /// Add element to Hashtable in data without preamble. 
        /// </summary>
        /// <remarks>Used for table consturction</remarks>
        public void AddDataWopResultsElements(System.Collections.Hashtable traceVariables)
        {
            traceVariables.Clear();

            // vector types
            float[] newF = new float[1];
            // modFormatListV gets an int placeholder because it is the only integer vector among
            // these results.
            int[] newI = new int[1];

            traceVariables.Add("globalPeakEVM", 0.0);
            traceVariables.Add("globalRmsEVM", 0.0);
            traceVariables.Add("globalRmsMagnitudeError", 0.0);
            traceVariables.Add("globalRmsPhaseError", 0.0);
            traceVariables.Add("globalIQOffset", 0.0);
            traceVariables.Add("globalRmsFrequencyError", 0.0);
            traceVariables.Add("globalRhoNumerator", 0.0);
            traceVariables.Add("globalRhoDenominator", 0.0);
            traceVariables.Add("numActiveChannels", 0);
            traceVariables.Add("timeOffset", 0.0);
            traceVariables.Add("totalPowerInThisSlotInDBm", 0.0f);

            traceVariables.Add("activeChannelListV", newF);
            traceVariables.Add("activeChannelThetaV", newF);
            traceVariables.Add("activeChannelTauV", newF);
            traceVariables.Add("cdeDenominatorV", newF);
            traceVariables.Add("globalMagnitudeErrorV", newF);
            traceVariables.Add("globalPhaseErrorV", newF);
            traceVariables.Add("globalDecisionPointV", newF);
            traceVariables.Add("globalEVMV", newF);
            traceVariables.Add("globalDescrambledDecisionPointV", newF);
            traceVariables.Add("unnormalizedCDPV", newF);
            traceVariables.Add("unnormalizedCDEV", newF);

            // The preamble findings live in the data-without-preamble table because GoData reads
            // them from the matching output table of the data pass.
            traceVariables.Add("EVDOPreambleLengthFound", 0);
            traceVariables.Add("EVDOPreambleIndexFound", 0);
            traceVariables.Add("modFormatListV", newI);

        }

        /// <summary>
        /// Add element to Hashtable in data with preamble. 
        /// </summary>
        /// <remarks>Used for table consturction</remarks>
        public void AddDataWpResultsElements(System.Collections.Hashtable traceVariables)
        {
            traceVariables.Clear();

            // vector types
            float[] newF = new float[1];

            // Smaller layout with no power, channel list or code-domain vectors; it mirrors
            // ConstructDataWpOutputDataSlot.
            traceVariables.Add("globalPeakEVM", 0.0);
            traceVariables.Add("globalRmsEVM", 0.0);
            traceVariables.Add("globalRmsMagnitudeError", 0.0);
            traceVariables.Add("globalRmsPhaseError", 0.0);
            traceVariables.Add("globalIQOffset", 0.0);
            traceVariables.Add("globalRmsFrequencyError", 0.0);
            traceVariables.Add("globalRhoNumerator", 0.0);
            traceVariables.Add("globalRhoDenominator", 0.0);
            traceVariables.Add("numActiveChannels", 0);
            traceVariables.Add("timeOffset", 0.0);

            traceVariables.Add("globalMagnitudeErrorV", newF);
            traceVariables.Add("globalPhaseErrorV", newF);
            traceVariables.Add("globalDecisionPointV", newF);
            traceVariables.Add("globalEVMV", newF);
            traceVariables.Add("globalDescrambledDecisionPointV", newF);
        }

        /// <summary>
        /// Add element to Hashtable in preamble. 
        /// </summary>
        /// <remarks>Used for table consturction</remarks>
        public void AddPreambleResultsElements(System.Collections.Hashtable traceVariables)
        {
            traceVariables.Clear();

            // vector types
            float[] newF = new float[1];

            traceVariables.Add("globalPeakEVM", 0.0);
            traceVariables.Add("globalRmsEVM", 0.0);
            traceVariables.Add("globalRmsMagnitudeError", 0.0);
            traceVariables.Add("globalRmsPhaseError", 0.0);
            traceVariables.Add("globalIQOffset", 0.0);
            traceVariables.Add("globalRmsFrequencyError", 0.0);
            traceVariables.Add("globalRhoNumerator", 0.0);
            traceVariables.Add("globalRhoDenominator", 0.0);
            traceVariables.Add("numActiveChannels", 0);
            traceVariables.Add("timeOffset", 0.0);
            traceVariables.Add("totalPowerInThisSlotInDBm", 0.0f);

            traceVariables.Add("activeChannelListV", newF);
            traceVariables.Add("activeChannelThetaV", newF);
            traceVariables.Add("activeChannelTauV", newF);
            traceVariables.Add("cdeDenominatorV", newF);
            traceVariables.Add("globalMagnitudeErrorV", newF);
            traceVariables.Add("globalPhaseErrorV", newF);
            traceVariables.Add("globalDecisionPointV", newF);
            traceVariables.Add("globalEVMV", newF);
            traceVariables.Add("globalDescrambledDecisionPointV", newF);
            traceVariables.Add("unnormalizedCDPV", newF);
            traceVariables.Add("unnormalizedCDEV", newF);
        }

        /// <summary>
        /// Add element to Hashtable in overall. 
        /// </summary>
        /// <remarks>Used for table consturction</remarks>
        public void AddOverallResultsElements(System.Collections.Hashtable traceVariables)
        {
            traceVariables.Clear();

            // vector types
            float[] newF = new float[1];

            // totalPowerInThisSlotInDBm is a double here, while the pilot, MAC, data and preamble
            // tables hold a float.
            traceVariables.Add("totalPowerInThisSlotInDBm", 0.0);
            traceVariables.Add("globalPeakEVM", 0.0);
            traceVariables.Add("globalRmsEVM", 0.0);
            traceVariables.Add("globalRmsMagnitudeError", 0.0);
            traceVariables.Add("globalRmsPhaseError", 0.0);
            traceVariables.Add("globalIQOffset", 0.0);
            traceVariables.Add("globalRmsFrequencyError", 0.0);
            traceVariables.Add("globalRhoNumerator", 0.0);
            traceVariables.Add("globalRhoDenominator", 0.0);
            traceVariables.Add("timeOffset", 0.0);

            traceVariables.Add("globalMagnitudeErrorV", newF);
            traceVariables.Add("globalPhaseErrorV", newF);
            traceVariables.Add("globalDecisionPointV", newF);
            // globalEVMV starts as an empty segment. MakeUpOverall1Traces and MakeUpOverall2Traces
            // replace all five vector entries with their padded buffers.
            traceVariables.Add("globalEVMV", new ArraySegmentEx<float>());
            traceVariables.Add("globalDescrambledDecisionPointV", newF);
        }

        /// <summary>
        /// Add element to Hashtable in Mce Each. 
        /// </summary>
        /// <remarks>Used for table consturction</remarks>
        public void AddMceResultsElements(System.Collections.Hashtable traceVariables)
        {
            traceVariables.Clear();

            // vector types
            float[] newF = new float[1];

            // MCE tables carry only the per-channel theta and tau vectors.
            traceVariables.Add("activeChannelThetaV", newF);
            traceVariables.Add("activeChannelTauV", newF);
        }

        private void CreateOutputDataTable()
        {
            // Allocates only the missing tables and leaves existing contents alone.
            if ( m_outputsDataSlot_pilot == null )
            {
                m_outputsDataSlot_pilot = new System.Collections.Hashtable();
            }

            if ( m_outputsDataSlot_MAC == null )
            {
                m_outputsDataSlot_MAC = new System.Collections.Hashtable();
            }

            if ( m_outputsDataSlot_data_wop == null )
            {
                m_outputsDataSlot_data_wop = new System.Collections.Hashtable();
            }

            if ( m_outputsDataSlot_data_wp == null )
            {
                m_outputsDataSlot_data_wp = new System.Collections.Hashtable();
            }

            if ( m_outputsDataSlot_preamble == null )
            {
                m_outputsDataSlot_preamble = new System.Collections.Hashtable();
            }

            if ( m_outputsDataSlot_all1 == null )
            {
                m_outputsDataSlot_all1 = new System.Collections.Hashtable();
            }

            if ( m_outputsDataSlot_all2 == null )
            {
                m_outputsDataSlot_all2 = new System.Collections.Hashtable();
            }

            if ( m_outputsDataSlotMCE_pilot == null )
            {
                m_outputsDataSlotMCE_pilot = new System.Collections.Hashtable();
            }

            if ( m_outputsDataSlotMCE_MAC == null )
            {
                m_outputsDataSlotMCE_MAC = new System.Collections.Hashtable();
            }

            if ( m_outputsDataSlotMCE_data == null )
            {
                m_outputsDataSlotMCE_data = new System.Collections.Hashtable();
            }

            if ( m_outputsDataSlotMCE_preamble== null )
            {
                m_outputsDataSlotMCE_preamble = new System.Collections.Hashtable();
            }

            // Forces the next CalcGos to classify the slot afresh instead of reusing a cached
            // type.
            m_thisSlotType = SlotExaminedType.SLOT_TYPE_NOT_EXAMINED;
        }

        private void AddElementsOutputData()
        {
            // These null checks repeat CreateOutputDataTable so this method can run on its own.
            // The Construct* calls below then Add keys and throw if a table still holds them.
            if ( m_outputsDataSlot_pilot == null )
            {
                m_outputsDataSlot_pilot = new System.Collections.Hashtable();
            }

            if ( m_outputsDataSlot_MAC == null )
            {
                m_outputsDataSlot_MAC = new System.Collections.Hashtable();
            }

            if ( m_outputsDataSlot_data_wop == null )
            {
                m_outputsDataSlot_data_wop = new System.Collections.Hashtable();
            }

            if ( m_outputsDataSlot_data_wp == null )
            {
                m_outputsDataSlot_data_wp = new System.Collections.Hashtable();
            }

            if ( m_outputsDataSlot_preamble == null )
            {
                m_outputsDataSlot_preamble = new System.Collections.Hashtable();
            }

            if ( m_outputsDataSlot_all1 == null )
            {
                m_outputsDataSlot_all1 = new System.Collections.Hashtable();
            }

            if ( m_outputsDataSlot_all2 == null )
            {
                m_outputsDataSlot_all2 = new System.Collections.Hashtable();
            }

            if ( m_outputsDataSlotMCE_pilot == null )
            {
                m_outputsDataSlotMCE_pilot = new System.Collections.Hashtable();
            }

            if ( m_outputsDataSlotMCE_MAC == null )
            {
                m_outputsDataSlotMCE_MAC = new System.Collections.Hashtable();
            }

            if ( m_outputsDataSlotMCE_data == null )
            {
                m_outputsDataSlotMCE_data = new System.Collections.Hashtable();
            }

            if ( m_outputsDataSlotMCE_preamble == null )
            {
                m_outputsDataSlotMCE_preamble = new System.Collections.Hashtable();
            }

            // true adds firstPcgIndex and descrambledChipV; RestoreTracesCaptureThrough depends on
            // the latter being present.
            ConstructPilotOutputDataSlot( m_outputsDataSlot_pilot, true );
            ConstructMacOutputDataSlot( m_outputsDataSlot_MAC );

            ConstructDataWopOutputDataSlot( m_outputsDataSlot_data_wop );
            ConstructDataWpOutputDataSlot( m_outputsDataSlot_data_wp );

            ConstructPreambleOutputDataSlot( m_outputsDataSlot_preamble );

            // One overall layout serves both overall passes, and one MCE layout serves all four
            // MCE passes.
            ConstructOverallOutputDataSlot( m_outputsDataSlot_all1 );
            ConstructOverallOutputDataSlot( m_outputsDataSlot_all2 );

            ConstructMCEOutputDataSlot( m_outputsDataSlotMCE_pilot );
            ConstructMCEOutputDataSlot( m_outputsDataSlotMCE_MAC );
            ConstructMCEOutputDataSlot( m_outputsDataSlotMCE_data );
            ConstructMCEOutputDataSlot( m_outputsDataSlotMCE_preamble );

            // Resets the cached slot type, as CreateOutputDataTable does.
            m_thisSlotType = SlotExaminedType.SLOT_TYPE_NOT_EXAMINED;
        }

        /// <summary>
        /// Construct Pilot Non MCE Output Data which will be sent from Bebop to Host. 
        /// </summary>
        /// <remarks>Used for output table consturction</remarks>
        private void ConstructPilotOutputDataSlot(System.Collections.Hashtable outputData, bool isCaptureLengthTraceRequired)
        {
            // Scalars are seeded with the types the later unboxing expects. numActiveChannels, for
            // example, must stay an int because GoPilot reads it with an (int) cast.
            outputData.Add("globalPeakEVM", 0.0);
            outputData.Add("globalRmsEVM", 0.0);
            outputData.Add("globalRmsMagnitudeError", 0.0);
            outputData.Add("globalRmsPhaseError", 0.0);
            outputData.Add("globalIQOffset", 0.0);
            outputData.Add("globalRmsFrequencyError", 0.0);
            outputData.Add("globalRhoNumerator", 0.0);
            outputData.Add("globalRhoDenominator", 0.0);
            outputData.Add("numActiveChannels", 0);
            outputData.Add("timeOffset", 0.0);
            outputData.Add("totalPowerInThisSlotInDBm", 0.0f);

            // Vector keys get empty ManagedVector wrappers for getOutputData to fill.
            outputData.Add("activeChannelListV", new ManagedVector());
            outputData.Add("activeChannelTauV", new ManagedVector());
            outputData.Add("activeChannelThetaV", new ManagedVector());
            outputData.Add("cdeDenominatorV", new ManagedVector());
            outputData.Add("globalMagnitudeErrorV", new ManagedVector());
            outputData.Add("globalPhaseErrorV", new ManagedVector());
            outputData.Add("globalDecisionPointV", new ManagedVector());
            outputData.Add("globalEVMV", new ManagedVector());
            outputData.Add("globalDescrambledDecisionPointV", new ManagedVector());
            outputData.Add("unnormalizedCDEV", new ManagedVector());
            outputData.Add("unnormalizedCDPV", new ManagedVector());

            // scrambledChipV wraps m_ScrambledChipV, whose storage is reserved in
            // OnAllocateArraySegments. On slot 0, NextBopGoSlot reads this Data back as
            // ArraySegmentEx<float> to feed the slot type examiner.
            var scrambledChipVec = new ManagedVector() { Data = m_ScrambledChipV };
            outputData.Add("scrambledChipV", scrambledChipVec);

            // descrambledChipV wraps m_DescrambledChipV. TransferPilotResults skips this key, so
            // only RestoreTracesCaptureThrough publishes it, and only for slot 0.
            if (isCaptureLengthTraceRequired)
            {
                outputData.Add("firstPcgIndex", 0);

                var descrambledChipVec = new ManagedVector() { Data = m_DescrambledChipV };
                outputData.Add("descrambledChipV", descrambledChipVec);
            }
        }

        /// <summary>
        /// Construct Mac Non MCE Output Data which will be sent from Bebop to Host. 
        /// </summary>
        /// <remarks>Used for output table consturction</remarks>
        private void ConstructMacOutputDataSlot(System.Collections.Hashtable outputData)
        {
            outputData.Add("globalPeakEVM", 0.0);
            outputData.Add("globalRmsEVM", 0.0);
            outputData.Add("globalRmsMagnitudeError", 0.0);
            outputData.Add("globalRmsPhaseError", 0.0);
            outputData.Add("globalIQOffset", 0.0);
            outputData.Add("globalRmsFrequencyError", 0.0);
            outputData.Add("globalRhoNumerator", 0.0);
            outputData.Add("globalRhoDenominator", 0.0);
            // GoMac reads numActiveChannels with an int cast and uses it to decide whether the MAC
            // MCE pass runs.
            outputData.Add("numActiveChannels", 0);
            outputData.Add("timeOffset", 0.0);
            outputData.Add("totalPowerInThisSlotInDBm", 0.0f);

            outputData.Add("activeChannelListV", new ManagedVector());
            outputData.Add("activeChannelTauV", new ManagedVector());
            outputData.Add("activeChannelThetaV", new ManagedVector());
            outputData.Add("cdeDenominatorV", new ManagedVector());
            outputData.Add("globalMagnitudeErrorV", new ManagedVector());
            outputData.Add("globalPhaseErrorV", new ManagedVector());
            outputData.Add("globalDecisionPointV", new ManagedVector());
            outputData.Add("globalEVMV", new ManagedVector());
            outputData.Add("globalDescrambledDecisionPointV", new ManagedVector());
            outputData.Add("unnormalizedCDEV", new ManagedVector());
            outputData.Add("unnormalizedCDPV", new ManagedVector());
        }

        /// <summary>
        /// Construct DataWop Non MCE Output Data which will be sent from Bebop to Host. 
        /// </summary>
        /// <remarks>Used for output table consturction</remarks>
        private void ConstructDataWopOutputDataSlot(System.Collections.Hashtable outputData)
        {
            outputData.Add("globalPeakEVM", 0.0);
            outputData.Add("globalRmsEVM", 0.0);
            outputData.Add("globalRmsMagnitudeError", 0.0);
            outputData.Add("globalRmsPhaseError", 0.0);
            outputData.Add("globalIQOffset", 0.0);
            outputData.Add("globalRmsFrequencyError", 0.0);
            outputData.Add("globalRhoNumerator", 0.0);
            outputData.Add("globalRhoDenominator", 0.0);
            // GoData unboxes numActiveChannels, EVDOPreambleIndexFound and EVDOPreambleLengthFound
            // as int; the last two decide whether a preamble pass follows.
            outputData.Add("numActiveChannels", 0);
            outputData.Add("timeOffset", 0.0);
            outputData.Add("totalPowerInThisSlotInDBm", 0.0f);

            outputData.Add("activeChannelListV", new ManagedVector());
            outputData.Add("activeChannelTauV", new ManagedVector());
            outputData.Add("activeChannelThetaV", new ManagedVector());
            outputData.Add("cdeDenominatorV", new ManagedVector());
            outputData.Add("globalMagnitudeErrorV", new ManagedVector());
            outputData.Add("globalPhaseErrorV", new ManagedVector());
            outputData.Add("globalDecisionPointV", new ManagedVector());
            outputData.Add("globalEVMV", new ManagedVector());
            outputData.Add("globalDescrambledDecisionPointV", new ManagedVector());
            outputData.Add("unnormalizedCDEV", new ManagedVector());
            outputData.Add("unnormalizedCDPV", new ManagedVector());

            outputData.Add("EVDOPreambleIndexFound", 0);
            outputData.Add("EVDOPreambleLengthFound", 0);
            outputData.Add("modFormatListV", new ManagedVector());
        }

        /// <summary>
        /// Construct DataWp Non MCE Output Data which will be sent from Bebop to Host. 
        /// </summary>
        /// <remarks>Used for output table consturction</remarks>
        private void ConstructDataWpOutputDataSlot(System.Collections.Hashtable outputData)
        {
            // Filled by GoDataWithPreamble: scalars plus the five decision-point and error
            // vectors.
            outputData.Add("globalPeakEVM", 0.0);
            outputData.Add("globalRmsEVM", 0.0);
            outputData.Add("globalRmsMagnitudeError", 0.0);
            outputData.Add("globalRmsPhaseError", 0.0);
            outputData.Add("globalIQOffset", 0.0);
            outputData.Add("globalRmsFrequencyError", 0.0);
            outputData.Add("globalRhoNumerator", 0.0);
            outputData.Add("globalRhoDenominator", 0.0);
            outputData.Add("numActiveChannels", 0);
            outputData.Add("timeOffset", 0.0);

            outputData.Add("globalMagnitudeErrorV", new ManagedVector());
            outputData.Add("globalPhaseErrorV", new ManagedVector());
            outputData.Add("globalDecisionPointV", new ManagedVector());
            outputData.Add("globalEVMV", new ManagedVector());
            outputData.Add("globalDescrambledDecisionPointV", new ManagedVector());
        }

        /// <summary>
        /// Construct Preamble Non MCE Output Data which will be sent from Bebop to Host. 
        /// </summary>
        /// <remarks>Used for output table consturction</remarks>
        private void ConstructPreambleOutputDataSlot(System.Collections.Hashtable outputData)
        {
            outputData.Add("globalPeakEVM", 0.0);
            outputData.Add("globalRmsEVM", 0.0);
            outputData.Add("globalRmsMagnitudeError", 0.0);
            outputData.Add("globalRmsPhaseError", 0.0);
            outputData.Add("globalIQOffset", 0.0);
            outputData.Add("globalRmsFrequencyError", 0.0);
            outputData.Add("globalRhoNumerator", 0.0);
            outputData.Add("globalRhoDenominator", 0.0);
            // numActiveChannels here becomes numActiveChsPreamble, which gates the preamble MCE
            // pass.
            outputData.Add("numActiveChannels", 0);
            outputData.Add("timeOffset", 0.0);
            outputData.Add("totalPowerInThisSlotInDBm", 0.0f);

            outputData.Add("activeChannelListV", new ManagedVector());
            outputData.Add("activeChannelTauV", new ManagedVector());
            outputData.Add("activeChannelThetaV", new ManagedVector());
            outputData.Add("cdeDenominatorV", new ManagedVector());
            outputData.Add("globalMagnitudeErrorV", new ManagedVector());
            outputData.Add("globalPhaseErrorV", new ManagedVector());
            outputData.Add("globalDecisionPointV", new ManagedVector());
            outputData.Add("globalEVMV", new ManagedVector());
            outputData.Add("globalDescrambledDecisionPointV", new ManagedVector());
            outputData.Add("unnormalizedCDEV", new ManagedVector());
            outputData.Add("unnormalizedCDPV", new ManagedVector());
        }

        /// <summary>
        /// Construct Overall Non MCE Output Data which will be sent from Bebop to Host. 
        /// </summary>
        /// <remarks>Used for output table consturction</remarks>
        private void ConstructOverallOutputDataSlot(System.Collections.Hashtable outputData)
        {
            // MakeUpOverall1Traces and MakeUpOverall2Traces cast each of the five vector wrappers'
            // Data to float[], so getOutputData must leave float arrays there.
            outputData.Add("totalPowerInThisSlotInDBm", 0.0);
            outputData.Add("globalPeakEVM", 0.0);
            outputData.Add("globalRmsEVM", 0.0);
            outputData.Add("globalRmsMagnitudeError", 0.0);
            outputData.Add("globalRmsPhaseError", 0.0);
            outputData.Add("globalIQOffset", 0.0);
            outputData.Add("globalRmsFrequencyError", 0.0);
            outputData.Add("globalRhoNumerator", 0.0);
            outputData.Add("globalRhoDenominator", 0.0);
            outputData.Add("timeOffset", 0.0);

            outputData.Add("globalMagnitudeErrorV", new ManagedVector());
            outputData.Add("globalPhaseErrorV", new ManagedVector());
            outputData.Add("globalDecisionPointV", new ManagedVector());
            outputData.Add("globalEVMV", new ManagedVector());
            outputData.Add("globalDescrambledDecisionPointV", new ManagedVector());
        }

        /// <summary>
        /// Construct MCE Output Data which will be sent from Bebop to Host. 
        /// </summary>
        /// <remarks>Used for output table consturction</remarks>
        private void ConstructMCEOutputDataSlot(System.Collections.Hashtable outputData)
        {
            // Filled by the MCE passes with per-channel timing and phase vectors only.
            outputData.Add("activeChannelTauV", new ManagedVector());
            outputData.Add("activeChannelThetaV", new ManagedVector());
        }

        public override bool Enabled
        {
            // Enabling resets the error and init state and rebuilds the tables; disabling releases
            // them. The work runs under m_lock so it cannot interleave with Setup or the locked
            // reads of engine output.
            set
            {
                // protect during enable
                lock (m_lock)
                {
                    // A handler made with a server takes its interface on enabling and hands it back on disabling.
                    base.Enabled = value;
                    if (value)
                    {
                        // initializing
                        m_NeedInit = true;
                        m_noError = true;
                        // PrepareResources dereferences BebopInterface without a null check, so
                        // the base setter must have made the interface available by this point.
                        PrepareResources();
                    }
                    else
                    {
                        // disabling
                        ReleaseResources();
                    }
                }

                // Assigned after the lock is released. Setup and Execute test this flag before
                // doing anything.
                m_Enabled = value;
            }

            get
            {
                return m_Enabled;
            }
        }
        #endregion

        #region Trance

        protected override void AbortTask()
        {
            // The flag is set first so a Go step that finishes its current go call sees it and
            // returns false. The worker thread is stopped only in asynchronous mode, and the
            // engine is asked to abort whenever an interface exists.
            m_aborted = true;
            if (! m_IsSyncMode)
            {
                m_thread.SafeAbort();
            }

            if (null != BebopInterface)
            {
                BebopInterface.abortMeas();
            }
        }

        public override void Initialize( IMac obj )
        {
            // Only writes a trace line; the working setup is Initialize(string).
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "Initialize", "BebopRhoCdma1xevHandler" );
        }

        public void Initialize(string mediatorName)
        {
            // Must run before any analysis: it creates the slot type examiner, registers the
            // result tables in Variables and seeds the output tables. The mediator name is kept in
            // m_radioLink so PrepareResources can set it again on each enable.
            m_radioLink = mediatorName;

            m_slotTypeExaminer = new EVDOFwdSlotTypeExaminer();

            ConstructHashtableForBebopResults();
            ClearBebopInterface();
            AddElementsOutputData();

            if (null != BebopInterface)
            {
                // A failed setMediator records error 10000 and leaves m_noError false until a
                // later call assigns it.
                m_noError = BebopInterface.setMediator(mediatorName);
                if (!m_noError)
                {
                    SetBebopErrorNum(10000);
                    int reportcode = BebopInterface.reportError();
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize fail", "BebopRhoCdma1xevHandler");
                }
            }

            // Set directly rather than through Enabled, so PrepareResources does not run here.
            m_Enabled = true;
        }

        /// <summary>
        /// Allocate Array Segments for each result / must be implemented
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected override void OnAllocateArraySegments( object sender, System.EventArgs args )
        {
            // call common base handler first
            base.OnAllocateArraySegments( sender, args );

            // traces
            AllocSegment(m_DescrambledChipV, 65536).Resize(0);
            // Both chip segments reserve 65536 floats, then are resized to zero so they start
            // empty with their storage already reserved.
            AllocSegment(m_ScrambledChipV, 65536).Resize(0);

            // this is allocating 2K * 3 which is sufficient 
            // for all trace capture sizes for cdma1xev
            AllocSegment(m_NewAll1EvmV, 2048).Resize(0);
            // The IQ buffers get twice the point count because each point is an I/Q pair: 2048
            // points need 4096 floats. MakeUpOverall1Traces and MakeUpOverall2Traces later grow
            // these buffers to exactly the sizes reserved here.
            AllocSegment(m_NewAll1MagErrV, 2048).Resize(0);
            AllocSegment(m_NewAll1PhaseErrV, 2048).Resize(0);
            AllocSegment(m_NewAll1MeasIqV, 4096).Resize(0);
            AllocSegment(m_NewAll1MeasIqV2, 4096).Resize(0);

            AllocSegment(m_NewAll2EvmV, 2048).Resize(0);
            AllocSegment(m_NewAll2MagErrV, 2048).Resize(0);
            AllocSegment(m_NewAll2PhaseErrV, 2048).Resize(0);
            AllocSegment(m_NewAll2MeasIqV, 4096).Resize(0);
            AllocSegment(m_NewAll2MeasIqV2, 4096).Resize(0);
        }

        /// <summary>
        /// Signal cleanup/destroy resources for CE Engine Only
        /// </summary>
        public override void ReleaseResources()
        {

            // Order: empty the chip traces, clear the per-slot and result tables, clear the
            // interface tables, restore variable defaults, then shrink the overall buffers.
            // PrepareResources refills the result and output tables on the next enable.
            m_DescrambledChipV.Resize(0);
            m_ScrambledChipV.Resize(0);

            DestructSlotTraces();

            DestructResults();

            ClearBebopInterface();

            // Restores host variables to their default values; RhoIdleSlotThreshold, OverallOnOff,
            // AcquisitionPoints and Bebop Error ID are not among the keys it touches.
            ResetTracesAndScalarResults();

            m_NewAll1EvmV.Resize(0);
            m_NewAll1MagErrV.Resize(0);
            m_NewAll1MeasIqV.Resize(0);
            m_NewAll1MeasIqV2.Resize(0);
            m_NewAll1PhaseErrV.Resize(0);

            m_NewAll2EvmV.Resize(0);
            m_NewAll2MagErrV.Resize(0);
            m_NewAll2MeasIqV.Resize(0);
            m_NewAll2MeasIqV2.Resize(0);
            m_NewAll2PhaseErrV.Resize(0);
        }

        /// <summary>
        /// Prepare resources for CE Engine Only
        /// </summary>
        public override void PrepareResources()
        {
            // Initialize data
            m_DescrambledChipV.Resize(0);
            m_ScrambledChipV.Resize(0);

            // The result tables are refilled first. Each Add*Elements helper clears its own table,
            // so this works after ReleaseResources as well as on a fresh handler.
            ConstructResults();

            // Clear and add elements
            ClearBebopInterface();

            // The clear above must come before this, because the Add calls would throw on leftover
            // keys.
            AddElementsOutputData();

            // Reuses the mediator name saved by Initialize(string); the status this call returns
            // is not recorded.
            BebopInterface.setMediator(m_radioLink);

            m_NewAll1EvmV.Resize(0);
            m_NewAll1MagErrV.Resize(0);
            m_NewAll1MeasIqV.Resize(0);
            m_NewAll1MeasIqV2.Resize(0);
            m_NewAll1PhaseErrV.Resize(0);

            m_NewAll2EvmV.Resize(0);
            m_NewAll2MagErrV.Resize(0);
            m_NewAll2MeasIqV.Resize(0);
            m_NewAll2MeasIqV2.Resize(0);
            m_NewAll2PhaseErrV.Resize(0);
        }

        /// <summary>
        /// Setup Callback
        /// </summary>
        public override void Setup()
        {
            // A disabled handler ignores Setup.
            if ( ! m_Enabled )
            {
                return;
            }

            // block changes to Host variables
            lock (m_lock)
            {
                // Run under m_lock so resetting the init, abort and error flags does not
                // interleave with the locked copying of host values into the CDE table.
                SetupTask();
            }
            // done changing
            m_aborted = false;
        }

        /// <summary>
        /// Execute Callback
        /// </summary>
        public override void Execute()
        {
            // A disabled handler ignores Execute. Otherwise this only signals the worker thread,
            // which runs the method registered under "Execute", and returns at once.
            if ( ! m_Enabled )
            {
                return;
            }

            // background thread
            m_thread.SignalEvent("Execute");

            // asynchronous mode - return and let operation go done
        }

        private void ResetTracesAndScalarResults()
        {
            // traces
            m_Variables["MeasSlotTypeActive"].Value = MeasSlotType.ACTIVE;
            // totalNumSlots is set here and again further down; both writes store 1.
            m_Variables["totalNumSlots"].Value = 1;

            // results                     
            m_Variables["disableFilterDelayTruncation"].Value = true;
            m_Variables["samplingFrequency"].Value = 7.50E6;
            m_Variables["signalChipRate"].Value = 1.2288E6f;
            m_Variables["timingEstimationNumChipsScalingFactor"].Value = 1;
            m_Variables["syncFreqCompensationMode"].Value = "SlotBase";
            m_Variables["spectralInversion"].Value = true;
            m_Variables["useMultiChannelEstimator"].Value = false;
            m_Variables["enableMultiChannelTimingCompensation"].Value = false;
            m_Variables["evmIncludingIQOffset"].Value = true;
            m_Variables["burstSelection"].Value = BurstType.Pilot;
            m_Variables["modFormatIDMode"].Value = 0;
            m_Variables["pnOffset"].Value = 0;
            m_Variables["EVDOPreambleLength"].Value = 0;
            m_Variables["EVDOPreambleAutoDetect"].Value = true;
            m_Variables["PreambleInclude"].Value = true;
            m_Variables["EVDODownSubtype"].Value = 0;
            m_Variables["maximumCodeLevel"].Value = 6;
            m_Variables["ActiveAutoMan"].Value = true;
            m_Variables["activeIDPowerThresholdInDB"].Value = 0.0f;
            m_Variables["activeIDThresholdSettingMode"].Value = true;
            m_Variables["useMultiCarrierFilter"].Value = false;
            m_Variables["totalNumSlots"].Value = 1;
            m_Variables["alpha"].Value = 0.15f;
            m_Variables["analysisMode"].Value = 1;
            m_Variables["desiredSlotIndex"].Value = 0;
            m_Variables["evmSlotIndex"].Value = 0;
            m_Variables["halfslotFlag"].Value = 0;
            m_Variables["ModFormatType"].Value = 0;
            m_Variables["Data"].Value = null;
        }

        /// <summary>
        /// Clears the error ID on every call, then does the expensive reload only when m_NeedInit
        /// is set. The reload fetches the hardware setup, fetches, edits and pushes the CDE
        /// parameters, and initializes the engine. After a run whose last go call succeeded,
        /// m_NeedInit is false and this returns early, so the engine keeps its previous setup.
        /// </summary>
        public void ApplyCompositeAnalysis()
        {
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "ApplyCompositeAnalysis", "BebopRhoCdma1xevHandler" );

            m_Variables["Bebop Error ID"].Value = 0;

            if ( !m_NeedInit )
            {
                return;
            }

            // Emptied first so getParameterData fills a table with no stale keys.
            m_parameterDataCde.Clear();

            m_noError = BebopInterface.getHWSetupData( m_hwSetupData, true );
            SetCdeParameterForBebop();

            // The engine is initialized only if nothing failed and no abort was requested. A
            // failed init records 10004 and leaves m_noError false, so SetInputData returns early
            // and sets m_NeedInit again.
            if ( !m_Aborted && m_noError )
            {
                // initializing
                m_noError = BebopInterface.init();
                if ( !m_noError )
                {
                    SetBebopErrorNum( 10004 );
                    int reportcode = BebopInterface.reportError();
                    Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "ApplyCompositeAnalysis", "BebopRhoCdma1xevHandler" );
                }
            }
        }

        private void SetCdeParameterForBebop()
        {
            // Fetch-modify-store: the engine's current parameter table is read into
            // m_parameterDataCde, the host-controlled keys are overwritten, and the whole table is
            // written back. The Mac, data and preamble setters add keys to this same table and
            // push it again, so they must always follow this call.
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "SetCDEParameterForBebop", "BebopRhoCdma1xevHandler" );

            m_noError = BebopInterface.getParameterData( m_parameterDataCde, true );
            if ( !m_noError )
            {
                SetBebopErrorNum( 10002 );
                int reportcode = BebopInterface.reportError();
                Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "SetCDEParameterForBebop Fail 1", "BebopRhoCdma1xevHandler" );
            }

            // An abort or a failed fetch skips the edit and push, leaving the engine's parameters
            // as they were.
            if ( !m_Aborted && m_noError )
            {
                // Locked while host values are copied, so a concurrent Setup cannot change the
                // flags partway through.
                lock (m_lock)
                {
                    // cde parameters update
                    m_parameterDataCde["samplingFrequency"] = m_Variables["samplingFrequency"].Value;
                    m_parameterDataCde["signalChipRate"] = m_Variables["signalChipRate"].Value;
                    m_parameterDataCde["spectralInversion"] = m_Variables["spectralInversion"].Value;
                    // Multi-channel estimation and the modulation format ID mode are forced off
                    // here. The MCE passes and SetCdeParameterForBebopDataSpecific then override
                    // these per pass.
                    m_parameterDataCde["useMultiChannelEstimator"] = false;
                    m_parameterDataCde["enableMultiChannelTimingCompensation"] = false;
                    m_parameterDataCde["evmIncludingIQOffset"] = m_Variables["evmIncludingIQOffset"].Value;
                    m_parameterDataCde["modFormatIDMode"] = 0;
                    m_parameterDataCde["pnOffset"] = m_Variables["pnOffset"].Value;
                    m_parameterDataCde["EVDOPreambleLength"] = m_Variables["EVDOPreambleLength"].Value;
                    m_parameterDataCde["EVDOPreambleAutoDetect"] = m_Variables["EVDOPreambleAutoDetect"].Value;
                    m_parameterDataCde["EVDODownSubtype"] = m_Variables["EVDODownSubtype"].Value;
                    bool doActiveIdThresholdSetting = (bool)m_Variables["activeIDThresholdSettingMode"].Value;
                    // activeIDMode is 0 when threshold setting mode is on and 2 otherwise. The
                    // data and preamble setters choose it again for their own passes.
                    if ( doActiveIdThresholdSetting )
                    {
                        m_parameterDataCde["activeIDMode"] = 0;
                    }
                    else
                    {
                        m_parameterDataCde["activeIDMode"] = 2;
                    }
                    m_parameterDataCde["activeIDPowerThresholdInDB"] = m_Variables["activeIDPowerThresholdInDB"].Value;
                    m_parameterDataCde["totalNumSlots"] = m_Variables["totalNumSlots"].Value;
                    m_parameterDataCde["alpha"] = m_Variables["alpha"].Value;
                    m_parameterDataCde["analysisMode"] = m_Variables["analysisMode"].Value;
                    m_parameterDataCde["desiredSlotIndex"] = m_Variables["desiredSlotIndex"].Value;

                    // An exception from setParameterData is logged and turned into m_noError =
                    // false instead of being propagated.
                    try
                    {
                        m_noError = BebopInterface.setParameterData( m_parameterDataCde );
                        if ( !m_noError )
                        {
                            SetBebopErrorNum( 10003 );
                            int reportcode = BebopInterface.reportError();
                            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "SetCDEParameterForBebop Fail 2", "BebopRhoCdma1xevHandler" );
                        }
                    }
                    catch ( System.Exception ee )
                    {
                        Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, ee.Message, "BebopRhoCdma1xevHandler" );
                        m_noError = false;
                    }
                }
            }
        }

        private void SetOruParameterForBebop()
        {
            // Same fetch-modify-store as the CDE setter, but only evmIncludingIQOffset changes.
            // NextBopGoSlot calls this right after switching the measurement to NEXTBOP_ORU.
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "SetORUParameterForBebop", "BebopRhoCdma1xevHandler" );

            m_noError = BebopInterface.getParameterData( m_parameterDataOru, true );
            if ( !m_noError )
            {
                SetBebopErrorNum( 10002 );
                int reportcode = BebopInterface.reportError();
                Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "SetORUParameterForBebop Fail 1", "BebopRhoCdma1xevHandler" );
            }

            // Skipped on abort or a failed fetch, leaving the engine's ORU parameters untouched.
            if ( !m_Aborted && m_noError )
            {
                lock (m_lock)
                {
                    // oru parameters update
                    m_parameterDataOru["evmIncludingIQOffset"] = m_Variables["evmIncludingIQOffset"].Value;

                    try
                    {
                        m_noError = BebopInterface.setParameterData( m_parameterDataOru );
                        if ( !m_noError )
                        {
                            SetBebopErrorNum( 10003 );
                            int reportcode = BebopInterface.reportError();
                            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "SetORUParameterForBebop Fail 2", "BebopRhoCdma1xevHandler" );
                        }
                    }
                    catch ( System.Exception ee )
                    {
                        Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, ee.Message, "BebopRhoCdma1xevHandler" );
                        m_noError = false;
                    }
                }
            }
        }

        /// <summary>
        ///  Apply parameters related to Mac Slots.
        /// </summary>
        private void SetCdeParameterForBebopMacSpecific()
        {
            // There is no fetch here: halfslotFlag is added to the table SetCdeParameterForBebop
            // just filled, and the table is pushed again. The two calls must therefore stay in
            // this order.
            m_parameterDataCde["halfslotFlag"] = m_Variables["halfslotFlag"].Value;

            try
            {
                m_noError = BebopInterface.setParameterData( m_parameterDataCde );
                if ( !m_noError )
                {
                    SetBebopErrorNum( 10003 );
                    int reportcode = BebopInterface.reportError();
                    Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "SetCDEParameterForBebop_MacSpecific Fail", "BebopRhoCdma1xevHandler" );
                }
            }
            catch ( System.Exception ee )
            {
                Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, ee.Message, "BebopRhoCdma1xevHandler" );
                m_noError = false;
            }
        }

        /// <summary>
        ///  Apply parameters related to Data Slots.
        /// </summary>
        private void SetCdeParameterForBebopDataSpecific()
        {
            // The code level range comes from EVDODownSubtype: below 2 gives levels 4 to 5, 2
            // gives 4 to 6, 3 gives 4 to 7, and any larger value keeps 4 to 5. The range sizes the
            // per-code vectors built by CreateDataSetupVector. The (int) unboxing requires the
            // variable to hold an int.
            int downSubtype = (int)m_Variables["EVDODownSubtype"].Value;
            int minCodeLevel = 4;
            int maxCodeLevel = 5;

            if ( downSubtype < 2 )
            {
                maxCodeLevel = 5;
            }
            else if ( downSubtype == 2 )
            {
                maxCodeLevel = 6;
            }
            else if ( downSubtype == 3 )
            {
                maxCodeLevel = 7;
            }

            // 2.0 Data Setup PreambleInclude ActiveAutoMan Modulation Scheme ID Mode findActiveChannelFromMacSlot
            int activeIDMode;
            float[] activeBV = new float[1];

            // ActiveAutoMan true means auto case.
            bool isActiveAuto = (bool)m_Variables["ActiveAutoMan"].Value;
            // Manual mode (ActiveAutoMan false) uses activeIDMode 9 and supplies an explicit
            // active flag vector with 1 in its first 16 entries. Auto mode picks 0 or 2 from the
            // threshold setting mode, as SetCdeParameterForBebop does.
            if ( ! isActiveAuto )
            {
                // No active ID.
                activeIDMode = 9;

                // ActiveData would be passed
                int codeNumForActiveUserEntry = 1;

                // With levels 4 to 5 the vector has 16 + 32 = 48 entries, and only the first 16
                // carry the value 1.
                CreateDataSetupVector( ref activeBV, codeNumForActiveUserEntry, minCodeLevel, maxCodeLevel );
                PutVectorIntoBebopVector( activeBV, "activeFlagUserEntryV" );
            }
            else
            {
                bool doActiveIdThresholdSetting = (bool)m_Variables["activeIDThresholdSettingMode"].Value;
                if ( doActiveIdThresholdSetting )
                {

                    activeIDMode = 0;
                }
                else
                {
                    activeIDMode = 2;
                }
            }

            m_parameterDataCde["activeIDMode"] = activeIDMode;
            // Unboxed as float, the type ConstructVariables stores; writing a double to this
            // variable would make the cast throw.
            m_parameterDataCde["activeIDPowerThresholdInDB"] = (float)m_Variables["activeIDPowerThresholdInDB"].Value;


            // Modulation format		
            int modFormatID = (int)m_Variables["ModFormatType"].Value;
            float[] modBV = new float[1];
            // The host's modFormatIDMode replaces the 0 written by SetCdeParameterForBebop.
            m_parameterDataCde["modFormatIDMode"] = (int)m_Variables["modFormatIDMode"].Value;

            // set it the modFormatIDUserEntryV to the setting per the user input on the GUI. if it is auto, still set it as
            // it is harmless.
            CreateDataSetupVector( ref modBV, modFormatID, minCodeLevel, maxCodeLevel );
            // Example: ModFormatType 3 with subtype 2 gives 16 + 32 + 64 = 112 entries, the first
            // 16 set to 3 and the rest to 0.
            PutVectorIntoBebopVector( modBV, "modFormatUserEntryV" );

            try
            {
                m_noError = BebopInterface.setParameterData( m_parameterDataCde );
                if ( !m_noError )
                {
                    SetBebopErrorNum( 10003 );
                    int reportcode = BebopInterface.reportError();
                    Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "SetCDEParameterForBebop_dataSpecific Fail", "BebopRhoCdma1xevHandler" );
                }
            }
            catch ( System.Exception ee )
            {
                Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, ee.Message, "BebopRhoCdma1xevHandler" );
                m_noError = false;
            }
        }

        private void SetBebopMeasCdeParamPreambleSpecific()
        {
            // activeIDMode is fixed at 2. The threshold is -10.0f when threshold setting mode is
            // on, otherwise the host's value. Like the other specific setters, this edits the
            // table SetCdeParameterForBebop left behind and pushes it.
            int activeIDMode = 2;
            float activeIDPowerThresholdInDB;
            bool doActiveIdThresholdSetting = (bool)m_Variables["activeIDThresholdSettingMode"].Value;
            if ( doActiveIdThresholdSetting )
            {
                activeIDPowerThresholdInDB = -10.0f;
            }
            else
            {
                activeIDPowerThresholdInDB = (float)m_Variables["activeIDPowerThresholdInDB"].Value;
            }

            m_parameterDataCde["activeIDMode"] = activeIDMode;
            m_parameterDataCde["activeIDPowerThresholdInDB"] = activeIDPowerThresholdInDB;
            m_noError = BebopInterface.setParameterData( m_parameterDataCde );

            try
            {
                m_noError = BebopInterface.setParameterData( m_parameterDataCde );
                if ( !m_noError )
                {
                    SetBebopErrorNum( 10003 );
                    int reportcode = BebopInterface.reportError();
                    Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "setBebopMeasCDEParam_preambleSpecific Fail", "BebopRhoCdma1xevHandler" );
                }
            }
            catch ( System.Exception ee )
            {
                Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, ee.Message, "BebopRhoCdma1xevHandler" );
                m_noError = false;
            }
        }

        private bool CreateDataSetupVector(ref float[] pBV, int modNum, int minCodeLevel, int maxCodeLevel)
        {
            // Sums 2 << (i - 1), which equals 2 to the power i, over the code levels: levels 4 to
            // 5 give 16 + 32 = 48 entries, and 4 to 7 give 240. If minCodeLevel exceeds
            // maxCodeLevel, nCodes stays 0 and the result is an empty array. Always returns true.
            int nCodes = 0;

            for ( int i = minCodeLevel; i <= maxCodeLevel; ++i )
            {
                nCodes += ( 2 << ( i - 1 ) );
            }

            // The ref parameter hands the new array back to the caller's variable. Both callers
            // pass a one-element array, so with 48 or more codes it is always replaced.
            if ( pBV == null || pBV.Length != nCodes )
            {
                pBV = new float[nCodes];
            }

            for ( int i = 0; i < nCodes; ++i )
            {
                // Only the first 16 entries take modNum whatever the total length; the remaining
                // entries are zeroed.
                if ( i < 16 )
                {
                    pBV[i] = modNum;
                }
                else
                {
                    pBV[i] = 0.0f;
                }
            }

            return true;
        }

        // The MCE analysis is done per slot. The input index 
        // has to go through loop and obtain one by one by user input since it is not time continuous.
        private void SetInputForBebop(int slotIndex, bool skipSync, bool skipEsti)
        {
            // Only the pilot pass sends false for both skip flags. MAC, data and preamble skip
            // both, and the MCE passes skip synchronization but redo parameter estimation.
            BebopInterface.setInputData( "evmSlotIndex", (int)slotIndex);
            BebopInterface.setInputData( "skipSynchronization", skipSync);
            BebopInterface.setInputData( "skipParameterEstimation", skipEsti);
        }

        public void ExecuteTask()
        {
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "BebopRhoCdma1xevHandler" );

            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "BebopRhoCdma1xevHandler" );
        }

        public void ExecuteDesiredSlotCompositeAnalysis()
        {
            // set up variables for analysis
            m_Variables["Bebop Error ID"].Value = 0;
            SetFalseToSlotMeasValidFlags();
            DesiredSlotAnalysis();
        }

        public void ExecuteTaskCompositeAnalysis()
        {
            // Full run order: analysis mode, engine setup when needed, input data, flag reset, one
            // slot, completion. SetInputData must follow ApplyCompositeAnalysis because it tests
            // the m_noError that setup leaves.
            SetAnalysisMode("CompositeAnalysis");
            ApplyCompositeAnalysis();
            SetInputData();
            SetFalseToSlotMeasValidFlags();
            CompositeAnalysis();
            OnCompleted();
        }

        public void ExecutePostCompositeAnalysis()
        {
            // Same sequence as ExecuteTaskCompositeAnalysis, but it neither sets the analysis mode
            // nor sends input data, so the engine works on what it already holds.
            ApplyCompositeAnalysis();
            SetFalseToSlotMeasValidFlags();
            CompositeAnalysis();
            OnCompleted();
        }

        public void SetInputData()
        {
            // skip if error
            if ( !m_noError )
            {
                Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "SetInputData find error", "BebopRhoCdma1xevHandler" );
                m_NeedInit = true;
                return;
            }

            // The as cast yields null for both a null value and a value of another type, and both
            // cases lead to error 10006.
            ArraySegmentEx<float> tmpData = m_Variables["Data"].Value as ArraySegmentEx<float>;

            if ( tmpData == null )
            {
                m_NeedInit = true;
                m_noError = false;
                SetBebopErrorNum( 10006 );
                return;
            }

            m_inputDataVector.Data = tmpData;
            m_inputDataVector.Type = "Complex";
            int nToCapture = (int)m_Variables["AcquisitionPoints"].Value;
            // Length counts floats, two per I/Q sample: AcquisitionPoints 4096 gives Length 8192.
            m_inputDataVector.Length = nToCapture * 2;

            m_noError = BebopInterface.setInputData( "variableSampledV", m_inputDataVector );

            if ( !m_noError )
            {
                SetBebopErrorNum( 10006 );
                int reportcode = BebopInterface.reportError();
                Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "SetInputData Fail", "BebopRhoCdma1xevHandler" );
            }
        }

        private void SetFalseToSlotMeasValidFlags()
        {
            // Clears every slot flag, the preamble findings and the cached slot type, so the next
            // CalcGos examines the slot again and no result from a previous slot counts as valid.
            m_bebopSlotRtn = false;
            m_thisSlotMeasured = false;
            m_thisSlotActive = false;
            m_thisSlotExamined = false;

            m_thisSlotMeasured_pilot = false;
            m_thisSlotMeasured_MAC = false;
            m_thisSlotMeasured_preamble = false;
            m_thisSlotMeasured_data = false;
            m_thisSlotMeasured_dataWithPreamble = false;
            m_thisSlotMeasured_all = false;

            m_thisSlotMeasured_pilot_MCE = false;
            m_thisSlotMeasured_MAC_MCE = false;
            m_thisSlotMeasured_data_MCE = false;
            m_thisSlotMeasured_preamble_MCE = false;

            m_preambleLengthSlot = 0;
            m_preambleMacIndexSlot = -999;
            m_thisSlotType = SlotExaminedType.SLOT_TYPE_NOT_EXAMINED;
        }

        public void CompositeAnalysis()
        {
            // Measures evmSlotIndex with examiner initialization and without forceGo, so slots
            // whose type does not match MeasSlotTypeActive are skipped. The results are copied to
            // the host tables whatever NextBopGoSlot returns, so partial results from the passes
            // that did run still reach the host.
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "CompositeAnalysis", "BebopRhoCdma1xevHandler" );

            m_bebopSlotRtn = false;
            // actual bebop measuring

            // Abort will be parked here for a while. When abort happens, abort will be bypassed while the system
            // is in the midst of measuring. However, later on, when the system will go into the flow of Bebop
            // interface for Host and Bebop interface, it will check on Abort flag.
            // If abort cannot be desired, more delicate code protecting Bebop interface with lock may be considered.
            if ( m_Aborted )
            {
                Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "BebopRhoCdma1xevHandler" );
                SetFalseToSlotMeasValidFlags();
                OnCompleted();
                return;
            }

            if ( ! m_noError )
            {
                Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask find error", "BebopRhoCdma1xevHandler" );
                // Setting m_NeedInit makes the next ApplyCompositeAnalysis redo the full setup.
                m_NeedInit = true;
                SetFalseToSlotMeasValidFlags();
                OnCompleted();
                return;
            }

            bool useMcePart;

            int evmSlotIndex = (int)m_Variables["evmSlotIndex"].Value;

            // Cleared before measuring so the error ID afterwards reflects only this slot's
            // errors.
            SetBebopErrorNum( 0 );   // no error
            useMcePart = (bool)m_Variables["useMultiChannelEstimator"].Value;
            // true makes slot 0 measure its pilot first and then initialize the examiner from that
            // pilot's scrambled chips; other slots reuse the examiner as it is.
            bool needSlotTypeExaminerInitialization = true;

            m_bebopSlotRtn = NextBopGoSlot(evmSlotIndex, useMcePart, needSlotTypeExaminerInitialization, false);

            // transfer to host
            if ( m_outputsDataSlot_pilot != null )
            {
                // The pilot transfer leaves out descrambledChipV, which is restored below for slot
                // 0.
                TransferPilotResults( m_PilotResults, m_outputsDataSlot_pilot );
            }

            if ( m_outputsDataSlot_MAC != null )
            {
                TransferResults( m_MacResults, m_outputsDataSlot_MAC );
            }

            if ( m_outputsDataSlot_data_wop != null )
            {
                TransferResults( m_DataWopResults, m_outputsDataSlot_data_wop );
            }

            if ( m_outputsDataSlot_data_wp != null )
            {
                TransferResults( m_DataWpResults, m_outputsDataSlot_data_wp );
            }

            if ( m_outputsDataSlot_preamble != null )
            {
                TransferResults( m_PreambleResults, m_outputsDataSlot_preamble );
            }

            if ( m_outputsDataSlot_all1 != null )
            {
                // The overall transfers copy only scalars; GoOverall has already placed the padded
                // vectors.
                TransferOverAllResults( m_Overall1Results, m_outputsDataSlot_all1 );
            }

            if ( m_outputsDataSlot_all2 != null )
            {
                TransferOverAllResults( m_Overall2Results, m_outputsDataSlot_all2 );
            }

            if ( m_outputsDataSlotMCE_pilot != null )
            {
                TransferResults( m_McePilotResults, m_outputsDataSlotMCE_pilot );
            }

            if ( m_outputsDataSlotMCE_MAC != null )
            {
                TransferResults( m_MceMacResults, m_outputsDataSlotMCE_MAC );
            }

            if ( m_outputsDataSlotMCE_data != null )
            {
                TransferResults( m_MceDataResults, m_outputsDataSlotMCE_data );
            }

            if ( m_outputsDataSlotMCE_preamble != null )
            {
                TransferResults( m_McePreambleResults, m_outputsDataSlotMCE_preamble );
            }

            // If the slot is the first one, the capture through length is measured. In that case, the data is in m_PilotResults,
            // but it is overwritten. Put back it.
            if ( evmSlotIndex == 0 )
            {
                RestoreTracesCaptureThrough( m_outputsDataSlot_pilot );
            }

            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "CompositeAnalysis End", "BebopRhoCdma1xevHandler" );
        }

        /// <summary>	
        /// This is called once per slot being measured
        /// </summary>	
        public bool NextBopGoSlot(int slotIndex, bool doMCEAnalysis, bool needSlotTypeExaminerInitialization, bool forceGo)
        {
            // These defaults request every non-MCE pass. On slot 0 with initialization they stay
            // in force until CalcGos runs after the pilot.
            bool goPilot = true;
            bool goMac = true;
            bool goData = true;
            bool goPreamble = true;
            bool goOverall = true;
            bool goPilotMce = false;
            bool goMacMce = false;
            bool goDataMce = false;
            bool goPreambleMce = false;

            bool thisSlotIsSkipped = false;

            int numActiveChsPilot = 0;
            int numActiveChsMac = 0;
            int numActiveChsData = 0;
            int numActiveChsPreamble = 0;

            bool useProjectedPreamble = true;

            // With PreambleInclude false, the data-with-preamble pass never runs, even when a
            // preamble is found.
            useProjectedPreamble = (bool)m_Variables["PreambleInclude"].Value;

            // CalcGos runs exactly once per call: here, unless this is slot 0 with examiner
            // initialization, in which case it runs after the pilot. Example: slot 3 with
            // MeasSlotTypeActive ACTIVE on an idle slot gives all go flags false and
            // thisSlotIsSkipped true.
            if (slotIndex != 0 || (needSlotTypeExaminerInitialization == false))
            {
                // ignore the already given preamble information to analyze the 2nd capture in one slot
                CalcGos(
                    slotIndex,
                    ref goPilot, ref goMac, ref goData, ref goPreamble, ref goOverall,
                    ref goPilotMce, ref goMacMce, ref goDataMce, ref goPreambleMce,
                    doMCEAnalysis,
                    m_slotTypeExaminer,
                    ref thisSlotIsSkipped,
                    forceGo
                    );
            }


            // PILOT - step 0  
            if (!GoPilot(slotIndex, goPilot, ref numActiveChsPilot))
            {
                if (m_aborted)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot Aborted", "BebopRhoCdma1xevHandler");
                    return m_thisSlotMeasured = false;
                }
                else
                {

                    // PILOT failure above is not a fatal failure. It may ignore pilot failure and try other kind of measurements.
                    m_thisSlotMeasured_MAC = false;
                    m_thisSlotMeasured_dataWithPreamble = false;
                    m_thisSlotMeasured_all = false;
                    m_thisSlotMeasured_pilot_MCE = false;
                    m_thisSlotMeasured_MAC_MCE = false;
                    m_thisSlotMeasured_data_MCE = false;
                    m_thisSlotMeasured_preamble_MCE = false;
                    m_preambleLengthSlot = 0;
                    m_preambleMacIndexSlot = -999;

                    m_thisSlotMeasured_data = false;
                    m_thisSlotMeasured = false;

                    // Reached both when the pilot pass failed and when CalcGos skipped it. A
                    // skipped pilot returns true with m_thisSlotMeasured false; a failed one
                    // returns false. Either way, no later pass runs.
                    return !goPilot;
                }
            }

            // in the middle of this function we might modify activeness to idle or active for the "forceGo" case
            if (slotIndex == 0 && (needSlotTypeExaminerInitialization == true))
            {
                // Re-calculate contoller flags because 
                //  at SpectrumDiagnostics mode, we explicitly detect the state and control following procedures.
                // At above CalcGos, because we need "skip" flag, calculate the minimum information and
                // ignore the already given preamble information.
                ArraySegmentEx<float> scrambledVec = (((ManagedVector)m_outputsDataSlot_pilot["scrambledChipV"]).Data as ArraySegmentEx<float>);
                // captureThroughTime is 0.0 here, and both rates equal the chip rate of 1.2288e6
                // regardless of the samplingFrequency variable.
                double captureThroughTime = 0.0;

                double chRate = 1.2288E6;
                double samplingFrequency = 1.2288E6;
                double _threshold = 4.0;

                // Unboxed as float, matching the -7.0f stored by ConstructVariables.
                m_rhoIdleSlotThreshold = (float)m_Variables["RhoIdleSlotThreshold"].Value;
                m_slotTypeExaminer.Initialize(chRate, samplingFrequency, _threshold, m_rhoIdleSlotThreshold);
                // The examiner is fed the pilot pass's scrambled chips, so this block must stay
                // after GoPilot.
                m_slotTypeExaminer.SetCapturedSignal(scrambledVec, captureThroughTime);

                CalcGos(
                        slotIndex,
                        ref goPilot, ref goMac, ref goData, ref goPreamble, ref goOverall,
                        ref goPilotMce, ref goMacMce, ref goDataMce, ref goPreambleMce,
                        doMCEAnalysis,
                        m_slotTypeExaminer,
                        ref thisSlotIsSkipped,
                        forceGo
                        );
            }

            // MAC - step 1
            if (!GoMac(slotIndex, goMac, ref numActiveChsMac))
            {
                // A MAC or data failure does not end the slot: only an abort does. The failed
                // pass's flag stays false and counts against the verdict below.
                if (m_aborted)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot Aborted", "BebopRhoCdma1xevHandler");
                    return m_thisSlotMeasured = false;
                }
            }

            // DATA_WITHOUT_PREAMBLE
            if (!GoData(slotIndex, goData, ref numActiveChsData, ref numActiveChsPreamble))
            {
                if (m_aborted)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot Aborted", "BebopRhoCdma1xevHandler");
                    return m_thisSlotMeasured = false;
                }
            }

            // & binds tighter than &&, so this reads as (goData and PreambleInclude) and a
            // positive preamble length found by GoData.
            bool yesImgoingToUseIt = (goData & useProjectedPreamble && m_preambleLengthSlot > 0) ? (true) : (false);

            // 1st Os like set up is already at DATA.
            // Just alter to change measurement target, DATA or PREAMBLE
            if (goOverall | yesImgoingToUseIt)
            {
                // Both overall passes and the data-with-preamble pass run on NEXTBOP_ORU, so the
                // switch happens once, before either of them.
                BebopInterface.setMeasurement("NEXTBOP_ORU");
                SetOruParameterForBebop();
            }

            // DATA w/PREAMBLE
            if (!GoDataWithPreamble(yesImgoingToUseIt))
            {
                if (m_aborted)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot Aborted", "BebopRhoCdma1xevHandler");
                    return m_thisSlotMeasured = false;
                }
            }

            // OVERALL 1 & 2
            if (!GoOverall(goOverall))
            {
                if (m_aborted)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot Aborted", "BebopRhoCdma1xevHandler");
                    return m_thisSlotMeasured = false;
                }
            }

            // For MCE analysis
            if ((goPilotMce && numActiveChsPilot > 0) || (goDataMce && numActiveChsData > 0) || (goMacMce && numActiveChsMac > 0) || (goPreambleMce && numActiveChsPreamble > 0))
            {
                // Switches back to the CDE measurement and initializes with burstSelection Pilot
                // before any MCE pass. This runs only if some requested MCE pass has active
                // channels to work on.
                BebopInterface.setMeasurement("NEXTBOP_CDE");
                SetCdeParameterForBebop();

                // to catch active channel parameters
                BebopInterface.setParameterData("burstSelection", "Pilot");
                m_noError = BebopInterface.init();
            }

            //  New Multi-Channel Estimator Test Code

            // PILOT_MCE
            if (!GoPilotMce(slotIndex, goPilotMce, numActiveChsPilot))
            {
                if (m_aborted)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot Aborted", "BebopRhoCdma1xevHandler");
                    return m_thisSlotMeasured = false;
                }
            }

            // MAC_MCE
            if (!GoMacMce(slotIndex, goMacMce, numActiveChsMac))
            {
                if (m_aborted)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot Aborted", "BebopRhoCdma1xevHandler");
                    return m_thisSlotMeasured = false;
                }
            }

            // DATA_MCE
            if (!GoDataMce(slotIndex, goDataMce, numActiveChsData))
            {
                if (m_aborted)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot Aborted", "BebopRhoCdma1xevHandler");
                    return m_thisSlotMeasured = false;
                }
            }

            // PREAMBLE_MCE
            if (!GoPreambleMce(slotIndex, goPreambleMce, numActiveChsPreamble))
            {
                if (m_aborted)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot Aborted", "BebopRhoCdma1xevHandler");
                    return m_thisSlotMeasured = false;
                }
            }

            // Each validity term is true when its pass was not requested or it succeeded. Example:
            // on an idle slot with only pilot and MAC requested and both succeeding, every term is
            // true, so m_thisSlotMeasured becomes true unless CalcGos marked the slot skipped.
            bool pilotValid = (goPilot && m_thisSlotMeasured_pilot) | !goPilot;
            bool macValid = (goMac && m_thisSlotMeasured_MAC) | !goMac;
            bool dataValid = (goData && m_thisSlotMeasured_data) | !goData;
            bool overallValid = (goOverall && m_thisSlotMeasured_all) | !goOverall;
            bool macMCEValid = (goMacMce && numActiveChsMac > 0 && m_thisSlotMeasured_MAC_MCE) | !goMacMce;
            bool dataMceValid = (goDataMce && numActiveChsData > 0 && m_thisSlotMeasured_data_MCE) | !goDataMce;
            // This term checks the data-with-preamble pass, keyed on the same condition that
            // launched it.
            bool preambleMCEValid = (yesImgoingToUseIt && m_thisSlotMeasured_dataWithPreamble) | !yesImgoingToUseIt;

            bool slotMeasured = pilotValid & macValid & dataValid & overallValid & macMCEValid & dataMceValid & preambleMCEValid;

            m_thisSlotMeasured = (slotMeasured && !thisSlotIsSkipped);
            // Only pilot validity is returned; the callers store it in m_bebopSlotRtn.
            return pilotValid;
        }

        private bool GoPreambleMce(int slotIndex, bool goPreambleMce, int numActiveChsPreamble)
        {
            // Runs only with the preamble MCE pass requested and at least one active preamble
            // channel. Returns false when not run or on abort, true otherwise even if the engine
            // failed; success is reported through m_thisSlotMeasured_preamble_MCE.
            if (goPreambleMce && numActiveChsPreamble > 0)
            {
                // The order matters: base CDE table, then preamble adjustments, then the per-pass
                // burst and MCE overrides, each building on what the previous one left.
                SetCdeParameterForBebop();
                SetBebopMeasCdeParamPreambleSpecific();

                BebopInterface.setParameterData("burstSelection", "Preamble");
                BebopInterface.setParameterData("useMultiChannelEstimator", true);
                BebopInterface.setParameterData("enableMultiChannelTimingCompensation", (bool)m_Variables["enableMultiChannelTimingCompensation"].Value);

                m_noError = BebopInterface.init();
                // Skips synchronization but redoes parameter estimation.
                SetInputForBebop(slotIndex, true, false);
                m_noError = BebopInterface.go();
                NextBopErrorCatch();
                if (m_aborted)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot Aborted", "BebopRhoCdma1xevHandler");
                    // Assigns false to the slot verdict and returns false in one expression.
                    return m_thisSlotMeasured = false;
                }

                if (!m_noError)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot failed in preamble MCE", "BebopRhoCdma1xevHandler");
                    m_NeedInit = true;
                    m_thisSlotMeasured_preamble_MCE = false;
                }
                else
                {
                    m_NeedInit = false;

                    lock (m_lock)
                    {
                        m_noError = BebopInterface.getOutputData(m_outputsDataSlotMCE_preamble, false);
                        m_thisSlotMeasured_preamble_MCE = true;
                    }
                }
            }
            else
            {
                m_thisSlotMeasured_preamble_MCE = false;
                return false;
            }

            return true;
        }

        private bool GoDataMce(int slotIndex, bool goDataMce, int numActiveChsData)
        {
            if (goDataMce && numActiveChsData > 0)
            {
                // To measure Data part as MCE option is enabled, the cde paremeter have to measure MAC specific.
                SetCdeParameterForBebop();
                // The data-specific setter rewrites activeIDMode, the threshold and the modulation
                // format vectors on top of the base table.
                SetCdeParameterForBebopDataSpecific();

                BebopInterface.setParameterData("burstSelection", "Data");
                BebopInterface.setParameterData("useMultiChannelEstimator", true);
                BebopInterface.setParameterData("enableMultiChannelTimingCompensation", (bool)m_Variables["enableMultiChannelTimingCompensation"].Value);

                m_noError = BebopInterface.init();
                SetInputForBebop(slotIndex, true, false);
                m_noError = BebopInterface.go();
                NextBopErrorCatch();
                if (m_aborted)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot Aborted", "BebopRhoCdma1xevHandler");
                    return m_thisSlotMeasured = false;
                }

                if (!m_noError)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot failed in data MCE", "BebopRhoCdma1xevHandler");
                    m_NeedInit = true;
                    m_thisSlotMeasured_data_MCE = false;
                }
                else
                {
                    m_NeedInit = false;

                    lock (m_lock)
                    {
                        m_noError = BebopInterface.getOutputData(m_outputsDataSlotMCE_data, false);
                        m_thisSlotMeasured_data_MCE = true;
                    }
                }
            }
            else
            {
                m_thisSlotMeasured_data_MCE = false;
                return false;
            }

            return true;
        }

        private bool GoMacMce(int slotIndex, bool goMacMce, int numActiveChsMac)
        {
            // Same sequence as the other MCE passes, with the MAC-specific halfslotFlag; it is
            // gated on the active channel count from GoMac.
            if (goMacMce && numActiveChsMac > 0)
            {
                // To measure MAC part, the cde paremeter have to measure MAC specific.
                SetCdeParameterForBebop();
                SetCdeParameterForBebopMacSpecific();

                BebopInterface.setParameterData("burstSelection", "MAC");
                BebopInterface.setParameterData("useMultiChannelEstimator", true);
                BebopInterface.setParameterData("enableMultiChannelTimingCompensation", (bool)m_Variables["enableMultiChannelTimingCompensation"].Value);

                m_noError = BebopInterface.init();
                SetInputForBebop(slotIndex, true, false);
                m_noError = BebopInterface.go();
                NextBopErrorCatch();
                if (m_aborted)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot Aborted", "BebopRhoCdma1xevHandler");
                    return m_thisSlotMeasured = false;
                }

                if (!m_noError)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot failed in MAC MCE", "BebopRhoCdma1xevHandler");
                    m_NeedInit = true;
                    m_thisSlotMeasured_MAC_MCE = false;
                }
                else
                {
                    m_NeedInit = false;

                    lock (m_lock)
                    {
                        m_noError = BebopInterface.getOutputData(m_outputsDataSlotMCE_MAC, false);
                        m_thisSlotMeasured_MAC_MCE = true;
                    }
                }
            }
            else
            {
                m_thisSlotMeasured_MAC_MCE = false;
                return false;
            }

            return true;
        }

        private bool GoPilotMce(int slotIndex, bool goPilotMce, int numActiveChsPilot)
        {
            // Pilot MCE needs no specific setter: the base CDE table plus burstSelection Pilot and
            // the MCE switches are enough.
            if (goPilotMce && numActiveChsPilot > 0)
            {
                SetCdeParameterForBebop();

                BebopInterface.setParameterData("burstSelection", "Pilot");
                BebopInterface.setParameterData("useMultiChannelEstimator", true);

                BebopInterface.setParameterData("enableMultiChannelTimingCompensation", (bool)m_Variables["enableMultiChannelTimingCompensation"].Value);

                m_noError = BebopInterface.init();
                SetInputForBebop(slotIndex, true, false);
                m_noError = BebopInterface.go();
                NextBopErrorCatch();
                if (m_aborted)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot Aborted", "BebopRhoCdma1xevHandler");
                    return m_thisSlotMeasured = false;
                }

                if (!m_noError)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot failed in Pilot MCE", "BebopRhoCdma1xevHandler");
                    m_NeedInit = true;
                    m_thisSlotMeasured_pilot_MCE = false;
                }
                else
                {
                    m_NeedInit = false;

                    lock (m_lock)
                    {
                        m_noError = BebopInterface.getOutputData(m_outputsDataSlotMCE_pilot, false);
                        m_thisSlotMeasured_pilot_MCE = true;
                    }
                }
            }
            else
            {
                m_thisSlotMeasured_pilot_MCE = false;
                return false;
            }

            return true;
        }

        private bool GoOverall(bool goOverall)
        {
            // Runs two ORU passes back to back, with overallRhoType 1 and then 2, each followed by
            // its MakeUp method. m_thisSlotMeasured_all becomes true after the first succeeds and
            // is cleared if either fails, so it ends true only when both succeed.
            if (goOverall)
            {
                // To measure overall EVM from PILOT, MAC, DATA, PREAMBLE part, the cde paremeter is not MAC and not MCE specific.
                // Measure Overall #1
                BebopInterface.setParameterData("overallRhoType", 1);  // overall rho type. 1= preamble->data; 2= pilot->MAC->data; 3= preamble->data wp, not supported yet
                m_noError = BebopInterface.init();
                m_noError = BebopInterface.go();
                NextBopErrorCatch();
                if (m_aborted)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot Aborted", "BebopRhoCdma1xevHandler");
                    return m_thisSlotMeasured = false;
                }

                if (!m_noError)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot failed in overall1", "BebopRhoCdma1xevHandler");
                    m_NeedInit = true;
                    m_thisSlotMeasured_all = false;
                }
                else
                {
                    m_NeedInit = false;
                    lock (m_lock)
                    {
                        m_thisSlotMeasured_all = true;
                        m_noError = BebopInterface.getOutputData(m_outputsDataSlot_all1, false);
                        // Runs inside the same lock as the output read, so the Overall1 result
                        // vectors are rebuilt from a table that cannot change meanwhile.
                        MakeUpOverall1Traces();
                    }
                }

                // For overall #2
                BebopInterface.setParameterData("overallRhoType", 2);  // overall rho type. 1= preamble->data; 2= pilot->MAC->data; 3= preamble->data wp, not supported yet
                m_noError = BebopInterface.init();
                m_noError = BebopInterface.go();
                NextBopErrorCatch();
                if (m_aborted)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot Aborted", "BebopRhoCdma1xevHandler");
                    return m_thisSlotMeasured = false;
                }

                if (!m_noError)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot failed in overall2", "BebopRhoCdma1xevHandler");
                    m_NeedInit = true;
                    m_thisSlotMeasured_all = false;
                }
                else
                {
                    m_NeedInit = false;

                    lock (m_lock)
                    {
                        m_noError = BebopInterface.getOutputData(m_outputsDataSlot_all2, false);
                        // The second pass does not set m_thisSlotMeasured_all, so it keeps the
                        // value from the first pass unless this one fails.
                        MakeUpOverall2Traces();
                    }
                }
            }
            else
            {
                m_thisSlotMeasured_all = false;
                return false;
            }

            return true;
        }

        private bool GoDataWithPreamble(bool goDataWithPreamble)
        {
            // Uses the ORU measurement NextBopGoSlot already selected. Returns false only when not
            // requested or on abort; an engine failure still returns true, with the flag left
            // false.
            if (!goDataWithPreamble)
            {
                m_thisSlotMeasured_dataWithPreamble = false;
                return false;
            }

            BebopInterface.setParameterData("overallRhoType", 3);    // Data with Preamble measurement
            m_noError = BebopInterface.init();
            m_noError = BebopInterface.go();
            NextBopErrorCatch();
            if (m_aborted)
            {
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot Aborted", "BebopRhoCdma1xevHandler");
                return m_thisSlotMeasured = false;
            }

            if (!m_noError)
            {
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot failed in data with preamble", "BebopRhoCdma1xevHandler");
                m_NeedInit = true;
                m_thisSlotMeasured_dataWithPreamble = false;
            }
            else
            {
                m_NeedInit = false;

                lock (m_lock)
                {
                    m_noError = BebopInterface.getOutputData(m_outputsDataSlot_data_wp, false);
                    m_thisSlotMeasured_dataWithPreamble = true;
                }
            }

            return true;
        }

        private bool GoData( int slotIndex, bool goData, ref int numActiveChsData, ref int numActiveChsPreamble )
        {
            // Measures the data part, then reads the active channel count and the preamble index
            // and length the engine found. A positive length triggers a second go on the preamble
            // within the same call. A failed data pass returns false and leaves
            // m_preambleLengthSlot untouched.
            if ( ! goData )
            {
                m_thisSlotMeasured_data = false;
                return false;
            }

            // ======================  Bebop measuring Data  ======================================

            // To measure Data part, the cde paremeter have to measure MAC specific.
            SetCdeParameterForBebop();
            SetCdeParameterForBebopDataSpecific();

            // The data-specific settings must already be in the engine's table before the burst is
            // switched to Data and the engine is initialized.
            BebopInterface.setParameterData( "burstSelection", "Data" );

            m_noError = BebopInterface.init();

            SetInputForBebop( slotIndex, true , true);

            m_noError = BebopInterface.go();

            NextBopErrorCatch();
            if ( m_aborted )
            {
                Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot Aborted", "BebopRhoCdma1xevHandler" );
                return m_thisSlotMeasured = false;
            }

            if ( !m_noError )
            {
                // No active channel or erros.
                Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot failed in data", "BebopRhoCdma1xevHandler" );
                m_NeedInit = true;
                m_thisSlotMeasured_data = false;
                return false;
            }
            else
            {
                m_NeedInit = false;

                lock (m_lock)
                {
                    m_noError = BebopInterface.getOutputData( m_outputsDataSlot_data_wop, false );
                    // (int) unboxing: the engine must leave these values as int.
                    numActiveChsData = (int)m_outputsDataSlot_data_wop["numActiveChannels"];
                    m_preambleMacIndexSlot = (int)m_outputsDataSlot_data_wop["EVDOPreambleIndexFound"];
                    m_preambleLengthSlot = (int)m_outputsDataSlot_data_wop["EVDOPreambleLengthFound"];

                    // Any negative index, for example -1, becomes -999.
                    if ( m_preambleMacIndexSlot < 0 )
                    {
                        // Normalize to -999
                        m_preambleMacIndexSlot = -999;
                    }

                    // A found preamble is measured right away. numActiveChsPreamble feeds the
                    // preamble MCE gate. This pass runs inside the m_lock block, so the lock is
                    // held for its whole go call.
                    if ( m_preambleLengthSlot > 0 )
                    {
                        // ==========================  Bebop measuring PREAMBLE  ==========================
                        SetCdeParameterForBebop();
                        SetBebopMeasCdeParamPreambleSpecific();

                        BebopInterface.setParameterData( "burstSelection", "Preamble" );

                        m_noError = BebopInterface.init();

                        SetInputForBebop( slotIndex, true , true);

                        m_noError = BebopInterface.go();

                        NextBopErrorCatch();
                        if ( m_aborted )
                        {
                            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot Aborted", "BebopRhoCdma1xevHandler" );
                            return m_thisSlotMeasured = false;
                        }

                        if ( !m_noError )
                        {
                            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot failed in MAC", "BebopRhoCdma1xevHandler" );
                            m_NeedInit = true;
                            m_thisSlotMeasured_preamble = false;
                            // A preamble failure returns false with m_thisSlotMeasured_data never
                            // set true, so the slot verdict counts it as a data failure.
                            return false;
                        }

                        m_NeedInit = false;

                        m_noError = BebopInterface.getOutputData( m_outputsDataSlot_preamble, false );
                        numActiveChsPreamble = (int)m_outputsDataSlot_preamble["numActiveChannels"];
                        m_thisSlotMeasured_preamble = true;
                    }
                    else
                    {
                        m_thisSlotMeasured_preamble = false;
                    }

                    m_thisSlotMeasured_data = true;
                }
            }

            return true;
        }

        private bool GoMac( int slotIndex, bool goMac, ref int numActiveChsMac )
        {
            // Reuses the pilot's synchronization: both skip flags are true. numActiveChsMac later
            // gates the MAC MCE pass.
            if ( ! goMac )
            {
                m_thisSlotMeasured_MAC = false;
                return false;
            }

            // ======================  Bebop measuring MAC  ======================================

            // To measure MAC part, the cde paremeter have to measure MAC specific.
            SetCdeParameterForBebop();
            SetCdeParameterForBebopMacSpecific();

            BebopInterface.setParameterData( "burstSelection", "MAC" );

            m_noError = BebopInterface.init();

            SetInputForBebop( slotIndex, true, true );

            m_noError = BebopInterface.go();

            NextBopErrorCatch();
            if ( m_aborted )
            {
                Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot Aborted", "BebopRhoCdma1xevHandler" );
                return m_thisSlotMeasured = false;
            }

            if ( !m_noError )
            {
                Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot failed in MAC", "BebopRhoCdma1xevHandler" );
                m_NeedInit = true;
                m_thisSlotMeasured_MAC = false;
                return false;
            }

            m_NeedInit = false;

            lock (m_lock)
            {
                m_noError = BebopInterface.getOutputData( m_outputsDataSlot_MAC, false );

                numActiveChsMac = (int)m_outputsDataSlot_MAC["numActiveChannels"];

                m_thisSlotMeasured_MAC = true;
            }

            return true;
        }

        private bool GoPilot( int slotIndex, bool goPilot, ref int numActiveChsPilot )
        {
            // The only pass that selects NEXTBOP_CDE itself and lets the engine synchronize and
            // estimate parameters; the later passes skip these steps. On slot 0 its scrambled
            // chips also feed the slot type examiner.
            if ( ! goPilot )
            {
                m_thisSlotMeasured_pilot = false;
                return false;
            }

            // ======================  Bebop measuring Pilot  ======================================

            // To measure Pilot part, the cde paremeter is not MAC specific.
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "======================  Bebop measuring Pilot  :  Index = %d  =================", "BebopRhoCdma1xevHandler" );
            BebopInterface.setMeasurement( "NEXTBOP_CDE" );
            SetCdeParameterForBebop();

            BebopInterface.setParameterData( "burstSelection", "Pilot" );

            m_noError = BebopInterface.init();

            SetInputForBebop( slotIndex, false , false);

            m_noError = BebopInterface.go();

            NextBopErrorCatch();

            if ( m_aborted )
            {
                Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot Aborted", "BebopRhoCdma1xevHandler" );
                return m_thisSlotMeasured = false;
            }

            if ( !m_noError )
            {
                Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "NextBopGoSlot failed in pilot", "BebopRhoCdma1xevHandler" );
                m_NeedInit = true;
                m_thisSlotMeasured_pilot = false;
                return false;
            }

            m_NeedInit = false;

            lock (m_lock)
            {
                m_thisSlotMeasured_pilot = true;
                m_noError = BebopInterface.getOutputData( m_outputsDataSlot_pilot, false );

                // Unboxed as int; the result gates the pilot MCE pass.
                numActiveChsPilot = (int)m_outputsDataSlot_pilot["numActiveChannels"];
            }

            return true;
        }

        private void CalcGos(int slotIndex, ref bool goPilot, ref bool goMac, ref bool goData, ref bool goPreamble, ref bool goOverall, ref bool goPilotMce, ref bool goMacMce, ref bool goDataMce, ref bool goPreambleMce, bool doMceAnalysis, EVDOFwdSlotTypeExaminer slotTypeExaminer, ref bool thisSlotIsSkipped, bool forceGo)
        {
            // Turns the slot type and host mode into go flags. The type comes from the cached
            // m_thisSlotType when set, otherwise from the examiner when IsReady, otherwise
            // SlotExamFail. ACTIVE slots measure everything when MeasSlotTypeActive is ACTIVE or
            // forceGo is set, and IDLE slots measure pilot and MAC when it is not ACTIVE or
            // forceGo is set. Every other case clears all flags and marks the slot skipped.
            bool yesMeasureActive = false;

            // Unboxed as MeasSlotType, so the stored value must be of that enum type.
            m_rhoMeasSlotTypeActive = (MeasSlotType)m_Variables["MeasSlotTypeActive"].Value;
            if (m_rhoMeasSlotTypeActive == MeasSlotType.ACTIVE)
            {
                // yes measure only active slots, skip idle slot measurement
                yesMeasureActive = true;
            }

            EVDOFwdSlotTypeExaminer.SlotTypeID activeness;
            if (m_thisSlotType == (int)BebopRhoCdma1xevHandler.SlotExaminedType.SLOT_TYPE_NOT_EXAMINED)
            {
                activeness = EVDOFwdSlotTypeExaminer.SlotTypeID.SlotExamFail; //the Slot type will be active only if the pilot is captured.
                if (slotTypeExaminer.IsReady)
                {
                    activeness = slotTypeExaminer.ExamineThisSlot(slotIndex);
                }

                if (activeness == EVDOFwdSlotTypeExaminer.SlotTypeID.SlotACTIVE)
                {
                    m_thisSlotType = SlotExaminedType.SLOT_TYPE_ACTIVE;
                    m_thisSlotActive = true;
                    m_thisSlotExamined = true;
                }
                else if (activeness == EVDOFwdSlotTypeExaminer.SlotTypeID.SlotIDLE)
                {
                    m_thisSlotType = SlotExaminedType.SLOT_TYPE_IDLE;
                    m_thisSlotActive = false;
                    m_thisSlotExamined = true;
                }
                else
                {
                    // A failed or unavailable examination leaves the type uncached, so the next
                    // call examines again.
                    m_thisSlotType = SlotExaminedType.SLOT_TYPE_NOT_EXAMINED;
                    m_thisSlotActive = false;
                    m_thisSlotExamined = false;
                }
            }
            else
            {
                // A cached type is reused; any cached value other than ACTIVE is treated as idle.
                m_thisSlotExamined = true;
                if (m_thisSlotType == SlotExaminedType.SLOT_TYPE_ACTIVE)
                {
                    activeness = EVDOFwdSlotTypeExaminer.SlotTypeID.SlotACTIVE;
                    m_thisSlotActive = true;
                }
                else
                {
                    activeness = EVDOFwdSlotTypeExaminer.SlotTypeID.SlotIDLE;
                    m_thisSlotActive = false;
                }
            }

            // Calc goX output
            // idle give only MAC_With_PreambleInclude & MAC part measurement
            // active give all

            if (activeness == EVDOFwdSlotTypeExaminer.SlotTypeID.SlotACTIVE && (yesMeasureActive || forceGo))
            {
                // Example: an ACTIVE slot with MCE on and OverallOnOff false sets pilot, MAC,
                // data, preamble and all four MCE flags true, with overall false.
                goPilot = goMac = goData = goPreamble = true;
                goOverall = (bool)this.Variables["OverallOnOff"].Value;

                if (doMceAnalysis)
                {
                    goPilotMce = goMacMce = goDataMce = goPreambleMce = true;
                }
                else
                {
                    goPilotMce = goMacMce = goDataMce = goPreambleMce = false;
                }

                thisSlotIsSkipped = false;
            }
            else if (activeness == EVDOFwdSlotTypeExaminer.SlotTypeID.SlotIDLE && (!yesMeasureActive || forceGo))
            {
                // Idle slots get pilot and MAC, plus their MCE passes when MCE is on; data,
                // preamble and overall stay off.
                goPilot = goMac = true;
                goData = goPreamble = false;
                goOverall = false;
                goDataMce = goPreambleMce = false;

                if (doMceAnalysis)
                {
                    goPilotMce = goMacMce = true;
                }
                else
                {
                    goPilotMce = goMacMce = false;
                }

                // special: no Pilot A slot is pilot detect fail. MeasureIdle can only give MAC active measurement
                //        note this is not same as MAC_With_PreambleInclude case
                thisSlotIsSkipped = false;
            }
            else
            {
                // Also reached for SlotExamFail even with forceGo, because forceGo only widens the
                // ACTIVE and IDLE cases.
                goPilot = goMac = goData = goPreamble = false;
                goOverall = false;
                goPilotMce = goMacMce = goDataMce = goPreambleMce = false;

                thisSlotIsSkipped = true;
            }
        }

        /// <summary>
        /// This is called when a desired slot is put as a user input
        /// </summary>
        public void DesiredSlotAnalysis()
        {
            // Measures the host-chosen slot with forceGo set and without examiner initialization.
            // The slot is measured if it is examined as active or idle, whatever
            // MeasSlotTypeActive says, and the results are then transferred exactly as in
            // CompositeAnalysis.
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "ExecuteDesiredSlotAnalysis Begin", "BebopRhoCdma1xevHandler" );

            m_bebopSlotRtn = false;
            // actual bebop measuring

            // Abort will be parked here for a while. When abort happens, abort will be bypassed while the system
            // is in the midst of measuring. However, later on, when the system will go into the flow of Bebop
            // interface for Host and Bebop interface, it will check on Abort flag.
            // If abort cannot be desired, more delicate code protecting Bebop interface with lock may be considered.
            if ( m_Aborted )
            {
                Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "BebopRhoCdma1xevHandler" );
                OnCompleted();
                return;
            }

            SetBebopErrorNum( 0 );   // no error

            bool useMcePart;
            int evmSlotIndex = (int)m_Variables["evmSlotIndex"].Value;
            useMcePart = (bool)m_Variables["useMultiChannelEstimator"].Value;

            // Not initialized already for Spectrum Diagnostics
            // Capture ThoughTime will not be renewed.
            // Controller will work with previously initialized slot type examiner.
            // Then both Capture & AST will take similar efficient skip feature
            bool needSlotTypeExaminerInitialization = false;

            // Passing false for initialization makes CalcGos run before the pilot, using the
            // examiner as a previous slot-0 run left it.
            m_bebopSlotRtn = NextBopGoSlot( evmSlotIndex, useMcePart, needSlotTypeExaminerInitialization, true );

            // transfer to host
            if ( m_outputsDataSlot_pilot != null )
            {
                TransferPilotResults( m_PilotResults, m_outputsDataSlot_pilot );
            }

            if ( m_outputsDataSlot_MAC != null )
            {
                TransferResults( m_MacResults, m_outputsDataSlot_MAC );
            }

            if ( m_outputsDataSlot_data_wop != null )
            {
                TransferResults( m_DataWopResults, m_outputsDataSlot_data_wop );
            }

            if ( m_outputsDataSlot_data_wp != null )
            {
                TransferResults( m_DataWpResults, m_outputsDataSlot_data_wp );
            }

            if ( m_outputsDataSlot_preamble != null )
            {
                TransferResults( m_PreambleResults, m_outputsDataSlot_preamble );
            }

            if ( m_outputsDataSlot_all1 != null )
            {
                TransferOverAllResults( m_Overall1Results, m_outputsDataSlot_all1 );
            }

            if ( m_outputsDataSlot_all2 != null )
            {
                TransferOverAllResults( m_Overall2Results, m_outputsDataSlot_all2 );
            }

            if ( m_outputsDataSlotMCE_pilot != null )
            {
                TransferResults( m_McePilotResults, m_outputsDataSlotMCE_pilot );
            }

            if ( m_outputsDataSlotMCE_MAC != null )
            {
                TransferResults( m_MceMacResults, m_outputsDataSlotMCE_MAC );
            }

            if ( m_outputsDataSlotMCE_data != null )
            {
                TransferResults( m_MceDataResults, m_outputsDataSlotMCE_data );
            }

            if ( m_outputsDataSlotMCE_preamble != null )
            {
                TransferResults( m_McePreambleResults, m_outputsDataSlotMCE_preamble );
            }

            // If the slot is the first one, the capture through length is measured. In that case, the data is in m_PilotResults,
            // but it is overwritten. Put back it.
            if ( evmSlotIndex == 0 )
            {
                RestoreTracesCaptureThrough( m_outputsDataSlot_pilot );
            }

            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "ExecuteDesiredSlotAnalysis End", "BebopRhoCdma1xevHandler" );
        }
        #endregion

        #region WorkHorses
        /// <summary>
        /// Pass to thread for setup
        /// </summary>
        public void SetupTask()
        {
            // Resets state for a new measurement: m_NeedInit forces the next
            // ApplyCompositeAnalysis to reload, and m_noError is re-armed for the chain of checks
            // that follows.
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "Setup", "BebopRhoCdma1xevHandler" );
            m_Aborted = false;
            m_NeedInit = true;
            m_noError = true;     // managed set it false when a process is failed
        }
        #endregion

        #region internal functions

        private void MakeUpOverall1Traces()
        {
            float[] evmArray = (float[])((ManagedVector)m_outputsDataSlot_all1["globalEVMV"]).Data;
            float[] magErrArray = (float[])((ManagedVector)m_outputsDataSlot_all1["globalMagnitudeErrorV"]).Data;
            float[] phaseErrArray = (float[])((ManagedVector)m_outputsDataSlot_all1["globalPhaseErrorV"]).Data;
            float[] iqArray = (float[])((ManagedVector)m_outputsDataSlot_all1["globalDecisionPointV"]).Data;
            float[] descrambledIqArray = (float[])((ManagedVector)m_outputsDataSlot_all1["globalDescrambledDecisionPointV"]).Data;

            // Grows the buffers to 2048 and 4096 floats, the sizes reserved in
            // OnAllocateArraySegments.
            if (m_NewAll1EvmV.Count != 2048)
            {
                m_NewAll1EvmV.Resize(2048);
            }
            if (m_NewAll1MagErrV.Count != 2048)
            {
                m_NewAll1MagErrV.Resize(2048);
            }
            if (m_NewAll1PhaseErrV.Count != 2048)
            {
                m_NewAll1PhaseErrV.Resize(2048);
            }
            if (m_NewAll1MeasIqV.Count != 4096)
            {
                m_NewAll1MeasIqV.Resize(4096);
            }
            if (m_NewAll1MeasIqV2.Count != 4096)
            {
                m_NewAll1MeasIqV2.Resize(4096);
            }

            int i;
            for (i = 0; i < 2048; ++i)
            {
                if (i < 1024)
                {
                    m_NewAll1EvmV[i] = evmArray[i];
                    m_NewAll1MagErrV[i] = magErrArray[i];
                    m_NewAll1PhaseErrV[i] = phaseErrArray[i];
                    m_NewAll1MeasIqV[2 * i] = iqArray[2 * i];
                    m_NewAll1MeasIqV[2 * i + 1] = iqArray[2 * i + 1];
                    m_NewAll1MeasIqV2[2 * i] = descrambledIqArray[2 * i];
                    m_NewAll1MeasIqV2[2 * i + 1] = descrambledIqArray[2 * i + 1];
                }
                else
                {
                    m_NewAll1EvmV[i] = 0.0f;
                    m_NewAll1MagErrV[i] = 0.0f;
                    m_NewAll1PhaseErrV[i] = 0.0f;
                    m_NewAll1MeasIqV[2 * i] = 0.0f;
                    m_NewAll1MeasIqV[2 * i + 1] = 0.0f;
                    m_NewAll1MeasIqV2[2 * i] = 0.0f;
                    m_NewAll1MeasIqV2[2 * i + 1] = 0.0f;
                }
            }

            // The host table now refers to the persistent buffers themselves, so the next overall
            // pass rewrites what the host sees in place.
            m_Overall1Results["globalEVMV"] = m_NewAll1EvmV;
            m_Overall1Results["globalMagnitudeErrorV"] = m_NewAll1MagErrV;
            m_Overall1Results["globalPhaseErrorV"] = m_NewAll1PhaseErrV;
            m_Overall1Results["globalDecisionPointV"] = m_NewAll1MeasIqV;
            m_Overall1Results["globalDescrambledDecisionPointV"] = m_NewAll1MeasIqV2;
        }

        private void MakeUpOverall2Traces()
        {
            // Places the 1024 source points at indices 512 to 1535 of the 2048-point buffers, with
            // zeros before and after. For example, i = 512 takes evmArray[0], i = 1535 takes
            // evmArray[1023], and m_NewAll2MeasIqV[1024] takes iqArray[0].
            float[] evmArray = (float[])((ManagedVector)m_outputsDataSlot_all2["globalEVMV"]).Data;
            float[] magErrArray = (float[])((ManagedVector)m_outputsDataSlot_all2["globalMagnitudeErrorV"]).Data;
            float[] phaseErrArray = (float[])((ManagedVector)m_outputsDataSlot_all2["globalPhaseErrorV"]).Data;
            float[] iqArray = (float[])((ManagedVector)m_outputsDataSlot_all2["globalDecisionPointV"]).Data;
            float[] descrambledIqArray = (float[])((ManagedVector)m_outputsDataSlot_all2["globalDescrambledDecisionPointV"]).Data;

            if (m_NewAll2EvmV.Count != 2048)
            {
                m_NewAll2EvmV.Resize(2048);
            }
            if (m_NewAll2MagErrV.Count != 2048)
            {
                m_NewAll2MagErrV.Resize(2048);
            }
            if (m_NewAll2PhaseErrV.Count != 2048)
            {
                m_NewAll2PhaseErrV.Resize(2048);
            }
            if (m_NewAll2MeasIqV.Count != 4096)
            {
                m_NewAll2MeasIqV.Resize(4096);
            }
            if (m_NewAll2MeasIqV2.Count != 4096)
            {
                m_NewAll2MeasIqV2.Resize(4096);
            }

            for (int i = 0; i < 2048; ++i)
            {
                if (i >= 512 && i < 1536)
                {
                    m_NewAll2EvmV[i] = evmArray[i - 512];
                    m_NewAll2MagErrV[i] = magErrArray[i - 512];
                    m_NewAll2PhaseErrV[i] = phaseErrArray[i - 512];
                    m_NewAll2MeasIqV[2 * i] = iqArray[2 * (i - 512)];
                    m_NewAll2MeasIqV[2 * i + 1] = iqArray[2 * (i - 512) + 1];
                    m_NewAll2MeasIqV2[2 * i] = descrambledIqArray[2 * (i - 512)];
                    m_NewAll2MeasIqV2[2 * i + 1] = descrambledIqArray[2 * (i - 512) + 1];
                }
                else
                {
                    m_NewAll2EvmV[i] = 0.0f;
                    m_NewAll2MagErrV[i] = 0.0f;
                    m_NewAll2PhaseErrV[i] = 0.0f;
                    m_NewAll2MeasIqV[2 * i] = 0.0f;
                    m_NewAll2MeasIqV[2 * i + 1] = 0.0f;
                    m_NewAll2MeasIqV2[2 * i] = 0.0f;
                    m_NewAll2MeasIqV2[2 * i + 1] = 0.0f;
                }
            }

            // As with overall 1, the host table refers to the persistent buffers.
            m_Overall2Results["globalEVMV"] = m_NewAll2EvmV;
            m_Overall2Results["globalMagnitudeErrorV"] = m_NewAll2MagErrV;
            m_Overall2Results["globalPhaseErrorV"] = m_NewAll2PhaseErrV;
            m_Overall2Results["globalDecisionPointV"] = m_NewAll2MeasIqV;
            m_Overall2Results["globalDescrambledDecisionPointV"] = m_NewAll2MeasIqV2;
        }

        /// <summary>
        /// Requires the descrambledChipV key, which ConstructPilotOutputDataSlot adds when
        /// isCaptureLengthTraceRequired is true. If the key were missing, the cast would yield null
        /// and reading Data would throw.
        /// </summary>
        private void RestoreTracesCaptureThrough(System.Collections.Hashtable bebopResults)
        {
            // restore pilot descrambled traces.
            // The data is moved m_PilotResults, but for the CaptureThroughLength measurement, the new
            // data of m_outputsDataSlot_pilot is copied to m_Pilot. Move m_outputsDataSlot_pilot to m_Pilot again.
            m_PilotResults["descrambledChipV"] = ((ManagedVector)bebopResults["descrambledChipV"]).Data;
        }

        private void TransferResults(System.Collections.Hashtable dstHT, System.Collections.Hashtable srcHT)
        {
            // Copies every key of the engine table into the host table, unwrapping ManagedVector
            // and ManagedBitVector to their Data; other values go across as they are. The exact
            // GetType match means subclasses are copied as wrappers, and a null value would throw.
            // Keys that exist only in the host table keep their old values.
            System.Collections.Hashtable src = srcHT;
            foreach (string key in src.Keys)
            {
                if (src[key].GetType() == typeof(ManagedVector))
                {
                    dstHT[key] = ((ManagedVector)src[key]).Data;
                }
                else if (src[key].GetType() == typeof(ManagedBitVector))
                {
                    dstHT[key] = ((ManagedBitVector)src[key]).Data;
                }
                else
                {
                    dstHT[key] = src[key];
                }
            }
        }

        private void TransferOverAllResults(System.Collections.Hashtable dstHT, System.Collections.Hashtable srcHT)
        {
            // Copies scalars only; the vector entries are left to MakeUpOverall1Traces and
            // MakeUpOverall2Traces, which have already put their padded buffers into the host
            // table.
            System.Collections.Hashtable src = srcHT;
            foreach (string key in src.Keys)
            {
                if (src[key].GetType() != typeof(ManagedVector) && src[key].GetType() != typeof(ManagedBitVector))
                {
                    dstHT[key] = src[key];
                }
            }
        }

        /// <summary>
        /// For Pilot data, the descrambledChipV in varible table is processed to Continuous Queue in memory manager
        /// </summary>
        private void TransferPilotResults(System.Collections.Hashtable dstHT, System.Collections.Hashtable srcHT)
        {
            // Same unwrapping as TransferResults, but descrambledChipV is skipped, so the host's
            // descrambled chips change only through RestoreTracesCaptureThrough on slot 0.
            System.Collections.Hashtable src = srcHT;
            foreach (string key in src.Keys)
            {
                if (key != "descrambledChipV")
                {
                    if (src[key].GetType() == typeof(ManagedVector))
                    {
                        dstHT[key] = ((ManagedVector)src[key]).Data;
                    }
                    else if (src[key].GetType() == typeof(ManagedBitVector))
                    {
                        dstHT[key] = ((ManagedBitVector)src[key]).Data;
                    }
                    else
                    {
                        dstHT[key] = src[key];
                    }
                }
            }
        }

        /// <summary>
        /// To put a valid type for Bebop result vecter.
        /// </summary>
        private void PutVectorIntoBebopVector(float[] srcArray, string bebopString)
        {
            // Writes srcArray into the ManagedVector the engine placed under bebopString in the
            // CDE table. A missing key returns without effect; a value that is not a ManagedVector
            // makes the cast throw.
            var vec = (ManagedVector)m_parameterDataCde[bebopString];

            if (vec == null)
            {
                // When the streaming parameter is set to measurement once option.
                return;
            }

            float[] tempArray;
            // The existing array is reused when its length matches; otherwise a new one is made.
            // Either way, every element is overwritten below.
            if (vec.Data == null || vec.Length != srcArray.Length)
            {
                tempArray = new float[srcArray.Length];
            }
            else
            {
                tempArray = (float[])vec.Data;
            }

            for (int i = 0; i < srcArray.Length; ++i)
            {
                tempArray[i] = srcArray[i];
            }

            // Length and DataStartIndex are reset so the whole array counts, and the wrapper is
            // stored back under the same key.
            vec.Data = tempArray;
            vec.Length = tempArray.Length;
            vec.DataStartIndex = 0;
            m_parameterDataCde[bebopString] = vec;
        }

        private void NextBopErrorCatch()
        {
            // Called after every go; this trace line is written whether or not go failed.
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "BebopInterface.go error", "BebopRhoCdma1xevHandler" );

            int reportcode = BebopInterface.reportError();
            // Only positive report codes overwrite the error ID, so a zero report leaves an
            // earlier error in place. m_noError is not changed here.
            if ( reportcode > 0 )  //if not SUCCESS
                SetBebopErrorNum( reportcode );
        }

        private void SetBebopErrorNum( int errorNum )
        {
            m_Variables["Bebop Error ID"].Value = errorNum;
        }
        #endregion
    }
#pragma warning restore 1591
}
