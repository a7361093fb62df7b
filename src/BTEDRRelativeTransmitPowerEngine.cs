using System;


namespace Agilent.SA.MAC
{
    /// <summary>
    /// Engine to calculate the relative transmit power for EDR packets.
    /// The relative transmit power is the power difference between GFSK modulated
    /// and DPSK modulated power for EDR packets.
    /// </summary>
    public class BTEDRRelativeTransmitPowerEngine
    {
        #region constructor

        /// <summary>
        /// Constructor - initialize parameters to defaults. All parameters
        /// must be set by caller.
        /// Assumes FBT will allow entry of measurement percent parameters as integral values between 1 and 99, inclusive.
        /// </summary>
        public BTEDRRelativeTransmitPowerEngine()
        {            
            ResetResults();
            m_ErrorStatus = BTEnums.ErrorStatus.NoError;
        }
        #endregion

        #region public properties

        public Agilent.Common.MemoryManager.ArraySegmentEx<float> PowerV
        {
            get { return m_PowerV; }
            set { m_PowerV = value; }
        }

        public int Oversampling
        {
            set { m_Oversampling = value; }
        }

        public int BurstStart
        {
            set { m_BurstStart = value; }
        }

        public int EdrSync
        {
            set { m_EdrSync = value; }
        }

        public int BurstEnd
        {
            set { m_BurstEnd = value; }
        }

        public int BitsPerSymbol
        {
            set { m_BitsPerSymbol = value; }
        }

        public int GFSKMeasStartPercent
        {
            set { m_GFSKMeasStart = value; }
        }

        public int GFSKMeasStopPercent
        {
            set { m_GFSKMeasStop = value; }
        }

        public int DPSKMeasStartPercent
        {
            set { m_DPSKMeasStart = value; }
        }

        public int DPSKMeasStopPercent
        {
            set { m_DPSKMeasStop = value; }
        }

        public double GFSKAvgPower
        {
            get { return m_GFSKAvgPower; }
        }

        public double DPSKAvgPower
        {
            get { return m_DPSKAvgPower; }
        }

        public BTEnums.ErrorStatus ErrorStatus
        {
            get { return m_ErrorStatus; }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Execute transmit power calculation.  First calculates an updated
        /// average power for the GFSK portion of the packet, and then for the DPSK
        /// portion of the packet.
        /// </summary>
        public void ExecuteTask()
        {
            CalculateOutputPower();
        }
        #endregion

        #region private methods

        void CalculateOutputPower()
        {
            ResetResults();
            m_ErrorStatus = BTEnums.ErrorStatus.NoError;

            // verify parameters
            if (m_PowerV == null
                || m_GFSKMeasStart < 0.0
                || m_GFSKMeasStop < 0.0
                || m_DPSKMeasStart < 0.0
                || m_DPSKMeasStop < 0.0)
            {
                m_ErrorStatus = BTEnums.ErrorStatus.InvalidParameters;
                return;
            }
            
            int start = m_BurstStart;
            // GFSK modulated portion of the packet
            int span = 125 * m_Oversampling;
            // The GFSK window is a fixed 125-symbol span from burst start, scaled by the
            // percentages; with oversampling 4 and 20..80 percent, the window is samples start+100
            // through start+400.
            int measStart = (int)(m_GFSKMeasStart / 100.0 * span) + start;
            int measStop = (int)(m_GFSKMeasStop / 100.0 * span) + start;

            if ((m_PowerV == null) ||
                (measStart > measStop) ||
                (measStart < 0) ||
                (measStop >= m_PowerV.Length))
            {
                m_ErrorStatus = BTEnums.ErrorStatus.PayloadDataTooShort;
                return;
            }

            double normSum = 0.0;
            for (int n = measStart; n <= measStop; n++)
            {
                normSum += m_PowerV[n];
            }
            double outPowerNorm = ActiveInput.GetVoltsSqToDbm();
            // The mean is taken over the inclusive window (hence the +1) and converted from
            // squared volts to dBm with the active input's correction offset.
            m_GFSKAvgPower = 10.0 * Math.Log10(normSum / (measStop - measStart + 1)) + outPowerNorm;
            
            // DPSK modulated portion of the packet (EDR sync through end of burst)
            start = m_EdrSync;
            // The DPSK span runs from the EDR sync index to burst end, so its window scales with
            // each packet's own length rather than a fixed symbol count.
            span = m_BurstEnd - start;
            measStart = (int)(m_DPSKMeasStart / 100.0 * span) + start;
            measStop = (int)(m_DPSKMeasStop / 100.0 * span) + start;

            // Only the upper bound on the sample trace is checked; an inverted window or a
            // negative start also yields PayloadDataTooShort and leaves the DPSK result NaN while
            // the GFSK result stays set.
            if (measStart > measStop ||
                measStart < 0 ||
                measStop >= m_PowerV.Length)
            {
                m_ErrorStatus = BTEnums.ErrorStatus.PayloadDataTooShort;
                return;
            }

            normSum = 0.0;
            for (int n = measStart; n <= measStop; n++)
            {
                normSum += m_PowerV[n];
            }
            m_DPSKAvgPower = 10.0 * Math.Log10(normSum / (measStop - measStart + 1)) + outPowerNorm;
        }


        /// <summary>
        /// NaN marks a result as not computed; callers see NaN for any section skipped by an early
        /// return.
        /// </summary>
        void ResetResults()
        {
            m_GFSKAvgPower = double.NaN;
            m_DPSKAvgPower = double.NaN;
        }

        #endregion
        #region private data

        private const double AVG_POWER_INVALID = -999.0;
        
        // input parameters
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_PowerV;
        private int m_Oversampling;
        private int m_BurstStart;
        private int m_EdrSync;
        private int m_BurstEnd;
        private int m_BitsPerSymbol;
        /// <summary>
        /// Percent values are held as doubles so the scaling divides by 100.0 in floating point
        /// rather than truncating in integer arithmetic.
        /// </summary>
        private double m_GFSKMeasStart = 20.0; // these are specified instead of starting and ending bits because a FBT requirement is that they are
        private double m_GFSKMeasStop = 80.0; // changed under any packet type changes
        private double m_DPSKMeasStart = 20.0;
        private double m_DPSKMeasStop = 80.0;

        // calculated results
        private double m_GFSKAvgPower;
        private double m_DPSKAvgPower;
        private BTEnums.ErrorStatus m_ErrorStatus;
        #endregion
    }
}
