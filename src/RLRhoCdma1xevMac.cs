/*
 * Runs a reverse-link rho modulation-accuracy measurement for the EVDOUplink radio link. It sets
 * up an IQ acquisition, hands the captured samples to a BebopRLRhoCdma1xevHandler for composite
 * analysis, and publishes the analysis outputs as named entries in m_Variables behind read-only
 * properties. Initialize must run before Enabled or Setup, because it creates the handler, wires
 * its Completed event to OnBebopDone, pushes parameters and couples the handler's result variables
 * to this object's. A live run goes SetupTask, then OnAcqDataReady, then ExecutePostAcqProcess (or
 * RunBebopEngineForCaptureBuffer for stored data), then ProcessData, and finally OnBebopDone,
 * which fills in results and raises completion. PostProcessData re-derives results from the last
 * analysis when MeasOffset, CodeOrder or IQCombined differ from the baseline kept in
 * m_LastExecutedParameters. Slot counts and offsets are doubled before they reach the handler, and
 * the per-slot arrays hold 32 entries.
 */
using System.Diagnostics;
using System.ComponentModel;
using System.Collections;
using System;
using Agilent.SA.Utils;
using Agilent.SA.Types;
using Agilent.SA.MAC.EVDO;
using Agilent.SAPhysics.Interfaces10;
using Agilent.SAPhysics.Interfaces11;
using Agilent.SA.MAC.CaptureBufferEnums;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Instrument.Shared;
using Keysight.NativeMemory.Arrays;
using Agilent.Common.MemoryManager;


namespace Agilent.SA.MAC
{
    /// <summary>
    /// Realization class of IMac interfaces for RL Rho Cdma1xev ModAcc
    /// Derived from RevDemodMacBase
    /// </summary>
    /// 
    public class RLRhoCdma1xevMac : RevDemodMacBase
    {
        /// <summary>
        /// Sets RadioLink to EVDOUplink before anything reads it, because Initialize passes
        /// RadioLink to the handler and TransferParameterVariablesToBebop copies it. It also seeds
        /// m_LastExecutedParameters so PostProcessData has a baseline to compare against. Finally
        /// it creates the error table that OnBebopDone uses to map handler error IDs to status
        /// bits.
        /// </summary>
        public RLRhoCdma1xevMac()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "MacRhoCdma1xevMac", "MacRhoCdma1xevMac");

            // Set RF Input Controller's Radio Selection Type.
            RadioLink = "EVDOUplink";

            // Construct LastExecutedParameterVariables.
            ConstructLastExecutedParameterVariables();

