/*
 * Builds a wide WLAN spectrum from a series of IQ acquisitions stepped upward in center frequency,
 * then reports total and per-channel power. ExecuteTask starts the first acquisition, and
 * ProcessResult handles each one. CalculateSpectrum turns the IQ data into an FFT trace,
 * AverageTrace converts it to linear power and combines repeats at one frequency, and MergeTrace
 * copies the result into the stitched spectrum. ProcessResult itself starts further acquisitions,
 * both for averaging repeats and for frequency steps; after the last step it calls CalculatePowers
 * and raises FftSpectrumCompleted. All instances share one static FFT directive, counted under a
 * lock in Initialize and released in Dispose.
 */
using System;
using Agilent.Common.MemoryManager;
using Agilent.Physics;
using Agilent.SA.GPSA;
using Agilent.SA.MAC.WlanIbspEnums;
using Agilent.SA.Types;
using Agilent.SA.Dsp;
using M = System.Math;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Integrated spectrum measurements for WLAN. Includes total power and channel powers.
    /// </summary>
    public class WlanIbspFFT : MacIQMeasBase
    {
        #region Nested Items
        /// <summary>
        /// Keys of the m_Variables entries created in ConstructVariables. The typed properties
        /// below read and write through these keys, so each getter's cast must match the type of
        /// the default added there.
        /// </summary>
        public class NameStrings
        {
            public const string CaptureSuccess = "CaptureSuccess";
            public const string TotalSpan = "TotalSpan";
            public const string StartFrequency = "StartFrequency";
            public const string StartCenterFreq = "StartCenterFrequency";
            public const string AcquisitionNumber = "AcquisitionNumber";
            public const string AverageType = "AverageType";
            public const string DetectType = "DetectType";
            public const string ResolutionBW = "ResolutionBW";
            public const string VideoBW = "VideoBW";
            public const string ClearPeakHold = "ClearPeakHold";
            public const string ChanBW = "ChanBW";
            public const string TotalPower = "TotalPower";
            public const string ChanPowers = "ChanPowers";
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised when a sweep finishes, and also when ProcessResult gives up on a failed capture,
        /// in which case CaptureSuccess is false. The args passed are null. It is not raised after
        /// an abort.
        /// </summary>
        public event EventHandler FftSpectrumCompleted;
        #endregion

        #region Fields

        /// <summary>
        /// Capture buffer of two floats per acquisition point. ProcessResult copies it from the
        /// handler's DataFloat, and CalculateSpectrum feeds it in chunks to the converter.
        /// </summary>
        private readonly ArraySegmentEx<float> m_acqData = new ArraySegmentEx<float>();
        /// <summary>
        /// Linear power per FFT bin for the current frequency step. The first acquisition of a step
        /// overwrites it, and AverageTrace combines later repeats into it.
        /// </summary>
        private readonly ArraySegmentEx<float> m_avgMgrSqr = new ArraySegmentEx<float>();
        /// <summary>
        /// Stitched spectrum over the whole span, filled step by step in MergeTrace. It holds
        /// linear power until CalculatePowers converts its first lengthCalc points to dB in place.
        /// </summary>
        private readonly ArraySegmentEx<float> m_integSpectrum = new ArraySegmentEx<float>();

        /// <summary>
        /// The directive is static, so all instances share it. Initialize creates it only once, and
        /// it is disposed when the last instance that initialized it is disposed.
        /// </summary>
        public static XobtFftDirective m_fftDirective;
        private static readonly object s_fftDirectiveLock = new object();
        /// <summary>
        /// Number of instances that currently hold the shared directive; it is changed only under
        /// s_fftDirectiveLock.
        /// </summary>
        private static int s_fftDirectiveUsers;
        /// <summary>
        /// Makes Initialize count this instance once and Dispose release it once.
        /// </summary>
        private bool m_usesFftDirective;
        public readonly SweepParms m_sweepParams;
        public FftSweepProcessor m_converter;
        /// <summary>
        /// Zero-based index of the current frequency step within a sweep, from 0 to
        /// AcquisitionNumber - 1; MergeTrace uses it to place bins.
        /// </summary>
        protected int m_acqCount;

        /// <summary>
        /// Width covered by one acquisition, set equal to IFBW; it is also the amount the center
        /// frequency is raised between steps.
        /// </summary>
        private double m_freqSpanPerAcq;
        /// <summary>
        /// Chosen in SetupTask from AverageType and passed to AveragingRemove.DoAverage for
        /// repeated acquisitions.
        /// </summary>
        private AveragingMethod avgMethod = AveragingMethod.Linear;
        /// <summary>
        /// One-element array whose trace the converter fills for each acquisition; AverageTrace
        /// reads its Y values.
        /// </summary>
        private readonly Spectrum[] m_traceSegments;
        #endregion

        #region Properties
        public bool AverageState
        {
            get { return (bool)m_Variables["Average State"].Value; }
            set { m_Variables["Average State"].Value = value; }
        }
        public int AverageCounter
        {
            get { return (int)m_Variables["Average Counter"].Value; }
            set { m_Variables["Average Counter"].Value = value; }
        }
        public int AverageNumber
        {
            get { return (int)m_Variables["Average Number"].Value; }
            set { m_Variables["Average Number"].Value = value; }
        }
        public WlanIbspEnums.AverageTypeSelection AverageType
        {
            get { return (WlanIbspEnums.AverageTypeSelection)m_Variables[NameStrings.AverageType].Value; }
            set { m_Variables[NameStrings.AverageType].Value = value; }
        }
        public Double TotalSpan
        {
            get { return (double) m_Variables[NameStrings.TotalSpan].Value; }
            set { m_Variables[NameStrings.TotalSpan].Value = value; }
        }
        public Double StartFrequency
        {
            get { return (double) m_Variables[NameStrings.StartFrequency].Value; }
            set { m_Variables[NameStrings.StartFrequency].Value = value; }
        }
        public Double StartCenterFreq
        {
            get { return (double)m_Variables[NameStrings.StartCenterFreq].Value; }
            set { m_Variables[NameStrings.StartCenterFreq].Value = value; }
        }
        public int AcquisitionNumber
        {
            get { return (int)m_Variables[NameStrings.AcquisitionNumber].Value; }
            set { m_Variables[NameStrings.AcquisitionNumber].Value = value; }
        }
        public Detector DetectType
        {
            get { return (Detector)m_Variables[NameStrings.DetectType].Value; }
            set { m_Variables[NameStrings.DetectType].Value = value; }
        }
        public double ResolutionBW
        {
            get { return (double) m_Variables[NameStrings.ResolutionBW].Value; }
            set { m_Variables[NameStrings.ResolutionBW].Value = value; }
        }
        public double VideoBW
        {
            get { return (double) m_Variables[NameStrings.VideoBW].Value; }
            set { m_Variables[NameStrings.VideoBW].Value = value; }
        }
        public bool ClearPeakHold
        {
            get { return (bool) m_Variables[NameStrings.ClearPeakHold].Value; }
            set { m_Variables[NameStrings.ClearPeakHold].Value = value; }
        }
        public double ChanBW
        {
            get { return (double) m_Variables[NameStrings.ChanBW].Value; }
            set { m_Variables[NameStrings.ChanBW].Value = value; }
        }
        public bool CaptureSuccess
        {
            get { return (bool) m_Variables[NameStrings.CaptureSuccess].Value; }
            set { m_Variables[NameStrings.CaptureSuccess].Value = value; }
        }

        /// <summary>
        /// Returns the stitched buffer itself. After a completed sweep its first lengthCalc points
        /// hold ten-bin sums in dB, and any points beyond them still hold linear power.
        /// </summary>
        public ArraySegmentEx<float> SpecTrace100kHz
        {
            get { return m_integSpectrum; }
        }

        /// <summary>
        /// Set in dB by CalculatePowers; the default is NaN until a sweep completes.
        /// </summary>
        public double TotalPower
        {
            get { return (double) m_Variables[NameStrings.TotalPower].Value; }
            set { m_Variables[NameStrings.TotalPower].Value = value; }
        }
        public double[] ChanPowers
        {
            get { return (double[]) m_Variables[NameStrings.ChanPowers].Value; }
            set { m_Variables[NameStrings.ChanPowers].Value = value; }
        }


#endregion

        public const int MAX_ACQ_POINTS = 2000000;
        /// <summary>
        /// Point count summed in the full-span case; MergeTrace lays out acquisitions so the
        /// stitched spectrum has this many points plus nine.
        /// </summary>
        public const int ENTIRE_SPECTRUM_POINTS = 32000;
        /// <summary>
        /// Capacity given to the trace and to the averaging buffer.
        /// </summary>
        public const int MAX_DFT_LEN_ACQ = 16000;

        /// <summary>
        /// constructor
        /// </summary>
        public WlanIbspFFT()
        {
            m_acqCount = 0;

            // Fixed acquisition settings. SetupTask replaces Detector1, ResolutionBW and VideoBW1
            // from the measurement variables. ProcessResult and CalculateSpectrum set Span,
            // CenterFrequency, FftWidth and DataAmount for each acquisition.
            m_sweepParams = new SweepParms
            {
                RbwShape = RbwShape.LTE_3GPP_BS,
                FftPerSpan = 1,
                AcquisitionTech = AcquisitionTech.SigToMem,
                Detector1 = Detector.Sample,
                NumDetectors = 1,
                ResolutionBW = ResolutionBW,
                VbwAvgType1 = GPSA.AverageType.LinearPower,
                VideoBW1 = 30000,
                TotalAtten = 0,
                PreampState = false,
                PreampBand = PreampBand.Low,
                PhaseNoiseOpt = PhaseNoiseOpt.On,
                SweptIfGain = LowHigh.Low,
                FftIfGain = FftIfGainUI.MaxAutoGainControl,
                RflOffset = 0,
                ExtAmpGain = 0,
                TriggerType = Agilent.SA.Types.TriggerSource.Free,
                TriggerDelay = 0,
                TriggerLevel = 0,
                TriggerSlope = Slope.Neg
            };
            m_sweepParams.SAInputOutputs.DCCoupled = false;
            m_sweepParams.SAInputOutputs.ExternalReferenceFrequency = 10000000.0;
            m_sweepParams.SAInputOutputs.RFSignalInput = RFSignalInput.RFInput;
            // One trace with room for MAX_DFT_LEN_ACQ points; SetupTraceObject resizes it to each
            // acquisition's FFT length.
            m_traceSegments = new[]
                                  {
                                      new Spectrum(MAX_DFT_LEN_ACQ)
                                          {
                                              AverageType = GPSA.AverageType.LinearPower,
                                              MetaData = new SpectrumMetaData()
                                          }
                                  };
        }
        #region Initialize/Setup
        protected override void ConstructVariables()
        {
            base.ConstructVariables();

            // Defaults describe the full-span case: 320.09 MHz / 10 kHz gives 32009 stitched
            // points, and 320.09 MHz / 6 MHz gives 53 channels. The full-span branches compare
            // TotalSpan with ==, so only exactly 320.09E6 selects them.
            m_Variables.Add("Average Counter", 1);
            m_Variables.Add("Average Number", 1);
            m_Variables.Add("Average State", false);
            m_Variables.Add(NameStrings.AverageType, WlanIbspEnums.AverageTypeSelection.MaxHold);
            m_Variables.Add(NameStrings.CaptureSuccess, false);
            m_Variables.Add(NameStrings.TotalSpan, 320.09E6);
            m_Variables.Add(NameStrings.StartFrequency, 470.0E6);
            m_Variables.Add(NameStrings.StartCenterFreq, 510.0E6);
            m_Variables.Add(NameStrings.AcquisitionNumber, 1);
            m_Variables.Add(NameStrings.DetectType, Detector.Sample);
            m_Variables.Add(NameStrings.ResolutionBW, 10000.0);
            m_Variables.Add(NameStrings.VideoBW, 30000.0);
            m_Variables.Add(NameStrings.ChanBW, 6000000.0);
            m_Variables.Add(NameStrings.ClearPeakHold, true);
            m_Variables.Add(NameStrings.TotalPower, double.NaN);
            // Placeholder of one element; CalculatePowers replaces it with one entry per whole
            // channel.
            double[] chanPowers = new double[1];
            m_Variables.Add(NameStrings.ChanPowers, chanPowers);
        }

        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);
            // Capacities are fixed here with lengths set to zero, and SetupTask and ProcessResult
            // later set the working lengths. 4000000 floats is two per point for MAX_ACQ_POINTS,
            // and ENTIRE_SPECTRUM_POINTS + 9 equals the 32009 points of the default full span.
            AllocSegment(m_acqData, 4000000).Resize(0);
            AllocSegment(m_avgMgrSqr, MAX_DFT_LEN_ACQ).Resize(0);
            AllocSegment(m_integSpectrum, (ENTIRE_SPECTRUM_POINTS + 9)).Resize(0);
        }

        protected override void SetupTask()
        {
            base.SetupTask();

            // Rounded bin count of one acquisition, the same value AverageTrace and
            // CalculateSpectrum compute; for example, IFBW 40 MHz and RBW 10 kHz give 4000.
            int fftLenAcq = (int)(IFBW / ResolutionBW + 0.5f);

            if (m_avgMgrSqr.Length != fftLenAcq)
                m_avgMgrSqr.Resize(fftLenAcq);

            // Truncated, so 320.09 MHz / 10 kHz gives 32009 points, the length MergeTrace fills
            // and CalculatePowers reads in the full-span case.
            int entireSpectrumPoints = (int)(TotalSpan / ResolutionBW);
            if (m_integSpectrum.Length != entireSpectrumPoints)
                m_integSpectrum.Resize(entireSpectrumPoints);

            // RmsAveraging maps to Linear on the power values. Any other selection keeps the previously chosen
            // method, which is Linear at first.
            if (AverageType == WlanIbspEnums.AverageTypeSelection.MaxHold)
                avgMethod = AveragingMethod.MaxHold;
            else if (AverageType == WlanIbspEnums.AverageTypeSelection.MinHold)
                avgMethod = AveragingMethod.MinHold;
            else if (AverageType == WlanIbspEnums.AverageTypeSelection.RmsAveraging)
                avgMethod = AveragingMethod.Linear;

            // SetupTraceObject and the FFT directive later read these sweep parameters.
            m_sweepParams.Detector1 = DetectType;
            m_sweepParams.ResolutionBW = ResolutionBW;
            m_sweepParams.VideoBW1 = VideoBW;
        }
        #endregion

        #region Run
        protected override void ExecuteTask()
        {
            // Each sweep restarts at step zero, and success is assumed until ProcessResult finds a
            // failed capture. ProcessResult, called from ExecutePostAcqProcess, starts every later
            // acquisition of the sweep itself.
            m_acqCount = 0;
            CaptureSuccess = true;
            if (!m_Aborted && m_IQAcqHandler != null)
                m_IQAcqHandler.Execute();
        }

        protected override void SetupParameterForIqAcqHandler()
        {
            base.SetupParameterForIqAcqHandler();
        }

        protected override void ExecutePostAcqProcess()
        {
            ProcessResult();
        }
        #endregion

        #region IDisposable Members
        protected override void Dispose(bool disposing)
        {
            // Releases this instance's count only if Initialize took one. Once the count is zero,
            // the directive is disposed when disposing is true, and the reference is cleared
            // either way, so the next Initialize creates a new one.
            lock (s_fftDirectiveLock)
            {
                if (m_usesFftDirective)
                {
                    m_usesFftDirective = false;
                    s_fftDirectiveUsers--;
                }
                if (s_fftDirectiveUsers == 0)
                {
                    if (disposing && m_fftDirective != null)
                        m_fftDirective.Dispose();
                    m_fftDirective = null;
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region public methods
        
        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);
            // The first instance creates the shared directive. The flag keeps repeated Initialize
            // calls on one instance from raising the count more than once. The converter, by
            // contrast, belongs to this instance and is replaced on each call.
            lock (s_fftDirectiveLock)
            {
                if (m_fftDirective == null)
                {
                    m_fftDirective = new XobtFftDirective(PlatformDatabase, ArrayManagerObserver);
                    m_fftDirective.ForceSingleChunk = true;
                }
                if (!m_usesFftDirective)
                {
                    m_usesFftDirective = true;
                    s_fftDirectiveUsers++;
                }
            }
            m_converter = new FftSweepProcessor(ArrayManagerObserver);
        }

        /// <summary>
        /// Check if MAC is to be computed.
        /// </summary>
        public override bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                // The base setter runs first, then resources are prepared or released to follow
                // the new state.
                base.Enabled = value;
                if (value)
                    PrepareResources();
                else
                    ReleaseResources();
            }
        }

        /// <summary>
        /// Abort task.  It sets m_Aborted = true and signals events.
        /// This function is publicly accessible by started thread.
        /// </summary>
        protected override void AbortTask()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "AbortTask", "in wlanIbspFFT");
            // The flag makes ProcessResult return at once, so no further acquisition is started
            // and no completion event is raised.
            m_Aborted = true;
            m_acqCount = 0;
            base.AbortTask();
        }

        #endregion

        #region Private Methods

        private void SetupMetaData(ref SpectrumMetaData metaData)
        {
            // Copies the sweep settings into the trace metadata, with a log x scale and the
            // DC-coupled flag mapped to DC or AC coupling.
            metaData.xscaleType = ScaleType.Log;
            metaData.atten = m_sweepParams.TotalAtten;
            metaData.preampState = m_sweepParams.PreampState;
            metaData.preampBand = m_sweepParams.PreampBand;
            metaData.triggerSource = m_sweepParams.TriggerType;
            metaData.triggerDelay = m_sweepParams.TriggerDelay;
            metaData.triggerLevel = m_sweepParams.TriggerLevel;
            metaData.triggerSlope = m_sweepParams.TriggerSlope;
            metaData.phaseNoiseOpt = m_sweepParams.PhaseNoiseOpt;
            metaData.sweptIfGain = m_sweepParams.SweptIfGain;
            metaData.fftIfGain = m_sweepParams.FftIfGain;
            metaData.inputCoupling = (m_sweepParams.SAInputOutputs.DCCoupled == true) ? InputCoupling.DC : InputCoupling.AC;
            metaData.fftWidth = m_sweepParams.FftWidth;
            metaData.extRefFreq = m_sweepParams.SAInputOutputs.ExternalReferenceFrequency;
            metaData.signalInput = m_sweepParams.SAInputOutputs.RFSignalInput;
            metaData.rflOffset = m_sweepParams.RflOffset;
            metaData.extAmpGain = m_sweepParams.ExtAmpGain;
        }

        public void SetupTraceObject(Spectrum trace)
        {
            // Clears earlier scans and marks no points valid before the converter writes new data.
            // The trace is resized only when DataAmount differs, and the metadata filled through
            // ref is assigned back afterwards.
            trace.ClearScans();
            SpectrumMetaData metaData = trace.MetaData;
            SetupMetaData(ref metaData);
            trace.NumValidPoints = 0;

            if (trace.NumPoints != m_sweepParams.DataAmount)
            {
                trace.Resize(m_sweepParams.DataAmount);
            }

            trace.MetaData = metaData;
            trace.AverageType = m_sweepParams.VbwAvgType1;
            trace.AcquisitionTech = m_sweepParams.AcquisitionTech;
            trace.Vbw = m_sweepParams.VideoBW1;
            trace.Rbw = m_sweepParams.ResolutionBW;
            trace.RbwShape = m_sweepParams.RbwShape;
            trace.Span = m_sweepParams.Span;
            trace.SetCFSpan(m_sweepParams.CenterFrequency, m_sweepParams.Span);
            trace.SweepTime = m_sweepParams.SweepTime;
            trace.DetectorMode = m_sweepParams.Detector1;
        }

        private void CalculateSpectrum()
        {
            // The value is rounded here, as in SetupTask. ProcessResult truncates the same ratio
            // instead.
            int fftLenAcq = (int)(IFBW / ResolutionBW + 0.5f);
            // The trace length set here is the bin count AverageTrace reads back.
            m_sweepParams.DataAmount = fftLenAcq;
            SetupTraceObject(m_traceSegments[0]);
            
            //The averagemanager or xobtfftdirective might have been modified by another scpi command
            // so we need to modify them back to the original total bw.
            m_fftDirective.ConfigureFFtDirective(m_sweepParams, ActualIFBw, m_acqData.Length);

            int span = 0; //We don't use Span but need it for Setup
            // Each converter call takes 2 * hop floats from the capture buffer.
            int hop = m_fftDirective.InpLength;

            int len = m_acqData.Length;
            float[] data = m_acqData.InnerArray();
            int startIndex = m_acqData.InnerLowerBound;

            m_converter.Setup(m_fftDirective.Spec, m_traceSegments);       
            {
                // The chunk count is rounded up so the tail is covered, and the last offset is
                // clamped to len - 2 * hop so every chunk ends inside the buffer. For example, len
                // 10000 and hop 2000 give chunks of 4000 floats, n = 3, and offsets 0, 4000 and
                // 6000, the last overlapping the second.
                int n = (int)Math.Ceiling(len / ((double)hop * 2));
                int lastPoint = len - 2 * hop;
                for (int i = 0; i < n; i++)
                {
                    int offset = i * 2 * hop;
                    if (offset % 2 == 1)
                    {
                        offset--;
                    }
                    offset = Math.Min(offset, lastPoint);
                    // The fifth argument counts chunks from 1.
                    m_converter.Execute(data, startIndex + offset, 2 * hop, 1, span + 1, double.MinValue);
                    span++;
                }
            }
        }

        public void ProcessResult()
        {
            // After an abort nothing is updated and no event is raised.
            if (m_Aborted)
                return;

            // A missing handler or missing data ends the sweep as a failure with the completion
            // event; when data is missing, the handler's center frequency is also put back.
            if (m_IQAcqHandler == null)
            {
                CaptureSuccess = false;
                EventHelper.SafeInvokeEvent(FftSpectrumCompleted, this, null);
                return;
            }

            if (m_IQAcqHandler.DataFloat == null)
            {
                CaptureSuccess = false;
                //There might be some leftover errors and warnings in previous capture
                //Reset CenterFreq anyway 
                m_IQAcqHandler.CenterFrequency = CenterFrequency;
                EventHelper.SafeInvokeEvent(FftSpectrumCompleted, this, null);
                return;
            }

            // Acquisition status is copied before the data length is checked, so it is reported
            // even when the capture turns out empty.
            m_Variables["ErrorsAndWarnings"].Value = m_IQAcqHandler.ErrorsAndWarnings;
            m_Variables["ActualIFBW"].Value = m_IQAcqHandler.IFBW;
            m_Variables["ActualAcqTime"].Value = m_IQAcqHandler.AcquisitionTime;
            m_Variables["ActualAcquisitionPoints"].Value = m_IQAcqHandler.ActualAcquisitionPoints;
            m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;
         
            // Two floats per acquisition point are copied, narrowed to float. Zero points leave an
            // empty buffer, which leads to the failure below.
            m_acqData.Resize(2 * m_IQAcqHandler.ActualAcquisitionPoints);

            for (int i = 0; i < m_acqData.Length; i++)
            {
                m_acqData[i] = (float)m_IQAcqHandler.DataFloat[i];
            }
            
            if (m_acqData.Length == 0)
            {
                CaptureSuccess = false;
                //There might be some leftover errors and warnings in previous capture
                //Reset CenterFreq anyway 
                m_IQAcqHandler.CenterFrequency = CenterFrequency;
                EventHelper.SafeInvokeEvent(FftSpectrumCompleted, this, null);                
                return;
            }

            m_freqSpanPerAcq = IFBW; 

            // FftWidth is the span scaled by N / (N - 1), with N the truncated bin count; for IFBW
            // 40 MHz and RBW 10 kHz, N = 4000 and FftWidth is about 40.01 MHz.
            int fftLength = (int)(IFBW / ResolutionBW);
            double fftRollOffCoefficientFirstBin = (fftLength - 1) / (double)fftLength;
            m_sweepParams.FftWidth = m_freqSpanPerAcq / fftRollOffCoefficientFirstBin;
            m_sweepParams.Span = m_freqSpanPerAcq;

            m_sweepParams.CenterFrequency = m_IQAcqHandler.CenterFrequency;

            CalculateSpectrum();
            AverageTrace();

            // While averaging is on, one frequency is acquired AverageNumber times before merging.
            // With AverageNumber 3, the acquisitions with counter 1, 2 and 3 are combined, and
            // only after the third does MergeTrace run.
            if (AverageState && (AverageCounter < AverageNumber))
            {
                AverageCounter = AverageCounter + 1;
                m_IQAcqHandler.Execute();
                return;
            }
            
            // MergeTrace runs before m_acqCount is advanced, so it places the bins of the current
            // step.
            MergeTrace();
             
            // Moves up by one acquisition width and restarts averaging for the next step; for
            // example, a step at 510 MHz with IFBW 40 MHz is followed by one at 550 MHz.
            if (m_acqCount < AcquisitionNumber - 1)
            {
                m_acqCount = m_acqCount + 1;
                AverageCounter = 1;
                m_IQAcqHandler.CenterFrequency = m_IQAcqHandler.CenterFrequency + m_freqSpanPerAcq;
                m_IQAcqHandler.Execute(); //Next acquisition
                return;
            }
            // After the last step, the counters and the handler's center are reset so the next
            // sweep starts at StartCenterFreq, and the powers are computed from the completed
            // stitched spectrum.
            m_acqCount = 0;
            AverageCounter = 1;
            m_IQAcqHandler.CenterFrequency = StartCenterFreq;
            CalculatePowers();

            if (!m_Aborted)
                EventHelper.SafeInvokeEvent(FftSpectrumCompleted, this, null);
        }

        private void AverageTrace()
        {
            // Rounded as in CalculateSpectrum, so it equals the trace's DataAmount.
            int fftLenAcq = (int)(IFBW / ResolutionBW + 0.5f);
                                                                            
            // The first acquisition of a step, or any acquisition with averaging off, replaces the
            // buffer; a trace value of -30 dB becomes 0.001.
            if (!AverageState || (AverageCounter == 1))
            {
                for (int idx = 0; idx < fftLenAcq; idx++) // First span
                {
                    m_avgMgrSqr[idx]
                      = (float)Math.Pow(10, m_traceSegments[0].Y[idx] / 10); //Get the linear value, do averaging, then convert back to dB values after averaging
                }
            }
            else
            {
                // Later repeats are combined with the stored value in the linear domain, using the
                // counter and the method chosen in SetupTask.
                for (int idx = 0; idx < fftLenAcq; idx++)
                {
                    float y_idx = (float)Math.Pow(10, m_traceSegments[0].Y[idx] / 10); //Get the linear value, do averaging, then convert back to dB values after averaging
                    m_avgMgrSqr[idx]
                        = (float)AveragingRemove.DoAverage(y_idx, m_avgMgrSqr[idx], AverageCounter, avgMethod);
                }
            }
        }

        private void MergeTrace()
        {
            // In the full-span case the first step gives its upper extraPning bins, middle steps
            // give all fftLength bins, and the last gives its lowest extraPning + 9. For fftLength
            // 4000 and AcquisitionNumber 9, extraPning = (32000 - 7 * 4000) / 2 = 2000. Step 0
            // fills 0..1999, step k from 1 to 7 starts at 2000 + 4000(k - 1), and step 8 fills
            // 30000..32008.
            if (TotalSpan == 320.09E6)
            {   //Entire spectrum PowerMeas
                int fftLength = (int)(IFBW / ResolutionBW);
                int extraPning = (ENTIRE_SPECTRUM_POINTS - (AcquisitionNumber - 2) * fftLength)/ 2;
                int extraPpos = extraPning + 9;

                int startIdx = fftLength - extraPning;
                int numPoints = fftLength - extraPpos;
                if (m_acqCount == 0)
                    for (int i = 0; i < extraPning; i++)
                        m_integSpectrum[i] = m_avgMgrSqr[i + startIdx];
                else if (m_acqCount == AcquisitionNumber - 1)
                    for (int i = 0; i < extraPpos; i++)
                        m_integSpectrum[i + fftLength * (AcquisitionNumber - 2) + extraPning] = m_avgMgrSqr[i];
                else
                    for (int i = 0; i < fftLength; i++)
                        m_integSpectrum[i + fftLength * (m_acqCount - 1) + extraPning] = m_avgMgrSqr[i];               
            }
            else
            {
                // With a single acquisition, the first TotalSpan / ResolutionBW bins are copied
                // directly; for example, 20 MHz at 10 kHz copies 2000 bins.
                if (AcquisitionNumber == 1)         //ibw is not able to cover entire bw, neither spectrum to PownerMeas
                {
                    int numPoints = (int)(TotalSpan / ResolutionBW);
                    for (int i = 0; i < numPoints; i++)
                        m_integSpectrum[i] = m_avgMgrSqr[i];
                }
                else
                {
                    // With several steps in a partial span, the first step drops its lowest 100
                    // bins, middle steps are copied whole, and the last keeps its first fftLength
                    // - 91 bins. With fftLength 4000 and AcquisitionNumber 3, step 0 fills
                    // 0..3899, step 1 fills 3900..7899, and step 2 fills 7900..11808.
                    int fftLength = (int)(IFBW / ResolutionBW);
                    int extraPNin = 100;
                    int extraPning = fftLength - extraPNin;

                    int extraPNi = 91;
                    int extraPni = fftLength - extraPNi;

                    int startIdx = extraPning + (m_acqCount - 1) * fftLength;

                    //The first acquisition
                    if (m_acqCount == 0)
                    {
                        for (int i = 0; i < extraPning; i++)
                        {
                            m_integSpectrum[i] = m_avgMgrSqr[extraPNin + i];
                        }
                    }
                    else if (m_acqCount == AcquisitionNumber - 1)
                    {
                        for (int i = startIdx; i < startIdx + extraPni; i++)
                        {
                            m_integSpectrum[i] = m_avgMgrSqr[i - startIdx];
                        }
                    }
                    else
                        for (int i = startIdx; i < startIdx + fftLength; i++)
                        {
                            m_integSpectrum[i] = m_avgMgrSqr[i - startIdx];
                        }
                }
            }
        }

        private void CalculatePowers()
        {
            double totalPower = 0.0;
            // The channel count truncates, so a partial channel at the top of the span gets no
            // entry; 320.09 MHz / 6 MHz gives 53.
            int numChannelBWBins = (int)(TotalSpan / ChanBW);
            var temp = new double[numChannelBWBins];
            // Each later ChanPowers[i] write goes through the getter into this same array.
            ChanPowers = new double[numChannelBWBins];

            int lengthCalc;
            for (int i = 0; i < numChannelBWBins; i++)
            {
                temp[i] = 0.0;
                ChanPowers[i] = double.NaN;
            }

            //Find out how many points in m_integSpectrum are valid to be calculated.
            lengthCalc = 0;
            // lengthCalc leaves nine points past its end for the ten-bin sums below: in the
            // full-span case, 32000 summed points read up to index 32008, and TotalSpan /
            // ResolutionBW - 9 does the same for one acquisition. The multi-step case stops 200
            // points short.
            if (TotalSpan == 320.09E6)
                lengthCalc = ENTIRE_SPECTRUM_POINTS;
            else
            {
                if (AcquisitionNumber == 1)
                {
                    lengthCalc = (int)(TotalSpan / ResolutionBW) - 9;
                }
                else //AcquisitionNumber > 1
                {
                    lengthCalc = (int)(TotalSpan / ResolutionBW) - 200;
                }
            }

            //Convert bin power to dB, also support the general calculation of 
            //total power and channel powers.
            for (int i = 0; i < lengthCalc; i++)
            {
                //update total power for mult-channel
                totalPower = totalPower + m_integSpectrum[i];
                
                //calculate power per channel bin
                int j = (int)((i * ResolutionBW) / ChanBW);
                // Each bin's linear power is added to the total and to its channel before the bin
                // is overwritten; bins beyond the last whole channel count only toward the total.
                // With 10 kHz RBW and 6 MHz channels, bins 0..599 go to channel 0 and bin 600
                // starts channel 1.
                if (j < numChannelBWBins)
                    temp[j] = temp[j] + m_integSpectrum[i];

                //convert to dB
                double sum0To10 = 0;
                // Each bin is replaced by the dB value of the sum of itself and the next nine.
                // Because i rises, bins i+1..i+9 are still linear when read. The sum spans ten
                // RBW, for example 100 kHz at 10 kHz RBW.
                for (int jj = 0; jj < 10; jj++)
                {
                    sum0To10 += m_integSpectrum[i + jj];
                }
                m_integSpectrum[i] = (float) (10.0*Math.Log10(sum0To10));
            }

            // A zero total gives negative infinity from Log10, whereas channels with a zero sum
            // are reported as NaN below.
            TotalPower = 10.0 * Math.Log10(totalPower);

            for (int i = 0; i < numChannelBWBins; i++)
            {
                if (temp[i] != 0)
                {
                    ChanPowers[i] = 10.0 * Math.Log10(temp[i]);
                }
                else
                {
                    ChanPowers[i] = double.NaN;
                }
            }
        }
        #endregion
    }
}
