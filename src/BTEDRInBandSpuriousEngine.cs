using System;
using System.Diagnostics;

using Agilent.Common.MemoryManager;
using Agilent.SA.MAC.FFT;
using Agilent.SA.Utils;
using Agilent.SA.Types;
using Agilent.SA.Dsp;
using Agilent.SA.BackusDsp;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// BTEDR In Band Spurious Measurement Engine
    /// </summary>
    public class BTEDRInBandSpuriousEngine : MacMeasBase
    {
        #region Private Members
        private bool m_disposed;
        private int m_BurstRisingEdge1;
        private int m_BurstFallingEdge;
        private int m_BurstFallingEdgeEnd;
        private const double BURST_FALLING_EDGE_THRESH_DB = -30.0;
        private double[] m_EDRSyncTargetV;
        private const double EDR_SYNC_SEARCH_TIME = 0.0001;
        private int m_EdrSync;
        private int m_GuardIntervalStart;
        public const int MARKER_INVALID = -1;
        private const int BT_PREAMBLE_AND_HDR_LENGTH_SYMBOLS = 126;
        private int MIN_EDR_PACKET_LENGTH_SYMBOLS;
        private const double BT_SYMBOL_RATE = 1e6;
        private FftConductor m_FftConductor;
        private double m_SpecTraceStartFreq;
        private double m_SpecTraceStopFreq;
        private double m_SpecTraceBucketsStartFreq;
        private double m_SpecTraceBucketsStopFreq;
        private const double SPECTRUM_RBW = 100000.0;
        public const double FFT_START_END_OFFSET = 4.2;
        private const double INTERPOLAT_FACTOR = 0.89;
        private const double PEAKBAR_THRESHOLD = 6.0;
        private const int OFFSET_INDEX = 512;
        private ArraySegmentEx<float> m_IQV;
        private int m_ActualIQPts;
        private double m_SampleRate;
        private double m_ValidSpan;
        private double m_CenterFrequency;
        private IbspEnums.ErrorStatus m_ErrorStatus;

        private ArraySegmentEx<float> m_MagSquaredV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_DiffPhaseV = new ArraySegmentEx<float>();
        private double EDR_SYNC_CORRELATION_THRESH = 21.0;
        private int m_maxIQPoints = IoUtils.MaxIQPoints;
        private ArraySegmentEx<float> m_IQSegmentVas = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_FftIQSegmentVas = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_SpecMagSquaredVas = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_SpecMagPeakVas = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_SpecMagStdevVas = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_SpecMagPeakStatical = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_SpecTraceBucketsVas = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_SpecTraceVas = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_ValidSpanAS = new ArraySegmentEx<float>();
        private double FLATTOP_ENBW = 3.8193596326113513;
        private double noiseBwRatio = 1.06;
        private float m_noiseFactor = 2.21f;
        private float m_referFactor = 1.4f;
        private int INTERPOLAT_WINDOW_NUM = 8;
        private int m_GuardInterval = 5;
        private double m_TimeGuardDelay = -5.0;
        private double m_FftOverlapFactor = 0.8;
        private double m_oversampling = 1.0;
        #endregion Private Members

        #region Properties
        /// <summary>
        /// Access to the magnitude squared array segment vas.
        /// </summary>
        public ArraySegmentEx<float> MagSquaredV
        {
            get { return m_MagSquaredV; }
            set { m_MagSquaredV = value; }
        }

        /// <summary>
        /// Access to the differential phase array segment vas.
        /// </summary>
        public ArraySegmentEx<float> DiffPhaseV
        {
            get { return m_DiffPhaseV; }
            set { m_DiffPhaseV = value; }
        }

        /// <summary>
        /// Starting frequency of spectrum trace in 100kHz buckets
        /// </summary>
        public double SpecTraceBucketsStartFreq { get { return m_SpecTraceBucketsStartFreq; } }

        /// <summary>
        /// End frequency of spectrum trace in 100kHz buckets
        /// </summary>
        public double SpecTraceBucketsStopFreq { get { return m_SpecTraceBucketsStopFreq; } }
        #endregion

        #region Public Interface
        /// <summary>
        /// Sets the IQDataV array segment for this engine to operate on. All array segments need to be allocated through
        /// the AllocSegment method; having the constructor do this for us would be acceptable, but consumes space
        /// if all of the methods we provide are never used.
        /// </summary>
        public ArraySegmentEx<float> IQDataV { set { m_IQV = value; } }

        /// <summary>
        /// Sets the number of pertinent points in the IQData array. It is not necessarily equal to the size of the array.
        /// </summary>
        public int ActualIQPts { set { m_ActualIQPts = value; } }

        /// <summary>
        /// Sets sample rate.
        /// </summary>
        public double SampleRate { set { m_SampleRate = value; } }

        /// <summary>
        /// Sets the effective measurement bandwidth
        /// </summary>
        public double ValidSpan { set { m_ValidSpan = value; } }

        /// <summary>
        /// Sets the center frequency in Hz.
        /// </summary>
        public double CenterFrequency { set { m_CenterFrequency = value; } }

        /// <summary>
        /// Sets guard interval.
        /// </summary>
        public int GuardInterval { set { m_GuardInterval = value; } }

        /// <summary>
        /// Sets guard interval delay time.
        /// </summary>
        public double TimeGuardDelay { set { m_TimeGuardDelay = value; } }

        /// <summary>
        /// Sets percentage of FFT length to overlap.
        /// </summary>
        public double FftOverlapFactor { set { m_FftOverlapFactor = value; } }

        /// <summary>
        /// Readonly access to the spectrum trace in 100kHz buckets array segment vas.
        /// </summary>
        public ArraySegmentEx<float> SpecTraceBucketsVas { get { return m_SpecTraceBucketsVas; } }

        /// <summary>
        /// Readonly access to the GI start array segment vas.
        /// </summary>
        public int GuardIntervalStart { get { return m_GuardIntervalStart; } }

        /// <summary>
        /// Readonly access to the burst rising edge.
        /// </summary>
        public int BurstRisingEdge1 { get { return m_BurstRisingEdge1; } }

        /// <summary>
        /// Readonly access to the burst falling edge.
        /// </summary>
        public int BurstFallingEdge { get { return m_BurstFallingEdge; } }

        /// <summary>
        /// Readonly access to the error status.
        /// </summary>
        public IbspEnums.ErrorStatus ErrorStatus { get { return m_ErrorStatus; } }

        /// <summary>
        /// Class constructor.
        /// </summary>
        public BTEDRInBandSpuriousEngine()
        {
            m_FftConductor = new FftConductor();
            m_FftConductor.AddParentArrayManagerObserver(ArrayManagerObserver);

            m_FftConductor.WindowShape = WindowType.FLATTOP;
            // The window bandwidth is read from the flat-top table. noiseBwRatio compares the
            // conductor's ENBW with it and scales the bucket normalisation.
            FLATTOP_ENBW = FourierTransform.WindowBw3dB[(int)WindowType.FLATTOP];
            noiseBwRatio = m_FftConductor.ENBW / FLATTOP_ENBW;

            m_EDRSyncTargetV = new double[] { 1, -1, 1, -1, 1, -1, -1, 1, 1, 1 };

            ResetResults();
            m_ErrorStatus = IbspEnums.ErrorStatus.NoError;

            // The minimum packet length includes the guard interval. It is recomputed in
            // SetupTask, because GuardInterval may change after construction.
            MIN_EDR_PACKET_LENGTH_SYMBOLS = BT_PREAMBLE_AND_HDR_LENGTH_SYMBOLS + m_GuardInterval + 11 + 8;
        }

        /// <summary>
        /// Constructs the initial class variables of the class
        /// </summary>
        protected override void ConstructVariables()
        {

        }

        /// <summary>
        /// Handler for the arrays allocation event. Since the superclass still handles various variables
        /// for all measurements (including IBS), we need to call the base class method too.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="args">EventArgs</param>
        protected override void OnAllocateArraySegments(Object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);
            // Capacity is reserved once up front, and the length starts at zero until a run fills
            // it.
            AllocSegment(m_MagSquaredV, m_maxIQPoints).Resize(0);
            AllocSegment(m_DiffPhaseV, m_maxIQPoints / 100).Resize(0);

        }

        /// <summary>
        /// Releases all resources this object may be using.
        /// </summary>
        /// <param name="disposing">Disposing flag</param>
        protected override void Dispose(bool disposing)
        {
            // A second Dispose call does nothing.
            if (m_disposed) { return; }

            if (disposing)
            {
                if (m_FftConductor != null) { m_FftConductor.Dispose(); }
            }

            m_FftConductor = null;

            base.Dispose(disposing);
            m_disposed = true;
        }

        /// <summary>
        /// Public access to the Execute method
        /// </summary>
        /// <param name="sync">flag of async or sync</param>
        public void Execute(bool sync)
        {
            // Sync mode runs on the caller's thread, and the completed event fires before this
            // returns.
            if (sync)
            {
                // In sync mode (as used on the PVT tab), just execute the task. Do not use
                // the thread pool (as typically done via Base Execute).
                ExecuteTask();
            }
            else
            {
                Execute();
            }
        }

        /// <summary>
        /// MFG and PXT use async mode to offload work to a separate thread. PVT tab uses sync mode to 
        /// enable support of the trace-to-trace math features.
        /// </summary>
        protected override void SetupTask()
        {
            m_FftConductor.WindowShape = WindowType.FLATTOP;
            FLATTOP_ENBW = FourierTransform.WindowBw3dB[(int)WindowType.FLATTOP];
            noiseBwRatio = m_FftConductor.ENBW / FLATTOP_ENBW;

            // This is recomputed on every run so that a newly set GuardInterval is taken into
            // account.
            MIN_EDR_PACKET_LENGTH_SYMBOLS = BT_PREAMBLE_AND_HDR_LENGTH_SYMBOLS + m_GuardInterval + 11 + 8;
        }

        /// <summary>
        /// Execution method for IBS measurement.
        /// </summary>
        protected override void ExecuteTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "> ExecuteTask", "BTEDRInBandSpuriousEngine");

            ExecuteInBandSpurious();
            SafeInvokeCompletedEvent(this, EventArgs.Empty);

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "< ExecuteTask exiting", "BTEDRInBandSpuriousEngine");
        }

        /// <summary>
        /// Prepares the engine to release resources, such as array segments.  When Ready is false, property accessors
        /// will return null references to array segments. Instead, values (such as floats or strings) are copied
        /// out of the engine into non-array segment memory.
        /// </summary>
        public override void PrepareResources()
        {
            base.PrepareResources();

            if (MagSquaredV != null) { MagSquaredV.Resize(0); }
            if (DiffPhaseV != null) { DiffPhaseV.Resize(0); }
            if (m_IQSegmentVas != null) { m_IQSegmentVas.Resize(0); }
            if (m_FftIQSegmentVas != null) { m_FftIQSegmentVas.Resize(0); }
            if (m_SpecMagSquaredVas != null) { m_SpecMagSquaredVas.Resize(0); }
            if (m_SpecMagPeakVas != null) { m_SpecMagPeakVas.Resize(0); }
            if (m_SpecMagStdevVas != null) { m_SpecMagStdevVas.Resize(0); }
            if (m_SpecMagPeakStatical != null) { m_SpecMagPeakStatical.Resize(0); }
            if (m_SpecTraceBucketsVas != null) { m_SpecTraceBucketsVas.Resize(0); }
            if (m_SpecTraceVas != null) { m_SpecTraceVas.Resize(0); }
            if (m_ValidSpanAS != null) { m_ValidSpanAS.Resize(0); }
        }

        /// <summary>
        /// Releases resources, such as array segments, that other calculation engines want to allocate.
        /// The user typically calls this method after copying results out of the engine. The engine may also call this
        /// method when an error occurs with a measurement and the results are no longer valid.
        /// After this method has been called, engine accessors for array segments will return null references.
        /// </summary>
        public override void ReleaseResources()
        {
            base.ReleaseResources();
            if (MagSquaredV != null) { MagSquaredV.Resize(0); }
            if (DiffPhaseV != null) { DiffPhaseV.Resize(0); }
            if (m_IQSegmentVas != null) { m_IQSegmentVas.Resize(0); }
            if (m_FftIQSegmentVas != null) { m_FftIQSegmentVas.Resize(0); }
            if (m_SpecMagSquaredVas != null) { m_SpecMagSquaredVas.Resize(0); }
            if (m_SpecMagPeakVas != null) { m_SpecMagPeakVas.Resize(0); }
            if (m_SpecMagStdevVas != null) { m_SpecMagStdevVas.Resize(0); }
            if (m_SpecMagPeakStatical != null) { m_SpecMagPeakStatical.Resize(0); }
            if (m_SpecTraceBucketsVas != null) { m_SpecTraceBucketsVas.Resize(0); }
            if (m_SpecTraceVas != null) { m_SpecTraceVas.Resize(0); }
            if (m_ValidSpanAS != null) { m_ValidSpanAS.Resize(0); }
        }
        #endregion End of Public Interface

        #region Private Worker Methods
        private void ExecuteInBandSpurious()
        {
            m_oversampling = m_SampleRate / BT_SYMBOL_RATE;
            ResetResults();

            #region Pre Condition Checks
            // m_IQV is interleaved I,Q, so it holds Length / 2 complex samples.
            if (m_IQV.Length / 2 < m_ActualIQPts)
            {
                m_ErrorStatus = IbspEnums.ErrorStatus.InvalidParameters;
                return;
            }
            #endregion Pre Condition Checks

            #region Find Burst Edges

            if (!FindBurstEdges(ref m_BurstRisingEdge1, ref m_BurstFallingEdge))
            {
                // The falling edge is checked first, because a failed search also leaves it at -1
                // when neither edge was found.
                if (m_BurstFallingEdge == MARKER_INVALID)
                {
                    m_ErrorStatus = IbspEnums.ErrorStatus.PowerBurstFallingEdgeEndNotCaptured;
                    return;
                }
                else if (m_BurstRisingEdge1 == m_BurstFallingEdge || m_BurstRisingEdge1 == MARKER_INVALID)
                {
                    m_ErrorStatus = IbspEnums.ErrorStatus.PowerBurstNotFound;
                    return;
                }
            }

            // A missing rising edge has already returned above, so in practice the fallback to 0
            // only keeps the index non-negative.
            int measStartIndex = (m_BurstRisingEdge1 != MARKER_INVALID) ? m_BurstRisingEdge1 : 0;
            int measDataCount = m_BurstFallingEdge - measStartIndex;
            // The burst must exceed the minimum EDR length in samples. With a guard of 5 symbols,
            // that is 126 + 5 + 11 + 8 = 150 symbols, or 1500 samples at 10 samples per symbol.
            if (measDataCount <= MIN_EDR_PACKET_LENGTH_SYMBOLS * m_oversampling)
            {
                m_ErrorStatus = IbspEnums.ErrorStatus.InvalidPacketType;
                return;
            }

            #endregion Find Burst Edges

            #region Find EDR Sync and Guard Interval Start

            // The sync is expected right after the 126 preamble and header symbols. The search
            // covers 100 µs (1000 points at 10 MS/s), clipped to the samples left before the
            // falling edge.
            int estimatedEdrSyncIdx = measStartIndex + (int)(BT_PREAMBLE_AND_HDR_LENGTH_SYMBOLS * m_oversampling);
            double tempX = m_SampleRate * EDR_SYNC_SEARCH_TIME;
            int TEMP_EDR_SYNC_SEARCH_PTS = (int)tempX;
            int EDR_SYNC_SEARCH_PTS = (m_BurstFallingEdge - estimatedEdrSyncIdx > TEMP_EDR_SYNC_SEARCH_PTS ? TEMP_EDR_SYNC_SEARCH_PTS : m_BurstFallingEdge - estimatedEdrSyncIdx);
            m_EdrSync = FindEDRSync(m_IQV, estimatedEdrSyncIdx, EDR_SYNC_SEARCH_PTS, (int)Math.Round(m_oversampling));
            if (m_EdrSync == -1)
            {
                m_ErrorStatus = IbspEnums.ErrorStatus.EDRSyncNotFound;
                return;
            }

            m_GuardIntervalStart = FindGuardIntervalStart(m_EdrSync, m_oversampling);
            m_BurstFallingEdgeEnd = m_BurstFallingEdge;
            if (m_BurstFallingEdgeEnd == MARKER_INVALID)
            {
                m_ErrorStatus = IbspEnums.ErrorStatus.PowerBurstFallingEdgeEndNotCaptured;
                return;
            }

            #endregion Find EDR Sync and Guard Interval Start

            #region FFT Calculations and Display

            double enbw = (FLATTOP_ENBW * m_SampleRate) / SPECTRUM_RBW;
            int ENBW_PTS = (int)Math.Ceiling(enbw);
            // At least one full FFT window of samples must lie between the guard-interval start
            // and the burst end.
            if (m_BurstFallingEdgeEnd - m_GuardIntervalStart + 1 < (double)ENBW_PTS)
            {
                m_ErrorStatus = IbspEnums.ErrorStatus.AcqTimeTooShort;
                return;
            }

            #endregion

            #region FFT Bug Fix

            // packetPower holds the distance between the edges in seconds. A negative value ends
            // the measurement with no spectrum and a status of NoError.
            double packetPower = (m_BurstFallingEdgeEnd - m_BurstRisingEdge1) / m_SampleRate;
            if (packetPower < 0)
            {
                return;
            }
            else
            {
                // The statistical factors depend on burst duration: under 1 ms, under 2 ms, or
                // longer.
                if (packetPower < 1e-3)
                {
                    m_referFactor = 3.2f;
                    m_noiseFactor = 3;
                }
                else if (packetPower < 2e-3)
                {
                    m_referFactor = 4.4f;
                    m_noiseFactor = 5.3f;
                }
                else
                {
                    m_referFactor = 4.5f;
                    m_noiseFactor = 5.9f;
                }
            }

            // The start is moved back by 4.2 symbols only for the spectrum, and it is restored
            // afterwards so that GuardIntervalStart reports the unshifted index. At 10 samples per
            // symbol, the shift is 42 samples.
            m_GuardIntervalStart -= ((int)(FFT_START_END_OFFSET * m_oversampling));
            GenerateSpectrum(SPECTRUM_RBW, FLATTOP_ENBW, m_ValidSpan);
            m_GuardIntervalStart += ((int)(FFT_START_END_OFFSET * m_oversampling));

            #endregion End of FFT BugFix Solution
        }

        /// <summary>
        /// Comute a power waveform and then find the burst risetime and falltime.
        /// </summary>
        /// <returns>Whether or not a burst was found</returns>
        private bool FindBurstEdges(ref int risingEdge, ref int fallingEdge)
        {
            if (m_MagSquaredV == null) { return false; }
            if (m_MagSquaredV.Length != m_ActualIQPts) { m_MagSquaredV.Resize(m_ActualIQPts); }

            #region Generate power waveform

            // powerDenom ends up as the peak instantaneous power, and both edge thresholds are 1%
            // (-20 dB) of it.
            double powerDenom = -999.0;
            double tempMagSquared = 0.0;

            int m_IQIndex = 0;
            for (int z = 0; z < m_ActualIQPts; z++)
            {
                tempMagSquared = m_IQV[m_IQIndex] * m_IQV[m_IQIndex] + m_IQV[m_IQIndex + 1] * m_IQV[m_IQIndex + 1];
                if (tempMagSquared > powerDenom)
                {
                    powerDenom = tempMagSquared;
                }
                m_MagSquaredV[z] = (float)tempMagSquared;
                m_IQIndex += 2;
            }
            #endregion Generate power waveform

            #region Find rise and fall times
            bool foundBurst = false;
            bool foundRisingEdge = false;
            bool foundFallingEdge = false;

            risingEdge = MARKER_INVALID;
            fallingEdge = MARKER_INVALID;
            // the same 5 symbol averaging window is used for the rising and the falling edge
            int LOOK_UP_WINDOW_SYMBOLS = 5;
            int lookUpWindowPts = (int)(LOOK_UP_WINDOW_SYMBOLS * m_oversampling);

            // With too few samples for one averaging window, both edges stay at MARKER_INVALID.
            if (m_MagSquaredV == null || m_MagSquaredV.Length < lookUpWindowPts) { return foundBurst; }

            double risingEdgeThresh = powerDenom * 0.01;
            double avgBefore = 0;
            double avgSumBefore = 0;
            double avgAfter = 0;

            avgBefore = m_MagSquaredV[0];

            #region Find rising edge
            // While the first window fills, a growing average over magIndex + 1 points is compared
            // with the threshold.
            for (int magIndex = 0; magIndex < lookUpWindowPts; magIndex++)
            {
                avgSumBefore += m_MagSquaredV[magIndex];
                avgAfter = avgSumBefore / (magIndex + 1);
                if ((avgAfter > risingEdgeThresh) && (avgBefore < risingEdgeThresh))
                {
                    risingEdge = magIndex;
                    foundRisingEdge = true;
                }
                avgBefore = avgAfter;
                if (foundRisingEdge) { break; }
            }
            if (!foundRisingEdge)
            {
                // After that, a sliding average of lookUpWindowPts points is used. The edge is
                // reported at the start of the window that first crosses upward.
                for (int magIndex = lookUpWindowPts; magIndex < m_MagSquaredV.Length; magIndex++)
                {
                    avgSumBefore += m_MagSquaredV[magIndex];
                    avgSumBefore -= m_MagSquaredV[magIndex - lookUpWindowPts];
                    avgAfter = avgSumBefore / lookUpWindowPts;
                    if ((avgAfter >= risingEdgeThresh) && (avgBefore < risingEdgeThresh))
                    {
                        risingEdge = magIndex - lookUpWindowPts;
                        foundRisingEdge = true;
                    }
                    avgBefore = avgAfter;
                    if (foundRisingEdge) { break; }
                }
            }
            #endregion Find rising edge

            #region Find falling edge
            double fallingEdgeThresh = powerDenom * 0.01;
            int surplus = (int)(LOOK_UP_WINDOW_SYMBOLS * m_oversampling);
            if (foundRisingEdge)
            {
                // There must be room for a full window after the rising edge; otherwise no burst
                // is reported.
                if (risingEdge + surplus >= m_MagSquaredV.Length) { return foundBurst; }
                avgSumBefore = 0.0;
                for (int magIndex = risingEdge; magIndex < risingEdge + surplus; magIndex++)
                {
                    avgSumBefore += m_MagSquaredV[magIndex];
                }
                avgBefore = avgSumBefore / surplus;
                int k = risingEdge + surplus;                   
                for (int magIndex = k; magIndex < m_MagSquaredV.Length; magIndex++)
                {
                    avgSumBefore += m_MagSquaredV[magIndex];
                    avgSumBefore -= m_MagSquaredV[magIndex - surplus];
                    avgAfter = avgSumBefore / surplus;
                    if ((avgAfter <= fallingEdgeThresh) && (avgBefore > fallingEdgeThresh))
                    {
                        // The falling edge is placed at the middle of the window whose average
                        // first drops to the threshold.
                        fallingEdge = magIndex - (surplus / 2); 
                        foundFallingEdge = true;
                    }
                    avgBefore = avgAfter;
                    if (foundFallingEdge) { break; }
                }
            }
            #endregion Find falling edge

            if (foundRisingEdge & foundFallingEdge)
            {
                foundBurst = true;
            }
            #endregion Find rise and fall times  

            return foundBurst;
        }

        /// <summary>
        /// Find the EDR synchronization field using the correlation method.
        /// </summary>
        /// <returns>EDR synchronization field start sample index</returns>
        private int FindEDRSync(ArraySegmentEx<float> iqV, int startIdx, int searchLength, int pitch)
        {
            // Generate the diff phase array for the entire search length (to minimize the number of calls to GenerateDiffPhase)
            // No phase correction is done been because the ideal correlation target pattern does not factor in phase
            // so the phase needs to remain unchanged.
            if (!IBSDSPUtils.GenerateDiffPhase(iqV, startIdx, searchLength, pitch, m_DiffPhaseV))
            {
                return -1;
            }

            int numberOfSearchSyms = searchLength;
            double corrPeakV = -1000000000;
            double corrV;
            int corrPeakIdx = -1;
            bool looking = false;

            // Search for the EDR sync start
            for (int searchIdx = 0; searchIdx < numberOfSearchSyms; searchIdx++)
            {

                // Slide the correlation target until it finds the peak of correlation
                corrV = 0.0;
                for (int tgtIdx = 0; tgtIdx < m_EDRSyncTargetV.Length; tgtIdx++)
                {
                    // If this test fails, that means we ran out of differential phase data and should return invalid.
                    if ((searchIdx + (tgtIdx * pitch)) < m_DiffPhaseV.Length)
                    {
                        // The target is correlated at symbol spacing (pitch samples per symbol)
                        // against the differential phase.
                        corrV += m_DiffPhaseV[searchIdx + (tgtIdx * pitch)] * m_EDRSyncTargetV[tgtIdx];
                    }
                    else
                    {
                        return -1;
                    }
                }

                if (corrV > corrPeakV)
                {
                    corrPeakV = corrV;
                    corrPeakIdx = searchIdx;
                }

                // Make sure the correlation peak is not just a false alarm at the beginning of the 
                // search by comparing it to a high threshold - need to have decrement after the threshold 
                // is passed.
                if (corrPeakV > EDR_SYNC_CORRELATION_THRESH && corrV < corrPeakV)
                {
                    looking = true;
                    break;
                }
            }

            // If this is the case, then the correlation peak was never detected (i.e. the sync was never found)
            if (!looking)
            {
                return -1;
            }

            // Refine the search for the sync at 1-sample resolution around where this one left off
            int initCorrSyncIdx = corrPeakIdx - ((int)(0.5 * pitch));
            int refinementStartIdx = -2;
            int refinementLength = Math.Abs(2 * refinementStartIdx);

            // Differential phase is recomputed at 1-sample step, long enough for all 10 taps at
            // pitch spacing plus the 4 refinement offsets.
            if (!IBSDSPUtils.GenerateDiffPhase(iqV, startIdx + initCorrSyncIdx + refinementStartIdx,
                                                ((m_EDRSyncTargetV.Length - 1) * pitch) + 1 + refinementLength, 1, m_DiffPhaseV))
            {

                return -1;
            }

            corrPeakV = -1000000000;
            corrPeakIdx = -1;
            looking = false;

            for (int searchIdx = 0; searchIdx < refinementLength; searchIdx++)
            {

                // Slide the correlation target until it finds the peak of correlation
                corrV = 0.0;
                for (int tgtIdx = 0; tgtIdx < m_EDRSyncTargetV.Length; tgtIdx++)
                {
                    corrV += m_DiffPhaseV[searchIdx + (tgtIdx * pitch)] * m_EDRSyncTargetV[tgtIdx];
                }

                if (corrV > corrPeakV)
                {
                    corrPeakV = corrV;
                    corrPeakIdx = searchIdx;
                }
            }

            int resultIdx = initCorrSyncIdx + refinementStartIdx + corrPeakIdx;
            // The result is moved one symbol earlier and made absolute relative to the search
            // start.
            int edrSyncStartIdx = resultIdx - pitch;
            return startIdx + edrSyncStartIdx;
        }

        /// <summary>
        /// Calculated the start of the Guard Interval based on EDR Sync and Guard Interval Delay
        /// </summary>
        /// <param name="edrSync">Sample index of the EDR sync start.</param>
        /// <param name="oversampling">Samples per symbol.</param>
        private int FindGuardIntervalStart(int edrSync, double oversampling)
        {
            // m_TimeGuardDelay is in symbols. The default of -5 places the start 5 symbols before
            // the sync, which is 50 samples at 10 samples per symbol. A negative index gives -1.
            int result = edrSync + ((int)(m_TimeGuardDelay * oversampling));

            return result < 0 ? -1 : result;  //If the start index falls beyond the valid range, return invalid.          
        }

        /// <summary>
        /// Generates the spectrum of the burst from overlapping FFTs and converts it
        /// to 100kHz buckets.
        /// </summary>
        /// <param name="rbw">Resolution bandwidth of FFT.</param>
        /// <param name="enbw">Equivalent noise bandwidth.</param>
        /// <param name="ifbw">IF bandwidth.</param>
        private void GenerateSpectrum(double rbw, double enbw, double ifbw)
        {
            // Window length for the requested resolution. With enbw 3.8 at 10 MS/s and 100 kHz,
            // this gives 380 points.
            int fftLengthPts = (int)(Math.Ceiling(enbw * m_SampleRate / rbw));
            double timeThreeFourthsOverlap = 1 - m_FftOverlapFactor;
            double binSize = enbw * m_SampleRate / fftLengthPts;

            // When the interleaved data has room, the burst end is extended by half a window so
            // that the last windows still reach the falling edge.
            if (m_BurstFallingEdgeEnd * 2 + fftLengthPts < m_IQV.Length)
            {
                m_BurstFallingEdgeEnd += (fftLengthPts / 2);
            }

            int sampleCount = m_BurstFallingEdgeEnd - m_GuardIntervalStart + 1;
            // Number of overlapping windows that fit in the samples. With 1000 samples, 100-point
            // windows and 0.8 overlap (a hop of 0.2): ceil(1000 / 100 / 0.2) - 1 = 49.
            int fftComputeTimes = (int)Math.Ceiling(sampleCount / (double)fftLengthPts / timeThreeFourthsOverlap) - 1;
            // Both edge groups and at least two middle windows for the statistics must fit.
            if (fftComputeTimes <= 2 * INTERPOLAT_WINDOW_NUM + 1)
            {
                m_ErrorStatus = IbspEnums.ErrorStatus.AcqTimeTooShort;
                return;
            }

            #region Calculate FFT
            int fftWindowLength = fftLengthPts;
            int fftLengthNextPow2, fftLengthLog2;

            // Rounds the FFT length up to the next power of two; for example, 380 becomes 512. The
            // window keeps its own length and the FFT zero-pads the rest.
            fftLengthLog2 = (int)Math.Ceiling(Math.Log(fftWindowLength, 2));
            fftLengthNextPow2 = (int)(Math.Pow(2, fftLengthLog2));

            m_FftConductor.RawDataInterval = 1 / m_SampleRate;
            m_FftConductor.WindowLengthInPoints = fftWindowLength;

            m_FftConductor.FftLengthInPoints = fftLengthNextPow2;
            double freqDelta = m_SampleRate / (fftLengthNextPow2 - 1.0);
            #endregion

            #region Allocation
            if (m_IQSegmentVas.MaxLength < 2 * fftWindowLength)
            {
                GetArrayManager<float>().ClearSegment(m_IQSegmentVas);
                GetArrayManager<float>().AllocSegment(m_IQSegmentVas, 2 * fftWindowLength);
            }
            m_IQSegmentVas.Resize(2 * fftWindowLength);

            if (m_SpecMagSquaredVas.MaxLength < fftLengthNextPow2)
            {
                GetArrayManager<float>().ClearSegment(m_SpecMagSquaredVas);
                GetArrayManager<float>().AllocSegment(m_SpecMagSquaredVas, fftLengthNextPow2);
            }
            m_SpecMagSquaredVas.Resize(fftLengthNextPow2);
            m_SpecMagSquaredVas.Clear();

            if (m_SpecMagStdevVas.MaxLength < fftLengthNextPow2)
            {
                GetArrayManager<float>().ClearSegment(m_SpecMagStdevVas);
                GetArrayManager<float>().AllocSegment(m_SpecMagStdevVas, fftLengthNextPow2);
            }
            m_SpecMagStdevVas.Resize(fftLengthNextPow2);
            m_SpecMagStdevVas.Clear();

            if (m_SpecMagPeakVas.MaxLength < fftLengthNextPow2)
            {
                GetArrayManager<float>().ClearSegment(m_SpecMagPeakVas);
                GetArrayManager<float>().AllocSegment(m_SpecMagPeakVas, fftLengthNextPow2);
            }
            m_SpecMagPeakVas.Resize(fftLengthNextPow2);
            m_SpecMagPeakVas.Clear();

            if (m_SpecMagPeakStatical.MaxLength < fftLengthNextPow2)
            {
                GetArrayManager<float>().ClearSegment(m_SpecMagPeakStatical);
                GetArrayManager<float>().AllocSegment(m_SpecMagPeakStatical, fftLengthNextPow2);
            }
            m_SpecMagPeakStatical.Resize(fftLengthNextPow2);
            m_SpecMagPeakStatical.Clear();
            #endregion

            // The peak starts far below any real dB level, so the first window always sets it.
            for (int k = 0; k < m_SpecMagPeakVas.Length; k++)
            {
                m_SpecMagPeakVas[k] = -999.9f;
            }

            #region 1st INTERPOLATION WINDOWS
            // The first INTERPOLAT_WINDOW_NUM windows after the guard-interval start only
            // contribute a per-bin peak in dB. They do not feed the statistics.
            for (int j = 0; j < INTERPOLAT_WINDOW_NUM; j++)
            {

                // The window start advances by fftWindowLength * (1 - overlap) samples per window,
                // for example 20 samples for a 100-point window at 0.8 overlap. It is doubled
                // because m_IQV holds interleaved I,Q pairs.
                int startIndex = (int)(2 * Math.Floor(m_GuardIntervalStart + j * fftWindowLength * timeThreeFourthsOverlap));
                for (int i = 0; i < 2 * fftWindowLength; i++)
                {
                    m_IQSegmentVas[i] = m_IQV[startIndex + i];
                }
                m_FftConductor.RawData = m_IQSegmentVas;
                m_FftIQSegmentVas = m_FftConductor.Go();

                ConvertToMagSquared(m_FftIQSegmentVas, m_SpecMagSquaredVas);
                for (int index = 0; index < m_SpecMagSquaredVas.Length; index++)
                {
                    m_SpecMagSquaredVas[index] = (float)(10 * Math.Log10((double)m_SpecMagSquaredVas[index]));
                }
                for (int index = 1; index < m_SpecMagSquaredVas.Length - 1; index++)
                {
                    if (m_SpecMagSquaredVas[index] > m_SpecMagPeakVas[index])
                    {
                        m_SpecMagPeakVas[index] = m_SpecMagSquaredVas[index];
                    }
                }
                // The first and last bins are taken from the latest window rather than from the
                // running maximum kept for the inner bins.
                m_SpecMagPeakVas[0] = m_SpecMagSquaredVas[0];
                int lastIndex = m_SpecMagSquaredVas.Length - 1;
                m_SpecMagPeakVas[lastIndex] = m_SpecMagSquaredVas[lastIndex];
            }
            #endregion

            #region 2nd INTERPLATION WINDOWS
            // The last INTERPOLAT_WINDOW_NUM windows are handled the same way as the first ones
            // and share the same peak array.
            for (int j = fftComputeTimes - INTERPOLAT_WINDOW_NUM; j < fftComputeTimes; j++)
            {

                int startIndex = (int)(2 * Math.Floor(m_GuardIntervalStart + j * fftWindowLength * timeThreeFourthsOverlap));
                for (int i = 0; i < 2 * fftWindowLength; i++)
                {
                    m_IQSegmentVas[i] = m_IQV[startIndex + i];
                }
                m_FftConductor.RawData = m_IQSegmentVas;
                m_FftIQSegmentVas = m_FftConductor.Go();
                ConvertToMagSquared(m_FftIQSegmentVas, m_SpecMagSquaredVas);

                for (int index = 0; index < m_SpecMagSquaredVas.Length; index++)
                {
                    m_SpecMagSquaredVas[index] = (float)(10 * Math.Log10((double)m_SpecMagSquaredVas[index]));
                }
                for (int index = 1; index < m_SpecMagSquaredVas.Length - 1; index++)
                {
                    if (m_SpecMagSquaredVas[index] > m_SpecMagPeakVas[index])
                    {
                        m_SpecMagPeakVas[index] = m_SpecMagSquaredVas[index];
                    }
                }
                m_SpecMagPeakVas[0] = m_SpecMagSquaredVas[0];
                int lastIndex = m_SpecMagSquaredVas.Length - 1;
                m_SpecMagPeakVas[lastIndex] = m_SpecMagSquaredVas[lastIndex];
            }
            #endregion
       
            #region RANDOM WINDOWS
            // The buffers are reused for the middle windows. Sums start at zero, and the linear
            // peak starts low so that the first value replaces it.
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

            for (int j = INTERPOLAT_WINDOW_NUM; j < fftComputeTimes - INTERPOLAT_WINDOW_NUM; j++)
            {

                int startIndex = (int)(2 * Math.Floor(m_GuardIntervalStart + j * fftWindowLength * timeThreeFourthsOverlap));
                for (int i = 0; i < 2 * fftWindowLength; i++)
                {
                    m_IQSegmentVas[i] = m_IQV[startIndex + i];
                }
                m_FftConductor.RawData = m_IQSegmentVas;
                m_FftIQSegmentVas = m_FftConductor.Go();
                ConvertToMagSquaredAndAdd(m_FftIQSegmentVas, m_SpecMagSquaredVas, m_SpecMagStdevVas, m_SpecMagPeakStatical);
            }
            // Only the windows between the two edge groups feed the average. For example, 49
            // windows with 8 at each edge leave 33.
            float avgCount = fftComputeTimes - (2 * INTERPOLAT_WINDOW_NUM);
            for (int i = 0; i < m_SpecMagSquaredVas.Length; i++)
            {
                m_SpecMagSquaredVas[i] /= avgCount;
            }
            for (int i = 0; i < m_SpecMagStdevVas.Length; i++)
            {
                // Sample standard deviation from running sums: sqrt((sum of x^2 - n * mean^2) / (n
                // - 1)). This needs avgCount above 1, so there must be more than 2 *
                // INTERPOLAT_WINDOW_NUM + 1 windows in total.
                m_SpecMagStdevVas[i] = (float)Math.Sqrt((double)((m_SpecMagStdevVas[i] - avgCount * m_SpecMagSquaredVas[i] * m_SpecMagSquaredVas[i]) / (avgCount - 1.0f)));
            }
            float magSquaredFactor = -999.9f;
            for (int index = 0; index < m_SpecMagSquaredVas.Length; index++)
            {
                if (m_SpecMagSquaredVas[index] > magSquaredFactor)
                {
                    magSquaredFactor = m_SpecMagSquaredVas[index];
                }
            }
            magSquaredFactor /= 4.0f;
            // Average linear power per bin across the middle windows, taken as mean plus a
            // multiple of the standard deviation. Bins above a quarter of the strongest average
            // bin use m_referFactor; all other bins use m_noiseFactor. The sum is then converted
            // to dB.
            for (int index = 0; index < m_SpecMagSquaredVas.Length; index++)
            {
                if (m_SpecMagSquaredVas[index] > magSquaredFactor)
                {
                    m_SpecMagPeakStatical[index] = (float)(10 * Math.Log10((double)(m_SpecMagSquaredVas[index] + m_referFactor * m_SpecMagStdevVas[index])));
                }
                else
                {
                    m_SpecMagPeakStatical[index] = (float)(10 * Math.Log10((double)(m_SpecMagSquaredVas[index] + m_noiseFactor * m_SpecMagStdevVas[index])));
                }
                // The larger of the statistical level and the edge-window peak is kept, both in
                // dB. The next line converts it back to linear power for the span and bucket
                // steps.
                m_SpecMagSquaredVas[index] = Math.Max(m_SpecMagPeakStatical[index], m_SpecMagPeakVas[index]);
                m_SpecMagSquaredVas[index] = (float)Math.Pow(10, m_SpecMagSquaredVas[index] / 10.0f);
            }
            #endregion

            // The stop and start frequencies are placed symmetrically about the centre frequency.
            m_SpecTraceVas = GetValidSpan(m_SampleRate, ifbw, m_SpecMagSquaredVas);
            m_SpecTraceStartFreq = (m_CenterFrequency) - (freqDelta * ((m_SpecTraceVas.Length - 1) / 2.0));
            m_SpecTraceStopFreq = (m_CenterFrequency) + (freqDelta * ((m_SpecTraceVas.Length - 1) / 2.0));

            this.noiseBwRatio = m_FftConductor.ENBW / FLATTOP_ENBW;
            ConvertBinsTo100kHzBuckets(m_SpecTraceVas, m_SpecTraceStartFreq, m_SpecTraceStopFreq, binSize, noiseBwRatio);
        }

        /// <summary>
        /// Converts an input FFT array to power of magnitude squared assuming FFT design is packed.
        /// </summary>
        /// <param name="input">Input FFT array.</param>
        /// <param name="output">Output FFT array.</param>
        private void ConvertToMagSquared(ArraySegmentEx<float> input, ArraySegmentEx<float> output)
        {
            int length = input.Length / 2;
            for (int index = 0; index < length; index ++)
            {
                output[index] = input[2 * index] * input[2 * index] + input[2 *  index + 1] * input[2 * index + 1];
            }
        }

        /// <summary>
        /// Converts an input FFT array to magnitude squared in dB assuming FFT design is packed and accumulates
        /// the values and their squares.
        /// </summary>
        /// <param name="input">Input FFT array.</param>
        /// <param name="output1">Sum of the logged values.</param>
        /// <param name="output2">Sum of the squared logged values.</param>
        private void ConvertToLoggedAndAdd(ArraySegmentEx<float> input, ArraySegmentEx<float> output1, ArraySegmentEx<float> output2)
        {
            int length = input.Length / 2;

            for (int index = 0; index < length; index++)
            {
                output1[index] += (float)(10 * Math.Log10((double)(input[2 * index] * input[2 * index] + input[2 * index + 1] * input[2 * index + 1])));
                output2[index] += (float)(10 * Math.Log10((double)(input[2 * index] * input[2 * index] + input[2 * index + 1] * input[2 * index + 1])) * 10 * Math.Log10(((double)(input[2 * index] * input[2 * index] + input[2 * index + 1] * input[2 * index + 1]))));
            }
        }

        /// <summary>
        /// Converts an input FFT array to magnitude squared assuming FFT design is packed and accumulates the values,
        /// their squares and their peaks.
        /// </summary>
        /// <param name="input">Input FFT array.</param>
        /// <param name="output1">Sum of the magnitude squared values.</param>
        /// <param name="output2">Sum of the squared magnitude squared values.</param>
        /// <param name="output3">Peak of the magnitude squared values.</param>
        private void ConvertToMagSquaredAndAdd(ArraySegmentEx<float> input, ArraySegmentEx<float> output1, ArraySegmentEx<float> output2, ArraySegmentEx<float> output3)
        {
            int length = input.Length / 2;
            float tempMagSquared = -999;

            for (int index = 0; index < length; index++)
            {
                output1[index] += (float)(input[2 * index] * input[2 * index] + input[2 * index + 1] * input[2 * index + 1]);
                output2[index] += (float)((input[2 * index] * input[2 * index] + input[2 * index + 1] * input[2 * index + 1]) * (input[2 * index] * input[2 * index] + input[2 * index + 1] * input[2 * index + 1]));
                tempMagSquared = input[2 * index] * input[2 * index] + input[2 * index + 1] * input[2 * index + 1];
                if (tempMagSquared > output3[index])
                {
                    output3[index] = tempMagSquared;
                }
            }
        }

        /// <summary>
        /// Accumulates the squared deviation of the logged magnitude from the average and tracks its peak.
        /// </summary>
        /// <param name="input">Input FFT array.</param>
        /// <param name="average">Average logged magnitude.</param>
        /// <param name="output1">Sum of the squared deviations.</param>
        /// <param name="output2">Peak of the logged magnitude.</param>
        private void ConvertToMagStdevAndPeak(ArraySegmentEx<float> input, ArraySegmentEx<float> average, ArraySegmentEx<float> output1, ArraySegmentEx<float> output2)
        {
            float magnitudeDb;
            for (int index = 0; index < output1.Length; index++)
            {
                magnitudeDb = input[2 * index] * input[2 * index] + input[2 * index + 1] * input[2 * index + 1];
                magnitudeDb = (float)(10 * Math.Log10((double)magnitudeDb));
                output1[index] += (magnitudeDb - average[index]) * (magnitudeDb - average[index]);
                if (magnitudeDb > output2[index])
                {
                    output2[index] = magnitudeDb;
                }

            }
        }

        /// <summary>
        /// Get the valid IF span for spectrum measurement.
        /// </summary>
        /// <param name="sampleRate">Sample rate.</param>
        /// <param name="validSpan">IF valid bandwidth.</param>
        /// <param name="input">Input array each element is the square modulus.</param>
        /// <returns>Output array each element is the square modulus correspondingly after IQ filter.</returns>
        private ArraySegmentEx<float> GetValidSpan(double sampleRate, double validSpan, ArraySegmentEx<float> input)
        {
            // Trims the bins outside validSpan. The parity adjustment leaves an odd count, so the
            // centre bin stays central. For example, 512 bins at 10 MS/s with an 8 MHz span give
            // floor(511 * 0.2) = 102, adjusted to 101. That keeps 411 bins starting at offset 51.
            int guardPtsInput = (int)Math.Floor(((double)(input.Count - 1)) * (sampleRate - validSpan) / sampleRate);

            if (input.Count % 2 == 0)
            {
                if (guardPtsInput % 2 == 0)
                {
                    guardPtsInput -= 1;
                }
            }
            else
            {
                if (guardPtsInput % 2 != 0)
                {
                    guardPtsInput -= 1;
                }
            }

            if (guardPtsInput < 0)
            {
                guardPtsInput = 0;
            }

            if (m_ValidSpanAS.MaxLength < input.Count - guardPtsInput)
            {
                GetArrayManager<float>().ClearSegment(m_ValidSpanAS);
                GetArrayManager<float>().AllocSegment(m_ValidSpanAS, input.Count - guardPtsInput);
            }

            m_ValidSpanAS.Resize(input.Count - guardPtsInput);
            float[] tempArray = input.InnerArray();
            m_ValidSpanAS.CopyFrom(tempArray, input.InnerLowerBound + (guardPtsInput + 1) / 2, 0, input.Count - guardPtsInput);

            return m_ValidSpanAS;
        }

        /// <summary>
        /// Converts the input trace in FFT bins to 100kHz buckets.
        /// </summary>
        /// <param name="input">Input trace to be converted.</param>
        /// <param name="inputStartFreq">Start frequency of input trace.</param>
        /// <param name="inputStopFreq">End frequency of input trace.</param>
        /// <param name="rbw">Input trace's resolution bandwidth.</param>
        /// <param name="noiseBwRatio">Noise bandwidth ratio.</param>
        private void ConvertBinsTo100kHzBuckets(ArraySegmentEx<float> input, double inputStartFreq, double inputStopFreq, double rbw, double noiseBwRatio)
        {
            // Convert array segments to the inner array and inner lower bound so that
            // the code in this function can access the arrays using normal array indexing.

            float[] inArr = input.InnerArray();
            int inLB = input.InnerLowerBound;

            // This is the input bin spacing, derived from the trace span and point count.
            double inputBinBw = (inputStopFreq - inputStartFreq) / (input.Count - 1);

            // Bucket edges are rounded inward to the 100 kHz grid, so every bucket lies inside the
            // input trace.
            double traceStartFreq = Math.Ceiling(inputStartFreq / SPECTRUM_RBW) * SPECTRUM_RBW;
            double traceStopFreq = Math.Floor(inputStopFreq / SPECTRUM_RBW) * SPECTRUM_RBW;
            int numberOfPoints = (int)Math.Ceiling((traceStopFreq - traceStartFreq) / SPECTRUM_RBW);

            if (m_SpecTraceBucketsVas.MaxLength < numberOfPoints)
            {
                GetArrayManager<float>().ClearSegment(m_SpecTraceBucketsVas);
                GetArrayManager<float>().AllocSegment(m_SpecTraceBucketsVas, numberOfPoints);
            }

            m_SpecTraceBucketsVas.Resize(numberOfPoints);
            float[] outArr = m_SpecTraceBucketsVas.InnerArray();
            int outLB = m_SpecTraceBucketsVas.InnerLowerBound;

            double currentFreq = traceStartFreq;
            for (int i = 0; i < numberOfPoints; ++i)
            {
                double lowerFrac = (currentFreq - inputStartFreq) / inputBinBw;
                double upperFrac = (currentFreq + SPECTRUM_RBW - inputStartFreq) / inputBinBw;

                // Bins whose centres lie fully inside the bucket are summed whole. The two
                // boundary bins are weighted by the fraction of them that falls inside.
                int beginIdx = (int)Math.Ceiling(lowerFrac + (1 / 2.0));
                int endIdx = (int)Math.Floor(upperFrac - (1 / 2.0));
                double frac1 = beginIdx - (1 / 2.0) - lowerFrac;
                double frac2 = upperFrac - (endIdx + (1 / 2.0));

                // Sum the input bins for each bucket.
                double sum = 0.0;
                for (int sumIdx = beginIdx; sumIdx <= endIdx; ++sumIdx)
                {
                    sum += inArr[sumIdx + inLB];
                }
                sum += frac1 * inArr[beginIdx + inLB - 1];
                sum += frac2 * inArr[endIdx + inLB + 1];

                // Normalize the sum by adjusting for the difference in bin width
                sum = (sum * inputBinBw) / (rbw * noiseBwRatio);

                outArr[i + outLB] = (float)sum;
                currentFreq += SPECTRUM_RBW;
            }

            // The reported frequencies are bucket centres, half a bucket (50 kHz) in from the
            // edges.
            m_SpecTraceBucketsStartFreq = traceStartFreq + 50000.0;
            m_SpecTraceBucketsStopFreq = traceStopFreq - 50000.0;
        }

        private void ResetResults()
        {
            m_SpecTraceBucketsStartFreq = -999.0;
            m_SpecTraceBucketsStopFreq = -999.0;

            // Previous results are cleared at the start of each run, and the status returns to
            // NoError.
            m_MagSquaredV.Resize(0);
            m_DiffPhaseV.Resize(0);

            m_ErrorStatus = IbspEnums.ErrorStatus.NoError;
        }
        #endregion Private Worker Methods
    }
}
