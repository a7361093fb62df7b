/*
 * Declares the ORFS measurement's work trace buffers, its events, name-based flag readers,
 * offset-table helpers and the setup and execute steps. SetupTask must run before ExecuteTask. On
 * the first run it allocates the three offset tables; on every run it clears them, resets the
 * counters and the done and measured flags, and sizes the per-carrier reference power lists. It
 * then prepares the tables for the method in MeasMethodSelection. ExecuteTask switches on that
 * same property, so both steps must see the same method. The flag properties read m_Variables on
 * every access and cache nothing.
 */
using System;
using System.Collections;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// The ORFS measurement's work buffers, events, setup and execute steps: the members that the
    /// other Orfs files use and that no other file declares.
    /// </summary>
    public partial class Orfs
    {
        /// <summary>
        /// Whether power is present on a carrier (CarrierPwrPresentArray).
        /// </summary>
        public enum YesNoType
        {
            /// <summary>
            /// No is 0 and Yes is 1 by declaration order, so reordering the members changes the
            /// stored values.
            /// </summary>
            No,
            Yes
        }

        public event EventHandler PartialUpdate;
        public event EventHandler AvgCounterUpdated;
        public event EventHandler DemodCompleted;

        /// <summary>
        /// Readonly, so every lock taken on it uses the same object for the life of the
        /// measurement.
        /// </summary>
        private readonly object m_lockObj = new object();

        /// <summary>
        /// Each buffer is created empty with the measurement, and SetupTask leaves all of them as
        /// they are.
        /// </summary>
        private ArraySegmentEx<float> m_tempAvgTrace = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_dtdTrace = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_sweptAverageTrace = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_sweptAverageTrace2 = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_sweptAverageTrace3 = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_sweptTempTrace = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_sweptTempTrace2 = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_sweptTempTrace3 = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_sweptTempAverageTrace = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_sweptTempAverageTrace2 = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_sweptTempAverageTrace3 = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_sweptIntegTrace = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_sweptTempIntegTrace = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_sweptExcepAvgTrace = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_sweptExcepTempAvgTrace = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_iqData = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_sweptData = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_fftDataInVolts = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_filteredData = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_windowRemovedRfEnvelope = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_iqDataForBebop = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_truncatedIFftRfEnvelopeTrace = new ArraySegmentEx<float>();

        /// <summary>
        /// Which side(s) of the carrier each merged offset entry is measured on.
        /// </summary>
        private TargetOffset[] m_offsetRbwTarget = new TargetOffset[MAX_OFFSETS];

        /// <summary>
        /// Set when the next swept reference acquisition is to be thrown away.
        /// </summary>
        private bool m_sweptReferencePowerBlankAcq;

        /// <summary>
        /// Database of platform measured information.
        /// </summary>
        public Hashtable PlatformDatabase
        {
            // The cast throws InvalidCastException when the variable holds something other than a
            // Hashtable; a null value comes back as null.
            get { return (Hashtable)m_Variables["PlatformDatabase"].Value; }
            set { m_Variables["PlatformDatabase"].Value = value; }
        }

        /// <summary>
        /// Each of these flags goes through GetFlag, so a variable whose value is not a bool reads
        /// as false rather than throwing.
        /// </summary>
        private bool DemodEdgeNb16QamSlot { get { return GetFlag("demodEdgeNb16QamSlotFlag"); } }
        private bool DemodEdgeNb32QamSlot { get { return GetFlag("demodEdgeNb32QamSlotFlag"); } }
        private bool DemodEdgeHbQpskSlot { get { return GetFlag("demodEdgeHbQpskSlotFlag"); } }
        private bool DemodEdgeHb16QamSlot { get { return GetFlag("demodEdgeHb16QamSlotFlag"); } }
        private bool DemodEdgeHb32QamSlot { get { return GetFlag("demodEdgeHb32QamSlotFlag"); } }
        private bool HighSymbolRateModeFlag { get { return GetFlag("highSymbolRateModeFlag"); } }
        private bool SelectiveSyncForTscSyncFlag { get { return GetFlag("SelectiveSyncForTscSyncFlag"); } }
        private bool SSyncTsc_selectNb8PskSlotFlag { get { return GetFlag("SSyncTsc_selectNb8PskSlotFlag"); } }
        private bool SSyncTsc_selectNb16QamSlotFlag { get { return GetFlag("SSyncTsc_selectNb16QamSlotFlag"); } }
        private bool SSyncTsc_selectNb32QamSlotFlag { get { return GetFlag("SSyncTsc_selectNb32QamSlotFlag"); } }
        private bool SSyncTsc_selectHbQpskSlotFlag { get { return GetFlag("SSyncTsc_selectHbQpskSlotFlag"); } }
        private bool SSyncTsc_selectHb16QamSlotFlag { get { return GetFlag("SSyncTsc_selectHb16QamSlotFlag"); } }
        private bool SSyncTsc_selectHb32QamSlotFlag { get { return GetFlag("SSyncTsc_selectHb32QamSlotFlag"); } }
        private bool SSyncTsc_selectNbGmskSlotFlag { get { return GetFlag("SSyncTsc_selectNbGmskSlotFlag"); } }
        private bool SSyncTsc_selectNbOscDLSlotFlag { get { return GetFlag("SSyncTsc_selectNbOscDLSlotFlag"); } }

        private bool GetFlag(string name)
        {
            // A null value, or a value of another type such as a boxed int 1, fails the "is bool"
            // test and gives false.
            object value = m_Variables[name].Value;
            return value is bool && (bool)value;
        }

        /// <summary>
        /// A table of offset entries whose result arrays hold the negative (0) and positive (1)
        /// side.
        /// </summary>
        private static OffsetInformationType[] NewOffsetTable(int length)
        {
            // Every entry gets its own two-element arrays, so no two entries share result storage
            // and ClearOffsetResults can clear indexes 0 and 1 of each.
            OffsetInformationType[] table = new OffsetInformationType[length];
            for (int i = 0; i < length; i++)
            {
                table[i].ModDBm = new double[2];
                table[i].ModDBc = new double[2];
                table[i].TransDBm = new double[2];
                table[i].TransDBc = new double[2];
            }
            return table;
        }

        private static void ClearOffsetResults(OffsetInformationType[] table)
        {
            for (int i = 0; i < table.Length; i++)
            {
                // Clears the existing arrays in place instead of replacing them, so the arrays
                // NewOffsetTable made stay in use; traces go back to null and failure flags to
                // false.
                Array.Clear(table[i].ModDBm, 0, 2);
                Array.Clear(table[i].ModDBc, 0, 2);
                Array.Clear(table[i].TransDBm, 0, 2);
                Array.Clear(table[i].TransDBc, 0, 2);
                table[i].ModAverageTrace = null;
                table[i].TransPeakHoldTrace = null;
                table[i].ModFailure = false;
                table[i].TransFailure = false;
            }
        }

        /// <summary>
        /// Custom multi-offset lists measure modulation and switching in two passes: the first
        /// pass measures modulation only; forSwitching turns the offsets over to switching for
        /// the second pass (false turns them back to modulation).
        /// </summary>
        private void InitializeSettingsForMswCustom(bool forSwitching)
        {
            // The loop stops at whichever is smaller, m_numberOfOffsets or m_info.Length, so a
            // count larger than the table never indexes past its end.
            for (int i = 0; i < m_numberOfOffsets && i < m_info.Length; i++)
            {
                // For example, with NumModOffsets 3 and NumTransOffsets 2: the modulation pass
                // selects offsets 0 to 2 for modulation and none for switching, and the switching
                // pass selects offsets 0 and 1 for switching and none for modulation.
                m_info[i].ModSel = !forSwitching && i < NumModOffsets;
                m_info[i].TransSel = forSwitching && i < NumTransOffsets;
            }
            // Averaging and the side counter start again, so the second pass does not carry counts
            // over from the first.
            m_averageCount = 0;
            m_dtdNegPos = 0;
            // Entering the switching pass marks modulation done; the modulation pass marks
            // switching done.
            m_doneWithMod = forSwitching;
            m_doneWithTrans = !forSwitching;
            // The switching reference power is measured again at the start of each pass.
            m_multiOffsetTransRefPowerMeasured = false;
        }

        protected override void SetupTask()
        {
            // The tables are allocated only when m_multiOffsetInfo is null, and all three are made
            // together, so later runs reuse them and only clear their results.
            if (m_multiOffsetInfo == null)
            {
                m_multiOffsetInfo = NewOffsetTable(MAX_OFFSETS);
                m_singleOffsetInfo = NewOffsetTable(2);
                m_carrierOffsetInfo = NewOffsetTable(MAX_NUM_OF_CARRIERS);
            }
            ClearOffsetResults(m_multiOffsetInfo);
            ClearOffsetResults(m_singleOffsetInfo);
            ClearOffsetResults(m_carrierOffsetInfo);
            if (m_filterCoef == null)
            {
                m_filterCoef = new ArrayList();
            }

            // With averaging off the count is 1; with it on, AverageBursts of 0 or less still
            // gives 1, and AverageBursts 10 gives 10.
            m_averageNumber = AverageState ? Math.Max(1, AverageBursts) : 1;
            m_averageCount = 0;
            m_offsetIndex = 0;
            m_carrierIndex = 0;
            m_dtdNegPos = 0;
            m_progressCounter = 0;
            m_fftProgressCounter = 0;
            m_dtdProgressCounter = 0;
            m_carProgressCounter = 0;
            m_sweptRefMeasProgressCounter = 0;
            m_sweptExcepNarrowProgressCounter = 0;
            m_doneWithFft = false;
            m_doneWithMod = false;
            m_doneWithTrans = false;
            m_skipDtd = false;
            m_syncFailed = false;
            m_multiOffsetModRefPowerMeasured = false;
            m_multiOffsetModRefPowerMeasuredFor30kRbw = false;
            m_multiOffsetModRefPowerMeasuredFor100kRbw = false;
            m_multiOffsetModRefPowerMeasuredFor300kRbw = false;
            m_multiOffsetTransRefPowerMeasured = false;
            m_sweptReferencePowerMeasured = false;
            m_sweptReferencePowerMeasuredFor30kRbw = false;
            m_sweptReferencePowerMeasuredFor100kRbw = false;
            m_sweptReferencePowerMeasuredFor300kRbw = false;
            m_sweptFreqScanMeasuredFor30kRbwForException = false;
            m_sweptFreqScanMeasuredFor30kRbwForAdaptive = false;
            m_sweptLowerFreqScanMeasuredFor30kRbwForAdaptive = false;
            m_sweptUpperFreqScanMeasuredFor30kRbwForAdaptive = false;
            m_sweptFreqScanMeasuredCountFor30kRbwForAdaptive = 0;
            m_sweptReferencePowerCarrierIndex = 0;
            m_sweptReferencePowerBlankAcq = false;
            AveragePercentage = 0.0;
            // One reference power per carrier, filled as each carrier is measured.
            ModCarrRefPowerList = new double[Math.Max(1, NumOfCarriers)];
            // Math.Max keeps one entry when NumOfCarriers is 0 or negative; both lists are new on
            // every setup, so no value from an earlier run remains.
            TransCarrRefPowerList = new double[Math.Max(1, NumOfCarriers)];

            switch (MeasMethodSelection)
            {
                case MeasMethod.SingleOffset:
                    SetupSingleOffsetMeas();
                    break;
                case MeasMethod.Swept:
                    // The swept path uses the multi-offset table, and m_numberOfOffsets is set to
                    // 1 after InitialiseOffsetSettings has run.
                    m_info = m_multiOffsetInfo;
                    InitialiseOffsetSettings();
                    m_numberOfOffsets = 1;
                    SetupSweptFrequencyScanMeasParams();
                    break;
                default:
                    m_info = m_multiOffsetInfo;
                    InitialiseOffsetSettings();
                    if (MultiOffsetFrequencyList == MultiOffsetFreqencyList.Custom && MeasTypeSelection == MeasType.ModAndSwitch)
                    {
                        // InitializeSettingsForMswCustom(false) sets m_doneWithTrans true, as it
                        // does for a modulation pass; clearing both flags afterwards keeps the
                        // switching pass pending for this run.
                        InitializeSettingsForMswCustom(false);
                        m_doneWithMod = false;
                        m_doneWithTrans = false;
                    }
                    // For example, 5 offsets and 10 averages give 5 * 2 * 10 = 100; the result is
                    // at least 1 even when m_numberOfOffsets is 0.
                    m_total = Math.Max(1, m_numberOfOffsets * 2 * m_averageNumber);
                    break;
            }
        }

        protected override void ExecuteTask()
        {
            // After an abort, no measurement step runs.
            if (m_Aborted)
            {
                return;
            }

            // Must take the same branch as SetupTask did, because each method's execute step
            // relies on the tables and counts that its setup branch prepared.
            switch (MeasMethodSelection)
            {
                case MeasMethod.SingleOffset:
                    ExecuteSingleOffsetMeas();
                    break;
                case MeasMethod.Swept:
                    ExecuteSweptMeas();
                    break;
                default:
                    ExecuteMultiOffsetMeas();
                    break;
            }
        }
    }
}
