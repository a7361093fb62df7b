using System;
using Agilent.Common.MemoryManager;
using Agilent.SA.Instrument.Shared;

namespace Agilent.SA.MAC.TxPowerMac
{
	/// <summary>
	/// Calculate MAC measurements.
	/// </summary>
	public class ResultsConductor
	{
		// Dimension data members
		private const double INVALID_RESULT = -999.999;
		private const double SINGLE_BIT_TIME = 781.25E-9;
		private const double GUARD_PERIOD_CHIPS = 16;

	    //Fixed Cdma package size is a maximum of 1e6 
        //Try to maintain the same package size for Cdma
        private int m_MaxAcqPoints = 1000000;

		// array trace reusable buffers
		private ArrayManager<float>		m_ArrayManager;
		private ArraySegmentEx<float>		m_IQData_MagSqr = new ArraySegmentEx<float>();
		private ArraySegmentEx<float>		m_IQData_MagSqrLog = new ArraySegmentEx<float>();

		public double SampleInterval	{ set { m_SampleInterval = value; } }
		private double m_SampleInterval;

		public double AcquisitionTime { set { m_AcquisitionTime = value; } }
		private double m_AcquisitionTime;

		public int AcquisitionPoints { set { m_AcquisitionPoints = value; } }
		private int m_AcquisitionPoints;

		public double BurstWidthInput { set { m_BurstWidthInput = value; } }
		private double m_BurstWidthInput;

		public double ThresholdLevel { set { m_ThresholdLevel = value; } }
		private double m_ThresholdLevel;

		public bool IsThresholdLevelAbs { set { m_IsThresholdLevelAbs = value; } }
		private bool m_IsThresholdLevelAbs;

		public TxpMeasMethod MeasMethod	{ set { m_MeasMethod = value; } }
		private TxpMeasMethod m_MeasMethod;

		public int AnalysisTimeSlotIndex
		{ 
			set 
			{ 
				if (value < 0 || value > 8)
					value = 0;	// default = TS1
				m_AnalysisTimeSlotIndex = value;
			}
			
		}
		private int m_AnalysisTimeSlotIndex;

		public PhysicsEnums.TriggerSource TriggerSource
		{
			get { return m_TriggerSource; }
			set { m_TriggerSource = value; }
		}
		private PhysicsEnums.TriggerSource m_TriggerSource;

		public bool MeasModeTdscdma
		{
			get { return m_MeasModeTdscdma; }
			set { m_MeasModeTdscdma = value; }
		}
		private bool m_MeasModeTdscdma;

		public bool MeasuredBurstWidthAutoMan { set { m_IsMeasuredBurstWidthAuto = value; } }
		private bool m_IsMeasuredBurstWidthAuto;

		// The filtered data
		public ArraySegmentEx<float> IQData_Volts
		{
			get { return m_IQData_Volts; }
		}
		private ArraySegmentEx<float> m_IQData_Volts;

        public ArraySegmentEx<float> IQData_MagSqr
        {
            get { return m_IQData_MagSqr; }
        }

        public ArraySegmentEx<float> IQData_MagSqrLog
        {
            get { return m_IQData_MagSqrLog; }
        }

		public double CurrentOutputPwr_Averaged
		{
			get { return m_CurrentOutputPwr_Averaged; }
		}
		private double m_CurrentOutputPwr_Averaged;

		public double FullBurstWidth
		{
			get { return m_FullBurstWidth; }
		}
		private double m_FullBurstWidth;	// = m_SampleInterval * m_FullBurstPoints

		public double MeasuredBurstWidth
		{
			get { return m_MeasuredBurstWidth; }
		}
		private double m_MeasuredBurstWidth;

		public int MeasuredBurstPoints
		{
			get { return m_MeasuredBurstPoints; }
		}
		private int m_MeasuredBurstPoints;

		public int AboveThresholdPts
		{
			get { return m_AboveThresholdPts; }
		}
		private int m_AboveThresholdPts;

		public int SingleTimeSlotPts
		{
			get { return m_SingleTimeSlotPts; }
		}
		private int m_SingleTimeSlotPts;

		public double MeasuredBurstStartTime
		{
			get { return m_MeasuredBurstWidthStartTime; }
		}
		private double m_MeasuredBurstWidthStartTime;

		public double MeasuredBurstStopTime
		{
			get { return m_MeasuredBurstWidthStopTime; }
		}
		private double m_MeasuredBurstWidthStopTime;

		public double SampleRate
		{
			get { return m_SampleRate; }
		}
		private double m_SampleRate;

	    public double CurrentMinValueInTrace
	    {
	        get { return m_CurrentMinValueInTrace; }
	    }

		public double CurrentMaxValueInTrace
		{
			get { return m_CurrentMaxValueInTrace; }
		}
		private double m_CurrentMaxValueInTrace;
        private double m_CurrentMinValueInTrace;

		public bool IsBurstFound
		{
			get { return m_IsBurstFound; }
		}
		private bool m_IsBurstFound;

		// burst detection working values
		private double m_ThresholdLevelAbs;
		private int m_FullBurstCenterPoint;
		private int m_FullBurstPoints;
		private double m_FullBurstWidthSum;
		private int m_FullBurstStartPoint;
		private int m_FullBurstStopPoint;

