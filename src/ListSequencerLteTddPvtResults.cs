namespace Agilent.SA.MAC
{
    using System.Linq;

    /// <summary>
    /// Enumeration of All the ListSequencerLteTddPvtResults
    /// </summary>
    public enum ListSequencerLteTddPvtResults
    {
        /// <summary>
        /// Overall_PassFail is 0 and the four timing and off-power pass/fail results are 1 to 4.
        /// Measured values start at MeanPower, which is 5.
        /// </summary>
        [QueryNameAttribute("Fail")]
        Overall_PassFail,

        [QueryNameAttribute("RampUpTimeFail")]
        RampUpTimePassFail,
        [QueryNameAttribute("RampDownTimeFail")]
        RampDownTimePassFail,
        [QueryNameAttribute("OffPwrBeforeFail")]
        OffPowerBeforePassFail,
        [QueryNameAttribute("OffPwrAfterFail")]
        OffPowerAfterPassFail,

        [QueryNameAttribute("MeanPwr")]
        MeanPower,
        [QueryNameAttribute("BurstWidth")]
        BurstWidth,
        [QueryNameAttribute("TriggerDiffTime")]
        TriggerDiffTime,	// needed for undergrading burst width
        [QueryNameAttribute("RampUpTime")]
        RampUpTime,
        [QueryNameAttribute("RampDownTime")]
        RampDownTime,
        [QueryNameAttribute("OffPwr")]
        OffPower,
        [QueryNameAttribute("OffPwrAfter")]
        OffPowerAfter,
        [QueryNameAttribute("MaxPwr")]
        MaxPower,
        [QueryNameAttribute("MinPwr")]
        MinPower,

        // Hidden SCPI readable registers, Might be not visible to users. Needed for debugging, and alignments.
        [QueryNameAttribute("ActualSampleInterval")]
        ActualSampleInterval, // A2D sampling rate used

        [QueryNameAttribute("ActualNumOfSamples")]
        ActualNumOfSamples, // Requested num of samples at A2D 

        [QueryNameAttribute("TraceSampleInterval")]
        TraceSampleInterval, // Data points sample rate that is traced at decimation filter.

        [QueryNameAttribute("TraceNumOfSamples")]
        TraceNumOfSamples, // Actual num of samples after the decimation filter.

        /// <summary>
        /// EnvelopedBm is last at 19. Following its own note, the trace length must stay the same
        /// from one trace to the next.
        /// </summary>
        [QueryNameAttribute("EnvelopedBm")]
        EnvelopedBm, // (The number of traced points must be the same from one trace to the next) hidden SCPI readable registers
    }
}
