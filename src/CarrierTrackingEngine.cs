using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Agilent.SA.Utils;

namespace Agilent.SA.MAC
{   
    /// <summary>
    /// This class abstracts out all the physics details of a carrier tracking measurement and 
    /// is decoupled from the SA framework. 
    /// This engine takes carrier tracking properties as input, executes the engine switches (as needed), 
    /// runs the acquistion sequence and returns the results as output.
    /// <remarks>
    /// The nomenclature used here for attenuation settings is as follows:
    /// Acquisition: This is the initial measurement that finds the carrier by running a constant signal acquisition.  This is where the
    ///             functions ghat cals changing the attens and running acquisition happen
    /// FFT: This is the first and only acquisition that is run after finding the carrier.  No attempt to acquire a valid signal at this point.
    /// Sweep: The sweeps and MWAIT calculations use theses parameters for making the delta frequency measurements.
    /// </remarks>
    /// </summary>
    public class CarrierTrackingEngine : MacEngineBase, ISAInputOutput
    {
        /// <summary>internal shortcut</summary>
        public class NameStrings
        {
            /// <summary>CarrierFound</summary>
            public const string CarrierFound = "CarrierFound";
            /// <summary>CarrierPower</summary>
            public const string CarrierPower = "CarrierPower";
            /// <summary>CenterFreq</summary>
            public const string CenterFrequency = "CenterFrequency";
            /// <summary>DeltaFreq</summary>
            public const string DeltaFrequency = "DeltaFrequencyTrace";
            /// <summary>ElecAttenForAcq</summary>
            public const string ElecAttenForAcq = "ElecAttenForAcq";
            /// <summary>MechAttenForAcq</summary>
            public const string MechAttenForAcq = "MechAttenForAcq";
            /// <summary>Second Input Attenuation</summary>
            public const string SecondInputAttenForAcq = "SecondInputAttenForAcq";

            /// <summary>ElecAttenForFFT</summary>
            public const string ElecAttenForFFT = "ElecAttenForFFT";
            /// <summary>ElecAttenForSweep</summary>
            public const string ElecAttenForSweep = "ElecAttenForSweep";

            /// <summary>MechAttenForFFT</summary>
            public const string MechAttenForFFT = "MechAttenForFFT";
            /// <summary>MechAttenForSweep</summary>
            public const string MechAttenForSweep = "MechAttenForSweep";

            /// <summary>ElecAttenuationEnabled</summary>
            public const string ElecAttenEnable = "ElecAttenEnable";
            
            /// <summary>RFInputPowerRange</summary>
            public const string RFInputPowerRange = "RFInputPowerRange";

            /// <summary>OverdriveMAtten</summary>
            public const string OverdriveMAtten = "Overdrive";

            ///<summary>AttenAdjustWhenCarrierNotLarge</summary>
            public const string AttenAdjustMethod = "AttenAdjustMethod";

            /// <summary>SearchSpan</summary>
            public const string SearchSpan = "SearchSpan";
            /// <summary>Accuracy</summary>
            public const string SearchAccuracy = "Accuracy";

            /// <summary>MechAttenStepSize</summary>
            public const string MechAttenStepSize = "MechAttenStepSize";

            /// <summary>ActualDriveLevel</summary>
            public const string ActualDriveLevel = "ActualDriveLevel";

            /// <summary>MaxDriveLevel</summary>
            public const string MaxDriveLevel = "MaxDriveLevel";

            /// <summary>CalculateAttenValue</summary>
            public const string CalculateAttenValue = "CalculateAttenValue";

            /// <summary>DetectLOSwitchingFrequency</summary>
            public const string DetectLOSwitchingFrequency = "DetectLOSwitchingFrequency";

            /// <summary>LOSwitchingFreq</summary>
            public const string LOSwitchingFreq = "LOSwitchingFreq";

            /// <summary>ResourceLock</summary>
            public const string ResourceLock = "ResourceLock";

            /// <summary>UsePreSelector</summary>
            public const string UsePreSelector = "UsePreSelector";

            /// <summary>LowBandSwitchBypass</summary>
            public const string LowBandSwitchBypass = "LowBandSwitchBypass";

            /// <summary>MinMattenValue</summary>
            public const string MinMAttenValue = "MinMattenValue";

            /// <summary>MinCarrierPower</summary>
            public const string MinCarrierPower = "MinCarrierPower";

            /// <summary>IFGainOffset</summary>
            public const string CalculatedIFGainOffset = "CalculatedIFGainOffset";
            
            /// <summary>HwCapabilityTable</summary>
            public const string HwCapabilityTable = "HwCapabilityTable";

            /// <summary>HwLoModeSwitchFrequency</summary>
            public const string HwLoModeSwitchFrequency = "HwLoModeSwitchFrequency";

            /// <summary>HwRecommendedLoMode</summary>
            public const string HwRecommendedLoMode = "HwRecommendedLoMode";

            /// <summary>DataSourceLocation</summary>
            public const string PhysicsSourceLocation = "DataSourceLocation";
            /// <summary>DataSourceLocationType</summary>
            public const string PhysicsLocationType = "DataSourceLocationType";

            /// <summary>DataSourceSimulationType</summary>
            public const string PhysicsDataSimulationType = "DataSourceSimulationType";
            /// <summary>StatusBits</summary>
            public const string StatuBits = "StatusBits";

            /// <summary>ExternalAtten</summary>
            public const string ExternalAtten = "ExternalAtten";
        }

        /// <summary>
        /// Specifies the desired search accuracy.
        /// </summary>
        /// <remarks>
        /// Hint: 1. If your input signal has a carrier which is within several pixels of the centerFreq, you can only use Low accuracy.
        ///       2. Low accuracy can save acquisition time.
        /// </remarks>
        public enum Accuracy
        {
            /// <summary>Low</summary>
            Low = 1,
            /// <summary>Med</summary>
            Med = 4,
            /// <summary>High</summary>
            High = 8,
        }

        /// <summary>
        /// Define the attenuation settings if carrier not found
        /// </summary>
        public enum AdjustMethod
        {
            /// <summary> Method 1: increase electronical attenuation first, then mechanical attenuation together with electronical attenuation to search carrier</summary>
            EAttenOnly = 1,

            /// <summary> Method 2: increase mechanical attenuation first, then electronical to search carrier</summary>
            MAttenAndEAtten,

            /// <summary> Method 3: no increasement to search carrier</summary>
            Off,
        }

        /// <summary>
        /// Define the frequency range in which there is a significant change on the amplitude when an LO switch
        /// </summary>
        public enum LOSwitchingFreqRange
        {
            /// <summary> No detection</summary>
            None = 1,

            /// <summary> Next to carrier, 15kHz~30kHz</summary>
            Narrow,

            /// <summary> Wide, 80kHz~180kHz</summary>
            Wide,
        }

        #region Constructor
        /// <summary>Default constructor.</summary>
        public CarrierTrackingEngine()
            : this("localhost")
        { }

        /// <summary>
        /// Constructor with hostname.
        /// </summary>
        /// <param name="hostName">host name</param>
        public CarrierTrackingEngine(string hostName)
        {
            // The handler is created for the same host given to this engine, and its completion
            // event is hooked up before Initialize.
            m_acqHandler = new IQAcqHandler(hostName);
            m_acqHandler.AddParentArrayManagerObserver(m_arrManObserver);
            // An ID of -1 keeps this internal handler out of saved state.
            m_acqHandler.ID = -1;        // not saved
            m_acqCompletedEventHandler = new EventHandler(OnAcqCompleted);
            m_acqHandler.Completed += m_acqCompletedEventHandler;
            m_acqHandler.Initialize(null);

            m_dsp = new Agilent.SA.BackusDsp.DspVector(typeof(float));

            // The handler's input/output settings are bound to this engine's variable table, which
            // must already exist from ConstructVariables.
            m_acqHandler.SAInputOutputs.SetupVariables(m_Variables);
            m_acqHandler.SAInputOutputs.DebugName = "CarrierTrack";

            SetDefaultParameters();
        } // CarrierTrackingEngine

        #endregion