        //By contract, the software will only consider time slots that have already been
        //parsed.  The table below lists the currently parsed slots and actual durations.
        public double[] TS_SINGLE_TIME = { 662.5E-6, 5E-5, 100E-6, 662.5E-6, 662.5E-6, 662.5E-6, 662.5E-6, 662.5E-6, 662.5E-6 };

		/// <summary>
		/// Constructor for Mac ResultsConductor
		/// </summary>
		/// <param name="arrayManager">arrayManager from processConductor needed to create extern array.</param>

		public ResultsConductor(ArrayManager<float> arrayManager, int maxAcqPoints)
		{
			m_ArrayManager = arrayManager;
			m_MeasModeTdscdma = false;
		    m_MaxAcqPoints = maxAcqPoints;
		}

		// Constructor for TD-SCDMA
		public ResultsConductor(ArrayManager<float> arrayManager, bool bIsTdscdma, int maxAcqPoints) : this(arrayManager, maxAcqPoints)
		{
			m_MeasModeTdscdma = bIsTdscdma;
		    m_MaxAcqPoints = maxAcqPoints;
		}

		/// <summary>
		/// To be called in every acq loop for each Available data.
		/// Perform filtering and result calculation,
		/// </summary>		
		public void Go(ArraySegmentEx<float> iqData, double sampleInterval, int actualAcqPts)
		{
			m_IQData_Volts = iqData;
			m_SampleInterval = sampleInterval;
			m_AcquisitionPoints = actualAcqPts;

			ExtractIQDataFromComplexData();
			CalculateSampleRate();
			if (m_MeasMethod == TxpMeasMethod.MeasuredBurstWidth)
			{
				if (m_IsMeasuredBurstWidthAuto)
					CalculateMeasuredBurstWidthAuto();
				else
					CalculateMeasuredBurstWidthManual();
			}
			else if (m_MeasMethod == TxpMeasMethod.AboveThresholdLvl)
				CalculateAboveThLvlOutputPwr();
			else	// m_MeasMethod == TxpMeasMethod.TimeSlot
				CalculateSingleTimeSlotPwr();
		}


		/// <summary>
		/// To be called in every acq loop.
		/// </summary>		
		public void PrepareResources()
		{
		    m_ArrayManager.AllocSegment(m_IQData_MagSqr, m_MaxAcqPoints);
	        m_IQData_MagSqr.Resize(0);
	        m_ArrayManager.AllocSegment(m_IQData_MagSqrLog, m_MaxAcqPoints);
	        m_IQData_MagSqrLog.Resize(0);
            InitializeVariables();
		}

		/// <summary>
		/// To be called at the end of each test id.
		/// </summary>
		public void ReleaseResources()
		{
			m_IQData_Volts = null;
		}


		/// <summary>
		/// Fills the linear and log power traces and the min/max trace levels, then fixes the
		/// absolute threshold every burst search compares against. Must run before any of the
		/// Calculate methods, which read only these traces.
		/// </summary>
		private void ExtractIQDataFromComplexData()
		{
			InitializeVariables();

			m_IQData_MagSqr.Resize(m_AcquisitionPoints);
			m_IQData_MagSqrLog.Resize(m_AcquisitionPoints);

			// find max & min
			double currentMaxValueInVolts_Sqrd = INVALID_RESULT;
			// Starting values for the running max and min. A max start of -999.999 is always
			// beaten by a magnitude squared, which is never negative; a min start of 999.999 means
			// that if every sample is larger, the reported minimum stays at 999.999.
			double currentMinValueInVolts_Sqrd = 999.999;
			for (int k = 0; k < m_AcquisitionPoints; k++)
			{
				float I = m_IQData_Volts[k * 2];
				float Q = m_IQData_Volts[k * 2 + 1];
				float magSqr = I * I + Q * Q;

				if (magSqr > currentMaxValueInVolts_Sqrd) currentMaxValueInVolts_Sqrd = magSqr;
				if (magSqr < currentMinValueInVolts_Sqrd) currentMinValueInVolts_Sqrd = magSqr;
				m_IQData_MagSqr[k] = magSqr;
			}

            // With zero acquisition points the starting values are never replaced, so Log10 of the
            // negative max start gives NaN for the maximum.
            m_CurrentMinValueInTrace = 10 * Math.Log10(currentMinValueInVolts_Sqrd) + ActiveInput.GetVoltsSqToDbm();
            m_CurrentMaxValueInTrace = 10 * Math.Log10(currentMaxValueInVolts_Sqrd) + ActiveInput.GetVoltsSqToDbm();
			ConvertToLog10(m_IQData_MagSqr, m_IQData_MagSqrLog);

			if (m_IsThresholdLevelAbs == true)
			{
				m_ThresholdLevelAbs = m_ThresholdLevel;
			}
			else
			{
				// A relative threshold sits below the trace peak by the magnitude of
				// ThresholdLevel, so a sign entered either way gives the same result. Example:
				// peak -10 dBm with ThresholdLevel 20 or -20 gives a threshold of -30 dBm.
				m_ThresholdLevelAbs = m_CurrentMaxValueInTrace - Math.Abs(m_ThresholdLevel);
			}
		}

		private void CalculateSampleRate()
		{
			// A zero interval would make the rate infinite and every time-to-point conversion
			// meaningless, so Go stops with an exception instead. Note that
			// ExtractIQDataFromComplexData has already run by this point.
			if (m_SampleInterval != 0)
				m_SampleRate = 1.0 / m_SampleInterval;
			else
			{
				Exception ex = new Exception("Sample Interval is 0. Is the SampleInterval variable set before calling the Go() method?");
				throw ex;
			}
		}

