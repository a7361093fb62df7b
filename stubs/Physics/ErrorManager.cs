// Stand-in for the analyzer's error manager (Agilent.SA.InstInterfaces.ErrorManager): the error-code enums src names.
namespace Agilent.SA.InstInterfaces
{
    public static class ErrorManager
    {
        /// <summary>VSA engine error ids, with the engine's codes (Bebop.BebopError).</summary>
        public enum BebopError
        {
            None = (int)Bebop.BebopError.None,
            FrameOffsetNotAvailable = (int)Bebop.BebopError.FrameOffsetNotAvailable,
            InvalidWaveform = (int)Bebop.BebopError.InvalidWaveform,
            BebopInternalError = (int)Bebop.BebopError.BebopInternalError,
        }
    }
}
