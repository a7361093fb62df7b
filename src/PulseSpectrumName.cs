
/*
 * Defines the string names for pulse spectrum inputs, input data and outputs as compile-time
 * constants, so callers can use a symbol instead of repeating each literal.
 */
namespace Agilent.SA.MAC
{
    /// <summary>
    /// var names of pulse spectrum
    /// </summary>
    public class PulseSpectrumName
    {
        /// <summary>
        /// inputs
        /// </summary>        
        public const string MaxFftSize = "maxFFTSize";
        public const string WindowType = "windowType";
        public const string SpectrumType = "spectrumType";
        public const string NumSettlingSamples = "numSettlingSamples";
        public const string DetectorType = "detectorType";
        /// <summary>
        /// Same text as PulseDemodName.SamplingFrequency, so a case-sensitive key lookup treats the
        /// two constants as the same name.
        /// </summary>
        public const string SamplingFrequency = "samplingFrequency";

        /// <summary>
        /// input data
        /// </summary>
        public const string FmInputDataV = "fmInputDataV";
        public const string ResBW3dB = "resBW3dB";

        /// <summary>
        /// outputs
        /// </summary>
        public const string PwrSpectrumV = "pwrSpectrumV";
        public const string MagSpectrumV = "magSpectrumV";

        /// <summary>
        /// These four values start with a capital letter, unlike the other names here, so
        /// case-sensitive matching needs this exact casing.
        /// </summary>
        public const string AcquisitionSpectrum = "AcquisitionSpectrum";
        public const string MeasFmSpectrum = "MeasFmSpectrum";
        public const string RefFmSpectrum = "RefFmSpectrum";
        public const string ErrFmSpectrum = "ErrFmSpectrum";
    }

}
