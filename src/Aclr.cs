/*
 * Runs an adjacent channel leakage ratio measurement as a MAC engine. Its settings, inputs and
 * results live in the base class variable table m_Variables, and an AcpVariables view is built
 * over that same table. Initialize creates the array segment store and then the measurement method
 * strategy server. Each SetupTask snapshots the user settings, picks a strategy from
 * MeasurementMethod, and sets up both that strategy and the ACLR calculation engine. Execute
 * either post-processes at once or signals the engine thread, whose ExecuteTask hands the work to
 * the current strategy. The internal CopyResults publishes averaged traces and converted results
 * back into the variables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Diagnostics;

using Agilent.SA.GPSA;
using Agilent.SA.RathMath;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Agilent.Physics;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.MAC.Acp;

using Agilent.SA.GPSA.Data;
using Agilent.SA.Dsp;
using Keysight.SA.Data;
using Keysight.Physics;

using ArrayDescriptorEx = Agilent.Common.MemoryManager.ArraySegmentDescriptorEx;
using Agilent.SA.GPSA.Physics;
using Agilent.Common.MemoryManager;
using DetectorMode = Agilent.SA.MAC.PhysicsEnums.DetectorMode;
using GateSource = Agilent.SA.MAC.PhysicsEnums.GateSource;
using LOMode = Agilent.SA.MAC.PhysicsEnums.LOMode;
using PreAmpMode = Agilent.SA.MAC.PhysicsEnums.PreAmpMode;
using TriggerSlope = Agilent.SA.MAC.PhysicsEnums.TriggerSlope;
using GateControl = Agilent.SA.MAC.PhysicsEnums.GateControl;
using GateMethod = Agilent.SA.MAC.PhysicsEnums.GateMethod;
using PeriodTrigSyncSource = Agilent.SA.MAC.PhysicsEnums.PeriodTrigSyncSource;
using TriggerSource = Agilent.SA.MAC.PhysicsEnums.TriggerSource;



namespace Agilent.SA.MAC
{
	/// <summary>
	/// Adjacent channel leakage power ratio measurement.
	/// </summary>
	[MacEngineAttribute("Aclr Measurement Class", "Measurement")] 
	public class Aclr: MacMeasBase, IAclrCalcEngineUser, INamedComponent, ISAInputOutput
	{
        #region Constants
        /// <summary>
        /// Number of traces handled side by side. CopyParameters snapshots this many average types
        /// and update flags by index, and RawData resizes three raw traces, indices 0 to 2.
        /// </summary>
        public const int TRACE_NUM = 3;
        public const int MAX_SWEEP_POINTS = 20001;
        #endregion Constants

        #region Fields
		
        /// <summary>
        /// Set at the very end of Dispose. Dispose returns at once when it is already true, and
        /// Execute throws ObjectDisposedException instead of running.
        /// </summary>
        private bool _disposed;

	    /// <summary>
	    /// Typed view over m_Variables, created at the end of ConstructVariables. Most Aclr
	    /// parameter properties below read and write through it, so ConstructVariables must have
	    /// run before they are used.
	    /// </summary>
	    private IAcpVariables _acpVariables;
	    
        /// <summary>
        /// Each ArraySegment has two dimensiton; which means it can be asscoicated with one IDspVector.
        /// </summary>
		private IAcpArraySegmentVariables _acpArraySegmentVariables;

		/// <summary>
		/// Backing store for DspVec. It stays null until its first read or a one-time injection,
		/// and Dispose disposes and clears it.
		/// </summary>
		private IDspVectorWrapper m_dsp;
        /// <summary>
        /// Backing store for AclrEngine. It is filled lazily with an AclrCalcEngine named "Aclr"
        /// unless an engine is injected first.
        /// </summary>
        private IAclrCalcEngine _aclrEngine;

        // Event objects for actions required when completed
        private EventHandler _rrcFilterEngineCompletedEventHandler;
        private EventHandler _channelPowerEngineCompletedEventHandler;

        // Below two variables are for three ACP method sharing one same IQ FFT data
        // from SaData; so move it to here from AcpIQ
        public bool UseFastPowerMethod = false;
        /// <summary>
        /// Strategy chosen in CopyParameters from MeasurementMethod. SetupOnMeasurementMethod,
        /// ExecuteOnMeasurementMethod and DoSyncPostProcess all delegate to it, so a setup must
        /// have chosen one before any of them runs.
        /// </summary>
        private MeasurementMethodStrategy _currentMeasurementMethod;

        /// <summary>
        /// Created by CreateMeasurementMethodStrategyServer during Initialize unless injected
        /// first. It hands out strategy objects for method types, holds the channel parameter copy
        /// and attaches and detaches strategy event handlers.
        /// </summary>
        private IMeasurementMethodStrategyServer _measurementMethodStrategyServer;

        /// <summary>
        /// Selects the value CopyResults reports for invalid results: Negative999 gives -999.0 and
        /// any other value gives NaN.
        /// </summary>
        public InvalidValueType InvalidValueTypeSelection;

        // Thi is the place/object where to return invalid value
        private ValueConverter _valueConverter;

        // for IO settings
        private ISAInputOutputSettings m_ioSettings;

        /// <summary>
        /// Public field that is also the backing store of NoiseCorrectionEngine. Assigning it
        /// directly bypasses the null and once-only checks in that property's setter.
        /// </summary>
        public INoiseCorrectionEngine _noiseCorrectionEngine;

        /// <summary>
        /// Backing store for AclrEngineSetupAssistant. CopyResults reads the reference carrier
        /// index, power and PSD values from it.
        /// </summary>
        private IAclrCalcSetupAssistant _aclrEngineSetupAssistant;

        internal object m_lockObj = new object();
        /// <summary>
        /// Channel power engines keyed by name. SetupTask disables every entry before the
        /// strategy's Setup runs, and Dispose disposes every value and then drops the dictionary.
        /// </summary>
        protected Dictionary<string, IChannelPowerEngine> _channelPowerEngines = new Dictionary<string, IChannelPowerEngine>();
        /// <summary>
        /// Untyped table of filter engines, exposed to the calculation engine through
        /// IAclrCalcEngineUser.RrcFilterEngines. Dispose disposes only the values that are
        /// FreqDomainFilterEngine instances.
        /// </summary>
        protected Hashtable m_RrcFilterEngines = new Hashtable();
        /// <summary>
        /// Snapshot of PhaseNoiseOpt taken in CopyParameters and read by GetLoMode, so GetLoMode
        /// follows the last setup rather than the live setting.
        /// </summary>
        private int m_phaseNoiseOpt = 3;
        /// <summary>
        /// Snapshot of LOMode taken in CopyParameters for GetLoMode. It starts as Auto, so a
        /// GetLoMode call before the first setup still has a value.
        /// </summary>
        private LOMode m_loMode = LOMode.Auto;

        #endregion Fields

        #region Events

        /// <summary>
        /// Raised through InvokeNewDataEvent with this object as sender and empty arguments.
        /// </summary>
        public event EventHandler NewData ;

        /// <summary>
        /// Raised by both noise correction callbacks after they publish the noise corrected trace,
        /// but only while the measurement is not aborted.
        /// </summary>
        public event EventHandler NewNoiseData;

        #endregion Events

        #region Properties

        /// <summary>
        /// The protected setter lets a derived class replace the view. ConstructVariables assigns
        /// the backing field directly.
        /// </summary>
        public IAcpVariables AcpVariables
        {
            get
            {
                return _acpVariables;
            }
            protected set
            {
                _acpVariables = value;
            }
        }

        /// <summary>
        /// Engine thread inherited from the base class as m_Thread. The constructor registers the
        /// overload handlers on it, and Execute and the overload callbacks signal named events to
        /// it.
        /// </summary>
        public IEngineThread AcpThread
        {
            get
            {
                return m_Thread;
            }
        }

        public IAcpArraySegmentVariables AcpArraySegmentVariables
        {
            get
            {
                return _acpArraySegmentVariables;
            }
            protected set
            {
                _acpArraySegmentVariables = value;
            }
        }

        /// <summary>
        /// Per-run status bits. ExecuteTask clears this at the start of every run that is not
        /// aborted.
        /// </summary>
        public Hashtable LocalStatusBits { get; set; }

        /// <summary>
        /// Per-run error entries. ExecuteTask clears it at the start of a run, and CopyResults
        /// copies its content into the ErrorStatus variable.
        /// </summary>
        public Hashtable LocalErrorStatus { get; set; }

        /// <summary>
        /// The setter replaces the whole dictionary. The IAclrCalcEngineUser view returns whatever
        /// instance is current at the time of the call.
        /// </summary>
        public Dictionary<string, IChannelPowerEngine> ChannelPowerEngines
        {
            get
            {
                return _channelPowerEngines;
            }
            set
            {
                _channelPowerEngines = value;
            }
        }

        public Hashtable RrcFilterEnginesTable
        {
            get { return m_RrcFilterEngines; }
        }

        /// <summary>
        /// When true, CopyParameters runs AcpChannelParametersConverter over ChannelParametersTable
        /// before copying that table. The constructor sets it to true.
        /// </summary>
        public bool AcpParametersInLegacyMode { get; set; }
        
        public EventHandler RrcFilterEngineCompletedEventHandler
        {
            get { return _rrcFilterEngineCompletedEventHandler;}
            set { _rrcFilterEngineCompletedEventHandler = value; }
        }

        public EventHandler ChannelPowerEngineCompletedEventHandler
        {
            get { return _channelPowerEngineCompletedEventHandler; }
            set { _channelPowerEngineCompletedEventHandler = value; }
        }


        /// <summary>
        /// Forwards the current method type to the strategy server. CopyParameters calls this only
        /// after the new type has been assigned, so the new strategy's handlers are the ones
        /// attached.
        /// </summary>
        public void SubscribeEventHandlers()
        {
            MeasurementMethodStrategyServer.SubscribeEventHandlers(CurrentMeasurementMethodType);
        }

        /// <summary>
        /// Must run while the old strategy is still current, because it passes
        /// CurrentMeasurementMethodType. CopyParameters therefore calls it before switching types.
        /// </summary>
        public void UnSubscribeEventHandlers()
        {
            MeasurementMethodStrategyServer.UnSubscribeEventHandlers(CurrentMeasurementMethodType);
        }

        /// <summary>
        /// Type of the current measurement method
        /// </summary>
        public MeasurementMethodStrategy.MeasurementMethodType CurrentMeasurementMethodType
        {
            // Reads the type from the strategy object itself, so this throws
            // NullReferenceException until a strategy is set. CopyParameters checks
            // CurrentMeasurementMethod for null before reading it.
            get
            {
                return _currentMeasurementMethod.MeasurementMethodValue();
            }
            // Setting a type fetches the matching strategy object from the server rather than
            // building one here, so the server must already exist.
            set
            {
                _currentMeasurementMethod = MeasurementMethodStrategyServer.GetStrategy(value);
            }
        }

        // The method associated with this measurement @see MeasurementMethodStrategy.MeasurementMethod
        public MeasurementMethodStrategy CurrentMeasurementMethod
        {
            get
            {
                return _currentMeasurementMethod;
            }
            set
            {
                _currentMeasurementMethod = value;
            }
        }

        /// <summary>
        /// The protected setter lets a derived class supply a server before Initialize.
        /// CreateMeasurementMethodStrategyServer builds one only while this is still null.
        /// </summary>
        public IMeasurementMethodStrategyServer MeasurementMethodStrategyServer
        {
            get
            {
                return _measurementMethodStrategyServer;
            }
            
            protected set
            {
                _measurementMethodStrategyServer = value;
            }
        }

        /// <summary>
        /// Creates a ValueConverter on the first read and keeps it from then on.
        /// </summary>
        public ValueConverter ValueConverter
        {
            get
            {
                return _valueConverter?? (_valueConverter = new ValueConverter());
            }
            
            // Throws once any converter exists, including one created by an earlier read of the
            // getter. An injected converter must therefore be set before anything reads this
            // property.
            set
            {
                if (_valueConverter != null)
                {
                    throw new InvalidOperationException("ValueConverter is already constructed or injected"); 
                }
                
               _valueConverter = value;
            }
        }

        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            // Also pushes the state to the strategy server, so the server must already exist.
            // Setting Enabled before Initialize fails on the null server.
            set
            {
                base.Enabled = value;
                MeasurementMethodStrategyServer.Enabled = value;
            }
        }

        /// <summary>
        /// Read-only wrapper over the base m_Aborted flag. ExecuteTask and the noise callbacks test
        /// it, while the overload callbacks read m_Aborted directly.
        /// </summary>
        private bool IsAborted 
        {
            get
            {
                return m_Aborted;
            }
        }


        /// <summary>
        /// Stored in m_Variables under the same name. Execute resets it to false after one
        /// synchronous post-process, so each true setting covers only the next enabled Execute.
        /// </summary>
        public bool ExecutePostProcessOnly
        {
            get { return (bool)(m_Variables[NameStrings.ExecutePostProcessOnly].Value); }
            set { m_Variables[NameStrings.ExecutePostProcessOnly].Value = value;  }
        }

        /// <summary>
        /// Most Aclr parameter properties from here to the input data region pass straight through
        /// to AcpVariables. The exceptions are PowerRefType, MeasurementMethod,
        /// StandardGateSupport, IsCDMA1xEVDOApplication, OffsetGateDelay, ChannelParametersTable
        /// and the two AMPCOR handlers, which use m_Variables keys.
        /// </summary>
        public int AverageNumber
        {
            get
            {
                return AcpVariables.AverageNumber;
            }

            set
            {
                AcpVariables.AverageNumber = value;
            }
        }

        public AverageModeSelection AverageMode
        {
            get
            {
                return AcpVariables.AverageMode;
            }

            set
            {
                AcpVariables.AverageMode = value;
            }
        }

        #region Aclr Parameters
        [CategoryAttribute("Aclr Parameters")]
        public double ResolutionBw_IbwSpeed
        {
            get
            {
                return AcpVariables.ResolutionBw_IbwSpeed;
            }

            set
            {
                AcpVariables.ResolutionBw_IbwSpeed = value;
            }
        }

        [CategoryAttribute("Aclr Parameters")]
        public AclrEnum.FilterType ResolutionBwType
        {
            get
            {
                return AcpVariables.ResolutionBwType;
            }

            set
            {
                AcpVariables.ResolutionBwType = value;
            }
        }

        /// <summary>
        /// CopyParameters overwrites this on every setup, true only for IbwRange, so a value set
        /// here lasts only until the next SetupTask.
        /// </summary>
        public bool UseAcpPath
        {
            get
            {
                return AcpVariables.UseAcpPath;
            }

            set
            {
                AcpVariables.UseAcpPath = value;
            }
        }

        /// <summary>
        /// Video Bandwdith used for IbwSpeed method
        /// </summary>
        [CategoryAttribute("Aclr Parameters")]
        public double VideoBw_IbwSpeed
        {
            get
            {
                return AcpVariables.VideoBw_IbwSpeed;
            }

            set
            {
                AcpVariables.VideoBw_IbwSpeed = value;
            }
        }

        /// <summary>
        /// CopyParameters copies entries 0 to 2 of this array into StoredAverageType. This array
        /// and TraceUpdateOn therefore need at least three elements.
        /// </summary>
        [CategoryAttribute("Aclr Parameters")]
        public AverageTypeSelection[] AverageType
        {
            get
            {
                return AcpVariables.AverageType;
            }

            set
            {
                AcpVariables.AverageType = value;
            }
        }

        [CategoryAttribute("Aclr Parameters")]
        public bool[] TraceUpdateOn
        {
            get
            {
                return AcpVariables.TraceUpdateOn;
            }

            set
            {
                AcpVariables.TraceUpdateOn = value;
            }
        }

        /// <summary>
        /// CopyParameters snapshots this value, as it does PowerReference and PsdReference. The
        /// calculation engine sees only those snapshots, through IAclrCalcEngineUser.
        /// </summary>
        [CategoryAttribute("Aclr Parameters")]
        public bool ReferenceAutoMode
        {
            get
            {
                return AcpVariables.ReferenceAutoMode;
            }

            set
            {
                AcpVariables.ReferenceAutoMode = value;
            }
        }

        [CategoryAttribute("Aclr Parameters")]
        public double PowerReference
        {
            get
            {
                return AcpVariables.PowerReference;
            }

            set
            {
                AcpVariables.PowerReference = value;
            }
        }

        /// <summary>
        /// Kept in m_Variables under "PowerReferenceType", the value of NameStrings.PowerRefType,
        /// not under the property name.
        /// </summary>
        [CategoryAttribute("Aclr Parameters")]
        public AclrPowerRefTypeSelection PowerRefType
        {
            get
            {
                return (AclrPowerRefTypeSelection)m_Variables[NameStrings.PowerRefType].Value;
            }

            set
            {
                m_Variables[NameStrings.PowerRefType].Value = value; 
            }
        }

        [CategoryAttribute("Aclr Parameters")]
        public double PsdReference
        {
            get
            {
                return AcpVariables.PsdReference;
            }

            set
            {
                AcpVariables.PsdReference = value;
            }
        }

        /// <summary>
        /// Drives strategy selection in CopyParameters. FASTPOWER, RBW and IQ map to their own
        /// strategy types, and IbwSpeed, IbwRange and FAST all share the IBW type. Any other value
        /// makes setup throw ArgumentOutOfRangeException.
        /// </summary>
        [CategoryAttribute("Aclr Parameters")]
        public AclrEnum.MeasurementMethod MeasurementMethod
        {
            get { return (AclrEnum.MeasurementMethod)(m_Variables[NameStrings.MeasurementMethod].Value); }
            set {  m_Variables[NameStrings.MeasurementMethod].Value = value;}
        }

        /// <summary>
        /// Phase noise mode setting for IbwSpeed. Default = 3 (Normal)
        /// </summary>
        [CategoryAttribute("Aclr Parameters")]
        public int PhaseNoiseOpt
        {
            // Read at setup into m_phaseNoiseOpt, which GetLoMode uses.
            get
            {
                return AcpVariables.PhaseNoiseOpt;
            }

            set
            {
                AcpVariables.PhaseNoiseOpt = value;
            }
        }

        [CategoryAttribute("Aclr Parameters")]
        public double NoiseBandwidth
        {
            get
            {
                return AcpVariables.NoiseBandwidth;
            }

            set
            {
                AcpVariables.NoiseBandwidth = value;
            }
        }

        [CategoryAttribute("Aclr Parameters")]
        public double ExternalAtten
        {
            get { return AcpVariables.ExternalAtten; }
            set { AcpVariables.ExternalAtten = value; }
        }
        
        [CategoryAttribute("Aclr Parameters")]
        public bool NoiseCorrection
        {
            get { return AcpVariables.NoiseCorrection; }
            set { AcpVariables.NoiseCorrection = value; }
        }

        [CategoryAttribute("Aclr Parameters")]
        public bool NoisePowAcqNeeded
        {
            get { return AcpVariables.NoisePowAcqNeeded; }
            set { AcpVariables.NoisePowAcqNeeded = value; }
        }

        [CategoryAttribute("Aclr Parameters")]
        public double[] BoundaryFrequencyArray
        {
            get { return AcpVariables.BoundaryFrequencyArray; }
            set { AcpVariables.BoundaryFrequencyArray = value; }
        }

        /// <summary>
        /// The AMPCOR handler to use (if any).
        /// Null if no AMPCOR is used.
        /// </summary>
        [CategoryAttribute("Aclr Parameters")]
        public AmpcorHandler AmpcorHandlerIQ
        {
            // Returns the instance stored under "AmpcorHandlerIQ", which ConstructVariables
            // creates. This class offers no setter for it.
            get { return (AmpcorHandler)(m_Variables["AmpcorHandlerIQ"].Value); }
        }

        /// <summary>
        /// The MPAdapter AMPCOR handler to use (if any).
        /// Null if no AMPCOR is used.
        /// </summary>
        [CategoryAttribute("Aclr Parameters")]
        public MPAdapterAmpcorHandler MPAdapterAmpcorHandlerIQ
        {
            get { return (MPAdapterAmpcorHandler)(m_Variables["MPAdapterAmpcorHandlerIQ"].Value); }
        }

        [CategoryAttribute("Aclr Parameters")]
        public PowerResolutionBandwidthMode FpowRbwMode
        {
            get { return AcpVariables.FpowRbwMode; }
            set { AcpVariables.FpowRbwMode = value; }
        }

        /// <summary>
        /// Need gate support, true for OKUMURA-HATA
        /// </summary>
        [CategoryAttribute("Aclr Parameters")]
        public bool NeedGateSupport
        {
            get { return AcpVariables.NeedGateSupport; }
            set { AcpVariables.NeedGateSupport = value; }
        }
        
        /// <summary>
        /// Whether using standard gate support or force no gate support.
        /// True for standard gate support
        /// </summary>
        [CategoryAttribute("Aclr Parameters")]
        public bool StandardGateSupport
        {
            get { return (bool)m_Variables[NameStrings.StandardGateSupport].Value; }
            set { m_Variables[NameStrings.StandardGateSupport].Value = value; }
        }


        [CategoryAttribute("Aclr Parameters")]
        public bool IsCDMA1xEVDOApplication
        {
            get { return (bool)m_Variables[NameStrings.IsCDMA1xEVDOApplication].Value;}
            set { m_Variables[NameStrings.IsCDMA1xEVDOApplication].Value = value; }
        }

        [CategoryAttribute("Aclr Parameters")]
        public double OffsetGateDelay
        {
            get { return (double)m_Variables[NameStrings.OffsetGateDelay].Value; }
            set { m_Variables[NameStrings.OffsetGateDelay].Value = value; }
        }

        /// <summary>
        /// Table of the channel parameters
        /// </summary>
        [CategoryAttribute("Aclr Parameters")]
        public ArrayList ChannelParametersTable      
        { 
            // The getter returns the stored list itself, so changes made through it reach the
            // variable. CopyParameters takes a separate copy for the calculation engine.
            get { return (ArrayList)(m_Variables[NameStrings.ChannelParametersTable].Value); } 
            set { m_Variables[NameStrings.ChannelParametersTable].Value = value;} 
        }

        /// <summary>
        /// If true, IF dithering is enable for spectrum measurement.
        /// If false, IF dithering is not enable.
        /// The default value is false.
        /// </summary>
        [CategoryAttribute("Aclr Parameters")]
        public bool IfDithering
        {
            get
            {
                return AcpVariables.IfDithering;
            }
            set
            {
                AcpVariables.IfDithering = value;
            }
        }

        /// <summary>
        /// Gets or sets Image Protection
        /// </summary>
        [CategoryAttribute("Aclr Parameters")]
        public bool ImageProtection
        {
            get
            {
                return AcpVariables.ImageProtection;
            }
            set
            {
                AcpVariables.ImageProtection = value;
            }
        }

        /// <summary>
        /// Gets or sets Image Protect mode
        /// </summary>
        [CategoryAttribute("Aclr Parameters")]
        public ImageProtectMode ImageProtect
        {
            get
            {
                return AcpVariables.ImageProtect;
            }
            set
            {
                AcpVariables.ImageProtect = value;
            }
        }
        #endregion
        #region Aclr Input data

        [CategoryAttribute("Aclr Input data")]
        public ArraySegmentEx<float> RawData
        {
            set
            {
                // The raw traces grow to the larger of the incoming length and the stored data
                // amount. For example, 401 incoming points with StoredDataAmount 601 give length
                // 601 for all three traces, and trace 0 receives points 0 to 400.
                int length = value.Length > AcpVariables.StoredDataAmount ? value.Length : AcpVariables.StoredDataAmount;
                AcpArraySegmentVariables.RawDataTraces[0].Resize(length);
                AcpArraySegmentVariables.RawDataTraces[1].Resize(length);
                AcpArraySegmentVariables.RawDataTraces[2].Resize(length);
                
                // Only trace 0 receives the incoming samples. Traces 1 and 2 are resized to match
                // but are not written here.
                for (int i = 0; i < value.Length; i++)
                {
                    AcpArraySegmentVariables.RawDataTraces[0][i] = value[i];
                }                
            }
        }

        #endregion Aclr Input Data

        #region Aclr Results
        /// <summary>
        /// The result traces below are read from AcpVariables. The spectrum traces are set by
        /// CopyResults or by the noise correction callbacks.
        /// </summary>
        [CategoryAttribute("Aclr Results")]
        public ArraySegmentEx<double> SyncTrace
        {
            get { return AcpVariables.SyncTrace; }
        }

        [CategoryAttribute("Aclr Results")]
        public ArraySegmentEx<double> ZeroSpanTrace
        {
            get { return AcpVariables.ZeroSpanTrace; }
        }

        [CategoryAttribute("Aclr Results")]
        public ArraySegmentEx<float> SpectrumTrace
        {
            get { return AcpVariables.SpectrumTrace; }
        }

        [CategoryAttribute("Aclr Results")]
        public ArraySegmentEx<float> SpectrumTrace2
        {
            get { return AcpVariables.SpectrumTrace2; }
        }

        [CategoryAttribute("Aclr Results")]
        public ArraySegmentEx<float> SpectrumTrace3
        {
            get { return AcpVariables.SpectrumTrace3; }
        }

        /// <summary>
        /// Set by CopyResults from the stored point count, or by the noise callbacks from the noise
        /// correction engine.
        /// </summary>
        [CategoryAttribute("Aclr Results")]
        public int NumberOfValidPoints
        {
            get
            {
                return AcpVariables.NumberOfValidPoints;
            }
        }

        /// <summary>
        /// The result values below are written into m_Variables by CopyResults and read back here.
        /// Before the first CopyResults they hold the zero defaults from ConstructVariables.
        /// </summary>
        [CategoryAttribute("Aclr Results")]
        public double TotalCarrierPower
        {
            get { return (double)m_Variables[NameStrings.TotalCarrierPower].Value; }
        }

        [CategoryAttribute("Aclr Results")]
        public double TotalCarrierPSD
        {
            get { return (double)m_Variables[NameStrings.TotalCarrierPSD].Value; }
        }

        [CategoryAttribute("Aclr Results")]
        public int ReferenceCarrierIndex
        {
            get { return (int)m_Variables[NameStrings.ReferenceCarrierIndex].Value; }
        }

        [CategoryAttribute("Aclr Results")]
        public double ReferenceCarrierPower
        {
            get { return (double)m_Variables[NameStrings.ReferenceCarrierPower].Value; }
        }

        [CategoryAttribute("Aclr Results")]
        public double ReferenceCarrierPSD
        {
            get { return (double)m_Variables[NameStrings.ReferenceCarrierPsd].Value; }
        }

        /// <summary>
        /// CopyResults replaces this with a freshly converted list only when the calculation engine
        /// produced a table. Otherwise the previous list stays.
        /// </summary>
        [CategoryAttribute("Aclr Results")]
        public ArrayList ChannelResultsTable
        {
            get
            {
                return AcpVariables.ChannelResultsTable;
            }
        }
        
        [CategoryAttribute("Aclr Results")]
        public Hashtable StatusBits
        {
            get
            {
                return AcpVariables.StatusBits;
            }
        }

        /// <summary>
        /// Null until the first CopyResults. After that, the same Hashtable instance is reused, so
        /// a reference held by a caller sees later runs' errors.
        /// </summary>
        [CategoryAttribute("Aclr Results")]
        public Hashtable ErrorStatus
        {
            get 
            {
                return (Hashtable)(m_Variables[NameStrings.ErrorStatus].Value); 
            }
        }
        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Relies on the base class having created m_Thread, because AcpThread is used here to
        /// register the two overload handlers. The reference collector dictionary starts empty.
        /// </summary>
        public Aclr()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering MacAclr()", "Aclr");
            LocalErrorStatus = new Hashtable();
            LocalStatusBits = new Hashtable();
            // Legacy mode is on by default, so CopyParameters runs the channel parameter converter
            // unless a caller turns it off.
            AcpParametersInLegacyMode = true;
            // Binds the names signalled by OnADCOverload and OnRFPreselOverload to their handlers
            // on the engine thread.
            AcpThread.AddMethod("ADCOverload", DoADCOverload);
            AcpThread.AddMethod("RFPreselOverload", DoRFPreselOverload);
            ReferenceCollectors = new Dictionary<object, IReferenceCollector>();

            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Exiting  MacAclr()", "Aclr");
        }

        /// <summary>
        /// Runs once, because the flag guard makes repeat calls return. Owned objects are disposed
        /// only when disposing is true, but the references are cleared in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // Free managed resources
            if (disposing)
            {
                // flush engines and collections
                if (_channelPowerEngines != null)
                {
                    // Null values in the dictionary are skipped by the null-conditional Dispose
                    // call.
                    foreach (var channelPowerEngine in _channelPowerEngines)
                    {
                        var channelPower = channelPowerEngine.Value;
                        channelPower?.Dispose();
                    }
                    // Cleared here and set to null further down, so ChannelPowerEngines returns
                    // null after disposal.
                    _channelPowerEngines.Clear();
                }

                if (m_RrcFilterEngines != null)
                {
                    // OfType skips nulls and values of any other type, so only
                    // FreqDomainFilterEngine entries are disposed.
                    foreach (FreqDomainFilterEngine rrcFilter in m_RrcFilterEngines.Values.OfType<FreqDomainFilterEngine>())
                    {
                        rrcFilter.Dispose();
                    }
                    m_RrcFilterEngines = null;
                }
                // release resource for IQ FFT data
                if (_measurementMethodStrategyServer != null)
                {
                    (_measurementMethodStrategyServer as IDisposable)?.Dispose();
                }
                _noiseCorrectionEngine?.Dispose();

               
                (_acpArraySegmentVariables as IDisposable)?.Dispose();

                // Empties the IO settings' replicate list, the same list SetupTask applies through
                // ApplySAInputOutputSettings.
                m_ioSettings?.RemoveAllFromReplicateList();
                m_dsp?.Dispose();              
            }

            // These references are cleared even when disposing is false. A later read of
            // NoiseCorrectionEngine or DspVec would lazily create a new object.
            _noiseCorrectionEngine = null;
            _channelPowerEngines = null;

            _measurementMethodStrategyServer = null;
            _acpArraySegmentVariables = null;
            m_ioSettings = null;
            m_dsp = null;

            // Base disposal runs before the flag is set, so the flag is true only after the whole
            // disposal has finished.
            base.Dispose(disposing);
            _disposed = true;
        }

        /// <summary>
        /// Each key added here becomes a variable with this default. The property accessors below
        /// cast to the default's type, so changing a default's type breaks the matching getter's
        /// cast.
        /// </summary>
        protected override void ConstructVariables()
        {
            // By adding the variable here, it will automatically
            // be returned in the default Preset primitive.
            // It will also cause the appropriate parameter update if
            // the variable is changed.  Finally, some of the primitive
            // functions can now be "auto-generated."

            // Input variables
            m_Variables.Add("DataAmount", 601);
            m_Variables.Add("SweepTime", 1.0);
            m_Variables.Add("SweepTimeAutoRule", Agilent.SA.MAC.PhysicsEnums.SweepTimeAutoRule.Normal);

            // Input variables for physics settings
            m_Variables.Add("IfDithering", false);
            m_Variables.Add("ImageProtection", false);
            // The default center of 50 MHz and span of 1 MHz, with the 601-point DataAmount above,
            // set the bin width that IAclrCalcEngineUser.CurrentFrequency uses once snapshotted.
            m_Variables.Add("CenterFrequency", 50000000.0);
            m_Variables.Add("Span", 1000000.0);
            m_Variables.Add("LOMode", LOMode.Auto);
            m_Variables.Add("LowBandSwitchBypass", false);
            // NumberOfDetectors reads and writes this key, not the separate "NumDetectors" key
            // below.
            m_Variables.Add("SimultaneousTraces", 1);
            m_Variables.Add("DetectorMode", DetectorMode.RosenFell);
            m_Variables.Add("Detector2Mode", DetectorMode.RosenFell);
            m_Variables.Add("Detector3Mode", DetectorMode.RosenFell);
            m_Variables.Add("IFFFTDetectorMode", DetectorMode.Sample);
            m_Variables.Add("NumDetectors", 1);
            m_Variables.Add("FrontEndGain", 0.0);
            m_Variables.Add("FrontEndGainMode", Agilent.SA.Types.ManualAutoOff.Off);
            m_Variables.Add("MechAttenuation", 10.0);
            m_Variables.Add("MechAttenBypass", false);
            m_Variables.Add("ElecAttBypass", false);
            m_Variables.Add("ElecAttenuation", 0.0);
            m_Variables.Add("SecondInputAttenuation", 20.0);
            m_Variables.Add("RFInputPowerRange", new RFInputPowerRange());
            //@{ Trigger follow

            // PsaTrigger 
            m_Variables.Add("TriggerSource", TriggerSource.Free);
            m_Variables.Add("TriggerLevel", 0.5);
            m_Variables.Add("TriggerSlope", TriggerSlope.Positive);
            m_Variables.Add("TriggerDelayState", false);
            m_Variables.Add("TriggerDelay", 0.0);
            // Used ONLY in zero span mode.  When true, should apply the trigger
            // delay to the synchronization trace
            m_Variables.Add("ZeroSpanTrigDelayCompensation", false);
            m_Variables.Add("TriggerHoldoff", 0.0);
            m_Variables.Add("TriggerHoldoffMode", false);
            m_Variables.Add("AutoTrigger", false);
            m_Variables.Add("AutoTriggerTime", 0.0);

            // PsaFrameTrigger
            m_Variables.Add("FrameTriggerPeriod", 20e-3);
            m_Variables.Add("FrameTriggerSync", PeriodTrigSyncSource.None);
            m_Variables.Add("FrameTrigOffsetOnce", 0.0); //used for frameSyncTrigDelay in Fast mode

            // RFBurstTrigger
            m_Variables.Add("RfBurstTriggerLevelType", Agilent.SA.Types.RfBurstTriggerLevelType.FixedThreshold);
            m_Variables.Add("RfBurstTriggerBandwidth", Agilent.SA.Types.RfBurstTriggerBandwidth.Normal);
            //@} End of trigger follow

            m_Variables.Add("TV Trigger Line", 17);
            m_Variables.Add("TV Trigger Field", Agilent.SA.Types.TVTriggerField.Both);
            m_Variables.Add("TV Trigger Standard", Agilent.SA.Types.TVTriggerStandard.NTSCM);
            m_Variables.Add("VideoBW", 1000000.0);
            m_Variables.Add("VideoBW2", 1000000.0);
            m_Variables.Add("VideoBW3", 1000000.0);
            m_Variables.Add("ResolutionBW", 1000000.0);
            m_Variables.Add("ResolutionBWType", "Gaussian");
            m_Variables.Add("PreAmpMode", PreAmpMode.Off);
            m_Variables.Add("IfHighGain", false);
            m_Variables.Add("IfGainAuto", false);
            m_Variables.Add("IFGainOffset", 0);
            m_Variables.Add("PreSelectorOffset", 0.0);
            m_Variables.Add("UsePreSelector", true);
            m_Variables.Add("DataSourceSimulationType", SimulationType.Noise);
            m_Variables.Add("DataSourceLocation", "");
            
            // It specifies where the data should be collected from, from f/w or not
            m_Variables.Add("DataSourceLocationType", LocationType.Simulation);
            m_Variables.Add("AmplitudeAdjustment", 0.0); // dB
            m_Variables.Add("ResourceLock", Guid.Empty);

            //variables to make amplitude corrections optional (used for IQ measurement)
            m_Variables.Add("ApplyAmplCorrections", false);
            m_Variables.Add("ApplyMPAdapterAmplCorrections", false);

            //variables used for IQ measurement
            //copied from Spectrum.VariableBuilder constructor
            m_Variables.Add("Noise Corrections", false);
            m_Variables.Add("Average State", false);
            m_Variables.Add("Average Counter", 0);
            m_Variables.Add("ReferenceLevel", 0.0);
            m_Variables.Add("ScalePerDiv", 10.0);
            m_Variables.Add("SignalIdActive", false);
            m_Variables.Add("ImageProtect", ImageProtectMode.Off);
            
            // Active trace for Analog Demod
            m_Variables.Add("ActiveTraceType", null); // set null so we start off in a bad state

            // Analog Demod Audio
            m_Variables.Add("Analog Demod Audio Enable", false);
            m_Variables.Add("Analog Demod 3dB RBW", 75000.0);
            m_Variables.Add("Analog Demod Demod Type", DemodType.Fm);
            m_Variables.Add("Analog Demod Continuous Mode", true);
            m_Variables.Add("Analog Demod DeEmphasis Enable", false);
            m_Variables.Add("Analog Demod DeEmphasis", 0.000025);
            
            m_Variables.Add("FftOverlapRatio", 0.75);

            // Variables for Zero Span mode
            m_Variables.Add("ZeroSpanSweepTime", 0.8e-3);
            m_Variables.Add("ZeroSpanStartTime", 0.0); // value from input device or sweep setup

            // synchronization and gate variables
            m_Variables.Add("GateState", false);
            m_Variables.Add("GateMethod", GateMethod.LO);
            m_Variables.Add("GateSource", GateSource.ExtRear);
            m_Variables.Add("GateControl", GateControl.Edge);
            m_Variables.Add("GatePolarity", GatePolarity.Positive);
            m_Variables.Add("GateDelay", 57.7e-6);
            m_Variables.Add("GateDuration", 461.6e-6);
            m_Variables.Add("GateLevel", 1.2); // Volts
            m_Variables.Add("GateHoldoff", 0.15e-3); // Holdoff, sec; used for TriggerHoldoff and TriggerHoldoffMode set to false
            m_Variables.Add("GateHoldoffAuto", true); // Auto Holdoff state; used for TriggerHoldoff and TriggerHoldoffMode set to true
            m_Variables.Add("FrameTrigSyncGlichMaskLo", 0.0); // hold time for FrameTrigSync, for GSM, WCDMA, and 1xEVDO
            m_Variables.Add("GateDelayCompensation", PhysicsGateDelayCompensation.Off);

            // Variables for SaOpenLoop
            m_Variables.Add("ExecutePostProcessOnly", false);

            // IbwSpeed is the default method, and CopyParameters maps it to the IBW strategy type.
            m_Variables.Add("MeasurementMethod", Agilent.SA.MAC.AclrEnum.MeasurementMethod.IbwSpeed);
            // Created once here with AmpcorDefaultNumber, and AmpcorHandlerIQ returns this
            // instance. The AmpcorHandler property further down uses a separate "AmpcorHandler"
            // key that is created on its first read.
            m_Variables.Add("AmpcorHandlerIQ", new AmpcorHandler(AmpcorPhysicsUtil.AmpcorDefaultNumber));
            m_Variables.Add("MPAdapterAmpcorHandlerIQ", new MPAdapterAmpcorHandler(16));
            m_Variables.Add("IsCDMA1xEVDOApplication", false);

            m_Variables.Add("StandardGateSupport", false);
            m_Variables.Add("OffsetGateDelay" , (double)0);
            
            // Starts null and is filled by callers through ChannelParametersTable.
            m_Variables.Add("ChannelParametersTable", null);
            // This key matches NameStrings.PowerRefType, which the PowerRefType property uses.
            m_Variables.Add("PowerReferenceType", AclrPowerRefTypeSelection.CarrierIndex);
            m_Variables.Add("TotalCarrierPower" , (double)0);
            m_Variables.Add("TotalCarrierPSD" , (double)0);

            m_Variables.Add("ReferenceCarrierIndex" , 0);
            m_Variables.Add("ReferenceCarrierPower" , (double)0);
            m_Variables.Add("ReferenceCarrierPsd" , (double)0);
            // The leftmost and rightmost reference indices default to -1, while the main reference
            // index defaults to 0.
            m_Variables.Add("LeftmostReferenceCarrierIndex" , -1);
            m_Variables.Add("LeftmostReferenceCarrierPower" , (double)0);
            m_Variables.Add("LeftmostReferenceCarrierPsd" , (double)0);
            m_Variables.Add("RightmostReferenceCarrierIndex" , -1);
            m_Variables.Add("RightmostReferenceCarrierPower" , (double)0);
            m_Variables.Add("RightmostReferenceCarrierPsd" , (double)0);
            m_Variables.Add("ErrorStatus" , null);
            
            // Built last, after every entry above exists, and handed the same m_Variables
            // collection that the keyed properties of this class use.
            _acpVariables = new AcpVariables(m_Variables);
        }

        /// <summary>
        /// Base abort runs first, then the strategy server is told to abort with this measurement
        /// as the argument. The server must already exist.
        /// </summary>
        protected override void AbortTask()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "AbortTask()", "Aclr");
            base.AbortTask();
            
            MeasurementMethodStrategyServer.Abort(this);
        }

        /// <summary>
        /// The strategy server constructor receives AcpArraySegmentVariables, so the segment store
        /// must be created first. SupportSteppedBucket is copied to the server before the server's
        /// own Initialize runs.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering Initialize()", "Aclr");
            CreateArraySegmentVariables();
            // Registers the base class array manager observer with the segment store, as
            // NoiseCorrectionEngine does for its lazily created engine.
            AcpArraySegmentVariables.AddParentArrayManagerObserver(ArrayManagerObserver); 

            CreateMeasurementMethodStrategyServer();
            MeasurementMethodStrategyServer.SupportSteppedBucket = SupportSteppedBucket;
            MeasurementMethodStrategyServer.Initialize(handler, this);
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Exiting Initialize()", "Aclr");
        }

        /// <summary>
        /// Keeps an existing store, so a store set earlier through the protected setter is not
        /// replaced.
        /// </summary>
        private void CreateArraySegmentVariables()
        {
            if (_acpArraySegmentVariables == null)
            {
                _acpArraySegmentVariables = new AcpArraySegmentVariables();
            }
        }

        // Create engines etc.
        protected virtual void CreateMeasurementMethodStrategyServer()
        {
            // Builds a server only when none was injected through the protected setter. A new
            // server receives this measurement, its thread and both variable stores.
            if (_measurementMethodStrategyServer == null)
            {
                _measurementMethodStrategyServer = new MeasurementMethodStrategyServer(this, AcpThread, AcpVariables, AcpArraySegmentVariables);
            }
        }

        /// <summary>
        /// Copy parameters and set the acp variables; Physics MAC would take this task
        /// </summary>
        protected override void SetupTask()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering SetupTask()", "Aclr");

            // Steps run in a fixed order. IO settings are applied, user settings are snapshotted
            // and the strategy is chosen, and all channel power engines are switched off. Then the
            // strategy's Setup and the calculation engine's Setup run with the new snapshot.
            SpeedMarker.Mark("Enter SetupTask");
            
            // need it to mimic the the behavior of SetSystemParamsforMac_X
            SetPhysicsIOParams();
            // params used by each engine
            CopyParameters();

            // Turn off all engines
            foreach (KeyValuePair<string, IChannelPowerEngine> kvp in ChannelPowerEngines)
            {
                // Every engine is disabled before the strategy's Setup, so each engine starts that
                // Setup switched off.
                kvp.Value.Enabled = false;
            }

            SetupOnMeasurementMethod();

            // Runs after the strategy setup, so it works from the values CopyParameters has just
            // stored.
            AclrEngine.Setup();

            // Don't dirty just from setting up SAInputOutputs
            IoSettings.Dirty = false;

            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Exiting  SetupTask()", "Aclr");
        }

        

        /// <summary>
        /// Passes this measurement to the strategy chosen in CopyParameters. SetupTask calls it
        /// only after that choice.
        /// </summary>
        private void SetupOnMeasurementMethod()
        {
            CurrentMeasurementMethod.Setup(this);
        }
        
        /// <summary>
        /// Uses the setup snapshots m_loMode and m_phaseNoiseOpt, a 0.0 argument, the Normal
        /// acquisition technique and the platform database held in AcpVariables.
        /// </summary>
        public virtual LOMode GetLoMode()
        {
            // Default accesquisition tech
            return Utilities.GetLoMode(m_loMode, m_phaseNoiseOpt, 0.0, Agilent.SA.Types.AcquisitionTech.Normal, PlatformDatabase);
        }

        /// <summary>
        /// Factory for strategies to call. The new engine starts with the measurement's current
        /// enabled state, and a derived class can override it to return a different engine.
        /// </summary>
        public virtual IRbwPowerEngine CreateRbwPowerEngine(string name)
        {
            RbwPowerEngine engine = new RbwPowerEngine(name);
            engine.Enabled = m_Enabled;
            return engine;
        }

        public virtual ISASweepAcqHandler CreateZeroSpanAcqHandler()
        {
            // The capacity argument is 20000 * 2 + 1 = 40001 points in double format. The handler
            // is created against the physics server location held in AcpVariables.
            SASweepAcqHandler zeroSpanCaptureEngine = new SASweepAcqHandler(PhysicsServerLocation, 20000 * 2 + 1, DataFormatSwept.Double, false);
            zeroSpanCaptureEngine.Enabled = m_Enabled;
            return zeroSpanCaptureEngine;
        }

        /// <summary>
        /// A disposed object throws, and a disabled one returns without doing anything.
        /// </summary>
        public override void Execute()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("MacMeasBase");
            }
            if (!m_Enabled)
            {
                return;
            }
            // Post-process-only mode runs the strategy's SyncPostProcess on the caller's thread
            // and then clears the flag. The next enabled Execute therefore goes back to signalling
            // the thread.
            if (ExecutePostProcessOnly)
            {
                DoSyncPostProcess();
                ExecutePostProcessOnly = false;
            }
            else
            {
                // A full measurement is handed to the engine thread through its "Execute" event
                // instead of running here.
                AcpThread.SignalEvent("Execute");
            }
        }

        /// <summary>
        /// Delegates to the current strategy, so a prior setup must have chosen one.
        /// </summary>
        public void DoSyncPostProcess()
        {
            CurrentMeasurementMethod.SyncPostProcess(this);
        }

        protected override void ExecuteTask()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering ExecuteTask", "MacAclr");
            // An aborted run exits before touching the status tables, so the previous run's
            // entries stay in place.
            if (IsAborted)
            {
                return;
            }
            // Clear local status byte.
            LocalStatusBits.Clear();

            // Clear local error status hashtable.
            LocalErrorStatus.Clear();

            // The tables are cleared first, so CopyResults later publishes only the errors
            // recorded during this run.
            ExecuteOnMeasurementMethod();

            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Exiting ExecuteTask", "MacAclr");
        }

        private void ExecuteOnMeasurementMethod()
        {
            CurrentMeasurementMethod.Execute();
        }

        /// <summary>
        /// Updates the spectrum trace and valid point count from the noise correction engine, then
        /// raises NewNoiseData unless aborted. This variant takes the count from
        /// NumberOfValidPoints.
        /// </summary>
        public void OnNoiseCorrectionNewDataReady(object sender, EventArgs e)
        {
            //SpectrumTrace needs to pick up lastest data that has changed.
            AcpVariables.SpectrumTrace = NoiseCorrectionEngine.SweptData;
            AcpVariables.NumberOfValidPoints = NoiseCorrectionEngine.NumberOfValidPoints;

            // Send it to the output
            if (!IsAborted)
            {
                EventHelper.SafeInvokeEvent(NewNoiseData, this, EventArgs.Empty);
            }
        }

        // For the IQ measurement, FftSpectrumTrace needs to be updated prior to NoiseCorrectedTrace.
        // There is currently no good mechanism to control the order of NewDataReady() callback to spectrum 
        // and NoiseCorrection engines, so a separate NoiseCorrectionCompleted() function is added for IQ.
        public void OnNoiseCorrectionDataCompleted(object sender, EventArgs e)
        {
            //SpectrumTrace needs to pick up lastest data that has changed.
            AcpVariables.SpectrumTrace = NoiseCorrectionEngine.SweptData;
            // Uses the engine's full DataAmount as the valid point count, instead of its
            // NumberOfValidPoints as the other callback does.
            AcpVariables.NumberOfValidPoints = NoiseCorrectionEngine.DataAmount;

            // Send it to the output
            if (!IsAborted)
            {
                EventHelper.SafeInvokeEvent(NewNoiseData, this, EventArgs.Empty);
            }
        }

        // Called by the Rrc Engines when finished
        public void OnRrcFilterEngineDone(object source, EventArgs args)
        {

            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnRrcFilterEngineDone", "MacAclr");
        }

        // Called by the ChannelPower Engines when finished
        public void OnChannelPowerEngineDone(object source, EventArgs args)
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnChannelPowerEngineDone", "MacAclr");
        }
        /// <summary>
        /// Acp (Aclr) engine done.
        /// </summary>
        public void OnAclrEngineDone(object source, EventArgs args)
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnAclrEngineDone", "MacAclr");
        }

        /// <summary>
        /// Snapshots live settings into the Stored* fields so the calculation engine reads stable
        /// values through IAclrCalcEngineUser. It then converts and copies the channel table and
        /// selects the measurement strategy. Handlers are attached only when a strategy is first
        /// chosen or its type changes.
        /// </summary>
        private void CopyParameters()
        {
            AcpVariables.StoredCenterFrequency = CenterFrequency;
            AcpVariables.StoredResolutionBandwidthForIbwSpeed = ResolutionBw_IbwSpeed;
            AcpVariables.StoredResolutionBandwidthType = ResolutionBwType;
            AcpVariables.StoredVideoBandwidthForIbwSpeed = VideoBw_IbwSpeed;
            AcpVariables.StoredSpan = Span;
            AcpVariables.StoredDataAmount = DataAmount;
            
            // Freezes the reference mode and the manual power and PSD.
            // IAclrCalcEngineUser.ReferenceAutoMode, PowerReference and PsdReference return these
            // stored copies.
            AcpVariables.StoredReferenceAutoMode = AcpVariables.ReferenceAutoMode;
            AcpVariables.StoredPowerReference = AcpVariables.PowerReference;
            AcpVariables.StoredPsdReference = AcpVariables.PsdReference;

            m_phaseNoiseOpt = PhaseNoiseOpt;
            m_loMode = LOMode;

            // Copies three entries by index, so AverageType, TraceUpdateOn and both stored arrays
            // need at least three elements or this throws.
            for (int i = 0; i < TRACE_NUM; i++)
            {
                AcpVariables.StoredAverageType[i] = AcpVariables.AverageType[i];
                AcpVariables.StoredTraceUpdateOn[i] = AcpVariables.TraceUpdateOn[i];
            }

            AcpVariables.StoredNoiseCorrectionState = AcpVariables.NoiseCorrection;

            // Prefer to convert the user parameter r  group the represent refType, power and PSD at the top level 
            // of the measurement method; so the measurement class / user interace wouldn't have to talk to each measurement method 
            // and the measurement classes would only need to talk to command interface instead of view.
            // So the last step to finally complete acp parameters grouping
            if (AcpParametersInLegacyMode)
            {
                // A fresh converter is used on each setup. It is given the live table, the
                // reference type and the manual power and PSD, and its Execute runs before the
                // table is copied below.
                AcpChannelParametersConverter channelParametersConverter = new AcpChannelParametersConverter();
                channelParametersConverter.ChannelParametersTable = ChannelParametersTable;
                channelParametersConverter.PowerRefType = PowerRefType;
                channelParametersConverter.ManualPowerReference = AcpVariables.PowerReference;
                channelParametersConverter.ManualPsdReference = AcpVariables.PsdReference;
                
                // Allow use basic Carrier/Reference to do ACP calculation
                channelParametersConverter.UseCarrierAsReference = true;
                
                channelParametersConverter.Execute();
            }

            // Store a copy, so that later changes to the original don't impact the CalcEngine's calculation
            ArrayList channelParameterTable = ChannelParametersTable;
            // The target is the server's ChannelParametersTableCopy, the same Hashtable that
            // IAclrCalcEngineUser.ChannelParametersTable hands to the calculation engine.
            Hashtable channelParametersTableCopy = MeasurementMethodStrategyServer.ChannelParametersTableCopy;
            AcpVariablesUtil.StoreParametersTable(channelParameterTable, channelParametersTableCopy);
                      
            //pass the acp defined paramters to measurement variables
            bool isSetupForNewMeasurementMethod = false;

            //default: not use acp path
            UseAcpPath = (MeasurementMethod == AclrEnum.MeasurementMethod.IbwRange);
                       
            // Except IQ, AclrCalcEngine is used for all meausrement methods 
            MeasurementMethodStrategy.MeasurementMethodType newMeasurementMethodType;
            // For example, FAST gives the IBW type with UseAcpPath false, while IbwRange gives the
            // IBW type with UseAcpPath true.
            switch (MeasurementMethod)
            {
                case AclrEnum.MeasurementMethod.FASTPOWER:
                    newMeasurementMethodType = MeasurementMethodStrategy.MeasurementMethodType.FASTPOWER;
                    break;
                case AclrEnum.MeasurementMethod.IbwSpeed:
                case AclrEnum.MeasurementMethod.IbwRange:
                case AclrEnum.MeasurementMethod.FAST:
                    newMeasurementMethodType = MeasurementMethodStrategy.MeasurementMethodType.IBW;
                    break;
                case AclrEnum.MeasurementMethod.RBW:
                    newMeasurementMethodType = MeasurementMethodStrategy.MeasurementMethodType.RBW;
                    break;
                case AclrEnum.MeasurementMethod.IQ:
                    newMeasurementMethodType = MeasurementMethodStrategy.MeasurementMethodType.IQ;
                    break;
                default:
                    // An unmapped method stops setup here, after the snapshots and table copy
                    // above have already been made.
                    throw new ArgumentOutOfRangeException();
            }

            // On the first setup nothing is subscribed yet, so only a subscribe is needed.
            if (CurrentMeasurementMethod == null)
            {
                // Initial setup...
                isSetupForNewMeasurementMethod = true;
            }
            else
            {
                // When the type is unchanged, the handlers stay attached and nothing is subscribed
                // again. This keeps each strategy subscribed only once.
                if (CurrentMeasurementMethodType != newMeasurementMethodType)
                {
                    // new algorithm--stop listening!
                    UnSubscribeEventHandlers();
                    // start listening next time...
                    isSetupForNewMeasurementMethod = true;
                }
            }
            // Assigned in every case, which fetches the strategy object from the server again even
            // when the type is unchanged.
            CurrentMeasurementMethodType = newMeasurementMethodType;

            // Mods specific to new algorithm...
            if (isSetupForNewMeasurementMethod)
            {
                // Subscribes with the new current type. Calling this before the assignment above
                // would attach the old strategy's handlers instead.
                SubscribeEventHandlers();
            }
        }

        /// <summary>
        /// Publishes a finished run. Averaged traces and the point count go to AcpVariables, and
        /// scalar and table results go through ValueConverter into m_Variables. Reference
        /// collectors then see the converted table, and the run's local errors replace ErrorStatus.
        /// </summary>
        internal void CopyResults()
        {
            // SpectrumTrace comes from ActualAveragedTrace, while SpectrumTrace2 and
            // SpectrumTrace3 come from entries 1 and 2 of AveragedTraces.
            AcpVariables.SpectrumTrace = AcpArraySegmentVariables.ActualAveragedTrace.InnerObject;
            AcpVariables.SpectrumTrace2 = AcpArraySegmentVariables.AveragedTraces[1].InnerObject;
            AcpVariables.SpectrumTrace3 = AcpArraySegmentVariables.AveragedTraces[2].InnerObject;

            // The published point count is the stored one, the same value
            // IAclrCalcEngineUser.NumValidPoints gives the calculation engine.
            AcpVariables.NumberOfValidPoints = AcpVariables.StoredNumberOfValidPoints;

            // Convert values in AclrEngine to invalidValue if it's not a valid value.
            // The design purpose is to let AclrEngine calculation complete normally even there's invalid value,
            // and then we have one extra step at the calling level to return invalid value to MAC variables.
             ValueConverter.InvalidValue = (InvalidValueTypeSelection == InvalidValueType.Negative999) ? -999.0 : double.NaN;
            m_Variables[NameStrings.TotalCarrierPower].Value = ValueConverter.ConvertToInvalidValueIfRequired(AclrEngine.TotalCarrierPower);
            m_Variables[NameStrings.TotalCarrierPSD].Value = ValueConverter.ConvertToInvalidValueIfRequired(AclrEngine.TotalCarrierPSD);
            
            // The three reference indices and the main reference power and PSD are published as
            // they are. Only the leftmost and rightmost power and PSD go through the converter.
            m_Variables[NameStrings.ReferenceCarrierIndex].Value = AclrEngineSetupAssistant.ReferenceCarrierIndex;
            m_Variables[NameStrings.ReferenceCarrierPower].Value = AclrEngineSetupAssistant.ReferenceCarrierPower;
            m_Variables[NameStrings.ReferenceCarrierPsd].Value = AclrEngineSetupAssistant.ReferenceCarrierPsd;
            m_Variables[NameStrings.LeftmostReferenceCarrierIndex].Value = AclrEngineSetupAssistant.LeftmostReferenceCarrierIndex;
            m_Variables[NameStrings.LeftmostReferenceCarrierPower].Value = ValueConverter.ConvertToInvalidValueIfRequired(AclrEngineSetupAssistant.LeftmostReferenceCarrierPower);
            m_Variables[NameStrings.LeftmostReferenceCarrierPsd].Value = ValueConverter.ConvertToInvalidValueIfRequired(AclrEngineSetupAssistant.LeftmostReferenceCarrierPsd);
            m_Variables[NameStrings.RightmostReferenceCarrierIndex].Value = AclrEngineSetupAssistant.RightmostReferenceCarrierIndex;
            m_Variables[NameStrings.RightmostReferenceCarrierPower].Value = ValueConverter.ConvertToInvalidValueIfRequired(AclrEngineSetupAssistant.RightmostReferenceCarrierPower);
            m_Variables[NameStrings.RightmostReferenceCarrierPsd].Value = ValueConverter.ConvertToInvalidValueIfRequired(AclrEngineSetupAssistant.RightmostReferenceCarrierPsd);

            // When the engine has no table, the previously published table is left in place.
            if (AclrEngine.ChannelResultsTable != null)
            {
                // Convert every value that reply on InvalidValueTypeSelection
                ArrayList table = new ArrayList();
                ValueConverter converter = this.ValueConverter;
                // Each result is rebuilt rather than edited, so the engine's own table keeps its
                // raw values. Only the four power and PSD values pass through the converter, and
                // every other field is assigned as it is.
                foreach (AcpChannelResults result in AclrEngine.ChannelResultsTable)
                {
                    AcpChannelResults r = new AcpChannelResults();
                    r.Name = (string) result.Name.Clone();
                    r.Enabled = result.Enabled;
                    r.IsCarrier = result.IsCarrier;
                    r.CarrierIndex = result.CarrierIndex;
                    r.IsReference = result.IsReference;
                    r.IsCarrierPowerPresent = result.IsCarrierPowerPresent;
                    r.ContributeToCarrierTotalPower = result.ContributeToCarrierTotalPower;

                    r.IsLeftmostCarrier = result.IsLeftmostCarrier;
                    r.IsRightmostCarrier = result.IsRightmostCarrier;
                    r.IsLeftSideOffset = result.IsLeftSideOffset;
                    r.IsRightSideOffset = result.IsRightSideOffset;
                    r.IntegBw = result.IntegBw;

                    // For example, with Negative999 selected, a value the converter treats as
                    // invalid is published as -999.0, while a valid value keeps its own number.
                    r.AbsolutePower = converter.ConvertToInvalidValueIfRequired(result.AbsolutePower);
                    r.RelativePower = converter.ConvertToInvalidValueIfRequired(result.RelativePower);
                    r.AbsolutePsd = converter.ConvertToInvalidValueIfRequired(result.AbsolutePsd);
                    r.RelativePsd = converter.ConvertToInvalidValueIfRequired(result.RelativePsd);
                    r.ReferenceType = result.ReferenceType;
                    r.ReferenceBlockIndices = result.ReferenceBlockIndices;
                    r.ReferenceCarrierIndices = result.ReferenceCarrierIndices;
                    r.BlockInformationsTable = result.BlockInformationsTable;
                    r.ReferenceManualPowerInDbm = result.ReferenceManualPowerInDbm;
                    r.ReferenceManualPsdInDbmPerHz = result.ReferenceManualPsdInDbmPerHz;
                    r.ReferencePowerInDbm = result.ReferencePowerInDbm;
                    r.ReferencePsdInDbmPerHz = result.ReferencePsdInDbmPerHz;
                    
                    table.Add(r);
                }
                AcpVariables.ChannelResultsTable = table;
            }

            // Every registered collector receives the published, converted table, so collectors
            // also see the invalid-value substitution.
            foreach (IReferenceCollector refcollector in ReferenceCollectors.Values)
            {
                refcollector.Execute(AcpVariables.ChannelResultsTable.Cast<AcpChannelResults>());
            }

            // Replace with LocalErrorStatus content
            var errorStatus = m_Variables[NameStrings.ErrorStatus].Value as Hashtable;
            // The existing Hashtable is reused and emptied rather than replaced, so any holder of
            // the ErrorStatus object sees this run's entries. A new table is created only while
            // the variable is still null.
            if (errorStatus == null)
            {
                errorStatus = new Hashtable();
            }
            errorStatus.Clear();
            // For example, a LocalErrorStatus with two keys and an old ErrorStatus with five keys
            // leaves ErrorStatus holding just those two keys.
            foreach (DictionaryEntry pair in LocalErrorStatus)
            {
                errorStatus[pair.Key] = pair.Value;
            }
            // Written back even when the same instance was reused, which also stores the newly
            // created table on the first run.
            m_Variables[NameStrings.ErrorStatus].Value = errorStatus;
        }

        /// <summary>
        /// Held by the strategy server. SetPhysicsIOParams reads the same setting to decide whether
        /// system values are copied.
        /// </summary>
        public CopyFromSystemOnSetupType CopyFromSystemOnSetup
        {
            get
            {
                return MeasurementMethodStrategyServer.CopyFromSystemOnSetup;
            }
            set
            {
                MeasurementMethodStrategyServer.CopyFromSystemOnSetup = value;
            }
        }
 
        #region IAclrCalcEngineUser Members
        /// <summary>
        /// These IAclrCalcEngineUser members feed the calculation engine. The setting values among
        /// them return the Stored* snapshots from CopyParameters, not the live properties.
        /// </summary>
        Dictionary<string, IChannelPowerEngine> IAclrCalcEngineUser.ChannelPowerEngines
        {
            get { return ChannelPowerEngines; }
        }

        /// <summary>
        /// Completion is read from the engine's own IsDone flag.
        /// </summary>
        bool IAclrCalcEngineUser.IsDone(IChannelPowerEngine channelPowerEngine)
        {
            return channelPowerEngine.IsDone;
        }

        Hashtable IAclrCalcEngineUser.ChannelParametersTable
        {
            get { return MeasurementMethodStrategyServer.ChannelParametersTableCopy; }
        }

        Hashtable IAclrCalcEngineUser.RrcFilterEngines
        {
            get { return m_RrcFilterEngines; }
        }

        double IAclrCalcEngineUser.CenterFrequency
        {
            get { return AcpVariables.StoredCenterFrequency; }
        }

        /// <summary>
        /// Returns the frequency reached after the stored number of valid points, using a bin width
        /// of span divided by data amount and a start of center minus half the span. For example,
        /// with center 50 MHz, span 1 MHz, 601 points and 300 valid points: 300 × 1663.89 Hz + 49.5
        /// MHz ≈ 49.999 MHz, while 601 valid points give 50.5 MHz.
        /// </summary>
        double IAclrCalcEngineUser.CurrentFrequency
        {
            get
            {
                return AcpVariables.StoredNumberOfValidPoints *
                    (AcpVariables.StoredSpan / AcpVariables.StoredDataAmount) +
                    (AcpVariables.StoredCenterFrequency - AcpVariables.StoredSpan / 2.0);
            }
        }

        /// <summary>
        /// Gives the engine the averaged trace wrapper itself, the same source CopyResults uses for
        /// SpectrumTrace.
        /// </summary>
        IArraySegmentExWrapper<float> IAclrCalcEngineUser.AcquisitionTrace
        {
            get
            {
                return AcpArraySegmentVariables.ActualAveragedTrace;
            }
        }

        /// <summary>
        /// Returns AcpVariables.ChannelPower directly, not a stored snapshot.
        /// </summary>
        double[] IAclrCalcEngineUser.FastPowerMeasurements
        {
            get
            {
                return AcpVariables.ChannelPower;
            }
        }

        int IAclrCalcEngineUser.NumValidPoints
        {
            get { return AcpVariables.StoredNumberOfValidPoints; }
        }
        
        bool IAclrCalcEngineUser.ReferenceAutoMode
        {
            get { return AcpVariables.StoredReferenceAutoMode; }
        }

        double IAclrCalcEngineUser.PowerReference
        {
            get { return AcpVariables.StoredPowerReference; }
        }

        double IAclrCalcEngineUser.PsdReference
        {
            get { return AcpVariables.StoredPsdReference; }
        }
        #endregion

        /// <summary>
        /// Created on first read with the array manager observer attached. An injected engine does
        /// not get the observer from this getter.
        /// </summary>
        public INoiseCorrectionEngine NoiseCorrectionEngine
        {
            get
            {
                if (_noiseCorrectionEngine == null)
                {
                    _noiseCorrectionEngine = new NoiseCorrectionEngine();
                    _noiseCorrectionEngine.AddParentArrayManagerObserver(ArrayManagerObserver);
                }
                return _noiseCorrectionEngine;
            }
            
            // DI
            protected set
            {
               // Injection rejects null and any second assignment, including one after the getter
               // has already created a default engine.
               if (value == null)
               {
                   throw new ArgumentNullException();
               }
               if (_noiseCorrectionEngine != null)
               {
                   throw new InvalidOperationException("NoiseCorrectionEngine is already created or injected.");
               }
               _noiseCorrectionEngine = value;
            }
        }

        

        /// <summary>
        /// DSP vector wrapper, created on first use
        /// </summary>
        public IDspVectorWrapper DspVec
        {
            get
            {
                // The default wraps a float DSP vector. Once it exists, the setter below can no
                // longer inject one.
                return m_dsp ?? (m_dsp = new DspVectorWrapper(new Agilent.SA.BackusDsp.DspVector(typeof(float))));
            }

            
            set
            {
                // Can only set this once, and only when it is NOT created.
                if (m_dsp == null)
                {
                    m_dsp = value;
                }
                else
                {
                    throw new InvalidOperationException("This object is already created or injected.");
                }
            }
        }

        // To encapculate measurement method specific calculation logic into these measurement method classes for IQIBW
        public IAclrCalcEngine AclrEngine
        {
            // Reading this before injection creates the default engine and locks out injection.
            // AclrEngineSetupAssistant also reads it when it creates itself.
            get
            {
                return _aclrEngine ?? (_aclrEngine = new AclrCalcEngine("Aclr"));
            }

            // Usually it's injected by concrete class.
            set
            {
                // Rejects null and any engine after the first, whether that first one was injected
                // or created lazily.
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                if (_aclrEngine != null)
                {
                    throw new InvalidOperationException("AclrEngine  already injected or created.");
                }
                _aclrEngine = value;
            }
        }

        public IAclrCalcSetupAssistant AclrEngineSetupAssistant
        {
            get { 
                // Creation assigns through the property setter, so the same null and once-only
                // checks apply. The assistant is built with this measurement and AclrEngine, which
                // is created on the spot if it does not exist yet.
                return _aclrEngineSetupAssistant ?? (AclrEngineSetupAssistant = new AclrCalcSetupAssistant(this, AclrEngine));
            }

            protected set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                if (_aclrEngineSetupAssistant != null)
                {
                    throw new InvalidOperationException("AclrEngineSetupAssistant is injected or created already.");
                }
                _aclrEngineSetupAssistant = value;
            }
        }

        /// <summary>
        /// From here on, each property maps one variable key and casts to the type of its
        /// ConstructVariables default. Where a property name differs from its key, this is noted.
        /// </summary>
        public double ZeroSpanSweepTime
        {
            get
            {
                return (double)m_Variables["ZeroSpanSweepTime"].Value;
            }
            set
            {
                m_Variables["ZeroSpanSweepTime"].Value = value;
            }
        }

        public double ZeroSpanStartTime
        {
            get
            {
                return (double)m_Variables["ZeroSpanStartTime"].Value;
            }
            set
            {
                m_Variables["ZeroSpanStartTime"].Value = value;
            }
        }

        /// <summary>
        /// Gets the gate source control
        /// </summary>
        public GateControl GateControl
        {
            get
            {
                return (GateControl)m_Variables["GateControl"].Value;
            }
            set
            {
                m_Variables["GateControl"].Value = value;
            }
        }

        /// <summary>
        /// Gets the gate source polarity
        /// </summary>
        public GatePolarity GatePolarity
        {
            get
            {
                return (GatePolarity)m_Variables["GatePolarity"].Value;
            }
            set
            {
                m_Variables["GatePolarity"].Value = value;
            }
        }

        /// <summary>
        /// Gets the gate Delay
        /// </summary>
        public double GateDelay
        {
            get
            {
                return (double)m_Variables["GateDelay"].Value;
            }
            set
            {
                m_Variables["GateDelay"].Value = value;
            }
        }

        /// <summary>
        /// Gets the gate Length
        /// </summary>
        public double GateLength
        {
            // Stored under the "GateDuration" key.
            get
            {
                return (double)m_Variables["GateDuration"].Value;
            }
            set
            {
                m_Variables["GateDuration"].Value = value;
            }
        }

        /// <summary>
        /// Gets the gate Level
        /// </summary>
        public double GateLevel
        {
            get
            {
                return (double)m_Variables["GateLevel"].Value;
            }
            set
            {
                m_Variables["GateLevel"].Value = value;
            }
        }

        /// <summary>
        /// Gets the gate Holdoff
        /// </summary>
        public double GateHoldoff
        {
            get
            {
                return (double)m_Variables["GateHoldoff"].Value;
            }
            set
            {
                m_Variables["GateHoldoff"].Value = value;
            }
        }

        /// <summary>
        /// Gets the gate Holdoff Auto
        /// </summary>
        public bool GateHoldoffAuto
        {
            get
            {
                return (bool)m_Variables["GateHoldoffAuto"].Value;
            }
            set
            {
                m_Variables["GateHoldoffAuto"].Value = value;
            }
        }

        /// <summary>
        /// Gets the frame trigger sync holdoff
        /// </summary>
        public double FrameTrigSyncHoldoff
        {
            // Stored under the "FrameTrigSyncGlichMaskLo" key.
            get
            {
                return (double)m_Variables["FrameTrigSyncGlichMaskLo"].Value;            
            }
            set
            {
                m_Variables["FrameTrigSyncGlichMaskLo"].Value = value;
            }
        }

        /// <summary>
        /// Gets the gate delay compensation
        /// </summary>
        public PhysicsGateDelayCompensation GateDelayCompensation
        {
            get
            {
                return (PhysicsGateDelayCompensation)m_Variables["GateDelayCompensation"].Value;
            }
            set
            {
                m_Variables["GateDelayCompensation"].Value = value;
            }
        }

        /// <summary>
        /// Gets whether a sync trace is needed
        /// </summary>
        public bool NeedSyncTrace
        {
            get
            {
                // True only with a Period gate source synced to RFBurst and either gating on or a
                // zero span trace wanted. For example, GateState false, NeedZeroSpanTrace true,
                // Period and RFBurst give true, while the same with ExtRear gives false.
                // NeedZeroSpanTrace is read only when GateState is false.
                return ((GateState || NeedZeroSpanTrace) &&
                        GateSource == GateSource.Period &&
                        FrameTriggerSyncSource == PeriodTrigSyncSource.RFBurst);
            }
        }

        /// <summary>
        /// Gets whether a zero span trace is needed
        /// </summary>
        public bool NeedZeroSpanTrace
        {
            get
            {
                return (bool)m_Variables["NeedZeroSpanTrace"].Value;
            }
            set
            {
                m_Variables["NeedZeroSpanTrace"].Value = value;
            }
        }

        /// <summary>
        /// Gets the gate state
        /// </summary>
        public bool GateState
        {
            get
            {
                return (bool)m_Variables["GateState"].Value;
            }
            set
            {
                m_Variables["GateState"].Value = value;
            }
        }

        /// <summary>
        /// Gets the gate method
        /// </summary>
        public GateMethod GateMethod
        {
            get
            {
                return (GateMethod)m_Variables["GateMethod"].Value;
            }
            set
            {
                m_Variables["GateMethod"].Value = value;
            }
        }

        /// <summary>
        /// Gets the gate source
        /// </summary>
        public GateSource GateSource
        {
            get
            {
                return (GateSource)m_Variables["GateSource"].Value;
            }
            set
            {
                m_Variables["GateSource"].Value = value;
            }
        }

        /// <summary>
        /// Gets the data amount to be collected from the pipeline
        /// </summary>
        public int DataAmount
        {
            // CopyParameters snapshots this as StoredDataAmount, which sets the minimum RawData
            // length and the bin width in CurrentFrequency.
            get
            {
                return (int)m_Variables["DataAmount"].Value;
            }
            set
            {
                m_Variables["DataAmount"].Value = value;
            }
        }

        /// <summary>
        /// Gets the sweep time
        /// </summary>
        public double SweepTime
        {
            get
            {
                return (double)m_Variables["SweepTime"].Value;
            }
            set
            {
                m_Variables["SweepTime"].Value = value;
            }
        }

        public double CenterFrequency
        {
            get
            {
                return (double)m_Variables["CenterFrequency"].Value;
            }
            set
            {
                m_Variables["CenterFrequency"].Value = value;
            }
        }

        public double Span
        {
            get
            {
                return (double)m_Variables["Span"].Value;
            }
            set
            {
                m_Variables["Span"].Value = value;
            }
        }

        public LOMode LOMode
        {
            get 
            { 
                return (LOMode)m_Variables["LOMode"].Value; 
            }
            set 
            { 
                m_Variables["LOMode"].Value = value; 
            }
        }

        public bool LowBandSwitchBypass
        {
            get
            {
                return (bool)m_Variables["LowBandSwitchBypass"].Value; 
            }
            set 
            { 
                m_Variables["LowBandSwitchBypass"].Value = value; 
            }
        }

        /// <summary>
        /// Gets the number of detectors
        /// </summary>
        public int NumberOfDetectors
        {
            // Stored under "SimultaneousTraces", not under the separate "NumDetectors" key.
            get
            {
                return (int)m_Variables["SimultaneousTraces"].Value;
            }
            set
            {
                m_Variables["SimultaneousTraces"].Value = value;
            }
        }

        /// <summary>
        /// Gets the detector mode
        /// </summary>
        public DetectorMode DetectorMode
        {
            get
            {
                return (DetectorMode)m_Variables["DetectorMode"].Value;
            }
            set
            {
                m_Variables["DetectorMode"].Value = value;
            }
        }

        /// <summary>
        /// Gets the second detector mode
        /// </summary>
        public DetectorMode Detector2Mode
        {
            get
            {
                return (DetectorMode)m_Variables["Detector2Mode"].Value;
            }
            set
            {
                m_Variables["Detector2Mode"].Value = value;
            }
        }

        /// <summary>
        /// Gets the third detector mode
        /// </summary>
        public DetectorMode Detector3Mode
        {
            get
            {
                return (DetectorMode)m_Variables["Detector3Mode"].Value;
            }
            set
            {
                m_Variables["Detector3Mode"].Value = value;
            }
        }

        /// <summary>
        /// Gets the IF FFT detector mode
        /// </summary>
        public DetectorMode IFFFTDetectorMode
        {
            get
            {
                return (DetectorMode)m_Variables["IFFFTDetectorMode"].Value;
            }
            set
            {
                m_Variables["IFFFTDetectorMode"].Value = value;
            }
        }

        /// <summary>
        /// FeGain and FeGainMode use the "FrontEndGain" and "FrontEndGainMode" keys.
        /// </summary>
        public double FeGain
        {
            get 
            { 
                return (double)m_Variables["FrontEndGain"].Value; 
            }
            set 
            { 
                m_Variables["FrontEndGain"].Value = value; 
            }
        }

        public ManualAutoOff FeGainMode
        {
            get 
            { 
                return (ManualAutoOff)m_Variables["FrontEndGainMode"].Value; 
            }
            set 
            { 
                m_Variables["FrontEndGainMode"].Value = value; 
            }
        }
        public double MechanicalAttenuation
        {
            get 
            { 
                return (double)m_Variables["MechAttenuation"].Value; 
            }
            set 
            { 
                m_Variables["MechAttenuation"].Value = value; 
            }
        }
        public bool MechanicalAttenuationBypass
        {
            get 
            { 
                return (bool)m_Variables["MechAttenBypass"].Value; 
            }
            set 
            { 
                m_Variables["MechAttenBypass"].Value = value; 
            }
        }
        public double ElectricalAttenuation
        {
            get 
            { 
                return (double)m_Variables["ElecAttenuation"].Value; 
            }
            set 
            { 
                m_Variables["ElecAttenuation"].Value = value; 
            }
        }
        public bool ElectricalAttenuationBypass
        {
            get 
            { 
                return (bool)m_Variables["ElecAttBypass"].Value; 
            }
            set 
            { 
                m_Variables["ElecAttBypass"].Value = value; 
            }
        }
        public double SecondInputAttenuation
        {
            get
            { 
                return (double)m_Variables["SecondInputAttenuation"].Value; 
            }
            set 
            { 
                m_Variables["SecondInputAttenuation"].Value = value; 
            }
        }
        public IRFInputPowerRange RFInputPowerRange
        {
            get
            { 
                // Unlike the neighbouring getters, this reads through SafeGetValue instead of
                // casting the stored value directly.
                return m_Variables.SafeGetValue<IRFInputPowerRange>("RFInputPowerRange"); 
            }
            set 
            { 
                m_Variables["RFInputPowerRange"].Value = value; 
            }
        }

        public double TriggerLevel
        {
            get 
            { 
                return (double)m_Variables["TriggerLevel"].Value; 
            }
            set 
            { 
                m_Variables["TriggerLevel"].Value = value; 
            }
        }
        public TriggerSlope TriggerSlope
        {
            get 
            { 
                return (TriggerSlope)m_Variables["TriggerSlope"].Value; 
            }
            set 
            { 
                m_Variables["TriggerSlope"].Value = value; 
            }
        }
        public bool TriggerDelayState
        {
            get 
            { 
                return (bool)m_Variables["TriggerDelayState"].Value; 
            }
            set 
            { 
                m_Variables["TriggerDelayState"].Value = value; 
            }
        }
        public double TriggerDelay
        {
            get 
            { 
                return (double)m_Variables["TriggerDelay"].Value; 
            }
            set 
            { 
                m_Variables["TriggerDelay"].Value = value; 
            }
        }
        public double TriggerHoldoff
        {
            get 
            { 
                return (double)m_Variables["TriggerHoldoff"].Value; 
            }
            set 
            { 
                m_Variables["TriggerHoldoff"].Value = value; 
            }
        }
        public bool TriggerHoldoffMode
        {
            get 
            { 
                return (bool)m_Variables["TriggerHoldoffMode"].Value; 
            }
            set 
            { 
                m_Variables["TriggerHoldoffMode"].Value = value; 
            }
        }
        /// <summary>
        /// TriggerAutoState and TriggerAutoTime use the "AutoTrigger" and "AutoTriggerTime" keys.
        /// </summary>
        public bool TriggerAutoState
        {
            get 
            { 
                return (bool)m_Variables["AutoTrigger"].Value; 
            }
            set 
            { 
                m_Variables["AutoTrigger"].Value = value; 
            }
        }
        public double TriggerAutoTime
        {
            get 
            { 
                return (double)m_Variables["AutoTriggerTime"].Value; 
            }
            set 
            { 
                m_Variables["AutoTriggerTime"].Value = value; 
            }
        }
        public bool ZeroSpanTrigDelayCompensation
        {
            get 
            { 
                return (bool)m_Variables["ZeroSpanTrigDelayCompensation"].Value; 
            }
            set 
            { 
                m_Variables["ZeroSpanTrigDelayCompensation"].Value = value; 
            }
        }
        public double FrameTriggerPeriod
        {
            get 
            { 
                return (double)m_Variables["FrameTriggerPeriod"].Value; 
            }
            set 
            { 
                m_Variables["FrameTriggerPeriod"].Value = value; 
            }
        }
        /// <summary>
        /// Stored under "FrameTriggerSync". NeedSyncTrace compares it with RFBurst.
        /// </summary>
        public PeriodTrigSyncSource FrameTriggerSyncSource
        {
            get 
            { 
                return (PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value; 
            }
            set 
            { 
                m_Variables["FrameTriggerSync"].Value = value; 
            }
        }
        public double FrameTriggerOffsetOnce
        {
            get 
            { 
                return (double)m_Variables["FrameTrigOffsetOnce"].Value; 
            }
            set 
            { 
                m_Variables["FrameTrigOffsetOnce"].Value = value; 
            }
        }
        public RfBurstTriggerLevelType RFBurstTriggerLevelType
        {
            get 
            { 
                return (RfBurstTriggerLevelType)m_Variables["RfBurstTriggerLevelType"].Value; 
            }
            set 
            { 
                m_Variables["RfBurstTriggerLevelType"].Value = value; 
            }
        }
        public RfBurstTriggerBandwidth RFBurstTriggerBandwidth
        {
            get 
            { 
                return (RfBurstTriggerBandwidth)m_Variables["RfBurstTriggerBandwidth"].Value; 
            }

            set 
            { 
                m_Variables["RfBurstTriggerBandwidth"].Value = value; 
            }
        }
        /// <summary>
        /// The three TV trigger keys contain spaces and must be matched exactly.
        /// </summary>
        public int TvTriggerLine
        {
            get 
            { 
                return (int)m_Variables["TV Trigger Line"].Value; 
            }
            set 
            { 
                m_Variables["TV Trigger Line"].Value = value; 
            }
        }
        public TVTriggerField TvTriggerField
        {
            get 
            { 
                return (TVTriggerField)m_Variables["TV Trigger Field"].Value; 
            }
            set 
            { 
                m_Variables["TV Trigger Field"].Value = value; 
            }
        }
        public TVTriggerStandard TvTriggerStandard
        {
            get
            { 
                return (TVTriggerStandard)m_Variables["TV Trigger Standard"].Value; 
            }
            set 
            { 
                m_Variables["TV Trigger Standard"].Value = value; 
            }
        }
        public double VideoBW
        {
            get 
            { 
                return (double) m_Variables["VideoBW"].Value; 
            }
            
            set 
            { 
                m_Variables["VideoBW"].Value = value; 
            }
        }
        
        public double VideoBW2
        {
            get 
            { 
                return (double)m_Variables["VideoBW2"].Value; 
            }

            set 
            { 
                m_Variables["VideoBW2"].Value = value; 
            }
        }

        public double VideoBW3
        {
            get 
            { 
                return (double) m_Variables["VideoBW3"].Value; 
            }

            set 
            { 
                m_Variables["VideoBW3"].Value = value; 
            }
        }

        public double ResolutionBW
        {
            get 
            { 
                return (double)m_Variables["ResolutionBW"].Value; 
            }

            set 
            { 
                m_Variables["ResolutionBW"].Value = value; 
            }
        }

        public string ResolutionBWType
        {
            get 
            { 
                return (string) m_Variables["ResolutionBWType"].Value; 
            }

            set 
            { 
                m_Variables["ResolutionBWType"].Value = value; 
            }
        }

        public PreAmpMode PreAmpMode
        {
            get
            {
                return (PreAmpMode)m_Variables["PreAmpMode"].Value;
            }

            set
            {
                m_Variables["PreAmpMode"].Value = value;
            }
        }
        /// <summary>
        /// Stored under the "IfHighGain" key.
        /// </summary>
        public bool IFGain
        {
            get 
            { 
                return (bool)m_Variables["IfHighGain"].Value; 
            }
            set 
            { 
                m_Variables["IfHighGain"].Value = value; 
            }
        }
        public bool IFGainAuto
        {
            get 
            { 
                return (bool)m_Variables["IfGainAuto"].Value; 
            }
            set 
            { 
                m_Variables["IfGainAuto"].Value = value; 
            }
        }
        public int IFGainOffset
        {
            get 
            { 
                return (int)m_Variables["IFGainOffset"].Value; 
            }
            set 
            { 
                m_Variables["IFGainOffset"].Value = value; 
            }
        }
        public double PreSelectorOffset
        {
            get 
            { 
                return (double)m_Variables["PreSelectorOffset"].Value; 
            }
            set 
            { 
                m_Variables["PreSelectorOffset"].Value = value; 
            }
        }
        public bool UsePreselector
        {
            get 
            { 
                return (bool)m_Variables["UsePreSelector"].Value; 
            }
            set 
            { 
                m_Variables["UsePreSelector"].Value = value; 
            }
        }

        /// <summary>
        /// Gets the Sweep time auto rule
        /// </summary>
        public SweepTimeAutoRule SweepTimeAutoRule
        {
            get
            {
                return (SweepTimeAutoRule)m_Variables["SweepTimeAutoRule"].Value;
            }
            set
            {
                m_Variables["SweepTimeAutoRule"].Value = value;
            }
        }

        // Used to store the previous SA mode's GUID, so we may restore it
        public Guid ResourceLock
        {
            get
            {
                return (Guid)m_Variables["ResourceLock"].Value;
            }

            set
            {
                m_Variables["ResourceLock"].Value = value;
            }
        }

        //variable to make amplitude corrections optional (used for IQ measurement)
        public bool ApplyAmplCorrections
        {
            get
            {
                return (bool)m_Variables["ApplyAmplCorrections"].Value;
            }

            set
            {
                m_Variables["ApplyAmplCorrections"].Value = value;
            }
        }

        //variable to make amplitude corrections optional (used for IQ measurement)
        public bool ApplyMPAdapterAmplCorrections
        {
            get
            {
                return (bool)m_Variables["ApplyMPAdapterAmplCorrections"].Value;
            }

            set
            {
                m_Variables["ApplyMPAdapterAmplCorrections"].Value = value;
            }
        }

        // variables used in IQ measurement; copied from Spectrum.VariableBuilder constructor
        public bool NoiseCorrections
        {
            get
            {
                return (bool)m_Variables["Noise Corrections"].Value;
            }

            set
            {
                m_Variables["Noise Corrections"].Value = value;
            }
        }

        /// <summary>
        /// Unlike its neighbours, this forwards to AcpVariables instead of using a keyed variable.
        /// </summary>
        public bool NoiseCorrectionsAdaptive
        {
            get
            {
                return AcpVariables.NoiseCorrectionsAdaptive;
            }
            set
            {
                AcpVariables.NoiseCorrectionsAdaptive = value;
            }
        }

        public bool AverageState
        {
            get
            {
                return (bool)m_Variables["Average State"].Value;
            }

            set
            {
                m_Variables["Average State"].Value = value;
            }
        }

        public int AverageCounter
        {
            get
            {
                return (int)m_Variables["Average Counter"].Value;
            }

            set
            {
                m_Variables["Average Counter"].Value = value;
            }
        }

        public double ReferenceLevel
        {
            get
            {
                return (double)m_Variables["ReferenceLevel"].Value; 
            }

            set
            {
                m_Variables["ReferenceLevel"].Value = value;
            }
        }

        public double ScalePerDiv
        {
            get
            {
                return (double)m_Variables["ScalePerDiv"].Value; 
            }

            set
            {
                m_Variables["ScalePerDiv"].Value = value;
            }
        }

        public bool SignalIdActive
        {
            get 
            { 
                return (bool)m_Variables["SignalIdActive"].Value; 
            }
            set 
            { 
                m_Variables["SignalIdActive"].Value = value; 
            }
        }

        /// <summary>
        /// Kept in AcpVariables. CreateZeroSpanAcqHandler passes it to each new acquisition
        /// handler.
        /// </summary>
        public String PhysicsServerLocation
        {
            get
            {
                return AcpVariables.PhysicsServerLocation;
            }

            set
            {
                AcpVariables.PhysicsServerLocation = value;
            }
        }

        public String DataSourceLocation
        {
            get
            {
                return (string)m_Variables["DataSourceLocation"].Value;
            }

            set
            {
                m_Variables["DataSourceLocation"].Value = value;
            }
        }

        public LocationType DataSourceLocationType
        {
            get
            {
                return (LocationType)m_Variables["DataSourceLocationType"].Value;
            }

            set
            {
                m_Variables["DataSourceLocationType"].Value = value;
            }
        }

        public SimulationType DataSourceSimulationType
        {
            get
            {
                return (SimulationType)m_Variables["DataSourceSimulationType"].Value;
            }

            set
            {
                m_Variables["DataSourceSimulationType"].Value = value;
            }
        }

        public bool PipelinedAcqEnabled
        {
             get
            {
                // Casts the server to the concrete MeasurementMethodStrategyServer to reach its
                // acquisition handler. An injected server of another type makes both accessors
                // throw InvalidCastException.
                return (((MeasurementMethodStrategyServer)MeasurementMethodStrategyServer).AcquisitionHandler.PipelinedAcqEnabled);
            }

            set
            {
                ((MeasurementMethodStrategyServer)MeasurementMethodStrategyServer).AcquisitionHandler.PipelinedAcqEnabled = value; 
            }
        }

        public double AmplitudeAdjustment
        {
            get
            {
                return (double)m_Variables["AmplitudeAdjustment"].Value;
            }

            set
            {
                m_Variables["AmplitudeAdjustment"].Value = value; 
            }
        }
        
        /// <summary>
        /// Also read by GetLoMode.
        /// </summary>
        public Hashtable PlatformDatabase
        {
            get
            {
                return AcpVariables.PlatformDatabase;
            }

            set
            {
                AcpVariables.PlatformDatabase = value;
            }
        }

        public bool AD_AudioEnable
        {
            get
            {
                return (bool)m_Variables["Analog Demod Audio Enable"].Value;
            }

            set
            {
                m_Variables["Analog Demod Audio Enable"].Value = value; 
            }
        }

        public double AD_RBW3dB
        {
            get
            {
                return (double)m_Variables["Analog Demod 3dB RBW"].Value; 
            }

            set
            {
                m_Variables["Analog Demod 3dB RBW"].Value = value;
            }
        }

        public DemodType AD_DemodType
        {
            get
            {
                return (DemodType)m_Variables["Analog Demod Demod Type"].Value;
            }

            set
            {
                m_Variables["Analog Demod Demod Type"].Value = value; 
            }
        }

        public bool AD_Continuous
        {
            get
            {
                return (bool)m_Variables["Analog Demod Continuous Mode"].Value;
            }

            set
            {
                m_Variables["Analog Demod Continuous Mode"].Value = value; 
            }
        }

        public bool AD_DeEmphasisEnable
        {
            get
            {
                return (bool)m_Variables["Analog Demod DeEmphasis Enable"].Value;
            }

            set
            {
                m_Variables["Analog Demod DeEmphasis Enable"].Value = value; 
            }
        }

        public double AD_DeEmphasis
        {
            get
            {
                return (double)m_Variables["Analog Demod DeEmphasis"].Value;
            }

            set
            {
                m_Variables["Analog Demod DeEmphasis"].Value = value; 
            }
        }

        public IAmpcorHandler AmpcorHandler
        {
            get
            {
                // The handler lives in m_Variables under "AmpcorHandler", a key that
                // ConstructVariables does not add. The first read adds a default handler, and the
                // key's presence is what marks the handler as created.
                if (!m_Variables.Contains("AmpcorHandler")) m_Variables.Add("AmpcorHandler", new AmpcorHandler(Utils.AmpcorPhysicsUtil.AmpcorDefaultNumber));
                return (IAmpcorHandler)m_Variables["AmpcorHandler"].Value;
            }
            set
            {
                // Injection works only while the key is absent, so it must come before the first
                // read of the getter.
                if (!m_Variables.Contains("AmpcorHandler")) m_Variables.Add("AmpcorHandler", value);
                else throw new InvalidOperationException("AmpcorHandler is already created or injected.");
            }
        }

        public IMPAdapterAmpcorHandler MPAdapterAmpcorHandler
        {
            get
            {
                // Follows the same pattern as AmpcorHandler, under "MPAdapterAmpcorHandler" with a
                // default MPAdapterAmpcorHandler(16). It is separate from the
                // MPAdapterAmpcorHandlerIQ variable.
                if (!m_Variables.Contains("MPAdapterAmpcorHandler")) m_Variables.Add("MPAdapterAmpcorHandler", new MPAdapterAmpcorHandler(16));
                return (IMPAdapterAmpcorHandler)m_Variables["MPAdapterAmpcorHandler"].Value;
            }
            set
            {
                if (!m_Variables.Contains("MPAdapterAmpcorHandler")) m_Variables.Add("MPAdapterAmpcorHandler", value);
                else throw new InvalidOperationException("MPAdapterAmpcorHandler is already created or injected.");
            }
        }

        public ISAInputOutputSettings SAInputOutputs
        {
            // Returns the field without creating it, so this is null until IoSettings has been
            // read or set.
            get { return m_ioSettings; }
        }

        public TriggerSource TriggerSource
        {
            get { return (TriggerSource)m_Variables["TriggerSource"].Value; }
            set { m_Variables["TriggerSource"].Value = value; }
        }
        public ISAInputOutputSettings IoSettings
        {
            get
            {
                // The default is built over m_Variables and named after the runtime type plus
                // "Settings", for example "AclrSettings" for this class.
                return m_ioSettings ?? (m_ioSettings = new SAInputOutputProperties(m_Variables, GetType().Name+ "Settings"));
            }
            set
            {
                // A second assignment is ignored without an error, unlike the other injectable
                // members here.
                if (m_ioSettings == null)
                {
                    m_ioSettings = value;
                }
            }
        }

        #region Reference Collector

        /// <summary>
        /// Starts as an empty dictionary from the constructor. CopyResults runs the Execute of
        /// every collector on each publish.
        /// </summary>
        public IDictionary<object, IReferenceCollector> ReferenceCollectors { get; private set; }
        #endregion Reference Collector

        #region MainTrace User Interface management

        // For MSS the GetData RPC needs to handshake with the MSA headless processes during Execute.
        // However if the UI thread does this, it gives us latency related stability problems.
        // So this event notifies MainTrace when the data is ready for collection.
        public event EventHandler TraceReady;
        /// <summary>
        /// These internal helpers raise the trace readiness events with this object as sender and
        /// empty arguments.
        /// </summary>
        internal void InvokeTraceReadyEvent()
        {
            EventHelper.SafeInvokeEvent(TraceReady, this, EventArgs.Empty);
        }

        public event EventHandler SyncTraceReady;
        internal void InvokeSyncTraceReadyEvent()
        {
            EventHelper.SafeInvokeEvent(SyncTraceReady, this, EventArgs.Empty);
        }

        public event EventHandler ZeroSpanTraceReady;
        /// <summary>
        /// Raises ZeroSpanTraceReady, despite the gate view name of the method.
        /// </summary>
        internal void InvokeGateViewTraceReadyEvent()
        {
            EventHelper.SafeInvokeEvent(ZeroSpanTraceReady, this, EventArgs.Empty);
        }
        #endregion

        #region ADCOverload simulation
        /// <summary>
        /// Only forwards the notification to the engine thread's "ADCOverload" event, which the
        /// constructor bound to DoADCOverload. Nothing is signalled once the measurement is
        /// aborted.
        /// </summary>
        public void OnADCOverload(object sender, EventArgs e)
        {
            if (!m_Aborted)
            {
                AcpThread.SignalEvent("ADCOverload");
            }
        }

        public void OnRFPreselOverload(object sender, EventArgs e)
        {
            if (!m_Aborted)
            {
                AcpThread.SignalEvent("RFPreselOverload");
            }
        }
        #endregion
        #region IAcpVariables members
        #region Methods

         /// <summary>
         /// Public pass-through to the inherited SafeInvokeAbortedEvent, with the same source and
         /// arguments.
         /// </summary>
         public void AcpSafeInvokeAbortedEvent(object source, EventArgs args)
        {
            SafeInvokeAbortedEvent(source, args);
        }

        /// <summary>
        /// Raises NewData with this object as sender.
        /// </summary>
        internal void InvokeNewDataEvent()
        {
            EventHelper.SafeInvokeEvent(NewData, this, EventArgs.Empty);
        }
        #endregion Methods
        #region Event Handlers

        /// <summary>
        /// Target of the "ADCOverload" thread event registered in the constructor.
        /// </summary>
        private void DoADCOverload()
        {
        }

        /// <summary>
        /// Target of the "RFPreselOverload" thread event registered in the constructor.
        /// </summary>
        private void DoRFPreselOverload()
        {
        }
        #endregion
        #endregion  IAcpVariables members

        #region SAInputOutput functions

        protected virtual void SetPhysicsIOParams()
        {
            // Copies system parameter values into the IO settings only when the server's
            // CopyFromSystemOnSetup is Enabled. Reading IoSettings here creates the default
            // settings object if none exists yet.
            if (MeasurementMethodStrategyServer.CopyFromSystemOnSetup == CopyFromSystemOnSetupType.Enabled)
            {
                IoSettings.CopySystemParameterValues();
            }

            // Applied on every setup, whether or not system values were copied first.
            ApplySAInputOutputSettings();
        }

        public void ApplySAInputOutputSettings()
        {
            // Public, so the settings can also be applied outside a setup.
            IoSettings.ApplySettingsToReplicateList();
        }
        #endregion SAInputOutput functions
        #endregion Methods

        #region Types

        /// <summary>
        /// For parsing raw commands just to map the various named strings to their 
        /// variables, so when we query for value of a particular variable (ex. RBW),
        /// we can go to the appropriate variable and return the value.
        /// </summary>
        public class NameStrings
        {
            /// <summary>
            /// Keys into m_Variables. Each value must equal the key the variable was added under,
            /// because the keyed properties look values up by these constants.
            /// </summary>
            public const string ExecutePostProcessOnly = "ExecutePostProcessOnly";
            public const string ResBw_IbwSpeed = "ResolutionBw_IbwSpeed";
            public const string ResBwType = "ResolutionBwType";
            public const string VideoBw_IbwSpeed = "VideoBw_IbwSpeed";
            public const string ExternalAtten = "ExternalAtten";
            public const string AverageType = "AverageType";
            public const string TraceUpdateOn = "TraceUpdateOn";
            public const string NoiseBandwidth = "NoiseBandwidth";
            public const string ReferenceAutoMode = "ReferenceAutoMode";
            public const string PowerReference = "PowerReference";
            /// <summary>
            /// The value differs from the constant's name: the variable is "PowerReferenceType".
            /// </summary>
            public const string PowerRefType = "PowerReferenceType";
            public const string PsdReference = "PsdReference";
            public const string MeasurementMethod = "MeasurementMethod";
            public const string PhaseNoiseOpt = "PhaseNoiseOpt";
            public const string UseAcpPath = "UseAcpPath";
            public const string FpowRbwMode = "FpowRbwMode";
            public const string NoiseCorrection = "NoiseCorrection";
            /// <summary>
            /// The value is "NoisePowerAcquisitionNeeded", which is longer than the constant's
            /// name.
            /// </summary>
            public const string NoisePowAcqNeeded = "NoisePowerAcquisitionNeeded";
            public const string BoundaryFrequencyArray   = "BoundaryFrequencyArray";
            public const string ChannelParametersTable = "ChannelParametersTable";
            
            public const string NeedGateSupport   = "NeedGateSupport";
            public const string IsCDMA1xEVDOApplication   = "IsCDMA1xEVDOApplication";
            public const string StandardGateSupport = "StandardGateSupport";
            public const string OffsetGateDelay = "OffsetGateDelay";

            public const string SyncTrace = "SyncTrace";
            public const string ZeroSpanTrace = "ZeroSpanTrace";
            public const string SpectrumTrace = "SpectrumTrace";
            public const string SpectrumTrace2 = "SpectrumTrace2";
            public const string SpectrumTrace3 = "SpectrumTrace3";
            public const string NumberOfValidPoints = "NumberOfValidPoints";
            public const string TotalCarrierPower = "TotalCarrierPower";
            public const string TotalCarrierPSD = "TotalCarrierPSD";
            public const string ReferenceCarrierIndex = "ReferenceCarrierIndex";
            public const string ReferenceCarrierPower = "ReferenceCarrierPower";
            public const string ReferenceCarrierPsd = "ReferenceCarrierPsd";
            public const string LeftmostReferenceCarrierIndex = "LeftmostReferenceCarrierIndex";
            public const string RightmostReferenceCarrierIndex = "RightmostReferenceCarrierIndex";
            public const string LeftmostReferenceCarrierPower = "LeftmostReferenceCarrierPower";
            public const string RightmostReferenceCarrierPower = "RightmostReferenceCarrierPower";
            public const string LeftmostReferenceCarrierPsd = "LeftmostReferenceCarrierPsd";
            public const string RightmostReferenceCarrierPsd = "RightmostReferenceCarrierPsd";
            public const string ChannelResultsTable = "ChannelResultsTable";
            public const string ErrorStatus = "ErrorStatus";

            // FastPowerMeasurements and ChannelPowerTable(AcpFastPowerCalcEngine.ChannelPowers) are different.
            // FastPowerMeasurements does return to variable, although there's a same variable called "ChannelPower"
            // but that's returned in a "FastPower" mode, and contains only one power at Last ResultsTable item index.
            public const string ChannelPowerRaw = "ChannelPowerRaw";
            public const string ChannelPower = "ChannelPower";
        }

        /// <summary>
        /// Type of AverageMode, which is forwarded to AcpVariables.
        /// </summary>
        public enum AverageModeSelection
        {
            EXP = 0,
            REP = 1
        } ;

        /// <summary>
        /// Element type of AverageType, with one entry per trace, copied by index into
        /// StoredAverageType during setup.
        /// </summary>
        public enum AverageTypeSelection
        {
            NonAverage = 0,
            Average = 1,
            MaxHold = 2,
            MinHold = 3
        } ;

        /// <summary>
        /// Chosen through InvalidValueTypeSelection. CopyResults maps Negative999 to -999.0 and NaN
        /// to double.NaN.
        /// </summary>
        public enum InvalidValueType
        {
            Negative999,
            NaN
        }
        #endregion
    }
}
