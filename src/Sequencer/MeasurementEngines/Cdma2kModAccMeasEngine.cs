/*
 * Runs a cdma2000 modulation-accuracy measurement on one block of I/Q samples through a Bebop
 * handler and keeps the results for later reading. The sequencer gets the single instance from
 * CreateInstance, sets the public settings, and then calls RunCalculation. RunCalculation copies
 * the settings into the handler through SetupBebopHandler, runs the composite analysis, folds the
 * per-slot errors into mIntegrityResult and caches the global results in fields. The internal
 * result properties only return those cached fields, so they show the most recent run. Code-domain
 * results become NaN for uplink with Rc1Rc2State set, and the time offset becomes NaN when the
 * time reference is off.
 */
using System;
using Agilent.Common.MemoryManager;
using System.Xml.Serialization;
using Agilent.SA.Dsp;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    //References:
    //[1]3GPP2 C.S0011-C: “Recommended Minimum Performance Standards for cdma2000 Spread Spectrum Mobile Stations", September 23,2005

    internal class Cdma2kModAccMeasEngine: MeasEngineBase
    {
        #region Constants

        private const int DEFAULT_TOTAL_NUM_SLOTS = 1;
        private const int DEFAULT_MAX_CODE_LEVEL = 7;
        private const int DEFAULT_MIN_CODE_LEVEL = 1;
        private const int NUM_OF_CHIPS_IN_SLOT	=	1536;
        private const int NUM_OF_SLOTS_IN_FRAME	=	16;
        private const double DEFAULT_CHIP_RATE = 1228800.0;
        /// <summary>
        /// Microseconds per PnOffset step, which RunCalculation multiplies by PnOffset and
        /// subtracts from the time offset.
        /// </summary>
        private const double PN_OFFSET_UNIT_TIME = 52.083333;
        /// <summary>
        /// Period in microseconds into which RunCalculation wraps the time offset, leaving the
        /// result within half of it, about ±13333.33 µs, of zero.
        /// </summary>
        private const double MAX_TIME_OFFSET_IN_USEC = 26666.6666667;

     
        #endregion

        #region member variables

        /// <summary>
        /// Created and initialized in the constructor and also stored in m_BebopHandlerBase, so the
        /// base class works on the same handler.
        /// </summary>
        private LseqCdma2kModAccBebopHandler m_Cdma2kModAccBebopHandler;
        /// <summary>
        /// Shared instance handed out by CreateInstance.
        /// </summary>
        private static Cdma2kModAccMeasEngine mCdma2kModAccMeasEnginInstance;


        // Bebop output info
        private double m_rmsEvm;
        private double m_peakEvm;
        private double m_magError, m_phaseError, m_freqError, m_rho;
        private double m_iqOffset;
        /// <summary>
        /// After RunCalculation this holds the offset in microseconds relative to the trigger, or
        /// NaN when m_TimeRefEnabled is false.
        /// </summary>
        private double m_timeOffset;
        /// <summary>
        /// Peak code-domain error in dB, its code index and the active channel count; all three are
        /// NaN after a run on uplink with Rc1Rc2State true.
        /// </summary>
        private double m_peakCde;
        private double m_peakCdeChannelNumber;
        private double m_numActiveChannels;
        #endregion


        #region public properties

        #region Datafields

        /// <summary>
        /// The settings below reach the handler only when SetupBebopHandler runs at the start of
        /// RunCalculation, so a change takes effect on the next run.
        /// </summary>
        public int ActiveIDMode
        {
            get;
            set;
        }
        
        public float ActiveIDPowerThresholdInDB
        {
            get;
            set;
        }

        public float Alpha
        {
            get;
            set;
        }
        
        public int CodeLevelForPkCDE
        {
            get;
            set;
        }
        
        public int CodeWordLength
        {
            get;
            set;
        }
        
        public int DemodAnalysisPCGInterval
        {
            get;
            set;
        }
       
        public int DemodAnalysisPCGOffset
        {
            get;
            set;
        }
        
        public bool DoPreFrequencyEstimationFlag
        {
            get;
            set;
        }
        
        public bool EvmIncludingIQOffset
        {
            get;
            set;
        }
        
        public int MaximumCodeLevel
        {
            get;
            set;
        }
        
        public int MinimumCodeLevelUplink
        {
            get;
            set;
        }

        /// <summary>
        /// Besides going to the handler, this scales PN_OFFSET_UNIT_TIME in the time-offset
        /// correction.
        /// </summary>
        public int PnOffset
        {
            get;
            set;
        }
        
        /// <summary>
        /// Not passed to the handler; it is only compared with "cdma2kUplink" to decide whether
        /// code-domain results are reported.
        /// </summary>
        public string RadioLink
        {
            get;
            set;
        }
        
        /// <summary>
        /// With RadioLink "cdma2kUplink" this makes the code-domain results NaN, and with the time
        /// reference on it also turns on EstimateC2kTimeOffset.
        /// </summary>
        public bool Rc1Rc2State
        {
            get;
            set;
        }
        
        public float SignalChipRate
        {
            get;
            set;
        }
        
        public bool SpectralInversion
        {
            get;
            set;
        }
        
        public int TotalNumSlots
        {
            get;
            set;
        }
        
        public bool UseMultiChannelEstimator
        {
            get;
            set;
        }
        
        /// <summary>
        /// In seconds; RunCalculation subtracts it from AnalysisOffset before scaling to
        /// microseconds.
        /// </summary>
        public double AnalysisOffsetTruncateCorr
        {
            get;
            set;
        }

        #endregion

        #endregion

        #region public methods

        /// <summary>
        /// Creates the instance on the first call; later calls return that same instance and ignore
        /// name.
        /// </summary>
        public static Cdma2kModAccMeasEngine CreateInstance(string name)
        {
            if (mCdma2kModAccMeasEnginInstance == null)
            {
                mCdma2kModAccMeasEnginInstance = new Cdma2kModAccMeasEngine(name);
            }
            return mCdma2kModAccMeasEnginInstance;
        }

        #endregion


        #region Constructor /Distructor

        /// <summary>
        /// Gets the Bebop server service and initializes the handler for "cdma2kUplink" whatever
        /// RadioLink later holds. It then registers this engine's array manager observer with the
        /// handler.
        /// </summary>
        private Cdma2kModAccMeasEngine(string name) 
            : base(name)
		{
            Agilent.SA.InstInterfaces.IBebopServer server = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<Agilent.SA.InstInterfaces.IBebopServer>();
            m_Cdma2kModAccBebopHandler = new LseqCdma2kModAccBebopHandler(server);
            m_Cdma2kModAccBebopHandler.Initialize("cdma2kUplink");
            m_Cdma2kModAccBebopHandler.AddParentArrayManagerObserver(this.ArrayManagerObserver);
            m_BebopHandlerBase = m_Cdma2kModAccBebopHandler;
		}

        /// <summary>
        /// Turns the handler off when the engine is finalized.
        /// </summary>
        ~Cdma2kModAccMeasEngine()
        {
            m_Cdma2kModAccBebopHandler.Enabled = false;
        }

        private void ConstructVariables()
        {
            m_Variables.Clear();

            m_Variables.Add("activeIDMode", Cdma2kDemodCommon.ActiveIDModeType.FULL_AUTO);
            m_Variables.Add("activeIDPowerThresholdInDB", (float)0.0);
            m_Variables.Add("alpha", (float)0.15);
            m_Variables.Add("codeLevelForPkCDE", 7);
            m_Variables.Add("codeWordLength", 2);
            m_Variables.Add("demodAnalysisPCGInterval", 1);
            m_Variables.Add("demodAnalysisPCGOffset", 0);
            m_Variables.Add("doPreFrequencyEstimationFlag", true);
            m_Variables.Add("evmIncludingIQOffset", true);
            m_Variables.Add("maximumCodeLevel", 7);
            m_Variables.Add("minimumCodeLevelUplink", 1);
            m_Variables.Add("pnOffset", 0);
            m_Variables.Add("Rc1 & Rc2 ", false);
            m_Variables.Add("signalChipRate", (float)DEFAULT_CHIP_RATE);
            m_Variables.Add("spectralInversion", false);
            m_Variables.Add("totalNumSlots", 1);
            m_Variables.Add("useMultiChannelEstimator", false);
        }
        #endregion

        #region Core processing

        /// <summary>
        /// Order matters here: settings are pushed first, then the samples and rate, then the
        /// analysis runs, and only after that are the handler's results read.
        /// </summary>
        public override void RunCalculation(ArraySegmentEx<float> iqSamples,
                                                double sampleInterval,
                                                MeasurementDescriptorBase measDescriptor)
        {
            SetupBebopHandler();

            m_Cdma2kModAccBebopHandler.Data = iqSamples;
            m_Cdma2kModAccBebopHandler.AcquisitionPoints = iqSamples.Length / 2;
            // Sample rate in Hz; for example, a 1e-7 s interval gives 10 MHz.
            double samplingFreq = Convert.ToSingle(1.0 / sampleInterval);
            m_Cdma2kModAccBebopHandler.SamplingFrequency = samplingFreq;

            m_Cdma2kModAccBebopHandler.ExecuteTaskCompositeAnalysis();

            //Get integrity results.
            mIntegrityResult = IntegrityResult.INTEGRITY_OK;
            // Starting from INTEGRITY_OK, the flag of each slot's error is ORed in, so one bad
            // slot marks the whole result, and an empty array leaves it OK.
            int[] bebopErrorArray = m_Cdma2kModAccBebopHandler.ErrorCompositeAnalysisInSlot;
            foreach (int bebopError in bebopErrorArray)
            {
                IntegrityResult integResult = BebopErrorToIntegrityResult(bebopError);

                mIntegrityResult |= integResult;
            }

            m_rmsEvm = m_Cdma2kModAccBebopHandler.GlobalRmsEVM;
            m_peakEvm = m_Cdma2kModAccBebopHandler.GlobalPeakEVM;
            m_magError = m_Cdma2kModAccBebopHandler.GlobalRmsMagnitudeError;
            m_phaseError = m_Cdma2kModAccBebopHandler.GlobalRmsPhaseError;
            m_freqError = m_Cdma2kModAccBebopHandler.GlobalRmsFrequencyError;
            m_rho = m_Cdma2kModAccBebopHandler.GlobalRho;
            m_iqOffset = m_Cdma2kModAccBebopHandler.GlobalIQOffset;
            m_timeOffset = m_Cdma2kModAccBebopHandler.TimeOffset;

            // Only uplink with Rc1Rc2State set skips the code-domain results; any other RadioLink
            // string, null included, reads them.
            if (this.RadioLink == "cdma2kUplink" && this.Rc1Rc2State == true)
            {
                m_peakCde = double.NaN;
                m_peakCdeChannelNumber = double.NaN;
                m_numActiveChannels = double.NaN;
            }
            else
            {
                // PeakCdeValue is linear power and is converted to dB here, while the code index
                // and channel count are copied unchanged.
                m_peakCde = MathUtilities.LinearPowerToDb(m_Cdma2kModAccBebopHandler.PeakCdeValue);
                m_peakCdeChannelNumber = m_Cdma2kModAccBebopHandler.PeakCdeCodeIndex;
                m_numActiveChannels = m_Cdma2kModAccBebopHandler.NumActiveChannels;
            }

            // With the time reference off, the handler's offset is discarded; otherwise it is
            // re-based to the trigger position.
            if (this.m_TimeRefEnabled == false)
            {
                m_timeOffset = double.NaN;
            }
            else
            {
                double anlysOffsetCorrectSecond = 0;

                // The analysis offset correction and the trigger terms are in seconds and are
                // scaled by 1e6 to match the handler's TimeOffset in microseconds.
                anlysOffsetCorrectSecond = 1e6 *
                    (this.AnalysisOffset - this.AnalysisOffsetTruncateCorr);

                //Calculate as diff between analysis and trigger position.
                double offsetFromTrigger_s
                    = m_timeOffset + anlysOffsetCorrectSecond -
                        ((this.TriggerInterpolatorTime -
                        this.TriggerDelay)) * 1e6;

                // Adjust the offset by sumtracting PN offset
                double pnOffset = this.PnOffset * PN_OFFSET_UNIT_TIME;
                // Example: TimeOffset 100 µs, no analysis or trigger correction and PnOffset 2
                // give 100 − 104.17 = −4.17 µs.
                offsetFromTrigger_s -= pnOffset;

                // Wrap the time offset into the range of half MAX_TIME_OFFSET_IN_USEC on either side of zero
                offsetFromTrigger_s = Math.IEEERemainder(offsetFromTrigger_s, MAX_TIME_OFFSET_IN_USEC);
                // Math.IEEERemainder leaves x − n·MAX_TIME_OFFSET_IN_USEC, with n the nearest
                // integer, so 20000 µs becomes about −6666.67 µs; these checks hold the result
                // within half the period.
                if (offsetFromTrigger_s < -13333.33333335)
                {
                    offsetFromTrigger_s += MAX_TIME_OFFSET_IN_USEC;
                }
                else if (offsetFromTrigger_s > 13333.33333335)
                {
                    offsetFromTrigger_s -= MAX_TIME_OFFSET_IN_USEC;
                }
              
                m_timeOffset = offsetFromTrigger_s;
            }

        }
        #endregion

        #region private methods

        /// <summary>
        /// Copies every setting property except RadioLink into the handler, and RunCalculation
        /// calls it before ExecuteTaskCompositeAnalysis.
        /// </summary>
        private void SetupBebopHandler()
        {
            m_Cdma2kModAccBebopHandler.ActiveIDMode = this.ActiveIDMode;
            m_Cdma2kModAccBebopHandler.ActiveIDPowerThresholdInDB = this.ActiveIDPowerThresholdInDB;
            m_Cdma2kModAccBebopHandler.Alpha = this.Alpha;
            m_Cdma2kModAccBebopHandler.CodeLevelForPkCDE = this.CodeLevelForPkCDE;
            m_Cdma2kModAccBebopHandler.CodeWordLength = this.CodeWordLength;
            m_Cdma2kModAccBebopHandler.DemodAnalysisPCGInterval = this.DemodAnalysisPCGInterval;
            m_Cdma2kModAccBebopHandler.DemodAnalysisPCGOffset = this.DemodAnalysisPCGOffset;
            m_Cdma2kModAccBebopHandler.DoPreFrequencyEstimationFlag = this.DoPreFrequencyEstimationFlag;
            m_Cdma2kModAccBebopHandler.EvmIncludingIQOffset = this.EvmIncludingIQOffset;
            m_Cdma2kModAccBebopHandler.MaximumCodeLevel = this.MaximumCodeLevel;
            m_Cdma2kModAccBebopHandler.MinimumCodeLevelUplink = this.MinimumCodeLevelUplink;
            m_Cdma2kModAccBebopHandler.PnOffset = this.PnOffset;
            m_Cdma2kModAccBebopHandler.Rc1Rc2State = this.Rc1Rc2State;
            m_Cdma2kModAccBebopHandler.SignalChipRate = this.SignalChipRate;
            m_Cdma2kModAccBebopHandler.SpectralInversion = this.SpectralInversion;
            m_Cdma2kModAccBebopHandler.TotalNumSlots = this.TotalNumSlots;
            m_Cdma2kModAccBebopHandler.UseMultiChannelEstimator = this.UseMultiChannelEstimator;

            // The handler estimates the time offset only when both Rc1Rc2State and the time
            // reference are on.
            if (Rc1Rc2State && m_TimeRefEnabled)
                m_Cdma2kModAccBebopHandler.EstimateC2kTimeOffset = true;
            else
                m_Cdma2kModAccBebopHandler.EstimateC2kTimeOffset = false;
        }
        #endregion

        #region measurement results

        /// <summary>
        /// These return fields written by RunCalculation, which hold 0 before the first run.
        /// </summary>
        internal double RmsEvm
        {
            get { return m_rmsEvm; }
        }

        internal double PeakEvm
        {
            get { return m_peakEvm; }
        }
        internal double MagnitudeError
        {
            get { return m_magError; }
        }

        internal double PhaseError
        {
            get { return m_phaseError; }
        }

        internal double IqOriginOffset
        {
            get { return m_iqOffset; }
        }
        internal double FrequencyError
        {
            get { return m_freqError; }
        }

        internal double Rho
        {
            get { return m_rho; }
        }

        #endregion

        #region measurement results uplink
        internal double PeakCde
        {
            get { return m_peakCde; }
        }
        internal double PeakCdeChanNum
        {
            get { return m_peakCdeChannelNumber; }
        }
        internal double NumActiveChannels
        {
            get { return m_numActiveChannels; }
        }
        internal double TimeOffset
        {
            get { return m_timeOffset; }
        }
        #endregion
    }
}
