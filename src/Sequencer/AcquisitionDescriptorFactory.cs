using Agilent.SA.Types;

namespace Agilent.SA.MAC.Sequencer
{
    /// <summary>
    /// Factory functions for new AcquisitionDescriptor types.
    /// </summary>
    public static class AcquisitionDescriptorFactory
    {
        /// <summary>
        /// Create a new AcquisitionDescriptor on the sequence, set indicated values.
        /// </summary>
        /// <param name="sequence">The parent sequence.</param>
        /// <param name="acquisitionNumber">The acquisition index number.</param>
        /// <param name="acquisitionRadioBand">The radio frequency band.</param>
        /// <param name="acquisitionRadioStandard">The radio standard.</param>
        /// <param name="radioDevice">Interface standard.</param>
        /// <param name="acquisitionFrequency">The acquisition tuned frequency.</param>
        /// <param name="acquisitionAverageCount">The number of data acquisitions that will be averaged
        ///         during this acqusition.</param>
        /// <param name="acquisitionPeakPower">The analyzer reference level used during the acquisition.</param>
        /// <param name="acquisitionInputGain">The gain setting of the analyzer (use 0 for No Attenuation)</param>
        /// <param name="acquisitionElecAtten">The value of the analyzer electrical attenuation, used only if
        ///         the attenuationMode is set to use electrical attenuation.</param>
        /// <param name="acquisitionTransitionTime">The acquisition transition time of the analyzer to settle the noise level.</param>
        /// <param name="acquisitionDurationInSeconds">The capture duration.</param>
        /// <param name="triggerSource">The trigger action to be performed before each acquisition.</param> 
        /// <param name="acquisitionTriggerLevel">The trigger threshold level for video or external triggering.</param>
        /// <param name="acquisitionTriggerDelay">The time, in seconds, to wait to acquire data after the end
        ///         of trigger.</param>
        /// <param name="acquisitionTriggerHoldoff">The minimum time, in seconds, to wait between the start of triggers to begin
        ///         recognizing more triggers. Used to ensure triggers are not generated faster than this minimum period.</param>
        /// <param name="acquisitionOutputTrigger">The trigger action to output after each acquisition.</param>
        /// <param name="acquisitionSlowIQIFBW">The IF 3 dB bandwidth to use for a slow IQ acquisition, only used if the acquisition switches to
        ///         SlowIQ acquisition mode at this acquisition.</param>
        /// <param name="acquisitionSignalInputPort">Which RF input path is used for the acquisition.</param>
        /// <param name="acquisitionSlowIQSampleInterval">The sampling interval to use for a slow IQ acquisition, only used if the acquisition switches to
        ///         SlowIQ acquisition mode at this acquisition.</param>
        /// <param name="acquisitionSlowIQDecimationFactor">The decimation factor to use for a slow IQ acquisition, only used if the acquisition switches to
        ///         SlowIQ acquisition mode at this acquisition.</param>
        /// <param name="acquisitionMPAdapterInputPort">Which input port to access on the MP470 adapter.</param>
        /// <param name="acquisitionMPAdapterPreamp">Whether to use the preamp ON the MP470 adapter during this acquisition.</param>
        /// <param name="cooperationType">Some hardware needs to share connections, indicate when these are active</param>
        /// <param name="modeInterface">Pointer to mode interface appropriate to the radio standard for the acquisition.
        ///         Only used for acquisitions in MAC.  Measurement types should be bypassed when passing null for this value.</param>
        /// <returns>The new AcquisitionDescriptor with indicated values.</returns>
        public static AcquisitionDescriptor NewAcquisition(SequenceDescriptor sequence, int acquisitionNumber,
            ListSequencerRadioBand acquisitionRadioBand, ListSequencerRadioStandard acquisitionRadioStandard,
            RadioDevice radioDevice, double acquisitionFrequency, int acquisitionAverageCount, double acquisitionPeakPower,
            ListSequencerInstrumentGain acquisitionInputGain, double acquisitionElecAtten, double acquisitionTransitionTime,
            double acquisitionDurationInSeconds, ListSequencerTriggerInput triggerSource,
            double acquisitionTriggerLevel, double acquisitionTriggerDelay, double acquisitionTriggerHoldoff,
            ListSequencerTriggerOutput acquisitionOutputTrigger, double acquisitionSlowIQIFBW, double acquisitionSlowIQSampleInterval,
            int acquisitionSlowIQDecimationFactor, MultiportAdapterInputPort acquisitionMPAdapterInputPort,
            bool acquisitionMPAdapterPreamp,
            ListSequencerCooperationType cooperationType = ListSequencerCooperationType.None,
            RfInputPort acquisitionSignalInputPort = RfInputPort.RF1_50_Ohms, ModeInterfaceBase modeInterface = null)
        {
            // The concrete type depends on the average count. Exactly 1 gives a plain descriptor,
            // and every other value gives the averaging subtype, including 0 and negative counts.
            AcquisitionDescriptor result = null;

            if (1 == acquisitionAverageCount)
            {
                result = new AcquisitionDescriptor(sequence);
            }
            else
            {
                result = new AcquisitionDescriptorAveraging(sequence);
            }

            // AverageCount is assigned again further down with the same value, so the second
            // assignment does not change the result.
            result.AverageCount = acquisitionAverageCount;

            result.AcquisitionNumber = acquisitionNumber;
            result.RadioBand = acquisitionRadioBand;
            result.RadioStandard = acquisitionRadioStandard;
            result.RadioDevice = radioDevice;
            result.Frequency = acquisitionFrequency;
            result.AverageCount = acquisitionAverageCount;
            result.PeakPower = acquisitionPeakPower;
            result.TransitionTime = acquisitionTransitionTime;
            result.AcquisitionDuration = acquisitionDurationInSeconds;
            result.TriggerSource = triggerSource;
            result.TriggerLevel = acquisitionTriggerLevel;
            result.TriggerDelay = acquisitionTriggerDelay;
            result.TriggerHoldoff = acquisitionTriggerHoldoff;
            result.OutputTrigger = acquisitionOutputTrigger;
            result.SlowIQIFBW = acquisitionSlowIQIFBW;
            result.SlowIQSampleInterval = acquisitionSlowIQSampleInterval;
            result.SlowIQDecimationFactor = acquisitionSlowIQDecimationFactor;
            result.MPAdapterInputPort = acquisitionMPAdapterInputPort;
            result.MPAdapterPreamp = acquisitionMPAdapterPreamp;

            // Only ElectronicAtt uses acquisitionElecAtten, so the value passed is ignored for
            // every other gain mode.
            if (acquisitionInputGain == ListSequencerInstrumentGain.ElectronicAtt)
            {
                result.InputGain = acquisitionElecAtten;
            }
            else if (acquisitionInputGain == ListSequencerInstrumentGain.SpecificPreAmp)
            {
                // The preamp gain is chosen by the already-assigned tuned frequency, which means
                // Frequency must be set before this block. A frequency exactly at
                // PreAmpFreqBandBoundary uses PreAmpGainHigh.
                if (result.Frequency < PathGainLossParams.PreAmpFreqBandBoundary)
                {
                    result.InputGain = PathGainLossParams.PreAmpGainLow;
                }
                else
                {
                    result.InputGain = PathGainLossParams.PreAmpGainHigh;
                }
            }
            else
            {
                // Any other gain setting stores an InputGain of 0.
                result.InputGain = 0;
            }

            result.CooperationType = cooperationType;
            result.AcqSignalInputPort = acquisitionSignalInputPort;

            // The mode interface is looked up by radio-standard name only when the caller passed
            // none. With RadioStandard None and a null argument, AcqModeInterface stays null.
            if (null == modeInterface && ListSequencerRadioStandard.None != acquisitionRadioStandard)
            {
                modeInterface = result.Variables.GetModeInterfaceByName<ModeInterfaceBase>(
                    ModeInterfaceBase.GetRadioStdInterfaceName(acquisitionRadioStandard));
                // This assert only fires in debug builds. In a release build a failed lookup still
                // leaves AcqModeInterface null.
                Utils.AssertUtil.DebugAssert("mode interface cannot be null object", null != modeInterface);
            }

            // A caller-supplied modeInterface is always used as given, even if it does not match
            // acquisitionRadioStandard.
            result.AcqModeInterface = modeInterface;

            return result;
        }
        /// <summary>
        /// Create a new AcquisitionDescriptor on the sequence, set indicated values.
        /// </summary>
        /// <param name="sequence">The parent sequence.</param>
        /// <param name="acquisitionNumber">The acquisition index number.</param>
        /// <param name="acquisitionRadioStandard">The radio standard.</param>
        /// <param name="acquisitionFrequency">The acquisition tuned frequency.</param>
        /// <param name="acquisitionAverageCount">The number of data acquisitions that will be averaged
        ///         during this acqusition.</param>
        /// <param name="acquisitionPeakPower">The analyzer reference level used during the acquisition.</param>
        /// <param name="acquisitionExpectedPower">The WLAN power Level.</param>
        /// <param name="acquisitionInputGain">The gain setting of the analyzer (use 0 for No Attenuation)</param>
        /// <param name="acquisitionElecAtten">The value of the analyzer electrical attenuation, used only if
        ///         the attenuationMode is set to use electrical attenuation.</param>
        /// <param name="acquisitionTransitionTime">The acquisition transition time of the analyzer to settle the noise level.</param>
        /// <param name="acquisitionDurationInSeconds">The capture duration.</param>
        /// <param name="triggerSource">The trigger action to be performed before each acquisition.</param> 
        /// <param name="acquisitionTriggerLevel">The trigger threshold level for video or external triggering.</param>
        /// <param name="acquisitionTriggerDelay">The time, in seconds, to wait to acquire data after the end
        ///         of trigger.</param>
        /// <param name="acquisitionTriggerHoldoff">The minimum time, in seconds, to wait between the start of triggers to begin
        ///         recognizing more triggers. Used to ensure triggers are not generated faster than this minimum period.</param>
        /// <param name="acquisitionSlowIQIFBW">The IF 3 dB bandwidth to use for a slow IQ acquisition, only used if the acquisition switches to
        ///         SlowIQ acquisition mode at this acquisition.</param>
        /// <param name="acquisitionSlowIQSampleInterval">The sampling interval to use for a slow IQ acquisition, only used if the acquisition switches to
        ///         SlowIQ acquisition mode at this acquisition.</param>
        /// <param name="acquisitionSlowIQDecimationFactor">The decimation factor to use for a slow IQ acquisition, only used if the acquisition switches to
        ///         SlowIQ acquisition mode at this acquisition.</param>
        /// <returns>The new WLANAcquisitionDescriptor with indicated values.</returns>
        public static WLANAcquisitionDescriptor NewAcquisition(SequenceDescriptor sequence, int acquisitionNumber,
            ListSequencerRadioStandard acquisitionRadioStandard,
            double acquisitionFrequency, int acquisitionAverageCount, double acquisitionPeakPower, double acquisitionExpectedPower,
            ListSequencerInstrumentGain acquisitionInputGain, double acquisitionElecAtten, double acquisitionTransitionTime,
            double acquisitionDurationInSeconds, ListSequencerTriggerInput triggerSource,
            double acquisitionTriggerLevel, double acquisitionTriggerDelay, double acquisitionTriggerHoldoff,
            double acquisitionSlowIQIFBW, double acquisitionSlowIQSampleInterval,
            int acquisitionSlowIQDecimationFactor)
        {
            WLANAcquisitionDescriptor result = null;
            // Unlike the general overload, this always builds a WLAN descriptor, whatever the
            // average count is.
            result = new WLANAcquisitionDescriptor(sequence);

            // AverageCount is set twice with the same value, and the second assignment has no
            // effect.
            result.AverageCount = acquisitionAverageCount;

            result.AcquisitionNumber = acquisitionNumber;
            // The WLAN variant fixes the band, device, output trigger, adapter port and preamp, so
            // callers cannot override these settings.
            result.RadioBand = ListSequencerRadioBand.MultiBand;
            result.RadioStandard = acquisitionRadioStandard;
            result.RadioDevice = RadioDevice.ESA;
            result.Frequency = acquisitionFrequency;
            result.AverageCount = acquisitionAverageCount;
            result.PeakPower = acquisitionPeakPower;
            result.TransitionTime = acquisitionTransitionTime;
            result.AcquisitionDuration = acquisitionDurationInSeconds;
            result.TriggerSource = triggerSource;
            result.TriggerLevel = acquisitionTriggerLevel;
            result.TriggerDelay = acquisitionTriggerDelay;
            result.TriggerHoldoff = acquisitionTriggerHoldoff;
            result.OutputTrigger = ListSequencerTriggerOutput.SendHardareTrigger;
            result.SlowIQIFBW = acquisitionSlowIQIFBW;
            result.SlowIQSampleInterval = acquisitionSlowIQSampleInterval;
            result.SlowIQDecimationFactor = acquisitionSlowIQDecimationFactor;
            // CooperationType and AcqSignalInputPort are not set here, so they keep whatever
            // defaults WLANAcquisitionDescriptor gives them.
            result.MPAdapterInputPort = MultiportAdapterInputPort.RF_IN;
            result.MPAdapterPreamp = false;


            // The lookup always runs here, even for ListSequencerRadioStandard.None, and there is
            // no null check on the result.
            result.AcqModeInterface = result.Variables.GetModeInterfaceByName<ModeInterfaceBase>
                (ModeInterfaceBase.GetRadioStdInterfaceName(acquisitionRadioStandard));

            // acquisitionExpectedPower is accepted but never stored on the result.
            if (acquisitionInputGain == ListSequencerInstrumentGain.ElectronicAtt)
            {
                result.InputGain = acquisitionElecAtten;
            }
            else if (acquisitionInputGain == ListSequencerInstrumentGain.SpecificPreAmp)
            {
                // The boundary rule matches the general overload: Frequency is already set above,
                // and a value at the boundary takes the high gain.
                if (result.Frequency < PathGainLossParams.PreAmpFreqBandBoundary)
                {
                    result.InputGain = PathGainLossParams.PreAmpGainLow;
                }
                else
                {
                    result.InputGain = PathGainLossParams.PreAmpGainHigh;
                }
            }
            else
            {
                result.InputGain = 0;
            }

            return result;
        }
    }
}
