/*
 * Builds a complementary cumulative distribution of instantaneous power from interleaved I/Q
 * samples. Each sample's power in dBm is counted in a 0.01 dB histogram, and the CCDF trace gives,
 * for each step above the running average power, the percent of samples at or above that level.
 * Enabling the engine allocates the buffers and the Gaussian reference curve, Setup configures the
 * optional filter and clears the running state, and each Execute adds one block until TargetCounts
 * is reached. Counts, summed power and peak persist across Execute calls until the next Setup. A
 * shared lock keeps allocation, reset and calculation from overlapping.
 */
using System;
using System.Diagnostics;
using Agilent.Common.MemoryManager;
using Agilent.SA.Physics;

namespace Agilent.SA.MAC {
	public class CcdfEngine : MacEngineBase {

		/// <summary>
		/// Bin width in dB of both traces; index i of the CCDF and Gaussian traces means i*0.01 dB
		/// above average power.
		/// </summary>
		private const double TRACE_RES = 0.01;
		
		private const double TRACE_MAX_XdB = 50;
		
		/// <summary>
		/// 5001 points, spanning 0 to 50 dB above average inclusive.
		/// </summary>
		public const int TRACE_SIZE = (int)(TRACE_MAX_XdB / TRACE_RES) + 1;
		/// <summary>
		/// Width in dB of the power histogram; with the offset below it covers absolute powers from
		/// -527.6 to +427.6 dBm.
		/// </summary>
		private const double TRACE_TEMP_XdB = 955.2;
		private const int TRACE_TEMP_SIZE = (int)(TRACE_TEMP_XdB / TRACE_RES) + 1; 
		
		/// <summary>
		/// Added to a power before binning so the lowest accepted power lands in bin 0; see
		/// CalcIndex.
		/// </summary>
		private const double TRACE_TEMP_OFFS = 527.6;
		
		internal const int MAX_ACQ_POINTS = 8388608;
		
		/// <summary>
		/// Longest CCDF span, in bins, written since the last Setup; used to zero entries left from
		/// an earlier block when a later block gives a shorter span.
		/// </summary>
		private int m_MaxActiveRange;
		/// <summary>
		/// Highest histogram bin hit since Setup; the upper bound of every CCDF sum.
		/// </summary>
		private int m_MaxTraceIndex;
		
		/// <summary>
		/// Samples accumulated since Setup, capped at TargetCounts; the denominator of every
		/// percent.
		/// </summary>
		private int m_TotalPoints;
		private double[] m_ScalarResults = new double[6]; // 0: 10%; 1: 1%; 2: 0.1%; 3: 0.01%; 4: 0.001%; 5: 0.0001%
		private ArraySegmentEx<double> m_TraceCcdf = new ArraySegmentEx<double>();
		private ArraySegmentEx<double> m_TraceGauss = new ArraySegmentEx<double>();
		
		private ArraySegmentEx<float> m_dspFilterOutput = new ArraySegmentEx<float>();
		
		private object m_LockValue = new object();
		
		/// <summary>
		/// Running sum of I^2+Q^2 over all processed samples, giving the linear average power.
		/// </summary>
		private double m_TotalMagSq;
		private double m_AveragePower;
		private double m_AveragePowerPercent;
		private double m_PeakPower;
		
		private const double TEN_PERCENT = 10.0;
		private const double ONE_PERCENT = 1.0;
		private const double ONE_TENTH_PERCENT = 0.1;
		private const double ONE_HUNDREDTH_PERCENT = 0.01;
		private const double ONE_THOUSANDTH_PERCENT = 0.001;
		private const double TEN_THOUSANDTH_PERCENT = 0.0001;
		
		/// <summary>
		/// Probability levels in percent at which ScalarResults are read off the CCDF, parallel to
		/// m_ScalarResults.
		/// </summary>
		private double[] m_refSegmentPercent;
		
		// reciprocal of percent probabilities
		private const int TEN = 10;
		private const int ONE_HUNDRED = 100;
		private const int ONE_THOUSAND = 1000;
		private const int TEN_THOUSAND = 10000;
		private const int ONE_HUNDRED_THOUSAND = 100000;
		private const int ONE_MILLION = 1000000;
		
