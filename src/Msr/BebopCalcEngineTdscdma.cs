/*
 * Turns one Bebop TD-SCDMA analysis result into running averaged and max-held scalar results for
 * one subframe and time slot. Setup derives a sampling frequency from the handler's sample
 * interval, writes it into ParameterData, and forces Bebop to reinitialise when it changes.
 * AverageResults reads the scalars and three per-slot vectors for each capture. It calls
 * CalcSoaResults, which calls CalcCaptureTimeResults, to extract slot timings and activity flags,
 * then calls CalcDspResults to pick the analysed slot's offset and map code-level indices. It then
 * folds every value into CalcEngineOutputData, or writes NaN when Bebop reported an error. The
 * private working fields keep their values between calls, so one capture's leftovers can show up
 * in the next.
 */
using System;
using System.Collections;
using System.ComponentModel;



namespace Agilent.SA.MAC.Msr
{
    /// <summary>
    /// TDSCDMA Calculation Engine
    /// </summary>
    [DesignerCategory("")]
    public class BebopCalcEngineTdscdma : BebopCalcEngine
    {
        #region statics
        /// <summary>
        /// Nominal start of each of the nine slots, in chips from the start of the subframe,
        /// indexed by slot number. CalcCaptureTimeResults subtracts an entry from a timing in
        /// chips, or divides it by TDSCDMA_CHIP_RATE to get seconds; for example 864 / 1.28e6 = 675
        /// µs.
        /// </summary>
        static readonly int[] SlotBoundary = new int[] { 0, 864, 1056, 1216, 2080, 2944, 3808, 4672, 5536 };
        /// <summary>
        /// Maps the code-level index Bebop reports (0 to 4) to the value stored as the code length:
        /// index 0 gives 1, index 3 gives 8 and index 4 gives 16. CalcDspResults turns any index
        /// outside 0..4 into int.MinValue.
        /// </summary>
        static readonly int[] CodeLevelTable = new int[] { 1, 2, 4, 8, 16 };

        /// <summary>
        /// Chips per second, used to convert between seconds and chips: 1 µs × 1.28e6 = 1.28 chips.
        /// </summary>
        const float TDSCDMA_CHIP_RATE = 1.28e6f;
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public BebopCalcEngineTdscdma() : base()
        { }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="original">The object to copy.</param>
        protected BebopCalcEngineTdscdma(BebopCalcEngineTdscdma original)
            : base(original)
        {
            // Only configuration is copied. The timing arrays are left null, and CalcSoaResults
            // allocates them on the clone's first AverageResults call. The code-level and offset
            // fields start at zero.
            this.SampleInterval = original.SampleInterval;
            this.AnalysisTimeSlot = original.AnalysisTimeSlot;
            this.AnalysisSubframe = original.AnalysisSubframe;
            this.TriggerSource = original.TriggerSource;
        }

        /// <summary>
        /// Returns a clone of the TDSCDMA calculation engine object.
        /// </summary>
        /// <returns>A clone of the current instance.</returns>
        public override object Clone()
        {
            // Goes through the protected copy constructor, so the clone carries this instance's
            // sample interval, slot, subframe and trigger source.
            return new BebopCalcEngineTdscdma(this);
        }

        #endregion

        #region Public properties
        /// <summary>
        /// Slot whose time offset CalcDspResults reports, used directly as an index into the timing
        /// array. Only indices 0 to 8 hold values from the current capture. When it is 1 or 2, the
        /// peak CDE code lengths are not recomputed.
        /// </summary>
        public int AnalysisTimeSlot
        {
            get; set;
        }

