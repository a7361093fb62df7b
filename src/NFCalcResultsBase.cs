/*
 * Holds the calibration and measurement inputs for noise-figure calculations as protected fields
 * behind read/write properties, along with the shared variable store and the algorithm object
 * given at construction. Derived classes implement Execute and ExecutePHotPCold on a powers array.
 * The algorithms read these values back through INFCalcResultsParameters, so each property must be
 * set before an algorithm's GetResult runs. SaveNoisePower writes straight into the shared
 * variable store.
 */
using Agilent.SA.Instrument.Shared;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Base class serves the main interfaces, variables access, and an algorithm object
    /// </summary>
    public abstract class NFCalcResultsBase : INFCalcResults, INFCalcResultsImplementation, INFCalcResultsParameters
    {
        protected bool m_Corrected;
        protected bool m_InteralCal;
        /// <summary>
        /// When false, both algorithm classes return 0 from GetResult without computing anything.
        /// </summary>
        protected bool m_MeasValid;
        protected bool m_CalInProgress;

        /// <summary>
        /// Linear hot and cold powers recorded at calibration. The user-cal algorithm subtracts
        /// them and also takes their ratio through a dB round trip.
        /// </summary>
        protected double m_CalPointPowerOn;
        protected double m_CalPointPowerOff;
        /// <summary>
        /// ENR values are in dB: the algorithms convert them with 10^(x/10) and multiply by 290 K.
        /// </summary>
        protected double m_CalPointENRValue;
        /// <summary>
        /// Cold temperatures in kelvin, added directly to the ENR-derived hot temperature.
        /// </summary>
        protected double m_CalTcold;
        protected double m_MeasTcold;
        /// <summary>
        /// Loss values are linear ratios, and the loss temperatures are in kelvin. A loss of 1
        /// makes the (loss - 1) terms vanish and leaves results unscaled by that loss.
        /// </summary>
        protected double m_LossAfterDUTTemperature;
        protected double m_LossAfterDUTValue;
        protected double m_LossBeforeDUTTemperature;
        protected double m_LossBeforeDUTValue;
        protected float m_MeasENRValue;
        
        protected IVariables m_Variables;
        protected INFAlgorithm m_Algorithm;

        public abstract void Execute(double[] powers);

        public abstract void ExecutePHotPCold(double[] powers);

        public bool Corrected { get { return m_Corrected; } set { m_Corrected = value; } }

        public bool MeasValid { get { return m_MeasValid; } set { m_MeasValid = value; } }

        public bool CalInProgress { get { return m_CalInProgress; } set { m_CalInProgress = value; } }

        public double CalPointPowerOn { get { return m_CalPointPowerOn; } set {m_CalPointPowerOn = value;   } }

        public double CalPointPowerOff { get { return m_CalPointPowerOff; } set {m_CalPointPowerOff = value;   }}

        public double CalPointENRValue { get { return m_CalPointENRValue; } set {m_CalPointENRValue = value;   } }

        public double CalTcold { get { return m_CalTcold; } set {m_CalTcold = value;   }}

        public double MeasTcold { get { return m_MeasTcold; } set {m_MeasTcold = value;   }}

        public double LossAfterDUTTemperature { get { return m_LossAfterDUTTemperature; } set {m_LossAfterDUTTemperature = value;   } }

        public double LossAfterDUTValue { get { return m_LossAfterDUTValue; } set { m_LossAfterDUTValue = value;   } }

        public double LossBeforeDUTTemperature { get { return m_LossBeforeDUTTemperature; } set {m_LossBeforeDUTTemperature = value;   } }

        public double LossBeforeDUTValue { get { return m_LossBeforeDUTValue; } set {m_LossBeforeDUTValue = value;   } }

        public float MeasENRValue { get { return m_MeasENRValue; } set {m_MeasENRValue = value;   }}

        protected NFCalcResultsBase(IVariables variables, INFAlgorithm algorithm)
        {
            m_Variables = variables;
            m_Algorithm = algorithm;
        }

        /// <summary>
        /// Noise power is used as a signal from Measruement MAC to sweepMAC when NPM is being sweeeped
        /// </summary>
        /// <param name="nsPower"></param>
        public void SaveNoisePower(double nsPower)
        {
            // Overwrites any earlier value under NoisePower; nothing is accumulated.
            m_Variables[NoiseFigureNameStrings.NoisePower].Value = nsPower;
        }
    }
}