        #region Variables
        /// <summary>Constructs variables for MAC.</summary>
        protected override void ConstructVariables()
        {
            m_Variables.Add(NameStrings.CarrierFound, false);
            m_Variables.Add(NameStrings.CarrierPower, 0.0);
            m_Variables.Add(NameStrings.CenterFrequency, 1.0e9);
            m_Variables.Add(NameStrings.DeltaFrequency, 1.0);

            // Acquisition settings
            m_Variables.Add(NameStrings.ElecAttenForAcq, 0.0);
            // The acquisition, FFT and sweep mechanical settings all start at 10, so the first
            // Setup uses the same attenuation whichever branch it takes.
            m_Variables.Add(NameStrings.MechAttenForAcq, 10.0);
            m_Variables.Add(NameStrings.SecondInputAttenForAcq, 20.0);

            // FFT settings
            m_Variables.Add(NameStrings.ElecAttenForFFT, 0.0);
            m_Variables.Add(NameStrings.MechAttenForFFT, 10.0);

            // Sweep settings
            m_Variables.Add(NameStrings.ElecAttenForSweep, 0.0);
            m_Variables.Add(NameStrings.MechAttenForSweep, 10.0);            

            m_Variables.Add(NameStrings.ElecAttenEnable, true);
            m_Variables.Add(NameStrings.RFInputPowerRange, new RFInputPowerRange());
            m_Variables.Add(NameStrings.OverdriveMAtten, true);

            m_Variables.Add(NameStrings.AttenAdjustMethod, AdjustMethod.MAttenAndEAtten);
            m_Variables.Add(NameStrings.SearchSpan, 0.0);
            m_Variables.Add(NameStrings.SearchAccuracy, Accuracy.Med);
            m_Variables.Add(NameStrings.MechAttenStepSize, 2.0);
            m_Variables.Add(NameStrings.ActualDriveLevel, 0.0);
            m_Variables.Add(NameStrings.MaxDriveLevel, 0.0);
            m_Variables.Add(NameStrings.CalculateAttenValue, true);

            m_Variables.Add(NameStrings.DetectLOSwitchingFrequency, LOSwitchingFreqRange.None);
            m_Variables.Add(NameStrings.LOSwitchingFreq, 0.0);

            m_Variables.Add(NameStrings.ResourceLock, Guid.Empty);
            m_Variables.Add(NameStrings.UsePreSelector, true);
            m_Variables.Add(NameStrings.LowBandSwitchBypass, false);

            m_Variables.Add(NameStrings.HwCapabilityTable, new Hashtable());

            // The minimum mechanical value defaults to 6 and the minimum carrier power to -50.
            m_Variables.Add(NameStrings.MinMAttenValue, DEFAULT_MIN_M_ATTEN_VALUE);
            m_Variables.Add(NameStrings.MinCarrierPower, MIN_CARRIER_POWER);

            m_Variables.Add("IFGainOffset", 0);
            m_Variables.Add(NameStrings.CalculatedIFGainOffset, 0);

            m_Variables.Add(nameof(AutoTriggerTime), 0.0);
            m_Variables.Add("AutoTrigger", false);
            m_Variables.Add(nameof(TriggerDelay), 0.0);
            m_Variables.Add(nameof(TriggerDelayState), false);
            m_Variables.Add(nameof(TriggerHoldoff), 0.0);
            m_Variables.Add(nameof(TriggerHoldoffMode), false);
            m_Variables.Add(nameof(TriggerSlope), PhysicsEnums.TriggerSlope.Positive);
            m_Variables.Add(nameof(TriggerSource), PhysicsEnums.TriggerSource.Free);
            m_Variables.Add(nameof(TriggerLevel), 0.0);
            m_Variables.Add("FrameTriggerPeriod", 0.0);
            m_Variables.Add(nameof(FrameTrigOffsetOnce), 0.0);
            m_Variables.Add("FrameTriggerSync", PhysicsEnums.PeriodTrigSyncSource.None);
            m_Variables.Add(nameof(PreAmpMode), PhysicsEnums.PreAmpMode.Off);
            m_Variables.Add(nameof(PreSelectorOffset), 0.0);

            // Added to get acq physics' content data
            m_Variables.Add(NameStrings.PhysicsDataSimulationType, PhysicsEnums.SimulationType.Normal);
            m_Variables.Add(NameStrings.PhysicsSourceLocation, "localhost");
            m_Variables.Add(NameStrings.PhysicsLocationType, PhysicsEnums.LocationType.Local);
            m_Variables.Add(NameStrings.StatuBits, new Hashtable());
            m_Variables.Add(NameStrings.ExternalAtten, 0.0);
           
        } // ConstructVariables

        /// <summary>Set default acquisition parameters.</summary>
        private void SetDefaultParameters()
        {
            m_acqHandler.IFBW = 51000;
            m_acqHandler.AcquisitionPoints = 2048;
            m_acqHandler.TriggerSource = PhysicsEnums.TriggerSource.Free;
            // The acquisition starts at the minimum mechanical attenuation of 6, so the first
            // capture does not start with no mechanical attenuation.
            m_acqHandler.MechAttenuation = DEFAULT_MIN_M_ATTEN_VALUE;        // make sure no over-range
            m_acqHandler.LowNoiseTuning = true;
            m_acqHandler.DataFormat = PhysicsEnums.DataFormat.Float;
        } // SetDefaultParameters

        /// <summary>
        /// Allocate segments on ArrayManager
        /// </summary>
        /// <param name="sender">sender, kind of ArrayManager </param>
        /// <param name="args">EventArgs</param>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);
            // The segments are allocated at the full size while the array manager allows it, then
            // resized to 0 so that no stale data counts as valid.
            AllocSegment<float>(m_iqData, MAX_RAW_ACQ_POINTS).Resize(0);
            AllocSegment<float>(m_paddedData, MAX_RAW_ACQ_POINTS).Resize(0);
            AllocSegment<float>(m_magData, MAX_RAW_ACQ_POINTS).Resize(0);
        }

        #endregion

        #region IMac Message
        /// <summary>
        /// ExternalAtten
        /// </summary> 
        public double ExternalAtten
        {
            get { return (double)(m_Variables[NameStrings.ExternalAtten].Value); }
            set { m_Variables[NameStrings.ExternalAtten].Value = value; }
        }

        /// <summary>
        /// Frequency span to allow carrier searches over.
        /// </summary>
        public double SearchSpan
        {
            get { return (double)(m_Variables[NameStrings.SearchSpan].Value); }
            set { m_Variables[NameStrings.SearchSpan].Value = value; }
        }

        /// <summary>
        /// Accuracy of the carrier locate routine.  This is expressed in a fractional form as
        /// a fraction of the resolution bandwidth.
        /// </summary>
        public Accuracy SearchAccuracy
        {
            get { return (CarrierTrackingEngine.Accuracy)(m_Variables[NameStrings.SearchAccuracy].Value); }
            set { m_Variables[NameStrings.SearchAccuracy].Value = value; }
        }

        /// <summary>
        /// Attenuation mode when carrier not found.
        /// </summary>
        public AdjustMethod AttenAdjustMethod
        {
            get { return (AdjustMethod)(m_Variables[NameStrings.AttenAdjustMethod].Value); }
            set { m_Variables[NameStrings.AttenAdjustMethod].Value = value; }
        }
        
        /// <summary>
        /// Carrier power is currently within measurable range.
        /// </summary>
        public bool CarrierFound
        {
            get { return (bool)(m_Variables[NameStrings.CarrierFound].Value); }
            set { m_Variables[NameStrings.CarrierFound].Value = value; }
        }

        /// <summary>
        /// Current power of the carrier signal.
        /// </summary>
        public double CarrierPower
        {
            get { return (double)(m_Variables[NameStrings.CarrierPower].Value); }
            set { m_Variables[NameStrings.CarrierPower].Value = value; }
        }

        /// <summary>
        /// Current measurement center frequency.
        /// </summary>
        public double CenterFrequency
        {
            get { return (double)(m_Variables[NameStrings.CenterFrequency].Value); }
            set { m_Variables[NameStrings.CenterFrequency].Value = value; }
        }

        /// <summary>
        /// Current difference between last measurement center frequency
        /// and estimated measured carrier frequency.
        /// </summary>
        public double DeltaFrequency
        {
            get { return (double)(m_Variables[NameStrings.DeltaFrequency].Value); }
            set { m_Variables[NameStrings.DeltaFrequency].Value = value; }
        }

        /// <summary>
        /// Electrical attenuation used in acquisition
        /// </summary>
        public double ElecAttenForAcq
        {
            get { return (double)(m_Variables[NameStrings.ElecAttenForAcq].Value); }
            set { m_Variables[NameStrings.ElecAttenForAcq].Value = value; }
        }

        /// <summary>
        /// Mechanical attenuation used in acquisition
        /// </summary>
        public double MechAttenForAcq
        {
            get { return (double)(m_Variables[NameStrings.MechAttenForAcq].Value); }
            set { m_Variables[NameStrings.MechAttenForAcq].Value = value; }
        }

        /// <summary>
        /// Second Mech attenuation used in acquisition
        /// </summary>
        public double SecondInputAttenForAcq
        {
            get { return (double)(m_Variables[NameStrings.SecondInputAttenForAcq].Value); }
            set { m_Variables[NameStrings.SecondInputAttenForAcq].Value = value; }
        }

        /// <summary>
        /// Electrical attenuation used for frequency measurements.
        /// </summary>
        public double ElecAttenForFFT
        {
            get { return (double)(m_Variables[NameStrings.ElecAttenForFFT].Value); }
            set { m_Variables[NameStrings.ElecAttenForFFT].Value = value; }
        }

        /// <summary>
        /// Mechanical attenuation used for frequency measurements.
        /// </summary>
        public double MechAttenForFFT
        {
            get { return (double)(m_Variables[NameStrings.MechAttenForFFT].Value); }
            set { m_Variables[NameStrings.MechAttenForFFT].Value = value; }
        }

        /// <summary>
        /// Electrical attenuation used
        /// </summary>
        public double ElecAttenForSweep
        {
            get { return (double)(m_Variables[NameStrings.ElecAttenForSweep].Value); }
            set { m_Variables[NameStrings.ElecAttenForSweep].Value = value; }
        }

        /// <summary>
        /// Mechanical attenuation used
        /// </summary>
        public double MechAttenForSweep
        {
            get { return (double)(m_Variables[NameStrings.MechAttenForSweep].Value); }
            set { m_Variables[NameStrings.MechAttenForSweep].Value = value; }
        }
        
        /// <summary>
        /// Enable Elec Atten in carrier tracking searching flow.
        /// </summary>
        public bool ElecAttenEnable
        {
            get { return (bool)(m_Variables[NameStrings.ElecAttenEnable].Value); }
            set { m_Variables[NameStrings.ElecAttenEnable].Value = value; }
        }

