/*
 * Checks a list sequence against hardware limits and prepares it for acquisition.
 * CheckPreviewSettingResults takes the result of a preview-settings pass. If that result carries
 * any result information, it posts conflict messages from the text and fails. Otherwise it copies
 * readback bandwidths and sample intervals into each acquisition descriptor and tests trigger
 * delay, power-accumulation count, capture sample count and IF bandwidth. The sample-count test
 * uses m_MaxPwrAccSamples, which SetIfType sets as a side effect of picking an IF section, and
 * CheckTriggerLevel subtracts the AmpCorrection values that GetAllAcqAmplitudeCorrection writes
 * into each descriptor.
 */
using Agilent.SA.MAC.Sequencer;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Agilent.SAPhysics.ListSequence;
using System;
using System.Diagnostics;

namespace Agilent.SA.MAC
{
    public partial class ListSequencerMac : MacLseqMeasBase
    {
        #region Public Methods

        /// <summary>
        /// This function analyzes the PreviewSetting result, checks the constraints and updates the sequence description
        /// </summary>
        /// <param name="previewSettingResults"></param>
        /// <returns>true if the check has no error, otherwise the false</returns>
        public bool CheckPreviewSettingResults(CompleteEventArgs previewSettingResults)
        {
            Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [MAC    ] CheckPreviewSettingResults() Start", "LSEQ Time Stamp");

            int index = 0, j = 0;
            bool OK = true;
            // Any result information at all means the preview rejected the settings, so this
            // branch always returns false whatever the text says; the descriptors are not updated
            // from readback here.
            if (previewSettingResults.ResultInformation.Length > 0)
            {
                int i = previewSettingResults.ResultInformation.Length;
                for (index = 0; index < i; index++)
                {
                    string s = previewSettingResults.ResultInformation[index].OptionalText;

                    // Each entry is classified by substring match on its text, and the first
                    // matching branch wins.
                    if (s.Contains("Channel Filter settings invalid"))
                    {
                    }
                    else if (s.Contains("capture memory"))
                    {
                        // The text is split on spaces, periods, '#' and ':', and token 10 is read
                        // as the number to report; if that token is not an integer, 0 is passed to
                        // the message instead.
                        string[] subStrs1 = s.Split(new char[] { ' ', '.', '#', ':' });
                        int stepward1 = 10;
                        if (!int.TryParse(subStrs1[10], out stepward1))
                        {
                            stepward1 = 0; // We failed to parse the max acq length. Can't display this information to the user.
                        }

                        PostLseqSettingsConflictMessage("Sequence too long", stepward1, 0);
                    }
                    else if (s.Contains("frequency hopping exceeds limit"))
                    {
                        PostLseqSettingsConflictMessage("Number of acquisitions exceeds hardware limitation", 0, 0);
                    }
                    else
                    {
                        // Text that matches no known case only raises a debug assertion; no
                        // conflict message is posted for it.
                        AssertUtil.DebugAssert("ListSequencer", false, s, string.Empty);
                    }
                }
                OK = false;
            }
            else
            {
                // Update all the AcqDescriptors with readback values
                bool cond2 = false, cond3 = false, cond4 = false, cond5 = false;

                for (index = 0; index < NumAcquisitions; index++)
                {
                    AcquisitionDescriptor acqDescriptor = Sequence.Acquisition(index);

                    // Readback values from the preview are written into the sequence descriptors,
                    // so later code sees what the hardware will actually use rather than what was
                    // requested.
                    acqDescriptor.ActualIFBw = previewSettingResults.Acquisitions[index].ActualIFBW;

                    acqDescriptor.ActualSampleInterval = previewSettingResults.Acquisitions[index].SampleInterval;

                    if (acqDescriptor.HasBasicPowerMeas)
                    {
                        // Only the first power accumulation's bandwidth and sample interval are
                        // stored on the descriptor.
                        acqDescriptor.ActualPwrAccIFBw = previewSettingResults.Acquisitions[index].ActualPwrAccIFBW[0];

                        acqDescriptor.ActualPwrAccSampleInterval = previewSettingResults.Acquisitions[index].ActualPwrAccSampleInterval[0];
                    }

                    // check the trigger delay for power sweep
                    if (!cond2 && acqDescriptor.HasBasicPowerMeas)
                    {
                        AnalysisStepDescriptor tempStepDescrip;
                        double tdCond = previewSettingResults.Acquisitions[index].MinNegTriggerDelayForPwrAccumulation;
                        for (int i = 0; i < acqDescriptor.NumberOfPowerAccumulations; i++)
                        {
                            tempStepDescrip = acqDescriptor.PhysicalPowerAccMeas(i).AnalysisStep as AnalysisStepDescriptor;
                            // Each power accumulation's offset is added to the trigger delay. For
                            // example, with tdCond -2e-6, TriggerDelay -4e-6 and offset 1e-6, the
                            // test -2e-6 > -3e-6 holds, and the message asks for more than (-2e-6
                            // - 1e-6) * 1e6 = -3 us.
                            if (tdCond > (acqDescriptor.TriggerDelay + tempStepDescrip.MeasurementOffset))
                            {
                                cond2 = true;
                                PostLseqSettingsConflictMessage("Trigger Delay should be greater than " + ((tdCond - tempStepDescrip.MeasurementOffset) * 1000000.0).ToString() + " us", index + 1, 0);
                                // Only the first failing accumulation is reported for this
                                // acquisition.
                                break;
                            }
                        }
                    }

                    #region Check constraint: num of powerAccumulation

                    // check the num of power sweep
                    if (acqDescriptor.NumberOfPowerAccumulations > 512)
                    {
                        cond5 = true;
                        PostLseqSettingsConflictMessage("The number of Basic Transmit Power measurement exceeds the limitation", index + 1, 0);
                    }

                    #endregion Check constraint: num of powerAccumulation

                    #region Check constraint: Trigger delay

                    if (!cond2)
                    {
                        // This uses the plain minimum negative trigger delay, with no measurement
                        // offset, and the message converts seconds to microseconds.
                        double tdCond = previewSettingResults.Acquisitions[index].MinNegTriggerDelay;
                        if (tdCond > acqDescriptor.TriggerDelay)
                        {
                            cond2 = true;
                            PostLseqSettingsConflictMessage("Trigger Delay should be greater than " + ((tdCond) * 1000000.0).ToString() + " us", index + 1, 0);
                        }
                    }

                    #endregion Check constraint: Trigger delay

                    #region Check constraint: can't use more than half of the DSP DRAM when power accumulation is on  + 14.2.6.1 Maximum Number of PwrAcc Samples

                    //Check the capture time
                    for (j = 0; j < acqDescriptor.NumberOfPowerAccumulations; j++)
                    {
                        int k = (acqDescriptor.PhysicalPowerAccMeas(j).AnalysisStep as AnalysisStepDescriptor).AnalysisStepNumber;
                        if (!cond3)
                        {
                            // The sample count is capture time divided by sample interval,
                            // truncated to int. For example, 0.01 s at 1e-6 s gives 10000; with
                            // m_MaxPwrAccSamples at 8192 that fails, and the message limit is 1e-6
                            // * 8192 * 1000 = 8.192 ms.
                            double tempCAP = previewSettingResults.Acquisitions[index].ActualPwrAccTime[j];
                            double tempSI = previewSettingResults.Acquisitions[index].ActualPwrAccSampleInterval[j];
                            if (m_MaxPwrAccSamples < (int)(tempCAP / tempSI))
                            {
                                cond3 = true;
                                // k is the analysis step number of the failing accumulation,
                                // passed so the message points at that step.
                                PostLseqSettingsConflictMessage("Analysis Interval should be less than " + (tempSI * m_MaxPwrAccSamples * 1000).ToString() + " ms", index + 1, k);
                            }
                        }
                        if (cond3)
                        {
                            break;
                        }
                    }

                    #endregion Check constraint: can't use more than half of the DSP DRAM when power accumulation is on  + 14.2.6.1 Maximum Number of PwrAcc Samples

                    #region Check constraint: IFBW Required

                    // check the ifbw hardware limitation
                    if (!cond4 && acqDescriptor.IFBWRequired * 0.9996667777407531 > Math.Min(SampleRateConstants.GetMaxIFBW(acqDescriptor.Frequency),
                                                                                                                                                                                      acqDescriptor.ActualIFBw))
                    {
                        cond4 = true;
                        PostLseqSettingsConflictMessage("Required IF bandwidth exceeds hardware limitation", index + 1, 0);
                    }

                    #endregion Check constraint: IFBW Required

                    // The loop stops early only once all four kinds of conflict have been found,
                    // since nothing more could be reported.
                    if (cond3 & cond2 & cond4 & cond5)
                    {
                        break;
                    }
                }

                Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [MAC    ] CheckPreviewSettingResults() Complete", "LSEQ Time Stamp");

                // The check passes only when none of the four conflicts was found.
                OK = !(cond3 | cond2 | cond4 | cond5);
            }

            return OK;
        }

