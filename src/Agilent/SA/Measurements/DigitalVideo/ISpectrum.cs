using System;
using System.Linq;
using Agilent.SA.GPSA;

namespace Agilent.SA.Measurements.DigitalVideo
{
    #region interface ISpectrum
    /// <summary>
    /// Interface for all things Spectrum
    /// </summary>
    public interface ISpectrum : IXYData
    {
        /// <summary>
        /// returns true when we are dealing with freq domain data
        /// </summary>
        bool IsFreqDomain { get; }

        /// <summary>
        /// Copies values from one Spectrum to another. start and end are inclusive.
        /// Freqencies of both spectrm must be the same, copy will index into the array
        /// and copy to the destinations index.
        /// </summary>
        /// <param name="desTrace">Destination trace</param>
        /// <param name="start">Starting sample (inclusive)</param>
        /// <param name="end">Ending sample (inclusive)</param>
        void Copy(ISpectrum desTrace, int start, int end);

        /// <summary>
        /// Copies values from one Spectrum to another. start and end are inclusive.
        /// Freqencies of both spectrm must be the same, copy will index into the array
        /// and copy to the destinations index.
        /// </summary>
        /// <param name="desTrace">Destination trace</param>
        /// <param name="start">Starting sample (inclusive)</param>
        /// <param name="end">Ending sample (inclusive)</param>
        /// <param name="yAdjust">Offset to y axis data</param>
        void Copy(ISpectrum desTrace, int start, int end, double yAdjust);

        /// <summary>
        /// Resizes the span data by erasing. If you want to trim the data in place then use Copy.
        /// </summary>
        /// <param name="xPos">Is the X array location up to which to retain the data.</param>
        void Resize(int xPos);

        /// <summary>
        /// Sets the start and stop freqencies in Hz
        /// </summary>
        /// <param name="start">The start frequency</param>
        /// <param name="stop">The stop frequency</param>
        void SetStartStop(double start, double stop);

        /// <summary>
        /// Sets the Span and Centerfreq in Hz
        /// </summary>
        /// <param name="cf">The Center Frequency</param>
        /// <param name="span">The Span of the analyzer</param>
        void SetCFSpan(double cf, double span);

        #region Old Properties - Data may be invalid, dont implement

        /// <summary>
        /// Sweep time of the measurement in seconds
        /// </summary>
        double SweepTime { get; set; }

        /// <summary>
        /// Span of the measurement in Hz
        /// </summary>
        double Span { get; set; }

        /// <summary>
        /// Centerfrequency in Hz
        /// </summary>
        double CenterFreq { get; set; }

        /// <summary>
        /// RBW in Hz
        /// </summary>
        double Rbw { get; set; }

        /// <summary>
        /// VBW in Hz
        /// </summary>
        double Vbw { get; set; }

        /// <summary>
        /// Gets or sets the type of the RBW shape filter.
        /// </summary>
        RbwShape RbwShape { get; set; }

        /// <summary>
        /// Average type, Log, RMS, Voltage
        /// </summary>
        AverageType AverageType { get; set; }

        /// <summary>
        /// Name of the detector
        /// </summary>
        Types.Detector DetectorMode { get; set; }

        /// <summary>
        /// Gets or sets the type of sweep that was used.
        /// </summary>
        /// <value>Sweep/FFT.</value>
        Types.AcquisitionTech AcquisitionTech { get; set; }
        #endregion

        /// <summary>
        /// Frequency array. To set use XY data interface
        /// </summary>
        double[] Freq { get; }

        /// <summary>
        /// Time array. To set use XY data interface
        /// </summary>
        double[] Time { get; }

        /// <summary>
        /// Frequency sweep log or linear
        /// </summary>
        bool FreqLogType { get; set; }

        /// <summary>
        /// Start frequency of the sweep
        /// </summary>
        double StartFreq { get; set; }

        /// <summary>
        /// Stop frequency of the sweep
        /// </summary>
        double StopFreq { get; set; }

        /// <summary>
        /// All meta data associated with the captured trace
        /// </summary>
        SpectrumMetaData MetaData { get; set; }
    }
    #endregion

    /// <summary>
    /// Interface for all things XY.
    /// </summary>
    public interface IXYData
    {
        /// <summary>
        /// The X data array
        /// </summary>
        double[] X { get; set; }

