/*
 * Builds a WLAN spectrum from IQ captures, either from the acquisition handler or replayed from a
 * text file. Each capture is turned into a spectrum by the shared FFT directive and the sweep
 * processor, optionally averaged in linear power, and then merged into m_avgSpectrum. For hardware
 * captures, ExecuteTask resets the counters and starts the handler, and each finished capture
 * comes back through ExecutePostAcqProcess to ProcessResult. ProcessResult either re-runs the
 * handler for another average, steps the centre frequency for the next capture, or finishes.
 * Finishing computes the occupied bandwidth when allowed, restores the centre frequency and raises
 * FftSpectrumCompleted. m_acqCount, AverageCounter, currAcqStart, lenPerAcq and totalLen carry the
 * progress from one pass to the next.
 */
using System;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;
using System.IO;
using Agilent.SA.GPSA;
using Agilent.Common.MemoryManager;
using Keysight.Ccl.Api;

namespace Agilent.SA.MAC
{
    public class WlanFftSemMac : MacIQMeasBase
    {
        /// <summary>
        /// Zero-based index of the stepped capture being processed. ProcessResult advances it and
        /// MergeTrace uses it to place the new segment, so ExecuteTask, AbortTask and the end of
        /// ProcessResult reset it to 0.
        /// </summary>
        protected int m_acqCount;
        /// <summary>
        /// Static, so one directive is shared by every instance: Initialize and CalculateSpectrum
        /// create it only when it is null, and Dispose on any instance disposes it and sets it to
        /// null for all.
        /// </summary>
        public static XobtFftDirective m_fftDirective;

        // fft sweep processor
        public readonly SweepParms m_sweepParams;
        /// <summary>
        /// Converts blocks of interleaved I/Q floats into points of m_traceSegments[0];
        /// CalculateSpectrum sets it up again with the directive's current spec on every call.
        /// </summary>
        public FftSweepProcessor m_converter;

        /// <summary>
        /// Interleaved I/Q floats of one capture, so Length is twice the complex point count.
        /// </summary>
        public readonly ArraySegmentEx<float> m_acqData = new ArraySegmentEx<float>();

        /// <summary>
        /// Merged spectrum in dB across all stepped captures; the SemSpectrumV variable holds a
        /// reference to this same segment, and CalculateObw reads from it.
        /// </summary>
        private readonly ArraySegmentEx<float> m_avgSpectrum = new ArraySegmentEx<float>();
        /// <summary>
        /// Scratch buffer for the linear powers of the points inside the OBW window.
        /// </summary>
        private readonly ArraySegmentEx<float> m_avgSpectrumLinearForObw = new ArraySegmentEx<float>();
        /// <summary>
        /// Spectrum of the current capture: dB values, or running linear averages while averaging
        /// is on; MergeTrace converts it and copies it into m_avgSpectrum.
        /// </summary>
        public readonly ArraySegmentEx<float> m_instSpectrum = new ArraySegmentEx<float>();
        /// <summary>
        /// Single trace filled by m_converter; AverageTrace reads its Y values as dB.
        /// </summary>
        public readonly Spectrum[] m_traceSegments;

        /// <summary>
        /// Complex point count that m_acqData is sized for; the buffer reserves twice this many
        /// floats.
        /// </summary>
        public const int MAX_ACQ_POINTS = 2000000;
        public const int ENTIRE_SPECTRUM_POINTS = 5001;
        public const int ENTIRE_LONG_SPECTRUM_POINTS = 5005;
        /// <summary>
        /// Each per-capture length is about 5000/N + 1 for N captures. For N = 2 and 4, segments
        /// share one boundary point, so 2 × 2500 + 1 = 4 × 1250 + 1 = 5001. For N = 3, 5, 7 and 11,
        /// segments are butted end to end, giving 3 × 1667 = 5001 and 5 × 1001 = 7 × 715 = 11 × 455
        /// = 5005.
        /// </summary>
        public const int DFT_LENGTH_1ACQ = 5001;
        public const int DFT_LENGTH_2ACQ = 2501;
        public const int DFT_LENGTH_3ACQ = 1667;
        public const int DFT_LENGTH_4ACQ = 1251;
        public const int DFT_LENGTH_5ACQ = 1001;
        public const int DFT_LENGTH_7ACQ = 715;
        public const int DFT_LENGTH_11ACQ = 455;

        /// <summary>
        /// Length of the merged spectrum, set on the first pass of a measurement: 5001 for up to
        /// four captures, 5005 above that, or a value derived from the segment centre frequencies
        /// when AcquisitionNumber is 6.
        /// </summary>
        public int totalLen;
        /// <summary>
        /// Points in one capture's trace, from CalculateSpecLength; AcquisitionNumber 6 keeps only
        /// a fifth of them.
        /// </summary>
        public int lenPerAcq;
        /// <summary>
        /// In AcquisitionNumber 6, the number of points the fifth capture contributes, counting the
        /// shared boundary point; set in MergeTrace.
        /// </summary>
        public int len100MHz;
        /// <summary>
        /// Write position in m_avgSpectrum. In the butt-joined layouts it is the next free index;
        /// in AcquisitionNumber 6 it is the index of the last written point.
        /// </summary>
        public int currAcqStart;

        #region names

        /// <summary>
        /// Keys of the m_Variables entries registered in ConstructVariables and read by the typed
        /// properties at the end of the class.
        /// </summary>
        public class NameStrings {
            public const string CaptureSuccess = "CaptureSuccess";
            public const string SemSpectrumV = "SemSpectrumV";
            public const string ChannelSpan = "ChannelSpan";
            public const string AcquisitionNumber = "AcquisitionNumber";
            public const string ObwEnable = "ObwEnable";
            public const string OccBwPctPwr = "OccBwPctPwr";
            public const string ObwSpan = "ObwSpan";
            public const string TraceSpan = "TraceSpan";
            public const string OccupiedBwResult = "OccupiedBwResult";
            public const string RadioStandard = "RadioStandard";
            public const string CenterFreqSeg1 = "CenterFreqSeg1";
            public const string CenterFreqSeg2 = "CenterFreqSeg2";
        }

