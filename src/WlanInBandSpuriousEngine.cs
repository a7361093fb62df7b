/*
 * Measures the in-band spurious spectrum of a single burst held in interleaved I/Q samples, and
 * sums the result into 100 kHz buckets. Callers set the write-only inputs and call Execute;
 * ExecuteInBandSpurious then builds per-sample power, finds the burst edges, locates the sync by
 * correlating differential phase with a ±1 pattern, and steps back by the time guard delay to a
 * start index. GenerateSpectrum runs flat-top FFTs over overlapping slots from that start to the
 * falling edge. It merges a peak-hold of the edge slots with a mean-plus-scaled-deviation of the
 * middle slots, then trims the result to the valid span and buckets it. A failed check sets
 * ErrorStatus and returns early.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;


using Agilent.Common.MemoryManager;
using Agilent.SA.BackusDsp;
using Agilent.SA.MAC.FFT;
using Agilent.Physics.Signal;
using Agilent.SA.Utils;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// WLAN In-Band Spurious Engine
	/// </summary>
	public class WlanInBandSpuriousEngine : MacMeasBase
	{
		/// <summary>
		/// Sample index of the first rising edge found by FindBurstEdges; -1 when none is found.
		/// </summary>
		private int m_BurstRisingEdge1;
		/// <summary>
		/// Sample index of the falling edge, taken at the middle of the averaging window where the
		/// average drops; -1 when none is found.
		/// </summary>
		private int m_BurstFallingEdge;
		/// <summary>
		/// End of the FFT region, copied from the falling edge; GenerateSpectrum may move it later
		/// by half an FFT window.
		/// </summary>
		private int m_BurstFallingEdgeEnd;
		private const double BURST_FALLING_EDGE_THRESH_DB	= -30;	// [dBc]
		/// <summary>
		/// Ten ±1 taps; FindEDRSync multiplies them with differential-phase values spaced one
		/// symbol pitch apart.
		/// </summary>
		private double[] m_EDRSyncTargetV;				// Stored in reverse order (EDR Sync time decending)
		private const double EDR_SYNC_SEARCH_TIME = 0.0001;	// [sec]
		/// <summary>
		/// Absolute sample index returned by FindEDRSync.
		/// </summary>
		private int m_EdrSync;						// [samples] (-1 means not found)
		/// <summary>
		/// Start of the FFT region: the sync index plus m_TimeGuardDelay symbols. With -5 symbols
		/// at 2 samples per symbol, this is 10 samples before the sync.
		/// </summary>
		private int m_GuardIntervalStart;			// [smaples] (-1 means not found)
		public const int MARKER_INVALID = -1;				// [smaples] (-1 means not found)
		
		/// <summary>
		/// Symbols skipped after the rising edge before the sync search starts; multiplied by
		/// m_oversampling to get samples.
		/// </summary>
		private const int BT_PREAMBLE_AND_HDR_LENGTH_SYMBOLS = 126;	//[symbols]
		/// <summary>
		/// Minimum burst length in symbols. It is recomputed in the constructor and in SetupTask
		/// because it includes m_GuardInterval; with the default of 5 it is 126 + 5 + 11 + 8 = 150
		/// symbols.
		/// </summary>
		int MIN_EDR_PACKET_LENGTH_SYMBOLS;
		private const double BT_SYMBOL_RATE = 1e6; // [smb/s]
		private MAC.FFT.FftConductor m_FftConductor;
		private ArraySegmentEx<float> m_FftIQSegmentVas;
		private ArraySegmentEx<float> m_SpecTraceVas;
		private double m_SpecTraceStartFreq;  // [Hz]
		private double m_SpecTraceStopFreq;   // [Hz]
		private double m_SpecTraceBucketsStartFreq;  // [Hz] Bucket start frequency
		private double m_SpecTraceBucketsStopFreq;   // [Hz] Bucket stop frequency
		/// <summary>
		/// Resolution bandwidth that sets the FFT window length, ceil(ENBW * SampleRate / RBW);
		/// also divides ValidSpan to size the bucket buffer.
		/// </summary>
		private const double SPECTRUM_RBW = 10000;  // [Hz]
		/// <summary>
		/// Offset in symbols that moves the FFT start earlier only while GenerateSpectrum runs.
		/// </summary>
		public const double FFT_START_END_OFFSET = 4.2; // [symbols]
		private ArraySegmentEx<float> m_MagSquaredV = new ArraySegmentEx<float>();  // power - output of IBSP
		private ArraySegmentEx<float> m_DiffPhaseV = new ArraySegmentEx<float>();
		/// <summary>
		/// The peak correlation must exceed this value before the coarse sync search may stop; it
		/// is compared directly with the raw correlation sum.
		/// </summary>
		private double EDR_SYNC_CORRELATION_THRESH = 21; // [dB]
		/// <summary>
		/// Capacity for m_MagSquaredV; m_DiffPhaseV gets one hundredth of it.
		/// </summary>
		private int m_maxIQPoints = IoUtils.MaxIQPoints;				// Max # IQ points
		private ArraySegmentEx<float> m_IQSegmentVas = new ArraySegmentEx<float>();	
		private ArraySegmentEx<float> m_IQV;							// Input
		private int m_ActualIQPts;							// Input
		private double m_SampleRate;							// Input
		private double m_ValidSpan;							// Input
		private double m_CenterFrequency;						// Input
		private ArraySegmentEx<float> m_SpecMagSquaredVas = new ArraySegmentEx<float>();	// Spectrum MagSquared - temporary
		private ArraySegmentEx<float> m_SpecMagPeakVas = new ArraySegmentEx<float>();	// Spectrum Peak - temporary
		private ArraySegmentEx<float> m_SpecMagStdevVas = new ArraySegmentEx<float>();	// Spectrum Stdev - temporary
		private ArraySegmentEx<float> m_SpecMagPeakStatical = new ArraySegmentEx<float>();	// Spectrum Peak - temporary
		/// <summary>
		/// Overwritten in the constructor and in SetupTask with the flat-top entry of the window
		/// bandwidth table; it multiplies SampleRate/RBW to give the FFT window length.
		/// </summary>
		private double FLATTOP_ENBW = 3.8193596326113513; // [bins]
		private ArraySegmentEx<float> m_SpecTraceBucketsVas = new ArraySegmentEx<float>();
		/// <summary>
		/// Ratio of the conductor's ENBW to FLATTOP_ENBW; bucket sums are divided by interval times
		/// this ratio.
		/// </summary>
		private double noiseBwRatio = 8.06;
		private WlanIbspEnums.ErrorStatus m_ErrorStatus;
		private ArraySegmentEx<float> m_ValidSpanAS = new ArraySegmentEx<float>();
		/// <summary>
		/// Multiplier on the per-bin standard deviation for bins at or below the power clamp; reset
		/// by burst length in each run.
		/// </summary>
		private float m_noiseFactor = 2.21f;
		/// <summary>
		/// Multiplier on the per-bin standard deviation for bins above the power clamp; reset by
		/// burst length in each run.
		/// </summary>
		private float m_referFactor = 1.4f;
		/// <summary>
		/// Number of slots at each end of the burst handled by peak hold instead of statistics;
		/// with 8, at least 18 slots are needed.
		/// </summary>
		private int INTERPOLAT_WINDOW_NUM = 8;
		/// <summary>
		/// Guard interval in symbols; it reaches MIN_EDR_PACKET_LENGTH_SYMBOLS only when the
		/// constructor or SetupTask runs.
		/// </summary>
		private int m_GuardInterval = 5;
		/// <summary>
		/// Offset in symbols from the sync to the FFT start; a negative value moves the start
		/// earlier.
		/// </summary>
		private double m_TimeGuardDelay = -5;		// [smb]
		/// <summary>
		/// Fraction of the FFT window shared by adjacent slots; slots advance by (1 - factor)
		/// windows, which is 0.2 window at 0.8.
		/// </summary>
		private double m_FftOverlapFactor = 0.8;
		
		/// <summary>
		/// Samples per symbol, SampleRate divided by the 1 MHz symbol rate; recomputed at the start
		/// of each run.
		/// </summary>
		private double m_oversampling = 1;

		/// <summary>
		/// Construct an in-band spurious engine
		/// </summary>
		public WlanInBandSpuriousEngine()
		{

		    // The conductor reports to this object's array manager observer. The flat-top window
		    // is selected before its ENBW is read for noiseBwRatio.
		    m_FftConductor = new FftConductor();
		    m_FftConductor.AddParentArrayManagerObserver(this.ArrayManagerObserver);
            m_FftConductor.WindowShape = Agilent.SA.BackusDsp.WindowType.FlatTop;
		    FLATTOP_ENBW = Agilent.SA.Dsp.FourierTransform.WindowBw3dB[(int)Agilent.SA.BackusDsp.WindowType.FlatTop];
		    noiseBwRatio = m_FftConductor.ENBW / FLATTOP_ENBW; 
			m_EDRSyncTargetV = new double[]{1,-1,1,-1,1,-1,-1,1,1,1};
			// The two buffers resized here come from field initializers, so ResetResults can run
			// before any allocation event.
			ResetResults();
		    m_ErrorStatus = WlanIbspEnums.ErrorStatus.NoError;
			MIN_EDR_PACKET_LENGTH_SYMBOLS = 
				BT_PREAMBLE_AND_HDR_LENGTH_SYMBOLS	// preamble and header
				+ m_GuardInterval					// Guard interval
				+ 11								// EDR Sync word
				+ 8;								// 1us (Trailer);
		}

		
		protected override void ConstructVariables()
		{
		}

		/// <summary>
		/// Runs when the array manager raises its allocation event. Both buffers get capacity but
		/// start at length zero, so a run grows them as needed.
		/// </summary>
		protected override void OnAllocateArraySegments(object sender, EventArgs args)
		{
			base.OnAllocateArraySegments(sender, args);
			AllocSegment(m_MagSquaredV, m_maxIQPoints).Resize(0);
			AllocSegment(m_DiffPhaseV, m_maxIQPoints / 100).Resize(0);
		}
		#region Inputs/outputs
		//////////////////////////////////////////////////////
		// START Inputs/outputs public accessor properties //
		//////////////////////////////////////////////////////
		
		public ArraySegmentEx<float> MagSquaredV
		{
			// Linear power I²+Q² per complex sample, filled by FindBurstEdges; its length matches
			// ActualIQPts after a run.
			get { return m_MagSquaredV; }
			set { m_MagSquaredV = value; }
		}

		public ArraySegmentEx<float> DiffPhaseV
		{
			// Differential-phase buffer that FindEDRSync overwrites twice: once at symbol pitch,
			// then at pitch 1.
			get { return m_DiffPhaseV; }
			set { m_DiffPhaseV = value; }
		}

		public double SpecTraceBucketsStartFreq
		{
			// Stays -999 until bucketing finishes; afterwards it is the center of the first 100
			// kHz bucket.
			get { return m_SpecTraceBucketsStartFreq; }
		}

		public double SpecTraceBucketsStopFreq
		{
			get { return m_SpecTraceBucketsStopFreq; }
		}

		public ArraySegmentEx<float> IQDataV
		{
			// Interleaved I,Q floats; holding fewer than 2 * ActualIQPts values makes the run
			// report InvalidParameters.
			set { m_IQV = value; }
		}

		public int ActualIQPts
		{
			set {m_ActualIQPts = value; }
		}
		public double SampleRate
		{
			// Sample rate in Hz; at 2 MHz, m_oversampling becomes 2 and the symbol pitch becomes
			// 2.
			set {m_SampleRate = value;}
		}
		public double ValidSpan
		{
			// Width in Hz that GetValidSpan keeps around the center; ValidSpan / 10 kHz also sets
			// the bucket buffer capacity.
			set { m_ValidSpan = value; }
		}
		public double CenterFrequency
		{
			set { m_CenterFrequency = value; }
		}
		public int GuardInterval
		{
			// Takes effect in the minimum packet length only at the next SetupTask.
			set { m_GuardInterval = value; }
		}
		public double TimeGuardDelay
		{
			set { m_TimeGuardDelay = value; }
		}
		public double FftOverlapFactor
		{
			// Values below 1 keep a positive step of (1 - factor) windows between slots.
			set { m_FftOverlapFactor = value; }
		}
		public ArraySegmentEx<float> SpecTraceBucketsVas
		{
			// Linear bucket powers written by ConvertBinsTo100kHzBuckets; left untouched when a
			// run stops early.
			get {return m_SpecTraceBucketsVas;}
		}

		public int GuardIntervalStart
		{
			// FFT start index in complex samples after the offset is undone; -1 when the guard
			// delay would move it below zero.
			get { return m_GuardIntervalStart; }
		}

		public int BurstRisingEdge1
		{
			get { return m_BurstRisingEdge1; }
		}

		public int BurstFallingEdge
		{
			get { return m_BurstFallingEdge; }
		}


		public WlanIbspEnums.ErrorStatus ErrorStatus
		{
			// NoError after a full run; otherwise the status set by the first failed check.
			get { return this.m_ErrorStatus; }
		}
		////////////////////////////////////////////////////
		// END Inputs/outputs public accessor properties // 
		////////////////////////////////////////////////////
		#endregion Inputs/outputs


		//
		// Execute
		//
		public void Execute(bool sync)
		{
			// When true, the task runs on the caller's thread and its completion event fires
			// before this call returns; otherwise the base Execute is used.
			if (sync == true)
			{
				ExecuteTask();
			}
			else
			{
				base.Execute();
			}
		}

 		protected override void SetupTask()
		{
            // Re-derives the bandwidths and the minimum packet length, so a GuardInterval set
            // after construction takes effect.
            m_FftConductor.WindowShape = Agilent.SA.BackusDsp.WindowType.FlatTop;
		    FLATTOP_ENBW = Agilent.SA.Dsp.FourierTransform.WindowBw3dB[(int)Agilent.SA.BackusDsp.WindowType.FlatTop];
		    noiseBwRatio = m_FftConductor.ENBW / FLATTOP_ENBW; 
			MIN_EDR_PACKET_LENGTH_SYMBOLS = 
				BT_PREAMBLE_AND_HDR_LENGTH_SYMBOLS	// preamble and header
				+ m_GuardInterval					// Guard interval
				+ 11								// EDR Sync word
				+ 8;								// 1us (Trailer);		
		}



		protected override void ExecuteTask()
		{
			// ExecuteInBandSpurious reports failures through m_ErrorStatus and returns normally,
			// so the completion event is raised on failures too.
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "> ExecuteTask", "WlanInBandSpuriousEngine");
				ExecuteInBandSpurious();

				// fire ExecutionCompleted event to indicate our thread is done
				SafeInvokeCompletedEvent(this, System.EventArgs.Empty);

			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "< ExecuteTask exiting", "WlanInBandSpuriousEngine");
		}

		private void ExecuteInBandSpurious()
		{
			m_oversampling = m_SampleRate / BT_SYMBOL_RATE;
			// IBSP Array Protection
			ResetResults();
			// Each complex sample takes two floats; for example, 20000 floats allow ActualIQPts up
			// to 10000.
			if (m_IQV.Length/2 < m_ActualIQPts)
			{
				m_ErrorStatus = WlanIbspEnums.ErrorStatus.InvalidParameters;
				return;
			}


			// Find Laser Power Rising Edge
			bool edgesFound =
				this.FindBurstEdges(ref m_BurstRisingEdge1, ref m_BurstFallingEdge);
			// When the search fails on the paths that reset the edges, the falling edge is -1 and
			// the first branch reports it. The second branch covers a rising edge that is missing
			// or equal to the falling edge.
			if (!edgesFound)
			{	
				if (this.m_BurstFallingEdge == -1)
				{
					this.m_ErrorStatus = WlanIbspEnums.ErrorStatus.PowerBurstFallingEdgeEndNotCaptured;
					return;	
				}
				else if (this.m_BurstRisingEdge1 == this.m_BurstFallingEdge || this.m_BurstRisingEdge1 == -1)
				{
					this.m_ErrorStatus = WlanIbspEnums.ErrorStatus.PowerBurstNotFound;
					return;
				}
			}
			// A rising edge of -1 is treated as sample 0 when measuring the burst and placing the
			// search.
			int seek1stEdgeStartIdx = this.m_BurstRisingEdge1 != -1 ? this.m_BurstRisingEdge1 : 0;  
			int burstDuration = this.m_BurstFallingEdge - seek1stEdgeStartIdx;
			// At 2 samples per symbol, 150 symbols require more than 300 samples between the
			// edges.
			if (burstDuration <= MIN_EDR_PACKET_LENGTH_SYMBOLS * this.m_oversampling)
			{
				m_ErrorStatus = WlanIbspEnums.ErrorStatus.InvalidPacketType;
				return;
			}			

			// Locate EDR Sync
			// Search for up to 0.1 ms after preamble and header
			int edrSyncSearchIdx = 
				seek1stEdgeStartIdx +
				(int)(BT_PREAMBLE_AND_HDR_LENGTH_SYMBOLS * this.m_oversampling);	
			// The search covers 0.1 ms, which is 200 samples at 2 MHz, clipped to the samples left
			// before the falling edge.
			int edrSyncSearchLength = (int)(m_SampleRate * EDR_SYNC_SEARCH_TIME);
			int searchableLength = m_BurstFallingEdge - edrSyncSearchIdx;
			edrSyncSearchLength = 
				(searchableLength>edrSyncSearchLength)? edrSyncSearchLength : searchableLength;
			// Rounding the oversampling gives an integer tap spacing of one symbol for the
			// correlation.
			int pitch = (int)Math.Round(m_oversampling);
			m_EdrSync = 
				this.FindEDRSync(
					m_IQV,
					edrSyncSearchIdx,
					edrSyncSearchLength,
					pitch);
			if (m_EdrSync == -1)
			{
				m_ErrorStatus = WlanIbspEnums.ErrorStatus.EDRSyncNotFound;
				return;
			}
			// Start guard interval
			m_GuardIntervalStart = 
				this.FindGuardIntervalStart(m_EdrSync, m_oversampling);
			
			// End guard interval
			this.m_BurstFallingEdgeEnd =
				m_BurstFallingEdge;
			// The falling edge is copied into the FFT end index and checked again for -1.
			if (m_BurstFallingEdgeEnd == -1)
			{
				m_ErrorStatus = WlanIbspEnums.ErrorStatus.PowerBurstFallingEdgeEndNotCaptured;
				return;
			}

			// Check sufficient time for FFT Setup
			double fftSpan = (int)Math.Ceiling(FLATTOP_ENBW * m_SampleRate / SPECTRUM_RBW);
			if ( m_BurstFallingEdgeEnd - m_GuardIntervalStart + 1 < fftSpan)
			{
				m_ErrorStatus =  WlanIbspEnums.ErrorStatus.AcqTimeTooShort;
				return;
			}
		
            // Burst length in seconds selects the deviation multipliers. For example, 1.5 ms gives
            // 4.4 above the clamp and 5.3 below it. A negative length returns with status still
            // NoError.
            double burstLength = (m_BurstFallingEdgeEnd - m_BurstRisingEdge1)/m_SampleRate;
		    if (burstLength < 0)
			    return;
		    if (burstLength < 1e-3)
		    {
			    m_referFactor = 3.2f;
			    m_noiseFactor = 3f;
		    }
		    else if (burstLength < 2e-3)
		    {
			    m_referFactor = 4.4f;
			    m_noiseFactor = 5.3f;
		    } 
		    else
		    {
			    m_referFactor = 4.5f;
			    m_noiseFactor = 5.9f;
		    }

			// GenerateSpectrum
			m_GuardIntervalStart -= (int)(FFT_START_END_OFFSET * m_oversampling);
			this.GenerateSpectrum(SPECTRUM_RBW, FLATTOP_ENBW, m_ValidSpan);
            m_GuardIntervalStart += (int)(FFT_START_END_OFFSET * m_oversampling);
		}
		/// <summary>
		/// Fills m_MagSquaredV, then finds the first upward crossing and the following downward
		/// crossing of a 5 µs moving average against 1% of peak power; returns true only when both
		/// are found.
		/// </summary>
		private bool FindBurstEdges(ref int risingEdge, ref int fallingEdge)
		{
			if (this.m_MagSquaredV == null)
			{
				return false;
			}
			if (this.m_MagSquaredV.Length != m_ActualIQPts)
			{
				this.m_MagSquaredV.Resize(m_ActualIQPts);
			}
			// Power is never negative, so the first sample replaces this starting maximum.
			double maxMagSquared = -999;
			double magSquared = 0;
			int IdxTemp = 0;
			for (int k = 0; k < m_ActualIQPts; k++)
			{
				magSquared = m_IQV[IdxTemp]*m_IQV[IdxTemp] + (m_IQV[IdxTemp+1])*(m_IQV[IdxTemp+1]);
				if (magSquared > maxMagSquared)
				{
					maxMagSquared = magSquared;
				}
				this.m_MagSquaredV[k] = (float)(magSquared);
				IdxTemp += 2;
			}
			// Initializations
			bool edgesFound = false;
			bool foundRisingEdge = false;
			bool foundFallingEdge = false;
			risingEdge = -1;
			fallingEdge = -1;
			// The averaging window is 5 symbols' worth of samples, 10 at 2x oversampling; it is
			// truncated to an int.
			int avgWindowSize_us = 5; //5us
			int avg_win_samples = (int)(avgWindowSize_us*this.m_oversampling);
			// If the buffer is shorter than one window, both edges stay -1.
			if (this.m_MagSquaredV == null || this.m_MagSquaredV.Length < avg_win_samples)
			{
				return edgesFound;
			}
			
			// 1% of peak power, 20 dB below the peak.
			double edgeThreshold_MagSqrd = maxMagSquared * 0.01;
			// Find leftmost rising edge
			double tempSum = 0;
			double tempAvg = 0;
			double tempAvgOld = 0;
			tempAvgOld = this.m_MagSquaredV[0];
			// While the window fills, the average is taken over the k+1 samples so far. Because
			// tempAvgOld starts at sample 0, a signal already above threshold at sample 0 gives no
			// crossing.
			for (int k = 0; k < avg_win_samples; k++)
			{
				tempSum += this.m_MagSquaredV[k];
				tempAvg = tempSum / (k+1);
				if (tempAvg > edgeThreshold_MagSqrd && tempAvgOld < edgeThreshold_MagSqrd)
				{
					risingEdge = k;
					foundRisingEdge = true;
				}
				tempAvgOld = tempAvg;
				if (foundRisingEdge)
				{
					break;
				}
			}
			// Full sliding window: add the newest sample and drop the one a window back. A
			// crossing reports the rising edge at the window's first sample.
			for (int k = avg_win_samples; k < this.m_MagSquaredV.Length; k++)
			{
				tempSum += this.m_MagSquaredV[k];
				tempSum -= this.m_MagSquaredV[k-avg_win_samples];
				tempAvg = tempSum / avg_win_samples;
				if (tempAvg >= edgeThreshold_MagSqrd && tempAvgOld < edgeThreshold_MagSqrd)
				{
					risingEdge = k - avg_win_samples;
					foundRisingEdge = true;
				}
				tempAvgOld = tempAvg;
				if (foundRisingEdge)
				{
					break;
				}
			}
			// Find rightmost falling edge
			edgeThreshold_MagSqrd = maxMagSquared * 0.01;
			int avgWindowIdx = (int)(avgWindowSize_us*this.m_oversampling);
			// The falling search restarts its sum at the rising edge, so it needs one full window
			// after it; otherwise it returns false with the falling edge at -1.
			if (foundRisingEdge)
			{
				// Sum initial window
				if (risingEdge + avgWindowIdx >= this.m_MagSquaredV.Length)
				{
					return edgesFound;
				}
				tempSum = 0;
				for (int k = risingEdge; k < risingEdge + avgWindowIdx; k++)
				{
					tempSum += this.m_MagSquaredV[k];
				}
				tempAvgOld = tempSum / avgWindowIdx;
				int searchStartIdx =  risingEdge + avgWindowIdx;
				// Find falling edge			
				for (int k = searchStartIdx; k < this.m_MagSquaredV.Length; k++)
				{
					tempSum += this.m_MagSquaredV[k];
					tempSum -= this.m_MagSquaredV[k-avgWindowIdx];
					tempAvg = tempSum / (avgWindowIdx);
					if (tempAvg <= edgeThreshold_MagSqrd && tempAvgOld > edgeThreshold_MagSqrd)
					{
						// The edge is placed mid-window. With a window of 10 and a crossing at k =
						// 500, the falling edge is 495.
						fallingEdge = k - avgWindowIdx/2;
						foundFallingEdge = true;
					}
					tempAvgOld = tempAvg;
					if (foundFallingEdge)
					{
						break;
					}
				}
			}
			// Success needs both crossings; a rising edge alone still returns false.
			if (foundRisingEdge & foundFallingEdge)
			{
				edgesFound = true;
			}
			return edgesFound;
		}
		/// <summary>
		/// FindEDRSync
		/// </summary>
		/// <param name="iqV">I&amp;Q</param>
		/// <param name="startIdx">index at which the search for the EDRsync starts.</param>
		/// <param name="searchLength">how long to search for the EDRsync</param>
		/// <param name="pitch">samples per symbol</param>
		/// <returns>the index positon at which the EDRsync occurs, -1 if EDRsync is not found.</returns>
		private int FindEDRSync(ArraySegmentEx<float> iqV, int startIdx, int searchLength, int pitch)
		{
			// Coarse pass at symbol pitch over searchLength offsets, then a pitch-1 refinement
			// over four offsets around the coarse peak; the result is absolute and one symbol
			// earlier than the refined peak.
			int phaseLength = searchLength;
			ArraySegmentEx<float> result = m_DiffPhaseV;
			if (!IBSDSPUtils.GenerateDiffPhase(iqV,	 // I&Q
				startIdx,						// Start Index
				searchLength,					// Num Sample Pairs
				pitch,							// Pitch
				result))						// Output
			{
				return -1;
			}

		    double maxCorrelation = -1e9;
			double correlation;
			int maxCorrIdx = MARKER_INVALID;
			bool edrFound = false;
			for (int k = 0; k < phaseLength; k++)
			{
				correlation = 0;
				for (int ii = 0; ii < m_EDRSyncTargetV.Length; ii++)
				{
					// If any tap falls past the generated differential phase, the whole search
					// gives up with -1 instead of shortening the correlation.
					if(k+ii*pitch < m_DiffPhaseV.Length)
					{
						correlation += m_DiffPhaseV[k+ii*pitch] * m_EDRSyncTargetV[ii];
					}
					else
					{
						return -1;
					}
				}
				if (correlation > maxCorrelation)
				{
					maxCorrelation = correlation;
					maxCorrIdx = k;
				}
				// Stops at the first drop after the running maximum exceeds the threshold, so this
				// takes the first peak above threshold, not the global maximum.
				if (maxCorrelation > EDR_SYNC_CORRELATION_THRESH && correlation < maxCorrelation)
				{
					edrFound = true;
					break; // found the maximum correlation
				}
			}
			if (!edrFound)
			{
				return -1;
			}
			// The coarse peak is moved half a symbol earlier; at pitch 2 that is one sample.
			int edrSyncResult = maxCorrIdx - (int)(pitch*0.5);
			// The refinement starts two samples before the coarse result and tests four offsets.
			// It regenerates (10 - 1) * pitch + 1 + 4 pairs at pitch 1, which is 23 at pitch 2, so
			// taps k + ii*pitch stay in range.
			int searchStart = -2;
			int moreSampleRequired = Math.Abs(2 * searchStart);
			// Check if we have enough data to continue to achieve 1/2 samples.
			
			if (!IBSDSPUtils.GenerateDiffPhase(iqV,	 // I&Q
				startIdx+edrSyncResult+searchStart,					// Start Index
				((m_EDRSyncTargetV.Length-1)*pitch + 1 + moreSampleRequired),					// Num Sample Pairs
				1,							// Pitch
				result))						// Output
			{
				return -1;
			}
			// Here the plain maximum over the four offsets is used, with no threshold.
			maxCorrelation = -1e9;
			maxCorrIdx = -1;
			for (int k = 0; k < moreSampleRequired; k++)
			{
				correlation = 0;
				for (int ii = 0; ii < m_EDRSyncTargetV.Length; ii++)
				{
					
					correlation += m_DiffPhaseV[k+ii*pitch] * m_EDRSyncTargetV[ii];
					
				}
				if (correlation > maxCorrelation)
				{
					maxCorrelation = correlation;
					maxCorrIdx = k;
				}
			}

			// Update one more time
			edrSyncResult = edrSyncResult + searchStart + maxCorrIdx;

			// Example at pitch 2: a coarse peak at 40 gives 39; a best fine offset of 3 gives 39 -
			// 2 + 3 = 40; subtracting one symbol gives 38, returned as startIdx + 38.
			int edrSyncResult_1Sample = edrSyncResult - pitch;
			
			return startIdx + edrSyncResult_1Sample;
		}

		private int FindGuardIntervalStart(int edrSync, double oversampling)
		{
			// The delay in symbols is scaled to samples and truncated; -5 at 2x adds -10. A
			// negative result is reported as -1.
			int endEDR = edrSync + (int) (this.m_TimeGuardDelay * oversampling); //-5us
			if (endEDR < 0) //out of bound
			{
				return -1;
			}
			return endEDR;
		}
		/// <summary>
		/// Sizes a flat-top FFT from the RBW, cuts the region into overlapping slots, and keeps dB
		/// peak-hold for the first and last INTERPOLAT_WINDOW_NUM slots. Middle slots give a linear
		/// mean and standard deviation per bin. The larger of the two estimates is trimmed to ifbw
		/// and bucketed.
		/// </summary>
		private void GenerateSpectrum(double rbw, double enbw, double ifbw)
		{
			// FFT Setup
			// fft iq data length needs extend to (int)(enbw*SampleRate/SPECTRUM_RBW)
			int fftIqDataLen = (int)Math.Ceiling(enbw*m_SampleRate/rbw); // fftIqDataLen isn't a multipule of GuardIntervalEnd - GuardIntervalStart + 1; So I2Q2 will leak from latest slot to current slot.
			// Step between slot starts as a fraction of the window length.
			double overlapLap = 1 - m_FftOverlapFactor;
			// Effective bin bandwidth passed to bucketing as rbw; 7638.7 Hz·bins / 764 is about
			// 9998 Hz.
			double interval = enbw * m_SampleRate / fftIqDataLen;
			// When the buffer has room (the end index is doubled to a float index), the end is
			// pushed half a window later.
			if ((m_BurstFallingEdgeEnd*2 + fftIqDataLen) < m_IQV.Length) {
				m_BurstFallingEdgeEnd += fftIqDataLen / 2;  //50% overlap.
			}
			int burstValidLength = m_BurstFallingEdgeEnd - m_GuardIntervalStart + 1 ;
			// Example: 3000 valid samples, 764-sample windows and step 0.2 give ceil(19.63) - 1 =
			// 19 slots; 19 - 16 = 3 passes the check.
			int slots = (int)Math.Ceiling(burstValidLength / (double)fftIqDataLen / overlapLap)-1;
			// At least two middle slots are required, so the (N - 1) divisor in the deviation is
			// never zero.
			if (slots - 2*INTERPOLAT_WINDOW_NUM < 2)
			{
				m_ErrorStatus = WlanIbspEnums.ErrorStatus.AcqTimeTooShort;
				return;
			}
			int fftWindowLength = fftIqDataLen;
			int fftLength;
			// The FFT length is the next power of two at or above the window length: 764 gives
			// 1024.
			int nextPow2 = (int) Math.Ceiling(Math.Log(fftWindowLength, 2));
			fftLength = (int) Math.Pow(2, nextPow2);
			m_FftConductor.RawDataInterval = 1 / m_SampleRate;
			m_FftConductor.WindowLengthInPoints = fftWindowLength;
			m_FftConductor.FftLengthInPoints = fftLength;
			// Bin spacing used for the trace edges; 2 MHz / 1023 is about 1955 Hz.
			double spectrumFrequencySpacing = m_SampleRate/(fftLength-1);
			// Each work buffer is reallocated only when its capacity is too small; otherwise it is
			// reused and cleared.
			if (m_IQSegmentVas.MaxLength < 2 * fftWindowLength) {
				GetArrayManager<float>().ClearSegment(m_IQSegmentVas);
				GetArrayManager<float>().AllocSegment(m_IQSegmentVas, 2 * fftWindowLength);
			}
			m_IQSegmentVas.Resize(2 * fftWindowLength);

			if (m_SpecMagSquaredVas.MaxLength < fftLength) {
				GetArrayManager<float>().ClearSegment(m_SpecMagSquaredVas);
				GetArrayManager<float>().AllocSegment(m_SpecMagSquaredVas, fftLength);
			}
			m_SpecMagSquaredVas.Resize(fftLength);
			m_SpecMagSquaredVas.Clear(); // clean out the array for next run.

			if (m_SpecMagStdevVas.MaxLength < fftLength) {
				GetArrayManager<float>().ClearSegment(m_SpecMagStdevVas);
				GetArrayManager<float>().AllocSegment(m_SpecMagStdevVas, fftLength);
			}
			m_SpecMagStdevVas.Resize(fftLength);
			m_SpecMagStdevVas.Clear(); // clean out the array for next run.

			if (m_SpecMagPeakVas.MaxLength < fftLength) {
				GetArrayManager<float>().ClearSegment(m_SpecMagPeakVas);
				GetArrayManager<float>().AllocSegment(m_SpecMagPeakVas, fftLength);
			}
			m_SpecMagPeakVas.Resize(fftLength);
			m_SpecMagPeakVas.Clear(); // clean out the array for next run.
			
			if (m_SpecMagPeakStatical.MaxLength < fftLength) {
				GetArrayManager<float>().ClearSegment(m_SpecMagPeakStatical);
				GetArrayManager<float>().AllocSegment(m_SpecMagPeakStatical, fftLength);
			}
			m_SpecMagPeakStatical.Resize(fftLength);
			m_SpecMagPeakStatical.Clear(); // clean out the array for next run.

			// Peak-hold values start far below any real dB value, so the first slot sets them.
			for (int ii = 0; ii < m_SpecMagPeakVas.Length; ii++)
			{
				m_SpecMagPeakVas[ii] = -999.9f;
			}
			for (int ii = 0; ii < m_SpecMagPeakVas.Length; ii++)
			{
				m_SpecMagPeakVas[ii] = -999.9f;
			}
			
			// For ramp-up and ramp-down, use peak-hold algorithm
			for (int jj = 0; jj < INTERPOLAT_WINDOW_NUM; jj++)
			{
				// Slot start in floats is twice the floored complex index. With start 1000, window
				// 764, step 0.2 and jj = 1, that is 2 * floor(1152.8) = 2304. Each slot copies 2 *
				// window floats.
				int LocalGuardIntervalStart = (int)(2*Math.Floor(m_GuardIntervalStart + jj*fftWindowLength*overlapLap));
				for (int jjj = 0; jjj < 2 * fftWindowLength; jjj++)
				{
					m_IQSegmentVas[jjj] = m_IQV[LocalGuardIntervalStart+jjj];
				}
				m_FftConductor.RawData = m_IQSegmentVas;
				m_FftIQSegmentVas = m_FftConductor.Go();
				ConvertToMagSquared(m_FftIQSegmentVas, m_SpecMagSquaredVas);
				// Bins go to dB before peak hold. The first and last bins take each slot's value
				// instead of the maximum, so the last slot processed sets them.
				for (int ii = 0; ii < m_SpecMagSquaredVas.Length; ii++)
					m_SpecMagSquaredVas[ii] = (float)(10 * Math.Log10((double)m_SpecMagSquaredVas[ii]));
				for (int ii = 1; ii < m_SpecMagSquaredVas.Length - 1; ii++)
				{
					if (m_SpecMagSquaredVas[ii] > m_SpecMagPeakVas[ii])
					{
						m_SpecMagPeakVas[ii] = m_SpecMagSquaredVas[ii];
					}
				}
				m_SpecMagPeakVas[0] = m_SpecMagSquaredVas[0];
				int last = m_SpecMagSquaredVas.Length -1;
				m_SpecMagPeakVas[last] = m_SpecMagSquaredVas[last];

			}
			// The last INTERPOLAT_WINDOW_NUM slots get the same peak hold as the first ones,
			// continuing the same buffer.
			for (int jj = slots - INTERPOLAT_WINDOW_NUM; jj < slots; jj++)
			{
				int LocalGuardIntervalStart = (int)(2*Math.Floor(m_GuardIntervalStart + jj*fftWindowLength*overlapLap));	// [samples]
				for (int jjj = 0; jjj < 2 * fftWindowLength; jjj++)
				{
					m_IQSegmentVas[jjj] = m_IQV[LocalGuardIntervalStart+jjj];
				}

				m_FftConductor.RawData = m_IQSegmentVas;
				m_FftIQSegmentVas = m_FftConductor.Go();
				ConvertToMagSquared(m_FftIQSegmentVas, m_SpecMagSquaredVas);
				for (int ii = 0; ii < m_SpecMagSquaredVas.Length; ii++)
					m_SpecMagSquaredVas[ii] = (float)(10 * Math.Log10((double)m_SpecMagSquaredVas[ii]));
				for (int ii = 1; ii < m_SpecMagSquaredVas.Length - 1; ii++)
				{
					if (m_SpecMagSquaredVas[ii] > m_SpecMagPeakVas[ii])
					{
						m_SpecMagPeakVas[ii] = m_SpecMagSquaredVas[ii];
					}
				}
				m_SpecMagPeakVas[0] = m_SpecMagSquaredVas[0];
				int last = m_SpecMagSquaredVas.Length -1;
				m_SpecMagPeakVas[last] = m_SpecMagSquaredVas[last];
				
			}
			// Allocate Output spectrum
			for (int jj=0; jj < m_SpecMagSquaredVas.Length; jj++)
			{
				m_SpecMagSquaredVas[jj] = 0;
			}
			for (int jj=0; jj < m_SpecMagStdevVas.Length; jj++)
			{
				m_SpecMagStdevVas[jj] = 0;
			}
			// The linear buffers are zeroed to act as accumulators: a sum in m_SpecMagSquaredVas
			// and a sum of squares in m_SpecMagStdevVas. The peak buffer starts at -999 as a
			// linear running maximum.
			for (int jj=0; jj < m_SpecMagPeakStatical.Length; jj++)
			{
				m_SpecMagPeakStatical[jj] = -999;
			}

			// Only the middle slots, slots - 2 * INTERPOLAT_WINDOW_NUM of them, feed the mean and
			// the deviation.
			for (int jj = INTERPOLAT_WINDOW_NUM; jj < slots - INTERPOLAT_WINDOW_NUM; jj++)
			{
				int LocalGuardIntervalStart = (int)(2*Math.Floor(m_GuardIntervalStart + jj*fftWindowLength*overlapLap));	// [samples]
				for (int jjj = 0; jjj < 2 * fftWindowLength; jjj++)
					{
						m_IQSegmentVas[jjj] = m_IQV[LocalGuardIntervalStart+jjj];
					}

					m_FftConductor.RawData = m_IQSegmentVas;
					m_FftIQSegmentVas = m_FftConductor.Go();
					
					ConvertToMagSquaredAndAdd(m_FftIQSegmentVas, m_SpecMagSquaredVas, m_SpecMagStdevVas, m_SpecMagPeakStatical);
					
			}
			// Per-bin mean = sum / N, and sample deviation = sqrt((sum of squares - N * mean²) /
			// (N - 1)).
			float slotN = (slots-2*INTERPOLAT_WINDOW_NUM);
			for (int jj = 0; jj < m_SpecMagSquaredVas.Length; jj++)
				m_SpecMagSquaredVas[jj] = (m_SpecMagSquaredVas[jj]) / slotN;
			for (int jj = 0; jj < m_SpecMagStdevVas.Length; jj++)
			{
				m_SpecMagStdevVas[jj] = (float)Math.Sqrt((m_SpecMagStdevVas[jj] - slotN * m_SpecMagSquaredVas[jj] * m_SpecMagSquaredVas[jj])/(slotN-1));
			}
			// Peak hold over 
			float power_max = -999.9f;
			// Finds the largest mean power; a quarter of it (about -6 dB) splits bins into ones
			// using m_referFactor and ones using m_noiseFactor.
			for (int jj = 0; jj < m_SpecMagSquaredVas.Length; jj++)
			{
				if (m_SpecMagSquaredVas[jj] > power_max)
				{
					power_max = m_SpecMagSquaredVas[jj];
				}
			}
			power_max = power_max / 4; // -6db clamp
			for (int jj = 0; jj < m_SpecMagSquaredVas.Length; jj++)
			{
				if (m_SpecMagSquaredVas[jj] > power_max)
				{
					m_SpecMagPeakStatical[jj] = (float)(10*Math.Log10((double)(m_SpecMagSquaredVas[jj] + m_referFactor * m_SpecMagStdevVas[jj])));
				}
				else 
				{
					m_SpecMagPeakStatical[jj] = (float)(10*Math.Log10((double)(m_SpecMagSquaredVas[jj] + m_noiseFactor * m_SpecMagStdevVas[jj])));
				}
				// Each bin keeps the larger of the statistical dB estimate and the edge-slot peak
				// hold, then returns to linear power; the statistical buffer now holds dB, not the
				// running maximum.
				m_SpecMagSquaredVas[jj] = Math.Max(m_SpecMagPeakStatical[jj] , m_SpecMagPeakVas[jj]);
				m_SpecMagSquaredVas[jj] = (float)Math.Pow(10, (float)(m_SpecMagSquaredVas[jj] /10));
			}
			// Trims to the valid span; the trace edges are placed symmetrically about the center
			// frequency, using the bin spacing.
			m_SpecTraceVas = GetValidSpan(m_SampleRate, ifbw, m_SpecMagSquaredVas);
			m_SpecTraceStartFreq = 
				m_CenterFrequency - spectrumFrequencySpacing*((m_SpecTraceVas.Length-1)/2.0);
			m_SpecTraceStopFreq = 
				m_CenterFrequency + spectrumFrequencySpacing*((m_SpecTraceVas.Length-1)/2.0);
			// Recomputed after the conductor gets this run's window and FFT lengths.
			noiseBwRatio = m_FftConductor.ENBW / FLATTOP_ENBW; 
			// For Bluetooth usage
			ConvertBinsTo100kHzBuckets(
				m_SpecTraceVas,				// input
				m_SpecTraceStartFreq,		//inputStartFreq,
				m_SpecTraceStopFreq,		//inputStopFreq,
				interval,
				noiseBwRatio); //rbw
		}

		/// <summary>
		/// Writes input.Length / 2 bins of I²+Q² from interleaved pairs; the output must hold that
		/// many entries.
		/// </summary>
		private void ConvertToMagSquared(ArraySegmentEx<float> input, ArraySegmentEx<float> output)
		{
			int N = input.Length / 2;
			for (int k = 0; k < N; k++)
			{
				output[k] =
					input[2 * k] * input[2 * k] + input[2 * k + 1] * input[2 * k + 1];
			}
		}

		/// <summary>
		/// Adds each bin's dB power to output1 and its square to output2, as inputs to a dB mean
		/// and deviation.
		/// </summary>
		private void ConvertToLoggedAndAdd(ArraySegmentEx<float> input, ArraySegmentEx<float> output1, ArraySegmentEx<float> output2)
		{
			int N = input.Length / 2;
			for (int k = 0; k < N; k+=1)
			{
				output1[k] += (float)(10*Math.Log10((double)(input[2 * k] * input[2 * k] + input[2 * k + 1] *input[2 * k + 1])));
				output2[k] += (float)((10*Math.Log10((double)(input[2 * k] * input[2 * k] + input[2 * k + 1] * input[2 * k + 1])))*(10*Math.Log10((double)(input[2 * k] * input[2 * k] + input[2 * k + 1] * input[2 * k + 1]))));
			}
		}

		/// <summary>
		/// For each bin, accumulates linear power into output1 and its square into output2, and
		/// keeps the running maximum in output3.
		/// </summary>
		private void ConvertToMagSquaredAndAdd(ArraySegmentEx<float> input, ArraySegmentEx<float> output1, ArraySegmentEx<float> output2, ArraySegmentEx<float> output3)
		{
			int N = input.Length / 2;
			float temp = -999;
			for (int k = 0; k < N; k++)
			{
				output1[k] = output1[k] + (float)(input[2 * k] * input[2 * k] + input[2 * k + 1] * input[2 * k + 1]);
				output2[k] = output2[k] + (float)((input[2 * k] * input[2 * k] + input[2 * k + 1] * input[2 * k + 1]) * (input[2 * k] * input[2 * k] + input[2 * k + 1] * input[2 * k + 1]));
				temp = input[2 * k] * input[2 * k] + input[2 * k + 1] * input[2*k+1];
				if (temp > output3[k])
				{
					output3[k] = temp;
				}
			}
		}

		/// <summary>
		/// Adds the squared difference between each bin's dB power and average[k] into output1 and
		/// keeps the dB maximum in output2; the loop length follows output1.
		/// </summary>
		private void ConvertToMagStdevAndPeak(ArraySegmentEx<float> input, ArraySegmentEx<float> average, ArraySegmentEx<float> output1, ArraySegmentEx<float> output2)
		{
			float temp;
			for (int k = 0; k < output1.Length; k++)
			{
				temp = input[2 * k] * input[2 * k] + input[2 * k + 1] * input[2 * k + 1];
				temp = (float)(10 * Math.Log10((double)temp));
				output1[k] = output1[k] + (temp - average[k]) * (temp - average[k]) ;
				if (temp > output2[k])
				{
					output2[k] = temp;
				}
			}
		}
		
		/// <summary>
		/// Returns a centered, odd-length run of input bins covering validSpan, in the shared
		/// m_ValidSpanAS buffer that the next call overwrites.
		/// </summary>
		private ArraySegmentEx<float> GetValidSpan
							(
							    double sampleRate,
								double validSpan,
								ArraySegmentEx<float> input
							)
		{
			// Example: 1024 bins, 2 MHz rate and 1 MHz span give floor(1023 * 0.5) = 511. That is
			// already odd for an even count, so 513 bins are copied from offset 256, bins 256 to
			// 768.
			int fromIdx = (int)Math.Floor((input.Count-1) * (sampleRate-validSpan) / sampleRate);
			// For an even count fromIdx is made odd, and for an odd count even. This way (fromIdx
			// + 1) / 2 bins are dropped from each end.
			if ((input.Count & 0x1) == 0)
			{
				if ((fromIdx & 0x1) == 0)
				{
					fromIdx = fromIdx - 1;
				}
			}
			else
			{
				if ((fromIdx & 0x1) != 0)
				{
					fromIdx = fromIdx - 1;
				}
			}
			// Our index must be 0 or greater
			if (fromIdx < 0)
			{
				fromIdx = 0;
			}
			if (m_ValidSpanAS.MaxLength < input.Count - fromIdx)
			{
				GetArrayManager<float>().ClearSegment(m_ValidSpanAS);
                GetArrayManager<float>().AllocSegment(m_ValidSpanAS, input.Count - fromIdx);
			}
			
			m_ValidSpanAS.Resize(input.Count - fromIdx);
			float[] innerInput = input.InnerArray();
			// The copy offset adds the input's inner lower bound, because the raw inner array is
			// used.
			m_ValidSpanAS.CopyFrom(innerInput, input.InnerLowerBound + (fromIdx+1)/2, 0, input.Count - fromIdx);
			return m_ValidSpanAS;
		}

		/// <summary>
		/// Integrates linear bins into 100 kHz buckets whose edges fall on multiples of 100 kHz
		/// inside the trace. Edge bins are weighted by their covered fraction, and each sum is
		/// scaled by the bin spacing / (rbw * noiseBwRatio).
		/// </summary>
		private void ConvertBinsTo100kHzBuckets(ArraySegmentEx<float> input, 	// [linear]
												double inputStartFreq,  // [Hz]
												double inputStopFreq,   // [Hz]
												double rbw, // [Hz]
												double noiseBwRatio) // [bins]
		{
			float[] innerInput = input.InnerArray();
			int innerInputLowerBound = input.InnerLowerBound;

			double inputFrequencySpacing = (inputStopFreq - inputStartFreq) / (input.Count-1.0);
			// Start rounds up and stop rounds down to 100 kHz, so every bucket lies inside the
			// trace.
			double startFreq = Math.Ceiling(inputStartFreq/100000) * 100000;
			double stopFreq = Math.Floor(inputStopFreq/100000) * 100000;
			int numBuckets = (int)Math.Ceiling((stopFreq - startFreq) / 100000);
			// Capacity follows ValidSpan / 10 kHz; the length is then set to numBuckets.
			if (m_SpecTraceBucketsVas.MaxLength < (int)(m_ValidSpan / SPECTRUM_RBW))
			{
				GetArrayManager<float>().ClearSegment(m_SpecTraceBucketsVas);
				GetArrayManager<float>().AllocSegment(m_SpecTraceBucketsVas, (int)(m_ValidSpan / SPECTRUM_RBW));
			}
			m_SpecTraceBucketsVas.Resize(numBuckets);
			float[] spectrumBuckets = m_SpecTraceBucketsVas.InnerArray();
			int innerSpectrumBucketsLowerBound = m_SpecTraceBucketsVas.InnerLowerBound;

			double nextBucketFreq = startFreq;
			for (int ii = 0; ii < numBuckets; ii++)
			{
				double subspanStart = (nextBucketFreq - inputStartFreq)/inputFrequencySpacing;
				double subspanStop = (nextBucketFreq + 100000 - inputStartFreq)/inputFrequencySpacing;
				// Bin j covers j ± 0.5. Example: subspan 10.3 to 61.5 gives full bins 11 to 61,
				// plus bin 10 weighted 11 - 0.5 - 10.3 = 0.2 and bin 62 weighted 0.
				int fromIdx = (int)Math.Ceiling(subspanStart + 0.5);
				int toIdx = (int)Math.Floor(subspanStop - 0.5);
				double fromFrac = fromIdx - 0.5 - subspanStart;
				double toFrac = subspanStop - (toIdx + 0.5);
				double sum = 0;
				
				for (int jj = fromIdx; jj <= toIdx; jj++)
				{
					sum += innerInput[jj + innerInputLowerBound];
				}
				sum += fromFrac * innerInput[fromIdx + innerInputLowerBound - 1];
				sum += toFrac * innerInput[toIdx + innerInputLowerBound + 1];
				// Turns the bin sum into power per bucket by multiplying by the spacing and
				// dividing by the effective bandwidth times the ENBW ratio.
				sum = (sum*inputFrequencySpacing)/(rbw*noiseBwRatio);
				spectrumBuckets[ii + innerSpectrumBucketsLowerBound] = (float)(sum);
				nextBucketFreq += 100000;
			}
			// Reported frequencies are the centers of the first and last buckets.
			m_SpecTraceBucketsStartFreq = startFreq + 50000;
			m_SpecTraceBucketsStopFreq = stopFreq - 50000;
		}

		/// <summary>
		/// Clears the status and the bucket frequency markers and empties the two per-sample
		/// buffers at the start of each run; the spectrum buffers are resized when next used.
		/// </summary>
		private void ResetResults()
		{
			this.m_SpecTraceBucketsStartFreq = -999;
			this.m_SpecTraceBucketsStopFreq = -999;
			this.m_MagSquaredV.Resize(0);
			this.m_DiffPhaseV.Resize(0);
			m_ErrorStatus = WlanIbspEnums.ErrorStatus.NoError;
		}

		#region Resource Management

		/// <summary>
		/// After the base call, sets every non-null work buffer to length zero.
		/// </summary>
		public override void PrepareResources()
		{
			base.PrepareResources();
			if (this.MagSquaredV != null)
			{
				this.MagSquaredV.Resize(0);
			}
			if (this.DiffPhaseV != null)
			{
				this.DiffPhaseV.Resize(0);
			}
			if (this.m_IQSegmentVas != null)
			{
				this.m_IQSegmentVas.Resize(0);
			}
			if (this.m_FftIQSegmentVas != null)
			{
				this.m_FftIQSegmentVas.Resize(0);
			}
			if (this.m_SpecMagSquaredVas != null)
			{
				this.m_SpecMagSquaredVas.Resize(0);
			}
			if (this.m_SpecMagPeakVas != null)
			{
				this.m_SpecMagPeakVas.Resize(0);
			}
			if (this.m_SpecMagStdevVas != null)
			{
				this.m_SpecMagStdevVas.Resize(0);
			}
			if (this.m_SpecMagPeakStatical != null)
			{
				this.m_SpecMagPeakStatical.Resize(0);
			}
			if (this.m_SpecTraceBucketsVas != null)
			{
				this.m_SpecTraceBucketsVas.Resize(0);
			}
			if (this.m_SpecTraceVas != null)
			{
				this.m_SpecTraceVas.Resize(0);
			}
			if (this.m_ValidSpanAS != null)
			{
				this.m_ValidSpanAS.Resize(0);
			}
		}

		/// <summary>
		/// Release resources created by this object.
		/// </summary>
		public override void ReleaseResources()
		{
			// Same length reset as PrepareResources, after the base release.
			base.ReleaseResources();

			if (this.MagSquaredV != null)
			{
				this.MagSquaredV.Resize(0);
			}
			if (this.DiffPhaseV != null)
			{
				this.DiffPhaseV.Resize(0);
			}
			if (this.m_IQSegmentVas != null)
			{
				this.m_IQSegmentVas.Resize(0);
			}
			if (this.m_FftIQSegmentVas != null)
			{
				this.m_FftIQSegmentVas.Resize(0);
			}
			if (this.m_SpecMagSquaredVas != null)
			{
				this.m_SpecMagSquaredVas.Resize(0);
			}
			if (this.m_SpecMagPeakVas != null)
			{
				this.m_SpecMagPeakVas.Resize(0);
			}
			if (this.m_SpecMagStdevVas != null)
			{
				this.m_SpecMagStdevVas.Resize(0);
			}
			if (this.m_SpecMagPeakStatical != null)
			{
				this.m_SpecMagPeakStatical.Resize(0);
			}
			if (this.m_SpecTraceBucketsVas != null)
			{
				this.m_SpecTraceBucketsVas.Resize(0);
			}
			if (this.m_SpecTraceVas != null)
			{
				this.m_SpecTraceVas.Resize(0);
			}
			if (this.m_ValidSpanAS != null)
			{
				this.m_ValidSpanAS.Resize(0);
			}
		}
		#endregion
	}
}
