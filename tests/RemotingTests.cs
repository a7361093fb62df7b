using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Agilent.SA.MAC;
using Xunit;

namespace Mac.Tests
{
    public class RemotingTests
    {
        // The port asked for is in use: the factory listens on one the system chooses, and serve prints that one.
        [Fact]
        public void ObwRunsThroughAServedFactory()
        {
            TcpListener taken = new TcpListener(IPAddress.Any, 0);
            taken.Start();
            int port = ((IPEndPoint)taken.LocalEndpoint).Port;
            try
            {
                Served(port, address =>
                {
                    Assert.NotEqual(port, address.Port);
                    HostRun run = HostRun.Run("Agilent.SA.MAC.Obw", IqFile.Tone(0.1, 100e3), "--remote", "localhost:" + address.Port);
                    Assert.Equal(0, run.ExitCode);
                    Assert.Equal(IqFile.ToneDbm(0.1), run.Number("MaxPower"), 1);
                });
            }
            finally
            {
                taken.Stop();
            }
        }

        // A served measurement gets the engine server as a local one does: TransmitAnalysis makes its engine handlers
        // in the serve process and reads the tone's envelope.
        [Fact]
        public void TransmitAnalysisRunsItsEngineInAServedFactory()
        {
            Served(0, address =>
            {
                HostRun run = HostRun.Run("Agilent.SA.MAC.TransmitAnalysis", IqFile.Tone(0.05, 250e3, 10e6, 8192),
                    "--remote", "localhost:" + address.Port, "IFBW=8e6");
                Assert.Equal(0, run.ExitCode);
                Assert.Equal(0.05 * 0.05, run.Number("MaxRfEnvPower"), 6);
            });
        }

        // Each served run starts its own run of the file: a run at the default centre after one tuned to 1 GHz finds
        // the tone where the file puts it.
        [Fact]
        public void EachServedRunStartsItsOwnRunOfTheFile()
        {
            Served(0, address =>
            {
                string tone = IqFile.Tone(0.1, 100e3);
                string remote = "localhost:" + address.Port;
                Assert.Equal(0, HostRun.Run("Agilent.SA.MAC.Obw", tone, "--remote", remote, "CenterFrequency=1e9").ExitCode);
                HostRun run = HostRun.Run("Agilent.SA.MAC.Obw", tone, "--remote", remote);
                Assert.Equal(0, run.ExitCode);
                Assert.Equal(IqFile.ToneDbm(0.1), run.Number("MaxPower"), 1);
            });
        }

        /// <summary>Starts MacHost serve on the port, calls use with the address it prints and stops it after.</summary>
        static void Served(int port, Action<Uri> use)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono",
                "\"" + new Uri(typeof(MacHost.Program).Assembly.CodeBase).LocalPath + "\" serve --port " + port)
            { UseShellExecute = false, RedirectStandardOutput = true };
            Process server = Process.Start(start);
            try
            {
                Task<string> line = Task.Run(() => server.StandardOutput.ReadLine());
                Assert.True(line.Wait(TimeSpan.FromSeconds(30)), "server did not start");
                use(new Uri(line.Result.Substring(line.Result.IndexOf("tcp:"))));
            }
            finally
            {
                if (!server.HasExited)
                    server.Kill();
                server.WaitForExit(10000);
            }
        }

        [Fact]
        public void MeasServerMeasuresAnAddedMeasurementById()
        {
            MacSyncWrapper meas = (MacSyncWrapper)new MacFactory().CreateSyncMeasurement("Agilent.SA.MAC.Obw", "Obw", typeof(MacFactory).Assembly);
            meas.AddParentArrayManagerObserver(new ArrayManagerObserver());
            IValObject source = meas.Variables["DataSourceLocationType"];
            source.Value = Enum.Parse(source.Value.GetType(), "File");
            meas.Variables["DataSourceLocation"].Value = IqFile.Tone(0.1, 100e3);
            MeasServer server = new MeasServer();
            int id = server.Add(meas);
            bool completed = false;
            server.Completed += (s, e) => completed = true;
            server.Setup();
            server.Measure(id);
            Assert.True(completed && meas.IsValid);
            Assert.Equal(IqFile.ToneDbm(0.1), ((Obw)meas.WrappedEngine).MaxPower, 1);
        }
    }
}