		/// <summary>
		/// Averages linear power over every sample whose log power is strictly above the threshold,
		/// wherever those samples lie, and reports the mean in dBm. Averaging in linear units
		/// before converting keeps the mean a true power mean rather than a mean of dB values.
		/// </summary>
		private void CalculateAboveThLvlOutputPwr()
		{
			double sum = 0;
			int pts = 0;

			m_CurrentOutputPwr_Averaged = INVALID_RESULT;
			m_IsBurstFound = false;

			// add square values above threshold
			for (int j = 0; j < m_IQData_MagSqrLog.Length; j++)
			{
				if (m_IQData_MagSqrLog[j] > m_ThresholdLevelAbs)
				{
					sum = sum + m_IQData_MagSqr[j];
					pts++;
				}
			}


            if (pts != 0)
            {
                // We have results
                m_AboveThresholdPts = pts;
                // pts is nonzero here, so the division is defined. The mean is positive unless
                // every counted sample is zero.
                m_CurrentOutputPwr_Averaged = sum / pts;
                m_CurrentOutputPwr_Averaged = ConvertToLog10(m_CurrentOutputPwr_Averaged);
                m_IsBurstFound = true;
            }
            else
            {
                // We don't have results, no pts above threshold, determine CurrentOutputPwr_Averaged to be INVALID_RESULT.	+++ 2011-01-14 GPIB Test M9420_7_Standard_Mode_7.5.2_1_Starting_Power_Error_11631.
                // Due to invalid result, determine some displays to be INVALID_VALUE also.
                m_CurrentOutputPwr_Averaged = INVALID_RESULT;
                m_IsBurstFound = false;
            }
        }

		/// <summary>
		/// Time-slot method: power is averaged over a fixed time window chosen by
		/// AnalysisTimeSlotIndex, not over a detected burst.
		/// </summary>
		private void CalculateSingleTimeSlotPwr()
		{		
			GetSingleTimeSlotParams();

			// Notify the user that burst could not be found within the given window
			// +++ 2011-01-14 GPIB Test M9420_7_Standard_Mode_7.5.2_1_Starting_Power_Error_11631. Use <2 to check no widths.
			if (m_FullBurstPoints < 2)
			{
				m_SingleTimeSlotPts = 0;
				m_MeasuredBurstPoints = 0;
				m_MeasuredBurstWidth = 0;
				m_MeasuredBurstWidthStartTime = 0;
				m_MeasuredBurstWidthStopTime = 0;
				m_CurrentOutputPwr_Averaged = INVALID_RESULT;
				m_FullBurstWidthSum = INVALID_RESULT;
				m_IsBurstFound = false;
				return;
			}

			// assign all results
			m_SingleTimeSlotPts = m_FullBurstPoints;
			m_MeasuredBurstPoints = m_FullBurstPoints;
			m_MeasuredBurstWidth = m_FullBurstWidth;
			m_MeasuredBurstWidthStartTime = m_SampleInterval * m_FullBurstStartPoint;
			m_MeasuredBurstWidthStopTime = m_MeasuredBurstWidthStartTime + m_MeasuredBurstWidth;
			// The sum covers winLenA up to but not including winLenB, yet it is divided by the
			// inclusive count winLenB - winLenA + 1.
			m_CurrentOutputPwr_Averaged = m_FullBurstWidthSum / m_MeasuredBurstPoints;
			m_CurrentOutputPwr_Averaged = ConvertToLog10(m_CurrentOutputPwr_Averaged);
			// After this line m_FullBurstWidthSum holds dBm, not volts squared; the no-slot branch
			// above leaves it at INVALID_RESULT instead.
			m_FullBurstWidthSum = ConvertToLog10(m_FullBurstWidthSum);
			m_IsBurstFound = true;
		}

