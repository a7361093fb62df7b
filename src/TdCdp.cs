/*
 * Runs a TD-SCDMA code domain power measurement around a TdBebopCdpHandler engine. Settings and
 * results are entries in m_Variables; the engine's inputs and outputs are coupled to entries with
 * the same names. Engine output is turned into per-channel, summary, EVM, power-versus-time and
 * decoded-bit results. Initialize must run before Enabled, SetupTask or any run, because it
 * creates the engine, its trace buffers, the array-backed variables and the couplings. A run goes
 * SetupTask, ExecuteTask, acquisition or CaptureBuffer hand-over, engine execution, OnBebopDone,
 * then ProcessResults. m_Lock keeps result calculation from overlapping the setters of the
 * calculating parameters.
 */
#region "Using Directives"

using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.Remoting;
using System.Threading;
using System.Collections.Generic;

using Keysight.NativeMemory.Arrays;

using Agilent.Common.MemoryManager;
using Agilent.SA.Dsp;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;
using Enums = Agilent.SA.MAC.PhysicsEnums;
using CaptureBufferEnums = Agilent.SA.MAC.CaptureBufferEnums;

#endregion

namespace Agilent.SA.MAC
{
    /// <summary>
    /// The central measurement class of the MAC Module.
    /// Provide configuration and control functionality for the onboard physics engine.
    /// </summary>
    [MacEngine("Td Measurement Class", "Measurement")]
    public class TdCdp : MacIQMeasBase
    {
        /// <summary>
        /// Guards result calculation. ExecutePostAcqProcess, ProcessResults, ReprocessResults and
        /// the Enabled setter hold it, and the setters of the calculating parameters take it, so
        /// none of those parameters can change while CalculateCdpResults reads them. C# locks are
        /// reentrant, so a second take on the same thread does not block.
        /// </summary>
        object m_Lock = new object();

        #region "Arrays and private members"

        /// <summary>
        /// Capacity bound for the raw I/Q buffer. OnAllocateArraySegments reserves twice this many
        /// floats, 6,000,000, because the acquisition copy paths take two floats per acquired
        /// point.
        /// </summary>
        const int MAX_ACQ_POINTS = 3000000;
        /// <summary>
        /// Symbol count bound. It sizes each per-symbol error, magnitude, phase and power trace at
        /// 1,000 floats, and the decision and reference point buffers at 2,000 floats.
        /// </summary>
        const int MAX_SYMBOLS = 1000;
        const int MAX_POINTS_PER_CHIP = 10;
        /// <summary>
        /// Multiplied by MAX_SYMBOLS, 10 × 1,000 = 10,000 floats, this sizes the symbol display
        /// trace and both chip power traces.
        /// </summary>
        const int MAX_POINTS_PER_SYMBOL = 10;
        const int INTERPOLATION_POINTS = 7;
        const int MAX_CHIPS = 1000;

        /// <summary>
        /// Raw samples as floats, handed to the engine through its Data variable. Both the
        /// acquisition path and the capture buffer path resize it to the number of floats actually
        /// copied before filling it.
        /// </summary>
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_iqRawDataArray = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        /// <summary>
        /// The segments below are created empty here and only get storage in
        /// OnAllocateArraySegments. ConstructArraySegmentVariables then stores each segment object
        /// itself as a variable value, so readers see the same object that is filled.
        /// </summary>
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_symbolTrace = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_symbolTraceDisp = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_chipTrace = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        /// <summary>
        /// The two Bebop traces, the EVM, magnitude and phase error traces, and the decision and
        /// reference point buffers are handed to the engine in Initialize as the arrays it writes
        /// its output into.
        /// </summary>
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_chipTraceBebop = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_symbolTraceBebop = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_iInterpolatedTraceV = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_qInterpolatedTraceV = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_iCalculatedTraceV = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_qCalculatedTraceV = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_iCalculatedFullTraceV = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_qCalculatedFullTraceV = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_vresEvmTrace = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_vresMagErrTrace = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_vresPhaseErrTrace = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_vresUnnormalizeITrace = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_vresUnnormalizeQTrace = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_vresNormalizeITrace = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_vresNormalizeQTrace = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_vresITraceDisp = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_vresQTraceDisp = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();

        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_symbolDecisionPoints = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_symbolReferencePoints = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();

        /// <summary>
        /// The engine that does the signal processing. It is created once in Initialize, with or
        /// without a BebopServer, and reused on later Initialize calls until Dispose drops it.
        /// </summary>
        TdBebopCdpHandler m_bebop;
        Hashtable m_emptyTable = new Hashtable();
        /// <summary>
        /// Kept so Dispose can detach the exact delegate that Initialize attached to the engine's
        /// Completed event.
        /// </summary>
        EventHandler m_bebopCompletedEventHandler;

        /// <summary>
        /// Result stages that CalculateCdpResults runs in order over the engine's OutputData:
        /// per-channel CDP and CDE, then the summary with its channel list, then the despread
        /// decoder bits.
        /// </summary>
        SubProcCdp m_subProcCdp;
        SubProcCdpSummary m_cdpSummarySubProc;
        SubProcDecode m_decode;

        /// <summary>
        /// These flags remember that an error was reported, so the next clean pass sends one event
        /// with null arguments to clear it. volatile makes each read see the latest write from any
        /// thread.
        /// </summary>
        volatile bool m_acqSetErrorFlag;
        volatile bool m_acqExeErrorFlag;
        volatile bool m_bebopExeErrorFlag;
        /// <summary>
        /// Maps engine error IDs to a status key, a message and a level; ProcessResults and
        /// OnBebopDone both look errors up here.
        /// </summary>
        TdMacErrorTable m_macErrorTable;
        /// <summary>
        /// Frequency response converter passed to WcdmaDemodCommon.SetupEqualizer in SetupTask. Its
        /// array segments are allocated in the same pass as this class's own.
        /// </summary>
        LteFreqChResponseConverter _lteFreqChReponseConverter;

        /// <summary>
        /// Raised with TdMacErrorEventArgs once for each I/Q acquisition error, and with null
        /// arguments when earlier errors are gone.
        /// </summary>
        public event EventHandler IQErrorReport;
        /// <summary>
        /// Raised with TdMacErrorEventArgs for an engine error, and with null arguments after the
        /// first clean run that follows an error.
        /// </summary>
        public event EventHandler BebopReport;
        
        // Class constructor.
        public TdCdp()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "MacTdCdp", "MacTdCdp");

            // The error table and the converter are built in the constructor, so they exist before
            // any allocation or result callback can reach them.
            m_macErrorTable = new TdMacErrorTable();

            CodeTimer.Timer pCodeTimer = InstrumentServiceProvider.GetService<CodeTimer.Timer>();

