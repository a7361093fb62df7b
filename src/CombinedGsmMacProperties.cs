/*
 * Exposes the measurement's settings and results as typed properties over the shared m_Variables
 * store: each getter casts the stored object and each setter replaces it, so the engine and
 * outside callers read and write the same entries keyed by NameStrings. Result arrays returned
 * here are the instances the measurement loops fill, and per-burst arrays are laid out as
 * sweepIndex * MAX_NUM_OF_BURSTS + burstIndex.
 */
namespace Agilent.SA.MAC
{
    using Agilent.SA.BackusDsp;
    using Agilent.SA.InstInterfaces;
    using System.ComponentModel;
    using Agilent.SA.MAC.OrfsMac;
    using Agilent.Common.MemoryManager;
    using Agilent.SA.Utils;

    partial class CombinedGsm
    {
        #region Properties

        #region TrGsmr Care params & results
        /// <summary>
        /// Passed to both handler constructors in Initialize, so it must be assigned before
        /// Initialize; it starts null.
        /// </summary>
        [Category("BebopServer")]
        public IBebopServer BebopServer
        {
            get { return (IBebopServer)m_Variables["BebopServer"].Value; }
            set { m_Variables["BebopServer"].Value = value; }
        }

        #region CareParams

        #region Timinig

        /// <summary>
        /// The same array as m_DataValid, one flag per sweep, cleared by Execute and set by
        /// DoMeasLoop. There is no setter, so the instance stays shared.
        /// </summary>
        [Category("Cgsm Mac Parameters")]
        public bool[] BebopSuccess
        {
            get { return (bool[])m_Variables[NameStrings.BebopSuccess].Value; }
        }


        /// <summary>
        /// True when GetPhysicsResults accepted the last capture. False when it rejected the
        /// capture or when no IQ analysis was active.
        /// </summary>
        [Category("Cgsm Mac Parameters")]
        public bool CaptureSuccess
        {
            get { return (bool)m_Variables[NameStrings.CaptureSuccess].Value; }
        }

        /// <summary>
        /// The loops read the field m_RadioFormat, which refers to the array created in
        /// ConstructVariables. Element writes to that array reach them; a replaced array does not.
        /// </summary>
        [Category("Cgsm Mac Parameters")]
        public RadioFormatType[] RadioFormat
        {
            get { return (RadioFormatType[])m_Variables[NameStrings.RadioFormat].Value; }
            set { m_Variables[NameStrings.RadioFormat].Value = value; }
        }

        /// <summary>
        /// Duration of one sweep's capture in seconds. With the split it is divided between the two
        /// list elements.
        /// </summary>
        [Category("Cgsm Mac Parameters")]
        public double MeasCycleTime
        {
            get { return (double)m_Variables[NameStrings.MeasCycleTime].Value; }
            set { m_Variables[NameStrings.MeasCycleTime].Value = value; }
        }

        /// <summary>
        /// Bursts per sweep; every burst bitmap is read over bits 0 to NumOfBursts - 1.
        /// </summary>
        [Category("Cgsm Mac Parameters")]
        public int NumOfBursts
        {
            get { return (int)m_Variables[NameStrings.NumOfBursts].Value; }
            set { m_Variables[NameStrings.NumOfBursts].Value = value; }
        }

        /// <summary>
        /// Bursts per back-to-back group; a value above 1 disables the attenuation split.
        /// </summary>
        [Category("Cgsm Mac Parameters")]
        public int NumOfContBursts
        {
            get { return (int)m_Variables[NameStrings.NumOfContBursts].Value; }
            set { m_Variables[NameStrings.NumOfContBursts].Value = value; }
        }

        [Category("Cgsm Mac Parameters")]
        public double MeasOffset
        {
            get { return (double)m_Variables[NameStrings.MeasOffset].Value; }
            set { m_Variables[NameStrings.MeasOffset].Value = value; }
        }

        /// <summary>
        /// Spacing in seconds between burst groups.
        /// </summary>
        [Category("Cgsm Mac Parameters")]
        public double BurstInterval
        {
            get { return (double)m_Variables[NameStrings.BurstInterval].Value; }
            set { m_Variables[NameStrings.BurstInterval].Value = value; }
        }

        [Category("Cgsm Mac Parameters")]
        public ListInfo.ListInfoGateSource ListGateSource
        {
            get { return (ListInfo.ListInfoGateSource)m_Variables[NameStrings.ListGateSource].Value; }
            set { m_Variables[NameStrings.ListGateSource].Value = value; }
        }

        [Category("Cgsm Mac Parameters")]
        public double ListGateRecovery
        {
            get { return (double)m_Variables[NameStrings.ListGateRecovery].Value; }
            set { m_Variables[NameStrings.ListGateRecovery].Value = value; }
        }

        /// <summary>
        /// One frequency per sweep, with element 0 also used as the capture's center frequency.
        /// PrepareVectors sizes it to MAX_NUM_OF_FREQUENCY.
        /// </summary>
        [Category("Cgsm Mac Parameters")]
        public double[] ListFrequency
        {
            get { return (double[])m_Variables[NameStrings.ListFrequency].Value; }
            set { m_Variables[NameStrings.ListFrequency].Value = value; }
        }
        #endregion