		/// <summary>
		/// Sample count each level needs before an uncrossed level is given a value, e.g. 10000
		/// samples for 0.01%.
		/// </summary>
		private int[] m_refSegmentReciprocal ;
		
		/// <summary>
		/// Floor on the magnitude squared so Log10 never sees zero and the power stays finite.
		/// </summary>
		private const double DEF_EPSILON = 1.7378E-054;
		
		/// <summary>
		/// Histogram of sample counts per 0.01 dB absolute-power bin, indexed by CalcIndex.
		/// </summary>
		SpannedArray<int> m_TempVec; 
		
		DspFilterEngine m_dspFilter = null;

		public CcdfEngine() {
			m_PeakPower = 0.0;  
			m_dspFilter = new DspFilterEngine();
		}
		
		/// <summary>
		/// Runs when Enabled is set true, so it must come before Setup and Execute; allocation
		/// happens under the lock so a calculation never sees half-built buffers.
		/// </summary>
		public override void PrepareResources(){
			lock(m_LockValue){
				this.AllocSegment<double>(this.m_TraceCcdf, TRACE_SIZE);
				this.AllocSegment<double>(this.m_TraceGauss, TRACE_SIZE);
				m_TraceGauss.Resize(TRACE_SIZE);
				m_TraceCcdf.Resize(TRACE_SIZE);
				for (int index = 0; index < TRACE_SIZE; index++) {
					// For complex Gaussian noise, power relative to its mean is exponentially
					// distributed, so the chance of exceeding ratio r is exp(-r), with r =
					// 10^(dB/10) here. Index 0 gives exp(-1)*100, about 36.8%; index 1000 (10 dB)
					// gives exp(-10)*100, about 0.0045%.
					double x = -1 * Math.Pow(TEN_PERCENT, (index) * TRACE_RES / TEN_PERCENT);
					m_TraceGauss[index] = Math.Exp(x) * 100;
				}
				
				this.AllocSegment<float>(this.m_dspFilterOutput, MAX_ACQ_POINTS * 2);			
				m_TempVec = new SpannedArray<int>(TRACE_TEMP_SIZE);
				
				m_TraceGauss.Resize(TRACE_SIZE);
				m_TraceCcdf.Resize(TRACE_SIZE);
				
				m_refSegmentPercent = new double[] {TEN_PERCENT, ONE_PERCENT, ONE_TENTH_PERCENT, ONE_HUNDREDTH_PERCENT, ONE_THOUSANDTH_PERCENT, TEN_THOUSANDTH_PERCENT};
				m_refSegmentReciprocal = new int[] {TEN, ONE_HUNDRED, ONE_THOUSAND, TEN_THOUSAND, ONE_HUNDRED_THOUSAND, ONE_MILLION};
			}
		}
		
		/// <summary>
		/// Runs when Enabled is set false; with m_TempVec null, Setup skips clearing it and a
		/// calculation needs PrepareResources first.
		/// </summary>
		public override void ReleaseResources() {
			lock(m_LockValue)
			{
				m_TempVec = null;
	
				m_TraceGauss.Resize(0);
				m_TraceCcdf.Resize(0);	
				
			m_dspFilterOutput.Resize(0);
			// Drops the engine's reference to the caller's input block.
			m_Variables["Data"].Value = null;
			}
		}

		/// <summary>
		/// Registers every named input and result with its default; the typed properties cast these
		/// entries, so a stored value must match the property's type.
		/// </summary>
		protected override void ConstructVariables() {
			double[] esc = new double[0];
			m_Variables.Add("Data", null);
			m_Variables.Add("AcquisitionPoints", 0);
			m_Variables.Add("ActualIFBW", 0.0);
			m_Variables.Add("CurrentCounts", 0);
			m_Variables.Add("IFBW", 6.7E+06);
			m_Variables.Add("TargetCounts", 0);
			m_Variables.Add("SampleTime",0.0);
			
			m_Variables.Add("AveragePower", 0.0);
			m_Variables.Add("AveragePowerPercent", 0.0);
			m_Variables.Add("PeakResPower", 0.0);
			m_Variables.Add("PercentPowers", esc);
			m_Variables.Add("ScalarResults", esc);
			m_Variables.Add("CcdfTrace", esc);
			m_Variables.Add("GaussTrace", esc);
			int[] isc = new int[0];
			m_Variables.Add("IsUsingTimeSlot",false);
			m_Variables.Add("StartPoints", isc); 	
			m_Variables.Add("StopPoints", isc); 	
			m_Variables.Add("StartPoint",0);
			m_Variables.Add("StopPoint",0);
			
			m_Variables.Add("TimeSlotIndex", 0);
			m_Variables.Add("TimeSlotCount", 1);
			m_Variables.Add("IsLTETDDCurrentMode",false);
			m_Variables.Add("IsEVDOCurrentMode",false);
		}
		
