/*
 * Turns a capture of interleaved I/Q samples into a power spectrum in 100 kHz buckets. Callers set
 * the input, sample rate, center frequency, valid span and FFT options through setters, then call
 * Execute. GenerateSpectrum cuts flat-top windowed segments sized for a 100 kHz resolution
 * bandwidth, runs each one through a single shared FftConductor, and merges the per-bin powers by
 * peak hold, by running mean or by a mean-plus-deviation estimate. GetValidSpan keeps the centered
 * bins that cover the valid span, and ConvertBinsTo100kHzBuckets integrates them into
 * SpecTraceBucketsVas. Working buffers are fields that grow only when too small and are reused, so
 * outputs last only until the next run.
 */
using System;
using System.Diagnostics;
using Agilent.SA.Dsp;
using Agilent.SA.BackusDsp;
using Agilent.SA.MAC.FFT;
using Agilent.Common.MemoryManager;
using Agilent.SA.MAC.BTAcpEnums;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Classes for BT AcpFftEngine.
    /// These classes can be used in SA Mac to do BT ACP FFT computations.
    /// These computations include FFT operation, RBW, Noise BW and Frequency scaling.
    /// The output of this class contains the bucketed trace.
    /// </summary>
    public class BTAcpFftEngine : MacMeasBase
    {
        //////////////////////////////////////////////////////////////////////////////////////////////
        #region Private Fields & Delegates

        public const int MARKER_INVALID = -1;       // Used for making sure that the markers were properly set
        private const double BT_SYMBOL_RATE = 1e6;  // Set bandwidth to 1MHz

        private bool m_disposed = false;            // Used for the idisposable interface rules

        /// <summary>
        /// One conductor serves every segment of every run. GenerateSpectrum sets its window and
        /// FFT lengths before the first Go call of each run.
        /// </summary>
        private FftConductor m_FftConductor;        // The FFT engine to setup and perform FFT on a trace


        private double m_SpecTraceStartFreq;            // The start freqency of the spectrum trace m_SpecTraceVas
        private double m_SpecTraceStopFreq;             // The stop freqency of the spectrum trace m_SpecTraceVas
        /// <summary>
        /// These hold the centers of the first and last output bucket, half a bucket inside the
        /// rounded bucket edges. Only ConvertBinsTo100kHzBuckets sets them.
        /// </summary>
        private double m_SpecTraceBucketsStartFreq;     // The start freqency of the spectrum trace m_SpecTraceBucketsVas
        private double m_SpecTraceBucketsStopFreq;      // The stop freqency of the spectrum trace m_SpecTraceBucketsVas

        /// <summary>
        /// This value is the target resolution bandwidth passed to GenerateSpectrum. It is also the
        /// width of each output bucket and the step of the bucket grid.
        /// </summary>
        private const double SPECTRUM_RBW = 100e3;      // Spectrum 100kHz buckets

        /// <summary>
        /// This is the number of segments at each end of the capture that MeanAndStdevDetection
        /// peak-holds apart from the statistics. It is not const because GenerateSpectrum lowers it
        /// when there are fewer segments, and the lowered value stays for later runs.
        /// </summary>
        private int INTERPOLAT_WINDOW_NUM = 8;
        // FftOffset defines the start point of window. FFT_START_END_OFFSET is used to compensate the FFT start and end balance.
        public const double FFT_START_END_OFFSET = 4.2;
        private const double INTERPOLAT_FACTOR = 0.89;  

        private const double PEAKBAR_THRESHOLD = 6.0;
        private const int OFFSET_INDEX = 512;

        #endregion
        #region Private Variables

        private int m_ActualIQPts;
        private double m_SampleRate;
        private double m_ValidSpan;
        private double m_CenterFrequency;

        /// <summary>
        /// This is the fraction of a window between the starts of consecutive segments.
        /// GenerateSpectrum sets it to 1 - m_FftOverlapFactor at the start of each run.
        /// </summary>
        private double m_FftOffset = 1.0;
        private int m_AverageCount = 1;
        private AverageTypeSelection m_TraceAverageType = AverageTypeSelection.MaxHold;
        private FftAverageType _fftAvgType = FftAverageType.PeakSquare;
        private double m_FftOverlapFactor = 0.0;
        private FftMeasureMethod m_fftMeasMethod;
        /// <summary>
        /// This is the step of PeakDetection's segment loop. MagAverage's running mean weights by
        /// the loop index, which matches the number of segments seen only when the step is 1.
        /// </summary>
        private int _decimationRate = 1;
        protected bool _overlapFFT = true;
        #endregion
        #region internal Arrays for Computation
        private ArraySegmentEx<float> m_IQV = new ArraySegmentEx<float>();
        /// <summary>
        /// Scratch copy of one segment, 2 * windowLength floats, handed to the conductor as
        /// RawData.
        /// </summary>
        private ArraySegmentEx<float> m_IQSegmentVas = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_FftIQSegmentVas = new ArraySegmentEx<float>();
        /// <summary>
        /// Per-bin linear power. It is an accumulator during detection and then holds the merged
        /// spectrum that GetValidSpan crops.
        /// </summary>
        private ArraySegmentEx<float> m_SpecMagSquaredVas = new ArraySegmentEx<float>();
        /// <summary>
        /// Per-bin peak in dB over the edge segments of MeanAndStdevDetection. It is floored at
        /// -999.9 before each run so the first value always replaces it.
        /// </summary>
        private ArraySegmentEx<float> m_SpecMagPeakVas = new ArraySegmentEx<float>();
        /// <summary>
        /// Sum of squared linear power per bin, later replaced in place by the sample standard
        /// deviation.
        /// </summary>
        private ArraySegmentEx<float> m_SpecMagStdevVas = new ArraySegmentEx<float>();
        /// <summary>
        /// Running maximum of linear power over the middle segments. It is later overwritten with
        /// the mean-plus-deviation estimate in dB.
        /// </summary>
        private ArraySegmentEx<float> m_SpecMagPeakStatical = new ArraySegmentEx<float>();
        /// <summary>
        /// Output buckets in linear power, resized to the bucket count on every run.
        /// </summary>
        private ArraySegmentEx<float> m_SpecTraceBucketsVas = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_SpecTraceVas = new ArraySegmentEx<float>();
        /// <summary>
        /// Backing store for the cropped valid-span trace. GetValidSpan returns this segment, so
        /// m_SpecTraceVas refers to the same data.
        /// </summary>
        private ArraySegmentEx<float> m_ValidSpanAS = new ArraySegmentEx<float>();

        // These variables hold the present FFT RBW, FFT estimated Noise BW, and FLATTOP RBW
        double FLATTOP_ENBW = 3.8193596326113513;
        /// <summary>
        /// Ratio of the conductor's ENBW to FLATTOP_ENBW. It is recomputed in the constructor, in
        /// SetupTask and in GenerateSpectrum, and it divides every bucket's power.
        /// </summary>
        double noiseBwRatio = 1.06;

        // Change from original algorithm, user param linear transition
        private float m_referFactor = 5.0f;
        /// <summary>
        /// Together with m_referFactor, these are the standard-deviation multipliers that
        /// MeanAndStdevDetection adds to the mean. The factor is 5 for bins within 10 dB of the
        /// strongest mean, 8.5 for bins 10 to 40 dB below it, and 7 for weaker bins.
        /// </summary>
        private float m_noiseFactor = 7.0f;
        private float m_nearOffsetFactor = 8.5f;


        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////
        #region Public Properties

        public double SpecTraceBucketsStartFreq
        {
            get { return m_SpecTraceBucketsStartFreq; }
        }

        public double SpecTraceBucketsStopFreq
        {
            get { return m_SpecTraceBucketsStopFreq; }
        }

        #endregion


        //////////////////////////////////////////////////////////////////////////////////////////////
        #region Public variables

        public ArraySegmentEx<float> IQDataV
        {
            // Must be set before Execute. GenerateSpectrum derives the segment count from this
            // segment's length, and it indexes straight into this segment.
            set { m_IQV = value; }
        }
        public int ActualIQPts
        {
            set { m_ActualIQPts = value; }
        }
        public double SampleRate
        {
            set { m_SampleRate = value; }
        }
        public double ValidSpan
        {
            set { m_ValidSpan = value; }
        }
        public double CenterFrequency
        {
            set { m_CenterFrequency = value; }
        }
        public double FftOverlapFactor
        {
            // m_FftOffset becomes 1 minus this value. An overlap of 0.5 starts a new window every
            // half window, and 0 places windows back to back.
            set { m_FftOverlapFactor = value; }
        }
        public int AverageCount
        {
            set { m_AverageCount = value; }
        }
        public AverageTypeSelection TraceAverageType
        {
            set { m_TraceAverageType = value; }
        }
        public FftMeasureMethod FftMeasMethod
        {
            // Fast selects the mean-plus-deviation path. Any other value selects PeakDetection.
            set { m_fftMeasMethod = value; }
        }
        public FftAverageType FftAvgType
        {
            // Only PeakDetection reads this. RmsSquare gives a running mean of linear power, and
            // any other value gives a peak hold.
            set { _fftAvgType = value; }
        }
        public bool OverlapFFT
        {
            // When false, PeakDetection returns after its first segment, so the spectrum comes
            // from a single FFT.
            set { _overlapFFT = value; }
        }

        #endregion
        #region Get Public Output ArrayOfFloats
        /// <summary>
        /// Linear power per 100 kHz bucket, with the first and last bucket centers given by
        /// SpecTraceBucketsStartFreq and SpecTraceBucketsStopFreq. The same segment is rewritten by
        /// the next run.
        /// </summary>
        public ArraySegmentEx<float> SpecTraceBucketsVas
        {
            get { return m_SpecTraceBucketsVas; }
        }

        public BTAcpEnums.ErrorStatus ErrorStatus
        {
            get { return m_ErrorStatus; }
        }
        #endregion

        #region Other Variables
        /// <summary>
        /// The code here only ever sets this to NoError, in the constructor and in ResetResults.
        /// </summary>
        private ErrorStatus m_ErrorStatus = new ErrorStatus();
        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////
        #region Constructor & Dtor

        ///////////////////////////////////////////////////////////
        // Function: BTAcpFftEngine
        // Task: The constructor.
        ///////////////////////////////////////////////////////////
        public BTAcpFftEngine()
        {
            m_FftConductor = new FftConductor();
            m_FftConductor.AddParentArrayManagerObserver(this.ArrayManagerObserver);
            // Need to set the shape after the enbw is created
            m_FftConductor.WindowShape = WindowType.FlatTopSymmetric;
            FLATTOP_ENBW = FourierTransform.WindowBw3dB[21];
            // ENBW is read after WindowShape is assigned, so the ratio uses the flat-top window's
            // bandwidth.
            noiseBwRatio = m_FftConductor.ENBW / FLATTOP_ENBW;

            // Make sure the output waveforms are correct now
            ResetResults();

            m_ErrorStatus = ErrorStatus.NoError;
        }

        ///////////////////////////////////////////////////////////
        // Function: Dispose(bool)
        // Task: Dispose of internal objects. This function
        //       has the disposable pattern implemented
        ///////////////////////////////////////////////////////////
        protected override void Dispose(bool disposing)
        {
            // m_disposed makes repeated calls do nothing. The conductor is disposed only when
            // disposing is true, but the reference is dropped and the base class is disposed in
            // both cases.
            if (m_disposed == false)
            {
                if (disposing == true)
                {
                    if (m_FftConductor != null) // Destroy the m_FftConductor now
                        m_FftConductor.Dispose();
                }
                m_FftConductor = null;

                base.Dispose(disposing);
            }
            m_disposed = true;
        }
        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////
        #region Construct
        ///////////////////////////////////////////////////////////
        // Function: ConstructVariables
        // Task: No variables need to be initialized here.
        ///////////////////////////////////////////////////////////
        protected override void ConstructVariables()
        {
        }
        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////
        #region Execute
        ///////////////////////////////////////////////////////////
        // Function: OnAllocateArraySegments
        // Task: Setting the external ArraySegments
        ///////////////////////////////////////////////////////////
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);
        }

        ///////////////////////////////////////////////////////////
        // Function: Execute
        // Task: To perform BT ACP measurements, input and output
        // elements must be set.
        ///////////////////////////////////////////////////////////
        public void Execute(bool sync)
        {
            // true runs the whole measurement on the calling thread and returns after the
            // completed event has been raised. false hands the work to base.Execute.
            if (sync == true)
            {
                ExecuteTask();
            }
            else
            {
                // asynchronous executiion:
                base.Execute();
            }
        }

        /// <summary>
        /// Restores the flat-top window and the bandwidth ratio before each run, as the constructor
        /// does, so any change to the conductor's window does not carry over.
        /// </summary>
        protected override void SetupTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "> Setup", "BTAcpFFTEngine");

            // Make sure FFT conductor is setup appropriately
            m_FftConductor.WindowShape = WindowType.FlatTopSymmetric;
            FLATTOP_ENBW = FourierTransform.WindowBw3dB[21];
            noiseBwRatio = m_FftConductor.ENBW / FLATTOP_ENBW;

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "< Setup", "BTAcpFFTEngine");
        }

        protected override void ExecuteTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "> ExecuteTask", "BTAcpFFTEngine");
            ExecuteAcpEngine();

            // Raised on each ExecuteTask call, only after ExecuteAcpEngine has filled the output
            // buckets.
            SafeInvokeCompletedEvent(this, EventArgs.Empty); //	signal that I'm done!
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "< ExecuteTask exiting", "BTAcpFFTEngine");
        }

        private void ExecuteAcpEngine()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "> ExecuteBTAcpFFTEngine", "BTAcpFFTEngine");

            // Clears the error status before each computation.
            ResetResults();

            // The 100 kHz target and the flat-top bandwidth from the table set the segment length.
            // m_ValidSpan sets how much of the FFT result is kept.
            GenerateSpectrum(SPECTRUM_RBW,	//rbw,
                                FLATTOP_ENBW, //enbw,
                                m_ValidSpan); //validSpan);

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "> ExecuteBTAcpFFTEngine", "BTAcpFFTEngine");
        }
        #endregion
        //////////////////////////////////////////////////////////////////////////////////////////////
        #region Spectrum
        private void GenerateSpectrum(double rbw,		// desired resolution bandwidth
                                        double enbw,	// effective noise bandwidth associated with windownType
                                        double validSpan)   // trace valid span to include all of A1's mask
        {


            // This is the window length in I/Q points that reaches the requested rbw for this
            // window. With enbw 3.82, 20 MHz sampling and 100 kHz, 3.82 * 20e6 / 100e3 gives 764.
            // Rounding up means the CurrentRBW below is at or under rbw.
            int segmentLength = (int)Math.Ceiling(enbw * m_SampleRate / rbw);
            // With 764-point windows, an overlap of 0.5 gives 0.5 here, so segments start every
            // 382 I/Q pairs.
            m_FftOffset = 1 - m_FftOverlapFactor;

            // compute the resolution bandwidth
            double CurrentRBW = enbw * m_SampleRate / segmentLength;

            int iqQty = m_IQV.Length / 2;
            // Only segments that end inside m_IQV are counted, so that every segment copy stays
            // inside m_IQV. With 10000 I/Q pairs, 764 points and an offset of 0.5, this gives
            // floor(24.18) + 1 = 25.
            int numSegments = (int)Math.Floor(((iqQty - segmentLength) / (double)(segmentLength) / m_FftOffset)) + 1;


            int windowLength = segmentLength;
            //  Setup the FFT	
            //  Note: Need power of two FFTs currently, change this for other FFT sizes
            int NFFT;
            // This is the next power of two at or above the window length. For 764, log2 is 9.58,
            // which rounds up to 10, so a 1024-point FFT is used.
            int numBits = (int)Math.Ceiling(Math.Log(windowLength, 2));
            NFFT = (int)Math.Pow(2, numBits);

            // The conductor needs the sample interval and both lengths before any Go call in the
            // detection methods.
            m_FftConductor.RawDataInterval = 1.0 / m_SampleRate;
            m_FftConductor.WindowLengthInPoints = windowLength;
            m_FftConductor.FftLengthInPoints = NFFT;

            // With 20 MHz sampling and NFFT 1024, this is 20e6 / 1023, about 19550 Hz. It spaces
            // the trace frequencies computed below.
            double binWidth = m_SampleRate / (NFFT - 1);

            // resize the buffers since they might have changed
            if (m_IQSegmentVas.MaxLength < 2 * windowLength)
            {
                GetArrayManager<float>().ClearSegment(m_IQSegmentVas);
                GetArrayManager<float>().AllocSegment(m_IQSegmentVas, 2 * windowLength);
            }
            // Each working segment is reallocated only when its capacity is too small, then
            // resized to the exact length, so storage carries over between runs.
            m_IQSegmentVas.Resize(2 * windowLength);

            if (m_SpecMagSquaredVas.MaxLength < NFFT)
            {
                GetArrayManager<float>().ClearSegment(m_SpecMagSquaredVas);
                GetArrayManager<float>().AllocSegment(m_SpecMagSquaredVas, NFFT);
            }
            m_SpecMagSquaredVas.Resize(NFFT);
            m_SpecMagSquaredVas.Clear();

            if (m_SpecMagStdevVas.MaxLength < NFFT)
            {
                GetArrayManager<float>().ClearSegment(m_SpecMagStdevVas);
                GetArrayManager<float>().AllocSegment(m_SpecMagStdevVas, NFFT);
            }
            m_SpecMagStdevVas.Resize(NFFT);
            m_SpecMagStdevVas.Clear();

            if (m_SpecMagPeakVas.MaxLength < NFFT)
            {
                GetArrayManager<float>().ClearSegment(m_SpecMagPeakVas);
                GetArrayManager<float>().AllocSegment(m_SpecMagPeakVas, NFFT);
            }
            m_SpecMagPeakVas.Resize(NFFT);
            m_SpecMagPeakVas.Clear();

            if (m_SpecMagPeakStatical.MaxLength < NFFT)
            {
                GetArrayManager<float>().ClearSegment(m_SpecMagPeakStatical);
                GetArrayManager<float>().AllocSegment(m_SpecMagPeakStatical, NFFT);
            }
            m_SpecMagPeakStatical.Resize(NFFT);
            m_SpecMagPeakStatical.Clear();


            // The -999.9 dB floor lets the first edge segment's value replace every bin.
            for (int i = 0; i < m_SpecMagPeakVas.Length; i++)
            {
                m_SpecMagPeakVas[i] = -999.9f;
            }


            // When the capture has fewer segments than the edge count, the edge count is capped at
            // the total number of segments.
            if (INTERPOLAT_WINDOW_NUM > numSegments)
            {
                INTERPOLAT_WINDOW_NUM = numSegments;
            }



            // Both branches leave the merged linear power per FFT bin in m_SpecMagSquaredVas for
            // GetValidSpan.
            if (m_fftMeasMethod == FftMeasureMethod.Fast)
            {
                // Compute spectrum with mean and standard deviation
                MeanAndStdevDetection(numSegments, windowLength);
            }
            else
            {
                // Compute spectrum with continuous peak detection
                PeakDetection(numSegments, windowLength);
            }






            // Create valid span trace Phase 1
            m_SpecTraceVas = GetValidSpan(m_SampleRate,
                                            validSpan,
                                            m_SpecMagSquaredVas);


            // Finish computing frequency range for valid span trace
            m_SpecTraceStartFreq = m_CenterFrequency - binWidth * ((m_SpecTraceVas.Length - 1) / 2.0);
            // The trace is centered on m_CenterFrequency. With 513 kept bins of 19550 Hz, it spans
            // 256 bins on each side, about ±5.005 MHz.
            m_SpecTraceStopFreq = m_CenterFrequency + binWidth * ((m_SpecTraceVas.Length - 1) / 2.0);

            // This variable is used to accelerate test speed
            noiseBwRatio = m_FftConductor.ENBW / FLATTOP_ENBW;
            // Because enbw here is FLATTOP_ENBW, the scale CurrentRBW * noiseBwRatio reduces to
            // m_FftConductor.ENBW * m_SampleRate / segmentLength.
            ConvertBinsTo100kHzBuckets(m_SpecTraceVas, m_SpecTraceStartFreq, m_SpecTraceStopFreq, CurrentRBW, noiseBwRatio);



        }





        #region Converting in time domain for Mean and Stdevs
        /// <summary>
        /// Peak-holds in dB over the first and last INTERPOLAT_WINDOW_NUM segments and keeps the
        /// linear mean and sample deviation of the segments between them. For each bin it then
        /// takes the larger of the edge peak and mean plus a multiple of the deviation, and returns
        /// linear power in m_SpecMagSquaredVas.
        /// </summary>
        private void MeanAndStdevDetection(int numSegments, int windowLength)
        {
            float meanValue, sqrMeanValue;
            for (int iii = 0; iii < INTERPOLAT_WINDOW_NUM; iii++)
            {
                // This is the offset in floats, twice the pair offset. For segment 3 with 764
                // points and an offset of 0.5, floor(1146) * 2 gives 2292.
                int iqPieceStart = (int)(2.0 * Math.Floor(iii * windowLength * m_FftOffset));

                for (int ii = 0; ii < 2 * windowLength; ii++)
                {
                    m_IQSegmentVas[ii] = m_IQV[ii + iqPieceStart];
                }

                // Set FFT's complex data input param
                m_FftConductor.RawData = m_IQSegmentVas;

                // Perform FFT
                m_FftIQSegmentVas = m_FftConductor.Go();

                // compute the magnitude squared
                ConvertToMagSquared(m_FftIQSegmentVas, m_SpecMagSquaredVas);

                // Change to power spectrum in dB
                for (int i = 0; i < m_SpecMagSquaredVas.Length; i++)
                {
                    m_SpecMagSquaredVas[i] = (float)(10.0 * Math.Log10(m_SpecMagSquaredVas[i]));
                }


                for (int i = 1; i < m_SpecMagSquaredVas.Length - 1; i++)
                {
                    if (m_SpecMagSquaredVas[i] > m_SpecMagPeakVas[i])
                    {
                        m_SpecMagPeakVas[i] = m_SpecMagSquaredVas[i];
                    }
                }
                // Unlike the inner bins, the first and last bins take the latest segment's value
                // instead of a maximum.
                m_SpecMagPeakVas[0] = m_SpecMagSquaredVas[0];
                int t = m_SpecMagSquaredVas.Length - 1;
                m_SpecMagPeakVas[t] = m_SpecMagSquaredVas[t];
            }
            // The trailing edge segments get the same dB peak hold as the leading ones, and the
            // peaks collected in both loops feed the final comparison.
            for (int iii = numSegments - INTERPOLAT_WINDOW_NUM; iii < numSegments; iii++)
            {
                int iqPieceStart = (int)(2.0 * Math.Floor(iii * windowLength * m_FftOffset));

                for (int ii = 0; ii < 2 * windowLength; ii++)
                {
                    m_IQSegmentVas[ii] = m_IQV[ii + iqPieceStart];
                }

                // Set FFT's complex data input param
                m_FftConductor.RawData = m_IQSegmentVas;

                // Perform FFT
                m_FftIQSegmentVas = m_FftConductor.Go();

                // compute the magnitude squared
                ConvertToMagSquared(m_FftIQSegmentVas, m_SpecMagSquaredVas);

                // Change to power spectrum in dB
                for (int i = 0; i < m_SpecMagSquaredVas.Length; i++)
                {
                    m_SpecMagSquaredVas[i] = (float)(10.0 * Math.Log10(m_SpecMagSquaredVas[i]));
                }

                for (int i = 1; i < m_SpecMagSquaredVas.Length - 1; i++)
                {
                    if (m_SpecMagSquaredVas[i] > m_SpecMagPeakVas[i])
                    {
                        m_SpecMagPeakVas[i] = m_SpecMagSquaredVas[i];
                    }
                }
                m_SpecMagPeakVas[0] = m_SpecMagSquaredVas[0];
                int t = m_SpecMagSquaredVas.Length - 1;
                m_SpecMagPeakVas[t] = m_SpecMagSquaredVas[t];
            }
            // The accumulators are cleared before the middle segments are summed. -999 works as a
            // floor because linear power is never negative.
            for (int i = 0; i < m_SpecMagSquaredVas.Length; i++)
            {
                m_SpecMagSquaredVas[i] = 0.0f;
            }
            for (int i = 0; i < m_SpecMagStdevVas.Length; i++)
            {
                m_SpecMagStdevVas[i] = 0.0f;
            }
            for (int i = 0; i < m_SpecMagPeakStatical.Length; i++)
            {
                m_SpecMagPeakStatical[i] = -999.0f;
            }







            // Each middle segment adds its linear power and its square to the per-bin sums and
            // updates the per-bin maximum.
            for (int iii = INTERPOLAT_WINDOW_NUM; iii < numSegments - INTERPOLAT_WINDOW_NUM; iii++)
            {
                int iqPieceStart = (int)(2.0 * Math.Floor(iii * windowLength * m_FftOffset));

                for (int ii = 0; ii < 2 * windowLength; ii++)
                {
                    m_IQSegmentVas[ii] = m_IQV[ii + iqPieceStart];
                }




                // Set FFT's complex data input param
                m_FftConductor.RawData = m_IQSegmentVas;

                // Perform FFT
                m_FftIQSegmentVas = m_FftConductor.Go();


                // compute the magnitude squared
                ConvertToMagSquaredAndAdd(m_FftIQSegmentVas, m_SpecMagSquaredVas, m_SpecMagStdevVas, m_SpecMagPeakStatical);

            }


            // Only the middle segments count toward the mean and the deviation.
            int numSegmentsValid = numSegments - 2 * INTERPOLAT_WINDOW_NUM;
            for (int i = 0; i < m_SpecMagSquaredVas.Length; i++)
            {
                m_SpecMagSquaredVas[i] = m_SpecMagSquaredVas[i] / numSegmentsValid;
            }
            for (int i = 0; i < m_SpecMagStdevVas.Length; i++)
            {
                // Sample deviation, computed as sqrt((sum of x squared - n * mean squared) / (n -
                // 1)), on linear power. A steady bin's round-off below zero counts as no deviation.
                m_SpecMagStdevVas[i] = (float)Math.Sqrt(Math.Max(0.0, (m_SpecMagStdevVas[i] -
                    numSegmentsValid * m_SpecMagSquaredVas[i] * m_SpecMagSquaredVas[i]) / (numSegmentsValid - 1)));
            }

            // After this loop the variable holds the strongest mean over all bins, in linear
            // power.
            meanValue = -999.900f;
            for (int iii = 0; iii < m_SpecMagSquaredVas.Length; iii++)
            {
                if (m_SpecMagSquaredVas[iii] > meanValue)
                {
                    meanValue = m_SpecMagSquaredVas[iii];
                }
            }
            // Dividing by 10 places the upper threshold 10 dB below the strongest mean. The
            // further division by 1000 places the lower one 40 dB below. A strongest mean of 2.0
            // gives 0.2 and 0.0002.
            meanValue = meanValue / 10.0f;
            sqrMeanValue = meanValue / 1000.0f;

            for (int iii = 0; iii < m_SpecMagSquaredVas.Length; iii++)
            {
                // The bins are split into three bands, each with its own deviation multiplier. The
                // estimate is converted to dB so it can be compared with the dB edge peaks.
                if (m_SpecMagSquaredVas[iii] > meanValue)
                {
                    m_SpecMagPeakStatical[iii] = (float)(10.0 * Math.Log10(m_SpecMagSquaredVas[iii] + m_referFactor * m_SpecMagStdevVas[iii]));
                }
                else
                if (m_SpecMagSquaredVas[iii] > sqrMeanValue)
                {
                    m_SpecMagPeakStatical[iii] = (float)(10.0 * Math.Log10(m_SpecMagSquaredVas[iii] + m_nearOffsetFactor * m_SpecMagStdevVas[iii]));
                }
                else
                {
                    m_SpecMagPeakStatical[iii] = (float)(10.0 * Math.Log10(m_SpecMagSquaredVas[iii] + m_noiseFactor * m_SpecMagStdevVas[iii]));
                }

                // The bin keeps the larger of the statistical estimate and the edge peak, both in
                // dB, and is then converted back to linear power.
                m_SpecMagSquaredVas[iii] = Math.Max(m_SpecMagPeakStatical[iii], m_SpecMagPeakVas[iii]);
                m_SpecMagSquaredVas[iii] = (float)Math.Pow(10, m_SpecMagSquaredVas[iii] / 10.0f);
            }
        }
		#endregion
        #region Converting in time domain for Comparison
        /// <summary>
        /// Runs an FFT on each segment except the last and merges them with MagAverage into
        /// m_SpecMagSquaredVas, starting from zero.
        /// </summary>
        private void PeakDetection(int numSegments, int windowLength)
        {
            // Converting in time domain for comparison
            for (int i = 0; i < m_SpecMagSquaredVas.Length; i++)
            {
                m_SpecMagSquaredVas[i] = 0.0f;
            }
            // The loop index is passed as MagAverage's count of earlier segments.
            for (int iii = 0; iii < numSegments - 1; iii += _decimationRate)
            {
                int iqPieceStart = (int)(2.0 * Math.Floor(iii * windowLength * m_FftOffset));

                for (int ii = 0; ii < 2 * windowLength; ii++)
                {
                    m_IQSegmentVas[ii] = m_IQV[ii + iqPieceStart];
                }

                // Set FFT's complex data input param
                m_FftConductor.RawData = m_IQSegmentVas;

                // Perform FFT
                m_FftIQSegmentVas = m_FftConductor.Go();


                // compute the magnitude squared
                MagAverage(m_FftIQSegmentVas, m_SpecMagSquaredVas, _fftAvgType, iii);
                // With overlap turned off, only segment 0 contributes.
                if (!_overlapFFT)
                {
                    return;
                }



            }
        }
        #endregion
        #region General methods of Convert input i/q trace to output trace with different math methods
        ///////////////////////////////////////////////////////////
        // Function: ConvertToMagSquared
        // Task: Converting the i/q data to magnitude squared of
        //       each point
        ///////////////////////////////////////////////////////////
        private void ConvertToMagSquared(ArraySegmentEx<float> input,
                                            ArraySegmentEx<float> output)
        {
            // Reads the interleaved real and imaginary parts of input and writes I² + Q² per bin.
            // Output must hold at least half as many values as input.
            int length = input.Length / 2;

            for (int i = 0; i < length; i++)
            {
                output[i] = input[2 * i] * input[2 * i] + input[2 * i + 1] * input[2 * i + 1];
            }
        }

        ///////////////////////////////////////////////////////////
        // Function: ConvertToLoggedAndAdd
        // Task: Converting the i/q data to logged magnitude msquared
        //       of  each point and add.
        ///////////////////////////////////////////////////////////
        private void ConvertToLoggedAndAdd(ArraySegmentEx<float> input,
                                            ArraySegmentEx<float> output1, ArraySegmentEx<float> output2)
        {
            // For each bin it adds the power in dB to output1 and the square of that dB value to
            // output2.
            int length = input.Length / 2;

            for (int i = 0; i < length; i++)
            {
                output1[i] += (float)(10.0 * Math.Log10(input[2 * i] * input[2 * i]
                    + input[2 * i + 1] * input[2 * i + 1]));
                output2[i] += (float)((10.0 * Math.Log10(input[2 * i] * input[2 * i]
                    + input[2 * i + 1] * input[2 * i + 1])) * (10.0 * Math.Log10(input[2 * i]
                    * input[2 * i] + input[2 * i + 1] * input[2 * i + 1])));
            }
        }

        ///////////////////////////////////////////////////////////
        // Function: ConvertToMagSquaredAndAdd
        // Task: Converting the i/q data to magnitude squared of
        //       each point and add.
        ///////////////////////////////////////////////////////////
        private void ConvertToMagSquaredAndAdd(ArraySegmentEx<float> input,
                                                    ArraySegmentEx<float> output1, ArraySegmentEx<float> output2, ArraySegmentEx<float> output3)
        {
            // For each bin it adds the linear power to output1 and its square to output2, and
            // raises output3 to the power when the power is larger.
            int length = input.Length / 2;
            float current = -999.0f;
            for (int i = 0; i < length; i++)
            {
                output1[i] += (float)(input[2 * i] * input[2 * i]
                    + input[2 * i + 1] * input[2 * i + 1]);
                output2[i] += (float)((input[2 * i] * input[2 * i]
                    + input[2 * i + 1] * input[2 * i + 1]) * (input[2 * i] * input[2 * i]
                    + input[2 * i + 1] * input[2 * i + 1]));
                current = input[2 * i] * input[2 * i] + input[2 * i + 1] * input[2 * i + 1];
                if (current > output3[i])
                {
                    output3[i] = current;
                }
            }
        }

        ///////////////////////////////////////////////////////////
        // Function: ConvertToMagStdevAndPeak
        // Task: Converting the i/q data to logged magnitude squared 
        //       of each point, abstract mean value, store the stdev 
        //       and peak data respectively  .
        ///////////////////////////////////////////////////////////
        private void ConvertToMagStdevAndPeak(ArraySegmentEx<float> input, ArraySegmentEx<float> average,
                                                    ArraySegmentEx<float> output1, ArraySegmentEx<float> output2)
        {
            // The bin count comes from output1, so input must hold twice that many floats. Output1
            // gathers squared dB deviations from average, and output2 keeps the peak in dB.
            int length = output1.Length;
            float powerReadingDb;
            for (int i = 0; i < length; i++)
            {
                powerReadingDb = input[2 * i] * input[2 * i] + input[2 * i + 1] * input[2 * i + 1];
                powerReadingDb = (float)(10.0 * (Math.Log10(powerReadingDb)));
                output1[i] += (powerReadingDb - average[i]) * (powerReadingDb - average[i]);
                if (powerReadingDb > output2[i])
                {
                    output2[i] = powerReadingDb;
                }
            }
        }

        ///////////////////////////////////////////////////////////
        // Function: MagAverage
        // Task: Averaging or peak holding the magnitude squared
        //       of each point.
        ///////////////////////////////////////////////////////////
        private void MagAverage(ArraySegmentEx<float> input,
                                ArraySegmentEx<float> output1, FftAverageType averageType, int avgNum)
        {
            // Both modes work on linear power.
            int length = input.Length / 2;
            float powerReadingDb = -999.0f;
            if (averageType == FftAverageType.RmsSquare)
            {
                for (int i = 0; i < length; i++)
                {
                    powerReadingDb = input[2 * i] * input[2 * i] + input[2 * i + 1] * input[2 * i + 1];
                    // This is a running mean. With avgNum 2, a prior mean of 4 and a new value of
                    // 7, the result is (4 * 2 + 7) / 3 = 5.
                    output1[i] = (output1[i] * avgNum + powerReadingDb) / (avgNum + 1);
                }
            }
            else
            {
                for (int i = 0; i < length; i++)
                {
                    powerReadingDb = input[2 * i] * input[2 * i] + input[2 * i + 1] * input[2 * i + 1];
                    // This is a peak hold. The caller's zeroed buffer is the starting floor.
                    if (powerReadingDb > output1[i])
                    {
                        output1[i] = powerReadingDb;
                    }
                }
            }
        }
        #endregion
        #region Get valid trace from FFT result according to measurement bw
        ///////////////////////////////////////////////////////////
        // Function: GetValidSpan
        // Task: Getting the spectrum span of trace from FFT result
        ///////////////////////////////////////////////////////////
        private ArraySegmentEx<float> GetValidSpan(double sampleRate, double validSpan,
                                            ArraySegmentEx<float> input)
        {
            // This is the number of bins outside the valid span, rounded down. With 1024 bins, 20
            // MHz sampling and a 10 MHz span, 1023 * 0.5 = 511.5 gives 511.
            int validStart = (int)Math.Floor((input.Count - 1) * (sampleRate - validSpan) / sampleRate);

            // The parity step makes Count - validStart odd, so the kept range has a center bin.
            if ((input.Count & 1) == 0)
            {
                if ((validStart & 1) == 0)
                {
                    validStart--;
                }
            }
            else if ((validStart & 1) != 0)
            {
                validStart--;
            }
            // Protect the index
            if (validStart < 0)
            {
                // A span wider than the sample rate would make the index negative, so it is held
                // at 0 and the whole input is kept.
                validStart = 0;
            }

            // The kept length is Count - validStart, which is 513 in the example.
            if (m_ValidSpanAS.MaxLength < input.Count - validStart)
            {
                GetArrayManager<float>().ClearSegment(m_ValidSpanAS);
                GetArrayManager<float>().AllocSegment(m_ValidSpanAS, input.Count - validStart);
            }
            m_ValidSpanAS.Resize(input.Count - validStart);
            float[] tempSpec = input.InnerArray();

            // Copying starts (validStart + 1) / 2 bins in, so the excess splits almost evenly. In
            // the example, 256 bins are dropped below and 255 above.
            m_ValidSpanAS.CopyFrom(tempSpec, input.InnerLowerBound + (validStart + 1)/2, 0, input.Count - validStart);


            return m_ValidSpanAS;
        }

        /// <summary>
        /// Integrates evenly spaced input bins over fixed 100 kHz buckets. Whole bins are summed
        /// and fractions of the two boundary bins are added, then the sum is scaled to power per
        /// bucket. It also sets the reported bucket center frequencies.
        /// </summary>
        private void ConvertBinsTo100kHzBuckets(ArraySegmentEx<float> input,
                                                double inputStartFreq,
                                                double inputStopFreq,
                                                double rbw,
                                                double noiseBwRatio)
        {
            // Temp output
            float[] inputSpec = input.InnerArray();
            // Indexing goes through the backing arrays, so each index is offset by the segment's
            // lower bound.
            int startIndex = input.InnerLowerBound;

            // convert input bin width to hz
            double inputBinWidth = (inputStopFreq - inputStartFreq) / (input.Count - 1);

            // compute start and stop freqs for buckets
            double bucketStartFreq = Math.Ceiling(inputStartFreq / SPECTRUM_RBW) * SPECTRUM_RBW;
            // The bucket edges are rounded inward to the 100 kHz grid. An input from 2435.995123
            // to 2446.004877 MHz gives edges of 2436.0 and 2446.0 MHz and 100 buckets.
            double bucketStopFreq = Math.Floor(inputStopFreq / SPECTRUM_RBW) * SPECTRUM_RBW;
            // Because the edges stay inside the input range, indexLow is never below 0, startInt
            // is at least 1, and the read of bin startInt - 1 stays in range.
            int numBuckets = (int)(Math.Ceiling((bucketStopFreq - bucketStartFreq) / SPECTRUM_RBW));

            // Resize the output buckets
            if (m_SpecTraceBucketsVas.MaxLength < numBuckets)
            {
                GetArrayManager<float>().ClearSegment(m_SpecTraceBucketsVas);
                GetArrayManager<float>().AllocSegment(m_SpecTraceBucketsVas, numBuckets);
            }
            m_SpecTraceBucketsVas.Resize(numBuckets);
            float[] outputSpec = m_SpecTraceBucketsVas.InnerArray();
            int startIndexOutput = m_SpecTraceBucketsVas.InnerLowerBound;

            // Convert from input bins to output buckets
            double bucketLo = bucketStartFreq;
            for (int i = 0; i < numBuckets; i++)
            {
                // compute bin indices 
                double indexLow = (bucketLo - inputStartFreq) / inputBinWidth;
                // Bin j covers index positions j - 0.5 to j + 0.5, and indexLow and indexHigh are
                // the bucket edges in those units.
                double indexHigh = (bucketLo + SPECTRUM_RBW - inputStartFreq) / inputBinWidth;
                // These are the first and last bins whose whole cell lies inside the bucket. For
                // edges at 10.3 and 15.4, startInt is 11 and stopInt is 14.
                int startInt = (int)(Math.Ceiling(indexLow + 0.5));
                int stopInt = (int)(Math.Floor(indexHigh - 0.5));
                // The corrections are the parts of the boundary cells inside the bucket. In the
                // example, bin 10 contributes 10.5 - 10.3 = 0.2 and bin 15 contributes 15.4 - 14.5
                // = 0.9.
                double startCorrection = startInt - 0.5 - (double)indexLow;
                double stopCorrection = (double)indexHigh - (stopInt + 0.5);

                // integrate
                double outputPower = 0.0;
                // The bins between startInt and stopInt count in full.
                for (int j = startInt; j <= stopInt; j++)
                {
                    outputPower += inputSpec[j + startIndex];
                }
                // The boundary bins are weighted by the fractions computed above.
                outputPower += startCorrection
                    * inputSpec[startInt + startIndex - 1];
                outputPower += stopCorrection
                    * inputSpec[stopInt + startIndex + 1];

                // Multiplying by the bin width and dividing by the window's noise bandwidth turns
                // the summed bin densities into the power in one bucket.
                outputPower = outputPower * inputBinWidth
                    / ((rbw) * noiseBwRatio);

                outputSpec[i + startIndexOutput] = (float)outputPower;

                // increment freq
                bucketLo += SPECTRUM_RBW;
            }

            // The reported frequencies are bucket centers. The example gives 2436.05 and 2445.95
            // MHz.
            m_SpecTraceBucketsStartFreq = bucketStartFreq + SPECTRUM_RBW / 2;
            m_SpecTraceBucketsStopFreq = bucketStopFreq - SPECTRUM_RBW / 2;

            return;
        }
        #endregion
        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////
        #region Reset
        ///////////////////////////////////////////////////////////
        // Function: ResetResults
        // Task: Reset the error status to no error and Setting 
        //      the results of this class to their defaults
        ///////////////////////////////////////////////////////////
        private void ResetResults()
        {
            // Called before every computation and from the constructor.
            m_ErrorStatus = ErrorStatus.NoError;
        }
        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////
        #region PrepareResources

        public override void PrepareResources()
        {
            // The base setup runs first, then every working and output segment is resized to zero
            // length. Until the next run, the outputs read as empty.
            base.PrepareResources();

            if (m_IQSegmentVas != null)
            {
                m_IQSegmentVas.Resize(0);
            }
            if (m_FftIQSegmentVas != null)
            {
                m_FftIQSegmentVas.Resize(0);
            }
            if (m_SpecMagSquaredVas != null)
            {
                m_SpecMagSquaredVas.Resize(0);
            }
            if (m_SpecMagPeakVas != null)
            {
                m_SpecMagPeakVas.Resize(0);
            }
            if (m_SpecMagStdevVas != null)
            {
                m_SpecMagStdevVas.Resize(0);
            }
            if (m_SpecMagPeakStatical != null)
            {
                m_SpecMagPeakStatical.Resize(0);
            }
            if (m_SpecTraceBucketsVas != null)
            {
                m_SpecTraceBucketsVas.Resize(0);
            }
            if (m_SpecTraceVas != null)
            {
                m_SpecTraceVas.Resize(0);
            }
            if (m_ValidSpanAS != null)
            {
                m_ValidSpanAS.Resize(0);
            }
        }
        #endregion

        /// <summary>
        /// This shrinks the same segments as PrepareResources, but before the base release instead
        /// of after it.
        /// </summary>
        public override void ReleaseResources()
        {
            if (m_IQSegmentVas != null)
            {
                m_IQSegmentVas.Resize(0);
            }
            if (m_FftIQSegmentVas != null)
            {
                m_FftIQSegmentVas.Resize(0);
            }
            if (m_SpecMagSquaredVas != null)
            {
                m_SpecMagSquaredVas.Resize(0);
            }

            if (m_SpecMagPeakVas != null)
            {
                m_SpecMagPeakVas.Resize(0);
            }
            if (m_SpecMagStdevVas != null)
            {
                m_SpecMagStdevVas.Resize(0);
            }
            if (m_SpecMagPeakStatical != null)
            {
                m_SpecMagPeakStatical.Resize(0);
            }

            if (m_SpecTraceBucketsVas != null)
            {
                m_SpecTraceBucketsVas.Resize(0);
            }
            
            if (m_SpecTraceVas != null)
            {
                m_SpecTraceVas.Resize(0);
            }
            if (m_ValidSpanAS != null)
            {
                m_ValidSpanAS.Resize(0);
            }
            base.ReleaseResources();
        }
    }
}
