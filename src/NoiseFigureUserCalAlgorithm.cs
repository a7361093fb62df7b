/*
 * Computes noise figure, noise factor, gain, Te, hot and cold power, and Y factor from the powers
 * fixed by Prepare, using a user calibration held in the parameter object. The calibration-point
 * powers and ENR give the receiver's gain per kelvin and its own noise temperature, and the
 * corrected results remove that receiver noise from the measurement. GetResult picks the corrected
 * or uncorrected dictionary by its flag. The corrected Te path feeds noise factor and noise
 * figure, while the uncorrected path leaves out the receiver correction. Degenerate inputs such as
 * a zero calibration step or non-positive gain or power come out as NaN.
 */
using System;
using Agilent.SA.Instrument.Shared;
using System.Collections.Generic;
using Agilent.SA.Types;
using System.IO;

namespace Agilent.SA.MAC
{
   /// <summary>
   ///  This algorithm is used when the NF mode is user cal and NPM
   /// </summary>
    public class NoiseFigureUserCalAlgorithm : NoiseFigureAlgorithmBase
    {
        /// <summary>
        /// Thermal noise power in 1 Hz at 290 K (dBm)
        /// </summary>
        private const float ThermalNoisePowerFor1MWatt = -173.9772f;

        /// <summary>
        /// YFactor is registered in both dictionaries, and the uncorrected Gain entry always yields
        /// NaN.
        /// </summary>
        public NoiseFigureUserCalAlgorithm()
        {
            // corrected and uncorrected algorithm functions
            m_CorrAlgorithmDic.Add(NFTraceDataType.NoiseFigure, CorrNFigureAlgorithm);
            m_CorrAlgorithmDic.Add(NFTraceDataType.NoiseFactor, CorrNFactorAlgorithm);
            m_CorrAlgorithmDic.Add(NFTraceDataType.Gain, CorrGainAlgorithm);
            m_CorrAlgorithmDic.Add(NFTraceDataType.Te, CorrTeAlgorithm);
            m_CorrAlgorithmDic.Add(NFTraceDataType.PHot, CorrPhotAlgorithm);
            m_CorrAlgorithmDic.Add(NFTraceDataType.PCold, CorrPcoldAlgorithm);
            m_CorrAlgorithmDic.Add(NFTraceDataType.YFactor, YFactorAlgorithm);

            m_UncorrAlgorithmDic.Add(NFTraceDataType.NoiseFigure, UncorrNFigureAlgorithm);
            m_UncorrAlgorithmDic.Add(NFTraceDataType.NoiseFactor, UncorrNFactorAlgorithm);
            m_UncorrAlgorithmDic.Add(NFTraceDataType.YFactor, YFactorAlgorithm);
            m_UncorrAlgorithmDic.Add(NFTraceDataType.Te, UncorrTeAlgorithm);
            m_UncorrAlgorithmDic.Add(NFTraceDataType.PHot, UncorrPhotAlgorithm);
            m_UncorrAlgorithmDic.Add(NFTraceDataType.PCold, UncorrPcoldAlgorithm);
            m_UncorrAlgorithmDic.Add(NFTraceDataType.Gain, UncorrGainAlgorithm);
        }

        /// <summary>
        /// main function that performs the process
        /// </summary>
        /// <param name="resultType"></param>
        /// <param name="isCorrected"></param>
        /// <returns></returns>
        public override float GetResult(NFTraceDataType resultType, bool isCorrected){

               // check if the measurement is valid
            if (!m_Parameters.MeasValid)
            {
                // An invalid measurement short-circuits to 0 before any gate. Past this point
                // results are NaN when the dB Y factor is zero or negative. The exception is
                // uncorrected hot and cold power, which do not depend on Y and are computed
                // anyway.
                return 0f;
            }

            // output result
            float outputResult = float.NaN;
                
            // check some special cases
            if (m_YFactorDB > 0 || double.IsNaN(m_YFactorDB) || ((resultType == NFTraceDataType.PHot || resultType == NFTraceDataType.PCold) && !isCorrected))
            {
                // apply algorithm
                Dictionary<NFTraceDataType, AlgorithmDelegate> dic = isCorrected ? m_CorrAlgorithmDic : m_UncorrAlgorithmDic;

                // if it contains a function for the result type
                if (dic.ContainsKey(resultType))
                {
                    // get the results
                    outputResult = dic[resultType]();
                }

            }  
            // return the result
            return outputResult;  
        }

        private float YFactorAlgorithm()
        {
            return (float)this.m_YFactorDB;
        }