		protected override void Dispose(bool disposing){
		
			// The filter is disposed only on an explicit Dispose; the reference is cleared either
			// way before base cleanup.
			if (disposing && m_dspFilter != null) {
				m_dspFilter.Dispose();
			}
			
			m_dspFilter = null;
			
			base.Dispose(disposing); 
		}
		
		#region Parameters/Getters-Setters
		//EVDO MIGRATION
		[System.ComponentModel.Category("CcdfEngine Parameters : EVDO")]
		public bool IsEVDOCurrentMode {
			get { return (bool) m_Variables["IsEVDOCurrentMode"].Value; }
			set { m_Variables["IsEVDOCurrentMode"].Value = value; }
		}

		//EVDO MIGRATION
		[System.ComponentModel.Category("CcdfEngine Parameters : LTETDD")]
		public bool IsLTETDDCurrentMode {
			get { return (bool) m_Variables["IsLTETDDCurrentMode"].Value; }
			set { m_Variables["IsLTETDDCurrentMode"].Value = value; }
		}
		
		//TCCO
		[System.ComponentModel.Category("CcdfEngine Parameters : TDSCDMA")]
		public bool IsUsingTimeSlot {
			get { return (bool) m_Variables["IsUsingTimeSlot"].Value; }
			set { m_Variables["IsUsingTimeSlot"].Value = value; }
		}
		[System.ComponentModel.Category("CcdfEngine Parameters : TDSCDMA")]
		public int StartPoint {
			get { return (int) m_Variables["StartPoint"].Value; }
			set { m_Variables["StartPoint"].Value= value;}
		}		
		[System.ComponentModel.Category("CcdfEngine Parameters : TDSCDMA")]
		public int StopPoint {
			get { return (int) m_Variables["StopPoint"].Value; }
			set { m_Variables["StopPoint"].Value= value;}
		}		
		[System.ComponentModel.Category("CcdfEngine Parameters : TDSCDMA")]
		public int[] StartPoints {
			get { return (int[]) m_Variables["StartPoints"].Value; }
			set { m_Variables["StartPoints"].Value = value; }
		}
		[System.ComponentModel.Category("CcdfEngine Parameters : TDSCDMA")]
		public int[] StopPoints {
			get { return (int[]) m_Variables["StopPoints"].Value; }
			set { m_Variables["StopPoints"].Value = value; }
		}
		
		[System.ComponentModel.Category("CcdfEngine Parameters : TDSCDMA")]
		public int TimeSlotIndex {
			get { return (int) m_Variables["TimeSlotIndex"].Value; }
			set { m_Variables["TimeSlotIndex"].Value= value; }
		}		
		[System.ComponentModel.Category("CcdfEngine Parameters : TDSCDMA")]
		public int TimeSlotCount {
			get { return (int) m_Variables["TimeSlotCount"].Value; }
			set { m_Variables["TimeSlotCount"].Value= value; }
		}		
		
		
		[System.ComponentModel.Category("CcdfEngine Parameters")]
		public ArraySegmentEx<float> Data {
			get { return (ArraySegmentEx<float>) m_Variables["Data"].Value; }
			set { m_Variables["Data"].Value = value; }
		}
		[System.ComponentModel.Category("CcdfEngine Parameters")]
		public double ActualIFBW {
			get { return (double) m_Variables["ActualIFBW"].Value; }
			set { m_Variables["ActualIFBW"].Value = value; }
		}
		[System.ComponentModel.Category("CcdfEngine Parameters")]
		public int AcquisitionPoints {
			get { return (int) m_Variables["AcquisitionPoints"].Value; }
			set { m_Variables["AcquisitionPoints"].Value = value; }
		}
		[System.ComponentModel.Category("CcdfEngine Parameters")]
		public int CurrentCounts {
			get { return (int) m_Variables["CurrentCounts"].Value; }
			set { m_Variables["CurrentCounts"].Value = value; }
		}
		[System.ComponentModel.Category("CcdfEngine Parameters")]
		public double IFBW {
			get { return (double) m_Variables["IFBW"].Value; }
			set { m_Variables["IFBW"].Value = value; }
		}
		[System.ComponentModel.Category("CcdfEngine Parameters")]
		public double SampleTime {
			get { return (double) m_Variables["SampleTime"].Value; }
			set { m_Variables["SampleTime"].Value = value;  }
		}
		[System.ComponentModel.Category("CcdfEngine Parameters")]
		public int TargetCounts {
			get { return (int) m_Variables["TargetCounts"].Value; }
			set { m_Variables["TargetCounts"].Value = value; }
		}
		
