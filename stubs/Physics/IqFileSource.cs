// Stand-in for the analyzer's signal path: the signal comes from the project's IQ text file (line 1 the sample
// interval in seconds, then one "I<tab or comma>Q" pair a line, in volts; a single value a line is read as
// interleaved I,Q). Shared by the stand-in requests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Agilent.Physics
{
    /// <summary>The samples of an IQ file: interleaved I,Q floats in volts and the sample interval.</summary>
    public sealed class IqFileData
    {
        public double SampleInterval { get; internal set; }
        public float[] Samples { get; internal set; }
        public int Points { get { return Samples.Length / 2; } }
    }

    public static class IqFileSource
    {
        /// <summary>Reads an IQ text file. Returns null and an error text when it is missing or unreadable.</summary>
        public static IqFileData Read(string path, out string error)
        {
            error = null;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                error = "IQ file not found";
                return null;
            }
            try
            {
                string[] lines = File.ReadAllLines(path);
                int first = 0;
                while (first < lines.Length && lines[first].Trim().Length == 0)
                {
                    first++;
                }
                if (first >= lines.Length)
                {
                    error = "IQ file is empty";
                    return null;
                }
                double interval = double.Parse(lines[first].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
                if (!(interval > 0) || double.IsInfinity(interval))
                {
                    error = "IQ file has no valid sample interval";
                    return null;
                }
                var values = new List<float>();
                char[] separators = { '\t', ',', ';', ' ' };
                for (int i = first + 1; i < lines.Length; i++)
                {
                    string line = lines[i].Trim();
                    if (line.Length == 0)
                    {
                        continue;
                    }
                    foreach (string part in line.Split(separators, StringSplitOptions.RemoveEmptyEntries))
                    {
                        values.Add((float)double.Parse(part, NumberStyles.Float, CultureInfo.InvariantCulture));
                    }
                }
                if (values.Count % 2 != 0)
                {
                    values.Add(0f);
                }
                if (values.Count == 0)
                {
                    error = "IQ file holds no samples";
                    return null;
                }
                return new IqFileData { SampleInterval = interval, Samples = values.ToArray() };
            }
            catch (Exception ex)
            {
                error = "IQ file unreadable: " + ex.Message;
                return null;
            }
        }

        /// <summary>The file's samples repeated to fill the given number of IQ points (interleaved I,Q).</summary>
        public static float[] Fill(IqFileData data, int points)
        {
            var result = new float[Math.Max(0, points) * 2];
            int n = data.Samples.Length;
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = data.Samples[i % n];
            }
            return result;
        }

        /// <summary>The samples of an acquisition: the file's samples repeated, or zeros when no file is set.</summary>
        public static float[] Acquire(IqFileData data, int points)
        {
            return data != null ? Fill(data, points) : new float[points * 2];
        }

        /// <summary>The physics error of a missing or unreadable data file.</summary>
        public static PhysicsInformation FileError(string path, string error)
        {
            return new PhysicsInformation(PhysicsInformation.FileError, error ?? "IQ file error", path ?? string.Empty);
        }
    }

    /// <summary>A request whose signal comes from its data source: the IQ file when DataSourceLocationType is File.</summary>
    public abstract class FileSourceRequest : PhysicsRequest
    {
        public string DataSourceLocation { get; set; } = string.Empty;
        public DataSource.LocationType DataSourceLocationType { get; set; }

        /// <summary>Reads the file when the source is a file: null when it is not; null and an error when it cannot be read.</summary>
        protected IqFileData ReadSource(out PhysicsInformation error)
        {
            error = null;
            if (DataSourceLocationType != DataSource.LocationType.File)
            {
                return null;
            }
            string text;
            IqFileData data = IqFileSource.Read(DataSourceLocation, out text);
            if (data == null)
            {
                error = IqFileSource.FileError(DataSourceLocation, text);
            }
            return data;
        }
    }

    /// <summary>
    /// Actual acquisition values derived from the settings as a device would: the sample interval follows the IF
    /// bandwidth (rate 1.25 x IFBW) unless a file gives it; points follow the time when none are asked.
    /// </summary>
    public struct AcquisitionPlan
    {
        public double SampleInterval;
        public int Points;
        public double AcqTime;
        public double IFBandwidth;

        public static AcquisitionPlan Make(double fileInterval, double ifbw, double sampleTime, int points, double time)
        {
            var plan = new AcquisitionPlan();
            double interval = fileInterval;
            if (!(interval > 0))
            {
                interval = sampleTime > 0 ? sampleTime : (ifbw > 0 ? 1.0 / (1.25 * ifbw) : 1.0 / 30e6);
            }
            plan.SampleInterval = interval;
            if (points <= 0)
            {
                points = time > 0 ? (int)Math.Max(1, Math.Round(time / interval)) : 1024;
            }
            plan.Points = points;
            plan.AcqTime = points * interval;
            plan.IFBandwidth = ifbw > 0 ? Math.Min(ifbw, 0.8 / interval) : 0.8 / interval;
            return plan;
        }
    }
}
