using System;

namespace Shared.SA.Core.Engines
{
    /// <summary>
    /// Calculate PSD values based on some simple formula.
    /// </summary>
    internal class SimplePsdCalcEngine : IPsdCalcEngine
    {
        private readonly SimplePsdCalcParams _parameters;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parameters"></param>
        public SimplePsdCalcEngine(SimplePsdCalcParams parameters)
        {
            _parameters = parameters;
        }

        /// <summary>
        ///  Calculate the PSD values based on some simple formula.
        /// </summary>
        /// <returns>Returns the calculated PSD values.</returns>
        public double? Execute()
        {
            // PSD in dB per hertz is the integrated power minus 10·log10(PsdBw). For example, 20
            // dBm over 1e6 Hz gives 20 - 60 = -40.
            return _parameters.IbwPower + 10 * Math.Log10(1.0 / _parameters.PsdBw);
        }
    }

    /// <summary>
    /// This class represent the parameters needed for SimplePsdCalcEngine.
    /// </summary>
    internal class SimplePsdCalcParams
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="ibwPower">Integrated Bandwidth Power</param>
        /// <param name="psdBw">PSD Bandwidth</param>
        public SimplePsdCalcParams(double ibwPower, double psdBw)
        {
            IbwPower = ibwPower;
            PsdBw = psdBw;
        }

        public double IbwPower { get; }

        public double PsdBw { get; }
    }
}
