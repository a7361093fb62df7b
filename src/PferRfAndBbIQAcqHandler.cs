/*
 * Derives from RfAndBbIQAcqHandler, tracing the host name on construction and replacing the
 * channel filter bandwidth lookup with a fixed value.
 */
using System;
using System.Diagnostics;

namespace Agilent.SA.MAC
{
    internal class PferRfAndBbIQAcqHandler : RfAndBbIQAcqHandler
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PferRfAndBbIQAcqHandler()
            : this("localhost")
        { }

        public PferRfAndBbIQAcqHandler(string hostName)
        {
            // The host name is only traced here; the parameterless constructor passes "localhost".
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, String.Format("PferRfAndBbIQAcqHandler({0})", hostName), "PferRfAndBbIQAcqHandler");
        }

        // Returns channel filter bandwidth for a filter type specified by PhysicsConst::ChannelFilterShape.
        protected override double GetChFilterBwForFilterShape(PhysicsEnums.ChannelFilterShapeEnum cfs)
        {
            // The cfs argument is not read, so every filter shape yields 0.204.
            return 0.204;
        }       
    }
}
