using Agilent.SA.Types;
using Agilent.SA.Utils;

namespace Agilent.SA.MAC.Sequencer
{
    /// <summary>
    /// Base class for all mode interface objects.
    /// 
    /// Mode interface is used to access list sequencer measurements for:
    /// 
    /// 1. Mac to construct measurement variables
    /// 2. Client to set measurement variables and get measurement results
    /// </summary>
    public abstract class ModeInterfaceBase : MacMeasVariablesBase
    {
        protected override void DoConstructRelations() { }

        /// true - we need to go get measurement settings from the UI.
        bool m_RadioDeviceCheckingRequired;

        // TypedValueObj is ExtendedObj, which is a BaseObj
        TypedValueObj<Agilent.SA.Types.RadioDevice> m_RadioDevice = new TypedValueObj<
            Agilent.SA.Types.RadioDevice>(
            ListSequencerMac.NameStrings.RadioDevice,
            Agilent.SA.Types.RadioDevice.CellPortRfIn);

        // Each radio standard can have a set of measurements. This method
        // needs to be defined in the derived classes to construct the variables
        // to hold the measurement results.
        protected abstract void AddMeasInterface();

        /// <summary>
        /// radioDeviceCheckingRequired defaults to true; the cellular modes pass true and the WLAN,
        /// Bluetooth and NONE modes pass false.
        /// </summary>
        public ModeInterfaceBase(string modeName,
            bool radioDeviceCheckingRequired = true)
            : base(modeName)
        {
            // Stored before ConstructVariables runs, so the flag is already set while the
            // variables are built.
            m_RadioDeviceCheckingRequired = radioDeviceCheckingRequired;
            // ConstructVariables is called from the constructor, so the overridden
            // DoConstructVariables and AddMeasInterface run before any derived-class constructor
            // body. Derived classes must not rely on their own constructor code having run inside
            // AddMeasInterface.
            ConstructVariables();
        }

        /// <summary>
        /// The radio device variable is added before the measurements, so it is registered first
        /// under this mode.
        /// </summary>
        protected override void DoConstructVariables()
        {
            Add(m_RadioDevice);
            // Each derived class builds and registers its own measurement objects here; an empty
            // override leaves the mode with only the radio device variable.
            AddMeasInterface();
        }

        // Return a measurement interface object with the given name. This is
        // used by R&D software to access the underlying measurement settings 
        // (e.g. dropdown items and measurement results associated with each 
        // measurements).
        public T GetMeasInterface<T>(string measName) where T : MeasInterfaceBase
        {
            // The lookup key is the measurement's MeasName, which is the measType string (or
            // "radioStd_measType") set in the MeasInterfaceBase constructor. T must match the
            // registered object's type for the lookup to yield it.
            return SafeGetValue<T>(measName);
        }

        // Add a measurement object that contains variables (held in ValObj's) 
        // for one measurement in the list (e.g. a measurement line with unique 
        // measurement parameters).
        protected void AddMeas(MeasInterfaceBase measInterface)
        {
            // The measurement is keyed by its MeasName, so two measurements with the same measType
            // in one mode share a key. Modes that need two of a kind use a distinct measType, as
            // the Bluetooth mode does with its view values.
            Add<MeasInterfaceBase>(measInterface.MeasName, measInterface);
            // The back link lets a measurement reach its mode after registration; until this call
            // ParentModeInterface is null.
            measInterface.AddParentModeInterface(this);
        }

        // MAC Radio Device stuff 
        //
        // MAC needs this DeviceType to grab the right settings from the app UI
        // via UI.GetSetting().
        public Agilent.SA.Types.RadioDevice RadioDevice
        {
            get { return m_RadioDevice.TypedValue; }
            set { m_RadioDevice.TypedValue = value; }
        }

        // Accessor for radio device checking required indicator. 
        public bool RadioDeviceCheckingRequired
        {
            get
            {
                return m_RadioDeviceCheckingRequired;
            }
        }

