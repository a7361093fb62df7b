/*
 * Holds one slot's set of demodulation results as a value type that outside code can only read,
 * filled in one pass from a Variables collection. StoreTracesSlot is the only member that writes.
 * It looks up each result by a fixed string key, casts that entry's Value to the field's type and
 * stores it, then marks the slot active. Every public property returns its stored field unchanged,
 * so a slot read before StoreTracesSlot runs reports zeros, nulls, false and default enum values.
 * The isBase argument decides whether six synchronization-channel results come from the collection
 * or are set to fixed values.
 */
namespace Agilent.SA.MAC
{
	using Agilent.SA.Physics;
   	using System;
	using System.Collections.Generic;
   	using System.ComponentModel;
	using ArraySegOffsetLengthDic = System.Collections.Generic.Dictionary<System.Int32, Agilent.Common.MemoryManager.ArraySegmentEx<System.Single>>;
	using ArraySegOffsetLengthDicEnum = System.Collections.Generic.Dictionary<System.Int32, Agilent.Common.MemoryManager.ArraySegmentEx<System.Single>>.Enumerator;

	/// <summary>
	/// ExpandableObjectConverter lets a property grid or other TypeDescriptor-based view show this
	/// struct as an expandable node listing its public properties; since every property is
	/// get-only, such a view can display the values but not edit them.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public struct WcdmaBebopTracesSlot
	{
        /// <summary>
        /// Array fields hold whatever reference the cast of the collection's Value yields;
        /// StoreTracesSlot makes no copy of its own, and the getters hand out that same reference.
        /// </summary>
        private float[] m_ActiveChannelListV;
        private bool[] m_ChannelAnalysisDemodulatedSymbolBV;
        /// <summary>
        /// Read from its own key alongside the bool array above it; nothing in this struct compares
        /// the two or derives one from the other.
        /// </summary>
        private int m_ChannelAnalysisDemodulatedSymbolBVCwl;
        /// <summary>
        /// ArraySegmentEx fields are stored exactly as cast from the collection; this struct never
        /// reads, checks or changes their contents.
        /// </summary>
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_ChannelAnalysisDespreadSymbolPowerV;
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_ChannelAnalysisDespreadSymbolV;
        private WcdmaDemodCommon.NextBopModFormatType m_ChannelAnalysisModFormat;
        private int m_DetectedPreambleSignature;
        private int m_FirstPcgIndex;
        /// <summary>
        /// The Global-prefixed fields are read from keys that start with "global", and the
        /// Symbol-prefixed fields further down from keys that start with "symbol"; each is assigned
        /// independently, so the two groups are never cross-checked.
        /// </summary>
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_GlobalDecisionPointV;
        private int m_GlobalEVMPointsPerDecision;
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_GlobalEVMV;
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_GlobalErrorV;
        private double m_GlobalGainImbalance;
        private double m_GlobalIQOffset;
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_GlobalMagnitudeErrorV;
        private double m_GlobalPeakEVM;
        private int m_GlobalPeakEVMIndex;
        private int m_GlobalPeakMagErrorIndex;
        private double m_GlobalPeakMagnitudeError;
        private double m_GlobalPeakPhaseError;
        private int m_GlobalPeakPhaseErrorIndex;
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_GlobalPhaseErrorV;
        private double m_GlobalPhaseOffsetInDegs;
        private double m_GlobalQuadratureError;
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_GlobalReferenceV;
        private double m_GlobalRho;
        private double m_GlobalRmsEVM;
        private double m_GlobalRmsFrequencyError;
        private double m_GlobalRmsMagnitudeError;
        private double m_GlobalRmsPhaseError;
        private float[] m_ModFormatListV;
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_NormalizedCDEV;
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_NormalizedCDPV;
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_RelativeCDEV;
        /// <summary>
        /// These two normalized powers, the two unnormalized powers further down and the two
        /// inversion flags below are the only fields whose source depends on isBase.
        /// </summary>
        private float m_NormalizedPSCHPowerInDB;
        private float m_NormalizedSSCHPowerInDB;
        private int m_NumActiveChannels;
        private int m_PeakActiveCdeCodeIndex;
        private int m_PeakActiveCdeCodeLevel;
        private WcdmaDemodCommon.DemodIQPartType m_PeakActiveCdeIQPart;
        private double m_PeakActiveCdeValue;
        private int m_PeakCdeCodeIndex;
        private int m_PeakCdeCodeLevel;
        private WcdmaDemodCommon.DemodIQPartType m_PeakCdeIQPart;
        private double m_PeakCdeValue;
        /// <summary>
        /// When isBase is false both flags receive true rather than a value from the collection.
        /// </summary>
        private bool m_PschIsInverted;
        private bool m_SschIsInverted;
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_SymbolDecisionPointV;
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_SymbolEVMV;
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_SymbolErrorV;
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_SymbolMagnitudeErrorV;
        private double m_SymbolPeakEVM;
        /// <summary>
        /// Declared double although StoreTracesSlot fills it by unboxing an int, so it always holds
        /// a whole number widened to double, for example 37 becoming 37.0, while the other peak
        /// index fields stay int.
        /// </summary>
        private double m_SymbolPeakEVMIndex;
        private int m_SymbolPeakMagErrorIndex;
        private double m_SymbolPeakMagnitudeError;
        private double m_SymbolPeakPhaseError;
        private int m_SymbolPeakPhaseErrorIndex;
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_SymbolPhaseErrorV;
        private bool[] m_SymbolPowerOnOffBV;
        /// <summary>
        /// Read from its own key, like the other Cwl field, rather than computed from the bool
        /// array it sits next to.
        /// </summary>
        private int m_SymbolPowerOnOffBVCwl;
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_SymbolReferenceV;
        private double m_SymbolRho;
        private double m_SymbolRmsEVM;
        private double m_SymbolRmsMagnitudeError;
        private double m_SymbolRmsPhaseError;
        private double m_SyncFrequencyErrorInHz;
        private double m_TimeOffset;
        private float m_TotalPowerFullLengthInDBm;
        private float m_TotalPowerInThisSlotInDBm;
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_UnnormalizedCDEV;
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_UnnormalizedCDPV;
        /// <summary>
        /// With isBase false, these two fields and the two normalized PSCH and SSCH powers all
        /// receive -999 instead of a value from the collection.
        /// </summary>
        private float m_UnnormalizedPSCHPowerInDBm;
        private float m_UnnormalizedSSCHPowerInDBm;
        /// <summary>
        /// False in a default-constructed struct and set to true by StoreTracesSlot; no shown code
        /// sets it back to false.
        /// </summary>
        private bool m_IsSlotActive;

        /// <summary>
        /// Filled from keys spelled "IOffset" and "QOffset", separate from the globalIQOffset key
        /// behind m_GlobalIQOffset.
        /// </summary>
        private double m_IOffset;
        private double m_QOffset;
        /// <summary>
        /// Filled from a key whose text does not resemble this field's name, so searching for the
        /// field name alone will not find where its value comes from.
        /// </summary>
        private int m_DetectedScrambleCode;

        /// <summary>
        /// Returns the stored array reference itself, so a caller that writes into it changes what
        /// later reads of this property, and every copy of the struct, see.
        /// </summary>
        public float[] ActiveChannelListV
        {
            get
            {
                return m_ActiveChannelListV;
            }
        }

        public bool[] ChannelAnalysisDemodulatedSymbolBV
        {
            get
            {
                return m_ChannelAnalysisDemodulatedSymbolBV;
            }
        }

        /// <summary>
        /// Returns the count read from the collection as is; it is not checked against the length
        /// of ChannelAnalysisDemodulatedSymbolBV.
        /// </summary>
        public int ChannelAnalysisDemodulatedSymbolBVCwl
        {
            get
            {
                return m_ChannelAnalysisDemodulatedSymbolBVCwl;
            }
        }

        public Agilent.Common.MemoryManager.ArraySegmentEx<float> ChannelAnalysisDespreadSymbolPowerV
        {
            get
            {
                return m_ChannelAnalysisDespreadSymbolPowerV;
            }
        }

        public Agilent.Common.MemoryManager.ArraySegmentEx<float> ChannelAnalysisDespreadSymbolV
        {
            get
            {
                return m_ChannelAnalysisDespreadSymbolV;
            }
        }

        public WcdmaDemodCommon.NextBopModFormatType ChannelAnalysisModFormat
        {
            get
            {
                return m_ChannelAnalysisModFormat;
            }
        }

        public int DetectedPreambleSignature
        {
            get
            {
                return m_DetectedPreambleSignature;
            }
        }

        public int FirstPcgIndex
        {
            get
            {
                return m_FirstPcgIndex;
            }
        }

        public Agilent.Common.MemoryManager.ArraySegmentEx<float> GlobalDecisionPointV
        {
            get
            {
                return m_GlobalDecisionPointV;
            }
        }

        public int GlobalEVMPointsPerDecision
        {
            get
            {
                return m_GlobalEVMPointsPerDecision;
            }
        }

        public Agilent.Common.MemoryManager.ArraySegmentEx<float> GlobalEVMV
        {
            get
            {
                return m_GlobalEVMV;
            }
        }

        public Agilent.Common.MemoryManager.ArraySegmentEx<float> GlobalErrorV
        {
            get
            {
                return m_GlobalErrorV;
            }
        }

        /// <summary>
        /// Like every property here, this getter does no computation: it returns what
        /// StoreTracesSlot last read, or 0 if it never ran on this instance.
        /// </summary>
        public Double GlobalGainImbalance
        {
            get
            {
                return m_GlobalGainImbalance;
            }
        }

        public Double GlobalIQOffset
        {
            get
            {
                return m_GlobalIQOffset;
            }
        }

        public Agilent.Common.MemoryManager.ArraySegmentEx<float> GlobalMagnitudeErrorV
        {
            get
            {
                return m_GlobalMagnitudeErrorV;
            }
        }

        public double GlobalPeakEVM
        {
            get
            {
                return m_GlobalPeakEVM;
            }
        }

        public int GlobalPeakEVMIndex
        {
            get
            {
                return m_GlobalPeakEVMIndex;
            }
        }

        public int GlobalPeakMagErrorIndex
        {
            get
            {
                return m_GlobalPeakMagErrorIndex;
            }
        }

        public double GlobalPeakMagnitudeError
        {
            get
            {
                return m_GlobalPeakMagnitudeError;
            }
        }

        public double GlobalPeakPhaseError
        {
            get
            {
                return m_GlobalPeakPhaseError;
            }
        }

        public int GlobalPeakPhaseErrorIndex
        {
            get
            {
                return m_GlobalPeakPhaseErrorIndex;
            }
        }

        public Agilent.Common.MemoryManager.ArraySegmentEx<float> GlobalPhaseErrorV
        {
            get
            {
                return m_GlobalPhaseErrorV;
            }
        }

        public double GlobalPhaseOffsetInDegs
        {
            get
            {
                return m_GlobalPhaseOffsetInDegs;
            }
        }

        public Double GlobalQuadratureError
        {
            get
            {
                return m_GlobalQuadratureError;
            }
        }

        public Agilent.Common.MemoryManager.ArraySegmentEx<float> GlobalReferenceV
        {
            get
            {
                return m_GlobalReferenceV;
            }
        }

        public double GlobalRho
        {
            get
            {
                return m_GlobalRho;
            }
        }

        public double GlobalRmsEVM
        {
            get
            {
                return m_GlobalRmsEVM;
            }
        }

        public double GlobalRmsFrequencyError
        {
            get
            {
                return m_GlobalRmsFrequencyError;
            }
        }

        public double GlobalRmsMagnitudeError
        {
            get
            {
                return m_GlobalRmsMagnitudeError;
            }
        }

        public Double GlobalRmsPhaseError
        {
            get
            {
                return m_GlobalRmsPhaseError;
            }
        }

        /// <summary>
        /// Shares its array reference with the collection's Value the same way ActiveChannelListV
        /// does.
        /// </summary>
        public float[] ModFormatListV
        {
            get
            {
                return m_ModFormatListV;
            }
        }

        public Agilent.Common.MemoryManager.ArraySegmentEx<float> NormalizedCDEV
        {
            get
            {
                return m_NormalizedCDEV;
            }
        }

        public Agilent.Common.MemoryManager.ArraySegmentEx<float> NormalizedCDPV
        {
            get
            {
                return m_NormalizedCDPV;
            }
        }

        public Agilent.Common.MemoryManager.ArraySegmentEx<float> RelativeCDEV
        {
            get
            {
                return m_RelativeCDEV;
            }
        }

        public float NormalizedPSCHPowerInDB
        {
            get
            {
                return m_NormalizedPSCHPowerInDB;
            }
        }

        public float NormalizedSSCHPowerInDB
        {
            get
            {
                return m_NormalizedSSCHPowerInDB;
            }
        }

        public int NumActiveChannels
        {
            get
            {
                return m_NumActiveChannels;
            }
        }

        public int PeakActiveCdeCodeIndex
        {
            get
            {
                return m_PeakActiveCdeCodeIndex;
            }
        }

        public int PeakActiveCdeCodeLevel
        {
            get
            {
                return m_PeakActiveCdeCodeLevel;
            }
        }

        public WcdmaDemodCommon.DemodIQPartType PeakActiveCdeIQPart
        {
            get
            {
                return m_PeakActiveCdeIQPart;
            }
        }

        public Double PeakActiveCdeValue
        {
            get
            {
                return m_PeakActiveCdeValue;
            }
        }

        public int PeakCdeCodeIndex
        {
            get
            {
                return m_PeakCdeCodeIndex;
            }
        }

        public int PeakCdeCodeLevel
        {
            get
            {
                return m_PeakCdeCodeLevel;
            }
        }

        public WcdmaDemodCommon.DemodIQPartType PeakCdeIQPart
        {
            get
            {
                return m_PeakCdeIQPart;
            }
        }

        public Double PeakCdeValue
        {
            get
            {
                return m_PeakCdeValue;
            }
        }

        /// <summary>
        /// Reads true whenever StoreTracesSlot ran with isBase false, which is the fixed value
        /// written in that case; the struct keeps no record of which case applied, so a caller
        /// cannot tell that true from one read out of the collection.
        /// </summary>
        public Boolean PschIsInverted
        {
            get
            {
                return m_PschIsInverted;
            }
        }

        public Boolean SschIsInverted
        {
            get
            {
                return m_SschIsInverted;
            }
        }

        public Agilent.Common.MemoryManager.ArraySegmentEx<float> SymbolDecisionPointV
        {
            get
            {
                return m_SymbolDecisionPointV;
            }
        }

        public Agilent.Common.MemoryManager.ArraySegmentEx<float> SymbolEVMV
        {
            get
            {
                return m_SymbolEVMV;
            }
        }

        public Agilent.Common.MemoryManager.ArraySegmentEx<float> SymbolErrorV
        {
            get
            {
                return m_SymbolErrorV;
            }
        }

        public Agilent.Common.MemoryManager.ArraySegmentEx<float> SymbolMagnitudeErrorV
        {
            get
            {
                return m_SymbolMagnitudeErrorV;
            }
        }

        public double SymbolPeakEVM
        {
            get
            {
                return m_SymbolPeakEVM;
            }
        }

        /// <summary>
        /// Returns the double described at its field; a caller needing an int index can convert it
        /// back exactly, since StoreTracesSlot only stores whole int values here.
        /// </summary>
        public double SymbolPeakEVMIndex
        {
            get
            {
                return m_SymbolPeakEVMIndex;
            }
        }

        public int SymbolPeakMagErrorIndex
        {
            get
            {
                return m_SymbolPeakMagErrorIndex;
            }
        }

        public double SymbolPeakMagnitudeError
        {
            get
            {
                return m_SymbolPeakMagnitudeError;
            }
        }

        public double SymbolPeakPhaseError
        {
            get
            {
                return m_SymbolPeakPhaseError;
            }
        }

        public int SymbolPeakPhaseErrorIndex
        {
            get
            {
                return m_SymbolPeakPhaseErrorIndex;
            }
        }

        public Agilent.Common.MemoryManager.ArraySegmentEx<float> SymbolPhaseErrorV
        {
            get
            {
                return m_SymbolPhaseErrorV;
            }
        }

        /// <summary>
        /// The bool array reference is shared with the collection and every struct copy, as with
        /// the other array properties.
        /// </summary>
        public bool[] SymbolPowerOnOffBV
        {
            get
            {
                return m_SymbolPowerOnOffBV;
            }
        }

        public int SymbolPowerOnOffBVCwl
        {
            get
            {
                return m_SymbolPowerOnOffBVCwl;
            }
        }

        public Agilent.Common.MemoryManager.ArraySegmentEx<float> SymbolReferenceV
        {
            get
            {
                return m_SymbolReferenceV;
            }
        }

        public Double SymbolRho
        {
            get
            {
                return m_SymbolRho;
            }
        }

        public Double SymbolRmsEVM
        {
            get
            {
                return m_SymbolRmsEVM;
            }
        }

        public double SymbolRmsMagnitudeError
        {
            get
            {
                return m_SymbolRmsMagnitudeError;
            }
        }

        public double SymbolRmsPhaseError
        {
            get
            {
                return m_SymbolRmsPhaseError;
            }
        }

        public double SyncFrequencyErrorInHz
        {
            get
            {
                return m_SyncFrequencyErrorInHz;
            }
        }

        public double TimeOffset
        {
            get
            {
                return m_TimeOffset;
            }
        }

        public float TotalPowerFullLengthInDBm
        {
            get
            {
                return m_TotalPowerFullLengthInDBm;
            }
        }

        public float TotalPowerInThisSlotInDBm
        {
            get
            {
                return m_TotalPowerInThisSlotInDBm;
            }
        }

        public Agilent.Common.MemoryManager.ArraySegmentEx<float> UnnormalizedCDEV
        {
            get
            {
                return m_UnnormalizedCDEV;
            }
        }

        public Agilent.Common.MemoryManager.ArraySegmentEx<float> UnnormalizedCDPV
        {
            get
            {
                return m_UnnormalizedCDPV;
            }
        }

        /// <summary>
        /// Holds -999 rather than a measured value whenever the last StoreTracesSlot call had
        /// isBase false.
        /// </summary>
        public float UnnormalizedPSCHPowerInDBm
        {
            get
            {
                return m_UnnormalizedPSCHPowerInDBm;
            }
        }

        public float UnnormalizedSSCHPowerInDBm
        {
            get
            {
                return m_UnnormalizedSSCHPowerInDBm;
            }
        }

        /// <summary>
        /// Reads false until StoreTracesSlot has run on this instance; because it is set before the
        /// isBase branch, it can read true even when that branch threw while reading its keys.
        /// </summary>
        public Boolean IsSlotActive
        {
             get
             {
                 return m_IsSlotActive;
             }
        }

        public double IOffset
        {
            get
            {
                return m_IOffset;
            }
        }

        public double QOffset
        {
            get
             {
                 return m_QOffset;
             }
        }

        /// <summary>
        /// Returns the int read from the collection's scrambling-code key; no range check is
        /// applied.
        /// </summary>
        public int DetectedScrambleCode
        {
            get
             {
                 return m_DetectedScrambleCode;
             }
        }


        /// <summary>
        /// Copies every result out of traceSlotVars into this instance, one key at a time, in the
        /// written order. Unboxing casts such as (int) or (double) throw InvalidCastException when
        /// the boxed type differs, for example a boxed float under globalRho, and
        /// NullReferenceException when Value is null. Array casts such as (float[]) let a null
        /// Value through and store null. Fields assigned before a failing line keep their new
        /// values and the rest keep their old ones, so a failure midway can leave a mix of two
        /// slots.
        /// </summary>
        public void StoreTracesSlot(Variables traceSlotVars,bool isBase)
        {
            m_ActiveChannelListV = (float[])traceSlotVars["activeChannelListV"].Value;
            m_ChannelAnalysisDemodulatedSymbolBV = (bool[])traceSlotVars["channelAnalysisDemodulatedSymbolBV"].Value;
            // The count is taken from the collection rather than from the array just read, so the
            // two can disagree if the producer sets them apart.
            m_ChannelAnalysisDemodulatedSymbolBVCwl = (int)traceSlotVars["channelAnalysisDemodulatedSymbolBVCwl"].Value;
            m_ChannelAnalysisDespreadSymbolPowerV = (Agilent.Common.MemoryManager.ArraySegmentEx<float>)traceSlotVars["channelAnalysisDespreadSymbolPowerV"].Value;
            m_ChannelAnalysisDespreadSymbolV = (Agilent.Common.MemoryManager.ArraySegmentEx<float>)traceSlotVars["channelAnalysisDespreadSymbolV"].Value;
            // This unbox succeeds only when Value holds this enum, or its exact underlying integer
            // type, boxed; any other type throws.
            m_ChannelAnalysisModFormat = (WcdmaDemodCommon.NextBopModFormatType)traceSlotVars["channelAnalysisModFormat"].Value;
            m_DetectedPreambleSignature = (int)traceSlotVars["detectedPreambleSignature"].Value;
            m_FirstPcgIndex = (int)traceSlotVars["firstPcgIndex"].Value;
            m_GlobalDecisionPointV = (Agilent.Common.MemoryManager.ArraySegmentEx<float>)traceSlotVars["globalDecisionPointV"].Value;
            m_GlobalEVMPointsPerDecision = (int)traceSlotVars["globalEVMPointsPerDecision"].Value;
            m_GlobalEVMV = (Agilent.Common.MemoryManager.ArraySegmentEx<float>)traceSlotVars["globalEVMV"].Value;
            m_GlobalErrorV = (Agilent.Common.MemoryManager.ArraySegmentEx<float>)traceSlotVars["globalErrorV"].Value;
            // Strict unboxing: a boxed float or int under this key throws instead of converting.
            m_GlobalGainImbalance = (double)traceSlotVars["globalGainImbalance"].Value;
            m_GlobalIQOffset = (double)traceSlotVars["globalIQOffset"].Value;
            m_GlobalMagnitudeErrorV = (Agilent.Common.MemoryManager.ArraySegmentEx<float>)traceSlotVars["globalMagnitudeErrorV"].Value;
            m_GlobalPeakEVM = (double)traceSlotVars["globalPeakEVM"].Value;
            m_GlobalPeakEVMIndex = (int)traceSlotVars["globalPeakEVMIndex"].Value;
            m_GlobalPeakMagErrorIndex = (int)traceSlotVars["globalPeakMagErrorIndex"].Value;
            m_GlobalPeakMagnitudeError = (double)traceSlotVars["globalPeakMagnitudeError"].Value;
            m_GlobalPeakPhaseError = (double)traceSlotVars["globalPeakPhaseError"].Value;
            m_GlobalPeakPhaseErrorIndex = (int)traceSlotVars["globalPeakPhaseErrorIndex"].Value;
            m_GlobalPhaseErrorV = (Agilent.Common.MemoryManager.ArraySegmentEx<float>)traceSlotVars["globalPhaseErrorV"].Value;
            m_GlobalPhaseOffsetInDegs = (double)traceSlotVars["globalPhaseOffsetInDegs"].Value;
            m_GlobalQuadratureError = (double)traceSlotVars["globalQuadratureError"].Value;
            m_GlobalReferenceV = (Agilent.Common.MemoryManager.ArraySegmentEx<float>)traceSlotVars["globalReferenceV"].Value;
            m_GlobalRho = (double)traceSlotVars["globalRho"].Value;
            m_GlobalRmsEVM = (double)traceSlotVars["globalRmsEVM"].Value;
            m_GlobalRmsFrequencyError = (double)traceSlotVars["globalRmsFrequencyError"].Value;
            m_GlobalRmsMagnitudeError = (double)traceSlotVars["globalRmsMagnitudeError"].Value;
            m_GlobalRmsPhaseError = (double)traceSlotVars["globalRmsPhaseError"].Value;
            m_ModFormatListV = (float[])traceSlotVars["modFormatListV"].Value;
            m_NormalizedCDEV = (Agilent.Common.MemoryManager.ArraySegmentEx<float>)traceSlotVars["normalizedCDEV"].Value;
            m_NormalizedCDPV = (Agilent.Common.MemoryManager.ArraySegmentEx<float>)traceSlotVars["normalizedCDPV"].Value;
            m_RelativeCDEV = (Agilent.Common.MemoryManager.ArraySegmentEx<float>)traceSlotVars["relativeCDEV"].Value;
            m_NumActiveChannels = (int)traceSlotVars["numActiveChannels"].Value;
            m_PeakActiveCdeCodeIndex = (int)traceSlotVars["peakActiveCdeCodeIndex"].Value;
            m_PeakActiveCdeCodeLevel = (int)traceSlotVars["peakActiveCdeCodeLevel"].Value;
            m_PeakActiveCdeIQPart = (WcdmaDemodCommon.DemodIQPartType)traceSlotVars["peakActiveCdeIQPart"].Value;
            m_PeakActiveCdeValue = Convert.ToDouble(traceSlotVars["peakActiveCdeValue"].Value);
            m_PeakCdeCodeIndex = (int)traceSlotVars["peakCdeCodeIndex"].Value;
            m_PeakCdeCodeLevel = (int)traceSlotVars["peakCdeCodeLevel"].Value;
            m_PeakCdeIQPart = (WcdmaDemodCommon.DemodIQPartType)traceSlotVars["peakCdeIQPart"].Value;
            m_PeakCdeValue = Convert.ToDouble(traceSlotVars["peakCdeValue"].Value);
            m_SymbolDecisionPointV = (Agilent.Common.MemoryManager.ArraySegmentEx<float>)traceSlotVars["symbolDecisionPointV"].Value;
            m_SymbolEVMV = (Agilent.Common.MemoryManager.ArraySegmentEx<float>)traceSlotVars["symbolEVMV"].Value;
            m_SymbolErrorV = (Agilent.Common.MemoryManager.ArraySegmentEx<float>)traceSlotVars["symbolErrorV"].Value;
            m_SymbolMagnitudeErrorV = (Agilent.Common.MemoryManager.ArraySegmentEx<float>)traceSlotVars["symbolMagnitudeErrorV"].Value;
            m_SymbolPeakEVM = (double)traceSlotVars["symbolPeakEVM"].Value;
            // The key must hold a boxed int; widening to the double field happens only after
            // unboxing, so a boxed double here throws InvalidCastException even though the field
            // itself is double.
            m_SymbolPeakEVMIndex = (int)traceSlotVars["symbolPeakEVMIndex"].Value;
            m_SymbolPeakMagErrorIndex = (int)traceSlotVars["symbolPeakMagErrorIndex"].Value;
            m_SymbolPeakMagnitudeError = (double)traceSlotVars["symbolPeakMagnitudeError"].Value;
            m_SymbolPeakPhaseError = (double)traceSlotVars["symbolPeakPhaseError"].Value;
            m_SymbolPeakPhaseErrorIndex = (int)traceSlotVars["symbolPeakPhaseErrorIndex"].Value;
            m_SymbolPhaseErrorV = (Agilent.Common.MemoryManager.ArraySegmentEx<float>)traceSlotVars["symbolPhaseErrorV"].Value;
            m_SymbolPowerOnOffBV = (bool[])traceSlotVars["symbolPowerOnOffBV"].Value;
            m_SymbolPowerOnOffBVCwl = (int)traceSlotVars["symbolPowerOnOffBVCwl"].Value;
            m_SymbolReferenceV = (Agilent.Common.MemoryManager.ArraySegmentEx<float>)traceSlotVars["symbolReferenceV"].Value;
            m_SymbolRho = (double)traceSlotVars["symbolRho"].Value;
            m_SymbolRmsEVM = (double)traceSlotVars["symbolRmsEVM"].Value;
            m_SymbolRmsMagnitudeError = (double)traceSlotVars["symbolRmsMagnitudeError"].Value;
            m_SymbolRmsPhaseError = (double)traceSlotVars["symbolRmsPhaseError"].Value;
            m_SyncFrequencyErrorInHz = (double)traceSlotVars["syncFrequencyErrorInHz"].Value;
            m_TimeOffset = (double)traceSlotVars["timeOffset"].Value;
            // (float) unboxes, so Value must be a boxed float; a boxed double for this key throws
            // rather than narrowing.
            m_TotalPowerFullLengthInDBm = (float)traceSlotVars["totalPowerFullLengthInDBm"].Value;
            m_TotalPowerInThisSlotInDBm = (float)traceSlotVars["totalPowerInThisSlotInDBm"].Value;
            m_UnnormalizedCDEV = (Agilent.Common.MemoryManager.ArraySegmentEx<float>)traceSlotVars["unnormalizedCDEV"].Value;
            m_UnnormalizedCDPV = (Agilent.Common.MemoryManager.ArraySegmentEx<float>)traceSlotVars["unnormalizedCDPV"].Value;
            // These two keys begin with a capital letter, unlike their neighbours; the lookup uses
            // the text exactly as written.
            m_IOffset = (double)traceSlotVars["IOffset"].Value;
            m_QOffset = (double)traceSlotVars["QOffset"].Value;
            // Unboxed as int, so the collection must store this entry as a boxed int.
            m_DetectedScrambleCode = (int)traceSlotVars["3gppDownlinkPrimaryScramblingCodeNoDetected"].Value;
            // Set only after every common key above has been read, so an exception there leaves it
            // at its earlier value; it is set before the isBase branch, so a failure inside that
            // branch leaves it true.
            m_IsSlotActive = true;
            // Only when isBase is true are the six synchronization-channel keys looked up, so a
            // collection passed with isBase false need not contain them.
            if (isBase)
            {
                // All four powers are unboxed from float and the two inversion flags from bool,
                // each with the same exact-type rule as the reads above.
                m_UnnormalizedPSCHPowerInDBm = (float)traceSlotVars["unnormalizedPSCHPowerInDBm"].Value;
                m_UnnormalizedSSCHPowerInDBm = (float)traceSlotVars["unnormalizedSSCHPowerInDBm"].Value;
                m_PschIsInverted = (bool)traceSlotVars["pschIsInverted"].Value;
                m_SschIsInverted = (bool)traceSlotVars["sschIsInverted"].Value;
                m_NormalizedPSCHPowerInDB = (float)traceSlotVars["normalizedPSCHPowerInDB"].Value;
                m_NormalizedSSCHPowerInDB = (float)traceSlotVars["normalizedSSCHPowerInDB"].Value;
            }
            else
            {
                // Without base results, the same fixed value -999 goes into all four power fields;
                // the int literal converts implicitly, so each holds -999.0f. Every call
                // overwrites these fields, so a reused instance cannot keep values from an earlier
                // call that had isBase true.
                m_UnnormalizedPSCHPowerInDBm = -999;
                m_UnnormalizedSSCHPowerInDBm = -999;
                m_NormalizedPSCHPowerInDB = -999;
                m_NormalizedSSCHPowerInDB = -999;
                // Both flags are written as true instead of keeping their earlier contents, for
                // the same reason as the powers above.
                m_PschIsInverted = true;
                m_SschIsInverted = true;

            }

        }
	} // End of struct WcdmaBebopTracesSlot

  
}
