namespace Shared.SA.Core.Engines
{
    /// <summary>
    /// Interface for PSD calculation engine.
    /// </summary>
    interface IPsdCalcEngine
    {
        /// <summary>
        /// Execute PSD Calculation.
        /// </summary>
        /// <returns>integrated power calculation output.</returns>
        double? Execute();
    }
}