		/// <summary>
		/// Converts the slot start time and slot duration into sample indices by the ratio of
		/// acquisition points to acquisition time. Example: 50 us start, 662.5 us slot, 1 ms
		/// acquisition of 10000 points gives winLenA = 500 and winLenB = floor(7125) = 7125.
		/// </summary>
		private void GetSingleTimeSlotParams()
		{
			m_FullBurstWidthSum = 0;
			int winLenA = 0;
			int winLenB = 0;
			m_CurrentOutputPwr_Averaged = INVALID_RESULT;
			m_IsBurstFound = false;
	
			// Compute Start time of the time slots
			double dTSStartTime = 0;
            // The 75 us start is used only for slot index 1 and only when the trigger is neither
            // RF burst nor video; every other case starts at 50 us.
            if ((m_AnalysisTimeSlotIndex == 1) && (m_TriggerSource != PhysicsEnums.TriggerSource.RFBurst) && (m_TriggerSource != PhysicsEnums.TriggerSource.Video))
            {
                dTSStartTime = 75e-6;
            }
            else
            {
                dTSStartTime = 50e-6;
            }

			// Compute Start time point of the time slots window
			winLenA = (int)Math.Ceiling(dTSStartTime / m_AcquisitionTime * m_AcquisitionPoints);		// +++ M9420 br 7.5.2 4 Starting_Power 14426.
			if (winLenA < 0)
				winLenA = 0;

			// Compute Stop time point of the time slots window
			winLenB = (int)Math.Floor((dTSStartTime + TS_SINGLE_TIME[m_AnalysisTimeSlotIndex]) / m_AcquisitionTime * m_AcquisitionPoints);
			if (winLenB > m_IQData_MagSqr.Length)
				winLenB = m_IQData_MagSqr.Length;
			// A slot that rounds to nothing collapses to one point, which the < 2 check below
			// treats as no slot found.
			if (winLenB < winLenA)
				winLenB = winLenA;

			// Compute Single Time Slot width and the CenterPoint
			m_FullBurstCenterPoint = (winLenA + winLenB) / 2;
			m_FullBurstPoints = winLenB - winLenA + 1;

			// Notify the user that burst could not be found within the given window
			// +++ 2011-01-14 GPIB Test M9420_7_Standard_Mode_7.5.2_1_Starting_Power_Error_11631. Use <2 to check no width.
			if (m_FullBurstPoints < 2)
			{
				m_FullBurstWidth = 0;
				m_FullBurstStartPoint = 0;
				m_FullBurstStopPoint = 0;
				m_FullBurstCenterPoint = 0;
				m_FullBurstWidthSum = 0;
				m_CurrentOutputPwr_Averaged = INVALID_RESULT;
				return;
			}

			m_FullBurstWidthSum = 0;
			for (int k = winLenA; k < winLenB; k++)
			{
				m_FullBurstWidthSum = m_FullBurstWidthSum + m_IQData_MagSqr[k];
			}

			// assig results
			m_FullBurstWidth = m_SampleInterval * m_FullBurstPoints;
			m_FullBurstStartPoint = winLenA;
			m_FullBurstStopPoint = winLenB;
		}



		/// <summary>
		/// Automatic burst width: the width, window and mean power all come from the first
		/// threshold crossing found by GetFullBurstWidthParams, or in TD-SCDMA mode from the joined
		/// bursts found by GetFullBurstWidthParamsTdscdma.
		/// </summary>
		private void CalculateMeasuredBurstWidthAuto()
		{
			if (m_MeasModeTdscdma)
				GetFullBurstWidthParamsTdscdma();
			else
				GetFullBurstWidthParams();

			// Notify the user that burst could not be found within the given window
			// +++ 2011-01-14 GPIB Test M9420_7_Standard_Mode_7.5.2_1_Starting_Power_Error_11631. Use <2 to check no width.
			if (m_FullBurstPoints < 2)
			{
				m_MeasuredBurstPoints = 0;
				m_MeasuredBurstWidth = 0;
				m_MeasuredBurstWidthStartTime = 0;
				m_MeasuredBurstWidthStopTime = 0;
				m_CurrentOutputPwr_Averaged = INVALID_RESULT;
				m_IsBurstFound = false;
				return;
			}

			// assign all results
			m_MeasuredBurstPoints = m_FullBurstPoints;
			m_MeasuredBurstWidth = m_FullBurstWidth;
			m_MeasuredBurstWidthStartTime = m_SampleInterval * m_FullBurstStartPoint;
			m_MeasuredBurstWidthStopTime = m_MeasuredBurstWidthStartTime + m_MeasuredBurstWidth;
			// Outside TD-SCDMA mode the sum counts samples from the burst start up to but not
			// including the first sample below threshold, which equals m_FullBurstPoints.
			m_CurrentOutputPwr_Averaged = m_FullBurstWidthSum / m_MeasuredBurstPoints;
			m_CurrentOutputPwr_Averaged = ConvertToLog10(m_CurrentOutputPwr_Averaged);
			m_IsBurstFound = true;
		}



