/*
 * Keeps the list sequencer's measurement settings as named entries in the inherited m_Variables
 * store and exposes many of them as typed properties. ConstructBasicMeasVariables and
 * ConstructMeasSetupVariables seed each entry with a starting value. Each property getter looks an
 * entry up by key and unboxes its Value to the property's type, and each setter stores a new boxed
 * value under the same key. The properties therefore depend on ConstructMeasSetupVariables having
 * run first, and each key must be spelled the same in the seeding call and in the property. A
 * nested holder pins a float sample array in memory together with its analysis and acquisition
 * descriptors until Reset releases it.
 */
namespace Agilent.SA.MAC
{
    using Agilent.Common.MemoryManager;
    using Agilent.SA.GPSA;
    using Agilent.SA.MAC.Sequencer;
    using Agilent.SA.Types;
    using System;
    using System.Runtime.InteropServices;

    public partial class ListSequencerMac : MacLseqMeasBase
    {
        /// <summary>
        /// Seeds the defaults for the basic measurements and the filter, detector and channel
        /// settings; none of the properties below reads these keys. Because Add takes an object,
        /// each literal's type becomes the stored type: 1, 2, 200 and 0 box as int, while
        /// 25000000.0 or 0.05 box as double. Any later unboxing must use that same type, so casting
        /// the boxed 200 of "Basic EVM Meas Interval" straight to double would throw
        /// InvalidCastException.
        /// </summary>
        protected void ConstructBasicMeasVariables()
        {
            // The same 25000000.0 starting value is also used for the IQ data, TxPower "None", EVM
            // and generic filter bandwidth entries below, so each measurement holds its own copy
            // and changing one leaves the others as they are.
            base.m_Variables.Add("Basic Phase Error Digital IF BW", 25000000.0);
            base.m_Variables.Add("Basic Freq Error Limit", 0.05);
            base.m_Variables.Add("Basic Freq Error Limit State", true);
            // Enum-typed entries box as their enum type, so code reading them back must cast to
            // ListSequencerBasicDiscretePAvTMeasType or ListSequencerDiscretePAvTFilterType, not
            // to int.
            base.m_Variables.Add("Basic Discrete PAvT Measurement Type", ListSequencerBasicDiscretePAvTMeasType.SlotMeasurement);
            base.m_Variables.Add("Basic Discrete PAvT Filter Type", ListSequencerDiscretePAvTFilterType.OnAir);
            base.m_Variables.Add("Filter Type", ListSequencerBandwidthFilterType.GaussianChannelFilter);
            base.m_Variables.Add("Filter BW", 25000000.0);
            base.m_Variables.Add("Filter Alpha", 0.22);
            // Stored as int, unlike the double-valued entries around it.
            base.m_Variables.Add("Basic Discrete PAvT Step Count", 1);
            // Seeded with null, so the seed fixes no value type for this key or the next; the
            // first value stored decides it.
            base.m_Variables.Add("Basic Discrete PAvT Interval Center Time", null);
            base.m_Variables.Add("Basic Discrete PAvT Interval Width", null);
            base.m_Variables.Add("Basic IQ Data Measurement Type", ListSequencerBasicIQDataMeasType.SlowCapture);
            base.m_Variables.Add("Basic IQ Data Digital IF BW", 25000000.0);
            base.m_Variables.Add("Basic IQ Data Min Sample Rate", 80000000.0);
            base.m_Variables.Add("Basic IQ Data RF Input Impedance", 50.0);
            base.m_Variables.Add("Basic TxPower Upper Limit", 9.0);
            base.m_Variables.Add("Basic TxPower Lower Limit", -10.0);
            base.m_Variables.Add("Basic TxPower Upper Limit State", true);
            base.m_Variables.Add("Basic TxPower Lower Limit State", true);
            // The TxPower block keeps one set of settings per format named in the keys: None,
            // GsmEdge, WcdmaHspa, Cdma2000, OnexEvdo and Tdscdma. Each format gets a digital IF
            // bandwidth, a filter choice, a filter bandwidth and a filter alpha.
            base.m_Variables.Add("Basic TxPower None Digital IF BW", 25000000.0);
            base.m_Variables.Add("Basic TxPower GsmEdge Digital IF BW", 510000.0);
            base.m_Variables.Add("Basic TxPower WcdmaHspa Digital IF BW", 7680000.0);
            base.m_Variables.Add("Basic TxPower Cdma2000 Digital IF BW", 2457600.0);
            base.m_Variables.Add("Basic TxPower OnexEvdo Digital IF BW", 2457600.0);
            base.m_Variables.Add("Basic TxPower Tdscdma Digital IF BW", 2048000.0);
            base.m_Variables.Add("Basic TxPower None Filter Type", ListSequencerBandwidthFilterType.GaussianChannelFilter);
            base.m_Variables.Add("Basic TxPower GsmEdge Filter Type", ListSequencerBandwidthFilterType.GaussianChannelFilter);
            // WcdmaHspa and Tdscdma keep a bool RRC filter state instead of a
            // ListSequencerBandwidthFilterType entry. Code that picks a filter by format must read
            // a different key, of a different type, for these two formats.
            base.m_Variables.Add("Basic TxPower WcdmaHspa RRC Filter State", true);
            // Cdma2000 and OnexEvdo start on the RRC filter type, while None and GsmEdge start on
            // the Gaussian channel filter.
            base.m_Variables.Add("Basic TxPower Cdma2000 Filter Type", ListSequencerBandwidthFilterType.RRCFilter);
            base.m_Variables.Add("Basic TxPower OnexEvdo Filter Type", ListSequencerBandwidthFilterType.RRCFilter);
            base.m_Variables.Add("Basic TxPower Tdscdma RRC Filter State", true);
            base.m_Variables.Add("Basic TxPower None Filter BW", 25000000.0);
            base.m_Variables.Add("Basic TxPower GsmEdge Filter BW", 510000.0);
            base.m_Variables.Add("Basic TxPower WcdmaHspa Filter BW", 3840000.0);
            base.m_Variables.Add("Basic TxPower Cdma2000 Filter BW", 1230000.0);
            base.m_Variables.Add("Basic TxPower OnexEvdo Filter BW", 1230000.0);
            base.m_Variables.Add("Basic TxPower Tdscdma Filter BW", 1280000.0);
            // All six formats start with the same 0.22 alpha, the same value as the generic
            // "Filter Alpha" and "RrcFilterAlpha" entries.
            base.m_Variables.Add("Basic TxPower None Filter Alpha", 0.22);
            base.m_Variables.Add("Basic TxPower GsmEdge Filter Alpha", 0.22);
            base.m_Variables.Add("Basic TxPower WcdmaHspa Filter Alpha", 0.22);
            base.m_Variables.Add("Basic TxPower Cdma2000 Filter Alpha", 0.22);
            base.m_Variables.Add("Basic TxPower OnexEvdo Filter Alpha", 0.22);
            base.m_Variables.Add("Basic TxPower Tdscdma Filter Alpha", 0.22);
            base.m_Variables.Add("Basic Evm Digital IF BW", 25000000.0);
            // The EVM entries mix types: an enum format and reference filter, int code word
            // length, measurement interval and sync mode, a bool IQ offset switch, and double
            // alpha, symbol rate and limits.
            base.m_Variables.Add("Basic EVM Flexible Modulation Format", ListSequencerBasicEvmModulationFormat.OQPSK);
            base.m_Variables.Add("Basic EVM Code Word Length", 2);
            base.m_Variables.Add("Basic EVM Compensate IQ Offset", false);
            base.m_Variables.Add("Basic EVM Alpha", 0.9);
            base.m_Variables.Add("Basic EVM Ref Filter", ListSequencerBasicEvmRefFilter.HALF_SINE);
            base.m_Variables.Add("Basic EVM Symbol Rate", 1000000.0);
            base.m_Variables.Add("Basic EVM Meas Interval", 200);
            base.m_Variables.Add("Basic EVM Limit Freq Error", 40.0);
            base.m_Variables.Add("Basic EVM Limit Symbol Clock Error", 40.0);
            base.m_Variables.Add("Basic EVM Limit Rms Evm", 35.0);
            base.m_Variables.Add("Basic EVM Sync Mode", 0);
            base.m_Variables.Add("RrcFilterState", false);
            base.m_Variables.Add("RrcFilterAlpha", 0.22);
            // The channel and offset detectors start on different modes, Average and Peak.
            base.m_Variables.Add("ChannelDetector", PhysicsEnums.DetectorMode.Average);
            base.m_Variables.Add("OffsetDetector", PhysicsEnums.DetectorMode.Peak);
            base.m_Variables.Add("VbwAvgType", AverageType.Rms);
            base.m_Variables.Add("VbwAvgTypeAuto", true);
            // The entries from here to "OffsetSide" hold enum values from the Agilent.SA.MAC.Sem
            // namespace, written out by full name.
            base.m_Variables.Add("Display", Agilent.SA.MAC.Sem.Display.ABSPeakFreq);
            base.m_Variables.Add("LimitLine", MiscEnums.OnOff.On);
            base.m_Variables.Add("MeasType", Agilent.SA.MAC.Sem.RefType.TPRef);
            base.m_Variables.Add("FailMask", Agilent.SA.MAC.Sem.FailMask.ABSolute);
            base.m_Variables.Add("OffsetSide", Agilent.SA.MAC.Sem.OffsetSide.Both);
            base.m_Variables.Add("PassFail", MiscEnums.OnOff.On);
            base.m_Variables.Add("ChanIntegBw", 3840000.0);
            base.m_Variables.Add("ChanSpan", 5000000.0);
            base.m_Variables.Add("ChanSweepTime", 0.1);
            base.m_Variables.Add("ChanSweepTimeState", true);
            base.m_Variables.Add("ChanResBw", 30000.0);
            base.m_Variables.Add("ChanFilterType", Agilent.SA.MAC.Sem.FilterType.Gaussian);
            base.m_Variables.Add("ChanVideoBw", 30000.0);
            // The three channel reference levels share one starting value, and "ChanPwrRefState"
            // starts true.
            base.m_Variables.Add("ChanPwrRef", -999.0);
            base.m_Variables.Add("ChanPSDRef", -999.0);
            base.m_Variables.Add("ChanPeakRef", -999.0);
            base.m_Variables.Add("ChanPwrRefState", true);
            base.m_Variables.Add("ChanNoiseBwRatio", 1.06);
            // Stores a new array of six OffsetParameters elements, each holding the default value
            // of that type until something assigns it.
            base.m_Variables.Add("OffsetParametersTable", new Agilent.SA.MAC.Sem.OffsetParameters[6]);
            // The three minimum-margin entries start as null, like the PAvT interval entries
            // above.
            base.m_Variables.Add("OffsetMinMargin", null);
            base.m_Variables.Add("OffsetMinMarginLevel", null);
            base.m_Variables.Add("OffsetMinMarginFrequency", null);
        }

