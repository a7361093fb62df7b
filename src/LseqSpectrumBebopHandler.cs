/*
 * Connects a set of spectrum-analysis settings to a Bebop engine session and runs one measurement
 * per execution. Settings live in the base class's m_Variables. Apply copies them into a parameter
 * table, sends it to the engine and calls init. A last-look table records the values from the
 * latest init, so ExecuteTask re-initializes only on the first run after Initialize or
 * PrepareResources, or when a setting changed. Each run then sends the RBW index input, calls go,
 * records the error code and copies the bucketsV output back. Work runs on the caller's thread in
 * sync mode, or is signalled to an EngineThread otherwise.
 */
namespace Agilent.SA.MAC
{
    using System;
    using System.Diagnostics;
    using Agilent.SA.InstInterfaces;
    using Bebop;
    using System.Collections;
    using System.ComponentModel;

    public class LseqSpectrumBebopHandler : LseqBebopHandlerBase
    {
        /// <summary>
        /// PrepareResources passes this to setMediator, and passes SpectrumFacade to
        /// setMeasurement, before fetching the parameter table.
        /// </summary>
        public static readonly string SpectrumMediator = "spectrumanalysis";
        public static readonly string SpectrumFacade = "spectrum";
        /// <summary>
        /// Fixed at construction. When false, m_thread holds the worker that Execute signals.
        /// </summary>
        protected bool m_isSyncMode;
        /// <summary>
        /// Code from BebopInterface.reportError() after the latest go; exposed through Error.
        /// </summary>
        protected int m_error;
        protected EngineThread m_thread;
        /// <summary>
        /// Forces the next ExecuteTask to call Apply even when IsInitNeeded finds no change. It is
        /// set by Initialize and PrepareResources and cleared only after an Apply that was not
        /// aborted.
        /// </summary>
        protected bool m_ApplyBebopNeeded;

        /// <summary>
        /// Setting values as of the last engine init, compared by IsInitNeeded and refreshed by
        /// UpdateLastlook; RBWV is held as a ManagedVector.
        /// </summary>
        protected Hashtable m_parameterDataLastlook = new Hashtable();
        /// <summary>
        /// Parameter table fetched from the engine in PrepareResources, filled by Apply and sent
        /// with setParameterData; while it is empty, PrepareResources fetches it again.
        /// </summary>
        protected Hashtable m_parameterData = new Hashtable();
        /// <summary>
        /// Filled by getOutputData in EvmAnalysis; only its bucketsV entry is copied out to a
        /// property.
        /// </summary>
        protected Hashtable m_outputData = new Hashtable();

        /// <summary>
        /// Keys into m_Variables. parallelModeType maps to the key "parallelMode", so the constant
        /// name and the stored key differ.
        /// </summary>
        public class SpectrumNameStrings
        {
            public const string RBWIndex = "RBWIndex";
            public const string RBWV = "RBWV";
            public const string windowType = "windowType";
            public const string enableInterpolation = "enableInterpolation";
            public const string detectorInterp = "detectorInterp";
            public const string averageType = "averageType";
            public const string numOfBuckets = "numOfBuckets";
            public const string parallelModeType = "parallelMode";
            public const string span = "span";
            public const string singleChunkExt = "singleChunkExt";


            public const string spectrumV = "spectrumV";
            public const string spectrumVInW = "spectrumVInW";
            public const string bucketsV = "bucketsV";
            public const string winEnbw = "winEnbw";
            public const string win3dBBW = "win3dBBW";
            public const string actualRBW = "actualRBW";
        };

