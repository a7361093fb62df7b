/*
 * Routes a large set of named acquisition settings to handler methods and links this class to two
 * concrete IQ acquisition handlers, one RF and one baseband. ConstructRelations attaches a getter
 * and a setter to each entry in m_Variables. GetPhysicsInterface creates the two handlers,
 * subscribes to their acquisition events and caches their variable tables as m_RfVariables and
 * m_BbVariables. The data-source accessors at the end read from the table of the input that is
 * currently active and write to every table that exists, so a later input switch finds the same
 * value already in place. GetPhysicsInterface must run before those accessors are used, because
 * they index the cached tables directly.
 */
namespace Agilent.SA.MAC
{
    public partial class RfAndBbIQAcqHandler : ExtendedMBRObject, IMacEngine, INamedComponent, IMac, System.IDisposable, ISAInputOutput
    {
        /// <summary>
        /// Attaches handlers with +=, so it has to run once per instance: a second call would add
        /// every delegate again. The getter block and the setter block list the same names in the
        /// same order, which makes a missing half of a pair easy to spot when adding a variable.
        /// </summary>
        private void ConstructRelations()
        {
            // Each getter takes no argument and returns the current value boxed as object; the
            // getters for the data-source variables are defined at the end of this file.
            m_Variables["DataSourceLocation"].Getter += new GetValueHandler(this.GetDataSourceLocation);
            m_Variables["DataSourceLocationType"].Getter += new GetValueHandler(this.GetDataSourceLocationType);
            m_Variables["DataSourceSimulationType"].Getter += new GetValueHandler(this.GetDataSourceSimulationType);
            m_Variables["RecycleData"].Getter += new GetValueHandler(this.GetRecycleData);
            m_Variables["ResourceLock"].Getter += new GetValueHandler(this.GetResourceLock);
            // AutoTriggerTime is bound to the same GetTriggerTimeout method as TriggerTimeout
            // below, so both names report one value; its setter is shared in the same way.
            m_Variables["AutoTriggerTime"].Getter += new GetValueHandler(this.GetTriggerTimeout);
            m_Variables["AutoTrigger"].Getter += new GetValueHandler(this.GetAutoTrigger);
            m_Variables["FrameTriggerPeriod"].Getter += new GetValueHandler(this.GetFrameTriggerPeriod);
            m_Variables["FrameTriggerSync"].Getter += new GetValueHandler(this.GetFrameTriggerSync);
            m_Variables["FrameTrigSyncRfBurstBandwidth"].Getter += new GetValueHandler(this.GetFrameTriggerSyncRfBurstBandwidth);
            m_Variables["FrameTrigOffsetOnce"].Getter += new GetValueHandler(this.GetFrameTrigOffsetOnce);
            m_Variables["ForceFrameTrigSync"].Getter += new GetValueHandler(this.GetForceFrameTrigSync);
            m_Variables["TriggerDelay"].Getter += new GetValueHandler(this.GetTriggerDelay);
            m_Variables["TriggerDelayPoints"].Getter += new GetValueHandler(this.GetTriggerDelayPoints);
            m_Variables["TriggerHoldoff"].Getter += new GetValueHandler(this.GetTriggerHoldoff);
            m_Variables["TriggerHoldoffType"].Getter += new GetValueHandler(this.GetTriggerHoldoffType);
            m_Variables["TriggerLevel"].Getter += new GetValueHandler(this.GetTriggerLevel);
            m_Variables["TriggerLevelStable"].Getter += new GetValueHandler(this.GetTriggerLevelStable);
            m_Variables["TriggerPeriod"].Getter += new GetValueHandler(this.GetTriggerPeriod);
            m_Variables["TriggerPeriodTimeShiftIncrement"].Getter += new GetValueHandler(this.GetTriggerPeriodTimeShiftIncrement);
            m_Variables["TriggerSlope"].Getter += new GetValueHandler(this.GetTriggerSlope);
            m_Variables["TriggerSource"].Getter += new GetValueHandler(this.GetTriggerSource);
            // Uses the handler also bound to AutoTriggerTime, so reading either name gives the
            // same result.
            m_Variables["TriggerTimeout"].Getter += new GetValueHandler(this.GetTriggerTimeout);
            m_Variables["RfBurstTriggerBandwidth"].Getter += new GetValueHandler(this.GetRfBurstTriggerBandwidth);
            m_Variables["RfBurstTriggerLevelType"].Getter += new GetValueHandler(this.GetRfBurstTriggerLevelType);
            m_Variables["UseTriggerGlitchMask"].Getter += new GetValueHandler(this.GetUseTriggerGlitchMask);
            m_Variables["TriggerGlitchMaskHi"].Getter += new GetValueHandler(this.GetTriggerGlitchMaskHi);
            m_Variables["TriggerGlitchMaskLo"].Getter += new GetValueHandler(this.GetTriggerGlitchMaskLo);
            m_Variables["AcquisitionPoints"].Getter += new GetValueHandler(this.GetAcquisitionPoints);
            m_Variables["AcquisitionTime"].Getter += new GetValueHandler(this.GetAcquisitionTime);
            m_Variables["ADCDirect"].Getter += new GetValueHandler(this.GetADCDirect);
            m_Variables["ADCDither"].Getter += new GetValueHandler(this.GetADCDither);
            m_Variables["LoDither"].Getter += new GetValueHandler(this.GetLoDither);
            m_Variables["LoMixingMode"].Getter += new GetValueHandler(this.GetLoMixingMode);
            m_Variables["ArbitrarySampleRate"].Getter += new GetValueHandler(this.GetArbitrarySampleRate);
            m_Variables["CenterFrequency"].Getter += new GetValueHandler(this.GetCenterFrequency);
            m_Variables["DataFormat"].Getter += new GetValueHandler(this.GetDataFormat);
            m_Variables["FilterShape"].Getter += new GetValueHandler(this.GetFilterShape);
            m_Variables["ChannelFilterAlpha"].Getter += new GetValueHandler(this.GetChannelFilterAlpha);
            m_Variables["ChannelFilterShape"].Getter += new GetValueHandler(this.GetChannelFilterShape);
            m_Variables["ChannelFilterMode"].Getter += new GetValueHandler(this.GetChannelFilterMode);
            m_Variables["ChannelFilterTaps"].Getter += new GetValueHandler(this.GetChannelFilterTaps);
            m_Variables["ChannelFilterTapCount"].Getter += new GetValueHandler(this.GetChannelFilterTapCount);
            m_Variables["ChannelFilterDelay"].Getter += new GetValueHandler(this.GetChannelFilterDelay);
            m_Variables["ChannelFilterBandwidth"].Getter += new GetValueHandler(this.GetChannelFilterBandwidth);
            m_Variables["ChannelFilterBandwidthRatio"].Getter += new GetValueHandler(this.GetChannelFilterBandwidthRatio);
            m_Variables["IFBW"].Getter += new GetValueHandler(this.GetIFBW);
            m_Variables["PreFilterBW"].Getter += new GetValueHandler(this.GetPreFilterBW);
            m_Variables["PreFilterEnable"].Getter += new GetValueHandler(this.GetPreFilterEnable);
            m_Variables["SampleTime"].Getter += new GetValueHandler(this.GetSampleTime);
            m_Variables["AccumulationMode"].Getter += new GetValueHandler(this.GetAccumulationMode);
            m_Variables["AccumulationCount"].Getter += new GetValueHandler(this.GetAccumulationCount);
            m_Variables["AccumulationPeriod"].Getter += new GetValueHandler(this.GetAccumulationPeriod);
            // The frequency-mask and time-qualification entries have handlers whose names match
            // their variable names exactly; keep that pattern when adding entries so the pairing
            // stays searchable.
            m_Variables["FrequencyMaskTriggerSetup"].Getter += new GetValueHandler(this.GetFrequencyMaskTriggerSetup);
            m_Variables["TriggerTimeQualificationCriterion"].Getter += new GetValueHandler(this.GetTriggerTimeQualificationCriterion);
            m_Variables["TriggerTimeQualifyDuration1"].Getter += new GetValueHandler(this.GetTriggerTimeQualifyDuration1);
            m_Variables["TriggerTimeQualifyDuration2"].Getter += new GetValueHandler(this.GetTriggerTimeQualifyDuration2);
            // The fast-capture and segmented-capture entries form two groups; each group's names
            // are bound one-to-one to handlers of matching names.
            m_Variables["FastCaptureActivated"].Getter += new GetValueHandler(this.GetFastCaptureActivated);
            m_Variables["FastCaptureLength"].Getter += new GetValueHandler(this.GetFastCaptureLength);
            m_Variables["FastCaptureDataFormat"].Getter += new GetValueHandler(this.GetFastCaptureDataFormat);
            m_Variables["SegmentedCaptureActivated"].Getter += new GetValueHandler(this.GetSegmentedCaptureActivated);
            m_Variables["SegmentCount"].Getter += new GetValueHandler(this.GetSegmentCount);
            m_Variables["SegmentTimeout"].Getter += new GetValueHandler(this.GetSegmentTimeout);
            m_Variables["SegmentPreTrigger"].Getter += new GetValueHandler(this.GetSegmentPreTrigger);
            m_Variables["SegmentPreTriggerPoints"].Getter += new GetValueHandler(this.GetSegmentPreTriggerPoints);
            m_Variables["SegmentPostTrigger"].Getter += new GetValueHandler(this.GetSegmentPostTrigger);
            m_Variables["SegmentPostTriggerPoints"].Getter += new GetValueHandler(this.GetSegmentPostTriggerPoints);
            m_Variables["SegmentTrigger"].Getter += new GetValueHandler(this.GetSegmentTrigger);
            m_Variables["SegmentTriggerLevel"].Getter += new GetValueHandler(this.GetSegmentTriggerLevel);
            m_Variables["SegmentTriggerSlope"].Getter += new GetValueHandler(this.GetSegmentTriggerSlope);
            m_Variables["FixedSegmentLength"].Getter += new GetValueHandler(this.GetFixedSegmentLength);
            m_Variables["SegmentLength"].Getter += new GetValueHandler(this.GetSegmentLength);
            m_Variables["SegmentLengthPoints"].Getter += new GetValueHandler(this.GetSegmentLengthPoints);
            m_Variables["FastSegmentRearm"].Getter += new GetValueHandler(this.GetFastSegmentRearm);
            m_Variables["PipelinedAcqEnabled"].Getter += new GetValueHandler(this.GetPipelinedAcqEnabled);
            m_Variables["AutoAttenuator"].Getter += new GetValueHandler(this.GetAutoAttenuator);
            m_Variables["ClippingLevel"].Getter += new GetValueHandler(this.GetClippingLevel);
            m_Variables["ElecAttBypass"].Getter += new GetValueHandler(this.GetElecAttBypass);
            m_Variables["ElecAttenuation"].Getter += new GetValueHandler(this.GetElecAttenuation);
            m_Variables["ExtendIfFlatness"].Getter += new GetValueHandler(this.GetExtendIfFlatness);
            m_Variables["ExternalAtten"].Getter += new GetValueHandler(this.GetExternalAtten);
            m_Variables["GateLevel"].Getter += new GetValueHandler(this.GetGateLevel);
            m_Variables["GateMethod"].Getter += new GetValueHandler(this.GetGateMethod);
            m_Variables["GateRecoveryMode"].Getter += new GetValueHandler(this.GetGateRecoveryMode);
            m_Variables["GateControl"].Getter += new GetValueHandler(this.GetGateControl);
            m_Variables["GatePolarity"].Getter += new GetValueHandler(this.GetGatePolarity);
            m_Variables["GateDelay"].Getter += new GetValueHandler(this.GetGateDelay);
            m_Variables["HWAccListIqConfig"].Getter += new GetValueHandler(this.GetHWAccListIqConfig);
            m_Variables["IFGain"].Getter += new GetValueHandler(this.GetIFGain);
            m_Variables["IFType"].Getter += new GetValueHandler(this.GetIFType);
            m_Variables["IFTypeAuto"].Getter += new GetValueHandler(this.GetIFTypeAuto);
            m_Variables["IFPathSelectionScheme"].Getter += new GetValueHandler(this.GetIFPathSelectionScheme);
            m_Variables["LOMode"].Getter += new GetValueHandler(this.GetLOMode);
            m_Variables["LowBandSwitchBypass"].Getter += new GetValueHandler(this.GetLowBandSwitchBypass);
            // The variable name and the handler name differ here and on the next line
            // (FrontEndGain goes to GetFeGain), so a search by variable name alone will not find
            // the handler.
            m_Variables["FrontEndGain"].Getter += new GetValueHandler(this.GetFeGain);
            m_Variables["FrontEndGainMode"].Getter += new GetValueHandler(this.GetFeGainMode);
            m_Variables["RFInputPowerRange"].Getter += new GetValueHandler(this.GetRFInputPowerRange);
            m_Variables["SignalPathOptimizationMode"].Getter += new GetValueHandler(this.GetSignalPathOptimizationMode);
            m_Variables["MechAttenuation"].Getter += new GetValueHandler(this.GetMechAttenuation);
            // The variable is MechAttenBypass, but the handler is named GetMechAttBypass.
            m_Variables["MechAttenBypass"].Getter += new GetValueHandler(this.GetMechAttBypass);
            m_Variables["SecondInputAttenuation"].Getter += new GetValueHandler(this.GetSecondInputAttenuation);
            m_Variables["PreAmpMode"].Getter += new GetValueHandler(this.GetPreAmpMode);
            m_Variables["PreSelectorOffset"].Getter += new GetValueHandler(this.GetPreSelectorOffset);
            m_Variables["RFGain"].Getter += new GetValueHandler(this.GetRFGain);
            m_Variables["RFCenterFrequency"].Getter += new GetValueHandler(this.GetRFCenterFrequency);
            m_Variables["TimeCorrections"].Getter += new GetValueHandler(this.GetTimeCorrections);
            m_Variables["UsePreSelector"].Getter += new GetValueHandler(this.GetUsePreSelector);
            m_Variables["VideoDecimation"].Getter += new GetValueHandler(this.GetVideoDecimation);
            m_Variables["VideoDecimationMode"].Getter += new GetValueHandler(this.GetVideoDecimationMode);
            m_Variables["BBAuxChannelBandwidth"].Getter += new GetValueHandler(this.GetBBAuxChannelBandwidth);
            m_Variables["BBAuxChannelCenterFrequency"].Getter += new GetValueHandler(this.GetBBAuxChannelCenterFrequency);
            m_Variables["BBCenterFrequency"].Getter += new GetValueHandler(this.GetBBCenterFrequency);
            m_Variables["BlocksPerCapture"].Getter += new GetValueHandler(this.GetBlocksPerCapture);
            // The BBGainRange entries map to GetIGainRange and GetQGainRange, not to methods named
            // after the variable.
            m_Variables["BBGainRangeI"].Getter += new GetValueHandler(this.GetIGainRange);
            m_Variables["BBGainRangeQ"].Getter += new GetValueHandler(this.GetQGainRange);
            m_Variables["InputConfigI"].Getter += new GetValueHandler(this.GetInputConfigI);
            m_Variables["InputConfigQ"].Getter += new GetValueHandler(this.GetInputConfigQ);
            m_Variables["InputImpedanceI"].Getter += new GetValueHandler(this.GetInputImpedanceI);
            m_Variables["InputImpedanceQ"].Getter += new GetValueHandler(this.GetInputImpedanceQ);
            m_Variables["InputMode"].Getter += new GetValueHandler(this.GetInputMode);
            m_Variables["InputSkewI"].Getter += new GetValueHandler(this.GetInputSkewI);
            m_Variables["InputSkewQ"].Getter += new GetValueHandler(this.GetInputSkewQ);
            m_Variables["IQExternalAtten"].Getter += new GetValueHandler(this.GetIQExternalAtten);
            m_Variables["QExternalAttenCoupled"].Getter += new GetValueHandler(this.GetQExternalAttenCoupled);
            m_Variables["PhaseShift"].Getter += new GetValueHandler(this.GetPhaseShift);
            // Last getter; the setter registrations that follow cover the same names in the same
            // order.
            m_Variables["StatusBits"].Getter += new GetValueHandler(this.GetStatusBits);
            // Each setter receives the requested value as object and returns an object. The
            // data-source setters in this file return the value read back through the matching
            // getter, so the caller sees what actually took effect rather than what was requested.
            m_Variables["DataSourceLocation"].Setter += new SetValueHandler(this.SetDataSourceLocation);
            m_Variables["DataSourceLocationType"].Setter += new SetValueHandler(this.SetDataSourceLocationType);
            m_Variables["DataSourceSimulationType"].Setter += new SetValueHandler(this.SetDataSourceSimulationType);
            m_Variables["RecycleData"].Setter += new SetValueHandler(this.SetRecycleData);
            m_Variables["ResourceLock"].Setter += new SetValueHandler(this.SetResourceLock);
            // Shares SetTriggerTimeout with TriggerTimeout, so writing AutoTriggerTime also
            // changes what TriggerTimeout reports.
            m_Variables["AutoTriggerTime"].Setter += new SetValueHandler(this.SetTriggerTimeout);
            m_Variables["AutoTrigger"].Setter += new SetValueHandler(this.SetAutoTrigger);
            m_Variables["FrameTriggerPeriod"].Setter += new SetValueHandler(this.SetFrameTriggerPeriod);
            m_Variables["FrameTriggerSync"].Setter += new SetValueHandler(this.SetFrameTriggerSync);
            m_Variables["FrameTrigSyncRfBurstBandwidth"].Setter += new SetValueHandler(this.SetFrameTriggerSyncRfBurstBandwidth);
            m_Variables["FrameTrigOffsetOnce"].Setter += new SetValueHandler(this.SetFrameTrigOffsetOnce);
            m_Variables["ForceFrameTrigSync"].Setter += new SetValueHandler(this.SetForceFrameTrigSync);
            m_Variables["TriggerDelay"].Setter += new SetValueHandler(this.SetTriggerDelay);
            m_Variables["TriggerDelayPoints"].Setter += new SetValueHandler(this.SetTriggerDelayPoints);
            m_Variables["TriggerHoldoff"].Setter += new SetValueHandler(this.SetTriggerHoldoff);
            m_Variables["TriggerHoldoffType"].Setter += new SetValueHandler(this.SetTriggerHoldoffType);
            m_Variables["TriggerLevel"].Setter += new SetValueHandler(this.SetTriggerLevel);
            m_Variables["TriggerLevelStable"].Setter += new SetValueHandler(this.SetTriggerLevelStable);
            m_Variables["TriggerPeriod"].Setter += new SetValueHandler(this.SetTriggerPeriod);
            m_Variables["TriggerPeriodTimeShiftIncrement"].Setter += new SetValueHandler(this.SetTriggerPeriodTimeShiftIncrement);
            m_Variables["TriggerSlope"].Setter += new SetValueHandler(this.SetTriggerSlope);
            m_Variables["TriggerSource"].Setter += new SetValueHandler(this.SetTriggerSource);
            // Same setter as AutoTriggerTime above; the two names are aliases for one stored
            // value.
            m_Variables["TriggerTimeout"].Setter += new SetValueHandler(this.SetTriggerTimeout);
            m_Variables["RfBurstTriggerBandwidth"].Setter += new SetValueHandler(this.SetRfBurstTriggerBandwidth);
            m_Variables["RfBurstTriggerLevelType"].Setter += new SetValueHandler(this.SetRfBurstTriggerLevelType);
            m_Variables["UseTriggerGlitchMask"].Setter += new SetValueHandler(this.SetUseTriggerGlitchMask);
            m_Variables["TriggerGlitchMaskHi"].Setter += new SetValueHandler(this.SetTriggerGlitchMaskHi);
            m_Variables["TriggerGlitchMaskLo"].Setter += new SetValueHandler(this.SetTriggerGlitchMaskLo);
            m_Variables["AcquisitionPoints"].Setter += new SetValueHandler(this.SetAcquisitionPoints);
            m_Variables["AcquisitionTime"].Setter += new SetValueHandler(this.SetAcquisitionTime);
            m_Variables["ADCDirect"].Setter += new SetValueHandler(this.SetADCDirect);
            m_Variables["ADCDither"].Setter += new SetValueHandler(this.SetADCDither);
            m_Variables["LoDither"].Setter += new SetValueHandler(this.SetLoDither);
            m_Variables["LoMixingMode"].Setter += new SetValueHandler(this.SetLoMixingMode);
            m_Variables["ArbitrarySampleRate"].Setter += new SetValueHandler(this.SetArbitrarySampleRate);
            m_Variables["CenterFrequency"].Setter += new SetValueHandler(this.SetCenterFrequency);
            m_Variables["DataFormat"].Setter += new SetValueHandler(this.SetDataFormat);
            m_Variables["FilterShape"].Setter += new SetValueHandler(this.SetFilterShape);
            m_Variables["ChannelFilterAlpha"].Setter += new SetValueHandler(this.SetChannelFilterAlpha);
            m_Variables["ChannelFilterShape"].Setter += new SetValueHandler(this.SetChannelFilterShape);
            m_Variables["ChannelFilterMode"].Setter += new SetValueHandler(this.SetChannelFilterMode);
            m_Variables["ChannelFilterTaps"].Setter += new SetValueHandler(this.SetChannelFilterTaps);
            m_Variables["ChannelFilterTapCount"].Setter += new SetValueHandler(this.SetChannelFilterTapCount);
            m_Variables["ChannelFilterDelay"].Setter += new SetValueHandler(this.SetChannelFilterDelay);
            m_Variables["ChannelFilterBandwidth"].Setter += new SetValueHandler(this.SetChannelFilterBandwidth);
            m_Variables["ChannelFilterBandwidthRatio"].Setter += new SetValueHandler(this.SetChannelFilterBandwidthRatio);
            m_Variables["IFBW"].Setter += new SetValueHandler(this.SetIFBW);
            m_Variables["PreFilterBW"].Setter += new SetValueHandler(this.SetPreFilterBW);
            m_Variables["PreFilterEnable"].Setter += new SetValueHandler(this.SetPreFilterEnable);
            m_Variables["SampleTime"].Setter += new SetValueHandler(this.SetSampleTime);
            m_Variables["AccumulationMode"].Setter += new SetValueHandler(this.SetAccumulationMode);
            m_Variables["AccumulationCount"].Setter += new SetValueHandler(this.SetAccumulationCount);
            m_Variables["AccumulationPeriod"].Setter += new SetValueHandler(this.SetAccumulationPeriod);
            m_Variables["FrequencyMaskTriggerSetup"].Setter += new SetValueHandler(this.SetFrequencyMaskTriggerSetup);
            m_Variables["TriggerTimeQualificationCriterion"].Setter += new SetValueHandler(this.SetTriggerTimeQualificationCriterion);
            m_Variables["TriggerTimeQualifyDuration1"].Setter += new SetValueHandler(this.SetTriggerTimeQualifyDuration1);
            m_Variables["TriggerTimeQualifyDuration2"].Setter += new SetValueHandler(this.SetTriggerTimeQualifyDuration2);
            m_Variables["FastCaptureActivated"].Setter += new SetValueHandler(this.SetFastCaptureActivated);
            m_Variables["FastCaptureLength"].Setter += new SetValueHandler(this.SetFastCaptureLength);
            m_Variables["FastCaptureDataFormat"].Setter += new SetValueHandler(this.SetFastCaptureDataFormat);
            m_Variables["SegmentedCaptureActivated"].Setter += new SetValueHandler(this.SetSegmentedCaptureActivated);
            m_Variables["SegmentCount"].Setter += new SetValueHandler(this.SetSegmentCount);
            m_Variables["SegmentTimeout"].Setter += new SetValueHandler(this.SetSegmentTimeout);
            m_Variables["SegmentPreTrigger"].Setter += new SetValueHandler(this.SetSegmentPreTrigger);
            m_Variables["SegmentPreTriggerPoints"].Setter += new SetValueHandler(this.SetSegmentPreTriggerPoints);
            m_Variables["SegmentPostTrigger"].Setter += new SetValueHandler(this.SetSegmentPostTrigger);
            m_Variables["SegmentPostTriggerPoints"].Setter += new SetValueHandler(this.SetSegmentPostTriggerPoints);
            m_Variables["SegmentTrigger"].Setter += new SetValueHandler(this.SetSegmentTrigger);
            m_Variables["SegmentTriggerLevel"].Setter += new SetValueHandler(this.SetSegmentTriggerLevel);
            m_Variables["SegmentTriggerSlope"].Setter += new SetValueHandler(this.SetSegmentTriggerSlope);
            m_Variables["FixedSegmentLength"].Setter += new SetValueHandler(this.SetFixedSegmentLength);
            m_Variables["SegmentLength"].Setter += new SetValueHandler(this.SetSegmentLength);
            m_Variables["SegmentLengthPoints"].Setter += new SetValueHandler(this.SetSegmentLengthPoints);
            m_Variables["FastSegmentRearm"].Setter += new SetValueHandler(this.SetFastSegmentRearm);
            m_Variables["PipelinedAcqEnabled"].Setter += new SetValueHandler(this.SetPipelinedAcqEnabled);
            m_Variables["AutoAttenuator"].Setter += new SetValueHandler(this.SetAutoAttenuator);
            m_Variables["ClippingLevel"].Setter += new SetValueHandler(this.SetClippingLevel);
            m_Variables["ElecAttBypass"].Setter += new SetValueHandler(this.SetElecAttBypass);
            m_Variables["ElecAttenuation"].Setter += new SetValueHandler(this.SetElecAttenuation);
            m_Variables["ExtendIfFlatness"].Setter += new SetValueHandler(this.SetExtendIfFlatness);
            m_Variables["ExternalAtten"].Setter += new SetValueHandler(this.SetExternalAtten);
            m_Variables["GateLevel"].Setter += new SetValueHandler(this.SetGateLevel);
            m_Variables["GateMethod"].Setter += new SetValueHandler(this.SetGateMethod);
            m_Variables["GateRecoveryMode"].Setter += new SetValueHandler(this.SetGateRecoveryMode);
            m_Variables["GateControl"].Setter += new SetValueHandler(this.SetGateControl);
            m_Variables["GatePolarity"].Setter += new SetValueHandler(this.SetGatePolarity);
            m_Variables["GateDelay"].Setter += new SetValueHandler(this.SetGateDelay);
            m_Variables["HWAccListIqConfig"].Setter += new SetValueHandler(this.SetHWAccListIqConfig);
            m_Variables["IFGain"].Setter += new SetValueHandler(this.SetIFGain);
            m_Variables["IFType"].Setter += new SetValueHandler(this.SetIFType);
            m_Variables["IFTypeAuto"].Setter += new SetValueHandler(this.SetIFTypeAuto);
            m_Variables["IFPathSelectionScheme"].Setter += new SetValueHandler(this.SetIFPathSelectionScheme);
            m_Variables["LOMode"].Setter += new SetValueHandler(this.SetLOMode);
            m_Variables["LowBandSwitchBypass"].Setter += new SetValueHandler(this.SetLowBandSwitchBypass);
            // As with the getters, FrontEndGain and FrontEndGainMode are bound to the SetFeGain
            // and SetFeGainMode handlers.
            m_Variables["FrontEndGain"].Setter += new SetValueHandler(this.SetFeGain);
            m_Variables["FrontEndGainMode"].Setter += new SetValueHandler(this.SetFeGainMode);
            m_Variables["RFInputPowerRange"].Setter += new SetValueHandler(this.SetRFInputPowerRange);
            m_Variables["SignalPathOptimizationMode"].Setter += new SetValueHandler(this.SetSignalPathOptimizationMode);
            m_Variables["MechAttenuation"].Setter += new SetValueHandler(this.SetMechAttenuation);
            // Setter name differs from the variable name, mirroring the getter registration.
            m_Variables["MechAttenBypass"].Setter += new SetValueHandler(this.SetMechAttBypass);
            m_Variables["SecondInputAttenuation"].Setter += new SetValueHandler(this.SetSecondInputAttenuation);
            m_Variables["PreAmpMode"].Setter += new SetValueHandler(this.SetPreAmpMode);
            m_Variables["PreSelectorOffset"].Setter += new SetValueHandler(this.SetPreSelectorOffset);
            m_Variables["RFGain"].Setter += new SetValueHandler(this.SetRFGain);
            m_Variables["RFCenterFrequency"].Setter += new SetValueHandler(this.SetRFCenterFrequency);
            m_Variables["TimeCorrections"].Setter += new SetValueHandler(this.SetTimeCorrections);
            m_Variables["UsePreSelector"].Setter += new SetValueHandler(this.SetUsePreSelector);
            m_Variables["VideoDecimation"].Setter += new SetValueHandler(this.SetVideoDecimation);
            m_Variables["VideoDecimationMode"].Setter += new SetValueHandler(this.SetVideoDecimationMode);
            m_Variables["BBAuxChannelBandwidth"].Setter += new SetValueHandler(this.SetBBAuxChannelBandwidth);
            m_Variables["BBAuxChannelCenterFrequency"].Setter += new SetValueHandler(this.SetBBAuxChannelCenterFrequency);
            m_Variables["BBCenterFrequency"].Setter += new SetValueHandler(this.SetBBCenterFrequency);
            m_Variables["BlocksPerCapture"].Setter += new SetValueHandler(this.SetBlocksPerCapture);
            m_Variables["BBGainRangeI"].Setter += new SetValueHandler(this.SetIGainRange);
            m_Variables["BBGainRangeQ"].Setter += new SetValueHandler(this.SetQGainRange);
            m_Variables["InputConfigI"].Setter += new SetValueHandler(this.SetInputConfigI);
            m_Variables["InputConfigQ"].Setter += new SetValueHandler(this.SetInputConfigQ);
            m_Variables["InputImpedanceI"].Setter += new SetValueHandler(this.SetInputImpedanceI);
            m_Variables["InputImpedanceQ"].Setter += new SetValueHandler(this.SetInputImpedanceQ);
            m_Variables["InputMode"].Setter += new SetValueHandler(this.SetInputMode);
            m_Variables["InputSkewI"].Setter += new SetValueHandler(this.SetInputSkewI);
            m_Variables["InputSkewQ"].Setter += new SetValueHandler(this.SetInputSkewQ);
            m_Variables["IQExternalAtten"].Setter += new SetValueHandler(this.SetIQExternalAtten);
            m_Variables["QExternalAttenCoupled"].Setter += new SetValueHandler(this.SetQExternalAttenCoupled);
            m_Variables["PhaseShift"].Setter += new SetValueHandler(this.SetPhaseShift);
            // Final registration; after this line every listed name has both its getter and its
            // setter attached.
            m_Variables["StatusBits"].Setter += new SetValueHandler(this.SetStatusBits);
        }