        /// <summary>Input power range</summary>
        public IRFInputPowerRange RFInputPowerRange
        {
            get { return m_Variables.SafeGetValue<IRFInputPowerRange>(NameStrings.RFInputPowerRange); }
            set { m_Variables[NameStrings.RFInputPowerRange].Value = value; }
        }

        /// <summary>
        /// Mechanical attenuation step size.
        /// </summary>
        public double MechAttenStepSize
        {
            get { return (double)(m_Variables[NameStrings.MechAttenStepSize].Value); }
            set { m_Variables[NameStrings.MechAttenStepSize].Value = value; }
        }

        /// <summary>
        /// Is overdrive setting mechanical attenuation.
        /// </summary>
        public bool OverdriveMAtten
        {
            get { return (bool)(m_Variables[NameStrings.OverdriveMAtten].Value); }
            set { m_Variables[NameStrings.OverdriveMAtten].Value = value; }
        }

        /// <summary>
        /// Minimum mechanical attenuation value to apply overdrive.
        /// </summary>
        public double MinMAttenValue
        {
            get { return (double)(m_Variables[NameStrings.MinMAttenValue].Value); }
            set { m_Variables[NameStrings.MinMAttenValue].Value = value; }
        }

        /// <summary>
        /// Drive level added to attenuation.
        /// </summary>
        public double ActualDriveLevel
        {
            get { return (double)(m_Variables[NameStrings.ActualDriveLevel].Value); }
            set { m_Variables[NameStrings.ActualDriveLevel].Value = value; }
        }

        /// <summary>
        /// Max drive level added to attenuation.
        /// </summary>
        public double MaxDriveLevel
        {
            get { return (double)(m_Variables[NameStrings.MaxDriveLevel].Value); }
            set { m_Variables[NameStrings.MaxDriveLevel].Value = value; }
        }

        /// <summary>
        /// Is able to calculate attenuation.
        /// </summary>
        public bool CalculateAttenValue
        {
            get { return (bool)(m_Variables[NameStrings.CalculateAttenValue].Value); }
            set { m_Variables[NameStrings.CalculateAttenValue].Value = value; }
        }

        /// <summary>
        /// Search setting for LO switch.
        /// </summary>
        public LOSwitchingFreqRange DetectLOSwitchingFrequency
        {
            get { return (LOSwitchingFreqRange)(m_Variables[NameStrings.DetectLOSwitchingFrequency].Value); }
            set { m_Variables[NameStrings.DetectLOSwitchingFrequency].Value = value; }
        }

        /// <summary>
        /// Hardware capability table.
        /// </summary>
        public Hashtable HwCapabilityTable
        {
            get { return (Hashtable)(m_Variables[NameStrings.HwCapabilityTable].Value); }
            set { m_Variables[NameStrings.HwCapabilityTable].Value = value; }
        }

        /// <summary>
        /// Measured LO switch frequency.
        /// </summary>
        public double LOSwitchingFreq
        {
            get { return (double)(m_Variables[NameStrings.LOSwitchingFreq].Value); }
            set { m_Variables[NameStrings.LOSwitchingFreq].Value = value; }
        }

        /// <summary>
        /// Minimum pre-selected carrier signal input power.
        /// </summary>
        public double MinCarrierPower
        {
            get { return (double)(m_Variables[NameStrings.MinCarrierPower].Value); }
            set { m_Variables[NameStrings.MinCarrierPower].Value = value; }
        }

        /// <summary>
        /// LO mode setting
        /// </summary>
        public PhysicsEnums.LOMode LoMode
        {
            get
            {
                return m_acqHandler.LOMode;
            }
            set
            {
                m_acqHandler.LOMode = value;
            }
        }

        /// <summary>
        /// Physics data simulation type, like Normal, Cyclic Zero Span, etc.
        /// </summary>
        public PhysicsEnums.SimulationType PhysicsDataSimulationType
        {
            get { return (PhysicsEnums.SimulationType)(m_Variables[NameStrings.PhysicsDataSimulationType].Value);}
            set { m_Variables[NameStrings.PhysicsDataSimulationType].Value = value; }
        }
        /// <summary>
        /// Physics data source location
        /// </summary>
        public string PhysicsSourceLocation
        {
            get { return (string)(m_Variables[NameStrings.PhysicsSourceLocation].Value); }
            set  { m_Variables[NameStrings.PhysicsSourceLocation].Value = value; }
        }
        /// <summary>Physics data location type</summary>
        public PhysicsEnums.LocationType PhysicsLocationType
        {
            get { return (PhysicsEnums.LocationType)(m_Variables[NameStrings.PhysicsLocationType].Value); }
            set { m_Variables[NameStrings.PhysicsLocationType].Value = value; }
        }
        /// <summary>
        /// Status bit table
        /// </summary>
        public Hashtable StatusBits
        {
            get { return (Hashtable)(m_Variables[NameStrings.StatuBits].Value); }
            set { m_Variables[NameStrings.StatuBits].Value = value; }
        }
        /// <summary>ResourceLock</summary> 
        public Guid ResourceLock
        {
            get { return (Guid)(m_Variables[NameStrings.ResourceLock].Value); }
            set { m_Variables[NameStrings.ResourceLock].Value = value; }
        }

        /// <summary>UsePreSelector</summary> 
        public bool UsePreSelector
        {
            get { return (bool)(m_Variables[NameStrings.UsePreSelector].Value); }
            set { m_Variables[NameStrings.UsePreSelector].Value = value; }
        }

        /// <summary>LowBandSwitchBypass</summary>
        public bool LowBandSwitchBypass
        {
            get { return (bool)(m_Variables[NameStrings.LowBandSwitchBypass].Value); }
            set { m_Variables[NameStrings.LowBandSwitchBypass].Value = value; }
        }

        /// <summary>
        /// Current IF gain offset
        /// Use for gain offset setting
        /// </summary>
        public int CalculatedIFGainOffset
        {
            get { return (int)(m_Variables[NameStrings.CalculatedIFGainOffset].Value); }
            set { m_Variables[NameStrings.CalculatedIFGainOffset].Value = value; }
        }

        /// <summary>
        /// IF gain offset
        /// </summary>
        public int IFGainOffset
        {
            get { return (int)(m_Variables["IFGainOffset"].Value); }
            set { m_Variables["IFGainOffset"].Value = value; }
        }

        // ISAInputOutput

        /// <summary>
        /// Auto trigger time
        /// </summary>
        public double AutoTriggerTime
        {
            get
            {
                return (double)(m_Variables[nameof(AutoTriggerTime)].Value);
            }
            set
            {
                m_Variables[nameof(AutoTriggerTime)].Value = value;
            }
        }
        /// <summary>
        /// Auto trigger state
        /// </summary>
        public bool AutoTriggerState
        {
            get
            {
                return (bool)(m_Variables["AutoTrigger"].Value);
            }
            set
            {
                m_Variables["AutoTrigger"].Value = value;
            }
        }

        /// <summary>
        /// The Delay Time
        /// </summary>
        public double TriggerDelay
        {
            get
            {
                return (double)(m_Variables[nameof(TriggerDelay)].Value);
            }
            set
            {
                m_Variables[nameof(TriggerDelay)].Value = value;
            }
        }

        /// <summary>
        /// The Delay state
        /// </summary>
        public bool TriggerDelayState
        {
            get
            {
                return (bool)(m_Variables[nameof(TriggerDelayState)].Value);
            }
            set
            {
                m_Variables[nameof(TriggerDelayState)].Value = value;
            }
        }

        /// <summary>
        /// The holdoff time
        /// </summary>
        public double TriggerHoldoff
        {
            get
            {
                return (double)(m_Variables[nameof(TriggerHoldoff)].Value);
            }
            set
            {
                m_Variables[nameof(TriggerHoldoff)].Value = value;
            }
        }

        /// <summary>
        /// The holdoff state
        /// </summary>
        public bool TriggerHoldoffMode
        {
            get
            {
                return (bool)(m_Variables[nameof(TriggerHoldoffMode)].Value);
            }
            set
            {
                m_Variables[nameof(TriggerHoldoffMode)].Value = value;
            }
        }

        /// <summary>
        /// Trigger slope <see cref="PhysicsEnums.TriggerSlope"/>
        /// </summary>
        public PhysicsEnums.TriggerSlope TriggerSlope
        {
            get
            {
                return (PhysicsEnums.TriggerSlope)(m_Variables[nameof(TriggerSlope)].Value);
            }
            set
            {
                m_Variables[nameof(TriggerSlope)].Value = value;
            }
        }

        /// <summary>
        /// Trigger source <see cref="PhysicsEnums.TriggerSource"/>
        /// </summary>
        public PhysicsEnums.TriggerSource TriggerSource
        {
            get
            {
                return (PhysicsEnums.TriggerSource)(m_Variables[nameof(TriggerSource)].Value);
            }
            set
            {
                m_Variables[nameof(TriggerSource)].Value = value;
            }
        }
        /// <summary>
        /// Trigger Level
        /// </summary>
        public double TriggerLevel
        {
            get
            {
                return (double)(m_Variables[nameof(TriggerLevel)].Value);
            }
            set
            {
                m_Variables[nameof(TriggerLevel)].Value = value;
            }
        }
        /// <summary>
        /// The Periodic Delay Time
        /// </summary>
        public double FrameTrigPeriod
        {
            get
            {
                return (double)(m_Variables["FrameTriggerPeriod"].Value);
            }
            set
            {
                m_Variables["FrameTriggerPeriod"].Value = value;
            }
        }

