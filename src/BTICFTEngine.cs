using Agilent.Common.MemoryManager; 


namespace Agilent.SA.MAC
{
	/// <summary>
	/// Stand-alone engine to calculate the initial carrier frequency as the mean
	/// of the frequency deviation over the 4 symbols starting at the preamble.
	/// </summary>
	public class BTICFTEngine
	{
        #region constructor


        /// <summary>
        /// Constructor - initialize parameters to defaults. All parameters
        /// must be set by caller.
        /// </summary>
		public BTICFTEngine()
		{
            ResetResults();        
            m_ErrorStatus = BTEnums.ErrorStatus.NoError;
		}
		#endregion

        #region public properties

        public ArraySegmentEx<float> FreqModV
		{
			get { return m_FreqModV; }
			set { m_FreqModV = value; }
		}

		public int Oversampling
		{
			set { m_Oversampling = value; }
		}

		public int Preamble
		{
			set { m_Preamble = value; }
		}

		public double CarrierFreq
		{
			get { return m_CarrierFreq; }
		}

        public BTEnums.ErrorStatus ErrorStatus
        {
            get { return m_ErrorStatus; }
        }
		#endregion

		#region public methods

		/// <summary>
		/// Execute carrier frequency calculation.
		/// </summary>
		public void ExecuteTask()
		{
            CalculateCarrierFreq();
		}
		#endregion

		#region private methods

		void CalculateCarrierFreq()
		{
            m_CarrierFreq = double.NaN;
            m_ErrorStatus = BTEnums.ErrorStatus.NoError;

            double avgFreq = 0.0;

            int start = m_Preamble;
            // The window covers four symbols of samples starting at the preamble index; stop is
            // exclusive, so with oversampling 8 it averages 32 samples.
            int stop = m_Preamble + 4 * m_Oversampling;
            // Oversampling of zero passes this check and gives a zero-length window, which makes
            // the division below yield NaN.
            if ((m_FreqModV == null) || m_Preamble < 0 || stop > m_FreqModV.Length)
            {
                m_ErrorStatus = BTEnums.ErrorStatus.InvalidParameters;
                return;
            }


            for (int bit = start; bit < stop; bit++)
            {
                avgFreq += m_FreqModV[bit];
            }

            // The result is in the same units as the frequency trace, being a plain mean of its
            // samples.
            m_CarrierFreq = avgFreq / (stop - start);
        }

        void ResetResults()
        {
            m_CarrierFreq = double.NaN;
        }

        #endregion
		#region private data

        // input parameters
        private ArraySegmentEx<float> m_FreqModV;
		private int m_Oversampling;
		private int m_Preamble;

        // results
		private double m_CarrierFreq;
        private BTEnums.ErrorStatus m_ErrorStatus;

        #endregion
    }
}