        /// <summary>
        /// Creates a handler only for a slot that is still null, so a repeated call keeps the
        /// existing RF and baseband handlers instead of replacing them. Each new handler is given
        /// the shared _arrayMgrObserver at creation time. Virtual, so a subclass can supply
        /// different concrete handler types.
        /// </summary>
        protected virtual void CreateConcreteAcqHandler(string hostName)
        {
            if (m_RfAcqHandler == null || m_RfAcqHandler == null)
            {
                m_RfAcqHandler = new IQAcqHandler(hostName);
                // Registers the observer right after construction so that the new handler's
                // array-manager notifications reach this object's observer from the start.
                m_RfAcqHandler.AddParentArrayManagerObserver(_arrayMgrObserver);
            }
            if (m_BbAcqHandler == null || m_BbAcqHandler == null)
            {
                // The baseband handler is built from the same hostName as the RF handler, so both
                // connect to the same host.
                m_BbAcqHandler = new BBIQAcqHandler(hostName);
                // Uses the same observer instance as the RF handler, so notifications from both
                // paths arrive at one place.
                m_BbAcqHandler.AddParentArrayManagerObserver(_arrayMgrObserver);
            }
        }

        /// <summary>
        /// Must run before any data-source accessor below, because it fills m_RfVariables and
        /// m_BbVariables. The steps run in order: make sure the handlers exist, wrap and subscribe
        /// the event callbacks, then cache each handler's variable table. Calling it again does not
        /// recreate existing handlers, but it creates and subscribes new wrapper delegates each
        /// time.
        /// </summary>
        protected virtual void GetPhysicsInterface(string hostName)
        {
            // The handler fields must be non-null before the subscriptions below; without this
            // call the += on Completed would throw a NullReferenceException.
            CreateConcreteAcqHandler(hostName);

            // Each callback is wrapped by EventHandlerFactory.Create before it is subscribed.
            // Keeping the wrapped instances in fields means the same delegate objects can later be
            // passed to -=; a newly created wrapper would not match the subscribed one and could
            // not be removed.
            m_RfAcqHandlerCompletedEventHandler = EventHandlerFactory.Create(new System.EventHandler(this.OnRfAcqDone), true);
            // Aborted, Triggered and WaitForTrigger from the RF handler go to the same
            // OnAcqAborted, OnTriggered and OnWaitForTrigger methods that the baseband handler
            // uses further down. Only completion is routed to a path-specific method.
            m_RfAcqHandlerAbortedEventHandler = EventHandlerFactory.Create(new System.EventHandler(this.OnAcqAborted), true);
            m_RfAcqHandlerTriggeredEventHandler = EventHandlerFactory.Create(new System.EventHandler(this.OnTriggered), true);
            m_RfAcqHandlerWaitForTriggerEventHandler = EventHandlerFactory.Create(new System.EventHandler(this.OnWaitForTrigger), true);

            // Subscribes the four RF events to the wrappers just created; the stored fields and
            // the subscriptions refer to the same instances.
            m_RfAcqHandler.Completed += m_RfAcqHandlerCompletedEventHandler;
            m_RfAcqHandler.Aborted += m_RfAcqHandlerAbortedEventHandler;
            m_RfAcqHandler.Triggered += m_RfAcqHandlerTriggeredEventHandler;
            m_RfAcqHandler.WaitForTrigger += m_RfAcqHandlerWaitForTriggerEventHandler;

            // Caches the RF variable table so that the accessors can index it directly instead of
            // going through the handler on every read or write.
            m_RfVariables = m_RfAcqHandler.Variables;

            // Baseband completion goes to OnBbAcqDone, separate from OnRfAcqDone, so the
            // completion logic can tell which path finished.
            m_BbAcqHandlerCompletedEventHandler = EventHandlerFactory.Create(new System.EventHandler(this.OnBbAcqDone), true);
            // Baseband Aborted, Triggered and WaitForTrigger share the RF callbacks but get their
            // own wrapper instances. Each handler therefore has its own delegates to unsubscribe.
            m_BbAcqHandlerAbortedEventHandler = EventHandlerFactory.Create(new System.EventHandler(this.OnAcqAborted), true);
            m_BbAcqHandlerTriggeredEventHandler = EventHandlerFactory.Create(new System.EventHandler(this.OnTriggered), true);
            m_BbAcqHandlerWaitForTriggerEventHandler = EventHandlerFactory.Create(new System.EventHandler(this.OnWaitForTrigger), true);
            m_BbAcqHandler.Completed += m_BbAcqHandlerCompletedEventHandler;
            m_BbAcqHandler.Aborted += m_BbAcqHandlerAbortedEventHandler;
            m_BbAcqHandler.Triggered += m_BbAcqHandlerTriggeredEventHandler;
            m_BbAcqHandler.WaitForTrigger += m_BbAcqHandlerWaitForTriggerEventHandler;

            // Must be assigned before the next line, which writes through this cached table.
            m_BbVariables = m_BbAcqHandler.Variables;
            // Sets the baseband handler's output data type to the IQ constant every time this
            // method runs, so the baseband path delivers IQ data whatever value its table held
            // before.
            m_BbVariables["OutputDataType"].Value = RfAndBbIQAcqHandler.Constants.OutputDataTypeIQ;

        }

