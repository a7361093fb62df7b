using System;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// NFCalcResultsSetupAssistant provides functionality to setup NF measurements
    /// </summary>
    public class NFCalcResultsSetupAssistant : INFCalcResultsSetupAssistant
    {
        #region fields
        /// <summary>
        /// Data holder object: It is used to configure the calc results classes
        /// </summary>
        private INFCalcResultsParameters m_Parameters;

        /// <summary>
        /// Calc results that need to be configured
        /// </summary>
        private INFCalcResults m_CalcResults;
        #endregion

        #region role: constructor
        /// <summary>
        /// Constructor: Initializes a new instance of NFCalcResultsSetupAssistant class
        /// </summary>
        /// <param name="parameters">The parameters object that provides access to the param variables</param>
        /// <param name="calcResults">The calc results object</param>
        public NFCalcResultsSetupAssistant(INFCalcResultsParameters parameters,
                                            INFCalcResults calcResults)
        {
            // Either reference may be null here; Setup checks both and throws before copying
            // anything.
            m_Parameters = parameters;
            m_CalcResults = calcResults;
        }

        #endregion

        #region INFCalcResultsSetupAssistant member
        /// <summary>
        /// Gets or sets the calc results object
        /// </summary>
        public INFCalcResults CalcResults
        {
            get { return m_CalcResults; }
            set { m_CalcResults = value; }
        }

        /// <summary>
        /// Gets or sets the parameters object
        /// </summary>
        public INFCalcResultsParameters CalcResultsParameters
        {
            get { return m_Parameters; }
            set { m_Parameters = value; }
        }

        /// <summary>
        /// Configure the members of the calc results object
        /// </summary>
        public void Setup()
        {
        	// Both checks run before any property is copied, so a failed Setup never leaves the
        	// calc results partly configured.
        	if (m_Parameters == null)
        	{
        		throw new ArgumentException("INFCalcResultsParameter is null");
        	}
        	
       		if (m_CalcResults == null)
       		{
       			throw new ArgumentException("INFCalcResults is null");
       		}
       		
            // Every setting is copied on each call, so values from an earlier measurement are
            // replaced rather than mixed with new ones.
            m_CalcResults.CalInProgress = m_Parameters.CalInProgress;
            m_CalcResults.Corrected = m_Parameters.Corrected;
            m_CalcResults.MeasValid = m_Parameters.MeasValid;
            m_CalcResults.MeasENRValue = m_Parameters.MeasENRValue;
            m_CalcResults.CalPointPowerOn = m_Parameters.CalPointPowerOn;
            m_CalcResults.CalPointPowerOff = m_Parameters.CalPointPowerOff;
            m_CalcResults.CalPointENRValue = m_Parameters.CalPointENRValue;
            m_CalcResults.CalTcold = m_Parameters.CalTcold;
            m_CalcResults.MeasTcold = m_Parameters.MeasTcold;
            m_CalcResults.LossAfterDUTTemperature = m_Parameters.LossAfterDUTTemperature;
            m_CalcResults.LossAfterDUTValue = m_Parameters.LossAfterDUTValue;
            m_CalcResults.LossBeforeDUTTemperature = m_Parameters.LossBeforeDUTTemperature;
            m_CalcResults.LossBeforeDUTValue = m_Parameters.LossBeforeDUTValue;
        }
        #endregion
    }

    /// <summary>
    /// NoiseFigureNameStrings is used to create variables related to NoiseFigure / Spot Noise.
    /// </summary>
    public class NoiseFigureNameStrings
    {
        //Noise figure search ranges
        public static readonly string PreAmpLowBandMaxFreq = "PreAmpLowBandMaxFreq";

        // Measurement Settings
        public static readonly string CenterFrequency = "CenterFrequency";
        public static readonly string PreampOnOff = "PreampOnOff";
        public static readonly string PreAmpMode = "PreAmpMode";
        /// <summary>
        /// Execute and ExecutePHotPCold cast the value stored under this name to double, so it must
        /// hold a boxed double.
        /// </summary>
        public static readonly string ResolutionBW = "ResolutionBW";
        public static readonly string Detector = "DetectorMode";
        public static readonly string SweepTime = "SweepTime";
        public static readonly string DataAmount = "DataAmount";
        public static readonly string Attenuation = "MechAttenuation";
        public static readonly string IFHighGain = "IfHighGain";

        // Demod noise setting
        public static readonly string MeasENRFrequency = "MeasENRFrequency";      // string representation of the selected meas ENR source freq
        public static readonly string MeasENRValue = "MeasENRValue";              // string representation of the selected meas ENR source value
        public static readonly string CalENRFrequency = "CalENRFrequency";        // string representation of the selected calibration freq from the cal table
        public static readonly string CalENRValue = "CalENRValue";                // string representation of the selected calibration ENR value from the cal table
        public static readonly string FrequencyList = "FrequencyList";            // Downconverter LO frequency
        public static readonly string SourceOn = "SourceOn";
        public static readonly string SourcePreference = "Noise Source Preference";
        public static readonly string NoiseSourceState = "NoiseSourceState";
        public static readonly string PhysicsSourceLocation = "DataSourceLocation";
        public static readonly string PhysicsLocationType = "DataSourceLocationType";
        public static readonly string PhysicsDataSimulationType = "DataSourceSimulationType";
        public static readonly string PhysicsServerLocation = "PhysicsServerLocation";
        public static readonly string ResourceLock = "ResourceLock";

        // Spot noise parameters and Noise Power Density button state
        public static readonly string ReferenceLevel = "ReferenceLevel";

        // Spot noise calculated results
        public static readonly string NoiseFigure = "NoiseFigure";
        public static readonly string Phot = "Phot";
        public static readonly string Pcold = "Pcold";
        public static readonly string NoisePower = "NoisePower";
        public static readonly string NumValidBuckets = "NumValidBuckets";
        /// <summary>
        /// The value under this name is cast to double[] and indexed 0 to 14, so it must be an
        /// array of at least 15 elements.
        /// </summary>
        public static readonly string ResultArray = "Result";
    }
}
