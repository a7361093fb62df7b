// -----------------------------------------------------------------------
// An instance of this class describes a single analysis step and the
// measurements carried out on its part of an acquisition.
// -----------------------------------------------------------------------
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;

using Keysight.NativeMemory;
using Agilent.Common.MemoryManager;
using Keysight.NativeMemory.Arrays;
using Agilent.Physics;
using Agilent.Physics.Blackbird;

using Agilent.SA.Dsp;
using Agilent.SA.Instrument;
using Agilent.SA.Types;
using Agilent.SA.Utils;

namespace Agilent.SA.MAC.Sequencer
{
    /// <summary>
    /// Holds one analysis step of an acquisition: the time window it analyses within the capture
    /// and the measurement descriptors that run on that window. The constructor builds the
    /// measurements from a bitmap and the acquisition's radio standard, prepares their resources
    /// and subscribes to each one's Completed event. After that the owner drives a cycle: OnReady
    /// resets the completion count and status, OnSetup gathers the sampling and bandwidth needs of
    /// the measurements, and Process hands sample data to them, optionally capturing or replaying
    /// simulation files first. Each completion reaches OnMeasurementCompleted, which counts down
    /// under a lock and aggregates integrity and pass/fail through PostProcess. When the count hits
    /// zero, or after an abort, it raises the step's completed event.
    /// </summary>
    [Serializable]
    public class AnalysisStepDescriptor : MacEngineBase, IAnalysisStepCompletion, ILseqDescriptor, ILseqCooperated
    {
        /// <summary>
        /// Returns the acquisition passed to the constructor; Dispose sets the field behind it to
        /// null.
        /// </summary>
        public AcquisitionDescriptor CurrentAcquisition { get { return mAcquisition; } }

        #region Overloaded Constructors
        /// <summary>
        /// Convenience overload that passes an averageIndex of -1. The simulation file names only
        /// get an "_index" suffix when AverageIndex is zero or more, so steps built here use the
        /// plain name.
        /// </summary>
        public AnalysisStepDescriptor(
            AcquisitionDescriptor ad,
            int measurementBitmap,
            int analysisStepNumber,
            double measurementOffsetInSeconds,
            double measurementIntervalInSeconds,
            double expectedPower)
            : this(ad, measurementBitmap, analysisStepNumber, measurementOffsetInSeconds, measurementIntervalInSeconds, expectedPower, -1)
        {
        }

        #endregion

        #region Private Member Variables

        /// <summary>
        /// Filled once by CreateDesiredMeasurements. Its Count is the number of completions OnReady
        /// waits for in each cycle.
        /// </summary>
        protected List<MeasurementDescriptorBase> mMeasurements;
        private double mMeasurementIntervalInSeconds;
        private double mMeasurementOffsetInSeconds;
        private Guid mUniqueIdentifier;
        protected AcquisitionDescriptor mAcquisition;
        private Guid mAcquisitionUID;
        private int mMeasurementBitmap;
        private int mAnalysisStepNumber;
        private IntegrityResult mAnalysisStepIntegrity;
        private double mExpectedPower;
        private bool m_disposed;
        private int mActualAverageCount;
        /// <summary>
        /// This field and the three below keep typed references to measurements that are also in
        /// mMeasurements, for the internal accessors. Each stays null when its bitmap bit is not
        /// set, or for the WLAN ones when the standard is not WLAN.
        /// </summary>
        private BasicPowerMeasurementDescriptor mPowerAccMeas;
        private BasicDiscretePAvTMeasurementDescriptor mPAvTMeas;
        private WlanModAccuracyMeasurementDescriptor mWlanEvmMeas;
        private WlanSwitchMimoEvmMeasDescriptor mWlanSwitchMimoEvmMeas;
        /// <summary>
        /// -1 when built through the shorter constructor; otherwise part of the simulation file
        /// name and of the key used to find the peer step in ConstructCooperation.
        /// </summary>
        private int mAverageIndex;
        /// <summary>
        /// Set to NumberOfMeasurements in OnReady and decremented once per non-abort completion
        /// with a non-null sender; guarded by mSyncObj.
        /// </summary>
        private int mNumberOfMeasurementCompletionsRemaining;
        /// <summary>
        /// Serialises OnMeasurementCompleted, because several measurements can report completion
        /// and change the countdown and status together.
        /// </summary>
        private object mSyncObj;
        /// <summary>
        /// Interleaved I/Q floats read from the simulation file by CacheSamplesFromFile, then
        /// copied into each capture by ReadSamplesFromCache.
        /// </summary>
        private float[] m_CachedSimultionBuffer;
        /// <summary>
        /// Static and keyed weakly by acquisition, so every step of one acquisition sees the
        /// frequency the Bluetooth branch saved before it overwrote the acquisition's Frequency.
        /// Entries go away when the acquisition is garbage collected.
        /// </summary>
        private static readonly ConditionalWeakTable<AcquisitionDescriptor, object> sBtOriginalFrequency = new ConditionalWeakTable<AcquisitionDescriptor, object>();

        /// <summary>
        /// Three-state result: -1 means not yet decided, otherwise the integer value of a
        /// PassFailStatus, set by UpdateAnalysisStepPassFail.
        /// </summary>
        private int mAnalysisStepPassFail = -1;
        #endregion

        /// <summary>
        /// Main constructor. It copies timing and power attributes, shares the acquisition's
        /// variable set and cooperation type, and links to the acquisition's array manager
        /// observer. Building the measurements comes last because CreateDesiredMeasurements reads
        /// m_Variables, mAcquisition and ExpectedPower.
        /// </summary>
        public AnalysisStepDescriptor(
            AcquisitionDescriptor ad,
            int measurementBitmap,
            int analysisStepNumber,
            double measurementOffsetInSeconds,
            double measurementIntervalInSeconds,
            double expectedPower,
            int averageIndex)
        {
            mAcquisition = ad;
            mAcquisitionUID = ad.UniqueIdentifier;

            mMeasurements = new List<MeasurementDescriptorBase>(4);

            mPowerAccMeas = null;
            mPAvTMeas = null;

            // Generate unique id for analysis step
            mUniqueIdentifier = Guid.NewGuid();

            // Attributes
            mMeasurementOffsetInSeconds = measurementOffsetInSeconds;
            mMeasurementIntervalInSeconds = measurementIntervalInSeconds;
            mExpectedPower = expectedPower;
            mMeasurementBitmap = measurementBitmap;
            mAnalysisStepNumber = analysisStepNumber;
            mAverageIndex = averageIndex;
            m_Variables = ad.Variables;

            // Status
            mAnalysisStepIntegrity = IntegrityResult.INTEGRITY_OK;
            mAnalysisStepPassFail = -1;

            // Snapshot of the acquisition's average count at construction. Unlike AverageCount
            // below, it does not follow later changes to the acquisition and can be overwritten
            // through ActualAverageCount.
            mActualAverageCount = mAcquisition.AverageCount;

            mSyncObj = new object();

            this.CooperationType = ad.CooperationType;
            this.PrimaryCooperator = null;

            // Registers the acquisition's observer as the parent of this step's array manager, so
            // allocation events can travel between the two; Dispose unhooks it again.
            AddParentArrayManagerObserver(mAcquisition.LseqArrayManagerObserver);

            // This virtual call runs before any constructor body of a derived class, so an
            // override sees only what this constructor has already assigned.
            this.CreateDesiredMeasurements(measurementBitmap);
        }

