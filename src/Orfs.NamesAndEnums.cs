/*
 * Declares the names and small types nested inside the partial Orfs class: a holder of string
 * constants, an immutable start/stop frequency pair, a struct pairing a resolution bandwidth with
 * a coefficient array, and a set of enums for measurement type, method, averaging, carrier
 * reference, limit exceptions and filter shape. Most enum members carry ScpiName and GuiName
 * attributes, pairing each value with a command token and a display label. A few enums carry no
 * attributes at all. There is no executable logic here beyond two trivial constructors and
 * property accessors, so nothing depends on call order or shared state.
 */
using System;
using System.Runtime.CompilerServices;
using Agilent.SA.GpsaTypes;
using Agilent.SA.InstInterfaces;
using Agilent.SA.MAC;
using Agilent.SA.Physics;
using Agilent.SA.Types;
using Agilent.SAPhysics.Interfaces1;
using Agilent.SAPhysics.Interfaces10;
using Agilent.SAPhysics.Interfaces11;
using Agilent.SAPhysics.Interfaces12;
using Agilent.SAPhysics.Interfaces13;
using Agilent.SAPhysics.Interfaces17;
using Agilent.SAPhysics.Interfaces18;
using Agilent.SAPhysics.Interfaces20;
using Agilent.SAPhysics.Interfaces3;
using Agilent.SAPhysics.Interfaces30;
using Agilent.SAPhysics.Interfaces5;
using Agilent.SAPhysics.Interfaces9;
using Keysight.Ccl.Api.UI;
using Keysight.SA.Data;
using Keysight.SA.InstConfInterfaces;

namespace Agilent.SA.MAC
{
    public partial class Orfs : MacMeasBase, ISAInputOutput
    {
        /// <summary>
        /// Each constant's value is the identifier's own spelling, except NoiseCorrections,
        /// FftWindowShape and FftWindowDelay. Those three differ from their identifiers, so
        /// renaming a constant is safe but editing its text changes the string any comparison
        /// against it will see.
        /// </summary>
        internal class NameStrings
        {
            //Common
            public const string RadioDevice                = "RadioDevice";
            public const string BtsType                    = "BtsType";
            public const string TimeSlot                   = "TimeSlot";
            public const string TimeSlotState              = "TimeSlotState";
            public const string Tsc                        = "Tsc";
            public const string TscStateAutoDet            = "TscStateAutoDet";
            public const string BurstType                  = "BurstType";
            public const string RfSyncDelay                = "RfSyncDelay";
            public const string BtsClass                   = "BtsClass";
            public const string NumOfCarriers              = "NumOfCarriers";
            public const string RefCarrier                 = "RefCarrier";
            public const string CarrierPwrPresentArray     = "CarrierPwrPresentArray";
            public const string CarrierIntervalArray       = "CarrierIntervalArray";
            public const string CarrFreqAllocation         = "CarrFreqAllocation";
            public const string CarrFreqAllocBreakPt       = "CarrFreqAllocBreakPt";
            public const string CarrFreqAllocSeparation    = "CarrFreqAllocSeparation";
            public const string PowerRefCarrierType        = "PowerRefCarrierType";
            public const string ManualMethodStateOn        = "ManualMethodStateOn";
            public const string AverageBursts              = "AverageBursts";
            public const string AverageState               = "AverageState";
            public const string AveragePercentage          = "AveragePercentage";
            public const string TotalProgressCount         = "TotalProgressCount";
            public const string ReferencePowerAverage      = "ReferencePowerAverage";
            public const string ReferencePowerAverageState = "ReferencePowerAverageState";
            public const string MeasModeIsGmsk             = "MeasModeIsGmsk";
            public const string MeasTypeSelection          = "MeasTypeSelection";
            public const string MeasMethodSelection        = "MeasMethodSelection";