        /// <summary>
        /// Hands the choice of which input's value to return to GetStringForActiveInput, passing
        /// the variable name as the lookup key.
        /// </summary>
        private object GetDataSourceLocation()
        {
            return GetStringForActiveInput( "DataSourceLocation" );
        }

        /// <summary>
        /// Throws InvalidCastException for a non-string value before anything is written; a null
        /// passes the cast and is forwarded as null.
        /// </summary>
        private object SetDataSourceLocation(object nval)
        {
            // Writes the same string to both the RF and baseband stores, so switching between the
            // two inputs later does not change the reported location.
            SetStringForBothRfAndBb( "DataSourceLocation", ( string ) nval );

            // Returns the value read back through the active-input getter rather than nval, so the
            // caller sees what the active store now holds.
            return GetDataSourceLocation();
        }

        /// <summary>
        /// Chooses the table in a fixed priority order: the APD table when IsApd is true, otherwise
        /// the baseband table when baseband is the active input, otherwise the RF table. For
        /// example, with IsApd false and BasebandIsActive true, the value comes from m_BbVariables.
        /// </summary>
        private object GetDataSourceLocationType()
        {
            // The APD check comes first, so the APD value is reported whenever IsApd holds,
            // whatever the baseband flag says.
            if( IsApd )
                return ( Agilent.SA.MAC.PhysicsEnums.LocationType ) m_ApdVariables[ "DataSourceLocationType" ].Value;

