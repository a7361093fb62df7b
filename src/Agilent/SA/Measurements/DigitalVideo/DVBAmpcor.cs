/*
 * Turns a table of (x, y) breakpoints into an amplitude-correction curve sampled at the points of
 * an ISpectrum, then adds that curve to measured traces. Most property setters call BuildFromXY.
 * It recreates the spectrum when point count, center frequency, span or sweep time change, and
 * fills its Y values by interpolating the table. At zero span it instead fills every point with
 * the single table value at the center frequency. ApplyCorrection and ApplyCorrectionDoubleArray
 * cut the built curve to a trace's frequency range, resample it to the trace length and add it
 * point by point. LinearRegression is a separate least-squares straight-line fit.
 */
using System;
using Agilent.SA.RathMath;
using MemoryManager = Agilent.Common.MemoryManager;

namespace Agilent.SA.Measurements.DigitalVideo
{
	/// <summary>
	/// Amplitude correction built from a frequency/amplitude table.
	/// </summary>
	public class DVBAmpcor
	{
		private int m_ampcorNum;
		/// <summary>
		/// Breakpoint table; the forward-only index walks in BuildFromXY and BuildTimeFromFreqXY
		/// expect its X values in ascending order.
		/// </summary>
		private XYList xy;
		/// <summary>
		/// Built correction curve; it stays null until BuildFromXY runs with points, On set and a
		/// non-empty table.
		/// </summary>
		private ISpectrum m_spectrum;

		private bool m_on;
		private bool m_logAmpl;
		private bool m_logFreq;
		/// <summary>
		/// Set true whenever the curve is rebuilt or switched off; it is only cleared through the
		/// Changed setter.
		/// </summary>
		private bool m_changed;
		private double m_xOffset;
		private double m_yOffset;

		private double m_cf;
		private double m_span;
		private double m_sweepTime;
		private int m_numPoints;
	    /// <summary>
	    /// Set when an empty table zeroed the spectrum, so the next build with data recreates it
	    /// instead of reusing the zeroed one.
	    /// </summary>
	    private bool m_wasEmpty;

		// The constructor
		public DVBAmpcor(int ampcorNum)
		{
			// Defaults interpolate table Y directly in dB over linear frequency, and start with
			// Changed set.
			m_ampcorNum = ampcorNum;  
			m_logFreq = false;
			m_logAmpl = true;
			m_changed = true;
		}

		#region Properties
        public double CenterFreq
        {
            get { return m_cf; }
            // Each geometry setter rebuilds at once, so setting several in a row rebuilds several
            // times; the last call leaves the final curve.
            set { m_cf = value; BuildFromXY(); }
        }

        public double Span
        {
            get { return m_span; }
            set { m_span = value; BuildFromXY(); }
        }

        public double SweepTime
        {
            get { return m_sweepTime; }
            set { m_sweepTime = value; BuildFromXY(); }
        }

        public int NumPoints
        {
            get { return m_numPoints; }
            set { m_numPoints = value; BuildFromXY(); }
        }

		public bool Changed
		{
			get { return m_changed; }
			set { m_changed = value; }
		}

		public bool LogAmpl { get { return m_logAmpl; } set { m_logAmpl = value; BuildFromXY(); } }
        public bool LogFreq { get { return m_logFreq; } set { m_logFreq = value; BuildFromXY(); } }

        public bool On
        {
	        get { return m_on; } 
	        // Only a real change acts: switching on rebuilds, switching off marks the curve as
	        // having no valid points and flags Changed.
	        set { if (m_on != value) { m_on = value; if (value == true) BuildFromXY(); else { if (m_spectrum != null) m_spectrum.NumValidPoints = 0; m_changed = true; } } } 
        }

        public ISpectrum Spectrum { get { return m_spectrum; } }

        public double XOffset { get { return m_xOffset; } set { m_xOffset = value; BuildFromXY(); } }
        public XYList XY { get { return xy; } set { xy = value; BuildFromXY(); } }

        public double YOffset { get { return m_yOffset; } set { m_yOffset = value; BuildFromXY(); } }
#endregion

        #region dB to linear
        /// <summary>
        /// Voltage-style dB: ToDB(10) = 20 and ToLin(20) = 10, so the two functions are inverses.
        /// </summary>
        double ToDB(double y)
		{
			return 20 * Math.Log10(y); 
		}

