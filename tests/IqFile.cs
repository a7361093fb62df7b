using System;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Text;

namespace Mac.Tests
{
    /// <summary>Writes IQ files in the project's text format: the sample interval, then one I,Q pair a line (volts).</summary>
    public static class IqFile
    {
        /// <summary>A complex tone of the given amplitude (volts peak) at an offset from the centre frequency.</summary>
        public static string Tone(double amplitude, double offsetHz, double sampleRate = 1e6, int points = 4096)
        {
            return Signal(n => Complex.FromPolarCoordinates(amplitude, 2 * Math.PI * offsetHz * n / sampleRate), sampleRate, points);
        }

        /// <summary>An IQ file of that many samples at that rate, sample n given by signal.</summary>
        public static string Signal(Func<int, Complex> signal, double sampleRate = 1e6, int points = 4096)
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine((1.0 / sampleRate).ToString("R", CultureInfo.InvariantCulture));
            for (int n = 0; n < points; n++)
            {
                Complex v = signal(n);
                text.Append(v.Real.ToString("R", CultureInfo.InvariantCulture)).Append('\t')
                    .AppendLine(v.Imaginary.ToString("R", CultureInfo.InvariantCulture));
            }
            string path = Path.Combine(Path.GetTempPath(), "mac-iq-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(path, text.ToString());
            return path;
        }

        /// <summary>Power in dBm of a complex tone of that amplitude (volts peak of I and Q) into 50 ohm.</summary>
        public static double ToneDbm(double amplitude)
        {
            return 10 * Math.Log10(amplitude * amplitude / 50 * 1000);
        }
    }
}
