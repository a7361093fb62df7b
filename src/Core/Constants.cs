namespace Agilent.SA.MAC
{
    /// <summary>
    /// Constants shared by measurements of the Agilent.SA.MAC namespace.
    /// </summary>
    public static class Constants
    {
        /// <summary>Code channels of a TD-SCDMA slot (spreading factor 16).</summary>
        public const int MAX_CODE_CHANNEL = 16;

        /// <summary>3 dB bandwidth, in FFT bins, of each FFT window (indexed by window number).</summary>
        public static double[] WindowBw3dB
        {
            get { return Agilent.SA.Dsp.FourierTransform.WindowBw3dB; }
        }
    }
}
