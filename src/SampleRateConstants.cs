/*
 * Holds sample-rate and IF bandwidth defaults for IQ measurements and reads a platform
 * configuration table once, when the class is first used. Each DEFAULT_*_SAMPLING_FREQUENCY equals
 * its IFBW times IQ_HANDLER_SAMPLERATE_IFBW_RATIO, and each sample interval is the reciprocal of
 * that frequency. MAX_SAMPLING_FREQ and DEFAULT_DISCRETE_PAVT_IFBW apply the same ratio to values
 * held in static fields. The discrete PAvT rate can be changed at run time through
 * UpdateDefaultDisPAvTSampleRate, and the derived IF bandwidth follows it.
 */
using System.Collections;
using System.Linq;
using Agilent.SA.GPSA;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    public class SampleRateConstants
    {
        #region config property accesssors

        /// <summary>
        /// Maximum sampling frequency for IQ measurements.
        /// </summary>
        public static double MAX_SAMPLING_FREQ
        {
            get
            {
                // Derived on every read from the configured maximum info bandwidth; for example, a
                // configured 40e6 gives 40e6 × 1.25 = 50e6.
                return m_MaxIfBwIQMeas * IQ_HANDLER_SAMPLERATE_IFBW_RATIO;
            }
        }

        /// <summary>
        /// Default sample rate for discrete power versus time measurements.
        /// </summary>
        public static double DEFAULT_DISCRETE_PAVT_SAMPLE_RATE
        {
            get
            {
                return m_DefaultDiscretePAvTSampleRate;
            }
        }

        /// <summary>
        /// Default IF BW for discrete power versus time measurements.
        /// </summary>
        public static double DEFAULT_DISCRETE_PAVT_IFBW
        {
            get
            {
                // Follows any value set through UpdateDefaultDisPAvTSampleRate; with the initial
                // 625000 it returns 625000 / 1.25 = 500000.
                return DEFAULT_DISCRETE_PAVT_SAMPLE_RATE / IQ_HANDLER_SAMPLERATE_IFBW_RATIO;
            }
        }

        /// <summary>
        /// Declared before m_MaxIfBwIQMeas because static field initializers run in text order and
        /// that field reads this table. The MaxInfoBWForIQMeas entry must hold a boxed double, or
        /// the cast fails when the type is initialized.
        /// </summary>
        static Hashtable m_platformConfig = Util.GetSystemPlatformDatabase();

        /// <summary>
        /// The maximum IQ measurement info BW, read from the platform configuration
        /// </summary>
        private static double m_MaxIfBwIQMeas = (double)m_platformConfig["MaxInfoBWForIQMeas"];

        /// <summary>
        /// The only mutable default here. UpdateDefaultDisPAvTSampleRate replaces it, and both
        /// discrete PAvT properties read it on every call.
        /// </summary>
        private static double m_DefaultDiscretePAvTSampleRate = 625000;

        /// <summary>
        /// Each DEFAULT_*_SAMPLING_FREQUENCY below is its IFBW times this ratio, and each
        /// *_SAMPLE_INTERVAL is the reciprocal of that frequency. For WCDMA, 5e6 × 1.25 = 6.25e6
        /// and 1 / 6.25e6 = 1.6e-07.
        /// </summary>
        public const double IQ_HANDLER_SAMPLERATE_IFBW_RATIO = 1.25;   // all tested bandwidths on MXA are also defining the sample rate ==> 1.25, according to Standard!
        /// <summary>
        /// Reciprocal of the ratio above (1 / 1.25 = 0.8): multiplying a sample rate by it gives
        /// the IF bandwidth, for example 6.25e6 × 0.8 = 5e6.
        /// </summary>
        public const double IQ_HANDLER_IFBW_SAMPLERATE_RATIO = 0.8;   // according to Standard! // 640/800

        public const double BEBOP_SAMPLING_IFBW_RATIO = 1.28; // according to Standard!

        public const double DEFAULT_1XEVDO_IFBW = 1.55e6;
        public const double DEFAULT_1XEVDO_SAMPLING_FREQUENCY = 1.9375e6;
        public const double DEFAULT_1XEVDO_SAMPLE_INTERVAL = 5.161290322580646e-07;
        public const double DEFAULT_WCDMA_IFBW = 5e6;
        public const double DEFAULT_WCDMA_SAMPLING_FREQUENCY = 6.25e6;
        public const double DEFAULT_WCDMA_SAMPLE_INTERVAL = 1.6e-07;
        public const double DEFAULT_CDMA2K_IFBW = 1.55e6;
        public const double DEFAULT_CDMA2K_SAMPLING_FREQUENCY = 1.9375e6;
        public const double DEFAULT_CDMA2K_SAMPLE_INTERVAL = 5.161290322580646e-07;
        public const double DEFAULT_CDMA2K_DO_EVM_IFBW = 5e6;
        public const double DEFAULT_CDMA2K_DO_EVM_SAMPLING_FREQUENCY = 6.25e6;
        public const double DEFAULT_CDMA2K_DO_EVM_SAMPLE_INTERVAL = 1.6e-07;
        public const double DEFAULT_GSM_IFBW = 510000;
        public const double DEFAULT_GSM_SAMPLING_FREQUENCY = 637500;
        /// <summary>
        /// GSM follows the same rule: 510000 × 1.25 = 637500, and 1 / 637500 ≈ 1.5686e-06.
        /// </summary>
        public const double DEFAULT_GSM_SAMPLE_INTERVAL = 1.568627450980392e-06;
        public const double DEFAULT_GSM_ORFS_IFBW = 4e6;
        public const double DEFAULT_GSM_ORFS_SAMPLING_FREQUENCY = 5e6;
        public const double DEFAULT_GSM_ORFS_SAMPLE_INTERVAL = 2e-07;
        public const double DEFAULT_NOFORMAT_IFBW = 1e6;
        public const double DEFAULT_NOFORMAT_SAMPLING_FREQUENCY = 1.25e6;
        public const double DEFAULT_NOFORMAT_SAMPLE_INTERVAL = 8e-07;
        public const double DEFAULT_TDSCDMA_IFBW = 1.5e6;
        public const double DEFAULT_TDSCDMA_SAMPLING_FREQUENCY = 1.875e6;
        public const double DEFAULT_TDSCDMA_SAMPLE_INTERVAL = 5.333333333333333e-07;
        public const double BEBOP_ISF_AUTO = 0;
        public const double BEBOP_ISF_GSM_EDGE = 1.0833333332e6;
        public const double BEBOP_ISF_WCDMA = 3.84e6;
        public const double BEBOP_ISF_C2K_EVDO = 2.4567e6;
        public const double DEFAULT_WLAN20M_IFBW = 2.5e7;
        public const double DEFAULT_WLAN20M_SAMPLING_FREQUENCY = 3.125e7;
        public const double DEFAULT_WLAN20M_SAMPLE_INTERVAL = 3.2e-08;
        public const double DEFAULT_WLAN40M_IFBW = 4e7;
        public const double DEFAULT_WLAN40M_SAMPLING_FREQUENCY = 5e7;
        public const double DEFAULT_WLAN40M_SAMPLE_INTERVAL = 2e-08;
        public const double DEFAULT_WLAN25M_IFBW = 2.2e7;
        public const double DEFAULT_WLAN25M_SAMPLING_FREQUENCY = 2.75e7;
        public const double DEFAULT_WLAN25M_SAMPLE_INTERVAL = 3.636363636363636e-08;
        public const double DEFAULT_WLAN80M_IFBW = 8e7;
        public const double DEFAULT_WLAN80M_SAMPLING_FREQUENCY = 1e8;
        public const double DEFAULT_WLAN80M_SAMPLE_INTERVAL = 1e-08;
        public const double DEFAULT_WLAN160M_IFBW = 1.6e8;
        public const double DEFAULT_WLAN160M_SAMPLING_FREQUENCY = 2e8;
        public const double DEFAULT_WLAN160M_SAMPLE_INTERVAL = 5e-09;
        public const double DEFAULT_BT_IFBW = 8e6;
        public const double DEFAULT_BT_SAMPLING_FREQUENCY = 1e7;
        public const double DEFAULT_BT_SAMPLE_INTERVAL = 1e-07;
        public const double DEFAULT_BTPower_IFBW = 3e6;
        public const double DEFAULT_BTPower_SAMPLING_FREQUENCY = 3.75e6;
        public const double DEFAULT_BTPower_SAMPLE_INTERVAL = 2.6666666666666667e-07;
        public const double DEFAULT_ZIGBEE_IFBW = 8e6;
        public const double DEFAULT_ZIGBEE_SAMPLING_FREQUENCY = 1e7;
        public const double DEFAULT_ZIGBEE_SAMPLE_INTERVAL = 1e-07;

        #endregion config property accesssors

        /// <summary>
        /// Maximum IF BW for IQ measurements at the given center frequency.
        /// </summary>
        public static double GetMaxIFBW(double centerFrequency)
        {
            // Passes the configured maximum and the platform table to
            // SweepEngine.SnapToValidWBDifShiftedIfBwRange, so the result depends on the center
            // frequency as that method decides. MAX_SAMPLING_FREQ, by contrast, scales the
            // configured maximum directly.
            return SweepEngine.SnapToValidWBDifShiftedIfBwRange(centerFrequency, m_MaxIfBwIQMeas, m_platformConfig);
        }

        /// <summary>
        /// Sets the default sample rate for discrete power versus time measurements.
        /// </summary>
        public static void UpdateDefaultDisPAvTSampleRate(double newSampleRate)
        {
            // No range check is made: a value of 0 makes DEFAULT_DISCRETE_PAVT_IFBW return 0.
            // Because the field is static, the change applies to every later caller.
            m_DefaultDiscretePAvTSampleRate = newSampleRate;
        }
    }
}
