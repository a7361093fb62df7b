/*
 * Computes noise-figure results from absolute hot and cold noise power, with no user calibration.
 * The noise bandwidth is the RBW times a Gaussian-shape factor from the injected provider, and the
 * DUT gain follows from the measured power step compared against k·T·B. Prepare must run first: it
 * fixes the bandwidth, the gain and a linear Y factor that includes the cold-source power.
 * GetResult then dispatches to the corrected calculators only.
 */
using Agilent.SA.Instrument.Shared;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    public class NoiseFigureIntCalAlgorithm : NoiseFigureAlgorithmBase
    {
        public enum RbwShape
        {
            Gaussian,
            Flattop,
            Emi,
            Custom,
        }

        /// <summary>
        /// Noise bandwidth in Hz and linear DUT gain, both set by Prepare and read by the result
        /// calculators.
        /// </summary>
        private double m_NBWValue;
        private double m_Gain;
        private INbwDataProvider m_NbwDataProvider;

        public NoiseFigureIntCalAlgorithm(INbwDataProvider nbwDataProvider)
        {
            m_NbwDataProvider = nbwDataProvider;

            m_CorrAlgorithmDic.Add(NFTraceDataType.Gain, GetGain);
            m_CorrAlgorithmDic.Add(NFTraceDataType.YFactor, GetYFactor);
            m_CorrAlgorithmDic.Add(NFTraceDataType.Te, GetTe);
            m_CorrAlgorithmDic.Add(NFTraceDataType.NoiseFactor, GetNFactor);
            m_CorrAlgorithmDic.Add(NFTraceDataType.NoiseFigure, GetNFig);         
            m_CorrAlgorithmDic.Add(NFTraceDataType.PHot, GetPHot);
            m_CorrAlgorithmDic.Add(NFTraceDataType.PCold, GetPCold);
        }

        /// <summary>
        /// Converts the hot power from mW to W (×1E-3) and divides by k·NBW to get a noise
        /// temperature. It then scales by the output loss, removes that loss's own noise and
        /// expresses the result relative to 290 K in dB. Non-positive values give NaN.
        /// </summary>
        private float GetPHot()
        {
            float phot = float.NaN;

            double TotalLossTemp = (m_Parameters.LossAfterDUTValue - 1) * m_Parameters.LossAfterDUTTemperature;

            double val = (m_PowerOn_mW * 1E-3 / (BoltzmannConstant * m_NBWValue) * m_Parameters.LossAfterDUTValue - TotalLossTemp) / StandardTemperature;

            if (val > 0)
            {
                phot = (float)MWattToDbm(val);
            }

            return phot;
        }

        private float GetPCold()
        {
            float pcold = float.NaN;

            double TotalLossTemp = (m_Parameters.LossAfterDUTValue - 1) * m_Parameters.LossAfterDUTTemperature;

            double val = (m_PowerOff_mW * 1E-3 / (BoltzmannConstant * m_NBWValue) * m_Parameters.LossAfterDUTValue - TotalLossTemp) / StandardTemperature;

            if (val > 0)
            {
                pcold = (float)MWattToDbm(val);
            }

            return pcold;
        }

        public override void Prepare(double[] powers, double rbw, INFCalcResultsParameters parameters)
        {
            base.Prepare(powers, rbw, parameters);

            double dT1 = m_PowerOn_mW - m_PowerOff_mW;
            // The Gaussian shape is always requested here. With no platform table the provider
            // returns 1.06, so a 1 MHz RBW gives a 1.06 MHz noise bandwidth.
            double noiseBWFactor = m_NbwDataProvider.GetNoiseBWFactor(RbwShape.Gaussian, rbw);

            m_NBWValue = rbw * noiseBWFactor;

            // The factor 1000 turns k·T·B watts into milliwatts to match dT1. Both loss values
            // then scale the gain.
            m_Gain = dT1 / (1000 * DbmToMWatt(parameters.MeasENRValue) * StandardTemperature * m_NBWValue * BoltzmannConstant);

            m_Gain *= parameters.LossBeforeDUTValue;
            m_Gain *= parameters.LossAfterDUTValue;

            double coldPower = 1000 * m_NBWValue * BoltzmannConstant * parameters.MeasTcold;

            // Replaces the Y factor set by the base Prepare: the cold-source power k·Tcold·NBW in
            // mW is added to both linear powers before taking their ratio. m_YFactorDB is not
            // updated and keeps the plain dB difference.
            this.m_YFactorLin = (float)((DbmToMWatt(this.m_PowerOn_dBm) + coldPower) 
                / (DbmToMWatt(this.m_PowerOff_dBm) + coldPower));
        }

        /// <summary>
        /// isCorrected is ignored because only the corrected dictionary is filled. Unless the
        /// measurement is invalid, the result is NaN when the dB Y factor is zero or negative, or
        /// when the type has no calculator.
        /// </summary>
        public override float GetResult(NFTraceDataType resultType, bool isCorrected)
        {
            // check if the measurement is valid
            if (!m_Parameters.MeasValid)
            {
                return 0f;
            }

            // output result
            float outputResult = float.NaN;
                
            // check some special cases
            if (m_YFactorDB > 0 || double.IsNaN(m_YFactorDB))
            {
                // apply algorithm
                if(m_CorrAlgorithmDic.ContainsKey(resultType))
                {
                    // get the results
                    outputResult = m_CorrAlgorithmDic[resultType]();
                }

            }  
            // return the result
            return outputResult;             
        }

        private float GetGain()
        {
            float gain = float.NaN;
            if (m_Gain > 0)
            {
                gain = (float)MWattToDbm(m_Gain);
            }

            return  gain;
        }

        private float GetYFactor()
        {
            return  (float)m_YFactorDB;
        }

        private float GetTe()
        {
            return (float)GetTeDouble();
        }

        private float GetNFactor()
        {
            return (float)GetNFacotorDouble();
        }

        private float GetNFig()
        {
            return (float)(MWattToDbm(GetNFacotorDouble()));
        }

  

        /// <summary>
        /// Y-factor temperature: Thot = ENR·290 + Tcold and Te = (Thot - Tcold·Y)/(Y - 1). This is
        /// corrected for the input loss and then reduced by the output loss's noise divided by
        /// gain. Example: ENR 15 dB, Tcold 290 K, Y 10 and no losses give Te ≈ 729 K, noise factor
        /// ≈ 3.51 and noise figure ≈ 5.46 dB.
        /// </summary>
        private double GetTeDouble()
        {
            double noiseTempENR = DbmToMWatt(m_Parameters.MeasENRValue) * StandardTemperature + m_Parameters.MeasTcold;
            double totalLossTemp = (m_Parameters.LossAfterDUTValue - 1) * m_Parameters.LossAfterDUTTemperature;
            double te = (noiseTempENR - m_Parameters.MeasTcold * m_YFactorLin) / (m_YFactorLin - 1);
            te = te / m_Parameters.LossBeforeDUTValue
               - (m_Parameters.LossBeforeDUTValue - 1) * (m_Parameters.LossBeforeDUTTemperature / m_Parameters.LossBeforeDUTValue);

            te -= totalLossTemp / m_Gain;
            return te;
         }

        private double GetNFacotorDouble()
        {
            return 1 + GetTeDouble() / StandardTemperature;
        }
    }
}