            // Construct MacErrorTable.
            m_MacErrorTable = new EvdoMacErrorTable();
        }


        #region DEFINE_VARIABLE_PARAMETER

        /// <summary>
        /// NumOfMerginSlots
        /// </summary>
        private const int NUM_OF_MERGIN_SLOTS = 4;

        /// <summary>
        /// DefaultTotalNumSlots by Bebop
        /// </summary>
        private const int DEFAULT_TOTAL_NUM_SLOTS = 16;

        /// <summary>
        /// DefaultNumOfCaptureSlots in Capture Buffer for Trigger Detection
        /// </summary>
        private const int DEFAULT_NUM_OF_CAPTURE_SLOTS = 25;

        #endregion

        #region DEFINE_IMPLEMENTATION_PARAMETER

        /// <summary>
        /// BebopHandlerForRlRhoCdma1xev
        /// </summary>
        private BebopRLRhoCdma1xevHandler m_Bebop;

        /// <summary>
        /// BebopCompletedEventHandler
        /// </summary>
        private System.EventHandler m_BebopCompletedEventHandler;

        /// <summary>
        /// Object of EvdoMacErrorTable for EVDO Mac.
        /// </summary>
        private EvdoMacErrorTable m_MacErrorTable;

        /// <summary>
        /// Read by Initialize only while m_Bebop is null: when this is set, the handler is built on
        /// this server, otherwise with its parameterless constructor. Changing it after the first
        /// Initialize leaves the existing handler as it is.
        /// </summary>
        [Category("Cdma1xev BebopServer")]
        public IBebopServer BebopServer
        {
            get
            {
                return (IBebopServer)m_Variables["BebopServer"].Value;
            }
            set
            {
                m_Variables["BebopServer"].Value = value;
            }
        }

        /// <summary>
        /// Before it reaches the handler this value is doubled and truncated to int, so 1.5 becomes
        /// 3 and 1.25 becomes 2. PostProcessData compares it with the last executed value to decide
        /// whether a slot-offset update is needed.
        /// </summary>
        [Category("Cdma1xev Mac Parameters")]
        public float MeasOffset
        {
            get
            {
                return (float)m_Variables["MeasOffset"].Value;
            }
            set
            {
                m_Variables["MeasOffset"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to 1 and is copied unchanged to the handler by
        /// TransferParameterVariablesToBebop on every ProcessData, so a new value takes effect on
        /// the next analysis.
        /// </summary>
        [Category("Cdma1xev Bebop Parameters")]
        public float TimingEstimationNumChipsScalingFactor
        {
            get
            {
                return (float)m_Variables["timingEstimationNumChipsScalingFactor"].Value;
            }
            set
            {
                m_Variables["timingEstimationNumChipsScalingFactor"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to 4 in ConstructVariables and is forwarded under codeLevelForPkCDE each time
        /// parameters are transferred to the handler.
        /// </summary>
        [Category("Cdma1xev Bebop Parameters")]
        public int CodeLevelForPkCDE
        {
            get
            {
                return (int)m_Variables["codeLevelForPkCDE"].Value;
            }
            set
            {
                m_Variables["codeLevelForPkCDE"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to true and is forwarded to the handler as ActiveAutoMan on every parameter
        /// transfer.
        /// </summary>
        [Category("Cdma1xev Bebop Parameters")]
        public bool ActiveAutoMan
        {
            get
            {
                return (bool)m_Variables["ActiveAutoMan"].Value;
            }
            set
            {
                m_Variables["ActiveAutoMan"].Value = value;
            }
        }

        /// <summary>
        /// Returns the internal 32-element array itself, so callers see the same holders that
        /// StoreSlotTrace writes into and ClearSlotTrace clears.
        /// </summary>
        [Category("Cdma1xev ModAcc Results")]
        public Cdma1xevBebopTracesSlot[] BebopTraces
        {
            get
            {
                return m_traces;
            }
        }


        // Added Ver.0.18.0.

        [Category("Cdma1xev ModAcc Results")]
        public int NumOfActiveSlotsSr
        {
            // Coupled to the handler's NumOfActiveSlotsSr in ConstructRelations, and set back to 0
            // by both reset methods.
            get
            {
                return (int)m_Variables["NumOfActiveSlotsSr"].Value;
            }
        }

        /// <summary>
        /// One flag per slot in the 32-element array created in ConstructVariables. StoreSlotTrace
        /// uses it to pick which slots' traces to keep, and ResetTracesAndScalarResults sets every
        /// flag back to false.
        /// </summary>
        [Category("Cdma1xev ModAcc Results")]
        public bool[] IsActiveSlotVr
        {
            get
            {
                return (bool[])m_Variables["IsActiveSlotVr"].Value;
            }
        }

        /// <summary>
        /// Coupled to the handler result of the same name. After ResetBebopTracesAndScalarResults
        /// it holds a one-element array containing -999.
        /// </summary>
        [Category("Cdma1xev ModAcc Results")]
        public float[] ActiveChannelListV
        {
            get
            {
                return (float[])m_Variables["activeChannelListV"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public float[] ActiveChannelTauV
        {
            get
            {
                return (float[])m_Variables["activeChannelTauV"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public float[] ActiveChannelThetaV
        {
            get
            {
                return (float[])m_Variables["activeChannelThetaV"].Value;
            }
        }

        /// <summary>
        /// Segment-typed results such as this start as, and reset to, initArraySegF, the
        /// one-element segment allocated over a local float array.
        /// </summary>
        [Category("Cdma1xev ModAcc Results")]
        public ArraySegmentEx<float> ChannelAnalysisDespreadSymbolPowerV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["channelAnalysisDespreadSymbolPowerV"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public ArraySegmentEx<float> DescrambledChipV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["descrambledChipV"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public int FirstPcgIndex
        {
            get
            {
                return (int)m_Variables["firstPcgIndex"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public ArraySegmentEx<float> GlobalDecisionPointV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["globalDecisionPointV"].Value;
            }
        }

        /// <summary>
        /// Starts at 1 and resets to 1 rather than to 0 as the other scalar results do.
        /// </summary>
        [Category("Cdma1xev ModAcc Results")]
        public int GlobalEVMPointsPerDecision
        {
            get
            {
                return (int)m_Variables["globalEVMPointsPerDecision"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public ArraySegmentEx<float> GlobalEVMV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["globalEVMV"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public ArraySegmentEx<float> GlobalErrorV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["globalErrorV"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public double GlobalGainImbalance
        {
            get
            {
                return (double)m_Variables["globalGainImbalance"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public double GlobalIQOffset
        {
            get
            {
                return (double)m_Variables["globalIQOffset"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public ArraySegmentEx<float> GlobalMagnitudeErrorV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["globalMagnitudeErrorV"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public double GlobalPeakEVM
        {
            get
            {
                return (double)m_Variables["globalPeakEVM"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public int GlobalPeakEVMIndex
        {
            get
            {
                return (int)m_Variables["globalPeakEVMIndex"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public int GlobalPeakMagErrorIndex
        {
            get
            {
                return (int)m_Variables["globalPeakMagErrorIndex"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public double GlobalPeakMagnitudeError
        {
            get
            {
                return (double)m_Variables["globalPeakMagnitudeError"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public double GlobalPeakPhaseError
        {
            get
            {
                return (double)m_Variables["globalPeakPhaseError"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public int GlobalPeakPhaseErrorIndex
        {
            get
            {
                return (int)m_Variables["globalPeakPhaseErrorIndex"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public ArraySegmentEx<float> GlobalPhaseErrorV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["globalPhaseErrorV"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public double GlobalPhaseOffsetInDegs
        {
            get
            {
                return (double)m_Variables["globalPhaseOffsetInDegs"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public double GlobalQuadratureError
        {
            get
            {
                return (double)m_Variables["globalQuadratureError"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public ArraySegmentEx<float> GlobalReferenceV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["globalReferenceV"].Value;
            }
        }

        /// <summary>
        /// Coupled from the handler's globalRho, and returns to 0 whenever
        /// ResetBebopTracesAndScalarResults runs after a failed acquisition or analysis.
        /// </summary>
        [Category("Cdma1xev ModAcc Results")]
        public double GlobalRho
        {
            get
            {
                return (double)m_Variables["globalRho"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public double GlobalRmsEVM
        {
            get
            {
                return (double)m_Variables["globalRmsEVM"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public double GlobalRmsFrequencyError
        {
            get
            {
                return (double)m_Variables["globalRmsFrequencyError"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public double GlobalRmsMagnitudeError
        {
            get
            {
                return (double)m_Variables["globalRmsMagnitudeError"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public double GlobalRmsPhaseError
        {
            get
            {
                return (double)m_Variables["globalRmsPhaseError"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public float[] ModFormatListV
        {
            get
            {
                return (float[])m_Variables["modFormatListV"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public ArraySegmentEx<float> NormalizedCDEV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["normalizedCDEV"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public ArraySegmentEx<float> NormalizedCDPV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["normalizedCDPV"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public int NumActiveChannels
        {
            get
            {
                return (int)m_Variables["numActiveChannels"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public int PeakCdeCodeIndex
        {
            get
            {
                return (int)m_Variables["peakCdeCodeIndex"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public int PeakCdeCodeLevel
        {
            get
            {
                return (int)m_Variables["peakCdeCodeLevel"].Value;
            }
        }

        /// <summary>
        /// The stored value is a DemodIQPartType that starts and resets at DemodQPart, and this
        /// getter unboxes it as int.
        /// </summary>
        [Category("Cdma1xev ModAcc Results")]
        public int PeakCdeIQPart
        {
            get
            {
                return (int)m_Variables["peakCdeIQPart"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public float PeakCdeValue
        {
            get
            {
                return (float)m_Variables["peakCdeValue"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public ArraySegmentEx<float> ScrambledChipV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["scrambledChipV"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public double SyncFrequencyErrorInHz
        {
            get
            {
                return (double)m_Variables["syncFrequencyErrorInHz"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public double TimeOffset
        {
            get
            {
                return (double)m_Variables["timeOffset"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public float TotalPowerFullLengthInDBm
        {
            get
            {
                return (float)m_Variables["totalPowerFullLengthInDBm"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public float TotalPowerInThisSlotInDBm
        {
            get
            {
                return (float)m_Variables["totalPowerInThisSlotInDBm"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public ArraySegmentEx<float> UnnormalizedCDEV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["unnormalizedCDEV"].Value;
            }
        }

        [Category("Cdma1xev ModAcc Results")]
        public ArraySegmentEx<float> UnnormalizedCDPV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["unnormalizedCDPV"].Value;
            }
        }

        /// <summary>
        /// Not coupled to the handler. It starts as a one-element zero array and becomes a
        /// one-element array holding -999 after ResetTracesAndScalarResults.
        /// </summary>
        [Category("Cdma1xev ModAcc Results")]
        public double[] CalculatingCodeDomainPowerVr
        {
            get
            {
                return (double[])m_Variables["CalculatingCodeDomainPowerVr"].Value;
            }
        }
        public double[] CalculatingCodeDomainErrorVr
        {
            get
            {
                return (double[])m_Variables["CalculatingCodeDomainErrorVr"].Value;
            }
        }
        public double[] CalculatingSymbolRateVr
        {
            get
            {
                return (double[])m_Variables["CalculatingSymbolRateVr"].Value;
            }
        }
        public double[] CalculatingSymbolWidthVr
        {
            get
            {
                return (double[])m_Variables["CalculatingSymbolWidthVr"].Value;
            }
        }
        public double[] CalculatingActiveStateVr
        {
            get
            {
                return (double[])m_Variables["CalculatingActiveStateVr"].Value;
            }
        }
        public double[] CalculatingActiveChannelListVr
        {
            get
            {
                return (double[])m_Variables["CalculatingActiveChannelListVr"].Value;
            }
        }


        /// <summary>
        /// Per-slot trace collection copied from the handler in CalculatingResults. StoreSlotTrace
        /// indexes it by slot number and casts each entry to Variables.
        /// </summary>
        [Category("Cdma1xev ModAcc Results")]
        public Variables TracesSlot
        {
            get
            {
                return (Variables)m_Variables["Bebop Result Traces by Slot"].Value;
            }
        }

        /// <summary>
        /// Set to false when PostProcessData finds that the stored acquisition cannot cover the
        /// current slot count and offset, and set to true after any post-process that passes that
        /// check.
        /// </summary>
        [Category("Cdma1xev ModAcc Results")]
        public bool IsPassOnPostProcess
        {
            get
            {
                return (bool)m_Variables["IsPassOnPostProcess"].Value;
            }
        }

        /// <summary>
        /// Coupled to the handler's error ID. OnBebopDone treats values above zero as errors to
        /// look up in m_MacErrorTable.
        /// </summary>
        [Category("Cdma1xev ModAcc Results")]
        public int BebopErrorId
        {
            get
            {
                return (int)m_Variables["Bebop Error ID"].Value;
            }
        }

        /// <summary>
        /// Written by ExecutePostAcqProcess with the point count the acquisition handler reports.
        /// IsNotConsistentForPostProcess compares it with the number of points the current settings
        /// need.
        /// </summary>
        [Category("Cdma1xev ModAcc Results")]
        public int ActualAcquisitionPointsSr
        {
            get
            {
                return (int)m_Variables["ActualAcquisitionPointsSr"].Value;
            }
        }

        /// <summary>
        /// Starts at -999.0 and is replaced by 1 / SampleInterval on each post-acquisition run.
        /// </summary>
        [Category("Cdma1xev ModAcc Results")]
        public double SampleRateSr
        {
            get
            {
                return (double)m_Variables["SampleRateSr"].Value;
            }
        }

        /// <summary>
        /// Written by ExecutePostAcqProcess from the acquisition handler's trigger interpolator
        /// time; the setter allows it to be overridden.
        /// </summary>
        [Category("Cdma1xev ModAcc Results")]
        public double TriggerInterpolatorTimeSr
        {
            get
            {
                return (double)m_Variables["TriggerInterpolatorTimeSr"].Value;
            }
            set
            {
                m_Variables["TriggerInterpolatorTimeSr"].Value = value;
            }
        }

        /// <summary>
        /// Copied from the handler in OnBebopDone on every completion, whether or not the slot
        /// analysis succeeded.
        /// </summary>
        [Category("CDMA1xEV Demod Handler Errors And Warnings")]
        public int[] ErrorCompositeAnalysisInSlot
        {
            get
            {
                return (int[])m_Variables["ErrorCompositeAnalysisInSlot"].Value;
            }
        }

        /// <summary>
        /// One trace holder per slot, sized 32 to match the slot count passed to m_Bebop.Initialize
        /// and the length of IsActiveSlotVr. StoreSlotTrace and ClearSlotTrace index it up to
        /// totalNumSlots * 2, so totalNumSlots must stay at or below 16.
        /// </summary>
        private Cdma1xevBebopTracesSlot[] m_traces = new Cdma1xevBebopTracesSlot[32];

        #endregion


        #region INSTANCE_VARIABLE

        /// <summary>
        /// LockObj for Variable Access
        /// </summary>
        private object m_lock = new object();

        /// <summary>
        /// LastExecutedParameters
        /// </summary>
        private Variables m_LastExecutedParameters = new Variables();

        /// <summary>
        /// MacPostProcessType
        /// </summary>
        private Variables m_PostProcessType = new Variables();

        /// <summary>
        /// MeasurementTraceVariables
        /// </summary>
        private Variables m_BebopTracesSlot = new Variables();

        /// <summary>
        /// LockObj for Post Acquisition Process
        /// </summary>
        private object m_Lock = new object();

        #endregion


        #region OVERRIDE_METHOD_OF_EvdoDemodMacBase

        /// <summary>
        /// Construct variables for this mac, you didn't need to consruct parent's variables. 
        /// </summary>
        protected override void ConstructVariables()
        {

            // this must be cleared any existing variables (in the m_Variable)
            m_Variables.Clear();


            // Local arrays initialization

            float[] floatArray = new float[1];

            double[] doubleArray = new double[1];

            int[] intArray = new int[1];

            // initArraySegF is allocated as a segment over the one-element floatArray, and the
            // segment-typed result entries below start from it.
            ArrayManager<float> floatArrayManager = new ArrayManager<float>(floatArray);
            floatArrayManager.AllocSegment(initArraySegF, floatArray.Length);

            // Now this mac variables (those have identical name of Bebop variables)
            base.ConstructVariables();

            // Run-state values that ExecutePostAcqProcess overwrites. SampleRateSr holds -999.0
            // until the first acquisition replaces it.
            m_Variables.Add("ActualAcquisitionPointsSr", 0);
            m_Variables.Add("SampleRateSr", -999.0);
            m_Variables.Add("TriggerInterpolatorTimeSr", 0.0);


            // Hash Table for Variable
            m_Variables.Add("BebopServer", null);


            // Add Bebop Handler Parameters

            m_Variables.Add("timingEstimationNumChipsScalingFactor", 1f);
            // Tuning parameters for the handler, forwarded on every parameter transfer.
            m_Variables.Add("codeLevelForPkCDE", 4);
            m_Variables.Add("ActiveAutoMan", true);

            // Added for SupPLC. Start.
            m_Variables.Add("MeasOffset", 0f);
            // Added for SupPLC. End.

            m_Variables.Add("activeChannelListV", floatArray);
            // Result entries use the same names as the handler's variables, so ConstructRelations
            // can couple each pair by name.
            m_Variables.Add("activeChannelTauV", floatArray);
            m_Variables.Add("activeChannelThetaV", floatArray);
            m_Variables.Add("activeFlagBV", floatArray);
            m_Variables.Add("channelAnalysisDespreadSymbolPowerV", initArraySegF);
            m_Variables.Add("descrambledChipV", floatArray);
            m_Variables.Add("firstPcgIndex", 0);
            m_Variables.Add("globalDecisionPointV", initArraySegF);
            m_Variables.Add("globalEVMPointsPerDecision", 1);
            m_Variables.Add("globalEVMV", initArraySegF);
            m_Variables.Add("globalErrorV", initArraySegF);
            m_Variables.Add("globalGainImbalance", (double)0);
            m_Variables.Add("globalIQOffset", (double)0);
            m_Variables.Add("globalMagnitudeErrorV", initArraySegF);
            m_Variables.Add("globalPeakEVM", (double)0);
            m_Variables.Add("globalPeakEVMIndex", 0);
            m_Variables.Add("globalPeakMagErrorIndex", 0);
            m_Variables.Add("globalPeakMagnitudeError", (double)0);
            m_Variables.Add("globalPeakPhaseError", (double)0);
            m_Variables.Add("globalPeakPhaseErrorIndex", 0);
            m_Variables.Add("globalPhaseErrorV", initArraySegF);
            m_Variables.Add("globalPhaseOffsetInDegs", (double)0);
            m_Variables.Add("globalQuadratureError", (double)0);
            m_Variables.Add("globalReferenceV", initArraySegF);
            m_Variables.Add("globalRho", (double)0);
            m_Variables.Add("globalRmsEVM", (double)0);
            m_Variables.Add("globalRmsFrequencyError", (double)0);
            m_Variables.Add("globalRmsMagnitudeError", (double)0);
            m_Variables.Add("globalRmsPhaseError", (double)0);
            m_Variables.Add("modFormatListV", floatArray);
            m_Variables.Add("normalizedCDEV", initArraySegF);
            m_Variables.Add("normalizedCDPV", initArraySegF);
            m_Variables.Add("numActiveChannels", 0);
            m_Variables.Add("NumOfActiveSlotsSr", 0);
            m_Variables.Add("peakCdeCodeIndex", 0);
            m_Variables.Add("peakCdeCodeLevel", 0);
            // Stored as the enum value; PeakCdeIQPart reads it back through an int cast.
            m_Variables.Add("peakCdeIQPart", DemodIQPartType.DemodQPart);
            m_Variables.Add("peakCdeValue", (float)0);
            m_Variables.Add("scrambledChipV", floatArray);
            m_Variables.Add("syncFrequencyErrorInHz", (double)0);
            m_Variables.Add("timeOffset", (double)0);
            m_Variables.Add("totalPowerFullLengthInDBm", (float)0);
            m_Variables.Add("totalPowerInThisSlotInDBm", (float)0);
            m_Variables.Add("unnormalizedCDEV", initArraySegF);
            m_Variables.Add("unnormalizedCDPV", initArraySegF);

            // 32 flags, one per slot, matching the length of m_traces and the slot count given to
            // the handler.
            bool[] boolArray = new bool[32];

            m_Variables.Add("IsActiveSlotVr", boolArray);
            // PassFail starts false and is set by OnBebopDone, OnAcqDataReady and
            // ExecutePostAcqProcess. IsPassOnPostProcess starts true and is changed only by
            // PostProcessData.
            m_Variables.Add("PassFail", false);
            m_Variables.Add("IsPassOnPostProcess", true);
            m_Variables.Add("Bebop Error ID", 0);

            // All six calculated vectors start with the same one-element zero array.
            m_Variables.Add("CalculatingCodeDomainPowerVr", doubleArray);
            m_Variables.Add("CalculatingCodeDomainErrorVr", doubleArray);
            m_Variables.Add("CalculatingSymbolRateVr", doubleArray);
            m_Variables.Add("CalculatingSymbolWidthVr", doubleArray);
            m_Variables.Add("CalculatingActiveStateVr", doubleArray);
            m_Variables.Add("CalculatingActiveChannelListVr", doubleArray);

            // Replaced wholesale in CalculatingResults with the handler's per-slot collection.
            m_Variables.Add("Bebop Result Traces by Slot", new Variables());
            m_Variables.Add("ErrorCompositeAnalysisInSlot", intArray);

            // The data source starts as live inputs.
            m_Variables.Add("DataSource", DataSourceType.Inputs);


        }

        /// <summary>
        /// ConstructLastExecutedParameterVariables
        /// </summary>
        private void ConstructLastExecutedParameterVariables()
        {
            // Cleared first because this runs from the constructor and again from each
            // PrepareResources, and the same three keys are added each time.
            m_LastExecutedParameters.Clear();

            // Baseline values are MeasOffset 0, CodeOrder.Hadmard and IQ not combined.
            // PostProcessData compares the live settings against these values.
            m_LastExecutedParameters.Add("MeasOffset", 0f);
            m_LastExecutedParameters.Add("CodeOrder", CodeOrder.Hadmard);
            m_LastExecutedParameters.Add("IQCombined", false);
        }

        /// <summary>
        /// ConstructRelations
        /// </summary>
        private void ConstructRelations()
        {
            // Results

            Utilities.CoupleVariables(m_Bebop.Variables, "activeChannelListV", m_Variables, "activeChannelListV");
            // Each call couples a handler variable to the entry of the same name here. This needs
            // m_Bebop to exist, which is why Initialize calls it only after creating and
            // initializing the handler.
            Utilities.CoupleVariables(m_Bebop.Variables, "activeChannelTauV", m_Variables, "activeChannelTauV");
            Utilities.CoupleVariables(m_Bebop.Variables, "activeChannelThetaV", m_Variables, "activeChannelThetaV");
            Utilities.CoupleVariables(m_Bebop.Variables, "activeFlagBV", m_Variables, "activeFlagBV");
            Utilities.CoupleVariables(m_Bebop.Variables, "channelAnalysisDespreadSymbolPowerV", m_Variables, "channelAnalysisDespreadSymbolPowerV");
            Utilities.CoupleVariables(m_Bebop.Variables, "descrambledChipV", m_Variables, "descrambledChipV");
            Utilities.CoupleVariables(m_Bebop.Variables, "firstPcgIndex", m_Variables, "firstPcgIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalDecisionPointV", m_Variables, "globalDecisionPointV");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalEVMPointsPerDecision", m_Variables, "globalEVMPointsPerDecision");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalEVMV", m_Variables, "globalEVMV");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalErrorV", m_Variables, "globalErrorV");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalGainImbalance", m_Variables, "globalGainImbalance");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalIQOffset", m_Variables, "globalIQOffset");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalMagnitudeErrorV", m_Variables, "globalMagnitudeErrorV");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalPeakEVM", m_Variables, "globalPeakEVM");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalPeakEVMIndex", m_Variables, "globalPeakEVMIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalPeakMagErrorIndex", m_Variables, "globalPeakMagErrorIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalPeakMagnitudeError", m_Variables, "globalPeakMagnitudeError");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalPeakPhaseError", m_Variables, "globalPeakPhaseError");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalPeakPhaseErrorIndex", m_Variables, "globalPeakPhaseErrorIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalPhaseErrorV", m_Variables, "globalPhaseErrorV");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalPhaseOffsetInDegs", m_Variables, "globalPhaseOffsetInDegs");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalQuadratureError", m_Variables, "globalQuadratureError");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalReferenceV", m_Variables, "globalReferenceV");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalRho", m_Variables, "globalRho");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalRmsEVM", m_Variables, "globalRmsEVM");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalRmsFrequencyError", m_Variables, "globalRmsFrequencyError");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalRmsMagnitudeError", m_Variables, "globalRmsMagnitudeError");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalRmsPhaseError", m_Variables, "globalRmsPhaseError");
            Utilities.CoupleVariables(m_Bebop.Variables, "normalizedCDEV", m_Variables, "normalizedCDEV");
            Utilities.CoupleVariables(m_Bebop.Variables, "normalizedCDPV", m_Variables, "normalizedCDPV");
            Utilities.CoupleVariables(m_Bebop.Variables, "numActiveChannels", m_Variables, "numActiveChannels");
            Utilities.CoupleVariables(m_Bebop.Variables, "peakCdeCodeIndex", m_Variables, "peakCdeCodeIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, "peakCdeCodeLevel", m_Variables, "peakCdeCodeLevel");
            Utilities.CoupleVariables(m_Bebop.Variables, "peakCdeIQPart", m_Variables, "peakCdeIQPart");
            Utilities.CoupleVariables(m_Bebop.Variables, "peakCdeValue", m_Variables, "peakCdeValue");
            Utilities.CoupleVariables(m_Bebop.Variables, "scrambledChipV", m_Variables, "scrambledChipV");
            Utilities.CoupleVariables(m_Bebop.Variables, "syncFrequencyErrorInHz", m_Variables, "syncFrequencyErrorInHz");
            Utilities.CoupleVariables(m_Bebop.Variables, "timeOffset", m_Variables, "timeOffset");
            Utilities.CoupleVariables(m_Bebop.Variables, "totalPowerFullLengthInDBm", m_Variables, "totalPowerFullLengthInDBm");
            Utilities.CoupleVariables(m_Bebop.Variables, "totalPowerInThisSlotInDBm", m_Variables, "totalPowerInThisSlotInDBm");
            Utilities.CoupleVariables(m_Bebop.Variables, "unnormalizedCDEV", m_Variables, "unnormalizedCDEV");
            Utilities.CoupleVariables(m_Bebop.Variables, "unnormalizedCDPV", m_Variables, "unnormalizedCDPV");
            Utilities.CoupleVariables(m_Bebop.Variables, "modFormatListV", m_Variables, "modFormatListV");
            // Slot flags and the active-slot count also come from the handler through these
            // couplings, and StoreSlotTrace reads them after CalcResultsRhoRLCdma1xev.Execute.
            Utilities.CoupleVariables(m_Bebop.Variables, "IsActiveSlotVr", m_Variables, "IsActiveSlotVr");
            Utilities.CoupleVariables(m_Bebop.Variables, "NumOfActiveSlotsSr", m_Variables, "NumOfActiveSlotsSr");
            // OnBebopDone reads the error ID through this coupling.
            Utilities.CoupleVariables(m_Bebop.Variables, "Bebop Error ID", m_Variables, "Bebop Error ID");

        }

        /// <summary>
        /// InitializeParams
        /// </summary>
        private void InitializeParams()
        {
            // Setuo IqAcqHandler's Parameter.
            base.SetupParameterForIqAcqHandler();

            // Transfer Parameters to Bebop.
            TransferParameterVariablesToBebop();
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Detaches OnBebopDone before disabling and disposing the handler, and only when
            // disposing explicitly. The reference is dropped in every case before the base class
            // disposes.
            if (disposing && m_Bebop != null)
            {
                m_Bebop.Completed -= m_BebopCompletedEventHandler;
                m_Bebop.Enabled = false;
                m_Bebop.Dispose();
            }
            m_Bebop = null;
            base.Dispose(disposing);
        }
        #endregion


        #region IMac_INTERFACE

        /// <summary>
        /// Enable or disable current Mac.
        /// </summary>
        public override bool Enabled
        {
            // Returns m_Enabled, which Initialize sets to true; the setter passes the new value
            // through base.Enabled.
            get
            {
                return m_Enabled;
            }
            // base.Enabled is set first, then the handler, which must already exist from
            // Initialize. The resource step runs under m_lock, the same lock Setup holds, so it
            // cannot interleave with SetupTask.
            set
            {
                base.Enabled = value;

                m_Bebop.Enabled = value;

                lock (m_lock)
                {
                    if (value)
                    {
                        // Enabling reseeds the last-executed baseline. Disabling clears results,
                        // empties the baseline and resizes the raw IQ buffer to zero.
                        this.PrepareResources();
                    }
                    else
                    {
                        this.ReleaseResources();
                    }
                }
            }
        }

        /// <summary>
        /// The implement of Setup() in IMac interface
        /// </summary>
        public override void Setup()
        {
            // A disabled mac ignores Setup. Otherwise the abort flag is cleared before SetupTask
            // runs, so the m_Aborted checks in the later handlers start from false.
            if (!m_Enabled)
            {
                return;
            }

            m_Aborted = false;

            lock (m_lock)
            {
                SetupTask();
            }
        }

        /// <summary>
        /// Abort current operation
        /// </summary>
        protected override void AbortTask()
        {
            // The base abort runs before the handler is told to abort. The null check covers an
            // abort that comes before Initialize or after Dispose.
            Trace.WriteLine("MacRhoCdma1xevMac.Abort() called");
            base.AbortTask();
            if (m_Bebop != null)
            {
                m_Bebop.Abort();
            }
        }


        /// <summary>
        /// Property of If Mac is Synchronized Mac or not.
        /// </summary>
        public override bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The implement of Initialize() in IMac interface
        /// </summary>
        /// <param name="handler">The parent IMac interface</param>
        public override void Initialize(IMac handler)
        {
            // Base initialization comes first. Results are then reset before any caller can read
            // them, and the handler is created on the first call and reused on later calls.
            base.Initialize(handler);

            // Need to reset variables before exposing it to the rest of world.

            ResetBebopTracesAndScalarResults();
            ResetTracesAndScalarResults();

            if (m_Bebop == null)
            {
                if (this.BebopServer != null)
                {
                    m_Bebop = new BebopRLRhoCdma1xevHandler(BebopServer);
                }
                else
                {
                    m_Bebop = new BebopRLRhoCdma1xevHandler();
                }
            }

            // The handler is initialized with the radio link and 32 slots, the same count that
            // sizes m_traces and IsActiveSlotVr.
            m_Bebop.Initialize(RadioLink, 32);
            
            m_Bebop.AddParentArrayManagerObserver(this.ArrayManagerObserver);

            // On re-initialization the previous delegate is detached first. Otherwise OnBebopDone
            // would be subscribed twice and run twice per completion.
            if (m_BebopCompletedEventHandler != null)
            {
                m_Bebop.Completed -= m_BebopCompletedEventHandler;
            }
            // The wrapped delegate from EventHandlerFactory is kept in a field so that this method
            // and Dispose can remove it later.
            m_BebopCompletedEventHandler = EventHandlerFactory.Create(new System.EventHandler(this.OnBebopDone), true);
            m_Bebop.Completed += m_BebopCompletedEventHandler;

            // Parameters are pushed before the couplings are built. m_Enabled is set last, so
            // Setup does nothing until initialization has finished.
            InitializeParams();

            // Relationships
            ConstructRelations();

            m_Enabled = true;
        }

        /// <summary>
        /// The implement of PrepareResource() in IMac interface
        /// </summary>
        public override void PrepareResources()
        {
            // Construct LastExecutedParameterVariables.
            ConstructLastExecutedParameterVariables();
        }

        /// <summary>
        /// The implement of ReleaseResources() in IMac interface
        /// </summary>
        public override void ReleaseResources()
        {
            // Reset Results.

            ResetBebopTracesAndScalarResults();
            ResetTracesAndScalarResults();

            // Emptying the baseline is undone by PrepareResources, which refills it when the mac
            // is enabled again.
            m_LastExecutedParameters.Clear();

            // Ver 0.1.2.2
            m_iqRawDataVr.Resize(0);
        }

        /// <summary>
        /// ResetBebopTracesAndScalarResults
        /// </summary>
        private void ResetBebopTracesAndScalarResults()
        {
            double[] doubleArray = new double[1];
            doubleArray[0] = -999;

            float[] floatArray = new float[1];
            // The -999 in these one-element arrays marks reset list results: activeChannelListV,
            // activeChannelTauV, activeChannelThetaV and modFormatListV all read back as a single
            // -999 after a reset.
            floatArray[0] = -999;

            int[] intArray = new int[1];
            intArray[0] = -999;

            bool[] boolArray = new bool[1];
            boolArray[0] = false;

            ArrayManager<float> floatArrayManager = new ArrayManager<float>(floatArray);
            // initArraySegF is allocated over the -999 array before it is assigned to the
            // segment-typed results below.
            floatArrayManager.AllocSegment(initArraySegF, floatArray.Length);



            // Reset Results.
            m_Variables["activeChannelListV"].Value = floatArray;
            m_Variables["activeChannelTauV"].Value = floatArray;
            m_Variables["activeChannelThetaV"].Value = floatArray;
            m_Variables["activeFlagBV"].Value = false;
            m_Variables["channelAnalysisDespreadSymbolPowerV"].Value = initArraySegF;
            m_Variables["descrambledChipV"].Value = initArraySegF;
            m_Variables["firstPcgIndex"].Value = 0;
            m_Variables["globalDecisionPointV"].Value = initArraySegF;
            // globalEVMPointsPerDecision goes back to 1, matching its initial value, while the
            // other scalar results return to 0.
            m_Variables["globalEVMPointsPerDecision"].Value = 1;
            m_Variables["globalEVMV"].Value = initArraySegF;
            m_Variables["globalErrorV"].Value = initArraySegF;
            m_Variables["globalGainImbalance"].Value = (double)0;
            m_Variables["globalIQOffset"].Value = (double)0;
            m_Variables["globalMagnitudeErrorV"].Value = initArraySegF;
            m_Variables["globalPeakEVM"].Value = (double)0;
            m_Variables["globalPeakEVMIndex"].Value = 0;
            m_Variables["globalPeakMagErrorIndex"].Value = 0;
            m_Variables["globalPeakMagnitudeError"].Value = (double)0;
            m_Variables["globalPeakPhaseError"].Value = (double)0;
            m_Variables["globalPeakPhaseErrorIndex"].Value = 0;
            m_Variables["globalPhaseErrorV"].Value = initArraySegF;
            m_Variables["globalPhaseOffsetInDegs"].Value = (double)0;
            m_Variables["globalQuadratureError"].Value = (double)0;
            m_Variables["globalReferenceV"].Value = initArraySegF;
            m_Variables["globalRho"].Value = (double)0;
            m_Variables["globalRmsEVM"].Value = (double)0;
            m_Variables["globalRmsFrequencyError"].Value = (double)0;
            m_Variables["globalRmsMagnitudeError"].Value = (double)0;
            m_Variables["globalRmsPhaseError"].Value = (double)0;
            m_Variables["modFormatListV"].Value = floatArray;
            m_Variables["normalizedCDEV"].Value = initArraySegF;
            m_Variables["normalizedCDPV"].Value = initArraySegF;
            m_Variables["numActiveChannels"].Value = 0;
            m_Variables["NumOfActiveSlotsSr"].Value = 0;
            m_Variables["peakCdeCodeIndex"].Value = 0;
            m_Variables["peakCdeCodeLevel"].Value = 0;
            m_Variables["peakCdeIQPart"].Value = DemodIQPartType.DemodQPart;
            m_Variables["peakCdeValue"].Value = (float)0;
            m_Variables["scrambledChipV"].Value = initArraySegF;
            m_Variables["syncFrequencyErrorInHz"].Value = (double)0;
            m_Variables["timeOffset"].Value = (double)0;
            m_Variables["totalPowerFullLengthInDBm"].Value = (float)0;
            m_Variables["totalPowerInThisSlotInDBm"].Value = (float)0;
            m_Variables["unnormalizedCDEV"].Value = initArraySegF;
            m_Variables["unnormalizedCDPV"].Value = initArraySegF;

            // Slot traces are cleared last, over the range given by totalNumSlots as currently
            // configured rather than the value used in the last analysis.
            ClearSlotTrace();
        }

        /// <summary>
        /// ResetTracesAndScalarResults
        /// </summary>
        private void ResetTracesAndScalarResults()
        {
            double[] doubleArray = new double[1];
            doubleArray[0] = -999;

            float[] floatArray = new float[1];
            floatArray[0] = -999;

            int[] intArray = new int[1];
            intArray[0] = -999;

            bool[] boolArray = new bool[1];
            boolArray[0] = false;

            // Ver 0.18.0 with Bebop 0.18.0 mode kin driver.
            m_Variables["CalculatingCodeDomainPowerVr"].Value = doubleArray;
            m_Variables["CalculatingCodeDomainErrorVr"].Value = doubleArray;
            m_Variables["CalculatingSymbolRateVr"].Value = doubleArray;
            m_Variables["CalculatingSymbolWidthVr"].Value = doubleArray;
            m_Variables["CalculatingActiveStateVr"].Value = doubleArray;

            // The slot flags are passed by reference to Utilities.InitBoolArray with false and
            // stored back, and the active-slot count is set to zero with them.
            bool[] isActiveSlotVrTemp = (bool[])m_Variables["IsActiveSlotVr"].Value;
            Utilities.InitBoolArray(ref isActiveSlotVrTemp, false);
            m_Variables["IsActiveSlotVr"].Value = isActiveSlotVrTemp;
            m_Variables["NumOfActiveSlotsSr"].Value = 0;
        }

        /// <summary>
        /// TransferParameterVariablesToBebop
        /// </summary>
        private void TransferParameterVariablesToBebop()
        {
            // Transfer Necessary Parameters to Bebop.
            m_Bebop.RadioLink = RadioLink;

            // EVDO Up Subtype.
            m_Bebop.Variables["EVDOUpSubtype"].Value = m_Variables["EVDOUpSubtype"].Value;

            // for double-chip to single-chip Analysis. 
            m_Bebop.Variables["totalNumSlots"].Value = ((int)m_Variables["totalNumSlots"].Value) * 2;

            // MeasOffset for SupPLC.
            m_Bebop.Variables["MeasOffset"].Value = (int)((float)(m_Variables["MeasOffset"].Value) * 2);

            // Above, totalNumSlots and MeasOffset are doubled for the handler: totalNumSlots 8
            // becomes 16, MeasOffset 2.5 becomes (int)5.0 = 5, and 2.3 becomes (int)4.6 = 4
            // because the cast truncates. The remaining keys are copied unchanged by name and must
            // already exist in m_Variables, since they are indexed directly.
            m_Bebop.Variables["signalChipRate"].Value = m_Variables["signalChipRate"].Value;
            m_Bebop.Variables["timingEstimationNumChipsScalingFactor"].Value = m_Variables["timingEstimationNumChipsScalingFactor"].Value;
            m_Bebop.Variables["codeLevelForPkCDE"].Value = m_Variables["codeLevelForPkCDE"].Value;
            m_Bebop.Variables["spectralInversion"].Value = m_Variables["spectralInversion"].Value;
            m_Bebop.Variables["maximumCodeLevel"].Value = m_Variables["maximumCodeLevel"].Value;
            m_Bebop.Variables["minimumCodeLevel"].Value = m_Variables["minimumCodeLevel"].Value;
            // analysisMode is also read directly by IsNotConsistentForPostProcess, where a value
            // of 1 adds 16 slots to the data required.
            m_Bebop.Variables["analysisMode"].Value = m_Variables["analysisMode"].Value;
            m_Bebop.Variables["desiredSlotIndex"].Value = m_Variables["desiredSlotIndex"].Value;
            m_Bebop.Variables["activeIDPowerThresholdInDB"].Value = m_Variables["activeIDPowerThresholdInDB"].Value;
            m_Bebop.Variables["EVDOUpLongCodeMaskBV"].Value = m_Variables["EVDOUpLongCodeMaskBV"].Value;
            m_Bebop.Variables["activeIDMode"].Value = m_Variables["activeIDMode"].Value;
            m_Bebop.Variables["modFormatIDMode"].Value = m_Variables["modFormatIDMode"].Value;
            m_Bebop.Variables["activeFlagUserEntryV"].Value = m_Variables["activeFlagUserEntryV"].Value;
            m_Bebop.Variables["modFormatUserEntryV"].Value = m_Variables["modFormatUserEntryV"].Value;
            m_Bebop.Variables["useMultiChannelEstimator"].Value = m_Variables["useMultiChannelEstimator"].Value;
            m_Bebop.Variables["enableMultiChannelTimingCompensation"].Value = m_Variables["enableMultiChannelTimingCompensation"].Value;
            m_Bebop.Variables["doPreFrequencyEstimationFlag"].Value = m_Variables["doPreFrequencyEstimationFlag"].Value;
            m_Bebop.Variables["syncConfig"].Value = m_Variables["syncConfig"].Value;
            m_Bebop.Variables["syncModeSelection"].Value = m_Variables["syncModeSelection"].Value;
            m_Bebop.Variables["evmIncludingIQOffset"].Value = m_Variables["evmIncludingIQOffset"].Value;
            m_Bebop.Variables["EVDOUpLongCodeMaskBV"].Value = m_Variables["EVDOUpLongCodeMaskBV"].Value;
            m_Bebop.Variables["ActiveAutoMan"].Value = m_Variables["ActiveAutoMan"].Value;
            m_Bebop.Variables["alpha"].Value = m_Variables["alpha"].Value;
        }
        /// <summary>
        /// Sizes the acquisition from the slot count and analysis mode, configures the IQ
        /// acquisition handler, clears status bits, then sets up the IQ handler before the analysis
        /// handler. Example with TotalNumSlots 16: (16 + 5 + 4) * 0.0016666666666666668 = 0.0416667
        /// s; analysis mode 1 adds 0.02666666666666667 to give 0.0683333 s, and the 5e-05 margin
        /// makes AcquisitionTime 0.0683833 s.
        /// </summary>
        protected override void SetupTask()
        {
            Trace.WriteLine("RLRhoCdma1xevMac.SetupTask() called");
            base.SetupTask();

            double tempAcquisitionTime = ((TotalNumSlots + 5 + NUM_OF_MERGIN_SLOTS) * 0.0016666666666666668);
            if (AnalysisMode == 1)
            {
                tempAcquisitionTime = tempAcquisitionTime + 0.02666666666666667;
            }
            else
            {
                // Outside mode 1, TotalNumSlots + 5 below 6 means TotalNumSlots of 0 or less. The
                // slot-based time is then replaced by 0.016666666666666666 s, which becomes
                // 0.0167167 s after the margin.
                if (TotalNumSlots + 5 < 6)
                {
                    tempAcquisitionTime = 0.016666666666666666;
                }
            }
            // The 5e-05 added here pairs with the 5e-05 taken from TriggerDelay below, so the
            // capture starts that much earlier and is that much longer.
            AcquisitionTime = (tempAcquisitionTime) + 5e-05;
            AcquisitionPoints = 0;

            // The base acquisition setup runs again here, after AcquisitionTime and
            // AcquisitionPoints are set; InitializeParams calls the same setup once during
            // Initialize.
            this.SetupParameterForIqAcqHandler();

            // SampleTime is taken from m_Variables rather than computed here.
            m_IQAcqHandler.SampleTime = (double)m_Variables["SampleTime"].Value;
            m_IQAcqHandler.TriggerDelay = TriggerDelay - 5e-05; // IQAcqHandler's MARGIN Value
            m_IQAcqHandler.VideoDecimation = 2;


            //status bits
            ((Hashtable)m_Variables["StatusBits"].Value).Clear();
            // IQ acquisition is set up before the analysis handler.
            m_IQAcqHandler.Setup();



            m_Bebop.Setup();
        }



        /// <summary>
        /// ProcessData()
        /// </summary>
        protected override void ProcessData()
        {
            // Transfer Parameters to Bebop.
            TransferParameterVariablesToBebop();

            // Parameters are transferred on every run so that settings changed since Initialize
            // reach the handler. Completion is reported through m_Bebop.Completed, which
            // Initialize routes to OnBebopDone.
            m_Bebop.ExecuteTaskCompositeAnalysis();
        }


        /// <summary>
        /// PostProcessData()
        /// </summary>
        protected override void PostProcessData()
        {
            // When the stored acquisition cannot support the current slot count and offset, the
            // pass flag is cleared and the baseline is left unchanged. The next post-process
            // therefore compares against the same earlier settings.
            if (IsNotConsistentForPostProcess())
            {
                m_Variables["IsPassOnPostProcess"].Value = false;
                return;
            }

            DemodPostProcessType MacpostProcessType = DecidePostProcessType();

            // Results are recomputed only when the handler's last slot analysis succeeded and the
            // run was not aborted.
            bool bebopSlotRtn = m_Bebop.BebopSlotRtn;

            if (bebopSlotRtn)
            {
                if (!m_Aborted)
                {
                    if (MacpostProcessType == DemodPostProcessType.CALC_RESULTS_ONLY)
                    {

                        CalculatingResults();
                    }
                    else if (MacpostProcessType == DemodPostProcessType.CALC_RESULTS_AND_SLOT_OFFSET_UPDATE)
                    {
                        // The offset is doubled and truncated for the handler, as in
                        // TransferParameterVariablesToBebop, before the slot-offset update runs;
                        // results are then recomputed from that update.
                        m_Bebop.Variables["MeasOffset"].Value = (int)((float)(m_Variables["MeasOffset"].Value) * 2);

                        m_Bebop.ExecuteTaskSlotOffsetUpdate();
                        CalculatingResults();
                    }
                }
            }
            else
            {
                // A failed slot analysis clears the calculated vectors and slot flags but leaves
                // the coupled handler results as they are.
                ResetTracesAndScalarResults();
            }

            // The baseline is updated and the pass flag set even when NO_POSTPROCESS was chosen or
            // the slot analysis had failed.
            UpdateVariables();
            m_Variables["IsPassOnPostProcess"].Value = true;
        }


        /// <summary>
        /// IsNotConsistentForPostProcess
        /// </summary>
        /// <returns></returns>
        private bool IsNotConsistentForPostProcess()
        {
            // Starts as inconsistent and becomes consistent only when both the offset check and
            // the point-count check pass.
            bool ret = true;

            double sampleRate = (double)m_Variables["SampleRateSr"].Value;
            int actualAcquisitionPoint = (int)m_Variables["ActualAcquisitionPointsSr"].Value;
            int totalNumSlots = (int)m_Variables["totalNumSlots"].Value * 2; // Double-Chip to Single-Chip
            int measurementSlotNumber = 1;
            int measOffSet = (int)((float)m_Variables["MeasOffset"].Value * 2);
            float signalChipRate = (float)m_Variables["signalChipRate"].Value;

            // The offset must leave room for one measured slot. With totalNumSlots 8 (16 after
            // doubling), a MeasOffset of 7.5 gives 15 + 1 <= 16 and passes, while 8 gives 17 and
            // fails.
            if (totalNumSlots >= measOffSet + measurementSlotNumber)
            {
                int numberOfSlotsAnalysisMode = 0;
                // Analysis mode 1 requires DEFAULT_TOTAL_NUM_SLOTS, 16, extra slots of data, which
                // matches the 16 * 0.0016666 s that SetupTask adds to the acquisition time in that
                // mode.
                if ((int)m_Variables["analysisMode"].Value == 1)
                {
                    numberOfSlotsAnalysisMode = DEFAULT_TOTAL_NUM_SLOTS;
                }
                else
                {
                    numberOfSlotsAnalysisMode = 0;
                }

                // Example: 16 doubled slots in mode 1 give (16 + 16) * 2048 = 65536, scaled by
                // sampleRate / signalChipRate; at a ratio of 2 the capture needs 131072 points.
                int requiredPoints = (int)((totalNumSlots + numberOfSlotsAnalysisMode) * 2048 * sampleRate / signalChipRate);

                if (actualAcquisitionPoint >= requiredPoints)
                {
                    ret = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// DecidePostProcessType
        /// </summary>
        /// <returns></returns>
        private DemodPostProcessType DecidePostProcessType()
        {
            // Ver 0.0.3.6.2
            DemodPostProcessType postProcessType = DemodPostProcessType.NO_POSTPROCESS;

            // A slot-offset change takes precedence over CodeOrder or IQCombined changes, because
            // the slot-offset path also recomputes results.
            if (IsParameterChangedForSlotOffset())
            {
                postProcessType = DemodPostProcessType.CALC_RESULTS_AND_SLOT_OFFSET_UPDATE;
            }
            else if (IsParameterChangedForCalcResults())
            {
                postProcessType = DemodPostProcessType.CALC_RESULTS_ONLY;
            }
            else
            {
                postProcessType = DemodPostProcessType.NO_POSTPROCESS;
            }
            return postProcessType;
        }

        /// <summary>
        /// IsParameterChangeForCalcResults()
        /// </summary>
        /// <returns></returns>
        private bool IsParameterChangedForCalcResults()
        {
            // A difference from the baseline in either CodeOrder or IQCombined is enough to
            // request recalculation.
            bool ret = false;

            if ((CodeOrder)m_LastExecutedParameters["CodeOrder"].Value != (CodeOrder)m_Variables["CodeOrder"].Value)
            {
                ret = true;
            }

            if ((bool)m_LastExecutedParameters["IQCombined"].Value != (bool)m_Variables["IQCombined"].Value)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// IsParameterChangedForSlotOffset
        /// </summary>
        /// <returns></returns>
        private bool IsParameterChangedForSlotOffset()
        {
            bool ret = false;

            if (m_LastExecutedParameters["MeasOffset"].Value != m_Variables["MeasOffset"].Value)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// UpdateVariables
        /// </summary>
        private void UpdateVariables()
        {
            // Records the settings used in this post-process as the baseline for the next
            // comparison.
            m_LastExecutedParameters["MeasOffset"].Value = m_Variables["MeasOffset"].Value;
            m_LastExecutedParameters["CodeOrder"].Value = m_Variables["CodeOrder"].Value;
            m_LastExecutedParameters["IQCombined"].Value = m_Variables["IQCombined"].Value;
        }


        /// <summary>
        /// OnAcqDataReady
        /// </summary>
        /// <param name="source"></param>
        /// <param name="args"></param>
        protected override void OnAcqDataReady(object source, EventArgs args)
        {
            Trace.WriteLine("CDMA1xEV ModAcc.OnAcqDataReady() called");
            // Nothing is done after an abort, and completion is not raised either.
            if (!m_Aborted)
            {
                // Added starting Rev0.1.2.0
                if (m_IQAcqHandler.ErrorsAndWarnings.Count != 0)
                {
                    // The buffer holds two floats per acquisition point, clamped to the raw
                    // buffer's capacity. For example, 40000 points need 80000 floats, which are
                    // cut to MaxLength if that is smaller.
                    int acquisitionPoints = m_IQAcqHandler.ActualAcquisitionPoints * 2;

                    if (acquisitionPoints > m_iqRawDataVr.MaxLength)
                        acquisitionPoints = m_iqRawDataVr.MaxLength;

                    if ((m_IQAcqHandler == null) || (m_IQAcqHandler.DataFloat == null))
                    {
                        AssertUtil.DebugAssert(Name, false, "Acquisition fail", string.Empty, null);
                        // Result Scalars.
                        ResetBebopTracesAndScalarResults();
                        ResetTracesAndScalarResults();

                        // Upper Layer Handling
                        m_iqRawDataVr.Resize(0);

                        m_Variables["PassFail"].Value = false;

                        SafeInvokeCompletedEvent(this, EventArgs.Empty);
                        return;
                    }
                     
                    // When the acquisition reports errors, the samples are still copied and the
                    // sample rate, timing values and status bits are published. Results are then
                    // reset, PassFail is set to false and completion is raised without running any
                    // analysis.
                    m_iqRawDataVr.Resize(acquisitionPoints);

                    m_iqRawDataVr.CopyFrom((Array)m_IQAcqHandler.DataFloat, 0, 0, acquisitionPoints);


                    double sampleRate = 1 / m_IQAcqHandler.SampleInterval;
                    m_Variables["samplingFrequency"].Value = sampleRate;

                    m_Variables["ActualAcquisitionPoints"].Value = m_IQAcqHandler.ActualAcquisitionPoints;
                    m_Variables["SampleInterval"].Value = m_IQAcqHandler.SampleInterval;
                    m_Variables["ActualAcqTime"].Value = m_IQAcqHandler.ActualAcqTime;
                    m_Variables["ActualIFBW"].Value = m_IQAcqHandler.ActualIFBw;

                    ((Hashtable)m_Variables["StatusBits"].Value).Clear();
                    // StatusBits is emptied before the acquisition handler's bits are copied in,
                    // so only this acquisition's status remains.
                    EVDOMacUitilities.CopyStatusTable(m_IQAcqHandler.StatusBits, (Hashtable)m_Variables["StatusBits"].Value);

                    m_Variables["PassFail"].Value = false;


                    ResetBebopTracesAndScalarResults();
                    ResetTracesAndScalarResults();


                    SafeInvokeCompletedEvent(this, EventArgs.Empty);
                    return;
                }
                else
                {
                    // Without acquisition errors the run continues by signalling the AcqDone event
                    // on m_Thread.
                    m_Thread.SignalEvent("AcqDone");
                }
            }
        }

        /// <summary>
        /// OnBebopDone
        /// </summary>
        /// <param name="source"></param>
        /// <param name="args"></param>
        private void OnBebopDone(object source, EventArgs args)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnBebopDone()", "CDMA1xEV ModAcc");

            // Check EvmMac Status Bit

            int bebopErrorId = (int)m_Variables["Bebop Error ID"].Value;

            // Error IDs above zero are mapped through m_MacErrorTable. An entry is added only when
            // it has a status ID and that key is not already present, because Hashtable.Add throws
            // on a duplicate key.
            if (bebopErrorId > 0)
            {
                EvdoMacErrorInfo macErrInfo = m_MacErrorTable.GetErrorInfo(bebopErrorId);

                if (macErrInfo.StatusId != null)
                {
                    if (!((Hashtable)m_Variables["StatusBits"].Value).ContainsKey(macErrInfo.StatusId))
                    {
                        ((Hashtable)m_Variables["StatusBits"].Value).Add(macErrInfo.StatusId, macErrInfo.Error);
                    }
                }
            }

            // Added for Ver.0.18.0.
            m_Variables["ErrorCompositeAnalysisInSlot"].Value = m_Bebop.ErrorCompositeAnalysisInSlot;

            // Per-slot errors are copied before the success check, so they are available on
            // failure as well.
            bool bebopSlotRtn = m_Bebop.BebopSlotRtn;

            // Ver 0.1.2.4
            if (bebopSlotRtn)
            {
                // After an abort, neither results nor PassFail are changed here, but completion is
                // still raised below.
                if (!m_Aborted)
                {
                    CalculatingResults();
                    m_Variables["PassFail"].Value = true;
                }
            }
            else
            {
                // A failed slot analysis clears both the coupled results and the calculated ones,
                // slot traces included.
                ResetBebopTracesAndScalarResults();
                ResetTracesAndScalarResults();
                m_Variables["PassFail"].Value = false;
            }

            // Completion is raised on every path through this method.
            SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }


        /// <summary>
        /// ExecutePostAcqProcess()
        /// </summary>
        protected override void ExecutePostAcqProcess()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "RunBebopEngine", "RLRhoCdma1xevMac");
            // Holds m_Lock, a separate lock from the m_lock that Setup and Enabled use.
            lock (m_Lock)
            {
                // Ver 0.1.1.0
                int ActualAcquisitionPoints = m_IQAcqHandler.ActualAcquisitionPoints;

                // Two floats per acquisition point, as in OnAcqDataReady.
                int arraySegs = ActualAcquisitionPoints * 2;

                double sampleRate = 1 / m_IQAcqHandler.SampleInterval;

                double ifBw = m_IQAcqHandler.ActualIFBw;

                double triggerInterpolatorTime = m_IQAcqHandler.TriggerInterpolatorTime;

                // Verify ActualAcquisitionPoints is Sufficient.
                int requiredPoints = (int)((TotalNumSlots + 1) * 2048 * sampleRate / SignalChipRate);

                // requiredPoints, computed above from TotalNumSlots + 1 slots, is compared below
                // with ActualAcquisitionPoints, not with the clamped float count. With
                // TotalNumSlots 8 and a sample rate twice the chip rate it is 9 * 2048 * 2 = 36864
                // points.
                if (arraySegs > m_iqRawDataVr.MaxLength)
                    arraySegs = m_iqRawDataVr.MaxLength;

                // Ver 0.1.2.2
                m_iqRawDataVr.Resize(arraySegs);

                // The copy uses the clamped length, so a capture larger than the buffer is
                // truncated.
                m_iqRawDataVr.CopyFrom((Array)m_IQAcqHandler.DataFloat, 0, 0, arraySegs, true);

                // For Results and Post Process.
                m_Variables["IqRawDataVr"].Value = m_iqRawDataVr;

                // These run-state values are published before the length check, so they reflect
                // this acquisition even when the run stops short.
                m_Variables["SampleRateSr"].Value = sampleRate;
                m_Variables["ActualAcquisitionPointsSr"].Value = ActualAcquisitionPoints;
                m_Variables["IFBWSr"].Value = ifBw;
                m_Variables["TriggerInterpolatorTimeSr"].Value = triggerInterpolatorTime;


                // Too few points ends the run with PassFail false and completion raised, and the
                // handler is not run.
                if (ActualAcquisitionPoints < requiredPoints)
                {
                    m_Variables["PassFail"].Value = false;
                    SafeInvokeCompletedEvent(this, EventArgs.Empty);
                    return;
                }

                // For Bebop.
                m_Bebop.Variables["Data"].Value = m_iqRawDataVr;
                // The handler receives the unclamped point count and the measured sampling
                // frequency along with the data.
                m_Bebop.Variables["AcquisitionPoints"].Value = ActualAcquisitionPoints;
                m_Bebop.Variables["samplingFrequency"].Value = sampleRate;

                // Ver 0.1.2.4
                m_Variables["StatusBits"].Value = m_emptyTable;
                ((Hashtable)(m_Variables["StatusBits"].Value)).Clear();

                // StatusBits is replaced with m_emptyTable and emptied before analysis. After an
                // abort ProcessData is skipped, and no completion is raised from this method.
                if (!m_Aborted)
                {
                    ProcessData();
                }
            }
        }


        /// <summary>
        /// RunBebopEngineForCaptureBuffer()
        /// </summary>
        protected override void RunBebopEngineForCaptureBuffer()
        {
            // Analyses stored capture data instead of a fresh acquisition. When
            // CopyAndCheckCaptureBuffer reports failure, this method returns without starting
            // analysis.
            bool bsuccess = CopyAndCheckCaptureBuffer();
            if (bsuccess == false)
            {
                return;
            }

            // For Bebop.
            m_Bebop.Variables["Data"].Value = this.m_iqRawDataVr;
            // CaptureBuffer holds two floats per point, so its length is halved: 100000 floats
            // give 50000 points.
            m_Bebop.Variables["AcquisitionPoints"].Value = CaptureBuffer.Length / 2;
            m_Bebop.Variables["samplingFrequency"].Value = SamplingFrequency;

            if (!this.m_Aborted)
            {
                this.ProcessData();
            }
        }
        #endregion


        #region EVDO_PROTECT_METHOD

        /// <summary>
        /// CalculatingResults
        /// </summary>
        private void CalculatingResults()
        {
            // Does nothing once the run has been aborted.
            if (m_Aborted)
            {
                return;
            }

            // The per-slot collection is copied from the handler first, because
            // CalcResultsRhoRLCdma1xev.Execute works on m_Variables and StoreSlotTrace then reads
            // that collection together with IsActiveSlotVr.
            m_Variables["Bebop Result Traces by Slot"].Value = m_Bebop.Variables["Bebop Result Traces by Slot"].Value;

            CalcResultsRhoRLCdma1xev.Execute(m_Variables);
            StoreSlotTrace();
        }

        

        /// <summary>
        /// StoreSlotTrace
        /// </summary>
        private void StoreSlotTrace()
        {
            // Covers totalNumSlots * 2 slots. A totalNumSlots of 16 gives indices 0 to 31, the
            // full length of m_traces and IsActiveSlotVr.
            int totalNumSlots = (int)m_Variables["totalNumSlots"].Value * 2;
            Variables bebopTracesSlot = (Variables)m_Variables["Bebop Result Traces by Slot"].Value;

            for (int slotIndex = 0; slotIndex < totalNumSlots; slotIndex++)
            {
                // Ver 0.18.0
                if (IsActiveSlotVr[slotIndex])
                {
                    // Only active slots get new traces; holders for inactive slots keep their
                    // previous contents.
                    Variables bebopTraces = (Variables)bebopTracesSlot[slotIndex];
                    m_traces[slotIndex].StoreTracesSlot(bebopTraces);
                }
            }
        }

        /// <summary>
        /// ClearSlotTrace
        /// </summary>
        private void ClearSlotTrace()
        {


            // Uses the same doubled slot range as StoreSlotTrace, so totalNumSlots 16 clears
            // indices 0 to 31.
            int totalNumSlots = (int)m_Variables["totalNumSlots"].Value * 2;

            for (int sloltIndex = 0; sloltIndex < totalNumSlots; sloltIndex++)
            {
                m_traces[sloltIndex].ClearTracesSlot();
            }
        }
        #endregion
    }
}
