/*
 * Holds the settings and results of one power-versus-time measurement step. The constructor
 * creates a PVTMeasEngine. SetupMeasEngine copies many named application variables, plus the
 * descriptor's own frequency and band, into that engine, and Prepare reports the sample interval
 * and IF bandwidth the acquisition needs, based on the engine's HighSampleRate flag. After the
 * engine runs, CollectResultsFromMeasEngine copies its outputs into private fields, or resets them
 * to NaN when sync fails. The Get methods expose those fields by ListSequencerPvtResults number,
 * and CalculateAverages folds a list of per-run descriptors into this one, averaging some values
 * and taking the rest from a selected run.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Globalization;
using Agilent.SA.MAC.Sequencer.MeasurementEngines;
using Agilent.SA.Types;
using Agilent.SA.Dsp;
using Agilent.SA.RathMath;

namespace Agilent.SA.MAC
{
	/// <summary>
    /// Known state and results information related to StandardMeasDescriptor.
    /// </summary>
    public class PVTMeasurementDescriptor : MeasurementDescriptorNotThreadSafe
	{
        public const double DEFAULT_SYMBOL_RATE = 270833.3333;        
        #region (private) known state data elements
        /// <summary>
        /// Carrier frequency given at construction; only the constructor assigns it, and
        /// SetupMeasEngine hands it to the engine's Frequency property.
        /// </summary>
        private double mFrequency;
        /// <summary>
        /// Radio band given at construction and passed to the engine as GsmAppRadioBand during
        /// setup.
        /// </summary>
        private ListSequencerRadioBand mBand;
        #endregion

        #region (private) result state data elements
        /// <summary>
        /// Scalar results of the latest run, or of the selected run after CalculateAverages;
        /// DoClearMeasurementResults sets all of them to NaN to mark them as not yet measured.
        /// </summary>
        private double mSingleBurstPower, mAveragePower, mStartDataPoint, mStopDataPoint,
            mT0, mBurstWidth, mMaxPoint, mMinPoint, mBurstSearchThresh, mFirstErrorPoint,
            mDetectedTSC, mDetectedModScheme, mEstimatedCarrierPower;

        /// <summary>
        /// Per-offset power values, 12 entries each as allocated in the constructor. The plain
        /// array holds one run's values; the Avg array starts as a copy of them and is then
        /// averaged across runs in CalculateAverages.
        /// </summary>
        private float[] mTimeOffsetsPower, mTimeOffsetsPowerAvg;
        /// <summary>
        /// Reference power reported with the time offset powers; stored as float, reset to NaN,
        /// averaged linearly like the Avg array, and exposed only through GetMeasurementResult.
        /// </summary>
        private float mTimeOffsetsPowerRef;

        // Limit Checking
        private double mMinLimitMargin;
        /// <summary>
        /// Worst upper and lower mask margins and the times where they occur, copied from the
        /// engine after each run and reset to NaN by a clear.
        /// </summary>
        private double mWorstUpperMargin;
        private double mWorstUpperMarginTime;
        private double mWorstLowerMargin;
        private double mWorstLowerMarginTime;

        /// <summary>
        /// The same four quantities as reported by the engine's InUseful properties; they are reset
        /// and replaced together with the set above whenever a run is cleared, collected or
        /// selected.
        /// </summary>
        private double mWorstUpperMarginInUseful;
        private double mWorstUpperMarginTimeInUseful;
        private double mWorstLowerMarginInUseful;
        private double mWorstLowerMarginTimeInUseful;

        // Detected Mod Scheme String
        private string mDetectedModSchemeString;
        /// <summary>
        /// Power control level from the engine; the constructor sets 0 but the clear at its end
        /// leaves NaN.
        /// </summary>
        private double mPCL;

        #endregion

        #region properties        
        /// <summary>
        /// Smallest limit margin of the run. It is 999 after a clear, and CalculateAverages
        /// restarts from 999 so that any real margin below it becomes the new minimum.
        /// </summary>
        public double MinLimitMargin
        {
            get { return this.mMinLimitMargin; }
            set { mMinLimitMargin = value; }
        }

        /// <summary>
        /// Public setters let callers overwrite these results directly;
        /// CollectResultsFromMeasEngine and CalculateAverages write the backing fields rather than
        /// going through the properties.
        /// </summary>
        public double WorstUpperMargin
        {
            get { return this.mWorstUpperMargin; }
            set { mWorstUpperMargin = value; }
        }
        public double WorstUpperMarginTime
        {
            get { return this.mWorstUpperMarginTime; }
            set { mWorstUpperMarginTime = value; }
        }
        public double WorstLowerMargin
        {
            get { return this.mWorstLowerMargin; }
            set { mWorstLowerMargin = value; }
        }
        public double WorstLowerMarginTime
        {
            get { return this.mWorstLowerMarginTime; }
            set { mWorstLowerMarginTime = value; }
        }

        public double WorstUpperMarginInUseful
        {
            get { return this.mWorstUpperMarginInUseful; }
            set { mWorstUpperMarginInUseful = value; }
        }
        public double WorstUpperMarginTimeInUseful
        {
            get { return this.mWorstUpperMarginTimeInUseful; }
            set { mWorstUpperMarginTimeInUseful = value; }
        }
        public double WorstLowerMarginInUseful
        {
            get { return this.mWorstLowerMarginInUseful; }
            set { mWorstLowerMarginInUseful = value; }
        }
        public double WorstLowerMarginTimeInUseful
        {
            get { return this.mWorstLowerMarginTimeInUseful; }
            set { mWorstLowerMarginTimeInUseful = value; }
        }

        /// <summary>
        /// Like the margin values, PCL is available as a number from GetMeasurementResult but has
        /// no case in GetFormattedMeasurementResult.
        /// </summary>
        public double PCL
        {
            get { return this.mPCL; }
            set { mPCL = value; }
        }
        #endregion
        #region (public) creation/initialization

        /// <summary>
        /// Builds the descriptor for the Pvt measurement, declaring support for both radio devices
        /// through the base constructor, then creates its engine and clears all results. The band
        /// and frequency are only stored here; they reach the engine when SetupMeasEngine runs.
        /// </summary>
        public PVTMeasurementDescriptor(IAnalysisStepCompletion analysisStep, IVariables macVariables,
            double frequency, ListSequencerRadioBand band)
            : base(ListSequencerMeasBitMap.Pvt, analysisStep, macVariables, MeasRadioDeviceSupported.BOTH)
		{
            this.mFrequency = frequency;
            this.mBand = band;

            // Both arrays are fixed at 12 entries. CollectResultsFromMeasEngine and
            // CalculateAverages index them 0 to 11 without checking the length, so changing this
            // size means changing those loops too.
            this.mTimeOffsetsPower = new float[12];
            this.mTimeOffsetsPowerAvg = new float[12];

            // The zeros assigned here are replaced by DoClearMeasurementResults at the end of the
            // constructor, which leaves NaN everywhere except 999 for mMinLimitMargin.
            this.mMinLimitMargin = 0;
            this.mWorstUpperMargin = 0;
            this.mWorstUpperMarginTime = 0;
            this.mWorstLowerMargin = 0;
            this.mWorstLowerMarginTime = 0;

            this.mWorstUpperMarginInUseful = 0;
            this.mWorstUpperMarginTimeInUseful = 0;
            this.mWorstLowerMarginInUseful = 0;
            this.mWorstLowerMarginTimeInUseful = 0;

            this.mPCL = 0;

            // create/register an instance of the Measurement Engine with the Measurement Descriptor
            this.mMeasEngine = PVTMeasEngine.CreateInstance(this.mMeasurementName);

            // Runs after the engine is created and after both arrays exist, because the clear loop
            // writes into them. A new descriptor therefore reports pass/fail as -1, shown as
            // '---', until a run completes.
            this.DoClearMeasurementResults();
        }

        /// <summary>
        /// Plain storage for a text form of the detected scheme. No method in this class fills or
        /// clears it, so it keeps whatever a caller last set, even across clears.
        /// </summary>
        public string DetectedModSchemeString
        {
            get { return this.mDetectedModSchemeString; }
            set { this.mDetectedModSchemeString = value; }
        }
        #endregion
        #region PVTMeasurementDescriptor properties

        /// <summary>
        /// Result properties carry an averaging attribute, but the shown CalculateAverages does not
        /// read it; it copies SingleBurstPower from the selected run.
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double SingleBurstPower
        {
            get { return this.mSingleBurstPower; }
            set { this.mSingleBurstPower = value; }
        }
        /// <summary>
        /// CalculateAverages combines this value across runs with logarithmic averaging through
        /// AveragingRemove.DoAverage rather than copying it from one run.
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double AveragePower
        {
            get { return this.mAveragePower; }
            set { this.mAveragePower = value; }
        }
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double StartDataPoint
        {
            get { return this.mStartDataPoint; }
            set { this.mStartDataPoint = value; }
        }
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double StopDataPoint
        {
            get { return this.mStopDataPoint; }
            set { this.mStopDataPoint = value; }
        }
        /// <summary>
        /// Holds the engine's T0Offset value, which GetFormattedMeasurementResult labels in
        /// seconds.
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double T0
        {
            get { return this.mT0; }
            set { this.mT0 = value; }
        }
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double BurstWidth
        {
            get { return this.mBurstWidth; }
            set { this.mBurstWidth = value; }
        }
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double MaxPoint
        {
            get { return this.mMaxPoint; }
            set { this.mMaxPoint = value; }
        }
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double MinPoint
        {
            get { return this.mMinPoint; }
            set { this.mMinPoint = value; }
        }
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double BurstSearchThresh
        {
            get { return this.mBurstSearchThresh; }
            set { this.mBurstSearchThresh = value; }
        }
        /// <summary>
        /// Marked for max-hold averaging, yet CalculateAverages takes it from the selected run
        /// together with the other burst values.
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.MaxHold)]
        public double FirstErrorPoint
        {
            get { return this.mFirstErrorPoint; }
            set { this.mFirstErrorPoint = value; }
        }
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double DetectedTSC
        {
            get { return this.mDetectedTSC; }
            set { this.mDetectedTSC = value; }
        }
        /// <summary>
        /// Held as a double although it identifies a scheme; the formatted form uses the A5 format
        /// instead of A4 and has no unit.
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double DetectedModScheme
        {
            get { return this.mDetectedModScheme; }
            set { this.mDetectedModScheme = value; }
        }
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double EstimatedCarrierPower
        {
            get { return this.mEstimatedCarrierPower; }
            set { this.mEstimatedCarrierPower = value; }
        }
        /// <summary>
        /// Returns the live array, not a copy, so a caller that writes into it changes the stored
        /// results. After CalculateAverages this may be the same array object as one held by a
        /// per-run descriptor.
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public float[] TimeOffsetsPower
        {
            get { return this.mTimeOffsetsPower; }
        }
        /// <summary>
        /// Also the live array; it is created once in the constructor and only its elements change
        /// afterwards, so a reference a caller keeps stays current.
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public float[] TimeOffsetsPowerAvg
        {
            get { return this.mTimeOffsetsPowerAvg; }
        }
        #endregion

        /// <summary>
        /// Resets every result to its no-data marker: -1 for pass/fail, NaN for measured values and
        /// margins, and 999 for the minimum limit margin. It is used at construction, on a sync
        /// failure and by ClearMeasurementResults; mDetectedModSchemeString is left untouched.
        /// </summary>
        private void DoClearMeasurementResults()
        {
            // -1 is the not-measured code that GetFormattedMeasurementResult shows as '---'; 0 is
            // shown as Pass and any other value as Fail.
            this.mMeasOverallPassFail	= -1;
            this.mSingleBurstPower = double.NaN;
            this.mAveragePower = double.NaN;
            this.mStartDataPoint = double.NaN;
            this.mStopDataPoint = double.NaN;
            this.mT0 = double.NaN;
            this.mBurstWidth = double.NaN;
            this.mMaxPoint = double.NaN;
            this.mMinPoint = double.NaN;
            this.mBurstSearchThresh = double.NaN;
            this.mFirstErrorPoint = double.NaN;
            this.mDetectedTSC = double.NaN;
            this.mDetectedModScheme = double.NaN;
            this.mEstimatedCarrierPower = double.NaN;
            // The loop is bounded by mTimeOffsetsPower but also writes mTimeOffsetsPowerAvg, so it
            // relies on both arrays having the same length, 12 from the constructor.
            for (int i = 0; i < this.mTimeOffsetsPower.Length; i++)
            {
                this.mTimeOffsetsPower[i] = float.NaN;
                this.mTimeOffsetsPowerAvg[i] = float.NaN;
            }
            this.mTimeOffsetsPowerRef = float.NaN;

            // 999 rather than NaN, so a cleared run still enters the comparison branch of
            // CalculateAverages. Example: a run cleared after a sync failure carries 999, which is
            // not below the starting 999, so it is never selected there.
            this.mMinLimitMargin = 999;
            this.mWorstUpperMargin = double.NaN;
            this.mWorstUpperMarginTime = double.NaN;
            this.mWorstLowerMargin = double.NaN;
            this.mWorstLowerMarginTime = double.NaN;

            this.mWorstUpperMarginInUseful = double.NaN;
            this.mWorstUpperMarginTimeInUseful = double.NaN;
            this.mWorstLowerMarginInUseful = double.NaN;
            this.mWorstLowerMarginTimeInUseful = double.NaN;

            // PCL is cleared along with the rest, so after a sync failure GetMeasurementResult
            // returns NaN for it.
            this.mPCL = double.NaN;
		}

        /// <summary>
        /// Called after the engine has run. Integrity flags accumulate with OR, so flags already
        /// set on this descriptor stay set. On a sync failure all results are reset and
        /// MEAS_SYNC_ERROR is added; otherwise every engine output is copied into the fields.
        /// </summary>
        protected override void CollectResultsFromMeasEngine()
        {
            // A direct cast, so an engine of any other type throws InvalidCastException here.
            PVTMeasEngine pvtMeasEngine = (PVTMeasEngine)this.mMeasEngine;

            // Merged before the sync check so the engine's own integrity bits are kept in both
            // branches.
            this.mMeasurementIntegrity |= pvtMeasEngine.Integrity;
            if (pvtMeasEngine.SyncFailDetected)
            {
                // Clearing rather than skipping the copy keeps values from a previous run from
                // being reported as this run's results.
                this.DoClearMeasurementResults();
                this.mMeasurementIntegrity |= IntegrityResult.MEAS_SYNC_ERROR;
            }
            else
            {
                // Each result is copied field by field; note that the engine's T0Offset is the
                // source for mT0.
                this.mMeasOverallPassFail = pvtMeasEngine.PassFailOverall;
                this.mSingleBurstPower = pvtMeasEngine.SingleBurstPower;
                this.mAveragePower = pvtMeasEngine.AveragePower;
                this.mStartDataPoint = pvtMeasEngine.StartDataPoint;
                this.mStopDataPoint = pvtMeasEngine.StopDataPoint;
                this.mT0 = pvtMeasEngine.T0Offset;
                this.mBurstWidth = pvtMeasEngine.BurstWidth;
                this.mMaxPoint = pvtMeasEngine.MaxPoint;
                this.mMinPoint = pvtMeasEngine.MinPoint;
                this.mBurstSearchThresh = pvtMeasEngine.BurstSearchThresh;
                this.mFirstErrorPoint = pvtMeasEngine.FirstErrorPoint;
                this.mDetectedTSC = pvtMeasEngine.DetectedTSC;
                this.mDetectedModScheme = pvtMeasEngine.DetectedModScheme;
                this.mEstimatedCarrierPower = pvtMeasEngine.EstimatedCarrierPower;

                // Reads exactly 12 entries from OffsetsPower; the engine must supply at least that
                // many or the indexing below throws.
                TimeOffsetInfo tempTimeOffsetInfo = pvtMeasEngine.TimeOffsetInformation;
                for (int i = 0; i < 12; i++)
                {
                    this.mTimeOffsetsPower[i] = (float)tempTimeOffsetInfo.OffsetsPower[i];
                    // The Avg array is seeded with this run's values, so a single-run descriptor
                    // already reports them and CalculateAverages has per-run values to average.
                    this.mTimeOffsetsPowerAvg[i] = this.mTimeOffsetsPower[i];
                }
                // Narrowed to float like the offset powers.
                this.mTimeOffsetsPowerRef = (float)pvtMeasEngine.TimeOffsetsPowerRef;

                // Taken as reported. CalculateAverages treats NaN here as having no margin and any
                // other value as a candidate for the minimum.
                this.mMinLimitMargin = pvtMeasEngine.MinLimitMargin;

                this.mWorstUpperMargin = pvtMeasEngine.WorstUpperMargin;
                this.mWorstUpperMarginTime = pvtMeasEngine.WorstUpperMarginTime;
                this.mWorstLowerMargin = pvtMeasEngine.WorstLowerMargin;
                this.mWorstLowerMarginTime = pvtMeasEngine.WorstLowerMarginTime;

                this.mWorstUpperMarginInUseful = pvtMeasEngine.WorstUpperMarginInUseful;
                this.mWorstUpperMarginTimeInUseful = pvtMeasEngine.WorstUpperMarginTimeInUseful;
                this.mWorstLowerMarginInUseful = pvtMeasEngine.WorstLowerMarginInUseful;
                this.mWorstLowerMarginTimeInUseful = pvtMeasEngine.WorstLowerMarginTimeInUseful;

                this.mPCL = pvtMeasEngine.PCL;
            }
            
		}        
        /// <summary>
        /// Assembly-level entry point for the same reset used internally.
        /// </summary>
        internal override void ClearMeasurementResults()
        {
            this.DoClearMeasurementResults();
        }
        /// <summary>
        /// Maps a ListSequencerPvtResults number to display text. A measured value shows a '---'
        /// placeholder, with its unit where it has one, when MeasurementDescriptorBase.NotAvailable
        /// flags it; otherwise it is formatted with the engineering formatter. Numbers without a
        /// case here fall to the default and throw; these include the margins, PCL, the time offset
        /// arrays and Time_Offsets_Power_Ref.
        /// </summary>
        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            string result = null;

            // The engineering formatter supplies the A4 and A5 formats used below; invariant
            // culture is used only for the exception text.
            IFormatProvider engineeringFormat = Agilent.TMFrameworkInternal.EngineeringFormatter.Default;

            // The int is cast to the enum without a range check, so numbers outside the listed
            // cases simply reach the default.
            switch ((ListSequencerPvtResults)resultNumber)
            {
                // Example: -1 gives '---', 0 gives 'Pass', and 1 or any other value gives 'Fail'.
                case ListSequencerPvtResults.Overall_PassFail:
                    result = (this.mMeasOverallPassFail == -1) ? "---" :
                          ((this.mMeasOverallPassFail == 0) ? "Pass" : "Fail");
                    break;
                // Power-type results (single burst, average, max, min, search threshold and
                // estimated carrier power) carry the unit 'dBm'.
                case ListSequencerPvtResults.Single_Burst_Power:
                    result = (MeasurementDescriptorBase.NotAvailable(this.mSingleBurstPower)) ? "--- dBm" :
                        string.Format(engineeringFormat, "{0:A4}dBm", this.mSingleBurstPower);
                    break;
                case ListSequencerPvtResults.Average_Power:
                    result = (MeasurementDescriptorBase.NotAvailable(this.mAveragePower)) ? "--- dBm" :
                        string.Format(engineeringFormat, "{0:A4}dBm", this.mAveragePower);
                    break;
                // Time-type results (start, stop, T0, burst width and first error point) carry the
                // seconds unit 's'.
                case ListSequencerPvtResults.Start_Data_Point:
                    result = (MeasurementDescriptorBase.NotAvailable(this.mStartDataPoint)) ? "--- s" :
                        string.Format(engineeringFormat, "{0:A4}s", this.mStartDataPoint); 
                    break;
                case ListSequencerPvtResults.Stop_Data_Point:
                    result = (MeasurementDescriptorBase.NotAvailable(this.mStopDataPoint)) ? "--- s" :
                        string.Format(engineeringFormat, "{0:A4}s", this.mStopDataPoint); 
                    break;
                case ListSequencerPvtResults.T0:
                    result = (MeasurementDescriptorBase.NotAvailable(this.mT0)) ? "--- s" :
                        string.Format(engineeringFormat, "{0:A4}s", this.mT0); 
                    break;
                case ListSequencerPvtResults.BurstWidth:
                    result = (MeasurementDescriptorBase.NotAvailable(this.mBurstWidth)) ? "--- s" :
                        string.Format(engineeringFormat, "{0:A4}s", this.mBurstWidth); 
                    break;
                case ListSequencerPvtResults.Max_Point:
                    result = (MeasurementDescriptorBase.NotAvailable(this.mMaxPoint)) ? "--- dBm" :
                        string.Format(engineeringFormat, "{0:A4}dBm", this.mMaxPoint); 
                    break;
                case ListSequencerPvtResults.Min_Point:
                    result = (MeasurementDescriptorBase.NotAvailable(this.mMinPoint)) ? "--- dBm" :
                        string.Format(engineeringFormat, "{0:A4}dBm", this.mMinPoint);
                    break;
                case ListSequencerPvtResults.Burst_Search_Thresh: 
                    result = (MeasurementDescriptorBase.NotAvailable(this.mBurstSearchThresh)) ? "--- dBm" :
                        string.Format(engineeringFormat, "{0:A4}dBm", this.mBurstSearchThresh);
                    break;
                case ListSequencerPvtResults.First_Error_Point:
                    result = (MeasurementDescriptorBase.NotAvailable(this.mFirstErrorPoint)) ? "--- s" :
                        string.Format(engineeringFormat, "{0:A4}s", this.mFirstErrorPoint);
                    break;
                // The TSC is shown with no unit and with the placeholder '---' on its own.
                case ListSequencerPvtResults.Detected_TSC:
                    result = (MeasurementDescriptorBase.NotAvailable(this.mDetectedTSC)) ? "---" :
                        string.Format(engineeringFormat, "{0:A4}", this.mDetectedTSC);
                    break;
                case ListSequencerPvtResults.Detected_Mod_Scheme:
                    result = (MeasurementDescriptorBase.NotAvailable(this.mDetectedModScheme)) ? "---" :
                        string.Format(engineeringFormat, "{0:A5}", this.mDetectedModScheme);
                    break;
                case ListSequencerPvtResults.Estimated_Carrier_Power:
                    result = (MeasurementDescriptorBase.NotAvailable(this.mEstimatedCarrierPower)) ? "--- dBm" :
                        string.Format(engineeringFormat, "{0:A4}dBm", this.mEstimatedCarrierPower);
                    break;
                // An unknown number surfaces only here, as an ApplicationException that names it.
                default:
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture,
                        "Unexpected PVTResultSelection value {0}", resultNumber));
            }

            return result;
        }
        /// <summary>
        /// Returns the stored double for a result number with no placeholder substitution, so
        /// callers see NaN for missing values and -1 for an unmeasured pass/fail. It covers more
        /// numbers than the formatted version: the time offset reference, the eight margin values
        /// and PCL. MinLimitMargin has no case here and is reached only through its property.
        /// </summary>
        public override double GetMeasurementResult(int resultNumber, object extension = null)
        {
            // NaN is only the starting value; every case assigns a field and the default throws.
            double result = double.NaN;

            switch ((ListSequencerPvtResults)resultNumber)
            {
                 case ListSequencerPvtResults.Overall_PassFail: result = this.mMeasOverallPassFail; break;
                 case ListSequencerPvtResults.Single_Burst_Power: result = this.mSingleBurstPower; break;
                 case ListSequencerPvtResults.Average_Power: result = this.mAveragePower; break;
                 case ListSequencerPvtResults.Start_Data_Point: result = this.mStartDataPoint; break;
                 case ListSequencerPvtResults.Stop_Data_Point: result = this.mStopDataPoint; break;
                 case ListSequencerPvtResults.T0: result = this.mT0; break;
                 case ListSequencerPvtResults.BurstWidth: result = this.mBurstWidth; break;
                 case ListSequencerPvtResults.Max_Point: result = this.mMaxPoint; break;
                 case ListSequencerPvtResults.Min_Point: result = this.mMinPoint; break;
                 case ListSequencerPvtResults.Burst_Search_Thresh: result = this.mBurstSearchThresh; break;
                 case ListSequencerPvtResults.First_Error_Point: result = this.mFirstErrorPoint; break;
                 case ListSequencerPvtResults.Detected_TSC: result = this.mDetectedTSC; break;
                 case ListSequencerPvtResults.Detected_Mod_Scheme: result = this.mDetectedModScheme; break;
                 case ListSequencerPvtResults.Estimated_Carrier_Power: result = this.mEstimatedCarrierPower; break;
                 // The float field is widened to double, so a NaN reference stays NaN.
                 case ListSequencerPvtResults.Time_Offsets_Power_Ref: result = this.mTimeOffsetsPowerRef; break;
                 case ListSequencerPvtResults.WorstUpperMargin: result = this.mWorstUpperMargin; break;
                 case ListSequencerPvtResults.WorstUpperMarginTime: result = this.mWorstUpperMarginTime; break;
                 case ListSequencerPvtResults.WorstLowerMargin: result = this.mWorstLowerMargin; break;
                 case ListSequencerPvtResults.WorstLowerMarginTime: result = this.mWorstLowerMarginTime; break;

                 case ListSequencerPvtResults.WorstUpperMarginInUseful: result = this.mWorstUpperMarginInUseful; break;
                 case ListSequencerPvtResults.WorstUpperMarginTimeInUseful: result = this.mWorstUpperMarginTimeInUseful; break;
                 case ListSequencerPvtResults.WorstLowerMarginInUseful: result = this.mWorstLowerMarginInUseful; break;
                 case ListSequencerPvtResults.WorstLowerMarginTimeInUseful: result = this.mWorstLowerMarginTimeInUseful; break;
                 case ListSequencerPvtResults.PCL: result = this.mPCL; break;
                // Throws the same ApplicationException as the formatted version for numbers
                // without a case, including Time_Offsets_Power and Time_Offsets_Power_Avg, which
                // only GetMeasurementResultArray serves.
                default:
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture,
                        "Unexpected PVTResultSelection value {0}", resultNumber));
            }

            return result;
        }

        /// <summary>
        /// Serves the two array results. Unlike the scalar getters, any other number returns null
        /// instead of throwing, so callers must check for null. The arrays returned are the stored
        /// ones, not copies.
        /// </summary>
        public override float[] GetMeasurementResultArray(int resultNumber)
        {
            float[] result = null;

            switch ((ListSequencerPvtResults)resultNumber)
            {
                // Returns whichever array mTimeOffsetsPower currently references, which after
                // CalculateAverages may belong to the selected run.
                case ListSequencerPvtResults.Time_Offsets_Power: result = this.mTimeOffsetsPower; break;
                case ListSequencerPvtResults.Time_Offsets_Power_Avg: result = this.mTimeOffsetsPowerAvg; break;
                default:
                     result = null; break;
            } 

            return result;
        }

        /// <summary>
        /// Combines per-run descriptors into this one. Every entry counts as a run, and
        /// numValidRuns rises by one each time. Average power (logarithmic), pass/fail (max hold),
        /// and the averaged offset powers and their reference (linear) accumulate through
        /// AveragingRemove.DoAverage. The other results are copied as a set from one run: either a
        /// run whose margin is below the smallest seen so far, or any run whose margin is NaN.
        /// </summary>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            int numValidRuns = 0;
            
            // Restarts the minimum search at 999. Example: margins 2.5, 1.0 and 3.0 select the
            // second run and leave mMinLimitMargin at 1.0; a margin of 999 or more is never
            // selected.
            this.mMinLimitMargin = 999;

            // The foreach casts each entry, so a list item of another descriptor type throws
            // InvalidCastException.
            foreach (PVTMeasurementDescriptor pvtDescritor in measurements)
            {
               
                // Counted before averaging, so the first run passes 1 to DoAverage.
                ++numValidRuns;

                // Averaged in place from this descriptor's current value, which is why the running
                // count is passed along.
                this.mAveragePower = AveragingRemove.DoAverage(pvtDescritor.AveragePower, this.mAveragePower, numValidRuns, AveragingMethod.Logarithmic);
                // Pass/fail goes through the max-hold method rather than being copied from the
                // selected run.
                this.mMeasOverallPassFail = AveragingRemove.DoAverage(pvtDescritor.mMeasOverallPassFail, this.mMeasOverallPassFail, numValidRuns, AveragingMethod.MaxHold);

                // A NaN margin skips the comparison entirely and goes to the else branch.
                if (Double.IsNaN(pvtDescritor.MinLimitMargin) == false)
                {
                    // Strictly less-than: when two runs have equal margins, the earlier run stays
                    // selected.
                    if (pvtDescritor.MinLimitMargin < this.mMinLimitMargin)
                    {
                        this.mMinLimitMargin = pvtDescritor.MinLimitMargin;
                        this.mSingleBurstPower = pvtDescritor.mSingleBurstPower;
                        this.mStartDataPoint = pvtDescritor.mStartDataPoint;
                        this.mStopDataPoint = pvtDescritor.mStopDataPoint;
                        this.mT0 = pvtDescritor.mT0;
                        this.mBurstWidth = pvtDescritor.mBurstWidth;
                        this.mMaxPoint = pvtDescritor.mMaxPoint;
                        this.mMinPoint = pvtDescritor.mMinPoint;
                        this.mBurstSearchThresh = pvtDescritor.mBurstSearchThresh;
                        this.mFirstErrorPoint = pvtDescritor.mFirstErrorPoint;
                        this.mEstimatedCarrierPower = pvtDescritor.mEstimatedCarrierPower;
                        this.mDetectedTSC = pvtDescritor.mDetectedTSC;
                        this.mDetectedModScheme = pvtDescritor.mDetectedModScheme;
                        // Array assignment copies the reference, so after this the two descriptors
                        // share one TimeOffsetsPower array.
                        this.mTimeOffsetsPower = pvtDescritor.mTimeOffsetsPower;
                        this.mWorstUpperMargin = pvtDescritor.mWorstUpperMargin;
                        this.mWorstUpperMarginTime = pvtDescritor.mWorstUpperMarginTime;
                        this.mWorstLowerMargin = pvtDescritor.mWorstLowerMargin;
                        this.mWorstLowerMarginTime = pvtDescritor.mWorstLowerMarginTime;

                        this.mWorstUpperMarginInUseful = pvtDescritor.mWorstUpperMarginInUseful;
                        this.mWorstUpperMarginTimeInUseful = pvtDescritor.mWorstUpperMarginTimeInUseful;
                        this.mWorstLowerMarginInUseful = pvtDescritor.mWorstLowerMarginInUseful;
                        this.mWorstLowerMarginTimeInUseful = pvtDescritor.mWorstLowerMarginTimeInUseful;
                    }
                }
                else
                {
                    // For a run without a margin, the snapshot is copied without any test and
                    // mMinLimitMargin keeps its value. A later NaN run therefore replaces an
                    // earlier selection.
                    this.mSingleBurstPower = pvtDescritor.mSingleBurstPower;
                    this.mStartDataPoint = pvtDescritor.mStartDataPoint;
                    this.mStopDataPoint = pvtDescritor.mStopDataPoint;
                    this.mT0 = pvtDescritor.mT0;
                    this.mBurstWidth = pvtDescritor.mBurstWidth;
                    this.mMaxPoint = pvtDescritor.mMaxPoint;
                    this.mMinPoint = pvtDescritor.mMinPoint;
                    this.mBurstSearchThresh = pvtDescritor.mBurstSearchThresh;
                    this.mFirstErrorPoint = pvtDescritor.mFirstErrorPoint;
                    this.mEstimatedCarrierPower = pvtDescritor.mEstimatedCarrierPower;
                    this.mDetectedTSC = pvtDescritor.mDetectedTSC;
                    this.mDetectedModScheme = pvtDescritor.mDetectedModScheme;
                    // Same reference sharing as in the branch above.
                    this.mTimeOffsetsPower = pvtDescritor.mTimeOffsetsPower;
                    this.mWorstUpperMargin = pvtDescritor.mWorstUpperMargin;
                    this.mWorstUpperMarginTime = pvtDescritor.mWorstUpperMarginTime;
                    this.mWorstLowerMargin = pvtDescritor.mWorstLowerMargin;
                    this.mWorstLowerMarginTime = pvtDescritor.mWorstLowerMarginTime;

                    this.mWorstUpperMarginInUseful = pvtDescritor.mWorstUpperMarginInUseful;
                    this.mWorstUpperMarginTimeInUseful = pvtDescritor.mWorstUpperMarginTimeInUseful;
                    this.mWorstLowerMarginInUseful = pvtDescritor.mWorstLowerMarginInUseful;
                    this.mWorstLowerMarginTimeInUseful = pvtDescritor.mWorstLowerMarginTimeInUseful;
                }

                // The offset powers are averaged element by element over all runs, whichever run
                // was selected above.
                for (int i = 0; i < 12; i++)
                {
                    // Each element is averaged as a double and narrowed back to float.
                    this.mTimeOffsetsPowerAvg[i] = (float)AveragingRemove.DoAverage(pvtDescritor.mTimeOffsetsPowerAvg[i], this.mTimeOffsetsPowerAvg[i], numValidRuns, AveragingMethod.Linear);
                }
                // The reference power gets the same linear averaging.
                this.mTimeOffsetsPowerRef = (float)AveragingRemove.DoAverage(pvtDescritor.mTimeOffsetsPowerRef, this.mTimeOffsetsPowerRef, numValidRuns, AveragingMethod.Linear);
            
            }
		}

        /// <summary>
        /// Pushes the measurement configuration into the engine before a run. Each value is looked
        /// up by its variable name and unboxed to the engine property's type, so a variable whose
        /// boxed type differs from the cast, such as an int where (double) is applied, throws
        /// InvalidCastException. The method returns true on every path that does not throw.
        /// </summary>
        protected override bool SetupMeasEngine()
        {
            bool validScriptResult = true;

            // Set properties used by measurement engine from MAC application variables list.
            PVTMeasEngine measurementEngine = this.mMeasEngine as PVTMeasEngine;

            // The engine is taken with 'as', so if mMeasEngine is not a PVTMeasEngine, the first
            // assignment here throws NullReferenceException.
            measurementEngine.DisplayMarginTime = (double)this.m_Variables["DisplayMarginTime"].Value;
            measurementEngine.NoiseFloor = (double)this.m_Variables["NoiseFloor"].Value;
            
            measurementEngine.ExtraHeadingCaptureTime = (double)this.m_Variables["ExtraHeadingCaptureTime"].Value;
            measurementEngine.ExpectedBurstSlotTime = (double)this.m_Variables["ExpectedBurstSlotTime"].Value;

            measurementEngine.BurstSync = (PvT.BurstSyncType)this.m_Variables["BurstSync"].Value;
            measurementEngine.BurstType = (GsmBurstType)this.m_Variables["BurstType"].Value;
            measurementEngine.TimeSlotStateOn = (bool)this.m_Variables["TimeSlotStateOn"].Value;
            measurementEngine.TimeSlot = (int)this.m_Variables["TimeSlot"].Value;
            measurementEngine.TimeslotLength = (GsmTimeSlotLength)this.m_Variables["TimeslotLength"].Value;


            // Mode and EDGE Evolution switches use 'GSM EPVT' prefixed names, while other groups
            // use plain or 'Advanced Gsm PVT' names; each string must match the variable list
            // exactly.
            measurementEngine.MeasMode = (GmskEdgePvT.MeasModeEnum)this.m_Variables["GSM EPVT ModeName"].Value;
            measurementEngine.IsEdgeEvo = (bool)this.m_Variables["GSM EPVT IsEdgeEvo"].Value;
            measurementEngine.IsEdgeEvoOsc = (bool)this.m_Variables["GSM EPVT IsEdgeEvoOsc"].Value;
            measurementEngine.ManualModSchemeForNormal = (GsmBurstMode)this.m_Variables["ManualModSchemeForNormal"].Value;
            measurementEngine.ManualModSchemeForHsr = (GsmBurstMode)this.m_Variables["ManualModSchemeForHsr"].Value;
            measurementEngine.ManualMethodStateOn = (bool)this.m_Variables["ManualMethodStateOn"].Value;
            measurementEngine.ManualMethod = (GsmManualMethod)this.m_Variables["ManualMethod"].Value;
            measurementEngine.TscStateAutoDet = (bool)this.m_Variables["TSCStateAutoDet"].Value;
            measurementEngine.TscFromUI = (int)this.m_Variables["TSC"].Value;
            measurementEngine.BurstSearchThreshold = (double)this.m_Variables["BurstSearchThreshold"].Value;
            measurementEngine.SlotMarginTime = (double)this.m_Variables["GSM EPVT SlotMarginTime"].Value;
            measurementEngine.LimitTestOnOff = (bool)this.m_Variables["GSM EPVT LimitTest"].Value;
            measurementEngine.TimeOffsets = (double[])this.m_Variables["Advanced Gsm PVT Time Offsets"].Value;
            measurementEngine.DecimateState = (bool)this.m_Variables["Advanced Gsm PVT Decimate State"].Value;
            measurementEngine.TOffsetsRefilter = (bool)this.m_Variables["Advanced Gsm PVT Time Offsets Filter Non Decimated Samples"].Value;
            measurementEngine.FilterShape = (PhysicsEnums.RBWType)this.m_Variables["FilterShape"].Value;
            measurementEngine.HighSampleRate = (bool)this.m_Variables["Advanced Gsm PVT High Sample Rate"].Value;
            
            // The demodulation settings that follow are copied one for one from camel-case
            // variables.
            measurementEngine.SymbolRate = (double)this.m_Variables["symbolRate"].Value;
            measurementEngine.SamplesPerSymbol = (int)this.m_Variables["samplesPerSymbol"].Value;
            measurementEngine.MultiCarrierTolerantFilterOnFlag = (bool)this.m_Variables["multiCarrierTolerantFilterOnFlag"].Value;
            measurementEngine.UseDefaultGrayCodeWords = (bool)this.m_Variables["useDefaultGrayCodeWords"].Value;
            measurementEngine.AmpmCurveFitOrder = (int)this.m_Variables["ampmCurveFitOrder"].Value;
            measurementEngine.GatedAnalysisFlag = (bool)this.m_Variables["gatedAnalysisFlag"].Value;
            measurementEngine.CodeWordLength = (int)this.m_Variables["codeWordLength"].Value;
            measurementEngine.SlotSyncMode = (int)this.m_Variables["slotSyncMode"].Value;
            measurementEngine.SpectralInversionFlag = (bool)this.m_Variables["spectralInversionFlag"].Value;
            measurementEngine.ManualTscIndex = (int)this.m_Variables["manualTscIndex"].Value;
            measurementEngine.UseClientCodeWords = (bool)this.m_Variables["useClientCodeWords"].Value;
            measurementEngine.DerivedSpecFlag = (bool)this.m_Variables["derivedSpecFlag"].Value;
            measurementEngine.SyncMode = (int)this.m_Variables["syncMode"].Value;
            measurementEngine.CompensatePolarTimeSkew = (bool)this.m_Variables["compensatePolarTimeSkew"].Value;
            measurementEngine.ManualSlotIndex = (int)this.m_Variables["manualSlotIndex"].Value;
            measurementEngine.ManualSymbolDelay = (int)this.m_Variables["manualSymbolDelay"].Value;
            measurementEngine.OnePortNAMode = (int)this.m_Variables["onePortNAMode"].Value;
            measurementEngine.TscSyncMode = (int)this.m_Variables["tscSyncMode"].Value;
            measurementEngine.MAryModemPhaseOffset = (double)this.m_Variables["mAryModemPhaseOffset"].Value;
            measurementEngine.AmamCurveFitOrder = (int)this.m_Variables["amamCurveFitOrder"].Value;
            measurementEngine.BurstThresholdInDB = (double)this.m_Variables["burstThresholdInDB"].Value;
            measurementEngine.LeastSignificantBitFirst = (bool)this.m_Variables["leastSignificantBitFirst"].Value;
            measurementEngine.IqVectorRatio = (float)this.m_Variables["iqVectorRatio"].Value;
            measurementEngine.CompensateDroop = (bool)this.m_Variables["compensateDroop"].Value;
            measurementEngine.DemodEdgeSlotFlag = (bool)this.m_Variables["demodEdgeSlotFlag"].Value;
            measurementEngine.DemodGsmNormalSlotFlag = (bool)this.m_Variables["demodGsmNormalSlotFlag"].Value;
            measurementEngine.DemodGsmAccessSlotFlag = (bool)this.m_Variables["demodGsmAccessSlotFlag"].Value;
            measurementEngine.DemodGsmSyncSlotFlag = (bool)this.m_Variables["demodGsmSyncSlotFlag"].Value;
            measurementEngine.DemodEdgeNb16QamSlotFlag = (bool)this.m_Variables["demodEdgeNb16QamSlotFlag"].Value;
            measurementEngine.DemodEdgeNb32QamSlotFlag = (bool)this.m_Variables["demodEdgeNb32QamSlotFlag"].Value;
            measurementEngine.DemodEdgeHbQpskSlotFlag = (bool)this.m_Variables["demodEdgeHbQpskSlotFlag"].Value;
            measurementEngine.DemodEdgeHb16QamSlotFlag = (bool)this.m_Variables["demodEdgeHb16QamSlotFlag"].Value;
            measurementEngine.DemodEdgeHb32QamSlotFlag = (bool)this.m_Variables["demodEdgeHb32QamSlotFlag"].Value;           
            measurementEngine.DemodOscDLSlotFlag = (bool)this.m_Variables["demodOscDLSlotFlag"].Value;
            measurementEngine.HighSymbolRateModeFlag = (bool)this.m_Variables["highSymbolRateModeFlag"].Value;
            measurementEngine.EnableEvoFeatures = (bool)this.m_Variables["enableEvoFeatures"].Value;
            measurementEngine.CalculateAllGsmT0Flag = true; // This is always TRUE
            // Estimated carrier power mode sets two engine flags opposite to each other: on gives
            // FastT0ModeFlag false and CalculateAllEcpFlag true, and off gives the reverse.
            bool TempEstimatedCarrierPwrMode = (bool)m_Variables["GSM EPVT IsEstimatedCarrierPwrMode"].Value;
            measurementEngine.IsEstimatedCarrierPwrMode = TempEstimatedCarrierPwrMode;

            if (TempEstimatedCarrierPwrMode == true)
            {
                measurementEngine.FastT0ModeFlag = false;
                measurementEngine.CalculateAllEcpFlag = true;
            }
            else
            {
                measurementEngine.FastT0ModeFlag = true;
                measurementEngine.CalculateAllEcpFlag = false;
            }
            
            // Fixed values that are not taken from the variable list.
            measurementEngine.FlexibleInputLengthFlag = true;
            float[] tail = new float[1]; // Set whatever tail symbol by default - the DSP stage will do this
            measurementEngine.TailSymbolV = tail;
                // High symbol rate filter, non-TSC sync format and the selective sync choices for
                // each slot type follow, again read by name.
                measurementEngine.HsrPulseShapeFilter = (int)m_Variables["highSymbolRateFilterType"].Value;
                measurementEngine.AutoModFmt_NonTscSync = (bool)m_Variables["autoModFmt_NonTscSync"].Value;
                measurementEngine.BurstFormatForNonTsc = (int)m_Variables["burstFormatForNonTsc"].Value;
                measurementEngine.SelectiveSyncForTscSyncFlag = (bool)m_Variables["SelectiveSyncForTscSyncFlag"].Value;
                measurementEngine.SSyncTsc_selectNb8PskSlotFlag = (bool)m_Variables["SSyncTsc_selectNb8PskSlotFlag"].Value;
                measurementEngine.SSyncTsc_selectNb16QamSlotFlag = (bool)m_Variables["SSyncTsc_selectNb16QamSlotFlag"].Value;
                measurementEngine.SSyncTsc_selectNb32QamSlotFlag = (bool)m_Variables["SSyncTsc_selectNb32QamSlotFlag"].Value;
                measurementEngine.SSyncTsc_selectHbQpskSlotFlag = (bool)m_Variables["SSyncTsc_selectHbQpskSlotFlag"].Value;
                measurementEngine.SSyncTsc_selectHb16QamSlotFlag = (bool)m_Variables["SSyncTsc_selectHb16QamSlotFlag"].Value;
                measurementEngine.SSyncTsc_selectHb32QamSlotFlag = (bool)m_Variables["SSyncTsc_selectHb32QamSlotFlag"].Value;
                measurementEngine.SSyncTsc_selectNbGmskSlotFlag = (bool)m_Variables["SSyncTsc_selectNbGmskSlotFlag"].Value;
                measurementEngine.SSyncTsc_selectAccessGmskSlotFlag = (bool)m_Variables["SSyncTsc_selectAccessGmskSlotFlag"].Value;
                measurementEngine.SSyncTsc_selectSyncGmskSlotFlag = (bool)m_Variables["SSyncTsc_selectSyncGmskSlotFlag"].Value;
                measurementEngine.SSyncTsc_selectNbOscDLSlotFlag = (bool)m_Variables["SSyncTsc_selectNbOscDLSlotFlag"].Value;
                measurementEngine.SelectiveSyncForNonTscSyncFlag = (bool)m_Variables["SelectiveSyncForNonTscSyncFlag"].Value;
                measurementEngine.SSyncNonTsc_selectNsrGmskFlag = (bool)m_Variables["SSyncNonTsc_selectNsrGmskFlag"].Value;
                measurementEngine.SSyncNonTsc_selectNsr8PskFlag = (bool)m_Variables["SSyncNonTsc_selectNsr8PskFlag"].Value;
                measurementEngine.SSyncNonTsc_selectNsr16QamFlag = (bool)m_Variables["SSyncNonTsc_selectNsr16QamFlag"].Value;
                measurementEngine.SSyncNonTsc_selectNsr32QamFlag = (bool)m_Variables["SSyncNonTsc_selectNsr32QamFlag"].Value;
                measurementEngine.SSyncNonTsc_selectNsrOscDlFlag = (bool)m_Variables["SSyncNonTsc_selectNsrOscDlFlag"].Value;
                measurementEngine.SSyncNonTsc_selectHsrQpskFlag = (bool)m_Variables["SSyncNonTsc_selectHsrQpskFlag"].Value;
                measurementEngine.SSyncNonTsc_selectHsr16QamFlag = (bool)m_Variables["SSyncNonTsc_selectHsr16QamFlag"].Value;
                measurementEngine.SSyncNonTsc_selectHsr32QamFlag = (bool)m_Variables["SSyncNonTsc_selectHsr32QamFlag"].Value;
                measurementEngine.FreqEstMethodInTscSyncBlock = (int)m_Variables["freqEstMethodInTscSyncBlock"].Value;

                // Limit mask settings. The lower and upper masks each come as absolute amplitude,
                // relative amplitude and time point lists plus a point count; the counts and list
                // lengths are not cross-checked here.
                measurementEngine.LimitMaskType = (LimitMaskType)this.m_Variables["GSM EPVT LimitMaskType"].Value;
                
                // Device, band and frequency come from the descriptor itself rather than from the
                // variable list.
                measurementEngine.GsmAppRadioDevice = this.RadioDevice;
                measurementEngine.GsmAppRadioBand = this.mBand;
                measurementEngine.Frequency = this.mFrequency;
                measurementEngine.LowerMaskAbsAmpList = (double[])this.m_Variables["GSM EPVT LowerMaskAbsAmpList"].Value;
                measurementEngine.LowerMaskRelAmpList = (double[])this.m_Variables["GSM EPVT LowerMaskRelAmpList"].Value;
                measurementEngine.LowerMaskTimePointsList = (double[])this.m_Variables["GSM EPVT LowerMaskTimePointsList"].Value;
                measurementEngine.LowerMaskPoints = (int)this.m_Variables["GSM EPVT LowerMaskPoints"].Value;

                measurementEngine.UpperMaskAbsAmpList = (double[])this.m_Variables["GSM EPVT UpperMaskAbsAmpList"].Value;
                measurementEngine.UpperMaskRelAmpList = (double[])this.m_Variables["GSM EPVT UpperMaskRelAmpList"].Value;
                measurementEngine.UpperMaskTimePointsList = (double[])this.m_Variables["GSM EPVT UpperMaskTimePointsList"].Value;
                measurementEngine.UpperMaskPoints = (int)this.m_Variables["GSM EPVT UpperMaskPoints"].Value;
                // Mask reference settings: type, auto flag, explicit power and offset. The auto
                // flag's variable name joins its parts with an underscore, 'GSM
                // EPVT_MaskRefPowerAuto', unlike its neighbours.
                measurementEngine.MaskRefPowerType = (GsmMaskRefPowerType)this.m_Variables["GSM EPVT MaskRefPowerType"].Value;
                measurementEngine.MaskRefPowerAuto = (bool)this.m_Variables["GSM EPVT_MaskRefPowerAuto"].Value;
                measurementEngine.MaskRefPower = (double)this.m_Variables["GSM EPVT MaskRefPower"].Value;
                measurementEngine.MaskRefOffset = (double)this.m_Variables["GSM EPVT MaskRefOffset"].Value;

                measurementEngine.ModScheme = (GsmModSchemeType)this.m_Variables["GSM EPVT ModScheme"].Value;
                measurementEngine.ModSchemeAuto = (bool)this.m_Variables["GSM EPVT ModSchemeAuto"].Value;
                measurementEngine.ModSchemeHsrAuto = (bool)this.m_Variables["GSM EPVT ModSchemeHsrAuto"].Value;

                measurementEngine.PwrCtrlLvlStateAutorange = (bool)this.m_Variables["GSM EPVT PwrCtrlLvlStateAutorange"].Value;

            // Always true when reached.
            return validScriptResult;
        }
 
        /// <summary>
        /// Leaves all stored results unchanged for any AcqAmpCorr value.
        /// </summary>
        public override void CalculateAmplitudeCorrectedResults(double AcqAmpCorr)
        {
            // No applicable amplitude dependent results to recalculate.
        }

		#region Analyzer and measurement methods

        /// <summary>
        /// Reports acquisition needs from the engine's HighSampleRate flag, which SetupMeasEngine
        /// sets from a variable, so call it after setup if the values should reflect the current
        /// variable.
        /// </summary>
        public override void Prepare(ListSequencerRadioStandard radioStandard, out double minRequiredSampleInterval,
            out double minRequiredIFBW, out double maxRequiredIFBWNoise)
        {
            PVTMeasEngine measurementEngine = this.mMeasEngine as PVTMeasEngine;
            if (!measurementEngine.HighSampleRate)
            {
                // Normal rate: an interval of 1/637500 s, about 1.569 µs (637.5 kHz sampling),
                // with 510 kHz IF bandwidth.
                minRequiredSampleInterval = 1 / 637500.0;
                minRequiredIFBW = 510e3;
            }
            else
            {
                // High rate: a 200 ns interval, that is 5 MHz sampling, with 4 MHz IF bandwidth.
                minRequiredSampleInterval = 200.0e-9;
                minRequiredIFBW = 4.0e6; 
            }
           // The noise bandwidth limit equals the chosen IF bandwidth in both cases, 510e3 or
           // 4.0e6.
           maxRequiredIFBWNoise = minRequiredIFBW;
        }
        #endregion
	}
}