        /// <summary>
        /// Every property from here to ListSequencerUsePreselector follows one pattern. The getter
        /// indexes m_Variables by key and unboxes Value, and the setter stores the value boxed as
        /// the property type. Unboxing needs the exact stored type, so this getter works with the
        /// seeded 10.0 but would throw InvalidCastException if a boxed int such as 10 were ever
        /// stored under the key.
        /// </summary>
        public double ListSequencerMechAtten
        {
            get
            {
                return (double) base.m_Variables["List Seq Mech Atten"].Value;
            }
            set
            {
                base.m_Variables["List Seq Mech Atten"].Value = value;
            }
        }

        /// <summary>
        /// Reads back the PreampBand value seeded as LowBand; the cast fails if anything of another
        /// type is stored under "List Seq Int Preamp".
        /// </summary>
        public PreampBand ListSequencerIntPreamp
        {
            get
            {
                return (PreampBand) base.m_Variables["List Seq Int Preamp"].Value;
            }
            set
            {
                base.m_Variables["List Seq Int Preamp"].Value = value;
            }
        }

        /// <summary>
        /// Seeded with the SLN member of PhysicsEnums.LOMode.
        /// </summary>
        public PhysicsEnums.LOMode ListSequencerLOMode
        {
            get
            {
                return (PhysicsEnums.LOMode) base.m_Variables["List Seq LO Mode"].Value;
            }
            set
            {
                base.m_Variables["List Seq LO Mode"].Value = value;
            }
        }