		double ToLin(double y)
		{
			return Math.Pow(10, (y/20)); 
		}
		#endregion

		#region public ApplyCorrection(MemoryManager.ArraySegmentEx<double> inTrace, double inTraceStartFreq, double inTraceStopFreq) 
		// apply ampcor correction
        public void ApplyCorrection(MemoryManager.ArraySegmentEx<double> inTrace, double inTraceStartFreq, double inTraceStopFreq)
        {
			//see if we really need to do anything
			if (m_numPoints == 0 || m_on == false || (xy == null || xy.Length == 0))
				return;		

			int numpts = m_numPoints;
			
			// find nearest point
			int startindex = 0;
			int stopindex = 0;

			// Linear scan for the spectrum point nearest the trace start frequency; on ties the
			// earlier index is kept because the test is strict less-than.
			double startFreqDif = Math.Abs(inTraceStartFreq - m_spectrum.Freq[0]); 

			for (int i = 0; i < numpts; i++)
			{
				if (Math.Abs(inTraceStartFreq - m_spectrum.Freq[i]) < startFreqDif) 
				{
					startFreqDif = Math.Abs(inTraceStartFreq - m_spectrum.Freq[i]);
					startindex = i;
				}
			}

			double stopFreqDif = Math.Abs(inTraceStopFreq - m_spectrum.Freq[0]); 

			for (int i = 0; i < numpts; i++)
			{
				if (Math.Abs(inTraceStopFreq - m_spectrum.Freq[i]) < stopFreqDif) 
				{
					stopFreqDif = Math.Abs(inTraceStopFreq - m_spectrum.Freq[i]);
					stopindex = i;
				}
			}

			double corrStartFreq = m_spectrum.Freq[startindex];
			double corrStopFreq = m_spectrum.Freq[stopindex];
			
			// Inclusive count of curve points between the two nearest indices, e.g. indices 10..19
			// give 10 points.
			int corrLen = stopindex - startindex + 1;
			
			double [] corrTrace = new double [corrLen];
			for (int i = 0; i < corrLen; i++)
				corrTrace[i] = m_spectrum.Y[startindex+i];

			double [] tmpPtr = new double[(int)inTrace.Length];

			// The same start and stop are passed for source and destination, so the frequency
			// check inside passes and only the length is changed to match the trace.
			ReassignAmplitudeCorrectionArray(corrTrace, corrStartFreq, corrStopFreq,
				tmpPtr, corrStartFreq, corrStopFreq);

			// The correction is in dB, so it is added to the trace rather than multiplied.
			for (int i = 0; i < inTrace.Length; i++)
				inTrace[i] = inTrace[i] + tmpPtr[i];
        }
		#endregion
			
		#region public ApplyCorrectionDoubleArray(double[] inTrace, double inTraceStartFreq, double inTraceStopFreq) 
        // apply ampcor correction for double array
        public void ApplyCorrectionDoubleArray(double[] inTrace, double inTraceStartFreq, double inTraceStopFreq)
        {
            //see if we really need to do anything
            if (m_numPoints == 0 || m_on == false || (xy == null || xy.Length == 0))
                return;

            int numpts = m_numPoints;

            // find nearest point
            int startindex = 0;
            int stopindex = 0;

            double startFreqDif = Math.Abs(inTraceStartFreq - m_spectrum.Freq[0]);

            for (int i = 0; i < numpts; i++)
            {
                if (Math.Abs(inTraceStartFreq - m_spectrum.Freq[i]) < startFreqDif)
                {
                    startFreqDif = Math.Abs(inTraceStartFreq - m_spectrum.Freq[i]);
                    startindex = i;
                }
            }

            double stopFreqDif = Math.Abs(inTraceStopFreq - m_spectrum.Freq[0]);

            for (int i = 0; i < numpts; i++)
            {
                if (Math.Abs(inTraceStopFreq - m_spectrum.Freq[i]) < stopFreqDif)
                {
                    stopFreqDif = Math.Abs(inTraceStopFreq - m_spectrum.Freq[i]);
                    stopindex = i;
                }
            }

            double corrStartFreq = m_spectrum.Freq[startindex];
            double corrStopFreq = m_spectrum.Freq[stopindex];

            int corrLen = stopindex - startindex + 1;

            double[] corrTrace = new double[corrLen];
            for (int i = 0; i < corrLen; i++)
                corrTrace[i] = m_spectrum.Y[startindex + i];

            double[] tmpPtr = new double[inTrace.Length];

            ReassignAmplitudeCorrectionArray(corrTrace, corrStartFreq, corrStopFreq,
                tmpPtr, corrStartFreq, corrStopFreq);

            for (int i = 0; i < inTrace.Length; i++)
                inTrace[i] = inTrace[i] + tmpPtr[i];
        }
		#endregion
			