        /// <summary>
        /// This method reports a trigger level that would not lead to a valid measurement.
        /// </summary>
        private void CheckTriggerLevel()
        {
            int index;
            // In auto RF range mode the descriptor's noise floor is used as is; otherwise the
            // floor is raised by 10*log10 of the acquisition's IF bandwidth. For example, an IFBW
            // of 1e6 Hz adds 60 dB.
            double localNoiseFloor = 0;

            for (index = 0; index < NumAcquisitions; index++)
            {
                AcquisitionDescriptor acqDescriptor = Sequence.Acquisition(index);

                // Only video-triggered acquisitions are checked; other trigger sources are
                // skipped.
                if (acqDescriptor.TriggerSource == ListSequencerTriggerInput.Video)
                {
                    if (AutoRfRangeMode)
                    {
                        localNoiseFloor = acqDescriptor.AcqNoiseFloor;
                    }
                    else
                    {
                        localNoiseFloor = acqDescriptor.AcqNoiseFloor + 10 * Math.Log10(ListSequenceAcquisitionInfo[index].IFBW);
                    }
                    // The trigger level has the amplitude correction removed before comparison. It
                    // must clear the noise floor by at least MinSnrMargin, or a conflict naming
                    // that acquisition (1-based) is posted.
                    if (acqDescriptor.TriggerLevel - acqDescriptor.AmpCorrection < localNoiseFloor + this.MinSnrMargin)
                    {
                        PostLseqSettingsConflictMessage("Trigger Level is too low", index + 1, 0);
                    }
                }
            }
        }