        #region Implementing Idisposable

        /// <summary>
        /// Runs once, guarded by m_disposed. With disposing true it unsubscribes from and disposes
        /// each measurement and detaches from the acquisition's observer. In both cases it clears
        /// references before calling the base and marking itself disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (m_disposed)
                return;

            if (disposing)
            {
                // Dispose managed resources
                if (mMeasurements != null)
                {
                    foreach (MeasurementDescriptorBase m in mMeasurements)
                    {
                        if (m != null)
                        {
                            // Unsubscribing before Dispose stops a measurement that completes late
                            // from calling back into a step that is being torn down.
                            m.Completed -= this.OnMeasurementCompleted;
                            m.Dispose();
                        }
                    }

                    mMeasurements.Clear();
                }

                // Remember, these did not create the engines associated w/them, so this
                // is a case where they will be unhooked but not disposed
                if (mAcquisition != null)
                    RemoveParentArrayManagerObserver(mAcquisition.LseqArrayManagerObserver);
            }

            // Sets field variables to null so they can get garbage collected
            mMeasurements = null;
            m_Variables = null;
            mUniqueIdentifier = Guid.Empty;
            mAcquisition = null;
            mSyncObj = null;
            m_CachedSimultionBuffer = null;
            this.PrimaryCooperator = null;

            // Call the base class
            base.Dispose(disposing);

            m_disposed = true;
        }

        #endregion

        /// <summary>
        /// Must run after the primary cooperator acquisition has built its analysis steps. It finds
        /// the peer step with the same step number and average index, copies the acquisition's
        /// cooperated index, and then lets each measurement link to its own peer.
        /// </summary>
        public void ConstructCooperation()
        {
            this.PrimaryCooperator = ((AcquisitionDescriptor)this.mAcquisition.PrimaryCooperator).GetAnalysisStep(this.mAnalysisStepNumber, this.mAverageIndex);
            this.CooperatedIndex = this.mAcquisition.CooperatedIndex;

            foreach (MeasurementDescriptorBase meas in this.mMeasurements)
            {
                meas.ConstructCooperation();
            }
        }

        #region Creation Of Measurements