        #region Measurement State
        /// <summary>
        /// Requested split; SetupIqAcquisition may decline it, and m_UseEAttenSwitch then holds
        /// false.
        /// </summary>
        [Category("Cgsm Mac Parameters")]
        public bool UseEAttenSwitch
        {
            get { return (bool)m_Variables[NameStrings.UseEAttenSwitch].Value; }
            set { m_Variables[NameStrings.UseEAttenSwitch].Value = value; }
        }

        /// <summary>
        /// Number of bursts captured in the attenuated element before the switch; it must be
        /// between 1 and NumOfBursts - 1.
        /// </summary>
        [Category("Cgsm Mac Parameters")]
        public int EAttenBurstOffset
        {
            get { return (int)m_Variables[NameStrings.EAttenBurstOffset].Value; }
            set { m_Variables[NameStrings.EAttenBurstOffset].Value = value; }
        }

        /// <summary>
        /// Gate recovery of the attenuated element, also subtracted when both elements' timings are
        /// computed.
        /// </summary>
        [Category("Cgsm Mac Parameters")]
        public double EAttenGateRecovery
        {
            get { return (double)m_Variables[NameStrings.EAttenGateRecovery].Value; }
            set { m_Variables[NameStrings.EAttenGateRecovery].Value = value; }
        }

        [Category("Cgsm Mac Parameters")]
        public bool BebopState
        {
            get { return (bool)m_Variables[NameStrings.BebopState].Value; }
            set { m_Variables[NameStrings.BebopState].Value = value; }
        }

        [Category("Cgsm Mac Parameters")]
        public bool PvtState
        {
            get { return (bool)m_Variables[NameStrings.PvtState].Value; }
            set { m_Variables[NameStrings.PvtState].Value = value; }
        }

        [Category("Cgsm Mac Parameters")]
        public bool OrfsState
        {
            get { return (bool)m_Variables[NameStrings.OrfsState].Value; }
            set { m_Variables[NameStrings.OrfsState].Value = value; }
        }

        [Category("Cgsm Mac Parameters")]
        public bool PvtSecondaryState
        {
            get { return (bool)m_Variables[NameStrings.PvtSecondaryState].Value; }
            set { m_Variables[NameStrings.PvtSecondaryState].Value = value; }
        }

        /// <summary>
        /// Burst bitmaps: bit i selects burst i for that analysis.
        /// </summary>
        [Category("Cgsm Mac Parameters")]
        public int PferTestBitMap
        {
            get { return (int)m_Variables[NameStrings.PferTestBitMap].Value; }
            set { m_Variables[NameStrings.PferTestBitMap].Value = value; }
        }

        [Category("Cgsm Mac Parameters")]
        public int EdgeTestBitMap
        {
            get { return (int)m_Variables[NameStrings.EdgeTestBitMap].Value; }
            set { m_Variables[NameStrings.EdgeTestBitMap].Value = value; }
        }

        /// <summary>
        /// Two-word PvT selection, ORed with PvTBitMapBackup, so a burst is used if any of the four
        /// words selects it.
        /// </summary>
        [Category("Cgsm Mac Parameters")]
        public int[] PvTBitMap
        {
            get { return (int[])m_Variables[NameStrings.PvTBitMap].Value; }
            set { m_Variables[NameStrings.PvTBitMap].Value = value; }
        }

        [Category("Cgsm Mac Parameters")]
        public int[] PvTBitMapBackup
        {
            get { return (int[])m_Variables[NameStrings.PvTBitMapBackup].Value; }
            set { m_Variables[NameStrings.PvTBitMapBackup].Value = value; }
        }

        [Category("Cgsm Mac Parameters")]
        public int ORFSBitMap
        {
            get { return (int)m_Variables[NameStrings.ORFSBitMap].Value; }
            set { m_Variables[NameStrings.ORFSBitMap].Value = value; }
        }

        /// <summary>
        /// Sweep count, copied into m_NumOfSweep at setup.
        /// </summary>
        [Category("Cgsm Mac Parameters")]
        public int NumOfSweep
        {
            get { return (int)m_Variables[NameStrings.NumOfSweep].Value; }
            set { m_Variables[NameStrings.NumOfSweep].Value = value; }
        }

        [Category("Cgsm Mac Parameters")]
        public int[] IqConfigToFreqIndex
        {
            get { return (int[])m_Variables[NameStrings.IqConfigToFreqIndex].Value; }
            set { m_Variables[NameStrings.IqConfigToFreqIndex].Value = value; }
        }

        /// <summary>
        /// Swept acquisitions above this center frequency run with the preamp off.
        /// </summary>
        [Category("Cgsm Mac Parameters")]
        public double PreampMaxFreq
        {
            get { return (double)m_Variables[NameStrings.PreampMaxFreq].Value; }
            set { m_Variables[NameStrings.PreampMaxFreq].Value = value; }
        }

        #endregion

        #region Averaging
        [Category("Cgsm Mac Parameters")]
        public bool AverageState
        {
            get { return (bool)m_Variables[NameStrings.AverageState].Value; }
            set { m_Variables[NameStrings.AverageState].Value = value; }
        }

        /// <summary>
        /// AverageNumber - AverageCounter gives the steps remaining. SetupTask resets the counter
        /// to 0.
        /// </summary>
        [Category("Cgsm Mac Parameters")]
        public int AverageNumber
        {
            get { return (int)m_Variables[NameStrings.AverageNumber].Value; }
            set { m_Variables[NameStrings.AverageNumber].Value = value; }
        }