        /// <summary>
        /// Reads "Auto Set RF Levels", which is a separate entry from "Auto Set Rf Level Rules"
        /// below; the two keys differ in more than their last word.
        /// </summary>
        public bool AutoSetRfLevels
        {
            get
            {
                return (bool) base.m_Variables["Auto Set RF Levels"].Value;
            }
            set
            {
                base.m_Variables["Auto Set RF Levels"].Value = value;
            }
        }

        /// <summary>
        /// The key writes "Rf" in mixed case, unlike "Auto Set RF Levels". Renaming either spelling
        /// here or in ConstructMeasSetupVariables without the other breaks the lookup.
        /// </summary>
        public ListSequencerAutoRfLevelRules AutoSetRfLevelRules
        {
            get
            {
                return (ListSequencerAutoRfLevelRules) base.m_Variables["Auto Set Rf Level Rules"].Value;
            }
            set
            {
                base.m_Variables["Auto Set Rf Level Rules"].Value = value;
            }
        }

        /// <summary>
        /// MinSnrMargin, PeakPowerMargin and MaxMixerLevel are plain double entries, seeded 15.0,
        /// 5.0 and -15.0; nothing here checks their ranges or how they relate.
        /// </summary>
        public double MinSnrMargin
        {
            get
            {
                return (double) base.m_Variables["Min SNR Margin"].Value;
            }
            set
            {
                base.m_Variables["Min SNR Margin"].Value = value;
            }
        }

