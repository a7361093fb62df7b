/*
 * Runs an EDGE/GSM error vector magnitude measurement on a block of I/Q samples through a Bebop
 * handler. The single instance comes from CreateInstance. RunCalculation sets the sampling rate,
 * copies the settings into the handler with SetupBebopHandler, and starts ExecuteTask. When the
 * handler raises Completed, OnBebopDone checks Error for sync failures and, only if none is found,
 * derives the detected TSC, modulation format, amplitude droop, AM/PM time offset and T0 offset
 * into fields. Most result properties read the handler directly, while those derived fields keep
 * the last successful run's values. Dispose unhooks the Completed handler and disposes the
 * handler.
 */
using System;
using Agilent.Common.MemoryManager;
using Agilent.SA.Dsp;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    //References:
    //[1] 3GPP TS 05.05 V8.8.0 (2002-05), "Radio Transmission and Reception", May 2002.

    internal class EdgeErrVecMagMeasEngine: MeasEngineBase
    {
        /// <summary>
        /// Sync failures the demodulator reports through the handler's Error (codes 1000 to 1004,
        /// as LseqEdgeErrVecMagBebopHandlerBase.BebopError lists them).
        /// </summary>
        private static class BebopErrors
        {
            /// <summary>
            /// Each constant gives one handler error code a local name, and IsSyncFailDetected
            /// treats exactly these five as sync failures.
            /// </summary>
            public const int XCorr_SYNC_FAIL = LseqEdgeErrVecMagBebopHandlerBase.BebopError.BEBOP_GSM_ERROR_RC_NO_BURST;
            public const int Tsc_SYNC_FAIL = LseqEdgeErrVecMagBebopHandlerBase.BebopError.BEBOP_GSM_ERROR_RC_SYNC_NOT_FOUND;
            public const int AQPSK_RESTORE_FAIL = LseqEdgeErrVecMagBebopHandlerBase.BebopError.BEBOP_GSM_ERROR_RC_BURST_TOO_SHORT;
            public const int PRMBL_UNLOCK_FAIL = LseqEdgeErrVecMagBebopHandlerBase.BebopError.BEBOP_GSM_ERROR_RC_NO_BURST_IN_SPECIFIED_TIMESLOT;
            public const int POSTMBL_UNLOCK_FAIL = LseqEdgeErrVecMagBebopHandlerBase.BebopError.BEBOP_GSM_ERROR_RC_SIGNAL_TOO_NOISY;
        }

        /// <summary>"slotSyncMode" values that measure one burst slot (the slot offset applies).</summary>
        private enum GsmSlotSyncMode
        {
            Pilot1ToggleSlot = 1,
            Pilot3ToggleSlot = 3,
        }

        /// <summary>"tscSyncMode" values up to PilotPilot3 sync on the TSC; above it, without.</summary>
        private enum GsmTscSyncMode
        {
            PilotPilot3 = 3,
        }


        #region const fields
        /// <summary>
        /// Symbol count that OnBebopDone multiplies the per-symbol droop rate by.
        /// </summary>
        private const int m_TotalNumSymbols = 142;
        #endregion

        #region static fields
        /// <summary>
        /// Shared instance handed out by CreateInstance.
        /// </summary>
        private static EdgeErrVecMagMeasEngine m_EdgeErrVecMagMeasEngineInstance;
        #endregion

        #region member fields
        private LseqEdgeErrVecMagBebopHandler m_EdgeEvmBebopHandler;
        /// <summary>
        /// Kept so Dispose can remove the same delegate the constructor added to Completed.
        /// </summary>
        private EventHandler m_BebopCompletedEventHandler;
        /// <summary>
        /// Starts true, so before the first completed analysis the engine reports a sync failure;
        /// OnBebopDone rewrites it on each completion.
        /// </summary>
        private bool m_SyncFailDetected = true;
        /// <summary>
        /// Numeric code of m_modFormat, produced by UpdateModScheme.
        /// </summary>
        private double m_modFormatDouble;
        private double m_AmpDroop;
        private double m_AMPMOffset;
        private double m_T0Offset;
        private double mDetectedTSC;
        /// <summary>
        /// Starts empty, which UpdateModScheme maps to 0, and changes only after a completed
        /// analysis without sync failure.
        /// </summary>
        private string m_modFormat = "";
        #endregion

        #region properties
        /// <summary>
        /// In seconds; OnBebopDone subtracts it from AnalysisOffset when it builds the T0 offset.
        /// </summary>
        public double AnalysisOffsetTruncateCorr
        {
            get;
            set;
        }

        /// <summary>
        /// Copied to the handler and also used as a divisor in OnBebopDone for the AM/PM offset and
        /// the half-symbol shift in T0, so zero makes both infinite.
        /// </summary>
        public double SymbolRate
        {
            get;
            set;
        }

        /// <summary>
        /// Like the other settings here, this reaches the handler only when SetupBebopHandler runs
        /// at the start of RunCalculation, so changes made between runs apply to the next one.
        /// </summary>
        public int SamplesPerSymbol
        {
            get;
            set;
        }

        public bool MultiCarrierTolerantFilterOnFlag
        {
            get;
            set;
        }

        public bool UseDefaultGrayCodeWords
        {
            get;
            set;
        }

        /// <summary>
        /// Overwritten with 1 / sampleInterval at the start of each RunCalculation, so a value a
        /// caller sets does not survive a run.
        /// </summary>
        public double SamplingFrequency
        {
            get;
            set;
        }

        public int AmpmCurveFitOrder
        {
            get;
            set;
        }

        public bool GatedAnalysisFlag
        {
            get;
            set;
        }

        /// <summary>
        /// Sent to the handler, and also used as the pilot code word length for CalcTscAndModFormat
        /// while TscSyncMode is at most PilotPilot3.
        /// </summary>
        public int CodeWordLength
        {
            get;
            set;
        }

        public int SlotSyncMode
        {
            get;
            set;
        }

        public bool SpectralInversionFlag
        {
            get;
            set;
        }

        public int ManualTscIndex
        {
            get;
            set;
        }

        public bool UseClientCodeWords
        {
            get;
            set;
        }

        public bool DerivedSpecFlag
        {
            get;
            set;
        }

        public int SyncMode
        {
            get;
            set;
        }

        public bool CompensatePolarTimeSkew
        {
            get;
            set;
        }

        public int ManualSlotIndex
        {
            get;
            set;
        }

        public int ManualSymbolDelay
        {
            get;
            set;
        }

        public int OnePortNAMode
        {
            get;
            set;
        }

        /// <summary>
        /// Values above PilotPilot3 (3) make OnBebopDone take the code word length from the
        /// handler's non-TSC result instead of CodeWordLength.
        /// </summary>
        public int TscSyncMode
        {
            get;
            set;
        }

        public double MAryModemPhaseOffset
        {
            get;
            set;
        }

        public int AmamCurveFitOrder
        {
            get;
            set;
        }

        public double BurstThresholdInDB
        {
            get;
            set;
        }

        public bool LeastSignificantBitFirst
        {
            get;
            set;
        }

        public float IqVectorRatio
        {
            get;
            set;
        }

        public bool CompensateDroop
        {
            get;
            set;
        }

        public bool FastT0ModeFlag
        {
            get;
            set;
        }

        public bool DemodEdgeSlotFlag
        {
            get;
            set;
        }

        public bool DemodGsmNormalSlotFlag
        {
            get;
            set;
        }

        public bool DemodGsmAccessSlotFlag
        {
            get;
            set;
        }

        public bool DemodGsmSyncSlotFlag
        {
            get;
            set;
        }

        public bool DemodEdgeNb16QamSlotFlag
        {
            get;
            set;
        }

        public bool DemodEdgeNb32QamSlotFlag
        {
            get;
            set;
        }

        public bool DemodEdgeHbQpskSlotFlag
        {
            get;
            set;
        }

        public bool DemodEdgeHb16QamSlotFlag
        {
            get;
            set;
        }

        public bool DemodEdgeHb32QamSlotFlag
        {
            get;
            set;
        }

        public bool DemodOscDLSlotFlag
        {
            get;
            set;
        }

        /// <summary>
        /// Also passed to GsmDefs.CalcTscAndModFormat when the detected TSC is decoded.
        /// </summary>
        public bool HighSymbolRateModeFlag
        {
            get;
            set;
        }

        public bool EnableEvoFeatures
        {
            get;
            set;
        }

        public bool CalculateAllGsmT0Flag
        {
            get;
            set;
        }

        public bool CalculateAllEcpFlag
        {
            get;
            set;
        }

        public bool FlexibleInputLengthFlag
        {
            get;
            set;
        }

        public float[] TailSymbolV
        {
            get;
            set;
        }

        public int HsrPulseShapeFilter
        {
            get;
            set;
        }

        public bool AutoModFmt_NonTscSync
        {
            get;
            set;
        }

        public int BurstFormatForNonTsc
        {
            get;
            set;
        }

        /// <summary>
        /// This flag and the SSyncTsc_ flags below are copied one-to-one to the handler properties
        /// of the same names.
        /// </summary>
        public bool SelectiveSyncForTscSyncFlag
        {
            get;
            set;
        }

        public bool SSyncTsc_selectNb8PskSlotFlag
        {
            get;
            set;
        }

        public bool SSyncTsc_selectNb16QamSlotFlag
        {
            get;
            set;
        }

        public bool SSyncTsc_selectNb32QamSlotFlag
        {
            get;
            set;
        }

        public bool SSyncTsc_selectHbQpskSlotFlag
        {
            get;
            set;
        }

        public bool SSyncTsc_selectHb16QamSlotFlag
        {
            get;
            set;
        }

        public bool SSyncTsc_selectHb32QamSlotFlag
        {
            get;
            set;
        }

        public bool SSyncTsc_selectNbGmskSlotFlag
        {
            get;
            set;
        }

        public bool SSyncTsc_selectAccessGmskSlotFlag
        {
            get;
            set;
        }

        public bool SSyncTsc_selectSyncGmskSlotFlag
        {
            get;
            set;
        }

        public bool SSyncTsc_selectNbOscDLSlotFlag
        {
            get;
            set;
        }

        /// <summary>
        /// This flag and the SSyncNonTsc_ flags below are copied one-to-one to the handler
        /// properties of the same names.
        /// </summary>
        public bool SelectiveSyncForNonTscSyncFlag
        {
            get;
            set;
        }

        public bool SSyncNonTsc_selectNsrGmskFlag
        {
            get;
            set;
        }

        public bool SSyncNonTsc_selectNsr8PskFlag
        {
            get;
            set;
        }

        public bool SSyncNonTsc_selectNsr16QamFlag
        {
            get;
            set;
        }

        public bool SSyncNonTsc_selectNsr32QamFlag
        {
            get;
            set;
        }

        public bool SSyncNonTsc_selectNsrOscDlFlag
        {
            get;
            set;
        }

        public bool SSyncNonTsc_selectHsrQpskFlag
        {
            get;
            set;
        }

        public bool SSyncNonTsc_selectHsr16QamFlag
        {
            get;
            set;
        }

        public bool SSyncNonTsc_selectHsr32QamFlag
        {
            get;
            set;
        }

        public int FreqEstMethodInTscSyncBlock
        {
            get;
            set;
        }

        public int PhaseErrCalcMode
        {
            get;
            set;
        }

        /// <summary>
        /// OnBebopDone writes this after every completion, and the setter lets a caller reset it.
        /// </summary>
        public bool SyncFailDetected
        {
            get { return m_SyncFailDetected; }
            set { m_SyncFailDetected = value; }
        }
        #endregion

        #region static methods
        /// <summary>
        /// Builds the instance on the first call only; later calls return it and ignore name.
        /// </summary>
        public static EdgeErrVecMagMeasEngine CreateInstance(string name)
        {
            if (m_EdgeErrVecMagMeasEngineInstance == null)
            {
                m_EdgeErrVecMagMeasEngineInstance = new EdgeErrVecMagMeasEngine(name);
            }
            return m_EdgeErrVecMagMeasEngineInstance;
        }
        #endregion

        #region constructor and destructor
        /// <summary>
        /// Gets the Bebop server, creates the handler, shares it with the base class through
        /// m_BebopHandlerBase, and subscribes OnBebopDone to its Completed event.
        /// </summary>
        private EdgeErrVecMagMeasEngine(string name)
            : base(name)
        {
            Agilent.SA.InstInterfaces.IBebopServer server = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<Agilent.SA.InstInterfaces.IBebopServer>();            
            m_EdgeEvmBebopHandler = new LseqEdgeErrVecMagBebopHandler(true, server);
            m_BebopHandlerBase = m_EdgeEvmBebopHandler;
            m_BebopCompletedEventHandler = EventHandlerFactory.Create(new EventHandler(this.OnBebopDone), true);
            m_EdgeEvmBebopHandler.Completed += m_BebopCompletedEventHandler;
        }

        /// <summary>
        /// The Completed subscription is removed first, and then the handler is disabled and
        /// disposed, only when disposing is true. The field is set to null either way, so the
        /// properties that read the handler cannot be used afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_EdgeEvmBebopHandler != null)
            {
                // cleanup
                m_EdgeEvmBebopHandler.Completed -= m_BebopCompletedEventHandler;
                m_EdgeEvmBebopHandler.Enabled = false;
                m_EdgeEvmBebopHandler.Dispose();
            }

            m_EdgeEvmBebopHandler = null;

            base.Dispose(disposing);
        }
        #endregion

        #region methods
        /// <summary>
        /// Run calculations in edge measurement engine.
        /// </summary>
        /// <param name="iqSamples"></param>
        /// <param name="sampleInterval"></param>
        /// <param name="measDescriptor"></param>
        public override void RunCalculation(ArraySegmentEx<float> iqSamples,
                                                double sampleInterval,
                                                MeasurementDescriptorBase measDescriptor)
        {
            // For example, a 2.5e-7 s interval gives 4 MHz.
            SamplingFrequency = 1.0 / sampleInterval;

            // SetupBebopHandler copies SamplingFrequency, so it runs after the rate is set above.
            SetupBebopHandler();

            m_EdgeEvmBebopHandler.Data = iqSamples;
            // Two floats per I/Q point, so 2048 floats give 1024 acquisition points.
            m_EdgeEvmBebopHandler.AcquisitionPoints = iqSamples.Length / 2;
            m_EdgeEvmBebopHandler.SamplingFrequency = SamplingFrequency;

            // No results are read here; OnBebopDone handles them when the handler raises
            // Completed.
            m_EdgeEvmBebopHandler.ExecuteTask();

        }

        /// <summary>
        /// True only when Error matches one of the five BebopErrors codes. Any other error value
        /// counts as no sync failure and lets OnBebopDone update the results.
        /// </summary>
        private bool IsSyncFailDetected()
        {
            if ((m_EdgeEvmBebopHandler.Error == BebopErrors.XCorr_SYNC_FAIL) ||
                (m_EdgeEvmBebopHandler.Error == BebopErrors.Tsc_SYNC_FAIL) ||
                (m_EdgeEvmBebopHandler.Error == BebopErrors.AQPSK_RESTORE_FAIL) ||
                (m_EdgeEvmBebopHandler.Error == BebopErrors.PRMBL_UNLOCK_FAIL) ||
                (m_EdgeEvmBebopHandler.Error == BebopErrors.POSTMBL_UNLOCK_FAIL))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Copies every setting except EnableEvoFeatures into the handler, so SamplingFrequency
        /// must already hold this run's rate.
        /// </summary>
        private void SetupBebopHandler()
        {
            m_EdgeEvmBebopHandler.SymbolRate = SymbolRate;
            m_EdgeEvmBebopHandler.SamplesPerSymbol = SamplesPerSymbol;
            m_EdgeEvmBebopHandler.MultiCarrierTolerantFilterOnFlag = MultiCarrierTolerantFilterOnFlag;
            m_EdgeEvmBebopHandler.UseDefaultGrayCodeWords = UseDefaultGrayCodeWords;
            m_EdgeEvmBebopHandler.SamplingFrequency = SamplingFrequency;
            // Setup Bebop with the proper settings
            m_EdgeEvmBebopHandler.GatedAnalysisFlag = GatedAnalysisFlag;
            m_EdgeEvmBebopHandler.CodeWordLength = CodeWordLength;
            m_EdgeEvmBebopHandler.SlotSyncMode = SlotSyncMode;
            m_EdgeEvmBebopHandler.SpectralInversionFlag = SpectralInversionFlag;
            m_EdgeEvmBebopHandler.ManualTscIndex = ManualTscIndex;

            m_EdgeEvmBebopHandler.UseClientCodeWords = UseClientCodeWords;
            m_EdgeEvmBebopHandler.DerivedSpecFlag = DerivedSpecFlag;

            m_EdgeEvmBebopHandler.SyncMode = SyncMode;
            m_EdgeEvmBebopHandler.CompensatePolarTimeSkew = CompensatePolarTimeSkew;
            m_EdgeEvmBebopHandler.ManualSlotIndex = ManualSlotIndex;
            m_EdgeEvmBebopHandler.ManualSymbolDelay = ManualSymbolDelay;
            m_EdgeEvmBebopHandler.OnePortNAMode = OnePortNAMode;
            m_EdgeEvmBebopHandler.TscSyncMode = TscSyncMode;
            m_EdgeEvmBebopHandler.MAryModemPhaseOffset = MAryModemPhaseOffset;
            m_EdgeEvmBebopHandler.AmamCurveFitOrder = AmamCurveFitOrder;
            m_EdgeEvmBebopHandler.BurstThresholdInDB = BurstThresholdInDB;
            m_EdgeEvmBebopHandler.LeastSignificantBitFirst = LeastSignificantBitFirst;
            m_EdgeEvmBebopHandler.IqVectorRatio = IqVectorRatio;
            m_EdgeEvmBebopHandler.CompensateDroop = CompensateDroop;
            m_EdgeEvmBebopHandler.FastT0ModeFlag = FastT0ModeFlag;
            m_EdgeEvmBebopHandler.DemodEdgeSlotFlag = DemodEdgeSlotFlag;
            m_EdgeEvmBebopHandler.DemodGsmNormalSlotFlag = DemodGsmNormalSlotFlag;
            m_EdgeEvmBebopHandler.DemodGsmAccessSlotFlag = DemodGsmAccessSlotFlag;
            m_EdgeEvmBebopHandler.DemodGsmSyncSlotFlag = DemodGsmSyncSlotFlag;
            m_EdgeEvmBebopHandler.DemodEdgeNb16QamSlotFlag = DemodEdgeNb16QamSlotFlag;
            m_EdgeEvmBebopHandler.DemodEdgeNb32QamSlotFlag = DemodEdgeNb32QamSlotFlag;
            m_EdgeEvmBebopHandler.DemodEdgeHbQpskSlotFlag = DemodEdgeHbQpskSlotFlag;
            m_EdgeEvmBebopHandler.DemodEdgeHb16QamSlotFlag = DemodEdgeHb16QamSlotFlag;
            m_EdgeEvmBebopHandler.DemodEdgeHb32QamSlotFlag = DemodEdgeHb32QamSlotFlag;
            m_EdgeEvmBebopHandler.DemodOscDLSlotFlag = DemodOscDLSlotFlag;
            m_EdgeEvmBebopHandler.HighSymbolRateModeFlag = HighSymbolRateModeFlag;
            m_EdgeEvmBebopHandler.CalculateAllGsmT0Flag = CalculateAllGsmT0Flag;
            // We do not pass in EnableEvoFeatures as Bebop does not take this flag

            m_EdgeEvmBebopHandler.FlexibleInputLengthFlag = FlexibleInputLengthFlag;
            m_EdgeEvmBebopHandler.TailSymbolV = TailSymbolV;
            m_EdgeEvmBebopHandler.HsrPulseShapeFilter = HsrPulseShapeFilter;
            m_EdgeEvmBebopHandler.CalculateAllEcpFlag = CalculateAllEcpFlag;

            m_EdgeEvmBebopHandler.AutoModFmt_NonTscSync = AutoModFmt_NonTscSync;
            m_EdgeEvmBebopHandler.BurstFormatForNonTsc = BurstFormatForNonTsc;

            m_EdgeEvmBebopHandler.SelectiveSyncForTscSyncFlag = SelectiveSyncForTscSyncFlag;
            m_EdgeEvmBebopHandler.SSyncTsc_selectNb8PskSlotFlag = SSyncTsc_selectNb8PskSlotFlag;
            m_EdgeEvmBebopHandler.SSyncTsc_selectNb16QamSlotFlag = SSyncTsc_selectNb16QamSlotFlag;
            m_EdgeEvmBebopHandler.SSyncTsc_selectNb32QamSlotFlag = SSyncTsc_selectNb32QamSlotFlag;
            m_EdgeEvmBebopHandler.SSyncTsc_selectHbQpskSlotFlag = SSyncTsc_selectHbQpskSlotFlag;
            m_EdgeEvmBebopHandler.SSyncTsc_selectHb16QamSlotFlag = SSyncTsc_selectHb16QamSlotFlag;
            m_EdgeEvmBebopHandler.SSyncTsc_selectHb32QamSlotFlag = SSyncTsc_selectHb32QamSlotFlag;
            m_EdgeEvmBebopHandler.SSyncTsc_selectNbGmskSlotFlag = SSyncTsc_selectNbGmskSlotFlag;
            m_EdgeEvmBebopHandler.SSyncTsc_selectAccessGmskSlotFlag = SSyncTsc_selectAccessGmskSlotFlag;
            m_EdgeEvmBebopHandler.SSyncTsc_selectSyncGmskSlotFlag = SSyncTsc_selectSyncGmskSlotFlag;
            m_EdgeEvmBebopHandler.SSyncTsc_selectNbOscDLSlotFlag = SSyncTsc_selectNbOscDLSlotFlag;
            m_EdgeEvmBebopHandler.SelectiveSyncForNonTscSyncFlag = SelectiveSyncForNonTscSyncFlag;
            m_EdgeEvmBebopHandler.SSyncNonTsc_selectNsrGmskFlag = SSyncNonTsc_selectNsrGmskFlag;
            m_EdgeEvmBebopHandler.SSyncNonTsc_selectNsr8PskFlag = SSyncNonTsc_selectNsr8PskFlag;
            m_EdgeEvmBebopHandler.SSyncNonTsc_selectNsr16QamFlag = SSyncNonTsc_selectNsr16QamFlag;
            m_EdgeEvmBebopHandler.SSyncNonTsc_selectNsr32QamFlag = SSyncNonTsc_selectNsr32QamFlag;
            m_EdgeEvmBebopHandler.SSyncNonTsc_selectNsrOscDlFlag = SSyncNonTsc_selectNsrOscDlFlag;
            m_EdgeEvmBebopHandler.SSyncNonTsc_selectHsrQpskFlag = SSyncNonTsc_selectHsrQpskFlag;
            m_EdgeEvmBebopHandler.SSyncNonTsc_selectHsr16QamFlag = SSyncNonTsc_selectHsr16QamFlag;
            m_EdgeEvmBebopHandler.SSyncNonTsc_selectHsr32QamFlag = SSyncNonTsc_selectHsr32QamFlag;
            m_EdgeEvmBebopHandler.FreqEstMethodInTscSyncBlock = FreqEstMethodInTscSyncBlock;
            m_EdgeEvmBebopHandler.PhaseErrCalcMode = PhaseErrCalcMode;

            // Setting this property to true indicates that the 95%EVM value has to be re-calculated
            m_EdgeEvmBebopHandler.Reset95PercentEVMFlag = true;

            // Called last, after every setting and the reset flag have been assigned.
            m_EdgeEvmBebopHandler.Setup();
        }

        private double GetSlotOffset()
        {
            double offsetInFrames = 0.0;
            if ((SlotSyncMode == (int)GsmSlotSyncMode.Pilot1ToggleSlot) ||
                (SlotSyncMode == (int)GsmSlotSyncMode.Pilot3ToggleSlot))
            {
                int slotNum = ManualSlotIndex;
                offsetInFrames = (1.0 / GsmDefs.NOMINAL_SYMBOL_RATE) * GsmDefs.CHANNEL_SYMBOLS_PER_SLOT * slotNum;
            }
            return offsetInFrames;
        }

        /// <summary>
        /// Maps the format string from CalcTscAndModFormat to a numeric code; for example, "HB
        /// 16QAM" gives 12. Any string not listed, including the initial empty one, gives 0.
        /// </summary>
        private double UpdateModScheme()
        {
            double modSchemeValue = 0.0;
            switch (m_modFormat)
            {
                case "NB 8PSK":
                    modSchemeValue = 1;
                    break;
                case "NB 16QAM":
                    modSchemeValue = 2;
                    break;
                case "NB 32QAM":
                    modSchemeValue = 3;
                    break;
                case "HB QPSK":
                    modSchemeValue = 11;
                    break;
                case "HB 16QAM":
                    modSchemeValue = 12;
                    break;
                case "HB 32QAM":
                    modSchemeValue = 13;
                    break;
                case "NB AQPSK":
                    modSchemeValue = 20;
                    break;
                default:
                    break;
            }

            return modSchemeValue;
        }

        /// <summary>
        /// Handler for Completed. On a sync failure it only records the flag, so the derived fields
        /// keep the previous successful run's values while the handler-backed properties already
        /// show the new run.
        /// </summary>
        private void OnBebopDone(object source, EventArgs args)
        {
            m_SyncFailDetected = this.IsSyncFailDetected();

            // only update results if no sync failure
            if (!m_SyncFailDetected)
            {
                // Get the TSC or Training Sequence number detected by bebop.
                int detectedTsc = m_EdgeEvmBebopHandler.TSC;
                int iTsc;				// Detected Training Sequence Code
                int burstType = 1;		// BURST_NORMAL, not used
                int slotPhase = -1;	// Not used as we select the TSC automatically

                // TscSyncMode 4 or above uses the code word length the handler found in non-TSC
                // sync, and 3 or below uses CodeWordLength.
                int nbPilot = (TscSyncMode > (int)GsmTscSyncMode.PilotPilot3) ?
                    m_EdgeEvmBebopHandler.ResultCodeWordLengthOfNonTscSync :
                    CodeWordLength;
                double phaseOffset;
                // Decodes the raw TSC into the training sequence number and the format string; of
                // its outputs, only iTsc and m_modFormat are kept.
                GsmDefs.CalcTscAndModFormat(detectedTsc, nbPilot, TscSyncMode,
                        HighSymbolRateModeFlag, (int)Agilent.SA.Types.GsmBurstType.Normal, out iTsc,
                        out m_modFormat, out burstType, out slotPhase, out phaseOffset);

                mDetectedTSC = iTsc;
                m_modFormatDouble = UpdateModScheme();

                // Amplitude droop is reported over 142 symbols.
                m_AmpDroop = m_TotalNumSymbols * m_EdgeEvmBebopHandler.SymbolDroopRate;
                // Droop above scales a per-symbol rate, so −0.001 gives −0.142. The AM/PM skew is
                // converted from symbols to seconds, so 0.5 symbols at 250000 symbols/s gives 2
                // µs.
                m_AMPMOffset = m_EdgeEvmBebopHandler.AmpmTimeSkewInSymbols / SymbolRate;
                // Analysis offset correction in seconds; for example, a 10 µs offset minus a 4 µs
                // truncation correction gives 6 µs.
                double anlysOffsetCorrectSecond =
                    this.AnalysisOffset - this.AnalysisOffsetTruncateCorr;
                double sampleClock = 1.0 / SamplingFrequency;
                double symbolInterval = 1.0 / SymbolRate;
                // T0 offset in seconds is the T0 sample index times the sample period, minus half
                // a symbol and the trigger interpolation time, plus the trigger delay and the
                // analysis correction. Example: GSMT0 100 at 1 MHz gives 100 µs, and at 250000
                // symbols/s the half symbol is 2 µs, so with zero trigger and analysis terms the
                // result is 98 µs.
                m_T0Offset = (double)m_EdgeEvmBebopHandler.GSMT0 * sampleClock - symbolInterval / 2.0 - TriggerInterpolatorTime + TriggerDelay + anlysOffsetCorrectSecond;

                

            }
        }
        #endregion

        #region Calculation Result
        /// <summary>
        /// Gives callers direct access to the handler for results this class does not wrap.
        /// </summary>
        internal LseqEdgeErrVecMagBebopHandler BebopHandler 
        {
            get { return m_EdgeEvmBebopHandler; }
        }

        /// <summary>
        /// These read the handler on every call, so they show the latest analysis even when it
        /// ended in a sync failure.
        /// </summary>
        internal double NinetyFifthPercentileEVM
        {
            get { return m_EdgeEvmBebopHandler.NinetyFifthPercentileEVM; }
        }

        internal double RmsEVM
        {
            get { return m_EdgeEvmBebopHandler.SymbolRmsEVM; }
        }
        internal double PeakEVM
        {
            get { return m_EdgeEvmBebopHandler.SymbolPeakEVM; }
        }
        internal double PeakEVMSymbolPosition
        {
            get { return m_EdgeEvmBebopHandler.SymbolPeakEVMIndex; }
        }
        internal double RmsMagError
        {
            get { return m_EdgeEvmBebopHandler.SymbolRmsMagnitudeError; }
        }
        internal double PhaseError
        {
            get { return m_EdgeEvmBebopHandler.SymbolRmsPhaseError; }
        }
        internal double FrequencyError
        {
            get { return m_EdgeEvmBebopHandler.SymbolRmsFrequencyError; }
        }
        internal double IQOffset
        {
            get { return m_EdgeEvmBebopHandler.SymbolIQOffset; }
        }
        /// <summary>
        /// Derived in OnBebopDone, these keep the last run without sync failure and are 0 before
        /// any such run.
        /// </summary>
        internal double AmpDroop
        {
            get { return m_AmpDroop; }
        }
        internal double T0Offset
        {
            get { return m_T0Offset; }
        }
        internal double AmpmTimeOffset
        {
            get { return m_AMPMOffset; }
        }

        /// <summary>
        /// Training sequence number decoded by CalcTscAndModFormat, stored as a double.
        /// </summary>
        internal double DetectedTSC
        {
            get { return mDetectedTSC; }
        }

        internal double DetectedModScheme
        {
            get { return m_modFormatDouble; }
        }

        internal string DetectedModSchemeString
        {
            get { return m_modFormat; }
        }

        #region Phase Error Calculation for OSC
        /// <summary>
        /// Signed value taken directly from the handler.
        /// </summary>
        internal double PeakPhaseError
        {
            get { return m_EdgeEvmBebopHandler.SymbolPeakPhaseError; }
        }

        /// <summary>
        /// Magnitude of the signed peak phase error, so −3 and 3 both give 3.
        /// </summary>
        internal double PeakPhaseErrorAbs
        {
            get { return Math.Abs(m_EdgeEvmBebopHandler.SymbolPeakPhaseError); }
        }

        /// <summary>
        /// Combines the handler's gain imbalance and quadrature error q into one dB figure: g =
        /// 10^(dB/20), then 10·log10 of ((1 − g·cos q)² + sin² q) / ((1 + g·cos q)² + sin² q).
        /// Example: 1 dB and 0 rad give g ≈ 1.122 and about −24.8 dB, while 0 dB and 0 rad give a
        /// zero ratio and so negative infinity.
        /// </summary>
        internal double IQImbalance
        {
            get {
                double GainImbalance;	/* in dB */
                double QuadError;	/* in radian */
                double gain;
                double Q1;
                double Q2;
                double Q3;
                double gammaDB;

                GainImbalance = m_EdgeEvmBebopHandler.SymbolGainImbalance;
                QuadError = m_EdgeEvmBebopHandler.SymbolQuadError;

                gain = Math.Pow(10.0, GainImbalance/20.0);
                Q1 = Math.Cos(QuadError);
                Q2 = Math.Sin(QuadError);
                Q3 = ( (1.0 - gain*Q1)*(1.0 - gain*Q1) + Q2*Q2 )/( (1.0 + gain*Q1)*(1.0 + gain*Q1) + Q2*Q2 );
                gammaDB = 10.0*Math.Log10(Q3);
                return gammaDB;
            }
        }
        #endregion

        #endregion
        


    }

}
