using System;
using System.Collections.Generic;
using System.Diagnostics;

using System.Design;
using Agilent.Physics;
using Agilent.SA.Dsp;
using Agilent.SA.MAC;
using Agilent.SA.MAC.Sequencer;
using Agilent.SA.Physics;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Agilent.SAPhysics;
using Agilent.SAPhysics.Interfaces3;
using Agilent.SAPhysics.Interfaces5;
using Agilent.SAPhysics.Analysis;
using Agilent.SAPhysics.Tests;
using Agilent.SAPhysics.Traces;
using Agilent.SAPhysics.TracePoints;
using Agilent.SAPhysics.Util;
using Agilent.SAPhysics.Markers;
using Agilent.SAPhysics.Acquisition;
using Agilent.SAPhysics.SAAcquisition;
using Agilent.SAPhysics.ServiceInfo;
using Agilent.SAPhysics.RfIoModules;
using Agilent.SA.InstInterfaces;
using Agilent.SA.InstInterfaces.Interface;

using Agilent.SA.MAC.Common;



namespace Agilent.SA.MAC
{
    /// <summary>
    /// List Sequencer Measurement
    /// </summary>
    public partial class ListSequencerMac : MacLseqMeasBase
    {






        /// <summary>
        /// Returns true only when the selected path found levels that satisfy its per-acquisition
        /// checks. Even on false, the computed gains, preamp flags and noise floors are already
        /// written to the acquisitions, so callers get usable settings either way. The front-end
        /// gain path in non-auto mode always returns false. The manual branch of the search path
        /// (AutoSetRfLevels off) always returns true.
        /// </summary>
        private bool VerifyAutoRFLevelling()
        {

            // Start and end timestamps under the "LSEQ Time Stamp" category are written only when
            // DiagHelper.TimeStampEnabled is set, so the two can be paired to time the whole
            // levelling step.
            Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [MAC    ] VerifyAutoRFLevelling() Start", "LSEQ Time Stamp");

            // Shared cursors, reassigned inside every loop below; neither carries a value from one
            // loop into the next.
            AcquisitionDescriptor acq = null;
            AnalysisStepDescriptor astep = null;

            //get the number of enabled acquisitions in the sequence
            int numAcqs = Sequence.NumberOfAcquisitions;

            // Starts true and is only ever ANDed or set to false below, so once any acquisition
            // fails no later acquisition can make the result true again.
            bool returnValue = true;


            // Used by GetDANL in the internal-path search and in the manual branch; the adapter
            // path calls GetDANLMPAdapter, which does not take a port.
            RfInputPort rfPort = m_IoSettings.RFInputPort;

            // Exactly one of the three paths runs: the front-end gain controller if available,
            // otherwise the input power ranging utility, otherwise the attenuator/preamp search in
            // the final else.
            if (IoUtils.AutoFeGainAvailable())
            {
                bool autoAtten = AutoRfRangeMode;


                // Auto mode lets the controller pick the gain for each acquisition; otherwise
                // every acquisition is pinned to the minimum front-end gain.
                if (autoAtten)
                {
                    // the following 2 arrays and titled "floor" but are really ceilings for the fe gain-controller.
                    double[] freqs_arr = new double[numAcqs];
                    // Both arrays are indexed like the sequence, so entry i of each result array
                    // returned below belongs to acquisition i.
                    double[] floor_arr = new double[numAcqs];


                    // Initialize and build the separate arrays for the FeGain-controller: one for Frequencies and one for (peakPower-gain)             
                    for (int i = 0; i < numAcqs; i++)
                    {
                        acq = this.Sequence.Acquisition(i);
                        freqs_arr[i] = acq.Frequency;
                        // Ceiling at the input, referred back through the amplitude correction.
                        // Example: PeakPower -10, PeakPowerMargin 3, AmpCorrection 2 gives -10 + 3
                        // - 2 = -9.
                        floor_arr[i] = acq.PeakPower + this.PeakPowerMargin - acq.AmpCorrection;

                    }
                    // call the FE-gain-controller in LSEQ to find the best ranging settings for all Acquisitions.
                    Agilent.SAPhysics.RFAutoRanging.CompleteEventArgs eventArgs = m_LseqAcqHandler.RfAutoRanging(freqs_arr, floor_arr, numAcqs, UseMPAdapter);
                    // Front-end gain mode is switched on after ranging, before the per-acquisition
                    // results are copied.
                    m_LseqAcqHandler.SetFeGainMode(true);

                    for (int Idx = 0; Idx < numAcqs; Idx++)
                    {
                        acq = this.Sequence.Acquisition(Idx);
                        // The chosen gain and preamp state go to both the descriptor and
                        // ListSequenceAcquisitionInfo, and the preamp flag is set as requested and
                        // as actual, so later readers of either copy see the same value.
                        acq.ActualFeGain = eventArgs.AutoFeGain[Idx];
                        ListSequenceAcquisitionInfo[Idx].AutoFeGain = eventArgs.AutoFeGain[Idx];
                        ListSequenceAcquisitionInfo[Idx].ExternalRxPreampOn = eventArgs.MPARxPreampOn[Idx];
                        acq.MPAdapterPreamp = eventArgs.MPARxPreampOn[Idx];
                        acq.ActualMPAdapterPreampOn = eventArgs.MPARxPreampOn[Idx];
                        // The noise floor returned by the controller becomes the reference for the
                        // SNR check that follows.
                        acq.AcqNoiseFloor = (double)eventArgs.NoiseFloor[Idx];
                        //Need to check if the autoRFRanging result accounting for worst LSA of a acqusition, should consider current RBW, VBW and average setting.
                        bool cufferSameAsNoise = true;
                        // Starts from the acquisition's own peak power, so the minimum can never
                        // exceed it even when no analysis step expects less.
                        double minAnalysisPowerInSameAcq = acq.PeakPower;
                        // Noise bandwidth in dB. Example: IFBWNoise of 1e6 gives 10 * 6 = 60 dB
                        // above the 1 Hz noise floor.
                        double bw2dB = 10.0 * Math.Log10(acq.IFBWNoise);
                        for (int stepIdx = 0; stepIdx < acq.NumberOfLogicalAnalysisSteps; stepIdx++)
                        {
                            astep = acq.LogicalAnalysisStep(stepIdx);
                            if (astep.ExpectedPower < minAnalysisPowerInSameAcq)
                                minAnalysisPowerInSameAcq = astep.ExpectedPower;
                        }
                        // Brought to the same input reference as the ceilings built above, by
                        // removing the amplitude correction.
                        minAnalysisPowerInSameAcq = minAnalysisPowerInSameAcq - acq.AmpCorrection;
                        // The test is strict. Example: noise floor -150, bandwidth 60 dB, margin
                        // 10 gives a threshold of -80; a minimum power of exactly -80 passes, and
                        // -80.5 fails.
                        if (minAnalysisPowerInSameAcq < acq.AcqNoiseFloor + bw2dB + MinSnrMargin)
                        {
                            cufferSameAsNoise = false;
                        }
                        // conglomerate success bool over all acquisitions
                        returnValue = returnValue && eventArgs.Success[Idx] && cufferSameAsNoise;

                    }

                }

                else          //  not in auto mode 
                {

                    // Non-auto mode gives every acquisition the same minimum front-end gain
                    // without any ranging.
                    double justFeTuned = m_MinFeGain;


                    for (int i = 0; i < numAcqs; i++)
                    {
                        acq = Sequence.Acquisition(i);
                        acq.ActualFeGain = justFeTuned;
                        this.ListSequenceAcquisitionInfo[i].AutoFeGain = justFeTuned;
                        // The external preamp state is taken from the user's setting, not
                        // calculated, and mirrored to the info entry and the actual flag.
                        this.ListSequenceAcquisitionInfo[i].ExternalRxPreampOn = acq.MPAdapterPreamp;
                        acq.ActualMPAdapterPreampOn = acq.MPAdapterPreamp;

                    }
                    // Reported as not auto-levelled even though the fixed settings have been
                    // applied.
                    returnValue = false;
                }
            }
            else if (IoUtils.RFInputPowerRangingAvailable)
            {
                double freq;
                double frontEndMaxPwr;
                double PMRSA_mixerLevel;
                // Start value only; CalcFrontEndSetup overwrites it through its out parameter for
                // each acquisition.
                double NoiseFloor = -140.0;
                bool ExeededAnalysisRequirement = false;
                // The ranging mode is fixed to Highest for every acquisition; nothing in this
                // method changes it.
                PowerRangingMode rngMode = PowerRangingMode.Highest;
                for (int i = 0; i < numAcqs; ++i)
                {
                    acq = Sequence.Acquisition(i);
                    freq = acq.Frequency;
                    // Same input-referred ceiling as in the gain-controller path: peak plus
                    // PeakPowerMargin minus AmpCorrection.
                    frontEndMaxPwr = acq.PeakPower + this.PeakPowerMargin - acq.AmpCorrection;
                    // Peak-to-mean figure derived from the acquisition's radio standard, device
                    // and mode, passed to the setup calculation as its mixer-level input.
                    PMRSA_mixerLevel = CalcPeakToMeanRatioFromRadioStd(acq.RadioStandard, acq.RadioDevice, acq.AcqModeInterface);
                    double extraSystemAttenuation = 0;
                    // Computes and stores this acquisition's front-end setup in one call, with no
                    // extra system attenuation, two zero arguments and a null last argument. It
                    // also yields the requirement flag and the noise floor used below.
                    ListSequenceAcquisitionInfo[i].FrontEndSetup = RFInputPowerRangeUtils.CalcFrontEndSetup(out ExeededAnalysisRequirement,out NoiseFloor, freq, frontEndMaxPwr, PMRSA_mixerLevel, extraSystemAttenuation, rngMode, ListSequenceAcquisitionInfo[i].SignalInput, 0.0, 0.0, null);
                    acq.AcqNoiseFloor = NoiseFloor;
                    // When the flag is set, the SNR check below decides the acquisition; when it
                    // is clear, the acquisition fails outright without that check.
                    if (ExeededAnalysisRequirement)
                    {
                        bool cufferSameAsNoise = true;
                        double minAnalysisPowerInSameAcq = acq.PeakPower;
                        // Same in-band noise test as the gain-controller path: weakest expected
                        // power after AmpCorrection against noise floor plus 10·log10(IFBWNoise)
                        // plus MinSnrMargin.
                        double bw2dB = 10.0 * Math.Log10(acq.IFBWNoise);
                        for (int stepIdx = 0; stepIdx < acq.NumberOfLogicalAnalysisSteps; stepIdx++)
                        {
                            astep = acq.LogicalAnalysisStep(stepIdx);
                            if (astep.ExpectedPower < minAnalysisPowerInSameAcq)
                                minAnalysisPowerInSameAcq = astep.ExpectedPower;
                        }
                        minAnalysisPowerInSameAcq = minAnalysisPowerInSameAcq - acq.AmpCorrection;
                        if (minAnalysisPowerInSameAcq < acq.AcqNoiseFloor + bw2dB + MinSnrMargin)
                        {
                            cufferSameAsNoise = false;
                        }
                        returnValue = returnValue && cufferSameAsNoise;
                    }
                    else
                    {
                        // Failure here does not stop the loop, so later acquisitions still get
                        // their front-end setups and noise floors.
                        returnValue = false;
                    }
                }

            }
            else
            {
                // Filled in per path below: RFIOLoss on the internal path, adapter loss plus
                // RFIOLoss plus 0.24 on the adapter path. It stays 0 in the manual branch, which
                // does not read it.
                double basicEffectiveMixerLevel = 0;
                // Shared mechanical attenuation. It is the only attenuation term added to the
                // noise floor in the manual branch, and the auto search may raise it up to 70 dB.
                double maxMechAttenuation = ListSequencerMechAtten;


                // Auto mode searches for gains; the else branch at the end only recomputes noise
                // floors for the gains already on the acquisitions.
                if (this.AutoSetRfLevels)
                {
                    double snrMargins = this.MinSnrMargin;
                    double NoiseFloorMargin = this.PeakPowerMargin;

                    // Highest level the mixer may see once the peak-power margin is kept back.
                    // Example: MaxMixerLevel -10 and PeakPowerMargin 3 give -13.
                    double MixerLevelBasic = this.MaxMixerLevel - NoiseFloorMargin;
                    // Per-acquisition error flags, 0 or 1. FirstError marks a peak above the
                    // effective mixer level (overload), and SecondError marks the weakest expected
                    // power below the in-band noise floor plus margin.
                    int[] FirstError = new int[numAcqs];
                    int[] SecondError = new int[numAcqs];


                    // Used as a 0/1 flag in the first pass and as a count of failing acquisitions
                    // in the mechanical re-evaluation. Any non-zero value clears the result.
                    int ErrorInAcquisition = 0;

                    int AcqIndex = 0;
                    // After the first pass it is 1 unless the loop broke on an acquisition with
                    // both errors, or there were no acquisitions. The high-accuracy refinement
                    // runs only when it is 1.
                    int AcqError = 0;


                    double sweepMargin = 999;
                    // 999 is a start value larger than any real margin, so the first head margin
                    // compared replaces it.
                    double AcqMargin = 999;
                    // Largest positive overload (peak minus effective mixer level) over all
                    // acquisitions. This is the extra mechanical attenuation the sequence would
                    // need, and it starts at 0 so underloaded acquisitions never raise it.
                    double maxMixerAbsRFInLevel = 0;

                    // All false at creation; only the adapter path sets entries to true.
                    bool[] useExternalPreAmp = new bool[numAcqs];


                    double preampLevel;


                    ListSequencerAutoRfLevelRules rule = this.AutoSetRfLevelRules;

                    // High accuracy starts the search from zero mechanical attenuation instead of
                    // ListSequencerMechAtten, so any mechanical attenuation used comes only from
                    // the search's own step-up below.
                    if (rule == ListSequencerAutoRfLevelRules.HighAccuracy)
                    {
                        // mechanics are fixed in high accuracy mode and we should not alter them
                        maxMechAttenuation = 0;
                    }

                    //In non MPA mode, we direcly check the IO port power level as required power; Pre-Amp usage is determined by RSA hardware.
                    if (!UseMPAdapter)
                    {
                        // On the internal path the only fixed loss added to the effective mixer
                        // level is the RF I/O loss.
                        basicEffectiveMixerLevel = this.RFIOLoss;
                        for (int i = 0; i < numAcqs; i++)
                        {
                            // Each acquisition is first evaluated at zero electronic gain, so
                            // results from an earlier call do not carry over.
                            this.m_GainArray[i] = 0;
                            acq = this.Sequence.Acquisition(i);
                            // Weakest expected power: starts at the peak and is lowered to any
                            // smaller analysis-step expectation, then corrected by AmpCorrection
                            // below.
                            m_MinPwrAtInputPortArray[i] = acq.PeakPower;
                            this.m_FreqArray[i] = acq.Frequency;
                            m_PeakPwrAtInputPortArray[i] = acq.PeakPower - (acq.AmpCorrection);
                            // Noise bandwidth choice: IFBWNoise when there is a measurement on the
                            // main channel; otherwise the power-measurement bandwidth if there is
                            // a basic power measurement, else the required IF bandwidth.
                            if (!acq.HasNoMeasOnMainCh)
                                this.m_BW2dB[i] = acq.IFBWNoise;
                            else
                                if (acq.HasBasicPowerMeas)
                                    this.m_BW2dB[i] = acq.PwrMeasBW;
                                else
                                    this.m_BW2dB[i] = acq.IFBWRequired;

                            // Converted in place from Hz to dB, so from here on m_BW2dB holds
                            // 10·log10 of the bandwidth and not the bandwidth itself.
                            m_BW2dB[i] = 10.0 * Math.Log10(m_BW2dB[i]);
                            for (int j = 0; j < acq.NumberOfLogicalAnalysisSteps; ++j)
                            {
                                astep = acq.LogicalAnalysisStep(j);
                                if (astep.ExpectedPower < m_MinPwrAtInputPortArray[i])
                                    m_MinPwrAtInputPortArray[i] = astep.ExpectedPower;
                            }
                            m_MinPwrAtInputPortArray[i] -= (acq.AmpCorrection);
                        }
                        for (AcqIndex = 0; AcqIndex < numAcqs; AcqIndex++)
                        {
                            double drivenAtten = 0.0;
                            double drivenPreamp = 0.0;
                            double PmId = m_PeakPwrAtInputPortArray[AcqIndex];
                            double PmIn = m_MinPwrAtInputPortArray[AcqIndex];
                            // The internal preamp's gain depends on which side of the band
                            // boundary the frequency falls; the same choice is repeated wherever
                            // preampLevel is needed.
                            if (this.m_FreqArray[AcqIndex] >= PathGainLossParams.PreAmpFreqBandBoundary)
                                preampLevel = PathGainLossParams.PreAmpGainHigh;
                            else
                                preampLevel = PathGainLossParams.PreAmpGainLow;



                            // Highest peak the input can take without overload. The gain is
                            // subtracted, so attenuation (negative gain) raises it and preamp
                            // lowers it. Example: MixerLevelBasic -13, RFIOLoss 1, no mechanical
                            // attenuation, gain -8 gives -13 + 1 + 0 + 8 = -4.
                            this.m_EffMixerLevel[AcqIndex] = MixerLevelBasic + basicEffectiveMixerLevel + maxMechAttenuation - m_GainArray[AcqIndex];
                            this.m_DANLAcqArray[AcqIndex] = GetDANL(rfPort, m_FreqArray[AcqIndex], m_GainArray[AcqIndex]);
                            // In-band noise floor at the input: DANL for this gain plus the noise
                            // bandwidth in dB plus the mechanical attenuation in front of the
                            // mixer.
                            this.m_InBandDANLArray[AcqIndex] = this.m_DANLAcqArray[AcqIndex] + m_BW2dB[AcqIndex] + maxMechAttenuation;
                            this.m_InBandDANLArrayPlusMargin[AcqIndex] = this.m_InBandDANLArray[AcqIndex] + snrMargins;

                            // How many dB the peak sits above the effective mixer level. Positive
                            // means overload; its negative is the headroom that a preamp would use
                            // up.
                            double PmMd = PmId - this.m_EffMixerLevel[AcqIndex];
                            // In high accuracy the noise test comes first: an acquisition that is
                            // both overloaded and below the noise floor gets the preamp. Under the
                            // normal rule the same acquisition gets attenuation instead.
                            if (rule == ListSequencerAutoRfLevelRules.HighAccuracy)
                            {
                                // The preamp is driven when the weakest power is already under the
                                // noise floor plus margin, or when the headroom is at least the
                                // preamp gain so adding it cannot overload.
                                if (PmIn < this.m_InBandDANLArrayPlusMargin[AcqIndex] || (-PmMd >= preampLevel))
                                {
                                    drivenPreamp = preampLevel;
                                }
                                else //there is room for attenuation in the preamp and/or mixer
                                {
                                    if (PmMd > 0)
                                    {
                                        // At or above the electronic-attenuator band boundary no
                                        // electronic attenuation is used, and any remaining
                                        // overload is left for the mechanical attenuator.
                                        if (m_FreqArray[AcqIndex] >= PathGainLossParams.EAttenFreqBandBoundary)
                                        {
                                            drivenAtten = 0.0;
                                        }
                                        else
                                        {
                                            if (PmMd > 24.0)
                                            {
                                                // Electronic attenuation is capped at 24 dB; any
                                                // overload beyond that is left for mechanical
                                                // attenuation.
                                                drivenAtten = 24.0;
                                            }
                                            else
                                            {
                                                // Rounded up to whole dB so the attenuation covers
                                                // the overload. Example: PmMd 7.3 gives 8 dB.
                                                drivenAtten = Math.Ceiling(PmMd);
                                            }
                                        }
                                    }
                                }
                            }
                            else       //NormalRange rule for auto mode.
                            {
                                // The normal rule removes overload first and considers the preamp
                                // only when there is no overload.
                                if (PmMd > 0)
                                {
                                    if (m_FreqArray[AcqIndex] >= PathGainLossParams.EAttenFreqBandBoundary)
                                    {
                                        drivenAtten = 0.0;
                                    }
                                    else
                                    {
                                        if (PmMd > 24.0)
                                        {
                                            drivenAtten = 24.0;
                                        }
                                        else
                                        {
                                            drivenAtten = Math.Ceiling(PmMd);
                                        }
                                    }
                                }
                                else
                                {
                                    if (PmIn < this.m_InBandDANLArrayPlusMargin[AcqIndex] || -PmMd >= preampLevel)
                                        drivenPreamp = preampLevel;
                                }
                            }
                            // Attenuation and preamp branches exclude each other, so at most one
                            // term is non-zero. Example: 8 dB of attenuation gives a gain of -8,
                            // and preamp alone gives +preampLevel.
                            this.m_GainArray[AcqIndex] = -(drivenAtten) + drivenPreamp;

                            // At zero gain the values computed above already hold; otherwise the
                            // mixer level and noise floor are recomputed for the chosen gain.
                            if (0 != this.m_GainArray[AcqIndex])
                            {
                                this.m_EffMixerLevel[AcqIndex] = MixerLevelBasic + basicEffectiveMixerLevel + maxMechAttenuation - m_GainArray[AcqIndex];
                                this.m_DANLAcqArray[AcqIndex] = GetDANL(rfPort, m_FreqArray[AcqIndex], m_GainArray[AcqIndex]);
                                this.m_InBandDANLArray[AcqIndex] = this.m_DANLAcqArray[AcqIndex] + m_BW2dB[AcqIndex] + maxMechAttenuation;
                                this.m_InBandDANLArrayPlusMargin[AcqIndex] = this.m_InBandDANLArray[AcqIndex] + snrMargins;
                            }



                            // Overload left after electronic gain is chosen. Head margin keeps the
                            // signed value (positive means room to spare), while the extra
                            // requirement is clamped to zero below.
                            m_ExtraMechRequired[AcqIndex] = PmId - this.m_EffMixerLevel[AcqIndex];
                            m_HeadMargin[AcqIndex] = -m_ExtraMechRequired[AcqIndex];

                            if (m_ExtraMechRequired[AcqIndex] < 0)
                            {
                                m_ExtraMechRequired[AcqIndex] = 0.0;
                            }
                            else if (m_ExtraMechRequired[AcqIndex] > maxMixerAbsRFInLevel)
                            {
                                maxMixerAbsRFInLevel = m_ExtraMechRequired[AcqIndex];
                            }
                            // How far the weakest power clears the noise floor plus SNR margin,
                            // clamped at zero.
                            m_DANLMargin[AcqIndex] = PmIn - this.m_InBandDANLArrayPlusMargin[AcqIndex];

                            if (m_DANLMargin[AcqIndex] < 0)
                            {
                                m_DANLMargin[AcqIndex] = 0.0;
                            }
                            if (PmId > m_EffMixerLevel[AcqIndex])
                                FirstError[AcqIndex] = 1;
                            if (PmIn < this.m_InBandDANLArrayPlusMargin[AcqIndex])
                                SecondError[AcqIndex] = 1;
                            // Both errors at once means no gain choice can help this acquisition.
                            // The loop stops, later acquisitions are not evaluated in this pass,
                            // and AcqError 0 skips the refinement.
                            if (FirstError[AcqIndex] != 0 && SecondError[AcqIndex] != 0)
                            {
                                ErrorInAcquisition = 1;
                                AcqError = 0;
                                break;
                            }
                            else if (FirstError[AcqIndex] != 0 || SecondError[AcqIndex] != 0)
                            {
                                ErrorInAcquisition = 1;
                                AcqError = 1;
                            }
                            else
                            {
                                AcqError = 1;
                            }
                        }

                        // Refinement runs only in high accuracy and only when the first pass
                        // finished without the double-error break.
                        if (AcqError > 0 && rule == ListSequencerAutoRfLevelRules.HighAccuracy)
                        {
                            // With no errors, AcqError now becomes 1 again only if a preamp switch
                            // below leaves an overload that mechanical attenuation is allowed to
                            // absorb.
                            if (ErrorInAcquisition == 0)
                                AcqError = 0;
                            // Snapshot of one acquisition's state, taken before trying the preamp
                            // so the trial can be undone.
                            double bestMixerLevel = 0;
                            double bestGain = 0;
                            double bestExtraMechRequired = 0;
                            double bestBanDANL = 0;
                            double bestBanDANLplusMargin = 0;

                            double bestDANLmargin = 0;
                            double bestHeadMargin = 0;

                            // Sentinels reset so the minimum head margin is collected again over
                            // this pass.
                            sweepMargin = 999;
                            AcqMargin = 999;
                            for (AcqIndex = 0; AcqIndex < numAcqs; AcqIndex++)
                            {
                                // Only acquisitions that are not overloaded and still at zero gain
                                // are tried with the preamp.
                                if (FirstError[AcqIndex] == 0 && this.m_GainArray[AcqIndex] == 0)
                                {
                                    if (this.m_FreqArray[AcqIndex] >= PathGainLossParams.PreAmpFreqBandBoundary)
                                        preampLevel = PathGainLossParams.PreAmpGainHigh;
                                    else
                                        preampLevel = PathGainLossParams.PreAmpGainLow;
                                    double LowGainDANL = GetDANL(rfPort, this.m_FreqArray[AcqIndex], 20.0);
                                    double HighGainDANL = GetDANL(rfPort, this.m_FreqArray[AcqIndex], 0);
                                    // DANL difference between gain 0 and gain 20, used as the
                                    // switching hysteresis in the test below.
                                    double downSwitchHysteresis = HighGainDANL - LowGainDANL;
                                    // The second argument is the larger of the sequence's current
                                    // overload maximum and the overload this acquisition would
                                    // have with the preamp on (peak plus preampLevel minus
                                    // effective mixer level, as the trial below computes).
                                    sweepMargin = getMinDANLMarginExcludingCurrent(AcqIndex, Math.Max(maxMixerAbsRFInLevel, this.m_PeakPwrAtInputPortArray[AcqIndex] + preampLevel - this.m_EffMixerLevel[AcqIndex]), numAcqs);

                                    // Headroom rounded down to an even number of dB. Example:
                                    // headroom 7.3 gives floor(3.65) * 2 = 6.
                                    double potentialHeadMargin = Math.Floor((this.m_EffMixerLevel[AcqIndex] - this.m_PeakPwrAtInputPortArray[AcqIndex]) / 2) * 2;
                                    // Current overload maximum rounded up to an even number of dB,
                                    // as the mechanical step-up below does. Example: 5.1 gives
                                    // ceil(2.55) * 2 = 6.
                                    double potentialMechAtten = Math.Ceiling(maxMixerAbsRFInLevel / 2) * 2;
                                    // Overload the preamp would cause, rounded up to even dB.
                                    // Example: preamp 20 with headroom 7.3 gives ceil(6.35) * 2 =
                                    // 14.
                                    double potentialBestSweepMargin = Math.Ceiling((preampLevel - (this.m_EffMixerLevel[AcqIndex] - this.m_PeakPwrAtInputPortArray[AcqIndex])) / 2) * 2;

                                    // The preamp is tried when headroom plus sweep margin covers
                                    // the preamp gain and the overload it causes stays under
                                    // hysteresis plus mechanical attenuation. It is always tried
                                    // when the acquisition is below the noise floor.
                                    if (((potentialHeadMargin + sweepMargin >= preampLevel) && (potentialBestSweepMargin < downSwitchHysteresis + potentialMechAtten)) || (SecondError[AcqIndex] == 1))

                                    {
                                        bestGain = m_GainArray[AcqIndex];
                                        bestMixerLevel = m_EffMixerLevel[AcqIndex];
                                        bestExtraMechRequired = m_ExtraMechRequired[AcqIndex];
                                        bestBanDANL = m_InBandDANLArray[AcqIndex];
                                        bestBanDANLplusMargin = m_InBandDANLArrayPlusMargin[AcqIndex];
                                        bestDANLmargin = m_DANLMargin[AcqIndex];
                                        bestHeadMargin = m_HeadMargin[AcqIndex];

                                        // Trial with the preamp: gain rises by preampLevel and the
                                        // effective mixer level drops by the same amount, then
                                        // overload, noise floor and margins are recomputed at the
                                        // new gain.
                                        this.m_GainArray[AcqIndex] = this.m_GainArray[AcqIndex] + preampLevel;
                                        this.m_EffMixerLevel[AcqIndex] = this.m_EffMixerLevel[AcqIndex] - preampLevel;
                                        this.m_ExtraMechRequired[AcqIndex] = this.m_PeakPwrAtInputPortArray[AcqIndex] - this.m_EffMixerLevel[AcqIndex];
                                        this.m_DANLAcqArray[AcqIndex] = GetDANL(rfPort, this.m_FreqArray[AcqIndex], this.m_GainArray[AcqIndex]);
                                        this.m_InBandDANLArray[AcqIndex] = this.m_DANLAcqArray[AcqIndex] + m_BW2dB[AcqIndex] + maxMechAttenuation;
                                        this.m_InBandDANLArrayPlusMargin[AcqIndex] = this.m_InBandDANLArray[AcqIndex] + snrMargins;
                                        this.m_DANLMargin[AcqIndex] = this.m_MinPwrAtInputPortArray[AcqIndex] - this.m_InBandDANLArrayPlusMargin[AcqIndex];
                                        this.m_HeadMargin[AcqIndex] = this.m_EffMixerLevel[AcqIndex] - this.m_PeakPwrAtInputPortArray[AcqIndex];

                                        // No overload with the preamp on, so the switch stands.
                                        if (this.m_ExtraMechRequired[AcqIndex] <= 0.0)
                                        {
                                            this.m_ExtraMechRequired[AcqIndex] = 0.0;
                                        }
                                        else // Either analysis data is overloaded, or Phase noise limited
                                        {
                                            // The overload exceeds the noise margin it could be
                                            // traded against, so the saved state is restored. An
                                            // acquisition that was under the noise floor keeps the
                                            // preamp regardless.
                                            if ((m_DANLMargin[AcqIndex] < this.m_ExtraMechRequired[AcqIndex]) && (SecondError[AcqIndex] == 0))
                                            {//If anaysis data is overloaded, there is no need to iterate because there is no further margin to give to the mech atten.
                                                m_GainArray[AcqIndex] = bestGain;
                                                this.m_EffMixerLevel[AcqIndex] = bestMixerLevel;
                                                this.m_ExtraMechRequired[AcqIndex] = bestExtraMechRequired;
                                                this.m_InBandDANLArray[AcqIndex] = bestBanDANL;
                                                this.m_InBandDANLArrayPlusMargin[AcqIndex] = bestBanDANLplusMargin;
                                                this.m_DANLMargin[AcqIndex] = bestDANLmargin;
                                                this.m_HeadMargin[AcqIndex] = bestHeadMargin;
                                            }
                                            else  // It is phase noise limited, but we are OK to iterate
                                                AcqError = 1;
                                        }
                                    }
                                }
                                // Running maximum and minimum head margin are updated for every
                                // acquisition, tried or not, so both reflect the whole sequence
                                // after this pass.
                                if (this.m_ExtraMechRequired[AcqIndex] > maxMixerAbsRFInLevel)
                                    maxMixerAbsRFInLevel = this.m_ExtraMechRequired[AcqIndex];
                                if (AcqMargin > this.m_HeadMargin[AcqIndex])
                                    AcqMargin = this.m_HeadMargin[AcqIndex];
                            }
                            // Mechanical attenuation is raised only when some overload is left to
                            // absorb and the pass asked for it.
                            if (AcqError == 1 && maxMixerAbsRFInLevel > 0)
                            {
                                // Rounded up to even dB. Example: 5.1 becomes 6.
                                maxMixerAbsRFInLevel = Math.Ceiling(maxMixerAbsRFInLevel / 2) * 2;
                                // The total is capped at 70 dB. Example: 66 dB already set plus a
                                // 6 dB step would be 72, so the step is cut to 4 and the total
                                // becomes 70.
                                if ((maxMechAttenuation + maxMixerAbsRFInLevel) > 70.0)
                                {
                                    maxMixerAbsRFInLevel = 70.0 - maxMechAttenuation;
                                    maxMechAttenuation = 70.0;
                                }
                                else
                                {
                                    maxMechAttenuation = maxMechAttenuation + maxMixerAbsRFInLevel;
                                }
                                // Errors and margin are recounted from scratch for the new
                                // mechanical setting.
                                ErrorInAcquisition = 0;
                                AcqMargin = 999;

                                for (AcqIndex = 0; AcqIndex < numAcqs; AcqIndex++)
                                {
                                    FirstError[AcqIndex] = 0;
                                    SecondError[AcqIndex] = 0;

                                    if (this.m_GainArray[AcqIndex] < 0)
                                    {
                                        // Attenuation moves from electronic to mechanical, limited
                                        // by the electronic attenuation present and by how much of
                                        // the step this acquisition does not need for its own
                                        // overload.
                                        double offset = Math.Min(-this.m_GainArray[AcqIndex], maxMixerAbsRFInLevel - m_ExtraMechRequired[AcqIndex]);

                                        this.m_GainArray[AcqIndex] += offset;
                                        this.m_EffMixerLevel[AcqIndex] += maxMechAttenuation - offset;
                                        this.m_DANLAcqArray[AcqIndex] = GetDANL(rfPort, this.m_FreqArray[AcqIndex], this.m_GainArray[AcqIndex]);
                                        this.m_InBandDANLArray[AcqIndex] = this.m_DANLAcqArray[AcqIndex] + m_BW2dB[AcqIndex] + maxMechAttenuation;
                                        this.m_InBandDANLArrayPlusMargin[AcqIndex] = this.m_InBandDANLArray[AcqIndex] + snrMargins;
                                    }
                                    else
                                    {
                                        // With no electronic attenuation to give back, the whole
                                        // step raises both the noise floor and the effective mixer
                                        // level by the same amount.
                                        this.m_InBandDANLArray[AcqIndex] = this.m_InBandDANLArray[AcqIndex] + maxMixerAbsRFInLevel;
                                        this.m_InBandDANLArrayPlusMargin[AcqIndex] = this.m_InBandDANLArrayPlusMargin[AcqIndex] + maxMixerAbsRFInLevel;
                                        this.m_EffMixerLevel[AcqIndex] = this.m_EffMixerLevel[AcqIndex] + maxMixerAbsRFInLevel;
                                    }

                                    double PmId = m_PeakPwrAtInputPortArray[AcqIndex];
                                    double PmIn = m_MinPwrAtInputPortArray[AcqIndex];
                                    if (PmId > this.m_EffMixerLevel[AcqIndex])
                                    {
                                        FirstError[AcqIndex] = 1;
                                        // Any acquisition still overloaded forces the sequence
                                        // margin to 0, which rules out the high IF gain below.
                                        AcqMargin = 0;
                                    }
                                    else if (AcqMargin > (this.m_EffMixerLevel[AcqIndex] - PmId))
                                        AcqMargin = this.m_EffMixerLevel[AcqIndex] - PmId;
                                    if (PmIn < this.m_InBandDANLArrayPlusMargin[AcqIndex])
                                        SecondError[AcqIndex] = 1;

                                    if (FirstError[AcqIndex] != 0 || SecondError[AcqIndex] != 0)
                                    {
                                        // Counts the acquisitions still failing after the
                                        // mechanical step; any non-zero count clears the result.
                                        ErrorInAcquisition++;
                                    }
                                }
                            }


                        }
                        else
                        {
                            // Without the refinement, the sequence margin is the smallest signed
                            // head margin, which is negative when some acquisition is overloaded.
                            AcqMargin = m_HeadMargin[0];           //Margin is a minimum analysis  margin.

                            for (AcqIndex = 1; AcqIndex < numAcqs; AcqIndex++)
                            {
                                if (AcqMargin > m_HeadMargin[AcqIndex])
                                {
                                    AcqMargin = m_HeadMargin[AcqIndex];
                                }
                            }

                        }
                        // Any recorded error on this path clears the result, whether from the
                        // first pass or from the recount.
                        if (ErrorInAcquisition > 0)
                        {
                            returnValue = false;
                        }
                    }
                    else    // MPA path: either PA or MPAdapter is bypassed
                    {

                        // Same preparation as the internal path, plus two frequency-dependent
                        // adapter loss curves and a reset of the external preamp flag.
                        for (AcqIndex = 0; AcqIndex < numAcqs; ++AcqIndex)
                        {
                            this.m_GainArray[AcqIndex] = 0.0;
                            acq = this.Sequence.Acquisition(AcqIndex);
                            m_MinPwrAtInputPortArray[AcqIndex] = acq.PeakPower;
                            this.m_FreqArray[AcqIndex] = acq.Frequency;
                            m_PeakPwrAtInputPortArray[AcqIndex] = acq.PeakPower - (acq.AmpCorrection);
                            useExternalPreAmp[AcqIndex] = false;

                            if (!acq.HasNoMeasOnMainCh)
                                this.m_BW2dB[AcqIndex] = acq.IFBWNoise;
                            else
                                if (acq.HasBasicPowerMeas)
                                this.m_BW2dB[AcqIndex] = acq.PwrMeasBW;
                            else
                                this.m_BW2dB[AcqIndex] = acq.IFBWRequired;

                            m_BW2dB[AcqIndex] = 10.0 * Math.Log10(m_BW2dB[AcqIndex]);
                            for (int j = 0; j < acq.NumberOfLogicalAnalysisSteps; ++j)
                            {
                                astep = acq.LogicalAnalysisStep(j);
                                if (astep.ExpectedPower < m_MinPwrAtInputPortArray[AcqIndex])
                                    m_MinPwrAtInputPortArray[AcqIndex] = astep.ExpectedPower;
                            }
                            m_MinPwrAtInputPortArray[AcqIndex] -= (acq.AmpCorrection);
                            // Adapter loss with its amplifier off, as a quadratic in frequency:
                            // frequency is scaled by 1e-6, and its square by 1e-12, which is the
                            // same scale squared.
                            this.m_MPAdapterRfLossPaOff[AcqIndex] = 14.63792514 +
                                                                     0.001915579 * m_FreqArray[AcqIndex] * 0.000001 +
                                                                     -0.000000147105 * m_FreqArray[AcqIndex] * m_FreqArray[AcqIndex] * 0.000000000001;
                            // Adapter loss with its amplifier on, using the same quadratic form
                            // with its own coefficients.
                            this.m_MPAdapterRfLossPaOn[AcqIndex] = 3.181982433 +
                                                                         0.002460283 * m_FreqArray[AcqIndex] * 0.000001 +
                                                                         -0.000000227426 * m_FreqArray[AcqIndex] * m_FreqArray[AcqIndex] * 0.000000000001;
                        }


                        for (AcqIndex = 0; AcqIndex < numAcqs; AcqIndex++)
                        {
                            double drivenAtten = 0.0;
                            double drivenPreampGain = 0.0;
                            // Difference between the two adapter loss curves, that is, how much
                            // lower the effective mixer level becomes when the external preamp is
                            // switched on.
                            double GainResidual = this.m_MPAdapterRfLossPaOff[AcqIndex] - this.m_MPAdapterRfLossPaOn[AcqIndex];
                            double PmId = m_PeakPwrAtInputPortArray[AcqIndex];
                            double PmIn = m_MinPwrAtInputPortArray[AcqIndex];
                            // Adapter path base level: adapter loss with the amplifier off plus
                            // RFIOLoss plus a fixed 0.24. Branches that turn the external preamp
                            // on replace the first term with the amplifier-on loss.
                            basicEffectiveMixerLevel = this.m_MPAdapterRfLossPaOff[AcqIndex] + this.RFIOLoss + 0.24;
                            if (this.m_FreqArray[AcqIndex] >= PathGainLossParams.PreAmpFreqBandBoundary)
                                preampLevel = PathGainLossParams.PreAmpGainHigh;
                            else
                                preampLevel = PathGainLossParams.PreAmpGainLow;




                            this.m_EffMixerLevel[AcqIndex] = MixerLevelBasic + basicEffectiveMixerLevel + maxMechAttenuation - m_GainArray[AcqIndex];

                            // Both gains(PA and MAtt) are short
                            this.m_DANLAcqArray[AcqIndex] = GetDANLMPAdapter(m_FreqArray[AcqIndex], m_GainArray[AcqIndex], useExternalPreAmp[AcqIndex]);
                            this.m_InBandDANLArray[AcqIndex] = this.m_DANLAcqArray[AcqIndex] + m_BW2dB[AcqIndex] + maxMechAttenuation;
                            this.m_InBandDANLArrayPlusMargin[AcqIndex] = this.m_InBandDANLArray[AcqIndex] + snrMargins;

                            double PmMd = PmId - this.m_EffMixerLevel[AcqIndex];
                            // High-accuracy adapter rules, tested in order: noise shortfall first,
                            // then headroom for both preamps, then for the external one, then at
                            // least 4 dB, and otherwise attenuation only.
                            if (rule == ListSequencerAutoRfLevelRules.HighAccuracy)
                            {
                                //Analysismargin [is not enough, so drive to high gain
                                if (PmIn < this.m_InBandDANLArrayPlusMargin[AcqIndex])
                                {
                                    // The external preamp is chosen only when the input peak is at
                                    // most 0; a higher peak falls back to the internal preamp.
                                    if (PmId <= 0)
                                    {
                                        useExternalPreAmp[AcqIndex] = true;
                                        basicEffectiveMixerLevel = this.m_MPAdapterRfLossPaOn[AcqIndex] + this.RFIOLoss + 0.24;
                                        this.m_DANLAcqArray[AcqIndex] = GetDANLMPAdapter(m_FreqArray[AcqIndex], m_GainArray[AcqIndex], useExternalPreAmp[AcqIndex]);
                                        this.m_InBandDANLArray[AcqIndex] = this.m_DANLAcqArray[AcqIndex] + m_BW2dB[AcqIndex] + maxMechAttenuation;
                                        this.m_InBandDANLArrayPlusMargin[AcqIndex] = this.m_InBandDANLArray[AcqIndex] + snrMargins;
                                        // The noise test is repeated with the external preamp on,
                                        // and the internal preamp is added only if the floor is
                                        // still not cleared.
                                        if (PmIn < this.m_InBandDANLArrayPlusMargin[AcqIndex])
                                        {
                                            drivenPreampGain = preampLevel;
                                        }
                                    }
                                    else
                                    {
                                        drivenPreampGain = preampLevel;
                                    }
                                }
                                else if (-PmMd >= preampLevel + GainResidual)
                                {
                                    drivenPreampGain = preampLevel;
                                    if (PmId <= 0)
                                    {
                                        useExternalPreAmp[AcqIndex] = true;
                                        basicEffectiveMixerLevel = this.m_MPAdapterRfLossPaOn[AcqIndex] + this.RFIOLoss + 0.24;
                                    }
                                }
                                else if (-PmMd >= GainResidual)
                                {
                                    if (PmId <= 0)
                                    {
                                        useExternalPreAmp[AcqIndex] = true;
                                        basicEffectiveMixerLevel = this.m_MPAdapterRfLossPaOn[AcqIndex] + this.RFIOLoss + 0.24;
                                    }
                                    else
                                    {
                                        if (-PmMd >= preampLevel)
                                        {
                                            drivenPreampGain = preampLevel;
                                        }
                                    }
                                }
                                else if (-PmMd >= 4.0)
                                {
                                    if (PmId <= 0)
                                    {
                                        useExternalPreAmp[AcqIndex] = true;
                                        basicEffectiveMixerLevel = this.m_MPAdapterRfLossPaOn[AcqIndex] + this.RFIOLoss + 0.24;
                                        drivenAtten = Math.Ceiling(GainResidual + PmMd);
                                        if (drivenAtten < 0)
                                        {
                                            drivenAtten = 0;
                                        }
                                    }
                                }
                                else  //All gain control can be done by mech
                                {
                                    if (PmMd > 0)
                                    {
                                        if (this.m_FreqArray[AcqIndex] >= PathGainLossParams.EAttenFreqBandBoundary)
                                        {
                                            drivenAtten = 0.0;
                                        }
                                        else
                                        {
                                            if (PmMd > 24.0)
                                            {
                                                drivenAtten = 24.0;
                                            }
                                            else
                                            {
                                                drivenAtten = Math.Ceiling(PmMd);
                                            }
                                        }
                                    }
                                }
                            }
                            else    // Normal accuracy drives high preamp as necessary
                            {

                                // Normal adapter rules remove overload first, then add preamps as
                                // headroom grows: up to 4 dB, up to the residual, below the
                                // internal preamp gain, below both gains combined, and beyond.
                                if (PmMd > 0)
                                {
                                    if (this.m_FreqArray[AcqIndex] >= PathGainLossParams.EAttenFreqBandBoundary)
                                    {
                                        drivenAtten = 0.0;
                                    }
                                    else
                                    {
                                        if (PmMd > 24.0)
                                        {
                                            drivenAtten = 24.0;
                                        }
                                        else
                                        {
                                            drivenAtten = Math.Ceiling(PmMd);
                                        }
                                    }
                                }
                                else if (-PmMd <= 4)   
                                {
                                    // With at most 4 dB of headroom, the external preamp is used
                                    // only when the weakest power misses the noise floor and the
                                    // peak is at most 0. The attenuation taken back here is not
                                    // clamped at zero.
                                    if (PmIn < this.m_InBandDANLArrayPlusMargin[AcqIndex])  //Push to drive the pre-amp when no room for mechanic Atten.. 
                                    {
                                        if (PmId <= 0)
                                        {
                                            useExternalPreAmp[AcqIndex] = true;
                                            basicEffectiveMixerLevel = this.m_MPAdapterRfLossPaOn[AcqIndex] + this.RFIOLoss + 0.24;
                                            drivenAtten = Math.Ceiling(GainResidual + PmMd);
                                        }
                                    }
                                }
                                else if (-PmMd <= GainResidual)
                                 {
                                    if (PmId <= 0)
                                    {
                                        useExternalPreAmp[AcqIndex] = true;
                                        basicEffectiveMixerLevel = this.m_MPAdapterRfLossPaOn[AcqIndex] + this.RFIOLoss + 0.24;
                                        drivenAtten = Math.Ceiling(GainResidual + PmMd);
                                    }
                                }
                                else if (-PmMd < preampLevel)
                                {
                                    if (PmId <= 0)
                                    {
                                        useExternalPreAmp[AcqIndex] = true;
                                        basicEffectiveMixerLevel = this.m_MPAdapterRfLossPaOn[AcqIndex] + this.RFIOLoss + 0.24;
                                    }
                                }
                                else if (-PmMd < preampLevel + GainResidual)
                                {
                                    if (PmId <= 0)
                                    {
                                        useExternalPreAmp[AcqIndex] = true;
                                        basicEffectiveMixerLevel = this.m_MPAdapterRfLossPaOn[AcqIndex] + this.RFIOLoss + 0.24;
                                    }
                                    else
                                    {
                                        drivenPreampGain = preampLevel;
                                    }
                                }
                                else
                                {
                                    // Headroom covers both, so the internal preamp is always
                                    // driven and the external one is added when the peak allows
                                    // it.
                                    drivenPreampGain = preampLevel;
                                    if (PmId <= 0)
                                    {
                                        useExternalPreAmp[AcqIndex] = true;
                                        basicEffectiveMixerLevel = this.m_MPAdapterRfLossPaOn[AcqIndex] + this.RFIOLoss + 0.24;
                                    }
                                }
                            }


                            // The base level is rounded up to whole dB before it feeds the
                            // recomputation below.
                            basicEffectiveMixerLevel = Math.Ceiling(basicEffectiveMixerLevel);
                            this.m_GainArray[AcqIndex] = -(drivenAtten) + drivenPreampGain;

                            // The external preamp changes the base level and the DANL even at zero
                            // gain, so either change triggers a recomputation.
                            if ((0 != this.m_GainArray[AcqIndex]) || (true == useExternalPreAmp[AcqIndex]))
                            {
                                this.m_EffMixerLevel[AcqIndex] = MixerLevelBasic + basicEffectiveMixerLevel + maxMechAttenuation - m_GainArray[AcqIndex];
                                this.m_DANLAcqArray[AcqIndex] = GetDANLMPAdapter(
                                    m_FreqArray[AcqIndex],
                                    m_GainArray[AcqIndex], useExternalPreAmp[AcqIndex]); //Now the gain is optimal and also with residual gain
                                this.m_InBandDANLArray[AcqIndex] = this.m_DANLAcqArray[AcqIndex] + m_BW2dB[AcqIndex] + maxMechAttenuation;
                                this.m_InBandDANLArrayPlusMargin[AcqIndex] = this.m_InBandDANLArray[AcqIndex] + snrMargins;
                            }
                            // Error bookkeeping, including the break on a double error, is
                            // identical to the internal path.
                            m_ExtraMechRequired[AcqIndex] = PmId - this.m_EffMixerLevel[AcqIndex];
                            m_HeadMargin[AcqIndex] = -m_ExtraMechRequired[AcqIndex];

                            if (m_ExtraMechRequired[AcqIndex] < 0)
                            {
                                m_ExtraMechRequired[AcqIndex] = 0.0;
                            }
                            else if (m_ExtraMechRequired[AcqIndex] > maxMixerAbsRFInLevel)
                            {
                                maxMixerAbsRFInLevel = m_ExtraMechRequired[AcqIndex];
                            }
                            m_DANLMargin[AcqIndex] = PmIn - this.m_InBandDANLArrayPlusMargin[AcqIndex];

                            if (m_DANLMargin[AcqIndex] < 0)
                            {
                                m_DANLMargin[AcqIndex] = 0.0;
                            }
                            if (PmId > m_EffMixerLevel[AcqIndex])
                                FirstError[AcqIndex] = 1;
                            if (PmIn < this.m_InBandDANLArrayPlusMargin[AcqIndex])
                                SecondError[AcqIndex] = 1;
                            if (FirstError[AcqIndex] != 0 && SecondError[AcqIndex] != 0)
                            {
                                ErrorInAcquisition = 1;
                                AcqError = 0;
                                break;
                            }
                            else if (FirstError[AcqIndex] != 0 || SecondError[AcqIndex] != 0)
                            {
                                ErrorInAcquisition = 1;
                                AcqError = 1;
                            }
                            else
                            {
                                AcqError = 1;
                            }

                        }

                        // Same high-accuracy refinement as the internal path, with the adapter
                        // DANL and this acquisition's external preamp state used for every noise
                        // figure.
                        if (AcqError > 0 && rule == ListSequencerAutoRfLevelRules.HighAccuracy)
                        {
                            if (ErrorInAcquisition == 0)
                                AcqError = 0;
                            double bestMixerLevel = 0;
                            double bestGain = 0;
                            double bestExtraMechRequired = 0;
                            double bestBanDANL = 0;
                            double bestBanDANLplusMargin = 0;

                            double bestDANLmargin = 0;
                            double bestHeadMargin = 0;

                            sweepMargin = 999;
                            AcqMargin = 999;
                            for (AcqIndex = 0; AcqIndex < numAcqs; AcqIndex++)
                            {
                                if (FirstError[AcqIndex] == 0 && this.m_GainArray[AcqIndex] == 0)
                                {
                                    if (this.m_FreqArray[AcqIndex] >= PathGainLossParams.PreAmpFreqBandBoundary)
                                        preampLevel = PathGainLossParams.PreAmpGainHigh;
                                    else
                                        preampLevel = PathGainLossParams.PreAmpGainLow;
                                    double LowGainDANL = GetDANLMPAdapter(this.m_FreqArray[AcqIndex], 20.0, useExternalPreAmp[AcqIndex]);
                                    double HighGainDANL = GetDANLMPAdapter(this.m_FreqArray[AcqIndex], 0, useExternalPreAmp[AcqIndex]);
                                    double downSwitchHysteresis = HighGainDANL - LowGainDANL;
                                    sweepMargin = getMinDANLMarginExcludingCurrent(AcqIndex, Math.Max(maxMixerAbsRFInLevel, this.m_PeakPwrAtInputPortArray[AcqIndex] + preampLevel - this.m_EffMixerLevel[AcqIndex]), numAcqs);

                                    double potentialHeadMargin = Math.Floor((this.m_EffMixerLevel[AcqIndex] - this.m_PeakPwrAtInputPortArray[AcqIndex]) / 2) * 2;
                                    double potentialMechAtten = Math.Ceiling(maxMixerAbsRFInLevel / 2) * 2;
                                    double potentialBestSweepMargin = Math.Ceiling((preampLevel - (this.m_EffMixerLevel[AcqIndex] - this.m_PeakPwrAtInputPortArray[AcqIndex])) / 2) * 2;

                                    if (((potentialHeadMargin + sweepMargin >= preampLevel) && (potentialBestSweepMargin < downSwitchHysteresis + potentialMechAtten)) || (SecondError[AcqIndex] == 1))

                                    {
                                        bestGain = m_GainArray[AcqIndex];
                                        bestMixerLevel = m_EffMixerLevel[AcqIndex];
                                        bestExtraMechRequired = m_ExtraMechRequired[AcqIndex];
                                        bestBanDANL = m_InBandDANLArray[AcqIndex];
                                        bestBanDANLplusMargin = m_InBandDANLArrayPlusMargin[AcqIndex];
                                        bestDANLmargin = m_DANLMargin[AcqIndex];
                                        bestHeadMargin = m_HeadMargin[AcqIndex];

                                        this.m_GainArray[AcqIndex] = this.m_GainArray[AcqIndex] + preampLevel;
                                        this.m_EffMixerLevel[AcqIndex] = this.m_EffMixerLevel[AcqIndex] - preampLevel;
                                        this.m_ExtraMechRequired[AcqIndex] = this.m_PeakPwrAtInputPortArray[AcqIndex] - this.m_EffMixerLevel[AcqIndex];
                                        this.m_DANLAcqArray[AcqIndex] = GetDANLMPAdapter(this.m_FreqArray[AcqIndex], this.m_GainArray[AcqIndex], useExternalPreAmp[AcqIndex]);
                                        this.m_InBandDANLArray[AcqIndex] = this.m_DANLAcqArray[AcqIndex] + m_BW2dB[AcqIndex] + maxMechAttenuation;
                                        this.m_InBandDANLArrayPlusMargin[AcqIndex] = this.m_InBandDANLArray[AcqIndex] + snrMargins;
                                        this.m_DANLMargin[AcqIndex] = this.m_MinPwrAtInputPortArray[AcqIndex] - this.m_InBandDANLArrayPlusMargin[AcqIndex];
                                        this.m_HeadMargin[AcqIndex] = this.m_EffMixerLevel[AcqIndex] - this.m_PeakPwrAtInputPortArray[AcqIndex];

                                        if (this.m_ExtraMechRequired[AcqIndex] <= 0.0)
                                        {
                                            this.m_ExtraMechRequired[AcqIndex] = 0.0;
                                        }
                                        else // Either analysis data is overloaded, or Phase noise limited
                                        {
                                            if ((m_DANLMargin[AcqIndex] < this.m_ExtraMechRequired[AcqIndex]) && (SecondError[AcqIndex] == 0))
                                            {//If anaysis data is overloaded, there is no need to iterate because there is no further margin to give to the mech atten.
                                                m_GainArray[AcqIndex] = bestGain;
                                                this.m_EffMixerLevel[AcqIndex] = bestMixerLevel;
                                                this.m_ExtraMechRequired[AcqIndex] = bestExtraMechRequired;
                                                this.m_InBandDANLArray[AcqIndex] = bestBanDANL;
                                                this.m_InBandDANLArrayPlusMargin[AcqIndex] = bestBanDANLplusMargin;
                                                this.m_DANLMargin[AcqIndex] = bestDANLmargin;
                                                this.m_HeadMargin[AcqIndex] = bestHeadMargin;
                                            }
                                            else  // It is phase noise limited, but we are OK to iterate
                                                AcqError = 1;
                                        }
                                    }
                                }
                                if (this.m_ExtraMechRequired[AcqIndex] > maxMixerAbsRFInLevel)
                                    maxMixerAbsRFInLevel = this.m_ExtraMechRequired[AcqIndex];
                                if (AcqMargin > this.m_HeadMargin[AcqIndex])
                                    AcqMargin = this.m_HeadMargin[AcqIndex];
                            }

                            // Same mechanical step-up and 70 dB cap as the internal path.
                            if (AcqError == 1 && maxMixerAbsRFInLevel > 0)
                            {
                                maxMixerAbsRFInLevel = Math.Ceiling(maxMixerAbsRFInLevel / 2) * 2;

                                if ((maxMechAttenuation + maxMixerAbsRFInLevel) > 70.0)
                                {
                                    maxMixerAbsRFInLevel = 70.0 - maxMechAttenuation;
                                    maxMechAttenuation = 70.0;
                                }
                                else
                                {
                                    maxMechAttenuation = maxMechAttenuation + maxMixerAbsRFInLevel;
                                }

                                ErrorInAcquisition = 0;

                                AcqMargin = 999;

                                for (AcqIndex = 0; AcqIndex < numAcqs; AcqIndex++)
                                {
                                    FirstError[AcqIndex] = 0;
                                    SecondError[AcqIndex] = 0;

                                    if (this.m_GainArray[AcqIndex] < 0)
                                    {
                                        double offset = Math.Min(-this.m_GainArray[AcqIndex], maxMixerAbsRFInLevel - m_ExtraMechRequired[AcqIndex]);

                                        this.m_GainArray[AcqIndex] += offset;
                                        this.m_EffMixerLevel[AcqIndex] += maxMechAttenuation - offset;
                                        this.m_DANLAcqArray[AcqIndex] = GetDANLMPAdapter(this.m_FreqArray[AcqIndex], this.m_GainArray[AcqIndex], useExternalPreAmp[AcqIndex]);
                                        this.m_InBandDANLArray[AcqIndex] = this.m_DANLAcqArray[AcqIndex] + m_BW2dB[AcqIndex] + maxMechAttenuation;
                                        this.m_InBandDANLArrayPlusMargin[AcqIndex] = this.m_InBandDANLArray[AcqIndex] + snrMargins;
                                    }
                                    else
                                    {
                                        this.m_InBandDANLArray[AcqIndex] = this.m_InBandDANLArray[AcqIndex] + maxMixerAbsRFInLevel;
                                        this.m_InBandDANLArrayPlusMargin[AcqIndex] = this.m_InBandDANLArrayPlusMargin[AcqIndex] + maxMixerAbsRFInLevel;
                                        this.m_EffMixerLevel[AcqIndex] = this.m_EffMixerLevel[AcqIndex] + maxMixerAbsRFInLevel;
                                    }

                                    double PmId = m_PeakPwrAtInputPortArray[AcqIndex];
                                    double PmIn = m_MinPwrAtInputPortArray[AcqIndex];
                                    if (PmId > this.m_EffMixerLevel[AcqIndex])
                                    {
                                        FirstError[AcqIndex] = 1;
                                        AcqMargin = 0;
                                    }
                                    else if (AcqMargin > (this.m_EffMixerLevel[AcqIndex] - PmId))
                                        AcqMargin = this.m_EffMixerLevel[AcqIndex] - PmId;
                                    if (PmIn < this.m_InBandDANLArrayPlusMargin[AcqIndex])
                                        SecondError[AcqIndex] = 1;

                                    if (FirstError[AcqIndex] != 0 || SecondError[AcqIndex] != 0)
                                    {
                                        ErrorInAcquisition++;
                                    }
                                }
                            }
                        }
                        else
                        {
                            AcqMargin = m_HeadMargin[0];           //Margin is a minimum analysis  margin.

                            for (AcqIndex = 1; AcqIndex < numAcqs; AcqIndex++)
                            {
                                if (AcqMargin > m_HeadMargin[AcqIndex])

                                    AcqMargin = m_HeadMargin[AcqIndex];
                            }

                        }
                        if (ErrorInAcquisition > 0)
                            returnValue = false;
                    }

                    // One mechanical attenuation is applied to the whole sequence.
                    MechAttenuation = maxMechAttenuation;

                    // The high IF gain is used only when the smallest head margin is at least that
                    // gain. Example: a margin of 6 against a maximum IF gain of 10 selects AutoLow
                    // with 0 dB.
                    if (AcqMargin >= m_MaxIFGain)
                    {
                        IFGain = m_MaxIFGain;
                        ListSeqIFGain = ListSequencerIFGain.AutoHigh;
                    }
                    else
                    {
                        IFGain = 0.0;
                        ListSeqIFGain = ListSequencerIFGain.AutoLow;
                    }
                    for (AcqIndex = 0; AcqIndex < numAcqs; AcqIndex++)
                    {
                        acq = this.Sequence.Acquisition(AcqIndex);
                        acq.InputGain = this.m_GainArray[AcqIndex];
                        this.ListSequenceAcquisitionInfo[AcqIndex].ExternalRxPreampOn = useExternalPreAmp[AcqIndex];
                        acq.MPAdapterPreamp = useExternalPreAmp[AcqIndex];
                        // Noise floor recorded per acquisition: DANL at its final gain plus the
                        // shared mechanical attenuation.
                        acq.AcqNoiseFloor = m_DANLAcqArray[AcqIndex] + maxMechAttenuation;
                        // The gain value selects the hardware: negative means electronic
                        // attenuation of that size; zero means attenuator bypassed and preamp off;
                        // a value equal to the low or high preamp gain means preamp On or Full. A
                        // gain matching none of these leaves that info entry as it was.
                        if (m_GainArray[AcqIndex] < 0)
                        {
                            this.ListSequenceAcquisitionInfo[AcqIndex].ElecAttenuation = -m_GainArray[AcqIndex];
                            this.ListSequenceAcquisitionInfo[AcqIndex].PreAmpMode = PreAmpMode.Off;
                            this.ListSequenceAcquisitionInfo[AcqIndex].ElecAttBypass = false;
                        }
                        else if (m_GainArray[AcqIndex] == 0.0)
                        {
                            this.ListSequenceAcquisitionInfo[AcqIndex].ElecAttenuation = 0.0;
                            this.ListSequenceAcquisitionInfo[AcqIndex].PreAmpMode = PreAmpMode.Off;
                            this.ListSequenceAcquisitionInfo[AcqIndex].ElecAttBypass = true;
                        }
                        else if (m_GainArray[AcqIndex] == PathGainLossParams.PreAmpGainLow)
                        {
                            this.ListSequenceAcquisitionInfo[AcqIndex].ElecAttenuation = 0.0;
                            this.ListSequenceAcquisitionInfo[AcqIndex].PreAmpMode = PreAmpMode.On;
                            this.ListSequenceAcquisitionInfo[AcqIndex].ElecAttBypass = true;
                        }
                        else if (m_GainArray[AcqIndex] == PathGainLossParams.PreAmpGainHigh)
                        {
                            this.ListSequenceAcquisitionInfo[AcqIndex].ElecAttenuation = 0.0;
                            this.ListSequenceAcquisitionInfo[AcqIndex].PreAmpMode = PreAmpMode.Full;
                            this.ListSequenceAcquisitionInfo[AcqIndex].ElecAttBypass = true;
                        }
                    }

                    // Hands the overload maximum and the per-acquisition extra mechanical
                    // requirements on after all gains are written.
                    OptimizeEAttByMAtt(maxMixerAbsRFInLevel, m_ExtraMechRequired);

                }
                else
                {
                    // Manual mode: nothing is searched, and noise floors are computed for the
                    // gains and external preamp state already on the acquisitions.
                    if (UseMPAdapter)
                    {
                        for (int AcqIndex = 0; AcqIndex < numAcqs; AcqIndex++)
                        {
                            acq = Sequence.Acquisition(AcqIndex);
                            ListSequenceAcquisitionInfo[AcqIndex].ExternalRxPreampOn = acq.MPAdapterPreamp;
                            double DANL = GetDANLMPAdapter(acq.Frequency, acq.InputGain, acq.MPAdapterPreamp);
                            // Floor uses the unmodified ListSequencerMechAtten, since the
                            // high-accuracy reset to zero happens only in the auto branch.
                            acq.AcqNoiseFloor = DANL + maxMechAttenuation;
                        }
                    }
                    else
                    {
                        for (int AcqIndex = 0; AcqIndex < numAcqs; AcqIndex++)
                        {
                            acq = Sequence.Acquisition(AcqIndex);
                            double DANL = GetDANL(rfPort, acq.Frequency, acq.InputGain);
                            acq.AcqNoiseFloor = DANL + maxMechAttenuation;
                        }
                    }
                }
            }

            Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [MAC    ] VerifyAutoRFLevelling() Complete", "LSEQ Time Stamp");

            // Still true here for the manual branch; every other path may have cleared it as
            // described above.
            return returnValue;
        }






    }
}
