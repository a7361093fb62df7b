using System;
using Agilent.SA.MAC;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// NFUserCalCalcResults is used to calculate the results for the user calibrated distribution spot noise 
    /// and distribution phot pcold app.
    /// </summary>
	public class NFUserCalCalcResults : NFCalcResultsBase
	{
        #region constructor
        /// <summary>
        ///  Constructor:Initializes a new instance of the NFUserCalCalcResults class
        /// </summary>
        /// <param name="variables">The variables object that provides access to noise figure & spot noise 
        /// instrument variables</param>
        /// <param name="algorithm">The object that performs the actual calculations</param>
        public NFUserCalCalcResults(IVariables variables, INFAlgorithm algorithm)
            : base(variables, algorithm) { }
        #endregion

        #region overrides NFCalcResultsBase
        /// <summary>
        /// Execute the calculation for the sanity check only
        /// </summary>
        /// <param name="powers">Buckets that are getting processed.</param>
        public override void Execute(double[] powers)
        {
            // While a calibration is running only the two sanity-check powers are reported,
            // converted to milliwatts; slots 2 to 14 are set to NaN so no result from an earlier
            // measurement stays visible.
            if (CalInProgress)
            {
                // in sanity check we have only two bins
                ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[0] = DbmToMWatt(powers[0]);
                ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[1] = DbmToMWatt(powers[1]);

                // avoid to display old results
                for (int i = 2; i < 15; i++)
                {
                    ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[i] = double.NaN;
                }
            }
            else
            {
                // 0 : measured tcold
                ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[0] = m_MeasTcold;

                // set update parameters and calculate the algorithm for Noise Figure Traces
                double rbw = (double)m_Variables[NoiseFigureNameStrings.ResolutionBW].Value;

                // create dBm trace for the algorithm.
                m_Algorithm.Prepare(powers, rbw, this);

                // Slot 0 and slots 8 to 14 are filled in both branches; only the
                // mismatch-corrected slots 1 to 7 depend on this flag and are NaN when it is
                // false, which callers rely on.
                if (m_Corrected == false)
                {
                    // not compensated for mismatch
                    // Calling code expects that the NA results are NaN in this case
                    for (int i = 1; i < 8; i++)
                    {
                        ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[i] = double.NaN;
                    }
                }
                else
                {
                    ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[1] = m_Algorithm.GetResult(NFTraceDataType.NoiseFigureTrace,
                                                                                            true);
                    ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[2] = m_Algorithm.GetResult(NFTraceDataType.GainTrace,
                                                                                            true);
                    ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[3] = m_Algorithm.GetResult(NFTraceDataType.PowerPhotTrace,
                                                                                            true);
                    ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[4] = m_Algorithm.GetResult(NFTraceDataType.PowerPcoldTrace,
                                                                                            true);
                    // for user cal this should be the same as power (pcold, Tphot, Tpcold) uncorrected.  
                    // return as generic noise power so it becomes the correct noise power Floor
                    ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[5] = m_Algorithm.GetResult(NFTraceDataType.GenericNoisePower,
                                                                                            true);
                    // return these as the correct bounding traces
                    ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[6] = m_Algorithm.GetResult(NFTraceDataType.LowerBoundTrace,
                                                                                            true);
                    ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[7] = m_Algorithm.GetResult(NFTraceDataType.UpperBoundTrace,
                                                                                            true);

                }

                // 8 - 14 : not compensated for mismatch results
                ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[8] = m_Algorithm.GetResult(NFTraceDataType.NoiseFigureTrace,
                                                                                    false);
                ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[9] = m_Algorithm.GetResult(NFTraceDataType.GainTrace,
                                                                                    false);
                ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[10] = m_Algorithm.GetResult(NFTraceDataType.PowerPhotTrace,
                                                                                    false);
                ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[11] = m_Algorithm.GetResult(NFTraceDataType.PowerPcoldTrace,
                                                                                    false);
                ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[12] = m_Algorithm.GetResult(NFTraceDataType.GenericNoisePower,
                                                                                    false);
                ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[13] = m_Algorithm.GetResult(NFTraceDataType.LowerBoundTrace,
                                                                                    false);
                ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[14] = m_Algorithm.GetResult(NFTraceDataType.UpperBoundTrace,
                                                                                    false);

            }
        }

        /// <summary>
        /// Execute calculation only for deterministic noise app
        /// </summary>
        /// <param name="powers">Buckets that are getting processed.</param>
        public override void ExecutePHotPCold(double[] powers)
        {
            // 0 : measured tcold
            ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[0] = m_MeasTcold;

            // set update parameters and calculate the algorithm for Noise Figure Traces
            double rbw = (double)m_Variables[NoiseFigureNameStrings.ResolutionBW].Value;

            // create dBm trace for the algorithm.
            m_Algorithm.Prepare(powers, rbw, this);


            // clear results
            for (int i = 1; i < 13; i++)
            {
                ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[i] = double.NaN;
            }

            // Slots 1 to 12 were just cleared to NaN, so when uncorrected, the corrected bounds 6
            // and 7 stay NaN; slots 13 and 14 are always overwritten below, which is why clearing
            // stops at 13.
            if (m_Corrected == true)
            {
                // 6,7 - bounding traces corrected
                ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[6] = m_Algorithm.GetResult(NFTraceDataType.LowerBoundTrace,
                                                                                        true);
                ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[7] = m_Algorithm.GetResult(NFTraceDataType.UpperBoundTrace,
                                                                                        true);
            }

            // 13,14 - bounding traces not corrected
            ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[13] = m_Algorithm.GetResult(NFTraceDataType.LowerBoundTrace,
                                                                                    false);
            ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[14] = m_Algorithm.GetResult(NFTraceDataType.UpperBoundTrace,
                                                                                    false);

            // leave the rest NaN as defined
            // Corrected results are already set as NaN
        }

        #endregion

        #region private methods

        /// <summary>
        /// Converts the value from dBm to mWatt
        /// </summary>
        /// <param name="value">Value to be converted</param>
        /// <returns>Converted value</returns>
        private double DbmToMWatt(double value)
        {
            // Example: 0 dBm gives 1 mW, -30 dBm gives 0.001 mW and 10 dBm gives 10 mW.
            return Math.Pow(10, (value/10));
        }

        #endregion

	}
}
