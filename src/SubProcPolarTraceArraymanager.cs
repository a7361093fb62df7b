using System;
using Agilent.Common.MemoryManager;
using Agilent.TMFrameworkInternal;

namespace Agilent.SA.MAC
{
	public class SubProcPolarTraceArraymanager
	{
		#region Constants
		/// <summary>
		/// Equals exp(j·π/4); multiplying a sample by it turns the point 45 degrees
		/// counterclockwise, so (1, 0) becomes about (0.707, 0.707).
		/// </summary>
		private static readonly Complex Rot45Deg = EngMath.Exp(new Complex(0.0, 45.0 * System.Math.PI / 180.0));
		private const float ALPHA_VALUE = 0.22f;
		private const int COMBO_NUM = 6;
		/// <summary>
		/// Seven points are inserted between neighbouring chips, which gives 8 output points per
		/// chip.
		/// </summary>
		private const int INTERPOLATION_POINTS = 7;
		#endregion

		#region Member variables
		private static ArraySegmentEx<float> m_iFinalTraceV;
		private static ArraySegmentEx<float> m_qFinalTraceV;
		private static int m_pointsPerChip;
		private static int m_numOfInterpolationPoints;
		private static int m_numOfInterpolatedDataPoints;
		private static int m_numOfCombo;
		private static int m_numOfOneSideImpulseData;
		private static int m_numOfIniDataPoints;
		private static float m_scaleFactor;
		private static float m_alpha;
		private static float[] m_impulseData;
		private static int m_offsetPoints;
		private static int m_pointsDisplay;
		private static bool m_interpolationFlag;
		private static bool m_iqRotationFlag;
		private static bool m_iqBackTraceFlag;
		#endregion

		/// <summary>
		/// Exits with nothing changed if any of the six destination vectors is missing. Empty input
		/// traces empty the four display traces, while the interpolated buffers keep their old
		/// contents. The settings variables are unboxed with direct casts, so each must hold
		/// exactly a bool or an int.
		/// </summary>
		public static void CreateIqTrace(
			ArraySegmentEx<float> iTraceV, ArraySegmentEx<float> qTraceV, IVariables variables)
		{
			ArraySegmentEx<float> iCalculatedTraceV = variables["CalculatedITrace"].Value as ArraySegmentEx<float>;
			if (iCalculatedTraceV == null) return;

			ArraySegmentEx<float> qCalculatedTraceV = variables["CalculatedQTrace"].Value as ArraySegmentEx<float>;
			if (qCalculatedTraceV == null) return;

			ArraySegmentEx<float> iCalculatedFullTraceV = variables["CalculatedIFullTrace"].Value as ArraySegmentEx<float>;
			if (iCalculatedFullTraceV == null) return;

			ArraySegmentEx<float> qCalculatedFullTraceV = variables["CalculatedQFullTrace"].Value as ArraySegmentEx<float>;
			if (qCalculatedFullTraceV == null) return;

			ArraySegmentEx<float> iInterpolatedTraceV = variables["IInterpolatedTraceV"].Value as ArraySegmentEx<float>;
			if (iInterpolatedTraceV == null) return;

			ArraySegmentEx<float> qInterpolatedTraceV = variables["QInterpolatedTraceV"].Value as ArraySegmentEx<float>;
			if (qInterpolatedTraceV == null) return;

			// Bail out of function if either supplied trace is empty
			if (iTraceV.Length == 0 || qTraceV.Length == 0)
			{
				iCalculatedTraceV.Resize(0);
				qCalculatedTraceV.Resize(0);
				iCalculatedFullTraceV.Resize(0);
				qCalculatedFullTraceV.Resize(0);

				return;
			}

			// Reset to 0 so that CalcScaleFactor has a value to restore; InterpolateIQData then
			// sets the count that is actually used.
			m_numOfInterpolationPoints = 0;
			m_pointsPerChip = m_numOfInterpolationPoints + 1;
			m_numOfCombo = COMBO_NUM;  
			m_numOfIniDataPoints = iTraceV.Length;	 
			m_alpha = ALPHA_VALUE;
			
			m_interpolationFlag = (bool)variables["Interpolation"].Value;
			m_offsetPoints = (int)variables["IQPointsOffset"].Value ;
			m_pointsDisplay = (int)variables["IQPoints"].Value;
			m_iqRotationFlag = (bool)variables["IQRotation"].Value;
			m_iqBackTraceFlag = (bool)variables["IQBackTrace"].Value;

			CalcScaleFactor(iTraceV, qTraceV);
			InterpolateIQData(iTraceV, qTraceV, iInterpolatedTraceV, qInterpolatedTraceV);  
			SetupTraceForDisplay(iCalculatedTraceV,  qCalculatedTraceV,  iCalculatedFullTraceV, qCalculatedFullTraceV);
		}
		