        /// <summary>
        /// Builds the measurement list from the bitmap. Generic measurements come first, for any
        /// standard; the rest depend on mAcquisition.RadioStandard. The same bit can create
        /// different descriptors per standard: for example GeneralModAcc gives a WCDMA mod accuracy
        /// descriptor under WCDMA and an LTE FDD EVM descriptor under LTE_FDD. Once everything is
        /// created, each measurement prepares its resources and is subscribed to
        /// OnMeasurementCompleted.
        /// </summary>
        protected virtual void CreateDesiredMeasurements(int measBitmap)
        {
            //get some system info that all measurements likely need...
            Hashtable systemInfo = (Hashtable)mAcquisition.Variables["PlatformDatabase"].Value;

            //Power accumulation may be carried out either when analysis measurement is
            //desired (X-Corr Y or N) or it may be specified on its own
            if ((measBitmap & (int)ListSequencerMeasBitMap.PowerAccumulation) != 0)
            {
                // Kept in mPowerAccMeas as well as in the list; OnSetup and Process treat
                // descriptors of this type differently from the others.
                mPowerAccMeas = new BasicPowerMeasurementDescriptor(this, m_Variables, mAcquisition.Frequency, ExpectedPower);
                mMeasurements.Add(mPowerAccMeas);
            }

            if ((measBitmap & (int)ListSequencerMeasBitMap.PhaseFreqError) != 0)
            {
                mMeasurements.Add(new BasicPhaseFreqMeasurementDescriptor(this, m_Variables, mAcquisition.Frequency));
            }

            if ((measBitmap & (int)ListSequencerMeasBitMap.DiscretePvT) != 0)
            {
                mPAvTMeas = new BasicDiscretePAvTMeasurementDescriptor(this, m_Variables, mAcquisition.Frequency);
                mMeasurements.Add(mPAvTMeas);
            }

            if ((measBitmap & (int)ListSequencerMeasBitMap.BasicIQData) != 0)
            {
                mMeasurements.Add(new BasicIQDataMeasurementDescriptor(this, m_Variables, mAcquisition.Frequency));
            }

            if ((measBitmap & (int)ListSequencerMeasBitMap.BasicEvm) != 0)
            {
                mMeasurements.Add(new BasicEvmMeasurementDescriptor(this, m_Variables, mAcquisition.Frequency));
            }

            if ((measBitmap & (int)ListSequencerMeasBitMap.BasicPsd) != 0)
            {
                mMeasurements.Add(new BasicPSDMeasurementDescriptor(this, m_Variables, systemInfo, mAcquisition.Frequency));
            }

            //Now break out all measurements by radio type to include...
            ListSequencerRadioStandard radioStandard = mAcquisition.RadioStandard;

            // A bit that the current standard does not handle is ignored without error; for
            // example Pvt under WCDMA adds nothing.
            switch (radioStandard)
            {
                case ListSequencerRadioStandard.WCDMA:
                    WcdmaInterface wif = mAcquisition.AcqModeInterface as WcdmaInterface;

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Acp) != 0)
                        mMeasurements.Add(new ACPMeasurementDescriptor(this, wif.Acp, systemInfo, mAcquisition.Frequency));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Sem) != 0)
                        mMeasurements.Add(new SEMMeasurementDescriptor(this, wif.Sem, systemInfo, mAcquisition.Frequency, false));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Occupied) != 0)
                        mMeasurements.Add(new OBWMeasurementDescriptor(this, wif.Obw, systemInfo, mAcquisition.Frequency));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.GeneralModAcc) != 0)
                        mMeasurements.Add(new WcdmaModAccMeasurementDescriptor(this, wif.WcdmaRho, mAcquisition.Frequency));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.QpskEvm) != 0)
                        mMeasurements.Add(new QpskEvmMeasDescriptor(this, wif.EvmQ));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.CodeDomain) != 0)
                        mMeasurements.Add(new WcdmaCdpMeasurementDescriptor(this, wif.Cdp, mAcquisition.Frequency));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.PhaseDiscontinuity) != 0)
                        mMeasurements.Add(new PhaseDisconMeasurementDescriptor(this, wif.PhaseDiscCon, mAcquisition.Frequency));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.WcdmaLoopbackBer) != 0)
                        mMeasurements.Add(new WcdmaLoopbackBerMeasurementDescriptor(this, wif.WcdmaLBER, mAcquisition.Frequency));
                    break;
                case ListSequencerRadioStandard.GSM:
                case ListSequencerRadioStandard.EDGE:
                    GsmEdgeInterface gsmif = mAcquisition.AcqModeInterface as GsmEdgeInterface;

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Pvt) != 0)
                        mMeasurements.Add(new PVTMeasurementDescriptor(this, gsmif.Pvt, mAcquisition.Frequency, mAcquisition.RadioBand));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Orfs) != 0)
                        mMeasurements.Add(new OrfsMeasDescriptor(this, gsmif.Orfs, mAcquisition.Frequency, mAcquisition.PeakPower, mAcquisition.RadioStandard, mAcquisition.RadioBand));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Pfer) != 0)
                        mMeasurements.Add(new GMSKPferMeasurementDescriptor(this, gsmif.Pfer, mAcquisition.Frequency));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Evm) != 0)
                        mMeasurements.Add(new EdgeErrVecMagMeasurementDescriptor(this, gsmif.EdgeEvm, mAcquisition.Frequency));

                    // One bit covers both GSM and EDGE loopback BER; the nested switch picks the
                    // descriptor that matches the acquisition's standard.
                    if ((measBitmap & (int)ListSequencerMeasBitMap.GsmLoopbackBer) != 0) // this includes edge and gsm loopback ber
                    {
                        switch (mAcquisition.RadioStandard)
                        {
                            case ListSequencerRadioStandard.GSM:
                                mMeasurements.Add(new GsmLoopbackBerMeasurementDescriptor(this, gsmif.LBER));
                                break;
                            case ListSequencerRadioStandard.EDGE:
                                mMeasurements.Add(new EdgeLoopbackBerMeasurementDescriptor(this, gsmif.EdgeLBER));
                                break;
                        }
                    }
                    break;
                case ListSequencerRadioStandard.EVDO:
                    EvdoInterface evdoif = mAcquisition.AcqModeInterface as EvdoInterface;

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Acp) != 0)
                        mMeasurements.Add(new ACPMeasurementDescriptor(this, evdoif.Acp, systemInfo, mAcquisition.Frequency));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Sem) != 0)
                        mMeasurements.Add(new SEMMeasurementDescriptor(this, evdoif.Sem, systemInfo, mAcquisition.Frequency, false));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Occupied) != 0)
                        mMeasurements.Add(new OBWMeasurementDescriptor(this, evdoif.Obw, systemInfo, mAcquisition.Frequency));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.GeneralModAcc) != 0)
                        mMeasurements.Add(new Cdma1xEvRlModAccMeasDescriptor(this, evdoif.TRho, mAcquisition.Frequency));
                    break;
                case ListSequencerRadioStandard.Cdma2k:
                    Cdma2kInterface cdma2kif = mAcquisition.AcqModeInterface as Cdma2kInterface;

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Acp) != 0)
                        mMeasurements.Add(new ACPMeasurementDescriptor(this, cdma2kif.Acp, systemInfo, mAcquisition.Frequency));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Sem) != 0)
                        mMeasurements.Add(new SEMMeasurementDescriptor(this, cdma2kif.Sem, systemInfo, mAcquisition.Frequency, false));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Occupied) != 0)
                        mMeasurements.Add(new OBWMeasurementDescriptor(this, cdma2kif.Obw, systemInfo, mAcquisition.Frequency));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.GeneralModAcc) != 0)
                        mMeasurements.Add(new Cdma2kModAccMeasDescriptor(this, cdma2kif.CdmaRho));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.QpskEvm) != 0)
                        mMeasurements.Add(new QpskEvmMeasDescriptor(this, cdma2kif.EvmQ));
                    break;
                case ListSequencerRadioStandard.LTE_FDD:
                    LteFddInterface lteFddif = mAcquisition.AcqModeInterface as LteFddInterface;

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Acp) != 0)
                        mMeasurements.Add(new ACPMeasurementDescriptor(this, lteFddif.Acp, systemInfo, mAcquisition.Frequency));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Sem) != 0)
                        mMeasurements.Add(new SEMMeasurementDescriptor(this, lteFddif.Sem, systemInfo, mAcquisition.Frequency, false));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.GeneralModAcc) != 0) // this includes specan and EvmDl/Evmul
                        mMeasurements.Add(new LteFddEvmMeasDescriptor(this, lteFddif.Cevm, mAcquisition.Frequency, mAcquisition.RadioBand));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Occupied) != 0)
                        mMeasurements.Add(new OBWMeasurementDescriptor(this, lteFddif.Obw, systemInfo, mAcquisition.Frequency));

                    break;
                case ListSequencerRadioStandard.LTE_TDD:
                    LteTddInterface lteTddif = mAcquisition.AcqModeInterface as LteTddInterface;

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Acp) != 0)
                        mMeasurements.Add(new ACPMeasurementDescriptor(this, lteTddif.Acp, systemInfo, mAcquisition.Frequency));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Sem) != 0)
                        mMeasurements.Add(new SEMMeasurementDescriptor(this, lteTddif.Sem, systemInfo, mAcquisition.Frequency, false));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Occupied) != 0)
                        mMeasurements.Add(new OBWMeasurementDescriptor(this, lteTddif.Obw, systemInfo, mAcquisition.Frequency));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.GeneralModAcc) != 0)
                        mMeasurements.Add(new LteTddEvmMeasDescriptor(this, lteTddif.Cevm, mAcquisition.Frequency, mAcquisition.RadioBand));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Pvt) != 0)
                        mMeasurements.Add(new LteTddPvtMeasDescriptor(this, lteTddif.Pvt));
                    break;
                case ListSequencerRadioStandard.TDSCDMA:
                    TdscdmaInterface tdif = mAcquisition.AcqModeInterface as TdscdmaInterface;

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Acp) != 0)
                        mMeasurements.Add(new ACPMeasurementDescriptor(this, tdif.Acp, systemInfo, mAcquisition.Frequency));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Sem) != 0)
                        mMeasurements.Add(new SEMMeasurementDescriptor(this, tdif.Sem, systemInfo, mAcquisition.Frequency, false));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Occupied) != 0)
                        mMeasurements.Add(new OBWMeasurementDescriptor(this, tdif.Obw, systemInfo, mAcquisition.Frequency));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.GeneralModAcc) != 0)
                        mMeasurements.Add(new TdscdmaModAccMeasurementDescriptor(this, tdif.TdscdmaEvm, mAcquisition.Frequency));

                    // TDSCDMA reuses the WcdmaLoopbackBer bit for its own loopback BER descriptor,
                    // which also takes the acquisition's trigger delay.
                    if ((measBitmap & (int)ListSequencerMeasBitMap.WcdmaLoopbackBer) != 0)
                        mMeasurements.Add(new TdscdmaLoopbackBerMeasurementDescriptor(this, tdif.TdscdmaLber, mAcquisition.Frequency, mAcquisition.TriggerDelay));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Pvt) != 0)
                        mMeasurements.Add(new TdscdmaPvtMeasurementDescriptor(this, tdif.TdscdmaPvt));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.CodeDomain) != 0)
                        mMeasurements.Add(new TdscdmaCdpMeasurementDescriptor(this, tdif.TdscdmaCdp, mAcquisition.Frequency));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.QpskEvm) != 0)
                        mMeasurements.Add(new QpskEvmMeasDescriptor(this, tdif.EvmQ));
                    break;
                case ListSequencerRadioStandard.WLAN:
                    WlanInterface wlanif = mAcquisition.AcqModeInterface as WlanInterface;

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Sem) != 0)
                        mMeasurements.Add(new WlanSEMMeasurementDescriptor(this, wlanif.Sem, systemInfo, mAcquisition.Frequency));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Occupied) != 0)
                        mMeasurements.Add(new OBWMeasurementDescriptor(this, wlanif.Obw, systemInfo, mAcquisition.Frequency));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.GeneralModAcc) != 0)
                    {
                        mWlanEvmMeas = new WlanModAccuracyMeasurementDescriptor(this, wlanif.WlanEvm, mAcquisition.Frequency);
                        mMeasurements.Add(mWlanEvmMeas);
                    }

                    // Under WLAN the MimoAcp bit creates the switched MIMO EVM descriptor, not an
                    // ACP measurement.
                    if ((measBitmap & (int)ListSequencerMeasBitMap.MimoAcp) != 0)
                    {
                        mWlanSwitchMimoEvmMeas = new WlanSwitchMimoEvmMeasDescriptor(this, wlanif.EvmMimo, mAcquisition.Frequency);
                        mMeasurements.Add(mWlanSwitchMimoEvmMeas);
                    }
                    break;
                case ListSequencerRadioStandard.Bluetooth:
                    BluetoothInterface btif = mAcquisition.AcqModeInterface as BluetoothInterface;
                    // saveFreq holds the frequency from before any override. For example, an
                    // acquisition at 2.402e9 has a first step with Acp that stores 2.402e9 and
                    // sets Frequency to 2.441e9. A later step then reads 2.441e9, finds the table
                    // entry and gets 2.402e9 back.
                    double saveFreq = mAcquisition.Frequency;
                    object origFreq;
                    if (saveFreq == 2.441e9 && sBtOriginalFrequency.TryGetValue(mAcquisition, out origFreq))
                        saveFreq = (double)origFreq;

                    if (((measBitmap & (int)ListSequencerMeasBitMap.Acp) != 0) || ((measBitmap & (int)ListSequencerMeasBitMap.IBEM) != 0) || ((measBitmap & (int)ListSequencerMeasBitMap.IBSP) != 0))
                    {
                        // ConditionalWeakTable.Add throws when the key is already present, so any
                        // earlier entry for this acquisition is removed first.
                        sBtOriginalFrequency.Remove(mAcquisition);
                        sBtOriginalFrequency.Add(mAcquisition, saveFreq);
                        // From here on mAcquisition.Frequency is the overridden value. The
                        // descriptors below get both saveFreq and this value, and the change
                        // remains on the shared acquisition object for later steps.
                        mAcquisition.Frequency = 2.441e9;
                    }

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Acp) != 0)
                        mMeasurements.Add(new BtACPMeasurementDescriptor(ListSequencerMeasBitMap.Acp, this, btif.BtAcp, saveFreq, mAcquisition.Frequency));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.GeneralModAcc) != 0)
                        mMeasurements.Add(new BluetoothEvmMeasurementDescriptor(this, btif.BluetoothEvm, mAcquisition.Frequency));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.Occupied) != 0)
                        mMeasurements.Add(new OBWMeasurementDescriptor(this, btif.BtObw, systemInfo, saveFreq, mAcquisition.Frequency));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.IBEM) != 0)
                        mMeasurements.Add(new BtIbemMeasurementDescriptor(ListSequencerMeasBitMap.IBEM, this, btif.BtIbem, saveFreq, mAcquisition.Frequency));

                    if ((measBitmap & (int)ListSequencerMeasBitMap.IBSP) != 0)
                        mMeasurements.Add(new BtIbspMeasurementDescriptor(ListSequencerMeasBitMap.IBSP, this, btif.BtIbsp, saveFreq, mAcquisition.Frequency));
                    break;
                case ListSequencerRadioStandard.NONE:
                    break;
                default:
                    // Any standard not listed above, other than NONE, stops construction with an
                    // exception before any measurement is prepared or subscribed.
                    throw new System.Exception("Radio Standard is out of range");
            } //end/switch

            // prepare each measurement
            foreach (MeasurementDescriptorBase md in mMeasurements)
            {
                // Runs only after the whole list is built, so each subscribed measurement already
                // has its resources prepared.
                md.PrepareResources();
                md.Completed += this.OnMeasurementCompleted;
            }
        }

        /// <summary>
        /// Exposes this step's own observer, inherited from the base class, for objects that need
        /// to register it as their parent.
        /// </summary>
        public IArrayManagerObserverImpl LseqArrayManagerObserver
        {
            get { return this.ArrayManagerObserver; }
        }


        #endregion Creation Of Measurements

        #region Attributes

        public int AnalysisStepNumber
        {
            get { return mAnalysisStepNumber; }
        }

        public int AverageIndex
        {
            get { return mAverageIndex; }
        }

        /// <summary>
        /// Read live from the acquisition each time, unlike ActualAverageCount, which holds the
        /// value from construction or from the last set.
        /// </summary>
        public int AverageCount
        {
            get { return mAcquisition.AverageCount; }
        }

        /// <summary>
        /// Reset to INTEGRITY_OK in OnReady and again just before PostProcess, which then ORs in
        /// each measurement's integrity.
        /// </summary>
        public IntegrityResult AnalysisStepIntegrity
        {
            get { return mAnalysisStepIntegrity; }
            set { mAnalysisStepIntegrity = value; }
        }

        /// <summary>
        /// Read-only from outside; only OnReady, OnMeasurementCompleted and
        /// UpdateAnalysisStepPassFail change it.
        /// </summary>
        public int AnalysisStepPassFail
        {
            get { return mAnalysisStepPassFail; }
        }

        public double ExpectedPower
        {
            get { return mExpectedPower; }
            set { mExpectedPower = value; }
        }

        public int ActualAverageCount
        {
            get { return mActualAverageCount; }
            set { mActualAverageCount = value; }
        }

        public double MeasurementOffset
        {
            get { return mMeasurementOffsetInSeconds; }
        }

        public double MeasurementInterval
        {
            get { return mMeasurementIntervalInSeconds; }
        }

        public ListSequencerCooperationType CooperationType { get; set; }
        #endregion Attributes

        public ILseqCooperated PrimaryCooperator
        {
            get; set;
        }

        public int CooperatedIndex
        {
            get; set;
        }

        /// <summary>
        /// Linear search that returns the first measurement whose NumericMeasurementType equals the
        /// requested bit, or null when none matches.
        /// </summary>
        public MeasurementDescriptorBase GetMeasurement(ListSequencerMeasBitMap desiredMeasurement)
        {
            MeasurementDescriptorBase foundMeasurement = null;
            foreach (MeasurementDescriptorBase measurement in mMeasurements)
            {
                if (measurement.NumericMeasurementType == desiredMeasurement)
                {
                    foundMeasurement = measurement;
                    break;
                }
            }
            return foundMeasurement;
        }

        #region Public Methods
        #region Task LifeCycle (Ready, Setup, Prepare, LaunchAcquisition, ReleaseAcquisition)

        //Plan is for individual analysis steps to carry on whatever activites they want done
        //when various events go off...BB analysis steps can do upload phase setups, etc and
        //hear back when capture is done, etc
        public void OnReady()
        {
            // Arms the countdown for a new cycle. With three measurements, OnMeasurementCompleted
            // raises completion on the third decrement. Clearing m_Aborted here lets a step that
            // was aborted earlier run again.
            mNumberOfMeasurementCompletionsRemaining = NumberOfMeasurements;

            foreach (MeasurementDescriptorBase md in mMeasurements)
            {
                md.OnRead();
            }

            mAnalysisStepIntegrity = IntegrityResult.INTEGRITY_OK;
            mAnalysisStepPassFail = -1;
            m_Aborted = false;
        }

        /// <summary>
        /// Combines the needs of the measurements: the smallest sample interval, and the largest IF
        /// bandwidth, IF bandwidth noise value and desiredBebopISF. For example, intervals of 1e-7
        /// and 5e-8 give 5e-8. If the list holds only a power accumulation measurement, the outputs
        /// keep their start values: +infinity, -infinity, -infinity and 0.
        /// </summary>
        public void OnSetup(out double minDesiredSampleInterval, out double minDesiredIFBW, out double maxDesiredIFBWNoise, out double desiredBebopISF)
        {
            minDesiredSampleInterval = double.PositiveInfinity;
            minDesiredIFBW = double.NegativeInfinity;
            maxDesiredIFBWNoise = double.NegativeInfinity;
            desiredBebopISF = 0;

            foreach (MeasurementDescriptorBase m in mMeasurements)
            {
                double desiredSampleIntv;
                double desiredIFBW;
                double desiredIFBWNoise;
                ListSequencerRadioStandard radioStandard = mAcquisition.RadioStandard;

                m.Prepare(radioStandard, out desiredSampleIntv, out desiredIFBW, out desiredIFBWNoise);
                double desiredIF = m.GetBebopInternalSamplingFrequency(radioStandard);

                // Prepare is called on every measurement, but power accumulation results are left
                // out of the combined requirements.
                if ((m is BasicPowerMeasurementDescriptor) == false)
                {
                    minDesiredSampleInterval = Math.Min(minDesiredSampleInterval, desiredSampleIntv);
                    minDesiredIFBW = Math.Max(minDesiredIFBW, desiredIFBW);
                    maxDesiredIFBWNoise = Math.Max(maxDesiredIFBWNoise, desiredIFBWNoise);
                    desiredBebopISF = Math.Max(desiredBebopISF, desiredIF);
                }
            }
        }

        /// <summary>
        /// False when the bitmap is exactly PowerAccumulation alone, exactly NONE, or the interval
        /// is zero. So PowerAccumulation together with any other bit still returns true. Both
        /// simulation paths skip steps that return false.
        /// </summary>
        public bool ReAllocateArrayRequired()
        {
            bool reAllocationRequired = true;
            if ((this.MeasurementBitmap == (int)ListSequencerMeasBitMap.PowerAccumulation) ||
                (this.MeasurementBitmap == (int)ListSequencerMeasBitMap.NONE) ||
                this.MeasurementInterval == 0)
            {
                reAllocationRequired = false;
            }
            return reAllocationRequired;
        }
        #endregion Task LifeCycle

        public override string ToString()
        {
            // Offset and interval are stored in seconds and printed in milliseconds with six
            // decimals, so 0.0005 s prints as 0.500000 ms. Invariant culture keeps the decimal
            // point fixed.
            string analysisStepDescription = string.Format(
                CultureInfo.InvariantCulture,
                "\r\n        ANALYSIS STEP {0}\r\n            Measurement Offset: .  . {1:N6} ms\r\n            Measurement Interval:  . {2:N6} ms\r\n",
                mUniqueIdentifier, MeasurementOffset * 1000, MeasurementInterval * 1000);
            analysisStepDescription += string.Format(
                CultureInfo.InvariantCulture,
                "\r\n            MEASUREMENTS ({0})\r\n", mMeasurements.Count);
            if (mMeasurements.Count == 0)
            {
                analysisStepDescription += "                (none)\r\n";
            }
            else
            {
                foreach (MeasurementDescriptorBase m in mMeasurements)
                {
                    analysisStepDescription += m.ToString();
                }
            }

            return analysisStepDescription;
        }
        #endregion Public Methods

        #region Public Properties
        public int MeasurementBitmap
        {
            get { return mMeasurementBitmap; }
        }

        public Guid UniqueIdentifier
        {
            get { return mUniqueIdentifier; }
        }

        internal int NumberOfMeasurements
        {
            get { return mMeasurements.Count; }
        }

        internal List<MeasurementDescriptorBase> Measurements
        {
            get { return mMeasurements; }
        }

        internal BasicPowerMeasurementDescriptor PowerAccMeasurement
        {
            get { return mPowerAccMeas; }
        }

        internal BasicDiscretePAvTMeasurementDescriptor PAvTMeasurement
        {
            get { return mPAvTMeas; }
        }

        internal WlanModAccuracyMeasurementDescriptor WlanEvmMeasurement
        {
            get { return mWlanEvmMeas; }
        }

        internal WlanSwitchMimoEvmMeasDescriptor WlanSwitchMimoEvmMeas
        {
            get { return mWlanSwitchMimoEvmMeas; }
        }

        /// <summary>
        /// Left empty: this step's m_Variables is the acquisition's variable set, assigned in the
        /// constructor.
        /// </summary>
        protected override void ConstructVariables()
        {
        }

        internal int StartSampleIndex { get; set; }

        internal int NumberOfSamples { get; set; }

        internal double SampleInterval { get; set; }

        /// <summary>
        /// Copied into every non-power measurement in Process along with the offset and interval.
        /// </summary>
        public double AnalysisOffsetTruncateCorr { get; set; }

        public double AcqAmpCorr
        {
            get
            {
                return mAcquisition.AmpCorrection;
            }
        }

        public CooperationMethod AcqCooperationMethod
        {
            get
            {
                return mAcquisition.AcqCooperationMethod;
            }
        }

        public int AcquisitionNumber
        {
            get
            {
                return mAcquisition.AcquisitionNumber;
            }
        }

        public double AcquisitionDuration
        {
            get
            {
                return mAcquisition.AcquisitionDuration;
            }
        }
        #endregion Public Properties

        #region Public Process
        /// <summary>
        /// Entry point for one capture. With no analysis window or no measurements it reports
        /// completion at once. A null sample buffer with a negative interval means power only and
        /// returns without reporting. Outside Normal state the buffer may first be written to or
        /// filled from simulation files. Then each non-power measurement gets this step's window
        /// and the acquisition's trigger and IF data before PrepareTask.
        /// </summary>
        public void Process(IntegrityResult analyisStepIntegrity, ArraySegmentEx<float> sampleData, double sampleInterval)
        {
            // No analysis
            if (this.MeasurementInterval == 0 || this.mMeasurementBitmap == (int)ListSequencerMeasBitMap.NONE)
            {
                this.NotifyAcquisitionCompelted();
                return;
            }

            // This path returns without raising completion; the DebugAssert checks that power
            // accumulation is the only configured measurement.
            if (sampleData == null && sampleInterval < 0)  // Tx Power only requested
            {
                AssertUtil.DebugAssert("Only Tx Power is configured", this.mMeasurementBitmap == (int)ListSequencerMeasBitMap.PowerAccumulation, "", "", null);
                return;
            }

            ListSequencerSimulationState state = (ListSequencerSimulationState)this.Variables["Simulation State"].Value;

            // Simulation handling applies only to a non-empty buffer for a step that passes
            // ReAllocateArrayRequired; otherwise the samples go to the measurements unchanged.
            if (state != ListSequencerSimulationState.Normal && sampleData.Length > 0)
            {
                if (this.ReAllocateArrayRequired())
                {
                    if (state == ListSequencerSimulationState.ReadFromFile)
                    {
                        this.ReadSamplesFromFile(sampleData);
                    }
                    else if (state == ListSequencerSimulationState.ReadFromCache)
                    {
                        this.ReadSamplesFromCache(sampleData);
                    }
                    else if (state == ListSequencerSimulationState.CaptureForSimulation)
                    {
                        // Capture mode saves the current samples in the format chosen by the
                        // "Simulation File Type" variable, under the same name ReadSamplesFromFile
                        // later opens.
                        string fileFolder = (string)this.Variables["Simulation File Path"].Value;
                        ListSequencerSimulationFileType fileType = (ListSequencerSimulationFileType)this.Variables["Simulation File Type"].Value;
                        FileStream fs = null;
                        BinaryWriter bw = null;
                        StreamWriter sw = null;
                        DirectoryInfo di = null;
                        try
                        {
                            // A failure here is only traced. The write below still runs, and its
                            // own errors are caught and traced in the same way.
                            di = Directory.CreateDirectory(fileFolder);
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, ex.Message, "LSEQ Simulation Mode");
                            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Create Directory Failed. Return", "LSEQ Basic IQ");
                        }
                        try
                        {
                            float floatMaxValue = 0;
                            float factor = 1;
                            // For acquisition 3, step 2 and average index 1 the base name is
                            // "BasicIQData_Acq3_Step2_1"; with index -1 it is
                            // "BasicIQData_Acq3_Step2".
                            string filename = "BasicIQData_Acq" + this.AcquisitionNumber+"_Step"+this.AnalysisStepNumber;
                            if (this.AverageIndex >= 0)
                                filename += "_" + this.AverageIndex;

                            if (fileType == ListSequencerSimulationFileType.BinaryFloat)
                            {
                                fs = new FileStream(Path.Combine(fileFolder, filename + ".bin"), FileMode.Create);
                                bw = new BinaryWriter(fs);
                            }
                            else if (fileType == ListSequencerSimulationFileType.Waveform)
                            {
                                for (int sampleIndex = 0; sampleIndex < sampleData.Length; sampleIndex++)
                                {
                                    floatMaxValue = Math.Max(Math.Abs(sampleData[sampleIndex]), floatMaxValue);
                                }
                                factor = 32767 / floatMaxValue;//Short.MaxValue

                                fs = new FileStream(Path.Combine(fileFolder, filename + ".WAVEFORM"), FileMode.Create);
                                bw = new BinaryWriter(fs);

                                FileStream fs2 = new FileStream(Path.Combine(fileFolder, filename + ".WavInfo"), FileMode.Create);
                                StreamWriter sw2 = new StreamWriter(fs2);
                                try
                                {
                                    // The side file records the sample rate as the reciprocal of
                                    // the sample interval, plus the scale factor and peak needed
                                    // to turn the 16-bit values back into floats.
                                    sw2.WriteLine("Sample Rate = " + (1 / sampleInterval).ToString());
                                    sw2.WriteLine("Scale = " + factor.ToString());
                                    sw2.WriteLine("Abs max value = " + floatMaxValue.ToString());
                                }
                                finally
                                {
                                    if (sw2 != null)
                                        sw2.Close();
                                    if (fs2 != null)
                                        fs2.Close();
                                }
                            }
                            else // csv or Power for MSR waveform
                            {
                                fs = new FileStream(Path.Combine(fileFolder, filename + ".csv"), FileMode.Create);
                                sw = new StreamWriter(fs);
                                if (fileType == ListSequencerSimulationFileType.PowerFloatMsr)
                                {
                                    // The header lines go before the samples and end with a "Y"
                                    // line, which ReadSamplesFromFile uses to find the data. With
                                    // a sample interval of 1e-7, FS is about 7.8125e6, so the
                                    // valid band is the centre frequency plus or minus about
                                    // 4.34e6.
                                    double FS = 1.0 / sampleInterval / 1.28;
                                    sw.WriteLine("InputZoom,TRUE");
                                    sw.WriteLine("InputCenter," + this.mAcquisition.Frequency.ToString());
                                    sw.WriteLine("InputRange,10.0");   // This is actually offset
                                    sw.WriteLine("InputRefImped,50.0");
                                    sw.WriteLine("XStart,0.0");
                                    sw.WriteLine("XDelta," + sampleInterval.ToString());
                                    sw.WriteLine("XDomain,2");
                                    sw.WriteLine("XUnit,Sec");
                                    sw.WriteLine("YUnit,V");
                                    sw.WriteLine("FreqValidMax," + (this.mAcquisition.Frequency + FS / 1.8).ToString());
                                    sw.WriteLine("FreqValidMin," + (this.mAcquisition.Frequency - FS / 1.8).ToString());
                                    sw.WriteLine("TimeString, " + DateTime.Now.ToString("ddd MMM dd HH:mm:ss.fff yyyy"));
                                    sw.WriteLine("Y");
                                }
                            }
                            for (int sampleIndex = 0; sampleIndex < sampleData.Length / 2; sampleIndex++)
                            {
                                float tempReal = (float)sampleData[2 * sampleIndex];
                                float tempImag = (float)sampleData[2 * sampleIndex + 1];
                                if (fileType == ListSequencerSimulationFileType.BinaryFloat)
                                {
                                    bw.Write(tempReal);
                                    bw.Write(tempImag);
                                }
                                else if (fileType == ListSequencerSimulationFileType.Waveform)
                                {
                                    // Convert.ToInt16 rounds to nearest, with ties going to the
                                    // even value. With factor 65534, a sample of 0.25 gives
                                    // 16383.5, which becomes 16384.
                                    Int16 tempReal2 = Convert.ToInt16(tempReal * factor);
                                    Int16 tempImag2 = Convert.ToInt16(tempImag * factor);

                                    // BitConverter returns bytes in host order and the high-index
                                    // byte goes out first, so on a little-endian host each value
                                    // is stored high byte first.
                                    byte[] temp = BitConverter.GetBytes(tempReal2);
                                    bw.Write(temp[1]);
                                    bw.Write(temp[0]);
                                    temp = BitConverter.GetBytes(tempImag2);
                                    bw.Write(temp[1]);
                                    bw.Write(temp[0]);
                                }
                                else
                                {
                                    sw.WriteLine(tempReal.ToString() + "," + tempImag.ToString());
                                } //endif
                            } //end/for
                        } //end/try
                        catch (Exception ex)
                        {
                            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, ex.Message, "LSEQ Simulation Mode");
                            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Save IQ Data Failed. Return", "LSEQ Basic IQ");
                        }
                        finally
                        {
                            // The writers are closed before their stream. This runs on success and
                            // after a traced failure, so the file is not left open either way.
                            if (sw != null)
                                sw.Close();
                            if (bw != null)
                                bw.Close();
                            if (fs != null)
                                fs.Close();
                        } //end/try-catch
                    } //end/if-else
                } //end/if
            } //end/if-else

            foreach (MeasurementDescriptorBase md in mMeasurements)
            {
                // TMF-43046: [Lab 1 Review][Try 5] Avg Tx Power: Select meas: Remeasure (instead of reexecuted) if a new TV has been triggered.
                // Power accumulation measurement needs to be executed (re-execute not allowed).
                if ((md is BasicPowerMeasurementDescriptor) == false)
                {
                    // Passes this step's window and the acquisition's current trigger, IF
                    // bandwidth and noise floor values to the measurement, because PrepareTask
                    // analyses the shared buffer with these settings.
                    md.AnalysisOffset = this.MeasurementOffset;
                    md.AnalysisOffsetTruncateCorr = this.AnalysisOffsetTruncateCorr;
                    md.AnalysisInterval = this.MeasurementInterval;
                    md.TriggerInterpolatorTime = mAcquisition.TriggerInterpolatorTime;
                    md.TriggerSource = mAcquisition.TriggerSource;
                    md.TriggerDelay = mAcquisition.TriggerDelay;
                    md.TriggerLevel = mAcquisition.TriggerLevel;
                    md.ActualIFBw = mAcquisition.ActualIFBw;
                    md.AcqNoiseFloor = mAcquisition.AcqNoiseFloor;

                    // The integrity passed in goes to each measurement unchanged; the step's own
                    // mAnalysisStepIntegrity is set only later, in PostProcess.
                    md.PrepareTask(analyisStepIntegrity, sampleData, sampleInterval);
                }
            }
        }

        internal void CacheSamplesFromFile()
        {
            if (this.ReAllocateArrayRequired())
            {
                // The buffer gets two floats per complex sample, and the cast truncates the number
                // of samples. For example, an interval-to-sample-interval ratio of 2500.7 gives
                // 2500 pairs, or 5000 floats.
                this.m_CachedSimultionBuffer = new float[(int)(this.MeasurementInterval / mAcquisition.ActualSampleInterval) * 2];
                this.ReadSamplesFromFile(this.m_CachedSimultionBuffer);
            }
        }

        private void ReadSamplesFromCache(ArraySegmentEx<float> sampleData)
        {
            // Fills the capture from the buffer loaded earlier by CacheSamplesFromFile, so that
            // method must have run for this step first.
            sampleData.CopyFrom(this.m_CachedSimultionBuffer, 0, 0, sampleData.Length);
        }

        /// <summary>
        /// Reads interleaved I/Q from the file named by the same scheme as the capture code, up to
        /// the capacity of sampleData. Any exception, including a short line in csv data, is traced
        /// and swallowed, so values filled before the failure remain.
        /// </summary>
        private void ReadSamplesFromFile(IList<float> sampleData)
        {
            string fileFolder = (string)this.Variables["Simulation File Path"].Value;
            ListSequencerSimulationFileType fileType = (ListSequencerSimulationFileType)this.Variables["Simulation File Type"].Value;
            FileStream fs = null;
            BinaryReader br = null;
            StreamReader sr = null;
            try
            {
                string filename = "BasicIQData_Acq" + this.AcquisitionNumber + "_Step" + this.AnalysisStepNumber;
                if (this.AverageIndex >= 0)
                    filename += "_" + this.AverageIndex;

                if (fileType == ListSequencerSimulationFileType.BinaryFloat)
                {
                    fs = new FileStream(Path.Combine(fileFolder, filename + ".bin"), FileMode.Open, FileAccess.Read, FileShare.None);
                    br = new BinaryReader(fs);
                }
                else if (fileType != ListSequencerSimulationFileType.Waveform)
                {
                    fs = new FileStream(Path.Combine(fileFolder, filename + ".csv"), FileMode.Open, FileAccess.Read, FileShare.None);
                    sr = new StreamReader(fs);
                    if (fileType == ListSequencerSimulationFileType.PowerFloatMsr)// find the header                        
                    {
                        // For PowerFloatMsr files, lines are skipped up to and including the one
                        // whose first field is "Y", the marker that ends the header written in
                        // capture mode.
                        string instring = sr.ReadLine();
                        while (instring != null)
                        {
                            instring = instring.Trim();
                            string[] numbers = instring.Split(',');
                            if (numbers.Length == 0 || numbers[0] == "Y")
                                break;
                            instring = sr.ReadLine();
                        }
                    }
                }
                if (!sampleData.IsReadOnly)
                {
                    sampleData.Clear();
                }
                // Read the file and store it in array
                for (int sampleIndex = 0; sampleIndex < sampleData.Count / 2; sampleIndex++)
                {
                    float tempReal = 0, tempImag = 0;
                    if (fileType == ListSequencerSimulationFileType.BinaryFloat)
                    {
                        tempReal = br.ReadSingle();
                        tempImag = br.ReadSingle();
                    }
                    else
                    {
                        // Once the csv data runs out, ReadLine returns null and the remaining
                        // pairs are set to zero. Convert.ToSingle uses the current culture, the
                        // same one the capture code used to write these values.
                        string instring = sr.ReadLine(); // read line by line
                        if (instring != null)
                        {
                            string[] numbers = instring.Split(',');
                            if (numbers.Length < 2)
                                throw new Exception("The IQ data is corrupted");
                            tempReal = Convert.ToSingle(numbers[0]);
                            tempImag = Convert.ToSingle(numbers[1]);
                        } //end/if
                    }
                    sampleData[2 * sampleIndex] = tempReal;
                    sampleData[2 * sampleIndex + 1] = tempImag;
                } //end/for
            }
            catch (Exception ex)
            {
                // Failures are not passed to the caller; Process goes on and hands whatever the
                // buffer now holds to the measurements.
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, ex.Message, "LSEQ Simulation Mode");
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Open/Read File Failed", "LSEQ Simulation Mode");
            }
            finally
            {
                if (br != null)
                    br.Close();
                if (sr != null)
                    sr.Close();
                if (fs != null)
                    fs.Close();
            }
        }

        /// <summary>
        /// Handles each measurement's Completed event. If the variables ask for an abort on a limit
        /// or integrity failure, it raises the abort, and the count is left unchanged. Otherwise a
        /// non-null sender takes one off the count. When the count reaches zero, or the inherited
        /// m_Aborted flag is set, status is reset and post-processed, and completion is raised
        /// outside the lock.
        /// </summary>
        protected void OnMeasurementCompleted(object sender, EventArgs args)
        {
            bool raiseCompletedEvent = false;
            MeasurementCompletedEventArgs measCompletedArgs = args as MeasurementCompletedEventArgs;

            // args must be MeasurementCompletedEventArgs, and both variables must hold booleans;
            // each abort reason counts only when its switch is on.
            bool abortForLimit = (bool)this.m_Variables["Abort On Limit Fail"].Value && measCompletedArgs.LimitFailed;
            bool abortForError = (bool)this.m_Variables["Abort On Error"].Value && measCompletedArgs.MeasIntegrity != IntegrityResult.INTEGRITY_OK;

            // need to reset the below two even when Abort
            lock (mSyncObj)
            {
                if (abortForError || abortForLimit)
                {
                    SequenceAbortedEventArgs seqAbortedEventArgs = new SequenceAbortedEventArgs () { AbortForError = abortForError, AbortForLimit = abortForLimit };
                    this.NotifyAcquisitionAborted(seqAbortedEventArgs);
                }
                else if (sender != null)
                {
                    // A null sender leaves the count as it is but still reaches the zero check
                    // below, so the completion test can be run again without using up a
                    // measurement.
                    mNumberOfMeasurementCompletionsRemaining--;
                }

                // Equal to zero only on the decrement that takes the count from one to zero, as
                // long as OnReady armed it for this cycle.
                raiseCompletedEvent = (mNumberOfMeasurementCompletionsRemaining == 0);

                if (raiseCompletedEvent || m_Aborted)
                {
                    // Status is reset so PostProcess builds it from this cycle's measurements
                    // only.
                    mAnalysisStepIntegrity = IntegrityResult.INTEGRITY_OK;
                    mAnalysisStepPassFail = -1;

                    if (this.CooperationType == ListSequencerCooperationType.None)
                    {
                        this.PostProcess();
                    }
                    else if (this.mAcquisition.IsTheLastCooperatedAcquisition)
                    {
                        // In a cooperation, only the step belonging to the last cooperated
                        // acquisition triggers post-processing, and that runs on the primary
                        // peer's own measurement list.
                        AnalysisStepDescriptor primaryCooperator = this.PrimaryCooperator as AnalysisStepDescriptor;
                        primaryCooperator.PostProcess();
                    }
                }
            }

            /* Call the callback when no analysis should be performed after aborting (by measurment failure), or after all analysis finished successfully. */
            if (raiseCompletedEvent || m_Aborted)
            {
                // Raised after the lock is released, so handlers of the completed event run while
                // mSyncObj is free.
                NotifyAcquisitionCompelted();
            }
        }

        protected virtual void NotifyAcquisitionCompelted()
        {
            SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }
        /// <summary>
        /// Once m_Aborted is set, further abort requests raise nothing, so several failing
        /// measurements in one cycle do not repeat the event.
        /// </summary>
        protected virtual void NotifyAcquisitionAborted(SequenceAbortedEventArgs abortedArgs)
        {
            if (!m_Aborted)
            {
                SafeInvokeAbortedEvent(this, abortedArgs);
            }
        }

        /// <summary>
        /// Runs the base abort first and then aborts each measurement in list order.
        /// </summary>
        protected override void AbortTask()
        {
            base.AbortTask();
            foreach (MeasurementDescriptorBase md in mMeasurements)
            {
                md.Abort();
            }
        }

        /// <summary>
        /// The first measurement that reports PASS or FAIL sets the status; any other value leaves
        /// it at -1. After that, FAIL can switch to PASS but PASS is kept. So FAIL, FAIL, PASS in
        /// turn ends as PASS, and PASS then FAIL stays PASS.
        /// </summary>
        public void UpdateAnalysisStepPassFail(MeasurementDescriptorBase meas)
        {
            if (mAnalysisStepPassFail == -1)
            {
                // initialize status as failed
                if (meas.MeasOverallPassFail == (double)PassFailStatus.FAIL)
                {
                    mAnalysisStepPassFail = (int)PassFailStatus.FAIL;
                }
                // or pass if 1st measurement passed
                else if (meas.MeasOverallPassFail == (double)PassFailStatus.PASS)
                {
                    mAnalysisStepPassFail = (int)PassFailStatus.PASS;
                }
            }
            else
            {
                // don't change pass to fail if further measurements failed
                if ((mAnalysisStepPassFail == (int)PassFailStatus.FAIL) && (meas.MeasOverallPassFail == (double)PassFailStatus.PASS))
                {
                    mAnalysisStepPassFail = (int)PassFailStatus.PASS;
                }
            }
        } // end UpdateAnalysisStepPassFail

        /// <summary>
        /// Clears the float and double array segments and then raises the allocation event, so
        /// segments are laid out again from scratch.
        /// </summary>
        public void ResetBuffer()
        {
            this.GetArrayManager<float>().ClearSegments();
            this.GetArrayManager<double>().ClearSegments();
            this.ArrayManagerObserver.RaiseAllocateArraySegmentsEvent();
        }
        #endregion Public Process

        #region Private Sub Methods

        internal void PostProcess()
        {

            /* For each measurement in this analysis step */
            foreach (MeasurementDescriptorBase md in this.Measurements)
            {
                // IntegrityResult values are combined with bitwise OR, so every flag raised by any
                // measurement is kept in the step's integrity.
                this.mAnalysisStepIntegrity |= md.MeasurementIntegrity;
                this.UpdateAnalysisStepPassFail(md);
            }
        }

        internal void DoPassFailTesting()
        {
        }
        #endregion




    }
}
