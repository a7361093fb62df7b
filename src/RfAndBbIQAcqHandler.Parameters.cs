/*
 * Builds the starting table of named MAC parameters for the RF and baseband IQ acquisition handler
 * by adding one entry per name to m_Variables. Most input entries take the value returned by a
 * Get... method of this class, so those getters run once each, in the order listed, while the
 * table is filled. A few entries are literal defaults, or are copied from fields assigned just
 * before them. Output entries start as null, as empty containers, or as fixed placeholder numbers.
 * The method also fills the m_DefaultAux... fields, which are kept outside the table.
 */
using System;
using Agilent.Physics;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using Agilent.SA.Dsp;
using Agilent.SA.Utils;
using System.Collections;
using System.Collections.Generic;
using Agilent.SA.Types;
using NI = Agilent.SA.Types.NullableInt;
using NR = Agilent.SA.Types.NullableResource;
using Agilent.SA.MAC.ListInfo;
using Agilent.SA.RathMath;
using Keysight.SA.Data;
using Keysight.SA.InstConfInterfaces;
using Agilent.SAPhysics.HardwarePlugin;
using Agilent.SAPhysics.FrequencyMaskTrigger;
using Agilent.SAPhysics;

namespace Agilent.SA.MAC
{
    public partial class RfAndBbIQAcqHandler : ExtendedMBRObject, IMacEngine
    {
        #region Dependent (OUTPUT) Variables