		/// <summary>
		/// Manual burst width: the burst center is still detected automatically, but the window is
		/// BurstWidthInput wide, centred on that point and shifted to start at 0 or end at
		/// AcquisitionTime when it would overrun either edge.
		/// </summary>
		private void CalculateMeasuredBurstWidthManual()
		{
			GetFullBurstWidthParams();

			// Notify the user that burst could not be found within the given window.
			// +++ 2011-01-14 GPIB Test M9420_7_Standard_Mode_7.5.2_1_Starting_Power_Error_11631. Use <2 to check no width.
			if (m_FullBurstPoints < 2)
			{
				// The requested width is still reported when no burst is found, so the display can
				// show the entered value.
				m_MeasuredBurstWidth = m_BurstWidthInput;
				m_MeasuredBurstPoints = 0;
				m_MeasuredBurstWidthStartTime = 0;
				m_MeasuredBurstWidthStopTime = 0;
				m_CurrentOutputPwr_Averaged = INVALID_RESULT;
				m_IsBurstFound = false;
				return;
			}

			m_MeasuredBurstWidth = m_BurstWidthInput;
			int winLenA = 0;
			int winLenB = 0;

			// m_FullBurstCenterPoint value is always the burst's center.
			double burstCenterTime = m_FullBurstCenterPoint * m_SampleInterval;
			if (m_MeasuredBurstWidth / 2 > burstCenterTime)					// start at beginning
			{
				m_MeasuredBurstWidthStartTime = 0;
				m_MeasuredBurstWidthStopTime = m_MeasuredBurstWidth;
				winLenA = 0;
				winLenB = (int)(m_MeasuredBurstWidthStopTime * m_SampleRate);
				m_MeasuredBurstPoints = winLenB - winLenA + 1;
			}
			else if (m_MeasuredBurstWidth / 2 > m_AcquisitionTime - burstCenterTime)	// end at end
			{
				m_MeasuredBurstWidthStartTime = m_AcquisitionTime - m_MeasuredBurstWidth;
				m_MeasuredBurstWidthStopTime = m_AcquisitionTime;
				// Example: 10000 points at 10 MHz with a 200 us width gives winLenA = 10000 - 2000
				// = 8000 and winLenB = 10000, so the sum reads up to index 9999.
				winLenA = m_AcquisitionPoints - (int)(m_MeasuredBurstWidth * m_SampleRate);
				if (winLenA < 0)
					winLenA = 0;
				winLenB = m_AcquisitionPoints;
				m_MeasuredBurstPoints = winLenB - winLenA + 1;
			}
			else
			{
				m_MeasuredBurstWidthStartTime = burstCenterTime - m_MeasuredBurstWidth / 2;
				m_MeasuredBurstWidthStopTime = m_MeasuredBurstWidthStartTime + m_MeasuredBurstWidth;
				winLenA = (int)(m_MeasuredBurstWidthStartTime * m_SampleRate);
				winLenB = (int)(m_MeasuredBurstWidthStopTime * m_SampleRate);
				m_MeasuredBurstPoints = winLenB - winLenA + 1;
			}

			double tmpSumLin = 0;
			// Caps the span at the trace length. This does not stop winLenA + span from passing
			// the end when winLenA is greater than zero.
			if (winLenB - winLenA > m_IQData_MagSqr.Length)
			{
				winLenB = winLenA + (m_IQData_MagSqr.Length);
			}
			for (int k = winLenA; k < winLenB; k++)
			{
				tmpSumLin = tmpSumLin + m_IQData_MagSqr[k];
			}

			// assig results
			m_CurrentOutputPwr_Averaged = tmpSumLin / m_MeasuredBurstPoints;
			m_CurrentOutputPwr_Averaged = ConvertToLog10(m_CurrentOutputPwr_Averaged);
			m_IsBurstFound = true;
		}

		/// <summary>
		/// Finds the first rising threshold crossing after index 0 and the last sample above
		/// threshold before the next falling crossing. The sum adds every above-threshold sample
		/// from the start up to that stop.
		/// </summary>
		private void GetFullBurstWidthParams()
		{
			bool foundFirst0_1 = false;
			int winLenA = 0;
			int winLenB = 0;
			m_FullBurstWidthSum = 0;
			m_CurrentOutputPwr_Averaged = INVALID_RESULT;
			m_IsBurstFound = false;

			m_FullBurstPoints = 0;

			// check for the start and stop based on threshold
			for (int k = 0; k < m_IQData_MagSqrLog.Length; k++)
			{
				// Index 0 is skipped because the rising-edge test reads the sample before k.
				if (k == 0)
					continue;

				// below threshold ?
				if (m_IQData_MagSqrLog[k] < m_ThresholdLevelAbs)
				{
					if (foundFirst0_1)
						winLenB = k - 1;	// stop the loop !!!!
				}

				// above threshold
				else
				{
					// A burst start needs a real low-to-high transition, so a trace already above
					// threshold at index 0 does not start a burst until it has dipped below.
					if ((m_IQData_MagSqrLog[k - 1] < m_ThresholdLevelAbs) && (winLenB == 0) && (foundFirst0_1 == false))
					{
						foundFirst0_1 = true;
						winLenA = k;
					}

					// Using winLenA != 0 as the 'started' flag works only because a start is never
					// recorded at index 0.
					if ((winLenA != 0) && (winLenB == 0))
					{
						m_FullBurstWidthSum = m_FullBurstWidthSum + m_IQData_MagSqr[k];
					}
				}

				if (winLenB != 0)
					break;	// over !!!!!
			}

			// Set other results
			m_FullBurstCenterPoint = (winLenA + winLenB) / 2;

			// Wrong condition, STOP point should > START point !!!!
			// no burst found
			if (winLenA > winLenB)
				winLenB = winLenA;	// all width should = 1, start width = last width
			// Example: start 100 and first sample below threshold at 151 gives winLenB 150 and 51
			// points.
			m_FullBurstPoints = winLenB - winLenA + 1;


			// Notify the user that burst could not be found within the given window
			// +++ 2011-01-14 GPIB Test M9420_7_Standard_Mode_7.5.2_1_Starting_Power_Error_11631. Use <2 to check no width.
			if (m_FullBurstPoints < 2)
			{
				m_FullBurstWidth = 0;
				m_FullBurstStartPoint = 0;
				m_FullBurstStopPoint = 0;
				m_FullBurstCenterPoint = 0;
				return;
			}

			m_FullBurstWidth = m_SampleInterval * m_FullBurstPoints;
			m_FullBurstStartPoint = winLenA;
			m_FullBurstStopPoint = winLenB;

		}

