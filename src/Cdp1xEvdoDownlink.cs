/*
 * Runs an EV-DO downlink code-domain measurement. User parameters and results live in a
 * string-keyed variable table, and a BebopCdpCdma1xevHandler engine does the demodulation. Samples
 * come either from the IQ acquisition handler (the Inputs source) or from a capture buffer. When
 * the engine finishes, OnBebopDone runs CalculatingResults, which feeds per-slot composite results
 * through CalcResultsCdpCdma1xev. Initialize must run first: it creates the engine, pairs its
 * variables with this table and hooks completion. Later Execute calls on a settled demod compare
 * current parameters with the m_LastExecutedParameters snapshot and redo only as much engine work
 * as the changes require.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Diagnostics;

using Agilent.Common.MemoryManager;
using Agilent.SA.Utils;
using Agilent.SA.Types;
using Agilent.SA.MAC.EVDO;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Every public property is a typed view over one m_Variables entry. The getter unboxes with a
    /// fixed cast, so storing a value of another boxed type under that key makes the getter throw
    /// InvalidCastException.
    /// </summary>
    public class Cdp1xEvdoDownlink : FwdDemodMacBase
    {
        /// <summary>
        /// The engine is created in Initialize and owned here. Dispose unhooks its Completed
        /// handler, disables it and disposes it. It is null before Initialize and after Dispose, so
        /// Enabled and SetupTask need Initialize to have run.
        /// </summary>
        private BebopCdpCdma1xevHandler m_Bebop;
        /// <summary>
        /// Maps a nonzero composite-analysis error code for the MeasOffset slot to a status id and
        /// error value, which CalculatingResults adds to StatusBits.
        /// </summary>
        private EvdoMacErrorTable m_MacErrorTable;

        #region Associated Variables
        /// <summary>
        /// The key is usually the property name but not always: IQBranchv uses "IQBranch", MacPos
        /// uses "MacPosition" and FirstSlotNum uses "firstPcgIndex". Renaming a property therefore
        /// leaves its stored key unchanged.
        /// </summary>
        [Category("Cdp1xEvdo Parameters")]
        public EVDO.MeasResultsType MeasType
        {
            set { m_Variables["MeasType"].Value = value; }
            get { return (EVDO.MeasResultsType)m_Variables["MeasType"].Value; }
        }

        /// <summary>
        /// IsNotConsistentForPostProcess requires MeasOffset + MeasInterval to fit within
        /// totalNumSlots. A change to this value alone causes only a results recalculation, not a
        /// new engine run.
        /// </summary>
        [Category("Cdp1xEvdo Parameters")]
        public int MeasInterval
        {
            set { m_Variables["MeasInterval"].Value = value; }
            get { return (int)m_Variables["MeasInterval"].Value; }
        }

        /// <summary>
        /// Forwarded to the engine on every transfer. A change here alone makes
        /// DecidePostProcessType return CALC_RESULTS_ONLY.
        /// </summary>
        [Category("Cdp1xEvdo Parameters")]
        public int WalshCodeNum
        {
            set { m_Variables["WalshCodeNum"].Value = value; }
            get { return (int)m_Variables["WalshCodeNum"].Value; }
        }

        /// <summary>
        /// Stored under "IQBranch" and defaults to IPH. It is compared in the results-only check
        /// and forwarded to the engine.
        /// </summary>
        [Category("Cdp1xEvdo Parameters")]
        public EVDO.IQBranch IQBranchv
        {
            get { return (EVDO.IQBranch)m_Variables["IQBranch"].Value; }
            set { m_Variables["IQBranch"].Value = value; }
        }

        /// <summary>
        /// Stored under "MacPosition". Unlike the other CDP inputs, it is checked in
        /// IsParameterChangedForCompositeAnalysis, so changing it forces a full MeasureCdp pass.
        /// </summary>
        [Category("Cdp1xEvdo Parameters")]
        public int MacPos
        {
            set { m_Variables["MacPosition"].Value = value; }
            get { return (int)m_Variables["MacPosition"].Value; }
        }

        /// <summary>
        /// For an invalid MeasOffset slot, CalculatingResults writes negative infinity into this
        /// array in place rather than replacing it. The array keeps its current length, which is
        /// one element right after ConstructVariables.
        /// </summary>
        [Category("Cdp1xEvdo Results")]
        public double[] CodeDomainIQPowerVr
        {
            get { return (double[])(m_Variables["CodeDomainIQPowerVr"].Value); }
        }

        /// <summary>
        /// Also filled with negative infinity element by element for an invalid slot. It is not
        /// coupled to an engine variable in ConstructRelations.
        /// </summary>
        [Category("Cdp1xEvdo Results")]
        public double[] CodeDomainErrorVr
        {
            get { return (double[])(m_Variables["CodeDomainErrorVr"].Value); }
        }

        /// <summary>
        /// Only seeded here, with a one-element array. Any later content is written through
        /// m_Variables, which CalculatingResults passes to CalcResultsCdpCdma1xev.Excute.
        /// </summary>
        [Category("Cdp1xEvdo Results")]
        public double[] SymbolRateVr
        {
            get { return (double[])(m_Variables["SymbolRateVr"].Value); }
        }

        [Category("Cdp1xEvdo Results")]
        public double[] SymbolWidthVr
        {
            get { return (double[])(m_Variables["SymbolWidthVr"].Value); }
        }

        [Category("Cdp1xEvdo Results")]
        public double[] ActiveStateData
        {
            get { return (double[])(m_Variables["ActiveStateData"].Value); }
        }

        /// <summary>
        /// Paired with the engine variable of the same name in ConstructRelations. The seed is null
        /// and the getter casts without a guard, so it returns null until a value arrives.
        /// </summary>
        [Category("Cdp1xEvdo Results")]
        public ArraySegmentEx<float> MuxDataDemodBitList
        {
            get { return (ArraySegmentEx<float>)(m_Variables["MuxDataDemodBitList"].Value); }
        }

        [Category("Cdp1xEvdo Results")]
        public ArraySegmentEx<float> ChanDemodBitList
        {
            get { return (ArraySegmentEx<float>)(m_Variables["ChanDemodBitList"].Value); }
        }

        /// <summary>
        /// IsDataInvalid screens the stored value, and a rejected value yields the shared
        /// m_emptyDataVr instead of a cast. The seed from ConstructVariables is a double[], which
        /// the plain cast on the last line could not turn into ArraySegmentEx&lt;float&gt;.
        /// </summary>
        [Category("Cdp1xEvdo Results")]
        public ArraySegmentEx<float> ModFormatResultList
        {
            get
            {
                if (IsDataInvalid(m_Variables["ModFormatResultList"].Value))
                {
                    return m_emptyDataVr;
                }

                return (ArraySegmentEx<float>)(m_Variables["ModFormatResultList"].Value);
            }
        }

        /// <summary>
        /// Same guard as ModFormatResultList. It is paired with the engine's "SlotPower" variable
        /// and also seeded with a double[].
        /// </summary>
        [Category("Cdp1xEvdo Results")]
        public ArraySegmentEx<float> SlotPower
        {
            get
            {
                if (IsDataInvalid(m_Variables["SlotPower"].Value))
                {
                    return m_emptyDataVr;
                }

                return (ArraySegmentEx<float>)(m_Variables["SlotPower"].Value);
            }
        }

        /// <summary>
        /// No validity guard here: the seed is null, so this returns null until the paired engine
        /// variable is set.
        /// </summary>
        [Category("Cdp1xEvdo Results")]
        public ArraySegmentEx<float> ChipPower
        {
            get { return (ArraySegmentEx<float>)(m_Variables["ChipPower"].Value); }
        }

        /// <summary>
        /// Paired with the engine's "IQSymble" variable. It is null before the first engine result.
        /// </summary>
        public ArraySegmentEx<float> IQSymble
        {
            get { return (ArraySegmentEx<float>)(m_Variables["IQSymble"].Value); }
        }

        /// <summary>
        /// Together with MuxDataDemodBitStartp, this describes MuxDataDemodBitList. All three are
        /// paired with engine variables of the same names.
        /// </summary>
        public double[] MuxDataDemodBitLength
        {
            get { return (double[])(m_Variables["MuxDataDemodBitLength"].Value); }
        }

        public double[] MuxDataDemodBitStartp
        {
            get { return (double[])(m_Variables["MuxDataDemodBitStartp"].Value); }
        }
        /// <summary>
        /// Length and start arrays that go with ChanDemodBitList. They are paired one to one with
        /// the engine's variables.
        /// </summary>
        public double[] ChanDemodBitLength
        {
            get { return (double[])(m_Variables["ChanDemodBitLength"].Value); }
        }

        public double[] ChanDemodBitStartp
        {
            get { return (double[])(m_Variables["ChanDemodBitStartp"].Value); }
        }

        /// <summary>
        /// Paired with the engine's "MacIndex" variable. That is a different entry from this
        /// table's scalar "MacIndex", which the MacIndex property reads.
        /// </summary>
        public ArraySegmentEx<float> MacIndexTrace
        {
            get
            {
                if (IsDataInvalid(m_Variables["MacIndexTrace"].Value))
                {
                    return m_emptyDataVr;
                }

                return (ArraySegmentEx<float>)(m_Variables["MacIndexTrace"].Value);
            }
        }

        /// <summary>
        /// Paired with the engine's "PreambleLength" variable. The scalar PreambleLength property
        /// reads a separate entry, which CalculatingResults sets to 0 for an invalid slot.
        /// </summary>
        public ArraySegmentEx<float> PreambleLengthTrace
        {
            get
            {
                if (IsDataInvalid(m_Variables["PreambleLengthTrace"].Value))
                {
                    return m_emptyDataVr;
                }

                return (ArraySegmentEx<float>)(m_Variables["PreambleLengthTrace"].Value);
            }
        }

        /// <summary>
        /// Guarded like ModFormatResultList. It is paired with the engine's "ChannelType" variable
        /// and seeded with a double[].
        /// </summary>
        public ArraySegmentEx<float> ChannelType
        {
            get
            {
                if (IsDataInvalid(m_Variables["ChannelType"].Value))
                {
                    return m_emptyDataVr;
                }

                return (ArraySegmentEx<float>)(m_Variables["ChannelType"].Value);
            }
        }

        /// <summary>
        /// The packed list, length and start entries are each paired with the engine variable of
        /// the same name. The lists start as null.
        /// </summary>
        public ArraySegmentEx<float> PackedMuxDataDemodBitList 
        {
            get { return (ArraySegmentEx<float>)(m_Variables["PackedMuxDataDemodBitList"].Value); }
        }

        public double[] PackedMuxDataDemodBitLength
        {
            get { return (double[])(m_Variables["PackedMuxDataDemodBitLength"].Value); }
        }

        public double[] PackedMuxDataDemodBitStartp
        {
            get { return (double[])(m_Variables["PackedMuxDataDemodBitStartp"].Value); }
        }

        public ArraySegmentEx<float> PackedChanDemodBitList
        {
            get { return (ArraySegmentEx<float>)(m_Variables["PackedChanDemodBitList"].Value); }
        }

        public double[] PackedChanDemodBitLength
        {
            get { return (double[])(m_Variables["PackedChanDemodBitLength"].Value); }
        }

        public double[] PackedChanDemodBitStartp
        {
            get { return (double[])(m_Variables["PackedChanDemodBitStartp"].Value); }
        }

        /// <summary>
        /// A change counts as results-only in IsParameterChangedForCalcResults. The value is also
        /// forwarded to the engine.
        /// </summary>
        [Category("Bebop Parameters")]
        public bool IQCombined
        {
            get { return (bool)(m_Variables["IQCombined"].Value); }
            set { m_Variables["IQCombined"].Value = value; }
        }

        /// <summary>
        /// Uses the lower-case key "activeIDMode". The same key is forwarded to the engine and
        /// compared in the composite-analysis check.
        /// </summary>
        [Category("Bebop Parameters")]
        public int ActiveIDMode
        {
            get { return (int)m_Variables["activeIDMode"].Value; }
            set { m_Variables["activeIDMode"].Value = value; }
        }

        /// <summary>
        /// Seeded as int 0 and forwarded to the engine. The snapshot does not hold this key, so a
        /// change does not by itself select any post-process type.
        /// </summary>
        [Category("Bebop Parameters")]
        public int ActiveFlagUserEntryV
        {
            get { return (int)m_Variables["activeFlagUserEntryV"].Value; }
            set { m_Variables["activeFlagUserEntryV"].Value = value; }
        }

        /// <summary>
        /// Stored as a float, matching the float unboxing in
        /// IsParameterChangedForCompositeAnalysis. Any change forces a full composite analysis.
        /// </summary>
        [Category("Bebop Parameters")]
        public float ModFormatUserEntryV
        {
            get { return (float)m_Variables["modFormatUserEntryV"].Value; }
            set { m_Variables["modFormatUserEntryV"].Value = value; }
        }

        /// <summary>
        /// Forwarded to the engine and compared in the results-only check. Toggling it alone leads
        /// to CALC_RESULTS_ONLY.
        /// </summary>
        [Category("Bebop Parameters")]
        public bool DemodBitsTriState
        {
            get { return (bool)m_Variables["DemodBitsTriState"].Value; }
            set { m_Variables["DemodBitsTriState"].Value = value; }
        }

        // for CompositeAnalysis v6
        public double TotalPower
        {
            // These scalar composite results start at -99.9 (TotalPower) or -999.9 / -999. For an
            // invalid MeasOffset slot, CalculatingResults sets the powers to negative infinity and
            // the counts and indices to 0 or -1. Otherwise they are written through m_Variables
            // during the per-slot calculation.
            get { return (double)m_Variables["TotalPower"].Value; }
        }

        public double TotalActivePow
        {
            get { return (double)m_Variables["TotalActivePow"].Value; }
        }

        public double MaxactivePow
        {
            get { return (double)m_Variables["MaxactivePow"].Value; }
        }

        public double AvgactivePow
        {
            get { return (double)m_Variables["AvgactivePow"].Value; }
        }

        public double MaxInactivePow
        {
            get { return (double)m_Variables["MaxInactivePow"].Value; }
        }

        public double AvgInactivePow
        {
            get { return (double)m_Variables["AvgInactivePow"].Value; }
        }

        public int NofActiveChannel
        {
            // Set to 0 for an invalid slot. This entry is separate from "NumOfActiveChannels" and
            // from the engine-paired "numActiveChannels".
            get { return (int)m_Variables["NofActiveChannel"].Value; }
        }

        public double IAvgActivePow
        {
            get { return (double)m_Variables["IAvgActivePow"].Value; }
        }

        public double IMaxInactivePow
        {
            // The stored key is spelled "IMaxInActivePow", with a capital I, unlike the property
            // name. The same holds for "QMaxInActivePow".
            get { return (double)m_Variables["IMaxInActivePow"].Value; }
        }

        public double QAvgActivePow
        {
            get { return (double)m_Variables["QAvgActivePow"].Value; }
        }

        public double QMaxInactivePow
        {
            get { return (double)m_Variables["QMaxInActivePow"].Value; }
        }

        public int PreambleLength
        {
            // Reset to 0, not negative infinity, when the MeasOffset slot is invalid.
            get { return (int)m_Variables["PreambleLength"].Value; }
        }

        public int MacIndex
        {
            // Reset to -1 when the MeasOffset slot is invalid.
            get { return (int)m_Variables["MacIndex"].Value; }
        }

        public double MinActivePow
        {
            get { return (double)m_Variables["MinActivePow"].Value; }
        }

        public double IMaxActivePow
        {
            get { return (double)m_Variables["IMaxActivePow"].Value; }
        }

        public double IMinActivePow
        {
            get { return (double)m_Variables["IMinActivePow"].Value; }
        }

        public double QMaxActivePow
        {
            get { return (double)m_Variables["QMaxActivePow"].Value; }
        }

        public double QMinActivePow
        {
            get { return (double)m_Variables["QMinActivePow"].Value; }
        }

        public int FirstSlotNum
        {
            // Reads "firstPcgIndex". That entry is paired with the engine variable of the same
            // name and reset to 0 for an invalid slot.
            get { return (int)m_Variables["firstPcgIndex"].Value; }
        }

        public int DataModScheme
        {
            get { return (int)m_Variables["DataModScheme"].Value; }
        }

        public int FrameOffset
        {
            get { return (int)m_Variables["FrameOffset"].Value; }
        }

        public int ActualAcquisitionPointsSr
        {
            // ExecutePostAcqProcess sets this to the acquired point count.
            // IsNotConsistentForPostProcess compares it with the count needed for the configured
            // slots.
            get { return (int)m_Variables["ActualAcquisitionPointsSr"].Value; }
        }

        [Category("Cdp1xEvdo Input/Output")]
        public CaptureBufferEnums.DataSourceType DataSource
        {
            set { m_Variables["DataSource"].Value = value; }
            get { return (CaptureBufferEnums.DataSourceType)m_Variables["DataSource"].Value; }
        }

        [Category("EVDO Demod Handler Errors And Warnings")]
        public bool IsPassOnPostProcess
        {
            get { return (bool)m_Variables["IsPassOnPostProcess"].Value; }
        }

        #endregion

        /// <summary>
        /// Snapshot of the parameters behind the last completed calculation. CopyVariables copies
        /// each of its keys from m_Variables, so every key here must also exist there.
        /// DecidePostProcessType compares it against current values.
        /// </summary>
        private Variables m_LastExecutedParameters = new Variables();

        /// <summary>
        /// Calculation state passed to every CalcResultsCdpCdma1xev call. It is created in the
        /// constructor, reinitialised before each per-slot pass in CalculatingResults, and released
        /// by ReleaseResources and PrepareResources.
        /// </summary>
        private Hashtable m_calcEnvironment = new Hashtable();

        #region Constructor
        /// <summary>
        /// Builds the error table, the calculation environment and the parameter snapshot. The
        /// engine itself is not created until Initialize.
        /// </summary>
        public Cdp1xEvdoDownlink() : base("EVDODownlink")
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "MacQpskevm", "MacIQAcqHandler");
            m_MacErrorTable = new EvdoMacErrorTable();
            CalcResultsCdpCdma1xev.CreateEnvironment(m_calcEnvironment);
            ConstructLastExecutedParameterVariables();
        }
        #endregion


        /// <summary>
        /// Adds this class's entries after the base ones. Keys that are read elsewhere but not
        /// added here, such as "alpha", "MeasOffset", "CodeOrder", "totalNumSlots" or "StatusBits",
        /// have to be in the table before they are read.
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();
            // Filter variable, needed at ArrayManagerObserver
            m_Variables.Add("CompositeOn", false);

            m_Variables.Add("IQCombined", false);

            // The same one-element array instances are added under many keys. Until a key is
            // reassigned those entries share one array, so the in-place writes in
            // CalculatingResults to CodeDomainIQPowerVr and CodeDomainErrorVr reach every key
            // still holding the same instance.
            float[] tmpFloat1VR = new float[1];
            double[] tmpDoubleVR = new double[1];
            bool[] tmpBoolTable = new bool[1];

            // Variables for Bebop
            m_Variables.Add("ActualAcquisitionPointsSr", 0);
            m_Variables.Add("DemodBitsTriState", false);
            m_Variables.Add("activeIDMode", 0);
            m_Variables.Add("activeIDThresholdSettingMode", 0);
            m_Variables.Add("timingEstimationNumChipsScalingFactor", 1);
            // Seeded to 512, as in the snapshot, so this key alone does not report a change on the
            // first post-process.
            m_Variables.Add("oneXEVPreambleLength", 512);
            // Must stay a boxed float, because the composite-analysis check unboxes both sides as
            // float.
            m_Variables.Add("modFormatUserEntryV", 0.0f);
            m_Variables.Add("syncFreqCompensationMode", "SlotBase");
            m_Variables.Add("activeFlagUserEntryV", 0);
            // Must stay a boxed double. The change check unboxes it as double and then narrows it
            // to float, and the snapshot seed is also a double (4.77).
            m_Variables.Add("EVDOPreambleIQPowerRatioThreshold", 4.77d);
            m_Variables.Add("useMultiCarrierFilter", false);
            m_Variables.Add("oneXEVPreambleAutoDetect", true);
            m_Variables.Add("disableFilterDelayTruncation", true);
            m_Variables.Add("printProjectionCDP", true);

            // Engine output entries paired in ConstructRelations. These seeds only stand until the
            // engine publishes values.
            m_Variables.Add("modFormatListV", tmpFloat1VR);
            m_Variables.Add("numActiveChannels", 0);
            m_Variables.Add("totalPowerInThisSlotInDBm", 0.0);
            m_Variables.Add("activeChannelListV", tmpFloat1VR);
            m_Variables.Add("normalizedCDPV", tmpFloat1VR);
            m_Variables.Add("dataSymbolV", tmpFloat1VR);
            m_Variables.Add("activeChannelThetaV", tmpFloat1VR);
            m_Variables.Add("descrambledChipV", null);
            m_Variables.Add("EVDOPreambleLengthFound", 0);
            m_Variables.Add("cdeDenominatorV", tmpFloat1VR);
            m_Variables.Add("demodBitV", tmpBoolTable);
            m_Variables.Add("firstPcgIndex", 0);
            m_Variables.Add("EVDOPreambleIndexFound", 0.0);
            m_Variables.Add("unnormalizedCDPV", tmpFloat1VR);
            m_Variables.Add("unnormalizedCDEV", tmpFloat1VR);
            m_Variables.Add("EVDOPreambleLengthFoundData", 0);
            m_Variables.Add("EVDOPreambleIndexFoundData", 0.0);
            m_Variables.Add("demodBitVData", 0);
            m_Variables.Add("activeChannelListVData", tmpFloat1VR);
            m_Variables.Add("modFormatListVData", tmpFloat1VR);

            // variables for composite result in CompAnalysis v6
            m_Variables.Add("TotalPower", -99.9);
            // CalculatingResults overwrites these with negative infinity, 0 or -1 whenever the
            // MeasOffset slot is invalid, so the seeds only show before the first calculation.
            m_Variables.Add("TotalActivePow", -999.9);
            m_Variables.Add("MaxactivePow", -999.9);
            m_Variables.Add("AvgactivePow", -999.9);
            m_Variables.Add("MaxInactivePow", -999.9);
            m_Variables.Add("AvgInactivePow", -999.9);
            m_Variables.Add("NofActiveChannel", -999);
            m_Variables.Add("IAvgActivePow", -999.9);
            m_Variables.Add("IMaxInActivePow", -999.9);
            m_Variables.Add("QAvgActivePow", -999.9);
            m_Variables.Add("QMaxInActivePow", -999.9);
            m_Variables.Add("PreambleLength", -999);
            m_Variables.Add("MacIndex", -999);
            m_Variables.Add("MinActivePow", -999.9);
            m_Variables.Add("IMaxActivePow", -999.9);
            m_Variables.Add("IMinActivePow", -999.9);
            m_Variables.Add("QMaxActivePow", -999.9);
            m_Variables.Add("QMinActivePow", -999.9);
            m_Variables.Add("DataModScheme", -999);
            m_Variables.Add("FrameOffset", -999);
            m_Variables.Add("NumOfActiveChannels", 0);


            // Outputs
            m_Variables.Add("IqRawDataVr", m_iqRawDataVr);
            // Output entries. Those paired in ConstructRelations take engine values, while
            // CodeDomainIQPowerVr, CodeDomainErrorVr, SymbolRateVr, SymbolWidthVr and
            // ActiveStateData are not paired there.
            m_Variables.Add("CodeDomainIQPowerVr", tmpDoubleVR);
            m_Variables.Add("CodeDomainErrorVr", tmpDoubleVR);
            m_Variables.Add("SymbolRateVr", tmpDoubleVR);
            m_Variables.Add("SymbolWidthVr", tmpDoubleVR);
            // ArraySegmentEx outputs start as null, and their unguarded getters return null until
            // the engine sets them.
            m_Variables.Add("MuxDataDemodBitList", null);
            m_Variables.Add("ChanDemodBitList", null);
            m_Variables.Add("ModFormatResultList", tmpDoubleVR);
            m_Variables.Add("SlotPower", tmpDoubleVR);
            m_Variables.Add("ChipPower", null);
            m_Variables.Add("IQSymble", null);
            m_Variables.Add("MuxDataDemodBitLength", tmpDoubleVR);
            m_Variables.Add("MuxDataDemodBitStartp", tmpDoubleVR);
            m_Variables.Add("ChanDemodBitLength", tmpDoubleVR);
            m_Variables.Add("ChanDemodBitStartp", tmpDoubleVR);
            m_Variables.Add("MacIndexTrace", tmpDoubleVR);
            m_Variables.Add("PreambleLengthTrace", tmpDoubleVR);
            m_Variables.Add("ChannelType", tmpDoubleVR);
            m_Variables.Add("PackedMuxDataDemodBitList", null);
            m_Variables.Add("PackedMuxDataDemodBitLength", tmpDoubleVR);
            m_Variables.Add("PackedMuxDataDemodBitStartp", tmpDoubleVR);
            m_Variables.Add("PackedChanDemodBitList", null);
            m_Variables.Add("PackedChanDemodBitLength", tmpDoubleVR);
            m_Variables.Add("PackedChanDemodBitStartp", tmpDoubleVR);
            m_Variables.Add("ActiveStateData", tmpDoubleVR);

            // CDP input
            m_Variables.Add("MeasType", EVDO.MeasResultsType.AbsoluteLinear);
            // CDP input seeds match the snapshot seeds, so an unchanged default does not itself
            // trigger reprocessing.
            m_Variables.Add("WalshCodeNum", 0);
            m_Variables.Add("IQBranch", EVDO.IQBranch.IPH);
            m_Variables.Add("MeasInterval", 0);
            m_Variables.Add("MacPosition", 0);
            m_Variables.Add("DataSource", CaptureBufferEnums.DataSourceType.Inputs);
            // The acquisition table starts as the shared m_emptyTable.
            m_Variables.Add("IQAcquisitionTable", m_emptyTable);
            m_Variables.Add("IsPassOnPostProcess", false);
        }

        /// <summary>
        /// Clears and reseeds the snapshot. Its key set decides what CopyVariables copies, and its
        /// seeds are what the first post-process compares against. Each key read by the three
        /// change checks must be added here with the same boxed type as its m_Variables
        /// counterpart, for example "alpha" as the float 0.15f.
        /// </summary>
        private void ConstructLastExecutedParameterVariables()
        {
            m_LastExecutedParameters.Clear();
            double[] tmpDoubleVR = new double[1];

            // MeasOffset is the only key IsParameterChangedForSlotOffset compares.
            m_LastExecutedParameters.Add("MeasOffset", 0);
            m_LastExecutedParameters.Add("CompositeOn", false);
            // CodeOrder starts as Hadmard and is compared in the results-only check.
            m_LastExecutedParameters.Add("CodeOrder", EVDO.CodeOrder.Hadmard);
            m_LastExecutedParameters.Add("IQCombined", false);
            m_LastExecutedParameters.Add("DemodBitsTriState", false);
            // for Bebop
            m_LastExecutedParameters.Add("spectralInversion", true);
            m_LastExecutedParameters.Add("activeIDMode", 0);
            m_LastExecutedParameters.Add("activeIDThresholdSettingMode", 0);
            m_LastExecutedParameters.Add("timingEstimationNumChipsScalingFactor", 1);
            m_LastExecutedParameters.Add("alpha", 0.15f);
            m_LastExecutedParameters.Add("oneXEVPreambleLength", 512);
            m_LastExecutedParameters.Add("modFormatUserEntryV", 0.0f);
            m_LastExecutedParameters.Add("totalNumSlots", 16);
            m_LastExecutedParameters.Add("burstSelection", "Pilot");
            m_LastExecutedParameters.Add("syncFreqCompensationMode", "SlotBase");
            m_LastExecutedParameters.Add("evmIncludingIQOffset", true);
            m_LastExecutedParameters.Add("EVDODownSubtype", 2);
            m_LastExecutedParameters.Add("useMultiChannelEstimator", false);
            m_LastExecutedParameters.Add("pnOffset", 0);
            m_LastExecutedParameters.Add("EVDOPreambleLength", 512);

            m_LastExecutedParameters.Add("modFormatIDMode", 0);
            m_LastExecutedParameters.Add("enableMultiChannelTimingCompensation", false);
            m_LastExecutedParameters.Add("activeIDPowerThresholdInDB", -20.0f);
            // Kept current by CopyVariables but compared in none of the change checks.
            m_LastExecutedParameters.Add("samplingFrequency", 3.75e6);
            m_LastExecutedParameters.Add("desiredSlotIndex", 0);
            m_LastExecutedParameters.Add("EVDOPreambleIQPowerRatioThreshold", 4.77);
            m_LastExecutedParameters.Add("EVDOPreambleAutoDetect", true);
            // Stored as float. Both the composite check and IsNotConsistentForPostProcess unbox
            // the m_Variables entry as float, so it must be stored as one there too.
            m_LastExecutedParameters.Add("signalChipRate", 1.2288e6f);
            m_LastExecutedParameters.Add("analysisMode", 0);
            m_LastExecutedParameters.Add("useMultiCarrierFilter", false);
            m_LastExecutedParameters.Add("oneXEVPreambleAutoDetect", true);
            m_LastExecutedParameters.Add("disableFilterDelayTruncation", true);
            m_LastExecutedParameters.Add("printProjectionCDP", true);

            m_LastExecutedParameters.Add("MeasType", EVDO.MeasResultsType.AbsoluteLinear);
            m_LastExecutedParameters.Add("WalshCodeNum", 0);
            m_LastExecutedParameters.Add("IQBranch", EVDO.IQBranch.IPH);
            m_LastExecutedParameters.Add("MeasInterval", 0);
            m_LastExecutedParameters.Add("MacPosition", 0);
            m_LastExecutedParameters.Add("DataSource", CaptureBufferEnums.DataSourceType.Inputs);

            // result
            m_LastExecutedParameters.Add("IsPassOnPostProcess", false);
        }

        /// <summary>
        /// Removing the Completed handler before disposing stops the engine from calling
        /// OnBebopDone afterwards. m_Bebop is set to null whether or not disposing is true, before
        /// the base class disposes.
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

        /// <summary>
        /// Order matters here. The engine must exist before ConstructRelations pairs its variables
        /// and TransferParameterVariablesToBebop writes into them. Setting Enabled last runs
        /// PrepareResources under m_Lock once m_Bebop is non-null, which the Enabled setter needs.
        /// </summary>
        public override void Initialize(IMac acqHandler)
        {
            base.Initialize(acqHandler);

            m_Bebop = new BebopCdpCdma1xevHandler();
            // The engine is initialised with a null acquisition handler. Its data is supplied
            // later through its "Data", "samplingFrequency" and "AcquisitionPoints" variables.
            m_Bebop.Initialize(null);

            m_Bebop.AddParentArrayManagerObserver(ArrayManagerObserver);
            // The delegate is kept in a field so Dispose can remove the same instance it added.
            m_BebopCompletedEventHandler = EventHandlerFactory.Create(new EventHandler(this.OnBebopDone), true);
            m_Bebop.Completed += m_BebopCompletedEventHandler;

            ConstructRelations();
            TransferParameterVariablesToBebop();

            // Applies acquisition settings to the IQ handler before enabling. SetupTask repeats
            // this before each acquisition.
            base.SetupParameterForIqAcqHandler();
            // locally enable status on
            Enabled = true;

        }

        /// <summary>
        /// Pairs engine variables with entries of this table through Utilities.CoupleVariables.
        /// Each call is made once here in Initialize.
        /// </summary>
        private void ConstructRelations()
        {
            Utilities.CoupleVariables(m_Bebop.Variables, "modFormatListV", m_Variables, "modFormatListV");
            Utilities.CoupleVariables(m_Bebop.Variables, "numActiveChannels", m_Variables, "numActiveChannels");
            Utilities.CoupleVariables(m_Bebop.Variables, "totalPowerInThisSlotInDBm", m_Variables, "totalPowerInThisSlotInDBm");
            Utilities.CoupleVariables(m_Bebop.Variables, "activeChannelListV", m_Variables, "activeChannelListV");
            Utilities.CoupleVariables(m_Bebop.Variables, "normalizedCDPV", m_Variables, "normalizedCDPV");
            Utilities.CoupleVariables(m_Bebop.Variables, "dataSymbolV", m_Variables, "dataSymbolV");
            Utilities.CoupleVariables(m_Bebop.Variables, "activeChannelThetaV", m_Variables, "activeChannelThetaV");
            Utilities.CoupleVariables(m_Bebop.Variables, "EVDOPreambleLengthFound", m_Variables, "EVDOPreambleLengthFound");
            Utilities.CoupleVariables(m_Bebop.Variables, "cdeDenominatorV", m_Variables, "cdeDenominatorV");
            Utilities.CoupleVariables(m_Bebop.Variables, "demodBitV", m_Variables, "demodBitV");
            Utilities.CoupleVariables(m_Bebop.Variables, "firstPcgIndex", m_Variables, "firstPcgIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, "EVDOPreambleIndexFound", m_Variables, "EVDOPreambleIndexFound");
            Utilities.CoupleVariables(m_Bebop.Variables, "unnormalizedCDPV", m_Variables, "unnormalizedCDPV");
            Utilities.CoupleVariables(m_Bebop.Variables, "unnormalizedCDEV", m_Variables, "unnormalizedCDEV");

            Utilities.CoupleVariables(m_Bebop.Variables, "MuxDataDemodBitList", m_Variables, "MuxDataDemodBitList");
            Utilities.CoupleVariables(m_Bebop.Variables, "ChanDemodBitList", m_Variables, "ChanDemodBitList");
            Utilities.CoupleVariables(m_Bebop.Variables, "SlotPower", m_Variables, "SlotPower");
            Utilities.CoupleVariables(m_Bebop.Variables, "ChipPower", m_Variables, "ChipPower");
            Utilities.CoupleVariables(m_Bebop.Variables, "IQSymble", m_Variables, "IQSymble");
            Utilities.CoupleVariables(m_Bebop.Variables, "MuxDataDemodBitLength", m_Variables, "MuxDataDemodBitLength");
            Utilities.CoupleVariables(m_Bebop.Variables, "MuxDataDemodBitStartp", m_Variables, "MuxDataDemodBitStartp");
            Utilities.CoupleVariables(m_Bebop.Variables, "ChanDemodBitLength", m_Variables, "ChanDemodBitLength");
            Utilities.CoupleVariables(m_Bebop.Variables, "ChanDemodBitStartp", m_Variables, "ChanDemodBitStartp");
            // The two renamed pairings send the engine's PreambleLength and MacIndex to the
            // "...Trace" keys. This keeps them apart from the scalar "PreambleLength" and
            // "MacIndex" results that CalculatingResults writes.
            Utilities.CoupleVariables(m_Bebop.Variables, "PreambleLength", m_Variables, "PreambleLengthTrace");
            Utilities.CoupleVariables(m_Bebop.Variables, "MacIndex", m_Variables, "MacIndexTrace");
            Utilities.CoupleVariables(m_Bebop.Variables, "ChannelType", m_Variables, "ChannelType");
            Utilities.CoupleVariables(m_Bebop.Variables, "ModFormatResultList", m_Variables, "ModFormatResultList");

            Utilities.CoupleVariables(m_Bebop.Variables, "descrambledChipV", m_Variables, "descrambledChipV");
            Utilities.CoupleVariables(m_Bebop.Variables, "modFormatListVData", m_Variables, "modFormatListVData");
            Utilities.CoupleVariables(m_Bebop.Variables, "EVDOPreambleLengthFoundData", m_Variables, "EVDOPreambleLengthFoundData");
            Utilities.CoupleVariables(m_Bebop.Variables, "demodBitVData", m_Variables, "demodBitVData");
            Utilities.CoupleVariables(m_Bebop.Variables, "EVDOPreambleIndexFoundData", m_Variables, "EVDOPreambleIndexFoundData");
            Utilities.CoupleVariables(m_Bebop.Variables, "activeChannelListVData", m_Variables, "activeChannelListVData");

            Utilities.CoupleVariables(m_Bebop.Variables, "PackedMuxDataDemodBitList", m_Variables, "PackedMuxDataDemodBitList");
            Utilities.CoupleVariables(m_Bebop.Variables, "PackedMuxDataDemodBitLength", m_Variables, "PackedMuxDataDemodBitLength");
            Utilities.CoupleVariables(m_Bebop.Variables, "PackedMuxDataDemodBitStartp", m_Variables, "PackedMuxDataDemodBitStartp");
            Utilities.CoupleVariables(m_Bebop.Variables, "PackedChanDemodBitList", m_Variables, "PackedChanDemodBitList");
            Utilities.CoupleVariables(m_Bebop.Variables, "PackedChanDemodBitLength", m_Variables, "PackedChanDemodBitLength");
            Utilities.CoupleVariables(m_Bebop.Variables, "PackedChanDemodBitStartp", m_Variables, "PackedChanDemodBitStartp");

            Utilities.CoupleVariables(m_Bebop.Variables, "FrameOffset", m_Variables, "FrameOffset");
        }

        #region IAcquisitionGroup
        /// <summary>
        /// The setter propagates to the base and the engine, then prepares or releases resources
        /// under m_Lock. Execute and ExecutePostAcqProcess take the same lock, so the switch does
        /// not interleave with their locked sections. m_Bebop must be non-null, which Initialize
        /// guarantees.
        /// </summary>
        public override bool Enabled
        {
            get 
            { 
                return m_Enabled; 
            }
            set
            {
                base.Enabled = value;
                m_Bebop.Enabled = value;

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

        /// <summary>
        /// Resets unnormalizedCDPV to a fresh one-element array and releases the calculation
        /// environment. The Enabled setter calls it on disable.
        /// </summary>
        public override void ReleaseResources()
        {
            ResetTracesAndScalarResults();
            CalcResultsCdpCdma1xev.ReleaseEnvironment(m_calcEnvironment);
        }

        /// <summary>
        /// Empties the raw IQ buffer so data from before the enable is not processed again, and
        /// releases the calculation environment. CalculatingResults calls InitEnvironment before
        /// each per-slot pass.
        /// </summary>
        public override void PrepareResources()
        {
            m_iqRawDataVr.Resize(0);
            CalcResultsCdpCdma1xev.ReleaseEnvironment(m_calcEnvironment);
        }

        /// <summary>
        /// Only unnormalizedCDPV is reset here. Other traces keep their last values until the next
        /// calculation.
        /// </summary>
        private void ResetTracesAndScalarResults()
        {
            float[] tmpFloatVR = new float[1];

            m_Variables["unnormalizedCDPV"].Value = tmpFloatVR;
        }
        #endregion

        #region Thread Method
        /// <summary>
        /// Acquisition length is (slots + 4) slot times, 16 slots more when analysisMode is 1, plus
        /// 50 µs. One slot is 1/600 s, i.e. 2048 chips at 1.2288 Mcps. Example: 16 slots in mode 0
        /// give 20/600 ≈ 33.33 ms + 0.05 ms ≈ 33.38 ms, and in mode 1 give 36/600 = 60 ms + 0.05
        /// ms.
        /// </summary>
        protected override void SetupTask()
        {
            base.SetupTask();

            double acqTime;
            if ((int)m_Variables["analysisMode"].Value == 1)
            {
                acqTime = (16 + TotalNumSlots + 4) * 0.0016666666666666668;
            }
            else
            {
                acqTime = (TotalNumSlots + 4) * 0.0016666666666666668;
            }

            // AcquisitionTime gains the same 50 µs that TriggerDelay loses below. The capture
            // therefore starts 50 µs earlier and ends where it would without the shift.
            this.AcquisitionTime = acqTime + 0.00005;
            this.AcquisitionPoints = 0;

            // The base parameters are re-applied before the delay and decimation overrides, so
            // those two values win. The IQ handler's Setup must follow all three.
            base.SetupParameterForIqAcqHandler();
            m_IQAcqHandler.TriggerDelay = this.TriggerDelay - 0.00005;
            m_IQAcqHandler.VideoDecimation = 2;
            m_IQAcqHandler.Setup();

            // Engine setup follows acquisition setup for each task.
            m_Bebop.Setup();
        }

        /// <summary>
        /// m_Aborted is set first, so Execute, ProcessData, CalculatingResults, PostProcessData and
        /// OnBebopDone stop early. The acquisition handler, engine and worker thread are then
        /// aborted together under the el lock, before the base abort.
        /// </summary>
        protected override void AbortTask()
        {
            m_Aborted = true;

            lock (el)
            {
                if (m_IQAcqHandler != null)
                {
                    m_IQAcqHandler.Abort();
                }

                if (m_Bebop != null)
                {
                    m_Bebop.Abort();
                }

                if (m_Thread != null)
                {
                    m_Thread.SafeAbort();
                }
            }

            base.AbortTask();

            // Add abort clause
            if (m_Bebop != null)
            {
                m_Bebop.Abort();
            }
        }

        /// <summary>
        /// Returns at once when disabled. While the demod is restarting, it clears StatusBits,
        /// signals the thread's "Execute" event and returns. Otherwise it works on existing data:
        /// the Inputs source post-processes the last engine run, and other sources run the engine
        /// on the capture buffer, both under m_Lock.
        /// </summary>
        public override void Execute()
        {
            if (m_Enabled == false)
            {
                return;
            }

            lock (m_Lock)
            {
                if (DemodExecutionMode == EVDO.DemodExecutionMode.DEMOD_RESTARTING)
                {
                    this.StatusBits = m_emptyTable;
                    this.StatusBits.Clear();

                    // Signal acq event and return immediately
                    m_Thread.SignalEvent("Execute");
                    return;                 
                }

                if (m_Aborted == false)
                {
                    if (DataSource == CaptureBufferEnums.DataSourceType.Inputs)
                    {
                        PostProcessData();
                    }
                    else
                    {
                        RunBebopEngineForCaptureBuffer();
                    }
                }
            }
        }

        /// <summary>
        /// Does work only while restarting. With Inputs it starts an IQ acquisition, whose results
        /// OnAcqDataReady and ExecutePostAcqProcess pick up. Otherwise it runs the engine on the
        /// capture buffer.
        /// </summary>
        protected override void ExecuteTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask", "MacQpskevm");

            if (DemodExecutionMode == EVDO.DemodExecutionMode.DEMOD_RESTARTING)
            {
                if (DataSource == CaptureBufferEnums.DataSourceType.Inputs)
                {
                    m_IQAcqHandler.Execute();
                }
                else
                {
                    RunBebopEngineForCaptureBuffer();
                }
            }
        }

        /// <summary>
        /// Copies current parameters to the engine and starts it. OnBebopDone, hooked to the
        /// engine's Completed event, handles the outcome. It does nothing once aborted.
        /// </summary>
        private void ProcessData()
        {
            if (!m_Aborted)
            {
                TransferParameterVariablesToBebop();
                
                m_Bebop.Execute();
            }
        }

        /// <summary>
        /// Reprocesses the last acquisition without a new capture. If the acquisition cannot cover
        /// the slot range, it marks IsPassOnPostProcess false and changes nothing else. Otherwise
        /// the engine re-runs only as far as the changed parameters require, and results are
        /// recalculated for every post-process type, including NO_POSTPROCESS.
        /// </summary>
        private void PostProcessData()
        {
            if (IsNotConsistentForPostProcess() == true)
            {
                m_Variables["IsPassOnPostProcess"].Value = false;
                return;
            }

            // Parameters go to the engine before the decision. This does not affect
            // DecidePostProcessType, which compares m_Variables with the snapshot.
            TransferParameterVariablesToBebop();

	        EVDO.DemodPostProcessType postType = DecidePostProcessType();

            if (postType == EVDO.DemodPostProcessType.COMPOSITE_ANALYSIS_REQUIRED)
            {
                // Full composite analysis of the stored data by the engine, for parameter changes
                // that alter how slots are analysed.
                m_Bebop.MeasureCdp(false);
            }
            else if (postType == EVDO.DemodPostProcessType.CALC_RESULTS_AND_SLOT_OFFSET_UPDATE)
            {
                // Only MeasOffset changed, so the engine updates its slot offset before the
                // recalculation.
                m_Bebop.ExecuteTaskSlotOffsetUpdate();
            }

            CalculatingResults();

            // An abort during the calculation leaves the snapshot and IsPassOnPostProcess as they
            // were. The next call then sees the same parameter differences again.
            if (m_Aborted)  { return; }

            CopyVariables(m_Variables, m_LastExecutedParameters);
            m_Variables["IsPassOnPostProcess"].Value = true;
        }

        /// <summary>
        /// Overwrites each listed engine input with this table's value under the same key. It runs
        /// before every engine run and post-process, so every key must exist in both tables.
        /// </summary>
        private void TransferParameterVariablesToBebop()
        {
            {
                m_Bebop.Variables["DemodBitsTriState"].Value = m_Variables["DemodBitsTriState"].Value;

                m_Bebop.Variables["spectralInversion"].Value = m_Variables["spectralInversion"].Value;
                m_Bebop.Variables["activeIDMode"].Value = m_Variables["activeIDMode"].Value;
                m_Bebop.Variables["activeIDThresholdSettingMode"].Value = m_Variables["activeIDThresholdSettingMode"].Value;
                m_Bebop.Variables["timingEstimationNumChipsScalingFactor"].Value = m_Variables["timingEstimationNumChipsScalingFactor"].Value;
                m_Bebop.Variables["alpha"].Value = m_Variables["alpha"].Value;
                m_Bebop.Variables["oneXEVPreambleLength"].Value = m_Variables["oneXEVPreambleLength"].Value;
                m_Bebop.Variables["modFormatUserEntryV"].Value = m_Variables["modFormatUserEntryV"].Value;
                m_Bebop.Variables["totalNumSlots"].Value = m_Variables["totalNumSlots"].Value;
                m_Bebop.Variables["burstSelection"].Value = m_Variables["burstSelection"].Value;
                m_Bebop.Variables["syncFreqCompensationMode"].Value = m_Variables["syncFreqCompensationMode"].Value;
                m_Bebop.Variables["evmIncludingIQOffset"].Value = m_Variables["evmIncludingIQOffset"].Value;
                m_Bebop.Variables["EVDODownSubtype"].Value = m_Variables["EVDODownSubtype"].Value;
                m_Bebop.Variables["activeFlagUserEntryV"].Value = m_Variables["activeFlagUserEntryV"].Value;
                m_Bebop.Variables["useMultiChannelEstimator"].Value = m_Variables["useMultiChannelEstimator"].Value;
                m_Bebop.Variables["pnOffset"].Value = m_Variables["pnOffset"].Value;
                m_Bebop.Variables["EVDOPreambleLength"].Value = m_Variables["EVDOPreambleLength"].Value;
                m_Bebop.Variables["modFormatIDMode"].Value = m_Variables["modFormatIDMode"].Value;

                m_Bebop.Variables["enableMultiChannelTimingCompensation"].Value = m_Variables["enableMultiChannelTimingCompensation"].Value;
                m_Bebop.Variables["activeIDPowerThresholdInDB"].Value = m_Variables["activeIDPowerThresholdInDB"].Value;
                m_Bebop.Variables["desiredSlotIndex"].Value = m_Variables["desiredSlotIndex"].Value;
                m_Bebop.Variables["EVDOPreambleIQPowerRatioThreshold"].Value = m_Variables["EVDOPreambleIQPowerRatioThreshold"].Value;
                m_Bebop.Variables["EVDOPreambleAutoDetect"].Value = m_Variables["EVDOPreambleAutoDetect"].Value;
                m_Bebop.Variables["signalChipRate"].Value = m_Variables["signalChipRate"].Value;
                m_Bebop.Variables["analysisMode"].Value = m_Variables["analysisMode"].Value;
                m_Bebop.Variables["useMultiCarrierFilter"].Value = m_Variables["useMultiCarrierFilter"].Value;
                m_Bebop.Variables["oneXEVPreambleAutoDetect"].Value = m_Variables["oneXEVPreambleAutoDetect"].Value;
                m_Bebop.Variables["disableFilterDelayTruncation"].Value = m_Variables["disableFilterDelayTruncation"].Value;
                m_Bebop.Variables["printProjectionCDP"].Value = m_Variables["printProjectionCDP"].Value;
                m_Bebop.Variables["WalshCodeNum"].Value = m_Variables["WalshCodeNum"].Value;
                m_Bebop.Variables["IQCombined"].Value = m_Variables["IQCombined"].Value;
                m_Bebop.Variables["IQBranch"].Value = m_Variables["IQBranch"].Value;
                m_Bebop.Variables["MeasOffset"].Value = m_Variables["MeasOffset"].Value;
                m_Bebop.Variables["MeasType"].Value = m_Variables["MeasType"].Value;
                m_Bebop.Variables["MeasInterval"].Value = m_Variables["MeasInterval"].Value;
                m_Bebop.Variables["MacPosition"].Value = m_Variables["MacPosition"].Value;
			}
        }

        /// <summary>
        /// Returns true (unusable) unless the slot range fits and enough points were acquired. The
        /// need is (totalNumSlots + preamble) × 2048 × fs / chip rate, where preamble is 16 slots
        /// when analysisMode is 1. Example: 16 slots, mode 0, fs 3.75 MHz and 1.2288 Mcps need 16 ×
        /// 2048 × 3.75e6 / 1.2288e6 = 100000 points; mode 1 needs 200000.
        /// </summary>
        private bool IsNotConsistentForPostProcess()
        {
            bool retVal = true;

            // check if acquisition points is enough
            double fs = (double)m_Variables["samplingFrequency"].Value;
            int acqSize = (int)m_Variables["ActualAcquisitionPointsSr"].Value;
            int totalSlotNum = (int)m_Variables["totalNumSlots"].Value;
            int measInterval = (int)m_Variables["MeasInterval"].Value;
            int measOffset = (int)m_Variables["MeasOffset"].Value;

            float signalChipRate = (float)m_Variables["signalChipRate"].Value;

            // Offset 10 with interval 8 on 16 slots fails this test, so retVal stays true.
            if (totalSlotNum >= measOffset + measInterval)
            {
                int preamble = 0;
                if ((int)m_Variables["analysisMode"].Value == 1)
                {
                    preamble = 16;
                }
                else
                {
                    preamble = 0;
                }

                // Computed in double, then truncated toward zero by the int cast.
                int reqN = (int)((totalSlotNum + preamble) * 2048 * fs / signalChipRate);
                if (acqSize >= reqN)
                {
                    retVal = false;
                }
            }

            return retVal;
        }

        /// <summary>
        /// CopyAndCheckCaptureBuffer must succeed first. The engine then gets the raw buffer, half
        /// the capture-buffer length as the point count (two values per point), and this object's
        /// sampling frequency. This path does not check acquisition size.
        /// </summary>
        protected override void RunBebopEngineForCaptureBuffer()
        {
            // Prepare capture buffer data
            bool isCopied = CopyAndCheckCaptureBuffer();
            if (isCopied == false)
            {
                return;
            }

            m_Bebop.Variables["Data"].Value = m_iqRawDataVr;
            m_Bebop.Variables["AcquisitionPoints"].Value = CaptureBuffer.Length / 2;
            m_Bebop.Variables["samplingFrequency"].Value = this.SamplingFrequency;

            if (!m_Aborted) 
            {
                ProcessData();
            }
        }

        /// <summary>
        /// Picks one action in a fixed priority: a composite-analysis change beats a MeasOffset
        /// change, which beats a results-only change. Example: changing MeasOffset and WalshCodeNum
        /// together gives CALC_RESULTS_AND_SLOT_OFFSET_UPDATE.
        /// </summary>
        private EVDO.DemodPostProcessType DecidePostProcessType()
        {
            EVDO.DemodPostProcessType retType;

            if (IsParameterChangedForCompositeAnalysis())
            {
                retType = EVDO.DemodPostProcessType.COMPOSITE_ANALYSIS_REQUIRED;
            }
            else if (IsParameterChangedForSlotOffset())
            {
                retType = EVDO.DemodPostProcessType.CALC_RESULTS_AND_SLOT_OFFSET_UPDATE;
            }
            else if (IsParameterChangedForCalcResults())
            {
                retType = EVDO.DemodPostProcessType.CALC_RESULTS_ONLY; 
            }
            else
            {
                retType = EVDO.DemodPostProcessType.NO_POSTPROCESS;
            }

            return retType;
        }

		// Bebop parameters
        private bool IsParameterChangedForCompositeAnalysis()
        {
            // Every listed key is checked, with no early exit. Each cast must match the boxed type
            // in both tables, otherwise unboxing throws InvalidCastException.
            bool retVal = false;

            if ((bool)m_LastExecutedParameters["spectralInversion"].Value != (bool)m_Variables["spectralInversion"].Value)
            {
                retVal = true;
            }

            if ((int)m_LastExecutedParameters["activeIDMode"].Value != (int)m_Variables["activeIDMode"].Value)
            {
                retVal = true;
            }

            if ((int)m_LastExecutedParameters["activeIDThresholdSettingMode"].Value != (int)m_Variables["activeIDThresholdSettingMode"].Value)
            {
                retVal = true;
            }

            if ((int)m_LastExecutedParameters["timingEstimationNumChipsScalingFactor"].Value != (int)m_Variables["timingEstimationNumChipsScalingFactor"].Value)
            {
                retVal = true;
            }

            if ((float)m_LastExecutedParameters["alpha"].Value != (float)m_Variables["alpha"].Value)
            {
                retVal = true;
            }

            if ((int)m_LastExecutedParameters["oneXEVPreambleLength"].Value != (int)m_Variables["oneXEVPreambleLength"].Value)
            {
                retVal = true;
            }

            if ((float)m_LastExecutedParameters["modFormatUserEntryV"].Value != (float)m_Variables["modFormatUserEntryV"].Value)
            {
                retVal = true;
            }

            if ((int)m_LastExecutedParameters["totalNumSlots"].Value != (int)m_Variables["totalNumSlots"].Value)
            {
                retVal = true;
            }

            // Both sides are cast to string, so != compares text rather than references.
            if ((string)m_LastExecutedParameters["burstSelection"].Value != (string)m_Variables["burstSelection"].Value)
            {
                retVal = true;
            }

            if ((string)m_LastExecutedParameters["syncFreqCompensationMode"].Value != (string)m_Variables["syncFreqCompensationMode"].Value)
            {
                retVal = true;
            }

            if ((bool)m_LastExecutedParameters["evmIncludingIQOffset"].Value != (bool)m_Variables["evmIncludingIQOffset"].Value)
            {
                retVal = true;
            }

            if ((int)m_LastExecutedParameters["EVDODownSubtype"].Value != (int)m_Variables["EVDODownSubtype"].Value)
            {
                retVal = true;
            }

            if ((int)m_LastExecutedParameters["pnOffset"].Value != (int)m_Variables["pnOffset"].Value)
            {
                retVal = true;
            }

            if ((int)m_LastExecutedParameters["EVDOPreambleLength"].Value != (int)m_Variables["EVDOPreambleLength"].Value)
            {
                retVal = true;
            }

            if ((int)m_LastExecutedParameters["modFormatIDMode"].Value != (int)m_Variables["modFormatIDMode"].Value)
            {
                retVal = true;
            }

            if ((int)m_LastExecutedParameters["desiredSlotIndex"].Value != (int)m_Variables["desiredSlotIndex"].Value)
            {
                retVal = true;
            }

            // Both values are narrowed to float, so differences finer than float precision count
            // as unchanged.
            if ((float)(double)m_LastExecutedParameters["EVDOPreambleIQPowerRatioThreshold"].Value != (float)(double)m_Variables["EVDOPreambleIQPowerRatioThreshold"].Value)
            {
                retVal = true;
            }

            if ((bool)m_LastExecutedParameters["EVDOPreambleAutoDetect"].Value != (bool)m_Variables["EVDOPreambleAutoDetect"].Value)
            {
                retVal = true;
            }

            if ((float)m_LastExecutedParameters["signalChipRate"].Value != (float)m_Variables["signalChipRate"].Value)
            {
                retVal = true;
            }

            if ((int)m_LastExecutedParameters["analysisMode"].Value != (int)m_Variables["analysisMode"].Value)
            {
                retVal = true;
            }

            // MacPosition is grouped with the engine parameters here, although it is a CDP input.
            if ((int)m_LastExecutedParameters["MacPosition"].Value != (int)m_Variables["MacPosition"].Value)
            {
                retVal = true;
            }

            return retVal;
        }
        //Non Bebop parameters
        private bool IsParameterChangedForCalcResults()
        {
            // These keys change only how results are derived from the engine output already held.
            // PostProcessData recalculates without re-running the engine.
            bool retVal = false;
            // "CodeOrder" is compared but not forwarded in TransferParameterVariablesToBebop.
            if ((EVDO.CodeOrder)m_LastExecutedParameters["CodeOrder"].Value != (EVDO.CodeOrder)m_Variables["CodeOrder"].Value)
            {
                retVal = true;
            }

            if ((bool)m_LastExecutedParameters["IQCombined"].Value != (bool)m_Variables["IQCombined"].Value)
            {
                retVal = true;
            }

            if ((EVDO.MeasResultsType)m_LastExecutedParameters["MeasType"].Value != (EVDO.MeasResultsType)m_Variables["MeasType"].Value)
            {
                retVal = true;
            }

            if ((int)m_LastExecutedParameters["WalshCodeNum"].Value != (int)m_Variables["WalshCodeNum"].Value)
            {
                retVal = true;
            }

            if ((EVDO.IQBranch)m_LastExecutedParameters["IQBranch"].Value != (EVDO.IQBranch)m_Variables["IQBranch"].Value)
            {
                retVal = true;
            }

            if ((int)m_LastExecutedParameters["MeasInterval"].Value != (int)m_Variables["MeasInterval"].Value)
            {
                retVal = true;
            }

            if ((bool)m_LastExecutedParameters["DemodBitsTriState"].Value != (bool)m_Variables["DemodBitsTriState"].Value)
            {
                retVal = true;
            }

            return retVal;
        }

        private bool IsParameterChangedForSlotOffset()
        {
        	// Only MeasOffset is compared. When it changes, the engine updates its slot offset
        	// without a full composite analysis.
        	bool retVal = false;
        	if ((int)m_LastExecutedParameters["MeasOffset"].Value != (int)m_Variables["MeasOffset"].Value)
            {
                retVal = true;
            }

        	return retVal;
        }

        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            // After the base allocation, the calculation environment and ArrayManagerObserver are
            // handed to CalcResultsCdpCdma1xev.
            base.OnAllocateArraySegments(sender, args);

            CalcResultsCdpCdma1xev.OnAllocateArraySegments(m_calcEnvironment, ArrayManagerObserver);
        }
        #endregion

        /// <summary>
        /// Does nothing after an abort. Only when the acquisition handler reports errors or
        /// warnings does it copy status bits, raise Completed without processing on missing data or
        /// an out-of-range frequency, and record sampling details. Otherwise it goes straight to
        /// signalling "AcqDone".
        /// </summary>
        protected override void OnAcqDataReady(object sender, EventArgs e)
        {
            string message = "CDMA1xEV ModAcc.OnAcqDataReady() called";

            System.Diagnostics.Trace.WriteLine(message);

            if (m_Aborted == false)
            {
                if (m_IQAcqHandler.ErrorsAndWarnings.Count != 0)
                {
                    // If we got any error from the acq handler
                    EVDOMacUitilities.CopyStatusTable(m_IQAcqHandler.StatusBits, (Hashtable)m_Variables["StatusBits"].Value);

                    if (m_IQAcqHandler == null || m_IQAcqHandler.DataFloat == null)
                    {
                        AssertUtil.DebugAssert(Name, false, "Acquisition fail", "");
                        this.SafeInvokeCompletedEvent(this, EventArgs.Empty);
                        return;
                    }

                    if (this.StatusBits.Contains(StatusQuestionableIntegrity.MeasInvalidFreqOutOfRange))
                    {
                        this.SafeInvokeCompletedEvent(this, EventArgs.Empty);
                        return;
                    }

                    // Example: a SampleInterval of 1/3.75e6 s gives fs = 3.75 MHz.
                    double fs = 1.0 / m_IQAcqHandler.SampleInterval;
                    m_Variables["samplingFrequency"].Value = fs;
                    m_Variables["ActualAcquisitionPoints"].Value = m_IQAcqHandler.ActualAcquisitionPoints;
                    m_Variables["SampleInterval"].Value = m_IQAcqHandler.SampleInterval;
                    m_Variables["ActualAcqTime"].Value = m_IQAcqHandler.ActualAcqTime;
                    m_Variables["ActualIFBW"].Value = m_IQAcqHandler.ActualIFBw;
                }

                m_Thread.SignalEvent("AcqDone");
            }
        }

        /// <summary>
        /// Copies the acquired samples into m_iqRawDataVr under m_Lock and gives the engine the
        /// buffer, rate and point count. It then runs the engine, unless too few points were
        /// captured, in which case Completed is raised with no new results. Missing data or zero
        /// points simply return.
        /// </summary>
        protected override void ExecutePostAcqProcess()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "RunBebopEngine", "Cdp1xEvdo");

            if (m_IQAcqHandler == null)
            {
                AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler == null", "");
                return;
            }

            if (m_IQAcqHandler.DataFloat == null)
            {
                AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler.DataFloat == null", "");
                return;  // Changes to sleep mode
            }

            if (m_IQAcqHandler.ActualAcquisitionPoints == 0) //Still can't be too low
            {
                AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler.ActualAcquisitionPoints == 0", "");
                return;  // Changes to sleep mode
            }

            // Two floats per acquired point. For example, 100000 points fill 200000 buffer
            // entries.
            int dSz = m_IQAcqHandler.ActualAcquisitionPoints * 2;
            int preamble = 0;

            double fs = 1.0 / m_IQAcqHandler.SampleInterval;
            // preamble is 0 here, so the threshold is (slots + 1) × 1024 × fs / chip rate.
            // Example: 16 slots, 3.75 MHz and 1.2288 Mcps give 17 × 1024 × 3.0517578125 = 53125
            // points.
            int reqAcqPointsFor16Slot = (int)((TotalNumSlots + 1 + preamble) * 1024 * fs / SignalChipRate);

            lock (m_Lock)
            {
                // The engine's "Data" is set to this same buffer object below. Resizing and
                // filling happen under m_Lock, like Execute and the Enabled switch.
                m_iqRawDataVr.Resize(dSz);
                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, dSz);
                m_Variables["IqRawDataVr"].Value = m_iqRawDataVr;

                m_Variables["samplingFrequency"].Value = fs;
                m_Variables["ActualAcquisitionPointsSr"].Value = m_IQAcqHandler.ActualAcquisitionPoints;
                
                m_Bebop.Variables["Data"].Value = m_iqRawDataVr;
                m_Bebop.Variables["samplingFrequency"].Value = fs;
                m_Bebop.Variables["AcquisitionPoints"].Value = m_IQAcqHandler.ActualAcquisitionPoints;
            }

            int inoutSmplsLen = m_IQAcqHandler.ActualAcquisitionPoints;
            // The short-capture return happens after the buffer and engine inputs are updated, so
            // they hold the short data afterwards.
            if (inoutSmplsLen < reqAcqPointsFor16Slot)
            {
                this.SafeInvokeCompletedEvent(this, EventArgs.Empty);
                return;
            }

            if (m_Aborted == false)
            {
                ProcessData();
            }
        }
        #region Callback to indicate bebop engine was done
        /// <summary>
        /// Runs on whatever thread raises the engine's Completed event and does not take m_Lock. It
        /// calculates results and raises Completed unless aborted.
        /// </summary>
        private void OnBebopDone(object source, EventArgs args)
        {
            if (m_Aborted == false)
            {
                CalculatingResults();
                this.SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
        }
        #endregion

        /// <summary>
        /// Records any composite-analysis error for the MeasOffset slot. If that slot is invalid,
        /// it writes negative infinity and zero results. Otherwise it reinitialises the
        /// environment, runs every slot from 0 to totalNumSlots - 1 through the engine traces and
        /// CalcResultsCdpCdma1xev.Excute, and reloads the MeasOffset slot's traces before the final
        /// result. Both branches refresh the snapshot.
        /// </summary>
        private void CalculatingResults()
        {
            int[] errorComposite = m_Bebop.ErrorCompositeAnalysisInSlot;
            int[] dataErrorComposite = m_Bebop.DataErrorCompositeAnalysisInSlot;
            int totalSlotNum = (int)m_Variables["totalNumSlots"].Value;
            int measOffset = (int)m_Variables["MeasOffset"].Value;

            // The engine arrays are read before the abort check, but nothing is written after an
            // abort.
            if (m_Aborted) { return ; }

            // Added for Error table
            if (measOffset < errorComposite.Length && errorComposite[measOffset] > 0)
            {
                EvdoMacErrorInfo errInfo = m_MacErrorTable.GetErrorInfo(errorComposite[measOffset]);

                if (errInfo.StatusId != null && ((Hashtable)m_Variables["StatusBits"].Value).ContainsKey(errInfo.StatusId) == false)
                {
                    ((Hashtable)m_Variables["StatusBits"].Value).Add(errInfo.StatusId, errInfo.Error);
                }
            }

            // IsValidResult treats a MeasOffset at or past the array length as an invalid slot.
            if (IsValidResult(measOffset) == false)
            {
                // Writing into the existing arrays keeps their references. Entries sharing the
                // same seed instance see the same values.
                double[] cdpPowV = (double[])m_Variables["CodeDomainIQPowerVr"].Value;
                for (int i = 0; i < cdpPowV.Length; i++)
                {
                    cdpPowV[i] = Double.NegativeInfinity;
                }
                cdpPowV = (double[])m_Variables["CodeDomainErrorVr"].Value;
                for (int i = 0; i < cdpPowV.Length; i++)
                {
                    cdpPowV[i] = Double.NegativeInfinity;
                }

                m_Variables["TotalPower"].Value = Double.NegativeInfinity;
                m_Variables["TotalActivePow"].Value = Double.NegativeInfinity;
                m_Variables["MaxactivePow"].Value = Double.NegativeInfinity;
                m_Variables["AvgactivePow"].Value = Double.NegativeInfinity;
                m_Variables["MaxInactivePow"].Value = Double.NegativeInfinity;
                m_Variables["AvgInactivePow"].Value = Double.NegativeInfinity;
                m_Variables["NofActiveChannel"].Value = 0;
                m_Variables["IAvgActivePow"].Value = Double.NegativeInfinity;
                m_Variables["IMaxInActivePow"].Value = Double.NegativeInfinity;
                m_Variables["QAvgActivePow"].Value = Double.NegativeInfinity;
                m_Variables["QMaxInActivePow"].Value = Double.NegativeInfinity;
                m_Variables["PreambleLength"].Value = 0;
                m_Variables["MacIndex"].Value = -1;
                m_Variables["MinActivePow"].Value = Double.NegativeInfinity;
                m_Variables["IMaxActivePow"].Value = Double.NegativeInfinity;
                m_Variables["IMinActivePow"].Value = Double.NegativeInfinity;
                m_Variables["QMaxActivePow"].Value = Double.NegativeInfinity;
                m_Variables["QMinActivePow"].Value = Double.NegativeInfinity;
                m_Variables["firstPcgIndex"].Value = 0;
                m_Variables["DataModScheme"].Value = 0;
                m_Variables["FrameOffset"].Value = 0;

                CopyVariables(m_Variables, m_LastExecutedParameters);
                return;
            }

            // The environment is reset before the loop, so accumulation starts fresh for each
            // calculation.
            CalcResultsCdpCdma1xev.InitEnvironment(m_calcEnvironment);

            // Each pass selects slot i's traces in the engine and then hands them to
            // CalcResultsCdpCdma1xev.Excute. The two calls must stay in this order.
            for (int i = 0; i < totalSlotNum; i++)
            {
                m_Bebop.TakeTracesBySlotOffset(i);
                CalcResultsCdpCdma1xev.Excute(i, m_Variables, errorComposite, dataErrorComposite, m_calcEnvironment);
            }

            //Recalculates for MeasOffsets data
            m_Bebop.TakeTracesBySlotOffset(measOffset);
            // The final result is generated after the MeasOffset slot is reselected, so trace
            // outputs reflect that slot rather than the last loop slot.
            CalcResultsCdpCdma1xev.GenerateFinalResult(m_Variables);

            CopyVariables(m_Variables, m_LastExecutedParameters);
        }

        /// <summary>
        /// Walks the destination's keys, so only snapshot keys are copied, and each must also exist
        /// in the source. activeFlagUserEntryV is handled by EVDOMacUitilities.CopyVector on the
        /// two float[] values instead of by assignment.
        /// </summary>
        private void CopyVariables(IVariables source, IVariables dest)
        {
            foreach (string destKey in dest.Keys)
            {
                if (destKey == "activeFlagUserEntryV")
                {
                    EVDOMacUitilities.CopyVector((float[])dest[destKey].Value,
                                                 (float[])source[destKey].Value);
                    continue;
                }

                dest[destKey].Value = source[destKey].Value;
            }
        }

        /// <summary>
        /// CalculatingResults calls this for the MeasOffset slot. An empty
        /// ErrorCompositeAnalysisInSlot makes every index invalid.
        /// </summary>
        private bool IsValidResult(int slotIndex)
        {
            int[] tmpErrorComposite = m_Bebop.ErrorCompositeAnalysisInSlot;
            // Only codes 0, 11, 12 and 2000 count as usable; any other nonzero composite-analysis
            // code marks the slot invalid. A slotIndex past the end of ErrorCompositeAnalysisInSlot
            // is also invalid.
            if (slotIndex >= tmpErrorComposite.Length)
            {
                return false;
            }

            if ((tmpErrorComposite[slotIndex] != 0) && // handles the error cases
                (tmpErrorComposite[slotIndex] != 11) &&
                (tmpErrorComposite[slotIndex] != 12) &&
                (tmpErrorComposite[slotIndex] != 2000) // slot number error compensated.
               )
            {
                return false;
            }

            return true;
        }
    }

}
