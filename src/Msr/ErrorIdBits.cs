namespace Agilent.SA.MAC.Msr
{
    /// <summary>
    /// Error ids the demodulation engine reports through reportError() (MsrBebopHandler.Error).
    /// </summary>
    public static class ErrorIdBits
    {
        /// <summary>The engine reported no error.</summary>
        public const int NoError = 0;
    }
}