		/// <summary>
		/// Multi-burst search for TD-SCDMA. Bursts whose gap is at most 125 us are joined, up to 32
		/// segments. The joined span is then widened or narrowed to where the power crosses 6 dB
		/// below its mean.
		/// </summary>
		private void GetFullBurstWidthParamsTdscdma()
		{
			int[] iBurstStartPoints = new int[32];
			int[] iBurstStopPoints = new int[32];

			int winLenA = 0;
			int winLenB = 0;

			m_FullBurstWidthSum = 0;
			m_CurrentOutputPwr_Averaged = INVALID_RESULT;
			m_IsBurstFound = false;
			m_FullBurstPoints = 0;
			m_FullBurstStartPoint = 0;
			m_FullBurstStopPoint = 0;
			m_FullBurstCenterPoint = 0;

			// Determine burst end
			int currentEndP = getBurstStopPoint(0);
			// Finding a stop before a start tells whether the acquisition begins inside a burst.
			// If the start comes after that stop, the stop belongs to a partial burst and is
			// discarded.
			if (currentEndP < 0)
			{
				m_FullBurstPoints = 0;
				m_FullBurstWidth = 0;
				m_FullBurstStartPoint = 0;
				m_FullBurstStopPoint = 0;
				m_FullBurstCenterPoint = 0;
				return;
			}

			// Determine burst start after burst end
			int currentStartP = getBurstStartPoint(0);
			if (currentStartP < 0)
			{
				m_FullBurstPoints = 0;
				m_FullBurstWidth = 0;
				m_FullBurstStartPoint = 0;
				m_FullBurstStopPoint = 0;
				m_FullBurstCenterPoint = 0;
				return;
			}

			// Check if burst start or burst end comes first
			if (currentStartP < currentEndP)
			{
				winLenA = currentStartP;
				winLenB = currentEndP;
			}
			else
			{
				// Determine burst end after burst start
				int iFirstStopPoint = getBurstStopPoint(currentStartP);
				if (iFirstStopPoint < 0)
				{
					m_FullBurstPoints = 0;
					m_FullBurstWidth = 0;
					m_FullBurstStartPoint = 0;
					m_FullBurstStopPoint = 0;
					m_FullBurstCenterPoint = 0;
					return;
				}
				winLenA = currentStartP;
				winLenB = iFirstStopPoint;
			}
			bool bHitAfterDetect = false;
			if ((winLenA > 0) && (winLenB > 0))
			{
				iBurstStartPoints[0] = winLenA;
				iBurstStopPoints[0] = winLenB;

                #region ----------- Concatenate the two burst -------------
                // 125 us expressed in samples; a later start within this many points of the
                // previous stop counts as the same burst.
                int maxBitWidth = (int)(125E-6 / m_SampleInterval);

				int iSelfStopCondition = 0;
				for (iSelfStopCondition = 1; iSelfStopCondition < 32; iSelfStopCondition++)
				{
					int tempStart = getBurstStartPoint(iBurstStopPoints[iSelfStopCondition - 1]);
					iBurstStartPoints[iSelfStopCondition] = (tempStart >= 0) ? tempStart : 0;

					int tempStop = getBurstStopPoint(iBurstStartPoints[iSelfStopCondition]);
					iBurstStopPoints[iSelfStopCondition] = (tempStop >= 0) ? tempStop : 0;
					// When neither a next start nor a next stop is found, the loop index steps
					// back to the last accepted segment and the search ends.
					if ((tempStart <= 0) && (tempStop <= 0))
					{
						iSelfStopCondition--;
						break;
					}

					// Same guard width as getBurstStartPoint and getBurstStopPoint: 12.5 us in
					// samples plus one. Edges this close to either end of the trace cannot be
					// confirmed.
					int iNoiseFloorFilter = 1 + (int)(Math.Floor(12.5E-6 * m_SampleRate));
					if ((iBurstStartPoints[iSelfStopCondition] <= iNoiseFloorFilter) || (iBurstStopPoints[iSelfStopCondition] <= iNoiseFloorFilter))
					{
						// A short gap followed by an edge that cannot be confirmed means the burst
						// runs into the trace boundary. The whole detection is then discarded by
						// bHitAfterDetect below.
						if ((iBurstStopPoints[iSelfStopCondition] <= iNoiseFloorFilter) && (iBurstStartPoints[iSelfStopCondition] - iBurstStopPoints[iSelfStopCondition - 1] <= maxBitWidth))
							bHitAfterDetect = true;
						iBurstStartPoints[iSelfStopCondition] = 0;
						iBurstStopPoints[iSelfStopCondition] = 0;
						iSelfStopCondition--;
						break;
					}

					if ((iBurstStartPoints[iSelfStopCondition] >= (m_IQData_MagSqrLog.Length - iNoiseFloorFilter)) || (iBurstStopPoints[iSelfStopCondition] >= (m_IQData_MagSqrLog.Length - iNoiseFloorFilter)))
					{
						if ((iBurstStartPoints[iSelfStopCondition] >= (m_IQData_MagSqrLog.Length - iNoiseFloorFilter)) && (iBurstStartPoints[iSelfStopCondition] - iBurstStopPoints[iSelfStopCondition - 1] <= maxBitWidth))
							bHitAfterDetect = true;
						iBurstStartPoints[iSelfStopCondition] = 0;
						iBurstStopPoints[iSelfStopCondition] = 0;
						iSelfStopCondition--;
						break;
					}

					// Determined that burst stop occurs before burst start, thus exit the loop
					if (iBurstStartPoints[iSelfStopCondition] >= iBurstStopPoints[iSelfStopCondition])
					{
						iBurstStartPoints[iSelfStopCondition] = 0;
						iBurstStopPoints[iSelfStopCondition] = 0;
						iSelfStopCondition--;
						break;
					}

					// Exit the loop if the distance between the start current and previous stop point > maxBitWidth
					if (iBurstStartPoints[iSelfStopCondition] - iBurstStopPoints[iSelfStopCondition - 1] <= maxBitWidth)
					{
						iSelfStopCondition--;
						// Merge step: the previous segment takes this segment's stop, and the slot
						// is cleared so the next pass reuses the same index.
						iBurstStopPoints[iSelfStopCondition] = iBurstStopPoints[iSelfStopCondition + 1];
						iBurstStartPoints[iSelfStopCondition + 1] = 0;
						iBurstStopPoints[iSelfStopCondition + 1] = 0;
					}
					else
					{
						iBurstStartPoints[iSelfStopCondition] = 0;
						iBurstStopPoints[iSelfStopCondition] = 0;
						iSelfStopCondition--;
						break;
					}

				}

				// This is reached only if all 32 slots are used without an exit. The count then
				// ends at 32, which would be past the arrays, so no burst is reported instead.
				if (iSelfStopCondition >= 32)
				{
					winLenA = 0;
					winLenB = 0;
				}
				else
				{
					winLenA = iBurstStartPoints[0];
					winLenB = iBurstStopPoints[iSelfStopCondition];
				} 
                #endregion
			}

			if (bHitAfterDetect == true)
			{
				winLenA = 0;
				winLenB = 0;
			}

			// Check is there any data in current slot
			m_FullBurstPoints = winLenB - winLenA + 1;

			// Notify the user that burst could not be found within the given window
            if (m_FullBurstPoints < 2)
			{
				m_FullBurstWidth = 0;
				m_FullBurstStartPoint = 0;
				m_FullBurstStopPoint = 0;
				m_FullBurstCenterPoint = 0;
				m_FullBurstWidthSum = 0;
				m_FullBurstPoints = 0;
				return;
			}
			m_FullBurstWidth = m_SampleInterval * m_FullBurstPoints;
			m_FullBurstStartPoint = winLenA;
			m_FullBurstStopPoint = winLenB;
			m_FullBurstCenterPoint = (winLenA + winLenB) / 2;

			m_FullBurstWidthSum = 0;
			for (int k = m_FullBurstStartPoint; k < m_FullBurstStopPoint; k++)
			{
				m_FullBurstWidthSum = m_FullBurstWidthSum + m_IQData_MagSqr[k];
			}

            #region------------Expand to N dB of the sum of burst power-------------
			// Moves both edges to the samples where power crosses 6 dB below the mean in-burst
			// power. This makes the reported width follow the burst's actual shape rather than the
			// threshold.
			getBurstNdbWidthPoints(-6);
			if (m_FullBurstStartPoint == -1 || m_FullBurstStopPoint == -1)
			{
				m_FullBurstWidth = 0;
				m_FullBurstStartPoint = 0;
				m_FullBurstStopPoint = 0;
				m_FullBurstCenterPoint = 0;
				m_FullBurstWidthSum = 0;
				return;
			}

			// update
			m_FullBurstPoints = m_FullBurstStopPoint - m_FullBurstStartPoint + 1;
			m_FullBurstWidth = m_SampleInterval * m_FullBurstPoints;
			m_FullBurstCenterPoint = (m_FullBurstStartPoint + m_FullBurstStopPoint) / 2;

			// update
			m_FullBurstWidthSum = 0;
			for (int k = m_FullBurstStartPoint; k < m_FullBurstStopPoint; k++)
			{
				m_FullBurstWidthSum = m_FullBurstWidthSum + m_IQData_MagSqr[k];
			}
            #endregion
		}