        [Category("Cgsm Mac Parameters")]
        public int AverageCounter
        {
            get { return (int)m_Variables[NameStrings.AverageCounter].Value; }
            set { m_Variables[NameStrings.AverageCounter].Value = value; }
        }

        [Category("Cgsm Mac Parameters")]
        public int AverageDemodNumber
        {
            get { return (int)m_Variables[NameStrings.AverageDemodNumber].Value; }
            set { m_Variables[NameStrings.AverageDemodNumber].Value = value; }
        }

        [Category("Cgsm Mac Parameters")]
        public int AverageOrfsNumber
        {
            get { return (int)m_Variables[NameStrings.AverageOrfsNumber].Value; }
            set { m_Variables[NameStrings.AverageOrfsNumber].Value = value; }
        }

        [Category("Cgsm Mac Parameters")]
        public int AveragePvTNumber
        {
            get { return (int)m_Variables[NameStrings.AveragePvTNumber].Value; }
            set { m_Variables[NameStrings.AveragePvTNumber].Value = value; }
        }

        /// <summary>
        /// Outputs of SetMeasActiveFlags. ExecuteTask recomputes all five on every run, so writes
        /// between runs are overwritten.
        /// </summary>
        [Category("Cgsm Mac Parameters")]
        public bool BebopStateActive
        {
            get { return (bool)m_Variables[NameStrings.BebopStateActive].Value; }
            set { m_Variables[NameStrings.BebopStateActive].Value = value; }
        }

        [Category("Cgsm Mac Parameters")]
        public bool OrfsStateActive
        {
            get { return (bool)m_Variables[NameStrings.OrfsStateActive].Value; }
            set { m_Variables[NameStrings.OrfsStateActive].Value = value; }
        }

        [Category("Cgsm Mac Parameters")]
        public bool PvtStateActive
        {
            get { return (bool)m_Variables[NameStrings.PvtStateActive].Value; }
            set { m_Variables[NameStrings.PvtStateActive].Value = value; }
        }

        [Category("Cgsm Mac Parameters")]
        public bool HarmonicsStateActive
        {
            get { return (bool)m_Variables[NameStrings.HarmonicsStateActive].Value; }
            set { m_Variables[NameStrings.HarmonicsStateActive].Value = value; }
        }

        [Category("Cgsm Mac Parameters")]
        public bool ZeroSpanStateActive
        {
            get { return (bool)m_Variables[NameStrings.ZeroSpanStateActive].Value; }
            set { m_Variables[NameStrings.ZeroSpanStateActive].Value = value; }
        }

        /// <summary>
        /// Pipelined acquisition request, applied only when no swept acquisition is active.
        /// </summary>
        [Category("Cgsm Mac Parameters")]
        public bool PipelinedAcqEnabledLocal
        {
            get { return (bool)m_Variables[NameStrings.PipelinedAcqEnabledLocal].Value; }
            set { m_Variables[NameStrings.PipelinedAcqEnabledLocal].Value = value; }
        }
        #endregion

        #endregion

        #region CareParams

        #region Common
        /// <summary>
        /// Used for the half-symbol T0 shifts and the ORFS window sizes, and passed to both
        /// handlers.
        /// </summary>
        [Category("Bebop Handler Parameters")]
        public double SymbolRate
        {
            get { return (double)m_Variables[NameStrings.SymbolRate].Value; }
            set { m_Variables[NameStrings.SymbolRate].Value = value; }
        }

        [Category("Bebop Handler Parameters")]
        public bool SpectralInversionFlag
        {
            get { return (bool)m_Variables[NameStrings.SpectralInversionFlag].Value; }
            set { m_Variables[NameStrings.SpectralInversionFlag].Value = value; }
        }

        /// <summary>
        /// Passed to both handlers; on the Pfer path, 1 also suppresses the TSC result.
        /// </summary>
        [Category("Bebop Handler Parameters")]
        public int SyncMode
        {
            get { return (int)m_Variables[NameStrings.SyncMode].Value; }
            set { m_Variables[NameStrings.SyncMode].Value = value; }
        }
        #endregion

        #region Control in Pfer
        [Category("Bebop Pfer Handler Parameters")]
        public bool MultiCarrierTolerantFilterOnFlag
        {
            get { return (bool)m_Variables[NameStrings.MultiCarrierTolerantFilterOnFlag].Value; }
            set { m_Variables[NameStrings.MultiCarrierTolerantFilterOnFlag].Value = value; }
        }

        /// <summary>
        /// Pfer handler settings, copied into the handler on the first burst of each sweep.
        /// </summary>
        [Category("Bebop Pfer Handler Parameters")]
        public string FlexModulationFormat
        {
            get { return (string)m_Variables[NameStrings.FlexModulationFormat].Value; }
            set { m_Variables[NameStrings.FlexModulationFormat].Value = value; }
        }

        [Category("Bebop Pfer Handler Parameters")]
        public double IfFrequency
        {
            get { return (double)m_Variables[NameStrings.IfFrequency].Value; }
            set { m_Variables[NameStrings.IfFrequency].Value = value; }
        }

        [Category("Bebop Pfer Handler Parameters")]
        public bool AutoSync
        {
            get { return (bool)m_Variables[NameStrings.AutoSync].Value; }
            set { m_Variables[NameStrings.AutoSync].Value = value; }
        }