        public double PeakPowerMargin
        {
            get
            {
                return (double) base.m_Variables["Peak Power Margin"].Value;
            }
            set
            {
                base.m_Variables["Peak Power Margin"].Value = value;
            }
        }

        public double MaxMixerLevel
        {
            get
            {
                return (double) base.m_Variables["Max Mixer Level"].Value;
            }
            set
            {
                base.m_Variables["Max Mixer Level"].Value = value;
            }
        }

        /// <summary>
        /// Holds the timeout value; whether it is in force is kept apart in TriggerTimeoutState,
        /// which is seeded false. Setting this value alone leaves that flag unchanged.
        /// </summary>
        public double TriggerTimeout
        {
            get
            {
                return (double) base.m_Variables["List Seq Trig Timeout"].Value;
            }
            set
            {
                base.m_Variables["List Seq Trig Timeout"].Value = value;
            }
        }

        /// <summary>
        /// The on/off flag that goes with TriggerTimeout, stored under its own key.
        /// </summary>
        public bool TriggerTimeoutState
        {
            get
            {
                return (bool) base.m_Variables["List Seq Trig Timeout State"].Value;
            }
            set
            {
                base.m_Variables["List Seq Trig Timeout State"].Value = value;
            }
        }

        /// <summary>
        /// Typed as the YesNo enum, not bool, so the stored value and any caller must use YesNo
        /// members, seeded as Yes.
        /// </summary>
        public YesNo IncludeSource
        {
            get
            {
                return (YesNo) base.m_Variables["Include Source"].Value;
            }
            set
            {
                base.m_Variables["Include Source"].Value = value;
            }
        }

        /// <summary>
        /// AbortOnLimitFail and AbortOnError are separate bool entries, each seeded false.
        /// </summary>
        public bool AbortOnLimitFail
        {
            get
            {
                return (bool) base.m_Variables["Abort On Limit Fail"].Value;
            }
            set
            {
                base.m_Variables["Abort On Limit Fail"].Value = value;
            }
        }

        public bool AbortOnError
        {
            get
            {
                return (bool) base.m_Variables["Abort On Error"].Value;
            }
            set
            {
                base.m_Variables["Abort On Error"].Value = value;
            }
        }

        /// <summary>
        /// Seeded with the Low member of ListSequencerIFGain.
        /// </summary>
        public ListSequencerIFGain ListSeqIFGain
        {
            get
            {
                return (ListSequencerIFGain) base.m_Variables["List Seq IF Gain"].Value;
            }
            set
            {
                base.m_Variables["List Seq IF Gain"].Value = value;
            }
        }

        /// <summary>
        /// The six slope properties, RF burst, video and external 1 to 4, each have their own key
        /// and all start as Slope.Positive, so setting one leaves the others unchanged.
        /// </summary>
        public Slope RFBurstTrigSlope
        {
            get
            {
                return (Slope) base.m_Variables["List Seq RF Burst Trig Slope"].Value;
            }
            set
            {
                base.m_Variables["List Seq RF Burst Trig Slope"].Value = value;
            }
        }

        public Slope VideoTrigSlope
        {
            get
            {
                return (Slope) base.m_Variables["List Seq Video Trig Slope"].Value;
            }
            set
            {
                base.m_Variables["List Seq Video Trig Slope"].Value = value;
            }
        }

        public Slope Ext1TrigSlope
        {
            get
            {
                return (Slope) base.m_Variables["List Seq Ext1 Trig Slope"].Value;
            }
            set
            {
                base.m_Variables["List Seq Ext1 Trig Slope"].Value = value;
            }
        }

        public Slope Ext2TrigSlope
        {
            get
            {
                return (Slope) base.m_Variables["List Seq Ext2 Trig Slope"].Value;
            }
            set
            {
                base.m_Variables["List Seq Ext2 Trig Slope"].Value = value;
            }
        }

        public Slope Ext3TrigSlope
        {
            get
            {
                return (Slope) base.m_Variables["List Seq Ext3 Trig Slope"].Value;
            }
            set
            {
                base.m_Variables["List Seq Ext3 Trig Slope"].Value = value;
            }
        }