		[System.ComponentModel.Category("CcdfEngine Parameters")]
		public int DspFilterTap {
			// Read straight from the filter, not from m_Variables.
			get { return m_dspFilter.FilterTap; }
		}
		
		[System.ComponentModel.Category("CcdfEngine Results")]
		public double AveragePower {
			get { return (double) m_Variables["AveragePower"].Value; }
		}
		[System.ComponentModel.Category("CcdfEngine Results")]
		public double AveragePowerPercent {
			get { return (double) m_Variables["AveragePowerPercent"].Value; }
		}
		[System.ComponentModel.Category("CcdfEngine Results")]
		public double PeakResPower {
			get { return (double) m_Variables["PeakResPower"].Value; }
		}

		[System.ComponentModel.Category("CcdfEngine Results")]
		public double[] ScalarResults {
			get { return (double[]) m_Variables["ScalarResults"].Value; }
		}
		[System.ComponentModel.Category("CcdfEngine Results")]
		public ArraySegmentEx<double> CcdfTrace {
			get { return (ArraySegmentEx<double>) m_Variables["CcdfTrace"].Value; }
		}
		[System.ComponentModel.Category("CcdfEngine Results")]
		public ArraySegmentEx<double> GaussTrace {
			get { return (ArraySegmentEx<double>) m_Variables["GaussTrace"].Value; }
		}
		
		public class NameStrings {
			//Inputs
			public const string Data = "Data";
			public const string AcquisitionPoints = "AcquisitionPoints";	
			public const string ActualIFBW = "ActualIFBW";
			public const string CurrentCounts = "CurrentCounts";
			public const string IFBW = "IFBW";
			public const string TargetCounts = "TargetCounts";
			public const string SampleTime = "SampleTime";
			//Results
			public const string AveragePower = "AveragePower";
			public const string AveragePowerPercent = "AveragePowerPercent";
			public const string PeakResPower = "PeakResPower";
			public const string PercentPowers = "PercentPowers";
			public const string ScalarResults = "ScalarResults";
			public const string CcdfTrace = "CcdfTrace";
			public const string GaussTrace = "GaussTrace";
			
			//TCCO
			public const string IsUsingTimeSlot = "IsUsingTimeSlot";
			public const string StartPoints = "StartPoints";
			public const string StopPoints = "StopPoints";
			public const string StartPoint = "StartPoint";
			public const string StopPoint = "StopPoint";
			
			//TSCD
			public const string TimeSlotIndex = "TimeSlotIndex";
			public const string TimeSlotCount = "TimeSlotCount";

			//EVDO Migration
			public const string IsLTETDDCurrentMode = "IsLTETDDCurrentMode";
			public const string IsEVDOCurrentMode = "IsEVDOCurrentMode";

		}
		/// <summary>
		/// Buffer lifetime follows this flag: enabling also enables the filter and allocates,
		/// disabling releases.
		/// </summary>
		public override bool Enabled {
			get { return base.Enabled; }
			set { 
				base.Enabled = value;
				// Push Enabled to members
				m_dspFilter.Enabled = value;
				
				// Local implementation
				if (value) 
					PrepareResources();
				else
					ReleaseResources();
			}
		}
		/// <summary>
		/// After the base abort handling, raises the aborted event; CalculateCcdf checks m_Aborted
		/// between its stages and Execute then skips publishing.
		/// </summary>
		protected override void AbortTask() {
			base.AbortTask ();
			SafeInvokeAbortedEvent(this, EventArgs.Empty);
		}
		#endregion

