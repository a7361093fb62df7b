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
        [Fact]
        public void ObwRunsThroughAServedFactory()
        {
            TcpListener probe = new TcpListener(IPAddress.Any, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            ProcessStartInfo start = new ProcessStartInfo("mono",
                "\"" + new Uri(typeof(MacHost.Program).Assembly.CodeBase).LocalPath + "\" serve --port " + port)
            { UseShellExecute = false, RedirectStandardOutput = true };
            Process server = Process.Start(start);
            try
            {
                Task<string> line = Task.Run(() => server.StandardOutput.ReadLine());
                Assert.True(line.Wait(TimeSpan.FromSeconds(30)), "server did not start");
                Assert.StartsWith("serving", line.Result);
                HostRun run = HostRun.Run("Agilent.SA.MAC.Obw", IqFile.Tone(0.1, 100e3), "--remote", "localhost:" + port);
                Assert.Equal(0, run.ExitCode);
                Assert.Equal(IqFile.ToneDbm(0.1), run.Number("MaxPower"), 1);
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
            IValObject source = (IValObject)meas.Variables["DataSourceLocationType"];
            source.Value = Enum.Parse(source.Value.GetType(), "File");
            ((IValObject)meas.Variables["DataSourceLocation"]).Value = IqFile.Tone(0.1, 100e3);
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