        public Slope Ext4TrigSlope
        {
            get
            {
                return (Slope) base.m_Variables["List Seq Ext4 Trig Slope"].Value;
            }
            set
            {
                base.m_Variables["List Seq Ext4 Trig Slope"].Value = value;
            }
        }

        /// <summary>
        /// The four external trigger levels are doubles seeded 1.2 each; an int stored under one of
        /// these keys would make its getter throw.
        /// </summary>
        public double Ext1TrigLevel
        {
            get
            {
                return (double) base.m_Variables["List Seq Ext1 Trig Level"].Value;
            }
            set
            {
                base.m_Variables["List Seq Ext1 Trig Level"].Value = value;
            }
        }

        public double Ext2TrigLevel
        {
            get
            {
                return (double) base.m_Variables["List Seq Ext2 Trig Level"].Value;
            }
            set
            {
                base.m_Variables["List Seq Ext2 Trig Level"].Value = value;
            }
        }

        public double Ext3TrigLevel
        {
            get
            {
                return (double) base.m_Variables["List Seq Ext3 Trig Level"].Value;
            }
            set
            {
                base.m_Variables["List Seq Ext3 Trig Level"].Value = value;
            }
        }

        public double Ext4TrigLevel
        {
            get
            {
                return (double) base.m_Variables["List Seq Ext4 Trig Level"].Value;
            }
            set
            {
                base.m_Variables["List Seq Ext4 Trig Level"].Value = value;
            }
        }

        /// <summary>
        /// Each of the four trigger outputs has a polarity property typed as Slope and a type
        /// property typed as ListSequencerTriggerOutputType, read from separate keys numbered 1 to
        /// 4.
        /// </summary>
        public Slope Trig1OutPolarity
        {
            get
            {
                return (Slope) base.m_Variables["List Seq Trig1 Output Polarity"].Value;
            }
            set
            {
                base.m_Variables["List Seq Trig1 Output Polarity"].Value = value;
            }
        }

        public ListSequencerTriggerOutputType Trig1OutType
        {
            get
            {
                return (ListSequencerTriggerOutputType) base.m_Variables["List Seq Trig1 Output Type"].Value;
            }
            set
            {
                base.m_Variables["List Seq Trig1 Output Type"].Value = value;
            }
        }

        public Slope Trig2OutPolarity
        {
            get
            {
                return (Slope) base.m_Variables["List Seq Trig2 Output Polarity"].Value;
            }
            set
            {
                base.m_Variables["List Seq Trig2 Output Polarity"].Value = value;
            }
        }

        public ListSequencerTriggerOutputType Trig2OutType
        {
            get
            {
                return (ListSequencerTriggerOutputType) base.m_Variables["List Seq Trig2 Output Type"].Value;
            }
            set
            {
                base.m_Variables["List Seq Trig2 Output Type"].Value = value;
            }
        }

        public Slope Trig3OutPolarity
        {
            get
            {
                return (Slope) base.m_Variables["List Seq Trig3 Output Polarity"].Value;
            }
            set
            {
                base.m_Variables["List Seq Trig3 Output Polarity"].Value = value;
            }
        }

        public ListSequencerTriggerOutputType Trig3OutType
        {
            get
            {
                return (ListSequencerTriggerOutputType) base.m_Variables["List Seq Trig3 Output Type"].Value;
            }
            set
            {
                base.m_Variables["List Seq Trig3 Output Type"].Value = value;
            }
        }

        public Slope Trig4OutPolarity
        {
            get
            {
                return (Slope) base.m_Variables["List Seq Trig4 Output Polarity"].Value;
            }
            set
            {
                base.m_Variables["List Seq Trig4 Output Polarity"].Value = value;
            }
        }

        public ListSequencerTriggerOutputType Trig4OutType
        {
            get
            {
                return (ListSequencerTriggerOutputType) base.m_Variables["List Seq Trig4 Output Type"].Value;
            }
            set
            {
                base.m_Variables["List Seq Trig4 Output Type"].Value = value;
            }
        }

        /// <summary>
        /// The holdoff settings use three keys: the type (seeded ResetHoldoffToSlotTime), the time
        /// (seeded 0.0) and the on/off state (seeded false).
        /// </summary>
        public ListSequencerTrigHoldoffType TrigHoldoffType
        {
            get
            {
                return (ListSequencerTrigHoldoffType) base.m_Variables["List Seq Trig Holdoff Type"].Value;
            }
            set
            {
                base.m_Variables["List Seq Trig Holdoff Type"].Value = value;
            }
        }

