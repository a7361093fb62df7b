using System;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// A remotable object whose lease never expires, so a client holding it across application
    /// domains keeps it alive for as long as it holds it.
    /// </summary>
    public class ExtendedMBRObject : MarshalByRefObject
    {
        /// <summary>
        /// No lease: the object lives until the process disconnects it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
