namespace Agilent.SA.MAC
{
    /// <summary>
    /// Codes the VSA engine's analog demodulation reports through reportError(). All are at or above
    /// BebopMedAlgErrors.OUT_OF_RANGE (4000), so the handler keeps them as warnings, not failures. The
    /// filter codes form one range, checked with &gt;= and &lt;= by AnalogDemod.
    /// </summary>
    public static class AnalogDemodBebopWarning
    {
        public const int ADEM_DSP_FILTER_NOT_APPLIED = 4100;
        public const int ADEM_DSP_FILTER_PREWRAP_FREQ_REFEXMODLFREQ = 4105;
        public const int ADEM_DSP_HIPASSFILTER_APPLIED = 4110;
        public const int ADEM_DSP_WARNING_INACCURATE_SINAD_RESULT = 4120;
        public const int ADEM_DSP_WARNING_INSUFFICIENT_DATA = 4000;
    }

    /// <summary>Detector modes of the engine's analog demodulation (the handler passes them as int).</summary>
    public enum DetectorModeDefinition
    {
        BE_MEAS_DETECTOR_PEAK_POS = 0,
        BE_MEAS_DETECTOR_PEAK_NEG = 1,
        BE_MEAS_DETECTOR_RMS = 2,
        BE_MEAS_DETECTOR_NORMAL = 3,
    }

    /// <summary>Result options of the engine's analog demodulation.</summary>
    public enum AnalogDemodResultDefinition
    {
        BE_GELATO_RESULT_OPT_SINAD = 7,
    }

    /// <summary>Window names the engine's analogWindowType parameter takes.</summary>
    public static class WindowMode
    {
        public const string modGaussianString = "Gaussian";
    }

    /// <summary>
    /// Index of each FM stereo waveform in the handler's 15 stereo output segments (m_dumsFMStereo).
    /// </summary>
    public enum FMStereoConstants
    {
        FMSTEREO_RDS_V = 0,
        FMSTEREO_PILOT_V,
        FMSTEREO_MONOPOWER_V,
        FMSTEREO_MONOSPEC_V,
        FMSTEREO_MONO_V,
        FMSTEREO_STEREO_V,
        FMSTEREO_MPXPOWER_V,
        FMSTEREO_MPXSPEC_V,
        FMSTEREO_MPX_V,
        FMSTEREO_LEFTPOWER_V,
        FMSTEREO_LEFTSPEC_V,
        FMSTEREO_LEFT_V,
        FMSTEREO_RIGHTPOWER_V,
        FMSTEREO_RIGHTSPEC_V,
        FMSTEREO_RIGHT_V,
    }
}