        [Category("Spectrum Parameters")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> RBWIndex
        {
            // The getter casts straight to ArraySegmentEx<float>, so it throws when the stored
            // value is a plain float[] (as the defaults are); EvmAnalysis tests for float[] before
            // falling back to this property.
            set { m_Variables[SpectrumNameStrings.RBWIndex].Value = value; }
            get { return ((Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables[SpectrumNameStrings.RBWIndex].Value); }
        }

        public float[] RBWV
        {
            set { m_Variables[SpectrumNameStrings.RBWV].Value = value; }
            get { return (m_Variables[SpectrumNameStrings.RBWV].Value as float[]); }
        }

        public int windowType
        {
            set { m_Variables[SpectrumNameStrings.windowType].Value = value; }
            // Value-type getters unbox directly, so the stored object must be exactly an int here;
            // a boxed long or double would throw InvalidCastException.
            get { return ((int)m_Variables[SpectrumNameStrings.windowType].Value); }
        }

        public bool enableInterpolation
        {
            set { m_Variables[SpectrumNameStrings.enableInterpolation].Value = value; }
            get { return ((bool)m_Variables[SpectrumNameStrings.enableInterpolation].Value); }
        }

        public int detectorInterp
        {
            set { m_Variables[SpectrumNameStrings.detectorInterp].Value = value; }
            get { return ((int)m_Variables[SpectrumNameStrings.detectorInterp].Value); }
        }

        public int averageType
        {
            set { m_Variables[SpectrumNameStrings.averageType].Value = value; }
            get { return ((int)m_Variables[SpectrumNameStrings.averageType].Value); }
        }

        public int numOfBuckets
        {
            set { m_Variables[SpectrumNameStrings.numOfBuckets].Value = value; }
            get { return ((int)m_Variables[SpectrumNameStrings.numOfBuckets].Value); }
        }

        public int parallelModeType
        {
            set { m_Variables[SpectrumNameStrings.parallelModeType].Value = value; }
            get { return ((int)m_Variables[SpectrumNameStrings.parallelModeType].Value); }
        }

        public double span
        {
            set { m_Variables[SpectrumNameStrings.span].Value = value; }
            get { return ((double)m_Variables[SpectrumNameStrings.span].Value); }
        }

        public bool singleChunkExt
        {
            set { m_Variables[SpectrumNameStrings.singleChunkExt].Value = value; }
            get { return ((bool)m_Variables[SpectrumNameStrings.singleChunkExt].Value); }
        }

        [Category("Spectrum Outputs")]
        public float[] spectrumV
        {
            set { m_Variables[SpectrumNameStrings.spectrumV].Value = value; }
            get { return (m_Variables[SpectrumNameStrings.spectrumV].Value as float[]); }
        }

        [Category("Spectrum Outputs")]
        public float[] spectrumVInW
        {
            set { m_Variables[SpectrumNameStrings.spectrumVInW].Value = value; }
            get { return (m_Variables[SpectrumNameStrings.spectrumVInW].Value as float[]); }
        }

        [Category("Spectrum Outputs")]
        public float[] winEnbw
        {
            set { m_Variables[SpectrumNameStrings.winEnbw].Value = value; }
            get { return (m_Variables[SpectrumNameStrings.winEnbw].Value as float[]); }
        }

        [Category("Spectrum Outputs")]
        public float[] win3dBBW
        {
            set { m_Variables[SpectrumNameStrings.win3dBBW].Value = value; }
            get { return (m_Variables[SpectrumNameStrings.win3dBBW].Value as float[]); }
        }

        [Category("Spectrum Outputs")]
        public float[] actualRBW
        {
            set { m_Variables[SpectrumNameStrings.actualRBW].Value = value; }
            get { return (m_Variables[SpectrumNameStrings.actualRBW].Value as float[]); }
        }

        [Category("Spectrum Outputs")]
        public ManagedVector[] bucketsV
        {
            set { m_Variables[SpectrumNameStrings.bucketsV].Value = value; }
            get { return (m_Variables[SpectrumNameStrings.bucketsV].Value as ManagedVector[]); }
        }

        [Category("Spectrum Bebop Handler Errors")]
        public int Error
        {
            // Holds the code from the latest EvmAnalysis, including a run that was aborted after
            // go.
            get { return m_error; }
        }

        public LseqSpectrumBebopHandler(bool isSync, IBebopServer bebopServer)
            : base(bebopServer)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "LseqSpectrumBebopHandler", "LseqSpectrumBebopHandler");
            m_isSyncMode = isSync;
            if (!isSync)
            {
                // The worker is named after this instance's ToString(); Dispose releases it.
                m_thread = new EngineThread(this.ToString());
            }
        }