		private static void CalcScaleFactor(ArraySegmentEx<float> iTraceV, ArraySegmentEx<float> qTraceV)
		{
			int numOfInterpolationPointsBackup  = m_numOfInterpolationPoints;
			int numOfInterpolationPoints;
			int scaleCycle;   
			int scaleLimit;
			int scaleUpperLimit;
			int numOfIniDataPoints;
			int numOfOneSideImpulseData;
			float[] impulseData;
			int iter;
			int impulseDataOffset;
			float sumi;
			float sumq;
			float coeff;
			
			float peak;
			m_scaleFactor = 1.0f;

			// setup trace
			m_numOfInterpolationPoints = INTERPOLATION_POINTS;
			SetImpulseData();
			numOfInterpolationPoints   = m_numOfInterpolationPoints;
			scaleCycle                 = m_numOfCombo;
			numOfIniDataPoints         = m_numOfIniDataPoints;
			impulseData                = m_impulseData;
			numOfOneSideImpulseData    = m_numOfOneSideImpulseData;
			m_numOfInterpolatedDataPoints = (numOfInterpolationPoints + 1) * (numOfIniDataPoints - 1) + 1;	

			for(int i = (numOfInterpolationPoints + 1)/2; 
				i < m_numOfInterpolatedDataPoints;
				i = i + (numOfInterpolationPoints + 1))
			{ 			
				iter = i / (numOfInterpolationPoints + 1);
				impulseDataOffset = i - iter * (numOfInterpolationPoints + 1);
				// These bounds keep iter + j inside 0..n-1: near the start the lower bound is
				// -iter, near the end the upper bound is n-iter-1, and elsewhere j runs from -5 to
				// 6.
				if(iter < scaleCycle - 1)
				{
					scaleLimit = -iter;
					scaleUpperLimit = Math.Min(scaleCycle, numOfIniDataPoints - iter - 1);

					peak = Math.Abs(iTraceV[iter]);
					
					if (peak < Math.Abs(qTraceV[iter]))
					{
						peak = Math.Abs(qTraceV[iter]);
					}
				}
				else if(iter > numOfIniDataPoints - scaleCycle - 1)
				{
					scaleLimit = -Convert.ToInt32(scaleCycle) + 1;
					scaleUpperLimit = numOfIniDataPoints - iter - 1;
					peak = Math.Abs(iTraceV[iter]);

					if (peak < Math.Abs(qTraceV[iter]))
					{
						peak = Math.Abs(qTraceV[iter]);
					}
				}
				else
				{
					scaleLimit = -Convert.ToInt32(scaleCycle) + 1;	
					scaleUpperLimit = scaleCycle;
					peak = Math.Abs(iTraceV[iter]);

					if (peak < Math.Abs(qTraceV[iter]))
					{
						peak = Math.Abs(qTraceV[iter]);
					}
				}
				if(peak > 1.0f)
				{
					sumi = 0f; sumq = 0f;
					for(int j = scaleLimit; j <= scaleUpperLimit; j++)
					{
						// Index offset - 8j + 48 selects the impulse value at distance offset/8 -
						// j chips; with offset 4 and j 0 that is entry 52, where t = 0.5.
						coeff = impulseData[impulseDataOffset - j * (numOfInterpolationPoints + 1) + numOfOneSideImpulseData];
						sumi += (iTraceV[iter + j] * coeff);
						sumq += (qTraceV[iter + j] * coeff);
					}
					float newScaleVal;
					newScaleVal = (Math.Abs(sumi) >
						Math.Abs(sumq))?(1.0f / Math.Abs(sumi)):(1.0f / Math.Abs(sumq));
					m_scaleFactor = (m_scaleFactor < newScaleVal)?m_scaleFactor:newScaleVal;
				}
			}
			m_numOfInterpolationPoints = numOfInterpolationPointsBackup;
		}

	
		/// <summary>
		/// Fills (points+1)·6·2+1 samples of the pulse from t = -6 to t = +6, which is 97 entries
		/// in steps of 1/8 for 7 points. Since 1/8 is exact in binary floating point, t reaches
		/// exactly 0 at index 48, where SinCalculation returns 1. The array is reallocated only
		/// when its size changes.
		/// </summary>
		private static void SetImpulseData()
		{
			int numOfCombo = m_numOfCombo;
			int nProcPts = (m_numOfInterpolationPoints + 1) * numOfCombo * 2 + 1;
			if(m_impulseData == null || m_impulseData.Length != nProcPts )
			{
				m_impulseData = new float[nProcPts];
			}

			m_numOfOneSideImpulseData = (m_numOfInterpolationPoints + 1) * m_numOfCombo;
			
			int i;
			float dx = (float)1.0 / (m_numOfInterpolationPoints + 1);
			float dxi = -numOfCombo;
			for(i = 0; i < nProcPts; i++, dxi += dx)
			{
				m_impulseData[i] = SinCalculation(dxi);
			}
		}