        /// <summary>
        /// The seed is written 0.0 rather than 0 so that it boxes as double and this getter can
        /// unbox it.
        /// </summary>
        public double TrigHoldoffTime
        {
            get
            {
                return (double) base.m_Variables["List Seq Trig Holdoff Time"].Value;
            }
            set
            {
                base.m_Variables["List Seq Trig Holdoff Time"].Value = value;
            }
        }

        public bool TrigHoldoffState
        {
            get
            {
                return (bool) base.m_Variables["List Seq Trig Holdoff State"].Value;
            }
            set
            {
                base.m_Variables["List Seq Trig Holdoff State"].Value = value;
            }
        }

        /// <summary>
        /// Seeded as ShortFormTable.
        /// </summary>
        public ListSequencerResultType ResultType
        {
            get
            {
                return (ListSequencerResultType) base.m_Variables["List Seq Result Type"].Value;
            }
            set
            {
                base.m_Variables["List Seq Result Type"].Value = value;
            }
        }

        /// <summary>
        /// The property name differs from its key, "List Seq Operation Mode", which is seeded as
        /// IqCapture.
        /// </summary>
        public ListSequencerOperationMode SeqAnalyzerOpMode
        {
            get
            {
                return (ListSequencerOperationMode) base.m_Variables["List Seq Operation Mode"].Value;
            }
            set
            {
                base.m_Variables["List Seq Operation Mode"].Value = value;
            }
        }

        /// <summary>
        /// A cast to string on the stored object gives null if null is stored and throws
        /// InvalidCastException for any non-string value. SimulationFilePath reads its key the same
        /// way.
        /// </summary>
        public string SlowIQStoringPath
        {
            get
            {
                return (string) base.m_Variables["List Seq Slow IQ Storing Path"].Value;
            }
            set
            {
                base.m_Variables["List Seq Slow IQ Storing Path"].Value = value;
            }
        }

        /// <summary>
        /// Stored as int and seeded 0.
        /// </summary>
        public int SlowIQAcqNumber
        {
            get
            {
                return (int) base.m_Variables["List Seq Slow IQ Acq Number"].Value;
            }
            set
            {
                base.m_Variables["List Seq Slow IQ Acq Number"].Value = value;
            }
        }

        /// <summary>
        /// SimulationState, SimulationFileType and SimulationFilePath are independent entries,
        /// seeded Off, Iq and an empty string; setting the state does not touch the file type or
        /// path.
        /// </summary>
        public ListSequencerSimulationState SimulationState
        {
            get
            {
                return (ListSequencerSimulationState) base.m_Variables["Simulation State"].Value;
            }
            set
            {
                base.m_Variables["Simulation State"].Value = value;
            }
        }

        public ListSequencerSimulationFileType SimulationFileType
        {
            get
            {
                return (ListSequencerSimulationFileType) base.m_Variables["Simulation File Type"].Value;
            }
            set
            {
                base.m_Variables["Simulation File Type"].Value = value;
            }
        }

        public string SimulationFilePath
        {
            get
            {
                return (string) base.m_Variables["Simulation File Path"].Value;
            }
            set
            {
                base.m_Variables["Simulation File Path"].Value = value;
            }
        }

        /// <summary>
        /// Reads the key "Init with Preparing Flag", whose wording differs from the property name.
        /// </summary>
        public bool InitPreparingState
        {
            get
            {
                return (bool) base.m_Variables["Init with Preparing Flag"].Value;
            }
            set
            {
                base.m_Variables["Init with Preparing Flag"].Value = value;
            }
        }

        public bool ReAdjustIFBWState
        {
            get
            {
                return (bool) base.m_Variables["Re-Adjust IFBW State"].Value;
            }
            set
            {
                base.m_Variables["Re-Adjust IFBW State"].Value = value;
            }
        }

        /// <summary>
        /// The key is spelled "Overlap Acquistion State" here and in ConstructMeasSetupVariables;
        /// both spellings must stay identical for the lookup to find it.
        /// </summary>
        public bool OverlapAcqState
        {
            get
            {
                return (bool) base.m_Variables["Overlap Acquistion State"].Value;
            }
            set
            {
                base.m_Variables["Overlap Acquistion State"].Value = value;
            }
        }