        #region Entry points for measurements

        public void InitResume()
        {
            // Delegates entirely to the acquisition handler.
            m_LseqAcqHandler.InitResume();
        }

        public void DoReadyForAcquisition()
        {
            Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [MAC    ] DoReadyForAcquisition() Start", "LSEQ Time Stamp");

            // The order is sequence OnReady, then handler Setup, then LockDIF, before the counters
            // are reset.
            Sequence.OnReady();

            m_LseqAcqHandler.Setup();

            m_LseqAcqHandler.LockDIF();

            m_CurrentProcessingAcq = 0;

            // Step -1 and completed acquisition -1 mean no step has started and no acquisition has
            // completed; processing begins at acquisition 0.
            m_CurrentProcessingStep = -1;

            m_CompletedAcq = -1;
            if (SeqAnalyzerOpMode == ListSequencerOperationMode.Normal)
            {
                // The overlap buffer is handled only in normal operation mode with overlapped
                // acquisition on. If allocation fails, the buffer is cleared and
                // m_OverlapAcqFinished keeps its earlier value.
                if (OverlapAcqState)
                {
                    if (AllocateBuffer(true))
                    {
                        m_OverlapAcqFinished = false;
                    }
                    else
                    {
                        ClearBuffer();
                    }
                }
            }

            Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [MAC    ] DoReadyForAcquisition() Complete", "LSEQ Time Stamp");
        }

        #endregion Entry points for measurements

        #endregion Public Methods

        #region Private Utility Methods

        /// <summary>
        /// get the amplitude corrections for all acquisitions depending on input path
        /// </summary>
        private void GetAllAcqAmplitudeCorrection()
        {
            int numAcq = Sequence.NumberOfAcquisitions;
            AcquisitionDescriptor acqDesc = null;
            double freq = 0;
            // Without the multiport adapter, every acquisition uses the global RF input port,
            // unless the input mode is Independent, in which case each acquisition's own port is
            // used.
            if (!UseMPAdapter)
            {
                RfInputPort path = m_IoSettings.RFInputPort;
                for (int i = 0; i < numAcq; i++)
                {
                    acqDesc = Sequence.Acquisition(i);
                    freq = acqDesc.Frequency;
                    if (SequencerInputMode == ListSequencerParmMode.Independent)
                    {
                        path = acqDesc.AcqSignalInputPort;
                    }
                    // The correction is looked up by acquisition frequency and port, and stored on
                    // the descriptor, where CheckTriggerLevel later subtracts it from the trigger
                    // level.
                    acqDesc.AmpCorrection = m_AmplitudeCorrections.GetAmplitudeCorrection(freq, path);
                }
            }
            else
            {
                for (int i = 0; i < numAcq; i++)
                {
                    acqDesc = Sequence.Acquisition(i);
                    freq = acqDesc.Frequency;
                    // RF1 is only an initial value; both branches below overwrite it, with the
                    // global adapter port or the acquisition's own port.
                    MultiportAdapterInputPort inputPort = MultiportAdapterInputPort.RF1;
                    if (MPAdapterInputMode == ListSequencerParmMode.Global)
                    {
                        inputPort = MPAdapterGlobalInputPort;
                    }
                    else
                    {
                        inputPort = acqDesc.MPAdapterInputPort;
                    }
                    acqDesc.AmpCorrection = m_MpAdapterAmplitudeCorrections.GetMPAdapterAmplitudeCorrection(freq, inputPort);
                }
            }
        }

