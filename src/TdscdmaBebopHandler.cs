namespace Agilent.SA.MAC
{
    /// <summary>
    /// Setting values the TD-SCDMA demodulation handlers pass to the engine as integers. In each
    /// mode 0 lets the engine find the value itself; Preset sends the user-entered vector with it.
    /// </summary>
    public static class TdscdmaBebopHandler
    {
        public enum ActiveIDModeTypes
        {
            Auto = 0,
            Preset = 1
        }

        public enum ActiveIDThresholdSettingModeTypes
        {
            Auto = 0,
            Manual = 1
        }

        public enum MidambleShiftModeTypes
        {
            Auto = 0,
            Preset = 1
        }

        public enum ModFormatIDModeTypes
        {
            Auto = 0,
            Preset = 1
        }

        /// <summary>
        /// Frequency the EVM reference is built on: the ideal carrier, or the one measured on the
        /// received signal.
        /// </summary>
        public enum FrequencyReferenceTypes
        {
            ReceivedIdealFrequency = 0,
            ReceivedFrequency = 1
        }
    }
}
