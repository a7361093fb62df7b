using System;
using System.Collections.Generic;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Parameters for the LogPlotSpuriousSearch class.
    /// </summary>
    public class LogPlotSpuriousSearchParams
    {
        /// <summary>
        /// A getter and setter of average count
        /// </summary>
        public int NumAverage { get; set; }

        public double MeasStart { get; set; }
        public double MeasStop { get; set; }
        public int NumFreqPoints { get; set; }
        public double SweptResBandwidth { get; set; }
        /// <summary>
        /// Not read by the search itself; it feeds GetIAverage.
        /// </summary>
        public double SweptVideoBandwidth { get; set; }
        public bool IsFft { get; set; }

        /// <summary>
        /// A getter and setter of threshold factor for spurious search algorithm
        /// </summary>
        public double ThresholdFactor { get; set; }

        /// <summary>
        /// A getter and setter of lower threshold for spurious search algorithm
        /// </summary>
        public double MinThreshold { get; set; }

        /// <summary>
        /// A getter and setter of carrier power for calculate to power
        /// if power is not 0dBm, it have to be calculated.
        /// </summary>
        public double CarrierPower { get; set; }

        /// <summary>
        /// It is to get the magnitude power from each case
        /// </summary>
        public Func<int, float?> GetMagPowerFunc { get; set; }

        /// <summary>
        /// It is to substitute the frequency to trace
        /// </summary>
        public Func<int, float> GetTraceFreqFunc { get; set; }

        /// <summary>
        /// It is making the PSD data for return
        /// </summary>
        public Action<float, float> CreatePsdAction { get; set; }

        /// <summary>
        /// Averaged magnitude power of each frequency point
        /// </summary>
        public float[] AvgResult { get; set; }

        /// <summary>
        /// It will store the frequency and power at powerAndFreqDic.
        /// </summary>
        public SortedDictionary<float, float> PowerAndFreqDic { get; set; }
    }
}