        /// <summary>
        /// List of declared MAC parameters relative to XdlXmlSchema Variable Declaration element.
        /// </summary>
        private void AddParameters()
        {
            // (New) Parameters in IQDSPControl can NOT have corresponding variable names in IQAcquisitionHandler

            // Set values of MAC parameters with defaults. These values will be updated and/or overridden with the defaults in 
            // HwCapabilities for the given instrument

            m_Variables.Add("DataSourceLocation", GetDataSourceLocation());
            // Keys are plain strings and are never checked against getter names, so a key and the
            // getter that seeds it can be spelled differently. Every key added in this method is
            // distinct.
            m_Variables.Add("DataSourceLocationType", GetDataSourceLocationType());
            m_Variables.Add("DataSourceSimulationType", GetDataSourceSimulationType());
            m_Variables.Add("RecycleData", GetRecycleData());
            m_Variables.Add("ResourceLock", GetResourceLock());  

            // Common DSP
            m_Variables.Add("AutoTriggerTime", GetTriggerTimeout());
            m_Variables.Add("AutoTrigger", GetAutoTrigger());
            m_Variables.Add("FrameTriggerPeriod", GetFrameTriggerPeriod());
            m_Variables.Add("FrameTriggerSync", GetFrameTriggerSync());
            m_Variables.Add("FrameTrigSyncRfBurstBandwidth", GetFrameTriggerSyncRfBurstBandwidth());
            m_Variables.Add("ForceFrameTrigSync", GetForceFrameTrigSync());
            m_Variables.Add("FrameTrigOffsetOnce", GetFrameTrigOffsetOnce());
            m_Variables.Add("TriggerDelay", GetTriggerDelay());
            m_Variables.Add("TriggerDelayState", GetTriggerDelayState());
            m_Variables.Add("TriggerDelayPoints", GetTriggerDelayPoints());
            m_Variables.Add("TriggerHoldoff", GetTriggerHoldoff());
            // TriggerHoldoffType has no getter. It starts at default(TriggerHoldoffType), which is
            // the enum's zero value, whatever member that maps to.
            m_Variables.Add("TriggerHoldoffType", default(Agilent.SA.Types.TriggerHoldoffType));
            m_Variables.Add("TriggerLevel", GetTriggerLevel());
            m_Variables.Add("TriggerLevelStable", GetTriggerLevelStable());
            m_Variables.Add("TriggerPeriod", GetTriggerPeriod());
            m_Variables.Add("TriggerPeriodTimeShiftIncrement", GetTriggerPeriodTimeShiftIncrement());
            m_Variables.Add("TriggerSlope", GetTriggerSlope());
            m_Variables.Add("TriggerSource", GetTriggerSource());
            // AutoTriggerTime, near the top of this group, and TriggerTimeout here both call
            // GetTriggerTimeout, so they start with the same value. After this point they are
            // separate entries, and changing one does not change the other.
            m_Variables.Add("TriggerTimeout", GetTriggerTimeout());
            m_Variables.Add("RfBurstTriggerBandwidth", GetRfBurstTriggerBandwidth());
            m_Variables.Add("RfBurstTriggerLevelType", GetRfBurstTriggerLevelType());
            m_Variables.Add("UseTriggerGlitchMask", GetUseTriggerGlitchMask());
            m_Variables.Add("TriggerGlitchMaskHi", GetTriggerGlitchMaskHi());
            m_Variables.Add("TriggerGlitchMaskLo", GetTriggerGlitchMaskLo());
            m_Variables.Add("AcquisitionPoints", GetAcquisitionPoints());
            m_Variables.Add("AcquisitionTime", GetAcquisitionTime());
            m_Variables.Add("ADCDirect", GetADCDirect());
            m_Variables.Add("ADCDither", GetADCDither());
            m_Variables.Add("LoDither", GetLoDither());
            m_Variables.Add("LoMixingMode", GetLoMixingMode());
            m_Variables.Add("ArbitrarySampleRate", GetArbitrarySampleRate()); 
            // This CenterFrequency entry is separate from RFCenterFrequency and BBCenterFrequency
            // further down. Each of the three is seeded by its own getter.
            m_Variables.Add("CenterFrequency", GetCenterFrequency());
            m_Variables.Add("DataFormat", GetDataFormat());
            m_Variables.Add("FilterShape", GetFilterShape());
            m_Variables.Add("ChannelFilterAlpha", GetChannelFilterAlpha());
            m_Variables.Add("ChannelFilterShape", GetChannelFilterShape());
            m_Variables.Add("ChannelFilterMode", GetChannelFilterMode());
            m_Variables.Add("ChannelFilterTaps", GetChannelFilterTaps());
            m_Variables.Add("ChannelFilterTapCount", GetChannelFilterTapCount());
            m_Variables.Add("ChannelFilterDelay", GetChannelFilterDelay());
            m_Variables.Add("ChannelFilterBandwidth", GetChannelFilterBandwidth());
            m_Variables.Add("ChannelFilterBandwidthRatio", GetChannelFilterBandwidthRatio());
            m_Variables.Add("IFBW", GetIFBW());
            m_Variables.Add("PreFilterBW", GetPreFilterBW());
            m_Variables.Add("PreFilterEnable", GetPreFilterEnable());
            m_Variables.Add("SampleTime", GetSampleTime());
            m_Variables.Add("PipelinedAcqEnabled", GetPipelinedAcqEnabled());

            m_Variables.Add("FastCaptureActivated", GetFastCaptureActivated());
            m_Variables.Add("FastCaptureLength", GetFastCaptureLength());
            m_Variables.Add("FastCaptureDataFormat", GetFastCaptureDataFormat());

            // Since PSA's spectrum cannot use fast capture mode + IQ cannot use multi-segment, we only need 1 set of non-conflicting para.
            m_Variables.Add("SegmentedCaptureActivated", GetSegmentedCaptureActivated());
            // Each time and point-count pair, such as SegmentLength and SegmentLengthPoints, is
            // seeded by its own getter. Nothing in this method derives one member of a pair from
            // the other.
            m_Variables.Add("SegmentCount", GetSegmentCount());
            m_Variables.Add("SegmentTimeout", GetSegmentTimeout());
            m_Variables.Add("SegmentPreTrigger", GetSegmentPreTrigger());
            m_Variables.Add("SegmentPreTriggerPoints", GetSegmentPreTriggerPoints());
            m_Variables.Add("SegmentPostTrigger", GetSegmentPostTrigger());
            m_Variables.Add("SegmentPostTriggerPoints", GetSegmentPostTriggerPoints());
            m_Variables.Add("SegmentTrigger", GetSegmentTrigger());
            m_Variables.Add("SegmentTriggerLevel", GetSegmentTriggerLevel());
            m_Variables.Add("SegmentTriggerSlope", GetSegmentTriggerSlope());
            m_Variables.Add("FixedSegmentLength", GetFixedSegmentLength());
            m_Variables.Add("SegmentLength", GetSegmentLength());
            m_Variables.Add("SegmentLengthPoints", GetSegmentLengthPoints());
            m_Variables.Add("FastSegmentRearm", GetFastSegmentRearm());
        
            m_Variables.Add("AutoAttenuator", GetAutoAttenuator());
            m_Variables.Add("ElecAttBypass", GetElecAttBypass());
            m_Variables.Add("ElecAttenuation", GetElecAttenuation());
            m_Variables.Add("ExtendIfFlatness", GetExtendIfFlatness());
            m_Variables.Add("ExternalAtten", GetExternalAtten());
            m_Variables.Add("GateLevel", GetGateLevel());
            m_Variables.Add("GateMethod", GetGateMethod());
            m_Variables.Add("GateRecoveryMode", GetGateRecoveryMode());
            m_Variables.Add("GateControl", GetGateControl());
            m_Variables.Add("GatePolarity", GetGatePolarity());
            m_Variables.Add("GateDelay", GetGateDelay());
            m_Variables.Add("HWAccListIqConfig", GetHWAccListIqConfig());
            m_Variables.Add("AccumulationMode", GetAccumulationMode());
            m_Variables.Add("AccumulationCount", GetAccumulationCount());
            m_Variables.Add("AccumulationPeriod", GetAccumulationPeriod());
            m_Variables.Add("FrequencyMaskTriggerSetup", GetFrequencyMaskTriggerSetup());
            m_Variables.Add("TriggerTimeQualificationCriterion", GetTriggerTimeQualificationCriterion());
            m_Variables.Add("TriggerTimeQualifyDuration1", GetTriggerTimeQualifyDuration1());
            m_Variables.Add("TriggerTimeQualifyDuration2", GetTriggerTimeQualifyDuration2());

            m_Variables.Add("IFGain", GetIFGain());
            m_Variables.Add("IFType", GetIFType());
            m_Variables.Add("IFTypeAuto", GetIFTypeAuto());
            m_Variables.Add("IFPathSelectionScheme", GetIFPathSelectionScheme());
            m_Variables.Add("LOMode", GetLOMode());
            m_Variables.Add("LowBandSwitchBypass", GetLowBandSwitchBypass());

            // The FrontEndGain, FrontEndGainMode and MechAttenBypass keys are seeded from
            // GetFeGain, GetFeGainMode and GetMechAttBypass. Because key and getter names differ
            // here, search by the getter name when tracing where these values come from.
            m_Variables.Add("FrontEndGain", GetFeGain());
            m_Variables.Add("FrontEndGainMode", GetFeGainMode());
            m_Variables.Add("RFInputPowerRange", GetRFInputPowerRange());
            m_Variables.Add("SignalPathOptimizationMode", GetSignalPathOptimizationMode());
            m_Variables.Add("MechAttenuation", GetMechAttenuation());
            m_Variables.Add("MechAttenBypass", GetMechAttBypass());
            m_Variables.Add("SecondInputAttenuation", GetSecondInputAttenuation());
            m_Variables.Add("PreAmpMode", GetPreAmpMode());
            m_Variables.Add("PreSelectorOffset", GetPreSelectorOffset());
            m_Variables.Add("RFGain", GetRFGain());
            m_Variables.Add("RFCenterFrequency", GetRFCenterFrequency());
            // Segment2Frequency has no getter of its own. It makes the same GetRFCenterFrequency
            // call as RFCenterFrequency just above, so both start equal but are held as separate
            // entries afterwards.
            m_Variables.Add("Segment2Frequency", GetRFCenterFrequency());
            m_Variables.Add("TimeCorrections", GetTimeCorrections());
            m_Variables.Add("UsePreSelector", GetUsePreSelector());
            m_Variables.Add("VideoDecimation", GetVideoDecimation());
            m_Variables.Add("VideoDecimationMode", GetVideoDecimationMode());

            // These four auxiliary defaults go into fields, not the table. They are read by the
            // names "SampleRate", "CenterFrequency", "BlocksPerCapture" and "BlockSize". The last
            // three names also appear as table keys here, but these reads are separate lookups and
            // do not read the table.
            m_DefaultAuxSampleRate = GetDoubleForBbChB("SampleRate");
            m_DefaultAuxCF = GetDoubleForBbChB("CenterFrequency");
            m_DefaultAuxBlockCount = GetIntForBbChB("BlocksPerCapture");
            m_DefaultAuxBlockSize = GetIntForBbChB("BlockSize");

            // aux channel specific params
            m_BbAuxIFBW = 1e7;
            // Both fields are assigned before the two Add calls, so the entries start at 1e7 and
            // 0. Doubles are passed by value, so each table entry holds its own copy. A later
            // write to m_BbAuxIFBW or m_BbAuxCF does not reach the entry unless the entry is
            // written again.
            m_BbAuxCF = 0;
            m_Variables.Add("BBAuxChannelBandwidth",m_BbAuxIFBW);
            m_Variables.Add("BBAuxChannelCenterFrequency", m_BbAuxCF);

            // BB specific params     
            m_Variables.Add("BBCenterFrequency", GetBBCenterFrequency());
            m_Variables.Add("BlocksPerCapture", GetBlocksPerCapture());
            m_Variables.Add("BBGainRangeI", GetIGainRange());
            m_Variables.Add("BBGainRangeQ", GetQGainRange());

            m_Variables.Add("InputConfigI", GetInputConfigI());
            m_Variables.Add("InputConfigQ", GetInputConfigQ());
            m_Variables.Add("InputImpedanceI", GetInputImpedanceI());
            m_Variables.Add("InputImpedanceQ", GetInputImpedanceQ());
            m_Variables.Add("InputMode", GetInputMode());
            m_Variables.Add("InputSkewI", GetInputSkewI());
            m_Variables.Add("InputSkewQ", GetInputSkewQ());

            m_Variables.Add("IQExternalAtten",GetIQExternalAtten());
            // QExternalAttenCoupled gets its own getter and is stored apart from IQExternalAtten.
            // Nothing in this method links the two values.
            m_Variables.Add("QExternalAttenCoupled", GetQExternalAttenCoupled());
            m_Variables.Add("PhaseShift", GetPhaseShift());

            // OUTPUT Variables
            m_Variables.Add("ActualAcquisitionPoints", null);
            // These output entries start as null. Reading one before anything has written it
            // returns null, not a number, and casting that null to a value type would throw.
            m_Variables.Add("ActualAcqTime", null);
            m_Variables.Add("DataFloat", null);
            m_Variables.Add("ExDataFloat", null);
            m_Variables.Add("Errors", null);
            m_Variables.Add("ActualIFBW", null);
            m_Variables.Add("SampleInterval", null);
            // ErrorsAndWarnings and StatusBits start as new, empty Hashtable instances, not null.
            // Each call to this method creates fresh containers for them.
            m_Variables.Add("ErrorsAndWarnings", new Hashtable());
            m_Variables.Add("StatusBits", new Hashtable());
            m_Variables.Add("TriggerInterpolatorTime", null);
            // ClippingLevel and DBFS start at the literal -999.0, while the other numeric outputs
            // start as null.
            m_Variables.Add("ClippingLevel", -999.0);
            m_Variables.Add("DBFS", -999.0);
            
            // The three remote-list entries start as empty dictionaries keyed by string. They hold
            // double arrays, float arrays, and AcqBufferDataReady values respectively. Each entry
            // refers to one dictionary object, so anything that fetches it shares that same
            // instance.
            m_Variables.Add("DataRemoteList", new Dictionary<string, double[]>());
            m_Variables.Add("DataFloatRemoteList", new Dictionary<string, Single[]>());
            m_Variables.Add("ExDataRemoteList", new Dictionary<string, AcqBufferBase.AcqBufferEventArgs.AcqBufferDataReady>());

            m_Variables.Add("ActualSampleRate", null);

            // The value is read from IoUtils.SystemPlatformDatabase once, when this method runs,
            // and stored as it was returned at that moment.
            m_Variables.Add("PlatformDatabase", Agilent.SA.Utils.IoUtils.SystemPlatformDatabase);
            

            // Signaling parameters for MAC/GPSA and MAC/SAWDAL
            m_Variables.Add("Offset", 2.097152E6);
            // The signaling entries hold fixed literals: Offset, Shift, MeasurementTime and
            // CenterAmptd, plus two flags set to false. None of them depends on a getter or on
            // instrument state.
            m_Variables.Add("Shift", 1D);
            m_Variables.Add("MeasurementTime", 1D);
            m_Variables.Add("CenterAmptd", -50D);
            m_Variables.Add("SingleCapture", false);
            m_Variables.Add("SetupOnly", false);
            // Histogram starts as null, the same as the other output entries.
            m_Variables.Add("Histogram", null);
            // This is the only key in the method that contains spaces. Any lookup must use the
            // exact spelling "Input Clipping Value".
            m_Variables.Add("Input Clipping Value", -48D);
        }

        #endregion
    }
}