        /// <summary>
        /// The Y data array
        /// </summary>
        double[] Y { get; set; }

        /// <summary>
        /// Number of valid points
        /// </summary>
        int NumPoints { get; set; }

        /// <summary>
        /// Number number of valid data points, 0 to NumValidPoints - 1
        /// </summary>
        int NumValidPoints { get; set; }

        /// <summary>
        /// Returns the number closest to the value val if the value is between the upperbucket and the lowerbucket.  Returns -1 if so
        /// outside the span.
        /// </summary>
        /// <param name="val">The value to look for</param>
        /// <returns>The index of the value.</returns>
        int FindIFromVal(double val);

        /// <summary>
        /// Takes a position in user units and tells us the bucket number where that value is
        /// </summary>
        /// <param name="xPos">position in user units</param>
        /// <returns>The index of the position</returns>
        double FindBucket(double xPos);

        /// <summary>
        /// Find the point at the x index
        /// </summary>
        /// <param name="bucket">x index</param>
        /// <returns>The x value</returns>
        double FindX(double bucket);

        /// <summary>
        /// Gets the X bucket size
        /// </summary>
        double BucketSize { get; }

        /// <summary>
        /// Gets the range of X's
        /// </summary>
        double XRange { get; }

        /// <summary>
        /// Finds the X value at the start of the mesurement
        /// </summary>
        double XStart { get; }

        /// <summary>
        /// Finds the X value at the end of the measurement
        /// </summary>
        double XStop { get; }
    }

    #region Spectrum Specific Meta Data structure
    /// <summary>
    /// Structure used to store Spectrum Meta data. This will eventually replace all of the old, we don't use anymore, properties
    /// in the Spectrum interface.
    /// </summary>
    [Serializable]
    public struct SpectrumMetaData
    {
        /// <summary>Sweep time.</summary>
        public double sweepTime;

        /// <summary>Start frequency.</summary>
        public double startFreq;

        /// <summary>Stop frequency.</summary>
        public double stopFreq;

        /// <summary>Average type.</summary>
        public GPSA.AverageType averType;

        /// <summary>Resolutin Bandwidth</summary>
        public double rbw;

        /// <summary>Filter shape</summary>
        public GPSA.RbwShape rbwShape;

        /// <summary>Filter bandwidth</summary>
        public GPSA.RbwFilterBw rbwFilterBW;

        /// <summary>Video Bandwidth</summary>
        public double vbw;

        /// <summary>Sweep or FFT or IQ tune</summary>
        public Types.AcquisitionTech sweepType;

        /// <summary>Detector</summary>
        public Types.Detector detector;

        /// <summary>Vertical scale</summary>
        public Types.ScaleType xscaleType;

        /// <summary>Input attenuation</summary>
        public double atten;

        /// <summary>Save whether the preamp was turned on </summary>
        public bool preampState;

        /// <summary>Save what preamp band was used </summary>
        public Types.PreampBand preampBand;

        /// <summary>Trigger Source</summary>
        public Types.TriggerSource triggerSource;

        /// <summary>Trigger delay</summary>
        public double triggerDelay;

        /// <summary>Trigger level</summary>
        public double triggerLevel;

        /// <summary>Trigger slope</summary>
        public Types.Slope triggerSlope;

        /// <summary>Phase noise setting</summary>
        public Types.PhaseNoiseOpt phaseNoiseOpt;

        /// <summary>Swept IF gain</summary>
        public LowHigh sweptIfGain;

        /// <summary>FFT IF gain</summary>
        public FftIfGainUI fftIfGain;

        /// <summary>Input coupling</summary>
        public Types.InputCoupling inputCoupling;

        /// <summary>FFT width</summary>
        public double fftWidth;

        /// <summary>Ext reference freq</summary>
        public double extRefFreq;

        /// <summary>Signal input; RF, MW COMB, LOW_BAND_CW, etc.</summary>
        public Types.RFSignalInput signalInput;

        /// <summary>input loss</summary>
        public double rflOffset;

        /// <summary>Ext mixer conversion loss</summary>
        public double extAmpGain;
    }
    #endregion Spectrum specific Meta data structure
}