		public override void Initialize(IMac obj) {
		    // Links the filter to this engine's array manager observer before initializing it with
		    // the same host.
		    m_dspFilter.AddParentArrayManagerObserver(this.ArrayManagerObserver);
			m_dspFilter.Initialize(obj);
		}

		/// <summary>
		/// Starts a new measurement: configures the filter from the current ActualIFBW and
		/// SampleTime, then clears every accumulator so the next Execute starts from zero samples.
		/// </summary>
		public override void Setup() {
			
			lock(m_LockValue){
				const int FILTER_DELAY = 25;
				
				m_dspFilter.Delay = FILTER_DELAY;
				m_dspFilter.PassBand = ActualIFBW ;
				
				// Sample rate in hertz, rounded up to a whole number from the sample period in
				// seconds.
				m_dspFilter.SampleRate = Math.Ceiling(1/SampleTime);
				m_dspFilter.WindowType = DspFilterEngine.WindowShape.Hamming;
				m_dspFilter.InAndOutDataType = DspFilterEngine.InAndOutType.InterleavedArraySegmentFloat;
				
				m_dspFilter.Setup();
				
				m_MaxActiveRange = 0;
				m_MaxTraceIndex = 0;
				
				m_AveragePower = double.MinValue;
				// m_PeakPower only grows through a comparison in CalculateCcdf, so MinValue lets
				// the first block set it.
				m_PeakPower = double.MinValue;
				
				m_TotalPoints = 0;
				m_TotalMagSq = 0;
				
				if (m_TempVec != null)
					m_TempVec.Clear();
				
				if (m_TraceCcdf != null)
					m_TraceCcdf.Clear();
				
				// Re-arms calculation after an earlier abort.
				m_Aborted = false;
			}			
			
		}

		/// <summary>
		/// Processes one block; results are published and the completed event raised only if no
		/// abort happened during the calculation.
		/// </summary>
		public override void Execute() {
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask", "CcdfEngine");
			
			CalculateCcdf();
			
			if (!m_Aborted) {
				UpdateResults();
				
				SafeInvokeCompletedEvent(this, EventArgs.Empty);
			}
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask exiting", "CcdfEngine");
		}
		
		/// <summary>
		/// m_ScalarResults is published by reference, so a later Execute changes the array callers
		/// already hold.
		/// </summary>
		private void UpdateResults() {
			m_Variables["AveragePower"].Value = m_AveragePower;
			m_Variables["AveragePowerPercent"].Value = m_AveragePowerPercent;
			m_Variables["PeakResPower"].Value = m_PeakPower;
			m_Variables["ScalarResults"].Value = m_ScalarResults;
			m_Variables["CcdfTrace"].Value = m_TraceCcdf;
			m_Variables["GaussTrace"].Value = m_TraceGauss;
		}
		
		/// <summary>
		/// Filters the block if needed, bins each sample's power, then rebuilds the CCDF trace from
		/// the whole histogram and reads the six scalar levels from it.
		/// </summary>
		private void CalculateCcdf() {
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "CalculateCcdf", "CcdfEngine");
			
