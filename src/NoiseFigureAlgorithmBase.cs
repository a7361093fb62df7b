/*
 * Shared base for the noise-figure algorithms. Prepare converts the hot and cold dBm powers to
 * milliwatts, derives the Y factor in dB and in linear form, and stores the RBW and the parameter
 * source. Derived classes register parameterless calculators in the corrected and uncorrected
 * dictionaries. Those calculators read only the fields set here, so Prepare must run before
 * GetResult.
 */
using System;
using System.Collections.Generic;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
   /// <summary>
    /// Base class for all noise figure alorithms, only supports some 
    /// global family for processing (ex. Prepare)
    /// </summary>
    public abstract class NoiseFigureAlgorithmBase : INFAlgorithm
    {
        /// <summary>
        /// Standard noise temperature (K)
        /// </summary>
        protected const double StandardTemperature = 290.0;

        /// <summary>
        /// Boltzmann constant (J/K)
        /// </summary>
        protected const double BoltzmannConstant = 1.3806505e-23;

        protected INFCalcResultsParameters m_Parameters;

        protected delegate float AlgorithmDelegate();
        protected Dictionary<NFTraceDataType, AlgorithmDelegate> m_CorrAlgorithmDic = new Dictionary<NFTraceDataType,AlgorithmDelegate>();
        protected Dictionary<NFTraceDataType, AlgorithmDelegate> m_UncorrAlgorithmDic = new Dictionary<NFTraceDataType,AlgorithmDelegate>();

        protected double m_PowerOn_mW;
        protected double m_PowerOff_mW;
        protected double m_PowerOn_dBm;
        protected double m_PowerOff_dBm;
        protected double m_RBW;
        protected double m_YFactorDB;
        protected double m_YFactorLin;


        /// <summary>
        /// powers must hold at least two entries: index 0 is the hot (source on) level and index 1
        /// the cold level. For example, -80 and -85 dBm give a 5 dB Y factor, 3.162 linear.
        /// </summary>
        public virtual void Prepare(double[] powers, double rbw, INFCalcResultsParameters parameters)
        {
            // Calibration parameters
            m_PowerOn_mW = DbmToMWatt(powers[0]);
            m_PowerOff_mW = DbmToMWatt(powers[1]);
            m_PowerOn_dBm = powers[0];
            m_PowerOff_dBm = powers[1];
            m_YFactorDB = m_PowerOn_dBm - m_PowerOff_dBm;
            m_YFactorLin = (float)DbmToMWatt(m_YFactorDB );
            m_RBW = rbw;
            m_Parameters = parameters;
        }

        public abstract float GetResult(NFTraceDataType resultType, bool isCorrected);

        protected double DbmToMWatt(double value)
        {
            return Math.Pow(10, value / 10.0);
        }

        protected double MWattToDbm(double value)
        {
            return 10 * Math.Log10(value);            
        }
    }
}
