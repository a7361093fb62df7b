/*
 * Holds one slot's demodulation results, taken from a Variables collection and exposed through
 * read-only properties. StoreTracesSlot copies each named entry into its field with a cast and
 * marks the slot active. ClearTracesSlot overwrites every field with a sentinel and marks it
 * inactive. These two methods are the only writers, so the properties report either the last
 * stored slot or the sentinels from the last clear. Because the type is a struct, both methods
 * change only the variable they are called on, not copies handed out earlier.
 */
using System;
using Agilent.SA.Types;
using Agilent.Common.MemoryManager;
using Agilent.SA.GpsaTypes;
using Agilent.SA.Instrument.Shared;


namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    /// <summary>
    /// A default instance has null arrays, zeroed numbers and IsSlotActive false, which is not the
    /// cleared state; call ClearTracesSlot first if readers test for the sentinels.
    /// </summary>
    internal struct Cdma1xevBebopTracesSlot
    {
        #region Public Properties
        private float[] m_ActiveChannelListV;
        public float[] ActiveChannelListV => m_ActiveChannelListV;

        private float[] m_ActiveChannelTauV;
        public float[] ActiveChannelTauV => m_ActiveChannelTauV;

        private float[] m_ActiveChannelThetaV;
        public float[] ActiveChannelThetaV => m_ActiveChannelThetaV;

        private int m_FirstPcgIndex;
        public int FirstPcgIndex => m_FirstPcgIndex;

        /// <summary>
        /// Counts and peak indices are ints whose cleared value is int.MinValue, so that value
        /// marks a slot holding no stored result.
        /// </summary>
        private int m_GlobalEVMPointsPerDecision;
        public int GlobalEVMPointsPerDecision => m_GlobalEVMPointsPerDecision;

        private double m_GlobalGainImbalance;
        public double GlobalGainImbalance => m_GlobalGainImbalance;

        private double m_GlobalIQOffset;
        public double GlobalIQOffset => m_GlobalIQOffset;

        private double m_GlobalPeakEVM;
        public double GlobalPeakEVM => m_GlobalPeakEVM;

        private int m_GlobalPeakEVMIndex;
        public int GlobalPeakEVMIndex => m_GlobalPeakEVMIndex;

        private int m_GlobalPeakMagErrorIndex;
        public int GlobalPeakMagErrorIndex => m_GlobalPeakMagErrorIndex;

        private double m_GlobalPeakMagnitudeError;
        public double GlobalPeakMagnitudeError => m_GlobalPeakMagnitudeError;

        private double m_GlobalPeakPhaseError;
        public double GlobalPeakPhaseError => m_GlobalPeakPhaseError;

        private int m_GlobalPeakPhaseErrorIndex;
        public int GlobalPeakPhaseErrorIndex => m_GlobalPeakPhaseErrorIndex;

        private double m_GlobalPhaseOffsetInDegs;
        public double GlobalPhaseOffsetInDegs => m_GlobalPhaseOffsetInDegs;

        private double m_GlobalQuadratureError;
        public double GlobalQuadratureError => m_GlobalQuadratureError;

        private double m_GlobalRho;
        public double GlobalRho => m_GlobalRho;

        private double m_GlobalRmsEVM;
        public double GlobalRmsEVM => m_GlobalRmsEVM;

        private double m_GlobalRmsFrequencyError;
        public double GlobalRmsFrequencyError => m_GlobalRmsFrequencyError;

        private double m_GlobalRmsMagnitudeError;
        public double GlobalRmsMagnitudeError => m_GlobalRmsMagnitudeError;

        private double m_GlobalRmsPhaseError;
        public double GlobalRmsPhaseError => m_GlobalRmsPhaseError;

        private float[] m_ModFormatListV;
        public float[] ModFormatListV => m_ModFormatListV;

        // These values in db: 10log(...Watts Per Root Hertz)
        // Called NormalizedSubsTrace and ReferenceSubsTrace in EQA
        private ArraySegmentEx<float> m_NormalizedCDEV;
        public ArraySegmentEx<float> NormalizedCDEV => m_NormalizedCDEV;

        private ArraySegmentEx<float> m_NormalizedCDPV;
        public ArraySegmentEx<float> NormalizedCDPV => m_NormalizedCDPV;

        private int m_NumActiveChannels;
        public int NumActiveChannels => m_NumActiveChannels;

        private int m_PeakCdeCodeIndex;
        public int PeakCdeCodeIndex => m_PeakCdeCodeIndex;

        private int m_PeakCdeCodeLevel;
        public int PeakCdeCodeLevel => m_PeakCdeCodeLevel;

        private int m_PeakCdeIQPart;
        public int PeakCdeIQPart => m_PeakCdeIQPart;

        private double m_PeakCdeValue;
        public double PeakCdeValue => m_PeakCdeValue;

        private double m_SyncFrequencyErrorInHz;
        public double SyncFrequencyErrorInHz => m_SyncFrequencyErrorInHz;

        private double m_TimeOffset;
        public double TimeOffset => m_TimeOffset;

        private float m_TotalPowerFullLengthInDBm;
        public float TotalPowerFullLengthInDBm => m_TotalPowerFullLengthInDBm;

        private float m_TotalPowerInThisSlotInDBm;
        public float TotalPowerInThisSlotInDBm => m_TotalPowerInThisSlotInDBm;

        private ArraySegmentEx<float> m_UnnormalizedCDEV;
        public ArraySegmentEx<float> UnnormalizedCDEV => m_UnnormalizedCDEV;

        private ArraySegmentEx<float> m_UnnormalizedCDPV;
        public ArraySegmentEx<float> UnnormalizedCDPV => m_UnnormalizedCDPV;

        // Convenience property
        private bool m_IsSlotActive;
        /// <summary>
        /// True only between a StoreTracesSlot call and the next ClearTracesSlot call; it comes
        /// from which method ran last, not from any stored result.
        /// </summary>
        public bool IsSlotActive => m_IsSlotActive;
        #endregion

        /// <summary>
        /// Reads each result by its string key and casts the boxed Value to the field's type. A
        /// direct unboxing cast needs the exact boxed type: a boxed float read under a key cast to
        /// double here throws InvalidCastException. Any throw leaves the fields already assigned
        /// changed, while IsSlotActive keeps its previous value because it is set last. Arrays are
        /// kept by reference, so later writes into those arrays show through the properties.
        /// </summary>
        public void StoreTracesSlot(Variables traceSlotVars) // public to make the end of bebop output/GetResults
        {
            m_ActiveChannelListV = (float[])traceSlotVars["activeChannelListV"].Value;
            m_ActiveChannelTauV = (float[])traceSlotVars["activeChannelTauV"].Value;
            m_ActiveChannelThetaV = (float[])traceSlotVars["activeChannelThetaV"].Value;
            m_FirstPcgIndex = (int)traceSlotVars["firstPcgIndex"].Value;
            m_GlobalEVMPointsPerDecision = (int)traceSlotVars["globalEVMPointsPerDecision"].Value;
            m_GlobalGainImbalance = (double)traceSlotVars["globalGainImbalance"].Value;
            m_GlobalIQOffset = (double)traceSlotVars["globalIQOffset"].Value;
            m_GlobalPeakEVM = (double)traceSlotVars["globalPeakEVM"].Value;
            m_GlobalPeakEVMIndex = (int)traceSlotVars["globalPeakEVMIndex"].Value;
            m_GlobalPeakMagErrorIndex = (int)traceSlotVars["globalPeakMagErrorIndex"].Value;
            m_GlobalPeakMagnitudeError = (double)traceSlotVars["globalPeakMagnitudeError"].Value;
            m_GlobalPeakPhaseError = (double)traceSlotVars["globalPeakPhaseError"].Value;
            m_GlobalPeakPhaseErrorIndex = (int)traceSlotVars["globalPeakPhaseErrorIndex"].Value;
            m_GlobalPhaseOffsetInDegs = (double)traceSlotVars["globalPhaseOffsetInDegs"].Value;
            m_GlobalQuadratureError = (double)traceSlotVars["globalQuadratureError"].Value;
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
            // Unboxed as WcdmaDemodCommon.DemodIQPartType and then stored as that enum's integer
            // value, so PeakCdeIQPart exposes a plain int.
            m_PeakCdeIQPart = (int)(WcdmaDemodCommon.DemodIQPartType)traceSlotVars["peakCdeIQPart"].Value;
            m_PeakCdeValue = Convert.ToDouble(traceSlotVars["peakCdeValue"].Value);
            m_SyncFrequencyErrorInHz = (double)traceSlotVars["syncFrequencyErrorInHz"].Value;
            m_TimeOffset = (double)traceSlotVars["timeOffset"].Value;
            // The two power totals are unboxed as float, not double, to match their float fields.
            m_TotalPowerFullLengthInDBm = (float)traceSlotVars["totalPowerFullLengthInDBm"].Value;
            m_TotalPowerInThisSlotInDBm = (float)traceSlotVars["totalPowerInThisSlotInDBm"].Value;
            m_UnnormalizedCDEV = (ArraySegmentEx<float>)traceSlotVars["unnormalizedCDEV"].Value;
            m_UnnormalizedCDPV = (ArraySegmentEx<float>)traceSlotVars["unnormalizedCDPV"].Value;
            // Convenience property
            m_IsSlotActive = true;
        }

        /// <summary>
        /// Resets every field to a sentinel: int.MinValue for ints, double.NegativeInfinity for
        /// doubles, -999f for floats, a one-element array holding -999f for the float[] lists, and
        /// MeasEngineBase.InitArraySegF for the four segments. Readers comparing against these
        /// sentinels must use the same values; for example, TotalPowerInThisSlotInDBm reads -999
        /// after a clear.
        /// </summary>
        public void ClearTracesSlot()
        {
            // One array instance is given to all four float[] fields, so ActiveChannelListV,
            // ActiveChannelTauV, ActiveChannelThetaV and ModFormatListV return the same object,
            // and writing element 0 through one changes what the others show. A new array is made
            // on each call, so separate clears do not share it.
            float[] floatInvalid = { -999f };
            m_ActiveChannelListV = floatInvalid;
            m_ActiveChannelTauV = floatInvalid;
            m_ActiveChannelThetaV = floatInvalid;
            m_FirstPcgIndex = int.MinValue; // WT_INVALID_INT
            m_GlobalEVMPointsPerDecision = int.MinValue;
            m_GlobalGainImbalance = double.NegativeInfinity; // WT_INVALID_DOUBLE
            m_GlobalIQOffset = double.NegativeInfinity;
            m_GlobalPeakEVM = double.NegativeInfinity;
            m_GlobalPeakEVMIndex = int.MinValue;
            m_GlobalPeakMagErrorIndex = int.MinValue;
            m_GlobalPeakMagnitudeError = double.NegativeInfinity;
            m_GlobalPeakPhaseError = double.NegativeInfinity;
            m_GlobalPeakPhaseErrorIndex = int.MinValue;
            m_GlobalPhaseOffsetInDegs = double.NegativeInfinity;
            m_GlobalQuadratureError = double.NegativeInfinity;
            m_GlobalRho = double.NegativeInfinity;
            m_GlobalRmsEVM = double.NegativeInfinity;
            m_GlobalRmsFrequencyError = double.NegativeInfinity;
            m_GlobalRmsMagnitudeError = double.NegativeInfinity;
            m_GlobalRmsPhaseError = double.NegativeInfinity;
            m_ModFormatListV = floatInvalid;
            m_NormalizedCDEV = MeasEngineBase.InitArraySegF; // WT_INVALID_TRACE_1D
            m_NormalizedCDPV = MeasEngineBase.InitArraySegF; // WT_INVALID_TRACE_1D
            m_NumActiveChannels = int.MinValue;
            m_PeakCdeCodeIndex = int.MinValue;
            m_PeakCdeCodeLevel = int.MinValue;
            // The IQ part also gets int.MinValue here, even though StoreTracesSlot fills it from
            // an enum value.
            m_PeakCdeIQPart = int.MinValue;
            m_PeakCdeValue = double.NegativeInfinity;
            m_SyncFrequencyErrorInHz = double.NegativeInfinity;
            m_TimeOffset = double.NegativeInfinity;
            // Float fields use -999f rather than NegativeInfinity, the same value placed in the
            // one-element arrays above.
            m_TotalPowerFullLengthInDBm = -999f;
            m_TotalPowerInThisSlotInDBm = -999f;
            m_UnnormalizedCDEV = MeasEngineBase.InitArraySegF; // WT_INVALID_TRACE_1D
            m_UnnormalizedCDPV = MeasEngineBase.InitArraySegF; // WT_INVALID_TRACE_1D
            // Convenience property
            m_IsSlotActive = false;
        }
    }
}
