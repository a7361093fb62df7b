namespace Shared.SA.Core.Logics
{
    /// <summary>
    /// Interface for Integrated Power Calculation Engine.
    /// </summary>
    interface IIntegratedPowerCalcEngine
    {
        /// <summary>
        /// Calculates the integrated power.
        /// </summary>
        /// <param name="integratedPowerCalcParam">Integrated power calc parameter.</param>
        /// <returns>Integrated power calculation output.</returns>
        double CalcIntegratedPower(IntegratedPowerCalcParam integratedPowerCalcParam);
    }
}
