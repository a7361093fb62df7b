/*
 * Describes one acquisition in a list sequence and coordinates the analysis steps that run on its
 * captured data. Steps are added through AddAnalysisStep into a logical list and a physical list,
 * and this object subscribes to their Completed and Aborted events. A run is driven in order:
 * ConstructCooperation links cooperating acquisitions to their primary, OnSetup combines the
 * steps' sample interval and IF bandwidth needs (falling back to radio-standard defaults and
 * moving cooperated frequencies), OnReady arms the completion counter, and each step completion
 * decrements that counter under a lock. When the last completion arrives, results are
 * post-processed into integrity and pass/fail values, the result event is set for WaitForResults,
 * and a completed event is raised.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;


using Agilent.SA.Instrument.Shared.Bebop;
using Agilent.SA.Instrument.Shared.ConfigFile.IO;
using Agilent.SA.RathMath;
using Agilent.SA.Types;

using Agilent.SAPhysics.Interfaces;
using Agilent.SAPhysics.Interfaces1;
using Agilent.SAPhysics.Interfaces10;
using Agilent.SAPhysics.Interfaces11;
using Agilent.SAPhysics.Interfaces12;
using Agilent.SAPhysics.Interfaces13;
using Agilent.SAPhysics.Interfaces17;
using Agilent.SAPhysics.Interfaces18;
using Agilent.SAPhysics.Interfaces2;
using Agilent.SAPhysics.Interfaces20;
using Keysight.SAPhysics.Interfaces30;
using Agilent.SAPhysics.Interfaces3;
using Agilent.SAPhysics.Interfaces4;
using Agilent.SAPhysics.Interfaces5;
using Agilent.SAPhysics.Interfaces9;

namespace Agilent.SA.MAC.Sequencer
{
    /// <summary>
    /// This class is for interface to each acquisition.
    /// </summary>
    public class AcquisitionDescriptor : MacEngineBase, IAcquisition, ILseqDescriptor, ILseqCooperated
    {
        #region DATA MEMBERS

        /// <summary>
        /// Guards Dispose so the teardown below runs at most once per object.
        /// </summary>
        private bool m_disposed = false;
        /// <summary>
        /// Starting value for mAcqNoiseFloor; PowerResultsRemoveNoiseFloor adds 10*log10(bandwidth)
        /// to it.
        /// </summary>
        private const int DEFAULT_NOISE_FLOOR = -140;

        /// <summary>
        /// Logical steps in the order they were added; PostProcess, ToString and the RANGE
        /// expected-power loop read this list.
        /// </summary>
        protected List<AnalysisStepDescriptor> mAnalysisSteps;
        /// <summary>
        /// Physical steps that setup, readiness, abort and completion counting iterate; by default
        /// it receives the same objects as the logical list, and subclasses can change that through
        /// UpdatePhysicalAnalysisStep.
        /// </summary>
        protected List<AnalysisStepDescriptor> mPhysicalAnalysisSteps;
        protected SequenceDescriptor mSequence;
        /// <summary>
        /// Set in OnSetup to AcquisitionDuration times AverageCount.
        /// </summary>
        protected double mActualDesiredAcquisitionDuration;
        /// <summary>
        /// New Guid per instance, reset to Guid.Empty on dispose.
        /// </summary>
        protected Guid mUniqueIdentifier;
        /// <summary>
        /// Smallest sample interval any physical step asked for, possibly replaced by a standard
        /// default or the IFBW readjustment in OnSetup.
        /// </summary>
        protected double mSampleIntervalRequired;
        /// <summary>
        /// Largest IF bandwidth any physical step asked for; negative infinity after the step loop
        /// means no step asked for main-channel bandwidth.
        /// </summary>
        protected double mIFBWRequired;
        protected double mCooperationIFBWRequired;
        /// <summary>
        /// Largest noise bandwidth reported by the steps, or the standard default.
        /// </summary>
        protected double mIFBWNoise;

        // Acquisition Integrity
        protected IntegrityResult mAcquistionIntegrity;
        /// <summary>
        /// Per-hertz noise level used by PowerResultsRemoveNoiseFloor; starts at
        /// DEFAULT_NOISE_FLOOR and can be changed through AcqNoiseFloor.
        /// </summary>
        private double mAcqNoiseFloor;
        // Power Accumulation
        private List<BasicPowerMeasurementDescriptor> mPhysicalPowerAccMeasList;
        // Acquisition checking
        protected double mAcquisitionPassFail;

        //
        // Channel Filter
        //
        // Basic Power Ch Filter
        protected double mPwrChSampleIntervalRequired;
        /// <summary>
        /// Channel-filter values for basic power, filled by SetDefaultChannelFitlerParamsByRadioStd
        /// from the radio standard and the sequence variables.
        /// </summary>
        protected double mPwrChIFBWRequired;
        protected ListSequencerBandwidthFilterType mPwrChFilterType;
        protected double mPwrChFilterBW;
        protected double mPwrChFilterAlpha;
        /// <summary>
        /// Coefficients chosen by getBasicPAvTChFilterTaps; its length matches mChFilterTapCount
        /// for every listed filter type.
        /// </summary>
        private double[] mChFilterTaps;
        // Basic PAvT Ch Filter
        protected ListSequencerDiscretePAvTFilterType mBasicPAvTFilterType;
        /// <summary>
        /// This field and the two below are exposed through properties, but no code in this class
        /// assigns them.
        /// </summary>
        protected ChannelFilterType mBasicPAvTFilterShape;
        protected double mBasicPAvTFilterBW;
        protected double mBasicPAvTFilterAlpha;
        // Ch Filter Taps
        protected int mChFilterTapCount;

        /// <summary>
        /// Set in OnSetup when any physical step carries a PAvT measurement; it is not cleared
        /// again before Dispose.
        /// </summary>
        private bool mHasBasicPAvtMeas;
        /// <summary>
        /// Set in OnSetup when any physical step carries a WLAN EVM or switched-MIMO EVM
        /// measurement.
        /// </summary>
        private bool mHasWlanEvmMeas;
        /// <summary>
        /// Bandwidth used to scale the noise floor: the IF bandwidth for an EXTERNAL power filter,
        /// otherwise the filter bandwidth.
        /// </summary>
        protected double mPwrMeasBW;

        /// <summary>
        /// True when no physical step reported an IF bandwidth in OnSetup, so the radio-standard
        /// defaults were used.
        /// </summary>
        private bool mHasNoMeasOnMainCh;

        /// <summary>
        // events from remaining steps
        /// </summary>
        private int mAnalysisStepCompletionEventsRemaining;

        /// <summary>
        /// Lock that makes the decrement-and-test of the completion counter atomic when steps
        /// complete on different threads.
        /// </summary>
        private object mSyncObj;

        /// <summary>
        /// Built with both abort flags false; OnAnalysisStepCompleted forwards it as an abort
        /// notice only if AbortForLimit has been set on it.
        /// </summary>
        protected SequenceAbortedEventArgs mAcquisitionAbortedArgs;

        /// <summary>
        /// Manual-reset event that signals results are ready; it is reset in OnReady and set on
        /// completion, abort or dispose.
        /// </summary>
        private ManualResetEvent mResultAvailableEvent = null;

        #endregion DATA MEMBERS

        #region Construction/Destruction
        /// <summary>
        /// Private Constructor. Only Sequencer can create this.
        /// </summary>
        internal AcquisitionDescriptor(SequenceDescriptor sequence)
        {
            // All setup lives in doConstruction so derived classes can run the same
            // initialisation.
            doConstruction(sequence);
        }

        /// <summary>
        /// Resets every list, flag and default, takes the sequence's Variables, and registers this
        /// acquisition as a child observer of the sequence's array-manager observer.
        /// </summary>
        protected void doConstruction(SequenceDescriptor sequence)
        {
            mAcquisitionAbortedArgs = new SequenceAbortedEventArgs();
            mAcquisitionAbortedArgs.AbortForError = false;
            mAcquisitionAbortedArgs.AbortForLimit = false;

            mAnalysisSteps = new List<AnalysisStepDescriptor>();
            mPhysicalAnalysisSteps = new List<AnalysisStepDescriptor>();
            mPhysicalPowerAccMeasList = new List<BasicPowerMeasurementDescriptor>();
            mSequence = sequence;
            mUniqueIdentifier = System.Guid.NewGuid();
            // Every m_Variables lookup in this class reads the sequence's variables.
            m_Variables = sequence.Variables;
            mAcquistionIntegrity = IntegrityResult.INTEGRITY_OK;
            mHasBasicPAvtMeas = false;
            mHasWlanEvmMeas = false;
            // Created unsignalled so WaitForResults blocks until a run completes or aborts.
            mResultAvailableEvent = new ManualResetEvent(false);
            mSyncObj = new object();
            PrimaryCooperator = null;
            // Stays NONE until ConstructCooperation works out the method from the cooperation
            // types.
            AcqCooperationMethod = CooperationMethod.NONE;

            mHasNoMeasOnMainCh = false;

            mAcqNoiseFloor = DEFAULT_NOISE_FLOOR;

            // lseq observer tree
            // seq --> acq
            AddParentArrayManagerObserver(mSequence.LseqArrayManagerObserver);
        }

        /// <summary>
        /// Dispose of the object
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // A second call returns here so the event is not closed twice.
            if (m_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (this.mAnalysisSteps != null)
                {
                    // Handlers are detached before each step is disposed so a late Completed or
                    // Aborted event cannot reach this object after teardown.
                    foreach (AnalysisStepDescriptor step in this.mAnalysisSteps)
                    {
                        if (step != null)
                        {
                            step.Completed -= OnAnalysisStepCompleted;
                            step.Aborted -= OnAnalysisStepAborted;

                            step.Dispose();
                        }
                    }

                    mAnalysisSteps.Clear();
                }

                if (this.mPhysicalAnalysisSteps != null)
                {
                    // Virtual so subclasses that keep extra physical steps can release them; the
                    // base clears the list.
                    ReleasePhyicalAnalysisStep();
                }

                if (this.mPhysicalPowerAccMeasList != null)
                {
                    mPhysicalPowerAccMeasList.Clear();
                }

                // lseq observer tree
                // seq --> acq
                if (mSequence != null)
                {
                    RemoveParentArrayManagerObserver(mSequence.LseqArrayManagerObserver);
                }

                if (mResultAvailableEvent != null)
                {
                    // Setting the event before closing it wakes any thread blocked in
                    // WaitForResults instead of leaving it waiting forever.
                    mResultAvailableEvent.Set();
                    mResultAvailableEvent.Close();
                }
            }

            this.mHasBasicPAvtMeas = false;
            this.mHasWlanEvmMeas = false;

            // The references below are dropped whether or not disposing is true; after this the
            // count properties and event accessors can no longer be used.
            mAcquisitionAbortedArgs = null;
            mAnalysisSteps = null;
            mPhysicalAnalysisSteps = null;
            mPhysicalPowerAccMeasList = null;
            this.mSequence = null;
            this.m_Variables = null;
            this.mUniqueIdentifier = System.Guid.Empty;
            mResultAvailableEvent = null;
            mSyncObj = null;
            PrimaryCooperator = null;

            base.Dispose(disposing);

            // Marked only after the base class has finished its own disposal.
            m_disposed = true;
        }
        #endregion Construction/Destruction

        #region Public API and Utility Functions

        /// <summary>
        /// Exposes the inherited observer so analysis steps can register under this acquisition in
        /// the observer tree.
        /// </summary>
        public IArrayManagerObserverImpl LseqArrayManagerObserver
        {
            get
            {
                return ArrayManagerObserver;
            }
        }

        #region Acquisition Properties

        /// <summary>
        /// Treated as one-based: ConstructCooperation and FindOutPrimaryAcquisition take
        /// AcquisitionNumber - 1 as this acquisition's index in mSequence.Acquisition(i).
        /// </summary>
        public int AcquisitionNumber { get; set; }
        public ListSequencerRadioStandard RadioStandard { get; set; }
        public ListSequencerRadioBand RadioBand { get; set; }
        public RadioDevice RadioDevice { get; set; }
        public double Frequency { get; set; }
        public int AverageCount { get; set; }
        public double PeakPower { get; set; }
        public double InputGain { get; set; }
        public double AcquisitionDuration { get; set; }
        public double TransitionTime { get; set; }
        public ListSequencerTriggerInput TriggerSource { get; set; }
        public double TriggerLevel { get; set; }
        public double TriggerDelay { get; set; }
        public double TriggerHoldoff { get; set; }
        public double TriggerInterpolatorTime { get; set; }
        public double ActualIFBw { get; set; }
        public double ActualFeGain { get; set; }
        public bool ActualMPAdapterPreampOn { get; set; }
        public double ActualSampleInterval { get; set; }
        public double ActualPwrAccIFBw { get; set; }
        public double ActualPwrAccSampleInterval { get; set; }
        public int AcquisitionPoints { get; set; }
        public ListSequencerTriggerOutput OutputTrigger { get; set; }
        public MultiportAdapterInputPort MPAdapterInputPort { get; set; }
        public bool MPAdapterPreamp { get; set; }
        public RfInputPort AcqSignalInputPort { get; set; }
        public ModeInterfaceBase AcqModeInterface { get; set; }

        // Cooperation
        public ListSequencerCooperationType CooperationType { get; set; }
        /// <summary>
        /// The PRIMARY acquisition this one cooperates with, or this object itself when it is
        /// primary, or null for NONE; set by ConstructCooperation.
        /// </summary>
        public ILseqCooperated PrimaryCooperator { get; set; }
        /// <summary>
        /// Flags combined with |= for a primary, so one primary can hold RANGE, SPAN and SWMIMO at
        /// once.
        /// </summary>
        public CooperationMethod AcqCooperationMethod { get; private set; }
        /// <summary>
        /// -1 for NONE and PRIMARY; for secondaries it is assigned by the primary's
        /// ConstructCooperation and used in OnSetup to offset Frequency.
        /// </summary>
        public int CooperatedIndex { get; set; }
        /// <summary>
        /// True when this acquisition closes a cooperating group, so its completion can
        /// post-process the whole group for the primary.
        /// </summary>
        public bool IsTheLastCooperatedAcquisition
        {
            get
            {
                bool isLast = false;
                // The last acquisition in the sequence has no follower and always closes its
                // group.
                if (AcquisitionNumber == mSequence.NumberOfAcquisitions)
                {
                    isLast = true;
                }
                else
                {
                    // With one-based numbering, Acquisition(AcquisitionNumber) is the entry right
                    // after this one.
                    AcquisitionDescriptor nextAcquisition = mSequence.Acquisition(AcquisitionNumber);
                    // A following NONE or PRIMARY starts a new group, so this one is the last
                    // member of the current group.
                    if (nextAcquisition.CooperationType == ListSequencerCooperationType.NONE
                        || nextAcquisition.CooperationType == ListSequencerCooperationType.PRIMARY)
                    {
                        isLast = true;
                    }
                }
                return isLast;
            }
        }

        // Slow IQ Parameters
        public double SlowIQIFBW { get; set; }
        public int SlowIQDecimationFactor { get; set; }
        public double SlowIQSampleInterval { get; set; }

        public double AmpCorrection { get; set; }
        #endregion

        #region Analysis and Physical Analysis Steps
        /// <summary>
        /// Number of analysis steps taken to acquire this measurement
        /// </summary>
        /// <returns></returns>
        public int NumberOfLogicalAnalysisSteps
        {
            // Count of steps added through AddAnalysisStep.
            get { return mAnalysisSteps.Count; }
        }

        public int NumberOfPhysicalAnalysisSteps
        {
            // Can differ from the logical count only if a subclass overrides
            // UpdatePhysicalAnalysisStep.
            get { return mPhysicalAnalysisSteps.Count; }
        }

        /// <summary>
        /// public accessor for private member mUniqueIdentifier
        /// </summary>
        /// <returns></returns>
        public System.Guid UniqueIdentifier
        {
            get { return mUniqueIdentifier; }
        }
        #endregion Analysis and Physical Analysis Steps
        #region Acquisition Integrity
        /// <summary>
        /// OnReady and completion reset this to INTEGRITY_OK; PostProcess then ORs in each logical
        /// step's integrity.
        /// </summary>
        public IntegrityResult AcquisitionIntegrity
        {
            get { return mAcquistionIntegrity; }
            set { mAcquistionIntegrity = value; }
        }

        public double AcqNoiseFloor
        {
            get { return mAcqNoiseFloor; }
            set { mAcqNoiseFloor = value; }
        }

        #endregion Acquisition Integrity

        #region Power Accumulation
        /// <summary>
        /// Number of independent power accumulations
        /// </summary>
        /// <returns></returns>
        public int NumberOfPowerAccumulations
        {
            // Zero until UpdatePhysicalPowerAccMeasurement fills the list, so HasBasicPowerMeas is
            // false before that call.
            get { return mPhysicalPowerAccMeasList.Count; }
        }
        #endregion Power Accumulation

        #region Ch Filter

        // ChFilterBW for Power
        public double PwrChSampleIntervalRequired
        {
            get { return mPwrChSampleIntervalRequired; }
        }

        public double PwrChIFBWRequired
        {
            get { return mPwrChIFBWRequired; }
        }

        public ListSequencerBandwidthFilterType PwrChFilterType
        {
            get { return mPwrChFilterType; }
        }

        public double PwrChFilterBW
        {
            get { return mPwrChFilterBW; }
        }

        public double PwrChFilterAlpha
        {
            get { return mPwrChFilterAlpha; }
        }

        /// <summary>
        /// 14, 23, 37, 129 or 63 after getBasicPAvTChFilterTaps, depending on the filter type
        /// variable; 0 if no listed type was ever chosen.
        /// </summary>
        public int ChFilterTapCount
        {
            get
            {
                return mChFilterTapCount;
            }
        }

        public double[] ChFilterTaps
        {
            get
            {
                return mChFilterTaps;
            }
        }

        // channel filter Parameters <PAvT>
        public ListSequencerDiscretePAvTFilterType BasicPAvTFilterType
        {
            get { return mBasicPAvTFilterType; }
        }

        public ChannelFilterType BasicPAvTFilterShape
        {
            get { return mBasicPAvTFilterShape; }
        }

        public double BasicPAvTFilterBW
        {
            get { return mBasicPAvTFilterBW; }
        }

        public double BasicPAvTFilterAlpha
        {
            get { return mBasicPAvTFilterAlpha; }
        }

        public double PwrMeasBW
        {
            get { return mPwrMeasBW; }
        }

        #endregion Ch Filter

        #region Basic Data report

        public bool HasBasicPowerMeas
        {
            // Decides in OnSetup whether the power channel filter parameters are loaded.
            get { return NumberOfPowerAccumulations > 0; }
        }

        public bool HasBasicPAvTMeas
        {
            get { return this.mHasBasicPAvtMeas; }
        }

        public bool HasWlanEvmMeas
        {
            get { return this.mHasWlanEvmMeas; }
        }

        public bool HasNoMeasOnMainCh
        {
            get { return mHasNoMeasOnMainCh; }
        }

        /// <summary>
        /// The overall pass-fail result of the sequence. Value of the test limit
        /// </summary>
        /// <remarks>The caller is responsible in deciding if this value means a failed acqusition</remarks>
        public double AcquisitionPassFail
        {
            // -1 when no logical step reported 0 or 1, 0 when all that did passed, 1 once any step
            // reported 1; see UpdateAcquisitionPassFail.
            get { return mAcquisitionPassFail; }
        }

        #endregion Basic Data report

        /// <summary>
        /// AcquisitionDuration times AverageCount, valid after OnSetup.
        /// </summary>
        internal double ActualDesiredAcquisitionDuration
        {
            get { return mActualDesiredAcquisitionDuration; }
        }

        /// <summary>
        /// Value combined from the steps in OnSetup, or the default, or the readjusted value.
        /// </summary>
        public double SampleIntervalRequired
        {
            get
            {
                return mSampleIntervalRequired;
            }
        }

        public double IFBWRequired
        {
            get
            {
                return mIFBWRequired;
            }
        }

        public double IFBWNoise
        {
            get
            {
                return mIFBWNoise;
            }
        }

        /// <summary>
        /// Add a reference to an AnalysisStepDescriptor
        /// </summary>
        /// <param name="analysis">The AnalysisStepDescriptor to add</param>
        public virtual void AddAnalysisStep(AnalysisStepDescriptor analysis)
        {
            // Also added to the physical list through UpdatePhysicalAnalysisStep at the end of
            // this method.
            mAnalysisSteps.Add(analysis);

            // Subscribe (register) for events from step
            analysis.Completed += new EventHandler(OnAnalysisStepCompleted);
            // Each added step raises these events into this acquisition; Dispose removes the same
            // handlers.
            analysis.Aborted += new EventHandler(OnAnalysisStepAborted);

            // Virtual hook; the base version appends the same step to the physical list.
            UpdatePhysicalAnalysisStep(analysis);
        }

        /// <summary>
        /// Logical access to the AnalysisStepDescriptor
        /// </summary>
        /// <param name="stepIndex">Step to access. Should be in the range [0..NumberOfAnalysisSteps())</param>
        /// <returns></returns>
        public AnalysisStepDescriptor LogicalAnalysisStep(int stepIndex)
        {
            // Returns null for an index at or past the count; the index is zero-based.
            AnalysisStepDescriptor step = null;

            if (stepIndex < this.NumberOfLogicalAnalysisSteps)
            {
                step = mAnalysisSteps[stepIndex];
            }

            return step;
        }

        public AnalysisStepDescriptor PhysicalAnalysisStep(int stepIndex)
        {
            AnalysisStepDescriptor step = null;

            // Zero-based index checked at both ends; out-of-range returns null.
            if (stepIndex < NumberOfPhysicalAnalysisSteps && stepIndex >= 0)
            {
                step = mPhysicalAnalysisSteps[stepIndex];
            }

            return step;
        }

        /// <summary>
        /// Looks up a step by its one-based step number and average index; avgIndex -1 searches the
        /// logical list, any other value the physical list, and null is returned when nothing
        /// matches.
        /// </summary>
        public AnalysisStepDescriptor GetAnalysisStep(int stepNumber, int avgIndex)
        {
            AnalysisStepDescriptor step = null;
            List<AnalysisStepDescriptor> list = null;

            // stepNumber must be 1..NumberOfLogicalAnalysisSteps, even when the physical list is
            // searched.
            if (stepNumber <= NumberOfLogicalAnalysisSteps && stepNumber > 0)
            {
                if (avgIndex == -1)
                {
                    list = this.mAnalysisSteps; // logical list
                }
                else
                {
                    list = this.mPhysicalAnalysisSteps; // physical list
                }

                for (int i = 0; i < list.Count; i++)
                {
                    // Both the step number and the average index must match; the first match wins.
                    if (list[i].AnalysisStepNumber == stepNumber &&
                        list[i].AverageIndex == avgIndex)
                    {
                        step = list[i];
                        break;
                    }
                }
            }
            return step;
        }

        /// <summary>
        /// Zero-based into the list sorted by CompareByMeasurementOffset; an out-of-range index
        /// throws ArgumentOutOfRangeException from List&lt;T&gt;.
        /// </summary>
        public BasicPowerMeasurementDescriptor PhysicalPowerAccMeas(int i)
        {
            return this.mPhysicalPowerAccMeasList[i];
        }

        /// <summary>
        /// Subtracts the noise floor from a power in dB by converting both to linear power.
        /// Example: floor -140, mPwrMeasBW 1e6 gives a floor of -140 + 60 = -80; an input of -70 is
        /// 10 dB above, so 1e-7 - 1e-8 = 9e-8 gives -70.46. An input of -78 is only 2 dB above, so
        /// the else branch returns -78 - 3.01 = -81.01.
        /// </summary>
        public double PowerResultsRemoveNoiseFloor(double PowerWithNoiseFloor)
        {
            const double c_3_01dB = 3.01;

            double power_m_NF;
            double IFBW = mPwrMeasBW;
            // Noise floor over the measurement bandwidth: per-hertz level plus
            // 10*log10(bandwidth).
            double NoiseFloor = mAcqNoiseFloor + 10 * Math.Log10(IFBW);

            // Subtraction only happens when the signal is at least 3.01 dB above the floor, so the
            // linear difference stays positive and no log of zero or a negative number is taken.
            if ((PowerWithNoiseFloor - NoiseFloor) >= c_3_01dB)
            {
                PowerWithNoiseFloor = Math.Pow(10, PowerWithNoiseFloor / 10);
                NoiseFloor = Math.Pow(10, NoiseFloor / 10);
                power_m_NF = PowerWithNoiseFloor - NoiseFloor;
                power_m_NF = 10 * Math.Log10(power_m_NF);
            }
            else
            {
                // Too close to the floor to subtract reliably, so a fixed 3.01 dB is removed
                // instead.
                power_m_NF = PowerWithNoiseFloor - c_3_01dB;
            }

            return power_m_NF;
        }

        #endregion Public API and Utility Functions

        #region Sequence Processing Functions There are called
        /// <summary>
        /// Arms the acquisition for a run: resets the result values, sets the completion counter to
        /// the number of physical steps, readies each step and clears the result event.
        /// </summary>
        internal virtual void OnReady()
        {
            mAcquistionIntegrity = IntegrityResult.INTEGRITY_OK;
            // -1 marks the pass/fail value as not yet set for UpdateAcquisitionPassFail.
            mAcquisitionPassFail = -1;

            // Determine how many AnalysisSteps there are. We'll need this number in OnAnalysisStepComplete.
            mAnalysisStepCompletionEventsRemaining = NumberOfPhysicalAnalysisSteps;

            // The loop bound is the counter just set, which equals NumberOfPhysicalAnalysisSteps
            // at this point.
            for (int i = 0; i < mAnalysisStepCompletionEventsRemaining; ++i)
            {
                AnalysisStepDescriptor asd = PhysicalAnalysisStep(i);
                asd.OnReady();
            }

            // Reset after the steps are readied, so a waiter sees only results from this run.
            mResultAvailableEvent.Reset();
            m_Aborted = false;
        }

        /// <summary>
        /// Replaces the required sample interval and IF bandwidth with the slow IQ values; any
        /// later OnSetup call overwrites them again.
        /// </summary>
        internal void SlowIQSetup()
        {
            mSampleIntervalRequired = SlowIQSampleInterval;
            mIFBWRequired = SlowIQIFBW;
        }

        /// <summary>
        /// Combines each physical step's needs into one requirement: the smallest sample interval
        /// and the largest IF bandwidth, noise bandwidth and sample rate. It then applies
        /// radio-standard defaults, optionally widens the IF bandwidth to fit a rounded sample-rate
        /// factor, moves cooperated frequencies around the primary, applies RANGE power settings
        /// and picks PAvT filter taps. HasBasicPowerMeas is only true if
        /// UpdatePhysicalPowerAccMeasurement has already run.
        /// </summary>
        internal virtual void OnSetup()
        {
            // Start values that any real step value replaces through Min and Max.
            mSampleIntervalRequired = Double.PositiveInfinity;
            mIFBWRequired = Double.NegativeInfinity;
            mIFBWNoise = Double.NegativeInfinity;
            double sampleRate = 0;

            // Example: 2 ms duration with AverageCount 10 gives 20 ms.
            mActualDesiredAcquisitionDuration = AcquisitionDuration * AverageCount;

            for (int i = 0; i < NumberOfPhysicalAnalysisSteps; ++i)
            {
                double asdSampleInterval = Double.PositiveInfinity;
                double asdIFBW = Double.NegativeInfinity;
                double asdIFBWNoise = Double.NegativeInfinity;
                double asdSampleRate = 0;

                AnalysisStepDescriptor asd = PhysicalAnalysisStep(i);

                // Each step reports its own needs through the out parameters; the initial values
                // above only matter if the step leaves them unchanged.
                asd.OnSetup(out asdSampleInterval, out asdIFBW, out asdIFBWNoise, out asdSampleRate);

                // update to the minimum sample interval
                mSampleIntervalRequired = Math.Min(mSampleIntervalRequired, asdSampleInterval);
                mIFBWRequired = Math.Max(mIFBWRequired, asdIFBW);
                mIFBWNoise = Math.Max(mIFBWNoise, asdIFBWNoise);     
                sampleRate = Math.Max(sampleRate, asdSampleRate);          

                // where did Basic PAvT goes?
                if (asd.PAvTMeasurement != null)
                {
                    this.mHasBasicPAvtMeas = true;
                }

                if (asd.WlanEvmMeasurement != null || asd.WlanSwitchMimoEvmMeas != null)
                {
                    this.mHasWlanEvmMeas = true;
                }
            }

            if (HasBasicPowerMeas)
            {
                // Runs before the IFBW default below, because its default branch reads the power
                // channel values set here.
                SetDefaultChannelFitlerParamsByRadioStd();
            }

            // Still negative infinity means no physical step asked for main-channel bandwidth,
            // including the case of no physical steps at all.
            if (Double.IsNegativeInfinity(mIFBWRequired))
            {
                // no measurement on main channel
                mHasNoMeasOnMainCh = true;

                SetDefaultIFBWParamsByRadioStd();
            }

            // Unboxing cast; the variable must exist and hold a bool.
            bool IFBWReadjust = (bool)m_Variables["Re-Adjust IFBW State"].Value;

            // Skipped when no step reported a positive sample rate or readjustment is off.
            if (sampleRate > 0 && IFBWReadjust)
            {
                double expandedIFBW = mIFBWRequired * 1.25;
                double expandedSRFactor = expandedIFBW / sampleRate;
                // The added 0.005 moves the rounding to two decimals upward. Example: IFBW 8e6 and
                // sample rate 6e6 give 10e6 / 6e6 = 1.6667, rounded to 1.67, so the sample rate
                // becomes 10.02e6, IFBW 10.02e6 / 1.25 = 8.016e6, and interval about 99.8 ns.
                expandedSRFactor = Math.Round(expandedSRFactor + 0.005, 2);
                double actualSampleRate = sampleRate * expandedSRFactor;

                // Values above the hardware limit are discarded and the combined requirements stay
                // in place.
                if (actualSampleRate <= SampleRateConstants.MAX_SAMPLING_FREQ)
                {
                    mIFBWRequired = actualSampleRate / 1.25;
                    mSampleIntervalRequired = 1 / actualSampleRate;
                }
            }

            bool OverlappedSpectrum = (bool)m_Variables["Overlapped Spectrum State"].Value;

            // Lower-span secondaries sit below the primary's frequency. Example with lowerCount 2
            // and IFBW B: index 0 sits at F - 2B, index 1 at F - B. With overlapped spectrum the
            // steps are B/2, so F - B and F - B/2.
            if (CooperationType == ListSequencerCooperationType.OPT_LOWER_PXA)
            {
                if (!OverlappedSpectrum)
                {
                    AcquisitionDescriptor acq = (AcquisitionDescriptor)PrimaryCooperator;
                    // Counts the lower secondaries that follow the primary in its group.
                    int lowerCount = acq.GetLowerAcquisitionCount();

                    Frequency = acq.Frequency - mIFBWRequired * (lowerCount - CooperatedIndex);
                }
                else
                {
                    AcquisitionDescriptor acq = (AcquisitionDescriptor)PrimaryCooperator;
                    int lowerCount = acq.GetLowerAcquisitionCount();

                    Frequency = acq.Frequency - (mIFBWRequired / 2d) * (lowerCount - CooperatedIndex);
                }
            }
            else if (CooperationType == ListSequencerCooperationType.OPT_UPPER_AUX)
            {
                if (!OverlappedSpectrum)
                {
                    AcquisitionDescriptor acq = (AcquisitionDescriptor)PrimaryCooperator;
                    // Upper-span secondaries step upward: index 0 at F + B, index 1 at F + 2B, or
                    // half steps when overlapped.
                    Frequency = acq.Frequency + mIFBWRequired * (CooperatedIndex + 1);
                }
                else
                {
                    AcquisitionDescriptor acq = (AcquisitionDescriptor)PrimaryCooperator;
                    Frequency = acq.Frequency + (mIFBWRequired / 2d) * (CooperatedIndex + 1);
                }
            }
            else if (CooperationType == ListSequencerCooperationType.RANGE)
            {
                // Fixed peak power of -40 plus AmpCorrection. Example: AmpCorrection 2 gives -38,
                // and the trigger level is then capped at -45.5.
                PeakPower = -40 + AmpCorrection;

                double traditionalTriggerLevelLimit = -47.5 + AmpCorrection;
                if (TriggerLevel > traditionalTriggerLevelLimit)
                {
                    TriggerLevel = traditionalTriggerLevelLimit;
                }

                // Expected power is set on the logical steps and does not include AmpCorrection.
                for (int i = 0; i < this.NumberOfLogicalAnalysisSteps; ++i)
                {
                    AnalysisStepDescriptor asd = LogicalAnalysisStep(i);

                    asd.ExpectedPower = (double)(-40.0);
                } // end for
            }

            if (HasBasicPAvTMeas)
            {
                // Filter taps are only loaded when a PAvT measurement was found in the step loop
                // above.
                getBasicPAvTChFilterTaps();
            }
        }

        /// <summary>
        /// Called on a primary to count the OPT_LOWER_PXA acquisitions in its group, scanning
        /// forward until a NONE or PRIMARY acquisition ends the group; other secondary types are
        /// skipped without ending the scan.
        /// </summary>
        private int GetLowerAcquisitionCount()
        {
            Agilent.SA.Utils.AssertUtil.DebugAssert(@"I must be primary", CooperationType == ListSequencerCooperationType.PRIMARY, "", "");
            int lowerCount = 0;

            // Starting at AcquisitionNumber begins with the entry right after this one.
            for (int i = this.AcquisitionNumber; i < mSequence.NumberOfAcquisitions; i++)
            {
                ListSequencerCooperationType type = this.mSequence.Acquisition(i).CooperationType;
                if (type == ListSequencerCooperationType.OPT_LOWER_PXA)
                {
                    lowerCount += 1;
                }
                else if (type == ListSequencerCooperationType.NONE
                    || type == ListSequencerCooperationType.PRIMARY)
                {
                    break;
                }
            }

            Agilent.SA.Utils.AssertUtil.DebugAssert("Cannot find lower acquisition", lowerCount > 0, "", "");
            return lowerCount;
        }

        private void getBasicPAvTChFilterTaps()
        {
            // The variable must hold this enum type; a value matching no case below leaves the
            // previous taps and count in place.
            ListSequencerDiscretePAvTFilterType type = (ListSequencerDiscretePAvTFilterType)m_Variables["Basic Discrete PAvT Filter Type"].Value;

            switch (type)
            {
                case ListSequencerDiscretePAvTFilterType.GAUSS_13p5_TAPS:
                    {
                        mChFilterTapCount = 14;
                        mChFilterTaps = new double[14]
                        {
                            -0.006214049587562687,
                            -0.018124014734318912,
                            -0.022014470305224375,
                            0.007891599133218422,
                            0.08562343587232255,
                            0.18886455643737557,
                            0.26371750523852605,
                            0.26371750523852605,
                            0.18886455643737557,
                            0.08562343587232255,
                            0.007891599133218422,
                            -0.022014470305224375,
                            -0.018124014734318912,
                            -0.006214049587562687,
                        };
                        break;
                    }
            
                case ListSequencerDiscretePAvTFilterType.RRC_65_TAPS:
                    {
                        mChFilterTapCount = 23;
                        mChFilterTaps = new double[23]
                        {
                            -0.000318382618711865,
                            -0.00175289560665393,
                            -0.00511495010554404,
                            -0.00999301555574166,
                            -0.0135459388148258,
                            -0.0102569569416557,
                            0.00623059341150341,
                            0.0394566777192475,
                            0.0865190807529301,
                            0.137041597830111,
                            0.176225014101884,
                            0.191018351654913,
                            0.176225014101884,
                            0.137041597830111,
                            0.0865190807529301,
                            0.0394566777192475,
                            0.00623059341150341,
                            -0.0102569569416557,
                            -0.0135459388148258,
                            -0.00999301555574166,
                            -0.00511495010554404,
                            -0.00175289560665393,
                            -0.000318382618711865,
                        };
                        break;
                    }
        
                case ListSequencerDiscretePAvTFilterType.RRC_99_TAPS:
                    {
                        mChFilterTapCount = 37;
                        mChFilterTaps = new double[37]
                        {
                            0.000140191380746674,
                            0.000169872042315005,
                            -2.94732693192926E-05,
                            -0.000695859819525881,
                            -0.00205360435129582,
                            -0.00417803568845479,
                            -0.00683669153818613,
                            -0.00936475824401785,
                            -0.0106405566507231,
                            -0.0092148202701974,
                            -0.00360304317274437,
                            0.0073045319733648,
                            0.0238174601943623,
                            0.0451344276020101,
                            0.0692685582059481,
                            0.0932736425945126,
                            0.113753770645329,
                            0.127547144142933,
                            0.132414488445884,
                            0.127547144142933,
                            0.113753770645329,
                            0.0932736425945126,
                            0.0692685582059481,
                            0.0451344276020101,
                            0.0238174601943623,
                            0.0073045319733648,
                            -0.00360304317274437,
                            -0.0092148202701974,
                            -0.0106405566507231,
                            -0.00936475824401785,
                            -0.00683669153818613,
                            -0.00417803568845479,
                            -0.00205360435129582,
                            -0.000695859819525881,
                            -2.94732693192926E-05,
                            0.000169872042315005,
                            0.000140191380746674,
                        };
                        break;
                    }

                case ListSequencerDiscretePAvTFilterType.RRC_385_TAPS:
                    {
                        mChFilterTapCount = 129;
                        mChFilterTaps = new double[129]
                        {
                             -0.000128593431859463,
                             -8.28087202112173E-05,
                             -0.000120728811010127,
                             -0.000165298919312013,
                             -0.000215149549673913,
                             -0.000268048092413518,
                             -0.000320878586782159,
                             -0.000369639066045055,
                             -0.000409534608752957,
                             -0.000435125814607975,
                             -0.000440585211085247,
                             -0.000419993568782727,
                             -0.000367732661319278,
                             -0.000278940561922126,
                             -0.000149970938425562,
                             2.1095641531021E-05,
                             0.000233987216441799,
                             0.000485826024708261,
                             0.000770783047099447,
                             0.00107989022237959,
                             0.00140096168144512,
                             0.00171873411478285,
                             0.00201521694780176,
                             0.00227020297245585,
                             0.00246203970712928,
                             0.00256858152006236,
                             0.00256831015874988,
                             0.00244165043571882,
                             0.00217236712157818,
                             0.00174852240835424,
                             0.00116455962551003,
                             0.000421732727307346,
                             -0.000470247040271708,
                             -0.00149304436964259,
                             -0.00261881880841962,
                             -0.00381051192684825,
                             -0.00502223904921543,
                             -0.0062000313696058,
                             -0.00728330751693992,
                             -0.00820669385441858,
                             -0.00890205016857425,
                             -0.00930103405894979,
                             -0.00933789900687941,
                             -0.0089522964476871,
                             -0.00809209431384014,
                             -0.00671621380760644,
                             -0.00479713300729615,
                             -0.00232304194987237,
                             0.000700586955988209,
                             0.00424989650586477,
                             0.00828220784150952,
                             0.012736385829825,
                             0.0175339222852383,
                             0.0225807171486847,
                             0.0277695547972771,
                             0.0329831701648583,
                             0.0380978159892698,
                             0.0429873381558106,
                             0.0475272242850662,
                             0.0515989359004578,
                             0.0550938991267736,
                             0.0579174378534038,
                             0.0599920884280324,
                             0.0612604451548396,
                             0.0616871944846316,
                             0.0612604451548396,
                             0.0599920884280324,
                             0.0579174378534038,
                             0.0550938991267736,
                             0.0515989359004578,
                             0.0475272242850662,
                             0.0429873381558106,
                             0.0380978159892698,
                             0.0329831701648583,
                             0.0277695547972771,
                             0.0225807171486847,
                             0.0175339222852383,
                             0.012736385829825,
                             0.00828220784150952,
                             0.00424989650586477,
                             0.000700586955988209,
                             -0.00232304194987237,
                             -0.00479713300729615,
                             -0.00671621380760644,
                             -0.00809209431384014,
                             -0.0089522964476871,
                             -0.00933789900687941,
                             -0.00930103405894979,
                             -0.00890205016857425,
                             -0.00820669385441858,
                             -0.00728330751693992,
                             -0.0062000313696058,
                             -0.00502223904921543,
                             -0.00381051192684825,
                             -0.00261881880841962,
                             -0.00149304436964259,
                             -0.000470247040271708,
                             0.000421732727307346,
                             0.00116455962551003,
                             0.00174852240835424,
                             0.00217236712157818,
                             0.00244165043571882,
                             0.00256831015874988,
                             0.00256858152006236,
                             0.00246203970712928,
                             0.00227020297245585,
                             0.00201521694780176,
                             0.00171873411478285,
                             0.00140096168144512,
                             0.00107989022237959,
                             0.000770783047099447,
                             0.000485826024708261,
                             0.000233987216441799,
                             2.1095641531021E-05,
                             -0.000149970938425562,
                             -0.000278940561922126,
                             -0.000367732661319278,
                             -0.000419993568782727,
                             -0.000440585211085247,
                             -0.000435125814607975,
                             -0.000409534608752957,
                             -0.000369639066045055,
                             -0.000320878586782159,
                             -0.000268048092413518,
                             -0.000215149549673913,
                             -0.000165298919312013,
                             -0.000120728811010127,
                             -8.28087202112173E-05,
                             -0.000128593431859463,
                        };
                        break;
                    }
        
                case ListSequencerDiscretePAvTFilterType.RRC_143_TAPS:
                    {
                        mChFilterTapCount = 63;
                        mChFilterTaps = new double[63]
                        {
                            0.000217639269906767,
                            -0.000349226922450569,
                            -0.000179855495903701,
                            0.000567754093856613,
                            -0.000884909588828988,
                            0.000351696255973138,
                            0.000832122802130126,
                            -0.00196942916254038,
                            0.00184043443215316,
                            8.02914693666571E-05,
                            -0.00291451191707622,
                            0.00447444543905362,
                            -0.00276833758451566,
                            -0.00211389479867961,
                            0.00720793992220766,
                            -0.00817635127537396,
                            0.00257462915618921,
                            0.00732898868562724,
                            -0.0147818235523829,
                            0.0126440905614609,
                            0.000797938167436237,
                            -0.0185389423599949,
                            0.0275272565320915,
                            -0.0170140894048307,
                            -0.0121594190280549,
                            0.0439774776493135,
                            -0.0533974180177099,
                            0.0202267647859846,
                            0.0569729144705543,
                            -0.155925754690716,
                            0.239015976085788,
                            0.728589898640049,
                            0.239015976085788,
                            -0.155925754690716,
                            0.0569729144705543,
                            0.0202267647859846,
                            -0.0533974180177099,
                            0.0439774776493135,
                            -0.0121594190280549,
                            -0.0170140894048307,
                            0.0275272565320915,
                            -0.0185389423599949,
                            0.000797938167436237,
                            0.0126440905614609,
                            -0.0147818235523829,
                            0.00732898868562724,
                            0.00257462915618921,
                            -0.00817635127537396,
                            0.00720793992220766,
                            -0.00211389479867961,
                            -0.00276833758451566,
                            0.00447444543905362,
                            -0.00291451191707622,
                            8.02914693666571E-05,
                            0.00184043443215316,
                            -0.00196942916254038,
                            0.000832122802130126,
                            0.000351696255973138,
                            -0.000884909588828988,
                            0.000567754093856613,
                            -0.000179855495903701,
                            -0.000349226922450569,
                            0.000217639269906767,
                        };
                        break;
                    }
            }
        }

        /// <summary>
        /// Fills the main-channel sample interval, IF bandwidth and noise bandwidth when no step
        /// asked for any. Every branch keeps the sample rate at 1.25 times the IF bandwidth, since
        /// 2 * 5/8 is also 1.25. Example: LTE 10 MHz gives 1 / 12.5e6 = 80 ns.
        /// </summary>
        protected virtual void SetDefaultIFBWParamsByRadioStd()
        {
            ListSequencerRadioStandard rs = RadioStandard;
            switch (rs)
            {
                case ListSequencerRadioStandard.CDMA2000:
                    mSampleIntervalRequired = 1.0 / (1.55e6 * 1.25);
                    mIFBWRequired = 1.55e6;
                    mIFBWNoise = mIFBWRequired;
                    break;
                case ListSequencerRadioStandard.ONEXEVDO:
                    mSampleIntervalRequired = 1.0 / (1.55e6 * 1.25);
                    mIFBWRequired = 1.55e6;
                    mIFBWNoise = mIFBWRequired;
                    break;
                case ListSequencerRadioStandard.W_CDMA:
                    mSampleIntervalRequired = 1.0 / (5e6 * 1.25);
                    mIFBWRequired = 5e6;
                    mIFBWNoise = mIFBWRequired;
                    break;
                case ListSequencerRadioStandard.GSM_EDGE:
                case ListSequencerRadioStandard.EDGE_EVOLUTION:
                    mSampleIntervalRequired = 1.0 / (510e3 * 1.25);
                    mIFBWRequired = 510e3;
                    mIFBWNoise = mIFBWRequired;
                    break;
                case ListSequencerRadioStandard.LTE_FDD:
                    // Requires AcqModeInterface to be an LteFddInterface; any other type makes the
                    // cast return null and the next line throws.
                    LteFddInterface lteFddInterface = this.AcqModeInterface as LteFddInterface;
                    LteBWType bwFdd = (LteBWType)lteFddInterface.Cevm.BebopHandler.LteTransmissionBW;

                    mIFBWRequired = getLteIFBW(bwFdd);
                    mIFBWNoise = mIFBWRequired;
                    mSampleIntervalRequired = 1e0 / (mIFBWRequired * 2 * 5.0 / 8.0);
                    break;
                case ListSequencerRadioStandard.LTE_TDD:
                    LteTddInterface lteTddInterface = this.AcqModeInterface as LteTddInterface;
                    LteBWType bwTdd = (LteBWType)lteTddInterface.Cevm.BebopHandler.LteTransmissionBW;

                    mIFBWRequired = getLteIFBW(bwTdd);
                    mIFBWNoise = mIFBWRequired;
                    mSampleIntervalRequired = 1e0 / (mIFBWRequired * 2 * 5.0 / 8.0);
                    break;
                case ListSequencerRadioStandard.TD_SCDMA:
                    mSampleIntervalRequired = 1.0 / (1.5e6 * 1.25);
                    mIFBWRequired = 1.5 * 1e6;
                    mIFBWNoise = mIFBWRequired;
                    break;
                case ListSequencerRadioStandard.WLAN:
                    // Requires AcqModeInterface to be a WlanInterface; an unlisted WLAN standard
                    // yields 0.
                    mIFBWRequired = getWlanIFBW();
                    mSampleIntervalRequired = 1.0 / (mIFBWRequired * 2 * 5.0 / 8.0);
                    mIFBWNoise = mIFBWRequired;
                    break;
                case ListSequencerRadioStandard.ONEEV_DX:
                    mSampleIntervalRequired = 1.0 / (3.0e6 * 2 * 5.0 / 8.0);
                    mIFBWRequired = 3e6;
                    mIFBWNoise = mIFBWRequired;
                    break;
                default:
                    // Uses the power channel values, so SetDefaultChannelFitlerParamsByRadioStd
                    // must have run first, as OnSetup arranges.
                    if (HasBasicPowerMeas)
                    {
                        if (mPwrChFilterType == ListSequencerBandwidthFilterType.EXTERNAL)
                        {
                            mIFBWRequired = mPwrChIFBWRequired;
                        }
                        else
                        {
                            mIFBWRequired = mPwrChFilterBW;
                        }
                        mIFBWNoise = mIFBWRequired;
                        mSampleIntervalRequired = 1.0 / (mIFBWRequired * 2 * 5.0 / 8.0);
                    }
                    else
                    {
                        // 0.8 µs is 1 / 1.25e6, the same 1.25 ratio to the 1 MHz IF bandwidth.
                        mSampleIntervalRequired = 0.8e-6;        // 1.25MHz
                        mIFBWRequired = 1e6;
                        mIFBWNoise = mIFBWRequired;
                    }
                    break;
            }
        }

        /// <summary>
        /// Loads the basic power channel filter settings for the radio standard. Most standards
        /// read four sequence variables whose values must unbox to the cast types; LTE, 1xEV-DX and
        /// WLAN use fixed rules. The last step chooses mPwrMeasBW, which
        /// PowerResultsRemoveNoiseFloor uses.
        /// </summary>
        protected virtual void SetDefaultChannelFitlerParamsByRadioStd()
        {
            ListSequencerRadioStandard rs = RadioStandard;
            switch (rs)
            {
                case ListSequencerRadioStandard.CDMA2000:
                    mPwrChSampleIntervalRequired = 1.0 / (1.55e6 * 1.25);
                    mPwrChIFBWRequired = (double)m_Variables["Basic TxPower Cdma2000 Digital IF BW"].Value;
                    mPwrChFilterType = (ListSequencerBandwidthFilterType)m_Variables["Basic TxPower Cdma2000 Filter Type"].Value;
                    mPwrChFilterBW = (double)m_Variables["Basic TxPower Cdma2000 Filter BW"].Value;
                    mPwrChFilterAlpha = (double)m_Variables["Basic TxPower Cdma2000 Filter Alpha"].Value;
                    break;
                case ListSequencerRadioStandard.ONEXEVDO:
                    mPwrChSampleIntervalRequired = 1.0 / (1.55e6 * 1.25);
                    mPwrChIFBWRequired = (double)m_Variables["Basic TxPower OnexEvdo Digital IF BW"].Value;
                    mPwrChFilterType = (ListSequencerBandwidthFilterType)m_Variables["Basic TxPower OnexEvdo Filter Type"].Value;
                    mPwrChFilterBW = (double)m_Variables["Basic TxPower OnexEvdo Filter BW"].Value;
                    mPwrChFilterAlpha = (double)m_Variables["Basic TxPower OnexEvdo Filter Alpha"].Value;
                    break;
                case ListSequencerRadioStandard.W_CDMA:
                    mPwrChSampleIntervalRequired = 1.0 / (5e6 * 1.25);
                    mPwrChIFBWRequired = (double)m_Variables["Basic TxPower WcdmaHspa Digital IF BW"].Value;
                    // The stored RRC state picks RRC when true and EXTERNAL when false.
                    mPwrChFilterType = (bool)m_Variables["Basic TxPower WcdmaHspa RRC Filter State"].Value ? ListSequencerBandwidthFilterType.RRC : ListSequencerBandwidthFilterType.EXTERNAL;
                    mPwrChFilterBW = (double)m_Variables["Basic TxPower WcdmaHspa Filter BW"].Value;
                    mPwrChFilterAlpha = (double)m_Variables["Basic TxPower WcdmaHspa Filter Alpha"].Value;
                    break;
                case ListSequencerRadioStandard.GSM_EDGE:
                case ListSequencerRadioStandard.EDGE_EVOLUTION:
                    mPwrChSampleIntervalRequired = 1.0 / (510e3 * 1.25);
                    mPwrChIFBWRequired = (double)m_Variables["Basic TxPower GsmEdge Digital IF BW"].Value;
                    mPwrChFilterType = (ListSequencerBandwidthFilterType)m_Variables["Basic TxPower GsmEdge Filter Type"].Value;
                    mPwrChFilterBW = (double)m_Variables["Basic TxPower GsmEdge Filter BW"].Value;
                    mPwrChFilterAlpha = (double)m_Variables["Basic TxPower GsmEdge Filter Alpha"].Value;
                    break;
                case ListSequencerRadioStandard.LTE_FDD:
                    LteFddInterface lteFddInterface = this.AcqModeInterface as LteFddInterface;
                    LteBWType bwFdd = (LteBWType)lteFddInterface.Cevm.BebopHandler.LteTransmissionBW;

                    mPwrChFilterBW = getLteIFBW(bwFdd);
                    // The IF bandwidth is 1.6 times the channel bandwidth. Example: 20 MHz gives
                    // 32 MHz IF and a sample interval of 1 / 40e6 = 25 ns.
                    mPwrChIFBWRequired = mPwrChFilterBW * 1.6;
                    mPwrChFilterType = ListSequencerBandwidthFilterType.FIXED_LTE;
                    mPwrChSampleIntervalRequired = 1e0 / (mPwrChIFBWRequired * 2 * 5.0 / 8.0);           // 5/8 = 0.625
                    mPwrChFilterAlpha = 0.1;
                    break;
                case ListSequencerRadioStandard.LTE_TDD:
                    LteTddInterface lteTddInterface = this.AcqModeInterface as LteTddInterface;
                    LteBWType bwTdd = (LteBWType)lteTddInterface.Cevm.BebopHandler.LteTransmissionBW;

                    mPwrChFilterBW = getLteIFBW(bwTdd);
                    mPwrChIFBWRequired = mPwrChFilterBW * 1.6;
                    mPwrChFilterType = ListSequencerBandwidthFilterType.FIXED_LTE;
                    mPwrChSampleIntervalRequired = 1e0 / (mPwrChIFBWRequired * 2 * 5.0 / 8.0);
                    mPwrChFilterAlpha = 0.1;
                    break;
                case ListSequencerRadioStandard.TD_SCDMA:
                    mPwrChSampleIntervalRequired = 1.0 / (1.5e6 * 1.25);
                    mPwrChIFBWRequired = (double)m_Variables["Basic TxPower Tdscdma Digital IF BW"].Value;
                    mPwrChFilterType = (bool)m_Variables["Basic TxPower Tdscdma RRC Filter State"].Value ? ListSequencerBandwidthFilterType.RRC : ListSequencerBandwidthFilterType.EXTERNAL;
                    mPwrChFilterBW = (double)m_Variables["Basic TxPower Tdscdma Filter BW"].Value;
                    mPwrChFilterAlpha = (double)m_Variables["Basic TxPower Tdscdma Filter Alpha"].Value;
                    break;
                case ListSequencerRadioStandard.ONEEV_DX:
                    mPwrChSampleIntervalRequired = 1.0 / (3.0e6 * 2 * 5.0 / 8.0);
                    mPwrChIFBWRequired = 3e6;
                    mPwrChFilterType = (ListSequencerBandwidthFilterType)ListSequencerBandwidthFilterType.EXTERNAL;
                    // Filter type is EXTERNAL, so mPwrMeasBW below becomes the 3 MHz IF bandwidth.
                    mPwrChFilterBW = mPwrChIFBWRequired;
                    mPwrChFilterAlpha = 0.22;
                    break;
                case ListSequencerRadioStandard.WLAN:
                    mPwrChFilterBW = getWlanIFBW();
                    mPwrChIFBWRequired = mPwrChFilterBW;
                    mPwrChFilterType = ListSequencerBandwidthFilterType.EXTERNAL;
                    mPwrChSampleIntervalRequired = 1e0 / (mPwrChIFBWRequired * 2 * 5.0 / 8.0);           // 5/8 = 0.625
                    mPwrChFilterAlpha = 0.22;
                    break;
                default:
                    mPwrChSampleIntervalRequired = 0.8e-6;    // 1.25MHz
                    mPwrChIFBWRequired = (double)m_Variables["Basic TxPower None Digital IF BW"].Value;
                    mPwrChFilterType = (ListSequencerBandwidthFilterType)m_Variables["Basic TxPower None Filter Type"].Value;
                    mPwrChFilterBW = (double)m_Variables["Basic TxPower None Filter BW"].Value;
                    mPwrChFilterAlpha = (double)m_Variables["Basic TxPower None Filter Alpha"].Value;
                    break;
            }

            // update Pwr Meas BW       
            if (mPwrChFilterType == ListSequencerBandwidthFilterType.EXTERNAL)
            {
                mPwrMeasBW = mPwrChIFBWRequired;
            }
            else
            {
                mPwrMeasBW = mPwrChFilterBW;
            }
        }

        // helper function
        private double getLteIFBW(LteBWType bw)
        {
            // Remains 0 for any LTE bandwidth not listed.
            double chanIFBW = 0;

            switch (bw)
            {
                case LteBWType.LteBw_1_4MHz:
                    chanIFBW = 1.4 * 1e6;
                    break;
                case LteBWType.LteBw_3MHz:
                    chanIFBW = 3 * 1e6;
                    break;
                case LteBWType.LteBw_5MHz:
                    chanIFBW = 5 * 1e6;
                    break;
                case LteBWType.LteBw_10MHz:
                    chanIFBW = 10 * 1e6;
                    break;
                case LteBWType.LteBw_15MHz:
                    chanIFBW = 15 * 1e6;
                    break;
                case LteBWType.LteBw_20MHz:
                    chanIFBW = 20 * 1e6;
                    break;
            }
            return chanIFBW;
        }

        private double getWlanIFBW()
        {
            // Requires AcqModeInterface to be a WlanInterface, otherwise the next line throws.
            WlanInterface wlanInterface = this.AcqModeInterface as WlanInterface;
            WLANRadioStandard wlanBw = wlanInterface.WlanEvm.RadioStandard;

            // Remains 0 for any WLAN standard not listed.
            double chanIFBW = 0;

            switch (wlanBw)
            {
                case WLANRadioStandard.CUSTOMWIFI:
                case WLANRadioStandard.WLAN_11A:
                case WLANRadioStandard.WLAN_11J:
                case WLANRadioStandard.WLAN_11P:
                case WLANRadioStandard.WLAN_80211P_10_mhz_preset:
                    chanIFBW = 25 * 1e6;
                    break;
                case WLANRadioStandard.WLAN_11N:
                case WLANRadioStandard.WLAN_11AC:
                case WLANRadioStandard.WLAN_80211P_20_mhz_preset:
                    chanIFBW = 40 * 1e6;
                    break;
                case WLANRadioStandard.WLAN_11AC_80:
                case WLANRadioStandard.WLAN_11AC_80_MHZ_PRESET:
                    chanIFBW = 80 * 1e6;
                    break;
                case WLANRadioStandard.WLAN_11AC_160:
                case WLANRadioStandard.WLAN_HT_VHT_160_MHZ_PRESET:
                    chanIFBW = 160 * 1e6;
                    break;
                case WLANRadioStandard.WLAN_11B:
                    chanIFBW = 22 * 1e6;
                    break;

            }

            return chanIFBW;
        }

        #endregion

        #region Misc
        public override string ToString()
        {
            // Invariant culture keeps numbers in the same form regardless of the host locale.
            string description = String.Format(CultureInfo.InvariantCulture,
            @"
    Acquisition Descriptor ({0} total measurements)
        Unique Identifier {15}
        Radio Standard .  .  .  .  .  .  .  {0}
        Radio Band  .  .  .  .  .  .  .  .  {1}
        Frequency/Channel .  .  .  .  .  .  {2:N} MHz
        AverageCount.  .  .  .  .  .  .  .  {3}
        Peak Power  .	.  .  .  .  .  .  .  {4} dBm
        Input Gain  .  .  .  .  .  .  .  .  {5} dB
        Transition Time  .  .  .  .  .  .  .{6}
        Duration .  .  .  .  .  .  .  .  .  {7} ms
        Trigger Source .  .  .  .  .  .  .  {8}
        Trigger Level  .  .  .  .  .  .  .  {9}
        Trigger Delay  .  .  .  .  .  .  .  {10} ms
        Trigger Holdoff.  .  .  .  .  .  .  {11} ms
        Output Trigger .  .  .  .  .  .  .  {12}
        Multiport Adapter Input Port.  .  .  .  .  {13}
        Multiport Adapter Preamp .  .  .  .  .  .  {14}
"
            , RadioStandard
            , RadioBand
            , Frequency
            , AverageCount
            , PeakPower
            , InputGain
            , TransitionTime
            , AcquisitionDuration
            , TriggerSource
            , TriggerLevel
            , TriggerDelay
            , TriggerHoldoff
            , OutputTrigger
            , MPAdapterInputPort
            , MPAdapterPreamp
            , mUniqueIdentifier
            );

            // Appends the text of each logical step after the acquisition fields.
            foreach (AnalysisStepDescriptor asd in mAnalysisSteps)
            {
                description += asd.ToString();
            }

            return description;
        }

        /// <summary>
        /// Orders physical steps by end time (offset plus interval), then by offset, then by step
        /// number; see CompareByAnalysisStepOffset.
        /// </summary>
        public void ResortPhysicalAnalysisStep()
        {
            mPhysicalAnalysisSteps.Sort(CompareByAnalysisStepOffset);
        }

        /// <summary>
        /// update the list of the xruns per accumulation
        /// </summary>
        public void UpdatePhysicalPowerAccMeasurement()
        {
            // Collects power-accumulation measurements from physical steps that have one and a
            // nonzero measurement interval, then sorts them by measurement offset; entries are
            // added to the existing list, which is not cleared here.
            for (int i = 0; i < NumberOfPhysicalAnalysisSteps; i++)
            {
                AnalysisStepDescriptor step = PhysicalAnalysisStep(i);
                if (step.PowerAccMeasurement != null)
                {
                    if (step.MeasurementInterval != 0)
                    {
                        // it's power meas, otherwise step.PowerAccMeasurement should be null
                        mPhysicalPowerAccMeasList.Add(step.PowerAccMeasurement);
                    }
                }
            }

            mPhysicalPowerAccMeasList.Sort(CompareByMeasurementOffset);
        }

        public virtual void ConstructCooperation()
        {
            // Found before the switch, so secondaries locate the primary that comes before them in
            // the sequence.
            AcquisitionDescriptor primaryAcq = FindOutPrimaryAcquisition();

            switch (CooperationType)
            {
                case ListSequencerCooperationType.NONE:
                    CooperatedIndex = -1;
                    break;
                // A primary scans the acquisitions after it until a NONE or PRIMARY, ORs their
                // methods into its own and numbers each kind of secondary. Example: LOWER, LOWER,
                // UPPER, UPPER gets lower indexes 0 and 1, upper indexes 0 and 1, and method SPAN.
                case ListSequencerCooperationType.PRIMARY:
                    {
                        CooperatedIndex = -1;

                        int index_for_lower = 0;
                        int index_for_upper = 0;
                        // OPT_AUX secondaries are numbered from 1, unlike the span secondaries,
                        // which start at 0.
                        int index_for_not_pxa = 1;

                        // This acquisition's zero-based index; the scan starts at the next one.
                        int startIndex = AcquisitionNumber - 1;

                        // Cleared before ORing so repeated calls do not keep methods from an
                        // earlier layout.
                        this.AcqCooperationMethod = CooperationMethod.NONE;

                        for (int i = startIndex + 1; i < mSequence.NumberOfAcquisitions; i++)
                        {
                            if (mSequence.Acquisition(i).CooperationType == ListSequencerCooperationType.PRIMARY ||
                                mSequence.Acquisition(i).CooperationType == ListSequencerCooperationType.NONE)
                            {
                                break;
                            }

                            if (mSequence.Acquisition(i).CooperationType == ListSequencerCooperationType.RANGE)
                            {
                                this.AcqCooperationMethod |= CooperationMethod.RANGE;
                            }
                            else if (mSequence.Acquisition(i).CooperationType == ListSequencerCooperationType.OPT_LOWER_PXA)
                            {
                                this.AcqCooperationMethod |= CooperationMethod.SPAN;
                                mSequence.Acquisition(i).CooperatedIndex = index_for_lower++;
                            }
                            else if (mSequence.Acquisition(i).CooperationType == ListSequencerCooperationType.OPT_UPPER_AUX)
                            {
                                this.AcqCooperationMethod |= CooperationMethod.SPAN;
                                mSequence.Acquisition(i).CooperatedIndex = index_for_upper++;
                            }
                            else if (mSequence.Acquisition(i).CooperationType == ListSequencerCooperationType.OPT_AUX)
                            {
                                this.AcqCooperationMethod |= CooperationMethod.SWMIMO;
                                mSequence.Acquisition(i).CooperatedIndex = index_for_not_pxa++;
                            }
                        }
                        Agilent.SA.Utils.AssertUtil.DebugAssert("lower index should be equal to upper index", index_for_lower == index_for_upper, "", "");
                        break;
                    }
                case ListSequencerCooperationType.OPT_LOWER_PXA:
                    this.AcqCooperationMethod = CooperationMethod.SPAN;
                    break;
                case ListSequencerCooperationType.OPT_UPPER_AUX:
                    this.AcqCooperationMethod = CooperationMethod.SPAN;
                    break;
                case ListSequencerCooperationType.RANGE:
                    this.AcqCooperationMethod = CooperationMethod.RANGE;
                    break;
                case ListSequencerCooperationType.OPT_AUX:
                    this.AcqCooperationMethod = CooperationMethod.SWMIMO;
                    break;
            }

            // Each secondary must run this after the primary's pass has set its CooperatedIndex,
            // because OnSetup uses both values.
            PrimaryCooperator = primaryAcq;

            // Only cooperating acquisitions pass the call down to their physical steps.
            if (CooperationType != ListSequencerCooperationType.NONE)
            {
                for (int i = 0; i < NumberOfPhysicalAnalysisSteps; i++)
                {
                    AnalysisStepDescriptor asd = PhysicalAnalysisStep(i);
                    asd.ConstructCooperation();
                }
            }
        }

        /// <summary>
        /// Default mapping of one physical step per logical step; overriding changes what is
        /// counted, readied, aborted and waited for.
        /// </summary>
        protected virtual void UpdatePhysicalAnalysisStep(AnalysisStepDescriptor analysis)
        {
            mPhysicalAnalysisSteps.Add(analysis);
        }

        protected virtual void ReleasePhyicalAnalysisStep()
        {
            mPhysicalAnalysisSteps.Clear();
        }

        /// <summary>
        /// Null entries sort first; the rest are ordered by their step's MeasurementOffset, and
        /// each AnalysisStep is assumed to be an AnalysisStepDescriptor.
        /// </summary>
        private static int CompareByMeasurementOffset(BasicPowerMeasurementDescriptor measX, BasicPowerMeasurementDescriptor measY)
        {
            if (measX == null)
            {
                if (measY == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else if (measY == null)
            {
                return 1;
            }
            else
            {
                AnalysisStepDescriptor stepX = measX.AnalysisStep as AnalysisStepDescriptor;
                AnalysisStepDescriptor stepY = measY.AnalysisStep as AnalysisStepDescriptor;

                return stepX.MeasurementOffset.CompareTo(stepY.MeasurementOffset);
            }
        }

        /// <summary>
        /// Null entries sort first. Example: A with offset 0 and interval 10 ends at 10, B with
        /// offset 2 and interval 5 ends at 7, so B comes before A; equal ends fall back to offset,
        /// then step number.
        /// </summary>
        private static int CompareByAnalysisStepOffset(AnalysisStepDescriptor stepX, AnalysisStepDescriptor stepY)
        {
            if (stepX == null)
            {
                if (stepY == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else if (stepY == null)
            {
                return 1;
            }
            else
            {
                double OffsetX = stepX.MeasurementOffset;
                double OffsetY = stepY.MeasurementOffset;
                double EndX = OffsetX + stepX.MeasurementInterval;
                double EndY = OffsetY + stepY.MeasurementInterval;

                if (EndX < EndY)
                {
                    return -1;
                }
                else if (EndX == EndY)
                {
                    if (OffsetX < OffsetY)
                    {
                        return -1;
                    }
                    else if (OffsetX == OffsetY)
                    {
                        return stepX.AnalysisStepNumber.CompareTo(stepY.AnalysisStepNumber);
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    return 1;
                }
            }
        }

        /// <summary>
        /// Finds the primary: null for NONE, this for PRIMARY, otherwise the nearest earlier
        /// PRIMARY, with the backward scan stopping at a NONE.
        /// </summary>
        private AcquisitionDescriptor FindOutPrimaryAcquisition()
        {
            AcquisitionDescriptor primary = null;

            if (CooperationType == ListSequencerCooperationType.NONE)
            {
                primary = null;
            }
            else if (CooperationType == ListSequencerCooperationType.PRIMARY)
            {
                primary = this;
            }
            else
            {
                int startIndex = AcquisitionNumber - 1;

                // Starts at the entry before this one, since startIndex is this acquisition's own
                // zero-based index.
                for (int i = startIndex - 1; i >= 0; i--)
                {
                    if (mSequence.Acquisition(i).CooperationType == ListSequencerCooperationType.NONE)
                    {
                        break;
                    }
                    else if (mSequence.Acquisition(i).CooperationType == ListSequencerCooperationType.PRIMARY)
                    {
                        primary = mSequence.Acquisition(i);
                        break;
                    }
                }

                Agilent.SA.Utils.AssertUtil.DebugAssert("Primary Acquisition is not found", (primary != null), "", "");
            }

            return primary;
        }

        #endregion

        #region MacEngineBase Override
        protected override void ConstructVariables()
        {
            // Nothing to build here; variables come from the sequence in doConstruction.
            return;
        }

        #endregion

        /// <summary>
        // This function checks for ResultAvailableEvent
        /// </summary>
        public bool ResultAvailable
        {
            // A zero timeout polls the event without blocking.
            get { return mResultAvailableEvent.WaitOne(0); }
        }

        public void WaitForResults()
        {
            // Blocks until completion, AbortTask or Dispose sets the event; for a primary in a
            // group, the group's last acquisition sets it.
            mResultAvailableEvent.WaitOne();
        }

        /// <summary>
        /// Aborts the base task, then each physical step, then sets the result event so threads in
        /// WaitForResults return.
        /// </summary>
        protected override void AbortTask()
        {
            // This processing is done in main thread, so that overridden function is called in main parthread 
            // and AbortedEvent is fired synchronously.
            base.AbortTask();

            // pass abort to child nodes
            for (int iStep = 0; iStep < NumberOfPhysicalAnalysisSteps; ++iStep)
            {
                AnalysisStepDescriptor child = this.PhysicalAnalysisStep(iStep);
                child.Abort();
            }

            this.mResultAvailableEvent.Set();
        }

        protected virtual void OnAnalysisStepAborted(object sender, EventArgs e)
        {
            // Expects SequenceAbortedEventArgs; other argument types make the cast null and the
            // next line throws.
            SequenceAbortedEventArgs aborted_args = e as SequenceAbortedEventArgs;

            // Only limit or error aborts are passed up; other step aborts are not forwarded.
            if (aborted_args.AbortForLimit || aborted_args.AbortForError)
            {
                this.NotifySequenceAborted(sender, aborted_args);
            }
        }
        
        private void NotifySequenceAborted(object sender, EventArgs e)
        {
            // Raised only while m_Aborted is false.
            if (!this.m_Aborted)  // only raise event once
            {
                SafeInvokeAbortedEvent(sender, e);
            }
        }

        /// <summary>
        /// Fired when an AnalysisStep has completed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public virtual void OnAnalysisStepCompleted(object sender, EventArgs args)
        {
            // Counts down step completions and, on the last one, post-processes and signals
            // results. A standalone acquisition handles itself; in a cooperating group only the
            // last member post-processes and signals the primary. The completed event is raised
            // outside the lock.
            bool isComplete = false;

            // guard region: this call must be atomic
            lock (mSyncObj)
            {
                // When we've finished the last step, we can get to work doing the post processing.
                mAnalysisStepCompletionEventsRemaining--;

                // PAL must be set in last case only 
                isComplete = (mAnalysisStepCompletionEventsRemaining == 0);

                // After an abort every later step completion also enters this block.
                if (isComplete || this.m_Aborted)
                {
                    // we should set mResultAvailableEvent only once, 
                    // because AcquisitionDescriptor could be released by SequenceDescriptor
                    mAcquistionIntegrity = IntegrityResult.INTEGRITY_OK;  // simple integrity piercolation
                    mAcquisitionPassFail = -1;

                    if (this.CooperationType == ListSequencerCooperationType.NONE)
                    {
                        // Integrity and pass/fail are reset just above, then rebuilt from the
                        // steps before the event is set.
                        PostProcess();
                        this.mResultAvailableEvent.Set();
                    }
                    else if (this.IsTheLastCooperatedAcquisition)
                    {
                        AcquisitionDescriptor primaryAcquisition = this.PrimaryCooperator as AcquisitionDescriptor;

                        // The primary's results cover the group, so its PostProcess and its event
                        // are triggered from the member that finishes last.
                        primaryAcquisition.PostProcess();
                        primaryAcquisition.mResultAvailableEvent.Set();
                    }

                    // A limit abort is reported through the same guarded path as step aborts.
                    if (this.mAcquisitionAbortedArgs.AbortForLimit)
                    {
                        this.NotifySequenceAborted(this, this.mAcquisitionAbortedArgs);
                    }
                } // end if
            } // end lock

            // isComplete was captured inside the lock, so only the last completion or an aborted
            // run raises the event.
            if (isComplete || this.m_Aborted)
            {   // Step for completed measurement has been processed. 
                // Raise SequenceComplete event out of the lock region                  
                this.NotifySequenceCompleted();
            }
        }

        protected virtual void NotifySequenceCompleted()
        {
            this.SafeInvokeCompletedEvent(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Merges one step result into the acquisition value: -1 unset, 0 pass, 1 fail. A step
        /// value other than 0 or 1 leaves it unchanged. Example: steps reporting 0, 1, 0 give 0,
        /// then 1, and it stays 1.
        /// </summary>
        protected void UpdateAcquisitionPassFail(AnalysisStepDescriptor asd)
        {
            if (this.mAcquisitionPassFail == -1)
            {
                // not yet set
                if (asd.AnalysisStepPassFail == 0)
                {
                    this.mAcquisitionPassFail = 0;
                }
                else if (asd.AnalysisStepPassFail == 1)
                {
                    this.mAcquisitionPassFail = 1;
                }
            }
            else if (this.mAcquisitionPassFail == 0 && asd.AnalysisStepPassFail == 1)
            {
                this.mAcquisitionPassFail = 1;
            }
        }

        /// <summary>
        /// Folds the logical steps' results into the acquisition; integrity values are combined
        /// with bitwise OR.
        /// </summary>
        internal virtual void PostProcess()
        {
            foreach (AnalysisStepDescriptor asd in this.mAnalysisSteps)
            {
                this.mAcquistionIntegrity |= asd.AnalysisStepIntegrity;
                this.UpdateAcquisitionPassFail(asd);
            }
        }

        /// <summary>
        /// Clears the float and double segments, then raises the allocate event so observers can
        /// set up new segments.
        /// </summary>
        public void ResetBuffer()
        {
            GetArrayManager<float>().ClearSegments();
            GetArrayManager<double>().ClearSegments();

            ArrayManagerObserver.RaiseAllocateArraySegmentsEvent();
        }
    }
}
