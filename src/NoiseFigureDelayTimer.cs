using System;
using System.Runtime.InteropServices;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// NoiseFigureDelayTimer provides a more responsive sleep method then Thread.Sleep.
	/// </summary>
	/// <remarks>
	/// Thread.Sleep has been shown to have rounding issues that cause it to round up to the next longest time increment on
	/// the system.  This was shown to cause the 50MHz cutoff issue with MacModularSpectrumAnalyzer.Single.
	/// </remarks>
	public class NoiseFigureDelayTimer
	{
        #region Variables

        /// <summary>
        /// Counts are QueryPerformanceCounter ticks; the delay ends when the counter reaches
        /// m_TargetCount, which may have wrapped below m_StartCount.
        /// </summary>
        ulong m_StartCount = 0;
        ulong m_TargetCount = 0;
        bool m_Initialized = false;
        long m_TimeBaseFreq = 0;

        #endregion Variables
                
        #region DLL Imports

        // declare the QueryPerformanceCounter function
        [DllImport("kernel32.dll")]
        private static extern short QueryPerformanceCounter(ref Int64 x);

        //declare the QueryPerformanceFrequeny function
        [DllImport("kernel32.dll")]
        private static extern short QueryPerformanceFrequency(ref Int64 x);

        #endregion DLL Imports

        #region Properties

        /// <summary>
        /// The largest possible delay for which this implementation can work
        /// </summary>
        private double MaxDelay
        {
            // Longest delay whose tick count still fits a ulong; larger requests are clamped to
            // this so TimeToCount cannot overflow.
            get{return ulong.MaxValue / (double)TimeFrequency;}
        }

        /// <summary>
        /// The cached system time nominal frequency
        /// </summary>
        private long TimeFrequency
        {
            get
            {
                // The frequency is fixed at boot, so it is queried once and cached for later
                // calls.
                if(!m_Initialized)
                {
                    QueryPerformanceFrequency(ref m_TimeBaseFreq);
                    m_Initialized = true;
                }
                return m_TimeBaseFreq;
            }
        }

        #endregion Properties

        /// <summary>
        /// Delays execution for the requested number of seconds.
        /// </summary>
        /// <remarks>
        /// Delay values outside the range 0.0 to NoiseFigureDelayTimer:MaxDelay will be seen as values at the edges.
        /// </remarks>
        /// <param name="seconds">Delay value in seconds</param>
        public void Delay(double seconds)
        {
            // Busy-waits on the performance counter instead of sleeping, so the thread stays busy
            // for the whole delay but does not round up to the scheduler tick.
            SetDelay(seconds);
            while (!DelayDone());
        }

        #region Private Methods

        /// <summary>
        /// Sets the Delay to be used with CheckDelayDone
        /// </summary>
        /// <param name="delay">Delay in seconds</param>
        private void SetDelay(double delay)
        {
            Int64 count = 0;
            QueryPerformanceCounter(ref count); // capture the start time
            ulong start = (ulong) count;
            m_StartCount = start;
            // Clamps negative delays to zero, which makes the target equal the start and DelayDone
            // return true at once.
            if (delay < 0.0)
            {
                delay = 0.0;
            }
            else if (delay>MaxDelay)
            {
                delay = MaxDelay;
            }

            // The ulong addition can wrap past ulong.MaxValue; DelayDone detects this by the
            // target being below the start.
            m_TargetCount = m_StartCount + this.TimeToCount(delay);
        }

        /// <summary>
        /// Polls the system to check if requested delay has completed.
        /// </summary>
        /// <returns>true when the requested delay has elapsed</returns>
        private bool DelayDone()
        {
            bool done = true;
            // A zero-length delay leaves target equal to start and is done without reading the
            // counter.
            if(m_TargetCount != m_StartCount)
            {
                Int64 count =0;
                QueryPerformanceCounter(ref count);
                ulong currTime = (ulong)count;
                // Wrapped target: while the counter is still above the start it has not wrapped
                // yet, so keep waiting; after it wraps, done once it reaches the target.
                if(m_TargetCount < m_StartCount)
                {
                    if(currTime > m_StartCount)
                    {
                        done = false;
                    }
                    else if(currTime >= m_TargetCount)
                    {
                        done = true;
                    }
                    else
                    {
                        done = false;
                    }
                }
                else
                {
                    // Unwrapped target: done at the target, or if the counter reads below the
                    // start, meaning it wrapped past the target.
                    if(currTime >= m_TargetCount || currTime < m_StartCount)
                    {
                        done = true;
                    }
                    else
                    {
                        done = false;
                    }
                }
            }
            else
            {
                done = true;
            }
            return done;
        }

        private ulong TimeToCount(double seconds)
        {
            // Seconds times ticks per second, truncated; for example 0.5 s at 10,000,000 ticks per
            // second gives 5,000,000 ticks.
            ulong count = (ulong)(seconds * TimeFrequency);
            return count;
        }

        #endregion Private Methods
    }
}
