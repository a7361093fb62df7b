/*
 * Prepares the list-sequencer measurement and runs its per-setup configuration. Through
 * ConstructVariables it registers every setting in m_Variables, including one mode interface per
 * supported standard. Initialize links several of those variables to the acquisition handler's
 * variables, writes physics defaults and reads IF-path limits from the platform database.
 * InitializeCommon attaches the handler's DataConsumed and AcquisitionCompleted events, and
 * Dispose detaches them. SetupTask then turns the Sequence descriptor into per-acquisition
 * hardware info, picks the IF type, checks RF levelling, trigger levels, the source and a settings
 * preview, and finally raises PostSetup with the pass flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Agilent.SA.Dsp;
using Agilent.SA.Instrument;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Physics;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using PhysicsEnums = Agilent.SA.MAC.PhysicsEnums;
using Agilent.Common.MemoryManager;
using Agilent.SA.MAC.Sequencer;
using Agilent.SA.RathMath;
using Agilent.SA.PlatformDatabase;
using Agilent.SAPhysics;
using Agilent.Physics;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// The Mac of List Sequencer
    /// </summary>
    public partial class ListSequencerMac : MacLseqMeasBase
    {

        #region constants
        /// <summary>
        /// Max memory allowed for cache for ADC data to do full-rate analysis
        /// </summary>
        private const int MAX_ANALYSIS_INTERVAL_MEMORY = 104857600; //100MB
        /// <summary>
        /// Max Number of float elements in a block
        /// </summary>
        private const int MAX_ANALYSIS_INTERVAL_ELEMENTS_FLOAT = 26214400;

        /// <summary>
        /// Max Number of IQPair elements in a block(complex float)
        /// </summary>
        private const int MAX_ANALYSIS_INTERVAL_ELEMENTS_IQPAIR = 13107200;

        /// <summary>
        /// Max number of samples for power accumulation buffers
        /// </summary>
        private const int MAX_POWER_ACCUMULATION_SAMPLES = 16252928;

        /// <summary>
        /// Max memory allowed for power accumulation buffers
        /// </summary>
        private int m_MaxPwrAccSamples = MAX_POWER_ACCUMULATION_SAMPLES;

        /// <summary>
        /// DANL Table length
        /// </summary>
        private const int DANL_TABLE_LENGTH = 54;
        /// <summary>
        /// Length of m_DANLTableMPAdapter, the DANL table used with the multiport adapter; the
        /// standard table uses DANL_TABLE_LENGTH (54) instead.
        /// </summary>
        private const int DANL_TABLE_LENGTH_MULTIPORTADAPTER = 36;
        /// <summary>
        /// Gain Step Amount.
        /// </summary>
        private const int INST_GAIN_OFFSET_STEP = 6;
        /// <summary>
        /// Frequency Step Amount.
        /// </summary>
        private const int FREQ_OFFSET_STEP = 1;

        internal const int DEFAULT_TOTAL_NUM_SLOTS = 15;
        internal const int DEFAULT_MAX_CODE_LEVEL = 9;
        internal const int DEFAULT_MIN_CODE_LEVEL = 2;

        /// <summary>
        /// SetupTask invokes this directly at the end of every setup, with PostSetupEventArgs
        /// carrying the pass flags, so it must have a subscriber before any setup runs.
        /// </summary>
        public System.EventHandler PostSetup;
        public System.EventHandler AnalysisStepCompleted;
        #endregion constants

        #region delegates and events
        /// <summary>
        /// SetupTask invokes this directly when auto RF levelling fails, passing the message text
        /// and two zero arguments, so it must have a subscriber before setup.
        /// </summary>
        public PostLseqSettingsConflictMessageDelegate PostLseqSettingsConflictMessage;

        #endregion delegates and events

        #region private and protected fields
        /// <summary>
        /// Maximum number of acquisitions to set up at the same time.
        /// </summary>
        private readonly int MAX_NUM_OF_ACQUISITIONS = -1;

        private double[] m_DANLTable = new double[DANL_TABLE_LENGTH];
        private double[] m_DANLTableMPAdapter = new double[DANL_TABLE_LENGTH_MULTIPORTADAPTER];
        private bool m_DANLTableReloadFlag = true;
        private bool m_DANLTableMPAdapterReloadFlag = true;
        /// <summary>
        /// Six frequency points for the standard DANL table; the multiport-adapter list below
        /// matches it except that its first point is 75e6 instead of 1e7.
        /// </summary>
        private double[] m_DANLTableFreqPointArray = new double[] { 1e7, 1.795e9, 3.6e9, 3.601e9, 4.8e9, 6.0e9 };
        private double[] m_DANLTableMPAdapterFreqPointArray = new double[] { 75e6, 1.795e9, 3.6e9, 3.601e9, 4.8e9, 6.0e9 };
        /// <summary>
        /// These two wrappers are kept so that Dispose removes the same delegate instances that
        /// InitializeCommon attached, because -= only removes a delegate that matches one already
        /// subscribed.
        /// </summary>
        private EventHandler m_LseqAcqDataConsumedEventHandler;
        private EventHandler m_LseqAcqCompletedEventHandler;

        /// <summary>
        /// Created empty in the constructor, so it is never null on an instance.
        /// </summary>
        private List<ClientSideBufferHolder> m_ClientSideBufferList;
        /// <summary>
        /// Set to true at the start of every SetupTask and returned by InitSuccessfully only after
        /// the handler reports it is armed.
        /// </summary>
        private bool m_OverlapAcqFinished;
        private bool m_InitSuccessfully = true;

        // Hardware cal(Freq response table and Inst noise correction table)
        private Hashtable m_HWDif10Data = null;
        /// <summary>
        /// Each capability table stays null unless the platform database flags the matching IF path
        /// as available in InitPlatformParams.
        /// </summary>
        private Hashtable m_HWDif25Data = null;
        private Hashtable m_HWDif40Data = null;
        private Hashtable m_HWWBDifData = null;
        private Hashtable m_HWWBDif_ExtendedData = null;
        /// <summary>
        /// Each max IF bandwidth is read from the MaxIFBw entry of its capability table, and it
        /// stays 0 when that IF path is not available.
        /// </summary>
        private double m_Dif10MaxIFBW;
        private double m_Dif25MaxIFBW;
        private double m_Dif40MaxIFBW;
        private double m_WBDifMaxIFBW;
        private double m_WBDifExtendedMaxIFBW;
        /// <summary>
        /// Read from the platform database entry MaxIfGainInDb; SetupTask uses it as IFGain
        /// whenever the IF gain mode is not RFRangeOnly.
        /// </summary>
        private double m_MaxIFGain = 0;
        /// <summary>
        /// Loaded only when IoUtils reports that auto front-end gain is available; otherwise it
        /// keeps the value 0.
        /// </summary>
        private double m_MinFeGain = 0;

        #region Lseq Simulation members
        /// <summary>
        /// Makes Dispose run at most once, and makes PrepareResources and ReleaseResources throw
        /// ObjectDisposedException once it is set.
        /// </summary>
        private bool m_disposed;


        /// <summary>
        /// This field and the other ArraySegmentEx fields below are all created empty in the
        /// constructor, so none of them starts out null.
        /// </summary>
        private ArraySegmentEx<double> m_InBandDANLArray;

        private ArraySegmentEx<double> m_InBandDANLArrayPlusMargin;

        private ArraySegmentEx<double> m_FreqArray;

        private ArraySegmentEx<double> m_BW2dB;

        private ArraySegmentEx<double> m_PeakPwrAtInputPortArray;

        private ArraySegmentEx<double> m_MinPwrAtInputPortArray;

        private ArraySegmentEx<double> m_EffMixerLevel;

        private ArraySegmentEx<double> m_ExtraMechRequired;

        private ArraySegmentEx<double> m_DANLMargin;

        private ArraySegmentEx<double> m_HeadMargin;

        // for DANL sim result aquisition in LSEQ
        private ArraySegmentEx<double> m_DANLAcqArray;

        private ArraySegmentEx<double> m_GainArray;

        private ArraySegmentEx<double> m_MPAdapterRfLossPaOn;

        private ArraySegmentEx<double> m_MPAdapterRfLossPaOff;

        #endregion

        /// <summary>
        /// Does the platform supports the Lseq power update fast algorithm
        /// </summary>
        private bool m_IsPowerUpdateSupported = false;

        // this index is used to record which acquisition is in processing that is used for OnAnalysisStepCompleted 
        private int m_CurrentProcessingAcq;
        // this index is used to record which step is in processing, that is used for OnAnalysisStepCompleted
        private int m_CurrentProcessingStep;

        private int m_CompletedAcq;

        /// <summary>
        /// One correction object serves the standard path and the other the multiport adapter; both
        /// are created in the constructor.
        /// </summary>
        private AmplitudeCorrections m_AmplitudeCorrections;
        private MPAdapterAmplitudeCorrections m_MpAdapterAmplitudeCorrections;

 
        #endregion private and protected fields


        #region public properties

        /// <summary>
        /// Indicate whether all measurement parameters should be configed by LSEQ or it has already been set outside.
        /// </summary>
        public bool SetupAllParameters { get; set; }

        /// <summary>
        /// Stored only in the variable table; unlike the spectrum properties below, setting it
        /// pushes nothing to a measurement descriptor.
        /// </summary>
        public bool GsmIgnorErrorInAverage
        {
            get
            {
                return (bool)(m_Variables["Advanced Gsm Ignore Error in Average"].Value);
            }
            set
            {
                m_Variables["Advanced Gsm Ignore Error in Average"].Value = value;
            }
        }
        /// <summary>
        /// The setter writes the variable and then copies the value to
        /// ACPMeasurementDescriptor.FftMethod so the descriptor follows it. The getter reads only
        /// the variable, so a value set directly on the descriptor is not reflected here.
        /// </summary>
        public ListSequencerSpectrumFftMethod SepctrumMeasFftMethodAcp
        {
            get
            {
                return (ListSequencerSpectrumFftMethod)(m_Variables["Advanced Spectrum FFT Method for ACP"].Value);
            }
            set
            {
                m_Variables["Advanced Spectrum FFT Method for ACP"].Value = value;
                ACPMeasurementDescriptor.FftMethod = value;
            }
        }
        /// <summary>
        /// Same pattern as the ACP property: the variable is the value the getter returns, and
        /// SEMMeasurementDescriptor.FftMethod is updated on every set.
        /// </summary>
        public ListSequencerSpectrumFftMethod SepctrumMeasFftMethodSem
        {
            get
            {
                return (ListSequencerSpectrumFftMethod)(m_Variables["Advanced Spectrum FFT Method for SEM"].Value);
            }
            set
            {
                m_Variables["Advanced Spectrum FFT Method for SEM"].Value = value;
                SEMMeasurementDescriptor.FftMethod = value;
            }
        }
        /// <summary>
        /// Same pattern again, updating OBWMeasurementDescriptor.FftMethod on every set.
        /// </summary>
        public ListSequencerSpectrumFftMethod SepctrumMeasFftMethodObw
        {
            get
            {
                return (ListSequencerSpectrumFftMethod)(m_Variables["Advanced Spectrum FFT Method for OBW"].Value);
            }
            set
            {
                m_Variables["Advanced Spectrum FFT Method for OBW"].Value = value;
                OBWMeasurementDescriptor.FftMethod = value;
            }
        }
        /// <summary>
        /// One setting feeds all three spectrum descriptors, so ACP, SEM and OBW always receive the
        /// same time-stamp state when it is set here.
        /// </summary>
        public bool SpectrumTimeStampState
        {
            get
            {
                return (bool)(m_Variables["Advanced Spectrum Time Stamp State"].Value);
            }
            set
            {
                m_Variables["Advanced Spectrum Time Stamp State"].Value = value;
                ACPMeasurementDescriptor.TimeStampState = value;
                SEMMeasurementDescriptor.TimeStampState = value;
                OBWMeasurementDescriptor.TimeStampState = value;
            }
        }
        /// <summary>
        /// If true, spectrum measurements will run in overlapping measurement mode.
        /// </summary>
        public bool OverlappedSpectrumState
        {
            get
            {
                return (bool)(m_Variables["Overlapped Spectrum State"].Value);
            }
            set
            {
                // The value is kept in the variable table for the getter and also copied to
                // VariableRBWSpectralMeasEngineBase.OverlappedSpectrumState, so the engine picks
                // up the change.
                m_Variables["Overlapped Spectrum State"].Value = value;

                VariableRBWSpectralMeasEngineBase.OverlappedSpectrumState = value;
            }
        }

        /// <summary>
        /// Constructs the variables for the advanced settings
        /// </summary>
        protected void ConstructAdvancedMeasVariables()
        {
            // Registers the defaults that the advanced properties above read back: the FFT methods
            // start as NonStitchedFft and the flags start false. The property getters index
            // m_Variables by these exact names, so they can only be used after this has run.
            m_Variables.Add("Advanced Gsm Ignore Error in Average", false);

            m_Variables.Add("Advanced Spectrum FFT Method for ACP", ListSequencerSpectrumFftMethod.NonStitchedFft);
            m_Variables.Add("Advanced Spectrum FFT Method for SEM", ListSequencerSpectrumFftMethod.NonStitchedFft);
            m_Variables.Add("Advanced Spectrum FFT Method for OBW", ListSequencerSpectrumFftMethod.NonStitchedFft);
            m_Variables.Add("Advanced Spectrum Time Stamp State", false);
            m_Variables.Add("Overlapped Spectrum State", false);
        }
        #endregion

        /// <summary>
        /// This and the other mode-interface properties are assigned once in
        /// AddModeSectionInterfaces; their private setters stop callers from replacing them.
        /// </summary>
        public Agilent.SA.MAC.Sequencer.GsmEdgeInterface GsmEdge
        {
            get;
            private set;
        }

        public Agilent.SA.MAC.Sequencer.Cdma2kInterface Cdma2k
        {
            get;
            private set;
        }

        public Agilent.SA.MAC.Sequencer.EvdoInterface Evdo
        {
            get;
            private set;
        }

        public Agilent.SA.MAC.Sequencer.WcdmaInterface Wcdma
        {
            get;
            private set;
        }

        public Agilent.SA.MAC.Sequencer.LteFddInterface LteFdd
        {
            get;
            private set;
        }

      

        public Agilent.SA.MAC.Sequencer.LteTddInterface LteTdd
        {
            get;
            private set;
        }

        public Agilent.SA.MAC.Sequencer.TdscdmaInterface Tdscdma
        {
            get;
            private set;
        }

        public Agilent.SA.MAC.Sequencer.WlanInterface Wlan
        {
            get;
            private set;
        }

       

        public Agilent.SA.MAC.Sequencer.BluetoothInterface Bluetooth
        {
            get;
            private set;
        }

        public Agilent.SA.MAC.Sequencer.SequenceDescriptor Sequence
        {
            get
            {
                // The descriptor is kept in the LSEQSequenceDescriptor variable, which
                // ConstructVariables registers as null and InitPhysicsParams resets to null.
                // SetupTask dereferences it, so a sequence must be assigned before setup runs.
                return (SequenceDescriptor)m_Variables["LSEQSequenceDescriptor"].Value;
            }

            set
            {
                m_Variables["LSEQSequenceDescriptor"].Value = value;
            }
        }
        private bool IsSimulated
        {
            get
            {
                // True for both DDC simulation states; any other simulation state counts as not
                // simulated.
                return this.SimulationState == ListSequencerSimulationState.Ddc ||
                    this.SimulationState == ListSequencerSimulationState.Ddc2;
            }

        }

        /// <summary>
        /// Check if the initialization of LSEQ be succuessful
        /// </summary>
        public bool InitSuccessfully
        {
            get
            {
                // If LoEnable flag is false, need to NOT return until LSEQ object is not be created, then Setup will report invaild LO error.
                // Otherwise Init will always complained no boardID is found.
                m_LseqAcqHandler.WaitForArmed();
                // The flag read after the wait is the one SetupTask reset to true at its start.
                return m_InitSuccessfully;
            }
        }

        /// <summary>
        /// Set to 1 by the constructor.
        /// </summary>
        public int AccelerateLevel { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public ListSequencerMac(int maxNumberOfAcquisiion)
        {
            // Overwrites the -1 initializer of the readonly field, which a constructor is allowed
            // to assign.
            this.MAX_NUM_OF_ACQUISITIONS = maxNumberOfAcquisiion;
            this.m_ClientSideBufferList = new List<ClientSideBufferHolder>();

            m_InBandDANLArray = new ArraySegmentEx<double>();
            m_InBandDANLArrayPlusMargin = new ArraySegmentEx<double>();

            m_FreqArray = new ArraySegmentEx<double>();
            m_BW2dB = new ArraySegmentEx<double>();
            m_PeakPwrAtInputPortArray = new ArraySegmentEx<double>();
            m_MinPwrAtInputPortArray = new ArraySegmentEx<double>();
            m_EffMixerLevel = new ArraySegmentEx<double>();
            m_ExtraMechRequired = new ArraySegmentEx<double>();
            m_DANLMargin = new ArraySegmentEx<double>();
            m_HeadMargin = new ArraySegmentEx<double>();

            m_DANLAcqArray = new ArraySegmentEx<double>();
            m_GainArray = new ArraySegmentEx<double>();
            m_MPAdapterRfLossPaOff = new ArraySegmentEx<double>();
            m_MPAdapterRfLossPaOn = new ArraySegmentEx<double>();
            // Starts at 1.
            this.AccelerateLevel = 1;
            m_AmplitudeCorrections = new AmplitudeCorrections();
            m_MpAdapterAmplitudeCorrections = new MPAdapterAmplitudeCorrections();
        }

        /// <summary>
        /// Creates nine mode interfaces and stores each one in m_Variables under its Name through
        /// AddModeInterface. GetModeInterfaceByName can then find them, and the public properties
        /// keep direct references to the same objects.
        /// </summary>
        protected virtual void AddModeSectionInterfaces()
        {
            GsmEdge = new GsmEdgeInterface();
            this.AddModeInterface(this.GsmEdge);

            Wcdma = new WcdmaInterface();
            this.AddModeInterface(this.Wcdma);

            Evdo = new EvdoInterface();
            this.AddModeInterface(this.Evdo);

            Cdma2k = new Cdma2kInterface();
            this.AddModeInterface(this.Cdma2k);

            LteFdd = new LteFddInterface();
            this.AddModeInterface(this.LteFdd);

            LteTdd = new LteTddInterface();
            this.AddModeInterface(this.LteTdd);

            Tdscdma = new TdscdmaInterface();
            this.AddModeInterface(this.Tdscdma);

            Wlan = new WlanInterface();
            this.AddModeInterface(this.Wlan);

            Bluetooth = new Agilent.SA.MAC.Sequencer.BluetoothInterface();
            this.AddModeInterface(this.Bluetooth);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">true to dispose managed resources</param>
        override protected void Dispose(bool disposing)
        {
            // A second call returns at once, so the events are detached and base.Dispose runs only
            // once.
            if (this.m_disposed == true)
                return;

            // Detaches only on an explicit dispose and only if a handler exists, using the stored
            // wrapper instances.
            if (disposing == true && m_LseqAcqHandler != null)
            {
                m_LseqAcqHandler.DataConsumed -= m_LseqAcqDataConsumedEventHandler;
                m_LseqAcqHandler.AcquisitionCompleted -= m_LseqAcqCompletedEventHandler;
            }

            // The base class is disposed before the flag is set, so the flag records a finished
            // dispose.
            base.Dispose(disposing);

            this.m_disposed = true;
        }

        /// <summary>
        /// From IMeasurement
        /// </summary>
        override protected void ConstructVariables()
        {
            // The base variables come first, then the sequence descriptor slot with a null value,
            // then the measurement setting variables, and the mode interfaces last.
            base.ConstructVariables();
            this.m_Variables.Add("LSEQSequenceDescriptor", null);

            this.AddMeasSetVariables();
            this.AddModeSectionInterfaces();
        }

        protected virtual void AddMeasSetVariables()
        {
            this.ConstructMeasSetupVariables();
            this.ConstructBasicMeasVariables();
            this.ConstructAdvancedMeasVariables();
        }

        protected void AddModeInterface(Agilent.SA.MAC.Sequencer.ModeInterfaceBase modeInterface)
        {
            // The interface object itself is the variable's value, and its Name is the key used
            // for later lookups.
            this.m_Variables.Add(modeInterface.Name, modeInterface);
        }

        /// <summary>
        /// Looks up a mode interface stored by AddModeInterface using its name and returns it typed
        /// as T.
        /// </summary>
        public static T GetModeInterfaceByName<T>(IVariables variables, String modeName) where T : ModeInterfaceBase
        {
            AssertUtil.DebugAssert("Vairables cannot be null", variables != null);

            return variables.SafeGetValue<T>(modeName);
        }

        private void ConstructCouplingRelations()
        {
            // Links each listed variable of this class to the handler variable named by
            // ListSeqAcqHandler.NameStrings. It reads m_LseqAcqHandler.Variables, so it runs in
            // Initialize only after base.Initialize.
            Utilities.CoupleVariables(m_Variables, "IFType", m_LseqAcqHandler.Variables, ListSeqAcqHandler.NameStrings.IFType);
            Utilities.CoupleVariables(m_Variables, "IFGain", m_LseqAcqHandler.Variables, ListSeqAcqHandler.NameStrings.IFGain);
            Utilities.CoupleVariables(m_Variables, "IFWideMax", m_LseqAcqHandler.Variables, ListSeqAcqHandler.NameStrings.IFWideMax);
            Utilities.CoupleVariables(m_Variables, "ListSequenceAcquisitionInfo", m_LseqAcqHandler.Variables, ListSeqAcqHandler.NameStrings.ListSequenceAcquisitionInfo);
            Utilities.CoupleVariables(m_Variables, "MechAttenBypass", m_LseqAcqHandler.Variables, ListSeqAcqHandler.NameStrings.MechAttBypass);
            Utilities.CoupleVariables(m_Variables, "MechAttenuation", m_LseqAcqHandler.Variables, ListSeqAcqHandler.NameStrings.MechAttenuation);
            Utilities.CoupleVariables(m_Variables, "LOMode", m_LseqAcqHandler.Variables, ListSeqAcqHandler.NameStrings.LOMode);
            Utilities.CoupleVariables(m_Variables, "NumAcquisitions", m_LseqAcqHandler.Variables, ListSeqAcqHandler.NameStrings.NumAcquisitions);
            Utilities.CoupleVariables(m_Variables, "PreFilterBW", m_LseqAcqHandler.Variables, ListSeqAcqHandler.NameStrings.PreFilterBW);
            Utilities.CoupleVariables(m_Variables, "PreFilterEnable", m_LseqAcqHandler.Variables, ListSeqAcqHandler.NameStrings.PreFilterEnable);
            Utilities.CoupleVariables(m_Variables, "ResourceLock", m_LseqAcqHandler.Variables, ListSeqAcqHandler.NameStrings.ResourceLock);
            Utilities.CoupleVariables(m_Variables, "UsePreSelector", m_LseqAcqHandler.Variables, ListSeqAcqHandler.NameStrings.UsePreSelector);
            Utilities.CoupleVariables(m_Variables, "SequencedInput", m_LseqAcqHandler.Variables, ListSeqAcqHandler.NameStrings.SequencedInput);
        }

        private void InitPhysicsParams()
        {
            // Init physics values
            this.m_Variables["AutoRfRangeMode"].Value = false;
            // Because Initialize runs ConstructCouplingRelations first, these defaults are written
            // after the links to the handler variables exist. They set a narrow IF, 0 IF gain,
            // 10.0 mechanical attenuation without bypass, fixed LO, one acquisition and the
            // prefilter off.
            this.m_Variables["IFType"].Value = PhysicsEnums.IFTypes.Narrow;
            this.m_Variables["IFGain"].Value = 0.0;
            this.m_Variables["IFWideMax"].Value = false;
            this.m_Variables["ListSequenceAcquisitionInfo"].Value = null;
            this.m_Variables["MechAttenBypass"].Value = false;
            this.m_Variables["MechAttenuation"].Value = 10.0;
            this.m_Variables["LOMode"].Value = Agilent.Physics.LOMode.Fixed_LO;
            this.m_Variables["NumAcquisitions"].Value = 1;
            this.m_Variables["PhysicsServerLocation"].Value = "localhost";
            this.m_Variables["PreFilterBW"].Value = 10000000.0;
            this.m_Variables["PreFilterEnable"].Value = PhysicsEnums.PreFilterEnable.Off;
            this.m_Variables["ResourceLock"].Value = System.Guid.Empty;
            this.m_Variables["TriggerTimeout"].Value = 0.0;
            this.m_Variables["UsePreSelector"].Value = false;
            // Clears any sequence left from an earlier use; SetupTask needs a new one to be
            // assigned.
            this.m_Variables["LSEQSequenceDescriptor"].Value = null;
        }

        private void InitPlatformParams()
        {
            // Set PathGainLoss parameters here, so it doesn't need to call DataBase during physics call below
            PathGainLossParams.PreAmpGainHigh = (double)this.PlatformDatabase["PreampHighBandGainDb"];
            // The band gains and boundaries are cast straight from the database entries, so a
            // missing or non-double entry throws when it is unboxed.
            PathGainLossParams.PreAmpGainLow = (double)this.PlatformDatabase["PreampLowBandGainDb"];
            PathGainLossParams.PreAmpFreqBandBoundary = (double)this.PlatformDatabase["PreampLowBandMaxFreq"];
            PathGainLossParams.EAttenFreqBandBoundary = (double)this.PlatformDatabase["ElectricalAttenMaxFreq"];
            PathGainLossParams.FreqMax = (double)this.PlatformDatabase["FreqMax"];
            // Uses SafeGet here instead of the direct indexer and cast used for the other entries.
            m_MaxIFGain = this.PlatformDatabase.SafeGet<double>("MaxIfGainInDb");

            
            // Each IF path follows the same pattern: its capability table and MaxIFBw are read
            // only when the path's availability flag is true, and otherwise the table stays null
            // and the bandwidth stays 0.
            if ((bool)this.PlatformDatabase["DIFB10MAvailable"])
            {
                m_HWDif10Data = (Hashtable)(this.PlatformDatabase)["DIFB10MCapabilities"];
                m_Dif10MaxIFBW = (double)m_HWDif10Data["MaxIFBw"];
            }

            if ((bool)this.PlatformDatabase["DIFB25MAvailable"])
            {
                m_HWDif25Data = (Hashtable)(this.PlatformDatabase)["DIFB25MCapabilities"];
                m_Dif25MaxIFBW = (double)m_HWDif25Data["MaxIFBw"];
            }

            if ((bool)this.PlatformDatabase["DIFB40MAvailable"])
            {
                m_HWDif40Data = (Hashtable)(this.PlatformDatabase)["DIFB40MCapabilities"];
                m_Dif40MaxIFBW = (double)m_HWDif40Data["MaxIFBw"];
            }
                
            if ((bool)this.PlatformDatabase["WBDIFAvailable"])
            {
                m_HWWBDifData = (Hashtable)(this.PlatformDatabase)["WBDIFCapabilities"];
                m_WBDifMaxIFBW = (double)m_HWWBDifData["MaxIFBw"];
            }

            if ((bool)this.PlatformDatabase["WBDIF_ExtendedAvailable"])
            {
                m_HWWBDif_ExtendedData = (Hashtable)(this.PlatformDatabase)["WBDIF_ExtendedCapabilities"];
                m_WBDifExtendedMaxIFBW = (double)m_HWWBDif_ExtendedData["MaxIFBw"];
            }

            // MinFeGain is read only when auto front-end gain is available, so m_MinFeGain is
            // otherwise left at 0.
            if (IoUtils.AutoFeGainAvailable())
            {
                m_MinFeGain = (double)this.PlatformDatabase["MinFeGain"];
            }

            // Read with SafeGet, like MaxIfGainInDb, rather than the direct indexer and cast.
            m_IsPowerUpdateSupported = this.PlatformDatabase.SafeGet<bool>("IncrementalPowerUpdatesSupported");
        }

        protected override void InitializeCommon()
        {
            base.InitializeCommon();
            
            // The wrappers are created once and kept in fields so that Dispose can detach exactly
            // these instances.
            this.m_LseqAcqDataConsumedEventHandler = EventHandlerFactory.Create(new System.EventHandler(this.SequenceDataConsumed), true);
            this.m_LseqAcqCompletedEventHandler = EventHandlerFactory.Create(new System.EventHandler(this.SequenceAcquisitionCompleted), true);

            this.m_LseqAcqHandler.DataConsumed += this.m_LseqAcqDataConsumedEventHandler;
            this.m_LseqAcqHandler.AcquisitionCompleted += this.m_LseqAcqCompletedEventHandler;
        }

        #region IMeasurement interface implemetation

        /// <summary>
        /// Overridden to set the sequencer parameters.  Must be called before Arm.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            // The order matters: the links are set up first, then InitPhysicsParams writes its
            // defaults through them, and the platform limits are read last.
            base.Initialize(handler);

            this.ConstructCouplingRelations();
            this.InitPhysicsParams();
            this.InitPlatformParams();
        }

        /// <summary>
        /// Prepare resources.
        /// </summary>
        public override void PrepareResources()
        {
            // Only checks for disposal; no resources are acquired here.
            if (m_disposed == true)
                throw new ObjectDisposedException("FlexibleCapture");
        }

        /// <summary>
        /// Release resources.
        /// </summary>
        public override void ReleaseResources()
        {
            if (m_disposed)
                throw new ObjectDisposedException("FlexibleCapture");
        }

        #endregion

        /// <summary>
        /// Overriden from MacMeasBase.
        /// </summary>
        protected override void SetupTask()
        {
            // Reset on every setup, so a failure recorded earlier does not carry over.
            m_InitSuccessfully = true;

            // All three flags start true. When SetupAllParameters is false they are never changed,
            // so PostSetup then reports both checks as passed.
            bool allColumnsPassed = true;
            bool setRFLevelAccurateFeLevelPassed = true;
            bool traceMathPassed = true;

            // Called before either branch, so the handler is pre-set up even when the parameters
            // are configured elsewhere.
            this.m_LseqAcqHandler.PreSetup(this.InitPreparingState);

            if (this.SetupAllParameters)
            {
                // These settings are forced for every sequence that this class configures itself.
                this.IFWideMax = false;

                this.PreFilterEnable = PhysicsEnums.PreFilterEnable.Off;

                // Hardware cannot do list sequencer in auto attenuate mode, force these off.
                if (this.ListSeqIFGain == ListSequencerIFGain.RFRangeOnly)
                {
                    this.IFGain = 0;
                }
                else
                {
                    // 81150894: IF Gain should be MAX_IF_GAIN when "ListSequencerIFGain" == "IF Gain & RF Levelling"
                    this.IFGain = this.m_MaxIFGain;
                }

                // The list-sequencer LO mode is converted to the physics enum and then assigned
                // through the LOMode property.
                this.LOMode = MacEnumConverter.ToPhysicsEnum(this.ListSequencerLOMode);
                double tmpMechAtten = this.ListSequencerMechAtten;
                // Only an attenuation of exactly 0 turns bypass on. For example, 0 gives bypass
                // true with attenuation 0, while 10 gives bypass false with attenuation 10.
                bool tmpMechAttenBy = (tmpMechAtten == 0);
                this.MechAttenuation = tmpMechAtten;
                this.MechanicalAttenuationBypass = tmpMechAttenBy;

                this.UsePreSelector = this.ListSequencerUsePreselector;

                // The I/O settings are refreshed from the system first, so the trigger polarities
                // and types read below are current.
                this.m_IoSettings.CopySystemParameterValues();

                this.Trig1OutPolarity = this.m_IoSettings.Trigger1OutPolarity;
                this.Trig2OutPolarity = this.m_IoSettings.Trigger2OutPolarity;
                this.Trig3OutPolarity = this.m_IoSettings.Trigger3OutPolarity;
                this.Trig4OutPolarity = this.m_IoSettings.Trigger4OutPolarity;

                // All four outputs map Video to Video and every other mode, Other included, to
                // RFBurst. The nested form used for outputs 1 and 3 gives the same result as the
                // single comparison used for 2 and 4.
                this.Trig1OutType = this.m_IoSettings.Trigger1Out != TrigOutMode.Other ? ((this.m_IoSettings.Trigger1Out == TrigOutMode.Video) ? ListSequencerTriggerOutputType.Video : ListSequencerTriggerOutputType.RFBurst) : ListSequencerTriggerOutputType.RFBurst;
                this.Trig2OutType = this.m_IoSettings.Trigger2Out == TrigOutMode.Video ? ListSequencerTriggerOutputType.Video : ListSequencerTriggerOutputType.RFBurst;
                this.Trig3OutType = this.m_IoSettings.Trigger3Out != TrigOutMode.Other ? ((this.m_IoSettings.Trigger3Out == TrigOutMode.Video) ? ListSequencerTriggerOutputType.Video : ListSequencerTriggerOutputType.RFBurst) : ListSequencerTriggerOutputType.RFBurst;
                this.Trig4OutType = this.m_IoSettings.Trigger4Out == TrigOutMode.Video ? ListSequencerTriggerOutputType.Video : ListSequencerTriggerOutputType.RFBurst;

                this.MPAdapterGlobalInputPort = this.m_IoSettings.MPAdapterInputPort;
                this.UseMPAdapter = this.m_IoSettings.UseMPAdapter;

                // Read here and passed to PopulateAquisitionInfo below.
                RfInputPort rfInputPort = this.m_IoSettings.RFInputPort;
                // SequencedInput is true only when the input mode is Sequenced.
                if (this.SequencerInputMode == ListSequencerParmMode.Sequenced)
                {
                    this.SequencedInput = true;
                }
                else
                {
                    this.SequencedInput = false;
                }

                // Come get all the amplitude correction tables
                GetAllAcqAmplitudeCorrection();

                // Prepare the setup info on the sequencer
                this.Sequence.OnSetup();
                // Note: LSQ sequence hasn't locked buffer yet, so we can't assert adc sample rate here.

                // Instantiate the data buffers on the client side.
                AllcoateArrayForSetup();

                // The count is read only after Sequence.OnSetup and AllcoateArrayForSetup have
                // run, and the acquisition info array is sized from it.
                this.NumAcquisitions = this.Sequence.NumberOfAcquisitions;

                // Each of the NumAcquisitions entries is filled by the sequence using the trigger,
                // I/O and input-port settings gathered above.
                var acqInfo = new Agilent.Physics.ListSequenceAcquisitionInfo[NumAcquisitions];
                this.Sequence.PopulateAquisitionInfo(acqInfo,
                                               this.RFBurstTrigSlope,
                                               this.VideoTrigSlope,
                                               this.Ext1TrigSlope,
                                               this.Ext1TrigLevel,
                                               this.Ext2TrigSlope,
                                               this.Ext2TrigLevel,
                                               this.Ext3TrigSlope,
                                               this.Ext3TrigLevel,
                                               this.Ext4TrigSlope,
                                               this.Ext4TrigLevel,
                                               this.Trig1OutPolarity,
                                               this.Trig1OutType,
                                               this.Trig2OutPolarity,
                                               this.Trig2OutType,
                                               this.Trig3OutPolarity,
                                               this.Trig3OutType,
                                               this.Trig4OutPolarity,
                                               this.Trig4OutType,
                                               this.TriggerTimeout,
                                               this.TriggerTimeoutState,
                                               this.TrigHoldoffState,
                                               this.TrigHoldoffType,
                                               this.TrigHoldoffTime,
                                               this.MPAdapterInputMode,
                                               this.MPAdapterGlobalInputPort,
                                               this.SequencerInputMode,
                                               rfInputPort,
                                               this.PlatformDatabase);
                // Assigning the filled array to the linked variable makes it available to the
                // handler.
                this.ListSequenceAcquisitionInfo = acqInfo;
             
                // The IF type is chosen from the largest IF bandwidth that the sequence requests.
                this.IFType = this.SetIfType(this.Sequence.MaxIFBW);

                setRFLevelAccurateFeLevelPassed = VerifyAutoRFLevelling();

                // On failure the conflict message is posted, and |= adds SEQ_AUTO_RANGE_FAILED
                // while keeping any integrity flags already set.
                if (!setRFLevelAccurateFeLevelPassed)
                {
                    this.PostLseqSettingsConflictMessage("Auto Set RF Level failed,Too much dynamic range is requested", 0, 0);
                    this.Sequence.SetupIntegrity |= IntegrityResult.SEQ_AUTO_RANGE_FAILED;
                }

                // The trigger levels are checked before the acquisition handler parameters are
                // set.
                CheckTriggerLevel();

                base.SetupParameterForLseqAcqHandler();
                
                // The internal source is checked only when IncludeSource is Yes, and its result is
                // stored in traceMathPassed. Otherwise that flag stays true.
                if (this.IncludeSource == YesNo.Yes)
                {
                    // Check internal source upconvertor/driver and also the variables for the driver
                    // the setup has been moved to be with other physics setup, we just need to check the pass/fail.
                    IInternalSourceCtrl internalSourceCtrl = InstrumentServiceProvider.GetService<IInternalSourceCtrl>();
                    traceMathPassed = internalSourceCtrl.SetupSourceListSequence();
                }

                // Preview the settings.
                Agilent.SAPhysics.ListSequence.CompleteEventArgs eventArgs = this.m_LseqAcqHandler.PreviewSettings();
                // Whether every column passed is taken from the preview results returned by the
                // handler.
                allColumnsPassed = CheckPreviewSettingResults(eventArgs);

                // For Ddc2 simulation, every physical analysis step of every acquisition caches
                // its samples from file. Both the preview flag and the levelling flag are then
                // forced true, which overrides the checks above; traceMathPassed keeps its value.
                if (this.SimulationState == ListSequencerSimulationState.Ddc2)
                {
                    for (int i = 0; i < this.Sequence.NumberOfAcquisitions; i++)
                    {
                        AcquisitionDescriptor acq = this.Sequence.Acquisition(i);
                        for (int j = 0; j < acq.NumberOfPhysicalAnalysisSteps; j++)
                        {
                            AnalysisStepDescriptor asd = acq.PhysicalAnalysisStep(j);
                            asd.CacheSamplesFromFile();
                        }
                    }
                    allColumnsPassed = true;
                    setRFLevelAccurateFeLevelPassed = true;
                }
            }
            else
            {
                // Prepare the setup info on the sequencer
                this.Sequence.OnSetup();
            }

            PostSetupEventArgs ea = new PostSetupEventArgs();
            // The preview counts as passed only when both the column check and the source check
            // passed. For example, all columns passing while the source check fails gives false.
            ea.PreviewSettingPassed = allColumnsPassed && traceMathPassed;
            ea.AutoSetRFLevelPassed = setRFLevelAccurateFeLevelPassed;

            // Raised on every setup, whichever branch ran.
            this.PostSetup(this, ea);
        }
    }
}   
