/*
 * Chooses a mechanical attenuation from a measured peak power and center frequency over repeated
 * calls. Execute returns true while another pass is wanted and leaves its pick in MechAtten. Once
 * ranging ends it resets the count and returns false; ResetCount starts a fresh sequence.
 */
using System;

namespace Agilent.SA.MAC
{
    public class MmrAutorange
    {
        private double _rfInputRangingRefPower;
        public int AutorangeCount { get; private set; }

        private const double MIXER_LEVEL_BAND_0 = -28.0;
        private const double MIXER_LEVEL_BAND_1 = -32.0;
        public int MinAtten { get; set; }

        public int MechAtten { get; private set; }

        public MmrAutorange( int minAtten = 10)
        {
            AutorangeCount = 0;
            MinAtten = minAtten;
        }

        public bool Execute(double rfPower, double centerFreq)
        {
            bool continueRanging = true;
            double mixerLevel = centerFreq < 3.050e9 ? MIXER_LEVEL_BAND_0 : MIXER_LEVEL_BAND_1;
            double desiredAtten = rfPower - mixerLevel;

            // The first pass stores the reference power. Later passes go on only while power is
            // more than 1.0 above it and fewer than six passes have run.
            if (AutorangeCount == 0)
            {
                _rfInputRangingRefPower = rfPower;
            }

            else if (!(rfPower - _rfInputRangingRefPower > 1.0) || AutorangeCount >= 6) // backoff ref should usually be 16.69, so 1 db is +/- tolerance
            {
                AutorangeCount = 0;
                return false;
            }

            if (desiredAtten <= MinAtten)
            {
                MechAtten = MinAtten;
            }
            else if (desiredAtten > MinAtten)
            {
                MechAtten = (int)Math.Ceiling(desiredAtten);
                // Odd values drop by one: 24.5 rounds up to 25, which gives 24.
                MechAtten = MechAtten % 2 == 0 ? MechAtten : MechAtten - 1;
                MechAtten = Math.Min(70, MechAtten);    
                MechAtten = Math.Max(MinAtten, MechAtten);
            }

            AutorangeCount++;
            return continueRanging;
        }

        public void ResetCount()
        {
            AutorangeCount = 0;
        }
    }
}
