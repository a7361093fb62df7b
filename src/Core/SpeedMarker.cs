using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Timing marks for speed work: each mark records the time since the process started and since
    /// the previous mark, keeps the latest marks, and traces them when MAC tracing is verbose.
    /// </summary>
    public static class SpeedMarker
    {
        private const int MaxMarks = 1000;
        private static readonly Stopwatch s_clock = Stopwatch.StartNew();
        private static readonly Queue<KeyValuePair<double, string>> s_marks = new Queue<KeyValuePair<double, string>>();
        private static double s_lastMs;

        /// <summary>Records a mark with the given label.</summary>
        public static void Mark(string label)
        {
            double now = s_clock.Elapsed.TotalMilliseconds;
            double delta;
            lock (s_marks)
            {
                delta = now - s_lastMs;
                s_lastMs = now;
                s_marks.Enqueue(new KeyValuePair<double, string>(now, label));
                while (s_marks.Count > MaxMarks)
                    s_marks.Dequeue();
            }
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceVerbose,
                string.Format("{0,10:F3} ms (+{1:F3} ms) {2}", now, delta, label), "SpeedMarker");
        }

        /// <summary>The kept marks, oldest first: time in milliseconds and label.</summary>
        public static KeyValuePair<double, string>[] Marks
        {
            get
            {
                lock (s_marks)
                    return s_marks.ToArray();
            }
        }
    }
}
