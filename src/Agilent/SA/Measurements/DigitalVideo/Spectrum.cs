using System;
using System.Diagnostics;
using Agilent.SA.GPSA;
using Agilent.SA.Types;
using System.Linq;

namespace Agilent.SA.Measurements.DigitalVideo
{
	/// <summary>
	/// Class for storing spectrum data (amplitude over frequency) or 
	/// time data (amplitude over time).
	/// </summary>
	[Serializable]
	public class Spectrum : ISpectrum, IXYData
	{
		#region member data
		private double[] m_time = null;
		private double[] m_freq = null;
		private double[] m_amp = null;
		private int m_numValidPoints;
		// true = log spaced frequencies, false = lin space frequencies.
		bool m_freqLogType = false;
		public SpectrumMetaData m_metaData;
        [NonSerialized]
        private TraceSwitch m_debug;
        private string m_name = "GpsaSpectrum";
        #endregion

        #region construction and copying
        /// <summary>
        /// Creates an instance of a Spectrume class
        /// </summary>
        /// <param name="numPoints"></param>
        /// <param name="sweepTime"></param>
        /// <param name="cf"></param>
        /// <param name="span"></param>
        public Spectrum(int numPoints, double sweepTime, double cf, double span)
		{
			// Init must come before the setters, because SweepTime, Span and CenterFreq fill the
			// time and frequency arrays.
			Init(numPoints);
			SweepTime = sweepTime;
			// Span and CenterFreq each keep the other's current value. Setting Span first from
			// zeroed metadata and then CenterFreq gives a range of cf ± span/2.
			Span = span;
			CenterFreq = cf;
            m_debug = new TraceSwitch(m_name, m_name);
		}
        /// <summary>
        /// Cretaes an instance of the Spectrum class with parameters copyed from another ISpectrum object.
        /// </summary>
        /// <param name="traceSource"></param>
		public Spectrum(ISpectrum traceSource)
		{
			Init(traceSource.NumPoints);
			// The source writes its metadata and samples into this new instance. The sizes match,
			// so the amplitudes are copied.
			traceSource.Copy(this, 0, traceSource.NumPoints - 1);
            m_debug = new TraceSwitch(m_name, m_name);
        }
        /// <summary>
        /// Creates an instance of the Spectrum class without any metadata;
        /// </summary>
        /// <param name="numPoints"></param>
        public Spectrum(int numPoints)
        {
            Init(numPoints);
            SweepTime = 0;
            Span = 0;
            CenterFreq = 0;
            m_debug = new TraceSwitch(m_name, m_name);
        }
        /// <summary>
        /// The trace switch is not serialized; a deserialized instance makes its own.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            m_debug = new TraceSwitch(m_name, m_name);
        }
        /// <summary>
        /// Coppies a spectrume trace to another, starting from the index Start and ending to the index End.
        /// The metadata is always copied; the data is copied only if both traces have the same number of points.
        /// The calling party is supposed to ensure copying is valid (e.g., Start/End are correct).
        /// </summary>
        /// <param name="desTrace"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        public void Copy(ISpectrum desTrace, int start, int end)
        {
            if (end < start)
            {
                return;
            }
            int src = NumPoints;
            int des = desTrace.NumPoints;
            desTrace.MetaData = MetaData;
            desTrace.StartFreq = StartFreq;
            desTrace.StopFreq = StopFreq;
            desTrace.SweepTime = SweepTime;
            // NumValidPoints and the frequency settings are copied even when the sizes differ and
            // no samples are copied.
            desTrace.NumValidPoints = NumValidPoints;
            // FreqLogType refills the frequencies only when its value changes. The arrays have
            // already been filled by the start and stop setters.
            desTrace.FreqLogType = FreqLogType;
            // If sizes are not equal, then do not copy!
            if (NumPoints != desTrace.NumPoints)
            {
                return;
            }
            double[] y = desTrace.Y;
            for (int i = start; i <= end; i++)
            {
                y[i] = m_amp[i];
            }
        }
        public void Copy(ISpectrum desTrace, int start, int end, double yAdjust)
        {
            if (end < start)
                return;
                        
            // Unlike the other overload, a size mismatch here only logs a warning and still
            // copies. The caller must make sure end is in range for both arrays.
            if (NumPoints != desTrace.NumPoints)
            {
                Trace.WriteLineIf(m_debug.TraceWarning, "soure trace points != user trace points", m_name);
            }
            desTrace.MetaData = MetaData;
            desTrace.SetStartStop(StartFreq, StopFreq);
            desTrace.SweepTime = SweepTime;
            desTrace.NumValidPoints = NumValidPoints;
            desTrace.FreqLogType = FreqLogType;
            double[] y = desTrace.Y;
            for (int i = start; i <= end; i++)
                y[i] = m_amp[i] + yAdjust;
        }
        /// <summary>
        /// Initializes the ISpectrum object with the specified number of points.
        /// </summary>
        /// <param name="numPoints"></param>
        private void Init(int numPoints)
        {
            // The three arrays are always replaced together, so they share one length. Any earlier
            // values are dropped.
            m_time = new double[numPoints];
            m_freq = new double[numPoints];
            m_amp = new double[numPoints];
        }
        #endregion