			lock(m_LockValue)
			{
				if (m_Aborted)
					return;
				
				// If necessary, first LPF the data to convert its bandwidth to 'IFBW' 
				ArraySegmentEx<float> bPtr = null;
				int bLen = 0;
				bool isAdjustLength = true;
				// Filtering happens only when the acquired bandwidth differs from the requested
				// one; otherwise the raw block is used as is.
				if (ActualIFBW != IFBW) {
					m_dspFilter.InputDataLength = AcquisitionPoints ;
					if (IsUsingTimeSlot || IsLTETDDCurrentMode) {
						m_dspFilter.InputData = Data;
						//adjust dspFilter input domain length
						m_dspFilter.InputDataLength += StartPoint;
						
						// The filter ran over StartPoint extra samples, so the binning loop starts
						// at StartPoint and still gets AcquisitionPoints filtered samples.
						isAdjustLength = false; 
					} else {
						m_dspFilter.InputData = Data;
					}
					m_dspFilter.OutputData = m_dspFilterOutput;
					m_dspFilter.Execute();
					bPtr = (ArraySegmentEx<float>) m_dspFilter.OutputData;
					if (IsUsingTimeSlot || IsLTETDDCurrentMode) {
						// Leaves out the leading StartPoint samples, which the loop skips.
						bLen = m_dspFilter.OutputDataLength - StartPoint;
					} else {
						bLen = m_dspFilter.OutputDataLength;
					}
				} else {
					bPtr = Data;
					bLen = AcquisitionPoints;
					// Unfiltered data takes StartPoint as its start in time-slot, LTE TDD and EVDO
					// modes.
					isAdjustLength = false;
				} 
				
				// Caps the block so the total never passes TargetCounts; e.g. 9000 done, target
				// 10000, block 4096 gives 1000. Once the target is met a block adds nothing.
				if (m_TotalPoints + bLen > TargetCounts)
					bLen = TargetCounts - m_TotalPoints;
				
				m_TotalPoints += bLen;
				
				if (m_Aborted)
					return;
				
				// Power (dBm) = 10 Log10(I^2 + Q^2) + Volts^2ToDbm(1)
				double power;
				int index;
				
				double v2dbm = ActiveInput.GetVoltsSqToDbm();
				
				
				int startIndex = 0;
				
				if (IsUsingTimeSlot || IsLTETDDCurrentMode) {
					if (isAdjustLength == false)
						startIndex = StartPoint;
				}
				
				if (IsEVDOCurrentMode && isAdjustLength == false) {
					startIndex = StartPoint;
				}
				
				// Samples are interleaved I,Q, so complex sample n sits at 2n and 2n+1.
				for (int subIndex = startIndex; subIndex < startIndex + bLen; subIndex++) {
					
					double r = bPtr[subIndex * 2];
					double im = bPtr[(subIndex * 2) + 1];
					double magSq = (r * r) + (im * im);
					// Every sample adds to the average, including those dropped from the histogram
					// below.
					m_TotalMagSq += magSq;
					power = CalcPower(magSq, v2dbm);
					
					if (double.IsNaN(power) || double.IsInfinity(power))
						continue;
					
						// Powers outside -527.6 to +427.6 dBm have no histogram bin.
						if (power < -TRACE_TEMP_OFFS || power > (TRACE_TEMP_XdB - TRACE_TEMP_OFFS))
							continue;
						
						index = CalcIndex(power);
						// Guards the rounding at the range edges.
						if (index < 0 || index >= m_TempVec.Length)
							continue;
						
						if (index > m_MaxTraceIndex)
							m_MaxTraceIndex = index;
							// Despite the indentation, this increment runs for every binned
							// sample; only the line above depends on the maximum check.
							m_TempVec[index]++;
				}
							
				// Accumulate
				m_AveragePower = CalcPower(m_TotalMagSq/m_TotalPoints, v2dbm);
				// Average over all samples since Setup, not just this block; avgIndex is the
				// CCDF's zero point.
				int avgIndex = CalcIndex(m_AveragePower);
				
				
				if (m_Aborted)
					return;
				
				// Absorb most of the expense of the Accumulate call by adding all our indexed ranges.
				int maxRange = m_MaxTraceIndex - avgIndex;
				if (maxRange >= TRACE_SIZE)
					maxRange = TRACE_SIZE - 1;
				
				if (maxRange > m_MaxActiveRange)
					m_MaxActiveRange = maxRange;
				
				// First trace index where the CCDF falls to each reference level; 0 means not
				// found yet.
				int[] resultPercentLoc = new int[6] {0, 0, 0, 0, 0, 0};
				
				for (int subIndex = 0; subIndex <= maxRange; subIndex++) {
					// Percent of all samples whose bin is at or above avgIndex+subIndex, so the
					// trace falls as subIndex rises.
					m_TraceCcdf[subIndex] = Accumulate(avgIndex + subIndex, m_MaxTraceIndex, m_TempVec) / (m_TotalPoints) * 100;
					
					// Check the table of result segments to see if they are crossed by this data.
					
					for (int resultIndex = 0; resultIndex < 6 ; resultIndex++) { 
						// Keeps only the first crossing of each level.
						if (m_TraceCcdf[subIndex] <= m_refSegmentPercent[resultIndex]  && resultPercentLoc[resultIndex] == 0) {
							resultPercentLoc[resultIndex] = subIndex ; 
						}
					}
				}
				
				// Should there be insufficient data to represent some segment we then set that segment to the highest value of PAPR
				// which is maxRange. maxRange is the PAPR point where we cross 0.0001%.
				
				for (int subIndex = 0; subIndex < 6 ; subIndex++) {
					// An uncrossed level is pinned to maxRange once enough samples exist to
					// resolve it; otherwise it stays 0 and its result becomes NaN. E.g. 50000
					// samples resolve 10% through 0.01% but not 0.001% or 0.0001%.
					if (resultPercentLoc[subIndex] == 0  &&  m_TotalPoints >= m_refSegmentReciprocal[subIndex]) { 
						resultPercentLoc[subIndex] = maxRange ; 
					}
				}
				
				//Treat left over data
				// Fill m_TraceCcdf[maxRange+1]....m_TraceCcdf[m_MaxActiveRange] with 0's
				if (m_TraceCcdf.Length > m_MaxActiveRange) { 
					// Zeroes tail entries written by a longer earlier span, so the trace reads 0
					// beyond the current peak.
					for (int subIndex = maxRange + 1 ; subIndex <= m_MaxActiveRange; subIndex++) { 
						m_TraceCcdf[subIndex] = 0.0;
					}
				}
				
				CurrentCounts = m_TotalPoints;
				// Percent of samples at or above the average-power bin.
				m_AveragePowerPercent = m_TraceCcdf[0];
				
				// Peak-to-average ratio in dB, e.g. maxRange 950 gives 9.5 dB; m_PeakPower keeps
				// the largest since Setup.
				double currentPeakPower = maxRange * TRACE_RES;
				if (m_PeakPower < currentPeakPower)
					m_PeakPower = currentPeakPower;
				
				for (int subIndex = 0; subIndex < 6 ; subIndex++) {
					if (resultPercentLoc[subIndex] == 0)
						m_ScalarResults[subIndex] = Double.NaN;
					else
						m_ScalarResults[subIndex]= CalcSegmentResult(m_refSegmentPercent[subIndex], resultPercentLoc[subIndex], m_TraceCcdf);
				}
			} // lock
			
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceVerbose, "CalculateCcdf exiting", "CcdfEngine");
		}

		/// <summary>
		/// Converts magnitude squared to dBm as 10*log10 plus the volts-squared-to-dBm offset;
		/// TEN_PERCENT serves only as the number 10.
		/// </summary>
		private double CalcPower(double input, double voltsSqToDbm) {
			input = Math.Max(input, DEF_EPSILON);
			return ((TEN_PERCENT * Math.Log10(input)) + voltsSqToDbm);
		}
		
		/// <summary>
		/// Shifts by TRACE_TEMP_OFFS and divides by 0.01 dB, truncating to an int; -20 dBm lands
		/// near bin 50760.
		/// </summary>
		private int CalcIndex(double input) {
			return (int) ((input + TRACE_TEMP_OFFS ) / TRACE_RES);
		}
		
		/// <summary>
		/// Returns the dB above average where the CCDF reaches percent, interpolated between the
		/// bins on either side. E.g. for 1% with 1.2% at 499 and 0.8% at 500: alpha = 499 + 0.2/0.4
		/// = 499.5, giving 4.995 dB. Callers pass only nonzero indices, so segmentIndex-1 is valid.
		/// </summary>
		private double CalcSegmentResult(double percent, int segmentIndex, ArraySegmentEx<double> ccdfTrace) {
			if(percent > ccdfTrace[segmentIndex]) {
				double alpha = segmentIndex - 1 + ((ccdfTrace[segmentIndex - 1] - percent) / (ccdfTrace[segmentIndex - 1] - ccdfTrace[segmentIndex]));
				return (alpha * TRACE_RES);
			} else {
				return (segmentIndex * TRACE_RES);
			}
		}

		/// <summary>
		/// Sums histogram counts over an inclusive bin range, raising a negative start to 0; the
		/// result is the number of samples from startIndex up to the highest bin seen.
		/// </summary>
		private double Accumulate(int startIndex, int endIndex, SpannedArray<int> inputArray) {

			int accumulalte = 0;
			if (startIndex < 0)
				startIndex = 0;
			if (endIndex > inputArray.Length)
				endIndex = inputArray.Length;

			for (int subIndex = startIndex; subIndex <= endIndex; subIndex++) {
				accumulalte += inputArray[subIndex];
			}
			
		    return accumulalte;
		}
	}
}