            public const string MultiOffsetFrequencyList   = "MultiOffsetFrequencyList";
            public const string SingleOffsetFrequency      = "SingleOffsetFrequency";
            public const string WidebandNoise              = "WidebandNoise";
            public const string FastAverage                = "FastAverage";
            public const string FastPeakDet                = "FastPeakDet";
            public const string CenterFrequencyOffset      = "CenterFrequencyOffset";
            public const string CarrierFrequencyOffsetList = "CarrierFrequencyOffsetList";
            /// <summary>
            /// ModCarrierRbw, ModCarrRbw, ModulationCarrierRbw and ModCarrRbwListForSingleOffset
            /// are four distinct strings, so merging any two would make them compare equal where
            /// they now differ.
            /// </summary>
            public const string ModCarrierRbw             = "ModCarrierRbw";
            public const string ModCarrierRbwAuto          = "ModCarrierRbwAuto";
            public const string ModCloseOffsetRbw          = "ModCloseOffsetRbw";
            public const string ModFarOffsetRbw            = "ModFarOffsetRbw";
            public const string ModFar2OffsetRbw           = "ModFar2OffsetRbw";
            public const string CarrPowerList              = "CarrPowerList";
            public const string InterModFreqList           = "InterModFreqList";
            public const string NonContiguousRegion        = "NonContiguousRegion";

            public const string ExceptionLowerFreqArray = "ExceptionLowerFreqArray";
            public const string ExceptionUpperFreqArray = "ExceptionUpperFreqArray";
            public const string ExceptionLowerFreqBandModeArray = "ExceptionLowerFreqBandModeArray";
            public const string ExceptionUpperFreqBandModeArray = "ExceptionUpperFreqBandModeArray";
            public const string MultiCarrierLimitException      = "MultiCarrierLimitException";
            public const string TestLimitExceptionRuleType      = "TestLimitExceptionRuleType";

            public const string NumModOffsets               = "NumModOffsets";
            public const string NumTransOffsets             = "NumTransOffsets";
            public const string ModulationOffsetFrequency   = "ModulationOffsetFrequency";
            public const string ModulationOffsetRbw         = "ModulationOffsetRbw";
            public const string SwitchingOffsetFrequency    = "SwitchingOffsetFrequency";
            public const string SwitchingOffsetRbw          = "SwitchingOffsetRbw";
            public const string ModCarrRbw                  = "ModCarrRbw";
            public const string ModUpperCarrRbw             = "ModUpperCarrRbw";
            public const string IsCarrRbwDifferent          = "IsCarrRbwDifferent";
            public const string ModOffsetRbwTarget          = "ModOffsetRbwTarget";
            public const string IsModExceptionApplied       = "IsModExceptionApplied";
            public const string IsSingleOffsetModException  = "IsSingleOffsetModException";
            public const string ModulationAverageMethod     = "ModulationAverageMethod";
            public const string ModAvgMethodLogBts          = "ModAvgMethodLogBts";
            public const string ModAvgMethodLogMs           = "ModAvgMethodLogMs";
            public const string MinFreqUsingDirectTime      = "MinFreqUsingDirectTime";
            public const string TransCaptureTime            = "TransCaptureTime";
            public const string VbwAvgType                  = "VbwAvgType";
            public const string VbwAvgTypeAuto              = "VbwAvgTypeAuto";
            public const string ModulationCarrierRbw        = "ModulationCarrierRbw";
            public const string SwitchingCarrierRbw         = "SwitchingCarrierRbw";
            public const string ModRefPower                 = "ModRefPower";
            public const string ModRefPowerAuto             = "ModRefPowerAuto";
            public const string TransRefPower               = "TransRefPower";
            public const string TransRefPowerAuto           = "TransRefPowerAuto";
            public const string TransRefPowerType           = "TransRefPowerType";
            public const string ResourceLock                = "ResourceLock";
            /// <summary>
            /// Unlike every other entry, the value contains a space, so a caller matching on text
            /// must use "Noise Corrections" exactly, not the identifier.
            /// </summary>
            public const string NoiseCorrections            = "Noise Corrections";

            public const string ReferenceLevel              = "ReferenceLevel";
            public const string ScalePerDiv                 = "ScalePerDiv";
            public const string WidebandSweptStartFreq      = "WidebandSweptStartFreq";

            public const string DtdSweptPoints              = "DtdSweptPoints";

