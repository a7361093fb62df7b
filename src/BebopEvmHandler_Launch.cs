/*
 * Drives one measurement cycle against the Bebop engine. Initialize(int) fixes the capacity that
 * OnAllocateArraySegments reserves for the five result segments. Enabling the handler selects the
 * "FlexDemod" mediator and "EVM" measurement and builds an output table that wraps those segments.
 * Setup clears the abort flag. Apply fetches the engine's parameter table, overwrites it from
 * m_Variables, calls init and sets the complex input vector. Execute then runs go, reads the
 * output table back into m_Variables and raises OnCompleted unless the cycle was aborted.
 */
using System;
using System.Collections;
using System.Diagnostics;

using Agilent.SA.Instrument;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Physics;

using Agilent.Common.MemoryManager;

//---------------------------------------------------------------------------------
namespace Agilent.SA.MAC
{
    public partial class BebopEvmHandler : BebopHandlerBase
    {
        private Hashtable m_inputData = new Hashtable();
        /// <summary>
        /// Filled from the engine in Apply, edited there and sent back, so keys this handler does
        /// not set keep the engine's values.
        /// </summary>
        private Hashtable m_parameterData = new Hashtable();
        /// <summary>
        /// Built by AddElementsOutputData and read back by getOutputData; its array entries wrap
        /// the segments declared below.
        /// </summary>
        private Hashtable m_outputData = new Hashtable();

        /// <summary>
        /// Reused on every Apply call; only its fields are reassigned.
        /// </summary>
        private Bebop.ManagedVector m_inputVector = new Bebop.ManagedVector();
        /// <summary>
        /// Result buffers whose capacity is set in OnAllocateArraySegments and whose logical length
        /// starts at zero.
        /// </summary>
        private ArraySegmentEx<float> m_symbolDecisionPointV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_symbolCompensatedMeasuredV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_symbolEVMV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_symbolMagnitudeErrorV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_symbolPhaseErrorV = new ArraySegmentEx<float>();

