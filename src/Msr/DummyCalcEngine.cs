using System.Diagnostics;
using System.Threading;

namespace Agilent.SA.MAC.Msr
{
    /// <summary>
    /// A dummy calculation engine that can be used in measurment mode
    /// development directly in BORIS.
    /// </summary>
    /// <remarks>The calc engine will just waste some time.</remarks>
    internal class DummyCalcEngine : CalcEngineBase
    {
        /// <summary>
        /// The number of ms that the calc engine should waste in a pipeline.
        /// </summary>
        public int SleepTime { get; set; }

        /// <summary>
        /// The dummy engine has no state to reset or acquisition data to take.
        /// </summary>
        internal override void Reset()
        {
        }

        internal override void Setup(IMacEngine handler)
        {
        }

        /// <summary>
        /// Sleeps in 1 ms steps until SleepTime has passed, so the actual time runs slightly over.
        /// </summary>
        internal override void Execute()
        {
            Stopwatch sw = Stopwatch.StartNew();
            do
            {
                Thread.Sleep(1);
            } while (sw.ElapsedMilliseconds <= this.SleepTime);    
        }

        internal override void Abort()
        {
        }

        public override string ToString()
        {
            return "DummyCalcEngine (" + this.SleepTime.ToString() + ")";
        }
    }
}