            /// <summary>
            /// The three results keys line up with the three MeasMethod members that have
            /// attributes: SingleOffset, MultiOffset and Swept.
            /// </summary>
            public const string SingleOffsetResults         = "SingleOffsetResults";
            public const string MultiOffsetResults          = "MultiOffsetResults";
            public const string SweptResults                = "SweptResults";

            public const string SingleOffsetModulationTrace = "SingleOffsetModulationTrace";
            public const string SingleOffsetSwitchingTrace  = "SingleOffsetSwitchingTrace";
            /// <summary>
            /// SweptSpectrumTrace, SweptSpectrumTrace2 and SweptSpectrumTrace3 are separate keys,
            /// so three swept traces can be named independently.
            /// </summary>
            public const string SweptSpectrumTrace          = "SweptSpectrumTrace";
            public const string SweptSpectrumTrace2         = "SweptSpectrumTrace2";
            public const string SweptSpectrumTrace3         = "SweptSpectrumTrace3";

            public const string MultiOffsetDeltaAndLimit    = "MultiOffsetDeltaAndLimit";

            public const string ModulationSection               = "ModulationSection";
            public const string ModCarrRefPowerList             = "ModCarrRefPowerList";
            public const string TransCarrRefPowerList           = "TransCarrRefPowerList";
            public const string ModCarrRefPowerFor100kRbwList   = "ModCarrRefPowerFor100kRbwList";
            public const string ModCarrRefPowerFor300kRbwList   = "ModCarrRefPowerFor300kRbwList";
            public const string ActualRefCarrier                = "ActualRefCarrier";
            public const string ModCarrRbwListForSingleOffset   = "ModCarrRbwListForSingleOffset";
            public const string TransCarrRbwListForSingleOffset = "TransCarrRbwListForSingleOffset";

            public const string NumOfLowerExceptionPoints     = "NumOfLowerExceptionPoints";
            public const string NumOfUpperExceptionPoints     = "NumOfUpperExceptionPoints";
            public const string ExceptionLowerStartPoint      = "ExceptionLowerStartPoint";
            public const string ExceptionLowerStopPoint       = "ExceptionLowerStopPoint";
            public const string ExceptionUpperStartPoint      = "ExceptionUpperStartPoint";
            public const string ExceptionUpperStopPoint       = "ExceptionUpperStopPoint";
            public const string ExceptionLowerPointModeList   = "ExceptionLowerPointModeList";
            public const string ExceptionUpperPointModeList   = "ExceptionUpperPointModeList";

            public const string IQAcqDone              = "IQAcqDone";
            public const string SweepAcqDone           = "SweepAcqDone";
            public const string MeasDtd                = "MeasDtd";
            public const string SkipDtdAcq             = "SkipDtdAcq";
            /// <summary>
            /// As with the results keys, one Execute string exists for each attributed MeasMethod
            /// member, and none exists for Gate.
            /// </summary>
            public const string ExecuteMultiOffsetMeas = "ExecuteMultiOffsetMeas";
            public const string ExecuteSingleOffsetMeas= "ExecuteSingleOffsetMeas";
            public const string ExecuteSweptMeas       = "ExecuteSweptMeas";

            public const string SetupDtdAndFireAcquisition = "SetupDtdAndFireAcquisition";
            public const string SetupFftAndFireAcquisition = "SetupFftAndFireAcquisition";


            public const string SweptSpan          = "SweptSpan";
            /// <summary>
            /// The value drops the Fft prefix, giving "WindowShape"; the same holds for
            /// FftWindowDelay, which gives "WindowDelay".
            /// </summary>
            public const string FftWindowShape     = "WindowShape";
            public const string FftWindowDelay     = "WindowDelay";
            public const string FftLengthInPoints  = "FftLengthInPoints";
            
            /// <summary>
            /// These three are internal rather than public. The texts "Gaussian" and "Flattop"
            /// equal the names of FilterType members, so Enum.Parse on them would yield
            /// FilterType.Gaussian and FilterType.Flattop. No FilterType member is named "Custom".
            /// </summary>
            internal const string FilterTypeGaussian   = "Gaussian";
            internal const string FilterTypeFlattop    = "Flattop";
            internal const string FilterTypeCustom     = "Custom";
        }

