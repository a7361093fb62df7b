/*
 * Declares the noise-figure calculation contracts: INFAlgorithm prepares from measured powers, an
 * RBW and a parameter set and returns float results per NFTraceDataType and corrected flag;
 * INFCalcResultsImplementation runs calculations on power arrays; INFCalcResultsParameters holds
 * calibration, ENR, temperature and loss values; and INFCalcResultsSetupAssistant is handed both
 * roles before its Setup.
 */
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    public interface INFAlgorithm
    {
        void Prepare(double[] powers, double rbw, INFCalcResultsParameters parameters);
        float GetResult(NFTraceDataType resultType, bool isCorrected);
    }

    /// <summary>
    /// A noise-figure result calculator: its calibration and loss settings and the calculations on
    /// measured powers.
    /// </summary>
    public interface INFCalcResults : INFCalcResultsImplementation, INFCalcResultsParameters
    {
    }

    public interface INFCalcResultsImplementation
    {
        void SaveNoisePower(double nsPower);
        void Execute(double[] powers);
        void ExecutePHotPCold(double[] powers);
    }

    public interface INFCalcResultsParameters
    {
        bool Corrected { get; set; }
        bool MeasValid { get; set; }
        bool CalInProgress  { get; set; }
        float MeasENRValue  { get; set; }
        double CalPointPowerOn  { get; set; }
        double CalPointPowerOff  { get; set; }
        double CalPointENRValue  { get; set; }
        double CalTcold  { get; set; }
        double MeasTcold  { get; set; }
        double LossAfterDUTTemperature  { get; set; }
        double LossBeforeDUTTemperature  { get; set; }
        double LossAfterDUTValue  { get; set; }
        double LossBeforeDUTValue  { get; set; }
    }

    public interface INFCalcResultsSetupAssistant
    {
        /// <summary>
        /// Both properties are set-only, so the assistant's inputs cannot be read back through this
        /// interface; a single INFCalcResults object can fill both, since it also implements
        /// INFCalcResultsParameters.
        /// </summary>
        INFCalcResultsParameters CalcResultsParameters { set; }
        INFCalcResults CalcResults { set; }

        void Setup();
    }
}
