namespace Shared.SA.Core.Logics
{
    /// <summary>
    /// Interface for rrc filter engine.
    /// </summary>
    interface IRrcFilterEngine
    {
        /// <summary>
        /// Applys the rrc filter.
        /// </summary>
        /// <param name="rrcFilterEngineParam">The rrc filter engine param.</param>
        void ApplyRrcFilter(RrcFilterEngineParam rrcFilterEngineParam);
    }
}
