using System;
using System.Diagnostics;
using Agilent.Common.MemoryManager;
using Agilent.SA.BackusDsp;
using Agilent.SA.GpsaTypes;
using Agilent.SA.InstInterfaces;
using Agilent.SA.SystemInternal;
using Agilent.SA.Types;
namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
	/// <summary>
	/// Runs the forward and inverse transforms for power-versus-time on complex data held as
	/// interleaved I/Q floats, so every length in floats is twice the length in points.
	/// </summary>
	public class PvtFftConductor : ArrayManagementBase
	{
		#region Private Fields

		private DspVector m_dspVector = null;
		private ArraySegmentEx<float> m_rawData = null;
		private int m_fftLengthInPoints;
		private readonly int MAX_FFT_POINTS;
		private double m_alphaForTukeyWindow;
		private WindowType m_windowShape;
		private int m_iFftLength;
		private int m_numberOfValidPoints;
		// The ratio between the length of the input waveform and the
		// length of the zero-padded waveform
		private double m_windowZeroPadRatio = 0;

		private ArraySegmentEx<float> m_fftData;
		private ArraySegmentEx<float> m_calcData = null;
		private double m_zeroPaddedDataLength = 0;
		private ArraySegmentEx<float> m_iFftData;
	
		public ArraySegmentEx<float> RawData 
		{
			get { return m_rawData; }
			set { m_rawData = value; }
		}

		public int FftLengthInPoints { set { m_fftLengthInPoints = value; } }
		public double AlphaForTukeyWindow {set { m_alphaForTukeyWindow = value; }}
		public WindowType WindowShape {set { m_windowShape = value; }}
		public int IFftLength {set { m_iFftLength = value; }}
		public int NumberOfValidPoints {set { m_numberOfValidPoints = value; }}

		public double WindowZeroPadRatio { get { return m_windowZeroPadRatio; } }
		#endregion

		#region Constructor
		public PvtFftConductor(int max_fft_points) 
		{
			MAX_FFT_POINTS = max_fft_points;

			m_calcData = new ArraySegmentEx<float>();
			m_fftData = new ArraySegmentEx<float>();
			m_iFftData = new ArraySegmentEx<float>();
		}
		#endregion

		#region Core Processing

		protected override void OnAllocateArraySegments(object sender, EventArgs args)
		{
			base.OnAllocateArraySegments(sender, args);

			// Each buffer holds MAX_FFT_POINTS complex points, two floats per point.
			AllocSegment(m_calcData, MAX_FFT_POINTS * 2);
			AllocSegment(m_fftData, MAX_FFT_POINTS * 2);
			AllocSegment(m_iFftData, MAX_FFT_POINTS * 2);
		}

		protected override void Dispose(bool disposing)
		{
			// The DSP vector is created lazily on the first forward transform, so it may still be
			// null here.
			if (disposing && m_dspVector != null)	
			{	
				m_dspVector.Dispose();
			}
			m_dspVector = null;
			base.Dispose(disposing);
		}
		
		public ArraySegmentEx<float> GoForward()
		{
			ExecuteFft();
			return m_fftData;
		}

		/// <summary>
		/// Needs a forward transform to have run first, because the DSP vector is only created in
		/// ExecuteFft; before that the call fails inside the try block and is only logged.
		/// </summary>
		public ArraySegmentEx<float> GoInvers()
		{
			ExecuteIFft();
			return m_iFftData;
		}

		public void PrepareResources() 
		{
			// Restores the working buffer to full size after ReleaseResources shrank it to zero.
			m_calcData.Resize(MAX_FFT_POINTS * 2);
		}

		public void ReleaseResources() 
		{
			m_fftData.Resize(0);
			m_iFftData.Resize(0);
			m_calcData.Resize(0);

			if (m_dspVector != null)
			{
				m_dspVector.Clear();
			}
		}

		/// <summary>
		/// Performs FFT on the data provided by RawData and places the results in
		/// the array FftData.
		/// </summary>
		private void ExecuteFft()
		{
			try
			{	
				if (m_dspVector == null)
				{
					m_dspVector = new DspVector(m_calcData);
				}

				// Clamps the requested length so the padded data fits the buffers sized by
				// MAX_FFT_POINTS.
				if (m_fftLengthInPoints > MAX_FFT_POINTS)
				{
					m_fftLengthInPoints = MAX_FFT_POINTS;
				}
				// Prepare the DspVector for calculation using the raw data.
				double dataLength = m_rawData.Length;

				// RawData length is in floats; it must not exceed MAX_FFT_POINTS * 2 or the copy
				// overruns m_calcData.
				m_rawData.CopyTo(m_calcData, 
								 0, 
								 0, 
								 (int)dataLength);
				m_dspVector.SetData(m_calcData, true, (int)dataLength/2);
				m_dspVector.IsComplex = true;
				Int32 control = (Int32)WindowCorrType.WindowCorrFactorOff;
				// The Tukey window is applied before zero padding, so only the captured samples
				// are tapered.
				m_dspVector.Inplace_WindowTukey(m_alphaForTukeyWindow, (WindowCorrType)control);
				m_dspVector.Points = ((Int32)dataLength/2);

				Int32 zeroPadType = (Int32) ZeroPadType.ZeroPadAppend;
				// Pads only when the captured length differs from the requested length; for
				// example 1000 floats (500 points) with a 512-point FFT appends 12 zero points.
				if (dataLength != (m_fftLengthInPoints*2))
				{
					m_dspVector.Inplace_ZeroPad2(m_fftLengthInPoints, (ZeroPadType)zeroPadType );
				}

				// Update m_zeroPaddedDataLength
				m_zeroPaddedDataLength = m_dspVector.Points*2;
				// A ratio below 1 means zero padding was added; 1000 floats padded to 1024 gives
				// about 0.977.
				m_windowZeroPadRatio = dataLength / m_zeroPaddedDataLength;
			
				int fftLen = (Int32)(m_zeroPaddedDataLength/2.0);
				// Takes the ceiling of log2 and compares it back, which only matches for exact
				// powers of two; 512 gives n = 9, while 500 gives n = 9 and 2^9 = 512, so the DFT
				// is used.
				int n = (Int32)Math.Ceiling(Math.Log(fftLen, 2.0));
				if (fftLen == (Int32)Math.Pow(2.0, n))
				{
					// Use the FFT algorithm
					m_dspVector.Inplace_FFT(DirectionType.Forward);
				}
				else
				{
					// Use the DFT algorithm
					m_dspVector.Inplace_DFT(DirectionType.Forward);
				}

				// Swap the two halves of the data so that the 
				// center of the spectrum is in the middle of the array.
				m_dspVector.Inplace_SwapHalves();

				// Copy only magnitude part of samples. 
				// SA doesn't show pahse data but stores it in memory.
				int copyLength = m_dspVector.Points *2;
				m_dspVector.ArraySegmentFloat.CopyTo(m_fftData, 0, 0, copyLength, true);

			}
			catch (Exception ex)
			{
				// Errors are only logged, so callers get the previous contents of m_fftData when
				// the transform fails.
				MessageLogger.Instance.Publish("OrfsFftConductor.ExecuteFFT ", EventLogEntryType.Error, 
					ex.Message.ToString());
			}
		}

		/// <summary>
		/// Performs IFFT on the data provided by RawData and places the results in
		/// the array IFftData.
		/// </summary>
		private void ExecuteIFft()
		{
			try
			{	
				// Prepare the DspVector for calculation using the raw data.
				m_dspVector.SetData(RawData, true, m_numberOfValidPoints/2);

				// An odd count is rounded up before halving; for example 7 floats becomes 4
				// points. The SetData call above already used the unrounded 3.
				if (m_numberOfValidPoints % 2 != 0)
				{
					m_numberOfValidPoints++;
				}
				m_dspVector.Points = m_numberOfValidPoints/2;

				Int32 zeroPadType = (Int32) ZeroPadType.ZeroPadAppend;
				// Pads to m_iFftLength points; the inverse always uses the FFT path, so this
				// length is expected to be a power of two.
				m_dspVector.Inplace_ZeroPad2(m_iFftLength, (ZeroPadType)zeroPadType );

				m_dspVector.Inplace_FFT(DirectionType.Inverse);
				
				// Copy only magnitude part of samples. 
				// SA doesn't show pahse data but stores it in memory.
				int copyLength = m_dspVector.Points *2;
				m_dspVector.ArraySegmentFloat.CopyTo(m_iFftData, 0, 0, copyLength, true);
			}
			catch (Exception ex)
			{
				// As with the forward transform, a failure only logs, and m_iFftData keeps its
				// earlier contents.
				MessageLogger.Instance.Publish("OrfsFftConductor.ExecuteIFft ", EventLogEntryType.Error, 
					ex.Message.ToString());
			}
		}
		#endregion
	}

}
