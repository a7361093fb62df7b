/*
 * Holds one slot's demodulation results as a mutable value type with read-only properties:
 * active-channel lists, global error and reference vectors, scalar quality figures, and
 * code-domain traces. StoreTracesSlot fills every field from a Variables collection using fixed
 * string keys and then marks the slot active. ClearTracesSlot overwrites every field with sentinel
 * values and marks it inactive. These two methods are the only writers, so callers read the
 * properties after one of them has run. Because the type is a struct, each method changes only the
 * instance it is called on; calling it on a copy, such as a value taken from a collection or a
 * property, leaves the original untouched.
 */
using System;
using System.ComponentModel;
using Agilent.Common.MemoryManager;
using Agilent.SA.MAC.EVDO;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Lets a property grid expand the struct to show each public property as a child row. A
    /// default instance, before either method runs, has null float[] properties, zeroed numbers and
    /// IsSlotActive false, which differs from the sentinels ClearTracesSlot writes.
    /// </summary>
    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public struct Cdma1xevBebopTracesSlot
    {
        /// <summary>
        /// After StoreTracesSlot, this field and the other float[] fields hold the same array
        /// object the source variable held, because a reference cast does not copy. Later changes
        /// to that array therefore show through these properties.
        /// </summary>
        private float[] m_ActiveChannelListV;
        public float[] ActiveChannelListV
        {
            get { return m_ActiveChannelListV; }
        }

        private float[] m_ActiveChannelTauV;
        public float[] ActiveChannelTauV
        {
            get { return m_ActiveChannelTauV; }
        }

        private float[] m_ActiveChannelThetaV;
        public float[] ActiveChannelThetaV
        {
            get { return m_ActiveChannelThetaV; }
        }

        private int m_FirstPcgIndex;
        public int FirstPcgIndex
        {
            get { return m_FirstPcgIndex; }
        }

        /// <summary>
        /// After ClearTracesSlot, this field and every other ArraySegmentEx field receive the
        /// single segment built over the one-element wildcard array.
        /// </summary>
        private ArraySegmentEx<float> m_GlobalDecisionPointV;
        public ArraySegmentEx<float> GlobalDecisionPointV
        {
            get { return m_GlobalDecisionPointV; }
        }

        private int m_GlobalEVMPointsPerDecision;
        public int GlobalEVMPointsPerDecision
        {
            get { return m_GlobalEVMPointsPerDecision; }
        }

        private ArraySegmentEx<float> m_GlobalEVMV;
        public ArraySegmentEx<float> GlobalEVMV
        {
            get { return m_GlobalEVMV; }
        }

        private ArraySegmentEx<float> m_GlobalErrorV;
        public ArraySegmentEx<float> GlobalErrorV
        {
            get { return m_GlobalErrorV; }
        }

        private double m_GlobalGainImbalance;
        public double GlobalGainImbalance
        {
            get { return m_GlobalGainImbalance; }
        }
        private double m_GlobalIQOffset;
        public double GlobalIQOffset
        {
            get { return m_GlobalIQOffset; }
        }

        private ArraySegmentEx<float> m_GlobalMagnitudeErrorV;
        public ArraySegmentEx<float> GlobalMagnitudeErrorV
        {
            get { return m_GlobalMagnitudeErrorV; }
        }

        private double m_GlobalPeakEVM;
        public double GlobalPeakEVM
        {
            get { return m_GlobalPeakEVM; }
        }

        /// <summary>
        /// The peak index fields are cleared to int.MinValue, so a cleared index can be told apart
        /// from 0, which is what a default instance holds.
        /// </summary>
        private int m_GlobalPeakEVMIndex;
        public int GlobalPeakEVMIndex
        {
            get { return m_GlobalPeakEVMIndex; }
        }
        private int m_GlobalPeakMagErrorIndex;
        public int GlobalPeakMagErrorIndex
        {
            get { return m_GlobalPeakMagErrorIndex; }
        }
        private double m_GlobalPeakMagnitudeError;
        public double GlobalPeakMagnitudeError
        {
            get { return m_GlobalPeakMagnitudeError; }
        }
        private double m_GlobalPeakPhaseError;
        public double GlobalPeakPhaseError
        {
            get { return m_GlobalPeakPhaseError; }
        }
        private int m_GlobalPeakPhaseErrorIndex;
        public int GlobalPeakPhaseErrorIndex
        {
            get { return m_GlobalPeakPhaseErrorIndex; }
        }

        private ArraySegmentEx<float> m_GlobalPhaseErrorV;
        public ArraySegmentEx<float> GlobalPhaseErrorV
        {
            get { return m_GlobalPhaseErrorV; }
        }

        private double m_GlobalPhaseOffsetInDegs;
        public double GlobalPhaseOffsetInDegs
        {
            get { return m_GlobalPhaseOffsetInDegs; }
        }
        private double m_GlobalQuadratureError;
        public double GlobalQuadratureError
        {
            get { return m_GlobalQuadratureError; }
        }

        private ArraySegmentEx<float> m_GlobalReferenceV;
        public ArraySegmentEx<float> GlobalReferenceV
        {
            get { return m_GlobalReferenceV; }
        }

        private double m_GlobalRho;
        public double GlobalRho
        {
            get { return m_GlobalRho; }
        }
        private double m_GlobalRmsEVM;
        public double GlobalRmsEVM
        {
            get { return m_GlobalRmsEVM; }
        }
        private double m_GlobalRmsFrequencyError;
        public double GlobalRmsFrequencyError
        {
            get { return m_GlobalRmsFrequencyError; }
        }
        private double m_GlobalRmsMagnitudeError;
        public double GlobalRmsMagnitudeError
        {
            get { return m_GlobalRmsMagnitudeError; }
        }
        private double m_GlobalRmsPhaseError;
        public double GlobalRmsPhaseError
        {
            get { return m_GlobalRmsPhaseError; }
        }

        private float[] m_ModFormatListV;
        public float[] ModFormatListV
        {
            get { return m_ModFormatListV; }
        }

        private ArraySegmentEx<float> m_NormalizedCDEV;
        public ArraySegmentEx<float> NormalizedCDEV
        {
            get { return m_NormalizedCDEV; }
        }

        private ArraySegmentEx<float> m_NormalizedCDPV;
        public ArraySegmentEx<float> NormalizedCDPV
        {
            get { return m_NormalizedCDPV; }
        }

        private int m_NumActiveChannels;
        public int NumActiveChannels
        {
            get { return m_NumActiveChannels; }
        }

        private int m_PeakCdeCodeIndex;
        public int PeakCdeCodeIndex
        {
            get { return m_PeakCdeCodeIndex; }
        }
        private int m_PeakCdeCodeLevel;
        public int PeakCdeCodeLevel
        {
            get { return m_PeakCdeCodeLevel; }
        }
        /// <summary>
        /// Holds the integer value of the DemodIQPartType read in StoreTracesSlot. After
        /// ClearTracesSlot it is int.MinValue, which callers converting back to the enum must allow
        /// for.
        /// </summary>
        private int m_PeakCdeIQPart;
        public int PeakCdeIQPart
        {
            get { return m_PeakCdeIQPart; }
        }
        private double m_PeakCdeValue;
        public double PeakCdeValue
        {
            get { return m_PeakCdeValue; }
        }

        private ArraySegmentEx<float> m_ScrambledChipV;
        public ArraySegmentEx<float> ScrambledChipV
        {
            get { return m_ScrambledChipV; }
        }

        private double m_SyncFrequencyErrorInHz;
        public double SyncFrequencyErrorInHz
        {
            get { return m_SyncFrequencyErrorInHz; }
        }

        private double m_TimeOffset;
        public double TimeOffset
        {
            get { return m_TimeOffset; }
        }

        /// <summary>
        /// The two total-power fields are float, unlike the other scalar readings, so their cleared
        /// value is -999 rather than negative infinity.
        /// </summary>
        private float m_TotalPowerFullLengthInDBm;
        public float TotalPowerFullLengthInDBm
        {
            get { return m_TotalPowerFullLengthInDBm; }
        }
        private float m_TotalPowerInThisSlotInDBm;
        public float TotalPowerInThisSlotInDBm
        {
            get { return m_TotalPowerInThisSlotInDBm; }
        }

        private ArraySegmentEx<float> m_UnnormalizedCDEV;
        public ArraySegmentEx<float> UnnormalizedCDEV
        {
            get { return m_UnnormalizedCDEV; }
        }

        private ArraySegmentEx<float> m_UnnormalizedCDPV;
        public ArraySegmentEx<float> UnnormalizedCDPV
        {
            get { return m_UnnormalizedCDPV; }
        }

        /// <summary>
        /// True only after StoreTracesSlot has reached its last line; false after ClearTracesSlot
        /// and in a default instance.
        /// </summary>
        private bool m_IsSlotActive;
        public bool IsSlotActive
        {
            get { return m_IsSlotActive; }
        }

        /// <summary>
        /// Each assignment is an unboxing or reference cast of the value under one key, so the
        /// boxed type must match exactly; an int stored under globalPeakEVM, for example, throws
        /// InvalidCastException instead of widening to double. The reads run in order with no
        /// rollback, so a failure partway leaves earlier fields updated, later ones unchanged, and
        /// IsSlotActive at its previous value.
        /// </summary>
        public void StoreTracesSlot(Variables traceSlotVars)
        {
            m_ActiveChannelListV = (float[])traceSlotVars["activeChannelListV"].Value;
            m_ActiveChannelTauV = (float[])traceSlotVars["activeChannelTauV"].Value;
            m_ActiveChannelThetaV = (float[])traceSlotVars["activeChannelThetaV"].Value;
            m_FirstPcgIndex = (int)traceSlotVars["firstPcgIndex"].Value;

            m_GlobalDecisionPointV = (ArraySegmentEx<float>)traceSlotVars["globalDecisionPointV"].Value;
            m_GlobalEVMPointsPerDecision = (int)traceSlotVars["globalEVMPointsPerDecision"].Value;
            m_GlobalEVMV = (ArraySegmentEx<float>)traceSlotVars["globalEVMV"].Value;
            m_GlobalErrorV = (ArraySegmentEx<float>)traceSlotVars["globalErrorV"].Value;
            m_GlobalGainImbalance = (double)traceSlotVars["globalGainImbalance"].Value;
            m_GlobalIQOffset = (double)traceSlotVars["globalIQOffset"].Value;
            m_GlobalMagnitudeErrorV = (ArraySegmentEx<float>)traceSlotVars["globalMagnitudeErrorV"].Value;
            m_GlobalPeakEVM = (double)traceSlotVars["globalPeakEVM"].Value;
            m_GlobalPeakEVMIndex = (int)traceSlotVars["globalPeakEVMIndex"].Value;
            m_GlobalPeakMagErrorIndex = (int)traceSlotVars["globalPeakMagErrorIndex"].Value;
            m_GlobalPeakMagnitudeError = (double)traceSlotVars["globalPeakMagnitudeError"].Value;
            m_GlobalPeakPhaseError = (double)traceSlotVars["globalPeakPhaseError"].Value;
            m_GlobalPeakPhaseErrorIndex = (int)traceSlotVars["globalPeakPhaseErrorIndex"].Value;
            m_GlobalPhaseErrorV = (ArraySegmentEx<float>)traceSlotVars["globalPhaseErrorV"].Value;
            m_GlobalPhaseOffsetInDegs = (double)traceSlotVars["globalPhaseOffsetInDegs"].Value;
            m_GlobalQuadratureError = (double)traceSlotVars["globalQuadratureError"].Value;
            m_GlobalReferenceV = (ArraySegmentEx<float>)traceSlotVars["globalReferenceV"].Value;
            m_GlobalRho = (double)traceSlotVars["globalRho"].Value;
            m_GlobalRmsEVM = (double)traceSlotVars["globalRmsEVM"].Value;
            m_GlobalRmsFrequencyError = (double)traceSlotVars["globalRmsFrequencyError"].Value;
            m_GlobalRmsMagnitudeError = (double)traceSlotVars["globalRmsMagnitudeError"].Value;
            m_GlobalRmsPhaseError = (double)traceSlotVars["globalRmsPhaseError"].Value;

            m_ModFormatListV = (float[])traceSlotVars["modFormatListV"].Value;
            m_NormalizedCDEV = (ArraySegmentEx<float>)traceSlotVars["normalizedCDEV"].Value;
            m_NormalizedCDPV = (ArraySegmentEx<float>)traceSlotVars["normalizedCDPV"].Value;
            m_NumActiveChannels = (int)traceSlotVars["numActiveChannels"].Value;
            m_PeakCdeCodeIndex = (int)traceSlotVars["peakCdeCodeIndex"].Value;
            m_PeakCdeCodeLevel = (int)traceSlotVars["peakCdeCodeLevel"].Value;
            // Unboxes to DemodIQPartType and then converts to int, so the stored value must be
            // that enum (or its underlying type), not some other integer type.
            m_PeakCdeIQPart = (int)((DemodIQPartType)traceSlotVars["peakCdeIQPart"].Value);
            m_PeakCdeValue = Convert.ToDouble(traceSlotVars["peakCdeValue"].Value);
            m_ScrambledChipV = (ArraySegmentEx<float>)traceSlotVars["scrambledChipV"].Value;
            m_SyncFrequencyErrorInHz = (double)traceSlotVars["syncFrequencyErrorInHz"].Value;

            m_TimeOffset = (double)traceSlotVars["timeOffset"].Value;
            // These two unbox as float, unlike the double readings above, so a boxed double under
            // either key throws.
            m_TotalPowerFullLengthInDBm = (float)traceSlotVars["totalPowerFullLengthInDBm"].Value;
            m_TotalPowerInThisSlotInDBm = (float)traceSlotVars["totalPowerInThisSlotInDBm"].Value;
            m_UnnormalizedCDEV = (ArraySegmentEx<float>)traceSlotVars["unnormalizedCDEV"].Value;
            m_UnnormalizedCDPV = (ArraySegmentEx<float>)traceSlotVars["unnormalizedCDPV"].Value;

            // Set last, so it becomes true only when every read above has succeeded.
            m_IsSlotActive = true;
        }

        /// <summary>
        /// Replaces all data with sentinels: int.MinValue for ints, double.NegativeInfinity for
        /// doubles, and -999 for the float scalars and one-element arrays. A fresh wildcard array
        /// and segment are created on each call, so clearing one instance does not touch sentinels
        /// held by another.
        /// </summary>
        public void ClearTracesSlot()
        {
            // One array is shared by ActiveChannelListV, ActiveChannelTauV, ActiveChannelThetaV
            // and ModFormatListV. Writing an element through one of these properties changes what
            // the other three return until the next StoreTracesSlot.
            float[] floatWildcard = new float[] { -999 };

            // Wraps that same array in an ArrayManager and passes a new segment to AllocSegment
            // with length floatWildcard.Length, which is 1. The resulting segment then goes to
            // every ArraySegmentEx field below.
            var flwOwner = new ArrayManager<float>(floatWildcard);
            ArraySegmentEx<float> floatArrayWildcard = new ArraySegmentEx<float>();
            flwOwner.AllocSegment(floatArrayWildcard, floatWildcard.Length);

            this.m_ActiveChannelListV = floatWildcard;
            this.m_ActiveChannelTauV = floatWildcard;
            this.m_ActiveChannelThetaV = floatWildcard;
            // int.MinValue is the cleared marker for every int field, counts included. For
            // example, with NumActiveChannels cleared, a loop starting at 0 that tests i <
            // NumActiveChannels runs zero times.
            this.m_FirstPcgIndex = int.MinValue;

            this.m_GlobalDecisionPointV = floatArrayWildcard;
            this.m_GlobalEVMPointsPerDecision = int.MinValue;
            this.m_GlobalEVMV = floatArrayWildcard;
            this.m_GlobalErrorV = floatArrayWildcard;
            // NegativeInfinity marks every cleared double. It compares below any finite reading,
            // so taking the maximum over cleared and stored slots, for example, always selects a
            // stored value.
            this.m_GlobalGainImbalance = double.NegativeInfinity;
            this.m_GlobalIQOffset = double.NegativeInfinity;
            this.m_GlobalMagnitudeErrorV = floatArrayWildcard;
            this.m_GlobalPeakEVM = double.NegativeInfinity;
            this.m_GlobalPeakEVMIndex = int.MinValue;
            this.m_GlobalPeakMagErrorIndex = int.MinValue;
            this.m_GlobalPeakMagnitudeError = double.NegativeInfinity;
            this.m_GlobalPeakPhaseError = double.NegativeInfinity;
            this.m_GlobalPeakPhaseErrorIndex = int.MinValue;
            this.m_GlobalPhaseErrorV = floatArrayWildcard;
            this.m_GlobalPhaseOffsetInDegs = double.NegativeInfinity;
            this.m_GlobalQuadratureError = double.NegativeInfinity;
            this.m_GlobalReferenceV = floatArrayWildcard;
            this.m_GlobalRho = double.NegativeInfinity;
            this.m_GlobalRmsEVM = double.NegativeInfinity;
            this.m_GlobalRmsFrequencyError = double.NegativeInfinity;
            this.m_GlobalRmsMagnitudeError = double.NegativeInfinity;
            this.m_GlobalRmsPhaseError = double.NegativeInfinity;

            this.m_ModFormatListV = floatWildcard;
            this.m_NormalizedCDEV = floatArrayWildcard;
            this.m_NormalizedCDPV = floatArrayWildcard;
            this.m_NumActiveChannels = int.MinValue;
            this.m_PeakCdeCodeIndex = int.MinValue;
            this.m_PeakCdeCodeLevel = int.MinValue;
            // Cleared as a plain int because the field is not typed as DemodIQPartType.
            this.m_PeakCdeIQPart = int.MinValue;
            this.m_PeakCdeValue = double.NegativeInfinity;
            this.m_ScrambledChipV = floatArrayWildcard;
            this.m_SyncFrequencyErrorInHz = double.NegativeInfinity;

            this.m_TimeOffset = double.NegativeInfinity;
            // These float fields take -999 from the wildcard array, not the negative infinity used
            // for the doubles, so a caller testing for a cleared slot must check each field type
            // against its own sentinel.
            this.m_TotalPowerFullLengthInDBm = floatWildcard[0];
            this.m_TotalPowerInThisSlotInDBm = floatWildcard[0];
            this.m_UnnormalizedCDEV = floatArrayWildcard;
            this.m_UnnormalizedCDPV = floatArrayWildcard;

            // Turn slot active flag off
            this.m_IsSlotActive = false;
        }

    }
}