        [Category("Bebop Pfer Handler Parameters")]
        public int CarrierMode
        {
            get { return (int)m_Variables[NameStrings.CarrierMode].Value; }
            set { m_Variables[NameStrings.CarrierMode].Value = value; }
        }

        [Category("Bebop Pfer Handler Parameters")]
        public bool BurstAlignGsmHalfBitOffsetFlag
        {
            get { return (bool)m_Variables[NameStrings.BurstAlignGsmHalfBitOffsetFlag].Value; }
            set { m_Variables[NameStrings.BurstAlignGsmHalfBitOffsetFlag].Value = value; }
        }

        [Category("Bebop Pfer Handler Parameters")]
        public bool DemodBitsComputeFlag
        {
            get { return (bool)m_Variables[NameStrings.DemodBitsComputeFlag].Value; }
            set { m_Variables[NameStrings.DemodBitsComputeFlag].Value = value; }
        }

        [Category("Bebop Pfer Handler Parameters")]
        public bool IqConstellationComputeFlag
        {
            get { return (bool)m_Variables[NameStrings.IqConstellationComputeFlag].Value; }
            set { m_Variables[NameStrings.IqConstellationComputeFlag].Value = value; }
        }

        [Category("Bebop Pfer Handler Parameters")]
        public bool IqOffsetComputeFlag
        {
            get { return (bool)m_Variables[NameStrings.IqOffsetComputeFlag].Value; }
            set { m_Variables[NameStrings.IqOffsetComputeFlag].Value = value; }
        }
        
        [Category("Bebop Pfer Handler Parameters")]
        public bool T0OnlyComputeFlag
        {
            get { return (bool)m_Variables[NameStrings.T0OnlyComputeFlag].Value; }
            set { m_Variables[NameStrings.T0OnlyComputeFlag].Value = value; }
        }

        /// <summary>
        /// Not forwarded: DoBebopProcessPfer sends 0 as the time slot number.
        /// </summary>
        [Category("Bebop Pfer Handler Parameters")]
        public int TimeSlotNo {
            get { return (int)m_Variables[NameStrings.TimeSlotNo].Value; }
            set { m_Variables[NameStrings.TimeSlotNo].Value = value; }
        }

        [Category("Bebop Pfer Handler Parameters")]
        public bool TimeSlotOnFlag
        {
            get { return (bool)m_Variables[NameStrings.TimeSlotOnFlag].Value; }
            set { m_Variables[NameStrings.TimeSlotOnFlag].Value = value; }
        }

        /// <summary>
        /// Besides going to the Pfer handler, it selects the PvT useful time through
        /// GetGsmBurstTypeIndex.
        /// </summary>
        [Category("Bebop Pfer Handler Parameters")]
        public int TimeSlotType
        {
            get { return (int)m_Variables[NameStrings.TimeSlotType].Value; }
            set { m_Variables[NameStrings.TimeSlotType].Value = value; }
        }

        [Category("Bebop Pfer Handler Parameters")]
        public int PreTriggerPoints
        {
            get { return (int)m_Variables[NameStrings.PreTriggerPoints].Value; }
            set { m_Variables[NameStrings.PreTriggerPoints].Value = value; }
        }
        #endregion

        #region Control in Edge
        /// <summary>
        /// EDGE handler settings, copied on each sweep's first burst. SlotSyncMode and
        /// ManualSlotIndex are sent as 0 there instead.
        /// </summary>
        [Category("Bebop EdgeEvm Handler Parameters")]
        public int SlotSyncMode
        {
            get { return (int)m_Variables[NameStrings.SlotSyncMode].Value; }
            set { m_Variables[NameStrings.SlotSyncMode].Value = value; }
        }

        [Category("Bebop EdgeEvm Handler Parameters")]
        public int ManualTscIndex
        {
            get { return (int)m_Variables[NameStrings.ManualTscIndex].Value; }
            set { m_Variables[NameStrings.ManualTscIndex].Value = value; }
        }

        [Category("Bebop EdgeEvm Handler Parameters")]
        public bool CompensatePolarTimeSkew
        {
            get { return (bool)m_Variables[NameStrings.CompensatePolarTimeSkew].Value; }
            set { m_Variables[NameStrings.CompensatePolarTimeSkew].Value = value; }
        }

        [Category("Bebop EdgeEvm Handler Parameters")]
        public int ManualSlotIndex
        {
            get { return (int)m_Variables[NameStrings.ManualSlotIndex].Value; }
            set { m_Variables[NameStrings.ManualSlotIndex].Value = value; }
        }

        [Category("Bebop EdgeEvm Handler Parameters")]
        public int ManualSymbolDelay
        {
            get { return (int)m_Variables[NameStrings.ManualSymbolDelay].Value; }
            set { m_Variables[NameStrings.ManualSymbolDelay].Value = value; }
        }
        [Category("Bebop EdgeEvm Handler Parameters")]
        public int TscSyncMode
        {
            get { return (int)m_Variables[NameStrings.TscSyncMode].Value; }
            set { m_Variables[NameStrings.TscSyncMode].Value = value; }
        }

        [Category("Bebop EdgeEvm Handler Parameters")]
        public bool CompensateDroop
        {
            get { return (bool)m_Variables[NameStrings.CompensateDroop].Value; }
            set { m_Variables[NameStrings.CompensateDroop].Value = value; }
        }
        #endregion

        #endregion
        #endregion

