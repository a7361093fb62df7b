/*
 * Averages successive spectrum sweeps point by point, either as a running power average or as a
 * max or min hold. A caller sets TraceData (or TraceDataArraySegmentFloat), AverageType,
 * AverageStateOn, AverageCount and the previous sweep in PreviousTraceDataArraySegmentFloat, then
 * calls Execute, which rewrites the trace in place and raises Completed. PrepareResource must run
 * first so that the three float buffers taken from the shared ArrayManager have storage; on each
 * pass the linear buffers are resized to match the data. Averaging happens in linear milliwatts:
 * dB values are converted with 10^(x/10), combined, then converted back with 10·log10.
 */
using System;
using System.Diagnostics;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// FSP Sweep Calculation Engine.
	/// </summary>
	public class FSPSweepEngine : IMac
	{
		#region Private members
        private bool m_Enabled;					// Enable/Disable

        private double[] m_TraceData;           // instance to hold TraceData
        private double m_NoiseBW;               // Noise BW
        // average properties
        private bool m_averageState;
        /// <summary>
        /// Position of the current sweep within the average: 0 or less turns averaging off, 1 marks
        /// the first sweep (the previous data is reseeded with sentinels), and N above 1 weights
        /// the previous average by N-1.
        /// </summary>
        private int m_averageCount;
		#endregion

		/// <summary>
		/// FSPSweepMac uses this enum only as the initial value of its AverageType variable; the
		/// engine's own checks compare against AverageTypeEnum.
		/// </summary>
		public enum AverageTypeSelection
		{
			NonAverage = 0,
			Average = 1,
			MaxHold = 2,
			MinHold = 3
		}

        #region Consts
        /// <summary>
        /// Capacity used by the single-argument constructor; PrepareResource allocates each buffer
        /// at this many points.
        /// </summary>
        private const int MAX_SWEEP_POINTS = 11000;
        #endregion
		#region Event Handling
        public event EventHandler Completed;	// Calculation completed event.
        public event EventHandler Aborted;		// Acquisition abort event.
		#endregion

        /// <summary>
        /// Float alternative to m_TraceData, read when Execute is given the
        /// ArraySegmentEx&lt;float&gt; type; PrepareResource does not allocate it, so callers
        /// supply or size it through the property.
        /// </summary>
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_TraceDataArraySegmentFloat = new ArraySegmentEx<float>();
        /// <summary>
        /// Scratch buffer for the current trace converted to milliwatts, resized to the trace
        /// length on each pass.
        /// </summary>
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_LinTraceDataArraySegmentFloat = new ArraySegmentEx<float>();
        /// <summary>
        /// Previous sweep in dB, filled by the owner before Execute; its length sets how many
        /// points the hold loops process.
        /// </summary>
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_PreviousTraceDataArraySegmentFloat = new ArraySegmentEx<float>();
        /// <summary>
        /// Previous sweep in milliwatts; after an Average pass it holds the new running average in
        /// linear units.
        /// </summary>
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_LinearPreviousTraceDataArraySegmentFloat = new ArraySegmentEx<float>();
        
        // Array managers
        private Agilent.Common.MemoryManager.ArrayManager<float> _arrayManagerF = null;

        // Set the max sweep point
        private int _maxSweepPoints;
        private AverageTypeEnum m_averageType = AverageTypeEnum.Average;

        /// <summary>
        /// Constructor of this class
        /// </summary>
        public FSPSweepEngine(Agilent.Common.MemoryManager.ArrayManager<float> arrayMgr)
            : this(arrayMgr, MAX_SWEEP_POINTS)
        {
        }

        /// <summary>
        /// Stores the manager and the capacity only; no memory is taken until PrepareResource runs.
        /// </summary>
        public FSPSweepEngine(Agilent.Common.MemoryManager.ArrayManager<float> arrayMgr, int maxSweepPoints)
        {
            _arrayManagerF = arrayMgr;
            this._maxSweepPoints = maxSweepPoints;
        }

        /// <summary>
        /// Takes storage at full capacity for the previous, linear and linear-previous buffers from
        /// the array manager; this must happen before Execute, and later Resize calls only change
        /// their length.
        /// </summary>
        public void PrepareResource()
        {
            // allocate memory up front
            // this prevents fragmentation
            _arrayManagerF.AllocSegment(m_PreviousTraceDataArraySegmentFloat, _maxSweepPoints);
            _arrayManagerF.AllocSegment(m_LinTraceDataArraySegmentFloat, _maxSweepPoints);
            _arrayManagerF.AllocSegment(m_LinearPreviousTraceDataArraySegmentFloat, _maxSweepPoints);
        }

        /// <summary>
        /// Setup the FSP Sweep Engine
        /// </summary>
		public void Setup()
		{
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "FSPSweepEngine");
        }

        /// <summary>
        /// Execute the FSP Sweep Engine
        /// </summary>
		public void Execute()
		{
            // Defaults to the double[] trace held in TraceData.
            Execute(typeof(double[]));
		}

        /// <summary>
        /// Execute the FSP Sweep Engine
        /// </summary>
        public void Execute(System.Type dataType)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering Execute", "FSPSweepEngine");
            // Averaging runs only when it is switched on and the type is not NonAverage; otherwise
            // the trace passes through unchanged.
            if ((true == this.m_averageState) && (AverageTypeEnum.NonAverage != m_averageType))
            {
                CalculateTraceData(dataType);
            }
            // CalculateValue only writes trace messages, so the result carried by Completed is the
            // trace as modified in place above.
            Calculate(dataType);
            if (null != Completed)
            {
                // Raised after the trace is final, so handlers can read TraceData directly.
                EventHelper.SafeInvokeEvent(Completed, this, EventArgs.Empty);

            }
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Exiting  Execute", "FSPSweepEngine");            
        }	

        /// <summary>
        /// Calculate the FSP Sweep
        /// </summary>
        public void Calculate()
        {
            Calculate(typeof(double[]));
        }

        public void Calculate(System.Type dataType)
        {
            CalculateValue(dataType);
        }

		/// <summary>
		/// Abort Sweep
		/// </summary>
		public void Abort()
		{
			if (null != Aborted)
			{
                // Only raises Aborted; no buffer or trace is touched.
                EventHelper.SafeInvokeEvent(Aborted, this, EventArgs.Empty);
			}
		}


        #region Properties
        /// <summary>
        /// Property to set the sweep engine to be enabled/disabled
        /// </summary>
        public bool Enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
                m_Enabled = value;
                if (!value)
                {
                    // Dropping the reference makes a later double[] pass return early at the null
                    // check in CalculateTraceData.
                    TraceData = null;
                }
            }
        }

        /// <summary>
        /// sweep data array of TraceData
        /// </summary>
        public double[] TraceData
        {
            get
            {
                return (this.m_TraceData);
            }
            set
            {
                this.m_TraceData = value;
            }
        }
        /// <summary>
        /// sweep data array of TraceData
        /// </summary>
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> TraceDataArraySegmentFloat
        {
            get
            {
                return this.m_TraceDataArraySegmentFloat;
            }
            set
            {
                this.m_TraceDataArraySegmentFloat = value;
            }
        }

        /// <summary>
        /// Store the previous sweep data for averaging 
        /// </summary>
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> PreviousTraceDataArraySegmentFloat
        {
            get
            {
                return this.m_PreviousTraceDataArraySegmentFloat;
            }
            set
            {
                this.m_PreviousTraceDataArraySegmentFloat = value;
            }
        }
 
        /// <summary>
        /// noise BW.
        /// </summary>
        public double NoiseBW
        {
            get
            {
                return (m_NoiseBW);
            }
            set
            {
                m_NoiseBW = value;
            }
        }
        /// <summary>
        /// sweep AverageState on/off
        /// </summary>
        public bool AverageStateOn
        {
            get
            {
                return (this.m_averageState);
            }
            set
            {
                this.m_averageState = value;
            }
        }
        /// <summary>
        /// sweep AverageCount
        /// </summary>
        public int AverageCount
        {
            get
            {
                return (this.m_averageCount);
            }
            set
            {
                this.m_averageCount = value;
            }
        }

		public AverageTypeEnum AverageType
		{
			get
			{
				return m_averageType;
			}

			set
			{
				m_averageType = value;
			}
		}

 
        #endregion
        #region Private methods
        /// <summary>
        /// Emits entry and exit trace messages and changes no data.
        /// </summary>
        private void CalculateValue(System.Type dataType)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering CalculateObw", "FSPSweepEngine");
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceVerbose, "Exiting CalculateObw", "FSPSweepEngine");
        } 
    
        #endregion      
      
        /// <summary>
        /// Combines the current trace with the previous sweep in place. Each guard below returns
        /// without touching the trace, so any failed precondition simply lets the current sweep
        /// through unaveraged.
        /// </summary>
        private void CalculateTraceData(System.Type dataType)
        {
            if (this.m_averageCount <= 0)
            {// No average, so no need for processing
                return;
            }

            int traceDataLength = 0;
            // The two supported trace types are read in separate branches; any other type asserts
            // in debug builds and leaves the trace alone.
            if (dataType.Equals(typeof(double[])))
            {
                if (this.m_TraceData == null){
                    return;	
                }
                traceDataLength = this.m_TraceData.Length;
            }
            else if (dataType.Equals(typeof(Agilent.Common.MemoryManager.ArraySegmentEx<float>)))
            {
                if (this.m_TraceDataArraySegmentFloat == null)
                {
                    return;
                }
                traceDataLength = this.m_TraceDataArraySegmentFloat.Length;
            }
            else
            {
                System.Diagnostics.Debug.Assert(dataType.Equals(typeof(double[])) || dataType.Equals(typeof(Agilent.Common.MemoryManager.ArraySegmentEx<float>)), "Unsupported TraceData typr");
                return;
            }
            // The linear scratch buffer must match the current trace so that the conversion below
            // writes within it.
            if (this.m_LinTraceDataArraySegmentFloat.Length != traceDataLength)
            {
                this.m_LinTraceDataArraySegmentFloat.Resize(traceDataLength);
            }

            if (this.m_PreviousTraceDataArraySegmentFloat == null)
            {
                return;	// Setup didn't "take"
            }

            // Initialize Linear Previous data
            int desiredDataLength = m_PreviousTraceDataArraySegmentFloat.Length;

            // The linear previous buffer follows the previous sweep's length, not the trace's.
            if (this.m_LinearPreviousTraceDataArraySegmentFloat.Length != desiredDataLength)
            {
                this.m_LinearPreviousTraceDataArraySegmentFloat.Resize(desiredDataLength);
            }

            // Check for valid array sizes
            int currentDataLength = 0;
            if (dataType.Equals(typeof(double[])))
            {
                currentDataLength = m_TraceData.Length;
            }
            else if (dataType.Equals(typeof(Agilent.Common.MemoryManager.ArraySegmentEx<float>)))
            {
                currentDataLength = m_TraceDataArraySegmentFloat.Length;
            }
            else
            {
                System.Diagnostics.Debug.Assert(dataType.Equals(typeof(double[])) || dataType.Equals(typeof(Agilent.Common.MemoryManager.ArraySegmentEx<float>)), "Unsupported TraceData typr");
                return;
            }

            // All four buffers must share one length, because the loops below index the trace by
            // the previous buffer's length and the linear buffers by the trace's. Example: a
            // 1001-point trace against an 801-point previous sweep returns here unaveraged.
            if ((currentDataLength != m_PreviousTraceDataArraySegmentFloat.Length) ||
               (m_LinTraceDataArraySegmentFloat.Length != m_LinearPreviousTraceDataArraySegmentFloat.Length))
            {
                return;
            }
 
            // AverageCount = 1 : previous is invalid or first iteration
            if (1 >= m_averageCount)
            {
                // On the first sweep the previous data becomes a sentinel that cannot win:
                // float.MaxValue loses every Min, and float.MinValue loses every Max. In Average
                // mode the weight N-1 is 0, and float.MinValue converts to 0 mW, so that zero
                // weight never meets an infinite value and the result equals the current trace.
                if (m_averageType == AverageTypeEnum.MinHold)
                {
                    for (int loopCount = 0; loopCount < m_PreviousTraceDataArraySegmentFloat.Length; loopCount++)
                    {
                        m_PreviousTraceDataArraySegmentFloat[loopCount] = float.MaxValue;
                    }
                }
                else
                {
                    for (int loopCount = 0; loopCount < m_PreviousTraceDataArraySegmentFloat.Length; loopCount++)
                    {
                        m_PreviousTraceDataArraySegmentFloat[loopCount] = float.MinValue;
                    }
                }
            }
 
            if (m_averageState)
            {
                switch (m_averageType)
                {
                    // Max hold keeps the larger dB value at each point. Example: current -42.0 and
                    // previous -38.5 give -38.5.
                    case AverageTypeEnum.MaxHold:
                        if (dataType.Equals(typeof(double[])))
                        {
                            for (int loopCount = 0; loopCount < m_PreviousTraceDataArraySegmentFloat.Length; loopCount++)
                            {
                                // The float previous value is widened to double before the
                                // comparison.
                                m_TraceData[loopCount] = Math.Max(m_TraceData[loopCount], m_PreviousTraceDataArraySegmentFloat[loopCount]);
                            }
                        }
                        else if (dataType.Equals(typeof(Agilent.Common.MemoryManager.ArraySegmentEx<float>)))
                        {
                            for (int loopCount = 0; loopCount < m_PreviousTraceDataArraySegmentFloat.Length; loopCount++)
                            {
                                m_TraceDataArraySegmentFloat[loopCount] = Math.Max(m_TraceDataArraySegmentFloat[loopCount], m_PreviousTraceDataArraySegmentFloat[loopCount]);
                            }
                        }
                        else
                        {
                            System.Diagnostics.Debug.Assert(dataType.Equals(typeof(double[])) || dataType.Equals(typeof(Agilent.Common.MemoryManager.ArraySegmentEx<float>)), "Unsupported TraceData typr");
                            return;
                        }
                        break;
                    // Min hold keeps the smaller dB value at each point, mirroring MaxHold.
                    case AverageTypeEnum.MinHold:
                        if (dataType.Equals(typeof(double[])))
                        {
                            for (int loopCount = 0; loopCount < m_PreviousTraceDataArraySegmentFloat.Length; loopCount++)
                            {
                                m_TraceData[loopCount] = Math.Min(m_TraceData[loopCount], m_PreviousTraceDataArraySegmentFloat[loopCount]);
                            }
                        }
                        else if (dataType.Equals(typeof(Agilent.Common.MemoryManager.ArraySegmentEx<float>)))
                        {
                            for (int loopCount = 0; loopCount < m_PreviousTraceDataArraySegmentFloat.Length; loopCount++)
                            {
                                m_TraceDataArraySegmentFloat[loopCount] = Math.Min(m_TraceDataArraySegmentFloat[loopCount], m_PreviousTraceDataArraySegmentFloat[loopCount]);
                            }
                        }
                        else
                        {
                            System.Diagnostics.Debug.Assert(dataType.Equals(typeof(double[])) || dataType.Equals(typeof(Agilent.Common.MemoryManager.ArraySegmentEx<float>)), "Unsupported TraceData typr");
                            return;
                        }
                        break;
                    case AverageTypeEnum.Average:
                        {
                            // perform average process
                            if (dataType.Equals(typeof(double[])))
                            {
                                // The current trace goes into the linear scratch buffer; the
                                // conversion loops over the trace length, which the check above
                                // keeps equal to the scratch length.
                                ConvertDbmToMilliWatt(m_TraceData, m_LinTraceDataArraySegmentFloat);
                            }
                            else if (dataType.Equals(typeof(Agilent.Common.MemoryManager.ArraySegmentEx<float>)))
                            {
                                ConvertDbmToMilliWatt(m_TraceDataArraySegmentFloat, m_LinTraceDataArraySegmentFloat);
                            }
                            else
                            {
                                System.Diagnostics.Debug.Assert(dataType.Equals(typeof(double[])) || dataType.Equals(typeof(Agilent.Common.MemoryManager.ArraySegmentEx<float>)), "Unsupported TraceData typr");
                                return;
                            }
                            // The previous sweep's dB values become milliwatts in the linear
                            // previous buffer, overwriting the average it held before.
                            ConvertDbmToMilliWatt(m_PreviousTraceDataArraySegmentFloat, m_LinearPreviousTraceDataArraySegmentFloat);

                            // Running average weighted by count: new = ((N-1)·previous + current)
                            // / N. Example with N = 4, previous 2.0 mW (about 3.01 dBm) and
                            // current 1.0 mW (0 dBm): (3·2.0 + 1.0)/4 = 1.75 mW, about 2.43 dBm.
                            // The result stays in the linear previous buffer.
                            for (int loopCount = 0; loopCount < currentDataLength; loopCount++)
                            {
                                m_LinearPreviousTraceDataArraySegmentFloat[loopCount] =
                                    ((float)(m_averageCount - 1) * m_LinearPreviousTraceDataArraySegmentFloat[loopCount] + m_LinTraceDataArraySegmentFloat[loopCount]) / (float)m_averageCount;
                            }

                            // The averaged milliwatts go back into the trace in dB, so the caller
                            // sees the averaged trace in place of the raw one.
                            if (dataType.Equals(typeof(double[])))
                            {
                                ConvertMilliWattToDBm(m_LinearPreviousTraceDataArraySegmentFloat, m_TraceData);
                            }
                            else if (dataType.Equals(typeof(Agilent.Common.MemoryManager.ArraySegmentEx<float>)))
                            {
                                ConvertMilliWattToDBm(m_LinearPreviousTraceDataArraySegmentFloat, m_TraceDataArraySegmentFloat);
                            }
                            
                        }
                        break;
                }
            }
        }

        
        /// <summary>
        /// dBm to milliwatts as 10^(x/10): 20 dBm gives 100 mW and -30 dBm gives 0.001 mW. The loop
        /// runs over the input length, so the output must be at least that long.
        /// </summary>
        protected void ConvertDbmToMilliWatt(double[] input, double[] output)
        {
            for (int loopCount = 0; loopCount < input.Length; loopCount++)
            {
                output[loopCount] = Math.Pow(10, input[loopCount] / 10);
            }
        }
        /// <summary>
        /// Same conversion narrowed to float; very low inputs underflow to 0.
        /// </summary>
        protected void ConvertDbmToMilliWatt(double[] input, Agilent.Common.MemoryManager.ArraySegmentEx<float> output)
        {
            for (int loopCount = 0; loopCount < input.Length; loopCount++)
            {
                output[loopCount] = (float)Math.Pow(10, input[loopCount] / 10);
            }
        }
        /// <summary>
        /// Float-to-float form, used for the previous sweep and for float traces; each float input
        /// is widened to double for Math.Pow.
        /// </summary>
        protected void ConvertDbmToMilliWatt(Agilent.Common.MemoryManager.ArraySegmentEx<float> input, Agilent.Common.MemoryManager.ArraySegmentEx<float> output)
        {
            for (int loopCount = 0; loopCount < input.Length; loopCount++)
            {
                output[loopCount] = (float)Math.Pow(10, input[loopCount] / 10);
            }
        }

        /// <summary>
        /// Milliwatts to dBm as 10·log10(x): 1.75 mW gives about 2.43 dBm. A 0 mW input gives
        /// negative infinity and a negative one gives NaN.
        /// </summary>
        protected void ConvertMilliWattToDBm(double[] input, double[] output)
        {
            for (int loopCount = 0; loopCount < input.Length; loopCount++)
            {
                output[loopCount] = 10 * Math.Log10(input[loopCount]);
            }
        }
        /// <summary>
        /// Writes linear values back into a double[] trace; the loop runs over the input length, so
        /// the output must be at least that long.
        /// </summary>
        protected void ConvertMilliWattToDBm(Agilent.Common.MemoryManager.ArraySegmentEx<float> input, double[] output)
        {
            for (int loopCount = 0; loopCount < input.Length; loopCount++)
            {
                output[loopCount] = 10 * Math.Log10(input[loopCount]);
            }
        }
        /// <summary>
        /// Float form of the same conversion, used when the trace is an
        /// ArraySegmentEx&lt;float&gt;.
        /// </summary>
        protected void ConvertMilliWattToDBm(Agilent.Common.MemoryManager.ArraySegmentEx<float> input, Agilent.Common.MemoryManager.ArraySegmentEx<float> output)
        {
            for (int loopCount = 0; loopCount < input.Length; loopCount++)
            {
                output[loopCount] = (float)10 * (float)Math.Log10(input[loopCount]);
            }
        }
   
    } //FSPSweepEngine
} //Agilent.SA.MAC