            // When this line is reached, the choice is only between baseband and RF. RF is the
            // default whenever baseband is not active.
            if( ActiveInput.BasebandIsActive )
                return ( Agilent.SA.MAC.PhysicsEnums.LocationType ) m_BbVariables[ "DataSourceLocationType" ].Value;
            else
                return ( Agilent.SA.MAC.PhysicsEnums.LocationType ) m_RfVariables[ "DataSourceLocationType" ].Value;
        }

        /// <summary>
        /// Writes to every table that exists, not just the active one, so the three stores stay
        /// equal and an input switch does not expose a stale location type.
        /// </summary>
        private object SetDataSourceLocationType(object nval)
        {
            // The APD table is written only when an APD handler exists. This check is on
            // m_ApdAcqHandler, while the getter checks IsApd, so the APD store can be updated even
            // when it is not the one being reported.
            if(m_ApdAcqHandler != null)
                m_ApdVariables[ "DataSourceLocationType" ].Value = nval;

            // nval is stored without a cast here, unlike the simulation-type setter below. A value
            // that is not a LocationType only fails later, when the getter's cast runs on
            // read-back at the end of this method.
            m_BbVariables[ "DataSourceLocationType" ].Value = nval;
            m_RfVariables[ "DataSourceLocationType" ].Value = nval;