            // The converter is given this class's ArrayManagerObserver here and again when array
            // segments are allocated.
            _lteFreqChReponseConverter = new LteFreqChResponseConverter(ArrayManagerObserver);

        }

        #endregion

        #region "Construct/Alloc/Initialize Methods"

        ///<summary>
        /// Construct variables for the Measurement class.
        ///</summary>
        protected override void ConstructVariables()
        {

            // Zero-length defaults shared by every variable below that starts as an empty vector.
            // Having no elements, nothing can be written through them; results later replace the
            // whole value.
            int[]   ia = new int[0];
            float[] fa = new float[0];
            double[] da = new double[0];
            bool []   ba = new bool[0];

            // The base entries must exist first, because the next step overwrites the base's
            // VideoDecimation value.
            base.ConstructVariables();
            
            //Change the default video averaging dec level to 2 for better stablity in each time slot under single carrier 384Kpbs TD-SCDMA
            m_Variables["VideoDecimation"].Value = 2;    
            
            // Each key from here down to eUCCHLengthV is coupled to the engine variable of the
            // same name in ConstructRelations, with PhaseShiftV, PassFail and Bebop Error ID
            // flowing back. A renamed key must change here, in ConstructRelations and in its
            // property.
            m_Variables.Add("DisableFilterDelayTruncation", true);
            m_Variables.Add("Alpha", 0.22f);
            // The engine's SamplingFrequency is overwritten with the measured rate each time data
            // is handed over, so this 7.5e6 default only matters until the first run.
            m_Variables.Add("SamplingFrequency", 7.5e6f);
            m_Variables.Add("SignalChipRate", 1.28e6f);
            m_Variables.Add("SpectralInversion", true);
            m_Variables.Add("Enable8PSKFeatures", false);
            m_Variables.Add("EnableHSDPAFeatures", true);  
            m_Variables.Add("ModFormatIDMode", 0); 
            m_Variables.Add("ModFormatUserEntryV", ia);
            m_Variables.Add("TdscdmaSubFrameNumberUnderTest", 0); 
            m_Variables.Add("TdscdmaSubFrameUnderTest", 0); 
            // The slot under test is a string such as TS0, unlike TdTimeSlot below, which is an
            // integer used to choose the per-slot user limit.
            m_Variables.Add("TdscdmaSlotUnderTest", "TS0");  
            m_Variables.Add("TdscdmaMaxUserNum", 0); 
            m_Variables.Add("ActiveIDThresholdSettingMode", 0); 
            m_Variables.Add("ActiveIDPowerThreshold", 0.0f); 
            m_Variables.Add("TdscdmaScrambleCodeID", 0); 
            m_Variables.Add("TdscdmaBaseMidAmbleID", 0); 
            m_Variables.Add("ActiveIDMode", 0); 
            m_Variables.Add("ActiveStatusV", ia); 
            m_Variables.Add("phaseRotateEstimateFlag", true); 
            m_Variables.Add("FrequencyReference", 0); 
            m_Variables.Add("UpDnSwitchPoint", 0); 
            m_Variables.Add("TdscdmaDLPilotID", 0); 
            m_Variables.Add("EvmIncludingIQOffset", true); 
            m_Variables.Add("CompensateIQImb", false); 
            m_Variables.Add("RRCFilter", true); 
            m_Variables.Add("ReceiverMode", false); 
            m_Variables.Add("UseMultiChannelEstimator", true);  
            m_Variables.Add("MidambleShiftPowerMode", 0); 
            m_Variables.Add("MidambleShiftsCodeChannelEntryV", ia);  
            m_Variables.Add("PhaseRotateCodeChannelEntryV", fa); 
            m_Variables.Add("TdscdmaMidAmbleDerivationDirection", false);  
            m_Variables.Add("TdscdmaSubFrameBoundaryStart", 0); 
            m_Variables.Add("TdscdmaSubFrameOffset", 0); 
            m_Variables.Add("TdscdmaSOADLPilotID", 0);  
            m_Variables.Add("TdscdmaULPilotID", 0);  
            m_Variables.Add("TdscdmaRelativeTimingReference", 0);  
            // One user limit per slot, 0 to 6. CalculateCdpResults picks the one that matches
            // TdTimeSlot.
            m_Variables.Add("TdscdmaMaxUserNum0", 0);  
            m_Variables.Add("TdscdmaMaxUserNum1", 0);  
            m_Variables.Add("TdscdmaMaxUserNum2", 0);  
            m_Variables.Add("TdscdmaMaxUserNum3", 0);  
            m_Variables.Add("TdscdmaMaxUserNum4", 0);  
            m_Variables.Add("TdscdmaMaxUserNum5", 0);  
            m_Variables.Add("TdscdmaMaxUserNum6", 0);  
            m_Variables.Add("ActiveSlotThresholdIndB", 0.0f);  
            m_Variables.Add("NoPilot", false);  
            m_Variables.Add("TdscdmaMultiCarrierFilterOn", true);  
            m_Variables.Add("MidambleShiftMode", 0);  
            m_Variables.Add("MidambleShiftsUserEntryV", ia);  
            m_Variables.Add("FrameTriggerOn", false);  
            m_Variables.Add("FrameTriggerDelayInSeconds", 0.0f);  
            m_Variables.Add("CarrierFreqShiftFlag", false);  
            m_Variables.Add("CarrierFreqOffset", 0.0f);  
            m_Variables.Add("DemodAnalysisCodeLevel", 0); 
            m_Variables.Add("DemodAnalysisCodeIndex", 0);  
            m_Variables.Add("PhaseShiftV", fa);   
            m_Variables.Add("PassFail", false); 
            // The engine fills this through the reverse coupling. A value above zero makes
            // ProcessResults report the error and abandon the calculation.
            m_Variables.Add("Bebop Error ID", 0);
            m_Variables.Add("eUCCHLengthV", ia);
            // Written as 1 / SampleInterval whenever data is taken in; it stays 0 until the first
            // run.
            m_Variables.Add("SampleRate", (double)0);   

            // Equalizer options read only by SetupTask, which passes them to
            // WcdmaDemodCommon.SetupEqualizer; a change takes effect at the next setup.
            m_Variables.Add("EqualizerOn", false);
            m_Variables.Add("MirrorSpectrumOn", false);

            // Read by Initialize to choose the engine constructor. It has to be set before the
            // first Initialize, because the engine is only built while m_bebop is null.
            m_Variables.Add("BebopServer", null);
            // The calculating parameters from here to Composite take m_Lock in their setters.
            // Apart from Spread Code Length and Code Channel, they are not coupled to the engine.
            m_Variables.Add("AnalysisSubFrame", 0);
            m_Variables.Add("TdTimeSlot", 0);
            m_Variables.Add("Normalize", true);
            m_Variables.Add("Interpolation", false);
            m_Variables.Add("IQPointsOffset", 0);
            m_Variables.Add("IQPoints", 0);
            m_Variables.Add("IQRotation", false);
            m_Variables.Add("IQBackTrace", false);
            // Spread Code Length is coupled to the engine and also feeds the summary and decoder
            // stages. DispSpreadCodeLen only sets the display code length that SubProcCdp
            // receives.
            m_Variables.Add("Spread Code Length", 16);   
            m_Variables.Add("DispSpreadCodeLen", 16);     
            // Code Channel goes both to the engine and to the summary and decoder stages in
            // CalculateCdpResults.
            m_Variables.Add("Code Channel", 0);
            m_Variables.Add("Composite", true);
            // Per-code-channel result arrays, each Constants.MAX_CODE_CHANNEL long. Initialize
            // hands these same objects to SubProcCdp, so they are refilled element by element and
            // never reassigned.
            m_Variables.Add("CalculatedNormalizeCDP", new double[Constants.MAX_CODE_CHANNEL]);
            m_Variables.Add("CalculatedUnnormalizeCDP", new double[Constants.MAX_CODE_CHANNEL]);
            m_Variables.Add("CalculatedNormalizeCDE", new double[Constants.MAX_CODE_CHANNEL]);
            m_Variables.Add("CalculatedUnnormalizeCDE", new double[Constants.MAX_CODE_CHANNEL]);
            m_Variables.Add("CalculatedActiveCdFlag", new bool[Constants.MAX_CODE_CHANNEL]);
            m_Variables.Add("CalculatedCodeLength", new int[Constants.MAX_CODE_CHANNEL]);
            m_Variables.Add("CalculatedDispCDP", new double[Constants.MAX_CODE_CHANNEL]);
            m_Variables.Add("CalculatedDispCDE", new double[Constants.MAX_CODE_CHANNEL]);
            m_Variables.Add("CalculatedDispActFlag", new bool[Constants.MAX_CODE_CHANNEL]);
            m_Variables.Add("CalculatedCodeColor", new int[Constants.MAX_CODE_CHANNEL]);
            m_Variables.Add("CalculatedCodeBarWidth", new int[Constants.MAX_CODE_CHANNEL]);

            {
                // Negative infinity, int.MinValue and false mark "no result".
                // ClearAllCalculateResults repeats the same fills, so a change to one belongs in
                // both places.
                double[] array = (double[])m_Variables["CalculatedNormalizeCDP"].Value;
                for (int i = 0; i < Constants.MAX_CODE_CHANNEL; i++)
                {
                    array[i] = double.NegativeInfinity;
                }

                array = (double[])m_Variables["CalculatedUnnormalizeCDP"].Value;
                for (int i = 0; i < Constants.MAX_CODE_CHANNEL; i++)
                {
                    array[i] = double.NegativeInfinity;
                }
                array = (double[])m_Variables["CalculatedNormalizeCDE"].Value;
                for (int i = 0; i < Constants.MAX_CODE_CHANNEL; i++)
                {
                    array[i] = double.NegativeInfinity;
                }

                array = (double[])m_Variables["CalculatedUnnormalizeCDE"].Value;
                for (int i = 0; i < Constants.MAX_CODE_CHANNEL; i++)
                {
                    array[i] = double.NegativeInfinity;
                }
                
                bool[] bArray= (bool[])m_Variables["CalculatedActiveCdFlag"].Value;
                for (int i = 0; i < Constants.MAX_CODE_CHANNEL; i++)
                {
                    bArray[i] = false;
                }
                
                int[] iArray= (int[])m_Variables["CalculatedCodeLength"].Value;
                for (int i = 0; i < Constants.MAX_CODE_CHANNEL; i++)
                {
                    iArray[i] = int.MinValue;
                }
                
                array = (double[])m_Variables["CalculatedDispCDP"].Value;
                for (int i = 0; i < Constants.MAX_CODE_CHANNEL; i++)
                {
                    array[i] = double.NegativeInfinity;
                }

                array = (double[])m_Variables["CalculatedDispCDE"].Value;
                for (int i = 0; i < Constants.MAX_CODE_CHANNEL; i++)
                {
                    array[i] = double.NegativeInfinity;
                }

                bArray= (bool[])m_Variables["CalculatedDispActFlag"].Value;
                for (int i = 0; i < Constants.MAX_CODE_CHANNEL; i++)
                {
                    bArray[i] = false;
                }
                
                // Code colour starts at 7 and bar width at 1, the same values that
                // ClearAllCalculateResults restores.
                iArray= (int[])m_Variables["CalculatedCodeColor"].Value;
                for (int i = 0; i < Constants.MAX_CODE_CHANNEL; i++)
                {
                    iArray[i] = 7;
                }
                
                iArray= (int[])m_Variables["CalculatedCodeBarWidth"].Value;
                for (int i = 0; i < Constants.MAX_CODE_CHANNEL; i++)
                {
                    iArray[i] = 1;
                }
            }
            
            // Scalar results start at the same markers. CalculateCdpResults overwrites them from
            // the summary stage, and the vector results further down are replaced by whole new
            // arrays.
            m_Variables.Add("CalculatedCdpIndBm", double.NegativeInfinity);
            m_Variables.Add("CalculatedCdpIndB", double.NegativeInfinity);
            m_Variables.Add("CalculatedCdeIndBm", double.NegativeInfinity);
            m_Variables.Add("CalculatedCdeIndB", double.NegativeInfinity);
            m_Variables.Add("CalculatedNumOfActiveChannel", int.MinValue);
            m_Variables.Add("CalculatedTotalPower", double.NegativeInfinity);
            m_Variables.Add("CalculatedValueOfPeakActiveCDE", double.NegativeInfinity);
            m_Variables.Add("CalculatedLevelOfPeakActiveCDE", int.MinValue);
            m_Variables.Add("CalculatedNoOfPeakActiveCDE", int.MinValue);
            m_Variables.Add("CalculatedValueOfPeakCDE", double.NegativeInfinity);
            m_Variables.Add("CalculatedLevelOfPeakCDE", int.MinValue);
            m_Variables.Add("CalculatedNoOfPeakCDE", int.MinValue);
            m_Variables.Add("CalculatedNumUser", int.MinValue);   
            m_Variables.Add("CalculatedMidambleShift", da);   
            m_Variables.Add("CalculatedChannelListCodeLevelV", ia);   
            m_Variables.Add("CalculatedChannelListCodeIndexV", ia);    
            m_Variables.Add("CalculatedChannelListCdpInDbmV", da);    
            m_Variables.Add("CalculatedChannelListCdpInDbV", da);    
            m_Variables.Add("CalculatedChannelListCdeInDbV", da);    
            m_Variables.Add("CalculatedPhaseShiftV", fa);   
            m_Variables.Add("CalculatedActiveFlag", false);   
            m_Variables.Add("CalculatedSymbolEvmRms", double.NegativeInfinity);   
            m_Variables.Add("CalculatedSymbolEvmPk", double.NegativeInfinity);    
            m_Variables.Add("CalculatedSymbolEvmPkPos", int.MinValue);     
            m_Variables.Add("CalculatedSymbolMagRms", double.NegativeInfinity);    
            m_Variables.Add("CalculatedSymbolMagPk", double.NegativeInfinity);    
            m_Variables.Add("CalculatedSymbolMagPkPos", int.MinValue);     
            m_Variables.Add("CalculatedSymbolPhaseRms", double.NegativeInfinity);   
            m_Variables.Add("CalculatedSymbolPhasePk", double.NegativeInfinity);    
            m_Variables.Add("CalculatedSymbolPhasePkPos", int.MinValue);     
            m_Variables.Add("CalculatedModMode", int.MinValue); 
            m_Variables.Add("CalculatedCodePhaseErr", double.NegativeInfinity);    
            // Decoded bits are replaced with SubProcDecode.DeSpreadTrace after each calculation.
            m_Variables.Add("CalculatedDecoderBitsV", ba);    
            // Reset to 0 on every clear. OnBebopDone treats a value above zero after a calculation
            // as an engine error to report.
            m_Variables.Add("CalculatedError", 0);    
            // ExecuteTask uses this to choose the input: Inputs runs the I/Q acquisition, and any
            // other value processes CaptureBuffer directly.
            m_Variables.Add("DataSource", CaptureBufferEnums.DataSourceType.Inputs);   
            // Refilled on each read of IQAcquisitionTable from the acquisition handler's variable
            // table.
            m_Variables.Add("IQAcquisitionTable", null);   
            
        }

        /// <summary>
        /// Detaches the Completed handler before disabling and disposing the engine, so engine
        /// teardown can no longer call OnBebopDone. The engine reference is dropped even when
        /// disposing is false.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_bebop != null)
                {
                    m_bebop.Completed -= m_bebopCompletedEventHandler;
                    m_bebop.Enabled = false;
                    m_bebop.Dispose();
                }
            }
            m_bebop = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialize the Measurement class for access methods.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);

            // SubProcCdp writes its results straight into the variable arrays built in
            // ConstructVariables; this is why those arrays are refilled in place and never
            // replaced.
            m_subProcCdp = new SubProcCdp((double[])m_Variables["CalculatedNormalizeCDP"].Value,
                                          (double[])m_Variables["CalculatedUnnormalizeCDP"].Value,
                                          (double[])m_Variables["CalculatedNormalizeCDE"].Value,
                                          (double[])m_Variables["CalculatedUnnormalizeCDE"].Value,
                                          (bool[])m_Variables["CalculatedActiveCdFlag"].Value,
                                          (int[])m_Variables["CalculatedCodeLength"].Value,
                                          (double[])m_Variables["CalculatedDispCDP"].Value,
                                          (double[])m_Variables["CalculatedDispCDE"].Value,
                                          (bool[])m_Variables["CalculatedDispActFlag"].Value,
                                          (int[])m_Variables["CalculatedCodeColor"].Value,
                                          (int[])m_Variables["CalculatedCodeBarWidth"].Value 
                                         );
          
          
            m_cdpSummarySubProc = new SubProcCdpSummary(false);

            m_decode = new SubProcDecode();

            // Initialize the Bebop TD-CDP engine.
            if (m_bebop == null)
            {
                //If BebopServer variable has value, this object should be created with bebop server
                if (BebopServer != null)
                {
                    m_bebop = new TdBebopCdpHandler(BebopServer);
                }
                else  //Otherwise, this object should be created without bebop server
                {
                    m_bebop = new TdBebopCdpHandler();
                }                
                m_bebop.AddParentArrayManagerObserver(ArrayManagerObserver);
            }

            // Output buffers are wired on every Initialize, even when the engine already exists,
            // so the engine writes into this class's current segments.
            m_bebop.ChipTraceArray = m_chipTraceBebop;
            m_bebop.SymbolTraceArray = m_symbolTraceBebop;
            m_bebop.EvmTraceArray = m_vresEvmTrace;
            m_bebop.MagTraceArray = m_vresMagErrTrace;
            m_bebop.PhaseTraceArray = m_vresPhaseErrTrace;
            m_bebop.SymbolDesicionPointsArray = m_symbolDecisionPoints;
            m_bebop.SymbolReferencePointsArrayArray = m_symbolReferencePoints;
            m_bebop.Initialize(null);
            // Register for the bebop complete event.
            m_bebopCompletedEventHandler = EventHandlerFactory.Create(new EventHandler(this.OnBebopDone), true);
            // Completed leads to OnBebopDone, which calculates results and then raises this
            // class's own Completed event.
            m_bebop.Completed += m_bebopCompletedEventHandler;

            // Both steps depend on the engine. The array variables publish the segments wired
            // above, and the couplings reach into m_bebop.Variables, so these calls must stay
            // after the engine is created.
            ConstructArraySegmentVariables();
            ConstructRelations();
        }

        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            // Each AllocSegment reserves the maximum capacity up front, and Resize(0) leaves the
            // logical length empty. Later runs only resize within that capacity, which is why the
            // copy paths clamp to MaxLength.
            base.OnAllocateArraySegments(sender, args);

            // 6,000,000 floats: two per acquired point for up to 3,000,000 points.
            AllocSegment(m_iqRawDataArray, MAX_ACQ_POINTS * 2).Resize(0);
            AllocSegment(m_symbolTrace, MAX_SYMBOLS).Resize(0);
            AllocSegment(m_symbolTraceDisp, MAX_POINTS_PER_SYMBOL * MAX_SYMBOLS).Resize(0);
            AllocSegment(m_chipTrace, MAX_POINTS_PER_SYMBOL * MAX_SYMBOLS).Resize(0);
            AllocSegment(m_chipTraceBebop, MAX_POINTS_PER_SYMBOL * MAX_SYMBOLS).Resize(0);
            AllocSegment(m_symbolTraceBebop, MAX_SYMBOLS).Resize(0);
            AllocSegment(m_iInterpolatedTraceV, MAX_CHIPS * (INTERPOLATION_POINTS + 1)).Resize(0);
            AllocSegment(m_qInterpolatedTraceV, MAX_CHIPS * (INTERPOLATION_POINTS + 1)).Resize(0);
            AllocSegment(m_iCalculatedTraceV, MAX_CHIPS * (INTERPOLATION_POINTS + 1)).Resize(0);
            AllocSegment(m_qCalculatedTraceV, MAX_CHIPS * (INTERPOLATION_POINTS + 1)).Resize(0);
            AllocSegment(m_iCalculatedFullTraceV, MAX_CHIPS * (INTERPOLATION_POINTS + 1)).Resize(0);
            AllocSegment(m_qCalculatedFullTraceV, MAX_CHIPS * (INTERPOLATION_POINTS + 1)).Resize(0);
            AllocSegment(m_vresEvmTrace, MAX_SYMBOLS).Resize(0);
            AllocSegment(m_vresMagErrTrace, MAX_SYMBOLS).Resize(0);
            AllocSegment(m_vresPhaseErrTrace, MAX_SYMBOLS).Resize(0);
            AllocSegment(m_vresUnnormalizeITrace, MAX_SYMBOLS).Resize(0);
            AllocSegment(m_vresUnnormalizeQTrace, MAX_SYMBOLS).Resize(0);
            AllocSegment(m_vresNormalizeITrace, MAX_SYMBOLS).Resize(0);
            AllocSegment(m_vresNormalizeQTrace, MAX_SYMBOLS).Resize(0);
            AllocSegment(m_vresITraceDisp, MAX_SYMBOLS).Resize(0);
            AllocSegment(m_vresQTraceDisp, MAX_SYMBOLS).Resize(0);

            // Two floats per symbol, 2,000 in all, for decision points and for reference points.
            AllocSegment(m_symbolDecisionPoints, MAX_SYMBOLS * 2).Resize(0);
            AllocSegment(m_symbolReferencePoints, MAX_SYMBOLS * 2).Resize(0);

            // The converter's segments are allocated in the same pass, through the same observer.
            _lteFreqChReponseConverter.OnAllocateArraySegments(ArrayManagerObserver);
        }

        // Construct the ArraySegment type variables (no need to copy)
        private void ConstructArraySegmentVariables()
        {
            // Constructing copy-free measurement variables
            m_Variables.Add("CalculatedSymbolPowerVsTimeV", m_symbolTrace);
            // Each value is the segment object itself. After the engine or a result stage resizes
            // and fills it, readers of the variable see the new contents without a further
            // assignment.
            m_Variables.Add("CalculatedSymbolPowerVsTimeDispV", m_symbolTraceDisp);
            m_Variables.Add("CalculatedChipPowerVsTimeV", m_chipTrace);
            m_Variables.Add("CalculatedSymbolPowerVsTimeBebopV", m_symbolTraceBebop);
            m_Variables.Add("CalculatedChipPowerVsTimeBebopV", m_chipTraceBebop);
            
            m_Variables.Add("CalculatedITrace", m_iCalculatedTraceV);
            m_Variables.Add("CalculatedQTrace", m_qCalculatedTraceV);
            m_Variables.Add("CalculatedIFullTrace", m_iCalculatedFullTraceV);
            m_Variables.Add("CalculatedQFullTrace", m_qCalculatedFullTraceV);
            m_Variables.Add("IInterpolatedTraceV", m_iInterpolatedTraceV);
            m_Variables.Add("QInterpolatedTraceV", m_qInterpolatedTraceV);

            // These keys are added only when Initialize runs, so they are absent before that and
            // the matching properties depend on it.
            m_Variables.Add("CalculatedSymbolEvmV", m_vresEvmTrace);
            m_Variables.Add("CalculatedSymbolMagErrV", m_vresMagErrTrace);
            m_Variables.Add("CalculatedSymbolPhaseErrV", m_vresPhaseErrTrace);
            m_Variables.Add("CalculatedSymbolUnnormalizedIV", m_vresUnnormalizeITrace);
            m_Variables.Add("CalculatedSymbolUnnormalizedQV", m_vresUnnormalizeQTrace);
            m_Variables.Add("CalculatedSymbolNormalizedIV", m_vresNormalizeITrace);
            m_Variables.Add("CalculatedSymbolNormalizedQV", m_vresNormalizeQTrace);
            m_Variables.Add("CalculatedSymbolCorrectedIV", m_vresITraceDisp);
            m_Variables.Add("CalculatedSymbolCorrectedQV", m_vresQTraceDisp);

            // The decision and reference point buffers are also the ones handed to the engine,
            // which fills them.
            m_Variables.Add("SymbolDecisionPoints", m_symbolDecisionPoints);
            m_Variables.Add("SymbolReferencePoints", m_symbolReferencePoints);
            // Raw I/Q data is exposed as IqRawData, sharing the same buffer the engine reads.
            m_Variables.Add("IqRawData", m_iqRawDataArray);

        }

        // Construct all the relationships.
        private void ConstructRelations()
        {
            // Couple the TdCdp variables to underlying object.
            Utilities.CoupleVariables(m_Variables, "DisableFilterDelayTruncation", m_bebop.Variables, "DisableFilterDelayTruncation");
            // Each input coupling names this class's table first and the engine's second, under
            // the same key. The calls need m_bebop, so they run only from Initialize, after the
            // engine exists.
            Utilities.CoupleVariables(m_Variables, "Alpha", m_bebop.Variables, "Alpha");
            Utilities.CoupleVariables(m_Variables, "SamplingFrequency", m_bebop.Variables, "SamplingFrequency");
            Utilities.CoupleVariables(m_Variables, "SignalChipRate", m_bebop.Variables, "SignalChipRate");
            Utilities.CoupleVariables(m_Variables, "SpectralInversion", m_bebop.Variables, "SpectralInversion");
            Utilities.CoupleVariables(m_Variables, "Enable8PSKFeatures", m_bebop.Variables, "Enable8PSKFeatures");
            Utilities.CoupleVariables(m_Variables, "EnableHSDPAFeatures", m_bebop.Variables, "EnableHSDPAFeatures"); 
            Utilities.CoupleVariables(m_Variables, "ModFormatIDMode", m_bebop.Variables, "ModFormatIDMode");
            Utilities.CoupleVariables(m_Variables, "ModFormatUserEntryV", m_bebop.Variables, "ModFormatUserEntryV");
            Utilities.CoupleVariables(m_Variables, "TdscdmaSubFrameNumberUnderTest", m_bebop.Variables, "TdscdmaSubFrameNumberUnderTest");
            Utilities.CoupleVariables(m_Variables, "TdscdmaSubFrameUnderTest", m_bebop.Variables, "TdscdmaSubFrameUnderTest");
            Utilities.CoupleVariables(m_Variables, "TdscdmaSlotUnderTest", m_bebop.Variables, "TdscdmaSlotUnderTest");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMaxUserNum", m_bebop.Variables, "TdscdmaMaxUserNum");
            Utilities.CoupleVariables(m_Variables, "ActiveIDThresholdSettingMode", m_bebop.Variables, "ActiveIDThresholdSettingMode");
            Utilities.CoupleVariables(m_Variables, "ActiveIDPowerThreshold", m_bebop.Variables, "ActiveIDPowerThreshold");
            Utilities.CoupleVariables(m_Variables, "TdscdmaScrambleCodeID", m_bebop.Variables, "TdscdmaScrambleCodeID");
            Utilities.CoupleVariables(m_Variables, "TdscdmaBaseMidAmbleID", m_bebop.Variables, "TdscdmaBaseMidAmbleID");
            Utilities.CoupleVariables(m_Variables, "ActiveIDMode", m_bebop.Variables, "ActiveIDMode");
            Utilities.CoupleVariables(m_Variables, "ActiveStatusV", m_bebop.Variables, "ActiveStatusV");
            Utilities.CoupleVariables(m_Variables, "phaseRotateEstimateFlag", m_bebop.Variables, "phaseRotateEstimateFlag");
            Utilities.CoupleVariables(m_Variables, "FrequencyReference", m_bebop.Variables, "FrequencyReference");
            Utilities.CoupleVariables(m_Variables, "UpDnSwitchPoint", m_bebop.Variables, "UpDnSwitchPoint");
            Utilities.CoupleVariables(m_Variables, "TdscdmaDLPilotID", m_bebop.Variables, "TdscdmaDLPilotID");
            Utilities.CoupleVariables(m_Variables, "EvmIncludingIQOffset", m_bebop.Variables, "EvmIncludingIQOffset");
            Utilities.CoupleVariables(m_Variables, "CompensateIQImb", m_bebop.Variables, "CompensateIQImb");
            Utilities.CoupleVariables(m_Variables, "RRCFilter", m_bebop.Variables, "RRCFilter");
            Utilities.CoupleVariables(m_Variables, "ReceiverMode", m_bebop.Variables, "ReceiverMode");
            Utilities.CoupleVariables(m_Variables, "UseMultiChannelEstimator", m_bebop.Variables, "UseMultiChannelEstimator");
            Utilities.CoupleVariables(m_Variables, "MidambleShiftPowerMode", m_bebop.Variables, "MidambleShiftPowerMode");
            Utilities.CoupleVariables(m_Variables, "MidambleShiftsCodeChannelEntryV", m_bebop.Variables, "MidambleShiftsCodeChannelEntryV");
            Utilities.CoupleVariables(m_Variables, "PhaseRotateCodeChannelEntryV", m_bebop.Variables, "PhaseRotateCodeChannelEntryV");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMidAmbleDerivationDirection", m_bebop.Variables, "TdscdmaMidAmbleDerivationDirection");
            Utilities.CoupleVariables(m_Variables, "TdscdmaSubFrameBoundaryStart", m_bebop.Variables, "TdscdmaSubFrameBoundaryStart");
            Utilities.CoupleVariables(m_Variables, "TdscdmaSubFrameOffset", m_bebop.Variables, "TdscdmaSubFrameOffset");
            Utilities.CoupleVariables(m_Variables, "TdscdmaSOADLPilotID", m_bebop.Variables, "TdscdmaSOADLPilotID");
            Utilities.CoupleVariables(m_Variables, "TdscdmaULPilotID", m_bebop.Variables, "TdscdmaULPilotID");
            Utilities.CoupleVariables(m_Variables, "TdscdmaRelativeTimingReference", m_bebop.Variables, "TdscdmaRelativeTimingReference");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMaxUserNum0", m_bebop.Variables, "TdscdmaMaxUserNum0");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMaxUserNum1", m_bebop.Variables, "TdscdmaMaxUserNum1");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMaxUserNum2", m_bebop.Variables, "TdscdmaMaxUserNum2");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMaxUserNum3", m_bebop.Variables, "TdscdmaMaxUserNum3");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMaxUserNum4", m_bebop.Variables, "TdscdmaMaxUserNum4");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMaxUserNum5", m_bebop.Variables, "TdscdmaMaxUserNum5");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMaxUserNum6", m_bebop.Variables, "TdscdmaMaxUserNum6");
            Utilities.CoupleVariables(m_Variables, "ActiveSlotThresholdIndB", m_bebop.Variables, "ActiveSlotThresholdIndB");
            Utilities.CoupleVariables(m_Variables, "NoPilot", m_bebop.Variables, "NoPilot");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMultiCarrierFilterOn", m_bebop.Variables, "TdscdmaMultiCarrierFilterOn");
            Utilities.CoupleVariables(m_Variables, "MidambleShiftMode", m_bebop.Variables, "MidambleShiftMode");
            Utilities.CoupleVariables(m_Variables, "MidambleShiftsUserEntryV", m_bebop.Variables, "MidambleShiftsUserEntryV");
            Utilities.CoupleVariables(m_Variables, "FrameTriggerOn", m_bebop.Variables, "FrameTriggerOn");
            Utilities.CoupleVariables(m_Variables, "FrameTriggerDelayInSeconds", m_bebop.Variables, "FrameTriggerDelayInSeconds");
            Utilities.CoupleVariables(m_Variables, "CarrierFreqShiftFlag", m_bebop.Variables, "CarrierFreqShiftFlag");
            Utilities.CoupleVariables(m_Variables, "CarrierFreqOffset", m_bebop.Variables, "CarrierFreqOffset");
            Utilities.CoupleVariables(m_Variables, "DemodAnalysisCodeLevel", m_bebop.Variables, "DemodAnalysisCodeLevel");
            Utilities.CoupleVariables(m_Variables, "DemodAnalysisCodeIndex", m_bebop.Variables, "DemodAnalysisCodeIndex");
            Utilities.CoupleVariables(m_Variables, "eUCCHLengthV", m_bebop.Variables, "eUCCHLengthV");
            // These two are coupled here and also read directly by CalculateCdpResults for the
            // summary and decoder stages.
            Utilities.CoupleVariables(m_Variables, "Spread Code Length", m_bebop.Variables, "Spread Code Length");
            Utilities.CoupleVariables(m_Variables, "Code Channel", m_bebop.Variables, "Code Channel");

            // Couple the output of TdBebopCdpHandler to the TdCdp class (so for undirect access).
            Utilities.CoupleVariables(m_bebop.Variables, "PhaseShiftV", m_Variables, "PhaseShiftV");
            // Outputs reverse the argument order, putting the engine's table first. PhaseShiftV,
            // PassFail and Bebop Error ID therefore appear on this class as read-only results.
            Utilities.CoupleVariables(m_bebop.Variables, "PassFail", m_Variables, "PassFail");
            Utilities.CoupleVariables(m_bebop.Variables, "Bebop Error ID", m_Variables, "Bebop Error ID");

        }

        #endregion

        #region "Properties"

        /// <summary>
        /// Must be set before the first Initialize; a later change does not rebuild an engine that
        /// already exists.
        /// </summary>
        [Category("TdCdp BebopServer")]
        public IBebopServer BebopServer
        {
            get { return (IBebopServer)m_Variables["BebopServer"].Value; }
            set { m_Variables["BebopServer"].Value = value; }
        }

        /// <summary>
        /// The Bebop parameter properties are thin wrappers over m_Variables entries that
        /// ConstructRelations couples to the engine. Unlike the calculating parameters, their
        /// setters do not take m_Lock.
        /// </summary>
        [Category("TdCdp Bebop Parameters")]
        public bool DisableFilterDelayTruncation
        {
            get { return (bool)m_Variables["DisableFilterDelayTruncation"].Value; }
            set { m_Variables["DisableFilterDelayTruncation"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public float Alpha
        {
            get { return (float)m_Variables["Alpha"].Value; }
            set { m_Variables["Alpha"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public float SamplingFrequency
        {
            // The engine's copy is overwritten with the measured rate on every data hand-over, so
            // a value set here only holds until the next run.
            get { return (float)m_Variables["SamplingFrequency"].Value; }
            set { m_Variables["SamplingFrequency"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public float SignalChipRate
        {
            get { return (float)m_Variables["SignalChipRate"].Value; }
            set { m_Variables["SignalChipRate"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public bool SpectralInversion
        {
            get { return (bool)m_Variables["SpectralInversion"].Value; }
            set { m_Variables["SpectralInversion"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public bool Enable8PSKFeatures
        {
            get { return (bool)m_Variables["Enable8PSKFeatures"].Value; }
            set { m_Variables["Enable8PSKFeatures"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public bool EnableHSDPAFeatures
        {
            get { return (bool)m_Variables["EnableHSDPAFeatures"].Value; }
            set { m_Variables["EnableHSDPAFeatures"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int ModFormatIDMode
        {
            get { return (int)m_Variables["ModFormatIDMode"].Value; }
            set { m_Variables["ModFormatIDMode"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int[] ModFormatUserEntryV
        {
            get { return (int[])m_Variables["ModFormatUserEntryV"].Value; }
            set { m_Variables["ModFormatUserEntryV"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int TdscdmaSubFrameNumberUnderTest
        {
            get { return (int)m_Variables["TdscdmaSubFrameNumberUnderTest"].Value; }
            set { m_Variables["TdscdmaSubFrameNumberUnderTest"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int TdscdmaSubFrameUnderTest
        {
            get { return (int)m_Variables["TdscdmaSubFrameUnderTest"].Value; }
            set { m_Variables["TdscdmaSubFrameUnderTest"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public string TdscdmaSlotUnderTest
        {
            // A string key, unlike the integer TdTimeSlot that CalculateCdpResults switches on.
            get { return (string)m_Variables["TdscdmaSlotUnderTest"].Value; }
            set { m_Variables["TdscdmaSlotUnderTest"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int TdscdmaMaxUserNum
        {
            get { return (int)m_Variables["TdscdmaMaxUserNum"].Value; }
            set { m_Variables["TdscdmaMaxUserNum"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int ActiveIDThresholdSettingMode
        {
            get { return (int)m_Variables["ActiveIDThresholdSettingMode"].Value; }
            set { m_Variables["ActiveIDThresholdSettingMode"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public float ActiveIDPowerThreshold
        {
            get { return (float)m_Variables["ActiveIDPowerThreshold"].Value; }
            set { m_Variables["ActiveIDPowerThreshold"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int TdscdmaScrambleCodeID
        {
            get { return (int)m_Variables["TdscdmaScrambleCodeID"].Value; }
            set { m_Variables["TdscdmaScrambleCodeID"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int TdscdmaBaseMidAmbleID
        {
            get { return (int)m_Variables["TdscdmaBaseMidAmbleID"].Value; }
            set { m_Variables["TdscdmaBaseMidAmbleID"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int ActiveIDMode
        {
            get { return (int)m_Variables["ActiveIDMode"].Value; }
            set { m_Variables["ActiveIDMode"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int[] ActiveStatusV
        {
            get { return (int[])m_Variables["ActiveStatusV"].Value; }
            set { m_Variables["ActiveStatusV"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public bool PhaseRotateEstimateFlag
        {
            // The key starts with a lower-case letter, unlike the property name. This exact string
            // is used in ConstructVariables, ConstructRelations and CalculateCdpResults.
            get { return (bool)m_Variables["phaseRotateEstimateFlag"].Value; }
            set { m_Variables["phaseRotateEstimateFlag"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int FrequencyReference
        {
            get { return (int)m_Variables["FrequencyReference"].Value; }
            set { m_Variables["FrequencyReference"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int UpDnSwitchPoint
        {
            get { return (int)m_Variables["UpDnSwitchPoint"].Value; }
            set { m_Variables["UpDnSwitchPoint"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int TdscdmaDLPilotID
        {
            get { return (int)m_Variables["TdscdmaDLPilotID"].Value; }
            set { m_Variables["TdscdmaDLPilotID"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public bool EvmIncludingIQOffset
        {
            get { return (bool)m_Variables["EvmIncludingIQOffset"].Value; }
            set { m_Variables["EvmIncludingIQOffset"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public bool CompensateIQImb
        {
            get { return (bool)m_Variables["CompensateIQImb"].Value; }
            set { m_Variables["CompensateIQImb"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public bool RRCFilter
        {
            get { return (bool)m_Variables["RRCFilter"].Value; }
            set { m_Variables["RRCFilter"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public bool ReceiverMode
        {
            get { return (bool)m_Variables["ReceiverMode"].Value; }
            set { m_Variables["ReceiverMode"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public bool UseMultiChannelEstimator
        {
            get { return (bool)m_Variables["UseMultiChannelEstimator"].Value; }
            set { m_Variables["UseMultiChannelEstimator"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int MidambleShiftPowerMode
        {
            get { return (int)m_Variables["MidambleShiftPowerMode"].Value; }
            set { m_Variables["MidambleShiftPowerMode"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int[] MidambleShiftsCodeChannelEntryV
        {
            get { return (int[])m_Variables["MidambleShiftsCodeChannelEntryV"].Value; }
            set { m_Variables["MidambleShiftsCodeChannelEntryV"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public float[] PhaseRotateCodeChannelEntryV
        {
            get { return (float[])m_Variables["PhaseRotateCodeChannelEntryV"].Value; }
            set { m_Variables["PhaseRotateCodeChannelEntryV"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public bool TdscdmaMidAmbleDerivationDirection
        {
            get { return (bool)m_Variables["TdscdmaMidAmbleDerivationDirection"].Value; }
            set { m_Variables["TdscdmaMidAmbleDerivationDirection"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int TdscdmaSubFrameBoundaryStart
        {
            get { return (int)m_Variables["TdscdmaSubFrameBoundaryStart"].Value; }
            set { m_Variables["TdscdmaSubFrameBoundaryStart"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int TdscdmaSubFrameOffset
        {
            get { return (int)m_Variables["TdscdmaSubFrameOffset"].Value; }
            set { m_Variables["TdscdmaSubFrameOffset"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int TdscdmaSOADLPilotID
        {
            get { return (int)m_Variables["TdscdmaSOADLPilotID"].Value; }
            set { m_Variables["TdscdmaSOADLPilotID"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int TdscdmaULPilotID
        {
            get { return (int)m_Variables["TdscdmaULPilotID"].Value; }
            set { m_Variables["TdscdmaULPilotID"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int TdscdmaRelativeTimingReference
        {
            get { return (int)m_Variables["TdscdmaRelativeTimingReference"].Value; }
            set { m_Variables["TdscdmaRelativeTimingReference"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int TdscdmaMaxUserNum0
        {
            get { return (int)m_Variables["TdscdmaMaxUserNum0"].Value; }
            set { m_Variables["TdscdmaMaxUserNum0"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int TdscdmaMaxUserNum1
        {
            get { return (int)m_Variables["TdscdmaMaxUserNum1"].Value; }
            set { m_Variables["TdscdmaMaxUserNum1"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int TdscdmaMaxUserNum2
        {
            get { return (int)m_Variables["TdscdmaMaxUserNum2"].Value; }
            set { m_Variables["TdscdmaMaxUserNum2"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int TdscdmaMaxUserNum3
        {
            get { return (int)m_Variables["TdscdmaMaxUserNum3"].Value; }
            set { m_Variables["TdscdmaMaxUserNum3"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int TdscdmaMaxUserNum4
        {
            get { return (int)m_Variables["TdscdmaMaxUserNum4"].Value; }
            set { m_Variables["TdscdmaMaxUserNum4"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int TdscdmaMaxUserNum5
        {
            get { return (int)m_Variables["TdscdmaMaxUserNum5"].Value; }
            set { m_Variables["TdscdmaMaxUserNum5"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int TdscdmaMaxUserNum6
        {
            get { return (int)m_Variables["TdscdmaMaxUserNum6"].Value; }
            set { m_Variables["TdscdmaMaxUserNum6"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public float ActiveSlotThresholdIndB
        {
            get { return (float)m_Variables["ActiveSlotThresholdIndB"].Value; }
            set { m_Variables["ActiveSlotThresholdIndB"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public bool NoPilot
        {
            get { return (bool)m_Variables["NoPilot"].Value; }
            set { m_Variables["NoPilot"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public bool TDSCDMAMultiCarrierFilterOn
        {
            // The property's spelling differs from the key TdscdmaMultiCarrierFilterOn, which is
            // the name coupled to the engine.
            get { return (bool)m_Variables["TdscdmaMultiCarrierFilterOn"].Value; }
            set { m_Variables["TdscdmaMultiCarrierFilterOn"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int MidambleShiftMode
        {
            get { return (int)m_Variables["MidambleShiftMode"].Value; }
            set { m_Variables["MidambleShiftMode"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int[] MidambleShiftsUserEntryV
        {
            get { return (int[])m_Variables["MidambleShiftsUserEntryV"].Value; }
            set { m_Variables["MidambleShiftsUserEntryV"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public bool FrameTriggerOn
        {
            get { return (bool)m_Variables["FrameTriggerOn"].Value; }
            set { m_Variables["FrameTriggerOn"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public float FrameTriggerDelayInSeconds
        {
            get { return (float)m_Variables["FrameTriggerDelayInSeconds"].Value; }
            set { m_Variables["FrameTriggerDelayInSeconds"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public bool CarrierFreqShiftFlag
        {
            get { return (bool)m_Variables["CarrierFreqShiftFlag"].Value; }
            set { m_Variables["CarrierFreqShiftFlag"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public float CarrierFreqOffset
        {
            get { return (float)m_Variables["CarrierFreqOffset"].Value; }
            set { m_Variables["CarrierFreqOffset"].Value = value; }
        }

        [Category("TdEvm Bebop Parameters")]
        public int[] EUCCHLengthV
        {
            // The key is eUCCHLengthV with a lower-case first letter, matching the name coupled to
            // the engine.
            get { return (int[])m_Variables["eUCCHLengthV"].Value; }
            set { m_Variables["eUCCHLengthV"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int DemodAnalysisCodeLevel
        {
            get { return (int)m_Variables["DemodAnalysisCodeLevel"].Value; }
            set { m_Variables["DemodAnalysisCodeLevel"].Value = value; }
        }

        [Category("TdCdp Parameters")]
        public bool EqualizerOn
        {
            // Read only in SetupTask when the equalizer is configured, so a change takes effect on
            // the next setup.
            get { return (bool)m_Variables["EqualizerOn"].Value; }
            set { m_Variables["EqualizerOn"].Value = value; }
        }

        [Category("TdCdp Parameters")]
        public bool MirrorSpectrumOn
        {
            get { return (bool)m_Variables["MirrorSpectrumOn"].Value; }
            set { m_Variables["MirrorSpectrumOn"].Value = value; }
        }

        [Category("TdCdp Bebop Parameters")]
        public int DemodAnalysisCodeIndex
        {
            get { return (int)m_Variables["DemodAnalysisCodeIndex"].Value; }
            set { m_Variables["DemodAnalysisCodeIndex"].Value = value; }
        }

        [Category("TdCdp Calculating Parameters")]
        public int AnalysisSubFrame
        {
            get { return (int)m_Variables["AnalysisSubFrame"].Value; }
            // Set under m_Lock so the value cannot change partway through CalculateCdpResults.
            // ReprocessResults can then recompute with new values without a fresh acquisition.
            set { lock (m_Lock) { m_Variables["AnalysisSubFrame"].Value = value; } }
        }

        [Category("TdCdp Calculating Parameters")]
        public int TdTimeSlot
        {
            get { return (int)m_Variables["TdTimeSlot"].Value; }
            // Values 0 to 6 select TdscdmaMaxUserNum0 to TdscdmaMaxUserNum6 in
            // CalculateCdpResults. Any other value falls back to slot 0's limit with calMaxUser
            // false.
            set { lock (m_Lock) { m_Variables["TdTimeSlot"].Value = value; } }
        }

        [Category("TdCdp Calculating Parameters")]
        public bool Normalize
        {
            get { return (bool)m_Variables["Normalize"].Value; }
            // Passed to SubProcCdp as its normalize switch on each calculation, together with
            // Composite and DispSpreadCodeLen.
            set { lock (m_Lock) { m_Variables["Normalize"].Value = value; } }
        }

        [Category("TdCdp Calculating Parameters")]
        public bool Interpolation
        {
            get { return (bool)m_Variables["Interpolation"].Value; }
            set { lock (m_Lock) { m_Variables["Interpolation"].Value = value; } }
        }

        [Category("TdCdp Calculating Parameters")]
        public int IQPointsOffset
        {
            get { return (int)m_Variables["IQPointsOffset"].Value; }
            set { lock (m_Lock) { m_Variables["IQPointsOffset"].Value = value; } }
        }

        [Category("TdCdp Calculating Parameters")]
        public int IQPoints
        {
            get { return (int)m_Variables["IQPoints"].Value; }
            set { lock (m_Lock) { m_Variables["IQPoints"].Value = value; } }
        }

        [Category("TdCdp Calculating Parameters")]
        public bool IQRotation
        {
            get { return (bool)m_Variables["IQRotation"].Value; }
            set { lock (m_Lock) { m_Variables["IQRotation"].Value = value; } }
        }

        [Category("TdCdp Calculating Parameters")]
        public bool IQBackTrace
        {
            get { return (bool)m_Variables["IQBackTrace"].Value; }
            set { lock (m_Lock) { m_Variables["IQBackTrace"].Value = value; } }
        }

        [Category("TdCdp Calculating Parameters")]
        public int SpreadCodeLen
        {
            get { return (int)m_Variables["Spread Code Length"].Value; }
            // Takes m_Lock even though the key is also coupled to the engine, whose other
            // parameters are set without locking.
            set { lock (m_Lock) { m_Variables["Spread Code Length"].Value = value; } }
        }

        [Category("TdCdp Calculating Parameters")]
        public int DispSpreadCodeLen
        {
            get { return (int)m_Variables["DispSpreadCodeLen"].Value; }
            // Only sets SubProcCdp's display code length; the engine never receives it.
            set { lock (m_Lock) { m_Variables["DispSpreadCodeLen"].Value = value; } }
        }

        [Category("TdCdp Calculating Parameters")]
        public int CodeChannel
        {
            get { return (int)m_Variables["Code Channel"].Value; }
            set { lock (m_Lock) { m_Variables["Code Channel"].Value = value; } }
        }

        [Category("TdCdp Calculating Parameters")]
        public bool Composite
        {
            get { return (bool)m_Variables["Composite"].Value; }
            // Passed to SubProcCdp alongside Normalize and DispSpreadCodeLen.
            set { lock (m_Lock) { m_Variables["Composite"].Value = value; } }
        }

        [Category("TdCdp Results")]
        public float[] PhaseShiftV
        {
            // Written by the engine through the reverse coupling. CalculateCdpResults uses it as
            // the phase shift unless the estimate flag is off and ActiveIDMode and
            // MidambleShiftPowerMode are both 1.
            get { return (float[])m_Variables["PhaseShiftV"].Value; }
        }

        [Category("TdCdp Results")]
        public bool PassFail
        {
            get { return (bool)m_Variables["PassFail"].Value; }
        }

        [Category("TdCdp Results")]
        public int BebopErrorId
        {
            // Above zero means the engine failed; ProcessResults then reports the error and clears
            // results instead of calculating.
            get { return (int)m_Variables["Bebop Error ID"].Value; }
        }

        [Category("TdCdp Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> IqRawData
        {
            // Returns the live raw float buffer the engine last processed, the same object that
            // later runs refill.
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables["IqRawData"].Value; }
        }

        [Category("TdCdp Results")]
        public double SampleRate
        {
            // Equals 1 / SampleInterval of the last data taken in, and 0 before any run.
            get { return (double)m_Variables["SampleRate"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public double[] CalculatedNormalizeCDP
        {
            // Live arrays that SubProcCdp writes into; an entry holds negative infinity while no
            // result exists.
            get { return (double[])m_Variables["CalculatedNormalizeCDP"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public double[] CalculatedUnnormalizeCDP
        {
            get { return (double[])m_Variables["CalculatedUnnormalizeCDP"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public double[] CalculatedNormalizeCDE
        {
            get { return (double[])m_Variables["CalculatedNormalizeCDE"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public double[] CalculatedUnnormalizeCDE
        {
            get { return (double[])m_Variables["CalculatedUnnormalizeCDE"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public bool[] CalculatedActiveCdFlag
        {
            get { return (bool[])m_Variables["CalculatedActiveCdFlag"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public int[] CalculatedCodeLength
        {
            get { return (int[])m_Variables["CalculatedCodeLength"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public double[] CalculatedDispCDP
        {
            get { return (double[])m_Variables["CalculatedDispCDP"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public double[] CalculatedDispCDE
        {
            get { return (double[])m_Variables["CalculatedDispCDE"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public bool[] CalculatedDispActFlag
        {
            get { return (bool[])m_Variables["CalculatedDispActFlag"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public int[] CalculatedCodeColor
        {
            get { return (int[])m_Variables["CalculatedCodeColor"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public int[] CalculatedCodeBarWidth
        {
            get { return (int[])m_Variables["CalculatedCodeBarWidth"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public double CalculatedCdpIndBm
        {
            // Negative infinity until a calculation succeeds, and again after any clear.
            get { return (double)m_Variables["CalculatedCdpIndBm"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public double CalculatedCdpIndB
        {
            get { return (double)m_Variables["CalculatedCdpIndB"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public double CalculatedCdeIndBm
        {
            get { return (double)m_Variables["CalculatedCdeIndBm"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public double CalculatedCdeIndB
        {
            get { return (double)m_Variables["CalculatedCdeIndB"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public int CalculatedNumOfActiveChannel
        {
            // int.MinValue marks "no result" for the integer scalars.
            get { return (int)m_Variables["CalculatedNumOfActiveChannel"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public double CalculatedTotalPower
        {
            get { return (double)m_Variables["CalculatedTotalPower"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public double CalculatedValueOfPeakActiveCDE
        {
            get { return (double)m_Variables["CalculatedValueOfPeakActiveCDE"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public int CalculatedLevelOfPeakActiveCDE
        {
            get { return (int)m_Variables["CalculatedLevelOfPeakActiveCDE"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public int CalculatedNoOfPeakActiveCDE
        {
            get { return (int)m_Variables["CalculatedNoOfPeakActiveCDE"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public double CalculatedValueOfPeakCDE
        {
            get { return (double)m_Variables["CalculatedValueOfPeakCDE"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public int CalculatedLevelOfPeakCDE
        {
            get { return (int)m_Variables["CalculatedLevelOfPeakCDE"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public int CalculatedNoOfPeakCDE
        {
            get { return (int)m_Variables["CalculatedNoOfPeakCDE"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public int CalculatedNumUser
        {
            get { return (int)m_Variables["CalculatedNumUser"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public double[] CalculatedMidambleShift
        {
            // Vector results are replaced by whole arrays from the summary stage, and by empty
            // arrays on clear.
            get { return (double[])m_Variables["CalculatedMidambleShift"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public int[] CalculatedChannelListCodeLevelV
        {
            get { return (int[])m_Variables["CalculatedChannelListCodeLevelV"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public int[] CalculatedChannelListCodeIndexV
        {
            get { return (int[])m_Variables["CalculatedChannelListCodeIndexV"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public double[] CalculatedChannelListCdpInDbmV
        {
            get { return (double[])m_Variables["CalculatedChannelListCdpInDbmV"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public double[] CalculatedChannelListCdpInDbV
        {
            get { return (double[])m_Variables["CalculatedChannelListCdpInDbV"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public double[] CalculatedChannelListCdeInDbV
        {
            get { return (double[])m_Variables["CalculatedChannelListCdeInDbV"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public float[] CalculatedPhaseShiftV
        {
            get { return (float[])m_Variables["CalculatedPhaseShiftV"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public bool CalculatedActiveFlag
        {
            get { return (bool)m_Variables["CalculatedActiveFlag"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public double CalculatedSymbolEvmRms
        {
            get { return (double)m_Variables["CalculatedSymbolEvmRms"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public double CalculatedSymbolEvmPk
        {
            get { return (double)m_Variables["CalculatedSymbolEvmPk"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public int CalculatedSymbolEvmPkPos
        {
            get { return (int)m_Variables["CalculatedSymbolEvmPkPos"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public double CalculatedSymbolMagRms
        {
            get { return (double)m_Variables["CalculatedSymbolMagRms"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public double CalculatedSymbolMagPk
        {
            get { return (double)m_Variables["CalculatedSymbolMagPk"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public int CalculatedSymbolMagPkPos
        {
            get { return (int)m_Variables["CalculatedSymbolMagPkPos"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public double CalculatedSymbolPhaseRms
        {
            get { return (double)m_Variables["CalculatedSymbolPhaseRms"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public double CalculatedSymbolPhasePk
        {
            get { return (double)m_Variables["CalculatedSymbolPhasePk"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public int CalculatedSymbolPhasePkPos
        {
            get { return (int)m_Variables["CalculatedSymbolPhasePkPos"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public int CalculatedModMode
        {
            get { return (int)m_Variables["CalculatedModMode"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public double CalculatedCodePhaseErr
        {
            get { return (double)m_Variables["CalculatedCodePhaseErr"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> CalculatedSymbolEvmV
        {
            // Filled by the engine into the segment wired in Initialize, and cut to length 0 on
            // clear.
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables["CalculatedSymbolEvmV"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> CalculatedSymbolMagErrV
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables["CalculatedSymbolMagErrV"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> CalculatedSymbolPhaseErrV
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables["CalculatedSymbolPhaseErrV"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> CalculatedSymbolUnnormalizedIV
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables["CalculatedSymbolUnnormalizedIV"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> CalculatedSymbolUnnormalizedQV
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables["CalculatedSymbolUnnormalizedQV"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> CalculatedSymbolNormalizedIV
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables["CalculatedSymbolNormalizedIV"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> CalculatedSymbolNormalizedQV
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables["CalculatedSymbolNormalizedQV"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> CalculatedSymbolCorrectedIV
        {
            // Rebuilt by CreateIqTrace at the end of each calculation, and cut to length 0 on
            // clear.
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables["CalculatedSymbolCorrectedIV"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> CalculatedSymbolCorrectedQV
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables["CalculatedSymbolCorrectedQV"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> CalculatedSymbolPowerVsTimeV
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables["CalculatedSymbolPowerVsTimeV"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> CalculatedSymbolPowerVsTimeDispV
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables["CalculatedSymbolPowerVsTimeDispV"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> CalculatedChipPowerVsTimeV
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables["CalculatedChipPowerVsTimeV"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public bool[] CalculatedDecoderBitsV
        {
            // Replaced by SubProcDecode's DeSpreadTrace after each calculation, and by an empty
            // array on clear.
            get { return (bool[])m_Variables["CalculatedDecoderBitsV"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> CalculatedITrace
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables["CalculatedITrace"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> CalculatedQTrace
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables["CalculatedQTrace"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> CalculatedIFullTrace
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables["CalculatedIFullTrace"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> CalculatedQFullTrace
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables["CalculatedQFullTrace"].Value; }
        }

        [Category("TdCdp Calculated Results")]
        public int CalculatedError
        {
            // 0 after a clear. OnBebopDone reads it after a calculation and reports any value
            // above zero.
            get { return (int)m_Variables["CalculatedError"].Value; }
        }

        [Category("TdCdp Input/Output")]
        public CaptureBufferEnums.DataSourceType DataSource
        {
            // Chooses between running the acquisition and using CaptureBuffer in ExecuteTask.
            get { return (CaptureBufferEnums.DataSourceType)m_Variables["DataSource"].Value; }
            set { m_Variables["DataSource"].Value = value; }
        }

        [Category("TdCdp Input/Output")]
        public Hashtable IQAcquisitionTable
        {
            get
            {
                // Each read copies the acquisition handler's current table reference into the
                // variable before returning it, so the value follows the handler's table.
                m_Variables["IQAcquisitionTable"].Value = ((Variables)m_IQAcqHandler.Variables).Table;
                return (Hashtable)m_Variables["IQAcquisitionTable"].Value;
            }
        }

        [Category("TdCdp Input/Output")]
        public SingleArray CaptureBuffer { get; set; }

        /// <summary>
        /// Enable/Disable the TD-CDP measurement.  
        /// Only when the measurement is enabled it can provide the corresponding functionality.
        /// </summary>
        /// <remarks>
        /// When it's disabled, all the bebop engine will be removed.
        /// </remarks>
        public override bool Enabled
        {
            get { return m_Enabled; }
            set
            {                
                // The base and the engine are switched before the lock; resources are then
                // prepared or released under m_Lock so this cannot overlap result calculation.
                // m_bebop must already exist, so Initialize has to run first.
                base.Enabled = value;
                m_bebop.Enabled = value;
                lock (m_Lock)
                {
                    if (value == true)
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



        #region "Control Methods"

        /// <summary>
        /// When this method is called, release any temporarily allocated memory.
        /// This method is called by Enabled(False).
        /// </summary>
        public override void ReleaseResources()
        {
            // Releases the Bebop TD-CDP engine resources if it was created.
            m_bebop.ReleaseResources();

            // After the engine releases its resources, traces and scalars go back to their "no
            // result" values.
            ResetTracesAndScalarResults();
        }

        /// <summary>
        /// When this method is called, prepare and allocate memory for arrays.
        /// This method is called by Enabled(True).
        /// </summary>
        public override void PrepareResources()
        {
            //Prepare the resources for the Bebop TD-CDP engine.
            m_bebop.PrepareResources();

            // Create the arrays that  now exist with the size of 0.
            m_iqRawDataArray.Resize(0);
            // Only the logical lengths drop to zero; the capacity reserved in
            // OnAllocateArraySegments stays.
            m_symbolTrace.Resize(0);
            m_symbolTraceDisp.Resize(0);
            m_chipTrace.Resize(0);
            m_chipTraceBebop.Resize(0);
            m_symbolTraceBebop.Resize(0);
            m_iInterpolatedTraceV.Resize(0);
            m_qInterpolatedTraceV.Resize(0);
            m_iCalculatedTraceV.Resize(0);
            m_qCalculatedTraceV.Resize(0);
            m_iCalculatedFullTraceV.Resize(0);
            m_qCalculatedFullTraceV.Resize(0);
            m_vresEvmTrace.Resize(0);
            m_vresMagErrTrace.Resize(0);
            m_vresPhaseErrTrace.Resize(0);
            m_vresUnnormalizeITrace.Resize(0);
            m_vresUnnormalizeQTrace.Resize(0);
            m_vresNormalizeITrace.Resize(0);
            m_vresNormalizeQTrace.Resize(0);
            m_vresITraceDisp.Resize(0);
            m_vresQTraceDisp.Resize(0);
            m_symbolDecisionPoints.Resize(0);
            m_symbolReferencePoints.Resize(0);
        }

        private void ResetTracesAndScalarResults()
        {
            ClearAllCalculateResults();
        }

        #endregion

        #region "Run Methods"

        /// <summary>
        /// Take care of any setup required to begin the measurement
        /// </summary>
        protected override void SetupTask()
        {           
            // The user's trigger settings are saved so they can be restored once the base setup
            // has taken the adjusted values.
            Enums.TriggerSource trigSource = (Enums.TriggerSource)m_Variables["TriggerSource"].Value;
            bool trigDelayState = (bool)m_Variables["TriggerDelayState"].Value;
            double trigDelay = (double)m_Variables["TriggerDelay"].Value;
            
            // With any trigger other than Free, the delay given to the acquisition moves 100
            // microseconds earlier. For example, a delay of 0.0005 s with delay on becomes 0.0004
            // s; with delay off, the state is forced on at -0.0001 s.
            if (trigSource != Enums.TriggerSource.Free)
            {
                if (trigDelayState == true)
                {
                    m_Variables["TriggerDelay"].Value = trigDelay - 0.0001;
                }
                else
                {
                    m_Variables["TriggerDelayState"].Value = true;
                    m_Variables["TriggerDelay"].Value = -0.0001;
                }
            }            

            // The base setup runs while the adjusted delay is in place.
            base.SetupTask();
            // The acquisition has taken the adjusted delay; the delay set is put back, so the next
            // run leads the trigger by 100 microseconds again, not by another 100.
            m_Variables["TriggerDelayState"].Value = trigDelayState;
            m_Variables["TriggerDelay"].Value = trigDelay;
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetupTask", "MacTdCdp");

            //IQ_Acquisition block.
            EventHelper.SafeInvokeEvent(IQErrorReport, this, null);
            // A null-argument IQErrorReport has just cleared earlier reports. PreviewSettings then
            // collects setting errors, and each one is raised as its own event.
            m_IQAcqHandler.PreviewSettings();
            ReportIQSetErrors(m_IQAcqHandler.ErrorsAndWarnings);

            // Setup the Bebop TD-CDP engine.
            m_bebop.Setup();
            // The equalizer is set up after the engine, from EqualizerOn and MirrorSpectrumOn,
            // with 1 / SampleInterval as the rate.
            WcdmaDemodCommon.SetupEqualizer(EqualizerOn, PlatformDatabase, m_IQAcqHandler,
                _lteFreqChReponseConverter, 1.0 / SampleInterval, MirrorSpectrumOn);
        }

        protected override void AbortTask()
        {
            // The engine is aborted after the base; the null check covers an abort that comes
            // after Dispose.
            base.AbortTask();
            if (m_bebop != null)
            {
                m_bebop.Abort();
            }
        }

        /// <summary>
        /// Use the physics engine to execute the TD-CDP measurement.  
        /// </summary>
        protected override void ExecuteTask()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask", "MacTdCdp");

            // Nothing starts once the run is aborted.
            if (!m_Aborted)
            {
                if (DataSource == CaptureBufferEnums.DataSourceType.Inputs)
                {
                    // The acquisition's completion comes back through OnAcqDataReady.
                    m_IQAcqHandler.Execute();
                }
                else
                {
                    // The capture buffer path runs on this thread, inside ExecuteTask, up to
                    // starting the engine.
                    RunBebopEngineForCaptureBuffer();
                }
            }
            
        }
        
        /// <summary>
        /// Use the physics engine to process data.
        /// </summary>
        private void ProcessData()
        {
            if (!m_Aborted)
            {
                // The engine's Completed event, tied to OnBebopDone, carries the run on from here.
                m_bebop.Execute();
            }
        }

        /// <summary>
        /// Use the physics engine to process data.
        /// </summary>
        private void CalculateCdpResults()
        {
            if (!m_Aborted)
            {
                // Example: TdTimeSlot 3 uses TdscdmaMaxUserNum3 with calMaxUser true, while
                // TdTimeSlot 7 or -1 reads TdscdmaMaxUserNum0 with calMaxUser false. The CDP,
                // summary, EVM, power-versus-time and decode stages all receive calMaxUser.
                int timeSlot = (int)m_Variables["TdTimeSlot"].Value;               
                int maxUsers;
                bool calMaxUser;
                switch (timeSlot)
                {
                    case 0:
                        maxUsers = (int)m_Variables["TdscdmaMaxUserNum0"].Value;
                        calMaxUser = true;
                        break;
                        
                    case 1:
                        maxUsers = (int)m_Variables["TdscdmaMaxUserNum1"].Value;
                        calMaxUser = true;
                        break; 
                       
                    case 2:
                        maxUsers = (int)m_Variables["TdscdmaMaxUserNum2"].Value;
                        calMaxUser = true;
                        break;
                        
                    case 3:
                        maxUsers = (int)m_Variables["TdscdmaMaxUserNum3"].Value;
                        calMaxUser = true;
                        break;
                        
                    case 4:
                        maxUsers = (int)m_Variables["TdscdmaMaxUserNum4"].Value;
                        calMaxUser = true;
                        break;
                        
                    case 5:
                        maxUsers = (int)m_Variables["TdscdmaMaxUserNum5"].Value;
                        calMaxUser = true;
                        break;
                        
                    case 6:
                        maxUsers = (int)m_Variables["TdscdmaMaxUserNum6"].Value;
                        calMaxUser = true;
                        break;

                    default:
                        maxUsers = (int)m_Variables["TdscdmaMaxUserNum0"].Value;
                        calMaxUser = false;
                        break;
                        
                }

                // The per-channel stage is cleared and given Normalize, Composite and
                // DispSpreadCodeLen before it computes from the engine's OutputData.
                m_subProcCdp.ClearResults();

                m_subProcCdp.SetCalcParam((bool)m_Variables["Normalize"].Value,
                                          (bool)m_Variables["Composite"].Value,
                                          (int)m_Variables["DispSpreadCodeLen"].Value
                                         );
                m_subProcCdp.CalcResults(calMaxUser, m_bebop.OutputData);

                m_cdpSummarySubProc.ClearResults();

                float[] phaseShift;
                // Chooses the phase shift. With estimation on, the engine's PhaseShiftV is used.
                // With it off, the user's PhaseRotateCodeChannelEntryV is used only when
                // ActiveIDMode and MidambleShiftPowerMode are both 1; otherwise PhaseShiftV again.
                if((bool)m_Variables["phaseRotateEstimateFlag"].Value == true)
                {
                    phaseShift = (float[])m_Variables["PhaseShiftV"].Value;
                }
                else
                {
                    if (((int)m_Variables["ActiveIDMode"].Value == 1)&&((int)m_Variables["MidambleShiftPowerMode"].Value == 1))
                    {
                        phaseShift = (float[])m_Variables["PhaseRotateCodeChannelEntryV"].Value;
                    }
                    else
                    {
                        phaseShift = (float[])m_Variables["PhaseShiftV"].Value;
                    }
                }
                
                // The summary stage gets the spread code length, code channel, slot, user limit,
                // analysis subframe and the chosen phase shifts.
                m_cdpSummarySubProc.SetCalcParam((int)m_Variables["Spread Code Length"].Value,
                                                 (int)m_Variables["Code Channel"].Value,
                                                 timeSlot,
                                                 maxUsers,
                                                 (int)m_Variables["AnalysisSubFrame"].Value,
                                                 phaseShift
                                                );


                m_cdpSummarySubProc.CalcResults(calMaxUser, m_bebop.OutputData);
                
                // Summary results are copied out one by one; the vector results replace the
                // previous arrays outright.
                m_Variables["CalculatedCdpIndBm"].Value = m_cdpSummarySubProc.SresCdpIndBm;
                m_Variables["CalculatedCdpIndB"].Value = m_cdpSummarySubProc.SresCdpIndB;
                m_Variables["CalculatedCdeIndBm"].Value = m_cdpSummarySubProc.SresCdeIndBm;
                m_Variables["CalculatedCdeIndB"].Value = m_cdpSummarySubProc.SresCdeIndB;
                m_Variables["CalculatedNumOfActiveChannel"].Value = m_cdpSummarySubProc.SresNumOfActiveChannel;
                m_Variables["CalculatedTotalPower"].Value = m_cdpSummarySubProc.SresTotalPower;
                m_Variables["CalculatedValueOfPeakActiveCDE"].Value = m_cdpSummarySubProc.SresValueOfPeakActiveCDE;
                m_Variables["CalculatedLevelOfPeakActiveCDE"].Value = m_cdpSummarySubProc.SresLevelOfPeakActiveCDE;
                m_Variables["CalculatedNoOfPeakActiveCDE"].Value = m_cdpSummarySubProc.SresNoOfPeakActiveCDE;
                m_Variables["CalculatedValueOfPeakCDE"].Value = m_cdpSummarySubProc.SresValueOfPeakCDE;
                m_Variables["CalculatedLevelOfPeakCDE"].Value = m_cdpSummarySubProc.SresLevelOfPeakCDE;
                m_Variables["CalculatedNoOfPeakCDE"].Value = m_cdpSummarySubProc.SresNoOfPeakCDE;
                m_Variables["CalculatedNumUser"].Value = m_cdpSummarySubProc.SresNumUser;
                m_Variables["CalculatedMidambleShift"].Value = m_cdpSummarySubProc.VresMidambleShift;
                m_Variables["CalculatedChannelListCodeLevelV"].Value = m_cdpSummarySubProc.VresCodeLevel;
                m_Variables["CalculatedChannelListCodeIndexV"].Value = m_cdpSummarySubProc.VresCodeIndex;
                m_Variables["CalculatedChannelListCdpInDbmV"].Value = m_cdpSummarySubProc.VresCdpInDbm;
                m_Variables["CalculatedChannelListCdpInDbV"].Value = m_cdpSummarySubProc.VresCdpInDb;
                m_Variables["CalculatedChannelListCdeInDbV"].Value = m_cdpSummarySubProc.VresCdeInDb;
                m_Variables["CalculatedPhaseShiftV"].Value = m_cdpSummarySubProc.VresPhaseShiftForChannel;
                m_Variables["CalculatedActiveFlag"].Value = m_cdpSummarySubProc.ActiveFlag;


                // Unlike the summary stage, these stages are handed m_Variables itself, so their
                // results are not copied out here.
                SubProcChannelEvm.CalcResults(calMaxUser, m_bebop.OutputData, m_Variables);

                SubProcSpvt.CalcResults(calMaxUser, 1, m_bebop.OutputData, m_Variables);

                // Decoding uses the coupled spread code length and code channel, and its despread
                // trace replaces CalculatedDecoderBitsV.
                m_decode.CalcResults(calMaxUser, (int)m_Variables["Spread Code Length"].Value, (int)m_Variables["Code Channel"].Value, 
                                            m_bebop.OutputData);
                m_Variables["CalculatedDecoderBitsV"].Value = m_decode.DeSpreadTrace;

                SubProcPolarTraceArraymanager.CreateIqTrace(m_vresITraceDisp, m_vresQTraceDisp, m_Variables);
            }

        }

        /// <summary>
        /// Restores the calculated results to their "no result" values. Per-channel arrays are
        /// overwritten in place, so they stay the objects SubProcCdp holds. Scalars go to negative
        /// infinity or int.MinValue, vector results become empty arrays, CalculatedError becomes 0,
        /// and result traces drop to length 0.
        /// </summary>
        private void ClearAllCalculateResults()
        {
            double[] doubleArray = {};
            int[] intArray = {};
            bool[] bArray = {};
            float[] floatArray = {};
            double[] emptyDoubleArray = {};
            int[] emptyIntArray = {};
            bool[] emptyBoolArray = {};

            doubleArray = (double[])m_Variables["CalculatedNormalizeCDP"].Value;
            for (int i = 0; i < Constants.MAX_CODE_CHANNEL; i++)
            {
                doubleArray[i] = double.NegativeInfinity;
            }

            doubleArray = (double[])m_Variables["CalculatedUnnormalizeCDP"].Value;
            for (int i = 0; i < Constants.MAX_CODE_CHANNEL; i++)
            {
                doubleArray[i] = double.NegativeInfinity;
            }
            doubleArray = (double[])m_Variables["CalculatedNormalizeCDE"].Value;
            for (int i = 0; i < Constants.MAX_CODE_CHANNEL; i++)
            {
                doubleArray[i] = double.NegativeInfinity;
            }

            doubleArray = (double[])m_Variables["CalculatedUnnormalizeCDE"].Value;
            for (int i = 0; i < Constants.MAX_CODE_CHANNEL; i++)
            {
                doubleArray[i] = double.NegativeInfinity;
            }

            bArray = (bool[]  )m_Variables["CalculatedActiveCdFlag"].Value;
            for (int i = 0; i < Constants.MAX_CODE_CHANNEL; i++)
            {
                bArray[i] = false;
            }
            
            intArray = (int[]   )m_Variables["CalculatedCodeLength"].Value;
            for (int i = 0; i < Constants.MAX_CODE_CHANNEL; i++)
            {
                intArray[i] = int.MinValue;
            }
            
            doubleArray = (double[])m_Variables["CalculatedDispCDP"].Value;
            for (int i = 0; i < Constants.MAX_CODE_CHANNEL; i++)
            {
                doubleArray[i] = double.NegativeInfinity;
            }

            doubleArray = (double[])m_Variables["CalculatedDispCDE"].Value;
            for (int i = 0; i < Constants.MAX_CODE_CHANNEL; i++)
            {
                doubleArray[i] = double.NegativeInfinity;
            }

            bArray = (bool[]  )m_Variables["CalculatedDispActFlag"].Value;
            for (int i = 0; i < Constants.MAX_CODE_CHANNEL; i++)
            {
                bArray[i] = false;
            }
            
            intArray = (int[]   )m_Variables["CalculatedCodeColor"].Value;
            for (int i = 0; i < Constants.MAX_CODE_CHANNEL; i++)
            {
                intArray[i] = 7;
            }
            
            intArray = (int[]   )m_Variables["CalculatedCodeBarWidth"].Value;
            for (int i = 0; i < Constants.MAX_CODE_CHANNEL; i++)
            {
                intArray[i] = 1;
            }

            m_Variables["CalculatedCdpIndBm"].Value = double.NegativeInfinity;
            m_Variables["CalculatedCdpIndB"].Value = double.NegativeInfinity;
            m_Variables["CalculatedCdeIndBm"].Value = double.NegativeInfinity;
            m_Variables["CalculatedCdeIndB"].Value = double.NegativeInfinity;
            m_Variables["CalculatedNumOfActiveChannel"].Value = int.MinValue;
            m_Variables["CalculatedTotalPower"].Value = double.NegativeInfinity;
            m_Variables["CalculatedValueOfPeakActiveCDE"].Value = double.NegativeInfinity;
            m_Variables["CalculatedLevelOfPeakActiveCDE"].Value = int.MinValue;
            m_Variables["CalculatedNoOfPeakActiveCDE"].Value = int.MinValue;
            m_Variables["CalculatedValueOfPeakCDE"].Value = double.NegativeInfinity;
            m_Variables["CalculatedLevelOfPeakCDE"].Value = int.MinValue;
            m_Variables["CalculatedNoOfPeakCDE"].Value = int.MinValue;
            m_Variables["CalculatedNumUser"].Value = int.MinValue;
            // Empty arrays are shared among several result keys; with no elements, nothing written
            // through one key can appear through another.
            m_Variables["CalculatedMidambleShift"].Value = emptyDoubleArray;
            m_Variables["CalculatedChannelListCodeLevelV"].Value = emptyIntArray;
            m_Variables["CalculatedChannelListCodeIndexV"].Value = emptyIntArray;
            m_Variables["CalculatedChannelListCdpInDbmV"].Value = emptyDoubleArray;
            m_Variables["CalculatedChannelListCdpInDbV"].Value = emptyDoubleArray;
            m_Variables["CalculatedChannelListCdeInDbV"].Value = emptyDoubleArray;
            m_Variables["CalculatedPhaseShiftV"].Value = floatArray;
            m_Variables["CalculatedActiveFlag"].Value = false;
            m_Variables["CalculatedSymbolEvmRms"].Value = double.NegativeInfinity;
            m_Variables["CalculatedSymbolEvmPk"].Value = double.NegativeInfinity;
            m_Variables["CalculatedSymbolEvmPkPos"].Value = int.MinValue;
            m_Variables["CalculatedSymbolMagRms"].Value = double.NegativeInfinity;
            m_Variables["CalculatedSymbolMagPk"].Value = double.NegativeInfinity;
            m_Variables["CalculatedSymbolMagPkPos"].Value = int.MinValue;
            m_Variables["CalculatedSymbolPhaseRms"].Value = double.NegativeInfinity;
            m_Variables["CalculatedSymbolPhasePk"].Value = double.NegativeInfinity;
            m_Variables["CalculatedSymbolPhasePkPos"].Value = int.MinValue;
            m_Variables["CalculatedModMode"].Value = int.MinValue;
            m_Variables["CalculatedCodePhaseErr"].Value = double.NegativeInfinity;
            m_Variables["CalculatedDecoderBitsV"].Value = emptyBoolArray;
            m_Variables["CalculatedError"].Value = 0;

            // Result traces lose only their logical length; their reserved capacity stays for the
            // next run.
            m_vresEvmTrace.Resize(0);
            m_vresMagErrTrace.Resize(0);
            m_vresPhaseErrTrace.Resize(0);
            m_vresUnnormalizeITrace.Resize(0);
            m_vresUnnormalizeQTrace.Resize(0);
            m_vresNormalizeITrace.Resize(0);
            m_vresNormalizeQTrace.Resize(0);
            m_vresITraceDisp.Resize(0);
            m_vresQTraceDisp.Resize(0);
            m_symbolTrace.Resize(0);
            m_symbolTraceDisp.Resize(0);
            m_chipTrace.Resize(0);
            m_symbolTraceBebop.Resize(0);
            m_chipTraceBebop.Resize(0);
            m_iCalculatedTraceV.Resize(0);
            m_qCalculatedTraceV.Resize(0);
            m_iCalculatedFullTraceV.Resize(0);
            m_qCalculatedFullTraceV.Resize(0);

        }

        #endregion

        #region "Event Handlers"

        /// <summary>
        /// Handler that executes when the underling IQAcquisitionHandler completes.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="args"></param>
        protected override void OnAcqDataReady(object source, EventArgs args)
        {
            //Trace
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnAcqDataReady", "MacTdCdp");

            //Start to process data by Bebop TD-CDP engine if the underling IQAcquisitionHandler completes without errors,otherwise stop the process ,clear all the result information and invoke the completed event .
            if (!m_Aborted)
            {
                // Execution errors are reported first, one IQErrorReport each. A clean acquisition
                // instead sends one null-argument event if earlier reports are still standing.
                ReportIQExeErrors(m_IQAcqHandler.ErrorsAndWarnings);
                // When the acquisition returns errors or warnings, the run ends in this branch:
                // the engine is not executed, results are cleared and Completed fires. With none,
                // AcqDone is signalled on m_Thread and processing continues from there.
                if (m_IQAcqHandler.ErrorsAndWarnings.Count > 0)
                {
                    // Copy data from the acquisition into my iqDataArray.
                    // Copy only what was returned (as opposed to only taking 60usec point) to allow flexibility in the acquisition.
                    int copyPts = m_IQAcqHandler.ActualAcquisitionPoints * 2;
                    if (copyPts > m_iqRawDataArray.MaxLength)
                        copyPts = m_iqRawDataArray.MaxLength;

                    if (m_IQAcqHandler == null || m_IQAcqHandler.DataFloat == null)
                    {
                        m_iqRawDataArray.Resize(0);

                        // Clear the existing results if any.
                        m_bebop.ClearAllResults();
                        // do same as above for all traces and scalars.
                        ClearAllCalculateResults();

                        // Prepare event arguments and fire the done event.           
                        SafeInvokeCompletedEvent(this, EventArgs.Empty);
                        return;
                    }

                    m_iqRawDataArray.Resize(copyPts);
                    m_iqRawDataArray.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, copyPts, true);

                    // Calculate variables from the data.
                    double sampleRate = 1.0 / m_IQAcqHandler.SampleInterval;                  
                    // Setting the calculated variables.
                    m_Variables["SampleRate"].Value = sampleRate;
                    // Acquisition metadata is published on this branch too, even though no results
                    // will be calculated.
                    m_Variables["ActualAcquisitionPoints"].Value = m_IQAcqHandler.ActualAcquisitionPoints;
                    m_Variables["SampleInterval"].Value = m_IQAcqHandler.SampleInterval;
                    m_Variables["ActualAcqTime"].Value = m_IQAcqHandler.ActualAcqTime;
                    m_Variables["ActualIFBW"].Value = m_IQAcqHandler.ActualIFBw;
                    ((Hashtable)m_Variables["StatusBits"].Value).Clear();
                    // Status bits are cleared and refilled from the handler, so they describe only
                    // this acquisition.
                    TdMacUitilities.CopyStatusTable(m_IQAcqHandler.StatusBits, (Hashtable)m_Variables["StatusBits"].Value);

                    // Clear the existing results if any.
                    m_bebop.ClearAllResults();
                    // do same as above for all traces and scalars.
                    ClearAllCalculateResults();

                    // Prepare event arguments and fire the done event.           
                    SafeInvokeCompletedEvent(this, EventArgs.Empty);
                }
                else
                {
                    m_Thread.SignalEvent("AcqDone");
                }
            }
        }

        /// <summary>
        /// Copies acquired samples into the raw buffer, publishes the sample rate and acquisition
        /// metadata, points the engine at the data and starts it, all under m_Lock. A missing
        /// handler or sample array instead clears results and completes.
        /// </summary>
        protected override void ExecutePostAcqProcess()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecutePostAcqProcess", "TdCdp");
            //Skip ExecutePostAcqProcess() if the measurement has been aborted.
            if (m_Aborted)
            {
                return;
            }

            // Holding m_Lock stops the calculating parameters from changing during hand-over. If
            // the engine raises Completed on this thread, the reentrant lock lets ProcessResults
            // take it again.
            lock (m_Lock)
            {
                // Copy data from the acquisition into my iqDataArray.
                // Copy only what was returned (as opposed to only taking 60usec point) to allow flexibility in the acquisition.
                int copyPts = m_IQAcqHandler.ActualAcquisitionPoints * 2;
                // Clamped to the raw buffer's capacity. With a MaxLength of 6,000,000, an
                // acquisition of 4,000,000 points (8,000,000 floats) keeps the first 6,000,000
                // floats.
                if (copyPts > m_iqRawDataArray.MaxLength)
                    copyPts = m_iqRawDataArray.MaxLength;

                if (m_IQAcqHandler == null || m_IQAcqHandler.DataFloat == null)
                {
                    m_iqRawDataArray.Resize(0);

                    // Clear the existing results if any.
                    m_bebop.ClearAllResults();
                    // do same as above for all traces and scalars.
                    ClearAllCalculateResults();

                    // Prepare event arguments and fire the done event.           
                    SafeInvokeCompletedEvent(this, EventArgs.Empty);
                    return;
                }
                
                m_iqRawDataArray.Resize(copyPts);
                m_iqRawDataArray.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, copyPts, true);

                // Calculate variables from the data.
                double sampleRate = 1.0 / m_IQAcqHandler.SampleInterval;
                // Setting the calculated variables.
                m_Variables["SampleRate"].Value = sampleRate;
                m_Variables["ActualAcquisitionPoints"].Value = m_IQAcqHandler.ActualAcquisitionPoints;
                m_Variables["SampleInterval"].Value = m_IQAcqHandler.SampleInterval;
                m_Variables["ActualAcqTime"].Value = m_IQAcqHandler.ActualAcqTime;
                m_Variables["ActualIFBW"].Value = m_IQAcqHandler.ActualIFBw;
                ((Hashtable)m_Variables["StatusBits"].Value).Clear();
                // Status bits are rebuilt from this acquisition; OnBebopDone and ProcessResults
                // may add engine error bits to them afterwards.
                TdMacUitilities.CopyStatusTable(m_IQAcqHandler.StatusBits, (Hashtable)m_Variables["StatusBits"].Value);

                // The engine reads the raw buffer through its Data variable and gets the measured
                // rate as a float; for example, a SampleInterval of 1/7.5e6 s gives 7.5e6. This
                // replaces any user SamplingFrequency.
                m_bebop.Variables["Data"].Value = m_iqRawDataArray;
                m_bebop.Variables["SamplingFrequency"].Value = (float)sampleRate;

                // Checked again because an abort may have arrived while the data was being copied.
                if (!m_Aborted)
                {
                    ProcessData();
                }

            }
        }

        /// <summary>
        /// Execute the I/Q processing for TDS-CDMA with CaptureBuffer as input.
        /// </summary>
        private void RunBebopEngineForCaptureBuffer()
        {
            // A null or empty buffer clears results and fires Completed without running the
            // engine.
            if (CaptureBuffer == null || CaptureBuffer.Length == 0)
            {
                // Clear the existing results if any.
                m_bebop.ClearAllResults();
                // do same as above for all traces and scalars.
                ClearAllCalculateResults();

                // Prepare event arguments and fire the done event.           
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
                return;
            }

            // The capture buffer length counts floats directly, not points, and is clamped to the
            // raw buffer's capacity.
            int copyPts = CaptureBuffer.Length;
            if (copyPts > m_iqRawDataArray.MaxLength)
                copyPts = m_iqRawDataArray.MaxLength;

            m_iqRawDataArray.Resize(copyPts);
            for (int i = 0; i < copyPts; i++)
            {
                // Element-by-element copy with a cast to float.
                m_iqRawDataArray[i] = (float)CaptureBuffer[i];
            }

            // Calculate variables from the data.
            double sampleRate = 1.0 / (double)m_Variables["SampleInterval"].Value;
            // Setting the calculated variables.
            m_Variables["SampleRate"].Value = sampleRate;
            ((Hashtable)m_Variables["StatusBits"].Value).Clear();
            
            // The rate comes from the stored SampleInterval variable, not from an acquisition, so
            // it has to describe the captured data already; for example, 1/7.5e6 s gives 7.5e6.
            m_bebop.Variables["Data"].Value = m_iqRawDataArray;
            m_bebop.Variables["SamplingFrequency"].Value = (float)sampleRate;
            

            if(!m_Aborted)
            {
                ProcessData();
            }       
         
        }

        /// <summary>
        /// Handler that executes when the underling TdBebopCdpHandler completes.
        /// </summary> 
        private void OnBebopDone(object source, System.EventArgs args)
        {
            int bebopError = (int)m_Variables["Bebop Error ID"].Value;
            TdMacErrorInfo errorInfo;
            bool bebopNoErrorFlag = true;

            // A false result covers both an engine error, already reported and cleared, and an
            // abort; either way Completed fires with no further checks.
            if (!this.ProcessResults())
            {               
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
                return;
            }

            // After a successful calculation, CalculatedError from the result stages is checked. A
            // value above zero adds its status bit when one is mapped, raises BebopReport with
            // details and sets the error flag.
            bebopError = (int)m_Variables["CalculatedError"].Value;
            if (bebopError > 0)
            {
                bebopNoErrorFlag = false;
                errorInfo = m_macErrorTable.GetErrorInfo(bebopError);
                if (errorInfo.StatusId != null)
                {
                    ((Hashtable)m_Variables["StatusBits"].Value).Add(errorInfo.StatusId, errorInfo.Error);
                }
                TdMacErrorEventArgs args1 = new TdMacErrorEventArgs(bebopError, errorInfo.Error, errorInfo.Level);
                EventHelper.SafeInvokeEvent(BebopReport, this, args1);
                this.m_bebopExeErrorFlag = true;
            }

            // A clean run after an earlier engine error raises one BebopReport with null arguments
            // and resets the flag.
            if (bebopNoErrorFlag && this.m_bebopExeErrorFlag)
            {
                EventHelper.SafeInvokeEvent(BebopReport, this, null);
                this.m_bebopExeErrorFlag = false;
            }

            // Prepare event arguments and fire the done event.           
            SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }

        // Process the data from the bebop engine and export to measurement variables
        private bool ProcessResults()
        {
            // Returns true only when the run is not aborted and the engine error ID is zero or
            // less, after calculating every result under m_Lock.
            lock (m_Lock)
            {
                if (!m_Aborted)
                {
                    int bebopError = (int)m_Variables["Bebop Error ID"].Value;
                    // An engine error is mapped through the error table and reported, and all
                    // results are cleared so no values from an earlier run remain.
                    if (bebopError > 0)
                    {
                        TdMacErrorInfo errorInfo = m_macErrorTable.GetErrorInfo(bebopError);
                        if (errorInfo.StatusId != null)
                        {
                            ((Hashtable)m_Variables["StatusBits"].Value).Add(errorInfo.StatusId, errorInfo.Error);
                        }
                        TdMacErrorEventArgs args = new TdMacErrorEventArgs(bebopError, errorInfo.Error, errorInfo.Level);
                        EventHelper.SafeInvokeEvent(BebopReport, this, args);
                        m_bebopExeErrorFlag = true;

                        // Clear the existing results if any.
                        m_bebop.ClearAllResults();
                        // do same as above for all traces and scalars.
                        ClearAllCalculateResults();

                        return false;
                    }

                    CalculateCdpResults();
                    return true;
                }

                // Aborted: nothing is cleared or calculated.
                return false;
            }
        }

        /// <summary>
        /// Call this method after capture results are saved in the measurement class to redo the calculation
        /// without recalling the capture data from the Acquisition.
        /// </summary>
        public void ReprocessResults()
        {
            // Process results for both cases.
            lock (m_Lock)
            {
                
                // Recalculates from the engine's existing OutputData with the current calculating
                // parameters. It is skipped on abort or a stored engine error, and it raises no
                // Completed event.
                if (!m_Aborted)
                {
                    int bebopError = (int)m_Variables["Bebop Error ID"].Value;
                    if (bebopError > 0)
                    {
                        return;
                    }

                    CalculateCdpResults();
                    
                }
            }
        }

        /// <summary>
        /// Save the capture results to the measurement class.
        /// It's used by recalling the data from Data Store (not from Acquisition)
        /// </summary>
        /// <param name="iqDataTable"></param>
        public void SaveCaptureResults(Hashtable iqDataTable)
        {
            // Each value is unboxed with a direct cast, so a missing key or a value of another
            // boxed type throws; ActualAcquisitionPoints must be an int and the rest doubles. The
            // SampleInterval stored here is what RunBebopEngineForCaptureBuffer later inverts into
            // the sample rate.
            double sampleRate = (double)iqDataTable["SampleInterval"];

            // Setting the calculated variables.
            m_Variables["ActualAcquisitionPoints"].Value = (int)iqDataTable["ActualAcquisitionPoints"];
            m_Variables["SampleInterval"].Value = (double)iqDataTable["SampleInterval"];
            
            m_Variables["ActualAcqTime"].Value = (double)iqDataTable["ActualAcqTime"];
            m_Variables["ActualIFBW"].Value = (double)iqDataTable["ActualIFBW"];
            
        }

        // Report errors that occurred in the IQ acquisition preview.
        private void ReportIQSetErrors(Hashtable iqErrors)
        {
            // Keys are cast to int and values to string, so the table must hold exactly those
            // types. One IQErrorReport is raised per error, then the flag is set. With no errors,
            // a null-argument event fires only if the last preview had errors.
            if (iqErrors.Count > 0)
            {
                ICollection keys = iqErrors.Keys;
                foreach (int errorId in keys)
                {
                    TdMacErrorEventArgs args = new TdMacErrorEventArgs(errorId, (string) iqErrors[errorId], TdErrorLevel.ERROR);
                    EventHelper.SafeInvokeEvent(IQErrorReport, this, args);
                }

                m_acqSetErrorFlag = true;
            }
            else
            {
                if (m_acqSetErrorFlag)
                {
                    EventHelper.SafeInvokeEvent(IQErrorReport, this, null);
                    m_acqSetErrorFlag = false;
                }
            }
        }

        // Report errors that occurred in the IQ acquisition executions.
        private void ReportIQExeErrors(Hashtable iqErrors)
        {
            // Same pattern for execution errors. A clean execution clears both this flag and the
            // preview flag, raising one null-argument event if either was set.
            if (iqErrors.Count > 0)
            {
                ICollection keys = iqErrors.Keys;
                foreach (int errorId in keys)
                {
                    TdMacErrorEventArgs args = new TdMacErrorEventArgs(errorId, (string) iqErrors[errorId], TdErrorLevel.ERROR);
                    EventHelper.SafeInvokeEvent(IQErrorReport, this, args);
                }

                m_acqExeErrorFlag = true;
            }
            else
            {
                if (m_acqExeErrorFlag || m_acqSetErrorFlag)
                {
                    EventHelper.SafeInvokeEvent(IQErrorReport, this, null);
                    m_acqExeErrorFlag = false;
                    m_acqSetErrorFlag = false;
                }
            }
        }


        #endregion

    }
}
