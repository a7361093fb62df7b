using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC.PowerStepMac
{
    /// <summary>
    /// ResultsConductor for PowerStep MAC.
    /// </summary>
	public class ResultsConductor
	{

		// input data
		private ArraySegmentEx<float> m_acqData;
		private double m_sampleInterval;
		private double m_sampleRate;

	    private int m_MaxAcqPoints = 4194304;

		public ArraySegmentEx<float> IQMagSqrLinTrace	{ get { return m_iqMagSqrLinTrace; } }
		private ArraySegmentEx<float> m_iqMagSqrLinTrace = new ArraySegmentEx<float>();

		public ArraySegmentEx<float> IQMagSqrLogTrace	{ get { return m_iqMagSqrLogTrace; } }
		private ArraySegmentEx<float> m_iqMagSqrLogTrace = new ArraySegmentEx<float>();

		public double SampleRate	{ get { return m_sampleRate; } }

		private ArrayManager<float> m_ArrayManager;


        /// <summary>
        /// Constructor for Power Step MAC ResultsConductor
        /// </summary>
        public ResultsConductor(ArrayManager<float> arrayManager, int maxAcqPoints)
		{
			m_ArrayManager = arrayManager;
		    m_MaxAcqPoints = maxAcqPoints;
		}

		/// <summary>
		/// To be called in every acq loop for each ActualData.
		/// Perform filtering and result calculation,
		/// </summary>		
		public void Go(ArraySegmentEx<float> acqData, double sampleInterval)
		{
			m_acqData = acqData;
			m_sampleInterval = sampleInterval;

			ExtractIQDataFromComplexData();
			CalculateSampleRate();
		}

		/// <summary>
		/// To be called in every acq loop.
		/// </summary>		
		public void PrepareResources()
		{
		    m_ArrayManager.AllocSegment(m_iqMagSqrLinTrace, m_MaxAcqPoints);
		    m_iqMagSqrLinTrace.Resize(0);
		    m_ArrayManager.AllocSegment(m_iqMagSqrLogTrace, m_MaxAcqPoints);
		    m_iqMagSqrLogTrace.Resize(0);
		}

		/// <summary>
		/// To be called at the end of each test id.
		/// </summary>
		public void ReleaseResources()
		{
            
		}

		/// <summary>
		/// Protected method to extract I and Q from complex data. Prepares the
		/// data for the results calculation.
		/// </summary>
		private void ExtractIQDataFromComplexData()
		{
			// The input is interleaved I,Q pairs, so the trace has half as many points as floats;
			// with an odd length the last float is ignored.
			int dataSize = m_acqData.Length / 2;

			// Resize result array to size of the acquired complex data
			// dataSize is number of I/Q pairs.
			m_iqMagSqrLinTrace.Resize(dataSize);
			m_iqMagSqrLogTrace.Resize(dataSize);

            double gain = ActiveInput.GetVoltsSqToDbm();
            
			for (int k = 0; k < dataSize; k++)
			{
				float I = m_acqData[k * 2];
				float Q = m_acqData[k * 2 + 1];
				m_iqMagSqrLinTrace[k] = (I * I + Q * Q);
			    // Unlike the standard mode path, a zero sample is not clamped here, so an all-zero
			    // I/Q pair produces negative infinity in the log trace.
			    double tmpVal = 10 * System.Math.Log10(m_iqMagSqrLinTrace[k]) + gain;
                m_iqMagSqrLogTrace[k] = (float)tmpVal;
			}
		}

		private void CalculateSampleRate()
		{
			// This runs after the traces are built, so a zero interval throws only after the
			// traces have been filled. SampleRate is not updated in that case.
			if (m_sampleInterval != 0)
				m_sampleRate = 1.0 / m_sampleInterval;
			else
			{
				System.Exception ex = new System.Exception("Sample Interval is 0. Is the SampleInterval variable set before calling the Go() method?");
				throw ex;
			}
		}
	}
}