        /// <summary>
        /// Selects an appropriate IF Section to process a given bandwidth
        /// </summary>
        private PhysicsEnums.IFTypes SetIfType(double ifBW)
        {
            PhysicsEnums.IFTypes ifType = PhysicsEnums.IFTypes.Auto;
            // When list sequencing is supported, the bandwidth is first clamped to the platform's
            // allowed maximum, so the section choice below never sees a larger value.
            bool ListSeqSupported = PlatformDatabase.SafeGet<bool>("ListSequenceSupported");
            if (ListSeqSupported == true)
            {
                double ListSeqAllowedMaxIFBW = (double)PlatformDatabase["ListSequenceAllowedMaxIFBW"];
                if (ifBW > ListSeqAllowedMaxIFBW)
                {
                    ifBW = ListSeqAllowedMaxIFBW;
                }
            }

            // The sections are tried in a fixed order and the first fitting one wins. A section is
            // skipped when its hardware data is null. DIF10 needs the bandwidth strictly below its
            // maximum, so a bandwidth exactly equal to m_Dif10MaxIFBW falls through to Narrow.
            if ((m_HWDif10Data != null) && (ifBW < m_Dif10MaxIFBW))
            {
                ifType = PhysicsEnums.IFTypes.DIF10;
                // Each choice also sets m_MaxPwrAccSamples from that section's data, which
                // CheckPreviewSettingResults later uses as the power-accumulation sample limit.
                m_MaxPwrAccSamples = (int)m_HWDif10Data["MaxPwrAccSamples"];
            }
            else
            {
                if ((m_HWDif25Data != null) && (ifBW <= m_Dif25MaxIFBW))
                {
                    ifType = PhysicsEnums.IFTypes.Narrow;
                    m_MaxPwrAccSamples = (int)m_HWDif25Data["MaxPwrAccSamples"];
                }
                else
                {
                    if ((m_HWDif40Data != null) && (ifBW <= m_Dif40MaxIFBW))
                    {
                        ifType = PhysicsEnums.IFTypes.Medium;
                        m_MaxPwrAccSamples = (int)m_HWDif40Data["MaxPwrAccSamples"];
                    }
                    else
                    {
                        if ((m_HWWBDifData != null) && (ifBW <= m_WBDifMaxIFBW))
                        {
                            ifType = PhysicsEnums.IFTypes.Wide;
                            m_MaxPwrAccSamples = (int)m_HWWBDifData["MaxPwrAccSamples"];
                        }
                        else
                        {
                            if ((m_HWWBDif_ExtendedData != null) && (ifBW <= m_WBDifExtendedMaxIFBW))
                            {
                                ifType = PhysicsEnums.IFTypes.Wide;
                                m_MaxPwrAccSamples = (int)m_HWWBDif_ExtendedData["MaxPwrAccSamples"];
                            }
                            else
                            {
                                // When no section fits, the type stays Auto and the sample limit
                                // falls back to MAX_POWER_ACCUMULATION_SAMPLES.
                                ifType = PhysicsEnums.IFTypes.Auto;
                                m_MaxPwrAccSamples = MAX_POWER_ACCUMULATION_SAMPLES;
                            }
                        }
                    }
                }
            }
            return ifType;
        }

        /// <summary>
        /// allocate the buffer of the setup stage for ARRAYs
        /// </summary>
        private void AllcoateArrayForSetup()
        {
            // Every setup array is sized for MAX_NUM_OF_ACQUISITIONS rather than the current
            // sequence length, so it can hold any sequence up to that maximum.
            AllocSegment(m_InBandDANLArray, MAX_NUM_OF_ACQUISITIONS);
            AllocSegment(m_InBandDANLArrayPlusMargin, MAX_NUM_OF_ACQUISITIONS);
            AllocSegment(m_FreqArray, MAX_NUM_OF_ACQUISITIONS);
            AllocSegment(m_BW2dB, MAX_NUM_OF_ACQUISITIONS);
            AllocSegment(m_PeakPwrAtInputPortArray, MAX_NUM_OF_ACQUISITIONS);
            AllocSegment(m_MinPwrAtInputPortArray, MAX_NUM_OF_ACQUISITIONS);
            AllocSegment(m_EffMixerLevel, MAX_NUM_OF_ACQUISITIONS);
            AllocSegment(m_ExtraMechRequired, MAX_NUM_OF_ACQUISITIONS);
            AllocSegment(m_DANLMargin, MAX_NUM_OF_ACQUISITIONS);
            AllocSegment(m_HeadMargin, MAX_NUM_OF_ACQUISITIONS);
            AllocSegment(m_DANLAcqArray, MAX_NUM_OF_ACQUISITIONS);
            AllocSegment(m_GainArray, MAX_NUM_OF_ACQUISITIONS);
            AllocSegment(m_MPAdapterRfLossPaOff, MAX_NUM_OF_ACQUISITIONS);
            AllocSegment(m_MPAdapterRfLossPaOn, MAX_NUM_OF_ACQUISITIONS);
        }
        #endregion Private Utility Methods
    }
}
