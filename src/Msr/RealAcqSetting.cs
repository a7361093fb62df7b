namespace Agilent.SA.MAC.Msr
{
    /// <summary>
    /// The actual acquisition settings the IQ acquisition handler reports for an acquisition
    /// configuration (after PreviewSettings): the sampling frequency it will use and its IF bandwidth.
    /// The EVM measurements cache one per configuration key.
    /// </summary>
    public class RealAcqSetting
    {
        /// <summary>Actual sampling frequency in Hz (the inverse of the handler's sample interval).</summary>
        public double ActualSamplingFrequency { get; set; }

        /// <summary>Actual IF bandwidth in Hz.</summary>
        public double ActualIFBW { get; set; }
    }
}
