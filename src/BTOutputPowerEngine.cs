using System;

using Agilent.Common.MemoryManager;


namespace Agilent.SA.MAC
{
    /// <summary>
    /// Stand-alone engine to calculate average power in a region of the 
    /// burst.
    /// </summary>
    public class BTOutputPowerEngine
    {
        private const double AVG_POWER_INVALID = -999.0;

        public ArraySegmentEx<float> PowerV
        {
            set { m_PowerV = value; }
        }

        public int BurstStart
        {
            set { m_BurstStart = value; }
        }

        public int BurstEnd
        {
            set { m_BurstEnd = value; }
        }

        public int MeasStartPercent
        {
            set { m_MeasStart = value; }
        }

        public int MeasStopPercent
        {
            set { m_MeasStop = value; }
        }

        public double AvgPower
        {
            get { return m_AvgPower; }
        }

        public BTEnums.ErrorStatus ErrorStatus
        {
            get { return m_ErrorStatus; }
        }

        #region private data
        private ArraySegmentEx<float> m_PowerV;
        private int m_BurstStart;
        private int m_BurstEnd;
        private double m_AvgPower;
        private BTEnums.ErrorStatus m_ErrorStatus;
        private double m_MeasStart = 20; // these are specified instead of starting and ending bits because a FBT requirement is that they are
        private double m_MeasStop = 80; // changed under any packet type changes
        #endregion

        #region constructor
        /// <summary>
        /// Constructor - initialize parameters to defaults. All parameters
        /// must be set by caller.
        ///  FBT will allow entry of measurement percent parameters as integral values between 1 and 99, inclusive.
        /// </summary>
        public BTOutputPowerEngine()
		{
            m_AvgPower = AVG_POWER_INVALID;
            m_ErrorStatus = BTEnums.ErrorStatus.NoError;
		}
		#endregion

		#region public methods

		/// <summary>
		/// Execute power averaging.
		/// </summary>
		public void ExecuteTask()
		{
            CalculateOutputPower();
		}
		#endregion

		#region private methods

		void CalculateOutputPower()
		{
            m_AvgPower = AVG_POWER_INVALID;
            m_ErrorStatus = BTEnums.ErrorStatus.NoError;

            if (m_PowerV == null
                || m_BurstStart < 0
                || m_BurstEnd < 0)
            {
                m_ErrorStatus = BTEnums.ErrorStatus.InvalidParameters;
				return;
			}

            int start = m_BurstStart;
			// Unlike the EDR engine, the span is the whole burst, so the percentages apply to the
			// burst's actual length.
			int span = m_BurstEnd-start; 
			int measStart = (int) (m_MeasStart/100.0 * span) + start; 
			int measStop = (int) (m_MeasStop/100.0 * span) + start; 

			// Any window outside the trace is reported as InvalidParameters, with AvgPower left at
			// -999.
			if ((m_PowerV == null) || (measStart > measStop) || measStart < 0 || measStop >= m_PowerV.Length)
			{
				m_ErrorStatus = BTEnums.ErrorStatus.InvalidParameters;
                return;
			}

			double normSum = 0.0;
			for(int n = measStart; n <= measStop; n++)
			{
				normSum += m_PowerV[n];
			}

			double outPowerNorm = ActiveInput.GetVoltsSqToDbm();
			// The mean squared voltage over the inclusive window is converted to dBm; an all-zero
			// window gives negative infinity.
			m_AvgPower = 10.0 * Math.Log10(normSum/(measStop-measStart+1)) + outPowerNorm;
		}

		#endregion
    }
}
