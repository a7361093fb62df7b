/*
 * Gives typed access to a shared IVariables name/value store. Each store-backed property looks up
 * a string key, casts the entry's Value to the property type, and writes back under the same key.
 * The constructor adds 32 keys with starting values; the other keys the properties use are read
 * from the store as it already stands. The averaging mode and count, and a group of Stored*
 * values, live in private fields instead of the store, and nothing in this class copies values
 * between those fields and their store keys. NeedSyncTrace is the only computed property: it
 * combines gate, zero-span and trigger settings with IoUtils.ZeroSpanAvailable().
 */
using System.Collections;
using Agilent.Common.MemoryManager;
using Agilent.Physics;
using System;
using Agilent.SA.GPSA;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Keysight.Physics;
using Keysight.SA.InstConfInterfaces;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Besides the store reference, the only state held here is the two averaging fields and the
    /// Stored* snapshot fields; every other property is a thin view over one store key.
    /// </summary>
    public class AcpVariables : IAcpVariables
    {
        /// <summary>
        /// Shared store behind most properties. Lookups go by key text, not property name, so other
        /// users of the store must use the exact key strings written below.
        /// </summary>
        IVariables _variables;
        /// <summary>
        /// Kept outside the store, so a change made through AverageMode is not visible to code that
        /// reads the store directly. The constructor sets it to EXP.
        /// </summary>
        private Aclr.AverageModeSelection _averageMode;
        /// <summary>
        /// Averaging count, also kept outside the store. The constructor sets it to 10, and nothing
        /// here checks the range, so zero or negative values are kept as given.
        /// </summary>
        private int _averageNumber;
        /// <summary>
        /// Snapshot of the three AverageType entries. It is its own three-element array, separate
        /// from the array the constructor adds to the store, so element writes to one do not show
        /// in the other.
        /// </summary>
        private Aclr.AverageTypeSelection[] _storedAverageType = new Aclr.AverageTypeSelection[3];
        /// <summary>
        /// The Stored* fields from here down hold saved copies of values that also have store
        /// properties. No code in this class fills or applies them, so callers must copy values in
        /// and out themselves.
        /// </summary>
        private double _storedCenterFrequency;
        private int _storedDataAmount;
        private bool _storedNoiseCorrectionState;
        private int _storedNumberOfValidPoints;
        private double _storedPowerReference;
        private double _storedPsdReference;
        /// <summary>
        /// Starts true, the same value the ReferenceAutoMode key gets in the constructor, so
        /// reading the snapshot before anything is saved gives the store's starting value.
        /// </summary>
        private bool _storedReferenceAutoMode = true;
        /// <summary>
        /// 100000 is also the starting value of the ResolutionBw_IbwSpeed key. If either default
        /// changes, change the other to keep them in step.
        /// </summary>
        private double _storedResolutionBandwidthForIbwSpeed = 100000;
        /// <summary>
        /// Starts at the enum's zero default, while the ResolutionBwType key starts at Gaussian. An
        /// unsaved snapshot therefore need not match the store's starting value.
        /// </summary>
        private AclrEnum.FilterType _storedResolutionBandwidthType;
        private double _storedSpan;
        /// <summary>
        /// Three entries, the same length as the TraceUpdateOn key's starting array. While it holds
        /// this initial array, element copies must keep to indexes 0 to 2, or they throw
        /// IndexOutOfRangeException.
        /// </summary>
        private bool[] _storedTraceUpdateOn = new bool[3];
        /// <summary>
        /// 1000000 is also the starting value of the VideoBw_IbwSpeed key.
        /// </summary>
        private double _storedVideoBandwidthForIbwSpeed = 1000000;

        /// <summary>
        /// Keeps the passed store without a null check, so a null store fails at the first Add with
        /// NullReferenceException. It then adds 32 keys with starting values and sets the two
        /// averaging fields last.
        /// </summary>
        public AcpVariables(IVariables variables)
        {
            _variables = variables;
            // A new array of three default AverageTypeSelection values. Indexes 0 to 2 line up
            // with the three StoredAverageType entries.
            _variables.Add("AverageType", new Aclr.AverageTypeSelection[3]);
            // Added as null. The double[] cast in BoundaryFrequencyArray passes a null reference
            // through, so readers must check for null before indexing.
            _variables.Add("BoundaryFrequencyArray", null);
            // The explicit double cast boxes a double, so the unboxing (double) cast in
            // ExternalAtten works. A plain 0 would box an int, and that getter would then throw
            // InvalidCastException.
            _variables.Add("ExternalAtten", (double) 0);
            _variables.Add("NeedGateSupport", false);
            _variables.Add("NeedZeroSpanTrace", false);
            // NoiseBandwidth starts at 1.0, boxed as a double for the same unboxing reason.
            _variables.Add("NoiseBandwidth", (double) 1);
            _variables.Add("NoiseCorrection", false);
            _variables.Add("NoiseCorrectionsAdaptive", false);
            _variables.Add("NoisePowerAcquisitionNeeded", false);
            // Boxed as an int, which matches the (int) cast in NumberOfValidPoints and the zero
            // default of StoredNumberOfValidPoints.
            _variables.Add("NumberOfValidPoints", 0);
            _variables.Add("PhaseNoiseOpt", 3);
            _variables.Add("PhysicsServerLocation", "localhost");
            // Added as null. The Hashtable getters PlatformDatabase and StatusBits return null
            // until a table is stored.
            _variables.Add("PlatformDatabase", null);
            _variables.Add("PowerReference", (double) 0);
            _variables.Add("PsdReference", (double) 0);
            _variables.Add("ReferenceAutoMode", true);
            _variables.Add("ResolutionBw_IbwSpeed", (double) 100000);
            // The key is spelled ResolutionBwType. A separate string-valued key spelled
            // ResolutionBWType is read by the ResolutionBWType property, and the constructor does
            // not add that key.
            _variables.Add("ResolutionBwType", AclrEnum.FilterType.Gaussian);
            // default(...) gives the zero value of PowerResolutionBandwidthMode, boxed as that
            // type so the cast in FpowRbwMode matches.
            _variables.Add("FpowRbwMode", default(PowerResolutionBandwidthMode));
            // The three spectrum traces, the sync trace and the zero-span trace all start as null.
            // Anything later written under these keys must be exactly the ArraySegmentEx type the
            // matching getter casts to, or the cast throws.
            _variables.Add("SpectrumTrace", null);
            _variables.Add("SpectrumTrace2", null);
            _variables.Add("SpectrumTrace3", null);
            _variables.Add("StatusBits", null);
            _variables.Add("SyncTrace", null);
            // Three all-false update flags, one for each index 0 to 2.
            _variables.Add("TraceUpdateOn", new bool[3]);
            _variables.Add("UseAcpPath", false);
            _variables.Add("VideoBw_IbwSpeed", (double) 1000000);
            _variables.Add("ZeroSpanTrace", null);
            // The channel result keys start as null. ChannelPower and ChannelPowerRaw cast to
            // double[] and ChannelResultsTable casts to ArrayList, so each getter returns null
            // until a result is stored.
            _variables.Add("ChannelPower", null);
            _variables.Add("ChannelResultsTable", null);
            _variables.Add("ChannelPowerRaw", null);
            // Added last, starting false.
            _variables.Add("BandLimitExtension", false);

            // The averaging defaults go into fields, not the store, so no store keys are created
            // for them here.
            _averageMode = Aclr.AverageModeSelection.EXP;
            _averageNumber = 10;
        }

        /// <summary>
        /// The constructor does not add the AmplitudeAdjustment key, so this reads whatever the
        /// store already holds under it. As with every value-type getter here, the unboxing cast
        /// throws NullReferenceException on a null entry and InvalidCastException on a value of any
        /// other type.
        /// </summary>
        public double AmplitudeAdjustment
        {
            get { return (double) _variables["AmplitudeAdjustment"].Value; }
            set { _variables["AmplitudeAdjustment"].Value = value; }
        }

        /// <summary>
        /// The key is the spaced text Average Counter, which differs from the property name. Other
        /// code must use that exact text to reach the same entry. AverageState uses Average State
        /// in the same way.
        /// </summary>
        public int AverageCounter
        {
            get { return (int) _variables["Average Counter"].Value; }
            set { _variables["Average Counter"].Value = value; }
        }

        /// <summary>
        /// Reads and writes only the field. Unlike most properties, the value never reaches the
        /// store.
        /// </summary>
        public Aclr.AverageModeSelection AverageMode
        {
            get { return _averageMode; }
            set { _averageMode = value; }
        }

        public int AverageNumber
        {
            get { return _averageNumber; }
            set { _averageNumber = value; }
        }

        public bool AverageState
        {
            get { return (bool) _variables["Average State"].Value; }
            set { _variables["Average State"].Value = value; }
        }

        /// <summary>
        /// Expects the three-element shape the constructor adds. The setter accepts an array of any
        /// length or null, and nothing here checks it.
        /// </summary>
        public Aclr.AverageTypeSelection[] AverageType
        {
            get { return (Aclr.AverageTypeSelection[]) _variables["AverageType"].Value; }
            set { _variables["AverageType"].Value = value; }
        }

        public double[] BoundaryFrequencyArray
        {
            get { return (double[]) _variables["BoundaryFrequencyArray"].Value; }
            set { _variables["BoundaryFrequencyArray"].Value = value; }
        }

        public double CenterFrequency
        {
            get { return (double) _variables["CenterFrequency"].Value; }
            set { _variables["CenterFrequency"].Value = value; }
        }

        public int DataAmount
        {
            get { return (int) _variables["DataAmount"].Value; }
            set { _variables["DataAmount"].Value = value; }
        }

        public string DataSourceLocation
        {
            get { return (string) _variables["DataSourceLocation"].Value; }
            set { _variables["DataSourceLocation"].Value = value; }
        }

        public PhysicsEnums.LocationType DataSourceLocationType
        {
            get { return (PhysicsEnums.LocationType) _variables["DataSourceLocationType"].Value; }
            set { _variables["DataSourceLocationType"].Value = value; }
        }

        public PhysicsEnums.SimulationType DataSourceSimulationType
        {
            get { return (PhysicsEnums.SimulationType) _variables["DataSourceSimulationType"].Value; }
            set { _variables["DataSourceSimulationType"].Value = value; }
        }

        public PhysicsEnums.DetectorMode DetectorMode
        {
            get { return (PhysicsEnums.DetectorMode) _variables["DetectorMode"].Value; }
            set { _variables["DetectorMode"].Value = value; }
        }

        /// <summary>
        /// The property name and key differ: this uses ElecAttenuation, and
        /// ElectricalAttenuationBypass uses ElecAttBypass.
        /// </summary>
        public double ElectricalAttenuation
        {
            get { return (double)_variables["ElecAttenuation"].Value; }
            set { _variables["ElecAttenuation"].Value = value; }
        }

        public bool ElectricalAttenuationBypass
        {
            get { return (bool) _variables["ElecAttBypass"].Value; }
            set { _variables["ElecAttBypass"].Value = value; }
        }

        public double ExternalAtten
        {
            get { return (double) _variables["ExternalAtten"].Value; }
            set { _variables["ExternalAtten"].Value = value; }
        }

        public double FrameTriggerOffsetOnce
        {
            get { return (double) _variables["FrameTrigOffsetOnce"].Value; }
            set { _variables["FrameTrigOffsetOnce"].Value = value; }
        }

        public double FrameTriggerPeriod
        {
            get { return (double) _variables["FrameTriggerPeriod"].Value; }
            set { _variables["FrameTriggerPeriod"].Value = value; }
        }

        /// <summary>
        /// The key is FrameTriggerSync, without the word Source that appears in the property name.
        /// NeedSyncTrace compares this value against RFBurst.
        /// </summary>
        public PhysicsEnums.PeriodTrigSyncSource FrameTriggerSyncSource
        {
            get { return (PhysicsEnums.PeriodTrigSyncSource)_variables["FrameTriggerSync"].Value; }
            set { _variables["FrameTriggerSync"].Value = value; }
        }

        /// <summary>
        /// Uses the key FrameTrigSyncGlichMaskLo, whose text does not follow the property name.
        /// Renaming either side separately breaks the link.
        /// </summary>
        public double FrameTrigSyncHoldoff
        {
            get { return (double) _variables["FrameTrigSyncGlichMaskLo"].Value; }
            set { _variables["FrameTrigSyncGlichMaskLo"].Value = value; }
        }

        public PhysicsEnums.GateControl GateControl
        {
            get { return (PhysicsEnums.GateControl) _variables["GateControl"].Value; }
            set { _variables["GateControl"].Value = value; }
        }

        public double GateDelay
        {
            get { return (double) _variables["GateDelay"].Value; }
            set { _variables["GateDelay"].Value = value; }
        }

        public PhysicsEnums.PhysicsGateDelayCompensation GateDelayCompensation
        {
            get { return (PhysicsEnums.PhysicsGateDelayCompensation) _variables["GateDelayCompensation"].Value; }
            set { _variables["GateDelayCompensation"].Value = value; }
        }

        public double GateHoldoff
        {
            get { return (double) _variables["GateHoldoff"].Value; }
            set { _variables["GateHoldoff"].Value = value; }
        }

        public bool GateHoldoffAuto
        {
            get { return (bool) _variables["GateHoldoffAuto"].Value; }
            set { _variables["GateHoldoffAuto"].Value = value; }
        }

        /// <summary>
        /// GateLength uses the key GateDuration.
        /// </summary>
        public double GateLength
        {
            get { return (double) _variables["GateDuration"].Value; }
            set { _variables["GateDuration"].Value = value; }
        }

        public double GateLevel
        {
            get { return (double) _variables["GateLevel"].Value; }
            set { _variables["GateLevel"].Value = value; }
        }

        public PhysicsEnums.GatePolarity GatePolarity
        {
            get { return (PhysicsEnums.GatePolarity) _variables["GatePolarity"].Value; }
            set { _variables["GatePolarity"].Value = value; }
        }

        /// <summary>
        /// NeedSyncTrace also reads this value and goes on only when it is Period.
        /// </summary>
        public PhysicsEnums.GateSource GateSource
        {
            get { return (PhysicsEnums.GateSource) _variables["GateSource"].Value; }
            set { _variables["GateSource"].Value = value; }
        }

        public bool GateState
        {
            get { return (bool) _variables["GateState"].Value; }
            set { _variables["GateState"].Value = value; }
        }

        public PhysicsEnums.GateMethod GateMethod
        {
            get { return (PhysicsEnums.GateMethod) _variables["GateMethod"].Value; }
            set { _variables["GateMethod"].Value = value; }
        }

        /// <summary>
        /// A bool stored under IfHighGain. IFGainAuto uses IfGainAuto and IFGainOffset uses
        /// IFGainOffset, so the capitalisation of the keys is not uniform.
        /// </summary>
        public bool IFGain
        {
            get { return (bool)_variables["IfHighGain"].Value; }
            set { _variables["IfHighGain"].Value = value; }
        }

        public bool IFGainAuto
        {
            get { return (bool) _variables["IfGainAuto"].Value; }
            set { _variables["IfGainAuto"].Value = value; }
        }

        public int IFGainOffset
        {
            get { return (int) _variables["IFGainOffset"].Value; }
            set { _variables["IFGainOffset"].Value = value; }
        }

        public PhysicsEnums.LOMode LOMode
        {
            get { return (PhysicsEnums.LOMode) _variables["LOMode"].Value; }
            set { _variables["LOMode"].Value = value; }
        }

        public bool LowBandSwitchBypass
        {
            get { return (bool) _variables["LowBandSwitchBypass"].Value; }
            set { _variables["LowBandSwitchBypass"].Value = value; }
        }

        public double MechanicalAttenuation
        {
            get { return (double) _variables["MechAttenuation"].Value; }
            set { _variables["MechAttenuation"].Value = value; }
        }

        public bool NeedGateSupport
        {
            get { return (bool) _variables["NeedGateSupport"].Value; }
            set { _variables["NeedGateSupport"].Value = value; }
        }

        /// <summary>
        /// Computed on every read, with no setter and no key of its own. Example: GateState false,
        /// NeedZeroSpanTrace true, GateSource Period and sync source RFBurst give whatever
        /// IoUtils.ZeroSpanAvailable() returns. With any other GateSource the result is false, and
        /// IoUtils is not called.
        /// </summary>
        public bool NeedSyncTrace
        {
            get
            {
                // The || short-circuits, so when GateState is true the NeedZeroSpanTrace key is
                // not read. GateState reads a key that the constructor does not add.
                if (GateState || NeedZeroSpanTrace)
                {
                    // The && short-circuits, so FrameTriggerSyncSource is read only when the gate
                    // source is Period.
                    if (GateSource == PhysicsEnums.GateSource.Period && FrameTriggerSyncSource == PhysicsEnums.PeriodTrigSyncSource.RFBurst)
                    {
                        // The availability check runs on each read, and its result is not cached
                        // in the store.
                        return IoUtils.ZeroSpanAvailable();
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Starts false from the constructor. Setting it true is one of the two ways into the
        /// checks in NeedSyncTrace.
        /// </summary>
        public bool NeedZeroSpanTrace
        {
            get { return (bool) _variables["NeedZeroSpanTrace"].Value; }
            set { _variables["NeedZeroSpanTrace"].Value = value; }
        }

        public double NoiseBandwidth
        {
            get { return (double) _variables["NoiseBandwidth"].Value; }
            set { _variables["NoiseBandwidth"].Value = value; }
        }

        /// <summary>
        /// There are two separate keys. NoiseCorrection is added with false. Noise Corrections,
        /// with a space, is read by NoiseCorrections below, and the constructor does not add it.
        /// StoredNoiseCorrectionState sits beside this one.
        /// </summary>
        public bool NoiseCorrection
        {
            get { return (bool) _variables["NoiseCorrection"].Value; }
            set { _variables["NoiseCorrection"].Value = value; }
        }

        public bool NoiseCorrections
        {
            get { return (bool) _variables["Noise Corrections"].Value; }
            set { _variables["Noise Corrections"].Value = value; }
        }

        public bool NoiseCorrectionsAdaptive
        {
            get { return (bool) _variables["NoiseCorrectionsAdaptive"].Value; }
            set { _variables["NoiseCorrectionsAdaptive"].Value = value; }
        }

        /// <summary>
        /// The property name is shortened, but the key is NoisePowerAcquisitionNeeded, added with
        /// false.
        /// </summary>
        public bool NoisePowAcqNeeded
        {
            get { return (bool) _variables["NoisePowerAcquisitionNeeded"].Value; }
            set { _variables["NoisePowerAcquisitionNeeded"].Value = value; }
        }

        public int NumberOfValidPoints
        {
            get { return (int) _variables["NumberOfValidPoints"].Value; }
            set { _variables["NumberOfValidPoints"].Value = value; }
        }

        public int PhaseNoiseOpt
        {
            get { return (int) _variables["PhaseNoiseOpt"].Value; }
            set { _variables["PhaseNoiseOpt"].Value = value; }
        }

        /// <summary>
        /// Starts as localhost. Any string, including null, can be set, and nothing here validates
        /// it.
        /// </summary>
        public string PhysicsServerLocation
        {
            get { return (string) _variables["PhysicsServerLocation"].Value; }
            set { _variables["PhysicsServerLocation"].Value = value; }
        }

        public Hashtable PlatformDatabase
        {
            get { return (Hashtable) _variables["PlatformDatabase"].Value; }
            set { _variables["PlatformDatabase"].Value = value; }
        }

        public double PowerReference
        {
            get { return (double) _variables["PowerReference"].Value; }
            set { _variables["PowerReference"].Value = value; }
        }

        public PhysicsEnums.PreAmpMode PreAmpMode
        {
            get { return (PhysicsEnums.PreAmpMode) _variables["PreAmpMode"].Value; }
            set { _variables["PreAmpMode"].Value = value; }
        }

        public double PreSelectorOffset
        {
            get { return (double) _variables["PreSelectorOffset"].Value; }
            set { _variables["PreSelectorOffset"].Value = value; }
        }

        public double PsdReference
        {
            get { return (double) _variables["PsdReference"].Value; }
            set { _variables["PsdReference"].Value = value; }
        }

        public bool ReferenceAutoMode
        {
            get { return (bool) _variables["ReferenceAutoMode"].Value; }
            set { _variables["ReferenceAutoMode"].Value = value; }
        }

        public double ReferenceLevel
        {
            get { return (double) _variables["ReferenceLevel"].Value; }
            set { _variables["ReferenceLevel"].Value = value; }
        }

        public double ResolutionBW
        {
            get { return (double) _variables["ResolutionBW"].Value; }
            set { _variables["ResolutionBW"].Value = value; }
        }

        public double ResolutionBw_IbwSpeed
        {
            get { return (double) _variables["ResolutionBw_IbwSpeed"].Value; }
            set { _variables["ResolutionBw_IbwSpeed"].Value = value; }
        }

        /// <summary>
        /// String-typed under ResolutionBWType. In text it differs from the FilterType key
        /// ResolutionBwType below only by letter case. The two properties return different types,
        /// so swapping them throws at the cast.
        /// </summary>
        public string ResolutionBWType
        {
            get { return (string) _variables["ResolutionBWType"].Value; }
            set { _variables["ResolutionBWType"].Value = value; }
        }

        /// <summary>
        /// Enum-typed and starts at Gaussian. StoredResolutionBandwidthType is the snapshot field
        /// beside it.
        /// </summary>
        public AclrEnum.FilterType ResolutionBwType
        {
            get { return (AclrEnum.FilterType) _variables["ResolutionBwType"].Value; }
            set { _variables["ResolutionBwType"].Value = value; }
        }

        public PowerResolutionBandwidthMode FpowRbwMode
        {
            get { return (PowerResolutionBandwidthMode) _variables["FpowRbwMode"].Value; }
            set { _variables["FpowRbwMode"].Value = value; }
        }

        /// <summary>
        /// Reads a Guid from a key the constructor does not add, so the store must already hold a
        /// boxed Guid there.
        /// </summary>
        public Guid ResourceLock
        {
            get { return (Guid) _variables["ResourceLock"].Value; }
            set { _variables["ResourceLock"].Value = value; }
        }

        public RfBurstTriggerBandwidth RFBurstTriggerBandwidth
        {
            get { return (RfBurstTriggerBandwidth) _variables["RfBurstTriggerBandwidth"].Value; }
            set { _variables["RfBurstTriggerBandwidth"].Value = value; }
        }

        public RfBurstTriggerLevelType RFBurstTriggerLevelType
        {
            get { return (RfBurstTriggerLevelType) _variables["RfBurstTriggerLevelType"].Value; }
            set { _variables["RfBurstTriggerLevelType"].Value = value; }
        }

        public double ScalePerDiv
        {
            get { return (double) _variables["ScalePerDiv"].Value; }
            set { _variables["ScalePerDiv"].Value = value; }
        }

        public double SecondInputAttenuation
        {
            get { return (double) _variables["SecondInputAttenuation"].Value; }
            set { _variables["SecondInputAttenuation"].Value = value; }
        }

        public bool SignalIdActive
        {
            get { return (bool) _variables["SignalIdActive"].Value; }
            set { _variables["SignalIdActive"].Value = value; }
        }

        public double Span
        {
            get { return (double) _variables["Span"].Value; }
            set { _variables["Span"].Value = value; }
        }

        /// <summary>
        /// SpectrumTrace, SpectrumTrace2 and SpectrumTrace3 hold float segments, while SyncTrace
        /// and ZeroSpanTrace hold double segments. Mixing the element types under one key makes the
        /// getter's cast throw.
        /// </summary>
        public ArraySegmentEx<float> SpectrumTrace
        {
            get { return (ArraySegmentEx<float>) _variables["SpectrumTrace"].Value; }
            set { _variables["SpectrumTrace"].Value = value; }
        }

        public ArraySegmentEx<float> SpectrumTrace2
        {
            get { return (ArraySegmentEx<float>) _variables["SpectrumTrace2"].Value; }
            set { _variables["SpectrumTrace2"].Value = value; }
        }

        public ArraySegmentEx<float> SpectrumTrace3
        {
            get { return (ArraySegmentEx<float>) _variables["SpectrumTrace3"].Value; }
            set { _variables["SpectrumTrace3"].Value = value; }
        }
        /// <summary>
        /// Added as null, so the getter returns null until a table is set.
        /// </summary>
        public Hashtable StatusBits
        {
            get { return (Hashtable) _variables["StatusBits"].Value; }
            set { _variables["StatusBits"].Value = value; }
        }

        public double SweepTime
        {
            get { return (double) _variables["SweepTime"].Value; }
            set { _variables["SweepTime"].Value = value; }
        }

        public PhysicsEnums.SweepTimeAutoRule SweepTimeAutoRule
        {
            get { return (PhysicsEnums.SweepTimeAutoRule) _variables["SweepTimeAutoRule"].Value; }
            set { _variables["SweepTimeAutoRule"].Value = value; }
        }

        public bool IfDithering
        {
            get { return (bool) _variables["IfDithering"].Value; }
            set { _variables["IfDithering"].Value = value; }
        }

        public bool ImageProtection
        {
            get { return (bool)_variables["ImageProtection"].Value; }
            set { _variables["ImageProtection"].Value = value; }
        }

        public ImageProtectMode ImageProtect
        {
            get { return (ImageProtectMode)_variables["ImageProtect"].Value; }
            set { _variables["ImageProtect"].Value = value; }
        }

        /// <summary>
        /// The constructor does not add this key, so the TraceType[] comes from whatever the store
        /// already holds.
        /// </summary>
        public TraceType[] ActiveTraceType
        {
            get { return (TraceType[]) _variables["ActiveTraceType"].Value; }
            set { _variables["ActiveTraceType"].Value = value; }
        }

        public double FftOverlapRatio
        {
            get { return (double) _variables["FftOverlapRatio"].Value; }
            set { _variables["FftOverlapRatio"].Value = value; }
        }

        public ArraySegmentEx<double> SyncTrace
        {
            get { return (ArraySegmentEx<double>) _variables["SyncTrace"].Value; }
            set { _variables["SyncTrace"].Value = value; }
        }

        /// <summary>
        /// Starts as the three-flag array from the constructor. The setter can replace it with an
        /// array of another length, and nothing here checks the length.
        /// </summary>
        public bool[] TraceUpdateOn
        {
            get { return (bool[]) _variables["TraceUpdateOn"].Value; }
            set { _variables["TraceUpdateOn"].Value = value; }
        }

        /// <summary>
        /// Uses the key AutoTrigger, and TriggerAutoTime uses AutoTriggerTime. Neither key follows
        /// its property name.
        /// </summary>
        public bool TriggerAutoState
        {
            get { return (bool)_variables["AutoTrigger"].Value; }
            set { _variables["AutoTrigger"].Value = value; }
        }
  
        public double TriggerAutoTime
        {
            get { return (double) _variables["AutoTriggerTime"].Value; }
            set { _variables["AutoTriggerTime"].Value = value; }
        }

        public double TriggerDelay
        {
            get { return (double) _variables["TriggerDelay"].Value; }
            set { _variables["TriggerDelay"].Value = value; }
        }

        public bool TriggerDelayState
        {
            get { return (bool) _variables["TriggerDelayState"].Value; }
            set { _variables["TriggerDelayState"].Value = value; }
        }

        public double TriggerHoldoff
        {
            get { return (double) _variables["TriggerHoldoff"].Value; }
            set { _variables["TriggerHoldoff"].Value = value; }
        }

        public bool TriggerHoldoffMode
        {
            get { return (bool) _variables["TriggerHoldoffMode"].Value; }
            set { _variables["TriggerHoldoffMode"].Value = value; }
        }

        public double TriggerLevel
        {
            get { return (double) _variables["TriggerLevel"].Value; }
            set { _variables["TriggerLevel"].Value = value; }
        }

        public PhysicsEnums.TriggerSlope TriggerSlope
        {
            get { return (PhysicsEnums.TriggerSlope) _variables["TriggerSlope"].Value; }
            set { _variables["TriggerSlope"].Value = value; }
        }

        public PhysicsEnums.TriggerSource TriggerSource
        {
            get { return (PhysicsEnums.TriggerSource) _variables["TriggerSource"].Value; }
            set { _variables["TriggerSource"].Value = value; }
        }

        /// <summary>
        /// The three TV trigger keys contain spaces and differ from their property names.
        /// </summary>
        public TVTriggerField TvTriggerField
        {
            get { return (TVTriggerField) _variables["TV Trigger Field"].Value; }
            set { _variables["TV Trigger Field"].Value = value; }
        }

        public int TvTriggerLine
        {
            get { return (int) _variables["TV Trigger Line"].Value; }
            set { _variables["TV Trigger Line"].Value = value; }
        }

        public TVTriggerStandard TvTriggerStandard
        {
            get { return (TVTriggerStandard) _variables["TV Trigger Standard"].Value; }
            set { _variables["TV Trigger Standard"].Value = value; }
        }

        public bool UseAcpPath
        {
            get { return (bool)_variables["UseAcpPath"].Value; }
            set { _variables["UseAcpPath"].Value = value; }
        }

        /// <summary>
        /// The key spells UsePreSelector with a capital S, which differs from the property name.
        /// </summary>
        public bool UsePreselector
        {
            get { return (bool)_variables["UsePreSelector"].Value; }
            set { _variables["UsePreSelector"].Value = value; }
        }

        /// <summary>
        /// Starts at 1000000, the same as StoredVideoBandwidthForIbwSpeed.
        /// </summary>
        public double VideoBw_IbwSpeed
        {
            get { return (double)_variables["VideoBw_IbwSpeed"].Value; }
            set { _variables["VideoBw_IbwSpeed"].Value = value; }
        }

        public double ZeroSpanStartTime
        {
            get { return (double) _variables["ZeroSpanStartTime"].Value; }
            set { _variables["ZeroSpanStartTime"].Value = value; }
        }

        public double ZeroSpanSweepTime
        {
            get { return (double) _variables["ZeroSpanSweepTime"].Value; }
            set { _variables["ZeroSpanSweepTime"].Value = value; }
        }

        /// <summary>
        /// Added as null in the constructor, like SyncTrace. NeedZeroSpanTrace is a separate bool
        /// flag, not tied to this value by any code here.
        /// </summary>
        public ArraySegmentEx<double> ZeroSpanTrace
        {
            get { return (ArraySegmentEx<double>) _variables["ZeroSpanTrace"].Value; }
            set { _variables["ZeroSpanTrace"].Value = value; }
        }

        /// <summary>
        /// FeGain uses the key FrontEndGain, and FeGainMode uses FrontEndGainMode.
        /// </summary>
        public double FeGain
        {
            get { return (double)_variables["FrontEndGain"].Value; }
            set { _variables["FrontEndGain"].Value = value; }
        }

        public ManualAutoOff FeGainMode
        {
            get { return (ManualAutoOff) _variables["FrontEndGainMode"].Value; }
            set { _variables["FrontEndGainMode"].Value = value; }
        }

        /// <summary>
        /// The getter goes through SafeGetValue instead of the indexer-and-cast used everywhere
        /// else, while the setter uses the plain indexer.
        /// </summary>
        public IRFInputPowerRange RFInputPowerRange
        {
            get { return _variables.SafeGetValue<IRFInputPowerRange>("RFInputPowerRange"); }
            set { _variables["RFInputPowerRange"].Value = value; }
        }
        /// <summary>
        /// Added last in the constructor, starting false.
        /// </summary>
        public bool BandLimitExtension
        {
            get { return (bool)_variables["BandLimitExtension"].Value; }
            set { _variables["BandLimitExtension"].Value = value; }
        }

        /// <summary>
        /// Returns the field's array itself, so element writes by a caller change the snapshot
        /// directly. The setter replaces the whole array, of any length or null.
        /// </summary>
        public Aclr.AverageTypeSelection[] StoredAverageType
        {
            get { return _storedAverageType; }
            set { _storedAverageType = value; }
        }

        public double StoredCenterFrequency
        {
            get { return _storedCenterFrequency; }
            set { _storedCenterFrequency = value; }
        }

        public int StoredDataAmount
        {
            get { return _storedDataAmount; }
            set { _storedDataAmount = value; }
        }

        public bool StoredNoiseCorrectionState
        {
            get { return _storedNoiseCorrectionState; }
            set { _storedNoiseCorrectionState = value; }
        }

        /// <summary>
        /// Starts at 0, the same as the NumberOfValidPoints key, so an unsaved snapshot matches the
        /// store's starting value.
        /// </summary>
        public int StoredNumberOfValidPoints
        {
            get { return _storedNumberOfValidPoints; }
            set { _storedNumberOfValidPoints = value; }
        }

        /// <summary>
        /// StoredPowerReference and StoredPsdReference both start at 0.0, matching the
        /// PowerReference and PsdReference keys.
        /// </summary>
        public double StoredPowerReference
        {
            get { return _storedPowerReference; }
            set { _storedPowerReference = value; }
        }

        public double StoredPsdReference
        {
            get { return _storedPsdReference; }
            set { _storedPsdReference = value; }
        }

        public bool StoredReferenceAutoMode
        {
            get { return _storedReferenceAutoMode; }
            set { _storedReferenceAutoMode = value; }
        }

        public double StoredResolutionBandwidthForIbwSpeed
        {
            get { return _storedResolutionBandwidthForIbwSpeed; }
            set { _storedResolutionBandwidthForIbwSpeed = value; }
        }

        public AclrEnum.FilterType StoredResolutionBandwidthType
        {
            get { return _storedResolutionBandwidthType; }
            set { _storedResolutionBandwidthType = value; }
        }

        public double StoredSpan
        {
            get { return _storedSpan; }
            set { _storedSpan = value; }
        }

        /// <summary>
        /// Returns the field's array itself, as StoredAverageType does, so a caller that saves by
        /// assigning the live TraceUpdateOn array shares one array object with it.
        /// </summary>
        public bool[] StoredTraceUpdateOn
        {
            get { return _storedTraceUpdateOn; }
            set { _storedTraceUpdateOn = value; }
        }

        public double StoredVideoBandwidthForIbwSpeed
        {
            get { return _storedVideoBandwidthForIbwSpeed; }
            set { _storedVideoBandwidthForIbwSpeed = value; }
        }

        /// <summary>
        /// An ArrayList that starts null, so readers must check for null before enumerating.
        /// </summary>
        public ArrayList ChannelResultsTable
        {
            get { return (ArrayList)_variables["ChannelResultsTable"].Value; }
            set { _variables["ChannelResultsTable"].Value = value; }
        }

        /// <summary>
        /// A double[] that starts null, under a key separate from ChannelPower.
        /// </summary>
        public double[] ChannelPowerRaw
        {
            get { return (double[])_variables["ChannelPowerRaw"].Value; }
            set { _variables["ChannelPowerRaw"].Value = value; }
        }

        /// <summary>
        /// A double[] that starts null. It is separate from ChannelPowerRaw, and nothing here
        /// derives one from the other.
        /// </summary>
        public double[] ChannelPower
        {
            get { return (double[])_variables["ChannelPower"].Value; }
            set { _variables["ChannelPower"].Value = value; }
        }
    }
}
