//This is needed for trace switches
using System;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Dsp;
using Agilent.SAPhysics;
using Agilent.SAPhysics.Interfaces3;
using System.ComponentModel;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Drives a QPSK EVM analysis through the base class's BebopInterface. Settings and results
    /// live in m_Variables under string keys. Apply copies the settings into m_parameterData and
    /// initializes the analysis, and ExecuteTask runs it and copies m_outputData back into the
    /// result variables. The expected order is Enabled = true (which fetches default parameters),
    /// then Setup, then Execute. m_Aborted is checked at several steps, so an abort stops the
    /// sequence without raising OnCompleted.
    /// </summary>
    public class LseqQpskEvmBebopHandler : LseqBebopHandlerBase
    {
        /// <summary>
        /// True when the next Execute must run a full Apply. It is set on construction and by
        /// PrepareResources, and after Apply it stays true only if the run was aborted, so an
        /// interrupted Apply is retried.
        /// </summary>
        bool m_applyCompositeAnalysisNeeded;
        /// <summary>
        /// Error code from BebopInterface.reportError for the latest ExecuteTask. It is reset to 0
        /// at the start of each run and stays 0 when the run is aborted before go().
        /// </summary>
        int m_bebopError;

        #region Public interface

        /// <summary>
        /// Stored as a float by ConstructVariables (default 0.22) and sent by Apply as "alpha". A
        /// new value, like any setting here, reaches the analysis only on the next full Apply,
        /// which Execute runs only while m_applyCompositeAnalysisNeeded is set (for example after
        /// re-enabling).
        /// </summary>
        [Category("Lseq Qpsk Evm Parameters")]
        public float Alpha {
            get {
                return (float)m_Variables["Alpha"].Value;
            }
            set {
                m_Variables["Alpha"].Value = value;
            }
        }

        /// <summary>
        /// Sent by Apply as "codeWordLength"; the default is 2.
        /// </summary>
        [Category("Lseq Qpsk Evm Parameters")]
        public int CodeWordLength {
            get {
                return (int)m_Variables["CodeWordLength"].Value;
            }
            set {
                m_Variables["CodeWordLength"].Value = value;
            }
        }

        [Category("Lseq Qpsk Evm Parameters")]
        public string FlexModulationFormat {
            get {
                return (string)m_Variables["FlexModulationFormat"].Value;
            }
            set {
                m_Variables["FlexModulationFormat"].Value = value;
            }
        }

        /// <summary>
        /// Backed by the lowercase key "iqVectorRatio", unlike the other settings, and sent to the
        /// analysis under that same key; the default is 0.
        /// </summary>
        [Category("Lseq Qpsk Evm Parameters")]
        public float IqVectorRatio {
            get {
                return (float)m_Variables["iqVectorRatio"].Value;
            }
            set {
                m_Variables["iqVectorRatio"].Value = value;
            }
        }

        [Category("Lseq Qpsk Evm Parameters")]
        public string MeasFilterType {
            get {
                return (string)m_Variables["MeasFilterType"].Value;
            }
            set {
                m_Variables["MeasFilterType"].Value = value;
            }
        }

        [Category("Lseq Qpsk Evm Parameters")]
        public string RefFilterType {
            get {
                return (string)m_Variables["RefFilterType"].Value;
            }
            set {
                m_Variables["RefFilterType"].Value = value;
            }
        }

        /// <summary>
        /// Sent as "resultLengthInSymbol"; the default is 512.
        /// </summary>
        [Category("Lseq Qpsk Evm Parameters")]
        public int ResultLengthInSymbol {
            get {
                return (int)m_Variables["ResultLengthInSymbol"].Value;
            }
            set {
                m_Variables["ResultLengthInSymbol"].Value = value;
            }
        }

        [Category("Lseq Qpsk Evm Parameters")]
        public int SamplesPerSymbol {
            get {
                return (int)m_Variables["SamplesPerSymbol"].Value;
            }
            set {
                m_Variables["SamplesPerSymbol"].Value = value;
            }
        }


        /// <summary>
        /// Apply passes this through Convert.ToBoolean, which works on the enum's underlying value:
        /// a member whose value is zero is sent as false and any other member as true.
        /// </summary>
        [Category("Lseq Qpsk Evm Parameters")]
        public QpskEvmEnum.SpectralInversionType SpectralInversionFlag {
            get {
                return (QpskEvmEnum.SpectralInversionType)(m_Variables["SpectralInversionFlag"].Value);
            }
            set {
                m_Variables["SpectralInversionFlag"].Value = value;
            }
        }

        [Category("Lseq Qpsk Evm Parameters")]
        public string StandardSetup {
            get {
                return (string)m_Variables["StandardSetup"].Value;
            }
            set {
                m_Variables["StandardSetup"].Value = value;
            }
        }

        [Category("Lseq Qpsk Evm Parameters")]
        public float SymbolRate {
            get {
                return (float)m_Variables["SymbolRate"].Value;
            }
            set {
                m_Variables["SymbolRate"].Value = value;
            }
        }

        [Category("Lseq Qpsk Evm Parameters")]
        public int SyncMode {
            get {
                return (int)m_Variables["SyncMode"].Value;
            }
            set {
                m_Variables["SyncMode"].Value = value;
            }
        }
        /// <summary>
        /// Apply sends the negation as "compensateIQOffset". True here leaves the IQ offset
        /// uncompensated in the analysis, and false asks for it to be compensated.
        /// </summary>
        [Category("Lseq Qpsk Evm Parameters")]
        public bool QPSKEvmResultIQOffset
        {
            get
            {
                return (bool)m_Variables["QPSKEvmResultIQOffset"].Value;
            }
            set
            {
                m_Variables["QPSKEvmResultIQOffset"].Value = value;
            }
        }
        /// <summary>
        /// Holds one key used by the property below, by ConstructVariables and by Apply, so the
        /// variable and the analysis parameter share a single spelling.
        /// </summary>
        public class NameStrings
        {
            public static readonly string PreFrequencyEstimationFlag = "preFrequencyEstimationFlag";
        }
        [Category("Lseq Qpsk Evm Parameters")]
        public bool PreFrequencyEstimationFlag
        {
            get
            {
                return (bool)m_Variables[NameStrings.PreFrequencyEstimationFlag].Value;
            }
            set
            {
                m_Variables[NameStrings.PreFrequencyEstimationFlag].Value = value;
            }
        }

        /// <summary>
        /// The result getters from here on return what the last non-aborted ExecuteTask copied from
        /// m_outputData, or the 0.00 seeded by ConstructVariables if no run has completed.
        /// </summary>
        [Category("Lseq Qpsk Evm Results")]
        public double RmsEvm {
            get {
                return (double)m_Variables["RmsEvm"].Value;
            }
        }

        [Category("Lseq Qpsk Evm Results")]
        public double PeakEvm {
            get {
                return (double)m_Variables["PeakEvm"].Value;
            }
        }

        [Category("Lseq Qpsk Evm Results")]
        public double RmsMagError {
            get {
                return (double)m_Variables["RmsMagError"].Value;
            }
        }

        [Category("Lseq Qpsk Evm Results")]
        public double RmsPhaseError {
            get {
                return (double)m_Variables["RmsPhaseError"].Value;
            }
        }

        [Category("Lseq Qpsk Evm Results")]
        public double RmsFreqError {
            get {
                return (double)m_Variables["RmsFreqError"].Value;
            }
        }

        [Category("Lseq Qpsk Evm Results")]
        public double IQOffset {
            get {
                return (double)m_Variables["IQOffset"].Value;
            }
        }

        [Category("Lseq Qpsk Evm Results")]
        public int Error {
            get {
                return m_bebopError;
            }
        }
        #endregion Public interface

        /// <summary>
        /// Analysis parameters exchanged with BebopInterface. The table is filled by
        /// getParameterData in PrepareResources only while empty, overwritten key by key in Apply,
        /// and cleared by ReleaseResources so the next PrepareResources fetches it again.
        /// </summary>
        System.Collections.Hashtable m_parameterData = new System.Collections.Hashtable();
        /// <summary>
        /// Output table passed to getOutputData. ExecuteTask reads exactly the six keys seeded by
        /// AddElementsOutputData, so the key names in both places must match.
        /// </summary>
        System.Collections.Hashtable m_outputData = new System.Collections.Hashtable();

        /// <summary>
        /// Seeds the output keys and marks a full Apply as needed, so the first Execute always
        /// pushes every setting.
        /// </summary>
        public LseqQpskEvmBebopHandler(IBebopServer bebopServer)
            : base(bebopServer)
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "LseqQpskEvmBebopHandler", "LseqQpskEvmBebopHandler");

            AddElementsOutputData();

            m_applyCompositeAnalysisNeeded = true;
        }

        protected override void ConstructVariables()
        {
            m_Variables.Add("RmsEvm", 0.00);
            m_Variables.Add("PeakEvm", 0.00);
            m_Variables.Add("RmsMagError", 0.00);
            m_Variables.Add("RmsPhaseError", 0.00);
            m_Variables.Add("RmsFreqError", 0.00);
            m_Variables.Add("IQOffset", 0.00);

            // Bebop parameters:
            m_Variables.Add("FlexModulationFormat", "QPSK");
            m_Variables.Add("CodeWordLength", 2);
            m_Variables.Add("MeasFilterType", "ROOT_RAISED_COSINE");
            m_Variables.Add("RefFilterType", "RAISED_COSINE");
            m_Variables.Add("StandardSetup", "NONSTANDARD");
            m_Variables.Add("Alpha", (float)0.22);
            m_Variables.Add("SymbolRate", (float)3.84e6);
            m_Variables.Add("ResultLengthInSymbol", 512);
            m_Variables.Add("SyncMode", 0);
            // No property exposes this key. Execute compares it, as a float, with the value last
            // sent to decide whether a short re-apply is needed.
            m_Variables.Add("samplingFrequency", 7.5e6);
            m_Variables.Add("SpectralInversionFlag", QpskEvmEnum.SpectralInversionType.Normal);
            m_Variables.Add("SamplesPerSymbol", 1);
            m_Variables.Add("iqVectorRatio", (float)(0.0));


            m_Variables.Add("QPSKEvmResultIQOffset", false);

            m_Variables.Add(NameStrings.PreFrequencyEstimationFlag, true);

            m_Variables.Add("AcquisitionPoints", 0);
            m_Variables.Add("Data", MeasEngineBase.InitArraySegF);
        }

        public override bool Enabled
        {

            get
            {
                return m_Enabled;
            }
            // base.Enabled is set first. On enable, PrepareResources then runs under m_lock before
            // m_Enabled changes, so the getter still reports the old state while resources are
            // prepared. Disabling does not release resources here.
            set
            {
                base.Enabled = value;

                lock (m_lock)
                {
                    if (value == true)
                    {
                        PrepareResources();
                    }
                }
                m_Enabled = value;
            }
        }

        public override void Initialize(IMac obj)
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "LseqQpskEvmBebopHandler");
        }

        public void Initialize(int maxAcqPoints)
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "LseqQpskEvmBebopHandler");
        }

        /// <summary>
        /// Clears m_Aborted only when enabled, so a disabled handler keeps any earlier abort.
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
            }
        }

        /// <summary>
        /// Sends the whole m_parameterData again, with only samplingFrequency refreshed and every
        /// other value left from the last Apply, then re-initializes. Unlike Apply, it runs without
        /// m_lock and without checking m_Aborted.
        /// </summary>
        public void ApplyCompositeAnalysisShort()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyCompositeAnalysis", "LseqQpskEvmBebopHandler");

            m_parameterData["samplingFrequency"] = System.Convert.ToSingle(m_Variables["samplingFrequency"].Value);
            m_noError = BebopInterface.setParameterData(m_parameterData);
            m_noError = BebopInterface.init();
        }

        /// <summary>
        /// Parameters are pushed before SetInputData, and both steps happen even when the handler
        /// is disabled. Only the analysis run itself is skipped when the handler is disabled or
        /// aborted.
        /// </summary>
        public override void Execute()
        {
            if (m_applyCompositeAnalysisNeeded == true)
            {
                Apply();
                // Keeps the flag set if Apply was aborted, so the next Execute retries the full
                // Apply instead of taking the short path.
                m_applyCompositeAnalysisNeeded = m_Aborted;
            }
            else
            {
                // Reached only after a non-aborted Apply, which stores samplingFrequency as a
                // Single, so the unboxing cast matches. Example: 7.5e6 was sent and the variable
                // now holds 6.25e6, so the values differ and ApplyCompositeAnalysisShort runs. The
                // comparison is in single precision, so a change below float resolution goes
                // unnoticed.
                Single oldSMP_R = (Single)m_parameterData["samplingFrequency"];
                Single newSMP_R = System.Convert.ToSingle(m_Variables["samplingFrequency"].Value);

                if (newSMP_R != oldSMP_R)
                {
                    // Only the sampling frequency changed: set it again without a full Apply()
                    ApplyCompositeAnalysisShort();
                }
            }


            SetInputData();

            if (!m_Enabled)
            {
                return;
            }

            if (!m_Aborted)
            {
                ExecuteTask();
            }
        }

        /// <summary>
        /// Always forces a full Apply on the next Execute. The mediator, the measurement and the
        /// default parameters are fetched only when m_parameterData is empty, which happens on
        /// first use or after ReleaseResources.
        /// </summary>
        public override void PrepareResources()
        {
            m_applyCompositeAnalysisNeeded = true;
            if (m_parameterData.Count == 0)
            {
                BebopInterface.setMediator("FlexDemod");
                BebopInterface.setMeasurement("EVM");

                m_noError = BebopInterface.getParameterData(m_parameterData, true);
            }
        }

        /// <summary>
        /// Only empties m_parameterData. That emptiness is what makes the next PrepareResources
        /// select the mediator and fetch defaults again.
        /// </summary>
        public override void ReleaseResources()
        {
            ClearBebopInterface();
        }

        #region Private methods
        /// <summary>
        /// Clears the table first because Hashtable.Add throws on a duplicate key. A repeated call
        /// therefore still leaves exactly six keys, each seeded with a boxed double 0.
        /// </summary>
        private void AddElementsOutputData()
        {
            m_outputData.Clear();
            m_outputData.Add("symbolRmsEVM", (double)0);
            m_outputData.Add("symbolPeakEVM", (double)0);

            m_outputData.Add("symbolRmsMagnitudeError", (double)0);
            m_outputData.Add("symbolRmsPhaseError", (double)0);
            m_outputData.Add("symbolRmsFrequencyError", (double)0);
            m_outputData.Add("symbolIQOffset", (double)0);
        }

        private void ClearBebopInterface()
        {
            m_parameterData.Clear();
        }

        /// <summary>
        /// Maps each setting from its m_Variables key to its analysis parameter name and sends the
        /// table under m_lock. m_Aborted is tested again before init(), so an abort raised during
        /// the copy skips initialization.
        /// </summary>
        public void Apply()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Apply", "LseqQpskEvmBebopHandler");

            if (!m_Aborted)
            {
                lock (m_lock)
                {
                    // Set the compositeAnalysis parameters
                    m_parameterData["flexModulationFormat"] = m_Variables["FlexModulationFormat"].Value;
                    m_parameterData["codeWordLength"] = m_Variables["CodeWordLength"].Value;
                    m_parameterData["measFilterType"] = m_Variables["MeasFilterType"].Value;
                    m_parameterData["refFilterType"] = m_Variables["RefFilterType"].Value;
                    m_parameterData["standardSetup"] = m_Variables["StandardSetup"].Value;
                    m_parameterData["alpha"] = m_Variables["Alpha"].Value;
                    m_parameterData["symbolRate"] = m_Variables["SymbolRate"].Value;
                    m_parameterData["resultLengthInSymbol"] = m_Variables["ResultLengthInSymbol"].Value;
                    m_parameterData["syncMode"] = m_Variables["SyncMode"].Value;

                    // Stored as a Single; Execute relies on this type when it compares against the
                    // value sent last time.
                    m_parameterData["samplingFrequency"] = System.Convert.ToSingle(m_Variables["samplingFrequency"].Value);
                    m_parameterData["spectralInversionFlag"] = System.Convert.ToBoolean(m_Variables["SpectralInversionFlag"].Value);

                    m_parameterData["samplesPerSymbol"] = m_Variables["SamplesPerSymbol"].Value;

                    m_parameterData["iqVectorRatio"] = m_Variables["iqVectorRatio"].Value;
                    // Add properties for Display IQ offset
                    m_parameterData["compensateIQOffset"] = !(bool)m_Variables["QPSKEvmResultIQOffset"].Value;

                    m_parameterData[NameStrings.PreFrequencyEstimationFlag] = (bool)m_Variables[NameStrings.PreFrequencyEstimationFlag].Value;

                    m_noError = BebopInterface.setParameterData(m_parameterData);
                }
            }

            if (!m_Aborted)
            {
                bool success = BebopInterface.init();
            }
        }

        /// <summary>
        /// go() runs only when not aborted, but getOutputData is called in either case. Results are
        /// copied to m_Variables only if the run is still not aborted, and OnCompleted fires only
        /// if no abort is seen at the final check. An abort raised after the copy therefore leaves
        /// the new results in place without raising OnCompleted.
        /// </summary>
        private void ExecuteTask()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "LseqQpskEvmBebopHandler");

            m_bebopError = 0;

            if (m_Aborted)
            {
                System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "LseqQpskEvmBebopHandler");
            }
            else
            {
                BebopInterface.go();  // containing  : ACQUISITION + ANALYSIS, let Bebop handle the Acquisition

                m_bebopError = BebopInterface.reportError();
            }

            m_noError = BebopInterface.getOutputData(m_outputData, false);

            if (m_Aborted)
            {
                System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "LseqQpskEvmBebopHandler");
            }
            else
            {
                lock (m_lock)
                {
                    m_Variables["RmsEvm"].Value = m_outputData["symbolRmsEVM"];
                    m_Variables["PeakEvm"].Value = m_outputData["symbolPeakEVM"];
                    m_Variables["RmsMagError"].Value = m_outputData["symbolRmsMagnitudeError"];
                    m_Variables["RmsPhaseError"].Value = m_outputData["symbolRmsPhaseError"];
                    m_Variables["RmsFreqError"].Value = m_outputData["symbolRmsFrequencyError"];
                    m_Variables["IQOffset"].Value = m_outputData["symbolIQOffset"];
                }
            }

            if (m_Aborted)
            {
                System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "LseqQpskEvmBebopHandler");
                return;
            }

            OnCompleted();
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "LseqQpskEvmBebopHandler");
        }
        #endregion Private methods
    }

}