        public void ClearBebopInterface()
        {
            // Emptying m_parameterData makes the next PrepareResources fetch the engine's
            // parameter table again.
            m_parameterData.Clear();
            m_outputData.Clear();
        }

        public void ResetBebopInterface()
        {
            ClearBebopInterface();
        }


        /// <summary>
        /// Registers every variable with its default. The last-look table is seeded to match,
        /// except windowType (1 here versus 2).
        /// </summary>
        protected override void ConstructVariables()
        {
            float[] a = { 100000.0f, 30000.0f, 91000.0f, 15000.0f, 510000.0f, 1e6f };
            m_Variables.Add("samplingFrequency", 4000000.0);
            m_Variables.Add("RBWV", a);
            m_Variables.Add("windowType", 2);
            m_Variables.Add("enableInterpolation", false);
            m_Variables.Add("detectorInterp", 0);
            m_Variables.Add("averageType", 0);
            m_Variables.Add("numOfBuckets", 3001);
            m_Variables.Add("parallelMode", 2); //parallel mode
            m_Variables.Add("span", 2500000.0);
            m_Variables.Add("singleChunkExt", true);
            float[] b = new float[1];
            float[] c = new float[1];
            m_Variables.Add("Data", b);
            m_Variables.Add("AcquisitionPoints", 0);
            m_Variables.Add("RBWIndex", c);
            float[,] d = new float[1, 1];
            m_Variables.Add("spectrumV", d);
            m_Variables.Add("spectrumVInW", d);
            m_Variables.Add("bucketsV", d);
            m_Variables.Add("winEnbw", c);
            m_Variables.Add("win3dBBW", c);
            m_Variables.Add("actualRBW", c);

            m_parameterDataLastlook.Add("samplingFrequency", 4000000.0);
            ManagedVector mvRBWV = new ManagedVector();
            mvRBWV.Data = a;
            mvRBWV.Type = "Real";
            mvRBWV.Length = a.Length;
            m_parameterDataLastlook.Add("RBWV", mvRBWV);
            m_parameterDataLastlook.Add("windowType", 1);
            m_parameterDataLastlook.Add("enableInterpolation", false);
            m_parameterDataLastlook.Add("detectorInterp", 0);
            m_parameterDataLastlook.Add("averageType", 0);
            m_parameterDataLastlook.Add("numOfBuckets", 3001);
            m_parameterDataLastlook.Add("parallelMode", 2);
            m_parameterDataLastlook.Add("span", 2500000.0);
            m_parameterDataLastlook.Add("singleChunkExt", true);
        }

        public override bool Enabled
        {
            get
            {
                return base.m_Enabled;
            }

            set
            {
                // The base setter runs first, then resources are prepared under m_lock, and
                // m_Enabled is written last. Setup and Execute therefore see the handler as
                // enabled only after PrepareResources has returned.
                base.Enabled = value;

                lock (m_lock)
                {
                    if (value)
                        PrepareResources();
                }

                base.m_Enabled = value;
            }
        }

        protected override void AbortTask()
        {
            // The flag is set before the worker and the engine are stopped, so that Apply and
            // EvmAnalysis, which test it, skip their remaining engine calls.
            m_aborted = true;
            if (!m_isSyncMode)
            {
                m_thread.SafeAbort();
            }
            if (BebopInterface != null)
                BebopInterface.abortMeas();
        }

