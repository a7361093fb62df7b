/*
 * Runs a measurement through MacHost's entry point in-process and turns its printed text into
 * lookups. Run builds the command line (type, "--iq" with the file, then each setting), captures
 * everything printed in a StringWriter, and parses it once after the run returns; Number and
 * Numbers then read single values and bracketed lists from that dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Agilent.SA.MAC;

namespace Mac.Tests
{
    /// <summary>Runs a measurement as MacHost does and reads back the results it prints.</summary>
    public class HostRun
    {
        public int ExitCode;
        public Dictionary<string, string> Results = new Dictionary<string, string>();

        public static HostRun Run(string type, string iqFile, params string[] settings)
        {
            return Run(type, iqFile, null, settings);
        }

        /// <summary>As Run, with the program handing the measurement settings of its own in prepare.</summary>
        public static HostRun Run(string type, string iqFile, Action<IMac> prepare, params string[] settings)
        {
            StringWriter output = new StringWriter();
            List<string> args = new List<string> { type, "--iq", iqFile };
            args.AddRange(settings);
            // Parsing happens only after Program.Run has returned, so every printed line is in the
            // writer.
            return new HostRun { ExitCode = MacHost.Program.Run(args, output, prepare), Results = ParseResults(output.ToString()) };
        }

        /// <summary>The results MacHost printed, one "Name = value" a line.</summary>
        internal static Dictionary<string, string> ParseResults(string output)
        {
            var results = new Dictionary<string, string>();
            foreach (string line in output.Split('\n'))
            {
                int eq = line.IndexOf(" = ");
                // Splits at the first " = ", so a value may itself contain " = "; a repeated name
                // keeps its last value.
                if (eq > 0)
                    results[line.Substring(0, eq)] = line.Substring(eq + 3).Trim();
            }
            return results;
        }

        public double Number(string name)
        {
            return double.Parse(Results[name], CultureInfo.InvariantCulture);
        }

        public double[] Numbers(string name)
        {
            // Strips only the outer brackets and drops "..." elision marks: "[1.5, 2, ...]" yields
            // {1.5, 2}.
            return Results[name].Trim('[', ']').Split(',').Select(s => s.Trim()).Where(s => !s.StartsWith("...") && s.Length > 0)
                .Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }
    }
}