		/// <summary>
		/// Computes sinc(t)·cos(απt)/(1-(2αt)²) with t measured in chips; t = 0 is returned as 1
		/// directly because sin(πt)/(πt) is 0/0 there.
		/// </summary>
		private static float SinCalculation(float t)
		{
			float temp;

			if(t == 0)
			{
				return 1f;
			}
			else
			{
				temp = (float)(Math.Sin(Math.PI * t) / (Math.PI * t) * 
					Math.Cos(m_alpha * Math.PI * t) / 
					(1 - 2 * m_alpha * t * ( 2 * m_alpha * t)));
				
				return temp;
			}
		}
		
		/// <summary>
		/// With interpolation off, the input traces are used as they are, giving one point per chip
		/// later. With it on, n chips become 8(n-1)+1 points, so 100 chips give 793 points, and
		/// every eighth point sits on an input chip.
		/// </summary>
		private static void InterpolateIQData(ArraySegmentEx<float> iTraceV, ArraySegmentEx<float> qTraceV,
			ArraySegmentEx<float> iInterpolatedTraceV, ArraySegmentEx<float> qInterpolatedTraceV)
		{
			if(m_interpolationFlag)
			{
				m_numOfInterpolationPoints = INTERPOLATION_POINTS;
			}
			else
			{
				m_numOfInterpolationPoints = 0;
				m_iFinalTraceV = iTraceV;
				m_qFinalTraceV = qTraceV;
				
				return;
			}

			int numOfInterpolationPoints;
			int scaleCycle;
			int scaleLimit;
			int scaleUpperLimit;
			int numOfIniDataPoints;
			float[] impulseData;
			int iter;
			int impulseDataOffset;
			int i;
			int j;

			numOfInterpolationPoints   = m_numOfInterpolationPoints;
			scaleCycle                 = m_numOfCombo;
			impulseData                = m_impulseData;
			numOfIniDataPoints         = m_numOfIniDataPoints;

			m_numOfInterpolatedDataPoints = (numOfInterpolationPoints + 1) *
				(numOfIniDataPoints - 1) + 1;
			iInterpolatedTraceV.Resize( m_numOfInterpolatedDataPoints);
			qInterpolatedTraceV.Resize( m_numOfInterpolatedDataPoints);
			

			for(i = 0; i < m_numOfInterpolatedDataPoints; i++)
			{
				iter = i / (numOfInterpolationPoints + 1);
				impulseDataOffset = i - iter * (numOfInterpolationPoints + 1);
				if(iter < scaleCycle - 1)
				{
					scaleLimit = -iter;
					scaleUpperLimit = Math.Min(scaleCycle, numOfIniDataPoints - iter - 1);
				}
				else if( iter > numOfIniDataPoints - scaleCycle - 1)

				{
					scaleLimit = -Convert.ToInt32( scaleCycle) + 1;
					scaleUpperLimit = numOfIniDataPoints - iter - 1;
				}
				else
				{
					scaleLimit = -Convert.ToInt32( scaleCycle) + 1;
					scaleUpperLimit = scaleCycle;
				}
				iInterpolatedTraceV[i]= 0.0f;
				qInterpolatedTraceV[i]= 0.0f;
				float tempCoef;
				for(j = scaleLimit; j <= scaleUpperLimit; j++)
				{
					tempCoef = impulseData[impulseDataOffset - j * (numOfInterpolationPoints + 1) + m_numOfOneSideImpulseData];
					iInterpolatedTraceV[i] = iInterpolatedTraceV[i] + 
											 iTraceV[iter+j] * tempCoef;
					qInterpolatedTraceV[i] = qInterpolatedTraceV[i]+ qTraceV[iter+j]
											 * tempCoef;
				}
			}

			m_iFinalTraceV = iInterpolatedTraceV;
			m_qFinalTraceV = qInterpolatedTraceV;
		}