        public override void Initialize(IMac obj)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "LseqSpectrumBebopHandler");
            m_ApplyBebopNeeded = true;
            // Hook for derived classes, which may add entries to the output table; here it does
            // nothing.
            AddElementsOutputData();
        }

        public override void PrepareResources()
        {
            // The mediator and measurement are chosen, and the table fetched, only when it is
            // empty: on first use or after ClearBebopInterface. Re-enabling keeps the table that
            // Apply filled earlier.
            if (m_parameterData.Count == 0)
            {
                BebopInterface.setMediator(SpectrumMediator);
                BebopInterface.setMeasurement(SpectrumFacade);
                m_noError = BebopInterface.getParameterData(m_parameterData, true);
            }

            // The next ExecuteTask pushes every setting and re-inits, whether or not the values
            // changed.
            m_ApplyBebopNeeded = true;
        }

        public override void ReleaseResources()
        {
            ClearBebopInterface();
            // Defaults go back into m_Variables, but the last-look table is left alone, so the
            // next IsInitNeeded compares the defaults against the values from the last init.
            ResetTracesAndScalarResults();
        }

        protected void ResetTracesAndScalarResults()
        {
            float[] a = { 100000.0f, 30000.0f, 91000.0f, 15000.0f, 510000.0f, 10000000.0f };
            m_Variables["samplingFrequency"].Value = 4000000.0;
            m_Variables["RBWV"].Value = a;
            m_Variables["windowType"].Value = 2;
            m_Variables["enableInterpolation"].Value = false;
            m_Variables["detectorInterp"].Value = 0;
            m_Variables["averageType"].Value = 0;
            m_Variables["numOfBuckets"].Value = 3001;
            m_Variables["singleChunkExt"].Value = true;            
            m_Variables["parallelMode"].Value = 2; //parallel mode
            m_Variables["span"].Value = 2500000.0;
            float[] b = new float[1];
            float[] c = new float[1];
            m_Variables["Data"].Value = b;
            m_Variables["AcquisitionPoints"].Value = 0;
            m_Variables["RBWIndex"].Value = c;
            float[,] d = new float[1, 1];
            m_Variables["spectrumV"].Value = d;
            m_Variables["spectrumVInW"].Value = d;
            m_Variables["winEnbw"].Value = c;
            m_Variables["win3dBBW"].Value = c;
            m_Variables["actualRBW"].Value = c;
            m_Variables["bucketsV"].Value = d;
        }

        public override void Setup()
        {
            if (!this.m_Enabled)
            {
                return;
            }

            // An abort ends only at the next Setup or SetupTask; until then Execute returns at
            // once.
            this.m_aborted = false;
        }

        public override void Execute()
        {
            if (!this.m_Enabled || this.m_aborted)
            {
                return;
            }

            // m_thread exists only when constructed with isSync false. In sync mode the task
            // runs directly on the calling thread.
            if (m_isSyncMode)
            {
                ExecuteTask();
                return;
            }
            // Asynchronous path: the worker receives the event name "Execute" and the call returns
            // without waiting.
            m_thread.SignalEvent("Execute");
        }

        public void Execute(string command)
        {
            if (!this.m_Enabled)
            {
                return;
            }

            // Builds the event name by prefixing the command, e.g. "Short" becomes "ExecuteShort".
            // The call goes straight to m_thread with no sync-mode branch.
            string cmd = "Execute" + command;

            m_thread.SignalEvent(cmd);
        }

        public void Apply()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Apply", "LseqSpectrumBebopHandler");
            if (m_aborted)
            {
                return;
            }

            // Every setting is written into the fetched table under the same key the engine
            // reported. RBWV is wrapped in a ManagedVector of type "Real" whose Length is taken
            // from the array.
            m_parameterData["samplingFrequency"] = m_Variables["samplingFrequency"].Value;

            ManagedVector mvRBWV = new ManagedVector();
            mvRBWV.Data = m_Variables["RBWV"].Value;
            mvRBWV.Type = "Real";
            // The as-cast yields null when RBWV holds anything other than float[], and then
            // reading Length throws.
            mvRBWV.Length = (m_Variables["RBWV"].Value as float[]).Length;

            m_parameterData["RBWV"] = mvRBWV;


            m_parameterData["windowType"] = m_Variables["windowType"].Value;
            m_parameterData["enableInterpolation"] = m_Variables["enableInterpolation"].Value;
            m_parameterData["detectorInterp"] = m_Variables["detectorInterp"].Value;
            m_parameterData["averageType"] = m_Variables["averageType"].Value;
            m_parameterData["numOfBuckets"] = m_Variables["numOfBuckets"].Value;
            m_parameterData["parallelMode"] = m_Variables["parallelMode"].Value;
            m_parameterData["span"] = m_Variables["span"].Value;
            m_parameterData["singleChunkExt"] = m_Variables["singleChunkExt"].Value;

            // Checked again because AbortTask can set m_aborted while the table is being filled;
            // in that case no parameters are sent and init is skipped.
            if (!m_aborted)
            {
                m_noError = BebopInterface.setParameterData(m_parameterData);
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Bebop Init Start", "LseqSpectrumBebopHandler");
                m_noError = BebopInterface.init();
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Bebop Init End", "LseqSpectrumBebopHandler");
            }
        }

        public void ApplyCompositeAnalysisShort()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyCompositeAnalysisShort", "LseqSpectrumBebopHandler");

            // Resends m_parameterData exactly as it stands, without copying m_Variables and
            // without an abort check. Changes made through SetRBWVParm reach the engine this way.
            m_noError = BebopInterface.setParameterData(m_parameterData);
            m_noError = BebopInterface.init();
        }

        public void SetRBWVParm(float[] rbwv)
        {
            // Changes only the table to be sent, not m_Variables["RBWV"] or the last-look copy, so
            // the next Apply overwrites it with the variable's value.
            ManagedVector mvRBWV = new ManagedVector();
            mvRBWV.Data = rbwv;
            mvRBWV.Type = "Real";
            mvRBWV.Length = rbwv.Length;
            m_parameterData["RBWV"] = mvRBWV;
        }

        private ManagedVector GetTempVector()
        {
            // An empty vector with Length 0 and no Type set.
            ManagedVector mv = new ManagedVector();
            mv.Data = new float[0];
            mv.Length = 0;

            return mv;
        }

        protected virtual void AddElementsOutputData()
        {
        }

        protected override void Dispose(bool disposing)
        {
            // m_thread is non-null only in async mode. The field is cleared in every case so that
            // nothing uses a disposed worker.
            if (disposing && m_thread != null) m_thread.Dispose();
            m_thread = null;
            base.Dispose(disposing);
        }

        public void ExecuteTask()
        {
            // this function is called when an execution is required.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "LseqSpectrumBebopHandlerBase");

            // Apply runs when a reset forced it or any setting differs from the last-look values.
            // If Apply was aborted, the last-look table and the flag are left unchanged, so the
            // next run applies again.
            if (m_ApplyBebopNeeded || IsInitNeeded())
            {
                Apply();
                if (!m_aborted)
                {
                    UpdateLastlook();
                    m_ApplyBebopNeeded = false;
                }
            }

            // Analysis runs even when no re-init was needed, and OnCompleted is reached even when
            // an abort made Apply or EvmAnalysis return early.
            EvmAnalysis();


            OnCompleted();
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "LseqSpectrumBebopHandler");
        }

        public virtual void EvmAnalysis()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "EvmAnalysis Begin", "LseqSpectrumBebopHandler");

            this.SetInputData();

            ManagedVector mvRBWIndex = new ManagedVector();
            // RBWIndex may hold a float[] or an ArraySegmentEx<float>. The length comes from the
            // array when it is one, and otherwise from the property's Length.
            mvRBWIndex.Data = m_Variables["RBWIndex"].Value;
            mvRBWIndex.Type = "Real";
            float[] rbwIndexArray = m_Variables["RBWIndex"].Value as float[];
            mvRBWIndex.Length = rbwIndexArray != null ? rbwIndexArray.Length : RBWIndex.Length;

            m_noError = BebopInterface.setInputData("RBWIndex", mvRBWIndex);

            BebopInterface.go();

            // The error is recorded before the abort check, so Error reflects the aborted run as
            // well.
            m_error = BebopInterface.reportError();

            if (m_aborted)
            {
                return;
            }

            // Outputs are fetched only when not aborted. An absent bucketsV key reads as null from
            // the Hashtable, and bucketsV then keeps its previous value.
            m_noError = BebopInterface.getOutputData(m_outputData, true);

            if (m_outputData["bucketsV"] != null)
            {
                bucketsV = (ManagedVector[])m_outputData["bucketsV"];
            }

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "EvmAnalysis End", "LseqSpectrumBebopHandler");
        }

        public void SetupTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "LseqEdgeErrVecMagBebopHandlerBase");
            // Same abort reset as Setup, but applied even when the handler is disabled.
            m_aborted = false;
        }

        /// <summary>
        /// Returns true when any setting differs from the values recorded at the last engine init,
        /// so the engine is re-initialized only on change.
        /// </summary>
        protected bool IsInitNeeded()
        {
            // Each scalar setting is checked in turn and the first difference returns true. The
            // two sides must unbox to the stored types: double for samplingFrequency and span, int
            // and bool for the rest.
            if (SamplingFrequency != (double)m_parameterDataLastlook["samplingFrequency"])
            {
                return true;
            }

            if (windowType != (int)m_parameterDataLastlook["windowType"])
            {
                return true;
            }

            if (enableInterpolation != (bool)m_parameterDataLastlook["enableInterpolation"])
            {
                return true;
            }

            if (detectorInterp != (int)m_parameterDataLastlook["detectorInterp"])
            {
                return true;
            }

            if (averageType != (int)m_parameterDataLastlook["averageType"])
            {
                return true;
            }

            if (numOfBuckets != (int)m_parameterDataLastlook["numOfBuckets"])
            {
                return true;
            }

            if (span != (double)m_parameterDataLastlook["span"])
            {
                return true;
            }
            
            if (singleChunkExt != (bool)m_parameterDataLastlook["singleChunkExt"])
            {
                return true;
            }
            
            if (parallelModeType != (int)m_parameterDataLastlook["parallelMode"])
            {
                return true;
            }
            
            float[] rbwA = ((ManagedVector)m_parameterDataLastlook["RBWV"]).Data as float[];
            float[] rbwB = m_Variables["RBWV"].Value as float[];

            // A change in the RBWV length also pushes the new array into m_parameterData before
            // returning true.
            if (rbwA.Length != rbwB.Length)
            {
                SetRBWVParm(rbwB);
                return true;
            }
            else
            {
                // Each last-look value must appear somewhere in the current array, so order and
                // repeated values are not compared. For example, last {1, 2} against current {2,
                // 1} returns false, while {1, 2} against {1, 3} returns true when 2 is not found.
                for(int i = 0; i < rbwA.Length; i++)
                {
                    bool found = false;
                    int j = 0;
                    for (j = 0; !found && j < rbwB.Length; j++)
                    {
                        if (rbwA[i] == rbwB[j])
                        {
                            found = true;
                            break;
                        }
                    }

                    // When break exits on a match, j stays below rbwB.Length. Reaching the end
                    // means the value was missing.
                    if (j == rbwB.Length && !found)
                    {
                        SetRBWVParm(rbwB);
                        return true;
                    }
                }
            }

            return false;
        }

        protected virtual void UpdateLastlook()
        {
            m_parameterDataLastlook["samplingFrequency"] = (double)m_Variables["samplingFrequency"].Value;

            ManagedVector mvRBWV = new ManagedVector();
            // The cast does not copy the array: the last-look vector shares it with m_Variables.
            // Editing RBWV in place therefore changes both sides and is not seen by IsInitNeeded;
            // only assigning a new array counts as a change.
            mvRBWV.Data = (float[])m_Variables["RBWV"].Value;
            mvRBWV.Type = "Real";
            mvRBWV.Length = (m_Variables["RBWV"].Value as float[]).Length;

            m_parameterDataLastlook["RBWV"] = mvRBWV;
            // These values are read back through the properties, so each is unboxed and then boxed
            // again with the same type that IsInitNeeded casts to.
            m_parameterDataLastlook["windowType"] = windowType;
            m_parameterDataLastlook["enableInterpolation"] = enableInterpolation;
            m_parameterDataLastlook["detectorInterp"] = detectorInterp;
            m_parameterDataLastlook["averageType"] = averageType;
            m_parameterDataLastlook["numOfBuckets"] = numOfBuckets;
            m_parameterDataLastlook["parallelMode"] = parallelModeType;
            m_parameterDataLastlook["span"] = span;
            m_parameterDataLastlook["singleChunkExt"] = singleChunkExt;
        }

    }
}
