using System;
using Agilent.SAPhysics;
using Agilent.SAPhysics.Interfaces;
using Agilent.SA.Physics.Dsp;
using Agilent.SAPhysics.Interfaces.Block;
using Agilent.SAPhysics.Interfaces.Common;
using Bebop;
using Agilent.SA.Types;
using System.Collections;
using Agilent.SAPhysics.Interfaces.Configuration;

namespace Agilent.SA.MAC.Msr
{
    /// <summary>
    /// Derived DSP class for calculating the GSM TSG results.
    /// </summary>
    public class BebopCalcEngineGsm : BebopCalcEngine
    {
        #region private fields

        private GsmBurstSyncType _burstSync;

        #endregion

        #region public properties
        
        /// <summary>
        /// Indicates the burst synchronization method.
        /// </summary>
        public GsmBurstSyncType BurstSync
        {
            get { return _burstSync; }
            set { _burstSync = value; }
        }
        #endregion
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>

        public BebopCalcEngineGsm()
        {             
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        protected BebopCalcEngineGsm(BebopCalcEngineGsm original)
            : base(original)
        {
            SampleInterval = original.SampleInterval;          
            _burstSync = original._burstSync;
        }

        #endregion Constructors

        #region Internal methods

        /// <summary>
        /// Set up this instance (called before Initialize)
        /// Check SampleInterval and update Bebop if it has changed.
        /// </summary>
        internal override void Setup(IMacEngine handler)
        {
            base.Setup(handler);

            // Read on every Setup so a change in acquisition rate reaches the demodulator before
            // the next run.
            SampleInterval = (double)handler.Variables["SampleInterval"].Value;

            // Check SampleInterval and update Bebop if it has changed. This is required for WMon-persistent channels (which otherwise
            // don't get this key since Initialize is never called).
            if (SampleInterval > 0)
            {
                double newSampFreq = 1 / SampleInterval;
                // Reinitialization is forced only when the rate actually changes, avoiding a reset
                // every setup.
                if ((double)ParameterData["samplingFrequency"] != newSampFreq)
                {
                    ParameterData["samplingFrequency"] = newSampFreq;
                    this.BebopHandler.ForceInitialization();
                }
            }
        }

        #endregion Internal methods

       #region Private methods

        /// <summary>
        /// Get timing offset from trigger to the beginning of the slot.
        /// </summary>
        /// <returns>Timing offset from trigger to the beginning of the slot, in seconds.</returns>
        private double GetSlotOffset()
        {
            double slotOffset = 0.0;
            int slotSyncMode = (int)ParameterData["slotSyncMode"];
            int manualSlotIndex = (int)ParameterData["manualSlotIndex"];

            if (slotSyncMode == (int)GsmDefs.SlotSyncMode.AutoSlot ||
                slotSyncMode == (int)GsmDefs.SlotSyncMode.ManualSlot)
            {
                // Example: manualSlotIndex 2 gives about 1.154 ms. Other sync modes leave the
                // offset at zero.
                slotOffset = 0.000576923 * manualSlotIndex;   //approx. 576.9 uS per slot index
            }
            return slotOffset;
        }

        /// <summary>
        /// Builds per-burst results from demodulator output and folds them into running averages; a
        /// burst or sync failure resets all results to NaN.
        /// </summary>
        protected override void AverageResults(Hashtable bebopOutputData, int averageCount)
        {
            // Get output data
            double rmsTdevm = (double)bebopOutputData["ninetyFifthPercentileEVM"];
            double rmsEvm = (double)bebopOutputData["symbolRmsEVM"];
            double peakEvm = (double)bebopOutputData["symbolPeakEVM"];
            double rmsMagErr = (double)bebopOutputData["symbolRmsMagnitudeError"];
            double rmsPhErr = (double)bebopOutputData["symbolRmsPhaseError"];
            // Absolute value so the Abs averaging modes compare magnitudes regardless of sign.
            double peakPhErr = Math.Abs((double)bebopOutputData["symbolPeakPhaseError"]);
            double rmsFreqErr = (double)bebopOutputData["symbolRmsFrequencyError"];
            double iqOffset = (double)bebopOutputData["symbolIQOffset"];          
            float tscTimeOffset = (float)bebopOutputData["ampmTimeSkewInSymbols"];
            int rawTsc = (int)bebopOutputData["TSC"];
            double droopRate = (double)bebopOutputData["symbolDroopRate"];
            float t0Offset = (float)bebopOutputData["GSMT0"];
            int rachCodeWordLength = (int)bebopOutputData["resultCodeWordLengthOfNonTscSync"];


            float[] symbolRms = ((ManagedVector)bebopOutputData["symbolEVMV"]).Data as float[];
            int symbolPeakEvmIndex = (int)bebopOutputData["symbolPeakEVMIndex"];
           

            int tscSyncMode = (int)ParameterData["tscSyncMode"];
            int codeWordLength = (int)ParameterData["codeWordLength"];  //1: Normal Burst, 3: Access (3 repeat peaks that must be ignored by AM-PM tracking)
            bool highSymbolRateMode = (bool)ParameterData["highSymbolRateModeFlag"];
            int tscCodeWordLength = (tscSyncMode <= 3) ? codeWordLength : rachCodeWordLength;  // 1 or 3
            // Modes 0 to 3 and 7 take the configured codeword length; others use the length
            // reported by the demodulator.
            if ((tscSyncMode <= 3) || (tscSyncMode == 7))
            {
                tscCodeWordLength = codeWordLength;  // normal 1, access 3
            }
            else
            {
                tscCodeWordLength = rachCodeWordLength;  // normal 1, access 3
            }


            // Determine modulation format and TSC, from rawTsc
            int tsc = 0;
            string modFormat = "";
            int maxSlotIndex = 1;
            int slotIndex = -1;
            double trigGuess = 0.0;        
            GsmDefs.CalcTscAndModFormat(rawTsc, tscCodeWordLength, tscSyncMode, highSymbolRateMode, maxSlotIndex, out tsc, out modFormat, out maxSlotIndex, out slotIndex, out trigGuess);
            if (modFormat != "NB AQPSK")
            {
                // Values outside these ranges are reported as -999; AQPSK is exempt from the
                // check.
                if ((0 <= tsc && tsc <= 7) || (200 <= tsc && tsc <= 207) || (10 <= tsc && tsc <= 22))
                { }
                else
                {
                    tsc = -999;
                }
            }
            // Calculate the peak EVM symbol
            // The peak symbol batch is highest average EVM.
            int symbolsPerBatch = 10;
            int symbolLength = 0;  // length of symbolRms array (batchEvm array)
            symbolLength = symbolRms.Length;
            // An empty EVM vector falls back to 142 so the batch count and droop scaling below
            // stay nonzero.
            if (symbolLength < 1) symbolLength = 142;  

            // determine the peak EVM symbol
            int peakEvmSymbol = 0;
            if (maxSlotIndex == 1)
            {
                // With one slot the EVM vector is in batches of 10 symbols: index 57 maps to batch
                // 5, and 142 symbols become 15 batches.
                peakEvmSymbol = symbolPeakEvmIndex / symbolsPerBatch;  //integer divide (symbol batches = 10)
                symbolLength = (int)Math.Ceiling(symbolLength / (double)symbolsPerBatch);  // round up to nearest integer
            }
            else
            {
                peakEvmSymbol = symbolPeakEvmIndex;
            }

            // Calculate non-Nyquist symbol rate scale factor
            // symbolsPerBatch for non-Nyquist is 1.0
            double symbolBatchScale = 1.0;
            if ((modFormat == "NB GMSK") || (modFormat == "SYNC GMSK") || (modFormat == "RACH GMSK"))
            {
                // GMSK formats divide the batch index by 10 again; other formats keep it unscaled.
                symbolBatchScale = symbolsPerBatch;
            }
            double peakEvmSymbolNonNyq = peakEvmSymbol / symbolBatchScale;

            // Droop rate is scaled by the length from above, so it is in batches when maxSlotIndex
            // is 1.
            double droopRateAdj = droopRate * symbolLength;  // Adjust for changing symbol length
            double nominalSymbolDuration = 1 / trigGuess;

            // It appears that TriggerInterpolatorTime is always -15uS,
            // which indicates a delay in the trigger usually due to 
            // a cable delay.  15uS is just an average cable length,
            // other cable length offsets are compensated using the GSMT0 result.
            double slotOffset = GetSlotOffset();
            // Combines sample offset, half a symbol, trigger interpolation time, a fixed 150 us
            // term and the slot offset; a zero trigGuess makes the symbol terms infinite.
            double t0OffsetAbs = (t0Offset * SampleInterval) - (nominalSymbolDuration / 2.0) - TriggerInterpolatorTime - (0.00015) + slotOffset;
            
            // T0 offset is reported only for the two rapid-sync burst modes; other modes show NaN.
            t0OffsetAbs = _burstSync == GsmBurstSyncType.BurstWithRapidSyncTrigger ||
                _burstSync == GsmBurstSyncType.BurstWithRapidSyncOnly ? t0OffsetAbs : double.NaN;


            double tscTimeOffsetAbs = tscTimeOffset / trigGuess;
            // AM-PM offset is meaningful only with rapid sync trigger; all other sync modes report
            // NaN.
            if (_burstSync == GsmBurstSyncType.BurstWithRapidSyncTrigger)
            {
                //Note that if rapid trigger is used (IF stream, I stream, or Q stream) 
                //we don't know the absolute AM-PM offset -- default to zero and just show the
                //relative offset

                if ((modFormat == "NB GMSK") || (modFormat == "SYNC GMSK") || (modFormat == "RACH GMSK"))
                {
                    // GMSK - TSC AM-PM is not available on the Res Summary screen
                    tscTimeOffsetAbs = 0.0;
                }
            }
            else
            {
                tscTimeOffsetAbs = double.NaN;
            }


            // conv mod format to a number
            double modSch = 0;
            // Unrecognized formats fall through to 0, the same number as NB GMSK.
            switch (modFormat)
            {
                case "NB GMSK":
                    modSch = 0;
                    break;
                case "NB 8PSK":
                    modSch = 1;
                    break;
                case "NB 16QAM":
                    modSch = 2;
                    break;
                case "NB 32QAM":
                    modSch = 3;  // skip the 4==QPSK because it is not defined, same reason I used 10 for AQPSK
                    break;
                case "NB AQPSK":
                    modSch = 10;
                    break;
                case "HB QPSK":
                    modSch = 11;
                    break;
                case "HB 16QAM":
                    modSch = 12;
                    break;
                case "HB 32QAM":
                    modSch = 13;
                    break;
                default:
                    break;
            }

            ErrorStatusBits bebopError = ErrorStatusBits.NoError; 
            // Burst not found takes priority; the listed sync and TSC failures all map to a single
            // sync error.
            if(this.BebopHandler.Error == (int)DigDemodErrors.BurstNotFound)
            {
                bebopError = ErrorStatusBits.BurstNotFound; 
            }
            else if( this.BebopHandler.Error == (int)DigDemodErrors.SyncNotFound ||
                     this.BebopHandler.Error == (int)DigDemodErrors.TscNotFound || 
                     this.BebopHandler.Error == (int)DigDemodErrors.TscPeakNotFound ||
                     this.BebopHandler.Error == (int)DigDemodErrors.RachSyncNotFound )
            {
                bebopError = ErrorStatusBits.SyncError; 
            }

           
            // Average Results here
            int count = averageCount + 1;    // No op if averageCount is 0 or negative.
            // Guards a negative averageCount so the averaging call always sees a count of at least
            // 1.
            if( count <= 0 ) count = 1; 

            // Any error resets every result to NaN so a failed burst never blends into the running
            // averages.
            if (bebopError != (int)ErrorStatusBits.NoError)
            {
                // reset the averages
                CalcEngineOutputData["SresEvm95th"] = double.NaN; 
                CalcEngineOutputData["SresEvmRms"] = double.NaN; 
                CalcEngineOutputData["SresEvmRmsMax"] = double.NaN; 
                CalcEngineOutputData["SresEvmPeak"] = double.NaN; 
                CalcEngineOutputData["SresEvmPeakMax"] = double.NaN;
                CalcEngineOutputData["SresEvmPeakSym"] = double.NaN; 
                CalcEngineOutputData["SresMagErr"] = double.NaN; 
                CalcEngineOutputData["SresMagErrMax"] = double.NaN; 
                CalcEngineOutputData["SresPhaseErrRms"] = double.NaN; 
                CalcEngineOutputData["SresPhaseErrRmsMax"] = double.NaN; 
                CalcEngineOutputData["SresPhaseErrPeak"] = double.NaN; 
                CalcEngineOutputData["SresPhaseErrPeakMax"] = double.NaN; 
                CalcEngineOutputData["SresFreqErr"] = double.NaN; 
                CalcEngineOutputData["SresFreqErrMax"] = double.NaN; 
                CalcEngineOutputData["SresIqOffset"] = double.NaN; 
                CalcEngineOutputData["SresIqOffsetMax"] = double.NaN;
                CalcEngineOutputData["SresAmpDroop"] = double.NaN; 
                CalcEngineOutputData["SresT0Offset"] = double.NaN; 
                CalcEngineOutputData["SresAMPMOffset"] = double.NaN; 
                CalcEngineOutputData["SresTsc"] = double.NaN; 
                CalcEngineOutputData["SresModSchemeNum"] = double.NaN;
            }
            else
            {
                // average the measurements
                CalcEngineOutputData["SresEvm95th"] = AveragingRemove.DoAverage(rmsTdevm, (double)CalcEngineOutputData["SresEvm95th"], count, AveragingMethod.Linear);
                CalcEngineOutputData["SresEvmRms"] = AveragingRemove.DoAverage(rmsEvm, (double)CalcEngineOutputData["SresEvmRms"], count, AveragingMethod.Linear);
                CalcEngineOutputData["SresEvmRmsMax"] = AveragingRemove.DoAverage(rmsEvm, (double)CalcEngineOutputData["SresEvmRmsMax"], count, AveragingMethod.MaxHold);
                CalcEngineOutputData["SresEvmPeak"] = AveragingRemove.DoAverage(peakEvm, (double)CalcEngineOutputData["SresEvmPeak"], count, AveragingMethod.Linear);
                CalcEngineOutputData["SresEvmPeakMax"] = AveragingRemove.DoAverage(peakEvm, (double)CalcEngineOutputData["SresEvmPeakMax"], count, AveragingMethod.MaxHold);
                // Peak symbol, TSC and modulation number are per-burst labels, so they are
                // overwritten, not averaged.
                CalcEngineOutputData["SresEvmPeakSym"] = peakEvmSymbolNonNyq;  // no averaging
                CalcEngineOutputData["SresMagErr"] = AveragingRemove.DoAverage(rmsMagErr, (double)CalcEngineOutputData["SresMagErr"], count, AveragingMethod.Linear);
                CalcEngineOutputData["SresMagErrMax"] = AveragingRemove.DoAverage(rmsMagErr, (double)CalcEngineOutputData["SresMagErrMax"], count, AveragingMethod.MaxHold);
                CalcEngineOutputData["SresPhaseErrRms"] = AveragingRemove.DoAverage(rmsPhErr, (double)CalcEngineOutputData["SresPhaseErrRms"], count, AveragingMethod.Linear);
                CalcEngineOutputData["SresPhaseErrRmsMax"] = AveragingRemove.DoAverage(rmsPhErr, (double)CalcEngineOutputData["SresPhaseErrRmsMax"], count, AveragingMethod.MaxHold);
                // Note: When "abs" is True for Result parameter, averaging engine does not break out of loop when it encounters 0 dB value
                CalcEngineOutputData["SresPhaseErrPeak"] = AveragingRemove.DoAverage(peakPhErr, (double)CalcEngineOutputData["SresPhaseErrPeak"], count, AveragingMethod.AbsLinear);
                CalcEngineOutputData["SresPhaseErrPeakMax"] = AveragingRemove.DoAverage(peakPhErr, (double)CalcEngineOutputData["SresPhaseErrPeakMax"], count, AveragingMethod.AbsMaxHold);
                CalcEngineOutputData["SresFreqErr"] = AveragingRemove.DoAverage(rmsFreqErr, (double)CalcEngineOutputData["SresFreqErr"], count, AveragingMethod.Linear);
                CalcEngineOutputData["SresFreqErrMax"] = AveragingRemove.DoAverage(rmsFreqErr, (double)CalcEngineOutputData["SresFreqErrMax"], count, AveragingMethod.MaxHold);
                CalcEngineOutputData["SresIqOffset"] = AveragingRemove.DoAverage(iqOffset, (double)CalcEngineOutputData["SresIqOffset"], count, AveragingMethod.Linear);
                CalcEngineOutputData["SresIqOffsetMax"] = AveragingRemove.DoAverage(iqOffset, (double)CalcEngineOutputData["SresIqOffsetMax"], count, AveragingMethod.MaxHold);
                CalcEngineOutputData["SresAmpDroop"] = AveragingRemove.DoAverage(droopRateAdj, (double)CalcEngineOutputData["SresAmpDroop"], count, AveragingMethod.Linear);
                CalcEngineOutputData["SresT0Offset"] = AveragingRemove.DoAverage(t0OffsetAbs, (double)CalcEngineOutputData["SresT0Offset"], count, AveragingMethod.Linear);
                CalcEngineOutputData["SresAMPMOffset"] = AveragingRemove.DoAverage(tscTimeOffsetAbs, (double)CalcEngineOutputData["SresAMPMOffset"], count, AveragingMethod.Linear);
                CalcEngineOutputData["SresTsc"] = tsc; // no averaging
                CalcEngineOutputData["SresModSchemeNum"] = modSch;  // no averaging
            }

            // or ErrorStatus with bebop error.
            ErrorStatus |= bebopError;
        }

        #endregion Private methods

        #region Clone

        /// <summary>
        /// Serves as a copy-by-value constructor
        /// </summary>
        /// <returns>A copy of this object</returns>
        override public object Clone()
        {
            return new BebopCalcEngineGsm(this);
        }

        #endregion Clone
    }
}
