/*
 * Runs one EVM measurement through a Bebop server interface and holds every setting and result as
 * a named entry in m_Variables, reached through typed properties. A separate last-look table and
 * last-look tail-bit strings record the settings last pushed to the server. Setup marks the
 * handler restarted. Execute then runs ExecuteTask either inline in sync mode or by signalling a
 * worker thread. ExecuteTask calls Apply only when restarted or when IsInitNeeded finds a changed
 * setting; Apply pushes parameters, tail-symbol codes and filter coefficients and re-initialises
 * the server. EvmAnalysis then sends the sampled data, runs the measurement, and copies the
 * fast-T0 subset or the full result set back into m_Variables before OnCompleted fires.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.ComponentModel;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Diagnostics;
using Agilent.SA.MAC.EdgeEvmCommon;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// A handler for one measurement session. The Enabled setter opens the server session through
	/// PrepareResources, or closes it and restores defaults through ReleaseResources, under m_lock.
	/// Parameters are resent only when they change or after Setup.
	/// </summary>
	public class EdgeEvmBebopHandler: BebopHandlerBase, IDisposable
	{
		/// <summary>
		/// Passed to setMediator by Initialize() and PrepareResources, always before the
		/// measurement name below is set.
		/// </summary>
		public const string MediatorEdge2 = "EDGE2";
		/// <summary>
		/// Passed to setMeasurement right after the mediator has been chosen.
		/// </summary>
		public const string FacdeEdge2Evm = "EDGE2_EVM";

		#region Post Processing Results 
		// Post processing results
		#region Symbol
		[Category("EdgeEvm Outputs")]
		public int	SymbolPeakMagErrorIndex
		{
			// Each scalar property unboxes its m_Variables entry, so the stored object must be
			// exactly the property's type. A boxed int stored where a double is read throws
			// InvalidCastException. That is why ConstructVariables writes (double)0, 0.0d and
			// (float)1.0 instead of bare literals.
			get{return (int)m_Variables["symbolPeakMagErrorIndex"].Value;}
			set{m_Variables["symbolPeakMagErrorIndex"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public float AmpmTimeSkewInSymbols
		{
			get{return (float)m_Variables["ampmTimeSkewInSymbols"].Value;}
			set{m_Variables["ampmTimeSkewInSymbols"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public float[] OnePortNAPhaseCoefV
		{
			// Array properties read with as, so if the stored object is not a float[] the getter
			// returns null instead of throwing. Until EvmAnalysis stores the server's vector Data,
			// these hold a one-element placeholder array.
			get{return m_Variables["1pNAPhaseCoefV"].Value as float[];}
			set{m_Variables["1pNAPhaseCoefV"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public int TSC
		{
			// Filled from the "TSC" output only in the full-result branch of EvmAnalysis; fast T0
			// mode leaves the previous value.
			get{return (int)m_Variables["TSC"].Value;}
			set{m_Variables["TSC"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public int TscType
		{
			get{return (int)m_Variables["TscType"].Value;}
			set{m_Variables["TscType"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public int TscID
		{
			get{return (int)m_Variables["TscID"].Value;}
			set{m_Variables["TscID"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public float[] OnePortNAphaseDiffV
		{
			get{return m_Variables["1pNAphaseDiffV"].Value as float[];}
			set{m_Variables["1pNAphaseDiffV"].Value=value;}
		}
		[Category("EdgeEvm Outputs")]
		public float[] OnePortNAMeasMagV
		{
			get{return m_Variables["1pNAMeasMagV"].Value as float[];}
			set{m_Variables["1pNAMeasMagV"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public float[] SymbolPhaseErrorV
		{
			get{return m_Variables["symbolPhaseErrorV"].Value as float[];}
			set{m_Variables["symbolPhaseErrorV"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public double SymbolRmsPhaseError
		{
			get{return (double)m_Variables["symbolRmsPhaseError"].Value;}
			set{m_Variables["symbolRmsPhaseError"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public float[] OnePortNARefMagV
		{
			get{return m_Variables["1pNARefMagV"].Value as float[];}
			set{m_Variables["1pNARefMagV"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public double SymbolDroopRate
		{
			get{return (double)m_Variables["symbolDroopRate"].Value;}
			set{m_Variables["symbolDroopRate"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public double SymbolPeakMagnitudeError
		{
			get{return (double)m_Variables["symbolPeakMagnitudeError"].Value;}
			set{m_Variables["symbolPeakMagnitudeError"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public int	SymbolPeakPhaseErrorIndex
		{
			get{return (int)m_Variables["symbolPeakPhaseErrorIndex"].Value;}
			set{m_Variables["symbolPeakPhaseErrorIndex"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public float GSMT0
		{
			// One of only three outputs refreshed when FastT0ModeFlag is true. The full-result
			// branch also sets it.
			get{return (float)m_Variables["GSMT0"].Value;}
			set{m_Variables["GSMT0"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public float[] SymbolMagnitudeErrorV
		{
			get{return m_Variables["symbolMagnitudeErrorV"].Value as float[];}
			set{m_Variables["symbolMagnitudeErrorV"].Value=value;}
		}
		[Category("EdgeEvm Outputs")]
		public double SymbolIQOffset
		{
			get{return (double)m_Variables["symbolIQOffset"].Value;}
			set{m_Variables["symbolIQOffset"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public double SymbolPeakEVM
		{
			get{return (double)m_Variables["symbolPeakEVM"].Value;}
			set{m_Variables["symbolPeakEVM"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public float[] OnePortNAMagCoefV
		{
			get{return m_Variables["1pNAMagCoefV"].Value as float[];}
			set{m_Variables["1pNAMagCoefV"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public float[] SymbolCompensatedMeasuredV
		{
			get{return m_Variables["symbolCompensatedMeasuredV"].Value as float[];}
			set{m_Variables["symbolCompensatedMeasuredV"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public float[] SymbolCompensatedDerotatedMeasuredV
		{
			get{return m_Variables["symbolCompensatedDerotatedMeasuredV"].Value as float[];}
			set{m_Variables["symbolCompensatedDerotatedMeasuredV"].Value=value;}
		}
		[Category("EdgeEvm Outputs")]
		public double SymbolPeakPhaseError
		{
			get{return (double)m_Variables["symbolPeakPhaseError"].Value;}
			set{m_Variables["symbolPeakPhaseError"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public int MidambleOffset
		{
			get{return (int)m_Variables["midambleOffset"].Value;}
			set{m_Variables["midambleOffset"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public double NinetyFifthPercentileEVM
		{
			get{return (double)m_Variables["ninetyFifthPercentileEVM"].Value;}
			set{m_Variables["ninetyFifthPercentileEVM"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public float[] SymbolEVMV
		{
			get{return m_Variables["symbolEVMV"].Value as float[];}
			set{m_Variables["symbolEVMV"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public double SymbolRmsEVM
		{
			get{return (double)m_Variables["symbolRmsEVM"].Value;}
			set{m_Variables["symbolRmsEVM"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public double SymbolRmsMagnitudeError
		{
			get{return (double)m_Variables["symbolRmsMagnitudeError"].Value;}
			set{m_Variables["symbolRmsMagnitudeError"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public double SymbolRmsFrequencyError
		{
			get{return (double)m_Variables["symbolRmsFrequencyError"].Value;}
			set{m_Variables["symbolRmsFrequencyError"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public int EvmSlotIndex
		{
			get{return (int)m_Variables["evmSlotIndex"].Value;}
			set{m_Variables["evmSlotIndex"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public int MidambleLength
		{
			get{return (int)m_Variables["midambleLength"].Value;}
			set{m_Variables["midambleLength"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public int	SymbolPeakEVMIndex
		{
			get{return (int)m_Variables["symbolPeakEVMIndex"].Value;}
			set{m_Variables["symbolPeakEVMIndex"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public bool[] DemodBitsBV
		{
			// Unlike the other vector outputs, this is read from a Bebop.ManagedBitVector, so the
			// stored Data is expected to be a bool[]. Any other type makes the getter return null.
			get{return m_Variables["demodBitsBV"].Value as bool[];}
			set{m_Variables["demodBitsBV"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public float[] GSMT0V
		{
			// Refreshed in both the fast T0 and the full-result branch of EvmAnalysis.
			get{return m_Variables["GSMT0V"].Value as float[];}
			set{m_Variables["GSMT0V"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public float[] TscIndexFoundV
		{
			// Also refreshed in both branches, so it stays current even when the other results are
			// skipped.
			get{return m_Variables["tscIndexFoundV"].Value as float[];}
			set{m_Variables["tscIndexFoundV"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public float[] EstimatedRmsAmpV
		{
			get{return m_Variables["estimatedRmsAmpV"].Value as float[];}
			set{m_Variables["estimatedRmsAmpV"].Value=value;}
		}

		[Category("EdgeEvm Outputs")]
		public int ResultCodeWordLengthOfNonTscSync
		{
			// The last value the full-result branch copies. If any earlier output is missing, the
			// exception stops the copy before this line and the previous value remains.
			get{return (int)m_Variables["resultCodeWordLengthOfNonTscSync"].Value;}
			set{m_Variables["resultCodeWordLengthOfNonTscSync"].Value=value;}
		}
		#endregion
		#endregion

		#region Bebop Input Variables 
		//Input and parameter data variables related to the Bebop server
		[Category("EdgeEvm Parameters")]
		public double SymbolRate
		{
			// Parameter properties are copied into m_parameterData by Apply and compared against
			// m_parameterDataLastlook by IsInitNeeded. Changing one between runs therefore
			// triggers a fresh Apply on the next ExecuteTask.
			get{return (double)m_Variables["symbolRate"].Value;}
			set{m_Variables["symbolRate"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public int SamplesPerSymbol
		{
			get{return (int)m_Variables["samplesPerSymbol"].Value;}
			set{m_Variables["samplesPerSymbol"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public bool[] StateCodeWordBitV
		{
			// Apply reads StateCodeWordBitV.Length and divides it by CodeWordLength, so this must
			// not be null when Apply runs.
			get{return m_Variables["stateCodeWordBitV"].Value as bool[];}
			set{m_Variables["stateCodeWordBitV"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public bool MultiCarrierTolerantFilterOnFlag
		{
			get{return (bool)m_Variables["multiCarrierTolerantFilterOnFlag"].Value;}
			set{m_Variables["multiCarrierTolerantFilterOnFlag"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public bool UseDefaultGrayCodeWords
		{
			get{return (bool)m_Variables["useDefaultGrayCodeWords"].Value;}
			set{m_Variables["useDefaultGrayCodeWords"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public double SamplingFrequency
		{
			get{return (double)m_Variables["samplingFrequency"].Value;}
			set{m_Variables["samplingFrequency"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public int AmpmCurveFitOrder
		{
			get{return (int)m_Variables["ampmCurveFitOrder"].Value;}
			set{m_Variables["ampmCurveFitOrder"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public bool GatedAnalysisFlag
		{
			get{return (bool)m_Variables["gatedAnalysisFlag"].Value;}
			set{m_Variables["gatedAnalysisFlag"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public int CodeWordLength
		{
			// Used as the divisor for the code-word count in Apply; a value of zero would make
			// that division throw DivideByZeroException.
			get{return (int)m_Variables["codeWordLength"].Value;}
			set{m_Variables["codeWordLength"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public int SlotSyncMode
		{
			get{return (int)m_Variables["slotSyncMode"].Value;}
			set{m_Variables["slotSyncMode"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public bool SpectralInversionFlag
		{
			get{return (bool)m_Variables["spectralInversionFlag"].Value;}
			set{m_Variables["spectralInversionFlag"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public int ManualTscIndex
		{
			get{return (int)m_Variables["manualTscIndex"].Value;}
			set{m_Variables["manualTscIndex"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public bool UseClientCodeWords
		{
			get{return (bool)m_Variables["useClientCodeWords"].Value;}
			set{m_Variables["useClientCodeWords"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public bool DerivedSpecFlag
		{
			get{return (bool)m_Variables["derivedSpecFlag"].Value;}
			set{m_Variables["derivedSpecFlag"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public int SyncMode
		{
			get{return (int)m_Variables["syncMode"].Value;}
			set{m_Variables["syncMode"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public bool CompensatePolarTimeSkew
		{
			get{return (bool)m_Variables["compensatePolarTimeSkew"].Value;}
			set{m_Variables["compensatePolarTimeSkew"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public int ManualSlotIndex
		{
			get{return (int)m_Variables["manualSlotIndex"].Value;}
			set{m_Variables["manualSlotIndex"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public int ManualSymbolDelay
		{
			get{return (int)m_Variables["manualSymbolDelay"].Value;}
			set{m_Variables["manualSymbolDelay"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public int OnePortNAMode
		{
			get{return (int)m_Variables["onePortNAMode"].Value;}
			set{m_Variables["onePortNAMode"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public int TscSyncMode
		{
			get{return (int)m_Variables["tscSyncMode"].Value;}
			set{m_Variables["tscSyncMode"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public double MAryModemPhaseOffset
		{
			get{return (double)m_Variables["mAryModemPhaseOffset"].Value;}
			set{m_Variables["mAryModemPhaseOffset"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public int AmamCurveFitOrder
		{
			get{return (int)m_Variables["amamCurveFitOrder"].Value;}
			set{m_Variables["amamCurveFitOrder"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public double BurstThresholdInDB
		{
			get{return (double)m_Variables["burstThresholdInDB"].Value;}
			set{m_Variables["burstThresholdInDB"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public bool LeastSignificantBitFirst
		{
			get{return (bool)m_Variables["leastSignificantBitFirst"].Value;}
			set{m_Variables["leastSignificantBitFirst"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public float IqVectorRatio
		{
			get{return (float)m_Variables["iqVectorRatio"].Value;}
			set{m_Variables["iqVectorRatio"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public bool CompensateDroop
		{
			get{return (bool)m_Variables["compensateDroop"].Value;}
			set{m_Variables["compensateDroop"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public bool FastT0ModeFlag
		{
			get{return (bool)m_Variables["fastT0ModeFlag"].Value;}
			// Selects which branch of EvmAnalysis copies results. True copies only GSMT0, GSMT0V
			// and tscIndexFoundV; false copies the full set.
			set{m_Variables["fastT0ModeFlag"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public bool DemodEdgeSlotFlag
		{
			get { return (bool)m_Variables["demodEdgeSlotFlag"].Value; }
			set { m_Variables["demodEdgeSlotFlag"].Value=value; }
		}

		[Category("EdgeEvm Parameters")]
		public bool DemodGsmNormalSlotFlag
		{
			get { return (bool)m_Variables["demodGsmNormalSlotFlag"].Value; }
			set { m_Variables["demodGsmNormalSlotFlag"].Value=value; }
		}

		[Category("EdgeEvm Parameters")]
		public bool DemodGsmNormalVamos1SlotFlag
		{
			get { return (bool)m_Variables["demodGsmNormalVamos1SlotFlag"].Value; }
			set { m_Variables["demodGsmNormalVamos1SlotFlag"].Value=value; }
		}

		[Category("EdgeEvm Parameters")]
		public bool DemodGsmAccessSlotFlag
		{
			get { return (bool)m_Variables["demodGsmAccessSlotFlag"].Value; }
			set { m_Variables["demodGsmAccessSlotFlag"].Value=value; }
		}

		[Category("EdgeEvm Parameters")]
		public bool DemodGsmSyncSlotFlag
		{
			get { return (bool)m_Variables["demodGsmSyncSlotFlag"].Value; }
			set { m_Variables["demodGsmSyncSlotFlag"].Value=value; }
		}

		[Category("EdgeEvm Parameters")]
		public bool DemodEdgeNb16QamSlotFlag
		{
			get { return (bool)m_Variables["demodEdgeNb16QamSlotFlag"].Value; }
			set { m_Variables["demodEdgeNb16QamSlotFlag"].Value=value; }
		}

		[Category("EdgeEvm Parameters")]
		public bool DemodEdgeNb32QamSlotFlag
		{
			get { return (bool)m_Variables["demodEdgeNb32QamSlotFlag"].Value; }
			set { m_Variables["demodEdgeNb32QamSlotFlag"].Value=value; }
		}

		[Category("EdgeEvm Parameters")]
		public bool DemodEdgeHbQpskSlotFlag
		{
			get { return (bool)m_Variables["demodEdgeHbQpskSlotFlag"].Value; }
			set { m_Variables["demodEdgeHbQpskSlotFlag"].Value=value; }
		}

		[Category("EdgeEvm Parameters")]
		public bool DemodEdgeHb16QamSlotFlag
		{
			get { return (bool)m_Variables["demodEdgeHb16QamSlotFlag"].Value; }
			set { m_Variables["demodEdgeHb16QamSlotFlag"].Value=value; }
		}

		[Category("EdgeEvm Parameters")]
		public bool DemodEdgeHb32QamSlotFlag
		{
			get { return (bool)m_Variables["demodEdgeHb32QamSlotFlag"].Value; }
			set { m_Variables["demodEdgeHb32QamSlotFlag"].Value=value; }
		}
		[Category("EdgeEvm Parameters")]
		public bool DemodOscDLSlotFlag
		{
			get { return (bool)m_Variables["demodOscDLSlotFlag"].Value; }
			set { m_Variables["demodOscDLSlotFlag"].Value=value; }
		}

		[Category("EdgeEvm Parameters")]
		public bool HighSymbolRateModeFlag
		{
			get{return (bool)m_Variables["highSymbolRateModeFlag"].Value;}
			set{m_Variables["highSymbolRateModeFlag"].Value=value;}
		}

		/// <summary>
		/// Protected, so only derived handlers can change it. It is still sent by Apply and
		/// compared by IsInitNeeded like the public flags.
		/// </summary>
		[Category("EdgeEvm Parameters")]
		protected bool EnableEvoFeatures
		{
			get { return (bool)m_Variables["enableEvoFeatures"].Value; }
			set { m_Variables["enableEvoFeatures"].Value = value; }
		}

		[Category("EdgeEvm Parameters")]
		public bool CalculateAllGsmT0Flag
		{
			get{return (bool)m_Variables["calculateAllGsmT0Flag"].Value;}
			set{m_Variables["calculateAllGsmT0Flag"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public bool CalculateAllEcpFlag
		{
			get{return (bool)m_Variables["calculateAllEcpFlag"].Value;}
			set{m_Variables["calculateAllEcpFlag"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public bool FlexibleInputLengthFlag
		{
			// Defaults to true in m_Variables but to false in the last-look table, which holds the
			// value sent by the last Apply.
			get{return (bool)m_Variables["flexibleInputLengthFlag"].Value;}
			set{m_Variables["flexibleInputLengthFlag"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public float[] TailSymbolV
		{
			// Apply sends m_tailBitsV under the "tailSymbolV" key instead of this variable, so the
			// symbols actually sent come from the tail-bit strings.
			get{return m_Variables["tailSymbolV"].Value as float[];}
			set{m_Variables["tailSymbolV"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public int HsrPulseShapeFilter
		{
			// The key "highSymbolRateFilterType" differs from the property name. IsInitNeeded and
			// UpdateLastlook use the same key, so keep all three in step when renaming.
			get{return (int)m_Variables["highSymbolRateFilterType"].Value;}
			set{m_Variables["highSymbolRateFilterType"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public int NsrPulseShapeFilter
		{
			// Apply does not send this value directly. It translates it into "vamosFilterType"
			// through the switch there, and only the enumDefinedInFile case also sends
			// coefficients.
			get{return (int)m_Variables["normalSymbolRateFilterType"].Value;}
			set{m_Variables["normalSymbolRateFilterType"].Value=value;}
		}

		#region Vamos Support
		[Category("EdgeEvm Parameters")]
		public bool AutoModFmt_NonTscSync
		{
			get{return (bool)m_Variables["autoModFmt_NonTscSync"].Value;}
			// Sent by Apply and checked by IsInitNeeded; its last-look default is false, matching
			// ConstructVariables.
			set{m_Variables["autoModFmt_NonTscSync"].Value=value;}
		}

		[Category("EdgeEvm Parameters")]
		public int BurstFormatForNonTsc
		{
			get{return (int)m_Variables["burstFormatForNonTsc"].Value;}
			set{m_Variables["burstFormatForNonTsc"].Value=value;}
		}
        [Category("EdgeEvm Parameters")]
        public bool SelectiveSyncForTscSyncFlag
        {
            // This and the SSyncTsc_ flags below are sent one to one under the same key and are
            // each compared in IsInitNeeded.
            get { return (bool)m_Variables["SelectiveSyncForTscSyncFlag"].Value; }
            set { m_Variables["SelectiveSyncForTscSyncFlag"].Value = value; }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectNb8PskSlotFlag
        {
            get { return (bool)m_Variables["SSyncTsc_selectNb8PskSlotFlag"].Value; }
            set { m_Variables["SSyncTsc_selectNb8PskSlotFlag"].Value = value; }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectNb16QamSlotFlag
        {
            get { return (bool)m_Variables["SSyncTsc_selectNb16QamSlotFlag"].Value; }
            set { m_Variables["SSyncTsc_selectNb16QamSlotFlag"].Value = value; }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectNb32QamSlotFlag
        {
            get { return (bool)m_Variables["SSyncTsc_selectNb32QamSlotFlag"].Value; }
            set { m_Variables["SSyncTsc_selectNb32QamSlotFlag"].Value = value; }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectHbQpskSlotFlag
        {
            get { return (bool)m_Variables["SSyncTsc_selectHbQpskSlotFlag"].Value; }
            set { m_Variables["SSyncTsc_selectHbQpskSlotFlag"].Value = value; }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectHb16QamSlotFlag
        {
            get { return (bool)m_Variables["SSyncTsc_selectHb16QamSlotFlag"].Value; }
            set { m_Variables["SSyncTsc_selectHb16QamSlotFlag"].Value = value; }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectHb32QamSlotFlag
        {
            get { return (bool)m_Variables["SSyncTsc_selectHb32QamSlotFlag"].Value; }
            set { m_Variables["SSyncTsc_selectHb32QamSlotFlag"].Value = value; }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectNbGmskSlotFlag
        {
            get { return (bool)m_Variables["SSyncTsc_selectNbGmskSlotFlag"].Value; }
            set { m_Variables["SSyncTsc_selectNbGmskSlotFlag"].Value = value; }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectAccessGmskSlotFlag
        {
            get { return (bool)m_Variables["SSyncTsc_selectAccessGmskSlotFlag"].Value; }
            set { m_Variables["SSyncTsc_selectAccessGmskSlotFlag"].Value = value; }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectSyncGmskSlotFlag
        {
            get { return (bool)m_Variables["SSyncTsc_selectSyncGmskSlotFlag"].Value; }
            set { m_Variables["SSyncTsc_selectSyncGmskSlotFlag"].Value = value; }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectNbOscDLSlotFlag
        {
            get { return (bool)m_Variables["SSyncTsc_selectNbOscDLSlotFlag"].Value; }
            set { m_Variables["SSyncTsc_selectNbOscDLSlotFlag"].Value = value; }
        }
        [Category("EdgeEvm Parameters")]
        public bool SelectiveSyncForNonTscSyncFlag
        {
            // This and the SSyncNonTsc_ flags below follow the same path: sent by Apply under
            // their own key, then checked and recorded as last-look values.
            get { return (bool)m_Variables["SelectiveSyncForNonTscSyncFlag"].Value; }
            set { m_Variables["SelectiveSyncForNonTscSyncFlag"].Value = value; }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncNonTsc_selectNsrGmskFlag
        {
            get { return (bool)m_Variables["SSyncNonTsc_selectNsrGmskFlag"].Value; }
            set { m_Variables["SSyncNonTsc_selectNsrGmskFlag"].Value = value; }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncNonTsc_selectNsr8PskFlag
        {
            get { return (bool)m_Variables["SSyncNonTsc_selectNsr8PskFlag"].Value; }
            set { m_Variables["SSyncNonTsc_selectNsr8PskFlag"].Value = value; }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncNonTsc_selectNsr16QamFlag
        {
            get { return (bool)m_Variables["SSyncNonTsc_selectNsr16QamFlag"].Value; }
            set { m_Variables["SSyncNonTsc_selectNsr16QamFlag"].Value = value; }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncNonTsc_selectNsr32QamFlag
        {
            get { return (bool)m_Variables["SSyncNonTsc_selectNsr32QamFlag"].Value; }
            set { m_Variables["SSyncNonTsc_selectNsr32QamFlag"].Value = value; }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncNonTsc_selectNsrOscDlFlag
        {
            get { return (bool)m_Variables["SSyncNonTsc_selectNsrOscDlFlag"].Value; }
            set { m_Variables["SSyncNonTsc_selectNsrOscDlFlag"].Value = value; }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncNonTsc_selectHsrQpskFlag
        {
            get { return (bool)m_Variables["SSyncNonTsc_selectHsrQpskFlag"].Value; }
            set { m_Variables["SSyncNonTsc_selectHsrQpskFlag"].Value = value; }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncNonTsc_selectHsr16QamFlag
        {
            get { return (bool)m_Variables["SSyncNonTsc_selectHsr16QamFlag"].Value; }
            set { m_Variables["SSyncNonTsc_selectHsr16QamFlag"].Value = value; }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncNonTsc_selectHsr32QamFlag
        {
            get { return (bool)m_Variables["SSyncNonTsc_selectHsr32QamFlag"].Value; }
            set { m_Variables["SSyncNonTsc_selectHsr32QamFlag"].Value = value; }
        }

        [Category("EdgeEvm Parameters")]
        public int FreqEstMethodInTscSyncBlock
        {
            get { return (int)m_Variables["freqEstMethodInTscSyncBlock"].Value; }
            set { m_Variables["freqEstMethodInTscSyncBlock"].Value = value; }
        }

        [Category("EdgeEvm Parameters")]
        public bool GmskHalfSymbolOffsetBugFixFlag
        {
            get { return (bool)m_Variables["GmskHalfSymbolOffsetBugFixFlag"].Value; }
            set { m_Variables["GmskHalfSymbolOffsetBugFixFlag"].Value = value; }
        }

        [Category("EdgeEvm Parameters")]
        public float AlphaOfAlphaQPSK
        {
            // The key is "alphaOfAlphaQpsk", spelled differently from the property. IsInitNeeded
            // reads the property and compares it with an exact float equality.
            get { return (float)m_Variables["alphaOfAlphaQpsk"].Value; }
            set { m_Variables["alphaOfAlphaQpsk"].Value = value; }
        }

        [Category("EdgeEvm Parameters")]
        public float AlphaQpskSymbolRotationInPiRad
        {
            get { return (float)m_Variables["alphaQpskSymbolRotationInPiRad"].Value; }
            set { m_Variables["alphaQpskSymbolRotationInPiRad"].Value = value; }
        }
        #endregion
        #endregion

        [Category("EdgeEvm Bebop Handler Parameters")]
        public float[] UserDefinedFilterCoefNsrV
        { 
            // Starts as null and is read only when NsrPulseShapeFilter selects enumDefinedInFile.
            // Apply copies it into an 81-float buffer, so it may hold at most 81 coefficients.
            get { return m_Variables["userDefinedFilterCoefNsrV"].Value as float[]; } 
            set { m_Variables["userDefinedFilterCoefNsrV"].Value = value; } 
        }
		#region Bebop Input Data 
		[Category("EdgeEvm Bebop Handler Parameters")]
		public float[] Data
		{
			// Sample buffer handed to the server by SetInputData as a "Complex" vector, with its
			// length taken from AcquisitionPoints rather than from this array.
			get{return m_Variables["Data"].Value as float[];}
			set{m_Variables["Data"].Value=value;}
		}

		[Category("EdgeEvm Bebop Handler Parameters")]
		public int AcquisitionPoints
		{
			// Number of complex points. SetInputData doubles it to get the float count, so 1024
			// points gives a vector length of 2048.
			get{return (int)m_Variables["AcquisitionPoints"].Value;}
			set{m_Variables["AcquisitionPoints"].Value=value;}
		}
		#endregion

		#region Variables
		/// <summary>
		/// Guards only the PrepareResources or ReleaseResources call in the Enabled setter, so two
		/// threads toggling Enabled cannot interleave those calls.
		/// </summary>
		protected object m_lock=new object();
		/// <summary>
		/// Fixed at construction. When true, Execute runs ExecuteTask on the caller's thread and
		/// m_thread stays null.
		/// </summary>
		protected bool m_isSyncMode=false;
		/// <summary>
		/// Created only when the handler is constructed with isSync false, and set to null again by
		/// Dispose.
		/// </summary>
		protected EngineThread m_thread=null;

        /// <summary>
        /// Starts true so the first ExecuteTask always calls Apply. SetupTask sets it again, and
        /// ExecuteTask clears it after a run.
        /// </summary>
        protected bool m_isRestarted = true;
		/// <summary>
		/// Snapshot of the parameters sent by the last Apply. IsInitNeeded unboxes each entry, so
		/// values must be stored with the same types as m_Variables.
		/// </summary>
		protected Hashtable m_parameterDataLastlook=new Hashtable();
		protected Hashtable m_inputData=new Hashtable();
		/// <summary>
		/// Table handed to setParameterData. Apply refreshes it from getParameterData and then
		/// overwrites the entries it manages.
		/// </summary>
		protected Hashtable m_parameterData=new Hashtable();
		/// <summary>
		/// Filled by getOutputData after go(). EvmAnalysis reads its keys with exact unboxing
		/// casts.
		/// </summary>
		protected Hashtable m_outputData=new Hashtable();
		/// <summary>
		/// Refreshed twice in Apply, before and after init(), and exposed as the live table through
		/// HwSetupData.
		/// </summary>
		protected Hashtable m_hwSetupData = new Hashtable();
		/// <summary>
		/// Reused for every SetInputData call; its Data, Type and Length are set again each time.
		/// </summary>
		protected Bebop.ManagedVector m_inputDataVector=new Bebop.ManagedVector();
		/// <summary>
		/// Holds the tail-symbol codes. stringToTailBits points its Data at m_tailBitsFloatV, and
		/// Apply sends it as "tailSymbolV".
		/// </summary>
		Bebop.ManagedVector m_tailBitsV=new Bebop.ManagedVector();
		/// <summary>
		/// Reused carrier for user-defined filter coefficients, sent only in the enumDefinedInFile
		/// case.
		/// </summary>
		protected Bebop.ManagedVector m_udefCoeffsNsrV = new Bebop.ManagedVector();
		/// <summary>
		/// Sized 42 because createTailBitsV writes six groups of three symbols plus six groups of
		/// four: 6*3 + 6*4 = 42. A different layout would overflow or leave unused slots.
		/// </summary>
		private float[] m_tailBitsFloatV=new float[42];
		/// <summary>
		/// Fixed 81-entry buffer that receives UserDefinedFilterCoefNsrV. Entries past the current
		/// copy keep zeros or values from an earlier, longer copy.
		/// </summary>
		private float[] m_userDefinedFilterCoefNsrFloatV_forBebop = new float[81];

		/// <summary>
		/// Set from reportError() right after go(), before the abort check, so Error also reflects
		/// an aborted run.
		/// </summary>
		protected int m_error=0;
		/// <summary>
		/// Overwritten by each server call in Apply, SetInputData and EvmAnalysis, so it only
		/// reflects the most recent call.
		/// </summary>
		protected bool m_noError;

		[Browsable(false)]
		protected EngineThread BebopHandlerThread
		{
			// Returns null in sync mode and after Dispose.
			get{return m_thread;}
		}
		#endregion

		#region Vamos Support
		/// <summary>
		/// Tail-bit strings are read by createTailBitsV. Each group of codeWordLen characters
		/// becomes one symbol, and the first character of a group is the most significant bit.
		/// </summary>
		string m_tailBitsStr_NB8PSK_1 = "111111111";
		string m_tailBitsStr_NB8PSK_2 = "111111111";
		string m_tailBitsStr_NB16QAM_1 = "111111111111";
		string m_tailBitsStr_NB16QAM_2 = "111111111111";
		string m_tailBitsStr_NB32QAM_1 = "111111111111111";
		string m_tailBitsStr_NB32QAM_2 = "111111111111111";
		string m_tailBitsStr_HBQPSK_1 = "111111111111";
		string m_tailBitsStr_HBQPSK_2 = "111111111111";
		string m_tailBitsStr_HB16QAM_1 = "1111111111111111";
		string m_tailBitsStr_HB16QAM_2 = "1111111111111111";
		string m_tailBitsStr_HB32QAM_1 = "11111111111111111111";
		string m_tailBitsStr_HB32QAM_2 = "11111111111111111111";
		//Using last look
		string m_tailBitsStr_NB8PSK_1_lastlook = "111111111";
		string m_tailBitsStr_NB8PSK_2_lastlook = "111111111";
		string m_tailBitsStr_NB16QAM_1_lastlook = "111111111111";
		string m_tailBitsStr_NB16QAM_2_lastlook = "111111111111";
		string m_tailBitsStr_NB32QAM_1_lastlook = "111111111111111";
		string m_tailBitsStr_NB32QAM_2_lastlook = "111111111111111";
		string m_tailBitsStr_HBQPSK_1_lastlook = "111111111111";
		string m_tailBitsStr_HBQPSK_2_lastlook = "111111111111";
		string m_tailBitsStr_HB16QAM_1_lastlook = "1111111111111111";
		string m_tailBitsStr_HB16QAM_2_lastlook = "1111111111111111";
		string m_tailBitsStr_HB32QAM_1_lastlook = "11111111111111111111";
		string m_tailBitsStr_HB32QAM_2_lastlook = "11111111111111111111";

		[Category("EdgeEvm Parameters")]
		public string TailBitsNB8PSK_1
		{
			// The setter does no validation. A string shorter than createTailBitsV needs makes
			// stringToTailBits throw IndexOutOfRangeException during Apply.
			get{return m_tailBitsStr_NB8PSK_1;}
			set{m_tailBitsStr_NB8PSK_1=value;}
		}

		[Category("EdgeEvm Parameters")]
		public string TailBitsNB8PSK_2
		{
			get{return m_tailBitsStr_NB8PSK_2;}
			set{m_tailBitsStr_NB8PSK_2=value;}
		}

		[Category("EdgeEvm Parameters")]
		public string TailBitsNB16QAM_1
		{
			get{return m_tailBitsStr_NB16QAM_1;}
			set{m_tailBitsStr_NB16QAM_1=value;}
		}

		[Category("EdgeEvm Parameters")]
		public string TailBitsNB16QAM_2
		{
			get{return m_tailBitsStr_NB16QAM_2;}
			set{m_tailBitsStr_NB16QAM_2=value;}
		}

		[Category("EdgeEvm Parameters")]
		public string TailBitsNB32QAM_1
		{
			get{return m_tailBitsStr_NB32QAM_1;}
			set{m_tailBitsStr_NB32QAM_1=value;}
		}

		[Category("EdgeEvm Parameters")]
		public string TailBitsNB32QAM_2
		{
			get{return m_tailBitsStr_NB32QAM_2;}
			set{m_tailBitsStr_NB32QAM_2=value;}
		}

		[Category("EdgeEvm Parameters")]
		public string TailBitsHBQPSK_1
		{
			get{return m_tailBitsStr_HBQPSK_1;}
			set{m_tailBitsStr_HBQPSK_1=value;}
		}

		[Category("EdgeEvm Parameters")]
		public string TailBitsHBQPSK_2
		{
			get{return m_tailBitsStr_HBQPSK_2;}
			set{m_tailBitsStr_HBQPSK_2=value;}
		}

		[Category("EdgeEvm Parameters")]
		public string TailBitsHB16QAM_1
		{
			get{return m_tailBitsStr_HB16QAM_1;}
			set{m_tailBitsStr_HB16QAM_1=value;}
		}

		[Category("EdgeEvm Parameters")]
		public string TailBitsHB16QAM_2
		{
			get{return m_tailBitsStr_HB16QAM_2;}
			set{m_tailBitsStr_HB16QAM_2=value;}
		}

		[Category("EdgeEvm Parameters")]
		public string TailBitsHB32QAM_1
		{
			get{return m_tailBitsStr_HB32QAM_1;}
			set{m_tailBitsStr_HB32QAM_1=value;}
		}

		[Category("EdgeEvm Parameters")]
		public string TailBitsHB32QAM_2
		{
			get{return m_tailBitsStr_HB32QAM_2;}
			set{m_tailBitsStr_HB32QAM_2=value;}
		}
		/// <summary>
		/// These protected last-look strings hold the tail bits sent by the last Apply.
		/// UpdateLastlook copies them, and IsInitNeeded compares them by string value.
		/// </summary>
		[Category("EdgeEvm Parameters")]
		protected string TailBitsNB8PSK_1_lastlook
		{
			get{return m_tailBitsStr_NB8PSK_1_lastlook;}
			set{m_tailBitsStr_NB8PSK_1_lastlook=value;}
		}

		[Category("EdgeEvm Parameters")]
		protected string TailBitsNB8PSK_2_lastlook
		{
			get{return m_tailBitsStr_NB8PSK_2_lastlook;}
			set{m_tailBitsStr_NB8PSK_2_lastlook=value;}
		}

		[Category("EdgeEvm Parameters")]
		protected string TailBitsNB16QAM_1_lastlook
		{
			get{return m_tailBitsStr_NB16QAM_1_lastlook;}
			set{m_tailBitsStr_NB16QAM_1_lastlook=value;}
		}

		[Category("EdgeEvm Parameters")]
		protected string TailBitsNB16QAM_2_lastlook
		{
			get{return m_tailBitsStr_NB16QAM_2_lastlook;}
			set{m_tailBitsStr_NB16QAM_2_lastlook=value;}
		}

		[Category("EdgeEvm Parameters")]
		protected string TailBitsNB32QAM_1_lastlook
		{
			get{return m_tailBitsStr_NB32QAM_1_lastlook;}
			set{m_tailBitsStr_NB32QAM_1_lastlook=value;}
		}

		[Category("EdgeEvm Parameters")]
		protected string TailBitsNB32QAM_2_lastlook
		{
			get{return m_tailBitsStr_NB32QAM_2_lastlook;}
			set{m_tailBitsStr_NB32QAM_2_lastlook=value;}
		}

		[Category("EdgeEvm Parameters")]
		protected string TailBitsHBQPSK_1_lastlook
		{
			get{return m_tailBitsStr_HBQPSK_1_lastlook;}
			set{m_tailBitsStr_HBQPSK_1_lastlook=value;}
		}

		[Category("EdgeEvm Parameters")]
		protected string TailBitsHBQPSK_2_lastlook
		{
			get{return m_tailBitsStr_HBQPSK_2_lastlook;}
			set{m_tailBitsStr_HBQPSK_2_lastlook=value;}
		}

		[Category("EdgeEvm Parameters")]
		protected string TailBitsHB16QAM_1_lastlook
		{
			get{return m_tailBitsStr_HB16QAM_1_lastlook;}
			set{m_tailBitsStr_HB16QAM_1_lastlook=value;}
		}

		[Category("EdgeEvm Parameters")]
		protected string TailBitsHB16QAM_2_lastlook
		{
			get{return m_tailBitsStr_HB16QAM_2_lastlook;}
			set{m_tailBitsStr_HB16QAM_2_lastlook=value;}
		}

		[Category("EdgeEvm Parameters")]
		protected string TailBitsHB32QAM_1_lastlook
		{
			get{return m_tailBitsStr_HB32QAM_1_lastlook;}
			set{m_tailBitsStr_HB32QAM_1_lastlook=value;}
		}

		[Category("EdgeEvm Parameters")]
		protected string TailBitsHB32QAM_2_lastlook
		{
			get{return m_tailBitsStr_HB32QAM_2_lastlook;}
			set{m_tailBitsStr_HB32QAM_2_lastlook=value;}
		}
		#endregion

		[Category("Edge EVM Handler HW Setup Data")]
		public Hashtable HwSetupData
		{
			// Returns the live table rather than a copy, so callers see it change after each Apply
			// and see it emptied by ClearBebopInterface.
			get{return m_hwSetupData;}
		}

		[Category("EdgeEvm Bebop Handler Results")]
		public int Error
		{
			// Returns the last reportError() value from EvmAnalysis; it stays 0 until the first
			// run.
			get{return m_error;}
		}

		[Category("EDGE EVM Parameter")]
		public bool CallInitFPU
		{
			// When true, EvmAnalysis calls initFPU before each go(). The constructor sets it to
			// false.
			get;
			set;
		}

		#region Constructor
		/// <summary>
		/// In sync mode no worker thread is made, and Execute runs ExecuteTask on the caller's
		/// thread.
		/// </summary>
		public EdgeEvmBebopHandler(bool isSync,IBebopServer bebopServer):base(bebopServer)
		{
			m_isSyncMode=isSync;

			//Create the Task Thread
			if(!isSync)
			{
				// The thread is named after this object's ToString() value.
				m_thread=new EngineThread(this.ToString());
				// Binds the "Execute" event name to ExecuteTask; Execute() signals this exact
				// name.
				m_thread.AddMethod("Execute",new EngineThread.EventDelegate(ExecuteTask));
			}
			CallInitFPU = false;
		}
		#endregion
		/// <summary>
		/// Empties the four exchange tables only. m_Variables and the last-look table keep their
		/// values.
		/// </summary>
		public void ClearBebopInterface()
		{
			m_inputData.Clear();
			m_parameterData.Clear();
			m_outputData.Clear();
			m_hwSetupData.Clear();
		}

		/// <summary>
		/// Currently does exactly what ClearBebopInterface does.
		/// </summary>
		public void ResetBebopInterface()
		{
			ClearBebopInterface();
		}

		/// <summary>
		/// Registers every key the properties read, with a default boxed in the exact type the
		/// matching getter unboxes. The parameter defaults are then repeated in
		/// m_parameterDataLastlook so the first IsInitNeeded comparison finds both sides present
		/// and typed.
		/// </summary>
		protected override void ConstructVariables()
		{
			// The single one-element tempFloatV and tempBooleanV arrays become the starting value
			// of many entries at once. Writing into an element of one would show through all of
			// them until EvmAnalysis replaces them.
			double[] tempDoubleV=new double[1];
			float[] tempFloatV=new float[1];
			int[] tempIntV=new int[1];
			bool[] tempBooleanV=new bool[1];

            #region Bebop Parameter
			//Parameter
			m_Variables.Add("symbolRate", 270833.335);
			m_Variables.Add("samplesPerSymbol", 4);
			m_Variables.Add("stateCodeWordBitV", tempBooleanV);
			m_Variables.Add("multiCarrierTolerantFilterOnFlag", false);
			m_Variables.Add("useDefaultGrayCodeWords", false);
			// The sampling-rate default comes from EdgeEvmCommon.DefValue, which
			// ResetTracesAndScalarResults uses as well.
			m_Variables.Add("samplingFrequency", EdgeEvmCommon.DefValue.DefaultSamplingRate);
			m_Variables.Add("ampmCurveFitOrder", 7);
			m_Variables.Add("gatedAnalysisFlag" , false);
			m_Variables.Add("codeWordLength" , 2);
			m_Variables.Add("slotSyncMode", 0);
			m_Variables.Add("spectralInversionFlag" , false);
			m_Variables.Add("manualTscIndex", 0);
			m_Variables.Add("useClientCodeWords", false);
			m_Variables.Add("derivedSpecFlag" , false);
			m_Variables.Add("syncMode" , 0);
			m_Variables.Add("compensatePolarTimeSkew"  , false);
			m_Variables.Add("manualSlotIndex", 0);
			m_Variables.Add("manualSymbolDelay", 0);
			m_Variables.Add("onePortNAMode" , 0);
			m_Variables.Add("tscSyncMode", 2);
			// The explicit (double) cast is needed because a bare 0 would box an int, and
			// MAryModemPhaseOffset unboxes a double.
			m_Variables.Add("mAryModemPhaseOffset", (double)0);
			m_Variables.Add("amamCurveFitOrder" , 7);
			m_Variables.Add("burstThresholdInDB" , (double) -30);
			m_Variables.Add("leastSignificantBitFirst" , false);
			m_Variables.Add("iqVectorRatio" , (float)1.0);
			m_Variables.Add("compensateDroop" , true);
			m_Variables.Add("fastT0ModeFlag" , false);
			m_Variables.Add("demodEdgeSlotFlag" , true);
			m_Variables.Add("demodGsmNormalSlotFlag" , false);
			m_Variables.Add("demodGsmNormalVamos1SlotFlag" , false);
			m_Variables.Add("demodGsmAccessSlotFlag" , false);
			m_Variables.Add("demodGsmSyncSlotFlag" , false);
			m_Variables.Add("demodEdgeNb16QamSlotFlag" , false);
			m_Variables.Add("demodEdgeNb32QamSlotFlag" , false);
			m_Variables.Add("demodEdgeHbQpskSlotFlag" , false);
			m_Variables.Add("demodEdgeHb16QamSlotFlag" , false);
			m_Variables.Add("demodEdgeHb32QamSlotFlag" , false);
			m_Variables.Add("demodOscDLSlotFlag" , false);
			m_Variables.Add("highSymbolRateModeFlag" , false);
			m_Variables.Add("enableEvoFeatures" , true);
			m_Variables.Add("calculateAllGsmT0Flag" , false);
			// Differs from the last-look default of false further down.
			m_Variables.Add("flexibleInputLengthFlag" , true);
			m_Variables.Add("tailSymbolV" , tempFloatV);
			m_Variables.Add("highSymbolRateFilterType" , 0);
			m_Variables.Add("normalSymbolRateFilterType", 0);
			m_Variables.Add("calculateAllEcpFlag" , false);
			m_Variables.Add("autoModFmt_NonTscSync", false);
			m_Variables.Add("burstFormatForNonTsc", 0);
			m_Variables.Add("SelectiveSyncForTscSyncFlag" , false);
			m_Variables.Add("SSyncTsc_selectNb8PskSlotFlag" , false);
			m_Variables.Add("SSyncTsc_selectNb16QamSlotFlag" , false);
			m_Variables.Add("SSyncTsc_selectNb32QamSlotFlag" , false);
			m_Variables.Add("SSyncTsc_selectHbQpskSlotFlag" , false);
			m_Variables.Add("SSyncTsc_selectHb16QamSlotFlag" , false);
			m_Variables.Add("SSyncTsc_selectHb32QamSlotFlag" , false);
			m_Variables.Add("SSyncTsc_selectNbGmskSlotFlag" , false);
			m_Variables.Add("SSyncTsc_selectAccessGmskSlotFlag" , false);
			m_Variables.Add("SSyncTsc_selectSyncGmskSlotFlag" , false);
			m_Variables.Add("SSyncTsc_selectNbOscDLSlotFlag" , false);
			m_Variables.Add("SelectiveSyncForNonTscSyncFlag" , false);
			m_Variables.Add("SSyncNonTsc_selectNsrGmskFlag" , false);
			m_Variables.Add("SSyncNonTsc_selectNsr8PskFlag" , false);
			m_Variables.Add("SSyncNonTsc_selectNsr16QamFlag" , false);
			m_Variables.Add("SSyncNonTsc_selectNsr32QamFlag" , false);
			m_Variables.Add("SSyncNonTsc_selectNsrOscDlFlag" , false);
			m_Variables.Add("SSyncNonTsc_selectHsrQpskFlag" , false);
			m_Variables.Add("SSyncNonTsc_selectHsr16QamFlag" , false);
			m_Variables.Add("SSyncNonTsc_selectHsr32QamFlag" , false);
			m_Variables.Add("freqEstMethodInTscSyncBlock" , 0);
			m_Variables.Add("GmskHalfSymbolOffsetBugFixFlag" , false);
			m_Variables.Add("alphaOfAlphaQpsk" , (float)1.0);
			m_Variables.Add("alphaQpskSymbolRotationInPiRad" , (float)0.5);

            m_Variables.Add("vamosFilterType", 0);
            m_Variables.Add("vamosUserDefinedFilterCoefPoints", 81);
            // Null until a caller supplies coefficients; Apply checks for null before copying.
            m_Variables.Add("userDefinedFilterCoefNsrV", null);
			#endregion
			#region Bebop Post Processing Results
			//Post Processing Results
			m_Variables.Add("symbolPeakMagErrorIndex", 0);
			// Result defaults: zero scalars of each getter's exact type, and the shared
			// placeholder arrays for the vectors.
			m_Variables.Add("ampmTimeSkewInSymbols" , 0.0f);
			m_Variables.Add("1pNAPhaseCoefV", tempFloatV);
			m_Variables.Add("TSC", 0);
			m_Variables.Add("TscType", 0);
			m_Variables.Add("TscID", 0);
			m_Variables.Add("1pNAphaseDiffV", tempFloatV);
			m_Variables.Add("1pNAMeasMagV", tempFloatV);
			m_Variables.Add("symbolPhaseErrorV", tempFloatV);
			m_Variables.Add("symbolRmsPhaseError", 0.0d);
			m_Variables.Add("1pNARefMagV", tempFloatV);
			m_Variables.Add("symbolDroopRate" , 0.0d);
			m_Variables.Add("symbolPeakMagnitudeError", 0.0d);
			m_Variables.Add("symbolPeakPhaseErrorIndex",0);
			m_Variables.Add("GSMT0" , 0.0f);
			m_Variables.Add("symbolMagnitudeErrorV", tempFloatV);
			m_Variables.Add("symbolIQOffset", 0.0d);
			m_Variables.Add("symbolPeakEVM", 0.0d);
			m_Variables.Add("1pNAMagCoefV", tempFloatV);
			m_Variables.Add("symbolCompensatedMeasuredV", tempFloatV);
			m_Variables.Add("symbolCompensatedDerotatedMeasuredV" , tempFloatV);
			m_Variables.Add("symbolPeakPhaseError", 0.0d);
			m_Variables.Add("midambleOffset",0);
			m_Variables.Add("ninetyFifthPercentileEVM", 0.0d);
			m_Variables.Add("symbolEVMV" , tempFloatV);
			m_Variables.Add("symbolRmsEVM", 0.0d);
			m_Variables.Add("symbolRmsMagnitudeError", 0.0d);
			m_Variables.Add("symbolRmsFrequencyError", 0.0d);
			m_Variables.Add("evmSlotIndex", 0);
			m_Variables.Add("midambleLength",0);
			m_Variables.Add("symbolPeakEVMIndex", 0);
			m_Variables.Add("demodBitsBV", tempBooleanV);
			m_Variables.Add("GSMT0V", tempFloatV);
			m_Variables.Add("tscIndexFoundV", tempFloatV);
			m_Variables.Add("estimatedRmsAmpV" , tempFloatV);
			m_Variables.Add("resultCodeWordLengthOfNonTscSync", 0);
			#endregion
			#region Bebop Input Data
			//Input
			float[] inputData = new float[1];
			// A one-element placeholder. SetInputData uses AcquisitionPoints, default 0, for the
			// length, so an unset run sends an empty vector.
			m_Variables.Add("Data", inputData);
			m_Variables.Add("AcquisitionPoints", 0);
			#endregion

			#region Bebop Handler lastlook parameter
			//Input and parameter lastlook variables for Bebop Handler
			m_parameterDataLastlook.Add ("symbolRate", 270833.335);
			// Hashtable.Add throws ArgumentException on a duplicate key, so each key may appear
			// only once. Values must carry the same boxed types as m_Variables because
			// IsInitNeeded casts both sides.
			m_parameterDataLastlook.Add("samplesPerSymbol" , 4);
			m_parameterDataLastlook.Add("stateCodeWordBitV", tempBooleanV);
			m_parameterDataLastlook.Add("multiCarrierTolerantFilterOnFlag", false);
			m_parameterDataLastlook.Add("useDefaultGrayCodeWords", false);
			m_parameterDataLastlook.Add("samplingFrequency" , EdgeEvmCommon.DefValue.DefaultSamplingRate);
			m_parameterDataLastlook.Add("ampmCurveFitOrder" , 7);
			m_parameterDataLastlook.Add("gatedAnalysisFlag" , false);
			m_parameterDataLastlook.Add("codeWordLength" , 2);
			m_parameterDataLastlook.Add("slotSyncMode" , 0);
			m_parameterDataLastlook.Add("spectralInversionFlag" , false);
			m_parameterDataLastlook.Add("manualTscIndex" , 0);
			m_parameterDataLastlook.Add("useClientCodeWords" , false);
			m_parameterDataLastlook.Add("derivedSpecFlag" , false);
			m_parameterDataLastlook.Add("syncMode" , 0);
			m_parameterDataLastlook.Add("compensatePolarTimeSkew" , false);
			m_parameterDataLastlook.Add("manualSlotIndex" , 0);
			m_parameterDataLastlook.Add("manualSymbolDelay" , 0);
			m_parameterDataLastlook.Add("onePortNAMode" , 0);
			m_parameterDataLastlook.Add("tscSyncMode" , 2);	//enumBurstSync
			m_parameterDataLastlook.Add("mAryModemPhaseOffset" , (double)0);
			m_parameterDataLastlook.Add("amamCurveFitOrder" , 7);
			m_parameterDataLastlook.Add("burstThresholdInDB" , (double)-30);
			m_parameterDataLastlook.Add("leastSignificantBitFirst" , false);
			m_parameterDataLastlook.Add("iqVectorRatio" , (float)1.0);
			m_parameterDataLastlook.Add("compensateDroop" , true);
			m_parameterDataLastlook.Add("fastT0ModeFlag" , false);
			m_parameterDataLastlook.Add("demodEdgeSlotFlag" , true);
			m_parameterDataLastlook.Add("demodGsmNormalSlotFlag" , false);
			m_parameterDataLastlook.Add("demodGsmNormalVamos1SlotFlag" , false);
			m_parameterDataLastlook.Add("demodGsmAccessSlotFlag" , false);
			m_parameterDataLastlook.Add("demodGsmSyncSlotFlag" , false);
			m_parameterDataLastlook.Add("demodEdgeNb16QamSlotFlag" , false);
			m_parameterDataLastlook.Add("demodEdgeNb32QamSlotFlag" , false);
			m_parameterDataLastlook.Add("demodEdgeHbQpskSlotFlag" , false);
			m_parameterDataLastlook.Add("demodEdgeHb16QamSlotFlag" , false);
			m_parameterDataLastlook.Add("demodEdgeHb32QamSlotFlag" , false);
			m_parameterDataLastlook.Add("demodOscDLSlotFlag" , false);
			m_parameterDataLastlook.Add("highSymbolRateModeFlag" , false);
			m_parameterDataLastlook.Add("enableEvoFeatures" , true);
			m_parameterDataLastlook.Add("calculateAllGsmT0Flag" , false);
			m_parameterDataLastlook.Add("flexibleInputLengthFlag" , false);
			m_parameterDataLastlook.Add("tailSymbolV" , tempFloatV);
			m_parameterDataLastlook.Add("highSymbolRateFilterType" , 0); //enumRootNyquist
			m_parameterDataLastlook.Add("normalSymbolRateFilterType", 0); // enumNoFiltering
			m_parameterDataLastlook.Add("calculateAllEcpFlag" , false);
			m_parameterDataLastlook.Add("autoModFmt_NonTscSync", false);
			m_parameterDataLastlook.Add("burstFormatForNonTsc", 0);
			m_parameterDataLastlook.Add("SelectiveSyncForTscSyncFlag" , false);
			m_parameterDataLastlook.Add("SSyncTsc_selectNb8PskSlotFlag" , false);
			m_parameterDataLastlook.Add("SSyncTsc_selectNb16QamSlotFlag" , false);
			m_parameterDataLastlook.Add("SSyncTsc_selectNb32QamSlotFlag" , false);
			m_parameterDataLastlook.Add("SSyncTsc_selectHbQpskSlotFlag" , false);
			m_parameterDataLastlook.Add("SSyncTsc_selectHb16QamSlotFlag" , false);
			m_parameterDataLastlook.Add("SSyncTsc_selectHb32QamSlotFlag" , false);
			m_parameterDataLastlook.Add("SSyncTsc_selectNbGmskSlotFlag" , false);
			m_parameterDataLastlook.Add("SSyncTsc_selectAccessGmskSlotFlag" , false);
			m_parameterDataLastlook.Add("SSyncTsc_selectSyncGmskSlotFlag" , false);
			m_parameterDataLastlook.Add("SSyncTsc_selectNbOscDLSlotFlag" , false);
			m_parameterDataLastlook.Add("SelectiveSyncForNonTscSyncFlag" , false);
			m_parameterDataLastlook.Add("SSyncNonTsc_selectNsrGmskFlag" , false);
			m_parameterDataLastlook.Add("SSyncNonTsc_selectNsr8PskFlag" , false);
			m_parameterDataLastlook.Add("SSyncNonTsc_selectNsr16QamFlag" , false);
			m_parameterDataLastlook.Add("SSyncNonTsc_selectNsr32QamFlag" , false);
			m_parameterDataLastlook.Add("SSyncNonTsc_selectNsrOscDlFlag" , false);
			m_parameterDataLastlook.Add("SSyncNonTsc_selectHsrQpskFlag" , false);
			m_parameterDataLastlook.Add("SSyncNonTsc_selectHsr16QamFlag" , false);
			m_parameterDataLastlook.Add("SSyncNonTsc_selectHsr32QamFlag" , false);
			m_parameterDataLastlook.Add("freqEstMethodInTscSyncBlock" , 0);
			m_parameterDataLastlook.Add("GmskHalfSymbolOffsetBugFixFlag" , false);
			m_parameterDataLastlook.Add("alphaOfAlphaQpsk" , (float)1.0);
			m_parameterDataLastlook.Add("alphaQpskSymbolRotationInPiRad" , (float)0.5);
            // Stored as null here, and UpdateLastlook does not overwrite it.
            m_parameterDataLastlook.Add("userDefinedFilterCoefNsrV", null);
			#endregion

		}

		/// <summary>
		/// The getter returns m_Enabled, which is set only after the resources have been prepared
		/// or released. Setup and Execute, which test m_Enabled, therefore never see true before
		/// PrepareResources has returned.
		/// </summary>
		public override bool Enabled
		{
			get{return m_Enabled;}
			set
			{
				// The base flag changes first. If PrepareResources then throws, base.Enabled and
				// m_Enabled disagree.
				base.Enabled=value;
				// The lock keeps PrepareResources and ReleaseResources from running at the same
				// time on two threads.
				lock(m_lock)
				{
					// Enabling clears the tables and selects the mediator and measurement.
					// Disabling clears the tables and restores all defaults.
					if(value)PrepareResources();
					else ReleaseResources();
				}
				// Set last so m_Enabled reports the new state only once the work above has
				// finished.
				m_Enabled=value;
			}
		}

		/// <summary>
		/// m_aborted is set before anything else, so EvmAnalysis, which checks it after go()
		/// returns, skips copying outputs from the interrupted run.
		/// </summary>
		protected override void AbortTask()
		{
			m_aborted = true;
			// Only async handlers have a thread to abort; m_thread is null in sync mode.
			if(!m_isSyncMode)
				m_thread.SafeAbort();

			// Stops the server measurement if an interface is attached; without one only the flag
			// and thread are affected.
			if(BebopInterface!=null) BebopInterface.abortMeas();
		}

		/// <summary>
		/// Only writes a trace line; the session is opened by Initialize() or PrepareResources.
		/// </summary>
		public override void Initialize(IMac obj)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "EdgeEvmBebopHandler");
		}

		/// <summary>
		/// Checks for null first, unlike PrepareResources. It follows the same order: clear the
		/// tables, choose the mediator, then the measurement.
		/// </summary>
		public virtual void Initialize()
		{
            if (BebopInterface != null)
            {
                ClearBebopInterface();
                BebopInterface.setMediator(MediatorEdge2);
                BebopInterface.setMeasurement(FacdeEdge2Evm);
            }

		}

		/// <summary>
		/// Also resets all parameters and results in m_Variables to their defaults. The last-look
		/// table and tail-bit strings keep their values.
		/// </summary>
		public override void ReleaseResources()
		{
			ClearBebopInterface();
			ResetTracesAndScalarResults();
		}

		/// <summary>
		/// Dereferences BebopInterface without a null check, so the interface must exist before
		/// Enabled is set to true.
		/// </summary>
		public override void PrepareResources()
		{
			ClearBebopInterface();
			BebopInterface.setMediator(MediatorEdge2);
			BebopInterface.setMeasurement(FacdeEdge2Evm);
		}

		/// <summary>
		/// Sets the state that makes the next ExecuteTask call Apply whatever IsInitNeeded would
		/// say.
		/// </summary>
		public override void Setup()
		{
			// A disabled handler keeps its previous m_aborted and m_isRestarted values.
			if(!m_Enabled) return;

			// SetupTask clears the abort flag and sets m_isRestarted.
			SetupTask();

			//Resetting the Abort flag in Setup() Method
			m_aborted=false;
		}

		/// <summary>
		/// Does nothing while disabled. In sync mode it blocks until ExecuteTask finishes;
		/// otherwise it returns as soon as the worker is signalled, and results appear after
		/// OnCompleted.
		/// </summary>
		public override void Execute()
		{
			if(!m_Enabled)return;
			// m_thread exists only for handlers built with isSync false, so sync handlers must
			// take this branch.
			if(m_isSyncMode)
			{
				ExecuteTask();
				return;
			}
			// Wakes the worker thread on the "Execute" event that the constructor bound to
			// ExecuteTask.
			m_thread.SignalEvent("Execute");
		}
        /// <summary>
        /// Signals an event named "Execute" plus the command, so "X" gives "ExecuteX". It always
        /// uses m_thread and has no sync-mode branch.
        /// </summary>
        public void Execute(string command)
        {
            if(!m_Enabled)return;
            // Only names registered on m_thread with AddMethod have a handler; the constructor
            // registers just "Execute".
            string signalString = "Execute" + command;
            m_thread.SignalEvent(signalString);
        }

		#region ResetTracesAndScalarResults
		/// <summary>
		/// Writes the ConstructVariables defaults back into m_Variables for parameters, results and
		/// Data. AcquisitionPoints, vamosFilterType and vamosUserDefinedFilterCoefPoints keep their
		/// current values.
		/// </summary>
		protected void ResetTracesAndScalarResults()
		{
			// Fresh placeholder arrays are made on each call, and one instance is shared by all
			// the vector entries set below.
			double[] tempDoubleV=new double[1];
			float[] tempFloatV=new float[1];
			int[] tempIntV=new int[1];
			bool[] tempBooleanV=new bool[1];

			//Parameter
			m_Variables["symbolRate"].Value = 270833.335;
			m_Variables["samplesPerSymbol"].Value = 4;
			m_Variables["stateCodeWordBitV"].Value = tempBooleanV;
			m_Variables["multiCarrierTolerantFilterOnFlag"].Value = false;
			m_Variables["useDefaultGrayCodeWords"].Value = false;
			m_Variables["samplingFrequency"].Value = EdgeEvmCommon.DefValue.DefaultSamplingRate;
			m_Variables["ampmCurveFitOrder"].Value = 7;
			m_Variables["gatedAnalysisFlag"].Value = false;
			m_Variables["codeWordLength"].Value = 2;
			m_Variables["slotSyncMode"].Value = 0;
			m_Variables["spectralInversionFlag"].Value = false;
			m_Variables["manualTscIndex"].Value = 0;
			m_Variables["useClientCodeWords"].Value = false;
			m_Variables["derivedSpecFlag"].Value = false;
			m_Variables["syncMode"].Value = 0;
			m_Variables["compensatePolarTimeSkew"].Value = false;
			m_Variables["manualSlotIndex"].Value = 0;
			m_Variables["manualSymbolDelay"].Value = 0;
			m_Variables["onePortNAMode"].Value = 0;
			m_Variables["tscSyncMode"].Value = 2;
			m_Variables["mAryModemPhaseOffset"].Value = (double)0;
			m_Variables["amamCurveFitOrder"].Value = 7;
			m_Variables["burstThresholdInDB"].Value = (double) -30;
			m_Variables["leastSignificantBitFirst"].Value = false;
			m_Variables["iqVectorRatio"].Value = (float)1.0;
			m_Variables["compensateDroop"].Value = true;
			m_Variables["fastT0ModeFlag"].Value = false;
			m_Variables["demodEdgeSlotFlag"].Value = true;
			m_Variables["demodGsmNormalSlotFlag"].Value = false;
			m_Variables["demodGsmNormalVamos1SlotFlag"].Value = false;
			m_Variables["demodGsmAccessSlotFlag"].Value = false;
			m_Variables["demodGsmSyncSlotFlag"].Value = false;
			m_Variables["demodEdgeNb16QamSlotFlag"].Value = false;
			m_Variables["demodEdgeNb32QamSlotFlag"].Value = false;
			m_Variables["demodEdgeHbQpskSlotFlag"].Value = false;
			m_Variables["demodEdgeHb16QamSlotFlag"].Value = false;
			m_Variables["demodEdgeHb32QamSlotFlag"].Value = false;
			m_Variables["demodOscDLSlotFlag"].Value = false;
			m_Variables["highSymbolRateModeFlag"].Value = false;
			m_Variables["enableEvoFeatures"].Value = true;
			m_Variables["calculateAllGsmT0Flag"].Value = false;
			m_Variables["flexibleInputLengthFlag"].Value = true;
			m_Variables["tailSymbolV"].Value = tempFloatV;
			m_Variables["highSymbolRateFilterType"].Value = 0;
			m_Variables["normalSymbolRateFilterType"].Value = 0;
			m_Variables["calculateAllEcpFlag"].Value = false;
			m_Variables["autoModFmt_NonTscSync"].Value = false;
			m_Variables["burstFormatForNonTsc"].Value = 0;
			m_Variables["SelectiveSyncForTscSyncFlag"].Value = false;
			m_Variables["SSyncTsc_selectNb8PskSlotFlag"].Value = false;
			m_Variables["SSyncTsc_selectNb16QamSlotFlag"].Value = false;
			m_Variables["SSyncTsc_selectNb32QamSlotFlag"].Value = false;
			m_Variables["SSyncTsc_selectHbQpskSlotFlag"].Value = false;
			m_Variables["SSyncTsc_selectHb16QamSlotFlag"].Value = false;
			m_Variables["SSyncTsc_selectHb32QamSlotFlag"].Value = false;
			m_Variables["SSyncTsc_selectNbGmskSlotFlag"].Value = false;
			m_Variables["SSyncTsc_selectAccessGmskSlotFlag"].Value = false;
			m_Variables["SSyncTsc_selectSyncGmskSlotFlag"].Value = false;
			m_Variables["SSyncTsc_selectNbOscDLSlotFlag"].Value = false;
			m_Variables["SelectiveSyncForNonTscSyncFlag"].Value = false;
			m_Variables["SSyncNonTsc_selectNsrGmskFlag"].Value = false;
			m_Variables["SSyncNonTsc_selectNsr8PskFlag"].Value = false;
			m_Variables["SSyncNonTsc_selectNsr16QamFlag"].Value = false;
			m_Variables["SSyncNonTsc_selectNsr32QamFlag"].Value = false;
			m_Variables["SSyncNonTsc_selectNsrOscDlFlag"].Value = false;
			m_Variables["SSyncNonTsc_selectHsrQpskFlag"].Value = false;
			m_Variables["SSyncNonTsc_selectHsr16QamFlag"].Value = false;
			m_Variables["SSyncNonTsc_selectHsr32QamFlag"].Value = false;
			m_Variables["freqEstMethodInTscSyncBlock"].Value = 0;
			m_Variables["GmskHalfSymbolOffsetBugFixFlag"].Value = false;
			m_Variables["alphaOfAlphaQpsk"].Value = (float)1.0;
			m_Variables["alphaQpskSymbolRotationInPiRad"].Value = (float)0.5;
            // Clearing the coefficients means a later enumDefinedInFile run sends only the filter
            // type until new coefficients are set.
            m_Variables["userDefinedFilterCoefNsrV"].Value = null;
			//Post Processing Results
			m_Variables["symbolPeakMagErrorIndex"].Value = 0;
			// Scalar results drop back to zero, so a reader after release cannot tell a cleared
			// result from a measured zero.
			m_Variables["ampmTimeSkewInSymbols"].Value = 0.0f;
			m_Variables["1pNAPhaseCoefV"].Value = tempFloatV;
			m_Variables["TSC"].Value = 0;
			m_Variables["TscType"].Value = 0;
			m_Variables["TscID"].Value = 0;
			m_Variables["1pNAphaseDiffV"].Value = tempFloatV;
			m_Variables["1pNAMeasMagV"].Value = tempFloatV;
			m_Variables["symbolPhaseErrorV"].Value = tempFloatV;
			m_Variables["symbolRmsPhaseError"].Value = 0.0d;
			m_Variables["1pNARefMagV"].Value = tempFloatV;
			m_Variables["symbolDroopRate"].Value = 0.0d;
			m_Variables["symbolPeakMagnitudeError"].Value = 0.0d;
			m_Variables["symbolPeakPhaseErrorIndex"].Value = 0;
			m_Variables["GSMT0"].Value = 0.0f;
			m_Variables["symbolMagnitudeErrorV"].Value = tempFloatV;
			m_Variables["symbolIQOffset"].Value = 0.0d;
			m_Variables["symbolPeakEVM"].Value = 0.0d;
			m_Variables["1pNAMagCoefV"].Value = tempFloatV;
			m_Variables["symbolCompensatedMeasuredV"].Value = tempFloatV;
			m_Variables["symbolCompensatedDerotatedMeasuredV"].Value = tempFloatV;
			m_Variables["symbolPeakPhaseError"].Value = 0.0d;
			m_Variables["midambleOffset"].Value = 0;
			m_Variables["ninetyFifthPercentileEVM"].Value = 0.0d;
			m_Variables["symbolEVMV"].Value = tempFloatV;
			m_Variables["symbolRmsEVM"].Value = 0.0d;
			m_Variables["symbolRmsMagnitudeError"].Value = 0.0d;
			m_Variables["symbolRmsFrequencyError"].Value = 0.0d;
			m_Variables["evmSlotIndex"].Value = 0;
			m_Variables["midambleLength"].Value = 0;
			m_Variables["symbolPeakEVMIndex"].Value = 0;
			m_Variables["demodBitsBV"].Value = tempBooleanV;
			m_Variables["GSMT0V"].Value = tempFloatV;
			m_Variables["tscIndexFoundV"].Value = tempFloatV;
			m_Variables["estimatedRmsAmpV"].Value = tempFloatV;
			m_Variables["resultCodeWordLengthOfNonTscSync"].Value = 0;
			//Input
			m_Variables["Data"].Value=tempFloatV;

		}
		#endregion

		/// <summary>
		/// Builds the full parameter set from m_Variables, the tail-bit strings and the filter
		/// settings, sends it, and re-initialises the server. ExecuteTask calls it only after Setup
		/// or when IsInitNeeded reports a change.
		/// </summary>
		public void Apply()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Apply", "EdgeEvmBebopHandler");
			// Hardware setup data is read before and again after init(), so m_hwSetupData ends
			// with what the server reports once the new parameters are in force.
			m_noError = BebopInterface.getHWSetupData( m_hwSetupData, true);

			// The server's current table is read first. The assignments below then overwrite the
			// keys this handler manages, and keys not set here keep whatever getParameterData
			// left.
			m_noError = BebopInterface.getParameterData( m_parameterData,true);
			// Each value is copied as the boxed object from m_Variables, so the server receives
			// the same type the property stores.
			m_parameterData["symbolRate"] = m_Variables["symbolRate"].Value;
			m_parameterData["samplesPerSymbol"] = m_Variables["samplesPerSymbol"].Value;
			m_parameterData["multiCarrierTolerantFilterOnFlag"] = m_Variables["multiCarrierTolerantFilterOnFlag"].Value;
			m_parameterData["useDefaultGrayCodeWords"] = m_Variables["useDefaultGrayCodeWords"].Value;
			m_parameterData["samplingFrequency"] = m_Variables["samplingFrequency"].Value;
			m_parameterData["ampmCurveFitOrder"] = m_Variables["ampmCurveFitOrder"].Value;
			m_parameterData["gatedAnalysisFlag"] = m_Variables["gatedAnalysisFlag"].Value;
			m_parameterData["codeWordLength"] = m_Variables["codeWordLength"].Value;
			m_parameterData["slotSyncMode"] = m_Variables["slotSyncMode"].Value;
			m_parameterData["spectralInversionFlag"] = m_Variables["spectralInversionFlag"].Value;
			m_parameterData["manualTscIndex"] = m_Variables["manualTscIndex"].Value;
			m_parameterData["useClientCodeWords"] = m_Variables["useClientCodeWords"].Value;
			// The bits are wrapped with a code-word count of Length divided by CodeWordLength,
			// using integer division. For example 8 bits with CodeWordLength 2 give Length 4,
			// while the one-element default gives 1 / 2 = 0.
			m_parameterData["stateCodeWordBitV"] = new Bebop.ManagedBitVector { Data = StateCodeWordBitV, Length = StateCodeWordBitV.Length / CodeWordLength, CodeWordLength = CodeWordLength };
			m_parameterData["derivedSpecFlag"] = m_Variables["derivedSpecFlag"].Value;
			m_parameterData["syncMode"] = m_Variables["syncMode"].Value;
			m_parameterData["compensatePolarTimeSkew"] = m_Variables["compensatePolarTimeSkew"].Value;
			m_parameterData["manualSlotIndex"] = m_Variables["manualSlotIndex"].Value;
			m_parameterData["manualSymbolDelay"] = m_Variables["manualSymbolDelay"].Value;
			m_parameterData["onePortNAMode"] = m_Variables["onePortNAMode"].Value;
			m_parameterData["tscSyncMode"] = m_Variables["tscSyncMode"].Value;
			m_parameterData["mAryModemPhaseOffset"] = m_Variables["mAryModemPhaseOffset"].Value;
			m_parameterData["amamCurveFitOrder"] = m_Variables["amamCurveFitOrder"].Value;
			m_parameterData["burstThresholdInDB"] = m_Variables["burstThresholdInDB"].Value;
			m_parameterData["leastSignificantBitFirst"] = m_Variables["leastSignificantBitFirst"].Value;
			m_parameterData["iqVectorRatio"] = m_Variables["iqVectorRatio"].Value;
			m_parameterData["compensateDroop"] = m_Variables["compensateDroop"].Value;
			m_parameterData["fastT0ModeFlag"] = m_Variables["fastT0ModeFlag"].Value;
			m_parameterData["demodEdgeSlotFlag"] = m_Variables["demodEdgeSlotFlag"].Value;
			m_parameterData["demodGsmNormalSlotFlag"] = m_Variables["demodGsmNormalSlotFlag"].Value;
			m_parameterData["demodGsmNormalVamos1SlotFlag"] = m_Variables["demodGsmNormalVamos1SlotFlag"].Value;
			m_parameterData["demodGsmAccessSlotFlag"] = m_Variables["demodGsmAccessSlotFlag"].Value;
			m_parameterData["demodGsmSyncSlotFlag"] = m_Variables["demodGsmSyncSlotFlag"].Value;
			m_parameterData["demodEdgeNb16QamSlotFlag"] = m_Variables["demodEdgeNb16QamSlotFlag"].Value;
			m_parameterData["demodEdgeNb32QamSlotFlag"] = m_Variables["demodEdgeNb32QamSlotFlag"].Value;
			m_parameterData["demodEdgeHbQpskSlotFlag"] = m_Variables["demodEdgeHbQpskSlotFlag"].Value;
			m_parameterData["demodEdgeHb16QamSlotFlag"] = m_Variables["demodEdgeHb16QamSlotFlag"].Value;
			m_parameterData["demodEdgeHb32QamSlotFlag"] = m_Variables["demodEdgeHb32QamSlotFlag"].Value;
			m_parameterData["demodOscDLSlotFlag"] = m_Variables["demodOscDLSlotFlag"].Value;
			m_parameterData["highSymbolRateModeFlag"] = m_Variables["highSymbolRateModeFlag"].Value;
			m_parameterData["enableEvoFeatures"] = m_Variables["enableEvoFeatures"].Value;
			m_parameterData["calculateAllGsmT0Flag"] = m_Variables["calculateAllGsmT0Flag"].Value;
			m_parameterData["flexibleInputLengthFlag"] = m_Variables["flexibleInputLengthFlag"].Value;
			m_parameterData["highSymbolRateFilterType"] = m_Variables["highSymbolRateFilterType"].Value;
			m_parameterData["calculateAllEcpFlag"] = m_Variables["calculateAllEcpFlag"].Value;
			m_parameterData["autoModFmt_NonTscSync"] = m_Variables["autoModFmt_NonTscSync"].Value;
			m_parameterData["burstFormatForNonTsc"] = m_Variables["burstFormatForNonTsc"].Value;
			m_parameterData["SelectiveSyncForTscSyncFlag"] = m_Variables["SelectiveSyncForTscSyncFlag"].Value;
			m_parameterData["SSyncTsc_selectNb8PskSlotFlag"] = m_Variables["SSyncTsc_selectNb8PskSlotFlag"].Value;
			m_parameterData["SSyncTsc_selectNb16QamSlotFlag"] = m_Variables["SSyncTsc_selectNb16QamSlotFlag"].Value;
			m_parameterData["SSyncTsc_selectNb32QamSlotFlag"] = m_Variables["SSyncTsc_selectNb32QamSlotFlag"].Value;
			m_parameterData["SSyncTsc_selectHbQpskSlotFlag"] = m_Variables["SSyncTsc_selectHbQpskSlotFlag"].Value;
			m_parameterData["SSyncTsc_selectHb16QamSlotFlag"] = m_Variables["SSyncTsc_selectHb16QamSlotFlag"].Value;
			m_parameterData["SSyncTsc_selectHb32QamSlotFlag"] = m_Variables["SSyncTsc_selectHb32QamSlotFlag"].Value;
			m_parameterData["SSyncTsc_selectNbGmskSlotFlag"] = m_Variables["SSyncTsc_selectNbGmskSlotFlag"].Value;
			m_parameterData["SSyncTsc_selectAccessGmskSlotFlag"] = m_Variables["SSyncTsc_selectAccessGmskSlotFlag"].Value;
			m_parameterData["SSyncTsc_selectSyncGmskSlotFlag"] = m_Variables["SSyncTsc_selectSyncGmskSlotFlag"].Value;
			m_parameterData["SSyncTsc_selectNbOscDLSlotFlag"] = m_Variables["SSyncTsc_selectNbOscDLSlotFlag"].Value;
			m_parameterData["SelectiveSyncForNonTscSyncFlag"] = m_Variables["SelectiveSyncForNonTscSyncFlag"].Value;
			m_parameterData["SSyncNonTsc_selectNsrGmskFlag"] = m_Variables["SSyncNonTsc_selectNsrGmskFlag"].Value;
			m_parameterData["SSyncNonTsc_selectNsr8PskFlag"] = m_Variables["SSyncNonTsc_selectNsr8PskFlag"].Value;
			m_parameterData["SSyncNonTsc_selectNsr16QamFlag"] = m_Variables["SSyncNonTsc_selectNsr16QamFlag"].Value;
			m_parameterData["SSyncNonTsc_selectNsr32QamFlag"] = m_Variables["SSyncNonTsc_selectNsr32QamFlag"].Value;
			m_parameterData["SSyncNonTsc_selectNsrOscDlFlag"] = m_Variables["SSyncNonTsc_selectNsrOscDlFlag"].Value;
			m_parameterData["SSyncNonTsc_selectHsrQpskFlag"] = m_Variables["SSyncNonTsc_selectHsrQpskFlag"].Value;
			m_parameterData["SSyncNonTsc_selectHsr16QamFlag"] = m_Variables["SSyncNonTsc_selectHsr16QamFlag"].Value;
			m_parameterData["SSyncNonTsc_selectHsr32QamFlag"] = m_Variables["SSyncNonTsc_selectHsr32QamFlag"].Value;
			m_parameterData["freqEstMethodInTscSyncBlock"] = m_Variables["freqEstMethodInTscSyncBlock"].Value;
			m_parameterData["GmskHalfSymbolOffsetBugFixFlag"] = m_Variables["GmskHalfSymbolOffsetBugFixFlag"].Value;
			m_parameterData["alphaOfAlphaQpsk"] = m_Variables["alphaOfAlphaQpsk"].Value;
			m_parameterData["alphaQpskSymbolRotationInPiRad"] = m_Variables["alphaQpskSymbolRotationInPiRad"].Value;
        
            // filterType stays 0 for any NsrPulseShaping value not matched below.
            int filterType = 0;
            // The normal-rate filter setting is translated into the separate vamosFilterType key
            // instead of being sent under its own name.
            switch ((int)m_Variables["normalSymbolRateFilterType"].Value)
            {
                case (int)EdgeEvmCommon.NsrPulseShaping.enumNoFiltering:
                    filterType = (int)enumVamosFilterType.enumNoFiltering;
                    break;
                // Only this case sends coefficients, and only if UserDefinedFilterCoefNsrV has
                // been set.
                case (int)EdgeEvmCommon.NsrPulseShaping.enumDefinedInFile:
                    filterType = (int)enumVamosFilterType.enumDefinedInFile;
                    // Without coefficients the filter type is still sent, but no coefficient
                    // vector is added on this call.
                    if (null != this.UserDefinedFilterCoefNsrV)
                    {
                        // Array.CopyTo throws ArgumentException when the source has more than 81
                        // entries, which is the capacity of the target buffer.
                        this.UserDefinedFilterCoefNsrV.CopyTo(this.m_userDefinedFilterCoefNsrFloatV_forBebop, 0);

                        // The vector points at the reused 81-entry buffer, so its Length, not the
                        // buffer size, tells the server how many values count.
                        this.m_udefCoeffsNsrV.Data = this.m_userDefinedFilterCoefNsrFloatV_forBebop;
                        this.m_udefCoeffsNsrV.Type = "Real";
                        // For example 41 coefficients give Length 41. Buffer entries 41 to 80 are
                        // ignored even if an earlier, longer set left values there.
                        this.m_udefCoeffsNsrV.Length = this.UserDefinedFilterCoefNsrV.Length;

                        m_parameterData["vamosUserDefinedFilterCoefV"] = m_udefCoeffsNsrV;
                        // The samples-per-symbol value for the user-defined filter is fixed at 8
                        // here and does not follow SamplesPerSymbol.
                        this.m_parameterData["vamosUserDefinedFilterSamplesPerSymbol"] = 8;
                    }
                    break;   
            }
            // Written after the switch, so the key is always present, even when no case matched.
            m_parameterData["vamosFilterType"] = filterType;

			//Input and parameter data variables
			//Calculate the tail symbol vector
			createTailBitsV();
			// createTailBitsV has just rebuilt the 42 codes from the current strings into the same
			// m_tailBitsV object, which is sent here.
			m_parameterData["tailSymbolV"] = m_tailBitsV;

			// init() runs only after setParameterData, so the server initialises with the table
			// just sent. The three results overwrite m_noError in turn.
			m_noError = BebopInterface.setParameterData(m_parameterData);
			m_noError = BebopInterface.init();
			// This second read captures the hardware setup as it stands after init().
			m_noError = BebopInterface.getHWSetupData(m_hwSetupData, true);
		}

		/// <summary>
		/// The worker thread is disposed only on an explicit Dispose. On the finaliser path it is
		/// just dropped.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
				if(m_thread!=null) m_thread.Dispose();

			// m_thread is nulled in both cases, so BebopHandlerThread returns null afterwards.
			m_thread=null;
			base.Dispose(disposing);
		}

		//This will be running in its own thread
		public void ExecuteTask()
		{
			// Worker body, called directly in sync mode or through the "Execute" event. It
			// re-applies parameters when needed, runs EvmAnalysis, fires OnCompleted, and then
			// clears the restart flag.
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "EdgeEvmBebopHandler");
			//Initialize (and Apply) only if needed

            if (m_isRestarted || IsInitNeeded())
            {
				// Apply comes before UpdateLastlook. If Apply throws, the last-look copy stays
				// old, so the next run detects the change and tries again.
				Apply();
                // Records the parameters that were just sent, so the next IsInitNeeded compares
                // against them.
                UpdateLastlook();
			}

			//Do the specific measurement
			EvmAnalysis();

			// Notify Measurement Completion. This will cause measured results to propagate to other
			// nodes in the MAC tree asynchronously.
			OnCompleted();
            // Cleared only after a run reaches this line. OnCompleted has already fired even when
            // EvmAnalysis returned early because of an abort.
            m_isRestarted = false;
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "EdgeEvmBebopHandler");
		}
		#region Input Data

		//If your specific bebop handler has input data you need to overload this method to
		// put your input data into the input data holder to get into the measurement algorithm
		public virtual void SetInputData()
		{
			// The sample array from the Data variable is handed to the reused input vector.
			m_inputDataVector.Data = m_Variables["Data"].Value;
			// Marked "Complex", so each point occupies two floats in Data.
			m_inputDataVector.Type="Complex";

			int acquisitionPoints = (int)m_Variables["AcquisitionPoints"].Value;
			// For example 1000 acquisition points give a Length of 2000 floats. With the default
			// of 0 the vector is empty whatever Data holds.
			m_inputDataVector.Length = acquisitionPoints * 2;

			// The input is always sent under the name "variableSampledV". Derived handlers that
			// override SetInputData choose their own input.
			m_noError=BebopInterface.setInputData("variableSampledV",m_inputDataVector);
		}
		#endregion

		#region EVM Analysis

		/// <summary>
		/// Sends the input, runs the measurement, stores the error code, and unless aborted copies
		/// the server's outputs into m_Variables. Any exception while copying is reported through
		/// DebugAssert and is not rethrown.
		/// </summary>
		public void EvmAnalysis()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "EvmAnalysis Begin", "EdgeEvmBebopHandler");

			// Input must be set before go(), since go() measures whatever input the server holds
			// at that moment.
			SetInputData();

			// initFPU is called just before go() on each run, and only when CallInitFPU is true.
			if(CallInitFPU)
				BebopInterface.initFPU();

			// Blocks until the server returns; AbortTask can end it early through abortMeas.
			BebopInterface.go();
			// The error code is stored before the abort check, so Error reflects an aborted run
			// too.
			m_error = BebopInterface.reportError();

			//if the user has aborted exit now since the rest are probably fake, left over from the previous run
			if(m_aborted)
				return;

			// Reached only when not aborted. On an abort every result in m_Variables keeps the
			// previous run's value.
			m_noError = BebopInterface.getOutputData(m_outputData, true);
			// FastT0ModeFlag as held now selects the branch; Apply has already sent the same value
			// to the server in this run.
			if ((bool)(m_Variables["fastT0ModeFlag"].Value))
			{
				// Hashtable returns null for a missing key. Unboxing that null or reading Data
				// from it throws, and the catch below stops the copying at that point.
				try
				{
					m_Variables["GSMT0"].Value = (float)m_outputData["GSMT0"];
					m_Variables["GSMT0V"].Value=((Bebop.ManagedVector)m_outputData["GSMT0V"]).Data;
					m_Variables["tscIndexFoundV"].Value=((Bebop.ManagedVector)m_outputData["tscIndexFoundV"]).Data;
				}
				catch(System.Exception e)
				{
					// The failure is only reported. Values copied before the failing line are
					// kept, the rest keep their old values, and OnCompleted still fires.
					AssertUtil.DebugAssert("EvmAnalysis",false,"An Exception is caught in EvmAnalysis",e.ToString(),null);
				}
			}
			else
			{
				try
				{
					// Copies run in this order, so a missing or wrongly typed output leaves every
					// later result stale, not just the failing one.
					m_Variables["symbolPeakMagErrorIndex"].Value = (int)m_outputData["symbolPeakMagErrorIndex"];
					m_Variables["ampmTimeSkewInSymbols"].Value = (float)m_outputData["ampmTimeSkewInSymbols"];
					m_Variables["1pNAPhaseCoefV"].Value=((Bebop.ManagedVector)m_outputData["1pNAPhaseCoefV"]).Data;
					m_Variables["TSC"].Value = (int)m_outputData["TSC"];
					m_Variables["TscType"].Value = (int)m_outputData["TscType"];
					m_Variables["TscID"].Value = (int)m_outputData["TscID"];
					m_Variables["1pNAphaseDiffV"].Value=((Bebop.ManagedVector)m_outputData["1pNAphaseDiffV"]).Data;
					m_Variables["1pNAMeasMagV"].Value=((Bebop.ManagedVector)m_outputData["1pNAMeasMagV"]).Data;
					m_Variables["symbolPhaseErrorV"].Value=((Bebop.ManagedVector)m_outputData["symbolPhaseErrorV"]).Data;
					m_Variables["symbolRmsPhaseError"].Value = (double)m_outputData["symbolRmsPhaseError"];
					m_Variables["1pNARefMagV"].Value=((Bebop.ManagedVector)m_outputData["1pNARefMagV"]).Data;
					m_Variables["symbolDroopRate"].Value = (double)m_outputData["symbolDroopRate"];
					m_Variables["symbolPeakMagnitudeError"].Value = (double)m_outputData["symbolPeakMagnitudeError"];
					m_Variables["symbolPeakPhaseErrorIndex"].Value = (int)m_outputData["symbolPeakPhaseErrorIndex"];
					m_Variables["GSMT0"].Value = (float)m_outputData["GSMT0"];
					m_Variables["symbolMagnitudeErrorV"].Value=((Bebop.ManagedVector)m_outputData["symbolMagnitudeErrorV"]).Data;
					m_Variables["symbolIQOffset"].Value = (double)m_outputData["symbolIQOffset"];
					m_Variables["symbolPeakEVM"].Value = (double)m_outputData["symbolPeakEVM"];
					m_Variables["1pNAMagCoefV"].Value=((Bebop.ManagedVector)m_outputData["1pNAMagCoefV"]).Data;
					m_Variables["symbolCompensatedMeasuredV"].Value=((Bebop.ManagedVector)m_outputData["symbolCompensatedMeasuredV"]).Data;
					m_Variables["symbolCompensatedDerotatedMeasuredV"].Value=((Bebop.ManagedVector)m_outputData["symbolCompensatedDerotatedMeasuredV"]).Data;
					m_Variables["symbolPeakPhaseError"].Value = (double)m_outputData["symbolPeakPhaseError"];
					m_Variables["midambleOffset"].Value = (int)m_outputData["midambleOffset"];
					m_Variables["ninetyFifthPercentileEVM"].Value = (double)m_outputData["ninetyFifthPercentileEVM"];
					m_Variables["symbolEVMV"].Value=((Bebop.ManagedVector)m_outputData["symbolEVMV"]).Data;
					m_Variables["symbolRmsEVM"].Value = (double)m_outputData["symbolRmsEVM"];
					m_Variables["symbolRmsMagnitudeError"].Value = (double)m_outputData["symbolRmsMagnitudeError"];
					m_Variables["symbolRmsFrequencyError"].Value = (double)m_outputData["symbolRmsFrequencyError"];
					m_Variables["evmSlotIndex"].Value = (int)m_outputData["evmSlotIndex"];
					m_Variables["midambleLength"].Value = (int)m_outputData["midambleLength"];
					m_Variables["symbolPeakEVMIndex"].Value = (int)m_outputData["symbolPeakEVMIndex"];
					// Demodulated bits arrive as a Bebop.ManagedBitVector, not a ManagedVector;
					// casting it the other way would throw InvalidCastException.
					m_Variables["demodBitsBV"].Value=((Bebop.ManagedBitVector)m_outputData["demodBitsBV"]).Data;
					m_Variables["GSMT0V"].Value=((Bebop.ManagedVector)m_outputData["GSMT0V"]).Data;
					m_Variables["tscIndexFoundV"].Value=((Bebop.ManagedVector)m_outputData["tscIndexFoundV"]).Data;
					m_Variables["estimatedRmsAmpV"].Value=((Bebop.ManagedVector)m_outputData["estimatedRmsAmpV"]).Data;
					m_Variables["resultCodeWordLengthOfNonTscSync"].Value = (int)m_outputData["resultCodeWordLengthOfNonTscSync"];
				}
				catch(System.Exception e)
				{
					// Handled the same way as in the fast T0 branch: report the failure and keep
					// the values copied so far.
					AssertUtil.DebugAssert("EvmAnalysis",false,"An Exception is caught in EvmAnalysis",e.ToString(),null);
				}
			}
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "EvmAnalysis End", "EdgeEvmBebopHandler");
		}
		#endregion

		#region SetupTask
		/// <summary>
		/// Shared by Setup. It clears the abort flag and forces the next ExecuteTask to call Apply
		/// even when no parameter changed.
		/// </summary>
		public void SetupTask()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "EdgeEvmBebopHandler");

			m_aborted=false;
			// This is how a fresh Setup makes the server be reconfigured after ReleaseResources or
			// an external change.
			m_isRestarted = true;
		}
		#endregion

		#region IsInitNeeded
		/// <summary>
		/// Returns true at the first parameter or tail-bit string that differs from the last-look
		/// copy, and false when every compared entry matches. The casts require both tables to hold
		/// values boxed in the matching type.
		/// </summary>
		private bool IsInitNeeded()
		{
			// The double comparison is exact, so a symbol rate that differs only in a low digit
			// still triggers Apply.
			if ((double)(m_Variables["symbolRate"].Value)!=(double)(m_parameterDataLastlook["symbolRate"]))
			{
				return true;
			}
			if ((int)(m_Variables["samplesPerSymbol"].Value)!=(int)(m_parameterDataLastlook["samplesPerSymbol"]))
			{
				return true;
			}
			if ((bool)(m_Variables["multiCarrierTolerantFilterOnFlag"].Value)!=(bool)(m_parameterDataLastlook["multiCarrierTolerantFilterOnFlag"]))
			{
				return true;
			}
			if ((bool)(m_Variables["useDefaultGrayCodeWords"].Value)!=(bool)(m_parameterDataLastlook["useDefaultGrayCodeWords"]))
			{
				return true;
			}
			if ((double)(m_Variables["samplingFrequency"].Value)!=(double)(m_parameterDataLastlook["samplingFrequency"]))
			{
				return true;
			}
			if ((int)(m_Variables["ampmCurveFitOrder"].Value)!=(int)(m_parameterDataLastlook["ampmCurveFitOrder"]))
			{
				return true;
			}
			if ((bool)(m_Variables["gatedAnalysisFlag"].Value)!=(bool)(m_parameterDataLastlook["gatedAnalysisFlag"]))
			{
				return true;
			}
			if ((int)(m_Variables["codeWordLength"].Value)!=(int)(m_parameterDataLastlook["codeWordLength"]))
			{
				return true;
			}
			if ((int)(m_Variables["slotSyncMode"].Value)!=(int)(m_parameterDataLastlook["slotSyncMode"]))
			{
				return true;
			}
			if ((bool)(m_Variables["spectralInversionFlag"].Value)!=(bool)(m_parameterDataLastlook["spectralInversionFlag"]))
			{
				return true;
			}
			if ((int)(m_Variables["manualTscIndex"].Value)!=(int)(m_parameterDataLastlook["manualTscIndex"]))
			{
				return true;
			}
			if ((bool)(m_Variables["useClientCodeWords"].Value)!=(bool)(m_parameterDataLastlook["useClientCodeWords"]))
			{
				return true;
			}
			if ((bool)(m_Variables["derivedSpecFlag"].Value)!=(bool)(m_parameterDataLastlook["derivedSpecFlag"]))
			{
				return true;
			}
			if ((int)(m_Variables["syncMode"].Value)!=(int)(m_parameterDataLastlook["syncMode"]))
			{
				return true;
			}
			if ((bool)(m_Variables["compensatePolarTimeSkew"].Value)!=(bool)(m_parameterDataLastlook["compensatePolarTimeSkew"]))
			{
				return true;
			}
			if ((int)(m_Variables["manualSlotIndex"].Value)!=(int)(m_parameterDataLastlook["manualSlotIndex"]))
			{
				return true;
			}
			if ((int)(m_Variables["manualSymbolDelay"].Value)!=(int)(m_parameterDataLastlook["manualSymbolDelay"]))
			{
				return true;
			}
			if ((int)(m_Variables["onePortNAMode"].Value)!=(int)(m_parameterDataLastlook["onePortNAMode"]))
			{
				return true;
			}
			if ((int)(m_Variables["tscSyncMode"].Value)!=(int)(m_parameterDataLastlook["tscSyncMode"]))
			{
				return true;
			}
			if ((double)(m_Variables["mAryModemPhaseOffset"].Value)!=(double)(m_parameterDataLastlook["mAryModemPhaseOffset"]))
			{
				return true;
			}
			if ((int)(m_Variables["amamCurveFitOrder"].Value)!=(int)(m_parameterDataLastlook["amamCurveFitOrder"]))
			{
				return true;
			}
			if ((double)(m_Variables["burstThresholdInDB"].Value)!=(double)(m_parameterDataLastlook["burstThresholdInDB"]))
			{
				return true;
			}
			if ((bool)(m_Variables["leastSignificantBitFirst"].Value)!=(bool)(m_parameterDataLastlook["leastSignificantBitFirst"]))
			{
				return true;
			}
			// Exact float equality: 1.0f and 0.9999999f count as different.
			if ((float)(m_Variables["iqVectorRatio"].Value)!=(float)(m_parameterDataLastlook["iqVectorRatio"]))
			{
				return true;
			}
			if ((bool)(m_Variables["compensateDroop"].Value)!=(bool)(m_parameterDataLastlook["compensateDroop"]))
			{
				return true;
			}
			// From here on the current side comes from the typed properties, which read the same
			// m_Variables entries.
			if (FastT0ModeFlag !=(bool)m_parameterDataLastlook["fastT0ModeFlag"])
			{
				return true;
			}
			if (DemodEdgeSlotFlag != (bool)m_parameterDataLastlook["demodEdgeSlotFlag"])
			{
				return true;
			}
			if (DemodGsmNormalSlotFlag != (bool)m_parameterDataLastlook["demodGsmNormalSlotFlag"])
			{
				return true;
			}
			if (DemodGsmNormalVamos1SlotFlag != (bool)m_parameterDataLastlook["demodGsmNormalVamos1SlotFlag"])
			{
				return true;
			}
			if (DemodGsmAccessSlotFlag != (bool)m_parameterDataLastlook["demodGsmAccessSlotFlag"])
			{
				return true;
			}
			if (DemodGsmSyncSlotFlag != (bool)m_parameterDataLastlook["demodGsmSyncSlotFlag"])
			{
				return true;
			}
			if (DemodEdgeNb16QamSlotFlag != (bool)m_parameterDataLastlook["demodEdgeNb16QamSlotFlag"])
			{
				return true;
			}
			if (DemodEdgeNb32QamSlotFlag != (bool)m_parameterDataLastlook["demodEdgeNb32QamSlotFlag"])
			{
				return true;
			}
			if (DemodEdgeHbQpskSlotFlag != (bool)m_parameterDataLastlook["demodEdgeHbQpskSlotFlag"])
			{
				return true;
			}
			if (DemodEdgeHb16QamSlotFlag != (bool)m_parameterDataLastlook["demodEdgeHb16QamSlotFlag"])
			{
				return true;
			}
			if (DemodEdgeHb32QamSlotFlag != (bool)m_parameterDataLastlook["demodEdgeHb32QamSlotFlag"])
			{
				return true;
			}
			if (DemodOscDLSlotFlag != (bool)m_parameterDataLastlook["demodOscDLSlotFlag"])
			{
				return true;
			}
			if (HighSymbolRateModeFlag != (bool)m_parameterDataLastlook["highSymbolRateModeFlag"])
			{
				return true;
			}
			if (EnableEvoFeatures != (bool)m_parameterDataLastlook["enableEvoFeatures"])
			{
				return true;
			}
			if (CalculateAllGsmT0Flag != (bool)m_parameterDataLastlook["calculateAllGsmT0Flag"])
			{
				return true;
			}
			// Compares under the "highSymbolRateFilterType" key that HsrPulseShapeFilter reads and
			// writes.
			if ((int)(m_parameterDataLastlook["highSymbolRateFilterType"])!=(int)m_Variables["highSymbolRateFilterType"].Value)
			{
				return true;
			}
			if (CalculateAllEcpFlag != (bool)m_parameterDataLastlook["calculateAllEcpFlag"])
			{
				return true;
			}
			if ((bool)m_parameterDataLastlook["autoModFmt_NonTscSync"] != AutoModFmt_NonTscSync)
			{
				return true;
			}
			if ((int)m_parameterDataLastlook["burstFormatForNonTsc"] != BurstFormatForNonTsc )
			{
				return true;
			}
			if ((bool)m_parameterDataLastlook["SelectiveSyncForTscSyncFlag"] != SelectiveSyncForTscSyncFlag)
			{
				return true;
			}
			if ((bool)m_parameterDataLastlook["SSyncTsc_selectNb8PskSlotFlag"] != SSyncTsc_selectNb8PskSlotFlag)
			{
				return true;
			}
			if ((bool)m_parameterDataLastlook["SSyncTsc_selectNb16QamSlotFlag"] != SSyncTsc_selectNb16QamSlotFlag)
			{
				return true;
			}
			if ((bool)m_parameterDataLastlook["SSyncTsc_selectNb32QamSlotFlag"] != SSyncTsc_selectNb32QamSlotFlag)
			{
				return true;
			}
			if ((bool)m_parameterDataLastlook["SSyncTsc_selectHbQpskSlotFlag"] != SSyncTsc_selectHbQpskSlotFlag)
			{
				return true;
			}
			if ((bool)m_parameterDataLastlook["SSyncTsc_selectHb16QamSlotFlag"] != SSyncTsc_selectHb16QamSlotFlag)
			{
				return true;
			}
			if ((bool)m_parameterDataLastlook["SSyncTsc_selectHb32QamSlotFlag"] != SSyncTsc_selectHb32QamSlotFlag)
			{
				return true;
			}
			if ((bool)m_parameterDataLastlook["SSyncTsc_selectNbGmskSlotFlag"] != SSyncTsc_selectNbGmskSlotFlag)
			{
				return true;
			}
			if ((bool)m_parameterDataLastlook["SSyncTsc_selectAccessGmskSlotFlag"] != SSyncTsc_selectAccessGmskSlotFlag)
			{
				return true;
			}
			if ((bool)m_parameterDataLastlook["SSyncTsc_selectSyncGmskSlotFlag"] != SSyncTsc_selectSyncGmskSlotFlag)
			{
				return true;
			}
			if ((bool)m_parameterDataLastlook["SSyncTsc_selectNbOscDLSlotFlag"] != SSyncTsc_selectNbOscDLSlotFlag)
			{
				return true;
			}
			if ((bool)m_parameterDataLastlook["SelectiveSyncForNonTscSyncFlag"] !=SelectiveSyncForNonTscSyncFlag)
			{
				return true;
			}
			if ((bool)m_parameterDataLastlook["SSyncNonTsc_selectNsrGmskFlag"] != SSyncNonTsc_selectNsrGmskFlag)
			{
				return true;
			}
			if ((bool)m_parameterDataLastlook["SSyncNonTsc_selectNsr8PskFlag"] != SSyncNonTsc_selectNsr8PskFlag)
			{
				return true;
			}
			if ((bool)m_parameterDataLastlook["SSyncNonTsc_selectNsr16QamFlag"] != SSyncNonTsc_selectNsr16QamFlag)
			{
				return true;
			}
			if ((bool)m_parameterDataLastlook["SSyncNonTsc_selectNsr32QamFlag"] != SSyncNonTsc_selectNsr32QamFlag)
			{
				return true;
			}
			if ((bool)m_parameterDataLastlook["SSyncNonTsc_selectNsrOscDlFlag"] != SSyncNonTsc_selectNsrOscDlFlag)
			{
				return true;
			}
			if ((bool)m_parameterDataLastlook["SSyncNonTsc_selectHsrQpskFlag"] != SSyncNonTsc_selectHsrQpskFlag)
			{
				return true;
			}
			if ((bool)m_parameterDataLastlook["SSyncNonTsc_selectHsr16QamFlag"] != SSyncNonTsc_selectHsr16QamFlag)
			{
				return true;
			}
			if ((bool)m_parameterDataLastlook["SSyncNonTsc_selectHsr32QamFlag"] != SSyncNonTsc_selectHsr32QamFlag)
			{
				return true;
			}
			if ((int)m_parameterDataLastlook["freqEstMethodInTscSyncBlock"] != FreqEstMethodInTscSyncBlock)
			{
				return true;
			}
			if ((bool)m_parameterDataLastlook["GmskHalfSymbolOffsetBugFixFlag"] != GmskHalfSymbolOffsetBugFixFlag)
			{
				return true;
			}
			if ((float)m_parameterDataLastlook["alphaOfAlphaQpsk"] != AlphaOfAlphaQPSK)
			{
				return true;
			}
			// Exact float equality, as with the other float comparisons above.
			if ((float)m_parameterDataLastlook["alphaQpskSymbolRotationInPiRad"] != AlphaQpskSymbolRotationInPiRad)
			{
				return true;
			}
			
			//Tail bits
			if (TailBitsNB8PSK_1 != TailBitsNB8PSK_1_lastlook)
			{
				// String inequality compares contents, so reassigning an identical tail-bit string
				// does not trigger Apply.
				return true;
			}
			if (TailBitsNB8PSK_2 != TailBitsNB8PSK_2_lastlook)
			{
				return true;
			}
			if (TailBitsNB16QAM_1 != TailBitsNB16QAM_1_lastlook)
			{
				return true;
			}
			if (TailBitsNB16QAM_2 != TailBitsNB16QAM_2_lastlook)
			{
				return true;
			}
			if (TailBitsNB32QAM_1 != TailBitsNB32QAM_1_lastlook)
			{
				return true;
			}
			if (TailBitsNB32QAM_2 != TailBitsNB32QAM_2_lastlook)
			{
				return true;
			}
			if (TailBitsHBQPSK_1 != TailBitsHBQPSK_1_lastlook)
			{
				return true;
			}
			if (TailBitsHBQPSK_2 != TailBitsHBQPSK_2_lastlook)
			{
				return true;
			}
			if (TailBitsHB16QAM_1 != TailBitsHB16QAM_1_lastlook)
			{
				return true;
			}
			if (TailBitsHB16QAM_2 != TailBitsHB16QAM_2_lastlook)
			{
				return true;
			}
			if (TailBitsHB32QAM_1 != TailBitsHB32QAM_1_lastlook)
			{
				return true;
			}
			if (TailBitsHB32QAM_2 != TailBitsHB32QAM_2_lastlook)
			{
				return true;
			}

			// Reached only when every compared entry and all twelve tail-bit strings equal the
			// last-look values.
			return false;
		}
		#endregion

		/// <summary>
		/// Copies the current values into the last-look table and strings right after Apply, so the
		/// two always describe what the server last received.
		/// </summary>
		private void UpdateLastlook()
		{
			// Values are stored through the typed properties, so each entry keeps the exact boxed
			// type that IsInitNeeded casts to.
			m_parameterDataLastlook["symbolRate"]= SymbolRate;
			m_parameterDataLastlook["samplesPerSymbol"]= SamplesPerSymbol;
			m_parameterDataLastlook["multiCarrierTolerantFilterOnFlag"]= MultiCarrierTolerantFilterOnFlag;
			m_parameterDataLastlook["useDefaultGrayCodeWords"]= UseDefaultGrayCodeWords;
			m_parameterDataLastlook["samplingFrequency"]= SamplingFrequency;
			m_parameterDataLastlook["ampmCurveFitOrder"]= AmpmCurveFitOrder;
			m_parameterDataLastlook["gatedAnalysisFlag"]= GatedAnalysisFlag;
			m_parameterDataLastlook["codeWordLength"]= CodeWordLength;
			m_parameterDataLastlook["slotSyncMode"]= SlotSyncMode;
			m_parameterDataLastlook["spectralInversionFlag"]= SpectralInversionFlag;
			m_parameterDataLastlook["manualTscIndex"]= ManualTscIndex;
			m_parameterDataLastlook["useClientCodeWords"]= UseClientCodeWords;
			m_parameterDataLastlook["derivedSpecFlag"]= DerivedSpecFlag;
			m_parameterDataLastlook["syncMode"]= SyncMode;
			m_parameterDataLastlook["compensatePolarTimeSkew"]= CompensatePolarTimeSkew;
			m_parameterDataLastlook["manualSlotIndex"]= ManualSlotIndex;
			m_parameterDataLastlook["manualSymbolDelay"]= ManualSymbolDelay;
			m_parameterDataLastlook["onePortNAMode"]= OnePortNAMode;
			m_parameterDataLastlook["tscSyncMode"]= TscSyncMode;
			m_parameterDataLastlook["mAryModemPhaseOffset"]= MAryModemPhaseOffset;
			m_parameterDataLastlook["amamCurveFitOrder"]= AmamCurveFitOrder;
			m_parameterDataLastlook["burstThresholdInDB"]= BurstThresholdInDB;
			m_parameterDataLastlook["leastSignificantBitFirst"]= LeastSignificantBitFirst;
			m_parameterDataLastlook["iqVectorRatio"]= IqVectorRatio;
			m_parameterDataLastlook["compensateDroop"]= CompensateDroop;
			m_parameterDataLastlook["fastT0ModeFlag"]= FastT0ModeFlag;
			m_parameterDataLastlook["demodEdgeSlotFlag"]= DemodEdgeSlotFlag;
			m_parameterDataLastlook["demodGsmNormalSlotFlag"]= DemodGsmNormalSlotFlag;
			m_parameterDataLastlook["demodGsmNormalVamos1SlotFlag"]= DemodGsmNormalVamos1SlotFlag;
			m_parameterDataLastlook["demodGsmAccessSlotFlag"]= DemodGsmAccessSlotFlag;
			m_parameterDataLastlook["demodGsmSyncSlotFlag"]= DemodGsmSyncSlotFlag;
			m_parameterDataLastlook["demodEdgeNb16QamSlotFlag"]= DemodEdgeNb16QamSlotFlag;
			m_parameterDataLastlook["demodEdgeNb32QamSlotFlag"]= DemodEdgeNb32QamSlotFlag;
			m_parameterDataLastlook["demodEdgeHbQpskSlotFlag"]= DemodEdgeHbQpskSlotFlag;
			m_parameterDataLastlook["demodEdgeHb16QamSlotFlag"]= DemodEdgeHb16QamSlotFlag;
			m_parameterDataLastlook["demodEdgeHb32QamSlotFlag"]= DemodEdgeHb32QamSlotFlag;
			m_parameterDataLastlook["demodOscDLSlotFlag"]= DemodOscDLSlotFlag;
			m_parameterDataLastlook["highSymbolRateModeFlag"]= HighSymbolRateModeFlag;
			m_parameterDataLastlook["enableEvoFeatures"]= EnableEvoFeatures;
			m_parameterDataLastlook["calculateAllGsmT0Flag"]= CalculateAllGsmT0Flag;
			// Stores HsrPulseShapeFilter under the same key that IsInitNeeded reads.
			m_parameterDataLastlook["highSymbolRateFilterType"]= HsrPulseShapeFilter;
			m_parameterDataLastlook["calculateAllEcpFlag"]= CalculateAllEcpFlag;
			m_parameterDataLastlook["autoModFmt_NonTscSync"]= AutoModFmt_NonTscSync;
			m_parameterDataLastlook["burstFormatForNonTsc"]= BurstFormatForNonTsc;
			m_parameterDataLastlook["SelectiveSyncForTscSyncFlag"]= SelectiveSyncForTscSyncFlag;
			m_parameterDataLastlook["SSyncTsc_selectNb8PskSlotFlag"] = SSyncTsc_selectNb8PskSlotFlag;
			m_parameterDataLastlook["SSyncTsc_selectNb16QamSlotFlag"] = SSyncTsc_selectNb16QamSlotFlag;
			m_parameterDataLastlook["SSyncTsc_selectNb32QamSlotFlag"] = SSyncTsc_selectNb32QamSlotFlag;
			m_parameterDataLastlook["SSyncTsc_selectHbQpskSlotFlag"] = SSyncTsc_selectHbQpskSlotFlag;
			m_parameterDataLastlook["SSyncTsc_selectHb16QamSlotFlag"] = SSyncTsc_selectHb16QamSlotFlag;
			m_parameterDataLastlook["SSyncTsc_selectHb32QamSlotFlag"] = SSyncTsc_selectHb32QamSlotFlag;
			m_parameterDataLastlook["SSyncTsc_selectNbGmskSlotFlag"] = SSyncTsc_selectNbGmskSlotFlag;
			m_parameterDataLastlook["SSyncTsc_selectAccessGmskSlotFlag"] = SSyncTsc_selectAccessGmskSlotFlag;
			m_parameterDataLastlook["SSyncTsc_selectSyncGmskSlotFlag"] = SSyncTsc_selectSyncGmskSlotFlag;
			m_parameterDataLastlook["SSyncTsc_selectNbOscDLSlotFlag"] = SSyncTsc_selectNbOscDLSlotFlag;
			m_parameterDataLastlook["SelectiveSyncForNonTscSyncFlag"] = SelectiveSyncForNonTscSyncFlag;
			m_parameterDataLastlook["SSyncNonTsc_selectNsrGmskFlag"] = SSyncNonTsc_selectNsrGmskFlag;
			m_parameterDataLastlook["SSyncNonTsc_selectNsr8PskFlag"] = SSyncNonTsc_selectNsr8PskFlag;
			m_parameterDataLastlook["SSyncNonTsc_selectNsr16QamFlag"] = SSyncNonTsc_selectNsr16QamFlag;
			m_parameterDataLastlook["SSyncNonTsc_selectNsr32QamFlag"] = SSyncNonTsc_selectNsr32QamFlag;
			m_parameterDataLastlook["SSyncNonTsc_selectNsrOscDlFlag"] = SSyncNonTsc_selectNsrOscDlFlag;
			m_parameterDataLastlook["SSyncNonTsc_selectHsrQpskFlag"] = SSyncNonTsc_selectHsrQpskFlag;
			m_parameterDataLastlook["SSyncNonTsc_selectHsr16QamFlag"] = SSyncNonTsc_selectHsr16QamFlag;
			m_parameterDataLastlook["SSyncNonTsc_selectHsr32QamFlag"] = SSyncNonTsc_selectHsr32QamFlag;
			m_parameterDataLastlook["freqEstMethodInTscSyncBlock"] = FreqEstMethodInTscSyncBlock;
			m_parameterDataLastlook["GmskHalfSymbolOffsetBugFixFlag"] = GmskHalfSymbolOffsetBugFixFlag;
			m_parameterDataLastlook["alphaOfAlphaQpsk"] = AlphaOfAlphaQPSK;
			m_parameterDataLastlook["alphaQpskSymbolRotationInPiRad"] = AlphaQpskSymbolRotationInPiRad;
			//Tail bits
			TailBitsNB8PSK_1_lastlook = TailBitsNB8PSK_1;
			// Strings are immutable, so copying the reference keeps a stable snapshot.
			TailBitsNB8PSK_2_lastlook = TailBitsNB8PSK_2;
			TailBitsNB16QAM_1_lastlook = TailBitsNB16QAM_1;
			TailBitsNB16QAM_2_lastlook = TailBitsNB16QAM_2;
			TailBitsNB32QAM_1_lastlook = TailBitsNB32QAM_1;
			TailBitsNB32QAM_2_lastlook = TailBitsNB32QAM_2;
			TailBitsHBQPSK_1_lastlook = TailBitsHBQPSK_1;
			TailBitsHBQPSK_2_lastlook = TailBitsHBQPSK_2;
			TailBitsHB16QAM_1_lastlook = TailBitsHB16QAM_1;
			TailBitsHB16QAM_2_lastlook = TailBitsHB16QAM_2;
			TailBitsHB32QAM_1_lastlook = TailBitsHB32QAM_1;
			TailBitsHB32QAM_2_lastlook = TailBitsHB32QAM_2;
		}

		/// <summary>
		/// Fills the 42-slot code buffer from the twelve tail-bit strings in a fixed order. Slots 0
		/// to 17 hold six groups of three symbols, and slots 18 to 41 hold six groups of four, each
		/// group placed at the running symbolOffset.
		/// </summary>
		private void createTailBitsV()
		{
			int symbolsPerCodeWord;
			int symbolOffset = 0;
			int symbolLen = 3;

			//Headword one
			symbolLen=3;
			// The first two strings use three-bit code words, so each needs 3 symbols * 3 = 9
			// characters.
			symbolsPerCodeWord=3;
			stringToTailBits(m_tailBitsStr_NB8PSK_1, symbolsPerCodeWord,
				symbolOffset, symbolLen, ref m_tailBitsV);
			// The offset advances by symbolLen after each group: 0, 3, 6, 9, 12, 15 for the first
			// six.
			symbolOffset += symbolLen;

			//Headword two
			stringToTailBits(m_tailBitsStr_NB8PSK_2, symbolsPerCodeWord,
				symbolOffset, symbolLen, ref m_tailBitsV);
			symbolOffset += symbolLen;

			//Headword three
			symbolsPerCodeWord=4;
			// Four-bit code words over three symbols, so these strings need 12 characters.
			stringToTailBits(m_tailBitsStr_NB16QAM_1, symbolsPerCodeWord,
				symbolOffset, symbolLen, ref m_tailBitsV);
			symbolOffset += symbolLen;

			//Headword four
			stringToTailBits(m_tailBitsStr_NB16QAM_2, symbolsPerCodeWord,
				symbolOffset, symbolLen, ref m_tailBitsV);
			symbolOffset += symbolLen;

			//Headword five
			symbolsPerCodeWord=5;
			// Five-bit code words over three symbols need 15 characters.
			stringToTailBits(m_tailBitsStr_NB32QAM_1, symbolsPerCodeWord,
				symbolOffset, symbolLen, ref m_tailBitsV);
			symbolOffset += symbolLen;

			//Headword six
			stringToTailBits(m_tailBitsStr_NB32QAM_2, symbolsPerCodeWord,
				symbolOffset, symbolLen, ref m_tailBitsV);
			symbolOffset += symbolLen;

			//headword seven
			symbolLen=4;
			// From here each group has four symbols, at offsets 18, 22, 26, 30, 34 and 38. These
			// two strings are read for 4 * 2 = 8 characters.
			symbolsPerCodeWord=2;
			stringToTailBits(m_tailBitsStr_HBQPSK_1, symbolsPerCodeWord,
				symbolOffset, symbolLen, ref m_tailBitsV);
			symbolOffset += symbolLen;

			//headword eight
			stringToTailBits(m_tailBitsStr_HBQPSK_2, symbolsPerCodeWord,
				symbolOffset, symbolLen, ref m_tailBitsV);
			symbolOffset += symbolLen;

			//Headword nine
			symbolsPerCodeWord=4;
			// Four symbols of four bits read 16 characters.
			stringToTailBits(m_tailBitsStr_HB16QAM_1, symbolsPerCodeWord,
				symbolOffset, symbolLen, ref m_tailBitsV);
			symbolOffset += symbolLen;

			//Headword ten
			stringToTailBits(m_tailBitsStr_HB16QAM_2, symbolsPerCodeWord,
				symbolOffset, symbolLen, ref m_tailBitsV);
			symbolOffset += symbolLen;

			//Headword eleven
			symbolsPerCodeWord=5;
			// Four symbols of five bits read 20 characters. The last group ends at 38 + 4 = 42,
			// the buffer size.
			stringToTailBits(m_tailBitsStr_HB32QAM_1, symbolsPerCodeWord,
				symbolOffset, symbolLen, ref m_tailBitsV);
			symbolOffset += symbolLen;

			//Headword twelve
			stringToTailBits(m_tailBitsStr_HB32QAM_2, symbolsPerCodeWord,
				symbolOffset, symbolLen, ref m_tailBitsV);
		}

		/// <summary>
		/// Reads symbolLen groups of codeWordLen characters from the start of inStr and stores one
		/// integer code per group in m_tailBitsFloatV from symbolOffset on. Characters past
		/// symbolLen * codeWordLen are ignored, and a shorter or null string throws.
		/// </summary>
		private void stringToTailBits(string inStr, int codeWordLen,
			int symbolOffset, int symbolLen, ref
			Bebop.ManagedVector TailBitsSymbolV)
		{
			// The codeWord line above starts at 1 << (codeWordLen - 1), because minus binds
			// tighter than shift. For codeWordLen 3 the first character weighs 4, so "101" gives 4
			// + 0 + 1 = 5.
			int symbolIndex, iter, index;
			char charOne = '1', charZero = '0';

			//For each symbol...
			for (symbolIndex=0; symbolIndex<symbolLen; symbolIndex++)
			{
				//Convert string to binary code word...
				// Tail bit string must be generated in straight binary code
				// First Bit(LSD) is 1 THEN Last symbol bit   falls into second
				// first bit of symbol (reading left to right)
				int codeWord = 1 << codeWordLen - 1;
				// Accumulates the code for one group; any character other than '1' adds nothing.
				int symbol = 0;
				for (iter=0; iter < codeWordLen; iter++)
				{
					// For example symbolIndex 2 with codeWordLen 4 reads characters 8 to 11.
					index = (symbolIndex*codeWordLen)+iter;
					if (inStr[index] == charOne)
					{
						symbol += codeWord;
					}
					// Halving the weight moves to the next, less significant bit position.
					codeWord >>= 1;
				}

				//For 8 psk re-map binary symbol
				if(codeWordLen==3)
					symbol = changeSymbolMapping8Psk(symbol);

				//Convert symbol to float
				m_tailBitsFloatV[symbolIndex + symbolOffset] = symbol;
			}
			// Data is pointed at the shared field buffer on every call. Because each call writes
			// at its own offset into that one array, it holds all 42 codes after the twelve calls.
			TailBitsSymbolV.Data = m_tailBitsFloatV;
		}

		/// <summary>
		/// Maps each three-bit code 0 to 7 through a fixed table, and returns 0 for anything else.
		/// stringToTailBits reads exactly three bits per symbol here, so it only passes values 0 to
		/// 7.
		/// </summary>
		private int changeSymbolMapping8Psk(int inSymbol)
		{
			// Stays 0 for inputs outside 0 to 7, which the switch does not list.
			int retval=0;
			//Input symbols into symbol maps:
			//Remap from code words in specifications to 8psk constellation index
			switch(inSymbol)
			{
				// Example: "111" gives code 7, which maps to 0 below, so the default all-'1'
				// eight-PSK strings produce three 0 symbols each.
				case 0:
					retval=3;
					break;
				case 1:
					retval=4;
					break;
				case 2:
					retval=2;
					break;
				case 3:
					retval=1;
					break;
				case 4:
					retval=6;
					break;
				case 5:
					retval=5;
					break;
				case 6:
					retval=7;
					break;
				case 7:			
					retval=0;
					break;
			}	
			return retval;
		}

		#region NameStrings
		/// <summary>
		/// Internal class containing names for this MAC. The derived classes can reuse these names.
		/// There really is no benefit in using this nested class for name strings as the derived
		/// class can always add its own class of names
		/// </summary>
		public class NameStrings
		{
			/// <summary>
			/// The section names are plain strings; derived handlers may reuse them.
			/// </summary>
			public const string	Parameters="Parameters";
			public const string	Traces="Traces";

			/// <summary>
			/// Equal to the m_Variables keys that the Data and AcquisitionPoints properties read,
			/// so they can address those entries directly.
			/// </summary>
			public const string	Data="Data";
			public const string	AcquisitionPoints="AcquisitionPoints";
		}
		#endregion
	}//End Of Class
}//End Of NameSpace