        #endregion

        /// <summary>
        /// Raised when a capture fails (CaptureSuccess false) and when a full measurement
        /// completes; the completion path skips it after an abort.
        /// </summary>
        public event EventHandler FftSpectrumCompleted;

        /// <summary>
        /// Of m_sweepParams, only Span, FftWidth, CenterFrequency and DataAmount are changed later
        /// (in ProcessResult, ProcessReadData and CalculateSpectrum); the other values set here
        /// reach every trace through SetupMetaData and SetupTraceObject.
        /// </summary>
        public WlanFftSemMac()
        {
            m_acqCount = 0;
            currAcqStart = 0;
            m_sweepParams = new SweepParms
            {
                RbwShape = RbwShape.Gaussian,
                FftPerSpan = 1,
                AcquisitionTech = AcquisitionTech.VectorFFT,
                Detector1 = Detector.Normal,
                ResolutionBW = 100e3,
                VbwAvgType1 = AverageType.Voltage_RMS,
                VideoBW1 = 30e3,
                TotalAtten = 0,
                PreampState = false,
                PreampBand = PreampBand.Std_HighBand,
                PhaseNoiseOpt = PhaseNoiseOpt.LowPhaseNoise,
                SweptIfGain = LowHigh.Low,
                FftIfGain = FftIfGainUI.Normal,
                RflOffset = 0,
                ExtAmpGain = 0,
                TriggerType = Agilent.SA.Types.TriggerSource.TriggerFreeRun,
                TriggerDelay = 0,
                TriggerLevel = 0,
                TriggerSlope = Slope.LowToHigh
            };
            m_sweepParams.SAInputOutputs.DCCoupled = false;
            m_sweepParams.SAInputOutputs.ExternalReferenceFrequency = 100e6 / 10.0;
            m_sweepParams.SAInputOutputs.RFSignalInput = Types.RFSignalInput.Port1;

            // The trace starts with 5001 points; SetupTraceObject resizes it to lenPerAcq whenever
            // the count differs.
            m_traceSegments = new Spectrum[1];
            m_traceSegments[0] = new Spectrum(ENTIRE_SPECTRUM_POINTS)
            {
                AverageType = AverageType.Voltage_RMS,
                MetaData = new SpectrumMetaData()
            };


        }

        protected override void ConstructVariables()
        {
            base.ConstructVariables();

            // These defaults are what the properties return until changed: one capture, no
            // averaging, and 99 % OBW power over 25 MHz inside a 60 MHz trace. ExecuteTask
            // overwrites the OccupiedBwResult default with -999.
            m_Variables.Add(NameStrings.CaptureSuccess, false);
            m_Variables.Add(NameStrings.ChannelSpan, 20.0e6);
            // Stores a reference to m_avgSpectrum, so readers of SemSpectrumV see the merged
            // spectrum as it is rewritten.
            m_Variables.Add(NameStrings.SemSpectrumV, m_avgSpectrum);

            m_Variables.Add("Average Counter", 0);
            m_Variables.Add("Average Number", 1);
            m_Variables.Add("Average State", false);

            m_Variables.Add(NameStrings.AcquisitionNumber, 1);
            m_Variables.Add(NameStrings.ObwEnable, false);
            m_Variables.Add(NameStrings.OccBwPctPwr, 99.0);
            m_Variables.Add(NameStrings.TraceSpan, 60.0e6);
            m_Variables.Add(NameStrings.ObwSpan, 25.0e6);
            m_Variables.Add(NameStrings.OccupiedBwResult, 20.0e6);
            m_Variables.Add(NameStrings.RadioStandard, WLANRadioStandard.Ieee802_11ax160MhzMcsRange);
            // The segment centre frequencies are read only for AcquisitionNumber 6, to size the
            // merged spectrum and in its merge branch.
            m_Variables.Add(NameStrings.CenterFreqSeg1, 5210.0e6);
            m_Variables.Add(NameStrings.CenterFreqSeg2, 5450.0e6);
        }

        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);

            // Buffers get their capacity here and start with length 0; ProcessResult and
            // ProcessReadData set the working lengths.
            AllocSegment(m_acqData, MAX_ACQ_POINTS * 2).Resize(0);
            AllocSegment(m_instSpectrum, ENTIRE_LONG_SPECTRUM_POINTS).Resize(0);
            