		#region private ReassignAmplitudeCorrectionArray(double [] inTrace, double inTraceStartFreq, double inTraceStopFreq, double [] destTrace, double destTraceStartFreq, double destTraceStopFreq)
		private void ReassignAmplitudeCorrectionArray(double [] inTrace, double inTraceStartFreq, double inTraceStopFreq, double [] destTrace, double destTraceStartFreq, double destTraceStopFreq)
		{
			// Resampling assumes both arrays span the same frequencies; any mismatch throws
			// instead of shifting the curve.
			if(inTraceStartFreq == destTraceStartFreq && inTraceStopFreq == destTraceStopFreq)
			{
				int inLen = inTrace.Length;
				int destLen = destTrace.Length;
				double inStep = 0.0;
				double destStep = 0.0;
				int inIndex = 0;

				// A one-point array has no step; the step stays 0 to avoid dividing by zero.
				if (destLen - 1 != 0)
					destStep = (destTraceStopFreq - destTraceStartFreq) / (destLen - 1);
				if (inLen - 1 != 0)
					inStep = (inTraceStopFreq - inTraceStartFreq) / (inLen - 1);

				// Equal lengths mean equal spacing, so values are copied index for index.
				if (inLen == destLen)
				{
					for (int i = 0; i < destLen; i++)
						destTrace[i] = inTrace[i];
					return;
				}

				if (inLen > destLen)
				{
					destTrace[0] = inTrace[0];
					destTrace[destLen - 1] = inTrace[inLen - 1];
					// Each destination point takes the source point at or below its frequency:
					// source length 3 and destination length 5 over 0..100 give steps 50 and 25,
					// so indices 0,0,1,1,2.
					for (int i = 0; i < destLen; i++)
					{
						double freq = destTraceStartFreq + destStep * i;
						if (inStep != 0.0)
							inIndex = (int)((freq - inTraceStartFreq) / inStep);
						destTrace[i] = inTrace[inIndex];
					}
					return;
				}

				if (inLen < destLen)
				{
					destTrace[0] = inTrace[0];
					destTrace[destLen - 1] = inTrace[inLen - 1];
					for (int i = 0; i < destLen; i++)
					{
						double freq = destTraceStartFreq + destStep * i;
						// With a one-point source the step is 0, so inIndex stays 0 and every
						// destination point gets that single value.
						if (inStep != 0.0)
							inIndex = (int)((freq - inTraceStartFreq) / inStep);
						destTrace[i] = inTrace[inIndex];
					}
					return;
				}
			}
			else
				throw new Exception("The frequency of amplitude correction array doesn't match the frequency of the AcqHandler.Date");
		}
		#endregion

		#region private BuildTimeFromFreqXY()
		// build a flat correction for a time record from the frequency table
        void BuildTimeFromFreqXY()
		{
            double dlftx;
            double dlfty;
			int i;

			double xOffset = m_xOffset;
			double yOffset = m_yOffset;

			int xyIndex = -1;

            // At zero span the trace is a time record at one frequency, so the table is read once
            // at the center frequency, shifted by the x offset.
            dlftx = m_spectrum.CenterFreq - xOffset;		// center freq.

			// find value x > dlftx
			int numxypoints = xy.Length;
			// Moves to the last table point whose X is below the lookup frequency; -1 means the
			// lookup is at or below the first point.
			while (xyIndex + 1 < numxypoints && xy[xyIndex + 1].X < dlftx)
				xyIndex++;

			// Past the last breakpoint the last Y is held flat.
			if (xyIndex + 1 >= numxypoints)		// <= last point
				dlfty = xy[xyIndex].Y;
			else
			{
				// have point 1, check if there's another point for the same freq
				dlfty = SegmentYAtX(xyIndex, dlftx);  
				// When several table entries share exactly this frequency, the last of them wins,
				// which lets the table hold a step.
				while (xyIndex + 1 < numxypoints && xy[xyIndex + 1].X == dlftx)
				{
					xyIndex++;
					dlfty = xy[xyIndex].Y;
				}
			}

			dlfty += yOffset;

			// Every point of the record gets the same value because frequency does not change over
			// time.
			for (i = 0; i < m_spectrum.Y.Length; i++)
			{
				m_spectrum.Y[i] = dlfty; 
			}

			m_spectrum.NumValidPoints = (m_spectrum.NumPoints);
			m_changed = true;
		}
		#endregion