        #region TrGsmr Result params & results
        #region AcqResults

        /// <summary>
        /// Read-only views of the entries that GetPhysicsResults and PrepareVectors fill.
        /// </summary>
        [Category("Measurement Results")]
        public ArraySegmentEx<float> IqAcqDataFloat => (ArraySegmentEx<float>)m_Variables[NameStrings.IqAcqDataFloat].Value;

        [Category("Measurement Results")]
        public int SingleAcqSamples => (int)m_Variables[NameStrings.SingleAcqSamples].Value;

        [Category("Measurement Results")]
        public double TriggerInterpolatorTimeSr => (double)m_Variables[NameStrings.TriggerInterpolatorTimeSr].Value;

        [Category("Measurement Results")]
        public double TriggerDelaySr => (double)m_Variables[NameStrings.TriggerDelaySr].Value;

        [Category("Measurement Results")]
        public ArraySegmentEx<float> IQMagSqr => (ArraySegmentEx<float>)m_Variables[NameStrings.IQMagSqr].Value;

        [Category("Measurement Results")]
        public double MaxRfEnvPower => (double)m_Variables[NameStrings.MaxRfEnvPower].Value;

        /// <summary>
        /// T0 per burst in samples from the slice start, after the Pfer half-symbol shift; bursts
        /// without a T0 hold the fill-in value.
        /// </summary>
        [Category("Measurement Results")]
        public double[] EachT0OffsetRaw => (double[])m_Variables[NameStrings.EachT0OffsetRaw].Value;

        [Category("Measurement Results")]
        public int[] EachFreqStart => (int[])m_Variables[NameStrings.EachFreqStart].Value;

        [Category("Measurement Results")]
        public int[] EachFreqLength => (int[])m_Variables[NameStrings.EachFreqLength].Value;

        /// <summary>
        /// Slice start sample per burst; -1 for bursts not located.
        /// </summary>
        [Category("Measurement Results")]
        public int[] EachBurstMeasStart => (int[])m_Variables[NameStrings.EachBurstMeasStart].Value;

        [Category("Measurement Results")]
        public int BurstLengthInSample => (int)m_Variables[NameStrings.BurstLengthInSample].Value;
        #endregion AcqResults

        #region PferResults

        /// <summary>
        /// Per-sweep Pfer summaries, left as invalid markers unless every analysed burst of that
        /// sweep succeeded.
        /// </summary>
        [Category("Measurement Results")]
        public double[] PferAvgRmsPhaseError => (double[])m_Variables[NameStrings.PferAvgRmsPhaseError].Value;

        [Category("Measurement Results")]
        public double[] PferAvgPeakPhaseError => (double[])m_Variables[NameStrings.PferAvgPeakPhaseError].Value;

        [Category("Measurement Results")]
        public double[] PferAvgPeakPhaseSymbol => (double[])m_Variables[NameStrings.PferAvgPeakPhaseSymbol].Value;

        [Category("Measurement Results")]
        public double[] PferAvgFrequencyError => (double[])m_Variables[NameStrings.PferAvgFrequencyError].Value;

        [Category("Measurement Results")]
        public double[] PferAvgIqOffset => (double[])m_Variables[NameStrings.PferAvgIqOffset].Value;

        [Category("Measurement Results")]
        public double[] PferAvgT0Offset => (double[])m_Variables[NameStrings.PferAvgT0Offset].Value;

        [Category("Measurement Results")]
        public double[] PferMaxRmsPhaseError => (double[])m_Variables[NameStrings.PferMaxRmsPhaseError].Value;

        [Category("Measurement Results")]
        public double[] PferMaxPeakPhaseError => (double[])m_Variables[NameStrings.PferMaxPeakPhaseError].Value;

        [Category("Measurement Results")]
        public double[] PferMaxPeakPhaseSymbol => (double[])m_Variables[NameStrings.PferMaxPeakPhaseSymbol].Value;

        [Category("Measurement Results")]
        public double[] PferMaxFrequencyError => (double[])m_Variables[NameStrings.PferMaxFrequencyError].Value;

        [Category("Measurement Results")]
        public double[] PferMaxIqOffset => (double[])m_Variables[NameStrings.PferMaxIqOffset].Value;

        [Category("Measurement Results")]
        public double[] PferMaxT0Offset => (double[])m_Variables[NameStrings.PferMaxT0Offset].Value;

        [Category("Measurement Results")]
        public int[] PferTSC => (int[])m_Variables[NameStrings.PferTSC].Value;

        /// <summary>
        /// Per-burst Pfer values at sweepIndex × 16 + burstIndex.
        /// </summary>
        [Category("Measurement Results")]
        public double[] EachPferRmsPhaseError => (double[])m_Variables[NameStrings.EachPferRmsPhaseError].Value;

        [Category("Measurement Results")]
        public double[] EachPferPeakPhaseError => (double[])m_Variables[NameStrings.EachPferPeakPhaseError].Value;

        [Category("Measurement Results")]
        public double[] EachPferPeakPhaseSymbol => (double[])m_Variables[NameStrings.EachPferPeakPhaseSymbol].Value;

        [Category("Measurement Results")]
        public double[] EachPferFrequencyError => (double[])m_Variables[NameStrings.EachPferFrequencyError].Value;

        [Category("Measurement Results")]
        public double[] EachIqOffset => (double[])m_Variables[NameStrings.EachIqOffset].Value;

