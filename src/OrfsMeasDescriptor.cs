/*
 * Holds the results of the Orfs measurement step and exchanges them with OrfsMeasEngine.
 * SetupMeasEngine first checks the analysis interval and that no enabled offset lies above 2 MHz.
 * It then copies offset frequencies, RBWs, limit deltas and option flags from the variable store
 * into the engine. CollectResultsFromMeasEngine flattens the engine's modulation and switching
 * offset results into two 120-element float arrays. The result getters read single values or whole
 * arrays from those arrays by result number. CalculateAverages combines the raw per-offset powers
 * of several descriptors, has the engine reprocess them and collects again, overwriting the arrays
 * in place.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Agilent.SA.Types;
using Agilent.SA.MAC.Sequencer.MeasurementEngines;
using Agilent.SA.MAC.Sequencer;
namespace Agilent.SA.MAC
{
    #region OrfsMeasDescriptor class
	/// <summary>
	/// Descriptor class passed to and from MeasurementEngine.
	/// <seealso cref="OrfsMeasEngine"/>
	/// </summary>
	public class OrfsMeasDescriptor : MeasurementDescriptorNotThreadSafe
	{

        /// <summary>
        /// Raw per-offset data copied from the engine, with 30 entries that each hold two
        /// modulation and two transient power values. CalculateAverages accumulates into it and
        /// hands it back to the engine for reprocessing.
        /// </summary>
        private OffsetInformation[] mUnprocessedOffsetResults;
        /// <summary>
        /// Carrier power taken from the engine's TXP on each collect. CalculateAverages averages it
        /// logarithmically across descriptors.
        /// </summary>
        private double mCarrierPower;
        /// <summary>
        /// Running logarithmic average of the carrier powers of the descriptors passed to
        /// CalculateAverages, and the carrier power given to PostProcessResults. Nothing in this
        /// class resets it.
        /// </summary>
        private double mAvgCarrierPower;
        /// <summary>
        /// Power control level from the engine. It is NaN after a clear or when the band is
        /// Block500, and NaN makes the formatted result "---".
        /// </summary>
        private double mPowerControlLevel;
        /// <summary>
        /// 120 floats filled by CollectResultsFromMeasEngine. Slots 0-59 hold 15 modulation entries
        /// and slots 60-119 hold 15 switching entries, each entry in the order NegRel, NegAbs,
        /// PosRel, PosAbs. Entry 0 of each block is what the carrier results read.
        /// </summary>
        private float[] mModSwitchOffsets;	// Including carrier powers
        /// <summary>
        /// 120 floats with the same two 60-slot blocks, each entry ordered NegDeltaFromLimit,
        /// PosDeltaFromLimit, RelLimit, AbsLimit.
        /// </summary>
        private float[] mModSwitchTestLimits;
        /// <summary>
        /// Peak power given to the constructor; this class only stores it and exposes it through
        /// PeakPow.
        /// </summary>
        private double mPeakPow;
        /// <summary>
        /// Radio standard and band, both handed to the engine in SetupMeasEngine. The band also
        /// decides whether pass/fail and PCL are reported.
        /// </summary>
        private ListSequencerRadioStandard mRadioStandard;
        private ListSequencerRadioBand mRadioBand;
        #region Constructor
        /// <summary>
        /// Sets the name for the measurement and default values
        /// for measurement properties.
        /// </summary>
        public OrfsMeasDescriptor(IAnalysisStepCompletion analysisStep, IVariables macVariables, double acqFrequency, double peakPow, ListSequencerRadioStandard radioStandard, ListSequencerRadioBand radioBand)
            : base(ListSequencerMeasBitMap.MeasOrfs, analysisStep, macVariables, MeasRadioDeviceSupported.BOTH)
		{
			// 4 * 30 = 120 slots: 30 entries (15 modulation plus 15 switching) of 4 values each,
			// matching the four writes per entry in CollectResultsFromMeasEngine.
			mModSwitchOffsets = new float[4 * 30];	// Including carrier powers
            mModSwitchTestLimits = new float[4 * 30];
            // 30 raw entries, the count CalculateAverages loops over. CollectResultsFromMeasEngine
            // indexes it with the engine's array length, so that array must not hold more than 30
            // entries.
            mUnprocessedOffsetResults = new OffsetInformation[30];
            for (int i = 0; i < 30; i++)
            {
                // Each entry gets its own two-element power arrays up front, because collecting
                // and averaging write elements [0] and [1] into them rather than replacing the
                // arrays.
                mUnprocessedOffsetResults[i].ModPwr = new double[2];
                mUnprocessedOffsetResults[i].TransPwr = new double[2];
            }
            mPeakPow = peakPow;
            // Creates the engine that every engine-facing method below casts back to
            // OrfsMeasEngine. It is keyed by mMeasurementName, which this constructor does not
            // assign.
            mMeasEngine = OrfsMeasEngine.CreateInstance(mMeasurementName);
            mRadioStandard = radioStandard; 
            mRadioBand = radioBand;
            // Runs only after the result arrays exist, because Array.Clear rejects a null array.
            // Before any measurement it leaves pass/fail at -1 and PCL at NaN.
            DoClearMeasurementResults();
		}
        #endregion Constructor

        /// <summary>
        /// Exposes the peak power passed to the constructor; the setter replaces it without any
        /// range check.
        /// </summary>
        public double PeakPow
        {
            get { return mPeakPow; }
            set { mPeakPow = value; }
        }

        #region Properties used for both passing results out and IMeasObject parameters
        /// <summary>
        /// The Power Control Level applicable to Bursted systems
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double PCL
        {
            // Returns NaN after a clear or for Block500; otherwise it returns the engine's PCL
            // from the last collect.
            get
            {
                return mPowerControlLevel;
            }
            // A value assigned here is overwritten by the next CollectResultsFromMeasEngine or
            // ClearMeasurementResults.
            set
            {
                mPowerControlLevel = value;
            }
        }

        /// <summary>
        /// 4 arrays of 15 {Modulation, Switching, Transient, PVT} 
        /// Modulation and Switching arrays = 
        /// Offset1Neg Rel Absolute, Offset1Pos Rel Absolute, ..., Offset15Pos Rel Absolute
        /// Transient and PVT arrays = 
        /// Offset1Neg Rel only, Offset1Pos Rel only, ..., Offset15Pos Rel only
        /// If Absolute or Rel power if NaN because the offset offset value is 0, then use the MeasStatus to determine if there was an error.
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public float[] ModulationSwitching
        {
            // Returns the internal array itself, not a copy. A caller therefore sees later
            // collects and averaging, and any write by the caller changes this descriptor's
            // results.
            get
            {
                return mModSwitchOffsets;
            }
        }

        /// <summary>
        /// 4 arrays of 15 {Modulation, Switching, Transient, PVT} 
        /// Modulation and Switching arrays = 
        /// Offset1Neg Rel Delta Limit, Offset1Pos Rel Delta Limit, , Offset1Neg Rel Limit, Offset1Pos Rel Limit, ..., Offset15Pos Rel Limit
        /// Transient and PVT arrays = 
        /// Offset1Neg Rel Delta Limit only, Offset1Pos Rel Delta Limit only, ..., Offset15Pos Rel Limit only
        /// If the relative limit is missing that means that there was no switching mask.
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public float[] TestLimits
        {
            // Also returns the live internal array. Slots follow the NegDelta, PosDelta, RelLimit,
            // AbsLimit order per entry that CollectResultsFromMeasEngine writes.
            get
            {
                return mModSwitchTestLimits;
            }
        }
        #endregion

        /// <summary>
        /// Shared reset used by the constructor and by ClearMeasurementResults, so both leave
        /// identical state.
        /// </summary>
        private void DoClearMeasurementResults()
        {
            // -1 is the not-available marker. GetFormattedMeasurementResult shows it as "---",
            // while 0 means Pass and any other value Fail.
            mMeasOverallPassFail = -1;
            mPowerControlLevel = double.NaN;
            // The offset and limit arrays are zeroed, not set to NaN. After a clear the per-offset
            // getters return 0 and the formatted results show a number rather than "---". Raw
            // entries and carrier powers keep their values.
            Array.Clear(mModSwitchOffsets, 0, mModSwitchOffsets.Length);
            Array.Clear(mModSwitchTestLimits, 0, mModSwitchTestLimits.Length);
        }

        /// <summary>
        /// Builds one display string for an offset. It gives "---" when the absolute power is NaN.
        /// Otherwise it gives the absolute power in dBm, then the relative power and the distance
        /// from the limit, each added only when it is not NaN.
        /// </summary>
        private string formatOffsetResults(double absPow, double relPow, double deltaFromLimit)
        {
            // The engineering formatter is the provider that interprets the custom A4 specifier
            // used in each string.Format below.
            IFormatProvider ifp = Agilent.TMFrameworkInternal.EngineeringFormatter.Default;
            string res = "";
            // A NaN absolute power hides the other two values too, even when they are numbers.
            if (double.IsNaN(absPow))
            {
                res += "---";
            }
            else
            {
                res = res + string.Format(ifp, "{0:A4}", absPow) + " dBm";
                // Example: with relPow NaN and deltaFromLimit set, the dBm part is followed
                // directly by the ΔLim part, with no parenthesised dB value.
                if (!double.IsNaN(relPow))
                    res = res + " (" + string.Format(ifp, "{0:A4}", relPow) + " dB)";
                if (!double.IsNaN(deltaFromLimit))
                    res = res + " : ΔLim " + string.Format(ifp, "{0:A4}", deltaFromLimit) + " dB";
            }
            return res;
        }
        /// <summary>This function figures out what the min required sample rate and the
        /// min IFBW is needed for the specific radioStandard. This list might be more
        /// comprehenisive. For now, it looks for EDGE, GSM, and WCDMA.
		/// NOTE:
		/// The class that derived measurements multiple passes (example: ACPR and EVM) override the 
		/// Prepare method and return the greatest samplerate and least IFBW needed from all the passes.
        /// <seealso cref="Prepare" /> function is defined in the base class.<br />
		/// </summary>
		/// <param name="radioStandard">Indicates the radio std that is being processed.</param>
		/// <param name="minRequiredSampleInterval">Indicates what the sample interval was.</param>
		/// <param name="minRequiredIFBW">Indicates what the minimum IFBW is needed for the radioStandard.</param>
		/// <param name="maxRequiredIFBWNoise">Indicates what the maximum IFBW is needed for the radioStandard.</param>
        public override void Prepare(ListSequencerRadioStandard radioStandard,
	out double minRequiredSampleInterval, out double minRequiredIFBW,
	out double maxRequiredIFBWNoise)
		{
			// specify the bandwidth required for this measurement.
			// For GSM, we're spec'ed for +/- 1.8 MHz.
            minRequiredIFBW = 4e6;  // [Hz]
            // The noise IFBW bound is set equal to the 4 MHz minimum, and none of the three
            // outputs depends on radioStandard.
            maxRequiredIFBWNoise = minRequiredIFBW;
			// 200 / 1e9 s is 200 ns, a 5 MHz rate, which lies above the 4 MHz IFBW requested just
			// above.
			minRequiredSampleInterval = 200 / 1e9; // sec
			// we don't even set the valid and mMeasurementRanToCompletion flags (no way to set it).
		}
        /// <summary>
        /// This function gets all the output from the OrfsMeasEngine and copies all the
        /// necessary values to class properties.
        /// <seealso cref="OrfsMeasEngine.Info"/> property.
        /// </summary>
        /// 
        protected override void CollectResultsFromMeasEngine()
        {
            // mMeasEngine must be the OrfsMeasEngine created in the constructor; any other engine
            // type makes this cast throw.
            OrfsMeasEngine e = (OrfsMeasEngine)mMeasEngine;

            // Copies the raw per-offset values field by field into this descriptor's own entries,
            // so CalculateAverages later works on this descriptor's copy.
            OffsetInformation[] unprocessedResult = e.UnprocessedOffsetResults;
            // Loops over the engine's length, not 30, so the engine must supply no more than 30
            // entries. With fewer entries, the remaining ones keep their previous values.
            for (int i = 0; i < unprocessedResult.Length; i++)
            {
                mUnprocessedOffsetResults[i].FreqOffset = unprocessedResult[i].FreqOffset;
                mUnprocessedOffsetResults[i].Rbw = unprocessedResult[i].Rbw;
                mUnprocessedOffsetResults[i].ModSel = unprocessedResult[i].ModSel;
                // Power values are copied element by element into the arrays allocated in the
                // constructor, and only the first two elements are taken.
                mUnprocessedOffsetResults[i].ModPwr[0] = unprocessedResult[i].ModPwr[0];
                mUnprocessedOffsetResults[i].ModPwr[1] = unprocessedResult[i].ModPwr[1];
                mUnprocessedOffsetResults[i].TransSel = unprocessedResult[i].TransSel;
                mUnprocessedOffsetResults[i].TransPwr[0] = unprocessedResult[i].TransPwr[0];
                mUnprocessedOffsetResults[i].TransPwr[1] = unprocessedResult[i].TransPwr[1];
            }
            // Integrity flags are ORed in, so a flag set earlier, for example by SetupMeasEngine,
            // is never cleared here.
            mMeasurementIntegrity |= e.Integrity;
            // For Block500 pass/fail is forced to -1, shown as "---". Otherwise the engine's
            // PassFail maps true to 0 and false to 1.
            if (mRadioBand == ListSequencerRadioBand.Block500)
                mMeasOverallPassFail = -1;  // Not applicable
            else
                mMeasOverallPassFail = (e.PassFail) ? 0 : 1;
            // Raw carrier power kept for CalculateAverages; none of the getters returns it.
            mCarrierPower = e.TXP;
            // Block500 gets NaN for PCL, so both getters report it as not available.
            if (mRadioBand == ListSequencerRadioBand.Block500)
                mPowerControlLevel = double.NaN;    // Not applicable
            else
                mPowerControlLevel = e.PCL;
            // index runs across both blocks. After the modulation loop it is 60, so the switching
            // loop starts writing at slot 60.
            int index = 0;
            // The engine arrays must hold at least 15 entries each. Entry i fills slots 4i to
            // 4i+3; for example, entry 2 fills slots 8 to 11.
            OrfsOffsetResult[] modOffset = e.ModulationOffsetResults;
            for (int i = 0; i < 15; i++)
            {
                // Casting double to float keeps NaN as NaN, so offsets the engine left as NaN stay
                // detectable by the getters.
                mModSwitchOffsets[index++] = (float)modOffset[i].NegRelPower;
                mModSwitchOffsets[index++] = (float)modOffset[i].NegAbsPower;
                mModSwitchOffsets[index++] = (float)modOffset[i].PosRelPower;
                mModSwitchOffsets[index++] = (float)modOffset[i].PosAbsPower;
            }
            // Switching entry i lands at slots 60+4i to 63+4i. Entry 0 sets slot 61, which
            // Switching_Carrier reads.
            OrfsOffsetResult[] swOffset = e.SwitchingOffsetResults;
            for (int i = 0; i < 15; i++)
            {
                mModSwitchOffsets[index++] = (float)swOffset[i].NegRelPower;
                mModSwitchOffsets[index++] = (float)swOffset[i].NegAbsPower;
                mModSwitchOffsets[index++] = (float)swOffset[i].PosRelPower;
                mModSwitchOffsets[index++] = (float)swOffset[i].PosAbsPower;
            }
            // Test Limits
            index = 0;
            // The limit array is refilled from slot 0 with the same two-block layout, reusing the
            // modOffset and swOffset arrays read above.
            for (int i = 0; i < 15; i++)
            {
                mModSwitchTestLimits[index++] = (float)modOffset[i].NegDeltaFromLimit;
                mModSwitchTestLimits[index++] = (float)modOffset[i].PosDeltaFromLimit;
                mModSwitchTestLimits[index++] = (float)modOffset[i].RelLimit;
                mModSwitchTestLimits[index++] = (float)modOffset[i].AbsLimit;
            }
            // Continues at slot 60 because index is 60 once the modulation limit loop ends.
            for (int i = 0; i < 15; i++)
            {
                mModSwitchTestLimits[index++] = (float)swOffset[i].NegDeltaFromLimit;
                mModSwitchTestLimits[index++] = (float)swOffset[i].PosDeltaFromLimit;
                mModSwitchTestLimits[index++] = (float)swOffset[i].RelLimit;
                mModSwitchTestLimits[index++] = (float)swOffset[i].AbsLimit;
            }
        }
		/// <summary>Clear results when there are no data available</summary>
        internal override void ClearMeasurementResults()
        {
			// Returns to the state the constructor leaves: pass/fail -1, PCL NaN and both result
			// arrays zeroed.
			DoClearMeasurementResults();
        }

        /// <summary>
        /// Returns the formatted text that corresponds to the measurement result
        /// </summary>
        /// <param name="resultNumber"></param>
        /// <returns></returns>
        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            // Per-entry slot offsets used below. Slot 5 is the NegAbs and slot 4 the NegRel of
            // entry 1 (slots 4-7), so the Offset1 results skip entry 0, which the carrier cases
            // read.
            const int absCOffset = 5;
            const int relCOffset = 4;
            string retStr = null;
            // The same engineering formatter as formatOffsetResults, so the A4 specifier means the
            // same in both.
            IFormatProvider ifp = Agilent.TMFrameworkInternal.EngineeringFormatter.Default;
            int index;
            // Each group of cases turns the distance d from the group's first enum value into
            // index = d / 3 * 2 with integer division, then reads one slot relative to that index.
            switch (resultNumber)
            {
                case (int)ListSequencerOrfsResults.OrfsPassFail:
                    // -1 shows as "---", 0 as Pass and any other value as Fail.
                    retStr = (mMeasOverallPassFail == -1) ? "---" :
                               ((0 == mMeasOverallPassFail) ? "Pass" : "Fail");
                    break;
                case (int)ListSequencerOrfsResults.PowerControlLevel:
                    // NaN, as set by a clear or for Block500, prints "---"; otherwise the level
                    // prints without a unit.
                    retStr = (double.IsNaN(mPowerControlLevel)) ? "---" : string.Format(ifp, "{0:A4}", mPowerControlLevel);
                    break;
                // Reads slot 1, the NegAbs value of modulation entry 0. Unlike Switching_Carrier,
                // it is formatted with no unit.
                case (int)ListSequencerOrfsResults.Modulation_Carrier:
                    {
                        // Note that while the other results are not accurately stored for GFSK, 
                        // because we do not support GFSK, it doesn't matter.
                        double res = mModSwitchOffsets[1];  // 2nd Modulation Offset
                        retStr = (double.IsNaN(res)) ? "---" : string.Format(ifp, "{0:A4}", res);
                        break;
                    }
                case (int)ListSequencerOrfsResults.Modulation_Offset1_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset1_Pos_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset2_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset2_Pos_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset3_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset3_Pos_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset4_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset4_Pos_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset5_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset5_Pos_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset6_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset6_Pos_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset7_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset7_Pos_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset8_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset8_Pos_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset9_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset9_Pos_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset10_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset10_Pos_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset11_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset11_Pos_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset12_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset12_Pos_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset13_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset13_Pos_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset14_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset14_Pos_Abs:
                    // Example: d = 0 gives index 0 and slot 5, entry 1 NegAbs. d = 3 gives index 2
                    // and slot 7, entry 1 PosAbs. d = 6 gives slot 9, entry 2 NegAbs. A d of 1 or
                    // 2 also lands on slot 5 because of the integer division.
                    index = (resultNumber - (int)ListSequencerOrfsResults.Modulation_Offset1_Neg_Abs) / 3 * 2;
                    double absRes = mModSwitchOffsets[index + absCOffset];
                    retStr = (double.IsNaN(absRes)) ? "---" : string.Format(ifp, "{0:A4} dBm", absRes);
                    break;
                case (int)ListSequencerOrfsResults.Modulation_Offset1_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset1_Pos_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset2_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset2_Pos_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset3_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset3_Pos_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset4_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset4_Pos_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset5_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset5_Pos_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset6_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset6_Pos_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset7_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset7_Pos_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset8_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset8_Pos_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset9_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset9_Pos_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset10_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset10_Pos_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset11_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset11_Pos_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset12_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset12_Pos_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset13_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset13_Pos_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset14_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset14_Pos_Rel:
                    // Same index as the absolute cases but one slot lower: d = 0 reads slot 4
                    // (entry 1 NegRel), and d = 3 reads slot 6 (entry 1 PosRel).
                    index = (resultNumber - (int)ListSequencerOrfsResults.Modulation_Offset1_Neg_Rel) / 3 * 2;
                    double relRes = mModSwitchOffsets[index + relCOffset];
                    retStr = (double.IsNaN(relRes)) ? "---" : string.Format(ifp, "{0:A4} dB", relRes);
                    break;
                case (int)ListSequencerOrfsResults.Modulation_Offset1_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset2_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset3_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset4_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset5_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset6_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset7_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset8_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset9_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset10_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset11_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset12_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset13_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset14_Neg_DeltaLim:
                    // Reads mModSwitchTestLimits, where slot 4 holds entry 1's NegDeltaFromLimit.
                    // d = 0 reads slot 4, and d = 6 reads slot 8, entry 2's NegDeltaFromLimit.
                    index = (resultNumber - (int)ListSequencerOrfsResults.Modulation_Offset1_Neg_DeltaLim) / 3 * 2;
                    double modNegDeltaLim = mModSwitchTestLimits[index + relCOffset];
                    retStr = (double.IsNaN(modNegDeltaLim)) ? "---" : string.Format(ifp, "{0:A4} dB", modNegDeltaLim);
                    break;
                case (int)ListSequencerOrfsResults.Modulation_Offset1_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset2_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset3_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset4_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset5_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset6_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset7_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset8_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset9_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset10_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset11_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset12_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset13_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset14_Pos_DeltaLim:
                    // Uses the same index as the negative case plus one: d = 0 reads slot 5, entry
                    // 1's PosDeltaFromLimit, and d = 6 reads slot 9.
                    index = (resultNumber - (int)ListSequencerOrfsResults.Modulation_Offset1_Pos_DeltaLim) / 3 * 2;
                    double modPosDeltaLim = mModSwitchTestLimits[index + relCOffset + 1];
                    retStr = (double.IsNaN(modPosDeltaLim)) ? "---" : string.Format(ifp, "{0:A4} dB", modPosDeltaLim);
                    break;
                // Slot 61 is the NegAbs value of switching entry 0, the first entry of the second
                // block; it is formatted in dBm.
                case (int)ListSequencerOrfsResults.Switching_Carrier:
                    {
                        double res = mModSwitchOffsets[61];  // 1st Switching Offset
                        retStr = (double.IsNaN(res)) ? "---" : string.Format(ifp, "{0:A4} dBm", res);
                        break;
                    }
                case (int)ListSequencerOrfsResults.Switching_Offset1_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset1_Pos_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset2_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset2_Pos_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset3_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset3_Pos_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset4_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset4_Pos_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset5_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset5_Pos_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset6_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset6_Pos_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset7_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset7_Pos_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset8_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset8_Pos_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset9_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset9_Pos_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset10_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset10_Pos_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset11_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset11_Pos_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset12_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset12_Pos_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset13_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset13_Pos_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset14_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset14_Pos_Abs:
                    // Adds 60 to move into the switching block. d = 0 reads slot 65, switching
                    // entry 1's NegAbs, and d = 3 reads slot 67, its PosAbs.
                    index = (resultNumber - (int)ListSequencerOrfsResults.Switching_Offset1_Neg_Abs) / 3 * 2;
                    double absSwRes = mModSwitchOffsets[index + 60 + absCOffset];
                    retStr = (double.IsNaN(absSwRes)) ? "---" : string.Format(ifp, "{0:A4} dBm", absSwRes);
                    break;
                case (int)ListSequencerOrfsResults.Switching_Offset1_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset1_Pos_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset2_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset2_Pos_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset3_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset3_Pos_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset4_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset4_Pos_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset5_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset5_Pos_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset6_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset6_Pos_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset7_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset7_Pos_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset8_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset8_Pos_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset9_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset9_Pos_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset10_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset10_Pos_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset11_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset11_Pos_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset12_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset12_Pos_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset13_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset13_Pos_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset14_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset14_Pos_Rel:
                    // Same switching block, one slot lower than the absolute case: d = 0 reads
                    // slot 64, switching entry 1's NegRel.
                    index = (resultNumber - (int)ListSequencerOrfsResults.Switching_Offset1_Neg_Rel) / 3 * 2;
                    double relSwRes = mModSwitchOffsets[index + 60 + relCOffset];
                    retStr = (double.IsNaN(relSwRes)) ? "---" : string.Format(ifp, "{0:A4} dB", relSwRes);
                    break;
                case (int)ListSequencerOrfsResults.Switching_Offset1_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset2_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset3_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset4_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset5_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset6_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset7_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset8_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset9_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset10_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset11_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset12_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset13_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset14_Neg_DeltaLim:
                    // d = 0 reads limit slot 64, switching entry 1's NegDeltaFromLimit, and d = 6
                    // reads slot 68.
                    index = (resultNumber - (int)ListSequencerOrfsResults.Switching_Offset1_Neg_DeltaLim) / 3 * 2;
                    double swNegDeltaLim = mModSwitchTestLimits[index + 60 + relCOffset];
                    retStr = (double.IsNaN(swNegDeltaLim)) ? "---" : string.Format(ifp, "{0:A4} dB", swNegDeltaLim);
                    break;
                case (int)ListSequencerOrfsResults.Switching_Offset1_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset2_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset3_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset4_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset5_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset6_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset7_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset8_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset9_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset10_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset11_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset12_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset13_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset14_Pos_DeltaLim:
                    // d = 0 reads limit slot 65, switching entry 1's PosDeltaFromLimit.
                    index = (resultNumber - (int)ListSequencerOrfsResults.Switching_Offset1_Pos_DeltaLim) / 3 * 2;
                    double swPosDeltaLim = mModSwitchTestLimits[index + 60 + relCOffset + 1];
                    retStr = (double.IsNaN(swPosDeltaLim)) ? "---" : string.Format(ifp, "{0:A4} dB", swPosDeltaLim);
                    break;
                default:
                    // Any result number outside the listed cases, including the two whole-array
                    // results, throws instead of returning text.
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "Unexpected OrfsResultSelection value {0}", resultNumber));
            }
            // Every case that reaches break has set retStr, so null is not returned for a listed
            // result.
            return retStr;
        }

        /// <summary>
        /// This function retrieves the specific results based on the selection done by
        /// the user. The ListSequencerOrfsResults enum gives a listing of the valid numbers
        /// using which the results can be retrieved.
        /// </summary>
        /// <param name="resultNumber">Specifies the specific result to be retrieved</param>
        /// <returns>A double containing the result</returns>
        /// <remarks>Any unused offsets will contain double.NaN.</remarks>
        public override double GetMeasurementResult(int resultNumber, object extension = null)
        {
            const int absCOffset = 5;
            const int relCOffset = 4;
            // Every listed case overwrites this, and an unknown number throws before it is
            // returned.
            double res = double.NaN;
            int index;
            switch (resultNumber)
            {
                case (int)ListSequencerOrfsResults.OrfsPassFail:
                    // Returns the raw marker as a double: -1 not available, 0 Pass, 1 Fail.
                    res = mMeasOverallPassFail;
                    break;
                case (int)ListSequencerOrfsResults.PowerControlLevel:
                    // NaN after a clear or for Block500.
                    res = mPowerControlLevel;
                    break;
                case (int)ListSequencerOrfsResults.Modulation_Carrier:
                    // Reads the same slot 1 as the formatted carrier result, widened from float to
                    // double.
                    res = mModSwitchOffsets[1];  // 2nd Modulation Offset
                    break;
                case (int)ListSequencerOrfsResults.Modulation_Offset1_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset1_Pos_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset2_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset2_Pos_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset3_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset3_Pos_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset4_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset4_Pos_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset5_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset5_Pos_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset6_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset6_Pos_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset7_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset7_Pos_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset8_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset8_Pos_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset9_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset9_Pos_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset10_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset10_Pos_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset11_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset11_Pos_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset12_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset12_Pos_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset13_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset13_Pos_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset14_Neg_Abs:
                case (int)ListSequencerOrfsResults.Modulation_Offset14_Pos_Abs:
                    // Same mapping as the formatted version: d = 0 returns slot 5 and d = 3
                    // returns slot 7.
                    index = (resultNumber - (int)ListSequencerOrfsResults.Modulation_Offset1_Neg_Abs) / 3 * 2;
                    res = mModSwitchOffsets[index + absCOffset];
                    break;
                case (int)ListSequencerOrfsResults.Modulation_Offset1_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset1_Pos_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset2_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset2_Pos_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset3_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset3_Pos_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset4_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset4_Pos_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset5_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset5_Pos_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset6_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset6_Pos_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset7_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset7_Pos_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset8_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset8_Pos_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset9_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset9_Pos_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset10_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset10_Pos_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset11_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset11_Pos_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset12_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset12_Pos_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset13_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset13_Pos_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset14_Neg_Rel:
                case (int)ListSequencerOrfsResults.Modulation_Offset14_Pos_Rel:
                    // d = 0 returns slot 4, entry 1's NegRel, and d = 3 returns slot 6.
                    index = (resultNumber - (int)ListSequencerOrfsResults.Modulation_Offset1_Neg_Rel) / 3 * 2;
                    res = mModSwitchOffsets[index + relCOffset];
                    break;
                case (int)ListSequencerOrfsResults.Modulation_Offset1_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset2_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset3_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset4_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset5_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset6_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset7_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset8_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset9_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset10_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset11_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset12_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset13_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset14_Neg_DeltaLim:
                    // d = 0 returns limit slot 4, and d = 6 returns slot 8.
                    index = (resultNumber - (int)ListSequencerOrfsResults.Modulation_Offset1_Neg_DeltaLim) / 3 * 2;
                    res = mModSwitchTestLimits[index + relCOffset];
                    break;
                case (int)ListSequencerOrfsResults.Modulation_Offset1_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset2_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset3_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset4_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset5_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset6_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset7_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset8_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset9_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset10_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset11_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset12_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset13_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Modulation_Offset14_Pos_DeltaLim:
                    // One slot after the negative case: d = 0 returns limit slot 5.
                    index = (resultNumber - (int)ListSequencerOrfsResults.Modulation_Offset1_Pos_DeltaLim) / 3 * 2;
                    res = mModSwitchTestLimits[index + relCOffset + 1];
                    break;
                case (int)ListSequencerOrfsResults.Switching_Carrier:
                    // Slot 61, switching entry 0's NegAbs.
                    res = mModSwitchOffsets[61];  // 1st Switching Offset
                    break;
                case (int)ListSequencerOrfsResults.Switching_Offset1_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset1_Pos_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset2_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset2_Pos_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset3_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset3_Pos_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset4_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset4_Pos_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset5_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset5_Pos_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset6_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset6_Pos_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset7_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset7_Pos_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset8_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset8_Pos_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset9_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset9_Pos_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset10_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset10_Pos_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset11_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset11_Pos_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset12_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset12_Pos_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset13_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset13_Pos_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset14_Neg_Abs:
                case (int)ListSequencerOrfsResults.Switching_Offset14_Pos_Abs:
                    // The +60 selects the switching block: d = 0 returns slot 65.
                    index = (resultNumber - (int)ListSequencerOrfsResults.Switching_Offset1_Neg_Abs) / 3 * 2;
                    res = mModSwitchOffsets[index + 60 + absCOffset];
                    break;
                case (int)ListSequencerOrfsResults.Switching_Offset1_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset1_Pos_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset2_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset2_Pos_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset3_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset3_Pos_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset4_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset4_Pos_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset5_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset5_Pos_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset6_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset6_Pos_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset7_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset7_Pos_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset8_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset8_Pos_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset9_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset9_Pos_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset10_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset10_Pos_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset11_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset11_Pos_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset12_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset12_Pos_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset13_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset13_Pos_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset14_Neg_Rel:
                case (int)ListSequencerOrfsResults.Switching_Offset14_Pos_Rel:
                    // d = 0 returns slot 64, switching entry 1's NegRel.
                    index = (resultNumber - (int)ListSequencerOrfsResults.Switching_Offset1_Neg_Rel) / 3 * 2;
                    res = mModSwitchOffsets[index + 60 + relCOffset];
                    break;
                case (int)ListSequencerOrfsResults.Switching_Offset1_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset2_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset3_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset4_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset5_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset6_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset7_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset8_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset9_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset10_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset11_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset12_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset13_Neg_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset14_Neg_DeltaLim:
                    // d = 0 returns limit slot 64.
                    index = (resultNumber - (int)ListSequencerOrfsResults.Switching_Offset1_Neg_DeltaLim) / 3 * 2;
                    res = mModSwitchTestLimits[index + 60 + relCOffset];
                    break;
                case (int)ListSequencerOrfsResults.Switching_Offset1_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset2_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset3_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset4_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset5_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset6_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset7_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset8_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset9_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset10_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset11_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset12_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset13_Pos_DeltaLim:
                case (int)ListSequencerOrfsResults.Switching_Offset14_Pos_DeltaLim:
                    // d = 0 returns limit slot 65.
                    index = (resultNumber - (int)ListSequencerOrfsResults.Switching_Offset1_Pos_DeltaLim) / 3 * 2;
                    res = mModSwitchTestLimits[index + 60 + relCOffset + 1];
                    break;
                default:
                    // Unlike GetMeasurementResultArray, an unknown number throws here rather than
                    // yielding NaN or null.
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "Unexpected OrfsResultSelection value {0}", resultNumber));
            }
            return res;
        }


        /// <summary>
        /// This function retrieves the ModulationSwitching and TestLimits results.
        /// <param name="resultNumber">(Validated: if ~0)</param>
        /// </summary>
        public override float[] GetMeasurementResultArray(int resultNumber)
        {
            // Only the two whole-array results are served; every other number returns null.
            float[] resultArray = null;
            // The int is cast straight to the enum, so any value, listed or not, reaches the
            // switch without an exception.
            switch ((ListSequencerOrfsResults)resultNumber)
            {
                case ListSequencerOrfsResults.ModulationSwitching_AllOffsets:
                    // Hands out the live arrays, so the caller sees values change on the next
                    // collect, clear or average.
                    resultArray = mModSwitchOffsets;
                    break;
                case ListSequencerOrfsResults.TestLimits_AllOffsets:
                    resultArray = mModSwitchTestLimits;
                    break;
                default:
                    resultArray = null;
                    break;
            }
            return resultArray;
        }


        /// <summary>
        /// Averages this step's results over the given descriptors. It combines their raw
        /// per-offset powers into this instance's mUnprocessedOffsetResults, then lets the engine
        /// recompute offsets and limits. Each DoAverage call passes the new value, the running
        /// value, the count so far and a method.
        /// </summary>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            // Counts descriptors seen so far and serves as the weight for each running average,
            // starting at 1 for the first descriptor.
            int averageCount = 0;
            IntegrityResult averageIntegrity = IntegrityResult.INTEGRITY_OK;

            // Read from the variable store on each call. When true, all transient powers go
            // through the logarithmic branch below.
            bool fastAverage = (bool)m_Variables["Advanced Gsm ORFS Switching RMS Avg"].Value;
            // Selects how modulation powers are combined. LogPowerAverage maps to the Linear
            // method in DoAverage, and every other value maps to Logarithmic.
            Orfs.ModAverage averaging = (Orfs.ModAverage)m_Variables["Advanced Gsm ORFS Modulation Avg Among Bursts"].Value;

            // The foreach casts each list item, so every descriptor in the list must be an
            // OrfsMeasDescriptor or the loop throws.
            foreach (OrfsMeasDescriptor descriptor in measurements)
            {
                averageCount++;
                averageIntegrity |= descriptor.mMeasurementIntegrity;
                // The carrier power is averaged logarithmically whatever the settings.
                mAvgCarrierPower = AveragingRemove.DoAverage(descriptor.mCarrierPower, mAvgCarrierPower, averageCount, AveragingMethod.Logarithmic);
                for (int i = 0; i < 30; i++)
                {
                    // Both power slots of each of the 30 entries are averaged with the same
                    // method.
                    if (averaging == Orfs.ModAverage.LogPowerAverage)
                    {
                        mUnprocessedOffsetResults[i].ModPwr[0] = AveragingRemove.DoAverage(descriptor.mUnprocessedOffsetResults[i].ModPwr[0], mUnprocessedOffsetResults[i].ModPwr[0], averageCount, AveragingMethod.Linear);
                        mUnprocessedOffsetResults[i].ModPwr[1] = AveragingRemove.DoAverage(descriptor.mUnprocessedOffsetResults[i].ModPwr[1], mUnprocessedOffsetResults[i].ModPwr[1], averageCount, AveragingMethod.Linear);
                    }
                    else
                    {
                        mUnprocessedOffsetResults[i].ModPwr[0] = AveragingRemove.DoAverage(descriptor.mUnprocessedOffsetResults[i].ModPwr[0], mUnprocessedOffsetResults[i].ModPwr[0], averageCount, AveragingMethod.Logarithmic);
                        mUnprocessedOffsetResults[i].ModPwr[1] = AveragingRemove.DoAverage(descriptor.mUnprocessedOffsetResults[i].ModPwr[1], mUnprocessedOffsetResults[i].ModPwr[1], averageCount, AveragingMethod.Logarithmic);
                    }
                    // Max hold applies only when fast averaging is off and that descriptor's entry
                    // has a non-zero frequency offset. For example, fastAverage false with
                    // FreqOffset 1e6 gives MaxHold, while FreqOffset 0, or fast averaging on,
                    // gives Logarithmic.
                    if (!fastAverage && (descriptor.mUnprocessedOffsetResults[i].FreqOffset != 0))
                    {
                        mUnprocessedOffsetResults[i].TransPwr[0] = AveragingRemove.DoAverage(descriptor.mUnprocessedOffsetResults[i].TransPwr[0], mUnprocessedOffsetResults[i].TransPwr[0], averageCount, AveragingMethod.MaxHold);
                        mUnprocessedOffsetResults[i].TransPwr[1] = AveragingRemove.DoAverage(descriptor.mUnprocessedOffsetResults[i].TransPwr[1], mUnprocessedOffsetResults[i].TransPwr[1], averageCount, AveragingMethod.MaxHold);

                    }
                    else
                    {
                        mUnprocessedOffsetResults[i].TransPwr[0] = AveragingRemove.DoAverage(descriptor.mUnprocessedOffsetResults[i].TransPwr[0], mUnprocessedOffsetResults[i].TransPwr[0], averageCount, AveragingMethod.Logarithmic);
                        mUnprocessedOffsetResults[i].TransPwr[1] = AveragingRemove.DoAverage(descriptor.mUnprocessedOffsetResults[i].TransPwr[1], mUnprocessedOffsetResults[i].TransPwr[1], averageCount, AveragingMethod.Logarithmic);
                    }
                    // Copy passive results
                    mUnprocessedOffsetResults[i].FreqOffset = descriptor.mUnprocessedOffsetResults[i].FreqOffset;
                    // Offsets, RBWs and selections are overwritten by each descriptor in turn, so
                    // the last descriptor in the list decides them.
                    mUnprocessedOffsetResults[i].Rbw = descriptor.mUnprocessedOffsetResults[i].Rbw;
                    mUnprocessedOffsetResults[i].ModSel = descriptor.mUnprocessedOffsetResults[i].ModSel;
                    mUnprocessedOffsetResults[i].TransSel = descriptor.mUnprocessedOffsetResults[i].TransSel;
                }
            }

            // Reprocess sweep to get new averaged results
            OrfsMeasEngine mEngine = (OrfsMeasEngine)mMeasEngine;
            // The engine recomputes offset and limit results from the averaged raw data and
            // averaged carrier power. CollectResultsFromMeasEngine must follow, or the result
            // arrays would still hold the previous values.
            mEngine.PostProcessResults(mAvgCarrierPower, mUnprocessedOffsetResults);
            // Collecting copies the engine's current unprocessed entries back into this instance
            // and overwrites pass/fail, PCL and both result arrays.
            CollectResultsFromMeasEngine();
            // The combined integrity of all averaged descriptors is added after collecting, so a
            // flag from any one input survives in the averaged result.
            mMeasurementIntegrity |= averageIntegrity;
        }

        /// <summary>
        /// This function initializes the MeasurementEngine. 
        /// <seealso cref="MeasurementEngineBase.Configure"/> and 
        /// <seealso cref="MeasurementEngineBase.Measure"/>. 
        /// It also does pre-calculation of data to save time while measurements are done.
        /// </summary>
        /// <returns>True, if the setup is successful
        ///          False, if the setup fails.</returns>
        protected override bool SetupMeasEngine()
        {
            // Stays true unless one of the two checks below fails, and each failure also sets an
            // integrity flag.
            bool returnValue = true;
            // The engine is configured in place. Band and standard are set on it before any check,
            // so they are updated even when setup fails.
            OrfsMeasEngine parent = (OrfsMeasEngine)mMeasEngine;
            RadioDevice radioDevice = RadioDevice;
            parent.RadioBand = mRadioBand;
            parent.RadioStandard = mRadioStandard;

            // Validate sample rate...
            if (AnalysisInterval < 0.0007)
            {
                // An analysis interval below 0.0007 marks insufficient data and skips all further
                // engine configuration.
                mMeasurementIntegrity |= IntegrityResult.MEAS_INSUFFICIENT_DATA;
                returnValue = false;
            }
            else
            {   // Only check 4 MHz RBW limit if sample rate is sufficient
                // Check if 4 MHz RBW limit would be violated when Offset Tuning is ON
                double[] modOffsetFreqs = (double[])m_Variables["ModulationOffsetFrequency"].Value;
                // The frequency and state arrays are read first because the 2 MHz check needs
                // them, and the frequency arrays are later passed to the engine as they are.
                double[] swOffsetFreqs = ( double [] )m_Variables["SwitchingOffsetFrequency"].Value;
                // Each state array must be at least as long as its frequency array, since the
                // loops index both with i.
                bool[] modOffsetState = (bool[])m_Variables[ListSequencerMac.NameStrings.EORFS.ModulationOffsetState].Value;
                bool[] swOffsetState = (bool[])m_Variables[ListSequencerMac.NameStrings.EORFS.SwitchingOffsetState].Value;
                // Becomes false as soon as one enabled offset exceeds 2 MHz, half the 4 MHz IFBW
                // requested in Prepare, and both loops stop at that point.
                bool validRBW = true;
                // Example: frequencies {0.2e6, 1.8e6, 3e6} with states {true, true, false} stay
                // valid because the 3 MHz offset is disabled. Setting the third state to true
                // makes the setup fail.
                for (int i = 0; (validRBW == true) && (i < modOffsetFreqs.Length); i++)
                {
                    if(modOffsetFreqs[i] > 2.0E6 && modOffsetState[i])
                    {
                        validRBW = false;
                    }
                }
                // Switching offsets get the same test, which is skipped once a modulation offset
                // has already failed.
                for (int i = 0; (validRBW == true) && (i < swOffsetFreqs.Length); i++)
                {
                    if ( swOffsetFreqs[ i ] > 2.0E6 && swOffsetState[i])
                    {
                        validRBW = false;
                    }
                }

                // Only a valid setup copies the remaining settings into the engine. On failure,
                // the engine keeps the values it held before.
                if (validRBW == true)
                {
                    parent.RadioDevice = radioDevice;
                    // The amplitude correction comes from the analysis step here, while
                    // CalculateAmplitudeCorrectedResults below has no body.
                    parent.AmplitudeCorrection = mAnalysisStep.AcqAmpCorr;
                    // These two options come from the variables keyed FastAverage and
                    // ModulationAverageMethod, not from the two Advanced keys that
                    // CalculateAverages reads.
                    parent.FastAverage = (bool)m_Variables["FastAverage"].Value;
                    parent.MeasType = (Orfs.MeasType)m_Variables["MeasTypeSelection"].Value;
                    parent.ModulationAverage = (Orfs.ModAverage)m_Variables["ModulationAverageMethod"].Value;
                    parent.BurstThresholdInDB = (double)m_Variables["burstThresholdInDB"].Value;
                    // The modulation state array is read again from the same variable rather than
                    // reusing modOffsetState.
                    parent.ModulationOffsetsStateList = (bool[])m_Variables[ListSequencerMac.NameStrings.EORFS.ModulationOffsetState].Value;
                    parent.ModulationOffsetsFrequencyList = modOffsetFreqs;
                    parent.ModulationOffsetsRbwList = (double[])m_Variables["ModulationOffsetRbw"].Value;
                    parent.ModulationOffsetsAbsLimitDeltaList = (double[])m_Variables[ListSequencerMac.NameStrings.EORFS.ModulationOffsetAbsLimitDelta].Value;
                    parent.ModulationOffsetsRelLimitDeltaList = (double[])m_Variables[ListSequencerMac.NameStrings.EORFS.ModulationOffsetRelLimitDelta].Value;
                    parent.ModulationApplyLevelOffsetList = (ApplyLimitDelta[])m_Variables[ListSequencerMac.NameStrings.EORFS.ModulationOffsetApplyLimitDelta].Value;
                    parent.SwitchingOffsetsStateList = (bool[])m_Variables[ListSequencerMac.NameStrings.EORFS.SwitchingOffsetState].Value;
                    parent.SwitchingOffsetsFrequencyList = swOffsetFreqs;
                    parent.SwitchingOffsetsRbwList = (double[])m_Variables["SwitchingOffsetRbw"].Value;
                    parent.SwitchingOffsetsAbsLimitDeltaList = (double[])m_Variables[ListSequencerMac.NameStrings.EORFS.SwitchingOffsetAbsLimitDelta].Value;
                    parent.SwitchingOffsetsRelLimitDeltaList = (double[])m_Variables[ListSequencerMac.NameStrings.EORFS.SwitchingOffsetRelLimitDelta].Value;
                    parent.SwitchingApplyLevelOffsetList = (ApplyLimitDelta[])m_Variables[ListSequencerMac.NameStrings.EORFS.SwitchingOffsetApplyLimitDelta].Value;
                    // The fast algorithm choice is read as a bool from the variable store, like
                    // the other options.
                    parent.FastAlgorithm = (bool)m_Variables["Advanced Gsm ORFS Fast Algorithm"].Value;
                }
                else
                {
                    // An enabled offset above 2 MHz is reported as a measurement error rather than
                    // as insufficient data.
                    mMeasurementIntegrity |= IntegrityResult.MEAS_MEASUREMENT_ERROR;
                    returnValue = false;
                }
            }
            // The caller learns of a failure only through this flag and the integrity bits set
            // above.
            return returnValue;
        }

        /// <summary>
        /// Has no body, so calling it leaves every result unchanged. The acquisition correction
        /// reaches the engine through AmplitudeCorrection in SetupMeasEngine.
        /// </summary>
        public override void CalculateAmplitudeCorrectedResults(double AcqAmpCorr)
        {
        }

    }
    #endregion OrfsMeasDescriptor class
}
