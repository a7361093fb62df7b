/*
 * Runs a MediaFLO EVM measurement: it captures IQ samples through the base class's acquisition
 * handler, hands them to a MediaFLOEvmBebopHandler for analysis, and publishes the results as
 * named entries in m_Variables. ConstructVariables registers every input and output key.
 * Initialize then builds the bebop handler from BebopServer and couples inputs from this table
 * into the handler's table and outputs back again. After that, Setup configures acquisition and
 * bebop, and Execute signals the worker thread. ExecutePostAcqProcess copies the captured IQ and
 * runs bebop, and OnBebopDone normalizes the measured and reference vectors before raising
 * Completed. Initialize must run before Setup or Enabled = true, because both use m_Bebop without
 * a null check.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using Agilent.Common.MemoryManager;
using Agilent.SA.Dsp;
using Agilent.SA.InstInterfaces;
using Agilent.SA.PlatformDatabase;
using Agilent.SA.Utils;
using Agilent.SAPhysics;
using Keysight.NativeMemory.Arrays;

namespace Agilent.SA.MAC
{
    //---------------------------------------------------------------------------
    /// \ingroup MediaFLOEvmMac
    [MacEngine("MediaFLO EVM Measurement Class", "Measurement")]
    public class MediaFLOEvmMac : MacIQMeasBase
    {
        public const int MAX_ACQUISITION_POINTS = 4000000;
        /// <summary>
        /// Capacity of the decimated reference in complex points; the segment gets 2 × 3200 = 6400
        /// floats.
        /// </summary>
        public const int MAX_REF_POINTS = 3200;
        /// <summary>
        /// Number of 7-float modulation/format records that the modFormatsV segment can hold.
        /// </summary>
        public const int MAX_MLC_NUM = 200;
        /// <summary>
        /// Shared key spellings, so that the registration in ConstructVariables and the later
        /// lookups cannot drift apart.
        /// </summary>
        public class NameStrings
        {
            public const string MirrorSpectrumFlag = "MirrorSpectrumFlag";
            public const string DeciReferenceV = "DeciReferenceV";
            public const string IqRawDataVr = "IqRawDataVr";
        };
        #region Private Members

        /// <summary>
        /// Created once in Initialize and kept until Dispose; its Completed event is what drives
        /// OnBebopDone.
        /// </summary>
        private MediaFLOEvmBebopHandler m_Bebop = null;
        /// <summary>
        /// Kept in a field so the exact delegate that was subscribed can be removed again in
        /// Initialize and Dispose.
        /// </summary>
        private EventHandler m_BebopCompletedEventHandler = null;
        /// <summary>
        /// Serializes the Enabled setter, Setup and Execute, so resource preparation or release
        /// never overlaps a setup or an execute signal.
        /// </summary>
        private Object m_lock = new Object();
        /// <summary>
        /// Registered under "IQAcquisitionTable" so that the key exists from construction on.
        /// </summary>
        Hashtable m_emptyTable = new Hashtable();
        /// <summary>
        /// Interleaved I,Q floats copied from the acquisition; memory is reserved in
        /// OnAllocateArraySegments and the length is set per capture in ExecutePostAcqProcess.
        /// </summary>
        private ArraySegmentEx<float> m_iqRawDataVr = new ArraySegmentEx<float>();
        /// <summary>
        /// Backing segment for modFormatsV, laid out as 7 floats per record; it is coupled into the
        /// bebop table.
        /// </summary>
        private ArraySegmentEx<float> m_ModFormats_AS = new ArraySegmentEx<float>();
        /// <summary>
        /// Output of Normallize: the distinct reference constellation points, gathered record by
        /// record and then power-normalized.
        /// </summary>
        private ArraySegmentEx<float> m_DeciReferenceV = new ArraySegmentEx<float>();
        #endregion

        #region Output
        [Category("MediaFLOEvmMac Results")]
        public ArraySegmentEx<float> IqRawDataV
        {
            // Reads the "IqRawDataVr" entry, which Initialize points back at m_iqRawDataVr, so
            // this returns the most recent copied and possibly mirrored capture.
            get { return (ArraySegmentEx<float>)m_Variables["IqRawDataVr"].Value; }
        }
        #endregion

        #region Input (from local machine)
        /// <summary>
        /// Bebop Server which alogirthm runs. 
        /// This property must be set before the first execution. 
        /// </summary>
        [Category("MediaFLOEvmMac BebopServer")]
        public IBebopServer BebopServer
        {
            // Read only when Initialize first constructs the bebop handler, so a value set after
            // that has no effect on the existing handler.
            get { return (IBebopServer)m_Variables["BebopServer"].Value; }
            set { m_Variables["BebopServer"].Value = value; }
        }

        /// <summary>
        /// The key is "chipRate", and VariablesCoupling couples it into the bebop table, like the
        /// other parameter keys below.
        /// </summary>
        [Category("MediaFLOEvmMac Parameters")]
        public float ChipRate
        {
            get { return (float)m_Variables["chipRate"].Value; }
            set { m_Variables["chipRate"].Value = value; }
        }

        [Category("MediaFLOEvmMac Parameters")]
        public int WID
        {
            get { return (int)m_Variables["WID"].Value; }
            set { m_Variables["WID"].Value = value; }
        }
        [Category("MediaFLOEvmMac Parameters")]
        public int LID
        {
            get { return (int)m_Variables["LID"].Value; }
            set { m_Variables["LID"].Value = value; }
        }
        [Category("MediaFLOEvmMac Parameters")]
        public int WideDataLength
        {
            get { return (int)m_Variables["wideDataLength"].Value; }
            set { m_Variables["wideDataLength"].Value = value; }
        }
        [Category("MediaFLOEvmMac Parameters")]
        public int LocalDataLength
        {
            get { return (int)m_Variables["localDataLength"].Value; }
            set { m_Variables["localDataLength"].Value = value; }
        }
        /// <summary>
        /// Normallize reads element 1 of each 7-float record as a modulation code and element 3 as
        /// a count that is multiplied by 500 to give that record's reference length.
        /// </summary>
        [Category("MediaFLOEvmMac Parameters")]
        public ArraySegmentEx<float> ModFormatsV
        {
            get { return (ArraySegmentEx<float>)m_Variables["modFormatsV"].Value; }
            set { m_Variables["modFormatsV"].Value = value; }
        }
        #endregion

        #region Output
        /// <summary>
        /// The result keys below are filled by the bebop handler and copied into this table through
        /// the couplings made in VariablesCoupling.
        /// </summary>
        [Category("MediaFLOEvmMac Results")]
        public double FrequencyError
        {
            get { return (double)m_Variables["FrequencyError"].Value; }
            set { m_Variables["FrequencyError"].Value = value; }
        }
        [Category("MediaFLOEvmMac Results")]
        public double EVM
        {
            get { return (double)m_Variables["rmsEVM"].Value; }
            set { m_Variables["rmsEVM"].Value = value; }
        }
        [Category("MediaFLOEvmMac Results")]
        public double EVMPeak
        {
            get { return (double)m_Variables["peakEVM"].Value; }
            set { m_Variables["peakEVM"].Value = value; }
        }
        [Category("MediaFLOEvmMac Results")]
        public int EVMPeakIndex
        {
            get { return (int)m_Variables["peakEVMIndex"].Value; }
            set { m_Variables["peakEVMIndex"].Value = value; }
        }
        [Category("MediaFLOEvmMac Results")]
        public ArraySegmentEx<float> EVMV
        {
            get { return (ArraySegmentEx<float>)m_Variables["EVMV"].Value; }
            set { m_Variables["EVMV"].Value = value; }
        }
        [Category("MediaFLOEvmMac Results")]
        public double MER
        {
            get { return (double)m_Variables["rmsMER"].Value; }
            set { m_Variables["rmsMER"].Value = value; }
        }
        [Category("MediaFLOEvmMac Results")]
        public double MERPeak
        {
            get { return (double)m_Variables["peakMER"].Value; }
            set { m_Variables["peakMER"].Value = value; }
        }
        [Category("MediaFLOEvmMac Results")]
        public int MERPeakIndex
        {
            get { return (int)m_Variables["peakMERIndex"].Value; }
            set { m_Variables["peakMERIndex"].Value = value; }
        }
        [Category("MediaFLOEvmMac Results")]
        public ArraySegmentEx<float> MERV
        {
            get { return (ArraySegmentEx<float>)m_Variables["MERV"].Value; }
            set { m_Variables["MERV"].Value = value; }
        }
        [Category("MediaFLOEvmMac Results")]
        public double MagError
        {
            get { return (double)m_Variables["rmsMagError"].Value; }
            set { m_Variables["rmsMagError"].Value = value; }
        }
        [Category("MediaFLOEvmMac Results")]
        public double MagErrorPeak
        {
            get { return (double)m_Variables["peakMagError"].Value; }
            set { m_Variables["peakMagError"].Value = value; }
        }
        [Category("MediaFLOEvmMac Results")]
        public int MagErrorPeakIndex
        {
            get { return (int)m_Variables["peakMagErrorIndex"].Value; }
            set { m_Variables["peakMagErrorIndex"].Value = value; }
        }
        [Category("MediaFLOEvmMac Results")]
        public ArraySegmentEx<float> MagErrorV
        {
            get { return (ArraySegmentEx<float>)m_Variables["MagErrorV"].Value; }
            set { m_Variables["MagErrorV"].Value = value; }
        }
        [Category("MediaFLOEvmMac Results")]
        public double PhaseError
        {
            get { return (double)m_Variables["rmsPhaseError"].Value; }
            set { m_Variables["rmsPhaseError"].Value = value; }
        }
        [Category("MediaFLOEvmMac Results")]
        public double PhaseErrorPeak
        {
            get { return (double)m_Variables["peakPhaseError"].Value; }
            set { m_Variables["peakPhaseError"].Value = value; }
        }
        [Category("MediaFLOEvmMac Results")]
        public int PhaseErrorPeakIndex
        {
            get { return (int)m_Variables["peakPhaseErrorIndex"].Value; }
            set { m_Variables["peakPhaseErrorIndex"].Value = value; }
        }
        [Category("MediaFLOEvmMac Results")]
        public ArraySegmentEx<float> PhaseErrorV
        {
            get { return (ArraySegmentEx<float>)m_Variables["PhaseErrorV"].Value; }
            set { m_Variables["PhaseErrorV"].Value = value; }
        }
        [Category("MediaFLOEvmMac Results")]
        public ArraySegmentEx<float> MeasuredV
        {
            get { return (ArraySegmentEx<float>)m_Variables["MeasuredV"].Value; }
            set { m_Variables["MeasuredV"].Value = value; }
        }
        [Category("MediaFLOEvmMac Results")]
        public ArraySegmentEx<float> ReferenceV
        {
            // Reads "DeciReferenceV", the decimated reference built by Normallize, and not the
            // "ReferenceV" key that bebop fills.
            get { return (ArraySegmentEx<float>)m_Variables["DeciReferenceV"].Value; }
            set { m_Variables["DeciReferenceV"].Value = value; }
        }
        [Category("MediaFLOEvmMac Results")]
        public ArraySegmentEx<float> ErrorV
        {
            get { return (ArraySegmentEx<float>)m_Variables["ErrorV"].Value; }
            set { m_Variables["ErrorV"].Value = value; }
        }
        [Category("MediaFLOEvmMac Results")]
        public ArraySegmentEx<float> MERvsCarrier
        {
            get { return (ArraySegmentEx<float>)m_Variables["MERvsCarrier"].Value; }
            set { m_Variables["MERvsCarrier"].Value = value; }
        }
        [Category("MediaFLOEvmMac Results")]
        public double AI
        {
            get { return (double)m_Variables["AI"].Value; }
            set { m_Variables["AI"].Value = value; }
        }
        [Category("MediaFLOEvmMac Results")]
        public double QE
        {
            get { return (double)m_Variables["QE"].Value; }
            set { m_Variables["QE"].Value = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public MediaFLOEvmMac()
            : base()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "MediaFLOEvmMac", "MediaFLOEvmMac");
            ConstructVariables();
        }
        #endregion

        protected override void ConstructVariables()
        {
            // Clearing before base.ConstructVariables ensures the base entries, which are added
            // next, are not wiped afterwards.
            m_Variables.Clear(); //must be first line
            base.ConstructVariables();

            double[] doubleArray = new double[1];
            float[] floatArray = new float[1];
            int[] intArray = new int[1];
            bool[] boolArray = new bool[1];

            // Stays null until a caller sets BebopServer, which has to happen before Initialize.
            this.m_Variables.Add("BebopServer", null);

            // Default chip rate; samplingFrequency below is only a start value, since
            // ExecutePostAcqProcess overwrites it with 1 / SampleInterval on every capture.
            this.m_Variables.Add("chipRate", 5.55e6f);
            this.m_Variables.Add("samplingFrequency", 1.51e7f);

            // Default wide and local identifiers and data lengths; all four are coupled into the
            // bebop table.
            this.m_Variables.Add("WID", 16);
            this.m_Variables.Add("LID", 16);
            this.m_Variables.Add("wideDataLength", 291);
            this.m_Variables.Add("localDataLength", 0);


            // Result slots; the vector entries stay null until bebop produces them and the
            // coupling copies them across.
            this.m_Variables.Add("FrequencyError", 0.0);
            this.m_Variables.Add("rmsEVM", 0.0);
            this.m_Variables.Add("peakEVM", 0.0);
            this.m_Variables.Add("peakEVMIndex", 0);
            this.m_Variables.Add("EVMV", null);

            this.m_Variables.Add("rmsMER", 0.0);
            this.m_Variables.Add("peakMER", 0.0);
            this.m_Variables.Add("peakMERIndex", 0);
            this.m_Variables.Add("MERV", null);

            this.m_Variables.Add("rmsMagError", 0.0);
            this.m_Variables.Add("peakMagError", 0.0);
            this.m_Variables.Add("peakMagErrorIndex", 0);
            this.m_Variables.Add("MagErrorV", null);

            this.m_Variables.Add("rmsPhaseError", 0.0);
            this.m_Variables.Add("peakPhaseError", 0.0);
            this.m_Variables.Add("peakPhaseErrorIndex", 0);
            this.m_Variables.Add("PhaseErrorV", null);

            this.m_Variables.Add("MeasuredV", null);
            this.m_Variables.Add("ReferenceV", null);
            this.m_Variables.Add("ErrorV", null);
            this.m_Variables.Add("MERvsCarrier", null);

            this.m_Variables.Add("AI", 0.0);
            this.m_Variables.Add("QE", 0.0);


            // The three owned segments are registered by reference, so writes through the fields
            // show up in the table.
            this.m_Variables.Add(NameStrings.IqRawDataVr, m_iqRawDataVr);
            this.m_Variables.Add("modFormatsV", m_ModFormats_AS);
            this.m_Variables.Add(NameStrings.DeciReferenceV, m_DeciReferenceV);
            this.m_Variables.Add("IQAcquisitionTable", m_emptyTable);  //interface from IQAcqHandler
            this.m_Variables.Add(NameStrings.MirrorSpectrumFlag, false);

        }

        /// <summary>
        /// The Completed handler is removed before the handler is disabled and disposed, so a late
        /// completion cannot reach OnBebopDone. m_Bebop is cleared in both dispose paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_Bebop != null)
                {
                    m_Bebop.Completed -= m_BebopCompletedEventHandler;
                    m_Bebop.Enabled = false;
                    m_Bebop.Dispose();
                }
            }
            m_Bebop = null;

            base.Dispose(disposing);
        }
        #region IModule interface
        /// <summary>
        /// Setting this forwards the flag to the acquisition handler and bebop first; then, under
        /// m_lock, it prepares resources on true and releases them on false.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return m_Enabled;
            }

            set
            {
                m_Enabled = value;
                if (m_IQAcqHandler != null)
                {
                    m_IQAcqHandler.Enabled = value;
                }
                if (m_Bebop != null)
                {
                    m_Bebop.Enabled = value;
                }

                lock (m_lock)
                {
                    if (value)
                    {
                        PrepareResources();
                    }
                    else
                    {
                        ReleaseResources();
                    }

                }
            }
        }
        #endregion

        #region IMeasurement interface
        /// <summary>
        /// Does nothing while disabled; clearing m_Aborted first lets a measurement run again after
        /// an earlier AbortTask, since ExecuteTask and ExecutePostAcqProcess both check that flag.
        /// </summary>
        public override void Setup()
        {
            if (!m_Enabled)
            {
                return;
            }

            lock (m_lock)
            {
                m_Aborted = false;

                SetupTask();
            }

        }

        /// <summary>
        /// Only signals the "Execute" event on m_Thread and returns without waiting, and only while
        /// enabled.
        /// </summary>
        public override void Execute()
        {
            if (!m_Enabled)
            {
                return;
            }

            lock (m_lock)
            {
                m_Thread.SignalEvent("Execute");
            }
        }
        #endregion

        /// <summary>
        /// Setting m_Aborted before aborting the handlers makes ExecuteTask and
        /// ExecutePostAcqProcess skip their work if they run after this point.
        /// </summary>
        protected override void AbortTask()
        {
            Trace.WriteLine("MediaFLOEvmMac.AbortTask() called");

            m_Aborted = true;



            // if bebop is present, abort it first, because it may be in the middle of
            // dfa.GetOutputs and hangs the system
            if (m_Bebop != null)
            {
                m_Bebop.Abort();
            }

            if (m_IQAcqHandler != null)
            {
                m_IQAcqHandler.Abort();
            }

            base.AbortTask();

        }

        /// <summary>
        /// The order matters: PreviewSettings runs before SampleInterval is read, so the point
        /// count uses the updated interval. For example, 0.265 s at an interval of 1e-7 s gives
        /// 2,650,000 points.
        /// </summary>
        protected override void SetupTask()
        {
            Trace.WriteLine("MediaFLOEvmMac.SetupTask() called");
            SetPhysicsIOParams();
            m_Variables["AcquisitionTime"].Value = 0.265; //seconds
            SetupParameterForIqAcqHandler();
            m_IQAcqHandler.PreviewSettings();

            // AcquisitionPoints value is only for display purposes, how many points will be coming back we don't know
            // until we collect those points.
            m_IQAcqHandler.AcquisitionPoints = (int)((double)m_Variables["AcquisitionTime"].Value / m_IQAcqHandler.SampleInterval);

            m_IQAcqHandler.Setup();
            // Uses m_Bebop without a null check, so Initialize must already have created it.
            m_Bebop.Setup();
            // Cleared only after both handlers are set up, which marks the current IO settings as
            // applied.
            m_IoSettings.Dirty = false;
        }

        /// <summary>
        /// Only starts the IQ acquisition, and not at all after an abort; the analysis happens
        /// later in ExecutePostAcqProcess.
        /// </summary>
        protected override void ExecuteTask()
        {
            Trace.WriteLine("MediaFLOEvmMac.ExecuteTask() called");
            if (!m_Aborted)
            {
                m_IQAcqHandler.Execute();
            }
        }

        #region IModule interface

        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);

            if (m_Bebop == null)
            {
                // The handler is created only once; later Initialize calls reuse it but still add
                // an observer.
                m_Bebop = new MediaFLOEvmBebopHandler(true, BebopServer);
            }
            // Runs on every Initialize, so each call adds another array-manager observer to the
            // handler.
            m_Bebop.AddParentArrayManagerObserver(ArrayManagerObserver);

            m_Bebop.Initialize();
            // Removing the previous delegate before creating a new one leaves exactly one
            // Completed subscription however many times Initialize runs.
            m_Bebop.Completed -= m_BebopCompletedEventHandler;

            m_BebopCompletedEventHandler = EventHandlerFactory.Create(new EventHandler(OnBebopDone), true);
            m_Bebop.Completed += m_BebopCompletedEventHandler;

            // Sets the acquisition handler parameters through the base implementation before the
            // variables are coupled.
            InitializeParams();

            this.m_Variables["IqRawDataVr"].Value = m_iqRawDataVr;
            // These two names are registered in ConstructVariables and their values are set again
            // here. The ModFormatsV and ReferenceV properties depend on them.
            this.m_Variables["modFormatsV"].Value = m_ModFormats_AS;
            this.m_Variables["DeciReferenceV"].Value = m_DeciReferenceV;

            // Coupling comes last, after the segment entries have been set, so the handler is
            // linked to the current values.
            VariablesCoupling();
        }
        #endregion


        /// <summary>
        /// Overriding base method
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);
            // Reserves 8,000,000 floats, then drops the length to zero so no stale samples are
            // visible before the first capture.
            AllocSegment<float>(m_iqRawDataVr, MAX_ACQUISITION_POINTS * 2);
            m_iqRawDataVr.Resize(0); //resize to 0 so that it won't hurt until real data is coming

            AllocSegment<float>(m_ModFormats_AS, MAX_MLC_NUM * 7); //7 elements per modulation/format: Slot number, modulation, diversity, size, allocated, .., ..
            m_ModFormats_AS.Resize(0);

            // Reserves 6400 floats for the decimated reference and starts it empty.
            AllocSegment<float>(m_DeciReferenceV, MAX_REF_POINTS * 2);
            m_DeciReferenceV.Resize(0);
        }

        /// <summary>
        /// Delegates to the base class's SetupParameterForIqAcqHandler.
        /// </summary>
        private void InitializeParams()
        {
            base.SetupParameterForIqAcqHandler();
        }

        /// <summary>
        /// The first seven calls pass this module's table and then the bebop table (the inputs);
        /// the remaining calls reverse that order for each result key.
        /// </summary>
        private void VariablesCoupling()
        {
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "chipRate");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "samplingFrequency");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "WID");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "LID");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "wideDataLength");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "localDataLength");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "modFormatsV");

            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "FrequencyError");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "rmsEVM");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "peakEVM");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "peakEVMIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "EVMV");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "rmsMER");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "peakMER");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "peakMERIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "MERV");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "rmsMagError");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "peakMagError");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "peakMagErrorIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "MagErrorV");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "rmsPhaseError");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "peakPhaseError");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "peakPhaseErrorIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "PhaseErrorV");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "MeasuredV");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "ReferenceV");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "ErrorV");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "MERvsCarrier");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "AI");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "QE");

        }

        #region IModuleResourcesInitialize interface

        /// <summary>
        /// Prepares bebop resources and resets the raw IQ and format segments to zero length; the
        /// decimated reference is rebuilt by Normallize instead.
        /// </summary>
        public override void PrepareResources()
        {
            m_Bebop.PrepareResources();
            m_iqRawDataVr.Resize(0);
            m_ModFormats_AS.Resize(0);
        }

        /// <summary>
        /// Mirrors PrepareResources: it releases bebop resources and empties the same two segments.
        /// </summary>
        public override void ReleaseResources()
        {
            m_Bebop.ReleaseResources();
            m_iqRawDataVr.Resize(0);
            m_ModFormats_AS.Resize(0);
        }
        #endregion
        /// <summary>
        /// Adds only a trace line and leaves all handling to the base class.
        /// </summary>
        protected override void OnAcqDataReady(object source, EventArgs args)
        {
            Trace.WriteLine("MediaFLOEvmMac.OnAcqDataReady() called");
            base.OnAcqDataReady(source, args);
        }

        /// <summary>
        /// Normalizing before raising Completed means listeners only ever see MeasuredV and
        /// DeciReferenceV after their power has been scaled to one.
        /// </summary>
        private void OnBebopDone(object source, EventArgs args)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnBebopDone()", "MediaFLOEvmMac");
            Normallize();
            SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }
        private void Normallize()
        {
            ArraySegmentEx<float> measured = (ArraySegmentEx<float>)m_Variables["MeasuredV"].Value;
            ArraySegmentEx<float> reference = (ArraySegmentEx<float>)m_Variables["ReferenceV"].Value;
            ArraySegmentEx<float> deciReference = (ArraySegmentEx<float>)m_Variables["DeciReferenceV"].Value;
            int length = measured.Length/2;
            double measuredPower = 0;
            double referencePower = 0;
            int totalLength = 0;

            int totalLength1 = 0;
            int tempLength = 0;
            int startIndex = 0;
            int startIndex1 = 0;
            for (int i = 0; i < ModFormatsV.Length / 7; i++)
            {
                totalLength ++;
                deciReference.Resize(2 * totalLength);
                deciReference[2 * totalLength - 2] = reference[startIndex*2];
                deciReference[2 * totalLength - 1] = reference[startIndex*2 + 1];

                // The cap on distinct points for this record: 4 for codes 0, 1 and 5, and 16 for
                // any other code.
                int tempMaxLength = 0;
                int modulation = (int)ModFormatsV[i * 7 + 1];
                if (modulation == 0 || modulation == 1 || modulation == 5)
                {
                    tempMaxLength = 4;
                }
                else
                {
                    tempMaxLength = 16;
                }
                tempLength = 1;
                for (int j = 1; j < ModFormatsV[i * 7 + 3] * 500f; j++)
                {

                    // m only compares against points kept for this record, which start at
                    // startIndex1; a match ends the search, so duplicates are never appended.
                    for (int m = 0; m < tempLength; m++)
                    {
                        if ((Math.Abs(reference[(startIndex + j) * 2] - deciReference[(startIndex1 + m) * 2]) < 0.000001)
                            && (Math.Abs(reference[(startIndex + j) * 2 + 1] - deciReference[(startIndex1 + m) * 2 + 1]) < 0.000001))
                        {
                            break;
                        }
                        if (m == tempLength - 1)
                        {
                            // Once the cap is reached, unmatched points are dropped, but the outer
                            // j loop still runs to the end of the record.
                            if (tempLength >= tempMaxLength)
                            {
                                break;
                            }
                            else
                            {
                                // After this append, m advances to the new point, which matches
                                // itself, so the inner loop exits on the next pass.
                                totalLength++;
                                tempLength++;
                                deciReference.Resize(2 * totalLength);
                                deciReference[2 * totalLength - 2] = reference[(startIndex + j) * 2];
                                deciReference[2 * totalLength - 1] = reference[(startIndex + j) * 2 + 1];  
                            }
                        }
                    }

                }
                // startIndex1 moves past this record's kept points, and startIndex moves past the
                // record's count × 500 reference points.
                startIndex1 += tempLength;
                startIndex += (int)ModFormatsV[i * 7 + 3] * 500;
            }


            // Sums |x|² over all measured points; with points (3,4) and (0,0) the sum is 25 and
            // the mean is 12.5.
            for (int i = 0; i < length; i++)
            {
                measuredPower += measured[2 * i] * measured[2 * i] + measured[2 * i + 1] * measured[2 * i + 1];
            }
    
            for (int i = 0; i < totalLength; i++)
            {
                referencePower += deciReference[2 * i] * deciReference[2 * i] + deciReference[2 * i + 1] * deciReference[2 * i + 1];
            }

            // Both sums become mean powers; when there are no points, the division yields NaN, but
            // the scaling loops that follow then do nothing.
            measuredPower /= length;
            referencePower /= totalLength;
    
            // Dividing by the square root of the mean power leaves unit mean power: (3,4) divided
            // by about 3.536 becomes about (0.849, 1.131).
            for (int i = 0; i < length; i++)
            {
                measured[2 * i] /= (float)Math.Sqrt(measuredPower);
                measured[2 * i + 1] /= (float)Math.Sqrt(measuredPower);       
            }
    
            // The decimated reference is scaled the same way, so both vectors end up on the same
            // unit-power scale.
            for (int i = 0; i < totalLength; i++)
            {
                deciReference[2 * i] /= (float)Math.Sqrt(referencePower);
                deciReference[2 * i + 1] /= (float)Math.Sqrt(referencePower);
            }
          
        }
        protected override void ExecutePostAcqProcess()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecutePostAcqProcess", "MediaFLOEvmMac");
            // Each guard only raises a debug assertion and returns, so bebop is not run and
            // Completed is not raised for that capture.
            if (m_IQAcqHandler == null)
            {
                AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler == null", "");
                return;
            }
            if (m_IQAcqHandler.DataFloat == null)
            {
                AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler.DataFloat == null", "");
                return;
            }
            if (m_IQAcqHandler.ActualAcquisitionPoints == 0)
            {
                AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler.ActualAcquisitionPoints == 0", "");
                return;
            }

            int nPoints = m_IQAcqHandler.ActualAcquisitionPoints;
            double sampleRate = 1 / m_IQAcqHandler.SampleInterval;
            double IFBW = m_IQAcqHandler.ActualIFBw;
            double trigDelay = m_IQAcqHandler.TriggerDelay;
            double trigInterpTime = m_IQAcqHandler.TriggerInterpolatorTime;

            // Two floats per point: the segment is sized to 2 × nPoints and filled from the start
            // of DataFloat.
            m_iqRawDataVr.Resize(2 * nPoints);
            m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, 2 * nPoints);

            // Negating every Q value conjugates each sample, which mirrors the spectrum about zero
            // frequency.
            if (MirrorSpectrumFlag)
            {
                for (int i = 0; i < nPoints; i++)
                {
                    m_iqRawDataVr[2 * i + 1] = -m_iqRawDataVr[2 * i + 1];
                }
            }
            m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;

            // Gives bebop the raw IQ and its point count, and stores the actual sample rate under
            // "samplingFrequency", which is coupled into the bebop table.
            m_Bebop.Data = m_iqRawDataVr;
            m_Bebop.AcquisitionPoints = nPoints;
            m_Variables["samplingFrequency"].Value = (float)sampleRate;
            // An abort raised during acquisition stops the analysis here, after the data has been
            // copied.
            if (m_Aborted == false)
            {
                ProcessData();
            }

        }

        [Category ("MediaFLOEvmMac Input/Output")]
        public SingleArray CaptureBuffer { get; set; }

        /// <summary>
        /// Runs bebop's ExecuteTask; bebop's Completed event is what leads to OnBebopDone.
        /// </summary>
        private void ProcessData()
        {
            m_Bebop.ExecuteTask();
        }
        /// <summary>
        /// Read in ExecutePostAcqProcess on each capture to decide whether the Q values are
        /// negated.
        /// </summary>
        [Category("MediaFLOEvmMac Parameters")]
        public bool MirrorSpectrumFlag
        {
             get { return (bool)m_Variables[NameStrings.MirrorSpectrumFlag].Value; }
             set { m_Variables[NameStrings.MirrorSpectrumFlag].Value = value; }
        }
    }
}
