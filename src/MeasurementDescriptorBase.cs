/*
 * Runs one measurement over a block of IQ samples and reports its results and integrity to the
 * analysis step that owns it. PrepareTask stores the samples and queues RunMeasurement with the
 * task manager. RunMeasurement checks the abort and average state, the acquisition integrity, the
 * licence and radio device, and the engine setup, then calculates either alone or as one
 * acquisition in a cooperating group. In a group, each acquisition decrements a count held on the
 * primary descriptor, and the primary collects and post-processes once that count reaches zero.
 * The branches of RunMeasurement end by raising the completion event with the accumulated
 * integrity and limit result.
 */
using Agilent.Common.MemoryManager;
using Agilent.SA.GPSA;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.MAC.Sequencer;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using System;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Derived classes set mMeasEngine, implement the abstract result members and, when they
    /// cooperate, set mSupportedCooperationMethod and override PrepareCooperation and
    /// CompleteCooperation.
    /// </summary>
    public abstract class MeasurementDescriptorBase : MacEngineBase, ILseqCooperated
    {
        /// <summary>
        /// A set bit from this mask blocks calculation in RunMeasurement, post-processing in
        /// PostProcess, and further cooperated contributions to a primary.
        /// </summary>
        private const IntegrityResult MeasurementErrorMask = (IntegrityResult)8189;

        protected string mMeasurementName;
        protected IAnalysisStepCompletion mAnalysisStep;
        private double mAnalysisOffset;
        private double mAnalysisInterval;
        private double mAnalysisOffsetTruncateCorr;
        /// <summary>
        /// Passed to the task manager with every queued RunMeasurement work item.
        /// </summary>
        private SequenceTaskMgr.SequenceThreadType mThreadType;
        /// <summary>
        /// Written by PrepareTask and read later by RunMeasurement on the task manager's thread.
        /// </summary>
        protected MeasurementDescriptorBase.RunMeasurementArg mRunMeasurementArg;
        /// <summary>
        /// Not assigned here; PrepareResources, the trigger properties and RunMeasurement
        /// dereference it, so a derived constructor must set it first.
        /// </summary>
        protected MeasEngineBase mMeasEngine;
        private ListSequencerMeasBitMap mNumericMeasurementType;
        private bool m_disposed;
        /// <summary>
        /// Accumulated with bitwise OR during a run, so acquisition, setup and engine error bits
        /// all survive to the completion event.
        /// </summary>
        protected IntegrityResult mMeasurementIntegrity;
        protected bool mLimitCheckFail;
        /// <summary>
        /// -1 means no verdict yet; CalculatePassFailTestResults in this class treats only 1.0 as a
        /// failure.
        /// </summary>
        protected double mMeasOverallPassFail;
        protected MeasurementCompletedEventArgs mMeasCompletedArg;
        protected int mAverageNumber;
        protected bool mIsCalculated;
        private bool mCanCooperated;
        /// <summary>
        /// Meaningful on the primary descriptor: the number of group acquisitions that still have
        /// to contribute before results are collected.
        /// </summary>
        private int mRemainedCooperatedCount;
        protected int mMaxCooperatedCount;
        protected CooperationMethod mSupportedCooperationMethod;
        private MeasRadioDeviceSupported mSupportedRadioDevice;
        /// <summary>
        /// Stays null unless the variables are a MeasInterfaceBase; RadioDevice,
        /// RadioDeviceCheckingRequired and ModeName then fall back to defaults.
        /// </summary>
        private Agilent.SA.MAC.Sequencer.ModeInterfaceBase mModeInterface;

        internal abstract void ClearMeasurementResults();

        public abstract string GetFormattedMeasurementResult(int resultNumber, object extension = null);

        public abstract double GetMeasurementResult(int resultNumber, object extension = null);

        public abstract void CalculateAverages(System.Collections.Generic.List<MeasurementDescriptorBase> measurements);

        protected abstract void CollectResultsFromMeasEngine();

        public abstract void Prepare(
          ListSequencerRadioStandard radioStandard,
          out double minRequiredSampleInterval,
          out double minRequiredIFBW,
          out double maxRequiredIFBWNoise);

        /// <summary>
        /// analysisStep must not be null, because its average count, cooperation type and observer
        /// are read here; m_Variables becomes null when macVariables is not a Variables.
        /// </summary>
        protected MeasurementDescriptorBase(
          SequenceTaskMgr.SequenceThreadType threadType,
          ListSequencerMeasBitMap numericMeasurementType,
          IAnalysisStepCompletion analysisStep,
          IVariables macVariables,
          MeasRadioDeviceSupported supportedRadioDevice)
        {
            // The enum name doubles as the work-item name that PrepareTask gives the task manager.
            this.mMeasurementName = numericMeasurementType.ToString();
            this.mThreadType = threadType;
            this.mNumericMeasurementType = numericMeasurementType;
            this.mAnalysisStep = analysisStep;
            this.m_Variables = macVariables as Variables;
            this.mMeasurementIntegrity = IntegrityResult.INTEGRITY_OK;
            this.mLimitCheckFail = false;
            this.mMeasOverallPassFail = -1.0;
            this.mIsCalculated = false;
            this.mCanCooperated = false;
            this.mAverageNumber = analysisStep.AverageCount;
            if (this.m_Variables is Agilent.SA.MAC.Sequencer.MeasInterfaceBase)
            {
                Agilent.SA.MAC.Sequencer.MeasInterfaceBase variables = this.m_Variables as Agilent.SA.MAC.Sequencer.MeasInterfaceBase;
                this.mModeInterface = variables.ParentModeInterface;
            }
            // One event-args object is reused for every completion; NotifyAnalysisStepCompelted
            // overwrites its two fields before each raise.
            this.mMeasCompletedArg = new MeasurementCompletedEventArgs()
            {
                LimitFailed = this.mLimitCheckFail,
                MeasIntegrity = this.mMeasurementIntegrity
            };
            this.CooperationType = this.mAnalysisStep.CooperationType;
            // Stays null until ConstructCooperation looks the primary up on the step's primary
            // cooperator.
            this.PrimaryCooperator = null;
            this.mSupportedCooperationMethod = CooperationMethod.NONE;
            this.mRemainedCooperatedCount = 0;
            this.mMaxCooperatedCount = 0;
            this.mSupportedRadioDevice = supportedRadioDevice;
            // A virtual call from the constructor runs a derived override before that derived
            // constructor's body, so the override cannot rely on fields set there.
            this.InitiateArraySegment();
            this.AddParentArrayManagerObserver(this.mAnalysisStep.LseqArrayManagerObserver);
        }

        protected virtual void InitiateArraySegment()
        {
        }

        /// <summary>
        /// The m_disposed guard makes repeated calls no-ops; engine and observer cleanup runs only
        /// when disposing, but references are dropped on both paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.m_disposed)
                return;
            if (disposing)
            {
                this.ReleaseResources();
                if (this.mAnalysisStep != null)
                    this.RemoveParentArrayManagerObserver(this.mAnalysisStep.LseqArrayManagerObserver);
            }
            this.mMeasCompletedArg = null;
            this.mMeasEngine = null;
            this.m_Variables = null;
            this.mMeasurementName = null;
            this.mAnalysisStep = null;
            this.PrimaryCooperator = null;
            this.mRemainedCooperatedCount = 0;
            base.Dispose(disposing);
            // Set after base.Dispose, so the guard only takes effect once the whole chain has
            // finished.
            this.m_disposed = true;
        }

        protected override void ConstructVariables()
        {
        }

        /// <summary>
        /// Registers this descriptor's array observer on the engine, enables it, then empties both
        /// the float and double array segments before a run.
        /// </summary>
        public override void PrepareResources()
        {
            this.mMeasEngine.AddParentArrayManagerObserver(this.ArrayManagerObserver);
            if (!this.mMeasEngine.Enabled)
                this.mMeasEngine.Enabled = true;
            this.GetArrayManager<float>().ClearSegments();
            this.GetArrayManager<double>().ClearSegments();
        }

        /// <summary>
        /// Undoes PrepareResources in reverse order and tolerates an engine that was never
        /// assigned.
        /// </summary>
        public override void ReleaseResources()
        {
            if (this.mMeasEngine == null)
                return;
            if (this.mMeasEngine.Enabled)
                this.mMeasEngine.Enabled = false;
            this.mMeasEngine.RemoveParentArrayManagerObserver(this.ArrayManagerObserver);
        }

        /// <summary>
        /// Returning null marks the result as scalar; ResultsIsArray depends on this default.
        /// </summary>
        public virtual float[] GetMeasurementResultArray(int resultNumber)
        {
            return null;
        }

        /// <summary>
        /// Decides by calling GetMeasurementResultArray, so any work an override does to build the
        /// array also runs here.
        /// </summary>
        public bool ResultsIsArray(int resultNumber)
        {
            bool isArray = false;
            if (this.GetMeasurementResultArray(resultNumber) != null)
                isArray = true;
            return isArray;
        }

        /// <summary>
        /// Clears the per-read flags so IsCalculated reports false and an earlier abort no longer
        /// skips the next RunMeasurement.
        /// </summary>
        public void OnRead()
        {
            this.mIsCalculated = false;
            this.m_Aborted = false;
        }

        /// <summary>
        /// Only stores the inputs and queues the work; a second call before the queued item runs
        /// overwrites the stored samples, interval and integrity.
        /// </summary>
        public void PrepareTask(
          IntegrityResult analysisStepIntegrity,
          ArraySegmentEx<float> iqSamples,
          double sampleInterval)
        {
            this.mRunMeasurementArg.IQSamples = iqSamples;
            this.mRunMeasurementArg.ActualSampleInterval = sampleInterval;
            this.mRunMeasurementArg.InputIntegrity = analysisStepIntegrity;
            SequenceTaskMgr.TaskMgr.AddWorkingItem(this.mMeasurementName, this.mThreadType, new RunMeasurementWorkingItemDelegate(this.RunMeasurement));
        }

        public virtual void RunMeasurement()
        {
            // A negative AverageIndex counts as 0; with mAverageNumber 3, index -1 runs the
            // calculation while index 3 only notifies.
            int averageIndex = this.mAnalysisStep.AverageIndex >= 0 ? this.mAnalysisStep.AverageIndex : 0;
            if (this.m_Aborted || averageIndex >= this.mAverageNumber)
            {
                this.NotifyAnalysisStepCompelted();
            }
            else
            {
                IntegrityResult inputIntegrity = this.mRunMeasurementArg.InputIntegrity;
                ArraySegmentEx<float> iqSamples = this.mRunMeasurementArg.IQSamples;
                double actualSampleInterval = this.mRunMeasurementArg.ActualSampleInterval;
                // Any acquisition error is copied as the result integrity; no calculation runs,
                // but the skip is still counted against a cooperating primary.
                if ((inputIntegrity & IntegrityResult.ACQ_ERROR_MASK) != 0)
                {
                    this.mMeasurementIntegrity = inputIntegrity;
                    this.CountDownSkippedCooperation();
                    this.NotifyAnalysisStepCompelted();
                }
                else
                {
                    this.mMeasurementIntegrity = IntegrityResult.INTEGRITY_OK;
                    // Setup is skipped when CheckRadioDevice fails, which leaves setupSucceeded
                    // false and sends the run to the clearing branch.
                    this.mMeasEngine.Reset();
                    // If the licence or radio-device check fails, setup is skipped and setupSucceeded stays
                    // false. The results are then cleared further down.
                    bool setupSucceeded = false;
                    if (this.CheckRadioDevice())
                        setupSucceeded = this.SetupMeasEngine();
                    // ORed after setup because the base SetupMeasEngine resets integrity to OK,
                    // which would otherwise drop the input bits.
                    this.mMeasurementIntegrity |= inputIntegrity;
                    if (setupSucceeded && (this.mMeasurementIntegrity & MeasurementErrorMask) == 0 && iqSamples.Length != 0)
                    {
                        // A non-primary acquisition that cannot cooperate skips calculation here
                        // but still notifies, leaving mIsCalculated unchanged.
                        if (this.mCanCooperated || this.CooperationType == ListSequencerCooperationType.NO_COOPERATION || this.CooperationType == ListSequencerCooperationType.PRIMARY_ACQUISITION)
                        {
                            try
                            {
                                // Standalone path: taken when cooperation is off, including a
                                // primary whose acquisition method is not supported.
                                if (!this.mCanCooperated || this.CooperationType == ListSequencerCooperationType.NO_COOPERATION)
                                {
                                    this.mMeasEngine.RunCalculation(iqSamples, actualSampleInterval, this);
                                    this.CollectResultsFromMeasEngine();
                                    this.PostProcess();
                                }
                                else
                                {
                                    MeasurementDescriptorBase measurementDescriptorBase = this.PrimaryCooperator as MeasurementDescriptorBase;
                                    if (this.CooperationType == ListSequencerCooperationType.PRIMARY_ACQUISITION)
                                    {
                                        // The primary's run starts the group: with a maximum of 3
                                        // it resets the count to 3, and its own decrement below
                                        // leaves 2 for the other acquisitions.
                                        measurementDescriptorBase.mRemainedCooperatedCount = measurementDescriptorBase.mMaxCooperatedCount;
                                        measurementDescriptorBase.PrepareCooperation();
                                        AssertUtil.DebugAssert("Remained Cooperated Count is not updated", measurementDescriptorBase.mRemainedCooperatedCount > 0, "", "", (Exception)null);
                                    }
                                    // Once the primary holds error bits, later acquisitions stop
                                    // contributing but are still counted, so the group can reach
                                    // zero.
                                    if ((measurementDescriptorBase.mMeasurementIntegrity & MeasurementErrorMask) == 0)
                                    {
                                        this.mMeasEngine.RunCooperatedCalcuation(iqSamples, actualSampleInterval, this);
                                        measurementDescriptorBase.mMeasurementIntegrity |= this.mMeasEngine.Integrity;
                                    }
                                    --measurementDescriptorBase.mRemainedCooperatedCount;
                                    // The acquisition that brings the count to zero finishes the
                                    // group on the primary's behalf, whatever its own position in
                                    // the group.
                                    if (measurementDescriptorBase.mRemainedCooperatedCount == 0)
                                    {
                                        measurementDescriptorBase.CompleteCooperation();
                                        measurementDescriptorBase.CollectResultsFromMeasEngine();
                                        measurementDescriptorBase.PostProcess();
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure clears only this descriptor's results, marks it as a
                                // measurement error and counts it for the primary so the group
                                // does not stall.
                                this.ClearMeasurementResults();
                                this.mMeasurementIntegrity |= IntegrityResult.MEAS_MEASUREMENT_ERROR;
                                AssertUtil.DebugAssert("MacMeasEngineLibrary", false, ex.Message, ex.StackTrace, ex);
                                this.CountDownSkippedCooperation();
                            }
                            // Set even after a caught exception, so IsCalculated means that a
                            // calculation was attempted, not that it produced valid results.
                            this.mIsCalculated = true;
                        }
                        this.NotifyAnalysisStepCompelted();
                    }
                    else
                    {
                        // Reached on failed setup, masked error bits or an empty sample block; the
                        // results are cleared and the event still fires.
                        this.ClearMeasurementResults();
                        this.CountDownSkippedCooperation();
                        this.NotifyAnalysisStepCompelted();
                    }
                }
            }
        }

        /// <summary>
        /// Amplitude correction runs before the limit check, so the limit is tested against
        /// corrected values.
        /// </summary>
        protected virtual void PostProcess()
        {
            if ((this.mMeasurementIntegrity & MeasurementErrorMask) == 0)
            {
                this.CalculateAmplitudeCorrectedResults(this.mAnalysisStep.AcqAmpCorr);
                this.mLimitCheckFail = this.CalculatePassFailTestResults();
            }
            else
            {
                // Integrity is saved and restored around the clear, so a ClearMeasurementResults
                // override that resets it cannot hide the error.
                IntegrityResult measurementIntegrity = this.mMeasurementIntegrity;
                this.ClearMeasurementResults();
                this.mMeasurementIntegrity = measurementIntegrity;
            }
        }

        /// <summary>
        /// Must run before a cooperated RunMeasurement; cooperation is enabled only when the step's
        /// acquisition method shares a flag with mSupportedCooperationMethod, which is NONE unless
        /// a derived class sets it.
        /// </summary>
        public virtual void ConstructCooperation()
        {
            AssertUtil.DebugAssert("ConstructCooperation", this.CooperationType != ListSequencerCooperationType.NO_COOPERATION, "", "", (Exception)null);
            IAnalysisStepCompletion primaryCooperator = (IAnalysisStepCompletion)this.mAnalysisStep.PrimaryCooperator;
            this.PrimaryCooperator = primaryCooperator.GetMeasurement(this.NumericMeasurementType) as ILseqCooperated;
            this.CooperatedIndex = this.mAnalysisStep.CooperatedIndex;
            if ((this.mAnalysisStep.AcqCooperationMethod & this.mSupportedCooperationMethod) != CooperationMethod.NONE)
                this.mCanCooperated = true;
            else
                this.mCanCooperated = false;
        }

        public virtual bool CalculatePassFailTestResults()
        {
            // With the initial -1 or a 0.0 verdict this returns false; only 1.0 reports a limit
            // failure.
            return this.mMeasOverallPassFail == 1.0;
        }

        public virtual void CalculateAmplitudeCorrectedResults(double AcqAmpCorr)
        {
        }

        /// <summary>
        /// Returns 0 when the engine has no Bebop, for WLAN_11B, and for any standard not listed.
        /// </summary>
        public virtual double GetBebopInternalSamplingFrequency(ListSequencerRadioStandard radioStandard)
        {
            double samplingFrequency = 0.0;
            if (this.mMeasEngine.Bebop != null && radioStandard != ListSequencerRadioStandard.WLAN_11B)
            {
                switch (radioStandard)
                {
                    case ListSequencerRadioStandard.CDMA2K_SYNC:
                    case ListSequencerRadioStandard.CDMA2K_REV:
                        samplingFrequency = 2456700.0;
                        break;
                    case ListSequencerRadioStandard.PHS_FWD:
                    case ListSequencerRadioStandard.PHS_REV:
                        samplingFrequency = 1083333.3332;
                        break;
                    case ListSequencerRadioStandard.CDMA1_XEVDO_FWD:
                        samplingFrequency = 3840000.0;
                        break;
                    default:
                        samplingFrequency = 0.0;
                        break;
                }
            }
            return samplingFrequency;
        }

        /// <summary>
        /// Applies only when the mode interface requires it, and adds MEAS_MEASUREMENT_ERROR to the
        /// integrity on failure.
        /// </summary>
        private bool CheckRadioDevice()
        {
            bool flag = true;
            if (this.RadioDeviceCheckingRequired)
            {
                bool flag1 = Utilities.CheckSequenceAnalyzerLicense(SequenceAnalyzerType.BTS6);
                bool flag2 = Utilities.CheckSequenceAnalyzerLicense(SequenceAnalyzerType.UE6);
                // Passes only for a UE with the UE6 licence or a BTS with the BTS6 licence; any
                // other device fails.
                if ((this.RadioDevice != RadioDevice.UE || !flag2) && (this.RadioDevice != RadioDevice.BTS || !flag1))
                {
                    this.mMeasurementIntegrity |= IntegrityResult.MEAS_MEASUREMENT_ERROR;
                    flag = false;
                }
                // A licensed device still fails when the measurement does not support it, for
                // example a UE with BTS_ONLY.
                if (flag && (this.RadioDevice == RadioDevice.UE && this.mSupportedRadioDevice == MeasRadioDeviceSupported.BTS_ONLY || this.RadioDevice == RadioDevice.BTS && this.mSupportedRadioDevice == MeasRadioDeviceSupported.MS_ONLY))
                {
                    this.mMeasurementIntegrity |= IntegrityResult.MEAS_MEASUREMENT_ERROR;
                    flag = false;
                }
            }
            return flag;
        }

        /// <summary>
        /// Counts a non-primary cooperating acquisition that produced no calculation against the
        /// primary, marking the group with its integrity, so the group still completes.
        /// </summary>
        private void CountDownSkippedCooperation()
        {
            MeasurementDescriptorBase primary = this.PrimaryCooperator as MeasurementDescriptorBase;
            // Only a non-primary cooperating acquisition counts, and only while the primary's
            // count is positive, so the count cannot go below zero.
            if (!this.mCanCooperated || this.CooperationType == ListSequencerCooperationType.NO_COOPERATION || this.CooperationType == ListSequencerCooperationType.PRIMARY_ACQUISITION || primary == null || primary.mRemainedCooperatedCount <= 0)
                return;
            primary.mMeasurementIntegrity |= this.mMeasurementIntegrity | IntegrityResult.MEAS_MEASUREMENT_ERROR;
            --primary.mRemainedCooperatedCount;
            if (primary.mRemainedCooperatedCount != 0)
                return;
            // Has its own catch because this runs from inside RunMeasurement's catch, where a
            // further exception would not be caught.
            try
            {
                primary.CompleteCooperation();
                primary.CollectResultsFromMeasEngine();
                primary.PostProcess();
            }
            catch (Exception ex)
            {
                primary.ClearMeasurementResults();
                primary.mMeasurementIntegrity |= IntegrityResult.MEAS_MEASUREMENT_ERROR;
                AssertUtil.DebugAssert("MacMeasEngineLibrary", false, ex.Message, ex.StackTrace, ex);
            }
        }

        /// <summary>
        /// Copies the current limit and integrity state into the shared args just before raising,
        /// so handlers see the final values of this run.
        /// </summary>
        protected virtual void NotifyAnalysisStepCompelted()
        {
            this.mMeasCompletedArg.LimitFailed = this.mLimitCheckFail;
            this.mMeasCompletedArg.MeasIntegrity = this.mMeasurementIntegrity;
            this.SafeInvokeCompletedEvent(this, this.mMeasCompletedArg);
        }

        /// <summary>
        /// Overrides that do not call this base version leave the limit flag as it was;
        /// RunMeasurement has already set the integrity to OK.
        /// </summary>
        protected virtual bool SetupMeasEngine()
        {
            this.mMeasurementIntegrity = IntegrityResult.INTEGRITY_OK;
            this.mLimitCheckFail = false;
            return true;
        }

        protected static bool NotAvailable(double value)
        {
            // Treats NaN, either infinity and the value -999.0 as a missing result.
            return double.IsNaN(value) || double.IsInfinity(value) || value == -999.0;
        }

        protected static bool NotAvailable(int value)
        {
            return value == -999;
        }

        /// <summary>
        /// The base versions only assert, so a descriptor that enables cooperation must override
        /// both.
        /// </summary>
        protected virtual void PrepareCooperation()
        {
            AssertUtil.DebugAssert("Dirived class must implement this method", false, "", "", (Exception)null);
        }

        protected virtual void CompleteCooperation()
        {
            AssertUtil.DebugAssert("Dirived class must implement this method", false, "", "", (Exception)null);
        }

        /// <summary>
        /// Without a mode interface the device defaults to UE and no radio-device check is
        /// required.
        /// </summary>
        public RadioDevice RadioDevice => this.ModeInterface == null ? RadioDevice.UE : this.mModeInterface.RadioDevice;

        public bool RadioDeviceCheckingRequired => this.ModeInterface != null && this.mModeInterface.RadioDeviceCheckingRequired;

        public Agilent.SA.MAC.Sequencer.ModeInterfaceBase ModeInterface => this.mModeInterface;

        public string ModeName => this.ModeInterface != null ? this.ModeInterface.Name : "NONE Mode";

        public double AnalysisOffset
        {
            get
            {
                return this.mAnalysisOffset;
            }
            set
            {
                this.mAnalysisOffset = value;
            }
        }

        public double AnalysisInterval
        {
            get
            {
                return this.mAnalysisInterval;
            }
            set
            {
                this.mAnalysisInterval = value;
            }
        }

        public double AnalysisOffsetTruncateCorr
        {
            get
            {
                return this.mAnalysisOffsetTruncateCorr;
            }
            set
            {
                this.mAnalysisOffsetTruncateCorr = value;
            }
        }

        /// <summary>
        /// These trigger and bandwidth properties only forward to the engine, so they need
        /// mMeasEngine to be assigned.
        /// </summary>
        public double TriggerInterpolatorTime
        {
            get
            {
                return this.mMeasEngine.TriggerInterpolatorTime;
            }
            set
            {
                this.mMeasEngine.TriggerInterpolatorTime = value;
            }
        }

        public ListSequencerTriggerInput TriggerSource
        {
            get
            {
                return this.mMeasEngine.TriggerSource;
            }
            set
            {
                this.mMeasEngine.TriggerSource = value;
            }
        }

        public double TriggerDelay
        {
            get
            {
                return this.mMeasEngine.TriggerDelay;
            }
            set
            {
                this.mMeasEngine.TriggerDelay = value;
            }
        }

        public double TriggerLevel
        {
            get
            {
                return this.mMeasEngine.TriggerLevel;
            }
            set
            {
                this.mMeasEngine.TriggerLevel = value;
            }
        }

        public double ActualIFBw
        {
            get
            {
                return this.mMeasEngine.ActualIFBw;
            }
            set
            {
                this.mMeasEngine.ActualIFBw = value;
            }
        }

        public double AcqNoiseFloor
        {
            get
            {
                return this.mMeasEngine.AcqNoiseFloor;
            }
            set
            {
                this.mMeasEngine.AcqNoiseFloor = value;
            }
        }

        public string MeasurementName => this.mMeasurementName;

        public ListSequencerMeasBitMap NumericMeasurementType => this.mNumericMeasurementType;

        public IntegrityResult MeasurementIntegrity => this.mMeasurementIntegrity;

        public bool LimitCheckFail => this.mLimitCheckFail;

        public double MeasOverallPassFail
        {
            get
            {
                return this.mMeasOverallPassFail;
            }
            set
            {
                this.mMeasOverallPassFail = value;
            }
        }

        public IAnalysisStepCompletion AnalysisStep => this.mAnalysisStep;

        public bool IsCalculated
        {
            get
            {
                // For a cooperating descriptor the result counts as ready only when calculated and
                // the primary's group count has reached zero.
                return this.mCanCooperated ? this.mIsCalculated && (this.PrimaryCooperator as MeasurementDescriptorBase).mRemainedCooperatedCount == 0 : this.mIsCalculated;
            }
        }

        public bool CanCooperated => this.mCanCooperated;

        /// <summary>
        /// The maximum is held on the primary; a non-primary reads and writes the primary's field
        /// through PrimaryCooperator.
        /// </summary>
        public int PrimaryMaxCooperatedCount
        {
            get
            {
                AssertUtil.DebugAssert("Cannot get max cooperated count in Normal Acquisition Type", this.CooperationType != ListSequencerCooperationType.NO_COOPERATION, "", "", (Exception)null);
                if (this.CooperationType == ListSequencerCooperationType.PRIMARY_ACQUISITION)
                    return this.mMaxCooperatedCount;
                MeasurementDescriptorBase primaryCooperator = this.PrimaryCooperator as MeasurementDescriptorBase;
                AssertUtil.DebugAssert("Cannot get Primary Acquisition", primaryCooperator != null, "", "", (Exception)null);
                return primaryCooperator.mMaxCooperatedCount;
            }
            set
            {
                AssertUtil.DebugAssert("Cannot get max cooperated count in Normal Acquisition Type", this.CooperationType != ListSequencerCooperationType.NO_COOPERATION, "", "", (Exception)null);
                if (this.CooperationType == ListSequencerCooperationType.PRIMARY_ACQUISITION)
                {
                    this.mMaxCooperatedCount = value;
                }
                else
                {
                    MeasurementDescriptorBase primaryCooperator = this.PrimaryCooperator as MeasurementDescriptorBase;
                    AssertUtil.DebugAssert("Cannot get Primary Acquisition", primaryCooperator != null, "", "", (Exception)null);
                    primaryCooperator.mMaxCooperatedCount = value;
                }
            }
        }

        public ListSequencerCooperationType CooperationType { get; set; }

        public ILseqCooperated PrimaryCooperator { get; set; }

        public int CooperatedIndex { get; set; }

        public int AverageNumber
        {
            get
            {
                return this.mAverageNumber;
            }
            set
            {
                this.mAverageNumber = value;
            }
        }

        public override string ToString()
        {
            string header = string.Format(System.Globalization.CultureInfo.InvariantCulture, "                {0} \r\n", mMeasurementName);
            // Settings and results are each listed as base properties followed by derived
            // properties, all indented by 24 spaces.
            return header + "                    SETTINGS:\r\n" + this.ListOneType(StepPropertyType.BaseSetting, 24) + this.ListOneType(StepPropertyType.Setting, 24) + "                    RESULTS:\r\n" + this.ListOneType(StepPropertyType.BaseResult, 24) + this.ListOneType(StepPropertyType.Result, 24) + "\r\n";
        }

        private string ListOneType(StepPropertyType typeToShow, int indentation)
        {
            System.Type type = this.GetType();
            // Takes public and non-public instance properties, so tagged protected or private
            // properties are listed too.
            System.Reflection.PropertyInfo[] properties = type.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            string listing = string.Empty;
            for (int index = 0; index < properties.Length; ++index)
            {
                System.Reflection.PropertyInfo propertyInfo = (System.Reflection.PropertyInfo)properties.GetValue(index);
                object[] customAttributes = propertyInfo.GetCustomAttributes(typeof(StepPropertyTypeAttribute), true);
                // A property appears only when it carries exactly one StepPropertyTypeAttribute
                // whose kind matches the requested one.
                if (1 == customAttributes.Length)
                {
                    StepPropertyType propertyType = ((StepPropertyTypeAttribute)customAttributes[0]).PropertyType;
                    if (propertyType == typeToShow)
                    {
                        string averagingMethod = "";
                        object[] averagingAttributes = propertyInfo.GetCustomAttributes(typeof(ResultAveragingMethod), true);
                        if (1 == averagingAttributes.Length)
                            averagingMethod = ((ResultAveragingMethod)averagingAttributes[0]).AveragingMethod.ToString();
                        // Each row is the name padded to 25, the runtime type to 20 and the
                        // averaging method to 20, followed by the value text.
                        listing += "".PadLeft(indentation, ' ') + propertyInfo.Name.PadRight(25, '.') + propertyInfo.GetValue(this, new object[0]).GetType().ToString().PadRight(20, '.') + averagingMethod.PadRight(20, '.') + propertyInfo.GetValue(this, new object[0]).ToString() + "\r\n";
                    }
                }
            }
            return listing;
        }

        /// <summary>
        /// Read from this descriptor's own field, which changes only on a primary during
        /// cooperation.
        /// </summary>
        public int RemainedCooperatedCount => this.mRemainedCooperatedCount;

        /// <summary>
        /// A struct held in a field, so PrepareTask sets its properties in place on the stored
        /// copy.
        /// </summary>
        protected struct RunMeasurementArg
        {
            public ArraySegmentEx<float> IQSamples { get; set; }

            public double ActualSampleInterval { get; set; }

            public IntegrityResult InputIntegrity { get; set; }
        }
    }
}
