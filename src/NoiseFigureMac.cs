/*
 * Runs a noise-figure measurement by driving two swept acquisitions, one with the noise source on
 * (hot power) and one with it off (cold power), and turning their averaged powers into results
 * through the current calc-results object. Setup copies the measurement variables into both
 * acquisition handlers. ExecuteTask queues alignment, noise-source and acquisition requests into
 * one composite, in some runs after a blocking preselector-peaking pass that fills a
 * frequency-to-offset table. DoPostProcess then collects each sweep's averaged power: in automatic
 * mode the first call stores hot power and the second stores cold power and computes, while manual
 * modes keep powers per center frequency and attenuation until both exist. Noise-source and
 * preselector callbacks are re-raised as this class's events, and the preselector callbacks
 * release a wait handle that the peaking loop blocks on.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;


#pragma warning disable 1591

namespace Agilent.SA.MAC
{
    public partial class NoiseFigureMac : MacSweptMeasBase, INFCalcResultsParameters
    {
        /// <summary>
        /// Raised through OnSNSConnected when the power-measurement noise-source controller reports
        /// a smart noise source connection; the controller's own sender is passed on.
        /// </summary>
        public event System.EventHandler SNSConnected;
        /// <summary>
        /// Raised through OnTemperatureReadComplete when the power-measurement controller reports
        /// that a temperature read has finished.
        /// </summary>
        public event System.EventHandler TemperatureReadComplete;
        /// <summary>
        /// Raised once OptimizePreselector has peaked every table frequency without an abort; its
        /// sender is a new object rather than this instance.
        /// </summary>
        public event System.EventHandler YTFValuesComplete;
        /// <summary>
        /// Raised after each frequency of the preselector peaking loop. It fires before the abort
        /// check, so it also fires for the step during which an abort arrived.
        /// </summary>
        public event System.EventHandler CalStepped;
        /// <summary>
        /// Forwarded from the adapter-failure event of either noise-source controller once
        /// PrepareResources has subscribed to them.
        /// </summary>
        public event System.EventHandler UsbNoiseSourceAdapterFailed;

        /// <summary>
        /// Slots of m_AlignmentRequests: the first alignment is queued before the noise-source
        /// steps with Data false, the second after them with Data true.
        /// </summary>
        const int NoiseAlignmentIndex = 0;
        const int NoiseOffAlignmentIndex = 1;
        /// <summary>
        /// Slots of m_NoiseSourceControls: the power-measurement controller drives the hot (source
        /// on) sweep and the cal controller the cold (source off) sweep. They share values with the
        /// alignment slots but index a different array.
        /// </summary>
        const int NoisePowerMeasIndex = 0;
        const int NoiseCalIndex = 1;

        /// <summary>
        /// Starts unsignaled. PopulatePreselectorPeakingTable resets it and blocks on it, and the
        /// preselector complete and abort-complete callbacks set it, so only one peak request is
        /// outstanding at a time.
        /// </summary>
        System.Threading.ManualResetEvent m_WaitForPreselector = new System.Threading.ManualResetEvent(false);
        /// <summary>
        /// Shim-wrapped forwarders built in the constructor; subscribing and unsubscribing must use
        /// these same delegate instances, as PrepareResources, ReleaseResources and Dispose do.
        /// </summary>
        EventHandler m_OnSNSConnected;
        EventHandler m_OnTemperatureReadComplete;
        EventHandler m_OnUsbNsAdapterFailure;

        /// <summary>
        /// Normal measures both the hot and the cold sweep and computes a full result; On measures
        /// only the hot sweep and Off only the cold one, and DoNSStateCtlPostProcess then reports
        /// the single power.
        /// </summary>
        public enum NSState
        {
            Normal, On, Off,
        };

        /// <summary>
        /// ManualOff runs the automatic hot-then-cold sequence. ManualPCold and ManualPHot each run
        /// one sweep and store its power, computing a result only when the opposite power for the
        /// same frequency and attenuation is already stored.
        /// </summary>
        public enum NFManualMode
        {
            ManualOff,
            ManualPCold,
            ManualPHot,
        }

        bool m_Disposed = false;
        /// <summary>
        /// Counts post-process calls in automatic mode: a count of 1 means the hot power has
        /// arrived, and any later count means the cold power has arrived and the result is
        /// computed. ExecuteTask resets it only when ManualMode is ManualOff.
        /// </summary>
        int m_SweepCounter;

        //The following are for internal use only and not visible to the user
        NoiseSourceControl[] m_NoiseSourceControls;

        /// <summary>
        /// Runs preselector peaking for one frequency at a time; its Complete and AbortComplete
        /// events are hooked in ConnectEvents only when PreselectorPeak exists.
        /// </summary>
        private PreselectorControl m_PreselectorControl = null;
        private Agilent.SAPhysics.Alignment.CompleteEventHandler m_PreselectorControlPreselectorPeakCompleteEventHandler;
        private Agilent.Physics.AbortCompleteEventHandler m_PreselectorPeakAbortCompleteEventHandler;
        /// <summary>
        /// Parallel lists: entry i of the values list is the preselector offset found for entry i
        /// of the frequency list, so values must be appended in the same order in which the
        /// frequencies are peaked.
        /// </summary>
        ArrayList m_PreselectorYTFTableValues;
        ArrayList m_PreselectorYTFTableFreqs;
        /// <summary>
        /// Cleared at the start of each DoPostProcess and set true once a result has been computed
        /// for the current run.
        /// </summary>
        bool m_ResultsValid = false;

        // these values are being obtained at each event when the local Y-Factor is obtained
       double m_CalPointPowerOn;
       double m_CalPointPowerOff;
       double m_CalPointENRValue;
       bool m_MeasValid = false;

       /// <summary>
       /// Cold-source temperatures, stored and returned unchanged by the properties below; nothing
       /// in this class computes them.
       /// </summary>
       double m_CalTcold;
       double m_MeasTcold;

       /// <summary>
       /// Loss values and their temperatures, held only for the properties below; this class never
       /// reads them itself.
       /// </summary>
       double m_LossAfterDUTTemperature;
       double m_LossAfterDUTValue;
       double m_LossBeforeDUTTemperature;
       double m_LossBeforeDUTValue;

       // used to keep track of the Cal Status
       public bool m_CalInProgress = false;
       public bool m_Corrected = false;
       /// <summary>
       /// Selects which calc-results object is current; set it through the InteralCal property so
       /// that m_CurrentCalcResults follows.
       /// </summary>
       public bool m_InteralCal = false;

       /// <summary>
       /// SetupTask and DoPostProcess both point the assistant at m_CurrentCalcResults and call
       /// Setup again, so a change of InteralCal takes effect at the next of these calls.
       /// </summary>
       INFCalcResultsSetupAssistant m_CalcResultsSetupAssistant;
       INFCalcResults m_UserCalCalcResults;
       INFCalcResults m_IntCalCalcResults;
       INFCalcResults m_CurrentCalcResults;

       /// <summary>
       /// m_OptPreselInProgress forces peaking in ExecuteTask and clears the offset table in
       /// SetupTask; m_AbortOptPresel is a request flag checked between peaking steps;
       /// m_OptPreselRunning is true only while a hardware peak request is outstanding, so
       /// AbortTask aborts the preselector only then.
       /// </summary>
       private bool m_OptPreselInProgress = false;
       private bool m_AbortOptPresel = false;
       private bool m_OptPreselRunning = false;
       /// <summary>
       /// Read from the platform database in Initialize; IFHighGain compares the IFGain variable
       /// against it exactly.
       /// </summary>
       private double m_MaxIFGain;

       /// <summary>
       /// Second sweep handler, used for the cold (noise source off) sweep, while m_AcqHandler from
       /// the base class does the hot sweep. Its event delegates are kept in the fields below so
       /// that Dispose can detach the same instances.
       /// </summary>
       protected ISASweepAcqHandler m_PColdSweepAcqHandler;
       private EventHandler m_PColdSweepAcqCompletedEventHandler;
       private EventHandler m_PColdSweepAcqNewdataEventHandler;
       private EventHandler m_PColdSweepAcqAbortedEventHandler;
       private EventHandler m_PColdSweepAcqRFPreselOverloadEventHandler;

       /// <summary>
       /// Two separate alignment objects, so that the one queued before the measurement and the one
       /// queued after it can carry different Data values within one request list.
       /// </summary>
       private Agilent.SAPhysics.Alignment.AlignmentRequest[] m_AlignmentRequests =
           new Agilent.SAPhysics.Alignment.AlignmentRequest[2];

       /// <summary>
       /// Write-only. When true, SetupTask empties the offset table and ExecuteTask then peaks the
       /// preselector before measuring.
       /// </summary>
       public bool OptPreselInProgress
       {
           set { m_OptPreselInProgress = value; }
       }

       /// <summary>
       /// When true, SetupTask clears the offset table and ExecuteTask re-peaks the preselector
       /// before measuring.
       /// </summary>
       public bool CalInProgress
       {
           get { return m_CalInProgress; }
           set { m_CalInProgress = value; }
       }

        [System.ComponentModel.Category("Noise Figure Parameters")]
        public double NoiseSourceSettlingTime
        {
            // Stored on the composite request rather than in m_Variables.
            get { return m_NFPhysicsRequests.SettlingTime; }
            set { m_NFPhysicsRequests.SettlingTime = value; }
        }

        public bool SNSConnectedState
        {
            // Always reads the power-measurement controller; Measure and UpdateNoiseSourceState
            // use this same state to choose between the smart source and the A346B type.
            get { return m_NoiseSourceControls[0].SNSConnectedState; }
        }

        /// <summary>
        /// Collects the alignment, noise-source and acquisition requests for one run; ExecuteTask
        /// clears it, adds requests in order and then processes it.
        /// </summary>
        NFPhyRequestComposite m_NFPhysicsRequests;

         [System.ComponentModel.Category("Noise Figure Parameters")]
         public double CenterFrequency
         {
             get { return (double)m_Variables[NoiseFigureNameStrings.CenterFrequency].Value; }
             // With the preamp on, a change of frequency reselects the preamp band: at or below
             // PreAmpLowBandMaxFreq (3.6e9 by default) gives Low and above it gives Full, so 3.6e9
             // gives Low and 4e9 gives Full. With the preamp off the mode stays Off.
             set
             {
                 m_Variables[NoiseFigureNameStrings.CenterFrequency].Value = value;
                 if (PreampOnOff)
                 {
                     PreAmpMode = (value <= PreAmpLowBandMaxFreq)
                                    ? PhysicsEnums.PreAmpMode.Low
                                    : PhysicsEnums.PreAmpMode.Full;
                 }
            }
        }

         [System.ComponentModel.Category("Noise Figure Parameters")]
         public bool PreampOnOff
         {
             // On means any mode other than Off. Setting it true picks Low or Full from the
             // current center frequency by the same inclusive rule as the CenterFrequency setter.
             get { return (PreAmpMode != PhysicsEnums.PreAmpMode.Off); }
            
             set
             {
                 if (value)
                 {
                     PreAmpMode = (CenterFrequency <= PreAmpLowBandMaxFreq)
                                    ? PhysicsEnums.PreAmpMode.Low
                                    : PhysicsEnums.PreAmpMode.Full;
                     
                 }
                 else
                 {
                     
                     PreAmpMode = PhysicsEnums.PreAmpMode.Off;

                 }
             }
         }

        [System.ComponentModel.Category("Noise Figure Parameters")]
        public double PreAmpLowBandMaxFreq
        {
            get { return (double)m_Variables[NoiseFigureNameStrings.PreAmpLowBandMaxFreq].Value; }
            set { m_Variables[NoiseFigureNameStrings.PreAmpLowBandMaxFreq].Value = value; }
        }

        [System.ComponentModel.Category("Noise Figure Parameters")]
        public bool IFHighGain
        {
            // True only when the IFGain variable equals m_MaxIFGain exactly. Setting false writes
            // 0.0, so any other stored gain also reads as false. SetupTask sets this to the
            // inverse of PreampOnOff.
            get { return ((double)m_Variables["IFGain"].Value == m_MaxIFGain); }
            set { m_Variables["IFGain"].Value = (value) ? m_MaxIFGain : 0.0; }
        }

        [System.ComponentModel.Category("Noise Figure Parameters")]
        public float MeasENRValue
        {
            get { return (float)m_Variables[NoiseFigureNameStrings.MeasENRValue].Value; }
            set { m_Variables[NoiseFigureNameStrings.MeasENRValue].Value = value; }
        }

        [System.ComponentModel.Category("Noise Figure Parameters")]
        public float CalENRValue
        {
            get { return (float)m_Variables[NoiseFigureNameStrings.CalENRValue].Value; }
            set { m_Variables[NoiseFigureNameStrings.CalENRValue].Value = value; }
        }

        [System.ComponentModel.Category("Noise Figure Parameters")]
        public double Attenuation
        {
            get { return (double)m_Variables[NoiseFigureNameStrings.Attenuation].Value; }
            // Besides the variable, the value is written into the first PeakPower entry of the RF
            // input power range object held in m_Variables, so the two settings stay equal.
            set
            {
                m_Variables[NoiseFigureNameStrings.Attenuation].Value = value;
                ((IRFInputPowerRange)m_Variables["RFInputPowerRange"].Value).PeakPower[0] = value;
            }
        }

        [System.ComponentModel.Category("Noise Figure Parameters")]
        public bool PreSelectorExistState
        {
            // Read by Measure: preselector offsets are applied only when this is true and the
            // center frequency is above 3.6e9.
            get { return (bool)m_Variables["PreSelExist"].Value; }
            set { m_Variables["PreSelExist"].Value = value; }
        }

        [System.ComponentModel.Category("Noise Figure Parameters")]
        public NFManualMode ManualMode
        {
            get { return m_ManualMode; }
            // Leaving manual mode discards every stored hot and cold power, so later manual
            // measurements start empty; choosing a manual mode keeps whatever is stored.
            set
            {
                m_ManualMode = value;
                if (m_ManualMode == NFManualMode.ManualOff)
                {
                    if (m_HotPowerCollection.Count != 0 || m_ColdPowerCollection.Count != 0)
                    {
                        ClearManualPowers();
                    }
                }
            }
        }

        NFManualMode m_ManualMode;
        /// <summary>
        /// Manual powers keyed by exact center frequency, each holding powers keyed by exact
        /// mechanical attenuation; a hot entry and a cold entry with the same two keys form one
        /// result.
        /// </summary>
        Dictionary<double, ManualPowerData> m_HotPowerCollection = new Dictionary<double, ManualPowerData>();
        Dictionary<double, ManualPowerData> m_ColdPowerCollection = new Dictionary<double, ManualPowerData>();

        [System.ComponentModel.Category("Noise Figure Parameters")]
        public bool ResultsValid
        {
            get { return m_ResultsValid; }
            set { m_ResultsValid = value; }
        }

        public double CalPointPowerOn
        {
            get { return m_CalPointPowerOn; }
            set { m_CalPointPowerOn = value; }
        }

        public double CalPointPowerOff
        {
            get { return m_CalPointPowerOff; }
            set { m_CalPointPowerOff = value; }
        }

        public double CalPointENRValue
        {
            get { return m_CalPointENRValue; }
            set { m_CalPointENRValue = value; }
        }

        public bool MeasValid
        {
            get { return m_MeasValid; }
            set { m_MeasValid = value; }
        }

        public double CalTcold
        {
            get { return m_CalTcold; }
            set { m_CalTcold = value; }
        }

        public double MeasTcold
        {
            get { return m_MeasTcold; }
            set { m_MeasTcold = value; }
        }

        public double LossAfterDUTTemperature
        {
            get { return m_LossAfterDUTTemperature; }
            set { m_LossAfterDUTTemperature = value; }
        }

        public double LossAfterDUTValue
        {
            get { return m_LossAfterDUTValue; }
            set { m_LossAfterDUTValue = value; }
        }

        public double LossBeforeDUTTemperature
        {
            get { return m_LossBeforeDUTTemperature; }
            set { m_LossBeforeDUTTemperature = value; }
        }

        public double LossBeforeDUTValue
        {
            get { return m_LossBeforeDUTValue; }
            set { m_LossBeforeDUTValue = value; }
        }
        public bool Corrected
        {
            get { return m_Corrected; }
            set { m_Corrected = value; }
        }

        public bool InteralCal
        {
            get { return m_InteralCal; }
            // Also swaps m_CurrentCalcResults between the internal-cal and user-cal objects.
            set 
            {
                m_InteralCal = value;
                m_CurrentCalcResults = (value) ? m_IntCalCalcResults : m_UserCalCalcResults;
            }
        }

        public ArrayList PreselectorYTFTableValues
        {
            // Returns the list object itself, so callers that add or clear entries change what
            // SetPreselectorAdjustment reads.
            get { return m_PreselectorYTFTableValues; }
            set { m_PreselectorYTFTableValues = value; }
        }

        public ArrayList PreselectorYTFTableFreqs
        {
            get { return m_PreselectorYTFTableFreqs; }
            set { m_PreselectorYTFTableFreqs = value; }
        }

        /// <summary>
        /// Assigned to the hot handler's DataSourceLocation in SetupTask and ExecuteTask, and to
        /// the cold handler's only in SetupTask.
        /// </summary>
        string m_NoiseSourceOnSimFile = "";

        [System.ComponentModel.Category("Noise Figure Parameters")]
        public string NoiseSourceOnSimFile
        {
            get { return m_NoiseSourceOnSimFile; }
            set{ m_NoiseSourceOnSimFile = value; }
        }

        [System.ComponentModel.Category("Noise Figure Parameters")]
        public Agilent.SAPhysics.NoiseSource.NoiseSourceType SourcePreference
        {
            get { return (Agilent.SAPhysics.NoiseSource.NoiseSourceType)m_Variables[NoiseFigureNameStrings.SourcePreference].Value; }
            set { m_Variables[NoiseFigureNameStrings.SourcePreference].Value = value; }
        }

        [System.ComponentModel.Category("Noise Figure Parameters")]
        public NSState NoiseSourceState
        {
            get { return (NSState)m_Variables[NoiseFigureNameStrings.NoiseSourceState].Value; }
            set { m_Variables[NoiseFigureNameStrings.NoiseSourceState].Value = value; }
        }

        [System.ComponentModel.Category("Noise Figure Parameters")]
        public PhysicsEnums.SimulationType PhysicsSimulationType
        {
            get { return (PhysicsEnums.SimulationType)m_Variables[NoiseFigureNameStrings.PhysicsDataSimulationType].Value; }
            set { m_Variables[NoiseFigureNameStrings.PhysicsDataSimulationType].Value = value; }
        }

        [System.ComponentModel.Category("Noise Figure Parameters")]
        public PhysicsEnums.LocationType PhysicsLocationType
        {
            get { return (PhysicsEnums.LocationType)m_Variables[NoiseFigureNameStrings.PhysicsLocationType].Value; }
            set { m_Variables[NoiseFigureNameStrings.PhysicsLocationType].Value = value; }
        }

        [System.ComponentModel.Category("Noise Figure Parameters")]
        public string PhysicsSourceLocation
        {
            get { return (string)m_Variables[NoiseFigureNameStrings.PhysicsSourceLocation].Value; }
            set { m_Variables[NoiseFigureNameStrings.PhysicsSourceLocation].Value = value; }
        }

        [System.ComponentModel.Category("Noise Figure Results")]
        public float NoiseFigureResult
        {
            get { return (float)m_Variables[NoiseFigureNameStrings.NoiseFigure].Value; }
        }

        [System.ComponentModel.Category("Noise Figure Results")]
        public float Phot
        {
            get { return (float)m_Variables[NoiseFigureNameStrings.Phot].Value; }
        }

        [System.ComponentModel.Category("Noise Figure Results")]
        public float Pcold
        {
            get { return (float)m_Variables[NoiseFigureNameStrings.Pcold].Value; }
        }

        [System.ComponentModel.Category("Noise Figure Results")]
        public double NoisePower
        {
            get { return (double)m_Variables[NoiseFigureNameStrings.NoisePower].Value; }
            // Private setter: ExecuteTask sets NaN at the start of each run.
            private set { m_Variables[NoiseFigureNameStrings.NoisePower].Value = value; }
        }

        [System.ComponentModel.Category("Noise Figure Results")]
        public Agilent.SA.InstInterfaces.IMessageService MessageService
        {
            // Write-only; the service is handed straight to the composite request.
            set {m_NFPhysicsRequests.MessageService = value;}
        }

        [System.ComponentModel.Category("Noise Figure Results")]
        public double[] ResultArray
        {
            get { return (double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value; }
        }

        [System.ComponentModel.Category("Noise Figure Results")]
        public int NumValidBuckets
        {
            get { return (int)m_Variables[NoiseFigureNameStrings.NumValidBuckets].Value; }
        }

        [System.ComponentModel.Category("Noise Figure Results")]
        public Hashtable ErrorsAndWarnings
        {
            get { return (Hashtable)m_Variables["ErrorsAndWarnings"].Value; }
        }

        [System.ComponentModel.Category("Noise Figure Results")]
        public Hashtable StatusBits
        {
            get { return (Hashtable)m_Variables["StatusBits"].Value; }
            set
            {
                // Replaces the stored table; DoPostProcess, in contrast, clears and refills
                // whichever table is stored here.
                m_Variables["StatusBits"].Value = value;
            }
        }

        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                // Enabling or disabling is passed on to the cold-sweep handler, so both
                // acquisitions follow the measurement.
                base.Enabled = value;
                m_PColdSweepAcqHandler.Enabled = value;
            }
        }

        public override CopyFromSystemOnSetupType CopyFromSystemOnSetup
        {
            get
            {
                return m_CopyFromSystemOnSetup;
            }

            set
            {
                 // A value of Once is stored as Never; separately, each handler that exists is set
                 // to Always whatever value was given.
                 m_CopyFromSystemOnSetup = (value == CopyFromSystemOnSetupType.Once)
                                 ? CopyFromSystemOnSetupType.Never
                                 : value;
                if (m_AcqHandler != null)
                {
                   m_AcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.Always;
                }

                if (m_PColdSweepAcqHandler != null)
                {
                    m_PColdSweepAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.Always;
                }
            }
        }

        /// <summary>
        /// Builds the physics objects from the shared request factory: two alignment requests of a
        /// kind chosen by whether RF input power ranging is available, two noise-source controllers
        /// whose requests make up the composite, the preselector control for the host, and
        /// shim-wrapped callbacks. No acquisition handler is created here; Initialize does that.
        /// </summary>
        public NoiseFigureMac() : base()
        {
            var service = InstrumentServiceProvider.GetService<IPhysicsRequestFactories>();
            var factory = (Agilent.Physics.PhysicsRequestFactory)service.SAPhysicsRequestFactory;
            var hostName = service.HostName;

            // create the noise figure alignment request
            if (Agilent.SA.Utils.IoUtils.RFInputPowerRangingAvailable)
            {
                m_AlignmentRequests[NoiseAlignmentIndex] = (Agilent.SAPhysics.Alignment.AlignmentRequest)factory.ConstructAlignment("TemperatureCorrections");
                m_AlignmentRequests[NoiseOffAlignmentIndex] = (Agilent.SAPhysics.Alignment.AlignmentRequest)factory.ConstructAlignment("TemperatureCorrections");
            }
            else
            {
                m_AlignmentRequests[NoiseAlignmentIndex] = (Agilent.SAPhysics.Alignment.AlignmentRequest)factory.ConstructAlignment("SnapshotAlignments");
                m_AlignmentRequests[NoiseOffAlignmentIndex] = (Agilent.SAPhysics.Alignment.AlignmentRequest)factory.ConstructAlignment("SnapshotAlignments");
            }
            

            // The order must match the index constants: NoisePowerMeasIndex and NoiseCalIndex
            // address the same controllers here and in reqArray.
            m_NoiseSourceControls = new NoiseSourceControl[]
            {
                new NoiseSourceControl( factory ),
                new NoiseSourceControl( factory ),
            };

            Agilent.SAPhysics.NoiseSource.NoiseSourceRequest[] reqArray=
                new Agilent.SAPhysics.NoiseSource.NoiseSourceRequest[] 
            {
                m_NoiseSourceControls[NoisePowerMeasIndex].NoiseSourceRequest, 
                m_NoiseSourceControls[NoiseCalIndex].NoiseSourceRequest 
            };
            
            
            m_NFPhysicsRequests = new NFPhyRequestComposite(reqArray);

            m_PreselectorControl = new PreselectorControl(hostName);
            // Wrapped through the shims once here; ConnectEvents subscribes these instances and
            // Dispose removes the same ones.
            m_PreselectorControlPreselectorPeakCompleteEventHandler =
                Agilent.SAPhysics.Alignment.EventShim.Create(new Agilent.SAPhysics.Alignment.CompleteEventHandler(OnPreselectorComplete));
            m_PreselectorPeakAbortCompleteEventHandler = Agilent.Physics.PhysicsResultShim.Create(new Agilent.Physics.AbortCompleteEventHandler(OnPreselectorPeakAbortComplete));


            PreselectorYTFTableValues = new ArrayList();
            PreselectorYTFTableFreqs = new ArrayList();

            m_OnSNSConnected = Agilent.Physics.PhysicsResultShim.Create(new EventHandler(OnSNSConnected));
            m_OnTemperatureReadComplete = Agilent.Physics.PhysicsResultShim.Create(new EventHandler(OnTemperatureReadComplete));
            m_OnUsbNsAdapterFailure = Agilent.Physics.PhysicsResultShim.Create(new EventHandler(OnUsbNoiseSourceAdapterFailure));
        }

       /// <summary>
       /// Slot 0 holds the averaged hot power and slot 1 the cold power for the automatic result;
       /// ExecuteTask replaces the array with a zeroed one on each run.
       /// </summary>
       double[] m_Results = new double[2];

        /// <summary>
        /// Registers this measurement's variables with their defaults after the base set. Each
        /// property getter's cast depends on the type boxed here, for example float for the ENR
        /// values and double for IFGain.
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();
            
            // instrument settings
            m_Variables.Add(NoiseFigureNameStrings.PreAmpLowBandMaxFreq, 3.6e9);

            // measurement settings           
            m_Variables.Add(NoiseFigureNameStrings.MeasENRFrequency, 0.0f);
            m_Variables.Add(NoiseFigureNameStrings.MeasENRValue, 0.0f);
            m_Variables.Add(NoiseFigureNameStrings.CalENRValue, 0.0f);
            m_Variables.Add(NoiseFigureNameStrings.SourcePreference,
                            Agilent.SAPhysics.NoiseSource.NoiseSourceType.NSBox);
            m_Variables.Add(NoiseFigureNameStrings.NoiseSourceState, NSState.Normal);
            m_Variables.Add("IFGain", 0.0);
            m_Variables.Add( "NoiseCorrectionLimit", 24.0 );

            // results
            m_Variables.Add(NoiseFigureNameStrings.NoiseFigure, 0f);
            m_Variables.Add(NoiseFigureNameStrings.Phot, 0f);
            m_Variables.Add(NoiseFigureNameStrings.Pcold, 0f);
            m_Variables.Add(NoiseFigureNameStrings.NoisePower, -999);
            m_Variables.Add(NoiseFigureNameStrings.ResultArray, new double[15]);
            m_Variables.Add(NoiseFigureNameStrings.NumValidBuckets, 0);
            // Starts null, so the ErrorsAndWarnings property returns null until something stores a
            // table.
            m_Variables.Add("ErrorsAndWarnings", null);
            m_Variables.Add("StatusBits", new Hashtable());

            m_Variables.Add("PreSelExist", true);
        }

        /// <summary>
        /// Applies defaults through the property setters so their side effects run as well; for
        /// example Attenuation also updates the RF input power range. Initialize calls it last,
        /// after both handlers exist.
        /// </summary>
        void InitializeVariables()
        {
            Span = 0d;
            // CenterFrequency is set before PreAmpMode; if the preamp is already on, the setter
            // may pick a band, and the next line then sets Full in every case.
            CenterFrequency = 1.0E9;
            PreAmpMode = Agilent.SA.MAC.PhysicsEnums.PreAmpMode.Full;
            PreAmpLowBandMaxFreq = 3.6e9;
            ResolutionBW = 4e6;
            DetectorMode = PhysicsEnums.DetectorMode.Average;
            SweepTime = 1.6E-2;
            DataAmount = 401;
            
            MeasENRValue = 0.0f;
            CalENRValue = 0.0f;
            Attenuation = 0.0;
            SourcePreference = Agilent.SAPhysics.NoiseSource.NoiseSourceType.NSBox;
            IFHighGain = false;
            ResourceLock = Guid.Empty;
            ReferenceLevel = 0.0;
            ScalePerDiv = 10.0;
            NoiseCorrections = false;

            PhysicsSourceLocation = "PSA3";
            PhysicsLocationType = PhysicsEnums.LocationType.Local;
            DataSourceSimulationType = PhysicsEnums.SimulationType.Noise;
            PhysicsServerLocation = "localhost";

        }

        /// <summary>
        /// Calls Utilities.CoupleVariables for each listed name between this measurement's
        /// variables and each handler's variables. Both handlers must exist, so Initialize calls
        /// this after InitializePColdHandler.
        /// </summary>
        void ConstructRelations()
        {

            string[] excludeVarName = new string[]
                {
                    "CenterFrequency",
                    "PreAmpMode",
                    "ResolutionBW",
                    "DetectorMode",
                    "SweepTime", 
                    "DataAmount", 
                    "MechAttenuation",
                    "DataSourceLocation",
                    "DataSourceLocationType",
                    "DataSourceSimulationType",
                    "IFGain",
                    "ResourceLock",
                    "ReferenceLevel",
                    "ScalePerDiv",
                    "Noise Corrections"
                };
            foreach (string temp in excludeVarName)
            {
                Utilities.CoupleVariables(m_Variables, this.m_AcqHandler.Variables, temp);
                Utilities.CoupleVariables(m_Variables, this.m_PColdSweepAcqHandler.Variables, temp);
            }

        }

        /// <summary>
        /// When the preselector has no peak alignment nothing is hooked, and
        /// PopulatePreselectorPeakingTable then records 0.0 for each frequency instead of waiting.
        /// </summary>
        void ConnectEvents()
        {
            if (m_PreselectorControl.PreselectorPeak != null)
            {
                m_PreselectorControl.PreselectorPeak.Complete +=
                    m_PreselectorControlPreselectorPeakCompleteEventHandler;
                m_PreselectorControl.PreselectorPeak.AbortComplete += m_PreselectorPeakAbortCompleteEventHandler;
            }
        }

        /// <summary>
        /// A second call returns at once. Event detaching and disposal of owned objects run only
        /// when disposing; the references are nulled in both cases, then the base class is disposed
        /// and the flag set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_Disposed)
            {
                return;
            }

            if (disposing)
            {
                // Undoes the AddToReplicateList done in InitializePColdHandler.
                IoSettings.RemoveAllFromReplicateList();

                if (m_PColdSweepAcqHandler != null)
                {
                    m_PColdSweepAcqHandler.Completed -= m_PColdSweepAcqCompletedEventHandler;
                    m_PColdSweepAcqHandler.Newdata -= m_PColdSweepAcqNewdataEventHandler;
                    m_PColdSweepAcqHandler.Aborted -= m_PColdSweepAcqAbortedEventHandler;
                    m_PColdSweepAcqHandler.RFPreselOverload -= m_PColdSweepAcqRFPreselOverloadEventHandler;
                    m_PColdSweepAcqHandler.Dispose();
                }

                if (m_PreselectorControl != null)
                {
                    if (m_PreselectorControl.PreselectorPeak != null)
                    {
                        m_PreselectorControl.PreselectorPeak.Complete -=
                            m_PreselectorControlPreselectorPeakCompleteEventHandler;
                        m_PreselectorControl.PreselectorPeak.AbortComplete -= m_PreselectorPeakAbortCompleteEventHandler;
                    }
                    m_PreselectorControl.Dispose();
                }

                if (m_NoiseSourceControls != null)
                {
                    for (int i = 0; i < m_NoiseSourceControls.Length; i++)
                    {
                        if (m_NoiseSourceControls[i] != null)
                        {
                            // Removing a delegate that was never added does nothing in C#, so
                            // every event is detached from each controller whichever ones
                            // PrepareResources hooked.
                            m_NoiseSourceControls[i].SNSConnected -= m_OnSNSConnected;
                            m_NoiseSourceControls[i].SNSTempReadComplete -= m_OnTemperatureReadComplete;
                            m_NoiseSourceControls[i].UsbNoiseSourceAdapterFailed -= m_OnUsbNsAdapterFailure;
                            m_NoiseSourceControls[i].Dispose();
                            m_NoiseSourceControls[i] = null;
                        }
                    }

                }

                if (m_WaitForPreselector != null)
                {
                    m_WaitForPreselector.Close();
                }
          
            }

            m_PColdSweepAcqHandler = null;
            m_PreselectorControl = null;
            m_NoiseSourceControls = null;
            m_WaitForPreselector = null;
            base.Dispose(disposing);
            m_Disposed = true;
        }

        /// <summary>
        /// Builds and runs one measurement under the static m_measureLockObject, so runs of
        /// different instances do not overlap. It resets per-run state, refreshes handler settings,
        /// may peak the preselector (blocking), then queues the first alignment, the noise-source
        /// and acquisition requests for the selected mode and the second alignment, and processes
        /// them.
        /// </summary>
        protected override void ExecuteTask()
        {
            lock (m_measureLockObject)
            {
                //reset the sweep counter for auto mode.
                if (m_ManualMode == NFManualMode.ManualOff)
                {
                    m_SweepCounter = 0;
                }

                m_NFPhysicsRequests.Clear();
                m_Results = new double[2];
                NoisePower = double.NaN;

                //Since there might be operations between SetupTask and ExecuteTask that will 
                //cause physics data to be changed. We need to reset them.
                SetPhysicsParams();
                // After SetPhysicsParams the hot handler reads from NoiseSourceOnSimFile, while
                // the cold handler keeps the DataSourceLocation variable that SetPhysicsParams
                // copied into it.
                m_AcqHandler.DataSourceLocation = NoiseSourceOnSimFile;
                m_AcqHandler.Setup();
                m_AcqHandler.StatusBits.Clear();

                m_PColdSweepAcqHandler.Setup();
                m_PColdSweepAcqHandler.StatusBits.Clear();

                bool success;
                //Perform Peaking routine if not valid
                if (m_CalInProgress || m_OptPreselInProgress || m_InteralCal )
                {
                   // Peaking runs only when the offset table is empty; SetupTask empties it for
                   // cal and optimize runs, while internal cal reuses an existing table. A false
                   // result means peaking was aborted, and then nothing is queued or processed.
                   if (PreselectorYTFTableValues.Count == 0)
                   {
                       success = OptimizePreselector();
                       if (!success)
                           return;
                   }
                }

                // The alignment queued before the measurement carries false, the one queued after
                // it true, each set just before its Add.
                m_AlignmentRequests[NoiseAlignmentIndex].Data = false;
                m_NFPhysicsRequests.Add(m_AlignmentRequests[NoiseAlignmentIndex]);

                // Normal queues the hot sweep and then the cold sweep, and DoAutoModePostProcess
                // relies on that order, taking the first post-process as hot and the second as
                // cold.
                switch (ManualMode)
                {
                    case NFManualMode.ManualOff:
                        if (NoiseSourceState == NSState.Normal)
                        {
                            Measure(true, m_NoiseSourceControls[NoisePowerMeasIndex], m_AcqHandler);
                            Measure(false, m_NoiseSourceControls[NoiseCalIndex], m_PColdSweepAcqHandler);
                        }
                        else if(NoiseSourceState == NSState.On)
                            Measure(true, m_NoiseSourceControls[NoisePowerMeasIndex], m_AcqHandler);
                        else
                            Measure(false, m_NoiseSourceControls[NoiseCalIndex], m_PColdSweepAcqHandler);
                        break;
                    case NFManualMode.ManualPCold:
                        Measure(false, m_NoiseSourceControls[NoiseCalIndex], m_PColdSweepAcqHandler);
                        break;
                    case NFManualMode.ManualPHot:
                        Measure(true, m_NoiseSourceControls[NoisePowerMeasIndex], m_AcqHandler);
                        break;
                }

                m_AlignmentRequests[NoiseOffAlignmentIndex].Data = true;
                m_NFPhysicsRequests.Add(m_AlignmentRequests[NoiseOffAlignmentIndex]);

                ProcessRequests();
            }
        }

        /// <summary>
        /// Stops an outstanding preselector peak first; its abort-complete callback sets the wait
        /// handle and frees the blocked peaking loop. The composite's Abort flag is held true while
        /// the base class and both handlers abort, then reset to false so the next run does not
        /// start aborted.
        /// </summary>
        protected override void AbortTask()
        {
            if (m_OptPreselRunning)
            {
                m_OptPreselRunning =false;
                m_PreselectorControl.Abort();
            }

            m_NFPhysicsRequests.Abort = true;
            base.AbortTask();

            m_PColdSweepAcqHandler.Abort();
            foreach (NoiseSourceControl temp in m_NoiseSourceControls)
            {
                if (temp != null)
                    temp.Abort();
            }
            m_NFPhysicsRequests.Abort = false;
           
        }


        /// <summary>
        /// Clears abort flags left from the previous run, pushes IO and physics settings into both
        /// handlers if they exist, empties the composite, ties IF gain to the preamp state and
        /// points the setup assistant at the current calc results.
        /// </summary>
        protected override void SetupTask()
        {
            m_Aborted = false;
            m_AbortOptPresel = false;

            SetPhysicsIOParams();

            if (m_AcqHandler != null && m_PColdSweepAcqHandler != null)
            {
                SetPhysicsParams();

                m_AcqHandler.Setup();
                m_AcqHandler.DataSourceLocation = m_NoiseSourceOnSimFile;
                m_PColdSweepAcqHandler.Setup();
                m_PColdSweepAcqHandler.DataSourceLocation = m_NoiseSourceOnSimFile;
            }
            
            m_NFPhysicsRequests.Clear();
            // Preamp off gives IFGain equal to m_MaxIFGain, preamp on gives 0.0.
            IFHighGain = !PreampOnOff;

            if (m_CalInProgress || m_OptPreselInProgress)
                // Clear prosel altogether as there may be offset steps in the 
                // middle of cal sweep
                PreselectorYTFTableValues.Clear();

            IoSettings.Dirty = false;

            m_CalcResultsSetupAssistant.CalcResults = m_CurrentCalcResults;
            m_CalcResultsSetupAssistant.Setup();
        }

        /// <summary>
        /// Connection and temperature events are hooked only on the power-measurement controller,
        /// adapter failures on both. Each call adds another subscription, so calls must be paired
        /// with ReleaseResources.
        /// </summary>
        public override void PrepareResources()
        {
            m_NoiseSourceControls[NoisePowerMeasIndex].SNSConnected += m_OnSNSConnected;
            m_NoiseSourceControls[NoisePowerMeasIndex].SNSTempReadComplete += m_OnTemperatureReadComplete;
            m_NoiseSourceControls[NoisePowerMeasIndex].UsbNoiseSourceAdapterFailed += m_OnUsbNsAdapterFailure;
            m_NoiseSourceControls[NoiseCalIndex].UsbNoiseSourceAdapterFailed += m_OnUsbNsAdapterFailure;
        }

        public override void ReleaseResources()
        {
            m_NoiseSourceControls[NoisePowerMeasIndex].SNSConnected -= m_OnSNSConnected;
            m_NoiseSourceControls[NoisePowerMeasIndex].SNSTempReadComplete -= m_OnTemperatureReadComplete;
            m_NoiseSourceControls[NoisePowerMeasIndex].UsbNoiseSourceAdapterFailed -= m_OnUsbNsAdapterFailure;
            m_NoiseSourceControls[NoiseCalIndex].UsbNoiseSourceAdapterFailed -= m_OnUsbNsAdapterFailure;
        }

        /// <summary>
        /// Uses the supplied handler for the hot sweep, or creates one for PhysicsServerLocation
        /// when it is null. The later order matters: the cold handler must exist before
        /// ConstructRelations and InitializePhysicsParams use it, m_MaxIFGain must be read before
        /// IFHighGain is used, and InitializeVariables runs last so its setters reach fully set-up
        /// handlers.
        /// </summary>
        public override void Initialize(IMac acqHandler)
        {
            if (acqHandler == null)
            {
                m_AcqHandler = new NoiseFigureAcqHandler(PhysicsServerLocation);
            }
            else
            {
                m_AcqHandler = (ISASweepAcqHandler)acqHandler;
            }
            
            base.Initialize(m_AcqHandler);
            InitializePColdHandler();

            m_MaxIFGain = this.PlatformDatabase.SafeGet<double>("MaxIfGainInDb");
            InitCalcResults();
            
            ConstructRelations();
            InitializePhysicsParams();
            ConnectEvents();
            InitializeVariables();
        }

        /// <summary>
        /// Both calc-results objects share m_Variables, and the internal-cal algorithm reads noise
        /// bandwidth data from the platform database. The assistant starts out with the user-cal
        /// object.
        /// </summary>
        private void InitCalcResults()
        {
            //Initialize Calc Results Objects
            m_UserCalCalcResults = new NFUserCalCalcResults(m_Variables, new NoiseFigureUserCalAlgorithm());
            m_IntCalCalcResults = new NFIntCalCalcResults(m_Variables, 
                                    new NoiseFigureIntCalAlgorithm( new NbwDataProvider( this.PlatformDatabase )));
            //Initialize Calc Results Setup Assistant
            m_CalcResultsSetupAssistant = new NFCalcResultsSetupAssistant(this, m_UserCalCalcResults);
        }

        /// <summary>
        /// Creates the cold handler if there is none, links it to this measurement's array observer
        /// and IO settings, sets its copy-on-setup mode, and hooks its completion, new-data, abort
        /// and overload events to this measurement's handlers.
        /// </summary>
        void InitializePColdHandler()
        {
            if (m_PColdSweepAcqHandler == null)
            {
                m_PColdSweepAcqHandler = new NoiseFigureAcqHandler(PhysicsServerLocation);
            }

            m_PColdSweepAcqHandler.AddParentArrayManagerObserver(this.ArrayManagerObserver);
            m_PColdSweepAcqHandler.SAInputOutputs.DebugName = GetType().Name + "SweepAcq";
            IoSettings.ApplySettings(m_PColdSweepAcqHandler.SAInputOutputs);
            IoSettings.AddToReplicateList(m_PColdSweepAcqHandler.SAInputOutputs);

            if (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.Once)
            {
                m_PColdSweepAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.Never;
            }
            else
            {
                m_PColdSweepAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.Always;
            }

            m_PColdSweepAcqHandler.PlatformDatabase = this.PlatformDatabase;
            m_PColdSweepAcqCompletedEventHandler = EventHandlerFactory.Create(new EventHandler(OnAcqDone), true);
            m_PColdSweepAcqNewdataEventHandler = EventHandlerFactory.Create(new EventHandler(OnNewDataReady), true);
            m_PColdSweepAcqAbortedEventHandler = EventHandlerFactory.Create(new EventHandler(SafeInvokeAbortedEvent), true);
            m_PColdSweepAcqRFPreselOverloadEventHandler = EventHandlerFactory.Create(new EventHandler(OnRFPreselOverload), true);

            m_PColdSweepAcqHandler.Completed += m_PColdSweepAcqCompletedEventHandler;
            m_PColdSweepAcqHandler.Newdata += m_PColdSweepAcqNewdataEventHandler;
            m_PColdSweepAcqHandler.Aborted += m_PColdSweepAcqAbortedEventHandler;
            m_PColdSweepAcqHandler.RFPreselOverload += m_PColdSweepAcqRFPreselOverloadEventHandler;
        }

        /// <summary>
        /// Builds one Hashtable from the current variables and assigns that same instance to both
        /// handlers' variable tables, so both start with identical physics settings, with ADC
        /// dither off and the default LO mode.
        /// </summary>
        void InitializePhysicsParams()
        {
            Hashtable localPhysics = new Hashtable();

            localPhysics.Add("ADCDither", Agilent.SA.Types.OnOffHighAuto.Off);
            localPhysics.Add("LOMode", PhysicsEnums.LOMode.Default);
            localPhysics.Add("CenterFrequency", m_Variables[NoiseFigureNameStrings.CenterFrequency].Value);
            localPhysics.Add("DataAmount", m_Variables[NoiseFigureNameStrings.DataAmount].Value);
            localPhysics.Add("PreAmpMode", m_Variables[NoiseFigureNameStrings.PreAmpMode].Value);
            localPhysics.Add("ResolutionBW", m_Variables[NoiseFigureNameStrings.ResolutionBW].Value);
            localPhysics.Add("DetectorMode", m_Variables[NoiseFigureNameStrings.Detector].Value);
            localPhysics.Add("SweepTime", m_Variables[NoiseFigureNameStrings.SweepTime].Value);
            localPhysics.Add("MechAttenuation", m_Variables[NoiseFigureNameStrings.Attenuation].Value);
            localPhysics.Add("DataSourceLocationType", m_Variables[NoiseFigureNameStrings.PhysicsLocationType].Value);
            localPhysics.Add("DataSourceSimulationType", m_Variables[NoiseFigureNameStrings.PhysicsDataSimulationType].Value);
            localPhysics.Add("IFGain", m_Variables["IFGain"].Value);

            m_AcqHandler.Variables.Table = localPhysics;
            m_PColdSweepAcqHandler.Variables.Table = localPhysics;

            m_AcqHandler.DataSourceLocation = PhysicsSourceLocation;
            m_PColdSweepAcqHandler.DataSourceLocation = PhysicsSourceLocation;
        }

        /// <summary>
        /// Left empty: results are produced only in DoPostProcess.
        /// </summary>
        protected override void DoPartialDataProcess()
        {

        }

        /// <summary>
        /// Runs after each acquisition: resets validity, refreshes the setup assistant, replaces
        /// the status bits with the cold handler's, then dispatches by mode under m_acqRequestLock.
        /// A manual sweep that was aborted stores nothing and raises no completed event.
        /// </summary>
        protected override void DoPostProcess()
        {
            m_ResultsValid = false;
            //Set the calc results and setup assistant according to previous calibration status
            m_CalcResultsSetupAssistant.CalcResults = m_CurrentCalcResults;
            m_CalcResultsSetupAssistant.Setup();

            //Clear out the status bits table and copy new values into it. This is necessary to keep the reference.
            ((Hashtable)m_Variables["StatusBits"].Value).Clear();
            CopyStatusTable(m_PColdSweepAcqHandler.StatusBits, (Hashtable)m_Variables["StatusBits"].Value);

            lock (m_acqRequestLock)
            {
                switch (ManualMode)
                {
                    case NFManualMode.ManualOff:

                        if (NoiseSourceState == NSState.Normal)
                        {
                            DoAutoModePostProcess();
                            return;
                        }
                        DoNSStateCtlPostProcess();
                        break;
                    case NFManualMode.ManualPCold:

                        if (!m_Aborted)
                        {
                             StoreManualPowers(m_ColdPowerCollection, GetAveragedColdPower());
                             DoManualModePostProcess();
                        }

                        break;
                    case NFManualMode.ManualPHot:

                        if (!m_Aborted)
                        {
                            StoreManualPowers(m_HotPowerCollection, GetAveragedHotPower());
                            DoManualModePostProcess();
                        }

                        break;
                }
            }//end lock
        }

        /// <summary>
        /// After the base class has updated the hot handler, copies the same variables field by
        /// field onto the cold handler, so both sweeps share frequency, bandwidth, attenuation,
        /// trigger and averaging settings; noise corrections go to both sweep engines.
        /// </summary>
        protected override void SetPhysicsParams()
        {
            base.SetPhysicsParams();

            m_AcqHandler.SweepEngine.Inputs.NoiseCorrectionsAlt = (bool)m_Variables["Noise Corrections"].Value;
            m_AcqHandler.SweepEngine.Inputs.NoiseCorrections = (bool)m_Variables["Noise Corrections"].Value;
            m_PColdSweepAcqHandler.SweepEngine.Inputs.NoiseCorrectionsAlt = (bool)m_Variables["Noise Corrections"].Value;
            m_PColdSweepAcqHandler.SweepEngine.Inputs.NoiseCorrections = (bool)m_Variables["Noise Corrections"].Value;
            m_PColdSweepAcqHandler.DataAmount = (int)m_Variables["DataAmount"].Value;
            m_PColdSweepAcqHandler.SweepTime = (double)m_Variables["SweepTime"].Value;
            m_PColdSweepAcqHandler.CenterFrequency = (double)m_Variables["CenterFrequency"].Value;
            m_PColdSweepAcqHandler.Span = (double)m_Variables["Span"].Value;
            m_PColdSweepAcqHandler.LowBandSwitchBypass = (bool)m_Variables["LowBandSwitchBypass"].Value;
            m_PColdSweepAcqHandler.SimultaneousTraces = (int)m_Variables["SimultaneousTraces"].Value;
            m_PColdSweepAcqHandler.DetectorMode = (PhysicsEnums.DetectorMode)m_Variables["DetectorMode"].Value;
            m_PColdSweepAcqHandler.Detector2Mode = (PhysicsEnums.DetectorMode)m_Variables["Detector2Mode"].Value;
            m_PColdSweepAcqHandler.Detector3Mode = (PhysicsEnums.DetectorMode)m_Variables["Detector3Mode"].Value;
            m_PColdSweepAcqHandler.BypassMechAttenuation = (bool)m_Variables["MechAttenBypass"].Value;
            m_PColdSweepAcqHandler.MechAttenuation = (double)m_Variables["MechAttenuation"].Value;
            m_PColdSweepAcqHandler.BypassElecAttenuation = (bool)m_Variables["ElecAttBypass"].Value;
            m_PColdSweepAcqHandler.ElecAttenuation = (double)m_Variables["ElecAttenuation"].Value;
            m_PColdSweepAcqHandler.RFInputPowerRange = m_Variables.SafeGetValue<IRFInputPowerRange>("RFInputPowerRange");
            
            m_PColdSweepAcqHandler.TriggerType = ConvertedTriggerSource(TriggerSource);
            m_PColdSweepAcqHandler.TriggerLevel = (double)m_Variables["TriggerLevel"].Value;
            m_PColdSweepAcqHandler.TriggerSlope = (PhysicsEnums.TriggerSlope)m_Variables["TriggerSlope"].Value;
            m_PColdSweepAcqHandler.TriggerDelayState = (bool)m_Variables["TriggerDelayState"].Value;
            m_PColdSweepAcqHandler.TriggerDelay = (double)m_Variables["TriggerDelay"].Value;
            m_PColdSweepAcqHandler.TriggerHoldoff = (double)m_Variables["TriggerHoldoff"].Value;
            m_PColdSweepAcqHandler.TriggerHoldoffMode = (bool)m_Variables["TriggerHoldoffMode"].Value;
            m_PColdSweepAcqHandler.ZeroSpanTrigDelayCompensation =
                (bool)m_Variables["ZeroSpanTrigDelayCompensation"].Value;
            m_PColdSweepAcqHandler.AutoTrigger = (bool)m_Variables["AutoTrigger"].Value;
            m_PColdSweepAcqHandler.AutoTriggerTime = (double)m_Variables["AutoTriggerTime"].Value;
            m_PColdSweepAcqHandler.FrameTriggerPeriod = (double)m_Variables["FrameTriggerPeriod"].Value;
            m_PColdSweepAcqHandler.FrameTriggerSync =
                (PhysicsEnums.PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value;
            m_PColdSweepAcqHandler.FrameTrigOffsetOnce = (double)m_Variables["FrameTrigOffsetOnce"].Value;
            m_PColdSweepAcqHandler.RFBurstTriggerBandwidth =
                (Types.RfBurstTriggerBandwidth)m_Variables["RfBurstTriggerBandwidth"].Value;
            m_PColdSweepAcqHandler.RfBurstTriggerLevelType =
                (Types.RfBurstTriggerLevelType)m_Variables["RfBurstTriggerLevelType"].Value;
            m_PColdSweepAcqHandler.TvTriggerLine = (int)m_Variables["TV Trigger Line"].Value;
            m_PColdSweepAcqHandler.TvTriggerField = (Types.TVTriggerField)m_Variables["TV Trigger Field"].Value;
            m_PColdSweepAcqHandler.TvTriggerStandard =
                (Types.TVTriggerStandard)m_Variables["TV Trigger Standard"].Value;
            m_PColdSweepAcqHandler.VideoBW = (double)m_Variables["VideoBW"].Value;
            m_PColdSweepAcqHandler.VideoBW2 = (double)m_Variables["VideoBW2"].Value;
            m_PColdSweepAcqHandler.VideoBW3 = (double)m_Variables["VideoBW3"].Value;
            m_PColdSweepAcqHandler.ResolutionBW = (double)m_Variables["ResolutionBW"].Value;
            m_PColdSweepAcqHandler.ResolutionBWType = (string)m_Variables["ResolutionBWType"].Value;
            m_PColdSweepAcqHandler.PreAmpMode = (PhysicsEnums.PreAmpMode)m_Variables["PreAmpMode"].Value;
            m_PColdSweepAcqHandler.IfHighGain = (bool)m_Variables["IfHighGain"].Value;
            m_PColdSweepAcqHandler.IfGainAuto = (bool)m_Variables["IfGainAuto"].Value;
            m_PColdSweepAcqHandler.PreSelectorOffset = (double)m_Variables["PreSelectorOffset"].Value;
            m_PColdSweepAcqHandler.UsePreSelector = (bool)m_Variables["UsePreSelector"].Value;
            m_PColdSweepAcqHandler.SweepTimeAutoRule =
                (PhysicsEnums.SweepTimeAutoRule)m_Variables["SweepTimeAutoRule"].Value;
            m_PColdSweepAcqHandler.ResourceLock = (Guid)m_Variables["ResourceLock"].Value;
            m_PColdSweepAcqHandler.ReferenceLevel = (double)m_Variables["ReferenceLevel"].Value;
            m_PColdSweepAcqHandler.ScalePerDiv = (double)m_Variables["ScalePerDiv"].Value;
            m_PColdSweepAcqHandler.SignalIdActive = (bool)m_Variables["SignalIdActive"].Value;
            m_PColdSweepAcqHandler.ApplyAmplCorrections = (bool)m_Variables["ApplyAmplCorrections"].Value;
            m_PColdSweepAcqHandler.ApplyMPAdapterAmplCorrections =
                (bool)m_Variables["ApplyMPAdapterAmplCorrections"].Value;
            m_PColdSweepAcqHandler.NoiseCorrections = (bool)m_Variables["Noise Corrections"].Value;
            m_PColdSweepAcqHandler.AverageState = (bool)m_Variables["Average State"].Value;
            m_PColdSweepAcqHandler.AverageCount = (int)m_Variables["Average Counter"].Value;
            m_PColdSweepAcqHandler.DataSourceSimulationType =
                (PhysicsEnums.SimulationType)m_Variables["DataSourceSimulationType"].Value;
            m_PColdSweepAcqHandler.DataSourceLocation = (string)m_Variables["DataSourceLocation"].Value;
            m_PColdSweepAcqHandler.DataSourceLocationType =
                (PhysicsEnums.LocationType)m_Variables["DataSourceLocationType"].Value;
            m_PColdSweepAcqHandler.AmplitudeAdjustment = (double)m_Variables["AmplitudeAdjustment"].Value;
            m_PColdSweepAcqHandler.LoMode = (PhysicsEnums.LOMode)m_Variables["LOMode"].Value;
            
            // Zero span gets an update interval of 0.0, any other span 0.05.
            if (m_PColdSweepAcqHandler.Span == 0.0)
            {
                m_PColdSweepAcqHandler.UpdateInterval = 0.0;
            }
            else
            {
                m_PColdSweepAcqHandler.UpdateInterval = 0.05;
            }
        }

        /// <summary>
        /// Queues one sweep: sets the given controller's source type and on/off state, adds its
        /// request, then adds the acquisition handler, so the source switch comes before the sweep
        /// in the composite's list. The smart source type is used only when it is preferred and the
        /// power-measurement controller reports it connected; otherwise A346B is used.
        /// </summary>
        void Measure(bool measuringPhot, NoiseSourceControl controller, ISASweepAcqHandler acqHandler)
        {
            if (this.SourcePreference == Agilent.SAPhysics.NoiseSource.NoiseSourceType.NSBox &&
                m_NoiseSourceControls[0].SNSConnectedState)
            {
                controller.SourceType = Agilent.SAPhysics.NoiseSource.NoiseSourceType.NSBox;
            }
            else
            {
                controller.SourceType = Agilent.SAPhysics.NoiseSource.NoiseSourceType.A346B;
            }

            controller.SourceState = (measuringPhot)
                             ? Keysight.SA.Data.OnOffValue.On
                             : Keysight.SA.Data.OnOffValue.Off;
            m_NFPhysicsRequests.Add(controller.NoiseSourceRequest);

            //Adjust preselector offset only for preselected measurements, greater than 3.6G
            if (measuringPhot && PreSelectorExistState && CenterFrequency > 3.6e9)
            {
                // The offset is written directly on both handlers while the hot sweep is queued,
                // so the cold sweep queued after it uses the same offset.
                SetPreselectorAdjustment();           
            }
            m_NFPhysicsRequests.Add(acqHandler);

        }

        void ProcessRequests()
        {
            m_NFPhysicsRequests.Process();
        }

        /// <summary>
        /// Example: in Normal mode the hot sweep's post-process sees the counter at 1 and stores
        /// the hot power in slot 0; the cold sweep's sees 2, stores the cold power in slot 1,
        /// computes and raises Completed. Only this second call marks results valid.
        /// </summary>
        void DoAutoModePostProcess()
        {
            m_SweepCounter++;
            if (m_SweepCounter == 1)
            {
                m_Results[0] = GetAveragedHotPower();
            }
            else
            {
                m_Results[1] = GetAveragedColdPower();
                ProcessAutoModeResults();
                m_ResultsValid = true;
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Completed is raised after every manual sweep, but a result is computed and marked valid
        /// only when the matching opposite power is stored.
        /// </summary>
        void DoManualModePostProcess()
        {
            if (CheckManualResultsReady(CenterFrequency))
            {
                ProcessManualModeResults();
                m_ResultsValid = true;
            }
            SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Example: with state On and an averaged hot power of -80 the array is [-80, NaN]; with
        /// Off it is [NaN, cold power]. The single power is also saved as the noise power before
        /// the pair is executed.
        /// </summary>
        void DoNSStateCtlPostProcess()
        {
            double[] result = new double[2];
            bool isHotPower = (NoiseSourceState == NSState.On);
            double activePower = (isHotPower) ? GetAveragedHotPower() : GetAveragedColdPower();

            result[0] = (isHotPower) ? activePower : double.NaN;
            result[1] = (isHotPower) ? double.NaN : activePower;

            m_CurrentCalcResults.SaveNoisePower(activePower);
            m_CurrentCalcResults.ExecutePHotPCold(result);
            m_ResultsValid = true;
            SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// A second store for the same frequency and attenuation makes ManualPowerData.Add throw,
        /// so re-measuring a point needs ClearManualPowers or a switch to ManualOff first.
        /// </summary>
        void StoreManualPowers(Dictionary<double, ManualPowerData> powerDataCollection, double power)
        {
            if (powerDataCollection.ContainsKey(CenterFrequency))
            {
                powerDataCollection[CenterFrequency].Add(MechanicalAttenuation, power);
            }
            else
            {
                ManualPowerData data = new ManualPowerData();
                data.Add(MechanicalAttenuation, power);
                powerDataCollection.Add(CenterFrequency, data);
            }
        }

        /// <summary>
        /// Peaks each frequency in PreselectorYTFTableFreqs in order, blocking on each one. It
        /// returns false when an abort is seen between steps or at the end, and true otherwise,
        /// including when the frequency list is empty. When the Simulate registry value can't be
        /// read, simulation is assumed and no hardware peak runs.
        /// </summary>
        bool OptimizePreselector()
        {
            if (PreselectorYTFTableFreqs.Count > 0)
            {
                bool isSimulate;
                bool success = RegHelper.TryGetKeyValue(RegistryKeys.SA, "Simulate",
                                out isSimulate, false);
                if (!success)
                    isSimulate = true;

                m_WaitForPreselector.Reset();

                for (int i = 0; i < PreselectorYTFTableFreqs.Count; i++)
                {
                    PopulatePreselectorPeakingTable((double)PreselectorYTFTableFreqs[i], isSimulate);

                    EventHelper.SafeInvokeEvent(CalStepped, this, EventArgs.Empty);

                    // m_AbortOptPresel is cleared here so the next run starts without an abort
                    // request; m_Aborted is reset by SetupTask.
                    if (m_AbortOptPresel || m_Aborted)
                    {
                        m_AbortOptPresel = false;
                        return false;
                    }
                }

                if (!m_Aborted)
                {
                    EventHelper.SafeInvokeEvent(YTFValuesComplete, new object(), new EventArgs());
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// On the simulated path and the no-peak-alignment path this appends exactly one value per
        /// call. On hardware the value is appended by OnPreselectorComplete, and none at all if the
        /// peak is aborted; the wait has no timeout, so it returns only after one of the two
        /// callbacks sets the handle.
        /// </summary>
        void PopulatePreselectorPeakingTable(double centFreq, bool isSimulate)
        {
            if (isSimulate)
            {
                PreselectorYTFTableValues.Add((double).99f);
                return;
            }

            if (m_PreselectorControl.PreselectorPeak != null)
            {
                m_WaitForPreselector.Reset();
                m_PreselectorControl.BuildnProcessRequest(centFreq);
                m_OptPreselRunning = true;
            
                m_WaitForPreselector.WaitOne();
                m_OptPreselRunning = false;
            }
            else
            {
                PreselectorYTFTableValues.Add(0.0);
            }
        }

        /// <summary>
        /// Uses the offset of an exact frequency match, or else of the nearer neighbour that
        /// brackets CenterFrequency. It leaves both handlers unchanged when the table is empty,
        /// when both neighbours are more than 5e7 away, or when the frequency lies below the first
        /// entry.
        /// </summary>
        void SetPreselectorAdjustment()
        {
            if (PreselectorYTFTableFreqs.Count == 0)
            {
                return;
            }

            // To reduce freq mismatch, choose the adjacent freq entry with closest offset
            int index = PreselectorYTFTableFreqs.IndexOf(CenterFrequency);

            // Example with frequencies [4e9, 5e9, 6e9]: at 4.03e9 the loop stops with high 1 and
            // low 0, giving lowDelta 3e7 and highDelta 9.7e8, so index 0; at 4.3e9 both deltas
            // exceed 5e7 and nothing changes; at 6.02e9 high reaches Count, both deltas become 2e7
            // and index 2 is used.
            if (index == -1)
            {
                int low = 0;
                int high;
                for (high = 1;
                    high < PreselectorYTFTableFreqs.Count &&
                    (double)PreselectorYTFTableFreqs[high] <= CenterFrequency;
                    high++)
                {
                    // no op - just loop
                }

                low = high - 1;

                double lowDelta = CenterFrequency - (double)PreselectorYTFTableFreqs[low];
                double highDelta;
                // Beyond the last entry there is no upper neighbour, so the low delta is reused
                // and high stepped back; equal deltas then pick high, which now equals low.
                if (high == PreselectorYTFTableFreqs.Count)
                {
                    highDelta = lowDelta;
                    //back high off the top so it does not index past the end
                    high--;
                }
                else
                {
                    highDelta = (double)PreselectorYTFTableFreqs[high] - CenterFrequency;
                }

                // Don't worry about piecemeal preselector table
                if (lowDelta > 5e7 &&
                    highDelta > 5e7)
                {
                    return;
                }

                // freq too low or high
                if (lowDelta < 0.0 || highDelta < 0.0)
                {
                    // Below the first entry lowDelta is negative; for example 3.99e9 against 4e9
                    // gives -1e7, so no offset is chosen.
                    return;
                }

                index = (lowDelta < highDelta)
                    ? low
                    : high;
            }

            // Relies on the values list and the frequency list lining up by index.
            m_AcqHandler.PreSelectorOffset = (double)PreselectorYTFTableValues[index];
            m_PColdSweepAcqHandler.PreSelectorOffset = (double)PreselectorYTFTableValues[index];
        }

        /// <summary>
        /// On an aborted run the calc-results object is not executed.
        /// </summary>
        void ProcessAutoModeResults()
        {
            if( !m_Aborted )
            {
                m_CurrentCalcResults.Execute(m_Results);
            }
        }

        /// <summary>
        /// Reads the stored pair for the current frequency and attenuation, hot first and cold
        /// second, the same slot order as m_Results.
        /// </summary>
        void ProcessManualModeResults()
        {
            double[] result = new double[]
            {
                m_HotPowerCollection[CenterFrequency].GetPower(MechanicalAttenuation),
                m_ColdPowerCollection[CenterFrequency].GetPower(MechanicalAttenuation),
            };

            if (!m_Aborted)
            {
                m_CurrentCalcResults.Execute(result);
            }
        }

        /// <summary>
        /// Checks the opposite collection: after a hot sweep it looks for a cold power at the same
        /// frequency and attenuation, and after a cold sweep for a hot one. Keys compare exactly,
        /// so 1e9 and 1.0000001e9 are different points. ManualOff always gives false.
        /// </summary>
        bool CheckManualResultsReady(double centerFreq)
        {
            bool retVal = false;

            switch (ManualMode)
            {
                case NFManualMode.ManualPHot:
                    if (m_ColdPowerCollection.ContainsKey(centerFreq))
                    {
                        retVal = m_ColdPowerCollection[centerFreq].Contains(MechanicalAttenuation);
                    }
                    break;
                case NFManualMode.ManualPCold:
                    if (m_HotPowerCollection.ContainsKey(centerFreq))
                    {
                        retVal = m_HotPowerCollection[centerFreq].Contains(MechanicalAttenuation);
                    }
                    break;
                case NFManualMode.ManualOff:
                default:
                    break;
            }

            return retVal;
        }

        void CopyStatusTable(Hashtable sourceTable, Hashtable destTable)
        {
            // Copy out of physics table using the keys - faster. No need to copy c# values
            foreach (Types.StatusBit item in sourceTable.Keys)
            {
                // Add throws if the key is already in destTable, so the destination must be
                // emptied first, as DoPostProcess does.
                destTable.Add(item, sourceTable[item]);
            }
        }
        /// <summary>
        /// Averages in linear power: each dB value becomes 10^(x/10), the mean is taken and
        /// converted back to dB. Example: 0 and 10 dB give 1 and 10, mean 5.5, about 7.40 dB rather
        /// than the 5 dB a plain mean would give. An empty array gives 0/0, which is NaN.
        /// </summary>
        double CalculateAveragedResult(double[] data)
        {
            double averageSum = 0.0;
            double averageCombined;

            for (int i = 0; i < data.Length; i++)
            {
                double curValue = Math.Pow(10.0, data[i] / 10.0);
                averageSum += curValue;
            }

            averageCombined = averageSum / data.Length;
            return 10.0 * Math.Log10(averageCombined);
        }

        /// <summary>
        /// Averages the hot handler's data; in simulation an average above -0.1 also writes the raw
        /// samples to a text file.
        /// </summary>
        double GetAveragedHotPower()
        {
            double avg = CalculateAveragedResult(m_AcqHandler.Data);
            if (avg > -0.1 && m_AcqHandler.DataSourceLocationType == PhysicsEnums.LocationType.Simulation)
            {
                using (StreamWriter writer = new StreamWriter(@"c:\temp\NF_ReadMeasFetch_Data.txt", false))
                {
                    double[] data = m_AcqHandler.Data;
                    for (int i = 0; i < data.Length; i++)
                    {
                        writer.WriteLine(data[i]);
                    }
                }
            }
            return avg;
        }

        double GetAveragedColdPower()
        {
            // Averages the cold handler's data the same way, with no other action.
            return CalculateAveragedResult(m_PColdSweepAcqHandler.Data);
        }

        /// <summary>
        /// Sets the abort request before aborting the preselector, so when the abort-complete
        /// callback releases the waiting loop it sees the flag and OptimizePreselector returns
        /// false.
        /// </summary>
        public void AbortOptimizePreselector()
        {
            m_AbortOptPresel = true;
            m_OptPreselRunning = false;
            m_PreselectorControl.Abort();
        }

        /// <summary>
        /// Empties each inner table and then both outer collections; the ManualMode setter calls
        /// this when switching to ManualOff.
        /// </summary>
        public void ClearManualPowers()
        {
            foreach (var item in m_ColdPowerCollection)
            {
                item.Value.Clear();
            }

            foreach (var item in m_HotPowerCollection)
            {
                item.Value.Clear();
            }

            m_ColdPowerCollection.Clear();
            m_HotPowerCollection.Clear();
        }

        /// <summary>
        /// Powers for one frequency keyed by mechanical attenuation; GetPower returns NaN for an
        /// attenuation that was never stored.
        /// </summary>
        class ManualPowerData
        {
            Dictionary<double, double> m_PowerTable = new Dictionary<double, double>();

            public void Add(double atten, double power)
            {
                try
                {
                    m_PowerTable.Add(atten, power);
                }
                catch (Exception)
                {
                    // A duplicate attenuation makes Dictionary.Add throw; that exception is
                    // replaced by one whose message is the concatenated key/value pairs already
                    // stored.
                    string content = string.Empty;
                    foreach (var item in m_PowerTable)
                    {
                        content += item.ToString();
                    }
                    throw new Exception(content);
                }
            }

            public double GetPower(double atten)
            {
                if (m_PowerTable.ContainsKey(atten))
                {
                    return m_PowerTable[atten];
                }
                else
                {
                    return double.NaN;
                }
            }

            public bool Contains(double atten)
            {
                return m_PowerTable.ContainsKey(atten);
            }

            public void Clear()
            {
                m_PowerTable.Clear();
            }
        }
        /// <summary>
        /// Static, so each lock is shared by every NoiseFigureMac instance: measurement runs and
        /// post-processing of different instances also exclude one another.
        /// </summary>
        private static object m_SNSConnectedLockValue = new object();
        private static object m_measureLockObject = new object();
        private static object m_acqRequestLock = new object();
        private static object m_preselectorRequestLock = new object();
        #region - Noise Source Control Methods and Events -
        /// <summary>
        /// Aborts any measurement in progress before asking the power-measurement controller for a
        /// temperature read; the completion comes back through TemperatureReadComplete.
        /// </summary>
        public void ReadTempFromSNS()
        {
            AbortTask();
            m_NoiseSourceControls[0].ReadTempFromSNS();
        }

        /// <summary>
        /// Drives the power-measurement controller directly, outside the composite request list;
        /// Normal is ignored. The source type follows the same rule as in Measure, but uses the
        /// nsType argument in place of SourcePreference.
        /// </summary>
        public void UpdateNoiseSourceState(Agilent.SAPhysics.NoiseSource.NoiseSourceType nsType, NSState state)
        {
            if (state == NSState.Normal)
                return;

            if (nsType == Agilent.SAPhysics.NoiseSource.NoiseSourceType.NSBox &&
                   m_NoiseSourceControls[0].SNSConnectedState)
            {
                m_NoiseSourceControls[0].SourceType = Agilent.SAPhysics.NoiseSource.NoiseSourceType.NSBox;
            }
            else
            {
                m_NoiseSourceControls[0].SourceType = Agilent.SAPhysics.NoiseSource.NoiseSourceType.A346B;
            }

            if (state == NSState.On)
            {
                m_NoiseSourceControls[0].SourceState = Keysight.SA.Data.OnOffValue.On;
            }
            else
            {
                m_NoiseSourceControls[0].SourceState = Keysight.SA.Data.OnOffValue.Off;
            }

            m_NoiseSourceControls[0].ProcessNoiseSourceRequest();
        }

        void OnSNSConnected(object sender, EventArgs e)
        {
            // The lock serializes the raising of SNSConnected, so handlers for two connection
            // reports do not run at the same time.
            lock (m_SNSConnectedLockValue)
            {
                EventHelper.SafeInvokeEvent(SNSConnected, sender, e);
            }
        }

        void OnTemperatureReadComplete(object sender, EventArgs e)
        {
            // Re-raised with this object as sender, unlike the other forwarders, which pass on the
            // controller's sender.
            EventHelper.SafeInvokeEvent(TemperatureReadComplete, this, e);
        }

        void OnUsbNoiseSourceAdapterFailure(object sender, EventArgs e)
        {
            EventHelper.SafeInvokeEvent(UsbNoiseSourceAdapterFailed, sender, e);
        }
        #endregion - Noise Source Control Methods and Events -

        #region - Preselector Control Events -
        /// <summary>
        /// A preselector peak has finished: its adjustment (the alignment's output, 0.0 when it gives none)
        /// is the table entry for the frequency just peaked; then the waiting peaking loop is released.
        /// </summary>
        void OnPreselectorComplete(object sender, object e)
        {
            var args = e as Agilent.SAPhysics.Alignment.CompleteEventArgs;
            double adjustment = (args != null && args.OutputData is double) ? (double)args.OutputData : 0.0;
            PreselectorYTFTableValues.Add(adjustment);
            m_PreselectorControl.ClearRequestData();
            m_WaitForPreselector.Set();
        }

        /// <summary>
        /// Releases the waiting loop without adding an offset, which leaves the values list one
        /// entry short of the frequencies. When the abort came from AbortOptimizePreselector, its
        /// flag makes OptimizePreselector return false at the next check.
        /// </summary>
        void OnPreselectorPeakAbortComplete(object sender, object e)
        {
            m_PreselectorControl.ClearRequestData();
            m_WaitForPreselector.Set();
        }
        #endregion - Preselector Control Events -
    }
}
#pragma warning restore 1591