        /// <summary>
        /// Maps a radio standard to the mode name string. The names for the cellular standards
        /// match the names the mode classes pass to the base constructor, for example LteFdd gives
        /// "LTE FDD Mode" as LteFddInterface does.
        /// </summary>
        public static string GetRadioStdInterfaceName(
            Agilent.SA.Types.ListSequencerRadioStandard radioStandard)
        {
            switch (radioStandard)
            {
                case Agilent.SA.Types.ListSequencerRadioStandard.None:
                    return "NONE Mode";
                // Gsm, Gmsk and EDGE share "GSM Mode", the single name used by GsmEdgeInterface for GSM,
                // Gmsk and Edge.
                case Agilent.SA.Types.ListSequencerRadioStandard.Gsm:
                case Agilent.SA.Types.ListSequencerRadioStandard.Gmsk:
                case Agilent.SA.Types.ListSequencerRadioStandard.EDGE:
                    return "GSM Mode";
                case Agilent.SA.Types.ListSequencerRadioStandard.Wcdma:
                    return "WCDMA Mode";
                case Agilent.SA.Types.ListSequencerRadioStandard.CdmaOne:
                    return "CDMA2k Mode";
                case Agilent.SA.Types.ListSequencerRadioStandard.Evdo:
                    return "EVDO Mode";
                case Agilent.SA.Types.ListSequencerRadioStandard.LteFdd:
                    return "LTE FDD Mode";
                case Agilent.SA.Types.ListSequencerRadioStandard.LteTdd:
                    return "LTE TDD Mode";
                case Agilent.SA.Types.ListSequencerRadioStandard.Tdscdma:
                    return "TDSCDMA Mode";
                case ListSequencerRadioStandard.Wlan:
                    return "WLAN Mode";
                case ListSequencerRadioStandard.Bluetooth:
                    return "BLUETOOTH Mode";
                // The WLAN sub-standards return names without the " Mode" suffix, unlike the other
                // standards.
                case ListSequencerRadioStandard.Ofdm:
                    return "WLAN11AG";
                case ListSequencerRadioStandard.Ofdm11BG:
                    return "WLAN11BG";
                case ListSequencerRadioStandard.Dsss:
                    return "WLANDSSSOFDM";
                case ListSequencerRadioStandard.Wlan11n20M:
                    return "WLAN11N20M";
                case ListSequencerRadioStandard.Wlan11n40M:
                    return "WLAN11N40M";
                case ListSequencerRadioStandard.Wlan11ac20M:
                    return "WLAN11AC20M";
                case ListSequencerRadioStandard.Wlan11ac40M:
                    return "WLAN11AC40M";
                default:
                    // An unmapped standard asserts in debug builds, then falls through to the enum
                    // name, so a caller still gets a non-null string.
                    AssertUtil.DebugAssert(
                        string.Format(
                            "MeasurementDescriptorBase.GetRadioStandardSectionKey({0})",
                            radioStandard),
                        false, "No case statement for this radio standard. Please update code!");
                    return radioStandard.ToString();
            }
        }
    }

    /// 
    /// Base class for all measurement interface objects.
    /// 
    /// Measurement interface is for a given off-line measurement and can be 
    /// accessed by:
    /// 
    ///     1. MAC to construct measurement variables
    ///     2. R&D (through FW) to set measurement variables and get 
    ///        measurement results
    /// 
    public abstract class MeasInterfaceBase : MacMeasVariablesBase
    {
        // This can be used by the derived class to indicate the mode (i.e.
        // GSM Mode) for which the measurement (i.e. X-Rho) belongs to.
        protected ModeInterfaceBase m_ParentMode = null;

        // Constructor for measurement interface base. "measType" is used as the
        // key to identify this measurement object. Measurement interface
        // objects can be accessed using GetMeasInterface() using this key.
        public MeasInterfaceBase(ListSequencerMeasBitMap measType)
            : base(measType.ToString())
        {
            // The key is measType.ToString(), for example MeasAcpView gives "MeasAcpView", and
            // that is the name GetMeasInterface looks up.
            ConstructVariables();
        }

        /// <summary>
        /// Prefixing the radio standard keeps the same measurement type distinct across standards:
        /// "Wlan" with MeasAcpView gives "Wlan_MeasAcpView". A null radioStd throws here.
        /// </summary>
        public MeasInterfaceBase(string radioStd, ListSequencerMeasBitMap measType)
            : base(radioStd.ToString() + "_" + measType.ToString())
        {
            ConstructVariables();
        }

