/*
 * Finds the highest linear power in a 1 MHz window of a trace at the edges of the integrated
 * bandwidth and turns it into a density in dBm. The window ending at the IBW stop frequency is
 * evaluated in a loop, with its integer bin indices stepped back one bin per pass. One more
 * window, starting at the IBW start frequency, is then added. A window outside the trace span, or
 * a failed range calculation, gives null.
 */
using System;
using Shared.SA.Core.Logics;
using static Shared.SA.Core.Logics.IntegratedPowerCalcEngineUtilities;

namespace Shared.SA.Core.Engines
{
    /// <summary>
    /// Calculate IPBW or PSD values for WLAN measurement.
    /// </summary>
    internal class WlanPsdCalcEngine : IPsdCalcEngine
    {
        private readonly WlanPsdCalcParam _parameters;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parameters"></param>
        public WlanPsdCalcEngine(WlanPsdCalcParam parameters)
        {
            _parameters = parameters;
        }

        #region Public Methods and Operators

        /// <summary>
        ///  Calculate the IPBW or PSD values.
        /// </summary>
        /// <returns>Returns the calculated IPBW or PSD values.</returns>
        public double? Execute()
        {
            double firstbucket;
            double lastbucket;
            int x1;
            int x2;
            double y1;
            double y2;
            double totalpow;
            var fend1 = _parameters.IbwStopFrequency;
            // 1MHz for -500kHz < F0 < 500kHz
            var reskHz = 1e6;
            // For example, an IBW stop of 10e6 Hz gives a window from 9e6 to 10e6 Hz, which must
            // lie within the trace start and stop frequencies or the method returns null.
            var fstart1 = fend1 - reskHz;

            if (fstart1 < _parameters.TraceStartFrequency ||
                fend1 > _parameters.TraceStopFrequency)
                return null;

            ////finding maxpow
            var x1new = _parameters.StartIndex;
            var y1new = _parameters.FractionalStartBucket;
            // CalculateRanges overwrites x2new and y2new; x1new and y1new keep the StartIndex and
            // FractionalStartBucket values, which set the lower limit of the scan.
            var x2new = _parameters.StartIndex;
            var y2new = _parameters.FractionalStartBucket;
            if (!CalculateRanges(_parameters.TraceStartFrequency, _parameters.StepFreq, _parameters.NumBinIntervals,
                    fstart1, fend1, out firstbucket, out lastbucket, out x2new, out x2, out y2new, out y1))
            {
                return null;
            }

            // maxpow starts at 0, so if no window gives positive power it stays 0 and the final
            // Math.Log10 returns negative infinity.
            double maxpow = 0;
            // The body runs at least once. Each pass uses both integer bins one lower than the
            // pass before, keeping firstbucket, lastbucket and the fractional values. The loop
            // continues while x2new is above StartIndex, or equal to it with y2new below
            // FractionalStartBucket.
            do
            {
                totalpow = CalculateLinTotalPower(_parameters.TraceDataFloat, firstbucket, lastbucket, x2new, x2,
                    y2new,
                    y1, _parameters.VoltsSqToDbm, _parameters.TraceAmpltdUnit);
                if (totalpow > maxpow)
                    maxpow = totalpow;
                x2new--;
                x2--;
            } while ((x2new > x1new) || ((x2new == x1new) && (y2new < y1new)));

            var fstart2 = _parameters.IbwStartFrequency;
            var fend2 = fstart2 + reskHz;

            if (fstart2 < _parameters.TraceStartFrequency ||
                fend2 > _parameters.TraceStopFrequency)
                return null;

            if (!CalculateRanges(_parameters.TraceStartFrequency, _parameters.StepFreq, _parameters.NumBinIntervals,
                    fstart2, fend2,
                    out firstbucket, out lastbucket, out x2, out x1, out y1, out y2))
            {
                return null;
            }

            // The second window is evaluated only once and competes with the scan's maximum.
            totalpow = CalculateLinTotalPower(_parameters.TraceDataFloat, firstbucket, lastbucket, x2, x1, y1,
                y2,
                _parameters.VoltsSqToDbm, _parameters.TraceAmpltdUnit);
            if (totalpow > maxpow)
                maxpow = totalpow;

            // For example, maxpow 2e-3 with WinRatio 1 and Nbw 1e3 gives 10*log10(2e-6) ≈ -56.99,
            // to which VoltsSqToDbm is added.
            var ret = 10.0 * Math.Log10(maxpow * _parameters.WinRatio / _parameters.Nbw) +
                      _parameters.VoltsSqToDbm;
            return ret;
        }
        #endregion
    }
}