        /// <summary>
        /// Per-burst T0 residue in seconds, after the margin, group-delay and interpolator
        /// corrections.
        /// </summary>
        [Category("Measurement Results")]
        public double[] EachT0Offset => (double[])m_Variables[NameStrings.EachT0Offset].Value;

        [Category("Measurement Results")]
        public int[] EachTSC => (int[])m_Variables[NameStrings.EachTSC].Value;

        #endregion

        #region Measurement Results for EDGE EVM

        /// <summary>
        /// Per-sweep EDGE summaries.
        /// </summary>
        [Category("Measurement Results")]
        public double[] EdgeEvm95th => (double[])m_Variables[NameStrings.EdgeEvm95th].Value;

        [Category("Measurement Results")]
        public double[] EdgeEvmRms => (double[])m_Variables[NameStrings.EdgeEvmRms].Value;

        [Category("Measurement Results")]
        public double[] EdgeEvmRmsMax => (double[])m_Variables[NameStrings.EdgeEvmRmsMax].Value;

        [Category("Measurement Results")]
        public double[] EdgeEvmPeak => (double[])m_Variables[NameStrings.EdgeEvmPeak].Value;

        [Category("Measurement Results")]
        public double[] EdgeEvmPeakMax => (double[])m_Variables[NameStrings.EdgeEvmPeakMax].Value;

        [Category("Measurement Results")]
        public double[] EdgeMagErr => (double[])m_Variables[NameStrings.EdgeMagErr].Value;

        [Category("Measurement Results")]
        public double[] EdgeMagErrMax => (double[])m_Variables[NameStrings.EdgeMagErrMax].Value;

        [Category("Measurement Results")]
        public double[] EdgeMagPeak => (double[])m_Variables[NameStrings.EdgeMagPeak].Value;

        [Category("Measurement Results")]
        public double[] EdgeMagPeakMax => (double[])m_Variables[NameStrings.EdgeMagPeakMax].Value;

        [Category("Measurement Results")]
        public double[] EdgePhaseErr => (double[])m_Variables[NameStrings.EdgePhaseErr].Value;

        [Category("Measurement Results")]
        public double[] EdgePhaseErrMax => (double[])m_Variables[NameStrings.EdgePhaseErrMax].Value;

        [Category("Measurement Results")]
        public double[] EdgePhasePeak => (double[])m_Variables[NameStrings.EdgePhasePeak].Value;

        [Category("Measurement Results")]
        public double[] EdgePhasePeakMax => (double[])m_Variables[NameStrings.EdgePhasePeakMax].Value;

        [Category("Measurement Results")]
        public double[] EdgeFreqErr => (double[])m_Variables[NameStrings.EdgeFreqErr].Value;

        [Category("Measurement Results")]
        public double[] EdgeFreqErrMax => (double[])m_Variables[NameStrings.EdgeFreqErrMax].Value;

        [Category("Measurement Results")]
        public double[] EdgeIqOffset => (double[])m_Variables[NameStrings.EdgeIqOffset].Value;

        [Category("Measurement Results")]
        public double[] EdgeAmpDroop => (double[])m_Variables[NameStrings.EdgeAmpDroop].Value;

        [Category("Measurement Results")]
        public double[] EdgeT0Offset => (double[])m_Variables[NameStrings.EdgeT0Offset].Value;

        [Category("Measurement Results")]
        public double[] EdgeAMPMOffset => (double[])m_Variables[NameStrings.EdgeAMPMOffset].Value;

        [Category("Measurement Results")]
        public int[] EdgeEvmPeakSym => (int[])m_Variables[NameStrings.EdgeEvmPeakSym].Value;

        [Category("Measurement Results")]
        public int[] EdgeTSC => (int[])m_Variables[NameStrings.EdgeTSC].Value;

        /// <summary>
        /// Per-burst EDGE values, laid out like the Pfer ones.
        /// </summary>
        [Category("Measurement Results")]
        public double[] EachEdgeEvm95th => (double[])m_Variables[NameStrings.EachEdgeEvm95th].Value;

        [Category("Measurement Results")]
        public double[] EachEdgeEvmRms => (double[])m_Variables[NameStrings.EachEdgeEvmRms].Value;

        [Category("Measurement Results")]
        public double[] EachEdgeEvmPeak => (double[])m_Variables[NameStrings.EachEdgeEvmPeak].Value;

        [Category("Measurement Results")]
        public double[] EachEdgeMagErr => (double[])m_Variables[NameStrings.EachEdgeMagErr].Value;

        [Category("Measurement Results")]
        public double[] EachEdgeMagPeak => (double[])m_Variables[NameStrings.EachEdgeMagPeak].Value;

        [Category("Measurement Results")]
        public double[] EachEdgePhaseErr => (double[])m_Variables[NameStrings.EachEdgePhaseErr].Value;

        [Category("Measurement Results")]
        public double[] EachEdgePhasePeak => (double[])m_Variables[NameStrings.EachEdgePhasePeak].Value;

        [Category("Measurement Results")]
        public double[] EachEdgeFreqErr => (double[])m_Variables[NameStrings.EachEdgeFreqErr].Value;

        [Category("Measurement Results")]
        public double[] EachEdgeAmpDroop => (double[])m_Variables[NameStrings.EachEdgeAmpDroop].Value;