		#region public BuildFromXY()
		public void BuildFromXY()
		{
			// Nothing is built while off, without points or without a table; switching on or
			// setting these values later triggers the build.
			if (m_numPoints == 0 || m_on == false || xy == null)
				return;

			// An empty table zeroes any existing curve and marks it empty rather than leaving
			// stale values.
			if (xy.Length == 0)
			{
			    if (m_spectrum != null)
			    {
			        for (int pointNumber = 0; pointNumber < m_spectrum.X.Length; pointNumber++)
			        {
			            m_spectrum.X[pointNumber] = 0.0;
			            m_spectrum.Y[pointNumber] = 0.0;
			        }
			        m_wasEmpty = true;
			    }
				return;
			}

			// The spectrum is reused only while its geometry still matches the current settings;
			// otherwise a new one is made with them.
			if (m_spectrum == null || 
			    m_wasEmpty ||
				m_spectrum.NumPoints != m_numPoints || 
				m_spectrum.CenterFreq != m_cf || 
				m_spectrum.SweepTime != m_sweepTime ||
				m_spectrum.Span != m_span)
			{
				int spectrumNumPoints = m_numPoints;
				double spectrumSweepTime = m_sweepTime;
				double spectrumCenterFreq = m_cf;
				double spectrumSpan = m_span;

				m_spectrum = new Spectrum(spectrumNumPoints, spectrumSweepTime, spectrumCenterFreq, spectrumSpan);
			    m_wasEmpty = false;
			}

			double xOffset = m_xOffset;
			double yOffset = m_yOffset;

			if(xy == null || !m_on )
				return;

			// zero span: build the time record from the frequency table
			if ( m_spectrum.Span == 0.0)   					
			{
				// Zero span takes the constant time-record path and skips the per-point
				// interpolation.
				BuildTimeFromFreqXY(); 
				return;
			}
		    
			// The table index only moves forward across the loop, so one pass covers both arrays,
			// assuming spectrum X also ascends.
			int xyIndex = -1;

			int numxypoints = xy.Length; // get number of points in xy record

			// loop thru all trace points
			for (int pointNumber = 0; pointNumber < m_spectrum.NumPoints; pointNumber++)
			{
				double xval = m_spectrum.X[pointNumber];	// get x

				xval -= xOffset;			// adjust for x offset

				// find value x > xval
				while (xyIndex + 1 < numxypoints && xy[xyIndex + 1].X < xval)
					xyIndex++;

				// Above the last breakpoint, hold the last Y.
				if (xyIndex + 1 >= numxypoints)			// <= last point
					m_spectrum.Y[pointNumber] = xy[xyIndex].Y; 
				else
				{
					// Inside the table, or below its first point (index -1), SegmentYAtX gives the
					// value.
					m_spectrum.Y[pointNumber] = SegmentYAtX(xyIndex, xval);
				}
				m_spectrum.Y[pointNumber] += yOffset;	// adjust for y offset
			}
			// Marks the whole curve valid so ApplyCorrection can use it.
			m_spectrum.NumValidPoints = m_spectrum.NumPoints;
			m_changed = true;
		}        
		#endregion

