/*
 * Runs one TD-SCDMA code-domain measurement on the Bebop engine and collects per-channel traces.
 * It extends the base handler with four integer settings kept in the shared m_Variables table, and
 * with seven caller-supplied float trace segments, each paired with a ManagedVector.
 * SetBebopMeasurement selects the engine measurement, and SetBebopParameterHashtable copies the
 * settings into m_parameterData. PrepareOutputData binds the segments to their vectors and
 * registers them in m_outputData under the engine's result names. ExecuteTask then runs go, pulls
 * output into those vectors, records PassFail and the error ID in m_Variables, and signals
 * completion. The vectors must exist, and all seven segments must be assigned, before
 * PrepareOutputData runs.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;

using Agilent.SA.InstInterfaces;
using Bebop;

using Agilent.SA.GpsaTypes;



namespace Agilent.SA.MAC
{
    /// <summary>
    /// Reuses the base handler's engine plumbing and overrides only the measurement name, the
    /// parameter table, the output bindings and the run sequence; most other overrides just call
    /// the base.
    /// </summary>
    public class LseqTdscdmaCdpBebopHandler : LseqTdscdmaBebopHandler
    {
        #region Variables

        /// <summary>
        /// Key names for the variables this handler adds to m_Variables. The new modifier hides any
        /// same-named members of the base NameStrings, so code that refers to CdpNameStrings gets
        /// these values.
        /// </summary>
        public class CdpNameStrings : Agilent.SA.MAC.LseqTdscdmaBebopHandler.NameStrings
        {
            public new const String DemodAnalysisCodeLevel = "DemodAnalysisCodeLevel";
            public new const String DemodAnalysisCodeIndex = "DemodAnalysisCodeIndex";

            /// <summary>
            /// Keys are used exactly as written, spaces included; ConstructVariables and the
            /// matching property must use the same constant, or the lookup in m_Variables misses.
            /// </summary>
            public new const String SpreadCodeLen = "Spread Code Length";
            public new const String CodeChannel = "Code Channel";
            public CdpNameStrings()
            {
                return;
            }

        }


        // for writing results
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_chipTraceArray;
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_symbolTraceArray;

        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_evmTraceArray;
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_magErrTraceArray;
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_phaseErrTraceArray;
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_symbolDesicionPointsArray;
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_symbolReferencePointsArray;


        /// <summary>
        /// Engine-side wrappers, one for each trace segment above. They are created in
        /// ConstructArraySegmentVariables and pointed at the segments in PrepareOutputData.
        /// </summary>
        private Bebop.ManagedVector m_chipTraceMangedVector;
        private Bebop.ManagedVector m_symbolTraceMangedVector;
        private Bebop.ManagedVector m_evmTraceMangedVector;
        private Bebop.ManagedVector m_magErrTraceMangedVector;
        private Bebop.ManagedVector m_phaseErrTraceMangedVector;
        private Bebop.ManagedVector m_symbolDesicionPointsMangedVector;
        private Bebop.ManagedVector m_symbolReferencePointsMangedVector;
        #endregion
        #region Public Property

        [System.ComponentModel.Category("Cdp Handler Parameters")]
        public int DemodAnalysisCodeLevel
        {
            get
            {
                // Unboxes the stored value, so the entry must hold an int; ConstructVariables
                // seeds it with 0.
                return (int)m_Variables[CdpNameStrings.DemodAnalysisCodeLevel].Value;
            }
            set
            {
                m_Variables[CdpNameStrings.DemodAnalysisCodeLevel].Value = value;
            }
        }
        [System.ComponentModel.Category("Cdp Handler Parameters")]
        public int DemodAnalysisCodeIndex
        {
            get
            {
                // Same int unboxing rule as the code level; the value is sent to the engine as
                // demodAnalysisCodeIndex.
                return (int)m_Variables[CdpNameStrings.DemodAnalysisCodeIndex].Value;
            }
            set
            {
                m_Variables[CdpNameStrings.DemodAnalysisCodeIndex].Value = value;
            }
        }
        #endregion
        #region Summary
        /// <summary>
        /// These trace properties are write-only and nothing here reads them back.
        /// PrepareOutputData binds each segment to a vector and then calls Resize on it, so an
        /// unassigned segment makes that call throw.
        /// </summary>
        [System.ComponentModel.Category("Misc")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> ChipTraceArray
        {
            set
            {
                m_chipTraceArray = value;
            }
        }
        [System.ComponentModel.Category("Misc")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> SymbolTraceArray
        {
            set
            {
                m_symbolTraceArray = value;
            }
        }

        [System.ComponentModel.Category("Misc")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> EvmTraceArray
        {
            set
            {
                m_evmTraceArray = value;
            }
        }
        [System.ComponentModel.Category("Misc")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> MagTraceArray
        {
            set
            {
                m_magErrTraceArray = value;
            }
        }
        [System.ComponentModel.Category("Misc")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> PhaseTraceArray
        {
            set
            {
                m_phaseErrTraceArray = value;
            }
        }
        [System.ComponentModel.Category("Misc")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> SymbolDesicionPointsArray
        {
            set
            {
                m_symbolDesicionPointsArray = value;
            }
        }
        [System.ComponentModel.Category("Misc")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> SymbolReferencePointsArrayArray
        {
            set
            {
                m_symbolReferencePointsArray = value;
            }
        }
        /// <summary>
        /// Defaults to 16. PrepareOutputData converts it to a code level that becomes part of the
        /// symbol-power result name.
        /// </summary>
        [System.ComponentModel.Category("Misc")]
        public int SpreadCodeLen
        {
            get
            {
                return (int)m_Variables[CdpNameStrings.SpreadCodeLen].Value;
            }
            set
            {
                m_Variables[CdpNameStrings.SpreadCodeLen].Value = value;
            }
        }
        /// <summary>
        /// Together with the code level from SpreadCodeLen, this picks which channel's despread
        /// symbol power is requested; defaults to 0.
        /// </summary>
        [System.ComponentModel.Category("Misc")]
        public int CodeChannel
        {
            get
            {
                return (int)m_Variables[CdpNameStrings.CodeChannel].Value;
            }
            set
            {
                m_Variables[CdpNameStrings.CodeChannel].Value = value;
            }
        }

        #endregion

        #region  Constructor
        /// <summary>
        /// Only traces; all setup comes from the base constructor.
        /// </summary>
        public LseqTdscdmaCdpBebopHandler(IBebopServer bebopServer)
            : base(bebopServer)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo,
                "LseqTdCdpBebopHandler",
                "LseqTdCdpBebopHandler");

            return;
        }
        #endregion

        #region Private and Protected Functions
        /// <summary>
        /// Base variables are added first, then the four handler settings with their defaults: code
        /// level 0, code index 0, spread code length 16, code channel 0. The int literals fix the
        /// boxed type that the property getters unbox.
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();

            m_Variables.Add(CdpNameStrings.DemodAnalysisCodeLevel, 0);
            m_Variables.Add(CdpNameStrings.DemodAnalysisCodeIndex, 0);

            m_Variables.Add(CdpNameStrings.SpreadCodeLen, 16);
            m_Variables.Add(CdpNameStrings.CodeChannel, 0);

            return;
        }

        /// <summary>
        /// Pass-through overrides like this one add nothing to the base behavior.
        /// </summary>
        protected override void ClearBebopInterface()
        {
            base.ClearBebopInterface();
            return;
        }

        public override void ClearAllResults()
        {
            base.ClearAllResults();
            return;
        }

        protected override void OnAllocateArraySegments(object sender, System.EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);
            return;
        }

        /// <summary>
        /// Creates the seven empty vectors that PrepareOutputData later binds. Until this runs,
        /// those fields are null and the first Data assignment there would throw.
        /// </summary>
        protected override void ConstructArraySegmentVariables()
        {
            base.ConstructArraySegmentVariables();

            m_chipTraceMangedVector = new ManagedVector();
            m_symbolTraceMangedVector = new ManagedVector();
            m_evmTraceMangedVector = new ManagedVector();
            m_magErrTraceMangedVector = new ManagedVector();
            m_phaseErrTraceMangedVector = new ManagedVector();
            m_symbolDesicionPointsMangedVector = new ManagedVector();
            m_symbolReferencePointsMangedVector = new ManagedVector();

            return;
        }

        protected override void ClearCDEResults()
        {
            base.ClearCDEResults();
        }

        protected override void ClearSOAResults()
        {
            base.ClearSOAResults();

            return;
        }


        /// <summary>
        /// Selects the measurement by name without calling the base version. On failure it stores
        /// 10001 as the error ID, asks the engine to report, and leaves m_noError false;
        /// ExecuteTask checks that flag before running.
        /// </summary>
        protected override void SetBebopMeasurement()
        {
            m_noError = BebopInterface.setMeasurement("CDECAUI");
            if (m_noError == false)
            {
                m_Variables["Bebop Error ID"].Value = 10001;
                BebopInterface.reportError();
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetBebopMeasurement", "LseqTdCdpBebopHandler");
            }
            return;
        }

        protected override void GetBebopParameterHashtable()
        {
            base.GetBebopParameterHashtable();
            return;
        }

        /// <summary>
        /// Copies settings from m_Variables into the engine parameter table without calling the
        /// base version. Several keys differ from their variable names: doPreFreqEstimation comes
        /// from PreFrequencyFlag, and samplingFrequency from SamplingFrequencyLocal.
        /// </summary>
        protected override void SetBebopParameterHashtable()
        {
            m_parameterData["phaseRotateEstimateFlag"] = m_Variables["phaseRotateEstimateFlag"].Value;
            m_parameterData["tdscdmaSubFrameUnderTest"] = m_Variables["TdscdmaSubFrameUnderTest"].Value;
            m_parameterData["tdscdmaMaxUserNum2"] = m_Variables["TdscdmaMaxUserNum2"].Value;

            // The flag value must be a boxed bool. When it is set, the channel entry vector is all
            // zeros, one per element of the PhaseRotateCodeChannelEntryV variable: a 4-element
            // variable gives a 4-element zero vector starting at index 0. When it is clear, the
            // variable's own values are copied in.
            if ((bool)m_parameterData["phaseRotateEstimateFlag"] == true)
            {
                // Requires the table to already hold a ManagedVector under this key; that vector
                // is changed in place, not replaced.
                ManagedVector phaseRotateCodeChannelEntryVec = (ManagedVector)m_parameterData["phaseRotateCodeChannelEntryV"];
                // The variable must hold a float array; only its length is used on this branch.
                float[] phaseEntryData = ((float[])m_Variables["PhaseRotateCodeChannelEntryV"].Value);
                float[] phaseOffsetV = new float[phaseEntryData.Length];
                for (int i = 0; i < phaseOffsetV.Length; i++)
                {
                    phaseOffsetV[i] = 0;
                }
                phaseRotateCodeChannelEntryVec.Data = phaseOffsetV;
                phaseRotateCodeChannelEntryVec.Length = phaseOffsetV.Length;
                phaseRotateCodeChannelEntryVec.DataStartIndex = 0;
            }
            else
            {
                PutVariableIntoBebopVector(NameStrings.PhaseRotateCodeChannelEntryV, "phaseRotateCodeChannelEntryV");
            }

            m_parameterData["tdscdmaMaxUserNum6"] = m_Variables["TdscdmaMaxUserNum6"].Value;
            // Each per-entry vector is sent only when its mode variable selects it (value 1 for
            // these three).
            if (this.MidambleShiftPowerMode == 1)
            {
                PutVariableIntoBebopVector(NameStrings.MidambleShiftsCodeChannelEntryV, "midambleShiftsCodeChannelEntryV");
            }
            m_parameterData["disableFilterDelayTruncation"] = m_Variables["DisableFilterDelayTruncation"].Value;
            m_parameterData["activeIDMode"] = m_Variables["ActiveIDMode"].Value;
            if (this.MidambleShiftMode == 1)
            {
                PutVariableIntoBebopVector(NameStrings.MidambleShiftsUserEntryV, "midambleShiftsUserEntryV");
            }
            m_parameterData["tdscdmaSubFrameBoundaryStart"] = m_Variables["TdscdmaSubFrameBoundaryStart"].Value;
            if (this.ActiveIDMode == 1)
            {
                PutVariableIntoBebopVector(NameStrings.ActiveStatusV, "activeFlagUserEntryV");
            }
            m_parameterData["enable8PSKFeatures"] = m_Variables["Enable8PSKFeatures"].Value;
            // The modulation format mode is sent only when HSDPA features are enabled, and its
            // per-user vector only when that mode is 9.
            if (EnableHSDPAFeatures)
            {
                m_parameterData["modFormatIDMode"] = m_Variables["ModFormatIDMode"].Value;
                if (ModFormatIDMode == 9)
                {
                    PutVariableIntoBebopVector(NameStrings.ModFormatUserEntryV, "modFormatUserEntryV");
                }
            }
            m_parameterData["midambleShiftMode"] = m_Variables["MidambleShiftMode"].Value;
            m_parameterData["carrierFreqOffset"] = m_Variables["CarrierFreqOffset"].Value;
            m_parameterData["tdscdmaSubFrameNumberUnderTest"] = m_Variables["TdscdmaSubFrameNumberUnderTest"].Value;
            m_parameterData["tdscdmaMaxUserNum"] = m_Variables["TdscdmaMaxUserNum"].Value;
            m_parameterData["tdscdmaULPilotID"] = m_Variables["TdscdmaULPilotID"].Value;
            m_parameterData["activeIDPowerThreshold"] = m_Variables["ActiveIDPowerThreshold"].Value;
            m_parameterData["tdscdmaScrambleCodeID"] = m_Variables["TdscdmaScrambleCodeID"].Value;

            // Carries this handler's own settings alongside the inherited ones; it uses the same
            // key string as CdpNameStrings.DemodAnalysisCodeLevel.
            m_parameterData["demodAnalysisCodeLevel"] = m_Variables["DemodAnalysisCodeLevel"].Value;

            m_parameterData["tdscdmaMaxUserNum1"] = m_Variables["TdscdmaMaxUserNum1"].Value;
            m_parameterData["tdscdmaRelativeTimingReference"] = m_Variables["TdscdmaRelativeTimingReference"].Value;
            m_parameterData["tdscdmaMaxUserNum5"] = m_Variables["TdscdmaMaxUserNum5"].Value;
            m_parameterData["tdscdmaMidAmbleDerivationDirection"] = m_Variables["TdscdmaMidAmbleDerivationDirection"].Value;
            m_parameterData["tdscdmaSubFrameOffset"] = m_Variables["TdscdmaSubFrameOffset"].Value;
            m_parameterData["frequencyReference"] = m_Variables["FrequencyReference"].Value;
            m_parameterData["midambleShiftPowerMode"] = m_Variables["MidambleShiftPowerMode"].Value;
            m_parameterData["tdscdmaMaxUserNum3"] = m_Variables["TdscdmaMaxUserNum3"].Value;
            m_parameterData["carrierFreqShiftFlag"] = m_Variables["CarrierFreqShiftFlag"].Value;
            m_parameterData["useMultiChannelEstimator"] = m_Variables["UseMultiChannelEstimator"].Value;
            m_parameterData["tdscdmaDLPilotID"] = m_Variables["TdscdmaDLPilotID"].Value;
            m_parameterData["enableHSDPAFeatures"] = m_Variables["EnableHSDPAFeatures"].Value;
            m_parameterData["noPilot"] = m_Variables["NoPilot"].Value;
            m_parameterData["signalChipRate"] = m_Variables["SignalChipRate"].Value;
            m_parameterData["demodAnalysisCodeIndex"] = m_Variables["DemodAnalysisCodeIndex"].Value;
            m_parameterData["frameTriggerDelayInSeconds"] = m_Variables["FrameTriggerDelayInSeconds"].Value;
            m_parameterData["doPreFreqEstimation"] = m_Variables["PreFrequencyFlag"].Value;
            m_parameterData["frameTriggerOn"] = m_Variables["FrameTriggerOn"].Value;
            m_parameterData["tdscdmaSlotUnderTest"] = m_Variables["TdscdmaSlotUnderTest"].Value;
            m_parameterData["activeIDThresholdSettingMode"] = m_Variables["ActiveIDThresholdSettingMode"].Value;
            m_parameterData["UpDnSwitchPoint"] = m_Variables["UpDnSwitchPoint"].Value;
            m_parameterData["spectralInversion"] = m_Variables["SpectralInversion"].Value;
            m_parameterData["samplingFrequency"] = m_Variables["SamplingFrequencyLocal"].Value;
            m_parameterData["tdscdmaBaseMidAmbleID"] = m_Variables["TdscdmaBaseMidAmbleID"].Value;
            m_parameterData["activeSlotThresholdIndB"] = m_Variables["ActiveSlotThresholdIndB"].Value;
            m_parameterData["tdscdmaMaxUserNum0"] = m_Variables["TdscdmaMaxUserNum0"].Value;
            m_parameterData["tdscdmaMaxUserNum4"] = m_Variables["TdscdmaMaxUserNum4"].Value;

            // Always set to true, whatever the variables hold.
            m_parameterData["useDefaultGrayCodeWords"] = true;
            m_parameterData["TDSCDMAMultiCarrierFilterOn"] = m_Variables["TdscdmaMultiCarrierFilterOn"].Value;
            m_parameterData["MBDFlag"] = m_Variables["MBDFlag"].Value;

            // Must come after the copies of noPilot and frameTriggerOn above, because it
            // overwrites them. With MBDFlag set, the engine always gets noPilot true and
            // frameTriggerOn false, whatever the variables say.
            if (MBDFlag)
            {
                m_parameterData["noPilot"] = true;
                m_parameterData["frameTriggerOn"] = false;
            }

        }

        /// <summary>
        /// After the base outputs are prepared, each caller segment is bound to its vector and
        /// registered in m_outputData under the engine's result name. ExecuteTask later fills these
        /// through getOutputData.
        /// </summary>
        protected override void PrepareOutputData()
        {
            base.PrepareOutputData();

            m_chipTraceMangedVector.Data = m_chipTraceArray;
            m_symbolTraceMangedVector.Data = m_symbolTraceArray;

            m_evmTraceMangedVector.Data = m_evmTraceArray;
            m_magErrTraceMangedVector.Data = m_magErrTraceArray;
            m_phaseErrTraceMangedVector.Data = m_phaseErrTraceArray;
            m_symbolDesicionPointsMangedVector.Data = m_symbolDesicionPointsArray;
            m_symbolReferencePointsMangedVector.Data = m_symbolReferencePointsArray;

            // The symbol-power result name depends on the channel. If the converter returns 4 and
            // CodeChannel is 3, key is "ChannelLevel-4.ChannelIndex-3." and symbolKey is
            // "despreadSymbolPowerV.ChannelLevel-4.ChannelIndex-3.", trailing dot included.
            int codeLevel = TdMacUitilities.SpreadCodeLengthToCodeLevel(this.SpreadCodeLen);
            string key = "ChannelLevel-" + codeLevel + ".ChannelIndex-" + this.CodeChannel + ".";

            string symbolKey = "despreadSymbolPowerV." + key;
            // Apart from the symbol-power entry, the result names are fixed strings, so the same
            // seven engine outputs are requested on every run.
            m_outputData.Add("descrambledChipV", m_chipTraceMangedVector);
            m_outputData.Add(symbolKey, m_symbolTraceMangedVector);
            m_outputData.Add("symbolEVMV", m_evmTraceMangedVector);
            m_outputData.Add("symbolMagnitudeErrorV", m_magErrTraceMangedVector);
            m_outputData.Add("symbolPhaseErrorV", m_phaseErrTraceMangedVector);
            m_outputData.Add("symbolDecisionPointV", m_symbolDesicionPointsMangedVector);
            m_outputData.Add("symbolReferenceV", m_symbolReferencePointsMangedVector);

            // Once registered, each segment is cut to zero length, so no length left from an
            // earlier run carries over.
            m_chipTraceArray.Resize(0);
            m_symbolTraceArray.Resize(0);

            m_evmTraceArray.Resize(0);
            m_magErrTraceArray.Resize(0);
            m_phaseErrTraceArray.Resize(0);
            m_symbolDesicionPointsArray.Resize(0);
            m_symbolReferencePointsArray.Resize(0);

            return;
        }



        protected override void GetBebopResultHashtable()
        {
            base.GetBebopResultHashtable();

            return;
        }




        /// <summary>
        /// Apply adds nothing to the base behavior.
        /// </summary>
        protected override void Apply()
        {
            base.Apply();

            return;
        }

        /// <summary>
        /// Runs the engine once and turns its outcome into PassFail, the Bebop error ID, m_needInit
        /// and the result table. Aborts and earlier errors are checked before go, and aborts again
        /// after output retrieval.
        /// </summary>
        protected override void ExecuteTask()
        {
            // Reset on every run. It is cleared only when go fails, and it decides below whether
            // results are read.
            m_passFlag = true;

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo,
                "ExecuteTask Begin",
                "LseqTdBebopHandler");

            // An abort before starting clears results and still signals completion.
            if (m_Aborted == true)
            {
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo,
                "ExecuteTask Aborted",
                "LseqTdBebopHandler");

                ClearAllResults();
                OnCompleted();
                return;
            }

            // m_noError is already false when an earlier step such as SetBebopMeasurement failed.
            // The engine is then not run: m_needInit is raised, PassFail is cleared and completion
            // is signaled.
            if (m_noError == false)
            {
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo,
                    "ExecuteTask find error",
                    "LseqTdBebopHandler");

                m_needInit = true;
                m_Variables["PassFail"].Value = false;

                ClearAllResults();
                OnCompleted();
                return;
            }


            // cdei exe part 
            if (m_noError == true)
            {
                if (m_noError == false)
                {
                    m_Variables["PassFail"].Value = false;

                    ClearAllResults();

                    OnCompleted();
                    return;
                }


                // Runs the selected measurement with the parameters set earlier.
                m_noError = BebopInterface.go();

                if (m_noError == false)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo,
                        "ExecuteTask go cdei error",
                        "LseqTdBebopHandler");

                    // Only a positive reported code replaces the stored error ID; otherwise the
                    // previous value stays. Execution still goes on to getOutputData, now with
                    // m_passFlag false.
                    int errorCode = BebopInterface.reportError();
                    if (errorCode > 0)
                    {
                        m_Variables["Bebop Error ID"].Value = errorCode;
                    }
                    m_Variables["PassFail"].Value = false;

                    ClearAllResults();

                    m_passFlag = false;
                }
                else
                {
                    // On success the error ID is reset to 0, so a previous run's error does not
                    // linger.
                    m_Variables["PassFail"].Value = true;
                    m_Variables["Bebop Error ID"].Value = 0;
                }

                // Fills the vectors registered in PrepareOutputData. This overwrites m_noError, so
                // a go failure alone does not raise m_needInit; in that case m_passFlag is what
                // stops results from being read.
                m_noError = BebopInterface.getOutputData(m_outputData, true);

                if (m_Aborted == true)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo,
                    "ExecuteTask Aborted",
                    "LseqTdBebopHandler");

                    ClearAllResults();
                }
                else if (m_noError == false)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo,
                                        "ExecuteTask failed in CDE",
                                        "LseqTdBebopHandler");

                    // 10005 is stored before reportError is called, and unlike the go branch, the
                    // reported code does not replace it.
                    m_Variables["Bebop Error ID"].Value = 10005;
                    int errorCode = BebopInterface.reportError();
                    m_Variables["PassFail"].Value = false;

                    ClearAllResults();

                    m_needInit = true;
                }
                else
                {
                    m_needInit = false;
                    // m_lock is held while the failed-flow ID and, when go succeeded, the result
                    // table are written into shared state.
                    lock (m_lock)
                    {
                        m_Variables["TdscdmaFailedFlowId"].Value = GetIntFromBebop("tdscdmaFailedFlowID");
                        if (m_passFlag == true)
                        {
                            GetBebopResultHashtable();
                        }
                    }
                }


            } // end cde exe

            // An abort seen after the run returns without calling OnCompleted, unlike the abort
            // check at the start.
            if (m_Aborted == true)
            {
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo,
                "ExecuteTask Aborted",
                "LseqTdBebopHandler");
                return;
            }



            // Reached after a successful run and also after a go or output failure, so listeners
            // are notified in all of those cases.
            OnCompleted();


            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo,
                "ExecuteTask End",
                "LseqTdBebopHandler");

            return;
        }
        #endregion

        #region Public Machine Interface
        /// <summary>
        /// Enabled only delegates to base, in both directions.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
            }
        }

        /// <summary>
        /// Initialization, setup, execution and resource handling all go through the base class
        /// unchanged.
        /// </summary>
        public override void Initialize(IMac obj)
        {
            base.Initialize(obj);
        }

        public override void Setup()
        {
            base.Setup();
        }

        public override void Execute()
        {
            // exe this measurement
            base.Execute();
        }

        public override void ReleaseResources()
        {
            base.ReleaseResources();
        }
        public override void PrepareResources()
        {
            base.PrepareResources();
        }

        #endregion

        /// <summary>
        /// Engine interface initialization is left entirely to the base class.
        /// </summary>
        protected override void InitBebopInterface()
        {
            base.InitBebopInterface();

            return;
        }
    }
}
