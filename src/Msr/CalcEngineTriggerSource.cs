namespace Agilent.SA.MAC.Msr
{
    /// <summary>
    /// Trigger sources as the calc engines see them. A capture read back as an IQ stream (a recording
    /// or a file) carries no hardware trigger: it runs free, so it is the free-run source.
    /// </summary>
    public static class CalcEngineTriggerSource
    {
        public const PhysicsEnums.TriggerSource IQStream = PhysicsEnums.TriggerSource.Free;
    }
}