        /// <summary>
        /// The property name and the key are the same string here.
        /// </summary>
        public bool DiagLogBebopParameters
        {
            get
            {
                return (bool) base.m_Variables["DiagLogBebopParameters"].Value;
            }
            set
            {
                base.m_Variables["DiagLogBebopParameters"].Value = value;
            }
        }

        /// <summary>
        /// MPAdapterInputMode and SequencerInputMode share the ListSequencerParmMode type and both
        /// start as FromMeasSetup, but each has its own key.
        /// </summary>
        public ListSequencerParmMode MPAdapterInputMode
        {
            get
            {
                return (ListSequencerParmMode) base.m_Variables["Multiport Adapter Input Mode"].Value;
            }
            set
            {
                base.m_Variables["Multiport Adapter Input Mode"].Value = value;
            }
        }

        public ListSequencerParmMode SequencerInputMode
        {
            get
            {
                return (ListSequencerParmMode) base.m_Variables["Sequencer Input Mode"].Value;
            }
            set
            {
                base.m_Variables["Sequencer Input Mode"].Value = value;
            }
        }

        /// <summary>
        /// Reads the shortened key "List Seq Use Presel" and starts false.
        /// </summary>
        public bool ListSequencerUsePreselector
        {
            get
            {
                return (bool) base.m_Variables["List Seq Use Presel"].Value;
            }
            set
            {
                base.m_Variables["List Seq Use Presel"].Value = value;
            }
        }

        /// <summary>
        /// Seeds every key that the properties above read, so it has to run before any of them is
        /// used. Each literal's type matches its property's cast: 10.0 is a double for
        /// ListSequencerMechAtten, 0 is an int for SlowIQAcqNumber, and "" is a string for the two
        /// path properties.
        /// </summary>
        protected void ConstructMeasSetupVariables()
        {
            // The RF setup entries come first: mechanical attenuation, preamp band, LO mode and
            // the automatic RF level rules with their margins.
            base.m_Variables.Add("List Seq Mech Atten", 10.0);
            base.m_Variables.Add("List Seq Int Preamp", PreampBand.LowBand);
            base.m_Variables.Add("List Seq LO Mode", PhysicsEnums.LOMode.SLN);
            base.m_Variables.Add("Auto RF Range Mode", false);
            base.m_Variables.Add("Auto Set RF Levels", true);
            base.m_Variables.Add("Auto Set Rf Level Rules", ListSequencerAutoRfLevelRules.MaxPower);
            base.m_Variables.Add("Min SNR Margin", 15.0);
            base.m_Variables.Add("Peak Power Margin", 5.0);
            base.m_Variables.Add("Max Mixer Level", -15.0);
            // The trigger timeout value is seeded 2.0 as a double, with its separate state entry
            // turned off.
            base.m_Variables.Add("List Seq Trig Timeout", 2.0);
            base.m_Variables.Add("List Seq Trig Timeout State", false);
            base.m_Variables.Add("Include Source", YesNo.Yes);
            base.m_Variables.Add("Abort On Limit Fail", false);
            base.m_Variables.Add("Abort On Error", false);
            base.m_Variables.Add("List Seq IF Gain", ListSequencerIFGain.Low);
            base.m_Variables.Add("Multiport Adapter Input Mode", ListSequencerParmMode.FromMeasSetup);
            base.m_Variables.Add("Sequencer Input Mode", ListSequencerParmMode.FromMeasSetup);
            // The slopes, levels and output polarities below seed the keys read by the trigger
            // properties, in the same order as those properties.
            base.m_Variables.Add("List Seq RF Burst Trig Slope", Slope.Positive);
            base.m_Variables.Add("List Seq Video Trig Slope", Slope.Positive);
            base.m_Variables.Add("List Seq Ext1 Trig Slope", Slope.Positive);
            base.m_Variables.Add("List Seq Ext2 Trig Slope", Slope.Positive);
            base.m_Variables.Add("List Seq Ext3 Trig Slope", Slope.Positive);
            base.m_Variables.Add("List Seq Ext4 Trig Slope", Slope.Positive);
            base.m_Variables.Add("List Seq Ext1 Trig Level", 1.2);
            base.m_Variables.Add("List Seq Ext2 Trig Level", 1.2);
            base.m_Variables.Add("List Seq Ext3 Trig Level", 1.2);
            base.m_Variables.Add("List Seq Ext4 Trig Level", 1.2);
            base.m_Variables.Add("List Seq Trig1 Output Polarity", Slope.Positive);
            base.m_Variables.Add("List Seq Trig2 Output Polarity", Slope.Positive);
            base.m_Variables.Add("List Seq Trig3 Output Polarity", Slope.Positive);
            base.m_Variables.Add("List Seq Trig4 Output Polarity", Slope.Positive);
            // The four output-type entries are seeded with ListSequencerTriggerOutputType values,
            // which Trig1OutType to Trig4OutType cast back. The unboxing cast only
            // succeeds while these stored objects are of that enum type.
            base.m_Variables.Add("List Seq Trig1 Output Type", default(ListSequencerTriggerOutputType));
            base.m_Variables.Add("List Seq Trig2 Output Type", default(ListSequencerTriggerOutputType));
            base.m_Variables.Add("List Seq Trig3 Output Type", default(ListSequencerTriggerOutputType));
            base.m_Variables.Add("List Seq Trig4 Output Type", default(ListSequencerTriggerOutputType));
            // The holdoff, result type and operation mode entries follow; their enum members match
            // the defaults read back by TrigHoldoffType, ResultType and SeqAnalyzerOpMode.
            base.m_Variables.Add("List Seq Trig Holdoff Type", ListSequencerTrigHoldoffType.ResetHoldoffToSlotTime);
            base.m_Variables.Add("List Seq Trig Holdoff Time", 0.0);
            base.m_Variables.Add("List Seq Trig Holdoff State", false);
            base.m_Variables.Add("List Seq Result Type", ListSequencerResultType.ShortFormTable);
            base.m_Variables.Add("List Seq Operation Mode", ListSequencerOperationMode.IqCapture);
            // The slow IQ path is seeded as a string so the SlowIQStoringPath cast succeeds, and
            // the acquisition number is an int for SlowIQAcqNumber.
            base.m_Variables.Add("List Seq Slow IQ Storing Path", "");
            base.m_Variables.Add("List Seq Slow IQ Acq Number", 0);
            base.m_Variables.Add("Simulation State", ListSequencerSimulationState.Off);
            base.m_Variables.Add("Simulation File Type", ListSequencerSimulationFileType.Iq);
            base.m_Variables.Add("Simulation File Path", "");
            base.m_Variables.Add("Init with Preparing Flag", false);
            base.m_Variables.Add("Re-Adjust IFBW State", false);
            // Overlap acquisition is the only flag in this group that starts true.
            base.m_Variables.Add("Overlap Acquistion State", true);
            base.m_Variables.Add("DiagLogBebopParameters", false);
            base.m_Variables.Add("List Seq Use Presel", false);
        }

