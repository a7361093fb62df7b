/*
 * Adapts the spectrum emission mask measurement descriptor for WLAN. The constructor asks the base
 * class to output the WLAN trace at 100 kHz RBW. Prepare lets the base class fill its outputs
 * first, then may swap the offset table's relative limits for a frequency-dependent mask shape.
 */
using System.Collections;
using System.Windows.Forms;

using Agilent.SA.Dsp;
using Agilent.SA.Types;

using Agilent.SA.MAC.Sequencer;

using Agilent.SAPhysics.Interfaces;
using Agilent.SA.Physics.Wlan;

namespace Agilent.SA.MAC
{
	public class WlanSEMMeasurementDescriptor : SEMMeasurementDescriptor
	{
        public WlanSEMMeasurementDescriptor(IAnalysisStepCompletion analysisStep, IVariables macVariables, Hashtable platformConfig, double frequency
            )
            : base(analysisStep, macVariables, platformConfig, frequency, outputWlanSemTraceRbw100K: true )
		{ }

        /// <summary>
        /// Gets the modified SEM limit.
        /// (WLAN will modify the mask shape according to the frequency)
        /// </summary>
        /// <param name="radioStandard">The radio standard.</param>
        /// <param name="minRequiredSampleInterval">minimum required sample interval</param>
        /// <param name="minRequiredIFBW">minimum require IFBW</param>
        /// <param name="maxRequiredIFBWNoise">maximum required IFBW for the noise. The channel power BW might not be valid when the IFBW>maxRequiredIFBWNoise. The noise droop error increases dramatically when IFBW>maxRequiredIFBWNoise</param>
        public override void Prepare(ListSequencerRadioStandard radioStandard, out double minRequiredSampleInterval, out double minRequiredIFBW, out double maxRequiredIFBWNoise)
        {
            // Runs first so the WLAN limits are layered on the base result. The loop below reads
            // eight entries of mOffsetParametersTable, so that table must hold at least eight.
            base.Prepare(radioStandard, out minRequiredSampleInterval, out minRequiredIFBW, out maxRequiredIFBWNoise);

            SemInterface semInterface = ModeInterface.GetMeasInterface<SemInterface>(mMeasurementName);

            // The limits are replaced only in WLAN mode, with the WLAN limit state off and
            // standard A or J; otherwise the base table stays unchanged.
            if (semInterface.SemIsWlan && semInterface.SemWlanLimitState == SemInterface.SemWlanLimit.Off)
            {
                if (semInterface.SemWlanRadioStd == WLANRadioStandard.A || semInterface.SemWlanRadioStd == WLANRadioStandard.J)
                {
                    // Twelve slots, but only the first eight are filled below; the rest keep their
                    // default values.
                    Sem.OffsetParameters[] newOffsetParam = new Sem.OffsetParameters[12];
                    
                    for (int ranges = 0; ranges < 8; ranges++)
                    {
                        newOffsetParam[ranges] = mOffsetParametersTable[ranges];

                        // The 5 GHz threshold picks the mask. At 5.2e9 Hz range 3 gets -40 to -40,
                        // while at 2.4e9 Hz it gets -45 to -45.
                        if (mFrequency >= 5e9)
                        {
                            newOffsetParam[ranges].LimitRelStart = WlanHighFreqRelStart[ranges];
                            newOffsetParam[ranges].LimitRelStop = WlanHighFreqRelStop[ranges];
                        }
                        else
                        {
                            newOffsetParam[ranges].LimitRelStart = WlanLowFreqRelStart[ranges];
                            newOffsetParam[ranges].LimitRelStop = WlanLowFreqRelStop[ranges];
                        }
                    }

                    mOffsetParametersTable = newOffsetParam;
                }
            }
        }

        /// <summary>
        /// Indexed by range 0 to 7. Each start equals the previous range's stop, so the mask steps
        /// down from 0 without gaps.
        /// </summary>
        static double[] WlanHighFreqRelStart = new double[] { 0, -20, -28, -40, -40, -40, -40, -40 };
        static double[] WlanHighFreqRelStop = new double[] { -20, -28, -40, -40, -40, -40, -40, -40 };
        static double[] WlanLowFreqRelStart = new double[] { 0, -20, -28, -45, -45, -45, -45, -45 };
        static double[] WlanLowFreqRelStop = new double[] { -20, -28, -45, -45, -45, -45, -45, -45 };
    }
}