        /// <summary>
        /// Uncorrected noise figure calculated
        /// </summary>
        /// <returns></returns>
        private float UncorrNFigureAlgorithm()
        {
            double nFactor = GetUncorrNFactorDouble();
            return (float)(MWattToDbm(nFactor));
        }

        
        /// <summary>
        /// Uncorrected noise factor
        /// </summary>
        /// <returns></returns>
        private float UncorrNFactorAlgorithm()
        {

            return (float)GetUncorrNFactorDouble();           
        }

        /// <summary>
        /// Uncorrected Te
        /// </summary>
        /// <returns></returns>
        private float UncorrTeAlgorithm()
        {
            return (float)GetUncorrTeDouble();
        }

        /// <summary>
        /// uncorr hot power = RBW (dB) + 10log(290k) + nfig
        /// </summary>
        /// <returns></returns>
        private float UncorrPhotAlgorithm()
        {
            // MWattToDbm recovers the original dBm level. Subtracting 10·log10(RBW) and the 1 Hz
            // thermal floor gives the excess over kTB at 290 K. Example: -100 dBm in a 1 MHz RBW
            // gives -100 - 60 + 173.98 = 13.98 dB.
            float uncorrPhot = (float)MWattToDbm(m_PowerOn_mW); 
            uncorrPhot -= (float)MWattToDbm(m_RBW);
            uncorrPhot -= ThermalNoisePowerFor1MWatt;
            return  uncorrPhot;
        }

        /// <summary>
        /// Uncorrected cold power = RBW (dB) + 10log(290k) + nfig 
        /// </summary>
        /// <returns></returns>
        private float UncorrPcoldAlgorithm()
        {    
            // Same steps as the hot case, applied to the cold power.
            float uncorrPcold = (float)MWattToDbm(m_PowerOff_mW);
            uncorrPcold -= (float)MWattToDbm(m_RBW);
            uncorrPcold -= ThermalNoisePowerFor1MWatt;
            return uncorrPcold;
        }

        /// <summary>
        /// Uncorrected gain doesn't exist. Only if the cal is frozen
        /// 
        /// </summary>
        /// <returns></returns>
        private float UncorrGainAlgorithm()
        {
            return float.NaN;
        }


        /// <summary>
        /// Corrected noise figure = NFig = 10 * lg(NFactor) 
        /// </summary>
        /// <returns></returns>
        private float CorrNFigureAlgorithm()
        {
            float outputNFactor = float.NaN;

            double nFactor = GetCorrNFactorDouble();
            // A NaN from the corrected Te path, caused by a zero calibration step or non-positive
            // gain, is returned as NaN.
            if (!double.IsNaN(nFactor))
            {
                outputNFactor = (float)(MWattToDbm(nFactor));
            }
            
            return outputNFactor;
        }

        /// <summary>
        /// Corrected nosie factor
        /// </summary>
        /// <returns></returns>
        private float CorrNFactorAlgorithm()
        {
          
            return (float)GetCorrNFactorDouble();           
        }

        private float CorrGainAlgorithm()
        {
            float outputGain = float.NaN;

            // dT1 is the calibration hot power minus cold power. When it is zero the gain ratio
            // cannot be formed and NaN is returned.
            double dT1 = m_Parameters.CalPointPowerOn - m_Parameters.CalPointPowerOff;

            if (dT1 != 0)
            {
                double dCalEnrLinear = DbmToMWatt(m_Parameters.CalPointENRValue) * StandardTemperature + m_Parameters.CalTcold;
                // Subtracting Tcold leaves just ENR·290 K, the diode's excess temperature.
                double dCalTdiode = dCalEnrLinear - m_Parameters.CalTcold;

                double dT2 = m_PowerOn_mW - m_PowerOff_mW;

                double dMeasEnrLinear = DbmToMWatt(m_Parameters.MeasENRValue) * StandardTemperature + m_Parameters.MeasTcold;
                double dMeasTdiode = dMeasEnrLinear - m_Parameters.MeasTcold;

                // Gain is the measured power step per kelvin of excess noise divided by the
                // calibrated step per kelvin. Example: with equal ENR, a calibration step of 1e-6
                // mW and a measured step of 1e-4 mW give 100, which is 20 dB with unit losses.
                double dGain = (dT2 / dMeasTdiode) / (dT1 / dCalTdiode);
                dGain *= m_Parameters.LossBeforeDUTValue;
                dGain *= m_Parameters.LossAfterDUTValue;

                if (dGain > 0)
                {
                    outputGain = (float)MWattToDbm(dGain);
                }
            }          

            return outputGain;           
        }

        /// <summary>
        /// Corrected Te
        /// </summary>
        /// <returns></returns>
        private float CorrTeAlgorithm()
        {
            float teCorr = float.NaN;

            double teCorrDouble = GetCorrTeDouble();
            if (!double.IsNaN(teCorrDouble))
            {
                teCorr = (float)teCorrDouble;
            }

            return teCorr;
        }