        // Allow caller to specify the mode descriptor that contains this
        // measurement descriptor.
        public void AddParentModeInterface(ModeInterfaceBase parentMode)
        {
            // Overwrites any earlier parent, so a measurement added to a second mode points only
            // to the last one.
            m_ParentMode = parentMode;
        }

        public string MeasName { get { return Name; } }
        public ModeInterfaceBase ParentModeInterface { get { return m_ParentMode; } }

        /// <summary>
        /// Left empty on purpose so measurement objects set up no relations of their own in this
        /// base.
        /// </summary>
        protected override void DoConstructRelations()
        {
        }
    }

    /// 
    /// Mode interface class for WCDMA
    /// 
    public class WcdmaInterface : ModeInterfaceBase
    {
        // WDCMA measurements
        public AcpInterface Acp { get; private set; }
        public WcdmaRhoInterface WcdmaRho { get; private set; }
        public CdpInterface Cdp { get; private set; }
        public ObwInterface Obw { get; private set; }
        public SemInterface Sem { get; private set; }
        public EvmQInterface EvmQ { get; private set; }
        public PhaseDiscConInterface PhaseDiscCon { get; private set; }
        public WcdmaLoopbackBerInterface WcdmaLBER { get; private set; }

        /// <summary>
        /// "WCDMA Mode" is the key used to find this mode's settings and must match
        /// GetRadioStdInterfaceName for Wcdma.
        /// </summary>
        public WcdmaInterface()
            : base("WCDMA Mode", true)
        {
        }

        /// <summary>
        /// The properties are set before AddMeas so each stays reachable both by property and by
        /// name lookup.
        /// </summary>
        protected override void AddMeasInterface()
        {
            Acp = new AcpInterface();
            WcdmaRho = new WcdmaRhoInterface();
            Cdp = new CdpInterface();
            Obw = new ObwInterface();
            Sem = new SemInterface();
            EvmQ = new EvmQInterface();
            PhaseDiscCon = new PhaseDiscConInterface();
            WcdmaLBER = new WcdmaLoopbackBerInterface();

            AddMeas(Acp);
            AddMeas(WcdmaRho);
            AddMeas(Cdp);
            AddMeas(Obw);
            AddMeas(Sem);
            AddMeas(EvmQ);
            AddMeas(PhaseDiscCon);
            AddMeas(WcdmaLBER);
        }
    }

    /// 
    /// Mode interface class for GSM/Gmsk/Edge
    /// 
    public class GsmEdgeInterface : ModeInterfaceBase
    {
        /// 
        /// GSM/Gmsk/Edge measurements
        /// 
        public GsmPferInterface Pfer { get; private set; }
        public EdgeEvmInterface EdgeEvm { get; private set; }
        public GsmEdgePvtInterface Pvt { get; private set; }
        public GsmEdgeOrfsInterface Orfs { get; private set; }
        public GsmLoopbackBerInterface LBER { get; private set; }
        public EdgeLoopbackBerInterface EdgeLBER { get; private set; }

        /// 
        /// This class uses the common mode name of "GSM Mode" to account
        /// for common settings for all three related modes: GSM, Gmsk, Edge
        /// 
        public GsmEdgeInterface()
            : base("GSM Mode", true)
        {
        }

        protected override void AddMeasInterface()
        {
            Pfer = new GsmPferInterface();
            EdgeEvm = new EdgeEvmInterface();
            Pvt = new GsmEdgePvtInterface();
            Orfs = new GsmEdgeOrfsInterface();
            // GSM and Edge loopback BER are separate types, so each is registered under its own
            // measurement key.
            LBER = new GsmLoopbackBerInterface();
            EdgeLBER = new EdgeLoopbackBerInterface();

            AddMeas(Pfer);
            AddMeas(EdgeEvm);
            AddMeas(Pvt);
            AddMeas(Orfs);
            AddMeas(LBER);
            AddMeas(EdgeLBER);
        }
    }