		#region private SegmentYAtX(int i, double x)
		// returns the y value at x, assuming -1 <= i < numpoints
		double SegmentYAtX(int i, double x)
		{
			if (i < 0)
				return xy[0].Y; // x <= x
			if (i >= xy.Length)		// x >= final x
				return xy[i].Y;
			// x1 <= x <= x2; x1 = lft, x2 = rgt = lft + 1
			double lftx = xy[i].X;
			double rgtx = xy[i + 1].X;
			double lfty = xy[i].Y;
			double rgty = xy[i + 1].Y;

			// Linear frequency: for (100, 0 dB) to (200, 10 dB) at x = 150, dB interpolation gives
			// 5 dB. Linear-amplitude interpolation mixes 1 and 3.162 to 2.081, which is 6.37 dB.
			if (m_logFreq == false)
			{
				if (m_logAmpl == true)
					return (((x - lftx) * (rgty - lfty)) / (rgtx - lftx) + lfty);
				else
					return ToDB(((x - lftx) * (ToLin(rgty)-ToLin(lfty))) / (rgtx - lftx) + ToLin(lfty));
			}

			// log frequency interpolation
			if (lftx <= 0)
				return lfty;

			// Log frequency uses 20·log10 of x; the 20 cancels in the ratio. Points (10, y1) and
			// (1000, y2) put x = 100 halfway between y1 and y2. The earlier return for lftx <= 0
			// keeps the log off non-positive frequencies.
			if (m_logAmpl == true)
				return ((ToDB(x) - ToDB(lftx)) * (rgty - lfty)) / (ToDB(rgtx) - ToDB(lftx)) + lfty;
			else
				return ToDB((ToDB(x) - ToDB(lftx)) * (ToLin(rgty) - ToLin(lfty)) / (ToDB(rgtx) - ToDB(lftx)) + ToLin(lfty));
		}	
		#endregion	
	}

	#region public class LinearRegression
	/// <summary>
	/// Least squares straight line fit.
	/// </summary>
	public class LinearRegression : IDoubleFunction
	{
		/// <summary>
		/// Intercept a and slope b of y = a + b·x.
		/// </summary>
		double a;
		double b;

	    bool degenerate;

        #region Properties
        public double Slope { get { return b; } }
	    public bool   Degenerate { get { return degenerate; } }
        #endregion

        #region public double f(double x)
        /// <summary>
        /// Evaluates the fitted line at x.
        /// </summary>
        public double f(double x)
		{
			return a + b * x;
		}
		#endregion

		#region public void SetSlope(double slope, double[] x, double[] y)
		/// <summary>
		/// Fixes the slope and picks the least-squares intercept for it, the mean of y − slope·x.
		/// Slope 2 on x = {0,1,2}, y = {1,3,5} gives a = 1.
		/// </summary>
		public void SetSlope(double slope, double[] x, double[] y)
		{
			b = slope;
			double sum = 0.0;
			for (int i = 0; i < x.Length; i++)
			{
				sum += y[i] - x[i] * slope;
			}
			a = sum / x.Length;
		}
		#endregion

		#region public LinearRegression(double[] x, double[] y)
		/// <summary>
		/// Closed-form least squares from four sums: x = {0,1,2}, y = {1,3,5} gives Sx 3, Sy 9, Sxx
		/// 5, Sxy 13, denominator 6, a = 1, b = 2.
		/// </summary>
		public LinearRegression(double[] x, double[] y)
			// does least squares fit over x and y arrays
		{
            double Sx = 0;
            double Sy = 0;
            double Sxx = 0;
		    double Sxy = 0;

            for (int i = 0; i < x.Length; i++)
		    {
				Sx   += x[i];
				Sy   += y[i];
				Sxx  += x[i] * x[i];
				Sxy  += x[i] * y[i];
			}

			// A near-zero denominator means all x are equal (or none are given). The fit is then
			// flagged degenerate, with a zero intercept and the mean of y stored as the slope;
			// empty input gives 0/0, NaN.
			if (Math.Abs(x.Length*Sxx - Sx*Sx) <= 1.0E-20) // degenerate least squares case
			{
				degenerate = true;				
				a = 0.0;
				b = Sy / x.Length;
                return;
			}

			degenerate = false;
			a =  (Sy*Sxx - Sx*Sxy) / (x.Length*Sxx - Sx*Sx);
			b =  (x.Length*Sxy - Sx*Sy) / (x.Length*Sxx - Sx*Sx);
		}                                       
		#endregion
	}
	#endregion
}
