/*
 * Runs a WLAN switched-MIMO EVM analysis as one shared engine that drives a single bebop handler
 * through named variables. Public properties hold the configuration; SetupBebopHandler copies the
 * 11n/ac settings into the handler, and the result properties read values back out of it. In a
 * cooperated run, RunCooperatedCalcuation records the samples and sample interval and passes the
 * descriptor to its primary cooperator. DoCooperatedMeasSpecificCalculations later takes
 * m_combinedMimoData, which must already be assigned, then configures and executes the handler and
 * folds its error code into mIntegrityResult. The non-cooperated RunCalculation only reports a
 * measurement error.
 */
using System;
using System.Windows;
using Agilent.SA.Physics;         // IFormattedTrace, IModulatedSignalTrace, PamModulationFormat, 
using Agilent.SA.InstInterfaces;  // IMeasSubsystem, IInstrumentationManager
using Agilent.SA.Types;           // GpsaDspType
using Agilent.SA.GpsaTypes;
using Agilent.SA.Utils;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    internal class WlanSwitchMimoEvmMeasEngine : MeasEngineBase
    {
        /// <summary>
        /// The one handler this engine configures and runs. The constructor also hands it to the
        /// base class as m_BebopHandlerBase, so both refer to the same object.
        /// </summary>
        private LseqWlanEvmMimoBebopHandler m_lseqWlanEvmMimoBebopHandler;

        /// <summary>
        /// Buffer sent to the handler as InputData. RunCooperatedCalcuation sets it to the incoming
        /// samples, but DoCooperatedMeasSpecificCalculations replaces it with m_combinedMimoData
        /// before use.
        /// </summary>
        public ArraySegmentEx<float> m_iqAcqData;

        /// <summary>
        /// Merged MIMO samples that the caller must assign before
        /// DoCooperatedMeasSpecificCalculations runs; that method feeds this buffer to the handler,
        /// not the last cooperated samples.
        /// </summary>
        public ArraySegmentEx<float> m_combinedMimoData;
        /// <summary>
        /// Seconds between samples, stored by RunCooperatedCalcuation; its reciprocal becomes the
        /// handler's fofdmSmpFreq.
        /// </summary>
        public Double m_sampleInterval;

        /// <summary>
        /// Sets the channel and stream counts written in SetupBebopHandler; left at None, it gives
        /// 0 for both.
        /// </summary>
        public ListSequencerSwitchMimoType mSwitchMimoType = Agilent.SA.Types.ListSequencerSwitchMimoType.None;

        /// <summary>
        /// Shared instance, created lazily and returned by every CreateInstance call.
        /// </summary>
        private static WlanSwitchMimoEvmMeasEngine m_wlanSwitchMimoEvmMeasEngineInstance;


        #region variables to call bebop
        /// <summary>
        /// Get/Set the WLAN Mod ModeName
        /// </summary>
        public WlanModAccuracyBebopHandler.ModeName ModeName
        { get; set; }

        /// <summary>
        /// Get/Set the WLAN Mod Acquired input data
        /// </summary>
        public float[] InputDataV
        { get; set; }
        /// <summary>
        /// Get/Set the WLAN Mod acquistion point
        /// </summary>
        public Int32 AcquisitionPoints
        { get; set; }

        /// <summary>
        /// Get/Set the bool of WLAN Mod data Modulation 
        /// </summary>
        public bool DataModAuto
        { get; set; }
        /// <summary>
        /// Get/Set the DataModfmt of WLAN Mod.
        /// </summary>
        public WlanModAccuracyBebopHandler.DataModFmt DataModFmtIn
        { get; set; }

        /// <summary>
        /// Get/Set the bool of WLAN Mod burst searching
        /// </summary>
        public bool DoBurstSearching
        { get; set; }

        /// <summary>
        /// Get/Set the EqTraining of WLAN Mod.
        /// </summary>
        public WlanModAccuracyBebopHandler.EqTraininType EqTraining
        { get; set; }

        /// <summary>
        /// Get/Set the GuardInterval of WLAN Mod.
        /// </summary>
        public float GuardIntervalLength
        { get; set; }

        /// <summary>
        /// Get/Set the result length of WLAN Mod.
        /// </summary>
        public Int32 MaximumResultLength
        { get; set; }

        /// <summary>
        /// Get/Set the measurement interval of WLAN Mod(in usec).
        /// </summary>
        public Int32 MeasInterval
        { get; set; }
        /// <summary>
        /// Get/Set the measurement offset of WLAN Mod(in usec).
        /// </summary>
        public Int32 MeasOffset
        { get; set; }

        /// <summary>
        /// Get/Set the mirror frequency of WLAN Mod.
        /// </summary>
        public bool MirrorFreq
        { get; set; }

        /// <summary>
        /// Get/Set the result length auto of WLAN Mod.
        /// </summary>
        public bool ResultLengthAuto
        { get; set; }
        /// <summary>
        /// Get/Set the result length of WLAN Mod.
        /// </summary>
        public int ResLenIn
        { get; set; }

        /// <summary>
        /// Get/Set the sampling frequent of WLAN Mod.
        /// </summary>
        public float SmpFreq
        { get; set; }

        /// <summary>
        /// Get/Set the std  of WLAN Mod.
        /// </summary>
        public WlanModAccuracyBebopHandler.OfdmStd OfdmStd
        { get; set; }

        /// <summary>
        /// Get the subarrier index for  of WLAN Mod user selected.
        /// </summary>
        public Int32 SubcarrierIndex
        { get; set; }

        /// <summary>
        /// Get/Set the subarrier selection of WLAN Mod.
        /// </summary>
        public WlanModAccuracyBebopHandler.SubCarSelType SubcarrierSel
        { get; set; }

        /// <summary>
        /// Get/Set the subcarrier spacing of WLAN Mod.
        /// </summary>
        public float SubcarrierSpacing
        { get; set; }

        /// <summary>
        /// Get/Set the symTimeAdj of WLAN Mod.
        /// </summary>
        public float SymTimeAdj
        { get; set; }

        /// <summary>
        /// Get/Set the sync type of WLAN Mod.
        /// </summary>
        public WlanModAccuracyBebopHandler.SyncType OfdmSyncType
        { get; set; }

        /// <summary>
        /// Get/Set the amplitute tracking of WLAN Mod.
        /// </summary>
        public bool TrkAmp
        { get; set; }

        /// <summary>
        /// Get/Set the phase tracking of WLAN Mod.
        /// </summary>
        public bool TrkPhase
        { get; set; }
        /// <summary>
        /// Get/Set the timing tracking of WLAN Mod.
        /// </summary>
        public bool TrkTiming
        { get; set; }

        /// <summary>
        /// Get/Set the UndoEq of WLAN Mod.
        /// </summary>
        public bool UndoEq
        { get; set; }

        /// <summary>
        /// Get the mcsIndex of WLAN Mod.
        /// </summary>
        public int McsIndex
        {
            // Reads ofdm11acMCS from the handler, so it reflects the last Execute; the unboxing
            // cast throws if the stored value is not an int.
            get
            {
                return (int)m_lseqWlanEvmMimoBebopHandler.Variables["ofdm11acMCS"].Value;
            }
        }

        /// <summary>
        /// Get the Ofdm11acStd of WLAN Mod.
        /// </summary>
        public WlanModAccuracyBebopHandler.Ofdm11nStd Ofdm11acStd
        {
            // Reads ofdm11acStd back from the handler and casts it to Ofdm11nStd.
            get
            {
                return (WlanModAccuracyBebopHandler.Ofdm11nStd)m_lseqWlanEvmMimoBebopHandler.Variables["ofdm11acStd"].Value;
            }
        }

        /// <summary>
        /// Written to ofdm11acMatrixType in SetupBebopHandler.
        /// </summary>
        public int MimoMatrixType
        { get; set; }


        /// <summary>
        /// Per-stream results, taken from the handler's StreamResultList variable after Execute.
        /// </summary>
        public float[] StreamResultList
        { get { return (float[])m_lseqWlanEvmMimoBebopHandler.Variables["StreamResultList"].Value; } }

        /// <summary>
        /// Per-channel results, taken from the handler's ChannelResultList variable after Execute.
        /// </summary>
        public float[] ChannelResultList
        { get { return (float[])m_lseqWlanEvmMimoBebopHandler.Variables["ChannelResultList"].Value; } }

        /// <summary>
        /// The Ac-prefixed settings below are copied into the handler's fofdm and ofdm11ac
        /// variables by SetupBebopHandler when ModeName is OFDM11N_AC.
        /// </summary>
        public WlanModAccuracyBebopHandler.BurstInfoSel AcDataModSel
        { get; set; }

        public WlanModAccuracyBebopHandler.DataModFmt AcDataModFmt
        { get; set; }

        public WlanModAccuracyBebopHandler.EqTraininType AcEqTraining
        { get; set; }

        public Single AcGuardInterval
        { get; set; }

        public WlanModAccuracyBebopHandler.BurstInfoSel AcGuardIntervalSel
        { get; set; }

        public Int32 AcMaximumResultLength
        { get; set; }

        public Int32 AcFftLength
        { get; set; }

        public Int32 AcMeasInterval
        { get; set; }

        public Int32 AcMeasOffset
        { get; set; }

        public Boolean AcMirrorFreq
        { get; set; }

        public Boolean AcResultLengthAuto
        { get; set; }

        public Int32 AcResLenIn
        { get; set; }

        public Single AcSmpFreq
        { get; set; }

        public Int32 AcSubcarrierNum
        { get; set; }
        public WlanModAccuracyBebopHandler.SubCarSelType AcSubcarrierSel
        { get; set; }

        public Single AcSubcarrierSpacing
        { get; set; }

        public Single AcSymTimeAdj
        { get; set; }

        public Int32 AcSymTimeAdjSel
        { get; set; }

        public Boolean AcTrkAmp
        { get; set; }

        public Boolean AcTrkPhase
        { get; set; }

        public Boolean AcTrkTiming
        { get; set; }

        public WlanModAccuracyBebopHandler.PilotTrackMode AcTrkMode
        { get; set; }

        public Boolean AcUndoEq
        { get; set; }

        /// <summary>
        /// Written to the handler as N_FromSTG in OFDM11N_AC mode.
        /// </summary>
        public Boolean NFromStg
        { get; set; }

        public Boolean AcCompensation
        { get; set; }

        public Boolean AcBurstMode
        { get; set; }

        public Int32 AcFreqSync
        { get; set; }

        public Int32 AcUserSel
        { get; set; }       

        public Single DsssChipRate
        { get; set; }

        public Single DsssClockAdjust
        { get; set; }

        public bool DsssDataModAuto
        { get; set; }

        public WlanModAccuracyBebopHandler.DsssDataModFormat DsssDataModFmtIn
        { get; set; }

        public WlanModAccuracyBebopHandler.DescrType DsssDescramble
        { get; set; }

        public bool DsssEqFilt
        { get; set; }

        public Int32 DsssEqFiltLen
        { get; set; }

        public Single DsssEqFiltAlpha
        { get; set; }

        public WlanModAccuracyBebopHandler.MeasFilterType DsssMeasFilter
        { get; set; }

        public Int32 DsssMeasInterval
        { get; set; }

        public Int32 DsssMeasOffset
        { get; set; }

        public bool DsssMirrorFreq
        { get; set; }

        public WlanModAccuracyBebopHandler.RefFilterType DsssRefFilter
        { get; set; }

        public bool DsssResultLengthAuto
        { get; set; }

        public Int32 DsssResLenIn
        { get; set; }

        public Int32 DsssResLenMax
        { get; set; }

        public Single DsssSmpFreq
        { get; set; }

        public bool DsssTrkPhase
        { get; set; }

        public Int32 DsssTrkPhaseLen
        { get; set; }

        public bool DsssDoBurstSearching
        { get; set; }

        #endregion

        #region public methods

        /// <summary>
        /// Creates the engine on the first call and returns that same object afterwards, so name is
        /// used only the first time and later names are ignored.
        /// </summary>
        public static WlanSwitchMimoEvmMeasEngine CreateInstance(string name)
        {
            if (m_wlanSwitchMimoEvmMeasEngineInstance == null)
            {
                m_wlanSwitchMimoEvmMeasEngineInstance = new WlanSwitchMimoEvmMeasEngine(name);
            }

            return m_wlanSwitchMimoEvmMeasEngineInstance;
        }

        #endregion

        // a switch indicated WLAN MIMO average is complete (used in Sweep mode with average on)
        public bool isAverageComplete = true;

        #region private methods

        /// <summary>
        /// Constructor
        /// </summary>
        private WlanSwitchMimoEvmMeasEngine(string name)
            : base(name)
        {
            // The handler is built on the bebop server from the service provider, then initialized
            // and registered with this engine's array manager observer before the base class sees
            // it.
            IBebopServer bebopServer = InstrumentServiceProvider.GetService<IBebopServer>();
            m_lseqWlanEvmMimoBebopHandler = new LseqWlanEvmMimoBebopHandler(bebopServer);

            m_lseqWlanEvmMimoBebopHandler.Initialize(null);
            m_lseqWlanEvmMimoBebopHandler.AddParentArrayManagerObserver(this.ArrayManagerObserver);

            // Shares the handler with MeasEngineBase so that base-class logic works on the same
            // object.
            m_BebopHandlerBase = m_lseqWlanEvmMimoBebopHandler;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~WlanSwitchMimoEvmMeasEngine()
        {
            // Disables the handler when the engine is finalized.
            m_lseqWlanEvmMimoBebopHandler.Enabled = false;
        }

        /// <summary>
        /// Analyses m_combinedMimoData. SetupBebopHandler runs first because it ends with the
        /// handler's Setup; the variables written after it mark a new acquisition, request a burst
        /// search starting at burst 1, and supply the samples and sample rate. After Execute, the
        /// handler's error ID is mapped and merged into mIntegrityResult.
        /// </summary>
        public void DoCooperatedMeasSpecificCalculations(WlanSwitchMimoEvmMeasDescriptor measDescriptor)
        {
            Double sampleRateCorrection = measDescriptor.AnalysisStep.AcqAmpCorr;
            ListSequencerCooperationType cooperationType = measDescriptor.CooperationType;
            mIntegrityResult = IntegrityResult.INTEGRITY_OK;
            // Input always comes from the merged buffer, so the samples stored by
            // RunCooperatedCalcuation are discarded here.
            this.m_iqAcqData = this.m_combinedMimoData;
            this.SetupBebopHandler();
            m_lseqWlanEvmMimoBebopHandler.Variables["NewAcquistion"].Value = true;
            m_lseqWlanEvmMimoBebopHandler.Variables["SkipBurstSearch"].Value = false;
            m_lseqWlanEvmMimoBebopHandler.Variables["BurstIndex"].Value = 1;
            m_lseqWlanEvmMimoBebopHandler.Variables["InputData"].Value = m_iqAcqData;
            // Counts one point per pair of floats, so 20000 floats give 10000 points. This
            // overwrites the AcquisitionPoints value that SetupBebopHandler wrote from the
            // property.
            m_lseqWlanEvmMimoBebopHandler.Variables["AcquisitionPoints"].Value = m_iqAcqData.Length / 2;
            m_lseqWlanEvmMimoBebopHandler.Variables["InputDataSegm2"].Value = false;
            // The sample rate is the reciprocal of m_sampleInterval, rounded to single precision:
            // 1e-8 s gives 1e8. The interval comes from the last RunCooperatedCalcuation.
            m_lseqWlanEvmMimoBebopHandler.Variables["fofdmSmpFreq"].Value = (double)Convert.ToSingle(1.0 / m_sampleInterval);

            m_lseqWlanEvmMimoBebopHandler.Execute();
            // Reset after Execute so that the outcome depends only on the mapped error merged
            // next.
            mIntegrityResult = IntegrityResult.INTEGRITY_OK;

            int bebopError = m_lseqWlanEvmMimoBebopHandler.BebopErrorID;
            IntegrityResult bebopErrorConvertedToIntegrityResult = WlanBebopErrorToIntegrityResult(bebopError);

            // Merged with |= rather than assigned, so the OK value set above is combined with the
            // mapped error.
            mIntegrityResult |= bebopErrorConvertedToIntegrityResult;
        }

        /// <summary>
        /// Does no analysis itself: it keeps the samples and interval and asks the primary
        /// cooperator to save this cooperated descriptor's results. The primary cooperator must be
        /// a WlanSwitchMimoEvmMeasDescriptor; otherwise the as-cast gives null and the call throws
        /// NullReferenceException.
        /// </summary>
        public override void RunCooperatedCalcuation(ArraySegmentEx<float> iqSamples, double sampleInterval, MeasurementDescriptorBase measDescriptor)
        {
            Double sampleRateCorrection = measDescriptor.AnalysisStep.AcqAmpCorr;
            ListSequencerCooperationType cooperationType = measDescriptor.CooperationType;
            mIntegrityResult = IntegrityResult.INTEGRITY_OK;
            this.m_iqAcqData = iqSamples;
            m_sampleInterval = sampleInterval;

            WlanSwitchMimoEvmMeasDescriptor originalMeasDescriptor = measDescriptor.PrimaryCooperator as WlanSwitchMimoEvmMeasDescriptor;
            originalMeasDescriptor.SaveCooperatedMimoResults(measDescriptor);
        }

        /// <summary>
        /// This engine does no stand-alone calculation; it always marks the result as a measurement
        /// error.
        /// </summary>
        public override void RunCalculation(ArraySegmentEx<float> iqSamples, double sampleInterval, MeasurementDescriptorBase measDescriptor)
        {
            mIntegrityResult = IntegrityResult.MEAS_MEASUREMENT_ERROR;
        }

        /// <summary>
        /// Convert Wlan Bebop error to integrity result
        /// </summary>
        /// <param name="err"></param>
        /// <returns></returns>
        private static IntegrityResult WlanBebopErrorToIntegrityResult(int err)
        {
            IntegrityResult integrityResult = IntegrityResult.INTEGRITY_OK;

            // The int is cast to BebopError without a range check, and any value that matches no
            // case falls to the default branch.
            switch ((BebopError)err)
            {
                case BebopError.BEBOP_NO_ERROR:
                    integrityResult = IntegrityResult.INTEGRITY_OK;
                    break;

                case BebopError.BEBOP_ERROR_INPUT_VECTOR_TOO_SHORT:
                case BebopError.BEBOP_ERROR_ZERO_DATA_LENGTH:
                case BebopError.BEBOP_WLAN_EEROR_DATA_TOO_SHORT:
                case BebopError.BEBOP_WLAN_ERROR_BURST_TOO_SHORT:
                    integrityResult = IntegrityResult.MEAS_INSUFFICIENT_DATA;
                    break;

                case BebopError.BEBOP_ERROR_MEMORY_FAILURE:
                case BebopError.BEBOP_ERROR_PARM:
                case BebopError.BEBOP_ERROR_GENERIC:    // general bebop calc error
                case BebopError.BEBOP_ERROR_DURING_G0_EXCEPTION_CAUGHT:
                case BebopError.BEBOP_WLAN_EEROR_NO_SDF_FOUND:
                case BebopError.BEBOP_WLAN_EEROR_INVALID_MOD_FMT:
                case BebopError.BEBOP_WLAN_ERROR_MEAS_OFFSET_TOO_LARGE:
                    integrityResult = IntegrityResult.MEAS_MEASUREMENT_ERROR;
                    break;

                case BebopError.BEBOP_WLAN_ERROR_NO_SYNC_FOUND:
                    integrityResult = IntegrityResult.MEAS_SYNC_ERROR;
                    break;

                case BebopError.BEBOP_ERROR_INCOMPLETE_BURST:
                case BebopError.BEBOP_WLAN_EEROR_NO_BURST_FOUND:
                    integrityResult = IntegrityResult.MEAS_BURST_NOT_FOUND;
                    break;
                case BebopError.BEBOP_GSM_ERROR_RC_SIGNAL_TOO_NOISY:
                    integrityResult = IntegrityResult.MEAS_SIGNAL_TOO_NOISY;
                    break;
                default:
                    integrityResult = IntegrityResult.MEAS_MEASUREMENT_ERROR;
                    break;
            }
            return integrityResult;
        }

        /// <summary>
        /// Setup bebop handler
        /// </summary>
        private void SetupBebopHandler()
        {
            m_lseqWlanEvmMimoBebopHandler.Variables["WlanBebopModeName"].Value = ModeName;
            if (ModeName == WlanModAccuracyBebopHandler.ModeName.OFDM11N_AC)
            {
                m_lseqWlanEvmMimoBebopHandler.Variables["fofdmDataModSel"].Value = AcDataModSel;
                m_lseqWlanEvmMimoBebopHandler.Variables["fofdmDataModFmt"].Value = AcDataModFmt;
                m_lseqWlanEvmMimoBebopHandler.Variables["fofdmEqTraining"].Value = AcEqTraining;
                // Single-precision settings are widened to double before storing, and so are the
                // subcarrier spacing and symbol time adjust below.
                m_lseqWlanEvmMimoBebopHandler.Variables["fofdmGuardInt"].Value = (double)AcGuardInterval;
                m_lseqWlanEvmMimoBebopHandler.Variables["ofdm11acGuardIntervalSel"].Value = AcGuardIntervalSel;
                m_lseqWlanEvmMimoBebopHandler.Variables["fofdmResLenMax"].Value = AcMaximumResultLength;
                m_lseqWlanEvmMimoBebopHandler.Variables["fofdmMeasInt"].Value = AcMeasInterval;
                m_lseqWlanEvmMimoBebopHandler.Variables["fofdmMeasOffset"].Value = AcMeasOffset;
                m_lseqWlanEvmMimoBebopHandler.Variables["fofdmMirrorFreq"].Value = AcMirrorFreq;
                m_lseqWlanEvmMimoBebopHandler.Variables["fofdmResLen"].Value = AcResLenIn;
                m_lseqWlanEvmMimoBebopHandler.Variables["N_FromSTG"].Value = NFromStg;
                m_lseqWlanEvmMimoBebopHandler.Variables["fofdmResLenSel"].Value = AcResultLengthAuto;
                m_lseqWlanEvmMimoBebopHandler.Variables["AcquisitionPoints"].Value = AcquisitionPoints;
                m_lseqWlanEvmMimoBebopHandler.Variables["ofdm11acFFTLen"].Value = AcFftLength;
                m_lseqWlanEvmMimoBebopHandler.Variables["fofdmSubcarNum"].Value = AcSubcarrierNum;
                m_lseqWlanEvmMimoBebopHandler.Variables["fofdmSubcarSel"].Value = AcSubcarrierSel;
                m_lseqWlanEvmMimoBebopHandler.Variables["fofdmSubcarSpacing"].Value = (double)AcSubcarrierSpacing;
                m_lseqWlanEvmMimoBebopHandler.Variables["fofdmSymTimeAdj"].Value = (double)AcSymTimeAdj;
                m_lseqWlanEvmMimoBebopHandler.Variables["fofdmSymTimeAdjSel"].Value = AcSymTimeAdjSel;
                m_lseqWlanEvmMimoBebopHandler.Variables["fofdmTrkAmp"].Value = AcTrkAmp;
                m_lseqWlanEvmMimoBebopHandler.Variables["fofdmTrkPhase"].Value = AcTrkPhase;
                m_lseqWlanEvmMimoBebopHandler.Variables["fofdmTrkTiming"].Value = AcTrkTiming;
                m_lseqWlanEvmMimoBebopHandler.Variables["ofdm11acTrkMIMOType"].Value = AcTrkMode;
                m_lseqWlanEvmMimoBebopHandler.Variables["fofdmUndoEq"].Value = AcUndoEq;
                m_lseqWlanEvmMimoBebopHandler.Variables["ofdm11acIQCompen"].Value = AcCompensation;

                m_lseqWlanEvmMimoBebopHandler.Variables["ofdm11acMatrixType"].Value = MimoMatrixType;
                // Input channel and stream counts get the same value from mSwitchMimoType, so
                // Stream3 gives 3 for each.
                m_lseqWlanEvmMimoBebopHandler.Variables["ofdm11acInChans"].Value = GetChannelStreamNumber(mSwitchMimoType);
                m_lseqWlanEvmMimoBebopHandler.Variables["ofdm11acStreams"].Value = GetChannelStreamNumber(mSwitchMimoType);
                m_lseqWlanEvmMimoBebopHandler.Variables["ofdm11acFreqEstOpt"].Value = AcFreqSync;
                m_lseqWlanEvmMimoBebopHandler.Variables["ofdm11acUserSel"].Value = AcUserSel;
            }
            else
            {
                // Other modes only trip a debug assertion; execution continues, and Setup still
                // runs with just the mode name written.
                AssertUtil.DebugAssert("11a/b/g not support MIMO", false);
            }

            m_lseqWlanEvmMimoBebopHandler.Setup();
        }



        /// <summary>
        /// Maps Stream2, Stream3 and Stream4 to 2, 3 and 4; None and any other value give 0.
        /// </summary>
        private int GetChannelStreamNumber(Agilent.SA.Types.ListSequencerSwitchMimoType MimoType)
        {
            int channel = 0;
            switch (MimoType)
            {
                case Agilent.SA.Types.ListSequencerSwitchMimoType.Stream2:
                    channel = 2;
                    break;
                case Agilent.SA.Types.ListSequencerSwitchMimoType.Stream3:
                    channel = 3;
                    break;
                case Agilent.SA.Types.ListSequencerSwitchMimoType.Stream4:
                    channel = 4;
                    break;
                default:
                    channel = 0;
                    break;
            }
            return channel;
        }

        #endregion
    }
}