		// Search for the start point of the in-band burst
		private int getBurstStartPoint(int searchFromPoint)
		{
			// A start must have every one of the preceding iNoiseFloorFilter samples below
			// threshold. The search begins at the filter width so that lookback never goes below
			// index 0. Example: 10 MHz gives 1 + 125 = 126 samples.
			int iNoiseFloorFilter = 1 + (int)Math.Floor(12.5E-6 * m_SampleRate);	// +++ 2011-03-07 MultiRelease_4085.
			if (searchFromPoint < iNoiseFloorFilter)
				searchFromPoint = iNoiseFloorFilter;
			int index = -1;

			for (index = searchFromPoint; index < m_IQData_MagSqrLog.Length; index++)
			{
				if (m_IQData_MagSqrLog[index] > m_ThresholdLevelAbs)
				{
					// Filter out signal peaks which are bounded within the noise floor filter width before them.
					bool boAcceptStart = true;
					for (int tmpIndex = index - 1; tmpIndex >= index - iNoiseFloorFilter; tmpIndex--)
					{
						boAcceptStart = (m_IQData_MagSqrLog[tmpIndex] < m_ThresholdLevelAbs) && boAcceptStart;
						if (boAcceptStart == false)
						{
							break;
						}
					}
					if (boAcceptStart)
						return index;
				}
			}

			return -1;
		}

