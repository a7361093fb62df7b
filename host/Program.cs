// MacHost: the start of the measurement layer. It does the analyzer program's part and no more: it creates a
// measurement through MacFactory, sets its variables, runs it and prints its results.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Agilent.SA.MAC;

namespace MacHost
{
    public static class Program
    {
        const string Usage =
            "usage: MacHost list\n" +
            "       MacHost run [--remote host:port] <type> --iq <file> [Name=Value ...]\n" +
            "       MacHost serve --port <n>";

        public static int Main(string[] args)
        {
            try
            {
                if (args.Length == 0)
                    return Fail(Usage);
                switch (args[0])
                {
                    case "list":
                        foreach (string type in new MacFactory().GetMeasTypes(typeof(MacFactory).Assembly).OrderBy(t => t))
                            Console.WriteLine(type);
                        return 0;
                    case "run":
                        return Run(args.Skip(1).ToList(), Console.Out);
                    case "serve":
                        return Serve(args.Skip(1).ToList());
                    default:
                        return Fail(Usage);
                }
            }
            catch (Exception ex)
            {
                return Fail(ex.GetBaseException().Message);
            }
        }

        static int Fail(string message)
        {
            Console.Error.WriteLine(message);
            return 2;
        }

        static string TakeOption(List<string> args, string name)
        {
            int i = args.IndexOf(name);
            if (i < 0 || i + 1 >= args.Count)
                return null;
            string value = args[i + 1];
            args.RemoveRange(i, 2);
            return value;
        }

        static int Serve(List<string> args)
        {
            string port = TakeOption(args, "--port");
            if (port == null)
                return Fail(Usage);
            MacMetaFactory.Create("local", "localhost", port);
            Console.WriteLine("serving MacFactory on tcp://localhost:" + port + "/MacFactory");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>Runs one measurement as the analyzer program does and prints its results.</summary>
        public static int Run(List<string> args, TextWriter output)
        {
            string remote = TakeOption(args, "--remote");
            string iqFile = TakeOption(args, "--iq");
            if (args.Count == 0 || iqFile == null)
                return Fail(Usage);
            if (!File.Exists(iqFile))
                return Fail("IQ file not found: " + iqFile);
            string type = args[0];

            MacFactory factory;
            if (remote != null)
            {
                string[] hostPort = remote.Split(':');
                factory = MacMetaFactory.Create("remote", hostPort[0], hostPort[1]);
            }
            else
            {
                factory = new MacFactory();
            }
            if (Array.IndexOf(factory.GetMeasTypes(typeof(MacFactory).Assembly), type) < 0)
                return Fail("unknown measurement type: " + type);
            IMac meas = remote != null
                ? factory.CreateMeasurement(type, "MacHost", typeof(MacFactory).Assembly.FullName, null)
                : factory.CreateMeasurement(type, "MacHost", typeof(MacFactory).Assembly);

            IMacEngine engine = (IMacEngine)meas;
            engine.Initialize(null);
            // The program attaches the measurement to its memory chain, which raises its segment allocation.
            IMacMeasBase measBase = meas as IMacMeasBase;
            if (measBase != null)
                measBase.AddParentArrayManagerObserver(new ArrayManagerObserver());
            meas.Enabled = true;
            IVariables variables = engine.Variables;
            SetVariable(variables, "DataSourceLocationType", "File");
            SetVariable(variables, "DataSourceLocation", Path.GetFullPath(iqFile));
            foreach (string setting in args.Skip(1))
            {
                int eq = setting.IndexOf('=');
                if (eq <= 0)
                    return Fail("setting is not Name=Value: " + setting);
                string name = setting.Substring(0, eq);
                if (!SetVariable(variables, name, setting.Substring(eq + 1)))
                    return Fail("unknown variable: " + name);
            }

            bool aborted = false;
            ManualResetEvent done = new ManualResetEvent(false);
            EventHandler onCompleted = (s, e) => done.Set();
            EventHandler onAborted = (s, e) => { aborted = true; done.Set(); };
            meas.Completed += onCompleted;
            meas.Aborted += onAborted;
            meas.Setup();
            meas.Execute();
            bool finished = done.WaitOne(TimeSpan.FromSeconds(60));
            meas.Completed -= onCompleted;
            meas.Aborted -= onAborted;

            PrintResults(meas, variables, output);
            meas.Enabled = false;
            if (!finished)
                return Fail("measurement timed out");
            if (aborted)
                return Fail("measurement aborted");
            return 0;
        }

        /// <summary>Sets the variable of that name (or whose name ends with it), converted to its type.</summary>
        static bool SetVariable(IVariables variables, string name, string text)
        {
            object key = variables.Contains(name) ? name
                : variables.Keys.Cast<object>().FirstOrDefault(k => k.ToString().EndsWith("." + name) || k.ToString().EndsWith(name));
            if (key == null)
                return false;
            IValObject val = (IValObject)variables[key];
            object current = val.Value;
            val.Value = current == null ? text : Convert(text, current.GetType());
            return true;
        }

        static object Convert(string text, Type type)
        {
            if (type.IsEnum)
                return Enum.Parse(type, text, true);
            if (type == typeof(bool))
                return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase) || text.Equals("on", StringComparison.OrdinalIgnoreCase);
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                string[] parts = text.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                Array array = Array.CreateInstance(element, parts.Length);
                for (int i = 0; i < parts.Length; i++)
                    array.SetValue(Convert(parts[i].Trim(), element), i);
                return array;
            }
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>Prints each public property in a results category, then the status bits.</summary>
        public static void PrintResults(IMac meas, IVariables variables, TextWriter output)
        {
            foreach (PropertyInfo property in meas.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                CategoryAttribute category = property.GetCustomAttributes(typeof(CategoryAttribute), true).FirstOrDefault() as CategoryAttribute;
                if (category == null || property.GetIndexParameters().Length > 0 ||
                    !(category.Category.Contains("Result") || category.Category.Contains("Output")))
                    continue;
                object value;
                try { value = property.GetValue(meas, null); }
                catch (Exception ex) { value = "<" + ex.GetBaseException().Message + ">"; }
                output.WriteLine(property.Name + " = " + Format(value));
            }
            if (variables.Contains("StatusBits"))
                output.WriteLine("StatusBits = " + Format(((IValObject)variables["StatusBits"]).Value));
        }

        static string Format(object value)
        {
            if (value == null)
                return "null";
            if (value is string || !(value is IEnumerable))
                return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            List<string> items = ((IEnumerable)value).Cast<object>().Take(9).Select(Format).ToList();
            if (items.Count == 9)
                items[8] = "...";
            return "[" + string.Join(", ", items) + "]";
        }
    }
}