        [Category("Measurement Results")]
        public double[] EachEdgeAMPMOffset => (double[])m_Variables[NameStrings.EachEdgeAMPMOffset].Value;

        [Category("Measurement Results")]
        public int[] EachEdgeEvmPeakSym => (int[])m_Variables[NameStrings.EachEdgeEvmPeakSym].Value;

        #endregion

        #region Measurement Results for PvT
        /// <summary>
        /// Per-burst mean magnitude squared over the useful part, from doPvtProcess.
        /// </summary>
        [Category("PvT Results")]
        public double[] UsefulPartMagSq => (double[])m_Variables[NameStrings.UsefulPartMagSq].Value;
        #endregion

        #region Measurement Results for OrfsMac
        /// <summary>
        /// When true, DoModMeas averages both windows around T0 instead of only the one after it.
        /// </summary>
        [Category("ORFS Meas Parameters")]
        public bool OrfsFastAverage
        {
            get { return (bool)m_Variables[NameStrings.OrfsFastAverage].Value; }
            set { m_Variables[NameStrings.OrfsFastAverage].Value = value; }
        }

        /// <summary>
        /// Filter shape for ORFS; it also selects the group delay used when extracting the
        /// envelope.
        /// </summary>
        [Category("ORFS Meas Parameters")]
        public OrfsFilterType OrfsFilter
        {
            get { return (OrfsFilterType)m_Variables[NameStrings.OrfsFilter].Value; }
            set { m_Variables[NameStrings.OrfsFilter].Value = value; }
        }

        /// <summary>
        /// Selects which offset lists InitializeOffsetSettings merges.
        /// </summary>
        [Category("ORFS Meas Parameters")]
        public MeasType MeasTypeSelection
        {
            get { return (MeasType)m_Variables[NameStrings.MeasTypeSelection].Value; }
            set { m_Variables[NameStrings.MeasTypeSelection].Value = value; }
        }

        /// <summary>
        /// PowerAverage averages linear power across bursts and converts at the end.
        /// LogPowerAverage averages dB values in the way ModulationAverageMethodLog selects.
        /// </summary>
        [Category("ORFS Meas Parameters")]
        public ModAverage ModulationAverageMethod
        {
            get { return (ModAverage)m_Variables[NameStrings.ModulationAverageMethod].Value; }
            set { m_Variables[NameStrings.ModulationAverageMethod].Value = value; }
        }

        [Category("ORFS Meas Parameters")]
        public ModAvgTypeLog ModulationAverageMethodLog
        {
            get { return (ModAvgTypeLog)m_Variables[NameStrings.ModulationAverageMethodLog].Value; }
            set { m_Variables[NameStrings.ModulationAverageMethodLog].Value = value; }
        }

        //New order multioffset
        [Category("ORFS Offset Parameters")]
        public int[] NumModOffsets
        {
            get { return (int[])m_Variables[NameStrings.NumModOffsets].Value; }
            set { m_Variables[NameStrings.NumModOffsets].Value = value; }
        }

        /// <summary>
        /// Per-sweep offset counts; the offsets for sweep s start at s × MAX_OFFSETS in the
        /// frequency and RBW arrays.
        /// </summary>
        [Category("ORFS Offset Parameters")]
        public int[] NumTransOffsets
        {
            get { return (int[])m_Variables[NameStrings.NumTransOffsets].Value; }
            set { m_Variables[NameStrings.NumTransOffsets].Value = value; }
        }

        /// <summary>
        /// Modulation offsets in Hz per sweep block; their RBWs are in the next property.
        /// </summary>
        [Category("ORFS Offset Parameters")]
        public double[] ModulationOffsetFrequency
        {
            get { return (double[])m_Variables[NameStrings.ModulationOffsetFrequency].Value; }
            set { m_Variables[NameStrings.ModulationOffsetFrequency].Value = value; }
        }

        [Category("ORFS Offset Parameters")]
        public double[] ModulationOffsetRbw
        {
            get { return (double[])m_Variables[NameStrings.ModulationOffsetRbw].Value; }
            set { m_Variables[NameStrings.ModulationOffsetRbw].Value = value; }
        }

        [Category("ORFS Offset Parameters")]
        public double[] SwitchingOffsetFrequency
        {
            get { return (double[])m_Variables[NameStrings.SwitchingOffsetFrequency].Value; }
            set { m_Variables[NameStrings.SwitchingOffsetFrequency].Value = value; }
        }

        [Category("ORFS Offset Parameters")]
        public double[] SwitchingOffsetRbw
        {
            get { return (double[])m_Variables[NameStrings.SwitchingOffsetRbw].Value; }
            set { m_Variables[NameStrings.SwitchingOffsetRbw].Value = value; }
        }

        /// <summary>
        /// 60 values per sweep: modulation side pairs first, switching pairs from slot 30 on.
        /// </summary>
        [Category("ORFS Meas Results")]
        public ArraySegmentEx<double> MultiOffsetResults
        {
            get { return (ArraySegmentEx<double>)m_Variables[NameStrings.MultiOffsetResults].Value; }
            set { m_Variables[NameStrings.MultiOffsetResults].Value = value; }
        }

        [Category("ORFS Meas Results")]
        public ArraySegmentEx<double> MultiOffsetAllResults
        {
            get { return (ArraySegmentEx<double>)m_Variables[NameStrings.MultiOffsetAllResults].Value; }
            set { m_Variables[NameStrings.MultiOffsetAllResults].Value = value; }
        }

