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
            ProcessStartInfo start = new ProcessStartInfo("mono",
                "\"" + new Uri(typeof(MacHost.Program).Assembly.CodeBase).LocalPath + "\" serve --port " + port)
            { UseShellExecute = false, RedirectStandardOutput = true };
            Process server = Process.Start(start);
            try
            {
                Task<string> line = Task.Run(() => server.StandardOutput.ReadLine());
                Assert.True(line.Wait(TimeSpan.FromSeconds(30)), "server did not start");
                Uri address = new Uri(line.Result.Substring(line.Result.IndexOf("tcp:")));
                Assert.NotEqual(port, address.Port);
                HostRun run = HostRun.Run("Agilent.SA.MAC.Obw", IqFile.Tone(0.1, 100e3), "--remote", "localhost:" + address.Port);
                Assert.Equal(0, run.ExitCode);
                Assert.Equal(IqFile.ToneDbm(0.1), run.Number("MaxPower"), 1);
            }
            finally
            {
                taken.Stop();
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
