using System.Collections.Generic;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// The instrument event (X-ray) log as a replaceable object, so a caller can be given another log.
    /// </summary>
    public interface IInstrumentEventLoggerWrapper
    {
        bool IsRecording { get; }

        void SendXRayInformation(string name, IDictionary<string, object> values);
    }

    /// <summary>
    /// Passes everything to the platform's InstrumentEventLogger.
    /// </summary>
    public class InstrumentEventLoggerWrapper : IInstrumentEventLoggerWrapper
    {
        public bool IsRecording
        {
            get { return InstrumentEventLogger.IsRecording; }
        }

        public void SendXRayInformation(string name, IDictionary<string, object> values)
        {
            InstrumentEventLogger.SendXRayInformation(name, values);
        }
    }
}
