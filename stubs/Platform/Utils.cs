// Stand-in for the analyzer platform's utility library (Agilent.SA.Utils): asserts that log to the trace,
// safe conversions and comparisons, a safe variable lookup, a parallel loop and feature switches.
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;

namespace Agilent.SA.Utils
{
    /// <summary>Debug asserts: a failed condition is written to the trace; nothing is thrown.</summary>
    public static class AssertUtil
    {
        public static void DebugAssert(string where, bool condition = false, string message = "", string detail = "",
            Exception exception = null)
        {
            if (condition)
            {
                return;
            }
            Trace.WriteLine("Assert failed in " + where + ": " + message + " " + detail
                + (exception != null ? " " + exception : string.Empty), "AssertUtil");
        }
    }

    public static class ConvertUtil
    {
        /// <summary>Rounds to the nearest int (ties to even, like Convert.ToInt32), clamped to the int range.</summary>
        public static int SafeConvertToInt32(double value)
        {
            if (double.IsNaN(value))
            {
                return 0;
            }
            if (value >= int.MaxValue)
            {
                return int.MaxValue;
            }
            if (value <= int.MinValue)
            {
                return int.MinValue;
            }
            return Convert.ToInt32(value);
        }
    }

    /// <summary>Power conversion constants.</summary>
    public static class PowerCalcUtil
    {
        /// <summary>dB from 10*log10(V^2) to dBm across 50 ohms: 10*log10(1000/50).</summary>
        public const double VOLTS_SQ_TO_0DBM_FOR_50OHM = 13.010299956639812;
        public const float VOLTS_SQ_TO_0DBM_FOR_50OHM_F = 13.0103f;
    }

    public static class CompareUtil
    {
        /// <summary>Equal within a relative tolerance of 1e-9 (absolute below magnitude 1).</summary>
        public static bool CompareEqualsEps(double a, double b)
        {
            double scale = Math.Max(1.0, Math.Max(Math.Abs(a), Math.Abs(b)));
            return Math.Abs(a - b) <= 1e-9 * scale;
        }
    }

    public static class DicUtil
    {
        /// <summary>
        /// Returns the entry named key of a variables collection (anything with Contains(string), Add(string, x)
        /// and a string indexer); when absent, a new instance of type is added under key and returned.
        /// </summary>
        public static object SafeBind(object dictionary, string key, Type type)
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException(nameof(dictionary));
            }
            Type t = dictionary.GetType();
            MethodInfo contains = t.GetMethod("Contains", new[] { typeof(string) })
                ?? t.GetMethod("ContainsKey", new[] { typeof(string) })
                ?? t.GetMethod("Contains", new[] { typeof(object) });
            bool present = contains != null && (bool)contains.Invoke(dictionary, new object[] { key });
            if (!present)
            {
                object value = Activator.CreateInstance(type);
                foreach (MethodInfo add in t.GetMethods())
                {
                    ParameterInfo[] p = add.GetParameters();
                    if (add.Name == "Add" && p.Length == 2 && p[0].ParameterType.IsAssignableFrom(typeof(string))
                        && p[1].ParameterType.IsInstanceOfType(value))
                    {
                        add.Invoke(dictionary, new[] { key, value });
                        return value;
                    }
                }
                return value;
            }
            foreach (PropertyInfo item in t.GetProperties())
            {
                ParameterInfo[] p = item.GetIndexParameters();
                if (p.Length == 1 && p[0].ParameterType.IsAssignableFrom(typeof(string)))
                {
                    return item.GetValue(dictionary, new object[] { key });
                }
            }
            return null;
        }
    }

    public static class ParallelUtils
    {
        /// <summary>Runs body for each index in [fromInclusive, toExclusive) in parallel.</summary>
        public static void For(int fromInclusive, int toExclusive, Action<int> body)
        {
            Parallel.For(fromInclusive, toExclusive, body);
        }
    }

    /// <summary>A trace switch for one part of the MAC, off unless configured by its name.</summary>
    public class DiagTraceSwitch : TraceSwitch
    {
        public DiagTraceSwitch(string displayName, string description)
            : base(displayName, description, "Off")
        {
        }
    }

    /// <summary>Switches for features the platform does not support; none is enabled on the stand-in.</summary>
    public static class UnsupportedFeature
    {
        public static bool Enabled(string feature)
        {
            return false;
        }
    }
}
