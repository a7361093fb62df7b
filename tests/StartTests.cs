/*
 * Checks that the measurement factory lists the measurement types in the assembly and builds one
 * by type name, and that the host's Run returns a nonzero exit code when the measurement type, the
 * IQ file or a variable name is unknown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Agilent.SA.MAC;
using Xunit;

namespace Mac.Tests
{
    public class StartTests
    {
        [Fact]
        public void FactoryListsMeasurementTypesAndCreatesOneByName()
        {
            MacFactory factory = new MacFactory();
            string[] types = factory.GetMeasTypes(typeof(MacFactory).Assembly);
            Assert.Contains("Agilent.SA.MAC.Ccdf", types);
            Assert.DoesNotContain("Agilent.SA.MAC.MacFactory", types);

            IMac meas = factory.CreateMeasurement("Agilent.SA.MAC.Ccdf", "ccdf", typeof(MacFactory).Assembly);
            Assert.IsType<Ccdf>(meas);
            // The second argument to CreateMeasurement becomes the engine's Name.
            Assert.Equal("ccdf", ((IMacEngine)meas).Name);
        }

        [Fact]
        public void HostRefusesUnknownTypeMissingFileAndUnknownVariable()
        {
            string tone = IqFile.Tone(0.1, 100e3);
            // Output goes to TextWriter.Null, so only exit codes are checked; each call spoils one
            // input of an otherwise valid Ccdf run on the 0.1, 100 kHz tone.
            Assert.NotEqual(0, MacHost.Program.Run(new List<string> { "Agilent.SA.MAC.NoSuchMeas", "--iq", tone }, TextWriter.Null));
            Assert.NotEqual(0, MacHost.Program.Run(new List<string> { "Agilent.SA.MAC.Ccdf", "--iq", "/no/such/file.txt" }, TextWriter.Null));
            Assert.NotEqual(0, MacHost.Program.Run(new List<string> { "Agilent.SA.MAC.Ccdf", "--iq", tone, "NoSuchVariable=1" }, TextWriter.Null));
        }
    }
}