        /// <summary>
        /// measure hot power = RBW (dB) + 10log(290k) + nfig
        /// </summary>
        /// <returns></returns>
        private float CorrPhotAlgorithm()
        {    
            float corrPhot = float.NaN;
            // Here dT2 is the calibration power step, not the measured one. It must be positive
            // for the receiver gain to be usable.
            double dT2 = m_Parameters.CalPointPowerOn - m_Parameters.CalPointPowerOff;
            
            if (dT2 > 0)
            { 
                // calculate the local variables for the algorithm
                double TcalLinear = DbmToMWatt(m_Parameters.CalPointENRValue) * StandardTemperature + m_Parameters.CalTcold;
                // The dB round trip reduces to the calibration hot/cold power ratio, the
                // receiver's own Y factor.
                double dDUT = DbmToMWatt(MWattToDbm(m_Parameters.CalPointPowerOn) - MWattToDbm(m_Parameters.CalPointPowerOff));
                // Receiver noise temperature from that Y factor. TcorrLinear then adds the output
                // loss in front of the receiver.
                double TCalSourceLinear = (TcalLinear - m_Parameters.CalTcold * dDUT) / (dDUT - 1);
                double TcorrLinear = (m_Parameters.LossAfterDUTValue - 1) * m_Parameters.LossAfterDUTTemperature
                                    + m_Parameters.LossAfterDUTValue * TCalSourceLinear;

                // phot calc
                double Tcal = TcalLinear - m_Parameters.CalTcold;
                // Receiver gain in mW per kelvin. Dividing the hot power by it turns the power
                // into a noise temperature, from which the receiver's own temperature is removed
                // before scaling to 290 K.
                double dGain = dT2 / Tcal;
                double powerOn = m_PowerOn_mW / dGain * m_Parameters.LossAfterDUTValue;
                double pHotWatt = (powerOn - TcorrLinear) / StandardTemperature;

                // check if the value is valid
                if (pHotWatt > 0)
                {
                    // convert to dbm
                    corrPhot = (float)MWattToDbm(pHotWatt);
                }
            }           
        
            return corrPhot;
        }

        /// <summary>
        /// measured cold power = RBW (dB) + 10log(290k) + nfig 
        /// </summary>
        /// <returns></returns>
        private float CorrPcoldAlgorithm()
        {
            // Mirrors CorrPhotAlgorithm step for step, with the cold power in place of the hot
            // power.
            float corrPcold = float.NaN;
            double dT2 = m_Parameters.CalPointPowerOn - m_Parameters.CalPointPowerOff;
            if (dT2 > 0)
            {
                // calculate the local variables for the algorithm
                double TcalLinear = DbmToMWatt(m_Parameters.CalPointENRValue) * StandardTemperature + m_Parameters.CalTcold;
                double dDUT = DbmToMWatt(MWattToDbm(m_Parameters.CalPointPowerOn) - MWattToDbm(m_Parameters.CalPointPowerOff));
                double TCalSourceLinear = (TcalLinear - m_Parameters.CalTcold * dDUT) / (dDUT - 1);
                double TcorrLinear = (m_Parameters.LossAfterDUTValue - 1) * m_Parameters.LossAfterDUTTemperature
                                    + m_Parameters.LossAfterDUTValue * TCalSourceLinear;

                // pcold calc
                double Tcal = TcalLinear - m_Parameters.CalTcold;               
                double dGain = dT2 / Tcal;
                double powerOff = m_PowerOff_mW / dGain * m_Parameters.LossAfterDUTValue;
                double pColdWatt = (powerOff - TcorrLinear) / StandardTemperature;

                // check if the value is valid
                if (pColdWatt > 0)
                {
                    // convert to dbm
                    corrPcold = (float)MWattToDbm(pColdWatt);
                }
            }

            return corrPcold;
        }

        /// <summary>
        /// Get the uncorrected TE
        /// </summary>
        /// <returns></returns>
        private double GetUncorrTeDouble()
        {
            // Thot = ENR·290 + Tcold. The Y-factor formula then gives the temperature at the DUT
            // input after removing the input loss, with no receiver correction.
            double TenrLinear = DbmToMWatt(m_Parameters.MeasENRValue) * StandardTemperature + m_Parameters.MeasTcold;
            double Te = (TenrLinear - m_Parameters.MeasTcold * m_YFactorLin) / (m_YFactorLin - 1);                       
            Te = Te / m_Parameters.LossBeforeDUTValue - (m_Parameters.LossBeforeDUTValue - 1) 
                * (m_Parameters.LossBeforeDUTTemperature / m_Parameters.LossBeforeDUTValue);
            return Te;
        }

