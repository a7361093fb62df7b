using Agilent.SA.MAC;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// NFIntCalCalcResults is used to calculate the results for the internally calibrated distribution spot noise 
    /// and distribution phot pcold app.
    /// </summary>
    public class NFIntCalCalcResults : NFCalcResultsBase
    {
        #region role: Constructor
        /// <summary>
        /// Constructor: Initializes a new instance of the NFIntCalCalcResults class
        /// </summary>
        /// <param name="variables">The variables object that provides access to noise figure & spot noise 
        /// instrument variables</param>
        /// <param name="algorithm">The object that performs the actual calculations</param>
        public NFIntCalCalcResults(IVariables variables, INFAlgorithm algorithm)
            : base(variables, algorithm)
        {
        }
        #endregion

        #region overrides for NFCalcResutlsBase
        /// <summary>
        /// Execute calculation for distribution spot noise and software specified enr
        /// </summary>
        /// <param name="powers">Buckets that are getting processed.</param>
        public override void Execute(double[] powers)
        {
            // 0 : measured tcold
            ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[0] = m_MeasTcold;

            // set update parameters and calculate the algorithm for Noise Figure Traces
            double rbw = (double)m_Variables[NoiseFigureNameStrings.ResolutionBW].Value;

            // create dBm trace for the algorithm.
            m_Algorithm.Prepare(powers, rbw, this);

            ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[1] = m_Algorithm.GetResult(NFTraceDataType.NoiseFigureTrace, true);
            ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[2] = m_Algorithm.GetResult(NFTraceDataType.GainTrace, true);
            ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[3] = m_Algorithm.GetResult(NFTraceDataType.PowerPhotTrace, true);
            ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[4] = m_Algorithm.GetResult(NFTraceDataType.PowerPcoldTrace, true);
            ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[5] = m_Algorithm.GetResult(NFTraceDataType.GenericNoisePower, true);
            ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[6] = m_Algorithm.GetResult(NFTraceDataType.LowerBoundTrace, true);
            ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[7] = m_Algorithm.GetResult(NFTraceDataType.UpperBoundTrace, true);

            // Internal calibration produces only corrected results, so the uncorrected slots 8 to
            // 14 are set to NaN and results from a previous run cannot remain.
            for (int i = 8; i < 15; i++)
            {
                ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[i] = double.NaN;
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
            for (int i = 1; i < 15; i++)
            {
                ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[i] = double.NaN;
            }

            // 6,7 - bounding traces corrected
            ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[6] = m_Algorithm.GetResult(NFTraceDataType.LowerBoundTrace, true);
            ((double[])m_Variables[NoiseFigureNameStrings.ResultArray].Value)[7] = m_Algorithm.GetResult(NFTraceDataType.UpperBoundTrace, true);

        }
        #endregion
    }
}