        /// <summary>
        /// Both bounds are set only by the constructor, because the setters are private, so a range
        /// cannot change after creation. The values are stored exactly as passed, with no
        /// reordering or validation, so a start above the stop stays that way.
        /// </summary>
        internal class FrequencyRange
        {
            public FrequencyRange(double startFreq, double stopFreq)
            {
                StartFreq = startFreq;
                StopFreq = stopFreq;
            }

            public double StartFreq { get; private set; }
            public double StopFreq { get; private set; }
        }

        /// <summary>
        /// ModAndSwitch is the first member, value 0, so default(MeasType) and an uninitialised
        /// field of this type both read as ModAndSwitch.
        /// </summary>
        public enum MeasType
        {
            [ScpiName("MSWitching")]
            [GuiName("ModAndSwitching")]
            ModAndSwitch,

            [ScpiName("MODulation")]
            [GuiName("Modulation")]
            Modulation,

            [ScpiName("SWITching")]
            [GuiName("Switching")]
            Switching,

            [ScpiName("FFModulation")]
            [GuiName("FullFrameMod")]
            FullFrameMod
        }

        /// <summary>
        /// Only the first three members have ScpiName and GuiName attributes; Gate, value 3, has
        /// neither, so any lookup by those attributes finds no entry for it.
        /// </summary>
        public enum MeasMethod
        {
            [ScpiName("MULTiple")]
            [GuiName("Multi")]
            MultiOffset,

            [ScpiName("SINGle")]
            [GuiName("Single")]
            SingleOffset,

            [ScpiName("SWEPt")]
            [GuiName("Swept")]
            Swept,

            // Full-frame modulation measured over the gate.
            Gate
        }

        /// <summary>
        /// PowerAverage is value 0 and is tagged with the "RMS" token, while LogPowerAverage is
        /// tagged "LOG".
        /// </summary>
        public enum ModAverage
        {
            [ScpiName("RMS")]
            [GuiName("PowerAverage")]
            PowerAverage,

            [ScpiName("LOG")]
            [GuiName("LogPowerAverage")]
            LogPowerAverage
        }

        /// <summary>
        /// ModAvgTypeLogBts and ModAvgTypeLogMs below have identical members, tokens and values
        /// (Legacy 0, Standard 1), but they are separate types, so moving a value between them
        /// needs an explicit cast.
        /// </summary>
        public enum ModAvgTypeLogBts
        {
            [ScpiName("LEGacy")] [GuiName("Legacy")] Legacy,
            [ScpiName("STANdard")] [GuiName("Standard")] Standard
        }

        public enum ModAvgTypeLogMs
        {
            [ScpiName("LEGacy")] [GuiName("Legacy")] Legacy,
            [ScpiName("STANdard")] [GuiName("Standard")] Standard
        }

        /// <summary>
        /// The members run from Standard at 0 to LimitedCustom at 3. The tokens SHORt and LCUStom
        /// differ from the display names Short and LimitedCustom.
        /// </summary>
        public enum MultiOffsetFreqencyList
        {
            [ScpiName("STANdard")] [GuiName("Standard")] Standard,
            [ScpiName("SHORt")]    [GuiName("Short")]    Short,
            [ScpiName("CUSTom")]   [GuiName("Custom")]   Custom,
            [ScpiName("LCUStom")]  [GuiName("LimitedCustom")]  LimitedCustom
        }

        /// <summary>
        /// Inner is value 0, so it is the default for this type.
        /// </summary>
        public enum NonContiguousRegion
        {
            [ScpiName("INNer")] [GuiName("Inner")] Inner,
            [ScpiName("OUTer")] [GuiName("Outer")] Outer
        }

        /// <summary>
        /// The display names contain spaces ("Ref Carrier", "Max Pwr Carrier"), unlike most GuiName
        /// values in this file.
        /// </summary>
        public enum PowRefCarrierType
        {
            [ScpiName("REF")] [GuiName("Ref Carrier")] RefCarrier,
            [ScpiName("MAX")] [GuiName("Max Pwr Carrier")] MaxPowerCarrier
        }