        /// <summary>
        /// Get uncorrected f factor
        /// </summary>
        /// <returns></returns>
        private double GetUncorrNFactorDouble()
        {
            double te = GetUncorrTeDouble();
            double nFactor = 1 + te / StandardTemperature;
            // Appends diagnostic lines to NF_ReadMeasFetchIssue.txt in the process's current
            // directory when the noise factor falls within 0.0001 of one fixed value. The returned
            // value is recomputed and is not affected.
            if (Math.Abs(nFactor  - -0.02241377346) < 0.0001)
            {
                using (StreamWriter fileWriter = new StreamWriter("NF_ReadMeasFetchIssue.txt", true))
                {

                    fileWriter.WriteLine("Y factor is " + this.m_YFactorLin);
                    fileWriter.WriteLine("MeasEnrValue is " + this.m_Parameters.MeasENRValue);
                    fileWriter.WriteLine("MeasTCold is " + this.m_Parameters.MeasTcold);
                    fileWriter.WriteLine("Hot and Cold power are (dBm) " + m_PowerOn_dBm + " "  + this.m_PowerOff_dBm );
                    fileWriter.WriteLine("Hot and Cold power are (mW) " + m_PowerOn_mW + " " + this.m_PowerOff_mW);
                }
            }
            return 1 + te / StandardTemperature;
        }

        /// <summary>
        /// Perform a correct Te calculation
        /// </summary>
        /// <returns></returns>
        private double GetCorrTeDouble()
        {
            double teCorr = double.NaN;
            double dT1 = m_Parameters.CalPointPowerOn - m_Parameters.CalPointPowerOff;
            // Calibration hot/cold power ratio, used below for the receiver noise temperature.
            double dDUT = DbmToMWatt(MWattToDbm(m_Parameters.CalPointPowerOn) - MWattToDbm(m_Parameters.CalPointPowerOff));
            

            // A zero calibration step leaves teCorr as NaN.
            if (dT1 != 0)
            {
                //
                // Calibration
                //
                double TenrLinear = DbmToMWatt(m_Parameters.CalPointENRValue) * StandardTemperature + m_Parameters.CalTcold;

                double dCalTdiode = TenrLinear - m_Parameters.CalTcold;

                double dT2 = m_PowerOn_mW - m_PowerOff_mW;

                //
                // Measurement
                //
                double dMeasEnrLinear = DbmToMWatt(m_Parameters.MeasENRValue) * StandardTemperature + m_Parameters.MeasTcold;

                double dMeasTdiode = dMeasEnrLinear - m_Parameters.MeasTcold;

                // Same gain ratio as CorrGainAlgorithm. A non-positive gain also leaves teCorr as
                // NaN.
                double dGain = (dT2 / dMeasTdiode) / (dT1 / dCalTdiode);
                dGain *= m_Parameters.LossBeforeDUTValue;
                dGain *= m_Parameters.LossAfterDUTValue;

                if (dGain > 0)
                {
                    // To calculate the Th
                    double TcalLinear = TenrLinear;
                    // TcalLinear is the same hot temperature as TenrLinear. It feeds the same
                    // receiver-temperature formula the power calculators use.
                    double TCalSourceLinear = (TcalLinear - m_Parameters.CalTcold * dDUT) / (dDUT - 1);
                    double TcorrLinear = (m_Parameters.LossAfterDUTValue - 1) * m_Parameters.LossAfterDUTTemperature
                                        + m_Parameters.LossAfterDUTValue * TCalSourceLinear;

                    //
                    // Apply Y-factor algorithm
                    //
                    double TenrLinearMeas = DbmToMWatt(m_Parameters.MeasENRValue) * StandardTemperature + m_Parameters.MeasTcold;
                    double tCold = m_Parameters.MeasTcold;

                    double Y = (TenrLinearMeas - tCold * m_YFactorLin) / (m_YFactorLin - 1);
                    double Yd = Y / m_Parameters.LossBeforeDUTValue - (m_Parameters.LossBeforeDUTValue - 1) * (m_Parameters.LossBeforeDUTTemperature / m_Parameters.LossBeforeDUTValue);

                    // Receiver correction: the receiver temperature, including the output loss, is
                    // divided by the DUT gain and removed from the DUT-input temperature. Example:
                    // Yd 800 K, TcorrLinear 1000 K and gain 100 give 790 K.
                    teCorr = Yd - TcorrLinear / dGain;
                }
            }

            return teCorr;
        }


        /// <summary>
        /// Perform a correct factor calculation
        /// </summary>
        /// <returns></returns>
        private double GetCorrNFactorDouble()
        {
            // A NaN from GetCorrTeDouble passes through unchanged.
            return 1 + GetCorrTeDouble() / StandardTemperature;
        }
    }
}