        /// <summary>
        /// Bundles a float sample buffer with the AnalysisStepDescriptor and AcquisitionDescriptor
        /// it belongs to. It keeps the buffer's backing array pinned from construction until Reset.
        /// </summary>
        private class ClientSideBufferHolder
        {
            /// <summary>
            /// The pinning handle for Samples.StdArray. It is a struct held in a mutable field, so
            /// Free in Reset changes this stored copy.
            /// </summary>
            private GCHandle _gch;

            /// <summary>
            /// The setters are private, so callers can change these values only through the
            /// constructor and Reset.
            /// </summary>
            public ArraySegmentEx<float> Samples { get; private set; }

            public AnalysisStepDescriptor AnalysisStep { get; private set; }

            public AcquisitionDescriptor Acquisition { get; private set; }

            /// <summary>
            /// Releases the pin and drops all three references. After Free the handle is no longer
            /// allocated, and calling Free again throws InvalidOperationException, so each holder
            /// must be reset once.
            /// </summary>
            public void Reset()
            {
                // Nothing else in the holder frees this handle; no finalizer is declared. Until
                // Reset runs, the array stays pinned and the garbage collector cannot move it.
                _gch.Free();
                // Clearing the properties after unpinning stops the holder from keeping the array
                // and the descriptors reachable.
                Samples = null;
                AnalysisStep = null;
                Acquisition = null;
            }

            /// <summary>
            /// Samples is assigned before the handle is taken because the pin is placed on
            /// Samples.StdArray. A null buf makes that access throw NullReferenceException before
            /// any handle exists.
            /// </summary>
            public ClientSideBufferHolder(ArraySegmentEx<float> buf, AnalysisStepDescriptor asd, AcquisitionDescriptor ad)
            {
                Samples = buf;
                // Pins StdArray, the whole backing array and not just the segment's range, so the
                // array's address stays fixed until Reset frees the handle.
                _gch = GCHandle.Alloc(Samples.StdArray, GCHandleType.Pinned);
                AnalysisStep = asd;
                Acquisition = ad;
            }
        }
    }
}