		/// <summary>
		/// Converts the chip-based window to output points: with 8 points per chip, IQPointsOffset
		/// 3 becomes 24 and IQPoints 10 becomes 73. IQPoints 0 yields a negative count, and a count
		/// beyond what remains after the offset is cut back, so both cases display to the end.
		/// These fields are scaled in place, which is why CreateIqTrace reloads them each call.
		/// </summary>
		private static void SetupTraceForDisplay(ArraySegmentEx<float> iCalculatedTraceV,
			ArraySegmentEx<float> qCalculatedTraceV,
			ArraySegmentEx<float> iCalculatedFullTraceV,
			ArraySegmentEx<float> qCalculatedFullTraceV)
		{
			// must be done separately from setting here
			m_pointsPerChip = m_numOfInterpolationPoints + 1;
			//do offset display point
			m_offsetPoints = m_offsetPoints * m_pointsPerChip;
			//trace length =ini*m_pointsPerChip+1 
			m_pointsDisplay = (m_pointsDisplay - 1) * m_pointsPerChip + 1;	

			// Make sure there are enough points available for display; IQPoints 0 (the default)
			// displays all of them
			if(m_pointsDisplay <= 0 || (m_iFinalTraceV.Length - m_offsetPoints) < m_pointsDisplay)
			{
				// If the offset is past the end this value is negative, and TraceOffsetCopy then
				// empties the destination.
				m_pointsDisplay = m_iFinalTraceV.Length - m_offsetPoints;
			}

			// Copy into display trace buffers
			TraceOffsetCopy(m_iFinalTraceV, iCalculatedTraceV, m_offsetPoints, m_pointsDisplay);
			TraceOffsetCopy(m_qFinalTraceV, qCalculatedTraceV, m_offsetPoints, m_pointsDisplay);
		  
			// Use the rotation operator if required
			if (m_iqRotationFlag)
			{
				// Rotation acts on the copies, so the final traces, which may be the caller's
				// inputs, stay unrotated.
				RotateConstellation(iCalculatedTraceV, qCalculatedTraceV);
			}

			// Copy full trace if backTrace is selected
			if (m_iqBackTraceFlag)
			{
				// The back trace ignores the display window and copies the whole final trace from
				// point 0.
				TraceOffsetCopy(m_iFinalTraceV, iCalculatedFullTraceV, 0);
				TraceOffsetCopy(m_qFinalTraceV, qCalculatedFullTraceV, 0);
				if (m_iqRotationFlag)
				{
					RotateConstellation(iCalculatedFullTraceV, qCalculatedFullTraceV);
				}
			}
			else
			{ 
				iCalculatedFullTraceV.Resize(0);
				qCalculatedFullTraceV.Resize(0);
			}
		}

		/// <summary>
		/// Resizes dst to the number of values actually copied; an offset equal to or greater than
		/// the source length leaves dst empty.
		/// </summary>
		private static void TraceOffsetCopy(ArraySegmentEx<float> src, ArraySegmentEx<float> dst, int offsetPoints, int points = int.MaxValue)
		{
			if (src.Length < offsetPoints)
			{
				dst.Resize(0);
				return;
			}

			int count = Math.Min(points, src.Length - offsetPoints);
			dst.Resize(count);
			for (int loop = 0; loop < count; loop++)
			{
				dst[loop] = src[offsetPoints + loop];
			}
		}

		private static void RotateConstellation(ArraySegmentEx<float> iTrace, ArraySegmentEx<float> qTrace)
		{
			Complex samplePoint = new Complex(0.0, 0.0);

			for (int i = 0; i < iTrace.Length; i++)
			{
				// Load up the data
				samplePoint.Real = (double)iTrace[i];
				samplePoint.Imaginary = (double)qTrace[i];
 
				// Do the rotation
				samplePoint *= Rot45Deg;  
			 
				// Unload the data
				iTrace[i] = (float)samplePoint.Real;
				qTrace[i] = (float)samplePoint.Imaginary;
			}
		}

		/// <summary>
		/// Unlike CreateIqTrace, it handles each missing vector on its own instead of stopping at
		/// the first one.
		/// </summary>
		public static void CreateTraceAfterError(IVariables variables)
		{
			ArraySegmentEx<float> iCalculatedTraceV = variables["CalculatedITrace"].Value as ArraySegmentEx<float>;
			if (iCalculatedTraceV != null) iCalculatedTraceV.Resize(0);

			ArraySegmentEx<float> qCalculatedTraceV = variables["CalculatedQTrace"].Value as ArraySegmentEx<float>;
			if (qCalculatedTraceV != null) qCalculatedTraceV.Resize(0);

			ArraySegmentEx<float> iCalculatedFullTraceV = variables["CalculatedIFullTrace"].Value as ArraySegmentEx<float>;
			if (iCalculatedFullTraceV != null) iCalculatedFullTraceV.Resize(0);

			ArraySegmentEx<float> qCalculatedFullTraceV = variables["CalculatedQFullTrace"].Value as ArraySegmentEx<float>;
			if (qCalculatedFullTraceV != null) qCalculatedFullTraceV.Resize(0);
		}
	}

}
