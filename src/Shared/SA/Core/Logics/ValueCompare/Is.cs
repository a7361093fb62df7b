namespace Shared.SA.Core.Logics.ValueCompare
{
    /// <summary>
    /// Types of comparison.
    /// </summary>
    enum Is
    {
        /// <summary>
        /// No explicit values are set, so members number from zero in declaration order.
        /// </summary>
        EqualTo,

        LessThan,

        LessThanEqualTo,

        GreaterThan,

        GreaterThanEqualTo,
    }
}
