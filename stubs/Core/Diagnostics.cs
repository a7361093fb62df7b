// Stand-in for the analyzer platform's MAC diagnostics (Agilent.SA.MAC.Diagnostics): the trace switch
// the MAC writes through, trace category names, unique engine IDs and the report of physics errors.
using System;
using System.Collections;
using System.Collections.Generic;
using Agilent.Physics;
using System.Threading;

namespace Agilent.SA.MAC
{
    public static class Diagnostics
    {
        private static int s_lastId;

        private static readonly System.Diagnostics.TraceSwitch s_traceSwitch =
            new System.Diagnostics.TraceSwitch("MAC", "Measurement layer trace", "Off");

        /// <summary>
        /// The switch for all MAC tracing; off unless configured (level "MAC" in the app config).
        /// </summary>
        public static System.Diagnostics.TraceSwitch TraceSwitch
        {
            get { return s_traceSwitch; }
        }

        /// <summary>
        /// A new identifier on every read, unique in the process (1, 2, 3, ...).
        /// </summary>
        public static int NextID
        {
            get { return Interlocked.Increment(ref s_lastId); }
        }

        /// <summary>
        /// Trace category names.
        /// </summary>
        public static class TraceCategories
        {
            public const string Execute = "Execute";
            public const string SweepAcqHandler = "SweepAcqHandler";
        }

        /// <summary>Offset of physics error numbers in the MAC error tables (the MAC's error category Physics).</summary>
        public const int PhysicsErrorOffset = 1000;

        /// <summary>
        /// Copies the physics result information that is not a success into the errors-and-warnings table
        /// of a measurement, keyed by PhysicsErrorOffset + number (an entry already there is kept), and
        /// traces it under the source name.
        /// </summary>
        public static void ReportPhysicsErrors(IEnumerable<PhysicsInformation> resultInformation, string source, Hashtable errorsAndWarnings)
        {
            if (resultInformation == null)
                return;
            foreach (PhysicsInformation info in resultInformation)
            {
                if (info == null || info.Number == PhysicsInformation.Success)
                    continue;
                string message = string.IsNullOrEmpty(info.OptionalText) ? info.Text : info.Text + ": " + info.OptionalText;
                System.Diagnostics.Trace.WriteLineIf(s_traceSwitch.TraceWarning, source + ": " + info, "MAC");
                if (errorsAndWarnings == null)
                    continue;
                int key = PhysicsErrorOffset + info.Number;
                lock (errorsAndWarnings.SyncRoot)
                {
                    if (!errorsAndWarnings.ContainsKey(key))
                        errorsAndWarnings[key] = message;
                }
            }
        }
    }
}
