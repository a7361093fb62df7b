/*
 * Fetches instrument hardware limits from a physics "HWCapability" request and republishes them as
 * named entries in a Variables collection that measurement code reads. The constructor first
 * obtains the request and then seeds every variable with a default, so until Execute runs the
 * attenuation values are 0, the RBW noise tables are empty and every capability slot is null.
 * Execute fills the attenuation limits and noise tables and files each digital IF entry under a
 * capability slot chosen by its reported name. GetNearestGaussianRbw and
 * IsArbitrarySampleRateEnabled only read those variables. The MAC members (events, Enabled,
 * Initialize, Setup) do no work, so Execute and Abort are the only calls that reach the hardware
 * request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Agilent.Physics;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.MAC;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Agilent.SAPhysics.HWCapability;
using Keysight.SA.InstConfInterfaces;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Hardware data handler that processes a descriptor and generates information used for measurements.
    /// </summary>
    public class HwDataHandler : DisposableBase, IMacEngine
    {
        /// <summary>
        /// Request built by GetPhysicsInterface; Execute and Abort call through it, and Dispose
        /// sets it to null.
        /// </summary>
        HWCapabilityRequest m_inputs;
        
        /// <summary>
        /// Capability slots that IsArbitrarySampleRateEnabled scans; the two swept slots are left
        /// out, so their SampleRateEnabled flag is never consulted.
        /// </summary>
        private static string[] m_difCapabilitiesForIQ;

        static HwDataHandler()
        {
            // These literals must equal the matching NameStrings constant values, because they are
            // used directly as keys into m_variables.
            m_difCapabilitiesForIQ = new string[]
            {"DIFB10MCapabilities", 
             "DIFB25MCapabilities",
             "DIFB40MCapabilities",
             "WBDIFCapabilities", 
             "WBDIFExtendedCapabilities", 
             "AuxWBDIFCapabilities" };
        }

        #region Variable definitions

        /// <summary>
        /// String names for variables.
        /// </summary>
        public class NameStrings
        {
            // Source response data:
            public const String MaxElecAtten = "MaxElecAtten";
            /// <summary>
            /// Each constant is both the key added in AddParameters and the key read by the
            /// property getters and Execute, so renaming one changes the variable's public name.
            /// </summary>
            public const String MaxMechAtten = "MaxMechAtten";
            public const String MaxElecAttenFreq = "MaxElecAttenFreq";

            /// <summary>
            /// Tables copied from the "Flattop" and "Normal" entries of the request's RBW noise
            /// data; the keys are RBW values.
            /// </summary>
            public const String FlattopRbwNoiseTable = "FlattopRbwNoiseTable";
            public const String GaussianRbwNoiseTable = "GaussianRbwNoiseTable";

            // Capabilities.
            public const String SweptDIFT1Capabilities = "SweptDIFT1Capabilities";
            /// <summary>
            /// Capability slots hold a cloned Hashtable of one digital IF entry, or null while no
            /// matching entry has been seen.
            /// </summary>
            public const String SweptDIFT2Capabilities = "SweptDIFT2Capabilities";
            public const String DIFB10MCapabilities = "DIFB10MCapabilities";
            public const String DIFB25MCapabilities = "DIFB25MCapabilities";
            public const String DIFB40MCapabilities = "DIFB40MCapabilities";
            public const String WBDIFCapabilities = "WBDIFCapabilities";
            public const String WBDIFExtendedCapabilities = "WBDIFExtendedCapabilities";
            public const String AuxWBDIFCapabilities = "AuxWBDIFCapabilities";

            /// <summary>
            /// Each Available flag becomes true only at the moment Execute stores its capability
            /// slot.
            /// </summary>
            public const String SweptDIFT1Available = "SweptDIFT1Available";
            public const String SweptDIFT2Available = "SweptDIFT2Available";
            public const String DIFB10MAvailable = "DIFB10MAvailable";
            public const String DIFB25MAvailable = "DIFB25MAvailable";
            public const String DIFB40MAvailable = "DIFB40MAvailable";
            public const String WBDIFAvailable = "WBDIFAvailable";
            /// <summary>
            /// The MaxIFBw variables hold a seeded default until Execute copies the MaxIFBw value
            /// of the matching DIF entry over it.
            /// </summary>
            public const String WBDIFMaxIFBw = "WBDIFMaxIFBw";
            public const String WBDIFExtendedAvailable = "WBDIFExtendedAvailable";
            public const String WBDIFExtendedMaxIFBw = "WBDIFExtendedMaxIFBw";
            public const String AuxWBDIFAvailable = "AuxWBDIFAvailable";
            public const String AuxWBDIFMaxIFBw = "AuxWBDIFMaxIFBw";

            /// <summary>
            /// Keys used inside each DIF capability Hashtable rather than variable names; Name
            /// selects the slot in Execute.
            /// </summary>
            public const String DIF_Name = "Name";
            public const String ADCDitherHighAvail = "ADCDitherHighAvail";

            /// <summary>
            /// Read for the wideband slots and overwritten to 10e6 in the 10M slot after the
            /// Execute loop.
            /// </summary>
            public const String DIF_MaxIFBw = "MaxIFBw";
            public const String DIF_CapturePlaybackSupported = "CapturePlaybackSupported";
            public const String DIF_DigitalIQOutputBus = "DigitalIQOutputBus";
            public const String DIF_HardwareCorrectionsSupported = "HardwareCorrectionsSupported";
            public const String DIF_IFGainStep = "IFGainStep";
            public const String DIF_IFType = "IFType";
            public const String DIF_IFWideMax = "IFWideMax";
            public const String DIF_MaxCaptureSamples = "MaxCaptureSamples";
            public const String DIF_MaxCenterFrequency = "MaxCenterFrequency";
            public const String DIF_MaxIFGain = "MaxIFGain";
            public const String DIF_MaxIQPoints = "MaxIQPoints";
            public const String DIF_MaxSampleRate = "MaxSampleRate";
            public const String DIF_MinCenterFrequency = "MinCenterFrequency";
            public const String DIF_MinIFGain = "MinIFGain";
            public const String DIF_MinIQPoints = "MinIQPoints";
            public const String DIF_MinSampleRate = "MinSampleRate";
            public const String DIF_OverSampleRatio = "OverSampleRatio";
            /// <summary>
            /// Flag read by IsArbitrarySampleRateEnabled from each IQ capability Hashtable.
            /// </summary>
            public const String DIF_SampleRateEnabled = "SampleRateEnabled";
            
            public const String DIF_SupportedAcquisitionRequests = "SupportedAcquisitionRequests";
            public const String DIF_SupportedChannelFilterShapes = "SupportedChannelFilterShapes";
            public const String DIF_SupportedFilterShapes = "SupportedFilterShapes";
        }


        /// <summary>
        /// Every key is added in AddParameters, and the getters cast Value to fixed types, so any
        /// value stored later must keep the seeded type (double, SortedList, bool or Hashtable).
        /// </summary>
        private Variables m_variables = new Variables();

        #endregion

        /// <summary>
        /// Default ID taken from Diagnostics.NextID; the ID setter can replace it.
        /// </summary>
        int m_Id = Diagnostics.NextID;
        private object lockObj = new object();
        #region Constructors

        /// <summary>
        /// Construct a HwDataHandler.  This connects to the default physics server.
        /// </summary>
        public HwDataHandler()
            : this("localhost")
        {
        }

        /// <summary>
        /// Construct a HwDataHandler.
        /// </summary>
        /// <param name="hostName">hostname of physics server to connect to.</param>
        public HwDataHandler(string hostName)
        {
            // Emitted only when the trace switch has info level enabled.
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "HwDataHandler("+hostName+")", "HwDataHandler");
            // The request must exist before any Execute; AddParameters then gives every variable a
            // value so the getters can cast before the first Execute.
            GetPhysicsInterface(hostName);

            AddParameters();
        }

        private string m_name;

        /// <summary>
        /// A registered IPhysicsServer service takes priority, and in that case hostName is
        /// ignored; the cast throws if the factory returns another request type.
        /// </summary>
        private void GetPhysicsInterface(string hostName)
        {
            PhysicsRequestFactory factory = null;
            
            IPhysicsServer mocPhysicsServer = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<IPhysicsServer>(); 
            if(mocPhysicsServer == null) 
                factory = new PhysicsRequestFactory(hostName); 
            else 
                factory = new PhysicsRequestFactory(mocPhysicsServer); 

            m_inputs = (HWCapabilityRequest)factory.ConstructRequest("HWCapability");
        }


        /// <summary>
        /// Capability slots start null because Execute treats null as "not yet filled"; the
        /// wideband MaxIFBw defaults (140e6, 160e6, 255e6 Hz) survive if no matching DIF entry is
        /// reported.
        /// </summary>
        private void AddParameters()
        {
            m_variables.Add(NameStrings.MaxElecAtten, 0.0);
            m_variables.Add(NameStrings.MaxMechAtten, 0.0);
            m_variables.Add(NameStrings.MaxElecAttenFreq, 0.0);

            m_variables.Add(NameStrings.FlattopRbwNoiseTable, new SortedList());
            m_variables.Add(NameStrings.GaussianRbwNoiseTable, new SortedList());

            m_variables.Add(NameStrings.SweptDIFT1Available, false);
            m_variables.Add(NameStrings.SweptDIFT2Available, false);
            m_variables.Add(NameStrings.DIFB10MAvailable, false);
            m_variables.Add(NameStrings.DIFB25MAvailable, false);
            m_variables.Add(NameStrings.DIFB40MAvailable, false);
            m_variables.Add(NameStrings.WBDIFAvailable, false);
            m_variables.Add(NameStrings.WBDIFExtendedAvailable, false);
            m_variables.Add(NameStrings.AuxWBDIFAvailable, false);

            m_variables.Add(NameStrings.SweptDIFT1Capabilities, null);
            m_variables.Add(NameStrings.SweptDIFT2Capabilities, null);
            m_variables.Add(NameStrings.DIFB10MCapabilities, null);
            m_variables.Add(NameStrings.DIFB25MCapabilities, null);
            m_variables.Add(NameStrings.DIFB40MCapabilities, null);
            m_variables.Add(NameStrings.WBDIFCapabilities, null);
            m_variables.Add(NameStrings.WBDIFExtendedCapabilities, null);
            m_variables.Add(NameStrings.AuxWBDIFCapabilities, null);

            m_variables.Add(NameStrings.ADCDitherHighAvail, false);
            m_variables.Add(NameStrings.WBDIFMaxIFBw, 140e6);
            m_variables.Add(NameStrings.WBDIFExtendedMaxIFBw, 160e6);
            m_variables.Add(NameStrings.AuxWBDIFMaxIFBw, 255e6);
        }

        [Category("Data"), Description("MaxElecAtten.")]
        public double MaxElecAtten
        {
            // Unboxes the stored value; it throws if something replaced it with a non-double.
            get { return (double)m_variables[HwDataHandler.NameStrings.MaxElecAtten].Value; }
        }

        [Category("Data"), Description("MaxMechAtten.")]
        public double MaxMechAtten
        {
            get { return (double)m_variables[HwDataHandler.NameStrings.MaxMechAtten].Value; }
        }

        [Category("Data"), Description("MaxElecAttenFreq.")]
        public double MaxElecAttenFreq
        {
            get { return (double)m_variables[HwDataHandler.NameStrings.MaxElecAttenFreq].Value; }
        }

        [Category("Data"), Description("FlattopRbwNoiseTable.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification="Avoids bugs in .NET InstrumentUI where SortedList isn't handled.")]
        public SortedList FlattopRbwNoiseTable
        {
            // Returns the stored list itself, so callers can change it; each Execute stores a new
            // instance, so a reference taken earlier keeps the older table.
            get { return (SortedList)m_variables[HwDataHandler.NameStrings.FlattopRbwNoiseTable].Value; }
        }

        [Category("Data"), Description("GaussianRbwNoiseTable.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification="Avoids bugs in .NET InstrumentUI where SortedList isn't handled.")]
        public SortedList GaussianRbwNoiseTable
        {
            // The list GetNearestGaussianRbw searches; it stays empty until Execute copies the
            // "Normal" table.
            get { return (SortedList)m_variables[HwDataHandler.NameStrings.GaussianRbwNoiseTable].Value; }
        }


        #endregion

        /// <summary>
        /// The request is disposed only on the explicit dispose path, but the reference is cleared
        /// on both paths before the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if(null != m_inputs)
                {
                    m_inputs.Dispose();
                }
            }
            m_inputs = null;
            
            base.Dispose(disposing);
        }

        #region IMAC Implementation

        #region IMac Members

        /// <summary>
        /// The Measurment is Synchronized and can use other synchronized MACs.
        /// </summary>
        public bool IsSynchronized
        {
            // Reports the engine as not synchronized, so it is not offered as a synchronized MAC.
            get { return false; }
        }

        /// <summary>
        /// The MAC has a Triggered event.
        /// </summary>
        public event EventHandler Triggered
        {
            // Subscriptions are discarded, so handlers attached to any of these events are never
            // called.
            add { }
            remove { }
        }

        /// <summary>
        /// The MAC has a WaitForTrigger event.
        /// </summary>
        public event EventHandler WaitForTrigger
        {
            add { }
            remove { }
        }

        /// <summary>
        /// The MAC has an Completed event.
        /// </summary>
        public event EventHandler Completed
        {
            add { }
            remove { }
        }

        /// <summary>
        /// The MAC has an Abort event.
        /// </summary>
        public event EventHandler Aborted
        {
            add { }
            remove { }
        }

        #endregion

        #region IMacEngine Members


        /// <summary>
        /// This ID number is used to identify the MAC in places such as trace timing.
        /// </summary>
        public int ID
        {
            // Identifies this engine in trace timing output.
            get { return m_Id; }
            set { m_Id = value; }
        }

        /// <summary>
        /// The Initialize method is called to provide a new MAC an opportunity to set itself up
        /// based on the settings of the old MAC.
        /// </summary>
        /// <param name="AcqHandler">The old MAC from which to configure the new one.</param>
        public void Initialize(IMac AcqHandler)
        {
        }

        /// <summary>
        /// A collection of Variables associated with the measurement.
        /// </summary>
        public IVariables Variables
        {
            // Returns the live collection, so callers see the values Execute writes.
            get { return m_variables; }
            // Assignment is ignored; the collection is created once with the object and never
            // replaced.
            set { 
                // Normal IVariables pattern downloads over existing Variables.  No normal MAC does that.
            }
        }


        /// <summary>
        /// Null until set; GetNearestGaussianRbw passes it as the tag of its empty-table assertion.
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        #endregion


        #region IMakeMeasurement Members

        /// <summary>
        /// Setup the Measurement (but do not take it).  
        /// </summary>
        public void Setup()
        {
            // To be correct could have one setup for measurement, but MOC style means just need this before executing.
        }

        /// <summary>
        /// Take the measurement using the setup already provided.
        /// </summary>
        public void Execute()
        {
            // Attenuation and noise tables are refreshed on every call, but capability slots are
            // filled only while null and are never reset, so a repeated Execute keeps the DIF
            // capabilities found by the first one.
            CompleteEventArgs cEvent = m_inputs.PreviewSettings();

            m_variables[NameStrings.MaxElecAtten].Value = cEvent.MaxElecAtten;
            m_variables[NameStrings.MaxMechAtten].Value = cEvent.MaxMechAtten;
            m_variables[NameStrings.MaxElecAttenFreq].Value = cEvent.MaxElecAttenFreq;
            // Make the list mutable.
            m_variables[NameStrings.FlattopRbwNoiseTable].Value = new SortedList((IDictionary)cEvent.RBWNoiseBW["Flattop"]);
            m_variables[NameStrings.GaussianRbwNoiseTable].Value = new SortedList((IDictionary)cEvent.RBWNoiseBW["Normal"]);

            // Each element is cast to Hashtable; names matching no case are skipped, and for
            // duplicate names the earliest entry in the list wins.
            foreach (Hashtable DIFEntry in cEvent.DIFCapability)
            {
                switch((String)DIFEntry[NameStrings.DIF_Name])
                {
                    // Three names share the 10M slot, so whichever of them appears first fills it.
                    case "Toronado":
                    case "ToronadoNominalIQ":
                    case "DIF10":
                        if(null == m_variables[NameStrings.DIFB10MCapabilities].Value)
                        {
                            m_variables[NameStrings.DIFB10MAvailable].Value = true;
                            // Clone gives the slot its own shallow copy, so the MaxIFBw override
                            // below changes the stored table, not the request's entry.
                            m_variables[NameStrings.DIFB10MCapabilities].Value = DIFEntry.Clone();
                        }
                        break;
                    case "ToronadoWidebandIQ":
                        if (null == m_variables[NameStrings.DIFB25MCapabilities].Value)
                        {
                            m_variables[NameStrings.DIFB25MAvailable].Value = true;
                            m_variables[NameStrings.DIFB25MCapabilities].Value = DIFEntry.Clone();
                        }
                        break;
                    // A DIF25 entry fills both the 10M and 25M slots if they are empty, each with
                    // a separate clone. For the order [DIF25, ToronadoWidebandIQ] both slots hold
                    // DIF25 data and the later entry is ignored.
                    case "DIF25":
                        if (null == m_variables[NameStrings.DIFB10MCapabilities].Value)
                        {
                            m_variables[NameStrings.DIFB10MAvailable].Value = true;
                            m_variables[NameStrings.DIFB10MCapabilities].Value = DIFEntry.Clone();
                        }
                        if (null == m_variables[NameStrings.DIFB25MCapabilities].Value)
                        {
                            m_variables[NameStrings.DIFB25MAvailable].Value = true;
                            m_variables[NameStrings.DIFB25MCapabilities].Value = DIFEntry.Clone();
                        }
                        break;
                    // The dither flag comes only from the first DIF40 entry, and only when it
                    // carries the key; otherwise it keeps its earlier value, false after
                    // construction.
                    case "DIF40":
                        if(null == m_variables[NameStrings.DIFB40MCapabilities].Value)
                        {
                            m_variables[NameStrings.DIFB40MAvailable].Value = true;
                            m_variables[NameStrings.DIFB40MCapabilities].Value = DIFEntry.Clone();

                            // Update ADC Dither availablity.
                            if (DIFEntry.ContainsKey("ADCDitherHighAvailable"))
                            {
                                // Unboxed as bool, so a non-bool value throws here.
                                m_variables[NameStrings.ADCDitherHighAvail].Value = (bool)DIFEntry["ADCDitherHighAvailable"];
                            }

                        }
                        break;
                    // The MaxIFBw value is copied as the raw object from the entry, replacing the
                    // 140e6 default.
                    case "WBDIF":
                        if(null == m_variables[NameStrings.WBDIFCapabilities].Value)
                        {
                            m_variables[NameStrings.WBDIFAvailable].Value = true;
                            m_variables[NameStrings.WBDIFCapabilities].Value = DIFEntry.Clone();
                            m_variables[NameStrings.WBDIFMaxIFBw].Value = DIFEntry[NameStrings.DIF_MaxIFBw];
                        }
                        break;
                    // Same pattern as WBDIF, replacing the 160e6 default.
                    case "WBDIF_Extended":
                        if (null == m_variables[NameStrings.WBDIFExtendedCapabilities].Value)
                        {
                            m_variables[NameStrings.WBDIFExtendedAvailable].Value = true;
                            m_variables[NameStrings.WBDIFExtendedCapabilities].Value = DIFEntry.Clone();
                            m_variables[NameStrings.WBDIFExtendedMaxIFBw].Value = DIFEntry[NameStrings.DIF_MaxIFBw];
                        }
                        break;
                    // Same pattern, replacing the 255e6 default.
                    case "AuxWBDIF":
                        if (null == m_variables[NameStrings.AuxWBDIFCapabilities].Value)
                        {
                            m_variables[NameStrings.AuxWBDIFAvailable].Value = true;
                            m_variables[NameStrings.AuxWBDIFCapabilities].Value = DIFEntry.Clone();
                            m_variables[NameStrings.AuxWBDIFMaxIFBw].Value = DIFEntry[NameStrings.DIF_MaxIFBw];
                        }
                        break;
                    // Swept slots are filled like the others but take no part in the arbitrary
                    // sample rate check.
                    case "SweptToronado":
                        if(null == m_variables[NameStrings.SweptDIFT1Capabilities].Value)
                        {
                            m_variables[NameStrings.SweptDIFT1Available].Value = true;
                            m_variables[NameStrings.SweptDIFT1Capabilities].Value = DIFEntry.Clone();
                        }
                        break;
                    case "SweptT2":
                        if(null == m_variables[NameStrings.SweptDIFT2Capabilities].Value)
                        {
                            m_variables[NameStrings.SweptDIFT2Available].Value = true;
                            m_variables[NameStrings.SweptDIFT2Capabilities].Value = DIFEntry.Clone();
                        }
                        break;
                }
            }

            // For STs the sample rate is significantly higher than the nominal IF.
            //  So we really can't analyze anything.
            Hashtable DIFB10M = m_variables[NameStrings.DIFB10MCapabilities].Value as Hashtable;
            if(DIFB10M != null)
            {
                const double DIF10MIfBw = 10e6;
                // Replaces the reported MaxIFBw in the stored clone with 10e6 Hz.
                DIFB10M[NameStrings.DIF_MaxIFBw] = DIF10MIfBw; // For ST, ignore the BB min/max, replace with true IF BW
            }
        }

        public void Abort()
        {
            // Forwards to the hardware request and has no other effect on this object.
            m_inputs.Abort();
        }

        /// <summary>
        /// Says whether the MAC is enabled for the run.
        /// </summary>
        /// <remarks>
        /// If false, the MAC acts as though it wasn't used.
        /// </remarks>
        public bool Enabled
        {
            // Always reports false, and assignments are ignored.
            get { return false; }
            set { }
        }


        /// <summary>
        /// Given a candidate EMI RBW, return the nearest RBW that is supported by the GaussianRbwNoiseTable.
        /// </summary>
        /// <param name="candidate"></param>
        /// <returns>The candidate if supported, else the next larger supported RBW, else the largest one.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public double GetNearestGaussianRbw(double candidate)
        {
            // Before any Execute the table is empty, so this fires a debug assertion tagged with
            // Name and returns NaN.
            if (GaussianRbwNoiseTable.Count == 0)
            {
                AssertUtil.DebugAssert(Name, false, "GaussianRbwNoistTable is empty");
                return double.NaN; 
            }
            // An exact key match returns the candidate unchanged.
            if (GaussianRbwNoiseTable.ContainsKey(candidate))
            {
                return candidate;
            }
            // SortedList iterates in ascending key order, so the first key above the candidate is
            // the next larger RBW. With keys {1e3, 3e3, 10e3}, 5e3 returns 10e3.
            foreach (DictionaryEntry d in GaussianRbwNoiseTable)
            {
                if ((double)d.Key > candidate)
                {
                    return (double)d.Key;
                }
            }

            // No key exceeds the candidate, so the largest is returned: with keys {1e3, 3e3,
            // 10e3}, 20e3 returns 10e3.
            return (double)GaussianRbwNoiseTable.GetKey(GaussianRbwNoiseTable.Count - 1);
        }

        /// <summary>
        /// Indicate if the instrument will support True Arbitrary Sample Rates
        /// </summary>
        /// <returns></returns>
        public bool IsArbitrarySampleRateEnabled()
        {
            // False before any Execute, since every IQ slot is still null.
            bool arbsrSupported = false;

            foreach (string difCap in m_difCapabilitiesForIQ)
            {
                // Empty slots are skipped, so only capability tables Execute actually stored are
                // examined.
                if (null != m_variables[difCap].Value )
                {
                    Hashtable difCapabilities = m_variables.SafeGetValue<Hashtable>(difCap);
                    // Any one IQ slot whose SampleRateEnabled reads true is enough; the loop stops
                    // at the first such slot.
                    if ((difCapabilities != null) && (difCapabilities.SafeGet<bool>(NameStrings.DIF_SampleRateEnabled)))
                    {
                        arbsrSupported = true;
                        break;
                    }
                }
            }

            // Stays false when no IQ slot reports SampleRateEnabled as true.
            return arbsrSupported;
        }

        #endregion

        #endregion
    }
}