            // Reserves 6006 points, which is more than the 5005 used for over four captures.
            AllocSegment(m_avgSpectrum, ENTIRE_SPECTRUM_POINTS + 1005).Resize(0);
            AllocSegment(m_avgSpectrumLinearForObw, ENTIRE_LONG_SPECTRUM_POINTS).Resize(0);
        }

        protected override void ExecuteTask()
        {
            // ObwResult stays -999 unless CalculateObw finds both edges during this run.
            ObwResult = -999;
            m_acqCount = 0;
            currAcqStart = 0;
            // AverageCounter is 1-based. A value of 1 together with m_acqCount 0 is what makes
            // ProcessResult size and clear the buffers.
            AverageCounter = 1;
            CaptureSuccess = true;

            // File replay goes through ReadIQDataFromFile and ProcessReadData. Otherwise the
            // handler runs, and its data is handled in ProcessResult through
            // ExecutePostAcqProcess.
            if (DataSourceLocationType == PhysicsEnums.LocationType.File)
            {
                ReadIQDataFromFile();
            }
            else if (!m_Aborted && m_IQAcqHandler != null)
            {
                m_IQAcqHandler.Execute();
            }
        }

        protected virtual void ReadIQDataFromFile()
        {
            if (DataSourceLocationType == PhysicsEnums.LocationType.File
                && DataSourceSimulationType == PhysicsEnums.SimulationType.Replay)
            {
                if (File.Exists(DataSourceLocation))
                {
                    // The file is read twice: first to count lines, then to parse them. The first
                    // line holds the sample interval and each later line holds one float of
                    // interleaved I/Q data.
                    int lines = 0;
                    var fread = new StreamReader(DataSourceLocation);
                    while (fread.ReadLine() != null)
                    {
                        lines++;
                    }
                    fread.Close();
                    // Requires at least one data line and an odd line count, which means an even
                    // number of floats. For example, 5 lines give an interval plus 4 floats, i.e.
                    // 2 I/Q pairs. If the check fails, m_acqData keeps its previous content and
                    // ProcessReadData still runs.
                    if ((lines > 1) && (lines % 2 != 0))
                    {
                        fread = File.OpenText(DataSourceLocation);
                        string temp = fread.ReadLine();
                        m_IQAcqHandler.SampleInterval = Convert.ToDouble(temp);

                        m_acqData.Resize(lines - 1);
                        for (int i = 0; i < lines - 1; i++)
                        {
                            string acqDataStr = fread.ReadLine();
                            m_acqData[i] = (float)Convert.ToDouble(acqDataStr);
                        }
                        fread.Close();
                    }
                    ProcessReadData();
                }
                else
                {
                    // A missing file posts a disk error carrying the path, if a message service is
                    // registered; the completed event below still fires unless aborted.
                    var err = InstrumentServiceProvider.GetService<IMessageService>();
                    err?.PostErrorMsg(ScpiStatusNumber.DiskError, DataSourceLocation);
                }

                if (!m_Aborted)
                {
                    // Fires after ProcessReadData has already raised FftSpectrumCompleted, so a
                    // replay signals both events.
                    SafeInvokeCompletedEvent(this, EventArgs.Empty);
                }

            }
        }

        protected virtual void ProcessReadData()
        {
            m_Variables["ErrorsAndWarnings"].Value = m_IQAcqHandler.ErrorsAndWarnings;
            m_Variables["ActualIFBW"].Value = IFBW;
            // Time and point count come from the file data: pairs = Length / 2 and time =
            // SampleInterval × pairs. For example, 4 floats at 1e-8 s give 2 points and 2e-8 s.
            m_Variables["ActualAcqTime"].Value = m_IQAcqHandler.SampleInterval * m_acqData.Length / 2;
            m_Variables["ActualAcquisitionPoints"].Value = m_acqData.Length / 2;
            m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;

            lenPerAcq = CalculateSpecLength();
            // Both buffers are set to 5005 points whatever AcquisitionNumber is, unlike the
            // mode-dependent sizing in ProcessResult.
            if (m_instSpectrum.Length != ENTIRE_LONG_SPECTRUM_POINTS)
            {
                m_instSpectrum.Resize(ENTIRE_LONG_SPECTRUM_POINTS);
            }

            if (m_avgSpectrum.Length != ENTIRE_LONG_SPECTRUM_POINTS)
            {
                m_avgSpectrum.Resize(ENTIRE_LONG_SPECTRUM_POINTS);
            }

            // Here the FFT width is ChannelSpan plus 1 MHz, whereas ProcessResult derives it from
            // lenPerAcq.
            m_sweepParams.FftWidth = ChannelSpan + 1e+06;
            m_sweepParams.Span = ChannelSpan;
            m_sweepParams.CenterFrequency = m_IQAcqHandler.CenterFrequency;

            // Only one spectrum is computed from the file. Since ExecuteTask set m_acqCount to 0,
            // MergeTrace places it at the start of m_avgSpectrum, and no frequency stepping
            // follows.
            CalculateSpectrum();

            AverageTrace();
            MergeTrace();

            if (!m_Aborted)
            {
                EventHelper.SafeInvokeEvent(FftSpectrumCompleted, this, null);
            }


        }

        protected override void SetupParameterForIqAcqHandler()
        {
            base.SetupParameterForIqAcqHandler();

            // After the base setup, the handler's second-segment frequency is set equal to its
            // centre frequency.
            m_IQAcqHandler.Segment2Frequency = m_IQAcqHandler.CenterFrequency;
        }

        protected override void ExecutePostAcqProcess()
        {
            // On the hardware path, every finished capture, including each repeated average, is
            // handled by ProcessResult.
            ProcessResult();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_fftDirective != null)
            {
                m_fftDirective.Dispose();
            }

            // Clears the static shared directive even when disposing is false, so the next
            // Initialize or CalculateSpectrum on any instance creates a new one.
            m_fftDirective = null;

            base.Dispose(disposing);
        }

        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);

            //
            // FFT converter
            //

            if (m_fftDirective == null)
            {
                // Created only when no instance already holds one; the next line registers this
                // instance's observer on it on every Initialize.
                m_fftDirective = new XobtFftDirective(PlatformDatabase, ArrayManagerObserver, Types.FftConfigType.NoOverlapFft);
            }

            m_fftDirective.AddParentArrayManagerObserver(ArrayManagerObserver);

            // Each Initialize creates a new converter, replacing any earlier one of this instance.
            m_converter = new FftSweepProcessor(ArrayManagerObserver, false);
            m_converter.AddParentArrayManagerObserver(ArrayManagerObserver);

        }

        #region enable
        public override bool Enabled
        {
            get => m_Enabled;
            set
            {
                base.Enabled = value;

                if (value)
                {
                    PrepareResources();
                }
                else
                {
                    ReleaseResources();
                }
            }
        }

        #endregion

        protected override void AbortTask()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "AbortTask", "in wlanFftSemMac");
            // Setting m_Aborted makes ProcessResult return at once and suppresses the completion
            // events. Resetting the counters makes the next run start at the first capture and at
            // the start of m_avgSpectrum.
            m_Aborted = true;
            m_acqCount = 0;
            currAcqStart = 0;
            base.AbortTask();
        }
        /// <summary>
        /// Setup the given metadata with time, frequency, and amplitude info from the current
        /// state of the analyzer.
        /// </summary>
        /// <param name="metaData"></param>
        private void SetupMetaData(SpectrumMetaData metaData)
        {
            metaData.xscaleType = ScaleType.Swept;

            // Sweep-time-dependent factors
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
            // The constructor sets DCCoupled to false, so the metadata reports AC coupling unless
            // that setting is changed.
            metaData.inputCoupling = (m_sweepParams.SAInputOutputs.DCCoupled) ? InputCoupling.DC : InputCoupling.AC;
            metaData.fftWidth = m_sweepParams.FftWidth;
            metaData.extRefFreq = m_sweepParams.SAInputOutputs.ExternalReferenceFrequency;
            metaData.signalInput = m_sweepParams.SAInputOutputs.RFSignalInput;
            metaData.rflOffset = m_sweepParams.RflOffset;
            metaData.extAmpGain = m_sweepParams.ExtAmpGain;
        }

        /// <summary>
        /// Setup the given trace for data of the given length, with time, frequency, and amplitude
        /// info from the given acquisition.
        /// </summary>
        /// <param name="trace"></param>
        private void SetupTraceObject(Spectrum trace)

        {
            // Drop any data in the trace from prior use.
            trace.ClearScans();
            // The metadata object is filled in place and assigned back to the trace further down.
            var md = trace.MetaData;
            SetupMetaData(md);

            // Set this property to zero to make sure Resize doesn't try to preserve any
            // valid data that might be in the trace.
            trace.NumValidPoints = 0;

            // And set up the trace for the amount of data we expect.
            if (trace.NumPoints != m_sweepParams.DataAmount)
            {
                // DataAmount is lenPerAcq, which CalculateSpectrum sets just before this call, so
                // the trace gets one point per spectrum bin of the capture.
                trace.Resize(m_sweepParams.DataAmount);
            }

            trace.MetaData = md;
            trace.AverageType = m_sweepParams.VbwAvgType1;

            trace.AcquisitionTech = m_sweepParams.AcquisitionTech;
            trace.Vbw = m_sweepParams.VideoBW1;

            trace.Rbw = m_sweepParams.ResolutionBW;
            trace.RbwShape = m_sweepParams.RbwShape;
            trace.Span = m_sweepParams.Span;
            // The centre frequency is the handler's current one, which ProcessResult steps, so
            // each stepped capture's trace gets its own frequency axis.
            trace.SetCFSpan(m_sweepParams.CenterFrequency, m_sweepParams.Span);



            trace.SweepTime = m_sweepParams.SweepTime;
            trace.DetectorMode = m_sweepParams.Detector1;

        }

        /// <summary>
        /// Maps AcquisitionNumber to points per capture; any value not listed, such as 1, 8 or 12,
        /// falls back to 5001. For example, 7 gives 715, and 6 gives 5005 because that layout later
        /// keeps only every fifth point.
        /// </summary>
        public int CalculateSpecLength()
        {
            int specLen = ENTIRE_SPECTRUM_POINTS;
            switch (AcquisitionNumber)
            {
                case 2:
                    specLen = DFT_LENGTH_2ACQ;
                    break;
                case 3:
                    specLen = DFT_LENGTH_3ACQ;
                    break;
                case 4:
                    specLen = DFT_LENGTH_4ACQ;
                    break;
                case 5:
                    specLen = DFT_LENGTH_5ACQ;
                    break;
                case 6:
                    specLen = ENTIRE_LONG_SPECTRUM_POINTS;
                    break;
                case 7:
                    specLen = DFT_LENGTH_7ACQ;
                    break;
                case 11:
                    specLen = DFT_LENGTH_11ACQ;
                    break;
            }
            return specLen;
        }
        /// <summary>
        /// Calculates the spectrum from the complex time data gathered
        /// </summary>
        public void CalculateSpectrum()
        {
            int i;

            // Lazy creation covers the case where Dispose on another instance has cleared the
            // shared directive.
            if (m_fftDirective == null)
            {
                m_fftDirective = new XobtFftDirective(PlatformDatabase, ArrayManagerObserver, Types.FftConfigType.NoOverlapFft);
                m_fftDirective.AddParentArrayManagerObserver(ArrayManagerObserver);
            }

            // DataAmount must be set before SetupTraceObject sizes the trace from it and before
            // the directive is configured.
            m_sweepParams.DataAmount = lenPerAcq;
            SetupTraceObject(m_traceSegments[0]);
            m_fftDirective.ConfigureFFtDirective(m_sweepParams, ActualIFBw, m_acqData.Length);

            // InpLength serves as the complex-sample count per FFT block, so each block spans 2 ×
            // InpLength floats of interleaved data.
            int fftSpecDecimationFactor = m_fftDirective.InpLength;

            int totalPts = m_acqData.Length;
            // the actual data starts after headerlen points and ends before tail end point
            // adc oversamples so that length of pts usually exceed dftLength by the factor decimationFactor

            float[] acqDataArray = m_acqData.InnerArray();
            // The raw array plus the segment's lower bound is passed to the converter, so the
            // offsets computed below are relative to the segment start.
            int acqDataOffset = m_acqData.InnerLowerBound;


            m_converter.Setup(m_fftDirective.Spec, m_traceSegments);

            // an ifft execution on fftSpan, dftLength can generate (dftLength / decimationFactor) point
            // < decimationFactor> adjacent point can be averaged to obtain final average
            int loopCount = (int)Math.Ceiling(totalPts / (double)(fftSpecDecimationFactor * 2));

            // The converter receives writeBackSpecStart + 1, which is 1, 2, 3 and so on for
            // successive blocks.
            int writeBackSpecStart = 0;  // is per decimated fft sweep, for example is fixed for decimationFactor contigous average

            // keep fftSpecDecimationFactor point as the margin to prevent access violation for m_acqData access
            int margin = totalPts - 2 * fftSpecDecimationFactor;

            // The block count is the float count divided by the floats per block, rounded up.
            for (i = 0; i < loopCount; i++)
            {
                int inpOffset = i * 2 * fftSpecDecimationFactor;  // each spec calculation start from this point
                                                                  // ensure inpOffset is starting with I data

                if (inpOffset % 2 == 1)
                {
                    inpOffset--;
                }

                // Clamping the last block's start to the margin makes it end exactly at the data
                // end, overlapping the previous block rather than running past it. For example,
                // 10000 floats with InpLength 3000 give 6000-float blocks, 2 of them, starting at
                // 0 and at min(6000, 4000) = 4000.
                inpOffset = Math.Min(inpOffset, margin);

                // specwidth is span per decimated sweep
                m_converter.Execute(acqDataArray, acqDataOffset + inpOffset, 2 * fftSpecDecimationFactor, 1, writeBackSpecStart + 1, double.MinValue);

                writeBackSpecStart++;
            }

        }


        public virtual void ProcessResult()
        {

            // After an abort, returns without touching state or raising events.
            if (m_Aborted)
            {
                return;
            }
            // Each of the three failure checks sets CaptureSuccess to false and raises
            // FftSpectrumCompleted; the last two also put the handler back on the base
            // CenterFrequency.
            if (m_IQAcqHandler == null)
            {
                CaptureSuccess = false;
                EventHelper.SafeInvokeEvent(FftSpectrumCompleted, this, null);
                return;
            }
            if (m_IQAcqHandler.DataFloat == null)
            {
                CaptureSuccess = false;
                m_IQAcqHandler.CenterFrequency = CenterFrequency;
                EventHelper.SafeInvokeEvent(FftSpectrumCompleted, this, null);
                return;
            }
            if (m_IQAcqHandler.ActualAcquisitionPoints == 0)
            {
                CaptureSuccess = false;
                m_IQAcqHandler.CenterFrequency = CenterFrequency;
                EventHelper.SafeInvokeEvent(FftSpectrumCompleted, this, null);
                return;
            }


            // Copies 2 floats per complex point from the handler; for example, 1000 points fill
            // 2000 floats.
            m_acqData.Resize(2 * m_IQAcqHandler.ActualAcquisitionPoints);

            for (int iArr = 0; iArr < m_acqData.Length; iArr++)
            {
                m_acqData[iArr] = m_IQAcqHandler.DataFloat[iArr];
            }
            // Sizing happens only on the first average of the first capture, so later passes
            // accumulate into and append to the same buffers.
            if ((m_acqCount == 0) && (AverageCounter == 1))
            {
                totalLen = ENTIRE_SPECTRUM_POINTS;
                lenPerAcq = CalculateSpecLength();
                if (AcquisitionNumber <= 4)
                {
                    totalLen = ENTIRE_SPECTRUM_POINTS;
                }
                else if (AcquisitionNumber == 6)
                {
                    // In this layout, each capture keeps lenPerAcq / 5 = 1001 points across
                    // ChannelSpan, and totalLen scales that by acqBw / ChannelSpan, subtracts 5
                    // and rounds by adding 0.5 and truncating. For example, with the default
                    // segment centres and ChannelSpan 130 MHz, acqBw is 520 MHz and 1001 × 4 − 4.5
                    // = 3999.5 gives 3999.
                    double acqBw = CenterFreqSeg2 - CenterFreqSeg1 + 2.8e8;
                    totalLen = (int)((lenPerAcq / 5) * acqBw / ChannelSpan - 5.0 + 0.5);

                }
                else if (AcquisitionNumber > 4)
                {
                    totalLen = ENTIRE_LONG_SPECTRUM_POINTS;
                }

                if (m_avgSpectrum.Length != totalLen)
                {
                    m_avgSpectrum.Resize(totalLen);
                }
                m_avgSpectrum.Clear();
                if (AcquisitionNumber == 6)
                {
                    // Keeps one point in five of the 5005-point trace, so the per-capture buffer
                    // is 1001 points long.
                    if (m_instSpectrum.Length != lenPerAcq / 5)
                    {
                        m_instSpectrum.Resize(lenPerAcq / 5);
                    }
                }
                else if (m_instSpectrum.Length != lenPerAcq)
                {
                    m_instSpectrum.Resize(lenPerAcq);
                }

                m_instSpectrum.Clear();
            }



            m_Variables["ErrorsAndWarnings"].Value = m_IQAcqHandler.ErrorsAndWarnings;
            m_Variables["ActualIFBW"].Value = m_IQAcqHandler.IFBW;
            m_Variables["ActualAcqTime"].Value = m_IQAcqHandler.AcquisitionTime;
            m_Variables["ActualAcquisitionPoints"].Value = m_IQAcqHandler.ActualAcquisitionPoints;
            m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;

            // fftWidth = ChannelSpan × L / (L − 1) and fftOutWidth = (ChannelSpan / (L − 1)) × L
            // are equal in exact arithmetic, so the comparison only keeps the larger one after
            // rounding. For example, L = 5001 and ChannelSpan 20 MHz give 4 kHz bins and a width
            // of 20.004 MHz.
            double r = (lenPerAcq - 1) / (double)lenPerAcq;
            double fftWidth = ChannelSpan / r;
            double fftBinDeltaF = ChannelSpan / (lenPerAcq - 1);
            double fftOutWidth = fftBinDeltaF * lenPerAcq;
            if (fftWidth < fftOutWidth)
            {
                fftWidth = fftOutWidth;
            }
            m_sweepParams.FftWidth = fftWidth;
            m_sweepParams.Span = ChannelSpan;
            // The centre frequency comes from the handler, which this method steps between
            // captures.
            m_sweepParams.CenterFrequency = m_IQAcqHandler.CenterFrequency;

            CalculateSpectrum();
            AverageTrace();
            // While averaging, the same frequency is captured again until AverageCounter reaches
            // AverageNumber, and MergeTrace runs only after the last average. For example,
            // AverageNumber 3 gives three captures per frequency, with counters 1, 2 and 3.
            if ((AverageState == true) && (AverageCounter < AverageNumber))
            {
                AverageCounter++;
                m_IQAcqHandler.Execute();
                return;
            }
            MergeTrace();
            // Outside AcquisitionNumber 6, there are AcquisitionNumber captures spaced ChannelSpan
            // apart, with m_acqCount running from 0 to N − 1. For example, N = 3 and 20 MHz give
            // captures at f, f + 20 MHz and f + 40 MHz.
            if(AcquisitionNumber != 6)
            {
                if ((m_acqCount >= AcquisitionNumber - 1) == false)
                {
                    // Clearing the current spectrum and setting AverageCounter back to 1 makes the
                    // next capture's average start fresh.
                    m_instSpectrum.Clear();
                    m_acqCount++;
                    AverageCounter = 1;
                    m_IQAcqHandler.CenterFrequency = m_IQAcqHandler.CenterFrequency + ChannelSpan;
                    m_IQAcqHandler.Execute();
                    return;
                }
            }
            else
            {
                // AcquisitionNumber 6 takes six captures: three steps of ChannelSpan, then a step
                // of exactly 100 MHz from m_acqCount 3 to 4, then a final ChannelSpan step.
                // MergeTrace at m_acqCount 4 skips the overlap that the shorter step creates.
                if(m_acqCount < 3)
                {
                    m_instSpectrum.Clear();
                    m_acqCount++;
                    AverageCounter = 1;
                    m_IQAcqHandler.CenterFrequency = m_IQAcqHandler.CenterFrequency + ChannelSpan;
                    m_IQAcqHandler.Execute();
                    return;
                }
                else if (m_acqCount == 3)
                {
                    m_instSpectrum.Clear();
                    m_acqCount++;
                    AverageCounter = 1;
                    m_IQAcqHandler.CenterFrequency = m_IQAcqHandler.CenterFrequency + 100.0e6;
                    m_IQAcqHandler.Execute();
                    return;
                }
                else if (m_acqCount == 4)
                {
                    m_instSpectrum.Clear();
                    m_acqCount++;
                    AverageCounter = 1;
                    m_IQAcqHandler.CenterFrequency = m_IQAcqHandler.CenterFrequency + ChannelSpan;
                    m_IQAcqHandler.Execute();
                    return;
                }

            }

            // OBW is computed only for up to three captures, and CalculateObw also requires a
            // 5001-point merged spectrum.
            if(AcquisitionNumber <= 3)
            {
                CalculateObw();
            }
            
            // Resets so the next run starts at the first capture, with the handler back on the
            // base centre frequency.
            m_acqCount = 0;
            currAcqStart = 0;
            AverageCounter = 1;
            m_IQAcqHandler.CenterFrequency = CenterFrequency;

            if (!m_Aborted)
            {
                EventHelper.SafeInvokeEvent(FftSpectrumCompleted, this, null);
            }
            


        }

        protected virtual void OnFftSpectrumCompleted()
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a null reference.
            EventHandler localEvent = FftSpectrumCompleted;

            if (localEvent != null)
            {
                EventHelper.SafeInvokeEvent(localEvent, this, null);
            }


        }

        private void AverageTrace()
        {
            // Without averaging, the trace's dB values are copied straight in. AcquisitionNumber 6
            // takes Y[0], Y[5], … Y[5000], i.e. 1001 of the 5005 points.
            if (AverageState == false || AverageNumber==1)
            {
                if (AcquisitionNumber == 6)
                {
                    for (int i = 0, j = lenPerAcq / 5; i < j; i++)
                    {
                        m_instSpectrum[i] = (float)m_traceSegments[0].Y[i * 5];
                    }
                }
                else
                {
                    for (int i = 0; i < lenPerAcq; i++)
                    {
                        m_instSpectrum[i] = (float)m_traceSegments[0].Y[i];
                    }
                }
                
            }
            else if (AverageState == true)
            {
                // With averaging, each dB value is converted to linear power (for example, −30 dB
                // becomes 0.001) and folded into the running value, with AverageCounter passed as
                // the count. MergeTrace converts the result back to dB.
                if (AcquisitionNumber == 6)
                {
                    for (int i = 0, j = lenPerAcq / 5; i < j; i++)
                    {
                        float linear = (float)Math.Pow(10.0, m_traceSegments[0].Y[i * 5] / 10.0);
                        m_instSpectrum[i] = (float)AveragingRemove.DoAverage(linear, m_instSpectrum[i], AverageCounter,AveragingMethod.Linear);
                    }
                }
                else
                {
                    for (int i = 0; i < lenPerAcq; i++)
                    {
                        float linear = (float)Math.Pow(10.0, m_traceSegments[0].Y[i] / 10.0);
                        m_instSpectrum[i] = (float)AveragingRemove.DoAverage(linear, m_instSpectrum[i], AverageCounter, AveragingMethod.Linear);
                    }
                }
                
            }

        }

        private void MergeTrace()
        {
            // Converts the linear averages back to dB before merging, so m_avgSpectrum always
            // holds dB; a linear value of 0 becomes negative infinity.
            if ((AverageState == true) && (AverageNumber > 1))
            {
                for (int i = 0; i < m_instSpectrum.Length; i++)
                {
                    m_instSpectrum[i] = (float)(10.0 * Math.Log10(m_instSpectrum[i]));
                }
            }
            // For the second capture of AcquisitionNumber 2, its first point and the first
            // capture's last point share index 2500 and the larger value is kept; the remaining
            // 2500 points fill 2501 to 5000. The first capture goes through the final else branch.
            if ((AcquisitionNumber == 2) && (m_acqCount == 1))
            {
                currAcqStart = lenPerAcq * m_acqCount;
                float max = Math.Max(m_avgSpectrum[currAcqStart - 1], m_instSpectrum[0]);
                m_avgSpectrum[currAcqStart - 1] = max;

                m_avgSpectrum.CopyFrom(m_instSpectrum, 1, currAcqStart, lenPerAcq - 1);
            }
            else if ((AcquisitionNumber == 4) && (m_acqCount != 0))
            {
                // For AcquisitionNumber 4, capture k starts at 1250k + 1 (k = 3 gives 3751) after
                // max-merging index 1250k, and fills up to 5000; k = 0 copies all 1251 points from
                // index 0.
                currAcqStart = (lenPerAcq - 1) * m_acqCount + 1;
                float max = Math.Max(m_avgSpectrum[currAcqStart - 1], m_instSpectrum[0]);
                m_avgSpectrum[currAcqStart - 1] = max;

                m_avgSpectrum.CopyFrom(m_instSpectrum, 1, currAcqStart, lenPerAcq - 1);
            }
            else if (AcquisitionNumber == 4)
            {
                m_avgSpectrum.CopyFrom(m_instSpectrum, 0, 0, lenPerAcq);
            }
            else if (AcquisitionNumber == 6)
            {
                // In AcquisitionNumber 6, 1001-point segments are joined by sharing one point, and
                // currAcqStart holds the last written index.
                double acqBw = CenterFreqSeg2 - CenterFreqSeg1 + 2.8e8;
                int lenOfOneRemap = lenPerAcq / 5;

                if(m_acqCount == 0)
                {
                    m_avgSpectrum.CopyFrom(m_instSpectrum, 0, 0, lenOfOneRemap);
                    currAcqStart = lenOfOneRemap - 1;

                }
                else if(m_acqCount <= 3)
                {
                    // Captures 1 to 3 each max-merge the shared point and add 1000 new ones,
                    // moving currAcqStart 1000 → 2000 → 3000 → 4000.
                    float max = Math.Max(m_avgSpectrum[currAcqStart], m_instSpectrum[0]);
                    m_avgSpectrum[currAcqStart] = max;
                    m_avgSpectrum.CopyFrom(m_instSpectrum, 1, currAcqStart + 1, lenOfOneRemap - 1);

                    currAcqStart += lenOfOneRemap - 1;
                }
                else if(m_acqCount == 4)
                {
                    double fCenter = m_IQAcqHandler.CenterFrequency;
                    double fStartAcq = fCenter - ChannelSpan / 2.0;
                    double remainSpan = ChannelSpan - 100.0e6;
                    // The 100 MHz step leaves ChannelSpan − 100 MHz of this capture overlapping
                    // the previous one, so merging starts at the matching index. For example,
                    // ChannelSpan 160 MHz gives idx = round(1000 × 60/160) = 375 and len100MHz =
                    // 626: point 375 is max-merged and 625 new points follow.
                    double idxInInst = Math.Round((lenOfOneRemap-1) * remainSpan / ChannelSpan);
                    float max = Math.Max(m_avgSpectrum[currAcqStart], m_instSpectrum[(int)idxInInst]);
                    m_avgSpectrum[currAcqStart] = max;
                    len100MHz = lenOfOneRemap - (int)idxInInst;
                    m_avgSpectrum.CopyFrom(m_instSpectrum, (int)idxInInst + 1, currAcqStart + 1, len100MHz - 1);
                    currAcqStart += len100MHz - 1;
                }
                else if(m_acqCount == 5)
                {
                    float max = Math.Max(m_avgSpectrum[currAcqStart], m_instSpectrum[0]);
                    m_avgSpectrum[currAcqStart] = max;

                    // The last capture max-merges the shared point and then fills totalLen −
                    // currAcqStart − 1 new points, up to totalLen.
                    int lenRemainForInst = totalLen - currAcqStart;
                    m_avgSpectrum.CopyFrom(m_instSpectrum, 1, currAcqStart + 1, lenRemainForInst - 1);
                }
            }
            else
            {
                // Butt-joined layouts (1, 3, 5, 7 and 11, plus the first capture of 2): each
                // segment follows the previous one. For example, AcquisitionNumber 3 writes
                // 0–1666, 1667–3333 and 3334–5000.
                m_avgSpectrum.CopyFrom(m_instSpectrum, 0, currAcqStart, lenPerAcq);
                currAcqStart += lenPerAcq;
            }
        }

        private void CalculateObw()
        {
            if (!ObwEnable)
                return;
            // The length check limits OBW to the 5001-point layouts.
            if (m_avgSpectrum.Length != ENTIRE_SPECTRUM_POINTS)
                return;

            if ((RadioStandard == WLANRadioStandard.Ieee80211Ag) || (RadioStandard == WLANRadioStandard.Ext11J)) 
                return;
            // Computes the point spacing and a window centred on the trace. For example, TraceSpan
            // 60 MHz and ObwSpan 25 MHz give 12 kHz spacing, begin = floor(35/120 × 5000 − 0.5) =
            // 1457, end = 3543, and 2087 points.
            double measPtsSpace = TraceSpan / (ENTIRE_SPECTRUM_POINTS-1);
            int obwPtsBegin = (int)Math.Floor((TraceSpan - ObwSpan) * (ENTIRE_SPECTRUM_POINTS - 1) / (2 * TraceSpan) - 0.5);
            int obwPtsEnd = (ENTIRE_SPECTRUM_POINTS - 1)- obwPtsBegin;
            if (obwPtsEnd <= obwPtsBegin)
                return;

            int nPtsWithinObwSpan = obwPtsEnd - obwPtsBegin + 1;
            if (m_avgSpectrumLinearForObw.Length != nPtsWithinObwSpan)
            {
                m_avgSpectrumLinearForObw.Resize(nPtsWithinObwSpan);
            }

            double powerTotal = 0;

            // Each dB point becomes linear power, which is stored and summed into the total.
            for (int i = 0; i < nPtsWithinObwSpan; i++)
            {
                  double powerLinear = Math.Pow(10.0,m_avgSpectrum[i+obwPtsBegin] * 0.1);
                powerTotal = powerTotal + powerLinear;
                m_avgSpectrumLinearForObw[i] = (float)powerLinear;
            }

            // Each side gets half of the power outside the OBW; 99 % leaves 0.5 % of the total per
            // side.
            double powerTarget = (100.0 - OccBwPctPwr) / 100.0 / 2.0 * powerTotal;

            int pa = 0;
            float powerSum = m_avgSpectrumLinearForObw[pa];
            // Adds bins from the left until the sum reaches the target; if the window runs out
            // first, the result is -999.
            while (powerSum < powerTarget)
            {
                pa++;
                if (pa >= m_avgSpectrumLinearForObw.Length)
                {
                    ObwResult = -999;
                    return;
                }
                powerSum = powerSum + m_avgSpectrumLinearForObw[pa];
            }
            double overPower = powerSum - powerTarget;
            // The sum passes the target by overPower inside bin pa, so the edge lies that fraction
            // of the bin before its right boundary at pa + 0.5. For example, bin 10 with power 2
            // and an overshoot of 0.5 gives 10 + 0.5 − 0.25 = 10.25.
            double adjAmptPotOffset = pa + 0.5 - overPower / m_avgSpectrumLinearForObw[pa];

            //you need to reverse computation for another side
            pa = nPtsWithinObwSpan - 1;
            powerSum = m_avgSpectrumLinearForObw[pa];
            while (powerSum < powerTarget)
            {
                pa--;
                if (pa < 0)
                {
                    ObwResult = -999;
                    return;
                }
                powerSum = powerSum + m_avgSpectrumLinearForObw[pa];
            }
            overPower = powerSum - powerTarget;
            double positiveAmptPotOffset = pa - 0.5 + overPower / m_avgSpectrumLinearForObw[pa];

            
            
            // The distance in points between the two fractional edges times the point spacing
            // gives the width. For example, edges at 10.25 and 2076.75 with 12 kHz spacing give
            // 2066.5 × 12 kHz = 24.798 MHz.
            ObwResult = (positiveAmptPotOffset - adjAmptPotOffset) * measPtsSpace;


           
           
        }
        #region FFT_Sem variables
        /// <summary>
        /// Typed views over m_Variables. Each cast must match the type registered in
        /// ConstructVariables (AverageNumber must hold an int, for example), or unboxing throws
        /// InvalidCastException.
        /// </summary>
        public double ChannelSpan
        {
            get => (double)m_Variables[NameStrings.ChannelSpan].Value;
            set => m_Variables[NameStrings.ChannelSpan].Value = value;
        }

        /// <summary>
        /// Setting this replaces only the variable's reference; m_avgSpectrum, which ProcessResult
        /// keeps writing, is not changed.
        /// </summary>
        public ArraySegmentEx<float> SemSpectrumV
        {
            get => (ArraySegmentEx<float>)m_Variables[NameStrings.SemSpectrumV].Value;
            set => m_Variables[NameStrings.SemSpectrumV].Value = value;
        }

        public bool CaptureSuccess
        {
            get => (bool)m_Variables[NameStrings.CaptureSuccess].Value;
            set => m_Variables[NameStrings.CaptureSuccess].Value = value;
        }

        public bool AverageState
        {
            get => (bool)m_Variables["Average State"].Value;
            set => m_Variables["Average State"].Value = value;
        }

        public int AverageCounter
        {
            get => (int)m_Variables["Average Counter"].Value;
            set => m_Variables["Average Counter"].Value = value;
        }

        public int AverageNumber
        {
            get => (int)m_Variables["Average Number"].Value;
            set => m_Variables["Average Number"].Value = value;
        }

        /// <summary>
        /// Drives CalculateSpecLength, the merge layout and the frequency stepping; the value 6
        /// selects its own layout.
        /// </summary>
        public int AcquisitionNumber
        {
            get => (int)m_Variables[NameStrings.AcquisitionNumber].Value;
            set => m_Variables[NameStrings.AcquisitionNumber].Value = value;
        }

        public bool ObwEnable
        {
            get => (bool)m_Variables[NameStrings.ObwEnable].Value;
            set => m_Variables[NameStrings.ObwEnable].Value = value;
        }
        public double OccBwPctPwr
        {
            get => (double)m_Variables[NameStrings.OccBwPctPwr].Value;
            set => m_Variables[NameStrings.OccBwPctPwr].Value = value;
        }
        public double ObwSpan
        {
            get => (double)m_Variables[NameStrings.ObwSpan].Value;
            set => m_Variables[NameStrings.ObwSpan].Value = value;
        }
        public double TraceSpan
        {
            get => (double)m_Variables[NameStrings.TraceSpan].Value;
            set => m_Variables[NameStrings.TraceSpan].Value = value;
        }
        /// <summary>
        /// Width in TraceSpan's units, or -999 when not computed in the current run.
        /// </summary>
        public double ObwResult
        {
            get => (double)m_Variables[NameStrings.OccupiedBwResult].Value;
            set => m_Variables[NameStrings.OccupiedBwResult].Value = value;
        }
        public WLANRadioStandard RadioStandard
        {
            get => (WLANRadioStandard)m_Variables[NameStrings.RadioStandard].Value;
            set => m_Variables[NameStrings.RadioStandard].Value = value;
        }
        /// <summary>
        /// Read only when AcquisitionNumber is 6, together with CenterFreqSeg2.
        /// </summary>
        public double CenterFreqSeg1
        {
            get => (double)m_Variables[NameStrings.CenterFreqSeg1].Value;
            set => m_Variables[NameStrings.CenterFreqSeg1].Value = value;
        }
        public double CenterFreqSeg2
        {
            get => (double)m_Variables[NameStrings.CenterFreqSeg2].Value;
            set => m_Variables[NameStrings.CenterFreqSeg2].Value = value;
        }


        #endregion

    }
}
