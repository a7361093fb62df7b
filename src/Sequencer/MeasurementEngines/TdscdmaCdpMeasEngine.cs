/*
 * Runs one measurement pass over a block of captured IQ floats and publishes the results as named
 * entries in the inherited variable table. A single shared engine owns a bebop handler whose
 * settings tables and seven trace buffers are wired together once in the constructor. Each
 * RunCalculation copies the public input properties onto the handler and into selected table
 * entries, executes the handler on the samples, and maps its error id to an integrity result. On a
 * clean result, SubProcCdp and SubProcCdpSummary turn the handler's output into the Calculated...
 * entries; otherwise every result entry and trace buffer is reset to its no-result state. The
 * getter properties only read the table, so they always reflect the last run.
 */
using System;
using Agilent.SA.Types;
using Agilent.SAPhysics.Interfaces1;
using Agilent.SAPhysics.Interfaces11;
using Agilent.SAPhysics.Interfaces4;
using Agilent.Physics;
using Agilent.SA.InstInterfaces;
using Agilent.Common.MemoryManager;
using Agilent.SA.MAC.Sequencer.MeasurementEngines;
using Agilent.SA.GpsaTypes;
using Agilent.SA.MAC.CaptureBufferEnums;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
	/// <summary>
	/// Settings come in through the auto-properties, which SetupBebopHandler reads on every run.
	/// Results go out through m_Variables, which the getters below cast to fixed types. Each key
	/// must therefore keep the value type its getter expects, or the cast throws.
	/// </summary>
	internal class TdscdmaCdpMeasEngine : MeasEngineBase
	{
        /// <summary>
        /// Backing field for CreateInstance. Nothing in this class clears it, so once set, every
        /// later call returns this same engine.
        /// </summary>
        private static TdscdmaCdpMeasEngine m_TdscdmaCdpMeasEngine;
		private const int MAX_ACQ_POINTS = 3000000;
		/// <summary>
		/// Sets the capacity of the four per-symbol trace buffers: 1000 floats each. Doubled, it
		/// sizes the decision and reference point buffers at 2000 floats each (see
		/// OnAllocateArraySegments).
		/// </summary>
		private const int MAX_SYMBOLS    = 1000;
		
		/// <summary>
		/// Created in the constructor and not reassigned afterwards. It performs the main
		/// computation in RunCalculation, and ConstructRelations couples its Variables table to
		/// m_Variables. It is also stored in m_BebopHandlerBase, so MeasEngineBase code sees the
		/// same object.
		/// </summary>
		private LseqTdscdmaCdpBebopHandler m_TdscdmaCdpBebopHandler = null;
		/// <summary>
		/// Multiplied by MAX_CHIPS to size the chip trace buffer: 1000 × 10 = 10000 floats.
		/// </summary>
		private const int MAX_POINTS_PER_CHIP = 10;          //preferred minimum number of trace points per chip
		private const int MAX_POINTS_PER_SYMBOL = 10;
		private const int INTERPOLATION_POINTS = 7;
		private const int MAX_CHIPS = 1000;    //maximum number of chips possible in capture.
		/// <summary>
		/// Seven trace buffers, created empty here and handed to the handler as objects in the
		/// constructor. OnAllocateArraySegments gives them storage, and ClearAllCalculateResults
		/// resizes them back to zero length. Assigning a new object to one of these fields would
		/// not change the object the handler was given, so they are only resized, never replaced.
		/// </summary>
		private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_chipTraceBebop = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
		private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_symbolTraceBebop = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
		private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_vresEvmTrace = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
		private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_vresMagErrTrace = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
		private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_vresPhaseErrTrace = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
		/// <summary>
		/// Sized at MAX_SYMBOLS * 2, giving two floats per symbol. Passed to the handler as
		/// SymbolDesicionPointsArray; the field below goes to it as
		/// SymbolReferencePointsArrayArray.
		/// </summary>
		private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_symbolDecisionPoints = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
		private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_symbolReferencePoints = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();

        #region Variables
        //input variables
        private System.Collections.Hashtable m_emptyTable = new System.Collections.Hashtable();
        /// <summary>
        /// Input settings. Their starting values are the C# defaults (false, 0, 0f or null), not
        /// the defaults registered in ConstructVariables, which live only in m_Variables.
        /// SetupBebopHandler copies them onto the handler on every run, so a change takes effect at
        /// the next RunCalculation.
        /// </summary>
        public bool DisableFilterDelayTruncation { set; get; }
        public float Alpha { set; get; }
        public double SamplingFrequency { set; get; }
        public float SignalChipRate { set; get; }
        public bool SpectralInversion { set; get; }
        public bool Enable8PSKFeatures { set; get; }
        public bool EnableHSDPAFeatures { set; get; }
        public int ModFormatIDMode { set; get; }
        /// <summary>
        /// This and the other array-valued settings are passed to the handler as the same array
        /// object; each stays null until a caller sets it.
        /// </summary>
        public int[] ModFormatUserEntryV { set; get; }
        /// <summary>
        /// SetupBebopHandler copies this both into its m_Variables entry and onto the handler
        /// property.
        /// </summary>
        public int TdscdmaSubFrameNumberUnderTest { set; get; }
        public int TdscdmaSubFrameUnderTest { set; get; }
        public string TdscdmaSlotUnderTest { set; get; }
        public int TdscdmaMaxUserNum { set; get; }
        public int ActiveIDThresholdSettingMode { set; get; }
        public float ActiveIDPowerThreshold { set; get; }
        public int TdscdmaScrambleCodeID { set; get; }
        public int TdscdmaBaseMidAmbleID { set; get; }
        /// <summary>
        /// Besides going to the handler, CalculateCdpResults reads this property directly. When it
        /// is true, the summary uses the handler's estimated phase shifts, whatever ActiveIDMode
        /// and MidambleShiftPowerMode hold.
        /// </summary>
        public bool PhaseRotateEstimateFlag { set; get; }
        public int FrequencyReference { set; get; }
        public int UpDnSwitchPoint { set; get; }
        public int TdscdmaDLPilotID { set; get; }
        public bool EvmIncludingIQOffset { set; get; }
        public bool CompensateIQImb { set; get; }
        public bool CompensateIQImbFreq { set; get; }
        public bool UseMultiChannelEstimator { set; get; }
        /// <summary>
        /// When PhaseRotateEstimateFlag is false and both this and MidambleShiftPowerMode equal 1,
        /// CalculateCdpResults uses the user-entered phase rotations instead of the handler's
        /// estimates.
        /// </summary>
        public int ActiveIDMode{ set; get; }
        public int[] ActiveStatusV { set; get; }
        public int MidambleShiftPowerMode{ set; get; }
        public int[] MidambleShiftsCodeChannelEntryV { set; get; }
        /// <summary>
        /// Written into its m_Variables entry on every run so that CalculateCdpResults can read it
        /// back from the table when it selects user phase rotations.
        /// </summary>
        public float[] PhaseRotateCodeChannelEntryV { set; get; }
        public bool TdscdmaMidAmbleDerivationDirection { set; get; }
        public int TdscdmaSubFrameBoundaryStart { set; get; }
        public int TdscdmaSubFrameOffset { set; get; }
        public int TdscdmaSOADLPilotID { set; get; }
        public int TdscdmaULPilotID { set; get; }
        public int TdscdmaRelativeTimingReference { set; get; }
        /// <summary>
        /// One count per time slot, 0 to 6. CalculateCdpResults picks the count matching TdTimeSlot
        /// and falls back to slot 0's count for any other slot number.
        /// </summary>
        public int TdscdmaMaxUserNum0 { set; get; }
        public int TdscdmaMaxUserNum1 { set; get; }
        public int TdscdmaMaxUserNum2 { set; get; }
        public int TdscdmaMaxUserNum3 { set; get; }
        public int TdscdmaMaxUserNum4 { set; get; }
        public int TdscdmaMaxUserNum5 { set; get; }
        public int TdscdmaMaxUserNum6 { set; get; }
        public float ActiveSlotThresholdIndB { set; get; }
        public bool NoPilot { set; get; }
        /// <summary>
        /// Its table entry is registered and coupled under the key "TdscdmaMultiCarrierFilterOn".
        /// The string keys, not the property names, are what connect table entries.
        /// </summary>
        public bool TDSCDMAMultiCarrierFilterOn { set; get; }
        public int MidambleShiftMode { set; get; }
        public int[] MidambleShiftsUserEntryV { set; get; }
        public bool FrameTriggerOn { set; get; }
        /// <summary>
        /// SetupBebopHandler does not pass this value on. The handler's frame trigger delay is
        /// taken from the inherited TriggerDelay instead.
        /// </summary>
        public float FrameTriggerDelayInSeconds { set; get; }
        public bool CarrierFreqShiftFlag { set; get; }
        public float CarrierFreqOffset { set; get; }
        //cdp input data
        public int AnalysisSubFrame { set; get; }
        /// <summary>
        /// Written into m_Variables on every run and read back by CalculateCdpResults to pick the
        /// per-slot user count and the bit-extraction mode. Values outside 0 to 6 fall back to slot
        /// 0's count with extraction turned off.
        /// </summary>
        public int TdTimeSlot { set; get; }
        public bool Normalize { set; get; }
        /// <summary>
        /// Stored under the key "Spread Code Length" (with spaces). That entry is coupled to the
        /// handler and sets the code length for both sub-processors.
        /// </summary>
        public int SpreadCodeLen { set; get; }
        public int CodeChannel { set; get; }
        //demodulation analysis
        public int DemodAnalysisCodeLevel { set; get; }
        public int DemodAnalysisCodeIndex { set; get; }
        //meas flags
        public bool MBDFlag { set; get; }
        public bool PreFrequencyFlag { set; get; }




        //output variables
        public float[] PhaseShiftV { get { return (float[])m_Variables["PhaseShiftV"].Value; } }
        /// <summary>
        /// Output getters read and cast the table entry on every call and cache nothing. PassFail
        /// and Bebop Error ID arrive through the outcouple group in ConstructRelations; the
        /// Calculated... entries are written by CalculateCdpResults or ClearAllCalculateResults.
        /// </summary>
        public bool PassFail { get { return (bool)m_Variables["PassFail"].Value; } }
        public int BebopErrorId { get { return (int)m_Variables["Bebop Error ID"].Value; } }
        /// <summary>
        /// Returns the entry SetupBebopHandler loads with SignalChipRate, not the 1/sampleInterval
        /// rate computed in RunCalculation.
        /// </summary>
        public double SampleRate { get { return (double)m_Variables["SampleRate"].Value; } }
        /// <summary>
        /// These eleven arrays are the exact objects handed to SubProcCdp in the constructor. No
        /// code in this class reassigns their entries, so the getters always return the same
        /// 16-element arrays, refilled in place.
        /// </summary>
        public double[] CalculatedNormalizeCDP { get { return (double[])m_Variables["CalculatedNormalizeCDP"].Value; } }
        public double[] CalculatedUnnormalizeCDP { get { return (double[])m_Variables["CalculatedUnnormalizeCDP"].Value; } }
        public double[] CalculatedNormalizeCDE { get { return (double[])m_Variables["CalculatedNormalizeCDE"].Value; } }
        public double[] CalculatedUnnormalizeCDE { get { return (double[])m_Variables["CalculatedUnnormalizeCDE"].Value; } }
        public bool[] CalculatedActiveCdFlag { get { return (bool[])m_Variables["CalculatedActiveCdFlag"].Value; } }
        public int[] CalculatedCodeLength { get { return (int[])m_Variables["CalculatedCodeLength"].Value; } }
        public double[] CalculatedDispCDP { get { return (double[])m_Variables["CalculatedDispCDP"].Value; } }
        public double[] CalculatedDispCDE { get { return (double[])m_Variables["CalculatedDispCDE"].Value; } }
        public bool[] CalculatedDispActFlag { get { return (bool[])m_Variables["CalculatedDispActFlag"].Value; } }
        public int[] CalculatedCodeColor { get { return (int[])m_Variables["CalculatedCodeColor"].Value; } }
        public int[] CalculatedCodeBarWidth { get { return (int[])m_Variables["CalculatedCodeBarWidth"].Value; } }
        /// <summary>
        /// These scalars hold Double.NegativeInfinity or Int32.MinValue until a successful run
        /// writes them, and return to those values after a run whose integrity result is not OK.
        /// </summary>
        public double CalculatedCdpIndBm { get { return (double)m_Variables["CalculatedCdpIndBm"].Value; } }
        public double CalculatedCdpIndB { get { return (double)m_Variables["CalculatedCdpIndB"].Value; } }
        public double CalculatedCdeIndBm { get { return (double)m_Variables["CalculatedCdeIndBm"].Value; } }
        public double CalculatedCdeIndB { get { return (double)m_Variables["CalculatedCdeIndB"].Value; } }
        public int CalculatedNumOfActiveChannel { get { return (int)m_Variables["CalculatedNumOfActiveChannel"].Value; } }
        public double CalculatedTotalPower { get { return (double)m_Variables["CalculatedTotalPower"].Value; } }
        public double CalculatedValueOfPeakActiveCDE { get { return (double)m_Variables["CalculatedValueOfPeakActiveCDE"].Value; } }
        public int CalculatedLevelOfPeakActiveCDE { get { return (int)m_Variables["CalculatedLevelOfPeakActiveCDE"].Value; } }
        public int CalculatedNoOfPeakActiveCDE { get { return (int)m_Variables["CalculatedNoOfPeakActiveCDE"].Value; } }
        public double CalculatedValueOfPeakCDE { get { return (double)m_Variables["CalculatedValueOfPeakCDE"].Value; } }
        public int CalculatedLevelOfPeakCDE { get { return (int)m_Variables["CalculatedLevelOfPeakCDE"].Value; } }
        public int CalculatedNoOfPeakCDE { get { return (int)m_Variables["CalculatedNoOfPeakCDE"].Value; } }
        public int CalculatedNumUser { get { return (int)m_Variables["CalculatedNumUser"].Value; } }
        /// <summary>
        /// The per-channel lists are replaced wholesale: with the summary's arrays on success, or
        /// with empty arrays on failure. Their lengths therefore vary from run to run.
        /// </summary>
        public double[] CalculatedMidambleShift { get { return (double[])m_Variables["CalculatedMidambleShift"].Value; } }
        public int[] CalculatedChannelListCodeLevelV { get { return (int[])m_Variables["CalculatedChannelListCodeLevelV"].Value; } }
        public int[] CalculatedChannelListCodeIndexV { get { return (int[])m_Variables["CalculatedChannelListCodeIndexV"].Value; } }
        public double[] CalculatedChannelListCdpInDbmV { get { return (double[])m_Variables["CalculatedChannelListCdpInDbmV"].Value; } }
        public double[] CalculatedChannelListCdpInDbV { get { return (double[])m_Variables["CalculatedChannelListCdpInDbV"].Value; } }
        public double[] CalculatedChannelListCdeInDbV { get { return (double[])m_Variables["CalculatedChannelListCdeInDbV"].Value; } }
        public float[] CalculatedPhaseShiftV { get { return (float[])m_Variables["CalculatedPhaseShiftV"].Value; } }
        public bool CalculatedActiveFlag { get { return (bool)m_Variables["CalculatedActiveFlag"].Value; } }
        public double CalculatedSymbolEvmRms { get { return (double)m_Variables["CalculatedSymbolEvmRms"].Value; } }
        public double CalculatedSymbolEvmPk { get { return (double)m_Variables["CalculatedSymbolEvmPk"].Value; } }
        public int CalculatedSymbolEvmPkPos { get { return (int)m_Variables["CalculatedSymbolEvmPkPos"].Value; } }
        public double CalculatedSymbolMagRms { get { return (double)m_Variables["CalculatedSymbolMagRms"].Value; } }
        public double CalculatedSymbolMagPk { get { return (double)m_Variables["CalculatedSymbolMagPk"].Value; } }
        public int CalculatedSymbolMagPkPos { get { return (int)m_Variables["CalculatedSymbolMagPkPos"].Value; } }
        public double CalculatedSymbolPhaseRms { get { return (double)m_Variables["CalculatedSymbolPhaseRms"].Value; } }
        public double CalculatedSymbolPhasePk { get { return (double)m_Variables["CalculatedSymbolPhasePk"].Value; } }
        public int CalculatedSymbolPhasePkPos { get { return (int)m_Variables["CalculatedSymbolPhasePkPos"].Value; } }
        public int CalculatedModMode { get { return (int)m_Variables["CalculatedModMode"].Value; } }
        public double CalculatedCodePhaseErr { get { return (double)m_Variables["CalculatedCodePhaseErr"].Value; } }
        public int CalculatedError { get { return (int)m_Variables["CalculatedError"].Value; } }
        #endregion Variables
        #region Procesing Objects

        /// <summary>
        /// m_subProcCdp fills the eleven shared per-code arrays, and m_cdpSummarySubProc produces
        /// the summary scalars and channel lists. CalculateCdpResults calls ClearResults on each
        /// before setting its parameters.
        /// </summary>
        SubProcCdp m_subProcCdp;
        SubProcCdpSummary m_cdpSummarySubProc;
        private SubProcDecode m_decode;

        #endregion Procesing Objects



        /// <summary>
        /// Creates the engine on the first call only; the name is used just then. Later calls
        /// return the existing engine, whatever name they pass.
        /// </summary>
        public static TdscdmaCdpMeasEngine CreateInstance(string name)
        {
            if (m_TdscdmaCdpMeasEngine == null)
            {
                m_TdscdmaCdpMeasEngine = new TdscdmaCdpMeasEngine(name);
            }
            return m_TdscdmaCdpMeasEngine;
        }
        /// <summary>
        /// The order of steps matters. The trace buffers are attached before Initialize runs.
        /// ConstructVariables registers the engine keys before ConstructRelations couples them.
        /// Both must finish before SubProcCdp is built, because its arguments are looked up from
        /// the table.
        /// </summary>
        private TdscdmaCdpMeasEngine(string name) : base(name)
        {
            // Fetched from the instrument service provider and passed straight into the handler's
            // constructor; the engine keeps no reference of its own.
            IBebopServer s = InstrumentServiceProvider.GetService<IBebopServer>();
            m_TdscdmaCdpBebopHandler = new LseqTdscdmaCdpBebopHandler(s);
            m_TdscdmaCdpBebopHandler.ChipTraceArray = m_chipTraceBebop;
            m_TdscdmaCdpBebopHandler.SymbolTraceArray = m_symbolTraceBebop;
            m_TdscdmaCdpBebopHandler.EvmTraceArray = m_vresEvmTrace;
            m_TdscdmaCdpBebopHandler.MagTraceArray = m_vresMagErrTrace;
            m_TdscdmaCdpBebopHandler.PhaseTraceArray = m_vresPhaseErrTrace;
            m_TdscdmaCdpBebopHandler.SymbolDesicionPointsArray = m_symbolDecisionPoints;
            m_TdscdmaCdpBebopHandler.SymbolReferencePointsArrayArray = m_symbolReferencePoints;

            // Runs after the seven buffer properties above are set, so Initialize is called with
            // the buffers already attached.
            m_TdscdmaCdpBebopHandler.Initialize(null);

            m_TdscdmaCdpBebopHandler.AddParentArrayManagerObserver(this.ArrayManagerObserver);
            // Exposes the handler to MeasEngineBase code through the base-class field.
            m_BebopHandlerBase = m_TdscdmaCdpBebopHandler;

            ConstructVariables();
            ConstructRelations();

            // Passes the eleven result arrays themselves, so SubProcCdp and the Calculated...
            // getters work on the same array objects. This is why ConstructVariables and
            // ClearAllCalculateResults overwrite elements rather than assign new arrays: a new
            // array would not be the one SubProcCdp was given.
            m_subProcCdp = new SubProcCdp(
                (double[])m_Variables["CalculatedNormalizeCDP"].Value,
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
        }

        /// <summary>
        /// The base allocation runs first. Each of the seven buffers is then allocated at its upper
        /// bound and immediately resized to zero length, so all start with no trace content. Sizes:
        /// chip trace 10000 floats (MAX_CHIPS × MAX_POINTS_PER_CHIP), the four symbol traces 1000
        /// each, and the decision and reference point buffers 2000 each.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);

            this.AllocSegment<float>(m_chipTraceBebop, MAX_CHIPS * MAX_POINTS_PER_CHIP).Resize(0);
            this.AllocSegment<float>(m_symbolTraceBebop, MAX_SYMBOLS).Resize(0);
            this.AllocSegment<float>(m_vresEvmTrace, MAX_SYMBOLS).Resize(0);
            this.AllocSegment<float>(m_vresMagErrTrace, MAX_SYMBOLS).Resize(0);
            this.AllocSegment<float>(m_vresPhaseErrTrace, MAX_SYMBOLS).Resize(0);
            this.AllocSegment<float>(m_symbolDecisionPoints, MAX_SYMBOLS * 2).Resize(0);
            this.AllocSegment<float>(m_symbolReferencePoints, MAX_SYMBOLS * 2).Resize(0);
        }

        /// <summary>
        /// The static field keeps the engine reachable, so this finalizer normally runs only when
        /// the process shuts down. It switches the handler off by setting Enabled to false.
        /// </summary>
        ~TdscdmaCdpMeasEngine()
        {
            m_TdscdmaCdpBebopHandler.Enabled = false;
        }

        /// <summary>
        /// Registers every table key with its default value and value type. Getters,
        /// CoupleVariables calls and the run methods all look entries up by exact string, so a key
        /// renamed here must be renamed everywhere it appears. The registered type also fixes the
        /// cast a getter makes; for example, SampleRate is registered as 0.0, a double, matching
        /// the (double) cast in its getter.
        /// </summary>
        private void ConstructVariables()
        {
            #region Variables Init

            #region Measurement was implemented in signal analyzer, default value was taken over.
            double[] CalculatedMidambleShift;
            int[] CalculatedChannelListMagnitudeV;
            int[] CalculatedChannelListLevelInDbmV;
            bool[] CalculatedDecoderBitsV;

            m_Variables.Add("VideoDecimation", 2);

            //PreEvm;
            #region Pre EVM Setting Items
            m_Variables.Add("DisableFilterDelayTruncation", true);
            // SetupBebopHandler assigns the handler's Alpha property from the engine's Alpha
            // property, not from this table entry. The same holds for the other settings in these
            // groups.
            m_Variables.Add("Alpha", 0.22f);
            m_Variables.Add("SignalChipRate", 1.28E+06f);
            m_Variables.Add("SpectralInversion", true);
            m_Variables.Add("Enable8PSKFeatures", false);
            m_Variables.Add("EnableHSDPAFeatures", true);
            m_Variables.Add("ModFormatIDMode", 0);
            // Empty arrays rather than null, so anything reading the table entry gets a
            // zero-length array until a value is set.
            int[] arrayModFormatUserEntryV = new int[]{};
            m_Variables.Add("ModFormatUserEntryV", arrayModFormatUserEntryV);
            #endregion PreEvm

            //Common parameters
            #region Common parameters Items
            m_Variables.Add("TdscdmaSubFrameNumberUnderTest", 0);
            m_Variables.Add("TdscdmaSubFrameUnderTest", 0);
            m_Variables.Add("TdscdmaSlotUnderTest", "TS0");
            m_Variables.Add("TdscdmaMaxUserNum", 0);
            m_Variables.Add("ActiveIDThresholdSettingMode", 0);
            m_Variables.Add("ActiveIDPowerThreshold", 0.0f);
            m_Variables.Add("TdscdmaScrambleCodeID", 0);
            m_Variables.Add("TdscdmaBaseMidAmbleID", 0);
            m_Variables.Add("ActiveIDMode", 0);
            int[] arrayActiveStatusV = new int[] { };
            m_Variables.Add("ActiveStatusV", arrayActiveStatusV);
            // This key starts with a lowercase letter, unlike the PhaseRotateEstimateFlag
            // property, and ConstructRelations uses this same spelling on both sides of the
            // coupling.
            m_Variables.Add("phaseRotateEstimateFlag", true);
            m_Variables.Add("FrequencyReference", 0);
            m_Variables.Add("UpDnSwitchPoint", 0);
            m_Variables.Add("TdscdmaDLPilotID", 0);
            m_Variables.Add("EvmIncludingIQOffset", true);
            m_Variables.Add("UseMultiChannelEstimator", true);

            m_Variables.Add("MidambleShiftPowerMode", 0);
            int[] arrayMidambleShiftsCodeChannelEntryV = new int[] { };
            m_Variables.Add("MidambleShiftsCodeChannelEntryV", arrayMidambleShiftsCodeChannelEntryV);
            float[] arrayPhaseRotateCodeChannelEntryV = new float[] { };
            m_Variables.Add("PhaseRotateCodeChannelEntryV", arrayPhaseRotateCodeChannelEntryV);
            m_Variables.Add("TdscdmaMidAmbleDerivationDirection", false);
            m_Variables.Add("TdscdmaSubFrameBoundaryStart", 0);
            m_Variables.Add("TdscdmaSubFrameOffset", 0);
            m_Variables.Add("TdscdmaSOADLPilotID", 0);
            m_Variables.Add("TdscdmaULPilotID", 0);
            m_Variables.Add("TdscdmaRelativeTimingReference", 0);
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
            int[] arrayMidambleShiftsUserEntryV = new int[] { };
            m_Variables.Add("MidambleShiftsUserEntryV", arrayMidambleShiftsUserEntryV);


            m_Variables.Add("FrameTriggerOn", false);
            m_Variables.Add("FrameTriggerDelayInSeconds", 0.0f);

            m_Variables.Add("CarrierFreqShiftFlag", false);
            m_Variables.Add("CarrierFreqOffset", 0.0f);
            m_Variables.Add("DemodAnalysisCodeLevel", 0);
            m_Variables.Add("DemodAnalysisCodeIndex", 0);

            #endregion Common parameters

            //Outputs of the bebop handler
            float[] arrayPhaseShiftV = new float[] { };
            // PhaseShiftV, PassFail and Bebop Error ID are filled through the outcouple group in
            // ConstructRelations. SampleRate is not coupled; SetupBebopHandler sets it instead.
            m_Variables.Add("PhaseShiftV", arrayPhaseShiftV);
            m_Variables.Add("PassFail", false);
            m_Variables.Add("Bebop Error ID", 0);
            m_Variables.Add("SampleRate", 0.0);

            //CDP input data
            #region CDP input data Items
            m_Variables.Add("AnalysisSubFrame", 0);
            m_Variables.Add("TdTimeSlot", 0);
            m_Variables.Add("Normalize", true);
            #endregion CDP input data

            m_Variables.Add("Interpolation", false);
            m_Variables.Add("IQPointsOffset", 0);
            m_Variables.Add("IQPoints", 0);
            m_Variables.Add("IQRotation", false);
            m_Variables.Add("IQBackTrace", false);

            // The key contains spaces. The default of 16 equals the length of the result arrays
            // registered below.
            m_Variables.Add("Spread Code Length", 16);
            m_Variables.Add("DispSpreadCodeLen", 16);
            m_Variables.Add("Code Channel", 0);
            m_Variables.Add("Composite", true);

            // Fixed 16-element arrays. These exact objects go to SubProcCdp in the constructor and
            // are refilled rather than replaced afterwards.
            m_Variables.Add("CalculatedNormalizeCDP", new double[16]);
            m_Variables.Add("CalculatedUnnormalizeCDP", new double[16]);
            m_Variables.Add("CalculatedNormalizeCDE", new double[16]);
            m_Variables.Add("CalculatedUnnormalizeCDE", new double[16]);
            m_Variables.Add("CalculatedActiveCdFlag", new bool[16]);
            m_Variables.Add("CalculatedCodeLength", new int[16]);
            m_Variables.Add("CalculatedDispCDP", new double[16]);
            m_Variables.Add("CalculatedDispCDE", new double[16]);
            m_Variables.Add("CalculatedDispActFlag", new bool[16]);
            m_Variables.Add("CalculatedCodeColor", new int[16]);
            m_Variables.Add("CalculatedCodeBarWidth", new int[16]);

            // Fills the arrays with their no-result values: negative infinity for the double
            // arrays, false for the flags, Int32.MinValue for code lengths, 7 for code colour and
            // 1 for bar width. ClearAllCalculateResults writes the same values, so a new engine
            // and a failed run report identically.
            double[] WorkingDoubleArray;
            WorkingDoubleArray = (double[])m_Variables["CalculatedNormalizeCDP"].Value;
            for (int i = 0; i < WorkingDoubleArray.Length; i++)
            {
                WorkingDoubleArray[i] = Double.NegativeInfinity;
            }
            WorkingDoubleArray = (double[])m_Variables["CalculatedUnnormalizeCDP"].Value;
            for (int i = 0; i < WorkingDoubleArray.Length; i++)
            {
                WorkingDoubleArray[i] = Double.NegativeInfinity;
            }
            WorkingDoubleArray = (double[])m_Variables["CalculatedNormalizeCDE"].Value;
            for (int i = 0; i < WorkingDoubleArray.Length; i++)
            {
                WorkingDoubleArray[i] = Double.NegativeInfinity;
            }
            WorkingDoubleArray = (double[])m_Variables["CalculatedUnnormalizeCDE"].Value;
            for (int i = 0; i < WorkingDoubleArray.Length; i++)
            {
                WorkingDoubleArray[i] = Double.NegativeInfinity;
            }
            bool[] WorkingBoolArray = (bool[])m_Variables["CalculatedActiveCdFlag"].Value;
            for (int i = 0; i < WorkingBoolArray.Length; i++)
            {
                WorkingBoolArray[i] = false;
            }
            int[] WorkingIntArray = (int[])m_Variables["CalculatedCodeLength"].Value;
            for (int i = 0; i < WorkingIntArray.Length; i++)
            {
                WorkingIntArray[i] = Int32.MinValue;
            }
            WorkingDoubleArray = (double[])m_Variables["CalculatedDispCDP"].Value;
            for (int i = 0; i < WorkingDoubleArray.Length; i++)
            {
                WorkingDoubleArray[i] = Double.NegativeInfinity;
            }
            WorkingDoubleArray = (double[])m_Variables["CalculatedDispCDE"].Value;
            for (int i = 0; i < WorkingDoubleArray.Length; i++)
            {
                WorkingDoubleArray[i] = Double.NegativeInfinity;
            }
            WorkingBoolArray = (bool[])m_Variables["CalculatedDispActFlag"].Value;
            for (int i = 0; i < WorkingBoolArray.Length; i++)
            {
                WorkingBoolArray[i] = false;
            }
            WorkingIntArray = (int[])m_Variables["CalculatedCodeColor"].Value;
            for (int i = 0; i < WorkingIntArray.Length; i++)
            {
                WorkingIntArray[i] = 7;
            }
            WorkingIntArray = (int[])m_Variables["CalculatedCodeBarWidth"].Value;
            for (int i = 0; i < WorkingIntArray.Length; i++)
            {
                WorkingIntArray[i] = 1;
            }

            // The summary scalars start at the same sentinels that ClearAllCalculateResults
            // restores.
            m_Variables.Add("CalculatedCdpIndBm", Double.NegativeInfinity);
            m_Variables.Add("CalculatedCdpIndB", Double.NegativeInfinity);
            m_Variables.Add("CalculatedCdeIndBm", Double.NegativeInfinity);
            m_Variables.Add("CalculatedCdeIndB", Double.NegativeInfinity);

            m_Variables.Add("CalculatedNumOfActiveChannel", Int32.MinValue);
            m_Variables.Add("CalculatedTotalPower", Double.NegativeInfinity);
            m_Variables.Add("CalculatedValueOfPeakActiveCDE", Double.NegativeInfinity);
            m_Variables.Add("CalculatedLevelOfPeakActiveCDE", Int32.MinValue);
            m_Variables.Add("CalculatedNoOfPeakActiveCDE", Int32.MinValue);
            m_Variables.Add("CalculatedValueOfPeakCDE", Double.NegativeInfinity);
            m_Variables.Add("CalculatedLevelOfPeakCDE", Int32.MinValue);
            m_Variables.Add("CalculatedNoOfPeakCDE", Int32.MinValue);


            m_Variables.Add("CalculatedNumUser", Int32.MinValue);

            // Local names differ from the keys here. The int[] in CalculatedChannelListMagnitudeV
            // is registered as CalculatedChannelListCodeLevelV, and
            // CalculatedChannelListLevelInDbmV as CalculatedChannelListCodeIndexV; only the key
            // matters to readers of the table.
            CalculatedMidambleShift = new double[] { };
            m_Variables.Add("CalculatedMidambleShift", CalculatedMidambleShift);
            CalculatedChannelListMagnitudeV = new int[] { };
            m_Variables.Add("CalculatedChannelListCodeLevelV", CalculatedChannelListMagnitudeV);
            CalculatedChannelListLevelInDbmV = new int[] { };
            m_Variables.Add("CalculatedChannelListCodeIndexV", CalculatedChannelListLevelInDbmV);
            double[] CalculatedChannelListpcpInDbmV = new double[] { };
            m_Variables.Add("CalculatedChannelListCdpInDbmV", CalculatedChannelListpcpInDbmV);
            double[] CalculatedChannelListCdpInDbV = new double[] { };
            m_Variables.Add("CalculatedChannelListCdpInDbV", CalculatedChannelListCdpInDbV);
            double[] CalculatedChannelListCdeInDbV = new double[] { };
            m_Variables.Add("CalculatedChannelListCdeInDbV", CalculatedChannelListCdeInDbV);
            float[] CalculatedChannelListPhaseV = new float[] { };
            m_Variables.Add("CalculatedPhaseShiftV", CalculatedChannelListPhaseV);
            m_Variables.Add("CalculatedActiveFlag", false);

            m_Variables.Add("CalculatedSymbolEvmRms", Double.NegativeInfinity);
            m_Variables.Add("CalculatedSymbolEvmPk", Double.NegativeInfinity);
            m_Variables.Add("CalculatedSymbolEvmPkPos", Int32.MinValue);
            m_Variables.Add("CalculatedSymbolMagRms", Double.NegativeInfinity);
            m_Variables.Add("CalculatedSymbolMagPk", Double.NegativeInfinity);
            m_Variables.Add("CalculatedSymbolMagPkPos", Int32.MinValue);
            m_Variables.Add("CalculatedSymbolPhaseRms", Double.NegativeInfinity);
            m_Variables.Add("CalculatedSymbolPhasePk", Double.NegativeInfinity);
            m_Variables.Add("CalculatedSymbolPhasePkPos", Int32.MinValue);

            m_Variables.Add("CalculatedModMode", Int32.MinValue);
            m_Variables.Add("CalculatedCodePhaseErr", Double.NegativeInfinity);

            CalculatedDecoderBitsV = new bool[] { };
            m_Variables.Add("CalculatedDecoderBitsV", CalculatedDecoderBitsV);
            m_Variables.Add("CalculatedError", 0);
            #endregion

            #region Unused/unknown
            // No setter in this class targets these keys. SetupBebopHandler overwrites
            // TriggerSource, TriggerDelayState and TriggerDelay on every run from the inherited
            // trigger settings.
            m_Variables.Add("TriggerSource", ListSequencerTriggerInput.Immediate);
            m_Variables.Add("TriggerDelayState", false);
            m_Variables.Add("TriggerDelay", Double.NegativeInfinity);


            m_Variables.Add("DataSource", DataSourceType.Inputs);


            m_Variables.Add("IQAcquisitionTable", null);
            m_Variables.Add("BebopServer", null);
            #endregion Unused/unknown

            #endregion Variables Init
        }
        #region Variables Relations coupling
        /// <summary>
        /// Runs after ConstructVariables in the constructor, so every engine key it names is
        /// already registered. The input groups name the engine table first and the handler table
        /// second; the outcouple group reverses that order for the three values the handler
        /// produces.
        /// </summary>
        private void ConstructRelations()
        {
            

            #region PreEVM
            Utilities.CoupleVariables(m_Variables, "DisableFilterDelayTruncation", m_TdscdmaCdpBebopHandler.Variables, "DisableFilterDelayTruncation");
            Utilities.CoupleVariables(m_Variables, "Alpha", m_TdscdmaCdpBebopHandler.Variables, "Alpha");
            Utilities.CoupleVariables(m_Variables, "SignalChipRate", m_TdscdmaCdpBebopHandler.Variables, "SignalChipRate");
            Utilities.CoupleVariables(m_Variables, "SpectralInversion", m_TdscdmaCdpBebopHandler.Variables, "SpectralInversion");
            Utilities.CoupleVariables(m_Variables, "Enable8PSKFeatures", m_TdscdmaCdpBebopHandler.Variables, "Enable8PSKFeatures");
            Utilities.CoupleVariables(m_Variables, "EnableHSDPAFeatures", m_TdscdmaCdpBebopHandler.Variables, "EnableHSDPAFeatures");
            Utilities.CoupleVariables(m_Variables, "ModFormatIDMode", m_TdscdmaCdpBebopHandler.Variables, "ModFormatIDMode");
            Utilities.CoupleVariables(m_Variables, "ModFormatUserEntryV", m_TdscdmaCdpBebopHandler.Variables, "ModFormatUserEntryV");
            #endregion

            #region Common settings
            Utilities.CoupleVariables(m_Variables, "TdscdmaSubFrameNumberUnderTest", m_TdscdmaCdpBebopHandler.Variables, "TdscdmaSubFrameNumberUnderTest");
            Utilities.CoupleVariables(m_Variables, "TdscdmaSubFrameUnderTest", m_TdscdmaCdpBebopHandler.Variables, "TdscdmaSubFrameUnderTest");
            Utilities.CoupleVariables(m_Variables, "TdscdmaSlotUnderTest", m_TdscdmaCdpBebopHandler.Variables, "TdscdmaSlotUnderTest");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMaxUserNum", m_TdscdmaCdpBebopHandler.Variables, "TdscdmaMaxUserNum");
            Utilities.CoupleVariables(m_Variables, "ActiveIDThresholdSettingMode", m_TdscdmaCdpBebopHandler.Variables, "ActiveIDThresholdSettingMode");
            Utilities.CoupleVariables(m_Variables, "ActiveIDPowerThreshold", m_TdscdmaCdpBebopHandler.Variables, "ActiveIDPowerThreshold");
            Utilities.CoupleVariables(m_Variables, "TdscdmaScrambleCodeID", m_TdscdmaCdpBebopHandler.Variables, "TdscdmaScrambleCodeID");
            Utilities.CoupleVariables(m_Variables, "TdscdmaBaseMidAmbleID", m_TdscdmaCdpBebopHandler.Variables, "TdscdmaBaseMidAmbleID");
            Utilities.CoupleVariables(m_Variables, "ActiveIDMode", m_TdscdmaCdpBebopHandler.Variables, "ActiveIDMode");
            Utilities.CoupleVariables(m_Variables, "ActiveStatusV", m_TdscdmaCdpBebopHandler.Variables, "ActiveStatusV");
            Utilities.CoupleVariables(m_Variables, "phaseRotateEstimateFlag", m_TdscdmaCdpBebopHandler.Variables, "phaseRotateEstimateFlag");
            Utilities.CoupleVariables(m_Variables, "FrequencyReference", m_TdscdmaCdpBebopHandler.Variables, "FrequencyReference");
            Utilities.CoupleVariables(m_Variables, "UpDnSwitchPoint", m_TdscdmaCdpBebopHandler.Variables, "UpDnSwitchPoint");
            Utilities.CoupleVariables(m_Variables, "TdscdmaDLPilotID", m_TdscdmaCdpBebopHandler.Variables, "TdscdmaDLPilotID");
            Utilities.CoupleVariables(m_Variables, "EvmIncludingIQOffset", m_TdscdmaCdpBebopHandler.Variables, "EvmIncludingIQOffset");
            Utilities.CoupleVariables(m_Variables, "UseMultiChannelEstimator", m_TdscdmaCdpBebopHandler.Variables, "UseMultiChannelEstimator");
            Utilities.CoupleVariables(m_Variables, "MidambleShiftPowerMode", m_TdscdmaCdpBebopHandler.Variables, "MidambleShiftPowerMode");
            Utilities.CoupleVariables(m_Variables, "MidambleShiftsCodeChannelEntryV", m_TdscdmaCdpBebopHandler.Variables, "MidambleShiftsCodeChannelEntryV");
            Utilities.CoupleVariables(m_Variables, "PhaseRotateCodeChannelEntryV", m_TdscdmaCdpBebopHandler.Variables, "PhaseRotateCodeChannelEntryV");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMidAmbleDerivationDirection", m_TdscdmaCdpBebopHandler.Variables, "TdscdmaMidAmbleDerivationDirection");
            Utilities.CoupleVariables(m_Variables, "TdscdmaSubFrameBoundaryStart", m_TdscdmaCdpBebopHandler.Variables, "TdscdmaSubFrameBoundaryStart");
            Utilities.CoupleVariables(m_Variables, "TdscdmaSubFrameOffset", m_TdscdmaCdpBebopHandler.Variables, "TdscdmaSubFrameOffset");
            Utilities.CoupleVariables(m_Variables, "TdscdmaSOADLPilotID", m_TdscdmaCdpBebopHandler.Variables, "TdscdmaSOADLPilotID");
            Utilities.CoupleVariables(m_Variables, "TdscdmaULPilotID", m_TdscdmaCdpBebopHandler.Variables, "TdscdmaULPilotID");
            Utilities.CoupleVariables(m_Variables, "TdscdmaRelativeTimingReference", m_TdscdmaCdpBebopHandler.Variables, "TdscdmaRelativeTimingReference");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMaxUserNum0", m_TdscdmaCdpBebopHandler.Variables, "TdscdmaMaxUserNum0");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMaxUserNum1", m_TdscdmaCdpBebopHandler.Variables, "TdscdmaMaxUserNum1");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMaxUserNum2", m_TdscdmaCdpBebopHandler.Variables, "TdscdmaMaxUserNum2");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMaxUserNum3", m_TdscdmaCdpBebopHandler.Variables, "TdscdmaMaxUserNum3");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMaxUserNum4", m_TdscdmaCdpBebopHandler.Variables, "TdscdmaMaxUserNum4");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMaxUserNum5", m_TdscdmaCdpBebopHandler.Variables, "TdscdmaMaxUserNum5");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMaxUserNum6", m_TdscdmaCdpBebopHandler.Variables, "TdscdmaMaxUserNum6");
            Utilities.CoupleVariables(m_Variables, "ActiveSlotThresholdIndB", m_TdscdmaCdpBebopHandler.Variables, "ActiveSlotThresholdIndB");
            Utilities.CoupleVariables(m_Variables, "NoPilot", m_TdscdmaCdpBebopHandler.Variables, "NoPilot");
            Utilities.CoupleVariables(m_Variables, "TdscdmaMultiCarrierFilterOn", m_TdscdmaCdpBebopHandler.Variables, "TdscdmaMultiCarrierFilterOn");
            Utilities.CoupleVariables(m_Variables, "MidambleShiftMode", m_TdscdmaCdpBebopHandler.Variables, "MidambleShiftMode");
            Utilities.CoupleVariables(m_Variables, "MidambleShiftsUserEntryV", m_TdscdmaCdpBebopHandler.Variables, "MidambleShiftsUserEntryV");
            Utilities.CoupleVariables(m_Variables, "FrameTriggerOn", m_TdscdmaCdpBebopHandler.Variables, "FrameTriggerOn");
            Utilities.CoupleVariables(m_Variables, "FrameTriggerDelayInSeconds", m_TdscdmaCdpBebopHandler.Variables, "FrameTriggerDelayInSeconds");
            Utilities.CoupleVariables(m_Variables, "CarrierFreqShiftFlag", m_TdscdmaCdpBebopHandler.Variables, "CarrierFreqShiftFlag");
            Utilities.CoupleVariables(m_Variables, "CarrierFreqOffset", m_TdscdmaCdpBebopHandler.Variables, "CarrierFreqOffset");
            Utilities.CoupleVariables(m_Variables, "DemodAnalysisCodeLevel", m_TdscdmaCdpBebopHandler.Variables, "DemodAnalysisCodeLevel");
            Utilities.CoupleVariables(m_Variables, "DemodAnalysisCodeIndex", m_TdscdmaCdpBebopHandler.Variables, "DemodAnalysisCodeIndex");
            #endregion

            #region CDP
            // Only these two CDP inputs are coupled. Normalize, TdTimeSlot and AnalysisSubFrame
            // stay in the engine table and reach the sub-processors through CalculateCdpResults.
            Utilities.CoupleVariables(m_Variables, "Spread Code Length", m_TdscdmaCdpBebopHandler.Variables, "Spread Code Length");
            Utilities.CoupleVariables(m_Variables, "Code Channel", m_TdscdmaCdpBebopHandler.Variables, "Code Channel");
            #endregion

            #region Outcouple
            // The PhaseShiftV that reaches the engine table through this coupling is what
            // CalculateCdpResults gives the summary, except when user phase rotations are
            // selected.
            Utilities.CoupleVariables(m_TdscdmaCdpBebopHandler.Variables, "PhaseShiftV", m_Variables, "PhaseShiftV");
            Utilities.CoupleVariables(m_TdscdmaCdpBebopHandler.Variables, "PassFail", m_Variables, "PassFail");
            Utilities.CoupleVariables(m_TdscdmaCdpBebopHandler.Variables, "Bebop Error ID", m_Variables, "Bebop Error ID");
            #endregion Outcouple
        }
        #endregion Variables Relations coupling


        /// <summary>
        /// Each call runs the same sequence: push the settings, attach the samples and sampling
        /// rate, run the handler, map its error id to an integrity result, then either compute or
        /// clear the results.
        /// </summary>
        public override void RunCalculation(ArraySegmentEx<float> iqSamples, double sampleInterval, MeasurementDescriptorBase measDescriptor)
        {
            SetupBebopHandler();

            m_TdscdmaCdpBebopHandler.Data = iqSamples;
            // Two floats make one acquisition point, so a 20000-float buffer gives 10000 points.
            // Integer division drops a trailing odd float.
            m_TdscdmaCdpBebopHandler.AcquisitionPoints = iqSamples.Length / 2;
            // The inverse of the sample spacing: 1e-7 s gives 1e7 Hz. A zero interval yields
            // positive infinity under double division rather than an exception. The handler
            // receives the value both as a double and narrowed to a float.
            double sampleRate = 1.0 / sampleInterval;
            m_TdscdmaCdpBebopHandler.SamplingFrequency = sampleRate;
            m_TdscdmaCdpBebopHandler.SamplingFrequencyLocal = (float)sampleRate;
            // The code after this reads what this call produced: BebopErrorId here, and OutputData
            // later in CalculateCdpResults.
            m_TdscdmaCdpBebopHandler.Execute();



            //- Calculate bebop integrity
            mIntegrityResult = IntegrityResult.INTEGRITY_OK;


            // mIntegrityResult is reset to INTEGRITY_OK on every call and then combined with the
            // flags mapped from this run's error id, so an earlier run's integrity does not carry
            // over.
            int bebopErrorId = m_TdscdmaCdpBebopHandler.BebopErrorId;

            IntegrityResult bebopIntegrityResult = BebopErrorToIntegrityResult(bebopErrorId);
            mIntegrityResult |= bebopIntegrityResult;
            
            // Only a result equal to INTEGRITY_OK runs the CDP post-processing. Any other value
            // clears every result entry and trace buffer instead.
            if (mIntegrityResult == IntegrityResult.INTEGRITY_OK)
            {
                CalculateCdpResults();
            }
            else
            { 
                ClearAllCalculateResults();
            }

            
        }


        /// <summary>
        /// Makes two kinds of copy. The first block writes selected properties into m_Variables
        /// entries, which CalculateCdpResults reads back later. The second block assigns the
        /// handler's own properties directly from the engine properties. Both run on every call, so
        /// for these keys and properties the engine's public settings override the defaults
        /// registered in ConstructVariables.
        /// </summary>
        private void SetupBebopHandler()
        {

            m_Variables["TdscdmaSubFrameNumberUnderTest"].Value = TdscdmaSubFrameNumberUnderTest;


            m_Variables["TdscdmaRelativeTimingReference"].Value = TdscdmaRelativeTimingReference;


            // Stores the chip-rate setting widened to double, so 1.28E+06f becomes 1280000.0. The
            // actual sampling rate goes to the handler in RunCalculation.
            m_Variables["SampleRate"].Value = (double)SignalChipRate;

            m_Variables["AnalysisSubFrame"].Value = AnalysisSubFrame;


            m_Variables["TdTimeSlot"].Value = TdTimeSlot;


            // TriggerSource and TriggerDelay are not declared in this class; they come from
            // MeasEngineBase.
            m_Variables["TriggerSource"].Value = TriggerSource; //list sequencer trigger source


            // A nonzero delay, positive or negative, turns the state on; only exactly 0 turns it
            // off.
            m_Variables["TriggerDelayState"].Value = TriggerDelay != 0 ? true : false;  //was set to something, so it should be true


            m_Variables["TriggerDelay"].Value = TriggerDelay; //list sequencer trigger delay


            // All seven per-slot user counts are copied so that CalculateCdpResults can pick one
            // from the table by TdTimeSlot.
            m_Variables["TdscdmaMaxUserNum0"].Value = TdscdmaMaxUserNum0;

            m_Variables["TdscdmaMaxUserNum1"].Value = TdscdmaMaxUserNum1;

            m_Variables["TdscdmaMaxUserNum2"].Value = TdscdmaMaxUserNum2;

            m_Variables["TdscdmaMaxUserNum3"].Value = TdscdmaMaxUserNum3;

            m_Variables["TdscdmaMaxUserNum4"].Value = TdscdmaMaxUserNum4;

            m_Variables["TdscdmaMaxUserNum5"].Value = TdscdmaMaxUserNum5;

            m_Variables["TdscdmaMaxUserNum6"].Value = TdscdmaMaxUserNum6;


            m_Variables["Normalize"].Value = Normalize;


            m_Variables["Spread Code Length"].Value = SpreadCodeLen;


            m_Variables["PhaseRotateCodeChannelEntryV"].Value = PhaseRotateCodeChannelEntryV;


            m_Variables["Code Channel"].Value = CodeChannel;

            // The default values noted on these lines are the table defaults from
            // ConstructVariables. The engine properties being copied start at their C# defaults.
            m_TdscdmaCdpBebopHandler.DisableFilterDelayTruncation = this.DisableFilterDelayTruncation;//默认值为true
            m_TdscdmaCdpBebopHandler.Alpha = this.Alpha;//默认值为0.22f
            m_TdscdmaCdpBebopHandler.SignalChipRate = this.SignalChipRate;//默认值为1.28E+06f
            m_TdscdmaCdpBebopHandler.SpectralInversion = this.SpectralInversion;//默认值为true
            m_TdscdmaCdpBebopHandler.Enable8PSKFeatures = this.Enable8PSKFeatures;//默认值为false
            m_TdscdmaCdpBebopHandler.EnableHSDPAFeatures = this.EnableHSDPAFeatures;//默认值为true
            m_TdscdmaCdpBebopHandler.ModFormatIDMode = this.ModFormatIDMode;//默认值为0
            m_TdscdmaCdpBebopHandler.ModFormatUserEntryV = this.ModFormatUserEntryV;//默认值为空数组 
            m_TdscdmaCdpBebopHandler.TdscdmaSubFrameNumberUnderTest = this.TdscdmaSubFrameNumberUnderTest;//默认值为0
            m_TdscdmaCdpBebopHandler.TdscdmaSubFrameUnderTest = this.TdscdmaSubFrameUnderTest;//默认值为0
            m_TdscdmaCdpBebopHandler.TdscdmaSlotUnderTest = this.TdscdmaSlotUnderTest;//默认值为"TS0"
            m_TdscdmaCdpBebopHandler.TdscdmaMaxUserNum = this.TdscdmaMaxUserNum;//默认值为0
            m_TdscdmaCdpBebopHandler.ActiveIDThresholdSettingMode = this.ActiveIDThresholdSettingMode;//默认值为0
            m_TdscdmaCdpBebopHandler.ActiveIDPowerThreshold = this.ActiveIDPowerThreshold;//默认值为0.0f
            m_TdscdmaCdpBebopHandler.TdscdmaScrambleCodeID = this.TdscdmaScrambleCodeID;//默认值为0
            m_TdscdmaCdpBebopHandler.TdscdmaBaseMidAmbleID = this.TdscdmaBaseMidAmbleID;//默认值为0
            m_TdscdmaCdpBebopHandler.PhaseRotateEstimateFlag = this.PhaseRotateEstimateFlag;//默认值为true
            m_TdscdmaCdpBebopHandler.FrequencyReference = this.FrequencyReference;//默认值为0
            m_TdscdmaCdpBebopHandler.UpDnSwitchPoint = this.UpDnSwitchPoint;//默认值为0
            m_TdscdmaCdpBebopHandler.TdscdmaDLPilotID = this.TdscdmaDLPilotID;//默认值为0
            m_TdscdmaCdpBebopHandler.EvmIncludingIQOffset = this.EvmIncludingIQOffset;//默认值为true
            m_TdscdmaCdpBebopHandler.UseMultiChannelEstimator = this.UseMultiChannelEstimator;//默认值为true
            m_TdscdmaCdpBebopHandler.ActiveIDMode = this.ActiveIDMode;//默认值为0
            m_TdscdmaCdpBebopHandler.ActiveStatusV = this.ActiveStatusV;//默认值为空数组
            m_TdscdmaCdpBebopHandler.MidambleShiftPowerMode = this.MidambleShiftPowerMode;//默认值为0
            m_TdscdmaCdpBebopHandler.MidambleShiftsCodeChannelEntryV = this.MidambleShiftsCodeChannelEntryV;//默认值为空数组
            m_TdscdmaCdpBebopHandler.PhaseRotateCodeChannelEntryV = this.PhaseRotateCodeChannelEntryV;//默认值为空数组
            m_TdscdmaCdpBebopHandler.TdscdmaMidAmbleDerivationDirection = this.TdscdmaMidAmbleDerivationDirection;//默认值为false
            m_TdscdmaCdpBebopHandler.TdscdmaSubFrameBoundaryStart = this.TdscdmaSubFrameBoundaryStart;//默认值为0
            m_TdscdmaCdpBebopHandler.TdscdmaSubFrameOffset = this.TdscdmaSubFrameOffset;//默认值为0
            m_TdscdmaCdpBebopHandler.TdscdmaSOADLPilotID = this.TdscdmaSOADLPilotID;//默认值为0
            m_TdscdmaCdpBebopHandler.TdscdmaULPilotID = this.TdscdmaULPilotID;//默认值为0
            m_TdscdmaCdpBebopHandler.TdscdmaRelativeTimingReference = this.TdscdmaRelativeTimingReference;//默认值为0
            m_TdscdmaCdpBebopHandler.TdscdmaMaxUserNum0 = this.TdscdmaMaxUserNum0;//默认值为0
            m_TdscdmaCdpBebopHandler.TdscdmaMaxUserNum1 = this.TdscdmaMaxUserNum1;//默认值为0
            m_TdscdmaCdpBebopHandler.TdscdmaMaxUserNum2 = this.TdscdmaMaxUserNum2;//默认值为0
            m_TdscdmaCdpBebopHandler.TdscdmaMaxUserNum3 = this.TdscdmaMaxUserNum3;//默认值为0
            m_TdscdmaCdpBebopHandler.TdscdmaMaxUserNum4 = this.TdscdmaMaxUserNum4;//默认值为0
            m_TdscdmaCdpBebopHandler.TdscdmaMaxUserNum5 = this.TdscdmaMaxUserNum5;//默认值为0
            m_TdscdmaCdpBebopHandler.TdscdmaMaxUserNum6 = this.TdscdmaMaxUserNum6;//默认值为0
            m_TdscdmaCdpBebopHandler.ActiveSlotThresholdIndB = this.ActiveSlotThresholdIndB;//默认值为0.0f
            m_TdscdmaCdpBebopHandler.NoPilot = this.NoPilot;//默认值为false
            m_TdscdmaCdpBebopHandler.TDSCDMAMultiCarrierFilterOn = this.TDSCDMAMultiCarrierFilterOn;//默认值为true
            m_TdscdmaCdpBebopHandler.MidambleShiftMode = this.MidambleShiftMode;//默认值为0
            m_TdscdmaCdpBebopHandler.MidambleShiftsUserEntryV = this.MidambleShiftsUserEntryV;//默认值为空数组
            m_TdscdmaCdpBebopHandler.DemodAnalysisCodeLevel = this.DemodAnalysisCodeLevel;//默认值为0
            m_TdscdmaCdpBebopHandler.DemodAnalysisCodeIndex = this.DemodAnalysisCodeIndex;//默认值为0
            m_TdscdmaCdpBebopHandler.FrameTriggerOn = this.FrameTriggerOn;//默认值为false
            // The handler gets a nonzero frame trigger delay only when frame triggering is on and
            // the trigger source is not Immediate. In that case it is the negated TriggerDelay
            // narrowed to float, so a TriggerDelay of 0.002 s gives -0.002f. Both other paths set
            // 0.
            if (this.FrameTriggerOn == true)
            {
                if (this.TriggerSource != ListSequencerTriggerInput.Immediate)
                {
                    m_TdscdmaCdpBebopHandler.FrameTriggerDelayInSeconds = (float)(-(this.TriggerDelay));
                }
                else
                {
                   m_TdscdmaCdpBebopHandler.FrameTriggerDelayInSeconds = 0.0f;//默认值为0.0f
                }

            }
            else
            {
                m_TdscdmaCdpBebopHandler.FrameTriggerDelayInSeconds = 0.0f;//默认值为0.0f
            }

            m_TdscdmaCdpBebopHandler.CarrierFreqShiftFlag = this.CarrierFreqShiftFlag;
            m_TdscdmaCdpBebopHandler.CarrierFreqOffset = this.CarrierFreqOffset;

            // These two flags have no table entry and reach the handler only through these
            // assignments.
            m_TdscdmaCdpBebopHandler.MBDFlag = this.MBDFlag;
            m_TdscdmaCdpBebopHandler.PreFrequencyFlag = this.PreFrequencyFlag;
        }

        /// <summary>
        /// Runs only after a clean handler run. It picks the slot's user count, then runs
        /// SubProcCdp over the handler output to fill the eleven shared per-code arrays in place.
        /// Next it runs SubProcCdpSummary with the chosen phase shifts and copies its results into
        /// the table. Inputs come from m_Variables as SetupBebopHandler just wrote them, except the
        /// three phase-source flags, which are read from the properties.
        /// </summary>
        private void CalculateCdpResults()
        {
            //Actions after main bebop computations are complete. Use phase shift (bebop results)also.

            int WorkingInt = (int)m_Variables["TdTimeSlot"].Value;
            int maxUserNum;
            bool extract2BitsPerChip = false;

            // Each of slots 0 to 6 has its own user count and turns on 2-bit-per-chip extraction.
            // TdTimeSlot 4 uses TdscdmaMaxUserNum4 with extraction on, while 7 or -1 uses
            // TdscdmaMaxUserNum0 with extraction off.
            switch (WorkingInt)
            {
                case 0:
                    maxUserNum = (int)m_Variables["TdscdmaMaxUserNum0"].Value;
                    extract2BitsPerChip = true;
                    break;
                case 1:
                    maxUserNum = (int)m_Variables["TdscdmaMaxUserNum1"].Value;
                    extract2BitsPerChip = true;
                    break;
                case 2:
                    maxUserNum = (int)m_Variables["TdscdmaMaxUserNum2"].Value;
                    extract2BitsPerChip = true;
                    break;
                case 3:
                    maxUserNum = (int)m_Variables["TdscdmaMaxUserNum3"].Value;
                    extract2BitsPerChip = true;
                    break;
                case 4:
                    maxUserNum = (int)m_Variables["TdscdmaMaxUserNum4"].Value;
                    extract2BitsPerChip = true;
                    break;
                case 5:
                    maxUserNum = (int)m_Variables["TdscdmaMaxUserNum5"].Value;
                    extract2BitsPerChip = true;
                    break;
                case 6:
                    maxUserNum = (int)m_Variables["TdscdmaMaxUserNum6"].Value;
                    extract2BitsPerChip = true;
                    break;
                default:
                    maxUserNum = (int)m_Variables["TdscdmaMaxUserNum0"].Value; // assign the first value, then ignore the valid flag
                    extract2BitsPerChip = false;
                    break;
            }

            // ClearResults runs before the parameters are set and before CalcResults. The second
            // SetCalcParam argument is always passed as true.
            m_subProcCdp.ClearResults();
            m_subProcCdp.SetCalcParam(
                (bool)m_Variables["Normalize"].Value,
                true,
                (int)m_Variables["Spread Code Length"].Value
                );

            // Both sub-processors receive the same extract2BitsPerChip flag and the same handler
            // OutputData.
            m_subProcCdp.CalcResults(
                extract2BitsPerChip,
                m_TdscdmaCdpBebopHandler.OutputData
                );

            m_cdpSummarySubProc.ClearResults();
            float[] phaseShiftCodeChannel;
            // Phase-source choice: the handler's estimates when PhaseRotateEstimateFlag is set;
            // the user-entered PhaseRotateCodeChannelEntryV only when the flag is false and
            // ActiveIDMode and MidambleShiftPowerMode are both 1; the handler's estimates in every
            // other case. For example, flag false, ActiveIDMode 1 and MidambleShiftPowerMode 0
            // still selects PhaseShiftV.
            if (PhaseRotateEstimateFlag)
            {
                phaseShiftCodeChannel = (float[])m_Variables["PhaseShiftV"].Value;
            }
            else if (ActiveIDMode == 1 && MidambleShiftPowerMode == 1)
            {
                phaseShiftCodeChannel = (float[])m_Variables["PhaseRotateCodeChannelEntryV"].Value;
            }
            else
            {
                phaseShiftCodeChannel = (float[])m_Variables["PhaseShiftV"].Value;
            }

            // The raw TdTimeSlot is passed here, even when it fell outside 0 to 6 and the user
            // count came from slot 0.
            m_cdpSummarySubProc.SetCalcParam(
                (int)m_Variables["Spread Code Length"].Value,
                (int)m_Variables["Code Channel"].Value,
                WorkingInt,
                maxUserNum,
                (int)m_Variables["AnalysisSubFrame"].Value,
                phaseShiftCodeChannel

                );

            m_cdpSummarySubProc.CalcResults(
                extract2BitsPerChip,
                m_TdscdmaCdpBebopHandler.OutputData
                );

            // Each of these entries is overwritten on every successful run, so none keeps a value
            // from a previous run.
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

            // The list results are stored as the array objects the summary exposes; their lengths
            // depend on the run.
            m_Variables["CalculatedMidambleShift"].Value = m_cdpSummarySubProc.VresMidambleShift;
            m_Variables["CalculatedChannelListCodeLevelV"].Value = m_cdpSummarySubProc.VresCodeLevel;
            m_Variables["CalculatedChannelListCodeIndexV"].Value = m_cdpSummarySubProc.VresCodeIndex;
            m_Variables["CalculatedChannelListCdpInDbmV"].Value = m_cdpSummarySubProc.VresCdpInDbm;
            m_Variables["CalculatedChannelListCdpInDbV"].Value = m_cdpSummarySubProc.VresCdpInDb;
            m_Variables["CalculatedChannelListCdeInDbV"].Value = m_cdpSummarySubProc.VresCdeInDb;
            m_Variables["CalculatedPhaseShiftV"].Value = m_cdpSummarySubProc.VresPhaseShiftForChannel;

            m_Variables["CalculatedActiveFlag"].Value = m_cdpSummarySubProc.ActiveFlag;
        }

        /// <summary>
        /// Restores the Calculated... entries and trace buffers to the no-result state used at
        /// construction. The eleven per-code arrays are overwritten element by element, because
        /// SubProcCdp was given these same objects. The list entries get fresh empty arrays, and
        /// the seven shared trace buffers are resized to zero length.
        /// </summary>
        private void ClearAllCalculateResults()
        {
            double[] WorkingDoubleArray;
            bool[] WorkingBoolArray;
            int[] WorkingIntArray;

            // WorkingMeasFloatArray is an int[] and fills the two int-valued channel-list keys.
            // Each empty array created here is shared by every key of its type below.
            int[] WorkingMeasFloatArray = new int[] { };
            double[] WorkingMeasDoubleArray = new double[] { };
            bool[] WorkingMeasBoolArray = new bool[] { };
            float[] WorkingMeasSingleArray = new float[] { };


            // Uses the same fill values as ConstructVariables. If a sentinel changes, it must
            // change in both places so a failed run still matches a new engine.
            WorkingDoubleArray = (double[])m_Variables["CalculatedNormalizeCDP"].Value;
            for (int i = 0; i < WorkingDoubleArray.Length; i++)
            {
                WorkingDoubleArray[i] = Double.NegativeInfinity;
            }
            WorkingDoubleArray = (double[])m_Variables["CalculatedUnnormalizeCDP"].Value;
            for (int i = 0; i < WorkingDoubleArray.Length; i++)
            {
                WorkingDoubleArray[i] = Double.NegativeInfinity;
            }
            WorkingDoubleArray = (double[])m_Variables["CalculatedNormalizeCDE"].Value;
            for (int i = 0; i < WorkingDoubleArray.Length; i++)
            {
                WorkingDoubleArray[i] = Double.NegativeInfinity;
            }
            WorkingDoubleArray = (double[])m_Variables["CalculatedUnnormalizeCDE"].Value;
            for (int i = 0; i < WorkingDoubleArray.Length; i++)
            {
                WorkingDoubleArray[i] = Double.NegativeInfinity;
            }
            WorkingBoolArray = (bool[])m_Variables["CalculatedActiveCdFlag"].Value;
            for (int i = 0; i < WorkingBoolArray.Length; i++)
            {
                WorkingBoolArray[i] = false;
            }
            WorkingIntArray = (int[])m_Variables["CalculatedCodeLength"].Value;
            for (int i = 0; i < WorkingIntArray.Length; i++)
            {
                WorkingIntArray[i] = Int32.MinValue;
            }
            WorkingDoubleArray = (double[])m_Variables["CalculatedDispCDP"].Value;
            for (int i = 0; i < WorkingDoubleArray.Length; i++)
            {
                WorkingDoubleArray[i] = Double.NegativeInfinity;
            }
            WorkingDoubleArray = (double[])m_Variables["CalculatedDispCDE"].Value;
            for (int i = 0; i < WorkingDoubleArray.Length; i++)
            {
                WorkingDoubleArray[i] = Double.NegativeInfinity;
            }
            WorkingBoolArray = (bool[])m_Variables["CalculatedDispActFlag"].Value;
            for (int i = 0; i < WorkingBoolArray.Length; i++)
            {
                WorkingBoolArray[i] = false;
            }
            WorkingIntArray = (int[])m_Variables["CalculatedCodeColor"].Value;
            for (int i = 0; i < WorkingIntArray.Length; i++)
            {
                WorkingIntArray[i] = 7;
            }
            WorkingIntArray = (int[])m_Variables["CalculatedCodeBarWidth"].Value;
            for (int i = 0; i < WorkingIntArray.Length; i++)
            {
                WorkingIntArray[i] = 1;
            }

            m_Variables["CalculatedCdpIndBm"].Value = Double.NegativeInfinity;
            m_Variables["CalculatedCdpIndB"].Value = Double.NegativeInfinity;
            m_Variables["CalculatedCdeIndBm"].Value = Double.NegativeInfinity;
            m_Variables["CalculatedCdeIndB"].Value = Double.NegativeInfinity;

            m_Variables["CalculatedNumOfActiveChannel"].Value = Int32.MinValue;
            m_Variables["CalculatedTotalPower"].Value = Double.NegativeInfinity;
            m_Variables["CalculatedValueOfPeakActiveCDE"].Value = Double.NegativeInfinity;
            m_Variables["CalculatedLevelOfPeakActiveCDE"].Value = Int32.MinValue;
            m_Variables["CalculatedNoOfPeakActiveCDE"].Value = Int32.MinValue;
            m_Variables["CalculatedValueOfPeakCDE"].Value = Double.NegativeInfinity;
            m_Variables["CalculatedLevelOfPeakCDE"].Value = Int32.MinValue;
            m_Variables["CalculatedNoOfPeakCDE"].Value = Int32.MinValue;

            m_Variables["CalculatedNumUser"].Value = Int32.MinValue;

            m_Variables["CalculatedMidambleShift"].Value = WorkingMeasDoubleArray;
            m_Variables["CalculatedChannelListCodeLevelV"].Value = WorkingMeasFloatArray;
            m_Variables["CalculatedChannelListCodeIndexV"].Value = WorkingMeasFloatArray;
            m_Variables["CalculatedChannelListCdpInDbmV"].Value = WorkingMeasDoubleArray;
            m_Variables["CalculatedChannelListCdpInDbV"].Value = WorkingMeasDoubleArray;
            m_Variables["CalculatedChannelListCdeInDbV"].Value = WorkingMeasDoubleArray;
            m_Variables["CalculatedPhaseShiftV"].Value = WorkingMeasSingleArray;
            m_Variables["CalculatedActiveFlag"].Value = false;

            // The symbol-level, mode, phase-error and decoder entries are reset as well.
            // CalculatedError returns to 0 rather than to a sentinel.
            m_Variables["CalculatedSymbolEvmRms"].Value = Double.NegativeInfinity;
            m_Variables["CalculatedSymbolEvmPk"].Value = Double.NegativeInfinity;
            m_Variables["CalculatedSymbolEvmPkPos"].Value = Int32.MinValue;
            m_Variables["CalculatedSymbolMagRms"].Value = Double.NegativeInfinity;
            m_Variables["CalculatedSymbolMagPk"].Value = Double.NegativeInfinity;
            m_Variables["CalculatedSymbolMagPkPos"].Value = Int32.MinValue;
            m_Variables["CalculatedSymbolPhaseRms"].Value = Double.NegativeInfinity;
            m_Variables["CalculatedSymbolPhasePk"].Value = Double.NegativeInfinity;
            m_Variables["CalculatedSymbolPhasePkPos"].Value = Int32.MinValue;

            m_Variables["CalculatedModMode"].Value = Int32.MinValue;
            m_Variables["CalculatedCodePhaseErr"].Value = Double.NegativeInfinity;
            m_Variables["CalculatedDecoderBitsV"].Value = WorkingMeasBoolArray;
            m_Variables["CalculatedError"].Value = 0;

            // The trace buffers shrink to zero length, the same state OnAllocateArraySegments
            // leaves them in.
            m_symbolTraceBebop.Resize(0);
            m_chipTraceBebop.Resize(0);
            m_vresEvmTrace.Resize(0);
            m_vresMagErrTrace.Resize(0);
            m_vresPhaseErrTrace.Resize(0);
            m_symbolDecisionPoints.Resize(0);
            m_symbolReferencePoints.Resize(0);
        }
    }
}