            // Reads back through the getter, so the return value comes from the active store and
            // is cast to LocationType.
            return GetDataSourceLocationType();
        }

        /// <summary>
        /// Uses the same APD, then baseband, then RF priority as GetDataSourceLocationType, so the
        /// location type and the simulation type are always read from the same table.
        /// </summary>
        private object GetDataSourceSimulationType()
        {
            // With IsApd true, neither the baseband flag nor the RF table is consulted.
            if( IsApd )
                return ( Agilent.SA.MAC.PhysicsEnums.SimulationType ) m_ApdVariables[ "DataSourceSimulationType" ].Value;

            if( ActiveInput.BasebandIsActive )
                return ( Agilent.SA.MAC.PhysicsEnums.SimulationType ) m_BbVariables[ "DataSourceSimulationType" ].Value;
            else
                return ( Agilent.SA.MAC.PhysicsEnums.SimulationType ) m_RfVariables[ "DataSourceSimulationType" ].Value;
        }

        /// <summary>
        /// Casts nval before each write, so a value that is not a SimulationType throws on the
        /// first cast before any store is changed. If an APD handler exists, that first cast is the
        /// APD write on the next line.
        /// </summary>
        private object SetDataSourceSimulationType(object nval)
        {
            // Follows the same rule as the location-type setter: the APD store is written whenever
            // its handler exists, even when APD is not the active source.
            if(m_ApdAcqHandler != null)
                m_ApdVariables[ "DataSourceSimulationType" ].Value = ( Agilent.SA.MAC.PhysicsEnums.SimulationType ) nval;

            // Baseband and RF are always written, in that order. If the RF write fails, the
            // baseband store has already been updated.
            m_BbVariables[ "DataSourceSimulationType" ].Value = ( Agilent.SA.MAC.PhysicsEnums.SimulationType ) nval;
            m_RfVariables[ "DataSourceSimulationType" ].Value = ( Agilent.SA.MAC.PhysicsEnums.SimulationType ) nval;
          
            // Returns the value as read from the active table, which after a successful write
            // equals the cast nval.
            return GetDataSourceSimulationType();
        }
    }
}
