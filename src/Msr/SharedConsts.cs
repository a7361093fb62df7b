namespace Agilent.SA.MAC.Msr
{
    /// <summary>
    /// Names and values the calculation engines share with their handlers.
    /// </summary>
    public static class SharedConsts
    {
        /// <summary>Name of the handler variable holding the sample interval in seconds.</summary>
        public const string SampleInterval = "SampleInterval";

        /// <summary>The frame trigger.</summary>
        public const PhysicsEnums.TriggerSource TriggerSourceFrame = PhysicsEnums.TriggerSource.Frame;
    }
}