        /// <summary>
        /// Set frame-trigger offset time
        /// </summary>
        public double FrameTrigOffsetOnce
        {
            get
            {
                return (double)(m_Variables[nameof(FrameTrigOffsetOnce)].Value);
            }
            set
            {
                m_Variables[nameof(FrameTrigOffsetOnce)].Value = value;
            }
        }

        /// <summary>
        /// Frame-trigger sync source
        /// </summary>
        public PhysicsEnums.PeriodTrigSyncSource FrameTrigSync
        {
            get
            {
                return (PhysicsEnums.PeriodTrigSyncSource)(m_Variables["FrameTriggerSync"].Value);
            }
            set
            {
                m_Variables["FrameTriggerSync"].Value = value;
            }
        }

        /// <summary>
        /// PreAmp Mode
        /// </summary>
        public PhysicsEnums.PreAmpMode PreAmpMode
        {
            get
            {
                return (PhysicsEnums.PreAmpMode)(m_Variables[nameof(PreAmpMode)].Value);
            }
            set
            {
                m_Variables[nameof(PreAmpMode)].Value = value;
            }
        }

        /// <summary>
        /// copy from system
        /// </summary>
        public virtual CopyFromSystemOnSetupType CopyFromSystemOnSetup
        {
            get
            {
                return m_acqHandler.CopyFromSystemOnSetup;
            }
            set
            {
                m_acqHandler.CopyFromSystemOnSetup = value;
            }
        }

        /// <summary>
        /// Preselector offset
        /// </summary>
        public double PreSelectorOffset
        {
            get
            {
                return (double)(m_Variables[nameof(PreSelectorOffset)].Value);
            }
            set
            {
                m_Variables[nameof(PreSelectorOffset)].Value = value;
            }
        }
        #endregion

        #region Vars: Acq resources (not explicitly in m_Variables)
        private IQAcqHandler m_acqHandler;
        private EventHandler m_acqCompletedEventHandler;
        private Agilent.SA.BackusDsp.DspVector m_dsp;
        private bool m_isADCOverload;
        private bool m_aborted;
        private bool m_enabled;
        private double m_inputCarrierPower;     // The peak power of the carrier signal in application framework at input mixer
        private object m_lock = new object();
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_iqData = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_paddedData = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_magData = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        private SortedList<double, int> m_errorList = new SortedList<double, int>();
        #endregion

        #region Constants
        private const double DEFAULT_MIN_M_ATTEN_VALUE = 6;
        private const double MAX_E_ATTEN_VALUE = 24;
        private const double LIMIT_M_ATTEN_VALUE = 30;
        private const double MAX_M_ATTEN_VALUE = 40;
        private const double OPTIMAL_E_ATTEN_VALUE = 4;
        //Index of the error in the dictionary
        private const int ERROR_INDEX_HW_ADC_OVERLOAD = 1011;
        private const int WARNING_INDEX_HW_ADC_OVERLOAD = 1084;
        private const double MIN_CARRIER_POWER = -50;
        private const int ACQ_COUNT_FOR_DETECTING_LO_SWITCHING_FREQ = 3;
        private const double START_LO_SWITCHING_FREQ_RANGE_NARROW = 15e3;
        private const double STOP_LO_SWITCHING_FREQ_RANGE_NARROW = 30e3;
        private const double START_LO_SWITCHING_FREQ_RANGE_WIDE = 80e3;
        private const double STOP_LO_SWITCHING_FREQ_RANGE_WIDE = 180e3;
        private const double MIN_SLOPE_THRESHOLD = 3.5;
        private const int IfGainOffsetForZeroAtten = 10;//dB
        private const int MAX_RAW_ACQ_POINTS = 32768;
        #endregion

        #region IMac MACEngineBase Methods
        /// <summary>Dispose allocated resources.</summary>
        /// <param name="disposing">disposing</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_acqHandler != null)
                {
                    // The completion handler is unhooked first, so no completion can reach an
                    // engine that is being torn down.
                    m_acqHandler.Completed -= m_acqCompletedEventHandler;
                    m_acqHandler.Dispose();
                }

