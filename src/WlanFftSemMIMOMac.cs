/*
 * Measures a multi-channel FFT spectrum emission mask. Each capture yields one master IQ record
 * and one record per remote channel, and each record is turned into a spectrum by the inherited
 * CalculateSpectrum. AverageMimoTrace folds that spectrum into the channel's running average in
 * m_avgMimoSegment. MergeMimoTrace then stitches the average into that channel's slot of
 * m_mergedMimoSpectrum at the offset for the current acquisition. ProcessResult runs once per
 * capture and keeps its progress in m_acqCount, AverageCounter and currAcqStart, so it can retune,
 * call Execute for the next capture and return. A file-based path, ReadIQDataFromFile followed by
 * ProcessReadData, feeds per-channel samples read from a text file through the same averaging and
 * merge steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using Agilent.Common.MemoryManager;
using Agilent.SA.GPSA;
using Agilent.SA.Instrument;
using Agilent.SA.InstInterfaces;
using Agilent.SA.SystemInternal;
using Agilent.SA.Types;
using Agilent.SAPhysics;
using Keysight.Ccl.Api;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// This is FFT SEM MIMO Measurement Class component.
    /// </summary>

    [MacEngine("Wlan FFT SEM MIMO Measurement Class", "Measurement")]
    public class WlanFftSemMIMOMac : WlanFftSemMac
	{
        /// <summary>
        /// ProcessResult checks ActualAcquisitionPoints against this limit and abandons the sweep
        /// with a warning when the capture is larger.
        /// </summary>
        public const int MAX_NUM_OF_SAMPLES = 4000000; // Bebop's maximum supports for captured waveform data sizes in terms of # of IQ paire

        /// <summary>
        /// Number of floats copied from the master record per capture, which is twice
        /// ActualAcquisitionPoints because each point takes two floats.
        /// </summary>
        private int m_acquisitionPoints;
        /// <summary>
        /// Selects the burst path in ProcessResult, which slices one capture into AverageNumber
        /// bursts. The burst geometry is worked out only at the start of a sweep, so this must be
        /// set before the first acquisition.
        /// </summary>
        private bool m_FFTSemMBurstDetect;
        /// <summary>
        /// Sample count of one microsecond. It is trimmed from both ends of every burst.
        /// </summary>
        private int m_points1us;// to 1us data
        private int m_burstWidthPts; // to capture burst witdh points
        /// <summary>
        /// Samples skipped at the start of each burst cycle when TriggerDelay is negative; it is
        /// zero otherwise.
        /// </summary>
        private int m_trigDelayPts;
        private int m_burstCyclePts; // to capture  burst cycle points
        private IRemoteConnectionInfoManager _remoteConnInfoManager;
        /// <summary>
        /// Running average of each channel for the current acquisition. It holds dB values when
        /// averaging is off and linear power while averaging is on; MergeMimoTrace converts the
        /// linear values back to dB.
        /// </summary>
        private ArraySegmentEx<float>[] m_avgMimoSegment;
        /// <summary>
        /// Stitched spectrum of each channel across all acquisitions of a sweep. It is sized to
        /// totalLen at the start of the sweep.
        /// </summary>
        private ArraySegmentEx<float>[] m_mergedMimoSpectrum;
        /// <summary>
        /// MaxChanNum takes the integer value of this enum as the channel count, except under the
        /// 160 MHz radio standards.
        /// </summary>
        protected  WlanMimoType  m_semMimoType;
        private IMessageService _messageService = InstrumentServiceProvider.GetService<IMessageService>();
        /// <summary>
        /// Samples read from a data file, one array per channel. Only ReadIQDataFromFile fills this
        /// field.
        /// </summary>
        private float[][] m_acqPerChan;

        #region Properties

        public bool FFTSemMBurstDetect
        {
            get { return m_FFTSemMBurstDetect; }
            set { m_FFTSemMBurstDetect = value; }
        }

        public WlanMimoType SemMIMOType
        {
            get
            {
                return m_semMimoType;
            }

            set
            {
                this.m_semMimoType = value;
            }
        }

        /// <summary>
        /// Always returns all eight merged segments, including channels above MaxChanNum that the
        /// current run did not fill.
        /// </summary>
        [Category("FFT SEM Spectrum Measurement Results")]
        public List<ArraySegmentEx<float>> SemSpectrumMIMOChanV
        {
            get
            {
                List<ArraySegmentEx<float>> list = new List<ArraySegmentEx<float>>();
                for (int i=0; i < 8; i++)
                {
                    list.Add(m_mergedMimoSpectrum[i]);
                }
                return list;
            }
        }

        #endregion Properties
        /// <summary>
        /// Marks the engine thread as remote and hooks its abort event. The connection-info manager
        /// is asserted here because ProcessResult needs it to locate each remote channel's data.
        /// </summary>
        public WlanFftSemMIMOMac()
        {
            m_Thread.IsRemote = true;
            m_Thread.Aborted += EngineThreadAborted;
            _remoteConnInfoManager = InstrumentServiceProvider.GetService<IRemoteConnectionInfoManager>();
            Trace.Assert(_remoteConnInfoManager != null);
        }

        /// <summary>
        /// Reuses the supplied handler when it already is the remote type and otherwise creates one
        /// at PhysicsServerLocation. Either way, the array-manager observer is registered on the
        /// handler that ends up in use.
        /// </summary>
        protected override void CreateConcreteIQAcqHandler(IMac handler)
        {
            if (handler != null && handler is RemoteRfAndBbIQAcqHandler)
            {
                m_IQAcqHandler = (RemoteRfAndBbIQAcqHandler)handler;
            }
            else
            {
                m_IQAcqHandler = new RemoteRfAndBbIQAcqHandler(PhysicsServerLocation, false);
            }
            m_IQAcqHandler.AddParentArrayManagerObserver(m_arrManObserver);
        }

        /// <summary>
        /// The cast throws if m_IQAcqHandler is not a RemoteRfAndBbIQAcqHandler;
        /// CreateConcreteIQAcqHandler assigns that type.
        /// </summary>
        public void AttachRemoteTimeoutEventHandler(EventHandler eh, bool add = true)
        {
            ((RemoteRfAndBbIQAcqHandler)m_IQAcqHandler).AttachRemoteTimeoutEventHandler(eh, add);
        }

        public void ConfigRemoteRfAndBbIQAcqHandlers(bool isAdd = true)
        {
            m_IQAcqHandler.ConfigRemoteRfAndBbIQAcqHandlers(isAdd);
        }

        protected override void ConstructVariables()
        {
            base.ConstructVariables();
            m_Variables.Add(SemMimoNameStrings.MimoType, WlanMimoType.Mimo);
            m_Variables.Add(SemMimoNameStrings.FFTSemSpectrumMIMOChanResult, m_mergedMimoSpectrum);
            // Eight slots cover the largest channel count that MaxChanNum returns. Storage for
            // them is reserved later, in OnAllocateArraySegments.
            m_avgMimoSegment = new ArraySegmentEx<float>[8];
            m_mergedMimoSpectrum = new ArraySegmentEx<float>[8];
            for (int i=0; i < 8; i++)
            {
                m_avgMimoSegment[i] = new ArraySegmentEx<float>();
                m_mergedMimoSpectrum[i] = new ArraySegmentEx<float>();
            }
        }

        /// <summary>
        /// Reserves capacity for every channel, then sets each length to zero. ProcessResult and
        /// ProcessReadData resize the segments to their working lengths later.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);
            for (int i=0; i < 8; i++)
            {
                AllocSegment<float>(m_avgMimoSegment[i], ENTIRE_LONG_SPECTRUM_POINTS).Resize(0);
                AllocSegment<float>(m_mergedMimoSpectrum[i], 6006).Resize(0);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);
        }

        public override bool Enabled
        {
            get
            {
                return m_Enabled;
            }

            // Enabling prepares resources and disabling releases them, each after the base class
            // has recorded the new state.
            set
            {
                base.Enabled = value;

                if (value)
                    PrepareResources();
                else
                    ReleaseResources();
            }
        }
        
        /// <summary>
        /// Sets the questionable-integrity IO error bit only when the abort carried a remote
        /// exception.
        /// </summary>
        private void EngineThreadAborted(object sender, EventArgs e)
        {
            if (m_Thread.RemoteException != null)
            {
                _messageService.SetStatusBit(StatusQuestionableIntegrity.IOError);
            }
        }

        /// <summary>
        /// Resets the sweep state before the base completion: acquisition index zero,
        /// AverageCounter 1, the handler retuned to CenterFrequency and the averages cleared. Every
        /// early exit in ProcessResult comes here, so the next call sees m_acqCount 0 and
        /// AverageCounter 1 and recomputes the lengths.
        /// </summary>
        protected override void OnFftSpectrumCompleted()
        {
            CaptureSuccess = false;
            AverageCounter = 1;
            m_acqCount = 0;
            m_IQAcqHandler.CenterFrequency = CenterFrequency;
            m_acquisitionPoints = 0;
            m_acqData.Resize(0);
            for (int j=0; j < 8; j++)
            {
                m_avgMimoSegment[j].Clear();
            }
            base.OnFftSpectrumCompleted();
        }

        /// <summary>
        /// Returns how many channels to process. Normally this is the enum's integer value. Under
        /// the two 160 MHz radio standards, Mimo maps to 4, OneExpand to 2 and EightChanMimo to 8;
        /// any other type keeps its cast value.
        /// </summary>
        private int MaxChanNum()
        {
            int maxChanNum = (int)m_semMimoType;
            if (RadioStandard == WLANRadioStandard.APOnly160MHz || RadioStandard == WLANRadioStandard.APClientOnly160MHz)
            {
                if (m_semMimoType == WlanMimoType.Mimo)
                {
                    maxChanNum = 4;
                }
                else if (m_semMimoType == WlanMimoType.OneExpand)
                {
                    maxChanNum = 2;
                }
                else if (m_semMimoType == WlanMimoType.EightChanMimo)
                {
                    maxChanNum = 8;
                }
            }
            return maxChanNum;
        }

        /// <summary>
        /// Reads the newest spectrum from m_traceSegments[0] into the channel's average. With
        /// averaging off, or AverageNumber 1, the dB values are stored as they are. Otherwise each
        /// value is turned into linear power, 10^(y/10), and blended by DoAverage using
        /// AverageCounter.
        /// </summary>
        private void AverageMimoTrace(int chan)
        {
            double tdy = 0.0;
            ArraySegmentEx<float> avgMimoChanSeg = m_avgMimoSegment[chan];
            if (!AverageState || AverageNumber == 1)
            {
                // With AcquisitionNumber 6 only every fifth point is kept. For example, lenPerAcq
                // 3001 keeps 600 points, taken from indices 0, 5, … 2995.
                if (this.AcquisitionNumber != 6)
                {
                    for (int j = 0; j < this.lenPerAcq; j++)
                    {
                        avgMimoChanSeg[j] = (float)((SpectrumCollection)m_traceSegments[0]).Y[j];
                    }
                }
                else
                {
                    int specLen = this.lenPerAcq/5;
                    for (int seg600 = 0; seg600 < specLen; seg600++)
                    {
                        avgMimoChanSeg[seg600] = (float)((SpectrumCollection)m_traceSegments[0]).Y[seg600*5];
                    }
                }
            }
            else
            {
                if (this.AcquisitionNumber != 6)
                {
                    for (int j = 0; j < this.lenPerAcq; j++)
                    {
                        tdy = (float)System.Math.Pow(10.0, m_traceSegments[0].Y[j] / 10.0);
                        avgMimoChanSeg[j] = (float)AveragingRemove.DoAverage(tdy, avgMimoChanSeg[j], this.AverageCounter, AveragingMethod.Linear);
                    }
                }
                else
                {
                    int specLen = this.lenPerAcq / 5;
                    for (int seg600 = 0; seg600 < specLen; seg600++)
                    {
                        tdy = (float)System.Math.Pow(10.0, m_traceSegments[0].Y[seg600*5] / 10.0);
                        avgMimoChanSeg[seg600] = (float)AveragingRemove.DoAverage(tdy, avgMimoChanSeg[seg600], this.AverageCounter, AveragingMethod.Linear);
                    }
                }
            }
        }

        /// <summary>
        /// Works per channel on the current m_acqCount. Each acquisition after the first shares one
        /// edge point with the previous one; that point keeps the larger of the two dB values and
        /// the rest are appended.
        /// </summary>
        private void MergeMimoTrace(int acqCount)
        {
            int maxChanNum = MaxChanNum();
            for (int chan = 0; chan < maxChanNum; chan++)
            {
                ArraySegmentEx<float> avgMimoChanSeg = m_avgMimoSegment[chan];
                // While averaging, the buffer holds linear power, so it is converted back to dB
                // before merging.
                if (AverageState && AverageNumber > 1)
                {
                    for (int i = 0; i < avgMimoChanSeg.Length; i++)
                    {
                        avgMimoChanSeg[i] = (float)(10.0 * System.Math.Log10(avgMimoChanSeg[i]));
                    }
                }
                // For two acquisitions, the first one fills indices 0..lenPerAcq-1 through the
                // final branch. The second one shares index lenPerAcq-1 and appends lenPerAcq-1
                // points, so lenPerAcq 2501 gives 2*2501-1 = 5001 points.
                if (this.AcquisitionNumber == 2 && m_acqCount == 1)
                {
                    currAcqStart = lenPerAcq * m_acqCount;
                    float sp = Math.Max(m_mergedMimoSpectrum[chan][lenPerAcq - 1], avgMimoChanSeg[0]);
                    m_mergedMimoSpectrum[chan][lenPerAcq - 1] = sp;
                    m_mergedMimoSpectrum[chan].CopyFrom(avgMimoChanSeg, 1, currAcqStart, lenPerAcq - 1);
                }
                else if (this.AcquisitionNumber == 4 && m_acqCount != 0)
                {
                    // Acquisition k starts at (lenPerAcq-1)*k+1, one past the previous
                    // acquisition's last point. For example, k=2 with lenPerAcq 1251 shares index
                    // 2500 and writes 2501..3750.
                    currAcqStart = (lenPerAcq - 1) * m_acqCount + 1;
                    float sp = Math.Max(m_mergedMimoSpectrum[chan][currAcqStart - 1], avgMimoChanSeg[0]);
                    m_mergedMimoSpectrum[chan][currAcqStart - 1] = sp;
                    m_mergedMimoSpectrum[chan].CopyFrom(avgMimoChanSeg, 1, currAcqStart, lenPerAcq - 1);
                }
                else if (this.AcquisitionNumber == 6)
                {
                    // Uses the decimated length. currAcqStart advances only after the last
                    // channel, so every channel in one acquisition writes at the same offset.
                    int valid600Len = lenPerAcq / 5;

                    if (m_acqCount == 0)
                    {
                        m_mergedMimoSpectrum[chan].CopyFrom(avgMimoChanSeg, 0, 0, valid600Len);
                        if (chan == maxChanNum - 1)
                        {
                            currAcqStart = valid600Len - 1;
                        }
                    }
                    else if (m_acqCount <= 3) //600MHz 80MHz 80MHz 80MHz 
                    {
                        float sp = Math.Max(m_mergedMimoSpectrum[chan][currAcqStart], avgMimoChanSeg[0]);
                        m_mergedMimoSpectrum[chan][currAcqStart] = sp;
                        m_mergedMimoSpectrum[chan].CopyFrom(avgMimoChanSeg, 1, currAcqStart + 1, valid600Len - 1);
                        if (chan == maxChanNum - 1)
                        {
                            currAcqStart += valid600Len - 1;
                        }
                    }
                    else if (m_acqCount == 4) //80MHz 20MHz
                    {
                        // At this step only the part of the trace not already covered is used. For
                        // example, ChannelSpan 1.6e8 with valid600Len 600 gives copyStart
                        // round(599*6e7/1.6e8) = 225, so len100MHz is 375 and 374 new points are
                        // appended.
                        double r100MHZ = this.ChannelSpan - 1e8;
                        double caled600SpecLen = Math.Round((valid600Len - 1) * r100MHZ / ChannelSpan);
                        int copyStart = (int)caled600SpecLen;

                        float sp = Math.Max(m_mergedMimoSpectrum[chan][currAcqStart], avgMimoChanSeg[copyStart]);
                        m_mergedMimoSpectrum[chan][currAcqStart] = sp;
                        this.len100MHz = valid600Len - copyStart;
                        m_mergedMimoSpectrum[chan].CopyFrom(avgMimoChanSeg, copyStart + 1, currAcqStart + 1, this.len100MHz - 1);
                        if (chan == maxChanNum - 1)
                        {
                            currAcqStart += this.len100MHz - 1;
                        }
                    }
                    else if (m_acqCount == 5) // 80MHz
                    {
                        float sp = Math.Max(m_mergedMimoSpectrum[chan][currAcqStart], avgMimoChanSeg[0]);
                        m_mergedMimoSpectrum[chan][currAcqStart] = sp;
                        // The last acquisition fills whatever remains up to totalLen, however many
                        // points that is.
                        int remainedLen = totalLen - currAcqStart;
                        m_mergedMimoSpectrum[chan].CopyFrom(avgMimoChanSeg, 1, currAcqStart + 1, remainedLen - 1);
                    }
                }
                else
                {
                    // Acquisitions are placed back to back with no shared point. This covers the
                    // first acquisition in the two- and four-acquisition layouts and every
                    // acquisition in any other layout.
                    currAcqStart = lenPerAcq * m_acqCount;
                    m_mergedMimoSpectrum[chan].CopyFrom(avgMimoChanSeg, 0, currAcqStart, lenPerAcq);
                }
            }
        }


        /// <summary>
        /// Runs once per capture. Each failed check ends the sweep through OnFftSpectrumCompleted
        /// and logs a warning. Later, the method may start another capture and return, so one full
        /// sweep takes AcquisitionNumber × averaging rounds of calls.
        /// </summary>
        public override void ProcessResult()
        {
            if (m_Aborted)
            {
                return;
            }
            if (m_IQAcqHandler == null)
            {
                OnFftSpectrumCompleted();
                MessageLogger.Instance.Publish("wlanMimoEVM.GetPhysicsResults: Couldn't IQ captured correctly.", EventLogEntryType.Warning);
                return;
            }

            if (m_IQAcqHandler.DataFloat == null )
            {
                OnFftSpectrumCompleted();
                MessageLogger.Instance.Publish("wlanMimoEVM.GetPhysicsResults: IQ capture data is null.", EventLogEntryType.Warning);
                return;
            }
            if (m_IQAcqHandler.ActualAcquisitionPoints > MAX_NUM_OF_SAMPLES)
            {
                OnFftSpectrumCompleted();
                MessageLogger.Instance.Publish("wlanMimoEVM.GetPhysicsResults: Captured length exceeds the limit(4MSa)", EventLogEntryType.Warning);
                return;
            }

            if (!AcqBufferBase.RemoteInSync)
            {
                OnFftSpectrumCompleted();
                MessageLogger.Instance.Publish("wlanMimoEVM.GetPhysicsResults: RemoteInSync failed", EventLogEntryType.Warning);
                return;
            }

            if (m_IQAcqHandler.ActualAcquisitionPoints == 0)
            {
                OnFftSpectrumCompleted();
                MessageLogger.Instance.Publish("wlanMimoEVM.GetPhysicsResults: IQ capture data length is 0.", EventLogEntryType.Warning);
                return;
            }
            // Channel count for this call. Channel 0 is the master record and channels 1 and up
            // come from the remotes.
            int specChanNum = MaxChanNum();
            // for master length, can have a zero-init state
            if ((m_acqCount == 0) && (AverageCounter == 1))
            {
                // Lengths are fixed only on the first call of a sweep, so later calls reuse
                // totalLen and lenPerAcq.
                totalLen = 5001;
                lenPerAcq = CalculateSpecLength();
                if (this.AcquisitionNumber == 6)
                {
                    double range = this.CenterFreqSeg2 - this.CenterFreqSeg1 + 2.8e8;
                    // lenPerAcq/5 is integer division, and adding 0.5 before the int cast rounds a
                    // positive result to the nearest integer.
                    totalLen = (int)(lenPerAcq / 5 * range / ChannelSpan - 5 + 0.5);
                }
                else if (this.AcquisitionNumber > 4)
                {
                    totalLen = ENTIRE_LONG_SPECTRUM_POINTS;
                }
                int specAvgLen = lenPerAcq;
                if (this.AcquisitionNumber == 6)
                {
                    specAvgLen = lenPerAcq / 5;
                }
                for (int i = 0; i < specChanNum; i++)
                {
                    if (m_mergedMimoSpectrum[i].Length != totalLen)
                    {
                        m_mergedMimoSpectrum[i].Resize(totalLen);
                    }
                    if (m_avgMimoSegment[i].Length != specAvgLen)
                    {
                        m_avgMimoSegment[i].Resize(specAvgLen);
                    }
                }
                if (m_FFTSemMBurstDetect)
                {
                    // Burst geometry: one cycle per AcquisitionTime, and the width is the cycle
                    // minus the trigger-delay samples minus 1 µs at each end. For example, cycle
                    // 1000, delay 100 and 1 µs of 10 samples give 1000-100-20 = 880 samples.
                    m_burstCyclePts = (int)(AcquisitionTime / m_IQAcqHandler.SampleInterval) + 1;
                    m_points1us = (int)(1e-6 / m_IQAcqHandler.SampleInterval); // 1us data
                    if (TriggerDelay < 0)
                    {
                        m_trigDelayPts = -(int)(TriggerDelay / m_IQAcqHandler.SampleInterval);
                    }
                    else
                    {
                        m_trigDelayPts = 0;
                    }  
                    m_burstWidthPts = m_burstCyclePts - m_trigDelayPts - 2 * m_points1us;
                }
            }
            // Copy RF results to local data
            m_Variables["ErrorsAndWarnings"].Value = m_IQAcqHandler.ErrorsAndWarnings;
            m_Variables["ActualIFBW"].Value = m_IQAcqHandler.IFBW;
            m_Variables["ActualAcqTime"].Value = m_IQAcqHandler.AcquisitionTime;
            m_Variables["ActualAcquisitionPoints"].Value = m_IQAcqHandler.ActualAcquisitionPoints;
            m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;
            m_sweepParams.FftWidth = this.ChannelSpan + 1e6;
            m_sweepParams.Span = this.ChannelSpan;
            m_sweepParams.CenterFrequency = m_IQAcqHandler.CenterFrequency;
            // Get Waveform data from Segment 2 (main segment)
            if (!this.m_FFTSemMBurstDetect)
            {
                // Two floats per point. The remote records are copied with the same length as the
                // master record.
                this.m_acquisitionPoints = 2 * m_IQAcqHandler.ActualAcquisitionPoints;
                m_acqData.Resize(this.m_acquisitionPoints);
                m_acqData.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, this.m_acquisitionPoints);
                CalculateSpectrum();
                AverageMimoTrace(0);
                for (int chan = 1; chan < specChanNum; chan++)
                {
                    // The connection manager numbers channels from 1, so loop index chan is looked
                    // up as chan+1.
                    int index = _remoteConnInfoManager.FindRemoteIndexByChanNum(chan+1);
                    m_acqData.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort], 0, 0, this.m_acquisitionPoints);
                    CalculateSpectrum();
                    AverageMimoTrace(chan);
                }

                // More averages are still needed. The counter is bumped, another capture is
                // started at the same frequency, and the merge waits for a later call.
                if (AverageState && AverageCounter < AverageNumber)
                {
                    AverageCounter++;
                    m_IQAcqHandler.Execute();
                    return;
                }
            }
            else
            {
                m_acqData.Resize(m_burstWidthPts * 2);
                // master chain
                int oldAverageNumber = AverageCounter;
                for (int i = 0; i < AverageNumber; i++)
                {
                    // Burst i begins i cycles into the record, past the trigger-delay samples and
                    // the 1 µs guard. The offset is doubled for the two floats per point.
                    int copyStart = i * m_burstCyclePts + m_trigDelayPts + m_points1us;
                    m_acqData.CopyFrom(m_IQAcqHandler.DataFloat, copyStart * 2, 0, m_burstWidthPts * 2);
                    CalculateSpectrum();
                    AverageMimoTrace(0);
                    AverageCounter++;
                }
                for (int chan = 1; chan < specChanNum; chan++)
                {
                    AverageCounter = oldAverageNumber;
                    for (int i = 0; i < AverageNumber; i++)
                    {
                        int copyStart = i * m_burstCyclePts + m_trigDelayPts + m_points1us;
                        int index = _remoteConnInfoManager.FindRemoteIndexByChanNum(chan+1);
                        m_acqData.CopyFrom(m_IQAcqHandler.DataFloatRemoteList[_remoteConnInfoManager[index].IpAndInstrumentPort],copyStart * 2, 0, m_burstWidthPts * 2);
                        CalculateSpectrum();
                        AverageMimoTrace(chan);
                        AverageCounter++;
                    }
                }
                if (AverageState && AverageCounter <= AverageNumber)
                {
                    m_IQAcqHandler.Execute();
                    return;
                }

            }
            // All averaging for this acquisition is done, so the result is stitched in and the
            // averages are cleared for the next frequency.
            MergeMimoTrace(m_acqCount);
            for (int chan=0; chan < specChanNum; chan++)
            {
                m_avgMimoSegment[chan].Clear();
            }
            // The counter is incremented before the checks below, so a value of 4 means
            // acquisition index 4 is the one about to be captured.
            m_acqCount++;
            AverageCounter = 1;

            #region IMF
            if (this.AcquisitionNumber != 6)
            {
                // Each following acquisition is tuned one ChannelSpan higher, with
                // Segment2Frequency kept equal to the center frequency.
                if (m_acqCount < AcquisitionNumber)
                {
                    m_IQAcqHandler.CenterFrequency += this.ChannelSpan;
                    m_IQAcqHandler.Segment2Frequency = m_IQAcqHandler.CenterFrequency;
                    m_IQAcqHandler.Execute();
                    return;
                }
            }
            else
            {
                // The six-acquisition layout steps by ChannelSpan three times, then by 1e8 Hz,
                // then by ChannelSpan once more. After the sixth capture the method falls through
                // to the end of the sweep.
                if (m_acqCount < 4)
                {
                    m_IQAcqHandler.CenterFrequency += this.ChannelSpan;
                    m_IQAcqHandler.Segment2Frequency = m_IQAcqHandler.CenterFrequency;
                    m_IQAcqHandler.Execute();
                    return;
                }
                else if (m_acqCount == 4)
                {
                    m_IQAcqHandler.CenterFrequency += 1e8;
                    m_IQAcqHandler.Segment2Frequency = m_IQAcqHandler.CenterFrequency;
                    m_IQAcqHandler.Execute();
                    return;
                }
                else if (m_acqCount == 5)
                {
                    m_IQAcqHandler.CenterFrequency += this.ChannelSpan;
                    m_IQAcqHandler.Segment2Frequency = m_IQAcqHandler.CenterFrequency;
                    m_IQAcqHandler.Execute();
                    return;
                }
            }
            #endregion

            // Sweep finished: counters and tuning go back to their start values before the
            // completion is reported.
            m_acqCount = 0;
            currAcqStart = 0;
            AverageCounter = 1;
            m_IQAcqHandler.CenterFrequency = CenterFrequency;
            m_IQAcqHandler.Segment2Frequency = CenterFrequency;
            if (!m_Aborted)
                OnFftSpectrumCompleted();
        }

        /// <summary>
        /// Runs only for a file data source with no simulation. A missing file posts a
        /// file-not-found error with the path and raises no completed event.
        /// </summary>
        protected override void ReadIQDataFromFile()
        {
            if (this.DataSourceLocationType == PhysicsEnums.LocationType.File
               && this.DataSourceSimulationType == PhysicsEnums.SimulationType.None)
            {
                if (File.Exists(this.DataSourceLocation))
                {
                    // A first pass counts the lines so that the per-channel block size is known
                    // before any values are parsed.
                    int FileHeight1 = 0;
                    StreamReader SR1 = new StreamReader(this.DataSourceLocation);
                    while (SR1.ReadLine() != null)
                    {
                        FileHeight1++;
                    }
                    SR1.Close();
                    // The file is used only if it has more than one line and an odd total, meaning
                    // an even number of value lines after the header line, which holds the sample
                    // interval.
                    if (FileHeight1 > 1 && (FileHeight1 % 2) != 0)
                    {
                        StreamReader sr;
                        String line;
                        sr = File.OpenText(this.DataSourceLocation);
                        line = sr.ReadLine();
                        m_IQAcqHandler.SampleInterval = System.Convert.ToDouble(line);
                        int chanNum = MaxChanNum();
                        // Samples are stored channel after channel in equal blocks. For example, 2
                        // channels with 8001 lines give 4000 values per channel; any remainder
                        // lines are left unread.
                        int acqDataLen = (FileHeight1-1) / chanNum;
                        int chan, acq;
                        this.m_acqPerChan = new float[chanNum][];
                        for (chan = 0; chan<chanNum; chan++)
                        {
                            m_acqPerChan[chan] = new float[acqDataLen];
                        }
                        for (int lines = 0; lines < acqDataLen * chanNum; lines++)
                        {
                            chan = lines / acqDataLen;
                            acq = lines - chan * acqDataLen;
                            string InStr = sr.ReadLine();
                            m_acqPerChan[chan][acq] = (float)(System.Convert.ToDouble(InStr));
                        }
                        sr.Close();
                    }
                    // Also runs when the line count fails the check, in which case m_acqPerChan
                    // keeps its earlier contents, provided a file has been read before.
                    if (m_acqPerChan != null)
                        ProcessReadData();
                    if (!m_Aborted)
                        SafeInvokeCompletedEvent(this, EventArgs.Empty);
                }
                else
                {
                    IMessageService _messageService = InstrumentServiceProvider.GetService<IMessageService>();
                    if (_messageService != null)
                    {
                        _messageService.PostErrorMsg(ScpiStatusNumber.MME_FILE_NOT_FOUND, this.DataSourceLocation);
                    }
                }
            }
        }

        /// <summary>
        /// Reports the result variables from the file data, with points equal to half a channel's
        /// float count and time equal to SampleInterval times points. It then computes, averages
        /// and merges each channel. It calls the base completion directly, so this class's reset in
        /// OnFftSpectrumCompleted does not run here.
        /// </summary>
        protected override void ProcessReadData()
        {
            // Copy RF results to local data
            m_Variables["ErrorsAndWarnings"].Value = m_IQAcqHandler.ErrorsAndWarnings;
            m_Variables["ActualIFBW"].Value = this.IFBW;
            m_Variables["ActualAcqTime"].Value = m_IQAcqHandler.SampleInterval * m_acqPerChan[0].Length/2;
            m_Variables["ActualAcquisitionPoints"].Value = m_acqPerChan[0].Length/2;
            m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;

            // The result length switches to ENTIRE_LONG_SPECTRUM_POINTS once AcquisitionNumber
            // exceeds 3.
            int spectrumResultLen = 5001;
            if (this.AcquisitionNumber > 3)
            {
                spectrumResultLen = ENTIRE_LONG_SPECTRUM_POINTS;
            }
            for (int i=0; i < 8; i++)
            {
                if (m_mergedMimoSpectrum[i].Length != spectrumResultLen)
                {
                    m_mergedMimoSpectrum[i].Resize(spectrumResultLen);
                }
            }
            m_sweepParams.FftWidth = this.ChannelSpan + 1e6;
            m_sweepParams.Span = this.ChannelSpan;
            m_sweepParams.CenterFrequency = m_IQAcqHandler.CenterFrequency;

            int chanNum = MaxChanNum();
            lenPerAcq = CalculateSpecLength();
            // Each channel's spectrum is computed in turn and kept in that channel's average,
            // then merged into its per-channel result.
            for (int chan=0; chan<chanNum; chan++)
            {
                m_acqData.Resize(m_acqPerChan[chan].Length);
                for (int i=0; i < m_acqPerChan[chan].Length; i++)
                {
                    m_acqData[i] = m_acqPerChan[chan][i];
                }
                CalculateSpectrum();
                // Sized before averaging so that AverageMimoTrace writes within bounds: a fifth of
                // lenPerAcq for six acquisitions, all of it otherwise.
                m_avgMimoSegment[chan].Resize(this.AcquisitionNumber == 6 ? lenPerAcq / 5 : lenPerAcq);
                AverageMimoTrace(chan);
            }
            MergeMimoTrace(m_acqCount);
            base.OnFftSpectrumCompleted();
        }

        /// <summary>
        /// Names that ConstructVariables uses as keys in m_Variables.
        /// </summary>
        public class SemMimoNameStrings
        {
            public const string FFTSemSpectrumMIMOChanResult = "FFTSemSpectrumMIMOChanResult";
            public const string MimoType = "MimoType";
            public const string FFTSemMBurstDetect = "FFTSemMBurstDetect";
        }

        public class FftSemMIMOResultOffset
        {
            public double OffsetResultsMinMargin;
            public double OffsetResultsMinMarginLevel;
            public double OffsetResultsMinMarginFrequency;
        }

        public class FftSemMIMOResultReference
        {
            public double Power;
            public double Psd;
            public double PeakPower;
            public double OffsetResultsPSD;
            public double OffsetResultsMinMarginLevel;
            public double OffsetResultsMinMarginFrequency;
        }
    }
}
