/*
 * Holds one process-wide diagnostic log level, 0 by default: level 1 enables both timestamps and
 * elapsed time, level 2 only elapsed time.
 */
using System;

namespace Agilent.SA.MAC.Sequencer {
    public static class DiagHelper {
        public static int LogLevel { get; set; }
        public static bool TimeStampEnabled {
            get { return LogLevel==1; }
        }
        public static bool ElapsTimeEnabled
        {
            get { return (LogLevel == 2) || (LogLevel == 1); }
        }

        static DiagHelper()
        {
            LogLevel = 0;
        }

        public static string DateTimeNowString()
        {
            return DateTime.Now.ToString("HH:mm:ss.fff");
        }
    }
}
