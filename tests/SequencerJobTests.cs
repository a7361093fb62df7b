using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Xunit;

namespace Mac.Tests
{
    /// <summary>List-sequencer jobs run as `MacHost sequence` runs them (ListSequencerMac through MacFactory).</summary>
    public class SequencerJobTests
    {
        static Dictionary<string, string> Sequence(out int exitCode, params string[] args)
        {
            StringWriter output = new StringWriter();
            exitCode = MacHost.Program.Sequence(new List<string>(args), output);
            var results = new Dictionary<string, string>();
            foreach (string line in output.ToString().Split('\n'))
            {
                int eq = line.IndexOf(" = ");
                if (eq > 0)
                    results[line.Substring(0, eq)] = line.Substring(eq + 3).Trim();
            }
            return results;
        }

        [Fact]
        public void PowerAccumulationMeasuresTheTonePower()
        {
            string iq = IqFile.Tone(0.1, 100e3);
            int exitCode;
            var results = Sequence(out exitCode, "--iq", iq, "--radio", "NONE", "--meas", "PowerAccumulation");
            Assert.Equal(0, exitCode);
            // Result 3 of the Basic power measurement is the Tx power (ListSequencerBasicTxPowerResults.TxPower).
            Assert.Equal(IqFile.ToneDbm(0.1), double.Parse(results["0.0.Basic.3"], CultureInfo.InvariantCulture), 2);
        }
    }
}