                if (m_dsp != null)
                {
                    m_dsp.Dispose();
                }
            }
            // Both references are cleared even on the finaliser path, so later calls see null
            // rather than a disposed object.
            m_acqHandler = null;
            m_dsp = null;

            base.Dispose(disposing);
        }

        /// <summary>Initialize is for storing pointers.</summary>
        /// <param name="AcqHandler">AcqHandler</param>
        public override void Initialize(IMac AcqHandler)
        {
            // do nothing
        } // Initialize

        /// <summary>Configuration for this iteration.</summary>
        public override void Setup()
        {
            DeltaFrequency = 0.0;
            CalculatedIFGainOffset = 0;

            // The electronic-only method cannot step up attenuation when electronic attenuation is
            // disabled, so it is turned into Off for this and later runs.
            if (AttenAdjustMethod == AdjustMethod.EAttenOnly && !ElecAttenEnable)
            {
                AttenAdjustMethod = AdjustMethod.Off;
            }

            m_acqHandler.CenterFrequency = CenterFrequency;
            // The acquisition bandwidth is SearchSpan unless that would exceed the centre
            // frequency. In that case it is 80% of the centre. For example, a 50 kHz centre with a
            // 100 kHz span gives 40 kHz.
            if (Math.Abs(CenterFrequency) > SearchSpan)
            {
                m_acqHandler.IFBW = SearchSpan;
            }
            else
            {
                m_acqHandler.IFBW = Math.Abs(CenterFrequency) * (1.0 - 0.2);
            }
            // Accuracy values outside the three cases leave the previous acquisition length.
            switch (SearchAccuracy)
            {
                case Accuracy.Low:
                    // The capture lengths are 512, 2048 and 8192 points. The FFT is then padded by
                    // a factor of 1, 4 or 8 taken from the Accuracy value.
                    m_acqHandler.AcquisitionPoints = 1024 / 2;
                    break;
                case Accuracy.Med:
                    m_acqHandler.AcquisitionPoints = 8192 / 4;
                    break;
                case Accuracy.High:
                    m_acqHandler.AcquisitionPoints = 16384 / 2;
                    break;
            }

            // Once a carrier has been found, the next run starts from the FFT settings worked out
            // last time rather than the acquisition settings. In the electronic-only method, the
            // mechanical setting stays at the acquisition value.
            if (CarrierFound && AttenAdjustMethod != AdjustMethod.Off)
            {
                m_acqHandler.ElecAttenuation = ElecAttenForFFT;
                if (AttenAdjustMethod == AdjustMethod.MAttenAndEAtten)
                {
                    m_acqHandler.MechAttenuation = MechAttenForFFT;
                }
                else
                {
                    m_acqHandler.MechAttenuation = MechAttenForAcq;
                }
            }
            else
            {
                m_acqHandler.ElecAttenuation = ElecAttenForAcq;
                m_acqHandler.MechAttenuation = MechAttenForAcq;
            }
            m_acqHandler.SecondInputAttenuation = SecondInputAttenForAcq;
            m_acqHandler.RFInputPowerRange = this.RFInputPowerRange;
            m_acqHandler.DataSourceLocationType = PhysicsLocationType;
            m_acqHandler.DataSourceLocation = PhysicsSourceLocation;
            m_acqHandler.DataSourceSimulationType = PhysicsDataSimulationType;
            m_acqHandler.ResourceLock = ResourceLock;
            m_acqHandler.UsePreSelector = UsePreSelector;
            m_acqHandler.LowBandSwitchBypass = LowBandSwitchBypass;
            m_acqHandler.IFGainOffset = IFGainOffset;

            // The overload and abort flags are reset here, so every run starts from a clean state
            // even after an earlier abort.
            m_iqData.Clear();
            m_magData.Clear();
            m_isADCOverload = false;
            m_aborted = false;
        } // Setup

        /// <summary>
        /// Execute is the engine that finds the carrier and estimates the power.
        /// The output will be the estimated carrier frequency and the estimated carrier power
        /// calculating the index of the max value of the FFTed data.
        /// The max value is found in the measured trace which is obtained by using a 
        /// narrow resolution bandwidth and a narrow span
        /// around the CenterFrequency.
        /// The routine will use a zero padded FFT to find the deltaFrequency estimate.
        /// </summary>
        public override void Execute()
        {
            if (m_aborted)
            {
                return;
            }

            // The status bits are rebuilt on every run, so they reflect only this run's overload
            // and carrier result.
            StatusBits.Clear();
            m_acqHandler.TriggerSource = TriggerSource;
            DoIqAcquisition();       // Execute Acquisition
            if (CalculateAttenValue)
            {
                if (AttenAdjustMethod != AdjustMethod.Off)
                {
                    // Stepping up the attenuation only happens if the first capture overloaded.
                    // Otherwise the first capture's data is used as it is.
                    FindCarrierByAttenValueChange();
                }
                else if (CompareUtil.CompareEqualsEps(MechAttenForAcq, 0.0) && CompareUtil.CompareEqualsEps(ElecAttenForAcq, 0.0))
                {
                    if (m_isADCOverload)
                    {
                        m_acqHandler.IFGainOffset = IfGainOffsetForZeroAtten;
                        DoIqAcquisition();       // Execute Acquisition again
                    }
                    // The offset actually used is reported back so the caller can apply the same
                    // setting, whether or not it was raised.
                    CalculatedIFGainOffset = m_acqHandler.IFGainOffset;
                }
            }

            // After an abort, the run stops before estimating, so the previous carrier results
            // stay in place.
            if (m_aborted)
            {
                return;
            }

            // The estimate always uses the data from the last capture, which may be a retry at
            // higher attenuation.
            EstimateCarrierDriftAndPower();
            if (m_isADCOverload)
            {
                StatusBits.Add(Types.StatusQuestionableIntegrity.ADCOverRange, "ADC Over Range");
            }
            if (!CarrierFound)
            {
                StatusBits.Add(Types.StatusQuestionableIntegritySignal.IncorrectCarrier, "Incorrect Carrier");
            }

            if (CalculateAttenValue)
            {
                // New attenuation values are worked out from this run's mixer power even when no
                // carrier was found. In that case they rest on a weak or edge peak.
                CalculateAttenValues();
            }

            if (m_aborted)
            {
                return;
            }

            if (DetectLOSwitchingFrequency != LOSwitchingFreqRange.None)
            {
                FindLoSwitchingFreq();
            }
        } // Execute

        /// <summary>
        /// If ADC overload, find the carrier again by increasing electrical attenuation or 
        /// first mechanical attenuation and then electrical attenuation
        /// </summary>
        private void FindCarrierByAttenValueChange()
        {
            // The retries run free-triggered, so a missing trigger cannot stall the search for a
            // usable level.
            m_acqHandler.TriggerSource = PhysicsEnums.TriggerSource.Free;
            if (m_isADCOverload)
            {
                if (ElecAttenEnable)
                {
                    m_acqHandler.ElecAttenuation = MAX_E_ATTEN_VALUE;
                }
                else
                {
                    m_acqHandler.MechAttenuation = LIMIT_M_ATTEN_VALUE;
                }

                DoIqAcquisition();       // Execute Acquisition again
            }

            // The second step runs only if the first still overloaded, and only in the
            // mechanical-and-electronic method. It raises mechanical to 30, or to 40 when
            // electronic attenuation is not available.
            if (m_isADCOverload && AttenAdjustMethod == AdjustMethod.MAttenAndEAtten)
            {
                if (ElecAttenEnable)
                {
                    m_acqHandler.MechAttenuation = LIMIT_M_ATTEN_VALUE;
                }
                else
                {
                    m_acqHandler.MechAttenuation = MAX_M_ATTEN_VALUE;
                }

                DoIqAcquisition();       // Execute Acquisition again
            }
        }

        /// <summary>
        /// The algorithm for finding the LO switching frequency.
        /// </summary>
        private void FindLoSwitchingFreq()
        {
            double regionStart;
            double regionStop;
            double[] fitLineOptimizeLo;
            double[] fitLineHardware;
            double switchingFreq;
            // The capability table must supply a list with at least two LO modes under this key.
            // The first is measured as the hardware mode and the second as the optimised mode.
            List<PhysicsEnums.LOMode> recommendedLoMode = (List<PhysicsEnums.LOMode>)HwCapabilityTable[NameStrings.HwRecommendedLoMode];

            if (DetectLOSwitchingFrequency == LOSwitchingFreqRange.Narrow)
            {
                regionStart = START_LO_SWITCHING_FREQ_RANGE_NARROW;
                regionStop = STOP_LO_SWITCHING_FREQ_RANGE_NARROW;
                // The narrow range of 15 to 30 kHz uses a 47 kHz bandwidth. The wide range of 80
                // to 180 kHz needs 240 kHz so that the region falls inside the spectrum.
                m_acqHandler.IFBW = 47000;
                m_acqHandler.AcquisitionPoints = 8192;
            }
            else
            {
                regionStart = START_LO_SWITCHING_FREQ_RANGE_WIDE;
                regionStop = STOP_LO_SWITCHING_FREQ_RANGE_WIDE;
                m_acqHandler.AcquisitionPoints = 8192;
                m_acqHandler.IFBW = 240000;
            }

            // go to suspected LO switching region avoiding already measured carrier position
            m_acqHandler.CenterFrequency += DeltaFrequency;
            if (CalculateAttenValue)
            {
                m_acqHandler.ElecAttenuation = ElecAttenForFFT;
                m_acqHandler.MechAttenuation = MechAttenForFFT;
                m_acqHandler.SecondInputAttenuation = SecondInputAttenForAcq;
            }

            m_acqHandler.LOMode = recommendedLoMode[0];
            // Each capture is passed through DoFFT with a count of 3. The trace is cleared first
            // and each call adds its spectrum scaled by one third, so the fit sees the average.
            m_magData.Clear();
            for (int i = 0; i < ACQ_COUNT_FOR_DETECTING_LO_SWITCHING_FREQ; ++i)
            {
                DoIqAcquisition();
                DoFFT(m_acqHandler.ActualAcquisitionPoints, ACQ_COUNT_FOR_DETECTING_LO_SWITCHING_FREQ);
            }
            fitLineHardware = LeastSquareMethodWithSpurRejectn(regionStart, regionStop);

            if (m_aborted)
            {
                return;
            }

            // If the run was aborted before this point, the rest is skipped and LOSwitchingFreq
            // keeps its previous value.
            m_acqHandler.LOMode = recommendedLoMode[1];
            m_magData.Clear();
            for (int i = 0; i < ACQ_COUNT_FOR_DETECTING_LO_SWITCHING_FREQ; ++i)
            {
                DoIqAcquisition();
                DoFFT(m_acqHandler.ActualAcquisitionPoints, ACQ_COUNT_FOR_DETECTING_LO_SWITCHING_FREQ);
            }
            fitLineOptimizeLo = LeastSquareMethodWithSpurRejectn(regionStart, regionStop);

            // When the slopes are too close, the hardware's own switch frequency is reported. The
            // capability table must hold a double under this key.
            switchingFreq = (double)HwCapabilityTable[NameStrings.HwLoModeSwitchFrequency];
            // The two LO modes give lines of different slope in dB per decade. Only when their
            // slopes differ by more than 3.5 is the crossing point used. Nearly parallel lines
            // would put the crossing at an unreliable frequency.
            if (Math.Abs(fitLineHardware[0] - fitLineOptimizeLo[0]) > MIN_SLOPE_THRESHOLD)
            {
                // The lines cross where s1 * x + b1 = s2 * x + b2, so x = (b2 - b1) / (s1 - s2) in
                // log10 Hz. For example, slopes -20 and -10 with intercepts 100 and 55 cross at x
                // = 4.5, which is about 31.6 kHz.
                switchingFreq = Math.Pow(10, (fitLineOptimizeLo[1] - fitLineHardware[1]) / (fitLineHardware[0] - fitLineOptimizeLo[0]));
                // The crossing is clamped to the searched region, so the result always lies within
                // the chosen Narrow or Wide range.
                if (switchingFreq < regionStart)
                {
                    switchingFreq = regionStart;
                }
                else if (switchingFreq > regionStop)
                {
                    switchingFreq = regionStop;
                }
            }
            LOSwitchingFreq = switchingFreq;
        }

        /// <summary>
        /// 1. Set IFBW and Points
        /// 2. DoAcq and wait.
        /// 3. OnAcqDone is NOT RUN in MEAS thread - because if it did the DoAcq would hang.
        /// 4. Wait signalled from OnAcqDone
        /// </summary>
        private void DoIqAcquisition()
        {
            // The acquisition is started while holding m_lock. The completion handler, on another
            // thread, blocks on the lock until Monitor.Wait releases it, so its Pulse cannot
            // arrive before this thread is waiting.
            lock (m_lock)
            {
                // An abort that lands before the lock is taken is caught here. Without this check,
                // Wait would start after the abort's Pulse and never return.
                if (m_aborted)
                {
                    return;
                }
                //Set Trigger defaults
                m_acqHandler.AutoTriggerTime = AutoTriggerTime;
                m_acqHandler.AutoTrigger = AutoTriggerState;
                m_acqHandler.TriggerDelay = TriggerDelay;
                // The holdoff is sent only when holdoff mode is on. Otherwise 0 is sent so that a
                // stale holdoff time has no effect.
                m_acqHandler.TriggerHoldoff = TriggerHoldoffMode ? TriggerHoldoff : 0;
                m_acqHandler.TriggerSlope = TriggerSlope;
                m_acqHandler.TriggerLevel = TriggerLevel;
                m_acqHandler.FrameTriggerPeriod = FrameTrigPeriod;
                m_acqHandler.FrameTrigOffsetOnce = FrameTrigOffsetOnce;
                m_acqHandler.FrameTriggerSync = FrameTrigSync;
                m_acqHandler.PreAmpMode = PreAmpMode;
                m_acqHandler.PreSelectorOffset = PreSelectorOffset;

                m_acqHandler.Setup();
                m_acqHandler.Execute();
                // Wait returns on the completion handler's Pulse or on AbortTask's Pulse. Callers
                // check m_aborted afterwards because the data may be incomplete.
                Monitor.Wait(m_lock);
            }
        } // DoIqAcquisition

        /// <summary>Abort current acquisition.</summary>
        protected override void AbortTask()
        {
            lock (m_lock)
            {
                // m_aborted is set under the same lock as the wait, so the Execute steps see it
                // once the pulse wakes the waiting acquisition.
                m_aborted = true;
                m_acqHandler.Abort();
                // This releases a DoIqAcquisition blocked in Wait. If no one is waiting, the pulse
                // is lost, and the m_aborted check at the next acquisition stops it instead.
                Monitor.Pulse(m_lock);
            }
        } // AbortTask

        /// <summary>
        /// Allows execution code to know if the measurement is enabled.  
        /// If this measurement is disabled, then certain things (like the LO) should not be done.
        /// </summary>
        public override bool Enabled
        {
            get 
            {
                return m_enabled;
            }
            set
            {
                if (value)
                {
                    m_acqHandler.Enabled = true;
                }
                else
                {
                    // Disabling releases the working buffers and clears the DSP and the error
                    // list. Enabling again relies on DoFFT to regrow them.
                    m_iqData.Resize(0);
                    m_magData.Resize(0);
                    m_paddedData.Resize(0);
                    m_errorList.Clear();
                    m_dsp.Clear();
                    m_acqHandler.Enabled = false;
                }
                m_enabled = value;
            }
        }        
                 
        #endregion

        #region IQAcqHandler Methods
        /// <summary>OnAcqCompleted</summary>
        /// <param name="sender">sender</param> 
        /// <param name="e">instance containing the event data</param> 
        private void OnAcqCompleted(object sender, EventArgs e)
        {
            lock (m_lock)
            {
                // The flag is reset on every completion, so it always describes only the most
                // recent acquisition.
                m_isADCOverload = false;

                foreach(int error in m_acqHandler.ErrorsAndWarnings.Keys)
                {
                    // Both the error code and the warning code for ADC overload count as overload.
                    // The first match is enough.
                    if (error == ERROR_INDEX_HW_ADC_OVERLOAD || error == WARNING_INDEX_HW_ADC_OVERLOAD)
                    {
                        m_isADCOverload = true;
                        Monitor.Pulse(m_lock);
                        return;
                    }
                }
                Monitor.Pulse(m_lock);
            }
        } // OnAcqCompleted

        /// <summary>
        /// this is middle layer of the engine.
        /// Find the carrier and it's power, update m_Variables
        /// </summary>
        private void EstimateCarrierDriftAndPower()
        {
            if (m_aborted)
            {
                return;
            }

            // The FFT length is the capture length times the padding factor from the Accuracy
            // value. For example, Med gives 2048 * 4 = 8192 bins and High gives 8192 * 8 = 65536
            // bins.
            int length = m_acqHandler.ActualAcquisitionPoints * (int)SearchAccuracy;
            DoFFT(length, 1);

            if (m_aborted)
            {
                return;
            }

            // The parabolic fit needs a neighbour on each side of the peak. A maximum in the first
            // or last bin cannot be refined, so it is reported as no carrier. This includes an
            // empty trace, where MaxIndex returns 0.
            int maxIndex = MaxIndex(m_magData, length);
            if (maxIndex <= 0 || maxIndex >= length - 1)
            {
                CarrierFound = false;
                return;
            }

            double[] peak = new double[] { 0, 0 };
            // A parabola is fitted through the peak bin and its two neighbours to get a fractional
            // bin position. For example, values 1, 3, 2 at bins 9, 10, 11 put the vertex at
            // 10.167.
            CalcPeakIndex(new double[] { (maxIndex - 1), m_magData[maxIndex - 1] },
                                new double[] { (maxIndex), m_magData[maxIndex] },
                                new double[] { (maxIndex + 1), m_magData[maxIndex + 1] }, out peak[0], out peak[1]);

            double peakLocation = peak[0];        // FFT bucket

            // The bin width is the sample rate over (length - 1). For example, with
            // 1/SampleInterval = 65536 Hz and length 8192, bw is about 8.0 Hz.
            double bw = 1 / m_acqHandler.SampleInterval / (length - 1);
            // Bin length / 2 is the centre frequency after the half swap, so a peak at 4100.5 of
            // 8192 bins is 4.5 bins above centre. At 8.0 Hz per bin that gives a DeltaFrequency of
            // about 36 Hz.
            double binOffset = peakLocation - (length / 2);

            DeltaFrequency = bw * binOffset;

            // window correction
            double enbwCorr = Agilent.SA.BackusDsp.DspVector.Misc_WindowEnbw(Agilent.SA.BackusDsp.WindowType.Hamming, m_acqHandler.ActualAcquisitionPoints);

            // average
            double realv = 0;
            // The power in every bin is summed in linear units, not just the peak. The total
            // therefore includes the carrier's full spread through the window and the padding.
            for (int i = 0; i < length; ++i)
            {
                realv += Math.Pow(10, m_magData[i] / 10);
            }
            // The linear sum is divided by the padding factor and the window's ENBW, which turns
            // the whole-trace sum back into a single carrier power.
            realv /= (int)SearchAccuracy * enbwCorr;
            m_inputCarrierPower = 10 * Math.Log10(realv);

            // ExternalAtten is added after the measurement so that CarrierPower refers to the
            // power before the external attenuator. m_inputCarrierPower stays at the mixer, and
            // CalculateAttenValues uses that mixer value.
            CarrierPower = m_inputCarrierPower + ExternalAtten;
            // A carrier that clears the edge test but is weaker than MinCarrierPower (default -50)
            // is still reported as not found. DeltaFrequency has already been updated either way.
            if (CarrierPower < MinCarrierPower)
            {
                CarrierFound = false;
            }
            else
            {
                CarrierFound = true;
            }
        } // EstimateCarrierDriftAndPower

        /// <summary>
        /// Perform FFT for measured trace
        /// </summary>
        /// <param name="length">x-axis length of the power trace</param>
        /// <param name="avgCount">number of acquisition performed</param>
        private void DoFFT(int length, int avgCount)
        {
            // Y_AXIS_UNIT * 5 gives 10 * log10 of the squared magnitude, so each bin is in dB of
            // power before the volts-squared-to-dBm offset is added.
            const double Y_AXIS_UNIT = 2.0;
            // The acquisition holds interleaved real/imaginary floats, so it needs twice as many
            // floats as complex points. For example, 2048 points need 4096 floats.
            int paddedLength = m_acqHandler.ActualAcquisitionPoints * 2;
            // The segments are first allocated at MAX_RAW_ACQ_POINTS floats. A longer capture
            // needs its segment cleared and allocated again rather than just resized past its
            // capacity.
            if (paddedLength > m_iqData.MaxLength)
            {
                /* m_iqData.MaxLength grows but we cannot allocate it after ArrayManager was locked */
                GetArrayManager<float>().ClearSegment(m_iqData);
                AllocSegment<float>(m_iqData, paddedLength);
            }
            if (paddedLength > m_iqData.Length)
            {
                m_iqData.Resize(paddedLength);
            }
            // Only the newly acquired points are copied. Any floats beyond ActualAcquisitionPoints
            // * 2 are left over from an earlier, longer capture.
            m_iqData.CopyFrom(m_acqHandler.DataFloat, 0, 0, m_acqHandler.ActualAcquisitionPoints * 2);

            // Apply FFT window to the input data
            m_dsp.SetData(m_iqData, true, m_acqHandler.ActualAcquisitionPoints);
            m_dsp.Delta = 1;
            // The Hamming window is applied to the raw points before padding, so the zeros added
            // afterwards are not windowed. This window's ENBW is what EstimateCarrierDriftAndPower
            // corrects for.
            m_dsp.Inplace_Window2(Agilent.SA.BackusDsp.WindowType.Hamming, Agilent.SA.BackusDsp.WindowCorrType.Voltage, m_acqHandler.ActualAcquisitionPoints);

            // The padded buffer is also interleaved complex, so it holds length * 2 floats. At
            // High accuracy that is 8192 * 8 * 2 = 131072 floats, well past the initial
            // allocation.
            paddedLength = length * 2;
            if (paddedLength > m_paddedData.MaxLength)
            {
                GetArrayManager<float>().ClearSegment(m_paddedData);
                AllocSegment<float>(m_paddedData, paddedLength);
            }
            if (m_paddedData.Length != paddedLength)
            {
                m_paddedData.Resize(paddedLength);
            }
            // The padded buffer must be all zeros before ZeroPad, because ZeroPad writes only the
            // centre block and relies on the rest being zero.
            m_paddedData.Clear();
            ZeroPad(m_acqHandler.ActualAcquisitionPoints, length, m_dsp.ArraySegmentFloat, m_paddedData);
            m_dsp.SetData(m_paddedData, true, length);
            m_dsp.Delta = 1;
            m_dsp.Inplace_FFT(Agilent.SA.BackusDsp.DirectionType.Forward);
            // After the halves are swapped, bin length / 2 is zero offset from the centre
            // frequency. Both the drift estimate and the LO fit measure from that bin.
            m_dsp.Inplace_SwapHalves();

            if (length > m_magData.MaxLength)
            {
                GetArrayManager<float>().ClearSegment(m_magData);
                AllocSegment<float>(m_magData, length);
            }
            if (length > m_magData.Length)
            {
                m_magData.Resize(length);
                m_magData.Clear();
            }
            // With a count of 1, m_magData is cleared so it holds this call's spectrum. With a
            // larger count, the caller clears it first and each call adds its spectrum scaled by
            // 1 / avgCount.
            if (avgCount == 1)
            {
                m_magData.Clear();
            }
            for (int index = 0; index < length; ++index)
            {
                float power = Agilent.SA.Dsp.MathUtilities.Square(m_dsp.ArraySegmentFloat[index * 2]) + Agilent.SA.Dsp.MathUtilities.Square(m_dsp.ArraySegmentFloat[index * 2 + 1]);
                // Each bin is divided by avgCount before it is added to the cleared buffer.
                m_magData[index] += (float)(Y_AXIS_UNIT * 5 * Math.Log10((double)power) + ActiveInput.GetVoltsSqToDbm()) / avgCount;
            }
        } // DoFFT

        /// <summary>
        /// Calculate the drive level and the attenuation value to apply
        /// </summary>
        private void CalculateAttenValues()
        {
            const double OFFSET_ADJUST_COEFFICIENT = 1.76;
            const double OFFSET_X_INTERCEPT = 13.52;
            const double OFFSET_ADJUST = 2.0067;
            const double OFFSET_X_INTERCEPT2 = 19.54;

            double attenOffset;
            // attenOffset is piecewise linear in centre frequency and continuous at the
            // breakpoints. Below 7 MHz it is -19.54. From 7 to 10 MHz it rises 2.0067 per MHz,
            // reaching about -13.52. It stays at -13.52 up to 13.5 MHz, then rises 1.76 per MHz to
            // -10 at 15.5 MHz, and is -10 above that.
            if (CenterFrequency > 1.55e7)
            {
                attenOffset = -10;
            }
            else if (CenterFrequency > 1.35e7)
            {
                // For example, at 14.5 MHz this gives -13.52 + 1.76 * 1 = -11.76.
                attenOffset = -OFFSET_X_INTERCEPT + OFFSET_ADJUST_COEFFICIENT * (CenterFrequency - 1.35e7) / 1e6;
            }
            else if (CenterFrequency > 1e7)
            {
                attenOffset = -OFFSET_X_INTERCEPT;
            }
            else if (CenterFrequency > 7e6)
            {
                // For example, at 8 MHz this gives -19.54 + 2.0067 * 1 = -17.53.
                attenOffset = -OFFSET_X_INTERCEPT2 + OFFSET_ADJUST * (CenterFrequency - 7e6) / 1e6;
            }
            else
            {
                attenOffset = -OFFSET_X_INTERCEPT2;
            }

            // A negative offset raises the drive level. For example, a carrier of -5 at the mixer
            // with an offset of -10 gives a drive level of 5.
            double driveLevel = m_inputCarrierPower - attenOffset;

            // The target is rounded up to the next even number. For example, a drive level of 15.2
            // gives 16, and 7.3 gives 8.
            double targetTotAttenAtCarrierSig = 2.0 * Math.Ceiling(driveLevel / 2.0);
            double eAttenToApply = 0;
            double eAttenForSweepToApply = 0;
            double mAttenMinimumValueToApply = 0;
            // With the defaults (MaxDriveLevel 0, MinMAttenValue 6, optimal electronic 4), this
            // branch applies at a target of 10 or more. A drive level of 15.2 then gives
            // electronic 4 for the FFT, 4 for the sweep, and a mechanical minimum of ceil(11.2) =
            // 12.
            if (targetTotAttenAtCarrierSig >= MaxDriveLevel + MinMAttenValue + OPTIMAL_E_ATTEN_VALUE)
            {
                eAttenToApply = MaxDriveLevel + OPTIMAL_E_ATTEN_VALUE;
                eAttenForSweepToApply = OPTIMAL_E_ATTEN_VALUE;
                mAttenMinimumValueToApply = Math.Max(0, Math.Ceiling(driveLevel - OPTIMAL_E_ATTEN_VALUE - MaxDriveLevel));
            }
            else if (targetTotAttenAtCarrierSig >= MaxDriveLevel + MinMAttenValue)
            {
                eAttenToApply = Math.Max(0, Math.Ceiling(driveLevel - MinMAttenValue));
                eAttenForSweepToApply = Math.Max(0, Math.Ceiling(driveLevel - MinMAttenValue - MaxDriveLevel));
                mAttenMinimumValueToApply = MinMAttenValue;
            }
            else
            {
                // Below MaxDriveLevel + MinMAttenValue, no electronic attenuation is left for the
                // sweep. All of the FFT's electronic attenuation counts as drive level.
                eAttenToApply = Math.Max(0, Math.Ceiling(driveLevel - MinMAttenValue));
                eAttenForSweepToApply = 0;
                mAttenMinimumValueToApply = MinMAttenValue;
            }
            // ActualDriveLevel is the difference between the electronic attenuation for the FFT
            // and for the sweep. With OverdriveMAtten off, the sweep is not overdriven and the
            // difference is reported as 0.
            if (OverdriveMAtten)
            {
                ActualDriveLevel = eAttenToApply - eAttenForSweepToApply;
            }
            else
            {
                ActualDriveLevel = 0;
            }
            switch (AttenAdjustMethod)
            {
                case AdjustMethod.MAttenAndEAtten:
                    if (ElecAttenEnable)
                    {
                        ElecAttenForFFT = eAttenToApply;
                        MechAttenForFFT = ConvertMechAttenAlignWithStepSize(mAttenMinimumValueToApply);
                        ElecAttenForSweep = eAttenForSweepToApply;
                        MechAttenForSweep = ConvertMechAttenAlignWithStepSize(mAttenMinimumValueToApply);
                    }
                    else
                    {
                        // Without electronic attenuation, the electronic share is moved into
                        // mechanical attenuation and rounded up to a whole step.
                        ElecAttenForFFT = 0;
                        ElecAttenForSweep = 0;
                        MechAttenForFFT = ConvertMechAttenAlignWithStepSize(eAttenToApply + mAttenMinimumValueToApply);
                        if (OverdriveMAtten)
                        {
                            MechAttenForSweep = ConvertMechAttenAlignWithStepSize(eAttenForSweepToApply + mAttenMinimumValueToApply);
                        }
                        else
                        {
                            // With no overdrive, the sweep uses the same mechanical setting as the
                            // FFT.
                            MechAttenForSweep = MechAttenForFFT;
                        }
                    }
                    break;
                case AdjustMethod.EAttenOnly:
                    // In this mode mechanical attenuation stays at the acquisition value. Any
                    // needed attenuation above it is put on the electronic attenuator and clamped
                    // to 0..MAX_E_ATTEN_VALUE (24).
                    ElecAttenForFFT = Math.Max(0, Math.Min(MAX_E_ATTEN_VALUE, eAttenToApply + mAttenMinimumValueToApply - MechAttenForAcq));
                    ElecAttenForSweep = Math.Max(0, Math.Min(MAX_E_ATTEN_VALUE, eAttenForSweepToApply + mAttenMinimumValueToApply - MechAttenForAcq));
                    MechAttenForFFT = MechAttenForAcq;
                    // When clamping has removed some of the drive level between FFT and sweep, the
                    // shortfall is taken off the sweep's mechanical attenuation instead.
                    if (OverdriveMAtten && ElecAttenForFFT - ElecAttenForSweep < ActualDriveLevel)
                    {
                        double difference = ActualDriveLevel - (ElecAttenForFFT - ElecAttenForSweep);
                        MechAttenForSweep = ConvertMechAttenAlignWithStepSize(MechAttenForAcq - difference);
                    }
                    else
                    {
                        MechAttenForSweep = MechAttenForAcq;
                    }
                    break;
                case AdjustMethod.Off:
                    ElecAttenForFFT = ElecAttenForAcq;
                    MechAttenForFFT = MechAttenForAcq;
                    if (OverdriveMAtten)
                    {
                        ElecAttenForSweep = ElecAttenForAcq;
                        double minMattenValue = MinMAttenValue;
                        // If acquisition already ran below the minimum mechanical value, the floor
                        // is dropped to 0. This keeps the sweep from ending up with more
                        // attenuation than the acquisition.
                        if (MechAttenForAcq < MinMAttenValue)
                        {
                            minMattenValue = 0;
                        }
                        // The sweep's mechanical attenuation is reduced by the drive level but
                        // never goes below the floor, then rounded up to a whole step.
                        MechAttenForSweep = ConvertMechAttenAlignWithStepSize(Math.Max(minMattenValue, MechAttenForAcq - ActualDriveLevel));
                    }
                    else
                    {
                        // Without overdrive, the drive level is taken off the electronic
                        // attenuator instead, never going below 0.
                        ElecAttenForSweep = Math.Max(0, ElecAttenForAcq - ActualDriveLevel);
                        MechAttenForSweep = MechAttenForAcq;
                    }
                    break;
                default:
                    // An AdjustMethod outside the three known values leaves all FFT and sweep
                    // settings unchanged.
                    return;
            } // switch AttenAdjustMethod
        } // CalculateAttenValues

        /// <summary>
        /// LeastSquareMethod with spur rejection function
        /// </summary>
        /// <param name="rangeStartFreq">rangeStartFreq</param> 
        /// <param name="rangeStopFreq">rangeStopFreq</param> 
        /// <returns>slope</returns>
        private double[] LeastSquareMethodWithSpurRejectn(double rangeStartFreq, double rangeStopFreq)
        {
            // The bin width and centre bin here use the unpadded capture length, so this fit
            // assumes the spectrum was produced with padding factor 1, as FindLoSwitchingFreq
            // does.
            double bucketWidth = 1 / m_acqHandler.SampleInterval / (m_acqHandler.ActualAcquisitionPoints - 1);
            int center = m_acqHandler.ActualAcquisitionPoints / 2;
            // Floor at the start and ceiling at the stop widen the region to whole bins. For
            // example, 15 kHz at about 5.7 Hz per bin starts about 2617 bins above centre.
            int startBucket = center + (int)Math.Floor(rangeStartFreq / bucketWidth);
            int stopBucket = center + (int)Math.Ceiling(rangeStopFreq / bucketWidth);

            // If the region runs past the trace, both coefficients come back as 0. Two such
            // results differ by less than the slope threshold, so the hardware switch frequency is
            // kept.
            if (stopBucket >= m_magData.Length)
            {
                return new double[2];
            }

            double[] fitLine = DoLeastSquareMethod(bucketWidth, center, startBucket, stopBucket, false);

            // The error list is keyed by the absolute residual, so it stays sorted from best fit
            // to worst. Each bin's rank in it is used to reject spurs in the second pass.
            m_errorList.Clear();
            for (int i = startBucket; i < stopBucket; i++)
            {
                double error = Math.Abs(m_magData[i] - (fitLine[0] * Math.Log10(bucketWidth * (i - center)) + fitLine[1]));
                // When two bins have exactly the same residual, only the first is listed. The
                // second one's IndexOfValue is -1, so it always passes the rejection test.
                if (!m_errorList.ContainsKey(error))
                {
                    m_errorList.Add(error, i);
                }
            }

            // The second fit keeps only the bins ranked in the best 75% by residual, which drops
            // spurs that stand out from the first line.
            return DoLeastSquareMethod(bucketWidth, center, startBucket, stopBucket, true);
        }

        /// <summary>
        /// Implement of the least square method
        /// </summary>
        /// <param name="bucketWidth">bucketWidth</param> 
        /// <param name="center">center</param> 
        /// <param name="startBucket">startBucket</param> 
        /// <param name="stopBucket">stopBucket</param> 
        /// <param name="doSpurRejectn">doSpurRejectn</param> 
        /// <returns>slope</returns>
        private double[] DoLeastSquareMethod(double bucketWidth, int center, int startBucket, int stopBucket, bool doSpurRejectn)
        {
            double slopeY = 0.0;
            double intercept = 0.0;
            double bucketPosition = 0.0;
            double sumXY = 0.0;
            double sumX = 0.0;
            double sumY = 0.0;
            double sumXX = 0.0;

            int samples = 0;
            for (int i = startBucket; i < stopBucket; ++i)
            {                
                // The rank test keeps bins whose residual rank is below ceil(0.75 * count). For
                // example, with 100 listed bins the 75 best fit are kept.
                if (!doSpurRejectn || m_errorList.IndexOfValue(i) < Math.Ceiling(m_errorList.Count * 0.75))
                {
                    // X is log10 of the frequency offset from the carrier, so the slope is in dB
                    // per decade. Because startBucket is above center for the positive ranges used
                    // here, the offset is positive.
                    bucketPosition = Math.Log10(bucketWidth * (i - center));
                    sumXY += bucketPosition * m_magData[i];
                    sumX += bucketPosition;
                    sumY += m_magData[i];
                    sumXX += Agilent.SA.Dsp.MathUtilities.Square(bucketPosition);

                    samples++;
                }
            }

            // This is the ordinary closed-form least-squares fit. If fewer than two distinct
            // points are kept, the denominator is zero and the result is not finite.
            slopeY = (samples * sumXY - sumX * sumY) / (samples * sumXX - Agilent.SA.Dsp.MathUtilities.Square(sumX));
            intercept = (sumXX * sumY - sumXY * sumX) / (samples * sumXX - Agilent.SA.Dsp.MathUtilities.Square(sumX));

            return new double[] { slopeY, intercept };
        }

        /// <summary>
        /// ZeroPad to be used before an FFT to interpolate the result.
        /// </summary>
        /// <param name="inputLength">original sample size</param>
        /// <param name="outputLength">final sample size</param>
        /// <param name="input">Input Array</param>
        /// <param name="output">Output Array</param>
        private void ZeroPad(int inputLength, int outputLength, Agilent.Common.MemoryManager.ArraySegmentEx<float> input, Agilent.Common.MemoryManager.ArraySegmentEx<float> output)
        {
            if (outputLength <= inputLength)
            {
                input.CopyTo(output, 0, 0, outputLength * 2);
                return;
            }

            // The samples are placed in the middle of the output, with equal blocks of zeros on
            // each side. For example, 2048 in 8192 starts at complex index 3072.
            int zeroPadLength = (outputLength - inputLength) / 2;
            // The scale factor is the padding ratio in whole numbers. For example, padding 2048
            // points to 8192 multiplies every sample by 4.
            int magnifyCoefficient = outputLength / inputLength;
            for (int i = 0; i < inputLength; ++i)
            {
                // the indices are pairs of floats (real/imag)
                output[(zeroPadLength + i) * 2] = input[i * 2] * magnifyCoefficient;
                output[(zeroPadLength + i) * 2 + 1] = input[i * 2 + 1] * magnifyCoefficient;
            }
        }

        /// <summary>
        /// Method to convert mechanical attenuation value align with step size
        /// </summary>
        /// <param name="val">mechanical atten value to convert</param>
        /// <returns>result after conversion</returns>
        private double ConvertMechAttenAlignWithStepSize(double val)
        {
            // Zero and negative requests map to 0. Anything else is rounded up to a whole step.
            // For example, 11.2 with step 2 gives 12.
            if (val <= 0)
            {
                return 0;
            }
            else
            {
                return MechAttenStepSize * Math.Ceiling(val / MechAttenStepSize);
            }
        }

        /// <summary>
        /// Find the index of the maximum value in the measured trace.
        /// </summary>
        /// <param name="input">Input Array</param>
        /// <param name="length">x-axis length of the power trace</param>
        /// <returns>The index of the maximum value in the measured trace</returns>
        private int MaxIndex(Agilent.Common.MemoryManager.ArraySegmentEx<float> input, int length)
        {
            int index = 0;
            double maxValue = double.MinValue;
            for (int i = 0; i < length; ++i)
            {
                // A strict comparison keeps the first of equal maxima. When the length is 0, index
                // 0 is returned, which the caller treats as no carrier.
                if (input[i] > maxValue)
                {
                    index = i;
                    maxValue = input[i];
                }
            }

            return index;
        }

		/// <summary>
		/// Compute maximum for parabolic curve fitting provided three points.
		/// </summary>
		/// <param name="pos1">first point</param>
		/// <param name="pos2">second point</param>
		/// <param name="pos3">third point</param>
		/// <param name="peakX">peak position</param>
		public static void CalcPeakIndex(double[] pos1, double[] pos2, double[] pos3,
            out double peakX)
		{
		    double peakY;
            CalcPeakIndex(pos1, pos2, pos3, out peakX, out peakY);
		}

        /// <summary>
        /// Compute maximum for parabolic curve fitting provided three points.
        /// </summary>
        /// <param name="pos1">first point</param>
        /// <param name="pos2">second point</param>
        /// <param name="pos3">third point</param>
        /// <param name="peakX">peak position</param>
        /// <param name="peakY">peak value</param>
        public static void CalcPeakIndex(double[] pos1, double[] pos2, double[] pos3,
			out double peakX, out double peakY)
		{
			int i;
			int j;
			int maxY;
		    double[] x = new double[3];
			double temp;
			double b;
		    double[][] a = new double[3][];
            // Each row is [x squared, x, 1, y], so solving the rows gives the coefficients a, b
            // and c of y = a*x*x + b*x + c.
            a[0] = new double[] {pos1[0]*pos1[0], pos1[0], 1.0, pos1[1]};
            a[1] = new double[] { pos2[0] * pos2[0], pos2[0], 1.0, pos2[1] };
            a[2] = new double[] { pos3[0] * pos3[0], pos3[0], 1.0, pos3[1] };
		    double[] sw = new double[4];

			// The rows are reordered by pivot magnitude column by column before elimination, so
			// each row's diagonal value is the largest left in its column.
			for (i = 0; i < 3; i++)
			{  // Pivot line location --- Gauss Jordan
				temp = 0;
				maxY = i;
				for (j = i; j < 3; j++)
				{
					if (Math.Abs(a[j][i]) > temp)
					{
						temp = Math.Abs(a[j][i]);
						maxY = j;
					}
				}
				if (maxY != i)
				{ // Swap pivot lime
					for (j = 0; j < 4; j++)
					{
						sw[j] = a[i][j];
						a[i][j] = a[maxY][j];
						a[maxY][j] = sw[j];
					}
				}
			}
			// Each pivot row is normalised and the rows below it are cleared, leaving an
			// upper-triangular system with a unit diagonal.
			for (i = 0; i < 3; i++)
			{ // Pivot and eliminate  
				b = a[i][i];
				a[i][i] = 1.0;
				for (j = i + 1; j < 4; j++)
				{
					a[i][j] /= b;
				} //(remaining row line)
				for (j = i + 1; j < 3; j++)
				{
					temp = a[j][i];
					for (int k = i + 1; k < 4; k++)
					{
						a[j][k] -= temp * a[i][k];

					}// eliminate
					a[j][i] = 0;
				}
			}

			// Back substitution gives c first, then b, then a.
			x[2] = a[2][3];
			for (i = 1; i >= 0; i--)
			{
				x[i] = a[i][3];
				for (j = 2; j > i; j--)
				{
					x[i] -= a[i][j] * x[j];
				}// Row line sum
			}
			// The vertex of the parabola is at -b / 2a. Its value, (4ac - b*b) / 4a, is c - b*b /
			// 4a.
			peakX = (-1.0) * (x[1] / (2.0 * x[0]));
            peakY = ((4.0 * x[0] * x[2]) - (x[1] * x[1])) / (4.0 * x[0]);
			return;
		}

        #endregion IQAcqHandler Methods

        /// <summary>
        /// Apply the SAInputOutput settings
        /// </summary>
        public void ApplySAInputOutputSettings()
        {
            m_acqHandler.ApplySAInputOutputSettings();
        }

        /// <summary>
        /// Gets the SAInputOutputs interface
        /// This can be directly manipulated in Physics
        /// </summary>
        public ISAInputOutputSettings SAInputOutputs { get { return m_acqHandler.SAInputOutputs; } }
    } // end class
}
