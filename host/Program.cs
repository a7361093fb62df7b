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
            "       MacHost run [--remote host:port] <type> --iq <file> [--rf <Hz>] [Name=Value ...]\n" +
            "       MacHost serve --port <n>\n" +
            "       MacHost sequence --iq <file> --radio <standard> --meas <names> [Name=Value ...]";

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
                    case "sequence":
                        return Sequence(args.Skip(1).ToList(), Console.Out);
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
            System.Runtime.Remoting.RemotingServices.Marshal(new Agilent.Physics.InputSignalStart(), "InputSignal");
            // A port in use is replaced by one the system chooses: the channel tells where it really listens.
            var channel = System.Runtime.Remoting.Channels.ChannelServices.RegisteredChannels
                .OfType<System.Runtime.Remoting.Channels.Tcp.TcpChannel>().First();
            Console.WriteLine("serving MacFactory on " + channel.GetUrlsForUri("MacFactory")[0]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>Runs one measurement as the analyzer program does and prints its results. A program that hands
        /// the measurement settings of its own (tables, lists) does so in prepare, after the Name=Value settings.</summary>
        public static int Run(List<string> args, TextWriter output, Action<IMac> prepare = null)
        {
            string remote = TakeOption(args, "--remote");
            string iqFile = TakeOption(args, "--iq");
            string rf = TakeOption(args, "--rf");
            if (args.Count == 0 || iqFile == null)
                return Fail(Usage);
            if (!File.Exists(iqFile))
                return Fail("IQ file not found: " + iqFile);
            string type = args[0];
            // Each run starts a run of the file where it is acquired (a served one in the serve process): its signal
            // sits at the RF given (where the generator feeding the input is tuned), else where the run first acquires it.
            double placed = rf != null ? double.Parse(rf, CultureInfo.InvariantCulture) : double.NaN;

            MacFactory factory;
            if (remote != null)
            {
                string[] hostPort = remote.Split(':');
                factory = MacMetaFactory.Create("remote", hostPort[0], hostPort[1]);
                ((Agilent.Physics.InputSignalStart)Activator.GetObject(typeof(Agilent.Physics.InputSignalStart),
                    "tcp://" + remote + "/InputSignal")).Start(Path.GetFullPath(iqFile), placed);
            }
            else
            {
                factory = new MacFactory();
                Agilent.Physics.InputSignal.Start(iqFile, placed);
            }
            // The program creates a measurement by its type name; the list only offers those marked as measurements.
            Type measType = typeof(MacFactory).Assembly.GetType(type);
            if (measType == null || measType.IsAbstract || !typeof(IMacEngine).IsAssignableFrom(measType))
                return Fail("unknown measurement type: " + type);
            IMac meas = remote != null
                ? factory.CreateMeasurement(type, "MacHost", typeof(MacFactory).Assembly.FullName, null)
                : factory.CreateMeasurement(type, "MacHost", typeof(MacFactory).Assembly);

            IMacEngine engine = (IMacEngine)meas;
            // The program hands its platform database and VSA engine to a measurement that holds none (Orfs reads the
            // database, the demodulators make their engine handlers, in Initialize), served or not.
            HandOver(meas, engine.Variables, "PlatformDatabase", Agilent.SA.Utils.IoUtils.SystemPlatformDatabase);
            HandOver(meas, engine.Variables, "BebopServer", Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<Agilent.SA.InstInterfaces.IBebopServer>());
            // The program creates an FM stereo measurement in that mode: AnalogDemod makes its stereo buffers in Initialize
            // only when enableFMStereo is already on.
            foreach (string setting in args.Skip(1).Where(setting => setting.StartsWith("enableFMStereo=")))
                SetSetting(meas, engine.Variables, "enableFMStereo", setting.Substring("enableFMStereo=".Length));
            engine.Initialize(null);
            // The program attaches the measurement to its memory chain, which raises its segment allocation.
            // A served measurement's memory lives in the server: it allocates from its own chain there.
            IMacMeasBase measBase = meas as IMacMeasBase;
            if (remote != null && meas is MacEngineBase)
                ((MacEngineBase)meas).ArrayManagerObserver.RaiseAllocateArraySegmentsEvent();
            else if (measBase != null)
                measBase.AddParentArrayManagerObserver(new ArrayManagerObserver());
            IVariables variables = engine.Variables;
            SetSetting(meas, variables, "DataSourceLocationType", "File");
            SetSetting(meas, variables, "DataSourceLocation", Path.GetFullPath(iqFile));
            foreach (string setting in args.Skip(1))
            {
                int eq = setting.IndexOf('=');
                if (eq <= 0)
                    return Fail("setting is not Name=Value: " + setting);
                string name = setting.Substring(0, eq);
                if (!SetSetting(meas, variables, name, setting.Substring(eq + 1)))
                    return Fail("unknown variable: " + name);
            }
            // The program enables a measurement once it is set: enabling AnalogDemod allocates the buffers of the
            // demodulation its MeasName names.
            meas.Enabled = true;
            // An InitializeMode given is the program's initialization again for a changed radio (CdpCdma2k's reverse
            // link): the measurement is initialized anew in that mode.
            if (args.Skip(1).Any(setting => setting.StartsWith("InitializeMode=")))
                engine.Initialize(null);

            // The program prepares the measurement's resources before it hands its objects and runs Setup, and releases
            // them after the run.
            MacEngineBase resources = meas as MacEngineBase;
            if (resources != null)
                PassOverIfNotOffered(resources.PrepareResources);
            HandCapabilities(meas);
            HandCalcEngines(meas);
            HandPulseRequests(meas);
            // The program sets the CCDF engine up on the capture's settings.
            Ccdf ccdf = meas as Ccdf;
            if (ccdf != null)
            {
                ccdf.SetupIqAcq();
                ccdf.SetupCcdfEngine();
            }
            // The program keeps its last capture in the capture buffer: here, the file's samples.
            PropertyInfo captureBuffer = meas.GetType().GetProperty("CaptureBuffer", BindingFlags.Public | BindingFlags.Instance);
            if (captureBuffer != null && captureBuffer.CanWrite && captureBuffer.PropertyType == typeof(Keysight.NativeMemory.Arrays.SingleArray))
            {
                string error;
                float[] samples = Agilent.Physics.IqFileSource.Read(iqFile, out error).Samples;
                var buffer = new Keysight.NativeMemory.Arrays.SingleArray(samples.Length);
                samples.CopyTo(buffer.Data, 0);
                captureBuffer.SetValue(meas, buffer, null);
            }
            if (prepare != null)
                prepare(meas);
            Listener listener = new Listener();
            meas.Completed += listener.OnCompleted;
            meas.Aborted += listener.OnAborted;
            // The FFT spectrum and TD-SCDMA IQ measurements announce their end by an event of their own.
            // (Added through the event's add method, which reaches a served measurement.)
            foreach (string name in new[] { "FftSpectrumCompleted", "IQCompleted" })
                meas.GetType().GetEvent(name)?.GetAddMethod().Invoke(meas, new object[] { new EventHandler(listener.OnCompleted) });
            RunResults results = new RunResults(meas, variables);
            meas.Setup();
            meas.Execute();
            bool finished = listener.Done.WaitOne(TimeSpan.FromSeconds(60));
            meas.Completed -= listener.OnCompleted;
            meas.Aborted -= listener.OnAborted;
            bool aborted = listener.Aborted;

            // The program asks a measurement that computes its results on request (PulseAnalysis) for them.
            MethodInfo calculate = meas.GetType().GetMethod("CalculateResults", BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (finished && !aborted && calculate != null)
                calculate.Invoke(meas, null);
            // It finds the burst type of a 1xEV-DO PvT capture once the capture has completed.
            if (finished && !aborted && meas is PvT1xev)
                ((PvT1xev)meas).FindBurstType();
            results.Print(output);
            // The measurement stays the program's current one (enabled); a measurement that prepares its resources
            // when enabled (WlanEvmMac) would release them twice if it were also disabled.
            if (resources != null && finished)
                PassOverIfNotOffered(resources.ReleaseResources);
            if (!finished)
                return Fail("measurement timed out");
            if (aborted)
                return Fail("measurement aborted");
            return 0;
        }

        /// <summary>Sets the variable, or else the writable property, of that name where it holds nothing (a property
        /// that can't be read holds nothing before the program sets it). A property is read through its get method,
        /// which reads a served measurement's null as null.</summary>
        static void HandOver(IMac meas, IVariables variables, string name, object value)
        {
            PropertyInfo property = meas.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (variables.Contains(name) && variables[name].Value == null)
                variables[name].Value = value;
            else if (!variables.Contains(name) && property != null && property.CanWrite && (!property.CanRead || property.GetGetMethod().Invoke(meas, null) == null))
                property.SetValue(meas, value, null);
        }

        /// <summary>A measurement that reads the instrument's capabilities (HwCapabilityTable) gets what the instrument
        /// declares in its answer to a capability request, and the platform database's power-ranging fact.</summary>
        static void HandCapabilities(IMac meas)
        {
            PropertyInfo property = meas.GetType().GetProperty("HwCapabilityTable", BindingFlags.Public | BindingFlags.Instance);
            if (property == null || property.PropertyType != typeof(Hashtable) || !property.CanWrite)
                return;
            var caps = ((Agilent.SAPhysics.HWCapability.HWCapabilityRequest)new Agilent.Physics.PhysicsRequestFactory("localhost")
                .ConstructRequest("HWCapability")).PreviewSettings();
            property.SetValue(meas, new Hashtable
            {
                { "HwMaxMechAtten", caps.MaxMechAtten },
                { "HwGaussianRbwNoiseTable", new SortedList((IDictionary)caps.RBWNoiseBW["Normal"]) },
                { "HwRecommendedLoMode", caps.RecommendedLoMode.Select(m => (Agilent.SA.MAC.PhysicsEnums.LOMode)(int)m).ToList() },
                { "HwLoModeSwitchFrequency", caps.LoModeSwitchFrequency },
                { "DifCapabilities", caps.DIFCapability },
                { "RFInputPowerRangingExists", Agilent.SA.Utils.IoUtils.RFInputPowerRangingAvailable },
            }, null);
        }

        /// <summary>The carrier EVM jobs (LteAdvEvmMac, MsrCevmMac) demodulate with the captures and calc engines the
        /// program hands them: here one capture of the measurement's own settings and one carrier of the job's default
        /// configuration (LTE-Advanced, LTE), with the engine's reference parameters and an output table a pipeline.</summary>
        static void HandCalcEngines(IMac meas)
        {
            var lteAdv = meas as LteAdvEvmMac;
            var msr = meas as MsrCevmMac;
            if (lteAdv == null && msr == null)
                return;
            var iq = (MacIQMeasBase)meas;
            var capture = new Agilent.SA.MAC.Msr.IQAcqConfigWithAtten
                { CenterFrequency = iq.CenterFrequency, AcquisitionTime = iq.AcquisitionTime, DataSourceLocation = iq.DataSourceLocation };
            Agilent.SA.MAC.Msr.BebopCalcEngine engine = lteAdv != null
                ? new Agilent.SA.MAC.LteAdv.BebopCalcEngineLteAdv(lteAdv.ArrayManagerObserver) { BopConfiguration = MsrBopConfiguration.LteAdvEvm }
                : new Agilent.SA.MAC.Msr.BebopCalcEngineLteFdd();
            var reference = lteAdv != null ? lteAdv.BebopReferenceTable : msr.BebopReferenceTable;
            engine.ParameterData = (Hashtable)reference[engine.BopConfiguration].Clone();
            engine.CalcEngineOutputData = new Hashtable();
            engine.ThreadOutputDataKey = engine.BopConfiguration;
            // Each pipeline's output table holds the results the engine declares for the carrier's mediator.
            var server = lteAdv != null ? lteAdv.BebopServer : msr.BebopServer;
            var bebop = server.GetInterface();
            bebop.setMediator(lteAdv != null ? "LTEAdvDownlink" : "LTEDownlink");
            bebop.setMeasurement("EVM");
            for (int i = 0; i < (lteAdv != null ? LteAdvEvmMac.PipelineCount : MsrCevmMac.PipelineCount); i++)
            {
                var outputs = new Hashtable();
                bebop.getOutputData(outputs, true);
                (lteAdv != null ? lteAdv.GetThreadData(i) : msr.GetThreadData(i))[engine.ThreadOutputDataKey] = outputs;
            }
            server.ReleaseInterface(bebop);
            if (lteAdv != null)
            {
                lteAdv.AcqConfigs.Add(capture);
                lteAdv.CalcEngines.Add((Agilent.SA.MAC.LteAdv.BebopCalcEngineLteAdv)engine);
                lteAdv.BebopCalcEnginePool = new[] { (Agilent.SA.MAC.LteAdv.BebopCalcEngineLteAdv)engine };
                lteAdv.IsNBIoTCarriers = new[] { false };
            }
            else
            {
                msr.AcqConfigs.Add(capture);
                msr.CalcEngines.Add(engine);
            }
        }

        /// <summary>Pulse analysis reads back the engine results the program names (the pulse count and the FM curve fit)
        /// and the FM spectrum's FFT length the program sets.</summary>
        static void HandPulseRequests(IMac meas)
        {
            var pulse = meas as PulseAnalysis;
            if (pulse == null)
                return;
            Hashtable outputs = pulse.DemodOutputData, parameters = pulse.DemodParameterData;
            outputs[PulseDemodName.PulseAcqDetectedPulseCount] = null;
            outputs[PulseDemodName.MetricFMCurveFittingPolynomialCoefsV] = null;
            parameters[PulseDemodName.PulseSpecFftLen] = 4096;
            // The tables go back through its setters: a served measurement's come as copies (a local one's are its own).
            typeof(PulseAnalysis).GetProperty("DemodOutputData").GetSetMethod(true).Invoke(pulse, new object[] { outputs });
            typeof(PulseAnalysis).GetProperty("DemodParameterData").GetSetMethod(true).Invoke(pulse, new object[] { parameters });
        }

        /// <summary>
        /// Builds a one-acquisition, one-step sequence as the program does and runs it through ListSequencerMac on the
        /// IQ file. Frequency, Duration, PeakPower, ExpectedPower, AverageCount, Offset and Interval set the acquisition
        /// and step; other Name=Value settings go to the sequencer's variables, or through its mode interfaces by path
        /// (Bluetooth.BtObw.ObwResolutionBW). Prints each measurement's results. prepare hands the sequencer the
        /// settings the program gives as objects (ACP channel tables).
        /// </summary>
        public static int Sequence(List<string> args, TextWriter output, Action<ListSequencerMac> prepare = null)
        {
            string iqFile = TakeOption(args, "--iq");
            string radio = TakeOption(args, "--radio");
            string measNames = TakeOption(args, "--meas");
            if (iqFile == null || radio == null || measNames == null)
                return Fail(Usage);
            if (!File.Exists(iqFile))
                return Fail("IQ file not found: " + iqFile);
            var standard = (Agilent.SA.Types.ListSequencerRadioStandard)Enum.Parse(typeof(Agilent.SA.Types.ListSequencerRadioStandard), radio, true);
            // A WLAN standard (WlessLAN...) runs through WLANListSequencerMac, whose steps take a bit a MfgTestRadioMeasure.
            bool wlan = radio.StartsWith("WlessLAN", StringComparison.OrdinalIgnoreCase);
            int bitmap = wlan ? measNames.Split(',').Sum(n => 1 << (int)Enum.Parse(typeof(Agilent.SA.Types.MfgTestRadioMeasure), n.Trim(), true))
                : (int)Enum.Parse(typeof(Agilent.SA.Types.ListSequencerMeasBitMap), measNames, true);
            var step = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase)
            {
                { "Frequency", 1e9 }, { "Duration", 1e-3 }, { "PeakPower", 0 }, { "ExpectedPower", -10 },
                { "AverageCount", 1 }, { "Offset", 0 }, { "Interval", -1 }, { "Acquisitions", 1 },
            };
            var settings = new List<string>();
            // Cooperation=OPT_AUX: the first acquisition is the primary, the others cooperate with it (switched MIMO).
            var cooperation = Agilent.SA.Types.ListSequencerCooperationType.None;
            foreach (string setting in args)
            {
                int eq = setting.IndexOf('=');
                if (eq <= 0)
                    return Fail("setting is not Name=Value: " + setting);
                string name = setting.Substring(0, eq);
                if (name.Equals("Cooperation", StringComparison.OrdinalIgnoreCase))
                    cooperation = (Agilent.SA.Types.ListSequencerCooperationType)Enum.Parse(cooperation.GetType(), setting.Substring(eq + 1), true);
                else if (step.ContainsKey(name))
                    step[name] = double.Parse(setting.Substring(eq + 1), CultureInfo.InvariantCulture);
                else
                    settings.Add(setting);
            }
            if (step["Interval"] < 0)
                step["Interval"] = step["Duration"] - step["Offset"];

            IMac meas = new MacFactory().CreateMeasurement(wlan ? "Agilent.SA.MAC.WLANListSequencerMac" : "Agilent.SA.MAC.ListSequencerMac",
                "MacHost", typeof(MacFactory).Assembly, wlan ? null : new object[] { 1000 });
            var lseq = (ListSequencerMac)meas;
            // The program hands the sequencer the instrument's platform database before initializing it.
            lseq.PlatformDatabase = Agilent.SA.Utils.IoUtils.SystemPlatformDatabase;
            lseq.Initialize(null);
            lseq.AddParentArrayManagerObserver(new ArrayManagerObserver());
            meas.Enabled = true;
            IVariables variables = lseq.Variables;
            SetVariable(variables, "DataSourceLocationType", "File");
            SetVariable(variables, "DataSourceLocation", Path.GetFullPath(iqFile));
            lseq.IncludeSource = Agilent.SA.Types.YesNo.No;
            lseq.SeqAnalyzerOpMode = Agilent.SA.Types.ListSequencerOperationMode.Normal;
            foreach (string setting in settings)
            {
                int eq = setting.IndexOf('=');
                // A typed property of the sequencer (arrays such as BasicDiscretePAvTIntervalWidth), or of a
                // measurement in its mode interfaces, is set as the program sets it; other names go to the variables.
                if (!SetPath(lseq, setting.Substring(0, eq), setting.Substring(eq + 1))
                    && !SetVariable(variables, setting.Substring(0, eq), setting.Substring(eq + 1)))
                    return Fail("unknown variable: " + setting.Substring(0, eq));
            }
            lseq.SetupAllParameters = true;
            lseq.PostSetup = (sender, e) => { };
            lseq.PostLseqSettingsConflictMessage = (message, acq, stepNumber) => output.WriteLine("Conflict = " + message);
            if (prepare != null)
                prepare(lseq);

            var sequence = new Agilent.SA.MAC.Sequencer.SequenceDescriptor(lseq.ArrayManagerObserver, variables);
            // Acquisitions=N captures N times alike (numbered 1..N when more than one), each with the step.
            for (int number = step["Acquisitions"] > 1 ? 1 : 0; number <= (int)step["Acquisitions"] - (step["Acquisitions"] > 1 ? 0 : 1); number++)
            {
            var acquisition = wlan
                ? Agilent.SA.MAC.Sequencer.AcquisitionDescriptorFactory.NewAcquisition(sequence, number, standard, step["Frequency"],
                    (int)step["AverageCount"], step["PeakPower"], step["ExpectedPower"], Agilent.SA.Types.ListSequencerInstrumentGain.ElectronicAtt,
                    0, 0, step["Duration"], Agilent.SA.Types.ListSequencerTriggerInput.Immediate, 0, 0, 0, 0, 0, 1)
                : Agilent.SA.MAC.Sequencer.AcquisitionDescriptorFactory.NewAcquisition(sequence, number,
                Agilent.SA.Types.ListSequencerRadioBand.MultiBand, standard, Agilent.SA.Types.RadioDevice.UE, step["Frequency"],
                (int)step["AverageCount"], step["PeakPower"], Agilent.SA.Types.ListSequencerInstrumentGain.ElectronicAtt, 0, 0,
                step["Duration"], Agilent.SA.Types.ListSequencerTriggerInput.Immediate, 0, 0, 0,
                Agilent.SA.Types.ListSequencerTriggerOutput.None, 0, 0, 1, Agilent.SA.Types.MultiportAdapterInputPort.RF_IN, false,
                number > 1 || cooperation == Agilent.SA.Types.ListSequencerCooperationType.None ? cooperation : Agilent.SA.Types.ListSequencerCooperationType.PRIMARY);
            // 3n WLAN acquisitions feed the combined SEM: n at the carrier, then n one spectrum span above, n below.
            int bursts = wlan ? (int)step["Acquisitions"] / 3 : 0;
            if (bursts > 0 && number > bursts)
                acquisition.Frequency += (number > 2 * bursts ? -1 : 1) * acquisition.AcqModeInterface.GetMeasInterface<Agilent.SA.MAC.Sequencer.SpectrumInterface>(
                    Agilent.SA.Types.ListSequencerMeasBitMap.ListSequencerMeas_Spectrum.ToString()).Span;
            var analysis = wlan
                ? new Agilent.SA.MAC.Sequencer.WLANAnalysisStepDescriptor((Agilent.SA.MAC.Sequencer.WLANAcquisitionDescriptor)acquisition, bitmap, 1, step["Offset"], step["Interval"], step["ExpectedPower"])
                : new Agilent.SA.MAC.Sequencer.AnalysisStepDescriptor(acquisition, bitmap, 1, step["Offset"], step["Interval"], step["ExpectedPower"]);
            acquisition.AddAnalysisStep(analysis);
            sequence.AddAcquisition(acquisition);
            }
            sequence.ConstructCooperation();
            lseq.Sequence = sequence;
            // The combined SEM runs one descriptor a burst on the mode's SEM settings, reading the spectrum of step 1.
            var combined = new List<WLANCombinedSEMMeasurementDescriptor>();
            if (wlan && step["Acquisitions"] >= 3)
            {
                var mode = sequence.Acquisition(0).AcqModeInterface;
                for (int burst = 0; burst < (int)step["Acquisitions"] / 3; burst++)
                    combined.Add(new WLANCombinedSEMMeasurementDescriptor(lseq.ArrayManagerObserver, mode.GetMeasInterface<Agilent.SA.MAC.Sequencer.SemInterface>(
                        Agilent.SA.Types.ListSequencerMeasBitMap.Sem.ToString()), lseq.PlatformDatabase, step["Frequency"]));
                ((WLANListSequencerMac)lseq).WLANCombinedSemMeasList = combined;
                ((WLANListSequencerMac)lseq).SEMAnalysisStepIndex = 0;
            }

            Listener listener = new Listener();
            meas.Completed += listener.OnCompleted;
            meas.Aborted += listener.OnAborted;
            meas.Setup();
            // The program readies the sequence (resets it, sets the handler up, locks the digitizer) before each run.
            lseq.DoReadyForAcquisition();
            meas.Execute();
            bool finished = listener.Done.WaitOne(TimeSpan.FromSeconds(60));
            meas.Completed -= listener.OnCompleted;
            meas.Aborted -= listener.OnAborted;

            for (int a = 0; a < sequence.NumberOfAcquisitions; a++)
            {
                var acq = sequence.Acquisition(a);
                for (int s = 0; s < acq.NumberOfLogicalAnalysisSteps; s++)
                {
                    // Each measurement is printed under the name it was asked by (an enum value may have several names).
                    foreach (string name in measNames.Split(',').Select(n => n.Trim()))
                    {
                        // A WLAN measurement answers to its key's bit (MeasKeys); EVM has none and is not printed.
                        var bit = !wlan ? (Agilent.SA.Types.ListSequencerMeasBitMap)Enum.Parse(typeof(Agilent.SA.Types.ListSequencerMeasBitMap), name, true)
                            : Enum.IsDefined(typeof(Agilent.SA.Types.MeasKeys), name) ? (Agilent.SA.Types.ListSequencerMeasBitMap)Enum.Parse(typeof(Agilent.SA.Types.MeasKeys), name) : 0;
                        var m = bit != 0 ? acq.LogicalAnalysisStep(s).GetMeasurement(bit) : null;
                        if (m == null)
                            continue;
                        float[] last = null;
                        for (int r = 0; r < 64; r++)
                        {
                            string text;
                            // Array results (per step, per offset) are read as the program reads them remotely; some
                            // measurements refuse a scalar result number there. They are printed whole; a measurement
                            // that answers every number with its one trace (WLAN spectrum) prints it once.
                            float[] array = null;
                            try { array = m.GetMeasurementResultArray(r); }
                            catch (Exception) { }
                            if (array != null && ReferenceEquals(array, last))
                                break;
                            last = array;
                            try { text = array != null ? "[" + string.Join(", ", array.Select(v => Format(v))) + "]" : Format(m.GetMeasurementResult(r)); }
                            catch (Exception) { continue; }
                            output.WriteLine(a + "." + s + "." + name + "." + r + " = " + text);
                        }
                    }
                }
            }
            for (int burst = 0; burst < combined.Count; burst++)
            {
                for (int r = 0; r < 256; r++)
                {
                    string text;
                    try { text = Format(combined[burst].GetMeasurementResult(r)); }
                    catch (Exception) { break; }
                    output.WriteLine("CombinedSem." + burst + "." + r + " = " + text);
                }
            }
            output.WriteLine("SequenceIntegrity = " + sequence.SequenceIntegrity);
            meas.Enabled = false;
            if (!finished)
                return Fail("sequence timed out");
            if (listener.Aborted)
                return Fail("sequence aborted");
            return 0;
        }

        /// <summary>Hears the end of a run; a MarshalByRefObject so a served measurement can call it back.</summary>
        class Listener : MarshalByRefObject
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public bool Aborted;
            public void OnCompleted(object sender, EventArgs e) { Done.Set(); }
            // An abort after completion (a single capture stopping its acquisition) ends nothing.
            public void OnAborted(object sender, EventArgs e) { if (!Done.WaitOne(0)) Aborted = true; Done.Set(); }
        }

        /// <summary>A measurement that doesn't offer a resource step refuses it as not implemented (SpuriousEmission); the
        /// program passes over it.</summary>
        static void PassOverIfNotOffered(Action step)
        {
            try { step(); }
            catch (Exception ex) when (ex is NotImplementedException || ex.Message.Contains("not implemented")) { }
        }

        /// <summary>Sets a setting as the program does: the measurement's public writable property of that name, or one
        /// reached by a path of properties (BebopHandler.LteLinkDirection); else its variable of that name.</summary>
        static bool SetSetting(IMac meas, IVariables variables, string name, string text)
        {
            return SetPath(meas, name, text) || SetVariable(variables, name, text, meas.GetType());
        }

        /// <summary>Sets a public writable property of target, or one reached from it by a dotted path of properties (a
        /// measurement's setting in a mode interface of the sequencer, as the program sets it).</summary>
        static bool SetPath(object target, string path, string text)
        {
            string[] names = path.Split('.');
            PropertyInfo property = null;
            for (int i = 0; target != null && i < names.Length; i++)
            {
                property = target.GetType().GetProperty(names[i], BindingFlags.Public | BindingFlags.Instance);
                if (property == null || i == names.Length - 1)
                    break;
                target = property.GetValue(target, null);
            }
            if (target == null || property == null || property.GetSetMethod() == null)
                return false;
            property.SetValue(target, Convert(text, property.PropertyType), null);
            return true;
        }

        /// <summary>Sets the variable of that name, or the one whose qualified name ends in "." + name, converted to the
        /// type of its value; a variable holding null takes the type of owner's property of that name (or string).</summary>
        static bool SetVariable(IVariables variables, string name, string text, Type owner = null)
        {
            object key = variables.Contains(name) ? name
                : variables.Keys.Cast<object>().FirstOrDefault(k => k.ToString().EndsWith("." + name));
            if (key == null)
                return false;
            IValObject val = (IValObject)variables[key];
            object current = val.Value;
            PropertyInfo property = owner == null ? null : owner.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            val.Value = Convert(text, current != null ? current.GetType() : property != null ? property.PropertyType : typeof(string));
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

        /// <summary>What a run computes: the measurement's readings before it (properties by name, variables by key in
        /// brackets) and the variables it writes; a MarshalByRefObject so a served measurement's variables can tell it.</summary>
        class RunResults : MarshalByRefObject
        {
            readonly IMac meas;
            readonly IVariables variables;
            readonly Dictionary<string, string> before;
            readonly HashSet<string> written = new HashSet<string>();

            public RunResults(IMac meas, IVariables variables)
            {
                this.meas = meas;
                this.variables = variables;
                before = Readings(meas, variables);
                foreach (object key in variables.Keys.Cast<object>().ToList())
                    ((IValObject)variables[key]).Changed += OnChanged;
            }

            public void OnChanged(object sender, EventArgs e)
            {
                lock (written)
                    written.Add(((IValObject)sender).Key.ToString());
            }

            /// <summary>Prints every result the measurement computes: its public readable properties that are neither
            /// settings nor parts of it (IsResult), then each variable the run wrote or changed that no property of its
            /// name shows (results kept only there, as WiMaxOfdmaModAccMac's channel power), and the status bits once.</summary>
            public void Print(TextWriter output)
            {
                foreach (object key in variables.Keys.Cast<object>().ToList())
                    ((IValObject)variables[key]).Changed -= OnChanged;
                var values = new Dictionary<string, object>();
                bool served = System.Runtime.Remoting.RemotingServices.IsTransparentProxy(meas);
                Dictionary<string, string> after = Readings(meas, variables, values);
                Func<string, bool> computed = key => written.Contains(key.Trim('[', ']')) || !before.ContainsKey(key) || before[key] != after[key];
                var printed = new HashSet<string>();
                foreach (PropertyInfo property in Readable(meas).Where(p => IsResult(p, computed(p.Name))))
                {
                    output.WriteLine(property.Name + " = " + after[property.Name]);
                    printed.Add(property.Name);
                }
                foreach (string key in after.Keys.Where(k => k.StartsWith("[") && computed(k)).OrderBy(k => k, StringComparer.Ordinal))
                {
                    string name = key.Substring(1, key.Length - 2);
                    object value = values[key];
                    // A variable a printed property shows (the same object, or the same value under a longer name) is skipped.
                    // A served measurement's objects come as copies: a copy equals the object it copies (segments and native
                    // arrays do); a plain array or table is the variable a property reads and shows.
                    if (after.ContainsKey(name) || printed.Any(p => values.ContainsKey(p) && (value != null && !value.GetType().IsValueType
                        && (ReferenceEquals(values[p], value) || served && (value.Equals(values[p]) || (value is Array || value is IDictionary)
                        && after[p] == after[key] && ReadsVariable(meas.GetType().GetProperty(p), name)))
                        || p.Contains(name) && after[p] == after[key])))
                        continue;
                    output.WriteLine(name + " = " + after[key]);
                    printed.Add(name);
                }
                if (!printed.Contains("StatusBits") && variables.Contains("StatusBits"))
                    output.WriteLine("StatusBits = " + after["[StatusBits]"]);
            }
        }

        /// <summary>Whether the property's get method names the variable (loads its name, or a static field holding it), as
        /// one that returns its value does.</summary>
        static bool ReadsVariable(PropertyInfo property, string variable)
        {
            byte[] il = property?.GetGetMethod().GetMethodBody()?.GetILAsByteArray() ?? new byte[0];
            // ldstr (0x72) or ldsfld (0x7E), then the string's or field's token
            for (int i = 0; i + 4 < il.Length; i++)
                if (il[i] == 0x72 && variable.Equals(Read(() => property.Module.ResolveString(BitConverter.ToInt32(il, i + 1))))
                    || il[i] == 0x7E && variable.Equals(Read(() => property.Module.ResolveField(BitConverter.ToInt32(il, i + 1)).GetValue(null))))
                    return true;
            return false;
        }

        /// <summary>A result is a property named a result or in a results or outputs category, or one holding values (not
        /// a part of the measurement: a handler, a lock) that is read-only or that the run computed (changed, or wrote its
        /// variable); a writable property the run left alone is a setting.</summary>
        static bool IsResult(PropertyInfo property, bool computed)
        {
            if (property.Name.Contains("Result") || property.GetCustomAttributes(typeof(CategoryAttribute), true)
                .Cast<CategoryAttribute>().Any(c => c.Category.Contains("Result") || c.Category.Contains("Output")))
                return true;
            Type type = property.PropertyType.IsArray ? property.PropertyType.GetElementType() : property.PropertyType;
            bool holdsValues = type.IsValueType || type == typeof(string) || typeof(IEnumerable).IsAssignableFrom(type);
            return holdsValues && (property.GetSetMethod() == null || computed);
        }

        /// <summary>The measurement's public readable properties, less the state of the core bases.</summary>
        static IEnumerable<PropertyInfo> Readable(IMac meas)
        {
            return meas.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0
                && p.GetGetMethod() != null && !p.DeclaringType.IsAssignableFrom(typeof(MacEngineBase)));
        }

        /// <summary>What the program can read of the measurement, as text: each readable property by name, each variable by
        /// its key in brackets (one that can't be read reads as its error). values, when given, gets the values.</summary>
        static Dictionary<string, string> Readings(IMac meas, IVariables variables, Dictionary<string, object> values = null)
        {
            var readers = Readable(meas).Select(p => new KeyValuePair<string, Func<object>>(p.Name, () => p.GetGetMethod().Invoke(meas, null)))
                .Concat(variables.Keys.Cast<object>().ToList().Select(k => new KeyValuePair<string, Func<object>>("[" + k + "]", () => ((IValObject)variables[k]).Value)));
            var texts = new Dictionary<string, string>();
            foreach (var reader in readers)
            {
                object value = Read(reader.Value);
                texts[reader.Key] = Format(value);
                if (values != null)
                    values[reader.Key] = value;
            }
            return texts;
        }

        /// <summary>What reader reads, or the message of the error it raises in angle brackets.</summary>
        static object Read(Func<object> reader)
        {
            try { return reader(); }
            catch (Exception ex) { return "<" + ex.GetBaseException().Message + ">"; }
        }

        /// <summary>A value as text: a collection as [item, ...] (past MaxItems items, "..."; a table's entries sorted), a table
        /// entry as key=value, an object of the Mac assembly that only holds values (a result record: no methods of its own,
        /// so it would print its type name; not an engine or handler) as {Name=value, ...} of its public fields and
        /// properties.</summary>
        static string Format(object value)
        {
            if (value is IValObject)
                value = ((IValObject)value).Value;
            if (value is DictionaryEntry)
                return Format(((DictionaryEntry)value).Key) + "=" + Format(((DictionaryEntry)value).Value);
            if (value == null)
                return "null";
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
                return Format(type.GetProperty("Key").GetValue(value, null)) + "=" + Format(type.GetProperty("Value").GetValue(value, null));
            if (type.Assembly == typeof(MacFactory).Assembly && !type.IsEnum && type.GetMethods().All(m => m.IsSpecialName || m.DeclaringType.Assembly != type.Assembly))
                return "{" + string.Join(", ", type.GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => f.Name + "=" + Format(Read(() => f.GetValue(value))))
                    .Concat(type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0 && p.GetGetMethod() != null)
                    .Select(p => p.Name + "=" + Format(Read(() => p.GetValue(value, null)))))) + "}";
            if (value is string || !(value is IEnumerable))
                return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            var text = new System.Text.StringBuilder("[");
            int count = 0;
            IEnumerable<string> items = ((IEnumerable)value).Cast<object>().Select(Format);
            // A table prints its entries sorted, an order a copy of it (a served measurement's) keeps.
            if (value is IDictionary)
                items = items.OrderBy(item => item, StringComparer.Ordinal);
            foreach (string item in items)
            {
                if (count++ == MaxItems)
                    return text.Append(", ...]").ToString();
                text.Append(count > 1 ? ", " : "").Append(item);
            }
            return text.Append("]").ToString();
        }

        /// <summary>Arrays print whole up to this many items (an engine's output vectors may hold millions).</summary>
        const int MaxItems = 100000;
    }
}
