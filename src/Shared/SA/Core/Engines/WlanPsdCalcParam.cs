using Shared.SA.KArray;
using Shared.SA.Core.Logics;

namespace Shared.SA.Core.Engines
{
    /// <summary>
    /// This class represent the parameters needed for WlanPsdCalcEngine.
    /// </summary>
    internal class WlanPsdCalcParam
    {
        #region Constructors and Destructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="traceDataFloat"></param>
        /// <param name="ibwStartFrequency"></param>
        /// <param name="ibwStopFrequency"></param>
        /// <param name="traceStartFrequency"></param>
        /// <param name="traceStopFrequency"></param>
        /// <param name="startIndex"></param>
        /// <param name="fractionalStartBucket"></param>
        /// <param name="stepFreq"></param>
        /// <param name="numBinIntervals"></param>
        /// <param name="voltsSqToDbm"></param>
        /// <param name="winRatio"></param>
        /// <param name="nbw"></param>
        /// <param name="traceAmpltdUnit"></param>
        public WlanPsdCalcParam(KArrayFloat traceDataFloat, double ibwStartFrequency, double ibwStopFrequency,
            double traceStartFrequency, double traceStopFrequency, int startIndex, double fractionalStartBucket,
            double stepFreq, int numBinIntervals, double voltsSqToDbm, double winRatio, double nbw,
            IntegratedPowerCalcEngineUtilities.AmpltdUnit traceAmpltdUnit)
        {
            // Inputs for WlanPsdCalcEngine. Frequencies and StepFreq are in Hz, since the engine
            // adds a 1e6 window width to them.
            TraceDataFloat = traceDataFloat;
            IbwStartFrequency = ibwStartFrequency;
            IbwStopFrequency = ibwStopFrequency;
            TraceStartFrequency = traceStartFrequency;
            TraceStopFrequency = traceStopFrequency;
            StartIndex = startIndex;
            FractionalStartBucket = fractionalStartBucket;
            StepFreq = stepFreq;
            NumBinIntervals = numBinIntervals;
            VoltsSqToDbm = voltsSqToDbm;
            WinRatio = winRatio;
            Nbw = nbw;
            TraceAmpltdUnit = traceAmpltdUnit;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Get the trace data.
        /// </summary>
        public KArrayFloat TraceDataFloat { get; private set; }

        /// <summary>
        /// Get the Integrated Bandwidth Start Frequency value.
        /// </summary>
        public double IbwStartFrequency { get; private set; }

        /// <summary>
        /// Get the Integrated Bandwidth Stop Frequency value.
        /// </summary>
        public double IbwStopFrequency { get; private set; }

        /// <summary>
        /// Get the Trace Start Frequency value.
        /// </summary>
        public double TraceStartFrequency { get; private set; }

        /// <summary>
        /// Get the Trace Stop Frequency value.
        /// </summary>
        public double TraceStopFrequency { get; private set; }

        /// <summary>
        /// Get or set the start index value.
        /// </summary>
        public int StartIndex { get; set; }

        /// <summary>
        /// Get or set the Fractional Start Bucket value.
        /// </summary>
        public double FractionalStartBucket { get; set; }

        /// <summary>
        /// Get the Step Frequency value.
        /// </summary>
        public double StepFreq { get; private set; }

        /// <summary>
        /// Get the Number of bin intervals value.
        /// </summary>
        public int NumBinIntervals { get; private set; }

        /// <summary>
        /// Get the Volts Square To Dbm value.
        /// </summary>
        public double VoltsSqToDbm { get; private set; }

        /// <summary>
        /// Get the Window Ratio value.
        /// </summary>
        public double WinRatio { get; private set; }

        /// <summary>
        /// Get the Nbw value.
        /// </summary>
        public double Nbw { get; private set; }

        /// <summary>
        /// Get the trace amplitude unit.
        /// </summary>
        public IntegratedPowerCalcEngineUtilities.AmpltdUnit TraceAmpltdUnit { get; private set; }

        #endregion
    }

}