        #region data access
        /// <summary>
        /// Returns a reference to either the frequency or time array for the trace. 
        /// The returned array match up one to one with the data in Y array.
        /// </summary>
        public double[] X
        {
            get
            {
                // The domain comes from the metadata, so a trace with start >= stop hands out the
                // time array.
                if (IsFreqDomain)
                {
                    return m_freq;
                }
                else
                {
                    return m_time;
                }
            }
            set
            {
                if (IsFreqDomain)
                {
                    m_freq = value;
                }
                else
                {
                    m_time = value;
                }
            }
        }
        /// <summary>
        /// Returns a reference to the Y value for the trace
        /// </summary>
        public double[] Y
        {
            get
            {
                return m_amp;
            }
            set
            {
                m_amp = value;
            }
        }
        /// <summary>
        /// Resizes the data array setting the number of valid points to the new value
        /// and destroying the original data.
        /// </summary>
        /// <param name="size">NUmber of points the new data array will contain.</param>
        public void Resize(int size)
        {
            // The same size keeps the existing data. Any other size gives zeroed amplitudes, with the
            // time and frequency arrays filled again from the metadata, but leaves NumValidPoints unchanged.
            if (size == m_amp.Length)
            {
                return;
            }
            Init(size);
            FillTime();
            FillFreq();
        }
        /// <summary>
        /// Returns a reference to the SpectrumMetaData 
        /// </summary>
        public SpectrumMetaData MetaData
        {
            get
            {
                return m_metaData;
            }
            set
            {
                m_metaData = value;
            }
        }
        /// <summary>
        /// Returns the number of elements in the trace.  The 
        /// amplitude, frequency and time arrays will all have 
        /// this number of elements.
        /// </summary>
        public int NumPoints
        {
            get
            {
                return m_amp.Length;
            }
            // The setter is empty. The size can only change through Resize.
            set
            {
            }
        }
        /// <summary>
        /// The number of valid points in the trace. 
        /// </summary>
        public int NumValidPoints
        {
            get
            {
                return m_numValidPoints;
            }
            set
            {
                m_numValidPoints = value;
            }
        }
        /// <summary>
        /// Returns the sweep time for the trace in seconds. Setting this value calls FillTime()
        /// </summary>
        /// <returns>Sweep time in seconds</returns>
        public double SweepTime
        {
            get
            {
                return m_metaData.sweepTime;
            }
            set
            {
                m_metaData.sweepTime = value;
                FillTime();
            }
        }
        /// <summary>
        /// FIlls the time trace as a linear ramp from 0 to the 
        /// sweep time.
        /// </summary>
        private void FillTime()
        {
            lock (m_time.SyncRoot)
            {
                int len = m_time.Length;
                // With a single point, the time sits at the middle of the sweep. For more points,
                // the loop overwrites index 0 with 0 and spaces the rest evenly up to sweepTime.
                m_time[0] = m_metaData.sweepTime / 2;
                if (len > 1)
                {
                    double delta = m_metaData.sweepTime / (len - 1);
                    for (int i = 0; i < len; i++)
                    {
                        m_time[i] = delta * i;
                    }
                }
            }
        }
        /// <summary>
        /// Returns the center frequency of the trace
        /// </summary>
        public double CenterFreq
        {
            get
            {
                return (m_metaData.startFreq + m_metaData.stopFreq) / 2;
            }
            set
            {
                // Keeps the current span. For example, a range of 100 to 200 moved to centre 300
                // becomes 250 to 350.
                double span = m_metaData.stopFreq - m_metaData.startFreq;
                m_metaData.startFreq = value - span / 2;
                m_metaData.stopFreq = value + span / 2;
                FillFreq();
            }
        }
        /// <summary>
        /// Returns whether the frequency range is log scaled or linear scaled.
        /// TRUE = log spaced frequencies, FALSE = lin space frequencies.
        /// </summary>
        public bool FreqLogType
        {
            get
            {
                return m_freqLogType;
            }
            set
            {
                if (m_freqLogType != value)
                {
                    m_freqLogType = value;
                    FillFreq();
                }
            }
        }
        /// <summary>
        /// Returns the start frequency
        /// </summary>
        public double StartFreq
        {
            get
            {
                return m_metaData.startFreq;
            }
            set
            {
                m_metaData.startFreq = value;
                FillFreq();
            }
        }
        /// <summary>
        /// Returns the stop frequency.
        /// </summary>
        public double StopFreq
        {
            get
            {
                return m_metaData.stopFreq;
            }
            set
            {
                m_metaData.stopFreq = value;
                FillFreq();
            }
        }
        /// <summary>
        /// Sets the start and stop frequency and refills the m_freq array.
        /// </summary>
        public void SetStartStop(double start, double stop)
        {
            m_metaData.startFreq = start;
            m_metaData.stopFreq = stop;
            FillFreq();
        }
        /// <summary>
        /// Sets the start and stop frequency of the trace from the specified 
        /// center frequency and span.
        /// </summary>
        /// <param name="cf">Center frequency</param>
        /// <param name="span">Span width of symetric trace about cf</param>
        public void SetCFSpan(double cf, double span)
        {
            m_metaData.startFreq = cf - span / 2;
            m_metaData.stopFreq = cf + span / 2;
            FillFreq();
        }
        /// <summary>
        /// Fills in the frequency array based on the startFreq,
        /// stopFreq and LogScale values contained in the metadata
        /// member of this container class.
        /// </summary>
        private void FillFreq()
        {
            lock (m_freq.SyncRoot)
            {
                int len = m_freq.Length;
                // A single-point trace takes the centre frequency. Otherwise the loop below
                // overwrites this value.
                m_freq[0] = CenterFreq;
                double delta, start;

                if (len > 1)
                {
                    start = m_metaData.startFreq;
                    if (!m_freqLogType)
                    {
                        delta = (m_metaData.stopFreq - start) / (len - 1);
                        // Linear spacing if mets data logscale is false.
                        for (int i = 0; i < len; i++)
                        {
                            m_freq[i] = start + delta * i;
                        }
                    }
                    else
                    {
                        // Log Spacing if metadata logscale true.
                        double logx0 = Math.Log10(start);
                        double logrange = Math.Log10(m_metaData.stopFreq) - logx0;
                        for (int i = 0; i < len; i++)
                        {
                            // For example, 10 Hz to 1000 Hz over 3 points gives 10, 100 and 1000.
                            m_freq[i] = Math.Pow(10, logx0 + (logrange / (len - 1)) * i);
                        }
                    }
                }
            }   // lock
        }
        /// <summary>
        /// Return the span for the trace in Hz. 
        /// </summary>
        /// <returns>
        /// Frequency range of the trace.
        /// </returns>
        public double Span
        {
            get
            {
                return m_metaData.stopFreq - m_metaData.startFreq;
            }
            set
            {
                double cf = (m_metaData.stopFreq + m_metaData.startFreq) / 2;
                m_metaData.startFreq = cf - value / 2;
                m_metaData.stopFreq = cf + value / 2;
                FillFreq();
            }
        }
        /// <summary>
        /// Returns whether or not this is Frequency domain trace. True = Frequency 
        /// domain, false = time domain.
        /// </summary>
        /// <returns></returns>
        public bool IsFreqDomain
        {
            get
            {
                // Equal start and stop, as in a zero span, makes the trace a time-domain trace.
                if (m_metaData.startFreq < m_metaData.stopFreq)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// For frequency terrace: 
        /// Returns the spacing between two frequency points in Hz.
        /// 
        /// For Time domain trace: 
        /// Returns the spacing between two time points in seconds.
        /// </summary>
        /// <returns>Spacing of the trace in hertz or seconds.</returns>
        public double BucketSize
        {
            get
            {
                double bucketsize;
                int numpoints = m_amp.Length;
                if (IsFreqDomain)
                {
                    // With one point, the whole range counts as one bucket. Otherwise it is the
                    // spacing between neighbours, for example a 1 MHz span over 101 points gives
                    // 10 kHz.
                    bucketsize = (numpoints == 1) ? m_metaData.stopFreq - m_metaData.startFreq :
                                 (m_metaData.stopFreq - m_metaData.startFreq) / (numpoints - 1);
                }
                else
                {
                    bucketsize = (numpoints == 1) ? m_metaData.sweepTime :
                               m_metaData.sweepTime / (numpoints - 1);
                }
                return bucketsize;
            }
        }
        /// <summary>
        /// Returns the data range of the data in the trace.
        /// 
        /// For frequency domain, it is the frequency range in Hz.
        /// For time dmoain, it is the sweep time in seconds.
        /// </summary>
        public double XRange  // frequency or time
        {
            get
            {
                return (!IsFreqDomain)
                    ? m_metaData.sweepTime
                    : m_metaData.stopFreq - m_metaData.startFreq;
            }
        }
        /// <summary>
        /// Returns the data value at the start point of a trace.
        /// </summary>
        public double XStart  // frequency or time
        {
            get
            {
                return (!IsFreqDomain)
                        ? 0
                        : m_metaData.startFreq;
            }
        }
        /// <summary>
        /// Returns the data value at the stop point of a trace.
        /// </summary>
        public double XStop
        {
            get
            {
                return (!IsFreqDomain)
                        ? m_metaData.sweepTime
                        : m_metaData.stopFreq;
            }
        }
        /// <summary>
        /// Finds the index of the frequency or time closest 
        /// to the specified Val in the frequency array or the time array.
        /// Returns -1 if the value is outside the trace's range.
        /// </summary>
        /// <param name="val">Frequency or time value to look up</param>
        /// <returns>Index of the time or frequency array most closely matching val</returns>
        public int FindIFromVal(double val)
        {
            // Locks whichever array X returns, but the length is always taken from the frequency
            // array. Both have the same length only while Init alone has allocated them.
            lock (X.SyncRoot)
            {
                int len = m_freq.Length;
                if ((len < 1) || double.IsNaN(val))
                {
                    return -1;
                }
                if (len == 1)
                {
                    // A single point covers [XStart, XStop), with the stop end excluded.
                    if (val < XStop && val >= XStart)
                        return 0;
                    return -1;
                }
                int lower = 0,
                    upper = len - 1;
                int mid,
                    i = 0;
                
                while (upper - lower > 1)
                {
                    mid = (lower + upper) / 2;
                    // Out of range sets -1. The nearest-neighbour check below is then skipped
                    // because upper and lower still differ by more than 1, and the edge tolerance
                    // further down applies.
                    if (val < X[lower] || val > X[upper])
                    {
                        i = -1;
                        break;
                    }
                    if (val > X[mid])
                    {
                        // not found yet
                        if (val == X[upper])
                        {
                            i = upper;
                            // Setting upper equal to lower keeps the nearest-neighbour step from
                            // overwriting an exact match.
                            upper = lower;
                            break;
                        }
                        lower = mid;
                    }
                    else if (val < X[mid])
                    {
                        // not found yet
                        if (val == X[lower])
                        {
                            i = lower;
                            upper = lower;
                            break;
                        }
                        upper = mid;
                    }
                    else
                    {
                        // This value matches
                        i = mid;
                        upper = lower;
                        break;
                    }
                }
                if (upper - lower == 1)
                {
                    // Picks the nearer of the two neighbours. A tie goes to the upper index.
                    i = System.Math.Abs(X[lower] - val) < System.Math.Abs(X[upper] - val) ? lower : upper;
                }
                if (i < 0)
                {
                    // If val is at the start, or just before the start, return the first element.
                    double diff = X[1] - X[0];
                    // A value up to half a spacing before the first point still maps to index 0.
                    // The end gets the same tolerance, excluding the exact half step.
                    if (val < X[0] && val >= X[0] - 0.5 * diff)
                    {
                        i = 0;
                    }
                    else
                    {
                        // If val is at the end, or just past at the end, return the last element.
                        diff = X[len - 1] - X[len - 2];
                        if (val > X[len - 1] && val < X[len - 1] + 0.5 * diff)
                        {
                            i = len - 1;
                        }
                    }
                }
                return i;
            }
        }
        /// <summary>
        /// Findes the bucket (or trace index value) that corresponds to an x value, 
        /// which is a time or a frequency. Fractions are returned as well.
        /// For a single point trace the bucket is centered on the trace range.
        /// </summary>
        /// <param name="xPos"></param>
        /// <returns></returns>
        public double FindBucket(double xPos)
        {
            int len = m_freq.Length;
            // Uses && rather than ||, so NaN input with points present gives NaN through the
            // arithmetic, while an empty trace with a real xPos divides by BucketSize.
            if (double.IsNaN(xPos) && len < 1)
                return double.NaN;
            double bucket = (len == 1
                ? (xPos - XStart) / XRange - 0.5
                : (xPos - XStart) / BucketSize);
            return bucket;
        }
        /// <summary>
        /// Finds the interpolated amplitude value at the specified bucketIndex.
        /// Where the bucket index is a value in the range
        /// 0 to (numPoints -1).
        /// If any value is requested outside a valid XVal 
        /// a value of Double.NaN is returned.
        /// </summary>
        /// <param name="bucketIndex">
        ///             Value between 0 and numPoints -1. The returned value does not need to be an
        ///             integer. This is useful, for instance with bucketIndex = (xPos - XStart)/BucketSize
        ///             to retrieve the value at an instertment set point.
        ///             The proper index is computed internally.
        /// </param>
        /// <returns>
        /// The trace value (i.e. amplitude level) at the given bucket index. Returns NaN if 
        /// the bucket index is out of range. I do not need to be integer value and will be interpolated
        /// if it is not integer.
        /// </returns>
        public double FindInterpolatedY(double bucketIndex)
        {
			if (Double.IsNaN(bucketIndex))
			{
				return Double.NaN;
			}

			// Get the index from the value that is lower than the bucketIndex.
			int i = (int)bucketIndex;			
			// The cast truncates toward zero, so bucket indexes between -1 and 0 give i = 0 and
			// are treated as in range.
			int j = i + 1;					
						
			if (i < 0 || j > m_amp.Length)
			{
				return Double.NaN;
			}
			if (j == m_amp.Length)
			{
				// The last index is valid only when hit exactly. Any fraction beyond it returns
				// NaN.
				return (bucketIndex == i) ? m_amp[i] : Double.NaN;
			}
			// Interpolate the value based on the fractional part of the 
			// bucketIndex.
			double f = bucketIndex - i;

			double a = m_amp[i];
			double b = m_amp[j];
			double delta = b - a;
			return a + delta * f;

		}
		/// <summary>
		/// Finds the value of a frequency or time at a given (possible fractional) "bucket".
		/// 
		/// In effect, this is the inverse of FindBucket.
		/// </summary>
		/// <param name="bucket">
		///			Value (possibly fractional) between 0 and length of frequency/time array - 1.
		/// </param>
		/// <returns>
		/// The frequency or time value at the given "bucket".
		/// </returns>
		public double FindX(double bucket)
		{
			int len = m_freq.Length;
			return (double.IsNaN(bucket) && len < 1)
					? double.NaN
					: (len == 1)
						? XStart + BucketSize * (bucket + 0.5)
						: XStart + BucketSize * bucket;
		}
		/// <summary>
		/// Returns or sets the RBW for the trace
		/// </summary>
		public double Rbw
		{
			get
			{
				return m_metaData.rbw;
			}
			set
			{
				m_metaData.rbw = value;
			}
		}
		/// <summary>
		/// Returns or sets the VBW for the trace
		/// </summary>
		public double Vbw
		{
			get
			{
				return m_metaData.vbw;
			}
			set
			{
				m_metaData.vbw = value;
			}
		}
		/// <summary>
		/// Returns or sets the RBW shape
		/// </summary>
		public RbwShape RbwShape
		{
			get
			{
				return m_metaData.rbwShape;
			}
			set
			{
				m_metaData.rbwShape = value;
			}
		}
		/// <summary>
		/// Returns or sets the average type of this trace
		/// </summary>
		public AverageType AverageType
		{
			get
			{
				return m_metaData.averType;
			}
			set
			{
				m_metaData.averType = value;
			}
		}
		/// <summary>
		/// Returns or sets the detector mode
		/// </summary>
		public Detector DetectorMode
		{
			get
			{
				return m_metaData.detector;
			}
			set
			{
				m_metaData.detector = value;
			}
		}
		/// <summary>
		/// Returns or sets the swep type
		/// </summary>
		public AcquisitionTech AcquisitionTech
		{
			get
			{
				return m_metaData.sweepType;
			}
			set
			{
				m_metaData.sweepType = value;
			}
		}
		/// <summary>
		/// Gets a pointer to the frequency array without locking
		/// or copying them.
		/// </summary>
		public double[] Freq
		{
			get
			{
				return m_freq;
			}
		}
		/// <summary>
		/// Gets a pointer to the time array without locking
		/// or copying them.
		/// </summary>
		public double[] Time
		{
			get
			{
				return m_time;
			}
		}
        #endregion
    }	// End of Spectrum class.
}
