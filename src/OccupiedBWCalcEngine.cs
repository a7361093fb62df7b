using System;
using System.Diagnostics;

using Agilent.SA.Instrument;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
	public class OccupiedBWCalcEngine : ArrayManagementBase, IMac
	{
		// Occupied BW Measurement Parameters
		bool m_Enabled;
		double[] m_TraceData;
		int m_TraceDataLength = -1;
		int m_MaxSweepPoints;
		IArraySegmentExWrapper<float> m_TraceDataArraySegmentFloat;
		IArraySegmentExWrapper<float> m_LinTraceDataArraySegmentFloat;
		IArraySegmentExWrapper<float> m_PreviousTraceDataArraySegmentFloat;
		IArraySegmentExWrapper<float> m_LinearPreviousTraceDataArraySegmentFloat;
		double	m_TraceStartFrequency;
		double	m_TraceStopFrequency;
		double	m_NoiseBW;
		double	m_OBWPercentagePwr;
		double	m_Xdb;
		const int MAX_SWEEP_POINTS = 131072;

		// Trace Data Management
		bool		m_maxHoldOn;
		bool		m_averageState;
		int			m_averageCount;
		AverageTypeSelection m_averageType = AverageTypeSelection.Average;

		// Occupied BW Measurement Results
		double	m_OccupiedBW;
		double	m_TotalPower;
		double	m_TransmitFreqError;

		// N dB Down Bandwidth Measurement Results
		double	m_XdbBandwidth;

		// Additional Measurement Results
		double	m_CenterOfOBWRange;
		double	m_MaxPower;
		double	m_CenterOfXdBRange;
		double	m_LowerObwAbsPower;
		double	m_UpperObwAbsPower;
		double	m_xdBAtFrequency;

		bool m_IsXdBCalculated = true;

		//Noise Correction
		public NoiseCorrectionsHelper NoiseCorrectionsHelper { get; set; }
		public bool NoiseCorrections { get; set; }

		#region Init and Setup
	    public event EventHandler Completed;
	    public event EventHandler Aborted;

		public OccupiedBWCalcEngine()
			: this(true, MAX_SWEEP_POINTS)
		{		
		}

		public OccupiedBWCalcEngine(bool isXdBCalculated)
			: this(isXdBCalculated, MAX_SWEEP_POINTS)
		{
		}

		public OccupiedBWCalcEngine(bool isXdBCalculated, int maxSweepPoints)
		{
			m_IsXdBCalculated = isXdBCalculated;

			// m_MaxSweepPoints could not be dynamic now.
			m_MaxSweepPoints= maxSweepPoints;

			// This segment holds the previous result in dB and is used by Average, Max hold and
			// Min hold. The two segments below hold linear power.
			m_PreviousTraceDataArraySegmentFloat		= new ArraySegmentExWrapper<float>(new ArraySegmentEx<float>());	// user		1: Average / 2: Max hold / 3: Min hold
			m_LinTraceDataArraySegmentFloat				= new ArraySegmentExWrapper<float>(new ArraySegmentEx<float>());	// system	Linear
			m_LinearPreviousTraceDataArraySegmentFloat	= new ArraySegmentExWrapper<float>(new ArraySegmentEx<float>());	// system	Linear
		}   	

		protected override void OnAllocateArraySegments(object sender, EventArgs	args)
		{
			base.OnAllocateArraySegments (sender, args);

			// Only need to resize once here and not for each call of Execute or Setup, as m_MaxSweepPoints is statically created.
			AllocSegment(m_PreviousTraceDataArraySegmentFloat,		m_MaxSweepPoints).Resize(0);
			AllocSegment(m_LinTraceDataArraySegmentFloat,			m_MaxSweepPoints).Resize(0);
			AllocSegment(m_LinearPreviousTraceDataArraySegmentFloat,m_MaxSweepPoints).Resize(0);
		}
		#endregion
		
		#region IMac implementation
		public void Setup()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "OccupiedBWCalcEngine");
		}

		public void Execute()
		{
			Execute(typeof(double[]));
		}

		#endregion

		public void Execute(Type dataType)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering Execute", "OccupiedBWCalcEngine");

			// Trace averaging and hold are only applied when averaging is on and the type is not
			// NonAverage. With averaging off, only noise corrections, if enabled, are applied.
			if ((m_averageState && (m_averageType != AverageTypeSelection.NonAverage)) || (!m_averageState && NoiseCorrections))
			{
				CalculateTraceData(dataType);
			}
			this.CalcObw(dataType);			
            if (Completed != null)
            {
                EventHelper.SafeInvokeEvent(Completed, this, EventArgs.Empty);
            }
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Exiting  Execute", "OccupiedBWCalcEngine");
		}		
		
		public void CalcObw()
		{
			CalcObw(typeof(double[]));
		}
		//double version use only for Double version
		public void CalcObw(Type dataType)
		{
			this.CalculateObw(dataType);
			if (m_IsXdBCalculated)
			{
				// XdB width is only computed when it was enabled in the constructor. It runs after
				// OBW, and both set MaxPower and the -999 results independently.
				this.CalculateXdBWidth(dataType);
			}
		}

		public void Abort()
		{
			if (Aborted != null)
			{
				EventHelper.SafeInvokeEvent(Aborted, this, EventArgs.Empty);
			}
		}

		#region Public Get/Set
		public bool Enabled
		{
			get { return this.m_Enabled; }
			set 
			{ 
				this.m_Enabled = value;
				if (!value)
				{
					// Disabling drops the trace reference, so a later Execute reports -999 until
					// new data is set.
					this.m_TraceData = null;
				}
			}
		}
		public double[] TraceData
		{
			get { return this.m_TraceData; }
			set { this.m_TraceData = value; }
		}

		public int TraceDataLength
		{
			get { return this.m_TraceDataLength; }
			set { this.m_TraceDataLength = value; }
		}
		public IArraySegmentExWrapper<float> TraceDataArraySegmentFloat
		{
			get { return this.m_TraceDataArraySegmentFloat; }
			set { this.m_TraceDataArraySegmentFloat = value; }
		}
		public IArraySegmentExWrapper<float> PreviousTraceDataArraySegmentFloat
		{
			get { return this.m_PreviousTraceDataArraySegmentFloat; }
			set { this.m_PreviousTraceDataArraySegmentFloat = value; }
		}


		public double TraceStartFrequency
		{
			get { return this.m_TraceStartFrequency; }
			set {this.m_TraceStartFrequency=value;}
		}

		public double TraceStopFrequency
		{
			get { return this.m_TraceStopFrequency; }
			set {this.m_TraceStopFrequency=value;}
		}

		public double NoiseBW
		{
			get { return this.m_NoiseBW; }
			set {this.m_NoiseBW=value;}
		}

		public double OBWPercentagePwr
		{
			get { return this.m_OBWPercentagePwr; }
			set {this.m_OBWPercentagePwr=value;}
		}
    
		public double Xdb
		{
			get { return this.m_Xdb; }
			set {this.m_Xdb=value;}
		}
    
		public bool MaxHoldOn
		{
			get { return this.m_maxHoldOn; }
			set {this.m_maxHoldOn=value;}
		}
    
		public bool AverageStateOn
		{
			get { return this.m_averageState; }
			set {this.m_averageState=value;}
		}
    
		public int AverageCount
		{
			get { return this.m_averageCount; }
			set {this.m_averageCount=value;}
		}

		public AverageTypeSelection AverageType
		{
			get { return m_averageType; }
			set { m_averageType=value; }
		}
    
		public double OccupiedBW		// Output value
		{
			get { return this.m_OccupiedBW; }
		}
    
		public double TotalPower
		{
			get { return this.m_TotalPower; }
		}
		public double TransmitFreqError
		{
			get { return this.m_TransmitFreqError; }
		}

		public double XdbBandwidth
		{
			get { return this.m_XdbBandwidth; }
		}

		public double CenterOfOBWRange
		{
			get { return this.m_CenterOfOBWRange; }
		}
		
		public double MaxPower
		{
			get { return this.m_MaxPower; }
		}
		
		public double CenterOfXdBRange
		{
			get { return m_CenterOfXdBRange; }
		}

		public double LowerObwAbsPower
		{
			get { return m_LowerObwAbsPower; }
		}

		public double UpperObwAbsPower
		{
			get { return m_UpperObwAbsPower; }
		}

		public double XdBAtFrequency
		{
			get { return m_xdBAtFrequency; }
		}
		#endregion
		
		#region Private Functions

		/// <summary>
		/// Does calculation of the OccupiedBW, saving data in the appropriate other locations of the instance data. 
		/// </summary>
		private void CalculateObw(Type dataType)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering CalculateObw", "OccupiedBWCalcEngine");

			// verify that we have valid trace data before proceeding to calculates
			if ((dataType.Equals(typeof(double[])) && (m_TraceData == null)) || 
				(dataType.Equals(typeof(ArraySegmentEx<float>)) && (m_TraceDataArraySegmentFloat == null)) ||
				(!dataType.Equals(typeof(double[])) && !dataType.Equals(typeof(ArraySegmentEx<float>))))
			{
				// -999 marks every result as invalid when there is no trace for the given data
				// type, or the type is not one of the two supported ones.
				m_OccupiedBW = -999;
				m_TotalPower = -999;
				m_TransmitFreqError = -999;
				m_XdbBandwidth = -999;
				m_CenterOfOBWRange = -999f;
				m_MaxPower = -999f;
				m_CenterOfXdBRange = -999f;
				return;
			}

			var nrSweepPoints=0;
			double	sweepStepSize=0.0;
			double	tmpSum=0.0;
			double	tmpPowerToKeep=0.0;
			double	tmpPowerSum=0.0;
			int	tmpLoopCnt1=0;

			int		startIndex=0;
			double	startIndexD=0;
			double	tmpXPowerSum=0.0;
			double	tmpChange=0.0;
			double	tmpRatio=0.0;
		
			int	endIndex=0;
			double	endIndexD=0;
    
			// Calculate Total Power
			if (dataType.Equals(typeof(double[])))
			{
				// A TraceDataLength of -1 or less means the whole array is used. A value of zero
				// or more limits the number of points read, so it must not exceed the array
				// length.
				nrSweepPoints = (m_TraceDataLength >= 0) ? m_TraceDataLength : m_TraceData.Length;
			}
			else // (dataType.Equals(typeof(ArraySegmentEx<float>)))
			{
				nrSweepPoints = m_TraceDataArraySegmentFloat.Length;
			}
			if (nrSweepPoints<=1)
			{
				m_OccupiedBW = -999;
				m_TransmitFreqError = -999;
				return;
			}
			// This is the spacing between adjacent points. For example, 1.000 GHz to 1.010 GHz
			// over 1001 points gives 10 kHz. At least two points are required, or the divisor
			// would be zero.
			sweepStepSize=(m_TraceStopFrequency-m_TraceStartFrequency)/(nrSweepPoints-1);

			// Convert into linear data
			if (nrSweepPoints != m_LinTraceDataArraySegmentFloat.Length)
			{
				m_LinTraceDataArraySegmentFloat.Resize(nrSweepPoints);
			}

			if (dataType.Equals(typeof(double[])))
			{
				for (int i=0; i<nrSweepPoints; i++) m_LinTraceDataArraySegmentFloat[i]=(float)System.Math.Pow(10, m_TraceData[i]/10);
			}
			else if (dataType.Equals(typeof(ArraySegmentEx<float>)))
			{
				for (int i=0; i<nrSweepPoints; i++) m_LinTraceDataArraySegmentFloat[i]=(float)System.Math.Pow(10, m_TraceDataArraySegmentFloat[i]/10);
			}

			for (int i=0; i<nrSweepPoints; i++)
				tmpSum+=m_LinTraceDataArraySegmentFloat[i];

			// Normalize the trace data with NoiseBW
			if (m_NoiseBW <= 0)
			{
				m_OccupiedBW = -999;
				m_TransmitFreqError = -999;
				return;
			}

			// The linear bin sum is scaled by step / NoiseBW to give band power. NoiseBW must be
			// above zero, which is checked just above.
			tmpSum=tmpSum*sweepStepSize/m_NoiseBW;
    
			m_TotalPower=10*System.Math.Log10(tmpSum);

			// Calculate the X% portion power. This will give us the value that we need to "keep".
			tmpPowerToKeep=tmpSum*(1-(m_OBWPercentagePwr/100))/2 ;

			// Calculate the lower frequency portion
			tmpRatio=0.0;

			tmpPowerSum=m_LinTraceDataArraySegmentFloat[0];

			// This adds bins from the low edge until the normalized running sum reaches the
			// per-side share. It stops at the first bin where the share is met or passed, which
			// becomes startIndex.
			for(tmpLoopCnt1=0;(tmpPowerSum*sweepStepSize/m_NoiseBW)<tmpPowerToKeep;tmpLoopCnt1++)
				tmpPowerSum+=m_LinTraceDataArraySegmentFloat[tmpLoopCnt1+1];

			startIndex=tmpLoopCnt1;
			// This is the normalized power of the crossing bin. It is the divisor used to turn the
			// overshoot into a fraction of one bin.
			tmpRatio=m_LinTraceDataArraySegmentFloat[tmpLoopCnt1]*sweepStepSize/m_NoiseBW;
			// A zero ratio at the crossing bin would divide by zero when interpolating, so the
			// results are marked invalid instead.
			if (tmpRatio == 0)
			{
				m_OccupiedBW = -999;
				m_TransmitFreqError = -999;
				return;
			}

			//No need to do interpolation for the first point
			if (tmpLoopCnt1 == 0)
			{
				m_LowerObwAbsPower = 10 * System.Math.Log10(tmpPowerToKeep);

				// When the first bin alone holds the share, the edge is the fraction of that bin
				// needed. For example, a share of 0.5 against a bin ratio of 2 gives index 0.25.
				startIndexD = tmpPowerToKeep / tmpRatio;
			}
			else
			{
				tmpChange = tmpPowerSum*sweepStepSize/m_NoiseBW - tmpPowerToKeep;
				// Each bin is treated as spanning half a bin on either side of its index. The edge
				// starts at the bin's upper half-point and moves back by the part of the bin's
				// power that overshot the share.
				startIndexD = startIndex + 0.5;
				startIndexD -= tmpChange / tmpRatio;

				m_LowerObwAbsPower = CalculateBoundaryAbsPower(startIndex - 1, startIndex, startIndexD,
					m_LinTraceDataArraySegmentFloat[startIndex - 1], m_LinTraceDataArraySegmentFloat[startIndex]);
			}


			// Calculate the higher frequency portion
			tmpRatio=0.0;

			tmpXPowerSum=m_LinTraceDataArraySegmentFloat[nrSweepPoints-1];

			// This mirrors the low-edge search, adding bins from the top end down until the
			// per-side share is reached.
			for(tmpLoopCnt1=(nrSweepPoints-1);(tmpXPowerSum*sweepStepSize/m_NoiseBW)<tmpPowerToKeep;tmpLoopCnt1--)
			{
				tmpXPowerSum+=m_LinTraceDataArraySegmentFloat[tmpLoopCnt1-1];
			}

			endIndex=tmpLoopCnt1;


			tmpRatio=m_LinTraceDataArraySegmentFloat[tmpLoopCnt1]*sweepStepSize/m_NoiseBW;
			if (tmpRatio == 0)
			{
				m_OccupiedBW = -999;
				m_TransmitFreqError = -999;
				return;
			}

			//No need to do interpolation for the first point
			if (tmpLoopCnt1 == nrSweepPoints - 1)
			{
				m_UpperObwAbsPower = 10 * System.Math.Log10(tmpPowerToKeep);

				// When only the last bin is needed, the edge sits that fraction of a bin below the
				// last index.
				endIndexD = nrSweepPoints - 1 - (tmpPowerToKeep / tmpRatio);
			}
			else
			{
				tmpChange = tmpXPowerSum*sweepStepSize/m_NoiseBW - tmpPowerToKeep;

				// This mirrors the low edge. It starts half a bin below endIndex and moves up by
				// the overshoot fraction, so the band edge sits inside the crossing bin.
				endIndexD = endIndex - 0.5;
				endIndexD += tmpChange / tmpRatio;

				m_UpperObwAbsPower = CalculateBoundaryAbsPower(endIndex, endIndex + 1, endIndexD,
					m_LinTraceDataArraySegmentFloat[endIndex], m_LinTraceDataArraySegmentFloat[endIndex + 1]);
			}


			// Calculate Occupied BW
			m_OccupiedBW=(endIndexD-startIndexD)*sweepStepSize;
    
			m_CenterOfOBWRange = m_TraceStartFrequency;
			m_CenterOfOBWRange += (((startIndexD + endIndexD) / 2) * sweepStepSize);  

			// Transmit frequency error is calculated based orig and new center freq.
			m_TransmitFreqError=m_CenterOfOBWRange-(m_TraceStartFrequency+m_TraceStopFrequency)/2;

			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceVerbose, "Exiting CalculateObw", "OccupiedBWCalcEngine");
		}

		/// <summary>
		/// This method calculates the X portion of the XdB Bandwidth
		/// </summary>
		private void CalculateXdBWidth(Type dataType)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering CalculateXdBWidth", "OccupiedBWCalcEngine");

			// verify that we have valid trace data before proceeding to calculates
			if ((dataType.Equals(typeof(double[])) && (m_TraceData == null)) || 
				(dataType.Equals(typeof(ArraySegmentEx<float>)) && (m_TraceDataArraySegmentFloat == null)) ||
				(!dataType.Equals(typeof(double[])) && !dataType.Equals(typeof(ArraySegmentEx<float>))))
			{
				m_OccupiedBW = -999;
				m_TotalPower = -999;
				m_TransmitFreqError = -999;
				m_XdbBandwidth = -999;
				m_CenterOfOBWRange = -999f;
				m_MaxPower = -999f;
				m_CenterOfXdBRange = -999f;
				return;
			}

			int nrSweepPoints=0;
			double sweepStepSize=0.0;
			double maxPower=-999999.0;
			double tempMaxPower = 0.0;
			double	requiredPowerLevel=0;
			double	requiredPowerLevelLinear=0;
    
			double	frontIndex=0;
			int	frontIndexI=0;
			double	powerGapForwardLinear=0;
			double	powerFloorForwardLinear=0;
			double	powerCeilForwardLinear=0;
			double	powerRatioForward=0;

			double	backIndex=0;
			int	backIndexI=0;
			double	powerGapBackwardLinear=0;
			double	powerFloorBackwardLinear=0;
			double	powerCeilBackwardLinear=0;
			double	powerRatioBackward=0;
			int arrMaxValIdx = 0;

			// Calculate Total Power
			if (dataType.Equals(typeof(double[])))
			{
				// This uses the full array length and ignores TraceDataLength, unlike
				// CalculateObw.
				nrSweepPoints = m_TraceData.Length;
			}
			else if(dataType.Equals(typeof(ArraySegmentEx<float>)))
			{
				nrSweepPoints=m_TraceDataArraySegmentFloat.Length;
			}

			if (nrSweepPoints<=1)
			{
				m_XdbBandwidth = -999;
				return;
			}
			sweepStepSize=(m_TraceStopFrequency-m_TraceStartFrequency)/(nrSweepPoints-1);

			// Find out the Max power
			if (dataType.Equals(typeof(double[])))
			{
				for (int i = 0; i < nrSweepPoints; i++)
				{
					maxPower = Math.Max(maxPower, m_TraceData[i]);
				}

				// get the index of the max element.
				arrMaxValIdx = Array.IndexOf(m_TraceData, maxPower);
			}
			else if (dataType.Equals(typeof(ArraySegmentEx<float>)))
			{
				for (int i = 0; i < nrSweepPoints; i++)
				{
					// The index only changes when a value is strictly greater, so ties keep the
					// first index holding the peak.
					tempMaxPower = Math.Max(maxPower, m_TraceDataArraySegmentFloat[i]);

					if (tempMaxPower > maxPower)
					{
						maxPower	= tempMaxPower;
						arrMaxValIdx = i;
					}
				}
			}

			m_MaxPower = maxPower;

			// find out the N dB down from the max
			requiredPowerLevel=maxPower+m_Xdb;
			requiredPowerLevelLinear = System.Math.Pow(10, (requiredPowerLevel/10));
			m_xdBAtFrequency = m_TraceStartFrequency;
			// This is the frequency of the peak point, found by index times step from the start.
			m_xdBAtFrequency += (arrMaxValIdx * sweepStepSize);

			// Find the lower frequency index
			// get the lowest frequency that is greater than the required power level
			frontIndexI=0;
			if (dataType.Equals(typeof(double[])))
			{
				// The scan stops at the first point at or above the required level. If none
				// qualifies, the index runs off the end and is clamped below.
				for(;((frontIndexI<m_TraceData.Length) && (m_TraceData[frontIndexI]<requiredPowerLevel)); frontIndexI++);
			}
			else if (dataType.Equals(typeof(ArraySegmentEx<float>)))
			{
				for(;((frontIndexI<m_TraceDataArraySegmentFloat.Length) && (m_TraceDataArraySegmentFloat[frontIndexI]<requiredPowerLevel)); frontIndexI++);
			}

			// make sure we dont go out of bounds above
			if (dataType.Equals(typeof(double[])))
			{
				if (frontIndexI >= m_TraceData.Length)
					frontIndexI = m_TraceData.Length -1;
			}
			else if (dataType.Equals(typeof(ArraySegmentEx<float>)))
			{
				if (frontIndexI >= m_TraceDataArraySegmentFloat.Length)
					frontIndexI = m_TraceDataArraySegmentFloat.Length -1;
			}

			// get the required power level and the linear index frequency
			frontIndex=frontIndexI;

			// this if check appears to be a special case where the first data point is above the required N dB frequency
			powerGapForwardLinear=0.0;
			powerFloorForwardLinear = 0.0;
			powerCeilForwardLinear = 0.0;
			powerRatioForward=0.0;

			// check for the case where the crossing point was the first data point
			if(frontIndex>0)
			{
				// calculate the linear power values for the frequencies above and below the search frequency set earlier
				if (dataType.Equals(typeof(double[])))
				{
					powerCeilForwardLinear=System.Math.Pow(10, (m_TraceData[frontIndexI]/10));
					powerFloorForwardLinear = System.Math.Pow(10, (m_TraceData[frontIndexI-1]/10));
				}
				else if (dataType.Equals(typeof(ArraySegmentEx<float>)))
				{
					powerCeilForwardLinear=System.Math.Pow(10, (m_TraceDataArraySegmentFloat[frontIndexI]/10));
					powerFloorForwardLinear = System.Math.Pow(10, (m_TraceDataArraySegmentFloat[frontIndexI-1]/10));
				}

				// gap between requested and actual crossing freq.
				powerGapForwardLinear = powerCeilForwardLinear - requiredPowerLevelLinear;

				if (powerCeilForwardLinear-powerFloorForwardLinear == 0.0)
				{
					m_XdbBandwidth = -999;
					return;
				}

				// This is the fraction of the step from the floor point to the crossing point,
				// measured in linear power. It must lie in 0..1, or the result is marked invalid.
				powerRatioForward = powerGapForwardLinear / (powerCeilForwardLinear - powerFloorForwardLinear);

				// check for out of range, write error and exit if so
				if ((powerGapForwardLinear < 0) || (powerRatioForward < 0) || (powerRatioForward > 1)) 
				{
					m_XdbBandwidth = -999;
					return;
				}

				// calculate the low frequency crossing of the Xdb point
				frontIndex -= powerRatioForward;
			}
			else
			{
				frontIndex = frontIndexI;
			}
    
			// Find the higher frequency index
			// get the required power level and the linear index frequency
			backIndexI=nrSweepPoints-1;
			if (dataType.Equals(typeof(double[])))
			{
				// The scan runs from the top end to the last point at or above the required level.
				// It stops at -1 when none qualifies, which is clamped to 0 below.
				for(; (backIndexI>=0) && (m_TraceData[backIndexI] < requiredPowerLevel); backIndexI--);
			}
			else if (dataType.Equals(typeof(ArraySegmentEx<float>)))
			{
				for(; (backIndexI>=0) && (m_TraceDataArraySegmentFloat[backIndexI] < requiredPowerLevel); backIndexI--);
			}

			if (backIndexI < 0)
				backIndexI = 0;

			backIndex=backIndexI;

			// again a special check that appears to exercise if the first data point is too big on the trace
			powerGapBackwardLinear=0.0;
			powerFloorBackwardLinear = 0.0;
			powerCeilBackwardLinear = 0.0;
			powerRatioBackward=0.0;

			if(backIndex < nrSweepPoints-1)
			{
				// calculate the linear power values for the frequencies above and below the search frequency set earlier
				if (dataType.Equals(typeof(double[])))
				{
					powerFloorBackwardLinear=System.Math.Pow(10, (m_TraceData[backIndexI]/10));
					powerCeilBackwardLinear = System.Math.Pow(10, (m_TraceData[backIndexI+1]/10));
				}
				else if (dataType.Equals(typeof(ArraySegmentEx<float>)))
				{
					powerFloorBackwardLinear=System.Math.Pow(10, (m_TraceDataArraySegmentFloat[backIndexI]/10));
					powerCeilBackwardLinear = System.Math.Pow(10, (m_TraceDataArraySegmentFloat[backIndexI+1]/10));
				}

				// gap between requested and actual crossing freq.
				powerGapBackwardLinear  =  powerFloorBackwardLinear - requiredPowerLevelLinear;

				if (powerCeilBackwardLinear-powerFloorBackwardLinear == 0.0)
				{
					m_XdbBandwidth = -999;
					return;
				}

				// The denominator is floor minus ceiling, which is positive when the next point is
				// lower. This keeps the ratio positive for a falling edge.
				powerRatioBackward = powerGapBackwardLinear / (powerFloorBackwardLinear - powerCeilBackwardLinear);
			
				// check for out of range, write error and exit if so
				if ((powerGapBackwardLinear < 0) || (powerRatioBackward < 0) || (powerRatioBackward > 1)) 
				{
					m_XdbBandwidth = -999;
					return;
				}

				// The index moves toward the higher neighbour by the interpolated fraction.
				backIndex += powerRatioBackward;
			}

			// Calculate Xdb Bandwidth
			m_XdbBandwidth=(backIndex-frontIndex)*sweepStepSize;
    
			// Calculate the center of XdB Bandwidth
			m_CenterOfXdBRange = m_TraceStartFrequency;
			// The centre is the midpoint of the two fractional indices, converted to Hz from the
			// trace start.
			m_CenterOfXdBRange += (((frontIndex + backIndex) / 2) * sweepStepSize);  

			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceVerbose, "Exiting CalculateXdBWidth", "OccupiedBWCalcEngine");
		}

		/// <summary>
		/// This method calculates the Avg, MaxHold, MinHold trace values that should be given to the CalculateObw method
		/// </summary>
		private void CalculateTraceData(Type dataType)
		{
			if (m_averageState && m_averageCount <= 0) return;

			//Resize
			var dataLength=0;
			if (dataType.Equals(typeof(double[]))) 
			{ 
				if (this.m_TraceData == null) return;
				dataLength = this.m_TraceData.Length;
			}
			else if(dataType.Equals(typeof(ArraySegmentEx<float>))) 
			{
				if (this.m_TraceDataArraySegmentFloat == null) return;
				dataLength = this.m_TraceDataArraySegmentFloat.Length;
			}
			else return;
			
			if (dataLength != m_LinTraceDataArraySegmentFloat.Length) m_LinTraceDataArraySegmentFloat.Resize(dataLength);

			if (this.m_PreviousTraceDataArraySegmentFloat == null) return;
			if (dataLength != this.m_PreviousTraceDataArraySegmentFloat.Length) this.m_PreviousTraceDataArraySegmentFloat.Resize(dataLength);	
			
			var previousDataLength = m_PreviousTraceDataArraySegmentFloat.Length;
			if (previousDataLength != m_LinearPreviousTraceDataArraySegmentFloat.Length) m_LinearPreviousTraceDataArraySegmentFloat.Resize(previousDataLength);
		
			var nrSweepPoints = 0;
			if (dataType.Equals(typeof(double[])))
			{
				nrSweepPoints = m_TraceData.Length;
			}
			else if(dataType.Equals(typeof(ArraySegmentEx<float>)))
			{
				nrSweepPoints = m_TraceDataArraySegmentFloat.Length;
			}

			// A count of 1 or less marks the first trace of a run, so the previous trace is reset.
			if (m_averageCount <= 1)
			{
				if (m_averageType == AverageTypeSelection.MinHold)
				{
					//Initializing for the first time in MinHold mode. Setting to the maximum to correctly represent minima.
					for (int i = 0; i < m_PreviousTraceDataArraySegmentFloat.Length; i++)
					{
						m_PreviousTraceDataArraySegmentFloat[i] = float.MaxValue;
					}
				}
				else
				{
					//Initializing for the first time. Setting to the minimum to prevent unexpected results for Max or Avg.
					for (int i = 0; i < m_PreviousTraceDataArraySegmentFloat.Length; i++)
					{
						// Max and Average start at float.MinValue so that the first Max takes the
						// new trace unchanged.
						m_PreviousTraceDataArraySegmentFloat[i] = float.MinValue;
					}
				}
			}

			// Always apply noise corrections when hold and averaging are off. If Min and Max hold are on, then
			// we don't apply noise corrections, but instead apply them at the end of the calculation on the
			// combined result. If Average is on, then we apply noise corrections to the intermediate result
			// and again at the end of the calculation

			var isHoldType = (this.m_averageType == AverageTypeSelection.MinHold || this.m_averageType == AverageTypeSelection.MaxHold);
			// With averaging on and no hold, corrections are held back until after the average.
			// With hold or no averaging, the incoming trace is corrected first.
			bool applyCorrectionsAtEnd = m_averageState && !isHoldType;

			if (NoiseCorrections && !applyCorrectionsAtEnd)
			{
				if (dataType.Equals(typeof(double[])))
				{
					NoiseCorrectionsHelper.Apply(m_TraceData);
				}
				else if (dataType.Equals(typeof(ArraySegmentEx<float>)))
				{
					NoiseCorrectionsHelper.Apply(m_TraceDataArraySegmentFloat);
				}
			}

			var doNoiseCorrectionsAfterAverage = false;

			if (m_averageState)
			{
				switch (m_averageType)
				{
					case AverageTypeSelection.MaxHold:
						if (dataType.Equals(typeof(double[])))
						{
							for (int i = 0; i < m_PreviousTraceDataArraySegmentFloat.Length; i++)
							{
								m_TraceData[i] = Math.Max(m_TraceData[i], m_PreviousTraceDataArraySegmentFloat[i]);
							}
						}
						else if(dataType.Equals(typeof(ArraySegmentEx<float>)))
						{
							for (int i = 0; i < m_PreviousTraceDataArraySegmentFloat.Length; i++)
							{
								m_TraceDataArraySegmentFloat[i] = Math.Max(m_TraceDataArraySegmentFloat[i],m_PreviousTraceDataArraySegmentFloat[i]);
							}
						}
						break;
					case AverageTypeSelection.MinHold:
						if (dataType.Equals(typeof(double[])))
						{
							for (int i = 0; i < m_PreviousTraceDataArraySegmentFloat.Length; i++)
							{
								m_TraceData[i] = Math.Min(m_TraceData[i], m_PreviousTraceDataArraySegmentFloat[i]);
							}
						}
						else if(dataType.Equals(typeof(ArraySegmentEx<float>)))
						{
							for (var i=0; i < m_PreviousTraceDataArraySegmentFloat.Length; i++)
							{
								m_TraceDataArraySegmentFloat[i] = Math.Min(m_TraceDataArraySegmentFloat[i], m_PreviousTraceDataArraySegmentFloat[i]);
							}
						}
						break;
					case AverageTypeSelection.Average:
						if (dataType.Equals(typeof(double[])))
						{
							ConvertDbmToMilliWatt(m_TraceData, m_LinTraceDataArraySegmentFloat);
						}
						else if(dataType.Equals(typeof(ArraySegmentEx<float>)))
						{
							ConvertDbmToMilliWatt(m_TraceDataArraySegmentFloat, m_LinTraceDataArraySegmentFloat);
						}
						// The previous trace is stored in dB, so it is converted before averaging.
						ConvertDbmToMilliWatt(m_PreviousTraceDataArraySegmentFloat,m_LinearPreviousTraceDataArraySegmentFloat);

						for (int i = 0; i < nrSweepPoints; i++)
						{
							// This is a running mean in linear power. For example, with a count of
							// 4 the result is (3 * previous + new) / 4, so each of the four traces
							// has equal weight.
							m_LinearPreviousTraceDataArraySegmentFloat[i] = 
								((m_averageCount-1) * m_LinearPreviousTraceDataArraySegmentFloat[i] + m_LinTraceDataArraySegmentFloat[i]) 
								/ m_averageCount;
						}
						if (dataType.Equals(typeof(double[])))
						{
							ConvertMilliWattToDBm(m_LinearPreviousTraceDataArraySegmentFloat, m_TraceData);
						}
						else if(dataType.Equals(typeof(ArraySegmentEx<float>)))
						{
							ConvertMilliWattToDBm(m_LinearPreviousTraceDataArraySegmentFloat, m_TraceDataArraySegmentFloat);
							doNoiseCorrectionsAfterAverage = NoiseCorrections;
						}
						break;
					default:	//AverageTypeSelection.NonAverage		
						break;
				}
				// The held or averaged result becomes the previous trace for the next call.
				m_TraceDataArraySegmentFloat.CopyTo(m_PreviousTraceDataArraySegmentFloat);

				// Corrections are applied after storing the previous trace, so the stored running
				// result stays uncorrected.
				if (doNoiseCorrectionsAfterAverage)
				{
					NoiseCorrectionsHelper.Apply(m_TraceDataArraySegmentFloat);
				}
			}
		}

		// indexFront and indexRear are ordered and adjacent indices into an array of throughput values that
		// represent auto-resolution-bandwith (ARB) filter response shape. frontPower corresponds to
		// the value at indexFront, and rearPower corresponds to the value at indexRear. indexDouble is
		// often-fractional index value located between indexFront and indexRear, at 
		// which the frontPower reaches the 0.5 point of  the throughput. The function returns the
		// interpolated power represented by indexDouble.
		public double CalculateBoundaryAbsPower(int indexFront, int indexRear,
			double indexDouble, double frontPower, double rearPower)
		{
			// This is a linear weighting between the two neighbours. For example, indices 4 and 5
			// with indexDouble 4.25 give 0.75 * frontPower + 0.25 * rearPower, and the result is
			// returned in dB.
			double power = frontPower * (indexRear - indexDouble) + rearPower * (indexDouble - indexFront);

			return 10 * System.Math.Log10(power);
		}

		#region	Helpers for conversion
		protected void ConvertDbmToMilliWatt(double[] input, double[] output)
		{
			for (var i=0; i<input.Length; i++)
			{
				output[i] = System.Math.Pow(10, input[i]/10); 
			}
		}	
		protected void ConvertDbmToMilliWatt(double[] input, ArraySegmentEx<float> output)
		{
			for (var i=0; i<input.Length; i++)
			{
				output[i] = (float)System.Math.Pow(10, input[i]/10);
			}
		}	
		protected void ConvertDbmToMilliWatt(ArraySegmentEx<float> input, ArraySegmentEx<float> output)
		{
			for (var i=0; i<input.Length; i++)
			{
				output[i] = (float)System.Math.Pow(10, input[i]/10);
			}
		}
		protected void ConvertDbmToMilliWatt(double[] input, IArraySegmentExWrapper<float> output)
		{
			for (var i=0; i<input.Length; i++)
			{
				output[i] = (float)System.Math.Pow(10, input[i]/10); 
			}
		}	
		protected void ConvertDbmToMilliWatt(IArraySegmentExWrapper<float> input, IArraySegmentExWrapper<float> output)
		{
			for (var i=0; i<input.Length; i++)
			{
				output[i] = (float)System.Math.Pow(10, input[i]/10);
			}
		}

		protected void ConvertMilliWattToDBm(double[] input, double[] output)
		{
			for (var i = 0; i < input.Length; i++)
			{
				output[i] = 10 * System.Math.Log10((double)input[i]);
			}
		}
		protected void ConvertMilliWattToDBm(ArraySegmentEx<float> input, double[] output)
		{
			for (var i = 0; i < input.Length; i++)
			{
				output[i] = 10 * System.Math.Log10((double)input[i]);
			}
		}
		protected void ConvertMilliWattToDBm(ArraySegmentEx<float> input, ArraySegmentEx<float> output)
		{
			for (var i=0; i<input.Length; i++)
			{
				output[i] = 10 * (float)System.Math.Log10((double)input[i]);
			}
		}
		protected void ConvertMilliWattToDBm(IArraySegmentExWrapper<float> input, double[] output)
		{
			for (var i = 0; i < input.Length; i++)
			{
				output[i] = 10 * System.Math.Log10((double)input[i]);
			}
		}
		protected void ConvertMilliWattToDBm(IArraySegmentExWrapper<float> input, IArraySegmentExWrapper<float> output)
		{
			for (var i=0; i<input.Length; i++)
			{
				output[i] = 10 * (float)System.Math.Log10((double)input[i]);
			}
		}
		#endregion

		#endregion

		/// <summary>
		/// Enum to describe the Average type selections
		/// </summary>
		public enum AverageTypeSelection
		{
			NonAverage,
			Average,
			MaxHold,
			MinHold
		};

	}
}