        #endregion

        #region Misc
        /// <summary>
        /// Forwarded to the sweep handler at setup.
        /// </summary>
        public double AmplitudeAdjustment
        {
            get { return (double)m_Variables[NameStrings.AmplitudeAdjustment].Value; }
            set { m_Variables[NameStrings.AmplitudeAdjustment].Value = value; }
        }
        #endregion
        #endregion

        #region TrGsm Care params & results for SA sweepAcq
        #region CareParams

        #region Common
        /// <summary>
        /// When on, the zero-span trace is acquired before any harmonics.
        /// </summary>
        public bool ZeroSpanState
        {
            get { return (bool)m_Variables[NameStrings.ZeroSpanState].Value; }
            set { m_Variables[NameStrings.ZeroSpanState].Value = value; }
        }

        /// <summary>
        /// Center frequency of the zero-span acquisition.
        /// </summary>
        public double ZeroSpanCenterFreq
        {
            get { return (double)m_Variables[NameStrings.ZeroSpanCenterFreq].Value; }
            set { m_Variables[NameStrings.ZeroSpanCenterFreq].Value = value; }
        }

        public double ResolutionBW
        {
            get { return (double)m_Variables[NameStrings.ResolutionBW].Value; }
            set { m_Variables[NameStrings.ResolutionBW].Value = value; }
        }

        public PhysicsEnums.RBWType ResolutionBWType
        {
            get { return (PhysicsEnums.RBWType)m_Variables[NameStrings.ResolutionBWType].Value; }
            set { m_Variables[NameStrings.ResolutionBWType].Value = value; }
        }

        public double VideoBW
        {
            get { return (double)m_Variables[NameStrings.VideoBW].Value; }
            set { m_Variables[NameStrings.VideoBW].Value = value; }
        }

        public double SweepTime
        {
            get { return (double)m_Variables[NameStrings.SweepTime].Value; }
            set { m_Variables[NameStrings.SweepTime].Value = value; }
        }

        /// <summary>
        /// Requested trace points, forwarded as DataAmount.
        /// </summary>
        public int SweepPoints
        {
            get { return (int)m_Variables[NameStrings.SweepPoints].Value; }
            set { m_Variables[NameStrings.SweepPoints].Value = value; }
        }

        public PhysicsEnums.DetectorMode DetectorMode
        {
            get { return (PhysicsEnums.DetectorMode)m_Variables[NameStrings.Detector].Value; }
            set { m_Variables[NameStrings.Detector].Value = value; }
        }
        #endregion

        #region HarmonicsParams
        /// <summary>
        /// When on, setup replaces the frame trigger period with HarmonicsInterval.
        /// </summary>
        public bool HarmonicsState
        {
            get { return (bool)m_Variables[NameStrings.HarmonicsState].Value; }
            set { m_Variables[NameStrings.HarmonicsState].Value = value; }
        }

        /// <summary>
        /// Number of harmonic traces acquired; MAX_NUM_OF_HARMONICS buffers exist.
        /// </summary>
        public int NumOfHarmonics
        {
            get { return (int)m_Variables[NameStrings.NumOfHarmonics].Value; }
            set { m_Variables[NameStrings.NumOfHarmonics].Value = value; }
        }

        public double HarmonicsInterval
        {
            get { return (double)m_Variables[NameStrings.HarmonicsInterval].Value; }
            set { m_Variables[NameStrings.HarmonicsInterval].Value = value; }
        }

        /// <summary>
        /// One center frequency per harmonic, in acquisition order.
        /// </summary>
        public double[] HarmonicsFreqList {
            get { return (double[])m_Variables[NameStrings.HarmonicsFreqList].Value; }
            set { m_Variables[NameStrings.HarmonicsFreqList].Value = value; }
        }

        #endregion HarmonicsParams

        /// <summary>
        /// Data file name for the sweep when a data source replaces hardware.
        /// </summary>
        public string PhysicsDataForSweep {
            get { return (string)m_Variables[NameStrings.PhysicsDataForSweep].Value; }
            set { m_Variables[NameStrings.PhysicsDataForSweep].Value = value; }
        }

        #endregion CareParams
        #region ResultParams

        #region ZeroSpan
        /// <summary>
        /// Trace data.
        /// The property update in lazy mannar by swpHadler property is set.
        /// </summary>
        [Category("Evvador Trace Data")]
        public ArraySegmentEx<double> ZeroSpanTrace {
            // Registered with m_zeroSpanTraceBuffer, which OnSaSweepAcqCompleted fills in place.
            get { return (ArraySegmentEx<double>)m_Variables[NameStrings.ZeroSpanTrace].Value; }
            set { m_Variables[NameStrings.ZeroSpanTrace].Value = value; }
        }
        #endregion

        #region Harmonics
        /// <summary>
        /// Trace data.
        /// The property update in lazy mannar by swpHadler property is set.
        /// </summary>
        public ArraySegmentEx<double>[] HarmonicsTraces {
            // Array of harmonic buffers; entry i is assigned buffer i after harmonic i is
            // acquired.
            get { return (ArraySegmentEx<double>[])m_Variables[NameStrings.HarmonicsTraces].Value; }
            set { m_Variables[NameStrings.HarmonicsTraces].Value = value; }
        }
        #endregion
        #endregion ResultParams
        #endregion

        #endregion
    }
}
