/*
 * Holds the results of one EDGE EVM measurement for a list sequencer. It sets up an
 * EdgeErrVecMagMeasEngine from named variables, copies the engine's results back after a run,
 * merges several runs into averages and maxima, checks limits, and answers result queries by
 * number. The constructor creates the engine and clears every result. SetupMeasEngine writes
 * settings into that engine, and CollectResultsFromMeasEngine reads its output into the same
 * fields that CalculateAverages, CalculatePassFailTestResults and both getters share. Pass/fail
 * fields are -1 until tested, then 0 for pass and 1 for fail. Measured fields are NaN until they
 * are filled.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Agilent.SA.Physics;
using Agilent.SA.Types;
using Agilent.SA.Physics.Interfaces;

using Agilent.SA.MAC.Sequencer.MeasurementEngines;

using Agilent.TMFrameworkInternal;


namespace Agilent.SA.MAC
{
  /// <summary>
  /// Concrete type for edge EVM measurement descriptor.
  /// </summary>
  public class EdgeErrVecMagMeasurementDescriptor : MeasurementDescriptorNotThreadSafe
  {
    #region SymbolRate
    /// <summary>
    /// Default symbol rate.
    /// </summary>
    public const double DEFAULT_SYMBOL_RATE = 270833.3333;
    #endregion

    #region Measurement Results Public & Private Members

    /// <summary>
    /// Center frequency (Hz)
    /// </summary>
    double mFrequency;

    #region Pass/Fail members

    /// <summary>
    /// Pass/fail flags: -1 means not tested, 0 means pass and 1 means fail.
    /// CalculatePassFailTestResults writes them, and GetFormattedMeasurementResult turns them into
    /// text.
    /// </summary>
    double mPassFailEvmRms;
    double mPassFailEvmPeak;
    double mPassFailNinetyFifthPercentileEvm;
    /// <summary>
    /// Set by comparing IQ offset against a limit chosen only by the normal or extreme test
    /// condition.
    /// </summary>
    double mPassFailIQOffset;
    /// <summary>
    /// Set by comparing the absolute frequency error against a limit scaled by mFrequency in MHz.
    /// </summary>
    double mPassFailFreqError;
    #endregion

    #region Results
    /// <summary>
    /// Measured values. Each one is NaN until CollectResultsFromMeasEngine or CalculateAverages
    /// fills it.
    /// </summary>
    double mNinetyFifthPercentileEVM;
    double mRmsEVM;
    /// <summary>
    /// The ...Max fields hold max-hold values across runs. After a single collected run, each
    /// equals its matching current value.
    /// </summary>
    double mRmsEVMMax;
    double mPeakEVM;
    double mPeakEVMMax;
    /// <summary>
    /// Symbol index of the peak EVM, taken from whichever run set or matched the current peak
    /// maximum.
    /// </summary>
    double mPeakEVMSymbolPosition;
    double mRmsMagError;
    double mRmsMagErrorMax;
    double mPhaseError;
    double mPhaseErrorMax;
    double mFrequencyError;
    double mFreqErrorMax;
    double mIQOffset;
    /// <summary>
    /// Filled from the engine's PeakPhaseErrorAbs.
    /// </summary>
    double mPeakPhaseError;
    double mPeakPhaseErrorMax;
    double mAmpDroop;
    /// <summary>
    /// Trigger-to-T0 offset in seconds. Before averaging, CalculateAverages folds each run's value
    /// into plus or minus half the acquisition duration.
    /// </summary>
    double mT0Offset;
    /// <summary>
    /// Filled from the engine's AmpmTimeOffset and exposed as AmpmTimeSkewInSecs.
    /// </summary>
    double mAmpmTimeSkewSec;
    double mDetectedTSC;
    /// <summary>
    /// Numeric code for the detected modulation. Only the string form below steers limit selection.
    /// </summary>
    double mDetectedModScheme;
    /// <summary>
    /// Only reachable through GetMeasurementResult, because GetFormattedMeasurementResult has no
    /// case for it.
    /// </summary>
    double mIQImbalance;
    /// <summary>
    /// The engine's text name for the detected modulation. CalculatePassFailTestResults matches it
    /// against fixed names such as "NB 8PSK" to pick the RMS EVM limit. DoClearMeasurementResults
    /// does not reset it, so it keeps the last collected name.
    /// </summary>
    string mDetectedModSchemeString;
        #endregion

    #endregion

    /// <summary>
    /// Construct a measurement descriptor.
    /// </summary>
    /// <param name="analysisStep"></param>
    /// <param name="macVariables"></param>
    /// <param name="frequency">The signal center frequency (Hz).</param>
    public EdgeErrVecMagMeasurementDescriptor(IAnalysisStepCompletion analysisStep, IVariables macVariables, double frequency)
      : base(ListSequencerMeasBitMap.EDGEEVM_MEAS, analysisStep, macVariables, MeasRadioDeviceSupported.BOTH)
    {
      // Runs after the base constructor, so mMeasurementName holds whatever the base set.
      // SetupMeasEngine and CollectResultsFromMeasEngine later cast this engine back to
      // EdgeErrVecMagMeasEngine.
      mMeasEngine = EdgeErrVecMagMeasEngine.CreateInstance(mMeasurementName);

      // Used only by the frequency-error limit, which multiplies a limit by this value in MHz.
      mFrequency = frequency;

      // Without this call the double fields would start at 0. The formatted getter would then show
      // "Pass" for every pass/fail flag and report zero readings as real values.
      DoClearMeasurementResults();
    }
    #region Public Properties

    /// <summary>
    /// Gets or sets detected modulation scheme.
    /// </summary>
    public string DetectedModSchemeString
    {
      // Read by CalculatePassFailTestResults when automatic modulation detection chooses the RMS
      // EVM limit.
      get { return mDetectedModSchemeString; }
      set { mDetectedModSchemeString = value; }
    }

    #region Pass/Fail Limit Test Public Properties
        /// <summary>
    /// EVMRMSPassFail property
    /// </summary>
    [StepPropertyType(StepPropertyType.Result)]
    [ResultAveragingMethod(AveragingMethod.NotApplicable)]
    public double PassFailEvmRms
    {
      get { return mPassFailEvmRms; }
      set { mPassFailEvmRms = value; }
    }

        /// <summary>
    /// EVMPeakPassFail property
    /// </summary>
    [StepPropertyType(StepPropertyType.Result)]
    [ResultAveragingMethod(AveragingMethod.NotApplicable)]
    public double PassFailEvmPeak
    {
      get { return mPassFailEvmPeak; }
      set { mPassFailEvmPeak = value; }
    }

    /// <summary>
    /// Return the pass/fail result.
    /// </summary>
    [StepPropertyType(StepPropertyType.Result)]
    [ResultAveragingMethod(AveragingMethod.NotApplicable)]
    public double PassFailNinetyFifthPercentileEvm
    {
      get { return mPassFailNinetyFifthPercentileEvm; }
      set { mPassFailNinetyFifthPercentileEvm = value; }
    }

    /// <summary>
    /// Return the pass/fail result.
    /// </summary>
    [StepPropertyType(StepPropertyType.Result)]
    [ResultAveragingMethod(AveragingMethod.NotApplicable)]
    public double PassFailIQOffset
    {
      get { return mPassFailIQOffset; }
      set { mPassFailIQOffset = value; }
    }

    /// <summary>
    /// Return the pass/fail result.
    /// </summary>
    [StepPropertyType(StepPropertyType.Result)]
    [ResultAveragingMethod(AveragingMethod.NotApplicable)]
    public double PassFailFreqError
    {
      get { return mPassFailFreqError; }
      set { mPassFailFreqError = value; }
    }
 
        #endregion

    #region Measurement Public Properties

    /// <summary>
    /// 95% Percentile EVM
    /// </summary>
    [StepPropertyType(StepPropertyType.Result)]
    [ResultAveragingMethod(AveragingMethod.Linear)]
    public double NinetyFifthPercentileEVM
    {
      // CalculateAverages combines this linearly across runs.
      get { return mNinetyFifthPercentileEVM; }
      set { mNinetyFifthPercentileEVM = value; }
    }

    /// <summary>
    /// RMS EVM
    /// </summary>
    [StepPropertyType(StepPropertyType.Result)]
    [ResultAveragingMethod(AveragingMethod.Linear)]
    public double RmsEVM
    {
      get { return mRmsEVM; }
      set { mRmsEVM = value; }
    }

    /// <summary>
    /// Peak EVM
    /// </summary>
    [StepPropertyType(StepPropertyType.Result)]
    [ResultAveragingMethod(AveragingMethod.Linear)]
    public double PeakEVM
    {
      get { return mPeakEVM; }
      set { mPeakEVM = value; }
    }

    /// <summary>
    /// Peak EVM Symbol Position
    /// </summary>
    [StepPropertyType(StepPropertyType.Result)]
    [ResultAveragingMethod(AveragingMethod.Linear)]
    public double PeakEVMSymbolPosition
    {
      // CalculateAverages does not average this. It follows the run that set or matched the peak
      // EVM maximum.
      get { return mPeakEVMSymbolPosition; }
      set { mPeakEVMSymbolPosition = value; }
    }

    /// <summary> 
    /// RMSMagError
    /// </summary>
    [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double RmsMagError
    {
      get { return mRmsMagError; }
      set { mRmsMagError = value; }
    }

    /// <summary>
    /// PhaseError property
    /// </summary>
    [StepPropertyType(StepPropertyType.Result)]
    [ResultAveragingMethod(AveragingMethod.Linear)]
    public double PhaseError
    {
      get { return mPhaseError; }
      set { mPhaseError = value; }
    }

    /// <summary>
    /// PeakPhaseError property
    /// </summary>
    public double PeakPhaseError
    {
        // CalculateAverages averages this linearly and keeps an absolute max hold separately in
        // mPeakPhaseErrorMax.
        get { return mPeakPhaseError; }
        set { mPeakPhaseError = value; }
    }


    /// <summary>
    /// FrequencyError property
    /// </summary>
    [StepPropertyType(StepPropertyType.Result)]
    [ResultAveragingMethod(AveragingMethod.Linear)]
    public double FrequencyError
    {
      get { return mFrequencyError; }
      set { mFrequencyError = value; }
    }

    /// <summary>
    /// FreqErrorMax property
    /// </summary>
    [StepPropertyType(StepPropertyType.Result)]
    [ResultAveragingMethod(AveragingMethod.MaxHold)]
    public double FreqErrorMax
    {
      // In CalculateAverages this field is updated with AbsMaxHold from each run's FrequencyError.
      get { return mFreqErrorMax; }
      set { mFreqErrorMax = value; }
    }

    /// <summary>
    /// IQOffset property
    /// </summary>
    [StepPropertyType(StepPropertyType.Result)]
    [ResultAveragingMethod(AveragingMethod.Linear)]
    public double IQOffset
    {
      // Combined with the Logarithmic method in CalculateAverages, and shown in dB by the
      // formatted getter.
      get { return mIQOffset; }
      set { mIQOffset = value; }
    }
    
    /// <summary>
    /// AmpDroop property
    /// </summary>
    [StepPropertyType(StepPropertyType.Result)]
    [ResultAveragingMethod(AveragingMethod.Linear)]
    public double AmpDroop
    {
      // Like IQOffset, combined logarithmically across runs and shown in dB.
      get { return mAmpDroop; }
      set { mAmpDroop = value; }
    }

    /// <summary>
    /// T0Offset property
    /// </summary>
    [StepPropertyType(StepPropertyType.Result)]
    [ResultAveragingMethod(AveragingMethod.Linear)]
    public double T0Offset
    {
      get { return mT0Offset; }
      set { mT0Offset = value; }
    }

    /// <summary>
    /// AmpmTimeSkewSec property
    /// </summary>
    [StepPropertyType(StepPropertyType.Result)]
    [ResultAveragingMethod(AveragingMethod.Linear)]
    public double AmpmTimeSkewInSecs
    {
      // Backed by mAmpmTimeSkewSec, which the engine fills from its AmpmTimeOffset.
      get { return mAmpmTimeSkewSec; }
      set { mAmpmTimeSkewSec = value; }
    }

    /// <summary>
    /// DetectedTSC property
    /// </summary>
    [StepPropertyType(StepPropertyType.Result)]
    [ResultAveragingMethod(AveragingMethod.NotApplicable)]
    public double DetectedTSC
    {
      // Averaging uses LastValue here, so the value comes from a single run rather than a mean.
      get { return mDetectedTSC; }
      set { mDetectedTSC = value; }
    }

    /// <summary>
    /// DetectedModScheme property
    /// </summary>
    [StepPropertyType(StepPropertyType.Result)]
    [ResultAveragingMethod(AveragingMethod.NotApplicable)]
    public double DetectedModScheme
    {
      get { return mDetectedModScheme; }
      set { mDetectedModScheme = value; }
    }
    #endregion

    #endregion
    #region Action Methods

    /// <summary>
    /// Clear all the results, such that they represent invalid measurements..
    /// </summary>
    void DoClearMeasurementResults()
    {
      // pass/fail
      mMeasOverallPassFail = -1.0;
      // Each flag is reset to -1, meaning untested. mMeasOverallPassFail above is the base class
      // field for the overall result.
      mPassFailEvmRms = -1.0;
      mPassFailEvmPeak = -1.0;
      mPassFailNinetyFifthPercentileEvm = -1.0;
      mPassFailIQOffset = -1.0;
      mPassFailFreqError = -1.0;

      // measurements
      mNinetyFifthPercentileEVM = double.NaN;
      // NaN marks each value as not measured. The numeric getter returns NaN, and the formatted
      // getter shows dashes for every value it checks with NotAvailable.
      mRmsEVM = double.NaN;
      mRmsEVMMax = double.NaN;
      mPeakEVM = double.NaN;
      mPeakEVMMax = double.NaN;
      mPeakEVMSymbolPosition = double.NaN;
      mRmsMagError = double.NaN;
      mRmsMagErrorMax = double.NaN;
      mPhaseError = double.NaN;
      mPeakPhaseError = double.NaN;
      mPhaseErrorMax = double.NaN;
      mPeakPhaseErrorMax = double.NaN;
      mFrequencyError = double.NaN;
      mFreqErrorMax = double.NaN;
      mIQOffset = double.NaN;
      mAmpDroop = double.NaN;
      mT0Offset = double.NaN;
      mAmpmTimeSkewSec = double.NaN;
      mDetectedTSC = double.NaN;
      mDetectedModScheme = double.NaN;
      mIQImbalance = double.NaN;
    }

    /// <summary>
    /// This is called to collect the results from our measurement engine.
    /// </summary>
    protected override void CollectResultsFromMeasEngine()
    {
      // First, get the measurement results from our engine.
      EdgeErrVecMagMeasEngine meas = (EdgeErrVecMagMeasEngine)mMeasEngine;
      // The OR keeps bits already in mMeasurementIntegrity and adds the engine's bits, so earlier
      // integrity flags are not lost.
      mMeasurementIntegrity |= meas.Integrity;

      // Check for sync fail, since it's really fatal
      if (meas.SyncFailDetected)
      {
        // On sync failure every result returns to its sentinel, so no partial engine values reach
        // averaging or the limit checks.
        DoClearMeasurementResults();
        // Added after the clear, which leaves integrity untouched, so callers can still see why
        // the results are empty.
        mMeasurementIntegrity |= IntegrityResult.MEAS_SYNC_ERROR;
        return;
      }

      // Extract the measurement results
      mNinetyFifthPercentileEVM = meas.NinetyFifthPercentileEVM;
      // Each field is a straight copy of the engine's value for this one run.
      mRmsEVM = meas.RmsEVM;
      mPeakEVM = meas.PeakEVM;
      mPeakEVMSymbolPosition = meas.PeakEVMSymbolPosition;
      mRmsMagError = meas.RmsMagError;
      mPhaseError = meas.PhaseError;
      mPeakPhaseError = meas.PeakPhaseErrorAbs;
      mFrequencyError = meas.FrequencyError;
      mIQOffset = meas.IQOffset;
      mAmpDroop = meas.AmpDroop;
      mT0Offset = meas.T0Offset;
      mAmpmTimeSkewSec = meas.AmpmTimeOffset;
      mDetectedTSC = meas.DetectedTSC;
      mDetectedModScheme = meas.DetectedModScheme;
      mDetectedModSchemeString = meas.DetectedModSchemeString;

      // we use the same values for this
      mRmsEVMMax = meas.RmsEVM;
      // A descriptor holding one run therefore reports the same number for average and max.
      // CalculateAverages rebuilds the max fields from each descriptor's current values anyway.
      mPeakEVMMax = meas.PeakEVM;
      mRmsMagErrorMax = meas.RmsMagError;
      mPhaseErrorMax = meas.PhaseError;
      mPeakPhaseErrorMax = meas.PeakPhaseErrorAbs;
      mFreqErrorMax = meas.FrequencyError;
      // IQ imbalance has no separate max field, so it is copied once here.
      mIQImbalance = meas.IQImbalance;
    }


    /// <summary>
    /// clear the measured results
    /// </summary>
    internal override void ClearMeasurementResults()
    {
      DoClearMeasurementResults();
    }


    /// <summary>
    /// Get the measured result, in a form suitable for presentation. If not valid
    /// data is available, then "---" will be returned.
    /// </summary>
    /// <param name="resultNumber"> An application-specific integer that the measurement was advertising
    /// as measurement extension in the metadata in it's constructor.</param>
    /// <returns> The value for this result. Check the "Integrity" register if
    /// results are not valid.</returns>
    public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
    {
      // Every case either assigns result or throws, so null is never returned.
      string result = null;

      // Return data does not have worry about averaging.  The bridge handles that for us (mostly),
      // we just return the current value for whatever result we are querying for.
      System.IFormatProvider provider = EngineeringFormatter.Default;

      // The int is cast to ListSequencerEdgeEvmResults. A number with no case here falls to
      // default and throws.
      switch ((ListSequencerEdgeEvmResults)resultNumber)
      {
        case ListSequencerEdgeEvmResults.Overall_PassFail:
          result = mMeasOverallPassFail == -1 ? "---" : (0 == mMeasOverallPassFail) ? "Pass" : "Fail";
          break;
        case ListSequencerEdgeEvmResults.RmsEvm_PassFail:
          result = mPassFailEvmRms == -1 ? "---" : (0 == mPassFailEvmRms) ? "Pass" : "Fail";
          break;
        case ListSequencerEdgeEvmResults.PeakEvm_PassFail:
          result = mPassFailEvmPeak == -1 ? "---" : (0 == mPassFailEvmPeak) ? "Pass" : "Fail";
          break;
        case ListSequencerEdgeEvmResults.NinetyFivePercentileEVM_PassFail:
          result = mPassFailNinetyFifthPercentileEvm == -1 ? "---" : (0 == mPassFailNinetyFifthPercentileEvm) ? "Pass" : "Fail";
          break;
        case ListSequencerEdgeEvmResults.IQOriginOffset_PassFail:
          result = mPassFailIQOffset == -1 ? "---" : (0 == mPassFailIQOffset) ? "Pass" : "Fail";
          break;
        case ListSequencerEdgeEvmResults.FrequencyError_PassFail:
          result = mPassFailFreqError == -1 ? "---" : (0 == mPassFailFreqError) ? "Pass" : "Fail";
          break;
        case ListSequencerEdgeEvmResults.NinetyFivePercentileEVM:
          // Measured values are printed in the "A4" engineering format through
          // EngineeringFormatter.Default with a fixed unit suffix. When NotAvailable reports no
          // value, the dashes keep the same unit.
          result = NotAvailable(mNinetyFifthPercentileEVM) ? "--- %" : string.Format(provider, "{0:A4}%", mNinetyFifthPercentileEVM);
          break;
        case ListSequencerEdgeEvmResults.RmsEvm_Average:
          result = NotAvailable(mRmsEVM) ? "--- %" : string.Format(provider, "{0:A4}%", mRmsEVM);
          break;
        case ListSequencerEdgeEvmResults.Rms_Evm_Max:
          result = NotAvailable(mRmsEVMMax) ? "--- %" : string.Format(provider, "{0:A4}%", mRmsEVMMax);
          break;
        case ListSequencerEdgeEvmResults.PeakEvm_Average:
          result = NotAvailable(mPeakEVM) ? "--- %" : string.Format(provider, "{0:A4}%", mPeakEVM);
          break;
        case ListSequencerEdgeEvmResults.PeakEvm_Max:
          result = NotAvailable(mPeakEVMMax) ? "--- %" : string.Format(provider, "{0:A4}%", mPeakEVMMax);
          break;
        case ListSequencerEdgeEvmResults.PeakEvm_SymbolPos:
          // Symbol position has no unit, so its missing-value text is bare dashes.
          result = NotAvailable(mPeakEVMSymbolPosition) ? "---" : string.Format(provider, "{0:A4}", mPeakEVMSymbolPosition);
          break;
        case ListSequencerEdgeEvmResults.MagError_Average:
          result = NotAvailable(mRmsMagError) ? "--- %" : string.Format(provider, "{0:A4}%", mRmsMagError);
          break;
        case ListSequencerEdgeEvmResults.MagError_Max:
          result = NotAvailable(mRmsMagErrorMax) ? "--- %" : string.Format(provider, "{0:A4}%", mRmsMagErrorMax);
          break;
        case ListSequencerEdgeEvmResults.PhaseError_Average:
          // Phase errors carry a degree sign, both for values and for dashes.
          result = NotAvailable(mPhaseError) ? "--- °" : string.Format(provider, "{0:A4}°", mPhaseError);
          break;
        case ListSequencerEdgeEvmResults.PhaseError_Max:
          result = NotAvailable(mPhaseErrorMax) ? "--- °" : string.Format(provider, "{0:A4}°", mPhaseErrorMax);
          break;
        case ListSequencerEdgeEvmResults.FreqError_Average:
          result = NotAvailable(mFrequencyError) ? "--- Hz" : string.Format(provider, "{0:A4}Hz", mFrequencyError);
          break;
        case ListSequencerEdgeEvmResults.FreqError_Max:
          result = NotAvailable(mFreqErrorMax) ? "--- Hz" : string.Format(provider, "{0:A4}Hz", mFreqErrorMax);
          break;
        case ListSequencerEdgeEvmResults.IQOriginOffset:
          // IQ offset and amplitude droop are shown in dB, matching their logarithmic averaging.
          result = NotAvailable(mIQOffset) ? "--- dB" : string.Format(provider, "{0:A4}dB", mIQOffset);
          break;
        case ListSequencerEdgeEvmResults.AmplitudeDroopError:
          result = NotAvailable(mAmpDroop) ? "--- dB" : string.Format(provider, "{0:A4}dB", mAmpDroop);
          break;

        // Time based results
        // If these values are ever expected to change in the results 
        // display, this should use EngineeringFormatTime.DoFormat
        case ListSequencerEdgeEvmResults.TriggerToT0:
          // The offset is shown as stored, which after CalculateAverages is the folded and
          // averaged value.
          result = NotAvailable(mT0Offset) ? "--- s" : string.Format(provider, "{0:A4}s", mT0Offset);
          break;
        case ListSequencerEdgeEvmResults.TimingOffset:
          result = NotAvailable(mAmpmTimeSkewSec) ? "--- s" : string.Format(provider, "{0:A4}s", mAmpmTimeSkewSec);
          break;
        case ListSequencerEdgeEvmResults.DetectedTsc:
          // Detected TSC and modulation skip the NotAvailable check and use "A5", so a NaN here
          // goes straight to the formatter.
          result = string.Format(provider, "{0:A5}", mDetectedTSC);
          break;
        case ListSequencerEdgeEvmResults.DetectedModScheme:
          result = string.Format(provider, "{0:A5}", mDetectedModScheme);
          break;
        default:
          // The message uses the invariant culture, so the number reads the same on every locale.
          throw new ApplicationException(
          string.Format(CultureInfo.InvariantCulture, "Unexpected EDGEEVMResultSelection value {0}", resultNumber));
      }

      return result;
    }


    /// <summary>
    /// Get a numeric measurement result.
    /// </summary>
    /// <param name="resultNumber">Result number, as advertised in the metadata</param>
    /// <returns>The requested value, or NaN if not available</returns>
    public override double GetMeasurementResult(int resultNumber, object extension = null)
    {
      // Starts at NaN, but every case assigns a field or throws, so the returned value always
      // comes from a field.
      double result = double.NaN;

      // Returns the raw stored numbers with no formatting, including the -1/0/1 pass/fail codes
      // and NaN for unmeasured values.
      switch ((ListSequencerEdgeEvmResults)resultNumber)
      {
        case ListSequencerEdgeEvmResults.Overall_PassFail:
          result = mMeasOverallPassFail;
          break;
        case ListSequencerEdgeEvmResults.RmsEvm_PassFail:
          result = mPassFailEvmRms;
          break;
        case ListSequencerEdgeEvmResults.PeakEvm_PassFail:
          result = mPassFailEvmPeak;
          break;
        case ListSequencerEdgeEvmResults.NinetyFivePercentileEVM_PassFail:
          result = mPassFailNinetyFifthPercentileEvm;
          break;
        case ListSequencerEdgeEvmResults.IQOriginOffset_PassFail:
          result = mPassFailIQOffset;
          break;
        case ListSequencerEdgeEvmResults.FrequencyError_PassFail:
          result = mPassFailFreqError;
          break;
        case ListSequencerEdgeEvmResults.NinetyFivePercentileEVM:
          result = mNinetyFifthPercentileEVM;
          break;
        case ListSequencerEdgeEvmResults.RmsEvm_Average:
          result = mRmsEVM;
          break;
        case ListSequencerEdgeEvmResults.Rms_Evm_Max:
          result = mRmsEVMMax;
          break;
        case ListSequencerEdgeEvmResults.PeakEvm_Average:
          result = mPeakEVM;
          break;
        case ListSequencerEdgeEvmResults.PeakEvm_Max:
          result = mPeakEVMMax;
          break;
        case ListSequencerEdgeEvmResults.PeakEvm_SymbolPos:
          result = mPeakEVMSymbolPosition;
          break;
        case ListSequencerEdgeEvmResults.MagError_Average:
          result = mRmsMagError;
          break;
        case ListSequencerEdgeEvmResults.MagError_Max:
          result = mRmsMagErrorMax;
          break;
        case ListSequencerEdgeEvmResults.PhaseError_Average:
          result = mPhaseError;
          break;
        case ListSequencerEdgeEvmResults.PhaseError_Max:
          result = mPhaseErrorMax;
          break;
        case ListSequencerEdgeEvmResults.FreqError_Average:
          result = mFrequencyError;
          break;
        case ListSequencerEdgeEvmResults.FreqError_Max:
          result = mFreqErrorMax;
          break;
        case ListSequencerEdgeEvmResults.IQOriginOffset:
          result = mIQOffset;
          break;
        case ListSequencerEdgeEvmResults.AmplitudeDroopError:
          result = mAmpDroop;
          break;
        case ListSequencerEdgeEvmResults.TriggerToT0:
          result = mT0Offset;
          break;
        case ListSequencerEdgeEvmResults.TimingOffset:
          result = mAmpmTimeSkewSec;
          break;
        case ListSequencerEdgeEvmResults.DetectedTsc:
          result = mDetectedTSC;
          break;
        case ListSequencerEdgeEvmResults.DetectedModScheme:
          result = mDetectedModScheme;
          break;
        // Peak phase error, its max and IQ imbalance are answered only here. The formatted getter
        // has no case for them and would throw.
        case ListSequencerEdgeEvmResults.PeakPhaseError_Average:
          result = mPeakPhaseError;
          break;
        case ListSequencerEdgeEvmResults.PeakPhaseError_Max:
          result = mPeakPhaseErrorMax;
          break;
        case ListSequencerEdgeEvmResults.IQImbalance:
          result = mIQImbalance;
          break;
        // Same exception and invariant-culture message as the formatted getter.
        default:
          throw new ApplicationException(
          string.Format(CultureInfo.InvariantCulture, "Unexpected EDGEEVMResultSelection value {0}", resultNumber));

      }

      return result;
    }
    #endregion
    #region Averaging

    /// <summary>
    /// Recalculate any results which rely on averaging
    /// </summary>
    /// <param name="measurements">Array of measurements</param>
    /// <remarks>
    /// This function should be called after completing each measurement iteration, so
    /// that all the calculated results should stay up to date.
    /// </remarks>
    public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
    {
      // Counts descriptors seen so far. DoAverage receives it as the run count including the
      // current one; for example, the third descriptor passes 3.
      int measIteration = 0;
      // foreach casts each element to this type, so a list holding another descriptor type throws
      // InvalidCastException. An empty list leaves every field unchanged.
      foreach (EdgeErrVecMagMeasurementDescriptor measDescriptor in measurements)
      {
        measIteration++;

        // The first descriptor seeds every running value, including the max fields, and replaces
        // whatever this instance held. That can include this instance itself, if it is in the
        // list.
        if (1 == measIteration)
        {
          // Initialize
          mNinetyFifthPercentileEVM = measDescriptor.mNinetyFifthPercentileEVM;

          mRmsEVM = measDescriptor.mRmsEVM;
          // Max fields start from the first run's current value, not from that descriptor's own
          // max field.
          mRmsEVMMax = measDescriptor.mRmsEVM;

          mPeakEVM = measDescriptor.mPeakEVM;
          mPeakEVMMax = measDescriptor.mPeakEVM;
          // Symbol position starts with the first run and changes only when a later run sets or
          // matches the peak maximum.
          mPeakEVMSymbolPosition = measDescriptor.mPeakEVMSymbolPosition;

          mRmsMagError = measDescriptor.mRmsMagError;
          mRmsMagErrorMax = measDescriptor.mRmsMagError;

          mPhaseError = measDescriptor.mPhaseError;
          mPhaseErrorMax = measDescriptor.mPhaseError;

          mPeakPhaseError = measDescriptor.mPeakPhaseError;
          mPeakPhaseErrorMax = measDescriptor.mPeakPhaseError;

          mFrequencyError = measDescriptor.mFrequencyError;
          mFreqErrorMax = measDescriptor.mFrequencyError;

          mIQOffset = measDescriptor.mIQOffset;

          mAmpDroop = measDescriptor.mAmpDroop;

          // The first T0 offset passes through AdjustTimeOffset, the same as later runs, before
          // averaging.
          mT0Offset = AdjustTimeOffset(measDescriptor.mT0Offset);
          // Timing skew is copied without folding. Only T0 goes through AdjustTimeOffset.
          mAmpmTimeSkewSec = measDescriptor.mAmpmTimeSkewSec;

          mDetectedTSC = measDescriptor.mDetectedTSC;
          mDetectedModScheme = measDescriptor.mDetectedModScheme;
          // mDetectedModSchemeString is not merged here, so limit selection later uses whatever
          // string this instance already holds.
          mIQImbalance = measDescriptor.mIQImbalance;
        }
        else
        {
          // Update the averages/max
          mNinetyFifthPercentileEVM = AveragingRemove.DoAverage(measDescriptor.mNinetyFifthPercentileEVM, mNinetyFifthPercentileEVM, measIteration, AveragingMethod.Linear);

          // DoAverage takes the new run's value, the running value, the run count and a method.
          // Each max field is fed the run's current value, not its max.
          mRmsEVM = AveragingRemove.DoAverage(measDescriptor.mRmsEVM, mRmsEVM, measIteration, AveragingMethod.Linear);
          mRmsEVMMax = AveragingRemove.DoAverage(measDescriptor.mRmsEVM, mRmsEVMMax, measIteration, AveragingMethod.MaxHold);

          mPeakEVM = AveragingRemove.DoAverage(measDescriptor.mPeakEVM, mPeakEVM, measIteration, AveragingMethod.Linear);
          mPeakEVMMax = AveragingRemove.DoAverage(measDescriptor.mPeakEVM, mPeakEVMMax, measIteration, AveragingMethod.MaxHold);

          // If the max field now equals this run's peak, this run supplied or matched the maximum,
          // so its symbol position is taken. Example: a running max of 5.2 and a new peak of 5.2
          // also moves the position to the later run.
          if (mPeakEVMMax == measDescriptor.mPeakEVM)
          {
            // We have a new maximum.  Update the symbol position
            mPeakEVMSymbolPosition = measDescriptor.mPeakEVMSymbolPosition;
          }

          mRmsMagError = AveragingRemove.DoAverage(measDescriptor.mRmsMagError, mRmsMagError, measIteration, AveragingMethod.Linear);
          mRmsMagErrorMax = AveragingRemove.DoAverage(measDescriptor.mRmsMagError, mRmsMagErrorMax, measIteration, AveragingMethod.MaxHold);

          mPhaseError = AveragingRemove.DoAverage(measDescriptor.mPhaseError, mPhaseError, measIteration, AveragingMethod.Linear);
          mPhaseErrorMax = AveragingRemove.DoAverage(measDescriptor.mPhaseError, mPhaseErrorMax, measIteration, AveragingMethod.MaxHold);

          mPeakPhaseError = AveragingRemove.DoAverage(measDescriptor.mPeakPhaseError, mPeakPhaseError, measIteration, AveragingMethod.Linear);
          // Peak phase error and frequency error maxima use AbsMaxHold. The EVM and magnitude
          // error maxima above use MaxHold.
          mPeakPhaseErrorMax = AveragingRemove.DoAverage(measDescriptor.mPeakPhaseError, mPeakPhaseErrorMax, measIteration, AveragingMethod.AbsMaxHold);

          mFrequencyError = AveragingRemove.DoAverage(measDescriptor.mFrequencyError, mFrequencyError, measIteration, AveragingMethod.Linear);
          mFreqErrorMax = AveragingRemove.DoAverage(measDescriptor.mFrequencyError, mFreqErrorMax, measIteration, AveragingMethod.AbsMaxHold);

          // IQ offset and amplitude droop are dB values on the display and are combined with the
          // Logarithmic method instead of Linear.
          mIQOffset = AveragingRemove.DoAverage(measDescriptor.mIQOffset, mIQOffset, measIteration, AveragingMethod.Logarithmic);

          mAmpDroop = AveragingRemove.DoAverage(measDescriptor.mAmpDroop, mAmpDroop, measIteration, AveragingMethod.Logarithmic);
          
          // Each run's T0 offset is folded by the acquisition duration before it enters the linear
          // average. Offsets that differ by a whole period are therefore averaged as the same
          // position.
          double timeOffset = AdjustTimeOffset(measDescriptor.mT0Offset);

          mT0Offset = AveragingRemove.DoAverage(timeOffset, mT0Offset, measIteration, AveragingMethod.Linear);
          mAmpmTimeSkewSec = AveragingRemove.DoAverage(measDescriptor.mAmpmTimeSkewSec, mAmpmTimeSkewSec, measIteration, AveragingMethod.Linear);

          // These do nothing, since they always return the same value
          mDetectedTSC = AveragingRemove.DoAverage(measDescriptor.mDetectedTSC, mDetectedTSC, measIteration, AveragingMethod.LastValue);
          mDetectedModScheme = AveragingRemove.DoAverage(measDescriptor.mDetectedModScheme, mDetectedModScheme, measIteration, AveragingMethod.LastValue);
          // IQ imbalance is averaged linearly and has no max counterpart.
          mIQImbalance = AveragingRemove.DoAverage(measDescriptor.mIQImbalance, mIQImbalance, measIteration, AveragingMethod.Linear);
        }
      }
    }


    // Private Methods

    /// <summary>
    /// Adjusts the T0 offset so that it is within -(burst period)/2 to + (burst period)/2
    /// </summary>
    /// <param name="timeOffsetInSec">Time offset in seconds</param>
    /// <returns>Adjusted T0 offset, time in seconds</returns>
    private double AdjustTimeOffset(double timeOffsetInSec)
    {
      // The period used for folding is the analysis step's acquisition duration, read on every
      // call.
      double adjustedT0Offset = timeOffsetInSec;

      // Use burst width
      double timeForBurst = mAnalysisStep.AcquisitionDuration;

      // Adjust the time offset
      adjustedT0Offset = Math.IEEERemainder(adjustedT0Offset, timeForBurst);
      // Math.IEEERemainder returns x minus the period times x/period rounded to the nearest
      // integer, so the result already lies within half a period. Example: 0.0105 s with a 0.004 s
      // period gives 2.625, rounded to 3, and 0.0105 - 0.012 = -0.0015 s. These checks keep the
      // result inside that band. A zero duration makes IEEERemainder return NaN.
      if (adjustedT0Offset < (-(timeForBurst / 2)))
      {
        // Below minus half a period, shift up by one period.
        adjustedT0Offset += timeForBurst;
      }
      else if (adjustedT0Offset > (timeForBurst / 2))
      {
        // Above half a period, shift down by one period.
        adjustedT0Offset -= timeForBurst;
      }

      return adjustedT0Offset;
    }
    #endregion

    #region Engine Variable Setup

    /// <summary>
    /// Writes settings into the engine created in the constructor and returns true on every path
    /// shown. Each m_Variables value is unboxed with a cast that must match the stored type
    /// exactly, so a value stored as another numeric type throws InvalidCastException.
    /// </summary>
    protected override bool SetupMeasEngine()
    {

      //////////////////////////////////////////////////////////////////////////
      // Meas Engine Variables
      //////////////////////////////////////////////////////////////////////////

      bool success = true;
      EdgeErrVecMagMeasEngine meas = mMeasEngine as EdgeErrVecMagMeasEngine;

      // Analysis offsets come from the base descriptor, not from named variables.
      meas.AnalysisOffset = base.AnalysisOffset;
      meas.AnalysisOffsetTruncateCorr = base.AnalysisOffsetTruncateCorr;

      // The remaining settings are copied one-to-one from named variables. Each key string must
      // match the variable name used where the variables are defined.
      meas.SymbolRate = (double)m_Variables["symbolRate"].Value;
      meas.SamplesPerSymbol = (int)m_Variables["samplesPerSymbol"].Value;
      meas.MultiCarrierTolerantFilterOnFlag = (bool)m_Variables["multiCarrierTolerantFilterOnFlag"].Value;
      meas.UseDefaultGrayCodeWords = (bool)m_Variables["useDefaultGrayCodeWords"].Value;
      meas.AmpmCurveFitOrder = (int)m_Variables["ampmCurveFitOrder"].Value;
      meas.GatedAnalysisFlag = (bool)m_Variables["gatedAnalysisFlag"].Value;
      meas.CodeWordLength = (int)m_Variables["codeWordLength"].Value;
      meas.SlotSyncMode = (int)m_Variables["slotSyncMode"].Value;
      meas.SpectralInversionFlag = (bool)m_Variables["spectralInversionFlag"].Value;
      meas.ManualTscIndex = (int)m_Variables["manualTscIndex"].Value;
      meas.UseClientCodeWords = (bool)m_Variables["useClientCodeWords"].Value;
      meas.DerivedSpecFlag = (bool)m_Variables["derivedSpecFlag"].Value;
      meas.SyncMode = (int)m_Variables["syncMode"].Value;
      meas.CompensatePolarTimeSkew = (bool)m_Variables["compensatePolarTimeSkew"].Value;
      meas.ManualSlotIndex = (int)m_Variables["manualSlotIndex"].Value;
      meas.ManualSymbolDelay = (int)m_Variables["manualSymbolDelay"].Value;
      meas.OnePortNAMode = (int)m_Variables["onePortNAMode"].Value;
      meas.TscSyncMode = (int)m_Variables["tscSyncMode"].Value;
      meas.MAryModemPhaseOffset = (double)m_Variables["mAryModemPhaseOffset"].Value;
      meas.AmamCurveFitOrder = (int)m_Variables["amamCurveFitOrder"].Value;
      meas.BurstThresholdInDB = (double)m_Variables["burstThresholdInDB"].Value;
      meas.LeastSignificantBitFirst = (bool)m_Variables["leastSignificantBitFirst"].Value;
      // This unboxing needs the variable to be stored as a float. A boxed double would throw.
      meas.IqVectorRatio = (float)m_Variables["iqVectorRatio"].Value;
      meas.CompensateDroop = (bool)m_Variables["compensateDroop"].Value;

      // fast T0 not supported here.
      meas.FastT0ModeFlag = false;

      meas.DemodEdgeSlotFlag = (bool) m_Variables["demodEdgeSlotFlag"].Value; 
      meas.DemodGsmNormalSlotFlag = (bool)m_Variables["demodGsmNormalSlotFlag"].Value;
      meas.DemodGsmAccessSlotFlag = (bool)m_Variables["demodGsmAccessSlotFlag"].Value;
      meas.DemodGsmSyncSlotFlag = (bool)m_Variables["demodGsmSyncSlotFlag"].Value;
      meas.DemodEdgeNb16QamSlotFlag = (bool)m_Variables["demodEdgeNb16QamSlotFlag"].Value;
      meas.DemodEdgeNb32QamSlotFlag = (bool)m_Variables["demodEdgeNb32QamSlotFlag"].Value;
      meas.DemodEdgeHbQpskSlotFlag = (bool)m_Variables["demodEdgeHbQpskSlotFlag"].Value;
      meas.DemodEdgeHb16QamSlotFlag = (bool)m_Variables["demodEdgeHb16QamSlotFlag"].Value;
      meas.DemodEdgeHb32QamSlotFlag = (bool)m_Variables["demodEdgeHb32QamSlotFlag"].Value;
      meas.DemodOscDLSlotFlag = (bool)m_Variables["demodOscDLSlotFlag"].Value;
      meas.HighSymbolRateModeFlag = (bool)m_Variables["highSymbolRateModeFlag"].Value;
      meas.EnableEvoFeatures = (bool)m_Variables["enableEvoFeatures"].Value;
      // These two calculation flags are fixed off and are not read from variables.
      meas.CalculateAllGsmT0Flag = false;

      meas.CalculateAllEcpFlag = false;

      // always flexible NOT doing start position
      meas.FlexibleInputLengthFlag = true;

      // A one-element array is assigned to TailSymbolV instead of a value from variables.
      float[] dummy = new float[1];
      meas.TailSymbolV = dummy;

      // The engine's HsrPulseShapeFilter is read from the variable named highSymbolRateFilterType,
      // so the two names differ.
      meas.HsrPulseShapeFilter = (int)m_Variables["highSymbolRateFilterType"].Value;
      meas.AutoModFmt_NonTscSync = (bool)m_Variables["autoModFmt_NonTscSync"].Value;
      meas.BurstFormatForNonTsc = (int)m_Variables["burstFormatForNonTsc"].Value;

      # region Selective Sync

      // The master flag and selection flags for TSC sync, and those for non-TSC sync below, are
      // copied independently. This method does not check them against each other.
      meas.SelectiveSyncForTscSyncFlag = (bool)m_Variables["SelectiveSyncForTscSyncFlag"].Value;
      meas.SSyncTsc_selectNb8PskSlotFlag = (bool)m_Variables["SSyncTsc_selectNb8PskSlotFlag"].Value;
      meas.SSyncTsc_selectNb16QamSlotFlag = (bool)m_Variables["SSyncTsc_selectNb16QamSlotFlag"].Value;
      meas.SSyncTsc_selectNb32QamSlotFlag = (bool)m_Variables["SSyncTsc_selectNb32QamSlotFlag"].Value;
      meas.SSyncTsc_selectHbQpskSlotFlag = (bool)m_Variables["SSyncTsc_selectHbQpskSlotFlag"].Value;
      meas.SSyncTsc_selectHb16QamSlotFlag = (bool)m_Variables["SSyncTsc_selectHb16QamSlotFlag"].Value;
      meas.SSyncTsc_selectHb32QamSlotFlag = (bool)m_Variables["SSyncTsc_selectHb32QamSlotFlag"].Value;
      meas.SSyncTsc_selectNbGmskSlotFlag = (bool)m_Variables["SSyncTsc_selectNbGmskSlotFlag"].Value;
      meas.SSyncTsc_selectAccessGmskSlotFlag = (bool)m_Variables["SSyncTsc_selectAccessGmskSlotFlag"].Value;
      meas.SSyncTsc_selectSyncGmskSlotFlag = (bool)m_Variables["SSyncTsc_selectSyncGmskSlotFlag"].Value;
      meas.SSyncTsc_selectNbOscDLSlotFlag = (bool)m_Variables["SSyncTsc_selectNbOscDLSlotFlag"].Value;

      meas.SelectiveSyncForNonTscSyncFlag = (bool)m_Variables["SelectiveSyncForNonTscSyncFlag"].Value;
      meas.SSyncNonTsc_selectNsrGmskFlag = (bool)m_Variables["SSyncNonTsc_selectNsrGmskFlag"].Value;
      meas.SSyncNonTsc_selectNsr8PskFlag = (bool)m_Variables["SSyncNonTsc_selectNsr8PskFlag"].Value;
      meas.SSyncNonTsc_selectNsr16QamFlag = (bool)m_Variables["SSyncNonTsc_selectNsr16QamFlag"].Value;
      meas.SSyncNonTsc_selectNsr32QamFlag = (bool)m_Variables["SSyncNonTsc_selectNsr32QamFlag"].Value;
      meas.SSyncNonTsc_selectNsrOscDlFlag = (bool)m_Variables["SSyncNonTsc_selectNsrOscDlFlag"].Value;
      meas.SSyncNonTsc_selectHsrQpskFlag = (bool)m_Variables["SSyncNonTsc_selectHsrQpskFlag"].Value;
      meas.SSyncNonTsc_selectHsr16QamFlag = (bool)m_Variables["SSyncNonTsc_selectHsr16QamFlag"].Value;
      meas.SSyncNonTsc_selectHsr32QamFlag = (bool)m_Variables["SSyncNonTsc_selectHsr32QamFlag"].Value;

      #endregion

      meas.FreqEstMethodInTscSyncBlock = (int)m_Variables["freqEstMethodInTscSyncBlock"].Value;
      // Phase error calculation mode is fixed at 1 and is not read from variables.
      meas.PhaseErrCalcMode = 1;

      // No step in this method sets success to false.
      success = true;
      return success;
    }
    #endregion
    #region Limit Check Implementation
      /// <summary>
    /// Perform pass/fail testing on the measurement results.
    /// </summary>
    /// <returns>True if any limit test failed</returns>
    public override bool CalculatePassFailTestResults()
    {
        IVariables vars = m_Variables;
      bool measurementPassed = false;
      // Every flag is reset to -1 first. When limit testing is off, the flags read as untested and
      // the method returns false.
      mMeasOverallPassFail = -1.0;
      mPassFailEvmRms = -1.0;
      mPassFailEvmPeak = -1.0;
      mPassFailNinetyFifthPercentileEvm = -1.0;
      mPassFailIQOffset = -1.0;
      mPassFailFreqError = -1.0;


      // Nothing below runs unless this variable is true.
      bool limitCheckEnabled = (bool)vars[ListSequencerMac.NameStrings.EEVM.LimitTest].Value;

      // Test Limit
      if (limitCheckEnabled)
      {
          // limitValue is only the RMS EVM limit. The peak, 95th percentile, IQ offset and
          // frequency limits below are chosen only by normalExtreme.
          double limitValue;

            // Every limit variable is read up front, whichever branch ends up using it.
            int burstType = (int)vars[ListSequencerMac.NameStrings.EEVM.LimitBurstType].Value;  
            int modScheme = (int)vars[ListSequencerMac.NameStrings.EEVM.LimitModScheme].Value;
            bool autoModFmt = (bool)vars[ListSequencerMac.NameStrings.EEVM.LimitModSchemeAuto].Value;
            int modSchemeHsr = (int)vars[ListSequencerMac.NameStrings.EEVM.LimitModSchemeHsr].Value; 
            bool autoModFmtHsr = (bool)vars[ListSequencerMac.NameStrings.EEVM.LimitModSchemeHsrAuto].Value; 
            int limitMethod = (int)vars[ListSequencerMac.NameStrings.EEVM.LimitManualMethod].Value;  
            int sresModSchemeNum = (int)vars[ListSequencerMac.NameStrings.EEVM.LimitSresModSchemeNum].Value;
            int normalExtreme = (int)vars[ListSequencerMac.NameStrings.EEVM.LimitTestCondition].Value; 
            double limitEvmRmsMsNormal = (double)vars[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsNormal].Value;  
            double limitEvmRmsMsExtreme = (double)vars[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsExtreme].Value; 
            double limitEvmRmsMsNormalNsrQam16 = (double)vars[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsNormalNsrQam16].Value; 
            double limitEvmRmsMsNormalNsrQam32 = (double)vars[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsNormalNsrQam32].Value; 
            double limitEvmRmsMsExtremeNsrQam16 = (double)vars[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsExtremeNsrQam16].Value; 
            double limitEvmRmsMsExtremeNsrQam32 = (double)vars[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsExtremeNsrQam32].Value; 
            double limitEvmRmsMsNormalHsrQpsk = (double)vars[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsNormalHsrQpsk].Value; 
            double limitEvmRmsMsNormalHsrQam16 = (double)vars[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsNormalHsrQam16].Value; 
            double limitEvmRmsMsNormalHsrQam32 = (double)vars[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsNormalHsrQam32].Value; 
            double limitEvmRmsMsExtremeHsrQpsk = (double)vars[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsExtremeHsrQpsk].Value; 
            double limitEvmRmsMsExtremeHsrQam16 = (double)vars[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsExtremeHsrQam16].Value; 
            double limitEvmRmsMsExtremeHsrQam32 = (double)vars[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsExtremeHsrQam32].Value; 
            double limitEvmPeakMsNormal = (double)vars[ListSequencerMac.NameStrings.EEVM.LimitEvmPeakMsNormal].Value; 
            double limitEvmPeakMsExtreme = (double)vars[ListSequencerMac.NameStrings.EEVM.LimitEvmPeakMsExtreme].Value; 
            double limitEvm95percentMsNormal = (double)vars[ListSequencerMac.NameStrings.EEVM.LimitEvm95percentMsNormal].Value; 
            double limitEvm95percentMsExtreme = (double)vars[ListSequencerMac.NameStrings.EEVM.LimitEvm95percentMsExtreme].Value; 
            double limitIqOffsetMsNormal = (double)vars[ListSequencerMac.NameStrings.EEVM.LimitIqOffsetMsNormal].Value; 
            double limitIqOffsetMsExtreme = (double)vars[ListSequencerMac.NameStrings.EEVM.LimitIqOffsetMsExtreme].Value; 
            double limitFreqErrMsNormal = (double)vars[ListSequencerMac.NameStrings.EEVM.LimitFreqErrMsNormal].Value; 
            double limitFreqErrMsExtreme = (double)vars[ListSequencerMac.NameStrings.EEVM.LimitFreqErrMsExtreme].Value; 

            // Set current limit value

            if ((burstType == 4) || (burstType == 0 && autoModFmt != false) || (burstType == 3 && autoModFmtHsr != false))
            {
                // If Auto is enabled
                //  Current limit value depends on detected modulation scheme.

                if (normalExtreme == 0)
                {
                        // Auto branch, entered when burstType is 4, or 0 with autoModFmt true, or
                        // 3 with autoModFmtHsr true. The RMS limit follows the detected modulation
                        // string, and normalExtreme 0 picks the normal set of limits.
                        switch (mDetectedModSchemeString)
                        {
                            case "NB 8PSK":
                                limitValue = limitEvmRmsMsNormal;
                                break;
                            case "NB 16QAM":
                                limitValue = limitEvmRmsMsNormalNsrQam16;
                                break;
                            case "NB 32QAM":
                                limitValue = limitEvmRmsMsNormalNsrQam32;
                                break;
                            case "HB QPSK":
                                limitValue = limitEvmRmsMsNormalHsrQpsk;
                                break;
                            case "HB 16QAM":
                                limitValue = limitEvmRmsMsNormalHsrQam16;
                                break;
                            case "HB 32QAM":
                                limitValue = limitEvmRmsMsNormalHsrQam32;
                                break;
                            default:
                                // An unrecognized string, or null because no string was ever
                                // collected, falls back to the normal base limit.
                                limitValue = limitEvmRmsMsNormal;
                                break;
                        }
                }
                else
                {
                        // Any nonzero normalExtreme selects the extreme set, with the same mapping
                        // and fallback as the normal set.
                        switch (mDetectedModSchemeString)
                        {
                            case "NB 8PSK":
                                limitValue = limitEvmRmsMsExtreme;
                                break;
                            case "NB 16QAM":
                                limitValue = limitEvmRmsMsExtremeNsrQam16;
                                break;
                            case "NB 32QAM":
                                limitValue = limitEvmRmsMsExtremeNsrQam32;
                                break;
                            case "HB QPSK":
                                limitValue = limitEvmRmsMsExtremeHsrQpsk;
                                break;
                            case "HB 16QAM":
                                limitValue = limitEvmRmsMsExtremeHsrQam16;
                                break;
                            case "HB 32QAM":
                                limitValue = limitEvmRmsMsExtremeHsrQam32;
                                break;
                            default:
                                limitValue = limitEvmRmsMsExtreme;
                                break;
                        }
                }
            }
            else if (normalExtreme == 0)
            {
                // If Auto is not enabled, and current normal
                //  Current limit value depends on modulation scheme that user set.
                switch (burstType)
                {
                    // Manual, normal condition: burstType 0 picks by modScheme, 3 picks by
                    // modSchemeHsr, and any other burst type uses the normal base limit.
                    case 0:
                        switch (modScheme)
                        {
                            case (int)Agilent.SA.Types.GsmModSchemeType.EDGE8PSK:
                                limitValue = limitEvmRmsMsNormal;
                                break;
                            case (int)Agilent.SA.Types.GsmModSchemeType.EDGE16PSK:
                                limitValue = limitEvmRmsMsNormalNsrQam16;
                                break;
                            case (int)Agilent.SA.Types.GsmModSchemeType.EDGE32PSK:
                                limitValue = limitEvmRmsMsNormalNsrQam32;
                                break;

                            default:
                                limitValue = limitEvmRmsMsNormal;
                                break;
                        }
                        break;
                    case 3:
                        switch (modSchemeHsr)
                        {
                            case (int)Agilent.SA.Types.GsmHsrModSchemeType.QPSK:
                                limitValue = limitEvmRmsMsNormalHsrQpsk;
                                break;
                            case (int)Agilent.SA.Types.GsmHsrModSchemeType.HSR16QAM:
                                limitValue = limitEvmRmsMsNormalHsrQam16;
                                break;
                            case (int)Agilent.SA.Types.GsmHsrModSchemeType.HSR32QAM:
                                limitValue = limitEvmRmsMsNormalHsrQam32;
                                break;

                            default:
                                // An unknown HSR scheme falls back to the HSR QPSK limit, not the
                                // base limit.
                                limitValue = limitEvmRmsMsNormalHsrQpsk;
                                break;
                        }
                        break;
                    default:
                        limitValue = limitEvmRmsMsNormal;
                        break;
                }
            }
            else if (burstType == 0)
            {
                // If Auto is not enabled, and current extreme
                //  Current limit value depends on modulation scheme that user set.
                switch (modScheme)
                {
                    // Manual, extreme condition with burstType 0: the same mapping as the normal
                    // case, but drawn from the extreme limits.
                    case (int)Agilent.SA.Types.GsmModSchemeType.EDGE8PSK:
                        limitValue = limitEvmRmsMsExtreme;
                        break;
                    case (int)Agilent.SA.Types.GsmModSchemeType.EDGE16PSK:
                        limitValue = limitEvmRmsMsExtremeNsrQam16;
                        break;
                    case (int)Agilent.SA.Types.GsmModSchemeType.EDGE32PSK:
                        limitValue = limitEvmRmsMsExtremeNsrQam32;
                        break;

                    default:
                        limitValue = limitEvmRmsMsExtreme;
                        break;
                }
            }
            else if (burstType == 3)
            {
                // If Auto is not enabled, and current extreme
                //  Current limit value depends on modulation scheme that user set.
                switch (modSchemeHsr)
                {
                    // Manual, extreme condition with burstType 3: unknown HSR schemes again fall
                    // back to the QPSK limit.
                    case (int)Agilent.SA.Types.GsmHsrModSchemeType.QPSK:
                        limitValue = limitEvmRmsMsExtremeHsrQpsk;
                        break;
                    case (int)Agilent.SA.Types.GsmHsrModSchemeType.HSR16QAM:
                        limitValue = limitEvmRmsMsExtremeHsrQam16;
                        break;
                    case (int)Agilent.SA.Types.GsmHsrModSchemeType.HSR32QAM:
                        limitValue = limitEvmRmsMsExtremeHsrQam32;
                        break;

                    default:
                        limitValue = limitEvmRmsMsExtremeHsrQpsk;
                        break;
                }
            }
            else
            {
                // Manual, extreme condition with any other burst type uses the extreme base limit.
                limitValue = limitEvmRmsMsExtreme;
            }

            // Check for fail conditions...
            bool failRms = limitValue < mRmsEVM;
            // Each check fails only when the measured value is strictly greater than its limit, so
            // an equal value passes. A NaN measurement compares false and never fails.
            bool failPeak = (normalExtreme == 0 ? limitEvmPeakMsNormal : limitEvmPeakMsExtreme) < mPeakEVM;
            bool fail95Percentile = (normalExtreme == 0 ? limitEvm95percentMsNormal : limitEvm95percentMsExtreme) < mNinetyFifthPercentileEVM;
            bool failIQoffset = (normalExtreme == 0 ? limitIqOffsetMsNormal : limitIqOffsetMsExtreme) < mIQOffset;
            // The sign is dropped, so positive and negative frequency offsets meet the same limit.
            double absFreqError = Math.Abs(mFrequencyError);
            // This holds the center frequency in MHz, used to scale the frequency-error limit.
            double freqError = mFrequency/1e6;
            // Example: mFrequency of 900e6 gives 900, and a limit of 0.1 becomes 90. An error of
            // -95 Hz, absolute 95, fails, while exactly 90 passes.
            double limit = (normalExtreme == 0 ? freqError * limitFreqErrMsNormal : freqError * limitFreqErrMsExtreme);
            bool failFreqError = limit < absFreqError;

            // The overall result fails if any single check failed.
            bool fail = failRms || failPeak || fail95Percentile || failIQoffset || failFreqError;

            // Set result variables
            mMeasOverallPassFail = Convert.ToDouble(fail);
            mPassFailEvmRms = Convert.ToDouble(failRms);
            mPassFailEvmPeak = Convert.ToDouble(failPeak);
            mPassFailNinetyFifthPercentileEvm = Convert.ToDouble(fail95Percentile);
            mPassFailIQOffset = Convert.ToDouble(failIQoffset);
            mPassFailFreqError = Convert.ToDouble(failFreqError);

            // The returned value is true when any check failed, which matches the summary.
            measurementPassed = fail;
      }

      return measurementPassed;
    }
    #endregion
    #region IMeasurementSetupQueryCommon Members

    /// <summary>
    /// Method that queries the limits on the setup of an edge EVM measurement.
    /// </summary>
    /// <param name="radioStandard">Radio standard to query the settings for</param>
    /// <param name="minRequiredSampleInterval">Minimum required sample interval into the analyzer</param>
    /// <param name="minRequiredIFBW">Minimum required IF BW in the analyzer hardware to support this measurement</param>
    /// <param name="maxRequiredIFBWNoise">Maximum required IF BW in the analyzer hardware to get the best noise floor</param>
    public override void Prepare(ListSequencerRadioStandard radioStandard, out double minRequiredSampleInterval,
      out double minRequiredIFBW, out double maxRequiredIFBWNoise)
    {
      // The same fixed values are returned for every radioStandard. The sample interval is the
      // reciprocal of the bandwidth figure: 1 / 0.51e6 ≈ 1.96e-6 s.
      minRequiredSampleInterval = 1 / 0.51e6;

      minRequiredIFBW = 0.51e6;
      // The maximum noise bandwidth equals the minimum required bandwidth, leaving no range
      // between them.
      maxRequiredIFBWNoise = minRequiredIFBW;
    }
    #endregion
  }
}