        /// <summary>
        /// Zero-based subframe under analysis. CalcSoaResults reads Bebop's vectors from index
        /// AnalysisSubframe × 9. CalcCaptureTimeResults subtracts 0.005 s per subframe from
        /// absolute timings.
        /// </summary>
        public int AnalysisSubframe
        {
            get; set;
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Initialize counters for taking data.
        /// </summary>
        internal override void Setup(IMacEngine handler)
        {
            // do base class set up first
            base.Setup(handler);

            // Runs after base.Setup, so the sampling frequency is checked against ParameterData as
            // the base setup left it.
            SetupSamplingFrequency(handler);
        }

        /// <summary>
        /// Reads the sample interval from the handler and updates Bebop's sampling frequency only
        /// when it differs, so an unchanged interval costs no reinitialisation. A sample interval
        /// of zero or less leaves the stored frequency as it was.
        /// </summary>
        private void SetupSamplingFrequency(IMacEngine handler)
        {
            // The variable's value must be a boxed double; any other boxed type makes this
            // unboxing cast throw InvalidCastException.
            SampleInterval = (double)(handler.Variables[SharedConsts.SampleInterval].Value);
            // The guard keeps 1 / SampleInterval from giving infinity or a negative frequency.
            // CalcCaptureTimeResults later divides by the same field without this check.
            if (SampleInterval > 0)
            {
                //Compute the new sampling frequency and send down to bebop if different
                double samplingFrequency = 1 / SampleInterval;
                // Both sides are compared as float, because ParameterData holds a float. A double
                // result that rounds to the stored float counts as unchanged, so no
                // reinitialisation is triggered. For example, an interval of 1 / 5.12e6 s gives
                // 5.12e6 Hz. The stored value must be a boxed float for the cast to succeed.
                if ((float)ParameterData[ParamDataNameStrings.SamplingFrequency] != (float)samplingFrequency)
                {
                    // Stored as float so that the next comparison, and Bebop's parameter table,
                    // see the same type.
                    ParameterData[ParamDataNameStrings.SamplingFrequency] = (float)samplingFrequency;

                    //Now re-compute hardware if needed.
                    BebopHandler.ForceInitialization();
                }
            }  
        }

        /// <summary>
        /// Get the results of the average; could be something else
        /// than a simple average...
        /// </summary>
        protected override void AverageResults(Hashtable bebopOutputData, int averageCount)
        {
            // retrieve bebop's output
            double rho = (double)bebopOutputData[OutputDataNameStrings.GlobalRho];
            double rmsEvm = (double)bebopOutputData[OutputDataNameStrings.GlobalRmsEVM];
            double peakEvm = (double)bebopOutputData[OutputDataNameStrings.GlobalPeakEVM];
            double rmsMagError = (double)bebopOutputData[OutputDataNameStrings.GlobalRmsMagnitudeError];
            double peakMagError = (double)bebopOutputData[OutputDataNameStrings.GlobalPeakMagnitudeError];
            double rmsPhaseError = (double)bebopOutputData[OutputDataNameStrings.GlobalRmsPhaseError];
            double peakPhaseError = (double)bebopOutputData[OutputDataNameStrings.GlobalPeakPhaseError];
            double rmsFreqError = (double)bebopOutputData[OutputDataNameStrings.GlobalRmsFrequencyError];
            double iqOffset = (double)bebopOutputData[OutputDataNameStrings.GlobalIQOffset];
            // These entries, and the CDE values, code levels, indices, channel count and total
            // power below, are unboxed to float or int rather than double. Each must be stored in
            // bebopOutputData with exactly that type, or the cast throws InvalidCastException.
            float iqQuadSkew = (float)bebopOutputData[OutputDataNameStrings.GlobalIqQuadratureSkewInDegs];
            float iqGainImb = (float)bebopOutputData[OutputDataNameStrings.GlobalIqGainImbalanceInDb];
            // Bebop's peak CDE arrives in squared volts; it is converted to dB here, so a value of
            // 1e-3 becomes −30 dB. Very small or non-positive values hit the floor in
            // TranslateVoltSqrToDb.
            float peakCde = (float)TranslateVoltSqrToDb((float)bebopOutputData[OutputDataNameStrings.PeakCdeValue]);
            // The raw level index goes into a field rather than a local, because CalcDspResults
            // reads it to look up the code length.
            _peakCdeCodeLevel = (int)bebopOutputData[OutputDataNameStrings.PeakCdeCodeLevel];
            int peakCdeCodeIndex = (int)bebopOutputData[OutputDataNameStrings.PeakCdeCodeIndex];
            float peakActiveCde = (float)TranslateVoltSqrToDb((float)bebopOutputData[OutputDataNameStrings.PeakActiveCdeValue]);
            _peakActiveCdeCodeLevel = (int)bebopOutputData[OutputDataNameStrings.PeakActiveCdeCodeLevel];
            int peakActiveCdeCodeIndex = (int)bebopOutputData[OutputDataNameStrings.PeakActiveCdeCodeIndex];
            int numActiveChannels = (int)bebopOutputData[OutputDataNameStrings.NumberOfActiveChannels];
            // Total power from Bebop in dBm, before the baseband impedance correction below.
            float totalPower = (float)(bebopOutputData[OutputDataNameStrings.TotalSignalPowerInDBm]);

            // Set further down, after the derived results have been computed, so that those
            // calculations run whether or not Bebop reported an error.
            ErrorStatusBits error;

            // adjust total power measured.  The Bebop's assumption is always 50 Ohms.
            if (ActiveInput.BasebandIsActive)
            {
                // The correction only applies when the baseband input is active; otherwise the
                // reported power is used as it is.
                double inputImp = ActiveInput.BasebandReferenceImpedance;
                // 50 Ohms don't require a change.
                if (inputImp != 50.0)
                {
                    // Removes 10·log10(Z/50) dB. At 100 Ω, 3.01 dB is subtracted; at 25 Ω, 3.01 dB
                    // is added.
                    totalPower = totalPower - (float)(10d * Math.Log10(inputImp / 50.0));
                }
            }
            // These three vectors hold nine entries per subframe. If a vector's Data is not a
            // float[], the "as" cast stores null, and CalcSoaResults fails when it reads .Length.
            _tdscdmaSubFrameRoughTimingV = ((Bebop.ManagedVector)bebopOutputData[OutputDataNameStrings.TdscdmaSubFrameRoughTimingV]).Data as float[];
            _tdscdmaAbsSubFrameRoughTimingV = ((Bebop.ManagedVector)bebopOutputData[OutputDataNameStrings.TdscdmaAbsSubFrameRoughTimingV]).Data as float[];
            _activeSlotIndicatorV = ((Bebop.ManagedVector)bebopOutputData[OutputDataNameStrings.ActiveSlotIndicatorV]).Data as float[];

            //Need to set these before from Bebop to calc results (notably peak CDE)
            CalcSoaResults();

            // Must follow CalcSoaResults, because it reads the time-offset array that
            // CalcSoaResults and CalcCaptureTimeResults fill in.
            CalcDspResults();

            // Bebop's own error is the only condition that flags this capture. Any Bebop error
            // other than NoError is reported as SyncError.
            error = ErrorStatusBits.NoError;

            // check Bebop error
            if (BebopHandler.Error != ErrorIdBits.NoError)
                error = ErrorStatusBits.SyncError;

            // Turns a zero-based count into the number of captures including this one: 0 becomes 1
            // for the first capture, and 4 becomes 5.
            int localAverageCount = averageCount + 1;
            // Clamps a negative count, or an addition that wrapped past int.MaxValue, to 1.
            if (localAverageCount <= 0)
            {
                localAverageCount = 1;
            }

            // On error, all 34 scalar keys are set to NaN, and the previous running values are
            // discarded rather than carried forward. After both branches, the error bits are ORed
            // into ErrorStatus, so a bit set by one capture stays set by later successful ones.
            if (error != ErrorStatusBits.NoError)
            {
                // set results to NaN
                // Scalars
                CalcEngineOutputData[ScalarResultsNameStrings.RhoAvg] = double.NaN;
                // NaN is stored as a boxed double, so the next successful capture can still unbox
                // it as the previous value.
                CalcEngineOutputData[ScalarResultsNameStrings.RhoMax] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.RmsEvmAvg] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.RmsEvmMax] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.PeakEvmAvg] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.PeakEvmMax] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.MagErrorAvg] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.MagErrorMax] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.PeakMagErrorAvg] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.PeakMagErrorMax] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.PhaseErrorAvg] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.PhaseErrorMax] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.PeakPhaseErrorAvg] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.PeakPhaseErrorMax] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.PeakCdeAvg] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.PeakCdeMax] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.PeakActiveCdeAvg] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.PeakActiveCdeMax] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.FreqErrorAvg] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.FreqErrorMax] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.IqOffsetAvg] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.IqOffsetMax] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.QuadErrorAvg] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.QuadErrorMax] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.GainImbalanceAvg] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.GainImbalanceMax] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.TimeOffsetAvg] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.TimeOffsetMax] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.PeakCdePosCodeLength] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.PeakCdePosCodeIndex] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.PeakActiveCdePosCodeLength] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.PeakActiveCdePosCodeIndex] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.NumberOfActiveChannels] = double.NaN;
                CalcEngineOutputData[ScalarResultsNameStrings.TotalDataPower] = double.NaN;
            }
            else
            {
                // Scalars
                CalcEngineOutputData[ScalarResultsNameStrings.RhoAvg] =
                    AveragingRemove.DoAverage(rho, (double)CalcEngineOutputData[ScalarResultsNameStrings.RhoAvg], localAverageCount, AveragingMethod.Linear);
                // Each DoAverage call combines this capture's value with the previous entry, using
                // the running count and the method named per key. Every key must already hold a
                // boxed double, or the (double) cast throws.
                CalcEngineOutputData[ScalarResultsNameStrings.RhoMax] =
                    AveragingRemove.DoAverage(rho, (double)CalcEngineOutputData[ScalarResultsNameStrings.RhoMax], localAverageCount, AveragingMethod.MaxHold);
                CalcEngineOutputData[ScalarResultsNameStrings.RmsEvmAvg] =
                    AveragingRemove.DoAverage(rmsEvm, (double)CalcEngineOutputData[ScalarResultsNameStrings.RmsEvmAvg], localAverageCount, AveragingMethod.Linear);
                CalcEngineOutputData[ScalarResultsNameStrings.RmsEvmMax] =
                    AveragingRemove.DoAverage(rmsEvm, (double)CalcEngineOutputData[ScalarResultsNameStrings.RmsEvmMax], localAverageCount, AveragingMethod.MaxHold);
                CalcEngineOutputData[ScalarResultsNameStrings.PeakEvmAvg] =
                    AveragingRemove.DoAverage(peakEvm, (double)CalcEngineOutputData[ScalarResultsNameStrings.PeakEvmAvg], localAverageCount, AveragingMethod.Linear);
                CalcEngineOutputData[ScalarResultsNameStrings.PeakEvmMax] =
                    AveragingRemove.DoAverage(peakEvm, (double)CalcEngineOutputData[ScalarResultsNameStrings.PeakEvmMax], localAverageCount, AveragingMethod.MaxHold);
                CalcEngineOutputData[ScalarResultsNameStrings.MagErrorAvg] =
                    AveragingRemove.DoAverage(rmsMagError, (double)CalcEngineOutputData[ScalarResultsNameStrings.MagErrorAvg], localAverageCount, AveragingMethod.Linear);
                CalcEngineOutputData[ScalarResultsNameStrings.MagErrorMax] =
                    AveragingRemove.DoAverage(rmsMagError, (double)CalcEngineOutputData[ScalarResultsNameStrings.MagErrorMax], localAverageCount, AveragingMethod.MaxHold);
                CalcEngineOutputData[ScalarResultsNameStrings.PeakMagErrorAvg] =
                    AveragingRemove.DoAverage(peakMagError, (double)CalcEngineOutputData[ScalarResultsNameStrings.PeakMagErrorAvg], localAverageCount, AveragingMethod.Linear);
                // The peak magnitude error maximum uses AbsMaxHold, while the RMS errors above use
                // MaxHold. The same split applies to peak phase error, frequency error, I/Q
                // offset, quadrature skew, gain imbalance and time offset.
                CalcEngineOutputData[ScalarResultsNameStrings.PeakMagErrorMax] =
                    AveragingRemove.DoAverage(peakMagError, (double)CalcEngineOutputData[ScalarResultsNameStrings.PeakMagErrorMax], localAverageCount, AveragingMethod.AbsMaxHold); ;
                CalcEngineOutputData[ScalarResultsNameStrings.PhaseErrorAvg] =
                    AveragingRemove.DoAverage(rmsPhaseError, (double)CalcEngineOutputData[ScalarResultsNameStrings.PhaseErrorAvg], localAverageCount, AveragingMethod.Linear);
                CalcEngineOutputData[ScalarResultsNameStrings.PhaseErrorMax] =
                    AveragingRemove.DoAverage(rmsPhaseError, (double)CalcEngineOutputData[ScalarResultsNameStrings.PhaseErrorMax], localAverageCount, AveragingMethod.MaxHold);
                CalcEngineOutputData[ScalarResultsNameStrings.PeakPhaseErrorAvg] =
                    AveragingRemove.DoAverage(peakPhaseError, (double)CalcEngineOutputData[ScalarResultsNameStrings.PeakPhaseErrorAvg], localAverageCount, AveragingMethod.Linear);
                CalcEngineOutputData[ScalarResultsNameStrings.PeakPhaseErrorMax] =
                    AveragingRemove.DoAverage(peakPhaseError, (double)CalcEngineOutputData[ScalarResultsNameStrings.PeakPhaseErrorMax], localAverageCount, AveragingMethod.AbsMaxHold); ;
                // Peak CDE is already in dB from TranslateVoltSqrToDb. Its average uses the
                // Logarithmic method, like I/Q offset, gain imbalance and total power.
                CalcEngineOutputData[ScalarResultsNameStrings.PeakCdeAvg] =
                    AveragingRemove.DoAverage(peakCde, (double)CalcEngineOutputData[ScalarResultsNameStrings.PeakCdeAvg], localAverageCount, AveragingMethod.Logarithmic);
                CalcEngineOutputData[ScalarResultsNameStrings.PeakCdeMax] =
                    AveragingRemove.DoAverage(peakCde, (double)CalcEngineOutputData[ScalarResultsNameStrings.PeakCdeMax], localAverageCount, AveragingMethod.MaxHold);
                CalcEngineOutputData[ScalarResultsNameStrings.PeakActiveCdeAvg] =
                    AveragingRemove.DoAverage(peakActiveCde, (double)CalcEngineOutputData[ScalarResultsNameStrings.PeakActiveCdeAvg], localAverageCount, AveragingMethod.Logarithmic);
                CalcEngineOutputData[ScalarResultsNameStrings.PeakActiveCdeMax] =
                    AveragingRemove.DoAverage(peakActiveCde, (double)CalcEngineOutputData[ScalarResultsNameStrings.PeakActiveCdeMax], localAverageCount, AveragingMethod.MaxHold);
                CalcEngineOutputData[ScalarResultsNameStrings.FreqErrorAvg] =
                    AveragingRemove.DoAverage(rmsFreqError, (double)CalcEngineOutputData[ScalarResultsNameStrings.FreqErrorAvg], localAverageCount, AveragingMethod.Linear);
                CalcEngineOutputData[ScalarResultsNameStrings.FreqErrorMax] =
                    AveragingRemove.DoAverage(rmsFreqError, (double)CalcEngineOutputData[ScalarResultsNameStrings.FreqErrorMax], localAverageCount, AveragingMethod.AbsMaxHold);
                CalcEngineOutputData[ScalarResultsNameStrings.IqOffsetAvg] =
                    AveragingRemove.DoAverage(iqOffset, (double)CalcEngineOutputData[ScalarResultsNameStrings.IqOffsetAvg], localAverageCount, AveragingMethod.Logarithmic);
                CalcEngineOutputData[ScalarResultsNameStrings.IqOffsetMax] =
                    AveragingRemove.DoAverage(iqOffset, (double)CalcEngineOutputData[ScalarResultsNameStrings.IqOffsetMax], localAverageCount, AveragingMethod.AbsMaxHold);
                CalcEngineOutputData[ScalarResultsNameStrings.QuadErrorAvg] =
                    AveragingRemove.DoAverage(iqQuadSkew, (double)CalcEngineOutputData[ScalarResultsNameStrings.QuadErrorAvg], localAverageCount, AveragingMethod.Linear);
                CalcEngineOutputData[ScalarResultsNameStrings.QuadErrorMax] =
                    AveragingRemove.DoAverage(iqQuadSkew, (double)CalcEngineOutputData[ScalarResultsNameStrings.QuadErrorMax], localAverageCount, AveragingMethod.AbsMaxHold);
                CalcEngineOutputData[ScalarResultsNameStrings.GainImbalanceAvg] =
                    AveragingRemove.DoAverage(iqGainImb, (double)CalcEngineOutputData[ScalarResultsNameStrings.GainImbalanceAvg], localAverageCount, AveragingMethod.Logarithmic);
                CalcEngineOutputData[ScalarResultsNameStrings.GainImbalanceMax] =
                    AveragingRemove.DoAverage(iqGainImb, (double)CalcEngineOutputData[ScalarResultsNameStrings.GainImbalanceMax], localAverageCount, AveragingMethod.AbsMaxHold);
                // The time offset is the analysed slot's entry chosen in CalcDspResults. It may be
                // in chips or be −∞, depending on which branch CalcCaptureTimeResults took.
                CalcEngineOutputData[ScalarResultsNameStrings.TimeOffsetAvg] = 
                    AveragingRemove.DoAverage(_calculatedSlotTimeOffset, (double)CalcEngineOutputData[ScalarResultsNameStrings.TimeOffsetAvg], localAverageCount, AveragingMethod.Linear);
                CalcEngineOutputData[ScalarResultsNameStrings.TimeOffsetMax] =
                    AveragingRemove.DoAverage(_calculatedSlotTimeOffset, (double)CalcEngineOutputData[ScalarResultsNameStrings.TimeOffsetMax], localAverageCount, AveragingMethod.AbsMaxHold);
                // The code length and index are those of the capture whose peak the Max entry
                // holds. The code length can be int.MinValue when Bebop's level index falls
                // outside CodeLevelTable. It is passed on as is.
                bool peakCdeHeld = (double)CalcEngineOutputData[ScalarResultsNameStrings.PeakCdeMax] == peakCde;
                // The comparison is exact double equality between the held maximum and this
                // capture's float value promoted to double, so it holds only when the held value
                // is this capture's value exactly.
                bool peakActiveCdeHeld = (double)CalcEngineOutputData[ScalarResultsNameStrings.PeakActiveCdeMax] == peakActiveCde;
                // The conditional's type is double, so the int code length and index are stored as
                // boxed doubles. This keeps the (double) unboxing on later captures valid. When
                // slot 1 or 2 is analysed, the code length comes from whichever earlier capture
                // last set the field.
                CalcEngineOutputData[ScalarResultsNameStrings.PeakCdePosCodeLength] = peakCdeHeld ?
                    _calculatedPeakCdeCodeLevel : (double)CalcEngineOutputData[ScalarResultsNameStrings.PeakCdePosCodeLength];
                CalcEngineOutputData[ScalarResultsNameStrings.PeakCdePosCodeIndex] = peakCdeHeld ?
                    peakCdeCodeIndex : (double)CalcEngineOutputData[ScalarResultsNameStrings.PeakCdePosCodeIndex];
                CalcEngineOutputData[ScalarResultsNameStrings.PeakActiveCdePosCodeLength] = peakActiveCdeHeld ?
                    _calculatedPeakActiveCdeCodeLevel : (double)CalcEngineOutputData[ScalarResultsNameStrings.PeakActiveCdePosCodeLength];
                CalcEngineOutputData[ScalarResultsNameStrings.PeakActiveCdePosCodeIndex] = peakActiveCdeHeld ?
                    peakActiveCdeCodeIndex : (double)CalcEngineOutputData[ScalarResultsNameStrings.PeakActiveCdePosCodeIndex];
                // The integer channel count is averaged as a number, so the stored result can be
                // fractional, such as 3.5 after captures of 3 and 4.
                CalcEngineOutputData[ScalarResultsNameStrings.NumberOfActiveChannels] =
                    AveragingRemove.DoAverage(numActiveChannels, (double)CalcEngineOutputData[ScalarResultsNameStrings.NumberOfActiveChannels], localAverageCount, AveragingMethod.Linear);
                // Total power has already been corrected for baseband impedance above, so the
                // average is taken on the corrected dBm value.
                CalcEngineOutputData[ScalarResultsNameStrings.TotalDataPower] =
                    AveragingRemove.DoAverage(totalPower, (double)CalcEngineOutputData[ScalarResultsNameStrings.TotalDataPower], localAverageCount, AveragingMethod.Logarithmic);              
            }
            // update the error status
            ErrorStatus |= error;
        }

        /// <summary>
        /// Converts squared volts to dB with a floor. Inputs below 2.5e-15, including zero and
        /// negatives, are raised to it, giving about −146.0 dB, so Math.Log10 never sees a
        /// non-positive value. A NaN input fails the comparison, passes through and returns NaN.
        /// </summary>
        private float TranslateVoltSqrToDb(double voltSqrVal)
        {
            if (voltSqrVal < 2.5e-15)
            {
                voltSqrVal = 2.5e-15;
            }

            // 10·log10, because the input is already a power-like squared quantity: 1e-6 gives −60
            // dB.
            float floatVal = (float)(10 * Math.Log10(voltSqrVal));
            return floatVal;

        }


        /// <summary>
        /// Bebop's rough timing vector for the capture, nine entries per subframe. CalcSoaResults
        /// copies the analysed subframe's slice out of it.
        /// </summary>
        float[] _tdscdmaSubFrameRoughTimingV;
        /// <summary>
        /// Bebop's absolute timing for each slot, in seconds. It is used to find the first active
        /// slot and, when the timing reference is 0, to compute offsets from nominal slot starts.
        /// </summary>
        float[] _tdscdmaAbsSubFrameRoughTimingV;
        /// <summary>
        /// Bebop's activity indicator for each slot. CalcSoaResults truncates each entry to int, so
        /// only entries from 1.0 up to just below 2.0 count as active (flag 1).
        /// </summary>
        float[] _activeSlotIndicatorV;

        /// <summary>
        /// Working arrays for the analysed subframe. They are sized AnalysisSubframe × 9 + 9 but
        /// only indices 0 to 8 are written, so the higher entries stay at their allocated zeros.
        /// The first two hold doubles, and the third holds flags where 1 means active and 0
        /// inactive.
        /// </summary>
        double[] _calculatedTimeOffsetV;
        double[] _calculatedTimeOffsetAbsV;
        int[] _calculatedActiveSlotFlagV;

        /// <summary>
        /// Whether the DwPTS and UpPTS slots are flagged active in this capture.
        /// CalcCaptureTimeResults uses them to decide whether timing reference 1 or 2 can be
        /// reported in chips.
        /// </summary>
        bool _dwptsActiveFlag;
        bool _upptsActiveFlag;

        /// <summary>
        /// Raw level indices as read from Bebop, and the code lengths looked up from them in
        /// CodeLevelTable. The looked-up fields keep their previous values on captures where
        /// CalcDspResults skips the lookup.
        /// </summary>
        int _peakCdeCodeLevel;
        int _calculatedPeakCdeCodeLevel;
        int _peakActiveCdeCodeLevel;
        int _calculatedPeakActiveCdeCodeLevel;

        /// <summary>
        /// Analysed slot's time offset for the current capture, read by AverageResults for the Time
        /// Offset results.
        /// </summary>
        double _calculatedSlotTimeOffset;

        /// <summary>
        /// Copies nine per-slot entries for the analysed subframe out of each Bebop vector into the
        /// working arrays, then derives the DwPTS/UpPTS flags. For AnalysisSubframe 2, it reads
        /// source indices 18 to 26 and needs source length 27 or more. A shorter source gives −∞
        /// timings or zero flags instead of an exception.
        /// </summary>
        private void CalcSoaResults()
        {
            // copy over Subframe rough timing results

            int subFrameOffset = AnalysisSubframe * 9;
            // Also the length the working arrays must have. It must be positive for the reads
            // below to be in range.
            int tauLength = subFrameOffset + 9;

            // The array is reallocated only when the subframe, and so the needed length, changes.
            // Otherwise it is reused, and indices 0 to 8 are overwritten in place.
            if ((_calculatedTimeOffsetV == null) || (_calculatedTimeOffsetV.Length != tauLength))
                _calculatedTimeOffsetV = new double[tauLength];
            // The source must reach the end of the analysed subframe's nine entries. Otherwise all
            // nine results are marked −∞.
            if (_tdscdmaSubFrameRoughTimingV.Length >= tauLength)
            {
                for (int i = 0; i < 9; i++)
                {
                    // Reads source index i + AnalysisSubframe × 9 into destination index i, so the
                    // analysed subframe always lands in slots 0 to 8.
                    _calculatedTimeOffsetV[i] = _tdscdmaSubFrameRoughTimingV[i + AnalysisSubframe * 9];
                }
            }
            else
            {
                for (int i = 0; i < 9; i++)
                {
                    // −∞ marks a slot timing that could not be taken from this capture.
                    _calculatedTimeOffsetV[i] = double.NegativeInfinity;
                }

            }

            // Same sizing and reuse rule as the relative timing array above.
            if ((_calculatedTimeOffsetAbsV == null) || (_calculatedTimeOffsetAbsV.Length != tauLength))
                _calculatedTimeOffsetAbsV = new double[tauLength];
            // Same length check, applied to the absolute timing vector on its own; one vector can
            // be long enough while another is not.
            if (_tdscdmaAbsSubFrameRoughTimingV.Length >= tauLength)
            {
                for (int i = 0; i < 9; i++)
                {
                    // Absolute timings stay in seconds here; CalcCaptureTimeResults subtracts the
                    // subframe start and slot boundary from them.
                    _calculatedTimeOffsetAbsV[i] = _tdscdmaAbsSubFrameRoughTimingV[i + AnalysisSubframe * 9];
                }
            }
            else
            {
                for (int i = 0; i < 9; i++)
                {
                    // With −∞ in every absolute entry, a later timing-reference-0 calculation also
                    // gives −∞ for each active slot.
                    _calculatedTimeOffsetAbsV[i] = double.NegativeInfinity;
                }
            }

            // copy over active slot flags
                if ((_calculatedActiveSlotFlagV == null) || (_calculatedActiveSlotFlagV.Length != tauLength))
                _calculatedActiveSlotFlagV = new int[tauLength];
            // When the indicator vector is too short, all nine flags become 0.
            // CalcCaptureTimeResults then finds no active slot and leaves the timings as copied.
            if (_activeSlotIndicatorV.Length >= tauLength)
            {
                for (int i = 0; i < 9; i++)
                {
                    // The truncating cast maps 1.0 to 1 and 0.9 to 0.
                    _calculatedActiveSlotFlagV[i] = (int)_activeSlotIndicatorV[i + AnalysisSubframe * 9];
                }
            }
            else
            {
                for (int i = 0; i < 9; i++)
                {
                    // Zero is the inactive flag that CalcCaptureTimeResults tests for when it
                    // clears slot timings.
                    _calculatedActiveSlotFlagV[i] = 0;
                }
            }

            // see if DwPTS/UpPTS active
            _dwptsActiveFlag = (_calculatedActiveSlotFlagV[(int)TdscdmaSlotTypes.DwPTS] == 1);
            // Both flags read the nine-entry flag array at the TdscdmaSlotTypes value, and only an
            // exact flag of 1 counts as active.
            _upptsActiveFlag = (_calculatedActiveSlotFlagV[(int)TdscdmaSlotTypes.UpPTS] == 1);

            //goto calc capture time results
            CalcCaptureTimeResults();
        }

        /// <summary>
        /// Rewrites _calculatedTimeOffsetV into chip offsets according to the relative timing
        /// reference, then marks inactive slots with −∞. It does nothing when no slot is flagged
        /// active, which leaves the values CalcSoaResults copied. It must run after the flags and
        /// both timing arrays are filled.
        /// </summary>
        private void CalcCaptureTimeResults()
        {
            // Despite its name, this is the sample rate in Hz, the reciprocal of the sample
            // interval.
            double sampInt = 1 / SampleInterval;
            // Must be stored as a boxed int in ParameterData for the unboxing cast to succeed.
            int subFrameLength = (int)ParameterData[ParamDataNameStrings.TdscdmaSubFrameNumberUnderTest];
            int subFrameCaptureLength = (int)(.005 * subFrameLength * sampInt);

            //calculate start of slot to calculate time offset
            bool foundSlot = false;
            int slotBoundary = 0;
            // Reference selector: 0 measures slots against their nominal starts, 1 uses DwPTS and
            // 2 uses UpPTS. Any other value makes every slot −∞ once an active slot is found.
            int relTimingRef = (int)ParameterData[ParamDataNameStrings.TdscdmaRelativeTimingReference];
            //assign slot boundary
            for (int i = 0; i < 9; i++)
            {
                // The loop stops at the first slot flagged 1. If none is flagged, foundSlot stays
                // false and the rest of the method is skipped.
                if (_calculatedActiveSlotFlagV[i] == 1)
                {
                    //ideally start slot will be zero, but there can be capture inacuracy so trim this too
                    slotBoundary = (int)((_calculatedTimeOffsetAbsV[i] - (.005 * AnalysisSubframe) - (SlotBoundary[i] * (1.0 / TDSCDMA_CHIP_RATE))) * sampInt); //store away the rough DL time offset
                    foundSlot = true;
                    break;
                }
            }
            if (slotBoundary < 0)
            {
                slotBoundary = 0;
            }
            if (foundSlot)
            {
                // Reference 1 or 2 gives chip results only if the matching pilot slot is active in
                // this capture. Otherwise control falls to the reference-0 test and, failing that,
                // to the −∞ branch.
                bool chipsDwpts = (((relTimingRef == 1) && (_dwptsActiveFlag == true)));
                bool chipsUppts = (((relTimingRef == 2) && (_upptsActiveFlag == true)));
                if (chipsDwpts || chipsUppts)
                {
                    //calculating chips
                    for (int i = 0; i < 9; i++)
                    {
                        // Converts the rough timing from seconds to chips: 2 µs becomes 2.56
                        // chips.
                        _calculatedTimeOffsetV[i] = TDSCDMA_CHIP_RATE * _calculatedTimeOffsetV[i];
                    }
                }
                else if (relTimingRef == 0) // check timing errors are relative to 1st slot
                {
                    for (int i = 0; i < 9; i++)
                    {
                        if (TriggerSource != SharedConsts.TriggerSourceFrame)
                        {
                            // Subtracts the subframe start (0.005 s per subframe) and 0.0001 s
                            // (128 chips), then the slot's nominal start. For subframe 1, slot 3,
                            // and an absolute time of 0.006051 s: 1.28e6 × 0.000951 − 1216 = 1.28
                            // chips.
                            _calculatedTimeOffsetV[i] = TDSCDMA_CHIP_RATE *(_calculatedTimeOffsetAbsV[i]-.0001 - (.005 * AnalysisSubframe)) - SlotBoundary[i];
                        }
                        else
                        {
                            // With a frame trigger, the 0.0001 s term is not subtracted, so the
                            // same timing reads 128 chips larger than in the other branch.
                            _calculatedTimeOffsetV[i] = TDSCDMA_CHIP_RATE * (_calculatedTimeOffsetAbsV[i] - (.005 * AnalysisSubframe)) - SlotBoundary[i];
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < 9; i++)
                    {
                        // An unmatched reference makes every slot −∞, active or not.
                        _calculatedTimeOffsetV[i] = Double.NegativeInfinity;
                    }
                }

                // clear results for inactive slots
                for (int i = 0; i < 9; i++)
                {
                    // Runs after every branch, so an inactive slot reads −∞ even when a chip value
                    // was computed for it.
                    if (_calculatedActiveSlotFlagV[i] == 0)
                    {
                        _calculatedTimeOffsetV[i] = Double.NegativeInfinity;
                    }
                }

            } 
        }

        /// <summary>
        /// Maps the peak CDE level indices to code lengths and picks the analysed slot's time
        /// offset. It relies on CalcSoaResults having run first in the same AverageResults call.
        /// </summary>
        private void CalcDspResults()
        {
            // copy on for readablity
            double[] dlSubFrameTimingEstimate = _calculatedTimeOffsetV;

            // For slots 1 and 2 the code lengths are not recomputed, and the values from an
            // earlier capture, or zero on a fresh instance, stay in place.
            if ((AnalysisTimeSlot != 1) &&
                (AnalysisTimeSlot != 2))
            {
                // Level 3 gives length 8, and level 5 or −1 gives int.MinValue. AverageResults
                // passes that value through as the code length.
                if ((_peakCdeCodeLevel >= 0) && (_peakCdeCodeLevel < CodeLevelTable.Length))
                {
                    _calculatedPeakCdeCodeLevel = CodeLevelTable[_peakCdeCodeLevel];
                }
                else
                {
                    _calculatedPeakCdeCodeLevel = int.MinValue;
                }

                // Same range rule for the active-channel peak's level index.
                if ((_peakActiveCdeCodeLevel >= 0) && (_peakActiveCdeCodeLevel < CodeLevelTable.Length))
                {
                    _calculatedPeakActiveCdeCodeLevel = CodeLevelTable[_peakActiveCdeCodeLevel];
                }
                else
                {
                    _calculatedPeakActiveCdeCodeLevel = int.MinValue;
                }
            }

            // AnalysisTimeSlot must be below the array's length, AnalysisSubframe × 9 + 9. Only
            // indices 0 to 8 hold this capture's values.
            _calculatedSlotTimeOffset = dlSubFrameTimingEstimate[AnalysisTimeSlot];
        }

        /// <summary>
        /// ParamDataNameStrings static class defines the input parameter keys in the ParameterData.
        /// </summary>
        public static class ParamDataNameStrings
        {
            /// <summary>
            /// Keys into ParameterData. This class reads three of them: SamplingFrequency as a
            /// float, and TdscdmaSubFrameNumberUnderTest and TdscdmaRelativeTimingReference as
            /// ints.
            /// </summary>
            public const string TS0 = "TS0";
            public const string TS1 = "TS1";
            public const string TS2 = "TS2";
            public const string TS3 = "TS3";
            public const string TS4 = "TS4";
            public const string TS5 = "TS5";
            public const string TS6 = "TS6";
            public const string DwPTS = "DwPTS";
            public const string UpPTS = "UpPTS";

            public const string ActiveFlagUserEntryV = "activeFlagUserEntryV";
            public const string ActiveIDMode = "activeIDMode";
            public const string ActiveIDPowerThreshold = "activeIDPowerThreshold";
            public const string ActiveIDThresholdSettingMode = "activeIDThresholdSettingMode";
            public const string ActiveIDVarianceThresholdScalingFactor = "activeIDVarianceThresholdScalingFactor";
            public const string ActiveNumEachLevelV = "activeNumEachLevelV";
            public const string ActiveSlotThresholdIndB = "activeSlotThresholdIndB";
            public const string Alpha = "alpha";
            public const string AmpUnFlatInDB = "ampUnFlatInDB";
            public const string AttenuationInDB = "attenuationInDB";
            public const string AutoSearchMidID = "autoSearchMidID";
            public const string BaseTrainingSequenceID = "baseTrainingSequenceID";
            public const string BebopLogOn = "bebopLogOn";
            public const string BebopLogOverwrite = "bebopLogOverwrite";
            public const string BurstStartIndex = "burstStartIndex";
            public const string CarrierFreqOffset = "carrierFreqOffset";
            public const string CarrierFreqShiftFlag = "carrierFreqShiftFlag";
            public const string CodeWordLength = "codeWordLength";
            public const string CompensateDroop = "compensateDroop";
            public const string CompensateIQImb = "compensateIQImb";
            public const string CPM_H_Indices = "CPM_H_Indices";
            public const string CreatResampledVectorFlag = "creatResampledVectorFlag";
            public const string CustomAPSKinitialPhasePerRingV = "customAPSKinitialPhasePerRingV";
            public const string CustomAPSKnumRings = "customAPSKnumRings";
            public const string CCustomAPSKRelRingMagnitudesV = "customAPSKRelRingMagnitudesV";
            public const string DemodAnalysisPCGInterval = "demodAnalysisPCGInterval";
            public const string DemodAnalysisPCGIntervalFloat = "demodAnalysisPCGIntervalFloat";
            public const string DemodAnalysisPCGOffset = "demodAnalysisPCGOffset";
            public const string DemodAnalysisPCGOffsetFloat = "demodAnalysisPCGOffsetFloat";
            public const string DerivedSpecFlag = "derivedSpecFlag";
            public const string DeviceTypeS = "deviceTypeS";
            public const string DisableFilterDelayTruncation = "disableFilterDelayTruncation";
            public const string DoPreFreqEstimation = "doPreFreqEstimation";
            public const string DownPilotID = "downPilotID";
            public const string Enable8PSKFeatures = "enable8PSKFeatures";
            public const string EnableHSDPAFeatures = "enableHSDPAFeatures";
            public const string EUCCHLengthV = "eUCCHLengthV";
            public const string EUCCHPresentFlag = "eUCCHPresentFlag";
            public const string EvmIncludingIQOffset = "evmIncludingIQOffset";
            public const string FlatnessFilterUpdateFlag = "flatnessFilterUpdateFlag";
            public const string FrameTriggerDelayInSeconds = "frameTriggerDelayInSeconds";
            public const string FrameTriggerOn = "frameTriggerOn";
            public const string FrequencyReference = "frequencyReference";
            public const string GatedActiveID = "gatedActiveID";
            public const string GatedAnalysisFlag = "gatedAnalysisFlag";
            public const string HalfSlotMode = "halfSlotMode";
            public const string HSDPAConstellationVersion = "HSDPAConstellationVersion";
            public const string InputSignalPowerInDBm = "inputSignalPowerInDBm";
            public const string IqVectorRatio = "iqVectorRatio";
            public const string LeastSignificantBitFirst = "leastSignificantBitFirst";
            public const string LowSNREnhancementOn = "lowSNREnhancementOn";
            public const string MAryModemPhaseOffset = "mAryModemPhaseOffset";
            public const string MaximumCodeLevel = "maximumCodeLevel";
            public const string MBDFlag = "MBDFlag";
            public const string MidambleShiftMode = "midambleShiftMode";
            public const string MidambleShiftPowerMode = "midambleShiftPowerMode";
            public const string MidambleShiftsCodeChannelEntryV = "midambleShiftsCodeChannelEntryV";
            public const string MidambleShiftsUserEntryV = "midambleShiftsUserEntryV";
            public const string MinimumCodeLevel = "minimumCodeLevel";
            public const string ModFormatIDMode = "modFormatIDMode";
            public const string ModFormatUserEntryV = "modFormatUserEntryV";
            public const string NoiseFloorInDBmPerHz = "noiseFloorInDBmPerHz";
            public const string NoPilot = "noPilot";
            public const string PhaseNoiseIndexV = "phaseNoiseIndexV";
            public const string PhaseNoiseV = "phaseNoiseV";
            public const string PhaseRotateCodeChannelEntryV = "phaseRotateCodeChannelEntryV";
            public const string PhaseRotateEstimateFlag = "phaseRotateEstimateFlag";
            public const string PhsUnFlatInRadian = "phsUnFlatInRadian";
            public const string PilotPhaseRotationPattern = "pilotPhaseRotationPattern";
            public const string PnOffset = "pnOffset";
            public const string ReceiverMode = "receiverMode";
            public const string RmsPhaseNoiseInRadian = "rmsPhaseNoiseInRadian";
            /// <summary>
            /// SamplePerSymbol and SamplesPerSymbol are separate keys with different strings, so
            /// each addresses its own entry.
            /// </summary>
            public const string SamplePerSymbol = "samplePerSymbol";
            public const string SamplesPerSymbol = "samplesPerSymbol";
            /// <summary>
            /// Setup compares and writes this entry as a float; any other stored type makes the
            /// unboxing cast throw.
            /// </summary>
            public const string SamplingFrequency = "samplingFrequency";
            public const string ScramblingCodeID = "scramblingCodeID";
            public const string SignalChipRate = "signalChipRate";
            public const string SlotLengthInChips = "slotLengthInChips";
            public const string SNR = "SNR";
            public const string SpectralInversion = "spectralInversion";
            public const string StarQAMFourthVsFirstRatio = "starQAMFourthVsFirstRatio";
            public const string StarQAMSecondVsFirstRatio = "starQAMSecondVsFirstRatio";
            public const string StarQAMThirdVsFirstRatio = "starQAMThirdVsFirstRatio";
            public const string StateCodeWordBitV = "stateCodeWordBitV";
            public const string SymbolRate = "symbolRate";
            public const string SyncMode = "syncMode";
            public const string SystemChipRate = "systemChipRate";
            public const string TdscdmaBaseMidAmbleID = "tdscdmaBaseMidAmbleID";
            public const string TdscdmaDLPilotID = "tdscdmaDLPilotID";
            public const string TdscdmaMaxUserNum = "tdscdmaMaxUserNum";
            public const string TdscdmaMaxUserNum0 = "tdscdmaMaxUserNum0";
            public const string TdscdmaMaxUserNum1 = "tdscdmaMaxUserNum1";
            public const string TdscdmaMaxUserNum2 = "tdscdmaMaxUserNum2";
            public const string TdscdmaMaxUserNum3 = "tdscdmaMaxUserNum3";
            public const string TdscdmaMaxUserNum4 = "tdscdmaMaxUserNum4";
            public const string TdscdmaMaxUserNum5 = "tdscdmaMaxUserNum5";
            public const string TdscdmaMaxUserNum6 = "tdscdmaMaxUserNum6";
            public const string TdscdmaMidAmbleDerivationDirection = "tdscdmaMidAmbleDerivationDirection";
            public const string TdscdmaModulationFormat = "tdscdmaModulationFormat";
            public const string TDSCDMAMultiCarrierFilterOn = "TDSCDMAMultiCarrierFilterOn";
            /// <summary>
            /// Its value selects the branch in CalcCaptureTimeResults: 0, 1 or 2, with anything
            /// else giving −∞ timings.
            /// </summary>
            public const string TdscdmaRelativeTimingReference = "tdscdmaRelativeTimingReference";
            public const string TdscdmaScrambleCodeID = "tdscdmaScrambleCodeID";
            public const string TdscdmaSlotUnderTest = "tdscdmaSlotUnderTest";
            public const string TdscdmaSubFrameBoundaryStart = "tdscdmaSubFrameBoundaryStart";
            /// <summary>
            /// Read as an int by CalcCaptureTimeResults and scaled by 0.005 s and the sample rate;
            /// for example, 2 at 5.12e6 Hz gives 51200.
            /// </summary>
            public const string TdscdmaSubFrameNumberUnderTest = "tdscdmaSubFrameNumberUnderTest";
            public const string TdscdmaSubFrameOffset = "tdscdmaSubFrameOffset";
            public const string TdscdmaSubFrameUnderTest = "tdscdmaSubFrameUnderTest";
            public const string TdscdmaULPilotID = "tdscdmaULPilotID";
            public const string TOIInDBm = "TOIInDBm";
            public const string TOIMTermInDB = "TOIMTermInDB";
            public const string UnFlatV = "unFlatV";
            public const string UnFlatVFreqSpacingInHz = "unFlatVFreqSpacingInHz";
            public const string UnwindDemodBitFlag = "unwindDemodBitFlag";
            public const string UpDnSwitchPoint = "UpDnSwitchPoint";
            public const string UseClientCodeWords = "useClientCodeWords";
            public const string UseDefaultGrayCodeWords = "useDefaultGrayCodeWords";
            public const string UseMultiChannelEstimator = "useMultiChannelEstimator";
            public const string UseOldLongCode = "useOldLongCode";
            public const string UserConstConstellationV = "userConstConstellationV";
            public const string UserConstPersistence = "userConstPersistence";
            public const string UserConstPhaseWindow = "userConstPhaseWindow";
        }

        /// <summary>
        /// ScalarResultsNameStrings static class defines the scalar results named keys used in the
        /// CalcEngineOutputData hashtable.
        /// </summary>
        public static class ScalarResultsNameStrings
        {
            /// <summary>
            /// CalcEngineOutputData keys. AverageResults writes all 34 of them on every call, as
            /// NaN on error or as averaged values, so each always holds a boxed double after the
            /// first call.
            /// </summary>
            public const string RhoAvg = "Rho Avg";
            public const string RhoMax = "Rho Max";
            public const string RmsEvmAvg = "RMS EVM Avg";
            public const string RmsEvmMax = "RMS EVM Max";
            public const string PeakEvmAvg = "Peak EVM Avg";
            public const string PeakEvmMax = "Peak EVM Max";
            public const string MagErrorAvg = "Mag Error Avg";
            public const string MagErrorMax = "Mag Error Max";
            public const string PeakMagErrorAvg = "Peak Mag Error Avg";
            public const string PeakMagErrorMax = "Peak Mag Error Max";
            public const string PhaseErrorAvg = "Phase Error Avg";
            public const string PhaseErrorMax = "Phase Error Max";
            public const string PeakPhaseErrorAvg = "Peak Phase Error Avg";
            public const string PeakPhaseErrorMax = "Peak Phase Error Max";
            public const string PeakCdeAvg = "Peak Cde Avg";
            public const string PeakCdeMax = "Peak Cde Max";
            public const string PeakActiveCdeAvg = "Peak Active Cde Avg";
            public const string PeakActiveCdeMax = "Peak Active Cde Max";
            public const string FreqErrorAvg = "Frequency Error Avg";
            public const string FreqErrorMax = "Frequency Error Max";
            public const string IqOffsetAvg = "I/Q Offset Avg";
            public const string IqOffsetMax = "I/Q Offset Max";
            public const string QuadErrorAvg = "Quad Error Avg";
            public const string QuadErrorMax = "Quad Error Max";
            public const string GainImbalanceAvg = "Gain Imbalance Avg";
            public const string GainImbalanceMax = "Gain Imbalance Max";
            /// <summary>
            /// Built from _calculatedSlotTimeOffset, which is in chips or −∞ depending on the
            /// timing reference and the slot's activity.
            /// </summary>
            public const string TimeOffsetAvg = "Time Offset Avg";
            public const string TimeOffsetMax = "Time Offset Max";
            /// <summary>
            /// The code length and index recorded for the capture whose value the matching Max key
            /// currently holds; the length can be int.MinValue.
            /// </summary>
            public const string PeakCdePosCodeLength = "Peak Cde Pos Code Length";
            public const string PeakCdePosCodeIndex = "Peak Cde Pos Code Index";
            public const string PeakActiveCdePosCodeLength = "Peak Active Cde Pos Code Length";
            public const string PeakActiveCdePosCodeIndex = "Peak Active Cde Pos Code Index";
            /// <summary>
            /// This string differs from OutputDataNameStrings.NumberOfActiveChannels, so the Bebop
            /// key and the result key are separate entries.
            /// </summary>
            public const string NumberOfActiveChannels = "Number Of Active Channels";
            public const string TotalDataPower = "Total Data Power";
        }

        /// <summary>
        /// OutputDataNameStrings static class defines the output named keys used in the CalcEngineOutputData hashtable.
        /// </summary>
        public static class OutputDataNameStrings
        {
            /// <summary>
            /// Keys into Bebop's output hashtable. AverageResults reads the global scalars, the
            /// peak CDE values, levels and indices, the channel count, the total power and the
            /// three timing/indicator vectors.
            /// </summary>
            public const string TS1SyncFailFlag = "TS1SyncFailFlag";
            public const string AbsAvgActiveChannelPower = "absAvgActiveChannelPower";
            public const string AbsAvgInactiveChannelPower = "absAvgInactiveChannelPower";
            public const string AbsMaxActiveChannelPower = "absMaxActiveChannelPower";
            public const string AbsMaxInactiveChannelPower = "absMaxInactiveChannelPower";
            public const string AbsSynchChannelPower = "absSynchChannelPower";
            public const string AbsTotalActiveChannelPower = "absTotalActiveChannelPower";
            public const string ActiveChannelListV = "activeChannelListV";
            public const string ActiveFlagBV = "activeFlagBV";
            /// <summary>
            /// Read as a ManagedVector whose Data must be a float[]; each entry is truncated to an
            /// int activity flag.
            /// </summary>
            public const string ActiveSlotIndicatorV = "activeSlotIndicatorV";
            public const string ChildCodeIndex1 = "childCodeIndex1";
            public const string ChildCodeIndex2 = "childCodeIndex2";
            public const string ChildCodeLevel = "childCodeLevel";
            public const string CodeIndex = "codeIndex";
            public const string CodeLength = "codeLength";
            public const string CodeLevel = "codeLevel";
            public const string DemodulatedSymbolBV = "demodulatedSymbolBV";
            public const string DescrambledChipV = "descrambledChipV";
            public const string DescrambledPointsPerChip = "descrambledPointsPerChip";
            public const string DespreadErrorProjectionV = "despreadErrorProjectionV";
            public const string DespreadSymbolPowerV = "despreadSymbolPowerV";
            public const string DespreadSymbolV = "despreadSymbolV";
            public const string DetectedMidID = "detectedMidID";
            public const string DetectedScrambleID = "detectedScrambleID";
            public const string GlobalCompensatedMeasuredV = "globalCompensatedMeasuredV";
            public const string GlobalDecisionPointV = "globalDecisionPointV";
            public const string GlobalErrorV = "globalErrorV";
            public const string GlobalEVMIntervalFrequencyErrorInHz = "globalEVMIntervalFrequencyErrorInHz";
            public const string GlobalEVMPointsPerDecision = "globalEVMPointsPerDecision";
            public const string GlobalEVMV = "globalEVMV";
            public const string GlobalFrequencyOffset = "globalFrequencyOffset";
            public const string GlobalIqGainImbalanceInDb = "globalIqGainImbalanceInDb";
            public const string GlobalIQOffset = "globalIQOffset";
            public const string GlobalIqQuadratureSkewInDegs = "globalIqQuadratureSkewInDegs";
            public const string GlobalMagnitudeErrorV = "globalMagnitudeErrorV";
            public const string GlobalMagnitudeOffset = "globalMagnitudeOffset";
            public const string GlobalNormalizationV = "globalNormalizationV";
            public const string GlobalPeakEVM = "globalPeakEVM";
            public const string GlobalPeakEVMIndex = "globalPeakEVMIndex";
            public const string GlobalPeakMagErrorIndex = "globalPeakMagErrorIndex";
            public const string GlobalPeakMagnitudeError = "globalPeakMagnitudeError";
            public const string GlobalPeakPhaseError = "globalPeakPhaseError";
            public const string GlobalPeakPhaseErrorIndex = "globalPeakPhaseErrorIndex";
            public const string GlobalPhaseErrorV = "globalPhaseErrorV";
            public const string GlobalPhaseOffset = "globalPhaseOffset";
            public const string GlobalReferenceBitsBV = "globalReferenceBitsBV";
            public const string GlobalReferenceV = "globalReferenceV";
            public const string GlobalRho = "globalRho";
            public const string GlobalRmsEVM = "globalRmsEVM";
            public const string GlobalRmsFrequencyError = "globalRmsFrequencyError";
            public const string GlobalRmsMagnitudeError = "globalRmsMagnitudeError";
            public const string GlobalRmsPhaseError = "globalRmsPhaseError";
            public const string GlobalSigma = "globalSigma";
            public const string HighestInactivePower = "highestInactivePower";
            public const string InternalSlotPhaseInRadsV = "internalSlotPhaseInRadsV";
            public const string LowestPower = "lowestPower";
            public const string MaximumUsedCodeLevel = "maximumUsedCodeLevel";
            public const string MinimumUsedCodeLevel = "minimumUsedCodeLevel";
            public const string ModulationType = "modulationType";
            public const string NormalizedCDEV = "normalizedCDEV";
            public const string NormalizedCDPV = "normalizedCDPV";
            public const string NumberOfActiveChannels = "numberOfActiveChannels";
            public const string NumberOfCodesByCodeLevel = "numberOfCodesByCodeLevel";
            public const string ParentCodeIndex = "parentCodeIndex";
            public const string ParentCodeLevel = "parentCodeLevel";
            /// <summary>
            /// The index is stored unchanged as the result index, and the level goes through
            /// CodeLevelTable; both must be boxed ints.
            /// </summary>
            public const string PeakActiveCdeCodeIndex = "peakActiveCdeCodeIndex";
            public const string PeakActiveCdeCodeLevel = "peakActiveCdeCodeLevel";
            public const string PeakActiveCdeIAxis = "peakActiveCdeIAxis";
            public const string PeakActiveCdeValue = "peakActiveCdeValue";
            public const string PeakCdeCodeIndex = "peakCdeCodeIndex";
            public const string PeakCdeCodeLevel = "peakCdeCodeLevel";
            public const string PeakCdeIAxis = "peakCdeIAxis";
            public const string PeakCdeValue = "peakCdeValue";
            public const string PhaseOffset = "phaseOffset";
            public const string PhaseRotateCodeChannelEntryEstimateV = "phaseRotateCodeChannelEntryEstimateV";
            public const string RelAvgActiveChannelPower = "relAvgActiveChannelPower";
            public const string RelAvgInactiveChannelPower = "relAvgInactiveChannelPower";
            public const string RelMaxActiveChannelPower = "relMaxActiveChannelPower";
            public const string RelMaxInactiveChannelPower = "relMaxInactiveChannelPower";
            public const string RelSynchChannelPower = "relSynchChannelPower";
            public const string RelTotalActiveChannelPower = "relTotalActiveChannelPower";
            public const string RhoDenominator = "rhoDenominator";
            public const string RhoNumerator = "rhoNumerator";
            public const string ScrambledChipV = "scrambledChipV";
            public const string ScrambledPointsPerChip = "scrambledPointsPerChip";
            public const string SisterCodeIndex = "sisterCodeIndex";
            public const string SlotSyncFailureIndicatorV = "slotSyncFailureIndicatorV";
            public const string SymbolPowerVarianceV = "symbolPowerVarianceV";
            /// <summary>
            /// Absolute slot timings in seconds, nine per subframe, used by CalcCaptureTimeResults.
            /// </summary>
            public const string TdscdmaAbsSubFrameRoughTimingV = "tdscdmaAbsSubFrameRoughTimingV";
            public const string TdscdmaFailedFlowID = "tdscdmaFailedFlowID";
            public const string TdscdmaFilteredResampledSubFrameV = "tdscdmaFilteredResampledSubFrameV";
            public const string TdscdmaFilteredResampledV = "tdscdmaFilteredResampledV";
            public const string TdscdmaFilteredResampledVDelay = "tdscdmaFilteredResampledVDelay";
            public const string TdscdmaMidAmbleCompensatedMeasuredV = "tdscdmaMidAmbleCompensatedMeasuredV";
            public const string TdscdmaMidAmbleDecisionPointV = "tdscdmaMidAmbleDecisionPointV";
            public const string TdscdmaMidAmbleErrorV = "tdscdmaMidAmbleErrorV";
            public const string TdscdmaMidAmbleEVMPointsPerDecision = "tdscdmaMidAmbleEVMPointsPerDecision";
            public const string TdscdmaMidAmbleEVMV = "tdscdmaMidAmbleEVMV";
            public const string TdscdmaMidAmbleIqGainImbalanceInDb = "tdscdmaMidAmbleIqGainImbalanceInDb";
            public const string TdscdmaMidAmbleIQOffset = "tdscdmaMidAmbleIQOffset";
            public const string TdscdmaMidAmbleIqQuadratureSkewInDegs = "tdscdmaMidAmbleIqQuadratureSkewInDegs";
            public const string TdscdmaMidAmbleMagnitudeErrorV = "tdscdmaMidAmbleMagnitudeErrorV";
            public const string TdscdmaMidAmbleNormalizationV = "tdscdmaMidAmbleNormalizationV";
            public const string TdscdmaMidAmblePeakEVM = "tdscdmaMidAmblePeakEVM";
            public const string TdscdmaMidAmblePeakEVMIndex = "tdscdmaMidAmblePeakEVMIndex";
            public const string TdscdmaMidAmblePeakEVMIndexInSlot = "tdscdmaMidAmblePeakEVMIndexInSlot";
            public const string TdscdmaMidAmblePeakMagErrorIndex = "tdscdmaMidAmblePeakMagErrorIndex";
            public const string TdscdmaMidAmblePeakMagErrorIndexInSlot = "tdscdmaMidAmblePeakMagErrorIndexInSlot";
            public const string TdscdmaMidAmblePeakMagnitudeError = "tdscdmaMidAmblePeakMagnitudeError";
            public const string TdscdmaMidAmblePeakPhaseError = "tdscdmaMidAmblePeakPhaseError";
            public const string TdscdmaMidAmblePeakPhaseErrorIndex = "tdscdmaMidAmblePeakPhaseErrorIndex";
            public const string TdscdmaMidAmblePeakPhaseErrorIndexInSlot = "tdscdmaMidAmblePeakPhaseErrorIndexInSlot";
            public const string TdscdmaMidAmblePhaseErrorV = "tdscdmaMidAmblePhaseErrorV";
            public const string TdscdmaMidAmbleReferenceBitsBV = "tdscdmaMidAmbleReferenceBitsBV";
            public const string TdscdmaMidAmbleReferenceV = "tdscdmaMidAmbleReferenceV";
            public const string TdscdmaMidAmbleRho = "tdscdmaMidAmbleRho";
            public const string TdscdmaMidAmbleRmsEVM = "tdscdmaMidAmbleRmsEVM";
            public const string TdscdmaMidAmbleRmsFrequencyError = "tdscdmaMidAmbleRmsFrequencyError";
            public const string TdscdmaMidAmbleRmsMagnitudeError = "tdscdmaMidAmbleRmsMagnitudeError";
            public const string TdscdmaMidAmbleRmsPhaseError = "tdscdmaMidAmbleRmsPhaseError";
            public const string TdscdmaMidAmbleSigma = "tdscdmaMidAmbleSigma";
            public const string TdscdmaS1S2Value = "tdscdmaS1S2Value";
            /// <summary>
            /// Rough timing per slot, nine per subframe. Its seconds are converted to chips for
            /// reference 1 or 2.
            /// </summary>
            public const string TdscdmaSubFrameRoughTimingV = "tdscdmaSubFrameRoughTimingV";
            public const string TdscdmaSubFrameV = "tdscdmaSubFrameV";
            public const string TdscdmaTrafficSlotMidAmbleShiftsVP = "tdscdmaTrafficSlotMidAmbleShiftsVP";
            public const string TotalFrequencyErrorInHz = "totalFrequencyErrorInHz";
            public const string TotalSignalDataPowerInDBmV = "totalSignalDataPowerInDBmV";
            public const string TotalSignalLHDataPowerInDBmV = "totalSignalLHDataPowerInDBmV";
            public const string TotalSignalMidAmblePowerInDBmV = "totalSignalMidAmblePowerInDBmV";
            /// <summary>
            /// Unboxed as a float in dBm, then corrected for baseband impedance when the input
            /// impedance is not 50 Ω.
            /// </summary>
            public const string TotalSignalPowerInDBm = "totalSignalPowerInDBm";
            public const string TotalSignalPowerInDBmV = "totalSignalPowerInDBmV";
            public const string TotalSignalRHDataPowerInDBmV = "totalSignalRHDataPowerInDBmV";
            public const string TrafficSlotNumMidAmbleShiftV = "trafficSlotNumMidAmbleShiftV";
            public const string TS1MidambleShiftID = "TS1MidambleShiftID";
            public const string TS1SyncFrequencyErrorInHz = "TS1SyncFrequencyErrorInHz";
            public const string TS1Timing = "TS1Timing";
            public const string UncompensatedRefChipV = "uncompensatedRefChipV";
            public const string UnnormalizedCDEV = "unnormalizedCDEV";
            public const string UnnormalizedCDPV = "unnormalizedCDPV";
        }

        #endregion Implementation
    }
}