		// Search for the end point of the in-band burst
		private int getBurstStopPoint(int searchFromPoint)
		{
			int iNoiseFloorFilter = 1 + (int)Math.Floor(12.5E-6 * m_SampleRate);	// +++ 2011-03-07 MultiRelease_4085.
			int index = -1;

			// The scan ends early enough that the forward check after a candidate stays inside the
			// trace. A candidate is accepted when the next iNoiseFloorFilter - 1 samples also stay
			// below threshold.
			for (index = searchFromPoint; index < m_IQData_MagSqrLog.Length - iNoiseFloorFilter; index++)
			{
				if (m_IQData_MagSqrLog[index] < m_ThresholdLevelAbs)
				{
					// Filter out signal valleys which are bounded within the noise floor filter width after them.
					int iSearchStopPoint = index + iNoiseFloorFilter;
					bool boAcceptStop = true;
					for (int tmpIndex = index + 1; tmpIndex < iSearchStopPoint; tmpIndex++)
					{
						boAcceptStop = (m_IQData_MagSqrLog[tmpIndex] < m_ThresholdLevelAbs) && boAcceptStop;
						if (boAcceptStop == false)
						{
							break;
						}
					}
					if (boAcceptStop)
						return index;
				}
			}
			return -1;
		}

		private void getBurstNdbWidthPoints(int NdbValue)
		{
			int index;
			// The mask is the mean linear power in dBm minus |NdbValue|. A mean that is zero or
			// negative gets -999, so the edges walk outward until they leave the trace.
			double burstNdbWidthMaskLog = m_FullBurstWidthSum / m_FullBurstPoints;
			if (burstNdbWidthMaskLog > 0)
				burstNdbWidthMaskLog = ConvertToLog10(burstNdbWidthMaskLog);
			else
				burstNdbWidthMaskLog = -999;

			burstNdbWidthMaskLog = burstNdbWidthMaskLog - Math.Abs(NdbValue);
			bool boResult;

			// If the start sample is above the mask, walk left to the last sample below it.
			// Otherwise walk right to the first sample above it and step back one, so the start
			// lands on the sample just below the mask in both cases. Running off the trace marks
			// the edge -1.
			if (m_FullBurstStartPoint > -1)
			{
				index = m_FullBurstStartPoint;
				boResult = true;

				if (m_IQData_MagSqrLog[index] > burstNdbWidthMaskLog)
				{
					while (m_IQData_MagSqrLog[index] > burstNdbWidthMaskLog)
					{
						index--;
						if (index < 0)
						{
							boResult = false;
							break;
						}
					}
				}

				else
				{
					while (m_IQData_MagSqrLog[index] < burstNdbWidthMaskLog)
					{
						index++;
						if (index > m_IQData_MagSqrLog.Length - 1)
						{
							boResult = false;
							break;
						}
					}
					index--;
				}
				if (boResult == true)
					m_FullBurstStartPoint = index;
				else
					m_FullBurstStartPoint = -1;	// Cannot find burstWidthN points
			}

			// The mirror of the start search: the stop ends on the first sample below the mask
			// after the burst.
			if (m_FullBurstStopPoint != -1)
			{
				index = m_FullBurstStopPoint;
				boResult = true;

				// 6.3.8 Test M9420_15_Standard_Mode_7.9.4.2.2_7_Synchronized_Symbol_Rate_31336.
				if (m_IQData_MagSqrLog[index] > burstNdbWidthMaskLog)
				{
					while (m_IQData_MagSqrLog[index] > burstNdbWidthMaskLog)
					{
						index++;
						if (index > m_IQData_MagSqrLog.Length - 1)
						{
							boResult = false;
							break;
						}
					}
				}
				else
				{
					while (m_IQData_MagSqrLog[index] < burstNdbWidthMaskLog)
					{
						index--;
						if (index < 0)
						{
							boResult = false;
							break;
						}
					}
					index++;	// exclude first min point
				}
				if (boResult == true)
					m_FullBurstStopPoint = index;
				else
					m_FullBurstStopPoint = -1;	// Cannot find burstWidthN points
			}
		}

		/// <summary>
		/// Call this method to make sure all private variables are initialized
		/// before use.
		/// </summary>
		public void InitializeVariables()
		{
			m_AboveThresholdPts = 0;
			m_FullBurstWidth = 0;
			m_MeasuredBurstWidth = 0;
			m_MeasuredBurstPoints = 0;
			m_AboveThresholdPts = 0;
			m_MeasuredBurstWidthStartTime = 0;
			m_MeasuredBurstWidthStopTime = 0;
			m_CurrentMaxValueInTrace = double.MinValue;
            m_CurrentMinValueInTrace = double.MaxValue;
		}

		// Core API has no LOG10 interface available, add to get compatibility.
		// Input in voltSqrd, output in dBm.
		private void ConvertToLog10(ArraySegmentEx<float> linear, ArraySegmentEx<float> output)
		{
		    double gain = ActiveInput.GetVoltsSqToDbm();

            for (int i = 0; i < linear.Length; i++)
            {
                // float.Epsilon keeps Log10 finite for an all-zero sample, so a silent sample maps
                // to a very low dBm value instead of negative infinity.
                var tmpVal = 10 * Math.Log10(Math.Max(linear[i], float.Epsilon)) + gain;

                output[i] = (float)tmpVal;
            }
		}

		// Core API has no LOG10 interface available, add to get compatibility.
		// Input in voltSqrd, output in dBm.
		private double ConvertToLog10(double linear)			
		{
		    double gain = ActiveInput.GetVoltsSqToDbm();
		    double dblTmpVal = 10 * Math.Log10(linear) + gain;
			return dblTmpVal;
		}
	}
}