    /// 
    /// Mode Interface for EvDO
    /// 
    public class EvdoInterface : ModeInterfaceBase
    {
        /// 
        /// Supported measurements for EvDO
        /// 
        public AcpInterface Acp { get; private set; }
        public EvdoRhoInterface TRho { get; private set; }
        public ObwInterface Obw { get; private set; }
        public SemInterface Sem { get; private set; }

        public EvdoInterface()
            : base("EVDO Mode", true)
        {
        }

        protected override void AddMeasInterface()
        {
            Acp = new AcpInterface();
            TRho = new EvdoRhoInterface();
            Obw = new ObwInterface();
            Sem = new SemInterface();

            AddMeas(Acp);
            AddMeas(TRho);
            AddMeas(Obw);
            AddMeas(Sem);
        }
    }

    /// 
    /// Mode Interface for CDMA2k
    /// 
    public class Cdma2kInterface : ModeInterfaceBase
    {
        /// 
        /// Supported measurements for CDMA2k
        /// 
        public AcpInterface Acp { get; private set; }
        public CdmaRhoInterface CdmaRho { get; private set; }
        public ObwInterface Obw { get; private set; }
        public SemInterface Sem { get; private set; }
        public EvmQInterface EvmQ { get; private set; }

        public Cdma2kInterface()
            : base("CDMA2k Mode", true)
        {
        }

        protected override void AddMeasInterface()
        {
            Acp = new AcpInterface();
            CdmaRho = new CdmaRhoInterface();
            Obw = new ObwInterface();
            Sem = new SemInterface();
            EvmQ = new EvmQInterface();

            AddMeas(Acp);
            AddMeas(CdmaRho);
            AddMeas(Obw);
            AddMeas(Sem);
            AddMeas(EvmQ);
        }
    }

    /// 
    /// Mode Interface for LTE FDD
    /// 
    public class LteFddInterface : ModeInterfaceBase
    {
        /// 
        /// Supported measurements for LTE FDD
        /// 
        public AcpInterface Acp { get; private set; }
        public LteCevmFddInterface Cevm { get; private set; }
        public ObwInterface Obw { get; private set; }
        public SemInterface Sem { get; private set; }

        public LteFddInterface()
            : base("LTE FDD Mode", true)
        {
        }

        protected override void AddMeasInterface()
        {
            Acp = new AcpInterface();
            Cevm = new LteCevmFddInterface();
            Obw = new ObwInterface();
            Sem = new SemInterface();

            AddMeas(Acp);
            AddMeas(Cevm);
            AddMeas(Obw);
            AddMeas(Sem);
        }
    }

    /// 
    /// Mode Interface for LTE TDD
    /// 
    public class LteTddInterface : ModeInterfaceBase
    {
        /// 
        /// Supported measurements for LTE TDD
        /// 
        public AcpInterface Acp { get; private set; }
        public ObwInterface Obw { get; private set; }
        public SemInterface Sem { get; private set; }

        public LteCevmTddInterface Cevm { get; private set; }
        public LteTddPvtInterface Pvt { get; private set; }

        public LteTddInterface()
            : base("LTE TDD Mode", true)
        {
        }

        protected override void AddMeasInterface()
        {
            Acp = new AcpInterface();
            Obw = new ObwInterface();
            Sem = new SemInterface();
            Cevm = new LteCevmTddInterface();
            Pvt = new LteTddPvtInterface();

            AddMeas(Acp);
            AddMeas(Obw);
            AddMeas(Sem);
            AddMeas(Cevm);
            AddMeas(Pvt);
        }
    }

    /// 
    /// Mode Interface for TDSCDMA
    /// 
    public class TdscdmaInterface : ModeInterfaceBase
    {
        /// 
        /// Supported measurements for TDSCDMA
        /// 
        public AcpInterface Acp { get; private set; }
        public ObwInterface Obw { get; private set; }
        public SemInterface Sem { get; private set; }
        public TdscdmaEvmInterface TdscdmaEvm { get; private set; }
        public TdscdmaLberInterface TdscdmaLber { get; private set; }
        public TdscdmaPvtInterface TdscdmaPvt { get; private set; }
        public TdscdmaCdpInterface TdscdmaCdp { get; private set; }
        public EvmQInterface EvmQ { get; private set; }

        public TdscdmaInterface()
            : base("TDSCDMA Mode", true)
        {
        }

