// Stand-in for the analyzer platform's loggers (Agilent.SA.SystemInternal.MessageLogger,
// Agilent.SA.Utils.ScpiDiagLogger, the X-ray InstrumentEventLogger and the CodeTimer section timers):
// all of them write to System.Diagnostics.Trace.
// InstrumentEventLogger and CodeTimer are named by src without a namespace import from inside
// Agilent.SA.MAC, so they live in its parent namespace Agilent.SA.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace Agilent.SA.SystemInternal
{
    /// <summary>The platform message log: every message goes to the trace under category "MessageLogger".</summary>
    public class MessageLogger
    {
        private static readonly MessageLogger s_instance = new MessageLogger();

        public static MessageLogger Instance
        {
            get { return s_instance; }
        }

        public void Publish(string source, EventLogEntryType type, string message = "")
        {
            Trace.WriteLine(type + " " + source + (string.IsNullOrEmpty(message) ? string.Empty : ": " + message),
                "MessageLogger");
        }

        public void PublishException(Exception exception)
        {
            PublishException(string.Empty, exception);
        }

        public void PublishException(string source, Exception exception)
        {
            Trace.WriteLine("Exception " + source + ": " + exception, "MessageLogger");
        }
    }
}

namespace Agilent.SA.Utils
{
    /// <summary>SCPI timing diagnostics: segment starts, stops and marks, with a timestamp, to the trace.</summary>
    public static class ScpiDiagLogger
    {
        private static readonly TraceSwitch s_switch =
            new TraceSwitch("ScpiDiagLogger", "SCPI timing diagnostics", "Off");

        public static void SegmentStart(object sender, string category, string info = null, string label = null)
        {
            Write(sender, category, "start", info, label);
        }

        public static void SegmentStop(object sender, string category, string info = null, string label = null)
        {
            Write(sender, category, "stop", info, label);
        }

        public static void Mark(object sender, string category, string label = null)
        {
            Write(sender, category, "mark", null, label);
        }

        private static void Write(object sender, string category, string what, string info, string label)
        {
            if (!s_switch.TraceInfo)
            {
                return;
            }
            Trace.WriteLine(DateTime.Now.ToString("HH:mm:ss.ffffff") + " " + what + " " + label
                + (info != null ? " (" + info + ")" : string.Empty)
                + (sender != null ? " [" + sender.GetType().Name + "]" : string.Empty), category);
        }
    }
}

namespace Agilent.SA
{
    /// <summary>
    /// The X-ray event log: records named groups of values while recording is on (trace switch
    /// "InstrumentEventLogger" at Info or above); each record is written to the trace.
    /// </summary>
    public static class InstrumentEventLogger
    {
        private static readonly TraceSwitch s_switch =
            new TraceSwitch("InstrumentEventLogger", "X-ray event log", "Off");

        public static bool IsRecording
        {
            get { return s_switch.TraceInfo; }
        }

        public static void SendXRayInformation(string name, IDictionary<string, object> values)
        {
            if (!IsRecording)
            {
                return;
            }
            var text = new StringBuilder(name);
            if (values != null)
            {
                foreach (KeyValuePair<string, object> item in values)
                {
                    text.Append("; ").Append(item.Key).Append('=').Append(item.Value);
                }
            }
            Trace.WriteLine(text.ToString(), "InstrumentEventLogger");
        }
    }

    /// <summary>Code section timers.</summary>
    public static class CodeTimer
    {
        /// <summary>A timer service the platform may offer; the stand-in offers none.</summary>
        public class Timer
        {
        }

        /// <summary>
        /// Times a code section over many runs; every ReportAtCount runs the mean duration is written to the
        /// trace when the given switch is at Info or above.
        /// </summary>
        public class CodeSectionTimer
        {
            public const long DefaultReportAtCount = 100;

            private readonly string m_name;
            private readonly TraceSwitch m_switch;
            private readonly Stopwatch m_watch = new Stopwatch();
            private long m_count;

            public CodeSectionTimer(string name, TraceSwitch traceSwitch)
            {
                m_name = name;
                m_switch = traceSwitch;
                ReportAtCount = DefaultReportAtCount;
            }

            public long ReportAtCount { get; set; }

            public void Start()
            {
                m_watch.Start();
            }

            public void Stop()
            {
                m_watch.Stop();
                m_count++;
                if (ReportAtCount > 0 && m_count % ReportAtCount == 0 && m_switch != null && m_switch.TraceInfo)
                {
                    Trace.WriteLine(m_name + ": mean " + (m_watch.Elapsed.TotalMilliseconds / m_count).ToString("F3")
                        + " ms over " + m_count + " runs", "CodeTimer");
                }
            }

            public void Reset()
            {
                m_watch.Reset();
                m_count = 0;
            }
        }
    }
}