        /// <summary>
        /// There are no attributes and no Flags marking, yet the numbers happen to combine: Lower
        /// is 1, Upper is 2, and Both is 3, which equals Lower | Upper. Neither is 0.
        /// </summary>
        public enum TargetOffset
        {
            Neither,
            Lower,
            Upper,
            Both
        }

        /// <summary>
        /// Numbering starts at 1, so Neither is 1, InTxBand is 2 and UpTo2MHzFromBandEdge is 3. As
        /// a result, default(TestLimitExceptionMode), which is 0, matches no named member.
        /// </summary>
        public enum TestLimitExceptionMode
        {
            Neither = 1,
            InTxBand,
            UpTo2MHzFromBandEdge,
        };

        /// <summary>
        /// The members run from Fixed at 0 to Custom at 3, and each one's token and display name
        /// differ only in case and abbreviation.
        /// </summary>
        public enum TestLimitExceptionType
        {
            [ScpiName("FIXed")]
            [GuiName("Fixed")]
            Fixed,
            [ScpiName("MANual")]
            [GuiName("Manual")]
            Manual,
            [ScpiName("ADAPtive")]
            [GuiName("Adaptive")]
            Adaptive,
            [ScpiName("CUSTom")]
            [GuiName("Custom")]
            Custom
        };

        /// <summary>
        /// Each warning is its own bit, so several can be held at once. For example,
        /// TooManyItemsInList | OutOfOperatingBand is 1 | 4 = 5. A value of None, 0, means no bit
        /// is set, and testing one warning needs a mask such as (value &amp; Around3RdOrderIm) !=
        /// 0.
        /// </summary>
        [Flags]
        public enum TestLimitExceptionWarningType
        {
            None = 0,
            TooManyItemsInList = 1 << 0,
            Around3RdOrderIm = 1 << 1,
            OutOfOperatingBand = 1 << 2,
        }

        /// <summary>
        /// MaxOfPeak is value 0, so it is the default, and its token is "MAXP"; AverageOfPeak uses
        /// "AVGP".
        /// </summary>
        public enum TransAverage
        {
            [ScpiName("MAXP")]
            [GuiName("MaxOfPeak")]
            MaxOfPeak,

            [ScpiName("AVGP")]
            [GuiName("AverageOfPeak")]
            AverageOfPeak
        }

        /// <summary>
        /// The enum's name matches the text of the NameStrings.TransRefPowerType constant. Its
        /// display name "Max Hold" has a space, while the member name Maxhold does not.
        /// </summary>
        public enum TransRefPowerType
        {
            [ScpiName("AVERage")]
            [GuiName("Average")]
            Average,
            [ScpiName("MAXHold")]
            [GuiName("Max Hold")]
            Maxhold
        }

        /// <summary>
        /// Being private, TraceUnit is visible only inside Orfs. Lin is value 0.
        /// </summary>
        private enum TraceUnit
        {
            Lin,
            Log
        }

        /// <summary>
        /// Copying this struct copies the reference to the coefficient array, not the array itself.
        /// Two copies therefore share one float[], and changing an element through either is seen
        /// by both. A default instance has Rbw 0 and Coeffs null.
        /// </summary>
        public struct RbwFilterCoefType
        {
            private double m_rbw;
            private float[] m_coeffs;

            public RbwFilterCoefType(double rbw, float[] coeffs)
            {
                m_rbw = rbw;
                m_coeffs = coeffs;
            }

            public double Rbw
            {
                get {return m_rbw;}
                set { m_rbw = value; }
            }

            public float[] Coeffs
            {
                get { return m_coeffs; }
                set { m_coeffs = value; }
            }

        }

        /// <summary>
        /// There are no attributes; the members are numbered SyncTuned5 0, Gaussian 1, Flattop 2,
        /// RealSyncTuned5 3 and RealGaussian 4, so default(FilterType) is SyncTuned5.
        /// </summary>
        public enum FilterType
        {
            SyncTuned5,
            Gaussian,
            Flattop,
            RealSyncTuned5,
            RealGaussian
        }
    }
}