        protected override void AddMeasInterface()
        {
            Acp = new AcpInterface();
            Obw = new ObwInterface();
            Sem = new SemInterface();
            TdscdmaEvm = new TdscdmaEvmInterface();
            TdscdmaLber = new TdscdmaLberInterface();
            TdscdmaPvt = new TdscdmaPvtInterface();
            TdscdmaCdp = new TdscdmaCdpInterface();
            EvmQ = new EvmQInterface();

            AddMeas(Acp);
            AddMeas(Obw);
            AddMeas(Sem);
            AddMeas(TdscdmaEvm);
            AddMeas(TdscdmaLber);
            AddMeas(TdscdmaPvt);
            AddMeas(TdscdmaCdp);
            AddMeas(EvmQ);
        }
    }

    /// 
    /// Mode Interface for WLAN
    /// 
    public class WlanInterface : ModeInterfaceBase
    {
        /// 
        /// Supported measurements for WLAN
        /// 
        public SemInterface Sem { get; private set; }
        public ObwInterface Obw { get; private set; }
        public WLANEVMInterface WlanEvm { get; private set; }
        public WlanSwitchMimoEvmInterface EvmMimo { get; private set; }

        /// <summary>
        /// false marks that this mode does not need its radio device settings fetched from the UI.
        /// </summary>
        public WlanInterface()
            : base("WLAN Mode", false)
        {
        }

        protected override void AddMeasInterface()
        {
            Sem = new SemInterface();
            Obw = new ObwInterface();
            // WLAN EVM is built with true; the other measurements use their default constructors.
            WlanEvm = new WLANEVMInterface(true);
            EvmMimo = new WlanSwitchMimoEvmInterface();

            AddMeas(Sem);
            AddMeas(Obw);
            AddMeas(WlanEvm);
            AddMeas(EvmMimo);
        }
    }

    /// 
    /// Mode Interface for Bluetooth
    /// 
    public class BluetoothInterface : ModeInterfaceBase
    {
        /// 
        /// Supported measurements for Bluetooth
        /// 
        public BluetoothEvmInterface BluetoothEvm { get; private set; }
        public BtAcpInterface BtAcp { get; private set; }
        public ObwInterface BtObw { get; private set; }
        public BtIbemInterface BtIbem { get; private set; }
        public BtIbspInterface BtIbsp { get; private set; }

        /// <summary>
        /// No radio device checking for Bluetooth, as for WLAN and the NONE mode.
        /// </summary>
        public BluetoothInterface()
            : base("BLUETOOTH Mode", false)
        {
        }

        protected override void AddMeasInterface()
        {
            BluetoothEvm = new BluetoothEvmInterface();
            // Bluetooth passes explicit view measurement types so these keys differ from the
            // generic ACP, IBEM and IBSP names.
            BtAcp = new BtAcpInterface(ListSequencerMeasBitMap.MeasAcpView);
            // The Bluetooth OBW reuses the generic ObwInterface, so it shares the same key as OBW
            // in the other modes.
            BtObw = new ObwInterface();
            BtIbem = new BtIbemInterface(ListSequencerMeasBitMap.MeasIbemView);
            BtIbsp = new BtIbspInterface(ListSequencerMeasBitMap.MeasIbspView);

            AddMeas(BluetoothEvm);
            AddMeas(BtAcp);
            AddMeas(BtObw);
            AddMeas(BtIbem);
            AddMeas(BtIbsp);
        }
    }
    /// 
    /// Basic Interface for Sem (only applies to NONE radio standard)
    /// 
    public class BasicInterface : ModeInterfaceBase
    {
        /// 
        /// Supported measurements for NONE radio standard
        /// 
        public SemInterface BasicPSD { get; private set; }
        /// <summary>
        /// "NONE Mode" matches GetRadioStdInterfaceName for the None standard.
        /// </summary>
        public BasicInterface()
            : base("NONE Mode", false)
        {
        }

        protected override void AddMeasInterface()
        {
            // The basic PSD measurement is an SEM interface, so it is registered and looked up
            // under the SEM key.
            BasicPSD = new SemInterface();

            AddMeas(BasicPSD);
        }
    }
}