        /// <summary>
        /// Set only by Initialize(int); it stays 0 otherwise, which makes every result segment
        /// zero-sized.
        /// </summary>
        private int m_maxAcqPoints;
        private bool m_noError;
        public BebopEvmHandler() : base() { Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "BebopEvmHandler", "BebopEvmHandler"); }
        public BebopEvmHandler(IBebopServer bebopServer) : base(bebopServer) { Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "BebopEvmHandler", "BebopEvmHandler"); }

        /// <summary>
        /// Only traces; it leaves m_maxAcqPoints unchanged.
        /// </summary>
        public override void Initialize(IMac obj)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "BebopEvmHandler");
        }

        /// <summary>
        /// Must run before segments are allocated, because OnAllocateArraySegments sizes the
        /// buffers from this value.
        /// </summary>
        public void Initialize(int maxAcqPoints)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "BebopEvmHandler");
            m_maxAcqPoints = maxAcqPoints;
        }

        //---------------------------------------------------
        public override void Setup()
        {
            // Setup is a no-op when the handler is disabled.
            if (!m_Enabled) return;

            lock (m_lock)
            {
                // Clears any earlier abort so the coming Apply and Execute steps proceed; it is
                // done under the lock shared with Enabled.
                m_Aborted = false;
            }
        }

        //---------------------------------------------------
        public override void Execute()
        {
            // A disabled or aborted handler neither runs the engine nor updates results.
            if (!m_Enabled) return;

            if (!m_Aborted)
                ExecuteTask();
        }
        //---------------------------------------------------
        //setup array size and connect output objects
        public override void PrepareResources()
        {
            //--- initialize and setup job ---
            InitBebopInterface();

            // Empties the buffers while keeping their reserved capacity.
            m_symbolDecisionPointV.Resize(0);
            m_symbolCompensatedMeasuredV.Resize(0);
            m_symbolEVMV.Resize(0);
            m_symbolMagnitudeErrorV.Resize(0);
            m_symbolPhaseErrorV.Resize(0);
        }

        //---------------------------------------------------
        public override void ReleaseResources()
        {
            // Empties all three tables first, then points the result entries back at the handler's
            // own segments instead of the engine's output vectors.
            ClearBebopInterface();
            ClearArrayElements();
        }

        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            // The base allocation runs first, then the handler's segments are carved out.
            base.OnAllocateArraySegments(sender, args);

            // Complex outputs take two floats per point, so m_maxAcqPoints = 1000 reserves 2000
            // floats here and 1000 for each per-symbol series below; Resize(0) empties the segment
            // that AllocSegment returns.
            AllocSegment(m_symbolDecisionPointV, 2 * m_maxAcqPoints).Resize(0);
            AllocSegment(m_symbolCompensatedMeasuredV, 2 * m_maxAcqPoints).Resize(0);
            AllocSegment(m_symbolEVMV, m_maxAcqPoints).Resize(0);
            AllocSegment(m_symbolMagnitudeErrorV, m_maxAcqPoints).Resize(0);
            AllocSegment(m_symbolPhaseErrorV, m_maxAcqPoints).Resize(0);
        }

        /// <summary>
        /// Rebuilds the output table so each array output wraps one of the handler's own segments
        /// under the key getOutputData uses.
        /// </summary>
        private void AddElementsOutputData()
        {
            m_outputData.Clear();
            Bebop.ManagedVector symbolDecisionPointV = new Bebop.ManagedVector();
            Bebop.ManagedVector symbolCompensatedMeasuredV = new Bebop.ManagedVector();
            Bebop.ManagedVector symbolEVMV = new Bebop.ManagedVector();
            Bebop.ManagedVector symbolMagnitudeErrorV = new Bebop.ManagedVector();
            Bebop.ManagedVector symbolPhaseErrorV = new Bebop.ManagedVector();

            symbolDecisionPointV.Data = m_symbolDecisionPointV;
            symbolCompensatedMeasuredV.Data = m_symbolCompensatedMeasuredV;
            symbolEVMV.Data = m_symbolEVMV;
            symbolMagnitudeErrorV.Data = m_symbolMagnitudeErrorV;
            symbolPhaseErrorV.Data = m_symbolPhaseErrorV;

            m_outputData.Add("symbolDecisionPointV", symbolDecisionPointV);
            m_outputData.Add("symbolCompensatedMeasuredV", symbolCompensatedMeasuredV);
            m_outputData.Add("symbolEVMV", symbolEVMV);
            m_outputData.Add("symbolMagnitudeErrorV", symbolMagnitudeErrorV);
            m_outputData.Add("symbolPhaseErrorV", symbolPhaseErrorV);
            // Scalar outputs are seeded as doubles, because ExecuteTask copies these objects into
            // entries whose getters cast to double.
            m_outputData.Add("symbolRmsEVM", 0.0);
            m_outputData.Add("symbolPeakEVM", 0.0);
            m_outputData.Add("symbolRmsMagnitudeError", 0.0);
            m_outputData.Add("symbolRmsPhaseError", 0.0);
            m_outputData.Add("symbolRmsFrequencyError", 0.0);
            m_outputData.Add("symbolIQOffset", 0.0);
        }

        private void ClearArrayElements()
        {
            m_Variables[NameStrings.DecisionPoints].Value = m_symbolDecisionPointV;
            m_Variables[NameStrings.CompensatedMeasured].Value = m_symbolCompensatedMeasuredV;
            m_Variables[NameStrings.SymbolEvms].Value = m_symbolEVMV;
            m_Variables[NameStrings.MagnitudeErrors].Value = m_symbolMagnitudeErrorV;
            m_Variables[NameStrings.PhaseErrors].Value = m_symbolPhaseErrorV;
        }

        /// <summary>
        /// Does nothing when BebopInterface is null, leaving the output table as it was.
        /// </summary>
        private void InitBebopInterface()
        {
            //--- initialize and setup job ---
            if (BebopInterface != null)
            {
                BebopInterface.setMediator("FlexDemod");
                BebopInterface.setMeasurement("EVM");
                AddElementsOutputData();
            }
        }

        private void ClearBebopInterface()
        {
            m_inputData.Clear();
            m_parameterData.Clear();
            m_outputData.Clear();
        }

        /// <summary>
        /// Supplies the parameters and input that ExecuteTask's go() works on, so it belongs
        /// between Setup and Execute.
        /// </summary>
        public void Apply()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Apply", "BebopEvmHandler");

            // Fetches the engine's current parameters so that entries not overwritten below are
            // sent back unchanged.
            m_noError = BebopInterface.getParameterData(m_parameterData, true);

            if (!m_Aborted)
                lock (m_lock)
                {
                    m_parameterData["flexModulationFormat"] = m_Variables[NameStrings.FlexModulationFormat].Value;
                    m_parameterData["codeWordLength"] = m_Variables[NameStrings.CodeWordLength].Value;
                    m_parameterData["measFilterType"] = m_Variables[NameStrings.MeasFilterType].Value;
                    m_parameterData["refFilterType"] = m_Variables[NameStrings.RefFilterType].Value;
                    m_parameterData["standardSetup"] = m_Variables[NameStrings.StandardSetup].Value;
                    m_parameterData["alpha"] = m_Variables[NameStrings.Alpha].Value;
                    m_parameterData["symbolRate"] = m_Variables[NameStrings.SymbolRate].Value;
                    m_parameterData["resultLengthInSymbol"] = m_Variables[NameStrings.ResultLengthInSymbol].Value;
                    m_parameterData["syncMode"] = m_Variables[NameStrings.SyncMode].Value;
                    m_parameterData["samplingFrequency"] = m_Variables[NameStrings.SamplingFrequency].Value;
                    // The boxed enum is unboxed to its underlying int, and any nonzero value
                    // becomes true.
                    m_parameterData["spectralInversionFlag"] = Convert.ToBoolean((int)m_Variables[NameStrings.SpectralInversionFlag].Value);
                    m_parameterData["samplesPerSymbol"] = m_Variables[NameStrings.SamplesPerSymbol].Value;
                    m_parameterData["iqVectorRatio"] = m_Variables[NameStrings.IqVectorRatio].Value;
                    // The handler flag is inverted, so true means no IQ-offset compensation.
                    m_parameterData["compensateIQOffset"] = !(bool)m_Variables[NameStrings.QPSKEvmResultIQOffset].Value;

                    // Sent while still holding the lock, so no concurrent update to m_Variables
                    // can mix values from two settings.
                    m_noError = BebopInterface.setParameterData(m_parameterData);
                }

            // perform any initializations
            if (!m_Aborted)
                BebopInterface.init();

            //populate the input data
            m_inputVector.Data = m_Variables[NameStrings.Data].Value;
            // "Complex" tells the engine the floats are interleaved pairs, which is why the length
            // below doubles the point count.
            m_inputVector.Type = "Complex";
            int acquisitionPoints = (int)m_Variables[NameStrings.AcquisitionPoints].Value;
            // Length is in floats: 512 points give 1024.
            m_inputVector.Length = acquisitionPoints * 2;
            m_inputVector.DataStartIndex = 0;
            object tempVector = m_inputVector;
            m_noError = BebopInterface.setInputData("variableSampledV", tempVector);

        }

        /// <summary>
        /// The engine runs only when not aborted; results are copied and OnCompleted is raised only
        /// if the flag is still clear after each step.
        /// </summary>
        private void ExecuteTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "BebopEvmHandler");

            if (m_Aborted)
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "BebopEvmHandler");
            else
                BebopInterface.go();

            // Reads results into the wrappers created by AddElementsOutputData.
            m_noError = BebopInterface.getOutputData(m_outputData, false);

            if (m_Aborted)
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "BebopEvmHandler");
            else
                lock (m_lock)
                {
                    // Each array result takes whatever segment its output vector's Data holds
                    // after the run.
                    m_Variables[NameStrings.DecisionPoints].Value = ((Bebop.ManagedVector)m_outputData["symbolDecisionPointV"]).Data;
                    m_Variables[NameStrings.CompensatedMeasured].Value = ((Bebop.ManagedVector)m_outputData["symbolCompensatedMeasuredV"]).Data;
                    m_Variables[NameStrings.SymbolEvms].Value = ((Bebop.ManagedVector)m_outputData["symbolEVMV"]).Data;
                    m_Variables[NameStrings.MagnitudeErrors].Value = ((Bebop.ManagedVector)m_outputData["symbolMagnitudeErrorV"]).Data;
                    m_Variables[NameStrings.PhaseErrors].Value = ((Bebop.ManagedVector)m_outputData["symbolPhaseErrorV"]).Data;
                    // Scalars are copied as the objects stored in the output table.
                    m_Variables[NameStrings.RmsEvm].Value = m_outputData["symbolRmsEVM"];
                    m_Variables[NameStrings.PeakEvm].Value = m_outputData["symbolPeakEVM"];
                    m_Variables[NameStrings.RmsMagError].Value = m_outputData["symbolRmsMagnitudeError"];
                    m_Variables[NameStrings.RmsPhaseError].Value = m_outputData["symbolRmsPhaseError"];
                    m_Variables[NameStrings.RmsFreqError].Value = m_outputData["symbolRmsFrequencyError"];
                    m_Variables[NameStrings.IQOffset].Value = m_outputData["symbolIQOffset"];
                }

            // An abort raised during the run suppresses OnCompleted, leaving listeners unnotified
            // for this cycle.
            if (m_Aborted)
            {
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "BebopEvmHandler");
                return;
            }

            OnCompleted();

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "BebopEvmHandler");
        }
    }
}
